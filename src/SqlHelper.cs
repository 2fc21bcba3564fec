/*
 * Static data-access helpers that each open a new SqlConnection from the yfp connection string,
 * run caller-supplied SQL text or a stored procedure, and return a table, DataSet, scalar, count
 * or string. No connection is kept between calls; the connection string, read once when the class
 * is first used, is the only shared state. ToModel and ToList are extension methods that copy
 * DataRow values into new objects whose public property names match column names, so results from
 * GetDataTable or Query can be turned into typed objects.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Web.Configuration;
using System.Collections.Generic;
using System.Reflection;


namespace DBUtility
{
	/// <summary>
	/// 数据访问基础类(用户可以修改满足自己项目的需要)。
	/// </summary>
	public static partial class SqlHelper
    {
        /// <summary>
        /// Read at type initialization; if the yfp entry is missing, the indexer returns null and
        /// the first use of any member throws a TypeInitializationException.
        /// </summary>
        private static string strConn = System.Configuration.ConfigurationManager.ConnectionStrings["yfp"].ConnectionString;
      
        //执行语句并返回dataTable
        public static DataTable GetDataTable(string strSql)
        {
            using (SqlConnection conn = new SqlConnection(strConn))
            {
                DataTable tempDataTable = new DataTable();
                // A freshly created connection is always Closed, so this branch runs on every
                // call.
                if (conn.State == ConnectionState.Closed)
                {
                    conn.Open();
                    SqlDataAdapter tempAdapter = new SqlDataAdapter(strSql, conn);
                    int a = tempAdapter.Fill(tempDataTable);
                }
                return tempDataTable;
            }
        }

        //返回结果集中的第一行第一列
        public static object GetFirstCell(string strSql)
        {
            using (SqlConnection conn = new SqlConnection(strConn))
            {
                conn.Open();
                SqlCommand cmd = new SqlCommand(strSql, conn);
                // ExecuteScalar gives the first column of the first row, null when there are no
                // rows and DBNull.Value when that cell is NULL.
                return cmd.ExecuteScalar();
            }
        }

		    //执行Sql命令返回记录条数
		    public static int ExecuteSql(string strSql)
        {
            using (SqlConnection conn = new SqlConnection(strConn))
            {
                using (SqlCommand cmd = new SqlCommand(strSql, conn))
                {
                    try
                    {
                        conn.Open();
                        // The statement runs through ExecuteScalar and its first cell is parsed as
                        // int, e.g. SELECT COUNT(*) returning 42 gives 42; no rows causes a
                        // NullReferenceException and non-numeric text a FormatException, neither
                        // caught here.
                        int a = int.Parse((cmd.ExecuteScalar()).ToString());
                        return a;
                    }
                    catch (System.Data.SqlClient.SqlException e)
                    {
                        conn.Close();
                        throw e;
                    }
                }
            }
        }

        //获取字符串
        public static string sqltoname(string sqlstring, int a)
        {
            // The literal text null is returned when no row comes back or a SqlException occurs,
            // so callers cannot tell it apart from a real value of that text.
            string xx = "null";
            using (SqlConnection conn = new SqlConnection(strConn))
            {
                using (SqlCommand cmd = new SqlCommand(sqlstring, conn))
                {
                    try
                    {
                        conn.Open();
                        // CommandTimeout is in seconds, so this allows 180000 seconds.
                        cmd.CommandTimeout = 180000;
                        // string.Format with no arguments still parses braces: {{ becomes {, and a
                        // placeholder like {0} throws FormatException, which is not caught.
                        cmd.CommandText = string.Format(sqlstring, new object[0]);
                        cmd.Connection = conn;
                        SqlDataReader reader = cmd.ExecuteReader();
                        if (reader.Read())
                        {
                            // Only the first row is read; a is a zero-based column index.
                            xx = reader[a].ToString();
                        }
                    }
                    catch (System.Data.SqlClient.SqlException)
                    {
                        conn.Close();
                        return xx;
                    }
                    return xx;
                }
            }
        }

		    /// <summary>
		    /// Returns 1 whenever the procedure executes, whether or not it produces rows, and 0 if
		    /// anything throws; CloseConnection ties the connection's closing to the reader's
		    /// Close.
		    /// </summary>
		    public static int IsRunProcedure(string storedProcName, IDataParameter[] parameters)
        {
            SqlConnection conn = new SqlConnection(strConn);
            conn.Open();
            SqlDataReader returnReader;
            int id = 0;
            try
            {
                SqlCommand command = BuildQueryCommand(conn, storedProcName, parameters);
                command.CommandType = CommandType.StoredProcedure;
                returnReader = command.ExecuteReader(CommandBehavior.CloseConnection);
                if (returnReader.Read())
                {
                    returnReader.Close();
                    id++;
                    return id;
                }
                else
                {
                    returnReader.Close();
                    id++;
                    return id;
                }
            }
            catch (Exception)
            {
                return id;
            }
        }

        //返回dataset
        public static DataSet Query(string SQLString)
        {
            using (SqlConnection connection = new SqlConnection(strConn))
            {
                DataSet ds = new DataSet();
                try
                {
                    connection.Open();
                    SqlDataAdapter command = new SqlDataAdapter(SQLString, connection);
                    // Results land in a table named ds; a SqlException is rethrown as a plain
                    // Exception carrying only its message.
                    command.Fill(ds, "ds");
                }
                catch (System.Data.SqlClient.SqlException ex)
                {
                    throw new Exception(ex.Message);
                }
                return ds;
            }
        }
        /// <summary>
        /// 将图片保存到数据库中
        /// </summary>
        /// <param name="strSql">sql语句</param>
        /// <param name="imageBytes">图片字节数组</param>
        /// <returns></returns>
        public static int Write(string strSql, byte[] imageBytes)
        {
            // strSql must refer to a parameter named @img, which receives the bytes as an Image
            // value; the result is the affected row count.
            using (SqlConnection conn = new SqlConnection(strConn))
            {
                using (SqlCommand cmd = new SqlCommand(strSql, conn))
                {
                    try
                    {
                        conn.Open();
                        SqlParameter para = new SqlParameter("@img", SqlDbType.Image);
                        para.Value = imageBytes;
                        SqlParameter parameter = cmd.Parameters.Add(para);
                        int i = cmd.ExecuteNonQuery();
                        return i;
                    }
                    catch (System.Exception)
                    {
                        throw;
                    }
                }
            }
        }
        /// <summary>
        /// 将图片保存到数据库中
        /// </summary>
        /// <param name="strSql">sql语句</param>
        /// <param name="imageBytes">图片字节数组</param>
        /// <returns></returns>
        public static int WriteImage(string strSql, byte[] imageBytes)
        {
            // Same as Write except the bytes are bound to a parameter named @PicPath.
            using (SqlConnection conn = new SqlConnection(strConn))
            {
                using (SqlCommand cmd = new SqlCommand(strSql, conn))
                {
                    try
                    {
                        conn.Open();
                        SqlParameter para = new SqlParameter("@PicPath", SqlDbType.Image);
                        para.Value = imageBytes;
                        SqlParameter parameter = cmd.Parameters.Add(para);
                        int i = cmd.ExecuteNonQuery();
                        return i;
                    }
                    catch (System.Exception)
                    {
                        throw;
                    }
                }
            }
        }
		    //insert update delete的执行
		    public static int ExcueNoQuery(string strSql)
        {
            using (SqlConnection conn = new SqlConnection(strConn))
            {
                int count = 0;
                if (conn.State == ConnectionState.Closed)
                {
                    conn.Open();
                    SqlCommand cmd = new SqlCommand(strSql, conn);
                    // Returns the rows affected by the statement; ExecuteNonQuery gives -1 when
                    // SET NOCOUNT ON is in effect.
                    count = cmd.ExecuteNonQuery();
                }
                return count;
            }
        }

        //通过datatable 转成对象
        public static T ToModel<T>(this DataRow dr)
        {
            // T needs a public parameterless constructor. Columns.Contains matches names
            // case-insensitively; NULL cells leave the property at its default, and a type
            // mismatch such as a bigint column into an int property makes SetValue throw
            // ArgumentException.
            T model = Activator.CreateInstance<T>();
            string name = "";
            foreach (PropertyInfo PropertyInfo in model.GetType().GetProperties())
            {
                name = PropertyInfo.Name;
                if (true == dr.Table.Columns.Contains(name) && true == PropertyInfo.CanWrite)
                {
                    object value = dr[name];
                    if (value != DBNull.Value)
                    {
                        PropertyInfo.SetValue(model, value, null);
                    }
                }
            }
            return model;
        }

        /// <summary>
        /// Unlike ToModel, columns are matched to properties with ==, so names must agree in case;
        /// columns without a matching property and NULL cells are skipped, leaving defaults.
        /// </summary>
        public static IList<T> ToList<T>(this DataTable dt)
        {
            List<T> tModels = new List<T>();
            var listProperty = new List<PropertyInfo>(typeof(T).GetProperties());
            foreach (DataRow row in dt.Rows)
            {
                T model = Activator.CreateInstance<T>();
                for (int i = 0; i < dt.Columns.Count; ++i)
                {
                    PropertyInfo PropertyInfo = listProperty.Find(p => p.Name == dt.Columns[i].ColumnName);
                    if (PropertyInfo == null) continue;
                    if (!Convert.IsDBNull(row[i]))
                        PropertyInfo.SetValue(model, row[i], null);
                }
                tModels.Add(model);

            }
            return tModels;
        }
    }
}
