/*
 * Runs SQL Server queries for a phone app's customer-visit screens: bill counts per bill type for
 * a user, a customer's visit site-photo records, sales-request records, visit plans, planned
 * customers not yet visited, and visits made outside any plan. Each method resolves a helper with
 * SQLDBManger.getDbHelper(DbName), passes caller strings through SqlText, splices them into the
 * SQL text and returns a DataTable. GetBaiFangCusinfo also creates missing tables and columns
 * before it reads, so a read call can change the schema. The database is the only state the
 * methods share, for example the SaleRequests.fiOpertion column that GetBaiFangCusinfo adds and
 * GetBaiFangSaleReport tests for and joins on.
 */
using System.Text;
using System.Linq;

using System;
using Newtonsoft.Json;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using DBUtility.DBManager;

using ICSharpCode.SharpZipLib.Zip;
using System.Security.Cryptography;
using System.Web.Hosting;
using Aspose.Cells;
using System.Data.OleDb;

namespace DBUtility.PhoneInterface
{
    internal partial class BillAuditPhoneInterface : BasePhoneInterface
    {

        #region 百租通APP接口
        public override DataTable GetWeiBTypeVisitList(string DbName, string LoginID, string ConditionType, string Condition)
        {
            // LoginID and Condition go through SqlText here because both are later concatenated
            // straight into several SQL strings.
            LoginID = SqlText(LoginID);
            Condition = SqlText(Condition);
            // fiWhereIn holds subquery text returning FIBillType values, not a value list; every
            // branch below wraps it in "in ( ... )".
            string fiWhereIn = "";
            StringBuilder strSql = new StringBuilder(); ;
            DataTable dataTable = new DataTable();

            if (ConditionType == "408")//状态类型是我的往来客户
            {
                // For code 408 a bill type qualifies when Condition matches any one of fiSaleid
                // (with fiStatus '1'), fiPrebuyid, fiBuyid or fiBusinessID; duplicates kept by
                // union all have no effect inside an IN list.
                string[] strSql_Te ={
                                     "  select FIBillType from ICBill where FIType=N'408' and fiStatus='1' and fiSaleid='" ,
                                     Condition ,
                                     "' group by FIBillType union all select FIBillType from ICBill  where FIType=N'408' and fiPrebuyid='" ,
                                     Condition,
                                     "' group by FIBillType union all select FIBillType from ICBill  where FIType=N'408' and fiBuyid='" ,
                                     Condition,
                                     "' group by FIBillType union all select FIBillType from ICBill  where FIType=N'408' and fiBusinessID='" ,
                                     Condition,
                                     "' group by FIBillType ",
                                    };
                fiWhereIn = string.Concat(strSql_Te);
            }
            else if (ConditionType == "407")//状态类型是我的供应商
            {
                // Codes 407, 406, 409 and 107 share one form that matches only fiSaleid, with the
                // FIType literal equal to the code itself.
                fiWhereIn = string.Format("  select FIBillType from ICBill where FIType=N'407' and  fiSaleid='{0}' group by FIBillType ", Condition);
            }
            else if (ConditionType == "406")//状态类型是我的客户
            {
                fiWhereIn = string.Format("  select FIBillType from ICBill where FIType=N'406' and  fiSaleid='{0}' group by FIBillType ", Condition);
            }
            else if (ConditionType == "409")//状态类型是往来客户
            {
                fiWhereIn = string.Format("  select FIBillType from ICBill where FIType=N'409' and  fiSaleid='{0}' group by FIBillType  ", Condition);
            }
            else if (ConditionType == "107")//状态类型是第三方往来单位
            {
                fiWhereIn = string.Format("  select FIBillType from ICBill where FIType=N'107' and  fiSaleid='{0}' group by FIBillType  ", Condition);
            }

            // Probe query over the user's checked bills, grouped by type: "today" counts rows
            // whose FDate text contains today's date as yyyy-MM-dd, and "last 7 days" counts rows
            // with FDate on or after the midnight six days back. If today is day D, that window
            // starts at D−6 and covers seven calendar days including D.
            string[] strSql_11111 ={
                                    " select fiBillType as '状态编号',(select FTitle from ICBillBaseProperty where ICBillBaseProperty.FIType='2' and FIBaseCode=fibilltype) as '状态名称',sum(case when FDate like N'%", 
                                     DateTime.Now.ToString("yyyy-MM-dd"),
                                     "%' then 1 else 0 end) '今日',sum(case when FDate>=dateadd(day,-6,'",  
                                     DateTime.Now.ToString("yyyy-MM-dd") ,
                                     "') then 1 else 0 end) '近7日',0 as FMANAGETYPE from ICBill where fiSuperID='", 
                                      LoginID , 
                                      "' and FCheckStatus=1 group by fibilltype",
                                      };

            string sSql_VisitTitle = string.Concat(strSql_11111);

            // Only the row count and the first cell of the first row are used from this result.
            // There is no ORDER BY, so which type comes first is not fixed.
            DataTable dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sSql_VisitTitle).Tables[0];

