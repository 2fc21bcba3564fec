using System;
using System.Data;
using System.Linq;
using DBUtility.WEBEditionName;
using Xunit;

namespace DBUtility.Tests
{
    /// <summary>
    /// The web family WebEditionDataAccess / WebEditionDataAccess2 and the editions beside them,
    /// each created by WEBEditionNameManger by its own name, as the start (web/Web.ashx) does.
    /// </summary>
    internal static class WaDb
    {
        public static BaseWEBEditionName Edition(string name)
        {
            BaseWEBEditionName edition = WEBEditionNameManger.getPhoneInterfaceVersion(name);
            Assert.NotNull(edition);
            return edition;
        }
    }

    [Collection("Database")]
    public class WebEditionDataAccessJobs
    {
        // W1 客户查询
        [Fact]
        public void GetcustomerSelectCountsUndeletedCustomersByNameOrCode()
        {
            TestDb.Run("wa_w1_select",
                "create table t_customer (sid int, f1 nvarchar(50), f3 nvarchar(20), parid nvarchar(20), tablename nvarchar(50), delmark int)",
                "insert into t_customer values (1, N'华联超市', 'K001', 'P1', 't_branchbtype', 0)",
                "insert into t_customer values (2, N'华润万家', 'K002', 'P1', 't_branchbtype', 0)",
                "insert into t_customer values (3, N'华夏商场', 'K003', 'P2', 't_branchbtype', 1)");
            BaseWEBEditionName edition = WaDb.Edition("WebEditionQueriesPJ55");

            Assert.Equal(2, edition.GetcustomerSelect("name", "华", "", "wa_w1_select"));
            Assert.Equal(1, edition.GetcustomerSelect("code", "K002", "", "wa_w1_select"));
            Assert.Equal(2, edition.GetcustomerSelect("name", "", "P1", "wa_w1_select"));
        }

        // W2 客户资料与行业: checking a customer stamps who checked it
        [Fact]
        public void CustomerCheckStampsTheCheckerOnTheCustomer()
        {
            TestDb.Run("wa_w2_check",
                "create table T_Customer (clientcode nvarchar(20), UploadLoginName nvarchar(20), modifyUserName nvarchar(20), modifyTime nvarchar(30), RecentlyModifiedBy nvarchar(20), CheckTime nvarchar(30))",
                "insert into T_Customer (clientcode, UploadLoginName) values ('K001', 'zhang')",
                "insert into T_Customer (clientcode, UploadLoginName) values ('K002', 'li')");

            Assert.True(WaDb.Edition("WebEditionQueriesSIIV30").CustomerCheck("K001", "wang", "wa_w2_check"));
            DataTable rows = TestDb.Rows("wa_w2_check", "select clientcode, modifyUserName, RecentlyModifiedBy, CheckTime from T_Customer order by clientcode");
            Assert.Equal("zhang", rows.Rows[0]["modifyUserName"]);
            Assert.Equal("wang", rows.Rows[0]["RecentlyModifiedBy"]);
            Assert.NotEqual(DBNull.Value, rows.Rows[0]["CheckTime"]);
            Assert.Equal(DBNull.Value, rows.Rows[1]["RecentlyModifiedBy"]);
        }

        // W4 分支机构
        [Fact]
        public void GetBranchPagesTheTopBranchesAndGetTreeTabelRunsTheGivenQuery()
        {
            TestDb.Run("wa_w4_branch",
                "create table OttypeTopO (OTypeID int, OCode nvarchar(20), OName nvarchar(50), OAPName nvarchar(50))",
                "insert into OttypeTopO values (0, 'B02', N'华东分部', 'HDFB')",
                "insert into OttypeTopO values (0, 'B01', N'总部', 'ZB')",
                "insert into OttypeTopO values (1, 'B03', N'上海门店', 'SHMD')");
            BaseWEBEditionName edition = WaDb.Edition("WebEditionQueriesSIIV54");

            DataTable top = edition.GetBranch("", "", 10, 0, "", "wa_w4_branch");
            Assert.Equal(new[] { "B01", "B02" }, top.Rows.Cast<DataRow>().Select(r => (string)r["OCode"]).OrderBy(c => c).ToArray());
            Assert.Single(edition.GetBranch("", "", 1, 1, "", "wa_w4_branch").Rows);
            Assert.Equal("B03", edition.GetTreeTabel("wa_w4_branch", "select OCode from OttypeTopO where OTypeID = 1").Rows[0][0]);
        }

        // W5 商品分组
        [Fact]
        public void AddPtypeGroupAddsTheGroupThatEditCheckPtypeCodeThenFinds()
        {
            TestDb.Run("wa_w5_group",
                "create table Belrator_PtypeGroup (PtypeId nvarchar(20), PtypeCode nvarchar(20), PtypeName nvarchar(50), SupportPlatform nvarchar(10), Comment nvarchar(100), CreateTime nvarchar(40))");
            BaseWEBEditionName edition = WaDb.Edition("WebEditionQueriesSIIV80");

            Assert.True(edition.AddPtypeGroup("G01", "饮料", "夏季", "wa_w5_group"));
            DataRow row = TestDb.Rows("wa_w5_group", "select PtypeCode, PtypeName, SupportPlatform, Comment from Belrator_PtypeGroup").Rows[0];
            Assert.Equal(new object[] { "G01", "饮料", "0", "夏季" }, row.ItemArray);
            Assert.True(edition.EditCheckPtypeCode("", "G01", "果汁", "wa_w5_group"));
            Assert.False(edition.EditCheckPtypeCode("", "G02", "果汁", "wa_w5_group"));
        }

        // W6 库存预警: the field a type writes
        [Fact]
        public void UpdatePtypeAlarmSetValueWritesTheFieldOfItsTypeAndCheckListsTheSet()
        {
            TestDb.Run("wa_w6_alarm",
                "create table ptypeNub (numon nvarchar(20), numone nvarchar(20), BillNbr nvarchar(20), typeNub nvarchar(20), Dispatch nvarchar(20))",
                "insert into ptypeNub (numon, numone, BillNbr) values ('C1', 'P1', 'N001')",
                "insert into ptypeNub (numon, numone, BillNbr) values ('C1', '', 'N002')",
                "insert into ptypeNub (numon, numone, BillNbr) values ('C2', 'P1', 'N003')");
            BaseWEBEditionName edition = WaDb.Edition("WebEditionQueriesSIIV85");

            Assert.Equal(1, edition.UpdatePtypeAlarmSetValue("C1", "12", "", "prepare", "P1", "wa_w6_alarm"));
            Assert.Equal(1, edition.UpdatePtypeAlarmSetValue("C1", "3", "", "takestock", "P1", "wa_w6_alarm"));
            DataRow row = TestDb.Rows("wa_w6_alarm", "select typeNub, Dispatch from ptypeNub where numon = 'C1' and numone = 'P1'").Rows[0];
            Assert.Equal("12", row["typeNub"]);
            Assert.Equal("3", row["Dispatch"]);

            DataTable set = edition.CheckCusPtypeAlarmSet("C1", "wa_w6_alarm");
            Assert.Equal("N001", set.Rows.Cast<DataRow>().Single()["BillNbr"]);
        }

