/*
 * Checks how color files become ColorParserResult values. TextColorFileParser handles line-based
 * text, ColorParser handles single color strings, and ExcelColorFileParser reads a spreadsheet
 * through the in-memory Sheet. The tests pin which lines or rows are kept, skipped or ignored, how
 * color, aspects, condition, group, line width and legend fields are read, and how a missing
 * column or a header-only sheet is handled.
 */
using System.Linq;
using UnityEngine;
using UniversalPlantViewerShared.ColorFiles;
using UniversalPlantViewerShared.Utils;
using UniversalPlantViewerShared.Utils.Excel;
using Xunit;

namespace Shared.Tests
{
    public class ColorFileTests
    {
        /// <summary>The caller's spreadsheet: rows of cells, row 0 the header.</summary>
        private class Sheet : IExcelElement
        {
            /// <summary>
            /// Row 0 is the header, and rows may be shorter than it.
            /// </summary>
            private readonly string[][] _rows;
            public string ActiveSheet;

            public Sheet(params string[][] rows) => _rows = rows;

            public void SetActive(string sheetName) => ActiveSheet = sheetName;

            /// <summary>
            /// Reports rows only while "UPV" is active, so a parser that never selects that sheet
            /// sees it as empty.
            /// </summary>
            public int CellRangeRows => ActiveSheet == "UPV" ? _rows.Length : 0;

            /// <summary>
            /// Cells past the end of a short row read as null, like empty cells.
            /// </summary>
            public string GetValue(int row, int column) => column < _rows[row].Length ? _rows[row][column] : null;
        }

        /// <summary>
        /// Column names the spreadsheet parser looks up; the tests below vary which ones are
        /// present.
        /// </summary>
        private static readonly string[] _header = { "Color", "Aspect", "Condition", "GroupName", "Line_Width_Factor", "Legend_Text", "Legend_Display" };

        [Fact]
        public void S2_TextFileKeepsGoodLinesSkipsBadOnesAndIgnoresBlankOnes()
        {
            // "nocolor|x" and "0, 0, 255" are the two skipped lines; the empty and whitespace-only
            // lines are not counted.
            string text = "red;Pipes; Valves|Type = 'Pipe'\r\n\r\n   \n#00FF0080|Diameter > 10\nnocolor|x\n0, 0, 255\n";

            ColorParserResult result = new TextColorFileParser(text).Parse();

            Assert.Equal(2, result.SkippedCount);
            // A text file yields a single group with an empty name.
            Assert.Equal(new[] { "" }, result.Groups);
            Assert.Equal(2, result.ColorDefinitions.Count);
            ColorDefinition first = result.ColorDefinitions[0], second = result.ColorDefinitions[1];
            Assert.Equal(new Color32(255, 0, 0, 255), first.Color);
            // Aspects are split at ";" and trimmed.
            Assert.Equal(new[] { "Pipes", "Valves" }, first.Aspects);
            Assert.Equal("Type = 'Pipe'", first.ConditionQuery);
            // The #RRGGBBAA form carries alpha, here 80 hex = 128.
            Assert.Equal(new Color32(0, 255, 0, 128), second.Color);
            Assert.Empty(second.Aspects);
            Assert.True(second.LegendDisplay);
        }

        [Theory]
        [InlineData("blue?Size > 1", "Size > 1")]
        [InlineData("blue|Name = 'a?b'", "Name = 'a?b'")]
        public void TextLineUsesQuestionMarkOnlyWithoutBar(string line, string condition)
        {
            ColorParserResult result = new TextColorFileParser(line).Parse();

            // "?" separates the condition only when the line has no "|"; after a "|" it stays part
            // of the condition.
            Assert.Equal(condition, result.ColorDefinitions.SingleOrDefault().ConditionQuery);
            Assert.Equal(condition == null ? 1 : 0, result.SkippedCount);
        }

        [Theory]
        [InlineData(" DarkOrange ", 255, 140, 0, 255)]
        [InlineData("#f0a", 255, 0, 170, 255)]
        [InlineData("#12345", -1, 0, 0, 0)]
        [InlineData("notacolour", -1, 0, 0, 0)]
        [InlineData("", -1, 0, 0, 0)]
        public void ColorStrings(string text, int r, int g, int b, int a)
        {
            bool parsed = ColorParser.TryParseColor(text, out Color color);

            Assert.Equal(r >= 0, parsed);
            if (parsed)
                Assert.Equal(new Color32((byte)r, (byte)g, (byte)b, (byte)a), (Color32)color);
        }

        [Fact]
        public void S3_SheetRowsBecomeDefinitionsWithGroupsAndLegend()
        {
            var sheet = new Sheet(_header,
                new[] { "red", "Pipes, Valves", "Type = 'Pipe'", "Pipes", "2", "Piping" },
                new[] { "not a colour", "", "x" },
                new[] { "#0000FF", null, "Size > 1", "pipes", null, null, "no" },
                new[] { "#00FF00", "", "Size < 1", "Other", "", "", "" });

            ColorParserResult result = new ExcelColorFileParser(sheet).Parse();

            Assert.Equal("UPV", sheet.ActiveSheet);
            // Only the "not a colour" row is skipped.
            Assert.Equal(1, result.SkippedCount);
            Assert.Equal(3, result.ColorDefinitions.Count);
            // "pipes" matches "Pipes" regardless of case, so each group appears once, in
            // first-seen order and spelling.
            Assert.Equal(new[] { "Pipes", "Other" }, result.Groups);
            ColorDefinition first = result.ColorDefinitions[0];
            Assert.Equal(new Color32(255, 0, 0, 255), first.Color);
            Assert.Equal(new[] { "Pipes", "Valves" }, first.Aspects);
            Assert.Equal("Type = 'Pipe'", first.ConditionQuery);
            Assert.Equal(2f, first.LineWidthFactor);
            Assert.Equal("Piping", first.LegendText);
            // A null or empty legend cell shows the entry; "no" hides it.
            Assert.Equal(new[] { true, false, true }, result.ColorDefinitions.Select(d => d.LegendDisplay));
        }

        [Theory]
        [InlineData("No", false)]
        [InlineData("0", false)]
        public void LegendDisplayHidesOnlyNoAndZero(string cell, bool shown)
        {
            var sheet = new Sheet(_header, new[] { "red", "", "x", "", "", "", cell });

            Assert.Equal(shown, new ExcelColorFileParser(sheet).Parse().ColorDefinitions.Single().LegendDisplay);
        }

        [Theory]
        [InlineData("Condition", 3, 2, 0)]
        [InlineData("Filter", 3, 0, 2)]
        [InlineData("Condition", 1, 0, 0)]
        public void MissingColumnsAndHeaderOnlySheets(string conditionHeader, int rows, int definitions, int skipped)
        {
            // A "Filter" header leaves no Condition column, so both data rows are skipped; taking
            // one row leaves only the header, which yields nothing.
            var rowsOfSheet = new[] { new[] { "Color", conditionHeader }, new[] { "red", "x" }, new[] { "blue", "y" } };
            var sheet = new Sheet(rowsOfSheet.Take(rows).ToArray());

            ColorParserResult result = new ExcelColorFileParser(sheet).Parse();

            Assert.Equal(definitions, result.ColorDefinitions.Count);
            Assert.Equal(skipped, result.SkippedCount);
        }
    }
}
