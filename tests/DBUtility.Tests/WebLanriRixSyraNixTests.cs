using System;
using System.Data;
using System.Linq;
using DBUtility.WEBEditionName;
using Xunit;

namespace DBUtility.Tests
{
    /// <summary>
    /// The web editions LanriRix and SyraNixV81 and the classes that take all of their
    /// behaviour from them, each created by name as the start creates them.
    /// </summary>
    public class LanriRixSyraNixFactoryTests
    {
        [Theory]
        [InlineData("LanriRix", "LanriRix")]
        [InlineData("DRABEVOOrTop102", "LanriRix")]
        [InlineData("DRABEVOOrTop103", "LanriRix")]
        [InlineData("DRABEVOOrTop105", "LanriRix")]
        [InlineData("DRABEVOOrTop106", "LanriRix")]
        [InlineData("DRABEVOOrTop107", "LanriRix")]
        [InlineData("DRABEVOOrTop110", "LanriRix")]
        [InlineData("DRABEVOOrTop120", "LanriRix")]
        [InlineData("DRABEVOOrTop125", "LanriRix")]
        [InlineData("DRABEVOOrTop126", "LanriRix")]
        [InlineData("DRABEVOOrTopOnline100", "LanriRix")]
        [InlineData("DRABEVOOrTopOnline103", "LanriRix")]
        [InlineData("DRABEVOOrTopOnline105", "LanriRix")]
        [InlineData("HHPuJI120", "LanriRix")]
        [InlineData("HHPuJI916", "LanriRix")]
        [InlineData("SyraNixV81", "SyraNixV81")]
        [InlineData("SyraNixV82", "SyraNixV81")]
        [InlineData("SyraNixV85", "SyraNixV81")]
        [InlineData("SyraNixV94", "SyraNixV81")]
        [InlineData("SYLSV90", "SyraNixV81")]
        [InlineData("FoodPujiV81", "SyraNixV81")]
        public void EveryClassOfTheFamilyIsCreatedByItsName(string name, string family)
        {
            BaseWEBEditionName edition = WEBEditionNameManger.getPhoneInterfaceVersion(name);

            Assert.Equal(name, edition.GetType().Name);
            Type t = edition.GetType();
            while (t.Name != family)
            {
                t = t.BaseType;
            }
            Assert.Equal(typeof(BaseWEBEditionName), t.BaseType);
        }

        [Fact]
        public void W26_IsOrStopBranchStopsTheListedEditionsWithOrWithoutTrailingEquals()
        {
            BaseWEBEditionName lanri = WEBEditionNameManger.getPhoneInterfaceVersion("LanriRix");

            Assert.True(lanri.IsOrStopBranch("百集莲"));
            Assert.True(lanri.IsOrStopBranch("创百华天="));
            Assert.False(lanri.IsOrStopBranch("华凯欧科="));
            Assert.False(lanri.IsOrStopBranch(null));
        }
    }

    [Collection("Database")]
    public class LanriRixSyraNixJobs
    {
        private static BaseWEBEditionName Lanri
        {
            get { return WEBEditionNameManger.getPhoneInterfaceVersion("LanriRix"); }
        }

        private static BaseWEBEditionName Syra
        {
            get { return WEBEditionNameManger.getPhoneInterfaceVersion("SyraNixV81"); }
        }

        private const string UserRegester = "create table user_Regester (Id int, Uid nvarchar(20), ParentID nvarchar(20), RegionUserId nvarchar(20), remark nvarchar(50), CreatDate datetime)";
        private const string UserRows = "insert into user_Regester values (1, 'R1', 'P1', null, N'华北', '2024-01-01'), (2, 'R2', 'P2', null, N'华南', '2024-01-01'), "
            + "(3, 'C1', '', 'R1', N'一店', '2024-03-01'), (4, 'C2', '', 'R1', N'二店', '2024-05-01'), (5, 'C3', '', 'R2', N'三店', '2024-04-01')";

        [Fact]
        public void W1_GetCustomerPagesTheCustomersOfTheParentsRegionsNewestFirst()
        {
            TestDb.Run("wc_getcustomer", UserRegester, UserRows);

            DataTable dt = Lanri.GetCustomer("", 20, 1, "P1", "wc_getcustomer");

            Assert.Equal(new[] { "C2", "C1" }, dt.Rows.Cast<DataRow>().OrderBy(r => Convert.ToInt32(r["rowNum"])).Select(r => (string)r["Uid"]));
        }

        [Fact]
        public void W1_GetCustomerCountWithANameSearchesAcrossAllParents()
        {
            TestDb.Run("wc_customercount", UserRegester, UserRows);

            Assert.Equal(2, Lanri.GetCustomerCount("", "P1", "wc_customercount"));
            Assert.Equal(3, Lanri.GetCustomerCount("C", "P1", "wc_customercount"));
        }

        [Fact]
        public void W2_AddTradeAddsAnIndustryTypeOnceAndRevivesARemovedOne()
        {
            TestDb.Run("wc_addtrade",
                "create table RegionUser (RegID int, Reg_Name nvarchar(20), Reg_Code nvarchar(20), Parent_Id int, Cregion int, CLevel int, delstylle bit)",
                "insert into RegionUser values (7, N'家电', '', 4, 0, 4, 1)");

            Assert.True(Lanri.AddTrade("五金", "wc_addtrade"));
            Assert.False(Lanri.AddTrade("五金", "wc_addtrade"));
            Assert.True(Lanri.AddTrade("家电", "wc_addtrade"));

            DataTable dt = TestDb.Rows("wc_addtrade", "select Reg_Name, Parent_Id, CLevel, delstylle from RegionUser order by Reg_Name");
            Assert.Equal(2, dt.Rows.Count);
            Assert.Equal(4, Convert.ToInt32(dt.Select("Reg_Name = '五金'")[0]["CLevel"]));
            Assert.False(Convert.ToBoolean(dt.Select("Reg_Name = '家电'")[0]["delstylle"]));
        }

        [Fact]
        public void W3_UpOrDownSwapsTwoCustomersOfAVisitPlan()
        {
            TestDb.Run("wc_upordown",
                "create table SphdCusTomSub (customerid nvarchar(20), spid nvarchar(20), DISCOUNT int)",
                "insert into SphdCusTomSub values ('A', 'S1', 2), ('B', 'S1', 1), ('A', 'S2', 2)");

            Assert.Equal(2, Syra.UpOrDown("S1", 2, "A", "B", "up", "wc_upordown"));

            DataTable dt = TestDb.Rows("wc_upordown", "select customerid, spid, DISCOUNT from SphdCusTomSub order by spid, customerid");
            Assert.Equal(new[] { "1", "2", "2" }, TestDb.Column(dt, "DISCOUNT"));
        }

        [Fact]
        public void W4_GetStoreListsTheShopsUnderTheBranchesOfAParent()
        {
            TestDb.Run("wc_getstore",
                "create table Sys_Shop (ShopCode nvarchar(20), ShopName nvarchar(20), ParentShopID nvarchar(20), Flag int)",
                "insert into Sys_Shop values ('1', N'总店', '0', 1), ('2', N'华北', '1', 1), ('5', N'停用', '1', 0), "
                + "('3', N'北京', '2', 1), ('4', N'天津', '2', 1), ('6', N'旧店', '5', 1), ('7', N'关店', '2', 0)");

            DataTable dt = Syra.GetStore("1", "", 10, 0, "1", "wc_getstore");

            Assert.Equal(new[] { "3", "4" }, TestDb.Column(dt, "ShopCode"));
        }

        [Fact]
        public void W5_AddPtypeGroupThenEditCheckPtypeCodeFindsAnotherGroupWithTheCodeOrName()
        {
            TestDb.Run("wc_ptypegroup",
                "create table PTypeGroup (id int, PtypeCode nvarchar(20), PtypeName nvarchar(20), ParentID int, comment nvarchar(50), LastUpdateTime nvarchar(50))",
                "insert into PTypeGroup values (1, 'G01', N'饮料', 0, '', ''), (2, 'G02', N'零食', 0, '', '')");

            Assert.True(Lanri.AddPtypeGroup("G03", "日用", "新组", "wc_ptypegroup"));
            Assert.Equal("日用", TestDb.Rows("wc_ptypegroup", "select PtypeName from PTypeGroup where PtypeCode = 'G03'").Rows[0][0]);

            Assert.True(Lanri.EditCheckPtypeCode("2", "G01", "零食", "wc_ptypegroup"));
            Assert.True(Lanri.EditCheckPtypeCode("2", "G09", "饮料", "wc_ptypegroup"));
            Assert.False(Lanri.EditCheckPtypeCode("2", "G02", "零食", "wc_ptypegroup"));
        }

        [Fact]
        public void W5_EditCheckPtypeCodeRejectsAnIdThatIsNoNumber()
        {
            Assert.Throws<FormatException>(() => Lanri.EditCheckPtypeCode("2 or 1=1", "G01", "饮料", "wc_ptypegroup_bad"));
        }

        [Fact]
        public void W6_UpdatePtypeAlarmSetValueSetsTheStockLimitsOfOneProduct()
        {
            TestDb.Run("wc_alarmset",
                "create table CusPtypeStandard (BTypeID nvarchar(20), BillNumberID nvarchar(20), MinimumNumber nvarchar(20), MaximumNumber nvarchar(20), CusIsLock nvarchar(5))",
                "insert into CusPtypeStandard values ('B1', 'P1', '0', '0', '0'), ('B1', 'P2', '0', '0', '0')");

            Assert.Equal(1, Lanri.UpdatePtypeAlarmSetValue("B1", "5", "50", "1", "P1", "wc_alarmset"));
            Assert.Equal(1, Lanri.UpdatePtypeAlarmSetValue("B1", "1", "", "2", "P2", "wc_alarmset"));

            DataTable dt = TestDb.Rows("wc_alarmset", "select * from CusPtypeStandard order by BillNumberID");
            Assert.Equal(new[] { "5", "0" }, TestDb.Column(dt, "MinimumNumber"));
            Assert.Equal(new[] { "50", "0" }, TestDb.Column(dt, "MaximumNumber"));
            Assert.Equal(new[] { "0", "1" }, TestDb.Column(dt, "CusIsLock"));
        }

        [Fact]
        public void W7_GetExcelPtypeStockGivesTheStockUnderChineseHeadersLargestFirst()
        {
            TestDb.Run("wc_excelstock",
                "create table v_stocklist (ptypeid int, ptypeName nvarchar(20), pspec nvarchar(20), pUnits nvarchar(5), stock_qty decimal(18,2), stock_sum decimal(18,2), sellPrice decimal(18,2), outprice decimal(18,2), "
                + "LastInQty decimal(18,2), LastInPrice decimal(18,2), InPutTodayQty decimal(18,2), InPutYesterdayQty decimal(18,2), OutPutTodayQty decimal(18,2), OutPutYesterdayQty decimal(18,2), cusid nvarchar(20))",
                "create table v_typestock (id int, ptype_color nvarchar(10), color_type nvarchar(10))",
                "create table Ptype_Extend (ptype_id int)",
                "insert into v_stocklist values (1, N'玫瑰', N'云南', N'扎', 10, 100, 12, 8, 2.9, 30, 1, 2, 3, 4, 'C1'), "
                + "(2, N'百合', N'昆明', N'扎', 5, 300, 60, 50, 1, 10, 0, 0, 0, 0, 'C1'), (3, null, '', '', 1, 999, 0, 0, 0, 0, 0, 0, 0, 0, 'C1'), "
                + "(4, N'菊花', '', '', 1, 500, 0, 0, 0, 0, 0, 0, 0, 0, 'C2')",
                "insert into v_typestock values (1, N'红', N'单色'), (2, N'白', N'单色')");

            DataTable dt = Syra.GetExcelPtypeStock("", "", "C1", "", "wc_excelstock");

            Assert.Equal(new[] { "百合", "玫瑰" }, TestDb.Column(dt, "品种名称"));
            Assert.Equal("红", dt.Rows[1]["品种颜色"]);
            Assert.Equal(2, Convert.ToInt32(dt.Rows[1]["昨日库存量"]));
        }

        [Fact]
        public void W8_PricePrioritySetMoveSwapsTheSerialNumbersOfTwoPriceKeys()
        {
            TestDb.Run("wc_pricemove",
                "create table CountPriority (PassKey nvarchar(20), Serialnumber nvarchar(5))",
                "insert into CountPriority values ('K1', '2'), ('K2', '1'), ('K3', '3')");

            Assert.True(Syra.PricePrioritySetMove("K1", "2", "K2", "1", "wc_pricemove"));

            DataTable dt = TestDb.Rows("wc_pricemove", "select PassKey, Serialnumber from CountPriority order by PassKey");
            Assert.Equal(new[] { "1", "2", "3" }, TestDb.Column(dt, "Serialnumber"));
        }

        [Fact]
        public void W8_PricePrioritySetMoveWithoutTheSecondKeyChangesNothing()
        {
            Assert.False(Syra.PricePrioritySetMove("K1", "2", "", "1", "wc_pricemove_none"));
        }

        [Fact]
        public void W9_GetDataPagesTheMatchingCustomersFromAnOffsetWithTheirTotal()
        {
            TestDb.Run("wc_getdata",
                "create table V6Customer (LoginId nvarchar(20), CusName nvarchar(20), Nub nvarchar(20), Createtime datetime)",
                "insert into V6Customer values ('u1', N'北京花店', '1', '2024-01-01'), ('u1', N'北京果店', '2', '2024-03-01'), "
                + "('u1', N'北京茶店', '3', '2024-02-01'), ('u2', N'上海花店', '4', '2024-04-01')");
            int count = 0;

            DataTable dt = Syra.GetData("u1", "北京", "", 2, 1, ref count, "wc_getdata");

            Assert.Equal(3, count);
            Assert.Equal(new[] { "北京茶店", "北京花店" }, TestDb.Column(dt, "CusName"));
        }

        [Fact]
        public void W10_BoolHttpBillBtypeTellsWhetherAPromotionBillWasSaved()
        {
            TestDb.Run("wc_httpbill",
                "create table HttpBill (ID nvarchar(20), FItemID nvarchar(20), HttpBillName nvarchar(50))",
                "insert into HttpBill values ('1001', '1001', N'周末促销')");

            Assert.True(Lanri.BoolHttpBillBtype("1001", "wc_httpbill"));
            Assert.False(Lanri.BoolHttpBillBtype("1002", "wc_httpbill"));
        }

        [Fact]
        public void W11_ClearPromoDeletesThePromotionRowsThatHaveNoBillNumber()
        {
            string[] tables = { "PromoMactrl", "PromoPtype", "PromoPtype_List", "PromoEtype", "PromoStock" };
            TestDb.Run("wc_clearpromo", tables.SelectMany(t => new[]
            {
                "create table " + t + " (BillNumberID nvarchar(20), Memo nvarchar(20))",
                "insert into " + t + " values ('B1', 'keep'), ('', 'empty'), (null, 'none')",
            }).ToArray());

            Assert.True(Syra.ClearPromo("wc_clearpromo"));

            foreach (string t in tables)
            {
                Assert.Equal(new[] { "keep" }, TestDb.Column(TestDb.Rows("wc_clearpromo", "select Memo from " + t), "Memo"));
            }
        }

