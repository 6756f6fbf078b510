/*
 * Tests for parametric bodies whose sizes are held in TreeCell parameter cells. Each body's
 * ToString renders it as OpenGL-style call text, one call per line. The tests check that text's
 * header and footer lines, vertex counts, chosen vertices, number format and colour fractions.
 * They also check that the text stays the same under a comma-decimal culture. TreeCell is tested
 * separately for value formatting, status, shape type and dependency invalidation. The point
 * formatter V is borrowed from SolidsJobTests.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using BellaFen.Algebra;
using BellaFen.Geometry.Solids;
using BellaFen.Geometry.Solids.Detection.ShapeDefinitions;
using Xunit;

namespace BellaFen.Solids.Tests
{
    /// <summary>Jobs D10–D12 and their rules: parametric bodies and their parameter cells.</summary>
    public class SolidsBodyTests
    {
        [Fact]
        public void D10_OpenGlTextOfABox()
        {
            var body = new Box { L1 = new TreeCell("2"), L2 = new TreeCell("1"), L3 = new TreeCell("0.5") };
            // With an identity rotation, the translation (1, 2, 3) appears as the fourth entry of
            // the first three rows in the glMultMatrixd line.
            body.TransformationMatrix = new Matrix4D(new Vector3D(), new Vector3D(1, 2, 3));
            // SetColor takes 0–255 channels, and glColor4d writes each one divided by 255, so 255
            // becomes 1 and 0 stays 0.
            body.SetColor(255, 0, 0, 255);
            var lines = body.ToString().Split('\n');
            // The first vertex (0, -0.25, 0.5) has offsets of half of L3 (0.5) and half of L2 (1).
            Assert.Equal(new[] { "glPushMatrix()", "glMultMatrixd({1,0,0,1}{0,1,0,2}{0,0,1,3}{0,0,0,1})", "glColor4d(1,0,0,1)", "glBegin(5)", "glVertex3f(0,-0.25,0.5)" }, lines.Take(5));
            Assert.Equal(16, lines.Count(l => l.StartsWith("glVertex3f(")));
            Assert.Equal("glPopMatrix()", lines.Last());
        }

        [Fact]
        public void D11_PlacementCommandFromMeasuredPoints()
        {
            var shape = new Shape(7, new[] { new Vector3D(0, 0, 0), new Vector3D(1.23456, 0, 0), new Vector3D(0, 1, 0) }, new UnityEngine.Color32(1, 2, 3, 4));
            // Carriage returns are stripped so the check holds under either line ending. The
            // points are rounded to 3 decimals in the command, so 1.23456 becomes 1.235.
            Assert.EndsWith("\n7 PlaceShape 0 0 0 1.235 0 0 0 1 0", shape.ToString.Replace("\r", ""));
            // An axis along X towards (2, -0.1, 0): the cone's far end lands there.
            var q = Math.Sqrt(0.5);
            // W = Y = √0.5 is a quaternion for a 90° turn about Y, since cos(45°) = √0.5.
            var cone = EccentricCircularCone.SuperSymbolCommand(1, 0.5, 0.25, new QuaternionD { W = q, Y = q }, new Vector3D(), new Vector3D(2, -0.1, 0));
            // This is a round trip: the command text is parsed back into a single definition, and
            // its last corner point is rounded by V.
            Assert.Equal("2 -0.1 0", SolidsJobTests.V(BellaFen.Geometry.PrimitivesReader.ReadDefinitions(cone).Single().GetCornerPoints().Last()));
        }

        [Fact]
        public void D12_TreeCellFormatsItsValueAndNamesItsShape()
        {
            var cell = new TreeCell("1.5") { Quantity = "Distance", Symbol = "m", Space = " ", NumberFormat = "0.00", NodeType = "cylinder" };
            // NumberFormat "0.00" turns 1.5 into "1.50", and then Space and Symbol are appended.
            Assert.Equal("1.50 m", cell.FormattedValue());
            Assert.Equal("", cell.Status);
            // A lower-case NodeType "cylinder" still maps to ShapeType.Cylinder, which is what
            // makes IsShape true.
            Assert.Equal(ShapeType.Cylinder, cell.ShapeType);
            Assert.True(cell.IsShape);
        }

        /// <summary>
        /// The segment count grows in steps with the diameter: 0.05 gives 8, 1 gives 18, 50 gives
        /// 36 and 200 gives 72.
        /// </summary>
        [Theory]
        [InlineData("0.05", 8)]
        [InlineData("1", 18)]
        [InlineData("50", 36)]
        [InlineData("200", 72)]
        public void OpenGlSegmentCountFollowsTheDiameter(string diameter, int segments)
        {
            var body = new Cylinder { L1 = new TreeCell("2"), D1 = new TreeCell(diameter), TransformationMatrix = new Matrix4D() };
            // Two fans of segments + 2 and one strip of 2 × (segments + 1) vertices.
            Assert.Equal(4 * segments + 6, body.ToString().Split('\n').Count(l => l.StartsWith("glVertex3f(")));
        }

        [Fact]
        public void OpenGlTextWritesNumbersAndColourFractions()
        {
            var sphere = new Sphere { D1 = new TreeCell("1"), TransformationMatrix = new Matrix4D() };
            sphere.SetColor(255, 51, 0, 255);
            // 51 / 255 = 0.2, and the fraction is written without trailing digits.
            Assert.Contains("glColor4d(1,0.2,0,1)", sphere.ToString().Split('\n'));
            var transition = new TransitionElement
            {
                D1 = new TreeCell("1"), L1 = new TreeCell("1"), L2 = new TreeCell("2"), L3 = new TreeCell("3"), TransformationMatrix = new Matrix4D()
            };
            var lines = transition.ToString().Split('\n');
            // The vertex at index 4 sits at x = L3 = 3.
            Assert.Equal("glVertex3f(3,0,0)", lines[4]);
            var hexagonal = new HexagonalSolid { L1 = new TreeCell("2"), L4 = new TreeCell("10"), TransformationMatrix = new Matrix4D() };
            // The output holds a vertex at x = L1 = 2 and z = -L4 = -10.
            Assert.Contains("glVertex3f(2,0,-10)", hexagonal.ToString().Split('\n'));
            var octagonal = new OctagonalSolid { L1 = new TreeCell("2"), L4 = new TreeCell("10"), TransformationMatrix = new Matrix4D() };
            var triangular = new TriangularSolid { L1 = new TreeCell("1"), L2 = new TreeCell("2"), L3 = new TreeCell("3"), TransformationMatrix = new Matrix4D() };
            var torus = new Torus { A1 = new TreeCell("1.5707963"), D1 = new TreeCell("0.2"), R1 = new TreeCell("1"), TransformationMatrix = new Matrix4D() };
            // -0.1 is half of D1 = 0.2.
            Assert.Contains("glVertex3f(0,-0.1,0)", torus.ToString().Split('\n'));
            var rectangular = new RectangularTorus { A1 = new TreeCell("1.5707963"), L1 = new TreeCell("0.2"), L2 = new TreeCell("0.1"), R1 = new TreeCell("1"), TransformationMatrix = new Matrix4D() };
            // The last two coordinates are half of L1 (0.2) and half of L2 (0.1).
            Assert.Contains(rectangular.ToString().Split('\n'), l => l.EndsWith(",-0.1,-0.05)"));
            var polygon = new PolygonObject { TransformationMatrix = new Matrix4D(), TransformationMatrix2 = new Matrix4D(new Vector3D(), new Vector3D(0, 0, 2)), TransformationMatrix3 = new Matrix4D() };
            polygon.Vertices.AddRange("0 0 0 1 0 0 0 1 0".Split(' ').Select(n => new TreeCell(n)));
            polygon.Vertices2.AddRange("0 0 0 1 0 0 0 1 0".Split(' ').Select(n => new TreeCell(n)));
            // The Vertices lists hold flat x y z triples. TransformationMatrix2 moves Vertices2 by
            // (0, 0, 2), so its point (1, 0, 0) is drawn at (1, 0, 2).
            Assert.Contains("glVertex3f(1,0,2)", polygon.ToString().Split('\n'));
            var truncated = new TruncatedRectangularPrism { L1 = new TreeCell("1"), L2 = new TreeCell("1"), L3 = new TreeCell("0.5"), L4 = new TreeCell("0.5"), L5 = new TreeCell("2"), TransformationMatrix = new Matrix4D() };
            var eccentric = new EccentricTransitionElement { D1 = new TreeCell("1"), L1 = new TreeCell("2"), L2 = new TreeCell("2"), L3 = new TreeCell("3"), L4 = new TreeCell("0"), L5 = new TreeCell("0"), A1 = new TreeCell("0"), A2 = new TreeCell("0"), TransformationMatrix = new Matrix4D() };
            foreach (var body in new Body[] { transition, hexagonal, octagonal, triangular, truncated, eccentric })
            {
                var text = body.ToString().Split('\n');
                // Every line must be a known gl call whose arguments use only digits, '.', '-',
                // 'E', braces, commas and spaces, so no comma decimals or other text can slip in.
                Assert.All(text, l => Assert.Matches(@"^gl(PushMatrix|PopMatrix|MultMatrixd|Color4d|Begin|End|Vertex3f|Normal3)\([-0-9.,E{} ]*\)$", l));
                // Each glBegin must be closed by exactly one glEnd.
                Assert.Equal(text.Count(l => l.StartsWith("glBegin(")), text.Count(l => l == "glEnd()"));
            }
            // An isosceles profile with legs 5 and base 6 is 4 high: its apex sits at -2/3 of that.
            var tall = new TriangularSolid { L1 = new TreeCell("5"), L2 = new TreeCell("6"), L3 = new TreeCell("2"), TransformationMatrix = new Matrix4D() };
            // The apex value is printed with 15 significant digits.
            Assert.Contains("glVertex3f(0,-2.66666666666667,0)", tall.ToString().Split('\n'));
        }

        [Fact]
        public void OpenGlTextIgnoresCommaDecimalCulture()
        {
            // The translation 0.5 puts a fraction into the glMultMatrixd line, where a comma
            // decimal would show.
            var matrix = new Matrix4D(new Vector3D(), new Vector3D(0.5, 0, 0));
            var bodies = new Body[]
            {
                new EccentricRectangularPrism { A1 = new TreeCell("0"), A2 = new TreeCell("0"), L1 = new TreeCell("1.5"), L2 = new TreeCell("1"), L3 = new TreeCell("1"), L4 = new TreeCell("1"), L5 = new TreeCell("2"), L6 = new TreeCell("0"), L7 = new TreeCell("0"), TransformationMatrix = matrix },
                new Box { L1 = new TreeCell("2.5"), L2 = new TreeCell("1"), L3 = new TreeCell("0.5"), TransformationMatrix = matrix },
                new TruncatedRectangularPrism { L1 = new TreeCell("1"), L2 = new TreeCell("1"), L3 = new TreeCell("0.5"), L4 = new TreeCell("0.5"), L5 = new TreeCell("2.5"), TransformationMatrix = matrix },
                new TriangularSolid { L1 = new TreeCell("1"), L2 = new TreeCell("1.5"), L3 = new TreeCell("3"), TransformationMatrix = matrix },
                new Torus { A1 = new TreeCell("1.5707963"), D1 = new TreeCell("0.2"), R1 = new TreeCell("1"), TransformationMatrix = matrix },
            };
            var culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                foreach (var body in bodies)
                {
                    body.SetColor(255, 51, 0, 255);
                    // Each body is rendered once under the invariant culture and once under
                    // German, which writes a comma for the decimal point. Both texts must be
                    // equal.
                    Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
                    var text = body.ToString();
                    Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                    Assert.Equal(text, body.ToString());
                }
            }
            finally
            {
                // The thread's culture is restored even if an assertion fails, so later tests on
                // the thread are not affected.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void TreeCellRules()
        {
            // Under the "logical value" quantity, 0 reads as False and any other number, such as
            // 2.5, reads as True.
            Assert.Equal("False", new TreeCell("0") { Quantity = "logical value" }.FormattedValue());
            Assert.Equal("True", new TreeCell("2.5") { Quantity = "logical value" }.FormattedValue());
            var error = new TreeCell("Error: division by zero");
            Assert.Equal("Error: division by zero", error.FormattedValue());
            // Error text is passed through unchanged, and it sets Status to "!".
            Assert.Equal("!", error.Status);
            var empty = new TreeCell("") { Quantity = "Distance", Symbol = "m" };
            // An empty value gives "Formula not solvable" even when a quantity and a symbol are
            // set.
            Assert.Equal("Formula not solvable", empty.FormattedValue());
            Assert.Equal(ShapeType.Unknown, new TreeCell { NodeType = "Formula" }.ShapeType);

            var a = new TreeCell("1") { Evaluated = true };
            var b = new TreeCell("2") { Evaluated = true };
            // Dependency links are not mirrored for you, so both directions are set by hand.
            a.Dependents.Add(b);
            b.Precedents.Add(a);
            // Invalidating a clears Evaluated on its dependent b.
            a.SetDependentNodesEvaluatedFalse();
            Assert.False(b.Evaluated);
            b.CleanPrecedentsAndDependentsList();
            // Cleaning b also removes b from the Dependents list of its precedent a.
            Assert.Empty(a.Dependents);
        }
    }
}
