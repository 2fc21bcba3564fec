/*
 * Builds and runs SQL text for sales visit records, call planning, salesperson lists and function
 * rights, then returns a DataTable or an affected-row count from the helper that
 * SQLDBManger.getDbHelper returns for DBName. The paged list methods set count through a ref
 * parameter with one query, then fetch one page with a second query. That page query takes TOP
 * pagesize rows whose key is NOT IN the first page keys under the same ordering, so page is a row
 * offset rather than a page number. GetVisitDetailList also copies or deletes detail rows and may
 * rebuild the Sales_Call_Planning table before doing so.
 */
using System;
using System.Linq;
using System.Text;
using DBUtility.DBManager;
using System.Data;
using System.Data.SQLite;

namespace DBUtility.WEBEditionName
{
    public partial class SyraNixV81 : BaseWEBEditionName
    {
        #region 解決新舊代碼問題
        /// <summary>
        /// 獲得拜訪記錄列表
        /// </summary>
        /// <param name="page">當前頁面</param>
        /// <param name="pagesize">每頁大小</param>
        /// <param name="count">總數量</param>
        /// <param name="userid">業務員</param>
        /// <param name="begindate">開始日期</param>
        /// <param name="enddate">結束日期</param>
        /// <param name="DBName">資料庫名稱</param>
        /// <returns></returns>
        public override DataTable GetViewCusBaiFangList(int page, int pagesize, ref int count, string userid, string begindate, string enddate, string DBName)
        {
            // where filters the joined Sales_voucher rows through alias b, while where_nh carries
            // only the date bounds, without a prefix, for Sales_voucher_nh.
            string where = string.Empty;
            string where_nh = string.Empty;
            // The inputs are escaped once here, so every later concatenation, including the main
            // query's own date bounds, uses the escaped values.
            userid = EscapeSqlLiteral(userid);
            begindate = EscapeSqlLiteral(begindate);
            enddate = EscapeSqlLiteral(enddate);
            // Only the Sales_voucher side is filtered by salesperson; Sales_voucher_nh rows are
            // not narrowed by userid.
            if (!string.IsNullOrEmpty(userid))
            {
                where += string.Format(" and b.{0}={1}{2}{1} ", "salesid", "'", userid);
            }
            // Each bound is appended only when present, so an empty begindate or enddate leaves
            // that side of the range open in the count query.
            if (!string.IsNullOrEmpty(begindate))
            {
                where += string.Format(" and b.{0}>={1}{2}{1} ", "createdate", "'", begindate);
                where_nh += string.Format(" and {0}>={1}{2}{1} ", "createdate", "'", begindate);
            }
            if (!string.IsNullOrEmpty(enddate))
            {
                where += string.Format(" and b.{0}<={1}{2}{1} ", "createdate", "'", enddate);
                where_nh += string.Format(" and {0}<={1}{2}{1} ", "createdate", "'", enddate);
            }

            // The count query is the UNION of the filtered voucher join and the filtered nh rows;
            // UNION drops duplicate rows before counting.
            string countsql = string.Format(@"select * from Sales_voucher  as b
left join Sales_voucher_detail  as c on b.billid=c.billid  where 1=1   {0} 
union
select * from 
Sales_voucher_nh  where 1=1 {1}
        ", where, where_nh);
            // count is the number of rows in the DataTable, so the whole count result set is read
            // into memory to get it.
            count = (int)SQLDBManger.getDbHelper(DBName).Query(countsql).Tables[0].Rows.Count;
            // Both union arms are projected onto the same eleven columns. The nh arm fills billid
            // and billtype with '无', amount with '0', location fields with '' and createrdate from
            // begindate. The voucher arm formats createdate with style 120 (yyyy-mm-dd hh:mi:ss).
            // These date bounds are always added, even when empty. The inner query collects the
            // first page createrdate values in descending order, and the outer query takes the
            // next pagesize rows whose createrdate is not among them. Rows that share a
            // createrdate are kept or skipped together.
            string sql = "select top " + pagesize + @" * from
(
select '无' as billid, xgjl as remark , fooduser as ename,  getdate() as zdatetime,customermid as customer,begindate as createrdate ,'无' as billtype ,'0' as amount ,'' as pro,'' as city,'' as area from
Sales_voucher_nh where begindate>='" + begindate + "' and begindate<='" + enddate + "' and createdate>='" + begindate + "' and createdate<='" + enddate + @"'
union
select b.billid,b.remark,b.ename,getdate() as zdatetime,b.customer,CONVERT(varchar(19),b.createdate,120) as createrdate ,b.billtype ,c.amount,b.pro,b.city,b.area
from Sales_voucher  as b
left join Sales_voucher_detail  as c on b.billid=c.billid
where b.createdate>='" + begindate + "' and b.createdate<='" + enddate + "' " + where + @"
)w where w.createrdate not in
(
select top " + page + @" w2.createrdate from
(
select '无' as billid, xgjl as remark , fooduser as ename,  getdate() as zdatetime,customermid as customer,begindate as createrdate ,'无' as billtype ,'0' as amount ,'' as pro,'' as city,'' as area from
Sales_voucher_nh where begindate>='" + begindate + "' and begindate<='" + enddate + "' and createdate>='" + begindate + "' and createdate<='" + enddate + @"'
union
select b.billid,b.remark,b.ename,getdate() as zdatetime,b.customer,CONVERT(varchar(19),b.createdate,120) as createrdate ,b.billtype ,c.amount,b.pro,b.city,b.area
from Sales_voucher  as b
left join Sales_voucher_detail  as c on b.billid=c.billid
where b.createdate>='" + begindate + "' and b.createdate<='" + enddate + "' " + where + @"
)w2 order by w2.createrdate desc
) order by w.createrdate desc
";
            string sql1 = string.Format(sql);
            return SQLDBManger.getDbHelper(DBName).Query(sql1).Tables[0];
        }

        /// <summary>
        /// 拜訪
        /// </summary>
        /// <param name="page">當前頁</param>
        /// <param name="pagesize">每頁數量</param>
        /// <param name="count">總數</param>
        /// <param name="state">類型(追蹤或者其它)</param>
        /// <param name="billid">單據編號</param>
        /// <param name="billdate">開始時間</param>
        /// <param name="enddate">結束時間</param>
        /// <param name="DBName">系統資料庫</param>
        /// <returns></returns>
        public override DataTable GetVisitDetailList(int page, int pagesize, ref int count, string state, string billid, string billdate, string enddate, string DBName)
        {
            // State "1" archives the matching detail rows into Sales_record_detail_back; any other
            // state, null included, deletes them. After that, both branches return the same paged
            // listing.
            if (string.Equals(state, "1"))
            {
                // Only the billid and the createDateTime range select the rows; the archive copies
                // the listed columns one to one.
                StringBuilder sb = new StringBuilder();
                sb.Append(string.Format(@"
                    insert into Sales_record_detail_back(billId,customer,saleId,txDate,createby,createdate,record,customerType,customerType_other,customerStatus,isCall,isVisit,isNextVisit,nextVisitDateTime,pId,createDateTime,rdtime,stime,ltime,questionid,zsmessage,result,improvementmeans,begindate,ovdate,years,lxfs)
                    select billId,customer,saleId,txDate,createby,createdate,record,customerType,customerType_other,customerStatus,isCall,isVisit,isNextVisit,nextVisitDateTime,pId,createDateTime,rdtime,stime,ltime,questionid,zsmessage,result,improvementmeans,begindate,ovdate,years,lxfs from Sales_record_detail where billId='{0}' and createDateTime>='{1}' and createDateTime<='{2}'
                    ", EscapeSqlLiteral(billid), EscapeSqlLiteral(billdate), EscapeSqlLiteral(enddate)));

                StringBuilder isold = new StringBuilder();
                string isold_ = "2";
                // Looks up updateGrade in sqlite_master, and the CREATE TABLE below runs only when
                // the lookup result equals 'updateGrade'.
                StringBuilder sbMaster = isold.Append("select * from sqlite_master where type='table' and name='updateGrade'");
                isold_ = SQLDBManger.getDbHelper(DBName).sqltoname(sbMaster.ToString(), 0);
                if (string.Equals(isold_, "updateGrade"))
                {
                    isold = new StringBuilder();
                    isold.Append(@"CREATE TABLE 'updateGrade' ([Id] INT(9),[NewNum] varchar(25))");
                    int aa = SQLDBManger.getDbHelper(DBName).ExecuteSql(isold.ToString());
                }


                isold = new StringBuilder();
                // T-SQL batch: when Sales_Call_Planning still has a column named Id, the table is
                // rebuilt without it. A new table keyed on billid is created, the ten listed
                // columns are copied over, the old table is dropped and the new one is renamed
                // into place. Once Id is gone the IF is false, so later calls do nothing here. The
                // copy fails on null or duplicate billid values because of the primary key.
                isold.Append(@"IF(SELECT  name FROM   syscolumns WHERE    id=object_id(N'Sales_Call_Planning') and  name = 'Id' ) = 'Id' begin");
                isold.Append(@" create table [dbo].[TEMD_Sales_Call_Planning]");
                isold.Append(@"([billid]                      VARCHAR (100)    NOT NULL,");
                isold.Append(@"[etypeid]                      INT              NULL, [planTime]        VARCHAR(100)    NULL, [createdate] VARCHAR(100) NULL,");
                isold.Append(@"[createby]                     VARCHAR (100)    NULL,");
                isold.Append(@"[earlyInTime]                  VARCHAR (100)    NULL,");
                isold.Append(@"[lateOutTime]                  VARCHAR (100)    NULL, [flag] VARCHAR(100) NULL, [newmarket] VARCHAR(25) NULL, [fieldmarket] VARCHAR(25) NULL,");
                isold.Append(@"PRIMARY KEY ([billid]))");

                isold.Append(@" insert into TEMD_Sales_Call_Planning(billid,etypeid,planTime,createdate,createby,earlyInTime,lateOutTime,flag,newmarket,fieldmarket)");
                isold.Append(@" select billid,etypeid,planTime,createdate,createby,earlyInTime,lateOutTime,flag,newmarket,fieldmarket from Sales_Call_Planning");
                isold.Append(@" drop table Sales_Call_Planning");
                isold.Append(@" EXEC sp_rename 'TEMD_Sales_Call_Planning' , 'Sales_Call_Planning' ");
                isold.Append(@" end");


                // The table rebuild runs before the archive insert, so the copy always happens
                // after any schema change.
                int a = SQLDBManger.getDbHelper(DBName).ExecuteSql(isold.ToString());
                StringBuilder sbInsert = new StringBuilder();
                sbInsert.Append(string.Format(sb.ToString()));
                int b = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sbInsert.ToString());

                // The total counts every Sales_record_detail row, not only the rows of this billid
                // or date range.
                StringBuilder sbsale = new StringBuilder();
                sbsale.Append(@"select count(111) from Sales_record_detail");
                count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(sbsale.ToString());
                StringBuilder sb24 = new StringBuilder();
                // The page is ordered by createDateTime ascending. With page 20 and pagesize 10,
                // the inner query lists the first 20 createDateTime values and the outer query
                // returns the next 10 rows.
                sb24.Append(string.Format(@"select top {0}* from Sales_record_detail where createDateTime not in
(
select top {1} createDateTime from Sales_record_detail order by createDateTime
)
order by createDateTime
", pagesize, page));
                return SQLDBManger.getDbHelper(DBName).Query(sb24.ToString()).Tables[0];
            }
            else
            {
                // The delete uses the same billid and createDateTime range as the archive branch,
                // so it removes exactly the rows that state "1" would copy.
                StringBuilder sb = new StringBuilder();
                sb.Append(string.Format(@"
                delete  FROM Sales_record_detail where createDateTime>='{1}' and createDateTime<='{2}' and billId='{0}'
                    ", EscapeSqlLiteral(billid), EscapeSqlLiteral(billdate), EscapeSqlLiteral(enddate)));
                
                StringBuilder isold = new StringBuilder();
                string isold_ = "2";
                // Same updateGrade lookup as the archive branch.
                StringBuilder sbMaster = isold.Append("select * from sqlite_master where type='table' and name='updateGrade'");
                isold_ = SQLDBManger.getDbHelper(DBName).sqltoname(sbMaster.ToString(), 0);
                if (string.Equals(isold_, "updateGrade"))
                {
                    isold = new StringBuilder();
                    isold.Append(@"CREATE TABLE 'updateGrade' ([Id] INT(9),[NewNum] varchar(25))");
                    int aa = SQLDBManger.getDbHelper(DBName).ExecuteSql(isold.ToString());
                }

                // Same conditional rebuild of Sales_Call_Planning as the archive branch, run
                // before the delete.
                isold = new StringBuilder();
                isold.Append(@"IF(SELECT  name FROM   syscolumns WHERE    id=object_id(N'Sales_Call_Planning') and  name = 'Id' ) = 'Id' begin");
                isold.Append(@" create table [dbo].[TEMD_Sales_Call_Planning]");
                isold.Append(@"([billid]                      VARCHAR (100)    NOT NULL,");
                isold.Append(@"[etypeid]                      INT              NULL, [planTime]        VARCHAR(100)    NULL, [createdate] VARCHAR(100) NULL,");
                isold.Append(@"[createby]                     VARCHAR (100)    NULL,");
                isold.Append(@"[earlyInTime]                  VARCHAR (100)    NULL,");
                isold.Append(@"[lateOutTime]                  VARCHAR (100)    NULL, [flag] VARCHAR(100) NULL, [newmarket] VARCHAR(25) NULL, [fieldmarket] VARCHAR(25) NULL,");
                isold.Append(@"PRIMARY KEY ([billid]))");
                isold.Append(@" insert into TEMD_Sales_Call_Planning(billid,etypeid,planTime,createdate,createby,earlyInTime,lateOutTime,flag,newmarket,fieldmarket)");
                isold.Append(@" select billid,etypeid,planTime,createdate,createby,earlyInTime,lateOutTime,flag,newmarket,fieldmarket from Sales_Call_Planning");
                isold.Append(@" drop table Sales_Call_Planning");
                isold.Append(@" EXEC sp_rename 'TEMD_Sales_Call_Planning' , 'Sales_Call_Planning' ");
                isold.Append(@" end");

                int a = SQLDBManger.getDbHelper(DBName).ExecuteSql(isold.ToString());
                StringBuilder sbDelete = new StringBuilder();
                sbDelete.Append(string.Format(sb.ToString()));
                int b = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sbDelete.ToString());

                // count again covers the whole Sales_record_detail table after the delete.
                StringBuilder sb19 = new StringBuilder();
                sb19.Append(@"select count(111) from Sales_record_detail");
                count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(sb19.ToString());
                StringBuilder sb20 = new StringBuilder();
                // Same ascending createDateTime paging as the archive branch.
                sb20.Append(string.Format(@"select top {0}* from Sales_record_detail where createDateTime not in
(
select top {1} createDateTime from Sales_record_detail order by createDateTime
)
order by createDateTime
", pagesize, page));
                return SQLDBManger.getDbHelper(DBName).Query(sb20.ToString()).Tables[0];
            }
        }

        /// <summary>
        /// 拜访計劃
        /// </summary>
        /// <param name="billid">單據</param>
        /// <param name="strdate">開始時間</param>
        /// <param name="enddate">結束日期</param>
        /// <param name="etypeid">業務員</param>
        /// <param name="LoginId">登錄人</param>
        /// <returns></returns>
        public override int SaveCallPlanning(string billid, string strdate, string enddate, string etypeid, string LoginId, string DBName)
        {
            // The warehouse is looked up from fooduser by the salesperson id; when no row matches
            // it stays empty.
            string warehouse = string.Empty;//對應的辦事處
            string cmd = string.Format(@"select {0} from fooduser where {1}={2}{3}{2}   ", "warehouseid", "id", "'", EscapeSqlLiteral(etypeid));
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(cmd).Tables[0];
            if (dt.Rows.Count > 0)
            {
                warehouse = dt.Rows[0]["warehouseid"].ToString();
            }
            // Convert.ToDateTime throws FormatException on unparseable text, and a null string
            // gives DateTime.MinValue.
            DateTime dtbegin = Convert.ToDateTime(strdate);
            DateTime dtend = Convert.ToDateTime(enddate);
            // The day count includes both ends: the same start and end day give 1, and an end
            // three days after the start gives 4.
            int days = (dtend - dtbegin).Days + 1;
            // Values map by position: etypeid, warehouse, strdate into createdate, enddate into
            // createby, days into earlyInTime, LoginId into lateOutTime, and billid. warehouse is
            // spliced in without quotes, so it goes in as a bare SQL value.
            string sqlstr = "insert into  Sales_Call_Planning(etypeid,warehouseid, createdate, createby, earlyInTime, lateOutTime,billid) select '" + EscapeSqlLiteral(etypeid) + "'," + warehouse + ", " + "'" + EscapeSqlLiteral(strdate) + "'" + "," + "'" + EscapeSqlLiteral(enddate) + "'" + "," + days + ",'" + EscapeSqlLiteral(LoginId) + "','" + EscapeSqlLiteral(billid) + "'";
            // Returns whatever ExcueNoQuery reports for the single INSERT ... SELECT.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlstr);
        }

        /// <summary>
        /// 獲取業務員名單
        /// </summary>
        /// <param name="type">類型</param>
        /// <param name="DBName">資料庫</param>
        /// <returns></returns>
        public override DataTable GetBelratorUser(int page, int pagesize, ref int count, string type, string DBName)
        {
            // Type "1" limits the count to users with a non-empty ename; any other type counts all
            // joined rows.
            string where = string.Empty;
            if (string.Equals(type, "1"))
            {
                where += string.Format(" where fooduser.ename is not null and fooduser.ename <> ''  ");
            }
            // count includes one row per fooduserdetail match, so a user with several detail rows
            // is counted more than once.
            string countsql = string.Format(@"select count(111) from fooduser left join fooduserdetail on fooduser.id=fooduserdetail.fooduserid 
                                            left join warehouse on fooduserdetail.warehouseid=warehouse.warehouseid {0}", where);
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(countsql);
            StringBuilder strSql = new StringBuilder();
            // The page query does not use where. It orders by id ascending and skips the first
            // page ids, so with page 0 it returns the first pagesize joined rows.
            strSql.Append(string.Format(@"
                    select top {0} * from fooduser left join fooduserdetail on fooduser.id=fooduserdetail.fooduserid 
                    left join warehouse on fooduserdetail.warehouseid=warehouse.warehouseid   where id not in
                    (
                    select top {1} id from fooduser left join fooduserdetail on fooduser.id=fooduserdetail.fooduserid 
                    left join warehouse on fooduserdetail.warehouseid=warehouse.warehouseid   order by id asc
                    ) order by id asc
                    ", pagesize, page));

            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// 獲得未分配的權限列表
        /// </summary>
        /// <param name="loginid">登錄人</param>
        /// <param name="DBName">資料庫</param>
        /// <returns></returns>
        public override DataTable GetNotInRights(string loginid, string DBName)
        {
            // Returns the functions whose id has no sysrightsdetail row for kindid equal to
            // loginid, that is, the rights not yet given to that kind.
            string sql = string.Format(@"select * from sysfunctions  where 
                id not in(select funid from sysrightsdetail where kindid={0})
                ", "'" + EscapeSqlLiteral(loginid) + "'");
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// 獲得所有權限
        /// </summary>
        /// <param name="page">當前頁面</param>
        /// <param name="pagesize">每頁大小</param>
        /// <param name="count">總數</param>
        /// <param name="loginid">登錄人</param>
        /// <param name="DBName">資料庫</param>
        /// <returns></returns>
        public override DataTable GetData(int page, int pagesize, ref int count, string loginid, string DBName)
        {
            // The count covers the rights of this kind whose issure is '1'. Because the WHERE
            // tests kindid, the LEFT JOIN keeps only matched rows.
            string sql1 = string.Format(@"select count(1111) from 
                                    sysfunctions
                                    left join sysrightsdetail on sysrightsdetail.funid = sysfunctions.id
                                    where kindid={0} and issure = '1' ", "'" + EscapeSqlLiteral(loginid) + "'");
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(sql1);
            StringBuilder strSql = new StringBuilder();
            // Each row carries the sysrightsdetail id as rightId. Paging orders by sysfunctions.id
            // and skips the first page ids under the same filter.
            strSql.Append(string.Format(@"
                select top {0} sysfunctions.*,sysrightsdetail.id as rightId from 
                sysfunctions
                left join sysrightsdetail on sysrightsdetail.funid = sysfunctions.id
                where kindid={1} and issure = '1' and sysfunctions.id not in
                (
                select top {2} sysfunctions.id from
                sysfunctions
                left join sysrightsdetail on sysrightsdetail.funid = sysfunctions.id
                where kindid={3} and issure = '1' order by sysfunctions.id 
                ) order by sysfunctions.id
                ", pagesize, "'" + EscapeSqlLiteral(loginid) + "'", page, "'" + EscapeSqlLiteral(loginid) + "'"));
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// 分配權限
        /// </summary>
        /// <param name="loginid">登錄人</param>
        /// <param name="sqlstr">語句</param>
        /// <param name="DBName">資料庫</param>
        /// <returns></returns>
        public override int UpdateJurisdiction(string loginid, string sqlstr, string DBName)
        {
            // Runs the caller-built sqlstr exactly as given and returns ExcueNoQuery's result; no
            // escaping is applied here.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlstr);
        }

        /// <summary>
        /// 刪除系統權限
        /// </summary>
        /// <param name="num">序號</param>
        /// <param name="rightid">權限類別</param>
        /// <param name="DBName">資料庫</param>
        /// <returns></returns>
        public override int DelJurisdiction(string num, string rightid, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // rightid is matched against kindid and num against the row id, so the delete removes
            // at most the rows with that id within that kind.
            sb.Append(string.Format(@"delete from sysrightsdetail where kindid='{0}' and id='{1}'", EscapeSqlLiteral(rightid), EscapeSqlLiteral(num)));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
        }

        /// <summary>
        /// 獲得拜訪計劃列表 登錄的人
        /// </summary>
        /// <param name="loginid">登錄人</param>
        /// <param name="date">日期</param>
        /// <param name="endDate">結束日期</param>
        /// <returns></returns>
        public override DataTable GetCallPlanningList(int page, int pagesize, ref int count, string loginid, string date, string endDate, string DBName)
        {
            // Each non-empty argument adds an equality filter: loginid on createby, date on
            // createdate and endDate on an enddate column.
            StringBuilder str = new StringBuilder();
            if (!string.IsNullOrEmpty(loginid))
            {
                str.Append(string.Format(" and {0}={1}{2}{1} ", "createby", "'", EscapeSqlLiteral(loginid)));
            }
            if (!string.IsNullOrEmpty(date))
            {
                str.Append(string.Format(" and {0}={1}{2}{1} ", "createdate", "'", EscapeSqlLiteral(date)));
            }
            if (!string.IsNullOrEmpty(endDate))
            {
                str.Append(string.Format(" and {0}={1}{2}{1} ", "enddate", "'", EscapeSqlLiteral(endDate)));
            }
            // The same filter text is used for the count, for the skip subquery and for the page,
            // so all three see the same rows.
            string sql1 = string.Format(@"select count(1) from Sales_Call_Planning
                                                             where 1=1 {0}  ", str);
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(sql1);
            StringBuilder strSql = new StringBuilder();
            // Rows are ordered by createdate descending, then billid descending. The first page
            // billids in that order are skipped, and the next pagesize rows are returned.
            strSql.Append(string.Format(@"select top {0} * from Sales_Call_Planning
                                                             where 1=1 {1} 
                      and billid not in
(
select top {2} billid from Sales_Call_Planning  where 1=1 {3}   order by createdate desc,billid desc
)
order by createdate desc,billid desc
                ", pagesize, str, page, str));

            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// 獲得所有訪問記錄
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetAllCallPlanningList(string DBName)
        {
            // Returns every Sales_Call_Planning row with no filter, paging or ordering.
            StringBuilder sqlstr = new StringBuilder();
            sqlstr.Append("select * from Sales_Call_Planning");

            return SQLDBManger.getDbHelper(DBName).Query(sqlstr.ToString()).Tables[0];
        }
        #endregion
    }
}
