/*
 * Builds and runs SQL queries against a per-database helper chosen by DbName and returns the first
 * table of each result. JsonGetWeifang runs a preliminary query whose first cell picks one of
 * three query forms. GetPtypeList and GetStockList first run up to three lookup queries that set
 * the colon, classname and ptname flags. They then build a filter fragment from the parent id or
 * search fields, and the flags decide whether the default list query or a per-login variant runs.
 * Every text argument that is concatenated into SQL passes through EscapeSql before it is used.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Model;
using DBUtility;
using Support;


namespace DBUtility.PhoneInterface
{
    partial class BillAuditPhoneInterface : BasePhoneInterface
    {
        public override DataTable JsonGetWeifang(string DbName, string ename, string bdate, string edate)
        {
            // The name and both dates are spliced into the flag query and into every form of the
            // final query, so all three are escaped before either query is built.
            ename = EscapeSql(ename);
            bdate = EscapeSql(bdate);
            edate = EscapeSql(edate);
            System.Data.DataTable dt = new System.Data.DataTable();
            String sql = "";
            String s = "";
            s = StringTable.GetString2(1524561) + edate + StringTable.GetString2(1524701) + bdate + StringTable.GetString2(1524764) + ename + StringTable.GetString2(1524805);
            // This preliminary query only chooses the SQL form; its rows are not returned to the
            // caller.
            System.Data.DataTable flagTable = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(s).Tables[0];
            if (flagTable.Rows.Count > 0)
            {
                // Only the first cell of the first row is checked. Any value other than "1"
                // selects the longer form, which uses the date pair twice and the name twice.
                if (flagTable.Rows[0][0].ToString() != "1")
                {
                    sql = StringTable.GetString2(1757392) + ename + StringTable.GetString2(1546399) + edate + StringTable.GetString2(1546438) + bdate + StringTable.GetString2(1546479) + edate +
                        StringTable.GetString2(1524701) + bdate + StringTable.GetString2(1546675) + ename + StringTable.GetString2(1758150) + edate + StringTable.GetString2(1527486) + bdate + StringTable.GetString2(1759278);
                }
                else
                {
                    sql = StringTable.GetString2(1759558) + ename + StringTable.GetString2(1546399) + edate + StringTable.GetString2(1546438) + bdate + StringTable.GetString2(1760314);
                }
            }
            else
            {
                // With no flag row, the query matches the "1" form except for its closing
                // fragment.
                sql = StringTable.GetString2(1759558) + ename + StringTable.GetString2(1546399) + edate + StringTable.GetString2(1546438) + bdate + StringTable.GetString2(1761404);
            }
            // Both the flag query and the result query go through getDbHelper(DbName), so they run
            // against the same database.
            System.Data.DataTable resultTable = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            return resultTable;
        }

        /// <summary>
        /// Of the inputs concatenated into SQL here, PY is the only one not escaped.
        /// </summary>
        public override DataTable GetPtypeList(string DBName, string loginid, string Parid, string UserCode, string FullName, string PY, string Stand, string Type)
        {
            loginid = EscapeSql(loginid);
            Parid = EscapeSql(Parid);
            UserCode = EscapeSql(UserCode);
            FullName = EscapeSql(FullName);
            Stand = EscapeSql(Stand);
            Type = EscapeSql(Type);
            string colon = "";
            string classname = "";
            string ptname = "";
            string a1 = StringTable.GetString2(1551212);
            System.Data.DataTable dt1 = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(a1).Tables[0];
            // If this lookup returns no rows, colon stays empty. In that case the test before the
            // final query fails and the default query runs.
            if (dt1 != null && dt1.Rows.Count != 0)
            {
                if (dt1.Rows[0][StringTable.GetString2(356128)].ToString().Equals(StringTable.GetString2(356149)))
                {
                    colon = StringTable.GetString2(13187);
                }
                else
                {
                    colon = StringTable.GetString2(2997);
                }
            }
            // classname is always given one of the two flag values, and which one depends only on
            // whether this login-specific lookup returns any rows.
            a1 = StringTable.GetString2(1551327) + loginid + StringTable.GetString2(1551418);
            dt1 = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(a1).Tables[0];
            if (dt1 != null && dt1.Rows.Count != 0)
            {
                classname = StringTable.GetString2(13187);
            }
            else
            {
                classname = StringTable.GetString2(2997);
            }
            a1 = StringTable.GetString2(1551495) + loginid + StringTable.GetString2(16329);
            dt1 = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(a1).Tables[0];
            // ptname stays empty when this lookup finds no row, and an empty value counts as "not
            // equal" in the final test.
            if (dt1 != null && dt1.Rows.Count != 0)
            {
                if (dt1.Rows[0][StringTable.GetString2(1551582)].ToString().Equals(StringTable.GetString2(13187)))
                {
                    ptname = StringTable.GetString2(13187);
                }
                else
                {
                    ptname = StringTable.GetString2(2997);
                }
            }


            string strwhere = StringTable.GetString2(274388);
            // The parent filter names Parid twice. One particular Parid value then resets the
            // filter to the base fragment, so that value lists without a parent restriction.
            if (!string.IsNullOrEmpty(Parid))
            {
                strwhere += StringTable.GetString2(1551597) + Parid + StringTable.GetString2(1551630) + Parid + StringTable.GetString2(1551663);
                if (Parid.Equals(StringTable.GetString2(1551706)))
                {
                    strwhere = StringTable.GetString2(274388);
                }
            }

            // A non-blank UserCode replaces strwhere completely, discarding any parent filter
            // built above, and applies the code, name, Stand and Type filters together.
            if (!string.IsNullOrEmpty(UserCode.Trim()))
            {
                strwhere = StringTable.GetString2(274388) + StringTable.GetString2(1551713) + UserCode + StringTable.GetString2(1551760) + FullName + StringTable.GetString2(1551809) + Stand + StringTable.GetString2(1551858) + Type + StringTable.GetString2(1293065);
            }

            string sql = "";
            // The per-login query runs only when colon holds the GetString2(13187) value, ptname
            // does not, and classname does not. Every other combination falls back to the default
            // query, including the empty flags left when lookups return no rows.
            if (colon.Equals(StringTable.GetString2(13187)) && !ptname.Equals(StringTable.GetString2(13187)))
            {
                if (classname.Equals(StringTable.GetString2(13187)))
                {
                    sql = StringTable.GetString2(1551899) + strwhere + StringTable.GetString2(5333);
                }
                else
                {
                    // This variant appends loginid after the filter, so the same strwhere is also
                    // scoped to the calling login.
                    sql = StringTable.GetString2(1552147) + strwhere + StringTable.GetString2(1552483) + loginid + StringTable.GetString2(1552516);
                }
            }
            else
            {
                sql = StringTable.GetString2(1551899) + strwhere + StringTable.GetString2(5333);
            }
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        public override DataTable GetStockList(string DBName, string loginid, string parid)
        {
            loginid = EscapeSql(loginid);
            parid = EscapeSql(parid);
            string colon = "";
            string classname = "";
            string ptname = "";
            // The lookups follow the same pattern as in GetPtypeList. Here, though, the classname
            // and ptname lookups are nested inside the colon check, and the classname lookup uses
            // a different query.
            string a1 = StringTable.GetString2(1551212);
            System.Data.DataTable dt1 = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(a1).Tables[0];
            if (dt1 != null && dt1.Rows.Count != 0)
            {
                if (dt1.Rows[0][StringTable.GetString2(356128)].ToString().Equals(StringTable.GetString2(356149)))
                {
                    colon = StringTable.GetString2(13187);
                }
                else
                {
                    colon = StringTable.GetString2(2997);
                }
                // This lookup runs only when the first query returned rows. If it did not,
                // classname and ptname stay empty, and the final test selects the default scope.
                a1 = StringTable.GetString2(1552591) + loginid + StringTable.GetString2(1552682);
                dt1 = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(a1).Tables[0];
                if (dt1 != null && dt1.Rows.Count != 0)
                {
                    classname = StringTable.GetString2(13187);
                }
                else
                {
                    classname = StringTable.GetString2(2997);
                }
                a1 = StringTable.GetString2(1551495) + loginid + StringTable.GetString2(16329);
                dt1 = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(a1).Tables[0];
                if (dt1 != null && dt1.Rows.Count != 0)
                {
                    if (dt1.Rows[0][StringTable.GetString2(1551582)].ToString().Equals(StringTable.GetString2(13187)))
                    {
                        ptname = StringTable.GetString2(13187);
                    }
                    else
                    {
                        ptname = StringTable.GetString2(2997);
                    }
                }
            }

            string strwhere = StringTable.GetString2(274388);
            string scope = "";
            // Unlike GetPtypeList, the parent filter is appended without checking for an empty
            // parid, and no search-field branch replaces it.
            strwhere += StringTable.GetString2(1762508) + parid + StringTable.GetString2(1551630) + parid + StringTable.GetString2(1762543);
            if (string.Equals(parid, StringTable.GetString2(1551706)))
            {
                strwhere = StringTable.GetString2(274388);
            }

            // The condition also passes when classname is the GetString2(2997) value. For example,
            // colon set, an empty classname lookup giving 2997, and ptname 2997 lead to the
            // per-login scope, while ptname 13187 selects the default scope.
            if ((colon.Equals(StringTable.GetString2(13187)) || classname.Equals(StringTable.GetString2(2997))) && !ptname.Equals(StringTable.GetString2(13187)))
            {
                if (classname.Equals(StringTable.GetString2(13187)))
                {
                    scope = StringTable.GetString2(1762624) + strwhere;
                }
                else
                {
                    // Only reached with classname 2997. The filter and loginid are placed inside a
                    // per-login query.
                    scope = StringTable.GetString2(1762786) + strwhere + StringTable.GetString2(1553306) + loginid + StringTable.GetString2(1552516);
                }
            }
            else
            {
                scope = StringTable.GetString2(1762624) + strwhere;
            }

            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(scope).Tables[0];
        }
    }
}
