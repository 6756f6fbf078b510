namespace UniversalPlantViewerShared.Utils.Excel
{
    /// <summary>
    /// A spreadsheet handed in by the caller. Rows and columns count from 0; row 0 is the header.
    /// </summary>
    public interface IExcelElement
    {
        /// <summary>
        /// Makes the named sheet the one that the other members read.
        /// </summary>
        void SetActive(string sheetName);

        /// <summary>
        /// Number of used rows of the active sheet, the header included.
        /// </summary>
        int CellRangeRows { get; }

        /// <summary>
        /// The cell's text, or null for an empty cell.
        /// </summary>
        string GetValue(int row, int column);
    }
}
