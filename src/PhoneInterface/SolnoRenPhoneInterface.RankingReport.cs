/*
 * Builds three SQL queries from string-table fragments and runs them in order against the database
 * named by DbName. The first result goes to atypeDt (per-year data), the second to dts (per-month
 * data), and the third (today, yesterday, this month and all time) is returned. All three share
 * the same filter pieces, which are assembled once from the caller's permission flags, the date
 * range and the optional stypeid. getUserPower must run first, because its ref outputs decide
 * which fragments go into those filters.
 */
using System;
using Support;
using System.Linq;
using System.Text;
using System.Data;
using DBUtility.DBManager;

namespace DBUtility.PhoneInterface
{
    internal partial class SolnoRenPhoneInterface : BasePhoneInterface
    {
        /// <summary>
        /// 获取明细列表
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="editionname"></param>
        /// <param name="stypeid"></param>
        /// <param name="StartTime"></param>
        /// <param name="EndTime"></param>
        /// <param name="type"></param>
        /// <param name="LoginID"></param>
        /// <returns></returns>
        public override DataTable GetListFZ(string DbName, string editionname, string stypeid, string StartTime, string EndTime, string type, string LoginID, ref DataTable atypeDt, ref DataTable dts)
        {
            // getUserPower fills the permission fields PNum, BNum, KNum, ANum, SNum and ENum
            // through ref. The checks below compare PNum, KNum and BNum with the fragment 13187.
            getUserPower(DbName, LoginID, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            // ENum is overwritten with that same comparison string, whatever getUserPower returned
            // for it.
            ENum = StringTable.GetString2(13187);
            string str = "";
            string str2 = "";
            string str3 = "";
            // From here on, the login ID and both dates are spliced into the SQL text only in
            // their EscapeSqlValue form.
            string safeLoginID = EscapeSqlValue(LoginID);
            string safeStartTime = EscapeSqlValue(StartTime);
            string safeEndTime = EscapeSqlValue(EndTime);

            // Each of the three flags (P, K, B) appends to str in turn. A matching flag adds
            // fragment 195639 and leaves str2 alone. Otherwise it adds its own fragment and
            // appends a clause to str2 with the login ID between two fragments. For example, if
            // only PNum matches, str = 195639 + 2165028 + 2165147 and str2 holds the K and B login
            // clauses.
            if (PNum == StringTable.GetString2(13187))
            {
                str = str + StringTable.GetString2(195639);
            }
            else
            {
                // Plain assignment gives the same result as appending here, because str is still
                // empty at this point.
                str = StringTable.GetString2(2164911);
                str2 = StringTable.GetString2(1471725) + safeLoginID + StringTable.GetString2(151433);
            }
            if (KNum == StringTable.GetString2(13187))
            {
                str = str + StringTable.GetString2(195639);
            }
            else
            {
                str = str + StringTable.GetString2(2165028);
                str2 = str2 + StringTable.GetString2(1471879) + safeLoginID + StringTable.GetString2(151433);
            }
            if (BNum == StringTable.GetString2(13187))
            {
                str = str + StringTable.GetString2(195639);
            }
            else
            {
                str = str + StringTable.GetString2(2165147);
                str2 = str2 + StringTable.GetString2(1459242) + safeLoginID + StringTable.GetString2(151433);
            }
            if (type == StringTable.GetString2(13187))
            {
                str3 = StringTable.GetString2(2165266) + safeStartTime + StringTable.GetString2(2165295) + safeEndTime + StringTable.GetString2(75);
            }
            else
            {
                str3 = StringTable.GetString2(2165266) + safeStartTime + StringTable.GetString2(2165295) + safeEndTime + StringTable.GetString2(75);
            }
            // Only an empty string skips the type clause. Null is not equal to "", so it enters
            // the branch and reaches EscapeSqlValue.
            if (stypeid != "")
            {
                str3 = str3 + StringTable.GetString2(2165326) + EscapeSqlValue(stypeid) + StringTable.GetString2(193504);
            }
            //构建年份表
            StringBuilder sql = new StringBuilder();
            // This is the year query. Fragments 2165961 through 2169213 are repeated unchanged in
            // the month query, so a change to one usually needs the same change to the other.
            sql.Append(StringTable.GetString2(2165365));
            sql.Append(StringTable.GetString2(2165436));
            sql.Append(StringTable.GetString2(2165541));
            sql.Append(StringTable.GetString2(2165961));
            sql.Append(StringTable.GetString2(2166385));
            sql.Append(StringTable.GetString2(2166545));
            sql.Append(StringTable.GetString2(2166705));
            sql.Append(StringTable.GetString2(2167013));
            sql.Append(StringTable.GetString2(2167311));
            sql.Append(StringTable.GetString2(2167745));
            sql.Append(StringTable.GetString2(2168181));
            sql.Append(StringTable.GetString2(2168481));
            sql.Append(StringTable.GetString2(2168773));
            sql.Append(StringTable.GetString2(2169213));
            // The column/join fragment str follows fragment 2169649, and the filters str3 then
            // str2 follow fragment 2169756. Both queries rely on this order.
            sql.Append(StringTable.GetString2(2169649) + str);
            sql.Append(StringTable.GetString2(2169756) + str3 + str2);
            sql.Append(StringTable.GetString2(2169797));
            sql.Append(StringTable.GetString2(2169971));
            sql.Append(StringTable.GetString2(2170161));
            sql.Append(StringTable.GetString2(2170301));
            sql.Append(StringTable.GetString2(2170507));
            sql.Append(StringTable.GetString2(2170777));
            // sql_table receives the caller's atypeDt and its result is assigned back, so through
            // ref the caller sees whatever table comes back.
            atypeDt = SQLDBManger.getDbHelper(DbName).sql_table(sql.ToString(), atypeDt);


            //构建每月Sql
            sql = new StringBuilder();
            // The month query reuses the shared middle fragments but has its own head, its own
            // filter-insertion fragments (2172345, 2172452) and its own tail.
            sql.Append(StringTable.GetString2(2170840));
            sql.Append(StringTable.GetString2(2171076));
            sql.Append(StringTable.GetString2(2171208));
            sql.Append(StringTable.GetString2(2171348));
            sql.Append(StringTable.GetString2(2171488));
            sql.Append(StringTable.GetString2(2171626));
            sql.Append(StringTable.GetString2(2171786));
            sql.Append(StringTable.GetString2(2171907));
            sql.Append(StringTable.GetString2(2172191));
            sql.Append(StringTable.GetString2(2165961));
            sql.Append(StringTable.GetString2(2166385));
            sql.Append(StringTable.GetString2(2166545));
            sql.Append(StringTable.GetString2(2166705));
            sql.Append(StringTable.GetString2(2167013));
            sql.Append(StringTable.GetString2(2167311));
            sql.Append(StringTable.GetString2(2167745));
            sql.Append(StringTable.GetString2(2168181));
            sql.Append(StringTable.GetString2(2168481));
            sql.Append(StringTable.GetString2(2168773));
            sql.Append(StringTable.GetString2(2169213));
            sql.Append(StringTable.GetString2(2172345) + str);
            sql.Append(StringTable.GetString2(2172452) + str3 + str2);
            sql.Append(StringTable.GetString2(2169797));
            sql.Append(StringTable.GetString2(2172489));
            sql.Append(StringTable.GetString2(2170161));
            sql.Append(StringTable.GetString2(2170301));
            sql.Append(StringTable.GetString2(2170507));
            sql.Append(StringTable.GetString2(2172681));
            // As with atypeDt, dts is replaced by the returned table and handed back to the caller
            // through ref.
            dts = SQLDBManger.getDbHelper(DbName).sql_table(sql.ToString(), dts);




            //构建今天的统计
            sql = new StringBuilder();
            // This is the summary query. It is built from four segments (today, yesterday, this
            // month and all time), each closed by fragment 2174094, with every later segment
            // opened by fragment 2174143.
            sql.Append(StringTable.GetString2(2172784));
            sql.Append(StringTable.GetString2(2173054));
            sql.Append(StringTable.GetString2(2173336));
            sql.Append(StringTable.GetString2(2173502));
            sql.Append(StringTable.GetString2(1391716));
            sql.Append(StringTable.GetString2(1298278));
            sql.Append(StringTable.GetString2(2173621));
            sql.Append(StringTable.GetString2(2173937) + str + StringTable.GetString2(2173962) + str3 + str2);
            sql.Append(StringTable.GetString2(2174094));
            //昨天
            sql.Append(StringTable.GetString2(2174143));
            sql.Append(StringTable.GetString2(2174158));
            sql.Append(StringTable.GetString2(2174462) + str + StringTable.GetString2(2174495) + str3 + str2);
            sql.Append(StringTable.GetString2(2174094));
            //本月
            sql.Append(StringTable.GetString2(2174143));
            sql.Append(StringTable.GetString2(2174689));
            // The month segment appends str2 before str3, while the other segments append str3
            // before str2.
            sql.Append(StringTable.GetString2(2174462) + str + StringTable.GetString2(2174999) + str2 + str3);
            sql.Append(StringTable.GetString2(2174094));
            //所有
            sql.Append(StringTable.GetString2(2174143));
            sql.Append(StringTable.GetString2(2175155));
            sql.Append(StringTable.GetString2(2174462) + str + StringTable.GetString2(2175465) + str3 + str2);
            sql.Append(StringTable.GetString2(2174094));
            // Fragment 2175514 ends the combined summary statement after the last segment.
            sql.Append(StringTable.GetString2(2175514));

            // The fresh table passed in is discarded in favour of the one sql_table returns, and
            // that table becomes the method's result.
            DataTable dt = new DataTable();
            dt = SQLDBManger.getDbHelper(DbName).sql_table(sql.ToString(), dt);

            return dt;
        }
    }
}
