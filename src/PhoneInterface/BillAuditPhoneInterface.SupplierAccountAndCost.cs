/*
 * Builds and runs SQL Server report queries over the sales table t_Ck_Sale, and over batch stock
 * in t_Ic_Batch, for a named database, returning each result as a DataTable. The four sales
 * methods first pass the permission flags (PNum, BNum, KNum, ANum, SNum, ENum) by ref to
 * getUserPower. They then turn the relevant flag into a WHERE fragment: "1" widens the filter to
 * any positive or nonzero type ID, and other values restrict rows through a t_Power_* table for
 * @UserId. Caller ID lists pass through SqlInList and are spliced into IN clauses, while user ID
 * and dates travel as named parameters. The finished text and parameters go to sql_table_cm on the
 * helper from DBManager.SQLDBManger.getDbHelper.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace DBUtility.PhoneInterface
{
    partial class BillAuditPhoneInterface:BasePhoneInterface
    {
        /// <summary>
        /// Groups sales in the date range by product, supplier and warehouse type IDs and derives
        /// averages, cost and margin figures per group. The inner query yields one row per sale
        /// line with Count 1, so sum [Count] is the line count of the group. PurPrice there is the
        /// historical purchase price times qty, or 0 when no t_Ic_HisPrice row joins.
        /// </summary>
        public override System.Data.DataTable GetSaleDetaillxReport(string DbName, string SortID, string STypeID_, string BeginDate, string EndDate, string KTypeID_, string PTypeID_, string ETypeID, string BTypeID_, string UserId, string PNum, string BNum, string ENum)
        {
            // PNum, BNum and ENum here are this method's own parameters passed by ref, so the
            // caller's values may be replaced before the checks below read them; KNum, ANum and
            // SNum are class members.
            getUserPower(DbName, UserId, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            System.Data.DataTable BoList = new System.Data.DataTable();
            StringBuilder sb = new StringBuilder();
            string pwStr = string.Empty;
            if (PNum.Equals("1"))
            {
                pwStr = pwStr + " and a.PTypeID>0 ";
            }
            else
            {
                // Restricts products to those whose TypeNumber contains the TypeNumber of the
                // level-1, TypeType 2 category row with the fixed name that the user holds in
                // t_Power_Product. If that scalar subquery finds no row the pattern becomes NULL
                // and no sale row passes; more than one row makes SQL Server raise an error.
                pwStr = pwStr + @" and a.PTypeID in (select TypeID from t_Base_TypeList where TypeNumber like '%' + (select TypeNumber  from t_Base_TypeList where State = 0 and (TypeID in (SELECT [PTypeId] FROM [dbo].[t_Power_Product] where [UserId]=@UserId)) and TypeLevel = '1' and TypeName = '未分类' and TypeType = '2' ) + '%')";
            }
            if (BNum.Equals("1"))
            {
                pwStr = pwStr + " and a.BTypeID>0 ";
            }
            else
            {
                // Same pattern for suppliers, using t_Power_Supp and TypeType 1.
                pwStr = pwStr + @" and a.BTypeID in (select TypeID from t_Base_TypeList where TypeNumber like '%' + (select TypeNumber  from t_Base_TypeList where State = 0 and (TypeID in (SELECT [BTypeId] FROM [dbo].[t_Power_Supp] where [UserId]=@UserId)) and TypeLevel = '1' and TypeName = '未分类' and TypeType = '1' ) + '%')";
            }
            sb.Append(" Select PTypeID");
            sb.Append(" , BTypeID");
            sb.Append(" , KTypeID");
            sb.Append(" , KTypeName");
            sb.Append(" , sum [Qty]/sum [Count] as CashPrice");//每张单的平均成交价
            sb.Append(" , sum [money]/ sum [Qty] as RetailPrice");//零售均价
            sb.Append(" , sum [PurPrice]/sum [Qty] as  HisPurPrice");//平均进价
            sb.Append(" , sum [money] as money");//销售金额(成交额)
            sb.Append(" , sum [PurPrice] as PurPrice");//销售成本
            sb.Append(" , sum [KPrice] as KPrice");// 销售货款
            sb.Append(" , sum [PurPrice]/ sum [money] as losscost");//成本率
            // Markup over cost as text: money 120 and PurPrice 100 give (20/100)*100 = 20.00,
            // returned as "20.00%"; isnull turns a NULL result into 0.
            sb.Append(" , cast(isnull(convert(decimal(18,2),((sum ([money])-sum([PurPrice]))/sum ([PurPrice]))*100),0) as varchar)  +'%' as TaxProfitRatio" );//毛利率,成交/进价
            // Same margin measured against sales instead: 120 and 100 give 20/120*100 = 16.67,
            // returned as "16.67%".
            sb.Append(" , cast(isnull(convert(decimal(18,2),((sum ([money])-sum([PurPrice]))/sum ([money]))*100),0) as varchar) +'%' as NoTaxPurRatio" );//毛利率,成交/进价
            sb.Append(" , cast(isnull(convert(decimal(18,1),((sum ([PurPrice])/sum ([money]))),0) as varchar) ,0) +'%' as TaxBackPointRate");//返点率
            sb.Append(" , sum [PurPrice] as AfterCostPrice");
            sb.Append(" , sum [Qty] as Qty");
            sb.Append(" , sum ([KPrice]-sum([PurPrice]))as TotalMoney");//毛利
            // A group whose summed Qty is 0 divides by 1 instead, so the value equals the whole
            // margin rather than a per-unit figure.
            sb.Append(" , convert(decimal(18,2),(sum ([KPrice]-sum ([PurPrice])))/ Case sum ([Qty])when 0 then 1  else sum ([Qty]) end ) as profit");//毛利额
            sb.Append(" from");
            sb.Append(" (");
            sb.Append(" Select a.PTypeID");
            sb.Append(" , a.BTypeID");
            sb.Append(" , a.KTypeID");
            sb.Append(" , '' as KTypeName");
            // The inner column named Qty carries the line's Money, not its quantity, and a line
            // with qty 0 contributes 0 here, in KPrice and in money.
            sb.Append(" , case a.qty when 0 then 0 else a.Money end as Qty");
            sb.Append(" , isnull(c.HisPurPrice * a.qty,0  ) as PurPrice");
                  sb.Append(" , case a.qty when 0 then 0 else ( a.Money * 1 )		end as KPrice");
            sb.Append(" , 1 as [Count]");
            sb.Append(" , case a.qty when 0 then 0 else a.total end as money");
            sb.Append(" from dbo.t_Ck_Sale a");
            sb.Append(" left join dbo.t_Base_Product B on a.PTypeID = B.TypeID");
            sb.Append(" left join dbo.t_Ic_HisPrice c on A.PTypeID=c.PTypeID and a.KTypeID=c.KTypeID ");
            sb.Append(" Where 1=1");
            sb.Append(pwStr);
            sb.Append(" and a.HappenDate >= @BeginDate and a.HappenDate <= @EndDate");
            // Each list passes through SqlInList and is concatenated into the text; only @UserId
            // and the two dates are bound as parameters.
            sb.Append(" and a.PTypeID in (" + SqlInList(PTypeID_) + ") and a.BTypeID in (" + SqlInList(BTypeID_) + ") and  KTypeID in( " + SqlInList(KTypeID_) + ") and ETypeID in (" + SqlInList(ETypeID) + ")");
            sb.Append(" )T");
            sb.Append(" where 1 = 1");
            sb.Append(" group by T.PTypeID,T.BTypeID,T.KTypeID");
            // KTypeName comes from the constant empty string set in the inner query.
            BoList = DBManager.SQLDBManger.getDbHelper(DbName).sql_table_cm(sb.ToString(), BoList, new Dictionary<string, object> { { "@UserId", UserId }, { "@BeginDate", BeginDate }, { "@EndDate", EndDate } });
            return BoList;

        }
        /// <summary>
        /// Totals the last j days of sales, up to the current server time, for the listed suppliers
        /// into one row of quantity-like, price, amount and cost sums plus the number of distinct
        /// vouchers. The per-supplier subquery t is left-joined to cc, which counts distinct
        /// VchCode per supplier over the same window and permission filter, and then to
        /// t_Com_Company.
        /// </summary>
        public override System.Data.DataTable GetBTypeAPTotalReport(string DbName, string STypeID_, string BTypeID_, int j, string CountNub, string UserId, string BNum)
        {
            getUserPower(DbName, UserId, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
                System.Data.DataTable BoList = new System.Data.DataTable();
                StringBuilder sb = new StringBuilder();
                string pwStr = "";
                string pwStrp = "";
                // Converted once and reused in all four IN clauses below.
                BTypeID_ = SqlInList(BTypeID_);
                // User "A1" and a BNum of "1" both admit any positive supplier ID; the b.-prefixed
                // fragment serves the main query and the unprefixed one serves the voucher-count
                // subquery.
                if (UserId.Equals("A1"))
                {
                    pwStr = " and b.BTypeID>0 ";
                    pwStrp = " and BTypeID>0 ";
                }
                else
                {
                    if (BNum.Equals("1"))
                    {
                        pwStr = " and b.BTypeID>0 ";
                        pwStrp = " and BTypeID>0 ";
                    }
                    else
                    {
                        pwStr = @" and b.BTypeID in (SELECT [BTypeId] FROM [dbo].[t_Power_Supp] where [UserId]=@UserId)";
                        pwStrp = @" and BTypeID in (SELECT [BTypeId] FROM [dbo].[t_Power_Supp] where [UserId]=@UserId)";
                    }
                }
                sb.Append(" Select ");
                sb.Append(" isNull(sum (t.Qty),0) as Qty");
                sb.Append(" ,Round(isNull(sum(t.CashPrice),0),2) as CashPrice");
                sb.Append(" ,isNull(sum (t.RetailPrice),0) as RetailPrice");
                sb.Append(" ,isNull(sum (t.HisPurPrice),0) as HisPurPrice");
                sb.Append(" ,isNull(sum (t.money),0) as money");
                sb.Append(" ,isNull(sum (t.PurPrice),0) as PurPrice");
                sb.Append(" ,isNull(sum (cc.cnt),0) as cnt");
                sb.Append(" from");
                sb.Append(" (");
                sb.Append(" Select b.BTypeID");
                sb.Append(" , sum(Case b.qty When 0 then 0 else b.Money end ) as Qty");
                // Each average divides by summed qty; a supplier whose total qty is 0 yields 0
                // instead.
                sb.Append(" , Case sum(b.qty) When 0 Then 0 else  sum(b.Money * b.CostPrice)/sum(b.Qty) end as CashPrice");//成交价
                sb.Append(" , Case sum(b.qty) When 0 Then 0 else sum(b.Money * b.OriPrice)/sum(b.Qty) end as RetailPrice");//零售价
                sb.Append(" , Case sum(b.qty) When 0 Then 0 else sum(b.TaxAmount)/sum(b.qty) end as HisPurPrice");//含税单价
                sb.Append(" , sum(b.Total) as money");//含税金额
                sb.Append(" , Case b.Qty When 0 Then 0 else sum(ISNULL(c.HisPurPrice * b.Money))/b.Qty end  as PurPrice");
                sb.Append(" from dbo.t_Ck_Sale b");
                sb.Append(" left join dbo.t_Ic_HisPrice c on b.PTypeID=c.PTypeID and b.KTypeID=c.KTypeID ");
                sb.Append(" left join dbo.t_Base_Product p on b.PTypeID = p.TypeID");
                sb.Append(" Where 1=1" + pwStr + " and b.HappenDate <= getdate()");
                // j is written straight into dateadd, so with j = 7 the window starts seven days
                // before getdate().
                sb.Append(" and b.BTypeID in (" + BTypeID_ + ") and b.HappenDate >= dateadd(day,-" + j + ",getdate()) Group by b.BTypeID )t left join (select BTypeId,count(1) cnt from (select distinct VchCode,BTypeId from dbo.t_Ck_Sale Where 1=1" + pwStrp + " and HappenDate <= getdate()");
                sb.Append(" and BTypeID in (" + BTypeID_ + ") and HappenDate >= dateadd(day,-" + j + ",getdate()))aa group by BTypeId)cc on t.BTypeID = cc.BTypeId");
                sb.Append(" left join dbo.t_Com_Company Company on t.BTypeId = Company.TypeId where t.BTypeID in (" + BTypeID_ + ") or Company.TypeId in (" + BTypeID_ + ")");
            return DBManager.SQLDBManger.getDbHelper(DbName).sql_table_cm(sb.ToString(), BoList, new Dictionary<string, object> { { "@UserId", UserId } });
        }
        /// <summary>
        /// Lists individual sale lines for the listed ATypeIDs within the date range, ordered by
        /// HappenDate, with per-unit prices derived from Total and Money.
        /// </summary>
        public override System.Data.DataTable GetATypeTotalDetailList(string DbName, string BeginDate, string EndDate, string STypeID_, string ATypeID_, string UserID, ref System.Data.DataTable dtTotal)
        {
            getUserPower(DbName, UserID, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            StringBuilder strSql = new StringBuilder();
            string pwStr = "";
            string pwStrp = "";
            if (UserID.Equals("522"))//表示网店
            {
                pwStr = " AND A.ATypeID <> 0 ";
                pwStrp = "";
            }
            // ANum "1" only excludes ATypeID 0; other values also require the row's ATypeID to
            // appear in t_Power_AType for @UserId, a test appended after ATypeID>=0.
            if (ANum.Equals("1"))
            {
                pwStr = " AND A.ATypeID <> 0 ";
                pwStrp = "";
            }
            else
            {
                pwStr = " AND A.ATypeID >= 0 ";
                pwStrp = @" AND A.ATypeID in (SELECT [ATypeId] FROM [dbo].[t_Power_AType] where [UserId]=@UserId)";
            }
            strSql.Append(" SELECT A.HappenDate");
            // PurPrice is NULL when no historical price row joins, since c.HisPurPrice is not
            // wrapped in ISNULL.
            strSql.Append(" ,c.HisPurPrice*ISNULL(A.qty,0) as PurPrice");
            strSql.Append(" ,A.STypeID");
            strSql.Append(" ,A.ATypeID");
            strSql.Append(" ,'' as BTypeName");
            strSql.Append(" , A.qty as Qty");
            // A qty of 0 gives 0 rather than dividing; Total 50 over qty 4 gives 12.5.
            strSql.Append(" ,CASE A.qty WHEN 0 THEN 0 ELSE A.Total/A.Qty END AS CashPrice");//成交单价
            strSql.Append(" ,CASE A.qty WHEN 0 THEN 0 ELSE A.Money/A.Qty END AS RetailPrice");//零售价
            strSql.Append(" , A.Total as Money");//成交金额
            strSql.Append(" , A.VchCode");
            strSql.Append(" FROM dbo.t_Ck_Sale A");
            strSql.Append(" left join dbo.t_Ic_HisPrice c on A.PTypeID=c.PTypeID and a.KTypeID=c.KTypeID ");
            strSql.Append(" left join dbo.t_Base_Product B on a.ptypeid=B.TypeID ");
            strSql.Append(" Where 1=1" + pwStr);
            strSql.Append(" and ATypeID>=0 " + pwStrp);
            strSql.Append(" and HappenDate >= @BeginDate");
            strSql.Append(" and HappenDate <= @EndDate");
            strSql.Append(" and ATypeID in (" + SqlInList(ATypeID_) + ")");
            strSql.Append(" order by A.HappenDate");
            DataTable BoList = new System.Data.DataTable();
            return DBManager.SQLDBManger.getDbHelper(DbName).sql_table_cm(strSql.ToString(), BoList, new Dictionary<string, object> { { "@UserId", UserID }, { "@BeginDate", BeginDate }, { "@EndDate", EndDate } });

        }
        /// <summary>
        /// Sums, per HappenDate, the net amount Total minus Rebate minus CostTax, split into
        /// columns for KTypeID 2, 3 and 4, plus a total that skips KTypeID 1. ATypeID_ is not an ID
        /// list here but raw SQL text appended to the main filter and to both IN subqueries.
        /// </summary>
        public override System.Data.DataTable GetCostReport(string DbName, string STypeid, string StartTime, string EndTime, string Etypeid_, string ATypeID_, string loginid, string ANum)
        {
            getUserPower(DbName, loginid, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            StringBuilder strSql = new StringBuilder();
            string pwStr = "";
            string pwStrp = "";
            if (loginid.Equals("522"))//表示网店
            {
                pwStr = " AND ATypeID <> 0 ";
                pwStrp = "";
            }
            if (ANum.Equals("1"))
            {
                pwStr = " AND ATypeID <> 0 ";
                pwStrp = "";
            }
            else
            {

                pwStr = " AND ATypeID >= 0 ";
                pwStrp = @" AND ATypeID in (SELECT [ATypeId] FROM [dbo].[t_Power_AType] where [UserId]=@UserId)";
            }

            // An empty fragment is replaced, so all three places receive the same ETypeID<>0
            // condition.
            if (ATypeID_ == "") { ATypeID_ = " And ETypeID<>0"; }
            strSql.Append(" SELECT A.HappenDate");
            strSql.Append(" , SUM(CASE A.KTypeID WHEN 2 THEN A.Total-A.Rebate-A.CostTax ELSE 0 END) AS LSCash");//零售价
            strSql.Append(" , SUM(CASE A.KTypeID WHEN 3 THEN A.Total-A.Rebate-A.CostTax ELSE 0 END) AS PSTCash");//配送当日成交
            // A net of 87 gives 87/0.87 = 100.00 after conversion to two decimals.
            strSql.Append(" , CONVERT(DECIMAL(18,2),SUM(CASE A.KTypeID WHEN 4 THEN A.Total-A.Rebate-A.CostTax ELSE 0 END)/0.87) AS WDStorePrice");//网店原价
            strSql.Append(" , SUM(CASE A.KTypeID WHEN 4 THEN A.Total-A.Rebate-A.CostTax ELSE 0 END) AS WDStoreCash");//网店成交价
            strSql.Append(" , CONVERT(DECIMAL(18,2),0)  AS OtherPrice");//其它
            // KTypeID 1 adds 0; every other warehouse value, including ones not split out above,
            // adds its net amount.
            strSql.Append(" , SUM(Case A.KTypeID WHEN 1 THEN 0 ELSE A.Total-A.Rebate-A.CostTax END) AS SumTotalPrice");//成交合计，删掉二库
            strSql.Append(" FROM dbo.t_Ck_Sale A");
            strSql.Append(" Where 1=1" + pwStr + " and A.ATypeID>=0 " + ATypeID_ + " " + pwStrp);
            // A row must share a HappenDate with some sale matching the fragment and a VchCode
            // with some such sale; the two tests are checked independently, not as one paired
            // match.
            strSql.Append(" and A.HappenDate in (select HappenDate from dbo.t_Ck_Sale where 1=1" + ATypeID_ + ") and A.VchCode in (select VchCode from dbo.t_Ck_Sale where 1=1" + ATypeID_ + ") group by A.HappenDate");
            DataTable BoList = new System.Data.DataTable();
            return DBManager.SQLDBManger.getDbHelper(DbName).sql_table_cm(strSql.ToString(), BoList, new Dictionary<string, object> { { "@UserId", loginid } });
        }
        /// <summary>
        /// Reads batch stock, optionally filtered by a product list and one warehouse, and returns
        /// two sums: days left to expiry across batches, and the Quantity of batches expiring
        /// within 30 days. Expiry is IsDate plus InvalidDate days, or the fixed '2010-01-01' when
        /// InvalidDate is empty.
        /// </summary>
        public override System.Data.DataTable GetGoodsNumber(string DbName, string KTypeid, string PTypeid)
        {
            DataTable dt = new DataTable();
            string where = "";
            StringBuilder sb = new StringBuilder();
            // Blank inputs add no filter, so with both blank every batch is read.
            if (PTypeid.ToString().Trim() != "")
            {
                where = where + " and a.PTypeID in (" + SqlInList(PTypeid) + ")";
            }
            // Only the warehouse ID is bound as a parameter; the product list is concatenated.
            if (KTypeid.ToString().Trim() != "")
            {
                where = where + " and a.KTypeID=@KTypeID";
            }
            sb.Append(" select sum(( CASE c.InvalidDate WHEN '' THEN '2010-01-01' ELSE Convert(varchar(20),dateadd(day, cast(c.InvalidDate as int), IsDate))END) - getdate()) as ValidDateNumber");
            // A batch counts only when its remaining time is strictly between 0 and 30 days. A
            // batch dated 20 days ago with InvalidDate 40 has 20 days left and adds its Quantity,
            // while one already past expiry adds 0.
            sb.Append(" ,sum( CASE when ((( CASE c.InvalidDate WHEN '' THEN '2010-01-01' ELSE Convert(varchar(20),dateadd(day, cast(c.InvalidDate as int), IsDate))END) - getdate())<30 and (( CASE c.InvalidDate WHEN '' THEN '2010-01-01' ELSE Convert(varchar(20),dateadd(day, cast(c.InvalidDate as int), IsDate))END) - getdate())>0) THEN Quantity else 0 end ) as Goodsnumber from dbo.t_Ic_Batch a  ");
            sb.Append(" left join dbo.t_Base_Product c on a.PTypeID = c.TypeID");
            sb.Append(" left join [dbo].[t_Power_Product] PowerProduct on c.TypeId = PowerProduct.PTypeId");
            sb.Append(" where 1=1"+where);
            // @KTypeID is always supplied, even when the filter that uses it was not added.
            return DBManager.SQLDBManger.getDbHelper(DbName).sql_table_cm(sb.ToString(), dt, new Dictionary<string, object> { { "@KTypeID", KTypeid } });

        }

    }
}
