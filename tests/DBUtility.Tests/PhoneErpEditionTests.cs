using System;
using System.Data;
using System.Linq;
using DBUtility.PhoneInterface;
using Xunit;

namespace DBUtility.Tests
{
    /// <summary>
    /// The phone editions ERPA8Lorlania, ERPV3DravoZo90, LanriRix, DraviDexPhoneInterface and the
    /// editions built on them: each job goes PhoneInterfaceManger → the edition → DbHelperSQL → the
    /// SQL Server stand-in, on tables each test creates in a database of its own.
    /// </summary>
    internal static class PhoneErpEditions
    {
        public static BasePhoneInterface Edition(string name)
        {
            return PhoneInterfaceManger.getPhoneInterfaceVersion(name);
        }
    }

    public class PhoneEditionFactoryTests
    {
        [Theory]
        [InlineData("ERPA8Lorlania")]
        [InlineData("ERPA8Top91")]
        [InlineData("ERPA8Top92")]
        [InlineData("ERPA8Top93")]
        [InlineData("ERPA8Top94")]
        [InlineData("ERPA8Top95")]
        [InlineData("ERPA8Top96")]
        [InlineData("ERPA8Top97")]
        [InlineData("ERPA8Top98")]
        [InlineData("ERPA8Top981")]
        [InlineData("ERPV3DravoZo90")]
        [InlineData("ERPV3DravoZo91")]
        [InlineData("ERPV3DravoZo92")]
        [InlineData("ERPV3DravoZo93")]
        [InlineData("ERPV3DravoZo94")]
        [InlineData("ERPV3DravoZo95")]
        [InlineData("ERPV3DravoZo96")]
        [InlineData("ERPV3DravoZo97")]
        [InlineData("ERPV3DravoZo98")]
        [InlineData("ERPV3DravoZo981")]
        [InlineData("ErpPhoneService")]
        [InlineData("LanriRix")]
        [InlineData("ApprovalPhoneInterface")]
        [InlineData("PhoneUserHandler")]
        [InlineData("DRABEVOOrTop102")]
        [InlineData("DRABEVOOrTop103")]
        [InlineData("DRABEVOOrTop105")]
        [InlineData("DRABEVOOrTop106")]
        [InlineData("DRABEVOOrTop107")]
        [InlineData("DRABEVOOrTop110")]
        [InlineData("DRABEVOOrTop120")]
        [InlineData("DRABEVOOrTop125")]
        [InlineData("DRABEVOOrTop126")]
        [InlineData("DraviDexPhoneInterface")]
        public void TheFactoryMakesEachEditionByItsName(string edition)
        {
            BasePhoneInterface made = PhoneErpEditions.Edition(edition);

            Assert.Equal(edition, made.GetType().Name);
            Assert.Equal(edition, made.EditionName);
            Assert.Same(made, PhoneErpEditions.Edition(edition));
        }
    }

    [Collection("Database")]
    public class PhoneErpCustomerJobs
    {
        // P5: DraviDex looks the customer up by code or name; a known customer gives its id back and
        // is linked to the visit route (one not yet in the handbook gets a change request to approve).
        [Fact]
        public void AddBtypeOfAKnownCustomerGivesItsIdAndLinksTheRoute()
        {
            DbHelperSQL db = TestDb.Run("pc_addbtype",
                "create table ET_BType (BTypeID int, UserCode nvarchar(20), FullName nvarchar(50), BillTypeID nvarchar(5))",
                "insert into ET_BType values (7, N'C007', N'城南超市', '5')",
                "create table t_b_businesshandbook (id int, TypeId nvarchar(20))",
                "create table T_B_BusinessHandBook_UpdateBTemp (LegalPerson nvarchar(20), MobileNumber nvarchar(20), TypeName nvarchar(50), TypeId nvarchar(20), ChangeTypeID nvarchar(20), OldAddress nvarchar(50), NewAddress nvarchar(50), ModifyReason nvarchar(50), LineId nvarchar(20), UpdateDate nvarchar(20), Longitude nvarchar(20), Latitude nvarchar(20), Distance nvarchar(20), Operator nvarchar(20), OperateDate nvarchar(20), DataFlag nvarchar(20), Image1 nvarchar(50), Image2 nvarchar(50), Image3 nvarchar(50), OperateTime nvarchar(20), Operatorid nvarchar(20), pricetype nvarchar(20), EditionName nvarchar(20), SCDUpDate nvarchar(20), shenhe nvarchar(20), fullname nvarchar(50))",
                "create table t_r_coustmerupdate (ubtypeid nvarchar(20), ubserverid nvarchar(20), hostname nvarchar(20), uploadstatus nvarchar(10), loginid nvarchar(20))");

            string id = PhoneErpEditions.Edition("DraviDexPhoneInterface").AddBtype("pc_addbtype", "DraviDexPhoneInterface", "0", "C007", "城南超市", "南京路1号", "王五", "13900000000", "", "", "", "", "", "", "", "", "", "", "", "L1", "u1", "");

            Assert.Equal("7", id);
            DataTable route = db.Query("select ubtypeid, ubserverid, loginid from t_r_coustmerupdate").Tables[0];
            Assert.Equal(new[] { "7" }, TestDb.Column(route, "ubtypeid"));
            Assert.Equal("L1", route.Rows[0]["ubserverid"]);
            DataRow change = db.Query("select TypeId, TypeName, LegalPerson, MobileNumber, NewAddress, LineId, Operatorid from T_B_BusinessHandBook_UpdateBTemp").Tables[0].Rows.Cast<DataRow>().Single();
            Assert.Equal(new object[] { "7", "城南超市", "王五", "13900000000", "南京路1号", "L1", "u1" }, change.ItemArray);
        }

        [Fact]
        public void AddBtypeOfAnUnknownCustomerAnswersFullname()
        {
            TestDb.Run("pc_addbtype_new",
                "create table ET_BType (BTypeID int, UserCode nvarchar(20), FullName nvarchar(50), BillTypeID nvarchar(5))",
                "insert into ET_BType values (7, N'C007', N'城南超市', '4')");

            string id = PhoneErpEditions.Edition("DraviDexPhoneInterface").AddBtype("pc_addbtype_new", "DraviDexPhoneInterface", "0", "C007", "城南超市", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "u1", "");

            Assert.Equal("fullname", id);
        }

        // P5: a record of another type (not a customer) with the same code is not taken for the
        // customer.
        [Fact]
        public void AddBtypeTakesTheCustomerNotAnotherTypeWithTheSameCode()
        {
            TestDb.Run("pc_addbtype_type",
                "create table ET_BType (BTypeID int, UserCode nvarchar(20), FullName nvarchar(50), BillTypeID nvarchar(5))",
                "insert into ET_BType values (3, N'C007', N'城南仓库', '4')",
                "insert into ET_BType values (7, N'C007', N'城南超市', '5')");

            string id = PhoneErpEditions.Edition("DraviDexPhoneInterface").AddBtype("pc_addbtype_type", "DraviDexPhoneInterface", "0", "C007", "城南超市", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "u1", "");

            Assert.Equal("7", id);
        }

