/*
 * Counts rows whose IsDelete is '0' or NULL in dbo.BelratorUserLimit and in BelratorPriceColumn
 * for the database named by DbName. Each count comes back as a one-row DataSet with column
 * cycount, and the caller's strWhere is appended as raw SQL.
 */
using System.Data;
using System.Text;
using System.Data.SqlClient;
using DBUtility.DBManager;
using Model;
namespace DBUtility.PhoneInterface
{
    /// <summary>
    /// 数据访问类:DbBelrator_UserLimit
    /// </summary>
    public class DbBelrator_UserLimit
    {
        public DbBelrator_UserLimit() { }

        #region  ExtensionMethod

        /// <summary>
        /// 获得数据列表
        /// </summary>
        public DataSet GetCYList(string DbName, string strWhere)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(@" select COUNT(*)  as cycount from dbo.BelratorUserLimit where 1=1  and  ISNULL(IsDelete, '0')='0' " + strWhere + "");
            return SQLDBManger.getDbHelper(DbName).Query(sb.ToString());
        }
        public DataSet GetPriceCYList(string DbName, string strWhere)
        {
            StringBuilder sb = new StringBuilder();
            // As in GetCYList, strWhere must be empty or begin with " and ", since it follows the
            // IsDelete condition directly.
            sb.Append(@" select COUNT(*)  as cycount  from BelratorPriceColumn where 1=1  and  ISNULL(IsDelete, '0')='0' " + strWhere + "");
            return SQLDBManger.getDbHelper(DbName).Query(sb.ToString());
        }
        #endregion  ExtensionMethod
    }
}
