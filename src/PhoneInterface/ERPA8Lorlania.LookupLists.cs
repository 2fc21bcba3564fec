/*
 * Builds query text for a series of lookup lists and runs each query against the database the
 * caller names. Every method follows the same path. It fetches fixed SQL pieces from
 * StringTable.GetString2 by numeric key and joins them in a fixed order, splicing in the caller's
 * filter text where the query needs it. It then passes the text and a new DataTable to the helper
 * that DBManager.SQLDBManger.getDbHelper returns for DbName, and returns whatever sql_table gives
 * back. The methods keep no state of their own, so they can be called in any order.
 */
using System;
using System.Text;
using System.Data;
using Support;

namespace DBUtility.PhoneInterface
{
    /// <summary>
    /// A8-90用户专用类
    /// </summary>
    public partial class ERPA8Lorlania : BasePhoneInterface
    {
        /// <summary>
        /// 获取费用列表
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public override DataTable GetFeiYongCYList(String DbName, string strWhere)
        {
            string strSql = "";
            // The whole query is one string-table entry, so this list always runs the same fixed
            // text.
            strSql = StringTable.GetString2(1312526);
            DataTable dt = new DataTable();
            // The helper is looked up by DbName on every call, so one instance can serve several
            // databases; the result of sql_table is returned unchanged.
            return DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }

        /// <summary>
        /// 获取采银方式列表
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public override DataTable GetATypeCYList(string DbName, string strWhere)
        {
            string strSql = "";
            // strWhere sits between two fixed pieces, so it must be a fragment that fits
            // mid-statement; an empty string simply joins the two pieces directly.
            strSql = StringConcat3.Concatenate(StringTable.GetString2(1313296), strWhere, StringTable.GetString2(1314078));
            DataTable dt = new DataTable();
            return DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }

        /// <summary>
        /// 商品条码
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public override DataTable GetPTypeBarCodeCYList(String DbName, string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            // The pieces are appended strictly in this order, and each relies on the text before
            // it, so inserting or reordering lines changes the statement.
            strSql.Append(StringTable.GetString2(1314133));
            strSql.Append(StringTable.GetString2(1314341));
            strSql.Append(StringTable.GetString2(1314573));
            strSql.Append(StringTable.GetString2(1314747));
            // strWhere is spliced in here and again before the last piece, so one filter fragment
            // has to make sense in both places.
            strSql.Append(StringConcat2.Concatenate(StringTable.GetString2(1314850), strWhere));
            strSql.Append(StringTable.GetString2(1315046));
            strSql.Append(StringTable.GetString2(1315071));
            strSql.Append(StringTable.GetString2(1315273));
            // This is the second insertion of the same strWhere; the query ends with the caller's
            // text.
            strSql.Append(StringConcat2.Concatenate(StringTable.GetString2(1315451), strWhere));
            DataTable dt = new DataTable();
            return DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }
        /// <summary>
        /// 商品条码(单价)
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public override DataTable GetPTypeUnitCYList(String DbName, string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            // strWhere is wrapped between a leading entry and a trailing entry, so the caller's
            // fragment never ends the statement.
            strSql.Append(StringConcat3.Concatenate(StringTable.GetString2(1315693), strWhere, StringTable.GetString2(12748)));
            DataTable dt = new DataTable();
            return DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }

        /// <summary>
        /// 销售部门
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public override DataTable GetSTypeCYList(String DbName, string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(StringTable.GetString2(1316165));
            strSql.Append(StringTable.GetString2(1316331));
            // The caller's filter is appended last, after two fixed pieces, so it ends the
            // statement.
            strSql.Append(StringConcat2.Concatenate(StringTable.GetString2(1316499), strWhere));
            DataTable dt = new DataTable();
            return DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }


        /// <summary>
        /// 部门
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public override DataTable GetDepartmentCYList(String DbName, string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            string dcode = "";
            // dcode comes from entry 1316645, the same entry GetPTypeCYList uses, so changing that
            // entry affects both lists.
            dcode = StringTable.GetString2(1316645);
            // Order is fixed head, dcode, fixed middle, then strWhere at the very end; the middle
            // piece must link the code value to the caller's filter.
            strSql.Append(StringConcat4.Concatenate(StringTable.GetString2(1316676), dcode, StringTable.GetString2(1316940), strWhere));
            DataTable dt = new DataTable();
            return DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }

        /// <summary>
        /// 商品记录
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public override DataTable GetPTypeCYList(string DbName, string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            string dcode = "";
            // Reuses entry 1316645, matching GetDepartmentCYList's code value.
            dcode = StringTable.GetString2(1316645);
            strSql.Append(StringTable.GetString2(1317090));
            strSql.Append(StringTable.GetString2(1317336));
            // The last appended part puts dcode between two fixed pieces and ends with strWhere,
            // mirroring the layout in GetDepartmentCYList.
            strSql.Append(StringConcat4.Concatenate(StringTable.GetString2(1317632), dcode, StringTable.GetString2(1317780), strWhere));
            DataTable dt = new DataTable();
            return DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }

        /// <summary>
        /// 客户记录
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public override DataTable GetBTypeCYList(string DbName, string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            string dcode = "";
            // This list draws its code value from its own entry, 1317980, which no other method
            // here uses.
            dcode = StringTable.GetString2(1317980);
            strSql.Append(StringTable.GetString2(1318007));
            strSql.Append(StringTable.GetString2(1318273));
            // dcode is placed in the middle of the statement, followed by two more fixed pieces
            // before the caller's filter.
            strSql.Append(StringConcat2.Concatenate(StringTable.GetString2(1318519), dcode));
            strSql.Append(StringTable.GetString2(1319121));
            strSql.Append(StringTable.GetString2(1319168));
            // strWhere comes only at the end, after five fixed pieces and the code value.
            strSql.Append(StringConcat2.Concatenate(StringTable.GetString2(1319382), strWhere));
            DataTable dt = new DataTable();
            return DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }

        /// <summary>
        /// 地区记录
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public override DataTable GetBelratorLatitudeCYList(String DbName, string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            // One fixed entry followed directly by strWhere makes up the entire query.
            strSql.Append(StringConcat2.Concatenate(StringTable.GetString2(1319562), strWhere));
            DataTable dt = new DataTable();
            return DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }

        /// <summary>
        /// 员工记录
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public override DataTable GetEmployeeCYList(String DbName, string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            string dcode = "";
            // Entry 1319910 is shared with GetStockCYList, so both lists embed the same code
            // value.
            dcode = StringTable.GetString2(1319910);
            strSql.Append(StringTable.GetString2(1319939));
            // dcode is enclosed between two fixed pieces here, before the filter is appended.
            strSql.Append(StringConcat3.Concatenate(StringTable.GetString2(1320119), dcode, StringTable.GetString2(1320387)));
            strSql.Append(StringConcat2.Concatenate(StringTable.GetString2(1320416), strWhere));
            DataTable dt = new DataTable();
            return DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }


        /// <summary>
        /// 出头仓记录
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public override DataTable GetStockCYList(String DbName, string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            string dcode = "";
            dcode = StringTable.GetString2(1319910);
            // Same shape as GetDepartmentCYList: head, dcode, middle, then strWhere, but with this
            // method's own entries around the shared 1319910 code value.
            strSql.Append(StringConcat4.Concatenate(StringTable.GetString2(1320531), dcode, StringTable.GetString2(1320795), strWhere));
            DataTable dt = new DataTable();
            return DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }

    }
}
