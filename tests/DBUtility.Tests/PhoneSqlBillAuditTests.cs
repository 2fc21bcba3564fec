using System;
using System.Data;
using System.Linq;
using DBUtility.DBManager;
using DBUtility.PhoneInterface;
using Xunit;

namespace DBUtility.Tests
{
    /// <summary>
    /// A phone edition as the factory (PhoneInterfaceManger) makes it for the start; each test's
    /// tables are made through the project's own helper (TestDb).
    /// </summary>
    internal static class PhoneEditions
    {
        public static BasePhoneInterface Edition(string name)
        {
            BasePhoneInterface phone = PhoneInterfaceManger.getPhoneInterfaceVersion(name);
            Assert.NotNull(phone);
            return phone;
        }
    }

    /// <summary>
    /// Jobs of SqlPhoneInterface and the editions built on it (SyraNixV81 …).
    /// </summary>
    [Collection("Database")]
    public class SqlPhoneInterfaceJobs
    {
        // P14 bill numbers
        [Fact]
        public void IfztExistsCountsTheSheetNumbersOfTheBillCode()
        {
            TestDb.Run("pa_ifzt",
                "create table CK_SellProduct (BillCode_ nvarchar(30), GcBillNumber_ nvarchar(30))",
                "create table CK_SellProductSheetNumber (BinSaleBillNumber_ nvarchar(30), Statue_ int)",
                "insert into CK_SellProduct values ('XS-1', 'GC-1')",
                "insert into CK_SellProductSheetNumber values ('GC-1', 1)",
                "insert into CK_SellProductSheetNumber values ('XS-2', 1)");
            BasePhoneInterface phone = PhoneEditions.Edition("SqlPhoneInterface");

            Assert.True(phone.ifztExists("pa_ifzt", "236", "XS-1"));
            Assert.False(phone.ifztExists("pa_ifzt", "236", "XS-2"));
        }

        [Fact]
        public void IfztExistsOfOtherBillTypesTakesTheCodeAsTheSheetNumber()
        {
            TestDb.Run("pa_ifzt2",
                "create table CK_SellProduct (BillCode_ nvarchar(30), GcBillNumber_ nvarchar(30))",
                "create table CK_SellProductSheetNumber (BinSaleBillNumber_ nvarchar(30), Statue_ int)",
                "insert into CK_SellProductSheetNumber values ('GC-1', 1)",
                "insert into CK_SellProductSheetNumber values ('GC-2', 0)");
            BasePhoneInterface phone = PhoneEditions.Edition("SqlPhoneInterface");

            Assert.True(phone.ifztExists("pa_ifzt2", "11", "GC-1"));
            Assert.False(phone.ifztExists("pa_ifzt2", "11", "GC-2"));
        }

        // P12 serial numbers
        [Fact]
        public void GetSerialCountsTheStockEntriesOfTheSerialInTheStore()
        {
            TestDb.Run("pa_serial",
                "create table Goods (PTypeID int)",
                "create table GoodsEntries (EntryID int, PTypeID int, Balance int, Serial nvarchar(30), KTypeID int)",
                "insert into Goods values (7)",
                "insert into GoodsEntries values (1, 7, 1, 'SN-1', 3)",
                "insert into GoodsEntries values (2, 7, 0, 'SN-1', 3)",
                "insert into GoodsEntries values (3, 7, 1, 'SN-1', 4)");
            BasePhoneInterface phone = PhoneEditions.Edition("SqlPhoneInterface");

            DataTable dt = phone.GetSerial("pa_serial", "", "3", "SN-1");

            Assert.Equal(1, Convert.ToInt32(dt.Rows[0]["Balance"]));
        }

        // P8 product info
        [Fact]
        public void ImagesGivesTheThumbnailAsBase64OrNull()
        {
            TestDb.Run("pa_images", "create table Goods (PTypeID int, Thumbnail image)");
            SQLDBManger.getDbHelper("pa_images").Writre("insert into Goods (PTypeID, Thumbnail) values (5, @Thumbnail)", new byte[] { 1, 2, 3 });
            BasePhoneInterface phone = PhoneEditions.Edition("SqlPhoneInterface");

            Assert.Equal("AQID", phone.images("pa_images", "5"));
            Assert.Equal("null", phone.images("pa_images", "6"));
        }

        // P17 bill history
        [Fact]
        public void TodayDataaSumsTheProfitOfEachKindInThePeriod()
        {
            TestDb.Run("pa_today",
                "create table StockAccrualsFifo (FAtid nvarchar(5), SaleOrderCode nvarchar(20), InvoiceCode nvarchar(20), OperatCode nvarchar(20), LocalTaxMoney decimal(18,2), CreateTime datetime)",
                "insert into StockAccrualsFifo values ('7', '', 'FP-1', '', 10, '2024-03-02')",
                "insert into StockAccrualsFifo values ('7', '', 'FP-2', '', 5, '2024-03-03')",
                "insert into StockAccrualsFifo values ('7', '', '', '', 4, '2024-03-03')",
                "insert into StockAccrualsFifo values ('25', '', '', '', 3, '2024-03-03')",
                "insert into StockAccrualsFifo values ('7', '', 'FP-3', '', 100, '2024-04-01')");
            BasePhoneInterface phone = PhoneEditions.Edition("SqlPhoneInterface");

            DataRow row = phone.TodayDataa("pa_today", "", "2024-03-01", "2024-03-31").Rows[0];

            Assert.Equal(15m, Convert.ToDecimal(row["billProffit"]));
            Assert.Equal(4m, Convert.ToDecimal(row["cashProffit"]));
            Assert.Equal(3m, Convert.ToDecimal(row["otherOutProffit"]));
        }

        // P23 sign-in and attendance
        [Fact]
        public void GetBtypeSignDataListsTheBillsOfOpenPeriodsWithTheirSource()
        {
            TestDb.Run("pa_sign",
                "create table tbStorageR (ID int, Comment nvarchar(30), BillDate datetime, PeriodID int, bPlatform int, btpyeid nvarchar(10))",
                "create table tbPeriodDForKind (PeriodID int, IsCreate int)",
                "insert into tbPeriodDForKind values (1, 1)",
                "insert into tbPeriodDForKind values (2, 0)",
                "insert into tbStorageR values (10, N'签到', '2024-05-06 09:30:00', 1, 1, 'B1')",
                "insert into tbStorageR values (11, N'拜访', '2024-05-07 10:00:00', 1, 0, 'B2')",
                "insert into tbStorageR values (12, N'未开', '2024-05-07 10:00:00', 2, 0, 'B1')");
            BasePhoneInterface phone = PhoneEditions.Edition("SqlPhoneInterface");

            DataTable dt = phone.GetBtypeSignData("pa_sign", "2024-05-01", "2024-05-31", "", "B1", "");

            DataRow row = Assert.Single(dt.Rows.Cast<DataRow>());
            Assert.Equal("电脑", row["XD"]);
            Assert.Equal(10, Convert.ToInt32(row["BillNumberId"]));
            Assert.Equal("2024-05-06", row["DDate"]);
        }

