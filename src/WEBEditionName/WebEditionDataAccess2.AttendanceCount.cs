/*
 * Builds a paged monthly attendance report. All SQL text, column names and status marks come from
 * a string table, and the queries run against the database that DBName selects.
 * GetKaoQianCountList first queries per-day records filtered by month and employee. GetCrossTable
 * pivots them into one row per key with one column per day. A working table is then rebuilt with
 * one column per day of the month. Each pivoted row's day cells are rewritten as status marks,
 * tallied, and inserted into that table. The table is then counted and paged, and the page is
 * returned with the total passed back through count.
 */
using DBUtility.DBManager;
using Support;
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading;

namespace DBUtility.WEBEditionName
{
    /// <summary>
    /// 考勤计算
    /// </summary>
    public partial class WebEditionDataAccess2 : BaseWEBEditionName
    {
        /// <summary>
        /// 获取月考勤计算信息/日考勤计算不对外
        /// </summary>
        /// <param name="month">月份</param>
        /// <param name="employeeid">工号</param>
        /// <param name="pagesize">页面大小</param>
        /// <param name="page">当前页面</param>
        /// <param name="count">总数</param>
        /// <param name="DBName">数据库名字</param>
        /// <returns></returns>
        public override DataTable GetKaoQianCountList(string month, string employeeid, int pagesize, int page, ref int count, string DBName)
        {

            DataTable kaoqiantable = new DataTable();
            DataTable pivotTable = new DataTable();
            string atters = "";
            string work = "";
            string holi = "";
            string ssss = "";
            string specialApply = "";
            string emScope = "";
            string deScope = "";

            // The employee filter is added only when a value is given. Single quotes are doubled
            // so the value can sit inside a quoted SQL literal. When no value is given, deScope
            // stays empty and adds nothing to the query.
            if (!string.IsNullOrEmpty(employeeid))
            {
                deScope = CountListText(168653) + employeeid.Replace("'", "''") + CountListText(3548);

            }
            if (!string.IsNullOrEmpty(month))
            {
                emScope = emScope + CountListText(168686) + month.Replace("'", "''") + CountListText(3548);
            }
            // month must hold year and month numbers separated by '-', in the form yyyy-MM. Split
            // and int.Parse throw if it does not.
            var workDate = month.ToString().Split('-');
            var year = int.Parse(workDate[0]);
            var MON = int.Parse(workDate[1]);
            // The day count comes from the current UI culture's calendar. With the Gregorian
            // calendar it is 28 to 31. A 28-day month matches none of the branches below, so
            // atters, work, holi and ssss all stay empty.
            int monRange = Thread.CurrentThread.CurrentUICulture.Calendar.GetDaysInMonth(year, MON);

            if (monRange == 30)
            {
                atters = CountListText(168779);
                work = CountListText(168870);
                holi = CountListText(168985);
                ssss = CountListText(169004);
            }
            else if (monRange == 29)
            {
                atters = CountListText(169097);
                work = CountListText(169146);
                ssss = CountListText(169205);
                holi = CountListText(169254);
            }
            else if (monRange == 31)
            {
                atters = CountListText(169265);
                work = CountListText(169403);
                holi = CountListText(169573);
                ssss = CountListText(169600);
            }
            DataTable kq44oracle2 = new DataTable();
            StringBuilder sb = new StringBuilder();
            // The main query is assembled from fixed fragments in order, with the month-length
            // specific atters and work pieces spliced in.
            foreach (int part in new[] { 169738, 170104, 170464, 170690 })
            {
                sb.Append(CountListText(part));
            }
            sb.Append(CountListText(170958) + atters);
            foreach (int part in new[] { 171055, 171211, 171359, 171474, 171589, 171706, 171817, 171930, 172068, 172236, 172408, 172582, 172752 })
            {
                sb.Append(CountListText(part));
            }
            sb.Append(CountListText(172924) + work);
            // The fragment is used as a format string: emScope fills placeholder 0 and deScope
            // fills placeholder 1.
            sb.AppendFormat(CountListText(172965), emScope, deScope);

            kaoqiantable = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];

