using System;
using System.Data;
using System.Linq;
using DBUtility.WEBEditionName;
using Xunit;

namespace DBUtility.Tests
{
    /// <summary>
    /// CustomerDataProvider, WebEditionRepository and the classes built on it (BillRecordSyncer,
    /// PromotionImporter …) as the web start joins them: WEBEditionNameManger → the edition →
    /// DbHelperSQL → the SQL Server stand-in.
    /// </summary>
    internal static class WebCustomerDataEditions
    {
        public static BaseWEBEditionName Edition(string name)
        {
            return WEBEditionNameManger.getPhoneInterfaceVersion(name);
        }
    }

    [Collection("Database")]
    public class CustomerDataProviderCustomerJobs
    {
        [Fact]
        public void GetcustomerSelectPagesTheLiveCustomersOfTheParentAndCountsThem()
        {
            string db = "wd_customerselect";
            TestDb.Run(db,
                "create table Erp_BaseType_Btype (TYPEID nvarchar(20), BTypeName nvarchar(50), BTypeID nvarchar(20), biztype int, btype_parid nvarchar(20), recordstate int, BTypeState int, ApplyMallState int)",
                "create table Erp_BaseType_Btype_Parent (TYPEID nvarchar(20), btype_par_value nvarchar(50), PartypeID nvarchar(20))",
                "insert into Erp_BaseType_Btype (TYPEID, BTypeName, BTypeID, btype_parid, recordstate, ApplyMallState) values ('t1', N'甲', 'B02', '01', 0, 1)",
                "insert into Erp_BaseType_Btype values ('t2', N'乙', 'B01', 1, '01', 0, 1, 0)",
                "insert into Erp_BaseType_Btype values ('t3', N'丙', 'B03', 1, '02', 0, 1, 0)",
                "insert into Erp_BaseType_Btype values ('t4', N'丁', 'B04', 1, '01', 1, 1, 0)",
                "insert into Erp_BaseType_Btype_Parent values ('01', N'批发', 'P1')");
            BaseWEBEditionName edition = WebCustomerDataEditions.Edition("CustomerDataProvider");

            DataTable page = edition.GetcustomerSelect("", "", 10, 0, "01", db);

            Assert.Equal(new[] { "B01", "B02" }, TestDb.Column(page, "BTypeID"));
            Assert.Equal(new[] { "批发", "批发" }, TestDb.Column(page, "btype_par_value"));
            Assert.Equal("0", page.Rows[1]["BTypeState"].ToString());
            Assert.Equal(new[] { "B02" }, TestDb.Column(edition.GetcustomerSelect("", "", 1, 1, "01", db), "BTypeID"));
            Assert.Equal(2, edition.GetcustomerSelect("", "", "01", db));
            Assert.Equal(3, edition.GetcustomerSelect("", "", "", db));
        }

        [Fact]
        public void PLImportEmploeeReadsOnlyTheChosenEmployees()
        {
            string db = "wd_plimportemploee";
            TestDb.Run(db,
                "create table BType (BTypeId int, FullName nvarchar(20), ctypeid int)",
                "create table BTypeTel (BTypeId int, phonehm nvarchar(20))",
                "insert into BType values (5, N'张三', 146)");
            string fullName = "";

            Assert.Equal(0, WebCustomerDataEditions.Edition("CustomerDataProvider").PLImportEmploee(db, ref fullName, "7,x"));
        }

        [Fact]
        public void GetSimpleCallPlanningListJoinsTheLinesOfThePlan()
        {
            string db = "wd_simplecallplanning";
            TestDb.Run(db,
                "create table CALLPLANNING (ID int, BILLID nvarchar(20), ETYPEID nvarchar(20))",
                "create table STCT (ETYPEID nvarchar(20), ENAME nvarchar(20))",
                "create table CALLPLANNINGLINE (BILLID nvarchar(20), CUSTOMERID nvarchar(20))",
                "create table CUSTOMERS (CUSTOMERID nvarchar(20), ADDRESS nvarchar(20))",
                "insert into CALLPLANNING values (1, 'b1', 'e1')",
                "insert into STCT values ('e1', N'张三')",
                "insert into CALLPLANNINGLINE values ('b1', 'k1')",
                "insert into CUSTOMERS values ('k1', N'东街')");

            DataTable plan = WebCustomerDataEditions.Edition("CustomerDataProvider").GetSimpleCallPlanningList("", "", "", "k1", db);

            Assert.Equal(new[] { "张三" }, TestDb.Column(plan, "stct_ENAME"));
        }

        [Fact]
        public void GetPhotosByIdMatchesPartOfTheTypeNameAndAnEmptyNameMatchesAll()
        {
            string db = "wd_photosbyid";
            TestDb.Run(db,
                "create table RALMEVEL_ApplicationsWarehouse (OID int, BillId nvarchar(20), LmName nvarchar(20), AppellationImg nvarchar(20), AppellationHeight nvarchar(20), deleted int)",
                "insert into RALMEVEL_ApplicationsWarehouse (OID, BillId, LmName) values (1, 'b1', N'门头照')",
                "insert into RALMEVEL_ApplicationsWarehouse (OID, BillId, LmName) values (2, 'b1', N'陈列照')");
            BaseWEBEditionName edition = WebCustomerDataEditions.Edition("CustomerDataProvider");

            Assert.Equal(new[] { "1" }, TestDb.Column(edition.GetPhotosById("b1", "门头", db), "OID"));
            Assert.Equal(2, edition.GetPhotosById("b1", "", db).Rows.Count);
        }

        [Fact]
        public void CreatePromoBtypeKeepsTheExistingTablesAndGetNoClientAddsTheNoCustomerRow()
        {
            string db = "wd_promobtype";
            TestDb.Run(db,
                "create table ic_promotion_btype (code nvarchar(50), name nvarchar(50), ParentID nvarchar(36), isFilter int, btypeid nvarchar(36))",
                "insert into ic_promotion_btype (code, ParentID) values ('K1', 'p0')");
            CustomerDataProvider edition = (CustomerDataProvider)WebCustomerDataEditions.Edition("CustomerDataProvider");

            Assert.True(edition.CreatePromoBtype(db));
            Assert.True(edition.GetNoClient("全部,0", "p1", db));
            DataTable rows = TestDb.Rows(db, "select ParentID, name, isFilter from ic_promotion_btype order by ParentID");
            Assert.Equal(new[] { "p0", "p1" }, TestDb.Column(rows, "ParentID"));
            Assert.Equal("无客户家数", rows.Rows[1]["name"]);
            Assert.Equal("-1", rows.Rows[1]["isFilter"].ToString());
        }

        [Fact]
        public void SavePromoRuleListCountsTheLockDownAndInsertPtypeWritesBrandAndShopInTheirColumns()
        {
            string db = "wd_promorule";
            TestDb.Run(db,
                "create table qn_promoRule_list (billNumberId nvarchar(20), lockStatus int, modifyDate nvarchar(40))",
                "insert into qn_promoRule_list (billNumberId, lockStatus) values ('r1', 3)",
                "create table qn_waysOfGiving_Use (sWaysOfGivingID nvarchar(20), sPromoId nvarchar(20), sRemark nvarchar(20))",
                "insert into qn_waysOfGiving_Use values ('w1', 'g1', 'x')",
                "create table qn_promo (sWOGID nvarchar(20), sBornBrandID nvarchar(20), sBornShopID nvarchar(20))",
                "insert into qn_promo values ('g1', 'BR1', 'SH1')",
                "create table pos_promo_Ptype (billnumberId nvarchar(20), cardDType nvarchar(20), cardMType nvarchar(20), bornBrandId nvarchar(20), bornShopId nvarchar(20), scope nvarchar(20), remark nvarchar(20), modifyDate nvarchar(40))");
            CustomerDataProvider edition = (CustomerDataProvider)WebCustomerDataEditions.Edition("CustomerDataProvider");

            Assert.True(edition.SavePromoRule_list("r1", db));
            Assert.Equal("2", TestDb.Rows(db, "select lockStatus from qn_promoRule_list").Rows[0][0].ToString());

            Assert.Equal(1, edition.InsertPtype("w1", db));
            DataTable ptype = TestDb.Rows(db, "select cardMType, bornBrandId, bornShopId, scope from pos_promo_Ptype");
            Assert.Equal(new object[] { "", "BR1", "SH1", "g1" }, ptype.Rows[0].ItemArray);
        }

        [Fact]
        public void CustomerCheckMarksTheChangeCheckedAndTheCheckedFilterListsIt()
        {
            string db = "wd_customercheck";
            TestDb.Run(db,
                "create table Erp_BaseType_Btype (TYPEID nvarchar(20), BTypeName nvarchar(50), Code nvarchar(20), BTypeID nvarchar(20))",
                "create table Erp_BaseType_Btype_Modify (ChangeID nvarchar(20), TypeID nvarchar(20), BTypeName nvarchar(50), PersonName nvarchar(20), PersonTel nvarchar(20), PersonPhone nvarchar(20), PersonAdress nvarchar(50), LinkCreditUrl nvarchar(50), LinkAuthUrl nvarchar(50), LinkAreaUrl nvarchar(50), CheckAdvise nvarchar(50), UploadLoginId nvarchar(20), UploadDate datetime, CheckPeopleId nvarchar(20), CheckTime datetime, ConfirmTime datetime)",
                "insert into Erp_BaseType_Btype values ('t1', N'老店', 'C1', 'B1')",
                "insert into Erp_BaseType_Btype_Modify (ChangeID, TypeID, BTypeName, UploadLoginId, UploadDate) values ('c1', 't1', N'新店', 'u1', '2024-05-01')",
                "insert into Erp_BaseType_Btype_Modify (ChangeID, TypeID, BTypeName, UploadLoginId, UploadDate) values ('c2', 't1', N'新店二', 'u2', '2024-05-02')");
            BaseWEBEditionName edition = WebCustomerDataEditions.Edition("CustomerDataProvider");

            Assert.True(edition.CustomerCheck("c1", "boss", db));
            Assert.False(edition.CustomerCheck("nope", "boss", db));

            DataTable check = edition.GetModifyCustomerList("", "1", "", "", "", "", "", db);
            Assert.Equal(new[] { "c1" }, TestDb.Column(check, "ChangeID"));
            Assert.Equal("boss", check.Rows[0]["CheckPeopleId"]);
            Assert.Equal("老店", check.Rows[0]["BTypeName"]);
            Assert.Equal("新店", check.Rows[0]["mBTypeName"]);
            Assert.Equal(new[] { "c2" }, TestDb.Column(edition.GetModifyCustomerList("", "0", "", "", "", "", "", db), "ChangeID"));
            Assert.Equal(new[] { "c2" }, TestDb.Column(edition.GetModifyCustomerList("u2", "", "", "2024-05-02", "", "t1", "", db), "ChangeID"));
        }