        // P25 photos
        [Fact]
        public void GetPhotoListBuildsThePathsOfTheCustomersPhotos()
        {
            TestDb.Run("pa_photo",
                "create table Gallery (ID int, path nvarchar(50), sort nvarchar(5), rdate datetime, Btypeid nvarchar(10), userid nvarchar(10), rbillid nvarchar(10))",
                "insert into Gallery values (1, '/img/', 'a', '2024-05-06', 'B1', 'U1', 'T1')",
                "insert into Gallery values (2, '/img/', 'b', '2024-05-07', 'B1', 'U1', 'T1')",
                "insert into Gallery values (3, '/img/', 'a', '2024-05-07', 'B2', 'U1', 'T1')");
            BasePhoneInterface phone = PhoneEditions.Edition("SqlPhoneInterface");

            DataTable dt = phone.GetPhotoList("pa_photo", "", "", "T1", "", "B1", "");

            Assert.Equal(new[] { "/img/2_b.jpg", "/img/1_a.jpg" }, dt.Rows.Cast<DataRow>().Select(r => (string)r["path"]));
        }

        [Fact]
        public void GetListBySignTypeListsTheReceivingBills()
        {
            TestDb.Run("pa_signtype",
                "create table ygendTaking (fitemid int, ExplainStr nvarchar(20))",
                "insert into ygendTaking values (2, N'收货二')",
                "insert into ygendTaking values (1, N'收货一')");
            BasePhoneInterface phone = PhoneEditions.Edition("SqlPhoneInterface");

            DataSet ds = phone.GetListBySignType("pa_signtype", "", "Taking");

            Assert.Equal(new[] { "收货一", "收货二" }, TestDb.Column(ds.Tables[0], "EName"));
        }

        [Fact]
        public void JsonGetXuyifangTakesAnOrderWithSeveralLinesOnce()
        {
            TestDb.Run("pa_xuyifang",
                "create table SaleOrderMain (BillNo nvarchar(10), BillDate datetime, AReceiveAmount decimal(18,2), IsOp nvarchar(10), isbustype nvarchar(2), StafferCode nvarchar(10), STypeID int)",
                "create table SaleOrderDetail (BillNo nvarchar(10), PTypeID int)",
                "create table STypehr (STypeID int)",
                "create table ScareMain (fbillno nvarchar(10), crdate datetime)",
                "create table ptype (ptypeid int, fullname nvarchar(20))",
                "insert into SaleOrderMain values ('S1', '2024-05-06', 100, N'已收款', 'A', 'E1', 1)",
                "insert into SaleOrderDetail values ('S1', 5)",
                "insert into SaleOrderDetail values ('S1', 6)");
            BasePhoneInterface phone = PhoneEditions.Edition("SqlPhoneInterface");

            DataRow day = Assert.Single(phone.JsonGetXuyifang("pa_xuyifang", "E1", "2024-05-01", "2024-05-31").Rows.Cast<DataRow>());

            Assert.Equal(100m, Convert.ToDecimal(day["fkby"]));
            Assert.Equal(1, Convert.ToInt32(day["rfkbf"]));
        }

        // P22 visits
        [Fact]
        public void JsonGetWeifangCountsTheCheckedOrdersPerLoginAndDay()
        {
            TestDb.Run("pa_weifang",
                "create table Users (LoginID nvarchar(10), allowlogins int, workdate datetime, UserID nvarchar(10))",
                "create table SaleOrderMain (LoginID nvarchar(10), TroubleTime datetime, ISBusType nvarchar(2), State nvarchar(10), UserID nvarchar(10))",
                "insert into SaleOrderMain values ('L1', '2024-05-06 09:00:00', 'A', N'已审核', 'E1')",
                "insert into SaleOrderMain values ('L1', '2024-05-06 15:00:00', 'A', N'已审核', 'E1')",
                "insert into SaleOrderMain values ('L2', '2024-05-07 15:00:00', 'A', N'已审核', 'E1')",
                "insert into SaleOrderMain values ('L2', '2024-05-07 16:00:00', 'A', N'草拟', 'E1')");
            BasePhoneInterface phone = PhoneEditions.Edition("SqlPhoneInterface");

            DataTable dt = phone.JsonGetWeifang("pa_weifang", "E1", "2024-05-01", "2024-05-31");

            Assert.Equal(new[] { "L1 2024-05-06 2", "L2 2024-05-07 1" },
                dt.Rows.Cast<DataRow>().Select(r => r["LoginID"] + " " + r["tm"] + " " + r["shu"]).OrderBy(s => s));
        }

        [Fact]
        public void JsonGetWeifangLeavesOutTheLoginsOnDuty()
        {
            TestDb.Run("pa_weifang2",
                "create table Users (LoginID nvarchar(10), allowlogins int, workdate datetime, UserID nvarchar(10))",
                "create table SaleOrderMain (LoginID nvarchar(10), TroubleTime datetime, ISBusType nvarchar(2), State nvarchar(10), UserID nvarchar(10))",
                "insert into Users values ('L1', 1, '2024-05-06', 'E1')",
                "insert into SaleOrderMain values ('L1', '2024-05-06 09:00:00', 'A', N'已审核', 'E1')",
                "insert into SaleOrderMain values ('L2', '2024-05-07 15:00:00', 'A', N'已审核', 'E1')");
            BasePhoneInterface phone = PhoneEditions.Edition("SqlPhoneInterface");

            DataTable dt = phone.JsonGetWeifang("pa_weifang2", "E1", "2024-05-01", "2024-05-31");

            Assert.Equal("L2", Assert.Single(dt.Rows.Cast<DataRow>())["LoginID"]);
        }

        // P13 stock
        [Fact]
        public void GetStockARTotalReportTotalsTheStockOfTheWarehouses()
        {
            TestDb.RightsTables("pa_stock");
            TestDb.Run("pa_stock",
                "create table pos_View_StockWithPrice (KTypeID int, STypeID int, BillTypeID int, StockQty float, CKPrices float, LSPrices float)",
                "create table pos_K_Type (ID int)",
                "create table sys_Stype (ID int)",
                "create table sys_UserPower (userid nvarchar(10), KTypeID int, STypeID int, type int)",
                "insert into pos_K_Type values (1)",
                "insert into pos_K_Type values (2)",
                "insert into sys_Stype values (1)",
                "insert into sys_UserPower values ('U1', 2, 1, 0)",
                "insert into pos_View_StockWithPrice values (1, 1, 11, 10, 2, 3)",
                "insert into pos_View_StockWithPrice values (2, 1, 11, 5, 4, 6)",
                "insert into pos_View_StockWithPrice values (2, 1, 14502, 100, 1, 1)");
            BasePhoneInterface phone = PhoneEditions.Edition("SqlPhoneInterface");

            DataRow admin = phone.GetStockARTotalReport("pa_stock", "", "", "admin").Rows[0];
            DataRow user = phone.GetStockARTotalReport("pa_stock", "", "", "U1").Rows[0];

            Assert.Equal(15d, Convert.ToDouble(admin["StockQty"]));
            Assert.Equal("40", admin["CKPricesTotal"]);
            Assert.Equal("60", admin["LSPricesTotal"]);
            Assert.Equal(5d, Convert.ToDouble(user["StockQty"]));
        }

