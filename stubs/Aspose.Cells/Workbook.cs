// Stand-in for the paid Aspose.Cells library: only the members that src/ExcelOperate.cs calls.
// The cells are kept in memory; reading and writing the .xls / .xlsx file is handed to NPOI.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace Aspose.Cells
{
    public enum SaveFormat
    {
        Excel97To2003,
        Xlsx
    }

    public class Style
    {
        /// <summary>The number format of the cell, such as "0.00".</summary>
        public string Custom { get; set; }
    }

    public class Cell
    {
        internal object Value;
        internal Style Style;

        public void PutValue(object value)
        {
            Value = value;
        }

        public void SetStyle(Style style)
        {
            Style = style;
        }

        public string StringValue
        {
            get { return Value == null ? "" : Value.ToString(); }
        }
    }

    public class Row
    {
        private readonly Cells cells;
        private readonly int row;

        internal Row(Cells cells, int row)
        {
            this.cells = cells;
            this.row = row;
        }

        public Cell this[int column]
        {
            get { return cells[row, column]; }
        }
    }

    public class RowCollection
    {
        private readonly Cells cells;

        internal RowCollection(Cells cells)
        {
            this.cells = cells;
        }

        public Row this[int row]
        {
            get { return new Row(cells, row); }
        }
    }

    public class Cells
    {
        internal readonly SortedDictionary<long, Cell> Items = new SortedDictionary<long, Cell>();

        public Cell this[int row, int column]
        {
            get
            {
                long key = ((long)row << 16) | (uint)column;
                Cell cell;
                if (!Items.TryGetValue(key, out cell))
                {
                    cell = new Cell();
                    Items.Add(key, cell);
                }
                return cell;
            }
        }

        public RowCollection Rows
        {
            get { return new RowCollection(this); }
        }

        /// <summary>The index of the last row that holds a value, -1 when none does.</summary>
        public int MaxDataRow
        {
            get
            {
                int max = -1;
                foreach (KeyValuePair<long, Cell> item in Items)
                {
                    if (item.Value.Value != null && (int)(item.Key >> 16) > max)
                    {
                        max = (int)(item.Key >> 16);
                    }
                }
                return max;
            }
        }

        /// <summary>The index of the last column that holds a value, -1 when none does.</summary>
        public int MaxColumn
        {
            get
            {
                int max = -1;
                foreach (KeyValuePair<long, Cell> item in Items)
                {
                    if (item.Value.Value != null && (int)(item.Key & 0xFFFF) > max)
                    {
                        max = (int)(item.Key & 0xFFFF);
                    }
                }
                return max;
            }
        }
    }

    public class Worksheet
    {
        public string Name { get; private set; }
        public Cells Cells { get; private set; }

        internal Worksheet(string name)
        {
            Name = name;
            Cells = new Cells();
        }
    }

    public class WorksheetCollection : IEnumerable<Worksheet>
    {
        private readonly List<Worksheet> sheets = new List<Worksheet>();

        public Worksheet this[int index]
        {
            get { return sheets[index]; }
        }

        public int Count
        {
            get { return sheets.Count; }
        }

        public Worksheet Add(string name)
        {
            Worksheet sheet = new Worksheet(name);
            sheets.Add(sheet);
            return sheet;
        }

        public void Clear()
        {
            sheets.Clear();
        }

        public IEnumerator<Worksheet> GetEnumerator()
        {
            return sheets.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class Workbook
    {
        public WorksheetCollection Worksheets { get; private set; }

        /// <summary>A new workbook with one empty sheet.</summary>
        public Workbook()
        {
            Worksheets = new WorksheetCollection();
            Worksheets.Add("Sheet1");
        }

        /// <summary>Reads every sheet of the file; its values come back as text and numbers.</summary>
        public Workbook(string fileName)
        {
            Worksheets = new WorksheetCollection();
            using (IWorkbook book = WorkbookFactory.Create(fileName, null, true))
            {
                DataFormatter formatter = new DataFormatter();
                for (int s = 0; s < book.NumberOfSheets; s++)
                {
                    ISheet source = book.GetSheetAt(s);
                    Worksheet sheet = Worksheets.Add(source.SheetName);
                    foreach (IRow row in source)
                    {
                        foreach (ICell cell in row)
                        {
                            sheet.Cells[cell.RowIndex, cell.ColumnIndex].PutValue(formatter.FormatCellValue(cell));
                        }
                    }
                }
            }
        }

        /// <summary>Saves in the Excel 97-2003 format.</summary>
        public void Save(string fileName)
        {
            Save(fileName, SaveFormat.Excel97To2003);
        }

        public void Save(string fileName, SaveFormat format)
        {
            IWorkbook book = format == SaveFormat.Xlsx ? (IWorkbook)new XSSFWorkbook() : new HSSFWorkbook();
            Dictionary<string, ICellStyle> styles = new Dictionary<string, ICellStyle>();
            foreach (Worksheet sheet in Worksheets)
            {
                ISheet target = book.CreateSheet(sheet.Name);
                foreach (KeyValuePair<long, Cell> item in sheet.Cells.Items)
                {
                    int r = (int)(item.Key >> 16);
                    IRow row = target.GetRow(r) ?? target.CreateRow(r);
                    ICell cell = row.CreateCell((int)(item.Key & 0xFFFF));
                    object value = item.Value.Value;
                    if (value is string || value == null)
                    {
                        cell.SetCellValue((string)value);
                    }
                    else if (value is System.IConvertible && !(value is bool) && !(value is System.DateTime) && !(value is char))
                    {
                        cell.SetCellValue(System.Convert.ToDouble(value));
                    }
                    else
                    {
                        cell.SetCellValue(value.ToString());
                    }
                    Style style = item.Value.Style;
                    if (style != null && !string.IsNullOrEmpty(style.Custom))
                    {
                        ICellStyle cellStyle;
                        if (!styles.TryGetValue(style.Custom, out cellStyle))
                        {
                            cellStyle = book.CreateCellStyle();
                            cellStyle.DataFormat = book.CreateDataFormat().GetFormat(style.Custom);
                            styles.Add(style.Custom, cellStyle);
                        }
                        cell.CellStyle = cellStyle;
                    }
                }
            }
            using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                book.Write(stream);
            }
        }
    }
}
