using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UniversalPlantViewerShared.Utils.Excel;

namespace UniversalPlantViewerShared.Utils
{
    /// <summary>
    /// Reads the colour of a colour file entry. Accepted, without case and surrounding blanks:
    /// a colour name ("red", "DarkOrange") and hex "#RGB", "#RRGGBB" or "#RRGGBBAA".
    /// </summary>
    public class ColorParser
    {
        private readonly IExcelElement _content;
        private readonly int _colorColumnIndex;

        /// <summary>
        /// Binds the parser to the colour column of the caller's active sheet.
        /// </summary>
        public ColorParser(IExcelElement content, string colorColumnName)
        {
            _content = content;
            _colorColumnIndex = new ExcelHelper(content).GetColumnIndex(colorColumnName);
        }

        /// <summary>
        /// Reads the colour cell of a row; false when the column is missing or the cell holds no colour.
        /// </summary>
        public bool TryParseColorFromExcel(int rowIndex, out Color color)
        {
            color = default;
            return _colorColumnIndex >= 0 && TryParseColor(_content.GetValue(rowIndex, _colorColumnIndex), out color);
        }

        public static bool TryParseColor(string colorString, out Color color)
        {
            color = default;
            string text = colorString?.Trim();
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }

            byte[] channels;
            if (text.StartsWith("#"))
            {
                channels = ParseHex(text.Substring(1));
            }
            else
            {
                System.Drawing.Color named = System.Drawing.Color.FromName(text);
                channels = named.IsKnownColor ? new[] { named.R, named.G, named.B, named.A } : null;
            }

            if (channels == null)
            {
                return false;
            }
            color = new Color32(channels[0], channels[1], channels[2], channels.Length > 3 ? channels[3] : (byte)255);
            return true;
        }

        private static byte[] ParseHex(string hex)
        {
            if (hex.Length == 3)
            {
                hex = string.Concat(hex.Select(digit => new string(digit, 2)));
            }
            if ((hex.Length != 6 && hex.Length != 8) || !uint.TryParse(hex, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out _))
            {
                return null;
            }
            return Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(i * 2, 2), 16)).ToArray();
        }
    }
}
