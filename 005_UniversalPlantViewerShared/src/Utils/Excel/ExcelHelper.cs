using System;
using System.Linq;

namespace UniversalPlantViewerShared.Utils.Excel
{
    /// <summary>
    /// Finds columns by their name in the header row (row 0) of the active sheet. The header ends
    /// at its first empty cell; names compare without case and surrounding blanks.
    /// </summary>
    public class ExcelHelper
    {
        private readonly IExcelElement _content;

        public ExcelHelper(IExcelElement content)
        {
            _content = content;
        }

        public bool HasColumns(params string[] columnNames)
        {
            return columnNames.All(HasColumn);
        }

        public bool HasColumn(string columnName)
        {
            return GetColumnIndex(columnName) >= 0;
        }

        /// <summary>
        /// The column's index, or -1 when the header has no such column.
        /// </summary>
        public int GetColumnIndex(string columnName)
        {
            for (int column = 0; ; column++)
            {
                string header = _content.GetValue(0, column)?.Trim();
                if (string.IsNullOrEmpty(header))
                {
                    return -1;
                }
                if (string.Equals(header, columnName, StringComparison.OrdinalIgnoreCase))
                {
                    return column;
                }
            }
        }
    }
}
