/*
 * Reads and writes promotion bills and promotion work-plan lists by building T-SQL text and
 * running it on the helper that SQLDBManger.getDbHelper returns for the named database. A
 * promotion bill is an rsBillNumber row whose ptype belongs to sysPtype_List kind 19;
 * CreatePromoPtype_List seeds that kind and its field-style rows, and the paged SavePromoGive
 * calls it before listing. Paged lists number rows with row_number and keep ranks page+1 through
 * page+pagesize, so page is a row offset rather than a page number. Caller values go through
 * SqlText, SqlTextList or SqlColumnName before they are formatted into SQL. The two punch-list
 * methods build the same date and login filters, and GetDayRows supplies working-day numbers for a
 * month.
 */
using System;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using DBUtility.DBManager;

namespace DBUtility.WEBEditionName
{
    public partial class ERPV3DravoZo90 : BaseWEBEditionName
    {
        /// <summary>
        /// Seeds the kind-19 type row and six deployFiledStyle rows for it. It first reads the
        /// ptypeId of an existing kind-19 row and runs the seeding batch only when that value is
        /// not "0". Each insert in the batch has its own "if not exists" guard, so rerunning adds
        /// no duplicate rows. The method returns true whether or not the batch runs, and the
        /// affected-row count is not checked.
        /// </summary>
        public bool CreatePromoPtype_List(string DBName)
        {        
                 StringBuilder strSql = new StringBuilder();
                 string mrid = "0";
                 string strt = "select ptypeId from sysPtype_List where kindId=19";
                 // The string form of the first cell decides the branch: only the literal "0"
                 // skips the seeding batch.
                 mrid = SQLDBManger.getDbHelper(DBName).GetFirstCell(strt).ToString();
            if (mrid != "0")
            {
                strSql = new StringBuilder();
                // Inserts the kind-19 row only when none exists. The layout rows that follow are
                // keyed by fieldId together with ptypeId 19, and sorder 0 to 5 fixes the display
                // order of fields 967, 968, 970, 971, 972 and 973.
                strSql.Append(" if not exists(select ptypeId from sysPtype_List where kindId=19) ");
                strSql.Append(" insert into sysPtype_List(kindId,ptypename,showtxt,showattr,helpid) ");
                strSql.Append(" values(19,'促销单推广','','1','0') ");
                strSql.Append(" if not exists(select deployFiledStyleID from deployFiledStyle where fieldId=967 and ptypeId=19) ");
                strSql.Append(" insert into deployFiledStyle(fieldId,ptypeId,isnull,stag,swidth,famend,tel,bold,zero,note,sorder,checks,ismoney)  ");
                strSql.Append(" values(967,19,0,3,100,2,100,1,0,'',0,'选择',0) ");
                strSql.Append(" if not exists(select deployFiledStyleID from deployFiledStyle where fieldId=968 and ptypeId=19) ");
                strSql.Append(" insert into deployFiledStyle(fieldId,ptypeId,isnull,stag,swidth,famend,tel,bold,zero,note,sorder,checks,ismoney) ");
                strSql.Append(" values(968,19,0,3,100,2,200,1,0,'',1,'选择',0) ");
                strSql.Append(" if not exists(select deployFiledStyleID from deployFiledStyle where fieldId=970 and ptypeId=19) ");
                strSql.Append(" insert into deployFiledStyle(fieldId,ptypeId,isnull,stag,swidth,famend,tel,bold,zero,note,sorder,checks,ismoney) ");
                strSql.Append(" values(970,19,0,1,120,2,200,0,0,'',2,'选择',0) ");
                strSql.Append(" if not exists(select deployFiledStyleID from deployFiledStyle where fieldId=971 and ptypeId=19) ");
                strSql.Append(" insert into deployFiledStyle(fieldId,ptypeId,isnull,stag,swidth,famend,tel,bold,zero,note,sorder,checks,ismoney) ");
                strSql.Append(" values(971,19,0,3,120,2,200,1,0,'',3,'选择',0) ");
                strSql.Append(" if not exists(select deployFiledStyleID from deployFiledStyle where fieldId=972 and ptypeId=19) ");
                strSql.Append(" insert into deployFiledStyle(fieldId,ptypeId,isnull,stag,swidth,famend,tel,bold,zero,note,sorder,checks,ismoney) ");
                // Field 972 differs from the others: isnull is 1 and its width values are 0.
                strSql.Append(" values(972,19,1,0,0,2,0,0,0,'',4,'选择',0) ");
                strSql.Append(" if not exists(select deployFiledStyleID from deployFiledStyle where fieldId=973 and ptypeId=19) ");
                strSql.Append(" insert into deployFiledStyle(fieldId,ptypeId,isnull,stag,swidth,famend,tel,bold,zero,note,sorder,checks,ismoney) ");
                strSql.Append(" values(973,19,0,3,120,2,200,1,0,'',5,'选择',0)  ");
                // All the guarded statements go to the server as one space-separated batch in a
                // single call.
                int rmt = SQLDBManger.getDbHelper(DBName).ExecuteSql(strSql.ToString());
               
                
                return true;
            }
            return true;
        }

