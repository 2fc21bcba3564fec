using System;
using System.Data;
using System.IO;
using System.Linq;
using DBUtility.PhoneInterface;
using Xunit;

namespace DBUtility.Tests
{
    /// <summary>
    /// Shared set-up of the tests of ReportPhoneInterface, SolnoRenPhoneInterface, BillCourseReader
    /// and PhoneDataSyncer: the edition as PhoneInterfaceManger makes it, and a database of the
    /// stand-in with the tables a job reads.
    /// </summary>
    internal static class PhoneEditionSetup
    {
        public static BasePhoneInterface Edition(string name)
        {
            BasePhoneInterface edition = PhoneInterfaceManger.getPhoneInterfaceVersion(name);
            Assert.Equal(name, edition.GetType().Name);
            return edition;
        }

        /// <summary>The values of one column, as text without the padding of char columns.</summary>
        public static string[] Column(DataTable table, string column)
        {
            return TestDb.Column(table, column).Select(v => v.Trim()).ToArray();
        }
    }

    [Collection("Database")]
    public class ReportPhoneInterfaceJobs
    {
        private const string Settings = "create table Sys_Setting (Select_Key varchar(10), Select_Type varchar(10), Select_Value varchar(10))";
        private const string SelectTypes = "create table Sys_SelectType (Slt_Kind varchar(20), Slt_VKey varchar(10), Slt_VType varchar(10), Slt_RemoteFlag int, Slt_IsUse int, Slt_Value varchar(10))";
        private const string Customers = "create table Sys_Customer (CustomerID varchar(10), Customer_ID varchar(10), Customer_Code varchar(20), Customer_Name nvarchar(50), Customer_PYCode varchar(20), Customer_ParID varchar(10), Customer_Flag varchar(5))";

        [Fact]
        public void P7_GetCustomerListGivesTheUsersCustomersWhenRightsAreRestricted()
        {
            TestDb.Run("pb_customers", Settings, SelectTypes, Customers,
                "create table Sys_CustomerRelationUser (Customer_ID varchar(10), CompanyUser varchar(20))",
                "insert into Sys_Setting values ('321', '3', '1')",
                "insert into Sys_Customer values ('1', '1', 'C01', N'东方超市', 'DFCS', '0', 'True'), ('2', '2', 'C02', N'西城商店', 'XCSD', '0', 'True'), ('3', '3', 'C03', N'南门批发', 'NMPF', '0', 'False')",
                "insert into Sys_CustomerRelationUser values ('2', 'u1')");

            DataTable rows = PhoneEditionSetup.Edition("ReportPhoneInterface").GetCustomerList("pb_customers", "u1", "0", "", "", "", "");

            Assert.Equal(new[] { "C02" }, PhoneEditionSetup.Column(rows, "Customer_Code"));
        }

        [Fact]
        public void P7_GetCustomerListUnderAParentGivesOnlyTheUsersCustomersWhenRightsAreRestricted()
        {
            TestDb.Run("pb_customers_parent", Settings, SelectTypes, Customers,
                "create table Sys_CustomerRelationUser (Customer_ID varchar(10), CompanyUser varchar(20))",
                "insert into Sys_Setting values ('321', '3', '1')",
                "insert into Sys_Customer values ('5', '5', 'C05', N'总店', 'ZD', '0', 'True'), ('1', '1', 'C01', N'东方超市', 'DFCS', '5', 'True'), ('2', '2', 'C02', N'西城商店', 'XCSD', '5', 'True'), ('3', '3', 'C03', N'南门批发', 'NMPF', '1', 'True')",
                "insert into Sys_CustomerRelationUser values ('1', 'u1')");

            DataTable rows = PhoneEditionSetup.Edition("ReportPhoneInterface").GetCustomerList("pb_customers_parent", "u1", "5", "", "", "", "");

            Assert.Equal(new[] { "C01" }, PhoneEditionSetup.Column(rows, "Customer_Code"));
        }

        [Fact]
        public void P7_GetCustomerListSearchesCodeNameAndSpellWhenRightsAreOpen()
        {
            TestDb.Run("pb_customers_open", Settings, SelectTypes, Customers,
                "insert into Sys_Setting values ('321', '3', '0')",
                "insert into Sys_Customer values ('1', '1', 'C01', N'东方超市', 'DFCS', '0', 'True'), ('2', '2', 'C02', N'东方商店', 'DFSD', '0', 'True'), ('3', '3', 'C11', N'东方批发', 'DFPF', '0', 'True')");

            DataTable rows = PhoneEditionSetup.Edition("ReportPhoneInterface").GetCustomerList("pb_customers_open", "u1", "0", "C0", "东方", "", "DF");

            Assert.Equal(new[] { "C01", "C02" }, PhoneEditionSetup.Column(rows, "Customer_Code").OrderBy(c => c).ToArray());
        }

