/*
 * Data-access methods that build SQL text by formatting their string arguments into it and run it
 * against the database chosen per call by DBName, each call going through getDbHelper(DBName).
 * Paged lists share one pattern: a count query writes the total into the ref count argument, then
 * a ROW_NUMBER window (or an IndexID range) returns rows page+1 through page+pagesize, so page
 * acts as a row offset rather than a page number. The visit report drops and recreates the table
 * ECM_VisitedForFile, fills it through a stored procedure and pages over it, so calls against the
 * same database share that table. The call-planning methods read and write ECM_PlanningForVisit
 * headers and ECM_PlanningForCallDetial rows linked by Billid.
 */
using System;
using System.Text;
using System.Data;
using Aspose.Cells;
using System.Data.SqlClient;

namespace DBUtility.WEBEditionName
{
    /// <summary>
    /// 连接数据库，提供数据服务。
    /// </summary>
    public partial class WebEditionRepository : BaseWEBEditionName
    {
        #region 拜访记录报表
            /// <summary>
            /// Builds the visit report in four steps: conditionally drop ECM_VisitedForFile,
            /// recreate it, fill it through P_ECM_VisitedForFileIn from a schedule query, then
            /// count and page over it. The two branches differ only in the schedule query: state
            /// "1" filters by indexid alone, while any other value, null included, also applies the
            /// billdate to enddate range.
            /// </summary>
            public override DataTable GetVisitDetailList(int page, int pagesize, ref int count, string state, string billid, string billdate, string enddate, string DBName)
            {

                if (state == "1")
                {

                    StringBuilder strSql3 = new StringBuilder();
                    // The schedule select is only built here, never run on its own; its text is
                    // appended to the stored-procedure call further down.
                    strSql3.Append(string.Format(@"select indexid,btypeid,etypeid,begintime,endtime,locationstart,locationend,NoticeEtypeid,Etypeid2 from ecm_schedule where indexid={0} ", billid));

                    StringBuilder strSql2 = new StringBuilder();
                    string ss = "";
                    strSql2 = new StringBuilder();
                    strSql2.Append(@"select type_name from sysobject where object_id=OBJECT_ID('ECM_VisitedForFile')");
                    // The DROP runs only when sqltoname returns the exact text "null"; any other
                    // result skips it and goes straight to CREATE TABLE.
                    ss = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).sqltoname(strSql2.ToString(), 0);

                    if (ss == "null")
                    {
                        strSql2 = new StringBuilder();
                        strSql2.Append(@"DROP TABLE ECM_VisitedForFile");
                        int sss = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExecuteSql(strSql2.ToString());
                    }

                    //创建数据表
                    strSql2 = new StringBuilder();
                    // Indexid is an identity column, so rows are numbered in the order the
                    // procedure inserts them; coordinate defaults to 0 and picIndexid to -1 for
                    // rows where the procedure supplies no value.
                    strSql2.Append(@"CREATE TABLE ECM_VisitedForFile ( 
                        Indexid int IDENTITY(1,1) NOT NULL,
                            EtypeID INT,
                            BTypeID INT,
                            btypename NVARCHAR(120),
                            address NVARCHAR(120),
                            cusperson NVARCHAR(100),
                            mobile NVARCHAR(60),
		                    visitedtype NVARCHAR(60), 			
		                    visitedtime DATETIME,
		                    coordinate NVARCHAR(50)  DEFAULT ((0)),
		                    picIndexid int  DEFAULT ((-1)),
		                    FileName NVARCHAR(200)
                        )");   //创建数据表

                    int sqd = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExecuteSql(strSql2.ToString());

                    //执行存储过程 将数据导入到临时表中
                    StringBuilder strSql = new StringBuilder();
                    // The schedule select text follows a single quote and becomes the argument
                    // text of P_ECM_VisitedForFileIn; billid is already embedded unquoted, so it
                    // must be numeric text.
                    strSql.Append(string.Format(@"exec P_ECM_VisitedForFileIn '" + strSql3));
                    int sq = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());


