/*
 * Moves data between DataSets and Excel workbooks in two independent ways. ExportDataSetToExcel
 * and ImportDataSetFromExcel use Aspose.Cells, mapping each DataTable to a worksheet whose first
 * row holds the column headings. GetExcelSheetNames, ReadExcel and WriteExcel go through the Jet
 * 4.0 OLE DB provider instead, treating a workbook as a database whose sheets are queried and
 * inserted into with SQL text. All methods are static and share no state; each opens and releases
 * its own workbook or connection.
 */
using System;
using System.Data;
using System.Data.OleDb;
using Aspose.Cells;
using System.IO;

namespace DBUtility
{
    public class ExcelOperate
    {
        #region 通用HashTable转DataTable

        /// <summary>导出数据集出口</summary>
        /// <param name="dset"></param>
        /// <param name="xlsFileName"></param>
        /// <returns>返回1表示操作成功,返回-1或者其他整数都是操作错误,具体需要查看 (message 参数)</returns>
        public static int ExportDataSetToExcel(DataSet dset, string xlsFileName, ref string message)
        {
            // Every early exit returns -1 with message set; only the end of the method sets 1.
            int result = (-1);
            if (dset == null || dset.Tables.Count <= 0)
            {
                message = "没有任何数据集加载到DataSet";
                return result;
            }
            if (string.IsNullOrEmpty(xlsFileName))
            {
                message = "导出的Excel文件名不能为空";
                return result;
            }

            Workbook wb = new Workbook();

            #region 新增工作表并填充数据

            // Clearing the collection makes sheet index n match the n-th table, which the lookup
            // right after Add relies on.
            wb.Worksheets.Clear();
            int n = 0;
            foreach (DataTable dt in dset.Tables)
            {
                string _sheetName = dt.TableName;
                #region 工作表名称及创建
                // An unnamed table gets a name from its one-based position, e.g. the third table
                // becomes Sheet3.
                if (string.IsNullOrEmpty(_sheetName))
                    _sheetName = "Sheet" + (n + 1).ToString();
                Worksheet sheet = wb.Worksheets.Add(_sheetName);
                //设置Sheet
                sheet = wb.Worksheets[n];
                n++;
                //Cells
                Cells cells = sheet.Cells;

                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    // 获取表列名
                    string columnName = string.Empty;
                    // DataColumn.Caption defaults to ColumnName, so the fallback only applies when
                    // a caption was explicitly set to empty.
                    string captionName = dt.Columns[i].Caption;
                    string colName = dt.Columns[i].ColumnName;
                    if (string.IsNullOrEmpty(captionName))
                        columnName = colName;
                    else
                        columnName = captionName;
                    //写出表列名
                    cells[0, i].PutValue(columnName);
                }

                //写出表数据
                for (int r = 0; r < dt.Rows.Count; r++)
                {
                    for (int c = 0; c < dt.Columns.Count; c++)
                    {
                        object valueObj = null;
                        //赋值
                        valueObj = dt.Rows[r][c];
                        // DBNull.Value converts to an empty string, so database nulls are written
                        // as empty text rather than a null cell value.
                        if ((valueObj == null || string.IsNullOrEmpty(valueObj.ToString())))
                            valueObj = "";
                        //获取当前单元格
                        Cell cell = cells[r + 1, c];
                        cell.PutValue(valueObj);
                        //判断是否是数字,如果是数字则设置该列的样式
                        string dataType =
                            dt.Columns[c].DataType.Name.Substring(0, 3).ToLower();
                        // The first three letters of the CLR type name are compared, so Int16,
                        // Int32 and Int64 columns match while Decimal and Double do not; matching
                        // cells get the format 0.00, so 7 displays as 7.00.
                        if (dataType == "int")
                        {
                            Style customStyle = new Style();
                            customStyle.Custom = "0.00";
                            cell.SetStyle(customStyle);
                        }
                    }
                }
                #endregion
            }

            #endregion

            #region 保存表格