        // W8 价格优先级
        [Fact]
        public void PricePrioritySetMoveSwapsTheTwoSortsAndNeedsAllFourValues()
        {
            TestDb.Run("wa_w8_priority",
                "create table SYS_SETCOMBO (ID nvarchar(20), SORT nvarchar(10))",
                "insert into SYS_SETCOMBO values ('P1', '2')",
                "insert into SYS_SETCOMBO values ('P2', '1')");
            BaseWEBEditionName edition = WaDb.Edition("WebEditionQueriesSIIV87");

            Assert.True(edition.PricePrioritySetMove("P1", "2", "P2", "1", "wa_w8_priority"));
            DataTable rows = TestDb.Rows("wa_w8_priority", "select ID, SORT from SYS_SETCOMBO order by ID");
            Assert.Equal("1", rows.Rows[0]["SORT"]);
            Assert.Equal("2", rows.Rows[1]["SORT"]);
            Assert.False(edition.PricePrioritySetMove("P1", "", "P2", "1", "wa_w8_priority"));
        }

        // W10 网上订单: copying a bill to every site but site 0
        [Fact]
        public void CopyHttpbillCopiesTheCustomersOfEverySiteAndBoolHttpBillBtypeFindsTheBill()
        {
            TestDb.Run("wa_w10_http",
                "create table BTname (cid nvarchar(20), siteno nvarchar(10), fullflag int)",
                "insert into BTname values ('C1', '1', 1)",
                "insert into BTname values ('C2', '0', 1)",
                "insert into BTname values ('C3', '2', 0)",
                "create table Http_BTname (Billnumberid nvarchar(20), Cbycustomeid nvarchar(20), createtime nvarchar(40), httpid nvarchar(40))",
                "create table ppropbill (billno nvarchar(20), deleted int)",
                "insert into ppropbill values ('B1', 1)",
                "insert into ppropbill values ('B2', 0)");
            BaseWEBEditionName edition = WaDb.Edition("WebEditionQueriesVariant66");

            Assert.True(edition.CopyHttpbill("10000,全部", "B1", "wa_w10_http"));
            DataRow copied = TestDb.Rows("wa_w10_http", "select Billnumberid, Cbycustomeid from Http_BTname").Rows.Cast<DataRow>().Single();
            Assert.Equal(new object[] { "B1", "C1" }, copied.ItemArray);
            Assert.True(edition.BoolHttpBillBtype("B1", "wa_w10_http"));
            Assert.False(edition.BoolHttpBillBtype("B2", "wa_w10_http"));
        }

        // W11 促销维护
        [Fact]
        public void GetPromoGivePagesOneProductsPromotionsFromTheStartDate()
        {
            TestDb.Run("wa_w11_promo",
                "create table tb_promotype (ptypeid nvarchar(20), Ptypename nvarchar(50), Strdate datetime, enddate datetime, adddate datetime, Isstop int, operationid nvarchar(20), remark nvarchar(50), pqty int, [unit] nvarchar(10), [bathno] nvarchar(20), [enableqty] int)",
                "insert into tb_promotype (ptypeid, Ptypename, Strdate, enddate, adddate) values ('P1', N'可乐', '2024-03-01', '2024-03-31', '2024-02-20')",
                "insert into tb_promotype (ptypeid, Ptypename, Strdate, enddate, adddate) values ('P1', N'可乐', '2023-12-01', '2023-12-31', '2023-11-20')",
                "insert into tb_promotype (ptypeid, Ptypename, Strdate, enddate, adddate) values ('P2', N'雪碧', '2024-03-01', '2024-03-31', '2024-02-21')");
            int counts = 0;

            DataTable rows = WaDb.Edition("WebEditionQueriesVariant81").GetPromoGive("P1", "2024-01-01", "", "", "", 10, 1, ref counts, "wa_w11_promo");

            Assert.Equal(1, counts);
            Assert.Equal("可乐", rows.Rows.Cast<DataRow>().Single()["Ptypename"]);
        }

        // W12 促销单号
        [Fact]
        public void GetMaxBIllcodeGivesTheHighestLiveCodeOfTheType()
        {
            TestDb.Run("wa_w12_code",
                "create table Promo_BillNum (BillCode nvarchar(20), IsDelete nvarchar(10), billType nvarchar(10))",
                "insert into Promo_BillNum values ('CX0003', 'false', '1')",
                "insert into Promo_BillNum values ('CX0005', 'true', '1')",
                "insert into Promo_BillNum values ('CX0004', 'false', '1')",
                "insert into Promo_BillNum values ('CX0009', 'false', '2')");

            DataTable max = WaDb.Edition("WebEditionQueriesVariant90").GetMaxBIllcode("1", "wa_w12_code");

            Assert.Equal("CX0004", max.Rows.Cast<DataRow>().Single()["BillCode"]);
        }

        // W14 考勤设置: the settings row (id 1) is updated in place
        [Fact]
        public void SaveAttendanceDataUpdatesTheSettingsRow()
        {
            TestDb.Run("wa_w14_setting",
                "create table CA_Setting (id int, KaoqinWeeks nvarchar(20), KaoqinBeginTime nvarchar(10), KaoqinEndTime nvarchar(10), KaoqinLAteTime nvarchar(10), KaoqinLAteTime2 nvarchar(10), KaoqinoverTime nvarchar(10), KaoqinoverTime2 nvarchar(10), Kaoqincompanyaddress nvarchar(50), kaoqincompanylat nvarchar(50), UpdateTime nvarchar(30), Kaoqinrange nvarchar(10), ifPhoto nvarchar(5), latitudeLongitude nvarchar(50))",
                "insert into CA_Setting (id, KaoqinWeeks) values (1, '1,2,3')");

            Assert.True(WaDb.Edition("WebEditionQueriesVariant93").SaveAttendanceData("1,2,3,4,5", "08:30", "17:30", "5", "30", "18:00", "21:00", "人民路1号", "31.2,121.4", "500", "1", "wa_w14_setting"));

            DataRow row = TestDb.Rows("wa_w14_setting", "select * from CA_Setting").Rows.Cast<DataRow>().Single();
            Assert.Equal("1,2,3,4,5", row["KaoqinWeeks"]);
            Assert.Equal("08:30", row["KaoqinBeginTime"]);
            Assert.Equal("人民路1号", row["Kaoqincompanyaddress"]);
            Assert.Equal("500", row["Kaoqinrange"]);
        }

