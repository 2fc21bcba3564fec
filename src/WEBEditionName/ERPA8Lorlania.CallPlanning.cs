/*
 * Reads and edits visit plans for the SQL database named by DBName, fetched through the shared DB
 * helper: header rows in LAN_CUSTOMERPLANNING, their customer lines in LAN_CUSTOMERPLANNINGLine
 * (linked by parentid), plus the simple-plan tables and the employee-to-customer list. Each method
 * builds a SQL string, passes every caller value through SqlEscape and runs it with Query or
 * ExcueNoQuery. The line methods keep the Sort column as the visiting order: they number unsorted
 * rows, shift later rows down after a delete and swap neighbours when moving. A header is deleted
 * once its last line is gone.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using DBUtility.DBManager;

namespace DBUtility.WEBEditionName
{
    public partial class ERPA8Lorlania : BaseWEBEditionName
    {
        #region 获取拜访计划单列表
        /// <summary>
        /// 获取拜访计划单列表
        /// </summary>
        /// <param name="page"></param>
        /// <param name="pagesize"></param>
        /// <param name="count"></param>
        /// <param name="loginid">登录ID</param>
        /// <param name="date">日期</param>
        /// <param name="endDate">结束日期</param>
        /// <returns></returns>
        public override DataTable GetCallPlanningList(int page, int pagesize, ref int count, string loginid, string date, string endDate, string DBName)
        {
            // Each filter is added only when its argument is non-empty, and each clause starts
            // with " and " so it can follow the fixed "where 1=1".
            StringBuilder sqlWhere = new StringBuilder();

            if (!string.IsNullOrEmpty(loginid))
            {
                sqlWhere.Append(string.Format(" and A.EtypeID='{0}'", SqlEscape(loginid)));
            }
            if (!string.IsNullOrEmpty(date))
            {
                sqlWhere.Append(string.Format(" and A.Date>='{0}'", SqlEscape(date)));
            }
            if (!string.IsNullOrEmpty(endDate))
            {
                sqlWhere.Append(string.Format(" and A.Date<='{0}'", SqlEscape(endDate)));
            }
            // The count uses the same filters as the page query, so the caller gets the total
            // matching rows for the pager.
            string sqlcount = string.Format(@"select COUNT(*) from LAN_CUSTOMERPLANNING as A where 1=1 {0}", sqlWhere);
            count = (int)DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(sqlcount);
            StringBuilder sb = new StringBuilder();
            // page is a zero-based row offset, not a page number: page=20, pagesize=10 returns
            // rows numbered 21 to 30 in descending Sort order. The last column joins the two
            // counts as text, e.g. TotCoun 5 and BaiCoun null give "5/0".
            sb.Append(string.Format(@"select * from(select ROW_NUMBER() OVER (ORDER BY Sort DESC) as num,
                                      A.BillID as 'billid',
                                      A.Date,
                                      (convert(varchar(100),isnull(A.TotCoun,0))+'/'+convert(varchar(100),isnull(A.BaiCoun,0))) as 'TotCoun/BaiCoun'
                                      from LAN_CUSTOMERPLANNING as A where 1=1 {0}) as T where num>={1} and num<={2}", sqlWhere, page + 1, page + pagesize));
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }
        #endregion

        #region 获取所有拜访计划单
        /// <summary>
        /// 获取所有拜访计划单
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetAllCallPlanningList(string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // Returns every header row, with no filter and no paging.
            sb.Append(@"Select * from LAN_CUSTOMERPLANNING");
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }
        #endregion

        #region 删除拜访计划单
        /// <summary>
        /// 删除拜访计划单
        /// </summary>
        /// <param name="billid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int DelCallPlanning(string billid, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // Both deletes go in one batch, child lines first and then the header with the same
            // id; the returned number comes from ExcueNoQuery for the whole batch.
            sb.Append(string.Format(@"Delete from LAN_CUSTOMERPLANNINGLine where parentid='{0}' ", SqlEscape(billid)));
            sb.Append(string.Format(@"Delete from LAN_CUSTOMERPLANNING where billid='{0}' ", SqlEscape(billid)));
            return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
        }
        #endregion

        #region 获取拜访计划单列表
        /// <summary>
        /// 获取拜访计划单列表
        /// </summary>
        /// <param name="page"></param>
        /// <param name="pagesize"></param>
        /// <param name="count"></param>
        /// <param name="loginid">登录ID</param>
        /// <param name="date">日期</param>
        /// <param name="DBName">数据库名</param>
        /// <returns></returns>
        public override DataTable GetCallPlanningDetailList(int page, int pagesize, ref int count, string loginid, string date, string DBName)
        {
            // The count takes the union of this employee's header for the date and the headers of
            // lines assigned to this employee on plans dated that day, so an id found both ways is
            // counted once.
            string sqlcount = string.Format(@"select COUNT(*) from(
                    select Billid from LAN_CUSTOMERPLANNING where EtypeID='{0}' and Date='{1}' union
                    select Fromid from LAN_CUSTOMERPLANNINGLine where parentid in (select Billid from LAN_CUSTOMERPLANNING where Date='{1}') and EtypeID='{0}') as tbl", SqlEscape(loginid), SqlEscape(date));
            count = (int)DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(sqlcount);
            StringBuilder sb = new StringBuilder();
            // Builds one synthetic "普通" row from the employee's own header for the date, with
            // blank customer fields and name and department looked up through BTH_EmployeeRefInfo.
            // It then appends a "固定" row for each plan line on that date assigned to the employee.
            // ORDER BY BillTypeID DESC sets the row numbers, and the offset paging is the same as
            // in GetCallPlanningList.
            sb.Append(string.Format(@"select * from (
                    select ROW_NUMBER() OVER (ORDER BY BillTypeID DESC) as num,* from (
                    select * from(select '普通' as BillTypeID,'' as fromid,'' as BillID,'' as parentid,
                    ''as Sort,'' as EtypeID,0 as IsParentYesNo,
                    (select er.EmpName from BTH_EmployeeRefInfo er inner join LAN_CUSTOMERPLANNING as cp
                     on cp.EtypeID=er.EtypeID where cp.EtypeID='{0}' and cp.Date='{1}') as EmpName,
                    (select er.Deptid from BTH_EmployeeRefInfo er inner join LAN_CUSTOMERPLANNING as cp 
                    on cp.EtypeID=er.EtypeID where cp.EtypeID='{0}' and cp.Date='{1}') as DeptID,
                    '' as CustomerID,'' as CusName,'' as Address,'' as LinkMan,'' as Telephone,
                    cp.Date,cp.TotCoun,cp.BaiCoun from LAN_CUSTOMERPLANNING as cp where cp.Date='{1}' and cp.EtypeID='{0}') as T union all
                    select * from(select '固定' as BillTypeID,cp.Billid as parentid,* from LAN_CUSTOMERPLANNINGLine as l inner join LAN_CUSTOMERPLANNING as cp
                    on cp.Billid=l.parentid where cp.Date='{1}' and l.EtypeID='{0}') as K ) as Ta ) as Tb where Tb.num>='{2}' and Tb.num<='{3}'", SqlEscape(loginid), SqlEscape(date), page + 1, page + pagesize));
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }
        #endregion

        #region 按Billid获取计划表子表(编辑/新建多条子表拜访计划单)
        /// <summary>
        /// 按Billid获取计划表子表(编辑/新建多条子表拜访计划单)
        /// </summary>
        /// <param name="Billid"></param>
        /// <param name="etypeid"></param>
        /// <param name="date"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetNewCallPlanningList(string Billid, ref string etypeid, ref string date, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // Lines are read in Sort order so the caller gets the visiting sequence.
            sb.Append(string.Format(@"select * from LAN_CUSTOMERPLANNINGLine where parentid='{0}' order by Sort ASC", SqlEscape(Billid)));
            DataTable tbl = DBManager.SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
            if (tbl.Rows.Count > 0)
            {
                // Only the first row's Sort is checked; if it is empty, every line of the plan is
                // renumbered in read order.
                if (string.IsNullOrEmpty(tbl.Rows[0]["Sort"].ToString()))
                {
                    // n is increased before use, so the first line gets Sort 2, the next 3, and so
                    // on.
                    int n = 1;
                    for (int i = 0; i < tbl.Rows.Count; i++)
                    {
                        n = n + 1;
                        sb.Append(" UPDATE LAN_CUSTOMERPLANNINGLine SET " + "  Sort='" + n + "' where parentid='" + SqlEscape(Billid) + "' and CustomerID='" + SqlEscape(tbl.Rows[i]["CustomerID"].ToString()) + "';");
                    }
                }
            }
            // sb still holds the opening select, so this batch runs that select plus any
            // renumbering updates; with no updates only the select runs.
            int j = DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());

            // The lines are read again after the updates, so the returned table shows the new Sort
            // values.
            StringBuilder sqlll = new StringBuilder();
            sqlll.Append(string.Format(@"select * from LAN_CUSTOMERPLANNINGLine where parentid='{0}' order by Sort ASC", SqlEscape(Billid)));

            StringBuilder sqll = new StringBuilder();
            sqll.Append(string.Format(@"select * from LAN_CUSTOMERPLANNING where billid='{0}'", SqlEscape(Billid)));
            DataTable table = DBManager.SQLDBManger.getDbHelper(DBName).Query(sqll.ToString()).Tables[0];

            // etypeid and date are overwritten only when the header exists; otherwise the caller's
            // values stay as passed in.
            if (table.Rows.Count > 0)
            {
                etypeid = table.Rows[0]["EtypeID"].ToString();
                date = table.Rows[0]["Date"].ToString();
            }
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(sqlll.ToString()).Tables[0];
        }
        #endregion

        #region 删除明细表
        /// <summary>
        /// 删除明细表
        /// </summary>
        /// <param name="billid"></param>
        /// <param name="customerid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int DelCallPlanningCustomer(string billid, string customerid, string num, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // A line is matched by plan, customer and Sort together, so only one occurrence of a
            // repeated customer is removed.
            sb.Append(string.Format(@"Delete from LAN_CUSTOMERPLANNINGLine where parentid ='{0}' and CustomerID ='{1}' and Sort ='{2}'", SqlEscape(billid), SqlEscape(customerid), SqlEscape(num)));
            int i = DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());

            // Re-sorting and the empty-plan check run only if a row was actually deleted;
            // otherwise i is 0.
            if (i > 0)
            {
                StringBuilder sql = new StringBuilder();
                // Lines after the removed one move up by one so the order stays gapless: deleting
                // Sort 3 from 1..5 leaves 1..4.
                sql.Append(string.Format(@"update LAN_CUSTOMERPLANNINGLine set Sort=Sort-1 where parentid ='{0}' and Sort >convert(int,'{1}') ", SqlEscape(billid), SqlEscape(num)));
                sql.Append(string.Format(@"select * from LAN_CUSTOMERPLANNINGLine where parentid ='{0}'", SqlEscape(billid)));
                DataTable tbll = DBManager.SQLDBManger.getDbHelper(DBName).Query(sql.ToString()).Tables[0];

                // When the plan has no lines left, its header is deleted too, and i then holds the
                // result of that header delete rather than the line delete.
                if (tbll.Rows.Count <= 0)
                {
                    StringBuilder slq = new StringBuilder();
                    slq.Append(string.Format(@"Delete from LAN_CUSTOMERPLANNING where billid='{0}' ", SqlEscape(billid)));
                    i = DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(slq.ToString());
                }
            }
            return i;
        }
        #endregion

        #region 上移下移计划单客户
        /// <summary>
        /// 上移下移计划单客户
        /// </summary>
        /// <param name="billid"></param>
        /// <param name="sort"></param>
        /// <param name="customerid"></param>
        /// <param name="newcustomerid"></param>
        /// <param name="operation"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int UpOrDown(string billid, int sort, string customerid, string newcustomerid, string operation, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // Operation "1" moves the customer up: it takes sort-1 and the neighbour passed as
            // newcustomerid takes sort (with sort=3, customer gets 2 and neighbour gets 3).
            // Operation "2" moves it down the same way using sort+1. Any other value leaves the
            // batch empty.
            if ("1".Equals(operation))
            {
                // Rows are matched by customer and plan, so every line of that customer in the
                // plan gets the new Sort.
                sb.Append(string.Format(@"UPDATE LAN_CUSTOMERPLANNINGLine SET Sort={1} where customerid='{0}'and parentid='{2}' ", SqlEscape(customerid), sort - 1, SqlEscape(billid)));
                sb.Append(string.Format(@"UPDATE LAN_CUSTOMERPLANNINGLine SET Sort={1} where customerid='{0}'and parentid='{2}' ", SqlEscape(newcustomerid), sort, SqlEscape(billid)));
            }
            else if ("2".Equals(operation))
            {
                sb.Append(string.Format(@"UPDATE LAN_CUSTOMERPLANNINGLine SET Sort={1} where customerid='{0}'and parentid='{2}' ", SqlEscape(customerid), sort + 1, SqlEscape(billid)));
                sb.Append(string.Format(@"UPDATE LAN_CUSTOMERPLANNINGLine SET Sort={1} where customerid='{0}'and parentid='{2}' ", SqlEscape(newcustomerid), sort, SqlEscape(billid)));
            }
            return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
        }
        #endregion


        #region 根据loginid获取客户列表
        /// <summary>
        /// 根据loginid获取客户列表
        /// </summary>
        /// <param name="strWhere"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetCusByLode(string strWhere, string DBName)
        {
            #region 为未排序的客户设置排序
            StringBuilder sb = new StringBuilder();
            // Reads the customers assigned to this EtypeID, which the caller passes as strWhere.
            sb.Append(@"select * from BTH_EmployeeRefCUS where EtypeID='" + SqlEscape(strWhere) + "' ");
            DataTable hasLoginTable = DBManager.SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
            if (hasLoginTable.Rows.Count > 0)
            {
                // As with plan lines, only the first row's Sort is checked; if it is empty, all of
                // the employee's customers are numbered from 1 in read order.
                if (string.IsNullOrEmpty(hasLoginTable.Rows[0]["Sort"].ToString()))
                {
                    StringBuilder sql = new StringBuilder();
                    int k = 0;
                    for (int i = 0; i < hasLoginTable.Rows.Count; i++)
                    {
                        k = k + 1;
                        sql.Append(@"update BTH_EmployeeRefCUS SET Sort='" + k + "' where CustomerID='" + SqlEscape(hasLoginTable.Rows[i]["CustomerID"].ToString()) + "' and EtypeID='" + SqlEscape(strWhere) + "' ");
                    }
                    int m = DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql.ToString());
                }
            }
            #endregion

            #region 根据loginid获取客户列表
            //根据EtypeID获取客户列表 
            StringBuilder sqll = new StringBuilder();
            // Read again after any numbering so the result is in Sort order.
            sqll.Append("select * from BTH_EmployeeRefCUS where EtypeID='" + SqlEscape(strWhere) + "' ORDER BY Sort ASC");
            #endregion

            return DBManager.SQLDBManger.getDbHelper(DBName).Query(sqll.ToString()).Tables[0];
        }
        #endregion

        #region 新增客户设置线路单据
        /// <summary>
        /// 新增客户设置线路单据
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int SaveCustomerLine(string sql, string DBName)
        {
            // Runs the caller's SQL text unchanged; building and quoting it is up to the caller.
            return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
        }
        #endregion

        #region 判断登录ID在这天是否已经存在拜访计划单
        /// <summary>
        /// 判断登录ID在这天是否已经存在拜访计划单
        /// </summary>
        /// <param name="etypeid"></param>
        /// <param name="date"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable IfExistDate(string etypeid, string date, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // An empty result means the employee has no plan on that date; the date is matched
            // exactly as text.
            sb.Append(@"select * from LAN_CUSTOMERPLANNING where EtypeID='" + SqlEscape(etypeid) + "' and Date='" + SqlEscape(date) + "'");
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }
        #endregion

        #region 根据ID获取具体客户拜访计划
        /// <summary>
        /// 根据ID获取具体客户拜访计划
        /// </summary>
        /// <param name="billid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetEmBaiCusPlanById(string billid, ref int sort, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // This first read only sets sort to the number of lines in the plan, which the caller
            // gets back by reference.
            sb.Append(@"select * from LAN_CUSTOMERPLANNINGLine where parentid='" + SqlEscape(billid) + "' order by Sort ASC");
            DataTable tbl = DBManager.SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
            sort = tbl.Rows.Count;
            StringBuilder sql = new StringBuilder();
            // The left join keeps lines whose customer has no master row; Name is null for those.
            sql.Append(@"select cp.*,cs.Name from LAN_CUSTOMERPLANNINGLine cp left join LAN_CUSTOMERMASTER as cs on cp.CustomerID=cs.BillID
                         where cp.parentid='" + SqlEscape(billid) + "' order by Sort ASC");
            tbl = DBManager.SQLDBManger.getDbHelper(DBName).Query(sql.ToString()).Tables[0];
            return tbl;
        }
        #endregion

        #region 根据轴线查询出该轴线的客户
        /// <summary>
        /// 根据轴线查询出该轴线的客户
        /// </summary>
        /// <param name="lode"></param>
        /// <param name="billid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetCustomersdByloginid(string lode, string billid, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // Returns the employee's assigned customers that are not yet on the given plan, so
            // they can be offered for adding.
            sb.Append(@"Select * from BTH_EmployeeRefCUS where EtypeID='" + SqlEscape(lode) + "' and CustomerID not in (select CustomerID from LAN_CUSTOMERPLANNINGLine where parentid='" + SqlEscape(billid) + "' ) ");
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }
        #endregion

        #region 生成guid
        /// <summary>
        /// 生成guid
        /// </summary>
        public override string GenerateId()
        {
            // Multiplies together each GUID byte plus one, which avoids a zero factor from a zero
            // byte. It then subtracts the current tick count and returns the result as decimal
            // text.
            long i = 1;
            byte[] ss = Guid.NewGuid().ToByteArray();
            for (int j = 0; j < ss.Length; j++)
            {
                byte b = ss[j];
                i *= (b + 1);
            }
            return string.Format("{0}", i - DateTime.Now.Ticks);
        }
        #endregion

        #region 根据线路获取客户列表
        /// <summary>
        /// 根据线路获取客户列表
        /// </summary>
        /// <param name="lode"></param>
        /// <param name="DBName"></param>
        public override DataTable GetLodeCusList(string lode, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // The left join to the customer master keeps assigned customers that have no master
            // record, with null name and contact fields.
            sb.Append(@"Select  a.CustomerID,c.Name,c.Address,c.LinkMan,c.Telephone  from BTH_EmployeeRefCUS as a 
                        left join LAN_CUSTOMERMASTER as c on a.CustomerID =c.BillID
                        where EtypeID='" + SqlEscape(lode) + "'");

            return DBManager.SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }
        #endregion


        #region 获取拜访计划单列表
        /// <summary>
        /// 获取拜访计划单列表
        /// </summary>
        /// <param name="begindate">开始日期</param>
        /// <param name="enddate">结束日期</param>
        /// <param name="etypeid"></param>
        /// <param name="customerid"></param>
        /// <param name="DBName">数据库名</param>
        /// <returns></returns>
        public override DataTable GetSimpleCallPlanningList(string begindate, string enddate, string etypeid, string customerid, string DBName)
        {
            // Same optional-filter pattern as GetCallPlanningList; no paging is applied here.
            StringBuilder sqlWhere = new StringBuilder();
            if (!string.IsNullOrEmpty(customerid))
            {
                sqlWhere.Append(string.Format(" and CP.CusID='{0}'", SqlEscape(customerid)));
            }
            if (!string.IsNullOrEmpty(etypeid))
            {
                sqlWhere.Append(string.Format(" and CP.EtypeID='{0}'", SqlEscape(etypeid)));
            }
            if (!string.IsNullOrEmpty(begindate))
            {
                sqlWhere.Append(string.Format(" and CP.Date>='{0}'", SqlEscape(begindate)));
            }
            if (!string.IsNullOrEmpty(enddate))
            {
                sqlWhere.Append(string.Format(" and CP.Date<='{0}'", SqlEscape(enddate)));
            }
            // The inner join drops plans whose EtypeID has no employee row; the left join leaves
            // SubType null when no subsidy type matches.
            string sql = string.Format(@"select CP.Date as DATE,CP.TrafficAllowance as Subsidy,BMone.name as SubType,CP.MealAllowance as Meal,CP.DriverFee as TaxiCost,BEmp.EmpName as NAME from LAN_CUSTOMERPLANNING as CP inner join btd_Employee as BEmp on CP.EtypeID=BEmp.BillerID
left join BTH_SUBSIDYTYPE as BMone on BMone.BillerID=CP.BTW_SUBSIDYTYPE where 1=1{0}", sqlWhere);
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }
        #endregion

        #region 获取所有的计划单
        /// <summary>
        /// 获取所有的计划单
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetSimpleCallPlannings(string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // Same columns and joins as GetSimpleCallPlanningList, without filters.
            sb.Append(@"Select CP.Date as DATE,CP.TrafficAllowance as Subsidy,BMone.name as SubType,CP.MealAllowance as Meal,CP.DriverFee as TaxiCost,BEmp.EmpName as NAME from LAN_CUSTOMERPLANNING as CP inner join btd_Employee as BEmp on CP.EtypeID=BEmp.BillerID
left join BTH_SUBSIDYTYPE as BMone on BMone.BillerID=CP.BTW_SUBSIDYTYPE");
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }
        #endregion

        #region 删除拜访计划单
        /// <summary>
        /// 删除拜访计划单
        /// </summary>
        /// <param name="billid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int DelSimpleCallPlanning(string billid, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // The simple-plan rows are keyed by chsimpleID and the header by BillID, and both are
            // matched to the same billid.
            sb.Append(string.Format(@"Delete from LAN_SimpleCallPlan where chsimpleID='{0}' ", SqlEscape(billid)));
            sb.Append(string.Format(@"Delete from LAN_CUSTOMERPLANNING where BillID='{0}' ", SqlEscape(billid)));
            return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
        }
        #endregion


        #region 获取拜访计划单明细
        /// <summary>
        /// 获取拜访计划单明细
        /// </summary>
        /// <param name="billid"></param>
        /// <param name="DBName">数据库名</param>
        /// <returns></returns>
        public override DataTable GetSimpleCallPlanningDetailList(string billid, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // Time and chlastest_time are built as hour:minute and hour:minute:second text without
            // zero padding (e.g. "9:5"). TIMEOFVISIT is the minute difference between these two
            // clock times, so the date part is ignored. There is one row per schedule entry of the
            // plan.
            sb.Append(string.Format(@"select T.CustomerName,T.Address,T.ContactMan,T.Phone,T.Time,T.CallContent,T.EmpName as EtypeID, T.DEPARTMENT,datediff(MINUTE,T.Time,chlastest_time) as TIMEOFVISIT  from(
select CP.CustomerName,CP.linkman as ContactMan,CP.Phone,CP.Address,CP.Visitingcontents as CallContent,convert(varchar(100),DATEPART(HOUR,CP.fToDate))+':'+convert(varchar(100),DATEPART(MINUTE,CP.fToDate)) as Time,BEmp.EmpName,(select top 1 dept_name from btd_department where ebp_code=bemp.DeptID) as DEPARTMENT,EndTime,convert(varchar(100),DATEPART(HOUR,CS.chlastest_time))+':'+convert(varchar(100),DATEPART(MINUTE,CS.chlastest_time))+':'+convert(varchar(100),DATEPART(SECOND,CS.chlastest_time)) as chlastest_time from lan_simplecallplanschedule as Cs inner join lan_simplecallplan
as CP on CS.chsimpleID=CP.chsimpleID inner join btd_Employee as BEmp on CP.chetypeid=BEmp.BillerID where CP.chsimpleID='{0}')T ", SqlEscape(billid)));
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }
        #endregion

        #region 按Billid获取计划表子表(编辑/新建多条子表拜访计划单)
        /// <summary>
        /// 按Billid获取计划表子表(编辑/新建多条子表拜访计划单)
        /// </summary>
        /// <param name="billid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetNewSimpleCallPlanningList(string billid, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // Returns the schedule rows of one simple plan in the order the database gives, with
            // no sort.
            sb.Append(string.Format(@"select * from LAN_SimpleCallPlanSchedule where chsimpleID='{0}'", SqlEscape(billid)));
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }
        #endregion

        #region 删除单子
        /// <summary>
        /// 删除单子
        /// </summary>
        /// <param name="billid"></param>
        /// <param name="customerid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int DelNewSimpleCallPlanning(string billid, string customerid, string num, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // Same delete, re-sort and empty-header removal as DelCallPlanningCustomer, working on
            // the same line tables.
            sb.Append(string.Format(@"Delete from LAN_CUSTOMERPLANNINGLine where parentid ='{0}' and CustomerID ='{1}' and Sort ='{2}'", SqlEscape(billid), SqlEscape(customerid), SqlEscape(num)));
            int i = DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
            if (i > 0)
            {
                StringBuilder sql = new StringBuilder();
                sql.Append(string.Format(@"update LAN_CUSTOMERPLANNINGLine set Sort=Sort-1 where parentid ='{0}' and Sort >convert(int,'{1}') ", SqlEscape(billid), SqlEscape(num)));
                sql.Append(string.Format(@"select * from LAN_CUSTOMERPLANNINGLine where parentid ='{0}'", SqlEscape(billid)));
                DataTable tbll = DBManager.SQLDBManger.getDbHelper(DBName).Query(sql.ToString()).Tables[0];

                if (tbll.Rows.Count <= 0)
                {
                    StringBuilder slq = new StringBuilder();
                    slq.Append(string.Format(@"Delete from LAN_CUSTOMERPLANNING where billid='{0}' ", SqlEscape(billid)));
                    DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(slq.ToString());
                }
            }
            // Unlike DelCallPlanningCustomer, this returns the count from the line delete even
            // when the header is removed too.
            return i;
        }
        #endregion

        #region 转义SQL字符串
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlEscape(string value)
        {
            // Doubles each single quote so the value stays inside its quoted SQL literal: a'b
            // becomes a''b. Null is returned as null, which string.Format writes as an empty
            // string.
            return value == null ? null : value.Replace("'", "''");
        }
        #endregion

    }
}
