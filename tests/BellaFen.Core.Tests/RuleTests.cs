/*
 * Each case goes through JobTests.Evaluate or the shown constructors and compares text or colour
 * results. The culture test changes the thread's culture and puts it back in finally, so later
 * tests on the thread run under the old culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using BellaFen.Algebra;
using BellaFen.Calculus;
using BellaFen.Formatting;
using BellaFen.Photogrammetry;
using BellaFen.Photogrammetry.ColorSpaces;
using Xunit;

namespace BellaFen.Core.Tests
{
    /// <summary>
    /// Rules the jobs rest on: equation operators, functions, units and errors, formula spacing,
    /// colour conversions, and number text under a comma-decimal culture.
    /// </summary>
    public class RuleTests
    {
        [Theory]
        [InlineData("7 \\ 2 + 7 mod 2", "4")]
        [InlineData("2 ^ 3 ^ 2", "64")]
        [InlineData("\"a\" & \"b\"", "ab")]
        [InlineData("not 0", "-1")]
        [InlineData("not 1 = 1", "0")]
        [InlineData("3 > 2 and 1 < 2", "-1")]
        [InlineData("(1+2)*3", "9")]
        [InlineData("Max(1,7) + Min(4,2)", "9")]
        [InlineData("Sqrt(-16) + Abs(-1)", "5")]
        [InlineData("IIf(0, 1, 2)", "2")]
        [InlineData("Int(-2.5) + Fix(-2.5)", "-5")]
        [InlineData("1 Or 2 * 3", "7")]
        [InlineData("a mm", "0.002")]
        [InlineData("'text + 1", "text + 1")]
        public void EquationOperatorsFunctionsAndUnits(string formula, string expected)
        {
            Assert.Equal(expected, JobTests.Evaluate(formula, new Dictionary<string, string> { ["a"] = "2" }));
        }

        [Theory]
        [InlineData("6 / 0", "Error: Division by Zero")]
        [InlineData("b + 1", "Error: unknown b")]
        public void EquationErrors(string formula, string expected)
        {
            Assert.Equal(expected, JobTests.Evaluate(formula));
        }

        [Fact]
        public void EquationNeedsSpacedText()
        {
            // Unformatted text goes to the resolver as one token.
            Assert.StartsWith("Error", new Equation("(1+2)*3", (t, r) => "Error: " + t, new Dictionary<string, string>()).Evaluate());
        }

        [Fact]
        public void EquationTakesArcFunctionsWithoutFormula()
        {
            // Formula turns ArcCos into Acos; text given straight to Equation keeps its name.
            Assert.Equal("1", new Equation("1 + arccos(1) * 2", (t, r) => "Error: " + t, new Dictionary<string, string>()).Evaluate());
        }

        [Theory]
        [InlineData("2e-3+x", "2e-3 + x")]
        [InlineData("ArcCos(x)", "Acos(x)")]
        [InlineData("\"a+b\"+c", "\"a+b\" + c")]
        public void FormulaSpacing(string formula, string expected)
        {
            Assert.Equal(expected, new Formula(formula).PrettyPrint());
        }

        [Fact]
        public void ColourConversions()
        {
            // Hue 360 wraps round to red, like hue 0.
            Assert.Equal(new Rgb(255, 0, 0), new Hsb(360, 1, 1).ToRgb());
            Assert.Equal(new Rgb(0, 0, 255), new Hsb(240, 1, 1).ToRgb());
            // With no saturation every channel is 0.5 × 255 = 127.5, shown as 128.
            Assert.Equal(new Rgb(128, 128, 128), new Hsb(0, 0, 0.5).ToRgb());
            // These XYZ values are the sRGB red primary, so the way through Lab back to RGB must
            // give pure red.
            var lab = new CieXyz(0.4124, 0.2126, 0.0193).ToLab();
            Assert.Equal(new Rgb(255, 0, 0), lab.ToRgb());
        }

        [Fact]
        public void NumberTextIgnoresCommaDecimalCulture()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.Equal(new Rgb(128, 255, 0), new Hsb(90, 1, 1).ToRgb());
                // The D65 white point (0.9505, 1, 1.089) gives white.
                Assert.Equal(new Rgb(255, 255, 255), new CieXyz(0.9505, 1, 1.089).ToRgb());
                Assert.Equal(new Vector3D(1.5, 2, 0.3), new Panorama("10 0 90 1.5 2 0.3.jpg").Translation);
                Assert.Equal("1.5", JobTests.Evaluate("3 / 2"));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void GpsTextKeepsSignBelowOneDegree()
        {
            // The degree part is 0, so the minus has to be written on its own.
            Assert.Equal("-0° 30′ 0″", new GlobalPositioningCoordinates(-0.5, 0, 0).NorthString());
            Assert.Equal("-1° 30′ 0″", new GlobalPositioningCoordinates(0, -1.5, 0).EastString());
        }
    }
}