        // P7: the customer picker lists a parent and its children; a search by code replaces the
        // parent filter and must match code, name and spelling.
        [Fact]
        public void GetCustomerListSearchByCodeReplacesTheParentFilter()
        {
            TestDb.Run("pc_customers",
                "create table HR_Employee (EmployeeID nvarchar(10), EmpIDType nvarchar(5), ForbidStat nvarchar(5))",
                "create table HR_EmpContact (EmployeeID nvarchar(10), ContactID nvarchar(10), ForbidStat int)",
                "create table HR_EmpStockCondition (EmployeeID nvarchar(10), ConditionName nvarchar(50), ForbidStat nvarchar(5))",
                "create table Base_Contact (ContactID nvarchar(10), ContactCode nvarchar(10), ContactName nvarchar(20), MainTel nvarchar(20), Address nvarchar(50), PY nvarchar(10), Parid nvarchar(10), ForbidStat nvarchar(5))",
                "insert into Base_Contact values ('G1', '01', N'华东区', '', '', 'HDQ', '0', '1')",
                "insert into Base_Contact values ('C1', '0101', N'城南超市', '021-1', N'南京路', 'CNCS', 'G1', '1')",
                "insert into Base_Contact values ('C2', '0102', N'城北超市', '021-2', N'北京路', 'CBCS', 'G1', '0')",
                "insert into Base_Contact values ('C3', '0201', N'江北超市', '025-1', N'中山路', 'JBCS', 'G2', '1')");
            BasePhoneInterface edition = PhoneErpEditions.Edition("DraviDexPhoneInterface");

            DataTable underG1 = edition.GetCustomerList("pc_customers", "u1", "G1", "", "", "", "");
            DataTable byCode = edition.GetCustomerList("pc_customers", "u1", "G1", "0201", "江北超市", "", "JBCS");

            Assert.Equal(new[] { "01", "0101" }, TestDb.Column(underG1, "ContactCode"));
            Assert.Equal("华东区", underG1.Rows[1]["ParOrgName"]);
            Assert.Equal(new[] { "C3" }, TestDb.Column(byCode, "ContactID"));
        }

        // P7: the rights of the list follow the caller's own employee row, not the first enabled
        // employee's.
        [Fact]
        public void GetCustomerListTakesTheCallersOwnEmployeeType()
        {
            TestDb.Run("pc_customers_type",
                "create table HR_Employee (EmployeeID nvarchar(10), EmpIDType nvarchar(5), ForbidStat nvarchar(5))",
                "insert into HR_Employee values ('E1', '9', '1')",
                "insert into HR_Employee values ('u1', '1', '1')",
                "create table HR_EmpContact (EmployeeID nvarchar(10), ContactID nvarchar(10), ForbidStat int)",
                "create table HR_EmpStockCondition (EmployeeID nvarchar(10), ConditionName nvarchar(50), ForbidStat nvarchar(5))",
                "create table Base_Contact (ContactID nvarchar(10), ContactCode nvarchar(10), ContactName nvarchar(20), MainTel nvarchar(20), Address nvarchar(50), PY nvarchar(10), Parid nvarchar(10), ForbidStat nvarchar(5))",
                "insert into Base_Contact values ('G1', '01', N'华东区', '', '', 'HDQ', '0', '1')",
                "insert into Base_Contact values ('C1', '0101', N'城南超市', '021-1', N'南京路', 'CNCS', 'G1', '1')");

            DataTable dt = PhoneErpEditions.Edition("DraviDexPhoneInterface").GetCustomerList("pc_customers_type", "u1", "G1", "", "", "", "");

            Assert.Equal(new[] { "01", "0101" }, TestDb.Column(dt, "ContactCode"));
        }

        // P7: a department and its direct children, enabled ones only.
        [Fact]
        public void GetDepartmentListGivesTheDepartmentAndItsChildren()
        {
            TestDb.Run("pc_dept",
                "create table Base_Department (DepartmentID nvarchar(10), ParID nvarchar(10), DepartmentCode nvarchar(10), DepartmentName nvarchar(20), ForbidStat int)",
                "insert into Base_Department values ('D1', '0', '01', N'销售部', 1)",
                "insert into Base_Department values ('D2', 'D1', '0101', N'一组', 1)",
                "insert into Base_Department values ('D3', 'D1', '0102', N'二组', 0)",
                "insert into Base_Department values ('D4', 'D2', '010101', N'小组', 1)");

            DataTable dt = PhoneErpEditions.Edition("DraviDexPhoneInterface").GetDepartmentList("pc_dept", "u1", "D1");

            Assert.Equal(new[] { "01", "0101" }, TestDb.Column(dt, "DepartmentCode").OrderBy(c => c).ToArray());
        }
    }

    [Collection("Database")]
    public class PhoneErpProductJobs
    {
        // P8: the product's first picture as Base64, or the "no picture" answer.
        [Fact]
        public void ImagesGivesThePictureAsBase64()
        {
            DbHelperSQL db = TestDb.Run("pc_images",
                "create table at_tbPTypeImages (ETypeId nvarchar(10), ImageType int, deflag int, Picture image)");
            byte[] picture = { 1, 2, 3, 250 };
            db.Writre("insert into at_tbPTypeImages (ETypeId, ImageType, deflag, Picture) values ('P1', 0, 0, @Picture)", picture);

            BasePhoneInterface edition = PhoneErpEditions.Edition("DraviDexPhoneInterface");

            Assert.Equal(Convert.ToBase64String(picture), edition.images("pc_images", "P1"));
            Assert.Equal("没有图片", edition.images("pc_images", "P2"));
        }

        // P9: a changed product from the phone (JSON): name, codes and prices are written; with no
        // units and no pictures nothing else is touched.
        [Fact]
        public void UpdatePtypeWritesTheProductsNameAndPrices()
        {
            DbHelperSQL db = TestDb.Run("pc_updateptype",
                "create table pType (PtypeID nvarchar(10), Description nvarchar(50), FullName nvarchar(50), NamePY nvarchar(20), Barcode nvarchar(20), UseCode nvarchar(20), Standard nvarchar(20), Type nvarchar(20), Area nvarchar(20), SalePrice1 decimal(18,2), SalePrice2 decimal(18,2), SalePrice3 decimal(18,2), SalePrice4 decimal(18,2), SalePrice5 decimal(18,2), SalePrice6 decimal(18,2), SalePrice7 decimal(18,2), SalePrice8 decimal(18,2), SalePrice9 decimal(18,2), SalePrice10 decimal(18,2), RetailPrice decimal(18,2), TopSalePrice decimal(18,2), LowSalePrice decimal(18,2))",
                "insert into pType (PtypeID, FullName, SalePrice1, RetailPrice) values ('P1', N'旧名', 1, 1)",
                "insert into pType (PtypeID, FullName, SalePrice1, RetailPrice) values ('P2', N'别的', 1, 1)");
            string json = "{\"PtypeID\":\"P1\",\"UserCode\":\"A01\",\"FullName\":\"新手机\",\"NamePy\":\"XSJ\",\"Standard\":\"6寸\",\"Type\":\"X1\",\"Area\":\"深圳\",\"Comment\":\"O'Neil\",\"Barcode\":\"690\","
                + "\"Unit1\":\"\",\"Unit2\":\"\",\"Unit3\":\"\",\"SalePrice1\":\"1999\",\"SalePrice2\":\"1899\",\"SalePrice3\":\"0\",\"SalePrice4\":\"0\",\"SalePrice5\":\"0\",\"SalePrice6\":\"0\",\"SalePrice7\":\"0\",\"SalePrice8\":\"0\",\"SalePrice9\":\"0\",\"SalePrice10\":\"0\","
                + "\"RetailPrice\":\" 2099 \",\"TopSalePrice\":\"2199\",\"LowSalePrice\":\"1799\",\"ImageList\":[]}";

            Assert.Equal("OK", PhoneErpEditions.Edition("ERPV3DravoZo90").UpdatePtype("pc_updateptype", json));

            DataRow p1 = db.Query("select * from pType where PtypeID = 'P1'").Tables[0].Rows[0];
            Assert.Equal("新手机", p1["FullName"]);
            Assert.Equal("O'Neil", p1["Description"]);
            Assert.Equal("A01", p1["UseCode"]);
            Assert.Equal(1999m, Convert.ToDecimal(p1["SalePrice1"]));
            Assert.Equal(2099m, Convert.ToDecimal(p1["RetailPrice"]));
            Assert.Equal("别的", db.Query("select FullName from pType where PtypeID = 'P2'").Tables[0].Rows[0][0]);
        }