        [Fact]
        public void GetStockARTotalReportTotalsOnlyTheWarehousesAskedFor()
        {
            TestDb.RightsTables("pa_stock_kt");
            TestDb.Run("pa_stock_kt",
                "create table pos_View_StockWithPrice (KTypeID nvarchar(10), STypeID int, BillTypeID int, StockQty float, CKPrices float, LSPrices float)",
                "create table pos_K_Type (ID nvarchar(10))",
                "create table sys_Stype (ID int)",
                "create table sys_UserPower (userid nvarchar(10), KTypeID int, STypeID int, type int)",
                "insert into pos_K_Type values ('1')",
                "insert into pos_K_Type values ('2')",
                "insert into pos_View_StockWithPrice values ('1', 1, 11, 10, 2, 3)",
                "insert into pos_View_StockWithPrice values ('2', 1, 11, 5, 4, 6)");
            BasePhoneInterface phone = PhoneEditions.Edition("SqlPhoneInterface");

            DataRow row = phone.GetStockARTotalReport("pa_stock_kt", "", "1", "admin").Rows[0];

            Assert.Equal(10d, Convert.ToDouble(row["StockQty"]));
        }

        [Fact]
        public void GetStockGoodsNumberSumsTheBalanceOfEachProduct()
        {
            TestDb.Run("pa_stockgoods",
                "create table GoodsEntries (PTypeID int, KTypeID int, Balance int)",
                "create table PubGoods (PTypeID int, UserCode nvarchar(10), FullName nvarchar(20), Prefix nvarchar(5), IfUseBatch nvarchar(1), IfStop int, PurPrice decimal(18,2), LLPrice1 decimal(18,2), Price3 decimal(18,2))",
                "insert into PubGoods values (1, 'A01', N'笔', 'P', '1', 0, 2, 3, 4)",
                "insert into GoodsEntries values (1, 3, 5)",
                "insert into GoodsEntries values (1, 3, 2)",
                "insert into GoodsEntries values (1, 4, 9)");
            BasePhoneInterface phone = PhoneEditions.Edition("SqlPhoneInterface");

            DataTable dt = phone.GetStockGoodsNumber("pa_stockgoods", "3", "1");

            DataRow row = Assert.Single(dt.Rows.Cast<DataRow>());
            Assert.Equal("A01_笔", row["FullName"]);
            Assert.Equal(7m, Convert.ToDecimal(row["Number"]));
        }

        [Fact]
        public void GetXNStockAreaReportGivesTheStockAndDividePriceOfTheWarehouse()
        {
            TestDb.Run("pa_xnstock",
                "create table Pos_K_Type (ID nvarchar(5), FullNumber nvarchar(10), fullname nvarchar(20))",
                "create table Pos_View_StockWithPrice (KTypeID nvarchar(5), STypeID nvarchar(5), PTypeID nvarchar(5), BillTypeID int, StockQty float)",
                "create table ch_PriceSystem_Detail (ptypeid nvarchar(5), pprice float, pricesysid int)",
                "create table ch_PriceSystem_Master (ID int, status int)",
                "create table Pos_P_Type (id nvarchar(5))",
                "create table pos_S_Divide (STypeID nvarchar(5), PTypeID nvarchar(5), Price float, LxNHSL float)",
                "insert into Pos_K_Type values ('K1', '01', N'总仓')",
                "insert into pos_S_Divide values ('S1', 'P1', 250, 1.5)",
                "insert into Pos_View_StockWithPrice values ('K1', 'S1', 'P1', 11, 4)");
            BasePhoneInterface phone = PhoneEditions.Edition("SqlPhoneInterface");

            DataTable dt = phone.GetXNStockAreaReport("pa_xnstock", "", "", "K1", "P1", "", "", "admin");

            DataRow row = Assert.Single(dt.Rows.Cast<DataRow>());
            Assert.Equal(4d, Convert.ToDouble(row["StockQty"]));
            Assert.Equal(2.5d, Convert.ToDouble(row["qjprice"]));
            Assert.Equal(1.5d, Convert.ToDouble(row["dxts"]));
        }

        [Fact]
        public void GetPriceTrackOnLineGivesThePricesOfTheStockOfTheCustomer()
        {
            TestDb.Run("pa_ptrack",
                "create table GoodsEntries (PTypeID int, BTypeID int, KTypeID int, ETypeID int, Balance int, CurTaxPrice decimal(18,2), CurPrice1 decimal(18,2), CurPrice2 decimal(18,2), CurPrice3 decimal(18,2))",
                "create table Goods (PTypeID int, SizeGroupID int, SizeID int)",
                "create table PubGoods (PTypeID int, UserCode nvarchar(10), FullName nvarchar(20), Prefix nvarchar(5))",
                "create table GoodsGift (PTypeID int, Price decimal(18,2), BeginDate datetime, EndDate datetime)",
                "create table PubBType (BTypeID int)",
                "create table Sizes (SizeGroupID int, SizeID int, Name nvarchar(10))",
                "create table EmpStores (KTypeID int, EmpID int)",
                "insert into GoodsEntries values (1, 2, 3, 4, 5, 10, 11, 12, 13)",
                "insert into Goods values (1, 1, 1)",
                "insert into PubGoods values (1, 'A01', N'笔', 'P')",
                "insert into PubBType values (2)",
                "insert into Sizes values (1, 1, 'M')",
                "insert into EmpStores values (3, 9)",
                "insert into GoodsGift values (1, 8, '2000-01-01', '2999-12-31')");
            BasePhoneInterface phone = PhoneEditions.Edition("SqlPhoneInterface");

            DataTable dt = phone.GetPriceTrackOnLine("pa_ptrack", "1", "2", "");

            DataRow row = Assert.Single(dt.Rows.Cast<DataRow>());
            Assert.Equal("A01_笔", row["FullName"]);
            Assert.Equal(5, Convert.ToInt32(row["Number"]));
            Assert.Equal(10m, Convert.ToDecimal(row["Price0"]));
            Assert.Equal(13m, Convert.ToDecimal(row["Price2"]));
        }

