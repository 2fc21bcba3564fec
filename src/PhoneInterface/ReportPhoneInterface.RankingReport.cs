/*
 * Builds and runs three SQL queries for a report on the database named by DbName, filling two
 * tables through ref parameters and returning a third. The current user's permission values decide
 * two filter strings, one for access checks and one tied to LoginID; a third filter holds the time
 * range and an optional branch. Each query is assembled from fixed fragments looked up in
 * StringTable by numeric key, with these filters spliced in at set points. The first query result
 * goes to atypeDt, the second to dts, and the third, a four-part query, is the return value.
 */
using System;
using System.Data;
using System.Text;
using DBUtility.DBManager;
using DBUtility;
using Model;
using Support;

namespace DBUtility.PhoneInterface
{
    partial class ReportPhoneInterface : BasePhoneInterface
    {
        /// <summary>
        /// 获取排行榜或明细报表
        /// </summary>
        /// <param name="DbName">数据库名</param>
        /// <param name="editionname">版本优惠</param>
        /// <param name="stypeid">分店ID</param>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <param name="type">0:排行榜;1:明细报表</param>
        /// <param name="LoginID">登录人ID</param>
        /// <returns></returns>
        public override DataTable GetListFZ(string DbName, string editionname, string stypeid, string StartTime, string EndTime, string type, string LoginID, ref DataTable atypeDt, ref DataTable dts)
        {
            //查询当前人员权限
            getUserPower(DbName, LoginID, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            // These three filters start empty and are then spliced into every query below, so any
            // change to how they are built affects all three results.
            string AndGuestCheck = "";
            string userhave = "";
            string condition = "";
            // PNum and KNum are compared after getUserPower runs on them. If PNum matches the
            // string under key 13187, only the fixed fragment 195639 is used and no LoginID filter
            // is added.
            if (PNum == StringTable.GetString2(13187))
            {
                AndGuestCheck = StringTable.GetString2(195639);
            }
            else
            {
                AndGuestCheck = StringTable.GetString2(2389281);
                // Otherwise, userhave ties the rows to the caller: LoginID is escaped and then
                // wrapped between fragments 1459242 and 151433.
                userhave = StringTable.GetString2(1459242) + EscapeSql(LoginID) + StringTable.GetString2(151433);
            }
            // The KNum branch adds to whatever the PNum branch set. For example, if PNum matches
            // and KNum does not, AndGuestCheck is fragment 195639 followed by fragment 2389400. In
            // the same case, userhave is fragment 2389517, then the escaped LoginID, then fragment
            // 4510.
            if (KNum == StringTable.GetString2(13187))
            {

            }
            else
            {
                AndGuestCheck += StringTable.GetString2(2389400);
                userhave += StringTable.GetString2(2389517) + EscapeSql(LoginID) + StringTable.GetString2(4510);
            }

            if (type == StringTable.GetString2(13187))
            {
                // The time range uses the caller's StartTime and EndTime strings, passed through
                // EscapeSql, between fixed fragments.
                condition = StringTable.GetString2(2165266) + EscapeSql(StartTime) + StringTable.GetString2(2165295) + EscapeSql(EndTime) + StringTable.GetString2(75);
            }
            else
            {
                condition = StringTable.GetString2(2165266) + EscapeSql(StartTime) + StringTable.GetString2(2165295) + EscapeSql(EndTime) + StringTable.GetString2(75);
            }

            // An empty stypeid adds no branch filter, so the time range alone limits the rows. Any
            // other value is escaped and appended.
            if (stypeid != "")
            {
                condition = condition + StringTable.GetString2(2165326) + EscapeSql(stypeid) + StringTable.GetString2(193504);
            }

            // Fragments are appended in a fixed order, and the filters go into the middle of the
            // text, so the pieces before and after them must stay in place.
            StringBuilder loadSql = new StringBuilder();
            loadSql.Append(StringTable.GetString2(2165365));
            loadSql.Append(StringTable.GetString2(2165436));
            loadSql.Append(StringTable.GetString2(2165541));
            loadSql.Append(StringTable.GetString2(2165961));
            loadSql.Append(StringTable.GetString2(2166385));
            loadSql.Append(StringTable.GetString2(2166545));
            loadSql.Append(StringTable.GetString2(2166705));
            loadSql.Append(StringTable.GetString2(2167013));
            loadSql.Append(StringTable.GetString2(2167311));
            loadSql.Append(StringTable.GetString2(2167745));
            loadSql.Append(StringTable.GetString2(2168181));
            loadSql.Append(StringTable.GetString2(2168481));
            loadSql.Append(StringTable.GetString2(2168773));
            loadSql.Append(StringTable.GetString2(2169213));
            // AndGuestCheck directly follows fragment 2169649, and the time/branch filter plus
            // userhave follow fragment 2389554.
            loadSql.Append(StringTable.GetString2(2169649) + AndGuestCheck);
            loadSql.Append(StringTable.GetString2(2389554) + condition + userhave);
            loadSql.Append(StringTable.GetString2(2169797));
            loadSql.Append(StringTable.GetString2(2169971));
            loadSql.Append(StringTable.GetString2(2170161));
            loadSql.Append(StringTable.GetString2(2170301));
            loadSql.Append(StringTable.GetString2(2170507));
            loadSql.Append(StringTable.GetString2(2170777));
            // sql_table is given the caller's atypeDt and its result is written back, so the
            // caller receives the first result through the ref parameter.
            atypeDt = SQLDBManger.getDbHelper(DbName).sql_table(loadSql.ToString(), atypeDt);

            // A fresh builder is used so the second query shares none of the first query's text,
            // apart from the fragments it appends again.
            loadSql = new StringBuilder();
            loadSql.Append(StringTable.GetString2(2170840));
            loadSql.Append(StringTable.GetString2(2171076));
            loadSql.Append(StringTable.GetString2(2171208));
            loadSql.Append(StringTable.GetString2(2171348));
            loadSql.Append(StringTable.GetString2(2171488));
            loadSql.Append(StringTable.GetString2(2171626));
            loadSql.Append(StringTable.GetString2(2171786));
            loadSql.Append(StringTable.GetString2(2171907));
            loadSql.Append(StringTable.GetString2(2172191));
            loadSql.Append(StringTable.GetString2(2165961));
            loadSql.Append(StringTable.GetString2(2166385));
            loadSql.Append(StringTable.GetString2(2166545));
            loadSql.Append(StringTable.GetString2(2166705));
            loadSql.Append(StringTable.GetString2(2167013));
            loadSql.Append(StringTable.GetString2(2167311));
            loadSql.Append(StringTable.GetString2(2167745));
            loadSql.Append(StringTable.GetString2(2168181));
            loadSql.Append(StringTable.GetString2(2168481));
            loadSql.Append(StringTable.GetString2(2168773));
            loadSql.Append(StringTable.GetString2(2169213));
            // This query uses the same filter placement as the first query, but follows different
            // fixed fragments.
            loadSql.Append(StringTable.GetString2(2172345) + AndGuestCheck);
            loadSql.Append(StringTable.GetString2(2389621) + condition + userhave);
            loadSql.Append(StringTable.GetString2(2169797));
            loadSql.Append(StringTable.GetString2(2172489));
            loadSql.Append(StringTable.GetString2(2170161));
            loadSql.Append(StringTable.GetString2(2170301));
            loadSql.Append(StringTable.GetString2(2170507));
            loadSql.Append(StringTable.GetString2(2172681));
            // The second result reaches the caller through dts in the same way.
            dts = SQLDBManger.getDbHelper(DbName).sql_table(loadSql.ToString(), dts);

            loadSql = new StringBuilder();
            loadSql.Append(StringTable.GetString2(2172784));
            loadSql.Append(StringTable.GetString2(2173054));
            loadSql.Append(StringTable.GetString2(2173336));
            loadSql.Append(StringTable.GetString2(2173502));
            loadSql.Append(StringTable.GetString2(1391716));
            loadSql.Append(StringTable.GetString2(1298278));
            loadSql.Append(StringTable.GetString2(2173621));
            // Each of the four parts of the third query takes AndGuestCheck, then a part-specific
            // fragment, then the time/branch and user filters.
            loadSql.Append(StringTable.GetString2(2173937) + AndGuestCheck + StringTable.GetString2(2173962) + condition + userhave);
            loadSql.Append(StringTable.GetString2(2174094));
            loadSql.Append(StringTable.GetString2(2174143));
            loadSql.Append(StringTable.GetString2(2389684));
            loadSql.Append(StringTable.GetString2(2174462) + AndGuestCheck + StringTable.GetString2(2174495) + condition + userhave);
            loadSql.Append(StringTable.GetString2(2174094));
            loadSql.Append(StringTable.GetString2(2174143));
            loadSql.Append(StringTable.GetString2(2174689));
            // In this part, userhave is appended before condition.
            loadSql.Append(StringTable.GetString2(2174462) + AndGuestCheck + StringTable.GetString2(2174999) + userhave + condition);
            loadSql.Append(StringTable.GetString2(2174094));
            loadSql.Append(StringTable.GetString2(2174143));
            loadSql.Append(StringTable.GetString2(2175155));
            loadSql.Append(StringTable.GetString2(2174462) + AndGuestCheck + StringTable.GetString2(2175465) + condition + userhave);
            loadSql.Append(StringTable.GetString2(2174094));
            loadSql.Append(StringTable.GetString2(2175514));
            // A new table is passed in, and the table that sql_table returns replaces it.
            DataTable o = new DataTable();
            o = SQLDBManger.getDbHelper(DbName).sql_table(loadSql.ToString(), o);
            return o;
        }
    }
}
