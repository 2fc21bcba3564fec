/*
 * Builds and runs SQL Server queries for a phone client's customer-visit screens, each method
 * taking a database name that SQLDBManger.getDbHelper turns into a helper. Every caller value
 * placed in the SQL text goes through EscapeSqlLiteral and then sits inside single quotes.
 * GetWeiBTypeVisitList first looks up names for the login and then chooses which summary query to
 * run. GetBaiFangCusinfo must insert, update, read and reset in that order. The other two methods
 * each issue a single query.
 */
using DBUtility.DBManager;
using Model;
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using DBUtility;
using System.Data.SQLite;

namespace DBUtility.PhoneInterface
{
    public partial class ERPV3DravoZo90 : BasePhoneInterface
    {
        /// <summary>
        /// Returns one row of today's visit counts from Main, filtered by a customer condition, or
        /// a row of zeros when the login has no matching names.
        /// </summary>
        public override DataTable GetWeiBTypeVisitList(string DbName, string LoginID, string ConditionType, string Condition)
        {
            // Holds the optional extra WHERE fragment; it stays empty when ConditionType matches
            // none of the five literals, so then no customer filter is applied.
            string xxx = "";
            StringBuilder strSql = new StringBuilder();
            DataTable dt = new DataTable();
            if (ConditionType == "报表日期")
            {
                // For this ConditionType, Condition is matched against four area-code columns, and
                // a customer qualifies if any one of them equals it.
                string[] strs = new string[9];
                strs[0] = " and unitid in (select distinct BSID from V3_BD_customerinformation where QuYuCode='";
                strs[1] = EscapeSqlLiteral(Condition);
                strs[2] = "' union select distinct BSID from V3_BD_customerinformation where QuYuChildCode='";
                strs[3] = EscapeSqlLiteral(Condition);
                strs[4] = "' union select distinct BSID from V3_BD_customerinformation where BCQuYuChildCode='";
                strs[5] = EscapeSqlLiteral(Condition);
                strs[6] = "' union select distinct BSID from V3_BD_customerinformation where BUEQuYuChildCode='";
                strs[7] = EscapeSqlLiteral(Condition);
                strs[8] = "')";
                xxx = String.Concat(strs);
            }
            else if (ConditionType == "客户类型")
            {
                xxx = " and unitid in (select distinct BSID from V3_BD_customerinformation where  BCompanyType='" + EscapeSqlLiteral(Condition) + "'" + ") ";
            }
            else if (ConditionType == "渠道")
            {
                xxx = " and unitid in (select distinct BSID from V3_BD_customerinformation where  ChanelType='" + EscapeSqlLiteral(Condition) + "'" + ") ";
            }
            else if (ConditionType == "客户等级")
            {
                xxx = " and unitid in (select distinct BSID from V3_BD_customerinformation where  grade='" + EscapeSqlLiteral(Condition) + "'" + ") ";
            }
            else if (ConditionType == "客户性质")
            {
                xxx = " and unitid in (select distinct BSID from V3_BD_customerinformation where  bmemo='" + EscapeSqlLiteral(Condition) + "'" + ") ";
            }

            // Lists bname values from Bcusper_base that have a Main bill today for the same bperid
            // and that appear as BPerArea for LoginID in a row whose BDateFrom to BDateTo window
            // covers now.
            string[] strssss = new string[7];
            strssss[0] = "select stuff(( select ','+bname from Bcusper_base where hassinger=0 and bstate=0 and exists(select * from Main where convert(char(10),main.billdate,120)>='";
            strssss[1] = DateTime.Now.ToString("yyyy-MM-dd");
            strssss[2] = "' and convert(char(10),main.billdate,120)<='";
            strssss[3] = DateTime.Now.ToString("yyyy-MM-dd");
            strssss[4] = "' and Main.Bperid=Bcusper_base.bperid) and bname in (select BPerArea from V4_BASE_BPERINFO where BPerID = '";
            strssss[5] = EscapeSqlLiteral(LoginID);
            // FOR XML PATH('') joins the names as ",X,Y", and stuff(...,1,1,'') drops the first
            // character to give "X,Y"; with no names the result is NULL.
            strssss[6] = "' and (GETDATE() >= BDateFrom) AND (GETDATE() <= BDateTo) ) FOR XML PATH('')),1,1,'') as weibname";
            string weibSql = String.Concat(strssss);

            // A NULL result comes back as a DBNull cell, whose ToString is empty, so it takes the
            // zero-row branch just like an empty table does.
            DataTable dt1 = SQLDBManger.getDbHelper(DbName).Query(weibSql).Tables[0];
            if (dt1.Rows.Count > 0)
            {
                if (!string.IsNullOrEmpty(dt1.Rows[0][0].ToString()))
                {
                    // The aggregate is wrapped in a derived table so the outer "allcount>0" filter
                    // can drop the single row it produces when no Main bill today passes the
                    // filter.
                    strSql.Append("select * from (select '' as weibname");
                    strSql.Append(",count(*) as allcount");
                    // Both date bounds are today, and convert(...,120) gives 'yyyy-MM-dd' text, so
                    // the string comparison keeps only bills dated today. This counts today's
                    // bills by LoginID with will=0.
                    strSql.Append(",sum(Case when  Main.bperid='" + EscapeSqlLiteral(LoginID) + "'  and Main.will=0 and convert(char(10),main.Billdate,120)>='" + DateTime.Now.ToString("yyyy-MM-dd") + "' and convert(char(10),main.Billdate,120)<='" + DateTime.Now.ToString("yyyy-MM-dd") + "' then 1 else 0 end) as monthcurrcount");
                    strSql.Append(",sum(Case when  Main.will=0 and convert(char(10),main.billdate,120)>='" + DateTime.Now.ToString("yyyy-MM-dd") + "' and convert(char(10),main.billdate,120)<='" + DateTime.Now.ToString("yyyy-MM-dd") + "' then 1 else 0 end) as daycount");
                    // The outer WHERE already limits rows to today, so this counts the same
                    // LoginID with will=0 bills as monthcurrcount.
                    strSql.Append(",sum(Case when  Main.bperid='" + EscapeSqlLiteral(LoginID) + "'  and Main.will=0  then 1 else 0 end) as Currcount");
                    // Each of these sums counts today's bills whose unitid belongs to a customer
                    // with the given channel or grade. The values come from the customer table
                    // through an IN subquery.
                    strSql.Append(",sum(case when  unitid in (select distinct BSID from V3_BD_customerinformation where  ChanelType='卖场') then 1 else 0 end) as qudaocount");
                    strSql.Append(",sum(case when  unitid in (select distinct BSID from V3_BD_customerinformation where  grade='A+') then 1 else 0 end) as aplus");
                    strSql.Append(",sum(case when  unitid in (select distinct BSID from V3_BD_customerinformation where  grade='A') then 1 else 0 end) as a");
                    strSql.Append(",sum(case when  unitid in (select distinct BSID from V3_BD_customerinformation where  grade='B') then 1 else 0 end) as b");
                    strSql.Append(",sum(case when  unitid in (select distinct BSID from V3_BD_customerinformation where  grade='C') then 1 else 0 end) as c,sum(case when  unitid in (select distinct BSID from V3_BD_customerinformation where  grade='D') then 1 else 0 end) as d from Main ");
                    strSql.Append(" where convert(char(10),Main.billdate,120)>='" + DateTime.Now.ToString("yyyy-MM-dd") + "' and convert(char(10),Main.billdate,120)<='" + DateTime.Now.ToString("yyyy-MM-dd") + "'" + xxx + " ) as a where allcount>0");
                }
                else
                {
                    // This fallback keeps the same column names as the main query. Only
                    // monthcurrcount is computed, and every other column is a constant zero or an
                    // empty string.
                    strSql.Append("select '' as weibname");
                    strSql.Append(",0 as allcount");
                    strSql.Append(",sum(Case when Main.bperid='" + EscapeSqlLiteral(LoginID) + "'  and Main.will=0 and convert(char(10),main.Billdate,120)>='" + DateTime.Now.ToString("yyyy-MM-dd") + "' and convert(char(10),main.Billdate,120)<='" + DateTime.Now.ToString("yyyy-MM-dd") + "' then 1 else 0 end) as monthcurrcount");
                    strSql.Append(",0 as Currcount");
                    strSql.Append(",0 as qudaocount");
                    strSql.Append(",0 as aplus,0 as a");
                    strSql.Append(",0 as b,0 as c");
                    strSql.Append(",0 as d from Main where 1=1" + xxx);
                    // The select has an aggregate and no GROUP BY, so "1=2" still yields exactly
                    // one row. In that row monthcurrcount is NULL and the other columns hold their
                    // constants.
                    strSql.Append(" and 1=2");
                }
            }
            else
            {
                // This is the same fallback as the empty-names case, used when the name lookup
                // returns no rows at all.
                strSql.Append("select '' as weibname");
                strSql.Append(",0 as allcount");
                strSql.Append(",sum(Case when Main.bperid='" + EscapeSqlLiteral(LoginID) + "'  and Main.will=0 and convert(char(10),main.Billdate,120)>='" + DateTime.Now.ToString("yyyy-MM-dd") + "' and convert(char(10),main.Billdate,120)<='" + DateTime.Now.ToString("yyyy-MM-dd") + "' then 1 else 0 end) as monthcurrcount");
                strSql.Append(",0 as Currcount");
                strSql.Append(",0 as qudaocount");
                strSql.Append(",0 as aplus,0 as a");
                strSql.Append(",0 as b,0 as c");
                strSql.Append(",0 as d from Main where 1=1" + xxx);
                strSql.Append(" and 1=2");
            }


            // The built SQL and the empty dt go to sql_table, and its result is returned
            // unchanged.
            return SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }

