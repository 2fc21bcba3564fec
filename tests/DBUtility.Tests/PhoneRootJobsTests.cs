using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DBUtility.PhoneInterface;
using Model.JsonClass;
using Xunit;

namespace DBUtility.Tests
{
    /// <summary>
    /// The databases that the registration checks of BasePhoneInterface read besides the account
    /// set's own: SystemUrl in the server's default database and S_SetPoint in the one that the
    /// code's fixed connection text names (OBS_Server). They are shared, so each test adds its own
    /// account set and virtual name to them.
    /// </summary>
    internal static class PhoneRootDb
    {
        public const string Registry = "server=.\\sqlexpress;initial catalog=OBS_Server;user id=sa;password=your_password";

        public static BasePhoneInterface Phone
        {
            get { return PhoneEditions.Edition("SqlPhoneInterface"); }
        }

        public static void SetPoint(string virtualName, int isshow, int ifdel, string translate, string registration, string forbid, string copies)
        {
            TestDb.Run(Registry,
                "if object_id('S_SetPoint') is null create table S_SetPoint (virual_name nvarchar(20), isshow int, Ifdel int, translate_isnew nvarchar(10), registration nvarchar(20), forbid nvarchar(20), CompanyName nvarchar(20), ServiceCopyNums nvarchar(10))",
                string.Format("insert into S_SetPoint values ('{0}', {1}, {2}, '{3}', '{4}', '{5}', N'公司', '{6}')", virtualName, isshow, ifdel, translate, registration, forbid, copies));
        }

        /// <summary>
        /// An account set whose phones are registered under the virtual name, with the phones it has.
        /// </summary>
        public static void AccountSet(string db, string virtualName, int phones)
        {
            TestDb.Run("",
                "if object_id('SystemUrl') is null create table SystemUrl (Code nvarchar(20), DbFileName nvarchar(20))",
                "insert into SystemUrl values ('" + db + "', '" + virtualName + "')");
            PhoneBaoMing(db);
            TestDb.Run(db, "create table phone (autoid int)");
            for (int i = 0; i < phones; i++)
            {
                TestDb.Run(db, "insert into phone values (" + (i + 1) + ")");
            }
        }

        public static void PhoneBaoMing(string db)
        {
            TestDb.Run(db, "create table PhoneBaoMing (Guid nvarchar(40), Loginid nvarchar(10), UserName nvarchar(10), IMEI nvarchar(20), PhoneType nvarchar(10), PhoneTel nvarchar(20), UsePeople nvarchar(10), Ifstop nvarchar(40), Ifdel int, LastbaomingTime datetime)");
        }

        public static DataRow[] Rows(string db, string sql)
        {
            return TestDb.Rows(db, sql).Rows.Cast<DataRow>().ToArray();
        }
    }

    /// <summary>
    /// The jobs whose methods live in the root BasePhoneInterface, called through the edition the
    /// factory makes for "SqlPhoneInterface" (which overrides none of them).
    /// </summary>
    [Collection("Database")]
    public class PhoneRootJobs
    {
        // P1 registration: the trial, the binding of a phone and the registration counts
        [Fact]
        public void RegisterRefusesAPhoneOnceTheTrialIsOver()
        {
            PhoneRootDb.SetPoint("root_v_trial", 1, 0, "", "", DateTime.Today.AddDays(-20).ToString("yyyy-MM-dd"), "5");
            PhoneRootDb.AccountSet("root_register", "root_v_trial", 0);

            Assert.Equal("3", PhoneRootDb.Phone.Register("root_register", "0", "860001", "MI", "139", "L1", "Li", "Li"));
            Assert.Empty(PhoneRootDb.Rows("root_register", "select * from PhoneBaoMing"));
        }

        [Fact]
        public void IfbangRebindsTheBoundPhoneToTheNewUser()
        {
            PhoneRootDb.PhoneBaoMing("root_ifbang");
            TestDb.Run("root_ifbang", "insert into PhoneBaoMing (Guid, Loginid, IMEI, Ifdel) values ('G1', 'L1', '860001', 0)");

            Assert.True(PhoneRootDb.Phone.ifbang("root_ifbang", "G2", "0", "860001", "L2", "Wang", "Wang", "MI", "139"));

            DataRow row = Assert.Single(PhoneRootDb.Rows("root_ifbang", "select * from PhoneBaoMing"));
            Assert.Equal("G1 L2 Wang MI 139", string.Join(" ", row["Guid"], row["Loginid"], row["UserName"], row["PhoneType"], row["PhoneTel"]));
        }