        [Fact]
        public void P9_UpdatePtypeRenamesTheProductAndSetsItsBarcode()
        {
            DbHelperSQL db = TestDb.Run("pb_updateptype",
                "create table PType (PTypeID varchar(10), UserCode varchar(20), FullName nvarchar(50), Barcode varchar(20), BTypeID varchar(10), isStop int)",
                "insert into PType values ('P1', 'A01', N'旧名', '', '', 0), ('P2', 'A02', N'别的', '', '', 0)");
            string json = "{\"PtypeID\":\"P1\",\"UserCode\":\"A01\",\"FullName\":\"新名\",\"Barcode\":\"6901\",\"Img\":\"\"}";

            PhoneEditionSetup.Edition("ReportPhoneInterface").UpdatePtype("pb_updateptype", json);

            DataRow row = db.Query("select FullName, Barcode from PType where PTypeID = 'P1'").Tables[0].Rows[0];
            Assert.Equal("新名", row["FullName"]);
            Assert.Equal("6901", row["Barcode"]);
        }

        [Fact]
        public void P9_UpdatePtypeRefusesAStyleCodeThatAnotherProductHas()
        {
            DbHelperSQL db = TestDb.Run("pb_updateptype_clash",
                "create table PType (PTypeID varchar(10), UserCode varchar(20), FullName nvarchar(50), Barcode varchar(20), BTypeID varchar(10), isStop int)",
                "insert into PType values ('P1', 'A01', N'旧名', '', '', 0), ('P2', 'A02', N'别的', '', '', 0)");
            string json = "{\"PtypeID\":\"P1\",\"UserCode\":\"A02\",\"FullName\":\"新名\",\"Barcode\":\"\",\"Img\":\"\"}";

            string answer = PhoneEditionSetup.Edition("ReportPhoneInterface").UpdatePtype("pb_updateptype_clash", json);

            Assert.Equal("与现有款号冲突！", answer);
            Assert.Equal("A01", db.GetFirstCell("select UserCode from PType where PTypeID = 'P1'"));
        }

        [Fact]
        public void P14_IfztExistsCountsSaleOrdersForBillsAndInvoicesForOtherTypes()
        {
            TestDb.Run("pb_ifzt",
                "create table st_saleorder (csodefine8 varchar(20))",
                "create table ICASTSOTOGENERALBILL (csodefine8 varchar(20))",
                "insert into st_saleorder values ('V1')",
                "insert into ICASTSOTOGENERALBILL values ('V2')");
            BasePhoneInterface edition = PhoneEditionSetup.Edition("ReportPhoneInterface");

            Assert.True(edition.ifztExists("pb_ifzt", ufbilltype.BILL, "V1"));
            Assert.False(edition.ifztExists("pb_ifzt", ufbilltype.PBILL, "V2"));
            Assert.True(edition.ifztExists("pb_ifzt", "26", "V2"));
            Assert.False(edition.ifztExists("pb_ifzt", "26", "V1"));
        }

