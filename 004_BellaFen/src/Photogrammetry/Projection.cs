using System;
using System.Collections.Generic;
using BellaFen.Algebra;

namespace BellaFen.Photogrammetry
{
    /// <summary>
    /// Two Way Photo-Twin Math
    /// </summary>
    public class Projection
    {
        /// <summary>
        /// http://en.wikipedia.org/wiki/Rectilinear_projection
        /// </summary>
        public static double AngleFromFocalLength35Mm(double focalLength35Mm)
        {
            // Full-frame width in millimetres, giving the horizontal angle of view. Example: 50 mm
            // gives 2·atan(18/50) ≈ 0.691 rad ≈ 39.6°.
            var sensorWidth = 36.0;
            return 2 * Math.Atan(sensorWidth/2/focalLength35Mm); 
        }

        /// <param name="input">normalized coordinates</param>
        public static Vector2D AnglesFromPictureCoordinates(Vector2D input, Vector2D pictureSize, double focalLength35Mm)
        {
            var ar = pictureSize.Y / pictureSize.X;
            var angleOfView = AngleFromFocalLength35Mm(focalLength35Mm);
            var result = new Vector2D();
            // Distance to the picture plane, measured in picture widths, which equals focal length
            // / 36. Example: 50 mm gives about 1.39.
            var tmp = 0.5 / Math.Tan(angleOfView / 2);
            var centered = new Vector2D(input);
            centered.X -= 0.5;
            centered.Y -= 0.5;
            result.X = -Math.Atan(centered.X / tmp);
            var h2 = (centered.X * centered.X) + (tmp * tmp);
            // The vertical offset is rescaled from heights to widths by ar, then divided by the
            // distance to that column on the picture plane.
            result.Y = -Math.Atan(centered.Y * ar / Math.Sqrt(h2));
            return result;
        }

        /// <summary>
        /// Takes in angles and a field of view based on 35mm Camera lenses and returns the 2d screen coordinates.
        /// 35mm sensor width is converted to a square height/width of 1
        /// </summary>
        /// <param name="input">
        /// Angles in radians
        /// </param>
        public static Vector2D PictureCoordinatesFromAngles(Vector2D input, Vector2D pictureSize, double focalLength35Mm)
        {
            var ar = pictureSize.Y / pictureSize.X;
            var angleOfView = AngleFromFocalLength35Mm(focalLength35Mm);
            var result = new Vector2D();
            var tmp = 0.5 / Math.Tan(angleOfView/2);
            result.X = Math.Tan(-input.X) * tmp;
            var h2 = (result.X * result.X) + (tmp * tmp);
            // Reverses the vertical step of AnglesFromPictureCoordinates: the tangent times the
            // distance, converted from widths back to heights by dividing by ar.
            result.Y = Math.Tan(-input.Y) * Math.Sqrt(h2) / ar;
            // Moves the centre back from 0 to 0.5.
            result.X = result.X + 0.5;
            result.Y = result.Y + 0.5;
            return result;
        }

