using System;
using System.Data;
using DBUtility.WEBEditionName;
using Xunit;

namespace DBUtility.Tests
{
    /// <summary>
    /// The web editions ERPV3DravoZo90 and ERPA8Lorlania, each reached as the start reaches it:
    /// WEBEditionNameManger by name → the edition → DbHelperSQL → the SQL Server stand-in.
    /// One test per web job of the README (W1 … W27) whose SQL is readable, on table data each
    /// test makes itself.
    /// </summary>
    internal static class WebErpDb
    {
        public static BaseWEBEditionName Edition(string name)
        {
            return WEBEditionNameManger.getPhoneInterfaceVersion(name);
        }
    }

    [Collection("Database")]
    public class WebErpV3DravoZo90Jobs
    {
        private static readonly BaseWEBEditionName V3 = WebErpDb.Edition("ERPV3DravoZo90");

        private const string BType = "create table BType (BTypeId nvarchar(10), Pid nvarchar(10), BName nvarchar(50), BNumber nvarchar(20), btypeclass int, IsSale int)";

        [Fact]
        public void W1_GetcustomerSelectPagesTheCustomersThatAreTheirOwnParentOrNotForSale()
        {
            TestDb.Run("wb_getcustomerselect", BType,
                "insert into BType values ('1', '1', N'华东商行', 'C001', 2, 1)",
                "insert into BType values ('2', '1', N'华南商行', 'C002', 2, 1)",
                "insert into BType values ('3', '1', N'华北商行', 'C003', 2, 0)",
                "insert into BType values ('4', '4', N'西部总店', 'C004', 1, 1)");

            Assert.Equal(2, V3.GetcustomerSelect("", "", "", "wb_getcustomerselect"));
            DataTable page = V3.GetcustomerSelect("", "", 10, 0, "", "wb_getcustomerselect");
            Assert.Equal(new[] { "C001", "C003" }, new[] { page.Rows[0]["BNumber"].ToString(), page.Rows[1]["BNumber"].ToString() });
            // page is a row offset: offset 1 with one row a page gives the second customer.
            DataTable second = V3.GetcustomerSelect("", "", 1, 1, "", "wb_getcustomerselect");
            Assert.Equal("C003", second.Rows[0]["BNumber"].ToString());
        }

        [Fact]
        public void W2_AddTradeAddsANewTradeName()
        {
            DbHelperSQL db = TestDb.Run("wb_addtrade",
                "create table Y_WLUNameList (WLUNameListIndex int identity(1,1), WLUNameListName nvarchar(50), Isdel int, paixu int)");

            Assert.True(V3.AddTrade("五金", "wb_addtrade"));

            DataTable rows = TestDb.Rows(db, "select WLUNameListName, Isdel from Y_WLUNameList");
            Assert.Single(rows.Rows);
            Assert.Equal("五金", rows.Rows[0]["WLUNameListName"].ToString());
            Assert.Equal("0", rows.Rows[0]["Isdel"].ToString());
        }

        [Fact]
        public void W4_GetTreeTabelRunsTheTreeQueryItIsGiven()
        {
            TestDb.Run("wb_gettreetabel",
                "create table Department (code nvarchar(10), parid nvarchar(10), name nvarchar(20))",
                "insert into Department values ('01', '0', N'总部')",
                "insert into Department values ('0101', '01', N'销售部')");

            DataTable tree = V3.GetTreeTabel("wb_gettreetabel", "select code, name from Department where parid = '01'");

            Assert.Single(tree.Rows);
            Assert.Equal("销售部", tree.Rows[0]["name"].ToString());
        }

        [Fact]
        public void W7_GetExcelCustomerCardListsTheCardsOfTheCustomerInTheDateRange()
        {
            TestDb.Run("wb_getexcelcustomercard",
                "create table Y_BillKind (Y_ID nvarchar(10), Y_CusName nvarchar(50))",
                "create table Y_BillKindBZ (BillNumberID nvarchar(10), BillNumberName nvarchar(50), ShenPi nvarchar(10), BZ nvarchar(10), LZ nvarchar(10), JSZH nvarchar(10), QTZJ nvarchar(10), LXR nvarchar(10), QX nvarchar(10), DH nvarchar(20), DZ nvarchar(50), DZQX nvarchar(10), EMAIL nvarchar(50), NSRSBH nvarchar(20), KHYH nvarchar(20), KHZH nvarchar(20), RQ datetime, AddUser nvarchar(20), YUser nvarchar(20), AddUserID nvarchar(10))",
                "insert into Y_BillKind values ('11', N'华东商行')",
                "insert into Y_BillKindBZ (BillNumberID, BillNumberName, DH, RQ, AddUser, AddUserID) values ('11', N'华东商行', '021-1', '2024-03-05 10:00:00', N'张三', 'U1')",
                "insert into Y_BillKindBZ (BillNumberID, BillNumberName, DH, RQ, AddUser, AddUserID) values ('11', N'华东商行', '021-2', '2024-05-05 10:00:00', N'张三', 'U1')",
                "insert into Y_BillKindBZ (BillNumberID, BillNumberName, DH, RQ, AddUser, AddUserID) values ('12', N'华南商行', '020-1', '2024-03-06 10:00:00', N'李四', 'U2')");

            DataTable cards = V3.GetExcelCustomerCard("2024-03-01", "2024-03-31", "11", "", "wb_getexcelcustomercard");

            Assert.Single(cards.Rows);
            Assert.Equal("021-1", cards.Rows[0]["DH"].ToString());
        }

        [Fact]
        public void W8_PricePrioritySetMoveSwapsTwoPricesInTheOrder()
        {
            DbHelperSQL db = TestDb.Run("wb_priceprioritysetmove",
                "create table Price (pricekey nvarchar(20), Sort int)",
                "insert into Price values ('retail', 2)",
                "insert into Price values ('wholesale', 1)");

            Assert.True(V3.PricePrioritySetMove("retail", "2", "wholesale", "1", "wb_priceprioritysetmove"));

            DataTable rows = TestDb.Rows(db, "select pricekey from Price order by Sort");
            Assert.Equal("retail", rows.Rows[0]["pricekey"].ToString());
            Assert.Equal("wholesale", rows.Rows[1]["pricekey"].ToString());
        }

        [Fact]
        public void W11_ClearPromoEmptiesThePromotionMaps()
        {
            string[] tables = { "ERP_KXRP_GiftVoucher", "ERP_KXRP_Ptype_Map", "ERP_KXRP_Btype_Map", "ERP_KXRP_Stock_Map", "ERP_KXRP_Etype_Map" };
            DbHelperSQL db = TestDb.Run("wb_clearpromo");
            foreach (string table in tables)
            {
                db.ExcueNoQuery("create table " + table + " (BillNumberID nvarchar(20), TypeId nvarchar(20))");
                db.ExcueNoQuery("insert into " + table + " values ('P1', 'T1')");
            }

            Assert.True(V3.ClearPromo("wb_clearpromo"));

            foreach (string table in tables)
            {
                Assert.Equal(0, Convert.ToInt32(db.GetFirstCell("select count(*) from " + table)));
            }
        }

        [Fact]
        public void W12_GetMaxBIllcodeGivesTheLatestCodeOfTheType()
        {
            TestDb.Run("wb_getmaxbillcode",
                "create table BillCodeRec (id int, BillCode nvarchar(30))",
                "insert into BillCodeRec values (1, 'QTCX2024010100001')",
                "insert into BillCodeRec values (2, 'QTCX2024010200001')",
                "insert into BillCodeRec values (3, 'XS2024010300001')");

            DataTable code = V3.GetMaxBIllcode("QTCX", "wb_getmaxbillcode");

            Assert.Equal("QTCX2024010200001", code.Rows[0]["BillCode"].ToString());
        }

        [Fact]
        public void W13_PLTJDataCopiesThePendingChangeIntoTheCustomerAndApprovesIt()
        {
            DbHelperSQL db = TestDb.Run("wb_pltjdata",
                "create table NewDataID (BtypeId nvarchar(10), Pid nvarchar(10), BName nvarchar(50), InfoType nvarchar(10), Bnumber nvarchar(20), Color nvarchar(10), Attn nvarchar(20), Phone nvarchar(20), Tel nvarchar(20), Tel2 nvarchar(20), Address nvarchar(50), sh int, AppState int, appDate nvarchar(20))",
                "create table BType (BtypeId nvarchar(10), BName nvarchar(50), InfoType nvarchar(10), AttN nvarchar(20), packingattn nvarchar(20), Phone nvarchar(20), Tel nvarchar(20), Tel2 nvarchar(20), Address nvarchar(50))",
                "create table a_Btype (BtypeId nvarchar(10), Bnumber nvarchar(20), Pid nvarchar(10), Color nvarchar(10))",
                "insert into NewDataID values ('5', '1', N'华东新店', 'A', 'C005', 'red', N'王五', '139', '021-5', '', N'南京路1号', 0, 0, null)",
                "insert into BType (BtypeId, BName, InfoType, AttN, Phone) values ('5', N'华东店', 'B', N'赵六', '138')");

            Assert.True(V3.PLTJData("5", "wb_pltjdata"));

            DataTable customer = TestDb.Rows(db, "select BName, InfoType, AttN, packingattn, Phone, Address from BType where BtypeId = '5'");
            Assert.Equal("华东新店", customer.Rows[0]["BName"].ToString());
            Assert.Equal("王五", customer.Rows[0]["AttN"].ToString());
            Assert.Equal("王五", customer.Rows[0]["packingattn"].ToString());
            Assert.Equal("南京路1号", customer.Rows[0]["Address"].ToString());
            DataTable change = TestDb.Rows(db, "select sh, AppState from NewDataID where BtypeId = '5'");
            Assert.Equal("1", change.Rows[0]["sh"].ToString());
            Assert.Equal("1", change.Rows[0]["AppState"].ToString());
            Assert.Equal("C005", db.GetFirstCell("select Bnumber from a_Btype where BtypeId = '5' and Pid = '1'"));
        }

        [Fact]
        public void W14_GetAutoCheckInListCountsAndPagesTheServicesBySort()
        {
            TestDb.Run("wb_v3getautocheckinlist",
                "create table bridavik_VIP_Autocheckin_Service (ServerID int, ServerName nvarchar(20), Sort int)",
                "insert into bridavik_VIP_Autocheckin_Service values (1, N'叫醒', 3)",
                "insert into bridavik_VIP_Autocheckin_Service values (2, N'洗衣', 1)",
                "insert into bridavik_VIP_Autocheckin_Service values (3, N'送餐', 2)");
            int count = 0;

            DataTable page = V3.GetAutoCheckInList(1, 2, ref count, "wb_v3getautocheckinlist");

            Assert.Equal(3, count);
            Assert.Equal(new[] { "送餐", "叫醒" }, TestDb.Column(page, "ServerName"));
        }

        [Fact]
        public void W15_SaveHolidayKeepsOneRowPerDateAndType()
        {
            DbHelperSQL db = TestDb.Run("wb_saveholiday",
                "create table Holiday (KaoqinDate nvarchar(10), Type nvarchar(10), CreateDate nvarchar(10))",
                "insert into Holiday values ('2024-10-01', '1', '2024-09-01')");

            V3.SaveHoliday("2024-10-01", "1", "wb_saveholiday");

            DataTable rows = TestDb.Rows(db, "select CreateDate from Holiday where KaoqinDate = '2024-10-01' and Type = '1'");
            Assert.Single(rows.Rows);
            Assert.Equal(DateTime.Now.ToString("yyyy-MM-dd"), rows.Rows[0]["CreateDate"].ToString());
        }

        [Fact]
        public void W17_AddImgTypeAddsTheTypeWithTheNextCode()
        {
            DbHelperSQL db = TestDb.Run("wb_addimgtype",
                "create table picture_type (cusercode nvarchar(10), cusername nvarchar(20), isstop int)",
                "insert into picture_type values ('RIG03', N'门头', 0)",
                "insert into picture_type values ('RIG08', N'货架', 0)");

            Assert.True(V3.AddImgType("陈列", "wb_addimgtype"));
            Assert.True(V3.AddImgType("堆头", "wb_addimgtype"));

            Assert.Equal("陈列", db.GetFirstCell("select cusername from picture_type where cusercode = 'RIG09'"));
            Assert.Equal("堆头", db.GetFirstCell("select cusername from picture_type where cusercode = 'RIG10'"));
        }

