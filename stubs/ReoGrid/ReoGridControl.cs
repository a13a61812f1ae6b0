// Stand-in for unvell.ReoGrid: a grid control that loads a workbook's cell values through ExcelDataReader.
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using ExcelDataReader;

namespace unvell.ReoGrid
{
    public class ReoGridControl : Control
    {
        public List<Worksheet> Worksheets { get; } = new List<Worksheet>();

        // Reads every sheet of an .xlsx/.xls file; throws when the file cannot be read.
        public void Load(string path)
        {
            var sheets = new List<Worksheet>();
            using (var stream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = ExcelReaderFactory.CreateReader(stream))
            {
                do
                {
                    var sheet = new Worksheet();
                    while (reader.Read())
                    {
                        var row = new object[reader.FieldCount];
                        for (int i = 0; i < row.Length; i++)
                            row[i] = reader.GetValue(i);
                        sheet.Rows.Add(row);
                    }
                    sheets.Add(sheet);
                } while (reader.NextResult());
            }
            Worksheets.Clear();
            Worksheets.AddRange(sheets);
        }
    }

    public class Worksheet
    {
        internal readonly List<object[]> Rows = new List<object[]>();
        public int RowCount => Rows.Count;
        public int ColumnCount => Rows.Count == 0 ? 0 : Rows[0].Length;

        // null for a cell that holds no value.
        public Cell GetCell(int row, int col)
        {
            if (row < 0 || row >= Rows.Count || col < 0 || col >= Rows[row].Length || Rows[row][col] == null)
                return null;
            return new Cell(Rows[row][col]);
        }
    }

    public class Cell
    {
        internal Cell(object data) { Data = data; }
        public object Data { get; }
    }
}