        [Fact]
        public void GetCusByLodeNumbersTheRouteOnceAndUpOrDownSwapsTwoStops()
        {
            string db = "wd_cusbylode";
            TestDb.Run(db,
                "create table CUSTOMERS (CUSTOMERID nvarchar(20), LOGINID nvarchar(20), NUM int, OUTTIME nvarchar(20))",
                "insert into CUSTOMERS (CUSTOMERID, LOGINID) values ('k1', 'u1')",
                "insert into CUSTOMERS (CUSTOMERID, LOGINID) values ('k2', 'u1')",
                "insert into CUSTOMERS (CUSTOMERID, LOGINID) values ('k3', 'u2')",
                "create table CALLPLANNINGLINE (BILLID nvarchar(20), CUSTOMERID nvarchar(20), NUM int)",
                "insert into CALLPLANNINGLINE values ('b1', 'k1', 1)",
                "insert into CALLPLANNINGLINE values ('b1', 'k2', 2)");
            BaseWEBEditionName edition = WebCustomerDataEditions.Edition("CustomerDataProvider");

            DataTable route = edition.GetCusByLode("'u1'", db);

            Assert.Equal(new[] { "k1", "k2" }, TestDb.Column(route, "CUSTOMERID"));
            Assert.Equal(new[] { "1", "2" }, TestDb.Column(route, "NUM"));
            Assert.Equal(new[] { "0", "0" }, TestDb.Column(route, "qd"));

            Assert.Equal(2, edition.UpOrDown("b1", 2, "k2", "k1", "UP", db));
            DataTable line = TestDb.Rows(db, "select CUSTOMERID from CALLPLANNINGLINE order by NUM");
            Assert.Equal(new[] { "k2", "k1" }, TestDb.Column(line, "CUSTOMERID"));
        }

        [Fact]
        public void DealersNoticesListFindsTheNoticesByTitleAloneAndCountsThem()
        {
            string db = "wd_noticesbytitle";
            TestDb.Run(db,
                "create table Dealers_Notice (NoticeID nvarchar(20), NoticeBeginDate nvarchar(20), NoticeTitle nvarchar(50))",
                "insert into Dealers_Notice values ('n1', '2024-06-01', N'新品上市')",
                "insert into Dealers_Notice values ('n2', '2024-06-02', N'放假')");
            int count = 0;

            DataTable list = WebCustomerDataEditions.Edition("CustomerDataProvider").DealersNoticesList(1, 10, ref count, "", "", "新品", db);

            Assert.Equal(1, count);
            Assert.Equal(new[] { "n1" }, TestDb.Column(list, "NoticeID"));
        }

        [Fact]
        public void GetCustomersInfoCountsAndPagesTheCustomersOfTheTypeAndLevelFromTheFirstRow()
        {
            string db = "wd_customersinfo";
            TestDb.Run(db,
                "create table ClientInfo (ID nvarchar(20), pid nvarchar(20), name nvarchar(20), phone1 nvarchar(20), address1 nvarchar(20), creator nvarchar(20), modifiedtime nvarchar(20), isover int, areainfo nvarchar(20), UnitInfo nvarchar(20), ztidend int, rowid int, CBILLTYPEID nvarchar(20))",
                "insert into ClientInfo (ID, name, ztidend, CBILLTYPEID) values ('k1', 'a', 7, 'L1')",
                "insert into ClientInfo (ID, name, ztidend, CBILLTYPEID) values ('k2', 'b', 7, 'L2')",
                "insert into ClientInfo (ID, name, ztidend, CBILLTYPEID) values ('k3', 'c', 8, 'L1')");
            BaseWEBEditionName edition = WebCustomerDataEditions.Edition("CustomerDataProvider");
            int count = 0;

            Assert.Equal(new[] { "k2", "k1" }, TestDb.Column(edition.GetCustomersInfo(0, 10, ref count, "7", "", db), "ID"));
            Assert.Equal(2, count);
            Assert.Equal(new[] { "k1" }, TestDb.Column(edition.GetCustomersInfo(0, 10, ref count, "7", "L1", db), "ID"));
            Assert.Equal(1, count);
        }

        [Fact]
        public void GetCommoditiesInfoListsTheItemsOfTheParentTypeAndCondition()
        {
            string db = "wd_commoditiesinfo";
            TestDb.Run(db,
                "create table Inventories (rowid int, ID nvarchar(20), pid nvarchar(20), name nvarchar(20), creator nvarchar(20), status int, mainclsarea nvarchar(20), price decimal(18,2), isover int, ztidend int, fstatus nvarchar(10))",
                "insert into Inventories (ID, pid, ztidend, fstatus) values ('g1', 'p1', 7, '1')",
                "insert into Inventories (ID, pid, ztidend, fstatus) values ('g2', 'p1', 7, '2')",
                "insert into Inventories (ID, pid, ztidend, fstatus) values ('g3', 'p2', 7, '1')");
            int count = 0;

            DataTable rows = WebCustomerDataEditions.Edition("CustomerDataProvider").GetCommoditiesInfo(0, 10, ref count, "p1", "7", "1", "", db);

            Assert.Equal(1, count);
            Assert.Equal(new[] { "g1" }, TestDb.Column(rows, "ID"));
        }

        [Fact]
        public void SaveStockStandardUpdatesTheLimitsOfAnItemAlreadySaved()
        {
            string db = "wd_stockstandard";
            TestDb.Run(db, "create table Inventories (ID nvarchar(20), FMaxInvAmount nvarchar(20), FMinInvAmount nvarchar(20))");
            BaseWEBEditionName edition = WebCustomerDataEditions.Edition("CustomerDataProvider");

            edition.SaveStockStandard("10", "2", "5", db);
            Assert.Equal(1, edition.SaveStockStandard("20", "4", "5", db));

            DataTable rows = TestDb.Rows(db, "select FMaxInvAmount, FMinInvAmount from Inventories where ID = '5'");
            Assert.Equal(new[] { "20" }, TestDb.Column(rows, "FMaxInvAmount"));
            Assert.Equal(new[] { "4" }, TestDb.Column(rows, "FMinInvAmount"));
        }
    }

    [Collection("Database")]
    public class BillRecordSyncerJobs
    {
        private const string Tables =
            "create table commbillinfotype (typeid nvarchar(20), isuse int, MainTableName nvarchar(50), StorageMainBillCode nvarchar(50), FirstColumn nvarchar(50), SourceTableName nvarchar(50), SourceBillCode nvarchar(50), BillTableName nvarchar(50), DetailTableName nvarchar(50), DetailBillCode nvarchar(50), BillTypeName nvarchar(50), CheckState nvarchar(20), datachangedate nvarchar(20), memo nvarchar(50), check8 nvarchar(20))";

        [Fact]
        public void PLTJDataCopiesTheSourceBillsAndRecordsTheBillType()
        {
            string db = "wd_pltjdata";
            DbHelperSQL helper = TestDb.Run(db, Tables,
                "create table billtypeinfo (typeid nvarchar(20), MainTableName nvarchar(50), DetailTableName nvarchar(50), StorageMainBillCode nvarchar(50), isuse int, remark8 nvarchar(10))",
                "create table SrcBill (code nvarchar(20), billdate datetime, typeid nvarchar(20), isuse int)",
                "create table DstBill (billcode nvarchar(20), userid nvarchar(20), billdate datetime, inputper int, memo nvarchar(50))",
                "insert into commbillinfotype (typeid, isuse, MainTableName, StorageMainBillCode, FirstColumn, SourceTableName, SourceBillCode, BillTableName, DetailTableName, DetailBillCode, BillTypeName, CheckState) values ('11', 1, 'DstBill', 'billcode', 'code', 'SrcBill', 'code', 'SaleBill', 'SaleBillDetail', 'dcode', N'销售单', 'ok')",
                "insert into SrcBill values ('S1', '2024-01-02', '11', 1)",
                "insert into SrcBill values ('', '2024-01-03', '11', 1)",
                "insert into SrcBill values ('S3', '2024-01-04', '12', 1)");
            BaseWEBEditionName syncer = WebCustomerDataEditions.Edition("BillRecordSyncer");

            Assert.True(syncer.PLTJData("11", db));

            DataTable copied = helper.Query("select billcode, userid, inputper, memo from DstBill").Tables[0];
            Assert.Equal(new[] { "S1" }, TestDb.Column(copied, "billcode"));
            Assert.Equal("000000", copied.Rows[0]["userid"]);
            Assert.Equal("审核期初数据", copied.Rows[0]["memo"]);
            DataTable type = helper.Query("select memo, check8, datachangedate from commbillinfotype").Tables[0];
            Assert.Equal("销售单", type.Rows[0]["memo"]);
            Assert.Equal("ok", type.Rows[0]["check8"]);
            Assert.Equal(DateTime.Now.ToString("yyyy-MM-dd"), type.Rows[0]["datachangedate"]);
            DataTable info = helper.Query("select typeid, DetailTableName, MainTableName from billtypeinfo").Tables[0];
            Assert.Equal(new[] { "11|SaleBillDetail|SaleBill" }, info.Rows.Cast<DataRow>().Select(r => r[0] + "|" + r[1] + "|" + r[2]).ToArray());
        }

        [Fact]
        public void PLTJDataUpdatesAKnownBillTypeAndIsFalseForAnUnusedType()
        {
            string db = "wd_pltjdata_known";
            DbHelperSQL helper = TestDb.Run(db, Tables,
                "create table billtypeinfo (typeid nvarchar(20), MainTableName nvarchar(50), DetailTableName nvarchar(50), StorageMainBillCode nvarchar(50), isuse int, remark8 nvarchar(10))",
                "create table SrcBill (code nvarchar(20), billdate datetime, typeid nvarchar(20), isuse int)",
                "create table DstBill (billcode nvarchar(20), userid nvarchar(20), billdate datetime, inputper int, memo nvarchar(50))",
                "insert into commbillinfotype (typeid, isuse, MainTableName, StorageMainBillCode, FirstColumn, SourceTableName, SourceBillCode, BillTableName, DetailTableName, DetailBillCode, BillTypeName, CheckState) values ('11', 1, 'DstBill', 'billcode', 'code', 'SrcBill', 'code', 'SaleBill', 'NewDetail', 'dcode', N'销售单', 'ok')",
                "insert into commbillinfotype (typeid, isuse) values ('12', 0)",
                "insert into billtypeinfo (typeid, MainTableName, DetailTableName, StorageMainBillCode, isuse) values ('11', 'SaleBill', 'OldDetail', 'x', 1)",
                "insert into SrcBill values ('S1', '2024-01-02', '11', 1)");
            BaseWEBEditionName syncer = WebCustomerDataEditions.Edition("ExtendedBillRecordSyncer");

            Assert.True(syncer.PLTJData("11", db));
            DataTable info = helper.Query("select DetailTableName, StorageMainBillCode from billtypeinfo").Tables[0];
            Assert.Equal(new[] { "NewDetail" }, TestDb.Column(info, "DetailTableName"));
            Assert.Equal("dcode", info.Rows[0]["StorageMainBillCode"]);

            Assert.False(syncer.PLTJData("12", db));
            Assert.False(syncer.PLTJData("11", "wd_pltjdata_missing"));
        }
    }

