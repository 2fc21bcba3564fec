/*
 * Builds and runs the SQL behind two dealer dropdowns, commodities and banks, against the database
 * named by DBName. Each method first turns its parent or type argument into a filter fragment. It
 * then picks a query shape from the user argument: either one fixed user value, or the user's
 * ClassID looked up by joining Users to Class. Query text is assembled from numbered StringTable
 * entries joined with table, column and sort names that are also read from StringTable. Caller
 * values placed into the SQL go through EscapeSql first.
 */
using System;
using System.Text;
using Support;

namespace DBUtility.WEBEditionName
{
    public partial class WebEditionRepository : BaseWEBEditionName
    {
        /// <summary>
        /// 商品下拉框
        /// </summary>
        public override System.Data.DataTable GetDealerCommoditiesSelector(string sqlWhere, string order, string parid, string userid, string DBName)
        {
            string sqlstr_1 = "";
            string sqlstr_2 = "";
            string atblname = "";
            string acname = "";
            string apname = "";
            string astype = "";
            // When parid is the StringHolder.Text instance, both this block and the next one run,
            // so the next assignment decides the filter.
            if (parid != "" || object.ReferenceEquals(parid, StringHolder.Text))
            {
                sqlstr_2 = StringTable.GetString2(38897) + EscapeSql(parid) + StringTable.GetString2(75);
            }
            if (parid == "" || object.ReferenceEquals(parid, StringHolder.Text))
            {
                sqlstr_2 = StringTable.GetString2(38926);
            }

            // These table and column names are spliced into the query text without escaping,
            // because they come from StringTable rather than from the caller.
            atblname = StringTable.GetString2(38963);
            acname = StringTable.GetString2(38984);
            apname = StringTable.GetString2(39003);
            astype = StringTable.GetString2(39022);

            // A userid equal to entry 39039 gets its own query, which embeds the escaped userid
            // directly instead of first looking up the user's class.
            if (userid == StringTable.GetString2(39039))
            {
                sqlstr_1 = string.Format(StringTable.GetString2(317834) + acname + StringTable.GetString2(39101) + astype
                    + StringTable.GetString2(39120) + atblname + StringTable.GetString2(39143) + atblname
                    + StringTable.GetString2(39158) + apname + StringTable.GetString2(317883) + atblname
                    + StringTable.GetString2(39329) + EscapeSql(userid) + StringTable.GetString2(39364) + sqlstr_2
                    + StringTable.GetString2(39411) + astype);
            }
            else
            {
                System.Text.StringBuilder _stringBuilder = new System.Text.StringBuilder();
                // The escaped user name sits inside single quotes. sqltoname then returns column 0
                // of the result as a string, which the branches below compare.
                _stringBuilder = _stringBuilder.Append(" select ClassID from Users left outer join Class on Users.SID = Class.SID where  UserName= '" + EscapeSql(userid) + "'");

                string value = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).sqltoname(_stringBuilder.ToString(), 0);
                // There are three outcomes: the "--" result, the salesperson-category literal, or
                // any other ClassID. Only the last one again embeds the userid, through the same
                // 39329/39364 pair used in the fixed-user query.
                if (value == "--")
                {
                    sqlstr_1 = string.Format(StringTable.GetString2(39576) + atblname + StringTable.GetString2(39158) + acname
                        + StringTable.GetString2(39101) + astype + StringTable.GetString2(39120) + atblname
                        + StringTable.GetString2(39143) + apname + StringTable.GetString2(39627) + sqlstr_2
                        + StringTable.GetString2(39411) + astype);
                }
                else if (value == "售货员类别ID")
                {
                    sqlstr_1 = string.Format(StringTable.GetString2(39734) + atblname + StringTable.GetString2(39158) + acname
                        + StringTable.GetString2(39101) + astype + StringTable.GetString2(39120) + atblname
                        + StringTable.GetString2(39143) + apname + StringTable.GetString2(39787) + sqlstr_2
                        + StringTable.GetString2(39411) + astype);
                }
                else
                {
                    sqlstr_1 = string.Format(StringTable.GetString2(39734) + atblname + StringTable.GetString2(39158) + acname
                        + StringTable.GetString2(39101) + astype + StringTable.GetString2(39120) + atblname
                        + StringTable.GetString2(39143) + apname + StringTable.GetString2(489886) + atblname
                        + StringTable.GetString2(39329) + EscapeSql(userid) + StringTable.GetString2(39364) + sqlstr_2
                        + StringTable.GetString2(39411) + astype);
                }
            }

