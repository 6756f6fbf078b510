/*
 * Parses a plain-text color file in which each non-blank line holds a color, optional aspects and
 * a condition. The color part comes before a '|' separator, or before '?' when the line has no
 * '|', and the condition follows it. Lines that don't split into exactly two parts, or whose color
 * fails TryParseColor, are counted and dropped. Every definition gets an empty group name, a width
 * factor of 0, no legend text, and is shown in the legend, so the only legend group is "".
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UniversalPlantViewerShared.Utils;

namespace UniversalPlantViewerShared.ColorFiles
{
    public class TextColorFileParser : ColorFileParser
    {
        private readonly string _content;

        public TextColorFileParser(string content)
        {
            _content = content;
        }

        public override ColorParserResult Parse()
        {
            // totalLines here is the count of skipped lines that GetValidLines reports through its
            // out parameter.
            var lines = _content.SplitLines().ToList();
            var lineDefinitions = GetValidLines(lines, out int totalLines);

            var legendGroups = new List<string>();
            //When null, we use title
            legendGroups.Add("");
            return new ColorParserResult(lineDefinitions, totalLines, legendGroups);
        }

        private IList<ColorDefinition> GetValidLines(IEnumerable<string> allLines, out int skippedCount)
        {
            skippedCount = 0;
            var aspectsDefinitions = new List<ColorDefinition>();
            // Blank and whitespace-only lines are ignored without being counted as skipped.
            foreach (string line in allLines.Where(l => l != null && l.Trim().Length > 0))
            {
                // A line containing both '|' and '?' splits on '|'. Two '|' characters give three
                // parts, so the line is skipped.
                char splitChar = '?';
                if (line.Contains('|'))
                    splitChar = '|';

                var parts = line.Split(splitChar);
                if (parts.Length != 2)
                {
                    skippedCount++;
                    continue;
                }
                string colorStr = null, aspectStr = null;
                // Splits only at the first ';'. For "C;A;B|X" the color text is "C", the aspects
                // are "A;B" and the condition is "X".
                var colorParts = parts[0].Split(new char[] { ';' }, 2);
                colorStr = colorParts[0];
                if (colorParts.Length > 1) {
                    aspectStr = colorParts[1];
                }

                if (!TryParseColor(colorStr, out Color color))
                {
                    skippedCount++;
                    continue;
                }

                //If we have aspects, we read by ';', otherwise empty array
                ParseAspects(aspectStr, new char[] { ';' }, out IList<string> filterKeys);

                string conditionStr = parts[1];

                aspectsDefinitions.Add(new ColorDefinition(color, filterKeys, conditionStr, "", 0f, "", true));
            }

            return aspectsDefinitions;
        }
    }
}