    [Collection("Database")]
    public class PromotionImporterJobs
    {
        private static DbHelperSQL Erp(string db)
        {
            return TestDb.Run(db,
                "create table ErpOriginalDocumentInfo (berpbillcode nvarchar(20), btypeid nvarchar(20), type nvarchar(10), remark3 nvarchar(10), remark8 nvarchar(10), modelid nvarchar(10))",
                "create table ErpOriginalDocumentDetail (berpbillcode nvarchar(20), rowguid nvarchar(40), ptypeid nvarchar(20), btypeid nvarchar(20), remark2 nvarchar(10), remark8 nvarchar(10))",
                "create table ErpOriginalDocumentMain (berpbillcode nvarchar(20), sequencecode nvarchar(40), billstate nvarchar(10), process nvarchar(10), remark5 nvarchar(10), senddate nvarchar(30))",
                "create table TempCustomerInfo (remark1 nvarchar(40))",
                "create table TempProductInfo (remark1 nvarchar(40))",
                "create table TempChangeProjectInfo (remark1 nvarchar(40))",
                "create table TempChangeEmployeeInfo (remark1 nvarchar(40))",
                "create table PromotionByPeriods (rowguid nvarchar(40), berpbillcode nvarchar(40), userid nvarchar(20), billdate datetime, inputper nvarchar(20), datatransdate nvarchar(40), begindate nvarchar(40), enddate2 nvarchar(40), groupcount nvarchar(10), groupids nvarchar(40), maketype nvarchar(10), makecodes nvarchar(40), makecount nvarchar(10), calc int, isselparamcustomer int)",
                "create table PromotionByGroup (rowguid nvarchar(40), parentguid nvarchar(40), calc nvarchar(40), makecode nvarchar(10), groupname nvarchar(40), pttypeids nvarchar(40), promotiontypeids nvarchar(40), ptypecodes nvarchar(40), started int, isenable int, memo nvarchar(40))",
                "create table TempCalculatePromotionByPeriodsItem (billrowguid nvarchar(40), service_rowguid nvarchar(40), ptypecode nvarchar(20), customercode nvarchar(20), employeecode nvarchar(20), remark3 nvarchar(10), state int, senddate nvarchar(30))",
                "create table TempUpdateSuccessErpOriginalDocument (rowguid nvarchar(40), berpbillcode nvarchar(20), mbtypeid nvarchar(40), billstate nvarchar(10), senddate nvarchar(30))");
        }

        [Fact]
        public void ImportPeriodPromotionDataMakesAPeriodPromotionPerErpDocument()
        {
            string db = "wd_importperiod";
            DbHelperSQL helper = Erp(db);
            TestDb.Run(db,
                "insert into ErpOriginalDocumentInfo (berpbillcode, btypeid, type, remark3) values ('E1', 'C1', '1011', N'进')",
                "insert into ErpOriginalDocumentInfo (berpbillcode, btypeid, type, remark3, remark8) values ('E2', 'C2', '1011', N'进', '1')",
                "insert into ErpOriginalDocumentDetail (berpbillcode, rowguid, ptypeid, btypeid) values ('E1', 'r1', 'P1', 'C1')",
                "insert into ErpOriginalDocumentDetail (berpbillcode, rowguid, ptypeid, btypeid) values ('E1', 'r2', 'P2', 'C1')",
                "insert into ErpOriginalDocumentMain (berpbillcode) values ('E1')",
                "insert into TempCustomerInfo values ('KHDR" + DateTime.Now.ToString("yyyyMMdd") + "00007')");
            BaseWEBEditionName importer = WebCustomerDataEditions.Edition("PromotionImporter");

            Assert.True(importer.ImportPeriodPromotionData("", "", "", "", "boss", db));

            DataTable period = helper.Query("select rowguid, berpbillcode, userid, inputper, maketype, datatransdate, begindate, enddate2, groupcount, groupids, makecodes from PromotionByPeriods").Tables[0];
            Assert.Equal(1, period.Rows.Count);
            string id = period.Rows[0]["rowguid"].ToString();
            Assert.Equal("OS-PRO" + DateTime.Now.ToString("yyyyMMdd") + "00008", period.Rows[0]["berpbillcode"]);
            Assert.Equal(new object[] { DateTime.Now.ToShortDateString().Replace("/", "-"), DateTime.Now.ToString("yyyy-MM-dd"), DateTime.Today.AddYears(1).ToString("yyyy-MM-dd"), "1", "客户自动挂钩", "0" },
                period.Rows[0].ItemArray.Skip(5).ToArray());
            Assert.Equal("C1", period.Rows[0]["userid"]);
            Assert.Equal("boss", period.Rows[0]["inputper"]);
            Assert.Equal(new[] { "客户自动提取促销" }, TestDb.Column(helper.Query("select groupname from PromotionByGroup where parentguid = '" + id + "'").Tables[0], "groupname"));
            DataTable items = helper.Query("select ptypecode, customercode, state from TempCalculatePromotionByPeriodsItem where billrowguid = '" + id + "' order by ptypecode").Tables[0];
            Assert.Equal(new[] { "P1", "P2" }, TestDb.Column(items, "ptypecode"));
            Assert.Equal(new[] { "C1", "C1" }, TestDb.Column(items, "customercode"));
            Assert.Equal(id, helper.GetFirstCell("select sequencecode from ErpOriginalDocumentMain where berpbillcode = 'E1'"));
            Assert.Equal(new[] { "1", "1" }, TestDb.Column(helper.Query("select remark8 from ErpOriginalDocumentDetail").Tables[0], "remark8"));
        }

        [Fact]
        public void ImportPeriodPromotionDataDropsAPromotionWithoutLinesAndIsFalseWithoutDocuments()
        {
            string db = "wd_importperiod_empty";
            DbHelperSQL helper = Erp(db);
            TestDb.Run(db,
                "insert into ErpOriginalDocumentInfo (berpbillcode, btypeid, type, remark3) values ('E1', 'C1', '1011', N'进')",
                "insert into ErpOriginalDocumentInfo (berpbillcode, btypeid, type, remark3) values ('E2', 'C2', '1012', N'退')");
            BaseWEBEditionName importer = WebCustomerDataEditions.Edition("GroupPromotionImporter");

            Assert.True(importer.ImportPeriodPromotionData("", "", "", "1011,0", "boss", db));
            Assert.Equal(0, Convert.ToInt32(helper.GetFirstCell("select count(*) from PromotionByPeriods")));
            Assert.Equal(0, Convert.ToInt32(helper.GetFirstCell("select count(*) from PromotionByGroup")));

            Assert.False(importer.ImportPeriodPromotionData("", "", "", "1099,1", "boss", db));
        }
    }

    [Collection("Database")]
    public class CustomerDataProviderProductAndReportJobs
    {
        [Fact]
        public void GetBranchPagesTheBranchesUnderTheParentAndFindsThemByCode()
        {
            string db = "wd_getbranch";
            TestDb.Run(db,
                "create table f_Branch (fInt int, cCode nvarchar(20), cName nvarchar(50), cPtypeID nvarchar(20))",
                "insert into f_Branch values (2, 'B02', N'东城店', 'p')",
                "insert into f_Branch values (1, 'B01', N'西城店', 'p')",
                "insert into f_Branch values (3, 'B03', N'南城店', 'p')",
                "insert into f_Branch values (4, 'X01', N'别处', 'q')");
            BaseWEBEditionName edition = WebCustomerDataEditions.Edition("WebEditionRepository");

            Assert.Equal(new[] { "B01", "B02" }, TestDb.Column(edition.GetBranch("", "", 2, 0, "p", db), "cCode"));
            Assert.Equal(new[] { "B03" }, TestDb.Column(edition.GetBranch("", "", 2, 2, "p", db), "cCode"));
            Assert.Equal(new[] { "X01" }, TestDb.Column(edition.GetBranch("cCode", "X", 10, 0, "p", db), "cCode"));
        }

        [Fact]
        public void AddPtypeGroupAddsTheGroupAndEditCheckPtypeCodeFindsItsCodeOnAnotherGroup()
        {
            string db = "wd_ptypegroup";
            TestDb.Run(db, "create table Belrator_PtypeGroup (PtypeId int identity(1,1), PTypeCode nvarchar(20), PTypeName nvarchar(50), Sort int, Comment nvarchar(50), UpdateTime datetime)");
            BaseWEBEditionName edition = WebCustomerDataEditions.Edition("CustomerDataProvider");

            Assert.True(edition.AddPtypeGroup("G1", "饮料", "冷柜", db));

            DataTable group = TestDb.Rows(db, "select PtypeId, PTypeCode, PTypeName, Sort, Comment from Belrator_PtypeGroup");
            Assert.Equal("饮料", group.Rows[0]["PTypeName"]);
            Assert.Equal("0", group.Rows[0]["Sort"].ToString());
            string id = group.Rows[0]["PtypeId"].ToString();
            Assert.True(edition.EditCheckPtypeCode("99", "G1", "其他", db));
            Assert.False(edition.EditCheckPtypeCode(id, "G1", "饮料", db));
        }

        [Fact]
        public void GetPtypeGroupSetCountsAndListsTheItemsOfTheGroupByItsCode()
        {
            string db = "g1_ptypegroupset";
            TestDb.Run(db,
                "create table Belrator_PtypeGroup (PtypeId int, PTypeCode nvarchar(20), PTypeName nvarchar(50))",
                "insert into Belrator_PtypeGroup values (1, 'G1', N'饮料')",
                "insert into Belrator_PtypeGroup values (2, 'G2', N'零食')",
                "create table Belrator_PtypeGroupSet (PtypeId int, PtypeCode nvarchar(20), CommodityCode int)",
                "insert into Belrator_PtypeGroupSet values (1, 'G1', 10)",
                "insert into Belrator_PtypeGroupSet values (1, 'G1', 11)",
                "insert into Belrator_PtypeGroupSet values (2, 'G2', 12)");
            int count = 0;

            DataTable items = WebCustomerDataEditions.Edition("CustomerDataProvider").GetPtypeGroupSet("G1", 10, 0, ref count, db);

            Assert.Equal(2, count);
            Assert.Equal(new[] { "10", "11" }, TestDb.Column(items, "CommodityCode").OrderBy(c => c).ToArray());
        }