        // P27 VIP cards
        [Fact]
        public void GetVipCardListsTheActiveCardsThatMatch()
        {
            TestDb.Run("pa_vip",
                "create table IC_Card (ID int, number nvarchar(20), PreNumber nvarchar(20), phone nvarchar(20), Name nvarchar(20), sex int, birthday nvarchar(20), KaHao nvarchar(20), typeid int, Flag int)",
                "create table IC_Card_Type (id int, TypeName nvarchar(20))",
                "create table PS_Sale_Cash (id int, VipCode nvarchar(20), STypeID int)",
                "create table PS_Sale_Cash_Detail (billid int, PTypeID int, SubTotal_Receivables decimal(18,2))",
                "create table Pos_P_Type (ID int, BrandID int)",
                "create table Pos_P_Brand (id int)",
                "create table sys_Stype (id int, CycleFrequency int, GetDataTables int)",
                "create table PS_Sale_Cash_CheckOut (VipCode nvarchar(20), STypeID int, CheckoutCash decimal(18,2), CheckoutPre decimal(18,2), CheckoutCredit decimal(18,2))",
                "create table IC_CardCharge (CardID int, Amount decimal(18,2))",
                "insert into IC_Card_Type values (1, N'金卡')",
                "insert into IC_Card values (1, 'V001', '', '13800000001', N'张三', 1, '1990-01-01', 'K1', 1, 1)",
                "insert into IC_Card values (2, 'V002', '', '13800000002', N'李四', 0, '1991-01-01', 'K2', 1, 0)",
                "insert into IC_Card values (3, 'V003', '', '13900000003', N'王五', 0, '1992-01-01', 'K3', 2, 1)",
                "insert into sys_Stype values (1, 1, 1)",
                "insert into Pos_P_Type values (9, 0)",
                "insert into PS_Sale_Cash values (100, 'V001', 1)",
                "insert into PS_Sale_Cash_Detail values (100, 9, 30)",
                "insert into PS_Sale_Cash_Detail values (100, 9, 12.5)");
            BasePhoneInterface phone = PhoneEditions.Edition("SqlPhoneInterface");

            DataTable dt = phone.GetVipCard("pa_vip", "", "", "138", "", "", "", "", "");

            DataRow row = Assert.Single(dt.Rows.Cast<DataRow>());
            Assert.Equal("V001", row["number"]);
            Assert.Equal("男", row["Sex"]);
            Assert.Equal("金卡", row["CardType"]);
            Assert.Equal(42.5m, Convert.ToDecimal(row["xiaofei"]));
        }
        // P18 sales report
        [Fact]
        public void SyraNixV81GetSaleTotalReportTotalsTheSalesOfEachProduct()
        {
            TestDb.Run("pa_saletotal",
                "create table PTypeView (xid int, xcode nvarchar(10), xname nvarchar(20))",
                "create table datatable (ptypeid int, xnumber int, amount decimal(18,2), ccnumber int, beizhu nvarchar(10), execution int, area nvarchar(5), status int, cguid nvarchar(5), online int, xdate datetime, flag int)",
                "insert into PTypeView values (1, 'P01', N'笔')",
                "insert into datatable values (1, 5, 50, 1, N'已回', 0, '', 0, '', 0, '2024-05-06', 0)",
                "insert into datatable values (1, 3, 30, 0, N'未回', 0, '', 0, '', 0, '2024-05-07', 0)",
                "insert into datatable values (1, 2, 20, 0, '', 0, '', 0, '', 0, '2024-05-07', 1)",
                "insert into datatable values (1, 9, 90, 0, '', 0, '', 0, '', 0, '2024-06-01', 0)");
            BasePhoneInterface phone = PhoneEditions.Edition("SyraNixV81");

            DataTable dt = phone.GetSaleTotalReport("pa_saletotal", "2", "2024-05-01", "2024-05-31");

            Assert.Equal(4, dt.Rows.Count);
            DataRow sold = dt.Rows[0];
            Assert.Equal("P01", sold["PTypeCode"]);
            Assert.Equal(8, Convert.ToInt32(sold["TotalNumber"]));
            Assert.Equal(80m, Convert.ToDecimal(sold["TotalAmount"]));
            Assert.Equal(5, Convert.ToInt32(sold["TotalHuiNumber"]));
            Assert.Equal(10, Convert.ToInt32(sold["AllTotalNumber"]));
        }

        // SyraNixV81 GetSaleTotalReport filters on the dates of the sales, also when the product
        // has a date of its own
        [Fact]
        public void SyraNixV81GetSaleTotalReportTakesTheDatesOfTheSalesWhenTheProductHasOneToo()
        {
            TestDb.Run("pa31_saletotal",
                "create table PTypeView (xid int, xcode nvarchar(10), xname nvarchar(20), xdate datetime)",
                "create table datatable (ptypeid int, xnumber int, amount decimal(18,2), ccnumber int, beizhu nvarchar(10), execution int, area nvarchar(5), status int, cguid nvarchar(5), online int, xdate datetime, flag int)",
                "insert into PTypeView values (1, 'P01', N'笔', '2030-01-01')",
                "insert into datatable values (1, 5, 50, 1, '', 0, '', 0, '', 0, '2024-05-06', 0)");

            DataTable dt = PhoneEditions.Edition("SyraNixV81").GetSaleTotalReport("pa31_saletotal", "2", "2024-05-01", "2024-05-31");

            Assert.Equal(5, Convert.ToInt32(dt.Rows[0]["TotalNumber"]));
        }
    }
    /// <summary>
    /// Jobs of BillAuditPhoneInterface and the editions built on it (BTypePhoneInterface,
    /// CMBNETV135 …), and of PhoneBillAuditService's ProductionPhoneInterface.
    /// </summary>
    [Collection("Database")]
    public class BillAuditPhoneInterfaceJobs
    {
        // P7 pickers
        [Fact]
        public void GetDepartmentListListsTheDepartmentsUnderTheParent()
        {
            TestDb.Run("pa_dept",
                "create table dictionary_search_employeetype (spreadid int, supplyid int, itemcode nvarchar(10), itemname nvarchar(20), parid int, deptid int)",
                "insert into dictionary_search_employeetype values (11, 901, 'D1', N'销售部', 5, 0)",
                "insert into dictionary_search_employeetype values (12, 902, 'D2', N'财务部', 5, 1)",
                "insert into dictionary_search_employeetype values (13, 903, 'D3', N'仓库', 6, 0)");
            BasePhoneInterface phone = PhoneEditions.Edition("BillAuditPhoneInterface");

            DataTable dt = phone.GetDepartmentList("pa_dept", "1", "5");

            Assert.Equal(new[] { "11 D1 销售部", "12 D2 财务部", "901 D1 销售部" },
                dt.Rows.Cast<DataRow>().Select(r => r["typeid"] + " " + r["typename"]).OrderBy(x => x));
            Assert.Equal(3, Convert.ToInt32(dt.Rows[0]["datalength"]));
        }

        [Fact]
        public void GetDepartmentListRefusesAParentThatIsNoNumber()
        {
            BasePhoneInterface phone = PhoneEditions.Edition("BillAuditPhoneInterface");

            Assert.Throws<FormatException>(() => phone.GetDepartmentList("pa_dept_bad", "1", "5 or 1=1"));
        }