            // Only the first result set is pivoted. The column named by text 179025 is the row key
            // checked and inserted further down.
            pivotTable = GetCrossTable(kaoqiantable, CountListText(179025), CountListText(179046), CountListText(179055));

            StringBuilder sb1 = new StringBuilder();

            string isOracle = CountListText(3441);
            string colum1 = CountListText(179066);
            // The sqltoname result overrides the initial isOracle text. Only when it equals text
            // 13187 does statement 179177 run before the working table is rebuilt. The same
            // statement runs again at the end.
            isOracle = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).sqltoname(colum1, 0);
            if (isOracle == CountListText(13187))
            {
                sb1 = new StringBuilder();
                sb1.Append(CountListText(179177));
                bool isT = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExecuteSql(sb1.ToString()) > 0;
            }

            // The rebuild statement repeats one fragment per day, with the day number between
            // texts 179470 and 179477. A 30-day month adds 30 fragments, for days 1 through 30.
            sb1 = new StringBuilder();
            foreach (int part in new[] { 179224, 179277, 179352, 179413 })
            {
                sb1.Append(CountListText(part));
            }
            for (int day = 1; day <= monRange; day++)
            {
                sb1.Append(CountListText(179470) + day + CountListText(179477));
            }
            foreach (int part in new[] { 179514, 179573, 179630, 179683, 179742, 179799 })
            {
                sb1.Append(CountListText(part));
            }
            bool isT1 = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb1.ToString()) > 0;

            string firstSetting = "";
            string secondSetting = "";
            string pointsql = CountListText(179888);
            // Only the first row of the settings query is read. With no rows, both settings stay
            // empty.
            DataTable dr = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(pointsql).Tables[0];
            if (dr.Rows.Count > 0)
            {
                firstSetting = dr.Rows[0][CountListText(180024)].ToString();
                secondSetting = dr.Rows[0][CountListText(180055)].ToString();
            }

            string markFirst = CountListText(2997);
            string markSecond = CountListText(13187);
            string markThird = CountListText(14213);
            string markFourth = CountListText(14402);
            string statusMissing = CountListText(180101);
            string statusBothFirst = CountListText(180104);
            string statusFirstSecond = CountListText(180107);
            string statusSecond = CountListText(180112);

            // The tallies are reset for every pivoted row. unusedCount1 and unusedCount2 stay zero
            // and are written into the insert as zeros.
            for (int j = 0; j < pivotTable.Rows.Count; j++)
            {
                DataRow row = pivotTable.Rows[j];
                double bothFirstCount = 0d;
                double secondStatusCount = 0d;
                int secondFlagCount = 0;
                int unusedCount1 = 0;
                int unusedCount2 = 0;
                double missingCount = 0d;

                for (int i = 1; i <= monRange; i++)
                {
                    string setdate = "";
                    // setdate is the pivot column name for the day. Days below 10 get the
                    // markFirst text in front: day 7 becomes markFirst followed by 7, while day 12
                    // is just 12.
                    if (i < 10)
                    {
                        setdate = markFirst + i;
                    }
                    else
                    {
                        setdate = i.ToString();
                    }
                    // ifdatecount is called for every day of every row. If its result contains
                    // setdate, the cell keeps its pivoted value and adds nothing to any tally.
                    if (ifdatecount(month + CountListText(89228) + setdate, DBName).Contains(setdate))
                    {
                        continue;
                    }
                    // Days after today are blanked and not counted. The date is always valid
                    // because i never exceeds the month's day count.
                    if (new DateTime(year, MON, i) > DateTime.Today)
                    {
                        row[setdate] = "";
                    }
                    else if (row[setdate].ToString().Trim() == markFirst)
                    {
                        row[setdate] = statusMissing;
                        missingCount++;
                    }
                    else if (row[setdate].ToString().Trim().Contains(CountListText(5333)))
                    {
                        string kaoqiantab = row[setdate].ToString().Trim();
                        string[] signFlag = kaoqiantab.Split(';');
                        string[] signFlagTime1 = (signFlag[0]).Split(',');
                        string flag1 = signFlagTime1[0];
                        string time1 = signFlagTime1[1];
                        string[] signFlagTime2 = (signFlag[1]).Split(',');
                        string flag2 = signFlagTime2[0];
                        string time2 = signFlagTime2[1];
                        // The two flags select the status and the weight added. For example,
                        // markFirst then markThird gives statusMissing and half a missing day, and
                        // markThird twice gives a whole one. Flag combinations not listed leave
                        // the cell unchanged and add nothing.
                        if (flag1 == markFirst)
                        {
                            if (flag2 == markFirst)
                            {
                                row[setdate] = statusBothFirst;
                                bothFirstCount++;
                            }
                            else if (flag2 == markSecond)
                            {
                                row[setdate] = statusFirstSecond;
                                secondStatusCount++;
                            }
                            else if (flag2 == markThird)
                            {
                                row[setdate] = statusMissing;
                                missingCount += 0.5;
                            }
                            else if (flag2 == markFourth)
                            {
                                row[setdate] = statusMissing;
                                missingCount++;
                            }
                        }
                        else if (flag1 == markSecond)
                        {
                            if (flag2 == markFirst)
                            {
                                row[setdate] = statusSecond;
                                secondFlagCount++;
                            }
                            else if (flag2 == markSecond)
                            {
                                row[setdate] = statusSecond;
                                secondFlagCount++;
                            }
                            else if (flag2 == markThird)
                            {
                                row[setdate] = statusMissing;
                                missingCount += 0.5;
                            }
                            else if (flag2 == markFourth)
                            {
                                row[setdate] = statusMissing;
                                missingCount++;
                            }
                        }
                        else if (flag1 == markThird)
                        {
                            if (flag2 == markFirst)
                            {
                                row[setdate] = statusMissing;
                                missingCount += 0.5;
                            }
                            else if (flag2 == markSecond)
                            {
                                row[setdate] = statusMissing;
                                missingCount += 0.5;
                            }
                            else if (flag2 == markThird)
                            {
                                row[setdate] = statusMissing;
                                missingCount++;
                            }
                            else if (flag2 == markFourth)
                            {
                                row[setdate] = statusMissing;
                                secondStatusCount++;
                            }
                        }
                        else if (flag1 == markFourth)
                        {
                            row[setdate] = statusMissing;
                            secondStatusCount++;
                        }
                    }
                }
                // Rows with an empty key still have their day cells rewritten but are not
                // inserted.
                if (row[CountListText(179025)].ToString().Trim() == "")
                {
                    continue;
                }

                // specialApply is declared outside the loop, so it is overwritten here for 29, 30
                // or 31 days. A 29-day month quotes one column, a 30-day month two, and a 31-day
                // month three, joined with text 13943. For 28 days it stays empty, and the tail is
                // then joined directly at the branch below.
                if (monRange == 30)
                {
                    specialApply = CountListText(6082) + CountListValue(row, 180117) + CountListText(13943) + CountListValue(row, 180122) + CountListText(75);
                }
                else if (monRange == 29)
                {
                    specialApply = CountListText(6082) + CountListValue(row, 180117) + CountListText(75);
                }
                else if (monRange == 31)
                {
                    specialApply = CountListText(6082) + CountListValue(row, 180117) + CountListText(13943) + CountListValue(row, 180122) + CountListText(13943) + CountListValue(row, 180127) + CountListText(75);
                }

                sb1 = new StringBuilder();
                string employeeType = row[CountListText(180132)].ToString().Trim();
                // The insert prefix depends on whether a holi fragment was chosen for this month
                // length.
                if (string.IsNullOrEmpty(holi))
                {
                    sb1.Append(CountListText(180137));
                }
                else
                {
                    sb1.Append(CountListText(180569) + holi + CountListText(180865));
                }
                // Each pair appends two quoted row values joined by the separator text and wrapped
                // in texts 6082 and 3553. Their order is fixed.
                sb1.Append(CountListPair(row, 179025, 181005));
                sb1.Append(CountListPair(row, 180132, 181030));
                sb1.Append(CountListText(6082) + CountListValue(row, 181035) + CountListText(3553));
                sb1.Append(CountListPair(row, 181040, 181045));
                sb1.Append(CountListPair(row, 181050, 181055));
                sb1.Append(CountListPair(row, 181060, 181065));
                sb1.Append(CountListPair(row, 181070, 601));
                sb1.Append(CountListPair(row, 2462, 181075));
                sb1.Append(CountListPair(row, 181080, 181085));
                sb1.Append(CountListPair(row, 2307, 753));
                sb1.Append(CountListPair(row, 181090, 2327));
                // This single value uses its own wrapper texts rather than the pair form.
                sb1.Append(CountListText(181095) + CountListValue(row, 181102) + CountListText(5383));
                sb1.Append(CountListPair(row, 775, 181107));
                sb1.Append(CountListPair(row, 181112, 2457));
                sb1.Append(CountListPair(row, 181117, 181122));

                string separator = CountListText(13943);
                string head = CountListText(6082) + CountListValue(row, 181127) + separator + CountListValue(row, 181132);
                // The tallies are written in a fixed order: secondStatusCount, secondFlagCount,
                // missingCount, the two zero counters, then bothFirstCount between texts 22105 and
                // 22528. For example, one markFirst/markThird day plus one markThird/markThird day
                // gives a missingCount of 1.5.
                string tail = secondStatusCount.ToString() + separator + secondFlagCount + separator + missingCount + separator + unusedCount1 + separator + unusedCount2 + CountListText(22105) + bothFirstCount + CountListText(22528);
                // When specialApply is empty, a single separator joins head and tail. Otherwise
                // specialApply is wrapped by texts 5383 and 65804 between them.
                if (string.IsNullOrEmpty(specialApply))
                {
                    sb1.Append(head + separator + tail);
                }
                else
                {
                    sb1.Append(head + CountListText(5383) + specialApply + CountListText(65804) + tail);
                }
                // One insert runs per pivoted row that has a key.
                bool isT2 = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb1.ToString()) > 0;
            }

            int workday = GetWorkDay(DBName);
            string strsql = CountListText(181137);
            kq44oracle2 = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strsql).Tables[0];
            // The total is the row count of a full fetch, returned through the ref parameter
            // before paging.
            count = kq44oracle2.Rows.Count;
            // pagesize, workday and page are integers, so they are concatenated into the paging
            // query without quoting.
            strsql = CountListText(110482) + pagesize + CountListText(980401) + workday + CountListText(980565) + page + CountListText(1125704);
            kq44oracle2 = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strsql).Tables[0];

            sb1 = new StringBuilder();
            // The page is already loaded into kq44oracle2, so this unconditional statement runs
            // after the data it returns has been read.
            sb1.Append(CountListText(179177));
            bool isT3 = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb1.ToString()) > 0;
            return kq44oracle2;
        }

        /// <summary>
        /// Every SQL fragment, column name and mark in this file is looked up by number through
        /// StringTable.GetString2.
        /// </summary>
        private static string CountListText(int id)
        {
            return StringTable.GetString2(id);
        }

        /// <summary>
        /// For row values a and b this returns text 6082, a, text 13943, b, then text 3553.
        /// </summary>
        private static string CountListPair(DataRow row, int firstColumn, int secondColumn)
        {
            return CountListText(6082) + CountListValue(row, firstColumn) + CountListText(13943) + CountListValue(row, secondColumn) + CountListText(3553);
        }

        /// <summary>
        /// The column name comes from the string table. DBNull converts to an empty string, and the
        /// value is trimmed with single quotes doubled, so it's becomes it''s. A column name the
        /// row lacks makes the indexer throw.
        /// </summary>
        private static string CountListValue(DataRow row, int column)
        {
            return row[CountListText(column)].ToString().Trim().Replace("'", "''");
        }
    }
}
