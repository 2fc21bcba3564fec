/*
 * Reads and writes attendance and bill-image data in the SQL Server database named by DBName, and
 * every query goes through SQLDBManger.getDbHelper(DBName). GetWorkDay counts the days of the
 * current month. It reads the cycle setting with GetCycle, then checks each day with Week,
 * HasWeekRecord, ifdate and ifdatejiaban, at up to three queries per day. The list methods add
 * each optional filter as a string clause, with its value passed through EscapeSqlLiteral. They
 * then run a count query and a page query numbered with ROW_NUMBER. GetAttendanceStatisticsList
 * rebuilds the AttStatisticsRecord table before it reads it, so that table is shared state for
 * every caller on the same database. The image-type methods read and change BasMoBillSubType and
 * BasRecoveryData.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlTypes;
using DBUtility.DBManager;

namespace DBUtility.WEBEditionName
{
    /// <summary>
    ///V1.3专业版
    /// </summary>
    public partial class WebEditionRepository : BaseWEBEditionName
    {
        #region//计算有效工作天数
        /// <summary>
        /// 计算有效工作天数
        /// </summary>
        /// <returns></returns>
        public override int GetWorkDay(string DBName)
        {
            // Running total of counted days, returned as is. It stays 0 when the cycle is "0".
            int ss = 0;
            string weeks = GetCycle(DBName);//查询出考勤周期
            // GetCycle gives "0" when AttPbSystemSetting has no row. The empty branch then skips
            // the month loop, so the method returns 0.
            if (string.Equals(weeks, "0"))//判断周期是否为空不为空则获取当前月份的第一天为开始日期，最后一天为结束日期
            {

            }
            else
            {
                string yearandmonty;
                string[] revalperiod;
                int year;//获取年
                string month;//获取月
                DateTime timecouer = DateTime.Now;
                // Year and month come from splitting the "yyyy-MM" text of the current time. The
                // month stays a two-digit string such as "03", so the day strings built below keep
                // the "yyyy-MM-dd" shape.
                yearandmonty = timecouer.ToString("yyyy-MM");
                var aa = yearandmonty.ToString();
                revalperiod = aa.Split('-');
                year = int.Parse(revalperiod[0]);
                month = revalperiod[1];
                // The number of days is taken from the calendar of the current UI culture. With
                // the Gregorian calendar, February in a leap year gives 29 iterations.
                int countofmonth = System.Threading.Thread.CurrentThread.CurrentUICulture.Calendar.GetDaysInMonth(year, int.Parse(month));
                for (int i = 1; i <= countofmonth; i++)
                {
                    // A setting without a comma bypasses every per-day check. Each day then counts
                    // once, so a 31-day month returns 31.
                    if (weeks.Contains(","))
                    {
                        string time = "";
                        // The day number gets a leading zero below 10, so day 5 becomes "-05" and
                        // the string still parses in Week and compares in the holiday queries.
                        if (i < 10)
                        {
                            time = year + "-" + month + "-0" + i;
                        }
                        else
                        {
                            time = year + "-" + month + "-" + i;
                        }
                        // Week gives the single Chinese day character, and HasWeekRecord looks for
                        // that character inside the stored setting.
                        string week = Week(time);//查询出是星期几
                        if (HasWeekRecord(week, DBName))//查询出是否周内
                        {
                            // A working weekday adds 1 unless a fixed holiday covers it. It adds
                            // another 1 when an overtime-offset record covers it, so a non-holiday
                            // working day inside an offset range adds 2.
                            if (ifdate(time, DBName))//查询是否在时间范围之内
                            {
                            }
                            else
                            {
                                ss++;
                            }
                            if (ifdatejiaban(time, DBName))//查询是否是用加班抵消
                            {
                                ss++;
                            }
                        }
                        else
                        {
                            // A day that is not a working weekday counts only when an
                            // overtime-offset record covers it.
                            if (ifdatejiaban(time, DBName))//查询是否是用加班抵消
                            {
                                ss++;
                            }
                        }
                    }
                    else
                    {
                        ss++;
                    }
                }

            }
            return ss;
        }

        #endregion//计算有效工作天数

        #region//判断是否是法定节假日
        /// <summary>
        /// 判断是否是法定节假日
        /// </summary>
        /// <param name="weeks"></param>
        /// <returns></returns>
        public override bool ifdate(string weeks, string DBName)
        {
            bool flag = false;
            // The date string is tested against the BeginDate–EndDate range of every
            // AttPbFixHoliday row. COUNT yields one row, and its text is "0" when no range
            // matches.
            string sql = string.Format("select COUNT(Id) from AttPbFixHoliday where '{0}' BETWEEN BeginDate and EndDate", EscapeSqlLiteral(weeks));

            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            // If the result had no rows, flag stays false and the date is treated as not a
            // holiday.
            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0][0].ToString().Equals("0"))
                {
                    flag = false;//不是
                }
                else
                {
                    flag = true;//是
                }
            }
            return flag;
        }
        #endregion//判断是否是法定节假日

        #region//判断是否为周内各天
        /// <summary>
        /// 判断是否为周内各天
        /// </summary>
        /// <param name="weeks"></param>
        /// <returns></returns>
        public override bool HasWeekRecord(string weeks, string DBName)
        {
            // Starts as true, so an empty AttPbSystemSetting makes every day a working day. Only
            // the first row's settimekey is checked.
            bool flag = true;
            string sql = "select settimekey from  AttPbSystemSetting";
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            if (dt.Rows.Count > 0)
            {
                // This is a substring test on the raw setting text. A value such as "一,二,三,四,五"
                // contains "三", so a Wednesday passes.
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
        #endregion//判断是否为周内各天

        #region//把日期转换成周期
        public override string Week(string days)
        {
            //{1，2，3，4，5，6，0}转化为{一，二，三，四，五，六，日，
            string[] day = { "日", "一", "二", "三", "四", "五", "六" };
            // DayOfWeek values run from 0 for Sunday to 6 for Saturday and index the array
            // directly, so Sunday maps to "日". DateTime.Parse uses the current culture and throws
            // FormatException on text it cannot read.
            string week = day[Convert.ToInt32(DateTime.Parse(days).DayOfWeek)];
            return week;
        }
        #endregion

        #region
        /// <summary>
        /// 查询出考勤周期
        /// </summary>
        /// <returns></returns>
        public override string GetCycle(string DBName)
        {
            // "0" is the fallback when the table is empty, and a stored value of "0" cannot be
            // told apart from it. Only the first row is read.
            string zhouqi = "0";
            string sql = "select settimekey from AttPbSystemSetting";
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sql.ToString()).Tables[0];
            if (dt.Rows.Count > 0)
            {
                zhouqi = dt.Rows[0][0].ToString();
            }
            return zhouqi;
        }
        #endregion

        #region//查询考勤列表
        /// <summary>
        /// 查询考勤列表
        /// </summary>
        /// <returns></returns>
        public override DataTable GetAttendanceList(string starttime, string endtime, string employee, string zt, int pagesize, int page, ref int count, string DBName)
        {
            String whereString = String.Empty;
            if (!String.IsNullOrEmpty(starttime) && (!String.IsNullOrEmpty(endtime)))
            {
                // Dates are compared on the 10-character yyyy-mm-dd text (style 120), so both ends
                // of the range include whole days. The range is added only when both starttime and
                // endtime are given.
                whereString = whereString + "  Convert(varchar(10),DateTime,120)  between '" + EscapeSqlLiteral(starttime) + "' and '" + EscapeSqlLiteral(endtime) + "'";
            }
            if (!String.IsNullOrEmpty(employee))
            {
                whereString += " and EmployeeId ='" + EscapeSqlLiteral(employee) + "'";
            }
            if (!String.IsNullOrEmpty(zt))
            {
                whereString += " and ClockResult ='" + EscapeSqlLiteral(zt) + "'";
            }

            // The count query pulls every matching Id, and count is the number of rows that come
            // back.
            string sqlcount = string.Format(@" select AttItemItemRecord.Id from (select ATTEN.*,EMP.Name,CONVERT(NVARCHAR(5),ATTEN.DateTime,8) as time from AttClockInOnRecord as ATTEN 
                                          left join BasEmployee as  EMP on ATTEN.EmployeeId=EMP.Id) as AttItemItemRecord {0}", whereString);
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sqlcount).Tables[0];
            count = dt.Rows.Count;
            // page is used as a zero-based row offset, not a page index. With page=20 and
            // pagesize=10 it returns rows 21–30, ordered by DateTime then Name. The time column is
            // HH:mm, cut to 5 characters from style 8.
            string sql = string.Format(@" select Id,EmployeeId,DateTime,time,CardNo,Address,Latitude,Longitude,ClockResult,AttendClassesId,WorkTimeId,Name from 
                                          (
                                          select Row_Number() over(order by DateTime,Name asc)as ROWNUMBER,AttItemItemRecord.* 
                                          from(select ATTEN.*,EMP.Name,CONVERT(NVARCHAR(5),ATTEN.DateTime,8) as time from AttClockInOnRecord as ATTEN 
                                          left join BasEmployee as  EMP on ATTEN.EmployeeId=EMP.Id) as AttItemItemRecord {0}) as Record
                                          where Record.ROWNUMBER>={1}and Record.ROWNUMBER<= {2}", whereString.ToString(),page+1,page+ pagesize);
            return SQLDBManger.getDbHelper(DBName).Query(sql.ToString()).Tables[0];
        }
        #endregion//查询考勤列表

        #region//查询统计
        /// <summary>
        /// 查询统计
        /// </summary>
        /// <returns></returns>
        public override DataTable GetAttendanceStatisticsList(string starttime, string endtime, string employee, int pagesize, int page, ref int count, string DBName)
        {
            String whereString = String.Empty;
            if (!String.IsNullOrEmpty(starttime) && (!String.IsNullOrEmpty(endtime)))
            {
                // In AttStatisticsRecord, DateTime holds only the yyyy-mm-dd day text, so the
                // range filters on whole days. This string feeds the count query.
                whereString = whereString + " where   convert(nvarchar(20),DateTime,120)  BETWEEN '" + EscapeSqlLiteral(starttime) + "' and '" + EscapeSqlLiteral(endtime) + "'";
            }
            if (!String.IsNullOrEmpty(employee))
            {
                whereString += " and EmployeeId ='" + EscapeSqlLiteral(employee) + "'";
            }   
            StringBuilder sbhu = new StringBuilder();
            // The sys.Tables lookup makes the delete run only when AttStatisticsRecord already
            // exists in this database.
            string sqlhu = "select Name from sys.Tables where Name='AttStatisticsRecord'";
            sqlhu = SQLDBManger.getDbHelper(DBName).sqltoname(sqlhu, 0);
           
            if (string.Equals(sqlhu, "AttStatisticsRecord"))
            {
                sbhu = new StringBuilder();
                sbhu.Append(""+
                        "delete AttStatisticsRecord");
                bool fl = SQLDBManger.getDbHelper(DBName).ExecuteSql(sbhu.ToString()) > 0 ? true : false;
            }
            sbhu = new StringBuilder();
            // The snapshot groups by employee, day and working-time row, and numbers the groups
            // with ID ordered by e.Id. The left joins start from BasEmployee, so an employee with
            // no clock record still appears, with a NULL date.
            sbhu.Append(" "+
                  "Select Row_Number() Over(Order By e.Id ASC) as ID, ");
            sbhu.Append("e.EmployeeId AS EmployeeId,");
            sbhu.Append("b.Name AS EmployeeName,");
            sbhu.Append("Convert(Varchar(10), a.DateTime, 120) As DateTime,");
            sbhu.Append("f.OnWorkTime,");
            sbhu.Append("f.OffWorkTime ");
            sbhu.Append("into AttStatisticsRecord ");
            sbhu.Append("From BasEmployee b   ");
            sbhu.Append("Left Outer Join AttClockInOnRecord a On b.Id = a.EmployeeId ");
            sbhu.Append("Left Outer Join AttEmployeeForwork e On b.Id = e.EmployeeId ");
            sbhu.Append("Left Outer Join AttPbWorkingSystemTime f On e.AttPbWorkingSystemTimeId = f.AttPbWorkingSystemTimeId ");
            sbhu.Append("Group By e.EmployeeId, ");
            sbhu.Append("b.Name, ");
            sbhu.Append("Convert(Varchar(10), a.DateTime, 120),");
            sbhu.Append("f.OnWorkTime,");
            sbhu.Append("f.OffWorkTime ");
            int i = SQLDBManger.getDbHelper(DBName).ExecuteSql(sbhu.ToString());
            // StartTime and EndTime are the earliest and latest clock times in AttClockInOnRecord
            // for that employee on that day. OnWorkTime and OffWorkTime are cut to HH:mm with
            // style 108.
            string sql = "select Row_Number() Over (Order By a.EmployeeId Asc) AS xuhao,a.EmployeeId, a.EmployeeName, a.DateTime,(Select Min(convert(time, DateTime)) from  AttClockInOnRecord c where convert(varchar(10),c.DateTime,120) = a.DateTime and a.EmployeeId = c.EmployeeId) As StartTime,convert(nvarchar(5),OnWorkTime, 108) As OnWorkTime, convert(nvarchar(5),OffWorkTime, 108) As OffWorkTime,  (Select max(convert(time,DateTime)) from  AttClockInOnRecord d where convert(varchar(10),d.DateTime,120) = a.DateTime and a.EmployeeId = d.EmployeeId) As EndTime from AttStatisticsRecord as a";
            string sqlcount = string.Format("Select COUNT(a.EmployeeId) from   (Select Row_Number() Over(Order By a.EmployeeId Asc) AS xuhao,a.EmployeeId, a.EmployeeName, a.DateTime,(Select Min(convert(time, DateTime)) from  AttClockInOnRecord c where convert(varchar(10),c.DateTime,120) = a.DateTime and a.EmployeeId = c.EmployeeId) As StartTime,convert(nvarchar(5),OnWorkTime, 108) As OnWorkTime, convert(nvarchar(5),OffWorkTime, 108) As OffWorkTime,  (Select max(convert(time,DateTime)) from  AttClockInOnRecord d where convert(varchar(10),d.DateTime,120) = a.DateTime and a.EmployeeId = d.EmployeeId) As EndTime from AttStatisticsRecord as a {0}) as a", whereString);
            count = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlcount.ToString());
            // The rows are numbered again by xuhao, and the method takes pagesize rows with num
            // greater than page. The offset works as in GetAttendanceList: page=20, pagesize=10
            // gives rows 21–30.
            string sqlref = "select top " + pagesize + " * from (" +
                 "select ROW_NUMBER()over(order by xuhao)num,xuhao,EmployeeId, EmployeeName, DateTime,StartTime,OnWorkTime, OffWorkTime, EndTime From " +
                 "(" + sql + ") as t1" +
                 ")as t where t.num >" + page + " order by t.num";
            return SQLDBManger.getDbHelper(DBName).Query(sqlref.ToString()).Tables[0];
        }
        #endregion//查询统计

        #region//获取员工签到签退顺序
        /// <summary>
        /// 获取员工签到签退顺序
        /// </summary>
        /// <returns></returns>
        public override DataTable GetAttendanceStatLat(string employeeid, string starttime, string DBName)
        {
            DataTable dt = new DataTable();
            StringBuilder sb = new StringBuilder();
            // Returns the raw clock time, an HH:mm column aliased DateTime, and one pipe-joined
            // string aliased EmployeeId: employee|time|address|latitude|longitude|result|card.
            // Under SQL Server's default concatenation rules, a NULL in any piece makes the whole
            // string NULL.
            sb.Append("select  dateTime, (convert(nvarchar(5), DateTime, 8)) as DateTime,(employeeId + '|' + convert(nvarchar(5), DateTime, 8)+ '|' + convert(nvarchar(40), Address) + '|' + Latitude + '|' + Longitude + '|' + ClockResult +'|'+convert(nvarchar(40),CardNo)) as EmployeeId  from AttClockInOnRecord ");
            // "where 1=1" lets each optional filter be appended starting with "and".
            sb.Append(" where 1=1");
            // employeeid and starttime must not be null, because .Length is read directly. An
            // empty string skips that filter.
            if (employeeid.Length != 0)
            {
                sb.Append(string.Format(" and EmployeeId ='{0}'", EscapeSqlLiteral(employeeid)));
            }
            // The input length, compared with the 10 characters of a yyyy-mm-dd date, decides
            // which comparison is appended.
            if (starttime.Length != 0)
            {
                if (starttime.Length > 10)
                {
                    sb.Append(string.Format(" and convert(nvarchar(20), DateTime,120) between '{0}'", EscapeSqlLiteral(starttime)));
                }
                else
                {
                    sb.Append(string.Format(" and convert(nvarchar(12), DateTime,120)= '{0}'", EscapeSqlLiteral(starttime)));
                }
            }
            // Sorting by the raw timestamp returns the employee's check-ins and check-outs in the
            // order they happened.
            sb.Append(" order by dateTime ");
            return SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }
        #endregion

        #region//判断时间是否在假日时间内返回时间
        /// <summary>
        /// 判断时间是否在假日时间内返回时间
        /// </summary>
        /// <returns></returns>
        public override string ifdatecount(string weeks, string DBName)
        {
            string ss = "";
            // The query builds "begin/end" text from each AttPbFixHoliday row whose range covers
            // the given date. When no row matches, ss stays empty and the method returns "".
            string sql = string.Format("select beginDate+'/'+endDate  from AttPbFixHoliday where '{0}' BETWEEN beginDate and endDate", EscapeSqlLiteral(weeks));
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    ss = "," + dt.Rows[i]["beginDatendDate"].ToString();

                }
                ss = ss.Substring(0);
            }
            return ss;
        }
        #endregion//判断时间是否在假日时间内返回时间

        #region//判断是否是用加班抵消
        /// <summary>
        /// 判断是否是用加班抵消
        /// </summary>
        /// <param name="weeks"></param>
        /// <returns></returns>
        public override bool ifdatejiaban(string weeks, string DBName)
        {
            bool flag = false;
            // Works like ifdate, but checks the ranges in AttUsAddingOffDataRecord. It returns
            // true when at least one record covers the date.
            string sql = string.Format("select COUNT(Id) from AttUsAddingOffDataRecord where '{0}' between BeginDate and EndDate", EscapeSqlLiteral(weeks));
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0][0].ToString().Equals("0"))
                {
                    flag = false;//不是
                }
                else
                {
                    flag = true;//是
                }
            }
            return flag;
        }
        #endregion//判断是否是用加班抵消

        #region//获取放数据的皮肤DataTable
        /// <summary>
        /// 获取放数据的皮肤DataTable
        /// </summary>
        /// <returns></returns>
        public override DataTable GetUserDataTable(string DBName)
        {
            // Returns every column of every BasUsUser row, unfiltered.
            string strSql = "select * from  BasUsUser";

            return SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }
        #endregion//获取放数据的皮肤DataTable

        #region//查询图片路径
        /// <summary>
        /// 查询图片路径
        /// </summary>
        /// <returns></returns>
        public override DataTable GetPhotoQueryUrl(string bdate, string edate, string etypeid, string btypeid, string imagetype, string chk1, string DBName)
        {
            String whereString = "";
            if (!string.IsNullOrEmpty(bdate))
            {
                // Only the bdate clause adds the where keyword, and each later clause starts with
                // "and". Both date bounds are exclusive (> and <).
                whereString = string.Format(@" where imgdate>'{0}'", EscapeSqlLiteral(bdate));
            }
            if (!string.IsNullOrEmpty(edate))
            {
                whereString = whereString + string.Format(@" and imgdate <'{0}'", EscapeSqlLiteral(edate)); ;
            }
            if (!string.IsNullOrEmpty(btypeid))
            {
                // BillSubType is matched as a substring through LIKE '%…%'.
                whereString = whereString + string.Format(@" and BillSubType like '%{0}%'", EscapeSqlLiteral(btypeid));
            }
            if (!string.IsNullOrEmpty(etypeid))
            {
                whereString = whereString + string.Format(@" and EmployeeId ='{0}'", EscapeSqlLiteral(etypeid)); ;
            }
            if (!string.IsNullOrEmpty(imagetype))
            {
                whereString = whereString + string.Format(@" and typeid ='{0}'", EscapeSqlLiteral(imagetype));
            }

            string indexname = string.Empty;
            // chk1 must be non-null, and only the exact lowercase text "true" chooses the first
            // index name.
            if (chk1.Equals("true"))
            {
                indexname = "BillIdGetImg_CCESVR_SID04";
            }
            else indexname = "BillIdGetImg_CCESVR_SID03";
            // Returns at most 100 rows, numbered by typeid descending. The LOOP join hint forces a
            // nested-loop join with the hard-coded index. When no employee matches, isnull falls
            // back to showing EmployeeId as the name.
            string sql = string.Format(@"select top 100 bill.* from  (select ROW_NUMBER() over(order by b.typeid desc) number,
                                            b.path, isnull(c.Name, a.EmployeeId) As EmployeeName, a.ImgDate, a.BillSubType, a.BillType,typeid,BillId,EmployeeId  
                                          from ImgBillData as a Left Outer Loop Join tmpBillIdGetImg as b With(index(BillIdGetImg_CCESVR_SID04))  
                                          On a.BillId = b.BillID Left Outer Join  BasEmployee As c On c.Id = a.EmployeeId {0}) 
                                          as bill ", whereString);
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }
        #endregion//查询图片路径

        #region//查询出放回的Image
        /// <summary>
        /// 查询图片路径
        /// </summary>
        /// <returns></returns>
        public override DataTable GetPhotoQueryList(string bdate, string edate, string etypeid, string btypeid, string imagetype, string chk1,  int pagesize, int page, ref int count, string DBName)
        {
            String whereString = "";
            if (!string.IsNullOrEmpty(bdate))
            {
                whereString = string.Format(@" where imgdate>'{0}'", EscapeSqlLiteral(bdate));
            }
            if (!string.IsNullOrEmpty(edate))
            {
                whereString = whereString + string.Format(@" and imgdate <'{0}'", EscapeSqlLiteral(edate)); ;
            }
            if (!string.IsNullOrEmpty(btypeid))
            {
                whereString = whereString + string.Format(@" and BillSubType like '%{0}%'", EscapeSqlLiteral(btypeid));
            }
            if (!string.IsNullOrEmpty(etypeid))
            {
                whereString = whereString + string.Format(@" and EmployeeId ='{0}'", EscapeSqlLiteral(etypeid)); ;
            }
            if (!string.IsNullOrEmpty(imagetype))
            {
                whereString = whereString + string.Format(@" and typeid ='{0}'", EscapeSqlLiteral(imagetype));
            }

            string indexname = string.Empty;
            // The chosen index name goes into the WITH(index(...)) hint of both queries below.
            if (chk1.Equals("true"))
            {
                indexname = "BillIdGetImg_CCESVR_SID04";
            }
            else indexname = "BillIdGetImg_CCESVR_SID03";


            // The inner query is capped with top 1000, so the count and the page work on at most
            // 1000 joined rows.
            string sql = "select COUNT(*)from (select top 1000 * from (select ROW_NUMBER() over(order by b.typeid desc) number," +
                         " b.path, isnull(c.Name, a.EmployeeId) As EmployeeName, a.ImgDate, a.BillSubType, a.BillType,typeid,BillId,EmployeeId " +
                         " from ImgBillData as a  Left Outer Loop Join tmpBillIdGetImg as b With(index(" + indexname + ")) " +
                         " On a.BillId = b.BillID Left Outer Join  BasEmployee As c On c.Id = a.EmployeeId " + whereString + ") as bill ) as zhifu";
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            count = dt.Rows.Count;
            // Pages use the same zero-based offset: rows numbered page+1 to page+pagesize, by
            // typeid descending.
            string r7 = "select * from (select top 1000 * from(select ROW_NUMBER() over(order by b.typeid desc) number," +
                        " b.path, isnull(c.Name, a.EmployeeId) As EmployeeName, a.ImgDate, a.BillSubType, a.BillType,typeid,BillId,EmployeeId " +
                        " from ImgBillData as a  Left Outer Loop Join tmpBillIdGetImg as b With(index(" + indexname + ")) On a.BillId = b.BillID Left Outer Join  BasEmployee As c On c.Id = a.EmployeeId " +
                        whereString + ") as bill ) zhifu WHERE number>=" + (page + 1) + " and number <=" + (page + pagesize);
            return SQLDBManger.getDbHelper(DBName).Query(r7).Tables[0];
        }
        #endregion//查询出放回的Image

        #region//图片类型

        public override DataTable ImageType(string DBName)
        {
            // Lists the sub-types whose billtypeid is '0101' and renames their columns for the
            // caller. It also adds a constant SelCount of 0 to every row.
            string sql = string.Format("select * from ( select CurrentId as typeid ,Name as typename ,RecoveryTime as recoverytime,SelCount=0 from  BasMoBillSubType where billtypeid in ('{0}'))as t", "0101");

            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        #endregion//图片类型

        #region//启用删除

        public override bool UpdateImgType(string isstop,string typeusercode,string DBName)
        {
            // Sets IsRecovered to whatever isstop holds for the matching CurrentId. The method
            // returns true when ExcueNoQuery returns a positive number.
            string sql = string.Format("update BasRecoveryData set IsRecovered='{0}' where CurrentId='{1}'", EscapeSqlLiteral(isstop), EscapeSqlLiteral(typeusercode));

            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0 ? true : false; 
        }
        #endregion

        #region//添加类型
        public override bool AddImgType(string typename,string DBName)
        {
            // The new id is derived from the CurrentId of the row with the highest Typeusercode.
            string sql1 = "select top 1  CurrentId from BasMoBillSubType order by Typeusercode desc ";

            string type = SQLDBManger.getDbHelper(DBName).GetFirstCell(sql1).ToString();

            string type1 = string.Empty;

            // The first three characters are dropped and the rest is parsed and incremented.
            // "SID07" becomes 8, then "08", then "SID08", while "SID12" becomes "SID13". A tail
            // that is not a number throws FormatException.
            int typeid = int.Parse(type.Substring(3)) + 1;

            if (typeid < 10) type = "0" + typeid;
            else type = typeid.ToString();

            type1 = "SID" + type;

            // Inserts with BillTypeid '0101' and UsableState '0'. This method does not check for a
            // duplicate name itself; IsImgType does that check.
            string sql = string.Format("insert into BasMoBillSubType (CurrentId,BillTypeid,UsableState,Name) values('{0}','0101','0','{1}')"
                , type1, EscapeSqlLiteral(typename));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0 ? true : false; 
        }
        #endregion

        #region//判断类型
        /// <summary>
        /// 判断类型是否重复
        /// </summary>
        /// <param name="typename"></param>
        /// <returns></returns>
        public override bool IsImgType(string typename,string DBName)
        {
            string sql = string.Format("select COUNT(CurrentId)  from BasMoBillSubType where Name = '{0}'", EscapeSqlLiteral(typename));
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            // COUNT returns a SQL int, so unboxing the cell to int works. Name matching is exact.
            return (int)dt.Rows[0][0] > 0 ? true : false; 
        }
        #endregion

        #region//修改考勤类型名称
        /// <summary>
        /// 修改考勤类型
        /// </summary>
        /// <param name="typename"></param>
        /// <returns></returns>
        public override bool UpdataTypeName(string typename,string num,string DBName)
        {
            // The rename is refused when any type already has the new name, including the row
            // itself. Renaming a type to its current name therefore returns false.
            if (IsImgType(typename,DBName))
            {
                return false;
            }
            else
            {
                string sql = string.Format("update  BasMoBillSubType set Name = '{0}'  where CurrentId = '{1}'", EscapeSqlLiteral(typename), EscapeSqlLiteral(num));
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0 ? true : false; 
            }
        }

        #endregion
      
     
        public override bool deleteImgData(string BillId, string typeid, string DBName)
        {
            // Does not delete rows. It marks the BasRecoveryData row for this bill and type, with
            // BillType '0101', by setting IsRecovered to '1', and returns true when ExcueNoQuery
            // reports a positive number.
            string sql = string.Format("update BasRecoveryData set IsRecovered='1' where BillType='0101' and BillId='{0}' and currentId='{1}'", EscapeSqlLiteral(BillId), EscapeSqlLiteral(typeid));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0 ? true : false; 
        }
    }
}
