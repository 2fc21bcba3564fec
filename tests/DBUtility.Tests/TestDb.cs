using System.Data;
using System.Linq;
using DBUtility.DBManager;

namespace DBUtility.Tests
{
    /// <summary>
    /// The steps the tests of every family share: a database of the SQL Server stand-in made and
    /// read through the project's own helper (SQLDBManger → DbHelperSQL), and the values of a
    /// result column.
    /// </summary>
    public static class TestDb
    {
        /// <summary>
        /// The helper of database db, after running each statement in it (tables and rows of a test).
        /// </summary>
        public static DbHelperSQL Run(string db, params string[] statements)
        {
            DbHelperSQL helper = SQLDBManger.getDbHelper(db);
            foreach (string statement in statements)
            {
                helper.ExcueNoQuery(statement);
            }
            return helper;
        }

        /// <summary>The first table of what the query gives in database db.</summary>
        public static DataTable Rows(string db, string sql)
        {
            return Rows(SQLDBManger.getDbHelper(db), sql);
        }

        /// <summary>The first table of what the query gives through the helper.</summary>
        public static DataTable Rows(DbHelperSQL db, string sql)
        {
            return db.Query(sql).Tables[0];
        }

        /// <summary>The values of one column, row by row, as text.</summary>
        public static string[] Column(DataTable dt, string column)
        {
            return dt.Rows.Cast<DataRow>().Select(r => r[column].ToString()).ToArray();
        }

        /// <summary>
        /// The tables of the open bills that BasePhoneInterface.getUserPower counts a user's rights
        /// from, made (empty) in database db.
        /// </summary>
        public static DbHelperSQL RightsTables(string db)
        {
            return Run(db,
                "create table Belrator_Bill (BillTypeId int, IfCheck int, UserID nvarchar(10))",
                "create table Belrator_OpenBill (BillTypeId int, IfCheck int, LockTime nvarchar(20), UserID nvarchar(10), UserID_lock nvarchar(10))");
        }
    }
}
