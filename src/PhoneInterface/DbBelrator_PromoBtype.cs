/*
 * Returns row counts from tables such as BelratorPromoRule, BelratorCustomerSetType and
 * BelratorUserRight, each as a one-row DataSet whose single column is cycount. Every method builds
 * one SELECT COUNT(*) in a StringBuilder and runs it through the helper that
 * SQLDBManger.getDbHelper picks for DbName. Apart from GetCYList, which uses a fixed filter, each
 * method appends its second argument unchanged after an IsDelete filter, so the caller supplies
 * any further condition as raw SQL text. No state is kept between calls.
 */
using System.Data;
using System.Text;
using System.Data.SqlClient;
using DBUtility.DBManager;
using Model;
namespace DBUtility.PhoneInterface
{
    public class DbBelrator_PromoBtype
    {
        public DbBelrator_PromoBtype() { }

        #region  ExtensionMethod

        /// <summary>
        /// 获得数据列表
        /// </summary>
        public DataSet GetCYList(string DbName, string strWhere)
        {
            StringBuilder sb = new StringBuilder();
            // Counts only rows with state '1' whose IsDelete is '0' or NULL, since ISNULL maps
            // NULL to '0' before the comparison.
            sb.Append(" select count(*) as cycount from BelratorBudgetCalculation where state='1' and ISNULL(IsDelete, '0')='0' ");
            return SQLDBManger.getDbHelper(DbName).Query(sb.ToString());

        }
        public DataSet GetBelratorPromoEtypeCYList(string DbName, string strWhere)
        {
            StringBuilder sb = new StringBuilder();
            // strWhere goes in verbatim after the filter, so it must be empty or start with a
            // connective: " and col='1'" yields "... ISNULL(IsDelete, '0')='0'  and col='1'". A
            // null strWhere concatenates as an empty string, leaving only the base filter.
            sb.Append(@" select COUNT(*)  as cycount  from BelratorPromoEtype where 1=1 and  ISNULL(IsDelete, '0')='0' " + strWhere + "");
            return SQLDBManger.getDbHelper(DbName).Query(sb.ToString());
        }
        public DataSet GetBelratorPromoPtypeCYList(string DbName, string strWhere)
        {
            StringBuilder sb = new StringBuilder();
            // 1=1 gives every query a fixed WHERE head, so the IsDelete condition and any appended
            // clause can each begin with AND.
            sb.Append(@" select COUNT(*)  as cycount  from BelratorPromoPtype where 1=1 and  ISNULL(IsDelete, '0')='0' " + strWhere + "");
            return SQLDBManger.getDbHelper(DbName).Query(sb.ToString());
        }

        public DataSet GetBelratorPromoRuleCYList(string DbName, string strWhere)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(@" select COUNT(*)  as cycount  from BelratorPromoRule where 1=1 and  ISNULL(IsDelete, '0')='0' " + strWhere + "");
            return SQLDBManger.getDbHelper(DbName).Query(sb.ToString());
        }
        public DataSet GetBelratorPromoRulelistCYList(string DbName, string strWhere)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(@" select COUNT(*)   as cycount   from BelratorPromoRulelist where 1=1  and  ISNULL(IsDelete, '0')='0' " + strWhere + "");
            return SQLDBManger.getDbHelper(DbName).Query(sb.ToString());
        }
        public DataSet GetBelratorPromoStockCYList(string DbName, string strWhere)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(@" select COUNT(*)  as cycount    from BelratorPromoStock where 1=1 and  ISNULL(IsDelete, '0')='0' " + strWhere + "");
            return SQLDBManger.getDbHelper(DbName).Query(sb.ToString());
        }

        public DataSet GetBelratorCustomerSetTypeCYList(string DbName, string strWhere)
        {
            StringBuilder sb = new StringBuilder();
            // The count sits in the first row of the returned DataSet, in the cycount column.
            sb.Append(@" select COUNT(*) as cycount  from BelratorCustomerSetType  where 1=1   and  ISNULL(IsDelete, '0')='0' " + strWhere + "");
            return SQLDBManger.getDbHelper(DbName).Query(sb.ToString());
        }
        public DataSet GetBelratorCustomerUnionTypeCYList(string DbName, string strWhere)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(@" select COUNT(*)  as cycount  from BelratorCustomerUnionType   where 1=1  and  ISNULL(IsDelete, '0')='0' " + strWhere + "");
            return SQLDBManger.getDbHelper(DbName).Query(sb.ToString());
        }
        public DataSet GetBelratorEmBaiCusPlanCYList(string DbName, string typeid)
        {
            StringBuilder sb = new StringBuilder();
            // The second argument is named typeid here but plays the same role as strWhere in the
            // other methods: raw SQL appended after the IsDelete filter.
            sb.Append(@"select count(*) as cycount from BelratorEmBaiCusPlan where 1=1 and  ISNULL(IsDelete, '0')='0' " + typeid + "");
            return SQLDBManger.getDbHelper(DbName).Query(sb.ToString());
        }
        public DataSet GetBelratorEmBaiCusPlanlistCYList(string DbName, string typeid)
        {
            StringBuilder sb = new StringBuilder();
            // Unlike the other methods, no space precedes the appended text, so a typeid without a
            // leading space is joined directly to the closing quote of '0'.
            sb.Append(@"select count(*)  as cycount    from BelratorEmBaiCusPlanlist where 1=1  and  ISNULL(IsDelete, '0')='0'" + typeid + "");
            return SQLDBManger.getDbHelper(DbName).Query(sb.ToString());
        }
        public DataSet GetBelratorPtypeClassCYList(string DbName, string strWhere)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(@" select COUNT(*)  as cycount  from BelratorPtypeClass where 1=1 and  ISNULL(IsDelete, '0')='0' " + strWhere + "");
            return SQLDBManger.getDbHelper(DbName).Query(sb.ToString());
        }
        public DataSet GetPtypeCollectionCYList(string DbName, string strWhere)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(@" select COUNT(*)  as cycount  from PtypeCollection where 1=1 and  ISNULL(IsDelete, '0')='0' " + strWhere + "");
            return SQLDBManger.getDbHelper(DbName).Query(sb.ToString());
        }

        public DataSet GetBelratorUserRightCYList(string DbName, string strWhere)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(@" select COUNT(*)  as cycount  from BelratorUserRight where 1=1  and  ISNULL(IsDelete, '0')='0' " + strWhere + "");
            return SQLDBManger.getDbHelper(DbName).Query(sb.ToString());
        }
        public DataSet GetBelratorLatitudeCYList(string DbName, string strWhere)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(@" select COUNT(*)  as cycount from BelratorLatitude where 1=1  and  ISNULL(IsDelete, '0')='0' " + strWhere + "");
            return SQLDBManger.getDbHelper(DbName).Query(sb.ToString());
        }

        #endregion  ExtensionMethod
    }
}
