/*
 * A thin object model in which each class forwards its reads, writes and actions to an
 * IExcelProvider and keeps no cell or sheet data of its own. Control flows down a chain: Excel
 * hands out Workbooks, which asks the provider for a Workbook; each Workbook builds a Worksheets
 * collection bound to itself; worksheets yield Range objects; and each Range builds its Borders,
 * Interior, ExcelFont and Hyperlinks helpers bound to that range. ExcelType wrappers hold the
 * provider plus an opaque ReferencedObject, while ExcelSubType helpers hold the provider plus the
 * parent wrapper they act on, and pass that parent to every provider call.
 */
using System;
using System.Drawing;
using System.IO;

namespace BellaFen.Excel
{
    public class Excel
    {
        /// <summary>
        /// Static and public, so any code can set or replace it; nothing in this file assigns it,
        /// so it stays null until a caller does.
        /// </summary>
        public static Excel GlobalExcel;
        private readonly IExcelProvider _excelProvider;

        public Excel(IExcelProvider excelProvider)
        {
            _excelProvider = excelProvider;
        }

        public bool Visible
        {
            get
            {
                return _excelProvider.Visible;
            }
            set
            {
                _excelProvider.Visible = value;
            }
        }
        public bool DisplayAlerts
        {
            get
            {
                return _excelProvider.DisplayAlerts;
            }
            set
            {
                _excelProvider.DisplayAlerts = value;
            }
        }
        public Workbooks Workbooks
        {
            get
            {
                // A fresh wrapper on every read; it holds only the provider, so separate instances
                // behave the same.
                return new Workbooks(_excelProvider);
            }
        }
    }

    public sealed class Workbooks
    {
        private readonly IExcelProvider _excelProvider;

        public Workbooks(IExcelProvider excelProvider) { this._excelProvider = excelProvider; }

        public Workbook Add()
        {
            return _excelProvider.AddWorkbook();
        }

        /// <summary>
        /// The three Open overloads differ only in source type; how a path, byte array or stream
        /// becomes a Workbook is left to the provider.
        /// </summary>
        public Workbook Open(String fileName)
        {
            return _excelProvider.Open(fileName);
        }

        public Workbook Open(Byte[] fileData)
        {
            return _excelProvider.Open(fileData);
        }

        public Workbook Open(Stream fileStream)
        {
            return _excelProvider.Open(fileStream);
        }
    }


    public sealed class Workbook : ExcelType
    {
        public readonly Worksheets Worksheets;

        public Workbook(IExcelProvider excelProvider, object referencedObject) : base(excelProvider, referencedObject)
        {
            // Created once per workbook and bound to this instance, so later counts and lookups
            // address this workbook.
            this.Worksheets = new Worksheets(excelProvider, this);
        }

        public void Close()
        {
            ExcelProvider.Close(this);
        }

        public void SaveAs(String filename, FileFormat fileformat)
        {
            ExcelProvider.SaveAs(this, filename, fileformat);
        }
    }

    public sealed class Worksheets : ExcelSubType<Workbook>
    {
        public Worksheets(IExcelProvider excelProvider, Workbook workbook) : base(excelProvider, workbook) { }

        public int Count
        {
            get
            {
                // Not cached: every read is a new provider call, so the value follows sheets added
                // or deleted in between.
                return ExcelProvider.GetWorksheetsCount(Parent);
            }
        }

        public Worksheet this[Int32 index]
        {
            get
            {
                // Indexing is 1-based: with Count 3, indexes 1 to 3 pass, while 0 or 4 throw.
                // Count is queried again on each access.
                if (index < 1 || index > Count)
                {
                    throw new ArgumentOutOfRangeException();
                }

                return ExcelProvider.GetWorksheet(Parent, index);
            }
        }

