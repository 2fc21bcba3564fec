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
    internal static class WebEditionDataAccessDb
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
            BaseWEBEditionName edition = WebEditionDataAccessDb.Edition("WebEditionQueriesPJ55");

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

            Assert.True(WebEditionDataAccessDb.Edition("WebEditionQueriesSIIV30").CustomerCheck("K001", "wang", "wa_w2_check"));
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
            BaseWEBEditionName edition = WebEditionDataAccessDb.Edition("WebEditionQueriesSIIV54");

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
                "create table Belrator_PtypeGroup (PtypeId int identity(1,1), PtypeCode nvarchar(20), PtypeName nvarchar(50), SupportPlatform nvarchar(10), Comment nvarchar(100), CreateTime nvarchar(40))");
            BaseWEBEditionName edition = WebEditionDataAccessDb.Edition("WebEditionQueriesSIIV80");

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
            BaseWEBEditionName edition = WebEditionDataAccessDb.Edition("WebEditionQueriesSIIV85");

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
            BaseWEBEditionName edition = WebEditionDataAccessDb.Edition("WebEditionQueriesSIIV87");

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
            BaseWEBEditionName edition = WebEditionDataAccessDb.Edition("WebEditionQueriesVariant66");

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

            DataTable rows = WebEditionDataAccessDb.Edition("WebEditionQueriesVariant81").GetPromoGive("P1", "2024-01-01", "", "", "", 10, 1, ref counts, "wa_w11_promo");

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

            DataTable max = WebEditionDataAccessDb.Edition("WebEditionQueriesVariant90").GetMaxBIllcode("1", "wa_w12_code");

            Assert.Equal("CX0004", max.Rows.Cast<DataRow>().Single()["BillCode"]);
        }

        // W14 考勤设置: the settings row (id 1) is updated in place
        [Fact]
        public void SaveAttendanceDataUpdatesTheSettingsRow()
        {
            TestDb.Run("wa_w14_setting",
                "create table CA_Setting (id int, KaoqinWeeks nvarchar(20), KaoqinBeginTime nvarchar(10), KaoqinEndTime nvarchar(10), KaoqinLAteTime nvarchar(10), KaoqinLAteTime2 nvarchar(10), KaoqinoverTime nvarchar(10), KaoqinoverTime2 nvarchar(10), Kaoqincompanyaddress nvarchar(50), kaoqincompanylat nvarchar(50), UpdateTime nvarchar(30), Kaoqinrange nvarchar(10), ifPhoto nvarchar(5), latitudeLongitude nvarchar(50))",
                "insert into CA_Setting (id, KaoqinWeeks) values (1, '1,2,3')");

            Assert.True(WebEditionDataAccessDb.Edition("WebEditionQueriesVariant93").SaveAttendanceData("1,2,3,4,5", "08:30", "17:30", "5", "30", "18:00", "21:00", "人民路1号", "31.2,121.4", "500", "1", "wa_w14_setting"));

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

            int count = WebEditionDataAccessDb.Edition("FZBANV55").PLImportEmploee("wa_w19_import", ref fullName, "张三,1001");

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
            BaseWEBEditionName edition = WebEditionDataAccessDb.Edition("WebEditionQueriesVariant96");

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

            Assert.True(WebEditionDataAccessDb.Edition("FZBANV30").UpdateLimitGroupSetList("1", "L1", "price,stock", "wa_w23_limit"));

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
            BaseWEBEditionName edition = WebEditionDataAccessDb.Edition("WebEditionQueriesPJ55");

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
            BaseWEBEditionName edition = WebEditionDataAccessDb.Edition("WebEditionDataAccess");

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
            BaseWEBEditionName edition = WebEditionDataAccessDb.Edition("WebEditionDataAccess");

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

            DataTable pivot = WebEditionDataAccessDb.Edition("WebEditionDataAccess").GetCrossTable(source, "Emp", "Day", "Mark");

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
            BaseWEBEditionName edition = WebEditionDataAccessDb.Edition("PhotoEditionAccess80");

            DataTable first = edition.GetCustomer("", 10, 1, "5", "wa_w1_customer");
            Assert.Equal(new[] { 2, 1 }, first.Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["cp_id"])).ToArray());
            DataTable second = edition.GetCustomer("", 1, 2, "5", "wa_w1_customer");
            Assert.Equal(1, Convert.ToInt32(second.Rows.Cast<DataRow>().Single()["cp_id"]));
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
            BaseWEBEditionName edition = WebEditionDataAccessDb.Edition("PhotoEditionAccess80");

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
            BaseWEBEditionName edition = WebEditionDataAccessDb.Edition("PhotoEditionAccess90");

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

            Assert.Equal(2, WebEditionDataAccessDb.Edition("AltPhotoEditionAccess80").UpOrDown("B1", 2, "C2", "C1", "up", "wa_w3_route"));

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

            DataTable rows = WebEditionDataAccessDb.Edition("AltPhotoEditionAccess90").GetExcelPtypeStock("", "", "", "", "wa_w7_stock");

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

            DataTable rows = WebEditionDataAccessDb.Edition("WebEditionDataAccess2").GetSaleReportPriceDetail("XS-1", "wa_w8_detail");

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
            BaseWEBEditionName edition = WebEditionDataAccessDb.Edition("PhotoEditionAccess80");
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

            Assert.True(WebEditionDataAccessDb.Edition("PhotoEditionAccess90").PLTJData("C1", "wa_w13_push"));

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
            BaseWEBEditionName edition = WebEditionDataAccessDb.Edition("AltPhotoEditionAccess80");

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
            BaseWEBEditionName edition = WebEditionDataAccessDb.Edition("AltPhotoEditionAccess90");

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

            DataTable rows = WebEditionDataAccessDb.Edition("WebEditionDataAccess2").GetCallPlanningList(1, 10, ref count, "U1", "", "", "wa_w16_plan");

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

            Assert.True(WebEditionDataAccessDb.Edition("PhotoEditionAccess80").AddImgType("门头照", "wa_w17_imgtype"));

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
            BaseWEBEditionName edition = WebEditionDataAccessDb.Edition("PhotoEditionAccess90");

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

            DataRow row = WebEditionDataAccessDb.Edition("AltPhotoEditionAccess80").GetPersonList("wa_w19_person").Rows.Cast<DataRow>().Single();

            Assert.Equal(new object[] { "zs", "张三" }, row.ItemArray);
        }

        // W19 开发者登录: the password comes from the settings, which the tests leave unset
        [Fact]
        public void DeveloperLoginRefusesEveryPasswordWhenTheSettingsGiveNone()
        {
            TestDb.Run("wa_w19_developer",
                "create table Sys_User (RoleId int, UserAccount nvarchar(20))",
                "insert into Sys_User values (1, 'wang')");

            Assert.False(WebEditionDataAccessDb.Edition("WebEditionDataAccess2").DeveloperLogin("wang", "Outlook8353612", "wa_w19_developer"));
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
            BaseWEBEditionName edition = WebEditionDataAccessDb.Edition("WebEditionDataAccess2");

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
            BaseWEBEditionName edition = WebEditionDataAccessDb.Edition("AltPhotoEditionAccess90");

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
            BaseWEBEditionName edition = WebEditionDataAccessDb.Edition("WebEditionDataAccess2");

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
            BaseWEBEditionName edition = WebEditionDataAccessDb.Edition("PhotoEditionAccess80");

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
            BaseWEBEditionName edition = WebEditionDataAccessDb.Edition("WebEditionDataAccess2");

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

            DataTable pivot = WebEditionDataAccessDb.Edition("PhotoEditionAccess90").GetCrossTable(source, "Emp", "Day", "Mark");

            Assert.Equal(new[] { "Emp", "01", "02" }, pivot.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray());
            Assert.Equal(new object[] { "E1", "1", "0" }, pivot.Rows[0].ItemArray);
            Assert.Equal("E2", pivot.Rows[1]["Emp"]);
            Assert.Equal("1", pivot.Rows[1]["01"]);
        }
    }

    /// <summary>
    /// Faults put right in SyraNixV81 (the 24-hour times of SaveLatLong and GetAddressResolution)
    /// and ERPV3DravoZo90 (NewOrUpdateUser, PLImportEmploee), where the other editions have them too.
    /// </summary>
    [Collection("Database")]
    public class WebEditionNoticeUserAndImportFaults
    {
        // As SyraNixV81's SaveLatLong and GetAddressResolution: the time a notice is sent is kept on
        // the 24-hour clock (a run between 13:00 and 00:59 shows a 12-hour time twelve hours off)
        [Fact]
        public void NewNoticeKeepsTheSubmitTimeOnThe24HourClock()
        {
            TestDb.Run("wsb_notice",
                "create table Notice (noticeid nvarchar(10), name nvarchar(20), createtime nvarchar(30), begindate nvarchar(30), enddate nvarchar(30), title nvarchar(20), content nvarchar(50), NoticeImage nvarchar(50), submittime nvarchar(30), Remark nvarchar(10))");

            DateTime before = DateTime.Now;
            Assert.Equal(1, WebEditionDataAccessDb.Edition("WebEditionDataAccess").NewNotice("N1", "t", "2026-01-01", "2026-01-31", "2026-01-01", "c", "zhang", "", "wsb_notice"));

            DateTime submit = DateTime.Parse(TestDb.Rows("wsb_notice", "select submittime from Notice").Rows[0][0].ToString());
            Assert.InRange(submit, before.AddSeconds(-1), DateTime.Now.AddSeconds(1));
        }

        // As ERPV3DravoZo90's NewOrUpdateUser: a new user is inserted with as many values as
        // columns, each where the update branch writes it
        [Fact]
        public void NewOrUpdateUserCreatesTheNewUser()
        {
            TestDb.Run("wsb_newuser",
                "create table ooutsysuserp (AutoID int, Identification nvarchar(5), Type nvarchar(5), Account nvarchar(20), accessory2 nvarchar(20), aXX0107 nvarchar(20), Equipment nvarchar(20), oldPassword nvarchar(20), epassword nvarchar(20), Password nvarchar(20), Comment nvarchar(20), CreateTime nvarchar(30), UpdateTime nvarchar(30))",
                "create table InterfacePermissionInfoM (sysid int, Identification nvarchar(5), RDept nvarchar(5), WDept nvarchar(5), Account nvarchar(20), StartTime nvarchar(30), EndTime nvarchar(30), ModeFlag nvarchar(5), FuncID nvarchar(5), DispSeq int, Type nvarchar(5), VIID nvarchar(5), AppList nvarchar(5), PLProdLst nvarchar(5), Pricing nvarchar(5), Enable nvarchar(5), SecLevel nvarchar(5))",
                "create table InterfacePermissionInfoP (sysid int, Identification nvarchar(5), RDept nvarchar(5), WDept nvarchar(5), Account nvarchar(20), StartTime nvarchar(30), EndTime nvarchar(30), Creator nvarchar(20), CreateTime nvarchar(30), ModeFlag nvarchar(5), FuncID nvarchar(5), DispSeq int, Memo nvarchar(5), Type nvarchar(5), VIID nvarchar(5), AppList nvarchar(5), PLProdLst nvarchar(5), Pricing nvarchar(5), Enable nvarchar(5), SecLevel nvarchar(5))");

            WebEditionDataAccessDb.Edition("WebEditionRepository").NewOrUpdateUser("1", 1, "zhang", "张三", "pw", "A01,G01", "1", "memo", "wsb_newuser");

            DataRow user = TestDb.Rows("wsb_newuser", "select Account, accessory2, aXX0107, Equipment, Password, Comment from ooutsysuserp").Rows.Cast<DataRow>().Single();
            Assert.Equal(new object[] { "zhang", "张三", "A01", "G01", "pw", "memo" }, user.ItemArray);
        }

        // As ERPV3DravoZo90's PLImportEmploee: a list of two types imports the employees of both
        [Fact]
        public void PLImportEmploeeImportsEveryTypeOfTheList()
        {
            TestDb.Run("wsb_import_syra",
                "create table emptype (ETitle nvarchar(20), etypeid nvarchar(10))",
                "insert into emptype values (N'一部', '1'), (N'二部', '2'), (N'三部', '3')",
                "create table SZXMTUser (guid nvarchar(10), userid nvarchar(10), userName nvarchar(20), roletype nvarchar(5), etypeid int, userpwd nvarchar(10), rightsgroupid nvarchar(10))",
                "create table FastSetRightsGroup (AccountID nvarchar(10), AddTime nvarchar(30))");
            string fullName = "";

            Assert.Equal(2, WebEditionDataAccessDb.Edition("SyraNixV81").PLImportEmploee("wsb_import_syra", ref fullName, "1,一部;3,三部"));
            Assert.Equal(new[] { "1", "3" }, TestDb.Column(TestDb.Rows("wsb_import_syra", "select guid from SZXMTUser order by guid"), "guid"));

            TestDb.Run("wsb_import_repo",
                "create table employee (id nvarchar(10), shortnumber nvarchar(10), fullname nvarchar(20), PhoneNumber nvarchar(20), phone nvarchar(20), sex nvarchar(5), vedit nvarchar(20), existvip nvarchar(20), vipleveid nvarchar(5))",
                "insert into employee (id, shortnumber, fullname, PhoneNumber, existvip) values ('E1', 'e1', N'张三', '1', 'E1'), ('E2', 'e2', N'李四', '2', 'E2'), ('E3', 'e3', N'王五', '3', 'E3')",
                "create table vipuserrelation (user_id nvarchar(10), empl_id nvarchar(10))");
            fullName = "";

            Assert.Equal(2, WebEditionDataAccessDb.Edition("WebEditionRepository").PLImportEmploee("wsb_import_repo", ref fullName, "E1,张三;E3,王五"));
            Assert.Equal(new[] { "E1:GA", "E2:", "E3:GA" }, TestDb.Rows("wsb_import_repo", "select id, vipleveid from employee order by id").Rows.Cast<DataRow>().Select(r => r[0] + ":" + r[1]).ToArray());
        }
    }

    /// <summary>
    /// WebEditionDataAccess: the main picture, the report and alarm settings, the period and
    /// employee promotions, the account-set permissions, the dealer users and the web-order items,
    /// each shown on plain input.
    /// </summary>
    [Collection("Database")]
    public class WebEditionDataAccessPromotionOrderAndSettingFaults
    {
        private static BaseWEBEditionName Edition
        {
            get { return WebEditionDataAccessDb.Edition("WebEditionDataAccess"); }
        }

        // LoadMainImage: a main picture of the database is found (the select ran as a non-query and
        // counted none)
        [Fact]
        public void LoadMainImageFindsTheMainPictureOfTheDatabase()
        {
            TestDb.Run("g2_mainimage",
                "create table tupianguanli (filename nvarchar(50), isstop nvarchar(5), isQD nvarchar(5), typeid int, ht nvarchar(5))",
                "insert into tupianguanli values ('g2_mainimage1.png', '0', '1', 1, '0')");

            Assert.True(Edition.LoadMainImage("g2_mainimage", 1));
        }

        // TabSetMove: the two report settings are found by their numbers, not by a sort equal to a number
        [Fact]
        public void TabSetMoveSwapsTheTwoReportSettingsByTheirNumbers()
        {
            TestDb.Run("g2_tabsetmove",
                "create table staticsetting (num nvarchar(10), sort nvarchar(10))",
                "insert into staticsetting values ('A', '2')",
                "insert into staticsetting values ('B', '1')");

            Assert.True(Edition.TabSetMove("A", "2", "B", "1", "g2_tabsetmove"));
            Assert.Equal(new[] { "A:1", "B:2" }, TestDb.Rows("g2_tabsetmove", "select num, sort from staticsetting order by num").Rows.Cast<DataRow>().Select(r => r[0] + ":" + r[1]).ToArray());
        }

        // GetCusPtypeAlarmSet: a customer's alarm settings are the rows stored under the customer (numon)
        [Fact]
        public void GetCusPtypeAlarmSetListsTheSettingsStoredUnderTheCustomer()
        {
            TestDb.Run("g2_cusalarm",
                "create table t_cap_ptypeNub (numon nvarchar(40), numone nvarchar(20), btypeid nvarchar(20), Fdate nvarchar(30))",
                "create table ptypeNub (numon nvarchar(20), numone nvarchar(20), Billnbr nvarchar(20), typeNub nvarchar(10), num int)",
                "create table ptype (num nvarchar(20), Pname nvarchar(20))",
                "insert into ptype values ('P1', N'可乐')",
                "insert into ptype values ('P2', N'雪碧')",
                "insert into ptypeNub values ('C1', 'P1', 'N1', '5', 1)",
                "insert into ptypeNub values ('C2', 'P2', 'N2', '6', 2)");

            DataTable set = Edition.GetCusPtypeAlarmSet("C1", "", "g2_cusalarm");

            Assert.Equal(new[] { "P1:N1" }, set.Rows.Cast<DataRow>().Select(r => r["nums"] + ":" + r["Billnbr"]).ToArray());
        }

        // GetPeriodPromotion: the ladder rules of every price given become promotion products, a
        // name with an apostrophe among them
        [Fact]
        public void GetPeriodPromotionCopiesTheRulesOfEveryGivenPrice()
        {
            TestDb.Run("g2_period",
                "create table LadderPriceRule (price decimal(10,2), BeginPrice decimal(10,2), endprice decimal(10,2), billnumberid nvarchar(10), typeid nvarchar(40), procode nvarchar(10), proname nvarchar(20), numberid nvarchar(10), limitnum int)",
                "insert into LadderPriceRule values (5, 1, 10, 'B1', 'T1', 'P1', N'Kellogg''s', 'N1', 3)",
                "insert into LadderPriceRule values (5, 11, 30, 'B1', 'T2', 'P2', N'雪碧', 'N1', 4)",
                "insert into LadderPriceRule values (5, 31, 50, 'B1', 'T3', 'P3', N'芬达', 'N1', 5)",
                "create table PromoBtype (numberid nvarchar(10), typeid nvarchar(40), btypeid nvarchar(10), btypename nvarchar(20), billNumberId nvarchar(10), datecreated nvarchar(30), specialprice decimal(10,2), RegularPrice decimal(10,2))",
                "create table produceteam (leavemoney int, billnumberid nvarchar(10))",
                "create table indentteam (leavemoney int, outquantity int, sendquantity int, outbox int, billnumberid nvarchar(10), comcode nvarchar(10))");

            Assert.True(((WebEditionDataAccess)Edition).GetPeriodPromotion("5,a;20,b", "B1", "g2_period"));
            Assert.Equal(new[] { "P1:Kellogg's", "P2:雪碧" }, TestDb.Rows("g2_period", "select btypeid, btypename from PromoBtype order by btypeid").Rows.Cast<DataRow>().Select(r => r[0] + ":" + r[1]).ToArray());
        }

        // GetNoEmployee: a zero price (an entry without a comma) and a price take only the rules of
        // this bill, and each rule's purchase code and id keep their own columns
        [Fact]
        public void GetNoEmployeeTakesAZeroPriceOfThisBillAndKeepsPurcodeAndFidApart()
        {
            TestDb.Run("g2_noemployee",
                "create table LadderPriceRule (price decimal(10,2), BeginPrice decimal(10,2), endprice decimal(10,2), billnumberid nvarchar(10), typeid nvarchar(40), fname nvarchar(20), fid nvarchar(10), purcode nvarchar(10))",
                "insert into LadderPriceRule values (0, 100, 200, 'B1', 'T1', N'张三', 'F1', 'PC1')",
                "insert into LadderPriceRule values (5, 11, 30, 'B1', 'T2', N'李四', 'F2', 'PC2')",
                "insert into LadderPriceRule values (5, 31, 50, 'B1', 'T3', N'王五', 'F3', 'PC3')",
                "insert into LadderPriceRule values (0, 11, 30, 'B2', 'T4', N'赵六', 'F4', 'PC4')",
                "create table PromoEtype (typeid nvarchar(40), fname nvarchar(20), purcode nvarchar(10), fid nvarchar(10), billNumberId nvarchar(10))");

            Assert.True(((WebEditionDataAccess)Edition).GetNoEmployee("0;20,b", "B1", "g2_noemployee"));
            Assert.Equal(new[] { "T1:PC1:F1:B1", "T2:PC2:F2:B1" }, TestDb.Rows("g2_noemployee", "select typeid, purcode, fid, billNumberId from PromoEtype order by typeid").Rows.Cast<DataRow>().Select(r => r[0] + ":" + r[1] + ":" + r[2] + ":" + r[3]).ToArray());
        }

        // GetPromoGive: the promotions given are filtered by date also when no product is named
        [Fact]
        public void GetPromoGiveWithoutAProductFiltersByTheStartDate()
        {
            TestDb.Run("g2_promogive",
                "create table tb_promotype (ptypeid nvarchar(20), Ptypename nvarchar(50), Strdate datetime, enddate datetime, adddate datetime, Isstop int, operationid nvarchar(20), remark nvarchar(50), pqty int, [unit] nvarchar(10), [bathno] nvarchar(20), [enableqty] int)",
                "insert into tb_promotype (ptypeid, Ptypename, Strdate, enddate, adddate) values ('P1', N'可乐', '2024-03-01', '2024-03-31', '2024-02-20')",
                "insert into tb_promotype (ptypeid, Ptypename, Strdate, enddate, adddate) values ('P2', N'雪碧', '2023-12-01', '2023-12-31', '2023-11-20')");
            int counts = 0;

            DataTable rows = Edition.GetPromoGive("", "2024-01-01", "", "", "", 10, 1, ref counts, "g2_promogive");

            Assert.Equal(1, counts);
            Assert.Equal("P1", rows.Rows.Cast<DataRow>().Single()["ptypeid"]);
        }

        // UpdateOne: the account set is added to the permissions of the employees that have it
        [Fact]
        public void UpdateOneAddsTheAccountSetToThePermissionsOfItsEmployees()
        {
            TestDb.Run("g2_updateone",
                "create table tb_attribute (attributeid nvarchar(10), category nvarchar(10))",
                "create table tb_attribute_btype_sort (editionid nvarchar(50), fzUser nvarchar(10), attributeid nvarchar(10))",
                "create table tb_permission (editionid nvarchar(50), fzUser nvarchar(10), attributeid nvarchar(10))",
                "insert into tb_attribute values ('A1', N'员工')",
                "insert into tb_attribute_btype_sort values ('E1,', 'U1', 'A1')",
                "insert into tb_permission values ('E0,', 'U1', 'A1')",
                "insert into tb_permission values ('E0,', 'U2', 'A1')");

            Assert.True(Edition.UpdateOne("E1", "", "g2_updateone"));
            Assert.Equal(new[] { "U1:E0,E1", "U2:E0," }, TestDb.Rows("g2_updateone", "select fzUser, editionid from tb_permission order by fzUser").Rows.Cast<DataRow>().Select(r => r[0] + ":" + r[1]).ToArray());
        }

        // InsertDealerUsers: each dealer user's values go to their own Emp columns
        [Fact]
        public void InsertDealerUsersPutsThePositionInStationAndTheTimeInWorkDate()
        {
            TestDb.Run("g2_dealerusers",
                "create table Emp (Parid nvarchar(10), ID nvarchar(10), FullName nvarchar(20), Station nvarchar(20), IsBranchAdmin nvarchar(30), WorkDate nvarchar(30), CountKepp nvarchar(20), Comment nvarchar(20), Tel nvarchar(20), Valid nvarchar(5), S_ID nvarchar(30))",
                "create table Att_Security (ParId nvarchar(10), PCode nvarchar(10), PyCode nvarchar(10), Valid nvarchar(5), Comment nvarchar(10), UserName nvarchar(10), LoginName nvarchar(10), UserPwd nvarchar(10), CutOut nvarchar(5), S_ID nvarchar(30))");
            DataTable users = new DataTable();
            users.Columns.Add("EmpID");
            users.Columns.Add("EmpName");
            users.Columns.Add("EmpPosition");
            users.Rows.Add("E1", "张三", "经理");

            Edition.InsertDealerUsers(users, "g2_dealerusers");

            DataRow emp = TestDb.Rows("g2_dealerusers", "select ID, Station, IsBranchAdmin, CountKepp, WorkDate from Emp").Rows.Cast<DataRow>().Single();
            Assert.Equal(new object[] { "E1", "经理", "0", "5" }, emp.ItemArray.Take(4).ToArray());
            Assert.InRange(DateTime.Parse(emp["WorkDate"].ToString()), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        // CopyHttpbill and SaveHttpPtype: ordinary site and product ids (not the catch-all 10000)
        // are closed into one bracket
        [Fact]
        public void CopyHttpbillAndSaveHttpPtypeTakeTheChosenOrdinaryIds()
        {
            TestDb.Run("g2_httpids",
                "create table BTname (cid nvarchar(20), siteno nvarchar(10), fullflag int)",
                "insert into BTname values ('C1', '1', 1)",
                "insert into BTname values ('C2', '2', 1)",
                "insert into BTname values ('C3', '3', 1)",
                "create table Http_BTname (Billnumberid nvarchar(20), Cbycustomeid nvarchar(20), createtime nvarchar(40), httpid nvarchar(40))",
                "create table PTypeBarInfo (ptypeid nvarchar(10), fullSpell nvarchar(10), fullflag int)",
                "insert into PTypeBarInfo values ('P1', 'kl', 1)",
                "insert into PTypeBarInfo values ('P2', 'xb', 1)",
                "insert into PTypeBarInfo values ('P3', 'fd', 1)",
                "create table Http_Ptype (cid nvarchar(40), ptypeid nvarchar(10), qty nvarchar(10), price nvarchar(10), billnumberid nvarchar(20))");

            Assert.True(Edition.CopyHttpbill("1,甲;3,丙", "H1", "g2_httpids"));
            Assert.Equal(new[] { "C1", "C3" }, TestDb.Column(TestDb.Rows("g2_httpids", "select Cbycustomeid from Http_BTname where Billnumberid = 'H1' order by Cbycustomeid"), "Cbycustomeid"));
            Assert.True(Edition.SaveHttpPtype("kl,可乐;fd,芬达", "H1", "g2_httpids"));
            Assert.Equal(new[] { "P1", "P3" }, TestDb.Column(TestDb.Rows("g2_httpids", "select ptypeid from Http_Ptype where billnumberid = 'H1' order by ptypeid"), "ptypeid"));
        }

        // SavePromoHttpPtpype: only the items of this order become its promotion items
        [Fact]
        public void SavePromoHttpPtpypeTakesOnlyTheItemsOfThisOrder()
        {
            TestDb.Run("g2_promohttp",
                "create table sysCreateTableID (cid nvarchar(5), isystemId int)",
                "insert into sysCreateTableID values ('1', 13194)",
                "create table Http_PromoPtype (cid nvarchar(40), BillnumberId nvarchar(40), Ptypeid nvarchar(40))",
                "create table Http_Ptype (cid nvarchar(40), ptypeid nvarchar(10), qty nvarchar(10), price nvarchar(10), price5 nvarchar(10), promoflag int, billnumberid nvarchar(20))",
                "insert into Http_Ptype values ('x1', 'P1', '2', '10', '8', 1, 'H1')",
                "insert into Http_Ptype values ('x2', 'P2', '2', '10', '8', 1, 'H2')");

            Assert.True(Edition.SavePromoHttpPtpype("H1", "g2_promohttp"));
            Assert.Equal(new[] { "H1:P1" }, TestDb.Rows("g2_promohttp", "select BillnumberId, Ptypeid from Http_PromoPtype").Rows.Cast<DataRow>().Select(r => r[0] + ":" + r[1]).ToArray());
        }
    }

    /// <summary>
    /// WebEditionDataAccess: the copied images, the saved coordinates, the product groups, the
    /// check-in page and the alert settings; each case fails on the faulty code.
    /// </summary>
    [Collection("Database")]
    public class WebEditionDataAccessImageGroupAndCheckInFaults
    {
        // InsertImages: a copy whose relationship insert succeeds goes on to copy the images and
        // auxiliary rows
        [Fact]
        public void InsertImagesCopiesTheImagesAndAuxiliaryRowsAfterTheRelationship()
        {
            TestDb.Run("g3_insertimages",
                "create table Tb_ClassRelationship (nub nvarchar(40), ptypeid nvarchar(40), btypeid nvarchar(40))",
                "insert into Tb_ClassRelationship values ('R1', 'P1', 'T1')",
                "create table Tb_Images (nub nvarchar(40), fcode nvarchar(40), fdescribe nvarchar(40), values1 nvarchar(40), values2 nvarchar(40), IsUpload nvarchar(5), parid nvarchar(40), btypeid nvarchar(40), ictype nvarchar(5), submitname nvarchar(20))",
                "insert into Tb_Images values ('I1', 'P1', 'front', 'a', 'b', '1', 'X1', 'T1', '0', 'wang')",
                "create table Tb_Auxiliary (nub nvarchar(40), ptypeid nvarchar(40), btypeid nvarchar(40), parid nvarchar(40))",
                "insert into Tb_Auxiliary values ('A1', 'P1', 'T1', 'X1')");

            Assert.Equal(3, WebEditionDataAccessDb.Edition("WebEditionDataAccess").InsertImages("T1", "g3_insertimages"));
            Assert.Equal(2, TestDb.Rows("g3_insertimages", "select nub from Tb_Images").Rows.Count);
            Assert.Equal(2, TestDb.Rows("g3_insertimages", "select nub from Tb_Auxiliary").Rows.Count);
        }

        // SaveLatLong keeps the latitude in FAddExtent and the longitude in FAddLongitude, as
        // GetAddressResolution and UpdateResolutionAddress do
        [Fact]
        public void SaveLatLongKeepsTheLatitudeInFAddExtentAsTheOtherAddressMethods()
        {
            TestDb.Run("g3_latlong",
                "create table Tb_ClassRelationship (nub nvarchar(40), bti nvarchar(40), btypeid nvarchar(40))",
                "create table Tb_XFTCustomerInfo (nub nvarchar(40), FAddExtent nvarchar(20), FAddLongitude nvarchar(20), times nvarchar(30), FFGW nvarchar(40))");

            Assert.Equal(1, WebEditionDataAccessDb.Edition("WebEditionDataAccess").SaveLatLong("32.04", "118.78", "C1", "g3_latlong"));

            DataRow row = TestDb.Rows("g3_latlong", "select FAddExtent, FAddLongitude from Tb_XFTCustomerInfo").Rows.Cast<DataRow>().Single();
            Assert.Equal(new object[] { "32.04", "118.78" }, row.ItemArray);
        }

        // GetPtypeGroupSet: page is a row offset (rows page + 1 to page + pagesize), as in the other editions
        [Fact]
        public void GetPtypeGroupSetTakesPageAsARowOffset()
        {
            TestDb.Run("g3_groupset",
                "create table Belrator_PtypeGroupSet (id int, PtypeId nvarchar(10), commodityBtypeid nvarchar(10), SupportPlatform nvarchar(5))",
                "insert into Belrator_PtypeGroupSet values (1, 'G01', 'C1', '0'), (2, 'G01', 'C2', '0'), (3, 'G01', 'C3', '0'), (4, 'G02', 'C4', '0')",
                "create table Belrator_PtypeGroup (PtypeId int, PtypeCode nvarchar(10), PtypeName nvarchar(20), CreateTime nvarchar(30), Comment nvarchar(20))",
                "insert into Belrator_PtypeGroup values (1, 'G01', N'饮料', '2024-01-01', '')",
                "create table t_App (CommodityBType nvarchar(10), CommodityMnemonicCode nvarchar(10))");
            BaseWEBEditionName edition = WebEditionDataAccessDb.Edition("WebEditionDataAccess");
            int count = 0;

            Assert.Equal(new[] { "C3", "C2" }, TestDb.Column(edition.GetPtypeGroupSet("G01", 2, 0, ref count, "g3_groupset"), "commodityBtypeid"));
            Assert.Equal(new[] { "C1" }, TestDb.Column(edition.GetPtypeGroupSet("G01", 2, 2, ref count, "g3_groupset"), "commodityBtypeid"));
            Assert.Equal(3, count);
        }

        // EditCheckPtypeCode: a group edited with its own code (and a new name) is no duplicate
        [Fact]
        public void EditCheckPtypeCodeLeavesOutTheGroupBeingEdited()
        {
            TestDb.Run("g3_editcheck",
                "create table Belrator_PtypeGroup (PtypeId int identity(1,1), PtypeCode nvarchar(20), PtypeName nvarchar(50), SupportPlatform nvarchar(10), Comment nvarchar(100), CreateTime nvarchar(40))",
                "insert into Belrator_PtypeGroup (PtypeCode, PtypeName) values ('G01', N'饮料'), ('G02', N'零食')");
            BaseWEBEditionName edition = WebEditionDataAccessDb.Edition("WebEditionDataAccess");

            Assert.False(edition.EditCheckPtypeCode("1", "G01", "果汁", "g3_editcheck"));
            Assert.True(edition.EditCheckPtypeCode("1", "G02", "果汁", "g3_editcheck"));
        }

        // GetNewAutoCheckInPersonList: the page takes the filter its count takes
        [Fact]
        public void GetNewAutoCheckInPersonListFiltersThePageAsTheCount()
        {
            TestDb.Run("g3_autocheckin",
                "create table SYS_FORM (SEQ int, LOGINID nvarchar(10), weeks nvarchar(20))",
                "insert into SYS_FORM values (1, 'u1', '1,2'), (2, 'u2', '3,4'), (3, 'u3', '1,5')",
                "create table SYS_LOGIN (SEQ int, LOGINID nvarchar(10), LOGINNAME nvarchar(20), SYSTYPE nvarchar(5))",
                "insert into SYS_LOGIN values (1, 'u1', 'zhang', '0'), (2, 'u2', 'li', '0'), (3, 'u3', 'wang', '0')");
            int count = 0;

            DataTable rows = WebEditionDataAccessDb.Edition("WebEditionDataAccess").GetNewAutoCheckInPersonList(1, 10, ref count, " and weeks like '%1%'", "g3_autocheckin");

            Assert.Equal(2, count);
            Assert.Equal(new[] { "u1", "u3" }, TestDb.Column(rows, "LOGINID"));
        }

        // GetAlertUserConfiguration: the alert settings are read with isnull (SQL Server has no nvl)
        [Fact]
        public void GetAlertUserConfigurationReadsTheGlobalSettings()
        {
            TestDb.Run("g3_alertconfig",
                "create table SYS_MENU (name nvarchar(20), description nvarchar(20), [value] nvarchar(20), SYS_SYSTEM nvarchar(5), GLOBALMENU nvarchar(5))",
                "insert into SYS_MENU values ('house', null, '1', '1', '1'), ('other', 'x', '2', '1', '0')");

            DataRow row = WebEditionDataAccessDb.Edition("WebEditionDataAccess").GetAlertUserConfiguration("g3_alertconfig").Rows.Cast<DataRow>().Single();

            Assert.Equal(new object[] { "house", " " }, new[] { row["name"], row["description"] });
        }
    }

    /// <summary>
    /// WebEditionDataAccess2: the lists and counts of categories, user rights, call plans, stores,
    /// branches, employees, attendance, image types, registered clients and returned customers,
    /// each case on the input its fault names.
    /// </summary>
    [Collection("Database")]
    public class WebEditionDataAccess2ListAndCountFaults
    {
        // GetAreaSelectoneByLode: the chosen category names, and no other category without a
        // stopflag, are added
        [Fact]
        public void GetAreaSelectoneByLodeAddsOnlyTheChosenCategories()
        {
            TestDb.Run("g4_lode_select",
                "create table LodeType (lodeid int, lodename nvarchar(20), stopflag int)",
                "insert into LodeType values (1, N'超市', 0)",
                "insert into LodeType values (2, N'便利店', NULL)",
                "insert into LodeType values (3, N'批发', NULL)",
                "create table Customer_Lode (LodeID nvarchar(10), CustomerID nvarchar(10), Employee nvarchar(20), MadeDate nvarchar(30), SortID int)");

            Assert.Equal(1, WebEditionDataAccessDb.Edition("WebEditionDataAccess2").GetAreaSelectoneByLode("'超市'", "u1", "10", "g4_lode_select"));

            Assert.Equal(new[] { "1" }, TestDb.Column(TestDb.Rows("g4_lode_select", "select LodeID from Customer_Lode"), "LodeID"));
        }

        // GetBelratorUserRight: the count takes the rules the user is employee of, and the second
        // page goes on from the first, newest rule first
        [Fact]
        public void GetBelratorUserRightCountsEveryRuleOfTheUserAndPagesOn()
        {
            TestDb.Run("g4_userright",
                "create table BelratorUserRight (ruleid int, loginid nvarchar(10), employee nvarchar(10), stopflag int)",
                "insert into BelratorUserRight values (1, 'u1', '', 0)",
                "insert into BelratorUserRight values (2, 'u1', '', 0)",
                "insert into BelratorUserRight values (3, 'u1', '', 0)",
                "insert into BelratorUserRight values (4, 'u2', 'u1', 0)",
                "insert into BelratorUserRight values (5, 'u2', 'u2', 0)",
                "create table seniormanpower (loginid nvarchar(10), realname nvarchar(20))",
                "insert into seniormanpower values ('u1', N'张三')");
            BaseWEBEditionName edition = WebEditionDataAccessDb.Edition("WebEditionDataAccess2");
            int count = 0;

            DataTable first = edition.GetBelratorUserRight(0, 2, ref count, "u1", "g4_userright");
            DataTable second = edition.GetBelratorUserRight(2, 2, ref count, "u1", "g4_userright");

            Assert.Equal(4, count);
            Assert.Equal(new[] { "4", "3" }, TestDb.Column(first, "ruleid"));
            Assert.Equal(new[] { "2", "1" }, TestDb.Column(second, "ruleid"));
        }

        // DelCallPlanning: the plan and its details are deleted
        [Fact]
        public void DelCallPlanningDeletesThePlanAndItsDetails()
        {
            TestDb.Run("g4_delplan",
                "create table CallPlanning (billid nvarchar(10))",
                "insert into CallPlanning values ('B1'), ('B2')",
                "create table CallPlanningDetail (billid nvarchar(10), customerid nvarchar(10))",
                "insert into CallPlanningDetail values ('B1', 'C1'), ('B1', 'C2'), ('B2', 'C1')");

            WebEditionDataAccessDb.Edition("WebEditionDataAccess2").DelCallPlanning("B1", "g4_delplan");

            Assert.Equal(new[] { "B2" }, TestDb.Column(TestDb.Rows("g4_delplan", "select billid from CallPlanning"), "billid"));
            Assert.Equal(new[] { "B2" }, TestDb.Column(TestDb.Rows("g4_delplan", "select billid from CallPlanningDetail"), "billid"));
        }

        // GetStore and GetStoreCount: stores are listed without a search text, a search keeps the
        // parent filter, and a search is counted
        [Fact]
        public void GetStoreListsAndCountsByParentAndName()
        {
            TestDb.Run("g4_store",
                "create table Branch (DepartmentId nvarchar(10), DepartmentShortName nvarchar(20), HeadId nvarchar(10), ParentId nvarchar(10))",
                "insert into Branch values ('0', N'总部', '', '')",
                "insert into Branch values ('1', N'东区店', '', '0')",
                "insert into Branch values ('2', N'西区店', '', '0')",
                "insert into Branch values ('3', N'东城店', '', '1')");
            BaseWEBEditionName edition = WebEditionDataAccessDb.Edition("WebEditionDataAccess2");

            Assert.Equal(new[] { "1", "2", "3" }, TestDb.Column(edition.GetStore("3", "", 10, 0, "", "g4_store"), "DepartmentId"));
            Assert.Equal(new[] { "1" }, TestDb.Column(edition.GetStore("3", "东", 10, 0, "1", "g4_store"), "DepartmentId"));
            Assert.Equal(2, edition.GetStoreCount("3", "东", "", "g4_store"));
        }

        // GetStoreCountBack and GetBranchCountBack: the report back end counts the stores and the
        // branches under a parent
        [Fact]
        public void GetStoreCountBackAndGetBranchCountBackCountTheChildrenOfTheParent()
        {
            TestDb.Run("g4_storeback",
                "create table Branch (DepartmentId nvarchar(10), ParentId nvarchar(10))",
                "insert into Branch values ('1', '0'), ('2', '0'), ('3', '1')",
                "create table Department (DepartmentId nvarchar(10), ParentId nvarchar(10))",
                "insert into Department values ('1', '0'), ('2', '1')");
            BaseWEBEditionName edition = WebEditionDataAccessDb.Edition("WebEditionDataAccess2");

            Assert.Equal(2, edition.GetStoreCountBack("0", "g4_storeback"));
            Assert.Equal(1, edition.GetBranchCountBack("0", "g4_storeback"));
        }

        // GetEmployeeList: an employee searched by name is looked for in the given branch
        [Fact]
        public void GetEmployeeListFindsTheNamedEmployeeInTheBranch()
        {
            TestDb.Run("g4_employees",
                "create table Employee (EmplId nvarchar(10), EmplName nvarchar(20), PositionId nvarchar(10))",
                "insert into Employee values ('E1', N'张三', 'P1'), ('E2', N'张三', 'P2'), ('E3', N'李四', 'P1')",
                "create table [Position] (PositionId nvarchar(10), DepartmentId nvarchar(10))",
                "insert into [Position] values ('P1', '1'), ('P2', '2')",
                "create table Branch (DepartmentId nvarchar(10), DepartmentShortName nvarchar(20))",
                "insert into Branch values ('1', N'东区店'), ('2', N'西区店')");

            DataTable rows = WebEditionDataAccessDb.Edition("WebEditionDataAccess2").GetEmployeeList("2", "张三", "1", "g4_employees");

            Assert.Equal(new[] { "E1" }, TestDb.Column(rows, "EmplId"));
        }

        // GetAttendanceList: with a date range, the count is the number of rows the pages hold
        [Fact]
        public void GetAttendanceListCountsTheRowsItPages()
        {
            TestDb.Run("g4_attendance",
                "create table Attendance (ic nvarchar(10), employee nvarchar(10), DBName nvarchar(10), type int, starttime nvarchar(20), qingjiats nvarchar(10), ZT nvarchar(10), ADResult nvarchar(10))",
                "insert into Attendance values ('A', 'zhang', 'd', 1, '2024-05-02', '0', '', '')",
                "insert into Attendance values ('A', 'zhang', 'd', 9, '2024-05-03', '1', '', '')",
                "insert into Attendance values ('B', 'li', 'd', 1, '2024-05-02', '0', '', '')",
                "insert into Attendance values ('B', 'li', 'd', 9, '2024-06-10', '2', '', '')",
                "create table map_Department_Employee (employee nvarchar(10), DBName nvarchar(10), Department nvarchar(20))");
            int count = 0;

            DataTable rows = WebEditionDataAccessDb.Edition("WebEditionDataAccess2").GetAttendanceList("2024-05-01", "2024-05-31", "", "", 10, 0, ref count, "g4_attendance");

            Assert.Equal(new[] { "A" }, TestDb.Column(rows, "ic"));
            Assert.Equal(1, count);
        }

        // AddImgType: a new image type takes the number after the highest, IMG11 after IMG10, and
        // IMG1 in an empty table
        [Fact]
        public void AddImgTypeNumbersAfterTheHighestNumber()
        {
            TestDb.Run("g4_imgtype",
                "create table ST_ImgType (ISTATE int, Number nvarchar(20), TypeName nvarchar(50), TypeTableName nvarchar(50), ISVirtual int, isstop int)",
                "insert into ST_ImgType values (0, 'IMG9', N'门头', 'WudiTable', 0, 0)",
                "insert into ST_ImgType values (0, 'IMG10', N'陈列', 'WudiTable', 0, 0)");
            TestDb.Run("g4_imgtype_empty",
                "create table ST_ImgType (ISTATE int, Number nvarchar(20), TypeName nvarchar(50), TypeTableName nvarchar(50), ISVirtual int, isstop int)");
            BaseWEBEditionName edition = WebEditionDataAccessDb.Edition("WebEditionDataAccess2");

            Assert.True(edition.AddImgType("堆头", "g4_imgtype"));
            Assert.True(edition.AddImgType("堆头", "g4_imgtype_empty"));

            Assert.Equal("IMG11", TestDb.Rows("g4_imgtype", "select Number from ST_ImgType where TypeName = '堆头'").Rows[0][0]);
            Assert.Equal("IMG1", TestDb.Rows("g4_imgtype_empty", "select Number from ST_ImgType").Rows[0][0]);
        }

        // GetUserRegisterCount and GetDataBy: the clients of one directory are counted and read
        // without the deleted ones and those of other directories
        [Fact]
        public void GetUserRegisterCountAndGetDataByTakeTheDirectorysLiveClients()
        {
            TestDb.Run("g4_register",
                "create table PELTEZA_ClientInfo (uniqueid nvarchar(10), virname nvarchar(20), Deleted int)",
                "insert into PELTEZA_ClientInfo values ('U1', 'shop', 0)",
                "insert into PELTEZA_ClientInfo values ('U2', 'shop', 1)",
                "insert into PELTEZA_ClientInfo values ('U3', 'other', 0)");
            BaseWEBEditionName edition = WebEditionDataAccessDb.Edition("WebEditionDataAccess2");

            Assert.Equal(1, edition.GetUserRegisterCount("shop", "g4_register"));
            Assert.Equal(new[] { "U1" }, TestDb.Column(edition.GetDataBy("shop", "g4_register"), "uniqueid"));
        }

        // GetCustomerBack: the second page of returned customers goes on from the first, latest return first
        [Fact]
        public void GetCustomerBackPagesOnByReturnDate()
        {
            TestDb.Run("g4_customerback",
                "create table bi_aux_backcustomer (cp_id int, back_date nvarchar(20), Reason nvarchar(20), delFgs int)",
                "insert into bi_aux_backcustomer values (1, '2024-05-01', N'关店', 0)",
                "insert into bi_aux_backcustomer values (2, '2024-05-03', N'关店', 0)",
                "insert into bi_aux_backcustomer values (3, '2024-05-02', N'关店', 0)",
                "create table base_customer (cp_id int, cp_name_shortname nvarchar(20), par_id int, Cus_DelFgs int, cp_phone_people_two nvarchar(20), pastmail nvarchar(20), cp_mobile_number nvarchar(20), cp_addr nvarchar(20), cp_phone_first nvarchar(20), recd_cus_date nvarchar(20), Pastdate nvarchar(20), userNameGroup nvarchar(20))",
                "insert into base_customer (cp_id, cp_name_shortname, par_id, Cus_DelFgs) values (1, 'a', 5, 0), (2, 'b', 5, 0), (3, 'c', 5, 0)");
            BaseWEBEditionName edition = WebEditionDataAccessDb.Edition("WebEditionDataAccess2");

            Assert.Equal(new[] { "2" }, TestDb.Column(edition.GetCustomerBack(1, 1, "5", "g4_customerback"), "cp_id"));
            Assert.Equal(new[] { "3" }, TestDb.Column(edition.GetCustomerBack(1, 2, "5", "g4_customerback"), "cp_id"));
        }
    }

    /// <summary>
    /// WebEditionDataAccess2: the filtered counts of the content and the customer cards, the pages
    /// of customers, commodities and tags, a customer's alarm products and the promotions of a bill;
    /// each case fails with the faulty code.
    /// </summary>
    [Collection("Database")]
    public class WebEditionDataAccess2PromotionAndPagingFaults
    {
        private static BaseWEBEditionName Edition
        {
            get { return WebEditionDataAccessDb.Edition("WebEditionDataAccess2"); }
        }

        // the first column of each row ([SJ-PureEID]: the stand-in gives such names no spelling)
        private static string[] Ids(DataTable dt)
        {
            return dt.Rows.Cast<DataRow>().Select(r => r[0].ToString()).ToArray();
        }

        // GetContent and GetCustomerCard: the counts take their filters after a WHERE, and the handler's
        // filter finds its table (the lists themselves come from procedures that the stand-in has not got)
        [Fact]
        public void GetContentAndGetCustomerCardCountTheFilteredRows()
        {
            TestDb.Run("g5_content",
                "create table ICPrePayBill (FInterID int, FNumber nvarchar(10), FTranType int, FManagerTo int)",
                "create table t_Contact (FItemID int, FullName nvarchar(20))",
                "create table t_Emp (FItemID int, Number nvarchar(10))",
                "insert into ICPrePayBill values (1, 'N1', 10, 100), (2, 'N2', 11, 100), (3, 'N3', 10, 101)",
                "insert into t_Contact values (10, N'华联超市'), (11, N'大润发')",
                "insert into t_Emp values (100, 'E01'), (101, 'E02')",
                "create table ICMember (FCompanyID nvarchar(10), FUserID nvarchar(10), Fdate nvarchar(20))",
                "insert into ICMember values ('C1', 'U1', '2024-05-01'), ('C1', 'U2', '2024-04-01'), ('C2', 'U1', '2024-05-02')");
            int count = -1;

            Assert.ThrowsAny<Exception>(() => Edition.GetContent("E01", "华联", "", 10, 1, ref count, "g5_content"));
            Assert.Equal(1, count);
            count = -1;
            Assert.ThrowsAny<Exception>(() => Edition.GetCustomerCard("2024-05-01", "", "C1", "", 10, 1, ref count, "g5_content"));
            Assert.Equal(1, count);
        }

        // GetCustomersInfo, GetCommoditiesInfo and GetTagsList: page is a row offset
        // (page + 1 .. page + pagesize, both ends kept), and a level keeps the commodity type filter
        // on both branches
        [Fact]
        public void CustomersCommoditiesAndTagsArePagedFromTheRowOffset()
        {
            TestDb.Run("g5_pages",
                "create table [SJ-T_CustomersInfo] ([SJ-PureEID] int, [SJ-TypeID] int)",
                "insert into [SJ-T_CustomersInfo] values (1, 7), (2, 7), (3, 7), (4, 8)",
                "create table [SJ-T_CommoditiesTypeCatalogue] ([SJ-PureEID] int, [SJ-ParID] int)",
                "insert into [SJ-T_CommoditiesTypeCatalogue] values (20, 9), (21, 20)",
                "create table [SJ-T_Commodities] ([SJ-PureEID] int, [SJ-ParID] int, [SJ-TypeID] int, [CommodityType] int)",
                "insert into [SJ-T_Commodities] values (1, 9, 20, 2), (2, 9, 21, 2), (3, 9, 20, 1)",
                "create table [SJ-T_ClassSizeTitle] ([SJ-PureEID] int, [SJ-ClassName] nvarchar(20))",
                "insert into [SJ-T_ClassSizeTitle] values (1, N'常客'), (2, N'新客')");
            int count = 0;

            Assert.Equal(new[] { "1", "2" }, Ids(Edition.GetCustomersInfo(0, 2, ref count, "7", "", "g5_pages")));
            Assert.Equal(3, count);
            Assert.Equal(new[] { "3" }, Ids(Edition.GetCustomersInfo(2, 2, ref count, "7", "", "g5_pages")));
            Assert.Equal(new[] { "1", "2" }, Ids(Edition.GetCommoditiesInfo(0, 10, ref count, "9", "9", "1", "", "g5_pages")));
            Assert.Equal(2, count);
            Assert.Equal(new[] { "1", "2" }, Ids(Edition.GetTagsList(0, 10, ref count, "select [SJ-PureEID] from [SJ-T_ClassSizeTitle]", "g5_pages")));
        }

        // GetCusPtypeAlarmSet: the products are those set for the customer, and the rows added for
        // it carry its id, so a second call adds none
        [Fact]
        public void GetCusPtypeAlarmSetListsTheCustomersProductsAndAddsThemOnce()
        {
            TestDb.Run("g5_alarm",
                "create table jxc_ptype (id nvarchar(10), is_stop int, lsjje decimal(18,2))",
                "insert into jxc_ptype values ('P1', 0, 3), ('P2', 0, 2), ('P3', 0, 1), ('P4', 1, 0)",
                "create table PtypeAlarmSetCus (id nvarchar(40), btypeid nvarchar(10), ptypeid nvarchar(20), maxValue decimal(18,2), minvalue decimal(18,2))");

            for (int i = 0; i < 2; i++)
            {
                Assert.Equal(new[] { "P2", "P3" }, TestDb.Column(Edition.GetCusPtypeAlarmSet("B1", "P1,x", "g5_alarm"), "id"));
            }

            DataTable rows = TestDb.Rows("g5_alarm", "select btypeid, ptypeid from PtypeAlarmSetCus where ptypeid <> '000000000000000000' order by ptypeid");
            Assert.Equal(new[] { "B1:P2", "B1:P3", "B1:P4" }, rows.Rows.Cast<DataRow>().Select(r => r[0] + ":" + r[1]).ToArray());
        }

        // DelPromoStockByID, DelPromoPtypeByID and DelPromoEtype: a group's promotion rows are
        // deleted from the bill they belong to (contactno)
        [Fact]
        public void DelPromoStockPtypeAndEtypeDeleteTheGroupOfTheBill()
        {
            TestDb.Run("g5_promodel",
                "create table PromoStock (typeid nvarchar(10), contactno nvarchar(10), sid nvarchar(10), productid nvarchar(10))",
                "create table PromoPtype (typeid nvarchar(10), contactno nvarchar(10), pricelevel nvarchar(1))",
                "create table PromoEtype (typeid nvarchar(10), contactno nvarchar(10), sid nvarchar(10))",
                "insert into PromoStock values ('G1', 'B1', 'S1', 'P1'), ('G1', 'B2', 'S1', 'P1')",
                "insert into PromoPtype values ('G1', 'B1', '1'), ('G1', 'B2', '1')",
                "insert into PromoEtype values ('G1', 'B1', 'S1'), ('G1', 'B2', 'S1')");

            Assert.True(Edition.DelPromoStockByID("G1", "B1", "g5_promodel"));
            Assert.True(Edition.DelPromoPtypeByID("G1", "B1", "g5_promodel"));
            Assert.True(Edition.DelPromoEtype("G1", "B1", "g5_promodel"));

            foreach (string table in new[] { "PromoStock", "PromoPtype", "PromoEtype" })
            {
                Assert.Equal(new[] { "B2" }, TestDb.Column(TestDb.Rows("g5_promodel", "select contactno from " + table), "contactno"));
            }
        }

        // GetPromoPtype: the price-level promotions of the listed groups are copied from this bill
        // only, each with its group
        [Fact]
        public void GetPromoPtypeCopiesTheListedGroupsOfTheBillWithTheirGroup()
        {
            TestDb.Run("g5_promoptype",
                "create table sys_tables (name nvarchar(50))",
                "insert into sys_tables values ('PromoPtype')",
                "create table PromoPtype (typeid nvarchar(10), contactno nvarchar(10), pricelevel nvarchar(1), discount nvarchar(20), hantime nvarchar(20), productid nvarchar(10), weekday nvarchar(20), isvalid nvarchar(1))",
                "create table btpromotype (typeid nvarchar(10), contactno nvarchar(10), pricelevel nvarchar(1), ratetype nvarchar(5), discount nvarchar(5), imsdat nvarchar(10), productid nvarchar(10), endtime nvarchar(10), weekday nvarchar(20))",
                "insert into btpromotype values ('G1', 'B1', '1', '1', '9', '10:00', 'P1', '12:00', '1:1:1:1:1:1:1'), ('G1', 'B2', '1', '1', '8', '10:00', 'P2', '12:00', '1:1:1:1:1:1:1'), ('G2', 'B1', '2', '1', '7', '10:00', 'P3', '12:00', '1:1:1:1:1:1:1')");
            int count = 0;

            Edition.GetPromoPtype("G1,01;G2,01", "B1", 10, 1, ref count, "g5_promoptype");

            DataTable rows = TestDb.Rows("g5_promoptype", "select typeid, productid from PromoPtype where contactno = 'B1' order by productid");
            Assert.Equal(new[] { "G1:P1", "G2:P3" }, rows.Rows.Cast<DataRow>().Select(r => r[0] + ":" + r[1]).ToArray());
            Assert.Equal(2, count);
        }

        // GetPromoEtype: the employee promotions of the listed groups are copied from this bill
        // only, and a list that ends with ';' (as the documented format does) is read
        [Fact]
        public void GetPromoEtypeCopiesTheListedGroupsOfTheBillFromAListEndingInASemicolon()
        {
            TestDb.Run("g5_promoetype",
                "create table sys_tables (name nvarchar(50))",
                "insert into sys_tables values ('PromoEtype')",
                "create table PromoEtype (typeid nvarchar(10), contactno nvarchar(10), sid nvarchar(10))",
                "create table DevPower (typeid nvarchar(10), contactno nvarchar(10), productid nvarchar(10), etypeid nvarchar(10), Sid nvarchar(10))",
                "insert into DevPower values ('G1', 'B1', 'P1', 'E1', 'S1'), ('G1', 'B2', 'P1', 'E1', 'S2'), ('G2', 'B1', 'P2', 'E2', 'S3')");
            int count = 0;

            Edition.GetPromoEtype("G1,E1;G2,E2;", "B1", 10, 1, ref count, "g5_promoetype");

            Assert.Equal(new[] { "S1", "S3" }, TestDb.Column(TestDb.Rows("g5_promoetype", "select sid from PromoEtype where contactno = 'B1' order by sid"), "sid"));
            Assert.Equal(2, count);
        }

        // SavePromoGive: the trade-in list skips the first `page` rows of state 1, in ID order
        [Fact]
        public void SavePromoGiveSkipsTheFirstRowsOfTheListedState()
        {
            TestDb.Run("g5_promogive",
                "create table sysobjects (name nvarchar(50), xtype nvarchar(5))",
                "insert into sysobjects values ('temp_PromoPtype_List', 'U')",
                "create table temp_PromoPtype_List ([ID] int, [period] nvarchar(50), [code] nvarchar(50), [name] nvarchar(100), [unit] nvarchar(20), [rate] decimal(18,4), [price] decimal(18,4), [ptypeID] nvarchar(50), [pname] nvarchar(100), [pqty] decimal(18,4), [punit] nvarchar(20), [trate] decimal(18,4), [carid] nvarchar(50), [billID] nvarchar(50), [Nid] nvarchar(50), [state] int)",
                "insert into temp_PromoPtype_List (ID, code, state) values (1, 'c1', 0), (2, 'c2', 1), (3, 'c3', 1), (4, 'c4', 1)");
            int count = 0;

            DataTable page = Edition.SavePromoGive(ref count, "", "", 2, 1, "g5_promogive");

            Assert.Equal(new[] { "c3", "c4" }, TestDb.Column(page, "code"));
            Assert.Equal(3, count);
        }
    }

    /// <summary>
    /// WebEditionDataAccess2: the customers by id, the dealer users' rights and devices, the photo
    /// views, the staff rights, the limit types and the certificate types, and the same faults in
    /// the methods beside them.
    /// </summary>
    [Collection("Database")]
    public class WebEditionDataAccess2DealerRightsAndCertificateFaults
    {
        private static BaseWEBEditionName Wa2 { get { return WebEditionDataAccessDb.Edition("WebEditionDataAccess2"); } }

        // GetCustomerById: with no id list only the ParID condition is left, and its parenthesis stays
        [Fact]
        public void GetCustomerByIdWithNoIdsListsTheCustomersOfTheDefaultParent()
        {
            TestDb.Run("g6_customerbyid",
                "create table t_Customer (ID int, SearchKey nvarchar(20), FullName nvarchar(20), TypeID int, CustomerSort int, SalesID int, HRManagerID int, Tel nvarchar(20), Mobile nvarchar(20), TaxID nvarchar(20), "
                + "BankName nvarchar(20), AccountNo nvarchar(20), Address nvarchar(20), EcommerceUrl nvarchar(20), Email nvarchar(20), ParID int, Comment nvarchar(50))",
                "create table t_BType (ID int, TypeName nvarchar(20))",
                "create table t_Dept (ID int, FullName nvarchar(20))",
                "create table t_HRDept (ID int, FullName nvarchar(20))",
                "insert into t_Customer (ID, FullName, TypeID, ParID, Comment) values (1, N'甲店', 5, -331322, 'AB'), (2, N'乙店', 5, 0, 'CD')",
                "insert into t_BType values (5, N'零售')");

            DataTable dt = Wa2.GetCustomerById("", "g6_customerbyid");

            Assert.Equal(new[] { "1" }, TestDb.Column(dt, "ID"));
            Assert.Equal(new[] { "零售" }, TestDb.Column(dt, "TypeID"));
        }

        // UpdateDealerUserRights: each id and name goes to its own column
        [Fact]
        public void UpdateDealerUserRightsStoresEachIdAndNameInItsOwnColumn()
        {
            TestDb.Run("g6_dealerrights",
                "create table t_PDA_DealerUsers (LoginName nvarchar(20), ClientID nvarchar(20), ClientName nvarchar(20), EmpID nvarchar(20), EmpName nvarchar(20), DeptID nvarchar(20), DeptName nvarchar(20), PW nvarchar(20), Comment nvarchar(20))",
                "insert into t_PDA_DealerUsers (LoginName) values ('d1')");

            Assert.Equal(1, Wa2.UpdateDealerUserRights("d1", "E1", "张三", "S1", "销售部", "K01", "花店", "pw", "note", "g6_dealerrights"));

            DataRow user = TestDb.Rows("g6_dealerrights", "select ClientID, ClientName, EmpID, EmpName, DeptID, DeptName, PW, Comment from t_PDA_DealerUsers").Rows[0];
            Assert.Equal(new object[] { "K01", "花店", "E1", "张三", "S1", "销售部", "pw", "note" }, user.ItemArray);
        }

        // GetRightsTableLists: the rights tree runs with and without a user type id; only the
        // rights of the nodes minus, add and server count, and a dealer user's own rights are not
        // listed as those of an unauthorised login
        [Fact]
        public void GetRightsTableListsListsTheTypesTheDealerUsersAndTheUnauthorisedRights()
        {
            TestDb.Run("g6_rightstree",
                "create table t_BType (ID int, BTypeName nvarchar(20), FullName nvarchar(20), CoType nvarchar(10), Enabled int)",
                "create table t_Customer (ID int, TypeID int)",
                "create table t_PDA_DealerUsers (LoginName nvarchar(20), EmpID nvarchar(10), EmpName nvarchar(20), DeptID nvarchar(10), DeptName nvarchar(20), ClientID int, ClientName nvarchar(20), Enable int)",
                "create table t_PDA_DealerRights (ID int, LoginName nvarchar(20), DlrFuncRight nvarchar(20), Node nvarchar(10), SysType nvarchar(10))",
                "insert into t_BType values (5, N'经销商', N'一级', '1000', 1)",
                "insert into t_Customer values (1, 5), (2, 5)",
                "insert into t_PDA_DealerUsers values ('d1', 'E1', N'张三', 'D1', N'销售部', 1, N'甲店', 1), ('d2', 'E2', N'李四', 'D1', N'销售部', 2, N'乙店', 1)",
                "insert into t_PDA_DealerRights values (1, 'd1', 'F1', 'add', 'sys'), (2, 'd2', 'F2', 'other', 'sys'), (3, 'x9', 'F3', 'server', 'sys'), (4, 'x8', 'F4', 'other', 'sys')");

            DataTable byType = Wa2.GetRightsTableLists("1", "", "g6_rightstree");
            Assert.Equal(new[] { "张三", "未授权用户", "经销商" }, TestDb.Column(byType, "EmpName").OrderBy(n => n, StringComparer.Ordinal).ToArray());
            Assert.Equal(new[] { "x9" }, byType.Rows.Cast<DataRow>().Where(r => r["EmpName"].ToString() == "未授权用户").Select(r => r["LoginName"].ToString()).ToArray());

            DataTable all = Wa2.GetRightsTableLists("", "", "g6_rightstree");
            Assert.Equal(new[] { "张三", "经销商" }, TestDb.Column(all, "EmpName").OrderBy(n => n, StringComparer.Ordinal).ToArray());
        }

        // UpdateDealersOne, UpdateDealersUserUpID and DealersLeavingorRestore: the device, parent and
        // leaving updates name the table they update (here the default one, with no virtual name)
        [Fact]
        public void UpdateDealersOneUpIDAndLeavingUpdateTheRegisteredDevice()
        {
            TestDb.Run("g6_dealers",
                "create table COMPANYTABLENAME (guid nvarchar(10), uniqueid nvarchar(10), parentguid nvarchar(10), used int, deleted int, customertype nvarchar(5))",
                "insert into COMPANYTABLENAME values ('G1', 'I1', '', 0, 0, '2'), ('G2', 'I2', '', 0, 0, '2')");

            Assert.True(Wa2.UpdateDealersOne("I1", "", "g6_dealers"));
            Assert.True(Wa2.UpdateDealersUserUpID("G1", "P9", "", "g6_dealers"));
            Assert.True(Wa2.DealersLeavingorRestore("G1", "1", "", "g6_dealers"));

            DataTable rows = TestDb.Rows("g6_dealers", "select guid, used, parentguid, deleted from COMPANYTABLENAME order by guid");
            Assert.Equal(new[] { "G1:1:P9:1", "G2:0::0" }, rows.Rows.Cast<DataRow>().Select(r => string.Join(":", r.ItemArray)).ToArray());
        }

        // GetDataByCusDetail and GetDataByEmpDetail: the photo query gives the view id and name the
        // staging reads, and a second call lists the photos once, not again beside the first call's rows
        [Fact]
        public void GetDataByCusDetailAndGetDataByEmpDetailListTheViewsPhotosOnceOnEveryCall()
        {
            TestDb.Run("g6_photodetail",
                "create table belrator_upimage (imgIn nvarchar(20), ImgType nvarchar(20), ImgTime nvarchar(20), loginname nvarchar(20), remarks nvarchar(20), ViewId nvarchar(20), TypeId nvarchar(20), createtime nvarchar(20), creatdate nvarchar(20), length int)",
                "create table Belrator_uploadview (ViewId nvarchar(20), outlinkId nvarchar(20))",
                "create table Belrator_uploadtype (typeid nvarchar(20), outlinkId nvarchar(20), sortcode int)",
                "create table Belrator_uploadbill (billno nvarchar(20), viewName nvarchar(20), code nvarchar(20), maxclientId nvarchar(20), maxClientName nvarchar(20), maxorgId nvarchar(20), maxorgName nvarchar(20), maxUpTime nvarchar(20))",
                "create table Belrator_sortedtype (typeid nvarchar(20), typename nvarchar(20))",
                "create table Belrator_paixu (viewId nvarchar(20), viewName nvarchar(20), billno nvarchar(20), code nvarchar(20), maxclientId nvarchar(20), maxClientName nvarchar(20), maxorgId nvarchar(20), maxorgName nvarchar(20), maxUpTime nvarchar(20), Col_length int)",
                "create table Belrator_uploadbillorder (imgIn nvarchar(20), viewId nvarchar(20), fdate nvarchar(20), ImgType nvarchar(20), typename nvarchar(20), loginname nvarchar(20), ImgTime nvarchar(20), remarks nvarchar(20), viewName nvarchar(20), publicId nvarchar(20), flag nvarchar(10))",
                "create table Belrator_subject (viewid nvarchar(20))",
                "insert into belrator_upimage values ('a.jpg', 'T1', '09:00', 'wang', N'南京路', 'V1', '279693052085638', '2024-05-06', '2024-05-06', 3)",
                "insert into Belrator_uploadview values ('V1', 'K1')",
                "insert into Belrator_uploadtype values ('K1', 'B9', 1)",
                "insert into Belrator_uploadbill values ('V1', N'门头', '', '', '', '', '', '')",
                "insert into Belrator_sortedtype values ('T1', N'门头照')",
                "insert into Belrator_subject values ('V1')");

            for (int call = 0; call < 2; call++)
            {
                var cus = Wa2.GetDataByCusDetail("K1", "", "c", "g6_photodetail");
                Assert.Equal(new[] { "V1:门头IVIEW2024-05-06:1" }, cus.Select(m => m.viewId + ":" + m.viewName + ":" + m.Lupimage.Count).ToArray());
                var emp = Wa2.GetDataByEmpDetail("K1", "", "e", "g6_photodetail");
                Assert.Equal(new[] { "V1:wangIVIEW2024-05-06:1" }, emp.Select(m => m.viewId + ":" + m.viewName + ":" + m.Lupimage.Count).ToArray());
            }
        }

        // GetRALMEVELStaffMemberRights: the staff rights query of a W role lists the branches of
        // the user, in code order
        [Fact]
        public void GetRALMEVELStaffMemberRightsListsTheBranchesOfTheUser()
        {
            TestDb.Run("g6_staffrights",
                "create table WLTUSER (syryid nvarchar(10), syjs nvarchar(10))",
                "create table WLTROLE (syjs nvarchar(10), stype nvarchar(5))",
                "create table B_BRANCH (BRANCHCODE nvarchar(10), BRANCHNAME nvarchar(20))",
                "create table B_USER (SYRYID int, BRANCHCODE nvarchar(10), PARENTBRANCHCODE nvarchar(10))",
                "insert into WLTUSER values ('7', 'R1')",
                "insert into WLTROLE values ('R1', 'W')",
                "insert into B_BRANCH values ('03', N'三部'), ('01', N'一部'), ('02', N'二部')",
                "insert into B_USER values (7, '03', ''), (7, '01', ''), (8, '02', '')");

            DataTable dt = Wa2.GetRALMEVELStaffMemberRights("", "7", "g6_staffrights");

            Assert.Equal(new[] { "01", "03" }, TestDb.Column(dt, "BRANCHCODE"));
        }

        // UpdateLimitGroupSetList: every type of the comma list gets the value
        [Fact]
        public void UpdateLimitGroupSetListSetsEachTypeOfTheList()
        {
            TestDb.Run("g6_limittypes",
                "create table Solvotec_UserLimitType (LimitType nvarchar(20), LimitValue nvarchar(10), LimitGroup int)",
                "insert into Solvotec_UserLimitType values ('price', '0', 0), ('stock', '0', 0), ('cost', '0', 0)");

            Assert.True(Wa2.UpdateLimitGroupSetList("1", "5", "price,stock", "g6_limittypes"));

            DataTable rows = TestDb.Rows("g6_limittypes", "select LimitType, LimitValue, LimitGroup from Solvotec_UserLimitType order by LimitType");
            Assert.Equal(new[] { "cost:0:0", "price:1:5", "stock:1:5" }, rows.Rows.Cast<DataRow>().Select(r => string.Join(":", r.ItemArray)).ToArray());
        }

        // AddPtypeGroup, InsertCheckPtypeCode and EditCheckPtypeCode: a certificate type whose code
        // and comment hold a quote is added, and the duplicate checks find it by code or by group,
        // leaving out the type being edited
        [Fact]
        public void AddPtypeGroupAddsTheTypeThatTheDuplicateChecksFind()
        {
            TestDb.Run("g6_certtypes",
                "create table ZGZKindGroup (PgroupId nvarchar(10), Pname nvarchar(20), Pgroupcode nvarchar(10))",
                "create table ZGZKind (PId int identity(1,1), Pcode nvarchar(20), Pname nvarchar(20), P_identitycode nvarchar(10), Pgroupcode nvarchar(10), Sort int, Comment nvarchar(50), rowguid nvarchar(40))",
                "insert into ZGZKindGroup values ('G1', N'电工证', 'DG'), ('G2', N'焊工证', 'HG')");

            Assert.True(Wa2.AddPtypeGroup("O'Neil", "G1", "Tom's", "g6_certtypes"));
            DataRow row = TestDb.Rows("g6_certtypes", "select Pcode, Pname, Pgroupcode, Comment from ZGZKind").Rows[0];
            Assert.Equal(new object[] { "O'Neil", "电工证", "DG", "Tom's" }, row.ItemArray);

            Assert.True(Wa2.InsertCheckPtypeCode("O'Neil", "G2", "g6_certtypes"));
            Assert.True(Wa2.InsertCheckPtypeCode("X1", "G1", "g6_certtypes"));
            Assert.False(Wa2.InsertCheckPtypeCode("X1", "G2", "g6_certtypes"));
            Assert.False(Wa2.EditCheckPtypeCode("1", "O'Neil", "G2", "g6_certtypes"));
            Assert.True(Wa2.EditCheckPtypeCode("2", "O'Neil", "G2", "g6_certtypes"));
        }

        // DelPtypeGroup: deleting a certificate type removes it
        [Fact]
        public void DelPtypeGroupDeletesTheType()
        {
            TestDb.Run("g6_certdelete",
                "create table ZGZKind (PId int, Pcode nvarchar(20), Status int)",
                "insert into ZGZKind values (1, 'A1', 0), (2, 'A2', 0)");

            Assert.True(Wa2.DelPtypeGroup("1", "g6_certdelete"));

            Assert.Equal(new[] { "2" }, TestDb.Column(TestDb.Rows("g6_certdelete", "select PId from ZGZKind"), "PId"));
        }
    }

    /// <summary>
    /// Faults put right in WebEditionDataAccess (IfCommoditiesImagesExists, SaveLatLong) and
    /// SyraNixV81 (DelLimitGroup), where they stood in the same methods of the other editions.
    /// </summary>
    [Collection("Database")]
    public class WebEditionImageLocationAndLimitGroupFaults
    {
        // As WebEditionDataAccess's IfCommoditiesImagesExists: the images found are counted (a
        // SELECT run as a non-query gives -1)
        [Fact]
        public void IfCommoditiesImagesExistsCountsTheImagesFound()
        {
            TestDb.Run("t4_imagesexist",
                "create table MIS11010D_序列_图片存放 (N3 nvarchar(10), N6 nvarchar(10))",
                "insert into MIS11010D_序列_图片存放 values ('P1', '1'), ('P2', '1')",
                "create table Sjk_PicImage (PV_Fripartsnumber nvarchar(10), PV_Num nvarchar(10))",
                "insert into Sjk_PicImage values ('P1', '1'), ('P2', '1')");

            Assert.Equal(1, WebEditionDataAccessDb.Edition("ERPV3DravoZo90").IfCommoditiesImagesExists("P1", "1", "t4_imagesexist"));
            Assert.Equal(0, WebEditionDataAccessDb.Edition("ERPV3DravoZo90").IfCommoditiesImagesExists("P1", "2", "t4_imagesexist"));
            Assert.Equal(1, WebEditionDataAccessDb.Edition("WebEditionDataAccess2").IfCommoditiesImagesExists("P1", "1", "t4_imagesexist"));
            Assert.Equal(0, WebEditionDataAccessDb.Edition("WebEditionDataAccess2").IfCommoditiesImagesExists("P1", "2", "t4_imagesexist"));
        }

        // As in WebEditionDataAccess: SaveLatLong keeps the longitude in Manage_X and the latitude
        // in Manage_Y, as GetAddressResolution and UpdateResolutionAddress do
        [Fact]
        public void SaveLatLongKeepsTheLongitudeInManageXAsTheOtherAddressMethods()
        {
            TestDb.Run("t4_latlong",
                "create table Providerinformation (ProviderID nvarchar(10), Manage_X nvarchar(20), Manage_Y nvarchar(20), TDate nvarchar(20))",
                "insert into Providerinformation values ('C2', '', '', '')");
            BaseWEBEditionName edition = WebEditionDataAccessDb.Edition("ERPV3DravoZo90");

            Assert.Equal(1, edition.SaveLatLong("32.04", "118.78", "C1", "t4_latlong"));
            Assert.Equal(1, edition.SaveLatLong("32.05", "118.79", "C2", "t4_latlong"));

            DataTable rows = TestDb.Rows("t4_latlong", "select ProviderID, Manage_X, Manage_Y from Providerinformation order by ProviderID");
            Assert.Equal(new[] { "C1:118.78:32.04", "C2:118.79:32.05" }, rows.Rows.Cast<DataRow>().Select(r => r[0] + ":" + r[1] + ":" + r[2]).ToArray());
        }

        // As SyraNixV81's DelLimitGroup: deleting a role group takes its employees out of it
        [Fact]
        public void DelLimitGroupTakesTheEmployeesOutOfTheGroup()
        {
            TestDb.Run("t4_dellimitgroup",
                "create table Wl_Employee (id int, RightsGroup nvarchar(10))",
                "insert into Wl_Employee values (1001, '5'), (1002, '6')");

            Assert.True(WebEditionDataAccessDb.Edition("WebEditionDataAccess").DelLimitGroup("5", "t4_dellimitgroup"));

            Assert.Equal(new[] { "0", "6" }, TestDb.Column(TestDb.Rows("t4_dellimitgroup", "select RightsGroup from Wl_Employee order by id"), "RightsGroup"));
        }
    }

    /// <summary>
    /// WebEditionRepository: the dealer notice insert (NewNotice), the promotion category table
    /// PP_PromoPtype (CopyHttpbill, GetHttpPtype, SavePromoHttpPtpype, ClearHttpPromoPtype) and
    /// the picture staging table (GetDataByCusDetail), and the same null probe in SyraNixV81's
    /// CreateHttpPromoPtype. sysobjects is a plain table here, as the stand-in has no catalog.
    /// </summary>
    [Collection("Database")]
    public class WebEditionRepositoryNoticeWebOrderAndPhotoFaults
    {
        private static readonly string[] PromoTables =
        {
            "create table sysobjects (name nvarchar(50), xtype nvarchar(5))",
            "insert into sysobjects values ('PP_PromoPtype', 'U')",
            "create table PP_PromoPtype (ID int IDENTITY(1,1) PRIMARY KEY, STID varchar(18), STImageNumberID varchar(15), Price decimal(15,4), Qty decimal(15,4), Tag1 varchar(255), Tag2 varchar(255), Tag10 varchar(255))",
            "create table PP_Type (STID varchar(18), STName nvarchar(20))",
            "insert into PP_Type values ('0', N'全部'), ('5', N'饮料'), ('7', N'零食')",
        };

        // NewNotice: a new notice is stored (the insert gave ten values for nine columns)
        [Fact]
        public void NewNoticeStoresTheDealerNotice()
        {
            TestDb.Run("g2_37_notice",
                "create table Management_Dealer_Notices (NoticeID nvarchar(20), CreaterId nvarchar(20), CreateTime nvarchar(30), Begin_Date nvarchar(30), End_Date nvarchar(30), Title nvarchar(50), Content nvarchar(200), ImageBytes nvarchar(200), IsSystem int)");

            Assert.Equal(1, WebEditionDataAccessDb.Edition("WebEditionRepository").NewNotice("N1", "五一放假", "2024-05-01", "2024-05-05", "2024-04-28", "放假五天", "admin", "", "g2_37_notice"));

            DataRow row = TestDb.Rows("g2_37_notice", "select NoticeID, CreaterId, Title, IsSystem from Management_Dealer_Notices").Rows.Cast<DataRow>().Single();
            Assert.Equal(new object[] { "N1", "admin", "五一放假", 1 }, row.ItemArray);
        }

        // CopyHttpbill: a category list led by id 0 (all but 0), alone or with other ids, is a valid filter
        [Fact]
        public void CopyHttpbillTakesACategoryListLedByIdZero()
        {
            TestDb.Run("g2_37_copybill", PromoTables);
            TestDb.Run("g2_37_copybill", "create table PP_Bill (STImageNumberID varchar(15), STID varchar(18), SDate nvarchar(30), LoginID nvarchar(40))");
            BaseWEBEditionName edition = WebEditionDataAccessDb.Edition("WebEditionRepository");

            Assert.True(edition.CopyHttpbill("0,全部", "B1", "g2_37_copybill"));
            Assert.True(edition.CopyHttpbill("0,全部;5,饮料", "B2", "g2_37_copybill"));

            DataTable rows = TestDb.Rows("g2_37_copybill", "select STImageNumberID, STID from PP_Bill order by STImageNumberID, STID");
            Assert.Equal(new[] { "B1:5", "B1:7", "B2:5" }, rows.Rows.Cast<DataRow>().Select(r => r[0] + ":" + r[1]).ToArray());
        }

        // GetHttpPtype: with PP_PromoPtype there, the chosen categories are saved under the bill
        // and paged by it
        [Fact]
        public void GetHttpPtypeSavesTheChosenCategoriesUnderTheBill()
        {
            TestDb.Run("g2_37_httpptype", PromoTables);
            int count = 0;

            DataTable page = WebEditionDataAccessDb.Edition("WebEditionRepository").GetHttpPtype("0,全部", "B1", 10, 0, ref count, "g2_37_httpptype");

            Assert.Equal(2, count);
            Assert.Equal(new[] { "5", "7" }, TestDb.Column(page, "STID").OrderBy(s => s).ToArray());
        }

        // SavePromoHttpPtpype and ClearHttpPromoPtype: all categories are added with the bill id in
        // STImageNumberID, and the clean-up drops only the rows whose category is not in Type
        [Fact]
        public void SavePromoHttpPtpypeFilesEachCategoryUnderTheBillAndTheCleanUpKeepsKnownOnes()
        {
            TestDb.Run("g2_37_promoclear", PromoTables);
            TestDb.Run("g2_37_promoclear", "create table Type (STID varchar(18))", "insert into Type values ('5')");
            BaseWEBEditionName edition = WebEditionDataAccessDb.Edition("WebEditionRepository");
            const string OfBill = "select STID from PP_PromoPtype where STImageNumberID = 'B2' order by STID";

            Assert.True(edition.SavePromoHttpPtpype("B2", "g2_37_promoclear"));
            Assert.Equal(new[] { "0", "5", "7" }, TestDb.Column(TestDb.Rows("g2_37_promoclear", OfBill), "STID"));

            Assert.True(edition.ClearHttpPromoPtype("g2_37_promoclear"));
            Assert.Equal(new[] { "5" }, TestDb.Column(TestDb.Rows("g2_37_promoclear", OfBill), "STID"));
        }

        // GetDataByCusDetail: the staging table is made when missing and emptied and refilled when there
        [Fact]
        public void GetDataByCusDetailMakesTheStagingTableOnceAndRefillsIt()
        {
            TestDb.Run("g2_37_staging",
                "create table sysobjects (name nvarchar(50), type nvarchar(5))",
                "create table Belrator_UnitInfo (Id nvarchar(10), LoginName nvarchar(20), unitName nvarchar(20))",
                "create table Belrator_UpimageIn (Id nvarchar(10), InSize nvarchar(20))",
                "insert into Belrator_UpimageIn values ('I1', '800x600')",
                "create table Belrator_Upimage (Id nvarchar(10), Belrator_UpimageID nvarchar(10), Billclass int, BillId nvarchar(10), loginid nvarchar(10), message nvarchar(100), CDImage nvarchar(150), typename nvarchar(10), ImgIn nvarchar(10), note nvarchar(50), pickingtime nvarchar(30), address nvarchar(50), flags nvarchar(10), shootingid nvarchar(10), pages int)",
                "insert into Belrator_Upimage (Id, Belrator_UpimageID, Billclass, CDImage, typename) values ('U1', 'I1', 801, 'a.jpg', 'T1')");
            BaseWEBEditionName edition = WebEditionDataAccessDb.Edition("WebEditionRepository");
            const string Staged = "select Id from Belrator_UpimageSourcedetail";

            edition.GetDataByCusDetail("C1", "19", "cus", "g2_37_staging");
            Assert.Equal(new[] { "U1" }, TestDb.Column(TestDb.Rows("g2_37_staging", Staged), "Id"));

            TestDb.Run("g2_37_staging",
                "insert into sysobjects values ('Belrator_UpimageSourcedetail', 'U')",
                "insert into Belrator_Upimage (Id, Belrator_UpimageID, Billclass, CDImage, typename) values ('U2', 'I1', 801, 'b.jpg', 'T1')");
            edition.GetDataByCusDetail("C1", "19", "cus", "g2_37_staging");
            Assert.Equal(new[] { "U2" }, TestDb.Column(TestDb.Rows("g2_37_staging", Staged), "Id"));
        }

        // As WebEditionRepository's CreateHttpPromoPtype, in SyraNixV81: a missing t_httpPromoPtype
        // is created (its probe returns no row)
        [Fact]
        public void SyraNixCreateHttpPromoPtypeCreatesTheMissingTable()
        {
            TestDb.Run("g2_37_syrapromo", "create table sysobjects (id int, name nvarchar(50))");

            Assert.True(WebEditionDataAccessDb.Edition("SyraNixV81").CreateHttpPromoPtype("g2_37_syrapromo"));

            Assert.Empty(TestDb.Rows("g2_37_syrapromo", "select * from t_httpPromoPtype").Rows);
        }
    }
}