        [Fact]
        public void P18_GetFZSaleDetailReportListsTheSalesOfTheProductsAndCustomersTheUserMaySee()
        {
            // No open bills: getUserPower gives PNum and BNum "0", so only the user's mapped products
            // and customers are listed.
            TestDb.RightsTables("pb_fzsale");
            TestDb.Run("pb_fzsale",
                "create table VchKC (VchCode int, VchType int, VchDate varchar(10), VchNum varchar(10), Boxes int, Writer int, Maker varchar(10), Remark varchar(10), STypeID varchar(5), KTypeID varchar(5), BTypeID varchar(5), ETypeID varchar(5))",
                "create table VchSale (VchCode int, PTypeID varchar(5), SizeID int, ColorID int, Qty int, Price decimal(18,2), Amt decimal(18,2))",
                "create table VchRetail (VchCode int, VchType int, VchDate varchar(10), VchNum varchar(10), Boxes int, Writer int, Maker varchar(10), Remark varchar(10), PTypeID varchar(5), SizeID int, ColorID int, Qty int, Price decimal(18,2), Amt decimal(18,2), STypeID varchar(5), KTypeID varchar(5), BTypeID varchar(5), ETypeID varchar(5))",
                "create table employee (EID int, PFullname nvarchar(10))",
                "create table PSize (PSizeID int, Size1 varchar(5))",
                "create table Color (ColorID int, ColorName nvarchar(5))",
                "create table PType (PTypeID varchar(5), PFullName nvarchar(20))",
                "create table ptypemap (PTypeID varchar(5), UserID varchar(10))",
                "create table btypemap (BTypeID varchar(5), UserID varchar(10))",
                "insert into VchKC values (1, 10, '2024-05-02', 'XS1', 1, 1, 'm', '', 'S1', 'K1', 'B1', 'E1'), (2, 10, '2024-05-03', 'XS2', 1, 1, 'm', '', 'S1', 'K1', 'B2', 'E1')",
                "insert into VchSale values (1, 'P1', 1, 1, 2, 50, 100), (2, 'P1', 1, 1, 1, 50, 50)",
                "insert into VchRetail values (3, 8, '2024-05-04', 'LS1', 0, 1, 'm', '', 'P2', 1, 1, 1, 30, 30, 'S1', 'K1', 'B1', 'E1')",
                "insert into employee values (1, N'张三')",
                "insert into PSize values (1, 'M')",
                "insert into Color values (1, N'红')",
                "insert into PType values ('P1', N'衬衫'), ('P2', N'裤子')",
                "insert into ptypemap values ('P1', 'u1'), ('P2', 'u1')",
                "insert into btypemap values ('B1', 'u1')");

            DataTable rows = PhoneEditionSetup.Edition("ReportPhoneInterface").GetFZSaleDetailReport("pb_fzsale", "", "S1", "2024-05-01", "2024-05-31", "", "", "", "", "u1", "", "", "");

            Assert.Equal(new[] { "XS1 销售出库 衬衫 张三 M 红 100", "LS1 销售单 裤子 张三 M 红 30" },
                rows.Rows.Cast<DataRow>().Select(r => string.Join(" ", r["VchNum"], r["TypeName"], r["PFullName"], r["Writer"], r["SizeName"], r["ColorName"], Convert.ToDecimal(r["Amt"]).ToString("0"))).ToArray());
        }

        private static void Dealers(string db)
        {
            TestDb.Run(db,
                "create table View_Dealers_Report (ETypeID int, ETypeID_ int, STypeID_ varchar(10), BTypeID_ varchar(10), lxje decimal(18,2), yfje decimal(18,2), ye decimal(18,2))",
                "create table ESUser (ETypeid int, UserID varchar(10))",
                "create table B_PosCustomer (BTypeID varchar(10), ETypeID int, [Total] decimal(18,2), PrivilegeAmount decimal(18,2), CashAmount decimal(18,2), BankAmount decimal(18,2), CouponAmount decimal(18,2), AliPay decimal(18,2), WxPay decimal(18,2))",
                "create table B_BasicCustomer (BTypeId varchar(10), Bnum varchar(10), BName nvarchar(20))",
                "create table B_BasicCustomerShType (BtypeId varchar(10), STypeId varchar(10), GrpID int)",
                "create table B_BasicCustomerSType (STypeId varchar(10), STypeName nvarchar(20))",
                "insert into View_Dealers_Report values (7, 7, '00000', 'D1', 100, 40, 60)",
                "insert into ESUser values (8, 'u2')",
                "insert into B_PosCustomer values ('00000', 7, 500, 10, 100, 50, 0, 20, 20)",
                "insert into B_BasicCustomer values ('D1', 'N1', N'一号经销商')",
                "insert into B_BasicCustomerShType values ('D1', '00000', 3)",
                "insert into B_BasicCustomerSType values ('00000', N'总部')");
        }

        [Fact]
        public void P19_GetDealersBTypeAPTotalReportGivesWhatTheDealerHasStillToReceive()
        {
            Dealers("pb_dealers");

            // "-1" is the administrator, who sees every employee's receivables
            DataTable rows = PhoneEditionSetup.Edition("ReportPhoneInterface").GetDealersBTypeAPTotalReport("pb_dealers", "", "D1", 0, "-1");

            DataRow row = Assert.Single(rows.Rows.Cast<DataRow>());
            Assert.Equal("一号经销商 总部 1", row["BName"] + " " + row["STypeName"] + " " + row["Grade"]);
            Assert.Equal(300m, Convert.ToDecimal(row["Receivable"]));
            Assert.Equal(-300m, Convert.ToDecimal(row["ReceivablesMoneyMoney"]));
        }

        [Fact]
        public void P19_GetDealersBTypeAPTotalReportHidesAnotherEmployeesReceivablesFromAUser()
        {
            Dealers("pb_dealers_user");

            DataTable rows = PhoneEditionSetup.Edition("ReportPhoneInterface").GetDealersBTypeAPTotalReport("pb_dealers_user", "", "D1", 0, "u2");

            Assert.Empty(rows.Rows);
        }

