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
        internal static string V(Vector3D v) => $"{Math.Round(v.X, 3)} {Math.Round(v.Y, 3)} {Math.Round(v.Z, 3)}";

        internal static string Lines(ShapeDefinition shape) => string.Join("\n", shape.CommandString());

        /// <summary>The mesh of PlaceCylinder with coinciding vertices joined, as a scanned mesh comes.</summary>
        internal static PseudoMesh WeldedCylinder()
        {
            var source = CylinderShapeDefinition.PlaceCylinder(2, 5, 0, 0, 0, 0, 0, 0, 16, true, null);
            var vertices = new List<Vector3D>();
            var triangles = new List<int>();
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
            var lines = new SolidGeometryImprover().GetPrimitives(new List<PseudoMesh> { WeldedCylinder() }, DetectionMode.Primitives, 0.1);
            // The same cylinder, placed from its other end.
            Assert.Equal(new[] { "1 SetDiffuseColor 0 0 0 1", "1 PlaceCylinder 2 5 0 0 180 5 0 0" }, lines);
        }

        [Fact]
        public void D2_CommandTextIsReadIntoShapesAndMeshes()
        {
            var text = "1 SetDiffuseColor 1 0 0 1\r\n'comment\n1 PlaceBox 2 1 0.5 0 0 90 10 20 0\n1 PlaceSphere 1 0 0 0 0 0 0\n1 PlaceTorus 90 0.1 0.5 0 0 0 0 0 0";
            Assert.Equal(new[] { ShapeType.Color, ShapeType.Box, ShapeType.Sphere, ShapeType.Torus },
                PrimitivesReader.ReadDefinitions(text).Select(s => s.ShapeType).ToArray());
            Assert.Equal(new[] { 12, 160, 100 }, PrimitivesReader.Read(text, 0, 10, true).Select(m => m.Triangles.Count / 3));
        }

        [Fact]
        public void D3_ShapesAreWrittenAsCommands()
        {
            var cone = new ConeShapeDefinition(2, 1, 0.5, 3, new Vector3D(0, -Math.PI / 2, 0), new Vector3D(1.23456, 0, 0));
            Assert.Equal("2 PlaceCone 1 0.5 3 0 -90 0 1.235 0 0", Lines(cone));
        }

        [Fact]
        public void D4_BoxMeshBoundsAndTriangleCount()
        {
            var box = new BoxShapeDefinition(1, 2, 1, 0.5, new Vector3D(), new Vector3D(10, 20, 0));
            var bounds = box.GetBounds(10, false);
            Assert.Equal("10 19.75 -0.5", V(bounds.Min));
            Assert.Equal("12 20.25 0.5", V(bounds.Max));
            Assert.Equal(12, box.GetMesh(10).Triangles.Count / 3);
            Assert.Equal(12, box.TriangleCount(10));
        }

        [Fact]
        public void D5_SnapPointsAndHandlesOfABox()
        {
            var box = new BoxShapeDefinition(1, 2, 1, 0.5, new Vector3D(), new Vector3D(10, 20, 0));
            Assert.Equal(8, box.GetCornerPoints().Distinct().Count());
            Assert.Equal(12, box.GetEdges().Count());
            Assert.Contains("11 19.75 -0.5", box.GetMidPoints().Select(V));
            Assert.Equal("11 20 0", V(box.GetCenter()));
            Assert.Equal(3, box.GetLinearHandles().Count());
            var circles = new CylinderShapeDefinition(1, 0.2, 5, new Vector3D(), new Vector3D()).GetCircles().ToList();
            Assert.Equal(new[] { "0 0 0", "5 0 0" }, circles.Select(c => V(c.Translation)));
            Assert.All(circles, c => Assert.Equal(0.1, c.Radius, 6));
        }

        [Fact]
        public void D6_BoxColliderHitsInsideOnly()
        {
            var collider = new BoxShapeDefinition(1, 2, 1, 0.5, new Vector3D(0, 0, Math.PI / 2), new Vector3D(10, 20, 0)).GetCollider();
            Assert.True(collider.Contains(new Vector3D(10, 21.5, 0), 0));
            Assert.False(collider.Contains(new Vector3D(11.5, 20, 0), 0));
            Assert.True(collider.Contains(new Vector3D(10, 22.05, 0), 0.1));
        }

        [Fact]
        public void D7_MoveCopyAndRecolour()
        {
            var box = new BoxShapeDefinition(1, 2, 1, 0.5, new Vector3D(), new Vector3D(10, 20, 0));
            var copy = box.Clone(new Vector3D(0, 0, Math.PI / 2), new Vector3D(1, 2, 3));
            copy.SetColor(255, 0, 0, 255);
            box.Transform(new Vector3D(), new Vector3D(1, 0, 0));
            Assert.Equal("1 PlaceBox 2 1 0.5 0 0 90 1 2 3", Lines(copy));
            Assert.Equal("1 PlaceBox 2 1 0.5 0 0 0 11 20 0", Lines(box));
            Assert.Equal(new UnityEngine.Color32(255, 0, 0, 255), copy.Color.Value);
            Assert.Null(box.Color);
        }

        [Fact]
        public void D8_OutlinesOfFlatShapes()
        {
            var arc = new Arc2DShapeDefinition(1, Math.PI / 2, 1, Math.PI / 2, new Vector2D(1, 0)).GetPath(10).ToList();
            Assert.Equal(new[] { "1 1 0", "0 0 0" }, arc.Select(p => V(p)));
            var box = new Box2DShapeDefinition(1, 4, 2, 0, new Vector2D(1, 1)).GetPath(10).Select(p => V(p));
            Assert.Equal(new[] { "1 2 0", "1 0 0", "5 0 0", "5 2 0", "1 2 0" }, box);
        }

        [Fact]
        public void D9_ShapeFromAnEvaluatedBody()
        {
            var body = new Box { L1 = new TreeCell("2"), L2 = new TreeCell("1"), L3 = new TreeCell("0.5"), V = new TreeCell("1"), Aspect = 3 };
            body.TransformationMatrix = new Matrix4D(new Vector3D(0, 0, Math.PI / 2), new Vector3D(1, 2, 3));
            Assert.Equal("3 PlaceBox 2 1 0.5 0 0 90 1 2 3", Lines(new BoxShapeDefinition(body)));
        }
    }
}