                    //从临时表中分页查询
                    StringBuilder strSql1 = new StringBuilder();
                    string str = @"select count(*) from ECM_VisitedForFile";
                    // The total counts every row in the rebuilt table, not only the page, and is
                    // cast from GetFirstCell's object result to int.
                    count = (int)DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(str);
                    // Rows are numbered newest first by Indexid to pick the window, then the
                    // chosen page is re-sorted by FileName and visitedtime; with page 0 and
                    // pagesize 10 the window is ii 1 to 10, the ten highest Indexid values.
                    strSql1.Append(string.Format(@"select * from (SELECT *,ROW_NUMBER() OVER(ORDER BY indexid DESC) AS ii from  ECM_VisitedForFile) as t1 where ii>='{0}' and ii<='{1}' order by FileName,visitedtime", page + 1, page + pagesize));
                    // Only the first result set of the query is returned.
                    return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql1.ToString()).Tables[0];


                }
                else
                {
                    StringBuilder strSql3 = new StringBuilder();
                    // Both date bounds are exclusive: a begintime of exactly midnight on billdate
                    // is left out, as is anything after 23:59:59.000 on enddate; the dates are
                    // pasted as text, so they must be in a form SQL Server can convert.
                    strSql3.Append(string.Format(@"select indexid,btypeid,etypeid,begintime,endtime,locationstart,locationend,NoticeEtypeid,Etypeid2 from ecm_schedule where indexid={0} and begintime>'{1} 00:00:00.000' and begintime<'{2} 23:59:59.000'  ", billid, billdate, enddate));

                    // From here on this branch repeats the drop, create, fill and page sequence of
                    // the state "1" branch unchanged.
                    StringBuilder strSql2 = new StringBuilder();
                    string ss = "";
                    strSql2 = new StringBuilder();
                    strSql2.Append(@"select type_name from sysobject where object_id=OBJECT_ID('ECM_VisitedForFile')");
                    ss = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).sqltoname(strSql2.ToString(), 0);

                    if (ss == "null")
                    {
                        strSql2 = new StringBuilder();
                        strSql2.Append(@"DROP TABLE ECM_VisitedForFile");
                        int sss = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExecuteSql(strSql2.ToString());
                    }

                    //创建数据表
                    strSql2 = new StringBuilder();
                    strSql2.Append(@"CREATE TABLE ECM_VisitedForFile ( 
                        Indexid int IDENTITY(1,1) NOT NULL,
                            EtypeID INT,
                            BTypeID INT,
                            btypename NVARCHAR(120),
                            address NVARCHAR(120),
                            cusperson NVARCHAR(100),
                            mobile NVARCHAR(60),
		                    visitedtype NVARCHAR(60), 			
		                    visitedtime DATETIME,
		                    coordinate NVARCHAR(50)  DEFAULT ((0)),
		                    picIndexid int  DEFAULT ((-1)),
		                    FileName NVARCHAR(200)
                        )");   //创建数据表

                    int sqd = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExecuteSql(strSql2.ToString());

                    //执行存储过程 将数据导入到临时表中
                    StringBuilder strSql = new StringBuilder();
                    strSql.Append(string.Format(@"exec P_ECM_VisitedForFileIn '" + strSql3));
                    int sq = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());


                    //从临时表中分页查询
                    StringBuilder strSql1 = new StringBuilder();
                    string str = @"select count(*) from ECM_VisitedForFile";
                    count = (int)DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(str);
                    strSql1.Append(string.Format(@"select * from (SELECT *,ROW_NUMBER() OVER(ORDER BY indexid DESC) AS ii from  ECM_VisitedForFile) as t1 where ii>='{0}' and ii<='{1}' order by FileName,visitedtime", page + 1, page + pagesize));
                    return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql1.ToString()).Tables[0];
                }
            }
        #endregion

        #region 保存一周拜访计划
        /// <summary>
            /// 保存一周拜访计划 选中计划一键设置
            /// </summary>
            /// <returns></returns>
            public override int SaveCallPlanning(string billid, string strdate, string enddate, string etypeid, string LoginId,string DBName)
            {
                string groupid = string.Empty;
                // Finds the employee's group, skipping rows whose groupid is -1; with no ORDER BY,
                // whichever row comes back first is used when there are several.
                string str = string.Format(@"select groupid  from Ecm_EmployeeGroup where entypeid={0} and groupid !=-1", etypeid);

                DataTable dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(str).Tables[0];

                // With no matching row, groupid stays empty and the procedure receives '' as the
                // group.
                if (dt.Rows.Count > 0)
                {
                    groupid = dt.Rows[0]["groupid"].ToString();
                }

                // Convert.ToDateTime throws FormatException on unparseable text, so a bad date
                // stops the method before the procedure runs.
                DateTime sdate = Convert.ToDateTime(strdate);
                DateTime edate = Convert.ToDateTime(enddate);
                // Inclusive day count: a start and end one week apart on the same weekday give 6
                // days plus 1, which is 7; equal dates give 1, and an end before the start gives
                // zero or less.
                int dateCount = edate.Subtract(sdate).Days + 1;

                // Argument order for P_InsertCallPlan: etypeid and billid unquoted, groupid, both
                // date strings and LoginId quoted, and dateCount as a number.
                str = string.Concat("exec P_InsertCallPlan ", etypeid, ",'", groupid, "','", strdate, "','", enddate, "',", dateCount, ",'",LoginId, "',", billid);
                // Returns whatever ExcueNoQuery reports for the procedure call.
                return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(str);
            }
        #endregion

        #region 查询组合用户
        /// <summary>
        /// 查询组合用户
        /// </summary>
        /// <returns></returns>
        public override DataTable GetBelratorUser(int page, int pagesize, ref int count, string type, string DBName)
        {
           string strwhere=string.Empty;
           // strwhere ends up empty whichever type is passed, so both queries filter only on
           // Etypeid=15 and Close=0.
           if(type == "1")
            {
                strwhere=@"";
            }
                                    
            string str = string.Format(@"select COUNT(1) 
from sysuserinfo where 1=1 and Etypeid=15 and Close=0 {0}", strwhere);
            // The total is taken before paging so the caller can size its pager.
            count = (int)DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(str);
            StringBuilder sb6 = new StringBuilder();
            // The window keeps num1 from page+1 to page+pagesize within the same Etypeid and Close
            // filter used for the count.
            sb6.Append(string.Format(@"select * from (select *,row_number()over(order by sysuserinfo.Etypeid desc)as num1   
            from sysuserinfo where 1=1 and Etypeid=15 and Close=0 {0}) nn where num1>={1} and num1<={2}", strwhere, page + 1, page + pagesize));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sb6.ToString()).Tables[0];
        }
        #endregion

        #region 获取未获取的权限
        /// <summary>
        /// 获取未获取的权限
        /// </summary>
        /// <returns></returns>
        public override DataTable GetNotInRights(string loginid,string DBName)
        {
            // Returns the permission groups this user does not yet hold; by standard SQL NOT IN
            // rules, a NULL groupid in ECM_Jurisdiction would make the result empty; loginid is
            // pasted unquoted, so it must be numeric text.
            string str = string.Format(@"select groupid,e.groupname,e.groupIndexid from ECM_JurisdictionGroup e 
            where e.groupid not in(select f.groupid from ECM_Jurisdiction f where f.Entypeid={0})", loginid);
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(str).Tables[0];
        }
        #endregion

        #region 查询所有权限
        /// <summary>
        /// 查询所有权限
        /// </summary>
        /// <returns></returns>
        public override DataTable GetData(int page, int pagesize,ref int count, string loginid, string DBName)
        {
            // Counts every permission row for the user before paging.
            string str = string.Format(@"select COUNT(1) from ECM_Jurisdiction where entypeid={0}", loginid);
            count = (int)DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(str);
            StringBuilder sb6 = new StringBuilder();
            // Rows are numbered newest CreateDate first; the {2} upper bound appears before the
            // {1} lower bound in the text, but they still mean page+pagesize and page+1.
            sb6.Append(string.Format(@"select * from (select *,row_number()over(order by ECM_jurisdiction.CreateDate desc)as num1 from ECM_Jurisdiction where entypeid={0}) nn where num1<={2} and num1>={1}", loginid, page + 1, page + pagesize));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sb6.ToString()).Tables[0];
        }
        #endregion

        #region 更新权限
        /// <summary>
        /// 更新权限
        /// </summary>
        /// <returns></returns>
        public override int UpdateJurisdiction(string loginid, string sqlstr, string DBName)
        {
            // The caller supplies the complete SQL statement, which runs as given; the return
            // value is ExcueNoQuery's result.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlstr);
        }
        #endregion

        #region 删除权限
        /// <summary>
        /// 删除权限
        /// </summary>
        /// <returns></returns>
        public override int DelJurisdiction(string num, string rightid, string DBName)
        {
            StringBuilder strSql1 = new StringBuilder();
            // A row is removed only when both IndexID and Entypeid match, so a rightid belonging
            // to another user deletes nothing; both values are pasted unquoted.
            strSql1.Append(@"delete from  ECM_Jurisdiction where IndexID=" + rightid + " and Entypeid=" + num + "");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql1.ToString());
        }
        #endregion

        #region 查询一周拜访计划
        /// <summary>
        /// 查询一周拜访计划
        /// </summary>
        /// <param name="loginid"></param>
        /// <param name="date"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public override DataTable GetCallPlanningList(int page, int pagesize, ref int count, string loginid, string date, string endDate, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // Each filter is added only when its argument is non-empty; with all three empty,
            // every Type=1 plan is listed.
            if (!string.IsNullOrEmpty(loginid))
            {
                sb.Append(string.Format(@" and Etypeid='{0}' ", loginid));
            }
            if (!string.IsNullOrEmpty(date))
            {
                // Both BillDate bounds are exclusive, matching the count query below, which uses
                // the same filter text.
                sb.Append(string.Format(@" and BillDate >'{0}' ", date));
            }
            if (!string.IsNullOrEmpty(endDate))
            {
                sb.Append(string.Format(@" and BillDate <'{0}' ", endDate));
            }

            // Counts distinct bills, since one Billid can have several header rows.
            string str = string.Format(@"select COUNT(DISTINCT BillID)  from ECM_PlanningForVisit a where Type=1 {0} ", sb);
            count = (int)DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(str);
            StringBuilder sb6 = new StringBuilder();
            // The inner query numbers Billid rows newest first and the outer query returns every
            // header row whose Billid falls in that window; DName comes from Sysuserinfo matched
            // on UserName and is null when no user matches.
            sb6.Append(string.Format(@"select  a.Billid,a.Type,a.Date,a.Count,a.Status,a.Etypeid,a.AddUserEtypeid,a.AddTime,s1.Ename  as DName
            from ECM_PlanningForVisit a left join Sysuserinfo s1 on a.Etypeid=s1.UserName  where Type=1  {0} 
             and a.Billid in (select * from (select Billid,row_number()over(order by Billid desc)as num1  
             from ECM_PlanningForVisit a where Type=1 {0})nn where num1>={1} and num1<={2})", sb, page + 1, page + pagesize));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sb6.ToString()).Tables[0];
        }
        #endregion

        #region 查询所有拜访计划
        /// <summary>
        ///  查询所有拜访计划
        /// </summary>
        /// <returns></returns>
        public override DataTable GetAllCallPlanningList(string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // Both returned columns carry Billid, sorted by employee and then date.
            sb.Append("select  a.Billid as Value,a.Billid as Name  from ECM_PlanningForVisit a where Type=1 order by a.Etypeid , a.Date ");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }
        #endregion

        #region 删除拜访计划
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="billid"></param>
        /// <returns></returns>
        public override int DelCallPlanning(string billid, string DBName)
        {
            StringBuilder builder = new StringBuilder();
            // Header and detail deletes for the bill are sent together as one batch, both
            // restricted to Type=1.
            builder.Append(string.Format(@"delete from ECM_PlanningForVisit where Type=1 and Billid='{0}' ", billid));
            builder.Append(string.Format(@" delete from ECM_PlanningForCallDetial where Type=1 and Billid='{0}' ", billid));

            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(builder.ToString());
        }
        #endregion

        #region 查询拜访计划详情
        /// <summary>
        /// 查询拜访计划详情
        /// </summary>
        /// <returns></returns>
        public override DataTable GetCallPlanningDetailList(int page, int pagesize, ref int count, string loginid, string date, string DBName)
        {
            // Counts one employee's plan rows from midnight of date up to one millisecond before
            // the next midnight.
            string str = string.Format(@"select count(*) from ECM_SchedulePlanningEx1 a where a.ETypeid ={0} and a.PlanningDate>='{1}' and a.PlanningDate<DATEADD(ms,-1,DATEADD(DAY,1,'{1}'))", loginid, date);
            count = (int)DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(str);
            StringBuilder sb6 = new StringBuilder();
            // Unlike the other paged methods, this window compares IndexID values directly with
            // page+1 and page+pagesize, and HospitalName falls back to the HospitalBID value when
            // no ECM_Store row matches it.
            sb6.Append(string.Format(@"select a.ETypeID, a.PlanningDate, a.BTypeID, a.Address, f.Ecode, f.BName,t.Content, t.ValueEx ,a.CusPerson,isnull(v.BName,a.HospitalName)  as HospitalName,a.HospitalBID from
            (select  ETypeID, PlanningDate, BTypeID, Address, CusPerson,HospitalBID as HospitalName,HospitalBID from ECM_SchedulePlanningEx1 a where a.ETypeid = '{0}' 
            and a.PlanningDate >= '{1}' and a.PlanningDate <DATEADD(ms,-1,DATEADD(DAY,1,'{1}')) and a.IndexID between {2} and {3})  
            as a left outer join ECM_Topic as t  on a.BTypeID = t.BTypeID and t.FormID = 2 and t.Type = 1 and t.TopName = N'产品分类' left 
            outer join ECM_Store f on a.BTypeID = f.BTypeID left outer join ECM_Store v on a.HospitalBID=v.BTypeID", loginid, date, page + 1, page + pagesize));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sb6.ToString()).Tables[0];
        }
        #endregion

        #region 查询新添加的拜访计划
        /// <summary>
        /// 查询新添加的拜访计划
        /// </summary>
        /// <returns></returns>
        public override DataTable GetNewCallPlanningList(string Billid, ref string etypeid, ref string date, string DBName)
        {
            StringBuilder builder2 = new StringBuilder();
            // TOP 1 returns at most one header row for the bill.
            builder2.Append(string.Format(@"select top 1 Date,Etypeid from ECM_PlanningForVisit where Billid='{0}' ", Billid));

            DataTable searvecallplanning2 = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(builder2.ToString()).Tables[0];

            if (searvecallplanning2.Rows.Count > 0)
            {
                if (string.IsNullOrEmpty(searvecallplanning2.Rows[0]["Number"].ToString()))
                {
                    int i = 1;
                    for (int k = 0; k < searvecallplanning2.Rows.Count; k++)
                    {
                        i++;
                        builder2.Append(string.Concat(new object[] { " update ECM_PlanningForCallDetial set Number= ", i, "  where Billid='", Billid, "' and Date='", searvecallplanning2.Rows[k]["Date"].ToString(), "'; " }));
                    }
                }

            }
            // The header select and any appended update statements run together as one batch.
            int result = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(builder2.ToString());

            StringBuilder builder = new StringBuilder();
            builder.Append(string.Format(@"select * from ECM_PlanningForCallDetial where  Date>'{0}' order by Date,Psn,BTypeID ", Billid));

            StringBuilder builder3 = new StringBuilder();

            // A second read of the header supplies the values returned through the ref arguments.
            builder3.Append(string.Format(@"select Etypeid,Date from ECM_PlanningForVisit where Billid='{0}' ", Billid));

            DataTable searvecallplanning = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(builder3.ToString()).Tables[0];

            // With no header row, etypeid and date keep the values the caller passed in.
            if (searvecallplanning.Rows.Count > 0)
            {
                etypeid = searvecallplanning.Rows[0]["Etypeid"].ToString();
                date = searvecallplanning.Rows[0]["Date"].ToString();
            }
            // The detail query built above is run only now, after the renumbering batch.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(builder.ToString()).Tables[0];
        }
        #endregion

        #region 删除拜访计划客户信息
        /// <summary>
        /// 删除拜访计划客户信息
        /// </summary>
        /// <returns></returns>
        public override int DelCallPlanningCustomer(string billid, string customerid, string num, string DBName)
        {
            StringBuilder builder = new StringBuilder();
            // Removes the one detail row for this customer at position num in the bill.
            builder.Append(@"delete from ECM_PlanningForCallDetial where Billid='" + billid + "' and BTypeID=" + customerid + " and Number='" + num + "'");
            int number = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(builder.ToString());
            // Later rows are renumbered only when a row was actually deleted: removing Number 3
            // from 1 to 5 turns 4 and 5 into 3 and 4.
            if (number > 0)
            {
                StringBuilder builder2 = new StringBuilder();
                builder2.Append(@" update ECM_PlanningForCallDetial set Number=Number-1 where Billid='" + billid + "' and Number>'" + num + "' ");
                // The update and this select go in one batch through Query; the update returns no
                // result set, so Tables[0] holds the remaining BTypeIDs.
                builder2.Append(@"select BTypeID from ECM_PlanningForCallDetial where Billid='" + billid + "'");
                DataTable dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(builder2.ToString()).Tables[0];
                //如果没有查询到数据就删除  拜访计划几带分配表中的数据
                if (dt.Rows.Count == 0)
                {
                    // When the bill has no detail rows left, the header is removed too, but only
                    // where its Etypeid is -1.
                    StringBuilder builder1 = new StringBuilder();
                    builder1.Append(@"delete from ECM_PlanningForVisit where Etypeid=-1 and Billid='" + billid + "'");
                    // number now holds the header delete's count instead of the detail delete's.
                    number = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(builder1.ToString());
                }
            }
            // Returns the count from the last delete run, which is 0 when no detail row matched.
            return number;
        }
        #endregion
    }
}
