using BellaFen.Algebra;
using BellaFen.Geometry.BezierSplines;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace BellaFen.Geometry.Solids
{
    /// <summary>
    /// Builds the draw script for a transition piece that runs from a circle of diameter d1 to a
    /// rectangle of l1 × l2. The circle is offset by l3, ak and bk and tilted by a2. The rectangle
    /// is turned by a1.
    /// </summary>
    public class EccentricTransitionElement : Body
    {
        public override string ToString()
        {
            List<string> data = [];
            double d1Value = Helper.ToDouble(D1.NumericValue), l1Value = Helper.ToDouble(L1.NumericValue), l2Value = Helper.ToDouble(L2.NumericValue),
                l3Value = Helper.ToDouble(L3.NumericValue), a1Value = Helper.ToDouble(A1.NumericValue), a2Value = Helper.ToDouble(A2.NumericValue),
                ak = Helper.ToDouble(L4.NumericValue), bk = Helper.ToDouble(L5.NumericValue);

            data.Add("glPushMatrix()");
            data.Add("glMultMatrixd( { " + TransformationMatrix[0].ToString() + "," + TransformationMatrix[4].ToString() + "," + TransformationMatrix[8].ToString() + "," + TransformationMatrix[12].ToString() + "} {" + TransformationMatrix[1].ToString() + "," + TransformationMatrix[5].ToString() + "," + TransformationMatrix[9].ToString() + "," + TransformationMatrix[13].ToString() + "} {" + TransformationMatrix[2].ToString() + "," + TransformationMatrix[6].ToString() + "," + TransformationMatrix[10].ToString() + "," + TransformationMatrix[14].ToString() + "} {" + TransformationMatrix[3].ToString() + "," + TransformationMatrix[7].ToString() + "," + TransformationMatrix[11].ToString() + "," + TransformationMatrix[15].ToString() + "} )");
            data.Add("glColor4d(" + (Color.r / 255.0).ToString() + "," + (Color.g / 255.0).ToString() + "," + (Color.b / 255.0).ToString() + "," + (Color.a / 255.0).ToString() + ")");

            // Mode 6 is a triangle fan. The first vertex is the hub and every following vertex
            // lies on the rim.
            data.Add("glBegin(6)");
            data.Add("glVertex3f(" + (l3Value).ToString() + "," + (ak).ToString() + "," + (bk).ToString() + ")");
            // The step is π/18, which is 10°. Running from 0 to 36 gives 37 points covering 0° to
            // 360°, so the last point repeats the first and closes the disc.
            for (var j = 0; j <= 36; j++)
            {
                data.Add("glVertex3f(" + (System.Math.Cos(j * System.Math.PI / 18) * (d1Value / 2) * System.Math.Sin(a2Value) + l3Value).ToString() + "," + (-System.Math.Sin(j * System.Math.PI / 18) * (d1Value / 2) + ak).ToString() + "," + (System.Math.Cos(j * System.Math.PI / 18) * (d1Value / 2) * System.Math.Cos(a2Value) + bk).ToString() + ")");   // Основание + Sin от a2Value
            }
            data.Add("glEnd()");

            // Each of the four fans below has a rectangle corner as its hub and a quarter arc of
            // the circle as its rim. Indices 0–9 cover 0°–90° in ten points.
            data.Add("glBegin(6)");
            data.Add("glVertex3f(" + (l2Value / 2 * System.Math.Sin(a1Value)).ToString() + "," + (-l1Value / 2).ToString() + "," + (l2Value / 2 * System.Math.Cos(a1Value)).ToString() + ")");
            for (int j = 0; j <= 9; j++)
            {
                data.Add("glVertex3f(" + (System.Math.Sin((j) * System.Math.PI / 18) * (d1Value / 2) * System.Math.Sin(a2Value) + l3Value).ToString() + "," + (-System.Math.Cos((j) * System.Math.PI / 18) * (d1Value / 2) + ak).ToString() + "," + (System.Math.Sin((j) * System.Math.PI / 18) * (d1Value / 2) * System.Math.Cos(a2Value) + bk).ToString() + ")");  // Верхнее основание + Sin от a2Value
            }
            data.Add("glEnd()");

            data.Add("glBegin(6)");
            data.Add("glVertex3f(" + (l2Value / 2 * System.Math.Sin(a1Value)).ToString() + "," + (l1Value / 2).ToString() + "," + (l2Value / 2 * System.Math.Cos(a1Value)).ToString() + ")");
            // This range starts at 9, where the previous arc ended. Sharing that end point lets
            // the neighbouring fans meet without a gap.
            for (int j = 9; j <= 18; j++)
            {
                data.Add("glVertex3f(" + (System.Math.Sin((j) * System.Math.PI / 18) * (d1Value / 2) * System.Math.Sin(a2Value) + l3Value).ToString() + "," + (-System.Math.Cos((j) * System.Math.PI / 18) * (d1Value / 2) + ak).ToString() + "," + (System.Math.Sin((j) * System.Math.PI / 18) * (d1Value / 2) * System.Math.Cos(a2Value) + bk).ToString() + ")");  // Верхнее основание + Sin от a2Value
            }
            data.Add("glEnd()");

            data.Add("glBegin(6)");
            data.Add("glVertex3f(" + (-l2Value / 2 * System.Math.Sin(a1Value)).ToString() + "," + (l1Value / 2).ToString() + "," + (-l2Value / 2 * System.Math.Cos(a1Value)).ToString() + ")");
            for (int j = 18; j <= 27; j++)
            {
                data.Add("glVertex3f(" + (System.Math.Sin((j) * System.Math.PI / 18) * (d1Value / 2) * System.Math.Sin(a2Value) + l3Value).ToString() + "," + (-System.Math.Cos((j) * System.Math.PI / 18) * (d1Value / 2) + ak).ToString() + "," + (System.Math.Sin((j) * System.Math.PI / 18) * (d1Value / 2) * System.Math.Cos(a2Value) + bk).ToString() + ")");  // Верхнее основание + Sin от a2Value
            }
            data.Add("glEnd()");

            data.Add("glBegin(6)");
            data.Add("glVertex3f(" + (-l2Value / 2 * System.Math.Sin(a1Value)).ToString() + "," + (-l1Value / 2).ToString() + "," + (-l2Value / 2 * System.Math.Cos(a1Value)).ToString() + ")");
            for (int j = 27; j <= 36; j++)
            {
                data.Add("glVertex3f(" + (System.Math.Sin((j) * System.Math.PI / 18) * (d1Value / 2) * System.Math.Sin(a2Value) + l3Value).ToString() + "," + (-System.Math.Cos((j) * System.Math.PI / 18) * (d1Value / 2) + ak).ToString() + "," + (System.Math.Sin((j) * System.Math.PI / 18) * (d1Value / 2) * System.Math.Cos(a2Value) + bk).ToString() + ")");  // Верхнее основание + Sin от a2Value
            }
            data.Add("glEnd()");

            // A strip of only three vertices makes one triangle. This one joins the circle's
            // lowest point to the rectangle's −l1/2 edge and fills the space between two corner
            // fans.
            data.Add("glBegin(5)");
            data.Add("glVertex3f(" + (l3Value).ToString() + "," + (-(d1Value / 2) + ak).ToString() + "," + (bk).ToString() + ")");
            data.Add("glVertex3f(" + (System.Math.Sin(a1Value) * l2Value / 2).ToString() + "," + (-l1Value / 2).ToString() + "," + (System.Math.Cos(a1Value) * l2Value / 2).ToString() + ")");
            data.Add("glVertex3f(" + (System.Math.Sin(a1Value) * -l2Value / 2).ToString() + "," + (-l1Value / 2).ToString() + "," + (System.Math.Cos(a1Value) * -l2Value / 2).ToString() + ")");
            data.Add("glEnd()");

            // This triangle joins the circle's highest point to the rectangle's +l1/2 edge.
            data.Add("glBegin(5)");
            data.Add("glVertex3f(" + (l3Value).ToString() + "," + ((d1Value / 2) + ak).ToString() + "," + (bk).ToString() + ")");
            data.Add("glVertex3f(" + (System.Math.Sin(a1Value) * -l2Value / 2).ToString() + "," + (l1Value / 2).ToString() + "," + (System.Math.Cos(a1Value) * -l2Value / 2).ToString() + ")");
            data.Add("glVertex3f(" + (System.Math.Sin(a1Value) * l2Value / 2).ToString() + "," + (l1Value / 2).ToString() + "," + (System.Math.Cos(a1Value) * l2Value / 2).ToString() + ")");
            data.Add("glEnd()");

            // This triangle joins the circle point on the −d1/2 side to the rectangle's −l2/2
            // edge.
            data.Add("glBegin(5)");
            data.Add("glVertex3f(" + (System.Math.Sin(a2Value) * -(d1Value / 2) + l3Value).ToString() + "," + (ak).ToString() + "," + (System.Math.Cos(a2Value) * -(d1Value / 2) + bk).ToString() + ")");
            data.Add("glVertex3f(" + (System.Math.Sin(a1Value) * -l2Value / 2).ToString() + "," + (-l1Value / 2).ToString() + "," + (System.Math.Cos(a1Value) * -l2Value / 2).ToString() + ")");
            data.Add("glVertex3f(" + (System.Math.Sin(a1Value) * -l2Value / 2).ToString() + "," + (l1Value / 2).ToString() + "," + (System.Math.Cos(a1Value) * -l2Value / 2).ToString() + ")");
            data.Add("glEnd()");

            // This triangle joins the circle point on the +d1/2 side to the rectangle's +l2/2
            // edge.
            data.Add("glBegin(5)");
            data.Add("glVertex3f(" + (System.Math.Sin(a2Value) * (d1Value / 2) + l3Value).ToString() + "," + (ak).ToString() + "," + (System.Math.Cos(a2Value) * (d1Value / 2) + bk).ToString() + ")");
            data.Add("glVertex3f(" + (System.Math.Sin(a1Value) * l2Value / 2).ToString() + "," + (l1Value / 2).ToString() + "," + (System.Math.Cos(a1Value) * l2Value / 2).ToString() + ")");
            data.Add("glVertex3f(" + (System.Math.Sin(a1Value) * l2Value / 2).ToString() + "," + (-l1Value / 2).ToString() + "," + (System.Math.Cos(a1Value) * l2Value / 2).ToString() + ")");
            data.Add("glEnd()");

            // This quad closes the rectangular end. It uses the same corner order as the prism
            // strips: top and bottom alternating on each side.
            data.Add("glBegin(5)");
            data.Add("glVertex3f(" + (System.Math.Sin(a1Value) * -l2Value / 2).ToString() + "," + (l1Value / 2).ToString() + "," + (System.Math.Cos(a1Value) * -l2Value / 2).ToString() + ")");
            data.Add("glVertex3f(" + (System.Math.Sin(a1Value) * -l2Value / 2).ToString() + "," + (-l1Value / 2).ToString() + "," + (System.Math.Cos(a1Value) * -l2Value / 2).ToString() + ")");
            data.Add("glVertex3f(" + (System.Math.Sin(a1Value) * l2Value / 2).ToString() + "," + (l1Value / 2).ToString() + "," + (System.Math.Cos(a1Value) * l2Value / 2).ToString() + ")");
            data.Add("glVertex3f(" + (System.Math.Sin(a1Value) * l2Value / 2).ToString() + "," + (-l1Value / 2).ToString() + "," + (System.Math.Cos(a1Value) * l2Value / 2).ToString() + ")");
            data.Add("glEnd()");

            data.Add("glPopMatrix()");

            return string.Join("\n", data.ToArray());
        }
    }
}
