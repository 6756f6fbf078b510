/*
 * Builds color definitions from a spreadsheet read through IExcelElement. Row 0 holds the headers,
 * and each later row may describe one colored condition. Parse first selects "UPV" on the element.
 * If the Color or Condition column is missing, Parse returns no definitions and counts every data
 * row. Otherwise ParseLines reads the Condition column and passes each row's Color cell to a
 * ColorParser. The optional Aspect, GroupName, Line_Width_Factor, Legend_Text and Legend_Display
 * columns are read only when present. Rows whose color fails to parse are counted and dropped.
 * Group names are collected case-insensitively for the legend.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UniversalPlantViewerShared.Utils;
using UniversalPlantViewerShared.Utils.Excel;

namespace UniversalPlantViewerShared.ColorFiles
{
    public class ExcelColorFileParser : ColorFileParser
    {
        private readonly IExcelElement _content;
        private readonly ExcelHelper _excelHelper;

        private const string _colorColumnName = "Color";
        private const string _aspectColumnName = "Aspect";
        private const string _conditionColumnName = "Condition";
        private const string _groupNameColumn = "GroupName";
        private const string _lineWidthFactorColumn = "Line_Width_Factor";
        private const string _legendTextColumn = "Legend_Text";
        private const string _legendDisplayColumn = "Legend_Display";

        public ExcelColorFileParser(IExcelElement content)
        {
            _content = content;
            _excelHelper = new ExcelHelper(_content);
        }

        public override ColorParserResult Parse()
        {
            // Must run before CellRangeRows and the column lookups, since they read from whatever
            // SetActive selected.
            _content.SetActive("UPV");
            int rowsAmount = _content.CellRangeRows;

            // Without both required columns no row can become a definition. rowsAmount - 1
            // excludes the header row, so for 21 rows the result reports 20 lines.
            if (!_excelHelper.HasColumns(_colorColumnName, _conditionColumnName))
            {
                var lineDefinitions = new List<ColorDefinition>();
                int totalLines = rowsAmount - 1;

                // Case-insensitive, so "Pumps" and "pumps" count as one legend group.
                var legendGroups = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                //When null, we use title
                legendGroups.Add("");
                return new ColorParserResult(lineDefinitions, totalLines, legendGroups);
            }
            else
            {
                return ParseLines(_content);
            }
        }

        private ColorParserResult ParseLines(IExcelElement content)
        {
            var lineDefinitions = new List<ColorDefinition>();
            int totalLines = 0;
            var legendGroups = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            int rowsAmount = content.CellRangeRows;

            // Indexes are looked up whether or not the column exists; each optional index is used
            // only when its matching contains flag is true.
            int aspectColumnIndex = _excelHelper.GetColumnIndex(_aspectColumnName);
            int conditionColumnIndex = _excelHelper.GetColumnIndex(_conditionColumnName);
            ColorParser colorParser = new ColorParser(_content, _colorColumnName);

            int groupNameColumnIndex = _excelHelper.GetColumnIndex(_groupNameColumn);
            int lineWidthFactorColumnIndex = _excelHelper.GetColumnIndex(_lineWidthFactorColumn);
            int legendTextColumnIndex = _excelHelper.GetColumnIndex(_legendTextColumn);
            int legendDisplayColumnIndex = _excelHelper.GetColumnIndex(_legendDisplayColumn);
            bool containsAspect = _excelHelper.HasColumn(_aspectColumnName);
            bool containsGroupName = _excelHelper.HasColumn(_groupNameColumn);
            bool containsLineWidthFactor = _excelHelper.HasColumn(_lineWidthFactorColumn);
            bool containsLegendText = _excelHelper.HasColumn(_legendTextColumn);
            bool containsLegendDisplay = _excelHelper.HasColumn(_legendDisplayColumn);

            // Starts at 1 to skip the header row.
            for (int rowIndex = 1; rowIndex < rowsAmount; rowIndex++)
            {
                string condition = content.GetValue(rowIndex, conditionColumnIndex);

                string aspect = null;
                if (containsAspect)
                {
                    aspect = content.GetValue(rowIndex, aspectColumnIndex);
                }
                // Aspect values are comma-separated here; when the Aspect column is missing,
                // aspect stays null.
                ParseAspects(aspect, new char[] { ',' }, out IList<string> filterKeys);

                if (!colorParser.TryParseColorFromExcel(rowIndex, out Color color))
                {
                    //@NOTE: Invalid color, ignore line
                    totalLines += 1;
                    continue;
                }

                string groupName = "";
                if (containsGroupName)
                {
                    groupName = content.GetValue(rowIndex, groupNameColumnIndex) ?? "";
                }

                float lineWidthFactor = 0f;
                if (containsLineWidthFactor)
                {
                    string lineWidthValue = content.GetValue(rowIndex, lineWidthFactorColumnIndex) ?? "";
                    // On a non-numeric value or an empty cell, TryParse leaves lineWidthFactor at
                    // 0. The parse uses the current culture's number format.
                    float.TryParse(lineWidthValue, out lineWidthFactor);
                }

                string displayText = "";
                if (containsLegendText)
                {
                    displayText = content.GetValue(rowIndex, legendTextColumnIndex) ?? "";
                }

                string showInLegendStr = "";
                if (containsLegendDisplay)
                {
                    showInLegendStr = content.GetValue(rowIndex, legendDisplayColumnIndex) ?? "";
                }
                // Hides a row only for "no" or "0", compared case-insensitively; an empty cell or
                // a missing column keeps it in the legend. For example, "NO" hides the row and
                // "yes" shows it.
                bool showInLegend = string.Compare(showInLegendStr, "no", true) != 0 && string.Compare(showInLegendStr, "0", true) != 0;

                lineDefinitions.Add(new ColorDefinition(color, filterKeys, condition, groupName, lineWidthFactor, displayText, showInLegend));
                // Rows without a GroupName still add "", so ungrouped rows form their own legend
                // group.
                legendGroups.Add(groupName);
            }

            return new ColorParserResult(lineDefinitions, totalLines, legendGroups);
        }
    }
}
