/*
 * Converts between System.Drawing colours and the integer form the Excel side uses, mapping a
 * single sentinel value to and from null.
 */
using System.Drawing;

namespace BellaFen.Excel
{
    public static class ExcelColorHelper
    {
        private const int _emptyColor = -4142;

        public static Color? ConvertFromExcel(int color)
        {
            // Sentinel gives null; anything else is read as an OLE colour, e.g. 255 becomes red.
            return color == _emptyColor ? (Color?)null : ColorTranslator.FromOle(color);
        }

        public static Color? ConvertFromExcel(object color)
        {
            switch (color)
            {
                case int @int:
                    return ConvertFromExcel(@int);
                case long @long:
                    // Unchecked keeps only the low 32 bits, e.g. 0x1000000FF becomes 255.
                    return ConvertFromExcel(unchecked((int)@long));
                default:
                    // Any other type, or null, yields null.
                    return null;
            }
        }

        public static int ConvertToExcel(Color? color)
        {
            // Null maps to the sentinel, so a null round-trips.
            return color != null ?
                ColorTranslator.ToOle(((Color?)color).Value)
                : _emptyColor;
        }
    }
}