        /// <summary>
        /// Stacks four per-spid summaries tagged dt 1 to 4: stock, orders, deliveries and returns.
        /// Only the order and return parts are limited to Btypeid and the BeginDate to EndDate
        /// range.
        /// </summary>
        public override DataTable GetBaiFangSaleReport(string DbName, string Btypeid, string BeginDate, string EndDate)
        {
            StringBuilder strSql = new StringBuilder();
            DataTable dt = new DataTable();
            // UNION ALL matches columns by position and takes its names from this first select. So
            // in every part the two summed values land in the qty and cound columns, and dt tells
            // which measure they hold.
            strSql.Append("select * from (select 1 as dt,spid as spid,MAX(bname) as msgname,SUM(qty) as qty,SUM(cound) cound,'' as orderqty,'' as ordercound,'' as outqty,");
            strSql.Append("'' as outcound,'' as returnqty,'' as returncound  from V4_V3_Stock_View_copy group by spid  ");
            strSql.Append("union all ");
            // A row with bcomeqty=0 is subtracted. For example, bqty 5 there counts as -5, while
            // other rows add qty as is.
            strSql.Append("select 2 as dt,spid as spid,MAX(bname) as msgname,sum(case when bcomeqty=0 then -bqty else qty end) AS orderqty,");
            strSql.Append("sum(case when bcomeqty=0 then -nettotal else nettotal end) AS ordercound,'' as qty,'' as cound,'' as outqty,'' as outcound,'' as returnqty,'' as returncound");
            strSql.Append(" from DBView.[dbo].[V3_SO_Orde_view_copy] WHERE Btypeid='" + EscapeSqlLiteral(Btypeid) + "' and bizdate>='" + EscapeSqlLiteral(BeginDate) + "'and bizdate<='" + EscapeSqlLiteral(EndDate) + "'");
            strSql.Append(" and bstate=1 group by spid  ");
            strSql.Append("union all ");
            strSql.Append("select 3 as dt,spid as spid,MAX(bname) as msgname,sum(case when bcomeqty=0 then -bqty else qty end) AS outqty,");
            strSql.Append("sum(case when bcomeqty=0 then -nettotal else nettotal end) AS outcound,'' as qty,'' as cound,'' as orderqty,'' as ordercound,'' as returnqty,'' as returncound");
            strSql.Append(" from DBView.[dbo].[V3_ST_Deli_view_copy] group by spid  ");
            strSql.Append("union all ");
            strSql.Append("select 4 as dt,spid as spid,MAX(bname) as msgname,SUM(bqty) AS returnqty,");
            strSql.Append("SUM(nettotal) AS returncound,'' as qty,'' as cound,'' as orderqty,'' as ordercound,'' as outqty,'' as outcound");
            strSql.Append(" from DBView.[dbo].[V3_ST_PurchaseAm_view_copy] WHERE Btypeid='" + EscapeSqlLiteral(Btypeid) + "' and bizdate>='" + EscapeSqlLiteral(BeginDate) + "'and bizdate<='" + EscapeSqlLiteral(EndDate) + "'");
            strSql.Append(" group by spid ) aa");
            // Rows come out grouped by dt. Within one dt no order is set.
            strSql.Append(" order by dt asc");
            return SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }

