/*
 * Builds one SQL text for the sales-out product detail report, runs it against the database named
 * by DbName, and returns the first table of the result. It first loads the login's permission
 * codes into PNum, BNum, KNum and the other ref fields. Those codes, and whether BTypeID_ matches
 * a given table string, decide which employee and unit restriction fragments are used. Text inputs
 * are quote-doubled by SqlText before they are spliced in. Fixed StringTable fragments are then
 * appended in a set order, with optional product, date, store and NotZreo clauses inserted at
 * fixed points.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using Support;

namespace DBUtility.PhoneInterface
{
   internal partial class ReportPhoneInterface:BasePhoneInterface
    {
        //销售出库单商品明细报表
        //NotZreo     是否不包含零 是 1 否 0
        public override DataTable GetSaleOrderPTypeDetailReport(string DbName, string LoginID, string BeginDate, string EndDate, string JHBeginDate, string JHEndDate, string STypeID_,
            string KTypeID_, string BTypeID_, string ETypeID_, string PTypeID_, int CountNub, int NotZreo,
            int j)
        {
            // This must run first, because every branch below reads PNum, BNum or KNum, and the
            // ref arguments receive the values for this login.
            getUserPower(DbName, LoginID, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            DataTable dt = new DataTable();
            StringBuilder strSql = new StringBuilder();
            // Each value that goes into the SQL passes through SqlText, so "a'b" becomes "a''b".
            // The raw parameters are still the ones used for the empty checks and comparisons
            // below.
            string loginId = SqlText(LoginID);
            string kTypeId = SqlText(KTypeID_);
            string pTypeId = SqlText(PTypeID_);
            string beginDate = SqlText(BeginDate);
            string endDate = SqlText(EndDate);
            string jhBeginDate = SqlText(JHBeginDate);
            string jhEndDate = SqlText(JHEndDate);
            // These fragments start empty, so a branch that never sets one adds nothing at the
            // point where it is appended later.
            string s_ETypeID = "";
            string s_BTypeID = "";
            string s_JHDateSql = "";
            string s_WaiJing_ETypeID = "";
            string s_BTypeID_st = "";
            // When BTypeID_ matches this table string, the permission codes are not consulted and
            // fixed employee and unit fragments are used. s_WaiJing_ETypeID and s_BTypeID_st stay
            // empty in that case.
            if (BTypeID_ == StringTable.GetString2(28461))
            {
                s_ETypeID = StringTable.GetString2(2306343);
                s_BTypeID = StringTable.GetString2(392340);
            }
            else
            {
                //判断是否为职员
                if (PNum == StringTable.GetString2(13187))
                {
                    s_ETypeID = StringTable.GetString2(2306343);
                }
                else
                {
                    s_ETypeID = StringTable.GetString2(2306364);
                    // The login ID goes into this extra employee fragment only in this branch; it
                    // is appended right after the fragment that carries s_ETypeID.
                    s_WaiJing_ETypeID = string.Concat(StringTable.GetString2(1395364), loginId, StringTable.GetString2(75));
                }
                // The unit fragment is chosen by BNum first, then PNum, then KNum, each compared
                // with the same table entry. The deeper the fallthrough, the more often loginId is
                // embedded: once, twice or three times.
                if (BNum == StringTable.GetString2(13187)) s_BTypeID = StringTable.GetString2(392340);
                else
                {
                    if (PNum == StringTable.GetString2(13187))
                    {
                        s_BTypeID = string.Concat(StringTable.GetString2(2301898), loginId, StringTable.GetString2(150291));
                    }
                    else
                    {
                        if (KNum == StringTable.GetString2(13187))
                        {
                            string[] sList = { StringTable.GetString2(2302021), loginId, StringTable.GetString2(1395773), loginId, StringTable.GetString2(150291) };
                            s_BTypeID = string.Concat(sList);
                        }
                        else
                        {
                            string[] fList = { StringTable.GetString2(2306489), loginId, StringTable.GetString2(2306797), loginId, StringTable.GetString2(1395773), loginId, StringTable.GetString2(150291) };
                            s_BTypeID = string.Concat(fList);
                        }
                    }
                }
                // s_BTypeID_st is decided separately, by PNum and then KNum, and it is appended at
                // a later point in the query than s_BTypeID.
                if (PNum == StringTable.GetString2(13187))
                {
                    s_BTypeID_st = StringTable.GetString2(2217705);
                }
                else
                {
                    if (KNum == StringTable.GetString2(13187))
                    {
                        s_BTypeID_st = string.Concat(StringTable.GetString2(2302574), loginId, StringTable.GetString2(1389901));
                    }
                    else
                    {
                        string[] aList = { StringTable.GetString2(2302714), loginId, StringTable.GetString2(2302934), loginId, StringTable.GetString2(1389901) };
                        s_BTypeID_st = string.Concat(aList);
                    }
                }
            }
            // Each bound that is supplied adds its own condition, so the query can carry either
            // bound, both or neither.
            if (!string.IsNullOrEmpty(JHBeginDate))
            {
                //销售出库单的采购日期
                s_JHDateSql = string.Concat(s_JHDateSql, StringTable.GetString2(2302977), jhBeginDate, StringTable.GetString2(3548));
            }
            if (!string.IsNullOrEmpty(JHEndDate))
            {
                //销售出库单的采购日期
                s_JHDateSql = string.Concat(s_JHDateSql, StringTable.GetString2(2303016), jhEndDate, StringTable.GetString2(3548));
            }
            // The SQL is plain concatenation, so the order of these Append calls fixes where each
            // inserted filter lands. Moving one call changes which clause a filter joins.
            strSql.Append(StringTable.GetString2(2306834));
            strSql.Append(StringTable.GetString2(2306897));
            strSql.Append(StringTable.GetString2(2306962));
            strSql.Append(StringTable.GetString2(2307031));
            strSql.Append(StringTable.GetString2(2307102));
            strSql.Append(StringTable.GetString2(2307177));
            strSql.Append(StringTable.GetString2(2307240));
            strSql.Append(StringTable.GetString2(2307374));
            strSql.Append(StringTable.GetString2(2307562));
            strSql.Append(StringTable.GetString2(2307742));
            // s_ETypeID is attached directly to the end of this fragment, with no separator added
            // here.
            strSql.Append(StringTable.GetString2(2307998) + s_ETypeID);
            strSql.Append(StringTable.GetString2(2308017));
            strSql.Append(StringTable.GetString2(2308122));
            strSql.Append(StringTable.GetString2(2308227) + s_WaiJing_ETypeID);
            // The product condition is added only when PTypeID_ differs from that table string,
            // and the quoted ID is embedded twice.
            if (PTypeID_ != StringTable.GetString2(28461))
            {
                string[] pList = { StringTable.GetString2(2308359), pTypeId, StringTable.GetString2(2308410), pTypeId, StringTable.GetString2(2308455) };
                strSql.Append(string.Concat(pList));
            }
            strSql.Append(StringTable.GetString2(2308470));
            strSql.Append(StringTable.GetString2(2436950));
            strSql.Append(StringTable.GetString2(2308625));
            strSql.Append(StringTable.GetString2(2308708));
            strSql.Append(StringTable.GetString2(2308813));
            strSql.Append(StringTable.GetString2(2308900));
            strSql.Append(StringTable.GetString2(2308917));
            strSql.Append(StringTable.GetString2(2309022));
            strSql.Append(StringTable.GetString2(2309121));
            strSql.Append(StringTable.GetString2(2309196));
            strSql.Append(StringTable.GetString2(2309342));
            strSql.Append(StringTable.GetString2(2309413));
            strSql.Append(StringTable.GetString2(2309470));
            strSql.Append(StringTable.GetString2(2437090) + s_BTypeID);
            // The quoted begin and end dates sit between fixed fragments and are followed by
            // s_JHDateSql, which is empty when no JH dates were passed.
            string[] dList = { StringTable.GetString2(2304918), beginDate, StringTable.GetString2(325824), endDate, StringTable.GetString2(3548), s_JHDateSql };
            strSql.Append(string.Concat(dList));
            strSql.Append(StringTable.GetString2(2309670));
            strSql.Append(StringTable.GetString2(2309783));
            strSql.Append(StringTable.GetString2(2309858));
            strSql.Append(StringTable.GetString2(2309921));
            strSql.Append(StringTable.GetString2(2437197));
            strSql.Append(StringTable.GetString2(2310222) + s_BTypeID_st);
            strSql.Append(StringTable.GetString2(2310343));
            // Only an exact empty string skips the store clause here. If KTypeID_ is null, kTypeId
            // is null too, and string.Concat renders it as empty.
            if (KTypeID_ != "")
            {
                string[] kList = { StringTable.GetString2(2310452), kTypeId, StringTable.GetString2(2305580), kTypeId, StringTable.GetString2(2305625) };
                strSql.Append(string.Concat(kList));
            }
            strSql.Append(StringTable.GetString2(2437385));
            strSql.Append(StringTable.GetString2(2309783));
            strSql.Append(StringTable.GetString2(2310576));
            strSql.Append(StringTable.GetString2(2310641));
            strSql.Append(StringTable.GetString2(2310732));
            strSql.Append(StringTable.GetString2(2310819));
            strSql.Append(StringTable.GetString2(2310914));
            // When NotZreo is 1, one more fragment comes before the closing fragment; any other
            // value, 0 included, leaves it out.
            if (NotZreo == 1)
            {
                strSql.Append(StringTable.GetString2(2311112));
            }
            strSql.Append(StringTable.GetString2(2311147));
            // The helper is looked up by DbName, and the first table of the query result replaces
            // the empty DataTable created at the start.
            dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(strSql.ToString()).Tables[0];

            return dt;
        }

        /// <summary>
        /// Doubles every single quote so a value can sit inside a quoted SQL literal; null is
        /// returned unchanged as null.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
