/*
 * Stores and reads customer visit plans in SQL Server: a header row in SphdCusTom (or
 * SphdCusTomSimple for the sign-in plans) keyed by spid, and one SphdCusTomSub row per customer
 * whose discount or sort column holds that customer's position on the route. Each method builds
 * SQL text by string concatenation, most after passing their string arguments through
 * EscapeSqlLiteral, and runs it on the helper that DBManager.SQLDBManger.getDbHelper returns for
 * DBName. GetCusByLode and GetNewCallPlanningList number customers when no position is stored yet.
 * UpOrDown swaps two neighbouring positions. The per-customer delete methods close the gap left
 * behind and drop the plan header once no customers remain.
 */
using System;
using System.Text;
using System.Data;
using DBUtility;
namespace DBUtility.WEBEditionName
{
    public partial class SyraNixV81 : BaseWEBEditionName
    {
        #region 顾客拜访计划

        /// <summary>
        /// 删除拜访计划
        /// </summary>
        /// <param name="billid"></param>
        /// <returns></returns>
        public override int DelCallPlanning(string billid, string DBName)
        {
            billid = EscapeSqlLiteral(billid);
            StringBuilder sb = new StringBuilder();
            // Header and customer rows are removed in one batch sent as a single call, so they go
            // together in one round trip.
            sb.Append("delete from SphdCusTom where spid='"+ billid +"';");
            sb.Append("delete from SphdCusTomSub where spid='" + billid + "';");
            return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
        }
        /// <summary>
        /// 获取拜访计划表中的详细信息
        /// </summary>
        /// <param name="page"></param>
        /// <param name="pagesize"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public override DataTable GetCallPlanningDetailList(int page, int pagesize, ref int count, string loginid, string date, string DBName)
        {
            loginid = EscapeSqlLiteral(loginid);
            date = EscapeSqlLiteral(date);
            // Style 120 gives "yyyy-mm-dd hh:mi:ss", and VARCHAR(10) keeps only the date, so date
            // must be passed in yyyy-mm-dd form to match.
            string sql = string.Format(@"select count(*) as c from SphdCusTom where [lodeid]='{0}' and  CONVERT(VARCHAR(10),[sdt],120)='{1}'", loginid, date);
            // count is the plan total for this user and day, returned through the ref argument so
            // the caller can size its pager.
            count = Convert.ToInt32(DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(sql));
             StringBuilder sb = new StringBuilder();
             // The paging skips the first page rows by discount order and takes the next pagesize
             // rows, so page counts rows, not pages: page=20, pagesize=10 returns rows 21 to 30.
             // linktel comes from the plan's lx=0 sub row.
             sb.Append(string.Format(@"select top {0} ctm.*,(select linktel from SphdCusTomSub where lx=0 and spid=ctm.spid ) as linktel from SphdCusTom ctm where CONVERT(VARCHAR(10),ctm.[sdt],120)='{1}' and ctm.lodeid='{2}' and ctm.spid not in (select top {3} spid from SphdCusTom where CONVERT(VARCHAR(10),[sdt],120)='{4}' and lodeid='{5}' order by [discount]) order by ctm.[discount]", pagesize, date, loginid, page, date, loginid));
             return DBManager.SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }
        /// <summary>
        /// 获得发货路线中的发货顾客
        /// </summary>
        /// <returns></returns>
        public override DataTable GetNewCallPlanningList(string Billid, ref string etypeid, ref string date, string DBName)
        {
            Billid = EscapeSqlLiteral(Billid);
            StringBuilder sb = new StringBuilder();
            // Lists the distinct customers on plan Billid, joined to their sale mode name.
            sb.Append("select distinct cus.*,lode.name as salemode from SphdCusTomSub sub inner join customers as cus on sub.customerid=cus.customerid left join salemode as lode on cus.salemodeid=lode.salemodeid where sub.spid='"+Billid+"'");
            DataTable dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
            if (dt.Rows.Count>0)
            {
                // Only the first row's discount is tested, and it is read from the customers
                // columns; if it is set, no row is renumbered.
                if (string.IsNullOrEmpty(dt.Rows[0]["discount"].ToString()))
                {
                    // i is incremented before use, so positions start at 2: three customers get
                    // discount 2, 3 and 4.
                    int i = 1;
                    for (int c = 0; c < dt.Rows.Count; c++)
                    {
                        i++;
                        // sb still holds the select text from above, so the updates are appended
                        // after it in the same batch.
                        sb.Append("update SphdCusTomSub set discount=" + i + " where spid='" + Billid + "' and customerid='" + dt.Rows[c]["customerid"].ToString() + "';");
                    }
                }
            }

            // Runs even when no update was appended, in which case the batch holds only the
            // select.
            int b = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());


