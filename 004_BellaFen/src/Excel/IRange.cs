/*
 * Declares range operations as methods that take the target Range as their first argument. They
 * cover locating cells, rows and columns, reading and writing values and formulas, searching with
 * Find, and setting formats, comments, hyperlinks and colours.
 */
using System.Drawing;

namespace BellaFen.Excel
{
    public interface IRange
    {
        Range GetRange(Range range, int rowIndex, int columnIndex);
        /// <summary>
        /// Selects a block within range, bounded by the given upper and lower rows and left and
        /// right columns.
        /// </summary>
        Range GetRange(Range range, int upperRow, int leftCell, int lowerRow, int rightCell);
        int GetRow(Range range);
        int GetColumn(Range range);
        Range GetEntireColumn(Range range);
        object GetValue(Range range);
        void SetValue(Range range, object value);
        object GetValue2(Range range);
        void SetValue2(Range range, object value);
        Range Find(Range range, string what, XlSearchOrder searchOrder, XlSearchDirection searchDirection);
        void AutoFit(Range range);
        void AddComment(Range range, string comment);
        void SetFormula(Range range, string formula);
        void SetNumberFormat(Range range, string format);
        void SetOrientation(Range range, int orientation);
        void SetFontBold(Range range, bool bold);
        void AddHyperlink(Range range, Range anchor, string address, string subAddress, string screenTip, string textToDisplay);
        /// <summary>
        /// Colours are nullable, so null can be passed here and returned by GetInteriorColor.
        /// </summary>
        void SetInteriorColor(Range range, Color? color);
        Color? GetInteriorColor(Range range);
        void SetBordersColor(Range range, Color? color);
        Range GetEntireRow(Range range);
        Range GetRows(Range range);
        Range GetColumns(Range range);
        int GetCount(Range range);
    }

    public enum XlSearchDirection
    {
        XlNext,
        XlPrevious
    }

    public enum XlSearchOrder
    {
        XlByRows,
        XlByColumns
    }
}
