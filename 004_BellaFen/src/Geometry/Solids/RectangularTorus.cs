/*
 * Describes a rectangular-section ring swept along an arc, both as text drawing commands and as a
 * placement command. ToString reads the sweep angle, width, depth and radius and picks a segment
 * count from the radius. It then emits four triangle strips for the outer wall, inner wall, top
 * and bottom, and two more strips that close the start and end faces. All of this sits inside one
 * push and pop of TransformationMatrix. SuperSymbolCommand takes two four-point faces and finds
 * which edge of the first face lies along the line between the face centres. It then packs radius,
 * depth, centre distance, angles and a centre into the command array.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using BellaFen.Algebra;
using BellaFen.Smart3D;

namespace BellaFen.Geometry.Solids
{
    public class RectangularTorus : Body
    {
        public override string ToString()
        {
            var openGlBuffer = new List<string>();

            // sweepAngle is only subtracted from angles passed to Math.Cos and Math.Sin, so it is
            // used in radians.
            var sweepAngle = Helper.ToDouble(A1.NumericValue);
            var depth = Helper.ToDouble(L2.NumericValue);
            var width = Helper.ToDouble(L1.NumericValue);
            // innerRadius is the radius of the section's centre line, and the walls lie width/2 to
            // either side of it.
            var innerRadius = Helper.ToDouble(R1.NumericValue);

            openGlBuffer.Add("glPushMatrix()");
            openGlBuffer.Add("glMultMatrixd( { " + TransformationMatrix[0].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[4].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[8].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[12].ToString(CultureInfo.InvariantCulture) + "} {" + TransformationMatrix[1].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[5].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[9].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[13].ToString(CultureInfo.InvariantCulture) + "} {" + TransformationMatrix[2].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[6].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[10].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[14].ToString(CultureInfo.InvariantCulture) + "} {" + TransformationMatrix[3].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[7].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[11].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[15].ToString(CultureInfo.InvariantCulture) + "} )");
            openGlBuffer.Add("glColor4d(" + (Color.r / 255.0).ToString(CultureInfo.InvariantCulture) + "," + (Color.g / 255.0).ToString(CultureInfo.InvariantCulture) + "," + (Color.b / 255.0).ToString(CultureInfo.InvariantCulture) + "," + (Color.a / 255.0).ToString(CultureInfo.InvariantCulture) + ")");

            double angle, nextAngle, cosAngle, sinAngle, cosNext, sinNext;
            int ii;

            int segments = 72;
            // Larger radii get more segments: below 0.1 gives 8, below 10 gives 18, below 100
            // gives 36, and anything else gives 72. For example, R1 = 50 gives 36 segments, and a
            // sweep of π/2 then gives slices of π/72.
            if (Helper.ToDouble(R1.NumericValue) < 0.1) segments = 8;
            else if (Helper.ToDouble(R1.NumericValue) < 10) segments = 18;
            else if (Helper.ToDouble(R1.NumericValue) < 100) segments = 36;
            // The sweep is split into equal slices, so every face uses the same station angles.
            var slice = sweepAngle / segments;

            // cc selects the face, and each pass restarts from the same start angle, so all four
            // strips meet at identical stations.
            for (int cc = 0; cc <= 3; cc++)
            {
                // At a right angle plus a full turn, cos is 0 and sin is 1, so y = innerRadius −
                // r. With innerRadius 5 and width 2, the outer wall starts at y = −1 and the inner
                // wall at y = 1, which centres the first section on the origin.
                angle = Helper.ToRad(90) + Helper.ToRad(360);
                cosAngle = Math.Cos(angle);
                sinAngle = Math.Sin(angle);
                openGlBuffer.Add("glBegin(5)");

                // Counting ii from segments down to 0 gives segments + 1 stations, so the last
                // station lands on the start angle minus the whole sweep.
                for (ii = segments; ii >= 0; ii += -1)
                {
                    // The angle decreases at each station, so the sweep runs from the start angle
                    // in the negative direction.
                    nextAngle = angle - slice;
                    cosNext = Math.Cos(nextAngle);
                    sinNext = Math.Sin(nextAngle);

                    if (cc == 0) // outer wall
                    {
                        // Each station adds a lower and an upper vertex at radius innerRadius +
                        // width/2, so the strip forms one wall quad per slice.
                        openGlBuffer.Add("glVertex3f(" + (cosAngle * (innerRadius + width / 2)).ToString(CultureInfo.InvariantCulture) + "," + (-sinAngle * (innerRadius + width / 2) + innerRadius).ToString(CultureInfo.InvariantCulture) + "," + (-depth / 2).ToString(CultureInfo.InvariantCulture) + ")");
                        openGlBuffer.Add("glVertex3f(" + (cosAngle * (innerRadius + width / 2)).ToString(CultureInfo.InvariantCulture) + "," + (-sinAngle * (innerRadius + width / 2) + innerRadius).ToString(CultureInfo.InvariantCulture) + "," + (depth / 2).ToString(CultureInfo.InvariantCulture) + ")");
                    }
                    else if (cc == 1) // inner wall
                    {
                        // The inner wall uses radius innerRadius − width/2, which is 4 when
                        // innerRadius is 5 and width is 2.
                        openGlBuffer.Add("glVertex3f(" + (cosAngle * (innerRadius - width / 2)).ToString(CultureInfo.InvariantCulture) + "," + (-sinAngle * (innerRadius - width / 2) + innerRadius).ToString(CultureInfo.InvariantCulture) + "," + (-depth / 2).ToString(CultureInfo.InvariantCulture) + ")");
                        openGlBuffer.Add("glVertex3f(" + (cosAngle * (innerRadius - width / 2)).ToString(CultureInfo.InvariantCulture) + "," + (-sinAngle * (innerRadius - width / 2) + innerRadius).ToString(CultureInfo.InvariantCulture) + "," + (depth / 2).ToString(CultureInfo.InvariantCulture) + ")");
                    }
                    else if (cc == 2) // top
                    {
                        // Top and bottom pair the inner and outer radius at the same z, so these
                        // strips span the section's width instead of its depth.
                        openGlBuffer.Add("glVertex3f(" + (cosAngle * (innerRadius - width / 2)).ToString(CultureInfo.InvariantCulture) + "," + (-sinAngle * (innerRadius - width / 2) + innerRadius).ToString(CultureInfo.InvariantCulture) + "," + (depth / 2).ToString(CultureInfo.InvariantCulture) + ")");
                        openGlBuffer.Add("glVertex3f(" + (cosAngle * (innerRadius + width / 2)).ToString(CultureInfo.InvariantCulture) + "," + (-sinAngle * (innerRadius + width / 2) + innerRadius).ToString(CultureInfo.InvariantCulture) + "," + (depth / 2).ToString(CultureInfo.InvariantCulture) + ")");
                    }
                    else if (cc == 3) // bottom
                    {
                        // The bottom uses the same inner-then-outer order as the top, only at
                        // −depth/2.
                        openGlBuffer.Add("glVertex3f(" + (cosAngle * (innerRadius - width / 2)).ToString(CultureInfo.InvariantCulture) + "," + (-sinAngle * (innerRadius - width / 2) + innerRadius).ToString(CultureInfo.InvariantCulture) + "," + (-depth / 2).ToString(CultureInfo.InvariantCulture) + ")");
                        openGlBuffer.Add("glVertex3f(" + (cosAngle * (innerRadius + width / 2)).ToString(CultureInfo.InvariantCulture) + "," + (-sinAngle * (innerRadius + width / 2) + innerRadius).ToString(CultureInfo.InvariantCulture) + "," + (-depth / 2).ToString(CultureInfo.InvariantCulture) + ")");
                    }

                    // The next station's cosine and sine are carried forward, so each angle is
                    // evaluated once per pass.
                    angle = nextAngle;
                    cosAngle = cosNext;
                    sinAngle = sinNext;
                }
                openGlBuffer.Add("glEnd()");
            }


            // A second walk over the same angles places only the two end faces, and the stations
            // in between draw nothing.
            angle = Helper.ToRad(90) + Helper.ToRad(360);
            cosAngle = Math.Cos(angle);
            sinAngle = Math.Sin(angle);
            // This loop stops at ii = 1, so it takes segments steps rather than segments + 1.
            for (ii = segments; ii >= 1; ii += -1)
            {
                nextAngle = angle - slice;
                cosNext = Math.Cos(nextAngle);
                sinNext = Math.Sin(nextAngle);

                // Checked first; segments is never below 8, so both caps never fall on the same
                // pass. After the final step cosNext and sinNext hold the end angle. The vertex order
                // differs from the start cap, which reverses the strip's winding.
                if (ii == 1) // seal last slice
                {
                    openGlBuffer.Add("glBegin(5)");
                    // The vertex order is inner-bottom, inner-top, outer-bottom, outer-top, which
                    // forms one quad across the section at the end of the sweep.
                    openGlBuffer.Add("glVertex3f(" + (cosNext * (innerRadius - width / 2)).ToString(CultureInfo.InvariantCulture) + "," + (-sinNext * (innerRadius - width / 2) + innerRadius).ToString(CultureInfo.InvariantCulture) + "," + (-depth / 2).ToString(CultureInfo.InvariantCulture) + ")");
                    openGlBuffer.Add("glVertex3f(" + (cosNext * (innerRadius - width / 2)).ToString(CultureInfo.InvariantCulture) + "," + (-sinNext * (innerRadius - width / 2) + innerRadius).ToString(CultureInfo.InvariantCulture) + "," + (depth / 2).ToString(CultureInfo.InvariantCulture) + ")");
                    openGlBuffer.Add("glVertex3f(" + (cosNext * (innerRadius + width / 2)).ToString(CultureInfo.InvariantCulture) + "," + (-sinNext * (innerRadius + width / 2) + innerRadius).ToString(CultureInfo.InvariantCulture) + "," + (-depth / 2).ToString(CultureInfo.InvariantCulture) + ")");
                    openGlBuffer.Add("glVertex3f(" + (cosNext * (innerRadius + width / 2)).ToString(CultureInfo.InvariantCulture) + "," + (-sinNext * (innerRadius + width / 2) + innerRadius).ToString(CultureInfo.InvariantCulture) + "," + (depth / 2).ToString(CultureInfo.InvariantCulture) + ")");
                    openGlBuffer.Add("glEnd()");
                }
                else if (ii == segments) // seal first slice
                {
                    // The start face sits at the untouched start angle, with vertices in the order
                    // inner-bottom, outer-bottom, inner-top, outer-top.
                    openGlBuffer.Add("glBegin(5)");
                    openGlBuffer.Add("glVertex3f(" + (cosAngle * (innerRadius - width / 2)).ToString(CultureInfo.InvariantCulture) + "," + (-sinAngle * (innerRadius - width / 2) + innerRadius).ToString(CultureInfo.InvariantCulture) + "," + (-depth / 2).ToString(CultureInfo.InvariantCulture) + ")");
                    openGlBuffer.Add("glVertex3f(" + (cosAngle * (innerRadius + width / 2)).ToString(CultureInfo.InvariantCulture) + "," + (-sinAngle * (innerRadius + width / 2) + innerRadius).ToString(CultureInfo.InvariantCulture) + "," + (-depth / 2).ToString(CultureInfo.InvariantCulture) + ")");
                    openGlBuffer.Add("glVertex3f(" + (cosAngle * (innerRadius - width / 2)).ToString(CultureInfo.InvariantCulture) + "," + (-sinAngle * (innerRadius - width / 2) + innerRadius).ToString(CultureInfo.InvariantCulture) + "," + (depth / 2).ToString(CultureInfo.InvariantCulture) + ")");
                    openGlBuffer.Add("glVertex3f(" + (cosAngle * (innerRadius + width / 2)).ToString(CultureInfo.InvariantCulture) + "," + (-sinAngle * (innerRadius + width / 2) + innerRadius).ToString(CultureInfo.InvariantCulture) + "," + (depth / 2).ToString(CultureInfo.InvariantCulture) + ")");
                    openGlBuffer.Add("glEnd()");
                }

                angle = nextAngle;
                cosAngle = cosNext;
                sinAngle = sinNext;
            }
            // Balances the glPushMatrix emitted before the strips.
            openGlBuffer.Add("glPopMatrix()");


            return string.Join("\n", openGlBuffer.ToArray());
        }

        /// <summary>
        /// Returns a placeholder comment line instead of a command when neither edge of the pointsA
        /// face lines up with the centre-to-centre line. pointsA needs at least four points, and
        /// rotationEuler needs at least three angles.
        /// </summary>
        public static string SuperSymbolCommand(Smart3D.Aspects aspect, Vector3D[] pointsA, Vector3D point1, Vector3D point2, Vector3D point3, Vector3D point4, double[] rotationEuler, double endAngle)
        {
            var centerD = new Vector3D();
            var centerA = new Vector3D();
            double innerRadius = 0.0;
            double depth = 0.0;

            // Each face centre is the average of four corners rounded to 4 decimals, so corners
            // (0,0,0), (2,0,0), (2,2,0) and (0,2,0) give (1,1,0).
            centerD.X = Math.Round((point1.X + point2.X + point3.X + point4.X) / 4, 4);
            centerD.Y = Math.Round((point1.Y + point2.Y + point3.Y + point4.Y) / 4, 4);
            centerD.Z = Math.Round((point1.Z + point2.Z + point3.Z + point4.Z) / 4, 4);

            centerA.X = Math.Round((pointsA[0].X + pointsA[1].X + pointsA[2].X + pointsA[3].X) / 4, 4);
            centerA.Y = Math.Round((pointsA[0].Y + pointsA[1].Y + pointsA[2].Y + pointsA[3].Y) / 4, 4);
            centerA.Z = Math.Round((pointsA[0].Z + pointsA[1].Z + pointsA[2].Z + pointsA[3].Z) / 4, 4);

            // These are two adjacent edges of the pointsA face, one between corners 0 and 1 and
            // one between corners 1 and 2.
            var vecX = new Vector3D(pointsA[0], pointsA[1]);
            var vecY = new Vector3D(pointsA[1], pointsA[2]);

            var vecCenter = new Vector3D(centerD, centerA);
            // An edge counts as aligned with the centre line when their angle is under 0.01 rad or
            // between 3.13 and 3.15 rad, which is near π and means it points the other way. It
            // counts as square to that line when the angle is between 1.56 and 1.58 rad, around
            // π/2. If vecX is aligned and vecY is square, vecX's length becomes innerRadius.
            if (((vecCenter.AngleTo(vecX) < 0.01) | ((vecCenter.AngleTo(vecX) < 3.15) & (vecCenter.AngleTo(vecX) > 3.13))) & (vecCenter.AngleTo(vecY) > 1.56) & (vecCenter.AngleTo(vecY) < 1.58))
            {
                innerRadius = vecX.Magnitude;
                depth = vecY.Magnitude;
            }
            else if (((vecCenter.AngleTo(vecY) < 0.01) | ((vecCenter.AngleTo(vecY) < 3.15) & (vecCenter.AngleTo(vecY) > 3.13))) & (vecCenter.AngleTo(vecX) > 1.56) & (vecCenter.AngleTo(vecX) < 1.58))
            {
                // This is the same test with the roles swapped: vecY lies along the centre line,
                // so its length is innerRadius and vecX gives the depth.
                innerRadius = vecY.Magnitude;
                depth = vecX.Magnitude;
            }

            // innerRadius stays 0 when neither test matches or when the aligned edge has zero
            // length, and both cases fall through to the placeholder.
            if (innerRadius != 0.0)
            {
                // Layout: end angle in degrees, innerRadius, depth and centre distance, then the
                // three rotations in degrees, then the centre of the pointsA face at indices 7 to
                // 9.
                var dArray = new double[10];
                dArray[0] = Helper.ToDeg(endAngle);
                dArray[1] = innerRadius;
                dArray[2] = depth;
                dArray[3] = new Vector3D(centerD, centerA).Magnitude;
                dArray[4] = Helper.ToDeg(rotationEuler[0]);
                dArray[5] = Helper.ToDeg(rotationEuler[1]);
                dArray[6] = Helper.ToDeg(rotationEuler[2]);
                dArray[7] = centerA.X;
                dArray[8] = centerA.Y;
                dArray[9] = centerA.Z;
                return Body.CommandString(aspect.ToString() + " PlaceRectangularTorus", ref dArray);
            }
            else
                return ("'Element Type: Surface (19), Unknown Fingerprint: ");
        }
    }
}