            if (dt.Rows.Count > 0)
            {
                // A DBNull cell also gives "" from ToString, so a null first bill type takes the
                // simpler count-only branch, as an empty one does.
                if (dt.Rows[0][0].ToString() != "")
                {
                    // Branch with both counts: derived table t gets a (type, 0, 1) row for each of
                    // the user's bills in the window whose type occurs on any checked bill in the
                    // window, and a (type, 1, 0) row for each of the user's checked bills dated
                    // today. Summing per type gives the two columns. Example: three such bills in
                    // the window, one of them today, give today 1 and last 7 days 3.
                    strSql.Append(" select t.fiBillType as '状态编号',(select FTitle from ICBillBaseProperty where ICBillBaseProperty.FIType='2' and FIBaseCode=t.fiBillType) as '状态名称', ");
                    strSql.Append(" sum(t.今日) as '今日',sum(t.近7日) as '近7日',0 as FMANAGETYPE from ( ");
                    // The window is FDate >= D−6 and FDate < D+1, so a bill stamped at 23:00 on
                    // day D still counts, because the upper bound is the following midnight.
                    strSql.Append(string.Concat(new string[] { " select fiBillType,0 as 今日,1 as 近7日 from ICBill where fiSuperID='", LoginID, "' and FDate>=dateadd(day,-6,'", DateTime.Now.ToString("yyyy-MM-dd"), "') and FDate<dateadd(day,1,'", DateTime.Now.ToString("yyyy-MM-dd"), "') and fibilltype in (" }));
                    strSql.Append(string.Concat(new string[] { " select fiBillType from ICBill where FCheckStatus=1 and FDate>=dateadd(day,-6,'", DateTime.Now.ToString("yyyy-MM-dd"), "') and FDate<dateadd(day,1,'", DateTime.Now.ToString("yyyy-MM-dd"), "')) " }));
                    // "Today" here is judged by the database server's getdate(), while the window
                    // bounds come from the application's DateTime.Now.
                    strSql.Append(string.Concat(" union all select fiBillType,1,0 from ICBill where fiSuperID='", LoginID, "' and datediff(day,FDate,getdate())=0 "));
                    strSql.Append(" and FCheckStatus=1 ");
                    strSql.Append(" ) as t ");
                    // After grouping, a type survives only if it is non-empty, is an FIType '2'
                    // code in ICBillBaseProperty, is in fiWhereIn, and has at least one bill in
                    // the window that is also in fiWhereIn.
                    strSql.Append(" where isnull(t.fiBillType,'')<>'' ");
                    strSql.Append(" and exists (select 1 from ICBillBaseProperty where ICBillBaseProperty.FIType='2' and FIBaseCode=t.fiBillType) ");
                    strSql.Append(" and t.fiBillType in (" + fiWhereIn);
                    strSql.Append(string.Concat(new string[] { ") and t.fiBillType in (select fiBillType from ICBill where FDate>=dateadd(day,-6,'", DateTime.Now.ToString("yyyy-MM-dd"), "') and FDate<dateadd(day,1,'", DateTime.Now.ToString("yyyy-MM-dd"), "') and fibilltype in (", fiWhereIn, ")) group by t.fiBillType" }));
                }
                else
                {
                    // In this branch "today" is fixed at 0 and "last 7 days" counts the user's
                    // checked bills in the window whose type is a titled FIType '2' code and is in
                    // fiWhereIn.
                    strSql.Append(" select fiBillType as '状态编号',(select FTitle from ICBillBaseProperty where ICBillBaseProperty.FIType='2' and FIBaseCode=fiBillType) as '状态名称', ");
                    strSql.Append(" 0 as '今日',count(1) as '近7日',0 as FMANAGETYPE from ICBill ");
                    strSql.Append(string.Concat(new string[] { " where fiSuperID='", LoginID, "' and FDate>=dateadd(day,-6,'", DateTime.Now.ToString("yyyy-MM-dd"), "') and FDate<dateadd(day,1,'", DateTime.Now.ToString("yyyy-MM-dd"), "') and fibilltype in (" }));
                    strSql.Append(" select FIBaseCode from ICBillBaseProperty where FIType='2' ");
                    strSql.Append(" and isnull(FTitle,'')<>'' ) ");
                    strSql.Append(" and FCheckStatus=1 ");
                    strSql.Append(" and isnull(fiBillType,'')<>'' ");
                    strSql.Append(" and fiBillType in (" + fiWhereIn);
                    strSql.Append(") group by fiBillType ");
                }
            }
            else
            {
                // The probe returns no rows when the user has no checked bills at all. In that
                // case this lists the titled FIType '2' codes in fiWhereIn for which the user has
                // no bill in the window, with every count 0 and sorted by code.
                strSql.Append(" select FIBaseCode as '状态编号',FTitle as '状态名称',0 as '今日',0 as '近7日',0 as FMANAGETYPE ");
                strSql.Append(" from ICBillBaseProperty where FIType='2' and not exists ( ");
                strSql.Append(string.Concat(new string[] { " select 1 from ICBill where fiSuperID='", LoginID, "' and FDate>=dateadd(day,-6,'", DateTime.Now.ToString("yyyy-MM-dd"), "') and FDate<dateadd(day,1,'", DateTime.Now.ToString("yyyy-MM-dd"), "') and fibilltype in (" }));
                strSql.Append(" select FIBaseCode from ICBillBaseProperty where FIType='2' ");
                strSql.Append(" ) and ICBill.fiBillType=ICBillBaseProperty.FIBaseCode ");
                strSql.Append(" ) ");
                strSql.Append(" and isnull(FTitle,'')<>'' ");
                strSql.Append(" and FIBaseCode in (" + fiWhereIn);
                strSql.Append(") order by FIBaseCode ");
            }

