/*
 * Runs three SQL Server reports against the database named by DbName, each through
 * SQLDBManger.getDbHelper(DbName). GetNoApproved calls the stored procedure zzp_StatGetBill and
 * then runs extra queries for each returned row to fill a check-status column and a looked-up
 * name. GetPriceTrack builds one batch of three SELECT statements over price-track views: per-day
 * high, low and average prices, then inbound and outbound prices. GetProcurementGoodsStat first
 * lets getUserPower set the class's shared permission fields, turns them into SQL condition
 * fragments, and splices those fragments into one nested aggregate query. String inputs that go
 * into SQL text pass through EscapeSqlText or SqlInList first.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Text.RegularExpressions;
using DBUtility.DBManager;
using Model;
using Aspose.Cells;
using ICSharpCode.SharpZipLib.Zip;

namespace DBUtility.PhoneInterface
{
    internal partial class BillAuditPhoneInterface : BasePhoneInterface
    {
        /// <summary>
        /// 获取待审单据
        /// </summary>
        /// <returns></returns>
        public override DataTable GetNoApproved(string DbName, string STypeID_, string OperatorId, string StartDate, string EndDate, string BillCode, string BillTypeID, string Comment,string AudState)
        {
            string str = Billtype.GetBillTypeid(BillTypeID, EditionName);
            if (string.Equals(str.Trim(), string.Empty))
            {
                if (BillTypeID == string.Empty)
                {
                    BillTypeID = "";
                }
                str = BillTypeID;
            }
            DataTable dataTable = new DataTable();
            DataTable table = new DataTable();

            if (string.Equals(BillTypeID, "销售订单"))
            {
                BillTypeID = "销售订单";
            }

            if (string.Equals(BillTypeID, "采购申请单"))
            {
                BillTypeID = "采购申请单";
            }

            // AudState is reduced to two values: "终止" stays as it is, and any other input,
            // including null or empty, becomes "全部".
            if (string.Equals(AudState, "终止"))
            {
                AudState = "终止";
            }
            else
            {
                AudState = "全部";
            }
            // Format "yyyyMM" gives six digits, the four-digit year followed by a two-digit month.
            // The same current-month string is sent as both @CheckMonth and @AccountMonth.
            string s = DateTime.Now.ToString("yyyyMM");
            // The parameters are matched to the procedure by name, so the order of the slots does
            // not matter, but all twelve slots must be filled. The filter values that do not come
            // from the caller are sent as fixed constants.
            IDataParameter[] ps = new SqlParameter[12];
            ps[0] = new SqlParameter("@AudState", "全部");
            ps[1] = new SqlParameter("@CheckMonth", s);
            ps[2] = new SqlParameter("@AccountMonth", s);
            ps[3] = new SqlParameter("@BeginDate", StartDate);
            ps[4] = new SqlParameter("@EndDate", EndDate);
            ps[5] = new SqlParameter("@OperatorID", OperatorId);
            ps[6] = new SqlParameter("@STypeID", AudState);
            ps[7] = new SqlParameter("@MTypeID", "全部");
            ps[8] = new SqlParameter("@GTypeID", "全部");
            ps[9] = new SqlParameter("@OrderID", "");
            ps[10] = new SqlParameter("@BillState", "全部");
            ps[11] = new SqlParameter("@System", "");
            // Only StartDate, EndDate, OperatorId and the reduced AudState vary from call to call.
            // The result replaces the empty table that was created above.
            dataTable = SQLDBManger.getDbHelper(DbName).RunProcedure("zzp_StatGetBill", ps, dataTable);

            // The three columns are added only when the procedure result lacks them, so the later
            // writes to dr["Number"] and dr["CheckStat"] do not throw for a missing column.
            if (!dataTable.Columns.Contains("Number"))
            {
                DataColumn c = dataTable.Columns.Add("Number", typeof(string));
            }
            if (!dataTable.Columns.Contains("VoucherID"))
            {
                DataColumn c = dataTable.Columns.Add("VoucherID", typeof(string));
            }
            if (!dataTable.Columns.Contains("CheckStat"))
            {
                DataColumn c = dataTable.Columns.Add("CheckStat", typeof(string));
            }

            // Each row costs at least three more database round trips, plus a fourth when
            // FObjectName is set. BillNumber is escaped by doubling its quotes so it can sit
            // inside the '{0}' literal.
            foreach (DataRow dr in dataTable.Rows)
            {
                string str2 = "";

                // Counts how many T_Bill rows for this bill number have IsSect=0 and a
                // BillRelateID that matches the prefix pattern. Only the row count of this result
                // is used below.
                string selectString = string.Format("select BillRelateID as VoucherID from T_Bill where BillNumber in ('{0}') and IsSect=0 and BillRelateID like 'eltatro-ZC-%'; ", EscapeSqlText(dr["BillNumber"].ToString()));
                DataTable dataResult = SQLDBManger.getDbHelper(DbName).Query(selectString).Tables[0];

                // Returns the bill number when the bill has at least one joined T_Inventory row,
                // and returns no rows otherwise.
                string sql1 = string.Format("select distinct m.BillNumber from T_Inventory i inner join T_BillMaster m on i.FID=m.FID where m.BillNumber in ('{0}'); ", EscapeSqlText(dr["BillNumber"].ToString()));
                DataTable table1 = SQLDBManger.getDbHelper(DbName).Query(sql1).Tables[0];

                // Selects the bill when some inventory line's FQty is above FAuxInHighLimitQty by
                // no more than 0.00001 after rounding to five places. For example, a line with
                // quantity 10.000005 against a limit of 10 is selected, but one with quantity 10.5
                // is not.
                string sql2 = string.Format(@"select distinct m.BillNumber from T_Inventory i inner join T_BillMaster m on i.FID=m.FID where m.BillNumber in ('{0}') 
                                                and (i.FQty > i.FAuxInHighLimitQty) and (cast(round((i.FQty - i.FAuxInHighLimitQty), 5) as decimal(18,5)) <= 0.00001) ", EscapeSqlText(dr["BillNumber"].ToString()));
                DataTable table2 = SQLDBManger.getDbHelper(DbName).Query(sql2).Tables[0];

                // When the bill has inventory rows, the first returned value is read as an integer
                // and compared with the T_Bill match count. Equal gives 未核对 and anything else
                // gives 已核对. Convert.ToInt32 throws a FormatException if that value is not integer
                // text.
                if (table1.Rows.Count > 0)
                {
                    if (Convert.ToInt32(table1.Rows[0][0].ToString()) == dataResult.Rows.Count)
                    {
                        str2 = "未核对";
                    }
                    else
                    {
                        str2 = "已核对";
                    }
                }
                // This check runs second, so when both queries return rows its result replaces the
                // one from the table1 check. When neither returns rows, CheckStat is written as an
                // empty string.
                if (table2.Rows.Count > 0)
                {
                    if (Convert.ToInt32(table2.Rows[0][0].ToString()) == dataResult.Rows.Count)
                    {
                        str2 = "超收核对";
                    }
                    else
                    {
                        str2 = "已核对";
                    }
                }

                dr["CheckStat"] = str2;
                // For a row with a non-empty FObjectName, the first FName in T_GoodsCustom whose
                // FNumber equals that value is copied into Number. Rows[0] throws if nothing
                // matches.
                if (!string.Equals(dr["FObjectName"].ToString(), ""))
                {
                    string sql3 = string.Format(@"select top(1) FName  from  T_GoodsCustom WHERE FNumber='{0}' ", EscapeSqlText(dr["FObjectName"].ToString()));
                    DataTable dat = SQLDBManger.getDbHelper(DbName).Query(sql3).Tables[0];
                    dr["Number"] = dat.Rows[0][0].ToString();
                }
            }
            return dataTable;

        }
        /// <summary>
        /// 存货调价统计
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="BTypeID_"></param>
        /// <param name="PTypeID_"></param>
        /// <param name="UCode"></param>
        /// <param name="UintRate"></param>
        /// <returns></returns>
        public override DataTable GetPriceTrack(string DbName, string BTypeID_, string PTypeID_, string UCode, string UintRate)
        {
            // Only sql.ToString() is executed, and the three statements are appended with leading
            // spaces so they stay separate in one batch.
            StringBuilder sql = new StringBuilder();
            DataTable dataTable = new DataTable();
            // A full-width comma (，) typed by the user is turned into an ASCII comma before the
            // text is quoted.
            PTypeID_ = PTypeID_.Replace("，", ",");
            // The whole goods text is wrapped in one pair of quotes, then passed through
            // SqlInList. SqlInList keeps it unchanged when it forms a valid quoted literal and
            // otherwise escapes it as one literal.
            PTypeID_ = SqlInList("'" + PTypeID_ + "'");
            sql.Append(@"select FDate,FGoodsDR,FObjectName,FNumber,FGoodsName,");
            // The unit price is FAmount/FQty, with 0 used when FQty is 0, so a zero-quantity row
            // still counts toward the minimum and the average.
            sql.Append(@"Max(convert(decimal(38,4),case FQty when 0 then 0 else FAmount/FQty end)) FHightPrice,");
            sql.Append(@"Min(convert(decimal(38,4),case FQty when 0 then 0 else FAmount/FQty end)) FLowPrice,");
            // The average is the sum of the unit prices divided by the row count, not total amount
            // over total quantity. For example, rows of 100/4 and 60/2 give unit prices 25 and 30.
            // That makes FHightPrice 30, FLowPrice 25 and FAvePrice 27.5.
            sql.Append(@"SUM(convert(decimal(38,4),case FQty when 0 then 0 else FAmount/FQty end))/COUNT(ItemNo) FAvePrice");
            sql.Append(@" from V_PriceTrack ");
            sql.Append(@" WHERE FDImpowerID='0002' ");
            // BTypeID_ is escaped so a quote in a customer number cannot end the '{0}' literal.
            // All three statements use the same customer, goods list, authority code and
            // FCheckFlag filter.
            sql.Append(string.Format(@" AND FObjectNumber='{0}' ", new string[1]
            {
                EscapeSqlText(BTypeID_)
            }));
            sql.Append(string.Format(@" AND FGoodsNumber in ({0}) ", new string[1]
            {
                PTypeID_
            }));
            sql.Append(@" AND FCheckFlag='1' ");
            // The concatenated year, month and day text is compared as a string against a lower
            // bound and today's date, which style 23 formats as yyyy-mm-dd.
            sql.Append(@" AND FYear+FMonth+FDay BETWEEN '2016' and Convert(varchar, getdate(),23)  ");
            sql.Append(@" Group By FYear,FMonth,FDay,Date ");
            sql.Append(@" Order by FYear,FMonth,FDay,Date,DR");

            // The second statement returns inbound prices labelled '进价'. For each group it takes
            // the largest FInAmount/FInQty, using 0 when FInQty is 0, and casts the result to
            // float.
            sql.Append(@" select FDate,FGoodsDR,FObjectName,FNumber,FGoodsName,'进价' as FType,'' as FTexture,'' as FPreciousmetal ");
            sql.Append(@" ,cast(max(convert(decimal(38,4),case FInQty when 0 then 0 else FInAmount/FInQty end)*'1') as float) FPrice ");
            sql.Append(@" from V_BillInAlroLioTrack  ");
            sql.Append(@" WHERE FDImpowerID='0002' ");
            sql.Append(string.Format(@" AND FObjectNumber='{0}' ", new string[1]
            {
                EscapeSqlText(BTypeID_)
            }));
            sql.Append(string.Format(@" AND FGoodsNumber in ({0}) ", new string[1]
            {
                PTypeID_
            }));
            sql.Append(@" AND FCheckFlag='1' ");
            sql.Append(@" AND FYear+FMonth+FDay BETWEEN '2016' and Convert(varchar, getdate(),23)  ");
            // Grouping includes Price, InPrice and FImportMark, so one day can produce several
            // inbound rows for the same goods line.
            sql.Append(@" group by FYear,FMonth,FDay,Date,FGoodsDR,Price,InPrice,FImportMark,FObjectNumber,FObjectName,FNumber,FGoodsName ");
            sql.Append(@" order by FYear,FMonth,FDay,Date,FGoodsDR,FImportMark ");

            // The third statement mirrors the second for outbound figures and is labelled '出价'. It
            // takes FOutAmount/FOutQty and groups by the outbound price and quantity columns.
            sql.Append(@" select FDate,FGoodsDR,FObjectName,FNumber,FGoodsName,'出价' as FType,'' as FTexture,'' as FPreciousmetal ");
            sql.Append(@" ,cast(Max(convert(decimal(38,4),case FOutQty when 0 then 0 else FOutAmount/FOutQty end)*'1') as float) FPrice ");
            sql.Append(@" from V_BillInAlroLioTrack  ");
            sql.Append(@" WHERE FDImpowerID='0002' ");
            sql.Append(string.Format(@" AND FObjectNumber='{0}' ", new string[1]
            {
                EscapeSqlText(BTypeID_)
            }));
            sql.Append(string.Format(@" AND FGoodsNumber in ({0}) ", new string[1]
            {
                PTypeID_
            }));
            sql.Append(@" AND FCheckFlag='1' ");
            sql.Append(@" AND FYear+FMonth+FDay BETWEEN '2016' and Convert(varchar, getdate(),23)  ");
            sql.Append(@" group by FYear,FMonth,FDay,Date,FGoodsDR,OutPrice,FOutQty,FOutAmount,FOutPrice,FImportMark,FObjectNumber,FObjectName,FNumber,FGoodsName ");
            sql.Append(@" order by FYear,FMonth,FDay,Date,FGoodsDR,FImportMark ");

            // The complete three-statement batch is sent in a single sql_table call, together with
            // the empty table created at the start.
            return SQLDBManger.getDbHelper(DbName).sql_table(sql.ToString(), dataTable);
        }

        /// <summary>
        /// 采购货品增值统计
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="BeginDate"></param>
        /// <param name="EndDate"></param>
        /// <param name="PTypeID_"></param>
        /// <param name="BTypeID_"></param>
        /// <param name="ETypeID"></param>
        /// <param name="KTypeID_"></param>
        /// <param name="STypeID_"></param>
        /// <param name="DTypeID_"></param>
        /// <param name="j"></param>
        /// <param name="UserId"></param>
        /// <returns></returns>
        public override DataTable GetProcurementGoodsStat(string DbName, string BeginDate, string EndDate, string PTypeID_, string BTypeID_, string ETypeID, string KTypeID_, string STypeID_, string DTypeID_, int j, string UserId)
        {
            // Passing PNum, BNum, KNum, ANum, SNum and ENum by ref lets getUserPower set these
            // shared fields for this user. Each branch below reads them, so this call must come
            // first.
            getUserPower(DbName, UserId, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            // Each list becomes SQL text for an IN (...) clause. A valid list of quoted or numeric
            // items is kept as it is, and any other text becomes one escaped string literal.
            PTypeID_ = SqlInList(PTypeID_);
            BTypeID_ = SqlInList(BTypeID_);
            DTypeID_ = SqlInList(DTypeID_);
            KTypeID_ = SqlInList(KTypeID_);
            ETypeID = SqlInList(ETypeID);
            DataTable dt = new DataTable();
            StringBuilder sql = new StringBuilder();
            // The escaped user id is the only per-user value spliced into the permission fragments
            // below.
            string userKey = EscapeSqlText(UserId);
            //本品
            string strBnum = "";
            //本客
            string strKnum = "";
            //本库
            string strKnumu = "";
            //本门
            string strSnum = "";
            //本员
            string strEnum = "";
            //本员门
            string strEnumM = "";
            // The user "admin" gets "1=1" for the goods and customer conditions, and every other
            // fragment stays empty. This leaves the query unrestricted by permissions.
            if (string.Equals(UserId, "admin"))
            {
                strBnum = "1=1";
                strKnum = "1=1";
            }
            else
            {
                // When PNum is "FYES" the goods condition is open. Otherwise the user needs a
                // positive summed FDeptValue for the GTypeID limit on the two forms.
                if (PNum == "FYES")
                {
                    strBnum = "1=1";
                }
                else
                {
                    // The subquery groups by FDImpowerID and keeps only this user's group, so it
                    // returns at most one sum. No rows gives NULL, isnull turns that into 0, and
                    // the condition "> 0" then fails.
                    strBnum = string.Format(@"isnull((select sum(l.FDeptValue) FDeptValue from T_BillDataLimit l(nolock)
                                            where l.FBillFormID in ('CGFP004','CGFP003') 
                                            and l.FTypeID='GTypeID'
                                            group by l.FDImpowerID
                                            HAVING l.FDImpowerID='{0}'),0)>0 ", userKey);

                    // strKnumu starts with its own " and " because it is appended straight after
                    // the final HAVING 1=1. strBnum has no leading and, because the query text
                    // puts " AND " before it.
                    strKnumu = string.Format(@" and isnull((select sum(l.FDeptValue) FDeptValue from T_BillDataLimit l(nolock)
                                            where l.FBillFormID in ('CGFP004','CGFP003','CGFP002','CGFP001') 
                                            and l.FTypeID='KTypeID'
                                            group by l.FDImpowerID
                                            HAVING l.FDImpowerID='{0}'),0)>0 ", userKey);
                }
                // Customer access is open when BNum is "FYES". Otherwise a goods-open user needs
                // only the KTypeID limit, and a restricted user passes on either that limit or a
                // matching bill.
                if (BNum == "FYES")
                    strKnum = "1=1";
                else
                {
                    if (PNum == "FYES")
                    {
                        strKnum = string.Format(@"isnull((select sum(l.FDeptValue) FDeptValue from T_BillDataLimit l(nolock)
                                            where l.FBillFormID in ('CGFP004','CGFP003','CGFP002','CGFP001') 
                                            and l.FTypeID='KTypeID'
                                            group by l.FDImpowerID
                                            HAVING l.FDImpowerID='{0}'),0)>0 ", userKey);
                    }
                    else
                    {
                        // The two branches are joined by OR and the whole is bracketed, so this
                        // clause can be placed after AND as one condition.
                        strKnum = string.Format(@"((isnull((select sum(l.FDeptValue) FDeptValue from T_BillDataLimit l(nolock)
                                            where l.FBillFormID in ('CGFP004','CGFP003','CGFP002','CGFP001') 
                                            and l.FTypeID='KTypeID'
                                            group by l.FDImpowerID
                                            HAVING l.FDImpowerID='{0}'),0)>0) or 
                                        (isnull((select top 1 1 from T_BillMaster b(nolock) 
                                            inner join T_Object o(nolock) on  b.FObjectID=o.FObjectID 
                                            where b.FBillFormID in ('CGFP004','CGFP003','CGFP002','CGFP001')
                                            and b.FQualifier=0 and o.FTypeID='{1}' and b.FTradeID='{0}'),0)>0))", userKey, userKey);
                    }
                }

                // ENum "FYES" gives a harmless " and 1=1". Otherwise two conditions are set: one
                // needs any qualifying T_BillMaster row joined to a department, and one needs this
                // user's STypeID limit on CGFP004.
                if (ENum == "FYES")
                {
                    strEnum = " and 1=1";
                }
                else
                {
                    strEnum = @" and isnull((select top 1 1 from T_BillMaster b(nolock) 
                                            inner join T_Object o(nolock) on b.FDepartment=o.FObjectID 
                                            where b.FBillFormID in ('CGFP004','CGFP003','CGFP002','CGFP001') 
                                            and b.FQualifier=0),0)>0 ";
                    strEnumM = string.Format(@" and isnull((select sum(l.FDeptValue) FDeptValue from T_BillDataLimit l(nolock)
                                            where l.FBillFormID in ('CGFP004') 
                                            and l.FTypeID='STypeID'
                                            group by l.FDImpowerID
                                            HAVING l.FDImpowerID='{0}'),0)>0 ", userKey);
                }
            }
            // The month number becomes a label: '1' through '9' are zero-padded, so '3' gives
            // '03月份'. Any other value just gets 月份 appended, so '12' gives '12月份'.
            sql.Append(@" select FYear Year,Case a.FMonth When '1' then '01月份' WHEN '2' then '02月份' WHEN '3' then '03月份' when '4' then '04月份' when '5' then '05月份' when '6' then '06月份' when '7' then '07月份' when '8' then '08月份' WHEN '9' then '09月份' else FMonth+'月份' end as Month, ");
            // The last eight characters of FItem are split into four two-character codes. For
            // example, 'ABCDEFGHIJ' gives MNumber 'IJ', BNumber 'GH', DNumber 'EF' and TNumber
            // 'CD'. A NULL FItem gives empty strings, and all four name columns repeat a.FName.
            sql.Append(@" a.FItem FNumber,a.FItemName FName,
                Case when a.FItem is null then '' ELSE RIGHT(a.FItem,2) END as MNumber,a.FName MName,
                Case when a.FItem is null then '' ELSE LEFT(RIGHT(a.FItem,4),2) END as BNumber,a.FName BName,
                Case when a.FItem is null then '' ELSE LEFT(RIGHT(a.FItem,6),2) END as DNumber,a.FName DName,
                Case when a.FItem is null then '' ELSE LEFT(RIGHT(a.FItem,8),2) END as TNumber,a.FName TName, ");
            // Every measure is wrapped in isnull(sum(...),0), so a group whose values are all NULL
            // reports 0 instead of NULL.
            sql.Append(@" Quantity=isnull(sum(Quantity),0),Purchase_tax_vat=isnull(sum(Purchase_tax_vat),0),Incr_production_cost=isnull(Sum(Incr_production_cost),0) ,Incr_total_cost=isnull(sum(Incr_total_cost),0), ");
            sql.Append(@" Incr_other_expenses=isnull(Sum(Incr_other_expenses),0), Incr_labor_costs=isnull(sum(Incr_labor_costs),0), 
                        Incr_storage_cost=isnull(sum(Incr_storage_cost),0), Incr_sales_costs=isnull(sum(Incr_sales_costs),0), 
                        Incr_direct_factory_costs=isnull(sum(Incr_direct_factory_costs),0), Realize_profits=isnull(sum(Realize_profits),0) ");
            // The middle layer derives the report measures: Purchase_tax_vat is cost plus tax
            // minus FTm, and Realize_profits is FGjsAmount minus YAmount. FZsjAmount and
            // FSjjxAmount spread totals over the months in the date range; 45 days gives
            // CEILING(1.5)=2 months. NULLIF turns a zero month count into NULL rather than a
            // divide-by-zero error.
            sql.Append(@" from (
                        select  b.FYear,b.FMonth,g.FGoodsID,g.FNumber,g.FName,g.FItem,g.FName FNames,s.FName FItemName,b.Fcommittee FTypeID,b.FBrand FShape,
			            ROUND(CASE WHEN CAST(abs(sum(FCostAmount)) AS DECIMAL(18,4))=0.0 THEN 0.0 ELSE -((CAST(abs(SUM(FTm)) AS DECIMAL(18,4)))/(CAST(abs(sum(FCostAmount)) AS DECIMAL(18,4)))) END,4) FOccupyRate,
			            ROUND(CASE WHEN CAST(abs(sum(m.FCgQty)) AS DECIMAL(18,4))=0.0 THEN 0.0 ELSE -(CAST(abs(sum(m.FCgGoodsAmount)) AS DECIMAL(18,4))/CAST(abs(sum(m.FCgQty)) AS DECIMAL(18,4))) END,4) AS FCostPrice,
			            ROUND(sum(FCgQty),2) Quantity,ROUND(sum(FCgGoodsAmount),2) Amount, ROUND(SUM(FTaxAmount),2) AS FTaxAmount,ROUND(SUM(FGoodsTaxAmount),2) AS FGoodsTaxAmount,
			            ROUND(SUM(FOtherTaxAmount),2) AS FOtherTaxAmount, ROUND(SUM(FGjsAmount),2) AS FGjsAmount,ROUND(SUM(FCostAmount),2) AS FCostAmount,ROUND(SUM(FTm),2) AS FTm,
			            ROUND(SUM(FTradeAmount),2) AS FTradeAmount,ROUND(SUM(FVatAmount),2) AS FVatAmount, ROUND(SUM(FYpckAmount),2) AS FYpckAmount,ROUND(SUM(FOtherAmount),2) AS FOtherAmount,
			            ROUND(SUM(FLaborCost),2) AS FLaborCost,ROUND(SUM(FxzAmount),2) AS FxzAmount,ROUND(SUM(FYpclAmount),2) AS FYpclAmount, ROUND(SUM(FStorageCost),2) AS FStorageCost, 
			            ROUND(SUM(FSellingCost),2) as FSellingCost,ROUND(SUM(FFreightCost),2) as FFreightCost,ROUND(SUM(FZgffAmount),2) as FZgffAmount,
			            ROUND(cast(sum(FZgffAmount) as decimal(19,2))/NULLIF(CEILING(DATEDIFF(DAY,BeginDate,EndDate)/30.0),0)+SUM(FZsjAmount),2) as FZsjAmount,
			            ROUND(Sum(TcStorageAmount),2) as TcStorageAmount,
			            ROUND(cast(SUM(FSjjxAmount) as decimal(19,2))/NULLIF(CEILING(DATEDIFF(DAY,BeginDate,EndDate)/30.0),0),2) as FSjjxAmount,
                        ROUND(SUM(FCostAmount)+SUM(FTaxAmount)-SUM(FTm),2) AS Purchase_tax_vat, 
                        ROUND(SUM(FOtherTaxAmount)+SUM(FYpckAmount)+SUM(FZgffAmount)+SUM(FStorageCost)+SUM(FSellingCost)+SUM(FFreightCost)+SUM(TcStorageAmount),2) AS Incr_production_cost,
                        ROUND(SUM(FOtherTaxAmount)+SUM(FswlAmount)+SGoldLoss+SSilverLoss-STmAmount+YpclAmount+OSellingCost+OStorageCost+OGoldLoss+OSilverLoss,2) AS Incr_total_cost,
                        ROUND(SUM(FOtherAmount),2) Incr_other_expenses, ROUND(SUM(FLaborCost),2) Incr_labor_costs,ROUND(SUM(FStorageCost)+OStorageCost,2) as Incr_storage_cost,
                        ROUND(SUM(FSellingCost) +OSellingCost,2) as Incr_sales_costs,ROUND(SUM(FYpckAmount)+SUM(TcStorageAmount),2) as Incr_direct_factory_costs,
                        ROUND(SUM(FGoodsTaxAmount),2) TradeTax,ROUND((SUM(FGjsAmount)-YAmount),2) as Realize_profits,isnull(SUM(SGoldLoss),0) AS GoldLoss,isnull(SUM(SSilverLoss),0) AS SilverLoss
                        from ( ");
            // The innermost layer takes per-month goods balance rows and left-joins them to a
            // union of purchase invoice, sales, purchase return and sales return lines. When FType
            // is 28, storage and selling cost are not subtracted from the cost figures and
            // FOtherTaxAmount is 0. When FType is 610, FOtherAmount adds the price-track amount
            // and labour cost to freight.
            sql.Append(@"
                        SELECT YEAR(m.FDate) FYear,LEFT(month(m.FDate)+100,2) FMonth,isnull(y.FDetailID2,0) FGoodsDR,m.FObjectID,m.FCurrencyID,m.FCgQty,m.FCgGoodsAmount,
                            m.FTaxAmount,m.FTradeAmount,(m.FVatAmount-isnull(sale2.FVatAmount,0)) FVatAmount,
                            ----帐面成本
                            CASE WHEN m.FType=28 THEN m.FGoodsTaxAmount-m.FTradeAmount+m.FYpckAmount-ISnull(pro.FYpckAmount,0)
                            ELSE m.FGoodsTaxAmount-m.FTradeAmount-m.FStorageCost-m.FSellingCost+m.FYpckAmount-ISnull(pro.FYpckAmount,0) END FCostAmount,
                            ------加工成本
                            CASE WHEN m.FType=28 THEN m.FGoodsTaxAmount-m.FTradeAmount-m.FYpclAmount-ISnull(pro.FYpclAmount,0)
                            ELSE m.FGoodsTaxAmount-m.FTradeAmount-m.FStorageCost-m.FSellingCost-m.FYpclAmount-ISnull(pro.FYpclAmount,0) END FjgAmount,
                            ------商品税金
                            m.FGoodsTaxAmount-isnull(pro.FGoodsTaxAmount,0) FGoodsTaxAmount,------商品税金=商品税金-加工损耗商品税金
                            ------料金
                            m.FTradeAmount-isnull(pro.FTradeAmount,0) FGjsAmount,
                            ------其他税费
                            CASE WHEN m.FType=28 THEN CONVERT(DECIMAL(22,2),0) ELSE m.FStorageCost+m.FSellingCost-ISnull(pro.FStorageCost,0)-ISnull(pro.FSellingCost,0) END FOtherTaxAmount,
                            ------加工费
                            m.FLaborCost-isnull(pro.FLaborCost,0) FLaborCost,
                            ------其它费用
                            CASE WHEN y.FGoodsDR is not null and m.FType=610 then isnull(y.Amount,0)+isnull(m.FFreightCost,0)+ISNULL(m.FLaborCost,0)
                            WHEN m.FType=610 THEN isnull(y.Amount,0)+isnull(m.FFreightCost,0)+ISNULL(m.FLaborCost,0)
                            ELSE m.FFreightCost END FOtherAmount,
                            m.FZgffAmount,
                            m.FYpckAmount-isnull(pro.FYpckAmount,0) as FYpckAmount,
                            m.FYpclAmount-isnull(pro.FYpclAmount,0) FYpclAmount,
                            m.FStorageCost-isnull(pro.FStorageCost,0) FStorageCost, m.FSellingCost-isnull(pro.FSellingCost,0) FSellingCost, m.FFreightCost, m.FTm, 
                            m.FTt,m.FZsjAmount,m.TcStorageAmount,m.FSjjxAmount,m.FType,0 as STmAmount,0 YAmount,
                            CASE WHEN m.BeginDate IS NULL THEN dateadd(mm,datediff(mm,0,CONVERT (DATETIME,CONVERT(varchar(6),CONVERT(int,m.FYear))+a.FMonth+'01')),0) ELSE m.BeginDate END as BeginDate,
                            CASE WHEN m.EndDate IS NULL THEN dateadd(ss,-1,dateadd(mm,datediff(mm,0,CONVERT (DATETIME,CONVERT(varchar(6),CONVERT(int,m.FYear))+a.FMonth+'01')) +1,0)) else m.EndDate end as EndDate,
                            m.FvatAmount FswlAmount,0 as YpclAmount,0 as OSellingCost,0 as OStorageCost,SUM(LossGold.FOccurQty) OGoldLoss,SUM(LossSilver.FOccurQty) OSilverLoss,
                            m.SGoldLoss,m.SSilverLoss
                            from T_GoodsMonthBalance a with (nolock)
                            LEFT JOIN (    ------本期发出商品统计表
                            SELECT i.FDetailID,b.FAccountMonth,b.FAccountYear,b.FObjectID,i.FCurrencyID,i.FCgQty,i.FCgGoodsAmount,i.FTradeAmount,i.FTm,ISNULL(i.FvatAmount,0)+ISNULL(i.FFreightCost,0) FVatAmount,
			                CONVERT(DECIMAL(22,2),round((case when i.FSalesAmount = 0 AND impield2.gold>0.1 then i.FCgGoodsAmount/imp.gold*imp101.gold else i.FSalesAmount end),2)) FGoodsTaxAmount,
                            i.FStorageCost, i.FSellingCost, i.FLaborCost,i.FFreightCost, i.FYpckAmount,i.FYpclAmount,i.FGmckAmount,i.FGmckAmount FZgffAmount,i.FZsjAmount,i.TcStorageAmount,
			                ROUND(round(i.FCostPrice,2)*ISNULL(i.FCgQty,0)+ISNULL(i.FvatAmount,0)+ISNULL(i.FFreightCost,0)+ISNULL(i.FGmckAmount,0),2) FSjjxAmount,i.FType,b.FDate,
                            x1046.FWeight AS SGoldLoss,x1046.FChgWeight AS SSilverLoss
                            FROM T_CGFP a 
                            INNER JOIN V_CGFP i ON i.FInterID=a.FInterID 
                            INNER JOIN T_BillMaster b ON a.FBillID =b.FRelateBrID 
                            LEFT JOIN T_CGFP x1046 ON i.FDetailID=x1046.FDetailID
                            LEFT JOIN (
			                    Select m.FItem,m.FGoodsDR,cast(IsNull(sum(m.FAmount),0) as decimal(19,2)) Amount,m.FYear,m.FMonth
			                    From V_PriceTrack m
			                    LEFT JOIN (select y.FDetailID from T_PriceTrack y Where y.FBillFormID in ('CGFP003','CGFP001') and y.FDLXFlag in (1,2) and y.FCheckFlag=1) y on m.FGoodsDR=y.FDetailID
			                    Where m.FBillFormID in ('CGFP004','CGFP001','CGFP002') and y.FDetailID is Not Null
			                    Group by m.FItem,m.FGoodsDR,m.FYear,m.FMonth
			                ) AS y ON YEAR(b.FDate)=y.FYear and LEFT(month(b.FDate)+100,2)=y.FMonth and y.FGoodsDR=i.FDetailID
			                LEFT JOIN (SELECT FDetailID,FCurrencyID,FWeight/FqtyDecimal as gold from T_CGFP WHERE FBillerID=16403 and FGoodsID in (SELECT FItemID FROM t_Item WHERE FClassID=229 and FNumber='JZ01.08') )imp on i.FDetailID=imp.FDetailID
			                LEFT JOIN (SELECT FDetailID,FCurrencyID,FWeight/FqtyDecimal as gold from T_CGFP WHERE FBillerID=16403 and FGoodsID in (SELECT FItemID FROM t_Item WHERE FClassID=229 and FNumber='JZ01.01') )imp101 on i.FDetailID=imp101.FDetailID
			                LEFT JOIN (SELECT FDetailID,FCurrencyID,FWeight/FqtyDecimal as gold from T_CGFP WHERE FBillerID=16403 and FGoodsID in (SELECT FItemID FROM t_Item WHERE FClassID=229 and FNumber='012.0001.004') )impield1 on i.FDetailID=impield1.FDetailID
			                LEFT JOIN (SELECT FDetailID,FCurrencyID,FWeight/FqtyDecimal as gold from T_CGFP WHERE FBillerID=16403 and FGoodsID in (SELECT FItemID FROM t_Item WHERE FClassID=229 and FNumber='012.0001.001'))impield2 on i.FDetailID=impield2.FDetailID
			                WHERE (a.FBillID LIKE '采购%' OR a.FBillID LIKE '调拨%' OR a.FBillID LIKE '期初%' OR a.FBillID LIKE '其它%' OR a.FBillID LIKE '报溢报损单%') ");
            // The purchase branch keeps only bills whose date is at least j calendar-month
            // boundaries before today. With j=3, a bill from three months back qualifies whatever
            // its day of the month. j is an int, so only digits and a sign can enter the text.
            sql.Append(@" AND " + strBnum + @" AND i.FItem in (" + PTypeID_ + @") AND DATEDIFF(mm,b.FDate,GETDATE())>=" + j + @"
                            UNION ALL
                            Select FDetailID,FAccountMonth,FAccountYear,FObjectID,FCurrencyID,FSalesQty FCgQty,FSalesAmount FCgGoodsAmount,0 FTradeAmount,0 FTm,0 FVatAmount,round(case when convert(decimal(20,2),round((i.FCostPrice*convert(decimal(30,6),i.FSalesQty)+i.FVatAmount+i.FFreightCost+i.FYpckAmount),2))=i.FSalesAmount then 0.01 else 0 end,2) FGoodsTaxAmount,
                            i.FStorageCost, 0 FSellingCost, i.FLaborCost,i.FFreightCost, 0 FYpckAmount,0 FYpclAmount,0 FGmckAmount,0 FZgffAmount,0 FZsjAmount,0 TcStorageAmount,0 FSjjxAmount,a.FType,b.FDate
                            from T_XSFP a with(nolock)
							INNER JOIN V_XSFP i ON i.FInterID=a.FInterID 
							INNER JOIN T_BillMaster b ON a.FBillID =b.FRelateBrID 
                            WHERE ((a.FBillID LIKE '销售%' OR a.FBillID LIKE '期初%' OR a.FBillID LIKE '其它%') AND a.FType<>50 OR FBillID like '日结%') ");
            // The sales branch's WHERE evaluates AND before OR, so "日结%" bills pass regardless of
            // FType. strEnum and strEnumM bring their own leading and, while strKnum gets the
            // explicit " AND ".
            sql.Append(@" " + strEnum + @" AND " + strKnum + @" " + strEnumM);
            // Purchase returns negate the detail id, quantity and amount, so summing them offsets
            // the matching purchases. This branch filters by the escaped date range, the customer
            // list and the department list.
            sql.Append(@"
                            UNION ALL ------采购退货
                            Select -FDetailID,FAccountMonth,FAccountYear,FObjectID,FCurrencyID,-FReturnQty FCgQty,-FReturnAmount FCgGoodsAmount,0 FTradeAmount,0 FTm,0 FVatAmount,0 FGoodsTaxAmount,
                            0 FStorageCost, 0 FSellingCost, i.FLaborCost,i.FFreightCost,0 FYpckAmount,0 FYpclAmount,0 FGmckAmount,0 FZgffAmount,0 FZsjAmount,0 TcStorageAmount,0 FSjjxAmount,a.FType,b.FDate
                            from T_CGFLMaster a with(nolock)
                            INNER JOIN V_CGFLEntry i ON i.FInterID=a.FInterID 
                            INNER JOIN T_BillMaster b ON a.FBillID =b.FRelateBrID 
                            WHERE (a.FBillID LIKE '采购退%' OR a.FBillID LIKE '期初%') AND b.FDate between '" + EscapeSqlText(BeginDate) + @"' and '" + EscapeSqlText(EndDate) + @"' AND a.FObjectID in (" + BTypeID_ + @") AND b.FDepartment in (" + DTypeID_ + @") ");
            // Sales returns subtract 0.01 in FGoodsTaxAmount wherever the recomputed cost equals
            // the return amount, mirroring the +0.01 in the sales branch. Goods match on either
            // the full FItem or its first eight characters.
            sql.Append(@"
                            UNION ALL ------销售退货
                            Select i.FDetailID,FAccountMonth,FAccountYear,FObjectID,FCurrencyID,FReturnQty FCgQty,FReturnAmount FCgGoodsAmount,0 FTradeAmount,0 FTm,0 FVatAmount,
                            - round(case when convert(decimal(20,2),round((i.FCostPrice*convert(decimal(30,6),i.FReturnQty)+i.FVatAmount+i.FFreightCost+i.FYpckAmount),2))=i.FReturnAmount then 0.01 else 0 end,2) FGoodsTaxAmount,
                            0 FStorageCost, 0 FSellingCost, i.FLaborCost,i.FFreightCost,0 FYpckAmount,0 FYpclAmount,0 FGmckAmount,0 FZgffAmount,0 FZsjAmount,0 TcStorageAmount,0 FSjjxAmount,a.FType,b.FDate
                            from T_XSFLMaster a with(nolock)
							INNER JOIN V_XSFLEntry i ON i.FInterID=a.FInterID 
							INNER JOIN T_BillMaster b ON a.FBillID =b.FRelateBrID 
                       WHERE (a.FBillID LIKE '销售退货%' OR a.FBillID LIKE '期初%') AND a.FStockID in (" + KTypeID_ + @") AND b.FEmployeeID in (" + ETypeID + @") AND (i.FItem in (" + PTypeID_ + @") AND DATEDIFF(mm,b.FDate,GETDATE())>=" + j + @" OR LEFT(i.FItem,8) in (" + PTypeID_ + @") AND DATEDIFF(mm,b.FDate,GETDATE())>=" + j + @") ");
            // The lookups e and f attach processing-cost goods and category names through
            // CF_G_RelationShip. A code matches on either its first 8 or first 10 characters, so
            // both short and long codes reach the same parent.
            sql.Append(@"
                    ) AS m  ON a.FItem=m.FYear and a.FMonth=m.FMonth
                    LEFT JOIN CF_G_Goods g with (nolock) ON m.FGoodsID=g.FGoodsID
                    LEFT JOIN CF_G_Goods s with (nolock) ON s.FNumber=left(g.FItem,8)
                    LEFT JOIN ------加工成本
                        (
                            Select FItem FNumber,FName 
                            From CF_G_Goods
                            Where FClass in ('1','2') and FItem <> FNumber and FItem in (" + PTypeID_ + @")
                            union
                            SELECT distinct g.FNumber,g.FName 
                            FROM CF_G_RelationShip r
                            INNER JOIN CF_G_Goods p on (r.FNumber1=p.FNumber or LEFT(r.FNumber1,8)=p.FNumber) 
                            INNER JOIN CF_G_Goods g on (r.FNumber2=g.FNumber or LEFT(r.FNumber2,8)=g.FNumber) 
                            WHERE g.FClass in ('1','2') and g.FItem <> g.FNumber and p.FClass in ('1','2')  and p.FItem <> p.FNumber and p.FItem in (" + PTypeID_ + @")
                        )e on (LEFT(g.FNumber,8)=e.FNumber or LEFT(g.FNumber,10)=e.FNumber)
                    LEFT JOIN ------根据货号，找大类编号
                    (
                        Select a.FItem,a.FNumber,a.FName,b.FItem BItem,b.FName BName,c.FItem DItem,c.FName DName,d.FItem MItem,d.FName MName FROM (
                            SELECT FItem, FNumber, FName,right(FItem,2) Mnumber,LEFT(right(FItem,4),2) Bnumber, LEFT(right(FItem,6),2) Dnumber FROM CF_G_Goods WHERE FClass='9' AND FItem<>FNumber union all 
                        SELECT distinct g.FItem, g.FNumber, g.FName,'' Mnumber,'' Bnumber,'' Dnumber 
                            FROM CF_G_RelationShip r 
                            INNER JOIN CF_G_Goods p on (r.FNumber1=p.FNumber or LEFT(r.FNumber1,8)=p.FNumber) 
                            INNER JOIN CF_G_Goods g on (r.FNumber2=g.FNumber or LeFT(r.FNumber2,8)=g.FNumber) 
                            WHERE p.FClass='9' AND g.FClass <> '9' AND p.FItem <> p.FNumber
                        )a 
                        LEFT JOIN CF_G_Goods b  with (nolock) on a.BItem=b.FNumber and b.FClass = 1  ------本品大类
                        LEFT JOIN CF_G_Goods c  with (nolock) on a.DItem=c.FNumber and c.FClass = 1  ------部门大类
                        LEFT JOIN CF_G_Goods d  with (nolock) on a.MItem=d.FNumber and d.FClass = 1  ------材质大类
                    )f ON g.FItem=f.FItem OR left(g.FItem,8)=f.FItem OR left(g.FItem,10)=f.FItem
                    left join (     ------原料金额调整金额表
                        Select SUM(case when charindex(','+i.FItem+',', @FNumber) > 0 then y.FAmount else 0 end ) YpclAmount,m.FYear FYear,m.FMonth FMonth
                        From #CayEquation i
                        LEFT JOIN V_PriceTrack m on i.FNumber=m.FItem OR LEFT(i.FNumber,8)=m.FItem OR LEFT(i.FNumber,10)=m.FItem
                        LEFT JOIN (select y.FDetailID,DLXFlag=1+charindex(y.FDLXFlag,'A M D P L O T Qz'+Ysy5sssy) from T_PriceTrack y Where y.FBillFormID in ('CGFP003','CGFP001') and y.FDLXFlag in ('A','M', 'D','P','L','O','T','Qz') and y.FCheckFlag=1) y on m.FGoodsDR=y.FDetailID and y.DLXFlag>0
                        Where m.FBillFormID in ('CGFP004','CGFP001','CGFP002')
                        group by m.FYear,m.FMonth
                    )ypcl on a.FYear=ypcl.FYear and a.FMonth=ypcl.FMonth
                    left join (     ------原料报损金额调整金额表
                        Select SUM(case when charindex(','+i.FItem+',', @FNumber) > 0 then CL.FOccurQty else 0 end ) FOccurQty,YEAR(N.FDate) FYear,LEFT(month(N.FDate)+100,2) FMonth
                        From #CayEquation i
                        left JOIN V_ProductLoss m on i.FNumber=m.FItem OR LEFT(i.FNumber,8)=m.FItem OR LEFT(i.FNumber,10)=m.FItem
                        left join T_ProductLossEntry CL on m.FGoodsDR=CL.FDetailID
                        left join T_ProductLoss N on N.FInterID=CL.FInterID WHERE N.FCheckDate>'20160101' 
                        group by YEAR(N.FDate) ,LEFT(month(N.FDate)+100,2)
                    )LossGold on year(LossGold.FDate )=a.FYear and LossGold.FMonth=a.FMonth
                     left join (     ------原料报损金额调整金额表
                        Select SUM(case when charindex(','+i.FItem+',', @FNumber) > 0 then CL.FOccurQty else 0 end ) FOccurQty,YEAR(N.FDate) FYear,LEFT(month(N.FDate)+100,2) FMonth
                        From #CayEquation i
                        left JOIN V_ProductLoss m on i.FNumber=m.FItem OR LEFT(i.FNumber,8)=m.FItem OR LEFT(i.FNumber,10)=m.FItem
                        left join T_ProductLossEntry CL on m.FGoodsDR=CL.FDetailID
                        left join T_ProductLoss N on N.FInterID=CL.FInterID WHERE N.FCheckDate>'20160601' 
                        group by YEAR(N.FDate) ,LEFT(month(N.FDate)+100,2)
                    )LossSilver on year(LossSilver.FDate )=a.FYear and LossSilver.FMonth=a.FMonth
                    group by b.FYear,b.FMonth,g.FGoodsID,g.FNumber,g.FName,g.FItem,s.FName,b.Fcommittee,b.FBrand
				) as b
				group by FYear,FMonth,FGoodsID,FNumber,FName,FItem,FNames,FItemName,FTypeID,FShape
			)a GROUP BY FYear,FMonth,FItem,FItemName,FName HAVING 1=1 " + strKnumu + strSnum);
            // The HAVING 1=1 lets strKnumu and strSnum be appended as " and ..." fragments, and it
            // stays valid when both are empty.
            return SQLDBManger.getDbHelper(DbName).sql_table(sql.ToString(), dt);
        }

        /// <summary>
        /// Doubles every single quote so the value can be placed between quotes in SQL text, so
        /// ab'c becomes ab''c. A null input returns null.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Accepts the text unchanged only when it is already a comma-separated list of SQL
        /// literals. Anything else is turned into one escaped string literal.
        /// </summary>
        private static string SqlInList(string list)
        {
            if (list == null)
                return null;
            // Each item is either a quoted string, optionally prefixed with N and with quotes
            // inside doubled, or a signed integer or decimal number such as -2.5.
            const string item = @"(?:N?'(?:[^']|'')*'|[+-]?[0-9]+(?:\.[0-9]+)?)";
            // The list must match as a whole, allowing spaces around commas. So "'A', 'B'" and "1,
            // -2.5" are kept as they are.
            if (Regex.IsMatch(list, @"^\s*" + item + @"(?:\s*,\s*" + item + @")*\s*$"))
                return list;
            // Text that is not such a list, such as A,B, is escaped and quoted as a single value
            // 'A,B', so IN matches it only as one whole string.
            return "'" + EscapeSqlText(list) + "'";
        }
    }
}