        [Fact]
        public void W18_DeleteCommoditiesPhotoesDeletesThePictureAndClearsTheOneLeft()
        {
            DbHelperSQL db = TestDb.Run("wb_deletecommoditiesphotoes",
                "create table tPType_Picture (PTypeID nvarchar(10), PicOrder nvarchar(2), PicAddress nvarchar(50), OriginalUrl nvarchar(50))",
                "insert into tPType_Picture values ('P1', '1', 'a.jpg', 'a0.jpg')",
                "insert into tPType_Picture values ('P1', '2', 'b.jpg', '')",
                "insert into tPType_Picture values ('P2', '1', 'c.jpg', '')");

            Assert.Equal(1, V3.DeleteCommoditiesPhotoes("P1", "2", "wb_deletecommoditiesphotoes"));

            DataTable rows = TestDb.Rows(db, "select PTypeID, PicOrder, PicAddress from tPType_Picture order by PTypeID");
            Assert.Equal(2, rows.Rows.Count);
            Assert.Equal(new[] { "P1", "1", "" }, new[] { rows.Rows[0]["PTypeID"].ToString(), rows.Rows[0]["PicOrder"].ToString(), rows.Rows[0]["PicAddress"].ToString() });
            Assert.Equal("c.jpg", rows.Rows[1]["PicAddress"].ToString());
        }

        [Fact]
        public void W20_GetTijiaoGivesTheStateOfTheLatestRegistration()
        {
            TestDb.Run("wb_gettijiao",
                "create table RegisterSoftware (RegState nvarchar(2), RegisterId int)",
                "insert into RegisterSoftware values ('1', 1)",
                "insert into RegisterSoftware values ('3', 2)");

            Assert.Equal("3", V3.GetTijiao("wb_gettijiao"));
        }

        [Fact]
        public void W21_DealerIsStopStopsTheDealersLogin()
        {
            DbHelperSQL db = TestDb.Run("wb_dealerisstop",
                "create table T_ERPV3DravoZo90User (select_login_name nvarchar(20), select_login int, select_login_stop int)",
                "insert into T_ERPV3DravoZo90User values ('7', 1, 1)",
                "insert into T_ERPV3DravoZo90User values ('8', 1, 1)");

            Assert.Equal(1, V3.DealerIsStop("7", "0", "wb_dealerisstop"));

            Assert.Equal(0, Convert.ToInt32(db.GetFirstCell("select select_login_stop from T_ERPV3DravoZo90User where select_login_name = '7'")));
            Assert.Equal(1, Convert.ToInt32(db.GetFirstCell("select select_login_stop from T_ERPV3DravoZo90User where select_login_name = '8'")));
        }

        [Fact]
        public void W22_CopyBasicRightsGivesTheUserTheRightsOfTheOther()
        {
            DbHelperSQL db = TestDb.Run("wb_copybasicrights",
                "create table dmbuserauthority (logpeopleid nvarchar(10), approver nvarchar(10), updatedate nvarchar(20), actiondate nvarchar(20), code nvarchar(10), itemname nvarchar(20), userid nvarchar(10))",
                "insert into dmbuserauthority values ('U1', 'U1', '', '', 'A01', N'销售单', 'U1')",
                "insert into dmbuserauthority values ('U1', 'U1', '', '', 'A02', N'退货单', 'U1')");

            Assert.Equal(2, V3.CopyBasicRights("U2", "U1", "wb_copybasicrights"));

            DataTable rows = TestDb.Rows(db, "select code, logpeopleid, updatedate from dmbuserauthority where userid = 'U2' order by code");
            Assert.Equal(2, rows.Rows.Count);
            Assert.Equal("A01", rows.Rows[0]["code"].ToString());
            Assert.Equal("U2", rows.Rows[0]["logpeopleid"].ToString());
            Assert.Equal(14, rows.Rows[0]["updatedate"].ToString().Length);
        }

        [Fact]
        public void W24_NewNoticeSavesTheNotice()
        {
            DbHelperSQL db = TestDb.Run("wb_newnotice",
                "create table dmnoticesdealer (noticeid nvarchar(10), logpeopleid nvarchar(10), createtime nvarchar(20), begindate nvarchar(20), enddate nvarchar(20), title nvarchar(50), content nvarchar(200), imageBytes nvarchar(50), updatedate nvarchar(20))");

            Assert.Equal(1, V3.NewNotice("N1", "国庆放假", "2024-10-01", "2024-10-07", "2024-09-20", "十月一日至七日放假", "U1", "", "wb_newnotice"));

            DataTable rows = TestDb.Rows(db, "select title, begindate, logpeopleid from dmnoticesdealer where noticeid = 'N1'");
            Assert.Equal("国庆放假", rows.Rows[0]["title"].ToString());
            Assert.Equal("2024-10-01", rows.Rows[0]["begindate"].ToString());
            Assert.Equal("U1", rows.Rows[0]["logpeopleid"].ToString());
            // A title with an apostrophe is stored as typed.
            Assert.Equal(1, V3.NewNotice("N2", "O'Neil 的通知", "2024-10-01", "2024-10-07", "2024-09-20", "放假", "U1", "", "wb_newnotice"));
            Assert.Equal("O'Neil 的通知", TestDb.Rows(db, "select title from dmnoticesdealer where noticeid = 'N2'").Rows[0][0].ToString());
        }

        [Fact]
        public void W25_UpdateTagsAddsATagWithUpdAndRenamesItOtherwise()
        {
            DbHelperSQL db = TestDb.Run("wb_updatetags",
                "create table UserClass (UserClassID nvarchar(10), ClassName nvarchar(20), Comment nvarchar(50), SeatID nvarchar(2))");

            Assert.Equal(1, V3.UpdateTags("upd", "7", "VIP", "常客", "wb_updatetags"));
            Assert.Equal(1, V3.UpdateTags("edit", "7", "金卡", "常客", "wb_updatetags"));

            DataTable rows = TestDb.Rows(db, "select ClassName, SeatID from UserClass where UserClassID = '7'");
            Assert.Single(rows.Rows);
            Assert.Equal("金卡", rows.Rows[0]["ClassName"].ToString());
            Assert.Equal("2", rows.Rows[0]["SeatID"].ToString());
        }

        [Fact]
        public void W26_TabSetMoveSwapsTwoFields()
        {
            DbHelperSQL db = TestDb.Run("wb_tabsetmove",
                "create table Customfield (FDataName nvarchar(20), FDataSort nvarchar(5))",
                "insert into Customfield values ('Phone', '5')",
                "insert into Customfield values ('Address', '4')");

            Assert.True(V3.TabSetMove("Phone", "5", "Address", "4", "wb_tabsetmove"));

            Assert.Equal("4", db.GetFirstCell("select FDataSort from Customfield where FDataName = 'Phone'"));
            Assert.Equal("5", db.GetFirstCell("select FDataSort from Customfield where FDataName = 'Address'"));
        }

        // The customer change and sign-in lists and the account rights (GetModifyCustomerList,
        // GetBackcustomerSelect, GetBtypeSignList, GetBelratorUserRight)
        [Fact]
        public void GetModifyCustomerListListsTheUploadedCustomersBesideTheChanges()
        {
            TestDb.Run("wb31_modifycustomer",
                "create table NewDataID (BtypeId int, Pid int, BName nvarchar(20), Color nvarchar(10), InfoType nvarchar(10), Dcc nvarchar(10), Bnumber nvarchar(10), Attn nvarchar(10), Phone nvarchar(20), Tel nvarchar(20), oldPid int, OldZt nvarchar(2), zt nvarchar(2), sh int, indate datetime, ModifyDate datetime, ModifyInfo nvarchar(20), Tel2 nvarchar(20), Zip nvarchar(10), Mail nvarchar(20), StateId nvarchar(10), city nvarchar(10), LineName nvarchar(10), Address nvarchar(20), tejia nvarchar(10), kzt nvarchar(10), castatus nvarchar(10), AppState int, NewGUID nvarchar(40), LastUpdate datetime, LoginID nvarchar(10), customerId nvarchar(10))",
                "insert into NewDataID (BtypeId, Pid, BName, zt, sh, indate, AppState, NewGUID) values (7, 1, N'新客户', '0', 0, '2024-05-06', 0, '')");

            DataTable dt = V3.GetModifyCustomerList("", "", "", "", "", "", "", "wb31_modifycustomer");

            Assert.Equal(new[] { "新客户" }, TestDb.Column(dt, "BName"));
            Assert.Equal("待审核", dt.Rows[0]["shtg"].ToString());
        }

        [Fact]
        public void GetBackcustomerSelectCountsTheTopLevelForAnEmptyParent()
        {
            TestDb.Run("wb31_backcustomer",
                "create table t_BackCustomer (id int, parid nvarchar(10), SortNum int)",
                "insert into t_BackCustomer values (1, '0', 1)",
                "insert into t_BackCustomer values (2, '0', 2)",
                "insert into t_BackCustomer values (3, '1', 3)");

            Assert.Equal(2, V3.GetBackcustomerSelect(15, 0, "", "wb31_backcustomer").Rows.Count);
            Assert.Equal(2, V3.GetBackcustomerSelect("", "wb31_backcustomer"));
        }

        [Fact]
        public void GetBtypeSignListTakesTheEndDayAndTimesTheVisitsAndTheWayBetween()
        {
            TestDb.Run("wb31_signlist",
                "create table SH_Signin (id int, Accuracy int, BTypeID int, SuspectName nvarchar(20), ContactTel nvarchar(20), ContactName nvarchar(20), ContactID int, InOutType int, DeptID int, ETypeID int, Address nvarchar(20), SignDate datetime, SignerID int, SignAddress nvarchar(20), RetrackTime datetime)",
                "create table t_Organization (ID int, FullName nvarchar(20))",
                "create table t_CustomerAddr (ContactID int, Addr nvarchar(20))",
                "create table t_Position (ID int, FullName nvarchar(20))",
                "create table t_Personnel_Position (PersonnelID int, PositionID int, IsLeader int)",
                "insert into SH_Signin values (1, 10, 11, N'甲店', '', N'王', 0, 1, 0, 5, '', '2024-05-06 09:00:00', 5, '', '2024-05-06 09:45:00')",
                "insert into SH_Signin values (2, 10, 12, N'乙店', '', N'李', 0, 1, 0, 5, '', '2024-05-06 10:15:00', 5, '', null)",
                "insert into SH_Signin values (3, 10, 11, N'丙店', '', N'赵', 0, 1, 0, 5, '', '2024-05-07 08:00:00', 5, '', null)");
            int count = 0;

            DataTable dt = V3.GetBtypeSignList("", "", "", "2024-05-06", "2024-05-06", 0, 10, ref count, "wb31_signlist", "", "");

            Assert.Equal(2, count);
            Assert.Equal(new[] { "1", "2" }, TestDb.Column(dt, "id"));
            Assert.Equal(new[] { "45.00", "30.00" }, TestDb.Column(dt, "SignTime"));
        }

        [Fact]
        public void GetBelratorUserRightNamesTheCreatorOfTheAccountRights()
        {
            TestDb.Run("wb31_userright",
                "create table CashClass (SID int, Description nvarchar(20))",
                "create table bqx (BTypeID int, XuserID nvarchar(10), XUnitID int, BillDate datetime, CancelFlag int, CreateUser nvarchar(10), auditor nvarchar(10))",
                "create table UserUnit (SID int, UnitName nvarchar(20))",
                "create table EUser (SID nvarchar(10), XuserID nvarchar(10), UserName nvarchar(20), Description nvarchar(20))",
                "create table SYSU_USEROG (SY_U_UID int, U_Name nvarchar(20))",
                "create table SYS_USERS (USERID nvarchar(10), USERNAME nvarchar(20))",
                "insert into bqx values (9, 'u1', 0, '2024-05-06', 0, 'boss', 'boss')",
                "insert into SYS_USERS values ('u1', N'小王')",
                "insert into SYS_USERS values ('boss', N'老板')");

            int count = 0;
            DataTable dt = V3.GetBelratorUserRight(0, 10, ref count, "u1", "wb31_userright");

            Assert.Equal("老板", dt.Rows[0]["CreateUserDescription"].ToString());
            Assert.Equal("小王", dt.Rows[0]["XiuGaiUserDescription"].ToString());
        }
    }

    [Collection("Database")]
    public class WebErpA8LorlaniaJobs
    {
        private static readonly BaseWEBEditionName A8 = WebErpDb.Edition("ERPA8Lorlania");