            // The fresh dataTable is handed to sql_table, and its result is returned as-is.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dataTable);
        }

        public override DataTable GetBaiFangSaleReport(string DbName,
            string Btypeid, string BeginDate, string EndDate)
        {
            // All three arguments are spliced into the SQL text below, so each goes through
            // SqlText first.
            Btypeid = SqlText(Btypeid);
            BeginDate = SqlText(BeginDate);
            EndDate = SqlText(EndDate);
            StringBuilder sb = new StringBuilder();
            DataTable dataTable = new DataTable();

            // When SaleRequests already has fiOpertion but no ICBill row has FIBillType '1013235',
            // the batch returns at this point and the SELECT never runs.
            sb.Append("  if exists (select 1 from Information_Schema.Columns where TABLE_NAME= N'SaleRequests' and COLUMN_NAME= N'fiOpertion') ");
            sb.Append("  and not  exists (select 1 from ICBill where FIBillType='1013235') ");
            sb.Append(" 	return   ");
            sb.Append(" SELECT ");
            // Username is the ICBillBaseProperty title linked through fiOpertion, and falls back
            // to the customer's FBusName when the join finds no row or the title is null.
            sb.Append("isnull(ICBillBaseProperty.FTitle,FBusName) ");
            sb.Append("as Username,FAddress as Address,fDate,SaleRequests.fImgName  ");
            // The join only matches FIType 1 entries. BETWEEN includes both ends, and a bare date
            // as EndDate means midnight, so requests later that day fall outside the range.
            sb.Append("from SaleRequests left join  ICBillBaseProperty on SaleRequests.fiOpertion =ICBillBaseProperty.FIBaseCode and FIType=1 where FIBTypeID='" + Btypeid + "' and fiOpTime BETWEEN '" + BeginDate + "' and '" + EndDate + "'");
            sb.Append(" order by ");
            // Newest requests come first.
            sb.Append("fiOpTime desc ");

            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(sb.ToString(), dataTable); ;
        }