        // P9: a base unit new to the product is added once, with its 规格1 row.
        [Fact]
        public void UpdatePtypeAddsANewBaseUnitWithItsSpecification()
        {
            DbHelperSQL db = TestDb.Run("pc_updateunit",
                "create table t_Type (PtypeID nvarchar(10), Comment nvarchar(50), FullName nvarchar(50), NamePy nvarchar(20), Barcode nvarchar(20), UserCode nvarchar(20), Standard nvarchar(20), Type nvarchar(20), Area nvarchar(20))",
                "create table t_TypeSalePrice (PtypeID nvarchar(10), SalePrice nvarchar(10), SalePrice2 nvarchar(10), SalePrice3 nvarchar(10), SalePrice4 nvarchar(10), SalePrice5 nvarchar(10), SalePrice6 nvarchar(10), SalePrice7 nvarchar(10), SalePrice8 nvarchar(10), SalePrice9 nvarchar(10), SalePrice10 nvarchar(10), RetailPrice nvarchar(10), TopSalePrice nvarchar(10), LowSalePrice nvarchar(10))",
                "create table t_Unit (PtypeID nvarchar(10), UnitCode nvarchar(10))",
                "create table t_QtyUnit (UnitCode nvarchar(10), UnitName nvarchar(10), Divisor nvarchar(10))",
                "create table t_ptypeunit (PtypeID nvarchar(10), DetailType nvarchar(10), DetailContent nvarchar(10), UnitRate nvarchar(10))",
                "insert into t_Type (PtypeID, FullName) values ('P1', N'旧名')",
                "insert into t_TypeSalePrice (PtypeID, SalePrice) values ('P1', '1')",
                "insert into t_QtyUnit values (N'箱', N'箱', '12')");
            string json = "{\"PtypeID\":\"P1\",\"FullName\":\"新名\",\"Unit1\":\"箱\",\"Unit2\":\"\",\"Unit3\":\"\",\"SalePrice1\":\"5\",\"SalePrice2\":\"\",\"SalePrice3\":\"\",\"SalePrice4\":\"\",\"SalePrice5\":\"\",\"SalePrice6\":\"\",\"SalePrice7\":\"\",\"SalePrice8\":\"\",\"SalePrice9\":\"\",\"SalePrice10\":\"\",\"RetailPrice\":\"\",\"TopSalePrice\":\"\",\"LowSalePrice\":\"\",\"ImageList\":[]}";

            PhoneErpEditions.Edition("ERPA8Lorlania").UpdatePtype("pc_updateunit", json);

            Assert.Equal(new[] { "箱" }, TestDb.Column(db.Query("select UnitCode from t_Unit where PtypeID = 'P1'").Tables[0], "UnitCode"));
            Assert.Equal(new[] { "12" }, TestDb.Column(db.Query("select DetailContent from t_ptypeunit where PtypeID = 'P1' and DetailType = N'规格1'").Tables[0], "DetailContent"));
        }

        // P9: a second unit that the ERP already knows is linked to the product with its name,
        // its kind and the rate from the phone.
        [Fact]
        public void UpdatePtypeLinksAKnownSecondUnitToTheProduct()
        {
            DbHelperSQL db = TestDb.Run("pc_updateptype_unit",
                "create table pType (PtypeID nvarchar(10), Description nvarchar(50), FullName nvarchar(50), NamePY nvarchar(20), Barcode nvarchar(20), UseCode nvarchar(20), Standard nvarchar(20), Type nvarchar(20), Area nvarchar(20), SalePrice1 decimal(18,2), SalePrice2 decimal(18,2), SalePrice3 decimal(18,2), SalePrice4 decimal(18,2), SalePrice5 decimal(18,2), SalePrice6 decimal(18,2), SalePrice7 decimal(18,2), SalePrice8 decimal(18,2), SalePrice9 decimal(18,2), SalePrice10 decimal(18,2), RetailPrice decimal(18,2), TopSalePrice decimal(18,2), LowSalePrice decimal(18,2))",
                "insert into pType (PtypeID, FullName) values ('P1', N'手机')",
                "create table ptUnit (PtypeID nvarchar(10), UnitID nvarchar(10), UnitName nvarchar(10), TransferType nvarchar(5), Rate nvarchar(10))",
                "insert into ptUnit (UnitID, UnitName, TransferType, Rate) values (N'箱', N'箱', 'M', '1')");
            string json = "{\"PtypeID\":\"P1\",\"UserCode\":\"A01\",\"FullName\":\"手机\",\"NamePy\":\"\",\"Standard\":\"\",\"Type\":\"\",\"Area\":\"\",\"Comment\":\"\",\"Barcode\":\"\","
                + "\"Unit1\":\"\",\"Unit2\":\"箱\",\"UnitRate2\":\"12\",\"Unit3\":\"\",\"SalePrice1\":\"0\",\"SalePrice2\":\"0\",\"SalePrice3\":\"0\",\"SalePrice4\":\"0\",\"SalePrice5\":\"0\",\"SalePrice6\":\"0\",\"SalePrice7\":\"0\",\"SalePrice8\":\"0\",\"SalePrice9\":\"0\",\"SalePrice10\":\"0\","
                + "\"RetailPrice\":\"0\",\"TopSalePrice\":\"0\",\"LowSalePrice\":\"0\",\"ImageList\":[]}";

            Assert.Equal("OK", PhoneErpEditions.Edition("ERPV3DravoZo90").UpdatePtype("pc_updateptype_unit", json));

            DataRow linked = db.Query("select PtypeID, UnitID, UnitName, TransferType, Rate from ptUnit where PtypeID = 'P1'").Tables[0].Rows.Cast<DataRow>().Single();
            Assert.Equal(new object[] { "P1", "箱", "箱", "M", "12" }, linked.ItemArray);
        }

