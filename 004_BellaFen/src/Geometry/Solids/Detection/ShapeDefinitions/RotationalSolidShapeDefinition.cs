/*
 * Describes a solid made by sweeping a 2D profile around its local X axis by Angle, then placing
 * it with Rotation and Translation. The profile is a list of (X, Y) points, where X runs along the
 * axis and Y is the distance from it. It can be built from explicit values or from a Body whose
 * vertices are stored as a flat list of number pairs. Circles, edges and corner points come only
 * from the first and last profile point, through CalculateStartAndEnd, and mid points are the
 * midpoints of GetEdges. The mesh is built by the static PlaceRotationalSolid, and CommandString
 * writes the same values as a "PlaceRotationalSolid" command.
 */
using System;
using System.Collections.Generic;
using BellaFen.Algebra;
using BellaFen.Geometry.BezierSplines;
using BellaFen.Geometry.Mesh;
using BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders;
using UnityEngine;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions
{
    public class RotationalSolidShapeDefinition : ShapeDefinition
    {
        /// <summary>
        /// Used by the mesh only when it is above 0, in which case the profile is replaced by
        /// BezierSpline points; 0 or less keeps the raw vertices.
        /// </summary>
        public readonly int BSplineDegree;
        /// <summary>
        /// Sweep angle in radians: the mesh feeds it to Math.Sin and Math.Cos, and CommandString
        /// converts it to degrees.
        /// </summary>
        public readonly double Angle;
        /// <summary>
        /// Profile points; the first and last one define the two end caps, so most getters need at
        /// least one entry.
        /// </summary>
        public readonly List<Vector2D> Vertices;

        public sealed override Vector3D Rotation { get; set; }
        public sealed override Vector3D Translation { get; set; }

        public override Dimension Dimension => Dimension.ThreeD;
        public override ShapeType ShapeType => ShapeType.RotationalSolid;
        public override bool SupportsCircles => true;
        public override bool SupportsEdges => true;
        public override bool SupportsHandles => false;
        public override bool SupportsCornerPoints => true;
        public override bool SupportsMidPoints => true;
        public override bool SupportsMeshGeneration => true;
        public override bool SupportsBounds => true;
        public override bool SupportsCenter => false;

        // Constructor
        public RotationalSolidShapeDefinition(int aspect, int bSplineDegree, double angle, List<Vector2D> vertices, Vector3D rotation, Vector3D translation)
        {
            Aspect = aspect;
            Angle = angle;
            Vertices = vertices;
            Rotation = rotation;
            Translation = translation;
            BSplineDegree = bSplineDegree;
        }

        // Constructor
        public RotationalSolidShapeDefinition(BellaFen.Geometry.Solids.Body body)
        {
            // Info
            Visible = body.Visible;
            Color = body.Color;
            Name = body.Name;
            Path = body.Path;
            Aspect = body.Aspect;

            // Values
            Angle = body.Angle1;
            BSplineDegree = body.BSplineDegree1;
            Vertices = new List<Vector2D>();
            // Body.Vertices holds X and Y values one after another, so each pass reads a pair; an
            // odd count drops the last value (5 entries give 2 vertices).
            for (int i = 0; i < body.Vertices.Count / 2; i++)
            {
                Vertices.Add(new Vector2D(body.Vertices[i * 2].NumericValue.ToDouble(), body.Vertices[i * 2 + 1].NumericValue.ToDouble()));
            }

            // Spatial Information
            Rotation = body.Rotation;
            Translation = body.Translation;
        }
        public override Collider GetCollider()
        {
            return new RotationalSolidCollider(this);
        }

        public override IEnumerable<Circle3D> GetCircles()
        {
            // We need the X-vector, because we need to be able to place the circle on the caps.
            var vectorX = new Vector3D(1, 0, 0);
            // The matrix uses rotation only because a direction is transformed; Translation is
            // added separately when the cap centres are placed.
            vectorX = new Matrix4D(Rotation, default).Transform(vectorX);

            // Extract the outer boundary.
            CalculateStartAndEnd(out var xStart, out var xEnd, out var yStart, out var yEnd);

            // Return
            yield return new Circle3D(Translation + (xStart * vectorX), -vectorX, yStart);
            yield return new Circle3D(Translation + (xEnd * vectorX), vectorX, yEnd);
        }

        public override IEnumerable<Polygon3D> GetEdges()
        {
            // Unlike GetCircles, this needs the full matrix, because positions are transformed
            // rather than directions.
            var matrix = new Matrix4D(Rotation, Translation);

            // Calculate the important values.
            CalculateStartAndEnd(out var xStart, out var xEnd, out var yStart, out var yEnd);

            // Start
            var cl1 = matrix.Transform(new Vector3D(xStart, 0, 0));
            // Four rim points per end at ±radius along local Y and Z, so each end gives a cross of
            // points around the axis.
            var z11 = matrix.Transform(new Vector3D(xStart, -yStart, 0));
            var z12 = matrix.Transform(new Vector3D(xStart, yStart, 0));
            var y11 = matrix.Transform(new Vector3D(xStart, 0, -yStart));
            var y12 = matrix.Transform(new Vector3D(xStart, 0, yStart));

            // End
            var cl2 = matrix.Transform(new Vector3D(xEnd, 0, 0));
            var z21 = matrix.Transform(new Vector3D(xEnd, -yEnd, 0));
            var z22 = matrix.Transform(new Vector3D(xEnd, yEnd, 0));
            var y21 = matrix.Transform(new Vector3D(xEnd, 0, -yEnd));
            var y22 = matrix.Transform(new Vector3D(xEnd, 0, yEnd));

            // Create the edges.
            yield return new Polygon3D(
                new[] { cl1, cl2 },
                DetectionEdgeType.CenterLine);

            // The four side edges are single straight segments joining matching rim points of the
            // two ends, whatever shape the profile has between them.
            yield return new Polygon3D(
                new[] { z11, z21 });

            yield return new Polygon3D(
                new[] { z12, z22 });

            yield return new Polygon3D(
                new[] { y11, y21 });

            yield return new Polygon3D(
                new[] { y12, y22 });
        }

        /// <summary>
        /// Handles are not offered (SupportsHandles is false), so both handle getters throw.
        /// </summary>
        public override IEnumerable<AngularHandleShapeDefinition> GetAngularHandles()
        {
            throw new NotSupportedException();
        }

        public override IEnumerable<LinearHandleShapeDefinition> GetLinearHandles()
        {
            throw new NotSupportedException();
        }

        public override IEnumerable<Vector3D> GetCornerPoints()
        {
            var matrix = new Matrix4D(Rotation, Translation);

            // Calculate the important values.
            CalculateStartAndEnd(out var xStart, out var xEnd, out var yStart, out var yEnd);

            // Start
            yield return new Vector3D(matrix.Transform(new Vector3D(xStart, -yStart, 0)));
            // These eight points are the same rim points that GetEdges joins.
            yield return new Vector3D(matrix.Transform(new Vector3D(xStart, yStart, 0)));
            yield return new Vector3D(matrix.Transform(new Vector3D(xStart, 0, -yStart)));
            yield return new Vector3D(matrix.Transform(new Vector3D(xStart, 0, yStart)));

            // End
            yield return new Vector3D(matrix.Transform(new Vector3D(xEnd, -yEnd, 0)));
            yield return new Vector3D(matrix.Transform(new Vector3D(xEnd, yEnd, 0)));
            yield return new Vector3D(matrix.Transform(new Vector3D(xEnd, 0, -yEnd)));
            yield return new Vector3D(matrix.Transform(new Vector3D(xEnd, 0, yEnd)));
        }

        public override IEnumerable<Vector3D> GetMidPoints()
        {
            foreach (var edge in GetEdges())
            {
                // Each edge has exactly two vertices, so this is its midpoint; the centre line
                // from (0,0,0) to (-10,0,0) gives (-5,0,0), making five mid points in total.
                yield return (edge.Vertices[0] + edge.Vertices[1]) / 2;
            }
        }

        public override PseudoMesh GetMesh(int quality)
        {
            // Flattens the profile into the X,Y pair layout that PlaceRotationalSolid reads; an
            // empty profile gives an empty array and a mesh with no quads.
            var vertexArr = new double[Vertices.Count * 2];
            if (Vertices.Count > 0)
            {
                for (var i = 0; i <= Vertices.Count - 1; i++)
                {
                    vertexArr[i * 2] = Vertices[i].X;
                    vertexArr[i * 2 + 1] = Vertices[i].Y;
                }
            }

            // Quality becomes the number of angular segments in the sweep.
            return PlaceRotationalSolid(
                Angle,
                BSplineDegree,
                Rotation.X,
                Rotation.Y,
                Rotation.Z,
                Translation.X,
                Translation.Y,
                Translation.Z,
                vertexArr,
                quality,
                Color);
        }

        public override IEnumerable<Vector2D> GetPath(int quality)
        {
            throw new NotSupportedException();
        }

        public override Vector3D GetCenter()
        {
            throw new NotSupportedException();
        }

        public static PseudoMesh PlaceRotationalSolid(double a1, int bs, double rx, double ry, double rz, double tx, double ty, double tz, double[] vertices, int edges, Color32? color)
        {
            var points = new List<Vector2D>();
            // The matrix is handed to VerticesAdd with each vertex, so vertices and normals are
            // built in local space.
            var matrix = new Matrix4D(new Vector3D(rx, ry, rz), new Vector3D(tx, ty, tz));
            var mesh = new PseudoMesh();

            // Add all the points.
            for (var i = 0; i < vertices.Length / 2; ++i)
            {
                points.Add(new Vector2D(vertices[2 * i], vertices[2 * i + 1]));
            }

            // Extrapolate with a bspline, if the user requested a value bigger than 0.
            if (bs > 0)
            {
                // The spline's points replace the input profile, so quads follow the smoothed
                // curve rather than the given vertices.
                var spline = new BezierSpline(bs, points, true);
                points = spline.Points;
            }

            // Create quads for all parametric steps.
            for (var i = 0; i < points.Count - 1; ++i)
            {
                // Builds (points.Count - 1) * edges quads; with fewer than two points, or edges of
                // 0, no quads are made.
                for (var j = 0; j < edges; ++j)
                {
                    // Angles
                    var angle1 = j * a1 / edges;
                    // Even angular steps; with a1 = π and edges = 4 the quad edges lie at 0, π/4,
                    // π/2, 3π/4 and π.
                    var angle2 = (j + 1) * a1 / edges;

                    // Vertices
                    var vertex00 = new Vector3D(-points[i].X, -Math.Sin(angle1) * points[i].Y, Math.Cos(angle1) * points[i].Y);
                    var vertex01 = new Vector3D(-points[i + 1].X, -Math.Sin(angle1) * points[i + 1].Y, Math.Cos(angle1) * points[i + 1].Y);
                    var vertex10 = new Vector3D(-points[i].X, -Math.Sin(angle2) * points[i].Y, Math.Cos(angle2) * points[i].Y);
                    var vertex11 = new Vector3D(-points[i + 1].X, -Math.Sin(angle2) * points[i + 1].Y, Math.Cos(angle2) * points[i + 1].Y);

                    // Normals
                    var normal00 = (vertex01 - vertex00).Normalized * ((vertex00 - default(Vector3D)).Normalized);
                    normal00 = normal00.Normalized * (vertex01 - vertex00).Normalized;

                    var normal01 = (vertex11 - vertex10).Normalized * ((vertex10 - default(Vector3D)).Normalized);
                    normal01 = normal01.Normalized * (vertex11 - vertex10).Normalized;

                    mesh.VerticesAdd(vertex00, normal00, matrix);
                    mesh.VerticesAdd(vertex01, normal00, matrix);
                    mesh.VerticesAdd(vertex10, normal01, matrix);
                    mesh.VerticesAdd(vertex11, normal01, matrix);

                    // Each quad adds exactly four vertices to a mesh that started empty, so its
                    // first index is (i * edges + j) * 4; for example i = 1, edges = 8, j = 2
                    // gives 40.
                    var v = i * (edges) * 4 + j * 4;
                    // Splits the quad 00, 01, 10, 11 into two triangles that share the 01 to 10
                    // diagonal.
                    mesh.TrianglesAdd(v, v + 2, v + 1);
                    mesh.TrianglesAdd(v + 1, v + 2, v + 3);
                }
            }

            // Set color
            if (color != null)
            {
                mesh.SetColors(color.Value);
            }

            // Return
            return mesh;
        }

        public override IEnumerable<string> CommandString()
        {
            // Create the double array.
            var doubles = new double[7 + Vertices.Count * 2 + 1];
            doubles[0] = Angle.ToDeg();
            doubles[1] = BSplineDegree;
            doubles[2] = Rotation.X.ToDeg();
            doubles[3] = Rotation.Y.ToDeg();
            doubles[4] = Rotation.Z.ToDeg();
            doubles[5] = Translation.X;
            doubles[6] = Translation.Y;
            doubles[7] = Translation.Z;
            if (Vertices.Count > 0)
            {
                for (var i = 0; i <= Vertices.Count - 1; i++)
                {
                    doubles[8 + i * 2] = Vertices[i].X;
                    doubles[9 + i * 2] = Vertices[i].Y;
                }
            }

            // Return the command string.
            yield return ShapeDefinition.CommandString(Aspect, "PlaceRotationalSolid", doubles);
        }

        public override int TriangleCount(int quality)
        {
            return 0;
        }

        /// <summary>
        /// Needs a non-empty Vertices list, because Vertices[0] throws on an empty one; with a
        /// single vertex, start and end are equal.
        /// </summary>
        private void CalculateStartAndEnd(out double xStart, out double xEnd, out double yStart, out double yEnd)
        {
            // FreeCAD
            xStart = -Vertices[0].X;
            xEnd = -Vertices[Vertices.Count - 1].X;
            yStart = Vertices[0].Y;
            yEnd = Vertices[Vertices.Count - 1].Y;
        }
    }
}