        [Fact]
        public void W12_GetMaxBIllcodeReadsTodaysStockInBillsOfTheType()
        {
            string today = DateTime.Now.ToString("yyyyMMdd");
            TestDb.Run("wc_maxbillcode",
                "create table aStockBill (dDate nvarchar(20), sCode nvarchar(20), sNumber int, aCivilID nvarchar(20), AutoDate nvarchar(8))",
                "insert into aStockBill values ('d', 'IN-01', 3, 'at_in01', '" + today + "'), ('d', 'IN-00', 2, 'at_in01', '20000101'), ('d', 'IN-02', 9, 'at_in02', '" + today + "')");

            DataTable dt = Lanri.GetMaxBIllcode("01", "wc_maxbillcode");

            Assert.Equal(new[] { "IN-01" }, TestDb.Column(dt, "sCode"));
        }

        private static void BillRecordTables(string db, bool withModifyRow)
        {
            TestDb.Run(db,
                "create table WHEI_BMODIFYBTYPELOG (id_code nvarchar(20), btype_code nvarchar(20), r_name nvarchar(20), address nvarchar(50), phone nvarchar(20), btype_nnme nvarchar(20), "
                + "title_code nvarchar(20), whyl_code nvarchar(20), person_logid nvarchar(20), tel nvarchar(20), shr_tel nvarchar(20))",
                "create table btype (btype_code nvarchar(20), r_name nvarchar(20), address nvarchar(50), phone nvarchar(20), btype_nnme nvarchar(20), title_code nvarchar(20), rqsj datetime)",
                "create table btypemodify (id int, btype_code nvarchar(20), id_code nvarchar(20), whyl_code nvarchar(20), person_logid nvarchar(20), cgsj datetime, tel nvarchar(20), shr_tel nvarchar(20))",
                "insert into WHEI_BMODIFYBTYPELOG values ('L1', 'K01', N'张三', N'新街口1号', '025-1', N'老张', 'T1', 'W9', 'u7', '138', '139')",
                "insert into btype values ('K01', N'李四', N'旧址', '025-0', N'小李', 'T0', null), ('K02', N'王五', '', '', '', '', null)");
            if (withModifyRow)
            {
                TestDb.Run(db, "insert into btypemodify values (1, 'K01', 'L1', 'W1', 'u1', null, '111', '112')");
            }
        }

        [Fact]
        public void W13_PLTJDataAppliesTheChangeLogToTheCustomerAndItsChangeRecord()
        {
            BillRecordTables("wc_pltjdata", true);

            Assert.True(Lanri.PLTJData("L1", "wc_pltjdata"));

            DataTable btype = TestDb.Rows("wc_pltjdata", "select * from btype order by btype_code");
            Assert.Equal(new[] { "张三", "王五" }, TestDb.Column(btype, "r_name"));
            Assert.Equal("新街口1号", btype.Rows[0]["address"]);
            Assert.NotEqual(DBNull.Value, btype.Rows[0]["rqsj"]);
            DataTable modify = TestDb.Rows("wc_pltjdata", "select * from btypemodify");
            Assert.Equal(1, modify.Rows.Count);
            Assert.Equal("W9", modify.Rows[0]["whyl_code"]);
            Assert.Equal("u7", modify.Rows[0]["person_logid"]);
            Assert.Equal("138", modify.Rows[0]["tel"]);
            Assert.Equal("139", modify.Rows[0]["shr_tel"]);
        }

        [Fact]
        public void W13_PLTJDataWithoutAChangeRecordUpdatesTheCustomerAndAddsTheChangeRecord()
        {
            BillRecordTables("wc_pltjdata_new", false);

            Assert.True(Lanri.PLTJData("L1", "wc_pltjdata_new"));

            Assert.Equal("张三", TestDb.Rows("wc_pltjdata_new", "select r_name from btype where btype_code = 'K01'").Rows[0][0]);
            DataTable modify = TestDb.Rows("wc_pltjdata_new", "select * from btypemodify where whyl_code = 'W9'");
            Assert.Equal(1, modify.Rows.Count);
            Assert.Equal("K01", modify.Rows[0]["btype_code"]);
            Assert.Equal("u7", modify.Rows[0]["person_logid"]);
        }

        [Fact]
        public void W13_PLTJDataOfAnUnknownLogChangesNothing()
        {
            BillRecordTables("wc_pltjdata_none", true);

            Assert.False(Lanri.PLTJData("L9", "wc_pltjdata_none"));

            Assert.Equal("李四", TestDb.Rows("wc_pltjdata_none", "select r_name from btype where btype_code = 'K01'").Rows[0][0]);
        }

        [Fact]
        public void W14_SaveAttendanceDataInsertsTheSettingsRowThenOverwritesIt()
        {
            TestDb.Run("wc_attendance",
                "create table KaoqinSetting (id int identity(1,1), KaoqinWeeks nvarchar(20), KaoqinBeginTime nvarchar(10), KaoqinEndTime nvarchar(10), KaoqinLAteTime nvarchar(10), KaoqinLAteTime2 nvarchar(10), "
                + "KaoqinoverTime nvarchar(10), KaoqinoverTime2 nvarchar(10), Kaoqincompanyaddress nvarchar(50), Kaoqincompanylat nvarchar(50), KaoqinCreateTime datetime, Kaoqinrange nvarchar(10), ifPhoto nvarchar(5))");

            Assert.True(Lanri.SaveAttendanceData("1,2,3,4,5", "09:00", "18:00", "10", "30", "19:00", "21:00", "新街口", "32.04,118.78", "300", "1", "wc_attendance"));
            Assert.True(Lanri.SaveAttendanceData("1,2,3,4,5,6", "08:30", "17:30", "10", "30", "19:00", "21:00", "新街口", "32.04,118.78", "500", "0", "wc_attendance"));

            DataTable dt = TestDb.Rows("wc_attendance", "select * from KaoqinSetting");
            Assert.Equal(1, dt.Rows.Count);
            Assert.Equal("1,2,3,4,5,6", dt.Rows[0]["KaoqinWeeks"]);
            Assert.Equal("08:30", dt.Rows[0]["KaoqinBeginTime"]);
            Assert.Equal("500", dt.Rows[0]["Kaoqinrange"]);
        }

        [Fact]
        public void W15_ifdateIsTrueOnlyForAHolidayThatCountsForAttendance()
        {
            TestDb.Run("wc_ifdate",
                "create table HolidayrulesDetail (HolidayDate nvarchar(10), IsCaculateAttendance int)",
                "insert into HolidayrulesDetail values ('2024-10-01', 1), ('2024-10-02', 0)");

            Assert.True(Lanri.ifdate("2024-10-01", "wc_ifdate"));
            Assert.False(Lanri.ifdate("2024-10-02", "wc_ifdate"));
            Assert.False(Lanri.ifdate("2024-10-03", "wc_ifdate"));
        }

        [Fact]
        public void W16_GetCallPlanningListPagesTheLoginsPlansNewestFirst()
        {
            TestDb.Run("wc_callplanning",
                "create table Sales_Call_Planning (billid int, createby nvarchar(20), createdate nvarchar(10), enddate nvarchar(10))",
                "insert into Sales_Call_Planning values (1, 'u1', '2024-05-01', ''), (2, 'u1', '2024-05-03', ''), (3, 'u1', '2024-05-02', ''), (4, 'u2', '2024-05-09', '')");
            int count = 0;

            DataTable dt = Syra.GetCallPlanningList(1, 2, ref count, "u1", "", "", "wc_callplanning");

            Assert.Equal(3, count);
            Assert.Equal(new[] { "3", "1" }, TestDb.Column(dt, "billid"));
        }

        [Fact]
        public void W17_AddImgTypeAddsATypeWithTheNextCode()
        {
            TestDb.Run("wc_addimgtype",
                "create table OrderImestop (typeusercode nvarchar(10), typename nvarchar(20), isstop int, phase nvarchar(5))",
                "insert into OrderImestop values ('0007', N'门头', 0, '1'), ('0003', N'货架', 0, '1')");

            Assert.True(Lanri.AddImgType("陈列", "wc_addimgtype"));

            DataTable dt = TestDb.Rows("wc_addimgtype", "select typeusercode, isstop from OrderImestop where typename = N'陈列'");
            Assert.Equal("0008", dt.Rows[0]["typeusercode"]);
            Assert.Equal(0, Convert.ToInt32(dt.Rows[0]["isstop"]));
        }

        [Fact]
        public void W18_DeleteCommoditiesPhotoesClearsTheSecondPictureOfAProduct()
        {
            TestDb.Run("wc_delphotoes",
                "create table TPType (typeid nvarchar(10), count nvarchar(5), spic0 nvarchar(20))",
                "create table TTypePicture (ptypeid nvarchar(10), count int, ppic nvarchar(20))",
                "insert into TPType values ('P1', '1', 'b.jpg'), ('P1', '0', 'a.jpg')",
                "insert into TTypePicture values ('P1', 0, 'a.jpg'), ('P1', 1, 'b.jpg'), ('P2', 1, 'c.jpg')");

            Assert.Equal(1, Lanri.DeleteCommoditiesPhotoes("P1", "1", "wc_delphotoes"));

            Assert.Equal(new[] { "a.jpg", "" }, TestDb.Column(TestDb.Rows("wc_delphotoes", "select spic0 from TPType order by count"), "spic0"));
            Assert.Equal(new[] { "a.jpg", "", "c.jpg" }, TestDb.Column(TestDb.Rows("wc_delphotoes", "select ppic from TTypePicture order by ptypeid, count"), "ppic"));
        }

        [Fact]
        public void W19_GetEmployeeListListsTheEmployeesOfTheDefaultPeopleType()
        {
            TestDb.Run("wc_employees",
                "create table BasicEmployeePeopleType (ENo nvarchar(10), PType nvarchar(10), PeopleType nvarchar(20))",
                "create table BasicEmployee (ENo nvarchar(10), EName nvarchar(20))",
                "insert into BasicEmployeePeopleType values ('E1', '12', N'业务员'), ('E2', '13', N'仓管'), ('E3', '12', N'业务员')",
                "insert into BasicEmployee values ('E1', N'张三'), ('E2', N'李四'), ('E3', N'王五')");

            DataTable dt = Lanri.GetEmployeeList("", "", null, "wc_employees");

            Assert.Equal(new[] { "E1", "E3" }, TestDb.Column(dt, "ENo").OrderBy(e => e));
            Assert.Equal(new[] { "李四" }, TestDb.Column(Lanri.GetEmployeeList("", "", "13", "wc_employees"), "EName"));
        }

        [Fact]
        public void W19_GetPersonListReadsTheTableOfTheEditionsFamily()
        {
            TestDb.Run("wc_personlist",
                "create table person (loginid nvarchar(10), name nvarchar(20))",
                "create table Personnel (LoginID nvarchar(10), LoginName nvarchar(20), jobnumber nvarchar(10))",
                "insert into person values ('p1', N'甲')",
                "insert into Personnel values ('s1', N'乙', '7'), ('s2', N'丙', '0')");

            Assert.Equal(new[] { "p1" }, TestDb.Column(WEBEditionNameManger.getPhoneInterfaceVersion("DRABEVOOrTop105").GetPersonList("wc_personlist"), "loginid"));
            Assert.Equal(new[] { "s1" }, TestDb.Column(WEBEditionNameManger.getPhoneInterfaceVersion("SYLSV90").GetPersonList("wc_personlist"), "LoginID"));
        }

        [Fact]
        public void W20_UpdateRegisterDataRecordsAnInstallationOncePerRegion()
        {
            TestDb.Run("wc_register",
                "create table p_RegisterUser (RegisterStyle nvarchar(10), uniqueId nvarchar(40), pCIdCode nvarchar(40), UserCode nvarchar(20), CompanyName nvarchar(50), Province nvarchar(20), City nvarchar(20), "
                + "Person nvarchar(20), Tel nvarchar(20), UserCount nvarchar(10), payfor nvarchar(10), banben nvarchar(20), RegionUserID nvarchar(20), CreateDate datetime)");

            for (int i = 0; i < 2; i++)
            {
                Assert.True(Lanri.UpdateRegisterData("1", "U-1", "PC1", "K01", "花店", "江苏", "南京", "张三", "138", "3", "0", "V8", "R1", "wc_register"));
            }
            Assert.True(Lanri.UpdateRegisterData("1", "U-1", "PC1", "K01", "花店", "江苏", "南京", "张三", "138", "3", "0", "V8", "R2", "wc_register"));

            DataTable dt = TestDb.Rows("wc_register", "select * from p_RegisterUser order by RegionUserID");
            Assert.Equal(new[] { "R1", "R2" }, TestDb.Column(dt, "RegionUserID"));
            Assert.Equal("花店", dt.Rows[0]["CompanyName"]);
            Assert.NotEqual(DBNull.Value, dt.Rows[0]["CreateDate"]);
        }

        [Fact]
        public void W21_DealerIsStopStopsAndReopensADealerLogin()
        {
            TestDb.Run("wc_dealerstop",
                "create table T_DealerUser (loginid nvarchar(20), IsStop int)",
                "insert into T_DealerUser values ('d1', 0), ('d2', 0)");

            Assert.Equal(1, Lanri.DealerIsStop("d1", "MT", "wc_dealerstop"));
            Assert.Equal(new[] { "1", "0" }, TestDb.Column(TestDb.Rows("wc_dealerstop", "select IsStop from T_DealerUser order by loginid"), "IsStop"));
            Assert.Equal(1, Lanri.DealerIsStop("d1", "DT", "wc_dealerstop"));
            Assert.Equal(new[] { "0", "0" }, TestDb.Column(TestDb.Rows("wc_dealerstop", "select IsStop from T_DealerUser order by loginid"), "IsStop"));
        }

        [Fact]
        public void W21_DealerIsStopWithAnUnknownStateSendsNoStatement()
        {
            Assert.Throws<InvalidOperationException>(() => Lanri.DealerIsStop("d1", "XX", "wc_dealerstop_none"));
        }

        [Fact]
        public void W22_UpdateRALMEVELPriceRightsSetsThePriceRightsOfTheFlaggedRows()
        {
            TestDb.Run("wc_pricerights",
                "create table Dt_BankRights (UserId nvarchar(10), Lcode nvarchar(10), ivalue1 nvarchar(5), pq int, hq int, pqe int, hqe int)",
                "insert into Dt_BankRights values ('F1', 'a', '1', 0, 0, 0, 0), ('F1', 'b', '0', 0, 0, 0, 0), ('F2', 'a', '1', 0, 0, 0, 0)");

            Assert.Equal(1, Lanri.UpdateRALMEVELPriceRights("5", "F1", "wc_pricerights"));

            DataTable dt = TestDb.Rows("wc_pricerights", "select pq, hq from Dt_BankRights order by UserId, Lcode");
            Assert.Equal(new[] { "5", "0", "0" }, TestDb.Column(dt, "pq"));
            Assert.Equal(new[] { "5", "0", "0" }, TestDb.Column(dt, "hq"));
        }

        [Fact]
        public void W22_UpdateRALMEVELPriceRightsRejectsALoginThatIsNoInteger()
        {
            Assert.Throws<ArgumentException>(() => Lanri.UpdateRALMEVELPriceRights("5 or 1=1", "F1", "wc_pricerights_bad"));
        }

