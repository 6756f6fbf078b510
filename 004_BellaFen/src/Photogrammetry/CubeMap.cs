using System;
using System.Drawing;
using System.Drawing.Imaging;
using BellaFen.Algebra;

namespace BellaFen.Photogrammetry
{
    // https://learnopengl.com/Advanced-OpenGL/Cubemaps
    // https://math.stackexchange.com/questions/114838/how-to-translate-from-cube-to-sphere
    /*
    Texture coordinates to directions vectors: POSITIVE_X, NEGATIVE_X, POSITIVE_Y, NEGATIVE_Y, POSITIVE_Z, NEGATIVE_Z
    */

    public class CubeMap
    {
        /// <summary>
        /// Treats X as the azimuth phi around Z and Y as the polar angle theta from +Z, giving a
        /// unit vector. Example: (0, π/2) gives (1, 0, 0); any phi with theta 0 gives (0, 0, 1).
        /// </summary>
        public static Vector3D GetXyzFromSphereAngles(Vector2D phiTheta)
        {
            return new Vector3D(Math.Sin(phiTheta.Y) * Math.Cos(phiTheta.X), Math.Sin(phiTheta.Y) * Math.Sin(phiTheta.X), Math.Cos(phiTheta.Y));
        }

        /// <summary>
        /// Divides by the largest absolute component, so the result lies on the cube with faces at
        /// ±1. Example: (2, -1, 0.5) becomes (1, -0.5, 0.25). A zero vector divides 0 by 0 and
        /// gives NaN components.
        /// </summary>
        public static Vector3D ProjectedOnCube(Vector3D v)
        {
            var m = Math.Max(Math.Abs(v.X), Math.Max(Math.Abs(v.Y), Math.Abs(v.Z)));
            return new Vector3D(v.X / m, v.Y / m, v.Z / m);
        }

        /// <summary>
        /// Picks the face of the dominant axis and returns uv in 0..1 on that face. Face indices
        /// are 0 = +Y, 1 = −X, 2 = −Y, 3 = +X, 4 = +Z, 5 = −Z. The X, Y and Z tests run in that
        /// order, and a later match overwrites an earlier one, so on a tie such as |x| == |z| the Z
        /// face wins. A zero component counts as negative.
        /// </summary>
        public static void ConvertXyzToCubeUv(Vector3D xyz, out int imageIndex, out Vector2D uv)
        {
            var absX = Math.Abs(xyz.X);
            var absY = Math.Abs(xyz.Y);
            var absZ = Math.Abs(xyz.Z);
            var isXPositive = xyz.X > 0;
            var isYPositive = xyz.Y > 0;
            var isZPositive = xyz.Z > 0;

            var maxAxis = 0.0;
            // These defaults survive only if no test matches. A zero vector passes every negative
            // test, so it ends on face 5 with maxAxis 0, and uv becomes NaN.
            imageIndex = 4;
            var uc = 0.0;
            var vc = 0.0;

            // POSITIVE X
            if (isXPositive && absX >= absY && absX >= absZ)
            {
                maxAxis = absX;
                imageIndex = 3;
                uc = xyz.Y;
                vc = -xyz.Z;
            }
            // NEGATIVE X
            else
            {
                if (!isXPositive && absX >= absY && absX >= absZ) {
                    maxAxis = absX;
                    imageIndex = 1;
                    uc = -xyz.Y;
                    vc = -xyz.Z;
                 }
            }
            // POSITIVE Y
            if (isYPositive && absY >= absX && absY >= absZ) {
                maxAxis = absY;
                imageIndex = 0;
                uc = -xyz.X;
                vc = -xyz.Z;
            }
            // NEGATIVE Y
            else {
                if (!isYPositive && absY >= absX && absY >= absZ) {
                    maxAxis = absY;
                    imageIndex = 2;
                    uc = xyz.X;
                    vc = -xyz.Z;
                }
            }
            // POSITIVE Z
            if (isZPositive && absZ >= absX && absZ >= absY)
            {
                maxAxis = absZ;
                imageIndex = 4;
                uc = -xyz.Y;
                vc = -xyz.X;
            }
            // NEGATIVE Z
            else
            {
                if (!isZPositive && absZ >= absX && absZ >= absY)
                {
                    maxAxis = absZ;
                    imageIndex = 5;
                    uc = -xyz.Y;
                    vc = xyz.X;
                }
            }

            // Maps uc/maxAxis and vc/maxAxis from −1..1 to 0..1. Example: (0, 0, 2) lands on face
            // 4 with uc = vc = 0, giving (0.5, 0.5).
            uv = new Vector2D(0.5 * (uc / maxAxis + 1), 0.5 * (vc / maxAxis + 1));
        }

