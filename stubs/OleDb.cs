// Stands in for the Jet OLE DB provider's Excel driver (System.Data.OleDb) on other systems, where
// Mono's classes only throw NotImplementedException. It runs the SQL that ExcelEx gives over the
// sheets of an .xls workbook, which NPOI's HSSF workbook reads and writes: each worksheet is a table
// named "SheetName$" whose first row holds the column names.
using System;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace System.Data.OleDb
{
    internal static class OleDbSchemaGuid
    {
        /// <summary>
        /// The only schema that the stand-in lists: the workbook's sheets.
        /// </summary>
        public static readonly Guid Tables = Guid.NewGuid();
    }

    internal class OleDbConnection
    {
        private string path;
        private HSSFWorkbook workbook;

        /// <summary>
        /// Data Source is the workbook's path; the provider's other keys are not read.
        /// </summary>
        public OleDbConnection(string connectionString)
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder.ConnectionString = connectionString;
            path = builder["Data Source"].ToString().Trim();
        }

        public ConnectionState State
        {
            get { return workbook == null ? ConnectionState.Closed : ConnectionState.Open; }
        }

        /// <summary>
        /// Reads the whole workbook; a missing or unreadable file fails here.
        /// </summary>
        public void Open()
        {
            using (FileStream stream = File.OpenRead(path))
            {
                workbook = new HSSFWorkbook(stream);
            }
        }

        public void Close()
        {
            workbook = null;
        }

        /// <summary>
        /// One row a worksheet, in the workbook's order, with its table name in TABLE_NAME.
        /// </summary>
        public DataTable GetOleDbSchemaTable(Guid schema, object[] restrictions)
        {
            DataTable tables = new DataTable();
            tables.Columns.Add("TABLE_NAME");
            for (int i = 0; i < workbook.NumberOfSheets; i++)
            {
                tables.Rows.Add(workbook.GetSheetName(i) + "$");
            }
            return tables;
        }

        /// <summary>
        /// The rows below the header, each value as a double, string, bool or DBNull.
        /// </summary>
        internal DataTable Read(string table)
        {
            ISheet sheet = Sheet(table);
            string[] names = ColumnNames(sheet);
            DataTable result = new DataTable();
            foreach (string name in names)
            {
                result.Columns.Add(name, typeof(object));
            }
            for (int r = 1; r <= sheet.LastRowNum; r++)
            {
                IRow row = sheet.GetRow(r);
                DataRow dataRow = result.NewRow();
                for (int c = 0; c < names.Length; c++)
                {
                    dataRow[c] = row == null ? DBNull.Value : Value(row.GetCell(c));
                }
                result.Rows.Add(dataRow);
            }
            result.AcceptChanges();
            return result;
        }

        /// <summary>
        /// Sets the cells of every row whose values equal all of where's; gives the rows changed.
        /// </summary>
        internal int Update(string table, CaptureCollection setColumns, CaptureCollection setValues, CaptureCollection whereColumns, CaptureCollection whereValues)
        {
            ISheet sheet = Sheet(table);
            string[] names = ColumnNames(sheet);
            int changed = 0;
            for (int r = 1; r <= sheet.LastRowNum; r++)
            {
                IRow row = sheet.GetRow(r) ?? sheet.CreateRow(r);
                bool matches = true;
                for (int i = 0; i < whereColumns.Count; i++)
                {
                    matches = matches && Equals(Value(row.GetCell(Column(names, whereColumns[i].Value))), Literal(whereValues[i].Value));
                }
                if (matches)
                {
                    for (int i = 0; i < setColumns.Count; i++)
                    {
                        int c = Column(names, setColumns[i].Value);
                        SetValue(row.GetCell(c) ?? row.CreateCell(c), Literal(setValues[i].Value));
                    }
                    changed++;
                }
            }
            Save();
            return changed;
        }

        /// <summary>
        /// Writes the rows after the sheet's last row, each value to the column at its position.
        /// </summary>
        internal void Append(string table, DataRow[] rows)
        {
            ISheet sheet = Sheet(table);
            foreach (DataRow dataRow in rows)
            {
                IRow row = sheet.CreateRow(sheet.LastRowNum + 1);
                for (int c = 0; c < dataRow.Table.Columns.Count; c++)
                {
                    SetValue(row.CreateCell(c), dataRow[c]);
                }
            }
            Save();
        }

        private ISheet Sheet(string table)
        {
            for (int i = 0; i < workbook.NumberOfSheets; i++)
            {
                if (string.Equals(workbook.GetSheetName(i) + "$", table, StringComparison.OrdinalIgnoreCase))
                {
                    return workbook.GetSheetAt(i);
                }
            }
            throw new InvalidOperationException("The workbook " + path + " has no table '" + table + "'.");
        }

        private void Save()
        {
            using (FileStream stream = File.Create(path))
            {
                workbook.Write(stream);
            }
        }

        /// <summary>
        /// The first row's values; a column whose header cell is empty is named F1, F2 ... by its
        /// position.
        /// </summary>
        private static string[] ColumnNames(ISheet sheet)
        {
            int count = 0;
            for (int r = 0; r <= sheet.LastRowNum; r++)
            {
                IRow row = sheet.GetRow(r);
                if (row != null)
                {
                    count = Math.Max(count, (int)row.LastCellNum);
                }
            }
            IRow header = sheet.GetRow(0);
            string[] names = new string[count];
            for (int c = 0; c < count; c++)
            {
                names[c] = header == null ? "" : Convert.ToString(Value(header.GetCell(c)), CultureInfo.InvariantCulture);
                if (names[c] == "")
                {
                    names[c] = "F" + (c + 1);
                }
            }
            return names;
        }

        private static int Column(string[] names, string name)
        {
            int c = Array.FindIndex(names, n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase));
            if (c < 0)
            {
                throw new InvalidOperationException("No column [" + name + "] in the sheet.");
            }
            return c;
        }

        /// <summary>
        /// A '...' string, with '' for a quote, or a number.
        /// </summary>
        private static object Literal(string text)
        {
            if (text.StartsWith("'"))
            {
                return text.Substring(1, text.Length - 2).Replace("''", "'");
            }
            return double.Parse(text, CultureInfo.InvariantCulture);
        }

        private static object Value(ICell cell)
        {
            CellType type = cell == null ? CellType.Blank : cell.CellType;
            if (type == CellType.Formula)
            {
                type = cell.CachedFormulaResultType;
            }
            switch (type)
            {
                case CellType.Numeric:
                    return cell.NumericCellValue;
                case CellType.String:
                    return cell.StringCellValue;
                case CellType.Boolean:
                    return cell.BooleanCellValue;
                default:
                    return DBNull.Value;
            }
        }

        private static void SetValue(ICell cell, object value)
        {
            TypeCode code = Convert.GetTypeCode(value);
            if (code == TypeCode.Boolean)
            {
                cell.SetCellValue((bool)value);
            }
            else if (code >= TypeCode.SByte && code <= TypeCode.Decimal)
            {
                cell.SetCellValue(Convert.ToDouble(value));
            }
            else if (code != TypeCode.DBNull && code != TypeCode.Empty)
            {
                cell.SetCellValue(Convert.ToString(value, CultureInfo.InvariantCulture));
            }
        }
    }

    internal class OleDbCommand
    {
        private static readonly Regex Select = new Regex(@"^\s*SELECT\s+\*\s+FROM\s+\[(?<table>[^\]]+)\]\s*$", RegexOptions.IgnoreCase);
        private static readonly Regex Update = new Regex(string.Format(
            @"^\s*UPDATE\s+\[(?<table>[^\]]+)\]\s+SET\s+{0}(?:\s*,\s*{0})*(?:\s+WHERE\s+{1}(?:\s+AND\s+{1})*)?\s*$",
            Pair("set"), Pair("where")), RegexOptions.IgnoreCase);

        /// <summary>
        /// [column]=value, value being a number or a '...' string; the captures are named by prefix.
        /// </summary>
        private static string Pair(string prefix)
        {
            return @"\[(?<" + prefix + @"col>[^\]]+)\]\s*=\s*(?<" + prefix + @"val>'(?:[^']|'')*'|-?\d+(?:\.\d+)?)";
        }

        public OleDbCommand(string commandText, OleDbConnection connection)
        {
            CommandText = commandText;
            Connection = connection;
        }

        internal string CommandText { get; private set; }

        internal OleDbConnection Connection { get; private set; }

        /// <summary>
        /// Runs UPDATE [table] SET [col]=value[, ...] [WHERE [col]=value [AND ...]] and saves the
        /// workbook; gives the rows changed.
        /// </summary>
        public int ExecuteNonQuery()
        {
            Match update = Update.Match(CommandText);
            if (!update.Success)
            {
                throw new InvalidOperationException("The Excel stand-in does not run: " + CommandText);
            }
            return Connection.Update(update.Groups["table"].Value, update.Groups["setcol"].Captures, update.Groups["setval"].Captures,
                update.Groups["wherecol"].Captures, update.Groups["whereval"].Captures);
        }

        /// <summary>
        /// The table of SELECT * FROM [table].
        /// </summary>
        internal string SelectedTable()
        {
            Match select = Select.Match(CommandText);
            if (!select.Success)
            {
                throw new InvalidOperationException("The Excel stand-in does not run: " + CommandText);
            }
            return select.Groups["table"].Value;
        }
    }

    internal class OleDbDataAdapter
    {
        public OleDbDataAdapter()
        {
        }

        public OleDbDataAdapter(string selectCommandText, OleDbConnection selectConnection)
        {
            SelectCommand = new OleDbCommand(selectCommandText, selectConnection);
        }

        public OleDbDataAdapter(string selectCommandText, string selectConnectionString)
            : this(selectCommandText, new OleDbConnection(selectConnectionString))
        {
        }

        public OleDbCommand SelectCommand { get; set; }

        internal OleDbCommandBuilder Builder { get; set; }

        /// <summary>
        /// Adds the selected sheet to dataSet as srcTable; gives the rows read.
        /// </summary>
        public int Fill(DataSet dataSet, string srcTable)
        {
            DataTable table = null;
            Run(connection => table = connection.Read(SelectCommand.SelectedTable()));
            table.TableName = srcTable;
            dataSet.Tables.Add(table);
            return table.Rows.Count;
        }

        /// <summary>
        /// Appends srcTable's added rows to the selected sheet; gives the rows written.
        /// </summary>
        public int Update(DataSet dataSet, string srcTable)
        {
            DataRow[] rows = dataSet.Tables[srcTable].Select(null, null, DataViewRowState.Added);
            if (rows.Length > 0 && Builder == null)
            {
                throw new InvalidOperationException("Update needs an OleDbCommandBuilder made on the adapter to insert new rows.");
            }
            Run(connection => connection.Append(SelectCommand.SelectedTable(), rows));
            foreach (DataRow row in rows)
            {
                row.AcceptChanges();
            }
            return rows.Length;
        }

        /// <summary>
        /// Opens the connection for the call when it is closed, and closes it again after.
        /// </summary>
        private void Run(Action<OleDbConnection> action)
        {
            OleDbConnection connection = SelectCommand.Connection;
            bool closed = connection.State == ConnectionState.Closed;
            if (closed)
            {
                connection.Open();
            }
            try
            {
                action(connection);
            }
            finally
            {
                if (closed)
                {
                    connection.Close();
                }
            }
        }
    }

    /// <summary>
    /// Lets its adapter insert new rows on Update; the stand-in writes them without SQL, so the quotes
    /// are kept but not used.
    /// </summary>
    internal class OleDbCommandBuilder
    {
        public OleDbCommandBuilder(OleDbDataAdapter adapter)
        {
            adapter.Builder = this;
        }

        public string QuotePrefix { get; set; }

        public string QuoteSuffix { get; set; }
    }
}