        /// <summary>
        /// Set mappingType to Seed then check resulting ViewPort2d, if zoomed in too far (cropping the image) set mapping type to orthogonal and feed it the ViewPort2d results
        /// </summary>
        public ProjectionConfiguration Convert2DTo3DSpace(
            MappingType mappingType, 
            List<MappedCoordinates> coordinates, 
            Bounds2D? bounds = null,
            double scale = 1, 
            Vector3D? seedOrigin3d = null)
        {
            // Both modes return null when there are fewer than three points.
            switch (mappingType)
            {
                case MappingType.Seed:
                    if (coordinates.Count <= 2)
                        return null;
                    var poseGuesser = new CameraPoseGuesser
                    {
                        MappedCoordinates = coordinates
                    };
                    var cameraPoseMatrix = poseGuesser.Guess(seedOrigin3d);
                    var results = new ProjectionConfiguration()
                    {
                        MappedCoordinates = coordinates,
                        MappingType = mappingType,
                        Origin3d = new Vector3D(cameraPoseMatrix.M03, cameraPoseMatrix.M13, cameraPoseMatrix.M23),
                    };
                    // Rotation comes from the inverse of the pose matrix, while Origin3d above
                    // reads its translation column.
                    var angles = cameraPoseMatrix.Inverse.Angles();
                    results.Rotation = angles.ToDeg();

                    results.Scale = scale; // if scale is not consistent across multiple images, there is no solution

                    return results;
                case MappingType.Orthogonal:
                    if (bounds == null)
                        return null;
                    // Edges shorter than this, in 2D or 3D, are rejected, and so are edge pairs
                    // within one degree of parallel, because both frames need two edges that span
                    // a plane.
                    float closeness = 0.001f; // 1mm
                    double angular = Helper.ToRad(1); // 1 degree
                    if (coordinates.Count <= 2)
                        return null;
                    // Only the first three points are used. The edges use the pinning-adjusted
                    // positions, while Origin3d below takes the unadjusted ThreeD of point 0.
                    var threeDEdge1 = coordinates[1].ThreeDAxisPinningAdjusted - coordinates[0].ThreeDAxisPinningAdjusted;
                    var threeDEdge2 = coordinates[2].ThreeDAxisPinningAdjusted - coordinates[0].ThreeDAxisPinningAdjusted;
                    var twoDEdge1 = coordinates[1].TwoD - coordinates[0].TwoD;
                    var twoDEdge2 = coordinates[2].TwoD - coordinates[0].TwoD;
                    if(threeDEdge1.Magnitude < closeness || threeDEdge2.Magnitude < closeness || twoDEdge1.Magnitude < closeness || twoDEdge2.Magnitude < closeness)
                        return null;
                    var threeDAngle = threeDEdge1.AngleTo(threeDEdge2);
                    var twoDAngle = twoDEdge1.AngleTo(twoDEdge2);
                    if(threeDAngle < angular || threeDAngle > Math.PI - angular || twoDAngle < angular || twoDAngle > Math.PI - angular)
                        return null;
                    // The 2D frame places the picture in the plane x = 0, with picture x along 3D
                    // y and picture y along 3D z. Its columns are filled in the same order as
                    // those of the 3D frame below.
                    var _xA = new Vector3D(0, twoDEdge1.X, twoDEdge1.Y).Normalized;
                    var _zA = (_xA * new Vector3D(0, twoDEdge2.X, twoDEdge2.Y).Normalized).Normalized;
                    var _yA = _zA * _xA;
                    var normalA = Matrix4D.Identity;
                    normalA.SetColumn(0, _zA);
                    normalA.SetColumn(1, _xA);
                    normalA.SetColumn(2, _yA);
                    var _yB = threeDEdge1.Normalized;
                    var _zB = (_yB * threeDEdge2.Normalized).Normalized;
                    var _xB = _zB * _yB;
                    var normalB = Matrix4D.Identity;
                    normalB.SetColumn(0, _zB);
                    normalB.SetColumn(1, _yB);
                    normalB.SetColumn(2, _xB);
                    // Maps the 2D frame onto the 3D frame.
                    var world = normalB * normalA.Inverse;
                    var orthogonalResults = new ProjectionConfiguration()
                    {
                        MappedCoordinates = coordinates,
                        MappingType = mappingType,
                        Origin2d = coordinates[0].TwoD,
                        Origin3d = coordinates[0].ThreeD,
                    };
                    //rotation 
                    angles = world.Angles();
                    orthogonalResults.Rotation = angles.ToDeg();
                    // 3D length per 2D unit along the first edge. Example: a 3D edge of 2 drawn
                    // 0.5 long gives 4.
                    orthogonalResults.Scale = threeDEdge1.Magnitude / twoDEdge1.Magnitude;
                    orthogonalResults.ViewPort2d = bounds.Value;
                    return orthogonalResults;
            }
            // Reached for any MappingType value other than the two handled above.
            throw new ArgumentOutOfRangeException(nameof(mappingType), mappingType, null);
        }
    }
}
