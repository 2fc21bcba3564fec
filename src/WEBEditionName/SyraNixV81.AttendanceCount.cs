/*
 * Builds a month's attendance summary for each employee, stores it through SQL and returns one
 * page of the stored results. Overtime-type attendance rows for the month are read and pivoted by
 * GetCrossTable into one row per employee with one column per day. Each day cell is then replaced
 * by a status text and added to per-employee tallies, and that row and its tallies are written
 * back with a statement assembled from StringTable text. Before this, outing data in the OU table
 * is updated for the month. Afterwards the YingKao table gives the total row count and then the
 * requested page.
 */
namespace DBUtility.WEBEditionName
{
    using System;
    using System.Text;
    using System.Data;
    using DBUtility.DBManager;
    using Support;

    public partial class SyraNixV81 : BaseWEBEditionName
    {

        #region 考勤计算
        /// <summary>
        /// 考勤计算
        /// </summary>
        /// <param name="month">月份</param>
        /// <param name="employeeid">人员编号</param>
        /// <param name="pagesize">每页行数</param>
        /// <param name="page">起始行数</param>
        /// <param name="count">总数</param>
        /// <param name="DBName">数据库名称</param>
        /// <returns>datatable</returns>
        public override DataTable GetKaoQianCountList(string month, string employeeid, int pagesize, int page, ref int count, string DBName)
        {
            // orgdt holds the raw query rows; dt first holds the pivoted per-day table and is
            // later reused for the page that is returned.
            DataTable orgdt = new DataTable();
            DataTable dt = new DataTable();
            string Workframework = string.Empty;      //考勤时间范围内的工作时间
            string weekday = string.Empty;            //当前月份的休息日
            string yingkaotime = string.Empty;        //应考勤总时间
            // SQL fragment built for each employee from the day columns after the 28th; it stays
            // empty in a 28-day month.
            string lastDays = string.Empty;
            string monthFilter = string.Empty;
            string employeeFilter = string.Empty;
            if (!string.IsNullOrEmpty(employeeid))
            {
                // Quotes are doubled so the id stays inside the SQL literal, e.g. O'Neil becomes
                // O''Neil.
                employeeFilter = "and  c.createby ='" + employeeid.Replace("'", "''") + "'  ";
            }
            if (!string.IsNullOrEmpty(month))
            {
                // The month text is spliced after a StringTable prefix and closed with a quote,
                // with quotes doubled as for the employee id.
                monthFilter = monthFilter + StringTable.GetString2(168686) + month.Replace("'", "''") + "'  ";
            }
            // The month must be a year and month joined by a hyphen, such as yyyy-MM. A null month
            // throws here, and an empty one throws in int.Parse because Split returns a single
            // empty part.
            string workday = month.ToString();        //当前月份
            string[] time1 = workday.Split('-');
            int year = int.Parse(time1[0]);
            int mouth = int.Parse(time1[1]);
            // The day count comes from the current UI culture's calendar, so it follows whatever
            // calendar that culture uses.
            int days = System.Threading.Thread.CurrentThread.CurrentUICulture.Calendar.GetDaysInMonth(year, mouth);//当月的天数

            // Only month lengths of 29, 30 and 31 set these values. In a 28-day month all three
            // stay empty, which later selects the other StringTable template for the target hours
            // and leaves lastDays empty.
            if (days == 30)      //当月为30天
            {
                Workframework = "08:00-12:00;14:00-18:00";
                weekday = "周六,周日";
                yingkaotime = "168"; //应考勤时间
            }
            else if (days == 29)//当月为29天
            {
                Workframework = "08:00-12:00;14:00-18:00";
                weekday = "周六,周日";
                yingkaotime = "176"; //应考勤时间
            }
            else if (days == 31) //当月为31天
            {
                Workframework = "08:00-12:00;14:00-18:00";
                weekday = "周六,周日";
                yingkaotime = "152"; //应考勤时间
            }

            StringBuilder sql1 = new StringBuilder();
            sql1.Append("select c.createby,c.EmployeeId,c.EmployeeName,c.WorkTime,c.WorkTime as  WorkTimeInDay  ");
            sql1.Append("from v_AttendanceRecord c ");
            sql1.Append(StringTable.GetString2(170464));
            sql1.Append(StringTable.GetString2(170690));
            // The work-time range text is placed after "between" inside an open literal; the
            // following StringTable parts complete the condition.
            sql1.Append("where  c.Attendance is not null and C.WorkTimeType='加班' and WorkTime between '" + Workframework);
            sql1.Append(StringTable.GetString2(171055));
            sql1.Append(StringTable.GetString2(171211));
            sql1.Append(StringTable.GetString2(171359));
            sql1.Append(StringTable.GetString2(171474));
            sql1.Append(StringTable.GetString2(171589));
            sql1.Append(StringTable.GetString2(171706));
            sql1.Append(StringTable.GetString2(171817));
            sql1.Append(StringTable.GetString2(171930));
            sql1.Append(StringTable.GetString2(172068));
            sql1.Append(StringTable.GetString2(172236));
            sql1.Append(StringTable.GetString2(172408));
            sql1.Append(StringTable.GetString2(172582));
            sql1.Append(StringTable.GetString2(172752));
            // The rest-day text opens a LIKE pattern that the format template below goes on to
            // close.
            sql1.Append("and c.workday like '%" + weekday);
            // monthFilter fills placeholder {0} and employeeFilter fills {1}; an empty filter adds
            // nothing to the query.
            sql1.AppendFormat(StringTable.GetString2(172965), monthFilter, employeeFilter);
            orgdt = SQLDBManger.getDbHelper(DBName).Query(sql1.ToString()).Tables[0];
            // The per-day loop below reads and writes columns named by the two-digit day text, so
            // the pivot must produce columns with those names.
            dt = GetCrossTable(orgdt, "EmployeeId", "EmployeeName", "WorkTimeInDay");

            StringBuilder strData = new StringBuilder();//存放查询语句
            // When the OU lookup returns "外出", the statement from StringTable entry 179177 runs
            // before the update. The same statement also runs unconditionally just before the
            // method returns.
            string OU = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).sqltoname("OU", 0);
            string sql3 = StringTable.GetString2(179177);
            if (OU == "外出")
            {
                strData = new StringBuilder();
                strData.Append(sql3.ToString());
                bool ddddd = SQLDBManger.getDbHelper(DBName).ExecuteSql(strData.ToString()) > 0;
            }

