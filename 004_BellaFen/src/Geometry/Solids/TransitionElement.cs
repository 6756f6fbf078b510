/*
 * Renders a transition solid that blends a rectangle into a circle, as text drawing commands named
 * after OpenGL calls. With the tilt and offset values held at zero, the rectangle lies in the
 * plane x = 0, centred on the origin, L1 wide along y and L2 along z. The circle of diameter D1
 * lies in the plane x = L3, centred on the x axis. ToString pushes the matrix and applies the
 * body's TransformationMatrix and colour. It then emits a disc over the circle, four corner fans,
 * four side triangles and a two-triangle rectangle, and pops the matrix. The circle is sampled
 * every 10°, 36 steps to a turn.
 */
using BellaFen.Algebra;
using System;
using System.Globalization;
using System.Collections.Generic;

namespace BellaFen.Geometry.Solids
{
    public class TransitionElement : Body
    {
        public override string ToString()
        {
            List<string> s = new List<string>();
            // The centred element has no tilt and no circle offset, as PlaceTransitionElement builds it.
            double d1Value = Helper.ToDouble(D1.NumericValue), l1Value = Helper.ToDouble(L1.NumericValue), l2Value = Helper.ToDouble(L2.NumericValue),
                l3Value = Helper.ToDouble(L3.NumericValue), a1Value = 0, a2Value = 0, ak = 0, bk = 0;
            s.Add("glPushMatrix()");
            // The 16 entries are printed in four brace groups, indices 0,4,8,12, then 1,5,9,13,
            // 2,6,10,14 and 3,7,11,15, in invariant culture.
            s.Add("glMultMatrixd( { " + TransformationMatrix[0].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[4].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[8].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[12].ToString(CultureInfo.InvariantCulture) + "} {" + TransformationMatrix[1].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[5].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[9].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[13].ToString(CultureInfo.InvariantCulture) + "} {" + TransformationMatrix[2].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[6].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[10].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[14].ToString(CultureInfo.InvariantCulture) + "} {" + TransformationMatrix[3].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[7].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[11].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[15].ToString(CultureInfo.InvariantCulture) + "} )");
            s.Add("glColor4d(" + ((Color.r / 255.0)).ToString(CultureInfo.InvariantCulture) + "," + ((Color.g / 255.0)).ToString(CultureInfo.InvariantCulture) + "," + ((Color.b / 255.0)).ToString(CultureInfo.InvariantCulture) + "," + ((Color.a / 255.0)).ToString(CultureInfo.InvariantCulture) + ")");
            // Round end cap: a triangle fan (mode 6) centred at (L3, 0, 0) with 37 rim points j =
            // 0..36 at j·10°. The last point repeats the first, closing the disc. With a2 at 0, a
            // rim point is (L3, −sin θ·D1/2, cos θ·D1/2).
            s.Add("glBegin(6)");
            s.Add("glVertex3f(" + (l3Value).ToString(CultureInfo.InvariantCulture) + "," + (ak).ToString(CultureInfo.InvariantCulture) + "," + (bk).ToString(CultureInfo.InvariantCulture) + ")");
            for (int j = 0; j <= 36; j++)
            {
                s.Add("glVertex3f(" + (System.Math.Cos(j * System.Math.PI / 18) * (d1Value / 2) * System.Math.Sin(a2Value) + l3Value).ToString(CultureInfo.InvariantCulture) + "," + (-System.Math.Sin(j * System.Math.PI / 18) * (d1Value / 2) + ak).ToString(CultureInfo.InvariantCulture) + "," + (System.Math.Cos(j * System.Math.PI / 18) * (d1Value / 2) * System.Math.Cos(a2Value) + bk).ToString(CultureInfo.InvariantCulture) + ")");
            }
            s.Add("glEnd()");
            // The corner fans parameterise the rim the other way: point j is (L3, −cos φ·D1/2, sin
            // φ·D1/2) with φ = j·10°. This fan joins the corner (0, −L1/2, L2/2) to the quarter
            // from 0° to 90°, that is, from (L3, −D1/2, 0) to (L3, 0, D1/2).
            s.Add("glBegin(6)");
            s.Add("glVertex3f(" + (l2Value / 2 * System.Math.Sin(a1Value)).ToString(CultureInfo.InvariantCulture) + "," + (-l1Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (l2Value / 2 * System.Math.Cos(a1Value)).ToString(CultureInfo.InvariantCulture) + ")");
            for (int j = 0; j <= 9; j++)
            {
                s.Add("glVertex3f(" + (System.Math.Sin((j) * System.Math.PI / 18) * (d1Value / 2) * System.Math.Sin(a2Value) + l3Value).ToString(CultureInfo.InvariantCulture) + "," + (-System.Math.Cos((j) * System.Math.PI / 18) * (d1Value / 2) + ak).ToString(CultureInfo.InvariantCulture) + "," + (System.Math.Sin((j) * System.Math.PI / 18) * (d1Value / 2) * System.Math.Cos(a2Value) + bk).ToString(CultureInfo.InvariantCulture) + ")");
            }
            s.Add("glEnd()");
            // The corner (0, L1/2, L2/2) joins the quarter from 90° to 180°, ending at (L3, D1/2,
            // 0). Each quarter starts where the previous one ended, so neighbouring fans meet on
            // the circle.
            s.Add("glBegin(6)");
            s.Add("glVertex3f(" + (l2Value / 2 * System.Math.Sin(a1Value)).ToString(CultureInfo.InvariantCulture) + "," + (l1Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (l2Value / 2 * System.Math.Cos(a1Value)).ToString(CultureInfo.InvariantCulture) + ")");
            for (int j = 9; j <= 18; j++)
            {
                s.Add("glVertex3f(" + (System.Math.Sin((j) * System.Math.PI / 18) * (d1Value / 2) * System.Math.Sin(a2Value) + l3Value).ToString(CultureInfo.InvariantCulture) + "," + (-System.Math.Cos((j) * System.Math.PI / 18) * (d1Value / 2) + ak).ToString(CultureInfo.InvariantCulture) + "," + (System.Math.Sin((j) * System.Math.PI / 18) * (d1Value / 2) * System.Math.Cos(a2Value) + bk).ToString(CultureInfo.InvariantCulture) + ")");
            }
            s.Add("glEnd()");
            // The corner (0, L1/2, −L2/2) joins the quarter from 180° to 270°. Only this fan emits
            // a glNormal3 line before each vertex. That normal is the rim point's offset from the
            // circle centre, and its length is D1/2.
            s.Add("glBegin(6)");
            s.Add("glVertex3f(" + (-l2Value / 2 * System.Math.Sin(a1Value)).ToString(CultureInfo.InvariantCulture) + "," + (l1Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (-l2Value / 2 * System.Math.Cos(a1Value)).ToString(CultureInfo.InvariantCulture) + ")");
            for (int j = 18; j <= 27; j++)
            {
                s.Add("glNormal3(" + (0).ToString(CultureInfo.InvariantCulture) + "," + (-System.Math.Cos((j) * System.Math.PI / 18) * (d1Value / 2)).ToString(CultureInfo.InvariantCulture) + "," + (System.Math.Sin((j) * System.Math.PI / 18) * (d1Value / 2)).ToString(CultureInfo.InvariantCulture) + ")");
                s.Add("glVertex3f(" + (System.Math.Sin((j) * System.Math.PI / 18) * (d1Value / 2) * System.Math.Sin(a2Value) + l3Value).ToString(CultureInfo.InvariantCulture) + "," + (-System.Math.Cos((j) * System.Math.PI / 18) * (d1Value / 2) + ak).ToString(CultureInfo.InvariantCulture) + "," + (System.Math.Sin((j) * System.Math.PI / 18) * (d1Value / 2) * System.Math.Cos(a2Value) + bk).ToString(CultureInfo.InvariantCulture) + ")");
            }
            s.Add("glEnd()");
            // The corner (0, −L1/2, −L2/2) joins the last quarter, from 270° to 360°, which ends
            // at the rim point where the first corner fan began.
            s.Add("glBegin(6)");
            s.Add("glVertex3f(" + (-l2Value / 2 * System.Math.Sin(a1Value)).ToString(CultureInfo.InvariantCulture) + "," + (-l1Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (-l2Value / 2 * System.Math.Cos(a1Value)).ToString(CultureInfo.InvariantCulture) + ")");
            for (int j = 27; j <= 36; j++)
            {
                s.Add("glVertex3f(" + (System.Math.Sin((j) * System.Math.PI / 18) * (d1Value / 2) * System.Math.Sin(a2Value) + l3Value).ToString(CultureInfo.InvariantCulture) + "," + (-System.Math.Cos((j) * System.Math.PI / 18) * (d1Value / 2) + ak).ToString(CultureInfo.InvariantCulture) + "," + (System.Math.Sin((j) * System.Math.PI / 18) * (d1Value / 2) * System.Math.Cos(a2Value) + bk).ToString(CultureInfo.InvariantCulture) + ")");
            }
            s.Add("glEnd()");
            // Each three-vertex strip (mode 5) is one triangle filling the gap between two corner
            // fans. This one joins the circle's −y point (L3, −D1/2, 0) to the rectangle's edge at
            // y = −L1/2, running from z = L2/2 to z = −L2/2.
            s.Add("glBegin(5)");
            s.Add("glVertex3f(" + (l3Value).ToString(CultureInfo.InvariantCulture) + "," + (-(d1Value / 2) + ak).ToString(CultureInfo.InvariantCulture) + "," + (bk).ToString(CultureInfo.InvariantCulture) + ")");
            s.Add("glVertex3f(" + (System.Math.Sin(a1Value) * l2Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (-l1Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (System.Math.Cos(a1Value) * l2Value / 2).ToString(CultureInfo.InvariantCulture) + ")");
            s.Add("glVertex3f(" + (System.Math.Sin(a1Value) * -l2Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (-l1Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (System.Math.Cos(a1Value) * -l2Value / 2).ToString(CultureInfo.InvariantCulture) + ")");
            s.Add("glEnd()");
            // The +y side: the circle point (L3, D1/2, 0) and the rectangle edge at y = L1/2.
            s.Add("glBegin(5)");
            s.Add("glVertex3f(" + (l3Value).ToString(CultureInfo.InvariantCulture) + "," + ((d1Value / 2) + ak).ToString(CultureInfo.InvariantCulture) + "," + (bk).ToString(CultureInfo.InvariantCulture) + ")");
            s.Add("glVertex3f(" + (System.Math.Sin(a1Value) * -l2Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (l1Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (System.Math.Cos(a1Value) * -l2Value / 2).ToString(CultureInfo.InvariantCulture) + ")");
            s.Add("glVertex3f(" + (System.Math.Sin(a1Value) * l2Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (l1Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (System.Math.Cos(a1Value) * l2Value / 2).ToString(CultureInfo.InvariantCulture) + ")");
            s.Add("glEnd()");
            // The −z side: the circle point (L3, 0, −D1/2) and the rectangle edge at z = −L2/2.
            s.Add("glBegin(5)");
            s.Add("glVertex3f(" + (System.Math.Sin(a2Value) * -(d1Value / 2) + l3Value).ToString(CultureInfo.InvariantCulture) + "," + (ak).ToString(CultureInfo.InvariantCulture) + "," + (System.Math.Cos(a2Value) * -(d1Value / 2) + bk).ToString(CultureInfo.InvariantCulture) + ")");
            s.Add("glVertex3f(" + (System.Math.Sin(a1Value) * -l2Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (-l1Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (System.Math.Cos(a1Value) * -l2Value / 2).ToString(CultureInfo.InvariantCulture) + ")");
            s.Add("glVertex3f(" + (System.Math.Sin(a1Value) * -l2Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (l1Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (System.Math.Cos(a1Value) * -l2Value / 2).ToString(CultureInfo.InvariantCulture) + ")");
            s.Add("glEnd()");
            // The +z side: the circle point (L3, 0, D1/2) and the rectangle edge at z = L2/2.
            s.Add("glBegin(5)");
            s.Add("glVertex3f(" + (System.Math.Sin(a2Value) * (d1Value / 2) + l3Value).ToString(CultureInfo.InvariantCulture) + "," + (ak).ToString(CultureInfo.InvariantCulture) + "," + (System.Math.Cos(a2Value) * (d1Value / 2) + bk).ToString(CultureInfo.InvariantCulture) + ")");
            s.Add("glVertex3f(" + (System.Math.Sin(a1Value) * l2Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (l1Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (System.Math.Cos(a1Value) * l2Value / 2).ToString(CultureInfo.InvariantCulture) + ")");
            s.Add("glVertex3f(" + (System.Math.Sin(a1Value) * l2Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (-l1Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (System.Math.Cos(a1Value) * l2Value / 2).ToString(CultureInfo.InvariantCulture) + ")");
            s.Add("glEnd()");
            // Flat rectangular end at x = 0: a four-vertex strip alternates y = L1/2 and y =
            // −L1/2, first at z = −L2/2 and then at z = L2/2. This gives two triangles that cover
            // the L1 by L2 rectangle.
            s.Add("glBegin(5)");
            s.Add("glVertex3f(" + (System.Math.Sin(a1Value) * -l2Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (l1Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (System.Math.Cos(a1Value) * -l2Value / 2).ToString(CultureInfo.InvariantCulture) + ")");
            s.Add("glVertex3f(" + (System.Math.Sin(a1Value) * -l2Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (-l1Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (System.Math.Cos(a1Value) * -l2Value / 2).ToString(CultureInfo.InvariantCulture) + ")");
            s.Add("glVertex3f(" + (System.Math.Sin(a1Value) * l2Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (l1Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (System.Math.Cos(a1Value) * l2Value / 2).ToString(CultureInfo.InvariantCulture) + ")");
            s.Add("glVertex3f(" + (System.Math.Sin(a1Value) * l2Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (-l1Value / 2).ToString(CultureInfo.InvariantCulture) + "," + (System.Math.Cos(a1Value) * l2Value / 2).ToString(CultureInfo.InvariantCulture) + ")");
            s.Add("glEnd()");
            s.Add("glPopMatrix()");
            // The commands are joined with newlines, with no trailing newline.
            return string.Join("\n", s.ToArray());
        }
    }
}
