/*
 * Reads and changes per-user permission rows in the database named by DBName. It covers three
 * kinds of rights: price types, product groups and t_Base entries. The list queries build SQL text
 * by joining StringTable fragments with fixed table and column names. For a user other than
 * "admin", a first query fetches the user's kind, and that value picks one of three query shapes.
 * Group and company updates call the stored procedure Ex_pzt_update with bound parameters, while
 * price rights use a direct insert or delete. The private helpers reshape raw input before it is
 * joined into SQL text.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using DBUtility.DBManager;
using System.Data.SqlClient;
using Model;
using Support;

namespace DBUtility.WEBEditionName
{
    public partial class ERPV3DravoZo90 : BaseWEBEditionName
    {
        /// <summary>
        /// 更新批发通价格权限
        /// </summary>
        public override int UpdateRALMEVELPriceRights(string userid, string pricetypeid, string pricetypename,string operation, string DBName)
        {
            StringBuilder stb = new StringBuilder();
            // Only an exact match with this StringTable value inserts. Any other operation, null
            // included, goes to the delete branch.
            if (operation == StringTable.GetString2(38489))
            {
                // The three values are joined by the StringTable separator fragment, and each
                // value has its single quotes doubled before it is placed in the text.
                stb.Append("insert into t_PriceRight(userid,pricetypeid,pricetypename) values('" + EscapeSqlText(userid) + StringTable.GetString2(13943) + EscapeSqlText(pricetypeid) + StringTable.GetString2(13943) + EscapeSqlText(pricetypename) + "')");
            }
            else
            {
                // Removes every row for this user and price type. pricetypename plays no part in a
                // delete.
                stb.Append("delete from t_priceright where userid='" + EscapeSqlText(userid) + "' and pricetypeid='" + EscapeSqlText(pricetypeid) + "'");
            }
            // Returns the helper's ExcueNoQuery result unchanged.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(stb.ToString());
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' literal, for example
        /// O'Neil becomes O''Neil. Null is returned as null, and joining it into a string adds
        /// nothing.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Parses and re-prints the value so only a plain integer reaches the SQL, for example "
        /// +42 " becomes "42". Non-numeric text throws FormatException, a value outside the long
        /// range throws OverflowException, and null throws ArgumentNullException.
        /// </summary>
        private static string ToSqlInteger(string value)
        {
            return long.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Turns comma-separated codes into a quoted SQL list. For example, A01, 'B''2' becomes
        /// 'A01','B''2'. Null returns an empty string, and an empty string gives ''.
        /// </summary>
        private static string ToSqlTextList(string values)
        {
            if (values == null)
                return "";
            return string.Join(",", values.Split(',').Select(item =>
            {
                string code = item.Trim();
                // An item already wrapped in quotes is unwrapped and unescaped first, so the
                // escape on the next line does not quote it twice. Trace for 'B''2': strip the
                // quotes to get B''2, unescape to B'2, then escape and wrap to get 'B''2'.
                if (code.Length >= 2 && code.StartsWith("'") && code.EndsWith("'"))
                    code = code.Substring(1, code.Length - 2).Replace("''", "'");
                return "'" + EscapeSqlText(code) + "'";
            }));
        }

        #region 批发通商品权限
        /// <summary>
        /// 快速选择获取商品列表
        /// </summary>
        public override DataTable GetFastSetCommoditiesRights(string DBName)
        {
            StringBuilder stb = new StringBuilder();
            // Returns every column and row of p_pzt with no filter.
            stb.Append("select * from p_pzt");
            return SQLDBManger.getDbHelper(DBName).Query(stb.ToString()).Tables[0];
        }
        /// <summary>
        /// 获取批发通商品权限列表
        /// </summary>
        public override DataTable GetRALMEVELCommoditiesRightsList(string sqlWhere, string order, string ParId,string UserId, string DBName)
        {
            string strWhere = "";
            string strFilter = "";
            string strData = "";
            string strTable = "";
            string pzcode= "";
            string pzname= "";
            // A null ParId passes this test, and ToSqlInteger then throws. An empty ParId skips
            // this line and uses the fixed filter below.
            if (ParId != "")
                strFilter = StringTable.GetString2(38897) + ToSqlInteger(ParId) + StringTable.GetString2(75);
            if (ParId == "")
            {
                strFilter = " (ParId=12 or ParId=1)";
            }
            // These fixed names are spliced between the StringTable fragments to form the query.
            strData = "GridView";
            strTable = "p_Pzt";
            pzcode = "code";
            pzname = "name";
            // Case-sensitive exact comparison. In this branch UserId is exactly "admin", so it is
            // joined in without escaping.
            if (UserId == "admin")
            {
                // string.Format gets only the format text, so any brace in the joined fragments
                // would be read as a placeholder and would throw.
                strWhere = string.Format(StringTable.GetString2(39050) + strTable + StringTable.GetString2(39101) + pzname
                    + StringTable.GetString2(39120) + strData + StringTable.GetString2(39143) + strData
                    + StringTable.GetString2(39158) + pzcode + StringTable.GetString2(39179) + strData
                    + StringTable.GetString2(39329) + UserId + StringTable.GetString2(39364) + strFilter
                    + StringTable.GetString2(39411) + pzname);
            }
            else
            {
                string safeUserId = EscapeSqlText(UserId);
                string userSql = StringTable.GetString2(39432) + safeUserId + StringTable.GetString2(39533);
                // Runs the lookup and takes a single value. That value is compared with two
                // StringTable values below to choose the query shape.
                string userKind = SQLDBManger.getDbHelper(DBName).sqltoname(userSql, 0);
                if (userKind == StringTable.GetString2(14213))
                {
                    strWhere = string.Format(StringTable.GetString2(39576) + strData + StringTable.GetString2(39158) + strTable
                        + StringTable.GetString2(39101) + pzname + StringTable.GetString2(39120) + strData
                        + StringTable.GetString2(39143) + pzcode + StringTable.GetString2(39627) + strFilter
                        + StringTable.GetString2(39411) + pzname);
                }
                else if (userKind == StringTable.GetString2(2997))
                {
                    strWhere = string.Format(StringTable.GetString2(39734) + strData + StringTable.GetString2(39158) + strTable
                        + StringTable.GetString2(39101) + pzname + StringTable.GetString2(39120) + strData
                        + StringTable.GetString2(39143) + pzcode + StringTable.GetString2(39787) + strFilter
                        + StringTable.GetString2(39411) + pzname);
                }
                else
                {
                    strWhere = string.Format(StringTable.GetString2(39734) + strData + StringTable.GetString2(39158) + strTable
                        + StringTable.GetString2(39101) + pzname + StringTable.GetString2(39120) + strData
                        + StringTable.GetString2(39143) + pzcode + StringTable.GetString2(39892) + strData
                        + StringTable.GetString2(39329) + safeUserId + StringTable.GetString2(39364) + strFilter
                        + StringTable.GetString2(39411) + pzname);
                }
            }
            // Only the first table of the returned DataSet is used.
            return SQLDBManger.getDbHelper(DBName).Query(strWhere).Tables[0];
        }
        /// <summary>
        /// 根据品组获取商品列表用于批发通
        /// </summary>
        public override DataTable GetCommoditiesByGroup(string PtypeCode, string DBName)
        {
            StringBuilder stb = new StringBuilder();
            // Every row carries the constant 'admin' as userid, whoever the caller is. Columns are
            // renamed to pttypecode, pcode and pname.
            stb.Append(string.Format("select 'admin' as userid, p_pzt pttypecode, p_ptypecode pcode, p_ptypename pname from p_dwaccountsort where p_pzt in ({0}) order by p_ptypecode", ToSqlTextList(PtypeCode)));
            return SQLDBManger.getDbHelper(DBName).Query(stb.ToString()).Tables[0];
        }
        /// <summary>
        /// 更新批发通商品权限
        /// </summary>
        public override int UpdateRALMEVELCommoditiesRights(string EditionName, string PCode, string PZT, string UserId, string DBName)
        {
            // The @Type value decides what the stored procedure does. The update for company
            // rights calls the same procedure with a different @Type.
            string STROperType = StringTable.GetString2(40200);
            SqlParameter[] parameters ={
                                                  new SqlParameter("@Type",STROperType),
                                                  new SqlParameter("@UserId",UserId),
                                                  new SqlParameter("@Pcode",PCode),
                                                  new SqlParameter("@PZT",PZT),
                                                  new SqlParameter("@EditionName", EditionName)
                                              };
            // Converts the helper's success flag to 1 or 0.
            if (SQLDBManger.getDbHelper(DBName).IsRunProcedure("Ex_pzt_update", parameters))
                return 1;
            return 0;
        }
        #endregion
        #region 往来单位权限
        /// <summary>
        /// 获取往来单位权限列表
        /// </summary>
        public override DataTable GetWTCompaniesRights(string sqlWhere, string order, string ParId,string UserId, string DBName)
        {
            string strWhere = "";
            string strFilter = "";
            string strData = "";
            string strTable = "";
            string bcode = "";
            string bname = "";
            // Same pattern as the product-group list, but with its own filter fragment. A null
            // ParId also throws here.
            if (ParId != "")
                strFilter = StringTable.GetString2(40343) + ToSqlInteger(ParId) + StringTable.GetString2(75);
            if (ParId == "")
            {
                // An empty ParId falls back to the fixed ParId=9 filter.
                strFilter = " (ParId=9)";
            }
            strData = "b";
            strTable = "t_Base";
            bcode = "code";
            bname = "name";
            // The admin shape joins UserId unescaped, because here it is exactly "admin".
            if (UserId == "admin")
            {
                strWhere = string.Format(StringTable.GetString2(40449) + strData + StringTable.GetString2(40498) + strTable
                    + StringTable.GetString2(39101) + bname + StringTable.GetString2(39120) + strData
                    + StringTable.GetString2(39143) + bcode + StringTable.GetString2(40517) + strData
                    + StringTable.GetString2(40665) + UserId + StringTable.GetString2(40702) + strFilter
                    + StringTable.GetString2(39411) + bname);
            }
            else
            {
                string safeUserId = EscapeSqlText(UserId);
                string userSql = StringTable.GetString2(40749) + safeUserId + StringTable.GetString2(39533);
                // Looks up the kind of a non-admin user. It is matched against the same two
                // StringTable values used in the product-group list.
                string userKind = SQLDBManger.getDbHelper(DBName).sqltoname(userSql, 0);
                if (userKind == StringTable.GetString2(14213))
                {
                    strWhere = string.Format(StringTable.GetString2(40850) + strData + StringTable.GetString2(40498) + strTable
                        + StringTable.GetString2(39101) + bname + StringTable.GetString2(39120) + strData
                        + StringTable.GetString2(39143) + bcode + StringTable.GetString2(40901) + strFilter
                        + StringTable.GetString2(39411) + bname);
                }
                else if (userKind == StringTable.GetString2(2997))
                {
                    strWhere = string.Format(StringTable.GetString2(40850) + strData + StringTable.GetString2(40498) + strTable
                        + StringTable.GetString2(39101) + bname + StringTable.GetString2(39120) + strData
                        + StringTable.GetString2(39143) + bcode + StringTable.GetString2(41008) + strFilter
                        + StringTable.GetString2(39411) + bname);
                }
                else
                {
                    strWhere = string.Format(StringTable.GetString2(41113) + strData + StringTable.GetString2(40498) + strTable
                        + StringTable.GetString2(39101) + bname + StringTable.GetString2(39120) + strData
                        + StringTable.GetString2(39143) + bcode + StringTable.GetString2(41164) + strData
                        + StringTable.GetString2(39329) + safeUserId + StringTable.GetString2(40702) + strFilter
                        + StringTable.GetString2(39411) + bname);
                }
            }
            // Only the first table is returned.
            return SQLDBManger.getDbHelper(DBName).Query(strWhere).Tables[0];
        }
        /// <summary>
        /// 更新往来单位权限
        /// </summary>
        public override int UpdateRALMEVELCompaniesRights(string EditionName, string BCode, string BZT, string UserId, string DBName)
        {
            // This reuses the product-group procedure. BCode is bound to @Pcode and BZT to @PZT,
            // so only this @Type value tells the two updates apart.
            string STROperType = StringTable.GetString2(41322);
            SqlParameter[] parameters = {
                                                  new SqlParameter("@Type",STROperType),
                                                  new SqlParameter("@UserId",UserId),
                                                  new SqlParameter("@Pcode",BCode),
                                                  new SqlParameter("@PZT",BZT),
                                                  new SqlParameter("@EditionName", EditionName)
                                              };
            // Returns 1 when the procedure call reports success and 0 otherwise.
            if (SQLDBManger.getDbHelper(DBName).IsRunProcedure("Ex_pzt_update", parameters))
                return 1;
            return 0;
        }
        #endregion
    }
}
