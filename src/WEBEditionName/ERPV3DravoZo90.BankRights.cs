/*
 * Builds and runs SQL that reads a user's organization rights, and passes updates of those rights
 * to a stored procedure. GetRALMEVELBankRights assembles one SQL string from StringTable fragments
 * plus the escaped typeId and UserId. It picks the fragments from the length or exact value of
 * typeId, from whether UserId equals one fixed StringTable value, and otherwise from a user-type
 * value it reads from the database first. UpdateRALMEVELBankRights sends its arguments as
 * procedure parameters. Both methods get a fresh helper for DBName on each call.
 */
using DBUtility.DBManager;
using Support;
using System;
using System.Data;
using System.Data.SqlClient;

namespace DBUtility.WEBEditionName
{
    public partial class ERPV3DravoZo90 : BaseWEBEditionName
    {
        /// <summary>
        /// typeId must not be null: a null either fails in EscapeSqlLiteral or reaches
        /// typeId.Length below and throws. Every path assigns sql before the query at the end, so
        /// no branch runs an empty statement.
        /// </summary>
        public override DataTable GetRALMEVELBankRights(string typeId, string UserId, string aparidd, string type, string DBName)//获取报账组织权限
        {
            string sql = "";
            string strTypeId = "";
            string strBtypeId = "";
            string strHTypeId = "";
            string strOn = "";
            string strRightsQX = "";

            // Only these escaped copies are spliced into SQL text. The raw typeId and UserId are
            // used just for comparisons and length checks.
            string safeTypeId = EscapeSqlLiteral(typeId);
            string safeUserId = EscapeSqlLiteral(UserId);

            // These two checks are mutually exclusive. Together they choose the base filter: one
            // fixed fragment for an empty typeId, or a fragment wrapped around the escaped id
            // otherwise.
            if (typeId == "")//当typeId为空时组成全部组织
            {
                strTypeId = StringTable.GetString2(42404);
            }
            if (typeId != "")
            {
                strTypeId = string.Concat(StringTable.GetString2(42441), safeTypeId, StringTable.GetString2(75));
            }

            // These join and condition fragments are reused by the longer query shapes. strColumns
            // keeps its default unless typeId is 10 or more characters long.
            strBtypeId = StringTable.GetString2(42472);
            strHTypeId = StringTable.GetString2(42495);
            strOn = StringTable.GetString2(42514);
            strRightsQX = StringTable.GetString2(39022);
            string strColumns = StringTable.GetString2(42537);
            // This StringTable value is also the one compared with UserId and with typeId in the
            // branches below. Matching it appends one extra fragment to the filter.
            if (typeId == StringTable.GetString2(28461))
            {
                strTypeId = strTypeId + StringTable.GetString2(42679);
            }
            else
            {
                if (typeId.Length >= 5 && typeId.Length < 10)
                {
                    strTypeId = strTypeId + StringTable.GetString2(42738);
                    strTypeId = strTypeId + StringTable.GetString2(42890);
                }
                else if (typeId.Length >= 10)
                {
                    if (typeId == StringTable.GetString2(43034))
                    {
                        strColumns = Resources.StrReplacegidtypeIdLikeGidtypeIdAsgid;
                        strTypeId = string.Concat(StringTable.GetString2(43055), safeTypeId, StringTable.GetString2(43895));
                    }
                    else
                    {
                        strColumns = Resources.StrReplacegidparidLikeGidparidAsgid;
                        strTypeId = string.Concat(strTypeId, StringTable.GetString2(44106), safeTypeId, StringTable.GetString2(44974));
                    }
                }
            }
            // A matching UserId takes this single query shape with no user-type lookup. It is the
            // only shape that includes strColumns.
            if (UserId == StringTable.GetString2(28461))//用户为特权人用户
            {
                sql = string.Concat(new string[] {
                    StringTable.GetString2(45138), strBtypeId,
                    StringTable.GetString2(45181), strHTypeId,
                    StringTable.GetString2(45200), strRightsQX,
                    StringTable.GetString2(45219), strOn,
                    StringTable.GetString2(45242), strBtypeId,
                    StringTable.GetString2(41672), safeUserId,
                    StringTable.GetString2(45414), strTypeId,
                    StringTable.GetString2(45463), strColumns });
            }
            else
            {

                // The user type read here picks one of three branches. Any value other than the
                // two compared, including an empty result, falls to the last branch.
                string strSql = string.Concat(StringTable.GetString2(45466), safeUserId, StringTable.GetString2(39533));
                string usertype = SQLDBManger.getDbHelper(DBName).sqltoname(strSql, 0);//用户类型字段
                if (usertype == StringTable.GetString2(14213))
                {
                    if (typeId.Length == 0)//typeId为空时，每个类型查询
                    {
                        sql = string.Concat(new string[] {
                            StringTable.GetString2(45567), strHTypeId,
                            StringTable.GetString2(45200), strRightsQX,
                            StringTable.GetString2(45219), strBtypeId,
                            StringTable.GetString2(45181), strOn,
                            StringTable.GetString2(45638), strBtypeId,
                            StringTable.GetString2(45796), safeUserId,
                            StringTable.GetString2(45414), strTypeId });
                    }
                    else if (typeId == StringTable.GetString2(28461))
                    {
                        sql = string.Concat(new string[] {
                            StringTable.GetString2(45567), strHTypeId,
                            StringTable.GetString2(45200), strRightsQX,
                            StringTable.GetString2(45219), strBtypeId,
                            StringTable.GetString2(45181), strOn,
                            StringTable.GetString2(45638), strBtypeId,
                            StringTable.GetString2(45796), safeUserId,
                            StringTable.GetString2(45414), strTypeId,
                            StringTable.GetString2(45835) });
                    }
                    else if (typeId.Length == 5)//一级组织
                    {
                        // The five-character case uses a standalone query that embeds only the
                        // escaped UserId and typeId. It ignores strTypeId and the join fragments.
                        sql = string.Concat(new string[] { StringTable.GetString2(547254), safeUserId, StringTable.GetString2(547638), safeTypeId, StringTable.GetString2(46727) });
                    }
                    else if (typeId == StringTable.GetString2(46915))
                    {
                        sql = string.Concat(new string[] { StringTable.GetString2(46936), safeUserId, StringTable.GetString2(47312), safeTypeId, StringTable.GetString2(47403) });
                    }
                    else
                    {
                        sql = string.Concat(new string[] { StringTable.GetString2(46936), safeUserId, StringTable.GetString2(47312), safeTypeId, StringTable.GetString2(47611) });
                    }
                }
                else if (usertype == StringTable.GetString2(2997))
                {
                    if (typeId == StringTable.GetString2(28461) || typeId.Length == 0)
                    {
                        sql = string.Concat(new string[] {
                            StringTable.GetString2(45567), strHTypeId,
                            StringTable.GetString2(45200), strRightsQX,
                            StringTable.GetString2(45219), strBtypeId,
                            StringTable.GetString2(45181), strOn,
                            StringTable.GetString2(47757), strBtypeId,
                            StringTable.GetString2(45796), safeUserId,
                            StringTable.GetString2(45414), strTypeId });
                    }
                    else if (typeId.Length == 5)
                    {
                        sql = string.Concat(new string[] { StringTable.GetString2(47913), safeUserId, StringTable.GetString2(48333), safeTypeId, StringTable.GetString2(48553) });
                    }
                    else if (typeId == StringTable.GetString2(48853))
                    {
                        sql = string.Concat(new string[] { StringTable.GetString2(48874), safeUserId, StringTable.GetString2(47312), safeTypeId, StringTable.GetString2(47403) });
                    }
                    else
                    {
                        sql = string.Concat(new string[] { StringTable.GetString2(48874), safeUserId, StringTable.GetString2(49250), safeTypeId, StringTable.GetString2(49341) });
                    }
                }
                else
                {
                    // The fallback user type uses its own join fragments and appends a closing
                    // fragment in both of its long shapes.
                    if (typeId.Length == 0)
                    {
                        sql = string.Concat(new string[] {
                            StringTable.GetString2(45567), strHTypeId,
                            StringTable.GetString2(45200), strRightsQX,
                            StringTable.GetString2(45219), strBtypeId,
                            StringTable.GetString2(45181), strOn,
                            StringTable.GetString2(49501), strBtypeId,
                            StringTable.GetString2(41672), safeUserId,
                            StringTable.GetString2(45414), strTypeId,
                            StringTable.GetString2(3522) });
                    }
                    else if (typeId == StringTable.GetString2(28461))
                    {
                        sql = string.Concat(new string[] {
                            StringTable.GetString2(45567), strHTypeId,
                            StringTable.GetString2(45200), strRightsQX,
                            StringTable.GetString2(45219), strBtypeId,
                            StringTable.GetString2(45181), strOn,
                            StringTable.GetString2(49657), strBtypeId,
                            StringTable.GetString2(41672), safeUserId,
                            StringTable.GetString2(45414), strTypeId,
                            StringTable.GetString2(49825) });
                    }
                    else if (typeId.Length == 5)
                    {
                        sql = string.Concat(new string[] { StringTable.GetString2(47913), safeUserId, StringTable.GetString2(50447), safeTypeId, StringTable.GetString2(50729) });
                    }
                    else if (typeId == StringTable.GetString2(46915))
                    {
                        sql = string.Concat(new string[] { StringTable.GetString2(50911), safeUserId, StringTable.GetString2(47312), safeTypeId, StringTable.GetString2(47403) });
                    }
                    else
                    {
                        sql = string.Concat(new string[] { StringTable.GetString2(50911), safeUserId, StringTable.GetString2(47312), safeTypeId, StringTable.GetString2(51321) });
                    }

                }
            }

            // Only the first result table is returned; any further result sets are dropped.
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// The arguments travel as SqlParameter values instead of spliced text. The first parameter
        /// carries a fixed StringTable value, and EditionName is used only as the last parameter.
        /// </summary>
        public override int UpdateRALMEVELBankRights(string EditionName, string AtypeId, string PZT, string UserId, string DBName)
        {
            string cmdText = StringTable.GetString2(8147);
            IDataParameter[] ps = {
                            new SqlParameter(StringTable.GetString2(40203),cmdText),
															new SqlParameter(StringTable.GetString2(40224),UserId),
															new SqlParameter(StringTable.GetString2(40241),AtypeId),
															new SqlParameter(StringTable.GetString2(40260),PZT ),
                                                            new SqlParameter(StringTable.GetString2(40275),EditionName)

};

            // The result reports only success or failure of the procedure call, 1 or 0, not a
            // count of changed rows.
            return SQLDBManger.getDbHelper(DBName).IsRunProcedure(StringTable.GetString2(40300), ps) ? 1 : 0;

        }

    }
}