        /// <summary>
        /// 百访客户记录现场图片路径
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="Btypeid"></param>
        /// <returns></returns>
        public override DataTable GetBaiFangCusinfo(string DbName, string Btypeid)
        {
            Btypeid = SqlText(Btypeid);
            StringBuilder sb = new StringBuilder();
            DataTable dataTable = new DataTable();
            StringBuilder sbCol = new StringBuilder();

            // Probe for the SaleRequests.fiOpertion column: an empty return from sqltoname is
            // taken to mean the column is absent.
            string sqlcol = "SELECT a.TABLE_NAME AS datalibraryname,b.name AS tablename, a.name AS colname FROM sys.columns a inner join sysobjects b ON a.object_id=b.id WHERE b.name ='SaleRequests' and a.name='fiOpertion'";
            //需要处理原数据库里没有此列的情况
            string ret = DBManager.SQLDBManger.getDbHelper(DbName).sqltoname(sqlcol,0);
            if (ret == "")
            {
                // With fiOpertion absent, fiMessage is added, and its col_length guard makes
                // repeat calls do nothing.
                sbCol = new StringBuilder();
                sbCol.Append("if col_length('SaleRequests','fiMessage') is null alter table SaleRequests add fiMessage int ");
                int recnum = DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(sbCol.ToString());
            }

            // Every statement in this batch is guarded by an existence check, so the whole batch
            // can run on each call. This part creates DFKPiB, the table the photo records are read
            // from below.
            sb.Append("      if not exists (select * from SYSOBJECTS where name='DFKPiB')  " +
                      "      begin " +
                      "          SET ANSI_NULLS ON " +
                      "          SET QUOTED_IDENTIFIER ON " +
                      "          CREATE TABLE [dbo].[DFKPiB]( ");
            sb.Append(" 		[fiPibID] [int] IDENTITY(1,1) NOT NULL, " +
                      " 		[fiFromID] [varchar](25) NOT NULL, " +
                      " 		[fiType] [char](7) NOT NULL, " +
                      " 		[fiDate] [datetime] NOT NULL, " +
                      " 		[fiBtypeID] [varchar](25) NOT NULL, " +
                      " 		[fiFileType] [varchar](20) NOT NULL, " +
                      " 		[fiBrand] [varchar](20) NULL, " +
                      " 		[fiAddress] [varchar](300) NULL, " +
                      " 		[fiLongitude] [numeric](18, 8) NULL, " +
                      " 		[fiLatitude] [numeric](18, 8) NULL, " +
                      " 		[fiName] [varchar](200) NULL, " +
                      " 		[fiSite] [varchar](300) NULL " +
                      "          ) ON [PRIMARY] " +
                      "      end ");

            // When the column already exists, the else branches run an update each time. Under
            // default ANSI_NULLS a "!= null" test matches no rows, so those updates change
            // nothing. The status updates only set null values to 0.
            sb.Append("      if col_length('Btype','fiPibCode')  is null " +
                      "           alter table Btype add  fiPibCode varchar(80) " +
                      "      else " +
                      "          update Btype set fiPibCode=null where fiPibCode!=null ");

            // On the call that adds fiPibStatus the else does not run, so existing rows keep null
            // until a later call sets them to 0.
            sb.Append("      if col_length('Btype','fiPibStatus') is null " +
                      "           alter table Btype add  fiPibStatus int " +
                      "      else " +
                      "          update Btype set fiPibStatus=0 where fiPibStatus is null ");

            // User is a reserved word in T-SQL, so the table is bracketed in the statements.
            // col_length takes the name as a string and needs no brackets.
            sb.Append("      if col_length('User','fiPibTemplate') is null " +
                      "           alter table [User] add  fiPibTemplate int " +
                      "      else " +
                      "          update [User] set fiPibTemplate=null where fiPibTemplate!=null ");

            // The fiOpertion column added here is the one GetBaiFangSaleReport tests for in its
            // guard and joins on.
            sb.Append("      if col_length('SaleRequests','fiOpertion') is null " +
                      "           alter table SaleRequests add  fiOpertion varchar(25) " +
                      "      else " +
                      "          update SaleRequests set fiOpertion=null where fiOpertion!=null ");

            // When the fimState column is missing, it is added first, and then a row is inserted
            // into ICBillBaseProperty that names fimState in its column list. Statements naming
            // fimState run through exec so they are compiled only after the column exists.
            sb.Append("      if col_length('ICBillBaseProperty','fimState') is null " +
                      "      begin " +
                      "           alter table ICBillBaseProperty add  fimState int " +
                      "           exec(N'Insert into  ICBillBaseProperty( FIType, FBusType, FTitle, " +
                      "                                           FTitleCode, FBackCode, " +
                      "                                           FColor, FWidth, FControlName, FHead, FDisabled, " +
                      "                                           fiOrder, fiTitle, fiStatistics, fiReference,fimState) " +
                      "            VALUES              ( N''3'', ''0'', ''客户类别'', " +
                      "                                           N''CVDIY'', N'''', " +
                      "                                           0, 0, ''附加项目'', N''客户类别'', N''0'', " +
                      "                                           N''D1'', N'''', N''0'', N''0'',0)') " +
                      "      end ");
            // This else belongs to the fimState check appended just before. The two Append calls
            // form one IF…ELSE and must stay adjacent.
            sb.Append("          else " +
                      "          exec(N'update ICBillBaseProperty set fimState=0 where fimState is null') ");

            // eapaifangcode rows carry an expiry time in aiExpDate; rows that have passed it are
            // deleted after the read below.
            sb.Append("      if not exists (select * from SYSOBJECTS where name='eapaifangcode') " +
                      "      begin " +
                      "          SET ANSI_NULLS ON " +
                      "          SET QUOTED_IDENTIFIER ON " +
                      "          CREATE TABLE [dbo].[eapaifangcode]( " +
                      " 		[aiCode] [varchar](500) NOT NULL, " +
                      " 		[aiExpDate] [datetime] NOT NULL, " +
                      " 		[flage] [int] NULL " +
                      "          ) ON [PRIMARY] " +
                      "      end ");

            // The DDL batch runs as one ExecuteSql call before the read, so the DFKPib query finds
            // its table even on a database that had none.
            bool value = DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(sb.ToString()) > 0;



            // Rows for the customer come back oldest first. WITH(NOLOCK) reads without shared
            // locks, so rows from uncommitted transactions can appear.
            DataTable dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(string.Format("select fiFromID ,fiDate,fiBrand,fiAddress,FBusName,FMobile1,fiSite,FLinkMan,fiLongitude,fiLatitude,fiFileType,fiName from DFKPib WITH(NOLOCK) where fiBtypeID='{0}' order by fiDate",Btypeid)).Tables[0];

            // The cleanup uses the server clock and is not limited to Btypeid: every expired code
            // row in the table goes.
            string sql1 = "delete from eapaifangcode where aiExpDate<getdate() ";

            int numValue = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(sql1);

            // The rows returned are the ones read before the cleanup delete.
            return dt;
        }