            // Updates OU rows for employees whose outing lasts at least two days and covers the
            // whole month. In a 30-day month the bounds are year-month-1 and year-month-30, with
            // no zero padding.
            strData = new StringBuilder();
            strData.Append("update ou set 外勤考勤状态='外勤考勤状态'");
            strData.Append("from v_AttendanceRecord a inner join ou on a.empid=ou.EmpId ");
            strData.Append("where outerattendance=1 and datediff(d,OA_Out_BeginDate,OA_Out_EndDate)>=2 and OA_Out_BeginDate<='" + year + "-" + mouth + "-1' ");
            strData.Append("and OA_Out_EndDate>='" + year + "-" + mouth + "-" + days + "' ");
            // One StringTable fragment is appended for each day of the month, with the day number
            // left unpadded.
            for (int i = 1; i <= days; i++)
            {
                strData.Append(StringTable.GetString2(179470) + i + StringTable.GetString2(179477));
            }
            strData.Append(StringTable.GetString2(179514));
            strData.Append(StringTable.GetString2(179573));
            strData.Append(StringTable.GetString2(179630));
            strData.Append(StringTable.GetString2(179683));
            strData.Append(StringTable.GetString2(179742));
            strData.Append(StringTable.GetString2(179799));

            int ExecuteSql = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strData.ToString());

            string empid_ou = "";
            string CounterpartId_ou = "";

            // Only the first returned row is read; if there are no rows, both values stay empty
            // strings.
            string sql_ou = StringTable.GetString2(179888);
            DataTable dtou = SQLDBManger.getDbHelper(DBName).Query(sql_ou).Tables[0];
            if (dtou.Rows.Count > 0)
            {
                empid_ou = dtou.Rows[0]["empid"].ToString();
                CounterpartId_ou = dtou.Rows[0]["CounterpartId"].ToString();
            }