        [Fact]
        public void InsertUserBindsThePhoneWithItsStopMark()
        {
            PhoneRootDb.PhoneBaoMing("root_insertuser");

            Assert.True(PhoneRootDb.Phone.InsertUser("root_insertuser", "G1", "L1", "Li", "860001", "MI", "139", "G1UTF-8", "Li"));

            DataRow row = Assert.Single(PhoneRootDb.Rows("root_insertuser", "select * from PhoneBaoMing"));
            Assert.Equal("G1 L1 860001 G1UTF-8", string.Join(" ", row["Guid"], row["Loginid"], row["IMEI"], row["Ifstop"]));
        }

        [Fact]
        public void GetIfISSTOPReadsTheSettingOfAShownVirtualName()
        {
            PhoneRootDb.SetPoint("root_v_stop", 1, 0, "1", "", "", "");
            PhoneRootDb.SetPoint("root_v_hidden", 0, 0, "1", "", "", "");

            Assert.Equal("1", PhoneRootDb.Phone.GetIfISSTOP("root_v_stop"));
            Assert.Equal("", PhoneRootDb.Phone.GetIfISSTOP("root_v_hidden"));
        }

        [Fact]
        public void GetShiyongGivesTheTrialStartOfAVirtualNameNotDeleted()
        {
            PhoneRootDb.SetPoint("root_v_shiyong", 1, 0, "", "", "2024-05-06", "");
            PhoneRootDb.SetPoint("root_v_deleted", 1, 1, "", "", "2024-05-07", "");

            Assert.Equal("2024-05-06", PhoneRootDb.Phone.GetShiyong("root_v_shiyong"));
            Assert.Equal("", PhoneRootDb.Phone.GetShiyong("root_v_deleted"));
        }

        [Fact]
        public void GetZhuceCountCountsThePhones()
        {
            TestDb.Run("root_zhuce", "create table phone (autoid int)", "insert into phone values (1)", "insert into phone values (2)");

            Assert.Equal("2", PhoneRootDb.Phone.GetZhuceCount("root_zhuce"));
        }

        // P2 login: the dealer's login and password
        [Fact]
        public void GetDelarsLoginTakesTheUserNameWithTheRightPasswordOnly()
        {
            TestDb.Run("root_login",
                "create table S_user (LoginID nvarchar(10), UserName nvarchar(10), PassWord nvarchar(20))",
                "insert into S_user values ('L1', N'李', 'pw1')");
            BasePhoneInterface phone = PhoneRootDb.Phone;

            Assert.True(phone.GetDelarsLogin("root_login", "李", "pw1"));
            Assert.False(phone.GetDelarsLogin("root_login", "L1", "pw2"));
        }

        [Fact]
        public void UpdateDelarsPasswordSetsTheNewPassword()
        {
            TestDb.Run("root_pwd",
                "create table S_user (LoginID nvarchar(10), PassWord nvarchar(20))",
                "insert into S_user values ('L1', 'old')",
                "insert into S_user values ('L2', 'old')");

            Assert.Equal("", PhoneRootDb.Phone.UpdateDelarsPassword("root_pwd", "L1", "old", "new"));

            Assert.Equal(new[] { "L1 new", "L2 old" }, PhoneRootDb.Rows("root_pwd", "select * from S_user order by LoginID").Select(r => r["LoginID"] + " " + r["PassWord"]));
        }

        // P3 user rights: the limits of a user
        [Fact]
        public void GetUserLimitListListsTheActiveLimitsThatMatch()
        {
            TestDb.Run("root_limit",
                "create table Belrator_UserLimit (LimitID nvarchar(10), ModularID nvarchar(10), UserType nvarchar(20), UserID nvarchar(10), LoginTime datetime, StateValue int, AddTime datetime)",
                "insert into Belrator_UserLimit values ('YC', 'M1', 'PBMS_Report', 'P1', null, 1, null)",
                "insert into Belrator_UserLimit values ('XS', 'M2', 'PBMS_Report', 'P1', null, 0, null)",
                "insert into Belrator_UserLimit values ('KC', 'M3', 'PBMS_Report', 'P2', null, 1, null)");

            DataTable dt = PhoneRootDb.Phone.GetUserLimitList("root_limit", "UserID='P1'");

            Assert.Equal("YC", Assert.Single(dt.Rows.Cast<DataRow>())["LimitID"]);
        }

