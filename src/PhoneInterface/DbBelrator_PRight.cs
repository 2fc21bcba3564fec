/*
 * Counts rows of dbo.BelratorTypePRight in the database named by DbName and returns the count as a
 * one-row DataSet whose single column is cycount. Each method builds its SELECT in a StringBuilder
 * and passes the finished text to the helper that SQLDBManger.getDbHelper returns, whose Query
 * runs it. Four of the methods send the same text filtered on customerid, and the fifth takes its
 * customer ids from a parameter table instead. The class keeps no state, so the methods can be
 * called in any order.
 */
using System.Data;
using System.Text;
using System.Data.SqlClient;
using DBUtility.DBManager;
using Model;
namespace DBUtility.PhoneInterface
{
    /// <summary>
    /// 数据访问类:DbBelrator_PRight
    /// </summary>
    public class DbBelrator_PRight
    {
        public DbBelrator_PRight() { }

        #region  ExtensionMethod

        /// <summary>
        /// 获得数据列表
        /// </summary>
        public DataSet GetCYList(string DbName, string typeid)
        {
            // CommStr is empty, so prefixing it leaves the query text unchanged.
            string CommStr = "";
            StringBuilder sb = new StringBuilder();
            sb.Append(CommStr + " 	select COUNT(*) as cycount from dbo.BelratorTypePRight  where customerid = @typeid ");
            return SQLDBManger.getDbHelper(DbName).Query(sb.ToString());
        }
        /// <summary>
        /// 获得数据列表
        /// </summary>
        public DataSet GetCYkTYPEList(string DbName, string typeid)
        {
            // Sends exactly the same text as GetCYList; these methods differ only by name.
            string CommStr = "";
            StringBuilder sb = new StringBuilder();
            sb.Append(CommStr + " 	select COUNT(*) as cycount from dbo.BelratorTypePRight  where customerid = @typeid ");
            return SQLDBManger.getDbHelper(DbName).Query(sb.ToString());
        }
        /// <summary>
        /// 获得数据列表
        /// </summary>
        public DataSet GetCYeTYPEList(string DbName, string typeid)
        {
            string CommStr = "";
            StringBuilder sb = new StringBuilder();
            sb.Append(CommStr + " 	select COUNT(*) as cycount from dbo.BelratorTypePRight  where customerid = @typeid");
            return SQLDBManger.getDbHelper(DbName).Query(sb.ToString());
        }
        /// <summary>
        /// 获得数据列表
        /// </summary>
        public DataSet GetCYATYPEList(string DbName, string typeid)
        {
            string CommStr = "";
            StringBuilder sb = new StringBuilder();
            sb.Append(CommStr + " 	select COUNT(*) as cycount from dbo.BelratorTypePRight  where customerid = @typeid");
            return SQLDBManger.getDbHelper(DbName).Query(sb.ToString());
        }
        /// <summary>
        /// 获得数据列表
        /// </summary>
        public DataSet GetCYsTYPEList(string DbName, string typeid)
        {
            string CommStr = "";
           
            StringBuilder sb = new StringBuilder();
            // The customer set comes from ibelrator_param: only rows with this exact param_name
            // and a param_value at least 38 characters long contribute ids, and the count is 0
            // when none match.
            sb.Append(" 	select COUNT(*) as cycount from dbo.BelratorTypePRight  where customerid in ( select param_value from dbo.ibelrator_param where param_name='KC$YH$MD$KQ$LJ$TY$81' and Len(param_value)>=38 ) ");
            return SQLDBManger.getDbHelper(DbName).Query(sb.ToString());
        }
        #endregion  ExtensionMethod
    }
}
