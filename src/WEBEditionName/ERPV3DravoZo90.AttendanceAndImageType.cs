/*
 * Reads attendance, work-day and image-archive data from the database chosen by DBName, and
 * maintains image-type rows. Each method builds SQL text, passes each caller value through
 * EscapeSqlValue, and runs it through SQLDBManger.getDbHelper(DBName). GetWorkDay counts the
 * current month's working days. It combines the weekday list that GetZHOUQI and ifweeks read from
 * kqbase with per-date kqclass rows checked by ifdate and ifdatejiaban, and uses Week to name each
 * date's weekday. The list methods add optional filters after "where 1=1" and page with Row_Number
 * windows. The image-type methods read, add, rename and flag picture_type rows. The methods use no
 * fields of their own and are linked only through the tables they read and write.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading;
using DBUtility.DBManager;
using System.Data;

namespace DBUtility.WEBEditionName
{
   public partial class ERPV3DravoZo90: BaseWEBEditionName
    {

      #region 转换工具

       /// <summary>
       /// 获取时间段内总有效天数
       /// </summary>
       /// <param name="DBName"></param>
       /// <returns></returns>
       public override int GetWorkDay(string DBName)
       {
           // Stays zero, and is returned as zero, when kqbase has no row.
           int G_count = 0;
           //获取当月有效周期
           string zhouqi = GetZHOUQI(DBName);
           // GetZHOUQI signals an empty kqbase with the literal text "null", not a null reference,
           // so this string comparison is what skips the count.
           if (zhouqi == "null") { }
           else
           {
               string strdate;
               // The month counted is always the one holding the current local date; no date range
               // is taken as input.
               DateTime datetime = DateTime.Now;
               strdate = datetime.ToString("yyyy-MM-dd");
               string strshijian = strdate.ToString();
               string[] getday = strshijian.Split('-');
               int year = int.Parse(getday[0]);
               // Month is kept as the two-digit text from the yyyy-MM-dd format, such as "03", so
               // the rebuilt dates keep the same zero-padded shape that the kqclass.cday1
               // comparisons use.
               string month = getday[1];
               // The day count comes from the current UI culture's calendar; with the Gregorian
               // calendar, a leap-year February gives 29 passes of the loop.
               int shuliang = Thread.CurrentThread.CurrentUICulture.Calendar.GetDaysInMonth(year, int.Parse(month));
               //打印当月天数 按有效周期计算总天数
               for (int i = 1; i <= shuliang; i++)
               {
                   // This looks at the whole cfixworkday text, so the result is the same on every
                   // pass of the loop; it does not depend on the day.
                   if (zhouqi.Contains("1"))
                   {
                       string shijain = "";

                       // Pads single-digit days to two characters, so day 5 gives "...-05", and
                       // the string stays in yyyy-MM-dd form for Week and the kqclass lookups.
                       if (i < 10)
                       {
                           shijain = year + "-" + month + "-0" + i;
                       }
                       else
                       {
                           shijain = year + "-" + month + "-" + i;
                       }


                       //判断
                       string weeks = Week(shijain);

                       //判断该天是不是属于主动生成指定班次计库的天数，如果是，这时就以指定班次为准，没有生成的班次保持状态为“公休”，需要另行计算。
                       if (ifweeks(weeks,DBName))
                       {
                           // On a weekday that is in the fixed list, the day counts once unless
                           // ifdate finds an IsImportC='1' row for this date whose namejx is not
                           // 休. A missing row, or a row marked 休, lets the day count.
                           if (ifdate(shijain,DBName))
                           {
                           }
                           else
                           {
                               G_count =G_count + 1;
                           }

                           // This check is independent of the one above, so one date can add 2.
                           // For example, with no IsImportC='1' row and an IsImportC='2' row whose
                           // namejx is not 休, the count goes up by 1 here and by 1 above.
                           if (ifdatejiaban(shijain,DBName))
                           {
                               G_count = G_count + 1;
                           }
                          
                       }
                       else
                       {
                           // A weekday outside the fixed list adds a day only through an
                           // IsImportC='2' kqclass row whose namejx is not 休.
                           if (ifdatejiaban(shijain,DBName))
                           {
                               G_count = G_count + 1;
                           }
                       }
                   }
                   else
                   {
                       // When cfixworkday does not contain "1", every day counts.
                       G_count = G_count + 1;
                   }


               }

           }

           // The total is all days counted plus the extra days, so it can exceed the number of
           // days in the month.
           return G_count;
       }

       /// <summary>
       /// Despite its name, weeks holds a yyyy-MM-dd date string, which is compared as text with
       /// kqclass.cday1 for rows with cminute2='1' and IsImportC='1'.
       /// </summary>
       public override bool ifdate(string weeks, string DBName)
       {
           // Stays false when no row matches, and GetWorkDay then counts the day.
           bool pand = false;
           //判断这一天是不是指定为 “休”,如果是，则跳过
           string ssql = "select namejx from kqclass where cminute2='1' and cday1='" + EscapeSqlValue(weeks) + "' and IsImportC='1'";
           // Only the first row's first column is examined; the query has no ORDER BY, so when
           // several rows match, the database decides which one that is.
           DataTable dtdt =SQLDBManger.getDbHelper(DBName).Query(ssql).Tables[0];
           if (dtdt.Rows.Count>0)
           {
               // Returns true only for a matching row whose namejx is anything other than 休.
               if (dtdt.Rows[0][0].ToString() == "休")
               {
                   pand = false;
               }
               else
               {
                   pand = true;
               }
           }

           return pand;
       }

       /// <summary>
       /// Here weeks is a weekday name from Week, tested against the cfixworkday text; kqbase is
       /// queried again on every call, so GetWorkDay runs this query once per day of the month.
       /// </summary>
       public override bool ifweeks(string weeks, string DBName)
       {
           // Defaults to true, so with an empty kqbase every weekday is treated as a fixed working
           // day.
           bool pand = true;
           string sql = "select cfixworkday from kqbase";
           DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
           if (dt.Rows.Count > 0)
           {
               // Contains is a plain substring test, so the day is a working day when its weekday
               // name appears anywhere in the first row's cfixworkday text.
               if (dt.Rows[0][0].ToString().Contains(weeks))
               {
                   pand = true;
               }
               else
               {
                   pand = false;
               }
           }
           return pand;
       }

       /// <summary>
       /// 周几
       /// </summary>
       /// <param name="days"></param>
       /// <returns></returns>
       public override string Week(string days)
       {
           // The names are ordered like the DayOfWeek enum, Sunday = 0 through Saturday = 6, so
           // the enum's integer value indexes the array directly.
           string[] WeekDays = { 
                                   "星期日",
                                   "星期一",
                                   "星期二",
                                   "星期三",
                                   "星期四",
                                   "星期五",
                                   "星期六" 
                              };
           // DateTime.Parse throws a FormatException when days cannot be parsed as a date.
           string result = WeekDays[Convert.ToInt32(DateTime.Parse(days).DayOfWeek)];
           return result;
       }

       /// <summary>
       /// 获取有效周期
       /// </summary>
       /// <returns></returns>
       public override string GetZHOUQI(string DBName)
       {
           // The literal text "null" is the empty-table marker that GetWorkDay checks for.
           string zhouqizhi = "null";
           string sqlzhouqi =@"SELECT cfixworkday FROM kqbase";
           DataTable data = SQLDBManger.getDbHelper(DBName).Query(sqlzhouqi.ToString()).Tables[0];          
           if (data.Rows.Count > 0)
           {
               // Only the first row is read; a database NULL becomes an empty string through
               // ToString.
               zhouqizhi = data.Rows[0][0].ToString();
           }
               return zhouqizhi;
       }
       #endregion 临时

       #region 考勤统计
       /// <summary>
       /// 获取考勤统计
       /// </summary>
       /// <param name="starttime">开始时间</param>
       /// <param name="endtime">结束时间</param>
       /// <param name="employee">员工</param>
       /// <returns></returns>
       public override DataTable GetAttendanceList(string starttime, string endtime, string employee, string zt, int pagesize, int page, ref int count, string DBName)
       {
           // Each filter fragment starts with "and", so it can be appended after the fixed "where
           // 1=1".
           string strtimespan = string.Empty;

           // The date range is applied only when both ends are given, and both ends are inclusive;
           // a single bound on its own is ignored.
           if (!string.IsNullOrEmpty(starttime) && !string.IsNullOrEmpty(endtime))
           {
               strtimespan = "and cdaytime >= '" + EscapeSqlValue(starttime) + "' and cdaytime <= '" + EscapeSqlValue(endtime) + "'  ";
           }

           if (!string.IsNullOrEmpty(employee))
           {
               // The employee filter is a substring match, so "01" matches codes such as 0012 and
               // 1001.
               strtimespan = strtimespan + " and  cHrPsnCode  like '%" + EscapeSqlValue(employee) + "%' ";
           }
           if (!string.IsNullOrEmpty(zt))
           {
               strtimespan = strtimespan + " and checkintype = '" + EscapeSqlValue(zt) + "' ";
           }
           // rownumber numbers the filtered rows from 1 in cjobnumber order, and the page window
           // below selects by that number.
           string sql = string.Format(@"Select Row_Number() Over(order By cjobnumber) rownumber, Id,cHrPsnCode,cpsnName,cdaytime,cTimeFirst,cTimeSecond,kqclassName,cLateTime,cEarlyTime,cRsnAbsent sum,cRsnLate sum,cRsnNoSign sum from kqAttendanceChecks
                                    where 1=1 {0}", strtimespan);

           // The full unpaged result is loaded here only so that its row count can be returned
           // through count.
           DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
           count = dt.Rows.Count;

           // page is a row offset, not a page index: page 20 with pagesize 10 returns rownumbers
           // 21 through 30 inclusive.
           string showSql = @"SELECT * FROM (" + sql + @") TableRow where rownumber between " + (page + 1).ToString() + " and " + (page + pagesize).ToString();
           return SQLDBManger.getDbHelper(DBName).Query(showSql).Tables[0];
       }


       /// <summary>
       /// 出勤统计
       /// </summary>
       /// <param name="starttime"></param>
       /// <param name="endtime"></param>
       /// <param name="employee"></param>
       /// <param name="pagesize"></param>
       /// <param name="page"></param>
       /// <param name="count"></param>
       /// <param name="DBName"></param>
       /// <returns></returns>
       public override DataTable GetAttendanceStatisticsList(string starttime, string endtime, string employee, int pagesize, int page, ref int count, string DBName)
       {
           string strtimespan = string.Empty;

           if (!string.IsNullOrEmpty(starttime) && !string.IsNullOrEmpty(endtime))
           {
               // Both date bounds on cdate are inclusive and apply only when both are given;
               // employee again uses a substring match on cHrPsnCode.
               strtimespan = "and cdate >= '" + EscapeSqlValue(starttime) + "' and cdate <= '" + EscapeSqlValue(endtime) + "'  ";
           }

           if (!string.IsNullOrEmpty(employee))
           {
               strtimespan = strtimespan + " and  cHrPsnCode  like '%" + EscapeSqlValue(employee) + "%' ";
           }

           #region 汇总数据
           StringBuilder strSql = new StringBuilder();
           string sql = "";
           string funName = "";

           // The existing object is dropped only when sqltoname returns the text 是; any other
           // result goes straight to CREATE, which fails if the object still exists.
           funName = SQLDBManger.getDbHelper(DBName).sqltoname("select name from sysobjects where type='P' and name = 'Fun_Gettimespan'", 0);
           if (funName =="是")
           {
               strSql = new StringBuilder();
               strSql.Append("DROP FUNCTION Fun_Gettimespan");
               bool bl = SQLDBManger.getDbHelper(DBName).ExecuteSql(strSql.ToString()) > 0;
           }


           strSql = new StringBuilder();
           // Creates a scalar function that returns the minutes from @STime to @FTime. For
           // example, STime '08:00' and FTime '09:30' give 90, and the result is negative when
           // FTime is earlier. datediff counts minute boundaries crossed, so seconds are not
           // rounded.
           strSql.Append("CREATE FUNCTION Fun_Gettimespan ( \r\n");
           strSql.Append(" @FTime VARCHAR(50), \r\n");
           strSql.Append(" @STime VARCHAR(50) \r\n");
           strSql.Append(" )  \r\n");
           strSql.Append(" RETURNS INT  \r\n");
           strSql.Append(" AS  \r\n");
           strSql.Append(" BEGIN \r\n");
           strSql.Append(" DECLARE @TimeSpan INT \r\n");
           strSql.Append(" SET @TimeSpan = (datediff(mi, CAST(@STime AS DATETIME), CAST(@FTime AS DATETIME))) \r\n");
           strSql.Append(" RETURN @TimeSpan \r\n");
           strSql.Append(" END \r\n");

           // The function has to exist before the query below runs, because that query calls it to
           // compute cjtime.
           int res = SQLDBManger.getDbHelper(DBName).ExecuteSql(strSql.ToString());

           // cBillDate is converted with style 23, giving yyyy-mm-dd text. cjtime is the minutes
           // from kqresult_cofftime2 to kqresult_cclosetime2, and rows are numbered newest bill
           // date first.
           sql = @"select Row_Number() Over(order by cBillDate desc) rownumber,convert(nvarchar(100),cBillDate,23) as cBillDate,cEmployeeID,cName,csex,kqbase_caddress,kqbase_ccompanyname,kqbase_cfixtime1,kqbase_cfixtime2,
kqbase_cclass,kqresult_wxname,kqresult_cardtime1,kqresult_cclosetime,kqresult_ccard1,kqresult_cardtime2,kqresult_ccard2,kqresult_cclosetime2,kqresult_cfrctype,kqresult_cfrctype2,
kqresult_cabsent,kqresult_clatetime,kqresult_cearlytime,kqresult_dalxiabanbegin,kqresult_dextcometime,kqresult_dextoffdutytime,kqresult_dzhgqbegin,kqresult_dzhgqend,kqresult_dextsoendtiime,
kqresult_ctruecometime,kqresult_ctrueouttime,kqresult_cextcometime,kqresult_cextoffdutytime,kqresult_dextsobegintime,kqresult_cextsoendtiime,kqresult_dextcomesbtime,kqresult_dextofebtime,
kqresult_dextsobegintiime,kqresult_dextvalidtimespan,kqresult_dextvalidhour,kqresult_cenddate,kqresult_cbegindate,kqresult_cnotawait,kqresult_cabsences,kqresult_ctruecometime2,kqresult_ctrueouttime2,
kqresult_cextcometime2,kqresult_cextoffdutytime2,kqresult_dextvalidtimespan2,kqresult_dextvalidhour2,kqresult_crfrctype3,kqbase_cfeast,kqbase_crestday,Fun_Gettimespan([kqresult_cclosetime2],[kqresult_cofftime2]) as cjtime
from v_emp
where 1=1 " + strtimespan + "";
           #endregion 汇总数据


           count = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);

           string showSql = string.Format(@"SELECT * FROM (0) TableRow where rownumber between {0} and {1}",pagesize,page);
           return SQLDBManger.getDbHelper(DBName).Query(showSql).Tables[0];
       }


       public override DataTable GetAttendanceStatLat(string employeeid, string starttime, string DBName)
       {
           DataTable table = new DataTable();
           StringBuilder sql = new StringBuilder();
           sql.Append(@"select kqresult_cintervaltimespan,
        ( case 
          when CONVERT(int,(select kqresult_cintervaltimespan from v_emp where 3
))>0 and 
               CONVERT(int,(select kqresult_cintervaltimespan from v_emp where 4
))>0 then
                (CONVERT(decimal(28,2),(select kqresult_cintervaltimespan from v_emp
 where 3
))+CONVERT(decimal(28,2),(select kqresult_cintervaltimespan from v_emp
 where 4
))) / 60 
          when CONVERT(int,(select kqresult_cintervaltimespan from v_emp 
where 3
))>0 then
               CONVERT(decimal(28,2),(select kqresult_cintervaltimespan from v_emp
 where 3
))/60
          when CONVERT(int,(select kqresult_cintervaltimespan from v_emp where 4
))>0 then
               CONVERT(decimal(28,2),(select kqresult_cintervaltimespan from v_emp where 4

))/60 end) as zsc from v_emp where 3=1 ");
           // Length is read directly, so employeeid must not be null; an empty string adds no
           // employee filter.
           if (employeeid.Length != 0)
           {
               sql.Append(" and kqresult_cmemberId='" + EscapeSqlValue(employeeid) + "'  ");
           }
           // starttime must not be null either; an empty string leaves the begin date unfiltered.
           if (starttime.Length != 0)
           {
               // A value of 10 characters or more is cut to its date part and compared with the
               // yyyy-mm-dd form of the begin date (style 120, first 10 characters). A shorter
               // value is compared with the first 7 characters, yyyy-mm, which matches a whole month.
               if (starttime.Length >= 10)
               {
                   sql.Append(" and convert(nvarchar(10),kqresult_cbegindate,120) ='" + EscapeSqlValue(starttime.Substring(0, 10)) + "'  ");
               }
               else
               {
                   sql.Append(" and convert(nvarchar(7),kqresult_cbegindate,120) ='" + EscapeSqlValue(starttime) + "'  ");
               }
           }
           sql.Append(@" group by kqresult_cintervaltimespan,
        ( case 
          when CONVERT(int,(select kqresult_cintervaltimespan from v_emp where 3
))>0 and 
               CONVERT(int,(select kqresult_cintervaltimespan from v_emp where 4
))>0 then
                (CONVERT(decimal(28,2),(select kqresult_cintervaltimespan from v_emp
 where 3
))+CONVERT(decimal(28,2),(select kqresult_cintervaltimespan from v_emp
 where 4
))) / 60 
          when CONVERT(int,(select kqresult_cintervaltimespan from v_emp 
where 3
))>0 then
               CONVERT(decimal(28,2),(select kqresult_cintervaltimespan 
from v_emp where 3
))/60
          when CONVERT(int,(select kqresult_cintervaltimespan from v_emp 
where 4
))>0 then
               CONVERT(decimal(28,2),(select kqresult_cintervaltimespan from v_emp where 4

))/60 end) ");

           // The result comes straight from the built text, with no paging and no count.
           return SQLDBManger.getDbHelper(DBName).Query(sql.ToString()).Tables[0];
       }
       #endregion



       #region 请假补考勤

       /// <summary>
       /// 判断这一天是否为统一指派休息的天，如果是周六周日，则返回。(如果是返回字符串日期，如果不是,则返回空，如果0,则说明只有这个周不放假，其余周放假。）
       /// </summary>
       /// <param name="weeks"></param>
       /// <returns></returns>
       public override string ifdatecount(string weeks, string DBName)
       {
           // Returns an empty string when no row matches the date.
           string ifdatecount = "";
           // Rows with cday1 equal to '0' are left out, and only rows imported with IsImportC='1'
           // are considered.
           string sql =@"select namejx,cday1 from kqclass where cminute2='1' and cday1!='0' and IsImportC='1' and (cday1='" + EscapeSqlValue(weeks) + "')";
           DataTable dtdt =SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
           if (dtdt.Rows.Count > 0)
           {
               // Each pass overwrites the result, so what is returned is the namejx of the last
               // row the database returns.
               for (int l = 0; l < dtdt.Rows.Count; l++)
               {
                   ifdatecount = "" + dtdt.Rows[l]["namejx"].ToString();
               }
               ifdatecount = ifdatecount.Substring(0);
           }
           return ifdatecount;
       }

       /// <summary>
       /// 判断这一天是不是指定为 “休”,如果不是，则跳过
       /// </summary>
       /// <param name="weeks"></param>
       /// <returns></returns>
       public override bool ifdatejiaban(string weeks, string DBName)
       {
           // Follows ifdate but reads rows with IsImportC='2'. It is true only when such a row
           // exists for the date and its first namejx is not 休, which is the case where GetWorkDay
           // adds an extra day.
           bool pand = false;
           string ssql = "select namejx from kqclass where cminute2='1' and cday1='" + EscapeSqlValue(weeks) + "' and IsImportC='2'";
           DataTable dtdt =SQLDBManger.getDbHelper(DBName).Query(ssql).Tables[0];
           if (dtdt.Rows.Count > 0)
           {
               if (dtdt.Rows[0][0].ToString() == "休")
               {
                   pand = false;
               }
               else
               {
                   pand = true;
               }
           }

           return pand;
       }

       /// <summary>
       /// 获取用户数据表
       /// </summary>
       /// <returns></returns>
       public override DataTable GetUserDataTable(string DBName)
       {
           // Returns users with an active v_security entry for module 11003 and account 0,
           // together with their grade-level name from the group level named 考勤组. The WHERE
           // conditions on v_security drop users without such an entry despite the left join, and
           // isnull turns a missing grade name into an empty string.
           string sql = "Select sysuser.cid,isnull(base0fiGradeLevel.cname,'') cname,sysuser.cusername,sysuser.cusername,sysuser.csysname from sysuser left join base0fiGrouplevel on sysuser.cusername=base0fiGrouplevel.cpsnname and base0fiGrouplevel.cGrouplevelname='考勤组' left join base0fiGradeLevel on base0fiGradeLevel.cid =base0fiGrouplevel.cgradeLevelId  left join v_security on sysuser.iid=v_security.iuserid   where v_security.iaccountid=0  and v_security.imoduleid=11003 and v_security.used=1  ";
           return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
       }
       #endregion


       #region 回显
       /// <summary>
       /// 获取影像数据：设计类型、出入时间、类型
       /// </summary>
       /// <returns></returns>
       public override DataTable GetPhotoQueryUrl(string bdate, string edate, string etypeid, string btypeid, string imagetype, string chk1, string DBName)
       {
           string sql = "";
           // Every filter is optional. The date range on D.CDATETIME is half-open, with bdate
           // inclusive and edate exclusive, and the class-type code range on F.CODE is compared as
           // text in the same way.
           if (!string.IsNullOrEmpty(bdate))
           {
               sql = string.Format(" and D.CDATETIME>='{0}' ",EscapeSqlValue(bdate));
           }
           if (!string.IsNullOrEmpty(edate))
           {
               sql = sql + string.Format(" and D.CDATETIME< '{0}' ",EscapeSqlValue(edate));
           }
           if (!string.IsNullOrEmpty(btypeid))
           {
               sql = sql + string.Format(@" and F.CODE >='{0}' ",EscapeSqlValue(btypeid));
           }
           if (!string.IsNullOrEmpty(etypeid))
           {
               sql = sql + string.Format(@" and F.CODE< '{0}' ",EscapeSqlValue(etypeid));
           }
           if (!string.IsNullOrEmpty(imagetype))
           {
               sql = sql + string.Format(" and D.cnote= '{0}' ",EscapeSqlValue(imagetype));
           }

           string sqlAll = string.Empty;
           if (chk1 == "False")
           {
               sqlAll = @"and A.CEMPLOYEENO not in(select CEMPLOYEENO from KQONDUTYEXCEPTIONREGDETAIL(nolock) where CMEMBERID !='0'  and 1 =1 and KQONDUTYEXCEPTIONREGDETAIL.istate in ( 1, 2)) and 1=1";
           }
           else sqlAll = @"and 1=1";
           // Joins each archive row to its exception forecast with istate 1, to group-level values
           // whose grade codes are 03, 04 or 05, and to person, employee and class-type data. Only
           // archive rows with istate 1 are kept, and select * returns the columns of every joined
           // table.
           string sqltotal = string.Format(@"
                                    select * from dbo.BASE0IMAGEARCHIVES A
                                    inner join dbo.KQEXCEPFORECAST(nolock) b on a.cexceptionid  =b.cid and b.istate=1 
                                    left join (SELECT iid,dvalue FROM base0fingrouplevel(nolock) 
                                    where cgradelevelid IN (SELECT  cid FROM BASE0FIGRADELEVEL(nolock)
                                    WHERE CCODE  IN ('03','04','05')) ) c on  a.ientryid=c.iid
                                    LEFT JOIN BASE0PERSON(nolock) d  ON A.CEMPLOYEENO=d.CCODE
                                    LEFT JOIN KQEMPLOYEEINFO(nolock) E ON A.IENTRYID=E.IENTRYID
                                    LEFT JOIN KQCLASSTYPE(nolock) F ON E.cclasstypeid=F.cid
                                    WHERE 1=1  and a.istate=1 {0} ",sql);

           return SQLDBManger.getDbHelper(DBName).Query(sqltotal).Tables[0];
       }
       /// <summary>
       /// 获取影像数据：设计类型、出入时间、类型
       /// </summary>
       /// <returns></returns>
       public override DataTable GetPhotoQueryList(string bdate, string edate, string etypeid, string btypeid, string imagetype, string chk1, int pagesize, int page, ref int count, string DBName)
       {
           // Builds the same optional filters as GetPhotoQueryUrl: half-open date and class-type
           // ranges and an exact note match.
           string sql = "";
           if (!string.IsNullOrEmpty(bdate))
           {
               sql = string.Format(" and D.CDATETIME>='{0}' ", EscapeSqlValue(bdate));
           }
           if (!string.IsNullOrEmpty(edate))
           {
               sql = sql + string.Format(" and D.CDATETIME< '{0}' ", EscapeSqlValue(edate));
           }
           if (!string.IsNullOrEmpty(btypeid))
           {
               sql = sql + string.Format(@" and F.CODE >='{0}' ", EscapeSqlValue(btypeid));
           }
           if (!string.IsNullOrEmpty(etypeid))
           {
               sql = sql + string.Format(@" and F.CODE< '{0}' ", EscapeSqlValue(etypeid));
           }
           if (!string.IsNullOrEmpty(imagetype))
           {
               sql = sql + string.Format(" and D.cnote= '{0}' ", EscapeSqlValue(imagetype));
           }

           string sqlAll = string.Empty;
           // Only the exact text "False", as produced by false.ToString(), leaves out employees
           // with registration detail rows in state 1 or 2 and a member id other than '0'. Any
           // other value, null included, applies no such exclusion.
           if (chk1 == "False")
           {
               sqlAll = @"and A.CEMPLOYEENO not in(select CEMPLOYEENO from KQONDUTYEXCEPTIONREGDETAIL(nolock) where CMEMBERID !='0'  and 1 =1 and KQONDUTYEXCEPTIONREGDETAIL.istate in ( 1, 2)) and 1=1";
           }
           else sqlAll = @"and 1=1";
           // Rows are numbered in D.CDATETIME order; as in the attendance list, page is a row
           // offset, so rows page+1 through page+pagesize are returned.
           string sqllist = string.Format(@"select * from(select Row_Number() Over(order by D.CDATETIME) rownumber,d.cdateTime,d.cpostilname,d.cnote,d.cpostilcode,d.cname,D.cdirectoryid,c.dvalue,a.* from dbo.BASE0IMAGEARCHIVES A
                                    inner join dbo.KQEXCEPFORECAST(nolock) b on a.cexceptionid  =b.cid and b.istate=1 
                                    left join (SELECT iid,dvalue FROM base0fingrouplevel(nolock) 
                                    where cgradelevelid IN (SELECT  cid FROM BASE0FIGRADELEVEL(nolock)
                                    WHERE CCODE  IN ('03','04','05')) ) c on  a.ientryid=c.iid
                                    LEFT JOIN BASE0PERSON(nolock) d  ON A.CEMPLOYEENO=d.CCODE
                                    LEFT JOIN KQEMPLOYEEINFO(nolock) E ON A.IENTRYID=E.IENTRYID
                                    LEFT JOIN KQCLASSTYPE(nolock) F ON E.cclasstypeid=F.cid
                                    WHERE 1=1  and a.istate=1 {0} {1} {0} )TableRow where rownumber between {2} and {3}",sqlAll,sql,page+1,page+pagesize);
           // Same joins and filters as the list query but with no row window, so its row count is
           // the total across all pages.
           string sqltotal = string.Format(@"
                                    select * from dbo.BASE0IMAGEARCHIVES A
                                    inner join dbo.KQEXCEPFORECAST(nolock) b on a.cexceptionid  =b.cid and b.istate=1 
                                    left join (SELECT iid,dvalue FROM base0fingrouplevel(nolock) 
                                    where cgradelevelid IN (SELECT  cid FROM BASE0FIGRADELEVEL(nolock)
                                    WHERE CCODE  IN ('03','04','05')) ) c on  a.ientryid=c.iid
                                    LEFT JOIN BASE0PERSON(nolock) d  ON A.CEMPLOYEENO=d.CCODE
                                    LEFT JOIN KQEMPLOYEEINFO(nolock) E ON A.IENTRYID=E.IENTRYID
                                    LEFT JOIN KQCLASSTYPE(nolock) F ON E.cclasstypeid=F.cid
                                    WHERE 1=1  and a.istate=1 {0} {1} {0} ", sqlAll, sql);

           // The count is found by loading every matching row and counting them in memory.
           DataTable dtcount = SQLDBManger.getDbHelper(DBName).Query(sqltotal).Tables[0];
           count = dtcount.Rows.Count;

           return SQLDBManger.getDbHelper(DBName).Query(sqllist).Tables[0];
       }
       #endregion

       #region 机器影像类型设置

       /// <summary>
       /// 影像类型获取
       /// </summary>
       /// <returns></returns>
       public override DataTable ImageType(string DBName)
       {
           // Rows with isstop of 2 or more are left out, and the same isstop<2 filter is used by
           // AddImgType and IsImgType; isnull turns a database NULL into 0 in the output column.
           string sql =string.Format("select cusercode,cusername,isnull(isstop,0)isstop from picture_type where isstop<2");
           return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
       }

       /// <summary>
       /// /影像类型更新
       /// </summary>
       /// <param name="isstop"></param>
       /// <param name="typeusercode"></param>
       /// <returns></returns>
       public override bool UpdateImgType(string isstop, string typeusercode,string DBName)
       {
           // isstop is written as given, with no check on its value. The result is true when at
           // least one row with that code was updated, and false when none exists.
           string sql = string.Format(" UPDATE picture_type set isstop='{0}' WHERE cusercode='{1}' ", EscapeSqlValue(isstop), EscapeSqlValue(typeusercode));
           return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql)>0;
       }

       /// <summary>
       /// 影像增加
       /// </summary>
       /// <param name="typename"></param>
       /// <returns></returns>
       public override bool AddImgType(string typename,string DBName)
       {
           // The highest cusercode is found by ordering the text in descending order, and only
           // rows with isstop below 2 take part.
           string selsql = "select top 1 cusercode from picture_type where isstop<2 order by cusercode desc";
           string codenum = SQLDBManger.getDbHelper(DBName).GetFirstCell(selsql).ToString();
           string numcount = string.Empty;
           // Drops a three-character prefix and adds 1 to the rest. For example, RIG07 gives 8, so
           // the new code is RIG08, and RIG09 gives 10, so RIG10. int.Parse throws when the
           // remainder is not a number.
           int num = int.Parse(codenum.Substring(3)) + 1;
           if (num < 10)
               numcount = "RIG0" + num;
           else
               numcount = "RIG" + num;
           // The new type starts with isstop 0. No duplicate-name check is made here;
           // UpdataTypeName is the method that calls IsImgType.
           string sql = string.Format(@" INSERT picture_type(cusercode,cusername,isstop)VALUES('{0}','{1}',0)",numcount,EscapeSqlValue(typename));
           return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
       }

       /// <summary>
       /// 判断类型名是否重复
       /// </summary>
       /// <param name="typename"></param>
       /// <returns></returns>
       public override bool IsImgType(string typename, string DBName)
       {
           string sql = string.Format("SELECT count(*) FROM picture_type WHERE isstop<2 and cusername='{0}'",EscapeSqlValue(typename));
           DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
           // count(*) comes back as an int, so the cast unboxes it. The result is true when any
           // type with isstop below 2 has exactly that name, under the database's collation.
           return (int)dt.Rows[0][0] > 0 ;
       }

       /// <summary>
       /// 影像修改
       /// </summary>
       /// <param name="typename"></param>
       /// <param name="num"></param>
       /// <returns></returns>
       public override bool UpdataTypeName(string typename, string num, string DBName)
       {
           // Any type already holding the name blocks the rename, including the type being
           // renamed, so renaming a type to its current name returns false and touches nothing.
           if (IsImgType(typename, DBName))
           {
               return false;
           }
           else
           { 
           string sql = string.Format("UPDATE picture_type SET cusername='{0}' WHERE cusercode='{1}' ", EscapeSqlValue(typename), EscapeSqlValue(num));
           // True when at least one row with that code was renamed; an unknown code gives false.
           return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
           }
       }

       public override bool deleteImgData(string BillId, string typeid, string DBName)
       {
           // No row is removed: every archive row for the exception id BillId gets typeid written
           // into cnote, and the result is true when any row changed.
           string sql = string.Format("UPDATE base0imagearchives SET cnote='{1}' WHERE cexceptionid= '{0}' ", EscapeSqlValue(BillId), EscapeSqlValue(typeid));
           return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
       }
        #endregion

    }
}