        // P4 WeChat reports: the limits and the user of a WeChat login
        [Fact]
        public void GetListWeChatAnswers0000WhenThePersonsLimitIsYC()
        {
            TestDb.Run("root_wechat",
                "create table qt_OA_Personnel (PersonnelID nvarchar(10), Number nvarchar(10))",
                "create table Belrator_UserLimit (LimitID nvarchar(10), ModularID nvarchar(10), UserType nvarchar(20), UserID nvarchar(10), LoginTime datetime, StateValue int, AddTime datetime)",
                "insert into qt_OA_Personnel values ('P1', '1234')",
                "insert into Belrator_UserLimit values ('YC', 'M1', 'Report', 'P1', null, 1, null)");

            Assert.Equal("0000", PhoneRootDb.Phone.GetListWeChat("root_wechat", "Report", "1234").returnvalue);
        }

        [Fact]
        public void GetALLListWeChatListsTheReportLimitsOfThePerson()
        {
            TestDb.Run("root_wechatall",
                "create table qt_OA_Personnel (PersonnelID nvarchar(10), Number nvarchar(10))",
                "create table Belrator_UserLimit (LimitID nvarchar(10), ModularID nvarchar(10), UserType nvarchar(20), UserID nvarchar(10), LoginTime datetime, StateValue int, AddTime datetime)",
                "insert into qt_OA_Personnel values ('P1', '1234')",
                "insert into Belrator_UserLimit values ('XS', 'M1', 'PBMS_Report', 'P1', null, 1, null)",
                "insert into Belrator_UserLimit values ('KC', 'M2', 'Other', 'P1', null, 1, null)",
                "insert into Belrator_UserLimit values ('CW', 'M3', 'PBMS_Report', 'P2', null, 1, null)");

            DataTable dt = PhoneRootDb.Phone.GetALLListWeChat("root_wechatall", "1234");

            Assert.Equal("XS", Assert.Single(dt.Rows.Cast<DataRow>())["LimitID"]);
        }

        [Fact]
        public void GetUserListFindsTheUserOfTheWeChatLogin()
        {
            TestDb.Run("root_userlist",
                "create table Belrator_User (LoginID nvarchar(10), UserName nvarchar(10))",
                "insert into Belrator_User values ('W1', N'王')",
                "insert into Belrator_User values ('W2', N'李')");

            DataTable dt = PhoneRootDb.Phone.GetUserList("root_userlist", "W2");

            Assert.Equal("李", Assert.Single(dt.Rows.Cast<DataRow>())["UserName"]);
        }

        // P10 favourites
        [Fact]
        public void GetPtypeCollectionListsTheFavouritesThatMatch()
        {
            TestDb.Run("root_collect",
                "create table Belrator_PtypeCollection (NoteID nvarchar(10), LoginID nvarchar(10), PtypeID nvarchar(10), BtypeBarCode nvarchar(10), BtypeID nvarchar(10), Attachment nvarchar(20), Comment nvarchar(20))",
                "insert into Belrator_PtypeCollection values ('N1', 'L1', 'P1', '', 'B1', 'a.jpg', '')",
                "insert into Belrator_PtypeCollection values ('N2', 'L2', 'P2', '', 'B1', 'b.jpg', '')");

            DataTable dt = PhoneRootDb.Phone.GetPtypeCollection("root_collect", "where LoginID='L1'");

            DataRow row = Assert.Single(dt.Rows.Cast<DataRow>());
            Assert.Equal("N1 P1 a.jpg", string.Join(" ", row["NoteID"], row["PtypeID"], row["Attachment"]));
        }

        [Fact]
        public void DeleteBelrator_PtypeCollectionDropsTheFavouritesOfTheLogin()
        {
            TestDb.Run("root_collectdel",
                "create table Belrator_PtypeCollection (NoteID nvarchar(10), LoginID nvarchar(10))",
                "insert into Belrator_PtypeCollection values ('N1', 'L1')",
                "insert into Belrator_PtypeCollection values ('N2', 'L1')",
                "insert into Belrator_PtypeCollection values ('N3', 'L2')");

            Assert.True(PhoneRootDb.Phone.DeleteBelrator_PtypeCollection("root_collectdel", "L1"));

            Assert.Equal("N3", Assert.Single(PhoneRootDb.Rows("root_collectdel", "select * from Belrator_PtypeCollection"))["NoteID"]);
        }