        [Fact]
        public void GetCustomerListIsNotNarrowedWhenTheSystemManagesCustomers()
        {
            TestDb.Run("pa_custlist",
                "create table gysxx_zysz (zysz int)",
                "create table tb_para_user_function (loginid int, useable int)",
                "create table tb_para_system (id int, useable int, loginid int)",
                "create table Dictionary_Search_EmployeeType (SpreadID int, supplyid int)",
                "create table dictionary_search_employee (SpreadID int, SpreadCode nvarchar(10), SpreadName nvarchar(20), SpreadPy nvarchar(10))",
                "insert into gysxx_zysz values (1)",
                "insert into tb_para_system values (1389, 1, 7)",
                "insert into dictionary_search_employee values (21, 'C01', N'城南超市', 'CNCS')");
            BasePhoneInterface phone = PhoneEditions.Edition("BillAuditPhoneInterface");

            DataTable dt = phone.GetCustomerList("pa_custlist", "7", "", "C01", "", "", "");

            Assert.Equal("城南超市", Assert.Single(dt.Rows.Cast<DataRow>())["itemname"]);
        }

        // P9 update a product
        [Fact]
        public void UpdatePtypeWritesTheProductAndItsUnitPrices()
        {
            TestDb.Run("pa_updptype",
                "create table Product_Type (PtypeID int, FullName nvarchar(30), Comment nvarchar(30), NamePy nvarchar(30), UserCode nvarchar(30), Standard nvarchar(30), F_103 nvarchar(30), F_105 nvarchar(30))",
                "create table Product_Type_Unit (PtypeID int, Unit nvarchar(10), SalePrice1 decimal(18,2), SalePrice2 decimal(18,2), SalePrice3 decimal(18,2), SalePrice4 decimal(18,2), RealPrice decimal(18,2), RetailPrice decimal(18,2))",
                "insert into Product_Type values (8, N'旧名', '', '', 'P8', '', '', '')",
                "insert into Product_Type values (9, N'别的', '', '', 'P9', '', '', '')",
                "insert into Product_Type_Unit values (8, N'个', 1, 1, 1, 1, 1, 1)");
            BasePhoneInterface phone = PhoneEditions.Edition("BillAuditPhoneInterface");
            string json = "{\"PtypeID\":\"8\",\"FullName\":\"新名\",\"Comment\":\"O'K\",\"NamePy\":\"xm\",\"UserCode\":\"P8\",\"Standard\":\"500ml\",\"Type\":\"饮料\",\"Area\":\"华东\","
                + "\"Unit1\":\"箱\",\"SalePrice1\":\"12.5\",\"SalePrice2\":\"\",\"SalePrice3\":\"11\",\"SalePrice4\":\"9\",\"RetailPrice\":\"15\",\"ImageList\":[]}";

            Assert.Equal("ok", phone.UpdatePtype("pa_updptype", json));

            DataTable p = TestDb.Rows("pa_updptype", "select FullName, Comment, Standard, F_103 from Product_Type where PtypeID = 8");
            Assert.Equal("新名 O'K 500ml 饮料", string.Join(" ", p.Rows[0].ItemArray));
            Assert.Equal("别的", TestDb.Rows("pa_updptype", "select FullName from Product_Type where PtypeID = 9").Rows[0][0]);
            DataRow u = TestDb.Rows("pa_updptype", "select * from Product_Type_Unit").Rows[0];
            Assert.Equal("箱", u["Unit"]);
            Assert.Equal(12.5m, Convert.ToDecimal(u["SalePrice1"]));
            Assert.Equal(0m, Convert.ToDecimal(u["SalePrice2"]));
            Assert.Equal(9m, Convert.ToDecimal(u["RealPrice"]));
            Assert.Equal(15m, Convert.ToDecimal(u["RetailPrice"]));
        }

        // P11 price history
        [Fact]
        public void BTypePhoneInterfaceGetPriceTrackOnLineGivesThePricesWithTheirReplies()
        {
            TestDb.Run("pa_pricetrack",
                "create table PriceTrackDetail (PTypeID nvarchar(10), BTypeID nvarchar(10), ETypeID nvarchar(10), Price decimal(18,2))",
                "create table PriceTrack (PTypeID nvarchar(10), BTypeID nvarchar(10), ETypeID nvarchar(10), CreateTime datetime, Price decimal(18,2))",
                "insert into PriceTrackDetail values ('P1', 'B1', 'E1', 10.5)",
                "insert into PriceTrackDetail values ('P2', 'B1', 'E1', 8)",
                "insert into PriceTrack values ('P1', 'B1', 'E1', '2024-05-01', 10)",
                "insert into PriceTrack values ('P1', 'B1', 'E1', '2024-05-03', 11)",
                "insert into PriceTrack values ('P1', 'B2', 'E1', '2024-05-03', 12)");
            BasePhoneInterface phone = PhoneEditions.Edition("BTypePhoneInterface");

            DataTable dt = phone.GetPriceTrackOnLine("pa_pricetrack", "P1", "B1", "");

            DataRow row = Assert.Single(dt.Rows.Cast<DataRow>());
            Assert.Equal(10.5m, Convert.ToDecimal(row["Price"]));
            Assert.Equal(2, Convert.ToInt32(row["ReplyCount"]));
        }

        [Fact]
        public void BTypePhoneInterfaceGetPriceTrackOnLineTakesSeveralProducts()
        {
            TestDb.Run("pa_pricetrack2",
                "create table PriceTrackDetail (PTypeID nvarchar(10), BTypeID nvarchar(10), ETypeID nvarchar(10), Price decimal(18,2))",
                "create table PriceTrack (PTypeID nvarchar(10), BTypeID nvarchar(10), ETypeID nvarchar(10), CreateTime datetime, Price decimal(18,2))",
                "insert into PriceTrackDetail values ('P1', 'B1', 'E1', 10.5)",
                "insert into PriceTrackDetail values ('P2', 'B1', 'E1', 8)",
                "insert into PriceTrackDetail values ('P3', 'B1', 'E1', 7)");

            DataTable dt = PhoneEditions.Edition("BTypePhoneInterface").GetPriceTrackOnLine("pa_pricetrack2", "P1,P2", "B1", "");

            Assert.Equal(new[] { "P1", "P2" }, TestDb.Column(dt, "PTypeID").OrderBy(x => x));
        }

        // P16 bill audit
        [Fact]
        public void IsAuditPassesABillThatNoApprovalWaitsFor()
        {
            TestDb.Run("pa_isaudit",
                "create table t_SaleByPhone (OperatorID int, OperatorIDB int, FOptionModel nvarchar(5))",
                "create table t_BillApproveIDList (ID int, Name nvarchar(10), BillType nvarchar(20), BillNumber int)",
                "create table Sale (FID int, ParentID int, Status int, FOptionModel nvarchar(5))",
                "insert into Sale values (31, 0, 0, 'A')");
            BasePhoneInterface phone = PhoneEditions.Edition("BillAuditPhoneInterface");

            Assert.True(phone.IsAudit("pa_isaudit", "", "3", "31", "Sale"));
        }