            // Only the first table of the returned DataSet is handed back to the caller.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sqlstr_1).Tables[0];
        }

        /// <summary>
        /// 银行下拉框
        /// </summary>
        public override System.Data.DataTable GetDealerBankSelector(string typeId, string UserId, string aparidd, string DBName)
        {
            string sqlstr_2 = "";

            System.Data.DataTable vDataTable = new System.Data.DataTable();
            // constmode is read from PosList before the filter is built. Only the first column of
            // the first row is consulted below.
            string getconstmodel = "select constmode from  PosList";
            System.Data.DataTable dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(getconstmodel).Tables[0];

            // Exactly one of these two blocks runs. An empty typeId gets the fixed filter 42404;
            // any other value is escaped and quoted between entries 42375 and 75.
            if (typeId == "")
            {
                sqlstr_2 = StringTable.GetString2(42404);
            }
            if (typeId != "")
            {
                sqlstr_2 = StringTable.GetString2(42375) + EscapeSql(typeId) + StringTable.GetString2(75);
            }

            if (dt.Rows.Count > 0)
            {
                // An empty constmode leaves the filter from above exactly as it was.
                if (dt.Rows[0][0].ToString() == "")
                {
                }
                else if (dt.Rows[0][0].ToString() == StringTable.GetString2(401732))
                {
                    // The same rule repeats in every branch. A typeId equal to entry 28461 appends
                    // 401745 to the existing filter. A typeId of five or more characters throws
                    // that filter away and rebuilds it around the escaped typeId, then adds a
                    // suffix chosen by the mode. For example, "12345" triggers the rebuild, while
                    // "123" keeps the filter from above.
                    if (typeId == StringTable.GetString2(28461))
                    {
                        sqlstr_2 += StringTable.GetString2(401745);
                    }
                    else if (typeId.Length >= 5)
                    {
                        sqlstr_2 = StringTable.GetString2(401802) + EscapeSql(typeId) + StringTable.GetString2(401835);
                        sqlstr_2 += StringTable.GetString2(401882);
                    }
                }
                else if (dt.Rows[0][0].ToString() == StringTable.GetString2(402204))
                {
                    // This mode and mode 490082 share suffix 402217. Only the constmode comparison
                    // differs between the two branches.
                    if (typeId == StringTable.GetString2(28461))
                    {
                        sqlstr_2 += StringTable.GetString2(401745);
                    }
                    else if (typeId.Length >= 5)
                    {
                        sqlstr_2 = StringTable.GetString2(401802) + EscapeSql(typeId) + StringTable.GetString2(401835);
                        sqlstr_2 += StringTable.GetString2(402217);
                    }
                }
                else if (dt.Rows[0][0].ToString() == StringTable.GetString2(490082))
                {
                    if (typeId == StringTable.GetString2(28461))
                    {
                        sqlstr_2 += StringTable.GetString2(401745);
                    }
                    else if (typeId.Length >= 5)
                    {
                        sqlstr_2 = StringTable.GetString2(401802) + EscapeSql(typeId) + StringTable.GetString2(401835);
                        sqlstr_2 += StringTable.GetString2(402217);
                    }
                }
                else
                {
                    // Any constmode matching none of the listed entries uses suffix 402539 for
                    // long typeIds.
                    if (typeId == StringTable.GetString2(28461))
                    {
                        sqlstr_2 += StringTable.GetString2(401745);
                    }
                    else if (typeId.Length >= 5)
                    {
                        sqlstr_2 = StringTable.GetString2(401802) + EscapeSql(typeId) + StringTable.GetString2(401835);
                        sqlstr_2 += StringTable.GetString2(402539);
                    }
                }
            }
            else
            {
                // When PosList has no rows, long typeIds get suffix 402863 instead of a mode-based
                // one.
                if (typeId == StringTable.GetString2(28461))
                {
                    sqlstr_2 += StringTable.GetString2(401745);
                }
                else if (typeId.Length >= 5)
                {
                    sqlstr_2 = StringTable.GetString2(401802) + EscapeSql(typeId) + StringTable.GetString2(401835);
                    sqlstr_2 += StringTable.GetString2(402863);
                }
            }

            // The bank query uses its own table and name column, but reuses the apname and astype
            // entries from the commodity selector.
            string atblname = StringTable.GetString2(403379);
            string acname = StringTable.GetString2(42495);
            string apname = StringTable.GetString2(39003);
            string astype = StringTable.GetString2(39022);

            // As in the commodity selector, the fixed user value skips the class lookup and puts
            // the escaped UserId straight into the query.
            if (UserId == StringTable.GetString2(39039))
            {
                string sqlstr = StringTable.GetString2(403400) + acname + StringTable.GetString2(490099) + astype
                    + StringTable.GetString2(45219) + atblname + StringTable.GetString2(403468) + atblname
                    + StringTable.GetString2(403485) + apname + StringTable.GetString2(490132) + atblname
                    + StringTable.GetString2(41672) + EscapeSql(UserId) + StringTable.GetString2(403658) + sqlstr_2;

                // Every branch passes the same freshly created, empty vDataTable to sql_table and
                // returns that call's result directly.
                return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).sql_table(sqlstr, vDataTable);
            }
            else
            {
                System.Text.StringBuilder _stringBuilder = new System.Text.StringBuilder();
                // Entry 318553 supplies the start of the lookup query, which ends in an opening
                // quote. The appended quote closes the escaped UserId literal.
                _stringBuilder = _stringBuilder.Append(StringTable.GetString2(318553) + EscapeSql(UserId) + "'");

                string value = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).sqltoname(_stringBuilder.ToString(), 0);
                // These branches mirror the commodity selector: "--", the salesperson-category
                // literal, or any other class. Each shape ends with the typeId filter built above.
                if (value == "--")
                {
                    string sqlstr = StringTable.GetString2(51580) + acname + StringTable.GetString2(490099) + astype
                        + StringTable.GetString2(403705) + atblname + StringTable.GetString2(403468) + atblname
                        + StringTable.GetString2(403485) + apname + StringTable.GetString2(403730) + sqlstr_2;

                    return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).sql_table(sqlstr, vDataTable);
                }
                else if (value == "售货员类别ID")
                {
                    string sqlstr = StringTable.GetString2(51580) + acname + StringTable.GetString2(490099) + astype
                        + StringTable.GetString2(403705) + atblname + StringTable.GetString2(403468) + atblname
                        + StringTable.GetString2(403485) + apname + StringTable.GetString2(403843) + sqlstr_2;

                    return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).sql_table(sqlstr, vDataTable);
                }
                else
                {
                    // The fallback branch is the only lookup branch that embeds the UserId a
                    // second time, using the same 41672/403658 pair as the fixed-user query.
                    string sqlstr = StringTable.GetString2(51580) + acname + StringTable.GetString2(490099) + astype
                        + StringTable.GetString2(403956) + atblname + StringTable.GetString2(403468) + atblname
                        + StringTable.GetString2(403485) + apname + StringTable.GetString2(490304) + atblname
                        + StringTable.GetString2(41672) + EscapeSql(UserId) + StringTable.GetString2(403658) + sqlstr_2;

                    return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).sql_table(sqlstr, vDataTable);
                }
            }
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal; for example,
        /// O'Neil becomes O''Neil. A null value is returned as null, and C# string concatenation
        /// treats that null as empty text.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