        [Fact]
        public void UpdatePtypeAlarmSetValueSetsTheAmountsTheTypeNamesAndCheckCusPtypeAlarmSetReadsThem()
        {
            string db = "wd_alarmset";
            TestDb.Run(db,
                "create table t_SetCusMinUnitQty (billnumberid nvarchar(20), BTypeId nvarchar(20), stamount nvarchar(10), stamount3 nvarchar(10))",
                "insert into t_SetCusMinUnitQty values ('n1', 'C1', '0', '0')",
                "insert into t_SetCusMinUnitQty values ('n2', 'C2', '0', '0')");
            BaseWEBEditionName edition = WebCustomerDataEditions.Edition("CustomerDataProvider");

            Assert.Equal(1, edition.UpdatePtypeAlarmSetValue("C1", "5", "7", "1", "n1", db));
            Assert.Equal(1, edition.UpdatePtypeAlarmSetValue("C2", "9", "", "3", "n2", db));
            Assert.Equal(0, edition.UpdatePtypeAlarmSetValue("C1", "6", "", "2", "n2", db));

            DataTable c1 = edition.CheckCusPtypeAlarmSet("C1", db);
            Assert.Equal("5", c1.Rows[0]["stamount"]);
            Assert.Equal("7", c1.Rows[0]["stamount3"]);
            DataTable c2 = edition.CheckCusPtypeAlarmSet("C2", db);
            Assert.Equal("0", c2.Rows[0]["stamount"]);
            Assert.Equal("9", c2.Rows[0]["stamount3"]);
        }

        [Fact]
        public void GetExcelCustomerCardReadsTheSaleDetailsInTheFilters()
        {
            string db = "wd_excelcustomercard";
            TestDb.Run(db,
                "create table A_SaleDetail (FWorkType nvarchar(10), FProductID nvarchar(10), FchkErrID nvarchar(10), FsaleProductAmont decimal(18,2), FSaleOrder nvarchar(10), FSaleOrderID nvarchar(10), DocumentDate datetime, BTypeId nvarchar(10), OperationManid nvarchar(10))",
                "insert into A_SaleDetail values ('w', 'P1', '', 10, 'o1', '1', '2024-03-01', 'C1', 'u1')",
                "insert into A_SaleDetail values ('w', 'P2', '', 20, 'o2', '2', '2024-03-09', 'C1', 'u1')",
                "insert into A_SaleDetail values ('w', 'P3', '', 30, 'o3', '3', '2024-03-02', 'C2', 'u1')");
            BaseWEBEditionName edition = WebCustomerDataEditions.Edition("WebEditionRepository");

            DataTable card = edition.GetExcelCustomerCard("2024-03-01", "2024-03-05", "C1", "u1", db);

            Assert.Equal(new[] { "P1" }, TestDb.Column(card, "FProductID"));
            Assert.Equal(3, edition.GetExcelCustomerCard("", "", "", "", db).Rows.Count);
        }

        [Fact]
        public void PricePrioritySetMoveSwapsTwoPricesAndNeedsAllFourValues()
        {
            string db = "wd_pricepriority";
            TestDb.Run(db,
                "create table PricePriorityInfo (DefPriceID nvarchar(10), PricePriority nvarchar(10))",
                "insert into PricePriorityInfo values ('retail', '2')",
                "insert into PricePriorityInfo values ('whole', '1')");
            BaseWEBEditionName edition = WebCustomerDataEditions.Edition("WebEditionRepository");

            Assert.False(edition.PricePrioritySetMove("retail", "", "whole", "1", db));
            Assert.True(edition.PricePrioritySetMove("retail", "2", "whole", "1", db));

            DataTable order = TestDb.Rows(db, "select DefPriceID from PricePriorityInfo order by PricePriority");
            Assert.Equal(new[] { "retail", "whole" }, TestDb.Column(order, "DefPriceID"));
        }

        [Fact]
        public void IsCheckReportClearsTheCheckOfTheBill()
        {
            string db = "wd_ischeckreport";
            TestDb.Run(db,
                "create table CWinterFaceConnect (Y_FBILLNO nvarchar(20), isCheck int)",
                "insert into CWinterFaceConnect values ('B1', 1)",
                "insert into CWinterFaceConnect values ('B2', 1)");
            BaseWEBEditionName edition = WebCustomerDataEditions.Edition("CustomerDataProvider");

            Assert.True(edition.IsCheckReport("B1", db));
            Assert.False(edition.IsCheckReport("B9", db));
            Assert.Equal(new[] { "0", "1" }, TestDb.Column(TestDb.Rows(db, "select isCheck from CWinterFaceConnect order by Y_FBILLNO"), "isCheck"));
        }
    }

    [Collection("Database")]
    public class CustomerDataProviderSettingJobs
    {
        [Fact]
        public void TabSetMoveSwapsTheSortOfTwoBillTypes()
        {
            string db = "wd_tabsetmove";
            TestDb.Run(db,
                "create table M_BillType (BillNum nvarchar(10), Sort int)",
                "insert into M_BillType values ('11', 2)",
                "insert into M_BillType values ('45', 1)");
            BaseWEBEditionName edition = WebCustomerDataEditions.Edition("CustomerDataProvider");

            Assert.True(edition.TabSetMove("11", "2", "45", "1", db));
            Assert.False(edition.TabSetMove("11", "", "45", "1", db));

            Assert.Equal(new[] { "11", "45" }, TestDb.Column(TestDb.Rows(db, "select BillNum from M_BillType order by Sort"), "BillNum"));
        }

        [Fact]
        public void IsOrStopBranchTellsTheEditionsWithBranches()
        {
            Assert.True(WebCustomerDataEditions.Edition("WebEditionRepository").IsOrStopBranch("IMP_long"));
            Assert.False(WebCustomerDataEditions.Edition("WebEditionRepository").IsOrStopBranch("ErpV40超市"));
            Assert.True(WebCustomerDataEditions.Edition("CustomerDataProvider").IsOrStopBranch("ErpV40超市"));
            Assert.False(WebCustomerDataEditions.Edition("CustomerDataProvider").IsOrStopBranch("IMP_long"));
        }
    }

    [Collection("Database")]
    public class CustomerDataProviderOrderAndPromotionJobs
    {
        [Fact]
        public void IntoHttpBillTakesTheCustomersLiveItemsIntoTheWebOrder()
        {
            string db = "wd_intohttpbill";
            DbHelperSQL helper = TestDb.Run(db,
                "create table QPInvInfo (Ptypeid int, cInvCode nvarchar(20), LoginID nvarchar(20), iExpirMonth int, BeginDate datetime, EndDate datetime, cBTCode nvarchar(20))",
                "create table QPHttpBillList (BillNumberId nvarchar(20), Ptypeid int, Cinvcode nvarchar(20), LoginID nvarchar(20), bSelect int, iPrice decimal(18,2), iQuantity decimal(18,2), iExpirMonth int, LastTime nvarchar(20))",
                "insert into QPInvInfo values (1, 'I1', 'u1', 0, '2024-03-01', '2024-03-31', 'C1')",
                "insert into QPInvInfo values (2, 'I2', 'u1', 3, '2024-03-01', '2024-03-31', 'C1')",
                "insert into QPInvInfo values (3, 'I3', 'u1', 0, '2024-04-01', '2024-04-30', 'C1')",
                "insert into QPInvInfo values (4, 'I4', 'u1', 0, '2024-03-01', '2024-03-31', 'C2')");
            BaseWEBEditionName edition = WebCustomerDataEditions.Edition("CustomerDataProvider");

            Assert.False(edition.IntoHttpBill("2024-03-05", "", "", "H1", db));
            Assert.True(edition.IntoHttpBill("2024-03-05", "", "C1", "H1", db));

            DataTable lines = helper.Query("select BillNumberId, Cinvcode, LoginID, LastTime from QPHttpBillList").Tables[0];
            Assert.Equal(new[] { "I1" }, TestDb.Column(lines, "Cinvcode"));
            Assert.Equal("H1", lines.Rows[0]["BillNumberId"]);
            Assert.Equal("2024-03-05", lines.Rows[0]["LastTime"]);
        }

        [Fact]
        public void CopyHttpbillCopiesTheChosenItemsIntoTheTemporaryList()
        {
            string db = "wd_copyhttpbill";
            DbHelperSQL helper = TestDb.Run(db,
                "create table QPInvInfo (Ptypeid nvarchar(10), cInvCode nvarchar(20))",
                "create table QPHToBillListTemp (BillNumberId nvarchar(20), Cinvcode nvarchar(50), Ptypeid int, PriceStr nvarchar(50), QuantityStr nvarchar(50), CommentStr nvarchar(50), bSelectStr nvarchar(50), CountBack int, LastTime nvarchar(30), HtBillID nvarchar(20))",
                "insert into QPInvInfo values ('1', 'I1')",
                "insert into QPInvInfo values ('2', 'I2')",
                "insert into QPInvInfo values ('3', 'I3')");
            BaseWEBEditionName edition = WebCustomerDataEditions.Edition("CustomerDataProvider");

            Assert.True(edition.CopyHttpbill("1,a;3,c", "H1", db));

            DataTable temp = helper.Query("select BillNumberId, Cinvcode from QPHToBillListTemp order by Cinvcode").Tables[0];
            Assert.Equal(new[] { "I1", "I3" }, TestDb.Column(temp, "Cinvcode"));
            Assert.Equal(new[] { "H1", "H1" }, TestDb.Column(temp, "BillNumberId"));
        }

        [Fact]
        public void ClearPromoEmptiesThePosPromotionTables()
        {
            string db = "wd_clearpromo";
            string[] tables = { PubConstant.ClearPromo_pos_promoRule_list, PubConstant.ClearPromo_pos_promoRule, PubConstant.ClearPromo_pos_promoMagBet, PubConstant.ClearPromo_pos_promo, PubConstant.ClearPromo_pos_promoUse };
            DbHelperSQL helper = TestDb.Run(db, tables.SelectMany(t => new[] { "create table " + t + " (id int)", "insert into " + t + " values (1)" }).ToArray());

            Assert.True(WebCustomerDataEditions.Edition("CustomerDataProvider").ClearPromo(db));

            Assert.All(tables, t => Assert.Equal(0, Convert.ToInt32(helper.GetFirstCell("select count(*) from " + t))));
        }
    }

    [Collection("Database")]
    public class CustomerDataProviderAttendanceAndVisitJobs
    {
        [Fact]
        public void SaveAttendanceDataAddsTheSettingsOnceAndThenUpdatesThem()
        {
            string db = "wd_saveattendance";
            DbHelperSQL helper = TestDb.Run(db,
                "create table jcKaoqin (kaoqinWeeks nvarchar(20), KaoqinEndTime nvarchar(10), KaoqinLAteTime nvarchar(10), KaoqinLAteTime2 nvarchar(10), KaoqinoverTime nvarchar(10), KaoqinoverTime2 nvarchar(10), Kaoqincompanyaddress nvarchar(50), kaoqincompanylat nvarchar(50), KaoqinBeginTime nvarchar(10), billdate nvarchar(20), kaoqinrange nvarchar(10), ifphoto nvarchar(5))");
            BaseWEBEditionName edition = WebCustomerDataEditions.Edition("CustomerDataProvider");

            Assert.True(edition.SaveAttendanceData("1,2,3,4,5", "08:30", "17:30", "10", "20", "30", "60", "人民路1号", "30.1,120.2", "200", "1", db));
            Assert.True(edition.SaveAttendanceData("1,2,3,4,5,6", "09:00", "18:00", "10", "20", "30", "60", "人民路2号", "30.1,120.2", "300", "0", db));

            DataTable set = helper.Query("select kaoqinWeeks, KaoqinBeginTime, KaoqinEndTime, Kaoqincompanyaddress, kaoqinrange, ifphoto from jcKaoqin").Tables[0];
            Assert.Equal(1, set.Rows.Count);
            Assert.Equal("1,2,3,4,5,6", set.Rows[0]["kaoqinWeeks"]);
            Assert.Equal("09:00", set.Rows[0]["KaoqinBeginTime"]);
            Assert.Equal("18:00", set.Rows[0]["KaoqinEndTime"]);
            Assert.Equal("人民路2号", set.Rows[0]["Kaoqincompanyaddress"]);
            Assert.Equal("300", set.Rows[0]["kaoqinrange"]);
        }