        [Fact]
        public void W23_GetLimitGroupSetPagesTheGroupsSettingsBySort()
        {
            TestDb.Run("wc_limitgroup",
                "create table Dt_LimitGroupSet_H (LimitId nvarchar(10), LimitType nvarchar(20), LimitValue nvarchar(10), Sort int)",
                "insert into Dt_LimitGroupSet_H values ('L1', 'c', '', 3), ('L1', 'a', '', 1), ('L1', 'b', '', 2), ('L2', 'x', '', 1)");
            int count = 0;

            DataTable dt = Lanri.GetLimitGroupSet(2, 2, "L1", ref count, "wc_limitgroup");

            Assert.Equal(3, count);
            Assert.Equal(new[] { "c" }, TestDb.Column(dt, "LimitType"));
        }

        [Fact]
        public void W24_NewNoticeIsReadBackByItsId()
        {
            TestDb.Run("wc_notice",
                "create table temp_notice_Info (noticeid nvarchar(40), createuser nvarchar(20), createtime nvarchar(20), begindate nvarchar(20), enddate nvarchar(20), title nvarchar(50), "
                + "content nvarchar(200), images nvarchar(200), sign nvarchar(30))");

            Assert.Equal(1, Lanri.NewNotice("N1", "国庆放假", "2024-10-01", "2024-10-07", "2024-09-20", "门店照常营业", "u1", "", "wc_notice"));

            DataTable dt = Lanri.GetNoticeById("N1", "wc_notice");
            Assert.Equal(1, dt.Rows.Count);
            Assert.Equal("国庆放假", dt.Rows[0]["title"]);
            Assert.Equal("u1", dt.Rows[0]["createuser"]);
            Assert.Equal(0, Lanri.GetNoticeById("N2", "wc_notice").Rows.Count);
        }

        [Fact]
        public void W25_GetCollectionInfoListFiltersTheDepositsByNameWithTheirType()
        {
            TestDb.Run("wc_collection",
                "create table CollectionInfo (Id int, Fullname nvarchar(20), LoginName nvarchar(20), Usercode nvarchar(20), TrulyTypId int)",
                "create table rftype (Id int, Name nvarchar(20))",
                "insert into CollectionInfo values (1, N'北京花店', 'u1', 'K01', 2), (2, N'上海花店', 'u2', 'K02', 1), (3, N'北京果店', 'u3', 'K03', 1)",
                "insert into rftype values (1, N'现金'), (2, N'转账')");

            DataTable dt = Lanri.GetCollectionInfoList("北京", "", "K0", "wc_collection");

            Assert.Equal(new[] { "1", "3" }, TestDb.Column(dt, "Id").OrderBy(i => i).ToArray());
            Assert.Equal("转账", dt.Select("Id = 1")[0]["Name"]);
        }

        [Fact]
        public void W26_isHighModleIsOnOnlyForAnExactYes()
        {
            TestDb.Run("wc_highmode",
                "create table Belrator_Weixin_Set (IN_HD_MODE nvarchar(10))",
                "insert into Belrator_Weixin_Set values ('Yes')");

            Assert.True(Lanri.isHighModle("wc_highmode"));
            TestDb.Run("wc_highmode", "update Belrator_Weixin_Set set IN_HD_MODE = 'yes'");
            Assert.False(Lanri.isHighModle("wc_highmode"));
        }
    }


    /// <summary>
    /// LanriRix: the employee import, limit groups, sign-image counts, route customers, customer
    /// lists and counts and alarm settings, each shown on plain input. Each case fails on the
    /// faulty code.
    /// </summary>
    [Collection("Database")]
    public class WebLanriRixCustomerAndAlarmFaults
    {
        private static BaseWEBEditionName Lanri
        {
            get { return WEBEditionNameManger.getPhoneInterfaceVersion("LanriRix"); }
        }

        private const string UserRegester = "create table user_Regester (Id int, Uid nvarchar(20), ParentID nvarchar(20), RegionUserId nvarchar(20), remark nvarchar(50), CreatDate datetime)";

        [Fact]
        public void PLImportEmploeeLeavesOutTheChosenBrands()
        {
            TestDb.Run("wcm_plimport",
                "create table ibrand (btypeid nvarchar(10), fullname nvarchar(20), shortname nvarchar(20), letterview nvarchar(50), archivetime nvarchar(30))",
                "create table bclass (btypeid nvarchar(10))",
                "insert into ibrand values ('5', N'甲', N'甲', '', '2000-01-01 00:00:00'), ('6', N'乙', N'乙', '', '2000-01-01 00:00:00'), ('7', N'丙', N'丙', '', '2000-01-01 00:00:00')");
            string fullName = "";

            Assert.Equal(1, Lanri.PLImportEmploee("wcm_plimport", ref fullName, "5,x;7,y"));

            Assert.Equal("6|乙", TestDb.Rows("wcm_plimport", "select letterview from ibrand where btypeid = '6'").Rows[0][0]);
        }

        [Fact]
        public void AddLimitGroupStoresTheGroupAndReportsSuccess()
        {
            TestDb.Run("wcm_limitgroup",
                "create table TLimitType (typeid int identity(1,1), typecode nvarchar(20), typename nvarchar(20), comment nvarchar(50), Type nvarchar(20), Archivetime nvarchar(30))");

            Assert.True(Lanri.AddLimitGroup("G1", "组一", "说明", "wcm_limitgroup"));

            DataTable dt = TestDb.Rows("wcm_limitgroup", "select typecode, typename, comment from TLimitType");
            Assert.Equal(new[] { "G1" }, TestDb.Column(dt, "typecode"));
            Assert.Equal("组一", dt.Rows[0]["typename"]);
        }

        [Fact]
        public void GetCusSignimageCountListWithoutABtypeCountsTheSignedSitesForEitherIfs()
        {
            TestDb.Run("wcm_signcount",
                "create table t_btype (FATYPEID nvarchar(10), FBILLER nvarchar(10))",
                "create table BusinessScope (FTYPEID nvarchar(10), FETYPEID nvarchar(10), LODEID nvarchar(10))",
                "create table SchedulingExpertsSituation (FTYPEID nvarchar(10), FETYPEID nvarchar(10), LODEID nvarchar(10))",
                "create table CustomerInformationMode (CUSID nvarchar(10), LOADID nvarchar(10), FETYPEID nvarchar(10))",
                "create table customerregimen (cid nvarchar(10), FHHII int, FFGROUPID nvarchar(10))",
                "create table customersigninmode (CUSID nvarchar(10), signtime datetime, mileage nvarchar(10))",
                "create table t_pgroup (FGROUPID nvarchar(10), FState int, FGROUPTYPEID nvarchar(10))",
                "create table t_pgrouptype (FGROUPTYPEID nvarchar(10), FPARENTID nvarchar(10))",
                "create table GasCallFlow (customerId nvarchar(10), state int, FSigntime datetime, FSIGNUSER nvarchar(10), FSIGNIMG nvarchar(10))",
                "create table cyclicalSubscription (rownum int, fsiteId nvarchar(10), fproductionDate datetime)",
                "create table CustomerVisit (FCUSTOMERID nvarchar(10))",
                "create table ComplaintContact (FCUSTOMERID nvarchar(10), FCOMPLAINTCONTACTID nvarchar(10))",
                "create table CustomerAction (FCUSTOMERID nvarchar(10), FACTIONID nvarchar(10))",
                "insert into customerregimen values ('c1', 1, 'g1'), ('c2', 1, 'g1'), ('c3', 0, 'g1')",
                "insert into t_pgroup values ('g1', 98, 't1')",
                "insert into t_pgrouptype values ('t1', '0001215')",
                "insert into GasCallFlow values ('c1', 1, '2024-05-01', 'u1', 'a.jpg'), ('c2', 1, null, null, '')");

            foreach (string ifs in new[] { "0", "1" })
            {
                DataTable dt = Lanri.GetCusSignimageCountList("2024-01-01", "2024-12-31", null, ifs, "1", "0", "wcm_signcount");

                Assert.Equal(1, Convert.ToInt32(dt.Rows[0]["设点数"]));
                Assert.Equal(1, Convert.ToInt32(dt.Rows[0]["签收数"]));
            }
        }

        [Fact]
        public void GetlodecusPagesTheCustomersWithTheWhereFragment()
        {
            TestDb.Run("wcm_lodecus",
                "create table t_customer (cid nvarchar(10))",
                "create table customerinformationmode (cid nvarchar(10), FBILLNO nvarchar(10), FName nvarchar(20), CreationTime nvarchar(30))",
                "insert into t_customer values ('c1'), ('c2')",
                "insert into customerinformationmode values ('c2', 'B2', N'乙', '2020-01-01 00:00:00'), ('c1', 'B1', N'甲', '2020-01-01 00:00:00'), ('c0', 'B0', N'旧', '2015-01-01 00:00:00')");
            int count = 0;

            DataTable dt = Lanri.Getlodecus(0, 10, ref count, "1", "wcm_lodecus");

            Assert.Equal(2, count);
            Assert.Equal(new[] { "c1", "c2" }, TestDb.Column(dt, "cid"));
        }

        [Fact]
        public void GetSimpleCustomeresListsTheChosenStores()
        {
            TestDb.Run("wcm_simplecus",
                "create table dealers (customerid nvarchar(10), customername nvarchar(20), customerpk nvarchar(10), DeletionMark int, disabledmark int)",
                "insert into dealers values ('B1', N'一店', 'K1', 0, 0), ('B1', N'二店', 'K2', 0, 0), ('B2', N'三店', 'K3', 0, 0)");

            DataTable dt = Lanri.GetSimpleCustomeres("K1,0;K3,0", "wcm_simplecus");

            Assert.Equal(new[] { "K1", "K3" }, TestDb.Column(dt, "门店ID").OrderBy(k => k));
        }

        [Fact]
        public void GetCustomerAddsOfTheRootListsEveryOtherRegion()
        {
            TestDb.Run("wcm_customeradds", UserRegester,
                "insert into user_Regester values (1, '1001', '', null, N'总部', '2024-01-01'), (2, 'R1', '1001', null, N'华北', '2024-01-01'), (3, 'R2', 'R1', null, N'北京', '2024-01-01')");

            DataTable dt = Lanri.GetCustomerAdds("1001", "wcm_customeradds");

            Assert.Equal(new[] { "R1", "R2" }, TestDb.Column(dt, "Uid").OrderBy(u => u));
        }

        [Fact]
        public void GetCustomerCountWithoutAParentCountsTheRowsGetCustomerLists()
        {
            TestDb.Run("wcm_customercount", UserRegester,
                "insert into user_Regester values (1, 'R0', '', null, N'总部', '2024-01-01'), (2, 'R9', '1002', null, N'其他', '2024-01-01'), "
                + "(3, 'C1', '', 'R0', N'一店', '2024-03-01'), (4, 'C2', '', 'R0', N'二店', '2024-05-01'), (5, 'C9', '', 'R9', N'九店', '2024-04-01')");

            DataTable dt = Lanri.GetCustomer("", 20, 1, "", "wcm_customercount");

            Assert.Equal(new[] { "C2", "C1" }, TestDb.Column(dt, "Uid"));
            Assert.Equal(2, Lanri.GetCustomerCount("", "", "wcm_customercount"));
        }

        [Fact]
        public void GetPtypeByIdReadsTheAlarmSetWithTheCustomersTime()
        {
            TestDb.Run("wcm_ptypebyid",
                "create table Ptype_Alarm_Set (BillNumberID nvarchar(10), Type_BillNumberID nvarchar(10), OwnKindId nvarchar(10))",
                "create table BTYPE_UserDefined (BillNumberID nvarchar(10), Time nvarchar(10))",
                "insert into Ptype_Alarm_Set values ('A1', 'P1', 'U1'), ('A2', 'P2', 'U2')",
                "insert into BTYPE_UserDefined values ('U1', '7'), ('U2', '9')");

            DataTable dt = Lanri.GetPtypeById("P1", "wcm_ptypebyid");

            Assert.Equal(new[] { "A1" }, TestDb.Column(dt, "BillNumberID"));
            Assert.Equal("7", dt.Rows[0]["Time"]);
        }

        [Fact]
        public void GetCusPtypeAlarmSetWithoutChosenProductsListsTheUnlockedOnes()
        {
            TestDb.Run("wcm_cusalarm",
                "create table CusStandard (BillNumberID nvarchar(40), BTypeID nvarchar(10), CreateTime datetime)",
                "create table Ptype (BillNumberID nvarchar(10), FullName nvarchar(20), Model nvarchar(10), PackCode nvarchar(10), IsLock int)",
                "create table CusPtypeStandard (BillNumberID nvarchar(40), PTypeID nvarchar(10), cusBillnumberid nvarchar(10), MinimumNumber decimal(18,2), MaximumNumber decimal(18,2), MinimumAlarmDays int, MaximumAlarmDays int, "
                + "TemperatureRange nvarchar(10), ConditionReq nvarchar(10), TemperatureMonitor nvarchar(10), DaysForReturn int, Remark nvarchar(10), BuyerGridValue nvarchar(10), SecurityStockNum2 int, MinimumNumber2 int, MaximumNumber2 int, "
                + "CusIsLock nvarchar(5), CusPTypeIsLock nvarchar(5), CusBuyerIsLock nvarchar(5), CreateTime datetime)",
                "create table Btype (BillNumberID nvarchar(10), fullname nvarchar(20))",
                "create table Ptype_UserDefined (PTypeID nvarchar(10), Qty nvarchar(10))",
                "insert into CusStandard values ('S1', 'B1', '2024-01-01')",
                "insert into Ptype values ('P1', N'可乐', '', '', 0), ('P2', N'雪碧', '', '', 0), ('P3', N'旧货', '', '', 1)");

            DataTable dt = Lanri.GetCusPtypeAlarmSet("B1", "", "wcm_cusalarm");

            Assert.Equal(new[] { "可乐", "雪碧" }, TestDb.Column(dt, "typename").OrderBy(x => x));
        }
    }

    /// <summary>
    /// LanriRix: promotions, web orders, customers by id, dealer users and notices; each case fails
    /// with the faulty code.
    /// </summary>
    [Collection("Database")]
    public class WebLanriRixPromotionAndDealerFaults
    {
        private static LanriRix Lanri
        {
            get { return (LanriRix)WEBEditionNameManger.getPhoneInterfaceVersion("LanriRix"); }
        }

        [Fact]
        public void InsertPtypeStoresAnEmptyTypeForARowWhoseNameHasNoProductType()
        {
            TestDb.Run("wcb_insertptype",
                "create table ptype (TypeNumber nvarchar(20), Util nvarchar(10), fullname nvarchar(20), BillNumberID nvarchar(20))",
                "create table promotionordertype (BillNumberID nvarchar(20), item nvarchar(10), typeid nvarchar(20), Util nvarchar(10), Quantity nvarchar(10), ProductName nvarchar(20), TypeName nvarchar(20), Time nvarchar(30))",
                "insert into ptype values ('T1', N'箱', N'苹果', 'B1')");
            DataTable rows = new DataTable();
            rows.Columns.Add("Billnumberid");
            rows.Columns.Add("TypeName");
            rows.Columns.Add("item");
            rows.Columns.Add("Quantity");
            rows.Rows.Add("B1", "苹果", "5", "2");
            rows.Rows.Add("B1", "香蕉", "5", "3");

            Lanri.InsertPtype(rows, "wcb_insertptype");

            DataTable dt = TestDb.Rows("wcb_insertptype", "select ProductName, typeid, Util from promotionordertype order by Quantity");
            Assert.Equal(new[] { "T1", "" }, TestDb.Column(dt, "typeid"));
            Assert.Equal(new[] { "箱", "" }, TestDb.Column(dt, "Util"));
        }

