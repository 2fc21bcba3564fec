using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Text;

namespace DBUtility
{
    /// <summary>
    /// 数据访问类: the SQLite file that the phone downloads, reached through its connection string
    /// ("Data Source=" and the file's path). System.Data.SQLite calls the native SQLite library
    /// e_sqlite3; under Mono System.Data.SQLite.dll.config maps that name to the system's
    /// libsqlite3.so.0.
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
        /// 执行SQL语句，返回影响的记录数. A script with no statement (the table scripts whose text
        /// is not in the repository) runs nothing and gives 0.
        /// </summary>
        public static int ExecuteLSql(string SQLString, string connectstr)
        {
            if (string.IsNullOrWhiteSpace(SQLString))
            {
                return 0;
            }
            using (SQLiteConnection connection = new SQLiteConnection(connectstr))
            using (SQLiteCommand cmd = new SQLiteCommand(SQLString, connection))
            {
                connection.Open();
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Writes the rows of the first table of the DataSet that are marked Added (SQLiteFill marks
        /// every row so) into the SQLite table named by SQLString, in one transaction. An empty
        /// name (a target whose text is not in the repository) writes to the table of the
        /// DataTable's own name. A table the file does not hold yet is made from the DataTable's
        /// columns; the rows fill the columns that the table and the DataTable share. A failure
        /// throws and nothing is written.
        /// </summary>
        public static bool ExecuteSqlUpte(string SQLString, DataSet ds, string connectstr)
        {
            DataTable table = ds.Tables[0];
            string tableName = (string.IsNullOrWhiteSpace(SQLString) ? table.TableName : SQLString).Trim().Trim('[', ']');
            using (SQLiteConnection connection = new SQLiteConnection(connectstr))
            {
                connection.Open();
                using (SQLiteTransaction tx = connection.BeginTransaction())
                {
                    List<string> columns = TableColumns(connection, tx, tableName);
                    if (columns.Count == 0)
                    {
                        CreateTable(connection, tx, tableName, table);
                        columns = TableColumns(connection, tx, tableName);
                    }
                    List<DataColumn> shared = table.Columns.Cast<DataColumn>()
                        .Where(c => columns.Contains(c.ColumnName, StringComparer.OrdinalIgnoreCase)).ToList();
                    string insert = "INSERT INTO " + Quote(tableName) + " (" + string.Join(",", shared.Select(c => Quote(c.ColumnName))) + ") VALUES ("
                        + string.Join(",", shared.Select((c, i) => "@p" + i)) + ")";
                    foreach (DataRow row in table.Rows)
                    {
                        if (row.RowState != DataRowState.Added)
                        {
                            continue;
                        }
                        using (SQLiteCommand cmd = new SQLiteCommand(insert, connection, tx))
                        {
                            for (int i = 0; i < shared.Count; i++)
                            {
                                cmd.Parameters.AddWithValue("@p" + i, row[shared[i]]);
                            }
                            cmd.ExecuteNonQuery();
                        }
                    }
                    tx.Commit();
                }
            }
            return true;
        }

        private static List<string> TableColumns(SQLiteConnection connection, SQLiteTransaction tx, string tableName)
        {
            List<string> columns = new List<string>();
            using (SQLiteCommand cmd = new SQLiteCommand("PRAGMA table_info(" + Quote(tableName) + ")", connection, tx))
            using (SQLiteDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    columns.Add(reader["name"].ToString());
                }
            }
            return columns;
        }

        private static void CreateTable(SQLiteConnection connection, SQLiteTransaction tx, string tableName, DataTable table)
        {
            StringBuilder sql = new StringBuilder("CREATE TABLE " + Quote(tableName) + " (");
            sql.Append(string.Join(",", table.Columns.Cast<DataColumn>().Select(c => Quote(c.ColumnName) + " " + SQLiteType(c.DataType))));
            sql.Append(")");
            using (SQLiteCommand cmd = new SQLiteCommand(sql.ToString(), connection, tx))
            {
                cmd.ExecuteNonQuery();
            }
        }

        private static string SQLiteType(Type type)
        {
            if (type == typeof(byte[]))
            {
                return "BLOB";
            }
            if (type == typeof(bool) || type == typeof(byte) || type == typeof(short) || type == typeof(int) || type == typeof(long))
            {
                return "INTEGER";
            }
            if (type == typeof(float) || type == typeof(double) || type == typeof(decimal))
            {
                return "REAL";
            }
            return "TEXT";
        }

        private static string Quote(string name)
        {
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }
    }
}