        // P22 visits: the visit plan and its customers
        [Fact]
        public void VisitPlanStoresThePlanAndItsCustomers()
        {
            TestDb.Run("root_visitplan",
                "create table Belrator_EmBaiCusPlan (Billid nvarchar(10), Name nvarchar(20), ETypeid nvarchar(10), ETypeName nvarchar(10), BillDate nvarchar(20), Comment nvarchar(20), Deleted nvarchar(5), Isstop nvarchar(5))",
                "create table Belrator_EmBaiCusPlan_list (Billid nvarchar(10), Customerid nvarchar(10), CustomerName nvarchar(20), Comment nvarchar(20), Sort nvarchar(5))");
            List<VisitPlan> customers = new List<VisitPlan>
            {
                new VisitPlan { BtypeID = "B1", BtypeName = "甲店", Comment = "c1" },
                new VisitPlan { BtypeID = "B2", BtypeName = "乙店", Comment = "c2" },
            };

            string answer = PhoneRootDb.Phone.VisitPlan("root_visitplan", "E1", "Li", "2024-05-06", "V-1", "周一", "", customers);

            Assert.Contains("\"errno\":0", answer);
            DataRow head = Assert.Single(PhoneRootDb.Rows("root_visitplan", "select * from Belrator_EmBaiCusPlan"));
            Assert.Equal("V-1 周一 E1 Li 2024-05-06", string.Join(" ", head["Billid"], head["Name"], head["ETypeid"], head["ETypeName"], head["BillDate"]));
            Assert.Equal(new[] { "V-1 B1 甲店", "V-1 B2 乙店" },
                PhoneRootDb.Rows("root_visitplan", "select * from Belrator_EmBaiCusPlan_list order by Customerid").Select(r => r["Billid"] + " " + r["Customerid"] + " " + r["CustomerName"]));
        }

        // P23 sign-in: the day's sign-in and the sign-in at a customer
        [Fact]
        public void TodayExistsFindsTheEmployeesSignInOfTheDay()
        {
            TestDb.Run("root_today",
                "create table Belrator_Signing (id int, EmployeeID nvarchar(10), Time datetime)",
                "insert into Belrator_Signing values (1, 'E1', '" + DateTime.Today.AddHours(8).ToString("yyyy-MM-dd HH:mm:ss") + "')",
                "insert into Belrator_Signing values (2, 'E2', '" + DateTime.Today.AddDays(-1).AddHours(8).ToString("yyyy-MM-dd HH:mm:ss") + "')");
            BasePhoneInterface phone = PhoneRootDb.Phone;
            string now = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            Assert.True(phone.TodayExists("root_today", new Model.Belrator_Signing { EmployeeID = "E1", Time = now }));
            Assert.False(phone.TodayExists("root_today", new Model.Belrator_Signing { EmployeeID = "E2", Time = now }));
        }

        [Fact]
        public void AddBtypeSignClosesTheLastSignInAtAnotherCustomer()
        {
            TestDb.Run("root_btypesign",
                "create table Belrator_Signing (id int, EmployeeID nvarchar(10), btypeId nvarchar(20), Time nvarchar(20), endTime datetime, Remarks nvarchar(5))",
                "insert into Belrator_Signing values (1, 'E1', 'B2', '', null, '')",
                "insert into Belrator_Signing values (2, 'E1', 'B3', '', null, '')",
                "insert into Belrator_Signing values (3, 'E1', 'B1', '', null, '')",
                "insert into Belrator_Signing values (4, 'E2', 'B4', '', null, '')");

            Assert.True(PhoneRootDb.Phone.AddBtypeSign("root_btypesign", "E1", "B1", "35", "路口"));

            Assert.Equal(new[] { "1 B2  ", "2 路口 35 2", "3 B1  ", "4 B4  " },
                PhoneRootDb.Rows("root_btypesign", "select * from Belrator_Signing order by id").Select(r => r["id"] + " " + r["btypeId"] + " " + r["Time"] + " " + r["Remarks"]));
        }

