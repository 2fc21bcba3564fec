/*
 * Creates, edits and reads promotion bills in SQL Server tables. Each bill has a header row in
 * PromoMactrl and child rows in PromoStock, PromoBtype, PromoEtype, PromoPtype and the
 * PromoPtype_List rule table, all keyed by bill number. The same code also reads and updates
 * device login bindings and pages through promotion product rows. Each statement is built as text
 * with string.Format or Utils.strCombin and run through the helper that SQLDBManger.getDbHelper
 * returns for DBName. Text values pass through EscapeSqlText, and column names through
 * QuoteSqlName. The save paths depend on order: the header is inserted first, the child inserts
 * select from it, and the PromoPtype count is written back into pKind_Qty last.
 */
using System;
using System.Linq;
using System.Text;
using DBUtility.DBManager;
using System.Data;
using DBUtility;

namespace DBUtility.WEBEditionName
{
   public partial class SyraNixV81:BaseWEBEditionName
    {
        /// <summary>
        /// Creates a promotion bill in three steps: the default rule row, then the header, then the
        /// child rows built from that header. Returns false only when the header insert affects no
        /// rows; the child inserts' results are not checked.
        /// </summary>
        public override bool AddSavePromoGive(string check, string pmStartDate, string pmEndDate, string strdatename, string enddatename, string txtbfullname, string rsRemark, string billNid, string billnumberId, string loginid, string DBName) 
        {
            // Can run before the header exists because it only touches PromoPtype_List by bill
            // number. For a new bill its update matches nothing, so a default rule row with Typeid
            // '-1' is inserted.
            SavePromoRule_list(billnumberId, DBName);
            // Only the element count is used. Splitting an empty string yields one element, so ""
            // counts as 1 and "a,b,c" counts as 3.
            string[] b = check.Split(',');
            string sql = @"INSERT [quaviren_SftSys].[dbo].[PromoMactrl]
           ([BillNumberID]           ,[BillNID]           ,[Maker]           ,[LoginID]           ,[PrivDate]           ,[PmStartDate]           ,[PmEndDate]           ,[IsDel]           ,[IsMember]           ,[Freq]           ,[DPComparStart]           ,[DPComparEnd]           ,[pKind_Qty]           ,[DiscPriceBalance]           ,[FMemCardType]           ,[Promo_Remark]           ,[Maketime])
     VALUES           ('{0}'           ,'{1}'           ,'{2}'           ,'{3}'          ,'{4}'           ,'{5}'           ,'{6}'           ,'0'           ,'{7}'           ,'1'           ,'{9}'           ,'{10}'           ,'{11}'           ,'N'           ,'0000'           ,'{12}'           ,'{13}')";

            // Index 7, the entry count from check, fills IsMember; 9 and 10 fill DPComparStart and
            // DPComparEnd; 11 puts "0" into pKind_Qty; 13 gives Maketime. PrivDate gets today's
            // short date with slashes turned into dashes, so its layout follows the current
            // culture.
            sql = string.Format(sql, EscapeSqlText(billnumberId), EscapeSqlText(billNid), EscapeSqlText(txtbfullname), EscapeSqlText(loginid), System.DateTime.Now.ToShortDateString().Replace("/", "-"), EscapeSqlText(pmStartDate), EscapeSqlText(pmEndDate), b.Length, check, EscapeSqlText(strdatename), EscapeSqlText(enddatename), "0", EscapeSqlText(rsRemark),System.DateTime.Now, DBName);

            // Returning here matters because each child insert below selects from this header row
            // and would add nothing without it.
            if (SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) <= 0)
                return false;
            // Each of these copies fields from this bill's PromoMactrl row, so they must run after
            // the header insert.
            SavePromoStock(billnumberId, DBName);
            SavePromoBtype(billnumberId, DBName);
            SavePromoEmploee(billnumberId, DBName);
            // SavePromoPtype inserts one PromoPtype row per rule row and returns the bill's total
            // PromoPtype count. That count replaces the "0" placeholder in pKind_Qty; for example,
            // two rule rows and no earlier rows give 2.
            SetPtypeqty(SavePromoPtype(billnumberId, DBName).ToString(), billnumberId, DBName);
            return true;
        }