            try
            {
                // The extension is checked only after the whole workbook is built; report.csv
                // yields CSV and is rejected with -1.
                string ext = Path.GetExtension(xlsFileName).Trim('.').ToUpper();
                if (ext != "XLS" && ext != "XLSX")
                {
                    message = "导出的Excel文件扩展名必须为xls或xlsx";
                    return result;
                }

                //先删除
                if (File.Exists(xlsFileName))
                    File.Delete(xlsFileName);

                // xls uses the one-argument Save while xlsx passes SaveFormat.Xlsx explicitly; any
                // exception from deleting or saving is reported through message.
                if (ext == "XLS")
                    wb.Save(xlsFileName);
                else if (ext == "XLSX")
                    wb.Save(xlsFileName, Aspose.Cells.SaveFormat.Xlsx);

            }
            catch (Exception ex)
            {
                message = ex.Message;
                return result;
            }
            #endregion
            result = 1;
            return result;
        }
        /// <summary>
        /// 从Excel表格中导入DataSet
        /// </summary>
        /// <param name="xlsFileName"></param>
        /// <returns></returns>
        public static DataSet ImportDataSetFromExcel(string xlsFileName, ref string message)
        {
            // A missing file yields null rather than an empty DataSet, with message set.
            DataSet dset = null;
            bool _exist = File.Exists(xlsFileName);
            if (!_exist)
            {
                message = "导入的文件不存在!";
                return dset;
            }
            Workbook wb = new Workbook(xlsFileName);
            WorksheetCollection wsc = wb.Worksheets;
            dset = new DataSet();

            //进行循环
            foreach (Worksheet sheet in wsc)
            {
                //初始化DataTable
                DataTable dt = new DataTable();

                // MaxDataRow and MaxColumn are zero-based indexes, so adding one gives counts; a
                // sheet with no data gives an index of -1 and is skipped, so table positions in
                // the result need not match sheet positions.
                int rows = sheet.Cells.MaxDataRow + 1;
                int columns = sheet.Cells.MaxColumn + 1;
                if (rows <= 0)
                    continue;
                if (columns <= 0)
                    continue;
                #region 获取数据集

                //创建表列
                for (int i = 0; i < columns; i++)
                {
                    // Row 0 supplies the column names; a blank heading becomes col plus its
                    // one-based position, e.g. col3. Two identical headings make Columns.Add throw
                    // DuplicateNameException.
                    Cell cell = sheet.Cells.Rows[0][i];
                    string strName = cell.StringValue;
                    if (string.IsNullOrEmpty(strName))
                        strName = "col" + (i + 1).ToString();

                    // Every column is typed string, and cells are read through StringValue, so
                    // numbers and dates arrive as their text form.
                    DataColumn col = dt.Columns.Add(strName, typeof(string));
                }

                //写入数据
                for (int r = 1; r < rows; r++)
                {
                    // Reading starts at row 1 below the headings; a sheet with only a heading row
                    // yields an empty table that still has its columns.
                    DataRow row = dt.NewRow();
                    for (int c = 0; c < columns; c++)
                    {
                        Cell cell = sheet.Cells.Rows[r][c];
                        string strValue = cell.StringValue;
                        row[c] = strValue;
                    }
                    dt.Rows.Add(row);
                }
                dset.Tables.Add(dt.Copy());
                #endregion
            }
            return dset;
        }
        /// <summary>
        /// 返回Excel表格的所有表格名称
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static string[] GetExcelSheetNames(string filePath)
        {
            string strCon = "";
            // Jet 4.0 with Excel 8.0 opens the binary .xls format; the path is concatenated
            // straight into the connection string.
            strCon = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + filePath + ";Extended Properties=Excel 8.0;";

            OleDbConnection myConn = new OleDbConnection(strCon);
            myConn.Open();
            // The Tables schema lists worksheets and named ranges; TABLE_NAME for a worksheet
            // usually ends in $, e.g. Sheet1$.
            DataTable schemaTable = myConn.GetOleDbSchemaTable(
                System.Data.OleDb.OleDbSchemaGuid.Tables, null);
            // The schema DataTable is disconnected, so its rows stay readable after the connection
            // closes.
            myConn.Close();
            if (schemaTable == null)
                return null;
            string[] excelSheets = new string[schemaTable.Rows.Count];
            int i = 0;

            foreach (DataRow row in schemaTable.Rows)
            {
                excelSheets[i] = row["TABLE_NAME"].ToString();
                i++;
            }
            return excelSheets;
        }
        #endregion

        #region 读写Excel方法二
        /// <summary>
        /// 读取Excel
        /// </summary>
        /// <param name="filePath">Excel文件路径</param>
        /// <param name="sqlText">Sql语句</param>
        /// <returns></returns>
        public static DataTable ReadExcel(string filePath, string sqlText)
        {
            // sqlText runs as given against the workbook, where sheets are addressed as tables
            // such as [Sheet1$]; by default the first row is treated as headings.
            string conn = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + filePath + ";Extended Properties=Excel 8.0;";
            OleDbConnection myConn = new OleDbConnection(conn);
            try
            {
                // 创建数据适配器
                OleDbDataAdapter myComm = new OleDbDataAdapter(sqlText, myConn);
                //创建一个数据集对象DataSet
                DataTable dt = new DataTable();
                // 打开连接
                myConn.Open();
                // 利用数据适配器的Fill方法将Excel工作表数据填充到数据集对象DataSet中指定的表
                int i = myComm.Fill(dt);
                myConn.Close();
                return dt;
            }
            finally
            {
                // The finally block closes the connection again when Open or Fill throws; Close on
                // an already closed connection does nothing.
                if (myConn != null)
                {
                    //关闭数据库连接
                    myConn.Close();
                }
            }
        }
        /// <summary>
        /// 写Excel
        /// </summary>
        /// <param name="filePath">Excel文件路径</param>
        /// <param name="tablename">写入Excel的表名</param>
        /// <param name="dt">数据集</param>
        public static void WriteExcel(string filePath, string tablename, DataTable dt)
        {
            string conn = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + filePath + ";Extended Properties=Excel 8.0;";
            using (OleDbConnection myConn = new OleDbConnection(conn))
            {
                string strCom = "";
                myConn.Open();
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // One INSERT is issued per row, with every value sent as quoted text and each
                    // single quote doubled, so it's becomes 'it''s'.
                    strCom = "Insert into [" + tablename + "] values(";
                    foreach (DataColumn dc in dt.Columns)
                    {
                        strCom += "'" + dt.Rows[i][dc].ToString().Replace("'", "''") + "',";
                    }
                    // Removes the comma after the last value, e.g. values('a','b', becomes
                    // values('a','b' before the closing parenthesis.
                    strCom = strCom.Substring(0, strCom.Length - 1);
                    strCom += ")";

                    OleDbCommand myCommand = new OleDbCommand(strCom, myConn);
                    myCommand.ExecuteNonQuery();
                }
                myConn.Close();
            }
        }
        #endregion

    }
}