        // P24 customer notes: a note and its completion
        [Fact]
        public void InsertDataStoresTheNoteOfTheCustomer()
        {
            TestDb.Run("root_note",
                "create table Belrator_Operation (NoteID nvarchar(40), LoginID nvarchar(10), BtypeId nvarchar(10), OperDate datetime, Content nvarchar(50), Comment nvarchar(50))");

            Assert.True(PhoneRootDb.Phone.InsertData("root_note", "L1", "B1", "补货", "周五前"));

            DataRow row = Assert.Single(PhoneRootDb.Rows("root_note", "select * from Belrator_Operation"));
            Assert.Equal("L1 B1 补货 周五前", string.Join(" ", row["LoginID"], row["BtypeId"], row["Content"], row["Comment"]));
            Assert.NotEqual("", row["NoteID"]);
        }

        [Fact]
        public void FinishDataMarksTheNoteDone()
        {
            TestDb.Run("root_finish",
                "create table Finish (NoteID nvarchar(10), LoginID nvarchar(10), Date datetime, Comment nvarchar(50))",
                "insert into Finish values ('N1', '', null, '')",
                "insert into Finish values ('N2', '', null, '')");

            Assert.True(PhoneRootDb.Phone.FinishData("root_finish", "L1", "N1", "已办"));

            Assert.Equal(new[] { "N1 L1 已办", "N2  " },
                PhoneRootDb.Rows("root_finish", "select * from Finish order by NoteID").Select(r => r["NoteID"] + " " + r["LoginID"] + " " + r["Comment"]));
        }

        // P25 photos: the sign-in pictures of a bill and the customers of a plan
        [Fact]
        public void UploadImageExistsFindsTheSignInPicturesOfTheBill()
        {
            TestDb.Run("root_signimg",
                "create table BELRATOR_SignImg (id int, BillNumberID nvarchar(10))",
                "insert into BELRATOR_SignImg values (1, 'Q1')");
            BasePhoneInterface phone = PhoneRootDb.Phone;

            Assert.True(phone.UploadImageExists("root_signimg", "Q1"));
            Assert.False(phone.UploadImageExists("root_signimg", "Q2"));
        }

        [Fact]
        public void UploadImageDeleteDropsThePicturesOfTheBill()
        {
            TestDb.Run("root_signimgdel",
                "create table BELRATOR_SignImg (id int, BillNumberID nvarchar(10))",
                "insert into BELRATOR_SignImg values (1, 'Q1')",
                "insert into BELRATOR_SignImg values (2, 'Q1')",
                "insert into BELRATOR_SignImg values (3, 'Q2')");

            Assert.True(PhoneRootDb.Phone.UploadImageDelete("root_signimgdel", "Q1"));

            Assert.Equal(3, Convert.ToInt32(Assert.Single(PhoneRootDb.Rows("root_signimgdel", "select * from BELRATOR_SignImg"))["id"]));
        }

        [Fact]
        public void UpLoadImagelistExistsFindsTheCustomersOfThePlan()
        {
            TestDb.Run("root_planlist",
                "create table Belrator_EmBaiCusPlan_list (BillNumberID nvarchar(10), Customerid nvarchar(10))",
                "insert into Belrator_EmBaiCusPlan_list values ('V1', 'B1')");
            BasePhoneInterface phone = PhoneRootDb.Phone;

            Assert.True(phone.UpLoadImagelistExists("root_planlist", "V1"));
            Assert.False(phone.UpLoadImagelistExists("root_planlist", "V2"));
        }

        [Fact]
        public void UpLoadImagelistDeleteDropsTheCustomersOfThePlan()
        {
            TestDb.Run("root_planlistdel",
                "create table Belrator_EmBaiCusPlan_list (BillNumberID nvarchar(10), Customerid nvarchar(10))",
                "insert into Belrator_EmBaiCusPlan_list values ('V1', 'B1')",
                "insert into Belrator_EmBaiCusPlan_list values ('V2', 'B2')");

            Assert.True(PhoneRootDb.Phone.UpLoadImagelistDelete("root_planlistdel", "V1"));

            Assert.Equal("V2", Assert.Single(PhoneRootDb.Rows("root_planlistdel", "select * from Belrator_EmBaiCusPlan_list"))["BillNumberID"]);
        }

        // The id is text here: the stand-in, unlike SQL Server, does not match an int column with '2'.
        [Fact]
        public void GetImageTypeByIdReadsThePictureRecord()
        {
            TestDb.Run("root_imgtype",
                "create table BELRATOR_SignImg (id nvarchar(10), BillNumberID nvarchar(10), ImgType nvarchar(10))",
                "insert into BELRATOR_SignImg values ('1', 'Q1', N'门头')",
                "insert into BELRATOR_SignImg values ('2', 'Q1', N'货架')");

            DataTable dt = PhoneRootDb.Phone.GetImageTypeById("root_imgtype", "2");

            Assert.Equal("货架", Assert.Single(dt.Rows.Cast<DataRow>())["ImgType"]);
        }