            // Each pivoted row is one employee. The day cells are rewritten in place, and the
            // tallies are then sent back to the database.
            for (int j = 0; j < dt.Rows.Count; j++)
            {
                // Day tallies: qj and tc count whole days, while other counts in halves (0.5 for a
                // half-day case). cd and kg are not changed in this loop, so they are written as
                // zero.
                double qj = 0;
                double tc = 0;
                int cs = 0;
                int cd = 0;
                int kg = 0;
                double other = 0;
                bool blResult = false;
                for (int i = 1; i <= days; i++)
                {
                    string day = "";
                    // Pads the day to two digits to match the column names, e.g. 7 becomes "07".
                    if (i < 10)
                    {
                        day = string.Format("0{0}", i);
                    }
                    else
                    {
                        day = i.ToString();
                    }
                    // ifdatecount's text is tested as a substring. When it contains the two-digit
                    // day, the cell is left exactly as the pivot produced it and nothing is
                    // counted.
                    string curdate = ifdatecount((month + "-" + day).ToString(), DBName);

                    if (curdate.Contains(day))
                    {
                    }
                    else
                    {
                        // Days after today are blanked and not counted.
                        if (new DateTime(year, mouth, i) > DateTime.Now.Date)
                        {

                            dt.Rows[j][day] = "";
                        }
                        else if (dt.Rows[j][day].ToString().Trim() == "0")
                        {
                            dt.Rows[j][day] = "打卡";
                            other++;
                        }
                        else
                        {
                            // A cell containing "上午" is expected to look like "a,b;c,d". The first
                            // item of each half is the status of that half. A cell without ';' or
                            // without a comma in either half throws IndexOutOfRangeException.
                            if (dt.Rows[j][day].ToString().Trim().Contains("上午"))
                            {
                                string[] spS1 = dt.Rows[j][day].ToString().Trim().Split(';');

                                string[] spSX = spS1[0].Split(',');

                                string spS11 = spSX[0];

                                string spS12 = spSX[1];

                                string[] spSX2 = spS1[1].Split(',');

                                string spS21 = spSX2[0];

                                string spS22 = spSX2[1];

                                // Example: "0,x;外出,y" gives a first status of "0" and a second of
                                // "外出", so the cell takes StringTable entry 180107 and tc rises by
                                // one. Pairs not listed below leave the cell unchanged and
                                // uncounted.
                                if (spS11 == "0")
                                {
                                    if (spS21 == "0")
                                    {
                                        dt.Rows[j][day] = StringTable.GetString2(180104);
                                        qj++;
                                    }
                                    else if (spS21 == "外出")
                                    {
                                        dt.Rows[j][day] = StringTable.GetString2(180107);
                                        tc++;
                                    }
                                    else if (spS21 == "请假")
                                    {
                                        dt.Rows[j][day] = ("打卡");
                                        other += 0.5;
                                    }
                                    else if (spS21 == "公出")
                                    {
                                        dt.Rows[j][day] = ("打卡");
                                        other++;
                                    }
                                }
                                else if (spS11 == "外出")
                                {
                                    if (spS21 == "0")
                                    {
                                        dt.Rows[j][day] = StringTable.GetString2(180112);
                                        cs++;
                                    }
                                    else if (spS21 == "外出")
                                    {
                                        dt.Rows[j][day] = StringTable.GetString2(180112);
                                        cs++;
                                    }
                                    else if (spS21 == "请假")
                                    {
                                        dt.Rows[j][day] = ("打卡");
                                        other += 0.5;
                                    }
                                    else if (spS21 == "公出")
                                    {
                                        dt.Rows[j][day] = ("打卡");
                                        other++;
                                    }
                                }
                                else if (spS11 == "请假")
                                {
                                    if (spS21 == "0")
                                    {
                                        dt.Rows[j][day] = ("打卡");
                                        other += 0.5;
                                    }
                                    else if (spS21 == "外出")
                                    {
                                        dt.Rows[j][day] = ("打卡");
                                        other += 0.5;
                                    }
                                    else if (spS21 == "请假")
                                    {
                                        dt.Rows[j][day] = ("打卡");
                                        other++;
                                    }
                                    else if (spS21 == "公出")
                                    {
                                        dt.Rows[j][day] = ("打卡");
                                        tc++;
                                    }
                                }
                                else if (spS11 == "公出")
                                {
                                    // A morning status of "公出" counts one tc day whatever the
                                    // second half holds.
                                    dt.Rows[j][day] = ("打卡");
                                    tc++;
                                }
                            }
                        }
                    }
                }

                // Rows with a blank EmployeeId are not written to the database, though their day
                // cells were already rewritten above.
                if (dt.Rows[j]["EmployeeId"].ToString().Trim() == "")
                    continue;

                // 30 days adds two extra day columns to the fragment, 29 days adds one and 31 days
                // adds three, each escaped by SqlLiteralText.
                if (days == 30)
                {
                    lastDays = StringTable.GetString2(6082) + SqlLiteralText(dt.Rows[j][StringTable.GetString2(180117)])
                        + StringTable.GetString2(13943) + SqlLiteralText(dt.Rows[j][StringTable.GetString2(180122)])
                        + StringTable.GetString2(75);
                }
                else if (days == 29)
                {
                    lastDays = StringTable.GetString2(6082) + SqlLiteralText(dt.Rows[j][StringTable.GetString2(180117)])
                        + StringTable.GetString2(75);
                }
                else if (days == 31)
                {
                    lastDays = StringTable.GetString2(6082) + SqlLiteralText(dt.Rows[j][StringTable.GetString2(180117)])
                        + StringTable.GetString2(13943) + SqlLiteralText(dt.Rows[j][StringTable.GetString2(180122)])
                        + StringTable.GetString2(13943) + SqlLiteralText(dt.Rows[j][StringTable.GetString2(180127)])
                        + StringTable.GetString2(75);
                }

                StringBuilder strData2 = new StringBuilder();//存放查询语句

                // yingkaotime is empty only when the month length is not 29, 30 or 31; the target
                // hours are then taken from a fixed StringTable template.
                if (string.IsNullOrEmpty(yingkaotime))
                {
                    strData2.Append(StringTable.GetString2(180137));
                }
                else
                {
                    strData2.Append(StringTable.GetString2(180569) + yingkaotime + StringTable.GetString2(180865));
                }

                // Each following append adds one or two pivoted row values, looked up by
                // StringTable column names and escaped, joined by StringTable separators.
                strData2.Append(StringTable.GetString2(6082) + SqlLiteralText(dt.Rows[j]["EmployeeId"]) + StringTable.GetString2(13943) + SqlLiteralText(dt.Rows[j][StringTable.GetString2(181005)]) + StringTable.GetString2(3553));
                strData2.Append(StringTable.GetString2(6082) + SqlLiteralText(dt.Rows[j][StringTable.GetString2(180132)]) + StringTable.GetString2(13943) + SqlLiteralText(dt.Rows[j][StringTable.GetString2(181030)]) + StringTable.GetString2(3553));
                strData2.Append(StringTable.GetString2(6082) + SqlLiteralText(dt.Rows[j][StringTable.GetString2(181035)]) + StringTable.GetString2(3553));
                strData2.Append(StringTable.GetString2(6082) + SqlLiteralText(dt.Rows[j][StringTable.GetString2(181040)]) + StringTable.GetString2(13943) + SqlLiteralText(dt.Rows[j][StringTable.GetString2(181045)]) + StringTable.GetString2(3553));
                strData2.Append(StringTable.GetString2(6082) + SqlLiteralText(dt.Rows[j][StringTable.GetString2(181050)]) + StringTable.GetString2(13943) + SqlLiteralText(dt.Rows[j][StringTable.GetString2(181055)]) + StringTable.GetString2(3553));
                strData2.Append(StringTable.GetString2(6082) + SqlLiteralText(dt.Rows[j][StringTable.GetString2(181060)]) + StringTable.GetString2(13943) + SqlLiteralText(dt.Rows[j][StringTable.GetString2(181065)]) + StringTable.GetString2(3553));
                strData2.Append(StringTable.GetString2(6082) + SqlLiteralText(dt.Rows[j][StringTable.GetString2(181070)]) + StringTable.GetString2(13943) + SqlLiteralText(dt.Rows[j][StringTable.GetString2(601)]) + StringTable.GetString2(3553));
                strData2.Append(StringTable.GetString2(6082) + SqlLiteralText(dt.Rows[j][StringTable.GetString2(2462)]) + StringTable.GetString2(13943) + SqlLiteralText(dt.Rows[j][StringTable.GetString2(181075)]) + StringTable.GetString2(3553));
                strData2.Append(StringTable.GetString2(6082) + SqlLiteralText(dt.Rows[j][StringTable.GetString2(181080)]) + StringTable.GetString2(13943) + SqlLiteralText(dt.Rows[j][StringTable.GetString2(181085)]) + StringTable.GetString2(3553));
                strData2.Append(StringTable.GetString2(6082) + SqlLiteralText(dt.Rows[j][StringTable.GetString2(2307)]) + StringTable.GetString2(13943) + SqlLiteralText(dt.Rows[j][StringTable.GetString2(753)]) + StringTable.GetString2(3553));
                strData2.Append(StringTable.GetString2(6082) + SqlLiteralText(dt.Rows[j][StringTable.GetString2(181090)]) + StringTable.GetString2(13943) + SqlLiteralText(dt.Rows[j][StringTable.GetString2(2327)]) + StringTable.GetString2(3553));
                strData2.Append(StringTable.GetString2(181095) + SqlLiteralText(dt.Rows[j][StringTable.GetString2(181102)]) + StringTable.GetString2(5383));
                strData2.Append(StringTable.GetString2(6082) + SqlLiteralText(dt.Rows[j][StringTable.GetString2(775)]) + StringTable.GetString2(13943) + SqlLiteralText(dt.Rows[j][StringTable.GetString2(181107)]) + StringTable.GetString2(3553));
                strData2.Append(StringTable.GetString2(6082) + SqlLiteralText(dt.Rows[j][StringTable.GetString2(181112)]) + StringTable.GetString2(13943) + SqlLiteralText(dt.Rows[j][StringTable.GetString2(2457)]) + StringTable.GetString2(3553));
                strData2.Append(StringTable.GetString2(6082) + SqlLiteralText(dt.Rows[j][StringTable.GetString2(181117)]) + StringTable.GetString2(13943) + SqlLiteralText(dt.Rows[j][StringTable.GetString2(181122)]) + StringTable.GetString2(3553));

                // lastDays is rebuilt for every employee whenever the month has 29 to 31 days, so
                // the same branch is taken for all rows in one call.
                if (string.IsNullOrEmpty(lastDays))
                {
                    // The tallies are appended as bare numbers; other can carry a fraction, e.g.
                    // 2.5.
                    strData2.Append(StringTable.GetString2(6082) + SqlLiteralText(dt.Rows[j][StringTable.GetString2(181127)])
                        + StringTable.GetString2(13943) + SqlLiteralText(dt.Rows[j][StringTable.GetString2(181132)])
                        + StringTable.GetString2(13943) + tc.ToString()
                        + StringTable.GetString2(13943) + cs
                        + StringTable.GetString2(13943) + other
                        + StringTable.GetString2(13943) + cd
                        + StringTable.GetString2(13943) + kg
                        + StringTable.GetString2(22105) + qj
                        + StringTable.GetString2(22528));
                }
                else
                {
                    strData2.Append(StringTable.GetString2(6082) + SqlLiteralText(dt.Rows[j][StringTable.GetString2(181127)])
                        + StringTable.GetString2(13943) + SqlLiteralText(dt.Rows[j][StringTable.GetString2(181132)])
                        + StringTable.GetString2(5383) + lastDays
                        + StringTable.GetString2(65804) + tc.ToString()
                        + StringTable.GetString2(13943) + cs
                        + StringTable.GetString2(13943) + other
                        + StringTable.GetString2(13943) + cd
                        + StringTable.GetString2(13943) + kg
                        + StringTable.GetString2(22105) + qj
                        + StringTable.GetString2(22528));
                }

                // One statement per employee runs immediately, so rows are stored one by one
                // rather than as a batch.
                blResult = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strData2.ToString()) > 0;
            }

            // The value from GetWorkDay is placed directly as the first condition of the page
            // query below.
            int read = GetWorkDay(DBName);

            //查询数据,及获取总行数
            string Sql1 = StringTable.GetString2(181137);

            // count receives the row total of the full query, independent of paging.
            dt = SQLDBManger.getDbHelper(DBName).Query(Sql1).Tables[0];
            count = dt.Rows.Count;

            // page is a zero-based start offset: with page 20 and pagesize 10, OrderId values 21
            // to 30 are returned.
            Sql1 = "SELECT a.*  FROM YingKao a where " + read + "  and WorkType='正常工作'  and cast(a.OrderId as int) between " + (page + 1) + " and " + (page +  pagesize);
            dt = SQLDBManger.getDbHelper(DBName).Query(Sql1).Tables[0];

            // Runs the statement from entry 179177 again, this time whatever the OU value was.
            strData = new StringBuilder();
            strData.Append(sql3.ToString());
            bool fffff = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strData.ToString()) > 0;
            return dt;
        }

        /// <summary>
        /// Trims the value and doubles its quotes for use inside a SQL literal. A DBNull value
        /// yields an empty string, and a null reference throws NullReferenceException.
        /// </summary>
        private static string SqlLiteralText(object value)
        {
            return value.ToString().Trim().Replace("'", "''");
        }
        #endregion

    }
}
