/*
 * Renders a sphere of diameter D1 as text drawing commands named after OpenGL calls, one command
 * per line. ToString pushes the matrix, multiplies in the body's TransformationMatrix and sets the
 * body colour. It then emits the surface as latitude bands, with triangle fans at the two poles
 * and triangle strips between them, and pops the matrix. The polar axis is local x, with the poles
 * at x = ±D1/2 and the centre at the origin. The number of segments round each band, and with it
 * the number of bands, grows with D1.
 */
using BellaFen.Algebra;
using System;
using System.Globalization;
using System.Collections.Generic;

namespace BellaFen.Geometry.Solids
{
    public class Sphere : Body
    {
        public override string ToString()
        {
            List<string> s = new List<string>();
            double phimin = Helper.ToRad(-90);
            double phimax = Helper.ToRad(90);
            double umax = Helper.ToRad(360);
            double umin = Helper.ToRad(-90);
            // a is minus half the diameter and r is plus half. A vertex is (sin φ·r, −cos φ·cos
            // θ·a, cos φ·sin θ·a), so y and z lie on a circle of radius cos φ·D1/2, and x is the
            // height along the polar axis.
            double a = -Helper.ToDouble(D1.NumericValue) / 2;
            double r = Helper.ToDouble(D1.NumericValue) / 2;
            // With umin at −90°, this makes umax −450°, so umax − umin is −360° and theta sweeps
            // one full turn in the negative direction.
            umax = -(umax + Helper.ToRad(90));
            s.Add("glPushMatrix()");
            // The 16 entries are printed as four brace groups: indices 0,4,8,12, then 1,5,9,13,
            // then 2,6,10,14, then 3,7,11,15. Invariant culture keeps the decimal separator a dot.
            s.Add("glMultMatrixd( { " + TransformationMatrix[0].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[4].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[8].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[12].ToString(CultureInfo.InvariantCulture) + "} {" + TransformationMatrix[1].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[5].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[9].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[13].ToString(CultureInfo.InvariantCulture) + "} {" + TransformationMatrix[2].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[6].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[10].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[14].ToString(CultureInfo.InvariantCulture) + "} {" + TransformationMatrix[3].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[7].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[11].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[15].ToString(CultureInfo.InvariantCulture) + "} )");
            // Each colour channel is divided by 255, so inputs from 0 to 255 become values from 0
            // to 1.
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
            // ntheta is the number of longitude steps round each band. For nl of 8 or 18, the band
            // count below works out to 4 or 9.
            int ntheta = nl;
            // The band count scales with nl / 36: 180/10 × 1 = 18 for 36 segments, 36 for 72.
            int nphi = Convert.ToInt32(Helper.ToDeg(phimax - phimin) / 10 * (nl / 36.0));
            if (ntheta < 0)
            {
                ntheta = -ntheta;
            }
            int i;
            for (i = 0; i <= nphi - 1; i++)
            {
                // Band i spans latitudes phi1 to phi2 in equal steps of 180° / nphi, starting at
                // −90°. v1 to v4 hold the sines and cosines at its two edges.
                double phi1 = phimin + i * (phimax - phimin) / nphi;
                double phi2 = phimin + (i + 1) * (phimax - phimin) / nphi;
                double v1 = Math.Sin(phi1);
                double v2 = Math.Cos(phi1);
                double v3 = Math.Sin(phi2);
                double v4 = Math.Cos(phi2);
                // Inner bands are triangle strips (mode 5 in OpenGL numbering). At each of the
                // ntheta + 1 longitudes they emit a phi1 vertex, then a phi2 vertex, and the last
                // longitude repeats the first so the seam closes.
                if (i != 0 && i != nphi - 1)
                {
                    s.Add("glBegin(5)");
                    for (int j = 1; j <= ntheta + 1; j++)
                    {
                        double theta = umin + (j - 1) * (umax - umin) / ntheta;
                        double cosTheta = Math.Cos(theta);
                        double sinTheta = Math.Sin(theta);
                        double x2 = v2 * cosTheta;
                        double y2 = v2 * sinTheta;
                        s.Add("glVertex3f(" + (v1 * r).ToString(CultureInfo.InvariantCulture) + "," + (-x2 * a).ToString(CultureInfo.InvariantCulture) + "," + (y2 * a).ToString(CultureInfo.InvariantCulture) + ")");
                        double x1 = v4 * cosTheta;
                        double y1 = v4 * sinTheta;
                        s.Add("glVertex3f(" + (v3 * r).ToString(CultureInfo.InvariantCulture) + "," + (-x1 * a).ToString(CultureInfo.InvariantCulture) + "," + (y1 * a).ToString(CultureInfo.InvariantCulture) + ")");
                    }
                }
                else
                {
                    // The two end bands are triangle fans (mode 6), each one opened at its pole.
                    s.Add("glBegin(6)");
                    // Top band: phi2 is +90°, so v4 is about 0 and the first vertex collapses to
                    // the pole (r, 0, 0); the fan then runs round the ring at phi1.
                    if (i == nphi - 1)
                    {
                        for (int j = 1; j <= ntheta + 1; j++)
                        {
                            double theta = umin + (j - 1) * (umax - umin) / ntheta;
                            double cosTheta = Math.Cos(theta);
                            double sinTheta = Math.Sin(theta);
                            double x1 = v4 * cosTheta;
                            double y1 = v4 * sinTheta;
                            if (j == 1)
                            {
                                s.Add("glVertex3f(" + (v3 * r).ToString(CultureInfo.InvariantCulture) + "," + (-x1 * a).ToString(CultureInfo.InvariantCulture) + "," + (y1 * a).ToString(CultureInfo.InvariantCulture) + ")");
                            }
                            double x2 = v2 * cosTheta;
                            double y2 = v2 * sinTheta;
                            s.Add("glVertex3f(" + (v1 * r).ToString(CultureInfo.InvariantCulture) + "," + (-x2 * a).ToString(CultureInfo.InvariantCulture) + "," + (y2 * a).ToString(CultureInfo.InvariantCulture) + ")");
                        }
                    }
                    else
                    {
                        // Bottom band: phi1 is −90°, so v2 is about 0 and the first vertex is the
                        // pole (−r, 0, 0); the fan then runs round the ring at phi2.
                        for (int j = 1; j <= ntheta + 1; j++)
                        {
                            double theta = umin + (j - 1) * (umax - umin) / ntheta;
                            double cosTheta = Math.Cos(theta);
                            double sinTheta = Math.Sin(theta);
                            double x1 = v2 * cosTheta;
                            double y1 = v2 * sinTheta;
                            if (j == 1)
                            {
                                s.Add("glVertex3f(" + (v1 * r).ToString(CultureInfo.InvariantCulture) + "," + (-x1 * a).ToString(CultureInfo.InvariantCulture) + "," + (y1 * a).ToString(CultureInfo.InvariantCulture) + ")");
                            }
                            double x2 = v4 * cosTheta;
                            double y2 = v4 * sinTheta;
                            s.Add("glVertex3f(" + (v3 * r).ToString(CultureInfo.InvariantCulture) + "," + (-x2 * a).ToString(CultureInfo.InvariantCulture) + "," + (y2 * a).ToString(CultureInfo.InvariantCulture) + ")");
                        }
                    }
                }
                s.Add("glEnd()");
            }
            s.Add("glPopMatrix()");
            // The commands are joined with newline separators, with no trailing newline.
            return string.Join("\n", s.ToArray());
        }
    }
}