        // P26 notices: the notices, promotions and recommendations
        [Fact]
        public void ManageNoticeGetListGivesTheNoticesWithTheirPeriodAndAuthor()
        {
            TestDb.Run("root_notice",
                "create table Belrator_Notice (Noticeid int, NoticeTitle nvarchar(20), NoticeContent nvarchar(50), NoticeContentStarTime datetime, NoticeContentEndTime datetime, Productline nvarchar(10), NoticeStarTime nvarchar(10), NoticeEndTime nvarchar(10), isFixedTime int, PromoteFixedTime nvarchar(10), PromoteSchedulingTime nvarchar(10), PromoteTimeStart nvarchar(10), PromoteTimeEnd nvarchar(10), KSNumber nvarchar(10))",
                "create table Mobile_User (PKID nvarchar(10), UserName nvarchar(10))",
                "insert into Mobile_User values ('K1', N'张')",
                "insert into Belrator_Notice values (1, N'放假', N'五一', '2024-05-01', '2024-05-05', 'L1', '', '', 0, '', '', '', '', 'K1')",
                "insert into Belrator_Notice values (2, N'盘点', N'月底', '2024-05-30', '2024-05-31', 'L2', '', '', 0, '', '', '', '', 'K1')");

            DataTable dt = PhoneRootDb.Phone.ManageNoticeGetList("root_notice", "Productline='L1'");

            DataRow row = Assert.Single(dt.Rows.Cast<DataRow>());
            Assert.Equal("1 放假 2024-05-01 ~ 2024-05-05 L1 张", string.Join(" ", row["PromoteID"], row["PromoteTitle"], row["PromoteDate"], row["PromotePosition"], row["BName"]));
        }

        [Fact]
        public void ManagePromotionGetListGivesThePromotionsWithTheirPeriodAndAuthor()
        {
            TestDb.Run("root_promo",
                "create table Belrator_ActionBoard (Boardid int, BoardTitle nvarchar(20), BoardContent nvarchar(50), BoardStarDate datetime, BoardEndDate datetime, TypeID nvarchar(10), BoardSchedulingStart nvarchar(10), BoardSchedulingEnd nvarchar(10), isFixedTime int, BoardRepeatDate nvarchar(10), BoardSchedulingTime nvarchar(10), TimeStart nvarchar(10), TimeEnd nvarchar(10), KSNumber nvarchar(10))",
                "create table Mobile_User (PKID nvarchar(10), UserName nvarchar(10))",
                "insert into Mobile_User values ('K1', N'张')",
                "insert into Belrator_ActionBoard values (7, N'满减', N'满百减十', '2024-06-01', '2024-06-18', 'T1', '', '', 1, '', '', '', '', 'K1')");

            DataTable dt = PhoneRootDb.Phone.ManagePromotionGetList("root_promo", "");

            DataRow row = Assert.Single(dt.Rows.Cast<DataRow>());
            Assert.Equal("7 满减 2024-06-01 ~ 2024-06-18 T1 张", string.Join(" ", row["PromoteID"], row["PromoteTitle"], row["PromoteDate"], row["PromotePosition"], row["BName"]));
        }

        [Fact]
        public void ManageRecommendedGetListGivesTheRecommendationsThatMatch()
        {
            TestDb.Run("root_recommend",
                "create table Belrator_Recommended (Recommendedid int, RecommendedTitle nvarchar(20), RecommendedContent nvarchar(50), BoardStarDate datetime, BoardEndDate datetime, TypeID nvarchar(10), BoardSchedulingStart nvarchar(10), BoardSchedulingEnd nvarchar(10), isFixedTime int, BoardRepeatDate nvarchar(10), BoardSchedulingTime nvarchar(10), TimeStart nvarchar(10), TimeEnd nvarchar(10), KSNumber nvarchar(10))",
                "create table Mobile_User (PKID nvarchar(10), UserName nvarchar(10))",
                "insert into Belrator_Recommended values (3, N'新品', N'夏装', '2024-07-01', '2024-07-31', 'T1', '', '', 0, '', '', '', '', 'K9')",
                "insert into Belrator_Recommended values (4, N'旧品', N'冬装', '2024-01-01', '2024-01-31', 'T2', '', '', 0, '', '', '', '', 'K9')");

            DataTable dt = PhoneRootDb.Phone.ManageRecommendedGetList("root_recommend", "TypeID='T1'");

            DataRow row = Assert.Single(dt.Rows.Cast<DataRow>());
            Assert.Equal("3 新品 2024-07-01 ~ 2024-07-31", string.Join(" ", row["PromoteID"], row["PromoteTitle"], row["PromoteDate"]));
            Assert.Equal(DBNull.Value, row["BName"]);
        }
    }