        [Fact]
        public void W3_GetCusByLodeNumbersTheUnsortedRouteAndListsIt()
        {
            DbHelperSQL db = TestDb.Run("wb_getcusbylode",
                "create table BTH_EmployeeRefCUS (EtypeID nvarchar(10), CustomerID nvarchar(10), Sort nvarchar(5))",
                "insert into BTH_EmployeeRefCUS values ('E01', 'C1', null)",
                "insert into BTH_EmployeeRefCUS values ('E01', 'C2', null)",
                "insert into BTH_EmployeeRefCUS values ('E02', 'C9', null)");

            DataTable route = A8.GetCusByLode("E01", "wb_getcusbylode");

            Assert.Equal(2, route.Rows.Count);
            Assert.Equal(new[] { "C1", "1" }, new[] { route.Rows[0]["CustomerID"].ToString(), route.Rows[0]["Sort"].ToString() });
            Assert.Equal(new[] { "C2", "2" }, new[] { route.Rows[1]["CustomerID"].ToString(), route.Rows[1]["Sort"].ToString() });
            Assert.Equal(DBNull.Value, db.GetFirstCell("select Sort from BTH_EmployeeRefCUS where EtypeID = 'E02'"));
        }

        [Fact]
        public void W5_AddPtypeGroupAddsAGroupThatEditCheckPtypeCodeFindsForOtherRows()
        {
            TestDb.Run("wb_addptypegroup",
                "create table t_BelratorCommodityMeasureTypeGroup (tid int identity(1,1), PtypeCode nvarchar(10), PtypeName nvarchar(20), PrimaryFlag nvarchar(2), Comment nvarchar(50), TraceTime nvarchar(30))");

            Assert.True(A8.AddPtypeGroup("G01", "饮料", "", "wb_addptypegroup"));

            Assert.True(A8.EditCheckPtypeCode("9", "G01", "饮料", "wb_addptypegroup"));
            Assert.False(A8.EditCheckPtypeCode("1", "G01", "饮料", "wb_addptypegroup"));
        }

        [Fact]
        public void W6_UpdatePtypeAlarmSetValueSetsBothValuesWithB()
        {
            DbHelperSQL db = TestDb.Run("wb_updateptypealarmsetvalue",
                "create table Cuspalarmset (btypeid nvarchar(10), billnumberid nvarchar(10), fieldvalue nvarchar(10), fieldvalue2 nvarchar(10))",
                "insert into Cuspalarmset values ('B1', 'N1', '1', '9')",
                "insert into Cuspalarmset values ('B1', 'N2', '1', '9')");

            Assert.Equal(1, A8.UpdatePtypeAlarmSetValue("B1", "5", "50", "B", "N1", "wb_updateptypealarmsetvalue"));

            DataTable rows = TestDb.Rows(db, "select billnumberid, fieldvalue, fieldvalue2 from Cuspalarmset order by billnumberid");
            Assert.Equal(new[] { "5", "50" }, new[] { rows.Rows[0]["fieldvalue"].ToString(), rows.Rows[0]["fieldvalue2"].ToString() });
            Assert.Equal(new[] { "1", "9" }, new[] { rows.Rows[1]["fieldvalue"].ToString(), rows.Rows[1]["fieldvalue2"].ToString() });
        }

        [Fact]
        public void W9_IsCheckReportMarksTheReportChecked()
        {
            DbHelperSQL db = TestDb.Run("wb_ischeckreport",
                "create table h_p_Udem (UDEID nvarchar(10), shr nvarchar(2))",
                "insert into h_p_Udem values ('R1', N'假')");

            Assert.True(A8.IsCheckReport("R1", "wb_ischeckreport"));
            Assert.False(A8.IsCheckReport("R2", "wb_ischeckreport"));

            Assert.Equal("真", db.GetFirstCell("select shr from h_p_Udem where UDEID = 'R1'"));
        }

        [Fact]
        public void W10_BoolHttpBillBtypeTellsWhetherTheWebOrderHasACustomer()
        {
            TestDb.Run("wb_boolhttpbillbtype",
                "create table httpbill (cbillnumberid nvarchar(10), cbtypeid int)",
                "insert into httpbill values ('H1', 12)",
                "insert into httpbill values ('H2', 0)");

            Assert.True(A8.BoolHttpBillBtype("H1", "wb_boolhttpbillbtype"));
            Assert.False(A8.BoolHttpBillBtype("H2", "wb_boolhttpbillbtype"));
            Assert.False(A8.BoolHttpBillBtype("H3", "wb_boolhttpbillbtype"));
        }

        [Fact]
        public void W14_GetAutoCheckInListCountsAndPagesTheCheckInItems()
        {
            TestDb.Run("wb_getautocheckinlist",
                "create table ITEM (ITEMID int, ITEMTYPEID int, ITEMNAME nvarchar(20))",
                "insert into ITEM values (3, 400, N'晚班')",
                "insert into ITEM values (1, 400, N'早班')",
                "insert into ITEM values (2, 400, N'中班')",
                "insert into ITEM values (4, 100, N'商品')");
            int count = 0;

            DataTable page = A8.GetAutoCheckInList(1, 2, ref count, "wb_getautocheckinlist");

            Assert.Equal(3, count);
            Assert.Equal(new[] { "中班", "晚班" }, new[] { page.Rows[0]["ITEMNAME"].ToString(), page.Rows[1]["ITEMNAME"].ToString() });
        }

        [Fact]
        public void W23_AddFastSetRightsGroupGivesTheSqlThatSetsTheUsersLimit()
        {
            DbHelperSQL db = TestDb.Run("wb_addfastsetrightsgroup",
                "create table sLimitTable (loginid nvarchar(10), limitType nvarchar(10), limitname nvarchar(20))",
                "insert into sLimitTable values ('U1', 'SPrice', '')",
                "insert into sLimitTable values ('U1', 'Stock', '')",
                "insert into sLimitTable values ('U2', 'Stock', '')");

            string sql = WebErpDb.Edition("ERPV3DravoZo90").AddFastSetRightsGroup("U1", "Stock", "仓管");

            Assert.Equal(1, db.ExcueNoQuery(sql));
            Assert.Equal("仓管", db.GetFirstCell("select limitname from sLimitTable where loginid = 'U1' and limitType = 'Stock'"));
            Assert.Equal("", db.GetFirstCell("select limitname from sLimitTable where loginid = 'U2'"));
        }

        [Fact]
        public void W16_GetCallPlanningListCountsAndPagesTheEmployeesPlans()
        {
            TestDb.Run("wb_getcallplanninglist",
                "create table LAN_CUSTOMERPLANNING (BillID nvarchar(10), Date nvarchar(10), TotCoun int, BaiCoun int, Sort int, EtypeID nvarchar(10))",
                "insert into LAN_CUSTOMERPLANNING values ('P1', '2024-03-01', 5, 3, 1, 'E01')",
                "insert into LAN_CUSTOMERPLANNING values ('P2', '2024-03-02', 4, 4, 2, 'E01')",
                "insert into LAN_CUSTOMERPLANNING values ('P3', '2024-03-02', 6, 0, 3, 'E02')");
            int count = 0;

            DataTable plans = A8.GetCallPlanningList(0, 10, ref count, "E01", "", "", "wb_getcallplanninglist");

            Assert.Equal(2, count);
            Assert.Equal(2, plans.Rows.Count);
            Assert.Equal("P2", plans.Rows[0]["billid"].ToString());
            // The 'TotCoun/BaiCoun' column, fourth of the page (the stand-in keeps no name with a '/').
            Assert.Equal("5/3", plans.Rows[1][3].ToString());
        }

        [Fact]
        public void W19_NewOrUpdateUserRegistersTheWebUser()
        {
            DbHelperSQL db = TestDb.Run("wb_neworupdateuser",
                "create table web_user (LoginID nvarchar(10), UserID nvarchar(20), UserName nvarchar(20), Accounts nvarchar(20), Groups nvarchar(20), PassWord nvarchar(20), WebSub nvarchar(20), LoginName nvarchar(20), GroupsEft nvarchar(20), RegTime nvarchar(20), Comment nvarchar(50), PTState nvarchar(2))",
                "create table sys_loginper (LoginID nvarchar(20), CType nvarchar(2))",
                "create table sys_isper (LoginID nvarchar(20), CType nvarchar(20), CTime nvarchar(20))");

            Assert.Equal(3, A8.NewOrUpdateUser("注册", 1, "zhang", "张三", "pw", "A01,G01", "1", "", "wb_neworupdateuser"));

            DataTable user = TestDb.Rows(db, "select UserID, UserName, Accounts, Groups, PTState from web_user");
            Assert.Equal(new[] { "zhang", "张三", "A01", "G01", "0" }, new[] { user.Rows[0]["UserID"].ToString(), user.Rows[0]["UserName"].ToString(), user.Rows[0]["Accounts"].ToString(), user.Rows[0]["Groups"].ToString(), user.Rows[0]["PTState"].ToString() });
            Assert.Equal("0", db.GetFirstCell("select CType from sys_loginper where LoginID = 'zhang'"));
        }

        [Fact]
        public void W27_GetCrossTableTurnsTheTypesIntoColumns()
        {
            DataTable punches = new DataTable();
            punches.Columns.Add("员工编号");
            punches.Columns.Add("姓名");
            punches.Columns.Add("类型");
            punches.Rows.Add("E01", "上班", "08:55");
            punches.Rows.Add("E01", "下班", "18:02");
            punches.Rows.Add("E02", "上班", "09:10");

            DataTable cross = A8.GetCrossTable(punches, "员工编号", "姓名", "类型");

            Assert.Equal(2, cross.Rows.Count);
            Assert.Equal("18:02", cross.Rows[0]["下班"].ToString());
            Assert.Equal("", cross.Rows[1]["下班"].ToString());
        }
    }

    /// <summary>
    /// The rules and branches the jobs above rest on, and the joining of the family's classes.
    /// </summary>
    [Collection("Database")]
    public class WebErpEditionRules
    {
        [Fact]
        public void EveryClassOfTheFamilyIsCreatedByItsOwnName()
        {
            string[] names = { "ERPV3DravoZo90", "ERPV3DravoZo91", "ERPV3DravoZo92", "ERPV3DravoZo93", "ERPV3DravoZo94", "ERPV3DravoZo95", "ERPV3DravoZo96", "ERPV3DravoZo97", "ERPV3DravoZo98", "ERPV3DravoZo981",
                "ERPA8Lorlania", "ERPA8Top91", "ERPA8Top92", "ERPA8Top94", "ERPA8Top95", "ERPA8Top96", "ERPA8Top97", "ERPA8Top98", "ERPA8Top981" };
            foreach (string name in names)
            {
                Assert.Equal("DBUtility.WEBEditionName." + name, WebErpDb.Edition(name).GetType().FullName);
            }
        }

        [Fact]
        public void GetcustomerSelectByNameReplacesTheParentFilter()
        {
            TestDb.Run("wb_getcustomerselect_name",
                "create table BType (BTypeId nvarchar(10), Pid nvarchar(10), BName nvarchar(50), BNumber nvarchar(20), btypeclass int, IsSale int)",
                "insert into BType values ('1', '1', N'华东商行', 'C001', 2, 1)",
                "insert into BType values ('2', '9', N'华东二店', 'C002', 2, 0)",
                "insert into BType values ('3', '9', N'华南商行', 'C003', 2, 0)");
            BaseWEBEditionName v3 = WebErpDb.Edition("ERPV3DravoZo90");

            Assert.Equal(2, v3.GetcustomerSelect("", "", "9", "wb_getcustomerselect_name"));
            Assert.Equal(2, v3.GetcustomerSelect("1", "华东", "9", "wb_getcustomerselect_name"));
            Assert.Equal(1, v3.GetcustomerSelect("2", "C003", "9", "wb_getcustomerselect_name"));
        }

        [Fact]
        public void AddTradeRestoresADeletedTradeAndRefusesAnActiveOne()
        {
            DbHelperSQL db = TestDb.Run("wb_addtrade_again",
                "create table Y_WLUNameList (WLUNameListIndex int, WLUNameListName nvarchar(50), Isdel int, paixu int)",
                "insert into Y_WLUNameList values (1, N'五金', 1, 0)",
                "insert into Y_WLUNameList values (2, N'建材', 0, 0)");
            BaseWEBEditionName v3 = WebErpDb.Edition("ERPV3DravoZo90");

            Assert.True(v3.AddTrade("五金", "wb_addtrade_again"));
            Assert.False(v3.AddTrade("建材", "wb_addtrade_again"));

            Assert.Equal(0, Convert.ToInt32(db.GetFirstCell("select Isdel from Y_WLUNameList where WLUNameListIndex = 1")));
            Assert.Equal(2, Convert.ToInt32(db.GetFirstCell("select count(*) from Y_WLUNameList")));
        }