        [Fact]
        public void IfdateTellsWhetherTheDayIsAFixedHoliday()
        {
            string db = "wd_ifdate";
            TestDb.Run(db,
                "create table AttPbFixHoliday (Id int, BeginDate datetime, EndDate datetime)",
                "insert into AttPbFixHoliday values (1, '2024-05-01', '2024-05-05')");
            BaseWEBEditionName edition = WebCustomerDataEditions.Edition("WebEditionRepository");

            Assert.True(edition.ifdate("2024-05-02", db));
            Assert.False(edition.ifdate("2024-05-08", db));
        }

        [Fact]
        public void DelCallPlanningCustomerRenumbersTheRouteAndDropsAnEmptyPlan()
        {
            string db = "wd_delcallplanning";
            DbHelperSQL helper = TestDb.Run(db,
                "create table CALLPLANNING (BILLID nvarchar(20))",
                "create table CALLPLANNINGLINE (BILLID nvarchar(20), CUSTOMERID nvarchar(20), NUM int)",
                "insert into CALLPLANNING values ('b1')",
                "insert into CALLPLANNINGLINE values ('b1', 'k1', 1)",
                "insert into CALLPLANNINGLINE values ('b1', 'k2', 2)");
            BaseWEBEditionName edition = WebCustomerDataEditions.Edition("CustomerDataProvider");

            Assert.Equal(1, edition.DelCallPlanningCustomer("b1", "k1", "1", db));
            DataTable line = helper.Query("select CUSTOMERID, NUM from CALLPLANNINGLINE").Tables[0];
            Assert.Equal(new[] { "k2" }, TestDb.Column(line, "CUSTOMERID"));
            Assert.Equal("1", line.Rows[0]["NUM"].ToString());
            Assert.Equal(1, Convert.ToInt32(helper.GetFirstCell("select count(*) from CALLPLANNING")));

            Assert.Equal(1, edition.DelCallPlanningCustomer("b1", "k2", "1", db));
            Assert.Equal(0, Convert.ToInt32(helper.GetFirstCell("select count(*) from CALLPLANNING")));
        }

        [Fact]
        public void AddImgTypeAddsTheNextNumberedTypeAndImageTypeListsAllButMonitoring()
        {
            string db = "wd_addimgtype";
            TestDb.Run(db,
                "create table T_QP_acceptance_Type (TypeId nvarchar(20), TypeName nvarchar(20), Type nvarchar(5), ParentType nvarchar(5), isstop nvarchar(5), num nvarchar(5))",
                "insert into T_QP_acceptance_Type values ('QPT05', N'门头', '0', '-1', '1', '1')",
                "insert into T_QP_acceptance_Type values ('Monitoring', N'监控', '0', '-1', '1', '0')");
            BaseWEBEditionName edition = WebCustomerDataEditions.Edition("CustomerDataProvider");

            Assert.True(edition.AddImgType("货架", db));

            DataTable types = edition.ImageType(db);
            Assert.Equal(new[] { "QPT05", "QPT06" }, TestDb.Column(types, "TypeId"));
            Assert.Equal("货架", types.Rows[1]["TypeName"]);
        }

        [Fact]
        public void DeleteCommoditiesPhotoesDeletesThePhotoAndMovesTheNextOneUp()
        {
            string db = "wd_deletephotoes";
            DbHelperSQL helper = TestDb.Run(db,
                "create table PType_PType (pTypeId int, PhotoIndex int)",
                "create table pType (pTypeId int, gaolemb nvarchar(50), dizhi2 nvarchar(50), dizhi3 nvarchar(50))",
                "insert into PType_PType values (7, 1)",
                "insert into PType_PType values (7, 2)",
                "insert into pType values (7, 'a.jpg', 'b.jpg', '')");
            BaseWEBEditionName edition = WebCustomerDataEditions.Edition("CustomerDataProvider");

            Assert.Equal(1, edition.DeleteCommoditiesPhotoes("7", "1", db));

            Assert.Equal(new[] { "2" }, TestDb.Column(helper.Query("select PhotoIndex from PType_PType").Tables[0], "PhotoIndex"));
            Assert.Equal("b.jpg", helper.GetFirstCell("select gaolemb from pType where pTypeId = 7"));
            Assert.Throws<ArgumentException>(() => edition.DeleteCommoditiesPhotoes("7 or 1=1", "1", db));
        }
    }

    [Collection("Database")]
    public class CustomerDataProviderUserAndRightsJobs
    {
        [Fact]
        public void GetEmployeeListListsTheWorkingEmployeesOrFindsOneByBarcode()
        {
            string db = "wd_employeelist";
            TestDb.Run(db,
                "create table 员工表 (GUID nvarchar(40), NameID nvarchar(20), YGCodeNO nvarchar(20), LeaveOffice int, YGdeleted int, YGFlag int)",
                "insert into 员工表 values ('76F40C66-8AD2-46BB-8C39-6810EE459653', 'admin', '000', 0, 0, 0)",
                "insert into 员工表 values ('g2', 'e02', '222', 0, 0, 0)",
                "insert into 员工表 values ('g1', 'e01', '111', 0, 0, 0)",
                "insert into 员工表 values ('g3', 'e03', '333', 1, 0, 0)");
            BaseWEBEditionName edition = WebCustomerDataEditions.Edition("CustomerDataProvider");

            Assert.Equal(new[] { "e01", "e02" }, TestDb.Column(edition.GetEmployeeList("", "", "", db), "NameID"));
            Assert.Equal(new[] { "e02" }, TestDb.Column(edition.GetEmployeeList("条码", "222", "", db), "NameID"));
        }

        [Fact]
        public void GetTijiaoReadsWhetherTheRegistrationIsMultiUser()
        {
            string db = "wd_gettijiao";
            DbHelperSQL helper = TestDb.Run(db,
                "create table Software_obriVo (scismulti nvarchar(5), delleaveorrestore nvarchar(5))",
                "insert into Software_obriVo values ('1', 'x')");
            BaseWEBEditionName edition = WebCustomerDataEditions.Edition("CustomerDataProvider");

            Assert.Equal("", edition.GetTijiao(db));
            helper.ExcueNoQuery("insert into Software_obriVo (scismulti) values ('0')");
            Assert.Equal("0", edition.GetTijiao(db));
        }

        [Fact]
        public void UpdateRegisterDataWritesTheCustomerOfTheVirtualAccountUnlessTheMachineIsRegistered()
        {
            string db = "wd_updateregister";
            DbHelperSQL helper = TestDb.Run(db,
                "create table Software_obriVo (softwaretype nvarchar(10), uniqueid nvarchar(20), pcid nvarchar(20), scIsMulti nvarchar(5), scOrgName nvarchar(50), scArea nvarchar(20), scAreaFinest nvarchar(20), scPerson nvarchar(20), scPersonMan nvarchar(20), scNumNew nvarchar(10), scNumNewall nvarchar(10), scNowNew nvarchar(10), scEditdate datetime, delleaveorrestore nvarchar(5), VirtualName nvarchar(20))",
                "insert into Software_obriVo (uniqueid, scIsMulti, scOrgName, VirtualName) values ('U1', '0', N'老公司', 'v1')");
            BaseWEBEditionName edition = WebCustomerDataEditions.Edition("CustomerDataProvider");

            Assert.True(edition.UpdateRegisterData("web", "U1", "pc", "1", "新公司", "浙江", "杭州", "李", "138", "5", "100", "8.0", "v1", db));
            Assert.Equal("老公司", helper.GetFirstCell("select scOrgName from Software_obriVo"));

            Assert.True(edition.UpdateRegisterData("web", "U2", "pc", "1", "新公司", "浙江", "杭州", "李", "138", "5", "100", "8.0", "v1", db));
            DataTable row = helper.Query("select uniqueid, scIsMulti, scOrgName, scArea from Software_obriVo").Tables[0];
            Assert.Equal("U2", row.Rows[0]["uniqueid"]);
            Assert.Equal("新公司", row.Rows[0]["scOrgName"]);
            Assert.Equal("浙江", row.Rows[0]["scArea"]);
        }

        [Fact]
        public void DealerLoginSetAndDealerIsStopSetTheDealersGroupAndState()
        {
            string db = "wd_dealerloginset";
            DbHelperSQL helper = TestDb.Run(db,
                "create table ly_login (loginname nvarchar(20), loginset nvarchar(20), isstop nvarchar(20))",
                "insert into ly_login values ('d1', '', '')",
                "insert into ly_login values ('d2', '', '')");
            BaseWEBEditionName edition = WebCustomerDataEditions.Edition("WebEditionRepository");

            Assert.Equal(1, edition.DealerLoginSet("d1", "整体监督组", db));
            Assert.Equal(1, edition.DealerIsStop("d1", "整体监督组", db));

            DataTable d1 = helper.Query("select loginset, isstop from ly_login where loginname = 'd1'").Tables[0];
            Assert.Equal("整体监督组", d1.Rows[0]["loginset"]);
            Assert.Equal("停用账户", d1.Rows[0]["isstop"]);
            Assert.Equal("", helper.GetFirstCell("select loginset from ly_login where loginname = 'd2'"));
        }

        [Fact]
        public void CopyBasicRightsGivesTheUserTheBasicRightsOfAnother()
        {
            string db = "wd_copybasicrights";
            DbHelperSQL helper = TestDb.Run(db,
                "create table Users_Rights (AID int, LoginId nvarchar(20), Statu int, AddTime datetime)",
                "insert into Users_Rights values (11, 'u1', 1, '2024-01-01')",
                "insert into Users_Rights values (15, 'u1', 0, '2024-01-01')",
                "insert into Users_Rights values (16, 'u1', 1, '2024-01-01')",
                "insert into Users_Rights values (15, 'u2', 1, '2024-01-01')");
            BaseWEBEditionName edition = WebCustomerDataEditions.Edition("CustomerDataProvider");

            edition.CopyBasicRights("u2", "u1", db);

            DataTable rights = helper.Query("select AID from Users_Rights where LoginId = 'u2' order by AID").Tables[0];
            Assert.Equal(new[] { "1", "11", "16" }, TestDb.Column(rights, "AID"));
        }

