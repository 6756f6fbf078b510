/*
 * Declares worksheet operations that take the worksheet as argument: deleting it, reaching a cell
 * or the full or used range, and reading, setting or adding names.
 */
namespace BellaFen.Excel
{
    public interface IWorksheet
    {
        void Delete(Worksheet worksheet);

        Range GetCell(Worksheet worksheet, int rowIndex, int columnIndex);

        Range GetRange(Worksheet worksheet);

        Range GetUsedRange(Worksheet worksheet);

        string GetName(Worksheet worksheet);

        void SetName(Worksheet worksheet, string name);

        void AddName(Worksheet worksheet, string name, Range cell);
    }
}