        [Fact]
        public void GetNotStockDeletesTheListedTypesOfTheBill()
        {
            TestDb.Run("wcb_notstock",
                "create table aClientPriceday (type_id nvarchar(20), client_id int, bill_id nvarchar(20))",
                "insert into aClientPriceday values ('A1', 1, 'B1'), ('C2', 2, 'B1'), ('A1', 3, 'B2')");

            Assert.True(Lanri.GetNotStock("A1,x", "B1", "wcb_notstock"));

            DataTable dt = TestDb.Rows("wcb_notstock", "select type_id, bill_id from aClientPriceday order by client_id");
            Assert.Equal(new[] { "C2", "A1" }, TestDb.Column(dt, "type_id"));
            Assert.Equal(new[] { "B1", "B2" }, TestDb.Column(dt, "bill_id"));
        }

        [Fact]
        public void GetPeriodPromotionWithTwoTypesLooksOnlyAtTheRowsOfTheBill()
        {
            TestDb.Run("wcb_periodpromo",
                "create table aClientPriceTemp ([const] int, idAt int, cQty int, cPrice01 int, cPrice02 int, bill_id nvarchar(20), client_id int, CivilType nvarchar(20), type_id nvarchar(20))",
                "insert into aClientPriceTemp values (1, 7, 1, 10, 10, 'B1', 1, 'CT1', 'C9'), (1, 7, 1, 10, 10, 'B2', 1, 'CT1', 'A1')");

            Assert.True(Lanri.GetPeriodPromotion("A1,x;A2,y", "B1", "wcb_periodpromo"));

            DataTable dt = TestDb.Rows("wcb_periodpromo", "select type_id from aClientPriceTemp order by bill_id");
            Assert.Equal(new[] { "C9", "A1" }, TestDb.Column(dt, "type_id"));
        }

        [Fact]
        public void ClearPromoDeletesThePromotionRowsWithAnEmptyBillNumber()
        {
            string[] tables = { "promoBtype", "promoPtype", "promoStock", "promoEType", "promoPtype_List" };
            TestDb.Run("wcb_clearpromo", tables.SelectMany(t => new[]
            {
                "create table " + t + " (billnumber nvarchar(20), memo nvarchar(20))",
                "insert into " + t + " values ('B1', 'keep'), ('', 'empty')",
            }).ToArray());

            Assert.True(Lanri.ClearPromo("wcb_clearpromo"));

            foreach (string t in tables)
            {
                Assert.Equal(new[] { "keep" }, TestDb.Column(TestDb.Rows("wcb_clearpromo", "select memo from " + t), "memo"));
            }
        }

        [Fact]
        public void GetCustomerByIdFindsEveryCompanyOfTheList()
        {
            TestDb.Run("wcb_customerbyid",
                "create table T_CompanyCommission (CompanyID nvarchar(20), CompanyName nvarchar(20))",
                "insert into T_CompanyCommission values ('C1', N'北京花店'), ('C2', N'上海花店'), ('C3', N'天津花店')");

            DataTable dt = Lanri.GetCustomerById("C1,MT;C2,DT", "wcb_customerbyid");

            Assert.Equal(new[] { "C1", "C2" }, TestDb.Column(dt, "CompanyID").OrderBy(c => c).ToArray());
        }

        [Fact]
        public void UpdateDealerUserRightsStoresEachIdAndNameInItsOwnColumn()
        {
            TestDb.Run("wcb_dealerrights",
                "create table T_DealerUsers (LoginName nvarchar(20), clientid nvarchar(20), clientname nvarchar(20), empid nvarchar(20), empname nvarchar(20), salid nvarchar(20), salname nvarchar(20), password nvarchar(20), comment nvarchar(20))",
                "create table T_UserPowerOR (clientid nvarchar(20), loginid nvarchar(20), appraiserid nvarchar(20), rightlevel int, potencytype int, datalevel int, empid nvarchar(20), empname nvarchar(20), "
                + "apo_username nvarchar(20), sal_username nvarchar(20), management_username nvarchar(20), rgh_username nvarchar(20), FINANCE_ID nvarchar(20), nancname nvarchar(20))",
                "insert into T_DealerUsers (LoginName) values ('d1')",
                "insert into T_UserPowerOR values ('K01', 'd0', 'A7', 1, 0, 2, 'E0', N'老王', 'd0', 's0', 'm0', 'r0', 'F0', 'n0')");

            Lanri.UpdateDealerUserRights("d1", "E1", "张三", "S1", "李四", "K01", "花店", "pw", "note", "wcb_dealerrights");

            DataRow user = TestDb.Rows("wcb_dealerrights", "select * from T_DealerUsers").Rows[0];
            Assert.Equal("K01", user["clientid"]);
            Assert.Equal("花店", user["clientname"]);
            Assert.Equal("E1", user["empid"]);
            Assert.Equal("张三", user["empname"]);
            Assert.Equal("S1", user["salid"]);
            Assert.Equal("李四", user["salname"]);
            DataTable power = TestDb.Rows("wcb_dealerrights", "select clientid, appraiserid, empid from T_UserPowerOR where loginid = 'd1'");
            Assert.Equal(new[] { "A7" }, TestDb.Column(power, "appraiserid"));
            Assert.Equal(new[] { "E1" }, TestDb.Column(power, "empid"));
        }

        [Fact]
        public void IsDealerUserPowerReadsTheTypeOfTheDealerWithoutAPassword()
        {
            TestDb.Run("wcb_dealerpower",
                "create table T_DealerUsers (btypeid nvarchar(20), LoginName nvarchar(20), IsStop int)",
                "create table T_DealerUser (loginid nvarchar(20), LoginPwd nvarchar(20))",
                "insert into T_DealerUsers values ('BT1', 'd1', 0), ('BT2', 'd2', 0)",
                "insert into T_DealerUser values ('d1', ''), ('d2', 'secret')");

            Assert.Equal("BT1", Lanri.IsDealerUserPower("wcb_dealerpower"));
        }

        [Fact]
        public void UpdateNoticeSavesTheNewImageWhenTheOldOneIsFlaggedForDeletion()
        {
            TestDb.Run("wcb_updatenotice",
                "create table temp_notice_Info (noticeid nvarchar(40), createuser nvarchar(20), createtime nvarchar(20), begindate nvarchar(20), enddate nvarchar(20), title nvarchar(50), "
                + "content nvarchar(200), images nvarchar(200), sign nvarchar(30))",
                "insert into temp_notice_Info values ('N1', 'u1', '2024-09-20', '2024-10-01', '2024-10-07', N'国庆放假', N'照常营业', 'old.jpg', '')");

            Assert.Equal(1, Lanri.UpdateNotice("old.jpg", "N1", "国庆放假", "2024-10-01", "2024-10-08", "照常营业", "u2", "new.jpg", "wcb_updatenotice"));

            DataRow row = TestDb.Rows("wcb_updatenotice", "select images, enddate from temp_notice_Info").Rows[0];
            Assert.Equal("new.jpg", row["images"]);
            Assert.Equal("2024-10-08", row["enddate"]);
        }

        [Fact]
        public void CopyHttpbillTakesAListEndingInASemicolonAndMixing2005WithOtherTypes()
        {
            TestDb.Run("wcb_copyhttpbill",
                "create table icprice (Fid int, Fclass nvarchar(20), Fcheck int)",
                "create table HttpPtype (BillNID nvarchar(20), PtypeID int, LastDt nvarchar(30), WebNID nvarchar(30))",
                "insert into icprice values (1, '3001', 1), (2, '3001', 0), (3, '3002', 1), (4, '3003', 1)");

            Assert.True(Lanri.CopyHttpbill("3002,b;", "H1", "wcb_copyhttpbill"));
            Assert.True(Lanri.CopyHttpbill("2005,a;3001,b;3003,c", "H2", "wcb_copyhttpbill"));

            Assert.Equal(new[] { "3" }, TestDb.Column(TestDb.Rows("wcb_copyhttpbill", "select PtypeID from HttpPtype where BillNID = 'H1'"), "PtypeID"));
            Assert.Equal(new[] { "1", "4" }, TestDb.Column(TestDb.Rows("wcb_copyhttpbill", "select PtypeID from HttpPtype where BillNID = 'H2' order by PtypeID"), "PtypeID"));
        }

        [Fact]
        public void GetDealersRegisterUserCountCountsTheDistinctUsersOfTheVirtualName()
        {
            TestDb.Run("wcb_registercount",
                "create table ISREG (cguid nvarchar(20), ismanager nvarchar(20))",
                "insert into ISREG values ('g1', 'V'), ('g2', 'V'), ('g2', 'V'), ('g3', 'V'), ('g4', 'W')");

            Assert.Equal(3, Lanri.GetDealersRegisterUserCount("V", "wcb_registercount"));
        }
    }

    /// <summary>
    /// LanriRix: customer changes and counts, images and seals, the sales price report, the house
    /// and commodity pages and the stock standards; each case fails with the faulty code.
    /// </summary>
    [Collection("Database")]
    public class WebLanriRixCustomerImageAndCommodityFaults
    {
        private static BaseWEBEditionName Lanri
        {
            get { return WEBEditionNameManger.getPhoneInterfaceVersion("LanriRix"); }
        }

        [Fact]
        public void GetModifyCustomerListWithTheNotUploadedFilterListsTheRowsNotUploaded()
        {
            TestDb.Run("wcc_modifylist",
                "create table btypemodify (id_code nvarchar(20), whyl_code nvarchar(20), btype_code nvarchar(20), btype_nnme nvarchar(20), r_name nvarchar(20), tel nvarchar(20), address nvarchar(50), "
                + "shr_person nvarchar(20), shr_tel nvarchar(20), shr_address nvarchar(50), ishc nvarchar(5), cgsj nvarchar(20), shsj nvarchar(20), person_logid nvarchar(20), title_code nvarchar(20))",
                "insert into btypemodify values ('M1', 'W1', 'K01', '', N'张三', '', '', '', '', '', '', '2024-05-01 10:00:00', null, 'u1', ''), "
                + "('M2', 'W2', 'K02', '', N'李四', '', '', '', '', '', '', null, null, 'u2', '')");

            Assert.Equal(new[] { "M2" }, TestDb.Column(Lanri.GetModifyCustomerList("", "", "0", "", "", "", "", "wcc_modifylist"), "id_code"));
            Assert.Equal(new[] { "M1" }, TestDb.Column(Lanri.GetModifyCustomerList("", "", "1", "", "", "", "", "wcc_modifylist"), "id_code"));
        }

        [Fact]
        public void DeleteImageWithOnlyATypeDeletesTheAdvertsOfThatType()
        {
            TestDb.Run("wcc_deleteimage",
                "create table Belrator_Publicity (PUBLICITY_ID nvarchar(10), BTYPE_ID nvarchar(10))",
                "insert into Belrator_Publicity values ('P1', 'B1'), ('P2', 'B1'), ('P3', 'B2')");

            Assert.Equal(2, Lanri.DeleteImage("B1", "", "wcc_deleteimage"));

            Assert.Equal(new[] { "P3" }, TestDb.Column(TestDb.Rows("wcc_deleteimage", "select PUBLICITY_ID from Belrator_Publicity"), "PUBLICITY_ID"));
        }

        [Fact]
        public void GetcustomerSelectCountsTheCustomersFoundByNameOrCode()
        {
            TestDb.Run("wcc_customercount",
                "create table Customer (ParentId nvarchar(10), Name nvarchar(20), Code nvarchar(10), TypeCode nvarchar(10), isDelete int)",
                "insert into Customer values ('1', N'华联', 'C01', 'C01', 0), ('1', N'华润', 'C02', 'C02', 0), ('1', N'苏果', 'D03', 'D03', 0)");

            Assert.Equal(2, Lanri.GetcustomerSelect("0", "华", "", "wcc_customercount"));
            Assert.Equal(1, Lanri.GetcustomerSelect("1", "D0", "", "wcc_customercount"));
        }

        [Fact]
        public void GetBackcustomerSelectCountsTheDefaultParentForAnEmptyParent()
        {
            TestDb.Run("wcc_backcount",
                "create table Customer (ParentId nvarchar(10), Name nvarchar(20), Code nvarchar(10), TypeCode nvarchar(10), isDelete int)",
                "insert into Customer values ('1', N'华联', 'C01', 'C01', 0), ('1', N'华润', 'C02', 'C02', 0), ('2', N'苏果', 'D03', 'D03', 0)");

            Assert.Equal(2, Lanri.GetBackcustomerSelect("", "wcc_backcount"));
            Assert.Equal(2, Lanri.GetBackcustomerSelect(null, "wcc_backcount"));
        }

        [Fact]
        public void UploadImageSealsReplacesAStoredSeal()
        {
            TestDb.Run("wcc_seal",
                "create table Sys_SetHardDetail (Sys_Type int, DetailName nvarchar(20), [Description] nvarchar(20), DetailValue varbinary(max))",
                "insert into Sys_SetHardDetail values (1, 'seal', 'old', null), (1, 'seal-imgsrc', '', null)");

            Assert.True(Lanri.UploadImageSeals("seal.png", new byte[] { 1, 2, 3 }, "wcc_seal"));

            DataTable dt = TestDb.Rows("wcc_seal", "select DetailValue from Sys_SetHardDetail where DetailName = 'seal'");
            Assert.Equal(1, dt.Rows.Count);
            Assert.NotEqual(DBNull.Value, dt.Rows[0]["DetailValue"]);
        }

        [Fact]
        public void GetSaleReportPriceListFiltersByTheClient()
        {
            TestDb.Run("wcc_pricelist",
                "create table ICPRICELIST (name nvarchar(20), prcList nvarchar(20), remark nvarchar(20), num nvarchar(10), [day] nvarchar(10), client nvarchar(10), creater nvarchar(10), KIS_CLASS nvarchar(50))",
                "insert into ICPRICELIST values ('a', '', '', 'N1', '2024-01-01', 'K1', 'u1', ''), ('b', '', '', 'N2', '2024-01-02', 'K2', 'u1', '')");
            int count = 0;

            DataTable dt = Lanri.GetSaleReportPriceList("", "", "", "K1", 10, 1, ref count, "wcc_pricelist");

            Assert.Equal(1, count);
            Assert.Equal(new[] { "a" }, TestDb.Column(dt, "name"));
        }

