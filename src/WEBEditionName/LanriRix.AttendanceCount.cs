/*
 * Builds and pages a month's attendance summary for one database. It reads the month's records
 * through a query built from fixed StringTable fragments and filtered by month and optional
 * employee, passes them to GetCrossTable to get crossdt, whose columns are looked up by two-digit
 * day strings, and runs a statement with one repeated fragment per day of the month. Each crossdt
 * row's day cells are then rewritten and tallied, and rows with a non-empty key column are written
 * back one statement per row. Finally it sets count, reads one page and runs a closing statement,
 * all through getDbHelper(DBName).
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using Model;
using Support;


namespace DBUtility.WEBEditionName
{
    public partial class LanriRix : BaseWEBEditionName
    {
        #region 获取考勤列表
        /// <summary>
        /// month must be "year-month" with numeric parts, or the parse below throws, and a null
        /// month throws at month.ToString(). employeeid is optional. count is overwritten with the
        /// total row count before the page is read, and the returned table holds only the requested
        /// page.
        /// </summary>
        public override DataTable GetKaoQianCountList(string month, string employeeid, int pagesize, int page, ref int count, string DBName)
        {

            // dt is reused three times: first for the raw month query, then for the total count
            // query, then for the page that is returned.
            DataTable dt = new DataTable();
            DataTable crossdt = new DataTable();

            // These four fragments stay empty for a 28-day month, because only the 29, 30 and 31
            // branches below assign them. The empty values then steer later branches, such as the
            // one at 340.
            string dateMonth31 = "";
            string dateMonth30 = "";
            string dateMonthEndOn31 = "";
            string dateMonthEndOn28 = "";
            string daysql = "";
            string whereandkf = "";
            string whereand = "";

            #region 获取用户
            // The employee filter is added only when an id is given, so an empty id leaves
            // whereand empty and the query covers every employee.
            if (!string.IsNullOrEmpty(employeeid))
            {
                // Single quotes are doubled so that the value stays inside the quoted SQL literal
                // the surrounding fragments form.
                whereand = StringTable.GetString2(168653) + employeeid.Replace("'", "''") + StringTable.GetString2(3548);
            }

            // whereandkf is filled in the same quote-doubling way. An empty month leaves it empty,
            // but the split and parse below would then throw anyway.
            if (!string.IsNullOrEmpty(month))
            {
                whereandkf = whereandkf + StringTable.GetString2(168686) + month.Replace("'", "''") + StringTable.GetString2(3548);
            }
            #endregion

            #region 获取本月所有天数

            // monthcv[0] is taken as the year and monthcv[1] as the month. For example, "2024-02"
            // gives monthcv1 = 2024 and monthcv2 = 2.
            string[] monthcv = month.ToString().Split('-');
            int monthcv1 = int.Parse(monthcv[0]);
            int monthcv2 = int.Parse(monthcv[1]);


            // The day count comes from the current UI culture's calendar. With a Gregorian
            // calendar, 2024 and 2 give 29, so the 29-day branch below is taken.
            int monthdays = System.Threading.Thread.CurrentThread.CurrentUICulture.Calendar.GetDaysInMonth(monthcv1, monthcv2);



            // Each month length picks its own set of four fragments. A 28-day month matches none
            // of the branches, and every fragment stays "".
            if (monthdays == 30)
            {
                dateMonth31 = StringTable.GetString2(168779);
                dateMonth30 = StringTable.GetString2(168870);
                dateMonthEndOn31 = StringTable.GetString2(168985);
                dateMonthEndOn28 = StringTable.GetString2(169004);
            }
            else if (monthdays == 29)
            {
                dateMonth31 = StringTable.GetString2(169097);
                dateMonth30 = StringTable.GetString2(169146);
                dateMonthEndOn28 = StringTable.GetString2(169205);
                dateMonthEndOn31 = StringTable.GetString2(169254);
            }
            else if (monthdays == 31)
            {
                dateMonth31 = StringTable.GetString2(169265);
                dateMonth30 = StringTable.GetString2(169403);
                dateMonthEndOn31 = StringTable.GetString2(169573);
                dateMonthEndOn28 = StringTable.GetString2(169600);
            }

            #endregion

            DataTable newdt = new DataTable();
            StringBuilder newstrSql = new StringBuilder();
            newstrSql.Append(StringTable.GetString2(169738));
            newstrSql.Append(StringTable.GetString2(170104));
            newstrSql.Append(StringTable.GetString2(170464));
            newstrSql.Append(StringTable.GetString2(170690));
            // dateMonth31 is spliced into the middle of the raw query, so the SQL text differs by
            // month length.
            newstrSql.Append(StringTable.GetString2(170958) + dateMonth31);
            newstrSql.Append(StringTable.GetString2(171055));
            newstrSql.Append(StringTable.GetString2(171211));
            newstrSql.Append(StringTable.GetString2(171359));
            newstrSql.Append(StringTable.GetString2(171474));
            newstrSql.Append(StringTable.GetString2(171589));
            newstrSql.Append(StringTable.GetString2(171706));
            newstrSql.Append(StringTable.GetString2(171817));
            newstrSql.Append(StringTable.GetString2(171930));
            newstrSql.Append(StringTable.GetString2(172068));
            newstrSql.Append(StringTable.GetString2(172236));
            newstrSql.Append(StringTable.GetString2(172408));
            newstrSql.Append(StringTable.GetString2(172582));
            newstrSql.Append(StringTable.GetString2(172752));
            // dateMonth30 is spliced in here, just before the filter fragment is formatted in.
            newstrSql.Append(StringTable.GetString2(172924) + dateMonth30);
            // The format string takes the month filter as {0} and the employee filter as {1}; an
            // empty filter string simply drops out of the WHERE text.
            newstrSql.Append(string.Format(StringTable.GetString2(172965), whereandkf, whereand));
            // The raw rows feed GetCrossTable right after this. Later code reads the day columns
            // and named columns by the string keys passed there and below.
            dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(newstrSql.ToString()).Tables[0];

            //交叉表
            crossdt = GetCrossTable(dt, StringTable.GetString2(179025), StringTable.GetString2(179046), StringTable.GetString2(179055));

            #region #region 获取首先更新时间段

            // A scalar lookup decides whether the statement at 113 runs before the per-day
            // statement is built. The same statement text runs again unconditionally at 387, after
            // the page has been read.
            StringBuilder strSql2 = new StringBuilder();
            string yanshi = StringTable.GetString2(3441);
            string cha = StringTable.GetString2(179066);
            // The initial StringTable value assigned to yanshi is replaced here by the helper's
            // result for query cha at index 0.
            yanshi = DBManager.SQLDBManger.getDbHelper(DBName).sqltoname(cha, 0);

            if (yanshi == StringTable.GetString2(13187))
            {
                strSql2 = new StringBuilder();
                strSql2.Append(StringTable.GetString2(179177));
                DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExecuteSql(strSql2.ToString());
            }
            strSql2 = new StringBuilder();
            strSql2.Append(StringTable.GetString2(179224));
            strSql2.Append(StringTable.GetString2(179277));
            strSql2.Append(StringTable.GetString2(179352));
            strSql2.Append(StringTable.GetString2(179413));
            // The loop appends one fragment per day, with the day number between two fixed pieces.
            // A 31-day month gives 31 fragments, and a 28-day month gives 28.
            int day = 1;
            while (day <= monthdays)
            {
                strSql2.Append(StringTable.GetString2(179470) + day + StringTable.GetString2(179477));
                day++;
            }
            strSql2.Append(StringTable.GetString2(179514));
            strSql2.Append(StringTable.GetString2(179573));
            strSql2.Append(StringTable.GetString2(179630));
            strSql2.Append(StringTable.GetString2(179683));
            strSql2.Append(StringTable.GetString2(179742));
            strSql2.Append(StringTable.GetString2(179799));


            // The per-day statement must run before the row loop, because each later row statement
            // is executed against the same database.
            int n = DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql2.ToString());


            string nbb = "";
            string nss = "";
            string strSql3;
            // Only the first row of this query is read. If the query returns no rows, nbb and nss
            // stay "".
            strSql3 = StringTable.GetString2(179888);
            DataTable dt3 = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql3).Tables[0];
            if (dt3.Rows.Count > 0)
            {
                nbb = dt3.Rows[0][StringTable.GetString2(180024)].ToString();
                nss = dt3.Rows[0][StringTable.GetString2(180055)].ToString();
            }


            #endregion

            #region 考勤计算逻辑处理更新
            // Each crossdt row is processed on its own. The counters reset per row and are written
            // out with that row's statement at 376.
            for (int nn = 0; nn < crossdt.Rows.Count; nn++)
            {
                // caisilv, corxx and kqxx count whole days, while wiweikaos can grow in half
                // steps. ff and fx stay 0 and are written as zeros.
                double caisilv = 0;
                double corxx = 0;
                int kqxx = 0;
                int ff = 0;
                int fx = 0;
                double wiweikaos = 0;
                // Day numbers run from 1 to monthdays, so a 29-day month never touches columns for
                // days 30 or 31.
                for (int jn = 1; jn <= monthdays; jn++)
                {
                    string dd = "";
                    // Days below 10 get a fixed prefix, so that dd matches the column key used by
                    // crossdt. Day 7 becomes the prefix plus "7", while day 12 stays "12".
                    if (jn < 10)
                    {
                        dd = StringTable.GetString2(2997) + jn;
                    }
                    else
                    {
                        dd = jn.ToString();
                    }
                    // ifdatecount is asked about the full date string formed from month, a
                    // separator and dd. If its answer contains dd, the day is skipped and the cell
                    // keeps whatever GetCrossTable put there.
                    string ss = ifdatecount(month + StringTable.GetString2(89228) + dd, DBName);
                    if (ss.Contains(dd))
                    {
                        continue;
                    }
                    // Days after today's day number are blanked unless the requested month is
                    // earlier than the current month, whose days are all kept.
                    string datemonth = DateTime.Now.ToString(StringTable.GetString2(180082));
                    // The third '-'-separated part of the formatted current date is read as
                    // today's day number.
                    string[] today = datemonth.Split('-');
                    string todayempty = today[2];

                    // A month later than the current one is not counted as past, so it too has
                    // every day after today's day number blanked.
                    bool pastMonth = monthcv1 < DateTime.Now.Year || (monthcv1 == DateTime.Now.Year && monthcv2 < DateTime.Now.Month);
                    if (!pastMonth && int.Parse(todayempty) < int.Parse(jn.ToString()))
                    {
                        crossdt.Rows[nn][dd] = "";
                    }
                    else if (crossdt.Rows[nn][dd].ToString().Trim() == StringTable.GetString2(2997))
                    {
                        // A cell whose trimmed text equals the same fixed string used as the day
                        // prefix is replaced and counts one full unit in wiweikaos.
                        crossdt.Rows[nn][dd] = StringTable.GetString2(180101);
                        wiweikaos++;

                    }
                    else
                    {

                        #region
                        // Only cells containing this marker are classified. Any other non-empty
                        // cell is left unchanged and adds to no counter.
                        if (crossdt.Rows[nn][dd].ToString().Trim().Contains(StringTable.GetString2(5333)))
                        {

                            #region//标准判定

                            string up = crossdt.Rows[nn][dd].ToString().Trim();

                            // The cell must hold two ';'-separated parts, each with at least two
                            // ','-separated fields, or the indexing below throws. The first part
                            // is the start-of-work entry and the second is the end-of-work entry.
                            string[] uupp = up.Split(';');

                            string szblist = uupp[0];//上班
                            string szxblist = uupp[1];//下班


                            string[] szblist1 = szblist.Split(',');

                            string szblist1shijian = szblist1[0];
                            string szblist1zhuangtai = szblist1[1];


                            string[] szxblist1 = szxblist.Split(',');

                            string szxblist1shijian = szxblist1[0];
                            string szxblist1zhuangtai = szxblist1[1];

                            #region


                            // The first field of each part is compared with four fixed strings,
                            // and every pair of values picks one replacement text and one counter.
                            // A value matching none of them leaves the cell unchanged.
                            if (szblist1shijian == StringTable.GetString2(2997))
                            {
                                if (szxblist1shijian == StringTable.GetString2(2997))
                                {
                                    // When both start and end match this first value, the cell
                                    // gets its own text and caisilv counts one day.
                                    crossdt.Rows[nn][dd] = StringTable.GetString2(180104);
                                    caisilv++;

                                }
                                else if (szxblist1shijian == StringTable.GetString2(13187))
                                {
                                    crossdt.Rows[nn][dd] = StringTable.GetString2(180107);

                                    corxx++;

                                }
                                else if (szxblist1shijian == StringTable.GetString2(14213))
                                {
                                    crossdt.Rows[nn][dd] = StringTable.GetString2(180101);
                                    // Half-unit cases mean one side of the day counts as 0.5. For
                                    // example, one day hitting this branch and another hitting 291
                                    // gives wiweikaos = 0.5 + 1 = 1.5 for the row.
                                    wiweikaos += 0.5;
                                }
                                else if (szxblist1shijian == StringTable.GetString2(14402))
                                {
                                    crossdt.Rows[nn][dd] = StringTable.GetString2(180101);
                                    wiweikaos += 1;
                                }

                            }
                            else if (szblist1shijian == StringTable.GetString2(13187))
                            {
                                // With this start value, the first two end values both produce the
                                // same text and one kqxx day, while the last two add to wiweikaos.
                                if (szxblist1shijian == StringTable.GetString2(2997))
                                {
                                    crossdt.Rows[nn][dd] = StringTable.GetString2(180112);
                                    kqxx++;
                                }
                                else if (szxblist1shijian == StringTable.GetString2(13187))
                                {
                                    crossdt.Rows[nn][dd] = StringTable.GetString2(180112);
                                    kqxx++;
                                }
                                else if (szxblist1shijian == StringTable.GetString2(14213))
                                {
                                    crossdt.Rows[nn][dd] = StringTable.GetString2(180101);
                                    wiweikaos += 0.5;
                                }
                                else if (szxblist1shijian == StringTable.GetString2(14402))
                                {
                                    crossdt.Rows[nn][dd] = StringTable.GetString2(180101);
                                    wiweikaos += 1;
                                }

                            }
                            else if (szblist1shijian == StringTable.GetString2(14213))
                            {
                                // With this start value, every end value yields the same
                                // replacement text, but the counter differs: 0.5, 0.5 or 1 in
                                // wiweikaos, or one corxx day for the last value.
                                if (szxblist1shijian == StringTable.GetString2(2997))
                                {
                                    crossdt.Rows[nn][dd] = StringTable.GetString2(180101);
                                    wiweikaos += 0.5;
                                }
                                else if (szxblist1shijian == StringTable.GetString2(13187))
                                {
                                    crossdt.Rows[nn][dd] = StringTable.GetString2(180101);
                                    wiweikaos += 0.5;
                                }
                                else if (szxblist1shijian == StringTable.GetString2(14213))
                                {
                                    crossdt.Rows[nn][dd] = StringTable.GetString2(180101);
                                    wiweikaos += 1;
                                }
                                else if (szxblist1shijian == StringTable.GetString2(14402))
                                {
                                    crossdt.Rows[nn][dd] = StringTable.GetString2(180101);
                                    corxx++;
                                }
                            }
                            else if (szblist1shijian == StringTable.GetString2(14402))
                            {
                                // This start value ends the day as a corxx day whatever the end
                                // value is.
                                crossdt.Rows[nn][dd] = StringTable.GetString2(180101);
                                corxx++;
                            }

                            #endregion



                            #endregion


                        }
                        #endregion
                    }
                }

                //不修改月考勤状态
                if (crossdt.Rows[nn][StringTable.GetString2(179025)].ToString().Trim() == "")
                {
                    continue;
                }

                // daysql gathers one, two or three extra column values from the row, and a 28-day
                // month leaves it "". Because monthdays never changes inside the loop, every row
                // takes the same branch.
                if (monthdays == 30)
                {
                    daysql = StringTable.GetString2(6082) + crossdt.Rows[nn][StringTable.GetString2(180117)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(13943) + crossdt.Rows[nn][StringTable.GetString2(180122)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(75);
                }
                else if (monthdays == 29)
                {
                    daysql = StringTable.GetString2(6082) + crossdt.Rows[nn][StringTable.GetString2(180117)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(75);
                }
                else if (monthdays == 31)
                {
                    daysql = StringTable.GetString2(6082) + crossdt.Rows[nn][StringTable.GetString2(180117)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(13943) + crossdt.Rows[nn][StringTable.GetString2(180122)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(13943) + crossdt.Rows[nn][StringTable.GetString2(180127)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(75);
                }


                strSql2 = new System.Text.StringBuilder();
                string strSql3a = crossdt.Rows[nn][StringTable.GetString2(180132)].ToString().Trim();

                // An empty dateMonthEndOn31, which only happens for a 28-day month, selects a
                // fixed statement head. Every other month length inserts its own fragment between
                // two fixed pieces.
                if (string.IsNullOrEmpty(dateMonthEndOn31))
                {
                    strSql2.Append(StringTable.GetString2(180137));
                }
                else
                {
                    strSql2.Append(StringTable.GetString2(180569) + dateMonthEndOn31 + StringTable.GetString2(180865));
                }

                // Each append adds a group of crossdt column values, quote-doubled and joined by a
                // fixed separator. The column keys must exist in crossdt, or the indexer throws.
                strSql2.Append(StringTable.GetString2(6082) + crossdt.Rows[nn][StringTable.GetString2(179025)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(13943) + crossdt.Rows[nn][StringTable.GetString2(181005)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(3553));
                strSql2.Append(StringTable.GetString2(6082) + crossdt.Rows[nn][StringTable.GetString2(180132)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(13943) + crossdt.Rows[nn][StringTable.GetString2(181030)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(3553));
                strSql2.Append(StringTable.GetString2(6082) + crossdt.Rows[nn][StringTable.GetString2(181035)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(3553));
                strSql2.Append(StringTable.GetString2(6082) + crossdt.Rows[nn][StringTable.GetString2(181040)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(13943) + crossdt.Rows[nn][StringTable.GetString2(181045)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(3553));
                strSql2.Append(StringTable.GetString2(6082) + crossdt.Rows[nn][StringTable.GetString2(181050)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(13943) + crossdt.Rows[nn][StringTable.GetString2(181055)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(3553));
                strSql2.Append(StringTable.GetString2(6082) + crossdt.Rows[nn][StringTable.GetString2(181060)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(13943) + crossdt.Rows[nn][StringTable.GetString2(181065)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(3553));
                strSql2.Append(StringTable.GetString2(6082) + crossdt.Rows[nn][StringTable.GetString2(181070)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(13943) + crossdt.Rows[nn][StringTable.GetString2(601)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(3553));
                strSql2.Append(StringTable.GetString2(6082) + crossdt.Rows[nn][StringTable.GetString2(2462)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(13943) + crossdt.Rows[nn][StringTable.GetString2(181075)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(3553));
                strSql2.Append(StringTable.GetString2(6082) + crossdt.Rows[nn][StringTable.GetString2(181080)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(13943) + crossdt.Rows[nn][StringTable.GetString2(181085)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(3553));
                strSql2.Append(StringTable.GetString2(6082) + crossdt.Rows[nn][StringTable.GetString2(2307)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(13943) + crossdt.Rows[nn][StringTable.GetString2(753)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(3553));
                strSql2.Append(StringTable.GetString2(6082) + crossdt.Rows[nn][StringTable.GetString2(181090)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(13943) + crossdt.Rows[nn][StringTable.GetString2(2327)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(3553));
                // This value is wrapped in different fixed pieces from the groups around it, so it
                // does not use the usual group opening.
                strSql2.Append(StringTable.GetString2(181095) + crossdt.Rows[nn][StringTable.GetString2(181102)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(5383));
                strSql2.Append(StringTable.GetString2(6082) + crossdt.Rows[nn][StringTable.GetString2(775)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(13943) + crossdt.Rows[nn][StringTable.GetString2(181107)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(3553));
                strSql2.Append(StringTable.GetString2(6082) + crossdt.Rows[nn][StringTable.GetString2(181112)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(13943) + crossdt.Rows[nn][StringTable.GetString2(2457)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(3553));
                strSql2.Append(StringTable.GetString2(6082) + crossdt.Rows[nn][StringTable.GetString2(181117)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(13943) + crossdt.Rows[nn][StringTable.GetString2(181122)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(3553));

                // The counters are appended in a fixed order: corxx, kqxx, wiweikaos, ff, fx, then
                // caisilv after a different separator. The two branches differ only in whether
                // daysql is inserted before them.
                if (string.IsNullOrEmpty(daysql))
                {

                    strSql2.Append(StringTable.GetString2(6082) + crossdt.Rows[nn][StringTable.GetString2(181127)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(13943) + crossdt.Rows[nn][StringTable.GetString2(181132)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(13943) + corxx.ToString() + StringTable.GetString2(13943) + kqxx + StringTable.GetString2(13943) + wiweikaos + StringTable.GetString2(13943) + ff + StringTable.GetString2(13943) + fx + StringTable.GetString2(22105) + caisilv + StringTable.GetString2(22528));
                }
                else
                {
                    strSql2.Append(StringTable.GetString2(6082) + crossdt.Rows[nn][StringTable.GetString2(181127)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(13943) + crossdt.Rows[nn][StringTable.GetString2(181132)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(5383) + daysql + StringTable.GetString2(65804) + corxx.ToString() + StringTable.GetString2(13943) + kqxx + StringTable.GetString2(13943) + wiweikaos + StringTable.GetString2(13943) + ff + StringTable.GetString2(13943) + fx + StringTable.GetString2(22105) + caisilv + StringTable.GetString2(22528));
                }


                // One statement runs per row with a non-empty key column, so the number of
                // executions equals the number of such rows.
                DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql2.ToString());
            }
            #endregion

            // GetWorkDay's result is placed into the page query below, between the page size and
            // the page number.
            int hlgg = GetWorkDay(DBName); strSql2 = new StringBuilder(StringTable.GetString2(181137));
            dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql2.ToString()).Tables[0];
            // count is the row count of the unpaged query, not of the page, which lets the caller
            // work out the number of pages.
            count = dt.Rows.Count;


            // pagesize and page are inserted as integers, so they need no quote escaping. Which
            // rows make up a page depends entirely on the fixed query text.
            strSql2 = new StringBuilder(StringTable.GetString2(110482) + pagesize + StringTable.GetString2(980401) + hlgg + StringTable.GetString2(980565) + page + StringTable.GetString2(980686));
            dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql2.ToString()).Tables[0];
            // This runs the same statement text as 113, now unconditionally and only after the
            // page has been read into dt.
            strSql2 = new StringBuilder(StringTable.GetString2(179177));
            DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql2.ToString());
            // The returned table is the page read at 386. The rewritten crossdt cells are not
            // returned directly and only reach the page through the row statements.
            return dt;
        }
        #endregion
    }
}
