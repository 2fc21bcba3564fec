/*
 * Serves attendance data for the database named by DBName, each query going through
 * SQLDBManger.getDbHelper(DBName). GetWorkDay counts the current month's working days: it reads
 * the weekday setting with GetZHOUQI, labels each date with Week, and checks it against ifweeks
 * and the holiday table through ifdate and ifdatejiaban. The list methods turn optional filters
 * into WHERE text, pass each value through EscapeSqlLiteral, and page by a row offset.
 * GetAttendanceStatisticsList first merges the newest [Attendance] row per employee and DBName
 * into [Attendance_Statistic], then reads from it. GetAttendanceStatLat returns one zero-defaulted
 * figure row.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Security.Cryptography;
using DBUtility.DBManager;


namespace DBUtility.WEBEditionName
{
    public partial class WebEditionDataAccess2 : BaseWEBEditionName
    {
        #region  获取考勤方案
        /// <summary>
        /// 获取考勤方案
        /// </summary>
        /// <param name="DBName">数据库名</param>
        /// <returns>本月工作天数</returns>
        public override int GetWorkDay(string DBName)
        {
            int WorkDay = 0;
            // GetZHOUQI returns the literal text "null" when t_attendancejiarixq is empty, so the
            // month is then not scanned and the result is 0.
            string WorkRange = GetZHOUQI(DBName);
            if (WorkRange != "null")
            {
                string strtime;
                int year;
                string month1;
                DateTime Datenow = DateTime.Now;
                // Year and month come from the current local date, so the same data can give a
                // different count in another month.
                strtime = Datenow.ToString("yyyy-MM");
                string[] date1;
                date1 = strtime.ToString().Split('-');
                year = int.Parse(date1[0]);
                month1 = date1[1];
                // For a 30-day month the loop below runs i from 1 to 30, giving one candidate date
                // per day.
                int days = System.Threading.Thread.CurrentThread.CurrentUICulture.Calendar.GetDaysInMonth(year, int.Parse(month1));
                for (int i = 1; i <= days; i++)
                {
                    // When the configured text has no "x", every day of the month counts.
                    if (WorkRange.Contains("x"))
                    {
                        string str = "";
                        // Days below 10 get a leading zero, so the text is always yyyy-MM-dd, the
                        // form Week parses and the holiday queries compare.
                        if (i < 10)
                        {
                            str = year + "-" + month1 + "-0" + i;
                        }
                        else
                        {
                            str = year + "-" + month1 + "-" + i;
                        }
                        string strweeks = Week(str);
                        // ifdate and ifdatejiaban run the same query and test. A date listed in
                        // t_attendancejiari whose first column is not "null" gives false and then
                        // true, and an unlisted date gives true and then false. Either way such a
                        // day adds exactly one here.
                        if (ifweeks(strweeks, DBName))
                        {
                            if (!ifdate(str, DBName))
                            {
                                WorkDay++;
                            }
                            if (ifdatejiaban(str, DBName))//周末但是是加班
                            {
                                WorkDay++;
                            }
                        }
                        else if (ifdatejiaban(str, DBName))
                        {
                            WorkDay++;
                        }
                    }
                    else
                    {
                        WorkDay++;//如果list里没有包含当前单位的星期设置，即意味着没有休息时间日
                    }
                }
            }
            return WorkDay;
        }
        #endregion
        #region  节假日判断
        /// <summary>
        /// Returns true only when t_attendancejiari has a row for the date and that row's first
        /// column text is not "null". An empty result gives false.
        /// </summary>
        public override bool ifdate(string weeks, string DBName)
        {
            bool ccc = false;
            string cmdText = "select jiari,fxrq from t_attendancejiari where jiari=convert(datetime,'" + EscapeSqlLiteral(weeks) + "',102) ";
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(cmdText).Tables[0];
            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0][0].ToString().Equals("null"))
                {
                    ccc = false;
                }
                else
                {
                    ccc = true;
                }
            }
            return ccc;
        }
        #endregion
        #region  是否为假期
        public override  bool ifweeks(string weeks, string DBName)
        {
            // Starts at true, so an empty t_attendancejiarixq treats every weekday as listed.
            bool ccc = true;
            string cmdText = "select XINGQI from t_attendancejiarixq ";
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(cmdText).Tables[0];
            if (dt.Rows.Count > 0)
            {
                // Only the first row is read, and the test is a substring match of the weekday
                // label against its XINGQI text.
                if (dt.Rows[0][0].ToString().Contains(weeks))
                {
                    ccc = true;
                }
                else
                {
                    ccc = false;
                }
            }
            return ccc;
        }
        #endregion
        #region  查询星期
        public override  string Week(string days)
        {
            string[] weeks = { "周日", "周一", "周二", "周三", "周四", "周五", "周六" };
            // DayOfWeek runs from Sunday = 0 to Saturday = 6, matching the order of the array. A
            // Sunday maps to index 0, "周日". DateTime.Parse uses the current culture and throws on
            // text it cannot read.
            string str = weeks[Convert.ToInt32(DateTime.Parse(days).DayOfWeek)];
            return str;
        }
        #endregion
        #region  获取班次
        public override  string GetZHOUQI(string DBName)
        {
            // "null" is a sentinel value that GetWorkDay compares against. The first row's XINGQI
            // is returned as text otherwise.
            string WorkRange = "null";
            string cmdText = "select XINGQI from t_attendancejiarixq";
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(cmdText.ToString()).Tables[0];
            if (dt.Rows.Count > 0)
            {
                WorkRange = dt.Rows[0][0].ToString();
            }
            return WorkRange;
        }
        #endregion
        #region  考勤列表
        public override  DataTable GetAttendanceList(string starttime, string endtime, string employee, string zt, int pagesize, int page, ref int count, string DBName)
        {
            string attendance = string.Empty;
            if (!string.IsNullOrEmpty(starttime) && !string.IsNullOrEmpty(endtime))
            {
                // The same filter text is placed both inside the leave subquery q and in the outer
                // query, so leave totals and listed rows cover the same range.
                attendance += " and starttime between '" + EscapeSqlLiteral(starttime.ToString()) + "' AND '" + EscapeSqlLiteral(endtime.ToString()) + "'";
            }

            if (!string.IsNullOrEmpty(employee))
            {
                attendance += " and m.employee like '%" + EscapeSqlLiteral(employee) + "%'";
            }

            if (!string.IsNullOrEmpty(zt))
            {
                attendance += " and ZT like '%" + EscapeSqlLiteral(zt) + "%'";
            }

            // Joining to q with a comma keeps only non-type-9 rows whose ic has at least one
            // matching type 9 row. Each such row carries the summed qingjiats for its ic.
            string strSql1 = @"select m.*,q.QingjiaTs,m.ADResult,b.Department from [Attendance] m LEFT JOIN [map_Department_Employee] b  ON m.employee = b.employee and m.DBName = b.DBName 
 ,(select  ic, SUM(cast(qingjiats as decimal(18,2))) as qingjiats from [attendance] m where type=9 " + attendance + " group by ic)q where m.type<>9 " + attendance + " and m.ic=q.ic";

            // The total is counted by running the unpaged query and reading its row count. Here q
            // sums leave over the type 9 rows that match the filter, as in the page query.
            count = SQLDBManger.getDbHelper(DBName).Query(strSql1).Tables[0].Rows.Count;
            // page is used as a row offset, not a page number. With pagesize 20 and page 40, rows
            // numbered 41 to 60 by Starttime are returned.
            string sql = "select top " + pagesize + " t.* from (select " + page + " as PageStart) p cross join ( select ROW_NUMBER() OVER ( ORDER BY m.Starttime) AS RowNum, m.*,q.QingjiaTs,b.Department from [Attendance] m LEFT JOIN [map_Department_Employee] b  ON m.employee = b.employee and m.DBName = b.DBName ,(select  ic, SUM(cast(qingjiats as decimal(18,2))) as qingjiats from [attendance] m where type=9 " + attendance + " group by ic)q where m.type<>9 " + attendance + " and m.ic=q.ic) t where t.RowNum > p.PageStart order by t.RowNum";
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];

        }

        /// <summary>
        /// 考勤统计列表
        /// </summary>
        public override DataTable GetAttendanceStatisticsList(string starttime, string endtime, string employee, int pagesize, int page, ref int count,string DBName)
        {
            string attendance = string.Empty;
            if (!string.IsNullOrEmpty(starttime) && !string.IsNullOrEmpty(endtime))
            {
                attendance += " and starttime between '" + EscapeSqlLiteral(starttime.ToString()) + "' AND '" + EscapeSqlLiteral(endtime.ToString()) + "'";
            }
            if (!string.IsNullOrEmpty(employee))
            {
                attendance += " and employee like '%" + EscapeSqlLiteral(employee) + "%'";
            }

            StringBuilder strsql1 = new StringBuilder();
            string strEndTime = "";
            // Reads the top row ordered by BCWXJS descending. When sqltoname yields an empty
            // string for column 0, the whole statistic table is cleared before the merge.
            string sql = @"SELECT top 1 * from [Attendance_Statistic] order by BCWXJS  desc";
            
            strEndTime = SQLDBManger.getDbHelper(DBName).sqltoname(sql, 0);
           
            if (strEndTime == "")
            {
                strsql1 = new StringBuilder();
                strsql1.Append(@"DELETE [Attendance_Statistic] ");
                bool c = SQLDBManger.getDbHelper(DBName).ExecuteSql(strsql1.ToString()) > 0;
            }

            strsql1 = new StringBuilder();
            // Rows match on employee plus DBName. An existing row has only BCWXJS refreshed; all
            // other columns are written only when the row is first inserted. If [Attendance] holds
            // several rows for the same pair, only the one with the latest starttime is used.
            strsql1.Append(@" MERGE INTO [Attendance_Statistic] as ST");
            // ROW_NUMBER partitioned by employee and DBName, ordered by starttime descending,
            // keeps one source row per pair, so MERGE never sees duplicate matches.
            strsql1.Append(@" USING (SELECT * from (SELECT *, ROW_NUMBER() OVER (PARTITION BY employee, DBName ORDER BY starttime DESC) AS SrcRowNum from [Attendance]) x where SrcRowNum = 1)  as SS");
            strsql1.Append(@" ON ( ST.employee = SS.employee and ST.DBName = SS.DBName )	");
            strsql1.Append(@" WHEN MATCHED THEN	");
            strsql1.Append(@" UPDATE SET ST.[BCWXJS]=SS.bcwxjs");
            strsql1.Append(@" WHEN NOT MATCHED THEN");
            strsql1.Append(@" INSERT([employee],[BCWXJS],[KUANG],[YCQYC],[BCZTQRYDAYS],[BCZTBQYDAYS],[BCZTCDDAYS],[BCZTZTWQDAYS],[BCZTBK0DAYS],[BCZTBK1DAYS],[BCYCQQTYD],[BCJBDAYS],[BCZTZTQDAYS],[KCBZCD],[KCBZYCQYC],[KCBZACLC],[KCBZAXSD],[KCBZBLH],[KCQQTYD],[KCQQTYJD],[KCBZSGM],[KCBZACWXZ],[QINGJIADAYS],[CHUCHAIDAYS],[BCZTZBDAYS],[QQTYD],[DBName])");
            strsql1.Append(@" VALUES(SS.employee,SS.[BCWXJS],SS.[KUANG],SS.[YCQYC],SS.[BCZTQRYDAYS],SS.[BCZTBQYDAYS],SS.[BCZTCDDAYS],SS.[BCZTZTWQDAYS],SS.[BCZTBK0DAYS],SS.[BCZTBK1DAYS],SS.[BCYCQQTYD],SS.[BCJBDAYS],SS.[BCZTZTQDAYS],SS.[KCBZCD],SS.[KCBZYCQYC],SS.[KCBZACLC],SS.[KCBZAXSD],SS.[KCBZBLH],SS.[KCQQTYD],SS.[KCQQTYJD],SS.[KCBZSGM],SS.[KCBZACWXZ],SS.[QINGJIADAYS],SS.[CHUCHAIDAYS],SS.[BCZTZBDAYS],SS.[QQTYD],SS.DBName);");
        
            
            bool a = SQLDBManger.getDbHelper(DBName).ExecuteSql(strsql1.ToString()) > 0;

            // The filter here applies to the columns of [Attendance_Statistic], not [Attendance].
            // count takes whatever ExcueNoQuery returns for this select.
            string strSql1 = @"select m.* from [Attendance_Statistic] m where 1=1 " + attendance;
            count = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql1);

            // The paging follows the same offset rule as GetAttendanceList, but rows are ordered
            // by employee.
            string sql1 = "select top " + pagesize + " * from ( select ROW_NUMBER() OVER ( ORDER BY employee) AS RowNum,* from [Attendance_Statistic] where 1=1 " + attendance + ") m where RowNum > " + page + " order by RowNum";
            return SQLDBManger.getDbHelper(DBName).Query(sql1).Tables[0];
        }
      

        #endregion

        #region  获取用户考勤统计列表
        /// <summary>
        /// 获取用户考勤统计列表
        /// </summary>
        /// <param name="employeeid">员工</param>
        /// <param name="starttime">开始时间</param>
        /// <param name="DBName">数据库名</param>
        /// <returns>考勤统计列表</returns>
        public override DataTable GetAttendanceStatLat(string employeeid, string starttime,string DBName)
        {
            DataTable dt = new DataTable();

            StringBuilder strSql = new StringBuilder();
            // The SELECT assigns columns into variables, so at most one row's values survive when
            // several rows match. nullif turns empty text into NULL before it goes into the
            // decimal variables.
            strSql.Append(@" DECLARE @bcwxjs decimal(18,2)
    declare @KUANG decimal(18,2)
    declare @YCQYC decimal(18,2)
    declare @BCZTQRYDAYS  decimal(18,2)
    declare @BCZTBQYDAYS  decimal(18,2)
    declare @BCZTCDDAYS  decimal(18,2)
    declare @BCZTZTWQDAYS  decimal(18,2)
    declare @BCZTBK0DAYS  decimal(18,2)
    declare @BCZTBK1DAYS  decimal(18,2)
    declare @BCYCQQTYD  decimal(18,2)
    declare @BCJBDAYS  decimal(18,2)
    declare @BCZTZTQDAYS  decimal(18,2)
    declare @KCBZCD  decimal(18,2)
    declare @KCBZYCQYC  decimal(18,2)
    declare @KCBZACLC  decimal(18,2)
    declare @KCBZAXSD  decimal(18,2)
    declare @KCBZBLH  decimal(18,2)
    declare @KCQQTYD  decimal(18,2)
    declare @KCQQTYJD  decimal(18,2)
    declare @KCBZSGM  decimal(18,2)
    declare @KCBZACWXZ  decimal(18,2)
    declare @QINGJIADAYS decimal(18,2)
    declare @CHUCHAIDAYS decimal(18,2)
    declare @zaobanzb decimal(18,2)
    declare @QQTYD decimal(18,2)

select @bcwxjs=BCWXJS,@KUANG=nullif(KUANG,''),@YCQYC=nullif(YCQYC,''),@BCZTQRYDAYS=nullif(BCZTQRYDAYS,''),@BCZTBQYDAYS=nullif(BCZTBQYDAYS,''),@BCZTCDDAYS=nullif(BCZTCDDAYS,'')
    ,@BCZTZTWQDAYS=nullif(BCZTZTWQDAYS,''),@BCZTBK0DAYS=nullif(BCZTBK0DAYS,''),@BCZTBK1DAYS=nullif(BCZTBK1DAYS,''),@BCYCQQTYD=nullif(BCYCQQTYD,''),@BCJBDAYS=nullif(BCJBDAYS,'')
    ,@BCZTZTQDAYS=nullif(BCZTZTQDAYS,''),@KCBZCD=nullif(KCBZCD,''),@KCBZYCQYC=nullif(KCBZYCQYC,''),@KCBZACLC=nullif(KCBZACLC,''),@KCBZAXSD=nullif(KCBZAXSD,'')
    ,@KCBZBLH=nullif(KCBZBLH,''),@KCQQTYD=nullif(KCQQTYD,''),@KCQQTYJD=nullif(KCQQTYJD,''),@KCBZSGM=nullif(KCBZSGM,''),@KCBZACWXZ=nullif(KCBZACWXZ,'')
    ,@QINGJIADAYS=nullif(QINGJIADAYS,''),@CHUCHAIDAYS=nullif(CHUCHAIDAYS,''),@zaobanzb=nullif(BCZTZBDAYS,''),@QQTYD=nullif(QQTYD,'')
    FROM [Attendance_Statistic] where 1=1");
            // The employee filter is a LIKE with only a leading wildcard, so it matches any
            // employee value ending in employeeid. A null employeeid throws on Length.
            if (employeeid.Length > 0 )
            {
                strSql.Append(" and employee like '%" + EscapeSqlLiteral(employeeid) + "'");
            }
            // A non-empty starttime is matched by equality whatever its length.
            if (starttime.Length > 0)
            {
                if (starttime.Length > 10)
                {
                    strSql.Append(" and starttime = '" + EscapeSqlLiteral(starttime) + "'");
                }
                else
                {
                    strSql.Append(" and starttime = '" + EscapeSqlLiteral(starttime) + "'");
                }
            }
            // isnull turns every unset variable into 0. When no row matches, the query still
            // returns one row of zeros under the lower-case column names.
            strSql.Append(" select isnull(@bcwxjs,0)bcwxjs,isnull(@KUANG,0)kuang,isnull(@YCQYC,0)ycqyc,isnull(@BCZTQRYDAYS,0)bcztqrydays,isnull(@BCZTBQYDAYS,0)bcztbqydays");
            strSql.Append(" ,isnull(@BCZTCDDAYS,0)bcztcddays,isnull(@BCZTZTWQDAYS,0)bcztztwqdays,isnull(@BCZTBK0DAYS,0)bcztbk0days,isnull(@BCZTBK1DAYS,0)bcztbk1days");
            strSql.Append(" ,isnull(@BCYCQQTYD,0)bcycqqtyd,isnull(@BCJBDAYS,0)bcjbdays,isnull(@BCZTZTQDAYS,0) bcztztqdays,isnull(@KCBZCD,0) kcbzcd");
            strSql.Append(" ,isnull(@KCBZYCQYC,0)kcbzycqyc,isnull(@KCBZACLC,0)kcbzaclc,isnull(@KCBZAXSD,0)kcbzaxsd,isnull(@KCBZBLH,0)kcbzblh");
            strSql.Append(" ,isnull(@KCQQTYD,0)kcqqtyd,isnull(@KCQQTYJD,0)kcqqtyjd,isnull(@KCBZSGM,0) kcbzsgm,isnull(@KCBZACWXZ,0)kcbzacwxz");
            strSql.Append(" ,isnull(@QINGJIADAYS,0)qingjiadays,isnull(@CHUCHAIDAYS,0)chuchaidays,isnull(@zaobanzb,0) bcztzbdays ,isnull(@QQTYD,0)qqtyd");
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
        #endregion
        #region  考勤统计
        /// <summary>
        /// Returns "" when the date is not listed. Otherwise it returns "null" followed by the fxrq
        /// of the last row read. With rows whose fxrq are A and B, the result is "nullB".
        /// </summary>
        public override string ifdatecount(string weeks, string DBName)
        {
            string ccc = "";
            string cmdText = "select jiari,fxrq from t_attendancejiari where jiari=convert(datetime,'" + EscapeSqlLiteral(weeks) + "',102) ";
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(cmdText).Tables[0];
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    ccc = "null" + dt.Rows[i]["fxrq"].ToString() + "";
                }
                // Substring(0) returns the same text unchanged.
                ccc= ccc.Substring(0);
            }
            return ccc;
        }
        #endregion
        #region  节假日上班
        /// <summary>
        /// Runs the same query and test as ifdate, so for any given date the two always return the
        /// same value.
        /// </summary>
        public override  bool ifdatejiaban(string weeks, string DBName)
        {
            bool ccc = false;
            string cmdText = "select jiari,fxrq from t_attendancejiari where jiari=convert(datetime,'" + EscapeSqlLiteral(weeks) + "',102) ";
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(cmdText).Tables[0];
            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0][0].ToString().Equals("null"))
                {
                    ccc = false;
                }
                else
                {
                    ccc = true;
                }
            }
            return ccc;
        }
        #endregion
        /// <summary>
        /// 图片
        /// </summary>
        public override DataTable GetPhotoQueryUrl(string bdate, string edate, string etypeid, string btypeid, string imagetype, string chk1,string DBName)
        {
            string strWhere = "";
            if (!string.IsNullOrEmpty(bdate))
            {
                // Both date bounds compare the first 10 characters of starttime in style 120,
                // which is yyyy-mm-dd. That is a text comparison, so bdate and edate need the same
                // form to order correctly.
                strWhere = string.Format(" and convert(varchar(10),starttime,120)>='{0}' ", EscapeSqlLiteral(bdate));
            }

            if (!string.IsNullOrEmpty(edate))
            {
                strWhere += string.Format(" and convert(varchar(10),starttime,120)<='{0}' ", EscapeSqlLiteral(edate));
            }

            if (!string.IsNullOrEmpty(btypeid))
            {
                // btypeid must equal employee exactly, while etypeid is matched anywhere inside
                // Name.
                strWhere += string.Format(" and employee ='{0}' ", EscapeSqlLiteral(btypeid));
            }

            if (!string.IsNullOrEmpty(etypeid))
            {
                strWhere += string.Format(" and (Name like '%{0}%')", EscapeSqlLiteral(etypeid));
            }
           
            if (!string.IsNullOrEmpty(imagetype))
            {
                // An imagetype that holds only commas or blanks builds an empty list, and the
                // overtimetype filter is then skipped.
                string inList = BuildInList(imagetype);
                if (inList.Length > 0)
                {
                    strWhere += string.Format(" and overtimetype in({0})", inList);
                }
            }

            #region//是否显示归属人的加班图面
            string ddd = string.Empty;
            // Only the exact text "NO" limits the result to TYPE=7. Any other value, null
            // included, adds no type filter.
            if (chk1 == "NO")
            {
                ddd = " and TYPE=7 ";
            }
            else ddd = "";
            #endregion

            string cmdText = string.Format(@"select * from [Attendance] m where 1=1 {0} {1}", strWhere, ddd);
            return SQLDBManger.getDbHelper(DBName).Query(cmdText).Tables[0];
        }

        /// <summary>
        /// Turns comma-separated input into a quoted SQL IN list. For "a, 'b''c' ,,", the blanks
        /// are dropped, the outer quotes around the second item are stripped and its doubled quote
        /// is undone to b'c. Each item then goes through EscapeSqlLiteral and is wrapped in single
        /// quotes.
        /// </summary>
        private static string BuildInList(string values)
        {
            var items = values.Split(',')
                .Select(v => v.Trim())
                .Where(v => v.Length > 0)
                .Select(v => v.Length >= 2 && v.StartsWith("'") && v.EndsWith("'") ? v.Substring(1, v.Length - 2).Replace("''", "'") : v)
                .Select(v => "'" + EscapeSqlLiteral(v) + "'");
            // Empty input gives an empty string, which the caller checks before adding the IN
            // clause.
            return string.Join(",", items.ToArray());
        }
    }
}