        [Fact]
        public void GetWallShowPhotoesListsTheShownPicturesOfTheTypes()
        {
            TestDb.Run("wcc_wallphotos",
                "create table each_pic (p_name nvarchar(20), pic_name nvarchar(20), pic_id nvarchar(10), ptypeid int, isbz nvarchar(1), tnum int)",
                "create table each_typeinfo (p_id nvarchar(10))",
                "insert into each_pic values ('A', 'a.jpg', 'X1', 1, '1', 5), ('B', 'b.jpg', 'X2', 1, '0', 5), ('C', 'c.jpg', 'X3', 1, '1', 1)",
                "insert into each_typeinfo values ('X1')");

            Assert.Equal(new[] { "A" }, TestDb.Column(Lanri.GetWallShowPhotoes("3", "1", "wcc_wallphotos"), "p_name"));
        }

        [Fact]
        public void InsertImagesDeletesTheRowsOfEveryTable()
        {
            TestDb.Run("wcc_insertimages",
                "create table each_otherservice (typeid int)",
                "create table each_totaldata (id int)",
                "create table each_price (typeid int)",
                "insert into each_otherservice values (7)",
                "insert into each_totaldata values (7)",
                "insert into each_price values (7)");

            Assert.Equal(3, Lanri.InsertImages("7", "wcc_insertimages"));

            Assert.Equal(0, TestDb.Rows("wcc_insertimages", "select * from each_totaldata").Rows.Count);
            Assert.Equal(0, TestDb.Rows("wcc_insertimages", "select * from each_price").Rows.Count);
        }

        [Fact]
        public void GetCustomersInfoCountsAndPagesTheHouse()
        {
            TestDb.Run("wcc_customersinfo",
                "create table each_houses (p_id nvarchar(10), p_type nvarchar(10), p_name nvarchar(20), P_address nvarchar(20), P_Longitude nvarchar(10), P_Latitude nvarchar(10), share_pic_id nvarchar(10), share_intro nvarchar(10), "
                + "share_linkurl nvarchar(10), share_title nvarchar(10), wap_share_pic_id nvarchar(10), wap_share_intro nvarchar(10), wap_share_linkurl nvarchar(10), p_dateTime nvarchar(20), [parameters] nvarchar(10), page_code nvarchar(10))",
                "insert into each_houses (p_id, p_type, p_name, p_dateTime) values ('H1', '', N'一号楼', '2024-01-01'), ('H2', 'H1', N'二号楼', '2024-01-02')");
            int count = 0;

            DataTable dt = Lanri.GetCustomersInfo(1, 10, ref count, "H1", "", "wcc_customersinfo");

            Assert.Equal(1, count);
            Assert.Equal(new[] { "H1" }, TestDb.Column(dt, "p_id"));
        }

        [Fact]
        public void SaveStockStandardOverwritesTheTypesStandard()
        {
            TestDb.Run("wcc_stockstandard", "create table Each_Stock (typeid nvarchar(10), Value1 nvarchar(10), Value2 nvarchar(10))");

            Lanri.SaveStockStandard("1", "9", "T1", "wcc_stockstandard");
            Lanri.SaveStockStandard("2", "8", "T1", "wcc_stockstandard");

            DataTable dt = TestDb.Rows("wcc_stockstandard", "select * from Each_Stock");
            Assert.Equal(1, dt.Rows.Count);
            Assert.Equal("2", dt.Rows[0]["Value1"]);
        }

        [Fact]
        public void GetCommoditiesInfoCountsAndPagesTheCommodities()
        {
            TestDb.Run("wcc_commodities",
                "create table each_totaldata_extensiondata (ptypeid int, typeid int, [dateTime] nvarchar(20))",
                "create table each_totaldata (ptypeid int, parentid int)",
                "insert into each_totaldata_extensiondata values (1, 0, ''), (2, 0, ''), (3, 0, '')",
                "insert into each_totaldata values (1, 9), (2, 9), (3, 9)");
            int count = 0;

            DataTable dt = Lanri.GetCommoditiesInfo(2, 2, ref count, "9", "1,2,3", "", "", "wcc_commodities");

            Assert.Equal(3, count);
            Assert.Equal(new[] { "3" }, TestDb.Column(dt, "ptypeid"));
        }
    }

    /// <summary>
    /// SyraNixV81: customers bound to a region, simple call plans, the store, branch and user
    /// searches and a day's attendance (and the same fault in LanriRix's GetStoreCount), each shown
    /// on the edition as the start creates it.
    /// </summary>
    [Collection("Database")]
    public class WebSyraNixV81RouteStoreAndSearchFaults
    {
        private static BaseWEBEditionName Syra
        {
            get { return WEBEditionNameManger.getPhoneInterfaceVersion("SyraNixV81"); }
        }

        private static BaseWEBEditionName Lanri
        {
            get { return WEBEditionNameManger.getPhoneInterfaceVersion("LanriRix"); }
        }

        [Fact]
        public void BindingCustomersToARegionNumbersThemAfterThatRegionsOwnRows()
        {
            TestDb.Run("wca_lodecus",
                "create table t_btype_customers (BillID int, CustomerID nvarchar(10), localId int, CreateBy nvarchar(10), CreateDate nvarchar(30), Sort int)",
                "create table T_BASE_CUSTOMER (CustomerID nvarchar(10), STREET2 nvarchar(20), LINKMAN nvarchar(20), localId int)",
                "insert into t_btype_customers values (1, '1', 10, 'u1', '', 1), (2, '2', 10, 'u1', '', 2), (3, '3', 20, 'u1', '', 1)",
                "insert into T_BASE_CUSTOMER values ('6', '', '', 10), ('7', '', '', 0)");

            Assert.Equal(1, Syra.GetOneAreaSelectByLode("6", "u1", "10", "wca_lodecus"));
            Assert.Equal(1, Syra.GetAreaSelectoneByLode("+", "u1", "10", "wca_lodecus"));

            DataTable dt = TestDb.Rows("wca_lodecus", "select CustomerID, Sort from t_btype_customers where localId = 10 order by CustomerID");
            Assert.Equal(new[] { "1", "2", "6", "7" }, TestDb.Column(dt, "CustomerID"));
            Assert.Equal(new[] { "1", "2", "3", "4" }, TestDb.Column(dt, "Sort"));
        }

        [Fact]
        public void DelNewSimpleCallPlanningRenumbersTheRestAndDropsTheEmptiedSimplePlan()
        {
            TestDb.Run("wca_simpleplan",
                "create table SphdCusTomSub (spid nvarchar(10), customerid nvarchar(10), sort nvarchar(5), discount nvarchar(5))",
                "create table customers (customerid nvarchar(10), name nvarchar(20), salemodeid int)",
                "create table salemode (salemodeid int, name nvarchar(20))",
                "create table SphdCusTom (spid nvarchar(10), lodeid nvarchar(10))",
                "create table SphdCusTomSimple (spid nvarchar(10), etypeid nvarchar(10), states int)",
                "insert into SphdCusTomSub values ('P1', 'K1', '1', null), ('P1', 'K2', '2', null), ('P2', 'K1', '1', null)",
                "insert into customers values ('K1', N'一店', 1), ('K2', N'二店', 1)",
                "insert into salemode values (1, N'批发')",
                "insert into SphdCusTom values ('P2', 'E1')",
                "insert into SphdCusTomSimple values ('P1', 'E1', 1), ('P2', 'E1', 1)");

            Assert.Equal(1, Syra.DelNewSimpleCallPlanning("P1", "K1", "1", "wca_simpleplan"));
            Assert.Equal(new[] { "1" }, TestDb.Column(TestDb.Rows("wca_simpleplan", "select sort from SphdCusTomSub where spid = 'P1'"), "sort"));

            Assert.Equal(1, Syra.DelNewSimpleCallPlanning("P2", "K1", "1", "wca_simpleplan"));
            Assert.Equal(new[] { "P1" }, TestDb.Column(TestDb.Rows("wca_simpleplan", "select spid from SphdCusTomSimple"), "spid"));
            Assert.Equal(1, TestDb.Rows("wca_simpleplan", "select * from SphdCusTom").Rows.Count);
        }

        private static void ShopTables(string db)
        {
            TestDb.Run(db,
                "create table Sys_Shop (ShopCode nvarchar(20), ShopName nvarchar(20), ParentShopID nvarchar(20), Flag int)",
                "insert into Sys_Shop values ('1', N'总店', '0', 1), ('2', N'华北', '1', 1), ('3', N'北京', '2', 1), ('4', N'天津', '2', 1), "
                + "('8', N'华东', '0', 1), ('9', N'南京', '8', 1)");
        }

        [Fact]
        public void GetStoreAndItsCountSearchOnlyUnderTheParent()
        {
            ShopTables("wca_storesearch");

            DataTable dt = Syra.GetStore("1", "京", 10, 0, "1", "wca_storesearch");

            Assert.Equal(new[] { "3" }, TestDb.Column(dt, "ShopCode"));
            Assert.Equal(1, Syra.GetStoreCount("1", "京", "1", "wca_storesearch"));
        }

        [Fact]
        public void GetBranchBackListsTheTimeSegmentsLinkedToTheShop()
        {
            TestDb.Run("wca_branchback",
                "create table Dis_DispatcherTimeSeg (DisPatcherTimeSegCode nvarchar(10), TimeSegName nvarchar(20), Flag int)",
                "create table Dis_DisPatcherTimesegShop (DisPatcherTimeSegCode nvarchar(10), ShopCode nvarchar(10), Flag int)",
                "insert into Dis_DispatcherTimeSeg values ('T2', N'下午', 1), ('T1', N'上午', 1), ('T3', N'晚上', 1)",
                "insert into Dis_DisPatcherTimesegShop values ('T1', 'S1', 1), ('T2', 'S1', 1), ('T3', 'S2', 1)");

            DataTable dt = Syra.GetBranchBack(10, 0, "S1", "wca_branchback");

            Assert.Equal(new[] { "T1", "T2" }, TestDb.Column(dt, "DisPatcherTimeSegCode"));
            Assert.Equal(2, Syra.GetBranchCountBack("S1", "wca_branchback"));
        }

        [Fact]
        public void EmployeeAndUserSearchesFindTheUsersByName()
        {
            TestDb.Run("wca_usersearch",
                "create table Sys_Op (UserCode nvarchar(10), UserName nvarchar(20), Shopcode nvarchar(10), flag int)",
                "insert into Sys_Op values ('U1', N'张三', 'S1', 1), ('U2', N'李四', 'S1', 1), ('U3', N'张五', 'S2', 1)");

            Assert.Equal(new[] { "U1" }, TestDb.Column(Syra.GetEmployeeList("1", "张", "S1", "wca_usersearch"), "usercode"));
            Assert.Equal(new[] { "U1", "U3" }, TestDb.Column(Syra.GetUserListMore("1", "张", "", "wca_usersearch"), "usercode").OrderBy(c => c).ToArray());
        }

        [Fact]
        public void GetAttendanceStatLatOfADayGivesThatDaysRecord()
        {
            TestDb.Run("wca_statlat",
                "create table Att_Attendance (EmployeeID nvarchar(10), dtAttendance datetime, timeWork nvarchar(10), Lat nvarchar(20), UploadPictureHairOnWork nvarchar(50), "
                + "timeOffwork nvarchar(10), Lat1 nvarchar(20), UploadPictureHairOffWork nvarchar(50))",
                "create table Sys_EmployeeBasic (EmployeeID nvarchar(10), Name nvarchar(20))",
                "insert into Att_Attendance values ('E1', '2024-05-06 08:55:00', '08:55', '31.2', '', '18:05', '31.2', ''), ('E1', '2024-05-07 09:01:00', '09:01', '31.2', '', null, null, '')",
                "insert into Sys_EmployeeBasic values ('E1', N'张三')");

            Assert.Equal(new[] { "08:55" }, TestDb.Column(Syra.GetAttendanceStatLat("E1", "2024-05-06", "wca_statlat"), "timeWork"));
            Assert.Equal(new[] { "09:01" }, TestDb.Column(Syra.GetAttendanceStatLat("E1", "2024-05-07 09:00:00", "wca_statlat"), "timeWork"));
            Assert.Equal(2, Syra.GetAttendanceStatLat("E1", "2024-05", "wca_statlat").Rows.Count);
        }

        [Fact]
        public void LanriRixGetStoreCountSearchesUnderThePeopleType()
        {
            TestDb.Run("wca_lanristore",
                "create table BasicEmployee (ENo nvarchar(10), WName nvarchar(20), WNo nvarchar(10), ptype nvarchar(5), PlatNo int)",
                "insert into BasicEmployee values ('1', N'北京店', 'B01', '22', 1), ('2', N'北海店', 'B02', '23', 2), ('3', N'上海店', 'S01', '22', 3)");

            Assert.Equal(1, Lanri.GetStoreCount("query", "北", "22", "wca_lanristore"));
        }
    }

    /// <summary>
    /// SyraNixV81: saved locations, image types, recharge and customer cards, the attendance
    /// location, the promotion selectors, gift promotions and day records, each shown on plain input.
    /// </summary>
    [Collection("Database")]
    public class WebSyraNixV81LocationCardAndPromotionFaults
    {
        private static BaseWEBEditionName Syra
        {
            get { return WEBEditionNameManger.getPhoneInterfaceVersion("SyraNixV81"); }
        }

        [Fact]
        public void SaveLatLongSavedTwiceForANewCustomerKeepsOneRow()
        {
            TestDb.Run("wcb_latlong",
                "create table tcust (FNUM nvarchar(20), ptypeid nvarchar(20), FLongitude nvarchar(20), FLatitude nvarchar(20), ModifyTime nvarchar(30), CreateTime nvarchar(30))");

            Assert.Equal(1, Syra.SaveLatLong("32.04", "118.78", "C1", "wcb_latlong"));
            Assert.Equal(1, Syra.SaveLatLong("32.05", "118.79", "C1", "wcb_latlong"));

            DataTable dt = TestDb.Rows("wcb_latlong", "select * from tcust");
            Assert.Equal(1, dt.Rows.Count);
            Assert.Equal("32.05", dt.Rows[0]["FLatitude"]);
        }

        [Fact]
        public void GetAddressResolutionKeepsTheRecentAddressesOfOtherEntities()
        {
            string yesterday = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd HH:mm:ss");
            TestDb.Run("wcb_tracking",
                "create table t_trackingAddress (btypeid nvarchar(20), Longitude nvarchar(20), Latitude nvarchar(20), CreatedTime datetime)",
                "insert into t_trackingAddress values ('7', '118.70', '32.00', '" + yesterday + "')");

            Syra.GetAddressResolution("8", "118.78", "32.04", "wcb_tracking");

            Assert.Equal(new[] { "7", "8" }, TestDb.Column(TestDb.Rows("wcb_tracking", "select btypeid from t_trackingAddress order by btypeid"), "btypeid"));
        }

        [Fact]
        public void AddImgTypeGivesTheNextTwoDigitCode()
        {
            TestDb.Run("wcb_imgtype",
                "create table ImgType (typeusercode nvarchar(10), typename nvarchar(20), isstop int, upinfostr1 nvarchar(10), upinfostr2 nvarchar(10))",
                "insert into ImgType values ('ZB07', N'门头', 0, '', '')");

            Assert.True(Syra.AddImgType("货架", "wcb_imgtype"));
            TestDb.Run("wcb_imgtype", "insert into ImgType values ('ZB12', N'陈列', 0, '', '')");
            Assert.True(Syra.AddImgType("堆头", "wcb_imgtype"));

            DataTable dt = TestDb.Rows("wcb_imgtype", "select typeusercode, typename from ImgType order by typeusercode");
            Assert.Equal(new[] { "ZB07", "ZB08", "ZB12", "ZB13" }, TestDb.Column(dt, "typeusercode"));
            Assert.Equal("堆头", dt.Rows[3]["typename"]);
        }