        [Fact]
        public void UpdateLimitGroupSetListSetsTheOptionOfTheGroupsTypes()
        {
            string db = "wd_limitgroupset";
            DbHelperSQL helper = TestDb.Run(db,
                "create table Belrator_UserLimitType (LimitId int, LimitType int, check_option int)",
                "insert into Belrator_UserLimitType values (5, 1, 0)",
                "insert into Belrator_UserLimitType values (5, 2, 0)",
                "insert into Belrator_UserLimitType values (5, 3, 0)",
                "insert into Belrator_UserLimitType values (6, 2, 0)");
            BaseWEBEditionName edition = WebCustomerDataEditions.Edition("CustomerDataProvider");

            Assert.True(edition.UpdateLimitGroupSetList("1", "5", "2;3", db));
            Assert.False(edition.UpdateLimitGroupSetList("1", "9", "2", db));

            DataTable set = helper.Query("select LimitId, LimitType from Belrator_UserLimitType where check_option = 1 order by LimitType").Tables[0];
            Assert.Equal(new[] { "2", "3" }, TestDb.Column(set, "LimitType"));
            Assert.Equal(new[] { "5", "5" }, TestDb.Column(set, "LimitId"));
        }

        [Fact]
        public void GetBelratorUserLimitTypeCountsTheTypesOfTheLogin()
        {
            string db = "ga_limittypecount";
            TestDb.Run(db,
                "create table Belrator_UserLimitType (LimitId int, LimitType int, Sort int, check_option int)",
                "insert into Belrator_UserLimitType values (5, 7, 1, 0)",
                "insert into Belrator_UserLimitType values (5, 8, 1, 0)",
                "insert into Belrator_UserLimitType values (5, 7, 2, 0)");
            int count = 0;

            DataTable types = WebCustomerDataEditions.Edition("CustomerDataProvider").GetBelrator_UserLimitType("1", db, ref count, 10, 0, "");

            Assert.Equal(2, count);
            Assert.Equal(new[] { "7", "8" }, TestDb.Column(types, "LimitType"));
        }

        [Fact]
        public void AddFastSetRightsGroupTakesOnlyNumbers()
        {
            BaseWEBEditionName edition = WebCustomerDataEditions.Edition("CustomerDataProvider");

            Assert.Contains("TypeID=0))", edition.AddFastSetRightsGroup("3", "1", "7"));
            Assert.Contains("TypeID=2))", edition.AddFastSetRightsGroup("3", "2", "7"));
            Assert.Throws<ArgumentException>(() => edition.AddFastSetRightsGroup("3 or 1=1", "1", "7"));
        }
    }

    [Collection("Database")]
    public class CustomerDataProviderNoticeAndTagJobs
    {
        [Fact]
        public void NewNoticeAddsTheDealersNoticeAndGetNoticeByIdReadsANotice()
        {
            string db = "wd_newnotice";
            DbHelperSQL helper = TestDb.Run(db,
                "create table Dealers_Notice (NoticeID nvarchar(20), NoticePubLoginId nvarchar(20), NoticeCreateTime nvarchar(20), NoticeBeginDate nvarchar(20), NoticeEndDate nvarchar(20), NoticeTitle nvarchar(50), NoticeContent nvarchar(200), NoticeVoice nvarchar(50), NoticeAddTime nvarchar(20))",
                "create table notice (noticeid nvarchar(20), title nvarchar(50))",
                "insert into notice values ('n9', N'放假')");
            BaseWEBEditionName edition = WebCustomerDataEditions.Edition("CustomerDataProvider");

            Assert.Equal(1, edition.NewNotice("n1", "新品", "2024-06-01", "2024-06-30", "2024-05-30", "O'Neil 的新品", "u1", "", db));

            DataTable notice = helper.Query("select NoticeTitle, NoticeContent, NoticePubLoginId, NoticeAddTime from Dealers_Notice where NoticeID = 'n1'").Tables[0];
            Assert.Equal("新品", notice.Rows[0]["NoticeTitle"]);
            Assert.Equal("O'Neil 的新品", notice.Rows[0]["NoticeContent"]);
            Assert.Equal(DateTime.Now.ToString("yyyy-MM-dd"), notice.Rows[0]["NoticeAddTime"]);
            Assert.Equal(new[] { "放假" }, TestDb.Column(edition.GetNoticeById("n9", db), "title"));
        }

        [Fact]
        public void UpdateTagsAddsATagTextOnModifyAndRenamesTheClassOtherwise()
        {
            string db = "wd_updatetags";
            DbHelperSQL helper = TestDb.Run(db,
                "create table AssistTypeText (ClassID nvarchar(20), FDEFINE2 nvarchar(20), FDEFINE3 nvarchar(50))",
                "create table ClassTypeAll (id int, Name nvarchar(20), SearchKeywords nvarchar(50), creator nvarchar(20), modifiedTime nvarchar(30))",
                "insert into ClassTypeAll (id, Name) values (4, N'旧')");
            BaseWEBEditionName edition = WebCustomerDataEditions.Edition("CustomerDataProvider");

            Assert.Equal(1, edition.UpdateTags("Modify", "T1", "热销", "夏季", db));
            Assert.Equal(1, edition.UpdateTags("Rename", "4", "新", "关键字", db));

            Assert.Equal("热销", helper.GetFirstCell("select FDEFINE2 from AssistTypeText where ClassID = 'T1'"));
            DataTable cls = helper.Query("select Name, SearchKeywords from ClassTypeAll where id = 4").Tables[0];
            Assert.Equal("新", cls.Rows[0]["Name"]);
            Assert.Equal("关键字", cls.Rows[0]["SearchKeywords"]);
        }

        [Fact]
        public void GetCollectionInfoListListsTheStaffOfTheCheckedCollections()
        {
            string db = "wd_collectioninfo";
            TestDb.Run(db,
                "create table Sh_T_InvCollectionSh (StaffID int, RecStatus int, Checker int)",
                "create table QP_T_UserInfo (InterID int, FullName nvarchar(20), LoginName nvarchar(20), UserCode nvarchar(20))",
                "insert into QP_T_UserInfo values (1, N'张三', 'zs', 'c1')",
                "insert into QP_T_UserInfo values (2, N'李四', 'ls', 'c2')",
                "insert into Sh_T_InvCollectionSh values (1, 1, 3)",
                "insert into Sh_T_InvCollectionSh values (2, 1, 0)",
                "insert into Sh_T_InvCollectionSh values (2, 0, 3)");
            BaseWEBEditionName edition = WebCustomerDataEditions.Edition("CustomerDataProvider");

            Assert.Equal(new[] { "张三" }, TestDb.Column(edition.GetCollectionInfoList("", "", "", db), "FullName"));
            Assert.Empty(edition.GetCollectionInfoList("", "ls", "", db).Rows);
        }
    }

    /// <summary>
    /// WebEditionRepository: paging by row position, counts read from the count, filters joined
    /// into valid SQL, and the listed values kept; with CustomerDataProvider's empty customer list.
    /// </summary>
    [Collection("Database")]
    public class WebEditionRepositoryPagingAndCountFaults
    {
        private static BaseWEBEditionName Repository
        {
            get { return WebCustomerDataEditions.Edition("WebEditionRepository"); }
        }

        [Fact]
        public void GetTableBtypeLodePagesTheGroupsByRowPositionWhenTheirNumbersHaveGaps()
        {
            string db = "g7_btypelode";
            TestDb.Run(db,
                "create table Btypelode (fnumber int, lodename nvarchar(20), Btypecategory nvarchar(20))",
                "insert into Btypelode values (3, N'东区', 'E1')",
                "insert into Btypelode values (5, N'西区', 'E1')",
                "insert into Btypelode values (9, N'南区', 'E2')");
            int count = 0;

            Assert.Equal(new[] { "3", "5" }, TestDb.Column(Repository.GetTableBtypeLode(0, 2, ref count, db), "fnumber"));
            Assert.Equal(3, count);
            Assert.Equal(new[] { "9" }, TestDb.Column(Repository.GetTableBtypeLode(2, 2, ref count, db), "fnumber"));
            Assert.Equal(new[] { "5" }, TestDb.Column(Repository.GetTableBtypeLodeBysale(1, 2, ref count, "E1", db), "fnumber"));
            Assert.Equal(2, count);
        }

        [Fact]
        public void GetViewCusBaiFangListCountsTheVisitsOfTheUserGiven()
        {
            string db = "g7_viewcusbaifang";
            TestDb.Run(db,
                "create table Customers (FCustomerId nvarchar(20), FDate nvarchar(20), FAbbrName nvarchar(20), FLinkMan1 nvarchar(20), FTel nvarchar(20), FAddress nvarchar(20))",
                "create table PlanningDetail (FNumber nvarchar(20), Fcusid nvarchar(20), Fmemo nvarchar(20))",
                "create table Planning (FNumber nvarchar(20), FMarket nvarchar(20), FID int, FStartTime nvarchar(20), FEndtime nvarchar(20), FAgenda nvarchar(20))",
                "create table FollowRecord (FCustomerID nvarchar(20), FStartTime nvarchar(20), FRemindType nvarchar(5), FFollowMan nvarchar(20), FID int, FEndtime nvarchar(20), FAgenda nvarchar(20), FAddress nvarchar(20), FEditFds nvarchar(20))",
                "create table SolvotecUserInfo (FName nvarchar(20), FGXr nvarchar(20), FCompanyID nvarchar(20), FDepartment nvarchar(20), FAddress nvarchar(20))",
                "create table CompanyInfo (FCompanyID nvarchar(20), FCompanyName nvarchar(20), FAddress nvarchar(20))",
                "insert into Customers values ('c1', '2024-05-01', N'东店', '', '', '')",
                "insert into PlanningDetail values ('p1', 'c1', '')",
                "insert into Planning values ('p1', 'u1', 1, '2024-05-01', '2024-05-01', '')",
                "insert into FollowRecord values ('c1', '2024-05-02', '2', 'u1', 2, '2024-05-02', '', '', '')",
                "insert into FollowRecord values ('c1', '2024-05-03', '1', 'u2', 3, '2024-05-03', '', '', '')");
            int count = 0;

            Repository.GetViewCusBaiFangList(0, 10, ref count, "u1", "", "", db);

            Assert.Equal(2, count);
        }