        // P9: LanriRix: a change sent without a barcode still writes unit 1 and its price; sent
        // again, it replaces the price and renames the second unit instead of adding rows.
        [Fact]
        public void UpdatePtypeOfLanriRixReplacesThePriceAndRenamesTheSecondUnit()
        {
            DbHelperSQL db = TestDb.Run("pc_updateptype_lr",
                "create table PType (PTypeID nvarchar(10), FullName nvarchar(50), NamePy nvarchar(20), UserCode nvarchar(20), Standard nvarchar(20), Type nvarchar(20), Area nvarchar(20), Comment nvarchar(50), LastModifyDate datetime)",
                "insert into PType (PTypeID, FullName) values ('P1', N'可乐')",
                "create table PItem (ItemID int, ItemType int, PTypeID nvarchar(10))",
                "create table PTypeBarcode (PTypeID nvarchar(10), Barcode nvarchar(20), Ordinal int)",
                "create table PTypeUnit (PTypeID nvarchar(10), Unit nvarchar(10), Ordinal int)",
                "create table PTypePrice (PTypeID nvarchar(10), PriceName nvarchar(20), Price nvarchar(10))");
            string json = "{\"PtypeID\":\"P1\",\"FullName\":\"可乐\",\"Unit1\":\"瓶\",\"Unit2\":\"{0}\",\"Unit3\":\"\",\"RetailPrice\":\"{1}\",\"SalePrice1\":\"\",\"SalePrice2\":\"\",\"SalePrice3\":\"\"}";
            BasePhoneInterface edition = PhoneErpEditions.Edition("LanriRix");

            edition.UpdatePtype("pc_updateptype_lr", json.Replace("{0}", "箱").Replace("{1}", "3"));
            edition.UpdatePtype("pc_updateptype_lr", json.Replace("{0}", "件").Replace("{1}", "3.5"));

            Assert.Equal(new[] { "瓶:1", "件:2" }, db.Query("select Unit, Ordinal from PTypeUnit where PTypeID = 'P1' order by Ordinal").Tables[0].Rows.Cast<DataRow>().Select(r => r["Unit"] + ":" + r["Ordinal"]).ToArray());
            Assert.Equal(new[] { "3.5" }, TestDb.Column(db.Query("select Price from PTypePrice where PTypeID = 'P1' and PriceName = 'RetailPrice'").Tables[0], "Price"));
        }

        // P11: the price kinds of a product: every kind reads its own price column.
        [Fact]
        public void GetPriceTrackOnLineListsThePriceKinds()
        {
            TestDb.Run("pc_pricetrack",
                "create table PType (PTypeID nvarchar(10), FName nvarchar(20), FNumber nvarchar(10), ShortCode nvarchar(10), CostPrice decimal(18,2), BatchPrice decimal(18,2), StandardPrice decimal(18,2), Agio1Price decimal(18,2), Agio2Price decimal(18,2), Agio3Price decimal(18,2), Agio4Price decimal(18,2), Agio5Price decimal(18,2))",
                "insert into PType values ('P1', N'手机', 'N1', 'sj', 10, 9, 12, 8, 7, 6, 5, 4)",
                "insert into PType values ('P2', N'无码', 'N2', '', 1, 1, 1, 1, 1, 1, 1, 1)");

            DataTable dt = PhoneErpEditions.Edition("ERPV3DravoZo90").GetPriceTrackOnLine("pc_pricetrack", "P1", "", "");

            Assert.Equal(new[] { "销售价格", "批发价格", "加盟价格", "特约价格", "会员一", "频道价格", "预付价格" }, TestDb.Column(dt, "BtypePrice"));
            Assert.Equal(new[] { 10m, 9m, 8m, 7m, 6m, 5m, 4m }, dt.Rows.Cast<DataRow>().Select(r => Convert.ToDecimal(r["StandardPrice"])).ToArray());
            Assert.Equal(new[] { 9m, 12m, 12m, 12m, 12m, 12m, 12m }, dt.Rows.Cast<DataRow>().Select(r => Convert.ToDecimal(r["PreferentialPrice"])).ToArray());
        }

        // P11: every price kind keeps to the asked product; a product with a short code that was
        // not asked for is not listed.
        [Fact]
        public void GetPriceTrackOnLineKeepsEachPriceKindToTheProduct()
        {
            TestDb.Run("pc_pricetrack_one",
                "create table PType (PTypeID nvarchar(10), FName nvarchar(20), FNumber nvarchar(10), ShortCode nvarchar(10), CostPrice decimal(18,2), BatchPrice decimal(18,2), StandardPrice decimal(18,2), Agio1Price decimal(18,2), Agio2Price decimal(18,2), Agio3Price decimal(18,2), Agio4Price decimal(18,2), Agio5Price decimal(18,2))",
                "insert into PType values ('P1', N'手机', 'N1', 'sj', 10, 9, 12, 8, 7, 6, 5, 4)",
                "insert into PType values ('P3', N'耳机', 'N3', 'ej', 1, 1, 1, 1, 1, 1, 1, 1)");

            DataTable dt = PhoneErpEditions.Edition("ERPV3DravoZo90").GetPriceTrackOnLine("pc_pricetrack_one", "P1", "", "");

            Assert.Equal(Enumerable.Repeat("P1", 7), TestDb.Column(dt, "PTypeID"));
        }

        // P12: a serial number in one warehouse.
        [Fact]
        public void GetSerialFindsTheSerialInTheWarehouse()
        {
            TestDb.Run("pc_serial",
                "create table PBase01 (ID int, VarcharID nvarchar(30), KTypeID nvarchar(10))",
                "insert into PBase01 values (1, 'SN001', 'K1')",
                "insert into PBase01 values (2, 'SN001', 'K2')");

            DataTable dt = PhoneErpEditions.Edition("DraviDexPhoneInterface").GetSerial("pc_serial", "", "K2", "SN001");

            Assert.Single(dt.Rows);
            Assert.Equal("2", dt.Rows[0]["ID"].ToString());
            Assert.Equal("SN001", dt.Rows[0]["SerialNo"]);
        }

        // P13: stock totals in base units; a unit without a rate counts 1, a type filter takes the
        // type and the types below it.
        [Fact]
        public void GetStockGoodsNumberSumsStockInBaseUnits()
        {
            TestDb.Run("pc_stocknum",
                "create table HHPC_Stock (P_TypeID nvarchar(10), K_TypeID nvarchar(10), U_TypeID nvarchar(10), S_ALLQty int, S_CYQty int, S_HPQty int, S_PGQty int, S_BFQty int, S_ZSQty int, S_ZGQty int, S_XSQty int, S_YCQty int)",
                "create table HHPC_GoodUnit (PTypeID nvarchar(10), TypeID nvarchar(10), ConvertRate int)",
                "create table HHPC_bt_Type (TypeID nvarchar(10), TypeTable nvarchar(5), TypeIDPath nvarchar(20))",
                "insert into HHPC_bt_Type values ('P1', 'PT', '0001')",
                "insert into HHPC_bt_Type values ('P2', 'PT', '000100')",
                "insert into HHPC_bt_Type values ('P3', 'PT', '0002')",
                "insert into HHPC_GoodUnit values ('P1', 'BOX', 12)",
                "insert into HHPC_Stock values ('P1', 'K1', 'BOX', 2, 0, 0, 0, 0, 0, 0, 0, 0)",
                "insert into HHPC_Stock values ('P2', 'K1', 'PCS', 5, 0, 0, 0, 0, 0, 0, 0, 0)",
                "insert into HHPC_Stock values ('P3', 'K1', 'PCS', 100, 0, 0, 0, 0, 0, 0, 0, 0)",
                "insert into HHPC_Stock values ('P1', 'K2', 'PCS', 1000, 0, 0, 0, 0, 0, 0, 0, 0)");

            DataTable dt = PhoneErpEditions.Edition("LanriRix").GetStockGoodsNumber("pc_stocknum", "K1", "0001");

            Assert.Equal(29m, Convert.ToDecimal(dt.Rows[0]["S_ALLQty"]));
        }

