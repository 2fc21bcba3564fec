/*
 * Answers yes/no questions about a sales bill for the phone interface by running SQL against the
 * database named by DbName through SQLDBManger.getDbHelper. Several checks start from a bill's
 * vchcode, looked up in SaleBill by billnumberid, and then look for matching rows in other tables.
 * The other checks take the vchcode directly and count the rows that refer to it, for the BILL and
 * PBILL bill types. Every string put into SQL goes through EscapeSqlValue first. No state is
 * shared between calls, so the methods can be called in any order.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using DBUtility.DBManager;

namespace DBUtility.PhoneInterface
{
    partial class ReportPhoneInterface : BasePhoneInterface
    {
        #region 单据审核判断是否还有未审核的单据专用
        /// <summary>
        /// 向下循环
        /// </summary>
        public override bool ifDataTrue(string DbName, string billnumberid, string BillTypeID)
        {
            // The result is true if any step finds nothing: an empty vchcode, no rows from the
            // first query, or a row with no matching ICBill record.
            bool flag = false;
            string vchcode = GetBillcode(DbName, billnumberid);//当前单据
            if (vchcode == "")
            {
                flag = true;
                return flag;
            }
            string sqlstring = "";
            string sqlstring2 = "";
            // The vchcode is escaped before it is wrapped in quotes, so a quote inside it cannot
            // end the literal early.
            sqlstring = " card" + "=" + "'" + EscapeSqlValue(vchcode) + "'" + "and bInActive=1";
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(sqlstring).Tables[0];
            // Each row is checked against ICBill by its itype and brefer values, and the loop
            // stops at the first row without a match.
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    sqlstring2 = "select inumber from ICBill where Ityperef=" + "'" + EscapeSqlValue(dt.Rows[i]["itype"].ToString()) + "'" + "and inumber=" + "'" + EscapeSqlValue(dt.Rows[i]["brefer"].ToString()) + "'";
                    DataTable dt2 = SQLDBManger.getDbHelper(DbName).Query(sqlstring2).Tables[0];
                    // A match leaves flag false and moves on to the next row.
                    if (dt2.Rows.Count > 0)
                    { }
                    else
                    {
                        flag = true;
                        return flag;
                    }
                }
            }
            else
            {
                flag = true;
                return flag;
            }
            // This is reached only when every row had an ICBill match, so the result is false.
            return flag;
        }
        /// <summary>
        /// 获取单据编号
        /// </summary>
        public string GetBillcode(string DbName, string billnumberid)
        {
            string count = "";
            string sqlstring = "";
            // Each "\x0020" is a space that separates the SQL keywords.
            sqlstring = "select" + "\x0020" + "vchcode" + "\x0020" + "from" + "\x0020" + "SaleBill" + "\x0020" + "where" + "\x0020" + "billnumberid" + "=" + "'" + EscapeSqlValue(billnumberid) + "'";
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(sqlstring).Tables[0];
            // Only the first row's first column is read, so the billnumberid must match at least
            // one SaleBill row.
            count = dt.Rows[0][0].ToString();
            return count;
        } 
        #endregion
        #region 已审核判断是否有未审核或已上传UFT8的单据 或者已发货的单据
        /// <summary>
        /// 已审核判断是否有未审核或已上传UFT8的单据
        /// </summary>
        public override bool IfEXistsBillcode(string DbName, string billnumberid, string billtypeid)
        {
            bool flag = false;
            string sqlcount = "";//查询未审核CNT
            string sqlstring = "";//vchcode
            // The same SaleBill lookup as GetBillcode, but here a missing row is tested for, not
            // indexed.
            sqlstring = "select" + "\x0020" + "vchcode" + "\x0020" + "from" + "\x0020" + "SaleBill" + "\x0020" + "where" + "\x0020" + "billnumberid" + "=" + "'" + EscapeSqlValue(billnumberid) + "'";
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(sqlstring).Tables[0];
            if (dt.Rows.Count > 0)
            {
                sqlcount = "select" + "\x0020" + "count(*)" + "\x0020" + "from" + "\x0020" + "RdRecord" + "\x0020" + "where" + "\x0020" + "ivouchtype" + "=" + "'" + EscapeSqlValue(dt.Rows[0][0].ToString()) + "'" + "\x0020" + "and" + "\x0020" + "CCheck=00";
            }
            // sqlcount stays empty when no SaleBill row was found, so the count query is skipped
            // and the result is false.
            if (sqlcount == "")
            { }
            else
            {
                DataTable d1 = SQLDBManger.getDbHelper(DbName).Query(sqlcount).Tables[0];
                // A count(*) query always returns one row, even when the count is 0, so the count
                // value itself is tested.
                if (d1.Rows.Count > 0 && int.Parse(d1.Rows[0][0].ToString()) > 0)
                {
                    flag = true;
                }
            }
            return flag;
        }
        #endregion
        #region 查询提货单是否已被引用出库
        /// <summary>
        /// 放弃第一次使用判断
        /// </summary>
        public override bool ifoverExists(string DbName, string billtypeid, string vchcode)
        {
            StringBuilder sqlstring = new StringBuilder();
            // For any other bill type the builder stays empty, and the answer is false.
            if (ufbilltype.BILL == billtypeid || ufbilltype.PBILL == billtypeid)
                sqlstring.Append("select cdefine22 as sotypeid from saleorder where csodefine8" + "\x0020" + "=" + "\x0020" + "'" + EscapeSqlValue(vchcode) + "'");
            var flag = false;
            // Returning before the query stops an empty command from being sent to the database.
            if (sqlstring.Length == 0) return flag;
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(sqlstring.ToString()).Tables[0];
            if (dt.Rows.Count > 0)
            {
                // The cdefine22 value of the first matching sale order must parse as an integer;
                // any value above 0 counts as referenced.
                if (int.Parse(dt.Rows[0][0].ToString()) > 0)
                {
                    flag = true;
                }
            }
            return flag;
        }//放弃第一次使用判断，在单据审核之前判断是否被引用
        #endregion

        #region 单据判断是否已被引用
        /// <summary>
        /// 判断单据是否已被引用
        /// </summary>
        public override bool ifusedExists(string DbName, string billtypeid, string vchcode)
        {
            StringBuilder sqlstring = new StringBuilder();
            // The count is aliased as sotypeid, like the column in ifoverExists, but here it is a
            // count of ICASTSOTOGENERALBILL rows for the vchcode.
            if (ufbilltype.BILL == billtypeid || ufbilltype.PBILL == billtypeid)
                sqlstring.Append("select" + "\x0020" + "count(*)" + "\x0020" + "as" + "\x0020" + "sotypeid" + "\x0020" + "from" + "\x0020" + "ICASTSOTOGENERALBILL" + "\x0020" + "where" + "\x0020" + "csodefine8" + "\x0020" + "=" + "\x0020" + "'" + EscapeSqlValue(vchcode) + "'");
            var flag = false;
            // Bill types other than BILL and PBILL leave the builder empty and return false
            // without a query.
            if (sqlstring.Length == 0) return flag;
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(sqlstring.ToString()).Tables[0];
            if (dt.Rows.Count > 0)
            {
                if (int.Parse(dt.Rows[0][0].ToString()) > 0)
                {
                    flag = true;
                }
            }
            return flag;
        } 
        #endregion

        #region 查询零售是否被审核
        /// <summary>
        /// 查询零售是否被审核
        /// </summary>
        public override bool ifztExists(string DbName, string billtypeid, string vchcode)
        {
            StringBuilder sqlstring = new StringBuilder();
            // Unlike the two methods above, every bill type gives a query: BILL and PBILL count
            // st_saleorder rows, and any other type counts ICASTSOTOGENERALBILL rows.
            if (ufbilltype.BILL == billtypeid || ufbilltype.PBILL == billtypeid)
            {
                sqlstring.Append("select" + "\x0020" + "count(1)ccount" + "\x0020" + "from" + "\x0020" + "st_saleorder" + "\x0020" + "a" + "\x0020" + "where" + "\x0020" + "csodefine8" + "=");
                sqlstring.Append("'" + EscapeSqlValue(vchcode) + "'");
            }
            else
            {
                //判断销售发票
                sqlstring.Append("select" + "\x0020" + "count(1)ccount" + "\x0020" + "from" + "\x0020" + "ICASTSOTOGENERALBILL" + "\x0020" + "a" + "\x0020" + "where" + "\x0020" + "csodefine8" + "=");
                sqlstring.Append("'" + EscapeSqlValue(vchcode) + "'");
            }
            // A count query returns one row, so the result is true just when its count is above
            // zero, for example 2 gives true and 0 gives false.
            bool flag = false;
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(sqlstring.ToString()).Tables[0];
            if (dt.Rows.Count > 0)
            {
                if (int.Parse(dt.Rows[0][0].ToString()) > 0)
                {
                    flag = true;
                }
            }
            return flag;
        } 
        #endregion

        /// <summary>
        /// Doubles each single quote so the value stays inside a SQL string literal, for example
        /// O'Neil becomes O''Neil, and null passes through as null.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
