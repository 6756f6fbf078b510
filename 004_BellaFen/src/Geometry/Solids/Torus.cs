/*
 * Describes a torus segment in two ways. ToString renders it as text drawing commands named after
 * OpenGL calls, and SuperSymbolCommand builds a PlaceTorus command from reference points and Euler
 * angles. The rendering sweeps a circular tube of diameter D1 through the angle A1 around a centre
 * at (0, R1, 0). Each cross-section is joined to the previous one by a triangle strip, and both
 * ends are closed with triangle fans. The previous section's angle, cosine and sine are the state
 * carried from one iteration to the next.
 */
using BellaFen.Algebra;
using BellaFen.Smart3D;
using System;
using System.Globalization;
using System.Collections.Generic;
using static BellaFen.Algebra.Helper;

namespace BellaFen.Geometry.Solids
{
    public class Torus : Body
    {
        public override string ToString()
        {
            List<string> s1 = new List<string>();
            // 8 sections below a D1 of 0.1, 18 below 10, 36 below 100, else 72.
            int num = 72;
            if (ToDouble(D1.NumericValue) < 0.1)
            {
                num = 8;
            }
            else if (ToDouble(D1.NumericValue) < 10)
            {
                num = 18;
            }
            else if (ToDouble(D1.NumericValue) < 100)
            {
                num = 36;
            }
            // A1 is used below as radians, inside Math.Cos and Math.Sin.
            double T = ToDouble(A1.NumericValue);
            int NT;
            int NC;
            // The previous section's angle, cosine and sine start at angle 0, cos 1, sin 0, and each
            // strip joins the new section to the previous one.
            double previousAngle = 0;
            double previousCos = 1;
            double previousSin = 0;
            s1.Add("glPushMatrix()");
            // Unlike the colour, each matrix entry is rounded to four decimals before printing;
            // the groups run 0,4,8,12, then 1,5,9,13, and so on.
            s1.Add("glMultMatrixd({" + Math.Round(TransformationMatrix[0], 4).ToString(CultureInfo.InvariantCulture)
                + "," + Math.Round(TransformationMatrix[4], 4).ToString(CultureInfo.InvariantCulture)
                + "," + Math.Round(TransformationMatrix[8], 4).ToString(CultureInfo.InvariantCulture)
                + "," + Math.Round(TransformationMatrix[12], 4).ToString(CultureInfo.InvariantCulture) + "}"
                + "{" + Math.Round(TransformationMatrix[1], 4).ToString(CultureInfo.InvariantCulture)
                + "," + Math.Round(TransformationMatrix[5], 4).ToString(CultureInfo.InvariantCulture)
                + "," + Math.Round(TransformationMatrix[9], 4).ToString(CultureInfo.InvariantCulture)
                + "," + Math.Round(TransformationMatrix[13], 4).ToString(CultureInfo.InvariantCulture) + "}"
                + "{" + Math.Round(TransformationMatrix[2], 4).ToString(CultureInfo.InvariantCulture)
                + "," + Math.Round(TransformationMatrix[6], 4).ToString(CultureInfo.InvariantCulture)
                + "," + Math.Round(TransformationMatrix[10], 4).ToString(CultureInfo.InvariantCulture)
                + "," + Math.Round(TransformationMatrix[14], 4).ToString(CultureInfo.InvariantCulture) + "}"
                + "{" + Math.Round(TransformationMatrix[3], 4).ToString(CultureInfo.InvariantCulture)
                + "," + Math.Round(TransformationMatrix[7], 4).ToString(CultureInfo.InvariantCulture)
                + "," + Math.Round(TransformationMatrix[11], 4).ToString(CultureInfo.InvariantCulture)
                + "," + Math.Round(TransformationMatrix[15], 4).ToString(CultureInfo.InvariantCulture) + "})");
            s1.Add("glColor4d(" + ((Color.r / 255.0)).ToString(CultureInfo.InvariantCulture)
                + "," + ((Color.g / 255.0)).ToString(CultureInfo.InvariantCulture)
                + "," + ((Color.b / 255.0)).ToString(CultureInfo.InvariantCulture)
                + "," + ((Color.a / 255.0)).ToString(CultureInfo.InvariantCulture) + ")");
            // p is the tube radius and r is the sweep radius. At section angle t, a tube point is
            // (sin t·x, r − cos t·x, −p·sin u) with x = r + p·cos u. So the section at t = 0 is a
            // circle of radius p round the local origin, in the YZ plane.
            double p = ToDouble(D1.NumericValue) / 2;
            double r = ToDouble(R1.NumericValue);
            NC = NT = num;
            // The sweep and the tube get the same count. Tstep is the sweep per section: A1 = π/2
            // with 36 sections gives 2.5°, and the last section lands on 90°. Tperiod is minus one
            // step round the tube, so subtracting it advances u by 360° / NT.
            double Tstep = T / NC;
            double Tperiod = -ToRad(360) / NT;
            int i;
            // i only counts the NC sections down; its value matters only for choosing the end
            // caps.
            for (i = NC; i >= 1; i += -1)
            {
                double td = previousAngle + Tstep;
                double cosTd = Math.Cos(td);
                double sinTd = Math.Sin(td);
                s1.Add("glBegin(5)");
                double u = 0;
                int j;
                double x, y, z;
                // NT + 1 pairs take u from 0 to 360°, so the last pair repeats the first and the
                // tube closes. Each pair puts the new section's vertex before the previous
                // section's.
                for (j = 0; j <= NT; j++)
                {
                    z = Math.Cos(u);
                    y = Math.Sin(u);
                    x = r + p * z;
                    s1.Add("glVertex3f(" + (sinTd * x).ToString(CultureInfo.InvariantCulture) + "," + (-cosTd * x + r).ToString(CultureInfo.InvariantCulture) + "," + (-p * y).ToString(CultureInfo.InvariantCulture) + ")");
                    s1.Add("glVertex3f(" + (previousSin * x).ToString(CultureInfo.InvariantCulture) + "," + (-previousCos * x + r).ToString(CultureInfo.InvariantCulture) + "," + (-p * y).ToString(CultureInfo.InvariantCulture) + ")");
                    u -= Tperiod;
                }
                s1.Add("glEnd()");
                // The last iteration caps the far end with a fan centred on the sweep circle at
                // the final angle. u is advanced before each of the NT + 1 ring points, so the
                // ring ends one step past a full turn and the fan closes. The z sign is flipped,
                // so this ring runs round the section in the opposite order to the start cap's.
                if (i == 1)
                {
                    u = 0;
                    s1.Add("glBegin(6)");
                    s1.Add("glVertex3f(" + (sinTd * r).ToString(CultureInfo.InvariantCulture) + "," + (-cosTd * r + r).ToString(CultureInfo.InvariantCulture) + "," + "0)");
                    for (j = NT; j >= 0; j += -1)
                    {
                        u -= Tperiod;
                        z = Math.Cos(u);
                        y = Math.Sin(u);
                        x = r + p * z;
                        s1.Add("glVertex3f(" + (sinTd * x).ToString(CultureInfo.InvariantCulture) + "," + (-cosTd * x + r).ToString(CultureInfo.InvariantCulture) + "," + (-p * -y).ToString(CultureInfo.InvariantCulture) + ")");
                    }
                    s1.Add("glEnd()");
                }
                // The first iteration caps the start. The previous values there are still angle 0,
                // cos 1 and sin 0, so the fan centre is the local origin and u counts down from
                // 360°.
                if (i == NC)
                {
                    u = ToRad(360);
                    s1.Add("glBegin(6)");
                    s1.Add("glVertex3f(" + (previousSin * r).ToString(CultureInfo.InvariantCulture) + "," + (-previousCos * r + r).ToString(CultureInfo.InvariantCulture) + "," + "0)");
                    for (j = 0; j <= NT; j++)
                    {
                        u += Tperiod;
                        z = Math.Cos(u);
                        y = Math.Sin(u);
                        x = r + p * z;
                        s1.Add("glVertex3f(" + (previousSin * x).ToString(CultureInfo.InvariantCulture) + "," + (-previousCos * x + r).ToString(CultureInfo.InvariantCulture) + "," + (p * y).ToString(CultureInfo.InvariantCulture) + ")");
                    }
                    s1.Add("glEnd()");
                }
                // Keeping the current section as the previous one lets the next strip share this
                // ring.
                previousAngle = td;
                previousCos = cosTd;
                previousSin = sinTd;
            }
            s1.Add("glPopMatrix()");
            return string.Join("\n", s1.ToArray());
        }

