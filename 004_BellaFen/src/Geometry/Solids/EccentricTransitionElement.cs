/*
 * Writes the draw script for a solid that blends a disc into a rectangle. After the matrix push,
 * transform and colour, it emits several parts in order. First comes a triangle fan filling the
 * disc, then four fans that each join one rectangle corner to a quarter of the disc's rim. Next
 * come four single triangles filling the wedges left where neighbouring fans meet, and finally a
 * strip filling the rectangle itself. Rim points come from the same 10° steps in every block, so
 * the points shared at quarter boundaries match exactly and the surfaces meet without gaps.
 */
using BellaFen.Algebra;
using BellaFen.Geometry.BezierSplines;
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace BellaFen.Geometry.Solids
{
    /// <summary>
    /// Builds the draw script for a transition piece that runs from a circle of diameter d1 to a
    /// rectangle of l1 × l2. The circle is offset by l3, l4 and l5 and tilted by a2. The rectangle
    /// is turned by a1.
    /// </summary>
    public class EccentricTransitionElement : Body
    {
        /// <summary>
        /// Recomputed on every call with nothing cached; a1 and a2 are passed to Math.Sin and
        /// Math.Cos, so they are radians.
        /// </summary>
        public override string ToString()
        {
            List<string> data = [];
            // All eight parameters are read once here; the disc radius used everywhere below is
            // d1Value / 2.
            double d1Value = Helper.ToDouble(D1.NumericValue), l1Value = Helper.ToDouble(L1.NumericValue), l2Value = Helper.ToDouble(L2.NumericValue),
                l3Value = Helper.ToDouble(L3.NumericValue), a1Value = Helper.ToDouble(A1.NumericValue), a2Value = Helper.ToDouble(A2.NumericValue),
                l4Value = Helper.ToDouble(L4.NumericValue), l5Value = Helper.ToDouble(L5.NumericValue);

            // The push here and the pop at the end keep the transform below confined to this
            // body's vertices.
            data.Add("glPushMatrix()");
            // Elements are written with a stride of four (0, 4, 8, 12, then 1, 5, 9, 13, …);
            // invariant culture keeps '.' as the decimal mark, separate from the commas between
            // numbers.
            data.Add("glMultMatrixd( { " + TransformationMatrix[0].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[4].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[8].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[12].ToString(CultureInfo.InvariantCulture) + "} {" + TransformationMatrix[1].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[5].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[9].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[13].ToString(CultureInfo.InvariantCulture) + "} {" + TransformationMatrix[2].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[6].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[10].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[14].ToString(CultureInfo.InvariantCulture) + "} {" + TransformationMatrix[3].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[7].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[11].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[15].ToString(CultureInfo.InvariantCulture) + "} )");
            // Colour channels are scaled from 0–255 to 0–1, e.g. 51 becomes 0.2.
            data.Add("glColor4d(" + (Color.r / 255.0).ToString(CultureInfo.InvariantCulture) + "," + (Color.g / 255.0).ToString(CultureInfo.InvariantCulture) + "," + (Color.b / 255.0).ToString(CultureInfo.InvariantCulture) + "," + (Color.a / 255.0).ToString(CultureInfo.InvariantCulture) + ")");

            // Mode 6 is the OpenGL triangle fan: the first vertex is the shared centre and each
            // later vertex forms a triangle with its predecessor. The centre here is the disc
            // centre (l3, l4, l5).
            data.Add("glBegin(6)");
            data.Add("glVertex3f(" + (l3Value).ToString(CultureInfo.InvariantCulture) + "," + (l4Value).ToString(CultureInfo.InvariantCulture) + "," + (l5Value).ToString(CultureInfo.InvariantCulture) + ")");
            // j runs 0..36 in steps of π/18 (10°), giving 37 rim points; j = 36 lands on the same
            // point as j = 0 and closes the fan. With a2 = 0, d1 = 2 and zero offsets, j = 0 gives
            // (0, 0, 1) and j = 9 gives (0, −1, 0).
            for (var j = 0; j <= 36; j++)
            {
                data.Add("glVertex3f(" + (System.Math.Cos(j * System.Math.PI / 18) * (d1Value / 2) * System.Math.Sin(a2Value) + l3Value).ToString(CultureInfo.InvariantCulture) + "," + (-System.Math.Sin(j * System.Math.PI / 18) * (d1Value / 2) + l4Value).ToString(CultureInfo.InvariantCulture) + "," + (System.Math.Cos(j * System.Math.PI / 18) * (d1Value / 2) * System.Math.Cos(a2Value) + l5Value).ToString(CultureInfo.InvariantCulture) + ")");   // Основание + Sin от a2Value
            }
            data.Add("glEnd()");

            // Corner fan centred on the rectangle corner at +l2/2 along the a1 direction and y =
            // −l1/2. The rim here uses sin for the horizontal offset and −cos for y, so j = 0 is
            // the disc's lowest point and j = 9 its + side point; with d1 = 2, a2 = 0 and zero
            // offsets those are (0, −1, 0) and (0, 0, 1).
            data.Add("glBegin(6)");
            data.Add("glVertex3f(" + (l2Value / 2 * System.Math.Sin(a1Value)).ToString(CultureInfo.InvariantCulture) + "," + (-l1Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (l2Value / 2 * System.Math.Cos(a1Value)).ToString(CultureInfo.InvariantCulture) + ")");
            // Ten points, j = 0..9, make a quarter turn; index 9 also starts the next fan, so the
            // two arcs share that point.
            for (int j = 0; j <= 9; j++)
            {
                data.Add("glVertex3f(" + (System.Math.Sin((j) * System.Math.PI / 18) * (d1Value / 2) * System.Math.Sin(a2Value) + l3Value).ToString(CultureInfo.InvariantCulture) + "," + (-System.Math.Cos((j) * System.Math.PI / 18) * (d1Value / 2) + l4Value).ToString(CultureInfo.InvariantCulture) + "," + (System.Math.Sin((j) * System.Math.PI / 18) * (d1Value / 2) * System.Math.Cos(a2Value) + l5Value).ToString(CultureInfo.InvariantCulture) + ")");  // Верхнее основание + Sin от a2Value
            }
            data.Add("glEnd()");

            // Corner at +l2/2, y = +l1/2, with the arc j = 9..18 running from the + side point up
            // to the disc's top.
            data.Add("glBegin(6)");
            data.Add("glVertex3f(" + (l2Value / 2 * System.Math.Sin(a1Value)).ToString(CultureInfo.InvariantCulture) + "," + (l1Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (l2Value / 2 * System.Math.Cos(a1Value)).ToString(CultureInfo.InvariantCulture) + ")");
            for (int j = 9; j <= 18; j++)
            {
                data.Add("glVertex3f(" + (System.Math.Sin((j) * System.Math.PI / 18) * (d1Value / 2) * System.Math.Sin(a2Value) + l3Value).ToString(CultureInfo.InvariantCulture) + "," + (-System.Math.Cos((j) * System.Math.PI / 18) * (d1Value / 2) + l4Value).ToString(CultureInfo.InvariantCulture) + "," + (System.Math.Sin((j) * System.Math.PI / 18) * (d1Value / 2) * System.Math.Cos(a2Value) + l5Value).ToString(CultureInfo.InvariantCulture) + ")");  // Верхнее основание + Sin от a2Value
            }
            data.Add("glEnd()");

            // Corner at −l2/2, y = +l1/2, with the arc j = 18..27 running from the top to the −
            // side point.
            data.Add("glBegin(6)");
            data.Add("glVertex3f(" + (-l2Value / 2 * System.Math.Sin(a1Value)).ToString(CultureInfo.InvariantCulture) + "," + (l1Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (-l2Value / 2 * System.Math.Cos(a1Value)).ToString(CultureInfo.InvariantCulture) + ")");
            for (int j = 18; j <= 27; j++)
            {
                data.Add("glVertex3f(" + (System.Math.Sin((j) * System.Math.PI / 18) * (d1Value / 2) * System.Math.Sin(a2Value) + l3Value).ToString(CultureInfo.InvariantCulture) + "," + (-System.Math.Cos((j) * System.Math.PI / 18) * (d1Value / 2) + l4Value).ToString(CultureInfo.InvariantCulture) + "," + (System.Math.Sin((j) * System.Math.PI / 18) * (d1Value / 2) * System.Math.Cos(a2Value) + l5Value).ToString(CultureInfo.InvariantCulture) + ")");  // Верхнее основание + Sin от a2Value
            }
            data.Add("glEnd()");

            // Corner at −l2/2, y = −l1/2, with the arc j = 27..36 running from the − side point
            // back to the lowest point, completing the rim.
            data.Add("glBegin(6)");
            data.Add("glVertex3f(" + (-l2Value / 2 * System.Math.Sin(a1Value)).ToString(CultureInfo.InvariantCulture) + "," + (-l1Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (-l2Value / 2 * System.Math.Cos(a1Value)).ToString(CultureInfo.InvariantCulture) + ")");
            for (int j = 27; j <= 36; j++)
            {
                data.Add("glVertex3f(" + (System.Math.Sin((j) * System.Math.PI / 18) * (d1Value / 2) * System.Math.Sin(a2Value) + l3Value).ToString(CultureInfo.InvariantCulture) + "," + (-System.Math.Cos((j) * System.Math.PI / 18) * (d1Value / 2) + l4Value).ToString(CultureInfo.InvariantCulture) + "," + (System.Math.Sin((j) * System.Math.PI / 18) * (d1Value / 2) * System.Math.Cos(a2Value) + l5Value).ToString(CultureInfo.InvariantCulture) + ")");  // Верхнее основание + Sin от a2Value
            }
            data.Add("glEnd()");

            // With three vertices, mode 5 yields one triangle. Each corner fan covers only the
            // area between its corner and its arc, leaving a wedge where two fans meet. This
            // triangle fills the wedge below the disc, joining its lowest point (j = 0 above) to
            // the two lower corners.
            data.Add("glBegin(5)");
            data.Add("glVertex3f(" + (l3Value).ToString(CultureInfo.InvariantCulture) + "," + (-(d1Value / 2) + l4Value).ToString(CultureInfo.InvariantCulture) + "," + (l5Value).ToString(CultureInfo.InvariantCulture) + ")");
            data.Add("glVertex3f(" + (System.Math.Sin(a1Value) * l2Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (-l1Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (System.Math.Cos(a1Value) * l2Value / 2).ToString(CultureInfo.InvariantCulture) + ")");
            data.Add("glVertex3f(" + (System.Math.Sin(a1Value) * -l2Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (-l1Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (System.Math.Cos(a1Value) * -l2Value / 2).ToString(CultureInfo.InvariantCulture) + ")");
            data.Add("glEnd()");

            // Wedge above the disc: its top point (j = 18) joined to the two upper corners.
            data.Add("glBegin(5)");
            data.Add("glVertex3f(" + (l3Value).ToString(CultureInfo.InvariantCulture) + "," + ((d1Value / 2) + l4Value).ToString(CultureInfo.InvariantCulture) + "," + (l5Value).ToString(CultureInfo.InvariantCulture) + ")");
            data.Add("glVertex3f(" + (System.Math.Sin(a1Value) * -l2Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (l1Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (System.Math.Cos(a1Value) * -l2Value / 2).ToString(CultureInfo.InvariantCulture) + ")");
            data.Add("glVertex3f(" + (System.Math.Sin(a1Value) * l2Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (l1Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (System.Math.Cos(a1Value) * l2Value / 2).ToString(CultureInfo.InvariantCulture) + ")");
            data.Add("glEnd()");

            // Wedge on the −l2/2 side: the − side rim point (j = 27) joined to the two corners at
            // −l2/2.
            data.Add("glBegin(5)");
            data.Add("glVertex3f(" + (System.Math.Sin(a2Value) * -(d1Value / 2) + l3Value).ToString(CultureInfo.InvariantCulture) + "," + (l4Value).ToString(CultureInfo.InvariantCulture) + "," + (System.Math.Cos(a2Value) * -(d1Value / 2) + l5Value).ToString(CultureInfo.InvariantCulture) + ")");
            data.Add("glVertex3f(" + (System.Math.Sin(a1Value) * -l2Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (-l1Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (System.Math.Cos(a1Value) * -l2Value / 2).ToString(CultureInfo.InvariantCulture) + ")");
            data.Add("glVertex3f(" + (System.Math.Sin(a1Value) * -l2Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (l1Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (System.Math.Cos(a1Value) * -l2Value / 2).ToString(CultureInfo.InvariantCulture) + ")");
            data.Add("glEnd()");

            // Wedge on the +l2/2 side: the + side rim point (j = 9) joined to the two corners at
            // +l2/2.
            data.Add("glBegin(5)");
            data.Add("glVertex3f(" + (System.Math.Sin(a2Value) * (d1Value / 2) + l3Value).ToString(CultureInfo.InvariantCulture) + "," + (l4Value).ToString(CultureInfo.InvariantCulture) + "," + (System.Math.Cos(a2Value) * (d1Value / 2) + l5Value).ToString(CultureInfo.InvariantCulture) + ")");
            data.Add("glVertex3f(" + (System.Math.Sin(a1Value) * l2Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (l1Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (System.Math.Cos(a1Value) * l2Value / 2).ToString(CultureInfo.InvariantCulture) + ")");
            data.Add("glVertex3f(" + (System.Math.Sin(a1Value) * l2Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (-l1Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (System.Math.Cos(a1Value) * l2Value / 2).ToString(CultureInfo.InvariantCulture) + ")");
            data.Add("glEnd()");

            // Four vertices in zigzag order fill the rectangle as two triangles; it is centred on
            // the origin and turned by a1 about the y axis.
            data.Add("glBegin(5)");
            data.Add("glVertex3f(" + (System.Math.Sin(a1Value) * -l2Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (l1Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (System.Math.Cos(a1Value) * -l2Value / 2).ToString(CultureInfo.InvariantCulture) + ")");
            data.Add("glVertex3f(" + (System.Math.Sin(a1Value) * -l2Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (-l1Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (System.Math.Cos(a1Value) * -l2Value / 2).ToString(CultureInfo.InvariantCulture) + ")");
            data.Add("glVertex3f(" + (System.Math.Sin(a1Value) * l2Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (l1Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (System.Math.Cos(a1Value) * l2Value / 2).ToString(CultureInfo.InvariantCulture) + ")");
            data.Add("glVertex3f(" + (System.Math.Sin(a1Value) * l2Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (-l1Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (System.Math.Cos(a1Value) * l2Value / 2).ToString(CultureInfo.InvariantCulture) + ")");
            data.Add("glEnd()");

            // Restores the matrix pushed at the start.
            data.Add("glPopMatrix()");

            // Lines are joined with '\n' and the result has no trailing newline.
            return string.Join("\n", data.ToArray());
        }
    }
}
