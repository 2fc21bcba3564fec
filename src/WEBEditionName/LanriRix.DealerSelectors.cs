/*
 * Builds and runs SQL that returns a rights table and dealer commodity and bank selector tables
 * from the database named by DBName. Each statement is pieced together from text fragments looked
 * up by number through StringTable.GetString2 and from caller values that are first passed through
 * EscapeSqlLiteral. Each method picks one of several statement shapes by testing whether inputs
 * are empty or equal fragment 28461. The commodity and bank selectors also branch on a value read
 * for the user through sqltoname. A database helper is fetched from SQLDBManger.getDbHelper on
 * each call and no state is kept between calls, while the commodity rights update passes its
 * values as procedure parameters rather than as text.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Text;
using DBUtility.DBManager;
using Support;

namespace DBUtility.WEBEditionName
{
    public partial class LanriRix : BaseWEBEditionName
    {
        /// <summary>
        /// Builds one query from three pieces: a head and tail chosen by whether SetUserTypeID is
        /// blank, the optional filter clauses collected in getComCodeSql, and the fixed fragment
        /// held in qxNotSql, in that order.
        /// </summary>
        public override DataTable GetRightsTableLists(string SetUserTypeID, string parid, string DBName)
        {
            StringBuilder sql = new StringBuilder();
            StringBuilder getComCodeSql = new StringBuilder();
            StringBuilder qxNotSql = new StringBuilder().Append(StringTable.GetString2(316846));
            // Escaping happens before the Trim checks below, so those checks see the escaped
            // value, and a value made only of spaces counts as blank and adds no clause.
            parid = EscapeSqlLiteral(parid);
            SetUserTypeID = EscapeSqlLiteral(SetUserTypeID);

            if (parid.Trim() != "")
            {
                // For example, parid "A1" with a blank SetUserTypeID yields head 317535, the parid
                // clause, the qxNotSql fragment, then tail 317801.
                getComCodeSql.Append(StringTable.GetString2(317194) + parid + StringTable.GetString2(3548));
            }
            if (SetUserTypeID.Trim() != "")
            {
                // The user type clause is appended after any parid clause, so with both inputs set
                // the filter holds both clauses in that order.
                getComCodeSql.Append(StringTable.GetString2(317217) + SetUserTypeID + StringTable.GetString2(4510));
                sql.Append(string.Concat(StringTable.GetString2(317246), getComCodeSql, qxNotSql, StringTable.GetString2(317480)));
            }
            else
            {
                sql.Append(string.Concat(StringTable.GetString2(317535), getComCodeSql, qxNotSql, StringTable.GetString2(317801)));
            }
            // Only the first table of the returned set is handed back.
            return SQLDBManger.getDbHelper(DBName).Query(sql.ToString()).Tables[0];
        }

        public override DataTable GetDealerCommoditiesSelector(string sqlWhere, string order, string parid, string userid, string DBName)
        {
            string sqlStr = "";
            string strSqlWhere = ""; ;
            string strT3 = "";
            string strT1 = "";
            string strT4 = "";
            string strW = "";
            parid = EscapeSqlLiteral(parid);
            userid = EscapeSqlLiteral(userid);
            // These two tests are exclusive, so strSqlWhere ends as either the parid clause or the
            // fixed fragment used for an empty parid.
            if (parid != "")
            {
                strSqlWhere = StringTable.GetString2(38897) + parid + StringTable.GetString2(75);
            }
            if (parid == "")
            {
                strSqlWhere = StringTable.GetString2(38926);
            }
            // These four fragments fill the same slots in every query shape below and differ only
            // in the connecting text around them.
            strT3 = StringTable.GetString2(897750);
            strT1 = StringTable.GetString2(897773);
            strT4 = StringTable.GetString2(897794);
            strW = StringTable.GetString2(897815);

            // When userid equals fragment 28461, no lookup is made and the query joins on userid
            // directly, with strSqlWhere appended.
            if (userid == StringTable.GetString2(28461))
            {
                sqlStr = $"{StringTable.GetString2(51580)}{strT1}{StringTable.GetString2(39101)}{strW}{StringTable.GetString2(897889)}{strT3}{StringTable.GetString2(41482)}{strT4}{StringTable.GetString2(1042416)}{strT3}{StringTable.GetString2(39329)}{userid}{StringTable.GetString2(902500)}{strSqlWhere}";
            }
            else
            {
                string sql = StringTable.GetString2(318047) + userid + StringTable.GetString2(39533);
                // The single value read for this user selects the branch: fragment 14213, fragment
                // 2997, or anything else, which falls through to the last branch.
                string result = SQLDBManger.getDbHelper(DBName).sqltoname(sql, 0);
                if (result == StringTable.GetString2(14213))
                {
                    // Within each matched branch, a parid equal to fragment 28461 drops the parid
                    // filter, and any other parid, empty included, appends strSqlWhere.
                    if (parid == StringTable.GetString2(28461))
                    {
                        sqlStr = $"{StringTable.GetString2(51580)}{strT1}{StringTable.GetString2(39101)}{strW}{StringTable.GetString2(39120)}{strT3}{StringTable.GetString2(41482)}{strT4}{StringTable.GetString2(1042592)}";
                    }
                    else
                    {
                        sqlStr = $"{StringTable.GetString2(51580)}{strT1}{StringTable.GetString2(39101)}{strW}{StringTable.GetString2(39120)}{strT3}{StringTable.GetString2(41482)}{strT4}{StringTable.GetString2(1042780)}{strSqlWhere}";
                    }
                }
                else if (result == StringTable.GetString2(2997))
                {
                    if (parid == StringTable.GetString2(28461))
                    {
                        sqlStr = $"{StringTable.GetString2(51580)}{strT1}{StringTable.GetString2(39101)}{strW}{StringTable.GetString2(39120)}{strT3}{StringTable.GetString2(41482)}{strT4}{StringTable.GetString2(1042934)}";
                    }
                    else
                    {
                        sqlStr = $"{StringTable.GetString2(51580)}{strT1}{StringTable.GetString2(39101)}{strW}{StringTable.GetString2(39120)}{strT3}{StringTable.GetString2(41482)}{strT4}{StringTable.GetString2(1043120)}{strSqlWhere}";
                    }
                }
                else
                {
                    // The fallback embeds userid in the query text, as the 28461 case above also
                    // does.
                    sqlStr = $"{StringTable.GetString2(51580)}{strT1}{StringTable.GetString2(39101)}{strW}{StringTable.GetString2(39120)}{strT3}{StringTable.GetString2(41482)}{strT4}{StringTable.GetString2(1043272)}{strT3}{StringTable.GetString2(39329)}{userid}{StringTable.GetString2(902500)}{strSqlWhere}";
                }
            }
            // Runs the chosen text through Query and returns its first table.
            return SQLDBManger.getDbHelper(DBName).Query(sqlStr).Tables[0];
        }

        public override DataTable GetDealerBankSelector(string typeId, string UserId, string aparidd, string DBName)
        {
            string sqlStr = "";
            string strSqlWhere = "";
            string strT3 = "";
            string strT1 = "";
            string strT4 = "";
            string ds = "";
            typeId = EscapeSqlLiteral(typeId);
            UserId = EscapeSqlLiteral(UserId);

            System.Data.DataTable setUsreidss = new System.Data.DataTable();
            // The first two tests both set strSqlWhere, but the if/else chain that follows
            // replaces it on every path, so only that chain decides the final filter.
            if (typeId != "")
            {
                strSqlWhere = StringTable.GetString2(42375) + typeId + StringTable.GetString2(75);
            }
            if (typeId == "")
            {
                strSqlWhere = StringTable.GetString2(42404);
            }

            if (typeId == "" || typeId == StringTable.GetString2(28461))
            {
                strSqlWhere = StringTable.GetString2(1043456);
                strSqlWhere = strSqlWhere + StringTable.GetString2(1043493);
            }
            else if (typeId.Length <= 5)
            {
                strSqlWhere = StringTable.GetString2(900730) + typeId + StringTable.GetString2(97386);
                strSqlWhere = strSqlWhere + StringTable.GetString2(1043558);
            }
            else
            {
                strSqlWhere = StringTable.GetString2(900730) + typeId + StringTable.GetString2(397051);
            }
            strT3 = StringTable.GetString2(901077);
            strT1 = StringTable.GetString2(901100);
            strT4 = StringTable.GetString2(901121);
            ds = StringTable.GetString2(901146);
            // As in the commodity selector, a user id equal to fragment 28461 skips the lookup and
            // places UserId directly in the query.
            if (UserId == StringTable.GetString2(28461))
            {
                sqlStr = $"{StringTable.GetString2(901165)}{strT1}{StringTable.GetString2(45200)}{ds}{StringTable.GetString2(45219)}{strT3}{StringTable.GetString2(45181)}{strT4}{StringTable.GetString2(1043754)}{strT3}{StringTable.GetString2(45796)}{UserId}{StringTable.GetString2(45414)}{strSqlWhere}{StringTable.GetString2(1043924)}";
            }
            else
            {
                // This uses a different lookup fragment from the commodity selector's lookup,
                // 318553 instead of 318047, but shares the same closing fragment, 39533.
                string sql = StringTable.GetString2(318553) + UserId + StringTable.GetString2(39533);
                string result = SQLDBManger.getDbHelper(DBName).sqltoname(sql, 0);
                if (result == StringTable.GetString2(14213))
                {
                    // A typeId equal to fragment 28461 uses a query with no type filter, and any
                    // other value appends strSqlWhere and closing fragment 1043924.
                    if (typeId == StringTable.GetString2(28461))
                    {
                        sqlStr = $"{StringTable.GetString2(901352)}{strT1}{StringTable.GetString2(45200)}{ds}{StringTable.GetString2(45219)}{strT3}{StringTable.GetString2(45181)}{strT4}{StringTable.GetString2(1043961)}";

                    }
                    else
                    {
                        sqlStr = $"{StringTable.GetString2(901577)}{strT1}{StringTable.GetString2(45200)}{ds}{StringTable.GetString2(45219)}{strT3}{StringTable.GetString2(45181)}{strT4}{StringTable.GetString2(901606)}{strSqlWhere}{StringTable.GetString2(1043924)}";

                    }
                }
                else if (result == StringTable.GetString2(2997))
                {
                    if (typeId == StringTable.GetString2(28461))
                    {
                        sqlStr = $"{StringTable.GetString2(901352)}{strT1}{StringTable.GetString2(45200)}{ds}{StringTable.GetString2(45219)}{strT3}{StringTable.GetString2(45181)}{strT4}{StringTable.GetString2(1044195)}";
                    }
                    else
                    {
                        sqlStr = $"{StringTable.GetString2(901577)}{strT1}{StringTable.GetString2(45200)}{ds}{StringTable.GetString2(45219)}{strT3}{StringTable.GetString2(45181)}{strT4}{StringTable.GetString2(901911)}{strSqlWhere}{StringTable.GetString2(1043924)}";
                    }
                }
                else
                {
                    sqlStr = $"{StringTable.GetString2(901352)}{strT1}{StringTable.GetString2(45200)}{ds}{StringTable.GetString2(45219)}{strT3}{StringTable.GetString2(45181)}{strT4}{StringTable.GetString2(1044427)}{strT3}{StringTable.GetString2(41672)}{UserId}{StringTable.GetString2(45414)}{strSqlWhere}{StringTable.GetString2(1043924)}";
                }
            }
            // Unlike the other methods, this one fetches through sql_table and passes in the new
            // empty table setUsreidss.
            return SQLDBManger.getDbHelper(DBName).sql_table(sqlStr, setUsreidss);
        }

        public override DataTable GetDealerBranchSelector(string strWhere, string order, string parid, string userid, string DBName)
        {
            System.Data.DataTable _sql = new System.Data.DataTable();
            return _sql;
        }

        public override int UpdateCommoditiesRights(string EditionName, string pcode, string zt, string userid, string DBName)
        {
            // This fragment is sent as the value of the first procedure parameter rather than
            // being run as a statement.
            string sql = StringTable.GetString2(40200);
            IDataParameter[] parameters ={
                new SqlParameter(StringTable.GetString2(40203),sql),
                new SqlParameter(StringTable.GetString2(40224),userid),
                new SqlParameter(StringTable.GetString2(40241),pcode),
                new SqlParameter(StringTable.GetString2(40260),zt),new SqlParameter(StringTable.GetString2(40275),EditionName)
                 };
            // Calls the stored procedure named by fragment 322079, with userid, pcode, zt and
            // EditionName bound as SqlParameter values so they are not spliced into command text.
            bool b = SQLDBManger.getDbHelper(DBName).IsRunProcedure(StringTable.GetString2(322079), parameters);
            if (b)
                return 1;
            else
                return 1;
        }
    }
}
