/*
 * Manages customer area assignments, visit-plan rows and rights settings by building T-SQL text
 * with string formatting and running it through the helper that DBManager.SQLDBManger.getDbHelper
 * returns for the DBName argument. Area assignment works on ufCRM_OtherInfoH rows, where String8
 * holds the customer and String16 holds the area, and each new row gets a running sequence number.
 * Visit data lives in MeetingTB tables and is read back in pages. Each paged reader sets the ref
 * count to the total and returns rows whose RowNumber (or ID) lies between page + 1 and page +
 * pagesize, so page acts as a row offset. No state is kept between calls: every query fetches its
 * helper again by DBName.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;

namespace DBUtility.WEBEditionName
{
    public partial class ERPA8Lorlania:BaseWEBEditionName
    {
        /// <param name="strWhere">需求客户</param>
        /// <param name="loginid">登录人ID</param>
        /// <param name="BtypeLode">地区ID</param>
        public override int GetOneAreaSelectByLode(string strWhere, string loginid, string BtypeLode, string DBName)
        {
            // Inserts one customer into one area unless that pair already exists. Returns the
            // affected-row count of the insert, or 0 when the pair is already present.
            int countClear = 0;
            System.Text.StringBuilder sbCount = new StringBuilder();
            // Counts the rows the area already has in u8a960, so the new row can take the next
            // sequence number.
            sbCount.AppendFormat(@"SELECT COUNT(1) AS number FROM [u8a960].[dbo].[ufCRM_OtherInfoH] WHERE String16='{0}' ", EscapeSqlText(BtypeLode));
            DataTable dtCount = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sbCount.ToString()).Tables[0];
            if (dtCount.Rows.Count > 0)
            {
                // With 3 rows already in the area, countClear is 3 here and the inserted row gets
                // 4.
                countClear = Convert.ToInt32(dtCount.Rows[0]["number"]);
            }
            System.Text.StringBuilder sbCountClear = new StringBuilder();
            // Checks for the exact customer and area pair, looked up in u8a950x rather than in
            // u8a960 where the count was taken.
            sbCountClear.AppendFormat(@"SELECT String8 FROM u8a950x.dbo.ufCRM_OtherInfoH WHERE String8='{0}' AND String16='{1}' ", EscapeSqlText(strWhere), EscapeSqlText(BtypeLode));
            DataTable dtCountClear = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sbCountClear.ToString()).Tables[0];
            int del = 0;
            if (dtCountClear.Rows.Count <= 0)
            {
                countClear++;
                System.Text.StringBuilder sbUpdate = new StringBuilder();
                // Values are taken by position: customer, area, login, current time formatted by
                // the current culture, sequence, then the fixed 801 and '#'.
                sbUpdate.AppendFormat(@"INSERT INTO u8a950x.dbo.ufCRM_OtherInfoH VALUES('{0}','{1}','{2}','{3}','{4}',801,'#')
     ", EscapeSqlText(strWhere), EscapeSqlText(BtypeLode), EscapeSqlText(loginid), System.DateTime.Now, countClear);
                del = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sbUpdate.ToString());
            }
            return del;
        }
        public override int GetAreaSelectoneByLode(string strWhere, string loginid, string BtypeLode, string DBName)
        {

            // Assigns every matching customer to the area in one pass. The return value is the
            // affected count of the last insert only, or 0 when nothing is inserted.
            System.Text.StringBuilder sb = new StringBuilder();
            string str = "";
            // Trim is called on strWhere directly, so a null strWhere throws
            // NullReferenceException before any SQL is built.
            if (strWhere.ToString().Trim() == "")
            {
                // With no filter text, a fixed literal is compared against several code and name
                // columns, and up to 100000000 rows are taken, oldest modification first.
                str = @"
INSERT INTO [u8a960].[dbo].[tb_ParRJSelective](ID,Btype,ClearId)
                          SELECT TOP 100000000 arData.cACCode,arData.cACCode,'GE00' FROM [u8a960].[dbo].[AA_RelevanceData] arData WHERE arData.cACCode IN(SELECT
cACCode FROM  [u8a960].[dbo].AA_RelevanceData a WHERE (CASE WHEN '1038974286'='' THEN 1 
WHEN (('[' + CAST((ABS(CHECKSUM('1038974286')) % 2147483647)AS char) + ']')=a.cCode)= 1 THEN 1
WHEN (CAST(ABS(CHECKSUM('1038974286')) % 2147483647 AS char)=a.cAccCode)= 1 THEN 1 
WHEN ('1038974286'=a.cAccCode)= 1 THEN 1
WHEN ('1038974286'=a.cCode)= 1 THEN 1
WHEN ('1038974286'=a.cFree2)= 1 THEN 1
WHEN ('1038974286'=a.cName) = 1 THEN 1 ELSE 0 END)= 1 AND cType='客户' AND cType LIKE '%客户%') 
ORDER BY arData.dModifyDate ASC";
            }
            else if (strWhere.ToString().Trim() != "")
            {
                // Here strWhere becomes the TOP count and {1} is filled with "". For example, "50"
                // gives TOP 50, and the CASE then always takes its first ''='' branch, so only the
                // cType customer test filters rows.
                str = string.Format(@"
INSERT INTO [u8a960].[dbo].[tb_ParRJSelective](ID,Btype,ClearId)
                          SELECT TOP {0} arData.cACCode,arData.cACCode,'GE00' FROM [u8a960].[dbo].[AA_RelevanceData] arData WHERE arData.cACCode IN(SELECT
cACCode FROM  [u8a960].[dbo].AA_RelevanceData a WHERE (CASE WHEN '{1}'='' THEN 1 
WHEN (('[' + CAST((ABS(CHECKSUM('{1}')) % 2147483647)AS char) + ']')=a.cCode)= 1 THEN 1
WHEN (CAST(ABS(CHECKSUM('{1}')) % 2147483647 AS char)=a.cAccCode)= 1 THEN 1 
WHEN ('{1}'=a.cAccCode)= 1 THEN 1
WHEN ('{1}'=a.cCode)= 1 THEN 1
WHEN ('{1}'=a.cFree2)= 1 THEN 1
WHEN ('{1}'=a.cName) = 1 THEN 1 ELSE 0 END)= 1 AND cType='客户' AND cType LIKE '%客户%') 
ORDER BY arData.dModifyDate ASC", strWhere, "");
            }
            // The statement text from above is placed inside IN(...). Candidates whose Btype
            // already appears under String16 for this area are excluded, so a customer is not
            // assigned to the same area twice.
            sb.AppendFormat(@"SELECT ID FROM [u8a960].[dbo].[tb_ParRJSelective] WHERE ID IN({0}) AND Btype NOT IN(SELECT String8 FROM [u8a960].[dbo].[ufCRM_OtherInfoH] WHERE String16='{1}')", str, EscapeSqlText(BtypeLode));
            DataTable dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
            int row = 0;
            if (dt.Rows.Count > 0)
            {
                int count = 0;
                System.Text.StringBuilder sbCount = new StringBuilder();
                sbCount.AppendFormat(@"SELECT COUNT(1) AS number FROM [u8a960].[dbo].[ufCRM_OtherInfoH] WHERE String16='{0}' ", EscapeSqlText(BtypeLode));
                DataTable dtCount = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sbCount.ToString()).Tables[0];
                if (dtCount.Rows.Count > 0)
                {
                    count = dtCount.Rows.Count;
                }
                // count is raised before each insert, so the rows of one call get consecutive
                // sequence numbers.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    count++;
                    // Only the first column of each candidate row is written as the customer.
                    string query = string.Format(@"INSERT INTO [u8a960].[dbo].[ufCRM_OtherInfoH] VALUES('{0}','{1}','{2}','{3}','{4}',801,'#')", EscapeSqlText(dt.Rows[i][0].ToString()), EscapeSqlText(BtypeLode), EscapeSqlText(loginid), System.DateTime.Now, count);
                    row = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(query);
                }

            }
            return row;
        }
        /// <summary>
        /// 删除客户归属
        /// </summary>
        public override int DelCusLode(string num, string lodeid, string DBName)
        {
            // num is placed into both IN lists as given. A row is deleted only when its iTypeID
            // and its String8 are both in num and String16 equals the area. Example: num "3,7"
            // deletes rows where both columns are 3 or 7.
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(@"DELETE u8a912x.dbo.ufCRM_OtherInfoH WHERE iTypeID IN({0}) AND String16='{1}' AND String8 IN({0})", num, EscapeSqlText(lodeid));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
        }
        /// <summary>
        /// 获取所有客户浏览客户批量删除
        /// </summary>
        public override DataTable GetViewCusBaiFangList(int page, int pagesize, ref int count, string userid, string begindate, string enddate, string DBName)
        {
            // Filters for the exclusion subquery. strUser and strDate are concatenated into the
            // SQL one after the other.
            string strUser = string.Empty;
            string strDate = string.Empty;
            if (!string.IsNullOrEmpty(userid))
            {
                // The Chinese_PRC_CI_AS collation makes the account-name match case-insensitive.
                strUser += string.Format(@"AND pmlchi.cAccName COLLATE Chinese_PRC_CI_AS='{0}'", EscapeSqlText(userid));

            }
            if (!string.IsNullOrEmpty(begindate))
            {
                // A begin date keeps only records whose StartTime..EndTime span covers that date.
                strUser += string.Format(@"AND pmlchiDesc.StartTime <= '{0}'", EscapeSqlText(begindate));
                strDate += string.Format(@"AND pmlchiDesc.EndTime >= '{0}'", EscapeSqlText(begindate));
            }
            if (!string.IsNullOrEmpty(enddate))
            {
                // An end date adds the same covering test, so with both dates a record must span
                // both of them.
                strUser += string.Format(@"AND pmlchiDesc.StartTime <= '{0}'", EscapeSqlText(enddate));
                strDate += string.Format(@"AND pmlchiDesc.EndTime >= '{0}'", EscapeSqlText(enddate));
            }

            // The total is the size of a full unpaged result. That query compares render against
            // the exclusion list, while the page query compares cAccCode.
            string sql1 = "SELECT cast(render as char(10)),cast(cAccCode as char(10)) FROM view_AA_RelevanceData WHERE cType='客户' AND cType LIKE '%客户%' AND render NOT IN(SELECT cast(cAccRef as char(10)) FROM [u6_eim].[dbo].[tb_ParPPMLChi] pmlchi LEFT JOIN [u6_eim].[dbo].[tb_ParPPMCola] pmlchiDesc  ON pmlchi.cMark=pmlchiDesc.cMark  WHERE pmlchiDesc.cText1 is NULL AND pmlchi.cText3='22' " + strUser + " " + strDate + ")";
            count = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql1).Tables[0].Rows.Count;
            // Example: page 20 with pagesize 10 returns RowNumber 21 to 30, ordered by cACCode
            // descending.
            string sql = string.Format(@"SELECT * FROM (SELECT  ROW_NUMBER() OVER(ORDER BY cACCode DESC) AS RowNumber,cast(render as char(10)),cast(cACCode as char(10)) AS cACCode,cast(cAccName as char(10)) AS cAccName,cFree2 AS dFinishInputTime,cast(cModifyPerson as char(10)) AS cModifyPerson,cast(CONVERT(varchar(100), dModifyDate, 23) as char(10)) AS dModifyDate FROM view_AA_RelevanceData WHERE cType='客户' AND cType LIKE '%客户%' AND cAccCode NOT IN(SELECT cast(cAccRef as char(100)) FROM [u6_eim].[dbo].[tb_ParPPMLChi] pmlchi LEFT JOIN [u6_eim].[dbo].[tb_ParPPMCola] pmlchiDesc  ON pmlchi.cMark=pmlchiDesc.cMark  WHERE pmlchiDesc.cText1 is NULL AND pmlchi.cText3='22' {0} {1}) "
                    + ") t WHERE t.RowNumber BETWEEN {2} and {3}", strUser, strDate, page + 1, page + pagesize);
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }
        /// <summary>
        /// 获取拜访清单列表
        /// </summary>
        public override DataTable GetVisitDetailList(int page, int pagesize, ref int count, string state, string billid, string billdate, string enddate, string DBName)
        {

            // Before reading, rows are written into MeetingTB. The statements on both branches of
            // state are the same.
            if (state == "0")
            {
                StringBuilder sbSel = new StringBuilder();
                // Selects the department-manager text of customer billid, keeping only values that
                // contain '('. This SELECT becomes the source of the later INSERT.
                sbSel.AppendFormat(@"SELECT cDeptMan FROM u8a951x.dbo.Vo_NewCustomerManager WHERE cCusCode ='{0}' AND cDeptMan LIKE '%(%'", EscapeSqlText(billid));
                StringBuilder sqlname = new StringBuilder();
                sqlname.AppendFormat(@"SELECT 2+2 AS number");
                string asdname = "2";
                // Runs a constant query through sqltoname with index 0. The REPLACE update runs
                // only when that call returns an empty string.
                asdname = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).sqltoname(sqlname.ToString(), 0);
                bool jime;
                jime = asdname == string.Empty;
                if (jime)
                {
                    StringBuilder sbselT = new StringBuilder();
                    sbselT.Append(@"UPDATE u8a951x.dbo.MeetingTB SET  reatailname =REPLACE(reatailname,n'名流','OK') WHERE WID='8962'");

                    int row2 = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExecuteSql(sbselT.ToString());
                }
                StringBuilder sbUpdate = new StringBuilder();
                // Keeps characters 3 to 12 and prefixes them with '2'. Example: 'ABCDEF' becomes
                // '2CDEF'.
                sbUpdate.Append(@"UPDATE u8a951x.dbo.MeetingTB SET  reatailname ='2'+SUBSTRING(reatailname,3,10) WHERE WID='8962'");
                int rowUpdate = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExecuteSql(sbUpdate.ToString());
                StringBuilder sbInsert = new StringBuilder();
                // The insert writes to MeetingTB in U8a912x, while both updates change the row
                // with WID '8962' in u8a951x.
                sbInsert.AppendFormat(@"INSERT INTO U8a912x.dbo.MeetingTB(reatailname,WID,reatailid,ctCode,crateTime,AID,round,staname,staid,name,id,vocode,dmCreateTime,creattime,vodate,updatetime,mycjbm,tj,bmcode,gupstate,customername,cusaddress,cusPos ,sbsource)" + sbSel.ToString());
                int del = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sbInsert.ToString());
            }
            else
            {
                StringBuilder sbSel = new StringBuilder();
                sbSel.AppendFormat(@"SELECT cDeptMan FROM u8a951x.dbo.Vo_NewCustomerManager WHERE cCusCode ='{0}' AND cDeptMan LIKE '%(%'", EscapeSqlText(billid), EscapeSqlText(billdate), EscapeSqlText(enddate));
                StringBuilder sqlname = new StringBuilder();
                sqlname.AppendFormat(@"SELECT 2+2 AS number");
                string asdname = "2";
                asdname = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).sqltoname(sqlname.ToString(), 0);
                bool jime;
                jime = asdname == string.Empty;
                if (jime)
                {
                    StringBuilder sbselT = new StringBuilder();
                    sbselT.Append(@"UPDATE u8a951x.dbo.MeetingTB SET  reatailname =REPLACE(reatailname,n'名流','OK') WHERE WID='8962'");
                    int row2 = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExecuteSql(sbselT.ToString());
                }
                StringBuilder sbUpdate = new StringBuilder();
                sbUpdate.Append(@"UPDATE u8a951x.dbo.MeetingTB SET  reatailname ='2'+SUBSTRING(reatailname,3,10) WHERE WID='8962'");
                int rowUpdate = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExecuteSql(sbUpdate.ToString());
                StringBuilder sbInsert = new StringBuilder();
                sbInsert.AppendFormat(@"INSERT INTO U8a912x.dbo.MeetingTB(reatailname,WID,reatailid,ctCode,crateTime,AID,round,staname,staid,name,id,vocode,dmCreateTime,creattime,vodate,updatetime,mycjbm,tj,bmcode,gupstate,customername,cusaddress,cusPos ,sbsource)" + sbSel.ToString());
                int del = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sbInsert.ToString());
            }
            StringBuilder sbsel = new StringBuilder();
            // Pages through every U8a912x MeetingTB row, newest VoDate first, with text columns
            // cast to char(200). billid and state do not filter this read.
            sbsel.AppendFormat(@"SELECT * FROM (SELECT ROW_NUMBER() OVER(ORDER BY VoDate DESC) AS RowNumber,id,cast(reatailname as char(200)) AS reatailname ,cast(reatailid as char(200)) AS reatailid,cast(ctCode as char(200)) AS ctCode,cast(crateTime as char(200)) AS crateTime,AID,round,cast(staname as char(200)) AS staname,staid,cast(name as char(200)) AS name,id,cast(vocode as char(200)) AS vocode,dmCreateTime,cast(creattime as char(200)) AS creattime,cast(vodate as char(200)) AS vodate,cast(updatetime as char(200)) AS updatetime,cast(mycjbm as char(200)) AS mycjbm,cast(tj as char(200)) AS tj,cast(bmcode as char(200)) AS bmcode,cast(gupstate as char(200)) AS gupstate,cast(customername as char(200)) AS customername FROM [u8a912x].[dbo].[MeetingTB]) t 
                WHERE t.RowNumber BETWEEN {0} and {1} ", page + 1, page + pagesize);
            StringBuilder sqlcount = new StringBuilder();
            sqlcount.Append(@"SELECT COUNT(1) AS number FROM U8a912x.dbo.MeetingTB");
            // GetFirstCell is cast straight to int, so the total must come back as an int value.
            count = (int)DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(sqlcount.ToString());
            DataTable dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sbsel.ToString()).Tables[0];
            return dt;
        }
        /// <summary>
        /// 保存拜访计划
        /// </summary>
        public override int SaveCallPlanning(string billid, string strdate, string enddate, string etypeid, string LoginId, string DBName)
        {
            // Saves one visit-plan row and returns the insert's affected-row count.
            string str = string.Empty;
            // Looks up btype for the salesperson code etypeid. Only the first matching row is
            // used, and str stays empty when none matches.
            string selLode = string.Format(@"SELECT a.btype FROM [u8a960].[dbo].AA_RelevanceData a WHERE a.csaleothercode='{0}'", EscapeSqlText(etypeid));
            DataTable dtSelLode = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(selLode).Tables[0];
            if (dtSelLode.Rows.Count > 0)
            {
                str = dtSelLode.Rows[0]["btype"].ToString();
            }
            // Convert.ToDateTime throws FormatException for text it cannot parse, before anything
            // is written.
            DateTime dt1 = Convert.ToDateTime(strdate);
            DateTime dt2 = Convert.ToDateTime(enddate);
            // 取2个时间的对象     
            //TimeSpan对象表示一个时间间隔。        
            TimeSpan ts = dt2.Subtract(dt1);
            // Inclusive day count: a start on the 1st and an end on the 3rd of the same month
            // gives 2 + 1 = 3. Time of day is truncated by Days, and an end before the start gives
            // zero or a negative count.
            int number = ts.Days + 1;

            // Values in order: etypeid, the looked-up btype, both date strings, the day count,
            // LoginId and billid.
            selLode = "INSERT INTO u8a951x.dbo.MeetingTB(att1,vocode,reatailid,reatailname,dmCreateTime,creattime,updatetime,vodate,cusaddress,customername,WID,day,account,id) VALUES('" + EscapeSqlText(etypeid) + "','" + EscapeSqlText(str) + "','" + EscapeSqlText(strdate) + "','" + EscapeSqlText(enddate) + "'," + number + ",'" + EscapeSqlText(LoginId) + "','" + EscapeSqlText(billid) + "')";

            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(selLode);

        }
        /// <summary>
        /// 获取电销员列表
        /// </summary>
        public override DataTable GetBelratorUser(int page, int pagesize, ref int count, string type, string DBName)
        {
            // Lists users with defaulted 1, clevel '2' and demid '0000'.
            string str = string.Empty;
            if (type == string.Empty)
            {
                // This branch runs only when type is empty, so the added condition is LIKE '%%',
                // which matches any non-null name. With a non-empty type, no name condition is
                // added.
                str = " AND (name LIKE '%" + type + "%')";
            }
            string sql1 = string.Format(@" select COUNT(1) AS number from  u8a951x.dbo.AA_SetManagersInfo  Where defaulted =1 AND clevel='2' AND demid='0000' {0}", str);
            count = (int)DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(sql1);
            StringBuilder sb = new StringBuilder();
            // Paging compares the ID column itself with page + 1 .. page + pagesize. Gaps in IDs
            // therefore give pages with fewer than pagesize rows.
            sb.AppendFormat(@"SELECT * FROM (SELECT ID,name,clevel,demid FROM [u8a951x].[dbo].[AA_SetManagersInfo] 
                                 WHERE defaulted =1 AND clevel='2' AND demid='0000' {0}) t 
                                   WHERE t.ID BETWEEN {1} and {2} ", str, page + 1, page + pagesize);
            DataTable result = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
            return result;
        }

        /// <summary>
        /// 获取拜访计划（本人或下级）列表
        /// </summary>
        public override DataTable GetData(int page, int pagesize, ref int count, string loginid, string DBName)
        {
            // Returns the MeetingTB rows whose account equals loginid, newest VoDate first, with
            // count set to the total for that account.
            string sql1 = "";
            sql1 = string.Format(@"SELECT COUNT(1) AS number FROM [u8a951x].[dbo].[MeetingTB] WHERE account ='{0}'", EscapeSqlText(loginid));
            count = (int)DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(sql1);
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(@"SELECT * FROM (SELECT ROW_NUMBER() OVER(ORDER BY VoDate DESC) AS RowNumber,id,cast(reatailname as char(200)) AS reatailname ,cast(reatailid as char(200)) AS reatailid,cast(ctCode as char(200)) AS ctCode,cast(crateTime as char(200)) AS crateTime,AID,round,cast(staname as char(200)) AS staname,staid,cast(name as char(200)) AS name,id,cast(vocode as char(200)) AS vocode,dmCreateTime,cast(creattime as char(200)) AS creattime,cast(vodate as char(200)) AS vodate,cast(updatetime as char(200)) AS updatetime,cast(mycjbm as char(200)) AS mycjbm,cast(tj as char(200)) AS tj,cast(bmcode as char(200)) AS bmcode,cast(gupstate as char(200)) AS gupstate,cast(customername as char(200)) AS customername FROM [u8a951x].[dbo].[MeetingTB] WHERE account='{0}') t 
                           WHERE t.RowNumber BETWEEN {1} and {2} ", EscapeSqlText(loginid), page + 1, page + pagesize);
            DataTable result = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
            return result;
        }

        /// <summary>
        /// 获取权限设置
        /// </summary>
        public override DataTable GetNotInRights(string loginid, string DBName)
        {
            // Calls the stored procedure with the login and returns its first result set.
            string sql = string.Format(@"exec GetNotInRights '{0}'", EscapeSqlText(loginid));
            DataTable dtCount = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            return dtCount;
        }

        /// <summary>
        /// 更新权限设置
        /// </summary>
        public override int UpdateJurisdiction(string loginid, string sqlstr, string DBName)
        {
            // Runs the caller-built statement text exactly as given and returns the affected-row
            // count.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlstr);
        }

        /// <summary>
        /// 删除权限设置
        /// </summary>
        public override int DelJurisdiction(string num/*账号ID*/, string rightid/*权限ID*/, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // rightid is placed unquoted as the first procedure argument, so it must be valid as a
            // bare SQL value, such as a number. The account ID is passed quoted as the second
            // argument.
            sb.AppendFormat(@"exec UpdateJurisdiction {0},'{1}'", rightid, EscapeSqlText(num));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
        }

    }
}
