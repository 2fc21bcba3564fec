#region using

using System.Linq;
using System.Text;
using Model;

#endregion using

namespace DBUtility.PhoneInterface
{
    public static partial class DbTable
    {
        /// <summary>
        /// Creates the empty SQLite file of the full export in place of any old one; the export
        /// fills its tables. Returns true when the file exists.
        /// </summary>
        public static bool CreateSqliteDb(string SqliteFileData)
        {
            return DbHelperSQLite.CreateFile(SqliteFileData);
        }

        /// <summary>
        /// Creates the SQLite file, then creates its tables in it; returns false if the file isn't
        /// created or the table scripts fail, and true otherwise.
        /// </summary>
        public static bool CreateSqliteDbPic(string SqliteFileData)
        {
            bool DEL_FILE_SUCCESS_YES = false;
            int IntRet = -1;

            DEL_FILE_SUCCESS_YES = DbHelperSQLite.CreateFile(SqliteFileData);

            // CreateFile receives the bare file name, while ExecuteLSql receives it with
            // GlobalParam.PROVIDER_PHONE prefixed.
            SqliteFileData = GlobalParam.PROVIDER_PHONE + SqliteFileData;
            if (!DEL_FILE_SUCCESS_YES) { return false; }

            StringBuilder sb = new StringBuilder();

            IntRet = -1;
            sb.Length = 0;
            // The eight table scripts are joined into one string and sent in a single ExecuteLSql
            // call, in this order.
            sb.Append(Model.SqlCmd.PBL_PHONE_INFO_FULL);
            sb.Append(Model.SqlCmd.PBL_PHONE_INIT_FULL);
            sb.Append(Model.SqlCmd.PBL_PHONE_RULE_FULL);
            sb.Append(Model.SqlCmd.PBL_PHONE_GROUP_FULL);
            sb.Append(Model.SqlCmd.PBL_PHONE_MUSIC_FULL);
            sb.Append(Model.SqlCmd.PBL_PRODUCT_INFO_FULL);
            sb.Append(Model.SqlCmd.PBL_PRODUCT_GROUP_FULL);
            sb.Append(Model.SqlCmd.PBL_HOST_INFO_FULL);

            IntRet = DbHelperSQLite.ExecuteLSql(sb.ToString(), SqliteFileData);

            // Only a negative result counts as failure, so zero passes.
            if (IntRet < 0) { return false; }

            return DEL_FILE_SUCCESS_YES;
        }
    }
}
