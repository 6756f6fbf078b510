/*
 * Tests the solids layer. SolidGeometryImprover turns meshes into command lines, a colour line
 * followed by primitives or a raw PlacePly, chosen by detection mode, allowed deviation and mesh
 * name. PrimitivesReader parses such lines into shape definitions that write back the same text,
 * and the definitions answer collider, snap-point, handle and bounds queries. RingElbow and the
 * torus mesh from PlaceTorus feed elbow detection, including meshes whose caps have different face
 * counts.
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
using static BellaFen.Solids.Tests.SolidsJobTests;

namespace BellaFen.Solids.Tests
{
    /// <summary>The rules the solids jobs rest on.</summary>
    public class SolidsRuleTests
    {
        [Theory]
        [InlineData(DetectionMode.Ply, 0.1, "1 SetDiffuseColor 0 0 0 1|1 PlacePly")]
        [InlineData(DetectionMode.PlyAndGreen, 0.1, "1 SetDiffuseColor 0 0 0 1|1 PlacePly")]
        [InlineData(DetectionMode.PrimitivesAndGreen, 0.1, "1 SetDiffuseColor 0 0 0 1|1 SetDiffuseColor 0 1 0 1|1 PlaceCylinder 2 5 0 0 180 5 0 0")]
        // The detected cylinder, meshed with 9 segments, is narrower than the 16-sided source:
        // with no deviation allowed the bounds check keeps the raw mesh.
        [InlineData(DetectionMode.Primitives, 0.0, "1 SetDiffuseColor 0 0 0 1|1 PlacePly")]
        [InlineData(DetectionMode.PrimitivesAndGreen, 0.0, "1 SetDiffuseColor 0 0 0 1|1 PlacePly")]
        public void DetectionModesAndBoundsCheck(DetectionMode mode, double deviation, string expected)
        {
            // Only as many leading lines as the expected text holds are compared.
            var lines = new SolidGeometryImprover().GetPrimitives(new List<PseudoMesh> { WeldedCylinder() }, mode, deviation);
            Assert.Equal(expected, string.Join("|", lines.Take(expected.Split('|').Length)));
        }

        /// <summary>The colour and placement lines that the detection writes for the meshes.</summary>
        private static IEnumerable<string> Commands(List<PseudoMesh> meshes, DetectionMode mode, string name, double deviation) =>
            new SolidGeometryImprover().GetPrimitives(meshes, mode, new Guid(), name, new BoundsD(), deviation)
                .Where(l => l.StartsWith("1 Set") || l.StartsWith("1 Place"));

        /// <summary>
        /// A quarter-turn torus mesh that detection reports as PlaceTorus 90 0.1 0.3, moved x along
        /// X.
        /// </summary>
        private static PseudoMesh Elbow(double x = 0, int edges = 16) => TorusShapeDefinition.PlaceTorus(Math.PI / 2, 0.1, 0.3, 0, 0, 0, x, 0, 0, edges, null);

        /// <summary>A socket elbow reduced to its six thin flat rings: per leg two equal inner rings and one end ring.</summary>
        private static PseudoMesh RingElbow(double bendDeg = 90, double x = 0, bool oddFarRing = false)
        {
            var vertices = new List<Vector3D>();
            var triangles = new List<int>();
            // legA is −X and legB is −X turned by bendDeg toward +Y, so at 90° it is +Y.
            var legA = new Vector3D(-1, 0, 0);
            var legB = new Vector3D(-Math.Cos(bendDeg * Math.PI / 180), Math.Sin(bendDeg * Math.PI / 180), 0);
            // Ring builds a flat annulus of 16 segments around c; vertices alternate between inner
            // radius r and outer radius r + 0.005, so from s on even indices are inner and odd
            // ones outer.
            void Ring(Vector3D c, Vector3D axis, double r, bool flip, bool extra = false)
            {
                // u is Z, which lies across both legs because they stay in the XY plane.
                var u = new Vector3D(0, 0, 1);
                var v = axis * u;
                int s = vertices.Count;
                for (int i = 0; i < 16; i++)
                {
                    var dir = u * Math.Cos(Math.PI * i / 8) + v * Math.Sin(Math.PI * i / 8);
                    vertices.Add(new Vector3D(x, 0, 0) + c + dir * r);
                    vertices.Add(new Vector3D(x, 0, 0) + c + dir * (r + 0.005));
                }
                for (int i = 0; i < 16; i++)
                {
                    int i0 = s + 2 * i, o0 = i0 + 1, i1 = s + 2 * ((i + 1) % 16), o1 = i1 + 1;
                    // Each segment gives two triangles; flip reverses their winding, so a leg's
                    // two inner rings face opposite ways.
                    triangles.AddRange(flip ? new[] { i1, i0, o0, i1, o0, o1 } : new[] { i0, i1, o1, i0, o1, o0 });
                }
                // extra adds a 33rd face, so that ring's face count is odd.
                if (extra) triangles.AddRange(new[] { s + 2, s + 3, s + 1 });
            }
            // Per leg: the end ring at 0.5 with radius 0.1, then inner rings of radius 0.05 at 0.3
            // and 0.2.
            Ring(legA * 0.5, legA, 0.1, false, oddFarRing);
            Ring(legA * 0.3, legA, 0.05, false);
            Ring(legA * 0.2, legA, 0.05, true);
            Ring(legB * 0.5, legB, 0.1, false);
            Ring(legB * 0.3, legB, 0.05, false);
            Ring(legB * 0.2, legB, 0.05, true);
            return new PseudoMesh(vertices, triangles);
        }

        [Fact]
        public void SocketElbowsAreSplitOrLeftWhole()
        {
            // The second elbow sits 5 along X, so two torus lines are expected.
            var lines = Commands(new List<PseudoMesh> { RingElbow(), RingElbow(90, 5) }, DetectionMode.Primitives, "revittorus", 0.1).ToList();
            Assert.Equal(2, lines.Count(l => l.StartsWith("1 PlaceTorus 90 ")));
            // 11 = one colour line plus five placement lines per elbow; the single elbow below
            // gives 1 + 5 = 6.
            Assert.Equal(11, lines.Count);
            // A cap group with an odd face count still gives both of its rings.
            Assert.Equal(6, Commands(new List<PseudoMesh> { RingElbow(90, 0, true) }, DetectionMode.Primitives, "revittorus", 0.1).Count());
            // An 80° bend is no 90° elbow: its socket cylinders are taken back.
            Assert.Equal(new[] { "1 SetDiffuseColor 0 0 0 1", "1 PlacePly" }, Commands(new List<PseudoMesh> { RingElbow(80) }, DetectionMode.Primitives, "revittorus", 1.0));
            // The green colour follows the first mesh's colour.
            Assert.Equal(new[] { "1 SetDiffuseColor 0 0 0 1", "1 SetDiffuseColor 0 1 0 1" }, Commands(new List<PseudoMesh> { RingElbow() }, DetectionMode.PrimitivesAndGreen, "revittorus", 0.1).Take(2));
        }

        [Fact]
        public void ElbowWithUnevenCapsIsDetected()
        {
            // 16 faces on the start cap and, fanned from a rim vertex, 14 on the end cap.
            var t = Elbow().Triangles;
            int n = t.Count;
            // The last 96 indices are the two 16-face caps, 48 indices each; everything before
            // them is kept.
            var triangles = t.Take(n - 96).ToList();
            // Rotating each start-cap triangle's vertices keeps the face and its winding but
            // changes its index order.
            for (int i = n - 96; i < n - 48; i += 3) triangles.AddRange(new[] { t[i + 1], t[i + 2], t[i] });
            // The fan triangles share t[n − 48] and step through the old cap's indices three at a
            // time.
            for (int j = 1; j < 15; j++) triangles.AddRange(new[] { t[n - 48], t[n - 48 + 3 * j], t[n - 45 + 3 * j] });
            var elbow = new PseudoMesh(Elbow().GetVertices(false).ToList(), triangles);
            // Detection must still give the torus line with 90 0.1 0.3.
            Assert.StartsWith("1 PlaceTorus 90 0.1 0.3 ", Commands(new List<PseudoMesh> { elbow }, DetectionMode.Primitives, "", 0.1).Last());
        }

        [Fact]
        public void PipeNameSkipsTheBoundsCheckForEveryMesh()
        {
            // The elbow found by shape is checked; the cylinder after it is a pipe again.
            var lines = Commands(new List<PseudoMesh> { Elbow(), WeldedCylinder() }, DetectionMode.Primitives, "pipe", 0.0);
            // Without a name and at deviation 0 this cylinder comes out as PlacePly in
            // DetectionModesAndBoundsCheck; here the pipe name yields the cylinder line.
            Assert.Equal("1 PlaceCylinder 2 5 0 0 180 5 0 0", lines.Last());
        }

        [Fact]
        public void RejectedRevitDetectionsLeaveOnlyTheRawMesh()
        {
            var raw = new[] { "1 SetDiffuseColor 0 0 0 1", "1 PlacePly" };
            // At deviation 0, a six-sided cylinder, an eight-edge torus mesh, and green-mode
            // detections under the revit names all end as the raw mesh.
            Assert.Equal(raw, Commands(new List<PseudoMesh> { WeldedCylinder(6) }, DetectionMode.Primitives, "revitpipe", 0.0));
            Assert.Equal(raw, Commands(new List<PseudoMesh> { Elbow(0, 8) }, DetectionMode.Primitives, "revittorus", 0.0));
            Assert.Equal(raw, Commands(new List<PseudoMesh> { WeldedCylinder() }, DetectionMode.PrimitivesAndGreen, "revitpipe", 0.0));
            Assert.Equal(raw, Commands(new List<PseudoMesh> { RingElbow() }, DetectionMode.PrimitivesAndGreen, "revittorus", 0.0));
        }

        [Fact]
        public void EveryRevitElbowIsCheckedOnItsOwn()
        {
            // Each 16-edge elbow gives its own torus line, with translations 0 0 0 and 5 0 0,
            // after a single colour line.
            Assert.Equal(new[] { "1 SetDiffuseColor 0 0 0 1", "1 PlaceTorus 90 0.1 0.3 0 0 0 0 0 0", "1 PlaceTorus 90 0.1 0.3 0 0 0 5 0 0" },
                Commands(new List<PseudoMesh> { Elbow(), Elbow(5) }, DetectionMode.Primitives, "revittorus", 0.1));
        }

        /// <summary>
        /// Among the inputs, PlaceExtrudedSolid appears with two different first numbers and
        /// PlacePolygonObject with and without a trailing point.
        /// </summary>
        [Theory]
        [InlineData("1 SetDiffuseColor 1 0 0 1")]
        [InlineData("1 SetTexture tex/steel.png")]
        [InlineData("1 SetTexture tex/steel.png PlaneAligned 0 0 90 1 1 1")]
        [InlineData("1 ClearTexture")]
        [InlineData("1 PlaceBox 2 1 0.5 0 0 90 10 20 0")]
        [InlineData("1 PlaceCone 1 0.5 3 0 -90 0 0 0 0")]
        [InlineData("1 PlaceCylinder 0.2 5 0 0 0 0 0 0")]
        [InlineData("1 PlaceEccentricCircularCone 0 0 1 0.5 1 1 2 0.1 0.1 0 0 0 0 0 0")]
        [InlineData("1 PlaceEccentricRectangularPrism 0 0 1 1 0.5 0.5 0 0 2 0 0 0 0 0 0")]
        [InlineData("1 PlaceEccentricTransitionElement 0 0 1 2 2 3 0 0 0 0 0 0 0 0")]
        [InlineData("1 PlaceExtrudedSolid 0 2 0 0 0 0 0 0 0 0 1 0 1 1 0 1")]
        [InlineData("1 PlaceExtrudedSolid 2 2 0 0 0 0 0 0 0 0 1 0 1 1 0 1")]
        [InlineData("1 PlaceLine 0 0 0 0 0 0 0 0 0 1 0 0 1 1 0")]
        [InlineData("1 PlaceDetectionCircles 0.05 0 90 1 2 3")]
        [InlineData("1 PlaceHexagonalSolid 1 0.5 0 0 0 0 0 0")]
        [InlineData("1 PlaceOctagonalSolid 1 0.5 0 0 0 0 0 0")]
        [InlineData("1 PlaceRectangularTorus 90 0.2 0.1 1 0 0 0 0 0 0")]
        [InlineData("1 PlaceRotationalSolid 360 0 0 0 0 0 0 0 0 0.5 -2 0.5")]
        [InlineData("1 PlaceSphere 1 0 0 0 0 0 0")]
        [InlineData("1 PlaceSphericalSegment 0 90 360 1 0.5 0 0 0 0 0 0")]
        [InlineData("1 PlaceTorus 90 0.1 0.5 0 0 0 0 0 0")]
        [InlineData("1 PlaceTransitionElement 0.5 1 1 2 0 0 0 0 0 0")]
        [InlineData("1 PlaceTriangularSolid 1 1 2 0 0 0 0 0 0")]
        [InlineData("1 PlaceTruncatedRectangularPrism 1 1 0.5 0.5 2 0 0 0 0 0 0")]
        [InlineData("1 PlaceExtrudedText 0.01 0.2 0 0 0 1 2 3\nHELLO")]
        [InlineData("1 PlacePolygonObject 0 0 0 1 0 0 0 1 0 0.1 0.1 0 0.2 0.1 0 0.1 0.2 0")]
        [InlineData("1 PlacePolygonObject 0 0 0 1 0 0 0 1 0 0.1 0.1 0 0.2 0.1 0 0.1 0.2 0 9 9 9")]
        [InlineData("1 PlaceUnion 0 0 90 1 2 3\n1 PlaceBox 1 1 1 0 0 0 0 0 0\n1 EndUnion")]
        public void EachShapeKindIsReadAndWrittenBackUnchanged(string text)
        {
            // Reading and writing back must reproduce the text exactly, including entries over
            // several lines: extruded text carries its string on the next line, and a union holds
            // its child lines up to EndUnion.
            Assert.Equal(text, string.Join("\n", PrimitivesReader.ReadDefinitions(text).Select(Lines)));
        }

        [Fact]
        public void PlyBlockIsReadWithItsAspectRulesAndWrittenBackStable()
        {
            // The leading 4 is the aspect; the PLY header and data follow as plain lines, and the
            // sphere after them is read as a separate shape.
            var text = "4 PlacePly\nply\nformat ascii 1.0\nelement vertex 3\nproperty float x\nproperty float y\nproperty float z\n" +
                       "element face 1\nproperty list uchar int vertex_indices\nelement edge 0\nend_header\n0 0 0\n1 0 0\n0 1 0\n3 0 1 2\n1 PlaceSphere 1 0 0 0 0 0 0";
            var shapes = PrimitivesReader.ReadDefinitions(text).ToList();
            Assert.Equal(new[] { ShapeType.Ply, ShapeType.Sphere }, shapes.Select(s => s.ShapeType).ToArray());
            Assert.Equal(1, shapes[0].GetMesh(0).Triangles.Count / 3);
            Assert.Equal(4, shapes[0].Aspect);
            var written = Lines(shapes[0]);
            // Stability is checked on the written text: reading and writing it again must give it
            // back unchanged.
            Assert.Equal(written, string.Join("\n", PrimitivesReader.ReadDefinitions(written).Select(Lines)));
        }

        [Theory]
        [InlineData("1 PlaceBox 2 x 0.5 0 0 90 10 20 0")]   // a number that does not parse
        [InlineData("1 PlaceSomething 1 2 3")]
        [InlineData("PlaceBox")]
        public void BadLinesAreSkipped(string line)
        {
            // A bad line is dropped while the sphere after it is still read: an unparsable number,
            // an unknown command, or a line without the leading aspect number.
            Assert.Equal(new[] { ShapeType.Sphere }, PrimitivesReader.ReadDefinitions(line + "\n1 PlaceSphere 1 0 0 0 0 0 0").Select(s => s.ShapeType).ToArray());
        }

        [Fact]
        public void UnionChildrenAndDetectionCirclesAreRead()
        {
            var union = (UnionShapeDefinition)PrimitivesReader.ReadDefinitions("2 PlaceUnion 0 0 0 1 2 3\n1 PlaceBox 1 1 1 0 0 0 0 0 0\n1 PlaceSphere 1 0 0 0 0 0 0\n1 EndUnion").Single();
            // The last three numbers of PlaceUnion are its translation, and the child lines up to
            // EndUnion become its Shapes.
            Assert.Equal("1 2 3", V(union.Translation));
            Assert.Equal(new[] { ShapeType.Box, ShapeType.Sphere }, union.Shapes.Select(s => s.ShapeType).ToArray());
            // PlaceDetectionCircles takes six numbers per circle with its centre last, so twelve
            // numbers give two circles.
            var circles = (DetectionCirclesShapeDefinition)PrimitivesReader.ReadDefinitions("1 PlaceDetectionCircles 0.05 0 90 1 2 3 0.1 0 0 4 5 6").Single();
            Assert.Equal(new[] { "1 2 3", "4 5 6" }, circles.GetCircles().Select(c => V(c.Translation)));
        }

        [Theory]
        [InlineData(0, 0, 0, true)]       // start of the sweep
        [InlineData(1, 1, 0.05, true)]    // end of a quarter sweep, inside the tube
        [InlineData(0.3, 0.3, 0, false)]   // inside the bend, off the tube
        [InlineData(-1, 1, 0, false)]     // beyond the sweep
        public void TorusColliderFollowsTheSweep(double x, double y, double z, bool inside)
        {
            // The sweep circle has radius 1 about (0, 1, 0) and starts at the origin: (1, 1) lies
            // a quarter turn on, (−1, 1) half a turn on and past the π/2 sweep, and (0.3, 0.3) is
            // 0.76 from that centre, well off the tube.
            var torus = new TorusShapeDefinition(1, Math.PI / 2, 0.2, 1, new Vector3D(), new Vector3D());
            Assert.Equal(inside, torus.GetCollider().Contains(new Vector3D(x, y, z), 0));
        }

        [Fact]
        public void SweptCollidersFollowSweepsBeyondHalfATurn()
        {
            // The 1.5π sweep passes 180°; both points lie on the radius-1 circle about (0, 1, 0),
            // so only their angle decides.
            var collider = new ArcShapeDefinition(1, 1.5 * Math.PI, 1, new Vector3D(), new Vector3D()).GetCollider();
            Assert.True(collider.Contains(new Vector3D(-Math.Sqrt(0.5), 1 + Math.Sqrt(0.5), 0), 0));   // 225°, on the arc
            Assert.False(collider.Contains(new Vector3D(-Math.Sqrt(0.5), 1 - Math.Sqrt(0.5), 0), 0));  // 315°, past its end
            var torus = new RectangularTorusShapeDefinition(1, 1.5 * Math.PI, 0.2, 0.2, 1, new Vector3D(), new Vector3D()).GetCollider();
            Assert.True(torus.Contains(new Vector3D(-Math.Sqrt(0.5), 1 + Math.Sqrt(0.5), 0), 0));
        }

        [Fact]
        public void SnapMembersThatTheShapesClaim()
        {
            var line = new LineShapeDefinition(1, new List<Vector3D> { new Vector3D(0, 0, 0), new Vector3D(2, 0, 0), new Vector3D(2, 2, 0) }, new Vector3D(), new Vector3D(1, 0, 0));
            // The midpoints of (0,0,0)–(2,0,0) and (2,0,0)–(2,2,0) are (1,0,0) and (2,1,0),
            // shifted by the last constructor argument (1, 0, 0).
            Assert.Equal(new[] { "2 0 0", "3 1 0" }, line.GetMidPoints().Select(V));
            var polygon = new PolygonObject2DShapeDefinition(1, new List<Vector2D> { new Vector2D(0, 0), new Vector2D(2, 0), new Vector2D(2, 2) }, 0, new Vector3D());
            // The closing edge from (2, 2) back to (0, 0) adds the third midpoint (1, 1).
            Assert.Equal(new[] { "1 0 0", "2 1 0", "1 1 0" }, polygon.GetMidPoints().Select(V));
            var cone = PrimitivesReader.ReadDefinitions("1 PlaceEccentricCircularCone 0 0 1 0.5 1 1 2 0.1 0.1 0 0 0 0 0 0").Single();
            // Every edge after the first ends 0.25 from the centre of the cone's last circle.
            Assert.All(cone.GetEdges().Skip(1), e => Assert.Equal(0.25, (e.Vertices[1] - cone.GetCircles().Last().Translation).Magnitude, 6));
            var transition = PrimitivesReader.ReadDefinitions("1 PlaceEccentricTransitionElement 0 30 1 2 2 3 0.5 0.25 0 0 0 0 0 0").Single();
            var corners = transition.GetCornerPoints().ToList();
            var roundEnd = transition.GetCircles().Single();
            // The round end is centred between corners 4 and 5, and its normal is square to the
            // edge from corner 7 to corner 6.
            Assert.Equal(V((corners[4] + corners[5]) / 2), V(roundEnd.Translation));
            Assert.Equal(0, Vector3D.Dot(roundEnd.Normal, corners[6] - corners[7]), 4);
            // Its diameter and Angle2 handles sit on that round end too.
            Assert.Equal(V(corners[4]), V(transition.GetLinearHandles().First().Translation));
            Assert.Equal(V(roundEnd.Translation), V(transition.GetAngularHandles().Last().Translation));
            var arc = new ArcShapeDefinition(1, Math.PI / 2, 2, new Vector3D(), new Vector3D());
            // A plain arc has one angular and one linear handle.
            Assert.Single(arc.GetAngularHandles());
            Assert.Single(arc.GetLinearHandles());
            var bounds = new Arc2DShapeDefinition(1, Math.PI / 2, 1, 0, new Vector2D(0, 0)).GetBounds(10, false);
            // A quarter arc of radius 1 spans 0 to 1 in x and y, and the flat shape gets ±0.001 in
            // z.
            Assert.Equal("0 0 -0.001", V(bounds.Min));
            Assert.Equal("1 1 0.001", V(bounds.Max));
            // A colour entry has no geometry, and asking for its bounds throws.
            Assert.Throws<NotSupportedException>(() => new ColorShapeDefinition(1, new UnityEngine.Color(1, 0, 0, 1)).GetBounds(10, false));
        }
    }
}