        [Fact]
        public void IsAuditTakesABillNumberThatIsACode()
        {
            TestDb.Run("pa_isaudit_code",
                "create table t_SaleByPhone (OperatorID int, OperatorIDB int, FOptionModel nvarchar(5))",
                "create table t_BillApproveIDList (ID int, Name nvarchar(10), BillType nvarchar(20), BillNumber nvarchar(10))",
                "create table Sale (FID nvarchar(10), ParentID int, Status int, FOptionModel nvarchar(5))",
                "insert into Sale values ('XS-1', 0, 1, 'B')");
            BasePhoneInterface phone = PhoneEditions.Edition("BillAuditPhoneInterface");

            Assert.True(phone.IsAudit("pa_isaudit_code", "", "3", "XS-1", "Sale"));
        }

        [Fact]
        public void IsAnditsRefusesAnOperatorThatIsNoNumber()
        {
            BasePhoneInterface phone = PhoneEditions.Edition("BillAuditPhoneInterface");

            ArgumentException e = Assert.Throws<ArgumentException>(() => phone.IsAndits("pa_isandits", "", "1 or 1=1", "B-1", "615"));
            Assert.Equal("OperatorId", e.ParamName);
        }

        // P19 receivables
        [Fact]
        public void CMBNETV135GetBTypeAPTotalReportGivesWhatTheCustomerOwes()
        {
            TestDb.RightsTables("pa_aptotal");
            TestDb.Run("pa_aptotal",
                "create table T_PreReceive (BTypeID int, ATypeID int, UsedCredit decimal(18,2))",
                "create table Z_HXSeparate (UsedCredit decimal(18,2), [Type] int, CancelID int, ATypeID int, BTypeID int, Sort int, BillTypeID int)",
                "create table T_Client (BTypeID int)",
                "create table T_BillType (BillTypeID int)",
                "insert into T_Client values (200)",
                "insert into T_BillType values (11)",
                "insert into T_PreReceive values (100, 200, 60)",
                "insert into T_PreReceive values (100, 200, 40)",
                "insert into T_PreReceive values (300, 100, 5)",
                "insert into T_PreReceive values (300, 400, 7)",
                "insert into Z_HXSeparate values (30, 3, 0, 200, 100, 1, 11)",
                "insert into Z_HXSeparate values (50, 3, 1, 200, 100, 1, 11)",
                "insert into Z_HXSeparate values (20, 4, 0, 100, 0, 1, 11)");
            BasePhoneInterface phone = PhoneEditions.Edition("CMBNETV135");

            DataTable dt = phone.GetBTypeAPTotalReport("pa_aptotal", "", "100", 1, "", "admin", "9");

            Assert.Equal(new[] { "300 100 15", "100 200 110" },
                dt.Rows.Cast<DataRow>().Select(r => r["BTypeID"] + " " + r["ATypeID"] + " " + Convert.ToDecimal(r["oughtPrice"]).ToString("0.##")));
        }

        [Fact]
        public void CMBNETV135GetBTypeAPTotalReportCountsForAUserOnlyTheCustomersTheUserSees()
        {
            TestDb.RightsTables("pa_aptotal_user");
            TestDb.Run("pa_aptotal_user",
                "create table T_PreReceive (BTypeID int, ATypeID int, UsedCredit decimal(18,2))",
                "create table Z_HXSeparate (UsedCredit decimal(18,2), [Type] int, CancelID int, ATypeID int, BTypeID int, Sort int, BillTypeID int)",
                "create table t_sheetpolicy (BTypeID int, BillTypeID int, ihadsee int, menu_code nvarchar(10), userid int)",
                "insert into t_sheetpolicy values (200, null, 1, '2012', 7)",
                "insert into t_sheetpolicy values (null, 11, 1, '2033', 7)",
                "insert into t_sheetpolicy values (500, null, 1, '2012', 8)",
                "insert into t_sheetpolicy values (600, null, 0, '2012', 7)",
                "insert into T_PreReceive values (100, 200, 100)",
                "insert into Z_HXSeparate values (30, 3, 0, 200, 100, 1, 11)",
                "insert into Z_HXSeparate values (40, 3, 0, 500, 100, 1, 11)",
                "insert into Z_HXSeparate values (50, 3, 0, 600, 100, 1, 11)");
            BasePhoneInterface phone = PhoneEditions.Edition("CMBNETV135");

            DataTable dt = phone.GetBTypeAPTotalReport("pa_aptotal_user", "", "100", 1, "", "7", "9");

            Assert.Equal(130m, Convert.ToDecimal(Assert.Single(dt.Rows.Cast<DataRow>())["oughtPrice"]));
        }

        [Fact]
        public void CMBNETV135GetBTypeAPTotalReportRefusesACustomerThatIsNoNumber()
        {
            TestDb.RightsTables("pa_aptotal_bad");
            BasePhoneInterface phone = PhoneEditions.Edition("CMBNETV135");

            Assert.Throws<FormatException>(() => phone.GetBTypeAPTotalReport("pa_aptotal_bad", "", "100 or 1=1", 1, "", "admin", "9"));
        }

        // P20 expenses
        [Fact]
        public void GetATypeTotalDetailListListsTheSalesOfTheAccountsTheUserMaySee()
        {
            TestDb.RightsTables("pa_atype");
            TestDb.Run("pa_atype",
                "create table t_Ck_Sale (HappenDate datetime, qty int, STypeID int, ATypeID int, [Total] decimal(18,2), Money decimal(18,2), VchCode nvarchar(10), PTypeID int, KTypeID int)",
                "create table t_Ic_HisPrice (PTypeID int, KTypeID int, HisPurPrice decimal(18,2))",
                "create table t_Base_Product (TypeID int)",
                "create table t_Power_AType (ATypeId int, UserId nvarchar(10))",
                "insert into t_Power_AType values (1, 'U1')",
                "insert into t_Power_AType values (2, 'O''Neil')",
                "insert into t_Ic_HisPrice values (5, 1, 10)",
                "insert into t_Ck_Sale values ('2024-05-06', 2, 1, 1, 30, 40, 'V1', 5, 1)",
                "insert into t_Ck_Sale values ('2024-05-07', 1, 1, 2, 99, 99, 'V2', 5, 1)",
                "insert into t_Ck_Sale values ('2024-06-07', 1, 1, 1, 99, 99, 'V3', 5, 1)");
            BasePhoneInterface phone = PhoneEditions.Edition("BillAuditPhoneInterface");
            DataTable total = new DataTable();

            DataTable dt = phone.GetATypeTotalDetailList("pa_atype", "2024-05-01", "2024-05-31", "", "1,2", "U1", ref total);

            DataRow row = Assert.Single(dt.Rows.Cast<DataRow>());
            Assert.Equal("V1", row["VchCode"]);
            Assert.Equal(20m, Convert.ToDecimal(row["PurPrice"]));
            Assert.Equal(15m, Convert.ToDecimal(row["CashPrice"]));
            Assert.Equal(20m, Convert.ToDecimal(row["RetailPrice"]));
            // A user id with an apostrophe sees the accounts of its own rights.
            dt = phone.GetATypeTotalDetailList("pa_atype", "2024-05-01", "2024-05-31", "", "1,2", "O'Neil", ref total);
            Assert.Equal("V2", Assert.Single(dt.Rows.Cast<DataRow>())["VchCode"]);
        }

