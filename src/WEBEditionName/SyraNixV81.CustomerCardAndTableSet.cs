/*
 * Provides SQL Server reads and writes for recharge bills, member balance history, stock orders,
 * table-column settings and holidays. Each method builds T-SQL text, puts caller filter values
 * through EscapeSqlText before embedding them in quoted literals, runs the text on the helper
 * returned by SQLDBManger.getDbHelper(DBName), and returns the first result table or an
 * affected-row figure. Paged lists run a separate count query with the same filters and hand the
 * total back through a ref parameter. GetCustomerCardStat and GetBillListData also change the
 * database before reading: they add a column, migrate and drop StockBill1, and copy recharge rows
 * into sys_AntStaff.
 */
using System;
using System.Data;
using System.Text;
using DBUtility.DBManager;
using System.Data.SqlClient;
using System.Data.SQLite;

namespace DBUtility.WEBEditionName
{
    /// <summary>
    /// 版本【表设置层】
    /// </summary>
    public partial class SyraNixV81 : BaseWEBEditionName
    {
        #region 储值明细
        /// <summary>
        /// 获取会员充值账单
        /// </summary>
        /// <param name="loginId"></param>
        /// <param name="cusname"></param>
        /// <param name="nub"></param>
        /// <param name="pageSize"></param>
        /// <param name="page"></param>
        /// <param name="count"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetContent(string loginId, string cusname, string nub, int pageSize, int page, ref int count, string DBName)
        {
            // conion collects the optional filters, each starting with " and ", and is appended to
            // both the count query and the page query so the total matches the rows that can be
            // paged. cusname matches Name or remark; nub matches only Remark.
            string conion = "";
            if (!string.IsNullOrEmpty(loginId))
            {
                conion = conion + string.Format(@" and s.loginid like '%{0}%'", EscapeSqlText(loginId));
            }
            if (!string.IsNullOrEmpty(cusname))
            {
                conion = conion + string.Format(@" and (s.Name like '%{0}%' or s.remark like '%{0}%')", EscapeSqlText(cusname));
            }
            if (!string.IsNullOrEmpty(nub))
            {
                conion = conion + string.Format(@" and s.Remark like '%{0}%'", EscapeSqlText(nub));
            }
            
            // These four Type literals decide which stockbill rows count as recharge or refund
            // bills. The page query below repeats the same list in both its inner and outer WHERE.
            string sqlCount = @"select COUNT(1) FROM stockbill s
		                                            WHERE (s.Type='充值1' or s.Type='充值2' or s.Type='充值'or s.Type='退余额') " + conion;
            DataTable dtcount = SQLDBManger.getDbHelper(DBName).Query(sqlCount).Tables[0];
            // The count is parsed from the first cell of the first row, and this query runs before
            // the page query.
            count = int.Parse(dtcount.Rows[0][0].ToString());
            // Paging works by exclusion: the inner subquery picks the first `page` bill ids,
            // newest first, and the outer query takes the next pageSize rows. `page` is therefore
            // a number of rows to skip, not a page number; pageSize 20 with page 40 returns the
            // 41st to 60th newest bills. SaleNumber sums the BillContent quantities converted to
            // int, and is '0' when a bill has no lines.
            string sql = string.Format(@"select top {0}
		                                   *
		                                   ,  isnull((select SUM(convert(int,SaleNumber)) from BillContent WHERE StockBillId= s.BillNumberId),'0') SaleNumber
                                           from stockbill s
                                           left join Balance B on B.BillType=s.Type and B.BillNumberId=s.BillNumberId
                                           WHERE  s.billnumberid not in 
                                           (SELECT top {1}  billnumberid from stockbill s
                                            WHERE (s.Type='充值1' or s.Type='充值2' or s.Type='充值'or s.Type='退余额') {2} order by s.FilingTime desc )
                                            and (s.Type='充值1' or s.Type='充值2' or s.Type='充值' or s.Type='退余额') {2}
                                           order by s.FilingTime desc", pageSize, page, conion);
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }
        #endregion

        #region 会员明细记录
        /// <summary>
        /// 查询会员明细
        /// </summary>
        /// <param name="begindate">开始日期</param>
        /// <param name="enddate">结束日期</param>
        /// <param name="btypeid">单据类型</param>
        /// <param name="loginid">登录名</param>
        /// <returns></returns>
        public override DataTable GetCustomerCard(string begindate, string enddate, string btypeid, string loginid, int pageSize, int page, ref int count, string DBName)
        {
            // Builds the same four optional filters as GetExcelCustomerCard. The dates are
            // compared as text literals against HappenTime.
            string wheres = "";
            if (!string.IsNullOrEmpty(btypeid))
            {
                wheres += ("  and Type = '" + EscapeSqlText(btypeid) + "'");
            }
            if (!string.IsNullOrEmpty(loginid))
            {
                wheres += ("  and loginid like '%" + EscapeSqlText(loginid) + "%' ");
            }
            if (!string.IsNullOrEmpty(begindate))
            {
                wheres += ("  and HappenTime  >= '" + EscapeSqlText(begindate) + "' ");
            }
            if (!string.IsNullOrEmpty(enddate))
            {
                wheres += ("  and HappenTime <=  '" + EscapeSqlText(enddate) + "' ");
            }
            // NewType shows the card number on '开卡' rows and the Type on every other row. Paging
            // uses the same exclusion scheme as GetContent: the first `page` rows, newest first,
            // are skipped.
            string sqls = string.Format(@"select top {0}
		                                   *,
		                                    Case When Type='开卡' Then CardNumberId 
		                                    Else Type 
		                                    END AS NewType
                                           from Balance WHERE  billnumberid not in (SELECT top {1}  billnumberid from Balance WHERE 1=1 {2} order by FilingTime desc ) {2}
                                           order by FilingTime desc", pageSize, page, wheres);
            // The count shares wheres with the page query, so recordCount covers the same rows.
            string sqlCount = @"select COUNT(1) FROM Balance WHERE 1=1 " + wheres;
            DataTable dtcount = SQLDBManger.getDbHelper(DBName).Query(sqlCount).Tables[0];
            count = int.Parse(dtcount.Rows[0][0].ToString());
            return SQLDBManger.getDbHelper(DBName).Query(sqls).Tables[0];
        }
        #endregion

        #region 获取会员明细统计信息
        /// <summary>
        /// 获取会员明细统计
        /// </summary>
        /// <param name="dtTitle">表头</param>
        /// <returns>统计</returns>
        public override DataTable GetCustomerCardStat(string contion, ref DataTable dtTitle, string DBName)
        {
            // Before reading, this method may add the weclome column, migrate CardType out of
            // StockBill1, and insert new rows into sys_AntStaff. These writes happen on every
            // call.
            StringBuilder strSql = new StringBuilder();
            string tableName = "Customizedesign_v1";
            string sqlcolname = "SELECT name FROM sys.columns WHERE object_id=Object_id('Customizedesign_v1') and name='weclome'";
            // When the column lookup does not return the name 'weclome', ALTER TABLE adds that
            // column, so later reads can rely on it.
            tableName = SQLDBManger.getDbHelper(DBName).sqltoname(sqlcolname, 0);
            if (tableName != "weclome")
            {
                strSql = new StringBuilder();
                strSql.Append("ALTER TABLE Customizedesign_v1 ADD weclome nvarchar(500)");
                bool result1 = SQLDBManger.getDbHelper(DBName).ExecuteSql(strSql.ToString()) > 0;
            }
            strSql = new StringBuilder();
            // The batch acts only while StockBill1 exists. It adds StockBill.CardType if missing,
            // copies CardType across by BillNumberId, then drops StockBill1. Once StockBill1 is
            // gone, OBJECT_ID is null and later calls do nothing here.
            strSql.Append("if OBJECT_ID('StockBill1') is not null");
            strSql.Append(" BEGIN");
            strSql.Append(@" IF OBJECT_ID('StockBill1') is not null
                            BEGIN
                            if not EXISTS  (select 1 from syscolumns where id=object_id('StockBill') and name='CardType')
                            ALTER TABLE StockBill ADD CardType nvarchar(50) 
                            UPDATE sb SET sb.CardType=sb1.CardType FROM StockBill sb INNER JOIN dbo.StockBill1 sb1 
                            ON sb.BillNumberId=sb1.BillNumberId
                            WHERE sb.Type= '充值' OR sb.Type= '充值1' OR sb.Type='退余额' AND sb.CardType is null 
                            DROP TABLE StockBill1
                            END");
            strSql.Append(@" ELSE
                            BEGIN
                            DROP TABLE StockBill1
                            END ");
            strSql.Append("END");
            int ret = SQLDBManger.getDbHelper(DBName).ExecuteSql(strSql.ToString());

            //新增获取修改充值储值账单字段信息
            string insertSql = @"INSERT INTO dbo.sys_AntStaff (BillType, BillNumberId, BillDate, CustomerId, BuyName, EmplTypeName, EmplTypeId, SumPrice)
                                        SELECT bb.Type,bb.BillNumberId,bb.FilingTime,bb.CustomerId,sb.FastMarkId,sb.BuyName,sb.Type,bb.Integration
                                        FROM dbo.Balance  bb INNER JOIN dbo.StockBill sb ON bb.BillNumberId = sb.BillNumberId
                                        WHERE 1=1  AND sb.Type in ('充值','充值1','充值2','退余额') AND (sb.CardType='充值' OR sb.CardType is null) AND  bb.ObjectName = '充值' AND NOT EXISTS (SELECT 1 FROM dbo.sys_AntStaff sa WHERE sa.BillNumberId = bb.BillNumberId AND sa.BillType = bb.Type) " + contion;
            // Copies qualifying recharge rows from Balance joined to StockBill into sys_AntStaff.
            // NOT EXISTS on BillNumberId plus BillType keeps a pair from being inserted twice
            // across repeated calls. contion is appended as raw SQL, so the caller passes a
            // condition fragment starting with " and ", or an empty string.
            ret = SQLDBManger.getDbHelper(DBName).ExecuteSql(insertSql);

            string tsql = "select * from sys_AntStaff order by filingtime desc";
            // dtTitle is replaced through the ref parameter with every sys_AntStaff row, and the
            // caller reads it in addition to the return value.
            dtTitle = SQLDBManger.getDbHelper(DBName).Query(tsql).Tables[0];

            // The returned table groups sys_AntStaff rows per bill and sums SumPrice and
            // DiscountPrice as decimal(18,2), with 0 when nothing is summed. top 1 with order by
            // BillNumberId keeps only the group with the smallest BillNumberId.
            strSql = new StringBuilder();
            strSql.Append(@"   select top 1 BillNumberId,BillDate ,BuyName,");
            strSql.Append(@" (case isnull(Remark,0) when null then '0' else Remark end)Remark,");
            strSql.Append(@" isnull(sum(convert(decimal(18,2),SumPrice)),0) SumPrice,");
            strSql.Append(@" isnull(sum(convert(decimal(18,2),DiscountPrice)),0) DiscountPrice from sys_AntStaff item");
            strSql.Append(@" group by BillNumberId,AuditDate,Remark,BillDate,BuyName");
            strSql.Append(@" order by BillNumberId");

            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
        #endregion

        #region 导出会员开卡记录
        /// <summary>
        /// 导出会员账单记录
        /// </summary>
        /// <param name="begindate">开始日期</param>
        /// <param name="enddate">结束日期</param>
        /// <param name="btypeid">单据类型</param>
        /// <param name="loginid">会员账户</param>
        /// <returns></returns>
        public override DataTable GetExcelCustomerCard(string begindate, string enddate, string btypeid, string loginid, string DBName)
        {
            // Uses the same optional filters as GetCustomerCard, but the result is not paged, so
            // the export gets every matching Balance row.
            string wheres = "";
            if (!string.IsNullOrEmpty(btypeid))
            {
                wheres += ("  and Type = '" + EscapeSqlText(btypeid) + "'");
            }
            if (!string.IsNullOrEmpty(loginid))
            {
                wheres += ("  and loginid like '%" + EscapeSqlText(loginid) + "%' ");
            }
            if (!string.IsNullOrEmpty(begindate))
            {
                wheres += ("  and HappenTime  >= '" + EscapeSqlText(begindate) + "' ");
            }
            if (!string.IsNullOrEmpty(enddate))
            {
                wheres += ("  and HappenTime <=  '" + EscapeSqlText(enddate) + "' ");
            }
            // The CASE is tested top to bottom and the first match wins. A Type '充值' row with
            // Amount -50 fails the Amount>=0 test and becomes '退余额'. A Type '充值' row with
            // ObjectName '充值赠送' and Amount 100 falls through to '充值赠送'. Payment codes '41' to '46'
            // map to labels, and any other code gives ''. The time uses style 120 text, so
            // ordering by that text is chronological.
            string sql = string.Format(@"select 会员卡号,变动类型,余额,变动金额,账户积分,库存订单,业务员,操作时间,备注,
		                                (CASE Payment WHEN '41' THEN '现金'
		                                WHEN '42' THEN 'POS机划卡'
		                                WHEN '43' THEN '微信扫码支付'
		                                WHEN '44' THEN '支付宝扫码'
		                                WHEN '45' THEN '银行转账'
		                                WHEN '46' THEN '线上支付' 
		                                ELSE '' END) 付款方式  from (select CardNumberId 会员卡号 ,
		                                    Case When Type='开卡' Then '开卡' 
		                                    When Type='充值' and Amount>=0 and ObjectName!='充值赠送' Then '充值'
		                                    When Type='充值' and Amount<0 Then '退余额'
		                                    When Amount>0 and ObjectName ='储值开单赠送' Then '赠送积分'
		                                    When Amount<0 and ObjectName ='储值退单扣除' Then '扣除积分'
		                                    When ObjectName ='充值赠送默认余额' or ObjectName ='充值赠送' Then '充值赠送'
		                                    When ObjectName ='储值开单' Then '储值消费'
		                                    When ObjectName ='储值退单返额' Then '储值退单返额' 
		                                    When ObjectName ='转余额' Then '转余额' 
		                                    When ObjectName ='储值开单扣除' Then '储值消费'
		                                    When ObjectName ='积分兑余额' Then '积分兑余额'
		                                    When ObjectName ='撤消充值' Then '撤消充值'
		                                    When ObjectName ='撤消退余额' Then '撤消退余额'
		                                    When ObjectName ='撤消余额做负' Then '撤消余额做负'
		                                    When ObjectName ='撤消赠送余额' Then '撤消储值消费'
		                                    When ObjectName ='转余额' Then '转余额'
		                                    Else ObjectName End as 变动类型,
		                                    amount 变动金额,
		                                    case when objectname like '%余额%' then plusamount else PlusIntegration end as 账户积分,
		                                    relatebillnumberid 库存订单, 
		                                    NewSalesNames 业务员,
		                                    convert(varchar,filingtime,120) 操作时间,
		                                    Payment,
		                                    Remark 备注
                                           from Balance WHERE  1=1 {0}) t WHERE  1=1
                                           order by 操作时间 desc ", wheres);
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }
        #endregion

        #region 库存订单列表

        /// <summary>
        /// 获取库存订单列表
        /// </summary>
        /// <param name="billnumberid"></param>
        /// <returns></returns>
        public override DataTable GetDetails(string billnumberid, int pageSize, int page, ref int count, string DBName)
        {
            // billnumberid is inserted as SQL text, not as a quoted value, into the subquery
            // WHERE, the outer WHERE and the count query. It is therefore a condition fragment
            // starting with "and", or empty. The inner subquery takes the first `page`
            // CONCAT(CustomerId,BillNumberId) keys, newest first, among StockBill rows that have a
            // '%消费' Balance row outside the listed bill types. The outer query drops those keys
            // and keeps pageSize rows. flagId is 1 when SumPrice equals the summed Accounts
            // amounts.
            string sql = "select top " + pageSize + " *"
                         + "	   from (SELECT  ROW_NUMBER() over (order by FilingTime desc)row,"
                         + "		a.MakeOutBillId,a.BillNumberId,a.Abstract_x,a.FastMarkId,a.BuyName,a.SellName,a.BranchId,a.districtid,a.regionnum,a.Type,b.Name regionname,"
                         + "		a.BillStaff,a.BillDate,a.CheckBody,a.PayClass,Convert(decimal(18,2),CASE WHEN YearOpen.BillNumberId IS NOT NULL THEN YearOpen.YearMonetary ELSE a.Amass END) Amass,a.SumPrice,c.InFl,a.CheckTag,a.CheckTime,m.LocationName,n.Dept"
                         + "		,sum(BC.SaleNumber)SaleNumber,a.DiscountPrice,a.Paymoney as Payment,a.PrintCount,a.BillStateId,a.FilingTime,a.FilingSignId,aa.Name typename,a.[IsPool],BillStateName=case when ISNULL(a.StatusId,0)=0 then '正常' else '已作废' end ,isnull((SELECT TOP 1 Integration FROM Balance WHERE BillNumberId = a.BillNumberId and BillType like '%消费'),0) Integration"
                         + "		,'商品金额：'+CONVERT(varchar,a.Amass)+'，会员：'+a.BuyName+'，会员卡号：'+a.FastMarkId,S.Payment,case when a.SumPrice=sum(S.Amount) then 1 else 0 end as flagId FROM dbo.StockBill a WITH(nolock)  LEFT JOIN BaseRegion b WITH(nolock) ON a.RegionNum = b.ID LEFT JOIN AccountL1Details c WITH(nolock) ON a.BranchId = c.ID"
                         + "		LEFT JOIN SelBillType aa WITH(nolock) ON a.TypeSortId = aa.MouldId LEFT JOIN YearOpen WITH(nolock) ON a.BillNumberId = YearOpen.BillNumberId  LEFT JOIN BaseLocation m WITH(nolock) ON a.WarehouseId = m.Id LEFT JOIN Staff n WITH(nolock) ON a.BillStaff = n.Id left join Accounts S WITH(nolock) on a.Billnumberid=S.BillNumberId left join BillContent BC on a.BillNumberId=BC.StockBillId"
                         + "		WHERE  CONCAT(a.CustomerId,a.BillNumberId) not in "
                         + "		(SELECT top " + page + "  CONCAT(CustomerId,BillNumberId) from StockBill WITH(nolock) WHERE   (select top 1 billnumberid FROM Balance  WITH(nolock) where BillNumberId not in (SELECT a.BillNumberId FROM stockbill as a where  (a.Type = '储值开单' OR a.Type = '库存开单' OR a.Type='商品换购' OR a.Type='撤消退余额' or a.Type = '储值退单' OR a.Type = '库存退单' OR a.Type='撤消余额做负' OR a.Type='撤消充值' OR a.Type = '转赠单' OR a.Type='商品调价' OR a.Type = '套餐开单' OR a.Type = '套餐退单' OR a.Type = '撤消充值')) and BillNumberId = a.BillNumberId and BillType like '%消费') is not null  " + billnumberid + "   group by a.CustomerId,a.BillNumberId order by FilingTime desc)"
                         + "		" + billnumberid + "  group by a.CustomerId,a.BillNumberId,a.Abstract_x,a.FastMarkId,a.BuyName,a.SellName,a.BranchId,a.districtid,a.regionnum,b.Name,BillStateName,"
                         + "		a.BillStaff,a.BillDate,a.CheckBody,a.PayClass,CASE WHEN YearOpen.BillNumberId IS NOT NULL THEN YearOpen.YearMonetary ELSE a.Amass END,a.SumPrice,c.InFl,a.CheckTag,a.CheckTime,m.LocationName,n.Dept"
                         + "		,isnull(a.SaleNumber,0),a.DiscountPrice,a.Paymoney,a.PrintCount,a.BillStateId,a.FilingTime,a.FilingSignId,aa.Name,S.Payment,a.MakeOutBillId,a.[IsPool],a.Type,a.StatusId,a.Amass,a.SumPrice) c";
            DataTable ds = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0]; 
            //获取记录总数量
            string sqlcount = @"select count(1) FROM StockBill WHERE   (select top 1 billnumberid FROM Balance where BillNumberId not in (SELECT a.BillNumberId FROM stockbill as a where  (a.Type = '储值开单' OR a.Type = '库存开单' OR a.Type='商品换购' OR a.Type='撤消退余额' or a.Type = '储值退单' OR a.Type = '库存退单' OR a.Type='撤消余额做负' OR a.Type='撤消充值' OR a.Type = '转赠单' OR a.Type='商品调价' OR a.Type = '套餐开单' OR a.Type = '套餐退单' OR a.Type = '撤消充值')) and BillNumberId = StockBill.BillNumberId and BillType like '%消费') is not null  " + billnumberid + "";
            // The total repeats the Balance '%消费' filter and the billnumberid fragment but has no
            // paging, and it is parsed from the single COUNT cell.
            DataTable dtsqlcount = SQLDBManger.getDbHelper(DBName).Query(sqlcount).Tables[0];
            count = int.Parse(dtsqlcount.Rows[0][0].ToString());
            return ds;
        }
        #endregion

        #region 订单列表
        /// <summary>
        ///  订单列表
        /// </summary>
        /// <param name="btypeid"></param>
        /// <returns></returns>
        public override DataTable GetBillListData(string btypeid, string loginid, int pageSize, int pIndex, ref int recordCount, string DBName)
        {
            // wheres is used three times: as plain SQL in the sys_AntStaff insert and the count
            // query, and inside the dynamic statement built below.
            string wheres = "";
            if (!string.IsNullOrEmpty(btypeid))
            {
                wheres += (" and sb.Type = '" + EscapeSqlText(btypeid) + "'");
            }
            if (!string.IsNullOrEmpty(loginid))
            {
                wheres += (" and Name like '%" + EscapeSqlText(loginid) + "%' ");
            }
            // This is the same weclome column check and StockBill1 migration as in
            // GetCustomerCardStat, so whichever of the two methods runs first performs it.
            StringBuilder strSql = new StringBuilder();
            string tableName = "Customizedesign_v1";
            string sqlcolname = "SELECT name FROM sys.columns WHERE object_id=Object_id('Customizedesign_v1') and name='weclome'";
            tableName = SQLDBManger.getDbHelper(DBName).sqltoname(sqlcolname, 0);
            if (tableName != "weclome")
            {
                strSql = new StringBuilder();
                strSql.Append("ALTER TABLE Customizedesign_v1 ADD weclome nvarchar(500)");
                bool result1 = SQLDBManger.getDbHelper(DBName).ExecuteSql(strSql.ToString()) > 0;
            }
            strSql = new StringBuilder();
            strSql.Append("if OBJECT_ID('StockBill1') is not null");
            strSql.Append(" BEGIN");
            strSql.Append(@" IF OBJECT_ID('StockBill1') is not null
                            BEGIN
                            if not EXISTS  (select 1 from syscolumns where id=object_id('StockBill') and name='CardType')
                            ALTER TABLE StockBill ADD CardType nvarchar(50) 
                            UPDATE sb SET sb.CardType=sb1.CardType FROM StockBill sb INNER JOIN dbo.StockBill1 sb1 
                            ON sb.BillNumberId=sb1.BillNumberId
                            WHERE sb.Type= '充值' OR sb.Type= '充值1' OR sb.Type='退余额' AND sb.CardType is null 
                            DROP TABLE StockBill1
                            END");
            strSql.Append(@" ELSE
                            BEGIN
                            DROP TABLE StockBill1
                            END ");
            strSql.Append("END");
            int ret = SQLDBManger.getDbHelper(DBName).ExecuteSql(strSql.ToString());

            // Same deduplicated copy into sys_AntStaff as in GetCustomerCardStat, here narrowed by
            // the type and name filters in wheres.
            string insertSql = @"INSERT INTO dbo.sys_AntStaff (BillType, BillNumberId, BillDate, CustomerId, BuyName, EmplTypeName, EmplTypeId, SumPrice)
                                        SELECT bb.Type,bb.BillNumberId,bb.FilingTime,bb.CustomerId,sb.FastMarkId,sb.BuyName,sb.Type,bb.Integration
                                        FROM dbo.Balance  bb INNER JOIN dbo.StockBill sb ON bb.BillNumberId = sb.BillNumberId
                                        WHERE 1=1  AND sb.Type in ('充值','充值1','充值2','退余额') AND (sb.CardType='充值' OR sb.CardType is null) AND  bb.ObjectName = '充值' AND NOT EXISTS (SELECT 1 FROM dbo.sys_AntStaff sa WHERE sa.BillNumberId = bb.BillNumberId AND sa.BillType = bb.Type) " + wheres;
            ret = SQLDBManger.getDbHelper(DBName).ExecuteSql(insertSql);

            strSql = new StringBuilder();
            // The batch assembles the page query in @sqllll and runs it with sp_executesql. Inside
            // these literals, doubled quotes become single quotes in the dynamic statement.
            strSql.Append("DECLARE @whereSql1 nvarchar(max)");
            strSql.Append(" DECLARE @rowsperpage int set @rowsperpage = " + pageSize + " ");
            strSql.Append(" set @whereSql1 = ' and CustomerId not in (''00000000000000000000'') AND (Type=''充值'' or Type=''充值1'' or Type=''充值2'' or Type = ''退余额'' ) '");
            strSql.Append(" set @whereSql1 = 'and StatusId!=''1''' + @whereSql1");
            // wheres is placed inside an N'...' literal of the outer batch and passes through
            // EscapeSqlText again on the way in.
            strSql.Append(" set @whereSql1 = @whereSql1 + N'" + EscapeSqlText(wheres) + "'");
            strSql.Append(" DECLARE @sqllll nvarchar(max)");
            strSql.Append(" DECLARE @startrownum int");
            // pIndex is 1-based. pageSize 20 with pIndex 3 gives @startrownum 40, so the rows kept
            // have BallanceNum 41 to 60. pIndex 0 gives -20, which still returns the first
            // pageSize rows.
            strSql.Append(" set @startrownum = " + (pageSize * (pIndex - 1)) + " ");
            // PlusAmount, SumPrice and remark each come from the most recent matching
            // RechargeDetails row of the bill. SumPrice and alcoalProfilt are scaled by
            // Payment/100. MinAlcoalPrice holds the region name for districtid. BallanceNum
            // numbers rows newest first and drives the paging.
            strSql.Append(@"
	set @sqllll = 'select top ' + cast(@rowsperpage as nvarchar(10)) + ' dest.BallanceNum,dest.BuyName,dest.FilingSignId,dest.BillNumberId,dest.alcoalProfilt,dest.FastMarkId,dest.CustomerName,dest.PlusAmount,dest.FilingTime,dest.stockBuyName,dest.SoreNum,dest.SumPrice,dest.remark,dest.Abstract_X,dest.MinAlcoalPrice,dest.totalDecount
              from ( '
	+'SELECT sb.BillNumberId,sb.FastMarkId,sb.BuyName CustomerName'
	+',(SELECT TOP 1 Amount FROM RechargeDetails WHERE BillNumberId = sb.BillNumberId AND (Type = ''充值'' or Type=''充值1'' or Type = ''退余额'')  order by FilingTime desc) PlusAmount,sb.filingtime '
	+',sb.BuyName stockBuyName,Isnull((SELECT sum(SaleNumber) FROM BillContent WHERE StockBillId = sb.BillNumberId),0) SoreNum'
	+',isnull(convert(decimal(18,2),(SELECT TOP 1 SumPrice FROM RechargeDetails WHERE BillNumberId = sb.BillNumberId AND (Type = ''充值'' or Type=''充值1'' or Type = ''退余额'')  order by FilingTime desc)),0) * convert(decimal(18,2), Payment/100) SumPrice'
	+',round((SELECT TOP 1 SumPrice FROM RechargeDetails WHERE BillNumberId = sb.BillNumberId AND (Type = ''充值'' or Type=''充值1'' or Type = ''退余额'' )order by FilingTime desc)*Payment/100,2) alcoalProfilt'
	+',(SELECT TOP 1 Remark FROM RechargeDetails WHERE BillNumberId = sb.BillNumberId AND (Type = ''充值'' or Type=''充值1'' or Type = ''退余额'') order by FilingTime desc) remark'
	+',isnull(sb.Abstract_X,'''') Abstract_X'
	+',(SELECT top 1 Name FROM dbo.BaseRegion WHERE ID = sb.districtid) MinAlcoalPrice '
	+',sb.SumPrice - Amass as totalDecount,FilingSignId,row_number() over(order by sb.filingtime DESC) BallanceNum'+ ' from stockbill sb '");
            strSql.Append(@"
	+'LEFT JOIN Balance sc ON sb.BillNumberId = sc.RelateBillNumberId where 1=1 '
	+@whereSql1
    +' ) dest'
	+' where dest.BallanceNum >' + cast(@startrownum as nvarchar(10))
	+' order by dest.BallanceNum'");
            // PRINT sends the statement text as an informational message, not a result set, so
            // only the output of sp_executesql becomes the returned table.
            strSql.Append(@"
	PRINT @sqllll + ''''");
            strSql.Append(@"
	exec sp_executesql @sqllll");

            // recordCount is the number of rows this query returns rather than a COUNT value. It
            // applies the same filters as @whereSql1 but without the Balance join.
            string countSql = "select sb.BillNumberId from stockbill sb where sb.StatusId!='1' and sb.CustomerId not in ('00000000000000000000') AND (sb.Type='充值' or sb.Type='充值1' or sb.Type='充值2' or sb.Type = '退余额')" + wheres;
            DataTable dtCount = SQLDBManger.getDbHelper(DBName).Query(countSql).Tables[0];
            recordCount = dtCount.Rows.Count;

            DataTable dt1 = SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
            return dt1;
        }
        #endregion

        #region 表设置
        /// <summary>
        /// Returns only visible columns (isHide=0) in Sort order; GetTableSetAll below also returns
        /// hidden ones.
        /// </summary>
        public override DataTable GetTableSet(string DBName)
        {
            string sql = "select *from TableSet where isHide=0 order by Sort";
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        public override DataTable GetTableSetAll(string DbName)
        {
            string Sql = "SELECT * FROM TableSet ORDER BY Sort ASC";
            return SQLDBManger.getDbHelper(DbName).Query(Sql).Tables[0];
        }

        public override bool TabSetMove(string Num, string Sort, string Numon, string Sorton, string DBName)
        {
            // If any argument is empty, the method returns false without touching the database.
            if (!string.IsNullOrEmpty(Num) && !string.IsNullOrEmpty(Sort) && !string.IsNullOrEmpty(Numon) && !string.IsNullOrEmpty(Sorton))
            {
                // Both UPDATEs run in one batch: Num gets Sort-1 and Numon gets Sorton+1. With
                // Sort 5 and Sorton 4, Num moves to 4 and Numon to 5, which swaps two neighbours.
                // Non-numeric Sort or Sorton makes Convert.ToInt32 throw a FormatException.
                string Sql = string.Format("UPDATE TableSet SET Sort = {0} WHERE Num = '{1}' ", Convert.ToInt32(Sort) - 1, EscapeSqlText(Num));
                Sql += string.Format("UPDATE TableSet SET Sort = {0} WHERE Num = '{1}' ", Convert.ToInt32(Sorton) + 1, EscapeSqlText(Numon));
                // Returns true only when the reported affected count is above 1, which means both
                // rows must have matched.
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(Sql) > 1;
            }
            return false;
        }

        public override bool UpdatSetIsHide(string isHide, string BillName, string DBName)
        {
            // The row is matched by Name through a Unicode literal, and isHide is written as
            // quoted text. Returns true when at least one row changes.
            string Sql = string.Format("UPDATE TableSet SET isHide = '{0}' WHERE Name = N'{1}'", EscapeSqlText(isHide), EscapeSqlText(BillName));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(Sql) > 0;
        }

        public override DataTable ImageViewShow(string Billid, string typeName, string DBName)
        {
            string wheres = string.Empty;
            if (!string.IsNullOrEmpty(typeName))
            {
                wheres = string.Format(@" And Name = N'{0}' ", EscapeSqlText(typeName));
            }
            // Returns the BillContent rows of one bill, optionally limited to one Name, with the
            // newest Mould_Time first.
            string Sql = "select * from BillContent Where StockbillId ='" + EscapeSqlText(Billid) + "' " + wheres + " ORDER BY Mould_Time DESC";
            return SQLDBManger.getDbHelper(DBName).Query(Sql).Tables[0];
        }
        #endregion

        #region 节假日设置
        /// <summary>
        /// 新增假日
        /// </summary>
        /// <param name="KaoqinDate"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public override int SaveHoliday(string KaoqinDate, string type,string DBName)
        {
            // The delete and the insert run in one batch, so saving the same Kname and Remarks
            // again leaves a single row with a fresh CreatedTime. That time comes from the
            // application server's local clock in sortable yyyy-MM-dd HH:mm:ss form.
            string sql = "DELETE Holiday Where Kname='" + EscapeSqlText(KaoqinDate) + "' and Remarks='" + EscapeSqlText(type) + "' ";
            sql += " INSERT INTO dbo.Holiday (Kname,Remarks,CreatedTime)VALUES( '" + EscapeSqlText(KaoqinDate) + "', '" + EscapeSqlText(type) + "', '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "') ";
            // The value from ExcueNoQuery is returned as it is, without interpretation.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
        }

        /// <summary>
        /// 获取假日列表
        /// </summary>
        /// <param name="aType"></param>
        /// <returns></returns>
        public override DataTable GetHolidayList(string aType, string DBName)
        {
            // Returns every Holiday row, newest CreatedTime first.
            string sql = " SELECT * FROM Holiday ORDER BY CreatedTime DESC";
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }


        /// <summary>
        /// num is a comma-separated list of AutoID values. Each item is trimmed of spaces and
        /// single quotes, then requoted, so "3, '7'" becomes IN('3','7'). A null or empty num
        /// yields IN(''), which deletes only rows whose AutoID is empty text.
        /// </summary>
        public override int DelHolidayData(string num, string DBName)
        {
            //执行删除
            string[] ids = (num ?? string.Empty).Split(',');
            for (int i = 0; i < ids.Length; i++)
            {
                ids[i] = "'" + EscapeSqlText(ids[i].Trim().Trim('\'')) + "'";
            }
            string sql = "DELETE FROM Holiday Where AutoID in(" + string.Join(",", ids) + ") ";
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
        }
        #endregion
    }
}
