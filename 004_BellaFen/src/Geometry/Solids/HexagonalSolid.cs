/*
 * Writes the draw script for a straight prism with a regular hexagonal cross-section, extruded
 * along x from 0 to L1. The hexagon is built as a closed 2D point list of vertex radius L4 and
 * passed through a BezierSpline. The spline's points form the x = L1 profile, while the raw
 * hexagon points form the x = 0 profile. A loop writes one strip per edge for the side walls. The
 * two end caps are triangle fans around the profile origin, using vertices taken from a
 * Triangles2D triangulation of the profile, all between a matrix push and pop with the body's
 * transform and colour.
 */
using BellaFen.Algebra;
using BellaFen.Geometry.BezierSplines;
using BellaFen.Geometry.Triangles;
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace BellaFen.Geometry.Solids
{
    public class HexagonalSolid : Body
    {
        /// <summary>
        /// Rebuilds the profile, spline and triangulation on every call; only L1 (length along x)
        /// and L4 (hexagon size) are read.
        /// </summary>
        public override string ToString()
        {
            List<string> data = [];

            double L1value = Helper.ToDouble(L1.NumericValue);
            // The push here and the pop at the end keep the transform confined to this body's
            // vertices.
            data.Add("glPushMatrix()");
            // Elements are written with a stride of four; invariant culture keeps '.' as the
            // decimal mark, separate from the commas.
            data.Add("glMultMatrixd( { " + TransformationMatrix[0].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[4].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[8].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[12].ToString(CultureInfo.InvariantCulture) + "} {" + TransformationMatrix[1].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[5].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[9].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[13].ToString(CultureInfo.InvariantCulture) + "} {" + TransformationMatrix[2].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[6].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[10].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[14].ToString(CultureInfo.InvariantCulture) + "} {" + TransformationMatrix[3].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[7].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[11].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[15].ToString(CultureInfo.InvariantCulture) + "} )");
            // Colour channels are scaled from 0–255 to 0–1.
            data.Add("glColor4d(" + (Color.r / 255.0).ToString(CultureInfo.InvariantCulture) + "," + (Color.g / 255.0).ToString(CultureInfo.InvariantCulture) + "," + (Color.b / 255.0).ToString(CultureInfo.InvariantCulture) + "," + (Color.a / 255.0).ToString(CultureInfo.InvariantCulture) + ")");
            int nSegments = 1;
            double L4value = Helper.ToDouble(L4.NumericValue);
            // Regular hexagon with vertices on the y-aligned axis. For L4 = 2 the points are (0,
            // −2), (1.732, −1), (1.732, 1), (0, 2), (−1.732, 1) and (−1.732, −1), each 2 from the
            // origin since sin²60° + ½² = 1. The seventh point repeats the first to close the
            // outline.
            List<Vector2D> points2D = [
                 new Vector2D(0, -L4value),
                 new Vector2D((Math.Sin(Math.PI / 3)) * L4value, -L4value / 2),
                 new Vector2D((Math.Sin(Math.PI / 3)) * L4value, L4value / 2),
                 new Vector2D(0, L4value),
                 new Vector2D(-(Math.Sin(Math.PI / 3)) * L4value, L4value / 2),
                 new Vector2D(-(Math.Sin(Math.PI / 3)) * L4value, -L4value / 2),
                 new Vector2D(0, -L4value)
                ];
            // Everything below reads spline2D.Points for the far profile, but the wall loop still
            // indexes points2D[i + 1] for the near one, so the spline must yield no more than
            // seven points.
            BezierSpline spline2D = new(nSegments, points2D, false);
            List<Vector2D> points2 = [];
            points2.Clear();
            Vector3D[] points3 = new Vector3D[spline2D.Points.Count];
            // Copies each spline point into points2 and lifts it to x = L1 in points3, mapping 2D
            // (X, Y) to 3D (y, z) so each profile lies in a plane of constant x.
            for (int i = 0; i <= spline2D.Points.Count - 1; i++)
            {
                points2.Add(new Vector2D(spline2D.Points[i].X, spline2D.Points[i].Y));
                points3[i] = new Vector3D(L1value, spline2D.Points[i].X, spline2D.Points[i].Y);
            }
            Vector3D[] normals = new Vector3D[spline2D.Points.Count];
            for (int i = 0; i <= spline2D.Points.Count - 2; i++)
            {
                Vector3D localpoc = new(0, points2[i].X, points2[i].Y);
                normals[i] = new Vector3D(points3[i], points3[i + 1]) * new Vector3D(points3[i], localpoc);
            }
            // One wall per profile edge: with seven points, i runs 0..5, giving six walls.
            for (int i = 0; i <= points2.Count - 2; i++)
            {
                Vector3D a = new(0, points2[i].X, points2[i].Y);
                Vector3D b = new(points3[i].X, points3[i].Y, points3[i].Z);
                Vector3D c = new(points3[i + 1].X, points3[i + 1].Y, points3[i + 1].Z);
                a -= b;
                b = c - b;
                Vector3D triangleNormal = a * b;
                triangleNormal.Normalize();
                // Triangle strip (mode 5) of four vertices: edge i at x = 0 from points2D, then
                // the same edge at x = L1 from points3, in the zigzag order that makes two
                // triangles covering the wall.
                data.Add("glBegin(5)");
                data.Add("glVertex3f(0," + points2D[i].X.ToString(CultureInfo.InvariantCulture) + "," + points2D[i].Y.ToString(CultureInfo.InvariantCulture) + ")");
                data.Add("glVertex3f(0," + points2D[i + 1].X.ToString(CultureInfo.InvariantCulture) + "," + points2D[i + 1].Y.ToString(CultureInfo.InvariantCulture) + ")");
                data.Add("glVertex3f(" + points3[i].X.ToString(CultureInfo.InvariantCulture) + "," + points3[i].Y.ToString(CultureInfo.InvariantCulture) + "," + points3[i].Z.ToString(CultureInfo.InvariantCulture) + ")");
                data.Add("glVertex3f(" + points3[i + 1].X.ToString(CultureInfo.InvariantCulture) + "," + points3[i + 1].Y.ToString(CultureInfo.InvariantCulture) + "," + points3[i + 1].Z.ToString(CultureInfo.InvariantCulture) + ")");
                data.Add("glEnd()");
            }
            //*************************
            //Отрисовка задних граней *
            //*************************
            Triangles2D triangles = new();
            // The caps read triangles 0, 2, 3 and 4 of this triangulation, so which rim points
            // they get depends on the order LoadFromPolygon produces; at least five triangles are
            // required.
            triangles.LoadFromPolygon(points2);
            // Far cap at x = L1 as a triangle fan (mode 6) centred on the profile origin, which is
            // the hexagon's centre because the points are symmetric about it.
            data.Add("glBegin(6)");
            data.Add("glVertex3f(" + L1value.ToString(CultureInfo.InvariantCulture) + ", 0, 0)");
            // Seven rim vertices follow; the last repeats this first one (Triangles[2].Point1) to
            // close the fan.
            data.Add("glVertex3f(" + L1value.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[2].Point1.X.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[2].Point1.Y.ToString(CultureInfo.InvariantCulture) + ")");
            data.Add("glVertex3f(" + L1value.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[3].Point1.X.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[3].Point1.Y.ToString(CultureInfo.InvariantCulture) + ")");
            data.Add("glVertex3f(" + L1value.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[4].Point1.X.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[4].Point1.Y.ToString(CultureInfo.InvariantCulture) + ")");
            data.Add("glVertex3f(" + L1value.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[4].Point2.X.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[4].Point2.Y.ToString(CultureInfo.InvariantCulture) + ")");
            data.Add("glVertex3f(" + L1value.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[3].Point2.X.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[3].Point2.Y.ToString(CultureInfo.InvariantCulture) + ")");
            data.Add("glVertex3f(" + L1value.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[0].Point1.X.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[0].Point1.Y.ToString(CultureInfo.InvariantCulture) + ")");
            data.Add("glVertex3f(" + L1value.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[2].Point1.X.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[2].Point1.Y.ToString(CultureInfo.InvariantCulture) + ")");
            data.Add("glEnd()");
            // Near cap at x = 0, with the same rim vertices in the same order as the far cap.
            data.Add("glBegin(6)");
            data.Add("glVertex3f(0, 0, 0)");
            data.Add("glVertex3f(0," + triangles.Triangles[2].Point1.X.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[2].Point1.Y.ToString(CultureInfo.InvariantCulture) + ")");
            data.Add("glVertex3f(0," + triangles.Triangles[3].Point1.X.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[3].Point1.Y.ToString(CultureInfo.InvariantCulture) + ")");
            data.Add("glVertex3f(0," + triangles.Triangles[4].Point1.X.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[4].Point1.Y.ToString(CultureInfo.InvariantCulture) + ")");
            data.Add("glVertex3f(0," + triangles.Triangles[4].Point2.X.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[4].Point2.Y.ToString(CultureInfo.InvariantCulture) + ")");
            data.Add("glVertex3f(0," + triangles.Triangles[3].Point2.X.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[3].Point2.Y.ToString(CultureInfo.InvariantCulture) + ")");
            data.Add("glVertex3f(0," + triangles.Triangles[0].Point1.X.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[0].Point1.Y.ToString(CultureInfo.InvariantCulture) + ")");
            data.Add("glVertex3f(0," + triangles.Triangles[2].Point1.X.ToString(CultureInfo.InvariantCulture) + "," + triangles.Triangles[2].Point1.Y.ToString(CultureInfo.InvariantCulture) + ")");
            data.Add("glEnd()");

            // Restores the matrix pushed at the start.
            data.Add("glPopMatrix()");

            // Lines are joined with '\n' and the result has no trailing newline.
            return string.Join("\n", data.ToArray());
        }
    }
}
