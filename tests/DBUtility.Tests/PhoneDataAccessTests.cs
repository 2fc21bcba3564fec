using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using DBUtility.PhoneInterface;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace DBUtility.Tests
{
    /// <summary>
    /// The data-access classes beside the phone family. The start makes them by name, so the
    /// tests make them with new; each test has a database of its own, named "pd_…".
    /// </summary>
    internal static class PhoneDataAccessDb
    {
        /// <summary>
        /// The folder of the phone's data files: the LocalPgsqlDb / fileurl setting less its
        /// "Data Source=" prefix.
        /// </summary>
        public static string DataFolder(string setting)
        {
            string folder = ConfigurationManager.AppSettings[setting].Substring(12);
            Directory.CreateDirectory(folder);
            return folder;
        }
    }

    [Collection("Database")]
    public class LoginIFJobs
    {
        [Fact]
        public void GetLoginIsTrueOnlyForTheUsersOwnPassword()
        {
            TestDb.Run("pd_login",
                "create table HH_Employee (userid varchar(20), code varchar(20), Password varchar(20), status int)",
                "insert into HH_Employee values ('wang', 'wang', 'secret', 1)");
            LoginIF login = new LoginIF();

            Assert.True(login.GetLogin("pd_login", "wang", "secret"));
            Assert.False(login.GetLogin("pd_login", "wang", "guess"));
        }

        [Fact]
        public void UpdatePasswordChangesItWhenTheOldOneMatches()
        {
            DbHelperSQL db = TestDb.Run("pd_password",
                "create table HH_Employee (userid varchar(20), code varchar(20), Password varchar(20), status int)",
                "insert into HH_Employee values ('li', 'li', 'old', 1)");

            Assert.Equal("1", new LoginIF().UpdatePassword("pd_password", "li", "old", "new"));
            Assert.Equal("new", db.GetSingle("select Password from HH_Employee where code = 'li'"));
        }

        [Fact]
        public void UpdatePasswordRefusesAWrongOldPasswordAndAnUnknownUser()
        {
            DbHelperSQL db = TestDb.Run("pd_password2",
                "create table HH_Employee (userid varchar(20), code varchar(20), Password varchar(20), status int)",
                "insert into HH_Employee values ('li', 'li', 'old', 1)");
            LoginIF login = new LoginIF();

            Assert.Equal("-92", login.UpdatePassword("pd_password2", "li", "wrong", "new"));
            Assert.Equal("", login.UpdatePassword("pd_password2", "nobody", "old", "new"));
            Assert.Equal("old", db.GetSingle("select Password from HH_Employee where code = 'li'"));
        }
    }

    /// <summary>
    /// Registration, binding and trial checks (P1): they stay in force and refuse.
    /// </summary>
    [Collection("Database")]
    public class PhoneRegistrationChecks
    {
        [Fact]
        public void BelratorDataRefusesAPhoneBoundToAUserWhoHasLeft()
        {
            TestDb.Run("pd_bound",
                "create table Belrator_UseUser (GUID varchar(40), LoginId varchar(20), imie varchar(20), isstop int)",
                "insert into Belrator_UseUser values ('g1', 'wang', '860001', 0)",
                "create table Belrator_UseUserInfo (Tel varchar(20), IfIN varchar(2))",
                "insert into Belrator_UseUserInfo values ('860001', '0')");

            string answer = new Belrator_Data().Register("pd_bound", "0", "860001", "Android", "1", "zhang", "Zhang", "Zhang");

            Assert.Equal("当前IMEI已绑定，绑定号码为", answer);
        }

        [Fact]
        public void NewBelratorDataRefusesALostPhone()
        {
            TestDb.Run("pd_lost",
                "create table register (imie varchar(20), isstop varchar(2), MODIFYDT varchar(30), IIDDDD varchar(20))",
                "insert into register values ('860002', '0', null, '1')");

            string answer = new NEWBelrator_Data().Register("pd_lost", "0", "860002", "Android", "1", "zhang", "Zhang", "Zhang");

            Assert.Equal("第一次用,您的手机处于流失状态,请联系销售商!", answer);
        }

        [Fact]
        public void BelratorVirtualDataRefusesWhenTheTrialIsOver()
        {
            TestDb.Run("Pub_TelLogin",
                "create table SYS_CONFIG (CODE varchar(20), USERACCOUNT varchar(10), VIRTUALNAME varchar(20))",
                "insert into SYS_CONFIG values ('admin', '5', 'pd_trial')",
                "create table INFO_PHONELOGIN (IFISSTOP varchar(2), virtualname varchar(20), PHONENUM varchar(20), ifdelect varchar(2), ifhave int)",
                "create table INFO_USER_PHONELOGIN (LOGINID varchar(20), CODE varchar(20), FIRSTMATCH varchar(30), EXPIRY varchar(60), IMIECODE varchar(20), ifhave int, virtualname varchar(20))",
                "insert into INFO_USER_PHONELOGIN values ('pd_trial', '', '" + DateTime.Now.AddDays(-30).ToString("yyyy-MM-dd") + "', '', '', 0, 'pd_trial')");

            string answer = new Belrator_VirtualData().Register("Pub_TelLogin", "0", "860003", "Android", "1", "zhang", "Zhang", "Zhang", "pd_trial");

            Assert.Equal("授权过期，请联系产品供应商.", answer);
        }

        [Fact]
        public void TheBindingStampHasNoKey()
        {
            Belrator_Register register = new Belrator_Register();

            Assert.Equal("", Belrator_Register.Key);
            Assert.ThrowsAny<Exception>(() => register.MD5Encrypt(register.GetPCMACaddress(), Belrator_Register.Key));
        }

        // The count of a tenant is taken within that tenant.
        [Fact]
        public void NewBelratorRegisterCountsEachTenantApart()
        {
            DbHelperSQL db = TestDb.Run("pd_newregister",
                "create table NewBelrator_Register (ID int, Guid varchar(40), Loginid varchar(20), UserName varchar(20), Imie varchar(20), PhoneType varchar(20), PhoneTel varchar(20), UsePeople int, UpdateTime varchar(30), VirtualNAme varchar(20))",
                "insert into NewBelrator_Register (ID, Imie, UsePeople, VirtualNAme) values (1, '860011', 3, 'A')",
                "insert into NewBelrator_Register (ID, Imie, UsePeople, VirtualNAme) values (2, '860012', 3, 'A')",
                "insert into NewBelrator_Register (ID, Imie, UsePeople, VirtualNAme) values (3, '860013', 5, 'B')");
            NewBelrator_Register register = new NewBelrator_Register();

            Assert.Equal(new[] { 2, 1 }, new[] { register.GetUserRegisterCount(db, "A"), register.GetUserRegisterCount(db, "B") });
        }
    }

    [Collection("Database")]
    public class PhoneBillIndexAndSubmitJobs
    {
        [Fact]
        public void InsertBillIndexWritesTheHeaderAndItsLines()
        {
            DbHelperSQL db = TestDb.Run("pd_billindex",
                "create table YanhuoBillIndex (Num int)",
                "insert into YanhuoBillIndex values (7)",
                "create table Belrator_Bill_Info (Num int, BillNumberID varchar(20))",
                "insert into Belrator_Bill_Info values (7, 'B100')",
                "create table Belrator_BillIndex (Num int identity(1,1), BillNumberID varchar(20), LoginId varchar(20), LoginName varchar(20), UserTypeID varchar(20), UserFullName varchar(20), LoginDate varchar(30), BillDate varchar(30), BillType varchar(20), BillTypeid varchar(20), BTypeID varchar(20), KTypeID varchar(20), KTypeID2 varchar(20), ETypeID varchar(20), DTypeid varchar(20), PreferenceMoney varchar(20), PayATypeID varchar(20), PayATypeName varchar(20), PayMoney varchar(20), PriceTrack varchar(20), Remarks varchar(50), State varchar(10))",
                "create table Belrator_BillIndex_List (Num int identity(1,1), BillNumberID varchar(20), DetailRowID varchar(20), DetailType_ varchar(20), PTypeID_ varchar(20), PTypeName varchar(50), KTypeID_ varchar(20), KTypeID2_ varchar(20), UnitID_ varchar(20), UintNum varchar(20), UintName varchar(20), UintRate varchar(20), PDAQty varchar(20), PDAPrice varchar(20), PDADiscount varchar(20), PDADistPrice varchar(20), Comment varchar(50))");
            Model.Belrator_BillIndex bill = new Model.Belrator_BillIndex { BillNumberID = "B100", LoginId = "wang", BillType = "11", BTypeID_ = "C1", Comment = "王's order" };
            List<Model.Belrator_BillIndex_List> lines = new List<Model.Belrator_BillIndex_List>
            {
                new Model.Belrator_BillIndex_List { BillNumberID = "B100", PTypeID_ = "P1", PTypeName = "耳机", PDAQty = "2", PDAPrice = "9.5" },
                new Model.Belrator_BillIndex_List { BillNumberID = "B100", PTypeID_ = "P2", PTypeName = "手机", PDAQty = "1", PDAPrice = "999" },
            };

            int rows = new Belrator_BillIndex().Insert_BillIndex("pd_billindex", bill, lines, "LanriRix");

            Assert.Equal(3, rows);
            Assert.Equal(0, Convert.ToInt32(db.GetSingle("select count(*) from YanhuoBillIndex")));
            DataTable header = db.Query("select BillNumberID, LoginId, BTypeID, Remarks, State from Belrator_BillIndex").Tables[0];
            Assert.Equal(new object[] { "B100", "wang", "C1", "王's order", DBNull.Value }, header.Rows.Cast<DataRow>().Single().ItemArray);
            DataTable detail = db.Query("select PTypeID_, PTypeName, PDAQty from Belrator_BillIndex_List where BillNumberID = 'B100' order by PTypeID_").Tables[0];
            Assert.Equal(new[] { "P1 耳机 2", "P2 手机 1" }, detail.Rows.Cast<DataRow>().Select(r => r[0] + " " + r[1] + " " + r[2]).ToArray());
        }

        [Fact]
        public void PostingCallsThePostingProcedureForTheVouchersBillOnly()
        {
            TestDb.Run("pd_posting",
                "create table STock_v_page_BillQuery (vchcode varchar(20), BillNumberID varchar(20), To_BillNumberID varchar(20))",
                "insert into STock_v_page_BillQuery values ('V1', '501', '601')");
            SubmitBill submit = new SubmitBill();

            Assert.Equal(0, submit.Posting("pd_posting", "V9").Rows.Count);
            Exception posting = Assert.ThrowsAny<Exception>(() => submit.Posting("pd_posting", "V1"));
            Assert.Contains("Stock_p_PostingNew_App", posting.Message);
        }

        [Fact]
        public void IsSubmitBillDependsOnTheCheckProcedureExceptForTypesWhoseResultIsDropped()
        {
            TestDb.Run("pd_submit", "create table Nothing (Id int)");
            SubmitBill submit = new SubmitBill();

            // The stand-in holds no stored procedure, so every check procedure fails.
            Assert.False(submit.IsSubmitBill("pd_submit", "501", "10", "LanriRix", ""));
            Assert.False(submit.IsSubmitBill("pd_submit", "501", "11", "LanriRix", ""));
            Assert.True(submit.IsSubmitBill("pd_submit", "501", "17", "LanriRix", ""));
        }

        [Fact]
        public void UpdateBillStoresTheSignatureImageOfTheBill()
        {
            DbHelperSQL db = TestDb.Run("pd_sign",
                "create table Belrator_BillIndex (BillNumberID varchar(20), Aduit2 image)",
                "insert into Belrator_BillIndex values ('B7', null)",
                "insert into Belrator_BillIndex values ('B8', null)");
            byte[] image = { 0x89, 0x50, 0x4e, 0x47, 0, 1, 2 };

            Assert.Equal(1, new Belrator_BillIndex().UpdateBill("pd_sign", "B7", image));
            Assert.Equal(image, (byte[])db.GetSingle("select Aduit2 from Belrator_BillIndex where BillNumberID = 'B7'"));
            Assert.Null(db.GetSingle("select Aduit2 from Belrator_BillIndex where BillNumberID = 'B8'"));
        }
    }

    [Collection("Database")]
    public class PhoneAttendanceNoticeAndLookupJobs
    {
        [Fact]
        public void SubmitUserKaoQinRecordsTheSignOutWithItsPlace()
        {
            string today = DateTime.Now.ToString("yyyy-MM-dd");
            DbHelperSQL db = TestDb.Run("pd_kaoqin",
                "create table Belrator_UserKaoQin (ID int identity(1,1), UserID varchar(20), [Datetime] varchar(20), [Time] varchar(30), SingnType varchar(2), SignTime varchar(20), State varchar(2), Longitude varchar(20), Latitude varchar(20), Address varchar(50), Distance varchar(20), Image1 varchar(50), Image2 varchar(50), Image3 varchar(50), SAY varchar(50), mobilephone varchar(20), name varchar(20), LoginID varchar(20))",
                "create table BelratorWeek (weeksday varchar(60), dates varchar(2), WorkStartTime varchar(30), WorkEndTime varchar(30))",
                "insert into BelratorWeek values ('周日周一周二周三周四周五周六', '0', '2020-01-01 09:00:00', '2020-01-01 18:00:00')",
                "insert into BelratorWeek values ('" + today + "', '1', null, null)",
                "create table Belrator_KaoqinloginIDs (flag varchar(2), loginID varchar(20))",
                "insert into Belrator_KaoqinloginIDs values ('0', 'wang')",
                "create table Belrator_AttendanceDays ([Time] datetime, startTime varchar(5), endTime varchar(5), offtime varchar(5), offendTime varchar(5))");

            List<Model.JsonClass.ReturnList> answer = new Belrator_UserKaoQin().SubmitUserKaoQin("pd_kaoqin", "LanriRix", "wang", "2", "118.1", "24.5", "厦门", "12", "", "", "", "", "13800000000");

            Assert.Equal("TRUE", answer.Single().Success);
            Assert.Equal("您已签到下班", new Belrator_UserKaoQin().SubmitUserKaoQin("pd_kaoqin", "LanriRix", "wang", "2", "118.1", "24.5", "厦门", "12", "", "", "", "", "13800000000").Single().Detail);
            DataTable row = db.Query("select UserID, [Datetime], SingnType, State, Longitude, Latitude, Address, mobilephone from Belrator_UserKaoQin").Tables[0];
            Assert.Equal(new object[] { "wang", today, "2", "3", "118.1", "24.5", "厦门", "13800000000" }, row.Rows.Cast<DataRow>().Single().ItemArray);
        }

        [Fact]
        public void SubmitUserKaoQinRefusesAUserWithoutTheRightToSignIn()
        {
            string today = DateTime.Now.ToString("yyyy-MM-dd");
            DbHelperSQL db = TestDb.Run("pd_kaoqin2",
                "create table Belrator_UserKaoQin (UserID varchar(20), [Datetime] varchar(20), SingnType varchar(2), mobilephone varchar(20), name varchar(20), LoginID varchar(20))",
                "create table BelratorWeek (weeksday varchar(60), dates varchar(2))",
                "insert into BelratorWeek values ('周日周一周二周三周四周五周六', '0')",
                "insert into BelratorWeek values ('" + today + "', '1')",
                "create table Belrator_KaoqinloginIDs (flag varchar(2), loginID varchar(20))");

            Model.JsonClass.ReturnList answer = new Belrator_UserKaoQin().SubmitUserKaoQin("pd_kaoqin2", "LanriRix", "zhao", "1", "", "", "", "", "", "", "", "", "13900000000").Single();

            Assert.Equal(new[] { "5", "您没有签到权限" }, new[] { answer.Success, answer.Detail });
            Assert.Equal(0, Convert.ToInt32(db.GetSingle("select count(*) from Belrator_UserKaoQin")));
        }

        [Fact]
        public void GetDealersNoticeListsTheUsersCurrentNoticesNewestFirst()
        {
            TestDb.Run("pd_notice",
                "create table DSMSNotice (NoticeID varchar(10), LoginID varchar(20), LoginName varchar(20), CreateTime datetime, BeginDate varchar(20), EndDate varchar(20), NoticeTitle varchar(50), NoticeContent varchar(200), Priority varchar(2), Image varchar(50), Comment varchar(50), DSStatus int)",
                "insert into DSMSNotice values ('1', 'd01', 'Shop', '2024-03-01 08:00:00', '2024-03-01', '2024-03-31', 'Spring', 'Sale', '1', null, 'c', 1)",
                "insert into DSMSNotice values ('2', 'd01', 'Shop', '2024-03-05 08:00:00', '2024-03-02', '2024-03-20', 'Phones', 'New', '2', 'a.png', null, 1)",
                "insert into DSMSNotice values ('3', 'd01', 'Shop', '2024-03-06 08:00:00', '2024-03-01', '2024-03-31', 'Stopped', 'x', '1', null, null, 0)",
                "insert into DSMSNotice values ('4', 'd01', 'Shop', '2024-03-07 08:00:00', '2024-03-12', '2024-03-31', 'Later', 'x', '1', null, null, 1)",
                "insert into DSMSNotice values ('5', 'd02', 'Other', '2024-03-07 08:00:00', '2024-03-01', '2024-03-31', 'Other', 'x', '1', null, null, 1)");

            List<Belrator_DealersNotice.DealersNotice> notices = new Belrator_DealersNotice().GetDealersNotice("d01", "2024-03-10", "2024-03-15", "pd_notice");

            Assert.Equal(new[] { "2", "1" }, notices.Select(n => n.NoticeID).ToArray());
            Assert.Equal(new[] { "a.png", "" }, notices.Select(n => n.Image).ToArray());
            Assert.Equal(new[] { "", "c" }, notices.Select(n => n.Comment).ToArray());
        }

        [Fact]
        public void GetPTypeImageGivesTheProductsLatestPictures()
        {
            TestDb.Run("pd_pic",
                "create table BelratorPriceType_RalmevelPic (wltpic_barcode varchar(20), wltpic_pic varchar(50), wltpic_times int)",
                "insert into BelratorPriceType_RalmevelPic values ('690', 'a.jpg', 1)",
                "insert into BelratorPriceType_RalmevelPic values ('690', 'b.jpg', 3)",
                "insert into BelratorPriceType_RalmevelPic values ('690', 'c.jpg', 2)",
                "insert into BelratorPriceType_RalmevelPic values ('691', 'd.jpg', 9)");

            DataTable pictures = new UpdateRalmevelDatabase().GetPTypeImage("pd_pic", "LanriRix", "690", "2");

            Assert.Equal(new[] { "b.jpg", "c.jpg" }, pictures.Rows.Cast<DataRow>().Select(r => (string)r["wltpic_pic"]).ToArray());
        }

        [Fact]
        public void GetTimesGivesTheServerTimeOnlyOnceTheUpdateFileExists()
        {
            TestDb.Run("pd_time", "create table BasicInformation (Id int)", "insert into BasicInformation values (1)");
            string marker = Path.Combine(PhoneDataAccessDb.DataFolder("fileurl"), "pd_timeSupdate.xml");
            File.Delete(marker);
            GetDBtime time = new GetDBtime();

            Assert.Equal("-1", time.GetTimes("pd_time"));
            File.WriteAllText(marker, "<update/>");
            Assert.Equal(DateTime.Now.Date, DateTime.Parse(time.GetTimes("pd_time")).Date);
        }

        [Fact]
        public void NewTestZTKnowsTheAccountSetsThatHaveACostCode()
        {
            TestDb.Run("SQLServerTest",
                "create table Base_Storage (ID int, Code varchar(20), Name varchar(20), costcode varchar(20), CreateDate datetime)",
                "insert into Base_Storage values (1, 'ZT01', 'Xiamen', 'C01', '2024-01-01')",
                "insert into Base_Storage values (2, 'ZT02', 'Fuzhou', null, '2024-01-01')",
                "insert into Base_Storage values (3, 'ZT03', 'Quanzhou', 'NULL', '2024-01-01')");
            NewTestZT zt = new NewTestZT();

            Assert.Equal(new[] { true, false, false, false }, new[] { "ZT01", "ZT02", "ZT03", "ZT04" }.Select(zt.GetList).ToArray());
            Assert.True(zt.GetListvirytual("ZT02", "Fuzhou"));
            Assert.False(zt.GetListvirytual("ZT02", "Xiamen"));
        }
    }

    /// <summary>
    /// The base data for the phone as a SQLite file (P29) and the sync by table (P30).
    /// </summary>
    [Collection("Database")]
    public class PhoneBaseDataSyncJobs
    {
        [Fact]
        public void SQLServerReadToSQLiteKeepsTheCountedSalesWhenNoStockCheckWasMade()
        {
            DbHelperSQL db = TestDb.Run("pd_clearsales",
                "create table T_Sales (SaleID int, InDate nvarchar(20), Type nvarchar(10))",
                "create table StockCheckDetail (Checkupdate datetime)",
                "insert into T_Sales values (1, '2024-05-06 09:00:00', N'注码')",
                "insert into T_Sales values (2, '2024-05-07 09:00:00', N'销售')");
            string file = Path.Combine(PhoneDataAccessDb.DataFolder("LocalPgsqlDb"), "pd_clearsales.db");

            DbTable.SQLServerReadToSQLite_Public("BasicLight", "pd_clearsales", "", "Data Source=" + file, "");

            Assert.Equal(new[] { "1" }, TestDb.Column(TestDb.Rows(db, "select SaleID from T_Sales"), "SaleID"));
        }

        [Fact]
        public void UpdateRalmevelPicDatabasesWritesTheAttachmentsToAZippedSQLiteFile()
        {
            TestDb.Run("pd_export",
                "create table tb_Attach (AttachUID varchar(40), Attachname varchar(50), ProcID varchar(20), ProcNode varchar(20), SpecCode varchar(20), ReserveValue varchar(20), AttachType varchar(20), Flag int, Remark varchar(50), AttachFrom varchar(20), AttachRange varchar(20), IsEncrypt int, IsPack int, OriFileName varchar(50), newFileName varchar(50), FileRelativePath varchar(100), Text1 varchar(20), Text2 varchar(20), Text3 varchar(20), OrgCode varchar(20), FileCreateDate datetime, DateCreated datetime, CreateUserID varchar(20), FileSize int, AttachData image, ImageCode varchar(20))",
                "insert into tb_Attach (AttachUID, Attachname, ProcID, OriFileName, FileSize) values ('u1', 'front.jpg', '2015v2.1.7', 'f1.jpg', 10)",
                "insert into tb_Attach (AttachUID, Attachname, ProcID, OriFileName, FileSize) values ('u2', 'back.jpg', '2015v2.1.8', 'f2.jpg', 20)",
                "insert into tb_Attach (AttachUID, Attachname, ProcID, OriFileName, FileSize) values ('u3', 'old.jpg', '2014v1', 'f3.jpg', 30)",
                "insert into tb_Attach (AttachUID, Attachname, ProcID, SpecCode, OriFileName, FileSize) values ('u4', 'spec.jpg', '2015v2.1.9', 'S', 'f4.jpg', 40)");
            string folder = PhoneDataAccessDb.DataFolder("LocalPgsqlDb");

            string zip = new UpdateRalmevelDatabase().UpdateRalmevelPicDatabases("pd_export", "LanriRix");

            Assert.Equal("pd_exportRalmevelPic.zip", zip);
            string unzipped = Path.Combine(folder, "pd_unzipped");
            new FastZip().ExtractZip(Path.Combine(folder, zip), unzipped, null);
            using (SQLiteConnection sqlite = new SQLiteConnection("Data Source=" + Path.Combine(unzipped, "pd_exportRalmevelPic.db")))
            using (SQLiteCommand cmd = new SQLiteCommand("select Attachname, FileSize from tb_Attach order by AttachUID", sqlite))
            {
                sqlite.Open();
                DataTable rows = new DataTable();
                rows.Load(cmd.ExecuteReader());
                Assert.Equal(new[] { "front.jpg 10", "back.jpg 20" }, rows.Rows.Cast<DataRow>().Select(r => r[0] + " " + r[1]).ToArray());
            }
        }

        [Fact]
        public void UpdateRalmevelDatabasesClearsTheBasicInfoWhenThePriceTypesAreUnchanged()
        {
            DbHelperSQL db = TestDb.Run("pd_same",
                "create table PhoneBasicInfo (PwltBasicinfo_updatetime datetime, PwltBasicinfo_barcode varchar(20))",
                "create table PhonePriceType (PpriceType_max varchar(30), PpriceType_keyid varchar(5), PpriceType_editions varchar(5))",
                "insert into PhonePriceType values ('10000000000000000000', '2', '0')");

            Assert.Equal("Tempallsame_1000", new UpdateRalmevelDatabase().UpdateRalmevelDatabases("pd_same", "LanriRix"));
            Assert.Equal(0, Convert.ToInt32(db.GetSingle("select count(*) from PhoneBasicInfo")));
        }

        [Fact]
        public void GetRalmevelCYDatabaseSendsTheRowsNewerThanThePhonesVersion()
        {
            TestDb.Run("pd_sync",
                "create table Belrator_BType (id int, fatherid int, brightest int, number int, bitype int, title varchar(50), subtitle varchar(50), bodys varchar(50), bigimg varchar(50), smallimg varchar(50), smallimg2 varchar(50), otherlink varchar(50), recordVersion int, flag int, feetypeid int, bitypeid int)",
                "insert into Belrator_BType values (1, 5, 0, 1, 2, 'Route A', '', '', '', '', '', '', 10, 1, 0, 123)",
                "insert into Belrator_BType values (2, 5, 0, 2, 2, 'Route B', '', '', '', '', '', '', 12, 1, 0, 123)",
                "insert into Belrator_BType values (3, 5, 0, 3, 2, 'Service', '', '', '', '', '', '', 15, 1, 0, 129)",
                "insert into Belrator_BType values (4, 5, 0, 4, 2, 'Stopped', '', '', '', '', '', '', 16, 0, 0, 123)");

            object answer = new UpdateRalmevelCYDatabase().GetRalmevelCYDatabase("LanriRix", "pd_sync", "11", "", "Belrator_BtypeLode");

            List<Model.Belrator_BtypeLode> rows = Assert.IsType<UpdateRalmevelCYDatabase.Belrator_BtypeLode>(answer).BelratorBtypeLode;
            Assert.Equal(new[] { "2 Route B 12" }, rows.Select(r => r.id + " " + r.title + " " + r.recordVersion).ToArray());
        }

        [Fact]
        public void GetBelratorUnitsCYListListsTheNamedUnits()
        {
            TestDb.Run("pd_units",
                "create table Belrator_Unit (Id int, Height int, Width int, Number int, BigUnitID int, Name varchar(20), Title varchar(20), Phone varchar(20), AreaCode varchar(10), CityCode varchar(10), ProvinceCode varchar(10))",
                "create table Belrator_Area (Code varchar(10), Title varchar(20), Number int, Sequence int)",
                "create table Belrator_City (Code varchar(10), Title varchar(20), Number int, Sequence int)",
                "create table Belrator_Province (Code varchar(10), Title varchar(20), Number int, Sequence int)",
                "insert into Belrator_Province values ('P1', 'Guangdong', 1, 1)",
                "insert into Belrator_Unit values (1, 0, 0, 1, 0, 'South', 'Branch South', '020', '', '', 'P1')",
                "insert into Belrator_Unit values (2, 0, 0, 2, 0, null, 'No name', '', '', '', 'P1')");

            DataTable dt = new RalmevelBtype().GetBelratorUnitsCYList("pd_units", "").Tables[0];

            Assert.Equal(new[] { "South Guangdong" }, dt.Rows.Cast<DataRow>().Select(r => r["Name"] + " " + r["ProvinceTitle"]).ToArray());
        }

        [Fact]
        public void UserLimitCountsTheRowsThatAreNotDeleted()
        {
            TestDb.Run("pd_userlimit",
                "create table BelratorUserLimit (UserID nvarchar(10), IsDelete nvarchar(1))",
                "insert into BelratorUserLimit values ('U1', '0')",
                "insert into BelratorUserLimit values ('U2', null)",
                "insert into BelratorUserLimit values ('U3', '1')");

            DataTable dt = new DbBelrator_UserLimit().GetCYList("pd_userlimit", " and UserID <> 'U2'").Tables[0];

            Assert.Equal(1, Convert.ToInt32(dt.Rows[0]["cycount"]));
        }

        [Fact]
        public void GetRalmevelCYDatabaseAnswersAnUnknownTableWithAnEmptyTable()
        {
            object answer = new UpdateRalmevelCYDatabase().GetRalmevelCYDatabase("LanriRix", "pd_sync2", "", "", "NoSuchTable");

            Assert.Equal(0, Assert.IsType<DataTable>(answer).Rows.Count);
        }
    }
}