        /// <summary>
        /// 获取分配客户拜访规划信息
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="ename"></param>
        /// <param name="bdate"></param>
        /// <param name="edate"></param>
        /// <returns></returns>
        public override DataTable JsonGetGuihua(string DbName, string ename, string bdate, string edate)
        {
            // Plans for employee ename dated from bdate to edate inclusive. The left join keeps a
            // plan even when no Btype row matches, and its customer columns are then null.
            ename = SqlText(ename);
            bdate = SqlText(bdate);
            edate = SqlText(edate);
            DataTable dt = new DataTable();
            // Flat and Flon are renamed Latitude and Longitude in the result; the rows are sorted
            // by plan date.
            string strsql = "select Visitplan.fiDate,Visitplan.fiBType,Btype.Fbustype,Btype.FBusName,Btype.FAddress, Visitplan.fiNote,Visitplan.fiStatus,Btype.Flat Latitude,Btype.Flon Longitude,Btype.Fphone from Visitplan WITH(NOLOCK) left join btype WITH(NOLOCK) on btype.FBTypeid=Visitplan.fiBType where fiEId ='" + ename + "' and fiDate between '" + bdate + "' and '" + edate + "' order by fiDate";
            return DBManager.SQLDBManger.getDbHelper(DbName).Query(strsql).Tables[0];
        }