        [Fact]
        public void GetCusByLodeNumbersTheCustomersOfTheManagerWhenTheyHaveNoSortYet()
        {
            string db = "g7_cusbylode";
            TestDb.Run(db,
                "create table V_EmployeeCustomer (customerid nvarchar(20), departmentid nvarchar(20), lodeid nvarchar(20), typeid nvarchar(20), Sort int, etypeid nvarchar(20))",
                "create table Customerd (ID nvarchar(20), code nvarchar(20), name nvarchar(20), defineString1 nvarchar(20), categoryid nvarchar(20), OnFlow nvarchar(20))",
                "create table Department (id nvarchar(20), Name nvarchar(20))",
                "create table tdRatingSorts (id nvarchar(20), Name nvarchar(20), sigKind nvarchar(20))",
                "create table EmployeeSD (id nvarchar(20), userboid nvarchar(20))",
                "create table DataDictionaryDetail (ID nvarchar(20), Name nvarchar(20), TypeID nvarchar(20))",
                "create table UserData (boid nvarchar(20), name nvarchar(20))",
                "insert into V_EmployeeCustomer values ('c1', 'd1', 'E1', 't1', null, '')",
                "insert into V_EmployeeCustomer values ('c2', 'd1', 'E1', 't1', null, '')",
                "insert into V_EmployeeCustomer values ('c3', 'd1', 'E2', 't1', null, '')",
                "insert into Customerd values ('c1', 'K1', N'甲', '', '', '')",
                "insert into Customerd values ('c2', 'K2', N'乙', '', '', '')",
                "insert into Customerd values ('c3', 'K3', N'丙', '', '', '')",
                "insert into Department values ('d1', N'一部')");

            DataTable customers = Repository.GetCusByLode(" and lodeid='E1'", db);

            Assert.Equal(new[] { "c1", "c2" }, TestDb.Column(customers, "customerid"));
            Assert.Equal(new[] { "1", "2" }, TestDb.Column(customers, "cusSort"));
            Assert.Equal(new[] { "" }, TestDb.Column(TestDb.Rows(db, "select Sort from V_EmployeeCustomer where lodeid = 'E2'"), "Sort"));
        }

        [Fact]
        public void GetEmBaiCusPlanByIdGivesTheNumberOfCustomersOfThePlan()
        {
            string db = "g7_embaicusplan";
            TestDb.Run(db,
                "create table T_LodeCusList (BillID nvarchar(20), BOID nvarchar(20))",
                "create table CustomerSD (BOID nvarchar(20), id nvarchar(20))",
                "create table T_SimpleCallPlanning (BillID nvarchar(20), Name nvarchar(20))",
                "insert into T_LodeCusList values ('b1', 'o1')",
                "insert into T_LodeCusList values ('b1', 'o2')",
                "insert into T_LodeCusList values ('b2', 'o1')",
                "insert into CustomerSD values ('o1', 'c1')",
                "insert into CustomerSD values ('o2', 'c2')",
                "insert into T_SimpleCallPlanning values ('b1', N'周一')");
            int sort = 0;

            DataTable plan = Repository.GetEmBaiCusPlanById("b1", ref sort, db);

            Assert.Equal(2, sort);
            Assert.Equal(new[] { "周一" }, TestDb.Column(plan, "Name"));
        }

        [Fact]
        public void GetSimpleCustomeresListsOnlyTheChosenCustomers()
        {
            string db = "g7_simplecustomeres";
            TestDb.Run(db,
                "create table V_EmployeeCustomer (customerid nvarchar(20), typeid nvarchar(20), etypeid nvarchar(20))",
                "create table Customerd (ID nvarchar(20), code nvarchar(20), name nvarchar(20), DefineDate1 nvarchar(20))",
                "insert into V_EmployeeCustomer values ('c1', 't1', '')",
                "insert into V_EmployeeCustomer values ('c2', 't1', '')",
                "insert into V_EmployeeCustomer values ('c3', 't1', '')",
                "insert into Customerd values ('c1', 'K1', N'甲', '')",
                "insert into Customerd values ('c2', 'K2', N'乙', '')",
                "insert into Customerd values ('c3', 'K3', N'丙', '')");

            DataTable customers = Repository.GetSimpleCustomeres("c1,;c3,", db);

            Assert.Equal(new[] { "c1", "c3" }, TestDb.Column(customers, "id").OrderBy(id => id).ToArray());
        }

        [Fact]
        public void GetBranchCountCountsTheBranchesOfTheParentByName()
        {
            string db = "g7_branchcount";
            TestDb.Run(db,
                "create table hp (ID int, Hpbh nvarchar(20), Hpname nvarchar(20), Hpgrp nvarchar(20), Hpflag int)",
                "insert into hp values (1, '001', N'东店', 'P1', 0)",
                "insert into hp values (2, '002', N'西店', 'P1', 0)",
                "insert into hp values (3, '003', N'东区', 'P2', 0)");

            Assert.Equal(2, Repository.GetBranchCount("strName", "", "P1", db));
            Assert.Equal(1, Repository.GetBranchCount("strName", "东", "P1", db));
            Assert.Equal(2, Repository.GetBranchCount("strName", "东", "", db));
        }

        [Fact]
        public void GetEmployeeListFindsTheEmployeeOfTheBranchByName()
        {
            string db = "g7_employeelist";
            TestDb.Run(db,
                "create table hp (ID int, Hpbh nvarchar(20), Hpname nvarchar(20), Hpgrp int, Hpflag int)",
                "insert into hp values (1, '001', N'张三', 5, 0)",
                "insert into hp values (2, '002', N'李四', 5, 0)",
                "insert into hp values (3, '003', N'张三', 6, 0)");

            DataTable employees = Repository.GetEmployeeList("strName", "张三", "5", db);

            Assert.Equal(new[] { "001" }, TestDb.Column(employees, "Hpbh"));
        }

        [Fact]
        public void GetTagsListPagesTheTagsFromTheRowOffset()
        {
            string db = "g7_tagslist";
            TestDb.Run(db,
                "create table T_PTags (ClassID nvarchar(20), TagsNumber nvarchar(20), TagsName nvarchar(20), SortNumber int, ImageAddress nvarchar(20), IsStop int, Helpstr nvarchar(20), Comment nvarchar(20), CreateUserID nvarchar(20), CreateTime nvarchar(20), ModifyUserID nvarchar(20), ModifyTime nvarchar(20))",
                "insert into T_PTags (TagsNumber, SortNumber, IsStop) values ('t1', 1, 0)",
                "insert into T_PTags (TagsNumber, SortNumber, IsStop) values ('t2', 2, 0)",
                "insert into T_PTags (TagsNumber, SortNumber, IsStop) values ('t3', 3, 0)");
            int count = 0;

            Assert.Equal(new[] { "t1", "t2" }, TestDb.Column(Repository.GetTagsList(0, 2, ref count, "", db), "TagsNumber"));
            Assert.Equal(3, count);
            Assert.Equal(new[] { "t3" }, TestDb.Column(Repository.GetTagsList(2, 2, ref count, "", db), "TagsNumber"));
        }

        [Fact]
        public void SaveStockStandardUpdatesTheLimitsOfAProductAlreadySaved()
        {
            string db = "g7_stockstandard";
            TestDb.Run(db, "create table T_PType (PTypeID nvarchar(20), StockMax nvarchar(20), Reorder nvarchar(20))");

            Repository.SaveStockStandard("10", "2", "5", db);
            Assert.Equal(1, Repository.SaveStockStandard("20", "4", "5", db));

            DataTable rows = TestDb.Rows(db, "select StockMax, Reorder from T_PType where PTypeID = '5'");
            Assert.Equal(new[] { "20" }, TestDb.Column(rows, "StockMax"));
            Assert.Equal(new[] { "4" }, TestDb.Column(rows, "Reorder"));
        }

        [Fact]
        public void GetCusPtypeAlarmSetSavesOnlyTheListedProductsAndOnceWhenSavedAgain()
        {
            string db = "g7_cusptypealarmset";
            TestDb.Run(db,
                "create table ptype (id nvarchar(20), pid nvarchar(20), name nvarchar(20), fullname nvarchar(20), state int, indate nvarchar(20))",
                "create table ptypeset (id nvarchar(20), name nvarchar(20), type int, type2 nvarchar(20))",
                "insert into ptype values ('a', '0', 'n1', 'f1', 0, '1')",
                "insert into ptype values ('b', '0', 'n2', 'f2', 0, '2')",
                "insert into ptype values ('c', '0', 'n3', 'f3', 0, '3')",
                "insert into ptypeset values ('H1', '', 1, null)",
                "insert into ptypeset (name, type, type2) values ('a', 0, '')",
                "insert into ptypeset (name, type, type2) values ('b', 0, '')",
                "insert into ptypeset (name, type, type2) values ('c', 0, '')");

            Repository.GetCusPtypeAlarmSet("", "a,1;c,1", db);
            Repository.GetCusPtypeAlarmSet("", "a,1;c,1", db);

            DataTable saved = TestDb.Rows(db, "select type2 from ptypeset where name = 'H1' and type = 2 order by type2");
            Assert.Equal(new[] { "a", "c" }, TestDb.Column(saved, "type2"));
        }

        [Fact]
        public void GetNoEmployeeAddsTheEmployeesOfTheListedTypes()
        {
            string db = "g7_noemployee";
            TestDb.Run(db,
                "create table BType (BTypeID nvarchar(20), BTypeFullName nvarchar(20), DateLastEdit nvarchar(30), UserID nvarchar(20))",
                "create table Promo_E (BillNumberID nvarchar(20), ETypeID nvarchar(10), EFullName nvarchar(50), DateLastEdit nvarchar(30), UserID nvarchar(20))",
                "insert into BType values ('B1', N'张三', '2024-05-01', 'u1')",
                "insert into BType values ('B2', N'李四', '2024-05-02', 'u2')",
                "insert into BType values ('B3', N'王五', '2024-05-03', 'u3')");

            Assert.True(((WebEditionRepository)Repository).GetNoEmployee("B1,1;B3,1", "P1", db));

            DataTable added = TestDb.Rows(db, "select ETypeID, EFullName, UserID from Promo_E where BillNumberID = 'P1' order by ETypeID");
            Assert.Equal(new[] { "B1", "B3" }, TestDb.Column(added, "ETypeID"));
            Assert.Equal(new[] { "张三", "王五" }, TestDb.Column(added, "EFullName"));
            Assert.Equal(new[] { "u1", "u3" }, TestDb.Column(added, "UserID"));
        }

        [Fact]
        public void GetCollectionInfoListFindsTheStaffByANameWithAnApostrophe()
        {
            string db = "g7_collectioninfo";
            TestDb.Run(db,
                "create table v_web_bank_ca_record (user_account_id nvarchar(20), user_name nvarchar(20), real_user_name nvarchar(20), account_name nvarchar(20), credential_no nvarchar(20), account_nickname nvarchar(20), nation_name nvarchar(20), mobile_phone_no nvarchar(20), email_address nvarchar(20), file_count int, invalid_date nvarchar(20))",
                "insert into v_web_bank_ca_record (user_account_id, user_name, real_user_name) values ('1', 'oneil', N'O''Neil')",
                "insert into v_web_bank_ca_record (user_account_id, user_name, real_user_name) values ('2', 'ls', N'李四')");

            DataTable staff = Repository.GetCollectionInfoList("O'Neil", "", "", db);

            Assert.Equal(new[] { "oneil" }, TestDb.Column(staff, "PersonName"));
        }

