/*
 * Joins workbook, worksheet and range operations, and adds visibility and alert settings plus
 * creating or opening workbooks from a path, bytes or a stream.
 */
using System.IO;

namespace BellaFen.Excel
{
    public interface IExcelProvider : IWorkbook, IWorksheet, IRange
    {
        bool Visible { get; set; }
        bool DisplayAlerts { get; set; }
        
        Workbook AddWorkbook();
        Workbook Open(string filename);
        Workbook Open(byte[] fileData);
        Workbook Open(Stream fileStream);
    }
}