        // P13: the available quantity (sales plus CY less HP) is also counted in base units.
        [Fact]
        public void GetStockGoodsNumberCountsTheAvailableQuantityInBaseUnits()
        {
            TestDb.Run("pc_stockavail",
                "create table HHPC_Stock (P_TypeID nvarchar(10), K_TypeID nvarchar(10), U_TypeID nvarchar(10), S_ALLQty int, S_CYQty int, S_HPQty int, S_PGQty int, S_BFQty int, S_ZSQty int, S_ZGQty int, S_XSQty int, S_YCQty int)",
                "create table HHPC_GoodUnit (PTypeID nvarchar(10), TypeID nvarchar(10), ConvertRate int)",
                "create table HHPC_bt_Type (TypeID nvarchar(10), TypeTable nvarchar(5), TypeIDPath nvarchar(20))",
                "insert into HHPC_GoodUnit values ('P1', 'BOX', 12)",
                "insert into HHPC_Stock values ('P1', 'K1', 'BOX', 0, 1, 2, 0, 0, 0, 0, 3, 0)",
                "insert into HHPC_Stock values ('P2', 'K1', 'PCS', 0, 0, 1, 0, 0, 0, 0, 5, 0)");

            DataTable dt = PhoneErpEditions.Edition("LanriRix").GetStockGoodsNumber("pc_stockavail", "K1", "");

            Assert.Equal(28m, Convert.ToDecimal(dt.Rows[0]["S_KCYQty"]));
        }
    }

    [Collection("Database")]
    public class PhoneErpBillJobs
    {
        // P14: a contract bill counts as taken once its state is past 1 (types 1700/2500), or any
        // state other than 1 for other bill types.
        [Fact]
        public void IfztExistsFollowsTheBillType()
        {
            TestDb.Run("pc_ifzt",
                "create table tb_contractbill (vchcode int, estate int)",
                "insert into tb_contractbill values (10, 0)",
                "insert into tb_contractbill values (11, 2)");
            BasePhoneInterface edition = PhoneErpEditions.Edition("ERPV3DravoZo90");

            Assert.False(edition.ifztExists("pc_ifzt", "1700", "10"));
            Assert.True(edition.ifztExists("pc_ifzt", "1700", "11"));
            Assert.True(edition.ifztExists("pc_ifzt", "11", "10"));
            Assert.False(edition.ifztExists("pc_ifzt", "1700", "not a number"));
        }

        // P14: a bill type with no request table of its own is neither over nor used.
        [Fact]
        public void IfoverAndIfusedExistsOfOtherBillTypesAnswerFalse()
        {
            BasePhoneInterface edition = PhoneErpEditions.Edition("ERPA8Lorlania");

            Assert.False(edition.ifoverExists("pc_ifover", "0101", "V1"));
            Assert.False(edition.ifusedExists("pc_ifover", "0101", "V1"));
        }

        // P14: only contract bills (types 1700/2500) can be over-used or used; for any other type
        // both checks answer no.
        [Fact]
        public void IfoverExistsAndIfusedExistsOfAnotherBillTypeAnswerNo()
        {
            TestDb.Run("pc_ifover",
                "create table tb_contractbill (vchcode int, estate int)",
                "insert into tb_contractbill values (10, 1)");
            BasePhoneInterface edition = PhoneErpEditions.Edition("ERPV3DravoZo90");

            Assert.True(edition.ifoverExists("pc_ifover", "1700", "10"));
            Assert.False(edition.ifoverExists("pc_ifover", "11", "10"));
            Assert.False(edition.ifusedExists("pc_ifover", "11", "10"));
        }

        // P16: whether the e-mail belongs to a person who may audit.
        [Fact]
        public void GetIfAuditAsksThePersonTable()
        {
            TestDb.Run("pc_ifaudit",
                "create table Person (PersonID int, EMail nvarchar(50))",
                "insert into Person values (1, 'a@x.cn')");
            BasePhoneInterface edition = PhoneErpEditions.Edition("ERPV3DravoZo90");

            Assert.True(edition.GetIfAudit("pc_ifaudit", "a@x.cn"));
            Assert.False(edition.GetIfAudit("pc_ifaudit", "b@x.cn"));
        }

        // P17: the snapshot of one bill: its number, whether it is checked and its type's name.
        [Fact]
        public void GetBillLookFujinGivesTheBillsSnapshot()
        {
            TestDb.Run("pc_fujin_v3",
                "create table Base_BillNumber (BillNumberID nvarchar(10), Number nvarchar(20), BillID int, Checked_ int)",
                "create table Pub_Assistant_Approval (ID int, IParentID int, billid int, iscountersigned int, remark nvarchar(20), State int)",
                "create table Base_BillType (BillTypeID nvarchar(10), Description nvarchar(20))",
                "insert into Base_BillNumber values ('B1', 'XS-0001', 1, 1)",
                "insert into Base_BillNumber values ('B2', 'CG-0002', 2, 0)",
                "insert into Base_BillType values ('XS', N'销售单')");

            DataTable dt = PhoneErpEditions.Edition("ERPV3DravoZo90").GetBillLookFujin("pc_fujin_v3", "B1");

            Assert.Equal(new[] { "XS-0001" }, TestDb.Column(dt, "Number"));
            Assert.Equal("1", dt.Rows[0]["Checked"].ToString());
            Assert.Equal("销售单", dt.Rows[0]["Description"]);
        }

        // P17: the attachments of one bill.
        [Fact]
        public void GetBillLookFujinListsTheBillsAttachments()
        {
            TestDb.Run("pc_fujin",
                "create table PhotoStreamA (BillNumberID nvarchar(20), PhotoPath nvarchar(100), Top_Title nvarchar(20), PhotoTopUrl nvarchar(100))",
                "insert into PhotoStreamA values ('B1', '/p/1.jpg', N'门头', '/t/1.jpg')",
                "insert into PhotoStreamA values ('B2', '/p/2.jpg', N'货架', '/t/2.jpg')");

            DataTable dt = PhoneErpEditions.Edition("ERPA8Lorlania").GetBillLookFujin("pc_fujin", "B1");

            Assert.Equal(new[] { "/p/1.jpg" }, TestDb.Column(dt, "Body"));
            Assert.Equal("门头", dt.Rows[0]["Top_Title"]);
        }
    }

    [Collection("Database")]
    public class PhoneErpReportJobs
    {
        // P18: sales detail lines in the period and of the product, customer, warehouse and
        // salesperson the caller's conditions name.
        [Fact]
        public void GetSaleDetailReportListsTheSalesLines()
        {
            TestDb.RightsTables("pc_saledetail");
            TestDb.Run("pc_saledetail",
                "create table v3_SaleDetail (BILLID int, FeeID int, BillCode nvarchar(20), BillDate nvarchar(10), BillTag int, BillTagName nvarchar(10), BTypeID int, BTypeName nvarchar(20), CorrespondID int, CorrespondName nvarchar(20), TotalQty int, TotalAmount decimal(18,2), PTypeID int, PTypeName nvarchar(20), Material nvarchar(10), Sid int, ETypeID int, ETypeName nvarchar(20), MTypeNameTree nvarchar(20), Flag int, KTypeID int, KTypeName nvarchar(20), ServiceStaff nvarchar(10), Qty int, Amount decimal(18,2), Price decimal(18,2), Remark nvarchar(20), Supplier nvarchar(20), SReturnQty int, SAmount decimal(18,2), Source nvarchar(10))",
                "insert into v3_SaleDetail (BILLID, BillCode, BillDate, BTypeID, PTypeID, ETypeID, KTypeID, Flag, Qty, Amount) values (1, 'XS-1', '2024-05-02', 3, 5, 7, 1, 1, 2, 200)",
                "insert into v3_SaleDetail (BILLID, BillCode, BillDate, BTypeID, PTypeID, ETypeID, KTypeID, Flag, Qty, Amount) values (2, 'XS-2', '2024-06-02', 3, 5, 7, 1, 1, 1, 100)",
                "insert into v3_SaleDetail (BILLID, BillCode, BillDate, BTypeID, PTypeID, ETypeID, KTypeID, Flag, Qty, Amount) values (3, 'XS-3', '2024-05-03', 3, 6, 7, 1, 0, 1, 100)",
                "insert into v3_SaleDetail (BILLID, BillCode, BillDate, BTypeID, PTypeID, ETypeID, KTypeID, Flag, Qty, Amount) values (4, 'XS-4', '2024-05-04', 3, 5, 7, 1, 2, 1, 100)");

            DataTable dt = PhoneErpEditions.Edition("ERPV3DravoZo90").GetSaleDetailReport("pc_saledetail", "", "", "2024-05-01", "2024-05-31", "> 0", "= 5", "> 0", "= 3", "1", "", "", "", 0);

            Assert.Equal(new[] { "XS-1" }, TestDb.Column(dt, "BillCode"));
            Assert.Equal("1", dt.Rows[0]["PFlag"].ToString());
        }

