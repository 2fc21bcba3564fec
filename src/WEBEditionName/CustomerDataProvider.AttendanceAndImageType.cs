/*
 * Runs attendance and acceptance-photo queries against the SQL Server database chosen by DBName
 * through SQLDBManger.getDbHelper, building SQL text from escaped input. GetWorkDay counts working
 * days in the current month: it reads the cycle code from GetWeekCycle, then checks each day with
 * GetWeekdayName, HasWeekRecord, ifdate and ifdatejiaban. The listing methods append "and …"
 * filter fragments, report a total through the ref count parameter, then fetch one slice numbered
 * by row_number. GetAttendanceStatisticsList fills a table named T_Temporary_Attendances with
 * select … into before reading from it. The type methods read and write T_QP_acceptance_Type, and
 * UpdataTypeName calls IsImgType first so it never renames to a name that already exists.
 */
using System;
using System.Text;
using System.Data;
using Model;
using DBUtility.DBManager;
using System.Data.SqlClient;

namespace DBUtility.WEBEditionName
{
    /// <summary>
    /// QP考特验收管理系统
    /// </summary>
    public partial class CustomerDataProvider : BaseWEBEditionName
    {
        /// <summary>
        /// 某个月的工作日(月初到某一天）
        /// </summary>
        /// <returns></returns>
        public override int GetWorkDay(string DBName)
        {
            // Stays 0 when GetWeekCycle returns its default "0", meaning no used BasicAttendance
            // code of 5, 6 or 7 was found.
            int count = 0;
            string weeks = GetWeekCycle(DBName);
            if (weeks == "0")
            {
            }
            else
            {
                DateTime SystemTime = DateTime.Now;
                // Year and month come from the local clock. The "MM" format keeps the month two
                // digits wide, which the day strings built below depend on.
                string time = SystemTime.ToString("yyyy-MM");
                string[] STime = time.ToString().Split('-');
                int year = int.Parse(STime[0]);
                string month = STime[1];
                // Number of days in the current month under the current UI culture's calendar. For
                // example, a 30-day month gives day = 30.
                int day = System.Threading.Thread.CurrentThread.CurrentUICulture.Calendar.GetDaysInMonth(year, int.Parse(month));

                // The loop runs over every day of the month, from 1 through day inclusive, not
                // only up to today.
                for (int i = 1; i <= day; i++)
                {
                    // Only a cycle string containing "7" is checked day by day. Otherwise every
                    // day counts.
                    if (weeks.Contains("7"))
                    {
                        string days = "";
                        // Pads the day part so each string has the form yyyy-MM-dd that
                        // DateTime.Parse in GetWeekdayName accepts. For example, i = 5 gives "05"
                        // and i = 12 gives "12".
                        if (i < 10)
                        {
                            days = year + "-" + month + "-0" + i;
                        }
                        else
                        {
                            days = year + "-" + month + "-" + i;
                        }

                        // Gives a single Chinese weekday character, which HasWeekRecord then looks
                        // for as a substring.
                        string week = this.GetWeekdayName(days);
                        // A weekday in the working set counts once unless ifdate is true, and
                        // ifdatejiaban can add one. Both run the same T3000SQL.ifODLDate query, so
                        // for one day they agree. If ifdate is false, the day adds 1 + 0; if it is
                        // true, the day adds 0 + 1.
                        if (HasWeekRecord(week, DBName))
                        {
                            if (ifdate(days, DBName))
                            {
                            }
                            else
                            {
                                count = count + 1;
                            }

                            if (ifdatejiaban(days, DBName))
                            {
                                count = count + 1;
                            }

                        }
                        else
                        {
                            // A weekday outside the working set counts only when ifdatejiaban
                            // reports a row for that date.
                            if (ifdatejiaban(days, DBName))
                            {
                                count = count + 1;
                            }
                        }
                    }

                    else
                    {
                        // With a cycle code of "5" or "6", every calendar day of the month is
                        // counted.
                        count = count + 1;
                    }
                }
            }

            return count;
        }

