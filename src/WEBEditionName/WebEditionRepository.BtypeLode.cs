/*
 * Builds T-SQL text by concatenation and runs each statement through the helper that
 * SQLDBManger.getDbHelper returns for DBName. It covers planning-detail rows, customer lookups,
 * Btypelode category headers and their Btypelodeentry member rows, user function rights, and a
 * merged visit history. String inputs pass through EscapeSqlValue, SqlLiteral or SqlLiteralList
 * before being embedded, while paging integers are appended as numbers. Paged methods first store
 * a total in the ref count argument, then fetch one window of rows. Several entry methods read or
 * rewrite the fclass column, which holds each member's position within its group.
 */
using System;
using System.Text;
using System.Data;
using DBUtility.DBManager;
using Newtonsoft.Json.Linq;
using System.Data.SqlClient;

namespace DBUtility.WEBEditionName
{
   public partial class WebEditionRepository: BaseWEBEditionName
    {
        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted T-SQL literal, so O'Neil
        /// becomes O''Neil; null is returned as null.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Escapes the value and wraps it in quotes, so abc becomes 'abc'. A null value gives ''
        /// because C# concatenation treats null as empty.
        /// </summary>
        private static string SqlLiteral(string value)
        {
            return "'" + EscapeSqlValue(value) + "'";
        }

        /// <summary>
        /// Turns a comma-separated list into quoted literals for an IN clause; a null argument
        /// throws at Split.
        /// </summary>
        private static string SqlLiteralList(string values)
        {
            string[] parts = values.Split(',');
            for (int i = 0; i < parts.Length; i++)
            {
                string part = parts[i].Trim();
                // The length check keeps a lone quote from being treated as a quoted item, which
                // would make Substring(1, -1) throw.
                if (part.Length >= 2 && part.StartsWith("'") && part.EndsWith("'"))
                {
                    // Strips the outer quotes and collapses doubled quotes so SqlLiteral does not
                    // escape twice: 'b''c' becomes b'c, then 'b''c' again, while plain a becomes
                    // 'a'.
                    part = part.Substring(1, part.Length - 2).Replace("''", "'");
                }
                parts[i] = SqlLiteral(part);
            }
            return string.Join(",", parts);
        }

