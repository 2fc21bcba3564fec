using System;
using System.Data;
using System.Linq;
using DBUtility.WEBEditionName;
using Xunit;

namespace DBUtility.Tests
{
    /// <summary>
    /// The web editions LanriRix and SyraNixV81 (issue 9) and the classes that take all of their
    /// behaviour from them, each created by name as the start creates them.
    /// </summary>
    public class WcWebEditionFactory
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
    public class WcWebEditionJobs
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
            string[] tables = { "PromoMactrl", "PromoPtype", "PromoPtype_List", "Premoetype", "PromoStock" };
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
        public void W13_PLTJDataWithoutAChangeRecordUpdatesTheCustomerButReportsFailure()
        {
            BillRecordTables("wc_pltjdata_new", false);

            Assert.False(Lanri.PLTJData("L1", "wc_pltjdata_new"));

            Assert.Equal("张三", TestDb.Rows("wc_pltjdata_new", "select r_name from btype where btype_code = 'K01'").Rows[0][0]);
            Assert.Equal(0, TestDb.Rows("wc_pltjdata_new", "select * from btypemodify").Rows.Count);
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
}