        /// <summary>
        /// Records a visit to customer Btypeid in v3_bd_bsvisit and returns that customer's row as
        /// it stands right after the update.
        /// </summary>
        public override DataTable GetBaiFangCusinfo(string DbName, string Btypeid)
        {
            StringBuilder strSql = new StringBuilder();
            DataTable dt = new DataTable();
            StringBuilder strSql1 = new StringBuilder();
            string BaiFangQianCount = "select count(visitinto) from v3_bd_bsvisit where bsid='" + EscapeSqlLiteral(Btypeid) + "'";
            // count(visitinto) counts non-null values, and the result is compared as text, so only
            // a "0" answer triggers the seed insert.
            string BaiFangQianCountt = SQLDBManger.getDbHelper(DbName).sqltoname(BaiFangQianCount, 0);
            bool insertresult = false;
            if (BaiFangQianCountt == "0")
            {
                strSql1 = new StringBuilder();
                // Seeds a row for this customer so the UPDATE below has a row to change.
                strSql1.Append("insert into v3_bd_bsvisit(bsid,lastvisit,firstvisit,visitbfnum,visitinto,visitnum,imgfile) values('" + EscapeSqlLiteral(Btypeid) + "','2016-01-01','2016-01-01',0,0,0,'')");
                int i = SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql1.ToString()) > 0 ? 1 : 0;
            }
            // This UPDATE changes only the row for Btypeid.
            strSql.Append("Update v3_bd_bsvisit set visitinto=visitinto+1,lastvisit=getdate(),");
            // datediff(day, lastvisit, getdate()) is zero or positive for a past lastvisit. It is
            // evaluated against the old lastvisit, because SET expressions read pre-update values.
            // For example, a visit 3 days ago adds 3.
            strSql.Append("visitbfnum=visitbfnum + 1,visitnum=visitnum+(datediff(day,lastvisit,getdate()))");
            // The UPDATE ... FROM form targets the same table, so it changes the rows matched by
            // bsid.
            strSql.Append(" from v3_bd_bsvisit where bsid='" + EscapeSqlLiteral(Btypeid) + "'");
            insertresult = (SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql.ToString()) > 0 ? 1 : 0) == 1;
            // This is read before the reset below.
            DataTable cusTable = SQLDBManger.getDbHelper(DbName).Query("select * from v3_bd_bsvisit where bsid='" + EscapeSqlLiteral(Btypeid) + "'").Tables[0];
            // Clamps any negative values left in the table.
            string resetSql = "update v3_bd_bsvisit set visitnum=0 where visitnum<0";
            // This statement has no bsid filter and so touches every customer's row. For example,
            // a stored visitnum of -2 becomes 0 here, while cusTable still shows -2.
            SQLDBManger.getDbHelper(DbName).ExecuteSql(resetSql);
            return cusTable;
        }

        /// <summary>
        /// Returns the shift rows for employee ename dated from bdate to edate. Rows are numbered
        /// by DeptName in rowid, and rows with Deptid 'PS000008' are left out.
        /// </summary>
        public override DataTable JsonGetGuihua(string DbName, string ename, string bdate, string edate)
        {
            DataTable dt = new DataTable();
            // Keeps shifts whose WorkDateFrom falls on a day from bdate to edate inclusive. Fixed
            // and rotating shifts show "同上" in WorkWeek, and free-hour
            // shifts show the start date.
            string strSql = "select PerName as PerName, ROW_NUMBER()OVER(ORDER BY DeptName) rowid,DeptName,WorkDateFrom as [Date]," +
                " (case WorkType when '固定班次' then '同上' when '倒班' then '同上' when '自由工时' then Convert(char(10),WorkDateFrom, 23) else WorkType end) as WorkWeek, " +
                "(case WorkType when '固定班次' then '正常班' when '倒班' then DescWork when  '自由工时' then '自由班' else WorkType end) as WorkType, WorkTimeFrom as WorkTimeFrom,WorkTimeTo as WorkTimeTo" +
                " from V3_WK_SP_BWorkClass where PerName='" + EscapeSqlLiteral(ename) + "' and DateDiff(day,'" + EscapeSqlLiteral(bdate) + "',V3_WK_SP_BWorkClass.WorkDateFrom) >= 0 and DateDiff(day,V3_WK_SP_BWorkClass.WorkDateFrom,'" + EscapeSqlLiteral(edate) + "') >= 0 " +
                " and Deptid <> 'PS000008' order by DeptName";
            // Unlike the other methods, this one returns the first table from Query directly and
            // never fills dt.
            return SQLDBManger.getDbHelper(DbName).Query(strSql).Tables[0];
        }
    }
}