        [Fact]
        public void GetContentFiltersTheRechargeBillsByNumber()
        {
            TestDb.Run("wcb_content",
                "create table stockbill (BillNumberId nvarchar(20), Type nvarchar(10), Name nvarchar(20), Remark nvarchar(20), loginid nvarchar(20), FilingTime datetime)",
                "create table Balance (BillType nvarchar(10), BillNumberId nvarchar(20), FilingTime datetime)",
                "create table BillContent (StockBillId nvarchar(20), SaleNumber int)",
                "insert into stockbill values ('S1', N'充值', N'张三', 'A-1', 'u1', '2024-05-01'), ('S2', N'充值', N'李四', 'B-2', 'u2', '2024-05-02'), ('S3', N'开卡', N'王五', 'A-3', 'u3', '2024-05-03')");
            int count = 0;

            DataTable dt = Syra.GetContent("", "", "A-", 10, 0, ref count, "wcb_content");

            Assert.Equal(1, count);
            Assert.Equal(new[] { "S1" }, TestDb.Column(dt, "BillNumberId"));
        }

        [Fact]
        public void GetCustomerCardPagesFromTheNewestRecord()
        {
            TestDb.Run("wcb_customercard",
                "create table Balance (BillNumberId nvarchar(20), Type nvarchar(10), CardNumberId nvarchar(20), loginid nvarchar(20), HappenTime datetime, FilingTime datetime)",
                "insert into Balance values ('B1', N'充值', 'K1', 'u1', '2024-05-02', '2024-05-02'), ('B2', N'充值', 'K1', 'u1', '2024-05-03', '2024-05-03'), ('B3', N'充值', 'K1', 'u1', '2024-05-01', '2024-05-01')");
            int count = 0;

            DataTable dt = Syra.GetCustomerCard("", "", "", "", 1, 1, ref count, "wcb_customercard");

            Assert.Equal(3, count);
            Assert.Equal(new[] { "B1" }, TestDb.Column(dt, "BillNumberId"));
        }

        [Fact]
        public void GetExcelCustomerCardExportsOnlyTheRecordsOfTheType()
        {
            TestDb.Run("wcb_excelcard",
                "create table Balance (CardNumberId nvarchar(20), Type nvarchar(10), Amount decimal(18,2), ObjectName nvarchar(20), plusamount decimal(18,2), PlusIntegration decimal(18,2), "
                + "relatebillnumberid nvarchar(20), NewSalesNames nvarchar(20), filingtime datetime, Payment nvarchar(5), Remark nvarchar(20), loginid nvarchar(20), HappenTime datetime)",
                "insert into Balance values ('K1', N'充值', 100, N'充值', 100, 0, '', N'张三', '2024-05-01 10:00:00', '41', '', 'u1', '2024-05-01'), "
                + "('K2', N'开卡', 0, N'开卡', 0, 0, '', N'李四', '2024-05-02 10:00:00', '42', '', 'u2', '2024-05-02')");

            DataTable dt = Syra.GetExcelCustomerCard("", "", "充值", "", "wcb_excelcard");

            Assert.Equal(new[] { "K1" }, TestDb.Column(dt, "会员卡号"));
            Assert.Equal("现金", dt.Rows[0]["付款方式"]);
        }

        [Fact]
        public void UpdateLatitudeLongitudeSavesTheLocationInTheAttendanceSettings()
        {
            TestDb.Run("wcb_lonlat",
                "create table KaoqinSetTime (id int, longitudelatitude nvarchar(50))",
                "create table Kaoqinclient (id int, longitudelatitude nvarchar(50), type nvarchar(10), Lastdate nvarchar(30))",
                "insert into KaoqinSetTime values (1, '')",
                "insert into Kaoqinclient values (1, 'keep', '', '')");

            Assert.True(Syra.UpdateLatitudeLongitude("wcb_lonlat", "32.04,118.78"));

            Assert.Equal("32.04,118.78", TestDb.Rows("wcb_lonlat", "select longitudelatitude from KaoqinSetTime").Rows[0][0]);
            Assert.Equal("keep", TestDb.Rows("wcb_lonlat", "select longitudelatitude from Kaoqinclient").Rows[0][0]);
        }

        [Fact]
        public void GetPromoBtypeGivesTheSecondPageInRowOrder()
        {
            TestDb.Run("wcb_promobtype",
                "create table CusPtypeAlarmSet (btypeid nvarchar(10), type nvarchar(20))",
                "insert into CusPtypeAlarmSet values ('0', N'保质期')",
                "create table btype1 (id int, Ma_id nvarchar(10), Btypeid nvarchar(10))",
                "create table promoBtype (Ma_id nvarchar(10), Btypeid nvarchar(10))",
                "insert into btype1 values (1, 'M1', 'F'), (2, 'M1', 'E'), (3, 'M1', 'D'), (4, 'M1', 'C'), (5, 'M1', 'B'), (6, 'M1', 'A')");
            int count = 0;

            DataTable dt = Syra.GetPromoBtype("", "M1", 2, 2, ref count, "wcb_promobtype");

            Assert.Equal(6, count);
            Assert.Equal(new[] { "D", "C" }, TestDb.Column(dt, "Btypeid"));
        }

        [Fact]
        public void TheSelectorsClearTheFlagOfTheRowsLeftOutOfTheirList()
        {
            TestDb.Run("wcb_selectors",
                "create table etype (id int, Ma_id nvarchar(10), Etypeid nvarchar(10))",
                "create table promoEtype (Ma_id nvarchar(10), Etypeid nvarchar(10), gsysflag nvarchar(30))",
                "create table stock (id int, Ma_id nvarchar(10), typeid nvarchar(10), ptypeid nvarchar(10), gsysflag nvarchar(30))",
                "create table promoStock (Ma_id nvarchar(10), typeid nvarchar(10), ptypeid nvarchar(10), Dlerms nvarchar(5), gsysflag nvarchar(30))",
                "create table ptype (id int, ma_id nvarchar(10), Btypeid nvarchar(10), ptypeid nvarchar(10), Dlerms nvarchar(5), PriceT_index nvarchar(10), TWtypeid nvarchar(10))",
                "create table promoBtype (Ma_id nvarchar(10), Btypeid nvarchar(10), ptypeid nvarchar(10), Dlerms nvarchar(5), gsysflag nvarchar(30))",
                "insert into etype values (1, 'M1', 'E1'), (2, 'M1', 'E2')",
                "insert into promoEtype values ('M1', 'E1', 'x'), ('M1', 'E2', 'x')",
                "insert into stock values (1, 'M1', 'S1', 'P1', 'x'), (2, 'M1', 'S2', 'P2', 'x')",
                "insert into promoStock values ('M1', 'S1', 'P1', '1', 'x'), ('M1', 'S2', 'P2', '1', 'x'), ('M1', '0', 'P1', '1', '')",
                "insert into ptype values (1, 'M1', 'B1', 'P1', '1', '2', ''), (2, 'M1', 'B2', 'P2', '1', '3', '')",
                "insert into promoBtype values ('M1', 'B1', 'P1', '1', ''), ('M1', 'B2', 'P2', '1', '')");
            SyraNixV81 syra = (SyraNixV81)Syra;

            Assert.True(syra.GetNoEmployee("0,a;E2,b", "M1", "wcb_selectors"), "employees");
            Assert.True(syra.GetNotStock("0,a;S2,b", "M1", "wcb_selectors"), "stock");
            Assert.True(syra.GetPeriodPromotion("P2,a;0,b", "M1", "wcb_selectors"), "products");

            Assert.Equal(new[] { "", "x" }, TestDb.Column(TestDb.Rows("wcb_selectors", "select gsysflag from promoEtype order by Etypeid"), "gsysflag"));
            Assert.Equal(new[] { "2", "", "x" }, TestDb.Column(TestDb.Rows("wcb_selectors", "select gsysflag from promoStock order by typeid"), "gsysflag"));
            Assert.Equal(new[] { "2", "" }, TestDb.Column(TestDb.Rows("wcb_selectors", "select gsysflag from promoBtype order by Btypeid"), "gsysflag"));
        }

        private static void PromoTables(string db)
        {
            TestDb.Run(db,
                "create table PromoMactrl (BillNumberID nvarchar(20), BillNID nvarchar(20), Maker nvarchar(20), LoginID nvarchar(20), PrivDate nvarchar(20), PmStartDate nvarchar(20), PmEndDate nvarchar(20), "
                + "IsDel nvarchar(1), IsMember nvarchar(10), Freq nvarchar(5), DPComparStart nvarchar(20), DPComparEnd nvarchar(20), pKind_Qty nvarchar(10), DiscPriceBalance nvarchar(5), FMemCardType nvarchar(10), "
                + "Promo_Remark nvarchar(50), Maketime nvarchar(30), FirmID nvarchar(10), BTypeid nvarchar(10), EmployeeID nvarchar(10), EmpID nvarchar(10))",
                "create table PromoPtype_List (PromoPtypeListID int identity(1,1), Typeid nvarchar(20), BillNumberID nvarchar(20), IsDel nvarchar(1), Memo nvarchar(50), Lmaketime nvarchar(30), "
                + "lmindiscamt nvarchar(50), lmaxdiscamt nvarchar(50), minprice nvarchar(10), maxprice nvarchar(10), lBegTime nvarchar(10), lEndTime nvarchar(10))",
                "create table Ptype_tbl (Ptypeid nvarchar(20), PriceDefault decimal(18,2), PriceTemp decimal(18,2))",
                "create table PromoPtype (PType_ID nvarchar(20), PType_Id2 nvarchar(20), BillNumberId nvarchar(20), IsDel nvarchar(1), MaxPopNum int, DefaultMaxPopNum int, PopPrice1 decimal(18,2), "
                + "DefaultPrice decimal(18,2), Maketime nvarchar(30), PromoPtypePrice1 decimal(18,2), DefaultPromoPtypePrice decimal(18,2))",
                "create table PromoStock (BillNID nvarchar(20), BillNumberID nvarchar(20), StockNid1 nvarchar(20), StockNid2 nvarchar(20), IsDel nvarchar(1), MaxPopNum int, DefaultMaxPopNum int, "
                + "Etype nvarchar(10), Dflg nvarchar(10), MaxDiscQty int, DefaultMaxDiscQty int, Maketime nvarchar(30))",
                "create table PromoBtype (BillNID nvarchar(20), BillNumberID nvarchar(20), BType_ID nvarchar(20), BType_ID2 nvarchar(20), IsDel nvarchar(1), MaxPopNum int, DefaultMaxPopNum int, "
                + "Memo nvarchar(20), MaxDiscQty int, DefaultMaxDiscQty int, Maketime nvarchar(30))",
                "create table PromoEtype (BillNID nvarchar(20), BillNumberId nvarchar(20), EmployeeNID nvarchar(20), IsDel nvarchar(1), MaxPopNum int, DefaultMaxPopNum int, Maketime nvarchar(30))",
                "insert into Ptype_tbl values ('P1', 10, 8), ('P2', 20, 15)",
                "insert into PromoPtype_List (Typeid, BillNumberID, IsDel, Memo, minprice, maxprice) values ('P1', 'PM1', '0', '', '0', '0'), ('P2', 'PM1', '0', '', '0', '0')");
        }

        private static int Rows(string db, string table)
        {
            return TestDb.Rows(db, "select * from " + table + " where BillNumberID = 'PM1'").Rows.Count;
        }

        [Fact]
        public void AddSavePromoGiveFillsTheBillsTablesAndCountsItsProducts()
        {
            PromoTables("wcb_addpromo");

            Assert.True(Syra.AddSavePromoGive("1,2", "2024-05-01", "2024-05-31", "", "", "张三", "", "N1", "PM1", "u1", "wcb_addpromo"));

            Assert.Equal(1, Rows("wcb_addpromo", "PromoStock"));
            Assert.Equal(1, Rows("wcb_addpromo", "PromoBtype"));
            Assert.Equal(1, Rows("wcb_addpromo", "PromoEtype"));
            Assert.Equal(2, Rows("wcb_addpromo", "PromoPtype"));
            Assert.Equal("2", TestDb.Rows("wcb_addpromo", "select pKind_Qty from PromoMactrl where BillNumberID = 'PM1'").Rows[0][0]);
        }

        [Fact]
        public void EditSavePromoGiveTwiceKeepsOneSetOfRows()
        {
            PromoTables("wcb_editpromo");
            TestDb.Run("wcb_editpromo", "insert into PromoMactrl (BillNumberID, BillNID, Maker, IsDel) values ('PM1', 'N1', N'张三', '0')");

            for (int i = 0; i < 2; i++)
            {
                Assert.True(Syra.EditSavePromoGive("1,2", "2024-05-01", "2024-05-31", "", "", "李四", "", "N1", "PM1", "u1", "wcb_editpromo"));
            }

            Assert.Equal(1, Rows("wcb_editpromo", "PromoStock"));
            Assert.Equal(1, Rows("wcb_editpromo", "PromoBtype"));
            Assert.Equal(1, Rows("wcb_editpromo", "PromoEtype"));
        }

        [Fact]
        public void QueryDayRecordsGivesTheDaysOfTheLatestBatchStartedByTheMonth()
        {
            TestDb.Run("wcb_daterecords",
                "create table Att_checkmonth (start nvarchar(10), before nvarchar(10), Month nvarchar(10))",
                "insert into Att_checkmonth values ('2024-01', 'A', '2024-01-05'), ('2024-01', 'A', '2024-01-06'), ('2024-03', 'B', '2024-03-04'), ('2024-03', 'B', '2024-03-05'), ('2024-05', 'C', '2024-05-06')");

            DataTable dt = ((SyraNixV81)Syra).QueryDayRecords("before", "2024-04", "wcb_daterecords");

            Assert.Equal(new[] { "2024-03-04", "2024-03-05" }, TestDb.Column(dt, "Month").OrderBy(m => m));
        }
    }

    /// <summary>
    /// SyraNixV81: web orders, dealers, the photo notices, rights lists and limit groups, product
    /// group sets, message rights, check-in lists and settings, each shown on plain input.
    /// </summary>
    [Collection("Database")]
    public class WebSyraNixV81WebOrderRightsAndSettingFaults
    {
        private static BaseWEBEditionName Syra
        {
            get { return WEBEditionNameManger.getPhoneInterfaceVersion("SyraNixV81"); }
        }

        [Fact]
        public void CopyHttpbillTakesAListThatBeginsWithAnXsItem()
        {
            TestDb.Run("g1_copyhttpbill",
                "create table t_httpPType (bill_ptypeid nvarchar(10))",
                "create table t_httpBillPtype (bill_id nvarchar(10), bill_ptypeId nvarchar(10), creater_date nvarchar(30), sys_row_id nvarchar(20))",
                "insert into t_httpPType values ('0'), ('P1'), ('P2')");

            Assert.True(Syra.CopyHttpbill("XS,a;P1,b", "H1", "g1_copyhttpbill"));

            Assert.Equal(new[] { "0", "P1" }, TestDb.Column(TestDb.Rows("g1_copyhttpbill", "select bill_ptypeId from t_httpBillPtype where bill_id = 'H1' order by bill_ptypeId"), "bill_ptypeId"));
        }