        [Fact]
        public void P11_GetPriceTrackOnLineTakesTheProductsSeparatedByBars()
        {
            TestDb.Run("pb_pricetrack_bars",
                "create table fz_s_GetPriceTrackOnLineBillType (object_id int, object_name nvarchar(20), tableName varchar(20), ppricetypeid int, PriceName nvarchar(20), BTypeID varchar(10), PtypeId varchar(10))",
                "insert into fz_s_GetPriceTrackOnLineBillType values (1, N'销售单', 'T1', 1, N'批发价', 'B1', 'P1'), (2, N'销售单', 'T2', 1, N'批发价', 'B1', 'P2'), (3, N'销售单', 'T3', 1, N'批发价', 'B1', 'P3')");

            DataTable rows = PhoneEditionSetup.Edition("ReportPhoneInterface").GetPriceTrackOnLine("pb_pricetrack_bars", "P1|P2", "B1", "");

            Assert.Equal(new[] { "T1", "T2" }, PhoneEditionSetup.Column(rows, "TableName").OrderBy(t => t).ToArray());
        }

        [Fact]
        public void P22_GetXuyifangListsTheUsersAndTheDepartmentsFeeBillsOfTheDay()
        {
            TestDb.Run("pb_xuyifang",
                "create table T_BB_AwaitPayFee (FDate datetime, FBillerID int, FDept int)",
                "create table T_Base_User (FItemID int, FLinkID varchar(10))",
                "create table T_Base_Emp (FNumber varchar(10), FDeptID int)",
                "insert into T_BB_AwaitPayFee values ('2024-05-02 09:30:00', 1, 10), ('2024-05-02 15:00:00', 2, 10), ('2024-05-03 09:00:00', 1, 10), ('2024-05-02 10:00:00', 3, 20)",
                "insert into T_Base_User values (1, 'E01'), (2, 'E02')",
                "insert into T_Base_Emp values ('E01', 10)");

            DataTable rows = PhoneEditionSetup.Edition("PhoneBTypeApTotalReport").GetXuyifang("E01", "2024-05-02", "pb_xuyifang");

            Assert.Equal(new[] { "我的费用单", "部门费用单", "部门费用单" }, PhoneEditionSetup.Column(rows, "shuoming"));
        }

        [Fact]
        public void P23_GetListBySignTypeAllListsTheBillsNewestFirst()
        {
            TestDb.Run("pb_signtype",
                "create table v_ProductionAuditBillCount (BillCode varchar(20), BillDate varchar(20))",
                "insert into v_ProductionAuditBillCount values ('B1', '2024-01-02'), ('B2', '2024-03-01'), ('B3', '2024-02-01')");

            DataSet all = PhoneEditionSetup.Edition("ReportPhoneInterface").GetListBySignType("pb_signtype", "", "ALL");
            DataSet none = PhoneEditionSetup.Edition("ReportPhoneInterface").GetListBySignType("pb_signtype", "BillCode = 'B1'", "-2");

            Assert.Equal(new[] { "B2", "B3", "B1" }, PhoneEditionSetup.Column(all.Tables[0], "BillCode"));
            Assert.Empty(none.Tables[0].Rows);
        }

        [Fact]
        public void P25_GetPhotoListFiltersByDateAndUserAndNamesTheEmployee()
        {
            TestDb.Run("pb_photos",
                "create table PhotoRecord (STypeID_ varchar(10), MetailPath_ varchar(50), BillDate datetime, PhotoPath varchar(50), UserID_ varchar(10), UserID varchar(10), PersonName nvarchar(20), BTypeID varchar(10))",
                "create table Personnel (BillID varchar(10), UserName nvarchar(20))",
                "insert into PhotoRecord values ('S1', 'm1', '2024-05-02 10:00:00', 'a.jpg', '7', 'u7', N'记录人', 'T1'), ('S1', 'm2', '2024-05-03 09:00:00', 'b.jpg', '0', 'u7', N'店员', 'T1'), ('S1', 'm3', '2024-06-01 09:00:00', 'c.jpg', '7', 'u7', N'记录人', 'T1'), ('S1', 'm4', '2024-05-02 11:00:00', 'd.jpg', '7', 'u8', N'他人', 'T1')",
                "insert into Personnel values ('u7', N'张三')");

            DataTable rows = PhoneEditionSetup.Edition("ReportPhoneInterface").GetPhotoList("pb_photos", "2024-05-01", "2024-05-31", "", "u7", "", "");

            Assert.Equal(new[] { "a.jpg", "b.jpg" }, PhoneEditionSetup.Column(rows, "PhotoPath").OrderBy(p => p).ToArray());
            Assert.Equal("张三", rows.Select("PhotoPath = 'a.jpg'")[0]["UserName"]);
            Assert.Equal("店员", rows.Select("PhotoPath = 'b.jpg'")[0]["UserName"]);
        }