        [Fact]
        public void GetCostReportTakesAUserWhoseIdHasAnApostrophe()
        {
            TestDb.RightsTables("pa_cost_quote");
            TestDb.Run("pa_cost_quote",
                "create table t_Ck_Sale (HappenDate datetime, KTypeID int, ATypeID int, ETypeID int, [Total] decimal(18,2), Rebate decimal(18,2), CostTax decimal(18,2), VchCode nvarchar(10))",
                "create table t_Power_AType (ATypeId int, UserId nvarchar(10))",
                "insert into t_Power_AType values (1, 'O''Neil')",
                "insert into t_Ck_Sale values ('2024-05-06', 2, 1, 3, 50, 5, 5, 'V1')",
                "insert into t_Ck_Sale values ('2024-05-06', 2, 2, 3, 99, 0, 0, 'V2')");
            BasePhoneInterface phone = PhoneEditions.Edition("BillAuditPhoneInterface");

            DataTable dt = phone.GetCostReport("pa_cost_quote", "", "2024-05-01", "2024-05-31", "", "", "O'Neil", "");

            Assert.Equal(40m, Convert.ToDecimal(Assert.Single(dt.Rows.Cast<DataRow>())["LSCash"]));
        }

        // P21 purchasing
        [Fact]
        public void GetProcurementSupplierStatSumsTheCheckedPurchaseBills()
        {
            TestDb.RightsTables("pa_procure");
            TestDb.Run("pa_procure",
                "create table ucBill (nBillID int, nCustomer nvarchar(10), BillIndexType int, BillDate nvarchar(10), BillSortCode nvarchar(10), BillCode nvarchar(10), BillExplain nvarchar(20), IntendDate nvarchar(10), BillCheck nvarchar(2), KTypeID nvarchar(10), PTypeID nvarchar(10), ETypeID nvarchar(10), DTypeID nvarchar(10), BTypeID nvarchar(10), Empid nvarchar(10))",
                "create table ucBillBody (nBillID int, UNP decimal(18,2), COUNTQTY decimal(18,2))",
                "create table uBillSort (nTypeID int, bReceipt int)",
                "insert into uBillSort values (34, 0)",
                "insert into uBillSort values (35, 1)",
                "insert into ucBill (nBillID, nCustomer, BillIndexType, BillDate, BillCode, BillCheck) values (1, 'C1', 34, '2024-05-06', 'CG-1', 'Y')",
                "insert into ucBill (nBillID, nCustomer, BillIndexType, BillDate, BillCode, BillCheck) values (2, 'C1', 34, '2024-05-06', 'CG-2', 'S')",
                "insert into ucBill (nBillID, nCustomer, BillIndexType, BillDate, BillCode, BillCheck) values (3, 'C1', 35, '2024-05-06', 'CG-3', 'Y')",
                "insert into ucBillBody values (1, 5, 3)",
                "insert into ucBillBody values (1, 2, 10)",
                "insert into ucBillBody values (2, 1, 1)",
                "insert into ucBillBody values (3, 1, 1)");
            BasePhoneInterface phone = PhoneEditions.Edition("BillAuditPhoneInterface");

            DataTable dt = phone.GetProcurementSupplierStat("pa_procure", "", "2024-05-01", "2024-05-31", "", "", "", "", "", 0, "admin");

            DataRow row = Assert.Single(dt.Rows.Cast<DataRow>());
            Assert.Equal("CG-1", row["BillCode"]);
            Assert.Equal("√ 审核通过", row["BillCheck"]);
            Assert.Equal(7m, Convert.ToDecimal(row["G1"]));
            Assert.Equal(35m, Convert.ToDecimal(row["G2"]));
        }

        // P25 photos
        [Fact]
        public void GetPhotoListTakesACustomerWhoseIdIsACode()
        {
            TestDb.Run("pa_photo_list",
                "create table t_attach (SourceID nvarchar(10), sourceurl nvarchar(20), commonname nvarchar(10), uploaddate nvarchar(10), uploadtime nvarchar(10), datetimeid nvarchar(10), url nvarchar(20), uploadname nvarchar(10), uploadnamef nvarchar(10), note nvarchar(10), uploadurl nvarchar(20), UpDateTime nvarchar(10), imagetype int, SourceName nvarchar(20), tagname nvarchar(20))",
                "create table t_signAttach (beiZhu nvarchar(10), id nvarchar(10))",
                "create table t_signAttachSign (signid nvarchar(10))",
                "create table pos_container (BillNumber nvarchar(10), TFID int, userid int, status int)",
                "create table t_TranAccepted (FID int, btypeid nvarchar(10))",
                "create table humanresource (id int, Name nvarchar(10))",
                "insert into humanresource values (7, N'张三')",
                "insert into pos_container values ('S1', 1, 7, 1)",
                "insert into pos_container values ('S2', 2, 7, 1)",
                "insert into pos_container values ('S3', 3, 7, 1)",
                "insert into t_TranAccepted values (1, 'B1')",
                "insert into t_TranAccepted values (2, 'B2')",
                "insert into t_TranAccepted values (3, 'B3')",
                "insert into t_attach (SourceID, url, UpDateTime, imagetype, SourceName, tagname) values ('S1', '/1.jpg', '2024-05-06', 1, 'pos_container', 'hinttypeid')",
                "insert into t_attach (SourceID, url, UpDateTime, imagetype, SourceName, tagname) values ('S2', '/2.jpg', '2024-05-06', 1, 'pos_container', 'hinttypeid')",
                "insert into t_attach (SourceID, url, UpDateTime, imagetype, SourceName, tagname) values ('S3', '/3.jpg', '2024-05-06', 1, 'pos_container', 'hinttypeid')");
            BasePhoneInterface phone = PhoneEditions.Edition("BillAuditPhoneInterface");

            DataTable dt = phone.GetPhotoList("pa_photo_list", "", "", "1,2", "7", "B2", "");

            Assert.Equal(new[] { "/2.jpg" }, TestDb.Column(dt, "url"));
        }

        // P28 production bills
        [Fact]
        public void GetProductionBillListListsTheTasksInTheDates()
        {
            TestDb.Run("pa_prod",
                "create table Task (BillCode nvarchar(10), BillDate nvarchar(10), Type nvarchar(10), TNumber nvarchar(10), EmployeeID int, ScanBar nvarchar(10), WTypeID nvarchar(10), PTypeID nvarchar(10), Comment nvarchar(20), ST int)",
                "create table System_Employee (EmployeeID int, EmployeeName nvarchar(10))",
                "insert into System_Employee values (1, N'王工')",
                "insert into Task values ('T-1', '2024-05-06', N'裁剪', 'N1', 1, 'S1', 'W1', 'P1', '', 0)",
                "insert into Task values ('T-2', '2024-05-07', N'缝制', 'N2', 1, 'S2', 'W2', 'P1', '', 0)",
                "insert into Task values ('T-3', '2024-06-01', N'裁剪', 'N3', 1, 'S3', 'W1', 'P1', '', 0)");
            BasePhoneInterface phone = PhoneEditions.Edition("ProductionPhoneInterface");

            DataTable dt = phone.GetProductionBillList("pa_prod", "1", "2024-05-01", "2024-05-31", "", "W1", "", "", "");

            DataRow row = Assert.Single(dt.Rows.Cast<DataRow>());
            Assert.Equal("T-1", row["BillCode"]);
            Assert.Equal("王工", row["TaskEmployeeName"]);
        }
    }