        /// <summary>
        /// Rebuilds an existing bill: deletes its child and rule rows, recreates them from the
        /// header, then updates the header fields. The result reflects only the final header
        /// update.
        /// </summary>
        public override bool EditSavePromoGive(string check, string pmStartDate, string pmEndDate, string strdatename, string enddatename, string txtbfullname, string rsRemark, string billNid, string billnumberId, string loginid, string DBName)
        {
            // One batch clears all five child tables for the bill. The delete count is not
            // checked, so a bill with no children still goes on.
            var del = string.Format("delete from PromoPtype_List where billnumberid='{0}'; delete from quaviren_SftSys.dbo.PromoStock where billnumberid='{0}'; delete from quaviren_SftSys.dbo.PromoBtype where billnumberid='{0}'; delete from quaviren_SftSys.dbo.PromoEtype where billnumberid='{0}'; delete from quaviren_SftSys.dbo.PromoPtype where billnumberid='{0}'", EscapeSqlText(billnumberId));
            var r = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(del);
            // The rule rows were just deleted, so the update inside finds nothing and a fresh
            // default row with Typeid '-1' is inserted.
            SavePromoRule_list(billnumberId, DBName);
             SavePromoStock(billnumberId, DBName);
             SavePromoBtype(billnumberId, DBName);
             SavePromoEmploee(billnumberId, DBName);

            string[] b = check.Split(',');

            string sql = @"update PromoMactrl set Maker='{0}',PmStartDate='{3}',PmEndDate='{4}',DPComparStart='{5}',DPComparEnd='{6}',Promo_Remark='{7}',pKind_Qty='{8}' where BillNumberID='{9}'";



            // The template uses indexes 0 and 3 to 9. Argument 8 calls SavePromoPtype while the
            // arguments are evaluated, so the PromoPtype rows are inserted before this update
            // runs, and their count lands in pKind_Qty.
            sql = string.Format(sql, EscapeSqlText(txtbfullname), check, b.Length, EscapeSqlText(pmStartDate), EscapeSqlText(pmEndDate), EscapeSqlText(strdatename), EscapeSqlText(enddatename), EscapeSqlText(rsRemark), SavePromoPtype(billnumberId, DBName).ToString(), EscapeSqlText(billnumberId));

            // True when the header update touches at least one row. A bill number with no header
            // returns false even though the child rows were already rebuilt.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }

        /// <summary>
        /// Does the same header insert as AddSavePromoGive, but runs table-creation calls first and
        /// writes no default rule row. Only rule rows already in PromoPtype_List for this bill feed
        /// PromoPtype.
        /// </summary>
        public override bool AddSavePeriod(string check, string pmStartDate, string pmEndDate, string strdatename, string enddatename, string txtbfullname, string rsRemark, string billNid, string billnumberId, string loginid, string DBName)
        {
            // The creation calls run before any insert so the later writes find their tables.
            // CreatePromoPtype_List changes nothing when its table already exists.
            CreatPromoStock(DBName);
            CreatePromoBtype(DBName);
            CreatePromoPtype(DBName);
            CreatePromoEtype(DBName);
            CreatePromoPtype_List(DBName);

            string[] b = check.Split(',');

            string sql = @"INSERT [quaviren_SftSys].[dbo].[PromoMactrl]
           ([BillNumberID]           ,[BillNID]           ,[Maker]           ,[LoginID]           ,[PrivDate]           ,[PmStartDate]           ,[PmEndDate]           ,[IsDel]           ,[IsMember]           ,[Freq]           ,[DPComparStart]           ,[DPComparEnd]           ,[pKind_Qty]           ,[DiscPriceBalance]           ,[FMemCardType]           ,[Promo_Remark]           ,[Maketime])
     VALUES           ('{0}'           ,'{1}'           ,'{2}'           ,'{3}'          ,'{4}'           ,'{5}'           ,'{6}'           ,'0'           ,'{7}'           ,'1'           ,'{9}'           ,'{10}'           ,'{11}'           ,'N'           ,'0000'           ,'{12}'           ,'{13}')";

            // Takes the same arguments as the insert in AddSavePromoGive; index 7, the entry count
            // from check, goes into IsMember.
            sql = string.Format(sql, EscapeSqlText(billnumberId), EscapeSqlText(billNid), EscapeSqlText(txtbfullname), EscapeSqlText(loginid), System.DateTime.Now.ToShortDateString().Replace("/", "-"), EscapeSqlText(pmStartDate), EscapeSqlText(pmEndDate), b.Length, check, EscapeSqlText(strdatename), EscapeSqlText(enddatename), "0", EscapeSqlText(rsRemark),System.DateTime.Now);

            if (SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) <= 0)
                return false;
            SavePromoStock(billnumberId, DBName);
            SavePromoBtype(billnumberId, DBName);
            SavePromoEmploee(billnumberId, DBName);
            SetPtypeqty(SavePromoPtype(billnumberId, DBName).ToString(), billnumberId, DBName);
            return true;
        }