        [Fact]
        public void UpdatePtypeAlarmSetValueWithNSetsOnlyTheFirstValue()
        {
            DbHelperSQL db = TestDb.Run("wb_updateptypealarmsetvalue_n",
                "create table Cuspalarmset (btypeid nvarchar(10), billnumberid nvarchar(10), fieldvalue nvarchar(10), fieldvalue2 nvarchar(10))",
                "insert into Cuspalarmset values ('B1', 'N1', '1', '9')");

            Assert.Equal(1, WebErpDb.Edition("ERPA8Lorlania").UpdatePtypeAlarmSetValue("B1", "5", "50", "N", "N1", "wb_updateptypealarmsetvalue_n"));

            DataTable rows = TestDb.Rows(db, "select fieldvalue, fieldvalue2 from Cuspalarmset");
            Assert.Equal(new[] { "5", "9" }, new[] { rows.Rows[0]["fieldvalue"].ToString(), rows.Rows[0]["fieldvalue2"].ToString() });
        }

        [Fact]
        public void TabSetMoveWithAValueMissingWritesNothing()
        {
            DbHelperSQL db = TestDb.Run("wb_tabsetmove_empty",
                "create table Customfield (FDataName nvarchar(20), FDataSort nvarchar(5))",
                "insert into Customfield values ('Phone', '5')");

            Assert.False(WebErpDb.Edition("ERPV3DravoZo90").TabSetMove("Phone", "5", "", "4", "wb_tabsetmove_empty"));

            Assert.Equal("5", db.GetFirstCell("select FDataSort from Customfield where FDataName = 'Phone'"));
        }

        [Fact]
        public void TheSubclassEditionsRunTheQueriesOfTheirRoot()
        {
            DbHelperSQL db = TestDb.Run("wb_subclass",
                "create table h_p_Udem (UDEID nvarchar(10), shr nvarchar(2))",
                "insert into h_p_Udem values ('R1', N'假')",
                "create table Holiday (KaoqinDate nvarchar(10), Type nvarchar(10), CreateDate nvarchar(10))");

            Assert.True(WebErpDb.Edition("ERPA8Top98").IsCheckReport("R1", "wb_subclass"));
            WebErpDb.Edition("ERPV3DravoZo981").SaveHoliday("2024-05-01", "2", "wb_subclass");

            Assert.Equal("真", db.GetFirstCell("select shr from h_p_Udem where UDEID = 'R1'"));
            Assert.Equal(1, Convert.ToInt32(db.GetFirstCell("select count(*) from Holiday where KaoqinDate = '2024-05-01'")));
        }
    }

    /// <summary>
    /// ERPA8Lorlania: the counts and pages of the sign-in, route, user-right, call-planning and
    /// customer lists, and the code of a new image type.
    /// </summary>
    [Collection("Database")]
    public class WebErpA8LorlaniaListAndCountFaults
    {
        private static readonly BaseWEBEditionName A8 = WebErpDb.Edition("ERPA8Lorlania");

        [Fact]
        public void GetBtypeSignListCountsTheSignInsNotTheCountRowAndTakesTheLoginsOwnEmployeeId()
        {
            TestDb.Run("wl5_btypesignlist",
                "create table Sys_ObjectAll (ObjectName nvarchar(30), ObjectId nvarchar(10), succ nvarchar(10))",
                "insert into Sys_ObjectAll values ('OrganizationInfo', 'E01', 'E09')",
                "create table Plugin_Location_Records (Id int, creator nvarchar(10), EmployeeID nvarchar(10), BusinessUnitID nvarchar(10), BusinessUnitName nvarchar(20), LocatiTime datetime, CreationTime datetime, Address nvarchar(20), Remark nvarchar(20), Abstract nvarchar(20), Accuracy int)",
                "create table Sys_Customer (id nvarchar(10), customer_name nvarchar(20), ShortCode nvarchar(10))",
                "create table Sys_Employee (EmployeeID nvarchar(10), EmployeeName nvarchar(20))",
                "create table Plugin_Location_Records01 (BusinessUnitID nvarchar(10), InBusinessTime datetime, OutBusinessTime datetime, customer_name nvarchar(20), ShortCode nvarchar(10))",
                "insert into Plugin_Location_Records values (1, 'E01', 'E01', 'C1', N'甲店', null, '2024-03-01 09:00:00', '', '', '', 10)",
                "insert into Plugin_Location_Records values (2, 'E01', 'E01', 'C2', N'乙店', null, '2024-03-01 10:00:00', '', '', '', 10)",
                "insert into Plugin_Location_Records values (3, 'E02', 'E02', 'C1', N'甲店', null, '2024-03-02 09:00:00', '', '', '', 10)");
            int count = 0;

            DataTable page = A8.GetBtypeSignList("", "", "", "", "", 0, 10, ref count, "wl5_btypesignlist", "", "");

            Assert.Equal(3, count);
            Assert.Equal(3, page.Rows.Count);

            // With the login's own employee id, only that employee's sign-ins are listed.
            page = A8.GetBtypeSignList("E01", "E01", "", "", "", 0, 10, ref count, "wl5_btypesignlist", "", "");

            Assert.Equal(2, count);
            Assert.Equal(2, page.Rows.Count);
        }

        [Fact]
        public void GetTableBtypeLodeGivesAPageOfPagesizeRows()
        {
            TestDb.Run("wl5_tablebtypelode",
                "create table btypeLoed ([guid] nvarchar(10), loedname nvarchar(20), sort int, dr int)",
                "insert into btypeLoed values ('L1', N'一列', 1, 0)",
                "insert into btypeLoed values ('L2', N'二列', 2, 0)",
                "insert into btypeLoed values ('L3', N'三列', 3, 0)");
            int count = 0;

            DataTable page = A8.GetTableBtypeLode(0, 2, ref count, "wl5_tablebtypelode");

            Assert.Equal(3, count);
            Assert.Equal(new[] { "L1", "L2" }, TestDb.Column(page, "guid"));
        }

        [Fact]
        public void GetBelratorUserRightCountsTheUsersColumns()
        {
            TestDb.Run("wl5_belratoruserright",
                "create table btypeLoed ([guid] nvarchar(10), loedname nvarchar(20), bTypeSortids nvarchar(10), stuffqueryID nvarchar(10), sort int, dr int)",
                "create table bTypeLoedLine (billid nvarchar(10), empid nvarchar(10), dr int)",
                "create table employee ([guid] nvarchar(10), loginid nvarchar(10), perguid nvarchar(10), dr int)",
                "create table person ([guid] nvarchar(10))",
                "insert into btypeLoed values ('L1', N'一列', '', '', 1, 0)",
                "insert into btypeLoed values ('L2', N'二列', '', '', 2, 0)",
                "insert into btypeLoed values ('L3', N'三列', '', '', 3, 0)",
                "insert into bTypeLoedLine values ('L1', 'G1', 0)",
                "insert into bTypeLoedLine values ('L2', 'G1', 0)",
                "insert into bTypeLoedLine values ('L3', 'G2', 0)",
                "insert into employee values ('G1', 'u1', 'P1', 0)",
                "insert into employee values ('G2', 'u2', 'P2', 0)",
                "insert into person values ('P1')",
                "insert into person values ('P2')");
            int count = 0;

            DataTable page = A8.GetBelratorUserRight(0, 10, ref count, "u1", "wl5_belratoruserright");

            Assert.Equal(2, count);
            Assert.Equal(2, page.Rows.Count);
        }

        [Fact]
        public void GetCallPlanningDetailListListsOnlyTheLoginsPlans()
        {
            TestDb.Run("wl5_callplanningdetail",
                "create table LAN_CUSTOMERPLANNING (BillID nvarchar(10), Date nvarchar(10), TotCoun int, BaiCoun int, Sort int, EtypeID nvarchar(10))",
                "create table LAN_CUSTOMERPLANNINGLine (parentid nvarchar(10), Fromid nvarchar(10), EtypeID nvarchar(10))",
                "create table BTH_EmployeeRefInfo (EtypeID nvarchar(10), EmpName nvarchar(20), Deptid nvarchar(10))",
                "insert into LAN_CUSTOMERPLANNING values ('P1', '2024-03-01', 5, 3, 1, 'E01')",
                "insert into LAN_CUSTOMERPLANNING values ('P2', '2024-03-01', 4, 4, 2, 'E02')",
                "insert into BTH_EmployeeRefInfo values ('E01', N'张三', 'D1')",
                "insert into BTH_EmployeeRefInfo values ('E02', N'李四', 'D1')");
            int count = 0;

            DataTable list = A8.GetCallPlanningDetailList(0, 10, ref count, "E01", "2024-03-01", "wl5_callplanningdetail");

            Assert.Equal(1, count);
            Assert.Single(list.Rows);
        }

        [Fact]
        public void GetSimpleCustomeresListsEachCustomerGiven()
        {
            TestDb.Run("wl5_simplecustomeres",
                "create table DM_CarScheduleC_B (LodeId nvarchar(10), CustCode nvarchar(10), CustName nvarchar(20), Quantity int, Barcodes nvarchar(10), Remarks nvarchar(20))",
                "create table DM_CustList (CL_CusCode nvarchar(10), D16 nvarchar(10), D18 nvarchar(10))",
                "insert into DM_CarScheduleC_B values ('S1', 'C1', N'甲店', 1, '1', '')",
                "insert into DM_CarScheduleC_B values ('S1', 'C2', N'乙店', 2, '2', '')",
                "insert into DM_CarScheduleC_B values ('S1', 'C3', N'丙店', 3, '3', '')",
                "insert into DM_CustList values ('C1', '', '')",
                "insert into DM_CustList values ('C2', '', '')",
                "insert into DM_CustList values ('C3', '', '')");

            DataTable customers = A8.GetSimpleCustomeres("C1,null;C3,null", "wl5_simplecustomeres");

            Assert.Equal(new[] { "C1", "C3" }, TestDb.Column(customers, "CustCode"));
        }

        [Fact]
        public void AddImgTypeAddsTheCodeAfterTheHighest()
        {
            DbHelperSQL db = TestDb.Run("wl5_addimgtype",
                "create table uftImagetype (TypeID nvarchar(10), typename nvarchar(20), typeusercode nvarchar(10), bortype int, bstop int, endFileName nvarchar(20))",
                "insert into uftImagetype values ('imt001', N'门头', 'imt001', 1, 0, '')",
                "insert into uftImagetype values ('imt004', N'货架', 'imt004', 1, 0, '')");

            Assert.True(A8.AddImgType("陈列", "wl5_addimgtype"));

            Assert.Equal("陈列", db.GetFirstCell("select typename from uftImagetype where TypeID = 'imt005'"));
        }
    }

    /// <summary>
    /// ERPA8Lorlania's employee import, limit groups, user rights, holidays, promotions and login
    /// data: the jobs that failed or wrote the wrong rows.
    /// </summary>
    [Collection("Database")]
    public class WebErpA8LorlaniaPromotionAndRightsFaults
    {
        private static readonly BaseWEBEditionName A8 = WebErpDb.Edition("ERPA8Lorlania");
        private static readonly ERPA8Lorlania Lorlania = (ERPA8Lorlania)A8;

        [Fact]
        public void PLImportEmploeeUpdatesEachChosenItemAndNamesTheOnesWithChildren()
        {
            DbHelperSQL db = TestDb.Run("wl_plimportemploee",
                "create table Item (Ptypeid nvarchar(10), EtypeID nvarchar(10), PType nvarchar(5), ParentId3 int, WriterName nvarchar(20), BarCode nvarchar(20), BarCodeDif nvarchar(20), Comment nvarchar(30), PrintDate nvarchar(20), Int13 nvarchar(30))",
                "insert into Item values ('7', 'E1', '1', 0, N'甲', '', 'X7', '', '', '')",
                "insert into Item values ('8', 'E2', '1', 0, N'乙', '', 'X8', '', '', '')",
                "insert into Item values ('9', 'E9', '2', 7, N'丙', '', 'X9', '', '', '')");
            string fullName = "";

            Assert.Equal(2, A8.PLImportEmploee("wl_plimportemploee", ref fullName, "E1,1;E2,2"));

            Assert.Equal("甲", fullName);
            DataTable rows = TestDb.Rows(db, "select BarCode, Comment from Item order by Ptypeid");
            Assert.Equal(new[] { "X7", "X8", "" }, TestDb.Column(rows, "BarCode"));
            Assert.Equal(new[] { "7;", "8", "" }, TestDb.Column(rows, "Comment"));
        }

