/*
 * Reads and changes per-user rights on price types (commodities) and on companies in the database
 * chosen by DBName. Each method gets a helper from SQLDBManger.getDbHelper(DBName) on every call,
 * builds SQL text from literals and StringTable fragments, and returns either the first result
 * table or an int status. The two list methods choose a query shape in a fixed order: first the
 * "admin" user id, then, for other users, the Permission value read from UserOrg. Values spliced
 * into SQL text go through EscapeSqlValue, while the two stored-procedure updates bind theirs as
 * SqlParameters.
 */
using System;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Data.SQLite;
using System.Data.OleDb;
using DBUtility.DBManager;
using Support;

namespace DBUtility.WEBEditionName
{
    public partial class CustomerDataProvider : BaseWEBEditionName
    {
        /// <summary>
        /// Only the exact string "+" inserts a row built from the three escaped values; any other
        /// operation, including "-", empty or null, deletes instead. The result is whatever
        /// ExcueNoQuery returns for that single statement.
        /// </summary>
        public override int UpdateRALMEVELPriceRights(string userid, string pricetypeid, string pricetypename, string operation, string DBName)
        {
            StringBuilder strSqlBuilder = new StringBuilder();
            if (operation == "+")
            {
                strSqlBuilder.Append(StringTable.GetString2(38500) + EscapeSqlValue(userid) + StringTable.GetString2(13943) + EscapeSqlValue(pricetypeid) + StringTable.GetString2(13943) + EscapeSqlValue(pricetypename) + StringTable.GetString2(16180));
            }
            else
            {
                // The delete matches on userid and pricetypeid only, so pricetypename has no
                // effect in this branch.
                strSqlBuilder.Append("delete from t_RALMEVELPriceRights where userid='" + EscapeSqlValue(userid) + "' and pricetypeid='" + EscapeSqlValue(pricetypeid) + "';");
            }
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSqlBuilder.ToString());
        }

        /// <summary>
        /// Lists code and name of every PriceType row whose Price_Kind is 1, with no user or filter
        /// input.
        /// </summary>
        public override DataTable GetFastSetCommoditiesRights(string DBName)
        {
            StringBuilder strSqlBuilder = new StringBuilder();
            strSqlBuilder.Append("select Price_code,Price_name from PriceType where Price_Kind=1 ");
            return SQLDBManger.getDbHelper(DBName).Query(strSqlBuilder.ToString()).Tables[0];
        }

