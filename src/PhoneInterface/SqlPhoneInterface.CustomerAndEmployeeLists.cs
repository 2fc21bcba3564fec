/*
 * Builds customer, employee and department lists and a stock report for a phone client from the
 * database named by DBName, returning the first table of each query. The customer and employee
 * lists follow the same steps. They read three settings into BElines1 to BElines3 and build a
 * condition from bill_d templates and the caller's filters. They then choose a final query that
 * may keep only the items assigned to the login in t_BillEmployee. Caller values pass through
 * EscapeSqlLiteral before being spliced into SQL text.
 */
using System;
using System.Data;
using System.Linq;
using DBUtility;
using DBUtility.DBManager;
using System.Data.SqlClient;
using DBUtility.PhoneInterface;
namespace DBUtility.PhoneInterface
{
    public partial class SqlPhoneInterface : BasePhoneInterface
    {
        /// <summary>
        /// 查询结算往来单位
        /// </summary>
        /// <param name="DBName">账套</param>
        /// <param name="loginid">员工ID</param>
        /// <param name="parid">上级往来单位ID</param>
        /// <param name="usercode">输入匹配编号</param>
        /// <param name="fullname">名称</param>
        /// <param name="tel">往来单位电话</param>
        /// <param name="py">对方经手人匹配号</param>
        /// <returns></returns>
        public override DataTable GetCustomerList(string DBName, string loginid, string parid, string usercode, string fullname, string tel, string py)
        {
            // Each flag becomes "1" or "0" when its lookup finds a row, and stays empty when the
            // lookup finds none.
            string BElines1 = "";
            string BElines2 = "";
            string BElines3 = "";

            string sql = "SELECT * FROM t_SystemOption WHERE Keyword='BEline1'";


            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];

            if (dt != null && dt.Rows.Count > 0)
            {
                // The stored value is inverted: Value "0" gives BElines1 "1", and any other value
                // gives "0".
                if (dt.Rows[0]["Value"].ToString() == "0")
                {
                    BElines1 = "1";
                }
                else
                {
                    BElines1 = "0";
                }

            }

            sql = string.Format(bill_d.Q84491, EscapeSqlLiteral(loginid));
            dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            // BElines2 is "1" when the Q84491 lookup finds any row for loginid.
            if (dt != null && dt.Rows.Count > 0)
            {
                BElines2 = "1";
            }
            else
            {
                BElines2 = "0";
            }

            sql = string.Format(bill_d.Q84315, EscapeSqlLiteral(loginid), "BEline1");
            dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            if (dt != null && dt.Rows.Count > 0)
            {
                // BElines3 is "1" only when the per-login BEline1 value is "1".
                if (dt.Rows[0]["Value"].ToString() == "1")
                {
                    BElines3 = "1";
                }
                else
                {
                    BElines3 = "0";
                }
            }
            string wherecase = bill_d.Q84388;
            string whereemployeelimit = bill_d.Q84388; 
            // A non-empty parid limits the list to that parent's children or the parent itself,
            // while parid "1" keeps the base condition.
            if (!string.IsNullOrEmpty(parid))
            {
                wherecase = string.Concat(new string[] { whereemployeelimit, " AND A.ParID='", EscapeSqlLiteral(parid), "' or A.ID='", EscapeSqlLiteral(parid), "' " });
                if (parid == "1")
                {
                    wherecase = whereemployeelimit;
                }
            }

            // usercode must not be null, or Trim throws. When it is set, this replaces any parent
            // filter, and whichever of fullname, tel and py is given must also match exactly.
            if (!string.IsNullOrEmpty(usercode.Trim()))
            {
                whereemployeelimit = bill_d.Q84388;
                wherecase = string.Concat(new string[] { whereemployeelimit, " AND A.UserCode='", EscapeSqlLiteral(usercode.Trim()), "'" });
                if (!string.IsNullOrWhiteSpace(fullname)) wherecase += " and A.FullName='" + EscapeSqlLiteral(fullname.Trim()) + "'";
                if (!string.IsNullOrWhiteSpace(tel)) wherecase += " and A.Tel='" + EscapeSqlLiteral(tel.Trim()) + "'";
                if (!string.IsNullOrWhiteSpace(py)) wherecase += " and A.Py='" + EscapeSqlLiteral(py.Trim()) + "'";
            }

            string where_ = "";
            // Worked case: a global Value of "0", no Q84491 row and no per-login row give BElines1
            // "1", BElines2 "0" and BElines3 "". The list is then wrapped in a top 100 query that
            // keeps only the BEIDs assigned to loginid. Both other paths use the Q84360 template.
            if (BElines1 == "1" && BElines3 != "1")
            {
                if (BElines2 == "1")
                {
                    where_ = string.Format(bill_d.Q84360, wherecase, "");
                }
                else
                {
                    where_ = string.Concat(new string[] { " select top 100 * from (", wherecase, " ) as t where t.BEID in(select BEItem from t_BillEmployee where EmployeeID = '" ,EscapeSqlLiteral(loginid),"')"});
                }
            }
            else
            {
                where_ = string.Format(bill_d.Q84360, wherecase, "");
            }