        /// <summary>
        /// Works like EditSavePromoGive but first ensures the tables exist and skips
        /// SavePromoRule_list, so after the delete the bill has no rule rows.
        /// </summary>
        public override bool EditSavePeriod(string check, string pmStartDate, string pmEndDate, string strdatename, string enddatename, string txtbfullname, string rsRemark, string billNid, string billnumberId, string LoginId, string DBName)
        {
            CreatPromoStock(DBName);
            CreatePromoBtype(DBName);
            CreatePromoPtype(DBName);
            CreatePromoEtype(DBName);
            CreatePromoPtype_List(DBName);

            // Every table in this delete batch, including PromoPtype_List, is qualified with
            // quaviren_SftSys.dbo.
            var del = string.Format("delete from quaviren_SftSys.dbo.PromoPtype_List where billnumberid='{0}'; delete from quaviren_SftSys.dbo.PromoStock where billnumberid='{0}'; delete from quaviren_SftSys.dbo.PromoBtype where billnumberid='{0}'; delete from quaviren_SftSys.dbo.PromoEtype where billnumberid='{0}'; delete from quaviren_SftSys.dbo.PromoPtype where billnumberid='{0}'", EscapeSqlText(billnumberId));
            var r = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(del);

            SavePromoStock(billnumberId,DBName);
            SavePromoBtype(billnumberId,DBName);
            SavePromoEmploee(billnumberId,DBName);
            string[] b = check.Split(',');
            string sql = @"update PromoMactrl set Maker='{0}'
            ,PmStartDate='{3}',PmEndDate='{4}',DPComparStart='{5}',DPComparEnd='{6}',Promo_Remark='{7}',pKind_Qty='{8}' where BillNumberID='{9}'";



            // As in EditSavePromoGive, argument 8 inserts PromoPtype rows before the update runs.
            // With no rule rows left, the left join in SavePromoPtype still returns the header row
            // with NULL product columns, so one row is inserted when the header exists.
            sql = string.Format(sql, EscapeSqlText(txtbfullname), check, b.Length, EscapeSqlText(pmStartDate), EscapeSqlText(pmEndDate), EscapeSqlText(strdatename), EscapeSqlText(enddatename), EscapeSqlText(rsRemark), SavePromoPtype(billnumberId,DBName).ToString(), EscapeSqlText(billnumberId), DBName);

            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }
        /// <summary>
        /// 返回创单后的数
        /// </summary>
        /// <param name="billNumberId"></param>
        /// <returns></returns>
        public int SavePromoPtype(string billNumberId,string DBName)
        {

            // The left joins yield one row per rule row of the bill, or the header row alone when
            // it has none. PType_ID and PType_Id2 both take Ptype_tbl.Ptypeid, which is NULL when
            // a rule's Typeid matches no Ptype_tbl row. Prices come from PriceDefault and
            // PriceTemp, and Maketime is the application's current time as text.
            string del = string.Format(@"insert into [quaviren_SftSys].[dbo].[PromoPtype]([PType_ID],[PType_Id2],[BillNumberId],[IsDel],[MaxPopNum],[DefaultMaxPopNum],PopPrice1,DefaultPrice,Maketime,PromoPtypePrice1,DefaultPromoPtypePrice)
select Ptypeid,Ptypeid,PromoMactrl.BillNumberID,isdel,0,0,0,PriceDefault,'{1}',0,PriceTemp from 
quaviren_SftSys.dbo.PromoMactrl left join quaviren_SftSys.dbo.PromoPtype_List on PromoMactrl.billnumberid=PromoPtype_List.billnumberid
left join  quaviren_SftSys.dbo.Ptype_tbl on Ptype_tbl.ptypeid=PromoPtype_List.Typeid  where PromoMactrl.billnumberid='{0}' ", EscapeSqlText(billNumberId), System.DateTime.Now);
            var i = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(del);
            // The count covers every PromoPtype row of the bill, including rows from earlier
            // inserts, not only the rows added above.
            string sql = string.Format(@"select count(*) from  quaviren_SftSys.dbo.PromoPtype where billnumberid='{0}'", EscapeSqlText(billNumberId));
            var a = SQLDBManger.getDbHelper(DBName).GetFirstCell(sql);
            // count(*) yields an int in SQL Server, so this unboxing cast matches the scalar's
            // type.
            return (int)a;
        }
        public bool SavePromoStock(string billNumberId,string DBName)
        {
            // Inserts one row per header row with this bill number. BillNID is the header's
            // BillNID + FirmID, and FirmID also becomes StockNid1. Returns true whatever the
            // insert count.
            string del = string.Format(@"insert into quaviren_SftSys.dbo.PromoStock(BillNID,BillNumberID,StockNid1,StockNid2,IsDel,MaxPopNum,DefaultMaxPopNum,Etype,Dflg ,MaxDiscQty,DefaultMaxDiscQty,Maketime)
select BillNID+FirmID,BillNumberId ,FirmID,'',isdel,0,0,'','',0,0,'{1}' from quaviren_SftSys.dbo.PromoMactrl where billnumberid='{0}'
", EscapeSqlText(billNumberId),System.DateTime.Now);
            var i = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(del);
            return true;
        }
        /// <summary>
        /// Follows the SavePromoStock pattern: BillNID is BillNID + BTypeid and BType_ID is
        /// BTypeid. Returns true regardless of the insert count.
        /// </summary>
        public bool SavePromoBtype(string billNumberID,string DBName)
        {
            //插入PromoBtype表
            string del = string.Format(@"insert into quaviren_SftSys.dbo.PromoBtype(BillNID,BillNumberID,BType_ID,BType_ID2,IsDel,MaxPopNum,DefaultMaxPopNum,Memo,MaxDiscQty,DefaultMaxDiscQty,Maketime)
        select BillNID+BTypeid,BillNumberId,BTypeid,'',isdel,0,0,'',0,0,'{1}' from quaviren_SftSys.dbo.PromoMactrl where billnumberid='{0}'", EscapeSqlText(billNumberID),System.DateTime.Now);

            var i = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(del);
            return true;
        }

        /// <summary>
        /// The key is built from BillNID + EmployeeID, while the EmployeeNID column takes EmpID, a
        /// different header column. Returns true regardless of the insert count.
        /// </summary>
        public bool SavePromoEmploee(string billNumberID,string DBName)
        {
            //插入PromoEtype表
            string del = string.Format(@"insert into quaviren_SftSys.dbo.PromoEtype(BillNID,BillNumberId,EmployeeNID,IsDel,MaxPopNum,DefaultMaxPopNum,Maketime)
        select BillNID+EmployeeID,BillNumberId,EmpID,isdel,0,0,'{1}' from quaviren_SftSys.dbo.PromoMactrl where billnumberid='{0}'", EscapeSqlText(billNumberID),System.DateTime.Now);
            var i = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(del);
            return true;
        }

        /// <summary>
        /// Ensures the bill has a default rule row, meaning one with minprice and maxprice of '0'.
        /// Existing default rows are refreshed, and a new row with Typeid '-1' is inserted only
        /// when none was updated. Always returns true.
        /// </summary>
        public bool SavePromoRule_list(string billNumberID,string DBName)
        {
            //修改ptype_list表
            string updateSql = string.Format(@"update quaviren_SftSys.dbo.PromoPtype_List 
set Memo='满{0}', lmindiscamt='{0}' ,lmaxdiscamt='999999999',lBegTime='00:00' ,lEndTime='23:59'  where minprice='0'  and maxprice='0'  and billnumberid='{1}'", System.DateTime.Now, EscapeSqlText(billNumberID));
            // Index 0 of the update is DateTime.Now, so Memo becomes '满' plus the current time,
            // and lmindiscamt gets the same time text in the current culture's format. A count of
            // 0 means no default row exists yet.
            if (SQLDBManger.getDbHelper(DBName).ExcueNoQuery(updateSql) <= 0)
            {
                // Lmaketime uses the server's GETDATE(), while Memo and lmindiscamt use the
                // application's clock.
                string insertSql = string.Format(@"insert into quaviren_SftSys.dbo.PromoPtype_List 
(Typeid,BillNumberID,IsDel,Memo,Lmaketime,lmindiscamt,lmaxdiscamt ,minprice, maxprice,lBegTime ,lEndTime )
values( '-1','{0}' ,'0' ,'满{1}',GETDATE(),'{1}','999999999','0','0','00:00','23:59' )", EscapeSqlText(billNumberID), System.DateTime.Now);
                var q = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(insertSql);
            }

            return true;
        }
        /// <summary>
        /// Deletes rows whose bill number is NULL or empty from PromoMactrl, PromoPtype,
        /// PromoPtype_List, PromoEtype and PromoStock. The counts are ignored and the method
        /// returns true.
        /// </summary>
        public override bool ClearPromo(string DBName)
        {

            string sql = string.Format(@"delete  quaviren_SftSys.dbo.PromoMactrl where isnull(billnumberid,'')='' ");
            var i = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
            sql = string.Format(@"delete   quaviren_SftSys.dbo.PromoPtype where isnull(billnumberid,'')='' ");
            var i2 = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
            sql = string.Format(@"delete   quaviren_SftSys.dbo.PromoPtype_List where isnull(billnumberid,'')='' ");
            var i3 = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
            sql = string.Format(@"delete  quaviren_SftSys.dbo.PromoEtype where isnull(billnumberid,'')='' ");
            var i4 = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
            // This delete names [dbo].[PromoStock] without a database, so it resolves against the
            // helper's current database rather than quaviren_SftSys.
            sql = string.Format(@"delete  [dbo].[PromoStock] where isnull(billnumberid,'')='' ");
            var i5 = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
            return true;
        }

        /// <summary>
        /// 查找是否绑定账号
        /// </summary>
        /// <param name="imie"></param>
        /// <returns></returns>
        public override DataTable GetLoginData(string imie, string name, string type, string tel,string virual, string DbName)
        {
            // sql collects the optional filters. Each starts with " and " so any combination can
            // follow "where 1=1", and an empty parameter adds nothing. Values are trimmed before
            // escaping.
            string sql = "";
            string where = "";

            if (!string.IsNullOrEmpty(name))
            {
                sql = Utils.strCombin(sql, " and  TableA.LoginID='", EscapeSqlText(name.Trim()), "' ");
            }
            if (!string.IsNullOrEmpty(type))
            {
                sql = Utils.strCombin(sql, " and  TableA.LoginType='", EscapeSqlText(type.Trim()), "' ");
            }
            if (!string.IsNullOrEmpty(tel))
            {
                sql = Utils.strCombin(sql, " and  TableA.LoginTel='", EscapeSqlText(tel.Trim()), "' ");
            }
            if (!string.IsNullOrEmpty(imie))
            {
                sql = Utils.strCombin(sql, " and  TableA.Imie='", EscapeSqlText(imie.Trim()), "' ");
            }

            where = " and isdel='0' and isserver='0'";


            // The fixed conditions come before the optional filters. Example: name "u1" with the
            // others empty gives "where 1=1 and isdel='0' and isserver='0' and TableA.LoginID='u1'
            // ".
            string sqlCommadn = Utils.strCombin("select TableA.IpAdress,upiDate,isUncheck, TableA.Imie, TableA.Sim, b.LoginName as VirutalName,rs.GuidID,rs.LoginID,LoginName from Loginmac TableA left join Loginname b on TableA.loginid=b.loginid left join Rsprop as rs on TableA.loginid = rs.LoginID where 1=1", where, sql);

            // Returns the first result table; when no row matches it is empty.
            return SQLDBManger.getDbHelper(DbName).Query(sqlCommadn).Tables[0];
        }
        /// <summary>
        /// 绑定账号
        /// </summary>
        /// <param name="Guid"></param>
        /// <param name="upid"></param>
        /// <returns></returns>
        public override bool UpdateUserUpID(string Guid, string upid,string VirualName, string DbName)
        {
            // Sets uploadid on the Rsprop row whose guidid matches.
            string sqlUpdate = Utils.strCombin("update Rsprop set uploadid='", EscapeSqlText(upid), "' where guidid='", EscapeSqlText(Guid), "'");

            int i = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sqlUpdate);
            // Only a negative count gives false. An update that matches no row returns 0 and still
            // reports true.
            if (i < 0)
                return false;
            else
                return true;
        }
        /// <summary>
        /// 取消绑定
        /// </summary>
        /// <param name="imie"></param>
        /// <returns></returns>
        public override bool UpdateOne(string imie, string VirualName, string DbName)
        {
            // Marks every Loginmac row with this imie as unchecked and flagged for upload, then
            // deletes its Rsprop rows in the same batch.
            string sqlUpdate = Utils.strCombin("update loginmac set isuncheck='1',isupload=1 where imie='", EscapeSqlText(imie),"'");
            sqlUpdate =Utils.strCombin( sqlUpdate,"; delete rsprop where imie='", EscapeSqlText(imie), "'");
            // What the count means for a two-statement batch depends on the helper; any
            // non-negative value reports true.
            int i = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sqlUpdate);
            if (i < 0)
                return false;
            else
                return true;
        }
        /// <summary>
        /// 方式下载
        /// </summary>
        /// <param name="LoginId"></param>
        /// <param name="staDate"></param>
        /// <param name="endDate1"></param>
        /// <returns></returns>
        public override bool ImportWaysOfGivingData(string LoginId, string staDate, string endDate1,string DBName)
        {
            return false;
          
        }
        /// <summary>
        /// 如果PromoPtype_List表不存在,创建资料时会先创建出来
        /// </summary>
        /// <returns></returns>
        public bool CreatePromoPtype_List(string DBName)
        {
            // Looks in sysobjects for a user table (type 'u') named PromoPtype_List in the
            // helper's database. Only a count of exactly "1" skips creation.
            StringBuilder str = new StringBuilder();
            string count = "0";
            string sqlWhere = string.Format("select count(*) from sysobjects where name =  'PromoPtype_List' and type = 'u'");
            count = SQLDBManger.getDbHelper(DBName).GetFirstCell(sqlWhere).ToString();
            if (String.Equals(count ,"1"))
            {
                return true;
            }
            else
            {
                // The script makes PromoPtypeListID an identity primary key starting at 1. Typeid
                // and BillNumberID default to empty strings, and minprice and maxprice are int, so
                // the '0' literals written elsewhere convert to numbers.
                str = new StringBuilder();
                str.Append(" /****** Object:  Table [dbo].[PromoPtype_List]    Script Date: 01/10/2013 15:36:58 ******/ ");
                str.Append(" SET ANSI_NULLS ON ");
                str.Append(" SET QUOTED_IDENTIFIER ON ");
                str.Append(" CREATE TABLE [dbo].[PromoPtype_List](");
                str.Append("  [PromoPtypeListID] [int] IDENTITY(1,1) NOT NULL,");
                str.Append("  [Typeid] [nvarchar](20) NOT NULL CONSTRAINT [DF_PromoRule_list_Typeid]  DEFAULT (N''),");
                str.Append("  [BillNumberID] [varchar](50) NOT NULL CONSTRAINT [DF_PromoRule_list_BillNumberID]  DEFAULT (''),");
                str.Append("  [IsDel] [char](1) NOT NULL,");
                str.Append("  [Memo] [nvarchar](50) NULL,");
                str.Append("  [Maketime] [datetime] NULL,");
                str.Append("  [Lmaketime] [datetime] NULL,");
                str.Append("  [lmindiscamt] [nvarchar](50) NULL,");
                str.Append("  [lmaxdiscamt] [nvarchar](50) NULL,");
                str.Append("  [lBegTime] [nvarchar](50) NULL,");
                str.Append("  [lEndTime] [nvarchar](50) NULL,");
                str.Append("  [minprice] [int] NULL,");
                str.Append("  [maxprice] [int] NULL,");
                str.Append("CONSTRAINT [PK_PromoRule_list] PRIMARY KEY CLUSTERED ");
                str.Append("(");
                str.Append("  [PromoPtypeListID] ASC");
                str.Append(")WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON) ON [PRIMARY]");
                str.Append(") ON [PRIMARY] ");
                // The result of ExecuteSql is not checked; the method returns true either way.
                var i = SQLDBManger.getDbHelper(DBName).ExecuteSql(str.ToString());
                return true;
            }
        }
        /// <summary>
        /// Optionally saves through the three-argument SavePromoGive, then returns one page of
        /// Promoptype rows joined with Ptype_tbl. It also sets count to the total row count.
        /// </summary>
        public override DataTable SavePromoGive(ref int count,string btypeid, string billNid,int pagesize,int page, string DBName)
        {
            CreatePromoPtype_List(DBName);
            if (!string.IsNullOrEmpty(btypeid))
            {
                // On failure the method returns an empty table and leaves count unchanged.
                if (!SavePromoGive(btypeid, billNid,DBName))
                {
                    return new DataTable();
                }
            }
            // Paging is zero-based: the subquery takes the top pagesize*page ids in descending
            // order, and the outer query returns the next pagesize. With pagesize 10 and page 2,
            // it skips the 20 highest ids and returns ranks 21 to 30; page 0 uses top 0 and skips
            // nothing. newScanValue joins fields with '|'.
            string sql = string.Format(@"SELECT top {0} *,Typeid +'|'+Memo +'|'+Replace(Promoptype.Memo,'满','')+'|'+minprice+'满' +maxprice+'元'+Memo +'|'+minprice+'满' +maxprice+'元|'+lmindiscamt+'元'+Memo +'|'+lmindiscamt+'元|'+CONVERT(varchar(100), Maketime, 23)  as newScanValue,POSID+Ptypeid as PosKind,PosName+Name as  PosKindPluName   From Promoptype left Join Ptype_tbl On Typeid=Ptype_tbl.Ptypeid where promoptype.PromoPtypelistid not in  (select  top {0}*{1}  PromoPtypelistid   From Promoptype left Join Ptype_tbl On Typeid=Ptype_tbl.Ptypeid order by PromoPtypelistid desc) order by promoptype.PromoPtypelistid desc", pagesize, page);
            // The count has no filter, so it covers all joined rows regardless of bill or page.
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell("select count(*)   From Promoptype left Join Ptype_tbl On Typeid=Ptype_tbl.Ptypeid");
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }
        /// <summary>
        /// Writes pqty into pKind_Qty of the bill's header and returns true when at least one row
        /// changed.
        /// </summary>
        public override bool SetPtypeqty(string pqty,string billNumberID,string DBName)
        {
            string sql = string.Format(@"update promomactrl set pKind_Qty='{0}' where billnumberid='{1}'", EscapeSqlText(pqty), EscapeSqlText(billNumberID));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;

        }
        public override bool delPromoPtype_List(string typeid, string billnumberid,string DBName)
        {
            // Removes only rule rows that match both the product id and the bill number. The table
            // name is not database-qualified.
            string sql = string.Format("delete from PromoPtype_List where typeid='{0}' and billnumberid='{1}'", EscapeSqlText(typeid), EscapeSqlText(billnumberid));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }

        /// <summary>
        /// Each filter is optional and inclusive: product id, the Lmaketime range and the Maketime
        /// range. Pages like SavePromoGive and sets counts using the same filter.
        /// </summary>
        public override DataTable GetPromoGive(string ptypeId, string strDateLD, string endDateLD, string strDateCX, string endDateCX, int pageSize, int page,ref int counts, string DBName)
        {

            string where = string.Empty;

            if (!string.IsNullOrEmpty(ptypeId))
            {
                where = Utils.strCombin(where, string.Format(" and Typeid='{0}'", EscapeSqlText(ptypeId)));
            }
            if (!string.IsNullOrEmpty(strDateLD))
            {
                where = Utils.strCombin(where, string.Format(" and Lmaketime>='{0}'", EscapeSqlText(strDateLD)));
            }
            if (!string.IsNullOrEmpty(endDateLD))
            {
                where = Utils.strCombin(where, string.Format(" and Lmaketime<='{0}'", EscapeSqlText(endDateLD)));
            }
            if (!string.IsNullOrEmpty(strDateCX))
            {
                where = Utils.strCombin(where, string.Format(" and Maketime>='{0}'", EscapeSqlText(strDateCX)));
            }
            if (!string.IsNullOrEmpty(endDateCX))
            {
                where = Utils.strCombin(where, string.Format(" and Maketime<='{0}'", EscapeSqlText(endDateCX)));
            }


            // {0} appears in the outer query, in the subquery, and again after the subquery. Each
            // fragment starts with " and", so the repeat restates the same conditions. Filtering
            // the subquery keeps the skipped ids inside the matching set: page 1 with size 20
            // skips the 20 highest matching ids.
            string sql =string.Format(@"SELECT top {1} *,Typeid +'|'+Memo as newScanValue,POSID+Ptypeid as PosKind,PosName+Name as  PosKindPluName   From Promoptype left Join Ptype_tbl On Typeid=Ptype_tbl.Ptypeid where 1=1{0} and promoptype.PromoPtypelistid not in  (select  top {1}*{2}  PromoPtypelistid   From Promoptype left Join Ptype_tbl On Typeid=Ptype_tbl.Ptypeid where 1=1 {0} order by PromoPtypelistid desc) {0} order by promoptype.PromoPtypelistid desc", where, pageSize, page);
            // Uses the same filter as the page so counts equals the filtered total.
            string countSql = string.Format(@"select count(*)   From Promoptype left Join Ptype_tbl On Typeid=Ptype_tbl.Ptypeid where 1=1{0}", where);
            counts = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(countSql);
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }
        public override bool SetQty(string qty,string DBName)
        {
            // There is no where clause, so every PromoMactrl row gets this pKind_Qty.
            string sql = string.Format(@"update promomactrl set pKind_Qty='{0}'", EscapeSqlText(qty));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;

        }
        /// <summary>
        /// Sets one column, and optionally a second, on every PromoPtype_List row with this typeid,
        /// across all bills.
        /// </summary>
        public override bool SetPromoptype_List(string typeid, string fieldValue,string fieldName,string fieldValue2,string fieldName2, string DBName)
        {
            string sql = string.Format(@"update PromoPtype_List set {1}='{2}' where typeid='{0}'", EscapeSqlText(typeid), QuoteSqlName(fieldName), EscapeSqlText(fieldValue));
            if (!string.IsNullOrEmpty(fieldValue2))
            {
                // Added only when fieldValue2 is non-empty, and appended directly after the first
                // update into one batch.
                sql = Utils.strCombin(sql, string.Format(@"update PromoPtype_List set {1}='{2}' where typeid='{0}'", EscapeSqlText(typeid), QuoteSqlName(fieldName2), EscapeSqlText(fieldValue2)));
            }
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;

        }

        /// <summary>
        /// Wraps a name in square brackets and doubles any ']' inside, so "a]b" becomes "[a]]b]"
        /// and reads as one identifier. Null or empty input comes back unchanged, which leaves no
        /// column name in the SET clause.
        /// </summary>
        private static string QuoteSqlName(string name)
        {
            if (string.IsNullOrEmpty(name))
                return name;
            return "[" + name.Replace("]", "]]") + "]";
        }
    }
}