        /// <summary>
        /// 校验周六上班排班中是否有这周六的排班　　True为有　　False为没有
        /// </summary>
        /// <param name="weeks"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool ifdate(string weeks, string DBName)
        {
            bool flag = false;
            // The date string is escaped and formatted into the T3000SQL.ifODLDate template.
            string sql = string.Format(T3000SQL.ifODLDate, EscapeSqlLiteral(weeks));
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            // Returns true only when the first cell of the first row is present and its text is
            // not "0". An empty result gives false.
            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0][0].ToString() == "0")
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
        /// 查询当前时间周几是不是在上班周期里存在
        /// </summary>
        /// <param name="weeks"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool HasWeekRecord(string weeks, string DBName)
        {
            // Starts as true, so when the query returns no rows, every weekday counts as being in
            // the working cycle.
            bool flag = true;
            // Looks only at time group 2001 with arrivalStart = 1. Only the week column of the
            // first returned row is examined.
            string isql = "select week from T_RefTimeGroupWeek where RefTimeGroupId =2001 and arrivalStart=1";
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(isql).Tables[0];
            if (dt.Rows.Count > 0)
            {
                // This is a substring test. For example, "六" matches when that character appears
                // anywhere in the stored week text.
                if (dt.Rows[0][0].ToString().Contains(weeks))
                {
                    flag = true;
                }
                else
                {
                    flag = flag = false;
                }
            }
            return flag;
        }

        /// <summary>
        /// 得到当天的星期
        /// </summary>
        /// <returns></returns>
        public override string GetWeekdayName(string days)
        {
            string[] weekDays = { "日", "一", "二", "三", "四", "五", "六" };
            // DayOfWeek numbers Sunday as 0, which lines up with "日" at index 0 of the array.
            // DateTime.Parse uses the current culture and throws FormatException on text it cannot
            // read.
            string weekday = weekDays[Convert.ToInt32(DateTime.Parse(days).DayOfWeek)];
            return weekday;
        }

