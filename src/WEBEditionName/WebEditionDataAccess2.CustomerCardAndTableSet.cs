/*
 * Reads and writes prepayment bills, member recharge cards, window settings, image-center rows and
 * holidays, each method building SQL text and running it through SQLDBManger.getDbHelper(DBName)
 * on the database the caller names. Filter values pass through EscapeSqlText and are joined into a
 * WHERE fragment. That fragment either goes straight into a COUNT query or is handed as one quoted
 * string to a stored procedure that pages or totals the data. GetCustomerCardStat and
 * GetBillListData share the physical table TableTotal: each drops it if present, recreates it,
 * fills it through SelectTotal10_PELTEZA_Proc10 and then joins it to ICPrePayBill. Its columns
 * depend on which of the two ran last. Paged methods return the total row count through a ref
 * argument, taken from a separate count query.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using DBUtility.DBManager;
using System.Data.SqlClient;

namespace DBUtility.WEBEditionName
{
    public partial class WebEditionDataAccess2 : BaseWEBEditionName
    {
        #region 加载单据
        /// <summary>
        /// Pages prepayment bills by running a count query and then a paging procedure with the
        /// same filter fragment, so count matches the filter the procedure receives.
        /// </summary>
        public override DataTable GetContent(string loginId, string cusname, string nub, int pageSize, int page, ref int count, string DBName)
        {

            // The fragment starts empty and each condition begins with " AND ", so it can follow
            // "WHERE 1=1" directly; with no filters every bill is counted.
            string strWhere = "";
            if (!string.IsNullOrEmpty(loginId))//经手人ID
            {
                strWhere = strWhere + string.Format(@" AND JSR.Number = '{0}'", EscapeSqlText(loginId));
            }
            if (!string.IsNullOrEmpty(cusname))//客户
            {
                strWhere = strWhere + string.Format(@" AND B.FullName like '%{0}%'", EscapeSqlText(cusname));
            }
            if (!string.IsNullOrEmpty(nub))//单据编号
            {
                strWhere = strWhere + string.Format(@" AND A.FNumber = '{0}'", EscapeSqlText(nub));
            }

            // B and JSR are joined here because the filters refer to B.FullName and JSR.Number,
            // and the count would fail on those aliases without the joins.
            var sql = "SELECT COUNT(1) FROM ICPrePayBill A LEFT JOIN t_Contact B ON A.FTranType = B.FItemID LEFT JOIN t_Emp JSR ON A.FManagerTo = JSR.FItemID WHERE 1=1 " + strWhere;

            DataTable dt_total = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            // The count is returned through the ref argument before the page itself is read.
            count = int.Parse(dt_total.Rows[0][0].ToString());//总条数

            //分页组合sql语句得到所有的数据
            string str_Sql = @"EXEC SelectSeachTableDJ_PELTEZA_Proc10 {0},{1},'{2}'";
            // The fragment already holds quoted values, so it goes through EscapeSqlText a second
            // time before being wrapped as a single string literal for the procedure.
            string str_ProSql = string.Format(str_Sql, pageSize, page, EscapeSqlText(strWhere));

            return SQLDBManger.getDbHelper(DBName).Query(str_ProSql).Tables[0];
        }

        /// <summary>
        /// 会员充值卡
        /// </summary>
        /// <returns>会员充值卡数据</returns>
        public override DataTable GetCustomerCard(string begindate, string enddate, string btypeid, string loginid, int pageSize, int page, ref int count, string DBName)
        {
            // The conditions use alias t, which matches "ICMember t" in the count query below.
            string strWhere = string.Empty;
            if (!string.IsNullOrEmpty(btypeid))//客户
            {
                strWhere = strWhere + @" AND t.FCompanyID='" + EscapeSqlText(btypeid) + "'";
            }
            if (!string.IsNullOrEmpty(loginid))//经手人ID
            {
                strWhere = strWhere + @" AND t.FUserID='" + EscapeSqlText(loginid) + "'";
            }
            // Dates are kept as text and compared inside quotes, so the database converts them;
            // both bounds are inclusive.
            if (!string.IsNullOrEmpty(begindate))//开始日期
            {
                strWhere = strWhere + @" AND t.Fdate>='" + EscapeSqlText(begindate) + "'";
            }
            if (!string.IsNullOrEmpty(enddate))//结束日期
            {
                strWhere = strWhere + @" AND t.Fdate<='" + EscapeSqlText(enddate) + "'";
            }

            string Sql = string.Format(@"EXEC SelectDataICMember1_PELTEZA_Proc10 {0},{1},'{2}'", pageSize, page, EscapeSqlText(strWhere));
            string name = "SELECT COUNT(1) num FROM ICMember t WHERE 1=1 " + strWhere;

            // The count query runs before the page query, and count is set from its first cell.
            DataTable Countdt = SQLDBManger.getDbHelper(DBName).Query(name).Tables[0];
            count = int.Parse(Countdt.Rows[0][0].ToString());

            return SQLDBManger.getDbHelper(DBName).Query(Sql).Tables[0];
        }

        /// <summary>
        /// 会员充值卡统计
        /// </summary>
        public override DataTable GetCustomerCardStat(string contion, ref DataTable dtTitle, string DBName)
        {
            // Rebuilds TableTotal with a Card column, fills it from the procedure using contion,
            // returns the distinct Card values through dtTitle and returns per-bill totals joined
            // from the table.
            StringBuilder sb = new StringBuilder();
            string isHasTmpTable = "";
            // A user table ('U') named TableTotal is looked up in sysobjects; sqltoname returns
            // its name only when it exists.
            string sql_index = @"select name from sysobjects where id = object_Id('TableTotal') and type='U'";
            isHasTmpTable = SQLDBManger.getDbHelper(DBName).sqltoname(sql_index, 0);
            int flag;
            string sql;
            // The drop must come before the CREATE below, which fails if the table is still there.
            if (isHasTmpTable == "TableTotal")
            {
                //drop表
                sb = new StringBuilder();
                sb.Append(@"drop table TableTotal ");
                bool dropsuccee = SQLDBManger.getDbHelper(DBName).ExecuteSql(sb.ToString()) > 0;
            }

            sb = new StringBuilder();
            sb.Append("Create Table TableTotal (	FInterID int  ");
            sb.Append("	,FStatus int ");
            sb.Append(",FTotalCostFor decimal(18,2),FTotalCost decimal(18,2)");
            sb.Append(",FDisRate decimal(18,2),AIRED decimal(18,2)");
            sb.Append(",Card varchar(max) ) ");

            flag = SQLDBManger.getDbHelper(DBName).ExecuteSql(sb.ToString());

            // A null condition becomes an empty string, so the procedure gets '' rather than a
            // broken literal.
            sql = @"EXEC SelectTotal10_PELTEZA_Proc10 '" + EscapeSqlText(contion ?? string.Empty) + "'";
            flag = SQLDBManger.getDbHelper(DBName).ExecuteSql(sql);

            string sql_2 = @"SELECT DISTINCT Card FROM TableTotal";
            // The distinct card values come back through the ref parameter, for the caller to use
            // as column titles.
            dtTitle = SQLDBManger.getDbHelper(DBName).Query(sql_2).Tables[0];

            sb = new StringBuilder();
            sb.Append("Select t5.FInterID,  ");
            // Amounts are multiplied by FStatus before summing. With status 1 or 0, a row with
            // FTotalCostFor 100 and status 0 adds 0 to WithTax.
            sb.Append("t5.FStatus,t5.billno billno,t5.lift lift,t5.FDate datatime,t5.Palm Palm,SUM(t5.WithTax*t5.FStatus)WithTax,SUM(t5.Aired*t5.FStatus)Aired,t5.FNote description from ( Select t1.FInterID,t2.FStatus,t1.billno billno,t1.lift lift,t1.FDate,t2.FTotalCostFor WithTax,t2.AIRED Aired,t3.FName Palm,t4.FNote from ( ");
            sb.Append("Select t.*,e.FName lift from ( Select A.FInterID,A.FNumber BillNo,t.FName phone,A.FDate,A.FDeptID,A.FManagerTo from ICPrePayBill  A left join T_Contact t on A.FTranTypeTo=t.FItemID where A.FTranType=91 ");
            sb.Append(") t left join t_Dept e on t.FDeptID=e.FItemID ");
            // The "t2.Card IS NOT NULL" test drops bills with no matching TableTotal row, so only
            // bills the procedure wrote out are listed. A.FTranType=91 limits the bills to one
            // transaction type.
            sb.Append(") t1 left join TableTotal t2 on t1.FInterID=t2.FInterID left join t_Emp t3 on t1.FManagerTo=t3.FItemID LEFT JOIN (SELECT ICPrePayBill.FInterID,ICPrePayBill.FNote from ICPrePayBill) t4 ON t1.FInterID = t4.FInterID WHERE t2.Card IS NOT NULL ) t5 ");
            sb.Append("GROUP BY t5.FInterID,t5.billno,t5.lift,t5.FDate,t5.Palm,t5.FStatus,t5.FNote");

            string sql_3 = sb.ToString();
            return SQLDBManger.getDbHelper(DBName).Query(sql_3).Tables[0];
        }

        /// <summary>
        /// 会员充值卡数据
        /// </summary>
        /// <returns>查询条件对应的会员充值卡数据</returns>
        public override DataTable GetExcelCustomerCard(string begindate, string enddate, string btypeid, string loginid, string DBName)
        {
            // Uses the same filters as GetCustomerCard but calls an export procedure that takes no
            // page arguments, so every matching row is returned.
            string strWhere = string.Empty;
            if (!string.IsNullOrEmpty(btypeid))//客户
            {
                strWhere = strWhere + @" AND t.FCompanyID='" + EscapeSqlText(btypeid) + "'";
            }
            if (!string.IsNullOrEmpty(loginid))//经手人ID
            {
                strWhere = strWhere + @" AND t.FUserID='" + EscapeSqlText(loginid) + "'";
            }
            if (!string.IsNullOrEmpty(begindate))//开始日期
            {
                strWhere = strWhere + @" AND t.Fdate>='" + EscapeSqlText(begindate) + "'";
            }
            if (!string.IsNullOrEmpty(enddate))//结束日期
            {
                strWhere = strWhere + @" AND t.Fdate<='" + EscapeSqlText(enddate) + "'";
            }

            string Sql = string.Format(@" EXEC SelectDataICMember5_PELTEZA_Proc10 '{0}'", EscapeSqlText(strWhere));
            return SQLDBManger.getDbHelper(DBName).Query(Sql).Tables[0];
        }

        /// <summary>
        /// 加载表格明细
        /// </summary>
        /// <param name="billnumberid">单据id</param>
        /// <param name="pageSize">每页条数</param>
        /// <param name="page">页数</param>
        /// <param name="count">总条数</param>
        /// <returns>明细数据</returns>
        public override DataTable GetDetails(string billnumberid, int pageSize, int page, ref int count, string DBName)
        {
            // pageSize and page are ints joined in unquoted. ROW_NUMBER numbers the entries by
            // FEntryID, and the window runs from PageSize*(Page-1)+1 to Page*PageSize; for
            // pageSize 20 and page 2 that is rows 21 to 40.
            string str_Sql = "DECLARE @PageSize INT, @Page INT; SET @PageSize = " + pageSize + "; SET @Page = " + page
                             + "; SELECT * FROM ( SELECT ROW_NUMBER() OVER (ORDER BY ICPrePayEntry.FEntryID ASC) AS FEntryNumber"
                             + @",ProductNub = case   ICPrePayEntry.FItemClassID  when 4
            then Inventory.FNumber
            else '' end
            ,ProductName =  case  ICPrePayEntry.FItemClassID when 4
            then Inventory.FName
            else ''
            end
            ,ProductModel =  case  ICPrePayEntry.FItemClassID  when 4
            then Inventory.FModel
            else ''
            end
            ,ProductUnit =  case  ICPrePayEntry.FItemClassID  when 4
            then   Metering.FName
            else ''
            end
            ,ICPrePayEntry.*  FROM ICPrePayEntry  left join t_ICItem Inventory
            on Inventory.FItemID=ICPrePayEntry.FItemID LEFT JOIN t_MeasureUnit Metering
            ON Inventory.FUnitID=Metering.FItemID WHERE ICPrePayEntry.FInterID='" + EscapeSqlText(billnumberid) + "') t WHERE FEntryNumber BETWEEN @PageSize*(@Page-1)+1 AND @Page*@PageSize AND t.FInterID='" + EscapeSqlText(billnumberid) + "'";
            // The total counts every entry of the bill, not just the current page.
            string sqlStrCount = "SELECT COUNT(1) co FROM ICPrePayEntry WHERE FInterID='" + EscapeSqlText(billnumberid) + "'";

            DataTable dtDetails = SQLDBManger.getDbHelper(DBName).Query(str_Sql).Tables[0];
            DataTable dtCount = SQLDBManger.getDbHelper(DBName).Query(sqlStrCount).Tables[0];
            count = int.Parse(dtCount.Rows[0][0].ToString());
            return dtDetails;
        }
        #endregion

        #region 报表查询

        /// <summary>
        /// 加载预收款单据
        /// </summary>
        /// <param name="btypeid">客户ID</param>
        /// <param name="loginid">经手人ID</param>
        /// <returns>对应条件的结果集</returns>
        public override DataTable GetBillListData(string btypeid, string loginid, int pageSize, int pIndex, ref int recordCount, string DBName)
        {
            // The column names are unqualified, because the fragment is used only inside
            // SelectTotal10_PELTEZA_Proc10.
            string where = "";

            #region 条件拼接
            if (!string.IsNullOrEmpty(btypeid))//客户
            {
                where = where + @" AND FTranTypeTo='" + EscapeSqlText(btypeid) + "'";
            }
            if (!string.IsNullOrEmpty(loginid))//经手人ID
            {
                where = where + @" AND FManagerTo='" + EscapeSqlText(loginid) + "'";
            }
            #endregion

            StringBuilder sb = new StringBuilder();
            string isHasTmpTable = "";
            string sql_index = @"select name from sysobjects where id = object_Id('TableTotal') and type='U'";
            isHasTmpTable = SQLDBManger.getDbHelper(DBName).sqltoname(sql_index, 0);
            int flag;

            // Same drop-and-recreate order as GetCustomerCardStat, but without the Card column.
            if (isHasTmpTable == "TableTotal")
            {
                //drop表
                sb = new StringBuilder();
                sb.Append(@"drop table TableTotal ");
                bool dropsuccee = SQLDBManger.getDbHelper(DBName).ExecuteSql(sb.ToString()) > 0;
            }


            sb = new StringBuilder();
            sb.Append("Create Table TableTotal (	FInterID int  ");
            sb.Append("	,FStatus int ");
            sb.Append(",FTotalCostFor decimal(18,2),FTotalCost decimal(18,2)");
            sb.Append(",FDisRate decimal(18,2),AIRED decimal(18,2)");
            sb.Append(" ) ");

            flag = SQLDBManger.getDbHelper(DBName).ExecuteSql(sb.ToString());

            string sql = @"EXEC SelectTotal10_PELTEZA_Proc10 '" + EscapeSqlText(where) + "'";
            flag = SQLDBManger.getDbHelper(DBName).ExecuteSql(sql);

            sb = new StringBuilder();
            sb.Append("Select t5.FInterID,  ");
            // WithTax and NoTax are converted to int, which truncates the decimals. FStatus 1 is
            // shown as '完成', 0 as '未过账' and any other value as an empty string.
            sb.Append("t5.FStatus,t5.billno billno,t5.lift lift,t5.FDate datatime,t5.Palm Palm,Convert(int,SUM(t5.WithTax*t5.FStatus))WithTax,Convert(int,SUM(t5.NoTax*t5.FStatus))NoTax,SUM(t5.Discount*t5.FStatus)Discount,SUM(t5.Aired*t5.FStatus)Aired,(Case t5.FStatus when 1 then '完成' when 0 then '未过账'  else '' end)FAuditCode,t5.FNote description from    (  Select TOP "
                + pageSize + " t1.FInterID,t2.FStatus,t1.billno billno,t1.lift lift,t1.FDate,t2.FTotalCostFor WithTax,t2.FTotalCost NoTax,t2.FDisRate Discount,t2.AIRED Aired,t3.FName Palm,t4.FNote ");
            sb.Append("from ( ");
            sb.Append("Select t.*,e.FName lift from ( Select A.FInterID,A.FNumber BillNo,t.FName phone,A.FDate,A.FDeptID,A.FManagerTo from ICPrePayBill  A left join T_Contact t on A.FTranTypeTo=t.FItemID where A.FTranType=91 ");
            sb.Append(") t left join t_Dept e on t.FDeptID=e.FItemID ");
            sb.Append(") t1 inner join TableTotal t2 on t1.FInterID=t2.FInterID left join t_Emp t3 on t1.FManagerTo=t3.FItemID ");
            // Paging skips the first pageSize*(pIndex-1) FInterIDs of TableTotal in order and
            // takes the next pageSize rows. For pageSize 10 and pIndex 3 it skips 20 and takes 10;
            // pIndex 1 gives TOP 0, so nothing is skipped. The GROUP BY then runs on that page.
            sb.Append("LEFT JOIN (SELECT ICPrePayBill.FInterID,ICPrePayBill.FNote from ICPrePayBill) t4 ON t1.FInterID = t4.FInterID WHERE t1.FInterID NOT IN (SELECT TOP "
                + (pageSize * (pIndex - 1)) + " FInterID FROM TableTotal ORDER BY FInterID) ");
            sb.Append("ORDER BY ");
            sb.Append("t1.FInterID ");
            sb.Append(") t5 ");
            sb.Append("GROUP BY t5.FInterID,t5.billno,t5.lift,t5.FDate,t5.Palm,t5.FStatus,t5.FNote");

            // recordCount is the number of rows in TableTotal, read after the procedure has filled
            // it.
            sql = string.Format(@"SELECT FInterID FROM TableTotal");
            DataTable dtTotal = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            recordCount = dtTotal.Rows.Count;

            return SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }
        #endregion

        #region 窗口设置

        /// <summary>
        /// 获取表数据
        /// </summary>
        public override DataTable GetTableSet(string DBName)
        {
            // Lists rows whose where0 is one of the three window categories, ordered by Sort and
            // then num.
            string sql = @"SELECT A.num,name from  T_TableName A
               left JOIN (SELECT MAX(num) num FROM T_TableName
               WHERE ( where0 IN ( '基础资料窗口','单据窗口','统计查询窗口'))
              GROUP BY name) B on A.num=B.num
              WHERE A.where0 IN
              ('基础资料窗口','单据窗口','统计查询窗口') ORDER BY A.Sort,A.num";
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// 获取表数据
        /// </summary>
        public override DataTable GetTableSetAll(string DbName)
        {
            string sql = @"select * from T_TableName";
            return SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
        }

        /// <summary>
        /// 修改表序号
        /// </summary>
        public override bool TabSetMove(string Num, string Sort, string Numon, string Sorton, string DBName)
        {
            // All four values must be present; otherwise nothing is updated and false is returned.
            if (!string.IsNullOrEmpty(Num) && !string.IsNullOrEmpty(Sort) && !string.IsNullOrEmpty(Numon) && !string.IsNullOrEmpty(Sorton))
            {
                // Num moves up to Sort-1 and Numon moves down to Sorton+1. For Sort 5 and Sorton
                // 4, Num becomes 4 and Numon becomes 5. A non-numeric Sort or Sorton makes
                // Convert.ToInt32 throw.
                string strnum1 = string.Format(@"UPDATE T_TableName SET Sort={0} WHERE num ='{1}'", System.Convert.ToInt32(Sort) - 1, EscapeSqlText(Num));//升
                strnum1 = strnum1 + string.Format(@"UPDATE T_TableName SET Sort={0} WHERE num ='{1}'", System.Convert.ToInt32(Sorton) + 1, EscapeSqlText(Numon));//降
                // Both UPDATEs run in one batch, and the result is true only when more than one
                // row changed, meaning both statements matched.
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strnum1) > 1;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 修改是否隐藏
        /// </summary>
        public override bool UpdatSetIsHide(string isHide, string BillName, string DBName)
        {

            // where9 holds the hide flag and where1 holds the bill name; the result is true when
            // at least one row changes.
            string strupdatesql = string.Format(@"UPDATE t_TableName  SET  where9='{0}'  WHERE where1='{1}'", EscapeSqlText(isHide), EscapeSqlText(BillName));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strupdatesql) > 0;



        }

        #endregion

        #region 小工具

        #region     图形中心

        /// <summary>
        /// 图形中心
        /// </summary>
        public override DataTable ImageViewShow(string Billid, string typeName, string DBName)
        {

            string strWhere = string.Empty;
            if (!string.IsNullOrEmpty(typeName))
            {
                // The type filter is added only when typeName is given; otherwise every
                // image-center row for the bill is returned.
                strWhere = strWhere + @" AND TypeName = '" + EscapeSqlText(typeName) + "'";
            }
            string sql = @"SELECT * FROM t_TableName WHERE where8='图形中心' AND where1='" + EscapeSqlText(Billid) + "'" + strWhere + "ORDER BY Sort";

            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }
        #endregion

        #region 休息日设置
        public override int SaveHoliday(string KaoqinDate, string type, string DBName)
        {
            // IF NOT EXISTS makes a repeated date and type pair insert nothing.
            string sql = "IF NOT EXISTS (SELECT 1 FROM T_Holiday WHERE KaoqinDate = '" + EscapeSqlText(KaoqinDate) + "' AND [type] = '" + EscapeSqlText(type) + "') ";
            sql = sql + "insert into T_Holiday ( KaoqinDate, type, addtime) "
                        + @"VALUES ('" + EscapeSqlText(KaoqinDate) + @"', "
                        + @"'" + EscapeSqlText(type) + @"', "
                        + @"'" + System.DateTime.Now.ToString(@"yyyy-MM-dd HH:mm:ss.fff") + @"')";
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
        }

        public override DataTable GetHolidayList(string aType, string DBName)
        {
            // The subquery keeps the lowest num for each KaoqinDate, so only the first row of a
            // date gets a non-null num and later duplicates show null. Rows come newest first.
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(@"SELECT a.num,h.KaoqinDate,h.[type] from T_Holiday h
left join (
select MIN(h1.num) num,h1.KaoqinDate from  T_Holiday h1 GROUP BY h1.KaoqinDate
) a
on h.num =a.num ORDER BY h.addtime desc").Tables[0];

            return dt;
        }



        public override int DelHolidayData(string num, string DBName)
        {
            // Deletes at most the rows with that num and returns the affected row count from
            // ExcueNoQuery.
            var sql = "DELETE FROM T_Holiday WHERE num = '" + EscapeSqlText(num) + "'";
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
        }


        #endregion

        #endregion
    }
}
