/*
 * Emits a text script of OpenGL-style calls that draws a closed six-faced solid joining two
 * rectangles. The first rectangle is L1 high and L2 wide, centred on the origin and turned by A1
 * about the y axis. The second is L3 high and L4 wide, turned by A2 and shifted by L5, L6 and L7.
 * ToString reads the nine parameters once and wraps everything between a matrix push and pop, with
 * the body's transform and colour applied. It then writes both end faces and the four side faces
 * as four-vertex triangle strips, each side reusing the exact corner expressions of the end faces
 * so that edges meet.
 */
using BellaFen.Algebra;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;

namespace BellaFen.Geometry.Solids
{
    /// <summary>
    /// The shape comes entirely from ToString; the dimensions, TransformationMatrix and Color it
    /// reads are not declared in this class.
    /// </summary>
    public class EccentricRectangularPrism : Body
    {
        /// <summary>
        /// Builds the script afresh on every call from the current parameter values, so nothing is
        /// cached between calls.
        /// </summary>
        public override string ToString()
        {
            List<string> data = [];

            // Each parameter is converted to double once here; A1 and A2 go straight into Math.Sin
            // and Math.Cos, so they are taken as radians.
            double A1value = Helper.ToDouble(A1.NumericValue);
            double A2value = Helper.ToDouble(A2.NumericValue);
            double L1value = Helper.ToDouble(L1.NumericValue);
            double L2value = Helper.ToDouble(L2.NumericValue);
            double L3value = Helper.ToDouble(L3.NumericValue);
            double L4value = Helper.ToDouble(L4.NumericValue);
            double L5value = Helper.ToDouble(L5.NumericValue);
            double L6value = Helper.ToDouble(L6.NumericValue);
            double L7value = Helper.ToDouble(L7.NumericValue);

            // The push here and the pop at the end bracket the body, so the matrix multiplied in
            // next affects only these vertices and the previous matrix is restored afterwards.
            data.Add("glPushMatrix()");
            // Each brace group takes elements i, i+4, i+8 and i+12 of the 16-element array, so it
            // is written with a stride of four rather than in storage order; invariant culture
            // keeps '.' as the decimal mark so numbers cannot clash with the separating commas.
            data.Add("glMultMatrixd( { " + TransformationMatrix[0].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[4].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[8].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[12].ToString(CultureInfo.InvariantCulture) + "} {" + TransformationMatrix[1].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[5].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[9].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[13].ToString(CultureInfo.InvariantCulture) + "} {" + TransformationMatrix[2].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[6].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[10].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[14].ToString(CultureInfo.InvariantCulture) + "} {" + TransformationMatrix[3].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[7].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[11].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[15].ToString(CultureInfo.InvariantCulture) + "} )");
            // Channels are scaled from 0–255 to 0–1, e.g. r = 255 gives 1 and r = 51 gives 0.2.
            data.Add("glColor4d(" + (Color.r / 255.0).ToString(CultureInfo.InvariantCulture) + "," + (Color.g / 255.0).ToString(CultureInfo.InvariantCulture) + "," + (Color.b / 255.0).ToString(CultureInfo.InvariantCulture) + "," + (Color.a / 255.0).ToString(CultureInfo.InvariantCulture) + ")");

            // Mode 5 is the OpenGL triangle strip: four vertices in zigzag order (top, bottom,
            // top, bottom) give two triangles covering one rectangle. With A1 = 0, L1 = 2 and L2 =
            // 4 this face's corners are (0, ±1, −2) and (0, ±1, 2), lying in the yz plane; a
            // non-zero A1 swings the width direction to (sin A1, 0, cos A1).
            data.Add("glBegin(5)");
            data.Add("glVertex3f(" + (Math.Sin(A1value) * -L2value / 2).ToString(CultureInfo.InvariantCulture) + "," + (L1value / 2).ToString(CultureInfo.InvariantCulture) + "," + (Math.Cos(A1value) * -L2value / 2).ToString(CultureInfo.InvariantCulture) + ")");
            data.Add("glVertex3f(" + (Math.Sin(A1value) * -L2value / 2).ToString(CultureInfo.InvariantCulture) + "," + (-L1value / 2).ToString(CultureInfo.InvariantCulture) + "," + (Math.Cos(A1value) * -L2value / 2).ToString(CultureInfo.InvariantCulture) + ")");
            data.Add("glVertex3f(" + (Math.Sin(A1value) * L2value / 2).ToString(CultureInfo.InvariantCulture) + "," + (L1value / 2).ToString(CultureInfo.InvariantCulture) + "," + (Math.Cos(A1value) * L2value / 2).ToString(CultureInfo.InvariantCulture) + ")");
            data.Add("glVertex3f(" + (Math.Sin(A1value) * L2value / 2).ToString(CultureInfo.InvariantCulture) + "," + (-L1value / 2).ToString(CultureInfo.InvariantCulture) + "," + (Math.Cos(A1value) * L2value / 2).ToString(CultureInfo.InvariantCulture) + ")");
            data.Add("glEnd()");

            // Second end face. Its width runs ±L4/2 along (sin A2, 0, cos A2) around x = L5 and z
            // = L4/2 − L2/2 + L7, and its height runs from −L1/2 + L6 to −L1/2 + L6 + L3. With A2
            // = 0, L7 = 0, L2 = 4 and L4 = 2, z spans −2 to 0, so its −L4/2 edge lines up with the
            // first face's −L2/2 edge; with L6 = 0 the bottoms match too.
            data.Add("glBegin(5)");
            data.Add("glVertex3f(" + (Math.Sin(A2value) * -L4value / 2 + L5value).ToString(CultureInfo.InvariantCulture) + "," + (-L1value / 2 + L6value).ToString(CultureInfo.InvariantCulture) + "," + (Math.Cos(A2value) * -L4value / 2 + L4value / 2 - L2value / 2 + L7value).ToString(CultureInfo.InvariantCulture) + ")");
            data.Add("glVertex3f(" + (Math.Sin(A2value) * -L4value / 2 + L5value).ToString(CultureInfo.InvariantCulture) + "," + (-L1value / 2 + L3value + L6value).ToString(CultureInfo.InvariantCulture) + "," + (Math.Cos(A2value) * -L4value / 2 + L4value / 2 - L2value / 2 + L7value).ToString(CultureInfo.InvariantCulture) + ")");
            data.Add("glVertex3f(" + (Math.Sin(A2value) * L4value / 2 + L5value).ToString(CultureInfo.InvariantCulture) + "," + (-L1value / 2 + L6value).ToString(CultureInfo.InvariantCulture) + "," + (Math.Cos(A2value) * L4value / 2 + L4value / 2 - L2value / 2 + L7value).ToString(CultureInfo.InvariantCulture) + ")");
            data.Add("glVertex3f(" + (Math.Sin(A2value) * L4value / 2 + L5value).ToString(CultureInfo.InvariantCulture) + "," + (-L1value / 2 + L3value + L6value).ToString(CultureInfo.InvariantCulture) + "," + (Math.Cos(A2value) * L4value / 2 + L4value / 2 - L2value / 2 + L7value).ToString(CultureInfo.InvariantCulture) + ")");
            data.Add("glEnd()");

            // Bottom face: joins the first face's lower edge (y = −L1/2) to the second face's
            // lower edge (y = −L1/2 + L6), alternating between them so the strip spans the gap.
            data.Add("glBegin(5)");
            data.Add("glVertex3f(" + (Math.Sin(A1value) * -L2value / 2).ToString(CultureInfo.InvariantCulture) + "," + (-L1value / 2).ToString(CultureInfo.InvariantCulture) + "," + (Math.Cos(A1value) * -L2value / 2).ToString(CultureInfo.InvariantCulture) + ")");
            data.Add("glVertex3f(" + (Math.Sin(A2value) * -L4value / 2 + L5value).ToString(CultureInfo.InvariantCulture) + "," + (-L1value / 2 + L6value).ToString(CultureInfo.InvariantCulture) + "," + (Math.Cos(A2value) * -L4value / 2 + L4value / 2 - L2value / 2 + L7value).ToString(CultureInfo.InvariantCulture) + ")");
            data.Add("glVertex3f(" + (Math.Sin(A1value) * L2value / 2).ToString(CultureInfo.InvariantCulture) + "," + (-L1value / 2).ToString(CultureInfo.InvariantCulture) + "," + (Math.Cos(A1value) * L2value / 2).ToString(CultureInfo.InvariantCulture) + ")");
            data.Add("glVertex3f(" + (Math.Sin(A2value) * L4value / 2 + L5value).ToString(CultureInfo.InvariantCulture) + "," + (-L1value / 2 + L6value).ToString(CultureInfo.InvariantCulture) + "," + (Math.Cos(A2value) * L4value / 2 + L4value / 2 - L2value / 2 + L7value).ToString(CultureInfo.InvariantCulture) + ")");
            data.Add("glEnd()");

            // Top face: joins the first face's upper edge at y = L1/2 to the second face's upper
            // edge at y = −L1/2 + L3 + L6.
            data.Add("glBegin(5)");
            data.Add("glVertex3f(" + (Math.Sin(A1value) * L2value / 2).ToString(CultureInfo.InvariantCulture) + "," + (L1value / 2).ToString(CultureInfo.InvariantCulture) + "," + (Math.Cos(A1value) * L2value / 2).ToString(CultureInfo.InvariantCulture) + ")");
            data.Add("glVertex3f(" + (Math.Sin(A2value) * L4value / 2 + L5value).ToString(CultureInfo.InvariantCulture) + "," + (-L1value / 2 + L3value + L6value).ToString(CultureInfo.InvariantCulture) + "," + (Math.Cos(A2value) * L4value / 2 + L4value / 2 - L2value / 2 + L7value).ToString(CultureInfo.InvariantCulture) + ")");
            data.Add("glVertex3f(" + (Math.Sin(A1value) * -L2value / 2).ToString(CultureInfo.InvariantCulture) + "," + (L1value / 2).ToString(CultureInfo.InvariantCulture) + "," + (Math.Cos(A1value) * -L2value / 2).ToString(CultureInfo.InvariantCulture) + ")");
            data.Add("glVertex3f(" + (Math.Sin(A2value) * -L4value / 2 + L5value).ToString(CultureInfo.InvariantCulture) + "," + (-(L1value / 2) + L3value + L6value).ToString(CultureInfo.InvariantCulture) + "," + (Math.Cos(A2value) * -L4value / 2 + L4value / 2 - L2value / 2 + L7value).ToString(CultureInfo.InvariantCulture) + ")");
            data.Add("glEnd()");

            // Side face built from the two vertical edges at the +L2/2 and +L4/2 ends of the end
            // faces.
            data.Add("glBegin(5)");
            data.Add("glVertex3f(" + (Math.Sin(A1value) * L2value / 2).ToString(CultureInfo.InvariantCulture) + "," + (L1value / 2).ToString(CultureInfo.InvariantCulture) + "," + (Math.Cos(A1value) * L2value / 2).ToString(CultureInfo.InvariantCulture) + ")");
            data.Add("glVertex3f(" + (Math.Sin(A1value) * L2value / 2).ToString(CultureInfo.InvariantCulture) + "," + (-L1value / 2).ToString(CultureInfo.InvariantCulture) + "," + (Math.Cos(A1value) * L2value / 2).ToString(CultureInfo.InvariantCulture) + ")");
            data.Add("glVertex3f(" + (Math.Sin(A2value) * L4value / 2 + L5value).ToString(CultureInfo.InvariantCulture) + "," + (-(L1value / 2) + L3value + L6value).ToString(CultureInfo.InvariantCulture) + "," + (Math.Cos(A2value) * L4value / 2 + L4value / 2 - L2value / 2 + L7value).ToString(CultureInfo.InvariantCulture) + ")");
            data.Add("glVertex3f(" + (Math.Sin(A2value) * L4value / 2 + L5value).ToString(CultureInfo.InvariantCulture) + "," + (-L1value / 2 + L6value).ToString(CultureInfo.InvariantCulture) + "," + (Math.Cos(A2value) * L4value / 2 + L4value / 2 - L2value / 2 + L7value).ToString(CultureInfo.InvariantCulture) + ")");
            data.Add("glEnd()");

            // Side face at the −L2/2 and −L4/2 ends; with the three strips before it, this closes
            // the solid between the end faces.
            data.Add("glBegin(5)");
            data.Add("glVertex3f(" + (Math.Sin(A1value) * -L2value / 2).ToString(CultureInfo.InvariantCulture) + "," + (-L1value / 2).ToString(CultureInfo.InvariantCulture) + "," + (Math.Cos(A1value) * -L2value / 2).ToString(CultureInfo.InvariantCulture) + ")");
            data.Add("glVertex3f(" + (Math.Sin(A1value) * -L2value / 2).ToString(CultureInfo.InvariantCulture) + "," + (L1value / 2).ToString(CultureInfo.InvariantCulture) + "," + (Math.Cos(A1value) * -L2value / 2).ToString(CultureInfo.InvariantCulture) + ")");
            data.Add("glVertex3f(" + (Math.Sin(A2value) * -L4value / 2 + L5value).ToString(CultureInfo.InvariantCulture) + "," + (-(L1value / 2) + L6value).ToString(CultureInfo.InvariantCulture) + "," + (Math.Cos(A2value) * -L4value / 2 + L4value / 2 - L2value / 2 + L7value).ToString(CultureInfo.InvariantCulture) + ")");
            data.Add("glVertex3f(" + (Math.Sin(A2value) * -L4value / 2 + L5value).ToString(CultureInfo.InvariantCulture) + "," + (-(L1value / 2) + L3value + L6value).ToString(CultureInfo.InvariantCulture) + "," + (Math.Cos(A2value) * -L4value / 2 + L4value / 2 - L2value / 2 + L7value).ToString(CultureInfo.InvariantCulture) + ")");
            data.Add("glEnd()");

            // Restores the matrix pushed at the start.
            data.Add("glPopMatrix()");

            // Lines are joined with '\n' and the result has no trailing newline.
            return string.Join("\n", data.ToArray());
        }
    }
}