        // P18: a bill-type condition keeps only the sales lines of that bill type.
        [Fact]
        public void GetSaleDetailReportTakesTheBillTypeCondition()
        {
            TestDb.RightsTables("pc_saledetail_type");
            TestDb.Run("pc_saledetail_type",
                "create table v3_SaleDetail (BILLID int, FeeID int, BillCode nvarchar(20), BillDate nvarchar(10), BillTag int, BillTagName nvarchar(10), BTypeID int, BTypeName nvarchar(20), CorrespondID int, CorrespondName nvarchar(20), TotalQty int, TotalAmount decimal(18,2), PTypeID int, PTypeName nvarchar(20), Material nvarchar(10), Sid int, ETypeID int, ETypeName nvarchar(20), MTypeNameTree nvarchar(20), Flag int, KTypeID int, KTypeName nvarchar(20), ServiceStaff nvarchar(10), Qty int, Amount decimal(18,2), Price decimal(18,2), Remark nvarchar(20), Supplier nvarchar(20), SReturnQty int, SAmount decimal(18,2), Source nvarchar(10))",
                "insert into v3_SaleDetail (BILLID, BillCode, BillDate, BillTag, BTypeID, PTypeID, ETypeID, KTypeID, Flag, Qty, Amount) values (1, 'XS-1', '2024-05-02', 2, 3, 5, 7, 1, 1, 2, 200)",
                "insert into v3_SaleDetail (BILLID, BillCode, BillDate, BillTag, BTypeID, PTypeID, ETypeID, KTypeID, Flag, Qty, Amount) values (2, 'TH-1', '2024-05-03', 6, 3, 5, 7, 1, 1, 1, 100)");

            DataTable dt = PhoneErpEditions.Edition("ERPV3DravoZo90").GetSaleDetailReport("pc_saledetail_type", "", "= 2", "2024-05-01", "2024-05-31", "> 0", "= 5", "> 0", "= 3", "1", "", "", "", 0);

            Assert.Equal(new[] { "XS-1" }, TestDb.Column(dt, "BillCode"));
        }

        // P18: the purchase statistics by supplier, with the supplier, product, warehouse,
        // department and employee given as bare codes: the supplier's purchase lines in the period.
        [Fact]
        public void GetProcurementSupplierStatTakesBareCodes()
        {
            TestDb.RightsTables("pc_procsupplier");
            TestDb.Run("pc_procsupplier",
                "create table ubb_file (ubb01 nvarchar(10), ubb03 nvarchar(10), ubb05 nvarchar(10), ubb07 decimal(18,2), ubb35 decimal(18,2))",
                "create table maa_file (maa01 nvarchar(10), maa02 nvarchar(10), maa03 nvarchar(10), maa05 nvarchar(10), maa10 nvarchar(10), maa14 nvarchar(10), maa15 nvarchar(10), maa23 nvarchar(10), maa97 nvarchar(10), maa100 nvarchar(20))",
                "create table pmn_file (pmn01 nvarchar(10), pmn04 nvarchar(10), pmn011 int, pmn09 decimal(18,2), pmn20 decimal(18,2), pmn33 decimal(18,2))",
                "create table pmm_file (pmm01 nvarchar(10), pmm04 nvarchar(10), pmm13 nvarchar(10), pmm22 decimal(18,2))",
                "create table pmc_file (pmc01 nvarchar(10), pmc03 nvarchar(20), pmc081 nvarchar(20))",
                "insert into ubb_file values ('M1', 'P1', 'U1', 2, 12.5)",
                "insert into ubb_file values ('M2', 'P1', 'U1', 3, 12.5)",
                "insert into maa_file values ('M1', 'B1', 'O1', 'S001', 'K1', 'E1', 'D1', N'采购进货', '', '2024-05-02')",
                "insert into maa_file values ('M2', 'B2', 'O1', 'S001', 'K1', 'E1', 'D1', N'采购进货', '', '2024-06-02')",
                "insert into pmn_file values ('O1', 'P1', 1, 1, 5, 12.5)",
                "insert into pmm_file values ('O1', 'S001', '', 100)",
                "insert into pmc_file values ('S001', N'城南供应', '')");

            DataTable dt = PhoneErpEditions.Edition("ERPV3DravoZo90").GetProcurementSupplierStat("pc_procsupplier", "", "2024-05-01", "2024-05-31", "K1", "P1", "E1", "S001", "D1", 10, "10000");

            Assert.Equal(new[] { "M1" }, TestDb.Column(dt, "pmm01"));
            Assert.Equal("城南供应", dt.Rows[0]["pmc03"]);
        }

        // P19: what a partner still owes on posted sales bills less what it paid on account: the
        // payables of the bills and the quantity shipped on them.
        [Fact]
        public void GetBTypeAPTotalLinerReportSumsPayablesLessPayments()
        {
            TestDb.RightsTables("pc_aptotal");
            TestDb.Run("pc_aptotal",
                "create table icstockbill (fruitbatchmanage int, BillType int, AllPayables decimal(18,2), allCollection decimal(18,2), WHID int, ReturnType int, Paytype int, ismixed int, VchInterID int, status int, ToAccountID int)",
                "create table HSstockbill (BatchNumber int, BillType int, billID int)",
                "create table icstockbillentry (InterID int, EntryID int, Buysl decimal(18,2), WarehShipsl decimal(18,2), discounttaxamount decimal(18,2))",
                "create table ETLBillInfo (billID int, PfromID int, BTypeID nvarchar(10))",
                "insert into icstockbill values (1, 2713, 100, 40, 1, 0, 1, 0, 0, 1, 0)",
                "insert into icstockbill values (2, 2714, 0, 20, 1, 0, 1, 0, 0, 1, 667)",
                "insert into icstockbill values (3, 2713, 500, 0, 1, 0, 1, 0, 0, 0, 0)",
                "insert into HSstockbill values (1, 2713, 10)",
                "insert into HSstockbill values (2, 2713, 11)",
                "insert into HSstockbill values (3, 2713, 12)",
                "insert into icstockbillentry values (1, 2, 0, 5, 60)",
                "insert into ETLBillInfo values (10, 667, 'B1')",
                "insert into ETLBillInfo values (11, 667, 'B1')",
                "insert into ETLBillInfo values (12, 667, 'B1')");

            DataTable dt = PhoneErpEditions.Edition("DraviDexPhoneInterface").GetBTypeAPTotalLinerReport("pc_aptotal", "", "B1", 0, "0", "");

            Assert.Equal(40m, Convert.ToDecimal(dt.Rows[0]["APTotal"]));
            Assert.Equal(5m, Convert.ToDecimal(dt.Rows[0]["WarehShipsl"]));
        }

