/*
 * Runs one fixed command text against the database that DbName selects and returns the DataSet
 * produced by the shared helper's Query.
 */
using System.Data;
using System.Text;
using System.Data.SqlClient;
using DBUtility.DBManager;
using Model;
namespace DBUtility.PhoneInterface
{
    public class DBBelrator_Sysdata
    {
        public DBBelrator_Sysdata() { }

        #region  ExtensionMethod

        /// <summary>
        /// 获得数据列表
        /// </summary>
        public DataSet GetCYList(string DbName, string strWhere)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(@"int  synpara int, syndate datetime,syntime nvarchar(6)"); ;
            // getDbHelper resolves the helper for DbName on each call; the class itself holds no
            // state.
            return SQLDBManger.getDbHelper(DbName).Query(sb.ToString());
        }
        #endregion  ExtensionMethod
    }
}
