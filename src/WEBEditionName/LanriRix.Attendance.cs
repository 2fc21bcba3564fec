/*
 * Answers attendance questions against the database named by DBName: working days in the current
 * month, holiday and overtime checks for a date, and paged attendance lists. GetWorkDay combines
 * GetZHOUQI, Week, ifweeks, ifdate and ifdatejiaban, and each of those issues its own query for
 * every call. GetAttendanceStatisticsList creates the Attendance_TodayStatistics table if
 * sys.objects lacks it, then rebuilds its rows from punch records before paging them.
 * GetAttendanceList and GetAttendanceStatLat only read that table, so they see whatever the last
 * rebuild left there.
 */
using DBUtility.DBManager;
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace DBUtility.WEBEditionName
{
    public partial class LanriRix : BaseWEBEditionName
    {
        /// <summary>
        /// Counts the working days in the current month. A date counts when its weekday appears in
        /// the rule string and it is not a holiday. A date listed as an overtime day adds one more.
        /// If there is no rule, the result is 0. If the rule string has no comma, every day of the
        /// month counts.
        /// </summary>
        public override int GetWorkDay(string DBName)
        {
            int m = 0;
            // An empty string comes back when no Holidayrules row has issame=0 and status=1, so a
            // missing rule gives zero working days.
            string zhouqi = GetZHOUQI(DBName);
            if (zhouqi == "")
            {
                return m;
            }
            string timemonth;
            DateTime now = DateTime.Now;
            // Year and month come from formatting the current time as yyyy-MM and splitting on the
            // dash, so monthv keeps its leading zero and the built dates match the yyyy-MM-dd text
            // form.
            timemonth = now.ToString("yyyy-MM");
            string month = timemonth.ToString();
            string[] times = month.Split('-');
            int year = int.Parse(times[0]);//年 
            string monthv = times[1];//月 
            // The day count comes from the current UI culture's calendar, so the loop visits each
            // day of the current month under that calendar.
            int daysToMonthEnd = (Thread.CurrentThread.CurrentUICulture).Calendar.GetDaysInMonth(year, int.Parse(monthv));
            for (int i = 1; i <= daysToMonthEnd; i++)
            {
                // When the rule string lacks a comma, it is not treated as a weekday list, and
                // every day counts.
                if (zhouqi.Contains(","))
                {
                    string days = "";
                    // Single-digit days get a leading zero so the date string keeps the two-digit
                    // day that the HolidayDate text comparisons in ifdate and ifdatejiaban expect.
                    if (i < 10)
                    {
                        days = year + "-" + monthv + "-0" + i;
                    }
                    else
                    {
                        days = year + "-" + monthv + "-" + i;
                    }
                    // Each date becomes a weekday name, and ifweeks then checks that name against
                    // the rule's weekday text.
                    string week = Week(days);
                    if (ifweeks(week, DBName))
                    {
                        // A rule weekday that is also a holiday adds nothing, and any overtime
                        // date adds one. So a rule weekday that is both holiday and overtime
                        // counts 1, a plain rule weekday counts 1, and an off-rule overtime date
                        // counts 1.
                        if (ifdate(days, DBName))
                        {

                        }
                        else
                        {

                            m++;
                        }
                        if (ifdatejiaban(days, DBName))
                        {
                            m++;
                        }
                    }
                    else
                    {
                        if (ifdatejiaban(days, DBName))
                        {
                            m++;
                        }
                    }
                }
                else
                {
                    m++;
                }
            }
            return m;
        }
        /// <summary>
        /// Returns true only when a HolidayrulesDetail row with IsCaculateAttendance=1 has exactly
        /// this date text and a non-empty first column. No row, or an empty value in the first row,
        /// gives false.
        /// </summary>
        public override bool ifdate(string weeks, string DBName)
        {
            bool flag = false;
            string sql = string.Format("select HolidayDate from HolidayrulesDetail where HolidayDate='{0}' and IsCaculateAttendance=1", SqlText(weeks));
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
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
        /// With no active rule row every weekday passes. Otherwise a name passes when it appears
        /// anywhere in the first row's weekday text, found by substring search rather than by
        /// splitting on commas.
        /// </summary>
        public override bool ifweeks(string weeks, string DBName)
        {
            bool flag = true;
            string sql = "select weekday from Holidayrules where issame=0 and status=1";
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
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
        /// The array is indexed by the DayOfWeek number, which starts at Sunday with 0, so the
        /// names must stay in that order. An unparsable date string makes DateTime.Parse throw.
        /// </summary>
        public override string Week(string days)
        {
            string[] weekDays = { "星期日", "星期一", "星期二", "星期三", "星期四", "星期五", "星期六" };
            string date = weekDays[Convert.ToInt32(DateTime.Parse(days).DayOfWeek)];
            return date;
        }
        /// <summary>
        /// Runs the same rule query as ifweeks and returns the first row's weekday text, or an
        /// empty string when there are no rows.
        /// </summary>
        public override string GetZHOUQI(string DBName)
        {
            string str = "";
            string sql = "select weekday from Holidayrules where issame=0 and status=1";
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sql.ToString()).Tables[0];
            if (dt.Rows.Count > 0)
            {
                str = dt.Rows[0][0].ToString();
            }
            return str;
        }
        /// <summary>
        /// Reads the Attendance_TodayStatistics table that GetAttendanceStatisticsList rebuilds.
        /// The date range applies only when both ends are given, and it compares the first ten
        /// characters of AttendanceDate as text.
        /// </summary>
        public override DataTable GetAttendanceList(string starttime, string endtime, string employee, string zt, int pagesize, int page, ref int count, string DBName)
        {
            string where = string.Empty;
            if (!string.IsNullOrEmpty(starttime) && !string.IsNullOrEmpty(endtime))
            {
                where = where + " and convert(char(10),AttendanceDate,21) >= '" + SqlText(starttime.ToString()) + "' and convert(char(10),AttendanceDate,21) <='" + SqlText(endtime.ToString()) + "'";
            }
            if (!string.IsNullOrEmpty(employee))
            {
                where = where + "    and EmployeeName like '%" + SqlText(employee) + "%' ";
            }
            // zt is placed in the IN list as it is, and only when every character is a digit,
            // comma, single quote or space; any other value drops the status filter entirely.
            if (!string.IsNullOrEmpty(zt) && Regex.IsMatch(zt, "^[0-9,' ]+$"))
            {
                where = where + "    and Status in(" + zt + ") ";
            }
            // The CASE has no ELSE, so IfUpDownWork codes other than 0 to 3 come back as NULL. A
            // tel value of '0', which the rebuild writes when no punch time was found, is shown as
            // the not-clocked label in three columns.
            string sql = string.Format(@"select * from (SELECT EmployeeName,EmployeeID,PostionName,AttendanceDate,Case IfUpDownWork When 0 Then '正常'  When 1 Then '迟到' WHEN 2 THEN '早退' WHEN 3 THEN '缺勤' END AS IfUpDownWork ,case when tel='0' then '未打卡' else tel end as tel,case when tel='0' then '未打卡' else bz end as bz,case when AddToFiled='0' then '未打卡' else AddToFiled end as AddToFiled,Status FROM Attendance_TodayStatistics) as a where 1=1{0}", where);
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sql.ToString()).Tables[0];
            // count holds the number of rows matching the filters before paging.
            count = dt.Rows.Count;
            // page is a row offset, not a page number: rows are numbered by date descending, rows
            // up to page are skipped, and top pagesize takes the next ones. For example, pagesize
            // 10 and page 20 return rows 21 to 30.
            string sqlq = @"select top " + pagesize + " * from(select row_number() over(order by convert(date,AttendanceDate) desc) as number," + page + " as skip," +
            "(select count(*) from speedmonitor.Attendance_TodayStatistics where 1=1" + where + ") as total,* from " +
                "(SELECT EmployeeName,EmployeeID,PostionName,AttendanceDate,Case IfUpDownWork When 0 Then '正常'  When 1 Then '迟到' WHEN 2 THEN '早退'  WHEN 3 THEN '缺勤' END AS IfUpDownWork " +
                   " ,case when tel='0' then '未打卡' else tel end as tel,case when tel='0' then '未打卡' else bz end as bz,case when AddToFiled='0' then '未打卡' else AddToFiled end as AddToFiled ,Status FROM speedmonitor.Attendance_TodayStatistics)" +
                   "as a where 1=1" + where + ")as i where number>skip";
            return SQLDBManger.getDbHelper(DBName).Query(sqlq).Tables[0];
        }
        /// <summary>
        /// Each call empties and refills Attendance_TodayStatistics from
        /// APP_USER_WORK_PUNCH_RECORD, so the table is shared state that this method both owns and
        /// overwrites before it reads it back.
        /// </summary>
        public override DataTable GetAttendanceStatisticsList(string starttime, string endtime, string employee, int pagesize, int page, ref int count, string DBName)
        {
            string where = string.Empty;
            if (!string.IsNullOrEmpty(starttime) && !string.IsNullOrEmpty(endtime))
            {
                where = where + " and convert(char(10),AttendanceDate,21) >= '" + SqlText(starttime.ToString()) + "' and convert(char(10),AttendanceDate,21) <='" + SqlText(endtime.ToString()) + "'";
            }
            if (!string.IsNullOrEmpty(employee))
            {
                where = where + "    and EmployeeName like '%" + SqlText(employee) + "%' ";
            }
            StringBuilder str = new StringBuilder();
            string sql = "";
            string ifhave = "select * from sys.objects where name='Attendance_TodayStatistics' and type='u'";
            // sqltoname gives an empty result when the sys.objects lookup finds no user table with
            // this name, and that is the only case in which the create script runs.
            ifhave= SQLDBManger.getDbHelper(DBName).sqltoname(ifhave,0);
            // Runs the create/drop script only when sys.objects reports that the table does not
            // exist.
            if (string.IsNullOrEmpty(ifhave))
            {
                str = new StringBuilder();
                str.Append("if db_id('speedmonitor') is null create database speedmonitor;If Exists(Select Name from sysobjects where name='Attendance_TodayStatistics' and type='U') Begin Drop Table dbo.Attendance_TodayStatistics End CREATE Table dbo.Attendance_TodayStatistics(ID int IDENTITY(1,1) NOT NULL,AttendanceDate nvarchar(50) NULL,EmployeeName nvarchar(50) NULL,EmployeeID nvarchar(50) NULL,PostionName nvarchar(50) NULL,IfUpDownWork nvarchar(50) NULL,tel nvarchar(50) NULL,bz nvarchar(50) NULL,AddToFiled nvarchar(50) NULL,Status nvarchar(50) NULL)");
                SQLDBManger.getDbHelper(DBName).ExecuteSql(str.ToString());
            }

            str = new StringBuilder();
            // All rows are deleted before the insert, so the table always reflects a full rebuild
            // and never holds results of earlier calls.
            str.Append(" delete Attendance_TodayStatistics; insert into Attendance_TodayStatistics ");
            str.Append(" SELECT CONVERT(char(10),AD.Attendancedate,120) AS AttendanceDate,b.EmployeeName,B.EployeeId, E.[NAME] AS PostionName,have_monitor AS IfUpDownWork,ISNULL(CLOCK_IN_TIME,0) AS tel,ISNULL(CLOCK_OUT_TIME,0) AS bz, ");
            str.Append(" have_worked_hours AS AddToFiled,AD.STATUS  ");
            str.Append(" FROM ");
            str.Append(" ( ");
            // AD gives one row per user per calendar day of clock-in, and every later join hangs
            // off these user-day pairs.
            str.Append(" SELECT CONVERT(char(10),CLOCK_IN_TIME,120) AS Attendancedate,USER_ID FROM APP_USER_WORK_PUNCH_RECORD GROUP BY CONVERT(char(10),CLOCK_IN_TIME,120),USER_ID ");
            str.Append(" ) AD ");
            // The left joins follow user to employee to staff record to position name; any missing
            // link leaves the name or position NULL rather than dropping the day.
            str.Append(" LEFT JOIN [TC_YWGJ_ZZB2] B ON AD.[USER_ID]=B.[ID] ");
            str.Append(" LEFT JOIN dbo.[TC_YJ_YG] C ON B.EployeeId=C.[ID] ");
            str.Append(" LEFT JOIN dbo.WKF_YWGJ_ZZB1 D ON C.[YG]=D.[ID] ");
            str.Append(" LEFT JOIN dbo.WKF_YWGJ_ZW_TABLE E ON D.ZW=E.ID ");
            str.Append(" LEFT JOIN ");
            str.Append(" ( ");
            // F groups by day, user, STATUS and have_monitor, so a user-day with several status or
            // monitor values yields several rows. The earliest clock-in and the latest clock-out
            // are kept as time text.
            str.Append(" SELECT CONVERT(char(10),CLOCK_IN_TIME,120) AS ADATE, ");
            str.Append(" USER_ID, ");
            str.Append(" MIN(CONVERT(VARCHAR(24),CONVERT(TIME(0),CLOCK_IN_TIME))) AS CLOCK_IN_TIME, ");
            str.Append(" MAX(CONVERT(VARCHAR(24),CONVERT(TIME(0),CLOCK_OUT_TIME))) AS CLOCK_OUT_TIME, ");
            // Worked time is the total of minute differences split into whole hours and the
            // remaining minutes. For example, 08:00 to 17:30 gives "9.00时30分".
            str.Append(" CONVERT(VARCHAR(10),CONVERT(DECIMAL(10,2),CONVERT(float,SUM(CONVERT(int,DATEDIFF(MINUTE,CLOCK_IN_TIME,CLOCK_OUT_TIME)))/60)))+'时'+CONVERT(VARCHAR(10),CONVERT(DECIMAL(10,0),SUM(CONVERT(int,DATEDIFF(MINUTE,CLOCK_IN_TIME,CLOCK_OUT_TIME)))%60))+'分' AS have_worked_hours, ");
            str.Append(" STATUS, ");
            str.Append(" have_monitor ");
            str.Append(" FROM  APP_USER_WORK_PUNCH_RECORD ");
            str.Append(" GROUP BY ");
            str.Append(" CONVERT(char(10),CLOCK_IN_TIME,120), ");
            str.Append(" USER_ID, ");
            str.Append(" STATUS, ");
            str.Append(" have_monitor ");
            str.Append(" )F ON F.USER_ID=AD.USER_ID AND F.ADATE=AD.Attendancedate ");

            bool iftable = (SQLDBManger.getDbHelper(DBName).ExecuteSql(str.ToString()) > 0);

            // Rows with Status '9' are left out both here and in the paged query below.
            sql = string.Format(@"select  AttendanceDate,EmployeeName,EmployeeID,PostionName,case IfUpDownWork when '0' then '正常' when '1' then '迟到' when '2' then '早退' when '3' then '缺勤' end as IfUpDownWork,tel,bz,AddToFiled,Status from Attendance_TodayStatistics where Status <> '9' and 1=1{0}", where);
            count = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);

            // The total column counts every row whose Status is not '9' and does not apply the
            // date or name filters. As in GetAttendanceList, page is the number of rows skipped.
            string sqlq = @"select top " + pagesize + " * from(select row_number() over(order by convert(date,AttendanceDate) desc) as number," +

            "(select count(*) from Attendance_TodayStatistics where Status <> '9') as total,* from " +
                "(select AttendanceDate,EmployeeName,EmployeeID,PostionName,case IfUpDownWork when '0' then '正常' when '1' then '迟到' when '2' then '早退' when '3' then '缺勤' end as IfUpDownWork,tel,bz,AddToFiled,Status from Attendance_TodayStatistics where Status <> '9'" + where + ")as a  )as b where number> " + page + "";
            return SQLDBManger.getDbHelper(DBName).Query(sqlq).Tables[0];
        }
        /// <summary>
        /// Builds its query only from employee id and date text, ordered by AttendanceDate
        /// ascending, and returns the rows from the named database.
        /// </summary>
        public override DataTable GetAttendanceStatLat(string employeeid, string starttime, string DBName)
        {
            DataTable dt = new DataTable();

            StringBuilder strb = new StringBuilder();
            strb.Append(@"select AttendanceDate,EmployeeName,EployeeId,PostionName,case IfUpDownWork when '0' then '正常' when '1' then '迟到' when '2' then '早退' when '3' then '缺勤' end as IfUpDownWork,tel,bz,AddToFiled,Status from Attendance_TodayStatistics where 1=1");
            strb.Append(@"select AttendanceDate,EmployeeName,EployeeId,PostionName,case IfUpDownWork when '0' then '正常' when '1' then '迟到' when '2' then '早退' when '3' then '缺勤' end as IfUpDownWork,tel,bz,AddToFiled,Status from HandheldInformationCollectionSystem.[dbo].Attendance_TodayStatistics where 1=1");
            strb.Append(@" AND NonCurrentYear=0 ");
            if (employeeid.Length > 0)
            {
                strb.Append(@" and EployeeId='" + SqlText(employeeid) + "'  ");
            }
            if (starttime.Length > 0)
            {
                // A value longer than ten characters may match anywhere in AttendanceDate. A
                // shorter one must be a prefix, so a seven-character year-month value matches
                // every day of that month.
                if (starttime.Length > 10)
                {
                    strb.Append(@" and AttendanceDate like '%" + SqlText(starttime) + "%'  ");
                }
                else
                {
                    strb.Append(@" and AttendanceDate like '" + SqlText(starttime) + "%'  ");
                }
            }
            strb.Append(@" order by AttendanceDate asc  ");
            return SQLDBManger.getDbHelper(DBName).Query(strb.ToString()).Tables[0];
        }
        /// <summary>
        /// Concatenates HolidayIntroduction from every Holidayrules row of the given HolidayType,
        /// with a comma before each value. Two rows holding A and B give ",A,B", and no rows give
        /// an empty string.
        /// </summary>
        public override string ifdatecount(string weeks, string DBName)
        {
            string count = "";
            string sql = string.Format(@"select HolidayIntroduction from Holidayrules where HolidayType='{0}'", SqlText(weeks));
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            if (dt.Rows.Count > 0)
            {
                for (int i=0; i < dt.Rows.Count; i++)
                {
                    count = string.Concat(count, ",", dt.Rows[i]["HolidayIntroduction"].ToString());
                }
                count = count.Substring(0);
            }
            return count;
        }
        /// <summary>
        /// Works like ifdate but looks for IsCaculateAttendance=2, which GetWorkDay treats as an
        /// overtime date that adds one more working day.
        /// </summary>
        public override bool ifdatejiaban(string weeks, string DBName)
        {
            bool flag = false;
            string sql = string.Format("select HolidayDate from HolidayrulesDetail where HolidayDate='{0}' and IsCaculateAttendance=2", SqlText(weeks));
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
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
        /// Returns every column of every fan_user row whose state is not '0'.
        /// </summary>
        public override DataTable GetUserDataTable(string DBName)
        {
            string sql = @"select * from fan_user where state<>'0'";
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }
        /// <summary>
        /// Each date, type and image filter is added only when its argument is non-empty, and each
        /// one stands alone, so a start date with no end date still filters.
        /// </summary>
        public override DataTable GetPhotoQueryUrl(string bdate, string edate, string etypeid, string btypeid, string imagetype, string chk1, string DBName)
        {
            string strsql = "";
            if (!string.IsNullOrEmpty(bdate))
            {
                strsql = string.Format("  and convert(date,a.ATTENDANCE_DATE) >= '{0}' ", SqlText(bdate));
            }
            if (!string.IsNullOrEmpty(edate))
            {

                strsql = strsql + string.Format("  and convert(date,a.ATTENDANCE_DATE) <='{0}'", SqlText(edate));
            }
            if (!string.IsNullOrEmpty(btypeid))
            {

                strsql = strsql + string.Format(" and b.btype='{0}' ", SqlText(btypeid));
            }
            if (!string.IsNullOrEmpty(etypeid))
            {

                strsql = strsql + string.Format(" and b.etype='{0}'", SqlText(etypeid));
            }
            if (!string.IsNullOrEmpty(imagetype))
            {

                strsql = strsql + string.Format(" and b.photo1='{0}' ", SqlText(imagetype));
            }
            // Returns only IndexId for the 3000 newest rows. The comma joins act as inner joins,
            // so only active users (state=1) that have a matching staff, employee, image, mobile
            // brand, department and MeetingPhoto_CustomMessage row appear.
            string sql = string.Format(@"select IndexId from (select row_number() over (order by a.ATTENDANCE_DATE DESC)as Number,
                            isnull(a.meetphototype,'2') as etype, dbo.f_Encodeimage(f.[PIC],16) AS OriginalImageImg,convert(char(10),a.ATTENDANCE_DATE,21)+' '+a.ATTENDANCE_TIME AS ATTENDANCE_DATE 
							,a.POI_NAME,convert(varchar(50),e.[NAME]) as EmployeeName,j.NAME as Mobile_Brand,IndexId
							,k.DEPARTMENT_NAME AS DepartmentName,convert(varchar(50),e.[NAME]) as YHNM,a.POI_ID,a.ProjectID,a.ID 
                            from sp_mobile_gps_attendance_type as a,dbo.fan_user as b with(nolock), 
							dbo.WKF_YWGJ_ZZB1 as c with(nolock)inner join speedmonitor.MeetingPhoto_CustomMessage as C2 on C2.UserID=c.ID,
							dbo.tc_yj_yg as e with(nolock),
							dbo.fan_image as f with(nolock),
							dbo.FAN_MOBILE_CLIENT_MESSAGE as j with(nolock),
							dbo.fan_department as k with(nolock) where a.USER_ID=b.ID and a.ID=f.bussid 
                            and b.szbm=k.ID and b.state=1 and b.yg=c.IndexId and b.yg=e.ID and b.mobile_brand=j.CODE and b.gsdm=c.GSDM
                              and k.DM= c.BMDM {0}) 
                            as t where t.Number  between 1 and 3000", strsql);
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

    }
}
