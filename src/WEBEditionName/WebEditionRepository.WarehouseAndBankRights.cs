/*
 * Reads a user's warehouse and bank-branch permission rows and saves changes to them, each call
 * running against the database helper that SQLDBManger.getDbHelper returns for DBName. The two Get
 * methods build SQL text from string-table fragments and escaped caller values. They pick the
 * query shape by comparing UserId with one fixed entry, or else by a status value looked up for
 * that user. The two Update methods send the same five named parameters to the same stored
 * procedure and report success as 1 or 0. The methods share no state and can be called in any
 * order.
 */
using DBUtility.DBManager;
using Support;
using System;
using System.Data;
using System.Data.SqlClient;

namespace DBUtility.WEBEditionName
{
    public partial class WebEditionRepository : BaseWEBEditionName
    {
        #region 库房
        /// <summary>
        /// 获取仓库权限
        /// </summary>
        public override DataTable GetRALMEVELWarehousesRights(string sqlWhere, string order, string ParId, string UserId, string DBName)
        {
            string primary_key = "", str = "", parWhere = "", parOrder = "", SZChannel = "", SZCPlan = "";
            // The two checks on ParId are mutually exclusive. A non-empty ParId is escaped and
            // placed between two fragments, and an empty one selects a fixed filter instead.
            if (ParId != "")
            {
                primary_key = StringTable.GetString2(41325) + EscapeSqlLiteral(ParId) + StringTable.GetString2(75);
            }
            if (ParId == "")
            {
                primary_key = StringTable.GetString2(41354);
            }
            // The filter, order, channel and plan fragments are always taken from the string
            // table, and the query below is assembled from them.
            parWhere = StringTable.GetString2(41391);
            parOrder = StringTable.GetString2(41412);
            SZChannel = StringTable.GetString2(39003);
            SZCPlan = StringTable.GetString2(39022);
            // When UserId equals this fixed entry, the query is built straight away and still
            // embeds the escaped user id. No status lookup runs in this case.
            if (UserId == StringTable.GetString2(39039))
            {
                str = string.Format(StringTable.GetString2(41431) + parWhere + StringTable.GetString2(41482) + parOrder +
                        StringTable.GetString2(41501) + SZCPlan + StringTable.GetString2(39120) + parWhere +
                        StringTable.GetString2(39143) + SZChannel + StringTable.GetString2(41520) + parWhere +
                        StringTable.GetString2(41672) + EscapeSqlLiteral(UserId) + StringTable.GetString2(41709) + primary_key);
            }
            else
            {
                // Looks up one value for this user through sqltoname with index 0. That result
                // then decides which of the three query shapes below is used.
                string SQL = StringTable.GetString2(41756) + EscapeSqlLiteral(UserId) + StringTable.GetString2(39533);
                string ZT = SQLDBManger.getDbHelper(DBName).sqltoname(SQL, 0);
                // The first two status values give queries that end in a fixed fragment plus
                // primary_key, with no user filter. Any other status, an empty one included, falls
                // to the last branch, which embeds the escaped user id.
                if (ZT == StringTable.GetString2(14213))
                {
                    str = string.Format(StringTable.GetString2(401543) + parWhere + StringTable.GetString2(41482) + parOrder +
                            StringTable.GetString2(41501) + SZCPlan + StringTable.GetString2(39120) + parWhere +
                            StringTable.GetString2(39143) + SZChannel + StringTable.GetString2(41904) + primary_key);
                }
                else if (ZT == StringTable.GetString2(2997))
                {
                    str = string.Format(StringTable.GetString2(42163) + parWhere + StringTable.GetString2(41482) + parOrder +
                            StringTable.GetString2(41501) + SZCPlan + StringTable.GetString2(39120) + parWhere +
                            StringTable.GetString2(39143) + SZChannel + StringTable.GetString2(42058) + primary_key);
                }
                else
                {
                    str = string.Format(StringTable.GetString2(42163) + parWhere + StringTable.GetString2(41482) + parOrder +
                            StringTable.GetString2(41501) + SZCPlan + StringTable.GetString2(39120) + parWhere +
                            StringTable.GetString2(39143) + SZChannel + StringTable.GetString2(42212) + parWhere +
                            StringTable.GetString2(41672) + EscapeSqlLiteral(UserId) + StringTable.GetString2(41709) + primary_key);
                }
            }
            // Only the first table of the query result is returned. Any further result sets are
            // dropped.
            return SQLDBManger.getDbHelper(DBName).Query(str).Tables[0];
        }
        /// <summary>
        /// 基础数据库库房权限设置
        /// </summary>
        public override int UpdateRALMEVELWarehousesRights(string EditionName, string SCode, string SZT, string UserId, string DBName)
        {
            // The date parameter is a fixed string-table entry, not the current time. The bank
            // update below uses a different entry for the same parameter.
            string indatetime = StringTable.GetString2(42372);
            // The parameter names come from the string table and match the set used by
            // UpdateRALMEVELBankRights. Only the date value differs between the two methods.
            IDataParameter[] sqlParams =
            {
            new SqlParameter(StringTable.GetString2(40203), indatetime),
            new SqlParameter(StringTable.GetString2(40224), UserId),
            new SqlParameter(StringTable.GetString2(40241), SCode),
            new SqlParameter(StringTable.GetString2(40260), SZT),
            new SqlParameter(StringTable.GetString2(40275), EditionName)
            };
            //执行更新
            bool result = SQLDBManger.getDbHelper(DBName).IsRunProcedure(StringTable.GetString2(40300), sqlParams);
            // Turns the procedure's boolean outcome into 1 for success and 0 for failure.
            return result ? 1 : 0;

        }
        #endregion