        // W19 员工导入
        [Fact]
        public void PLImportEmploeeCopiesTheChosenEmployeesUnderANewLoginAndNamesThem()
        {
            TestDb.Run("wa_w19_import",
                "create table Wl_Employee (id int, ename nvarchar(20), realname nvarchar(20), pwd nvarchar(20), loginname nvarchar(20), Remark nvarchar(20), opendate nvarchar(20))",
                "insert into Wl_Employee (id, ename, realname, pwd, loginname) values (1001, 'zs', N'张三', '123', 'zs')",
                "insert into Wl_Employee (id, ename, realname, pwd, loginname) values (1002, 'ls', N'李四', '456', 'ls')",
                "insert into Wl_Employee (id, ename, realname, pwd, loginname) values (5, 'admin', N'管理员', '000', 'admin')");
            string fullName = "";

            int count = WaDb.Edition("FZBANV55").PLImportEmploee("wa_w19_import", ref fullName, "张三,1001");

            Assert.Equal(1, count);
            Assert.Equal("张三", fullName);
            DataRow copy = TestDb.Rows("wa_w19_import", "select realname, pwd, Remark from Wl_Employee where loginname = 'zs哈哈'").Rows.Cast<DataRow>().Single();
            Assert.Equal(new object[] { "张三", "123", "zs哈哈" }, copy.ItemArray);
        }

        // W22 价格权限
        [Fact]
        public void UpdateRALMEVELPriceRightsAddsAndRemovesAUsersPriceType()
        {
            TestDb.Run("wa_w22_price",
                "create table Wl_TypePricelimitusers (etypeid nvarchar(20), pricetypeid nvarchar(20), name nvarchar(20))");
            BaseWEBEditionName edition = WaDb.Edition("WebEditionQueriesVariant96");

            Assert.Equal(1, edition.UpdateRALMEVELPriceRights("E1", "PT1", "零售价", "add", "wa_w22_price"));
            Assert.Equal(1, edition.UpdateRALMEVELPriceRights("E1", "PT2", "批发价", "add", "wa_w22_price"));
            Assert.Equal(1, edition.UpdateRALMEVELPriceRights("E1", "PT1", "", "delete", "wa_w22_price"));
            Assert.Equal("批发价", TestDb.Rows("wa_w22_price", "select name from Wl_TypePricelimitusers").Rows.Cast<DataRow>().Single()[0]);
        }

        // W23 权限组设置
        [Fact]
        public void UpdateLimitGroupSetListSetsTheValueOfEachListedType()
        {
            TestDb.Run("wa_w23_limit",
                "create table Belrator_UserLimitGroupSet (LimitId nvarchar(20), LimitType nvarchar(20), LimitValue nvarchar(20))",
                "insert into Belrator_UserLimitGroupSet values ('L1', 'price', '0')",
                "insert into Belrator_UserLimitGroupSet values ('L1', 'stock', '0')",
                "insert into Belrator_UserLimitGroupSet values ('L1', 'cost', '0')",
                "insert into Belrator_UserLimitGroupSet values ('L2', 'price', '0')");

            Assert.True(WaDb.Edition("FZBANV30").UpdateLimitGroupSetList("1", "L1", "price,stock", "wa_w23_limit"));

            DataTable rows = TestDb.Rows("wa_w23_limit", "select LimitId, LimitType from Belrator_UserLimitGroupSet where LimitValue = '1' order by LimitType");
            Assert.Equal(new[] { "L1:price", "L1:stock" }, rows.Rows.Cast<DataRow>().Select(r => r[0] + ":" + r[1]).ToArray());
        }

        // W24 公告
        [Fact]
        public void NewNoticeStoresTheNoticeAndGetNoticeByIdReadsOnlyLiveNotices()
        {
            TestDb.Run("wa_w24_notice",
                "create table Notice (noticeid nvarchar(20), name nvarchar(20), createtime nvarchar(30), begindate nvarchar(30), enddate nvarchar(30), title nvarchar(50), content nvarchar(200), NoticeImage nvarchar(200), submittime nvarchar(30), Remark nvarchar(20))",
                "create table nt_notice (id int, noticeType nvarchar(10), imagebytes nvarchar(50), dbegin nvarchar(30), dend nvarchar(30), cname nvarchar(50), cmemo nvarchar(200), deleted int)",
                "insert into nt_notice (id, cname, deleted) values (1, N'五一放假', 1)",
                "insert into nt_notice (id, cname, deleted) values (2, N'旧公告', 0)");
            BaseWEBEditionName edition = WaDb.Edition("WebEditionQueriesPJ55");

            Assert.Equal(1, edition.NewNotice("N1", "五一放假", "2024-05-01", "2024-05-05", "2024-04-28", "放假五天", "admin", "", "wa_w24_notice"));
            DataRow stored = TestDb.Rows("wa_w24_notice", "select noticeid, name, title, content from Notice").Rows[0];
            Assert.Equal(new object[] { "N1", "admin", "五一放假", "放假五天" }, stored.ItemArray);

            Assert.Equal("五一放假", edition.GetNoticeById("1", "wa_w24_notice").Rows[0]["cname"]);
            Assert.Empty(edition.GetNoticeById("2", "wa_w24_notice").Rows);
        }

        // W25 标签与收藏
        [Fact]
        public void UpdateTagsAddsATagOnOperationZeroAndRenamesItOtherwise()
        {
            TestDb.Run("wa_w25_tags",
                "create table Tb_ClassInfo (nub nvarchar(20), classname nvarchar(50), FComment nvarchar(50), fiscode nvarchar(5), lb int, ffgw nvarchar(30), iorder int, isview int, state int, times datetime, introduction nvarchar(50), levelnub int)");
            BaseWEBEditionName edition = WaDb.Edition("WebEditionDataAccess");

            Assert.Equal(1, edition.UpdateTags("0", "T1", "新品", "", "wa_w25_tags"));
            Assert.Equal(1, edition.UpdateTags("1", "T1", "热销", "夏季", "wa_w25_tags"));

            DataRow row = TestDb.Rows("wa_w25_tags", "select classname, FComment, ffgw from Tb_ClassInfo").Rows.Cast<DataRow>().Single();
            Assert.Equal(new object[] { "热销", "夏季", "ShopModelType_1" }, row.ItemArray);
        }