        [Fact]
        public void P27_InsertVipCardGivesTheIdOfTheCardItFindsByNumberAndName()
        {
            TestDb.Run("pb_insertvip",
                "create table VIPCard (ID varchar(36), CardNo varchar(20), Names nvarchar(20), Photo image)",
                "insert into VIPCard (ID, CardNo, Names) values ('7F1C', 'V001', N'王五')");
            BasePhoneInterface edition = PhoneEditionSetup.Edition("PhoneBTypeApTotalReport");

            Assert.Equal("7F1C", edition.InsertVipCard("pb_insertvip", new Model.InsertVip { CardNO = "V001", Person = "王五", PWD = "" }));
            Assert.Equal("-101", edition.InsertVipCard("pb_insertvip", new Model.InsertVip { CardNO = "V002", Person = "王五", PWD = "" }));
        }

        [Fact]
        public void P30_GetBTypeCYListGivesTheDealersOrderedBySpell()
        {
            TestDb.Run("pb_btypecy",
                "create table v_fzbtypedealers2 (BTypeId varchar(10), UnitName nvarchar(20), FullName nvarchar(50), Number varchar(10), SimpleSpell varchar(10), Image1 varchar(10), LineName nvarchar(10), Address nvarchar(20), LinkMan nvarchar(10), LinkMan1 nvarchar(10), LinkMobile1 varchar(20), IsStop int)",
                "insert into v_fzbtypedealers2 values ('B1', null, N'西城', 'N1', 'XC', '', '', '', '', '', '', 0), ('B2', N'东', N'东城', 'N2', 'DC', '', '', '', '', '', '', 0), ('B3', '', N'北城', 'N3', 'BC', '', '', '', '', '', '', 1)");

            DataTable rows = PhoneEditionSetup.Edition("ReportPhoneInterface").GetBTypeCYList("pb_btypecy", "where IsStop = 0");

            Assert.Equal(new[] { "B2", "B1" }, PhoneEditionSetup.Column(rows, "BTypeId"));
            Assert.Equal("", rows.Rows[1]["UnitName"]);
        }
    }

    [Collection("Database")]
    public class SolnoRenPhoneInterfaceJobs
    {
        [Fact]
        public void P8_GetPtypeListGivesTheProductsInUse()
        {
            TestDb.Run("pb_ptypelist",
                "create table T_Sys_Power_Setting (Power_ID int, Power_Set int, User_Id varchar(10), FMAdd_Flag varchar(5))",
                "create table T_BAS_Stock_Product_Info (PTypeID varchar(10), PTypeParentID varchar(10), PTypeCode varchar(10), PTypeName nvarchar(20), PYCode varchar(10), PTypeModel varchar(10), IsDeleted int, UseState int)",
                "insert into T_BAS_Stock_Product_Info values ('P1', '0', 'A1', N'手机', 'SJ', 'M1', 0, 1), ('P2', '0', 'A2', N'耳机', 'EJ', 'M2', 1, 1), ('P3', '0', 'A3', N'充电器', 'CDQ', 'M3', 0, 10), ('P4', '0', 'A4', N'手表', 'SB', 'M4', 0, 0)");

            DataTable rows = PhoneEditionSetup.Edition("SolnoRenPhoneInterface").GetPtypeList("pb_ptypelist", "u1", "", "", "", "", "", "");

            Assert.Equal(new[] { "P1", "P4" }, PhoneEditionSetup.Column(rows, "PTypeID").OrderBy(p => p).ToArray());
        }

        [Fact]
        public void P11_GetPriceTrackOnLineGivesTheCustomersPricesOfTheListedProducts()
        {
            TestDb.Run("pb_pricetrack",
                "create table PriceCommon (BTypeID varchar(10), PTypeID varchar(10), SaleSPrice1 decimal(18,2), SaleSPrice2 decimal(18,2), SaleSPrice3 decimal(18,2), SaleSPrice4 decimal(18,2), SaleSPrice5 decimal(18,2), SaleSPrice6 decimal(18,2), SaleSPrice7 decimal(18,2), SaleSPrice8 decimal(18,2), SaleSPrice9 decimal(18,2), SaleSPrice10 decimal(18,2))",
                "insert into PriceCommon values ('B1', 'P1', 10, 0, 0, 0, 0, 0, 0, 0, 0, 0), ('B1', 'P2', 20, 0, 0, 0, 0, 0, 0, 0, 0, 0), ('B1', 'P3', 30, 0, 0, 0, 0, 0, 0, 0, 0, 0), ('B2', 'P1', 11, 0, 0, 0, 0, 0, 0, 0, 0, 0)");

            DataTable rows = PhoneEditionSetup.Edition("SolnoRenPhoneInterface").GetPriceTrackOnLine("pb_pricetrack", "P1,P2", "B1", "");

            Assert.Equal(new[] { "10.00", "20.00" }, rows.Rows.Cast<DataRow>().Select(r => Convert.ToDecimal(r["SaleSPrice1"]).ToString("0.00")).OrderBy(p => p).ToArray());
        }

