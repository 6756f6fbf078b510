/*
 * Describes a spherical segment in two ways. ToString renders it as text drawing commands named
 * after OpenGL calls, and SuperSymbolCommand turns a direction, a point and sizes into a
 * PlaceSphericalSegment command. The rendering bounds latitude by A1 and A2 and longitude by A3,
 * all read as radians. It draws every band as a triangle strip, so no fans cap the ends. The
 * placement command derives two orientation angles in degrees from the direction vector and passes
 * them, with the sizes and the point, to the inherited CommandString.
 */
using BellaFen.Algebra;
using BellaFen.Smart3D;
using System;
using System.Globalization;
using System.Collections.Generic;

namespace BellaFen.Geometry.Solids
{
    public class SphericalSegment : Body
    {
        public override string ToString()
        {
            List<string> s = new List<string>();
            // A1 and A2 are taken as radians with no conversion; the band count below turns their
            // span back into degrees.
            double phimin = Helper.ToDouble(A1.NumericValue);
            double phimax = Helper.ToDouble(A2.NumericValue);
            double umax = Helper.ToDouble(A3.NumericValue);
            double umin = Helper.ToRad(-90);
            // The ring radius is D1/2 (a is its negative), while the height along local x is
            // R1·sin φ, so the surface is spherical only when R1 equals D1/2.
            double a = -Helper.ToDouble(D1.NumericValue) / 2;
            double r = Helper.ToDouble(R1.NumericValue);
            // Longitude starts at −90° and umax becomes −(A3 + 90°), so the sweep covers A3 in the
            // negative direction. Example: A3 = π gives theta from −90° to −270°.
            umax = -(umax + Helper.ToRad(90));
            s.Add("glPushMatrix()");
            s.Add("glMultMatrixd( { " + TransformationMatrix[0].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[4].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[8].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[12].ToString(CultureInfo.InvariantCulture) + "} {" + TransformationMatrix[1].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[5].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[9].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[13].ToString(CultureInfo.InvariantCulture) + "} {" + TransformationMatrix[2].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[6].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[10].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[14].ToString(CultureInfo.InvariantCulture) + "} {" + TransformationMatrix[3].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[7].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[11].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[15].ToString(CultureInfo.InvariantCulture) + "} )");
            s.Add("glColor4d(" + ((Color.r / 255.0)).ToString(CultureInfo.InvariantCulture) + "," + ((Color.g / 255.0)).ToString(CultureInfo.InvariantCulture) + "," + ((Color.b / 255.0)).ToString(CultureInfo.InvariantCulture) + "," + ((Color.a / 255.0)).ToString(CultureInfo.InvariantCulture) + ")");
            // 8 segments below a D1 of 0.1, 18 below 10, 36 below 100, else 72.
            int nl = 72;
            if (Helper.ToDouble(D1.NumericValue) < 0.1)
            {
                nl = 8;
            }
            else if (Helper.ToDouble(D1.NumericValue) < 10)
            {
                nl = 18;
            }
            else if (Helper.ToDouble(D1.NumericValue) < 100)
            {
                nl = 36;
            }
            int ntheta = nl;
            // The band count is one per 10° of latitude span, times nl / 36. Example: a 90° span
            // with nl 36 gives 9 bands. A span under 5° rounds to 0 bands, and nothing is drawn
            // between push and pop.
            int nphi = Convert.ToInt32(Helper.ToDeg(Math.Abs(phimax - phimin)) / 10 * (nl / 36.0));
            if (ntheta < 0)
            {
                ntheta = -ntheta;
            }
            int i;
            for (i = 0; i <= nphi - 1; i++)
            {
                // Band i runs from phi1 to phi2 in equal steps of (A2 − A1) / nphi, so when A2 is
                // below A1 the bands walk downwards.
                double phi1 = phimin + i * (phimax - phimin) / nphi;
                double phi2 = phimin + (i + 1) * (phimax - phimin) / nphi;
                double v1 = Math.Sin(phi1);
                double v2 = Math.Cos(phi1);
                double v3 = Math.Sin(phi2);
                double v4 = Math.Cos(phi2);
                // Each band is one triangle strip (mode 5) of ntheta + 1 vertex pairs, with the
                // phi2 vertex before the phi1 vertex at each longitude; the pairs span A3 in
                // ntheta equal steps.
                s.Add("glBegin(5)");
                for (int j = 1; j <= ntheta + 1; j++)
                {
                    double theta = umin + (j - 1) * (umax - umin) / ntheta;
                    double cosTheta = Math.Cos(theta);
                    double sinTheta = Math.Sin(theta);
                    double x1 = v4 * cosTheta;
                    double y1 = v4 * sinTheta;
                    s.Add("glVertex3f(" + (v3 * r).ToString(CultureInfo.InvariantCulture) + "," + (-x1 * a).ToString(CultureInfo.InvariantCulture) + "," + (y1 * a).ToString(CultureInfo.InvariantCulture) + ")");
                    double x2 = v2 * cosTheta;
                    double y2 = v2 * sinTheta;
                    s.Add("glVertex3f(" + (v1 * r).ToString(CultureInfo.InvariantCulture) + "," + (-x2 * a).ToString(CultureInfo.InvariantCulture) + "," + (y2 * a).ToString(CultureInfo.InvariantCulture) + ")");
                }
                s.Add("glEnd()");
            }
            s.Add("glPopMatrix()");
            return string.Join("\n", s.ToArray());
        }

        /// <summary>
        /// Math.Acos returns NaN above 1, so direction is expected to have unit length; for such a
        /// vector, the XY length is the cosine of its elevation.
        /// </summary>
        public static string SuperSymbolCommand(Aspects aspect, double axis1, double axis2, double angle, double angle2, double angle3, Vector3D direction, Vector3D point1)
        {
            double cosDirectionXY = Math.Sqrt(direction.X * direction.X + direction.Y * direction.Y);

            double angleXY = 0;
            double angleZX;
            double angleZY = 0;

            // A direction within 1e-5 of the Z axis gets an elevation of ±90° by the sign of Z and
            // leaves angleZY at 0. A zero vector gives an elevation of 0, because Math.Sign(0) is
            // 0.
            if (cosDirectionXY < 1e-05)
            {
                angleZX = 90 * Math.Sign(direction.Z);
            }
            else
            {
                angleZX = Helper.ToDeg(Math.Acos(cosDirectionXY)) * Math.Sign(direction.Z);

                if (Math.Abs(direction.X) < 1e-05)
                {
                    angleZY = 90 * Math.Sign(direction.Y);
                }
                else
                {
                    // Atan covers only −90° to 90°, so (1 − sign X)·90 adds 180° when X is
                    // negative. Example: (−1, 0, 0) gives atan(0) + 2·90 = 180°, while (0.6, 0.8,
                    // 0) gives about 53.13°.
                    angleZY = Helper.ToDeg(Math.Atan(direction.Y / direction.X)) + (1 - Math.Sign(direction.X)) * 90;
                }
            }

            // Eleven values in a fixed order: the three angles, axis1 doubled, axis2, angleXY
            // (always 0), the elevation negated, angleZY, then the point's coordinates.
            double[] parameters =
            {
                angle,
                angle2,
                angle3,
                axis1*2,
                axis2,
                angleXY,
                -angleZX,
                angleZY,
                point1.X,
                point1.Y,
                point1.Z
            };
            return CommandString($"{aspect.ToString()} PlaceSphericalSegment",
                ref parameters);
        }
    }
}