        /// <summary>
        /// Builds one query from fixed fragments (grp, sqlCol, sqlTable, sqlSubTable) reused across
        /// all branches, plus c_id, which narrows the result by ParId. Exactly one of three or four
        /// query shapes is chosen, depending on UserId and the stored permission.
        /// </summary>
        public override DataTable GetRALMEVELCommoditiesRightsList(string sqlWhere, string order, string ParId, string UserId, string DBName)
        {
            string strWhere = "";
            string c_id = "";
            string grp = "";
            string sqlCol = "";
            string sqlTable = "";
            string sqlSubTable = "";
            // A null ParId also passes this test, because null is not equal to ""; EscapeSqlValue
            // then returns null, which concatenation treats as empty text after "a.Price_code=".
            if (ParId != "")
            {
                c_id = "and a.Price_code=" + EscapeSqlValue(ParId) + StringTable.GetString2(75);
            }
            if (ParId == "")
            {
                c_id = StringTable.GetString2(38926);
            }
            grp = StringTable.GetString2(38963);
            sqlCol = StringTable.GetString2(38984);
            sqlTable = StringTable.GetString2(39003);
            sqlSubTable = StringTable.GetString2(39022);
            // The comparison is exact and case-sensitive, so "Admin" goes through the permission
            // lookup instead.
            if (UserId == "admin")
            {
                // string.Format receives no arguments here, so the whole assembled text is parsed
                // as a format string. A brace in the escaped UserId or ParId makes it throw
                // FormatException.
                strWhere = string.Format(StringTable.GetString2(39050) + sqlCol + StringTable.GetString2(39101) + sqlSubTable + StringTable.GetString2(39120) + grp + StringTable.GetString2(39143) + grp + StringTable.GetString2(39158) + sqlTable + StringTable.GetString2(39179) + grp + StringTable.GetString2(39329) + EscapeSqlValue(UserId) + StringTable.GetString2(39364) + c_id + StringTable.GetString2(39411) + sqlSubTable);
            }
            else
            {
                string strpemsql = "select Permission from UserOrg where UserID='" + EscapeSqlValue(UserId) + StringTable.GetString2(39533);
                // The permission is compared below as text, so only the exact strings "1" and "2"
                // select their special shapes.
                string strpemtwo = SQLDBManger.getDbHelper(DBName).sqltoname(strpemsql, 0);

                // Permissions "1" and "2" differ only in the fragment placed before c_id, and
                // neither embeds UserId. Every other value uses the per-user shape, which filters
                // by the escaped UserId.
                if (strpemtwo == "1")
                {
                    strWhere = string.Format(StringTable.GetString2(39576) + grp + StringTable.GetString2(39158) + sqlCol + StringTable.GetString2(39101) + sqlSubTable + StringTable.GetString2(39120) + grp + StringTable.GetString2(39143) + sqlTable + StringTable.GetString2(39627) + c_id + StringTable.GetString2(39411) + sqlSubTable);
                }
                else if (strpemtwo == "2")
                {
                    strWhere = string.Format(StringTable.GetString2(39734) + grp + StringTable.GetString2(39158) + sqlCol + StringTable.GetString2(39101) + sqlSubTable + StringTable.GetString2(39120) + grp + StringTable.GetString2(39143) + sqlTable + StringTable.GetString2(39787) + c_id + StringTable.GetString2(39411) + sqlSubTable);
                }
                else
                {
                    strWhere = string.Format(StringTable.GetString2(39734) + grp + StringTable.GetString2(39158) + sqlCol + StringTable.GetString2(39101) + sqlSubTable + StringTable.GetString2(39120) + grp + StringTable.GetString2(39143) + sqlTable + StringTable.GetString2(39892) + grp + StringTable.GetString2(39329) + EscapeSqlValue(UserId) + StringTable.GetString2(39364) + c_id + StringTable.GetString2(39411) + sqlSubTable);
                }
            }
            return SQLDBManger.getDbHelper(DBName).Query(strWhere).Tables[0];
        }

        /// <summary>
        /// Returns the PriceType rows whose parentKind matches the price_KIND of any row with
        /// Price_Code equal to PtypeCode. An unknown code gives an empty table rather than an
        /// error.
        /// </summary>
        public override DataTable GetCommoditiesByGroup(string PtypeCode, string DBName)
        {
            StringBuilder strSqlBuilder = new StringBuilder();
            strSqlBuilder.Append(string.Format("select * from PriceType where parentKind in(select price_KIND from PriceType where Price_Code='{0}')", EscapeSqlValue(PtypeCode)));
            return SQLDBManger.getDbHelper(DBName).Query(strSqlBuilder.ToString()).Tables[0];
        }

        /// <summary>
        /// The mode is always "+", so this path only ever asks the procedure to add. The values are
        /// bound as parameters and are not passed through EscapeSqlValue.
        /// </summary>
        public override int UpdateRALMEVELCommoditiesRights(string EditionName, string PCode, string PZT, string UserId, string DBName)
        {
            string mode = "+";
            SqlParameter[] param ={
                                      new SqlParameter("@mode",mode),
                                      new SqlParameter("@userid",UserId),
                                      new SqlParameter("@pricetypeid",PCode),
                                      new SqlParameter("@pricetypename",PZT),
                                      new SqlParameter("@editionname",EditionName)
                                  };
            // Returns 1 when IsRunProcedure reports true and 0 otherwise, so callers cannot tell
            // how many rows changed.
            if (SQLDBManger.getDbHelper(DBName).IsRunProcedure("t_UpdateRALMEVELPriceRights", param))
                return 1;
            else
                return 0;
        }