        [Fact]
        public void ExistEditLimitGroupLetsAGroupKeepItsOwnCode()
        {
            TestDb.Run("wl_existeditlimitgroup",
                "create table userinfo (UserID nvarchar(10), UserCode nvarchar(10), UserName nvarchar(10))",
                "insert into userinfo values ('L1', 'C1', 'N1')",
                "insert into userinfo values ('L2', 'C2', 'N2')");

            Assert.False(A8.ExistEditLimitGroup("L1", "C1", "N1", "wl_existeditlimitgroup"));
            Assert.True(A8.ExistEditLimitGroup("L1", "C2", "N1", "wl_existeditlimitgroup"));
        }

        [Fact]
        public void GetRALMEVELUserRightsListPagesTheEndUsers()
        {
            TestDb.Run("wl_userrightslist",
                "create table UserInfo (userid nvarchar(10), UserName nvarchar(10), LimitId nvarchar(10), MIddleCInfo nvarchar(20))",
                "insert into UserInfo values ('U2', 'B', 'L', 'EndUser2')",
                "insert into UserInfo values ('U1', 'A', 'L', 'EndUser1')",
                "insert into UserInfo values ('U3', 'C', 'L', 'Admin')");
            int count = 0;

            DataTable page = A8.GetRALMEVELUserRightsList(0, 10, ref count, "wl_userrightslist");

            Assert.Equal(new[] { "U1", "U2" }, TestDb.Column(page, "LoginId"));
        }

        [Fact]
        public void SaveHolidayAddsADayOnlyOnce()
        {
            DbHelperSQL db = TestDb.Run("wl_saveholiday",
                "create table HolidayRecord (CreateUserID int, KaoqinDate nvarchar(10), AccountType nvarchar(10), CreateTime nvarchar(30))");

            A8.SaveHoliday("2024-05-01", "1", "wl_saveholiday");
            A8.SaveHoliday("2024-05-01", "1", "wl_saveholiday");

            Assert.Equal(1, Convert.ToInt32(db.GetFirstCell("select count(*) from HolidayRecord")));
        }

        [Fact]
        public void GetNoClientAddsTheChosenCustomersToThePromotion()
        {
            DbHelperSQL db = TestDb.Run("wl_getnoclient",
                "create table t_Organization (btypeid nvarchar(10), FNumber nvarchar(10), FBalDate nvarchar(10), FBegBalance nvarchar(10))",
                "create table t_GoodsPromotionEntryB (FParentID nvarchar(10), FBTypeID nvarchar(10), FRelDateControl nvarchar(10), FRoControl nvarchar(10))",
                "insert into t_Organization values ('O1', 'C01', '1', '0')",
                "insert into t_Organization values ('O2', 'C02', '1', '0')",
                "insert into t_Organization values ('O3', 'C03', '1', '0')");

            Assert.True(Lorlania.GetNoClient("C01,甲;C02,乙", "B1", "wl_getnoclient"));

            Assert.Equal(new[] { "O1", "O2" }, TestDb.Column(TestDb.Rows(db, "select FBTypeID from t_GoodsPromotionEntryB where FParentID = 'B1' order by FBTypeID"), "FBTypeID"));
        }

        [Fact]
        public void InsertPromotionPtypeTakesAnEmptyPrice()
        {
            DbHelperSQL db = TestDb.Run("wl_insertpromotionptype",
                "create table t_PriceList (FID nvarchar(10), FRelatedControl nvarchar(10), FPtypeId nvarchar(10))",
                "create table t_GoodsPromotionEntryP (FParentID nvarchar(10), FMethod int, FDiscRate int, FIsRateApplyAfter nvarchar(2), FRelatedControl nvarchar(10), FDiscDeduc int, FID nvarchar(10), FIndex int)");

            Assert.Equal(1, Lorlania.InsertPromotionPtype("B1", "P1", "", "wl_insertpromotionptype"));

            Assert.Equal(1, Convert.ToInt32(db.GetFirstCell("select count(*) from t_GoodsPromotionEntryP where FParentID = 'B1'")));
        }

        [Fact]
        public void GetPromoPtypeCopiesTheProductsOfType70StoresWithTheirMaxPrice()
        {
            DbHelperSQL db = TestDb.Run("wl_getpromoptype",
                "create table ST_PROMO_PTYPE_assist (BILL_NID int, BILL_TYPE int, PTYPE_ID nvarchar(36), PTYPE_NAME nvarchar(20), PTYPE_FULLNAME nvarchar(20), PTYPE_NUMBER nvarchar(20), Note nvarchar(20), MinPrice float, MaxPrice float, IsPermit int, DataUsed int)",
                "create table ST_PROMO_PTYPE (BILL_NID int, PTYPE_ID nvarchar(36))",
                "create table v139_BASE_BTYPE (BTYPE_ID nvarchar(10), BILL_NTYPE int, BTYPE_PARENTID nvarchar(10), BTYPE_GROUPFLAG int)",
                "create table v139_BASE_Pstock (BTYPE_ID nvarchar(10), PTYPE_ID nvarchar(36), PTYPE_NAME nvarchar(20), PTYPE_FULLNAME nvarchar(20), PTYPE_NUMBER nvarchar(20), MinPrice float, MaxPrice float)",
                "insert into v139_BASE_BTYPE values ('K1', 70, 'A', 0)",
                "insert into v139_BASE_BTYPE values ('K2', 70, 'B', 0)",
                "insert into v139_BASE_BTYPE values ('K3', 60, 'B', 0)",
                "insert into v139_BASE_Pstock values ('K1', 'P1', N'水', N'矿泉水', 'N1', 2, 9)",
                "insert into v139_BASE_Pstock values ('K2', 'P2', N'茶', N'绿茶', 'N2', 3, 8)",
                "insert into v139_BASE_Pstock values ('K3', 'P3', N'酒', N'啤酒', 'N3', 4, 7)");
            int count = 0;

            A8.GetPromoPtype("A,1;B,2", "5", 10, 0, ref count, "wl_getpromoptype");

            DataTable rows = TestDb.Rows(db, "select PTYPE_ID, MaxPrice from ST_PROMO_PTYPE_assist where BILL_NID = 5 order by PTYPE_ID");
            Assert.Equal(new[] { "P1", "P2" }, TestDb.Column(rows, "PTYPE_ID"));
            Assert.Equal(new[] { "9", "8" }, TestDb.Column(rows, "MaxPrice"));
        }

        [Fact]
        public void SavePromoRuleListUpdatesTheStoresOfThePromotion()
        {
            DbHelperSQL db = TestDb.Run("wl_savepromorulelist",
                "create table DMSPromoRule_List (CustGroupID nvarchar(50), BillNumberID nvarchar(20), ItemID nvarchar(10), ItemType nvarchar(10), VirtualWarehouseID nvarchar(30))",
                "create table CustObj (ID nvarchar(10))",
                "insert into CustObj values ('K1')",
                "insert into DMSPromoRule_List values ('G', 'B1', 'K1', '101', 'old')");

            Assert.True(Lorlania.SavePromoRule_list("B1", "wl_savepromorulelist"));

            DataTable rows = TestDb.Rows(db, "select VirtualWarehouseID from DMSPromoRule_List");
            Assert.Single(rows.Rows);
            Assert.NotEqual("old", rows.Rows[0]["VirtualWarehouseID"].ToString());
        }

        [Fact]
        public void GetLoginDataFindsTheUserByName()
        {
            TestDb.Run("wl_getlogindata",
                "create table UserInfo (BillNumberID nvarchar(10), UID nvarchar(10), Upid nvarchar(10), Pwd nvarchar(10), Name nvarchar(10), SN nvarchar(10), EmploeeTypeID nvarchar(10), upload_date nvarchar(20))",
                "create table DMSEmploeeType (BillNumberID nvarchar(10), type nvarchar(2))",
                "create table BMjoinVirtual (BillNumberID nvarchar(10), BillNumber nvarchar(10), Code nvarchar(10), UPID nvarchar(10), Pass nvarchar(10), Name nvarchar(10), Note nvarchar(10), Num int, addtime nvarchar(20))",
                "insert into UserInfo values ('G1', 'U1', '', 'p', N'张三', '139', 'T1', '2024-01-01')",
                "insert into UserInfo values ('G2', 'U2', '', 'p', N'李四', '138', 'T1', '2024-01-02')");

            DataTable users = A8.GetLoginData("", "李四", "", "", "", "wl_getlogindata");

            Assert.Equal(new[] { "U2" }, TestDb.Column(users, "UserID"));
        }
    }

    /// <summary>
    /// ERPA8Lorlania's customer coordinates, levels and changes, product groups, web users and
    /// dealer registrations: the faults a run can show.
    /// </summary>
    [Collection("Database")]
    public class WebErpA8LorlaniaCustomerAndUserFaults
    {
        private static readonly BaseWEBEditionName A8 = WebErpDb.Edition("ERPA8Lorlania");

        [Fact]
        public void GetAddressResolutionStoresTheCoordinatesOfTheCustomer()
        {
            DbHelperSQL db = TestDb.Run("wc_getaddressresolution",
                "create table t_ItemLinkType (ItemID int, Linktypeid int, Numbering nvarchar(20), Region nvarchar(20), cTime nvarchar(30))");

            Assert.Equal(1, A8.GetAddressResolution("7", "116.39", "39.91", "wc_getaddressresolution"));

            DataTable rows = TestDb.Rows(db, "select ItemID, Region, Numbering from t_ItemLinkType");
            Assert.Equal(new[] { "7", "116.39", "39.91" }, new[] { rows.Rows[0]["ItemID"].ToString(), rows.Rows[0]["Region"].ToString(), rows.Rows[0]["Numbering"].ToString() });
        }

        [Fact]
        public void GetCustomersInfoWithALevelListsTheCustomersOneLevelBelow()
        {
            TestDb.Run("wc_getcustomersinfo",
                "create table t_items (ItemID int, ItemType int, Property nvarchar(10), Remark nvarchar(20), remark1 nvarchar(20), Brief nvarchar(20), ShortName nvarchar(20), ItemNumber nvarchar(20), Abbreviation nvarchar(20), ClassName int, StopOut int, StopIn int, FullName nvarchar(50), Name nvarchar(50), Tel nvarchar(20), Fax nvarchar(20))",
                "create table t_PropertyInformation (ptypeid int, Numbering nvarchar(10), Name nvarchar(20), Depth int)",
                "insert into t_PropertyInformation values (3, '01', N'华东', 2)",
                "insert into t_PropertyInformation values (3, '0101', N'上海', 3)",
                "insert into t_items (ItemID, ItemType, Property, ItemNumber, Name) values (1, 3, '01', 'C01', N'华东商行')",
                "insert into t_items (ItemID, ItemType, Property, ItemNumber, Name) values (2, 3, '0101', 'C02', N'上海商行')");
            int count = 0;

            DataTable page = A8.GetCustomersInfo(0, 10, ref count, "3", "1", "wc_getcustomersinfo");

            Assert.Equal(1, count);
            Assert.Equal("C01", page.Rows[0]["ItemNumber"].ToString());
        }

        [Fact]
        public void DelPtypeGroupKeepsTheSourcesOfAGroupItKeeps()
        {
            DbHelperSQL db = TestDb.Run("wc_delptypegroup",
                "create table t_BelratorCommodityMeasureTypeGroup (tid nvarchar(10), PtypeCode nvarchar(10), PtypeName nvarchar(20), PrimaryFlag nvarchar(2))",
                "create table t_BelratorCommodityMeasureSet (tid int, PtypeId nvarchar(10), BtypeId nvarchar(10))",
                "insert into t_BelratorCommodityMeasureTypeGroup values ('1', 'G01', N'饮料', '1')",
                "insert into t_BelratorCommodityMeasureSet values (1, '1', 'B1')");

            Assert.False(A8.DelPtypeGroup("1", "wc_delptypegroup"));

            Assert.Equal(1, Convert.ToInt32(db.GetFirstCell("select count(*) from t_BelratorCommodityMeasureSet")));
        }