        // P20: the cost lines of the edition's products, with names looked up and the price type's
        // name (无 when the parameter is missing), newest first.
        [Fact]
        public void GetCostReportListsTheCostLinesWithTheirNames()
        {
            TestDb.RightsTables("pc_cost");
            TestDb.Run("pc_cost",
                "create table hhpc_ptype (B_TypeID nvarchar(10), S_TypeID nvarchar(10), P_TypeID nvarchar(10), K_TypeID nvarchar(10), C_TypeID nvarchar(10), A_TypeID nvarchar(10), OprNO nvarchar(10), OprTime datetime, Updater nvarchar(10), UpdateTime datetime, O_TypeID nvarchar(10), GatherBType int)",
                "create table HHKC_Power (UserID nvarchar(10), RealName nvarchar(20))",
                "create table HHKC_Login (UserCode nvarchar(10), FullName nvarchar(20))",
                "create table HHPC_BT_Type (TypeTable nvarchar(5), TypeID nvarchar(10), TypeName nvarchar(20))",
                "create table HHPC_BT_Parameter (RepType int, Resv1 nvarchar(30), Resv2 int, RepTypeName nvarchar(20))",
                "insert into HHKC_Power values ('u9', N'赵六')",
                "insert into HHPC_BT_Type values ('KC', 'K1', N'总仓')",
                "insert into HHPC_BT_Type values ('BT', 'B1', N'城南超市')",
                "insert into hhpc_ptype (B_TypeID, S_TypeID, K_TypeID, OprNO, OprTime, Updater, GatherBType) values ('B1', 'S1', 'K1', 'F-1', '2024-05-01', 'u9', 0)",
                "insert into hhpc_ptype (B_TypeID, S_TypeID, K_TypeID, OprNO, OprTime, Updater, GatherBType) values ('B1', 'S1', 'K1', 'F-2', '2024-05-03', 'u9', 0)",
                "insert into hhpc_ptype (B_TypeID, S_TypeID, K_TypeID, OprNO, OprTime, Updater, GatherBType) values ('B1', 'S1', 'K1', 'F-3', '2024-05-04', 'u9', 1)");

            DataTable dt = PhoneErpEditions.Edition("LanriRix").GetCostReport("pc_cost", "", "", "", "", "", "admin");

            Assert.Equal(new[] { "F-2", "F-1" }, TestDb.Column(dt, "OprNO"));
            Assert.Equal("赵六", dt.Rows[0]["Updaters"]);
            Assert.Equal("总仓", dt.Rows[0]["KTypeName"]);
            Assert.Equal("城南超市", dt.Rows[0]["BTypeName"]);
            Assert.Equal("B1", dt.Rows[0]["B_TypeID"]);
            Assert.Equal("无", dt.Rows[0]["ETypeName"]);
        }
    }

    [Collection("Database")]
    public class PhoneErpVipJobs
    {
        // P27: a VIP card's purchases, each marked whether its receipt and its payment are handled.
        [Fact]
        public void GetVipCardConsumptionMarksTheHandledPurchases()
        {
            TestDb.Run("pc_vipuse",
                "create table VIP_XFJL (VipCardCode nvarchar(10), UserName nvarchar(20), SendDate datetime, BillAmount decimal(18,2), BillNumber nvarchar(10))",
                "create table VIP_XFJL_SKD (VipCardCode nvarchar(10), BillSkdNumber nvarchar(10), arpId int)",
                "create table VIP_XFJL_XSD (VipCardCode nvarchar(10), BillNumber nvarchar(10), payid int)",
                "insert into VIP_XFJL values ('V1', N'张三', '2024-05-02', 100, 'X1')",
                "insert into VIP_XFJL values ('V1', N'张三', '2024-05-09', 50, 'X2')",
                "insert into VIP_XFJL values ('V2', N'李四', '2024-05-09', 70, 'X3')",
                "insert into VIP_XFJL_SKD values ('V1', 'X1', 11)",
                "insert into VIP_XFJL_XSD values ('V1', 'X2', 21)");

            DataTable dt = PhoneErpEditions.Edition("LanriRix").GetVipCardConsumption("pc_vipuse", "V1", "u1", "2024-05-01", "2024-05-31", "", "", "");

            Assert.Equal(new[] { "100.00", "50.00" }, dt.Rows.Cast<DataRow>().OrderBy(r => r["SendDate"]).Select(r => Convert.ToDecimal(r["BillAmount"]).ToString("0.00")).ToArray());
            DataRow first = dt.Rows.Cast<DataRow>().OrderBy(r => r["SendDate"]).First();
            DataRow second = dt.Rows.Cast<DataRow>().OrderBy(r => r["SendDate"]).Last();
            Assert.Equal(new[] { "已处理", "未处理" }, new[] { first["shouji"].ToString(), first["ChuLi"].ToString() });
            Assert.Equal(new[] { "未处理", "已处理" }, new[] { second["shouji"].ToString(), second["ChuLi"].ToString() });
        }

        // P27: VIP cards found by a part of the holder's phone number.
        [Fact]
        public void GetVipCardFindsTheCardsByPartOfThePhoneNumber()
        {
            TestDb.Run("pc_vipcard",
                "create table t_vip_vipcard (vipcardcode nvarchar(10), vipcardgroup nvarchar(10), qty int, salebalance decimal(18,2), salepoint int, CardtypeId int, phone nvarchar(20))",
                "create table T_VIP_VipCardType (Id int, FullName nvarchar(20))",
                "insert into T_VIP_VipCardType values (1, N'金卡')",
                "insert into t_vip_vipcard values ('V1', 'G1', 1, 100, 10, 1, '13800001111')",
                "insert into t_vip_vipcard values ('V2', 'G1', 1, 50, 5, 1, '13900002222')");

            DataTable dt = PhoneErpEditions.Edition("LanriRix").GetVipCard("pc_vipcard", "", "", "0000111", "", "", "", "", "");

            Assert.Equal(new[] { "V1" }, TestDb.Column(dt, "VipCardCode"));
            Assert.Equal("金卡", dt.Rows[0]["VipCardName"]);
        }
    }

    [Collection("Database")]
    public class PhoneErpVisitJobs
    {
        // P22: this month's settled receipts of the salesperson and the people below them; with no
        // name, of everybody.
        [Fact]
        public void GetXuyifangSumsTheMonthsReceipts()
        {
            TestDb.Run("pc_xuyifang",
                "create table EStructure (ECode nvarchar(10), EName nvarchar(20), LevelID nvarchar(20), Estuff nvarchar(10))",
                "insert into EStructure values ('E1', N'张三', '01', 'S1')",
                "insert into EStructure values ('E2', N'李四', '0101', 'S2')",
                "insert into EStructure values ('E3', N'王五', '02', 'S3')",
                "create table Receipt (Maker nvarchar(10), Money decimal(18,2), Settle nvarchar(5), MakeTime datetime)",
                "insert into Receipt values ('E1', 100, '1', '2024-05-03')",
                "insert into Receipt values ('E2', 50, '2', '2024-05-20')",
                "insert into Receipt values ('E3', 70, '1', '2024-05-20')",
                "insert into Receipt values ('E1', 30, '1', '2024-04-30')",
                "insert into Receipt values ('E1', 10, '4', '2024-05-04')",
                "create table StockServe (ContractID int, Number int, Estuff nvarchar(10))",
                "create table Contract (ContractID int, SignTime datetime)");

            BasePhoneInterface edition = PhoneErpEditions.Edition("ERPA8Lorlania");

            Assert.Equal(150m, Convert.ToDecimal(edition.GetXuyifang("张三", "2024-05-31", "pc_xuyifang").Rows[0]["ReceipMoney"]));
            Assert.Equal(220m, Convert.ToDecimal(edition.GetXuyifang("", "2024-05-31", "pc_xuyifang").Rows[0]["ReceipMoney"]));
        }

