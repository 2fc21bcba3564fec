/*
 * Builds and runs SQL Server queries and commands for the LanriRix edition. It covers customer
 * lists, sales-card statistics with and without paging, bill detail and bill list pages,
 * BillConfig display settings and holiday attendance rows. Most methods build SQL text from their
 * arguments, passing most text values through EscapeSqlValue or QuoteSqlValue, and run it on the
 * helper that SQLDBManger.getDbHelper returns for DBName. Paged methods run a count query and a
 * page query as two separate calls and return the total through a ref parameter. The paging
 * arguments differ: GetContent and GetDetails take page as the last row wanted, GetCustomerCard
 * takes it as the number of rows to skip, and GetBillListData takes a 1-based page index.
 */
using DBUtility.DBManager;
using System;
using System.Linq;
using System.Text;
using System.Data;

namespace DBUtility.WEBEditionName
{
   public partial class LanriRix: BaseWEBEditionName
    {
        /// <summary>
        /// 获取本店基本信息
        /// </summary>
        public override DataTable GetContent(string loginId, string cusname, string nub, int pageSize,
            int page, ref int count, string DBName)
        {
            // Filter fragment shared by the count and page queries. Each non-empty argument adds
            // one " and ..." clause, so with all three empty both queries see only "where 1=1" and
            // cover the whole Customer table.
            string stroff = "";

            if (!string.IsNullOrEmpty(loginId))
            {
                stroff = stroff + string.Format(@" and LoginId = '{0}'", EscapeSqlValue(loginId));
            }
            if (!string.IsNullOrEmpty(cusname))
            {
                // Company matches when it contains the name anywhere, since the value is wrapped
                // in % on both sides of the LIKE pattern.
                stroff = stroff + string.Format(@" and Company like '%{0}%'", EscapeSqlValue(cusname));
            }
            if (!string.IsNullOrEmpty(nub))
            {
                stroff = stroff + string.Format(@" and Tel ='{0}'", EscapeSqlValue(nub));
            }
            // count(1) returns exactly one row even when nothing matches, so Rows[0][0] below
            // always exists and holds 0 in that case.
            string sql = "SELECT count(1) FROM dbo.Customer where 1=1" + stroff;
            DataTable dtcount = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            count = int.Parse(dtcount.Rows[0][0].ToString());
            // Two nested TOP queries produce the page. The inner one takes the first page
            // NumberIds in ascending order, the middle one keeps the last pageSize of those, and
            // the outer query loads the full rows and sorts them back to ascending. With pageSize
            // 10 and page 30, the inner set is ranks 1–30 and the page is ranks 21–30, so callers
            // pass page as the last row wanted. When only 25 rows match, ranks 16–25 come back.
            string strsql = string.Format(@"SELECT * FROM dbo.Customer where NumberId in (
            SELECT TOP {0} c.NumberId FROM ( 
            SELECT TOP {1} NumberId from dbo.Customer where 1=1 {2} 
            ORDER BY NumberId ASC
            ) as c 
            ORDER BY NumberId DESC ) ORDER BY NumberId ASC ", pageSize, page, stroff);

            return SQLDBManger.getDbHelper(DBName).Query(strsql).Tables[0];


        }
        /// <summary>
        /// 获取会员消费卡统计
        /// </summary>
        public override DataTable GetCustomerCard(string begindate, string enddate, string btypeid, string loginid,
            int pageSize, int page, ref int count, string DBName)
        {
            // Each non-empty argument becomes a quoted literal through QuoteSqlValue. begindate
            // and enddate are both inclusive bounds, using >= and <=.
            string stroff = "";
            if (!string.IsNullOrEmpty(btypeid))
            {
                stroff = string.Concat(stroff, @" and g.BTypeId=", QuoteSqlValue(btypeid), "");
            }
            if (!string.IsNullOrEmpty(loginid))
            {
                stroff = string.Concat(stroff, @" and b2.loginid=", QuoteSqlValue(loginid), "");
            }
            if (!string.IsNullOrEmpty(begindate))
            {
                stroff = string.Concat(stroff, @" and BillDate>=", QuoteSqlValue(begindate), "");
            }
            if (!string.IsNullOrEmpty(enddate))
            {
                stroff = string.Concat(stroff, @" and BillDate<=", QuoteSqlValue(enddate), "");
            }

            // PTOTAL is amount/qty*10 cast to DECIMAL(9,1) and replaced by 0 unless it lies
            // strictly between 0 and 1000. For example, amount 80 and qty 1 give 800, while amount
            // 150 and qty 1 give 1500, which becomes 0. LTOTAL and PAMOUNT use the same 0-to-1000
            // window. Rows are numbered by GoodsCount descending, and the outer TOP keeps pageSize
            // rows after the first page rows, so page is an offset here: pageSize 20 with page 40
            // returns rows 41–60.
            string strsql = string.Format(@" SELECT TOP {0} * FROM (
             SELECT cno.*,row_number() over(order by GoodsCount desc) as rownumber FROM (
             SELECT g.BTypeId,b.InterID,b.Number,b.BillDate,d1.FullName,g.Qty,g.Amount,
              PTOTAL=CASE WHEN g.qty=0 THEN 0 
              ELSE cast(case when (g.amount / g.qty * 10) >=1000 or (g.amount / g.qty * 10) <=0 then 0 else (g.amount / g.qty * 10) end  as DECIMAL(9,1))
			  END,
			  LTOTAL= case when g.SEscTotal >=1000 or g.SEscTotal <=0 then 0 else g.SEscTotal end,
			  PAMOUNT = CASE  WHEN g.Qty = 0  THEN   0 ELSE 
	           case when ((g.SEscTotal*g.qty)/ g.amount*10) >=1000 or ((g.SEscTotal*g.qty)/ g.amount*10) <=0 then 0 else ((g.SEscTotal*g.qty)/ g.amount*10) END END,
			TotalBSum=b.Arap,b.OnPoint,
			OrigAmount, 
			OrigDisCount =CASE  WHEN g.Qty = 0 THEN   0 ELSE 
			case when ((g.Amount/ g.qty  *100000)*100)=0 then 0 else ((g.Amount/ g.qty  *100000)*100) end
            END,
            g.GoodsCount
             FROM icsale b   LEFT JOIN  --获取销售单
            (
            SELECT TOP 100 PERCENT icsale.SoureCeInterId ,COUNT(distinct icstandard.number) AS GoodsCount,
		sum(icstandard.OrderQty * s2.retailprice) as OrigAmount
		FROM icsale 
		JOIN  icsaleentry s2 ON icsale.InterId = s2.InterId
		LEFT JOIN icstandard ON icstandard.InterId=s2.ICSID AND s2.ICSID<>0
		JOIN menuAction ma WITH(NOLOCK) ON icsale.TranType = ma.iMenuID
		JOIN menuAction ma2 WITH(NOLOCK) ON ma2.iMenuID = ma.iJmpGrp1
		JOIN BillDefineBillHead b WITH(NOLOCK) ON ma2.tag = b.billnumberid
		WHERE 1 = 1 and  b.deleted = 0
		AND b.isexceedmastercurrency = 0
		AND b.BillNumberID NOT IN (250, 257, 258, 259, 262) 
		AND icstandard.typeid = 3
		GROUP BY icsale.SoureCeInterId
            ) gy ON  gy.SoureCeInterId = b.Interid
             JOIN ST_SaleGather g ON b.Interid=g.InterID
            JOIN deptlist d1 on b.DeptID=d1.DeptID
            join client ON client.Number=b.CustomerNumber
            WHERE 1=1 {2}
            ) as cno
            ) as tbs   where rownumber >{1} order by GoodsCount desc
            ", pageSize, page,
             stroff);
            // The total is counted over icsale, client and ST_SaleGather with the same filter
            // fragment. It has no deptlist join and no gy subquery, and it runs before the page
            // query as a separate call.
            string strcount = string.Format(@"SELECT count(1) FROM icsale b
            join client ON client.Number=b.CustomerNumber
            JOIN  ST_SaleGather g ON b.Interid=g.InterID
            WHERE 1=1 {0}",stroff);
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(strcount).Tables[0];
            count = int.Parse(dt.Rows[0][0].ToString());
            return   SQLDBManger.getDbHelper(DBName).Query(strsql).Tables[0];
        }
        /// <summary>
        ///  获取会员消费卡统计
        /// </summary>
        public override DataTable GetCustomerCardStat(string contion, ref DataTable dtTitle, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // sqltoname is asked for the FICBANKGROUP name. Only when it returns exactly that name
            // does the drop batch run, dropping the trigger by its plain name and then by its
            // schema-qualified name, each only if it still exists.
            string tableName = SQLDBManger.getDbHelper(DBName).sqltoname("FICBANKGROUP", 0);
            if (tableName == "FICBANKGROUP")
            {
                strSql = new StringBuilder();
                strSql.Append(
                   @" if exists (select * from dbo.sysobjects where id = object_id('[FICBANKGROUP]') and OBJECTPROPERTY(id, 'IsTrigger') = 1)
                   drop trigger  FICBANKGROUP
                    if exists (select * from dbo.sysobjects where id = object_id('[FICBANKGROUP]') and OBJECTPROPERTY(id, 'IsTrigger') = 1)
                   drop trigger  [dbo].[FICBANKGROUP];");
                bool exee = SQLDBManger.getDbHelper(DBName).ExecuteSql(strSql.ToString()) > 0;
            }
            // The trigger is recreated on icsale for INSERT and UPDATE. Its body is an UPDATE with
            // WHERE 1 = 0, so it matches no rows.
            strSql = new StringBuilder();
            strSql.Append(@"CREATE TRIGGER [dbo].[FICBANKGROUP]");
            strSql.Append(@"
            ON [dbo].[icsale]");
            strSql.Append(@"
            FOR INSERT,UPDATE");
            strSql.Append(@"
            AS");
            strSql.Append(@"
            	UPDATE icsale SET icsale.PrinozoFeedbackRate = icsale.PrinozoFeedbackRate WHERE 1 = 0;");
            SQLDBManger.getDbHelper(DBName).ExecuteSql(strSql.ToString());
            // contion is appended verbatim after the table name, so the caller supplies the whole
            // tail, including the leading space and any WHERE. An empty contion deletes every row
            // of T_card_consum_state.
            string sql = @"	DELETE T_card_consum_state" + contion;
            SQLDBManger.getDbHelper(DBName).ExecuteSql(sql);
            // dtTitle returns the full menuAction table to the caller through the ref parameter,
            // whatever contion holds.
            dtTitle = SQLDBManger.getDbHelper(DBName).Query("select * from menuAction").Tables[0];
            strSql = new StringBuilder();
            // Rows are grouped per customer (Number1, Company1, PTel1), per shop (PosDeptName1,
            // MARK1), by the three id columns and by part. Descriptive columns such as bill number
            // and dates are taken with MAX, and money and count columns with SUM.
            strSql.Append(@"
			select    
			   
			   c.Number1 
			           ,   --客户编号
			   c.Company1,  --客户全称
			   c.PTel1,  --客户电话
			   c.PosDeptName1,   --单店店名
			   c.MARK1, --单店编号
			  ");
            strSql.Append(@"
			   MAX(c.smark) as MARK,    --会员卡方案名称
			   MAX(c.Company) as COMPANY,  --储值卡方案名称
			  ");
            strSql.Append(@"
			   sum(c.huiyukaqty),  --充值卡数
				sum(c.huiyukaamount),  --消费充值金额
			   sum(c.czkqty),  --储值卡售卡数
			   sum(c.czkamount),  --储值卡售卡金额
			   ");
            // PTOTAL is sum(amount)/sum(qty)*10 cast to DECIMAL(9,2), or 0 when either total is
            // zero; for example, amount 90 and qty 2 give 450.00. The 挂账 column is sum(OnPoint)
            // minus sum(OnPoint1).
            strSql.Append(@"
			   MAX(c.FullName),  --加盟店姓名
			   MAX(c.Number) AS number,  --单据号码
			   MAX(c.BillDate) AS BillDate,  --单据日期
			   MAX(c.BalDate) AS BalDate,  --销售时间
			   MAX(c.PosUserName) AS PosUserName,  --营业员
			   sum(c.OrigBillMoney) AS 零售金额,  --成交金额
			   sum(c.DeductionMoney) AS 抵扣金额,  --折扣金额
			   sum(c.OrigBlackAmount) AS 零售挂账金额,  --挂账金额
			   case when sum(c.amount)*10=0 or sum(c.qty)=0 then 0
			   else  cast(sum(c.amount)/ sum(c.qty)*10 as decimal(9,2))  end  as PTOTAL,   --单品折扣
			   sum(c.OrigDisCount) as OrigDisCount,  --试算折扣
			   sum(c.Arap) AS 实际收入,  --实际收入
			   sum(c.CASH) AS 现金收款,  --现金收款
			   sum(c.BankCard) AS 刷卡收款,  --刷卡收款
			   sum(c.OnPoint)-sum(c.OnPoint1) AS 挂账,  --挂账
			   sum(c.Alipay) AS 支付宝支付,  --支付宝支付
			   sum(c.WeiXin) AS 微信支付,  --微信支付
			   c.CustNumber AS CustNumber,  --客户id
			   c.BranchNumber AS BranchNumber,  --门店id
			   c.DeptNumber AS DeptNumber ,  --加盟店id
			   MAX(c.FInterID) as FInterID
			   ,c.part
			   from [T_card_");
            // The table name is assembled across appends and reads [T_card_state]. ORDER BY
            // FInterID uses the MAX(c.FInterID) alias from the select list, then part, both
            // descending.
            strSql.Append("state");
            strSql.Append(@"]  as c GROUP BY
			   c.Number1,   --客户编号
			   c.Company1,  --客户全称
			   c.PTel1,  --客户电话
			   c.PosDeptName1,   --单店店名
			   c.MARK1 , --单店编号
			   
			   c.CustNumber ,  --客户id
			   c.BranchNumber  ,  --门店id
			   c.DeptNumber,c.part
			   order by   FInterID DESC,part desc
			");
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];



        }
        /// <summary>
        /// 获取会员消费卡统计（导出excel用）
        /// </summary>
        public override DataTable GetExcelCustomerCard(string begindate, string enddate, string btypeid, string loginid,
             string DBName)
        {
            // Same filter fragment as GetCustomerCard, built the same way, so the export covers
            // the same rows that GetCustomerCard pages through.
            string stroff = "";
            if (!string.IsNullOrEmpty(btypeid))
            {
                stroff = string.Concat(stroff, @" and g.BTypeId=", QuoteSqlValue(btypeid), "");
            }
            if (!string.IsNullOrEmpty(loginid))
            {
                stroff = string.Concat(stroff, @" and b2.loginid=", QuoteSqlValue(loginid), "");
            }
            if (!string.IsNullOrEmpty(begindate))
            {
                stroff = string.Concat(stroff, @" and BillDate>=", QuoteSqlValue(begindate), "");
            }
            if (!string.IsNullOrEmpty(enddate))
            {
                stroff = string.Concat(stroff, @" and BillDate<=", QuoteSqlValue(enddate), "");
            }
            // The inner query matches GetCustomerCard's, except that PTOTAL, LTOTAL and PAMOUNT
            // are not clamped to the 0–1000 window and PTOTAL is not cast. There is no TOP or
            // rownumber filter, so every matching row comes back with its rownumber. The gy
            // subquery groups sales by SoureCeInterId, counting distinct icstandard numbers and
            // summing OrderQty times retailprice. It keeps only rows whose menu jump target maps
            // to a non-deleted BillDefineBillHead outside the listed BillNumberIDs, with
            // icstandard.typeid 3.
            string strsql = string.Format(@" SELECT cno.*,row_number() over(order by GoodsCount desc) as rownumber FROM (
             SELECT g.BTypeId,b.InterID,b.Number,b.BillDate,d1.FullName,g.Qty,g.Amount,
              PTOTAL=CASE WHEN g.qty=0 THEN 0 
              ELSE (g.amount / g.qty * 10) 
			  END,
			  LTOTAL=g.SEscTotal,
			  PAMOUNT =CASE WHEN g.Qty = 0  THEN   0 ELSE
			   (g.SEscTotal*g.qty/g.amount*10) END,
			TotalBSum=b.Arap,b.OnPoint,
			OrigAmount, 
			OrigDisCount =CASE  WHEN g.Qty = 0 THEN   0 ELSE 
               (g.Amount/ g.qty  *100000)*100
            END,
            g.GoodsCount
             FROM icsale b   LEFT JOIN  --获取销售单
            (
            SELECT TOP 100 PERCENT icsale.SoureCeInterId ,COUNT(distinct icstandard.number) AS GoodsCount,
		sum(icstandard.OrderQty * s2.retailprice) as OrigAmount
		FROM icsale 
		JOIN  icsaleentry s2 ON icsale.InterId = s2.InterId
		LEFT JOIN icstandard ON icstandard.InterId=s2.ICSID AND s2.ICSID<>0
		JOIN menuAction ma WITH(NOLOCK) ON icsale.TranType = ma.iMenuID
		JOIN menuAction ma2 WITH(NOLOCK) ON ma2.iMenuID = ma.iJmpGrp1
		JOIN BillDefineBillHead b WITH(NOLOCK) ON ma2.tag = b.billnumberid
		WHERE 1 = 1 and  b.deleted = 0
		AND b.isexceedmastercurrency = 0
		AND b.BillNumberID NOT IN (250, 257, 258, 259, 262) 
		AND icstandard.typeid = 3
		GROUP BY icsale.SoureCeInterId
            ) gy ON  gy.SoureCeInterId = b.Interid
             JOIN ST_SaleGather g ON b.Interid=g.InterID
            JOIN deptlist d1 on b.DeptID=d1.DeptID
            join client ON client.Number=b.CustomerNumber
            WHERE 1=1 {0}
            ) as cno
", stroff);
            return SQLDBManger.getDbHelper(DBName).Query(strsql).Tables[0];
        }

        /// <summary>
        /// 获取单据详情列表
        /// </summary>
        public override DataTable GetDetails(string billnumberid,
            int pageSize, int page, ref int count, string DBName)
        {
            // Same nested-TOP paging as GetContent, keyed on interid2. The inner query takes the
            // first page interid2 values that have a non-empty TranTypeName for the bill type, and
            // the middle query keeps the last pageSize of them. The outer query returns every
            // BILL_DATAVIEW row of that bill type with those ids and has no ORDER BY.
            string strsql = string.Concat(new object[] { @"SELECT * FROM dbo.BILL_DATAVIEW where interid2 in (
            SELECT TOP ", pageSize, " c.interid2 FROM ( SELECT TOP ", page, @"  interid2 from dbo.BILL_DATAVIEW where BillNumberID=",
            QuoteSqlValue(billnumberid),
            @" and TranTypeName !='' and TranTypeName is not null 
            ORDER BY Interid2 ASC ) as c ORDER BY interid2 DESC ) and BillNumberID=",
            QuoteSqlValue(billnumberid),
            "" });

            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(strsql).Tables[0];

            // The count repeats the inner filters (bill type and non-empty TranTypeName).
            // count(interid2) counts rows with a non-null interid2, not distinct ids.
            string strcount = string.Concat(@"
            SELECT count(interid2)
            FROM dbo.BILL_DATAVIEW
            WHERE TranTypeName !=''
            and TranTypeName is not null
            and BillNumberID=", QuoteSqlValue(billnumberid), "");
            DataTable dtcount = SQLDBManger.getDbHelper(DBName).Query(strcount).Tables[0];
            count = int.Parse(dtcount.Rows[0][0].ToString());

            return dt;

        }
        /// <summary>
        /// 获取业务单据列表
        /// </summary>
        public override DataTable GetBillListData(string btypeid, string loginid,
            int pageSize, int pIndex, ref int recordCount, string DBName)
        {
            // Filter fragment on the a alias, used by the delete below.
            string stroff = "";
            if (!string.IsNullOrEmpty(btypeid))
            {
                stroff = string.Concat(stroff, @" and a.BTypeId=", QuoteSqlValue(btypeid), "");
            }
            if (!string.IsNullOrEmpty(loginid))
            {
                stroff = string.Concat(stroff, @" and a.loginid=", QuoteSqlValue(loginid), "");
            }
            StringBuilder strSql = new StringBuilder();
            // Same drop-and-recreate of FICBANKGROUP as GetCustomerCardStat, but the new trigger
            // is created on SKBill2. Because both methods use the same trigger name, whichever ran
            // last decides which table carries it.
            string tableName = SQLDBManger.getDbHelper(DBName).sqltoname("FICBANKGROUP", 0);
            if (tableName == "FICBANKGROUP")
            {
                strSql = new StringBuilder();
                strSql.Append(
                   @" if exists (select * from dbo.sysobjects where id = object_id('[FICBANKGROUP]') and OBJECTPROPERTY(id, 'IsTrigger') = 1)
                   drop trigger  FICBANKGROUP
                    if exists (select * from dbo.sysobjects where id = object_id('[FICBANKGROUP]') and OBJECTPROPERTY(id, 'IsTrigger') = 1)
                   drop trigger  [dbo].[FICBANKGROUP];");
                bool exee = SQLDBManger.getDbHelper(DBName).ExecuteSql(strSql.ToString()) > 0;
            }
            strSql = new StringBuilder();
            strSql.Append(@"CREATE TRIGGER [dbo].[FICBANKGROUP]");
            strSql.Append(@"
            ON [dbo].[SKBill2]");
            strSql.Append(@"
            FOR INSERT,UPDATE");
            strSql.Append(@"
            AS");
            strSql.Append(@"
            UPDATE SKBill2 SET SKBill2.PrinozoFeedbackRate = SKBill2.PrinozoFeedbackRate WHERE 1 = 0;");
            SQLDBManger.getDbHelper(DBName).ExecuteSql(strSql.ToString());
            // The btypeid and loginid filter decides which SHEETDPHUMRES rows are removed before
            // the report is read.
            string sql = @" delete  SHEETDPHUMRES WHERE " + stroff;
            SQLDBManger.getDbHelper(DBName).ExecuteSql(sql);

            strSql = new StringBuilder();
            // The report reads the session temporary tables #SKBill2, #Amount, #GROUP and
            // #syscontent, none of which is created here, so they must already exist on the
            // connection the helper uses. m lists each distinct CardID and is left-joined to the
            // paged n, so every card appears while only cards on the requested page carry n's
            // figures. C20 adds the Amount_LF of each card's #SKBill2 row whose number is 'C20'.
            strSql.Append(@"
             SELECT * FROM (
            SELECT m.*, n.[bcjAmountByCard],n.[bcjAmountByGroup],n.[slamountByCard],n.[slamountByGroup],n.[growthAmountByCard],n.[growthAmountByGroup] 
            ,n.[kayYongAmountByCard],n.[kayYongAmountByGroup],n.[taskCompleteRateByCard],n.[taskCompleteRateByGroup],
			 C20.[Amount_LF] AS C20Amount
            FROM (SELECT DISTINCT CardID
            FROM #SKBill2) m
            LEFT JOIN 
            (SELECT  * FROM  #SKBill2 WHERE  #SKBill2.number='C20') C20
            ON C20.CardID = m.CardID
            left JOIN (");
            strSql.Append(string.Concat(@"
            SELECT TOP ", pageSize, " * FROM ("));
            strSql.Append(@"
              SELECT cno.*,row_number() over(order by rownumber ) as rownumber FROM (");
            // CASE x WHEN x THEN v yields v whenever HUMRESID is not null and NULL when it is
            // null, because a null never compares equal to itself.
            strSql.Append(@"
            select #Amount.*

            ,case #Amount.HUMRESID when #Amount.HUMRESID  then #GROUP.bcjAmountByGroup end [bcjAmountByGroup]
                ,case #Amount.HUMRESID when #Amount.HUMRESID  then #GROUP.SLAmountByGroup end [slamountByGroup]");
            strSql.Append(@"
                 ,case #Amount.HUMRESID when #Amount.HUMRESID  then #GROUP.RowGrowthassetByGroup end [growthAmountByGroup]
                 ,case #Amount.HUMRESID when #Amount.HUMRESID  then #GROUP.KAYONGAmountByGroup end [kayYongAmountByGroup]
                 ,case #Amount.HUMRESID when #Amount.HUMRESID  then #GROUP.taskCompleteRateByGroup end [taskCompleteRateByGroup]");
            // pIndex is 1-based. Rows whose rownumber exceeds pageSize*(pIndex-1) are kept; that
            // is 40 for pageSize 20 and pIndex 3, and 0 for pIndex 1. TOP then takes pageSize of
            // those rows in AMOUNT descending order.
            strSql.Append(string.Concat(@"
            from #Amount 
			left join #syscontent on #Amount.\""Number\""=#syscontent.ClientID
            left join #GROUP on #GROUP.Number=#syscontent.parametervalue 
            ) as cno
            ) as tbs    where rownumber >", pageSize * (pIndex - 1), " order by AMOUNT desc"));
            strSql.Append(@"
            )n on m.CardID=n.CardID");
            strSql.Append(@"  ) M");
            strSql.Append(@";");
            strSql.Append(@"

            ");
            // recordCount is the number of distinct CardIDs in #SKBill2, taken from the row count
            // of the returned table. It equals the number of rows m produces above.
            string strcount = @"SELECT DISTINCT CardID
            FROM #SKBill2";
            DataTable dtcount = SQLDBManger.getDbHelper(DBName).Query(strcount).Tables[0];
            recordCount = dtcount.Rows.Count;
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
            return dt;

        }

        /// <summary>
        /// 获取单据展示数据
        /// </summary>
        public override DataTable GetTableSet(string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Returns only rows with deleted=0, ordered by businesstype, the sort value that
            // TabSetMove rewrites.
            strSql.Append(string.Format(@"select * from BillConfig where deleted=0 order by businesstype"));
            DataTable dtInfo = SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
            return dtInfo;
        }
        /// <summary>
        /// 获取全部单据展示数据
        /// </summary>
        public override DataTable GetTableSetAll(string DbName)
        {
            StringBuilder strSql = new StringBuilder();
            // Runs the same query as GetTableSet, so deleted rows are excluded here too.
            strSql.Append(string.Format(@"select * from BillConfig where deleted=0 order by businesstype"));
            DataTable dtInfo = SQLDBManger.getDbHelper(DbName).Query(strSql.ToString()).Tables[0];
            return dtInfo;
        }
        /// <summary>
        /// 拖动单据控件
        /// </summary>
        public override bool TabSetMove(string Num, string Sort, string Numon, string Sorton, string DBName)
        {
            // All four arguments must be non-empty; otherwise nothing runs and false is returned.
            // Sort and Sorton must be integer text, since Convert.ToInt32 throws for anything
            // else.
            if (!string.IsNullOrEmpty(Num) && !string.IsNullOrEmpty(Sort) && !string.IsNullOrEmpty(Numon) && !string.IsNullOrEmpty(Sorton))
            {
                // Both updates run in order as one batch. The first sets businessType to Sort-1 on
                // every non-deleted row except the one named Num, and the second sets Sorton+1 on
                // every row except Numon. Traced with Sort 5 and Sorton 2: the Numon row ends with
                // 4, the Num row with 3, and every other row with 3, because the second update
                // overwrites the first.
                string sqlquer = string.Format(@" update dbo.BillConfig set businessType={0}
                where Deleted=0 and BillName!={1}", (Convert.ToInt32(Sort) - 1), QuoteSqlValue(Num));
                sqlquer = sqlquer + string.Format(@" update dbo.BillConfig set businessType={0}
                where Deleted=0 and BillName!={1}", (Convert.ToInt32(Sorton) + 1), QuoteSqlValue(Numon));
                // Returns true only when ExcueNoQuery returns more than 1 for the batch.
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlquer) > 1;
            }
            else
            {
                return false;
            }

        }
        /// <summary>
        /// 修改是否显示单据
        /// </summary>
        /// <param name="isHide">true隐藏，否则显示</param>
        public override bool UpdatSetIsHide(string isHide, string BillName, string DBName)
        {
            // isHide is written into isShow as a quoted string exactly as given, with no
            // conversion. Every row with that BillName is updated, deleted or not, and any result
            // above 0 counts as success.
            string sqlquer = string.Format(@"update dbo.BillConfig set isShow={0} where BillName={1}",
                 QuoteSqlValue(isHide), QuoteSqlValue(BillName));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlquer) > 0;
        }
        public override DataTable ImageViewShow(string Billid, string typeName, string DBName)
        {
            string where = string.Empty;
            if (!string.IsNullOrEmpty(typeName))
            {
                where = string.Concat(@" WHERE typename=", QuoteSqlValue(typeName), "");
            }
            // Billid is a comma-separated list of BillName values split by
            // MyFun_StringSplitIncNull on ','. The matching BillConfig rows come back ordered by
            // businesstype, with no deleted filter.
            string strsql = string.Concat(@"SELECT * FROM dbo.BillConfig WHERE BillName IN (SELECT item FROM  MyFun_StringSplitIncNull(", QuoteSqlValue(Billid), "", where, ",',')) order by businesstype");
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(strsql).Tables[0];
            return dt;
        }

        /// <summary>
        /// 保存考勤时间
        /// </summary>
        public override int SaveHoliday(string KaoqinDate, string type, string DBName)
        {
            // The INSERT stores the date and type with IsInsert 0. The same batch then calls
            // SP_Add_BaseHolidayConfig with those values and this process's current local time
            // formatted as yyyy-MM-dd HH:mm:ss. The return value is whatever ExcueNoQuery reports
            // for the whole batch.
            string sql = string.Concat(@"INSERT INTO [dbo].[BaseHolidayConfig]([KaoqinDate],[KaoqinType],[IsInsert])VALUES('", EscapeSqlValue(KaoqinDate), "','", EscapeSqlValue(type), "',0)");
            sql = string.Concat(sql, @"exec SP_Add_BaseHolidayConfig '", EscapeSqlValue(KaoqinDate), "','", EscapeSqlValue(type), "','", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), "',#sql  ");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
        }
        /// <summary>
        /// 获取考勤列表
        /// </summary>
        public override DataTable GetHolidayList(string aType, string DBName)
        {
            // Returns every row, highest num first.
            string sql = string.Concat(@"select * from BaseHolidayConfig order by num desc");
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// 删除考勤数据
        /// </summary>
        public override int DelHolidayData(string num, string DBName)
        {
            // Deletes rows whose num equals the value quoted by QuoteSqlValue and returns
            // ExcueNoQuery's result.
            string strsql = string.Concat(@"delete from dbo.BaseHolidayConfig where num=", QuoteSqlValue(num), "");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strsql);
        }

        /// <summary>
        /// Null is replaced by an empty string before EscapeSqlValue is called, and the escaped
        /// text is wrapped in single quotes to form a complete SQL string literal.
        /// </summary>
        private static string QuoteSqlValue(string value)
        {
            return string.Concat("'", EscapeSqlValue(value ?? string.Empty), "'");
        }
    }
}
