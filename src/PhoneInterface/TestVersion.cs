/*
 * Reads version numbers and URLs from the TestVersion table of a database chosen by name,
 * returning at most 3,072,000 rows.
 */
using DBUtility.DBManager;
using System.Data;

namespace DBUtility.PhoneInterface
{
    /// <summary>
    /// TestVersion dbhelperSQL
    /// </summary>
    public class TestVersion
    {
        #region Method

        #region  

        public DataTable GetList(string DbName)
        {
            DataTable dt = new DataTable();
            string strSql = @"SELECT VersionNum,url 
             FROM TestVersion limit 0,3072000";
            // Only the first table of the query's DataSet is returned.
            dt = SQLDBManger.getDbHelper(DbName).Query(strSql).Tables[0];
            return dt;

        }

        #endregion  

        #endregion  method
    }
}
