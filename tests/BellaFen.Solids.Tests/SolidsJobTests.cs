/*
 * Each test runs one part of the solids pipeline and compares the result against fixed text or
 * numbers. The pipeline covers detection of primitives from meshes, reading and writing command
 * text, meshes and bounds, snap points and handles, colliders, transforms, 2D outlines, and shapes
 * built from parametric bodies. Points are compared through V, which rounds them to 3 decimals and
 * joins them as one string. Shapes are compared through Lines, which joins their command lines.
 * WeldedCylinder builds the detection input by merging the coincident vertices of a generated
 * cylinder mesh. V and Lines are internal so that SolidsBodyTests can reuse them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BellaFen.Algebra;
using BellaFen.Geometry;
using BellaFen.Geometry.Mesh;
using BellaFen.Geometry.Solids;
using BellaFen.Geometry.Solids.Detection;
using BellaFen.Geometry.Solids.Detection.ShapeDefinitions;
using BellaFen.Geometry.Solids.Detection.ShapeDefinitions.TwoD;
using Xunit;

namespace BellaFen.Solids.Tests
{
    /// <summary>One test per job D1–D12 of the solids area.</summary>
    public class SolidsJobTests
    {
        /// <summary>
        /// Rounding to 3 decimals hides floating-point noise, so 1.23456 compares as "1.235".
        /// </summary>
        internal static string V(Vector3D v) => $"{Math.Round(v.X, 3)} {Math.Round(v.Y, 3)} {Math.Round(v.Z, 3)}";

        /// <summary>
        /// The command lines are joined with "\n" only, so expected strings carry no carriage
        /// returns.
        /// </summary>
        internal static string Lines(ShapeDefinition shape) => string.Join("\n", shape.CommandString());

        /// <summary>The mesh of PlaceCylinder with coinciding vertices joined, as a scanned mesh comes.</summary>
        internal static PseudoMesh WeldedCylinder(int segments = 16)
        {
            // The values 2 and 5 given here reappear in the PlaceCylinder command that detection
            // writes back in D1.
            var source = CylinderShapeDefinition.PlaceCylinder(2, 5, 0, 0, 0, 0, 0, 0, segments, true, null);
            var vertices = new List<Vector3D>();
            var triangles = new List<int>();
            // The triangle index list is walked in order. A vertex within 1e-9 of one already kept
            // reuses that vertex's index; otherwise it is appended. The result keeps the triangle
            // count but shares vertices between triangles, and the linear search makes the cost
            // grow with the square of the vertex count.
            foreach (var index in source.Triangles)
            {
                var vertex = source.GetVertices(false)[index];
                var found = vertices.FindIndex(v => (v - vertex).Magnitude < 1e-9);
                if (found < 0) vertices.Add(vertex);
                triangles.Add(found < 0 ? vertices.Count - 1 : found);
            }
            return new PseudoMesh(vertices, triangles);
        }

        [Fact]
        public void D1_GeneratedCylinderIsDetectedBack()
        {
            // The last argument, 0.1, is passed to detection together with the Primitives mode.
            var lines = new SolidGeometryImprover().GetPrimitives(new List<PseudoMesh> { WeldedCylinder() }, DetectionMode.Primitives, 0.1);
            // The same cylinder, placed from its other end.
            Assert.Equal(new[] { "1 SetDiffuseColor 0 0 0 1", "1 PlaceCylinder 2 5 0 0 180 5 0 0" }, lines);
            // In a circles mode the raw mesh is followed by the circles found on it, here the two cap rims.
            lines = new SolidGeometryImprover().GetPrimitives(new List<PseudoMesh> { WeldedCylinder(600) }, DetectionMode.PlyAndCircles, 0.1);
            // With 600 segments, the circles found on the mesh come as the last output line.
            Assert.Equal("1 PlaceDetectionCircles 1 0 180 0 0 0 1 0 0 5 0 0", lines.Last());
        }

        [Fact]
        public void D2_CommandTextIsReadIntoShapesAndMeshes()
        {
            // The text mixes "\r\n" and "\n" line ends, and a line starting with an apostrophe is
            // skipped as a comment.
            var text = "1 SetDiffuseColor 1 0 0 1\r\n'comment\n1 PlaceBox 2 1 0.5 0 0 90 10 20 0\n1 PlaceSphere 1 0 0 0 0 0 0\n1 PlaceTorus 90 0.1 0.5 0 0 0 0 0 0";
            Assert.Equal(new[] { ShapeType.Color, ShapeType.Box, ShapeType.Sphere, ShapeType.Torus },
                PrimitivesReader.ReadDefinitions(text).Select(s => s.ShapeType).ToArray());
            // Only the three solids yield meshes at argument 10: the box has 12 triangles, the
            // sphere 160 and the torus 100. The colour line yields none.
            Assert.Equal(new[] { 12, 160, 100 }, PrimitivesReader.Read(text, 0, 10, true).Select(m => m.Triangles.Count / 3));
        }

        [Fact]
        public void D3_ShapesAreWrittenAsCommands()
        {
            var cone = new ConeShapeDefinition(2, 1, 0.5, 3, new Vector3D(0, -Math.PI / 2, 0), new Vector3D(1.23456, 0, 0));
            // The rotation is given in radians and written in degrees, so -π/2 becomes -90, and
            // the translation is rounded to 1.235. The leading 2 is the first constructor
            // argument.
            Assert.Equal("2 PlaceCone 1 0.5 3 0 -90 0 1.235 0 0", Lines(cone));
        }

        [Fact]
        public void D4_BoxMeshBoundsAndTriangleCount()
        {
            var box = new BoxShapeDefinition(1, 2, 1, 0.5, new Vector3D(), new Vector3D(10, 20, 0));
            var bounds = box.GetBounds(10, false);
            // The bounds show the box running from 10 to 12 on X, a length of 2 from its origin.
            // It is centred on Y with half-width 0.25 and on Z with half-width 0.5.
            Assert.Equal("10 19.75 -0.5", V(bounds.Min));
            Assert.Equal("12 20.25 0.5", V(bounds.Max));
            Assert.Equal(12, box.GetMesh(10).Triangles.Count / 3);
            // 12 triangles, two for each of the 6 faces; TriangleCount reports the same number as
            // the built mesh.
            Assert.Equal(12, box.TriangleCount(10));
            // Outward faces give the signed volume of a 1 × 1 profile extruded 2; a polygon object is its wall strip.
            var square = new List<Vector2D> { new Vector2D(0, 0), new Vector2D(1, 0), new Vector2D(1, 1), new Vector2D(0, 1) };
            var mesh = new ExtrudedSolidShapeDefinition(1, 0, 2, square, new Vector3D(), new Vector3D()).GetMesh(10);
            var v = mesh.GetVertices();
            // Summing each triangle's triple product of its corners and dividing by 6 gives the
            // enclosed volume, 1 × 1 × 2 = 2.
            Assert.Equal(2, Enumerable.Range(0, mesh.Triangles.Count / 3).Sum(i => Vector3D.Dot(v[mesh.Triangles[3 * i]], v[mesh.Triangles[3 * i + 1]] * v[mesh.Triangles[3 * i + 2]])) / 6, 6);
            // The 18 numbers are two triangles of 3 points each. The 3 walls take 2 triangles
            // apiece, which makes 6.
            Assert.Equal(6, PolygonObjectShapeDefinition.PlacePolygonObject(new double[] { 0, 0, 0, 1, 0, 0, 0, 1, 0, 0, 0, 1, 1, 0, 1, 0, 1, 1 }, 10).Triangles.Count / 3);
            // Inner points beyond the outer ring have no partner and add no wall.
            var outer = new List<Vector3D> { new Vector3D(0, 0, 0), new Vector3D(1, 0, 0), new Vector3D(0, 1, 0) };
            var inner = outer.Select(p => p + new Vector3D(0, 0, 1)).Concat(new[] { new Vector3D(5, 5, 5), new Vector3D(6, 6, 6) }).ToList();
            // Inner holds 5 points against 3 outer ones, and the count stays at 6.
            Assert.Equal(6, new PolygonObjectShapeDefinition(1, outer, inner).GetMesh(10).Triangles.Count / 3);
            // Every triangle of an extruded text winds as its normal points.
            var text = PrimitivesReader.ReadDefinitions("1 PlaceExtrudedText 0.01 0.2 0 0 0 1 2 3\nHELLO").Single().GetMesh(10);
            var tv = text.GetVertices();
            var tn = text.GetNormals();
            // For each triangle, the cross product of its two edges from the first corner must
            // point the same way as that corner's normal.
            Assert.All(Enumerable.Range(0, text.Triangles.Count / 3), i => Assert.True(Vector3D.Dot((tv[text.Triangles[3 * i + 1]] - tv[text.Triangles[3 * i]]) * (tv[text.Triangles[3 * i + 2]] - tv[text.Triangles[3 * i]]), tn[text.Triangles[3 * i]]) > 0));
            // The text's bounds take the extrusion on X and the advance on Y, as its mesh does.
            var textBounds = ExtrudedTextShapeDefinition.GetExtrudedTextBounds("HELLO", 0.01, 0.2);
            var textMeshBounds = ExtrudedTextShapeDefinition.PlaceExtrudedText("HELLO", 0.01, 0.2, 0, 0, 0, 0, 0, 0, null).GetBounds(false);
            Assert.Equal(0.01, textBounds.Max.X, 6);
            // The mesh must reach at least 0.5 on Y and stay within the computed bound.
            Assert.InRange(textMeshBounds.Max.Y, 0.5, textBounds.Max.Y);
            // A polyline of two segments meshes both tubes: its triangles reach the last of its 28 vertices.
            Assert.Equal(27, new LineShapeDefinition(1, new List<Vector3D> { new Vector3D(0, 0, 0), new Vector3D(2, 0, 0), new Vector3D(2, 2, 0) }, new Vector3D(), new Vector3D()).GetMesh(10).Triangles.Max());
            // The slanted side faces of a triangular solid carry their own unit normals.
            var triangular = TriangularSolidShapeDefinition.PlaceTriangularSolid(1, 1, 2, 0, 0, 0, 0, 0, 0, 10, null).GetNormals();
            // Both normals have unit length, since 0.5² + 0.866² ≈ 1, and they differ only in the
            // sign of Z.
            Assert.Equal(new[] { "0 -0.5 0.866", "0 -0.5 -0.866" }, new[] { V(triangular[6]), V(triangular[10]) });
        }

        [Fact]
        public void D5_SnapPointsAndHandlesOfABox()
        {
            var box = new BoxShapeDefinition(1, 2, 1, 0.5, new Vector3D(), new Vector3D(10, 20, 0));
            Assert.Equal(8, box.GetCornerPoints().Distinct().Count());
            Assert.Equal(12, box.GetEdges().Count());
            // (11, 19.75, -0.5) is the middle of a bottom edge that runs along X from 10 to 12.
            Assert.Contains("11 19.75 -0.5", box.GetMidPoints().Select(V));
            Assert.Equal("11 20 0", V(box.GetCenter()));
            Assert.Equal(3, box.GetLinearHandles().Count());
            var prism = new EccentricRectangularPrismShapeDefinition(1, 0, 0, 1, 1, 1, 1, 3, 0, 0, new Vector3D(), new Vector3D(10, 0, 0));
            // 13 is the translation 10 plus the argument 3.
            Assert.Equal("13 0 0", V(prism.GetAngularHandles().Last().Translation));
            // The first linear handle of the 2D box sits at its origin (1, 1).
            Assert.Equal("1 1 0", V(new Box2DShapeDefinition(1, 4, 2, 0, new Vector2D(1, 1)).GetLinearHandles().First().Translation));
            var torusHandle = new TorusShapeDefinition(1, Math.PI / 2, 0.5, 2, new Vector3D(), new Vector3D()).GetAngularHandles().First().GetMesh(12).GetVertices(false);
            // The angular handle's mesh is 0.1 thick on Z.
            Assert.Equal(0.1, torusHandle.Max(v => v.Z) - torusHandle.Min(v => v.Z), 3);
            // A handle built from its values is drawn at scale 1: its discs reach 0.05 beyond the box centre line.
            Assert.Equal(20.05, box.GetLinearHandles().First().GetMesh(12).GetVertices(false).Max(v => v.Y), 3);
            // 1.5 is half of 3, and 0.375 is the mean of half of 1 and half of 0.5.
            Assert.Contains("1.5 -0.375 0", new ConeShapeDefinition(1, 1, 0.5, 3, new Vector3D(), new Vector3D()).GetMidPoints().Select(V));
            var circles = new CylinderShapeDefinition(1, 0.2, 5, new Vector3D(), new Vector3D()).GetCircles().ToList();
            Assert.Equal(new[] { "0 0 0", "5 0 0" }, circles.Select(c => V(c.Translation)));
            // The rim circles sit at both ends, 0 and 5, and their radius 0.1 is half of 0.2.
            Assert.All(circles, c => Assert.Equal(0.1, c.Radius, 6));
        }

        [Fact]
        public void D6_BoxColliderHitsInsideOnly()
        {
            // The 90° turn about Z swings the box's 2-long side onto Y, so it runs from 20 to 22.
            var collider = new BoxShapeDefinition(1, 2, 1, 0.5, new Vector3D(0, 0, Math.PI / 2), new Vector3D(10, 20, 0)).GetCollider();
            Assert.True(collider.Contains(new Vector3D(10, 21.5, 0), 0));
            // This point was inside before the turn and is outside after it.
            Assert.False(collider.Contains(new Vector3D(11.5, 20, 0), 0));
            // The margin 0.1 admits a point 0.05 past the end.
            Assert.True(collider.Contains(new Vector3D(10, 22.05, 0), 0.1));
        }

        [Fact]
        public void D7_MoveCopyAndRecolour()
        {
            var box = new BoxShapeDefinition(1, 2, 1, 0.5, new Vector3D(), new Vector3D(10, 20, 0));
            // Clone takes an absolute placement, replacing the original's rather than adding to
            // it, as the "0 0 90 1 2 3" output shows.
            var copy = box.Clone(new Vector3D(0, 0, Math.PI / 2), new Vector3D(1, 2, 3));
            copy.SetColor(255, 0, 0, 255);
            // Transform adds its translation to the existing one, so X goes from 10 to 11.
            box.Transform(new Vector3D(), new Vector3D(1, 0, 0));
            Assert.Equal("1 PlaceBox 2 1 0.5 0 0 90 1 2 3", Lines(copy));
            Assert.Equal("1 PlaceBox 2 1 0.5 0 0 0 11 20 0", Lines(box));
            Assert.Equal(new UnityEngine.Color32(255, 0, 0, 255), copy.Color.Value);
            // Recolouring the copy leaves the original without a colour.
            Assert.Null(box.Color);
            // A box and the PLY of its mesh, turned and moved alike, end up alike.
            var ply = new PlyShapeDefinition(1, copy.GetMesh(10));
            copy.Transform(new Vector3D(0, 0, Math.PI / 2), new Vector3D(1, 0, 0));
            ply.Transform(new Vector3D(0, 0, Math.PI / 2), new Vector3D(1, 0, 0));
            // The PLY starts from the copy's mesh, so applying the same Transform to both must
            // keep their bounds, normals and colours equal.
            Assert.Equal(V(copy.GetBounds(10, false).Min), V(ply.GetBounds(10, false).Min));
            Assert.Equal(copy.GetMesh(10).GetNormals().Select(V), ply.GetMesh(10).GetNormals().Select(V));
            Assert.Equal(copy.GetMesh(10).GetColors(), ply.GetMesh(10).GetColors());
        }

        [Fact]
        public void D8_OutlinesOfFlatShapes()
        {
            var arc = new Arc2DShapeDefinition(1, Math.PI / 2, 1, Math.PI / 2, new Vector2D(1, 0)).GetPath(10).ToList();
            // The arc is centred at (1, 0) with radius 1 and steps 22.5°. For example, its second
            // point is 1 + cos 112.5° = 0.617 and sin 112.5° = 0.924.
            Assert.Equal(new[] { "1 1 0", "0.617 0.924 0", "0.293 0.707 0", "0.076 0.383 0", "0 0 0" }, arc.Select(p => V(p)));
            var handle = new AngularHandle2DShapeDefinition(1, 0, 0, Math.PI / 2, "A", 0, new Vector2D()).GetPath(5);
            // Three points split the 90° sweep into 45° steps.
            Assert.Equal(new[] { "1 0 0", "0.707 0.707 0", "0 1 0" }, handle.Select(p => V(p)));
            var ellipse = new EllipticalArc2DShapeDefinition(1, 0, Math.PI, 2, 2, 0, new Vector2D()).GetPath(3);
            // The points show a half-width of 2 on X and a height of 1 on Y.
            Assert.Equal(new[] { "2 0 0", "0 1 0", "-2 0 0" }, ellipse.Select(p => V(p)));
            var box = new Box2DShapeDefinition(1, 4, 2, 0, new Vector2D(1, 1)).GetPath(10).Select(p => V(p));
            // The rectangle spans x from 1 to 5 and y from 0 to 2, and the path is closed by
            // repeating its first point.
            Assert.Equal(new[] { "1 2 0", "1 0 0", "5 0 0", "5 2 0", "1 2 0" }, box);
        }

        [Fact]
        public void D9_ShapeFromAnEvaluatedBody()
        {
            var body = new Box { L1 = new TreeCell("2"), L2 = new TreeCell("1"), L3 = new TreeCell("0.5"), V = new TreeCell("1"), Aspect = 3 };
            body.TransformationMatrix = new Matrix4D(new Vector3D(0, 0, Math.PI / 2), new Vector3D(1, 2, 3));
            // Aspect becomes the leading number of the command, and the matrix's π/2 turn about Z
            // is written as 90.
            Assert.Equal("3 PlaceBox 2 1 0.5 0 0 90 1 2 3", Lines(new BoxShapeDefinition(body)));
            var polygon = new PolygonObject { V = new TreeCell("1"), Aspect = 2 };
            polygon.Vertices.AddRange("0 0 0 1 0 0 0 1 0".Split(' ').Select(n => new TreeCell(n)));
            polygon.Vertices2.AddRange("0 0 1 1 0 1 0 1 1".Split(' ').Select(n => new TreeCell(n)));
            var polygonShape = new PolygonObjectShapeDefinition(polygon);
            // The outer vertices are written first and the inner ones after, in their list order.
            Assert.Equal("2 PlacePolygonObject 0 0 0 1 0 0 0 1 0 0 0 1 1 0 1 0 1 1", Lines(polygonShape));
            Assert.Equal(6, polygonShape.GetMesh(10).Triangles.Count / 3);
        }
    }
}