        public Worksheet this[String name]
        {
            get
            {
                // Linear search in index order that returns the first sheet whose name matches by
                // case-sensitive string equality, or null if none does; each step re-reads Count
                // in the loop test and again in the indexer, so a search costs several provider
                // calls per sheet.
                for (int i = 1; i <= Count; i++)
                {
                    Worksheet worksheet = this[i];

                    if (worksheet.Name == name)
                    {
                        return worksheet;
                    }
                }

                return null;
            }
        }

        public Worksheet Add()
        {
            return ExcelProvider.AddWorksheet(Parent);
        }
    }

    public sealed class Worksheet : ExcelType
    {
        /// <summary>
        /// Bound once to this worksheet; names added through it go to this sheet.
        /// </summary>
        public readonly Names Names;
        public string Name
        {
            get
            {
                return ExcelProvider.GetName(this);
            }
            set
            {
                ExcelProvider.SetName(this, value);
            }
        }

        public Range this[Int32 rowIndex, Int32 columnIndex]
        {
            get
            {
                // Row and column are passed on without any check here; the provider decides what
                // is valid.
                return ExcelProvider.GetCell(this, rowIndex, columnIndex);
            }
        }

        public Range Range
        {
            get
            {
                return ExcelProvider.GetRange(this);
            }
        }

        public Range UsedRange
        {
            get
            {
                return ExcelProvider.GetUsedRange(this);
            }
        }

        public Worksheet(IExcelProvider excelProvider, object referencedObject) : base(excelProvider, referencedObject)
        {
            this.Names = new Names(excelProvider, this);
        }

        public void Delete()
        {
            ExcelProvider.Delete(this);
        }
    }

    public sealed class Range : ExcelType
    {
        public readonly Borders Borders;
        public readonly Interior Interior;
        public readonly ExcelFont Font;
        public readonly Hyperlinks Hyperlinks;
        /// <summary>
        /// Addresses a cell relative to this range rather than to the sheet.
        /// </summary>
        public Range this[Int32 rowIndex, Int32 columnIndex]
        {
            get
            {
                return ExcelProvider.GetRange(this, rowIndex, columnIndex);
            }
        }

        public Range this[Int32 upperRow, Int32 leftCell, Int32 lowerRow, Int32 rightCell]
        {
            get
            {
                // Bounds go to the provider in the order upper row, left column, lower row, right
                // column.
                return ExcelProvider.GetRange(this, upperRow, leftCell, lowerRow, rightCell);
            }
        }

        public Range(IExcelProvider excelProvider, object referencedObject) : base(excelProvider, referencedObject)
        {
            // Each helper is created once per Range and bound to this instance, so styling through
            // them affects only the cells of this range.
            this.Borders = new Borders(excelProvider, this);
            this.Interior = new Interior(excelProvider, this);
            this.Font = new ExcelFont(excelProvider, this);
            this.Hyperlinks = new Hyperlinks(excelProvider, this);
        }

        public Range Find(String what, XlSearchOrder searchOrder, XlSearchDirection searchDirection)
        {
            // Whatever the provider returns is passed straight back; no result handling is done
            // here.
            return ExcelProvider.Find(this, what, searchOrder, searchDirection);
        }

        public void AutoFit()
        {
            ExcelProvider.AutoFit(this);
        }

        public void AddComment(String comment)
        {
            ExcelProvider.AddComment(this, comment);
        }

        /// <summary>
        /// Value and Value2 use separate provider calls; any difference between them is defined by
        /// the provider.
        /// </summary>
        public object Value
        {
            get
            {
                return ExcelProvider.GetValue(this);
            }
            set
            {
                ExcelProvider.SetValue(this, value);
            }
        }

        public object Value2
        {
            get
            {
                return ExcelProvider.GetValue2(this);
            }
            set
            {
                ExcelProvider.SetValue2(this, value);
            }
        }

        /// <summary>
        /// Formula, NumberFormat and Orientation are write-only here: there is no getter, so
        /// reading them back needs the provider directly.
        /// </summary>
        public string Formula
        {
            set
            {
                ExcelProvider.SetFormula(this, value);
            }
        }

