/*
 * Builds T-SQL text and runs it through the helper that SQLDBManger.getDbHelper returns for
 * DBName. It covers call plans, which are CallPlanning header rows, each with one
 * CallPlanningdetail row per customer, and the BaiYong_TongJi_Day375 and BaiYong_Lishi_Day375
 * pair. Caller strings are spliced into quoted literals after EscapeSqlLiteral, while integers
 * such as page and sort are concatenated directly. Paged readers first run a count query and then
 * a row_number window over the same filter. Several methods keep CallPlanningdetail.sort as a
 * 1-based visiting order: removal shifts later rows down, UpOrDown swaps two neighbours, and two
 * readers fill an empty sort on first read.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using DBUtility.DBManager;
namespace DBUtility.WEBEditionName
{
    public partial class ERPV3DravoZo90 : BaseWEBEditionName
    {
        /// <summary>
        /// Pages call-plan headers for active plans. page is a row offset, not a page number:
        /// page=20 and pagesize=10 select window rows 21 to 30, numbered by plan ID descending.
        /// count is set from a separate distinct-ID query, so it reflects every match and not just
        /// the returned slice.
        /// </summary>
        public override DataTable GetCallPlanningList(int page, int pagesize, ref int count, string loginid, string date, string endDate, string DBName)
        {
            StringBuilder strslect = new StringBuilder();
            // Each fragment starts with "and " so it can follow the fixed where clause. The same
            // strslect goes into both the count query and the page query, so both see identical
            // filters.
            if (!string.IsNullOrEmpty(loginid))
            {
                strslect.Append("and a.employeecode='" + EscapeSqlLiteral(loginid) + "' ");
            }
            if (!string.IsNullOrEmpty(date))
            {
                // datediff(mi, begintime, date) <= 0 means begintime is at or after date, compared
                // to the minute. That makes date an inclusive lower bound.
                strslect.Append("and datediff(mi,begintime,'" + EscapeSqlLiteral(date) + "')<=0 ");
            }
            if (!string.IsNullOrEmpty(endDate))
            {
                // The mirror test makes endDate an inclusive upper bound on begintime.
                strslect.Append("and datediff(mi,begintime,'" + EscapeSqlLiteral(endDate) + "')>=0 ");
            }
            string strSql1 = string.Format(@"select count(1) from (select DISTINCT a.CallPlanningID as ID from CallPlanning a,empdetail b
	 where a.isactive='Y' and b.EID=a.EID {0} ) t", strslect);
            // GetFirstCell's value is parsed as an int, so a null or non-numeric first cell throws
            // here, before the page query runs.
            count = int.Parse(SQLDBManger.getDbHelper(DBName).GetFirstCell(strSql1).ToString());
            StringBuilder strSql = new StringBuilder();
            strSql.Append(@"select * from (
                    select row_number() over(order by ID desc) as id,* from 
                    (select  distinct a.CallPlanningID as ID,a.employeecode,a.begintime,a.endtime,a.lon,a.lat,eid from CallPlanning a,empdetail b
	 where a.isactive='Y' and b.EID=a.EID " + strslect + @" ) i )
                    as temp where Id between " + (page + 1) + " and " + (page + pagesize) + @"
                    order by id");
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
        /// <summary>
        /// 获取所有拜访计划
        /// </summary>
        /// <returns></returns>
        public override DataTable GetAllCallPlanningList(string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Table names are qualified with the RALVILIX_TELRITIX database, so they do not depend
            // on the default database of the connection chosen by DBName. The where clause on
            // b.isactive drops detail rows whose header is missing or inactive, even though the
            // join is a left join.
            strSql.Append(@"SELECT distinct [customerid]
      ,[CallPlanningID]
      ,[begintime]
      ,[endtime]
                  ,a.[sort]
      FROM [RALVILIX_TELRITIX].[dbo].[CallPlanningdetail] a left join  [RALVILIX_TELRITIX].[dbo].[CallPlanning] b on a.[CallPlanningID]=b.[ID] where b.[isactive]='Y'");
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
        /// <summary>
        /// Sends both statements as one batch. It deletes the header whose id equals billid and
        /// lowers the sort of every detail row of that plan with sort &gt;= 1 by one. The detail
        /// rows themselves are not deleted.
        /// </summary>
        public override int DelCallPlanning(string billid, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" delete from CallPlanning where [id]='" + EscapeSqlLiteral(billid) + "' ");
            strSql.Append(" update CallPlanningdetail set sort=sort-1 where [CallPlanningID]='" + EscapeSqlLiteral(billid) + "' and sort>=1 ");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }
        /// <summary>
        /// Pages the detail rows of active plans for one employee. Unlike GetCallPlanningList,
        /// loginid and date are always applied, even when empty. datediff(mi, b.begintime, date)
        /// &gt;= 0 keeps plans that begin at or before date. page and pagesize give rows page+1
        /// through page+pagesize, ordered by CallPlanningID descending.
        /// </summary>
        public override DataTable GetCallPlanningDetailList(int page, int pagesize, ref int count, string loginid, string date, string DBName)
        {
            string strSql1 = string.Format(@"select count(1) from (select a.customerid,a.CallPlanningID,a.begintime,a.endtime,a.sort
                                     from CallPlanningdetail a left join CallPlanning b on a.CallPlanningID=b.id 
                                     where b.isactive='Y' and b.employeecode='{0}' and datediff(mi,b.begintime,'{1}')>=0 ) t", EscapeSqlLiteral(loginid), EscapeSqlLiteral(date));
            count = int.Parse(SQLDBManger.getDbHelper(DBName).GetFirstCell(strSql1).ToString());
            StringBuilder strSql = new StringBuilder();
            strSql.Append(string.Format(@"select * from (
                                select row_number() over(order by CallPlanningID desc) as id,* from 
                                (select a.customerid,a.CallPlanningID,a.begintime,a.endtime,a.sort
                                     from CallPlanningdetail a left join CallPlanning b on a.CallPlanningID=b.id 
                                     where b.isactive='Y' and b.employeecode='{0}' and datediff(mi,b.begintime,'{1}')>=0 ) i
                                     ) as temp where Id between {2} and {3} order by id", EscapeSqlLiteral(loginid), EscapeSqlLiteral(date), page+1, page+pagesize));
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }


        /// <summary>
        /// 获取拜访计划对应客户-新的
        /// </summary>
        public override DataTable GetNewCallPlanningList(string Billid, ref string etypeid, ref string date, string DBName)
        {
            // Reads every detail row of the plan, whatever its isactive value. These rows are used
            // only to decide whether sort needs filling.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select * from CallPlanningdetail where CallPlanningID='" + EscapeSqlLiteral(Billid) + "' ");
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
            if (dt.Rows.Count > 0)
            {
                // Only the first row's sort is checked. An empty ToString() there, which covers a
                // DB null, is taken to mean the plan was never numbered.
                if (string.IsNullOrEmpty(dt.Rows[0]["sort"].ToString()))
                {
                    // n is incremented before use, so numbering starts at 2: three rows get sorts
                    // 2, 3 and 4, matched by customerid.
                    int n = 1;
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        n++;
                        strSql.Append("update CallPlanningdetail set sort=" + n + " where CallPlanningID='" + EscapeSqlLiteral(Billid) + "' and customerid='" + EscapeSqlLiteral(dt.Rows[i]["customerid"].ToString()) + "' ");
                    }
                }
            }
            int c = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
            strSql = new StringBuilder();
            // Built only after the renumbering batch has run, so the returned rows carry the
            // updated sort. Customers join by customerid. BaiMing_And_BlackMing contributes
            // sortorder only where its BeginYY falls in the same minute as the detail's begintime.
            // isnew defaults to 0 when null.
            strSql.Append(@"select ID,b.Customerid,CustomerName,CustomerAddress,a.sort as [index],MapX,MapY,baiyongren,phone,lianxiren,a.begintime,endtime,c.sortorder as charmethodid,b.remark,ISNULL(isnew,0) isnew from CallPlanningdetail a left join BaiMing_And_BlackMing c on a.customerid=c.customerid and datediff(mi,c.BeginYY,a.begintime)=0 ,customers b
                                where a.customerid=b.customerid and a.CallPlanningID='" + EscapeSqlLiteral(Billid) + @"' order by sort");
            StringBuilder strSql1 = new StringBuilder();
            strSql1.Append(@"select eid,begintime from CallPlanning where id='"+EscapeSqlLiteral(Billid)+"'");
            DataTable dt1 = SQLDBManger.getDbHelper(DBName).Query(strSql1.ToString()).Tables[0];
            // etypeid and date are returned through ref from the plan header. They keep the
            // caller's values when no header with that id exists.
            if (dt1.Rows.Count > 0)
            {
                etypeid = dt1.Rows[0]["eid"].ToString();
                date = dt1.Rows[0]["begintime"].ToString();
            }
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
        /// <summary>
        /// 从拜访计划明细里删除客户
        /// </summary>
        /// <param name="billid"></param>
        /// <param name="customerid"></param>
        /// <param name="num"></param>
        /// <returns></returns>
        public override int DelCallPlanningCustomer(string billid, string customerid, string num, string DBName)
        {
            // Soft-deletes one customer from a plan by setting isactive to 'N' on the row matching
            // billid, customerid and num as its sort. It then closes the gap in the order. For
            // example, with active sorts 1 to 4, removing sort 2 turns 3 and 4 into 2 and 3.
            StringBuilder strSql = new StringBuilder();
            strSql.Append(@"UPDATE [RALVILIX_TELRITIX].[dbo].[CallPlanningdetail]
   SET [isactive] = 'N'
      WHERE CallPlanningID='" + EscapeSqlLiteral(billid) + "' and customerid='" + EscapeSqlLiteral(customerid) + "' and sort='" + EscapeSqlLiteral(num) + "'");
            int Cg = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
            // The shift runs only when the soft delete touched something, so a non-matching num
            // leaves the order unchanged.
            if (Cg > 0)
            {
                StringBuilder strforCount = new StringBuilder();
                strforCount.Append("select * from CallPlanningdetail where CallPlanningID='" + EscapeSqlLiteral(billid) + "' and isactive='Y' and sort>'" + EscapeSqlLiteral(num) + "'");
                strforCount.Append(" and CallPlanningID='" + EscapeSqlLiteral(billid) + "' ");
                DataTable tb = SQLDBManger.getDbHelper(DBName).Query(strforCount.ToString()).Tables[0];
                if (tb.Rows.Count > 0)
                {
                    StringBuilder strforCount1 = new StringBuilder();
                    strforCount1.Append("update CallPlanningdetail set sort=sort-1 where CallPlanningID='" + EscapeSqlLiteral(billid) + "' and isactive='Y' and sort>'" + EscapeSqlLiteral(num) + "' ");
                    // Cg is overwritten by the shift's result, so the method returns the shift
                    // count when a shift ran and the soft-delete count otherwise.
                    Cg = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strforCount1.ToString());
                }                
            }
            return Cg;
        }
        /// <summary>
        /// 调整计划里的拜访顺序
        /// </summary>
        /// <returns></returns>
        public override int UpOrDown(string billid, int sort, string customerid, string newcustomerid, string operation, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            if (operation == "up")
            {
                strSql.Append("update CallPlanningdetail set sort=" + (sort - 1) + " where customerid='" + EscapeSqlLiteral(customerid) + "' and CallPlanningID='" + EscapeSqlLiteral(billid) + "'  and isactive='Y'");
                strSql.Append("update CallPlanningdetail set sort=" + sort + " where customerid='" + EscapeSqlLiteral(newcustomerid) + "' and CallPlanningID='" + EscapeSqlLiteral(billid) + "'  and isactive='Y'");
            }
            else if (operation == "down")
            {
                strSql.Append("update CallPlanningdetail set sort=" + (sort + 1) + " where customerid='" + EscapeSqlLiteral(customerid) + "' and CallPlanningID='" + EscapeSqlLiteral(billid) + "'  and isactive='Y'");
                strSql.Append("update CallPlanningdetail set sort=" + sort + " where customerid='" + EscapeSqlLiteral(newcustomerid) + "' and CallPlanningID='" + EscapeSqlLiteral(billid) + "'  and isactive='Y'");
            }
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }
        /// <summary>
        /// 根据lode筛选当前登录人可拜访的客户
        /// </summary>
        /// <returns></returns>
        public override DataTable GetCusByLode(string strWhere, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            #region 查找客户
            // Keeps rows whose max7371drqsj is more than a year before now. A null value is
            // replaced by the fixed literal before the comparison.
            strSql.Append("select * from dbo.GetCusByLode('" + EscapeSqlLiteral(strWhere) + "','') where  isnull(max7371drqsj,'2014-01-01')<dateadd(YEAR,-1,getdate())  ");

            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
							#endregion
            if (dt.Rows.Count > 0)
            {
                StringBuilder strSql1 = new StringBuilder();
                // Reads a "sort" column from the function result, and as in GetNewCallPlanningList
                // only the first row is checked. Here numbering starts at 1, so three rows get
                // sorts 1, 2 and 3.
                if (string.IsNullOrEmpty(dt.Rows[0]["sort"].ToString()))
                {
                    int Max = 0;
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        Max = Max + 1;
                        strSql1.Append("update CallPlanningdetail set sort=" + Max + " where customerid='" + EscapeSqlLiteral(dt.Rows[i]["customerid"].ToString()) + "' and CallPlanningID='" + EscapeSqlLiteral(strWhere) + "' ");
                    }
                    int c1 = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql1.ToString());
                }
            }
            #region 拜访计划
            StringBuilder str1 = new StringBuilder();
            // Returns one row per customer on the employee's active plans whose BeginTime falls on
            // today's date. sort is the highest active detail sort, with null counted as 0. When
            // 60rumode_1555 is 1, only customers with Is60ru = 1 are kept; otherwise every
            // customer passes.
            str1.Append(@" select * from (
SELECT  '' as ID,
        c.customerid
        ,c.customername as customername
			  ,c.address as customeraddress    
  ,c.mapx
        ,c.mapy
        ,c.tel as phone
        ,c.fax
,c.BIGDYL_916 pindex,c.Is60ru			  
        ,MAX(isnull(cdan.sort,0))  as sort  
  FROM  dbo.CallPlanning as d with(nolock),dbo.CallPlanningdetail as cdan WITH(NOLOCK),dbo.customers as c with(nolock)
  left join dbo.salesoffice sl WITH(NOLOCK) on c.salesoffice_ID=sl.SalesOfficeID
  left join dbo.Applyguids gi WITH(NOLOCK) on c.customgroupid=gi.ApplyguidsID
  left join  dbo.bdv_empinfo as emp with(nolock) on c.etypeid=emp.loginid
WHERE cdan.customerid=c.customerid and d.id=cdan.CallPlanningid
and cdan.isactive='Y' and d.isactive='Y' and d.eid=emp.eid and emp.loginid='" + EscapeSqlLiteral(strWhere) + @"' 
and  datediff (day,d.BeginTime,getdate())=0 and case when 60rumode_1555=1 then Is60ru else 1 end=1 group by c.customerid
        ,c.customername
        ,c.address
        ,c.mapx
        ,c.mapy
        ,c.tel 
        ,c.fax,c.BIGDYL_916,Is60ru) d ");
            #endregion
            DataTable dt1 = SQLDBManger.getDbHelper(DBName).Query(str1.ToString()).Tables[0];
            return dt1;
        }

        /// <summary>
        /// Runs the given statement text as is, with no escaping here, and returns ExcueNoQuery's
        /// result.
        /// </summary>
        public override int SaveCustomerLine(string sql, string DBName)
        {
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
        }

        /// <summary>
        /// 判断该人员是否已经设立计划
        /// </summary>
        /// <returns></returns>
        public override DataTable IfExistDate(string etypeid, string date, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // CONVERT style 120 renders BeginTime as yyyy-mm-dd, so date must be in exactly that
            // form to match. An empty table means the employee has no active plan that day.
            strSql.Append(@"select * from CallPlanning where employeecode='" + EscapeSqlLiteral(etypeid) + "' and CONVERT(varchar(10),BeginTime,120)='" + EscapeSqlLiteral(date) + "' and isactive='Y'");
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
        /// <summary>
        /// 获取一拜访计划详情的最大sort
        /// </summary>
        /// <param name="billid"></param>
        /// <returns></returns>
        public override DataTable GetEmBaiCusPlanById(string billid, ref int sort, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select * from CallPlanningdetail where CallPlanningID='" + EscapeSqlLiteral(billid) + "' and isactive='Y'");
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
            sort = dt.Rows.Count;
            StringBuilder strSql1 = new StringBuilder();
            strSql1.Append("select Max(sort) from CallPlanningdetail where CallPlanningID='" + EscapeSqlLiteral(billid) + "' and isactive='Y'");
            dt = SQLDBManger.getDbHelper(DBName).Query(strSql1.ToString()).Tables[0];
            return dt;
        }
        /// <summary>
        /// 根据lode 查询客户信息
        /// </summary>
        /// <returns></returns>
        public override DataTable GetCustomersdByloginid(string lode, string billid, string DBName)
        {
            StringBuilder strSql = new StringBuilder();

            // Lists active customers assigned to lode in cusCallPlanning, excluding those already
            // active in plan billid. The constant empty ID column and the column aliases match the
            // row shape of GetCusByLode's result.
            strSql.Append(@"SELECT '' as ID,c.customerid,c.customername,c.address customeraddress,c.tel phone,c.fax,c.BIGDYL_916 pindex
      ,c.mapx
      ,c.mapy
  FROM dbo.customers c 
  left join dbo.salesoffice sl on c.salesoffice_ID=sl.SalesOfficeID
  left join dbo.Applyguids gi on c.customgroupid=gi.ApplyguidsID
WHERE c.customerid in(select customerid from cusCallPlanning where lode='" + EscapeSqlLiteral(lode) + @"') and  c.isactive='Y'  and c.customerid not in(select c.customerid from dbo.CallPlanningdetail as cdan WITH(NOLOCK),dbo.customers as c with(nolock)
  left join dbo.salesoffice sl WITH(NOLOCK) on c.salesoffice_ID=sl.SalesOfficeID
  left join dbo.Applyguids gi WITH(NOLOCK) on c.customgroupid=gi.ApplyguidsID where cdan.isactive='Y' and cdan.CallPlanningID='"+EscapeSqlLiteral(billid)+@"' and c.customerid=cdan.customerid )  ");

            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];

            return dt;
        }

        /// <summary>
        /// Multiplies (byte + 1) for each of the 16 Guid bytes into a long. Every factor is at
        /// least 1, and in the default unchecked context the product wraps on overflow. The current
        /// tick count is then subtracted and the result formatted as lowercase hex. A negative
        /// result prints as its 16-digit two's-complement form.
        /// </summary>
        public override string GenerateId()
        {
            long i = 1;
            foreach (byte b in Guid.NewGuid().ToByteArray())
            {
                i *= ((int)b + 1);
            }
            return string.Format("{0:x}", i - DateTime.Now.Ticks);
        }

        public override DataTable GetLodeCusList(string lode, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Returns the raw function result for lode with an empty second argument, without the
            // date filter or the sort filling that GetCusByLode applies.
            strSql.Append("select * from dbo.GetCusByLode('" + EscapeSqlLiteral(lode) + "','')");
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        public override DataTable GetSimpleCallPlanningList(string begindate, string enddate, string etypeid, string customerid, string DBName)
        {
            // Each optional filter begins with "and" and closes its own quoted literal, so the
            // fragments can be joined without spaces. begindate is inclusive by time, and enddate
            // is inclusive to the end of its day through datediff(day).
            string strWhere = string.Empty;
            if (!string.IsNullOrEmpty(customerid))
            {
                strWhere += "and b.customerid='" + EscapeSqlLiteral(customerid) + "'";
            }
            if (!string.IsNullOrEmpty(etypeid))
            {
                strWhere += "and e.loginid='" + EscapeSqlLiteral(etypeid) + "'";
            }
            if (!string.IsNullOrEmpty(begindate))
            {
                strWhere += "and a.begintime>= '" + EscapeSqlLiteral(begindate) + "'";
            }
            if (!string.IsNullOrEmpty(enddate))
            {
                strWhere += "and 	datediff(day,a.BeginTime,'" + EscapeSqlLiteral(enddate) + "')>=0";
            }
            string strSql = "select * from BaiYong_TongJi_Day375 where isactive='Y' " + strWhere + " order by id desc";
            return SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
                    }

        public override DataTable GetSimpleCallPlannings(string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Reads the whole table with no filter.
            strSql.Append("select * from BaiYong_Lishi_Day375");
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        public override int DelSimpleCallPlanning(string billid, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Removes the header row and its BaiYong_Lishi_Day375 rows, linked by
            // BaiYong_TongJi_Day_id, in one batch.
            strSql.Append("delete from BaiYong_TongJi_Day375 where [id]='" + EscapeSqlLiteral(billid) + "' ");
            strSql.Append("delete from BaiYong_Lishi_Day375 where [BaiYong_TongJi_Day_id]='" + EscapeSqlLiteral(billid) + "'");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        public override DataTable GetSimpleCallPlanningDetailList(string billid, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select * from BaiYong_Lishi_Day375 where BaiYong_TongJi_Day_id='"+EscapeSqlLiteral(billid)+"'");
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        public override DataTable GetNewSimpleCallPlanningList(string billid, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // The inner join drops history rows whose customerid has no customers row, and
            // distinct leaves one row per customer.
            strSql.Append("select distinct a.customerid,b.customername,b.address from BaiYong_Lishi_Day375 a join customers b on a.customerid=b.customerid where a.BaiYong_TongJi_Day_id='" + EscapeSqlLiteral(billid) + "'");
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// Performs the same soft delete and sort shift on CallPlanningdetail as
        /// DelCallPlanningCustomer, not on the BaiYong tables. Unlike that method, it always
        /// returns the soft-delete count, and the shift's result is discarded.
        /// </summary>
        public override int DelNewSimpleCallPlanning(string billid, string customerid, string num, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(@"UPDATE [RALVILIX_TELRITIX].[dbo].[CallPlanningdetail]
   SET [isactive] = 'N'
      WHERE CallPlanningID='" + EscapeSqlLiteral(billid) + "' and customerid='" + EscapeSqlLiteral(customerid) + "' and sort='" + EscapeSqlLiteral(num) + "'");
            int Cg = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
            if (Cg > 0)
            {
                StringBuilder strforCount = new StringBuilder();
                strforCount.Append("select * from CallPlanningdetail where CallPlanningID='" + EscapeSqlLiteral(billid) + "' and isactive='Y' and sort>'" + EscapeSqlLiteral(num) + "'");
                strforCount.Append(" and CallPlanningID='" + EscapeSqlLiteral(billid) + "' ");
                DataTable tb = SQLDBManger.getDbHelper(DBName).Query(strforCount.ToString()).Tables[0];
                if (tb.Rows.Count > 0)
                {
                    StringBuilder strforCount1 = new StringBuilder();
                    strforCount1.Append("update CallPlanningdetail set sort=sort-1 where CallPlanningID='" + EscapeSqlLiteral(billid) + "' and isactive='Y' and sort>'" + EscapeSqlLiteral(num) + "' ");
                    int c1 = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strforCount1.ToString());
                }
            }
            return Cg;
        }

    }
}