        /// <summary>
        /// Follows the same branch order as GetRALMEVELCommoditiesRightsList but uses company
        /// fragments for c_id, grp and sqlCol. It keeps the same sqlTable and sqlSubTable
        /// fragments, and ParId filters on t_tb.ID.
        /// </summary>
        public override DataTable GetWTCompaniesRights(string sqlWhere, string order, string ParId, string UserId, string DBName)
        {
            string strWhere = "";
            string c_id = "";
            string grp = "";
            string sqlCol = "";
            string sqlTable = "";
            string sqlSubTable = "";
            if (ParId != "")
            {
                // As in the commodity list, a null ParId also lands here and is rendered as empty
                // text.
                c_id = "and t_tb.ID=" + EscapeSqlValue(ParId) + StringTable.GetString2(75);
            }
            if (ParId == "")
            {
                c_id = StringTable.GetString2(40372);
            }
            grp = StringTable.GetString2(40409);
            sqlCol = StringTable.GetString2(40430);
            sqlTable = StringTable.GetString2(39003);
            sqlSubTable = StringTable.GetString2(39022);
            if (UserId == "admin")
            {
                strWhere = string.Format(StringTable.GetString2(40449) + grp + StringTable.GetString2(40498) + sqlCol + StringTable.GetString2(39101) + sqlSubTable + StringTable.GetString2(39120) + grp + StringTable.GetString2(39143) + sqlTable + StringTable.GetString2(40517) + grp + StringTable.GetString2(40665) + EscapeSqlValue(UserId) + StringTable.GetString2(40702) + c_id + StringTable.GetString2(39411) + sqlSubTable);
            }
            else
            {
                // This mirrors the permission lookup in GetRALMEVELCommoditiesRightsList. Results other
                // than "1" or "2" fall back to the per-user query.
                string strpemsql = StringTable.GetString2(40749) + EscapeSqlValue(UserId) + StringTable.GetString2(39533);
                string strpemtwo = SQLDBManger.getDbHelper(DBName).sqltoname(strpemsql, 0);

                if (strpemtwo == "1")
                {
                    strWhere = string.Format(StringTable.GetString2(40850) + grp + StringTable.GetString2(40498) + sqlCol + StringTable.GetString2(39101) + sqlSubTable + StringTable.GetString2(39120) + grp + StringTable.GetString2(39143) + sqlTable + StringTable.GetString2(40901) + c_id + StringTable.GetString2(39411) + sqlSubTable);
                }
                else if (strpemtwo == "2")
                {
                    strWhere = string.Format(StringTable.GetString2(40850) + grp + StringTable.GetString2(40498) + sqlCol + StringTable.GetString2(39101) + sqlSubTable + StringTable.GetString2(39120) + grp + StringTable.GetString2(39143) + sqlTable + StringTable.GetString2(41008) + c_id + StringTable.GetString2(39411) + sqlSubTable);
                }
                else
                {
                    // Unlike the commodity list, this fallback starts with a different leading
                    // fragment from the "1" and "2" branches.
                    strWhere = string.Format(StringTable.GetString2(41113) + grp + StringTable.GetString2(40498) + sqlCol + StringTable.GetString2(39101) + sqlSubTable + StringTable.GetString2(39120) + grp + StringTable.GetString2(39143) + sqlTable + StringTable.GetString2(41164) + grp + StringTable.GetString2(39329) + EscapeSqlValue(UserId) + StringTable.GetString2(40702) + c_id + StringTable.GetString2(39411) + sqlSubTable);
                }
            }
            return SQLDBManger.getDbHelper(DBName).Query(strWhere).Tables[0];
        }

        public override int UpdateRALMEVELCompaniesRights(string EditionName, string BCode, string BZT, string UserId, string DBName)
        {
            string mode = StringTable.GetString2(41322);
            SqlParameter[] param ={
                                      new SqlParameter("@mode",mode),
                                      new SqlParameter("@userid",UserId),
                                      new SqlParameter("@pricetypeid",BCode),
                                      new SqlParameter("@pricetypename",BZT),
                                      new SqlParameter("@editionname",EditionName)
                                  };
            if (SQLDBManger.getDbHelper(DBName).IsRunProcedure("t_UpdateRALMEVELPriceRights", param))
                return 1;
            else
                return 0;
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal: a'b becomes
        /// a''b. Null is returned unchanged, and later concatenation renders it as empty text.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
