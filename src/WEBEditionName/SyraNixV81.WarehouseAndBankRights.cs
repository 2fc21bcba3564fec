/*
 * Builds and runs permission queries and updates for warehouses and for bank accounts, one query
 * method and one update method per kind. Each query method builds a filter clause from its id
 * argument, then chooses a statement shape: one for a fixed UserId value, and otherwise one picked
 * by a per-user value read from the database. The statement is assembled from keyed StringTable
 * fragments with escaped caller values spliced in. The result is the first table of the query
 * result. The update methods pass five parameters to one stored procedure and turn its boolean
 * outcome into 1 or 0.
 */
using System;
using System.Linq;
using System.Data;
using Model;
using System.Data.SqlClient;
using DBUtility.DBManager;
using Support;
namespace DBUtility.WEBEditionName
{
    public partial class SyraNixV81 : BaseWEBEditionName
    {
        #region 仓库
        /// <summary>
        /// Returns the warehouse rows for one user, filtered by parent id, using the same fragment
        /// sequence in every branch except the branch-specific text and whether the escaped UserId
        /// is spliced in.
        /// </summary>
        public override DataTable GetRALMEVELWarehousesRights(string sqlWhere, string order, string ParId, string UserId, string DBName)
        {
            string sqlTXT = "";
            string sqlw = "", sqln = "", sqlqx = "", sqlm = "", sqlmqx = "";
            // An empty ParId gets a fixed filter fragment; any other value, null included since
            // null != "" is true, is escaped and wrapped between two fragments to form the filter.
            if (ParId != "")
            {
                sqlw = string.Concat(StringTable.GetString2(41325), EscapeSqlValue(ParId), StringTable.GetString2(75));
            }
            if (ParId == "")
            {
                sqlw = StringTable.GetString2(656915);
            }
            sqln = StringTable.GetString2(41391);
            sqlqx = StringTable.GetString2(41412);
            sqlm = StringTable.GetString2(39003);
            sqlmqx = StringTable.GetString2(39022);
            // A UserId equal to this keyed value skips the per-user database lookup and uses an
            // 18-part statement that embeds the escaped UserId.
            if (UserId == StringTable.GetString2(39039))
            {
                string[] str = new string[18];
                str[0] = StringTable.GetString2(41431);
                str[1] = sqln;
                str[2] = StringTable.GetString2(41482);
                str[3] = sqlqx;
                str[4] = StringTable.GetString2(41501);
                str[5] = sqlmqx;
                str[6] = StringTable.GetString2(39120);
                str[7] = sqln;
                str[8] = StringTable.GetString2(39143);
                str[9] = sqlm;
                str[10] = StringTable.GetString2(41520);
                str[11] = sqln;
                str[12] = StringTable.GetString2(41672);
                str[13] = EscapeSqlValue(UserId);
                str[14] = StringTable.GetString2(41709);
                str[15] = sqlw;
                str[16] = StringTable.GetString2(39411);
                str[17] = sqlmqx;
                // string.Format with no arguments still parses braces in the assembled text, so
                // the fragments may hold only doubled braces, which collapse to single ones; a
                // placeholder such as {0} would throw FormatException.
                sqlTXT = string.Format(string.Concat(str), new object[0]);
            }
            else
            {
                // Reads one value for this user through sqltoname, column 0; its result picks one
                // of three statement shapes below.
                string str1 = string.Concat(StringTable.GetString2(41756), EscapeSqlValue(UserId), StringTable.GetString2(39533));
                string str2 = SQLDBManger.getDbHelper(DBName).sqltoname(str1, 0);
                // The two matched branches build 14-part statements that do not embed UserId and
                // differ from each other only in the fragment at index 10.
                if (str2 == StringTable.GetString2(14213))
                {
                    string[] str3 = new string[14];
                    str3[0] = StringTable.GetString2(41857);
                    str3[1] = sqln;
                    str3[2] = StringTable.GetString2(41482);
                    str3[3] = sqlqx;
                    str3[4] = StringTable.GetString2(41501);
                    str3[5] = sqlmqx;
                    str3[6] = StringTable.GetString2(39120);
                    str3[7] = sqln;
                    str3[8] = StringTable.GetString2(39143);
                    str3[9] = sqlm;
                    str3[10] = StringTable.GetString2(41904);
                    str3[11] = sqlw;
                    str3[12] = StringTable.GetString2(39411);
                    str3[13] = sqlmqx;
                    sqlTXT = string.Format(string.Concat(str3), new object[0]);
                }
                else if (str2 == StringTable.GetString2(2997))
                {
                    string[] str4 = new string[14];
                    str4[0] = StringTable.GetString2(42011);
                    str4[1] = sqln;
                    str4[2] = StringTable.GetString2(41482);
                    str4[3] = sqlqx;
                    str4[4] = StringTable.GetString2(41501);
                    str4[5] = sqlmqx;
                    str4[6] = StringTable.GetString2(39120);
                    str4[7] = sqln;
                    str4[8] = StringTable.GetString2(39143);
                    str4[9] = sqlm;
                    str4[10] = StringTable.GetString2(42058);
                    str4[11] = sqlw;
                    str4[12] = StringTable.GetString2(39411);
                    str4[13] = sqlmqx;
                    sqlTXT = string.Format(string.Concat(str4), new object[0]);
                }
                else
                {
                    // Any other lookup result, including one that matches neither keyed value,
                    // uses the 18-part form, which joins sqln a second time and filters on the
                    // escaped UserId.
                    string[] str5 = new string[18];
                    str5[0] = StringTable.GetString2(42163);
                    str5[1] = sqln;
                    str5[2] = StringTable.GetString2(41482);
                    str5[3] = sqlqx;
                    str5[4] = StringTable.GetString2(41501);
                    str5[5] = sqlmqx;
                    str5[6] = StringTable.GetString2(39120);
                    str5[7] = sqln;
                    str5[8] = StringTable.GetString2(39143);
                    str5[9] = sqlm;
                    str5[10] = StringTable.GetString2(42212);
                    str5[11] = sqln;
                    str5[12] = StringTable.GetString2(41672);
                    str5[13] = EscapeSqlValue(UserId);
                    str5[14] = StringTable.GetString2(41709);
                    str5[15] = sqlw;
                    str5[16] = StringTable.GetString2(39411);
                    str5[17] = sqlmqx;
                    sqlTXT = string.Format(string.Concat(str5), new object[0]);
                }
            }
            // The whole statement runs as one query, and only the first returned table is used.
            return SQLDBManger.getDbHelper(DBName).Query(sqlTXT).Tables[0];
        }
        /// <summary>
        /// 获取权限 更新 插入数据
        /// </summary>
        /// <returns></returns>
        public override int UpdateRALMEVELWarehousesRights(string EditionName, string SCode, string SZT, string UserId, string DBName)
        {
            // The two update methods send the same five parameter names to the same procedure;
            // only this first parameter's value differs between them.
            string proce = StringTable.GetString2(42372);
            IDataParameter[] sqlparam = new IDataParameter[5];
            sqlparam[0] = new SqlParameter(StringTable.GetString2(40203), proce);
            sqlparam[1] = new SqlParameter(StringTable.GetString2(40224), UserId);
            sqlparam[2] = new SqlParameter(StringTable.GetString2(40241), SCode);
            sqlparam[3] = new SqlParameter(StringTable.GetString2(40260), SZT);
            sqlparam[4] = new SqlParameter(StringTable.GetString2(40275), EditionName);
            // Returns 1 when IsRunProcedure reports success and 0 otherwise, so callers get no row
            // count.
            if (SQLDBManger.getDbHelper(DBName).IsRunProcedure(StringTable.GetString2(40300), sqlparam))
                return 1;
            else
                return 0;
        }
        #endregion