        [Fact]
        public void P27_GetVipCardRechargeListsTheCardsTopUpsInTheDateRange()
        {
            TestDb.Run("pb_recharge",
                "create table View_VipCardAccount (VIPCardCode varchar(10), Date varchar(10), PayAtypeID int, Payment_D int, Qty int, Money decimal(18,2), PrefMoney decimal(18,2))",
                "create table View_VipCardInfo (VIPCardCode varchar(10), VipCardName nvarchar(20), VipCardPhone varchar(20), ETypeID int, STypeID int, Date varchar(10), AddMoney decimal(18,2), SumMoney_D decimal(18,2), SumMoney decimal(18,2), SumPrefMoney decimal(18,2), Points int)",
                "create table PaymentType (PayAtypeID int, PayAtypeName nvarchar(10))",
                "create table EmpInfo (ETypeID int, ETypeName nvarchar(10))",
                "create table SystemType (STypeID int, STypeName nvarchar(10))",
                "insert into View_VipCardAccount values ('V1', '2024-05-02', 1, 1, 1, 200, 0), ('V1', '2024-06-02', 1, 1, 1, 300, 0), ('V2', '2024-05-03', 1, 1, 1, 50, 0)",
                "insert into View_VipCardInfo values ('V1', N'王五', '139', 1, 1, '2024-01-01', 0, 0, 0, 0, 0), ('V2', N'赵六', '138', 1, 1, '2024-01-01', 0, 0, 0, 0, 0)",
                "insert into PaymentType values (1, N'现金')");

            DataTable rows = PhoneEditionSetup.Edition("SolnoRenPhoneInterface").GetVipCardRecharge("pb_recharge", "V1", "u1", "2024-05-01", "2024-05-31");

            DataRow row = Assert.Single(rows.Rows.Cast<DataRow>());
            Assert.Equal(200m, Convert.ToDecimal(row["Money"]));
            Assert.Equal("现金", row["PayAtypeName"]);
            Assert.Equal("王五", row["VipCardName"]);
        }

        [Fact]
        public void GetStockListGivesEveryBillToAUserWithTheAllMemoRight()
        {
            TestDb.Run("pb_stocklist",
                "create table ETL_Parameter (canshu varchar(10), [value] varchar(5))",
                "create table ETL_EmpRight (empid varchar(10), rights varchar(20))",
                "create table yz_ck_finishmandeBill (ID int, AuditBillNo varchar(10), BillDate varchar(10), StatusID int, KTypeID int, MemID varchar(10), MaketTypeID int, Num int, memo nvarchar(20), creator varchar(10), created varchar(10))",
                "create table Types (id int, TypeName nvarchar(10))",
                "create table Employee (id varchar(10), Account varchar(10), FullName nvarchar(10), BrandMng varchar(20), EmpID varchar(10))",
                "create table Members (ID varchar(10), FullName nvarchar(10))",
                "create table interfaceBill (FBillID int, Version int)",
                "insert into ETL_Parameter values ('WXSWGD', '0')",
                "insert into ETL_EmpRight values ('E1', 'GO-ck-allmemo')",
                "insert into yz_ck_finishmandeBill values (1, 'CK1', '2024-05-02', 1, 1, '', 0, 2, '', 'E1', ''), (2, 'CK2', '2024-05-03', 1, 1, '', 0, 3, '', 'E2', '')");

            DataTable rows = PhoneEditionSetup.Edition("SolnoRenPhoneInterface").GetStockList("pb_stocklist", "E1", "j0001");

            Assert.Equal(new[] { "CK1", "CK2" }, PhoneEditionSetup.Column(rows, "BillNo").OrderBy(b => b).ToArray());
        }

        [Fact]
        public void GetFZFZGetBillCourseFiltersEveryBillNotOnlyTheLastKind()
        {
            const string Lines = "(fillitemsid_f int, outtypeid_f int, inttypeid_f int, defaultremark_f nvarchar(10), InVchCode varchar(10), OutVchCode varchar(10), UnitCost decimal(18,2), AverageCost decimal(18,2), outqty_f int, inqty_f int";
            TestDb.Run("pb_billcourse",
                "create table inout (VchCode varchar(10), VchType int, DirFlag int, [date] varchar(10), BillCode varchar(10), EtypeID_ varchar(10), KtypeID_ varchar(10), KtypeID2_ varchar(10), PtypeID_ varchar(10), num int, price decimal(18,2))",
                "create table faoutin " + Lines + ", inprice_f decimal(18,2), outprice_f decimal(18,2))",
                "create table fafixex " + Lines + ")",
                "create table fafixrc (RcVchCode varchar(10))",
                "insert into inout values ('V1', 81, 1, '2024-05-02', 'B1', 'E1', 'K1', 'K2', 'P1', 1, 10), ('V2', 81, 1, '2024-05-03', 'B2', 'E1', 'K1', 'K2', 'P2', 1, 10)");

            DataTable rows = PhoneEditionSetup.Edition("SolnoRenPhoneInterface").GetFZFZGetBillCourse("pb_billcourse", "", "", "所有", "", "", "", "", "P2", "", "", "u1", "");

            Assert.NotEmpty(rows.Rows);
            Assert.All(PhoneEditionSetup.Column(rows, "BillCode"), code => Assert.Equal("B2", code));
        }