        [Fact]
        public void IntoHttpBillFindsAnArrivalBetweenTheTwoDates()
        {
            TestDb.Run("g1_intohttpbill",
                "create table T_CalendarBillArrive (Bill_NID nvarchar(10), edate nvarchar(20), IsDelete int)",
                "create table t_httpBill (bill_number nvarchar(10), bill_endate nvarchar(20))",
                "insert into T_CalendarBillArrive values ('N1', '2024-03-10', 0)",
                "insert into t_httpBill values ('N1', '2024-04-30')");

            Assert.True(Syra.IntoHttpBill("2024-03-01", "2024-03-31", "", "N1", "g1_intohttpbill"));
            Assert.False(Syra.IntoHttpBill("2024-04-01", "2024-04-20", "", "N1", "g1_intohttpbill"));
        }

        [Fact]
        public void DealersLeavingorRestoreSetsTheStatusInTheDealersDatabase()
        {
            // The dealer's tables are in the database the virtual name gives ([v<name>]).
            TestDb.Run("vg1_dealers",
                "create table user_register (Guid nvarchar(10), Cusercode nvarchar(10), Deleted int, Cstation nvarchar(10))",
                "insert into user_register values ('G1', 'A1', 0, ''), ('G2', 'A1', 0, '')");

            Assert.True(Syra.DealersLeavingorRestore("G2", "离职", "g1_dealers", "g1_dealersmain"));

            DataTable dt = TestDb.Rows("vg1_dealers", "select Cstation from user_register order by Guid");
            Assert.Equal(new[] { "", "离职" }, TestDb.Column(dt, "Cstation"));
        }

        [Fact]
        public void GetDataByCusDetailWritesTheNoticeOfTheOrderAndAddsTodayOnce()
        {
            TestDb.Run("g1_cusdetail",
                "create table User_OrderMain (BusinessType_Id nvarchar(10), create_time datetime, Telephone nvarchar(20))",
                "create table User_BusinessInfo (BusinessType_Id nvarchar(10), BusinessName nvarchar(20), BusinessLogo nvarchar(20), RealName nvarchar(20), "
                + "DwellAddress nvarchar(20), Longitude nvarchar(20), Latitude nvarchar(20), Telephone nvarchar(20), Gps_time nvarchar(20))",
                "create table Sys_Workday (Date nvarchar(30), Month nvarchar(10), Day int, IsUnOrder int)",
                "create table spt_values (number int, type nvarchar(2))",
                "create table Sys_WorkNotice (WorkId int identity(1,1), WorkDate nvarchar(30), CreateDate nvarchar(30), CustId nvarchar(10), RealName nvarchar(20), Address nvarchar(20), "
                + "Longitude nvarchar(20), Latitude nvarchar(20), CreateTime nvarchar(30), Telephone nvarchar(20), InputUser nvarchar(10), CreateType int, IsSysDeal int, Error nvarchar(20))",
                "create table Sys_Work (WorkId int, WorkDate nvarchar(30), WorkType int, WorkTypeName nvarchar(20), EmpName nvarchar(20), Address nvarchar(20))",
                "insert into User_OrderMain values ('B1', '2024-05-06 10:30:00', '139')",
                "insert into User_BusinessInfo values ('B1', N'小店', '', N'王五', N'南京路', '118.7', '32.0', '139', '')");

            var list = Syra.GetDataByCusDetail("B1", "d", "0", "g1_cusdetail");
            Syra.GetDataByCusDetail("B1", "d", "0", "g1_cusdetail");

            Assert.Single(list);
            Assert.StartsWith("王五", list[0].viewName);
            DataTable notice = TestDb.Rows("g1_cusdetail", "select CustId, RealName, Address from Sys_WorkNotice where WorkId = 1");
            Assert.Equal(new object[] { "B1", "王五", "南京路" }, notice.Rows[0].ItemArray);
            Assert.Equal(1, TestDb.Rows("g1_cusdetail", "select * from Sys_Workday").Rows.Count);
        }

        [Fact]
        public void TheRightsListsGiveEachTypeOnceToAUserWithSeveralRightsRows()
        {
            TestDb.Run("g1_rightslists",
                "create table tbgoodspricetype (GoodsPriceRightsTypeId int, PriceTypeName nvarchar(20), PriceTypeCode nvarchar(10), ComTypeName nvarchar(20), ComTypeCode nvarchar(10), "
                + "RightsTypeName nvarchar(20), CommonCode nvarchar(5), Status int)",
                "create table tbpriceattr (GoodsPriceRightsTypeId int, PriceID int)",
                "create table tbsysrights (userid nvarchar(10), RightsTypeId int, goodsfavorableprice int, goodspearlprice int, ComTypeCode nvarchar(10))",
                "insert into tbgoodspricetype values (1126, N'零售价', 'P1', '', '', N'商品', '0', 0), (1127, '', '', N'甲公司', 'C1', N'公司', '0', 0)",
                "insert into tbpriceattr values (1126, 1)",
                "insert into tbsysrights values ('UR1', 1126, 1, 1, ''), ('UR1', 1127, 1, 1, 'C1')");

            Assert.Equal(new[] { "P1" }, TestDb.Column(Syra.GetRALMEVELCommoditiesRightsList("", "", "", "UR1", "g1_rightslists"), "PZT"));
            Assert.Equal(new[] { "C1" }, TestDb.Column(Syra.GetWTCompaniesRights("", "", "", "UR1", "g1_rightslists"), "BZT"));
        }

        [Fact]
        public void AddPtypeGroupSetInsertsTheListEvenWhenItEndsWithASemicolon()
        {
            TestDb.Run("g1_ptypegroupset",
                "create table PType_Group_Set (p_Zu_ID nvarchar(10), P_id nvarchar(10), p_type_id nvarchar(10), P_zucount nvarchar(10), p_Zu_P_id nvarchar(10), "
                + "P_GroupId nvarchar(10), p_Zu_LAstOperationDate datetime)");

            Assert.True(Syra.AddPtypeGroupSet("G1", "P1,a;T1,b;3,c;Z1,d;", "g1_ptypegroupset"));

            DataTable dt = TestDb.Rows("g1_ptypegroupset", "select * from PType_Group_Set");
            Assert.Equal(new object[] { "G1", "P1", "T1", "3", "Z1", "G1" }, dt.Rows[0].ItemArray.Take(6).ToArray());
        }

        [Fact]
        public void OpenMessageRightsGrantsAUserWhoseAuthorityFlagIs3()
        {
            TestDb.Run("g1_openmessage",
                "create table sal_authority2 (loginid nvarchar(10), JuRiName nvarchar(10))",
                "create table sal_loginpsd (LoginId nvarchar(10), authority_JunShi nvarchar(10))",
                "insert into sal_authority2 values ('', '3')",
                "insert into sal_loginpsd values ('u1', '3'), ('u2', '0')");

            Assert.Equal(1, Syra.OpenMessageRights("u1", "g1_openmessage"));
            Assert.Equal(0, Syra.OpenMessageRights("u2", "g1_openmessage"));
        }

        [Fact]
        public void GetRALMEVELRightsSettingGivesPagesizeRowsPerPageFromPage0()
        {
            TestDb.Run("g1_rightssetting",
                "create table rightsGroup (guid nvarchar(10), LimitCode nvarchar(10))",
                "insert into rightsGroup values ('g1', 'A'), ('g2', 'B'), ('g3', 'C')");
            int count = 0;

            Assert.Equal(new[] { "A", "B" }, TestDb.Column(Syra.GetRALMEVELRightsSetting(0, 2, ref count, "", "g1_rightssetting"), "LimitCode"));
            Assert.Equal(new[] { "C" }, TestDb.Column(Syra.GetRALMEVELRightsSetting(1, 2, ref count, "", "g1_rightssetting"), "LimitCode"));
            Assert.Equal(3, count);
        }

        [Fact]
        public void DelLimitGroupDeletesAGroupThatNoRelationRowPointsAt()
        {
            TestDb.Run("g1_dellimitgroup",
                "create table RightsGroup (id nvarchar(10), LimitCode nvarchar(10))",
                "create table LimitRalation (LimitId nvarchar(10), LoginId nvarchar(10))",
                "insert into RightsGroup values ('5', 'A'), ('6', 'B')",
                "insert into LimitRalation values ('6', 'admin')");

            Assert.True(Syra.DelLimitGroup("5", "g1_dellimitgroup"));

            Assert.Equal(new[] { "6" }, TestDb.Column(TestDb.Rows("g1_dellimitgroup", "select id from RightsGroup"), "id"));
        }

        [Fact]
        public void AddLimitGroupLinksTheDefaultRightsByTheGroupsId()
        {
            TestDb.Run("g1_addlimitgroup",
                "create table RightsGroup (id int identity(1,1), LimitCode nvarchar(10), LimitName nvarchar(20), Comment nvarchar(20), AddTime nvarchar(30))",
                "create table LimitRalation (LimitId nvarchar(10), LoginId nvarchar(10), LoginLimits nvarchar(10))",
                "insert into RightsGroup (LimitCode, LimitName, Comment, AddTime) values ('C1', N'旧组', '', '')");

            Assert.True(Syra.AddLimitGroup("C2", "新组", "", "g1_addlimitgroup"));

            Assert.Equal(new[] { "2" }, TestDb.Column(TestDb.Rows("g1_addlimitgroup", "select LimitId from LimitRalation where LoginId = 'admin'"), "LimitId"));
        }

        [Fact]
        public void GetRALMEVELPriceRightsListFindsTheTypesOfTheUser()
        {
            TestDb.Run("g1_pricerights",
                "create table atype (atypeid nvarchar(10), parentid nvarchar(10), title nvarchar(20))",
                "create table RightsGroupRel (AccountID nvarchar(10), types nvarchar(10))",
                "create table FastSetRightsGroup (AccountID nvarchar(10), FoodSettings nvarchar(10), InventorySettings nvarchar(10), PriceSettings nvarchar(10), "
                + "ClientSettings nvarchar(10), BasicUnitSettings nvarchar(10), RouteMArk nvarchar(10), RouteAppMarker nvarchar(10))",
                "insert into atype values ('1', '0', N'联盟系统'), ('2', '0', N'物流系统'), ('11', '1', N'价格'), ('21', '2', N'路线')",
                "insert into RightsGroupRel values ('U1', '11'), ('U1', '21')",
                "insert into FastSetRightsGroup values ('U1', '''1''', '', '', '', '', '''1''', '')");

            Assert.Equal(new[] { "11", "21" }, TestDb.Column(Syra.GetRALMEVELPriceRightsList("U1", "g1_pricerights"), "atypeid"));
        }

        [Fact]
        public void TheSignatureAndCheckInListsCountAndListTheirRows()
        {
            TestDb.Run("g1_signatures",
                "create table hiddevice (icode nvarchar(10), Num nvarchar(10), recdate datetime)",
                "create table sysemployee (LoginID nvarchar(10), empore nvarchar(10))",
                "create table syssendnumber (num nvarchar(10), vipnum nvarchar(10))",
                "create table vwcountpeople (Num int, Flag int, icode nvarchar(10))",
                "insert into hiddevice values ('E1', 'N1', '2024-05-01 09:00:00'), ('E2', 'N2', '2024-05-02 09:00:00'), ('E1', 'N3', '2024-05-03 09:00:00')",
                "insert into sysemployee values ('E1', N'张三'), ('E2', N'李四')",
                "insert into vwcountpeople values (1, 0, '1'), (2, 1, '2'), (3, 0, '3')");
            int count = 0;

            DataTable signatures = Syra.GetNewAutoCheckInPersonList(0, 2, ref count, "1=1", "g1_signatures");

            Assert.Equal(3, count);
            Assert.Equal(new[] { "N2", "N3" }, TestDb.Column(signatures, "Num").OrderBy(n => n).ToArray());
            Assert.Equal(new[] { "2", "3" }, TestDb.Column(Syra.GetAutoCheckInList(0, 2, ref count, "g1_signatures"), "Num").OrderBy(n => n).ToArray());
        }

        [Fact]
        public void SaveSettingSavesTheValueOfTheSetting()
        {
            TestDb.Run("g1_savesetting",
                "create table sysfrontdesk (Tpye nvarchar(10), [Values] nvarchar(10))",
                "insert into sysfrontdesk values ('T1', 'a'), ('T2', 'a')");

            Assert.True(Syra.SaveSetting("g1_savesetting", "T1", "b"));

            Assert.Equal(new[] { "b", "a" }, TestDb.Column(TestDb.Rows("g1_savesetting", "select [Values] from sysfrontdesk order by Tpye"), "Values"));
        }

        [Fact]
        public void DeleteCopyRightsReplacesTheAccountsOfTheLoginWithThoseOfTheSource()
        {
            string db = "g43_40_copyrights";
            TestDb.Run(db,
                "create table 操作员交易时可选择的账户 (loginid nvarchar(10), TypeId nvarchar(10), ContractTypeId nvarchar(10), Balance int, Quantity int, MaxBalance int, MaxQuantity int, AlarmBalance int, AlarmQuantity int, DealerBalance int, DealerQuantity int, ServerBalance int, ServerQuantity int, Validated int, CreatedBy nvarchar(10), CreateTime nvarchar(20), LastUpdatedBy nvarchar(10), LastUpdateTime nvarchar(20))",
                "insert into 操作员交易时可选择的账户 (loginid, TypeId) values ('U01', 'A1'), ('U01', 'A2'), ('U02', 'A9')");

            Syra.DeleteCopyRights("U02", "U01", db);

            // the stand-in fills an insert without a column list by the selected names, so the copied rows' login id is not checked
            DataTable dt = TestDb.Rows(db, "select TypeId from 操作员交易时可选择的账户");
            Assert.Equal(new[] { "A1", "A1", "A2", "A2" }, TestDb.Column(dt, "TypeId").OrderBy(r => r).ToArray());
        }

        [Fact]
        public void SaveUserConfigurationSetsEachGivenSettingOfTheSettingsRowToItsCode()
        {
            string db = "gC_65_syrauserconfig";
            TestDb.Run(db,
                "create table HSYS3 (SCODE nvarchar(10), DefaultStock nvarchar(10), UsePriceTrack nvarchar(10), IfNewDataUpdate nvarchar(10), DefaultPriceWay nvarchar(10), Defaultpriceset nvarchar(10), UserPower nvarchar(10), StockStandards nvarchar(10), IsDefaultPrice nvarchar(10))",
                "insert into HSYS3 values ('00007', '0', '0', '0', '0', '0', '0', '0', '0'), ('00008', '0', '0', '0', '0', '0', '0', '0', '0')");

            Assert.True(Syra.SaveUserConfiguration("S1", "", null, "2", "", "", "", "1", db));

            DataTable dt = TestDb.Rows(db, "select * from HSYS3 order by SCODE");
            Assert.Equal(new[] { "00007", "S1", "0", "0", "2", "0", "0", "0", "1" }, dt.Rows[0].ItemArray.Select(v => v.ToString()).ToArray());
            Assert.Equal(new[] { "00008", "0", "0", "0", "0", "0", "0", "0", "0" }, dt.Rows[1].ItemArray.Select(v => v.ToString()).ToArray());
        }
    }