            return SQLDBManger.getDbHelper(DBName).Query(where_).Tables[0];
        }

        /// <summary>
        /// 根据往来单位ID查询员工列表
        /// </summary>
        /// <param name="DBName">账套</param>
        /// <param name="loginid">员工ID</param>
        /// <param name="parid">往来单位ID</param>
        /// <returns></returns>
        public override DataTable GetEmployeeList(string DBName, string loginid, string parid)
        {
            string BElines1 = "";
            string BElines2 = "";
            string BElines3 = "";
            // Same three-flag lookup as GetCustomerList, but it uses the Q84562 and Q84787
            // queries.
            string sql = "SELECT * FROM t_SystemOption WHERE Keyword='BEline1'";
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            if (dt != null && dt.Rows.Count > 0)
            {
                if (dt.Rows[0]["Value"].ToString() == "0")
                {
                    BElines1 = "1";
                }
                else
                {
                    BElines1 = "0";
                }
            }
            sql = string.Format(bill_d.Q84562, EscapeSqlLiteral(loginid));
            dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            if (dt != null && dt.Rows.Count > 0)
            {
                BElines2 = "1";
            }
            else
            {
                BElines2 = "0";
            }

            sql = string.Format(bill_d.Q84787, EscapeSqlLiteral(loginid), "BEline1");
            dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            if (dt != null && dt.Rows.Count > 0)
            {
                if (dt.Rows[0]["Value"].ToString() == "1")
                {
                    BElines3 = "1";
                }
                else
                {
                    BElines3 = "0";
                }
            }

            string wherecase = bill_d.Q84388;
            string wheresql = "";
            // The parent filter is always applied here; a null parid stays null after escaping and
            // string.Concat treats it as empty, giving ParID='' or ID=''.
            wherecase = string.Concat(new string[] { wherecase, " AND A.ParID='", EscapeSqlLiteral(parid), "' or A.ID='", EscapeSqlLiteral(parid), "' " });
            if (parid == "1")
            {
                wherecase = bill_d.Q84388;
            }

            // Unlike GetCustomerList, the two template paths differ: Q84132 when the setting
            // restricts and the login has a Q84562 row, and Q84438 when the setting does not
            // restrict.
            if (BElines1 == "1" && BElines3 != "1")
            {
                if (BElines2 == "1")
                {
                    wheresql = string.Format(bill_d.Q84132, wherecase, "");
                }
                else
                {
                    wheresql = string.Concat(new string[] { " select top 100 * from (", wherecase, " ) as t where t.BEID in(select BEItem from t_BillEmployee where EmployeeID = '", EscapeSqlLiteral(loginid), "')" });
                }
            }
            else
            {
                wheresql = string.Format(bill_d.Q84438, wherecase, "");
            }

            return SQLDBManger.getDbHelper(DBName).Query(wheresql).Tables[0];
        }

        /// <summary>
        /// 根据上级部门ID查询商品部门
        /// </summary>
        /// <param name="DBName">账套</param>
        /// <param name="loginid">员工</param>
        /// <param name="Parid">上级部门ID</param>
        /// <returns></returns>
        public override DataTable GetDepartmentList(string DBName, string loginid, string Parid)
        {
            // Only Parid affects the query; loginid is not used.
            string sql = string.Format(bill_d.Q84548, EscapeSqlLiteral(Parid),"","",""); 
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// 查询客户类别列表
        /// </summary>
        /// <param name="DBName"></param>
        /// <param name="loginid"></param>
        /// <param name="parid"></param>
        /// <returns></returns>
        public override DataTable  GetSTypeList(string DBName, string loginid, string parid)
        {
            // Returns null rather than a table, so callers must check for null before reading
            // rows.
            return null;
        }

        /// <summary>
        /// 各仓库商品信息查询
        /// </summary>
        /// <returns></returns>
        public override DataTable GetPTypeCargoReport(Model.JsonClass.GetPTypeCargoReportObject back)
        {
            // The request object supplies the database name and the PTypeID and KTypeID values,
            // both escaped into the Q84451 template.
            string sql = string.Format(bill_d.Q84451,EscapeSqlLiteral(back.PTypeID),EscapeSqlLiteral(back.KTypeID));
            return SQLDBManger.getDbHelper(back.DbName).Query(sql).Tables[0];
        }

        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted SQL literal, turning ab'c
        /// into ab''c, and returns null unchanged; because it is protected and static, the
        /// price-tracking subclass uses it too.
        /// </summary>
        protected static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