        [Fact]
        public void IfztExistsFindsTheOrdersInUse()
        {
            TestDb.Run("pb_ifzt",
                "create table Sporderinf (id int, vch varchar(10), UploadStatus int, UsedStatus int)",
                "insert into Sporderinf values (1, 'V1', 0, 1), (2, 'V2', 0, 0)");
            BasePhoneInterface edition = PhoneEditionSetup.Edition("SolnoRenPhoneInterface");

            Assert.True(edition.ifztExists("pb_ifzt", "9999", "V1"));
            Assert.False(edition.ifztExists("pb_ifzt", "9999", "V2"));
        }

        [Fact]
        public void GetBTypeAPTotalLinerReportGivesAUserWithoutFullRightsTheLinesOfHisId()
        {
            TestDb.RightsTables("pb_liner_user");
            TestDb.Run("pb_liner_user",
                "create table View_GatheringDetail (rpAmount decimal(18,2), rpBTypeID varchar(10), fzrid varchar(10), rpDate varchar(20))",
                "create table View_ARInvoiceentry (TotalAmount decimal(18,2), BTypeID varchar(10), STypeID varchar(10), boxDate varchar(20))",
                "create table t_Organization (ItemID varchar(10), FullName nvarchar(20), Number varchar(10))",
                "create table t_StaffGroup (ItemID varchar(10), FullName nvarchar(20))",
                "insert into View_GatheringDetail values (100, '7', '0', '2024-05-02'), (50, '8', '0', '2024-05-02')",
                "insert into View_ARInvoiceentry values (300, '7', '', '2024-05-03')",
                "insert into t_Organization values ('7', N'城南超市', 'C7')");

            DataTable rows = PhoneEditionSetup.Edition("SolnoRenPhoneInterface").GetBTypeAPTotalLinerReport("pb_liner_user", "", "1001", 0, "7", "");

            Assert.Equal(new[] { "C7" }, PhoneEditionSetup.Column(rows, "客户编码"));
        }
    }

    [Collection("Database")]
    public class SolnoRenSqliteExportJobs
    {
        [Fact]
        public void P29_FillSqliteStopsWhenTheDatabaseReportsNoRowsForItsFirstStatement()
        {
            // The edition rebuilds its sync tables with DROP/CREATE TABLE through ExecuteSql and goes
            // on only while that gives a count of 0 or more; SQL Server gives -1 for such statements.
            DbHelperSQL db = TestDb.Run("pb_fillsqlite",
                "create table h_T_SMS_edition (FIsTongbu int)",
                "insert into h_T_SMS_edition values (0)",
                "create table v_BasicInfo_Release (FNumber varchar(10), FName nvarchar(20), FSelect int)",
                "insert into v_BasicInfo_Release values ('R1', N'甲', 1)");
            string file = Path.Combine(Path.GetTempPath(), "pb_fillsqlite_" + Guid.NewGuid().ToString("N") + ".db");

            bool done = PhoneEditionSetup.Edition("SolnoRenPhoneInterface").Belrator_PriceType_BasicInfoData_FillSqlite("pb_fillsqlite", "Data Source=" + file, "1", "SolnoRenPhoneInterface");

            Assert.False(done);
            Assert.False(File.Exists(file));
            Assert.Equal(0, Convert.ToInt32(db.GetFirstCell("select FIsTongbu from h_T_SMS_edition")));
        }
    }