    /// <summary>
    /// Faults put right in other editions that stood in the same methods of LanriRix as well: the
    /// content and customer-card counts, the product-group pages and the employee search.
    /// </summary>
    [Collection("Database")]
    public class WebLanriRixCountAndPagingFaults
    {
        private static BaseWEBEditionName Lanri
        {
            get { return WEBEditionNameManger.getPhoneInterfaceVersion("LanriRix"); }
        }

        [Fact]
        public void GetContentCountsAndListsTheCustomersOfTheLogin()
        {
            TestDb.Run("t3_content",
                "create table Customer (NumberId int, LoginId nvarchar(10), Company nvarchar(20), Tel nvarchar(20))",
                "insert into Customer values (1, 'L1', N'华联', '1'), (2, 'L2', N'大润发', '2'), (3, 'L1', N'苏果', '3')");
            int count = 0;

            DataTable dt = Lanri.GetContent("L1", "", "", 10, 10, ref count, "t3_content");

            Assert.Equal(2, count);
            Assert.Equal(new[] { "1", "3" }, TestDb.Column(dt, "NumberId"));
        }

        [Fact]
        public void GetCustomerCardCountsTheSalesOfADayWithoutACustomerGiven()
        {
            TestDb.Run("t3_customercard",
                "create table icsale (InterID int, CustomerNumber nvarchar(10), BillDate nvarchar(20))",
                "create table client (Number nvarchar(10))",
                "create table ST_SaleGather (InterID int, BTypeId nvarchar(10))",
                "insert into icsale values (1, 'K1', '2024-05-01'), (2, 'K1', '2024-04-01'), (3, 'K2', '2024-05-02')",
                "insert into client values ('K1'), ('K2')",
                "insert into ST_SaleGather values (1, 'B1'), (2, 'B1'), (3, 'B2')");
            int count = -1;

            // the count runs first; the list itself reads a derived table's column that the stand-in cannot bind
            Record.Exception(() => Lanri.GetCustomerCard("2024-05-01", "", "", "", 10, 0, ref count, "t3_customercard"));

            Assert.Equal(2, count);
        }

        [Fact]
        public void GetPtypeGroupSetGivesPagesizeRowsFromPage1()
        {
            TestDb.Run("t3_ptypegroupset",
                "create table dt_ptypegroupset (PTYPECODE nvarchar(10), PTYPENAME nvarchar(20))",
                "insert into dt_ptypegroupset values ('G1', 'a'), ('G1', 'b'), ('G1', 'c'), ('G2', 'd')");
            int count = 0;

            DataTable first = Lanri.GetPtypeGroupSet("G1", 2, 1, ref count, "t3_ptypegroupset");
            DataTable second = Lanri.GetPtypeGroupSet("G1", 2, 2, ref count, "t3_ptypegroupset");

            Assert.Equal(3, count);
            Assert.Equal(2, first.Rows.Count);
            Assert.Equal(new[] { "a", "b", "c" }, TestDb.Column(first, "PTYPENAME").Concat(TestDb.Column(second, "PTYPENAME")).OrderBy(n => n).ToArray());
        }

        [Fact]
        public void GetEmployeeListSearchesTheNameWithinThePeopleType()
        {
            TestDb.Run("t3_employees",
                "create table BasicEmployeePeopleType (ENo nvarchar(10), PType nvarchar(10), PeopleType nvarchar(20))",
                "create table BasicEmployee (ENo nvarchar(10), EName nvarchar(20))",
                "insert into BasicEmployeePeopleType values ('E1', '12', N'业务员'), ('E2', '13', N'仓管'), ('E3', '12', N'业务员')",
                "insert into BasicEmployee values ('E1', N'张三'), ('E2', N'张四'), ('E3', N'王五')");

            Assert.Equal(new[] { "E1" }, TestDb.Column(Lanri.GetEmployeeList("query", "张", null, "t3_employees"), "ENo"));
        }

        [Fact]
        public void SaveUserConfigurationSetsEachGivenSettingByItsName()
        {
            string db = "g43_39_userconfig";
            TestDb.Run(db,
                "create table BasicUserConfiguration (DefaultStock nvarchar(10), UsePriceTrack nvarchar(10), IfNewDataUpdate nvarchar(10), DefaultPriceWay nvarchar(10), Defaultpriceset nvarchar(10), UserPower nvarchar(10), StockStandards nvarchar(10), IsDefaultPrice nvarchar(10))",
                "insert into BasicUserConfiguration values ('0', '0', '0', '0', '0', '0', '0', '0')");

            Assert.True(Lanri.SaveUserConfiguration("1", "", null, "2", "", "", "", "1", db));

            DataRow row = TestDb.Rows(db, "select * from BasicUserConfiguration").Rows[0];
            Assert.Equal(new[] { "1", "0", "0", "2", "0", "0", "0", "1" }, row.ItemArray.Select(v => v.ToString()).ToArray());
        }
    }

    /// <summary>
    /// WebEditionRepository (and ERPV3DravoZo90's UpdateImage2): a new user's
    /// permissions copied for that account only, the auto check-in lists paged by row offset, the
    /// check-in setting written to its own row, and the second and third seal image bound and
    /// stored in the empty slot.
    /// </summary>
    [Collection("Database")]
    public class WebEditionRepositoryCheckInAndSealFaults
    {
        private static BaseWEBEditionName Repository
        {
            get { return WEBEditionNameManger.getPhoneInterfaceVersion("WebEditionRepository"); }
        }

        private static BaseWEBEditionName V3
        {
            get { return WEBEditionNameManger.getPhoneInterfaceVersion("ERPV3DravoZo90"); }
        }

        private const string CheckInUsers = "create table ooutsysuserp (Identification int, AutoID int, Type int, Account nvarchar(20), accessory2 nvarchar(20), aXX0107 nvarchar(20), oldPassword nvarchar(20), Equipment nvarchar(20), epassword nvarchar(20), Comment nvarchar(20), UpdateTime nvarchar(20))";

        [Fact]
        public void NewOrUpdateUserCopiesThePermissionsOfTheNewAccountOnly()
        {
            string db = "g4_37_newuser";
            TestDb.Run(db,
                "create table ooutsysuserp (AutoID int, Identification nvarchar(5), Type nvarchar(5), Account nvarchar(20), accessory2 nvarchar(20), aXX0107 nvarchar(20), Equipment nvarchar(20), oldPassword nvarchar(20), epassword nvarchar(20), Password nvarchar(20), Comment nvarchar(20), CreateTime nvarchar(30), UpdateTime nvarchar(30))",
                "create table InterfacePermissionInfoM (sysid int, Identification nvarchar(5), RDept nvarchar(5), WDept nvarchar(5), Account nvarchar(20), StartTime nvarchar(30), EndTime nvarchar(30), ModeFlag nvarchar(5), FuncID nvarchar(5), DispSeq int, Type nvarchar(5), VIID nvarchar(5), AppList nvarchar(5), PLProdLst nvarchar(5), Pricing nvarchar(5), Enable nvarchar(5), SecLevel nvarchar(5))",
                "create table InterfacePermissionInfoP (sysid int, Identification nvarchar(5), RDept nvarchar(5), WDept nvarchar(5), Account nvarchar(20), StartTime nvarchar(30), EndTime nvarchar(30), Creator nvarchar(20), CreateTime nvarchar(30), ModeFlag nvarchar(5), FuncID nvarchar(5), DispSeq int, Memo nvarchar(5), Type nvarchar(5), VIID nvarchar(5), AppList nvarchar(5), PLProdLst nvarchar(5), Pricing nvarchar(5), Enable nvarchar(5), SecLevel nvarchar(5))",
                "insert into InterfacePermissionInfoM (sysid, Identification, Account) values (1, '1', 'li'), (2, '1', 'zhang')");

            Repository.NewOrUpdateUser("1", 1, "zhang", "张三", "pw", "A01,G01", "1", "", db);

            Assert.Equal(new[] { "2" }, TestDb.Column(TestDb.Rows(db, "select sysid from InterfacePermissionInfoP"), "sysid"));
        }

        [Fact]
        public void GetAutoCheckInListPagesByRowOffset()
        {
            string db = "g4_37_autocheckin";
            TestDb.Run(db, CheckInUsers,
                "create table ooutsystimespanp (Identification int, tTime nvarchar(20))",
                "insert into ooutsysuserp (Identification, AutoID, Type, Account, accessory2) values (1, 1, 1, 'u1', 'u1'), (1, 2, 1, 'u2', 'u2'), (1, 3, 1, 'u3', 'u3')");
            int count = 0;

            DataTable first = Repository.GetAutoCheckInList(0, 2, ref count, db);
            DataTable second = Repository.GetAutoCheckInList(2, 2, ref count, db);

            Assert.Equal(3, count);
            Assert.Equal(new[] { "1", "2" }, TestDb.Column(first, "AutoID"));
            Assert.Equal(new[] { "3" }, TestDb.Column(second, "AutoID"));
        }

        [Fact]
        public void GetNewAutoCheckInPersonListPagesTheFilteredRowsByRowOffset()
        {
            string db = "g4_37_newautocheckin";
            TestDb.Run(db, CheckInUsers,
                "create table ooutsystimespanp (Identification int, tTime nvarchar(20))",
                "insert into ooutsysuserp (Identification, AutoID, Type, Account) values (1, 1, 1, 'u1'), (1, 2, 1, 'v2'), (1, 3, 1, 'u3'), (1, 4, 1, 'u4')");
            int count = 0;

            DataTable first = Repository.GetNewAutoCheckInPersonList(0, 2, ref count, " and Account like 'u%'", db);
            DataTable second = Repository.GetNewAutoCheckInPersonList(2, 2, ref count, " and Account like 'u%'", db);

            Assert.Equal(3, count);
            Assert.Equal(new[] { "1", "3" }, TestDb.Column(first, "AutoID"));
            Assert.Equal(new[] { "4" }, TestDb.Column(second, "AutoID"));
        }

        [Fact]
        public void UpdateAutoCheckInPersonSetsTheRowOfEachLogin()
        {
            string db = "g4_37_setcheckin";
            TestDb.Run(db, CheckInUsers,
                "insert into ooutsysuserp (Identification, AutoID, Type, Account) values (1, 1, 1, 'u1'), (1, 2, 1, 'u2')");

            Repository.UpdateAutoCheckInPerson("", new[] { "u2" }, new[] { "李四" }, db);

            DataTable rows = TestDb.Rows(db, "select Account, accessory2, aXX0107 from ooutsysuserp order by AutoID");
            Assert.Equal(new[] { "", "u2" }, TestDb.Column(rows, "accessory2"));
            Assert.Equal(new[] { "", "李四" }, TestDb.Column(rows, "aXX0107"));
        }

        [Fact]
        public void UpdateSealStoresTheSecondAndThirdImageInTheEmptySlot()
        {
            byte[] image = { 0x89, 0x50, 0x4e, 0x47, 1, 2 };
            byte[] old = { 7, 7 };
            DbHelperSQL one = TestDb.Run("g4_37_seal_one",
                "create table UfImageHides (sgid nvarchar(40), ptypeid nvarchar(10), nub nvarchar(5), http_list1 image, http_list2 image, http_list3 image)",
                "insert into UfImageHides (sgid) values ('A')");
            DbHelperSQL two = TestDb.Run("g4_37_seal_two",
                "create table UfImageHides (sgid nvarchar(40), ptypeid nvarchar(10), nub nvarchar(5), http_list1 image, http_list2 image, http_list3 image)",
                "insert into UfImageHides (sgid) values ('B')");
            two.Write("insert into UfImageHides (sgid, http_list3) values ('A', @PicStream)", old);

            Assert.Equal(1, Repository.UpdateSeal(image, "1", 1, "g4_37_seal_one"));
            Assert.Equal(1, Repository.UpdateSeal(image, "1", 1, "g4_37_seal_two"));

            Assert.Equal(image, (byte[])one.GetSingle("select http_list2 from UfImageHides where sgid = 'A'"));
            Assert.Equal(image, (byte[])two.GetSingle("select http_list3 from UfImageHides where sgid = 'B'"));
            Assert.Equal(old, (byte[])two.GetSingle("select http_list3 from UfImageHides where sgid = 'A'"));
        }

        [Fact]
        public void GetRALMEVELStaffMemberRightsListsTheRightsOfTheCategoriesOfTheIdList()
        {
            string db = "g4_37_staffrights";
            TestDb.Run(db,
                "create table Sys_PZ_CL (Id nvarchar(10), AllocateBusinessName nvarchar(20), Name nvarchar(20), Level_Id int, MenuRightLimit nvarchar(20), PZY nvarchar(10), State int, AllocateBusinessId nvarchar(10), type nvarchar(10))",
                "insert into Sys_PZ_CL values ('M1', N'销售', N'订单', 1, 'R', 'P1', 0, 'B1', 'mu1'), ('M2', N'库存', N'盘点', 1, 'R', 'P1', 0, 'B2', 'mu1'), ('M3', N'财务', N'凭证', 1, 'R', 'P1', 0, 'B3', 'mu1')");

            DataTable dt = Repository.GetRALMEVELStaffMemberRights("B1,B2", "-1", db);

            Assert.Equal(new[] { "M1", "M2" }, TestDb.Column(dt, "Id").OrderBy(i => i).ToArray());
        }

        [Fact]
        public void V3UpdateImage2StoresTheImageInTheNewestRow()
        {
            byte[] image = { 0x89, 0x50, 0x4e, 0x47, 1, 2 };
            DbHelperSQL db = TestDb.Run("g4_37_v3image",
                "create table XSE_retail (ID_IDENTITY int, 序列 int, ID号码_IP3 nvarchar(10), 截图2 image)",
                "insert into XSE_retail (ID_IDENTITY, 序列, ID号码_IP3) values (1, 1, '111'), (2, 1, '111'), (3, 2, '111')");

            Assert.Equal(1, V3.UpdateImage2(image, "g4_37_v3image"));

            Assert.Equal(image, (byte[])db.GetSingle("select 截图2 from XSE_retail where ID_IDENTITY = 2"));
        }

        [Fact]
        public void DeleteRALMEVELRightsDeletesTheRightsOfEachIdOfTheList()
        {
            string db = "g43_42_deleterights";
            TestDb.Run(db,
                "create table Sys_PZ_CL (id nvarchar(10))",
                "insert into Sys_PZ_CL values ('M1'), ('M2'), ('M3')",
                "create table FirstRight (LoginFromID nvarchar(10), LoginToID nvarchar(10), FromID nvarchar(10))",
                "insert into FirstRight values ('0', 'U1', 'M1'), ('0', 'U1', 'M2'), ('0', 'U1', 'M3'), ('0', 'U2', 'M1')");

            Repository.DeleteRALMEVELRights("U1", "M1,M2", db);

            DataTable left = TestDb.Rows(db, "select LoginToID + ':' + FromID as r from FirstRight");
            Assert.Equal(new[] { "U1:M3", "U2:M1" }, TestDb.Column(left, "r").OrderBy(r => r).ToArray());
        }
    }
}