        [Fact]
        public void NewOrUpdateUserStoresTheLoginIdAndTheTypeBeforeTheTime()
        {
            DbHelperSQL db = TestDb.Run("wc_neworupdateuser",
                "create table web_user (LoginID nvarchar(10), UserID nvarchar(20), UserName nvarchar(20), Accounts nvarchar(20), Groups nvarchar(20), PassWord nvarchar(20), WebSub nvarchar(20), LoginName nvarchar(20), GroupsEft nvarchar(20), RegTime nvarchar(20), Comment nvarchar(50), PTState nvarchar(2))",
                "create table sys_loginper (LoginID nvarchar(20), CType nvarchar(2))",
                "create table sys_isper (LoginID nvarchar(20), CType nvarchar(20), CTime nvarchar(20))");

            A8.NewOrUpdateUser("注册", 1, "zhang", "张三", "pw", "A01,G01", "1", "", "wc_neworupdateuser");

            Assert.Equal("zhang", db.GetFirstCell("select LoginID from web_user"));
            Assert.Equal("0", db.GetFirstCell("select CType from sys_isper where LoginID = 'zhang'"));
            Assert.Equal(DateTime.Now.ToString("yyyy-MM-dd"), db.GetFirstCell("select CTime from sys_isper where LoginID = 'zhang'"));
        }

        [Fact]
        public void GetModifyCustomerListListsTheUploadsThatPassTheFilters()
        {
            TestDb.Run("wc_getmodifycustomerlist",
                "create table vw_Pda_selectUploadCustomerInfo (UploadId nvarchar(10), Upload_zt nvarchar(2), Upload_date nvarchar(20), Upload_username nvarchar(20), Upload_shzt nvarchar(2), Upload_shname nvarchar(20), Upload_shdate nvarchar(20), Upload_ERPCBrand nvarchar(20), Upload_ERPBTypeName nvarchar(20), Upload_ERPTypeCode nvarchar(20), Upload_ERPTypeName nvarchar(20), Upload_liginid nvarchar(20))",
                "insert into vw_Pda_selectUploadCustomerInfo (UploadId, Upload_zt, Upload_shzt, Upload_liginid) values ('U1', '1', '1', 'zhang')",
                "insert into vw_Pda_selectUploadCustomerInfo (UploadId, Upload_zt, Upload_shzt, Upload_liginid) values ('U2', '0', '0', 'li')");

            DataTable rows = A8.GetModifyCustomerList("", "1", "", "", "", "", "", "wc_getmodifycustomerlist");

            Assert.Equal(new[] { "U1" }, TestDb.Column(rows, "UploadId"));
            Assert.Equal(2, A8.GetModifyCustomerList("", "", "", "", "", "", "", "wc_getmodifycustomerlist").Rows.Count);
        }

        [Fact]
        public void GetDealerstRegisterIstopWithoutAVirtualNameListsEveryRegistration()
        {
            TestDb.Run("wc_getdealerstregisteristop",
                "create table N7E_REGISTRATION_F (ISTOP_S nvarchar(2), Code6__S nvarchar(20), USERCOUNT_S int, CUSTOMER_S nvarchar(20))",
                "create table N7E_DESIGNATE_F (PROXIER_S nvarchar(20))",
                "insert into N7E_REGISTRATION_F values ('2', 'IMEI1', 3, 'P1')");

            DataTable rows = A8.GetDealerstRegisterIstop("", "wc_getdealerstregisteristop");

            Assert.Equal(new[] { "IMEI1" }, TestDb.Column(rows, "Code6__S"));
        }
    }

    /// <summary>
    /// ERPV3DravoZo90's call planning, main image, simple customer list, hidden fields, holidays,
    /// user approval and dealer login: the faults a run can show.
    /// </summary>
    [Collection("Database")]
    public class WebErpV3DravoZo90CallPlanningAndSettingFaults
    {
        private static readonly BaseWEBEditionName V3 = WebErpDb.Edition("ERPV3DravoZo90");

        [Fact]
        public void GetCallPlanningListCountsThePlansThatBeginInTheRange()
        {
            TestDb.Run("wm_v3_callplanninglist",
                "create table CallPlanning (CallPlanningID nvarchar(10), employeecode nvarchar(10), begintime datetime, endtime datetime, lon nvarchar(10), lat nvarchar(10), eid nvarchar(10), isactive nvarchar(1))",
                "create table empdetail (EID nvarchar(10))",
                "insert into empdetail values ('E1')",
                "insert into CallPlanning values ('P1', 'U1', '2024-04-20 08:00:00', '2024-04-20 18:00:00', '', '', 'E1', 'Y')",
                "insert into CallPlanning values ('P2', 'U1', '2024-05-10 08:00:00', '2024-05-10 18:00:00', '', '', 'E1', 'Y')",
                "insert into CallPlanning values ('P3', 'U1', '2024-06-10 08:00:00', '2024-06-10 18:00:00', '', '', 'E1', 'Y')");
            int count = 0;

            V3.GetCallPlanningList(0, 10, ref count, "U1", "2024-05-01", "2024-05-31", "wm_v3_callplanninglist");

            Assert.Equal(1, count);
        }

        [Fact]
        public void DelCallPlanningCustomerMovesUpOnlyTheCustomersAfterTheOneRemoved()
        {
            DbHelperSQL db = TestDb.Run("wm_v3_delcallplanningcustomer",
                "create table CallPlanningdetail (CallPlanningID nvarchar(10), customerid nvarchar(10), sort nvarchar(5), isactive nvarchar(1))",
                "insert into CallPlanningdetail values ('P1', 'C1', '1', 'Y')",
                "insert into CallPlanningdetail values ('P1', 'C2', '2', 'Y')",
                "insert into CallPlanningdetail values ('P1', 'C3', '3', 'Y')",
                "insert into CallPlanningdetail values ('P2', 'C4', '1', 'Y')",
                "insert into CallPlanningdetail values ('P2', 'C5', '2', 'Y')");

            // The last customer first, then the first one; and the last one of the simple plan.
            V3.DelCallPlanningCustomer("P1", "C3", "3", "wm_v3_delcallplanningcustomer");
            V3.DelCallPlanningCustomer("P1", "C1", "1", "wm_v3_delcallplanningcustomer");
            V3.DelNewSimpleCallPlanning("P2", "C5", "2", "wm_v3_delcallplanningcustomer");

            DataTable rows = TestDb.Rows(db, "select sort, isactive from CallPlanningdetail order by customerid");
            Assert.Equal(new[] { "1", "1", "3", "1", "2" }, TestDb.Column(rows, "sort"));
            Assert.Equal(new[] { "N", "Y", "N", "Y", "N" }, TestDb.Column(rows, "isactive"));
        }

        [Fact]
        public void LoadMainImageStoresTheImageNamesOfTheDatabase()
        {
            DbHelperSQL db = TestDb.Run("wm_v3_loadmainimage",
                "create table Sys_Logo_Url (TypeSta nvarchar(50), intfile int, TypeSta1 nvarchar(50), intfile1 int, TypeSta2 nvarchar(50), intfile2 int)",
                "insert into Sys_Logo_Url values ('0', 0, '0', 0, '0', 0)");

            Assert.True(V3.LoadMainImage("wm_v3_loadmainimage", 2));

            DataTable rows = TestDb.Rows(db, "select TypeSta, TypeSta1, intfile1 from Sys_Logo_Url");
            Assert.Equal(new[] { "wm_v3_loadmainimage1", "wm_v3_loadmainimage2", "2" },
                new[] { rows.Rows[0]["TypeSta"].ToString(), rows.Rows[0]["TypeSta1"].ToString(), rows.Rows[0]["intfile1"].ToString() });
        }

        [Fact]
        public void GetSimpleCustomeresWithNoCustomerGivenListsNone()
        {
            TestDb.Run("wm_v3_simplecustomeres",
                "create table CRM_CallPlanning (CustomerID nvarchar(10), VisitDateTime datetime)",
                "insert into CRM_CallPlanning values ('C1', '2024-05-01 09:00:00')");

            Assert.Empty(V3.GetSimpleCustomeres("", "wm_v3_simplecustomeres").Rows);
        }

        [Fact]
        public void GetTableSetAllListsTheHiddenFieldsInTheirOrder()
        {
            TestDb.Run("wm_v3_gettablesetall",
                "create table Customfield (FDataName nvarchar(20), FDataSort int, IsHide int)",
                "insert into Customfield values ('price', 2, 1)",
                "insert into Customfield values ('memo', 3, 0)",
                "insert into Customfield values ('qty', 1, 1)");

            DataTable rows = V3.GetTableSetAll("wm_v3_gettablesetall");

            Assert.Equal(new[] { "qty", "price" }, TestDb.Column(rows, "FDataName"));
        }

        [Fact]
        public void GetHolidayListGivesTheDaysOfTheTypeAsked()
        {
            TestDb.Run("wm_v3_getholidaylist",
                "create table Holiday (num int, KaoqinDate nvarchar(10), Type nvarchar(2), CreateDate nvarchar(10))",
                "insert into Holiday values (1, '2024-05-01', '1', '2024-04-01')",
                "insert into Holiday values (2, '2024-05-04', '2', '2024-04-01')");

            DataTable rows = V3.GetHolidayList("2", "wm_v3_getholidaylist");

            Assert.Equal(new[] { "2024-05-04" }, TestDb.Column(rows, "KaoqinDate"));
        }

        [Fact]
        public void UpdateOneApprovesTheUser()
        {
            DbHelperSQL db = TestDb.Run("wm_v3_updateone",
                "create table TempUser (Guid nvarchar(40), ApproveState nvarchar(40))",
                "insert into TempUser values ('G1', '0')",
                "insert into TempUser values ('G2', '0')");

            Assert.True(V3.UpdateOne("G1", "", "wm_v3_updateone"));

            DataTable rows = TestDb.Rows(db, "select ApproveState from TempUser order by Guid");
            Assert.Equal(new[] { "1", "0" }, TestDb.Column(rows, "ApproveState"));
        }

        [Fact]
        public void DealerLoginSetLocksTheDealerNamed()
        {
            DbHelperSQL db = TestDb.Run("wm_v3_dealerloginset",
                "create table T_ERPV3DravoZo90User (select_login_name nvarchar(20), select_login int, select_login_stop int)",
                "insert into T_ERPV3DravoZo90User values ('zhang', 1, 1)",
                "insert into T_ERPV3DravoZo90User values ('li', 1, 1)");

            Assert.Equal(1, V3.DealerLoginSet("zhang", "0", "wm_v3_dealerloginset"));

            DataTable rows = TestDb.Rows(db, "select select_login from T_ERPV3DravoZo90User order by select_login_name");
            Assert.Equal(new[] { "1", "0" }, TestDb.Column(rows, "select_login"));
        }
    }

    /// <summary>
    /// ERPV3DravoZo90's promotion templates, employee import, rights, dealers, image types, report
    /// checks and new users: the faults a run can show.
    /// </summary>
    [Collection("Database")]
    public class WebErpV3DravoZo90PromotionRightsAndDealerFaults
    {
        private static readonly BaseWEBEditionName V3 = WebErpDb.Edition("ERPV3DravoZo90");

        private const string SysObjects = "create table sysobjects (name nvarchar(50), type nvarchar(5))";

        [Fact]
        public void GetPromoStockWithBranchCodesPagesTheTemplatesWhenSomeMatch()
        {
            TestDb.Run("v3mb_getpromostock", SysObjects,
                "insert into sysobjects values ('RelationStockIDInfo', 'U')",
                "create table ptoptemplate (widocno int, billaccounts nvarchar(64), istableselect int, activestocktype nvarchar(2), btypeids nvarchar(50), pmioperator int, pmidocno int)",
                "insert into ptoptemplate values (1, 'B1', 0, 'F', ',VA1,VA2,', -101, 1)",
                "insert into ptoptemplate values (2, 'B1', 0, 'T', '', -101, 2)");
            int count = 0;

            DataTable page = V3.GetPromoStock("VA1,华东;VA2,华南", "B1", 10, 0, ref count, "v3mb_getpromostock");

            Assert.Equal(2, count);
            Assert.Equal(new[] { "1", "2" }, TestDb.Column(page, "widocno"));
        }

