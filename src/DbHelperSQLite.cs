using System.Data;
using System.Data.SQLite;
using System.IO;

namespace DBUtility
{
    /// <summary>
    /// 数据访问类: the SQLite file that the phone downloads, reached through its connection string.
    /// </summary>
    public static class DbHelperSQLite
    {
        /// <summary>
        /// Makes a new empty SQLite file in place of any old one.
        /// </summary>
        public static bool CreateFile(string fileName)
        {
            if (File.Exists(fileName))
            {
                File.Delete(fileName);
            }
            SQLiteConnection.CreateFile(fileName);
            return File.Exists(fileName);
        }

        /// <summary>
        /// 执行SQL语句，返回影响的记录数
        /// </summary>
        public static int ExecuteLSql(string SQLString, string connectstr)
        {
            using (SQLiteConnection connection = new SQLiteConnection(connectstr))
            using (SQLiteCommand cmd = new SQLiteCommand(SQLString, connection))
            {
                connection.Open();
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Runs the write statement once for each row of the first table, in one transaction, with
        /// each column's value bound to the parameter of the column's name.
        /// </summary>
        public static bool ExecuteSqlUpte(string SQLString, DataSet ds, string connectstr)
        {
            using (SQLiteConnection connection = new SQLiteConnection(connectstr))
            {
                connection.Open();
                using (SQLiteTransaction tx = connection.BeginTransaction())
                {
                    DataTable table = ds.Tables[0];
                    foreach (DataRow row in table.Rows)
                    {
                        using (SQLiteCommand cmd = new SQLiteCommand(SQLString, connection, tx))
                        {
                            foreach (DataColumn column in table.Columns)
                            {
                                cmd.Parameters.AddWithValue("@" + column.ColumnName, row[column]);
                            }
                            cmd.ExecuteNonQuery();
                        }
                    }
                    tx.Commit();
                }
            }
            return true;
        }
    }
}