        [Fact]
        public void CustomerDataProviderGetSimpleCustomeresWithNoCustomerChosenListsTheCustomersOfType102()
        {
            string db = "g7_cdp_simplecustomeres";
            TestDb.Run(db,
                "create table Customers (CustomerID nvarchar(20), KeyWord nvarchar(20), ShortName nvarchar(20), CustomerName nvarchar(20), CreateBy nvarchar(20), DiscountBalance int, PIssueBusType int)",
                "insert into Customers values ('k1', '', '', N'甲', '', 0, 102)",
                "insert into Customers values ('k2', '', '', N'乙', '', 0, null)");

            DataTable customers = WebCustomerDataEditions.Edition("CustomerDataProvider").GetSimpleCustomeres("", db);

            Assert.Equal(new[] { "k1" }, TestDb.Column(customers, "CustomerID"));
        }
    }

    /// <summary>
    /// Faults that WebEditionRepository shared with the same methods of other editions: a comma
    /// list of limit types, a group list ending in ';', the customer filter of the alert products,
    /// and the count of the signature list.
    /// </summary>
    [Collection("Database")]
    public class WebEditionRepositoryListAndFilterFaults
    {
        private static BaseWEBEditionName Repository
        {
            get { return WebCustomerDataEditions.Edition("WebEditionRepository"); }
        }

        [Fact]
        public void UpdateLimitGroupSetListSetsEachTypeOfACommaList()
        {
            string db = "t2_limitgroupsetlist";
            TestDb.Run(db,
                "create table B_LimitPtypeGroupSet (LimitType nvarchar(20), LimitValue nvarchar(20), LimitId nvarchar(20))",
                "insert into B_LimitPtypeGroupSet values ('price', '0', '')",
                "insert into B_LimitPtypeGroupSet values ('stock', '0', '')",
                "insert into B_LimitPtypeGroupSet values ('other', '0', '')");

            Assert.True(Repository.UpdateLimitGroupSetList("1", "L1", "price,stock", db));

            DataTable set = TestDb.Rows(db, "select LimitType from B_LimitPtypeGroupSet where LimitValue = '1' and LimitId = 'L1' order by LimitType");
            Assert.Equal(new[] { "price", "stock" }, TestDb.Column(set, "LimitType"));
        }

        [Fact]
        public void AddPtypeGroupSetLinksTheListedPartnersOfAListEndingWithASemicolon()
        {
            string db = "t2_ptypegroupset";
            TestDb.Run(db,
                "create table Btype (BtypeCode nvarchar(20))",
                "create table B_PtypeGroupSet (BtypeCode nvarchar(20), Ptypeid nvarchar(20), modifier nvarchar(20), modified nvarchar(40))",
                "insert into Btype values ('P1')",
                "insert into Btype values ('T1')");

            Assert.True(Repository.AddPtypeGroupSet("G1", "P1,a;T1,b;", db));

            DataTable set = TestDb.Rows(db, "select distinct BtypeCode from B_PtypeGroupSet where Ptypeid = 'G1' order by BtypeCode");
            Assert.Equal(new[] { "P1", "T1" }, TestDb.Column(set, "BtypeCode"));
        }

        [Fact]
        public void GetCusPtypeAlarmSetListsTheProductsOfTheCustomersAlertList()
        {
            string db = "t2_cusptypealarmset";
            TestDb.Run(db,
                "create table ptype (id nvarchar(20), pid nvarchar(20), name nvarchar(20), fullname nvarchar(20), state int, indate nvarchar(20))",
                "create table ptypeset (id nvarchar(20), name nvarchar(20), type int, type2 nvarchar(20))",
                "insert into ptype values ('a', '0', 'n1', 'f1', 0, '1')",
                "insert into ptype values ('b', '0', 'n2', 'f2', 0, '2')",
                "insert into ptypeset values ('H1', 'C1', 1, null)",
                "insert into ptypeset values ('H2', 'C2', 1, null)",
                "insert into ptypeset values ('', 'H1', 2, 'a')",
                "insert into ptypeset values ('', 'H2', 2, 'b')");

            Assert.Equal(new[] { "a" }, TestDb.Column(Repository.GetCusPtypeAlarmSet("C1", "", db), "id"));
        }

        [Fact]
        public void GetNewAutoCheckInPersonListCountsTheMatchingSignatures()
        {
            string db = "t2_newautocheckin";
            TestDb.Run(db,
                "create table ooutsysuserp (Identification int, AutoID int, Type int, Account nvarchar(20), accessory2 nvarchar(20), aXX0107 nvarchar(20), oldPassword nvarchar(20), Equipment nvarchar(20), epassword nvarchar(20), Comment nvarchar(20), UpdateTime nvarchar(20))",
                "create table ooutsystimespanp (Identification int, tTime nvarchar(20))",
                "insert into ooutsysuserp (Identification, AutoID, Type, Account) values (1, 1, 1, 'u1')",
                "insert into ooutsysuserp (Identification, AutoID, Type, Account) values (2, 2, 1, 'u2')",
                "insert into ooutsysuserp (Identification, AutoID, Type, Account) values (3, 3, 1, 'v3')");
            int count = 0;

            Repository.GetNewAutoCheckInPersonList(0, 10, ref count, " and Account like 'u%'", db);

            Assert.Equal(2, count);
        }
    }

    /// <summary>
    /// WebEditionRepository: the punch-list export (GetExcelPunchListByUser) builds its rest-day
    /// column when the month has no rest day; and editing a gift promotion (EditSavePromoGive)
    /// keeps the row it updates, shown on the same method of WebEditionDataAccess and ERPA8Lorlania
    /// (the stand-in cannot run WebEditionRepository's own SavePromoPtype insert).
    /// </summary>
    [Collection("Database")]
    public class WebEditionRepositoryPunchListAndGiftPromotionFaults
    {
        private static BaseWEBEditionName Repository
        {
            get { return WebCustomerDataEditions.Edition("WebEditionRepository"); }
        }

        [Fact]
        public void EditSavePromoGiveOfTheTwinEditionsUpdatesTheKeptPromotion()
        {
            string db = "g1_37_editpromo_weda";
            TestDb.Run(db,
                "create table promostock (numberid nvarchar(20), typeid nvarchar(40), stocktype int, datecreated nvarchar(40), billnumberid nvarchar(20), isotherinwh int)",
                "create table LadderPriceRule (billnumberid nvarchar(20), datereceive nvarchar(40), PromoStatus int)",
                "create table bg_promogiveties (BillNumberID nvarchar(20), Fullname nvarchar(20), checkvalue nvarchar(20), totalqty nvarchar(20), Strdate nvarchar(20), enddate nvarchar(20), customername nvarchar(20), billrate nvarchar(20), remark nvarchar(20), promoremark nvarchar(20), unitprice nvarchar(20), ecodes nvarchar(60))",
                "insert into promostock (billnumberid, stocktype, isotherinwh) values ('PM1', 3, 0)",
                "insert into bg_promogiveties (BillNumberID, Fullname, Strdate) values ('PM1', N'张三', '2024-05-01')");

            Assert.True(WebCustomerDataEditions.Edition("WebEditionDataAccess").EditSavePromoGive("1,2", "2024-06-01", "2024-06-30", "", "", "李四", "", "N1", "PM1", "u1", db));
            DataTable promo = TestDb.Rows(db, "select Fullname, Strdate from bg_promogiveties where BillNumberID = 'PM1'");
            Assert.Equal(new[] { "李四" }, TestDb.Column(promo, "Fullname"));
            Assert.Equal(new[] { "2024-06-01" }, TestDb.Column(promo, "Strdate"));

            db = "g1_37_editpromo_a8";
            TestDb.Run(db,
                "create table DMSPromoRule_List (CustGroupID nvarchar(40), BillNumberID nvarchar(20), ItemID int, ItemType nvarchar(5), VirtualWarehouseID nvarchar(40))",
                "create table CustObj (ID int)",
                "create table DMSPromoEmploee (CustGroupID nvarchar(40), BillNumberID nvarchar(20), UID int, Modified nvarchar(40))",
                "create table UserInfo (UID int)",
                "create table ST_PROMO_BTYPE_temp (ATTACH_ID nvarchar(40), BILL_NID int, TRDATE nvarchar(40))",
                "create table ST_PROMO_BTYPE_assist (ID int, ATTACH_ID nvarchar(40), BILL_NID int, TRDATE nvarchar(40), OrderNo int)",
                "create table ST_PROMO_PTYPE_assist (ATTACH_ID nvarchar(40), BILL_NID int, TRDATE nvarchar(40))",
                "create table PromoList (BillNumberID nvarchar(20), ckcreateman nvarchar(20), typeid nvarchar(20), typecount int, FBeginDate nvarchar(20), FEndDate nvarchar(20), FBeginDateck nvarchar(20), FEndDateck nvarchar(20), FNote nvarchar(20), FType nvarchar(20))",
                "insert into PromoList (BillNumberID, ckcreateman, FBeginDate) values ('1001', N'张三', '2024-05-01')");

            Assert.True(WebCustomerDataEditions.Edition("ERPA8Lorlania").EditSavePromoGive("1,2", "2024-06-01", "2024-06-30", "", "", "李四", "", "N1", "1001", "u1", db));
            promo = TestDb.Rows(db, "select ckcreateman, FBeginDate from PromoList where BillNumberID = '1001'");
            Assert.Equal(new[] { "李四" }, TestDb.Column(promo, "ckcreateman"));
            Assert.Equal(new[] { "2024-06-01" }, TestDb.Column(promo, "FBeginDate"));
        }

        [Fact]
        public void GetExcelPunchListByUserForAMonthWithoutRestDaysMarksNoDayAsRest()
        {
            string db = "g1_37_excelpunchlist";
            TestDb.Run(db,
                "create table hr_user (user_id nvarchar(20), user_name nvarchar(20), band_id nvarchar(20), band_id_2 nvarchar(20), band_times nvarchar(20), attendence_time nvarchar(20), user_department nvarchar(20), band_date nvarchar(20))",
                "create table hr_attendence_punchclock (user_id nvarchar(20), punchclock_money int, punch_date nvarchar(20))",
                "create table hr_band (band_id nvarchar(20), band_name nvarchar(20))",
                "create table hr_band_tms (band_tms_id nvarchar(20), band_tms nvarchar(20), band_tms_name nvarchar(20))",
                "create table hr_department (department_id nvarchar(20), department_name nvarchar(20))",
                "create table hr_band_plan_base (band_user nvarchar(20), band_id nvarchar(20), band_tms nvarchar(20), band_times nvarchar(20), rest_time nvarchar(20))",
                "insert into hr_user values ('u1', N'张三', 'b1', 't1', 'x.t1', '08:30', 'd1', '2024-05-06')",
                "insert into hr_attendence_punchclock values ('u1', 2, '2024-05-06')",
                "insert into hr_band values ('b1', N'早班')",
                "insert into hr_department values ('d1', N'销售部')");

            DataTable list = Repository.GetExcelPunchListByUser("", "", "", "1", "", db);

            Assert.Equal(new[] { "u1" }, TestDb.Column(list, "user_id"));
            Assert.Equal(new[] { "0" }, TestDb.Column(list, "band_rest"));
        }
    }
}
