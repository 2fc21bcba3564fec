/*
 * Reads and changes call plans, where each CALLPLANNING header row is keyed by BILLID and owns
 * CALLPLANNINGLINE rows whose NUM column sets the visiting order of its customers. Every method
 * builds SQL text, runs it on the helper that SQLDBManger.getDbHelper returns for DBName, and
 * returns either the first result table or the affected-row count from ExcueNoQuery. Paged lists
 * first run a count query with the same filters, then select a row-number window, so the count and
 * the page describe the same rows. Deleting, moving and renumbering lines all work on NUM so a
 * plan's lines stay ordered.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using DBUtility.DBManager;

namespace DBUtility.WEBEditionName
{
    public partial class CustomerDataProvider : BaseWEBEditionName
    {
        /// <summary>
        /// Builds an optional filter once and feeds it to both the count query and the page query.
        /// The window selects rows page+1 through page+pagesize, so page is a row offset and not a
        /// page number: page=20, pagesize=10 returns rows 21 to 30 in ID order.
        /// </summary>
        public override DataTable GetCallPlanningList( int page, int pagesize,ref int count, string loginid, string date, string endDate, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // Each filter is appended only when its argument is non-empty, so null or empty values
            // widen the result instead of matching empty columns.
            if (!string.IsNullOrEmpty(loginid))
            {
                sb.Append(" and c.LOGINID=" + SQLConvert.String(loginid) + "");
            }
            if (!string.IsNullOrEmpty(date))
            {
                sb.Append(" and c.DATE>=" + SQLConvert.String(date) + "");
            }
            if (!string.IsNullOrEmpty(endDate))
            {
                sb.Append(" and c.DATE<=" + SQLConvert.String(endDate) + "");
            }

            // The "where 1=1" lets every filter start with " and" whether or not earlier ones were
            // added.
            string sql = string.Format(@"SELECT count(c.id) from CALLPLANNING c left join STCT d on c.LOGINID=d.LOGINID where 1=1 {0} ", sb);
            // The total is written back through the ref parameter before the page is fetched, so
            // callers get it even when the page is empty.
            count = Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(sql));

            StringBuilder strSql = new StringBuilder();
            strSql.Append(string.Format(@"SELECT ID,BILLID,LOGINID,ETYPEID,ENAME,DATE,STATUS,MEMO FROM 
                   (SELECT rownumber() OVER(order by c.ID) as row, c.id ,c.BILLID, c.LOGINID, d.ENAME,d.ETYPEID,c.DATE, 
                   c.STATUS,c.MEMO from CALLPLANNING c left join STCT d on c.LOGINID=d.LOGINID 
                   where 1=1 {0}  ) AS t  
                   WHERE row between {1} and {2}", sb, page + 1, page + pagesize));

            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// Returns every plan header with no filter or paging, joined to STCT by LOGINID, so
        /// headers with no STCT match still appear with empty ENAME and ETYPEID.
        /// </summary>
        public override DataTable GetAllCallPlanningList(string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(@"SELECT c.ID,c.BILLID,c.LOGINID,d.ETYPEID,d.ENAME,c.DATE,c.STATUS,c.MEMO FROM CALLPLANNING c left join STCT d on c.LOGINID=d.LOGINID ");

            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// Sends the line delete and the header delete as one batch, lines first. The return value
        /// is whatever ExcueNoQuery reports for the whole batch.
        /// </summary>
        public override int DelCallPlanning(string billid, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" Delete CALLPLANNINGLINE " + " Where BILLID= " + SQLConvert.String(billid) + " ;");

            strSql.Append(" Delete CALLPLANNING " + " Where BILLID= " + SQLConvert.String(billid) + " ;"); 

            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }


        /// <summary>
        /// Lists the customer lines of the plan for one login and exact date, in NUM order, using
        /// the same row-offset window as GetCallPlanningList. Both queries inner join CUSTOMERS, so
        /// lines whose customer is missing are left out of the count and the page alike.
        /// </summary>
        public override DataTable GetCallPlanningDetailList(int page, int pagesize, ref int count,string loginid, string date, string DBName)
        {
            string sql = string.Format(@"SELECT count(b.id) from CALLPLANNINGLINE b inner join CALLPLANNING a On a.BILLID = b.BILLID inner join CUSTOMERS c on b.CUSTOMERID=c.CUSTOMERID where a.LOGINID = '{0}' and a.date = '{1}' ", EscapeSqlValue(loginid), EscapeSqlValue(date));
            count = Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(sql));

            StringBuilder strSql = new StringBuilder();
            strSql.Append(string.Format(@"SELECT ID,NUM,BILLID,LOGINID,CUSTOMERID,ADDRESS from ( SELECT rownumber() OVER(order by b.NUM) as row, b.id , b.NUM,b.BILLID,a.LOGINID,b.CUSTOMERID,c.ADDRESS from CALLPLANNINGLINE b inner join CALLPLANNING a On a.BILLID = b.BILLID inner join CUSTOMERS c on b.CUSTOMERID=c.CUSTOMERID where a.LOGINID = '{0}' and a.date = '{1}' ) AS t  where row between '{2}' and '{3}'", EscapeSqlValue(loginid), EscapeSqlValue(date), page + 1, page + pagesize));

            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];

        }

        /// <summary>
        /// Returns a plan's lines joined to customer addresses and fills etypeid and date from the
        /// header; if no header exists those ref values keep what the caller passed in.
        /// </summary>
        public override DataTable GetNewCallPlanningList(string Billid, ref string etypeid, ref string date, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" Select * " + " From CALLPLANNINGLINE " + " Where BILLID= " + SQLConvert.String(Billid) + "");

            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];

            //一开始没有签到，修改提交是默认添加顺序
            if (dt.Rows.Count > 0)
            {
                // Only the first line's OUTTIME is checked, and when it is empty every line of the
                // bill is renumbered in the order the rows were read.
                if (string.IsNullOrEmpty(dt.Rows[0]["OUTTIME"].ToString()))
                {
                    int n = 1;
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        n++;
                        // Each update is appended to the same builder that holds the select, so
                        // the select and all updates go to the database as one batch in the call
                        // below.
                        strSql.Append(" update " + "CALLPLANNINGLINE" + " set NUM=" + n + " Where BILLID= " + SQLConvert.String(Billid) + " and CUSTOMERID=" + SQLConvert.String(dt.Rows[i]["CUSTOMERID"].ToString()) + " ; ");
                    }
                }
            }

            int k = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());

            StringBuilder sql = new StringBuilder();
            // The address join is inner, so lines whose customer is missing from CUSTOMERS do not
            // come back here even though they were renumbered above.
            sql.Append(string.Format(@" Select * from (SELECT a.* ,b.ADDRESS FROM CALLPLANNINGLINE a inner join CUSTOMERS b on a.CUSTOMERID=b.CUSTOMERID WHERE BILLID='{0}' ) s where 1=1", EscapeSqlValue(Billid)));
            StringBuilder sb = new StringBuilder();
            sb.Append(string.Format(@"Select * from CALLPLANNING where BILLID= '{0}'", EscapeSqlValue(Billid)));
            DataTable dtb = SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
            if (dtb.Rows.Count > 0)
            {
                etypeid = dtb.Rows[0]["ETYPEID"].ToString();
                date = dtb.Rows[0]["DATE"].ToString();
            }
            return SQLDBManger.getDbHelper(DBName).Query(sql.ToString()).Tables[0];
        }

        /// <summary>
        /// Deletes one line, matched by bill, customer and position, then closes the gap in the
        /// numbering. Example: with NUM 1 to 5, deleting NUM 3 turns 4 and 5 into 3 and 4.
        /// </summary>
        public override int DelCallPlanningCustomer(string billid, string customerid, string num,string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" Delete CALLPLANNINGLINE " + " Where BILLID= " + SQLConvert.String(billid) + " and CUSTOMERID= " + SQLConvert.String(customerid) + " and NUM= " + SQLConvert.Number(num) + " ; ");

            int i = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
            // Renumbering and the header check run only when a row was actually deleted, so a
            // non-matching NUM leaves the plan untouched and returns 0.
            if (i > 0)
            {
                StringBuilder sql = new StringBuilder();
                sql.Append(" Update CALLPLANNINGLINE set NUM=NUM-1 " + " Where BILLID= " + SQLConvert.String(billid) + " and NUM>" + SQLConvert.Number(num) + " ; ");
                sql.Append(" Select * from " + "CALLPLANNINGLINE" + " Where BILLID= " + SQLConvert.String(billid) + "");
                // The update and the select go in one batch, and the query result tells whether
                // any line is left for the bill.
                DataTable dtb = SQLDBManger.getDbHelper(DBName).Query(sql.ToString()).Tables[0];
                // A plan that has lost its last line is deleted as well, and i then holds the
                // count from that header delete rather than from the line delete.
                if (dtb.Rows.Count <= 0)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append(" Delete CALLPLANNING " + " Where BILLID= " + SQLConvert.String(billid) + "");
                    i = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
                }
            }
            return i;
        }


        /// <summary>
        /// Swaps a line with its neighbour by writing both NUM values. For "UP" with sort=3,
        /// customerid moves to 2 and newcustomerid is set to 3; for "DOWN" customerid moves to 4.
        /// The code does not check that newcustomerid really sits at the target position, so the
        /// caller must pass the adjacent customer.
        /// </summary>
        public override int UpOrDown(string billid, int sort, string customerid, string newcustomerid, string operation, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            if (operation == "UP")
            {
                strSql.Append(string.Format(@"Update CALLPLANNINGLINE set NUM={1} Where CUSTOMERID = '{0}' and BILLID='{2}' ", EscapeSqlValue(customerid), (sort - 1), EscapeSqlValue(billid)));
                strSql.Append(string.Format(@" Update CALLPLANNINGLINE set NUM={1} Where CUSTOMERID = '{0}' and BILLID='{2}' ", EscapeSqlValue(newcustomerid), sort, EscapeSqlValue(billid)));
            }
            else if (operation == "DOWN")
            {
                strSql.Append(string.Format(@" Update CALLPLANNINGLINE set NUM={1} Where CUSTOMERID = '{0}' and BILLID='{2}' ", EscapeSqlValue(customerid), (sort + 1), EscapeSqlValue(billid)));
                strSql.Append(string.Format(@" Update CALLPLANNINGLINE set NUM={1} Where CUSTOMERID = '{0}' and BILLID='{2}' ", EscapeSqlValue(newcustomerid), sort, EscapeSqlValue(billid)));
            }
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        /// <summary>
        /// strWhere is placed into the SQL without quotes, so the caller must pass the login as a
        /// complete SQL literal; it is reused in the per-customer updates below.
        /// </summary>
        public override DataTable GetCusByLode(string strWhere, string DBName)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append(string.Format(@"SELECT * from CUSTOMERS where LOGINID = {0} ", strWhere));
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sql.ToString()).Tables[0];
            if (dt.Rows.Count > 0)
            {
                StringBuilder strSql = new StringBuilder();
                // As with plan lines, only the first customer's OUTTIME decides whether the whole
                // list for that login is renumbered 1, 2, 3 and so on in read order.
                if (string.IsNullOrEmpty(dt.Rows[0]["OUTTIME"].ToString()))
                {
                    //一开始没有签到，修改提交是默认添加顺序
                    int i = 0;
                    for (int j = 0; j < dt.Rows.Count; j++)
                    {
                        i++;
                        strSql.Append(" update " + "CUSTOMERS" + " set NUM=" + i + " Where CUSTOMERID= " + SQLConvert.String(dt.Rows[j]["CUSTOMERID"].ToString()) + " and LOGINID=" + strWhere + " ; ");
                    }
                    int k = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
                }
            }
            StringBuilder str = new StringBuilder();
            // Adds a constant qd column of 0 to each row and sorts by the NUM values that may just
            // have been rewritten.
            str.Append(string.Format("SELECT *,0 as qd from CUSTOMERS where LOGINID = {0}  Order by NUM", strWhere));
            return SQLDBManger.getDbHelper(DBName).Query(str.ToString()).Tables[0];
        }

        /// <summary>
        /// Runs caller-built SQL text as it stands and returns the affected-row count; nothing is
        /// added or checked here.
        /// </summary>
        public override int SaveCustomerLine(string sql, string DBName)
        {
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
        }

        /// <summary>
        /// Returns the headers for one ETYPEID on one exact DATE; callers can test the row count to
        /// see whether such a plan already exists.
        /// </summary>
        public override DataTable IfExistDate(string etypeid, string date,string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" Select * " + " from CALLPLANNING " + "where ETYPEID ='" + EscapeSqlValue(etypeid) + "' And DATE ='" + EscapeSqlValue(date) + "'");

            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// sort receives the number of lines in the bill, counted without the CUSTOMERS join, so it
        /// can be larger than the row count of the returned table when some customer rows are
        /// missing.
        /// </summary>
        public override DataTable GetEmBaiCusPlanById(string billid, ref int sort, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" Select * From CALLPLANNINGLINE Where BILLID= " + SQLConvert.String(billid) + "  order by NUM ");

            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
            sort = dt.Rows.Count;

            StringBuilder sql = new StringBuilder();
            sql.Append(" Select a.*,b.ADDRESS" + " From CALLPLANNINGLINE a  inner join CUSTOMERS b on a.CUSTOMERID=b.CUSTOMERID " + " Where a.BILLID= " + SQLConvert.String(billid) + "  order by a.NUM ");
            dt = SQLDBManger.getDbHelper(DBName).Query(sql.ToString()).Tables[0];
            return dt;
        }

        public override DataTable GetCustomersdByloginid(string lode, string billid, string DBName)
        {
            StringBuilder sql = new StringBuilder();
            // The left join keeps every customer of the login, whether or not it appears in the
            // given bill, and qd is always 0.
            sql.Append(string.Format(@"SELECT a.*,0 as qd from CUSTOMERS a 
                                    left join (SELECT * FROM CALLPLANNINGLINE as b  where BILLID = '{0}') as b on a.CUSTOMERID = b.CUSTOMERID where LOGINID = '{1}' order by NUM "
                                                              ,EscapeSqlValue(billid), EscapeSqlValue(lode)));
            return SQLDBManger.getDbHelper(DBName).Query(sql.ToString()).Tables[0];
        }

        /// <summary>
        /// Multiplies (byte+1) over all 16 GUID bytes and subtracts the current tick count, then
        /// prefixes "CP". The product can pass the range of long and the subtraction can go below
        /// zero, so the numeric part may carry a minus sign.
        /// </summary>
        public override string GenerateId()
        {
            long id = 1;
            byte[] buffer = Guid.NewGuid().ToByteArray();
            for (int i = 0; i < buffer.Length; i++)
            {
                byte n = buffer[i];
                id *= (n + 1);
            }

            return string.Format("{0}{1}", "CP", id - DateTime.Now.Ticks);
        }

        public override DataTable GetLodeCusList(string lode, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" Select a.*,0 as qd From CUSTOMERS a  Where LOGINID = " + SQLConvert.String(lode) + ""); 
                               
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
        #region 订单定制
        /// <summary>
        /// 获取简易拜访计划列表
        /// </summary>
        public override DataTable GetSimpleCallPlanningList(string begindate, string enddate, string etypeid, string customerid, string DBName)
        {
            // where starts empty and each set argument adds an " and" condition, so with no
            // arguments every row of the join is returned.
            string where = string.Empty;

            if (!string.IsNullOrEmpty(customerid))
            {
                where = " and b.CUSTOMERID ='" + EscapeSqlValue(customerid) + "'";
            }
            if (!string.IsNullOrEmpty(etypeid))
            {
                where += " and a.ETYPEID ='" + EscapeSqlValue(etypeid) + "'";
            }
            // Date bounds apply to the customer's DeliveryDate cast to a date, not to the plan
            // date, and both ends are inclusive.
            if (!string.IsNullOrEmpty(begindate))
            {
                where += " and Convert (date,c.DeliveryDate,23)>= '" + EscapeSqlValue(begindate) + "'";
            }
            if (!string.IsNullOrEmpty(enddate))
            {
                where += " and Convert (date,c.DeliveryDate,23)<='" + EscapeSqlValue(enddate) + "'";
            }
            // CALLPLANNING is joined to STCT by ETYPEID here, not by LOGINID as in the other
            // lists, and the inner join to lines drops plans that have no lines. The select *
            // keeps all joined columns next to the aliased stct_ENAME.
            string strSql = @"   select a.ENAME AS stct_ENAME,* from CALLPLANNING f left join STCT a on a.ETYPEID=f.ETYPEID" +
                               " inner join callPlanningLine b on f.BILLID=b.BILLID left join CUSTOMERS c on b.CUSTOMERID=c.CUSTOMERID where 1=1 " + where;
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// 获取简易拜访计划
        /// </summary>
        public override DataTable GetSimpleCallPlannings(string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Same columns as GetAllCallPlanningList, but ETYPEID comes from the header and ENAME
            // is looked up by ETYPEID.
            strSql.Append(@"SELECT c.ID,c.BILLID,c.LOGINID,c.ETYPEID,d.ENAME,c.DATE,c.STATUS,c.MEMO FROM CALLPLANNING c left join STCT d on c.ETYPEID=d.ETYPEID ");

            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// 删除简易单据
        /// </summary>
        public override int DelSimpleCallPlanning(string billid, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Line and header deletes are sent in one batch, lines first, as in DelCallPlanning.
            strSql.Append(" Delete callPlanningLine Where BILLID='" + EscapeSqlValue(billid) + "'");
            strSql.Append(" Delete CALLPLANNING " + " Where BILLID= " + SQLConvert.String(billid) + " ;");

            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        /// <summary>
        /// 获取简易拜访计划详细
        /// </summary>
        /// <param name="billid">单据id</param>
        /// <param name="DBName">数据库</param>
        public override DataTable GetSimpleCallPlanningDetailList(string billid, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // The customer join is a left join, so lines for unknown customers still appear, with
            // a qty1 of 0 and an empty address and qd.
            strSql.Append(@" SELECT a.* ,b.ADDRESS,isnull(b.qty,0)as qty1,b.qd FROM callPlanningLine a left join CUSTOMERS b on a.CUSTOMERID=b.CUSTOMERID WHERE BILLID='" + EscapeSqlValue(billid) + "'");

            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        public override DataTable GetNewSimpleCallPlanningList(string billid, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Ordered by num, and like the detail list it returns lines even when the customer row
            // is missing, with qty1 set to 0.
            strSql.Append(" Select a.* ,isnull(b.qty,0)as qty1,b.phone From callPlanningLine a left join CUSTOMERS b on a.CUSTOMERID=b.CUSTOMERID Where BILLID= '" + EscapeSqlValue(billid) + "' order by num ");

            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// 删除简易定制客户
        /// </summary>
        public override int DelNewSimpleCallPlanning(string billid, string customerid, string num, string DBName)
        {
            // Follows the same delete, renumber and empty-plan cleanup as DelCallPlanningCustomer,
            // but always returns the count from the line delete, even when the header is removed
            // too.
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" Delete callPlanningLine " + " Where BILLID= " + SQLConvert.String(billid) + " and CUSTOMERID= " + SQLConvert.String(customerid) + " and NUM= " + SQLConvert.Number(num) + " ; ");

            int i = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
            if (i > 0)
            {
                StringBuilder sql = new StringBuilder();
                sql.Append(" Update callPlanningLine set NUM=NUM-1 " + " Where BILLID= " + SQLConvert.String(billid) + " and NUM>" + SQLConvert.Number(num) + " ; ");
                sql.Append(" Select * from " + "callPlanningLine" + " Where BILLID= " + SQLConvert.String(billid) + "");
                DataTable dtb = SQLDBManger.getDbHelper(DBName).Query(sql.ToString()).Tables[0];
                if (dtb.Rows.Count <= 0)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append(" Delete CALLPLANNING " + " Where BILLID= " + SQLConvert.String(billid) + "");
                    SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
                }
            }
            return i;
        }
        #endregion 订单定制 End
    }
}
