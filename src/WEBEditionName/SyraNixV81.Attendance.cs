/*
 * Reads and counts attendance data from a SQL Server database chosen per call by DBName through
 * SQLDBManger.getDbHelper. GetWorkDay counts days of the current month by combining GetCycle,
 * GetWeekName, HasWeekRecord, ifdate and ifdatejiaban, each of which runs its own query. The list
 * methods build a WHERE fragment from whichever optional filters are non-empty, passing each value
 * through EscapeSqlText, and then run a count query and a page query. GetAttendanceStatisticsList
 * spreads its work across several batches that share # temporary tables. SQL Server scopes those
 * tables to a session, so #cjhtemp03 and #tempReadTABLE must already exist on that session.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Data;
using System.Data.SqlTypes;
using System.Data.SqlClient;
using DBUtility.DBManager;
namespace DBUtility.WEBEditionName
{
    public partial class SyraNixV81 : BaseWEBEditionName
    {
        /// <summary>
        /// Returns 0 when the cycle is "0000000", which is also what GetCycle returns when no
        /// ZHOUQI row exists. A day for which HasWeekRecord is true adds 1 unless it has a state-1
        /// holiday row, and adds 1 more if it has a state-2 row. So a matched day with no holiday
        /// row and an overtime row adds 2. Any other day adds 1 only if it has an overtime row.
        /// </summary>
        public override int GetWorkDay(string DBName)
        {
            int days = 0;
            string weekstr = GetCycle(DBName);
            if (weekstr.Equals("0000000"))
            {
                return days;
            }
            // Only the year and the two-digit month are kept; the day strings are rebuilt from
            // them below.
            string Date = DateTime.Now.ToString("yyyy-MM");
            string pastDate = Date.ToString();
            string[] s = pastDate.Split('-');
            int year = int.Parse(s[0]);
            string month = s[1];
            // For a Gregorian culture, February gives 29 in leap years, so the loop covers every
            // calendar day of the month.
            int daycount = System.Threading.Thread.CurrentThread.CurrentUICulture.Calendar.GetDaysInMonth(year, int.Parse(month));
            for (int i = 1; i <= daycount; i++)
            {
                // The test does not depend on i. A cycle string with no '1' that is not "0000000",
                // such as the empty string that a NULL parameter becomes, makes every day of the
                // month count.
                if (weekstr.Contains("1"))
                {
                    string BeginImmTime = "";
                    // Days below 10 are zero-padded so the strings take the form yyyy-MM-dd. This
                    // matches the exact date comparison in ifdate and ifdatejiaban.
                    if (i < 10)
                    {
                        BeginImmTime = year + "-" + month + "-0" + i;
                    }
                    else
                    {
                        BeginImmTime = year + "-" + month + "-" + i;
                    }
                    string week = GetWeekName(BeginImmTime);
                    if (HasWeekRecord(week, DBName))//休息日
                    {
                        if (!ifdate(BeginImmTime, DBName))//休息日不是节假日
                        {
                            days++;
                        }
                        if (ifdatejiaban(BeginImmTime, DBName))//休息日是加班
                        {
                            days++;
                        }
                    }
                    else//是工作日
                    {
                        if (ifdatejiaban(BeginImmTime, DBName))//是工作日且加班
                        {
                            days++;
                        }
                    }
                }
                else
                {
                    days++;
                }
            }
            return days;
        }

        /// <summary>
        /// Returns true only when a state '1' row exists for exactly this date string and its first
        /// column is non-empty. A NULL first column becomes "" through ToString and gives false.
        /// </summary>
        public override bool ifdate(string weeks, string DBName) 
        {
            bool flag = false;
            string sqlif = string.Format("select * from sys_holidaydateset where  date='{0}' and [state]='1'", EscapeSqlText(weeks));
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sqlif).Tables[0];
            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0][0].ToString() == "")
                {
                    flag = false;
                }
                else
                {
                    flag = true;
                }
            }
            return flag;
        }

        /// <summary>
        /// When sys_week has no state '0' rows the result stays true, so in GetWorkDay every
        /// weekday counts as matched. Otherwise only the first column of the first row is examined,
        /// as a substring search for the weekday name.
        /// </summary>
        public override bool HasWeekRecord(string weeks, string DBName)
        {
            bool flag = true;
            string sqlif = "select * from sys_week where [state]='0'";
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sqlif).Tables[0];
            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0][0].ToString().Contains(weeks))
                {
                    flag = true;
                }
                else
                {
                    flag = false;
                }
            }
            return flag;
        }

        /// <summary>
        /// The array starts at Sunday because DayOfWeek numbers Sunday as 0, so the enum value
        /// indexes the matching name directly. DateTime.Parse throws FormatException on a string it
        /// cannot read.
        /// </summary>
        public override string GetWeekName(string days)
        {
            string[] week = { "星期日", "星期一", "星期二", "星期三", "星期四", "星期五", "星期六" };
            string aa = week[Convert.ToInt32(DateTime.Parse(days).DayOfWeek)];
            return aa;
        }

        /// <summary>
        /// Returns the first ZHOUQI parameter row as text, or "0000000" when there is none.
        /// GetWorkDay compares this against "0000000" and searches it for '1'.
        /// </summary>
        public override string GetCycle(string DBName)
        {
            string zhouqi = "0000000";
            string sql = @"select parameter from  [dbo].[Att_Parameter] where ParaCode='ZHOUQI'";
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sql.ToString()).Tables[0];
            if (dt.Rows.Count > 0)
            {
                zhouqi = dt.Rows[0][0].ToString();
            }
            return zhouqi;
        }

        /// <summary>
        /// page is a count of rows to skip, not a page number. The date range is applied only when
        /// both ends are given.
        /// </summary>
        public override DataTable GetAttendanceList(string starttime, string endtime, string employee, string zt, int pagesize, int page, ref int count, string DBName)
        {
            string wheresql = string.Empty;
            if (!string.IsNullOrEmpty(starttime) && !string.IsNullOrEmpty(endtime))
            {
                // Both bounds are inclusive string comparisons against dtAttendance.
                wheresql = wheresql + " and ([dtAttendance]>='" + EscapeSqlText(starttime) + "' and dtAttendance<='" + EscapeSqlText(endtime) + "') ";
            }
            if (!string.IsNullOrEmpty(employee))
            {
                wheresql = wheresql + " and Name like '%" + EscapeSqlText(employee) + "%'";
            }
            if (!string.IsNullOrEmpty(zt))
            {
                wheresql = wheresql + " and statetime like '%" + EscapeSqlText(zt) + "%'";
            }
            // When the recorded on-duty or off-duty time is NULL, the CONVERT result is NULL, the
            // != '' test is not true, and the scheduled time from PaiBan_Schedule is shown
            // instead. An empty or NULL statetime is shown as a fixed label. Rows with no time
            // from either attendance or schedule are dropped.
            string sql = string.Format(@"select att.AttID, att.EmployeeID, emp.Name , att.dtAttendance , att.timeagowork 
                                        ,att.UploadPictureHairOnWork
                                        ,att.cUploadPictureProtectionOnWork
                                        ,att.cAttendanceFace
                                        , case when  CONVERT(nvarchar(5),att.timeWork,108) != '' then CONVERT(nvarchar(5),att.timeWork,108)
						                            else CONVERT(nvarchar(5),ps.BeginImmTime,108) end  as timeWork , att.timeagoOffwork 
                                        ,att.UploadPictureHairOffWork
                                        ,att.cUploadPictureProtectionOffWork
                                        , case when   CONVERT(nvarchar(5),att.timeOffwork,108) != '' then CONVERT(nvarchar(5),att.timeOffwork,108)
						                            else CONVERT(nvarchar(5),ps.FinishImmTime,108) end as timeOffwork  
                                        ,OffWorkFace 
                                        ,att.WorkFace
                                        ,att.HFSln
                                        ,att.HFSlnOff
                                        ,att.MaskSln
                                        ,att.MaskSlnOff
                                        ,att.StoreID
                                        ,case when att.statetime = '' or 　att.statetime is null  then '旷工' else att.statetime end  as statetime  from  Att_Attendance 
                                        att  left  join Sys_EmployeeBasic emp on att.EmployeeID =emp.EmployeeID
                                      left  join   PaiBan_Schedule ps  on att.EmployeeID=ps.EmployeeID   and att.dtAttendance = ps.WorkTime
                                        where 1=1 {0} and ((   CONVERT(nvarchar(5),att.timeWork,108) != '' or  CONVERT(nvarchar(5),ps.BeginImmTime,108)!='')
                                        or  (   CONVERT(nvarchar(5),att.timeOffwork,108) != '' or  CONVERT(nvarchar(5),ps.FinishImmTime,108)!='') ) order by  att.dtAttendance asc ", wheresql);
            // count is the row total of the joined, time-filtered query above. The whole result
            // set is fetched just to count it.
            count = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0].Rows.Count;
            // The page query returns all Att_Attendance columns plus Name, without the schedule
            // join. It is sorted by dtAttendance descending and skips the first page rows by
            // AttID. For example, pagesize 20 and page 40 give rows 41 to 60.
            string sqlpage = "select top " + pagesize + " att.*, emp.Name from  Att_Attendance att  left  join Sys_EmployeeBasic emp on att.EmployeeID =emp.EmployeeID where att.AttID not in (select top " + page + " att.AttID from  Att_Attendance att  left  join Sys_EmployeeBasic emp on att.EmployeeID =emp.EmployeeID where 1=1 " + wheresql + " order by att.dtAttendance desc) " + wheresql + " order by att.dtAttendance desc";
            return SQLDBManger.getDbHelper(DBName).Query(sqlpage).Tables[0];
        }

        /// <summary>
        /// The attendance counts cover only employees listed in #cjhtemp03, which this method fills
        /// only in one case and never creates. The method drops all four temp tables at the end, so
        /// #cjhtemp03 has to be prepared again before each call.
        /// </summary>
        public override DataTable GetAttendanceStatisticsList(string starttime, string endtime, string employee, int pagesize, int page, ref int count, string DBName)
        {
            string wheresql = string.Empty;
            if (!string.IsNullOrEmpty(starttime) && !string.IsNullOrEmpty(endtime))
            {
                wheresql = wheresql + " and ([dtAttendance]>='" + EscapeSqlText(starttime) + "' and dtAttendance<='" + EscapeSqlText(endtime) + "') ";
            }
            if (!string.IsNullOrEmpty(employee))
            {
                wheresql = wheresql + " and Name like '%" + EscapeSqlText(employee) + "%'";
            }
            StringBuilder strSql = new StringBuilder();
            string type = "";
            string typesql = @"select case when EmployeeIDS is null then '1' else EmployeeIDS end from  Sys_DeptManager";

            // Reads the permission value from Sys_DeptManager. A NULL EmployeeIDS reads as '1'.
            type = SQLDBManger.getDbHelper(DBName).sqltoname(typesql, 0);
            // Only for the value "2" are the state-0 employees from Sys_OpenSales added to
            // #cjhtemp03. For any other value the table is used with whatever rows it already
            // holds.
            if (type == "2")//推长权限
            {
                strSql = new StringBuilder();
                strSql.Append(@"  INSERT INTO #cjhtemp03 SELECT EmployeeID   FROM Sys_OpenSales WHERE [state]=0");
                SQLDBManger.getDbHelper(DBName).ExecuteSql(strSql.ToString());
            }
            strSql = new StringBuilder();
            // Dropping first makes the batch repeatable on a session that still holds these tables
            // from an earlier run.
            strSql.Append(@"DROP TABLE IF EXISTS #cjhtemp01");
            strSql.Append(@" DROP TABLE IF EXISTS #cjhtemp02");
            strSql.Append(@" DROP TABLE IF EXISTS #cjhtemp04");
            // #cjhtemp01 takes the row numbers of #tempReadTABLE rows whose Nbr is non-empty, so
            // #tempReadTABLE must exist on this session.
            strSql.Append(@" SELECT tbl.RowNum INTO #cjhtemp01 FROM (select ROW_NUMBER() OVER( ORDER BY RowNum) as RowNum, ReadSite.Nbr  from #tempReadTABLE as ReadSite)as tbl WHERE Nbr <> ''");
            strSql.Append(@" CREATE TABLE #cjhtemp02 ([RowNum] [smallint] NOT NULL) ON [PRIMARY]");
            strSql.Append(@" CREATE  INDEX index_nbr   ON #cjhtemp02 ([RowNum]) WITH (FILLFACTOR=100)");
            SQLDBManger.getDbHelper(DBName).ExecuteSql(strSql.ToString());
            // Produces one row per employee and name. OnDay counts rows with an empty statetime,
            // and OffDay counts rows with a non-empty one. chidao and zaotui also count rows
            // flagged kuangong or neigong, and FullDate counts WORKFLOW values containing '1'.
            string sql = string.Format(@"select att.EmployeeID, emp.Name
                                        ,sum(case when att.statetime='' then 1 else 0 end) OnDay
                                        ,sum(case when att.statetime!='' then 1 else 0 end) OffDay
                                        ,0 Leave ,count(distinct att.dtAttendance) OffWork
                                        ,sum(case when att.chidao=1 or att.kuangong=1 or att.neigong=1 then 1 else 0 end) chidao
                                        ,sum(case when att.Zaotui=1 or att.kuangong=1 or att.neigong=1 then 1 else 0 end) zaotui
                                        ,sum(case when att.kuangong=1 or att.neigong=1 then 1 else 0 end) kg
                                        ,0 mendian ,sum(case when att.WORKFLOW like '%1%' then 1 else 0 end) FullDate ,0 LimitState
                                        into #cjhtemp04 FROM #cjhtemp03 c1 (nolock) LEFT OUTER JOIN Att_Attendance att (nolock) ON att.employeeID=c1.EmployeeID
                                        LEFT JOIN Sys_EmployeeBasic AS emp (nolock) ON att.EmployeeID = emp.EmployeeID and emp.Status=0
                                        where 1=1 {0}
                                        group by att.EmployeeID, emp.Name", wheresql);
            // count takes what ExcueNoQuery returns for this SELECT INTO, which stands for the
            // number of grouped employee rows written to #cjhtemp04.
            count = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
            string sqlpage;
            // Rows are numbered by EmployeeID descending, and those numbered above page are kept,
            // up to pagesize of them. The same batch drops all four temp tables.
            sqlpage = @"select top " + pagesize + @" * from (SELECT ROW_NUMBER() OVER(ORDER BY temp.EmployeeID desc) as rownum,* from #cjhtemp04 as temp)as temp02 where rownum>" + page + @" DROP TABLE #cjhtemp01 DROP TABLE #cjhtemp02 DROP TABLE #cjhtemp03 DROP TABLE #cjhtemp04";
            return SQLDBManger.getDbHelper(DBName).Query(sqlpage).Tables[0];
        }

        /// <summary>
        /// employeeid and starttime must not be null, because their Length is read. An empty value
        /// skips that filter.
        /// </summary>
        public override DataTable GetAttendanceStatLat(string employeeid, string starttime, string DBName)
        {
            DataTable dt = new DataTable();
            StringBuilder strSql = new StringBuilder();
            // Missing times and positions come back as placeholder text and missing picture fields
            // as empty strings, so callers get no NULLs in these columns.
            strSql.Append(@"select att.EmployeeID, emp.Name , dtAttendance as dtAttendance ,isnull(timeWork  , '--:--') as timeWork, isnull(Lat, '--')  as Lat , isnull(UploadPictureHairOnWork, '') as UploadPictureHairOnWork , isnull(timeOffwork, '--:--') as timeOffwork");
            strSql.Append(@"
                                        , isnull(Lat1  , '--')  as Lat2 ,isnull(UploadPictureHairOffWork, '') as UploadPictureHairOffWork   from  Att_Attendance att  left  join Sys_EmployeeBasic emp on att.EmployeeID =emp.EmployeeID");
            strSql.Append(@" where 1=1 ");
            if (employeeid.Length != 0)
                strSql.Append(" and att.EmployeeID='" + EscapeSqlText(employeeid) + "'");
            if (starttime.Length != 0)
            {
                // Input of 10 or more characters is cut to its first 10 and matched against the
                // day in yyyy-mm-dd form, style 120. Shorter input is matched against the
                // 7-character yyyy-mm month.
                if (starttime.Length >= 10)
                    strSql.Append(" and convert(varchar(10),att.dtAttendance,120)='" + EscapeSqlText(starttime.Substring(0, 10)) + "'");
                else
                    strSql.Append(" and convert(varchar(7),att.dtAttendance,120)='" + EscapeSqlText(starttime) + "'");
            }
            strSql.Append(@" order by att.dtAttendance asc ");
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }


        /// <summary>
        /// Returns "" when no state '1' row dates on or after the given value.
        /// </summary>
        public override string ifdatecount(string weeks, string DBName)
        {
            string totalday = "";
            string sqlif = string.Format("select * from sys_holidaydateset where  date>='{0}' and [state]='1'", EscapeSqlText(weeks));
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sqlif).Tables[0];
            if (dt.Rows.Count > 0)
            {
                // Each pass replaces totalday, so the result is "1" followed by the date of the
                // last row returned. With no ORDER BY, which row comes last is up to the server.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    totalday = "1" + dt.Rows[i]["date"].ToString();

                }

                totalday = totalday.Substring(0);
            }
            return totalday;
        }


        /// <summary>
        /// Works like ifdate but looks for state '2' rows. GetWorkDay uses a true result to add a
        /// day.
        /// </summary>
        public override bool ifdatejiaban(string weeks, string DBName)
        {
            bool flag = false;
            string sqlif = string.Format("select * from sys_holidaydateset where  date='{0}' and [state]='2'", EscapeSqlText(weeks));
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sqlif).Tables[0];
            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0][0].ToString() == "")
                {
                    flag = false;
                }
                else
                {
                    flag = true;
                }
            }
            return flag;
        }

        public override DataTable GetUserDataTable(string DBName)
        {
            // DISTINCT compares every column, so only fully identical rows collapse. The newest
            // AddTime comes first.
            string sql = "select distinct * from Sys_CheckUserInfo order by [AddTime] desc";
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// Every filter is optional and is ANDed into the query only when non-empty. The
        /// writingTime bounds are inclusive.
        /// </summary>
        public override DataTable GetPhotoQueryUrl(string bdate, string edate, string etypeid, string btypeid, string imagetype, string chk1, string DBName)
        {
            string strWhere = "";
            if (!string.IsNullOrEmpty(bdate))
            {
                strWhere = string.Format(" and [writingTime] >= '{0}'", EscapeSqlText(bdate));
            }
            if (!string.IsNullOrEmpty(edate))
            {
                strWhere += string.Format(" and [writingTime] <= '{0}'", EscapeSqlText(edate));
            }
            if (!string.IsNullOrEmpty(btypeid))
            {
                strWhere += string.Format(" and pBigClassID = '{0}'", EscapeSqlText(btypeid));
            }
            if (!string.IsNullOrEmpty(etypeid))
            {
                strWhere += string.Format(" and pClassID = '{0}'", EscapeSqlText(etypeid));
            }
            if (!string.IsNullOrEmpty(imagetype))
            {
                strWhere += string.Format(" and PhotoTypeID = '{0}'", EscapeSqlText(imagetype));
            }
            string top = string.Empty;
            // The value "on" limits the result to 200 rows. With no ORDER BY, which 200 rows are
            // returned is not fixed.
            if (chk1 == "on")
            {
                top = "select top 200 ";
            }
            else top = "select ";
            // PhotoType codes 1 to 3 become text labels and any other value becomes NULL.
            // IsOneOnly 0 becomes "" and 1 becomes a label.
            string sql = string.Format(@"" + top + " pBigClassID,BigClassName,pClassID,ClassName,PhotoName,PhotoUrl,case PhotoType when 1 then '正面' when 2 then '背面' when 3 then '侧面' end PhotoType,case IsOneOnly when 0 then '' when 1 then '独照' end IsOneOnly,pVideoFileName,pVideoUrl, [writingTime] from V_EditAndPhoto where 1=1 {0}", strWhere);
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

    }
}