        /// <summary>
        /// Ensures the kind-19 seed rows exist, then, if btypeid is non-empty, saves through the
        /// three-argument SavePromoGive overload. When that save fails, the method returns null and
        /// does not list or count, so callers must handle null. Otherwise it sets count to the
        /// total number of kind-19 bills and returns one page of them.
        /// </summary>
        public override DataTable SavePromoGive(ref int count, string btypeid, string billNid, int pagesize,int page, string DBName)
        {
            bool blnC = CreatePromoPtype_List(DBName);
            if (!string.IsNullOrEmpty(btypeid))
            {
                if (!SavePromoGive(btypeid, billNid,DBName))
                {
                    return null;
                }
            }
                // Ranks follow createtime in ascending order. For example, page 0 with pagesize 20
                // keeps ranks 1 to 20, and page 20 with pagesize 20 keeps ranks 21 to 40.
                string page1 = string.Format(@"
                     with temptable as (
                     select 
                     row_number() over(order by createtime) as ranks 
                     ,rsBillNumber.BillNumberID,rsBillNumber.Remark as pmd,fullname,pmStartDate,pmEndDate,rsBillNumber.Qty 
                     from rsBillNumber inner join sysptype_list on sysptype_list.ptypeid=rsBillNumber.ptypeid 
                     where sysptype_list.kindid=19)
                     select * from temptable where ranks>={0} and ranks<={1}
                ", page+ 1, page + pagesize);

                // Uses the same join and kind filter without ranking, so count covers every page.
                // SQL COUNT yields an int, which the unboxing cast expects.
                count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(@"
                     select 
                    count(rsBillNumber.BillNumberID)  
                     from rsBillNumber inner join sysptype_list on sysptype_list.ptypeid=rsBillNumber.ptypeid 
                     where sysptype_list.kindid=19");
                return SQLDBManger.getDbHelper(DBName).Query(page1).Tables[0];
            
        }

        /// <summary>
        /// Deletes only sysPtype_List rows. A row is deleted only when it has the given typeid and
        /// is joined to an rsPtype_List row with the same typeid and the given billNumberId.
        /// Returns false when no row matched.
        /// </summary>
        public override bool delPromoPtype_List(string typeid, string billnumberid, string DBName)
        {
                
                    string str = string.Format(@"delete sysPtype_List from sysPtype_List inner join rsPtype_List
                    on sysPtype_List.typeid=rsPtype_List.typeid where sysPtype_List.typeid='{0}' and rsPtype_List.billNumberId='{1}'", SqlText(typeid), SqlText(billnumberid));
                    return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(str) > 0;
        }

        /// <summary>
        /// Builds one filter fragment c from the optional arguments and applies it to both the page
        /// query and the count query, so counts stays consistent with the filtered rows. An empty
        /// or null argument adds no condition.
        /// </summary>
        public override DataTable GetPromoGive(string ptypeId,string strDateLD, string endDateLD, string strDateCX, string endDateCX, int pageSize, int page, ref int counts, string DBName)
        {
            string c = string.Empty;
            if (!string.IsNullOrEmpty(ptypeId))
            {
                // A comma list such as "5, 7" becomes "'5','7'" through SqlTextList, giving an IN
                // list of quoted values.
                c += string.Format(" and rsbillnumber.ptypeId in ({0})", SqlTextList(ptypeId));
            }
            if (!string.IsNullOrEmpty(strDateLD))
            {
                 // Lower date bounds start at 00:00:00 of the given day.
                 c += string.Format(" and rsbillnumber.CreateTime>='{0} 00:00:00'", SqlText(strDateLD));
            }
            if (!string.IsNullOrEmpty(endDateLD))
            {
                // Upper bounds are compared with 23:00:00 of the given day, for both CreateTime
                // and pmEndDate.
                c += string.Format(" and rsbillnumber.CreateTime<='{0} 23:00:00'", SqlText(endDateLD));
            }
            if (!string.IsNullOrEmpty(strDateCX))
            {
                c += string.Format(" and rsbillnumber.pmStartDate>='{0} 00:00:00'", SqlText(strDateCX));
            }
            if (!string.IsNullOrEmpty(endDateCX))
            {
                c += string.Format(" and rsbillnumber.pmEndDate<='{0} 23:00:00'", SqlText(endDateCX));
            }
            // The page query shows the product group name when one joins, and otherwise the showid
            // from the kind-8 rsPtype_List row. isaudit is one of two literal flags chosen by
            // whether Auditdate is null. The handling employee's fullname comes through
            // HandledMan. The left joins keep bills that lack these related rows. Ranks follow the
            // bill's createtime and are cut with page+1 to page+pageSize.
            string sql = string.Format(@"
                     with temptable as (
                     select 
                     row_number() over(order by rsbillnumber.createtime) as ranks 
                     ,isnull(rsProductGroup.Groupname,rsPtype_List.showid) as showid,rsBillNumber.BillNumberID,sysptype_list.kindId,rsBillNumber.Remark as pmd,CASE WHEN rsbillnumber.Auditdate IS NULL THEN '否' else '是' end as isaudit ,rsbillnumber.Auditdate,employee.fullname,rsbillnumber.createtime,rsBillNumber.State,rsBillNumber.PMstate,pmStartDate,pmEndDate,rsBillNumber.Qty 
                     from rsBillNumber inner join sysptype_list on sysptype_list.ptypeid=rsBillNumber.ptypeid 
                     LEFT JOIN ( SELECT  TOP 1 rsPtype_List.BillNumberID, rsPtype_List.showid FROM rsPtype_List WHERE kindid=8 AND  rsPtype_List.BillNumberID=rsPtype_List.BillNumberID)  rsPtype_List ON rsPtype_List.BillNumberID=rsBillNumber.BillNumberID
                     LEFT JOIN rsProductGroup ON rsProductGroup.BillNumberID=rsPtype_List.showid
                     left JOIN employee ON rsBillNumber.HandledMan=employee.employeeID
                     where sysptype_list.kindid=19 {0})
                     select * from temptable where ranks>={1} and ranks<={2}
                ",c,(page + 1), (page + pageSize));

            // Leaves out the left joins. Every condition in c refers only to rsbillnumber columns,
            // so the same fragment still applies here.
            string sql1 = string.Format(@"select count(rsBillNumber.BillNumberID) 
                     from rsBillNumber inner join sysptype_list on sysptype_list.ptypeid=rsBillNumber.ptypeid 
                     where sysptype_list.kindid=19 {0}", c);
            counts = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(sql1);


            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// Sets the quantity of one bill. Returns true when at least one row was updated.
        /// </summary>
        public override bool SetPtypeqty(string pqty, string billNumberID, string DBName)
        {
                    string str = string.Format(@"update rsbillnumber set qty='{0}' where billnumberid='{1}'", SqlText(pqty), SqlText(billNumberID));
                    return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(str) > 0;
        }
        
        /// <summary>
        /// Writes the sms_PromoUpLimit value in sysconfig. This only updates: if that varname row
        /// is absent, nothing changes and the result is false.
        /// </summary>
        public override bool SetQty(string qty, string DBName)
        {
                    string str = string.Format(@"update sysconfig set sgvalue='{0}' where varname='sms_PromoUpLimit'", SqlText(qty));
                    return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(str) > 0;   
        }

        /// <summary>
        /// Updates one or two columns of the kind-8 rsPtype_List rows for typeid. Column names pass
        /// through SqlColumnName, and values pass through SqlText. The second update is appended to
        /// the same batch only when fieldValue2 is non-empty; fieldName2 is not read otherwise.
        /// </summary>
        public override bool SetPromoptype_List(string typeid, string fieldValue, string fieldName, string fieldValue2, string fieldName2, string DBName)
        {
             string sql = string.Format(@" update rsPtype_List set {1}='{2}' where typeid='{0}' and kindid=8", SqlText(typeid), SqlColumnName(fieldName), SqlText(fieldValue));
                if (!string.IsNullOrEmpty(fieldValue2))
                {
                    sql += string.Format(@" update rsPtype_List set {1}='{2}' where typeid='{0}' and kindid=8", SqlText(typeid), SqlColumnName(fieldName2), SqlText(fieldValue2));
                }
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }

        /// <summary>
        /// Runs four save helpers for the bill first, each as a separate call whose result is not
        /// checked. It then inserts the kind-19 rsBillNumber row. In that insert, qty is the number
        /// of comma-separated items in check: for example, "a,b,c" gives 3. The same batch adds a
        /// sysAccount row whose UserName is the bill number, but only when no account has that
        /// name.
        /// </summary>
        public override bool AddSavePromoGive(string check, string pmStartDate, string pmEndDate, string strdatename, string enddatename, string txtbfullname, string rsRemark, string billNid,string billnumberId,  string loginid, string DBName)
        {                   
            bool blRule = SavePromoRule_list(billnumberId, DBName);
            bool blPStock = SavePromoStock(billnumberId, DBName);
            bool blBtype = SavePromoBtype(billnumberId, DBName);
            bool blEm = SavePromoEmploee(billnumberId, DBName);
            string[] pe = check.Split(',');
                    string sqlqin = @"insert into  rsBillNumber(BillNumberID,certificatenumberId,HandledMan,BillDate,createtime,pmStartDate,pmEndDate,qty,ptypename,pmdate1,pmdate2,
pmd,p1,p2,p3,p4,ptypeId,iscontribut,isSPU,remark,attach,attach1,place,isquantity,CheckTime,PMstate,state,pmaudit,EditTime,PMEditTime,InputTime,a4tag,Paper,lpgs,bt) values(
'{0}','{1}','{2}',getdate(),'{7}','{3}','{4}','{5}','{6}','T23:59:59.000',null,'{8}',null,null,null,null,19,0,null,null,null,null,0,1,1,1,null,null,null,null,null,null,null,null,null)  if not exists (select UserName from sysAccount where UserName='{0}')
insert into  sysAccount(UserName,EmployeeID,CompanyID,branchId,salesID,cstID,UserPwd,UserClass)  values('{0}', '-', 'DRAVOZO','00000','-',','-','<PASSWORD_HASH>',12)
";
                    // The template's placeholders are filled by position from this argument list.
                    // Reordering either the list or the template changes which column receives
                    // which value. C# evaluates the arguments left to right, so SavePromoPtype
                    // runs during this call, before the insert is sent. The date argument is the
                    // current culture's short date with slashes changed to dashes.
                    string sql = string.Format(sqlqin,
                                     SqlText(billnumberId),
                                     SqlText(billNid),
                                     SqlText(txtbfullname),
                                     SqlText(loginid),
                                     System.DateTime.Now.ToShortDateString().Replace("/","-"),
                                     SqlText(pmStartDate),
                                     SqlText(pmEndDate),
                                     pe.Length,
                                     SqlText(check),
                                     SqlText(strdatename),
                                     SqlText(enddatename),
                                     SavePromoPtype(billnumberId, DBName).ToString(),
                                     SqlText(rsRemark),
                                     System.DateTime.Now,
                                     SqlText(DBName));

                // Returns true when the batch reports at least one affected row.
                return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }

        /// <summary>
        /// Edits an existing bill in three stages, each a separate database call. First it deletes
        /// rsXin rows linked through rsVarStyle.BillNid to this bill. Then it reruns the four save
        /// helpers. Last it sends the update batch. The calls are not grouped in a transaction
        /// here, so the delete has already run when a later step fails.
        /// </summary>
        public override bool EditSavePromoGive(string check, string pmStartDate, string pmEndDate, string strdatename, string enddatename, string txtbfullname, string rsRemark, string billNid, string billnumberId, string loginid, string DBName)
        {
                    string sql = string.Format(@"delete rsXin from rsXin left join rsVarStyle on rsXin.BillNid= rsVarStyle.BillNid where rsVarStyle.BillNumberID='{0}'", SqlText(billnumberId));
                    int end= SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
                     bool blRule = SavePromoRule_list(billnumberId, DBName);
                    bool blPStock = SavePromoStock(billnumberId, DBName);
                    bool blBtype = SavePromoBtype(billnumberId, DBName);
                    bool blEm = SavePromoEmploee(billnumberId, DBName);
                    string[] pe = check.Split(',');
                    // Updates the bill's rsVarStyle row and its kind-7 rsPtype_List name and
                    // remark. It then updates the kind-3 and kind-1 remarks behind "if exists"
                    // checks. The placeholders refer by number to the argument list below, so both
                    // must be kept in step.
                    string sqlqin = @"
                    update rsVarStyle set SPU='{0}',OnDate='{8}',OffDate='{9}',NickName='{0}',Remark='{7}' where BillNumberID='{9}'
                    update rsPtype_List set typename='{1}',remark='{2}' where kindid=7 and billNumberId='{9}'
                   if exists (select typeid from rsPtype_List where kindid=3 and billNumberId='{9}',remark='{3}') update rsPtype_List set remark='{3}' where kindid=3 and billNumberId='{9}'
                   if exists (select typeid from rsPtype_List where kindid=1 and billNumberId='{9}',remark='{4}') update rsPtype_List set remark='{4}' where kindid=1 and billNumberId='{9}' ";

                    string sqlEdit = string.Format(sqlqin,
                                     SqlText(txtbfullname),
                                     SqlText(check),
                                     pe.Length,
                                     SqlText(pmStartDate),
                                     SqlText(pmEndDate),
                                     SqlText(strdatename),
                                     SqlText(enddatename),
                                     SqlText(rsRemark),
                                     SavePromoPtype(billnumberId, DBName).ToString(),
                                     SqlText(billnumberId));
                   return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlEdit) > 0;
        }
        /// <summary>
        /// The table returned comes from the final paging query over PromoPlan, ordered by PlanDate
        /// descending. recordCount is the count of all PromoPlan rows with no filter applied.
        /// Before that, the method builds the filtered work-plan query, may run the snapshot
        /// procedure depending on sysConfig isexpr, runs the word update, and runs the built query.
        /// </summary>
        public override DataTable GetPunchListByUser(string aLoginID, string aStrDate, string aEndDate, string aType, int pageSize, int page, ref int recordCount, string order, string DBName)
        {
            //要执行的文本SQL语句
            StringBuilder m;
            string strSql = "";
            String PromoWorkDay = "";

            // Month key in "yyyy-MM" form, taken from aStrDate or from today's date when aStrDate
            // is empty; it is passed to GetDayRows. DateTime.Parse throws when a non-empty
            // aStrDate cannot be parsed.
            String Threedays = DateTime.Parse(string.IsNullOrEmpty(aStrDate) ? DateTime.Now.ToShortDateString() : aStrDate).ToString("yyyy-MM");

            StringBuilder newwhere = new StringBuilder();
            if (string.IsNullOrEmpty(aLoginID))
            {
                newwhere.Append(" AND PunchLog.WorkDate is null");//默认登录无权限查询时直接不出结果
            }
            else
            {
                // With a login, punch rows are limited to WorkDate values equal to the employee
                // names recorded under that LoginID.
                newwhere.AppendFormat(" AND PunchLog.WorkDate IN (SELECT employee.EmployeeName from  employee WHERE employee.LoginID='{0}')", SqlText(aLoginID));
            }

            StringBuilder strWhere1 = new StringBuilder();
            StringBuilder strWhere = new StringBuilder();
            // In month mode, aStrDate must start with numeric year and month parts separated by
            // '-', as in "yyyy-MM-dd". Int32.Parse throws on non-numeric parts, and indexing fails
            // when there are fewer than two parts.
            if (aType == "1")
            {
                if (!string.IsNullOrEmpty(aStrDate))
                {
                    newwhere.Append("  and  PunchLog.WorkDate in (select employee.EmployeeName from  employee WHERE employee.LoginID='{0}')");

                    string[] days = aStrDate.ToString().Split('-');
                    int year = Int32.Parse(days[0]);
                    int month = Int32.Parse(days[1]);
                    // strWhere1 filters the inner PromoPlan rows by StartDate year and month.
                    // strWhere uses PlanDate for the same year and month.
                    strWhere1.AppendFormat(" and YEAR(StartDate)={0} AND MONTH(StartDate)={1} ", year, month);
                    strWhere.AppendFormat("  (YEAR(PlanDate)={0} AND MONTH(PlanDate)={1}) ", year, month);
                }
                PromoWorkDay = "";
                // Each working-day number returned for the month adds one fragment to
                // PromoWorkDay, and that text becomes the outer WHERE of the built query. When no
                // rows come back, PromoWorkDay stays empty.
                DataTable workDays = GetDayRows("PromoWorkDay", Threedays, DBName);
                if (workDays.Rows.Count > 0)
                {
                    for (int i = 0; i < workDays.Rows.Count; i++)
                    {
                        PromoWorkDay = PromoWorkDay + "(CASE WHEN ISNULL(Workdate,'#')= '#'THEN '#' ELSE '$' END)(" + workDays.Rows[i]["PromoWorkDay"].ToString() + ")";
                    }
                }
            }
            else if (aType == "0")//工作周期
            {
                // In cycle mode, two dates give an inclusive StartDate range from 00:00:00.000 of
                // the first day to 23:59:59.000 of the last day. A start date alone matches
                // StartDate at exactly midnight of that day. Any other aType adds no date filter.
                if (!string.IsNullOrEmpty(aStrDate) && !string.IsNullOrEmpty(aEndDate))
                {
                    strWhere1.AppendFormat("  and (StartDate>='{0} 00:00:00.000' and StartDate<='{1} 23:59:59.000') ", SqlText(aStrDate), SqlText(aEndDate));
                    strWhere.AppendFormat("  and (StartDate>='{0} 00:00:00.000' and StartDate<='{1} 23:59:59.000') ", SqlText(aStrDate), SqlText(aEndDate));
                }
                else if (!string.IsNullOrEmpty(aStrDate))
                {
                    strWhere1.AppendFormat("  and (StartDate='{0} 00:00:00') ", SqlText(aStrDate));
                    strWhere.AppendFormat("  and (StartDate='{0} 00:00:00') ", SqlText(aStrDate));
                }
            }

            // The placeholders go to different levels. {2} (newwhere) filters the punch subquery,
            // {1} (strWhere) filters the CTE, {0} (strWhere1) filters the inner PromoPlan ranking,
            // and {3} (PromoWorkDay) filters the outer select. The punch subquery keeps one row
            // per WorkDate, using row_number partitioned by WorkDate with rn=1, so the left join
            // on Responsible cannot multiply word rows.
            strSql = string.Format(@"with t as (SELECT             
                                            (   CASE WHEN wordlist.employeeName is null 
                                                THEN Knowledgebase.createpeo ELSE wordlist.employeeName
                                                END )AS employeeName,       
                                            Wordlist.Responsible,                                            
                                            Wordlist.createpeo,
                                            wordlist.word,  
                                            PromoPlan.ReportID,  
                                            (case when ptype = '管理员任务' then  '<br>' else '' END	 ) ptype,  
                                            PromoPlan.PromoStart,     
                                            PromoPlan.NotDate,  
                                            PromoPlan.PromoGoal,  
                                            (case when PromoPlan.statusId = '2' then '已完成' when PromoPlan.statusId = '1' then '进行中' when PromoPlan.statusId = '0' then '未完成' else '待处理'	 END	) statusId,  
                                             --根据作圈的回复判断工作日志处理状态      
                                            (CASE WHEN PromoPlan.DelNote IS NULL THEN   '<span style=''color:green''><b>√</b></span>' ELSE '<span style=''color:red''> <b>×</b></span >' END) as circleReply,   
                                            --根据知识的回复判断工作日志处理状态    
                                            (CASE WHEN PromoPlan.knowledgeReply IS NULL THEN  '' ELSE '<span style=''color:green''><b>√</b></span>' END) as KNOWLEDGEIsReply, 
                                            PromoPlan.DelNote_Time,   
                                            PromoPlan.knowledgeReply,   
                                            PromoPlan.knowledgeReplyTime,   
                                             --截止时间到今天的工作天数   
                                            CONVERT(   INT, PromoPlan.PlanDate - GETDATE() )AS distance,   
                                             --确认执行时间与预计时间比较结果 0正常  1新加入的    
                                            (CASE WHEN PromoPlan.PlanDate =PromoPlan.NotDate THEN 0 ELSE 1 END )AS ischanged,   
                                            --超时时间   
                                            (CASE WHEN PromoPlan.PlanDate < GETDATE()  THEN DATEDIFF(day, PromoPlan.PlanDate,GETDATE()) ELSE 0 END )AS overTime   
                                            --已完成的情况下额外加的字段  
                                            ,	(select top 1 employeeName  from employee where employee.LoginID=Knowledgebase.createpeo)as CircleCreate  
                                            ,	Wordlist.createtime as CircleCreateTime
                                            ,   PromoPlan.PromoPlan
                                            FROM  	PromoPlan  
                                            LEFT JOIN word as  Wordlist  ON Wordlist.ReportId=PromoPlan.ReportId  
                                            LEFT JOIN Knowledgebase   ON  Knowledgebase.id=Wordlist.adress and Wordlist.word=Knowledgebase.title   
                                            LEFT JOIN  (  
                                            select t.WorkDate  
                                            from (  
                                            select *,ROW_NUMBER() over(partition by PunchLog.WorkDate order by PunchLog.WorkDate) as rn   
                                            FROM Punch  as PunchLog  
                                            where 1=1    {2}) t where  t.rn=1  
                                            ) as   PunchLog ON   PunchLog.WorkDate= Wordlist.responsible   
                                            WHERE 1=1     {1}) 
                                            select * from   
                                            (select row_number() over(order by CreateTime desc)rownumber,id,employeeName,Responsible,Createpeo,word,ReportID,ptype,PromoStart,
                                            NotDate,PromoGoal,statusId,circleReply,KNOWLEDGEIsReply,DelNote_Time,knowledgeReply,knowledgeReplyTime,distance,ischanged,
overTime,ReportID,CreateTime,Whencreate,Whendel,ReportTitnum,handlednum,CircleCreate,CircleCreateTime,PromoPlan from PromoPlan where 1=1 {0}) as tempTable
                                            where {3}
                                            ", strWhere1, strWhere, newwhere, PromoWorkDay);
            m = new StringBuilder();

            string isexpr = "0";
            String ServiceCode = "select cast(isnull(sgvalue,'0')as int) as isexpr from sysConfig where VarName='isexpr' ";
            // The sysConfig isexpr value is cast to int, with null treated as 0. The snapshot step
            // runs only when that value reads "0".
            isexpr = SQLDBManger.getDbHelper(DBName).GetFirstCell(ServiceCode).ToString();
            if (isexpr == "0")
            {
                m = new StringBuilder();
                m.Append(@"EXEC sp_addpublication_snapshot @publication=N'Top90admin',@frequency_type=1,@frequency_interval=1,@frequency_relative_interval=1,@frequency_recurrence_factor=0,
                           @frequency_subday=8,@frequency_subday_interval=1,@active_start_time_of_day=0,@active_end_time_of_day=0,@job_login=@JobLogin,
                           @job_password=@JobPassword");

                // Runs the SQL Server procedure sp_addpublication_snapshot for the named
                // publication. The job login and password are passed as SqlParameter values from
                // PubConstant instead of being placed in the SQL text.
                SQLDBManger.getDbHelper(DBName).ExecuteSql(m.ToString(), new SqlParameter("@JobLogin", PubConstant.SnapshotJobLogin), new SqlParameter("@JobPassword", PubConstant.SnapshotJobPassword));
            }
            //处理工作日志 
            m = new StringBuilder();
            // Sets word.createpeo to the employee name of the knowledgebase creator. It matches
            // knowledgebase rows on title and address where the creator differs, and the inner
            // join to employee on LoginID limits the update to creators found in employee.
            m.Append(@" UPDATE word SET word.createpeo=employee.employeeName--双向修改
                        from word                       
                        LEFT join
                        knowledgebase
                        on word.word=knowledgebase.Title and word.adress= knowledgebase.id 
                        and knowledgebase.CreatePeo <> word.createpeo 
                        inner JOIN employee ON knowledgebase.CreatePeo=employee.LoginID 
                        WHERE  ");
            SQLDBManger.getDbHelper(DBName).ExecuteSql(m.ToString());

            DataSet o = SQLDBManger.getDbHelper(DBName).Query(strSql);

            // The total counts every PromoPlan row and ignores the login and date filters.
            String countStr = "SELECT COUNT(*) AS Expr1  FROM PromoPlan ";
            DataTable Countdt = SQLDBManger.getDbHelper(DBName).Query(countStr).Tables[0];
            recordCount = int.Parse(Countdt.Rows[0][0].ToString());
            // Pages the plan rows by PlanDate descending and keeps RowNo page+1 through
            // page+pageSize. For example, page 0 with pageSize 15 keeps rows 1 to 15.
            countStr = String.Format(@"SELECT * FROM (ROW_NUMBER() OVER ( ORDER BY PromoPlan.PlanDate DESC) AS RowNo,ReportID,ptype,PromoStart,NotDate,PromoGoal,createpeo,responsible,statusId FROM PromoPlan ) 
                                            WHERE (RowNo BETWEEN {0} and {1})", (page + 1), page + pageSize);
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(countStr.ToString()).Tables[0];
            return dt;
        }

        /// <summary>
        /// Builds the same login, month and cycle filters as GetPunchListByUser and returns every
        /// row of the built query at once, with no paging. It skips the isexpr snapshot step and
        /// the word update. The order parameter is not read.
        /// </summary>
        public override DataTable GetExcelPunchListByUser(string aLoginID, string aStrDate, string aEndDate, string aType, string order, string DBName)
        {
            //要执行的文本SQL语句
            String strSql = "";
            String PromoWorkDay = "";
            //统一使用Employee.LoginID作为标识

            String Threedays = DateTime.Parse(string.IsNullOrEmpty(aStrDate) ? DateTime.Now.ToShortDateString() : aStrDate).ToString("yyyy-MM");

            StringBuilder newwhere = new StringBuilder();
            if (string.IsNullOrEmpty(aLoginID))
            {
                newwhere.Append(" AND PunchLog.WorkDate is null");//默认登录无权限查询时直接不出结果
            }
            else
            {
                // Only employees whose LoginID matches contribute WorkDate names to the punch
                // subquery.
                newwhere.AppendFormat(" AND PunchLog.WorkDate IN (SELECT employee.EmployeeName from  employee WHERE employee.LoginID='{0}')", SqlText(aLoginID));
            }

            StringBuilder strWhere1 = new StringBuilder();
            StringBuilder strWhere = new StringBuilder();
            if (aType == "1")
            {
                if (!string.IsNullOrEmpty(aStrDate))
                {
                    newwhere.Append("  and  PunchLog.WorkDate in (select employee.EmployeeName from  employee WHERE employee.LoginID='{0}')");

                    // Same parsing as the paged variant: the first two '-'-separated parts must be
                    // numeric year and month, or Int32.Parse or the array index throws.
                    string[] days = aStrDate.ToString().Split('-');
                    int year = Int32.Parse(days[0]);
                    int month = Int32.Parse(days[1]);
                    strWhere1.AppendFormat(" and YEAR(StartDate)={0} AND MONTH(StartDate)={1} ", year, month);
                    strWhere.AppendFormat("  (YEAR(PlanDate)={0} AND MONTH(PlanDate)={1}) ", year, month);
                }
                PromoWorkDay = "";
                // Uses the same month key and working-day fragments as the paged variant, one
                // fragment appended per day row.
                DataTable workDays = GetDayRows("PromoWorkDay", Threedays, DBName);
                if (workDays.Rows.Count > 0)
                {
                    for (int i = 0; i < workDays.Rows.Count; i++)
                    {
                        PromoWorkDay = PromoWorkDay + "(CASE WHEN ISNULL(Workdate,'#')= '#'THEN '#' ELSE '$' END)(" + workDays.Rows[i]["PromoWorkDay"].ToString() + ")";
                    }
                }
            }
            else if (aType == "0")//工作周期action
            {
                if (!string.IsNullOrEmpty(aStrDate) && !string.IsNullOrEmpty(aEndDate))
                {
                    // The inclusive StartDate range from the first day at 00:00:00.000 to the last
                    // day at 23:59:59.000 is written into both filter builders.
                    strWhere1.AppendFormat("  and (StartDate>='{0} 00:00:00.000' and StartDate<='{1} 23:59:59.000') ", SqlText(aStrDate), SqlText(aEndDate));
                    strWhere.AppendFormat("  and (StartDate>='{0} 00:00:00.000' and StartDate<='{1} 23:59:59.000') ", SqlText(aStrDate), SqlText(aEndDate));
                }
                else if (!string.IsNullOrEmpty(aStrDate))
                {
                    strWhere1.AppendFormat("  and (StartDate='{0} 00:00:00') ", SqlText(aStrDate));
                    strWhere.AppendFormat("  and (StartDate='{0} 00:00:00') ", SqlText(aStrDate));
                }
            }
            // Differs from the paged query in three ways. It adds a CTE row number ordered by
            // createtime and then ReportID, both descending. It adds CcreateTime, which is
            // PlanDate as varchar(10) in style 120 (yyyy-mm-dd). Its ptype test compares a shorter
            // literal. The inner select takes every PromoPlan column rather than a named list.
            strSql = string.Format(@"with t as (SELECT
                                            row_number() over(  order by PromoPlan.createtime desc,PromoPlan.Reportid desc )'row',                
                                            (   CASE WHEN wordlist.employeeName is null 
                                                THEN Knowledgebase.createpeo ELSE wordlist.employeeName
                                                END )AS employeeName,       
                                            Wordlist.Responsible,                                            
                                            CONVERT(varchar(10),PromoPlan.PlanDate,120)as  CcreateTime,                                            
                                            Wordlist.createpeo,
                                            wordlist.word,  
                                            PromoPlan.ReportID,  
                                            (case when ptype = '管理员' then  '<br>' else '' END	 ) ptype,  
                                            PromoPlan.PromoStart,     
                                            PromoPlan.NotDate,  
                                            PromoPlan.PromoGoal,  
                                            (case when PromoPlan.statusId = '0' then '未完成' when PromoPlan.statusId = '1' then '进行中' when PromoPlan.statusId = '2' then '已完成' else '待处理'	 END	) statusId,  
                                             --根据作圈的回复判断工作日志处理状态      
                                            (CASE WHEN PromoPlan.DelNote IS NULL THEN   '<span style=''color:green''><b>√</b></span>' ELSE '<span style=''color:red''> <b>×</b></span >' END) as circleReply,   
                                            --根据知识的回复判断工作日志处理状态    
                                            (CASE WHEN PromoPlan.knowledgeReply IS NULL THEN  '' ELSE '<span style=''color:green''><b>√</b></span>' END) as KNOWLEDGEIsReply, 
                                            PromoPlan.DelNote_Time,   
                                            PromoPlan.knowledgeReply,   
                                            PromoPlan.knowledgeReplyTime,   
                                             --截止时间到今天的工作天数   
                                            CONVERT(   INT, PromoPlan.PlanDate - GETDATE() )AS distance,   
                                             --确认执行时间与预计时间比较结果 0正常  1新加入的    
                                            (CASE WHEN PromoPlan.PlanDate =PromoPlan.NotDate THEN 0 ELSE 1 END )AS ischanged,   
                                            --超时时间   
                                            (CASE WHEN PromoPlan.PlanDate < GETDATE()  THEN DATEDIFF(day, PromoPlan.PlanDate,GETDATE()) ELSE 0 END )AS overTime   
                                            --已完成的情况下额外加的字段  
                                            ,	(select top 1 employeeName  from employee where employee.LoginID=Knowledgebase.createpeo)as CircleCreate  
                                            ,	Wordlist.createtime as CircleCreateTime
                                            ,PromoPlan.PromoPlan
                                            FROM  	PromoPlan  
                                            LEFT JOIN word as  Wordlist  ON Wordlist.ReportId=PromoPlan.ReportId  
                                            LEFT JOIN Knowledgebase   ON  Knowledgebase.id=Wordlist.adress and Wordlist.word=Knowledgebase.title   
                                            LEFT JOIN  (  
                                            select t.WorkDate  
                                            from (  
                                            select *,ROW_NUMBER() over(partition by PunchLog.WorkDate order by PunchLog.WorkDate) as rn   
                                            FROM Punch  as PunchLog  
                                            where 1=1    {2}) t where  t.rn=1  
                                            ) as   PunchLog ON   PunchLog.WorkDate= Wordlist.responsible   
                                            WHERE 1=1     {1})         
                                            select * from   
                                            (select row_number() over(order by CreateTime desc)rownumber,* from PromoPlan where 1=1 {0}) as tempTable
                                            where {3}
                                            ", strWhere1, strWhere, newwhere, PromoWorkDay);

            // Returns the first result table of the built query unchanged.
            return SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }

        /// <summary>
        /// Returns the distinct day-of-month numbers, as strings, in the given month that are
        /// marked '早' and non-holiday and that fall on neither weekend dayOfWeek value. TYPE
        /// becomes the column alias, which callers then read as that column name. month must be
        /// "yyyy-MM" to equal convert(nvarchar(7), date, 120). The table has a fixed database and
        /// schema, so DBName only selects the connection. There is no ORDER BY, so the day order is
        /// not fixed.
        /// </summary>
        public DataTable GetDayRows(String TYPE, String month, String DBName)
        {
            DbHelperSQL s = SQLDBManger.getDbHelper(DBName);
            // The pieces are joined with no separators. The quotes around TYPE and month come from
            // the adjacent pieces, so changing either piece also changes the quoting.
            String[] SQLStr = { "select distinct cast(day(t.date) as NVARCHAR(2))'", TYPE, @"'  from nerpDravoZo.dbo.WTest2 t where convert(nvarchar(7),t.date,120)='", month, "' and t.hcb='早' and T.Holiday='0' and (t.dayOfWeek<> '六' and t.dayOfWeek<> '日')  " };
            DataTable dt = s.Query(String.Concat(SQLStr)).Tables[0];
            return dt;
        }


        /// <summary>
        /// Turns a comma list into a quoted SQL value list: each item is trimmed, passed through
        /// SqlText and wrapped in single quotes. For example, "a, b" becomes "'a','b'". A null
        /// input returns null, and an empty item becomes ''.
        /// </summary>
        private static string SqlTextList(string value)
        {
            if (value == null)
            {
                return null;
            }
            string[] items = value.Split(',');
            for (int i = 0; i < items.Length; i++)
            {
                items[i] = "'" + SqlText(items[i].Trim()) + "'";
            }
            return string.Join(",", items);
        }

        /// <summary>
        /// Keeps only letters, digits and underscores from a proposed column name, so "remark-1"
        /// becomes "remark1". char.IsLetterOrDigit also accepts non-ASCII letters and digits. A
        /// null input returns null, and a name with no allowed characters returns an empty string.
        /// </summary>
        private static string SqlColumnName(string value)
        {
            if (value == null)
            {
                return null;
            }
            StringBuilder name = new StringBuilder();
            foreach (char ch in value)
            {
                if (char.IsLetterOrDigit(ch) || ch == '_')
                {
                    name.Append(ch);
                }
            }
            return name.ToString();
        }
    }
}