        public string NumberFormat
        {
            set
            {
                ExcelProvider.SetNumberFormat(this, value);
            }
        }

        public int Orientation
        {
            set
            {
                ExcelProvider.SetOrientation(this, value);
            }
        }

        public int Row
        {
            get
            {
                return ExcelProvider.GetRow(this);
            }
        }

        public int Column
        {
            get
            {
                return ExcelProvider.GetColumn(this);
            }
        }

        public Range EntireColumn
        {
            get
            {
                return ExcelProvider.GetEntireColumn(this);
            }
        }

        public Range EntireRow
        {
            get
            {
                return ExcelProvider.GetEntireRow(this);
            }
        }

        public Range Rows
        {
            get
            {
                return ExcelProvider.GetRows(this);
            }
        }

        public Range Columns
        {
            get
            {
                return ExcelProvider.GetColumns(this);
            }
        }

        public int Count
        {
            get
            {
                return ExcelProvider.GetCount(this);
            }
        }
    }

    public sealed class Names : ExcelSubType<Worksheet>
    {
        /// <summary>
        /// The internal constructor means only this assembly creates it, through the owning
        /// Worksheet.
        /// </summary>
        internal Names(IExcelProvider excelProvider, Worksheet worksheet) : base(excelProvider, worksheet) { }

        public void Add(String name, Range cell)
        {
            ExcelProvider.AddName(Parent, name, cell);
        }
    }

    public sealed class ExcelFont : ExcelSubType<Range>
    {
        internal ExcelFont(IExcelProvider excelProvider, Range range) : base(excelProvider, range) { }

        public Boolean Bold
        {
            set
            {
                ExcelProvider.SetFontBold(Parent, value);
            }
        }
    }

    public sealed class Borders : ExcelSubType<Range>
    {
        internal Borders(IExcelProvider excelProvider, Range range) : base(excelProvider, range) { }

        public Color? Color
        {
            set
            {
                // Null is passed to the provider as-is, leaving the meaning of "no colour" to it.
                ExcelProvider.SetBordersColor(Parent, value);
            }
        }
    }

    public sealed class Interior : ExcelSubType<Range>
    {
        internal Interior(IExcelProvider excelProvider, Range range) : base(excelProvider, range) { }

        public Color? Color
        {
            get
            {
                // The getter is nullable as well, so callers must handle a range with no interior
                // colour.
                return ExcelProvider.GetInteriorColor(Parent);
            }
            set
            {
                ExcelProvider.SetInteriorColor(Parent, value);
            }
        }
    }
    
    public sealed class Hyperlinks : ExcelSubType<Range>
    {
        internal Hyperlinks(IExcelProvider excelProvider, Range range) : base(excelProvider, range) { }

        public void Add(Range anchor, String address, String subAddress, String screenTip, String textToDisplay)
        {
            // The owning range and the anchor are passed separately, so the anchor need not be the
            // range this collection belongs to.
            ExcelProvider.AddHyperlink(Parent, anchor, address, subAddress, screenTip, textToDisplay);
        }
    }
    
    /// <summary>
    /// ReferencedObject is an opaque handle and is public, so code that receives a wrapper, such as
    /// the provider, can read it.
    /// </summary>
    public abstract class ExcelType
    {
        public readonly object ReferencedObject;
        protected readonly IExcelProvider ExcelProvider;

        protected ExcelType(IExcelProvider excelProvider, object referencedObject)
        {
            ExcelProvider = excelProvider;
            ReferencedObject = referencedObject;
        }
    }

    /// <summary>
    /// Sub-objects have no handle of their own; every call is addressed through Parent.
    /// </summary>
    public abstract class ExcelSubType<TParent>
    {
        protected readonly IExcelProvider ExcelProvider;
        protected readonly TParent Parent;

        protected ExcelSubType(IExcelProvider excelProvider, TParent parent)
        {
            ExcelProvider = excelProvider;
            Parent = parent;
        }
    }
}
