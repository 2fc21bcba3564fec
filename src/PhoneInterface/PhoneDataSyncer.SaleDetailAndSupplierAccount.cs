/*
 * Builds and runs three SQL Server report queries over sales, return, purchase and balance tables,
 * and returns each result as a DataTable from the database named by DbName. Each public method
 * first calls getUserPower to settle the permission values. It then turns those values and its
 * filter arguments into SQL fragments, splices them into one statement built in a StringBuilder,
 * and passes the text to SQLDBManger.getDbHelper(DbName).sql_table. Every argument placed inside a
 * quoted literal first goes through EscapeSql. The first report lists sales detail lines, the
 * second groups the same joins into totals, and the third sums per-unit figures over vw by
 * BTypeID, BTypeName and RecePaymAmt.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using DBUtility.DBManager;

namespace DBUtility.PhoneInterface
{
    /// <summary>
    /// 往来清单
    /// </summary>
    internal partial class PhoneDataSyncer:ReportPhoneInterface
    {
        #region 销售明细表
        /// <summary>
        /// 销售明细表
        /// </summary>
        /// <param name="SortID">客户分类</param>
        /// <param name="STypeID_">销售类型</param>
        /// <param name="BeginDate">交易开始时间</param>
        /// <param name="EndDate">交易结束时间</param>
        /// <param name="KTypeID_">供货类型</param>
        /// <param name="PTypeID_">商品类型</param>
        /// <param name="ETypeID">经办人类型</param>
        /// <param name="BTypeID_">往来单位类型</param>
        /// <param name="UserId">用户Id</param>
        /// <param name="PNum">商品权限</param>
        /// <param name="BNum">往来单位权限</param>
        /// <param name="ENum">经办人权限</param>
        /// <returns></returns>
        public override DataTable GetFZSaleDetailReport(string DbName,string SortID, string STypeID_, string BeginDate, string EndDate,
            string KTypeID_, string PTypeID_, string ETypeID, string BTypeID_,string UserId,string PNum,string BNum, string ENum)
        {
            // getUserPower receives PNum, BNum and ENum by ref, so the values tested below are the
            // ones it leaves, not necessarily the ones the caller passed. KNum, ANum and SNum are
            // members of the class rather than parameters.
            getUserPower(DbName,UserId, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            DataTable dt = new DataTable();
            StringBuilder strSql = new StringBuilder();
            // This text is appended after "order by" at the very end of the statement, so it
            // becomes the sort expression of the result.
            string _BTypeID_ = "0230";
            string _PNumItem = "";
            string _BNumItem = "";
            string _PNumSql = "";
            string _BNumSql = "";
            // Stays empty in this method, so appending it after the WHERE adds no condition.
            string _PTypeItem = "";
            // When PNum equals "13187", products are not restricted: PNumItem is the constant 0,
            // and "like '%'" keeps any row whose TypeId is not NULL. Otherwise G.TypeId must
            // appear as a pchar granted to UserId in CA_UserPower.
            if (PNum == "13187")
            {
                _PNumItem = "0";
                _PNumSql = " and G.TypeId like '%'";
            }
            else
            {
                // This subquery matches pchar without a userid condition, so PNumItem is 1 when
                // any CA_UserPower row has that TypeId, and 0 otherwise.
                _PNumItem = "ISNULL((select top(1) 1 from CA_UserPower where pchar=G.TypeId),0)";
                _PNumSql = " and G.TypeId in (select pchar from CA_UserPower where userid='" + EscapeSql(UserId) + "')";
            }

            // Units follow the same pattern. "13187" gives BNumItem 0 and no extra condition. Any
            // other value keeps only rows whose J.SortID is a pchar granted to UserId.
            if (BNum == "13187")
            {
                _BNumItem = "0";
                _BNumSql = "";
            }
            else
            {
                _BNumItem = "ISNULL((select top(1) 1 from CA_UserPower where pchar=J.SortID),0)";
                _BNumSql = " and J.SortID in (select pchar from CA_UserPower where userid='" + EscapeSql(UserId) + "')";
            }
            string _STypeItem = "";
            // A blank STypeID_ yields "like '%'", which keeps every non-NULL STypeID. Because
            // ToString() is called on the argument, a null STypeID_ throws NullReferenceException
            // here.
            if (STypeID_.ToString().Trim().Equals(""))
            {
                _STypeItem = "and A.STypeID like '" + EscapeSql(STypeID_) + "%'";
            }
            else
            {
                // A comma-separated list becomes an OR of prefix matches in parentheses. For
                // "01,02,03" the result is "and (A.STypeID like '01%' or A.STypeID like '02%' or
                // A.STypeID like '03%')". The first element opens the parenthesis and the last
                // closes it, which is why a single element takes the separate branch. A trailing
                // comma adds an empty element whose "like '%'" matches every STypeID.
                string[] _List = STypeID_.Split(',');
                if (_List.Length == 1)
                {
                    _STypeItem = "and A.STypeID like '" + EscapeSql(STypeID_) + "%'";
                }
                else
                {
                    for (int i = 0; i < _List.Length; i++)
                    {
                        if (i == 0)
                        {
                            _STypeItem = _STypeItem + "and (A.STypeID like '" + EscapeSql(_List[i]) + "%'";
                        }
                        else if (i == _List.Length - 1)
                        {
                            _STypeItem = _STypeItem + " or A.STypeID like '" + EscapeSql(_List[i]) + "%')";
                        }
                        else
                        {
                            _STypeItem = _STypeItem + " or A.STypeID like '" + EscapeSql(_List[i]) + "%'";
                        }
                    }
                }
            }

            // The select list takes header columns from A, line amounts from H, product columns
            // from G and I, and names from the lookup tables. Some columns, such as A.ETypeID and
            // A.BTypeID, are selected more than once.
            strSql.Append("select ");
            strSql.Append("C.STypeName,B.BTypeName,F.KTypeName,E.ETypeName,");
            strSql.Append("D.PTypeName,A.LinkMan,A.Tel,A.PostCode,A.LinkAdd,G.PNumber,G.PType,G.PTypeName,G.PFullName,");
            strSql.Append(@"G.USize,G.PBarCode,
            G.StandardPrice,I.Remark as DetailRemark,I.BrandName,A.THTime,A.KTypeID,A.ETypeID,A.BTypeID,A.FhFreight,I.PId,A.ReadyPeople,");
            strSql.Append(@"
                A.PackRakes,A.SalesOddMoney,A.LinkPhone,A.HasPackRakes,A.IsPack,A.IsPrint,A.DeliveryNo,
                A.BusName, A.ContractNo,A.TranStorename,A.TransportationNo, A.TranPrepaid,
                A.AreaProvName, A.AreaCityName, A.CountryName, A.StoreName,A.CarType,A.CarLogo,A.CarMake,A.FromType,A.IfPrint,A.TotalAmt,A.IPeopleStartTime,A.IPeopleEndTime,A.IntervalDate,
                A.BillType,A.ExpePerson,");
            strSql.Append(@"
                J.SortID,J.SortName,J.Grantpower,J.BankName,J.Account,J.Contact,J.BAddress,A.WLType,A.YunShuName, I.DWeight,
            UserInformation.UserName,EstablishingUID.UserName as SetUp,A.ETypeID,A.STypeID,A.PrintCount,A.PrintDescription,");
            strSql.Append(@"
            H.DetailID,H.SerialNo,A.SalesID,A.BTypeID,
                A.BillDate,H.Num,H.AuxNum,H.CurrNum,H.TaxUnitPrice,H.TaxTotal,H.DiscountRate,H.DiscountTotal,
                H.Total,H.TaxRate,H.TaxTotal1,H.DiscountTax,H.TaxNoDiscount,H.NoTaxDiscount,H.Total1, G.TaxRate AS PTaxRate,H.ProducedDate,H.SafeDays,H.ExpiryDate,H.BUnit,");
            strSql.Append(@"
                A.[BillTotal],A.[BillDate]
                ,H.[Num],H.[AuxNum],CAST(AuxNum AS nvarchar(30)) +'*'+CAST(AuxUnitRate AS nvarchar(10)) +H.ConvertSign+ CAST(CAST(CurrNum AS INT) AS nvarchar(30))+H.BUnit +'@'+CAST(TaxUnitPrice AS nvarchar(20))+ isnull(BUnit,'')+'/'+isnull(H.BatchNo,'' )+'/'+isnull(G.PText1,'') as imieinoo
                ,H.[CurrNum],H.[TaxUnitPrice],H.[TaxTotal],H.[DiscountRate],H.[DiscountTotal],[Total],
                H.TaxRate,H.TaxTotal1,H.[DiscountTax],H.[TaxNoDiscount],H.[NoTaxDiscount],H.[Total1]");
            // The alias for _BNumItem comes from the next append, so the leading space there is
            // required.
            strSql.Append("," + _PNumItem + " PNumItem," + _BNumItem);
            strSql.Append(@" BNumItem
            from BT_SalesInfoMain A inner join BT_BTypeInfo B on A.BTypeID=B.BTypeID 
                AND ((A.FromType in ('0','1') AND A.Status in ('0','1','2')) OR (A.FromType='2' AND A.Status in ('0','1')))
                inner join BT_SalesTypeInfo C on A.STypeID=C.STypeID
                inner join (select * from [BT_BTypeEx]) J on J.BTypeID = B.BTypeID 
                inner join BT_PTypeInfo D ON A.PTypeID=D.PTypeID 
                inner join BT_ETypeInfo E on A.ETypeID=E.ETypeID
                left join BT_KTypeInfo F ON A.KTypeID=F.KTypeID
                inner join BT_SalesInfoDetail H on A.SalesID=H.SalesID
                inner join BT_PTypeInfo G on H.PTypeID=G.PTypeID
                left join CA_User as UserInformation ON A.UID=UserInformation.UID
                left join CA_User as EstablishingUID ON A.ETypeID=EstablishingUID.UID
                left join BT_PTypeEx I ON I.PTypeID=G.PTypeID");
            // D1 adds CREPrice rows with Abort '0' for each product. If several such rows exist
            // for one PTypeID, each detail line is repeated once per row. "where 1=1" lets every
            // later condition start with "and".
            strSql.Append(@"
                left join (select PTypeID, CREPrice as PurPriceCost from ST_BestInventoryInfo where Abort='0') D1 on G.PTypeID=D1.PTypeID 
                where 1=1" + _PNumSql + _BNumSql + _PTypeItem);
            // BETWEEN includes both ends. The dates are compared as SQL Server converts the quoted
            // text, so if BillDate carries a time, an EndDate with no time stops at midnight of
            // that day.
            strSql.Append(" and A.BillDate between");
            strSql.Append(" '" + EscapeSql(BeginDate) + "' and '" + EscapeSql(EndDate) + "'" + _STypeItem);
            // Each ID filter is a prefix match, so "01" also matches "0101", and an empty argument
            // matches any non-NULL value. EscapeSql(null) returns null, which C# concatenation
            // turns into empty text, so a null argument also applies no filter.
            strSql.Append(" and G.PTypeID like '" + EscapeSql(PTypeID_) + "%' and A.BTypeID like '" + EscapeSql(BTypeID_) + "%'");
            // Because of this prefix condition, headers with a NULL KTypeID are excluded even
            // though F is a left join.
            strSql.Append(" and A.KTypeID like '" + EscapeSql(KTypeID_) + "%' and A.ETypeID like '" + EscapeSql(ETypeID) + "%'");
            strSql.Append(" order by");
            strSql.Append(" " + _BTypeID_);
            // The finished text and the empty dt go to the helper chosen by DbName, and its return
            // value is returned unchanged.
            return SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(),dt);
        }

        #endregion

        #region 销售汇总表
        /// <summary>
        ///销售汇总表
        /// </summary>
        /// <param name="SortID">客户分类</param>
        /// <param name="STypeID_">销售类型</param>
        /// <param name="BeginDate">交易开始日期</param>
        /// <param name="EndDate">交易结束日期</param>
        /// <param name="KTypeID_">供货类型</param>
        /// <param name="PTypeID_">商品类型</param>
        /// <param name="ETypeID">经办人类型</param>
        /// <param name="BTypeID_">往来单位类型</param>
        /// <param name="UserId">用户Id</param>
        /// <param name="PNum">商品权限</param>
        /// <param name="BNum">往来单位权限</param>
        /// <param name="ENum">经办人权限</param>
        /// <returns></returns>
        public override DataTable GetFZSaleDetaillxReport(string DbName, string SortID, string STypeID_, string BeginDate, string EndDate,
            string KTypeID_, string PTypeID_, string ETypeID, string BTypeID_, string UserId, string PNum, string BNum, string ENum)
        {
            // As in the detail report, PNum, BNum and ENum may be replaced here by ref before they
            // are read.
            getUserPower(DbName, UserId, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            DataTable dt = new DataTable();
            StringBuilder strSql = new StringBuilder();
            // Left empty, so the final append adds only a space and the statement has no ORDER BY.
            string _BTypeID_ = "";
            ENum = "13187";//经办人权力
            string _BNumItem, _PNumItem, _BNumSql;
            string _PTypeItem = "";

            string _PNumSql = string.Empty;
            // The product and unit permission fragments are built exactly as in
            // GetFZSaleDetailReport.
            if (PNum == "13187")
            {
                _PNumItem = "0";
                _PNumSql = " and G.TypeId like '%'";//商品权限
            }
            else
            {
                _PNumItem = "ISNULL((select top(1) 1 from CA_UserPower where pchar=G.TypeId),0)";
                _PNumSql = " and G.TypeId in (select pchar from CA_UserPower where userid='" + EscapeSql(UserId) + "')";
            }

            if (BNum == "13187")
            {
                _BNumItem = "0";
                _BNumSql = "";
            }
            else
            {
                _BNumItem = "ISNULL((select top(1) 1 from CA_UserPower where pchar=J.SortID),0)";
                _BNumSql = " and J.SortID in (select pchar from CA_UserPower where userid='" + EscapeSql(UserId) + "')";
            }
            // The select list repeats the detail report's header columns, adds more product master
            // columns from G, and replaces the line amounts with SUMs.
            strSql.Append(" select ");
            strSql.Append("C.STypeName,B.BTypeName,F.KTypeName,E.ETypeName,");
            strSql.Append("D.PTypeName,A.LinkMan,A.Tel,A.PostCode,A.LinkAdd,G.PNumber,G.PType,G.PTypeName,G.PFullName,");
            // SUM(A.FhFreight) and SUM(A.PackRakes) add the header value once per detail row in
            // the group, so two lines of one bill with freight 10 contribute 20. PurPriceCost adds
            // D1's cost once per row and does not weight it by H.Num.
            strSql.Append(@"G.UnitGroupID,G.USize,G.PBarCode,
                     G.PText1,G.BarCode,G.Batch,G.CheckDays,G.SafeDays,G.LowerLimit,G.UpperLimit,
                    G.StandardPrice,G.MinSalePrice,G.Remark,G.FullName1,G.FullName2,G.FullName3,G.BrandID,G.OriginID,G.FirstDate,
                    I.Remark as DetailRemark,I.BrandName,A.THTime,A.KTypeID,A.ETypeID,A.BTypeID,A.FhFreight,I.PId,A.ReadyPeople,A.FhFreight,
                    A.PackRakes,A.SalesOddMoney,A.LinkPhone,A.HasPackRakes,A.IsPack,A.IsPrint,A.DeliveryNo,
                    A.BusName, A.ContractNo,A.TranStorename,A.TransportationNo, A.TranPrepaid,
                    A.AreaProvName, A.AreaCityName, A.CountryName, A.StoreName,A.CarType,A.CarLogo,A.CarMake,A.FromType,A.IfPrint,A.TotalAmt,A.IPeopleStartTime,A.IPeopleEndTime,A.IntervalDate,
                    A.BillType,A.ExpePerson,
                    J.SortID,J.SortName,J.Grantpower,J.BankName,J.Account,J.Contact,J.BAddress,A.WLType,A.YunShuName,A.UPid,A.StoreID,I.DWeight,
                    UserInformation.UserName,EstablishingUID.UserName as SetUp,A.ETypeID,
                    SUM(H.Num) AS BillCount,SUM(H.Total) AS TotalAMT,SUM(ISNULL(D1.PurPriceCost,0))as PurPriceCost,SUM(A.FhFreight) as FhFreight,SUM(A.PackRakes)as PackRakes");
            // The PNumItem subquery refers to G.TypeId and the BNumItem subquery refers to
            // J.SortID. Both columns therefore appear in the GROUP BY below, which lets SQL Server
            // accept these non-aggregated expressions.
            strSql.Append("," + _PNumItem + " PNumItem," + _BNumItem);
            strSql.Append(@" BNumItem
            from BT_SalesInfoMain A inner join BT_BTypeInfo B on A.BTypeID=B.BTypeID 
                AND ((A.FromType in ('0','1') AND A.Status in ('0','1','2')) OR (A.FromType='2' AND A.Status in ('0','1')))
                inner join BT_SalesTypeInfo C on A.STypeID=C.STypeID
                inner join (select * from [BT_BTypeEx]) J on J.BTypeID = B.BTypeID 
                inner join BT_PTypeInfo D ON A.PTypeID=D.PTypeID 
                inner join BT_ETypeInfo E on A.ETypeID=E.ETypeID
                left join BT_KTypeInfo F ON A.KTypeID=F.KTypeID
                inner join BT_SalesInfoDetail H on A.SalesID=H.SalesID
                inner join BT_PTypeInfo G on H.PTypeID=G.PTypeID
                left join CA_User as UserInformation ON A.UID=UserInformation.UID
                left join CA_User as EstablishingUID ON A.ETypeID=EstablishingUID.UID
                left join BT_PTypeEx I ON I.PTypeID=G.PTypeID");
            // The D1 join, "where 1=1" and the permission conditions are the same as in the detail
            // report.
            strSql.Append(@"
                left join (select PTypeID, CREPrice as PurPriceCost from ST_BestInventoryInfo where Abort='0') D1 on G.PTypeID=D1.PTypeID 
                where 1=1" + _PNumSql + _BNumSql + _PTypeItem);
            strSql.Append(" and A.BillDate between");
            strSql.Append(" '" + EscapeSql(BeginDate) + "' and '" + EscapeSql(EndDate) + "'");
            strSql.Append(" and G.PTypeID like '" + EscapeSql(PTypeID_) + "%' and A.BTypeID like '" + EscapeSql(BTypeID_) + "%'");
            strSql.Append(" and A.KTypeID like '" + EscapeSql(KTypeID_) + "%' and A.ETypeID like '" + EscapeSql(ETypeID) + "%'");
            // SQL Server requires every non-aggregated column in the select list to appear here,
            // so a column added above must also be added to this list. Rows that differ in any of
            // these values stay separate, so one product yields one row for each distinct
            // combination of header and product fields.
            strSql.Append(@" GROUP BY C.STypeName,B.BTypeName,F.KTypeName,E.ETypeName,D.PTypeName,
                    A.LinkMan,A.Tel,A.PostCode,A.LinkAdd,G.PNumber,G.PType,G.PTypeName,G.PFullName,G.UnitGroupID,G.USize,G.PBarCode,G.TypeId,
                     G.PText1,G.BarCode,G.Batch,G.CheckDays,G.SafeDays,G.LowerLimit,G.UpperLimit,
                    G.StandardPrice,G.MinSalePrice,G.Remark,G.FullName1,G.FullName2,G.FullName3,G.BrandID,G.OriginID,G.FirstDate,
                    I.Remark,I.BrandName,A.THTime,A.KTypeID,A.ETypeID,A.BTypeID,A.FhFreight,I.PId,A.ReadyPeople,A.FhFreight,A.StoreID,I.DWeight,
                    A.PackRakes,A.SalesOddMoney,A.LinkPhone,A.HasPackRakes,A.IsPack,A.IsPrint,A.DeliveryNo,
                    A.BusName, A.ContractNo,A.TranStorename,A.TransportationNo, A.TranPrepaid,
                    A.AreaProvName, A.AreaCityName, A.CountryName, A.StoreName,A.CarType,A.CarLogo,A.CarMake,A.FromType,A.IfPrint,A.TotalAmt,A.IPeopleStartTime,A.IPeopleEndTime,A.IntervalDate,
                    A.BillType,A.ExpePerson,
                    J.SortID,J.SortName,J.Grantpower,J.BankName,J.Account,J.Contact,J.BAddress,A.WLType,A.YunShuName,A.UPid,I.DWeight,
                    UserInformation.UserName,EstablishingUID.UserName,A.ETypeID");
            // _BTypeID_ is empty, so only a space is appended.
            strSql.Append(" " + _BTypeID_);
            return SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }
        #endregion

        #region 客户(供应商)往来汇总表
        /// <summary>
        /// 客户(供应商)往来汇总表
        /// </summary>
        /// <param name="STypeID_">销售类型</param>
        /// <param name="BTypeID_">往来单位类型</param>
        /// <param name="j">0有商品类型，1没有商品类型</param>
        /// <param name="UserId">用户Id</param>
        /// <param name="BNum">往来单位权限</param>
        /// <returns></returns>
        public override DataTable GetBTypeAPTotalLinerReport(string DbName, string STypeID_, string BTypeID_,
            int j, string UserId, string BNum)
        {
            // Only BNum is a parameter here; PNum, KNum, ANum, SNum and ENum are class members.
            // The BNum tested below is the value getUserPower leaves.
            getUserPower(DbName, UserId, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            DataTable dt = new DataTable();
            StringBuilder strSql = new StringBuilder();
            string _BNumItem = "";
            string _BTypeItem = "";
            string _BTypeItem1 = "";
            string _BTypeItem2 = "";
            if (BTypeID_ == "3245")
            {
                j = 0;  //客户
            }
            // Both branches of the following if/else overwrite _BNumItem and _BTypeItem, so in the
            // end BNum alone decides these values.
            if (UserId == "01")
            {
                _BNumItem = "1";
                _BTypeItem = "0230";
            }
            // For "13187", BNumItem is the constant 1 and "0230" is placed directly after
            // [BT_BTypeInfo] in the H derived table. Otherwise, "jc" and the CA_UserPower subquery
            // text are placed at that same spot, ahead of H's WHERE.
            if (BNum == "13187")
            {
                _BNumItem = "1";
                _BTypeItem = "0230";
            }
            else
            {
                // Unlike the detail reports, this lookup also filters on userid, so BNumItem is 1
                // only when UserId itself has a pchar equal to the unit's SortID.
                _BNumItem = "ISNULL((select top(1) 1 from CA_UserPower where userid='" + EscapeSql(UserId) + "' and pchar=H.SortID),0)";
                _BTypeItem = "jc";
                _BTypeItem1 = "(select pchar from CA_UserPower where userid='" + EscapeSql(UserId) + "')";
            }
            // A BTypeID_ longer than five characters is compared with H.SortID and limits H to
            // that value. A shorter value, such as "3245" (four characters), adds no condition.
            if (BTypeID_.Length > 5)
            {
                _BTypeItem2 = "and H.SortID='" + EscapeSql(BTypeID_) + "'";
            }

            // The outer query sums the per-unit columns of vw. RecePaymAmt is grouped on rather
            // than summed, so units with the same BTypeID and BTypeName but different RecePaymAmt
            // stay on separate rows.
            strSql.Append(@"select SUM(vw.SalesCount) as SalesCount,SUM(vw.SalesTotal) as  SalesTotal,SUM(vw.SReturnCount) as SReturnCount,SUM(vw.[SReturnTotal]) as SReturnTotal 
                            ,SUM(vw.PurchaseCount) as PurchaseCount,SUM(vw.[PurchaseTotal]) as PurchaseTotal,SUM(vw.[PReturnCount]) as PReturnCount");
            strSql.Append(@"
                            ,SUM(vw.[PReturnTotal]) as PReturnTotal,SUM(vw.[ARBalance]) as ARBalance,SUM(vw.[APBalance]) as APBalance,SUM(vw.[ARStartBalance]) as ARStartBalance
                            ,SUM(vw.[APStartBalance]) as APStartBalance,vw.BTypeID,vw.BTypeName,vw.[RecePaymAmt]
                            ,SUM(vw.CashAmt) CashAmt,SUM(vw.TransferAmt) TransferAmt,SUM(vw.BankAmt) BankAmt,SUM(vw.APaymentCheque) APaymentCheque
                            ,SUM(vw.ClearingModeAmt) ClearingModeAmt,SUM(vw.GYingshou) GYingshou,SUM(vw.GChange) GChange");
            // Each figure is wrapped in isnull(...,0), so units with no matching bills show 0.
            // ARStartBalance is BeginBalance − BalanceTotal. ARBalance adds posted sales,
            // FBalance, FYingshou and RChange, then subtracts sales returns, RecePaymAmt,
            // FReceivablesAmt and CChange. For example, 1000+0+200+0−100−300−0−50 gives 750. That
            // table is keyed on Select1, so a unit with no posted sales gets 0.
            strSql.Append(@"
                from (select isnull(Select_SalesCount.Num,0) SalesCount,isnull(Select_SalesCount.SalesTotal,0) SalesTotal,isnull(Select_SReturnCount.Num,0) SReturnCount,isnull(Select_SReturnCount.Total,0) [SReturnTotal],
                    isnull(Select_PurchaseCount.Num,0) PurchaseCount,isnull(Select_PurchaseCount.Total,0) [PurchaseTotal],isnull(Select_PReturnCount.Num,0) PReturnCount,isnull(Select_PReturnCount.Total,0) [PReturnTotal],
                    isnull(Select_ARStartBalance.ARStartBalance,0) ARStartBalance,isnull(Select_APStartBalance.APStartBalance,0) APStartBalance,isnull(Select_ARBalance.ARBalance,0) ARBalance");
            // RecePaymAmt is BRRecePaymAmt − BRPaymAmt, each from bills with FromType '0' or '1'.
            // Inside that table, the three parts of each side are added without isnull, so one
            // missing part makes that side NULL, which becomes 0 here. For example, FBalance 500
            // and FYingshou 100 with no RChange give 0, not 600. APBalance joins on
            // isnull(Select5.round, Select6.round), so a unit with no rows in either source shows
            // 0.
            strSql.Append(@"
                    ,isnull(Select_APBalance.APBalance,0) APBalance 
                    ,isnull(Select_RecePaymAmt.BRRecePaymAmt,0)-isnull(Select_RecePaymAmt.BRPaymAmt,0) as RecePaymAmt
                    ,isnull(Select_CashAmt.BRCashAmt,0) CashAmt,isnull(Select_TransferAmt.BRTransferAmt,0) TransferAmt,isnull(Select_BankAmt.BRBankAmt,0) BankAmt,isnull(Select_APaymentCheque.BRAPaymentCheque,0) APaymentCheque
                    ,isnull(Select_ClearingModeAmt.ClearingModeAmt,0) ClearingModeAmt,isnull(Select_GYingshou.GYingshou,0) GYingshou,isnull(Select_GChange.GChange,0) GChange");
            // H supplies BTypeID and BTypeName, and BNumItem is evaluated for each H row against
            // H.SortID.
            strSql.Append("\r\n                    ,H.BTypeID,BTypeName," + _BNumItem + " BNumItem from");
            // Select_SalesCount sums sales with Status '1' and FromType '1' for each unit. The
            // right join keeps every unit in H even when it has no sales, so H alone decides which
            // units appear.
            strSql.Append(@"
                        (select SUM(CurrNum) AS Num,SUM(BillTotal)AS SalesTotal,BTypeID from BT_SalesInfoMain T2 where t2.Status='1' and t2.FromType='1'
                        group by BTypeID) as Select_SalesCount
                    right join (select [BTypeID],[BTypeName],isnull(SortID,'')as SortID from [BT_BTypeInfo] " + _BTypeItem + " " + _BTypeItem1 + " ");
            // H keeps only units whose FrozenStatus is '0'. The optional SortID condition follows
            // on the same WHERE.
            strSql.Append("\r\n                        where FrozenStatus='0'");
            strSql.Append(" " + _BTypeItem2);
            // Sales returns, purchases and purchase returns count only rows with Status '14100'
            // and FromType '1'. The start-balance tables read BT_BalanceInfoMain without grouping,
            // so a unit with two balance rows repeats its H row, and the outer SUMs add both
            // copies. CashAmt is CashAmt − ChangeAmt. TransferAmt, BankAmt, APaymentCheque (from
            // CreditAmt), GYingshou and GChange all come from sales with Status '1' and FromType
            // '0' or '1'.
            strSql.Append(@") as H   on Select_SalesCount.BTypeID=H.BTypeID
                    left join (select SUM(CurrNum)AS Num,SUM(BillTotal)AS Total,BTypeID from BT_SReturnInfoMain 
                        where Status='14100' and FromType='1'
                        group by BTypeID)as Select_SReturnCount on Select_SReturnCount.BTypeID=H.BTypeID
                    left join
                        (select SUM(CurrNum)AS Num,SUM(BillTotal)AS Total,BTypeID from BT_PurchaseInfoMain
                        where Status='14100' and FromType='1'
                        group by BTypeID) as  Select_PurchaseCount  on Select_PurchaseCount.BTypeID=H.BTypeID
                    left join (select SUM(CurrNum)AS Num,SUM(BillTotal)AS Total,BTypeID from BT_PReturnInfoMain 
                        where Status='14100' and FromType='1'
                        group by BTypeID) as Select_PReturnCount on Select_PReturnCount.BTypeID=H.BTypeID
                    left join (select (T1.BeginBalance-T1.BalanceTotal) ARStartBalance,BTypeID from BT_BalanceInfoMain as T1)
                        as Select_ARStartBalance on Select_ARStartBalance.BTypeID=H.BTypeID
                    left join (SELECT (T1.APBeginBalance-T1.APBalanceTotal)as APStartBalance,BTypeID FROM BT_BalanceInfoMain as T1)
                        as Select_APStartBalance on Select_APStartBalance.BTypeID=H.BTypeID
                    left join (select (isnull(Select1.SalesTotal,0)+isnull(Select3.FBalance,0)+isnull(Select5.FYingshou,0)+isnull(Select7.RChange,0)
                        -isnull(Select2.SReturnTotal,0)-isnull(Select4.RecePaymAmt,0)-isnull(Select6.FReceivablesAmt,0)-isnull(Select8.CChange,0))as ARBalance
                        ,round(Select1.BTypeID,4) as BTypeID from 
                        (select SUM(BillTotal)as SalesTotal,BTypeID from BT_SalesInfoMain where Status='1' and FromType='1'
                        group by BTypeID)Select1
                        left join (select SUM(BillTotal)as SReturnTotal,BTypeID from BT_SReturnInfoMain where Status='14100' and FromType='1'
                        group by BTypeID)Select2 on Select1.BTypeID=Select2.BTypeID
                        left join (select SUM(FBalance)as FBalance,BTypeID from BT_FRStoreSalesBillInfo group by BTypeID)Select3 
                        on Select1.BTypeID=Select3.BTypeID
                        left join (select SUM(RecePaymAmt)as RecePaymAmt, BTypeID from BT_RPInitDetailInfo group by BTypeID)Select4 on Select1.BTypeID=Select4.BTypeID
                        left join (select SUM(FYingshou)as FYingshou,BTypeID from BT_FRStoreSalesBillInfo group by BTypeID)Select5 
                        on Select1.BTypeID=Select5.BTypeID
                        left join (select SUM(FReceivablesAmt)as FReceivablesAmt, BTypeID from BT_RPInitDetailInfo group by BTypeID)Select6 on Select1.BTypeID=Select6.BTypeID
                        left join (select SUM(FChange)as RChange,BTypeID from BT_FRStoreSalesBillInfo group by BTypeID)Select7 
                        on Select1.BTypeID=Select7.BTypeID
                        left join (select SUM(Change)as CChange,BTypeID from BT_LossDetailInfoMain where Status='14100'
                        group by BTypeID)Select8 on Select1.BTypeID=Select8.BTypeID
                        )as Select_ARBalance on Select_ARBalance.BTypeID=H.BTypeID
                    left join (select (isnull(Select1.PurchaseTotal,0)+isnull(Select5.FBalance,0)+isnull(Select7.FYingshou,0)+isnull(Select9.RChange,0)
                        -isnull(Select2.PReturnTotal,0)-isnull(Select4.PPPRecePaymAmt,0)-isnull(Select6.FReceivablesAmt,0)-isnull(Select8.CChange,0)) as APBalance,
                        isnull(Select5.round,Select6.round) as BTypeID from 
                        (select SUM(BillTotal)as PurchaseTotal,BTypeID from BT_PurchaseInfoMain where Status='1' and FromType='1' 
                        group by BTypeID)Select1
                        left join (select SUM(BillTotal)as PReturnTotal,BTypeID from BT_PReturnInfoMain where Status='14100' and FromType='1'
                        group by BTypeID)Select2 on Select1.BTypeID=Select2.BTypeID
                        left join (select SUM(InitTotal)as PPPRecePaymAmt, BTypeID from BT_PPInitDetailInfo group by BTypeID)Select4 on Select1.BTypeID=Select4.BTypeID
                        left join (select SUM(FBalance)as FBalance,BTypeID,round(BTypeID,4)as round from BT_FPStorePaymBillInfo group by BTypeID)Select5 
                        on Select1.BTypeID=Select5.BTypeID
                        left join (select SUM(Receivables)as FReceivablesAmt, BTypeID,round(BTypeID,4)as round from BT_PPInitDetailInfo group by BTypeID)Select6 on Select1.BTypeID=Select6.BTypeID
                        left join (select SUM(FYingshou)as FYingshou,BTypeID,round(BTypeID,4)as round from BT_FPStorePaymBillInfo group by BTypeID)Select7 
                        on Select1.BTypeID=Select7.BTypeID
                        left join (select SUM(FChange)as RChange,BTypeID from BT_FPStorePaymBillInfo group by BTypeID)Select9 
                        on Select1.BTypeID=Select9.BTypeID
                        left join (select SUM(Change)as CChange,BTypeID from BT_WinDetailInfoMain where Status='14100'
                        group by BTypeID)Select8 on Select1.BTypeID=Select8.BTypeID
                        )as Select_APBalance on Select_APBalance.BTypeID=H.BTypeID
                    left join 
                    (select (Select3.FBalance+Select4.FYingshou+Select7.RChange)as BRRecePaymAmt
                    ,(Select2.FBalance+Select5.FYingshou+Select6.RChange)as BRPaymAmt,isnull(Select4.BTypeID,Select5.BTypeID)BTypeID from 
                    (select SUM(FBalance)as FBalance,BTypeID from BT_FRStoreSalesBillInfo as T1
                        left join  BT_SalesInfoMain as T2 on T1.BillID = T2.SalesID  where T2.FromType in('1','0') group by BTypeID)Select3
                    left join (select SUM(FBalance)as FBalance,BTypeID from BT_FPStorePaymBillInfo as T1 left join  BT_PurchaseInfoMain as T2 on T1.BillID = T2.PurchaseID where  T2.FromType in('1','0')  group by BTypeID)Select2 
                    on Select2.BTypeID=Select3.BTypeID
                    left join (select SUM(FYingshou)as FYingshou,BTypeID from BT_FRStoreSalesBillInfo as T1 left join BT_SalesInfoMain as T2 on T1.BillID = T2.SalesID where T2.FromType in('1','0')  group by BTypeID)Select4 
                    on Select3.BTypeID=Select4.BTypeID
                    left join (select SUM(FYingshou)as FYingshou,BTypeID from BT_FPStorePaymBillInfo as T1 left join BT_PurchaseInfoMain as T2 on T1.BillID = T2.PurchaseID  where T2.FromType in('1','0') group by BTypeID)Select5 
                    on Select3.BTypeID=Select5.BTypeID
                    left join (select SUM(FChange)as RChange,BTypeID from BT_FPStorePaymBillInfo as T1 left join BT_PurchaseInfoMain as T2 on T1.BillID = T2.PurchaseID  where T2.FromType in('1','0') group by BTypeID)Select6 
                    on Select3.BTypeID=Select6.BTypeID
                    left join (select SUM(FChange)as RChange,BTypeID from BT_FRStoreSalesBillInfo as T1 left join BT_SalesInfoMain as T2 on T1.BillID = T2.SalesID  where T2.FromType in('1','0') group by BTypeID)Select7 on Select3.BTypeID=Select7.BTypeID
                    )as Select_RecePaymAmt
                    on Select_RecePaymAmt.BTypeID=H.BTypeID
                    left join (select SUM(CashAmt-ChangeAmt)as BRCashAmt,BTypeID from BT_SalesInfoMain
                        where Status='1' and FromType in('1','0') group by BTypeID) 
                        as Select_CashAmt on Select_CashAmt.BTypeID=H.BTypeID
                    left join (select SUM(TransferAmt)as BRTransferAmt,BTypeID from BT_SalesInfoMain
                        where Status='1' and FromType in('1','0') group by BTypeID) 
                        as Select_TransferAmt on Select_TransferAmt.BTypeID=H.BTypeID
                    left join (select SUM(BankAmt)as BRBankAmt,BTypeID from BT_SalesInfoMain
                        where Status='1' and FromType in('1','0') group by BTypeID) 
                        as Select_BankAmt on Select_BankAmt.BTypeID=H.BTypeID
                    left join (select SUM(CreditAmt)as BRAPaymentCheque,BTypeID from BT_SalesInfoMain
                        where Status='1' and FromType in('1','0') group by BTypeID) 
                        as Select_APaymentCheque on Select_APaymentCheque.BTypeID=H.BTypeID
                    left join (select SUM(ClearingModeAmt)as ClearingModeAmt,BTypeID 
                        from [BT_ClearingModeDetailInfo] as ClearingModeDetailInfo inner join BT_SalesInfoMain as SalesInfoMain
                        on ClearingModeDetailInfo.BillID=SalesInfoMain.SalesID where [Status]='1'
                        and FromType in('1','0') group by BTypeID) as Select_ClearingModeAmt on Select_ClearingModeAmt.BTypeID=H.BTypeID
                    left join (select SUM(Yingshou)as GYingshou,BTypeID from BT_SalesInfoMain 
                        where Status='1' and FromType in('1','0') group by BTypeID) as Select_GYingshou on Select_GYingshou.BTypeID=H.BTypeID
                    left join (select SUM(Change)as GChange,BTypeID from BT_SalesInfoMain 
                        where Status='1' and FromType in('1','0') group by BTypeID) as Select_GChange on Select_GChange.BTypeID=H.BTypeID
                )as vw
                group by vw.BTypeID,[vw].BTypeName,[vw].[RecePaymAmt]");
            // The helper for DbName runs the statement with dt, and its return value is returned
            // unchanged.
            return SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }
        #endregion

        /// <summary>
        /// Doubles each single quote so that a value stays inside its quoted literal; for example,
        /// a'b becomes a''b. A null value returns null. The characters % and _ are left as they
        /// are, so inside the LIKE prefix filters they still act as wildcards.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