    /// <summary>
    /// Rules, branches and refusals that the root's jobs rest on.
    /// </summary>
    [Collection("Database")]
    public class PhoneRootJobRules
    {
        [Fact]
        public void RegisterRefusesAPhoneOnceTheLicenceHasRunOut()
        {
            PhoneRootDb.SetPoint("root_v_expired", 1, 0, "", "2020-01-01", "", "5");
            PhoneRootDb.AccountSet("root_reg_expired", "root_v_expired", 0);

            Assert.Equal("3", PhoneRootDb.Phone.Register("root_reg_expired", "0", "860001", "MI", "139", "L1", "Li", "Li"));
            Assert.Empty(PhoneRootDb.Rows("root_reg_expired", "select * from PhoneBaoMing"));
        }

        [Fact]
        public void RegisterRefusesAPhoneBeyondTheLicensedCount()
        {
            PhoneRootDb.SetPoint("root_v_full", 1, 0, "", "2099-12-31", "", "1");
            PhoneRootDb.AccountSet("root_reg_full", "root_v_full", 2);

            Assert.Equal("2", PhoneRootDb.Phone.Register("root_reg_full", "0", "860001", "MI", "139", "L1", "Li", "Li"));
            Assert.Empty(PhoneRootDb.Rows("root_reg_full", "select * from PhoneBaoMing"));
        }

        [Fact]
        public void IfbangBindsAnewAPhoneWhoseBindingWasDeleted()
        {
            PhoneRootDb.PhoneBaoMing("root_ifbang_del");
            TestDb.Run("root_ifbang_del", "insert into PhoneBaoMing (Guid, Loginid, IMEI, Ifdel) values ('G1', 'L1', '860001', 1)");

            Assert.True(PhoneRootDb.Phone.ifbang("root_ifbang_del", "G2", "0", "860001", "L2", "Wang", "Wang", "MI", "139"));

            Assert.Equal(new[] { "G1 L1", "G2 L2" }, PhoneRootDb.Rows("root_ifbang_del", "select * from PhoneBaoMing order by Guid").Select(r => r["Guid"] + " " + r["Loginid"]));
        }

        [Fact]
        public void InsertUserWithoutAStopMarkLeavesItEmpty()
        {
            PhoneRootDb.PhoneBaoMing("root_insertuser0");

            Assert.True(PhoneRootDb.Phone.InsertUser("root_insertuser0", "G1", "L1", "Li", "860001", "MI", "139", " ", "Li"));

            Assert.Equal(DBNull.Value, Assert.Single(PhoneRootDb.Rows("root_insertuser0", "select * from PhoneBaoMing"))["Ifstop"]);
        }

        [Fact]
        public void UpdateDelarsPasswordRefusesAWrongOldPassword()
        {
            TestDb.Run("root_pwd_wrong",
                "create table S_user (LoginID nvarchar(10), PassWord nvarchar(20))",
                "insert into S_user values ('L1', 'old')");

            Assert.Equal("旧密码不正确!", PhoneRootDb.Phone.UpdateDelarsPassword("root_pwd_wrong", "L1", "guess", "new"));

            Assert.Equal("old", Assert.Single(PhoneRootDb.Rows("root_pwd_wrong", "select * from S_user"))["PassWord"]);
        }

        [Fact]
        public void GetListWeChatRefusesAnUnknownCode()
        {
            TestDb.Run("root_wechat_bad",
                "create table qt_OA_Personnel (PersonnelID nvarchar(10), Number nvarchar(10))",
                "insert into qt_OA_Personnel values ('P1', '1234')");

            Assert.Equal("1111", PhoneRootDb.Phone.GetListWeChat("root_wechat_bad", "Report", "9999").returnvalue);
        }