        [Fact]
        public void GetPromoPtypeUsesTheExistingTableAndTakesAllAndSomeBranchCodes()
        {
            TestDb.Run("v3mb_getpromoptype", SysObjects,
                "insert into sysobjects values ('ptopinspectll', 'U')",
                "create table ptopinspectll (widocno int, billaccounts nvarchar(64), linoptypeid nvarchar(20), linoptypeidm nvarchar(50), tstart nvarchar(30), qtopstartdate nvarchar(12), qtopenddate nvarchar(12), pmidate nvarchar(20))",
                "insert into ptopinspectll values (1, 'B1', '0', '', null, '20240101', '20241231', '')",
                "insert into ptopinspectll values (2, 'B1', '', ',VA1,', null, '20240101', '20241231', '')");
            int count = 0;

            Assert.Equal(2, V3.GetPromoPtype("", "B1", 10, 0, ref count, "v3mb_getpromoptype").Rows.Count);
            DataTable page = V3.GetPromoPtype("0,全部;VA1,华东", "B1", 10, 0, ref count, "v3mb_getpromoptype");

            Assert.Equal(2, count);
            Assert.Equal(new[] { "1", "2" }, TestDb.Column(page, "widocno"));
        }

        [Fact]
        public void GetPromoEtypeUsesTheExistingTableAndFiltersByTheBranchCodes()
        {
            TestDb.Run("v3mb_getpromoetype", SysObjects,
                "insert into sysobjects values ('ptoptemplatell', 'U')",
                "create table ptoptemplatell (widocno int, billaccounts nvarchar(64), execternone nvarchar(64), btypeids nvarchar(50), pmioperator int)",
                "insert into ptoptemplatell values (1, 'B1', 'E1', ',VA1,', -101)");
            int count = 0;

            DataTable page = V3.GetPromoEtype("VA1,华东", "B1", 10, 0, ref count, "v3mb_getpromoetype");

            Assert.Equal(1, count);
            Assert.Equal(new[] { "E1" }, TestDb.Column(page, "execternone"));
        }

        [Fact]
        public void PLImportEmploeeImportsTheEmployeesOfTheChosenTypes()
        {
            DbHelperSQL db = TestDb.Run("v3mb_plimportemploee",
                "create table mEmployee_All (name nvarchar(20), loginid nvarchar(20), EmployeeID nvarchar(10), EtypeID nvarchar(10), isstop int)",
                "create table mEmployee (name nvarchar(20), SOrt nvarchar(10))",
                "create table tSort (id int, Titleoid int, CobName nvarchar(20), ptoid nvarchar(20), CPtoID nvarchar(10), fullname nvarchar(20), NumCode int, CInterVal int, bNumCode int, bCInterVal int, pNumCode int, pCInterVal int, creatTime nvarchar(30), lastupdatetime int, CTitleOID int, CYear int, DbVer int)",
                "insert into mEmployee_All values (N'张三', 'zhang', 'E1', '3', 0)",
                "insert into mEmployee_All values (N'李四', 'li', 'E2', '4', 0)");
            string fullName = "";

            Assert.Equal(1, V3.PLImportEmploee("v3mb_plimportemploee", ref fullName, "3,销售"));

            Assert.Equal(new[] { "张三" }, TestDb.Column(TestDb.Rows(db, "select CobName from tSort"), "CobName"));
        }

        [Fact]
        public void AddFastSetRightsGroupForThePriceLimitSetsOnlyThePriceLimitRow()
        {
            DbHelperSQL db = TestDb.Run("v3mb_addfastsetrightsgroup",
                "create table sLimitTable (loginid nvarchar(10), limitType nvarchar(10), limitname nvarchar(20))",
                "insert into sLimitTable values ('U1', 'SPrice', '')",
                "insert into sLimitTable values ('U1', 'Stock', N'仓管')");

            string sql = V3.AddFastSetRightsGroup("U1", "SPrice", "1");

            Assert.Equal(1, db.ExcueNoQuery(sql));
            Assert.Equal("1", db.GetFirstCell("select limitname from sLimitTable where loginid = 'U1' and limitType = 'SPrice'"));
            Assert.Equal("仓管", db.GetFirstCell("select limitname from sLimitTable where loginid = 'U1' and limitType = 'Stock'"));
        }

        [Fact]
        public void GetDealersDataListsTheDealersRegisteredThisMonth()
        {
            TestDb.Run("v3mb_getdealersdata",
                "create table Dealers_RegisterInfo (Company nvarchar(20), VirtualName nvarchar(20), CreatTime datetime, Deleted int)",
                "insert into Dealers_RegisterInfo values (N'本月商行', 'v1', getdate(), 0)",
                "insert into Dealers_RegisterInfo values (N'旧商行', 'v1', '2020-01-15 10:00:00', 0)");

            DataTable dt = V3.GetDealersData("v1", "v3mb_getdealersdata");

            Assert.Equal(new[] { "本月商行" }, TestDb.Column(dt, "Company"));
        }

        [Fact]
        public void DelDealersImieInfoDeletesTheDeviceOfTheGivenCid()
        {
            DbHelperSQL db = TestDb.Run("v3mb_deldealersimieinfo",
                "create table GetuiCidToHjInfo (UniqueId nvarchar(20), Cid nvarchar(20), Deleted int, VirtualName nvarchar(20))",
                "insert into GetuiCidToHjInfo values ('IMEI1', 'C1', 0, 'v1')",
                "insert into GetuiCidToHjInfo values ('IMEI1', 'C2', 0, 'v1')");

            Assert.True(V3.DelDealersImieInfo("C1", "IMEI1", "", "v3mb_deldealersimieinfo"));

            Assert.Equal(new[] { "C2" }, TestDb.Column(TestDb.Rows(db, "select Cid from GetuiCidToHjInfo"), "Cid"));
        }

        [Fact]
        public void GetDataByImgTypeAppliesTheGivenCondition()
        {
            TestDb.Run("v3mb_getdatabyimgtype",
                "create table Dealers_RegisterInfo (Company nvarchar(20), Sheng nvarchar(10), IsPass int)",
                "insert into Dealers_RegisterInfo values (N'杭州商行', N'浙江', 1)",
                "insert into Dealers_RegisterInfo values (N'南京商行', N'江苏', 1)");

            DataTable dt = V3.GetDataByImgType(" and Sheng=N'浙江'", "v3mb_getdatabyimgtype");

            Assert.Equal(new[] { "杭州商行" }, TestDb.Column(dt, "Company"));
        }

        [Fact]
        public void IsCheckReportAnswersTrueForAVerifiedBill()
        {
            TestDb.Run("v3mb_ischeckreport",
                "create table TempStaPirceRpt1 (Id nvarchar(20), BillId nvarchar(20), Selected int)",
                "insert into TempStaPirceRpt1 values ('R1', 'B1', 1)",
                "insert into TempStaPirceRpt1 values ('R2', 'B2', 0)");

            Assert.True(V3.IsCheckReport("R1", "v3mb_ischeckreport"));
            Assert.False(V3.IsCheckReport("R2", "v3mb_ischeckreport"));
        }

        [Fact]
        public void UpdateRALMEVELPriceRightsDeletesTheUsersPriceRight()
        {
            DbHelperSQL db = TestDb.Run("v3mb_updatepricerights",
                "create table t_PriceRight (userid nvarchar(20), pricetypeid nvarchar(10), pricetypename nvarchar(20))",
                "insert into t_PriceRight values ('zhang', 'P1', N'零售价')",
                "insert into t_PriceRight values ('zhang', 'P2', N'批发价')");

            Assert.Equal(1, V3.UpdateRALMEVELPriceRights("zhang", "P1", "零售价", "del", "v3mb_updatepricerights"));

            Assert.Equal(new[] { "P2" }, TestDb.Column(TestDb.Rows(db, "select pricetypeid from t_PriceRight"), "pricetypeid"));
        }

        [Fact]
        public void UpdateRALMEVELBranchRightsSetsTheBranchRightInDwOrg()
        {
            DbHelperSQL db = TestDb.Run("v3mb_updatebranchrights",
                "create table dw_org (code nvarchar(10), EditionName nvarchar(30), pubvar nvarchar(10))",
                "insert into dw_org values ('01', 'ERPV3DravoZo90', '0')",
                "insert into dw_org values ('02', 'ERPV3DravoZo90', '0')");

            Assert.Equal(1, V3.UpdateRALMEVELBranchRights("ERPV3DravoZo90", "01", "1", "U1", "v3mb_updatebranchrights"));

            Assert.Equal("1", db.GetFirstCell("select pubvar from dw_org where code = '01'"));
            Assert.Equal("0", db.GetFirstCell("select pubvar from dw_org where code = '02'"));
        }

        [Fact]
        public void CopyRALMEVELBasicRightsCopiesTheFirstThreeRightsOfTheSourceLogin()
        {
            DbHelperSQL db = TestDb.Run("v3mb_copybasicrights",
                "create table dw_org (code nvarchar(10), var1 nvarchar(10), var2 nvarchar(10), var3 nvarchar(10), var4 nvarchar(10), usids2 nvarchar(10), usids3 nvarchar(10), usids4 nvarchar(10), usids5 nvarchar(10), usids6 nvarchar(10))",
                "insert into dw_org values ('01', 'old', 'old', 'old', 'old', '', '', '', '', '')");

            V3.CopyRALMEVELBasicRights("new", "old", "v3mb_copybasicrights");

            DataTable row = TestDb.Rows(db, "select var1, var2, var3, var4 from dw_org");
            Assert.Equal(new[] { "new", "new", "new", "new" }, new[] { row.Rows[0]["var1"].ToString(), row.Rows[0]["var2"].ToString(), row.Rows[0]["var3"].ToString(), row.Rows[0]["var4"].ToString() });
        }

        [Fact]
        public void NewOrUpdateUserCreatesTheNewUser()
        {
            DbHelperSQL db = TestDb.Run("v3mb_neworupdateuser",
                "create table bridavik_VIP_User (SysType nvarchar(5), LoginID nvarchar(20), LoginName nvarchar(20), Company nvarchar(20), Branch nvarchar(20), PassWord nvarchar(20), Comment nvarchar(20), LoginSet nvarchar(20), Createtime nvarchar(30), Lastupdatetime nvarchar(30))",
                "create table bridavik_VIP_PowerRight (LoginID nvarchar(20), CreateTime nvarchar(30), ComputerName nvarchar(30), SysType nvarchar(5), ModuleOrBillType nvarchar(10), PowerRight nvarchar(10), LastUpdateTime nvarchar(30), ModuleName nvarchar(20))",
                "create table bridavik_VIP_PowerBill (ComputerName nvarchar(30), ModuleOrBillType nvarchar(10), PowerRight nvarchar(10), ModuleName nvarchar(20))");

            V3.NewOrUpdateUser("new", 1, "zhang", "张三", "pw", "A01,G01", "1", "", "v3mb_neworupdateuser");

            DataTable user = TestDb.Rows(db, "select LoginID, Company, Branch from bridavik_VIP_User");
            Assert.Equal(new[] { "zhang", "A01", "G01" }, new[] { user.Rows[0]["LoginID"].ToString(), user.Rows[0]["Company"].ToString(), user.Rows[0]["Branch"].ToString() });
        }
    }

    /// <summary>
    /// LanriRix's rights lists (GetRightsGroup, GetRALMEVELRightsSetting, GetRALMEVELUserRightsList)
    /// take page as a row offset, as its GetAutoCheckInList and GetNewAutoCheckInPersonList do.
    /// </summary>
    [Collection("Database")]
    public class WebLanriRixRightsPagingFaults
    {
        private static readonly BaseWEBEditionName Lanri = WebErpDb.Edition("LanriRix");

