using System.Collections.Generic;
using BellaFen.Algebra;

namespace BellaFen.Geometry.Solids
{
    /// <summary>
    /// A frustum-like prism. The rectangle at x=0 is width by height, and at x=L5 it is height2 by
    /// width2 with the axes swapped. The result is six strip faces.
    /// </summary>
    public class TruncatedRectangularPrism : Body
    {
        public override string ToString()
        {
            var retval = new List<string>();
            var width = Helper.ToDouble(L1.NumericValue);
            var height = Helper.ToDouble(L2.NumericValue);
            var height2 = Helper.ToDouble(L3.NumericValue);
            var width2 = Helper.ToDouble(L4.NumericValue);
            var length = Helper.ToDouble(L5.NumericValue);


            retval.Add("glPushMatrix()");

            // Same column-major layout as TriangularSolid: each brace is one row.
            retval.Add("glMultMatrixd( { " + TransformationMatrix[0] + "," + TransformationMatrix[4] + "," +
                       TransformationMatrix[8] + "," +
                       TransformationMatrix[12] + "} {" + TransformationMatrix[1] + "," + TransformationMatrix[5] + "," +
                       TransformationMatrix[9] + "," +
                       TransformationMatrix[13] + "} {" + TransformationMatrix[2] + "," + TransformationMatrix[6] +
                       "," + TransformationMatrix[10] + "," +
                       TransformationMatrix[14] + "} {" + TransformationMatrix[3] + "," + TransformationMatrix[7] +
                       "," + TransformationMatrix[11] + "," +
                       TransformationMatrix[15] + "} )");
            retval.Add("glColor4d(" + (Color.r / 255.0) + "," + (Color.g / 255.0) + "," + (Color.b / 255.0) + "," +
                       (Color.a / 255.0) + ")");


            retval.Add("glBegin(5)");
            retval.Add("glVertex3f(0," + (width / 2) + "," + (-height / 2) + ")");
            retval.Add("glVertex3f(0," + -(width / 2) + "," + (-height / 2) + ")");
            retval.Add("glVertex3f(0," + (width / 2) + "," + (height / 2) + ")");
            retval.Add("glVertex3f(0," + -(width / 2) + "," + (height / 2) + ")");
            retval.Add("glEnd()");


            retval.Add("glBegin(5)");
            // The far face is placed at the length value, like the side faces.
            retval.Add("glVertex3f(" + (length) + "," + (-height2 / 2) + "," + (-width2 / 2) + ")");
            retval.Add("glVertex3f(" + (length) + "," + +(height2 / 2) + "," + (-width2 / 2) + ")");
            retval.Add("glVertex3f(" + (length) + "," + (-height2 / 2) + "," + (width2 / 2) + ")");
            retval.Add("glVertex3f(" + (length) + "," + +(height2 / 2) + "," + (width2 / 2) + ")");
            retval.Add("glEnd()");


            // Each side face joins one edge of the near rectangle to the matching edge of the far
            // one. Its vertex order follows triangle-strip zigzag order.
            retval.Add("glBegin(5)");
            retval.Add("glVertex3f(0," + -(width / 2) + "," + -(height / 2) + ")");
            retval.Add("glVertex3f(" + (length) + "," + (-height2 / 2) + "," + (-width2 / 2) + ")");
            retval.Add("glVertex3f(0," + -(width / 2) + "," + (height / 2) + ")");
            retval.Add("glVertex3f(" + (length) + "," + (-height2 / 2) + "," + (width2 / 2) + ")");
            retval.Add("glEnd()");


            retval.Add("glBegin(5)");
            retval.Add("glVertex3f(0," + (width / 2) + "," + (height / 2) + ")");
            retval.Add("glVertex3f(" + (length) + "," + (height2 / 2) + "," + (width2 / 2) + ")");
            retval.Add("glVertex3f(0," + (width / 2) + "," + (-height / 2) + ")");
            retval.Add("glVertex3f(" + (length) + "," + (height2 / 2) + "," + (-width2 / 2) + ")");
            retval.Add("glEnd()");


            retval.Add("glBegin(5)");
            retval.Add("glVertex3f(0," + (width / 2) + "," + (height / 2) + ")");
            retval.Add("glVertex3f(0," + -(width / 2) + "," + (height / 2) + ")");
            retval.Add("glVertex3f(" + (length) + "," + (height2 / 2) + "," + (width2 / 2) + ")");
            retval.Add("glVertex3f(" + (length) + "," + (-height2 / 2) + "," + (width2 / 2) + ")");
            retval.Add("glEnd()");


            retval.Add("glBegin(5)");
            retval.Add("glVertex3f(" + 0 + "," + (-width / 2) + "," + (-height / 2) + ")");
            retval.Add("glVertex3f(" + 0 + "," + (width / 2) + "," + (-height / 2) + ")");
            retval.Add("glVertex3f(" + (length) + "," + (-height2 / 2) + "," + (-width2 / 2) + ")");
            retval.Add("glVertex3f(" + (length) + "," + (height2 / 2) + "," + (-width2 / 2) + ")");
            retval.Add("glEnd()");


            retval.Add("glPopMatrix()");

            return string.Join("\n", retval.ToArray());
        }
    }
}
