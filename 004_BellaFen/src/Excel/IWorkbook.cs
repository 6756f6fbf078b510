/*
 * Declares workbook operations that take the workbook as argument: saving in a chosen file format,
 * closing, and counting, adding or fetching worksheets.
 */
namespace BellaFen.Excel
{
    public interface IWorkbook
    {
        void SaveAs(Workbook workbook, string fileName, FileFormat format);
        void Close(Workbook workbook);
        int GetWorksheetsCount(Workbook workbook);
        Worksheet AddWorksheet(Workbook workbook);
        Worksheet GetWorksheet(Workbook workbook, int index);
    }

    public enum FileFormat
    {
        Xls = -4143,
        Xlsx = 51,
    }
}