        /// <summary>
        /// Reads the source as a cross 4 faces wide and 3 tall, and copies the nearest source pixel
        /// into each output pixel. Row 0 of the output is theta = π, which gives y = −1.
        /// </summary>
        public static Bitmap ConvertToEquirectangular(Bitmap sourceTexture, int outputWidth, int outputHeight)
        {
            var outputImage = new Bitmap(outputWidth, outputHeight);

            // Integer division, so columns or rows beyond 4 × face width or 3 × face height are
            // never read. Face cells are given as (column, row), with rows counted from the top of
            // the bitmap: front (0,1), left (1,1), back (2,1), right (3,1), bottom (1,0), top
            // (1,2).
            var srcFaceWidth = sourceTexture.Width / 4;   // Width of each cube face
            var srcFaceHeight = sourceTexture.Height / 3; // Height of each cube face

            for (var j = 0; j < outputImage.Height; j++)
            {
                // Runs from π on the first row down to π/height on the last, so theta 0 is never
                // reached.
                var theta = (1.0f - ((float)j / outputImage.Height)) * Math.PI; // Get angle of this pixel in the vertical axis

                for (var i = 0; i < outputImage.Width; i++)
                {
                    // Runs from 0 up to just under 2π.
                    var phi = (float)i / outputImage.Width * Helper.ToRad(360); // Get angle of this pixel in the horizontal axis
                    var x = Math.Sin(phi) * Math.Sin(theta) * -1; // Convert from spherical coordinates to Cartesian (x,y,z)
                    var y = Math.Cos(theta);
                    var z = Math.Cos(phi) * Math.Sin(theta) * -1;

                    // After this division the dominant component is exactly ±1 and the others lie
                    // within ±1. The (int) casts below truncate toward zero, so they give ±1 only
                    // for the dominant axis, or on a tie, where the x, y, z order of the tests
                    // decides.
                    var a = Math.Max(Math.Max(Math.Abs(x), Math.Abs(y)), Math.Abs(z)); // Find the maximum value

                    var xa = x / a;
                    var ya = y / a;
                    var za = z / a;

                    int xPixel;
                    int yPixel;
                    int xOffset;
                    int yOffset;
                    // Find the correct representation from equirectangular to cubic
                    if ((int)xa == 1) // Back
                    {
                        // Convert range from -1 to 1 to 0 to width of the face
                        xPixel = (int)((((za + 1f) / 2f) - 1f) * srcFaceWidth);

                        // Move on X axis to correct face (back)
                        xOffset = 2 * srcFaceWidth;

                        yPixel = (int)((ya + 1f) / 2f * srcFaceHeight);
                        yOffset = srcFaceHeight;
                    }
                    else if ((int)xa == -1) // Front
                    {
                        // Convert range from -1 to 1 to 0 to width of the face
                        xPixel = (int)((za + 1f) / 2f * srcFaceWidth);

                        // Move on X axis to correct face (front)
                        xOffset = 0;

                        yPixel = (int)((ya + 1f) / 2f * srcFaceHeight);
                        yOffset = srcFaceHeight;
                    }
                    else if ((int)ya == 1) // Top
                    {
                        xPixel = (int)((xa + 1f) / 2f * srcFaceWidth);

                        // Move on X axis to correct face (front)
                        xOffset = srcFaceWidth;

                        yPixel = (int)((((za + 1f) / 2f) - 1f) * srcFaceHeight);

                        // Move on Y axis to correct face (top)
                        yOffset = 2 * srcFaceHeight;
                    }
                    else if ((int)ya == -1) // Bottom
                    {
                        xPixel = (int)((xa + 1f) / 2f * srcFaceWidth);

                        // Move on X axis to correct face (front)
                        xOffset = srcFaceWidth;

                        yPixel = (int)((za + 1f) / 2f * srcFaceHeight);
                        yOffset = 0;
                    }
                    else if ((int)za == 1) // Left
                    {
                        xPixel = (int)((xa + 1f) / 2f * srcFaceWidth);

                        // Move on X axis to correct face (front)
                        xOffset = srcFaceWidth;

                        yPixel = (int)((ya + 1f) / 2f * srcFaceHeight);
                        yOffset = srcFaceHeight;
                    }
                    else if ((int)za == -1) // Right
                    {
                        // Convert range from -1 to 1 to 0 to width of the face
                        xPixel = (int)((((xa + 1f) / 2f) - 1f) * srcFaceWidth);

                        // Move on X axis to correct face (right)
                        xOffset = 3 * srcFaceWidth;

                        yPixel = (int)((ya + 1f) / 2f * srcFaceHeight);
                        yOffset = srcFaceHeight;
                    }
                    else
                    {
                        // Reached only if no component truncates to ±1. It then samples the
                        // source's top-left pixel.
                        xPixel = 0;
                        yPixel = 0;
                        xOffset = 0;
                        yOffset = 0;
                    }

                    // Make sure xPixel and yPixel are within range; on a face's far edge (a
                    // cube diagonal) the scaling gives the face size itself.
                    xPixel = Math.Min(Math.Abs(xPixel), srcFaceWidth - 1);
                    yPixel = Math.Min(Math.Abs(yPixel), srcFaceHeight - 1);

                    // The −1f in the back, top and right branches yields −size..0, and the
                    // Math.Abs calls above mirror that into 0..size, which flips those faces.
                    // Example: the back face with za = 0.5 gives −0.25 × width, which is read as
                    // 0.25 × width.
                    xPixel += xOffset;
                    yPixel += yOffset;

                    // Convert CubeMap coordinates into equirectangular
                    var color = sourceTexture.GetPixel(xPixel, yPixel);

                    // Set the appropriate pixel in the output image
                    outputImage.SetPixel(i, j, color);
                }
            }

            return outputImage;
        }
    }
}
