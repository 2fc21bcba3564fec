/*
 * Reads and writes promotion data, plus one attendance-settings query, in a SQL Server database
 * chosen per call by DBName through SQLDBManger.getDbHelper. All SQL is built as text with
 * string.Format or concatenation, and text that comes from callers passes through EscapeSqlValue.
 * The import path runs as follows: ImportPeriodPromotionData reads existing promotions in a date
 * window. For each row it asks GetNewBillCode for a code (which in turn calls GetMaxBIllcode),
 * writes a bill header, and then the four InsertPromotion* methods add child rows keyed by the
 * same generated number. GetPromoRule and GetPromoBtype return one page of rows and report the
 * unpaged total through a ref parameter. The class holds no fields, so the database is the only
 * shared state.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using Model;
using System.Web;
using DBUtility.DBManager;

namespace DBUtility.WEBEditionName
{
    public partial class ERPA8Lorlania:BaseWEBEditionName
    {
        #region 初始化考勤相关信息
        /// <summary>
        /// 获取考勤相关设置信息
        /// </summary>
        /// <returns>设置信息</returns>
        public override DataTable GetAttendanceSetting(string DBName)
        {
            // In LIKE the underscore matches any single character, so these patterns match any
            // objName that starts with "Attendance" or "WorkCycle" and has at least one more
            // character. The three exact names are added with OR.
            string sqlStr = "select * from t_SysSetting where objName like 'Attendance_%' or objName like 'WorkCycle_%' or objName = 'WorkDayOrWeekMonth_H' or objName = 'NormalWorkDuration' or objName ='WorkDayOrWeekMonth'";
            DataSet ds = SQLDBManger.getDbHelper(DBName).Query(sqlStr);
            // Only the first result table is returned; when no setting matches, it is an empty
            // table with the selected columns.
            return ds.Tables[0];
        }
        #endregion
        /// <summary>
        /// Returns true whenever the source query finds at least one row, whatever the outcome of
        /// the inserts that follow. The billCode argument is overwritten inside the loop before it
        /// is read.
        /// </summary>
        public override bool ImportPeriodPromotionData(string billCode, string staDate, string endDate1, string btypeids, string LoginId, string DBName)
        {
            string sqlStr;
            // Left joins from header to entry and then to the five sub-entry tables, so one
            // promotion with several child rows yields several result rows, and each of those
            // becomes a separate new bill below. The filter keeps promotions whose FEndDate lies
            // between staDate and the end of endDate1 (" 23:59:59" is appended so the whole last
            // day counts), plus promotions with no end date.
            sqlStr = string.Format(@"select t_GoodsPromotion.FFetchItem as FID,t_GoodsPromotion.* ,t_GoodsPromotionEntry.*,
			t_GoodsPromotionEntryP.* ,t_GoodsPromotionEntryB.*,t_GoodsPromotionEntryC.*,t_GoodsPromotionEntryK.*,t_GoodsPromotionEntryN.*
            from t_GoodsPromotion left join t_GoodsPromotionEntry on t_GoodsPromotionEntry.FParentID=t_GoodsPromotion.FID
            left join t_GoodsPromotionEntryP on t_GoodsPromotionEntry.FID=t_GoodsPromotionEntryP.FParentID
            left join t_GoodsPromotionEntryB on t_GoodsPromotionEntry.FID=t_GoodsPromotionEntryB.FParentID
            left join t_GoodsPromotionEntryC on t_GoodsPromotionEntry.FID=t_GoodsPromotionEntryC.FParentID
            left join t_GoodsPromotionEntryK on t_GoodsPromotionEntry.FID=t_GoodsPromotionEntryK.FParentID
            left join t_GoodsPromotionEntryN on t_GoodsPromotionEntry.FID=t_GoodsPromotionEntryN.FParentID
            where (t_GoodsPromotion.FEndDate<='{0} 23:59:59' and  t_GoodsPromotion.FEndDate>='{1}') or t_GoodsPromotion.FEndDate is null  ", EscapeSqlValue(endDate1), EscapeSqlValue(staDate));
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sqlStr).Tables[0];
            string sqlhead = string.Empty;
            string saveDateF = string.Empty;
            string checkDateF = string.Empty;
            string typeFlag = string.Empty;
            string number = string.Empty;
            string BtypeID = string.Empty;
            // An empty source set writes nothing and returns false.
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // A fresh code is fetched on every iteration, so the code derived for one row
                    // can depend on the header written for the row before it.
                    billCode = GetNewBillCode(DBName);
                    // This value becomes FID of the new header and FParentID of every child row
                    // inserted for this source row.
                    number = GenerateId();
                    // Both FSaveDate and FCheckDate must hold parseable dates. A DBNull turns into
                    // an empty string, Convert.ToDateTime then throws FormatException, and that
                    // stops the whole import partway through.
                    saveDateF = Convert.ToDateTime(dt.Rows[i]["FSaveDate"].ToString()).ToString("yyyy-MM-dd");
                    checkDateF = Convert.ToDateTime(dt.Rows[i]["FCheckDate"].ToString()).ToString("yyyy-MM-dd");
                    typeFlag = "SFDL";
                    string FDescription = "由方舟自动转的数据";
                    string Fnumber = dt.Rows[i]["Fnumber"].ToString();//促销单号
                    // Builds the bill name from the fixed description text, the source promotion
                    // number and the source FBeginDate as eight digits (yyyyMMdd). This value goes
                    // into FName, not into any customer column.
                    BtypeID = string.Concat(FDescription, Fnumber, Convert.ToDateTime(dt.Rows[i]["FBeginDate"].ToString()).ToString("yyyyMMdd"));
                    string sqlH = @"insert into t_GoodsPromotionBill (FID ,FCode, FName, FDescription, FUserID, 
                                    FCheckerID, FSaveDate, FCheckDate, FBeginDate, FEndDate,FTypeFlag,FCheckFlag, 
                                    FPosted, FIsVchInited,FDateRule, FClosed, FCustom1, 
                                    FCustom2, FCustom3, FCustom4, FCustom5, FCustom6, 
                                    FSystemtype, FBrID, FComID, FYear) values ('{0}','{1}','{2}','','{3}',
                                    '{3}','{4}','{4}','{5}','{6}',
                                    '907E5741','1','1','0','0','0',
                                    '','','','0','{7}','0',
                                    '-1','0',year(getdate()))";
                    // {0} is the new number and {1} is the text before the first comma of the new
                    // code; an empty code gives an empty string. {2} is the name built above and
                    // {3} the login id, used for both user and checker. {4} is today's
                    // culture-dependent short date with slashes replaced by dashes. {5} and {6}
                    // take the source save and check dates, and {7} is 7.
                    sqlhead = string.Format(sqlH, number, EscapeSqlValue(billCode.Split(',')[0]), EscapeSqlValue(BtypeID), EscapeSqlValue(LoginId), System.DateTime.Now.ToShortDateString().Replace("/", "-"), saveDateF, checkDateF, 7, typeFlag, string.Empty, string.Empty, 1, string.Empty, System.DateTime.Now);
                    // The values quoted as '(Select GETDATE())' are string literals and are stored
                    // as written; SQL Server does not evaluate them. The fiscal-period subqueries
                    // fall back to 0 through ISNULL when no period matches.
                    string sqlP = @";Update t_GoodsPromotionBill set FAutoCC = '0',FAutoKCC = '0',FDateRule = '0',FBegTime = '0:00',FEndTime = '0:00',FBegHour = '0',
                                    FEndHour = '0',FBeginFiscalDayNum='0',FBeginFiscalAccount=ISNULL((Select Top 1 FPeriod from t_FiscalPeriod where Frule <= currDate ),0),
                                    FEndFiscalDayNum='0',FEndFiscalAccount=ISNULL((Select Top 1 FPeriod from t_FiscalPeriod where Frule <= currDate ),0),
                                    FBegDate='(Select GETDATE())',FBegWeek='0',FBegTenDayType='0',
                                    FBegMonth='0',FBegMonthDay='0',FBegYearDate = '(Select GETDATE())',FEndDate='(Select GETDATE())', 
                                    FEndWeek='0', FEndTenDayType='0',FEndMonth='0',FEndMonthDay='0', FEndYearDate ='(Select GETDATE())' where FID = '";
                    // Appends the new FID to the UPDATE, and the current local time as an upper
                    // bound on FSaveDate, then sends the INSERT and UPDATE as one batch in a
                    // single call.
                    sqlP = string.Concat(new string[] { sqlhead, sqlP, number, "' and FSaveDate <= '", System.DateTime.Now.ToString(), "'" });
                    int rows = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlP);
                    // Columns that come from left-joined child tables are DBNull when there was no
                    // match; they become empty strings here. The customer, stock and department
                    // inserts treat an empty string like "全部".
                    string FPtypeid = dt.Rows[i]["FPTypeID"].ToString();
                    string FPPrice = dt.Rows[i]["FPPrice"].ToString();
                    string FBtypeid = dt.Rows[i]["FBTypeID"].ToString();
                    string FKtypeid = dt.Rows[i]["FKTypeID"].ToString();
                    string FEtypeid = dt.Rows[i]["FETypeID"].ToString();
                    // Child rows are written only when the batch reports affected rows. Their
                    // results are not checked, so a failing child insert does not change the
                    // method's return value.
                    if (rows > 0)
                    {
                        int Price = InsertPromotionPtype(number, FPtypeid, FPPrice, DBName);
                        int Btype = InsertPromotionBtype(number, FBtypeid, DBName);
                        int Stock = InsertPromotionStock(number, FKtypeid, DBName);
                        int Etype = InsertPromotionEtype(number, FEtypeid, DBName);
                    }
                }

                return true;
            }
            else { return false; }
        }
        /// <summary>
        /// 获取当前的编码
        /// </summary>
        /// <returns></returns>
        private string GetNewBillCode(string DBName)
        {
            // Derives the next code for type SFDL: the latest existing code if it carries today's
            // date, with its serial plus one; otherwise today's date followed by 001. It returns
            // an empty string when no code can be derived.
            string code = string.Empty;
            DataTable dt = GetMaxBIllcode("SFDL", DBName);    //SFDL根据单据类型进行修改
            // With no previous code, this falls back to today as yyyy-MM-dd. Otherwise it drops
            // the first four characters of the stored FCode.
            string BillCode = dt.Rows.Count == 0 || string.IsNullOrEmpty(dt.Rows[0][0].ToString()) ? DateTime.Now.ToString("yyyy-MM-dd") : dt.Rows[0][0].ToString().Substring(4);
            string newData = string.Empty;
            // When the stripped text is exactly "SFDL", newData stays empty and the method returns
            // an empty string.
            if (BillCode != "SFDL")   //typeFlag根据单据类型进行修改
            {
                // This branch needs at least eight characters followed by digits. In the
                // yyyy-MM-dd fallback, the first eight characters are "yyyy-MM-" and the day
                // number parses as the serial. That prefix never equals today's yyyyMMdd, so the
                // else branch yields today plus "001".
                string dateTime = BillCode.Substring(0, 8);
                int serialNumber = int.Parse(BillCode.Substring(8));
                if (dateTime == System.DateTime.Now.ToString("yyyyMMdd"))
                {
                    serialNumber++;
                    // Example: a latest code of SFDL + today's date + "007" gives serial 8 and the
                    // new code SFDL + today's date + "008". Serials above 999 widen to four
                    // digits, because "000" only sets a minimum width.
                    newData = dateTime + serialNumber.ToString("000");
                }
                else
                {
                    newData = DateTime.Now.ToString("yyyyMMdd") + "001";
                }
            }
            if (!string.IsNullOrEmpty(newData))
            {
                code = string.Concat("SFDL", newData);    //typeFlag根据单据类型进行修改
            }
            return code;
        }
        /// <summary>
        /// 插入促销单商品表
        /// </summary>
        /// <param name="billNumberID"></param>
        /// <param name="ptypeid"></param>
        /// <param name="price"></param>
        /// <returns></returns>
        public int InsertPromotionPtype(string billNumberID, string ptypeid, string price, string DBName)
        {
            // Reads the price-list row for this goods id; only the first returned row is used.
            string sqlptype = string.Format("select FID,FRelatedControl  from t_PriceList where FPtypeId='{0}'", EscapeSqlValue(ptypeid));
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sqlptype).Tables[0];
            string priceListId = string.Empty;
            string relatedControl = string.Empty;
            // With no matching price list, both values stay empty strings and are inserted as
            // empty text.
            if (dt.Rows.Count > 0)
            {
                priceListId = dt.Rows[0]["FID"].ToString();
                relatedControl = dt.Rows[0]["FRelatedControl"].ToString();
            }
            // {1} is not quoted, so price must be a numeric literal or empty. When empty, NULL is
            // inserted instead. Placeholder {2} receives the price-list FID and {3} receives its
            // FRelatedControl, and the other columns are fixed constants.
            string sqlptypeF = @"insert into t_GoodsPromotionEntryP (FParentID ,FMethod ,FDiscRate ,FIsRateApplyAfter, FRelatedControl,FDiscDeduc,FID,FIndex) 
                                 values('{0}',{1},100,'0','{2}',0,'{3}',1)";
            // price is placed into the SQL without EscapeSqlValue. Arguments after the fourth have
            // no placeholder in the template.
            sqlptypeF = string.Format(sqlptypeF, billNumberID, string.IsNullOrEmpty(price) ? "NULL" : price, priceListId, relatedControl, "", ptypeid, 1, System.DateTime.Now.ToString());
            int Price = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlptypeF);
            // Returns whatever row count the helper reports for the insert.
            return Price;
        }
        /// <summary>
        /// 插入促销单客户表
        /// </summary>
        /// <param name="billNumberID"></param>
        /// <param name="btypeid"></param>
        /// <returns></returns>
        public int InsertPromotionBtype(string billNumberID, string btypeid, string DBName)
        {
            string sqlBtype = string.Empty;
            // An empty id or the literal "全部" writes a customer row with no FBTypeID, which is the
            // same outcome as a source promotion that had no customer entry.
            if (string.IsNullOrEmpty(btypeid) || btypeid.Equals("全部"))
            {
                // The char '0' formats as an unquoted 0 for FRoControl. FSaveDate is the local
                // time in the current culture's default format.
                sqlBtype = string.Format(@"insert into t_GoodsPromotionEntryB (FParentID ,FRoControl ,FRelDateControl ,FIndex,FSaveDate) 
                                 values('{0}',{1},'0',1,'{2}')", billNumberID, '0', System.DateTime.Now.ToString());
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlBtype);
            }
            else
            {

                string sqlBtypeF = @"insert into t_GoodsPromotionEntryB (FParentID ,FBTypeID ,FRoControl ,FRelDateControl ,FIndex,FSaveDate) 
                            values('{0}','{1}',{2},'0',1,'{3}')";
                // The specific-customer variant stores the escaped id in FBTypeID; the other
                // values match the branch above.
                sqlBtype = string.Format(sqlBtypeF, billNumberID, EscapeSqlValue(btypeid), '0', System.DateTime.Now.ToString());
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlBtype);
            }
        }
        /// <summary>
        /// 插入促销单仓库表
        /// </summary>
        /// <param name="billNumberID"></param>
        /// <param name="ktypeid"></param>
        /// <returns></returns>
        public int InsertPromotionStock(string billNumberID, string ktypeid, string DBName)
        {
            string sqlKtype = string.Empty;
            // Same rule as the customer table: an empty id or "全部" writes a stock row without
            // FKTypeID.
            if (string.IsNullOrEmpty(ktypeid) || ktypeid.Equals("全部"))
            {
                sqlKtype = string.Format(@"insert into t_GoodsPromotionEntryK  (FParentID ,FRoControl ,FRelDateControl ,FIndex,FSaveDate) 
                                 values('{0}',{1},'0',1,'{2}')", billNumberID, '0', System.DateTime.Now.ToString());
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlKtype);
            }
            else
            {
                string sqlKtypeF = @"insert into t_GoodsPromotionEntryK (FParentID ,FKTypeID ,FRoControl ,FRelDateControl ,FIndex,FSaveDate) 
                        values('{0}','{1}',{2},'0',1,'{3}')";
                // A specific stock id is escaped and stored in FKTypeID, with the same fixed
                // values as the branch above.
                sqlKtype = string.Format(sqlKtypeF, billNumberID, EscapeSqlValue(ktypeid), '0', System.DateTime.Now.ToString());
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlKtype);
            }
        }
        /// <summary>
        /// 插入促销单部门表
        /// </summary>
        /// <param name="billNumberID"></param>
        /// <param name="etypeid"></param>
        /// <returns></returns>
        public int InsertPromotionEtype(string billNumberID, string etypeid, string DBName)
        {
            string sqlEtype = string.Empty;
            // Same rule again for departments: an empty id or "全部" leaves FETypeID unset.
            if (string.IsNullOrEmpty(etypeid) || etypeid.Equals("全部"))
            {
                sqlEtype = string.Format(@"insert into t_GoodsPromotionEntryN  (FParentID ,FRoControl ,FRelDateControl ,FIndex,FSaveDate) 
                                 values('{0}',{1},'0',1,'{2}')", billNumberID, '0', System.DateTime.Now.ToString());
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlEtype);
            }
            else
            {

                string sqlEtypeF = @"insert into t_GoodsPromotionEntryN (FParentID ,FETypeID ,FRoControl ,FRelDateControl ,FIndex,FSaveDate) 
                        values('{0}','{1}',{2},'0',1,'{3}')";
                // A specific department id is escaped and stored in FETypeID; the rest of the row
                // matches the default branch.
                sqlEtype = string.Format(sqlEtypeF, billNumberID, EscapeSqlValue(etypeid), '0', System.DateTime.Now.ToString());
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlEtype);
            }
        }
        /// <summary>
        /// 创建供应商促销附表
        /// </summary>
        /// <returns></returns>
        public bool CreatePromoBtype(string DBName)
        {
            // Creates t_GoodsPromotionBillTypeB if no table of that name exists in the database.
            // The method returns true in both branches.
            StringBuilder sb = new StringBuilder();
            string a = "0";
            string sql = @"SELECT COUNT(1) FROM sys.tables where name ='t_GoodsPromotionBillTypeB'";
            // sys.tables matches by name only, so a table with this name in any schema counts as
            // existing.
            a = SQLDBManger.getDbHelper(DBName).GetFirstCell(sql).ToString();
            if (a.Equals("1"))
            {
                return true;
            }
            else
            {
                sb = new StringBuilder();
                // FID is an identity clustered primary key. FDateRule and FAgreementDetailID are
                // NOT NULL and have no default, so every insert into this table must supply both.
                sb.Append(@"CREATE TABLE [dbo].[t_GoodsPromotionBillTypeB](
                                    [FID] [bigint] IDENTITY(1,1) NOT FOR REPLICATION  NOT NULL,
                                    [FRecTypeID] int NULL,
                                    [FAutoCC] int NULL,
                                    [FAutoKCC] int NULL,	
                                    [FDateRule] [smallint] NOT NULL,
                                    [FBegTime] varchar(5) NULL,
                                    [FBegDate] varchar(20) NULL,
                                    [FBegHour] [smallint] NULL,
                                    [FEndTime] varchar(5) NULL,	
                                    [FEndHour] [smallint] NULL,
                                    [FBeginFiscalDayNum] int NULL,
                                    [FBeginFiscalAccount] int NULL,
                                    [FBegWeek] [smallint] NULL,
                                    [FBegTenDayType] [smallint] NULL,
                                    [FBegMonth] [smallint] NULL,
                                    [FBegMonthDay] [smallint] NULL,
                                    [FBegYearDate] varchar(20) NULL,
	                                [FCollFiscalAccount] int NULL,
	                                [FEndFiscalDayNum] int NULL,
	                                [FEndFiscalAccount] int NULL,
	                                [FEndDate] varchar(20) NULL,
                                    [FEndWeek] [smallint] NULL,
                                    [FEndTenDayType] [smallint] NULL,
                                    [FEndMonth] [smallint] NULL,
                                    [FEndMonthDay] [smallint] NULL,
                                    [FEndYearDate] varchar(20) NULL,
	                                [FCheckFlag] int NULL
                                    ,[FAutoOrder] [int] NULL,
                                    [FAutoKCOrder] [int] NULL,
                                    [FAgreementDetailID] [int] NOT NULL

                                 CONSTRAINT [PK_t_GoodsPromotionBillTypeB] PRIMARY KEY CLUSTERED 
                                (
	                                [FID] ASC
                                )WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON) ON [PRIMARY]
                                ) ON [PRIMARY]");
                // The statement's result is not inspected; a failure surfaces only as an exception
                // from the helper.
                int ExecuteSql = SQLDBManger.getDbHelper(DBName).ExecuteSql(sb.ToString());
                return true;
            }

        }
        /// <summary>
        /// page is a row offset, not a page index: page=20 and pageSize=10 return rows 21 to 30.
        /// counts receives the total for the same filters.
        /// </summary>
        public override DataTable GetPromoRule(string ptypeId, string strDateLD, string endDateLD, string strDateCX, string endDateCX, int pageSize, int page, ref int counts, string DBName)
        {
            string selectStr = string.Empty;
            // Each non-empty filter adds one escaped AND clause. ptypeId is matched against
            // FRelatedControl. The two LD bounds limit FBeginDate and the two CX bounds limit
            // FEndDate, and both bounds are inclusive.
            if (!string.IsNullOrEmpty(ptypeId))
            {
                selectStr = selectStr + string.Format(@" and t_GoodsPromotionEntryP.FRelatedControl='{0}' ", EscapeSqlValue(ptypeId));
            }
            if (!string.IsNullOrEmpty(strDateLD))
            {
                selectStr = selectStr + string.Format(@" and t_GoodsPromotion.FBeginDate >='{0}' ", EscapeSqlValue(strDateLD));
            }
            if (!string.IsNullOrEmpty(endDateLD))
            {
                selectStr = selectStr + string.Format(@" and t_GoodsPromotion.FBeginDate <='{0}' ", EscapeSqlValue(endDateLD));
            }
            if (!string.IsNullOrEmpty(strDateCX))
            {
                selectStr = selectStr + string.Format(@" and t_GoodsPromotion.FEndDate >='{0}' ", EscapeSqlValue(strDateCX));
            }
            if (!string.IsNullOrEmpty(endDateCX))
            {
                selectStr = selectStr + string.Format(@" and t_GoodsPromotion.FEndDate <='{0}' ", EscapeSqlValue(endDateCX));
            }
            // Rows are numbered in FID order before paging. Because of the left join to EntryP, a
            // promotion with several EntryP rows takes several row numbers.
            string sql = string.Format(@"SELECT * FROM(
                                                SELECT (row_number()over(order by t_GoodsPromotion.FID)) as rowNumber , 
                                                t_GoodsPromotion.FYear,
                                                t_GoodsPromotion.FID,
                                                t_GoodsPromotion.FNumber,
                                                t_GoodsPromotion.FName,
                                                t_GoodsPromotion.FBeginDate,
                                                t_GoodsPromotion.FEndDate,
                                                t_GoodsPromotionEntryP.FMethod,
                                                t_GoodsPromotionEntryP.FRelatedControl,
                                                PLR.FNumber AS Prname
                                                FROM t_GoodsPromotion
                                                LEFT JOIN t_GoodsPromotionEntryP on t_GoodsPromotion.FID=t_GoodsPromotionEntryP.FParentID
												LEFT JOIN t_PriceListReference PLR ON PLR.FItemID = t_GoodsPromotionEntryP.FRelatedControl
                                                where t_GoodsPromotion.FTypeFlag!='12' {0}
                                                )as pag where rowNumber>={1} and rowNumber<={2}", selectStr, (page + 1), (page + pageSize));
            // Uses the same joins and filters as the page query, so the count includes the
            // duplicated rows described above. The cast assumes the helper returns the boxed int
            // produced by count(*).
            string sqlCount = string.Format(@"select count(*)
                                                FROM t_GoodsPromotion
                                                LEFT JOIN t_GoodsPromotionEntryP on t_GoodsPromotion.FID=t_GoodsPromotionEntryP.FParentID
												LEFT JOIN t_PriceListReference PLR ON PLR.FItemID = t_GoodsPromotionEntryP.FRelatedControl
                                                where t_GoodsPromotion.FTypeFlag!='12' {0}", selectStr);
            counts = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(sqlCount);
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }
        public override bool DelPrmnotionData(string Id, string DBName)
        {
            // Id sits inside one pair of quotes, so each IN list holds a single value even if Id
            // contains commas.
            Id = EscapeSqlValue(Id);
            // Rows are marked rather than deleted: FChecker '-1', FAuditFlag '1' and FTypeFlag
            // '6'. The statements that follow reapply these values, so FCheckDate ends as the
            // server's getdate() with its time part.
            string sql = string.Concat("update t_GoodsPromotion set FChecker='-1',FCheckDate='", DateTime.Now.ToString("yyyy-MM-dd"), @"',FAuditFlag='1',FTypeFlag='6' where FID in (
                        '", Id, @"');");
            sql = string.Concat(sql, "update t_GoodsPromotion set FChecker='-1' where FID in ('", Id, "');");
            sql = string.Concat(sql, "update t_GoodsPromotion set FCheckDate=getdate() where FID in ('", Id, "');");
            sql = string.Concat(sql, "update t_GoodsPromotion set FAuditFlag='1' where FID in ('", Id, "');");
            sql = string.Concat(sql, "update t_GoodsPromotion set FTypeFlag='6' where FID in ('", Id, "');");
            sql = string.Concat(sql, "update t_GoodsPromotion set FTypeFlag='6',FAuditFlag='1' where FID in ('", Id, "');");
            // Returns true when the helper reports any affected rows for the batch.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0 ? true : false;

        }
        public override DataTable GetMaxBIllcode(string type, string DBName)
        {
            // Takes the row with the latest FDate whose FCode contains type anywhere and whose
            // FNumber has no 'H'. The pick goes by FDate, not by code value.
            string sql = string.Format(@"select top 1 FCode from t_GoodsPromotionBill where FCode like '%{0}%' and FNumber not like '%H%' order by FDate desc", EscapeSqlValue(type));
            DataSet ds;
            ds = SQLDBManger.getDbHelper(DBName).Query(sql);
            return ds.Tables[0];
        }
        /// <summary>
        /// 导入条件
        /// </summary>
        /// <param name="btypeid"></param>
        /// <param name="billNid"></param>
        /// <returns></returns>
        public bool GetNoClient(string btypeid, string billNid, string DBName)
        {
            try
            {
                // btypeid is a ';'-separated list of segments. Only the text before each segment's
                // first comma is used: "A01,x;A02,y" gives FNumber in ('A01','A02').
                String[] strBtypeid = btypeid.Split(';');
                String sql = @"select btypeid,FBalDate,FBegBalance from t_Organization where FNumber in (";
                for (int z = 0; z < strBtypeid.Length; z++)
                {
                    string bType = strBtypeid[z].Substring(0, strBtypeid[z].IndexOf(","));
                    // A "全部" segment contributes the literal '0' to the IN list.
                    if (bType.Equals("全部"))
                    {
                        sql += string.Format(@"'0'", 0);
                    }
                    else if (z == 0)
                    {
                        sql += string.Format(@"'{0}'", EscapeSqlValue(bType));
                    }
                    else
                    {
                        sql += string.Format(@",'{0}'", EscapeSqlValue(bType));
                    }
                }
                sql += ")";
                // Only organizations whose FNumber matched contribute rows.
                DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
                string sqlStr = string.Empty;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Adds one customer row per matched organization. FBalDate goes to
                    // FRelDateControl and FBegBalance goes to FRoControl, and all inserts run as
                    // one batch.
                    sqlStr = sqlStr + string.Format(@" insert into t_GoodsPromotionEntryB (FParentID,FBtypeID,FRelDateControl,FRoControl)values('{0}','{1}','{2}','{3}')", EscapeSqlValue(billNid), dt.Rows[i]["btypeid"], dt.Rows[i]["FBalDate"], dt.Rows[i]["FBegBalance"]);
                }
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlStr) > 0 ? true : false;
            }
            catch { return false; }
        }
        public override DataTable GetPromoBtype(string btypeid, string billNid, int pagesize, int page, ref int count, string DBName)
        {
            // The table-creation result is not checked before the query runs.
            bool boo = this.CreatePromoBtype(DBName);
            if (!string.IsNullOrEmpty(btypeid))
            {
                // When customer ids are given but the insert fails, this returns an empty
                // DataTable with no columns and leaves count unchanged.
                if (!GetNoClient(btypeid, billNid, DBName))
                    return new DataTable();
            }
            // Ordering by (select null) imposes no order, so which rows fall on a given page is up
            // to the server. As in GetPromoRule, page is a row offset.
            string sqlStr = string.Format(@"SELECT * FROM(
                                                SELECT row_number()over(order by (select null)) as rowNumber ,
                                                t_GoodsPromotionEntryB.FID,
                                                t_GoodsPromotionEntryB.FParentID,
                                                t_GoodsPromotionEntryB.FRecTypeID,
                                                t_GoodsPromotionEntryB.FAutoCC,
                                                t_GoodsPromotionEntryB.FAutoKCC,
                                                t_GoodsPromotionEntryB.FDateRule,
                                                t_GoodsPromotionEntryB.FBegTime,
                                                t_GoodsPromotionEntryB.FBegDate,
                                                t_GoodsPromotionEntryB.FBegHour,
                                                t_GoodsPromotionEntryB.FEndTime,
                                                t_GoodsPromotionEntryB.FEndHour,
                                                t_GoodsPromotionEntryB.FBeginFiscalDayNum,
                                                t_GoodsPromotionEntryB.FBeginFiscalAccount,
                                                t_GoodsPromotionEntryB.FBegWeek,
                                                t_GoodsPromotionEntryB.FBegTenDayType,
                                                t_GoodsPromotionEntryB.FBegMonth,
                                                t_GoodsPromotionEntryB.FBegMonthDay,
                                                t_GoodsPromotionEntryB.FBegYearDate,
                                                t_GoodsPromotionEntryB.FCollFiscalAccount,
                                                t_GoodsPromotionEntryB.FEndFiscalDayNum,
                                                t_GoodsPromotionEntryB.FEndFiscalAccount,
                                                t_GoodsPromotionEntryB.FEndDate,
                                                t_GoodsPromotionEntryB.FEndWeek,
                                                t_GoodsPromotionEntryB.FEndTenDayType,
                                                t_GoodsPromotionEntryB.FEndMonth,
                                                t_GoodsPromotionEntryB.FEndMonthDay,
                                                t_GoodsPromotionEntryB.FEndYearDate,
                                                t_GoodsPromotionEntryB.FCheckFlag,
                                                t_GoodsPromotionEntryB.FUploadMark,
                                                t_GoodsPromotionEntryB.FAutoOrder,
                                                t_GoodsPromotionEntryB.FAutoKCOrder,
                                                t_GoodsPromotionEntryB.FAgreementDetailID,
                                                t_GoodsPromotionEntryB.FSaveDate,
                                                t_GoodsPromotionEntryB.FRelDateControl,
                                                t_GoodsPromotionEntryB.FRoControl,
                                                t_GoodsPromotionEntryB.FIndex,
                                                t_GoodsPromotionEntryB.FBTypeID,
                                                organization.FNumber AS BNumber,
                                                organization.FName AS BName
                                                FROM t_GoodsPromotionEntryB
                                                LEFT JOIN t_Organization organization ON organization.FItemID = t_GoodsPromotionEntryB.FBTypeID where t_GoodsPromotionEntryB.FParentID='{2}'
                                                )as pag where rowNumber>={0} and rowNumber<={1}", (page + 1), (page + pagesize), EscapeSqlValue(billNid));
            string sqlCount = string.Format(@"select count(*)
                                                FROM t_GoodsPromotionEntryB
                                                LEFT JOIN t_Organization organization ON organization.FItemID = t_GoodsPromotionEntryB.FBTypeID where t_GoodsPromotionEntryB.FParentID='{0}'", EscapeSqlValue(billNid));
            // Counts every customer row of the bill, matching the page query's filter.
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(sqlCount);
            return SQLDBManger.getDbHelper(DBName).Query(sqlStr).Tables[0];
        }
        public override bool DelPromoBtypeByID(string btypeid, string billnumberId, string DBName)
        {
            // Deletes every customer row with this customer id under the bill, so duplicates go
            // together. Returns true if any row was removed.
            string sql = string.Format(@"delete from t_GoodsPromotionEntryB where FBtypeid='{0}' and FParentID='{1}'", EscapeSqlValue(btypeid), EscapeSqlValue(billnumberId));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0 ? true : false;
        }
        /// <summary>
        /// 创建仓库促销附表
        /// </summary>
        /// <returns></returns>
        public bool CreatPromoStock(string DBName)
        {
            // Same check-then-create pattern as CreatePromoBtype, here for
            // t_GoodsPromotionBillTypeK, and it also returns true in both branches.
            StringBuilder sb = new StringBuilder();
            string a = "0";
            string sql = @"SELECT COUNT(1) FROM sys.tables where name ='t_GoodsPromotionBillTypeK'";
            a = SQLDBManger.getDbHelper(DBName).GetFirstCell(sql).ToString();
            if (a.Equals("1"))
            {
                return true;
            }
            else
            {
                sb = new StringBuilder();
                // Same column layout and constraints as the customer table, so FDateRule and
                // FAgreementDetailID must be supplied on insert here too.
                sb.Append(@"CREATE TABLE [dbo].[t_GoodsPromotionBillTypeK](
                                    [FID] [bigint] IDENTITY(1,1) NOT FOR REPLICATION  NOT NULL,
                                    [FRecTypeID] int NULL,
                                    [FAutoCC] int NULL,
                                    [FAutoKCC] int NULL,	
                                    [FDateRule] [smallint] NOT NULL,
                                    [FBegTime] varchar(5) NULL,
                                    [FBegDate] varchar(20) NULL,
                                    [FBegHour] [smallint] NULL,
                                    [FEndTime] varchar(5) NULL,	
                                    [FEndHour] [smallint] NULL,
                                    [FBeginFiscalDayNum] int NULL,
                                    [FBeginFiscalAccount] int NULL,
                                    [FBegWeek] [smallint] NULL,
                                    [FBegTenDayType] [smallint] NULL,
                                    [FBegMonth] [smallint] NULL,
                                    [FBegMonthDay] [smallint] NULL,
                                    [FBegYearDate] varchar(20) NULL,
	                                [FCollFiscalAccount] int NULL,
	                                [FEndFiscalDayNum] int NULL,
	                                [FEndFiscalAccount] int NULL,
	                                [FEndDate] varchar(20) NULL,
                                    [FEndWeek] [smallint] NULL,
                                    [FEndTenDayType] [smallint] NULL,
                                    [FEndMonth] [smallint] NULL,
                                    [FEndMonthDay] [smallint] NULL,
                                    [FEndYearDate] varchar(20) NULL,
	                                [FCheckFlag] int NULL,
                                    [FAutoOrder] [int] NULL,
                                    [FAutoKCOrder] [int] NULL,
                                    [FAgreementDetailID] [int] NOT NULL
                                 CONSTRAINT [PK_t_GoodsPromotionBillTypeK] PRIMARY KEY CLUSTERED 
                                (
	                                [FID] ASC
                                )WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON) ON [PRIMARY]
                                ) ON [PRIMARY]");
                // The creation runs through ExcueNoQuery, while the customer version uses
                // ExecuteSql; the result is not inspected either way.
                int ExecuteSql = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
                return true;
            }

        }

    }
}
