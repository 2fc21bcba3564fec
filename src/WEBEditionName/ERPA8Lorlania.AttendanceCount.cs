/*
 * Builds a month's attendance summary. It filters and queries the month's attendance rows, pivots
 * them into one row per employee, and turns each day's cell into a label while counting kinds of
 * day. It then runs one update per employee with those cells and counts, and returns one page from
 * a final query. The "yyyy-MM" month string drives the whole method. Its day count picks the
 * column filters, the per-row fields and the number of per-day fragments. The steps run in a fixed
 * order: pivot, per-day statement, per-employee updates, then the count and paged queries. Along
 * the way a SoftCode value in the Plus table is renamed.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using DBUtility.DBManager;
using Support;

namespace DBUtility.WEBEditionName
{
    public partial class ERPA8Lorlania : BaseWEBEditionName
    {
        /// <summary>
        /// 月度统计查询
        /// </summary>
        public override DataTable GetKaoQianCountList(string month, string employeeid, int pagesize, int page, ref int count, string DBName)
        {

            // dt first holds the raw query result and is later replaced by the paged result that
            // the method returns.
            DataTable dt = new DataTable();
            DataTable dt1 = new DataTable();
            // These four filters stay empty for any month whose length is not 29, 30 or 31 days.
            // With a Gregorian calendar that means a 28-day February such as 2023-02. An empty
            // denglusj later selects the literal SET list.
            string xianshi = "";
            string jiushi = "";
            string denglusj = "";
            string tuichusj = "";


            // sbdjcx is declared outside the employee loop. It is reassigned per row for 29, 30
            // and 31 days and never assigned otherwise, so it stays empty for other month lengths.
            string sbdjcx = "";
            string cxwhere = "";
            string ygwhere = "";
            // The employee filter is added only when an id is given. Without one, ygwhere stays
            // empty and the query covers all employees. Apostrophes are doubled so the id stays
            // inside its SQL string literal.
            if (!string.IsNullOrEmpty(employeeid))
            {
                ygwhere = StringTable.GetString2(168653) + employeeid.Replace("'", "''") + StringTable.GetString2(3548);
            }
            // The month filter is escaped the same way. An empty month leaves cxwhere empty, but
            // the parsing just below still needs a valid month.
            if (!string.IsNullOrEmpty(month))
            {
                cxwhere = cxwhere + StringTable.GetString2(168686) + month.Replace("'", "''") + StringTable.GetString2(3548);
            }
            // month must be non-null and contain at least two dash-separated integers. Otherwise
            // ToString, the index or int.Parse throws. For example, "2024-02" gives year 2024 and
            // month 2.
            string csh = month.ToString();

            string[] cshtime = csh.Split('-');
            int year = int.Parse(cshtime[0]);
            int momth = int.Parse(cshtime[1]);
            // The day count comes from the current UI culture's calendar, not a fixed Gregorian
            // one. For 2024-02 under Gregorian it is 29, which selects the 29-day branch below.
            int countday = System.Threading.Thread.CurrentThread.CurrentUICulture.Calendar.GetDaysInMonth(year, momth);

            // Each branch points the filters at a different set of columns for that month length.
            // The filters are appended to two fragments of the first query.
            if (countday == 30)
            {
                xianshi = " and ban11like>'__:00' and szwz<>'' and upper(szwz) <> 'BC' and upper(szwz) <> 'RZ' AND szwz <> '0' and szwz <>'迟' and szwz not like '%时%'  and szwz not like '%分%' and  len(case when isnumeric(szwz) = 1 then '' else szwz end)<5 and cast(isnull(szsx21,0) as int)>-2 ";
                jiushi = "and ban21like>'__:00' and sxwz<>'' and upper(sxwz) <> 'BC' and upper(sxwz) <> 'RZ' AND sxwz <> '0'  and sxwz not like '%时%'  and sxwz not like '%分%' and len(case when isnumeric(sxwz) = 1 then '' else sxwz end)<5 and cast(isnull(szsx30,0) as int)>-2 ";
                denglusj = "and szsj<>'' and upper(szsj) <> 'BC' and upper(szsj) <> 'RZ' AND szsj <> '0'";
                tuichusj = "and sxsj<>'' and upper(sxsj) <> 'BC' and upper(sxsj) <> 'RZ' AND sxsj <> '0'";
            }
            else if (countday == 29)
            {
                xianshi = " and ban1123like>'__:00' and szwz29<>'' and upper(szwz29) <> 'BC' and upper(szwz29) <> 'RZ' AND szwz29 <> '0' and szwz29 not like '%时%'  and szwz29 not like '%分%' and  len(case when isnumeric(szwz29) = 1 then '' else szwz29 end)<5 and cast(isnull(szsx29,0) as int)>-2 ";
                jiushi = "and ban2123like>'__:00' and sxwz29<>'' and upper(sxwz29) <> 'BC'  and upper(sxwz29) <> 'RZ' AND sxwz29 <> '0'  and sxwz29 not like '%时%'  and sxwz29 not like '%分%' and len(case when isnumeric(sxwz29) = 1 then '' else sxwz29 end)<5 and cast(isnull(szsx29,0) as int)>-2 ";
                tuichusj = "and sxsj29<>'' and upper(sxsj29) <> 'BC'  and upper(sxsj29) <> 'RZ' AND sxsj29 <> '0'";
                denglusj = "and szsj29<>'' and upper(szsj29) <> 'BC' and upper(szsj29) <> 'RZ' AND szsj29 <> '0'";
            }
            else if (countday == 31)
            {
                xianshi = " and ban13like>'__:00' and szwz31<>'' and upper(szwz31) <> 'BC' and upper(szwz31) <> 'RZ' AND szwz31 <> '0' and szwz31 not like '%时%'  and szwz31 not like '%分%' and  len(case when isnumeric(szwz31) = 1 then '' else szwz31 end)<5 and cast(isnull(szsx30,0) as int)>-2 ";
                jiushi = "and ban23like>'__:00' and sxwz31<>'' and upper(sxwz31) <> 'BC' and upper(sxwz31) <> 'RZ' AND sxwz31 <> '0'  and sxwz31 not like '%时%'  and sxwz31 not like '%分%' and len(case when isnumeric(sxwz31) = 1 then '' else sxwz31 end)<5 and cast(isnull(szsx31,0) as int)>-2 ";
                denglusj = "and szsj31<>'' and upper(szsj31) <> 'BC' and upper(szsj31) <> 'RZ' AND szsj31 <> '0'";
                tuichusj = "and sxsj31<>'' and upper(sxsj31) <> 'BC' and upper(sxsj31) <> 'RZ' AND sxsj31 <> '0'";
            }


            // The first query is assembled from StringTable fragments. xianshi is appended after
            // one fragment and jiushi after another. cxwhere and ygwhere fill the placeholders of
            // the last fragment through AppendFormat.
            StringBuilder strSql = new StringBuilder();
            strSql.Append(StringTable.GetString2(169738));
            strSql.Append(StringTable.GetString2(170104));
            strSql.Append(StringTable.GetString2(170464));
            strSql.Append(StringTable.GetString2(170690));
            strSql.Append(StringTable.GetString2(170958) + xianshi);
            strSql.Append(StringTable.GetString2(171055));
            strSql.Append(StringTable.GetString2(171211));
            strSql.Append(StringTable.GetString2(171359));
            strSql.Append(StringTable.GetString2(171474));
            strSql.Append(StringTable.GetString2(171589));
            strSql.Append(StringTable.GetString2(171706));
            strSql.Append(StringTable.GetString2(171817));
            strSql.Append(StringTable.GetString2(171930));
            strSql.Append(StringTable.GetString2(172068));
            strSql.Append(StringTable.GetString2(172236));
            strSql.Append(StringTable.GetString2(172408));
            strSql.Append(StringTable.GetString2(172582));
            strSql.Append(StringTable.GetString2(172752));
            strSql.Append(StringTable.GetString2(172924) + jiushi);
            strSql.AppendFormat(StringTable.GetString2(172965), cxwhere, ygwhere);
            // Only the first result table is used.
            dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
            // dt1 is produced by GetCrossTable over dt with the column names 员工编号, 姓名 and 类型. The
            // loop below reads per-day columns named "01" to "31" and "1itemup" from dt1, so those
            // columns must exist.
            dt1 = GetCrossTable(dt, "员工编号", "姓名", "类型");


            StringBuilder strSql20220531 = new StringBuilder();
            // sqltoname is asked for a value from the Plus row with the old SoftCode. The rename
            // runs only when that value equals the StringTable text, and the row count it returns
            // is not used.
            string plus1 = SQLDBManger.getDbHelper(DBName).sqltoname("Plus where SoftCode='Uap.attendance-1.0.0.0'", 0);
            if (plus1 == StringTable.GetString2(13187))
            {
                strSql20220531 = new StringBuilder();
                strSql20220531.Append("update Plus set SoftCode='Uap.kqc-1.0.0.0' where SoftCode='Uap.attendance-1.0.0.0'");
                bool plus12 = SQLDBManger.getDbHelper(DBName).ExecuteSql(strSql20220531.ToString()) > 0 ? true : false;
            }


            // This statement gets one fragment per day of the month, with the day number spliced
            // between two fragments. A 31-day month adds 31 fragments. It runs before any
            // per-employee update.
            strSql = new StringBuilder();
            strSql.Append(StringTable.GetString2(179224));
            strSql.Append(StringTable.GetString2(179277));
            strSql.Append(StringTable.GetString2(179352));
            strSql.Append(StringTable.GetString2(179413));

            for (int i = 1; i <= countday; i++)
            {
                strSql.Append(StringTable.GetString2(179470) + i + StringTable.GetString2(179477));
            }
            strSql.Append(StringTable.GetString2(179514));
            strSql.Append(StringTable.GetString2(179573));
            strSql.Append(StringTable.GetString2(179630));
            strSql.Append(StringTable.GetString2(179683));
            strSql.Append(StringTable.GetString2(179742));
            strSql.Append(StringTable.GetString2(179799));
            SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
            string flag = "";
            string banci = "";

            // Only the first BaseClockType row is read. With no rows, flag and banci stay empty
            // strings.
            string sql = "select Type,Name from PerParam where Param='BaseClockType'";
            DataTable danweidt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            if (danweidt.Rows.Count > 0)
            {
                flag = danweidt.Rows[0]["Type"].ToString();
                banci = danweidt.Rows[0]["Name"].ToString();
            }

            // The counters are reset for every pivoted row. Each one is the per-employee total
            // that goes into that row's update.
            for (int j = 0; j < dt1.Rows.Count; j++)
            {
                double chidao = 0.0;
                double zaotui = 0.0;
                int queqinT = 0;
                int queqinW = 0;
                // kuanggong accumulates days and half days labelled 休. In this method queqinW and
                // queqinY never change from 0.
                int queqinY = 0;
                double kuanggong = 0.0;

                for (int i = 1; i <= countday; i++)
                {
                    string sbb = "";
                    // Days are padded to two digits to match the pivot's column names. Day 7
                    // becomes "07" and day 12 stays "12".
                    if (i < 10)
                    {
                        sbb = string.Format("{0}{1}", 0, i);
                    }
                    else
                    {
                        sbb = i.ToString();
                    }
                    // ifdatecount is passed the full date string. If its result contains the
                    // two-digit day as a substring, the day is skipped. The cell then keeps its
                    // pivoted value and adds nothing to the counters.
                    if (ifdatecount(month + StringTable.GetString2(89228) + sbb, DBName).Contains(sbb))
                    {
                        continue;
                    }

                    string time;
                    string timecmp;
                    time = DateTime.Now.ToString("yyyy-MM-dd");
                    string[] times = time.Split('-');
                    timecmp = times[2];

                    // new DateTime cannot fail here because i never exceeds countday. Future days
                    // are blanked before any other check, so they never count toward a total.
                    if (new DateTime(year, momth, i) > DateTime.Today)
                    {//如果日期大于当前时间 不显示 专门用于打卡次数
                        dt1.Rows[j][sbb] = "";
                    }
                    else if (dt1.Rows[j][sbb].ToString().Trim() == "0")
                    {
                        dt1.Rows[j][sbb] = "休";
                        kuanggong++;
                    }
                    else if (dt1.Rows[j][sbb].ToString().Trim().Contains(";"))
                    {
                        string values = dt1.Rows[j][sbb].ToString().Trim();
                        string[] zaosi = values.Split(';');
                        string leixingafter = zaosi[0];
                        string[] leixinghou = leixingafter.Split(',');
                        string zaoleixing = leixinghou[0];
                        string zaolx = leixinghou[1];

                        string wanleixingafter = zaosi[1];
                        string[] wanleixinghou = wanleixingafter.Split(',');
                        string wanlx = wanleixinghou[0];
                        string wanlx1 = wanleixinghou[1];

                        // A morning code of 0 is paired with the evening code: 0 adds a late day
                        // to chidao and S adds an early-leave day to zaotui, each with its own
                        // StringTable label. Q adds a half 休 day and B adds a full 休 day. Any
                        // other evening code leaves the cell and counters unchanged.
                        if (zaoleixing == "0")
                        {
                            if (wanlx == "0")
                            {
                                dt1.Rows[j][sbb] = StringTable.GetString2(180104);
                                chidao++;
                            }
                            else if (wanlx == "S")
                            {
                                dt1.Rows[j][sbb] = StringTable.GetString2(180107);
                                zaotui++;
                            }
                            else if (wanlx == "Q")
                            {
                                dt1.Rows[j][sbb] = "休";
                                kuanggong = kuanggong + 0.5;
                            }
                            else if (wanlx == "B")
                            {
                                dt1.Rows[j][sbb] = "休";
                                kuanggong++;
                            }
                        }
                        else if (zaoleixing == "S")
                        {
                            // A morning code of S with an evening code of 0 or S marks the whole
                            // day 旷工 and adds 1 to queqinT. For example, "S,a;0,b" gives 旷工 with
                            // queqinT + 1.
                            if (wanlx == "0")
                            {
                                dt1.Rows[j][sbb] = "旷工";
                                queqinT++;
                            }
                            else if (wanlx == "S")
                            {
                                dt1.Rows[j][sbb] = "旷工";
                                queqinT = queqinT + 1;
                            }
                            else if (wanlx == "Q")
                            {
                                dt1.Rows[j][sbb] = "休";
                                kuanggong = kuanggong + 0.5;
                            }
                            else if (wanlx == "B")
                            {
                                dt1.Rows[j][sbb] = "休";
                                kuanggong++;
                            }
                        }
                        else if (zaoleixing == "Q")
                        {
                            // A morning code of Q gives 休 in every listed case. It adds a half day
                            // with evening 0 or S, and a full day with evening Q or B.
                            if (wanlx == "0")
                            {
                                dt1.Rows[j][sbb] = "休";
                                kuanggong = kuanggong + 0.5;
                            }
                            else if (wanlx == "S")
                            {
                                dt1.Rows[j][sbb] = "休";
                                kuanggong = kuanggong + 0.5;
                            }
                            else if (wanlx == "Q")
                            {
                                dt1.Rows[j][sbb] = "休";
                                kuanggong = kuanggong + 1;
                            }
                            else if (wanlx == "B")
                            {
                                dt1.Rows[j][sbb] = "休";
                                kuanggong++;
                            }
                        }
                        else if (zaoleixing == "B")
                        {
                            dt1.Rows[j][sbb] = "休";
                            kuanggong++;
                        }
                    }
                }
                // Rows with a blank employee number still had their day cells rewritten above, but
                // they get no update statement and no totals written.
                if (dt1.Rows[j]["员工编号"].ToString().Trim() == "")
                {
                    continue;
                }


                // The number of row values joined into sbdjcx follows the month length: two for 30
                // days, one for 29 and three for 31.
                if (countday == 30)
                {
                    sbdjcx = StringTable.GetString2(6082) + dt1.Rows[j][StringTable.GetString2(180117)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(13943) + dt1.Rows[j][StringTable.GetString2(180122)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(75);
                }
                else if (countday == 29)
                {
                    sbdjcx = StringTable.GetString2(6082) + dt1.Rows[j][StringTable.GetString2(180117)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(75);
                }
                else if (countday == 31)
                {
                    sbdjcx = StringTable.GetString2(6082) + dt1.Rows[j][StringTable.GetString2(180117)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(13943) + dt1.Rows[j][StringTable.GetString2(180122)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(13943) + dt1.Rows[j][StringTable.GetString2(180127)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(75);
                }
                strSql = new StringBuilder();
                string k1up = dt1.Rows[j]["1itemup"].ToString().Trim();
                // denglusj is empty only for month lengths outside 29 to 31. In that case the SET
                // list is the literal szsx11 to szsx20 mapping onto b.a006 to b.a015. Otherwise
                // denglusj sits between two StringTable fragments.
                if (string.IsNullOrEmpty(denglusj))
                {
                    strSql.Append("update a set szsx11=b.a006,szsx12=b.a007,szsx13=b.a008,szsx14=b.a009,szsx15=b.a010,szsx16=b.a011,szsx17=b.a012,szsx18=b.a013,szsx19=b.a014,szsx20=b.a015,");
                }
                else
                {
                    strSql.Append(StringTable.GetString2(180569) + denglusj + StringTable.GetString2(180865));
                }
                // Every pivoted cell value is trimmed and its apostrophes are doubled before it is
                // joined with StringTable separators. This keeps each value inside its SQL
                // literal.
                strSql.Append(StringTable.GetString2(6082) + dt1.Rows[j]["员工编号"].ToString().Trim().Replace("'", "''") + StringTable.GetString2(13943) + dt1.Rows[j][StringTable.GetString2(181005)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(3553));
                strSql.Append(StringTable.GetString2(6082) + k1up.Replace("'", "''") + StringTable.GetString2(13943) + dt1.Rows[j][StringTable.GetString2(181030)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(3553));
                strSql.Append(StringTable.GetString2(6082) + dt1.Rows[j][StringTable.GetString2(181035)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(3553));
                strSql.Append(StringTable.GetString2(6082) + dt1.Rows[j][StringTable.GetString2(181040)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(13943) + dt1.Rows[j][StringTable.GetString2(181045)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(3553));
                strSql.Append(StringTable.GetString2(6082) + dt1.Rows[j][StringTable.GetString2(181050)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(13943) + dt1.Rows[j][StringTable.GetString2(181055)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(3553));
                strSql.Append(StringTable.GetString2(6082) + dt1.Rows[j][StringTable.GetString2(181060)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(13943) + dt1.Rows[j][StringTable.GetString2(181065)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(3553));
                strSql.Append(StringTable.GetString2(6082) + dt1.Rows[j][StringTable.GetString2(181070)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(13943) + dt1.Rows[j][StringTable.GetString2(601)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(3553));
                strSql.Append(StringTable.GetString2(6082) + dt1.Rows[j][StringTable.GetString2(2462)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(13943) + dt1.Rows[j][StringTable.GetString2(181075)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(3553));
                strSql.Append(StringTable.GetString2(6082) + dt1.Rows[j][StringTable.GetString2(181080)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(13943) + dt1.Rows[j][StringTable.GetString2(181085)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(3553));
                strSql.Append(StringTable.GetString2(6082) + dt1.Rows[j][StringTable.GetString2(2307)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(13943) + dt1.Rows[j][StringTable.GetString2(753)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(3553));
                strSql.Append(StringTable.GetString2(6082) + dt1.Rows[j][StringTable.GetString2(181090)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(13943) + dt1.Rows[j][StringTable.GetString2(2327)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(3553));
                strSql.Append(StringTable.GetString2(181095) + dt1.Rows[j][StringTable.GetString2(181102)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(5383));
                strSql.Append(StringTable.GetString2(6082) + dt1.Rows[j][StringTable.GetString2(775)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(13943) + dt1.Rows[j][StringTable.GetString2(181107)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(3553));
                strSql.Append(StringTable.GetString2(6082) + dt1.Rows[j][StringTable.GetString2(181112)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(13943) + dt1.Rows[j][StringTable.GetString2(2457)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(3553));
                strSql.Append(StringTable.GetString2(6082) + dt1.Rows[j][StringTable.GetString2(181117)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(13943) + dt1.Rows[j][StringTable.GetString2(181122)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(3553));
                // The tail always lists the counters in this order: zaotui, queqinT, kuanggong,
                // queqinW, queqinY, then chidao after a different separator. When sbdjcx is
                // non-empty it goes between the two leading cells and the counters.
                if (string.IsNullOrEmpty(sbdjcx))
                {
                    strSql.Append(StringTable.GetString2(6082) + dt1.Rows[j][StringTable.GetString2(181127)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(13943) + dt1.Rows[j][StringTable.GetString2(181132)].ToString().Trim().Replace("'", "''")
                        + StringTable.GetString2(13943) + zaotui.ToString() + StringTable.GetString2(13943) + queqinT + StringTable.GetString2(13943) + kuanggong
                        + StringTable.GetString2(13943) + queqinW + StringTable.GetString2(13943) + queqinY + StringTable.GetString2(22105) + chidao + StringTable.GetString2(22528));
                }
                else
                {
                    strSql.Append(StringTable.GetString2(6082) + dt1.Rows[j][StringTable.GetString2(181127)].ToString().Trim().Replace("'", "''") + StringTable.GetString2(13943) + dt1.Rows[j][StringTable.GetString2(181132)].ToString().Trim().Replace("'", "''")
                        + StringTable.GetString2(5383) + sbdjcx + StringTable.GetString2(65804) + zaotui.ToString() + StringTable.GetString2(13943) + queqinT + StringTable.GetString2(13943) + kuanggong
                        + StringTable.GetString2(13943) + queqinW + StringTable.GetString2(13943) + queqinY + StringTable.GetString2(22105) + chidao + StringTable.GetString2(22528));
                }
                // One update runs per pivoted row, so a month with 50 employees issues 50 separate
                // statements. The affected-row result is not checked further.
                bool flag1 = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString()) > 0 ? true : false;
            }
            // The GetWorkDay result is spliced into the paged query below.
            int liuxiujiaqian1 = GetWorkDay(DBName);
            string sql1 = "select * from BillProcCodeDefine  where FKind=3";
            DataTable dt4 = SQLDBManger.getDbHelper(DBName).Query(sql1).Tables[0];
            // count is the ref output. It is set to the number of BillProcCodeDefine rows with
            // FKind=3, not the number of employee rows processed.
            count = dt4.Rows.Count;
            // The bounds are page + 1 and page + pagesize, so page works as a row offset. With
            // page 0 and pagesize 20 the bounds are 1 and 20, and page 20 gives 21 and 40.
            string sql2 = StringTable.GetString2(181214) + liuxiujiaqian1 + StringTable.GetString2(181514) + (page + 1) + StringTable.GetString2(98515) + (page + pagesize);
            dt = SQLDBManger.getDbHelper(DBName).Query(sql2).Tables[0];

            strSql = new StringBuilder();
            // This rename runs on every call, whatever the earlier check found.
            strSql.Append("update Plus set SoftCode='Uap.kqc-1.0.0.0' where SoftCode='Uap.attendance-1.0.0.0'");
            bool flag11 = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString()) > 0 ? true : false;
            // The paged query result is returned, not the pivoted dt1 that the loop rewrote.
            return dt;

        }
    }
}
