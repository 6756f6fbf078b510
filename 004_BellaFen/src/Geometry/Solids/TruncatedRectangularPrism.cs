/*
 * Writes a rectangular solid with differently sized end faces as OpenGL-style command text rather
 * than drawing it. It emits a rectangle at x=0, a rectangle at x=length and four side quads
 * joining them, each as a four-vertex triangle strip. As in TriangularSolid, the quads sit between
 * a push/multiply/pop of the body's transformation matrix and follow a colour command, and all
 * commands are joined by newlines.
 */
using System.Globalization;
using System.Collections.Generic;
using BellaFen.Algebra;

namespace BellaFen.Geometry.Solids
{
    public class TruncatedRectangularPrism : Body
    {
        public override string ToString()
        {
            var retval = new List<string>();
            // L1 and L2 size the x=0 face, L3 and L4 size the far face, and L5 is the distance
            // between the two.
            var width = Helper.ToDouble(L1.NumericValue);
            var height = Helper.ToDouble(L2.NumericValue);
            var height2 = Helper.ToDouble(L3.NumericValue);
            var width2 = Helper.ToDouble(L4.NumericValue);
            var length = Helper.ToDouble(L5.NumericValue);


            retval.Add("glPushMatrix()");

            // Group k holds matrix elements k, k+4, k+8 and k+12; invariant culture keeps '.'
            // decimals.
            retval.Add("glMultMatrixd( { " + TransformationMatrix[0].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[4].ToString(CultureInfo.InvariantCulture) + "," +
                       TransformationMatrix[8].ToString(CultureInfo.InvariantCulture) + "," +
                       TransformationMatrix[12].ToString(CultureInfo.InvariantCulture) + "} {" + TransformationMatrix[1].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[5].ToString(CultureInfo.InvariantCulture) + "," +
                       TransformationMatrix[9].ToString(CultureInfo.InvariantCulture) + "," +
                       TransformationMatrix[13].ToString(CultureInfo.InvariantCulture) + "} {" + TransformationMatrix[2].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[6].ToString(CultureInfo.InvariantCulture) +
                       "," + TransformationMatrix[10].ToString(CultureInfo.InvariantCulture) + "," +
                       TransformationMatrix[14].ToString(CultureInfo.InvariantCulture) + "} {" + TransformationMatrix[3].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[7].ToString(CultureInfo.InvariantCulture) +
                       "," + TransformationMatrix[11].ToString(CultureInfo.InvariantCulture) + "," +
                       TransformationMatrix[15].ToString(CultureInfo.InvariantCulture) + "} )");
            // Colour channels are scaled from 0–255 to 0–1.
            retval.Add("glColor4d(" + (Color.r / 255.0).ToString(CultureInfo.InvariantCulture) + "," + (Color.g / 255.0).ToString(CultureInfo.InvariantCulture) + "," + (Color.b / 255.0).ToString(CultureInfo.InvariantCulture) + "," +
                       (Color.a / 255.0).ToString(CultureInfo.InvariantCulture) + ")");


            // Near face: Y spans ±width/2 and Z spans ±height/2. The corners zigzag (corner, its
            // neighbour, then the two opposite corners in the same order) so the two strip
            // triangles tile the rectangle. Listing the corners around the perimeter instead would
            // make the triangles cross.
            retval.Add("glBegin(5)");
            retval.Add("glVertex3f(0," + (width / 2).ToString(CultureInfo.InvariantCulture) + "," + (-height / 2).ToString(CultureInfo.InvariantCulture) + ")");
            retval.Add("glVertex3f(0," + (-(width / 2)).ToString(CultureInfo.InvariantCulture) + "," + (-height / 2).ToString(CultureInfo.InvariantCulture) + ")");
            retval.Add("glVertex3f(0," + (width / 2).ToString(CultureInfo.InvariantCulture) + "," + (height / 2).ToString(CultureInfo.InvariantCulture) + ")");
            retval.Add("glVertex3f(0," + (-(width / 2)).ToString(CultureInfo.InvariantCulture) + "," + (height / 2).ToString(CultureInfo.InvariantCulture) + ")");
            retval.Add("glEnd()");


            // Far face: Y spans ±height2/2 (L3) and Z spans ±width2/2 (L4), the reverse pairing of
            // the near face. For L1=2, L2=1, L3=3, L4=4 and L5=10, the near face has Y ±1 and Z
            // ±0.5, and the far face at x=10 has Y ±1.5 and Z ±2.
            retval.Add("glBegin(5)");
            // The far face is placed at the length value, like the side faces.
            retval.Add("glVertex3f(" + (length).ToString(CultureInfo.InvariantCulture) + "," + (-height2 / 2).ToString(CultureInfo.InvariantCulture) + "," + (-width2 / 2).ToString(CultureInfo.InvariantCulture) + ")");
            retval.Add("glVertex3f(" + (length).ToString(CultureInfo.InvariantCulture) + "," + (height2 / 2).ToString(CultureInfo.InvariantCulture) + "," + (-width2 / 2).ToString(CultureInfo.InvariantCulture) + ")");
            retval.Add("glVertex3f(" + (length).ToString(CultureInfo.InvariantCulture) + "," + (-height2 / 2).ToString(CultureInfo.InvariantCulture) + "," + (width2 / 2).ToString(CultureInfo.InvariantCulture) + ")");
            retval.Add("glVertex3f(" + (length).ToString(CultureInfo.InvariantCulture) + "," + (height2 / 2).ToString(CultureInfo.InvariantCulture) + "," + (width2 / 2).ToString(CultureInfo.InvariantCulture) + ")");
            retval.Add("glEnd()");


            // Negative-Y side: joins the near edge at Y=-width/2 to the far edge at Y=-height2/2,
            // across each face's full Z range.
            retval.Add("glBegin(5)");
            retval.Add("glVertex3f(0," + (-(width / 2)).ToString(CultureInfo.InvariantCulture) + "," + (-(height / 2)).ToString(CultureInfo.InvariantCulture) + ")");
            retval.Add("glVertex3f(" + (length).ToString(CultureInfo.InvariantCulture) + "," + (-height2 / 2).ToString(CultureInfo.InvariantCulture) + "," + (-width2 / 2).ToString(CultureInfo.InvariantCulture) + ")");
            retval.Add("glVertex3f(0," + (-(width / 2)).ToString(CultureInfo.InvariantCulture) + "," + (height / 2).ToString(CultureInfo.InvariantCulture) + ")");
            retval.Add("glVertex3f(" + (length).ToString(CultureInfo.InvariantCulture) + "," + (-height2 / 2).ToString(CultureInfo.InvariantCulture) + "," + (width2 / 2).ToString(CultureInfo.InvariantCulture) + ")");
            retval.Add("glEnd()");


            // Positive-Y side: near edge at Y=width/2, far edge at Y=height2/2.
            retval.Add("glBegin(5)");
            retval.Add("glVertex3f(0," + (width / 2).ToString(CultureInfo.InvariantCulture) + "," + (height / 2).ToString(CultureInfo.InvariantCulture) + ")");
            retval.Add("glVertex3f(" + (length).ToString(CultureInfo.InvariantCulture) + "," + (height2 / 2).ToString(CultureInfo.InvariantCulture) + "," + (width2 / 2).ToString(CultureInfo.InvariantCulture) + ")");
            retval.Add("glVertex3f(0," + (width / 2).ToString(CultureInfo.InvariantCulture) + "," + (-height / 2).ToString(CultureInfo.InvariantCulture) + ")");
            retval.Add("glVertex3f(" + (length).ToString(CultureInfo.InvariantCulture) + "," + (height2 / 2).ToString(CultureInfo.InvariantCulture) + "," + (-width2 / 2).ToString(CultureInfo.InvariantCulture) + ")");
            retval.Add("glEnd()");


            // Positive-Z side: near edge at Z=height/2, far edge at Z=width2/2.
            retval.Add("glBegin(5)");
            retval.Add("glVertex3f(0," + (width / 2).ToString(CultureInfo.InvariantCulture) + "," + (height / 2).ToString(CultureInfo.InvariantCulture) + ")");
            retval.Add("glVertex3f(0," + (-(width / 2)).ToString(CultureInfo.InvariantCulture) + "," + (height / 2).ToString(CultureInfo.InvariantCulture) + ")");
            retval.Add("glVertex3f(" + (length).ToString(CultureInfo.InvariantCulture) + "," + (height2 / 2).ToString(CultureInfo.InvariantCulture) + "," + (width2 / 2).ToString(CultureInfo.InvariantCulture) + ")");
            retval.Add("glVertex3f(" + (length).ToString(CultureInfo.InvariantCulture) + "," + (-height2 / 2).ToString(CultureInfo.InvariantCulture) + "," + (width2 / 2).ToString(CultureInfo.InvariantCulture) + ")");
            retval.Add("glEnd()");


            // Negative-Z side: near edge at Z=-height/2, far edge at Z=-width2/2. The integer 0
            // concatenates to the same '0' text used as a literal elsewhere.
            retval.Add("glBegin(5)");
            retval.Add("glVertex3f(" + 0 + "," + (-width / 2).ToString(CultureInfo.InvariantCulture) + "," + (-height / 2).ToString(CultureInfo.InvariantCulture) + ")");
            retval.Add("glVertex3f(" + 0 + "," + (width / 2).ToString(CultureInfo.InvariantCulture) + "," + (-height / 2).ToString(CultureInfo.InvariantCulture) + ")");
            retval.Add("glVertex3f(" + (length).ToString(CultureInfo.InvariantCulture) + "," + (-height2 / 2).ToString(CultureInfo.InvariantCulture) + "," + (-width2 / 2).ToString(CultureInfo.InvariantCulture) + ")");
            retval.Add("glVertex3f(" + (length).ToString(CultureInfo.InvariantCulture) + "," + (height2 / 2).ToString(CultureInfo.InvariantCulture) + "," + (-width2 / 2).ToString(CultureInfo.InvariantCulture) + ")");
            retval.Add("glEnd()");


            // Pops the matrix pushed at the start, so the transformation does not carry over to
            // commands that follow.
            retval.Add("glPopMatrix()");

            return string.Join("\n", retval.ToArray());
        }
    }
}