        [Fact]
        public void VisitPlanWithoutCustomersFailsButKeepsThePlanHead()
        {
            TestDb.Run("root_visitplan0",
                "create table Belrator_EmBaiCusPlan (Billid nvarchar(10), Name nvarchar(20), ETypeid nvarchar(10), ETypeName nvarchar(10), BillDate nvarchar(20), Comment nvarchar(20), Deleted nvarchar(5), Isstop nvarchar(5))",
                "create table Belrator_EmBaiCusPlan_list (Billid nvarchar(10), Customerid nvarchar(10), CustomerName nvarchar(20), Comment nvarchar(20), Sort nvarchar(5))");

            string answer = PhoneRootDb.Phone.VisitPlan("root_visitplan0", "E1", "Li", "2024-05-06", "V-1", "周一", "", new List<VisitPlan>());

            Assert.Contains("\"errno\":2020", answer);
            Assert.Single(PhoneRootDb.Rows("root_visitplan0", "select * from Belrator_EmBaiCusPlan"));
        }

        [Fact]
        public void AddBTypeVisitRefusesAPlanTheUserHasInThePeriod()
        {
            TestDb.Run("root_addvisit",
                "create table Belrator_EmBaiCusPlan (Sort int, Billid nvarchar(10))",
                "create table Belrator_EmBaiPlan (VisitType nvarchar(2), KSNumber nvarchar(10), BillDate nvarchar(20), AllowDateStart nvarchar(20), AllowDateEnd nvarchar(20))",
                "insert into Belrator_EmBaiPlan values ('1', 'E1', '2024-05-08', '', '')");
            List<AddBTypeVisitLisit> customers = new List<AddBTypeVisitLisit> { new AddBTypeVisitLisit { BTypeID = "B1", BTypeName = "甲店", Sort = "1", Comment = "" } };

            Assert.Equal("Repeat", PhoneRootDb.Phone.AddBTypeVisit("root_addvisit", "2024-05-06", "2024-05-12", "2024-05-06", "V-1", "E1", "Li", customers));
        }

        [Fact]
        public void AddBTypeVisitWritesThePlanHeadAndItsCustomers()
        {
            TestDb.Run("root_addvisit2",
                "create table Belrator_EmBaiCusPlan (Sort int, Billid nvarchar(10), Customerid nvarchar(10), CustomerName nvarchar(20), Addperson nvarchar(10), AddDate nvarchar(20))",
                "create table Belrator_EmBaiPlan (VisitPlanID nvarchar(10), VisitType nvarchar(2), VisitAllowSpace nvarchar(10), Billtype nvarchar(2), DefaultSpace nvarchar(10), BillNumberID nvarchar(10), Visitid nvarchar(10), VisitPositionID nvarchar(10), KSNumber nvarchar(10), FileType nvarchar(10), "
                    + "BillDate nvarchar(20), AllowDateStart nvarchar(20), AllowDateEnd nvarchar(20), Issubmit nvarchar(2), Status nvarchar(2), Operator nvarchar(10), AddDate nvarchar(20), Productionline nvarchar(10), StandardPosition nvarchar(10))");
            List<AddBTypeVisitLisit> customers = new List<AddBTypeVisitLisit> { new AddBTypeVisitLisit { BTypeID = "B1", BTypeName = "甲店", Sort = "1", Comment = "" } };

            Assert.Equal("Right", PhoneRootDb.Phone.AddBTypeVisit("root_addvisit2", "2024-05-06", "2024-05-12", "2024-05-06", "V-1", "E1", "Li", customers));

            DataRow head = Assert.Single(PhoneRootDb.Rows("root_addvisit2", "select * from Belrator_EmBaiPlan"));
            Assert.Equal("V-1 E1 Li 2024-05-12", head["BillNumberID"] + " " + head["KSNumber"] + " " + head["Operator"] + " " + head["AllowDateEnd"]);
            Assert.Equal("B1", Assert.Single(PhoneRootDb.Rows("root_addvisit2", "select * from Belrator_EmBaiCusPlan"))["Customerid"]);
        }

        [Fact]
        public void SavedataWithoutALongitudeWritesNothing()
        {
            TestDb.Run("root_gps", "create table BELRATOR_GPSINFO (btypeid nvarchar(10), Longitude nvarchar(20), Latitude nvarchar(20), AddTime datetime)");

            Assert.True(PhoneRootDb.Phone.savedata("root_gps", "B1", "", "39.9"));

            Assert.Empty(PhoneRootDb.Rows("root_gps", "select * from BELRATOR_GPSINFO"));
        }
    }
}