            StringBuilder sb1 = new StringBuilder();
            // The final list comes from the sub rows ordered by their discount, so positions
            // written above take effect here.
            sb1.Append("select distinct * from SphdCusTomSub sub inner join customers cus on sub.customerid=cus.customerid  where sub.spid='" + Billid + "' order by sub.discount");

            StringBuilder sb2 = new StringBuilder();
            sb2.Append(string.Format(@"select * from SphdCusTom where spid='{0}'", Billid));
            // Reads the plan header to fill the ref outputs.
            DataTable st = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sb2.ToString()).Tables[0];
            if (st.Rows.Count > 0)
            {
                // etypeid and date are only overwritten when a header exists; otherwise the
                // caller's values stay as passed.
                etypeid = st.Rows[0]["lodeid"].ToString();
                date = st.Rows[0]["sdt"].ToString();
            }

            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sb1.ToString()).Tables[0]; ;
        }
        /// <summary>
        /// 删除订货路线
        /// </summary>
        /// <param name="billid"></param>
        /// <param name="customerid"></param>
        /// <returns></returns>
        public override int DelCallPlanningCustomer(string billid, string customerid, string num, string DBName)
        {
            billid = EscapeSqlLiteral(billid);
            customerid = EscapeSqlLiteral(customerid);
            num = EscapeSqlLiteral(num);
            StringBuilder sb = new StringBuilder();
            // Removes the one sub row at position num for this customer; discount is compared as a
            // quoted literal.
            sb.Append("delete from SphdCusTomSub where spid='" + billid + "' and customerid='" + customerid + "' and discount='"+ num +"';");
            int a = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
            // A positive result from the delete is taken to mean a row went, and only then are
            // later positions shifted.
            if (a > 0)
            {
                StringBuilder sb1 = new StringBuilder();
                // Every customer after the removed one moves up a place: with positions 1 to 5,
                // deleting 3 turns 4 and 5 into 3 and 4.
                sb1.Append("update SphdCusTomSub set discount=discount-1 where spid='" + billid + "' and discount>'" + num + "';");
                sb1.Append("select distinct cus.*,lode.name as salemode from SphdCusTomSub sub inner join customers as cus on sub.customerid=cus.customerid left join salemode as lode on cus.salemodeid=lode.salemodeid where sub.spid='" + billid + "' ");
                // The batch runs the update and then the select; the select's result set is what
                // Tables[0] holds.
                DataTable dt2 = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sb1.ToString()).Tables[0];
                // No customers left on the plan, so the header row is deleted as well.
                if (!(dt2.Rows.Count > 0))
                {
                    StringBuilder sb2 = new StringBuilder();
                    sb2.Append("delete from SphdCusTom where spid='" + billid + "' ");
                    // From here a holds the result of the header delete instead of the sub-row
                    // delete.
                    a = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb2.ToString());
                }
            }
            return a;
        }
        /// <summary>
        /// 排序拜访计划中的顾客
        /// </summary>
        /// <param name="billid"></param>
        /// <param name="sort"></param>
        /// <param name="customerid"></param>
        /// <param name="newcustomerid"></param>
        /// <param name="operation"></param>
        /// <returns></returns>
        public override int UpOrDown(string billid, int sort, string customerid, string newcustomerid, string operation, string DBName)
        {
            billid = EscapeSqlLiteral(billid);
            customerid = EscapeSqlLiteral(customerid);
            newcustomerid = EscapeSqlLiteral(newcustomerid);
            StringBuilder sb = new StringBuilder();
            // operation must be exactly "up" or "down"; any other value leaves the batch empty.
            if (operation == "up")
            {
                // Swaps with the neighbour above: for sort=3 the moved customer becomes 2 and
                // newcustomerid takes 3.
                sb.Append(string.Format("update SphdCusTomSub set DISCOUNT='{1}' where customerid='{0}' and spid='{2}'", customerid, sort - 1, billid));
                sb.Append(string.Format("update SphdCusTomSub set DISCOUNT='{1}' where customerid='{0}' and spid='{2}'", newcustomerid, sort, billid));
            }
            else if (operation == "down")
            {
                // Swaps with the neighbour below: for sort=3 the moved customer becomes 4 and
                // newcustomerid takes 3.
                sb.Append(string.Format("update SphdCusTomSub set DISCOUNT='{1}' where customerid='{0}' and spid='{2}'", customerid, sort + 1, billid));
                sb.Append(string.Format("update SphdCusTomSub set DISCOUNT='{1}' where customerid='{0}' and spid='{2}'", newcustomerid, sort, billid));
            }
            // Both updates go out as one batch of two statements.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
        }
        /// <summary>
        /// 根据条件获取线路顾客
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public override DataTable GetCusByLode(string strWhere, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // strWhere is spliced in raw after "where 1=1" and again after the update's customerid
            // test, so it is expected to start with an "and" clause. spdays falls back to 2 when
            // the sale mode has no saplan row.
            sb.Append("select distinct cus.*,lode.name as salemode,isnull((select top 1 spdays from saplan where SALEMODEID=cus.SALEMODEID),2) as spdays from customers cus left join salemode lode on cus.salemodeid=lode.salemodeid where 1=1 " + strWhere + " order by cus.displayorder");
            DataTable dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
            if (dt.Rows.Count > 0)
            {
                StringBuilder sb1 = new StringBuilder();
                // Numbering happens only when the first row's discount is empty; a set value on
                // that row leaves all rows as they are.
                if (string.IsNullOrEmpty(dt.Rows[0]["discount"].ToString()))
                {
                    // Positions follow the displayorder sort of the first query, starting at 1:
                    // three customers get 1, 2 and 3.
                    int i = 0;
                    for (int c = 0; c < dt.Rows.Count; c++)
                    {
                        i++;
                        sb1.Append("update CUSTOMERS set discount=" + i + " where customerid='" + dt.Rows[c]["customerid"].ToString() + "' " + strWhere + ";");
                    }
                    int b = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb1.ToString());
                }
            }
            StringBuilder sb2 = new StringBuilder();
            // Re-reads the same customers, now ordered by the discount values that may have just
            // been written.
            sb2.Append("select distinct cus.*,lode.name as salemode,isnull((select top 1 spdays from saplan where SALEMODEID=cus.SALEMODEID),2) as spdays from customers cus left join salemode lode on cus.salemodeid=lode.salemodeid where 1=1  " + strWhere + " order by cus.discount");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sb2.ToString()).Tables[0];
        }
        /// <summary>
        /// 保存线路客户
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public override int SaveCustomerLine(string sql, string DBName)
        {
            // The caller's SQL is run exactly as given, and the helper's result is returned.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
        }
        /// <summary>
        /// 判断当前日期是否已经存在发货计划
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public override DataTable IfExistDate(string etypeid, string date, string DBName)
        {
            etypeid = EscapeSqlLiteral(etypeid);
            date = EscapeSqlLiteral(date);
            StringBuilder sb = new StringBuilder();
            // Returns every plan header for this employee on that yyyy-mm-dd day; the caller
            // decides from an empty or non-empty table.
            sb.Append("select * from SphdCusTom where lodeid='" + etypeid + "' and convert(varchar(10), sdt, 120)='" + date + "'");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }

        /// <summary>
        /// 获取二次拜访计划的信息
        /// </summary>
        /// <param name="billid"></param>
        /// <param name="sort"></param>
        /// <returns></returns>
        public override DataTable GetEmBaiCusPlanById(string billid, ref int sort, string DBName)
        {
            billid = EscapeSqlLiteral(billid);
            StringBuilder sb1 = new StringBuilder();
            // First query is used only for its row count.
            sb1.Append("select distinct cus.*,lode.name as salemode from SphdCusTomSub sub inner join customers as cus on sub.customerid=cus.customerid left join salemode as lode on cus.salemodeid=lode.salemodeid where sub.spid='" + billid + "' order by discount");
            DataTable dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sb1.ToString()).Tables[0];
            // sort returns through ref the number of distinct customers on the plan.
            sort = dt.Rows.Count;

            StringBuilder sb = new StringBuilder();
            // dt is replaced by the plan header joined to the employee table twice, once for
            // moblieid and once for lodeid; this is what the caller gets.
            sb.Append("select  * from SphdCusTom ctm left join emloyee moblier on ctm.moblieid=moblier.emloyeeid left join emloyee emp on ctm.lodeid=emp.emloyeeid where ctm.spid='" + billid + "' order by discount");
            dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
            return dt;
        }
        /// <summary>
        /// 根据登录人获取顾客
        /// </summary>
        /// <param name="lode"></param>
        /// <returns></returns>
        public override DataTable GetCustomersdByloginid(string lode, string billid, string DBName)
        {
            lode = EscapeSqlLiteral(lode);
            billid = EscapeSqlLiteral(billid);
            StringBuilder sb = new StringBuilder();
            // All customers of employee lode are listed; the left join fills linkman and linktel
            // only for those already on plan billid, the others get nulls.
            sb.Append("select distinct cus.*,SubCustomer.linkman,SubCustomer.linktel,sam.name as saname,lode.name as lodename from (select * from customers where etypeid='" + lode + "') cus left join emloyee lode on cus.etypeid=lode.emloyeeid left join emloyee sam on cus.stafferid=sam.emloyeeid left join SphdCusTomSub SubCustomer on  cus.customerid=SubCustomer.customerid and spid='" + billid + "' order by discount desc");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }
        /// <summary>
        /// 生成主键
        /// </summary>
        /// <returns></returns>
        public override string GenerateId()
        {

            long i = 1;
            // Multiplies (byte + 1) over the 16 GUID bytes; in C#'s default unchecked context the
            // product wraps around instead of throwing.
            foreach (byte b in Guid.NewGuid().ToByteArray())
                i *= b + 1;
            // Subtracting the current tick count and formatting as lowercase hex gives the key; a
            // negative difference prints as its 16-digit two's-complement form.
            return string.Format("{0:x}", i - DateTime.Now.Ticks);
        }
        /// <summary>
        /// 根据线路获取顾客列表
        /// </summary>
        /// <param name="lode"></param>
        /// <returns></returns>
        public override DataTable GetLodeCusList(string lode, string DBName)
        {
            lode = EscapeSqlLiteral(lode);
            // Distinct customers found on any plan whose lodeid is lode, across all dates.
            string sql = "select distinct SphdCusTom.lodeid as etypeid,cus.customerid,cus.name,cus.linkman,linktel from SphdCusTom inner join SphdCusTomSub on SphdCusTom.spid=SphdCusTomSub.spid inner join customers cus on SphdCusTomSub.customerid=cus.customerid where SphdCusTom.lodeid='" + lode + "' ";
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }
        #region 签到
        /// <summary>
        /// 获取拜访计划列表
        /// </summary>
        /// <returns></returns>
        public override DataTable GetSimpleCallPlanningList(string begindate, string enddate, string etypeid, string customerid, string DBName)
        {
            begindate = EscapeSqlLiteral(begindate);
            enddate = EscapeSqlLiteral(enddate);
            etypeid = EscapeSqlLiteral(etypeid);
            customerid = EscapeSqlLiteral(customerid);
            string where = string.Empty;
            // Arguments are escaped before this emptiness test, and each non-empty filter adds one
            // "and" clause.
            if (!string.IsNullOrEmpty(customerid))
            {
                where = string.Format(" and CUSTOMERID='{0}'", customerid);
            }

            if (!string.IsNullOrEmpty(etypeid))
            {
                where += string.Format(" and etypeid='{0}'", etypeid);
            }
            // Start and end dates compare as yyyy-mm-dd strings, which sort in date order, so a
            // plan is kept only when scdt is on or after begindate.
            if (!string.IsNullOrEmpty(begindate))
            {
                where += string.Format(" and CONVERT(varchar(10), scdt, 120)>='{0}'", begindate);
            }
            // Likewise ecdt must be on or before enddate, so with both filters only plans lying
            // wholly inside the range match.
            if (!string.IsNullOrEmpty(enddate))
            {
                where += string.Format(" and CONVERT(varchar(10), ecdt, 120)<='{0}'", enddate);
            }
            // Only rows with states=1 are listed, ordered by sdt.
            string sql = string.Format(@"select * from SphdCusTomSimple where 1=1{0} and states=1 ORDER by sdt", where);
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// 获取拜访计划列表
        /// </summary>
        /// <returns></returns>
        public override DataTable GetSimpleCallPlannings(string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // Lists plans with states=0; a plan with several o_plan rows sharing its relateno
            // appears once per row.
            sb.Append("select ctm.*,plan.QD,plan.remark,emp.name as username from SphdCusTomSimple ctm left join o_plan plan on ctm.spid=plan.relateno left join emloyee emp on ctm.etypeid=emp.emloyeeid where ctm.states=0 order by ctm.sdt");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }
        /// <summary>
        /// 删除拜访计划
        /// </summary>
        /// <param name="billid"></param>
        /// <returns></returns>
        public override int DelSimpleCallPlanning(string billid, string DBName)
        {
            billid = EscapeSqlLiteral(billid);
            StringBuilder sb = new StringBuilder();
            // Deletes the simple plan header and the o_plan rows tied to it by relateno;
            // SphdCusTomSub rows for this spid are left in place.
            sb.Append("delete from SphdCusTomSimple where spid='" + billid + "';delete from o_plan where relateno='" + billid + "' ");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
        }
        /// <summary>
        /// 获取简易拜访计划表中的详细信息
        /// </summary>
        /// <param name="billid"></param>
        /// <returns></returns>
        public override DataTable GetSimpleCallPlanningDetailList(string billid, string DBName)
        {
            billid = EscapeSqlLiteral(billid);
            StringBuilder sb = new StringBuilder();
            // Same join as GetSimpleCallPlannings, limited to one spid.
            sb.Append("select ctm.*,plan.QD,plan.remark,emp.name as username from SphdCusTomSimple ctm left join o_plan plan on ctm.spid=plan.relateno left join emloyee emp on ctm.etypeid=emp.emloyeeid where ctm.states=0 and ctm.spid='" + billid + "' order by ctm.sdt");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }
        /// <summary>
        /// 获得发货路线中的发货顾客
        /// </summary>
        /// <returns></returns>
        public override DataTable GetNewSimpleCallPlanningList(string billid, string DBName)
        {
            billid = EscapeSqlLiteral(billid);
            StringBuilder sb = new StringBuilder();
            // Province is joined four times to resolve province, city, county and town names; rows
            // follow the sub table's sort column.
            sb.Append("select distinct cus.*,lode.name as salemode,pr1.NAME as PROVINCENAME,pr2.NAME as CITYNAME,pr3.NAME as COUNTYNAME,pr4.NAME AS TOWNNAME,sub.sort from SphdCUSTOMSub sub inner join customers as cus on sub.customerid=cus.customerid left join salemode as lode on cus.salemodeid=lode.salemodeid left join Province pr1 on cus.PROVINCEID= pr1.id left join Province pr2 on cus.CITYID=pr2.id left join Province pr3 on cus.COUNTYID=pr3.id left join Province pr4 on cus.TOWNID=pr4.id where sub.spid='" + billid + "' order by sub.sort");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }
        /// <summary>
        /// 删除拜访计划
        /// </summary>
        /// <param name="billid"></param>
        /// <param name="customerid"></param>
        /// <returns></returns>
        public override int DelNewSimpleCallPlanning(string billid, string customerid, string num, string DBName)
        {
            billid = EscapeSqlLiteral(billid);
            customerid = EscapeSqlLiteral(customerid);
            num = EscapeSqlLiteral(num);
            StringBuilder sb = new StringBuilder();
            // Mirrors DelCallPlanningCustomer, but positions live in the sort column and the
            // header in SphdCusTomSimple.
            sb.Append("delete from SphdCusTomSub where spid='" + billid + "' and customerid='" + customerid + "' and sort='" + num + "';");
            int a = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
            if (a > 0)
            {
                StringBuilder sb1 = new StringBuilder();
                // Later customers shift up one place: removing sort 2 of 4 turns 3 and 4 into 2
                // and 3.
                sb1.Append("update SphdCusTomSub set sort=sort-1 where spid='" + billid + "' and sort>'"+num+"';");
                sb1.Append("select distinct cus.*,lode.name as salemode from SphdCusTomSub sub inner join customers as cus on sub.customerid=cus.customerid left join salemode as lode on cus.salemodeid=lode.salemodeid where sub.spid='" + billid + "' ");
                DataTable dt2 = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sb1.ToString()).Tables[0];
                // The last customer is gone, so the simple plan header is removed too.
                if (!(dt2.Rows.Count > 0))
                {
                    StringBuilder sb2 = new StringBuilder();
                    sb2.Append("delete from SphdCusTomSimple where spid='" + billid + "' ");
                    int st = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb2.ToString());
                }
            }

            // Unlike DelCallPlanningCustomer, the result is always that of the sub-row delete,
            // even when the header is also removed.
            return a;
        }
        /// <summary>
        /// 根据线路查询顾客
        /// </summary>
        /// <param name="where"></param>
        /// <param name="billid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetLodeCusListByLodeid(string where, string billid, string DBName)
        {
            billid = EscapeSqlLiteral(billid);
            StringBuilder sb1 = new StringBuilder();

            // Lists customers matching the caller's raw where clause that are not yet on plan
            // billid, with a fixed sort of 0 and ordered by customer DISCOUNT.
            sb1.Append("select cus.*,lode.name as salename,pr1.NAME as PROVINCENAME,pr2.NAME as CITYNAME,pr3.NAME as COUNTYNAME,pr4.NAME AS TOWNNAME,0 as sort from customers cus left join emloyee lode on cus.etypeid=lode.emloyeeid left join Province pr1 on cus.PROVINCEID= pr1.id left join Province pr2 on cus.CITYID=pr2.id left join Province pr3 on cus.COUNTYID=pr3.id left join Province pr4 on cus.TOWNID=pr4.id where 1=1 " + where + " and cus.customerid not in (select customerid from SphdCUSTOMSub where spid='" + billid + "') order by cus.DISCOUNT");

            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sb1.ToString()).Tables[0];
        }
        #endregion

        #endregion
    }
}