        #region 银行权限
        /// <summary>
        /// 获得支行权限信息
        /// </summary>
        public override DataTable GetRALMEVELBankRights(string typeId, string UserId, string aparidd, string type, string DBName)
        {

            string strWhere1 = "", parWhere = "", parOrder = "", SZChannel = "", SZCPlan = "";
            // As with ParId above, an empty typeId selects a fixed filter, while a non-empty one
            // is escaped and wrapped between two fragments.
            if (typeId != "")
            {
                strWhere1 = StringTable.GetString2(42375) + EscapeSqlLiteral(typeId) + StringTable.GetString2(75);
            }
            if (typeId == "")
            {
                strWhere1 = StringTable.GetString2(42404);
            }

            // Runs a settings query whose first column of the first row decides which suffix the
            // branch filter gets. If that value is empty, strWhere1 is left exactly as set above.
            string SQLselect = StringTable.GetString2(401592);
            DataTable quanxian = SQLDBManger.getDbHelper(DBName).Query(SQLselect).Tables[0];
            if (quanxian.Rows.Count > 0)
            {
                // Each non-empty branch follows the same rule. A typeId equal to a fixed entry
                // gets a suffix appended. A typeId of 5 or more characters replaces strWhere1
                // entirely, dropping the earlier fragment. Any other typeId leaves strWhere1
                // unchanged.
                if (quanxian.Rows[0][0].ToString() == "")
                {
                }
                else if (quanxian.Rows[0][0].ToString() == StringTable.GetString2(401732))
                {
                    if (typeId == StringTable.GetString2(28461))
                    {
                        strWhere1 = strWhere1 + StringTable.GetString2(401745);
                    }
                    else
                    {
                        // For example, "12345" has length 5 and so rebuilds the filter, while
                        // "1234" or an empty typeId keeps the filter built earlier.
                        if (typeId.Length >= 5)
                        {
                            strWhere1 = StringTable.GetString2(401802) + EscapeSqlLiteral(typeId) + StringTable.GetString2(401835);
                            // These four suffixes (here, in the next two branches, and for an
                            // empty settings result) are the only part of the rebuilt filter that
                            // changes between settings values.
                            strWhere1 = strWhere1 + StringTable.GetString2(401882);
                        }
                    }
                }
                else if (quanxian.Rows[0][0].ToString() == StringTable.GetString2(402204))
                {
                    if (typeId == StringTable.GetString2(28461))
                    {
                        strWhere1 = strWhere1 + StringTable.GetString2(401745);
                    }
                    else
                    {
                        if (typeId.Length >= 5)
                        {
                            strWhere1 = StringTable.GetString2(401802) + EscapeSqlLiteral(typeId) + StringTable.GetString2(401835);
                            strWhere1 = strWhere1 + StringTable.GetString2(402217);
                        }
                    }

                }
                else
                {
                    if (typeId == StringTable.GetString2(28461))
                    {
                        strWhere1 = strWhere1 + StringTable.GetString2(401745);
                    }
                    else
                    {
                        if (typeId.Length >= 5)
                        {
                            strWhere1 = StringTable.GetString2(401802) + EscapeSqlLiteral(typeId) + StringTable.GetString2(401835);
                            strWhere1 = strWhere1 + StringTable.GetString2(402539);
                        }
                    }
                }
            }
            else
            {
                // When the settings query returns no rows, the same typeId rule applies, with its
                // own suffix.
                if (typeId == StringTable.GetString2(28461))
                {
                    strWhere1 = strWhere1 + StringTable.GetString2(401745);
                }
                else
                {
                    if (typeId.Length >= 5)
                    {
                        strWhere1 = StringTable.GetString2(401802) + EscapeSqlLiteral(typeId) + StringTable.GetString2(401835);
                        strWhere1 = strWhere1 + StringTable.GetString2(402863);
                    }
                }
            }

            // The bank query uses different filter and order fragments from the warehouse query.
            // The channel and plan fragments are shared with it.
            parWhere = StringTable.GetString2(403379);
            parOrder = StringTable.GetString2(42495);
            SZChannel = StringTable.GetString2(39003);
            SZCPlan = StringTable.GetString2(39022);

            string strSelect = "";
            // This mirrors the warehouse method: the fixed UserId entry skips the status lookup
            // but still filters by the escaped user id.
            if (UserId == StringTable.GetString2(39039))
            {
                strSelect = StringTable.GetString2(403400) + parOrder + StringTable.GetString2(403435) + SZCPlan +
                    StringTable.GetString2(45219) + parWhere + StringTable.GetString2(403468) + parWhere +
                    StringTable.GetString2(403485) + SZChannel + StringTable.GetString2(403500) + parWhere +
                    StringTable.GetString2(41672) + EscapeSqlLiteral(UserId) + StringTable.GetString2(403658) + strWhere1;

            }
            else
            {
                // The status lookup here uses a different leading fragment from the warehouse
                // lookup, but it is compared against the same two values.
                string SQL = StringTable.GetString2(45466) + EscapeSqlLiteral(UserId) + StringTable.GetString2(39533);
                string ZT = SQLDBManger.getDbHelper(DBName).sqltoname(SQL, 0);
                if (ZT == StringTable.GetString2(14213))
                {
                    strSelect = StringTable.GetString2(51580) + parOrder + StringTable.GetString2(403435) + SZCPlan +
                        StringTable.GetString2(403705) + parWhere + StringTable.GetString2(403468) + parWhere +
                        StringTable.GetString2(403485) + SZChannel + StringTable.GetString2(403730) + strWhere1;
                }
                else if (ZT == StringTable.GetString2(2997))
                {
                    strSelect = StringTable.GetString2(51580) + parOrder + StringTable.GetString2(403435) + SZCPlan +
                        StringTable.GetString2(403705) + parWhere + StringTable.GetString2(403468) + parWhere +
                        StringTable.GetString2(403485) + SZChannel + StringTable.GetString2(403843) + strWhere1;

                }
                else
                {
                    // This fallback branch is the only non-fixed-user path that embeds the user
                    // id. It places the id ahead of the branch filter strWhere1.
                    strSelect = StringTable.GetString2(51580) + parOrder + StringTable.GetString2(403435) + SZCPlan +
                        StringTable.GetString2(403956) + parWhere + StringTable.GetString2(403468) + parWhere +
                        StringTable.GetString2(403485) + SZChannel + StringTable.GetString2(403987) + parWhere +
                        StringTable.GetString2(41672) + EscapeSqlLiteral(UserId) + StringTable.GetString2(403658) + strWhere1;
                }
            }
            // Returns only the first result table, as the warehouse query does.
            return SQLDBManger.getDbHelper(DBName).Query(strSelect).Tables[0];
        }
        /// <summary>
        /// 基础数据库银行权限设置
        /// </summary>
        public override int UpdateRALMEVELBankRights(string EditionName, string AtypeId, string PZT, string UserId, string DBName)
        {
            // This fixed string-table entry fills the same date parameter that the warehouse
            // update sets from a different entry.
            string indatetime = StringTable.GetString2(8147);
            IDataParameter[] sqlParams =
            {
            new SqlParameter(StringTable.GetString2(40203), indatetime),
            new SqlParameter(StringTable.GetString2(40224), UserId),
            new SqlParameter(StringTable.GetString2(40241), AtypeId),
            new SqlParameter(StringTable.GetString2(40260), PZT),
            new SqlParameter(StringTable.GetString2(40275), EditionName)
            };

            //执行更新
            bool result = SQLDBManger.getDbHelper(DBName).IsRunProcedure(StringTable.GetString2(40300), sqlParams);
            // The procedure's boolean outcome is returned as 1 on success and 0 otherwise.
            return result ? 1 : 0;
        }
        #endregion
    }
}