        #region 账户权限
        /// <summary>
        /// 账户权限
        /// </summary>
        /// <returns></returns>
        public override DataTable GetRALMEVELBankRights(string typeId, string UserId, string aparidd, string type, string DBName)
        {
            // Builds the bank account permission list. Unlike the warehouse query, the assembled
            // text is only concatenated, never passed through string.Format, so braces in
            // fragments pass through unchanged.
            string sqlTXT = "";
            string sqlw = "", sqln = "", sqlqx = "", sqlm = "", sqlmqx = "";
            // This first filter uses a closing fragment that later steps may replace. It survives
            // only when typeId is five characters or shorter and matches none of the three keyed
            // values checked below.
            if (typeId != "")
            {
                sqlw = string.Concat(StringTable.GetString2(42375), EscapeSqlValue(typeId), StringTable.GetString2(75));
            }
            // An empty typeId, or one equal to this keyed value, discards the filter built above
            // and uses a fixed fragment. The next step then appends a second fragment to it.
            if (typeId == "" || typeId == StringTable.GetString2(28461))
            {
                sqlw = StringTable.GetString2(656952);
            }
            if (typeId == "" || typeId == StringTable.GetString2(28461))
            {
                sqlw += StringTable.GetString2(656991);
            }
            else if (!(typeId.Length > 5))
            {
                // typeId must be non-null, because the length test above reads typeId.Length. For
                // short ids, three keyed values each replace the filter with their own fixed
                // clause. For example, a three-character id matching none of them keeps the clause
                // built first.
                if (typeId == StringTable.GetString2(39039))
                {
                    sqlw = StringTable.GetString2(657159);
                }
                else if (typeId == StringTable.GetString2(657345))
                {
                    sqlw = StringTable.GetString2(657356);
                }
                else if (typeId == StringTable.GetString2(657469))
                {
                    sqlw = StringTable.GetString2(657480);
                }
            }
            else
            {
                // Ids longer than five characters, for example one of eight, keep the same opening
                // fragment but end with a different closing fragment than the short form.
                sqlw = string.Concat(StringTable.GetString2(42375), EscapeSqlValue(typeId), StringTable.GetString2(3548));
            }
            sqln = StringTable.GetString2(403379);
            sqlqx = StringTable.GetString2(42495);
            sqlm = StringTable.GetString2(39003);
            sqlmqx = StringTable.GetString2(39022);

            // The UserId compared here uses the same key that typeId is compared against above.
            // When it matches, the 14-part statement embeds the escaped UserId and skips the
            // per-user lookup.
            if (UserId == StringTable.GetString2(28461))
            {
                string[] str = new string[14];
                str[0] = StringTable.GetString2(403400);
                str[1] = sqlqx;
                str[2] = StringTable.GetString2(403435);
                str[3] = sqlmqx;
                str[4] = StringTable.GetString2(45219);
                str[5] = sqln;
                str[6] = StringTable.GetString2(45181);
                str[7] = sqlm;
                str[8] = StringTable.GetString2(657597);
                str[9] = sqln;
                str[10] = StringTable.GetString2(41672);
                str[11] = EscapeSqlValue(UserId);
                str[12] = StringTable.GetString2(403658);
                str[13] = sqlw;
                sqlTXT = string.Concat(str);
            }
            else
            {
                // As in the warehouse query, one looked-up value for the user selects the
                // statement shape, and it is compared with the same two keyed values.
                string sql1 = string.Concat(StringTable.GetString2(45466), EscapeSqlValue(UserId), StringTable.GetString2(39533));
                string ss1 = SQLDBManger.getDbHelper(DBName).sqltoname(sql1, 0);
                // The two matched branches build 10 parts with no UserId and differ only at index
                // 8; the filter clause sqlw always comes last.
                if (ss1 == StringTable.GetString2(14213))
                {
                    string[] parts = new string[10];
                    parts[0] = StringTable.GetString2(51580);
                    parts[1] = sqlqx;
                    parts[2] = StringTable.GetString2(403435);
                    parts[3] = sqlmqx;
                    parts[4] = StringTable.GetString2(403705);
                    parts[5] = sqln;
                    parts[6] = StringTable.GetString2(45181);
                    parts[7] = sqlm;
                    parts[8] = StringTable.GetString2(657751);
                    parts[9] = sqlw;
                    sqlTXT = string.Concat(parts);
                }
                else if (ss1 == StringTable.GetString2(2997))
                {
                    string[] parts = new string[10];
                    parts[0] = StringTable.GetString2(51580);
                    parts[1] = sqlqx;
                    parts[2] = StringTable.GetString2(403435);
                    parts[3] = sqlmqx;
                    parts[4] = StringTable.GetString2(403705);
                    parts[5] = sqln;
                    parts[6] = StringTable.GetString2(45181);
                    parts[7] = sqlm;
                    parts[8] = StringTable.GetString2(657860);
                    parts[9] = sqlw;
                    sqlTXT = string.Concat(parts);
                }
                else
                {
                    // The fallback shape joins sqln again and filters on the escaped UserId before
                    // appending the filter clause.
                    string[] parts = new string[14];
                    parts[0] = StringTable.GetString2(51580);
                    parts[1] = sqlqx;
                    parts[2] = StringTable.GetString2(403435);
                    parts[3] = sqlmqx;
                    parts[4] = StringTable.GetString2(403956);
                    parts[5] = sqln;
                    parts[6] = StringTable.GetString2(45181);
                    parts[7] = sqlm;
                    parts[8] = StringTable.GetString2(657969);
                    parts[9] = sqln;
                    parts[10] = StringTable.GetString2(41672);
                    parts[11] = EscapeSqlValue(UserId);
                    parts[12] = StringTable.GetString2(403658);
                    parts[13] = sqlw;
                    sqlTXT = string.Concat(parts);
                }
            }
            // Only the first table of the query result is returned.
            return SQLDBManger.getDbHelper(DBName).Query(sqlTXT).Tables[0];
        }


        /// <summary>
        /// 获取权限 更新 插入数据
        /// </summary>
        /// <returns></returns>
        public override int UpdateRALMEVELBankRights(string EditionName, string AtypeId, string PZT, string UserId, string DBName)
        {
            // This value goes into the first parameter, and the procedure name comes from the same
            // key used by the warehouse update.
            string proce = StringTable.GetString2(8147);
            IDataParameter[] sqlparam = new IDataParameter[5];
            sqlparam[0] = new SqlParameter(StringTable.GetString2(40203), proce);
            sqlparam[1] = new SqlParameter(StringTable.GetString2(40224), UserId);
            sqlparam[2] = new SqlParameter(StringTable.GetString2(40241), AtypeId);
            sqlparam[3] = new SqlParameter(StringTable.GetString2(40260), PZT);
            sqlparam[4] = new SqlParameter(StringTable.GetString2(40275), EditionName);
            // The boolean from IsRunProcedure maps to 1 for success and 0 for failure.
            if (SQLDBManger.getDbHelper(DBName).IsRunProcedure(StringTable.GetString2(40300), sqlparam))
                return 1;
            else
                return 0;
        }
        #endregion
    }
}