        // W25: the collection list filters on what is given
        [Fact]
        public void GetCollectionInfoListFiltersOnTheGivenFields()
        {
            TestDb.Run("wa_w25_collect",
                "create table Zendemex_User (fullname nvarchar(20), loginname nvarchar(20), usercode nvarchar(20))",
                "insert into Zendemex_User values (N'张三', 'zs', 'U1')",
                "insert into Zendemex_User values (N'李四', 'ls', 'U2')");
            BaseWEBEditionName edition = WaDb.Edition("WebEditionDataAccess");

            Assert.Equal(2, edition.GetCollectionInfoList("", "", "", "wa_w25_collect").Rows.Count);
            Assert.Equal("U2", edition.GetCollectionInfoList("", "ls", "", "wa_w25_collect").Rows.Cast<DataRow>().Single()["usercode"]);
        }

        // W27 交叉表: this edition does not pivot
        [Fact]
        public void GetCrossTableOfThisEditionGivesAnEmptyTable()
        {
            DataTable source = new DataTable();
            source.Columns.Add("Emp");
            source.Columns.Add("Day");
            source.Columns.Add("Mark");
            source.Rows.Add("E1", "01", "1");

            DataTable pivot = WaDb.Edition("WebEditionDataAccess").GetCrossTable(source, "Emp", "Day", "Mark");

            Assert.Empty(pivot.Columns);
            Assert.Empty(pivot.Rows);
        }
    }