    [Collection("Database")]
    public class BillCourseReaderJobs
    {
        private static void Bills(string db)
        {
            TestDb.Run(db,
                "create table t_USER (FCode varchar(10), FName nvarchar(20), FOrdinal int)",
                "create table t_WXBillMain (FID int, FCode varchar(20), FDate varchar(10), FCreatedate varchar(10), FAuditDatetime varchar(20), FEtypeID_ int, FKtypeID_ int, FKtypeID2_ int, FPuserID_ varchar(10), FAuditor_ varchar(10), FSFlag int, FDelFlag_ varchar(1), FstateID int, FPreMemo nvarchar(20), FAmount decimal(18,2))",
                "create table t_WXType (FID int, FName nvarchar(20))",
                "create table t_WxBillState_1 (FID int)",
                "create table t_WXStore (FID int, FName nvarchar(20))",
                "create table t_WXBillMain_item (FID int)",
                "insert into t_USER values ('U1', N'张三', 1)",
                "insert into t_WXType values (21, N'调拨单')",
                "insert into t_WxBillState_1 values (1)",
                "insert into t_WXStore values (1, N'总仓'), (2, N'门店')",
                "insert into t_WXBillMain values (1, 'DB01', '2024-05-02', '2024-05-02', '', 21, 1, 2, 'U1', '', 1, '0', 1, '', 100), (2, 'DB02', '2024-05-03', '2024-05-03', '', 21, 1, 2, 'U1', '', 0, '0', 1, '', 50), (3, 'DB03', '2024-05-04', '2024-05-04', '', 21, 1, 2, 'U1', '', 1, '1', 1, '', 70)",
                "insert into t_WXBillMain_item values (1), (1), (2)");
        }

        private static DataTable Course(string db, string state)
        {
            return PhoneEditionSetup.Edition("BillCourseReader").GetFZFZGetBillCourse(db, "2024-05-01", "2024-05-31", state, "", "", "", "", "", "", "", "U1", "");
        }

        [Fact]
        public void P17_GetFZFZGetBillCourseListsTheBillsWithTheirStateAndLineCount()
        {
            Bills("pb_billcourse");

            DataTable rows = Course("pb_billcourse", "");

            Assert.Equal(new[] { "DB01", "DB02" }, PhoneEditionSetup.Column(rows, "BillCode").OrderBy(c => c).ToArray());
            DataRow first = rows.Select("BillCode = 'DB01'")[0];
            Assert.Equal("已审核", first["Flag"]);
            Assert.Equal(2, Convert.ToInt32(first["TheCount"]));
            Assert.Equal("总仓", first["FKtypeID_"]);
            Assert.Equal("门店", first["FKtypeID2_"]);
        }

        [Fact]
        public void P17_GetFZFZGetBillCourseOfANumericStateListsTheBillsInThatState()
        {
            Bills("pb_billcourse_state");

            DataTable rows = Course("pb_billcourse_state", "1");

            Assert.Equal(new[] { "DB01", "DB03" }, PhoneEditionSetup.Column(rows, "BillCode").OrderBy(c => c).ToArray());
        }

        [Fact]
        public void P17_GetFZFZGetBillCourseRunsNoQueryForAStateThatIsNotANumber()
        {
            Bills("pb_billcourse_bad");

            Assert.Throws<InvalidOperationException>(() => Course("pb_billcourse_bad", "1' or '1'='1"));
        }
    }

    [Collection("Database")]
    public class PhoneDataSyncerJobs
    {
        [Fact]
        public void GetRalvetixOfAHandlerNameListsThePosSalesThatEmployeeHandled()
        {
            TestDb.Run("pb_syncer_ralvetix",
                "create table tRK_PosSale (Mobile varchar(20), Handler varchar(10), ContactMobile varchar(20), VipID varchar(10), [Date] varchar(10))",
                "create table tB_Employee (ItemID varchar(10), Name nvarchar(10))",
                "create table tCM_VipRelation (ContactMobile varchar(20), VipCardNo varchar(10))",
                "create table tCM_VipCard (VipCardNo varchar(10), BrandID varchar(10))",
                "create table tB_Brand (BrandID varchar(10), Name nvarchar(20))",
                "create table tCLOTH_SaleList (Mobile varchar(20), BillID varchar(10))",
                "create table tCLOTH_Sale (BillID varchar(10), DirectorID varchar(10), CheckDate varchar(10))",
                "insert into tB_Employee values ('E1', N'张三'), ('E2', N'李四')",
                "insert into tRK_PosSale values ('138', 'E1', '139', 'V1', '2024-05-02'), ('150', 'E2', '151', 'V2', '2024-05-02')",
                "insert into tCM_VipRelation values ('139', 'K1'), ('151', 'K2')",
                "insert into tCM_VipCard values ('K1', 'BR1'), ('K2', 'BR2')",
                "insert into tB_Brand values ('BR1', N'品牌甲'), ('BR2', N'品牌乙')");

            DataTable rows = PhoneEditionSetup.Edition("PhoneDataSyncer").GetRalvetix("张三", "2024-05-01", "pb_syncer_ralvetix");

            DataRow row = Assert.Single(rows.Rows.Cast<DataRow>());
            Assert.Equal("品牌甲 张三", row["BrandName"] + " " + row["HandlerName"]);
        }
    }
}
