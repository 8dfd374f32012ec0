using System;
using System.Data;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Xunit;

namespace BaseCode.Tests
{
    /// <summary>
    /// ExcelEx's workbook jobs on small .xls files made here with NPOI.
    /// </summary>
    public class ExcelExWorkbookTests
    {
        /// <summary>
        /// A workbook with one sheet; a null value leaves its cell empty.
        /// </summary>
        private static string Workbook(string sheetName, params object[][] rows)
        {
            HSSFWorkbook workbook = new HSSFWorkbook();
            ISheet sheet = workbook.CreateSheet(sheetName);
            for (int r = 0; r < rows.Length; r++)
            {
                IRow row = sheet.CreateRow(r);
                for (int c = 0; c < rows[r].Length; c++)
                {
                    // Doubles become numeric cells and any other non-null value is cast to string;
                    // null creates no cell, so that cell reads as empty.
                    if (rows[r][c] is double)
                    {
                        row.CreateCell(c).SetCellValue((double)rows[r][c]);
                    }
                    else if (rows[r][c] != null)
                    {
                        row.CreateCell(c).SetCellValue((string)rows[r][c]);
                    }
                }
            }
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xls");
            using (FileStream stream = File.Create(path))
            {
                workbook.Write(stream);
            }
            return path;
        }

        private static string Fruit()
        {
            // Header Name, Score and three rows, two of them apple, so a WHERE on apple matches
            // the first and third data rows.
            return Workbook("Sheet1",
                new object[] { "Name", "Score" },
                new object[] { "apple", 3.0 },
                new object[] { "pear", 5.0 },
                new object[] { "apple", 7.0 });
        }

        [Fact]
        public void ExcelToDSReadsSheet1()
        {
            DataTable table = ExcelEx.ExcelToDS(Fruit()).Tables["table1"];

            // Three rows, because the header row is not counted.
            Assert.Equal(3, table.Rows.Count);
            Assert.Equal("pear", table.Rows[1]["Name"]);
            Assert.Equal(5.0, table.Rows[1]["Score"]);
        }

        [Fact]
        public void ExcelImportDataTableReadsTheFirstSheetNamingEmptyHeadersByPosition()
        {
            // Column 1 has no header cell, so it is named F2 from its position plus one; the nut
            // row has no cell there and reads as DBNull.
            string path = Workbook("Stock",
                new object[] { "Item", null, "Count" },
                new object[] { "bolt", "M6", 40.0 },
                new object[] { "nut", null, 12.0 });

            DataTable table = ExcelEx.ExcelImportDataTable(path);

            Assert.Equal(new[] { "Item", "F2", "Count" }, new[] { table.Columns[0].ColumnName, table.Columns[1].ColumnName, table.Columns[2].ColumnName });
            Assert.Equal(2, table.Rows.Count);
            Assert.Equal("M6", table.Rows[0]["F2"]);
            Assert.Equal(DBNull.Value, table.Rows[1]["F2"]);
            Assert.Equal(12.0, table.Rows[1]["Count"]);
        }

        [Fact]
        public void UpdateExcelCellChangesTheRowsThatMatch()
        {
            string path = Fruit();

            // Both apple rows match the WHERE, so the count is 2. The value 9 is parsed as a
            // double and 'ripe' as a string, and the pear row keeps its values.
            Assert.Equal(2, ExcelEx.UpdateExcelCell(path, "SET [Score]=9, [Name]='ripe' WHERE [Name]='apple'"));

            DataTable table = ExcelEx.ExcelToDS(path).Tables[0];
            Assert.Equal(new object[] { "ripe", 9.0 }, table.Rows[0].ItemArray);
            Assert.Equal(new object[] { "pear", 5.0 }, table.Rows[1].ItemArray);
            Assert.Equal(new object[] { "ripe", 9.0 }, table.Rows[2].ItemArray);
        }

        [Fact]
        public void DSToExcelAppendsTheRowsToSheet1()
        {
            string path = Fruit();
            DataSet rows = new DataSet();
            DataTable source = rows.Tables.Add();
            source.Columns.Add("Fruit");
            // Count is int; the append writes it as a number, so it reads back as 2.0 and 4.0.
            source.Columns.Add("Count", typeof(int));
            source.Rows.Add("plum", 2);
            source.Rows.Add("fig", 4);

            ExcelEx.DSToExcel(path, rows);

            DataTable table = ExcelEx.ExcelToDS(path).Tables[0];
            Assert.Equal(5, table.Rows.Count);
            // The old rows stay in place and the new ones follow the last row, at table indexes 3
            // and 4.
            Assert.Equal(new object[] { "apple", 7.0 }, table.Rows[2].ItemArray);
            Assert.Equal(new object[] { "plum", 2.0 }, table.Rows[3].ItemArray);
            Assert.Equal(new object[] { "fig", 4.0 }, table.Rows[4].ItemArray);
        }

        [Fact]
        public void AMissingWorkbookIsReported()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xls");

            // ErrorMessage is cleared first, so each assertion proves that the call itself set it.
            ExcelEx.ErrorMessage = "";
            DataTable table = ExcelEx.ExcelImportDataTable(path);
            Assert.Empty(table.Columns);
            Assert.NotEqual("", ExcelEx.ErrorMessage);

            ExcelEx.ErrorMessage = "";
            // A missing file is expected to give -100 and a message rather than an exception,
            // while DSToExcel below is expected to throw.
            Assert.Equal(-100, ExcelEx.UpdateExcelCell(path, "SET [Score]=1"));
            Assert.NotEqual("", ExcelEx.ErrorMessage);

            DataSet rows = new DataSet();
            rows.Tables.Add().Columns.Add("Fruit");
            Assert.ThrowsAny<Exception>(() => ExcelEx.DSToExcel(path, rows));
        }
    }
}
