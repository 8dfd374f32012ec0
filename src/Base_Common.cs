/*
 * Groups small static helpers used elsewhere in the program: per-character string splitting, left
 * padding and right-hand truncation, and single-character ASCII conversion; conversion between
 * milliseconds and an h:mm:ss string; Excel workbook import, update and append through the Jet OLE
 * DB provider, plus streaming a DataGrid to the HTTP response as an .xls download; reading the
 * title, version and other attributes of an assembly; and naming the running Windows version from
 * Environment.OSVersion. The classes do not call each other. ExcelEx.ErrorMessage is a static
 * field shared by every caller, so it must be read right after the call it belongs to.
 * AssemblyEx.ThirdExE is also static, and it decides which assembly every AssemblyEx getter reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;
using System.Text;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Management;
using System.Data.OleDb;
using Microsoft.Win32;
using System.Web.SessionState;

namespace BaseCode
{
    public class StringEx
    {
        /// <summary>
        /// Returns one string per UTF-16 char of src, in order, so an empty string gives an empty
        /// list and a null src throws on src.Length.
        /// </summary>
        public static ArrayList split(string src)
        {
            ArrayList sAr = new ArrayList();
            for (int i = 0; i < src.Length; i += 1)
            {
                sAr.Add(src.Substring(i, 1));
            }
            return sAr;
        }
        /// <summary>
        /// Same per-char split as split, returned as a typed List&lt;string&gt; instead of an
        /// ArrayList.
        /// </summary>
        public static List<string> SplitToList(string src)
        {
            List<string> sAr = new List<string>();
            for (int i = 0; i < src.Length; i += 1)
            {
                sAr.Add(src.Substring(i, 1));
            }
            return sAr;
        }
        /// <summary>
        /// Keeps only the last i_len characters, for example ("abcdef", 3) gives "def". A string no
        /// longer than i_len comes back unchanged, and a negative i_len makes Substring throw.
        /// </summary>
        public static string Sub_String(string s_src, int i_len)
        {
            if (s_src.Length > i_len)
            {
                s_src = s_src.Substring(s_src.Length - i_len, i_len);
            }
            return s_src;
        }
        /// <summary>
        /// Left-pads by prepending s_add once per missing character, so ("7", 3, "0") gives "007".
        /// With a multi-character s_add the result grows past i_len: ("7", 3, "ab") gives "abab7".
        /// Inputs already at or over i_len are returned as they are and are never truncated.
        /// </summary>
        public static string String_Add(string s_src, int i_len, string s_add)
        {
            string getStr = s_src;
            if (s_src.Length < i_len)
            {
                for (int i = 0; i < (i_len - s_src.Length); i++)
                {
                    getStr = s_add + getStr;
                }
            }
            return getStr;
        }
        /// <summary>
        /// 将字符转换成ASCII代码
        /// </summary>
        /// <param name="character">待转换字符, 限定一个字符</param>
        /// <returns>ASCII码</returns>
        public static int CharToAscii(string character)
        {
            // Anything other than exactly one char returns -1. ASCIIEncoding replaces a non-ASCII
            // char with '?', so such input yields 63, not its code point.
            if (character.Length == 1)
            {
                System.Text.ASCIIEncoding asciiEncoding = new System.Text.ASCIIEncoding();
                int intAsciiCode = asciiEncoding.GetBytes(character)[0];
                return intAsciiCode;
            }
            else
            {
                return -1;
            }
        }
        /// <summary>
        /// 将ASCII代码转换成字符
        /// </summary>
        /// <param name="asciiCode">ASCII码</param>
        /// <returns>字符</returns>
        public static string AsciiToChar(int asciiCode)
        {
            // The accepted range is 0 to 255, but ASCIIEncoding decodes bytes above 127 as "?", so
            // only 0 to 127 round-trip; values outside 0 to 255 return an empty string.
            if (asciiCode >= 0 && asciiCode <= 255)
            {
                System.Text.ASCIIEncoding asciiEncoding = new System.Text.ASCIIEncoding();
                byte[] byteArray = new byte[] { (byte)asciiCode };
                string strCharacter = asciiEncoding.GetString(byteArray);
                return (strCharacter);
            }
            else
            {
                return ("");
            }
        }
    }

    public class FormatTimeEx
    {
        /// <summary>        
        /// 将毫秒数格式化成hh:mm:ss的形式        
        /// </summary>        
        /// <param name="timeVal">用于格式化的double值，一般为毫秒数</param>        
        /// <returns></returns>     
        public static string FormatTime(double timeVal)
        {
            string m_strTime = "";

            try
            {
                string szHour = "";
                string szMinute = "";
                string szSecond = "";

                // Converts to seconds and rounds to whole seconds with Math.Round's default
                // midpoint-to-even rule: 1500 ms becomes 2 s and 2500 ms also becomes 2 s. From
                // here nMinute holds total seconds, then total minutes, then total hours as the
                // remainders are peeled off.
                double nSecond = timeVal / 1000;
                double nMinute = Math.Round(nSecond);   //不使用这代码，带小数点不是整数

                // Example: 3725400 ms becomes 3725 s, so the remainder 5 gives "05", the minutes
                // are (3725-5)/60 = 62, 62 % 60 = 2 gives "02", and the hours are (62-2)/60 = 1,
                // giving "1:02:05".
                double Remainder = (nMinute % 60); //余秒
                if (Remainder < 10)
                    szSecond = "0" + Remainder;
                else
                    szSecond = Remainder.ToString();

                nMinute = (nMinute - Remainder) / 60;

                Remainder = (nMinute % 60);  //余分
                if (Remainder < 10)
                    szMinute = "0" + Remainder;
                else
                    szMinute = Remainder.ToString();

                nMinute = (nMinute - Remainder) / 60;

                // Hours are zero-padded only when they are zero ("00"). Any positive hour count is
                // written as is, so 1 hour gives "1" and 100 hours gives "100".
                if (nMinute > 0)
                    szHour = nMinute.ToString();
                else
                    szHour = "0" + nMinute.ToString();
                
                m_strTime = szHour + ":" + szMinute + ":" + szSecond;

                return m_strTime;
            }
            catch (Exception)
            {
                return m_strTime;
            }

        }

        /// <summary>        
        /// 将hh:mm:ss形式的字符串转换成毫秒数        
        /// </summary>        
        /// <param name="timeVal">hh:mm:ss形式的时间字符串</param>        
        /// <returns></returns>     
        public static int FormTime(string timeVal)
        {
            int m_itime = 0;

            try
            {
                // RemoveEmptyEntries drops empty fields, so "1::5" leaves only two parts and
                // str[2] throws. That failure, like a non-numeric field, is caught and returns 0,
                // the same value as "00:00:00". Parts after the third are ignored.
                string[] str = timeVal.Split(new char[]{':'},StringSplitOptions.RemoveEmptyEntries);

                // Example: "01:02:05" gives 1*3600 + 2*60 + 5 = 3725 seconds, then 3725000 ms.
                // Above about 596 hours the multiplication by 1000 exceeds the int range.
                m_itime = int.Parse(str[0]) * 60 * 60 + int.Parse(str[1]) * 60 + int.Parse(str[2]);

                m_itime *= 1000;

                return m_itime;
            }
            catch (Exception)
            {
                return m_itime;
            }
        }
    }

    /// <summary>
    /// All working members are static and use the Jet 4.0 provider with Excel 8.0, that is, .xls
    /// workbooks. ErrorMessage is assigned only in the catch blocks of ExcelImportDataTable and
    /// UpdateExcelCell and is never cleared, so it holds the most recent failure, not the outcome
    /// of the latest call.
    /// </summary>
    public class ExcelEx
    {
        /// <summary>
        /// 错误信息记录
        /// </summary>
        public static string ErrorMessage = string.Empty;

        private DataView dv;
        /// <summary>
        /// 设置DV
        /// </summary>
        public DataView DV
        {
            set { dv = value; }
        }

        private string title;
        /// <summary>
        /// 获取或设置报表标题
        /// </summary>
        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        private string outFilePath;
        /// <summary>
        /// 获取或设置文件输出保存绝对路径
        /// 例如: c:/test/test.txt
        /// </summary>
        public string OutFilePath
        {
            get { return outFilePath; }
            set { outFilePath = value; }
        }


        private string inputFilePath;
        /// <summary>
        /// 获取或设置文件从哪里读取
        /// 例如: c:/test/test.txt
        /// </summary>
        public string InputFilePath
        {
            get { return inputFilePath; }
            set { inputFilePath = value; }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public ExcelEx()
        {
        }

        /// <summary>
        /// 导出Excel文件
        /// </summary>
        /// <param name="_this"></param>
        /// <param name="dg"></param>
        /// <param name="name"></param>
        public static void OutExcel(Page _this, DataGrid dg, string name)
        {
            // The charset depends on row count: a grid with more than one item is sent as UTF-8,
            // otherwise as GB2312. Charset and ContentEncoding use the same name, so the declared
            // and actual encodings match.
            name = "attachment;filename=" + name + ".xls";
            string CONTENT_TYPE = "application/ms-excel";
            string CharSet;
            if (dg.Items.Count > 1)
                CharSet = "UTF-8";
            else
                CharSet = "GB2312";

            // RenderControl writes nothing for an invisible control, so the grid is forced visible
            // before rendering.
            dg.Visible = true;
            // Clearing drops anything already buffered for the page, so the body holds only the
            // grid markup.
            _this.Response.Clear();
            _this.Response.BufferOutput = true;
            _this.Response.Charset = CharSet;
            _this.Response.AppendHeader("Content-Disposition", name);
            _this.Response.ContentEncoding = System.Text.Encoding.GetEncoding(CharSet);
            _this.Response.ContentType = CONTENT_TYPE;
            dg.EnableViewState = false;
            System.IO.StringWriter objStringWriter = new System.IO.StringWriter();
            HtmlTextWriter objHtmlWriter = new HtmlTextWriter(objStringWriter);
            // The body is the grid's rendered HTML table, not a binary workbook; only the .xls
            // file name and the content type present it as a spreadsheet.
            dg.RenderControl(objHtmlWriter);
            _this.Response.Write(objStringWriter.ToString());
            // Response.End ends the request by throwing ThreadAbortException in ASP.NET, so no
            // caller code after OutExcel runs.
            _this.Response.End();
        }

        /// <summary>
        /// 根据excel路径得到一个dataset
        /// </summary> 
        /// <param name="Path">Excel的绝对路径</param>
        /// <returns>得到的结果集</returns>
        public static DataSet ExcelToDS(string Path)
        {
            // Reads only the sheet named sheet1 into a table called "table1". With no HDR setting,
            // Jet's default treats the first row as column names. Exceptions propagate to the
            // caller.
            string strConn = "Provider=Microsoft.Jet.OLEDB.4.0;" + "Data Source=" + Path + ";" + "Extended Properties=Excel 8.0;";
            OleDbConnection myConn = new OleDbConnection(strConn);
            myConn.Open();
            string strCom = "";
            OleDbDataAdapter myAdapter = null;
            DataSet ds = null;
            strCom = "select * from [sheet1$]";
            myAdapter = new OleDbDataAdapter(strCom, strConn);
            ds = new System.Data.DataSet();
            myAdapter.Fill(ds, "table1");
            myConn.Close();

            return ds;
        }


        /// <summary>
        /// Excel导入DataTable
        /// </summary>
        /// <param name="pFilePath">待导入的Excel文件绝对路径</param>
        /// <returns></returns>
        public static DataTable ExcelImportDataTable(string pFilePath){
            DataSet sd=new DataSet();
            DataTable returnTable = new DataTable();

            OleDbConnection ExcelConn = null;
            try {
                // Unlike ExcelToDS, the sheet name is not fixed here; it is discovered from the
                // schema below.
                String connection = @"Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + pFilePath + @";Extended Properties=""Excel 8.0;""";
                ExcelConn = new OleDbConnection(connection);
                ExcelConn.Open();
                if (ExcelConn.State == ConnectionState.Open)
                {
                    DataTable dtSheetName = new DataTable();
                    //Get Sheets
                    dtSheetName =ExcelConn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);
                    // The Tables schema lists sheets and named ranges in the provider's order,
                    // which need not match the workbook's tab order, so row 0 is not necessarily
                    // the leftmost sheet.
                    if (dtSheetName.Rows.Count > 0)
                    {
                        // TABLE_NAME already carries the sheet suffix (such as Sheet1$), so it is
                        // wrapped in brackets and used directly as the table in the query.
                        string strTableName=dtSheetName.Rows[0]["TABLE_NAME"].ToString();
                        OleDbCommand SheetCommand = new OleDbCommand("SELECT * FROM [" + strTableName + "]", ExcelConn);
                        OleDbDataAdapter SheetAdapter = new OleDbDataAdapter();
                        SheetAdapter.SelectCommand = SheetCommand;
                        SheetAdapter.Fill(sd,"XLSData");
                        ExcelConn.Close();

                        // When the workbook has no sheets, or on any exception, the caller gets an
                        // empty DataTable. Only the exception case also sets ErrorMessage.
                        if (sd.Tables.Count > 0) { returnTable = sd.Tables[0]; }
                    }
                }
                return returnTable;
            } catch (Exception err) {
                ErrorMessage = err.Message;
                return returnTable;
            } finally {
                // The finally block runs after both returns. Closing an already closed
                // OleDbConnection is allowed, so the earlier Close calls do no harm.
                if (ExcelConn != null) { ExcelConn.Close(); }
            }
        }

        /// <summary>
        /// Excel单元格数据填写
        /// </summary>
        /// <param name="pFilePath">待操作的Excel文件绝对路径</param>
        /// <param name="s_SQL_SetAndWhere">"SET [F1]=1 WHERE . ."</param>
        public static int UpdateExcelCell(string pFilePath, string s_SQL_SetAndWhere)
        {
            string strComm = "";


            // Return codes: the rows affected by the UPDATE; -1 when the connection did not open
            // or the workbook lists no sheet; -100 after an exception, with its message in
            // ErrorMessage.
            string connectionString = @"Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + pFilePath + @";Extended Properties=""Excel 8.0;""";
            OleDbConnection connection = new OleDbConnection(connectionString);
            try
            {
                connection.Open();
                if (connection.State == ConnectionState.Open)
                {
                    DataTable dtSheetName = new DataTable();
                    //Get Sheets
                    dtSheetName = connection.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);
                    if (dtSheetName.Rows.Count > 0)
                    {
                        string strTableName = dtSheetName.Rows[0]["TABLE_NAME"].ToString();
                        // The caller's clause is appended verbatim after the first listed sheet.
                        // For example "SET [F1]=1 WHERE [F2]='x'" becomes "UPDATE [Sheet1$] SET
                        // [F1]=1 WHERE [F2]='x'", so the clause must be valid Jet SQL for that
                        // sheet's columns.
                        strComm = "UPDATE [" + strTableName + "] " + s_SQL_SetAndWhere;
                        OleDbCommand SheetCommand = new OleDbCommand(strComm, connection);
                        int result = SheetCommand.ExecuteNonQuery();
                        connection.Close();
                        return result;
                    }
                }
                connection.Close();
                return -1;
            }
            catch (Exception ex)
            {
                connection.Close();
                ErrorMessage = ex.Message;
                return -100;
            }
            finally {
                connection.Close();

            }
        }

        /// <summary>
        /// 将一个数据集保存成一张excel的表 【保存数据到Excel】
        /// </summary>
        /// <param name="Path">目的地址</param>
        /// <param name="oldds">原数据集</param>
        public static void DSToExcel(string Path, DataSet oldds)
        {
            //连接字符串
            string ConnectionString = " Provider = Microsoft.Jet.OLEDB.4.0 ; Data Source =" + Path + ";Extended Properties=Excel 8.0";
            //创建一个连接
            OleDbConnection cn = new OleDbConnection(ConnectionString);
            try
            {
                // The fixed sheet Sheet1$ must already exist. Its current rows are loaded so the
                // adapter knows the column layout and the command builder can derive an INSERT
                // from this SELECT.
                string str = "select * from [Sheet1$]";

                cn.Open();
                OleDbDataAdapter da = new OleDbDataAdapter(str, cn);
                OleDbCommandBuilder builder = new OleDbCommandBuilder(da);
                // Bracket quoting lets generated commands use column names that contain spaces or
                // reserved words.
                builder.QuotePrefix = "[";
                builder.QuoteSuffix = "]";
                DataSet ds = new DataSet();
                da.Fill(ds, "Table1");
                // Rows are copied by column position, using the destination's column count. The
                // first table of oldds therefore needs at least that many columns, in the same
                // order; any extra source columns are ignored.
                for (int i = 0; i < oldds.Tables[0].Rows.Count; i++)
                {
                    DataRow row = ds.Tables["Table1"].NewRow();
                    for (int j = 0; j < ds.Tables[0].Columns.Count; j++)
                    {
                        row[j] = oldds.Tables[0].Rows[i][j];
                    }
                    // New rows are in the Added state and the loaded ones stay Unchanged, so
                    // Update issues INSERTs only for the copied rows and leaves existing sheet
                    // rows untouched.
                    ds.Tables["Table1"].Rows.Add(row);
                }
                da.Update(ds, "Table1");
                //关闭连接
                cn.Close();
            }
            catch (Exception)
            {
                cn.Close();
                // The connection is closed before rethrowing, and "throw;" keeps the original
                // stack trace for the caller.
                throw;
            }
        }

    }

    /// <summary>
    /// 程序版本信息讀取類.
    /// </summary>
    public class AssemblyEx
    {
        /// <summary>
        /// 程序集標題.
        /// </summary>
        public static string AssemblyTitle
        {
            get
            {
                // Falls back to the assembly file's name without extension, taken from its
                // CodeBase path, when the title attribute is missing or empty.
                object[] attributes = Get_Assembly().GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
                if (attributes.Length > 0)
                {
                    AssemblyTitleAttribute titleAttribute = (AssemblyTitleAttribute)attributes[0];
                    if (titleAttribute.Title != "")
                    {
                        return titleAttribute.Title;
                    }
                }
                return System.IO.Path.GetFileNameWithoutExtension(Get_Assembly().CodeBase);
            }
        }

        /// <summary>
        /// 程序集類標 2.0.5.0.
        /// </summary>
        public static string AssemblyVersion
        {
            get
            {
                // Version.ToString includes only the components that are defined, so this is
                // usually a four-part string such as 2.0.5.0.
                return Get_Assembly().GetName().Version.ToString();
            }
        }

        /// <summary>
        /// 程序集類標 2.0.5.0 OR 2.0.5.
        /// </summary>
        /// <param name="InnerVer"></param>
        /// <returns></returns>
        public static string Get_AssemblyVersion(bool InnerVer)
        {
            //2.0.5.0
            string ver = AssemblyVersion;
            string[] ss, ss1 = { "." };
            ss = ver.Split(ss1, StringSplitOptions.RemoveEmptyEntries);
            if (ss.Length == 4)
            {
                if (InnerVer)
                { return ss[0] + "." + ss[1] + "." + ss[2]; }//2.0.5
                return ss[0] + "." + ss[1];//2.0
            }
            return AssemblyVersion;
        }

        /// <summary>
        /// 程序集說明.
        /// </summary>
        public static string AssemblyDescription
        {
            get
            {
                object[] attributes = Get_Assembly().GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false);
                if (attributes.Length == 0)
                {
                    return "";
                }
                return ((AssemblyDescriptionAttribute)attributes[0]).Description;
            }
        }

        /// <summary>
        /// 程序集產品.
        /// </summary>
        public static string AssemblyProduct
        {
            get
            {
                object[] attributes = Get_Assembly().GetCustomAttributes(typeof(AssemblyProductAttribute), false);
                if (attributes.Length == 0)
                {
                    return "";
                }
                return ((AssemblyProductAttribute)attributes[0]).Product;
            }
        }

        /// <summary>
        /// 程序集版權.
        /// </summary>
        public static string AssemblyCopyright
        {
            get
            {
                object[] attributes = Get_Assembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
                if (attributes.Length == 0)
                {
                    return "";
                }
                return ((AssemblyCopyrightAttribute)attributes[0]).Copyright;
            }
        }

        /// <summary>
        /// 程序集公司.
        /// </summary>
        public static string AssemblyCompany
        {
            get
            {
                object[] attributes = Get_Assembly().GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
                if (attributes.Length == 0)
                {
                    return "";
                }
                return ((AssemblyCompanyAttribute)attributes[0]).Company;
            }
        }



        /// <summary>
        /// ThirdExE is a public static field, so changing it switches every AssemblyEx getter at
        /// once. With it false, the attributes always come from the assembly containing this code,
        /// not from the executable that started the process.
        /// </summary>
        private static Assembly Get_Assembly()
        {
            // GetEntryAssembly can return null, for example under ASP.NET; this assembly is used
            // then.
            if (ThirdExE && Assembly.GetEntryAssembly() != null)//嵌套EXE使用.
            {
                return Assembly.GetEntryAssembly();
            }
            return Assembly.GetExecutingAssembly();
        }

        /// <summary>
        /// 嵌套EXE使用.
        /// </summary>
        public static bool ThirdExE = true;

    }

    /// <summary>
    /// 獲取系統信息類
    /// </summary>
    public class WindowsVersion
    {

        /// <summary>
        /// Maps the OS platform and version numbers to a display name. Any combination not listed,
        /// including NT 6.2 and later, falls through to an empty string.
        /// </summary>
        public static string GetWindowsVersion(out string s_VerString)
        {
            //s_VerString
            //<OperatingSystem>
            //  <Platform>Win32NT</Platform>
            //  <ServicePack />
            //  <Version>5.1.2600.0</Version>
            //</OperatingSystem>

            OperatingSystem osInfo = Environment.OSVersion;

            // The out value is assigned before any branch, so it is set even when the returned
            // name is empty.
            s_VerString = osInfo.VersionString; //Microsoft Windows NT 5.1.2600.0

            switch (osInfo.Platform)
            {
                case PlatformID.Win32NT:
                    switch (osInfo.Version.Major)
                    {
                        case 3:
                            return "Windows NT 3.51";
                        case 4:
                            return "Windows NT 4.0";
                        case 5:
                            switch (osInfo.Version.Minor)
                            {
                                case 0:
                                    return "Windows 2000";
                                case 1:
                                    return "Windows XP";
                                case 2:
                                    return "Windows 2003";
                            }
                            break;
                        case 6:
                            switch (osInfo.Version.Minor)
                            {
                                case 0:
                                    return "Windows Vista";
                                case 1:
                                    return "Windows 7";
                            }
                            break;
                    }
                    break;
                // The 9x family is distinguished by the minor version alone: 0, 10 and 90. Any
                // other minor value ends in an empty string.
                case PlatformID.Win32Windows:
                    switch (osInfo.Version.Minor)
                    {
                        case 0:
                            return "Windows 95";
                        case 10:
                            if (osInfo.Version.Revision.ToString() == "2222A")
                                return "Windows 98 第二版";
                            else
                                return "Windows 98";
                        case 90:
                            return "Windows Me";
                    }
                    break;
            } //switch

            return "";
        }

        /// <summary>
        /// Convenience overload that drops the full version string and returns only the display
        /// name.
        /// </summary>
        public static string GetWindowsVersion()
        {
            string s_VerString = "";
            return GetWindowsVersion(out s_VerString);
        }
    }



}
