/*
 * Tests for the mesh, polygon, tracing, spline and hidden-line code, each building its own input
 * and checking the result against numbers worked out from that input. Small helpers supply the
 * shapes: a cube, a height-field grid, an open cylinder, a patch of points on a sphere and a flat
 * polygon from coordinate pairs. Area sums triangle areas so that clipping and simplification can
 * be checked by surface area. The tests share no state and can run in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BellaFen.Algebra;
using BellaFen.Extensions;
using BellaFen.Geometry.BezierSplines;
using BellaFen.Geometry.Mesh;
using BellaFen.Geometry.Polygons;
using BellaFen.Geometry.Projections;
using BellaFen.Geometry.Triangles;
using UnityEngine;
using Xunit;
using Tracer = BellaFen.Geometry.Polygons.Tracer.Tracer;

namespace BellaFen.Mesh.Tests
{
    public class MeshJobTests
    {
        /// <summary>
        /// Builds a closed cube from 0 to size, with red vertices and zero normals that
        /// CalculateNormals then fills in.
        /// </summary>
        internal static PseudoMesh Cube(double size)
        {
            var mesh = new PseudoMesh();
            // Bits 0, 1 and 2 of the index give the x, y and z corner, so i = 5 (binary 101) is
            // (size, 0, size).
            for (var i = 0; i < 8; i++)
                mesh.VerticesAdd(new Vector3D((i & 1) * size, (i >> 1 & 1) * size, (i >> 2 & 1) * size), Vector3D.Zero, new Color32(255, 0, 0, 255), Matrix4D.Identity);
            // Each quad is wound so that its edge cross product points out of the cube: face
            // 0,2,3,1 at z = 0 gives (0,0,-size²).
            int[][] quads = { new[] { 0, 2, 3, 1 }, new[] { 4, 5, 7, 6 }, new[] { 0, 1, 5, 4 }, new[] { 3, 2, 6, 7 }, new[] { 0, 4, 6, 2 }, new[] { 1, 3, 7, 5 } };
            foreach (var q in quads)
            {
                // Each quad is split along its diagonal q0–q2, giving 12 triangles in all.
                mesh.TrianglesAdd(q[0], q[1], q[2]);
                mesh.TrianglesAdd(q[0], q[2], q[3]);
            }
            mesh.CalculateNormals();
            return mesh;
        }

        /// <summary>A height field over an n×n grid with the given spacing, counterclockwise seen from +Z.</summary>
        private static (List<Vector3D> Vertices, List<int> Triangles) Grid(int n, double spacing, Func<int, int, double> height)
        {
            // Vertex (x, y) lands at index y·n + x; an n×n grid has (n-1)² cells and two triangles
            // per cell.
            var vertices = new List<Vector3D>();
            var triangles = new List<int>();
            for (var y = 0; y < n; y++)
                for (var x = 0; x < n; x++)
                    vertices.Add(new Vector3D(x * spacing, y * spacing, height(x, y)));
            for (var y = 0; y < n - 1; y++)
                for (var x = 0; x < n - 1; x++)
                    triangles.AddRange(new[] { y * n + x, y * n + x + 1, (y + 1) * n + x + 1, y * n + x, (y + 1) * n + x + 1, (y + 1) * n + x });
            return (vertices, triangles);
        }

        /// <summary>
        /// Sums half the length of the product of each triangle's two edges from its first corner;
        /// the tests expect this to equal the mesh's surface area.
        /// </summary>
        private static double Area(PseudoMesh mesh)
        {
            var v = mesh.GetVertices(false);
            double area = 0;
            for (var i = 0; i < mesh.Triangles.Count; i += 3)
                area += ((v[mesh.Triangles[i + 1]] - v[mesh.Triangles[i]]) * (v[mesh.Triangles[i + 2]] - v[mesh.Triangles[i]])).Magnitude / 2;
            return area;
        }

        [Fact]
        public void G2_SavesPlyText()
        {
            var mesh = new PseudoMesh();
            mesh.VerticesAdd(new Vector3D(0.5, 0, 0), new Vector3D(0, 0, 1), new Color32(255, 0, 0, 255), Matrix4D.Identity);
            mesh.VerticesAdd(new Vector3D(1, 0, 0), new Vector3D(0, 0, 1), new Color32(255, 0, 0, 255), Matrix4D.Identity);
            mesh.VerticesAdd(new Vector3D(0, 1, 0), new Vector3D(0, 0, 1), new Color32(255, 0, 0, 255), Matrix4D.Identity);
            mesh.TrianglesAdd(0, 1, 2);
            var lines = PlyFileSaver.PlyString(mesh).ToList();
            Assert.Contains("element vertex 3", lines);
            Assert.Contains("property float nx", lines);
            Assert.Contains("element face 1", lines);
            // A vertex line holds position, normal and then the four colour bytes, alpha included.
            Assert.Contains("0.5 0 0 0 0 1 255 0 0 255", lines);
            // The last non-empty line is the face: its corner count, 3, followed by the indices.
            Assert.Equal("3 0 1 2", lines.Last(l => l.Length > 0));
        }

        [Fact]
        public void G3_BuildsMeshWithPlacementSwapBoundsAndNormals()
        {
            var mesh = new PseudoMesh();
            // No rotation, moved by 10 along X, so the local vertex (1,0,0) becomes (11,0,0).
            var placement = new Matrix4D(Vector3D.Zero, new Vector3D(10, 0, 0));
            mesh.VerticesAdd(new Vector3D(0, 0, 0), Vector3D.Zero, placement);
            mesh.VerticesAdd(new Vector3D(1, 0, 0), Vector3D.Zero, placement);
            mesh.VerticesAdd(new Vector3D(0, 2, 0), Vector3D.Zero, placement);
            mesh.TrianglesAdd(0, 1, 2);
            mesh.CalculateNormals();
            Assert.Equal(new Vector3D(11, 0, 0), mesh.GetVertices(false)[1]);
            // With the swap, the placed (10,2,0) is read back with Y and Z exchanged as (10,0,2).
            Assert.Equal(new Vector3D(10, 0, 2), mesh.GetVertices(true)[2]);
            Assert.Equal(new Vector3D(0, 0, 1), mesh.GetNormals(false)[0]);
            var bounds = mesh.GetBounds(false);
            // The triangle is flat in Z, yet the expected maximum Z is 0.001 rather than 0.
            Assert.Equal(new Vector3D(11, 2, 0.001), bounds.Max);
        }

        [Fact]
        public void G4_ClipsToBox()
        {
            // One 4×4 square at z = 0, made of two triangles.
            var grid = Grid(2, 4, (x, y) => 0);
            // Read as centre and size, the box spans -1 to 1, so only the 1×1 corner of the square
            // from 0 to 1 should remain.
            var clipped = new PseudoMesh(grid.Vertices, grid.Triangles).Clip(new BoundsD(Vector3D.Zero, new Vector3D(2, 2, 2)));
            Assert.Equal(1, Area(clipped), 6);
            Assert.All(clipped.GetVertices(false), v => Assert.True(v.X >= -1e-9 && v.X <= 1 + 1e-9 && v.Y >= -1e-9 && v.Y <= 1 + 1e-9));
        }

        /// <summary>
        /// An open tube of segments side quads with radial normals; vertex 2i is at the bottom and
        /// 2i+1 at the top, and there are no caps.
        /// </summary>
        private static PseudoMesh Cylinder(double radius, double height, int segments)
        {
            var mesh = new PseudoMesh();
            for (var i = 0; i < segments; i++)
            {
                var angle = 2 * Math.PI * i / segments;
                var normal = new Vector3D(Math.Cos(angle), Math.Sin(angle), 0);
                mesh.VerticesAdd(normal * radius, normal, Matrix4D.Identity);
                mesh.VerticesAdd(normal * radius + new Vector3D(0, 0, height), normal, Matrix4D.Identity);
            }
            for (var i = 0; i < segments; i++)
            {
                // The modulo closes the ring: the last quad joins back to vertices 0 and 1.
                int a = 2 * i, b = 2 * ((i + 1) % segments);
                // Wound outward: at angle 0 the cross product of a→b and a→b+1 points along +X.
                mesh.TrianglesAdd(a, b, b + 1);
                mesh.TrianglesAdd(a, b + 1, a + 1);
            }
            return mesh;
        }

        [Fact]
        public void G6_FindsMainDirectionAndCircleOfCylinder()
        {
            var cylinder = Cylinder(2, 5, 16);
            var direction = cylinder.MainDirection().Normalized;
            Assert.Equal(1, Math.Abs(direction.Z), 6);
            // (2,0,1) lies on the surface at angle 0 and height 1, so the circle through it has
            // radius 2 and an axis along Z.
            var circle = cylinder.GuessedCircle(new Vector3D(2, 0, 1));
            Assert.Equal(2, circle.Radius, 1);
            Assert.Equal(1, Math.Abs(circle.Normal.Z), 3);
        }

        [Fact]
        public void G7_SimplificationReachesTargetAndKeepsOutline()
        {
            // 49 vertices and 72 triangles over a 6×6 square, with UVs scaled to the range 0 to 1.
            var grid = Grid(7, 1, (x, y) => 0);
            var mesh = new PseudoMesh(grid.Vertices, grid.Triangles, null, null, grid.Vertices.Select(v => new Vector2D(v.X / 6, v.Y / 6)).ToList());
            var simplifier = new PseudoMeshSimplifier(mesh);
            var half = simplifier.Simplify(0.5);
            Assert.InRange(half.Triangles.Count / 3, 1, 36);
            Assert.Equal(half.GetVertices(false).Count, half.GetUvs().Count);
            // An area still at 36 shows the outline of the square survived simplification.
            Assert.Equal(36, Area(half), 6);
            // A tenth of 72 triangles is 7.2, hence the upper bound of 7.
            Assert.InRange(simplifier.Simplify(0.1).Triangles.Count / 3, 1, 7);
        }

        [Fact]
        public void G8_ProgressiveMeshDropsVertices()
        {
            // Heights follow x·y mod 3 (x = y = 2 gives 0.1), so the 16-vertex grid is not flat.
            var grid = Grid(4, 1, (x, y) => x * y % 3 * 0.1);
            var triangles = Enumerable.Range(0, grid.Triangles.Count / 3).Select(i => new TriangleData(grid.Triangles[3 * i], grid.Triangles[3 * i + 1], grid.Triangles[3 * i + 2])).ToList();
            var mesh = new BellaFen.Geometry.Mesh.Mesh(grid.Vertices, triangles);
            mesh.Compression = 0.5;
            // At least one of the 16 vertices must be dropped, while a triangle's worth must
            // remain.
            Assert.InRange(mesh.Vertices.Count, 3, 15);
        }

        [Theory]
        [InlineData(0.01)]
        [InlineData(0)]
        public void G9_NormalDeviationThinsFlatScanAreas(double bump)
        {
            // A 9×9 grid (81 vertices) that is either flat or has one raised centre vertex; both
            // cases must end with at most 80 vertices.
            var grid = Grid(9, 0.01, (x, y) => x == 4 && y == 4 ? bump : 0);
            var mesh = new LaserScanMesh(Matrix4D.Identity, grid.Vertices, grid.Triangles, false);
            SimplifyNormalDeviation.Simplify(ref mesh, 80);
            Assert.InRange(mesh.Vertices.Count, 3, 80);
        }

        /// <summary>An n×n patch of points at the given distance around the +X direction, spaced by the angle step.</summary>
        private static List<Vector3D> SpherePatch(double distance, int n, double step)
        {
            // i turns the point about Z and k lifts it toward +Z; i = k = 0 gives (distance, 0,
            // 0).
            var points = new List<Vector3D>();
            for (var i = 0; i < n; i++)
                for (var k = 0; k < n; k++)
                    points.Add(new Vector3D(Math.Cos(k * step) * Math.Cos(i * step), Math.Cos(k * step) * Math.Sin(i * step), Math.Sin(k * step)) * distance);
            return points;
        }

        [Fact]
        public void G10_MeshesScanPointsAndPlacesThemInTheWorld()
        {
            // Turned a quarter turn about Z and moved to x = 100.
            var placement = new Matrix4D(new Vector3D(0, 0, Math.PI / 2), new Vector3D(100, 0, 0));
            var delaunay = new LaserScanMesh(placement, SpherePatch(5, 6, 0.002), 80, 80, 80, false);
            // 6×6 points form a 5×5 grid of cells, two triangles each, giving 50.
            Assert.Equal(50, delaunay.Triangles.Count);
            var pseudo = delaunay.GetPseudoMesh(true);
            Assert.Equal(new Vector3D(100, 0, 0), pseudo.Origin);
            // The first point (5,0,0), turned a quarter turn about Z, lies at y = 5.
            Assert.InRange(pseudo.GetVertices(false)[0].Y, 4.9, 5.1);
            // The normal points back along -Y, toward the scanner.
            Assert.InRange(pseudo.GetNormals(false)[0].Y, -1, -0.9);

            // Upper half at 3, lower half at 100: the faces that bridge the step are seen edge-on
            // (beyond the 80° check angle) and dropped.
            var sphere = new List<Vector3D>();
            for (var i = 0; i < 2000; i++)
            {
                // z steps evenly from near 1 to near -1, r keeps the point on the unit sphere, and
                // the azimuth grows by a fixed step per point.
                double z = 1 - 2 * (i + 0.5) / 2000, r = Math.Sqrt(1 - z * z), a = i * 2.39996;
                sphere.Add(new Vector3D(r * Math.Cos(a), r * Math.Sin(a), z) * (z > 0 ? 3 : 100));
            }
            var icosahedral = new LaserScanMesh(2, Matrix4D.Identity, sphere, sphere.Select(p => System.Drawing.Color.Red).ToList());
            Assert.InRange(icosahedral.Triangles.Count, 200, 319);
            // Every vertex is one of the input points, so no new points are made at radius 3 or
            // 100.
            Assert.All(icosahedral.Vertices, v => Assert.Contains(Math.Round(v.Position.Magnitude, 6), new[] { 3.0, 100.0 }));
        }

        [Fact]
        public void G11_MergedScansKeepTheirOwnHalf()
        {
            // An 11×11 grid with spacing 1; it is mapped onto the plane y = 5, with x from 0 to 10
            // and z from -5 to 5.
            var wall = Grid(11, 1, (x, y) => 0);
            var a = new PseudoMesh(wall.Vertices.Select(v => new Vector3D(v.X, 5, v.Y - 5)).ToList(), wall.Triangles.ToList()) { Origin = new Vector3D(0, 0, 0) };
            var b = new PseudoMesh(wall.Vertices.Select(v => new Vector3D(v.X, 5, v.Y - 5)).ToList(), wall.Triangles.ToList()) { Origin = new Vector3D(10, 0, 0) };
            new MeshComparer().Compare(ref a, ref b);
            var va = a.GetVertices(false);
            var vb = b.GetVertices(false);
            // Counts are indices here: of 600, at least one triangle must be kept and at least one
            // dropped.
            Assert.InRange(a.Triangles.Count, 3, wall.Triangles.Count - 3);
            // Each scan keeps the part nearer its own origin; the two halves may overlap between x
            // = 4 and x = 6.
            Assert.All(a.Triangles, i => Assert.True(va[i].X <= 6));
            Assert.All(b.Triangles, i => Assert.True(vb[i].X >= 4));

            // Scans added as LaserScanMesh, wound away from their scanners, merge the same way
            // (on average, as the Delaunay scan keeps a few flat slivers on its rim).
            var comparer = new MeshComparer();
            // The points are shifted by -x so that they are local to a scanner placed at x.
            foreach (var x in new[] { 0, 10 })
                comparer.Add(new LaserScanMesh(new Matrix4D(Vector3D.Zero, new Vector3D(x, 0, 0)), wall.Vertices.Select(v => new Vector3D(v.X - x, 5, v.Y - 5)).ToList(), 80, 80, 80, false, 0.6));
            comparer.Compare();
            var merged = comparer.Meshes[0];
            // An average X between 1 and 4 puts the merged scan on the side of the scanner at x =
            // 0.
            Assert.InRange(merged.Triangles.Average(i => merged.GetVertices(false)[i].X), 1, 4);
            // The merged scan keeps its normals and colours.
            Assert.Equal(merged.GetVertices().Count, merged.GetNormals().Count);
            Assert.Equal(merged.GetVertices().Count, merged.GetColors().Count);
        }

        [Fact]
        public void G12_ScannerLineOfSight()
        {
            // The triangle beyond the point, at x = -5, comes first and must not hide the wall at x = 5.
            var wall = new PseudoMesh(new List<Vector3D> { new Vector3D(5, -1, -1), new Vector3D(5, 1, -1), new Vector3D(5, 0, 2), new Vector3D(-5, -1, -1), new Vector3D(-5, 1, -1), new Vector3D(-5, 0, 2) }, new List<int> { 3, 4, 5, 0, 1, 2 }) { Origin = new Vector3D(10, 0, 0) };
            // From the scanner at (10,0,0), the ray to the origin passes through (5,0,0), which
            // lies inside the triangle at x = 5, so the point is hidden.
            Assert.False(MoellerTrumbore.ScannerSeesPoint(wall, wall.GetVertices(false), new Vector3D(0, 0, 0)));
            // (7,0,0) lies between the scanner and the wall, so nothing blocks it.
            Assert.True(MoellerTrumbore.ScannerSeesPoint(wall, wall.GetVertices(false), new Vector3D(7, 0, 0)));
        }

        [Fact]
        public void G13_OctreeFindsOverlappingItems()
        {
            // Item i has its box centred at (i, i mod 4, 0) with size 0.5.
            var items = Enumerable.Range(0, 20).Select(i => new OctreeBoundingBox<int>(new BoundsD(new Vector3D(i, i % 4, 0), new Vector3D(0.5, 0.5, 0.5)), i)).ToList();
            var octree = new Octree<int>(items);
            octree.Optimize();
            // Read as centre and size, the query spans x from 3.9 to 6.1 and y from 0 to 2. Item
            // 4's x span (3.75 to 4.25) reaches it, while items 3 and 7 fall short.
            var found = octree.FindOverlappingItemsByBounds(new BoundsD(new Vector3D(5, 1, 0), new Vector3D(2.2, 2, 2))).Select(b => b.Item).OrderBy(i => i);
            Assert.Equal(new[] { 4, 5, 6 }, found);
            Assert.True(octree.HasChildren());
        }

        private static Tesselator.Polygon TesselatorPolygon(params double[] xy)
        {
            // Reads the arguments as x,y pairs.
            var polygon = new Tesselator.Polygon();
            for (var i = 0; i < xy.Length; i += 2) polygon.Vertices.Add(new Vector2D(xy[i], xy[i + 1]));
            return polygon;
        }

        [Fact]
        public void G14_TessellatesPolygonWithHoleToItsAreaAndContours()
        {
            // An L shape: a 10×4 strip plus a 4×6 arm, 64 in area.
            var outer = TesselatorPolygon(0, 0, 10, 0, 10, 4, 4, 4, 4, 10, 0, 10);
            // A 2×2 hole inside the strip, leaving 60.
            var hole = TesselatorPolygon(1, 1, 3, 1, 3, 3, 1, 3);
            var mesh = Tesselator.CreateTriangles(outer, new List<Tesselator.Polygon> { hole }, out var contours);
            IList<Vector2D> vertices = mesh.GetVertices();
            IList<int> triangles = mesh.GetTriangles();
            double area = 0;
            for (var i = 0; i < triangles.Count; i += 3)
            {
                Vector2D a = vertices[triangles[i]], b = vertices[triangles[i + 1]], c = vertices[triangles[i + 2]];
                area += (b.X - a.X) * (c.Y - a.Y) - (b.Y - a.Y) * (c.X - a.X);
            }
            // The signed doubled areas add up to -120, so the triangles are expected clockwise
            // under this formula.
            Assert.Equal(-2 * 60, area, 6);
            // The two contours are the 4-corner hole and the 6-corner outline.
            Assert.Equal(new[] { 4, 6 }, contours.Select(c => c.Vertices.Count).OrderBy(n => n));
            // Pieces shorter than 1.5 add up to the triangle they split, also where its two longest edges tie.
            var pieces = Tesselator.CreateSubTriangles(new List<Tesselator.Triangle2D> { new Tesselator.Triangle2D(new Vector2D(0, 0), new Vector2D(2, 0), new Vector2D(1, 3)) }, 1.5);
            // The triangle has base 2 and two sides of √10 each, and area 3.
            Assert.Equal(3, pieces.Sum(t => Math.Abs((t.B.X - t.A.X) * (t.C.Y - t.A.Y) - (t.B.Y - t.A.Y) * (t.C.X - t.A.X)) / 2), 6);
        }

        [Theory]
        [InlineData(new double[] { 0, 0, 10, 0, 10, 4, 4, 4, 4, 10, 0, 10 }, 64, 4)]
        [InlineData(new double[] { 0, 0, 2, 0, 2, 2, 0, 2 }, 4, 2)]
        public void G15_TriangulatesSimplePolygons(double[] xy, double area, int count)
        {
            var polygon = Enumerable.Range(0, xy.Length / 2).Select(i => new Vector2D(xy[2 * i], xy[2 * i + 1])).ToList();
            var triangles = new Triangles2D();
            triangles.LoadFromPolygon(polygon);
            // A simple polygon of n corners gives n-2 triangles: 4 for the L shape, 2 for the
            // square.
            Assert.Equal(count, triangles.Triangles.Count);
            Assert.Equal(area, triangles.Triangles.Sum(t => Math.Abs((t.Point2.X - t.Point1.X) * (t.Point3.Y - t.Point1.Y) - (t.Point2.Y - t.Point1.Y) * (t.Point3.X - t.Point1.X)) / 2), 6);
        }

        [Fact]
        public void G16_TracesFilledSquare()
        {
            var bitmap = new uint[8, 8];
            for (var x = 0; x < 8; x++)
                for (var y = 0; y < 8; y++)
                    bitmap[x, y] = x >= 2 && x < 6 && y >= 2 && y < 6 ? 0xFF000000 : 0xFFFFFFFF;
            var tracer = new Tracer(bitmap);
            tracer.Trace();
            var curve = Assert.Single(tracer.CurveList);
            // The corners lie on pixel edges, so the block from 2 to 5 yields the coordinates 2
            // and 6.
            Assert.Equal(new[] { "2 2", "2 6", "6 2", "6 6" }, curve.Select(s => s.Vertex.X + " " + s.Vertex.Y).OrderBy(v => v));
        }

        [Fact]
        public void G17_BSplineRunsFromFirstToLastPoint()
        {
            var points = new List<Vector2D> { new Vector2D(0, 0), new Vector2D(1, 2), new Vector2D(3, 2), new Vector2D(4, 0) };
            var spline = new BezierSpline(3, points, true);
            Assert.True(spline.Points.Count > 20);
            Assert.Equal(0, spline.Points.First().X, 4);
            Assert.Equal(4, spline.Points.Last().X, 4);
            // With 1 as the first argument, the input list itself is returned.
            Assert.Same(points, new BezierSpline(1, points).Points);
            var loop = new BezierSpline(3, points).Points;
            // Without the third argument the curve closes: its first and last points coincide.
            Assert.Equal(0, (loop.First() - loop.Last()).Magnitude, 4);
        }

        [Fact]
        public void G18_DrawsHiddenLinesWithEachMeshName()
        {
            // Two coincident 0.01 cubes seen from the south, each named, so both names should
            // reach the line blocks.
            var view = new VectorHiddenLine(ViewDirection.FromSouth, new List<PseudoMesh> { Cube(0.01), Cube(0.01) }, new List<string> { "first", "second" }, true);
            Assert.Equal(new[] { "first", "second" }, view.LineBlocks.Select(b => b.Name).Distinct().OrderBy(n => n));
            var lines = view.LineBlocks.SelectMany(b => b.Lines()).ToList();
            Assert.Contains(lines, l => l.LineThickness != 0);
        }

        [Fact]
        public void LaserScanMeshEdgeQueriesUseNeighbourTriangles()
        {
            // Heights 0.1·(x² + y²) on a 3×3 grid; the centre (1,1) sits at 0.2 and the side
            // vertex (0,1) at 0.1.
            var grid = Grid(3, 1, (x, y) => 0.1 * (x * x + y * y));
            var mesh = new LaserScanMesh(Matrix4D.Identity, grid.Vertices, grid.Triangles, false);
            // The centre vertex is surrounded by triangles, while the side vertex lies on the rim.
            Assert.True(mesh.IsVertexInner(mesh.Vertices.FindIndex(v => v.Position == new Vector3D(1, 1, 0.2))));
            Assert.False(mesh.IsVertexInner(mesh.Vertices.FindIndex(v => v.Position == new Vector3D(0, 1, 0.1))));
        }
    }
}