    [Collection("Database")]
    public class WebEditionDataAccess2Jobs
    {
        // W1 客户查询
        [Fact]
        public void GetCustomerPagesTheEmployeesCustomersAndGetCustomerCountCountsThem()
        {
            TestDb.Run("wa_w1_customer",
                "create table base_customer (cp_id int, cp_name nvarchar(50), par_id int)",
                "insert into base_customer values (1, N'华联超市', 5)",
                "insert into base_customer values (2, N'华润万家', 5)",
                "insert into base_customer values (3, N'大润发', 6)",
                "insert into base_customer values (4, N'华夏商场', 6)");
            BaseWEBEditionName edition = WaDb.Edition("PhotoEditionAccess80");

            DataTable first = edition.GetCustomer("", 10, 1, "5", "wa_w1_customer");
            Assert.Equal(new[] { 2, 1 }, first.Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["cp_id"])).ToArray());
            DataTable second = edition.GetCustomer("", 1, 2, "5", "wa_w1_customer");
            Assert.Equal(2, Convert.ToInt32(second.Rows.Cast<DataRow>().Single()["cp_id"]));
            Assert.Equal(2, edition.GetCustomerCount("", "5", "wa_w1_customer"));
        }

        // W1: a name searches every employee's customers; a parid that is not a number matches none
        [Fact]
        public void GetCustomerCountByNameSpansEveryParidAndAWrongParidMatchesNothing()
        {
            TestDb.Run("wa_w1_rules",
                "create table base_customer (cp_id int, cp_name nvarchar(50), par_id int)",
                "insert into base_customer values (1, N'华联超市', 5)",
                "insert into base_customer values (3, N'大润发', 6)",
                "insert into base_customer values (4, N'华夏商场', 6)");
            BaseWEBEditionName edition = WaDb.Edition("PhotoEditionAccess80");

            Assert.Equal(2, edition.GetCustomerCount("华", "5", "wa_w1_rules"));
            Assert.Equal(0, edition.GetCustomerCount("", "x5", "wa_w1_rules"));
            Assert.Empty(edition.GetCustomer("", 10, 1, "x5", "wa_w1_rules").Rows);
        }

        // W2 行业: a new trade is added, a stopped one comes back, a live one is refused
        [Fact]
        public void AddTradeAddsReactivatesOrRefusesTheTrade()
        {
            TestDb.Run("wa_w2_trade",
                "create table vip_customer_class (Cla_ID int identity(1,1), cla_name nvarchar(50), Cla_State int default 0)",
                "insert into vip_customer_class (cla_name, Cla_State) values (N'批发', 1)");
            BaseWEBEditionName edition = WaDb.Edition("PhotoEditionAccess90");

            Assert.True(edition.AddTrade("零售", "wa_w2_trade"));
            Assert.False(edition.AddTrade("零售", "wa_w2_trade"));
            Assert.True(edition.AddTrade("批发", "wa_w2_trade"));

            DataTable rows = TestDb.Rows("wa_w2_trade", "select cla_name, Cla_State from vip_customer_class order by Cla_ID");
            Assert.Equal(new[] { "批发:0", "零售:0" }, rows.Rows.Cast<DataRow>().Select(r => r[0] + ":" + r[1]).ToArray());
        }

        // W3 拜访线路
        [Fact]
        public void UpOrDownSwapsTwoCustomersOfThePlan()
        {
            TestDb.Run("wa_w3_route",
                "create table CallPlanningDetail (billid nvarchar(20), customerid nvarchar(20), sort int)",
                "insert into CallPlanningDetail values ('B1', 'C1', 1)",
                "insert into CallPlanningDetail values ('B1', 'C2', 2)",
                "insert into CallPlanningDetail values ('B2', 'C1', 1)");

            Assert.Equal(2, WaDb.Edition("AltPhotoEditionAccess80").UpOrDown("B1", 2, "C2", "C1", "up", "wa_w3_route"));

            DataTable rows = TestDb.Rows("wa_w3_route", "select billid, customerid, sort from CallPlanningDetail order by billid, sort");
            Assert.Equal(new[] { "B1:C2:1", "B1:C1:2", "B2:C1:1" }, rows.Rows.Cast<DataRow>().Select(r => r[0] + ":" + r[1] + ":" + r[2]).ToArray());
        }

        // W7 导出库存
        [Fact]
        public void GetExcelPtypeStockSumsTheStockOfEachProductTypeInTheView()
        {
            TestDb.Run("wa_w7_stock",
                "create table jxc_ptype (id int, TypeID nvarchar(30), ptypename nvarchar(50), stocknum int, stocknum2 int, TypeSize nvarchar(20), itemcode nvarchar(20), matericode nvarchar(20), ggxh nvarchar(20), num decimal(18,2), rnum decimal(18,2), pihao nvarchar(20), picname nvarchar(50), keyno nvarchar(20), ylkkey nvarchar(20), gudingzichan nvarchar(20), UnitID int)",
                "insert into jxc_ptype (id, TypeID, ptypename, stocknum, UnitID) values (1, 'T1', N'可乐', 3, 9)",
                "insert into jxc_ptype (id, TypeID, ptypename, stocknum, UnitID) values (2, 'T1', N'可乐', 4, 9)",
                "insert into jxc_ptype (id, TypeID, ptypename, stocknum, UnitID) values (3, 'T2', N'雪碧', 5, 9)",
                "create table jxc_btype (ID int, btypename nvarchar(50))",
                "insert into jxc_btype values (9, N'可口可乐')",
                "create table View_errcode (ptypeid int, xtypeid nvarchar(30), ctime nvarchar(30), cusid nvarchar(20), empid nvarchar(20))",
                "insert into View_errcode values (1, 'T1', '2024-03-02', 'C1', 'E1')",
                "insert into View_errcode values (3, 'T2', '2024-03-02', 'C2', 'E1')",
                "insert into jxc_ptype (id, TypeID, ptypename, stocknum, UnitID) values (4, 'T3', N'芬达', 6, 9)");

            DataTable rows = WaDb.Edition("AltPhotoEditionAccess90").GetExcelPtypeStock("", "", "", "", "wa_w7_stock");

            Assert.Equal(new[] { "T1:7", "T2:5" }, rows.Rows.Cast<DataRow>().Select(r => r["xtypeid"] + ":" + r["stocknum"]).OrderBy(s => s).ToArray());
            Assert.Equal("可口可乐", rows.Rows[0]["brandName"]);
        }

        // W8 销售价格报表明细
        [Fact]
        public void GetSaleReportPriceDetailListsTheBillLinesWithProductAndEmployee()
        {
            TestDb.Run("wa_w8_detail",
                "create table EmployeeTemp (Empid nvarchar(20), EmpCode nvarchar(20))",
                "insert into EmployeeTemp values ('7', 'E7')",
                "create table PXBill (BillDate nvarchar(20), BillNumber nvarchar(20), BillTypeID int, TypeID int, UserID int, Price decimal(18,2), Amount decimal(18,2), [Total] decimal(18,2), AuxPrice decimal(18,2))",
                "insert into PXBill values ('2024-03-01', 'XS-1', 88, 1, 7, 3.5, 2, 7, 0)",
                "insert into PXBill values ('2024-03-01', 'XS-1', 11, 1, 7, 3.5, 2, 7, 0)",
                "insert into PXBill values ('2024-03-02', 'XS-2', 88, 1, 7, 3.5, 1, 3.5, 0)",
                "create table PXType (TypeID int, TypeName nvarchar(50), TypeCode nvarchar(20), TypeModel nvarchar(20), MainUnitID int)",
                "insert into PXType values (1, N'可乐', 'P01', '330ml', 1)",
                "create table MeasureUnit (MeasureUnitID int, MainUnit nvarchar(10))",
                "insert into MeasureUnit values (1, N'瓶')",
                "create table Employee (EmpID int, EName nvarchar(20))",
                "insert into Employee values (7, N'王五')");

            DataTable rows = WaDb.Edition("WebEditionDataAccess2").GetSaleReportPriceDetail("XS-1", "wa_w8_detail");

            DataRow row = rows.Rows.Cast<DataRow>().Single();
            Assert.Equal("可乐", row["TypeName"]);
            Assert.Equal("瓶", row["MainUnit"]);
            Assert.Equal("王五", row["UserID"]);
            Assert.Equal(7m, Convert.ToDecimal(row["Total"]));
        }

        // W9 调查单据
        [Fact]
        public void GetDataPagesTheEmployeesSurveysAndCountsThem()
        {
            TestDb.Run("wa_w9_survey",
                "create table bi_Customer_Survey (questioner_id int, par_id int, cus_name nvarchar(50), cus_nub int)",
                "insert into bi_Customer_Survey values (1, 5, N'华联超市', 11)",
                "insert into bi_Customer_Survey values (2, 5, N'华润万家', 12)",
                "insert into bi_Customer_Survey values (3, 6, N'大润发', 13)");
            BaseWEBEditionName edition = WaDb.Edition("PhotoEditionAccess80");
            int count = 0;

            DataTable rows = edition.GetData("5", "", "", 10, 0, ref count, "wa_w9_survey");

            Assert.Equal(2, count);
            Assert.Equal(new[] { 2, 1 }, rows.Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["questioner_id"])).ToArray());
            edition.GetData("", "大润发", "", 10, 0, ref count, "wa_w9_survey");
            Assert.Equal(1, count);
        }

        // W13 批量提交
        [Fact]
        public void PLTJDataPushesTheUploadToTheCustomerAndMarksItDone()
        {
            TestDb.Run("wa_w13_push",
                "create table pdaupload (cid nvarchar(20), pid nvarchar(20), uploadzt int, isdelete int, customerName nvarchar(50), ExtensionPersonnel nvarchar(20), CellPhone nvarchar(20), Telephone nvarchar(20), Adress nvarchar(50), pzt nvarchar(5), tjzt nvarchar(5), dh nvarchar(20), excetionid nvarchar(20))",
                "insert into pdaupload values ('C1', 'E1', 0, 0, N'华联超市', N'张三', '13800000000', '021-1', N'人民路1号', '1', '1', 'D1', 'X1')",
                "create table btype (id nvarchar(20), CustomerName nvarchar(50), ExtensionPersonnel nvarchar(20), CellPhone nvarchar(20), Telephone nvarchar(20), Adress nvarchar(50), modifydate nvarchar(30))",
                "insert into btype (id, CustomerName) values ('C1', N'华联')",
                "create table employees (cid nvarchar(20), pid nvarchar(20), dh nvarchar(20), excetionid nvarchar(20))");

            Assert.True(WaDb.Edition("PhotoEditionAccess90").PLTJData("C1", "wa_w13_push"));

            DataRow customer = TestDb.Rows("wa_w13_push", "select CustomerName, CellPhone, Adress from btype").Rows[0];
            Assert.Equal(new object[] { "华联超市", "13800000000", "人民路1号" }, customer.ItemArray);
            Assert.Equal(2, Convert.ToInt32(TestDb.Rows("wa_w13_push", "select uploadzt from pdaupload").Rows[0][0]));
            Assert.Equal("D1", TestDb.Rows("wa_w13_push", "select dh from employees where cid = 'C1' and pid = 'E1'").Rows[0][0]);
        }

        // W14 考勤设置: the one settings row is inserted, then updated
        [Fact]
        public void SaveAttendanceDataInsertsTheSettingsRowThenUpdatesIt()
        {
            TestDb.Run("wa_w14_attendance",
                "create table attendance (F_Id nvarchar(50), F_Weeks nvarchar(20), F_BeginTime nvarchar(10), F_EndTime nvarchar(10), F_LaterTime nvarchar(10), F_LaterTime2 nvarchar(10), F_OverTime nvarchar(10), F_OverTime2 nvarchar(10), F_CompanyAddress nvarchar(50), F_CompanyLat nvarchar(50), F_Range nvarchar(10), F_LastModifyTime nvarchar(30), F_If_photo nvarchar(5))");
            BaseWEBEditionName edition = WaDb.Edition("AltPhotoEditionAccess80");

            Assert.True(edition.SaveAttendanceData("1,2,3", "08:30", "17:30", "5", "30", "18:00", "21:00", "人民路1号", "31.2,121.4", "500", "1", "wa_w14_attendance"));
            Assert.True(edition.SaveAttendanceData("1,2,3,4,5", "09:00", "18:00", "5", "30", "18:30", "21:00", "人民路1号", "31.2,121.4", "300", "0", "wa_w14_attendance"));

            DataRow row = TestDb.Rows("wa_w14_attendance", "select F_Weeks, F_BeginTime, F_EndTime, F_Range, F_If_photo from attendance").Rows.Cast<DataRow>().Single();
            Assert.Equal(new object[] { "1,2,3,4,5", "09:00", "18:00", "300", "0" }, row.ItemArray);
        }

        // W15 节假日
        [Fact]
        public void SaveHolidayAddsADayOnceAndIfdateFindsIt()
        {
            TestDb.Run("wa_w15_holiday",
                "create table T_Holiday (KaoqinDate nvarchar(20), [type] nvarchar(10), addtime nvarchar(30))",
                "create table t_attendancejiari (jiari datetime, fxrq nvarchar(20))",
                "insert into t_attendancejiari values ('2024-05-01', 'x')");
            BaseWEBEditionName edition = WaDb.Edition("AltPhotoEditionAccess90");

            Assert.Equal(1, edition.SaveHoliday("2024-05-01", "0", "wa_w15_holiday"));
            edition.SaveHoliday("2024-05-01", "0", "wa_w15_holiday");
            Assert.Single(TestDb.Rows("wa_w15_holiday", "select * from T_Holiday").Rows);

            Assert.True(edition.ifdate("2024-05-01", "wa_w15_holiday"));
            Assert.False(edition.ifdate("2024-05-02", "wa_w15_holiday"));
        }

        // W16 拜访计划
        [Fact]
        public void GetCallPlanningListPagesTheUsersPlansNewestFirst()
        {
            TestDb.Run("wa_w16_plan",
                "create table V_userspectype (id int, datatype int, userCode nvarchar(20), dataDate nvarchar(20), datano nvarchar(20))",
                "insert into V_userspectype values (1, 1012, 'U1', '2024-03-01', 'N1')",
                "insert into V_userspectype values (2, 1012, 'U1', '2024-03-05', 'N2')",
                "insert into V_userspectype values (3, 1012, 'U2', '2024-03-06', 'N3')",
                "insert into V_userspectype values (4, 1013, 'U1', '2024-03-07', 'N4')");
            int count = 0;

            DataTable rows = WaDb.Edition("WebEditionDataAccess2").GetCallPlanningList(1, 10, ref count, "U1", "", "", "wa_w16_plan");

            Assert.Equal(2, count);
            Assert.Equal(new[] { 2, 1 }, rows.Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["id"])).ToArray());
            Assert.Equal(2, Convert.ToInt32(rows.Rows[0]["isopen"]));
        }

        // W17 图片类型
        [Fact]
        public void AddImgTypeNumbersTheNewTypeAfterTheHighest()
        {
            TestDb.Run("wa_w17_imgtype",
                "create table ST_ImgType (ISTATE int, Number nvarchar(20), TypeName nvarchar(50), TypeTableName nvarchar(50), ISVirtual int, isstop int)",
                "insert into ST_ImgType values (0, 'IMG12', N'陈列', 'WudiTable', 0, 0)",
                "insert into ST_ImgType values (0, 'IMG99', N'虚拟', 'WudiTable', 1, 0)");

            Assert.True(WaDb.Edition("PhotoEditionAccess80").AddImgType("门头照", "wa_w17_imgtype"));

            Assert.Equal("IMG13", TestDb.Rows("wa_w17_imgtype", "select Number from ST_ImgType where TypeName = '门头照'").Rows[0][0]);
        }

        // W18 主页图片
        [Fact]
        public void LoadMainImageDeletesTheDatabasesPicturesOfTheGivenNumber()
        {
            TestDb.Run("wa_w18_logo",
                "create table Picture (NavNo nvarchar(20), path nvarchar(50))",
                "insert into Picture values ('2.0401.01', 'wa_w18_logo1.png')",
                "insert into Picture values ('2.0401.01', 'wa_w18_logo2.png')",
                "insert into Picture values ('1.01', 'other.png')");
            BaseWEBEditionName edition = WaDb.Edition("PhotoEditionAccess90");

            Assert.True(edition.LoadMainImage("wa_w18_logo", 1));
            Assert.Equal(new[] { "wa_w18_logo2.png", "other.png" }, TestDb.Rows("wa_w18_logo", "select path from Picture").Rows.Cast<DataRow>().Select(r => (string)r[0]).ToArray());
            Assert.False(edition.LoadMainImage("wa_w18_logo", 5));
            Assert.True(edition.LoadMainImage("wa_w18_logo", 0));
            Assert.Equal("other.png", TestDb.Rows("wa_w18_logo", "select path from Picture").Rows.Cast<DataRow>().Single()[0]);
        }

        // W19 人员
        [Fact]
        public void GetPersonListListsTheAttendanceLogins()
        {
            TestDb.Run("wa_w19_person",
                "create table ixledex_attendance (F_LoginId nvarchar(20), F_UserName nvarchar(20))",
                "insert into ixledex_attendance values ('zs', N'张三')");

            DataRow row = WaDb.Edition("AltPhotoEditionAccess80").GetPersonList("wa_w19_person").Rows.Cast<DataRow>().Single();

            Assert.Equal(new object[] { "zs", "张三" }, row.ItemArray);
        }

        // W20 注册信息: a registered machine is left alone, a new one takes over the directory's row
        [Fact]
        public void UpdateRegisterDataKeepsARegisteredMachineAndMovesTheDirectoryToANewOne()
        {
            TestDb.Run("wa_w20_register",
                "create table PELTEZA_ClientInfo (uniqueid nvarchar(20), Deleted int, virname nvarchar(20), type nvarchar(10), pcid nvarchar(20), Cusercode nvarchar(20), Company nvarchar(50), Sheng nvarchar(20), Shi nvarchar(20), Person nvarchar(20), Tel nvarchar(20), Usercount nvarchar(10), PayFor nvarchar(10), banben nvarchar(20))",
                "insert into PELTEZA_ClientInfo (uniqueid, Deleted, virname, Company) values ('U1', 0, 'shop', N'华联')",
                "create table RALMEVEL_USER_REGSTER (cusercode nvarchar(20))",
                "insert into RALMEVEL_USER_REGSTER values ('ifnot')");
            BaseWEBEditionName edition = WaDb.Edition("WebEditionDataAccess2");

            Assert.True(edition.UpdateRegisterData("1", "U1", "PC9", "K9", "别家", "", "", "", "", "5", "", "", "shop", "wa_w20_register"));
            Assert.Equal("华联", TestDb.Rows("wa_w20_register", "select Company from PELTEZA_ClientInfo").Rows[0][0]);

            Assert.True(edition.UpdateRegisterData("1", "U2", "PC2", "K2", "华润", "上海", "上海", "李四", "021", "5", "1", "V8", "shop", "wa_w20_register"));
            DataRow row = TestDb.Rows("wa_w20_register", "select uniqueid, pcid, Company, banben from PELTEZA_ClientInfo").Rows[0];
            Assert.Equal(new object[] { "U2", "PC2", "华润", "V8" }, row.ItemArray);

            Assert.Equal("ifnot", edition.GetTijiao("wa_w20_register"));
        }

        // W21 经销商管理
        [Fact]
        public void DealerIsStopAndDealerLoginSetSetTheDealersFlags()
        {
            TestDb.Run("wa_w21_dealer",
                "create table Eg_Enterprise (LoginId nvarchar(20), IsStop int, Handle_Value nvarchar(20))",
                "insert into Eg_Enterprise values ('d1', 0, '0')",
                "insert into Eg_Enterprise values ('d2', 0, '0')");
            BaseWEBEditionName edition = WaDb.Edition("AltPhotoEditionAccess90");

            Assert.Equal(1, edition.DealerIsStop("d1", "true", "wa_w21_dealer"));
            Assert.Equal(1, edition.DealerLoginSet("d1", "true", "wa_w21_dealer"));

            DataTable rows = TestDb.Rows("wa_w21_dealer", "select LoginId, IsStop, Handle_Value from Eg_Enterprise order by LoginId");
            Assert.Equal(new[] { "d1:1:1,2,3", "d2:0:0" }, rows.Rows.Cast<DataRow>().Select(r => r[0] + ":" + r[1] + ":" + r[2]).ToArray());
        }

        // W25 收藏: only a number or a quoted literal reaches the delete
        [Fact]
        public void DelCollectionDeletesByProductAndRefusesAnythingButALiteral()
        {
            TestDb.Run("wa_w25_delete",
                "create table pggr (ptypeid int)",
                "insert into pggr values (5)",
                "insert into pggr values (6)");
            BaseWEBEditionName edition = WaDb.Edition("WebEditionDataAccess2");

            Assert.Equal(1, edition.DelCollection("5", "wa_w25_delete"));
            Assert.Throws<ArgumentException>(() => edition.DelCollection("6 or 1=1", "wa_w25_delete"));
            Assert.Equal(6, Convert.ToInt32(TestDb.Rows("wa_w25_delete", "select ptypeid from pggr").Rows.Cast<DataRow>().Single()[0]));
        }

        // W26 设置
        [Fact]
        public void TabSetMoveSwapsTwoTabsAndNeedsAllFourValues()
        {
            TestDb.Run("wa_w26_tabs",
                "create table T_TableName (num nvarchar(10), Sort int)",
                "insert into T_TableName values ('A', 2)",
                "insert into T_TableName values ('B', 1)");
            BaseWEBEditionName edition = WaDb.Edition("PhotoEditionAccess80");

            Assert.True(edition.TabSetMove("A", "2", "B", "1", "wa_w26_tabs"));
            Assert.Equal(new[] { "A:1", "B:2" }, TestDb.Rows("wa_w26_tabs", "select num, Sort from T_TableName order by num").Rows.Cast<DataRow>().Select(r => r[0] + ":" + r[1]).ToArray());
            Assert.False(edition.TabSetMove("", "2", "B", "1", "wa_w26_tabs"));
        }

        // W26: each setting given is written to the column of its own name
        [Fact]
        public void SaveUserConfigurationWritesTheGivenSettingsAndIsHighModleReadsHouseOpen()
        {
            TestDb.Run("wa_w26_config",
                "create table Setting_Sys (DefaultStock nvarchar(20), UsePriceTrack nvarchar(10), IfNewDataUpdate nvarchar(10), DefaultPriceWay nvarchar(10), Defaultpriceset nvarchar(10), UserPower nvarchar(10), StockStandards nvarchar(10), IsDefaultPrice nvarchar(10))",
                "insert into Setting_Sys (DefaultStock, UsePriceTrack) values ('S0', '0')",
                "create table ConfigurationTable (ItemEN nvarchar(20), ItemValue nvarchar(10))",
                "insert into ConfigurationTable values ('HouseOpen', 'True')");
            BaseWEBEditionName edition = WaDb.Edition("WebEditionDataAccess2");

            Assert.True(edition.SaveUserConfiguration("S1", "", "", "", "P2", "", "", "", "wa_w26_config"));

            DataRow row = TestDb.Rows("wa_w26_config", "select DefaultStock, UsePriceTrack, Defaultpriceset from Setting_Sys").Rows[0];
            Assert.Equal(new object[] { "S1", "0", "P2" }, row.ItemArray);
            Assert.True(edition.isHighModle("wa_w26_config"));
        }

        // W27 交叉表: one row per employee, one column per day
        [Fact]
        public void GetCrossTablePivotsTheDaysIntoColumns()
        {
            DataTable source = new DataTable();
            source.Columns.Add("Emp");
            source.Columns.Add("Day");
            source.Columns.Add("Mark");
            source.Rows.Add("E1", "01", "1");
            source.Rows.Add("E1", "02", "0");
            source.Rows.Add("E2", "01", "1");

            DataTable pivot = WaDb.Edition("PhotoEditionAccess90").GetCrossTable(source, "Emp", "Day", "Mark");

            Assert.Equal(new[] { "Emp", "01", "02" }, pivot.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray());
            Assert.Equal(new object[] { "E1", "1", "0" }, pivot.Rows[0].ItemArray);
            Assert.Equal("E2", pivot.Rows[1]["Emp"]);
            Assert.Equal("1", pivot.Rows[1]["01"]);
        }
    }

    /// <summary>
    /// The same faults as the reviewed mends of issue 33 (SyraNixV81.2, ERPV3DravoZo90.9,
    /// ERPV3DravoZo90.3), where they are in the other editions.
    /// </summary>
    [Collection("Database")]
    public class WebEditionSameFaultsB
    {
        // As SyraNixV81.2: the time a notice is sent is kept on the 24-hour clock (a run
        // between 13:00 and 00:59 shows a 12-hour time twelve hours off)
        [Fact]
        public void NewNoticeKeepsTheSubmitTimeOnThe24HourClock()
        {
            TestDb.Run("wsb_notice",
                "create table Notice (noticeid nvarchar(10), name nvarchar(20), createtime nvarchar(30), begindate nvarchar(30), enddate nvarchar(30), title nvarchar(20), content nvarchar(50), NoticeImage nvarchar(50), submittime nvarchar(30), Remark nvarchar(10))");

            DateTime before = DateTime.Now;
            Assert.Equal(1, WaDb.Edition("WebEditionDataAccess").NewNotice("N1", "t", "2026-01-01", "2026-01-31", "2026-01-01", "c", "zhang", "", "wsb_notice"));

            DateTime submit = DateTime.Parse(TestDb.Rows("wsb_notice", "select submittime from Notice").Rows[0][0].ToString());
            Assert.InRange(submit, before.AddSeconds(-1), DateTime.Now.AddSeconds(1));
        }

        // As ERPV3DravoZo90.9: a new user is inserted with as many values as columns, each where
        // the update branch writes it
        [Fact]
        public void NewOrUpdateUserCreatesTheNewUser()
        {
            TestDb.Run("wsb_newuser",
                "create table ooutsysuserp (AutoID int, Identification nvarchar(5), Type nvarchar(5), Account nvarchar(20), accessory2 nvarchar(20), aXX0107 nvarchar(20), Equipment nvarchar(20), oldPassword nvarchar(20), epassword nvarchar(20), Password nvarchar(20), Comment nvarchar(20), CreateTime nvarchar(30), UpdateTime nvarchar(30))",
                "create table InterfacePermissionInfoM (sysid int, Identification nvarchar(5), RDept nvarchar(5), WDept nvarchar(5), Account nvarchar(20), StartTime nvarchar(30), EndTime nvarchar(30), ModeFlag nvarchar(5), FuncID nvarchar(5), DispSeq int, Type nvarchar(5), VIID nvarchar(5), AppList nvarchar(5), PLProdLst nvarchar(5), Pricing nvarchar(5), Enable nvarchar(5), SecLevel nvarchar(5))",
                "create table InterfacePermissionInfoP (sysid int, Identification nvarchar(5), RDept nvarchar(5), WDept nvarchar(5), Account nvarchar(20), StartTime nvarchar(30), EndTime nvarchar(30), Creator nvarchar(20), CreateTime nvarchar(30), ModeFlag nvarchar(5), FuncID nvarchar(5), DispSeq int, Memo nvarchar(5), Type nvarchar(5), VIID nvarchar(5), AppList nvarchar(5), PLProdLst nvarchar(5), Pricing nvarchar(5), Enable nvarchar(5), SecLevel nvarchar(5))");

            WaDb.Edition("WebEditionRepository").NewOrUpdateUser("1", 1, "zhang", "张三", "pw", "A01,G01", "1", "memo", "wsb_newuser");

            DataRow user = TestDb.Rows("wsb_newuser", "select Account, accessory2, aXX0107, Equipment, Password, Comment from ooutsysuserp").Rows.Cast<DataRow>().Single();
            Assert.Equal(new object[] { "zhang", "张三", "A01", "G01", "pw", "memo" }, user.ItemArray);
        }

        // As ERPV3DravoZo90.3: a list of two types imports the employees of both
        [Fact]
        public void PLImportEmploeeImportsEveryTypeOfTheList()
        {
            TestDb.Run("wsb_import_syra",
                "create table emptype (ETitle nvarchar(20), etypeid nvarchar(10))",
                "insert into emptype values (N'一部', '1'), (N'二部', '2'), (N'三部', '3')",
                "create table SZXMTUser (guid nvarchar(10), userid nvarchar(10), userName nvarchar(20), roletype nvarchar(5), etypeid int, userpwd nvarchar(10), rightsgroupid nvarchar(10))",
                "create table FastSetRightsGroup (AccountID nvarchar(10), AddTime nvarchar(30))");
            string fullName = "";

            Assert.Equal(2, WaDb.Edition("SyraNixV81").PLImportEmploee("wsb_import_syra", ref fullName, "1,一部;3,三部"));
            Assert.Equal(new[] { "1", "3" }, TestDb.Column(TestDb.Rows("wsb_import_syra", "select guid from SZXMTUser order by guid"), "guid"));

            TestDb.Run("wsb_import_repo",
                "create table employee (id nvarchar(10), shortnumber nvarchar(10), fullname nvarchar(20), PhoneNumber nvarchar(20), phone nvarchar(20), sex nvarchar(5), vedit nvarchar(20), existvip nvarchar(20), vipleveid nvarchar(5))",
                "insert into employee (id, shortnumber, fullname, PhoneNumber, existvip) values ('E1', 'e1', N'张三', '1', 'E1'), ('E2', 'e2', N'李四', '2', 'E2'), ('E3', 'e3', N'王五', '3', 'E3')",
                "create table vipuserrelation (user_id nvarchar(10), empl_id nvarchar(10))");
            fullName = "";

            Assert.Equal(2, WaDb.Edition("WebEditionRepository").PLImportEmploee("wsb_import_repo", ref fullName, "E1,张三;E3,王五"));
            Assert.Equal(new[] { "E1:GA", "E2:", "E3:GA" }, TestDb.Rows("wsb_import_repo", "select id, vipleveid from employee order by id").Rows.Cast<DataRow>().Select(r => r[0] + ":" + r[1]).ToArray());
        }
    }
}