        [Fact]
        public void TheRightsListsOfLanriRixTakePageAsARowOffset()
        {
            TestDb.Run("wsfa_lanrirightspaging",
                "create table TLimitType (typeid int, typecode nvarchar(10))",
                "insert into TLimitType values (1, 'G1'), (2, 'G2'), (3, 'G3')",
                "create table TLimit (id int, name nvarchar(10))",
                "insert into TLimit values (1, 'L1'), (2, 'L2'), (3, 'L3')",
                "create table TUserRightsView (loginid nvarchar(10), usertop int, usercount int)",
                "insert into TUserRightsView values ('U1', 1, 5), ('U2', 1, 9), ('U3', 2, 1)");
            int count = 0;

            Assert.Equal(new[] { "G3", "G2", "G1" }, TestDb.Column(Lanri.GetRightsGroup("wsfa_lanrirightspaging", 10, 0, ref count), "typecode"));
            Assert.Equal(new[] { "G2" }, TestDb.Column(Lanri.GetRightsGroup("wsfa_lanrirightspaging", 1, 1, ref count), "typecode"));
            Assert.Equal(new[] { "L2", "L3" }, TestDb.Column(Lanri.GetRALMEVELRightsSetting(1, 2, ref count, "", "wsfa_lanrirightspaging"), "name"));
            Assert.Equal(3, count);
            Assert.Equal(new[] { "U1", "U3" }, TestDb.Column(Lanri.GetRALMEVELUserRightsList(1, 2, ref count, "wsfa_lanrirightspaging"), "loginid"));
        }
    }

    /// <summary>
    /// Faults put right in other editions that stood in the same methods of ERPA8Lorlania
    /// (GetSimpleCustomeres, GetOneAreaSelectByLode, AddPtypeGroupSet) and WebEditionRepository
    /// (GetCustomerById), on plain input.
    /// </summary>
    [Collection("Database")]
    public class WebErpA8LorlaniaCustomerAndGroupListFaults
    {
        private static readonly BaseWEBEditionName A8 = WebErpDb.Edition("ERPA8Lorlania");

        [Fact]
        public void GetSimpleCustomeresWithNoCustomerGivenListsNone()
        {
            TestDb.Run("t1_a8simplecustomeres",
                "create table DM_CarScheduleC_B (LodeId nvarchar(10), CustCode nvarchar(10), CustName nvarchar(20), Quantity int, Barcodes nvarchar(10), Remarks nvarchar(20))",
                "create table DM_CustList (CL_CusCode nvarchar(10), D16 nvarchar(10), D18 nvarchar(10))",
                "insert into DM_CarScheduleC_B values ('S1', 'C1', N'甲店', 1, '1', '')",
                "insert into DM_CustList values ('C1', '', '')");

            Assert.Empty(A8.GetSimpleCustomeres("", "t1_a8simplecustomeres").Rows);
        }

        [Fact]
        public void GetOneAreaSelectByLodeSortsTheNewCustomerAfterTheAreasOwn()
        {
            TestDb.Run("t1_a8oneareaselect",
                "create table ufCRM_OtherInfoH (String8 nvarchar(10), String16 nvarchar(10), Creator nvarchar(10), CreateTime nvarchar(30), Sort int, BillClass int, Flag nvarchar(5))",
                "insert into ufCRM_OtherInfoH values ('C1', '10', 'u1', '', 1, 801, '#'), ('C2', '10', 'u1', '', 2, 801, '#'), ('C9', '20', 'u1', '', 1, 801, '#')");

            Assert.Equal(1, A8.GetOneAreaSelectByLode("C3", "u1", "10", "t1_a8oneareaselect"));

            Assert.Equal(new[] { "3" }, TestDb.Column(TestDb.Rows("t1_a8oneareaselect", "select Sort from ufCRM_OtherInfoH where String8 = 'C3'"), "Sort"));
        }

        [Fact]
        public void AddPtypeGroupSetTakesAListEndingWithASemicolon()
        {
            TestDb.Run("t1_a8ptypegroupset",
                "create table t_BelratorCommodityMeasureSet (PtypeId nvarchar(10), BtypeId nvarchar(10), TraceTime nvarchar(30))");

            Assert.True(A8.AddPtypeGroupSet("P1", "B1,甲;B2,乙;", "t1_a8ptypegroupset"));

            Assert.Equal(new[] { "B1", "B2" }, TestDb.Column(TestDb.Rows("t1_a8ptypegroupset", "select BtypeId from t_BelratorCommodityMeasureSet order by BtypeId"), "BtypeId"));
        }

        [Fact]
        public void GetCustomerByIdOfWebEditionRepositoryWithNoIdListsTheUsersUnchanged()
        {
            TestDb.Run("t1_belberiacustomer",
                "create table ly_userdata (customerid nvarchar(10), areaname nvarchar(20), area nvarchar(20), isdelete int, type nvarchar(5), disorder int)",
                "insert into ly_userdata values ('K1', N'租赁系统', N'', 0, 'A', 1), ('K2', N'租赁系统', N'', 0, 'A', 2)");

            DataTable users = WebErpDb.Edition("WebEditionRepository").GetCustomerById("", "t1_belberiacustomer");

            Assert.Equal(new[] { "K1", "K2" }, TestDb.Column(users, "customerid"));
            Assert.Equal(new[] { "", "" }, TestDb.Column(users, "area"));
        }
    }

    /// <summary>
    /// WebEditionRepository on plain input: an id list ending with ';', the rights lists paged from
    /// a row offset, a new limit group left unchecked and its rights found by the group's id, the
    /// picture lookups by id, the sales report on a later call and its bill lines without a ptr
    /// row, and the customer count by part of a short code.
    /// </summary>
    [Collection("Database")]
    public class WebEditionRepositoryRightsReportAndListFaults
    {
        private static readonly BaseWEBEditionName Repo = WebErpDb.Edition("WebEditionRepository");

        [Fact]
        public void PLImportEmploeeTakesAListEndingWithASemicolon()
        {
            TestDb.Run("g3_37_plimport",
                "create table employee (id nvarchar(10), shortnumber nvarchar(10), fullname nvarchar(20), PhoneNumber nvarchar(20), phone nvarchar(20), sex nvarchar(5), vedit nvarchar(20), existvip nvarchar(20), vipleveid nvarchar(5))",
                "insert into employee (id, shortnumber, fullname, PhoneNumber, existvip) values ('E1', 'e1', N'张三', '1', 'E1'), ('E2', 'e2', N'李四', '2', 'E2')",
                "create table vipuserrelation (user_id nvarchar(10), empl_id nvarchar(10))");
            string fullName = "";

            Assert.Equal(2, Repo.PLImportEmploee("g3_37_plimport", ref fullName, "E1,张三;E2,李四;"));
        }

        [Fact]
        public void TheRightsListsTakePageAsARowOffset()
        {
            string db = "g3_37_rightspaging";
            TestDb.Run(db,
                "create table vipuserlimit (id int, limitcode nvarchar(10), limitvalue nvarchar(10), limittype nvarchar(10))",
                "insert into vipuserlimit values (1, 'G1', 'v', N'类型1'), (2, 'G2', 'v', N'类型1'), (3, 'G3', 'v', N'类型1')",
                "create table vipuserrelation (user_id nvarchar(10), empl_id nvarchar(10), limitvalue nvarchar(10))",
                "insert into vipuserrelation values ('U1', 'E1', 'a'), ('U2', 'E1', 'a'), ('U3', 'E1', 'a')",
                "create table Employee (id nvarchar(10), fullname nvarchar(20), vipleveid nvarchar(5))",
                "insert into Employee values ('E1', N'张三', 'GA')",
                "create table viplevel (id nvarchar(5), fullname nvarchar(20))",
                "insert into viplevel values ('GA', N'金卡')");
            int count = 0;

            Assert.Equal(new[] { "G1", "G2" }, TestDb.Column(Repo.GetRightsGroup(db, 2, 0, ref count), "limitcode"));
            Assert.Equal(new[] { "G3" }, TestDb.Column(Repo.GetRightsGroup(db, 2, 2, ref count), "limitcode"));
            Assert.Equal(new[] { "G2", "G3" }, TestDb.Column(Repo.GetRALMEVELRightsSetting(1, 2, ref count, "1=1", db), "limitcode"));
            Assert.Equal(new[] { "U2", "U3" }, TestDb.Column(Repo.GetRALMEVELUserRightsList(1, 2, ref count, db), "user_id"));
        }

        [Fact]
        public void AddLimitGroupLeavesTheGroupUncheckedAndTheRightsOfAGroupAreFoundByItsId()
        {
            string db = "g3_37_limitgroup";
            TestDb.Run(db,
                "create table vipuserlimit (id int identity(1,1), limitcode nvarchar(10), limitname nvarchar(20), bcheck int, comment nvarchar(20), limittype nvarchar(10), createdate nvarchar(30))",
                "create table vipuserlimitgroup (limitid nvarchar(10), grouptype nvarchar(10), ischeck int, limitcode nvarchar(10), limitname nvarchar(20), limittype nvarchar(10), limitvalue nvarchar(10))");

            Assert.True(Repo.AddLimitGroup("G1", "组一", "", db));
            Assert.Equal(new[] { "0" }, TestDb.Column(TestDb.Rows(db, "select bcheck from vipuserlimit"), "bcheck"));

            TestDb.Run(db, "insert into vipuserlimitgroup (limitid, limitcode, limitvalue) values ('5', 'A', 'a'), ('5', 'B', 'b'), ('6', 'C', 'c')");
            Assert.Equal(new[] { "A", "B" }, TestDb.Column(Repo.GetRightsByRightsGroupId("5", db), "limitcode"));
        }

        [Fact]
        public void ThePictureLookupsFindTheGivenEmployeeAndType()
        {
            string db = "g3_37_images";
            TestDb.Run(db,
                "create table ET (ETYPEID nvarchar(10))",
                "insert into ET values ('E1'), ('E2')",
                "create table TYPE (TYPEID nvarchar(10))",
                "insert into TYPE values ('T1'), ('T2')",
                "create table ImageShowType001 (ETYPEID nvarchar(10), TYPEID nvarchar(10), ptrvalid1 nvarchar(10))",
                "insert into ImageShowType001 values ('E1', 'T1', 'a.jpg'), ('E2', 'T2', 'b.jpg')");

            Assert.Equal(new[] { "a.jpg" }, TestDb.Column(Repo.GetImageByEmpDetail("E1", "001", db), "ptr"));
            Assert.Equal(new[] { "b.jpg" }, TestDb.Column(Repo.GetImageByTypeDetail("T2", "001", db), "ptr"));
        }

        [Fact]
        public void TheSalesReportListsTheBillsOnALaterCallAndKeepsLinesWithoutAPtrRow()
        {
            string db = "g3_37_salereport";
            TestDb.Run(db,
                "create table emi (tj int, billtype int, rkrq nvarchar(20))",
                "create table SaleMini (mrecid int, Mbillid nvarchar(10), Mbilldate nvarchar(20), Users int, MtypenameId int, Cstypeid int, Coutstock int, Billtypeid int, ETNO nvarchar(10))",
                "insert into SaleMini values (1, '1', '2024-05-01', 7, 26, 3, 2, 11, 'E1'), (2, '1', '2024-05-01', 7, 26, 3, 1, 11, 'E2'), (3, '2', '2024-05-02', 7, 26, 3, 4, 11, 'E1')",
                "create table ptr (eno nvarchar(10), [type] int, ptrvalid3 nvarchar(5))",
                "insert into ptr values ('E1', 1, '0')");
            int count = 0;

            Repo.GetSaleReportPriceList("", "", "", "", 10, 1, ref count, db);
            DataTable page = Repo.GetSaleReportPriceList("", "", "", "", 10, 1, ref count, db);

            Assert.Equal(new[] { "2", "1" }, TestDb.Column(page, "billid"));
            Assert.Equal(2, count);
            DataRow[] lines = Repo.GetSaleReportPriceDetail("1", db).Select("", "ETNO");
            Assert.Equal(new[] { "E1:0", "E2:1" }, Array.ConvertAll(lines, r => r["ETNO"] + ":" + r["pricetax"]));
        }

        [Fact]
        public void GetcustomerSelectCountsTheCustomersFoundByPartOfTheShortCode()
        {
            string db = "g3_37_customercount";
            TestDb.Run(db,
                "create table BType (id int, FullName nvarchar(20), SortFlag nvarchar(10), Address nvarchar(20), PYM nvarchar(10), Tel nvarchar(10), Taxrate nvarchar(5), FatherID nvarchar(10), LastModifyTime nvarchar(20), TypeID int)",
                "insert into BType (id, FullName, SortFlag, PYM, FatherID, TypeID) values (1, N'张三', 'K1', 'zsan', 'root', 29228), (2, N'张松', 'K2', 'zsong', 'root', 29229), (3, N'李四', 'K3', 'ls', 'root', 29228)");

            Assert.Equal(2, Repo.GetcustomerSelect("JP", "zs", 10, 0, "", db).Rows.Count);
            Assert.Equal(2, Repo.GetcustomerSelect("JP", "zs", "", db));
        }
    }
}