        /// <summary>
        /// Inserts one PlanningDetail row: billid to FNumber, etypeid to FFix0, name to Fcusid,
        /// date to both FDate0 and FMemo, and today's date as yyyyMMdd text to FEditFds. Returns
        /// whatever ExcueNoQuery returns.
        /// </summary>
        public override int NewSeniorCallPlanning(string billid, string etypeid, string date, string name, string DBName)//新增优先联系人
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("insert into PlanningDetail(FNumber,FFix0,Fcusid,FDate0,FMemo,FEditFds) values (");
            strSql.Append("'" + EscapeSqlValue(billid) + "','" + EscapeSqlValue(etypeid) + "','" + EscapeSqlValue(name) + "','" + EscapeSqlValue(date) + "','" + EscapeSqlValue(date) + "','" + System.DateTime.Now.ToString("yyyyMMdd") + "')");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }
        /// <summary>
        /// Rewrites every PlanningDetail row whose FNumber equals billid, using the same column
        /// mapping as NewSeniorCallPlanning; FEditFds is left unchanged.
        /// </summary>
        public override int UpdateSeniorCallPlanning(string billid, string etypeid, string date, string name, string DBName)//修改优先联系人
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("update PlanningDetail set FFix0='" + EscapeSqlValue(etypeid) + "',Fcusid='" + EscapeSqlValue(name) + "',FDate0='" + EscapeSqlValue(date) + "',FMemo='" + EscapeSqlValue(date) + "' where FNumber=" + SqlLiteral(billid) + "");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }
        /// <summary>
        /// Returns the first result table: customers matching both FNumber and FCustomerId, or an
        /// empty table.
        /// </summary>
        public override DataTable SelectCustomersByCusId(string billid, string customerid, string DBName)//查看客户
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select * from Customers where FNumber='" + EscapeSqlValue(billid) + "' and FCustomerId='" + EscapeSqlValue(customerid) + "'");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
        //客户分类
        public override DataTable GetTableBtypeLode(int page, int pagesize, ref int count, string DBName)
        {
            // The total covers the whole table, independent of the requested window.
            string sql = string.Format("select count(*) from Btypelode");
            count = Convert.ToInt32(DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(sql));
            StringBuilder strSql = new StringBuilder();
            // page acts as a zero-based row offset, not a page index: page 20 with pagesize 10
            // returns rownum 21 through 30, ordered by fnumber.
            strSql.Append("select * from (select row_number() over(order by t.fnumber) as rownum,t.* from Btypelode t) as t where rownum>=" + (page + 1) + " and rownum<=" + (page + pagesize) + "");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
        /// <summary>
        /// Returns how many Btypelode rows have this lode name in the category given by etypeid, so
        /// a caller can treat any value above zero as a duplicate name.
        /// </summary>
        public override int ifExistLodeName(string lodeName, string type, string etypeid, string DBName)
        {
            string sql = "select * from Btypelode where lodename='" + EscapeSqlValue(lodeName) + "' and Btypecategory='" + EscapeSqlValue(etypeid) + "'";
            DataTable dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            return dt.Rows.Count;
        }
        public override int DeleteBtypeLode(string num, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Sends one batch that removes the header row and then all entry rows sharing the same
            // fnumber.
            strSql.Append("delete Btypelode where fnumber='" + EscapeSqlValue(num) + "';delete Btypelodeentry where fnumber='" + EscapeSqlValue(num) + "'");

            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        /// <summary>
        /// The total counts the user's rights joined to their function rows; the list below uses
        /// top/not in paging instead of row_number.
        /// </summary>
        public override DataTable GetBelratorUserRight(int page, int pagesize, ref int count, string loginid, string DBName)
        {
            string sql = string.Format(@"select count(*)
  from SolvotecUserFunctionRight t
  join SolvotecUserfunction f
    on t.Functionid = f.Functionid
 where t.Fuserid = '{0}'", EscapeSqlValue(loginid));
            count = Convert.ToInt32(DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(sql));
            StringBuilder strSql = new StringBuilder();
            // page is again a row offset: the not in subquery drops the first page function ids,
            // and top pagesize takes the next ones, so page 10 with pagesize 5 yields the eleventh
            // through fifteenth rows.
            strSql.Append("select top " + pagesize + "  * from (");
            strSql.Append("select f.* ");
            strSql.Append(" from (select t.functionid");
            strSql.Append("  from SolvotecUserFunctionRight t where Fuserid ='" + EscapeSqlValue(loginid) + "' or Fuserid ='" + EscapeSqlValue(loginid) + "')A");
            strSql.Append(" left join SolvotecUserfunction f on A.Functionid=f.Functionid");
            strSql.Append(" where f.functionid not in (select top " + page + " f.functionid from (select t.functionid");
            strSql.Append("  from SolvotecUserFunctionRight t where Fuserid ='" + EscapeSqlValue(loginid) + "' or Fuserid ='" + EscapeSqlValue(loginid) + "')A");
            strSql.Append(" left join SolvotecUserfunction f on A.Functionid=f.Functionid");
            strSql.Append(" )");
            // These three display names are filtered out of the returned rows only, not out of the
            // total computed above.
            strSql.Append(" and FDisplayName not in ('我的工作台','免费领取','CRM系统') ) T ");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
        /// <summary>
        /// Same windowing as GetTableBtypeLode, but both the total and the rows are limited to
        /// Btypecategory equal to strWhere.
        /// </summary>
        public override DataTable GetTableBtypeLodeBysale(int page, int pagesize, ref int count, string strWhere, string DBName)//按销售经理查询客户分类情况
        {
            string sql = string.Format("select count(*) from Btypelode t where Btypecategory='{0}'", EscapeSqlValue(strWhere));
            count = Convert.ToInt32(DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(sql));
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select * from (select row_number() over(order by t.fnumber) as rownum,t.* from Btypelode t where Btypecategory='" + EscapeSqlValue(strWhere) + "') as t where rownum>=" + (page + 1) + " and rownum<=" + (page + pagesize) + "");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// Lists customers in the view for one lode id, each with total set to its number of
        /// Planning rows; customers with no Planning rows get a null total through the left join.
        /// </summary>
        public override DataTable GetCustomeresByLode(string strWhere, string DBName)//分类中客户查询（微信用）
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("SELECT A.*,B.total from(SELECT * from  View_WEB_CustomersByLode where lodeid=" + SqlLiteral(strWhere) + ") A left JOIN (SELECT t.cuscode,COUNT(t.FNumber) total from dbo.Planning t GROUP BY t.cuscode)B on A.fcustomerid=B.cuscode");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
        /// <summary>
        /// Unlike the other paged methods, the window filters on a row_number column taken from the
        /// view's own columns; no numbering is computed here.
        /// </summary>
        public override DataTable Getlodecus(int page, int pagesize, ref int count, string strWhere, string DBName)//动态列
        {
            string sql = string.Format("select count(*) from View_WEB_CustomersByLode where lodeid={0}", SqlLiteral(strWhere));
            count = Convert.ToInt32(DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(sql));
            StringBuilder strSql = new StringBuilder();
            strSql.Append(@"select * from (SELECT A.*,B.total from(SELECT * from  View_WEB_CustomersByLode where lodeid=" + SqlLiteral(strWhere) + ") A left JOIN (SELECT t.cuscode," +
                         "COUNT(*) total from dbo.Planning t GROUP BY t.cuscode)B on A.fcustomerid=B.cuscode)" +
                         " as t where row_number>=" + (page + 1) + " and row_number<=" + (page + pagesize) + "");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
        /// <summary>
        /// Swaps a member card with its neighbour in group lodeid. The subquery pairs the nearest
        /// fclass below num (UP) or above num (otherwise) with the row whose fclass equals sort.
        /// The update then gives the sort row the neighbour's position and the neighbour the sort
        /// position. With positions 1, 2, 3 and sort and num both 3, UP turns 3 into 2 and 2 into
        /// 3. When no neighbour exists, as for the first card moving up, the subquery is empty and
        /// no row changes.
        /// </summary>
        public override int UpOrDownCustomersByLode(string lodeid, string sort, string num, string operation, string DBName)//上下客户
        {
            StringBuilder strSql = new StringBuilder();
            // Each argument appears several times in the statement, so it is quoted once here and
            // reused.
            lodeid = SqlLiteral(lodeid);
            sort = SqlLiteral(sort);
            num = SqlLiteral(num);
            // The comparison is case-sensitive, and any value other than UP moves the card down.
            if (operation == "UP")//大客户卡片往上
            {
                strSql.Append("update a set a.fclass=case when a.fclass=" + sort +
                              " then n.fclass else n.cur end from Btypelodeentry a,(select top 1 t.fclass,c.fclass cur from Btypelodeentry t,Btypelodeentry c where t.fnumber=" + lodeid +
                              " and c.fnumber=" + lodeid + " and t.fclass<" + num +
                              " and c.fclass=" + sort + " order by t.fclass desc) n where a.fclass in (n.fclass," + sort +
                              ") and n.fclass<>" + num + " and a.fnumber=" + lodeid + "");
            }
            else
            {
                strSql.Append("update a set a.fclass=case when a.fclass=" + sort +
                             " then n.fclass else n.cur end from Btypelodeentry a,(select top 1 t.fclass,c.fclass cur from Btypelodeentry t,Btypelodeentry c where t.fnumber=" + lodeid +
                             " and c.fnumber=" + lodeid + " and t.fclass>" + num +
                             " and c.fclass=" + sort + " order by t.fclass asc) n where a.fclass in (n.fclass," + sort +
                             ") and n.fclass<>" + num + " and a.fnumber=" + lodeid + "");
            }

            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }
        /// <summary>
        /// Adds member BtypeLode to group strWhere unless that pair already exists. The new fclass
        /// is one more than the number of Btypelode headers whose Fnumber equals BtypeLode, so with
        /// no such header it becomes 1. Returns 0 when the pair exists, otherwise the insert
        /// result.
        /// </summary>
        public override int GetOneAreaSelectByLode(string strWhere, string loginid, string BtypeLode, string DBName)//分组选择一级区域
        {
            int a = 0;
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select t.fnumber,t.fname,t.tctypeid,t.ftotal from  Btypelode t where t.Fnumber=" + SqlLiteral(BtypeLode) + "");
            DataTable d = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
            if (d.Rows.Count > 0)
            {
                a = d.Rows.Count;
            }
            StringBuilder strSql1 = new StringBuilder();
            strSql1.Append("select count(*) as total from  Btypelodeentry where fnumber=" + SqlLiteral(strWhere) + " and fcustomerid=" + SqlLiteral(BtypeLode) + "");
            DataTable d1 = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql1.ToString()).Tables[0];
            int result = 0;
            // The count query always returns exactly one row, so reading row 0 is safe even when
            // no entry matches.
            if (Convert.ToInt32(d1.Rows[0][0]) <= 0)
            {
                a = a + 1;
                StringBuilder strSqlInsert = new StringBuilder();
                // findate holds DateTime.Now formatted by the current culture, and fclass is
                // written as a quoted number.
                strSqlInsert.Append("insert into Btypelodeentry (fnumber,fcustomerid,Muid,findate,fclass) values ('" + EscapeSqlValue(strWhere) + "','" + EscapeSqlValue(BtypeLode) + "','" + EscapeSqlValue(loginid) + "','" + DateTime.Now.ToString() + "','" + a + "')");
                result = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSqlInsert.ToString());
            }
            return result;
        }

        /// <summary>
        /// Selects Btypelode rows whose ftotal equals BtypeLode, filtered by tctypeid when strWhere
        /// is not blank, and inserts one entry per row into group BtypeLode, using that row's
        /// fnumber as fcustomerid. Positions continue after the count of headers whose Fnumber
        /// equals BtypeLode: with one such header, three matched rows get fclass 2, 3 and 4.
        /// Existing entries are not checked, a null strWhere throws, and only the last insert's
        /// result is returned, or 0 when nothing matched.
        /// </summary>
        public override int GetAreaSelectoneByLode(string strWhere, string loginid, string BtypeLode, string DBName)//分组选择一级多个区域
        {
            StringBuilder strSql = new StringBuilder();
            string str = "";
            if (strWhere.ToString().Trim()==string.Empty)
            {
                str = "";
            }
            else
            {
                str = string.Format(" and T.tctypeid in ({0})",SqlLiteralList(strWhere));
            }
            strSql.Append("select t.fnumber,t.fname,t.tctypeid,t.ftotal from  Btypelode t where 1=1"+str+" and t.ftotal=" + SqlLiteral(BtypeLode) + "");
            DataTable d = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
            int result = 0;
            if (d.Rows.Count > 0)
            {
                int a = 0;
                StringBuilder strSql1 = new StringBuilder();
                strSql1.Append("select t.fnumber,t.fname,t.tctypeid,t.ftotal from  Btypelode t where t.Fnumber=" + SqlLiteral(BtypeLode) + "");
                DataTable d1 = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql1.ToString()).Tables[0];
                if (d1.Rows.Count > 0)
                {
                    a = d1.Rows.Count;
                }
                for (int i = 0; i < d.Rows.Count; i++)
                {
                    a = a + 1;
                    StringBuilder strSql2 = new StringBuilder();
                    strSql2.Append("insert into Btypelodeentry (fcustomerid,fnumber,Muid,findate,fclass) values ('" + EscapeSqlValue(d.Rows[i][0].ToString()) + "','" + EscapeSqlValue(BtypeLode) + "','" + EscapeSqlValue(loginid) + "','" + DateTime.Now.ToString() + "','" + a + "')");
                    result = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql2.ToString());
                }
            }
            return result;

        }
        /// <summary>
        /// Moves the entry for group num and customer lodeid to fclass 2000 and shifts every other
        /// entry in the group up by one. For positions 1, 2 and 3, removing the second gives 2,
        /// 2000 and 4.
        /// </summary>
        public override int DelCusLode(string num, string lodeid, string DBName)//删除客户
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("update Btypelodeentry set FClass=case when fnumber=" + SqlLiteral(num) + " and FCustomerId=" + SqlLiteral(lodeid) + "  then 2000 else FClass+1 end where Fnumber=" + SqlLiteral(num) + "");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        /// <summary>
        /// Visit history for one window of rows. sql1 filters the merged union by FMarket and
        /// FDate, while sql2 filters only the FollowRecord branch by FStartTime. Each filter is
        /// added only when its argument is non-empty, and dates are compared as quoted text.
        /// </summary>
        public override DataTable GetViewCusBaiFangList(int page, int pagesize, ref int count, string userid, string begindate, string enddate,string DBName)//CRM查看客户拜访客户信息
        {
            string sql1 = string.Empty;
            string sql2 = string.Empty;

            if (!string.IsNullOrEmpty(userid))
            {
                sql1 = string.Format("{0} and FMarket='{1}'", sql1, EscapeSqlValue(userid));
            }
            if (!string.IsNullOrEmpty(begindate))
            {
                sql1 = string.Format("{0} and FDate>='{1}'", sql1, EscapeSqlValue(begindate));
                sql2 = string.Format("{0} and a.FStartTime>='{1}'", sql2, EscapeSqlValue(begindate));
            }
            if (!string.IsNullOrEmpty(enddate))
            {
                sql1 = string.Format("{0} and FDate<='{1}'", sql1, EscapeSqlValue(enddate));
                sql2 = string.Format("{0} and a.FStartTime<='{1}'", sql2, EscapeSqlValue(enddate));
            }
            string tsql = string.Format(@"select * from(
select c.FDate as Fdate,remark=case isnull(b.Fmemo,'') when '' then '拜访' else '电话拜访'end,a.FMarket
from Customers c
left join PlanningDetail b on c.FCustomerId=b.Fcusid
left join Planning a on a.FNumber=b.FNumber 
union all
select a.FStartTime as Fdate,remark=case a.FRemindType when '2' then '电话拜访' else '拜访' end,a.FFollowMan as FMarket
from FollowRecord a 
left join Customers b on a.FCustomerID=b.FCustomerID where 1=1{1}) as t where 1=1{0}", sql1, sql2);

            // The total is taken from Rows.Count of the full result, so every matching row is
            // fetched just to be counted.
            count = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(tsql).Tables[0].Rows.Count;
            // Rows are numbered by FID descending and page is a row offset, as in the other
            // methods. In the first branch, the inner join keeps only customers that have at least
            // one FollowRecord.
            string sql = string.Format(@"select * from(select row_number() over(order by t.FID desc) as rownum,t.* from(
select c.FCustomerId,c.FAbbrName,c.FLinkMan1,c.FTel as FTel1,
case c.FAddress WHEN null THEN e.FAddress else c.FAddress end FAddress,
e.FCompanyID,e.FCompanyName,b.FMemo as Remark,a.FAgenda as Remark1,d.FDepartment,
a.FMarket,a.FID,a.FStartTime as Fdate,a.FEndtime as FendDate ,d.FAddress as Planing_Address,g.FDate as AddDate
from Customers c
left join PlanningDetail b on c.FCustomerId=b.Fcusid
left join Planning a on a.FNumber=b.FNumber
left join SolvotecUserInfo d on a.FMarket=d.FName
left join CompanyInfo e on d.FCompanyID=e.FCompanyID
inner join FollowRecord g on c.FCustomerId=g.FCustomerId 
------
 union all 
 select c.FCustomerId,c.FAbbrName,c.FLinkMan1,c.FTel as FTel1,case c.FAddress WHEN null THEN e.FAddress else c.FAddress end FAddress,e.FCompanyID,e.FCompanyName,
a.FAddress as Remark,a.FAgenda as Remark1,d.FDepartment,a.FFollowMan as FMarket,a.FID,a.FStartTime as Fdate,a.FEndtime as FendDate ,d.FAddress as Planing_Address,
a.FEditFds as AddDate from Customers c 
left join FollowRecord a on c.FCustomerId=a.FCustomerId 
left join SolvotecUserInfo d on a.FFollowMan=d.FGXr 
left join CompanyInfo e on d.FCompanyID=e.FCompanyID where 1=1{1}--查看客户拜访客户
)as t where 1=1{0}) as t where rownum>={2} and rownum<={3} order by t.FID desc", sql1, sql2, page + 1, page + pagesize);

            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }
    }
}
