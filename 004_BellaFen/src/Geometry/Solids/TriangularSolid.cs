/*
 * Writes a triangular prism as OpenGL-style command text, one command per line, rather than
 * drawing it. The sequence pushes a matrix, multiplies by the body's transformation and sets the
 * colour. It then emits the side walls as triangle strips and both end caps as fans, and finally
 * pops the matrix. The isosceles profile lies in the YZ plane, built from L1 and L2, and is
 * extruded along X from 0 to L3.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using BellaFen.Algebra;
using BellaFen.Geometry.BezierSplines;
using BellaFen.Geometry.Triangles;

namespace BellaFen.Geometry.Solids
{
    public class TriangularSolid : Body
    {
        public override string ToString()
        {
            var retval = new List<string>();
            // L3 is the extrusion length along X.
            var length = Helper.ToDouble(L3.NumericValue);


            retval.Add("glPushMatrix()");

            // Brace group k lists TransformationMatrix elements k, k+4, k+8 and k+12.
            // InvariantCulture keeps '.' as the decimal separator in any locale.
            retval.Add("glMultMatrixd( { " + TransformationMatrix[0].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[4].ToString(CultureInfo.InvariantCulture) + "," +
                       TransformationMatrix[8].ToString(CultureInfo.InvariantCulture) + "," +
                       TransformationMatrix[12].ToString(CultureInfo.InvariantCulture) + "} {" + TransformationMatrix[1].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[5].ToString(CultureInfo.InvariantCulture) + "," +
                       TransformationMatrix[9].ToString(CultureInfo.InvariantCulture) + "," +
                       TransformationMatrix[13].ToString(CultureInfo.InvariantCulture) + "} {" + TransformationMatrix[2].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[6].ToString(CultureInfo.InvariantCulture) +
                       "," + TransformationMatrix[10].ToString(CultureInfo.InvariantCulture) + "," +
                       TransformationMatrix[14].ToString(CultureInfo.InvariantCulture) + "} {" + TransformationMatrix[3].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[7].ToString(CultureInfo.InvariantCulture) +
                       "," + TransformationMatrix[11].ToString(CultureInfo.InvariantCulture) + "," +
                       TransformationMatrix[15].ToString(CultureInfo.InvariantCulture) + "} )");
            // Colour channels are scaled from 0–255 to 0–1, e.g. 255 becomes 1 and 51 becomes 0.2.
            retval.Add("glColor4d(" + (Color.r / 255.0).ToString(CultureInfo.InvariantCulture) + "," + (Color.g / 255.0).ToString(CultureInfo.InvariantCulture) + "," + (Color.b / 255.0).ToString(CultureInfo.InvariantCulture) + "," +
                       (Color.a / 255.0).ToString(CultureInfo.InvariantCulture) + ")");

            var width = Helper.ToDouble(L1.NumericValue);
            var height = Helper.ToDouble(L2.NumericValue);
            // The isosceles profile has legs L1 and base L2, so its height is h = sqrt(L1² - (L2/2)²).
            // The apex sits at -2h/3 and the base at h/3, putting the centroid on the axis, as the
            // shape definition's mesh has it.
            var x = -2 / 3d * Math.Sin(Helper.ToRad(90) - Math.Asin(height / (2 * width))) * width;
            var y = 1 / 3d * Math.Sin(Helper.ToRad(90) - Math.Asin(height / (2 * width))) * width;
            // For L1=5 and L2=6, h=4, so x=-8/3 and y=4/3, giving corners (4/3,-3), (4/3,3) and
            // (-8/3,0). If L2 exceeds 2·L1, Math.Asin returns NaN and every coordinate becomes
            // NaN.
            var points =  new List<Vector2D>();
            points.Add(new Vector2D(y, -height / 2));

            points.Add(new Vector2D(y, height / 2));

            points.Add(new Vector2D(x, 0));

            // Repeating the first corner closes the outline, so the wall loop also emits the wall
            // from the apex back to the first corner.
            points.Add(new Vector2D(y, -height / 2));

            var bezierSplinePoints = points;
            var spline = new BezierSpline(1, bezierSplinePoints);
            var points2d = new List<Vector2D>();
            points2d.Clear();
            // points2d holds the outline at x=0 and points2 the same outline at x=length. Both are
            // taken from spline.Points, not from the input list.
            var points2 = new Vector3D[spline.Points.Count];
            for (var i = 0; i <= spline.Points.Count - 1; i++)
            {
                points2d.Add(new Vector2D(spline.Points[i].X, spline.Points[i].Y));
                points2[i] = new Vector3D(length, spline.Points[i].X, spline.Points[i].Y);
            }

            var crossproduct = new Vector3D[spline.Points.Count];
            for (var i = 0; i <= spline.Points.Count - 2; i++)
            {
                var point1 = new Vector3D(0, points2d[i].X, points2d[i].Y);
                crossproduct[i] = new Vector3D(points2[i], points2[i + 1]) * new Vector3D(points2[i], point1);
            }

            // One wall per consecutive outline pair; with four outline points, i runs 0, 1 and 2.
            for (var i = 0; i <= points2d.Count - 2; i++)
            {
                var p = new Vector3D(0, points2d[i].X, points2d[i].Y);
                var q = new Vector3D(points2[i].X, points2[i].Y, points2[i].Z);
                var point2 = new Vector3D(points2[i + 1].X, points2[i + 1].Y, points2[i + 1].Z);
                p -= q;
                q = point2 - q;
                (p * q).Normalize();
                // Mode 5 is GL_TRIANGLE_STRIP in OpenGL numbering. The vertex order near i, near
                // i+1, far i, far i+1 yields two triangles that cover one wall rectangle.
                retval.Add("glBegin(5)");
                retval.Add("glVertex3f(0," + points2d[i].X.ToString(CultureInfo.InvariantCulture) + "," + points2d[i].Y.ToString(CultureInfo.InvariantCulture) + ")");
                retval.Add("glVertex3f(0," + points2d[i + 1].X.ToString(CultureInfo.InvariantCulture) + "," + points2d[i + 1].Y.ToString(CultureInfo.InvariantCulture) + ")");
                retval.Add("glVertex3f(" + points2[i].X.ToString(CultureInfo.InvariantCulture) + "," + points2[i].Y.ToString(CultureInfo.InvariantCulture) + "," + points2[i].Z.ToString(CultureInfo.InvariantCulture) + ")");
                retval.Add("glVertex3f(" + points2[i + 1].X.ToString(CultureInfo.InvariantCulture) + "," + points2[i + 1].Y.ToString(CultureInfo.InvariantCulture) + "," + points2[i + 1].Z.ToString(CultureInfo.InvariantCulture) + ")");
                retval.Add("glEnd()");
            }

            Triangles2D triangles;
            triangles = new Triangles2D();
            // The closed outline is triangulated, and both caps are drawn from the triangle at
            // index 1 of the result.
            triangles.LoadFromPolygon(points2d);

            // Mode 6 is GL_TRIANGLE_FAN. The first fan sits at x=length and the next at x=0, both
            // with the same corner order.
            retval.Add("glBegin(6)");
            retval.Add("glVertex3f(" + length.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[1].Point1.X.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[1].Point1.Y.ToString(CultureInfo.InvariantCulture) + ")");
            retval.Add("glVertex3f(" + length.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[1].Point2.X.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[1].Point2.Y.ToString(CultureInfo.InvariantCulture) + ")");
            retval.Add("glVertex3f(" + length.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[1].Point3.X.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[1].Point3.Y.ToString(CultureInfo.InvariantCulture) + ")");
            retval.Add("glEnd()");

            retval.Add("glBegin(6)");
            retval.Add("glVertex3f(0," + triangles.Triangles[1].Point1.X.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[1].Point1.Y.ToString(CultureInfo.InvariantCulture) + ")");
            retval.Add("glVertex3f(0," + triangles.Triangles[1].Point2.X.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[1].Point2.Y.ToString(CultureInfo.InvariantCulture) + ")");
            retval.Add("glVertex3f(0," + triangles.Triangles[1].Point3.X.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[1].Point3.Y.ToString(CultureInfo.InvariantCulture) + ")");
            retval.Add("glEnd()");

            retval.Add("glPopMatrix()");

            // The commands are joined with '\n' into the returned string.
            return string.Join("\n", retval.ToArray());
        }
    }
}
