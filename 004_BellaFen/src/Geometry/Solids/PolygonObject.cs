/*
 * Turns a polygon body into text commands for an OpenGL-style renderer and builds the placement
 * command for one. ToString reads two flat coordinate lists as matching rings of points and moves
 * each ring by its own matrix. It then emits one triangle strip that pairs point i of the first
 * ring with point i of the second, and closes the band back to the first pair. SuperSymbolCommand
 * packs both rings into one number array for Body.CommandString. While doing so it walks the first
 * ring's edges to flag a ring whose turns change direction.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using BellaFen.Algebra;
using BellaFen.Smart3D;

namespace BellaFen.Geometry.Solids
{
    public class PolygonObject : Body
    {
        /// <summary>
        /// Returns an empty string unless the first list yields at least three points, and the
        /// second list must yield at least as many points as the first.
        /// </summary>
        public override string ToString()
        {
            var openGlBuffer = new List<string>();

            var vertices1 = new List<Vector3D>();
            var vertices2 = new List<Vector3D>();
            // Each consecutive triple of values becomes one point, so six values give two points.
            for (int i = 0; i <= Vertices.Count - 2; i += 3)
                vertices1.Add(new Vector3D(Helper.ToDouble(Vertices[i].NumericValue), Helper.ToDouble(Vertices[i + 1].NumericValue), Helper.ToDouble(Vertices[i + 2].NumericValue)));
            for (int i = 0; i <= Vertices2.Count - 2; i += 3)
                vertices2.Add(new Vector3D(Helper.ToDouble(Vertices2[i].NumericValue), Helper.ToDouble(Vertices2[i + 1].NumericValue), Helper.ToDouble(Vertices2[i + 2].NumericValue)));
            if (vertices1.Count > 1)
            {
                // The first ring is moved by TransformationMatrix3 and the second by
                // TransformationMatrix2, on top of the TransformationMatrix emitted just below.
                var transformationMatrix = this.TransformationMatrix2;
                var transformationMatrix1 = this.TransformationMatrix3;
                openGlBuffer.Add("glPushMatrix()");
                // Each brace group takes every fourth element of the flat 16-value matrix,
                // starting at 0, then 1, 2 and 3.
                openGlBuffer.Add("glMultMatrixd( { " + TransformationMatrix[0].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[4].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[8].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[12].ToString(CultureInfo.InvariantCulture) + "} {" + TransformationMatrix[1].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[5].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[9].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[13].ToString(CultureInfo.InvariantCulture) + "} {" + TransformationMatrix[2].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[6].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[10].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[14].ToString(CultureInfo.InvariantCulture) + "} {" + TransformationMatrix[3].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[7].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[11].ToString(CultureInfo.InvariantCulture) + "," + TransformationMatrix[15].ToString(CultureInfo.InvariantCulture) + "} )");
                // Colour channels stored as 0–255 are scaled to 0–1, so a channel of 255 becomes 1
                // and 51 becomes 0.2.
                openGlBuffer.Add("glColor4d(" + (Color.r / 255.0).ToString(CultureInfo.InvariantCulture) + "," + (Color.g / 255.0).ToString(CultureInfo.InvariantCulture) + "," + (Color.b / 255.0).ToString(CultureInfo.InvariantCulture) + "," + (Color.a / 255.0).ToString(CultureInfo.InvariantCulture) + ")");
                openGlBuffer.Add("glBegin(5)");
                // vertices2 is read with the same index, so it must hold at least as many points
                // as vertices1.
                for (int i = 0; i <= vertices1.Count - 1; i++)
                {
                    var vertice1 = vertices1[i];
                    vertice1.TransformBy(transformationMatrix1);
                    // The transformed point is written back so the closing pair emitted after the
                    // loop also uses transformed coordinates.
                    vertices1[i] = vertice1;
                    var vertice2 = vertices2[i];
                    vertice2.TransformBy(transformationMatrix);
                    vertices2[i] = vertice2;
                    // Alternating one point from each ring makes every two consecutive pairs one
                    // quad of the strip between the rings.
                    openGlBuffer.Add("glVertex3f(" + vertices1[i].X.ToString(CultureInfo.InvariantCulture) + "," + vertices1[i].Y.ToString(CultureInfo.InvariantCulture) + "," + vertices1[i].Z.ToString(CultureInfo.InvariantCulture) + ")");
                    openGlBuffer.Add("glVertex3f(" + vertices2[i].X.ToString(CultureInfo.InvariantCulture) + "," + vertices2[i].Y.ToString(CultureInfo.InvariantCulture) + "," + vertices2[i].Z.ToString(CultureInfo.InvariantCulture) + ")");
                }
                // Repeating the first pair joins the last quad to the first, sealing the band into
                // a loop.
                if (vertices1.Count > 2)
                {
                    openGlBuffer.Add("glVertex3f(" + vertices1[0].X.ToString(CultureInfo.InvariantCulture) + "," + vertices1[0].Y.ToString(CultureInfo.InvariantCulture) + "," + vertices1[0].Z.ToString(CultureInfo.InvariantCulture) + ")");
                    openGlBuffer.Add("glVertex3f(" + vertices2[0].X.ToString(CultureInfo.InvariantCulture) + "," + vertices2[0].Y.ToString(CultureInfo.InvariantCulture) + "," + vertices2[0].Z.ToString(CultureInfo.InvariantCulture) + ")");
                }
                openGlBuffer.Add("glEnd()");
                openGlBuffer.Add("glPopMatrix()");
                // A two-point ring is built and then discarded, so ToString returns an empty
                // string for it.
                if (vertices1.Count <= 2)
                    openGlBuffer.Clear();
            }

            return string.Join("\n", openGlBuffer.ToArray());
        }

        /// <summary>
        /// isConcave is only ever set to true here and never reset, so a ring with no reversing
        /// turn leaves the caller's value unchanged. pointArray holds points1.Length * 6 values, so
        /// points2 may not have more points than points1, and any shortfall leaves trailing zeros.
        /// </summary>
        public static string SuperSymbolCommand(Smart3D.Aspects aspect, Vector3D[] points1, Vector3D[] points2, ref bool isConcave)
        {
            var pointArray = new double[points1.Length * 6];
            int index = 0;

            foreach (var pntHandle in points1)
            {
                pointArray[index] = pntHandle.X;
                pointArray[index + 1] = pntHandle.Y;
                pointArray[index + 2] = pntHandle.Z;
                index = index + 3;
            }
            foreach (var pntHandle in points2)
            {
                pointArray[index] = pntHandle.X;
                pointArray[index + 1] = pntHandle.Y;
                pointArray[index + 2] = pntHandle.Z;
                index = index + 3;
            }

            int turnState = 0;
            Vector3D firstAxis = default(Vector3D);
            // The seed edge runs from the second-to-last point to the first, so points1 needs at
            // least two points.
            Vector3D edge = points1[0] - points1[points1.Length - 2];

            for (index = 0; index <= points1.Length - 2; index++)
            {
                Vector3D previousEdge = edge;
                edge = points1[index + 1] - points1[index];
                // Only turns sharper than 0.005 rad count, so near-straight joins are ignored;
                // once turnState reaches 2, no later turn is examined.
                if (previousEdge.AngleTo(edge) > 0.005 & turnState < 2)
                {
                    var axis = previousEdge * edge;
                    if (turnState == 0)
                    {
                        // The first real turn's axis becomes the reference that every later turn
                        // is compared with.
                        firstAxis = axis;
                        turnState = 1;
                    }
                    else if (axis.AngleTo(firstAxis) > 2.827433388230814)
                    {
                        // 2.827433388230814 is 0.9π rad (162°), so an axis pointing nearly
                        // opposite the reference means the ring turned the other way at this
                        // corner.
                        turnState = 2;
                        isConcave = true;
                    }
                }
            }

            // The command name is the aspect's text followed by " PlacePolygonObject"; the
            // concavity result does not change the returned string.
            return Body.CommandString(aspect.ToString() + " PlacePolygonObject", ref pointArray);
        }
    }
}