    /// <summary>
    /// Rules that live in the root BasePhoneInterface, through an edition the factory makes.
    /// </summary>
    [Collection("Database")]
    public class PhoneRootRules
    {
        [Fact]
        public void GetDistanceGivesMetresAlongTheEarth()
        {
            Assert.Equal(111319.5, BasePhoneInterface.GetDistance(39, 116, 40, 116), 1);
            Assert.Equal(0d, BasePhoneInterface.GetDistance(39, 116, 39, 116));
        }

        [Fact]
        public void GetDstanceAddsTheWayFromTodaysLastSignIn()
        {
            TestDb.Run("pa_dstance",
                "create table Belrator_Signing (EmployeeID nvarchar(10), time datetime, longitude nvarchar(20), latitude nvarchar(20), distance nvarchar(20), distancrsum nvarchar(20))",
                "insert into Belrator_Signing values ('E1', '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "', '116', '39', '0', '100')");
            BasePhoneInterface phone = PhoneEditions.Edition("SqlPhoneInterface");
            Model.Belrator_Signing model = new Model.Belrator_Signing { EmployeeID = "E1", Time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), longitude = "116", latitude = "40" };

            string[] distance = phone.GetDstance("pa_dstance", model);

            Assert.Equal(111319.5, double.Parse(distance[0]), 1);
            Assert.Equal(111419.5, double.Parse(distance[1]), 1);
        }

        [Fact]
        public void GetDstanceIsNothingBeforeTheFirstSignInOfTheDay()
        {
            TestDb.Run("pa_dstance0",
                "create table Belrator_Signing (EmployeeID nvarchar(10), time datetime, longitude nvarchar(20), latitude nvarchar(20), distance nvarchar(20), distancrsum nvarchar(20))",
                "insert into Belrator_Signing values ('E1', '2020-01-01', '116', '39', '0', '100')");
            BasePhoneInterface phone = PhoneEditions.Edition("SqlPhoneInterface");
            Model.Belrator_Signing model = new Model.Belrator_Signing { EmployeeID = "E1", Time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), longitude = "116", latitude = "40" };

            Assert.Equal(new[] { "0", "0" }, phone.GetDstance("pa_dstance0", model));
        }

        [Fact]
        public void GetUserPowerReadsTheCountsOfTheUsersOpenBills()
        {
            TestDb.RightsTables("pa_power");
            TestDb.Run("pa_power",
                "insert into Belrator_Bill values (300, 0, 'U1')",
                "insert into Belrator_Bill values (300, 0, 'U1')",
                "insert into Belrator_Bill values (300, 1, 'U1')",
                "insert into Belrator_Bill values (201, 0, 'U1')",
                "insert into Belrator_Bill values (200, 0, 'U2')",
                "insert into Belrator_OpenBill values (300, 0, '2024-01-01 10:00:00', 'U2', 'U1')",
                "insert into Belrator_OpenBill values (300, 0, '1900-01-01 00:00:00', 'U1', '')");
            BasePhoneInterface phone = PhoneEditions.Edition("SqlPhoneInterface");
            string p = "", b = "", k = "", a = "", s = "", e = "";

            phone.getUserPower("pa_power", "U1", ref p, ref b, ref k, ref a, ref s, ref e);

            Assert.Equal("2 1 1 0 1 0", string.Join(" ", p, b, k, a, s, e));
        }

        [Fact]
        public void ZtUniqueAnswersNothingWhenTheServerLacksTheDateFunction()
        {
            BasePhoneInterface phone = PhoneEditions.Edition("SqlPhoneInterface");

            Assert.Equal("", phone.ZtUnique("pa_ztunique"));
        }

        [Fact]
        public void UpdateCustomerifexistsLooksTheCustomerUpInTheHandbook()
        {
            TestDb.Run("pa_handbook",
                "create table t_b_businesshandbook (id int, TypeId nvarchar(10))",
                "insert into t_b_businesshandbook values (1, 'B1')");
            BasePhoneInterface phone = PhoneEditions.Edition("SqlPhoneInterface");

            Assert.True(phone.UpdateCustomerifexists("pa_handbook", "B1"));
            Assert.False(phone.UpdateCustomerifexists("pa_handbook", "B2"));
        }

        // Each branch of the images sent stores every value in its own column.
        [Theory]
        [InlineData("pa_custupd0", "", "", "")]
        [InlineData("pa_custupd1", "a.jpg", "", "")]
        [InlineData("pa_custupd2", "a.jpg", "b.jpg", "")]
        [InlineData("pa_custupd3", "a.jpg", "b.jpg", "c.jpg")]
        [InlineData("pa_custupd4", "a.jpg", "", "c.jpg")]
        [InlineData("pa_custupd5", "", "b.jpg", "")]
        [InlineData("pa_custupd6", "", "", "c.jpg")]
        public void UpdateCustomerupdateStoresTheChangeByTheImagesSent(string db, string image1, string image2, string image3)
        {
            TestDb.Run(db,
                "create table S_CustomerUpdate (CustomerName nvarchar(50), CustomerPhone nvarchar(50), Contacts nvarchar(50), Telephone nvarchar(50), Longitude nvarchar(50), Latitude nvarchar(50), Distance nvarchar(50), LineID nvarchar(50), OldAddress nvarchar(50), NewAddress nvarchar(50), ETypeID nvarchar(50), UpdateReason nvarchar(50), AddDate nvarchar(50), Image1 nvarchar(50), Image2 nvarchar(50), Image3 nvarchar(50), Pricetype nvarchar(50), BTypeID nvarchar(50))");
            BasePhoneInterface phone = PhoneEditions.Edition("SqlPhoneInterface");

            Assert.True(phone.UpdateCustomerupdate(db, "B1", "E1", "old", "new", "moved", "联系人", "139", image1, image2, image3, "116", "39", "5", "L1", "门店", "010", "2"));

            DataRow row = Assert.Single(TestDb.Rows(db, "select * from S_CustomerUpdate").Rows.Cast<DataRow>());
            Assert.Equal(new object[] { "门店", "010", "联系人", "139", "116", "39", "5", "L1", "old", "new", "E1", "moved", DateTime.Now.ToString("yyyy-MM-dd"), image1, image2, image3, "2", "B1" }, row.ItemArray);
        }
    }
}
