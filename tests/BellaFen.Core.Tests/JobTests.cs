/*
 * Runs one test per job on figures worked out beforehand, from sun position and geodesy through
 * formulas, a mocked spreadsheet, colour spaces, panoramas, lens angles, camera placement,
 * CAD-to-GPS, the matrix stack and 3D primitives. Evaluate is also used by RuleTests: it spaces
 * the formula with Formula.PrettyPrint before handing it to Equation, which needs its tokens
 * separated by spaces.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using BellaFen.Algebra;
using BellaFen.Astronomy;
using BellaFen.Calculus;
using BellaFen.Excel;
using BellaFen.Formatting;
using BellaFen.OpenGl;
using BellaFen.Photogrammetry;
using BellaFen.Photogrammetry.ColorSpaces;
using Moq;
using Range = BellaFen.Excel.Range;
using Xunit;

namespace BellaFen.Core.Tests
{
    /// <summary>
    /// One test per job B1–B12, on known figures.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// The resolver returns the dictionary's text for a known token and otherwise an error
        /// string naming the token; with no dictionary every token is unknown.
        /// </summary>
        internal static string Evaluate(string formula, Dictionary<string, string> values = null)
        {
            var text = new Formula(formula).PrettyPrint();
            return new Equation(text, (token, references) => values != null && values.TryGetValue(token, out var value) ? value : "Error: unknown " + token,
                new Dictionary<string, string>()).Evaluate();
        }

        [Fact]
        public void B1_SunPosition()
        {
            var place = new Wgs84Coordinates { Latitude = Helper.ToRad(51.5), Longitude = 0 };
            var sun = new Sun().SunPosition(new DateTime(2024, 6, 21, 12, 0, 0, DateTimeKind.Utc), place);
            // Precision 0 rounds both sides to whole degrees, so 179 and 62 are compared; at noon
            // on the June solstice the altitude is about 90 − 51.5 + 23.4 = 61.9°.
            Assert.Equal(179.1, Helper.ToDeg(sun.Azimuth), 0);
            Assert.Equal(61.9, Helper.ToDeg(sun.Altitude), 0);
        }

        [Fact]
        public void B2_GeodeticToEcefAndBack()
        {
            var place = new Wgs84Coordinates { Latitude = Helper.ToRad(48), Longitude = Helper.ToRad(11), Height = 500 };
            var ecef = place.ToEcEf();
            // ECEF metres for 48° N, 11° E and 500 m height are checked to two decimals; the way
            // back must restore the angles to nine decimals and the height to five.
            Assert.Equal(4197489.24, ecef.X, 2);
            Assert.Equal(815909.26, ecef.Y, 2);
            Assert.Equal(4717247.90, ecef.Z, 2);
            var back = new Wgs84Coordinates(ecef);
            Assert.Equal(48, Helper.ToDeg(back.Latitude), 9);
            Assert.Equal(11, Helper.ToDeg(back.Longitude), 9);
            Assert.Equal(500, back.Height, 5);
            // 100 m above the north pole, on the polar axis: the semi-minor axis plus 100.
            Assert.Equal(100, new Wgs84Coordinates(new Vector3D(0, 0, 6356852.314245)).Height, 5);
            // A point 100 m up lies 100 m up in the local frame.
            var above = new Wgs84Coordinates { Latitude = place.Latitude, Longitude = place.Longitude, Height = 600 };
            // Z of the east-north-up vector is the up component, so the 100 m height difference at
            // the same latitude and longitude shows up there.
            Assert.Equal(100, place.GeodeticToEnu(above).Z, 6);
        }

        [Fact]
        public void B3_EquationWithResolverAndUnits()
        {
            // The resolver gives A = 3, so A > 2 holds and IIf picks 10.
            Assert.Equal("10", Evaluate("IIf(A > 2, 10, 20)", new Dictionary<string, string> { ["A"] = "3" }));
            // Lengths are converted to metres: 0.005 + 1 = 1.005.
            Assert.Equal("1.005", Evaluate("5 mm + 1 m"));
            // The degree sign turns 90 into π/2 radians, so Sin gives 1.
            Assert.Equal("1", Evaluate("Sin(90°)"));
        }

        [Fact]
        public void B4_PrettyPrint()
        {
            // PrettyPrint puts a space on each side of a binary operator and one after each comma.
            Assert.Equal("a + b * c", new Formula("a+b*c").PrettyPrint());
            Assert.Equal("Max(a, b)", new Formula("Max(a,b)").PrettyPrint());
        }

        [Fact]
        public void B5_SpreadsheetThroughProvider()
        {
            // Every provider call the chain needs is set up by hand; GetCell builds a Range whose
            // referenced object is the text R2C3, which Verify matches below.
            var provider = new Mock<IExcelProvider>();
            var workbook = new Workbook(provider.Object, "book");
            var sheet = new Worksheet(provider.Object, "sheet");
            provider.Setup(p => p.AddWorkbook()).Returns(workbook);
            provider.Setup(p => p.GetWorksheetsCount(workbook)).Returns(1);
            provider.Setup(p => p.GetWorksheet(workbook, 1)).Returns(sheet);
            provider.Setup(p => p.GetCell(sheet, 2, 3)).Returns((Worksheet w, int r, int c) => new Range(provider.Object, $"R{r}C{c}"));

            // Workbooks.Add, Worksheets[1] and the [2, 3] indexer reach the provider through
            // AddWorkbook, GetWorksheet and GetCell; sheet indices start at 1.
            var cell = new Excel.Excel(provider.Object).Workbooks.Add().Worksheets[1][2, 3];
            cell.Value = 42;
            cell.Interior.Color = Color.Red;

            provider.Verify(p => p.SetValue(It.Is<Range>(r => (string)r.ReferencedObject == "R2C3"), 42));
            provider.Verify(p => p.SetInteriorColor(It.IsAny<Range>(), Color.Red));
            // With GetWorksheetsCount set to 1, index 2 is out of range.
            Assert.Throws<ArgumentOutOfRangeException>(() => workbook.Worksheets[2]);
            // The Excel colour integer holds red in its lowest byte: red gives 255, and 0xFF0000,
            // with only the high byte set, reads back as pure blue.
            Assert.Equal(255, ExcelColorHelper.ConvertToExcel(Color.Red));
            Assert.Equal(Color.FromArgb(0, 0, 255).ToArgb(), ExcelColorHelper.ConvertFromExcel(0xFF0000).Value.ToArgb());
            Assert.Null(ExcelColorHelper.ConvertFromExcel(ExcelColorHelper.ConvertToExcel(null)));
        }

        [Fact]
        public void B6_ColourSpacesToRgb()
        {
            // Hue 90° lies between yellow and green: red = (120 − 90) / 60 × 255 = 127.5, which
            // comes out as 128.
            Assert.Equal(new Rgb(128, 255, 0), new Hsb(90, 1, 1).ToRgb());
            // Red = 255 × (1 − 0.2) × (1 − 0.5) = 102; green and blue = 255 × 0.5 = 127.5, shown
            // as 128.
            Assert.Equal(new Rgb(102, 128, 128), new Cmyk(0.2, 0, 0, 0.5).ToRgb());
            Assert.Equal(new Rgb(255, 255, 255), new CieLab(100, 0, 0).ToRgb());
        }

        [Fact]
        public void B7_CubeMapToEquirectangularAndPanoramaName()
        {
            // Each cell of the 4×3 cross gets its own colour: red = column × 60, green = row × 100.
            using (var cross = new Bitmap(400, 300))
            {
                for (int x = 0; x < 400; x++)
                    for (int y = 0; y < 300; y++)
                        cross.SetPixel(x, y, Color.FromArgb(x / 100 * 60, y / 100 * 100, 0));
                // The cross has 4 × 3 cells of 100 px, and the 360 × 180 panorama gives one pixel
                // per degree.
                using (var panorama = CubeMap.ConvertToEquirectangular(cross, 360, 180))
                {
                    // Row 0 is the zenith, expected from the cell in column 1, row 0; on the
                    // middle row x = 0 comes from column 3, row 1, and x = 90 from column 0, row
                    // 1.
                    Assert.Equal(Color.FromArgb(60, 0, 0).ToArgb(), panorama.GetPixel(100, 0).ToArgb());
                    Assert.Equal(Color.FromArgb(180, 100, 0).ToArgb(), panorama.GetPixel(0, 90).ToArgb());
                    Assert.Equal(Color.FromArgb(0, 100, 0).ToArgb(), panorama.GetPixel(90, 90).ToArgb());
                }
            }
            // The file name without its extension gives six numbers: rotation first, then
            // translation.
            var pose = new Panorama("10 0 90 1.5 2 0.3.jpg");
            Assert.Equal(new Vector3D(10, 0, 90), pose.Rotation);
            Assert.Equal(new Vector3D(1.5, 2, 0.3), pose.Translation);
        }

        [Fact]
        public void B8_LensAndPictureAngles()
        {
            // 0.691 rad equals 2 · atan(36 / (2 · 50)), the angle across a 36 mm frame width at 50
            // mm.
            Assert.Equal(0.691, Projection.AngleFromFocalLength35Mm(50), 3);
            // Picture coordinates run from 0 to 1, so (0.5, 0) is the middle of the top edge; 45°
            // fits a frame whose 3000 px side spans 36 mm, making the height 48 mm and atan(24 /
            // 24) = 45°.
            Assert.Equal(45, Helper.ToDeg(Projection.AnglesFromPictureCoordinates(new Vector2D(0.5, 0), new Vector2D(3000, 4000), 24).Y), 9);
            var size = new Vector2D(4000, 3000);
            var angles = Projection.AnglesFromPictureCoordinates(new Vector2D(0.75, 0.4), size, 50);
            // Right of centre gives a negative X angle and above centre a positive Y angle.
            Assert.True(angles.X < 0 && angles.Y > 0);
            var back = Projection.PictureCoordinatesFromAngles(angles, size, 50);
            Assert.Equal(0.75, back.X, 9);
            Assert.Equal(0.4, back.Y, 9);
        }

        [Fact]
        public void B9_PlaceImageFromMatches()
        {
            // A camera at (1, 2, 0.5), unrotated, sees four points; TwoD holds azimuth and
            // elevation in degrees.
            var camera = new Vector3D(1, 2, 0.5);
            var points = new List<MappedCoordinates>();
            foreach (var world in new[] { new Vector3D(11, 2, 0.5), new Vector3D(1, 12, 3), new Vector3D(8, 9, -2), new Vector3D(6, -4, 4) })
            {
                var ray = (world - camera).Normalized;
                // Azimuth is atan2(y, x); the minus on the arcsine makes TwoD.Y grow for points
                // below the camera.
                points.Add(new MappedCoordinates { ThreeD = world, TwoD = new Vector2D(Helper.ToDeg(Math.Atan2(ray.Y, ray.X)), Helper.ToDeg(-Math.Asin(ray.Z))) });
            }
            // The seed (2, 3, 1) lies 1.5 units from the true camera, and the solve must land
            // within 0.05 of it.
            var result = new Projection().Convert2DTo3DSpace(MappingType.Seed, points, seedOrigin3d: new Vector3D(2, 3, 1));
            Assert.True(result.Origin3d.DistanceTo(camera) < 0.05, $"{result.Origin3d.X} {result.Origin3d.Y} {result.Origin3d.Z}");
            Assert.True(result.Rotation.Magnitude < 1);
            // Two matches are too few for the Seed solve, which then returns null.
            Assert.Null(new Projection().Convert2DTo3DSpace(MappingType.Seed, points.GetRange(0, 2)));
        }

        [Fact]
        public void B10_CadToGps()
        {
            // CAD point (100, 200, 0) is tied to 60° N, 10° E at elevation 50.
            var gps = new GlobalPositioning(new Vector3D(100, 200, 0), new GlobalPositioningCoordinates(60, 10, 50));
            // Each offset is one degree: 111133.33 along Y for north and 55658.33 along X for
            // east, about half as much since cos 60° = 0.5; Z adds 10 to the elevation.
            var point = gps.GetGlobalPositioningCoordinates(new Vector3D(100 + 55658.33, 200 + 111133.33, 10));
            Assert.Equal(61, point.North, 6);
            Assert.Equal(11, point.East, 4);
            Assert.Equal(60, point.Elevation, 9);
            // 0.5125° = 30.75′ = 30′ 45″.
            Assert.Equal("45° 30′ 45″", new GlobalPositioningCoordinates(45.5125, 0, 0).NorthString());
        }

        [Fact]
        public void B11_MatrixStack()
        {
            var stack = new MatrixStack();
            var move = new Matrix4D(Vector3D.Zero, new Vector3D(1, 0, 0));
            stack.MultMatrix(move);
            stack.PushMatrix();
            // PushMatrix saved the translation alone; the 90° turn about Z sends (1, 0, 0) to (0,
            // 1, 0), and the move then gives (1, 1, 0).
            stack.MultMatrix(new Matrix4D(new Vector3D(0, 0, Math.PI / 2)));
            // current = move * turn: the turn acts first.
            Assert.True(stack.CurrentModelView.Transform(new Vector3D(1, 0, 0)).DistanceTo(new Vector3D(1, 1, 0)) < 1e-12);
            stack.PopMatrix();
            Assert.Equal(move.OpenGlMatrix, stack.CurrentModelView.OpenGlMatrix);
            // In projection mode MultMatrix and LoadIdentity act on the projection matrix, which
            // is identity after the reset.
            stack.MatrixMode = glConst.GL_PROJECTION;
            stack.MultMatrix(move);
            stack.LoadIdentity();
            Assert.Equal(new Matrix4D().OpenGlMatrix, stack.CurrentProjection.OpenGlMatrix);
        }

        [Fact]
        public void B12_AlgebraPrimitives()
        {
            // The lines are skew: a runs along X through the origin and b along Y at z = 1, so the
            // shortest segment joins (0, 0, 0) and (0, 0, 1).
            var a = new Line3D(new Vector3D(0, 0, 0), new Vector3D(1, 0, 0));
            var b = new Line3D(new Vector3D(0, 1, 1), new Vector3D(0, 2, 1));
            var shortest = a.Intersect(b);
            Assert.Equal(new Vector3D(0, 0, 0), shortest.StartVertex);
            Assert.Equal(new Vector3D(0, 0, 1), shortest.EndVertex);

            // The plane z = 1 contains (5, 5, 1), and the segment from z = 0 to z = 2 crosses it
            // at (0, 0, 1).
            var plane = new Plane(new Vector3D(0, 0, 1), new Vector3D(0, 0, 1));
            Assert.True(plane.IsInner(new Vector3D(5, 5, 1)));
            Assert.True(plane.Intersect(new Line3D(new Vector3D(0, 0, 0), new Vector3D(0, 0, 2)), out var hit));
            Assert.Equal(new Vector3D(0, 0, 1), hit);

            var ring = new List<Vector3D>();
            // Twelve points every 30° on a circle of radius 2 about (3, 0, 4) in the plane z = 4;
            // the fit must recover that radius and centre, with a normal along ±Z.
            for (int i = 0; i < 12; i++)
                ring.Add(new Vector3D(3 + 2 * Math.Cos(i * Math.PI / 6), 2 * Math.Sin(i * Math.PI / 6), 4));
            var circle = Circle3D.FromPoints(ring, 0.01, true);
            Assert.Equal(2, circle.Radius, 6);
            Assert.True(circle.Translation.DistanceTo(new Vector3D(3, 0, 4)) < 1e-6);
            Assert.True(Math.Abs(Math.Abs(circle.Normal.Z) - 1) < 1e-3);
            // A circle compared with itself scores 1.
            Assert.Equal(1, circle.Equals(circle, 0.1, 0.1, 0.1), 9);

            // The constructor takes centre and size, so the box starts as (−1, −1) to (1, 1);
            // taking in (3, −2) moves Min to (−1, −2) and Max to (3, 1), and Contains counts that
            // new corner as inside.
            var bounds = new Bounds2D(new Vector2D(0, 0), new Vector2D(2, 2));
            bounds.Encapsulate(new Vector2D(3, -2));
            Assert.Equal(new Vector2D(-1, -2), bounds.Min);
            Assert.True(bounds.Contains(new Vector2D(3, 1)));
        }
    }
}