        /// <summary>
        /// 获取未拜访客户信息
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="ename"></param>
        /// <param name="bdate"></param>
        /// <param name="edate"></param>
        /// <returns></returns>
        public override DataTable JsonGetXuBaifang(string DbName, string ename, string bdate, string edate)
        {
            // Returns planned customers with no visit recorded by the same salesperson for the
            // same customer on the plan's calendar day.
            ename = SqlText(ename);
            bdate = SqlText(bdate);
            edate = SqlText(edate);
            DataTable dt = new DataTable();
            string strsql = "select Visitplan.fiDate,Visitplan.fiBType as fiBTypeId,Btype.Fbustype,Btype.FBusName,Btype.FAddress,Visitplan.fiStatus,Btype.Flat Latitude,Btype.Flon Longitude, Btype.Fphone ";
            strsql += "from Visitplan left join btype on btype.FBTypeid=Visitplan.fiBType ";
            strsql += "where Visitplan.fiEId ='" + ename + "' and Visitplan.fiDate between '" + bdate + "' and '" + edate + "' ";
            // datediff(day, ...) = 0 compares calendar days only. Example: a plan at 09:00 on day
            // D and a visit at 17:30 on D give 0, so the plan is dropped; a visit on D+1 gives 1,
            // so the plan stays listed.
            strsql += "and not exists (select 1 from Visitdata where Visitdata.fiBtypeId=Visitplan.fiBType and Visitdata.fiSaleId=Visitplan.fiEId and datediff(day,Visitplan.fiDate,Visitdata.fiDate)=0) order by Btype.FBusName , Visitplan.fiDate";
            return DBManager.SQLDBManger.getDbHelper(DbName).Query(strsql).Tables[0];
        }

        /// <summary>
        /// 获取计划外拜访客户信息
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="ename"></param>
        /// <param name="bdate"></param>
        /// <param name="edate"></param>
        /// <returns></returns>
        public override DataTable JsonGetXuyifang(string DbName, string ename, string bdate, string edate)
        {
            // Returns the employee's visits in the range that no plan covers on the same day,
            // built as two queries joined by UNION, which also removes duplicate rows.
            ename = SqlText(ename);
            bdate = SqlText(bdate);
            edate = SqlText(edate);
            DataTable dt = new DataTable();
            string strsql = "select Visitdata.fiDate, Visitdata.fiBtypeId, Btype.FBusType, Btype.FBusName, Btype.FAddress, Visitdata.fiStatus, Btype.Flat Latitude, Btype.Flon Longitude, Btype.Fphone ";
            // First part: visits to customers that have no plan anywhere in the range for this
            // employee.
            strsql += "from visitdata left join Btype on Btype.FBTypeid=visitdata.fiBtypeId where visitdata.fiDate between '" + bdate + "' and '" + edate + "' and visitdata.fiSaleId='" + ename + "' ";
            strsql += "and not exists (select 1 from Visitplan where Visitplan.fiBType=visitdata.fiBtypeId and Visitplan.fiDate<='" + edate + "' and Visitplan.fiDate>='" + bdate + "' and Visitplan.fiEId='" + ename + "') ";
            // Second part: visits to customers that do have a plan in the range, but none on the
            // visit's day. Example: a plan on D and a visit on D+2 list the D+2 visit; a visit on
            // D is excluded.
            strsql += "union select Visitdata.fiDate, Visitdata.fiBtypeId, Btype.FBusType, Btype.FBusName, Btype.FAddress, Visitdata.fiStatus, Btype.Flat Latitude, Btype.Flon Longitude, Btype.Fphone ";
            strsql += "from visitdata left join Btype on Btype.FBTypeid=visitdata.fiBtypeId where visitdata.fiDate between '" + bdate + "' and '" + edate + "' and visitdata.fiSaleId='" + ename + "' ";
            strsql += "and exists (select 1 from Visitplan where Visitplan.fiBType=visitdata.fiBtypeId and Visitplan.fiDate between '" + bdate + "' and '" + edate + "' and Visitplan.fiEId='" + ename + "') ";
            strsql += "and not exists (select 1 from Visitplan where Visitplan.fiBType=visitdata.fiBtypeId and Visitplan.fiDate<='" + edate + "' and Visitplan.fiDate>='" + bdate + "' and Visitplan.fiEId='" + ename + "' and datediff(day,Visitplan.fiDate,visitdata.fiDate)=0) ";
            // In a UNION, ORDER BY uses the output column names, so rows are sorted by customer
            // name and then newest visit first.
            strsql += "order by FBusName , fiDate desc";
            return DBManager.SQLDBManger.getDbHelper(DbName).Query(strsql).Tables[0];

        }

        #endregion
    }
}