        // P23: the sign-in statistics view that the sign type picks, filtered and in its order.
        [Fact]
        public void GetListBySignTypeReadsTheViewOfTheSignType()
        {
            TestDb.Run("pc_signtype",
                "create table vw_StatViewStockTotalDetail2 (BNum nvarchar(10), KNum int, Qty int)",
                "insert into vw_StatViewStockTotalDetail2 values ('B2', 1, 5)",
                "insert into vw_StatViewStockTotalDetail2 values ('B1', 1, 6)",
                "insert into vw_StatViewStockTotalDetail2 values ('B1', 2, 7)",
                "create table vw_StatViewAgeTtl2 (BNum nvarchar(10), KNum int, Qty int)");

            DataSet ds = PhoneErpEditions.Edition("ERPA8Lorlania").GetListBySignType("pc_signtype", "Qty > 5", "2");

            Assert.Equal(new[] { "7", "6" }, TestDb.Column(ds.Tables[0], "Qty"));
        }

        // P24: the notes on one customer in a date range, up to a state.
        [Fact]
        public void LookBTypeNoteListsTheCustomersNotes()
        {
            TestDb.Run("pc_note",
                "create table SELReplyTable (OrderID int, Createtime datetime, CreationID nvarchar(10), Comments nvarchar(50), State int, Bounder int, OrderTime datetime)",
                "create table T000001 (EmployeeId nvarchar(10), EmployeeName nvarchar(20))",
                "insert into T000001 values ('E1', N'张三')",
                "insert into SELReplyTable values (1, '2024-05-01', 'E1', N'缺货', 1, 9, '2024-05-01')",
                "insert into SELReplyTable values (2, '2024-05-02', 'E1', N'已补货', 3, 9, '2024-05-02')",
                "insert into SELReplyTable values (3, '2024-05-02', 'E1', N'别家', 1, 8, '2024-05-02')");

            DataTable dt = PhoneErpEditions.Edition("ERPV3DravoZo90").LookBTypeNote("pc_note", "E1", "9", "2024-05-02", "2024-05-31", "3", "");

            Assert.Equal(new[] { "已补货" }, TestDb.Column(dt, "Comments"));
            Assert.Equal("张三", dt.Rows[0]["EmployeeName"]);
        }

        // P25: the shop photos of a customer in a period and of the given types, newest first.
        [Fact]
        public void GetPhotoListFiltersThePhotos()
        {
            TestDb.Run("pc_photos",
                "create table Shop_ShopImageBox (Id int, scusid nvarchar(10), CreateBy nvarchar(10), imagetype int, createstamp datetime)",
                "insert into Shop_ShopImageBox values (1, 'C1', 'u1', 1, '2024-05-01')",
                "insert into Shop_ShopImageBox values (2, 'C1', 'u1', 2, '2024-05-03')",
                "insert into Shop_ShopImageBox values (3, 'C1', 'u1', 3, '2024-05-02')",
                "insert into Shop_ShopImageBox values (4, 'C2', 'u1', 1, '2024-05-02')",
                "insert into Shop_ShopImageBox values (5, 'C1', 'u1', 1, '2024-06-02')");

            DataTable dt = PhoneErpEditions.Edition("ERPA8Lorlania").GetPhotoList("pc_photos", "2024-05-01", "2024-05-31", "1,2", "u1", "C1", "");

            Assert.Equal(new[] { "2", "1" }, TestDb.Column(dt, "Id"));
        }

        // P25: with only a begin date, the photos from that day on.
        [Fact]
        public void GetPhotoListWithOnlyABeginDateTakesThePhotosFromThatDay()
        {
            TestDb.Run("pc_photos_from",
                "create table Shop_ShopImageBox (Id int, scusid nvarchar(10), CreateBy nvarchar(10), imagetype int, createstamp datetime)",
                "insert into Shop_ShopImageBox values (1, 'C1', 'u1', 1, '2024-05-01')",
                "insert into Shop_ShopImageBox values (2, 'C1', 'u1', 1, '2024-05-03')",
                "insert into Shop_ShopImageBox values (3, 'C1', 'u1', 1, '2024-06-02')");

            DataTable dt = PhoneErpEditions.Edition("ERPA8Lorlania").GetPhotoList("pc_photos_from", "2024-05-02", "", "", "u1", "C1", "");

            Assert.Equal(new[] { "3", "2" }, TestDb.Column(dt, "Id"));
        }
    }

    [Collection("Database")]
    public class PhoneErpSyncJobs
    {
        // P30: the products of the incremental sync, by the caller's condition.
        [Fact]
        public void GetPTypeCYListTakesTheCallersCondition()
        {
            TestDb.Run("pc_ptypecy",
                "create table PTypeCy (PTypeID int, Pnum nvarchar(10), Pname nvarchar(20), KTypeID int)",
                "insert into PTypeCy values (1, 'P1', N'手机', 1)",
                "insert into PTypeCy values (2, 'P2', N'耳机', 2)");

            DataTable dt = PhoneErpEditions.Edition("DraviDexPhoneInterface").GetPTypeCYList("pc_ptypecy", "KTypeID = 2");

            Assert.Equal(new[] { "P2" }, TestDb.Column(dt, "Pnum"));
        }

        // P30: the departments in use, for the phone's department list.
        [Fact]
        public void GetDepartmentCYListListsTheDepartmentsInUse()
        {
            TestDb.Run("pc_deptcy",
                "create table t_Department (Code int, UserCode nvarchar(10), Name nvarchar(20), Grade int, IsEnd int, IsStop int)",
                "insert into t_Department values (1, '01', N'销售部', 1, 1, 0)",
                "insert into t_Department values (2, '02', N'旧部门', 1, 1, 1)");

            DataTable dt = PhoneErpEditions.Edition("ERPA8Top96").GetDepartmentCYList("pc_deptcy", "");

            Assert.Equal(new[] { "01" }, TestDb.Column(dt, "UserCode"));
        }

        // P31: the server time the ERP keeps in its system values; a fixed time when it is empty.
        [Fact]
        public void GetTimesReadsTheErpSystemValue()
        {
            DbHelperSQL db = TestDb.Run("pc_times",
                "create table IFCSystemValue (FunctionId_ int, SystemParaID_ int, Interfacevalue nvarchar(30))",
                "insert into IFCSystemValue values (507, 105, '2024-05-06')");
            BasePhoneInterface edition = PhoneErpEditions.Edition("ERPV3DravoZo90");

            Assert.Equal("2024-05-06", edition.GetTimes("pc_times"));
            db.ExcueNoQuery("update IFCSystemValue set Interfacevalue = ''");
            Assert.Equal("4009-12-12 12:12:12", edition.GetTimes("pc_times"));
        }
    }
}