        /// <summary>
        /// 查询当前周期是周几制
        /// </summary>
        /// <returns></returns>
        public override string GetWeekCycle(string DBName)
        {
            // Returns "5", "6" or "7" from the first matching row, or "0" when none match. The
            // query has no order by, so if several codes are marked used, the database picks which
            // one is read.
            string zhouqi = "0";
            string sql = "select CodeName from Code where CodeType = 'BasicAttendance' and CodeName in ('5','6','7') and Used = 1";
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sql.ToString()).Tables[0];
            if (dt.Rows.Count > 0)
            {
                zhouqi = dt.Rows[0][0].ToString();
            }
            return zhouqi;
        }

        /// <summary>
        /// 查询考勤日志
        /// </summary>
        /// <param name="starttime"></param>
        /// <param name="endtime"></param>
        /// <param name="employee"></param>
        /// <param name="zt"></param>
        /// <param name="pagesize"></param>
        /// <param name="page"></param>
        /// <param name="count"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetAttendanceList(string starttime, string endtime, string employee, string zt, int pagesize, int page, ref int count, string DBName)
        {
            string sql = string.Empty;

            // Both bounds must be present for a time filter. The start is inclusive and the end is
            // exclusive on hj01.authtime.
            if (!string.IsNullOrEmpty(starttime) && !string.IsNullOrEmpty(endtime))
            {
                sql += "and hj01.authtime >='" + EscapeSqlLiteral(starttime.ToString()) + "' and hj01.authtime< '" + EscapeSqlLiteral(endtime.ToString()) + "' ";
            }
            if (!string.IsNullOrEmpty(employee))
            {
                sql += string.Format(" and hj01.badgenumber = '{0}' ", EscapeSqlLiteral(employee));
            }
            if (!string.IsNullOrEmpty(zt))
            {
                sql += string.Format(" and hj08.status= '{0}' ", EscapeSqlLiteral(zt));

            }

            // The fragment fills the {0} slot of T3000SQL.Attendances. The whole result is loaded
            // just to set count from its row count.
            string strSian = string.Format(T3000SQL.Attendances, sql);

            DataTable dttotal = SQLDBManger.getDbHelper(DBName).Query(strSian).Tables[0];
            count = dttotal.Rows.Count;

            // Rows are numbered by CheckTime, newest first. page acts as a row offset: the slice
            // keeps rowNum greater than page + 1 and at most page + pagesize. For example, page =
            // 0 and pagesize = 10 gives rows 2 through 10.
            string strWhere = @"select * from (
                                select row_number() over( order by CheckTime desc) as rowNum,T_att_log.* from (
                                {0}
                                ) T_att_log
                                ) as T_att_log
                                where T_att_log.rowNum>{1} and T_att_log.rowNum<={2}
                               ";

            strWhere = string.Format(strWhere, sql, page + 1, page + pagesize);


            return SQLDBManger.getDbHelper(DBName).Query(strWhere).Tables[0];
        }

        /// <summary>
        /// 查询考勤统计 汇总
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
            string sql = string.Empty;

            if (!string.IsNullOrEmpty(starttime) && !string.IsNullOrEmpty(endtime))
            {
                // Appends " 23:59" to the end value so that times on the end day up to 23:59 are
                // included. The start bound is inclusive.
                sql += "and B.clockintime >='" + EscapeSqlLiteral(starttime.ToString()) + "' and B.clockintime< '" + EscapeSqlLiteral(endtime.ToString()) + " 23:59' ";
            }
            if (!string.IsNullOrEmpty(employee))
            {
                sql += string.Format(" and A.EMPLOYEEID = '{0}' ", EscapeSqlLiteral(employee));
            }


            StringBuilder strSql = new StringBuilder();
            // sqltoname reads column 0 of this sys.objects lookup. The drop below runs only when
            // that value comes back as "0".
            string sqlname = "select name from sys.objects where name='T_Temporary_Attendances'";
            sqlname = SQLDBManger.getDbHelper(DBName).sqltoname(sqlname, 0);
            if (sqlname == "0")
            {
                strSql = new StringBuilder();

                // The OBJECT_ID check makes the drop do nothing when the table is not there.
                strSql.Append("if OBJECT_ID('T_Temporary_Attendances') is not null ");
                strSql.Append("drop table T_Temporary_Attendances");

                Boolean isDel = SQLDBManger.getDbHelper(DBName).ExecuteSql(strSql.ToString()) > 0 ? true : false;

            }
            strSql = new StringBuilder();
            // select … into creates T_Temporary_Attendances and needs the table to be absent,
            // which is why the drop comes first. identity(int,1,1) numbers the copied rows as
            // XiaNum from 1.
            strSql.Append("select identity(int,1,1) AS 'XiaNum', A.BADGENUMBER,A.NAME,A.DEPTID,A.USERID ");
            strSql.Append(",CONVERT(CHAR(10),B.clockintime,120) AS 'CheckDate',CONVERT(CHAR(5), min(B.clockintime), 108) AS 'TimeIn',CONVERT(CHAR(5), max(B.clockintime), 108) AS 'TimeOut',CONVERT(CHAR(5),DATEADD(minute,datediff(n,MIN(B.clockintime), MAX(B.clockintime)),'00:00'),108) AS 'TimeDiff' ");
            strSql.Append(",A.color ");
            strSql.Append(" into T_Temporary_Attendances ");
            // Reads current and history logs together through union all. The right join is
            // followed by a where on A.IsDel, so only log rows with a matching user whose IsDel
            // compares equal to '0 ' are kept. SQL Server ignores trailing spaces in that
            // comparison.
            strSql.Append(" from T_UserInfomation A right join(select * from T_Att_Log  union all  select * from HistoryT_Att_Log )B on A.USERID = B.EMPLOYEEID ");
            strSql.Append(" where A.IsDel = '0 ' ");

            int error = SQLDBManger.getDbHelper(DBName).ExecuteSql(strSql.ToString());

            string strSian = @"select BADGENUMBER,NAME,DEPTID,USERID,T_Temporary_Attendances.CheckDate , T_Temporary_Attendances.TimeIn,T_Temporary_Attendances.TimeOut ,T_Temporary_Attendances.TimeDiff,T_Temporary_Attendances.color 
                from T_Temporary_Attendances
                 where XiaNum =1 {0}";

            // The filter fragment applies only to this query, whose result goes to count through
            // ExcueNoQuery. Only XiaNum = 1 rows are selected.
            strSian = string.Format(strSian, sql);

            count = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSian);

            // This paging query does not include the filter fragment. Its bounds come from the
            // arguments in this order: rowNum greater than pagesize and at most page. For example,
            // pagesize = 10 and page = 20 gives rows 11 through 20.
            string strWhere = @"select * from (
                    select row_number() over( order by CheckDate desc) as rowNum,T_att_log.* from (
                    select BADGENUMBER,NAME,DEPTID,USERID,T_Temporary_Attendances.CheckDate , T_Temporary_Attendances.TimeIn,T_Temporary_Attendances.TimeOut ,T_Temporary_Attendances.TimeDiff,T_Temporary_Attendances.color from T_Temporary_Attendances where XiaNum =1
                    ) T_att_log
                    ) as T_att_log
                    where T_att_log.rowNum>{0} and T_att_log.rowNum<={1}
                   ";

            strWhere = string.Format(strWhere, pagesize, page);

            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(strWhere).Tables[0];

            return dt;
        }

        /// <summary>
        /// 点击坐标位置获得当前点击的行另外定位者的地理位置信息
        /// </summary>
        /// <returns></returns>
        public override DataTable GetAttendanceStatLat(string employeeid, string starttime, string DBName)
        {
            DataTable dt = new DataTable();

            StringBuilder strLat = new StringBuilder();

            // row_number is partitioned by day text and user, and New_Num = 1 keeps one location
            // row per user per day. The ordering uses the same day value, so the database picks
            // which row of that day is kept.
            strLat.Append(@"select * from(
                            select hj.*,row_number() over( partition by hj.logdate,hj.userid order by hj.logdate desc) New_Num from (
                            SELECT USERID,convert(varchar(10), logdate,121) as logdate,Role_desc as floorid,longitude,latitude,address 
                            FROM  [T_Attendances_Locations] where 1=1 ");

            // The employeeid argument is compared with Role_desc, the column returned as floorid.
            // A null argument throws NullReferenceException at .Length.
            if (employeeid.Length != 0)
            {
                strLat.Append(@" and Role_desc = '" + EscapeSqlLiteral(employeeid) + @"' ");
            }

            if (starttime.Length != 0)
            {
                // Text longer than 10 characters is used as an inclusive timestamp lower bound.
                // Shorter text must equal the day formatted with style 121, i.e. yyyy-mm-dd.
                if (starttime.Length > 10)
                {
                    strLat.Append(@" and logdate>='" + EscapeSqlLiteral(starttime) + @"' ");
                }
                else
                {
                    strLat.Append(@" and convert(varchar(10), logdate,121)='" + EscapeSqlLiteral(starttime) + @"' ");
                }
            }

            // The order by stays inside a SQL comment, so it has no effect on the query.
            strLat.Append(@"  /* order by logdate desc */)hj)Att
                              where New_Num = '1' ");


            return SQLDBManger.getDbHelper(DBName).Query(strLat.ToString()).Tables[0];
        }

        /// <summary>
        /// 加班天数统计
        /// </summary>
        /// <param name="weeks"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override string ifdatecount(string weeks, string DBName)
        {
            string id = "";
            // Uses the T3000SQL.ifOvertimeDate template with the escaped date text.
            string sql = string.Format(T3000SQL.ifOvertimeDate, EscapeSqlLiteral(weeks));
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            if (dt.Rows.Count > 0)
            {
                // Each pass replaces id instead of appending to it, so the result is "," plus the
                // AttDate of the last row. Substring(0) returns the whole string, and no rows
                // gives "".
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    id = "," + dt.Rows[i]["AttDate"].ToString();
                }
                id = id.Substring(0);
            }
            return id;
        }

        /// <summary>
        /// 校验周六加班排班中是否有这周六的排班　　True为有　　False为没有
        /// </summary>
        /// <param name="weeks"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool ifdatejiaban(string weeks, string DBName)
        {
            bool flag = false;
            // Formats the same T3000SQL.ifODLDate template as ifdate, so the two methods return
            // the same value for the same input.
            string sql = string.Format(T3000SQL.ifODLDate, EscapeSqlLiteral(weeks));
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0][0].ToString() == "0")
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
        /// 查询所有的当前用的户
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetUserDataTable(string DBName)
        {
            // Runs the T3000SQL.GetuserDateTable query as it is, with no parameters.
            string sql = T3000SQL.GetuserDateTable;
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// 相片检索
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetPhotoQueryUrl(string bdate, string edate, string etypeid, string btypeid, string imagetype, string chk1, string DBName)
        {
            string where = "";
            // Each condition starts with "and" so the fragment can follow an existing where clause
            // in T3000SQL.SelectImageData. Both CreateDate bounds are inclusive.
            if (!string.IsNullOrEmpty(bdate))
            {
                where = "and b.CreateDate>='" + EscapeSqlLiteral(bdate) + "'";
            }
            if (!string.IsNullOrEmpty(edate))
            {
                where = where + " and b.CreateDate<='" + EscapeSqlLiteral(edate) + "'";
            }
            if (!string.IsNullOrEmpty(btypeid))
            {
                where = where + " and b.BigType='" + EscapeSqlLiteral(btypeid) + "'";
            }
            // In this method etypeid filters SmallType, while GetPhotoQueryList filters
            // EquipmentType with it.
            if (!string.IsNullOrEmpty(etypeid))
            {
                where = where + " and b.SmallType='" + EscapeSqlLiteral(etypeid) + "'";
            }
            if (!string.IsNullOrEmpty(imagetype))
            {
                where = where + " and i.ImageType='" + EscapeSqlLiteral(imagetype) + "'";
            }
            string iswhere = string.Empty;
            if (chk1 == "true")
            {
                iswhere = "1";
            }
            else iswhere = "0";

            string strSql = string.Format(T3000SQL.SelectImageData, where);
            return SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }

        /// <summary>
        /// 相片检索
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetPhotoQueryList(string bdate, string edate, string etypeid, string btypeid, string imagetype, string chk1, int pagesize, int page, ref int count, string DBName)
        {
            string where = "";
            if (!string.IsNullOrEmpty(bdate))
            {
                where = "and b.CreateDate>='" + EscapeSqlLiteral(bdate) + "'";
            }
            if (!string.IsNullOrEmpty(edate))
            {
                where = where + " and b.CreateDate<='" + EscapeSqlLiteral(edate) + "'";
            }
            if (!string.IsNullOrEmpty(btypeid))
            {
                where = where + " and b.BigType='" + EscapeSqlLiteral(btypeid) + "'";
            }
            if (!string.IsNullOrEmpty(etypeid))
            {
                where = where + " and b.EquipmentType='" + EscapeSqlLiteral(etypeid) + "'";
            }
            if (!string.IsNullOrEmpty(imagetype))
            {
                where = where + " and i.ImageType='" + EscapeSqlLiteral(imagetype) + "'";
            }
            string iswhere = string.Empty;
            // Only the exact, case-sensitive text "true" selects isDel '1'. Anything else,
            // including null, selects '0'.
            if (chk1 == "true")
            {
                iswhere = "1";
            }
            else iswhere = "0";

            // The isDel test sits in the left join condition, so images with no matching bill
            // still appear, with null bill columns. Rows are ordered by imageId, newest first, and
            // bounded by page + 1 (exclusive) and page + pagesize (inclusive).
            string strSql = @"select * from (
                    select row_number() over( order by imageId desc) as rowNum,i.*,b.AcceptanceBillNumber ,t.TypeName, te.TypeName as e_type from (
                    SELECT * from T_QP_acceptance_ImageType
                    ) i 
                    left join T_QP_acceptance_Basic b on i.BillId = b.Id and b.isDel ='" + iswhere + "'"
                            + " left join T_QP_acceptance_Type t on b.BigType = t.TypeId "
                            + " left join T_QP_acceptance_Type te on b.EquipmentType = te.TypeId where 1=1 " + where + @") as t
                                where t.rowNum>" + (page + 1) + "and t.rowNum<=" + (page + pagesize);
            // Uses the same joins and filter without row numbering. It runs first so that count
            // holds the full number of matching rows.
            string sqlCount = @" select i.* from (
                    SELECT * from T_QP_acceptance_ImageType
                    ) i 
                    left join T_QP_acceptance_Basic b on i.BillId = b.Id and b.isDel ='" + iswhere + "'"
                               + " left join T_QP_acceptance_Type t on b.BigType = t.TypeId"
                               + " left join T_QP_acceptance_Type te on b.EquipmentType = te.TypeId where 1=1 " + where;
            DataTable dts = SQLDBManger.getDbHelper(DBName).Query(sqlCount).Tables[0];
            count = dts.Rows.Count;
            return SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }

        /// <summary>
        /// 查找各种类型
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable ImageType(string DBName)
        {
            // Leaves out the type whose id equals the text of
            // Enumeration.AcceptanceType.Monitoring. Results are sorted by isstop descending, then
            // by num.
            string sql = string.Format("select TypeId,TypeName,isstop,num from T_QP_acceptance_Type where TypeId not in('{0}') order by isstop desc,num", Enumeration.AcceptanceType.Monitoring);
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// 修改类型对应的状态
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool UpdateImgType(string isstop, string typeusercode, string DBName)
        {
            string sql = string.Format("update T_QP_acceptance_Type set isstop='{0}' where TypeId='{1}'", EscapeSqlLiteral(isstop), EscapeSqlLiteral(typeusercode));
            // Returns true when ExcueNoQuery reports more than zero for the update.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0 ? true : false;
        }

        /// <summary>
        /// 添加一个类型
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool AddImgType(string typename, string DBName)
        {
            // The max is a string maximum over typeid.
            string sql = "select max(typeid) from T_QP_acceptance_Type";
            string id = SQLDBManger.getDbHelper(DBName).GetFirstCell(sql).ToString();
            string BigUsercode = string.Empty;
            // Assumes a three-character prefix followed by digits; int.Parse throws otherwise. For
            // example, "QPT07" gives di = 8, id = "08" and the new id "QPT08"; "QPT12" gives
            // "QPT13".
            int di = int.Parse(id.Substring(3)) + 1;
            if (di < 10) id = "0" + di;
            BigUsercode = "QPT" + (di < 10 ? id : di.ToString());
            // New types are stored with Type '0', ParentType '-1', isstop '1' and num '2'.
            // BigUsercode is built only from the prefix and digits.
            string strsql = string.Format("insert into T_QP_acceptance_Type(TypeId,TypeName,Type,ParentType,isstop,num) values('{0}','{1}','0','-1','1','2')", BigUsercode, EscapeSqlLiteral(typename));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strsql) > 0 ? true : false;
        }

        /// <summary>
        /// 类型是否存在
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool IsImgType(string typename, string DBName)
        {
            string sql = string.Format("select count(*) from  T_QP_acceptance_Type where TypeName='{0}'", EscapeSqlLiteral(typename));
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            // count(*) comes back as an int, so the direct cast works. The name has to match
            // exactly.
            return (int)dt.Rows[0][0] > 0 ? true : false;
        }

        /// <summary>
        /// 修改类型名称
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool UpdataTypeName(string typename, string num, string DBName)
        {
            // An existing row with the same name stops the rename, and the method returns false
            // without touching the database again.
            if (IsImgType(typename, DBName))
            {
                return false;
            }
            else
            {
                // Matches rows by num, so every row sharing that num gets the new name.
                string sql = string.Format("update T_QP_acceptance_Type set TypeName='{0}' where num='{1}'", EscapeSqlLiteral(typename), EscapeSqlLiteral(num));
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0 ? true : false;
            }
        }

        /// <summary>
        /// 删除图片描述
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool deleteImgData(string BillId, string typeid, string DBName)
        {
            // Deletes every image-type row for this bill and type pair. It returns false when
            // ExcueNoQuery reports zero.
            string sql = string.Format("delete T_QP_acceptance_ImageType where BillId='{0}' and typeid='{1}'", EscapeSqlLiteral(BillId), EscapeSqlLiteral(typeid));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0 ? true : false;
        }
    }
}