        public static string SuperSymbolCommand(
            Aspects aspect,
            Vector3D point0,
            Vector3D point1,
            Vector3D point2,
            Vector3D point3,
            Vector3D point4,
            double[] rotationEuler,
            double endAngle,
            double axis1)
        {
        
            // The mean of point1 to point4, with each coordinate rounded to four decimals.
            Vector3D newPoint = new Vector3D
            {
                X = Math.Round((point1.X + point2.X + point3.X + point4.X) / 4,4),
                Y = Math.Round((point1.Y + point2.Y + point3.Y + point4.Y) / 4,4),
                Z = Math.Round((point1.Z + point2.Z + point3.Z + point4.Z) / 4,4)
            };
            double[] parameters = new double[9];

            Vector3D refVector = new Vector3D(point0, newPoint);
            // The distance from point0 to that mean point.
            double refDistance = refVector.Magnitude;

            // Nine values in a fixed order: the end angle in degrees, axis1 doubled, the reference
            // distance, the three Euler angles in degrees, then point0's coordinates.
            // rotationEuler must hold at least three entries.
            parameters[0] = Helper.ToDeg(endAngle);
            parameters[1] = axis1 * 2;
            parameters[2] = refDistance;
            parameters[3] = Helper.ToDeg(rotationEuler[0]);
            parameters[4] = Helper.ToDeg(rotationEuler[1]);
            parameters[5] = Helper.ToDeg(rotationEuler[2]);
            parameters[6] = point0.X;
            parameters[7] = point0.Y;
            parameters[8] = point0.Z;

            return CommandString($"{aspect.ToString()} PlaceTorus",
                ref parameters);
        }
    }
}
