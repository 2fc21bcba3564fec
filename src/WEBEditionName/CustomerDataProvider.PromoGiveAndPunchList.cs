/*
 * Promotion and attendance queries for CustomerDataProvider: each method builds T-SQL text from
 * its arguments and runs it on the helper returned by SQLDBManger.getDbHelper(DBName) for the
 * named database. Values are placed into the SQL through the private formatters at the end, so
 * numbers go in as bare text or NULL, text goes through EscapeSqlText, and column names are
 * bracketed. Several methods also create tables when they are missing, or change a settings row in
 * MallUserHelp, before running their query. Paged reads treat `page` as a row offset, and the
 * total count comes back through a ref parameter.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using DBUtility;
using DBUtility.DBManager;

namespace DBUtility.WEBEditionName
{
    public partial class CustomerDataProvider : BaseWEBEditionName
    {

        #region 赠送 2017-3-20/ 条件赠送[促销赠送]
        /// <summary>
        /// Always returns true, whether or not the table is created, so callers learn nothing from
        /// the result.
        /// </summary>
        public bool CreatePromoPtype_List(string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            string strImportReturn = "false";
            // Only the first MallUserHelp row is read, and its value is compared as text.
            string strType = "select top 1 muhImportReturn from MallUserHelp";
            strImportReturn = SQLDBManger.getDbHelper(DBName).GetFirstCell(strType).ToString();

            // When the setting reads "false" no table is created, but the method still returns
            // true.
            if (strImportReturn == "false")
                return true;
            strSql = new StringBuilder();
            // The IF NOT EXISTS guard makes the CREATE harmless on repeat calls, so this can run
            // before every paged read.
            strSql.Append("IF NOT EXISTS (select * from sysobjects where id =object_id('SpecialCash')) ");
            strSql.Append("create table SpecialCash ");
            strSql.Append("  ( ");
            strSql.Append("    seId            int identity(1,1) primary key           , ");//--序号       
            strSql.Append("    seDate          datetime null                           , ");//--日期       
            strSql.Append("    seTime          varchar(50)    null                     , ");//--时间       
            strSql.Append("    seInput         varchar(50) null                        , ");//--录入       
            strSql.Append("    seStatus        varchar(50) null                        , ");//--状态       
            strSql.Append("    seSPnumber      varchar(50) null                        , ");//--tSTnumber 店仓编号       
            strSql.Append("    seTypeID        int null                                , ");//--客户类别   gyTypes-->tyID        
            strSql.Append("    seSpecialType   varchar(50) null                        , ");//--促销方式  (赠送,特价,折扣)    
            strSql.Append("    seStartDate     varchar(50) null                        , ");//--开始时间       
            strSql.Append("    seEndDate       varchar(50) null ) ");//--结束时间                             
            // The returned row count is not used.
            int ireturn = SQLDBManger.getDbHelper(DBName).ExecuteSql(strSql.ToString());

            return true;
        }

        /// <summary>
        /// The result of the table check is ignored. When btypeid is given, the three-argument
        /// SavePromoGive overload runs first, and a failure there returns an empty table without
        /// touching count.
        /// </summary>
        public override DataTable SavePromoGive(ref int count, string btypeid, string billNid, int pagesize, int page, string DBName)
        {
            bool result = CreatePromoPtype_List(DBName);
            if (!String.IsNullOrEmpty(btypeid))
            {
                if (!SavePromoGive(btypeid, billNid, DBName))
                {
                    return new DataTable();
                }
            }

            // Numbers tSpecialOffer rows by tAutoID descending and keeps rows page+1 to
            // page+pagesize, so page is a row offset: page 20 with pagesize 10 returns rows 21–30.
            // tsWeek 0–6 becomes a weekday name starting with Sunday at 0, and any other value
            // becomes NULL.
            string sql = string.Format(@"select * from (select tAutoID , tstype , ty.tyName , tstao , tsStaDate , tsEndDate , tsStart , tsEnd ,
                                                        case when sp.tsWeek = 0  then '星期日' when sp.tsWeek = 1 then '星期一' when sp.tsWeek = 2 then '星期二'
                                                             when sp.tsWeek = 3 then '星期三'  when sp.tsWeek = 4 then '星期四' when sp.tsWeek = 5 then '星期五'
                                                             when sp.tsWeek = 6 then '星期六'  end as tsWeek , tsnothing , row_number() over(order by tAutoID desc) as rowid
                                                from  tSpecialOffer sp left join gyTypes ty on sp.tTypeid = ty.tyID)A
                                                where A.rowid between {0} and {1}", page + 1, page + pagesize);

            // The count covers every tSpecialOffer row, because the paged query above has no
            // filter.
            count = Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell("select count(*) as counts from tSpecialOffer"));
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            return dt;
        }

        /// <summary>
        /// Both ids go through ToSqlNumberOrNull, so non-numeric input is written into the
        /// comparison as NULL.
        /// </summary>
        public override bool delPromoPtype_List(string typeid, string billnumberid, string DBName)
        {
            string sql = string.Format(@"delete from promoptype_list where pttypeid= {0} and ptsebillnumberid = {1}", ToSqlNumberOrNull(typeid), ToSqlNumberOrNull(billnumberid));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }

        /// <summary>
        /// Each non-empty filter adds an " and ..." fragment, which fits after the "where 1 = 1" in
        /// both queries below. The date filters cast the stored values to date and compare them
        /// with the quoted input, so a time of day in the column is ignored.
        /// </summary>
        public override DataTable GetPromoGive(string ptypeId, string strDateLD, string endDateLD, string strDateCX, string endDateCX, int pageSize, int page, ref int counts, string DBName)
        {
            string where = string.Empty;
            // ptypeId is inserted unquoted when numeric, otherwise as NULL.
            if (!String.IsNullOrEmpty(ptypeId))
            {
                where = where + string.Format(@" and ptypeid = {0} ", ToSqlNumberOrNull(ptypeId));
            }
            if (!String.IsNullOrEmpty(strDateLD))
            {
                where = where + string.Format(@" and cast(ptstartdate as date) >= '{0}' ", EscapeSqlText(strDateLD));
            }
            if (!String.IsNullOrEmpty(endDateLD))
            {
                where = where + string.Format(@" and cast(ptstartdate as date) <= '{0}' ", EscapeSqlText(endDateLD));
            }
            if (!String.IsNullOrEmpty(strDateCX))
            {
                where = where + string.Format(@" and cast(ptenddate as date) >= '{0}' ", EscapeSqlText(strDateCX));
            }
            if (!String.IsNullOrEmpty(endDateCX))
            {
                where = where + string.Format(@" and cast(ptenddate as date) <= '{0}' ", EscapeSqlText(endDateCX));
            }
            // Groups PromoPtype_List rows into one row per promotion bill and expands the
            // one-letter sptype code into the full words for gift, special price or discount.
            // totalAmt is the sum of ptAmt minus ptBaseAmt when the last character of
            // max(FilialeRole) is 5, and the sum of ptAmt otherwise. Pages use the same row-offset
            // rule as SavePromoGive, ordered by max(ptBillNumberID) descending.
            string sql = string.Format(@"select * from 
                                            	(select ptseId , ptsebillnumberid , ptdate , ptstartdate , ptenddate , ptlimitation , 
                                            		case when sptype = '赠' then '赠送' when sptype = '特' then '特价' when sptype = '折' then '折扣' end as sptype ,
                                            		ptnarration , 
                                            		ptlargess as pQty , 
                                            		case when right(max(FilialeRole),1) = 5 then SUM(ptAmt - ptBaseAmt) else SUM(ptAmt) end  as totalAmt  , row_number() over(order by max(ptBillNumberID) desc) as rowid
                                            	from PromoPtype_List where 1 = 1 {0} group by ptseId , ptsebillnumberid , ptdate , sptype , ptlimitation , ptstartdate , ptenddate , ptnarration , ptlargess , ptlimitation) A
                                     where A.rowid between {1} and {2}", where, page + 1, page + pageSize);

            // Uses the same grouping and filter as the page query, so counts is the number of
            // grouped rows, not of raw PromoPtype_List rows.
            string sqlCount = string.Format(@"select count(0) as counts 
                                                from 
                                            	(select ptseId , ptsebillnumberid , ptdate , ptstartdate , ptenddate , ptlimitation , 
                                            		case when sptype = '赠' then '赠送' when sptype = '特' then '特价' when sptype = '折' then '折扣' end as sptype , 
                                            		ptnarration , 
                                            		ptlargess as pQty , 
                                            		case when right(max(FilialeRole),1) = 5 then SUM(ptAmt - ptBaseAmt) else SUM(ptAmt) end  as totalAmt 
                                            	from PromoPtype_List where 1 = 1 {0} group by ptseId , ptsebillnumberid , ptdate , sptype , ptlimitation , ptstartdate , ptenddate , ptnarration , ptlargess , ptlimitation) A", where);

            counts = Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(sqlCount));
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            return dt;
        }

        /// <summary>
        /// Subtracts pqty from ptLargess on every row with the given bill number. For example,
        /// ptLargess 10 with pqty "3" leaves 7. Non-numeric pqty returns false before any SQL runs.
        /// </summary>
        public override bool SetPtypeqty(string pqty, string billNumberID, string DBName)
        {
            if (ToSqlNumberOrNull(pqty) == "NULL")
                return false;
            // billNumberID is not checked like pqty; if it is not numeric it becomes NULL in the
            // comparison.
            string strSql = string.Format(@"update Promoptype_List set ptLargess = ptLargess - {0} where ptbillnumberid = {1}", ToSqlNumberOrNull(pqty), ToSqlNumberOrNull(billNumberID));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 0;
        }

        /// <summary>
        /// The WHERE compares two columns of the same ptype row, so only rows where ptid equals
        /// ptptype get ptqty set to qty.
        /// </summary>
        public override bool SetQty(string qty, string DBName)
        {
            if (ToSqlNumberOrNull(qty) == "NULL")
                return false;
            string sql = string.Format(@"update ptype set ptqty = {0} where ptid = ptptype", ToSqlNumberOrNull(qty));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }

        /// <summary>
        /// Sets one column, and optionally a second, on every Promoptype_List row whose ptseId
        /// equals typeid. Field names are bracketed with QuoteSqlName and values are formatted by
        /// ToSqlValue.
        /// </summary>
        public override bool SetPromoptype_List(string typeid, string fieldValue, string fieldName, string fieldValue2, string fieldName2, string DBName)
        {
            // typeid is compared as quoted text, while the value is bare when it parses as a
            // number and quoted otherwise.
            string sql = string.Format(@"update Promoptype_List set {1} = {2} where ptseId = '{0}'", EscapeSqlText(typeid), QuoteSqlName(fieldName), ToSqlValue(fieldValue));
            if (!string.IsNullOrEmpty(fieldValue2))
            {
                // The second UPDATE is appended with no separator. T-SQL accepts this, so both
                // statements go to the server as one batch in one call.
                sql = sql + string.Format(@"update Promoptype_List set {1} = {2} where ptseId = '{0}'", EscapeSqlText(typeid), QuoteSqlName(fieldName2), ToSqlValue(fieldValue2));
            }
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }

        /// <summary>
        /// Runs the four save helpers for billnumberId first and ignores their results, then
        /// inserts one tSpecialOffer row. SavePromoPtype is called while the format arguments are
        /// evaluated, so it also runs before the insert.
        /// </summary>
        public override bool AddSavePromoGive(string check, string pmStartDate, string pmEndDate, string strdatename, string enddatename, string txtbfullname, string rsRemark, string billNid, string billnumberId, string loginid , string DBName)
        {
            bool r1 = SavePromoRule_list(billnumberId, DBName);
            bool r2 = SavePromoStock(billnumberId, DBName);
            bool r3 = SavePromoBtype(billnumberId, DBName);
            bool r4 = SavePromoEmploee(billnumberId, DBName);
            // The count of comma-separated parts is written with the row: "1,3,5" gives 3, and an
            // empty check still gives 1 because Split returns one empty element.
            string[] strChecks = check.Split(',');
            string strSql = @"insert into tSpecialOffer(tAutoID,tFullName1,tCommit,tsfrom,tsto,
                                                                tayfrom,taySale, taysto,tsStaDate,tsEndDate,
                                                                tsWeek, tsStart, tsEnd, tsPtyType, tsnothing, tsDBName)
                            values('{0}','{1}','1','{2}','{3}','0','0','0','{4}','{5}','{6}','{7}','{8}','{9}','{10}','0','{11}','{12}','{13}');";
            // The current date comes from ToShortDateString, which depends on the thread culture,
            // and any '/' is replaced with '-'.
            strSql = string.Format(strSql, EscapeSqlText(billnumberId), EscapeSqlText(billNid), EscapeSqlText(txtbfullname), EscapeSqlText(loginid), System.DateTime.Now.ToShortDateString().Replace("/", "-"), EscapeSqlText(pmStartDate), EscapeSqlText(pmEndDate), Convert.ToInt32(strChecks.Count()), EscapeSqlText(check), EscapeSqlText(strdatename), EscapeSqlText(enddatename), SavePromoPtype(billnumberId, DBName).ToString(), EscapeSqlText(rsRemark), System.DateTime.Now, EscapeSqlText(DBName));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 0;
        }

        /// <summary>
        /// Replaces the tSpecialOffer row for billnumberId: it deletes by tAutoID, reruns the same
        /// save helpers as AddSavePromoGive, then inserts a new row that reuses billnumberId as
        /// tAutoID.
        /// </summary>
        public override bool EditSavePromoGive(string check, string pmStartDate, string pmEndDate, string strdatename, string enddatename, string txtbfullname, string rsRemark, string billNid, string billnumberId, string loginid , string DBName)
        {
            // The delete comes first so the insert below replaces the row rather than adding a
            // second row with the same tAutoID. Its affected-row count is not checked.
            string sqlDel = String.Format(@"DELETE FROM  tSpecialOffer where tAutoID = {0}", ToSqlNumberOrNull(billnumberId));
            int id = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlDel);

            bool r1 = SavePromoRule_list(billnumberId, DBName);
            bool r2 = SavePromoStock(billnumberId, DBName);
            bool r3 = SavePromoBtype(billnumberId, DBName);
            bool r4 = SavePromoEmploee(billnumberId, DBName);
            string[] strChecks = check.Split(',');
            string strSql = @"insert into tspecialoffer(tFullName1, tsWeek, tayfrom, tsStaDate, tsEndDate, tsStart, tsEnd, tsnothing, tsPtyType,  tAutoID)
                            values('{0}' , '{1}' , '{2}' , '{3}' , '{4}' , '{5}' , '{6}' , '{7}', '{8}' , '{9}' ); ";

            // tsWeek receives the raw check text here, and the part count goes into tayfrom.
            strSql = string.Format(strSql, EscapeSqlText(txtbfullname), EscapeSqlText(check), Convert.ToInt32(strChecks.Count()), EscapeSqlText(pmStartDate), EscapeSqlText(pmEndDate), EscapeSqlText(strdatename), EscapeSqlText(enddatename), EscapeSqlText(rsRemark), SavePromoPtype(billnumberId, DBName).ToString(), EscapeSqlText(billnumberId));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 0;
        }

        /// <summary>
        /// Builds a per-login attendance summary into a table named temp, then returns the
        /// requested page and sets recordCount to the total. Each call drops and recreates temp, so
        /// the database holds only the latest call's result.
        /// </summary>
        public override DataTable GetPunchListByUser(string aLoginID, string aStrDate, string aEndDate, string aType, int pageSize, int page, ref int recordCount, string order, string DBName)
        {
            string aDay = "", aDate = "";

            // With no start date, today's date is used, and aDay becomes its two-digit day of the
            // month, which is passed to GetDayRecords below.
            aDate = String.IsNullOrEmpty(aStrDate) ? System.DateTime.Now.ToShortDateString() : aStrDate;
            aDay = System.DateTime.Parse(aDate).ToString("dd");
            string str1 = "";
            StringBuilder strBLoginID = new StringBuilder();
            // An empty aLoginID selects logins that are not listed in mallUser; otherwise it
            // matches that single login.
            if (string.IsNullOrEmpty(aLoginID))
                strBLoginID.Append(@" not in (select muLoginID from mallUser )");
            else
                strBLoginID.AppendFormat(@" = '{0}'", EscapeSqlText(aLoginID));

            // strDB filters the QiandaoAPP branch and strTd filters both tdaka branches, with the
            // same conditions applied in each.
            StringBuilder strDB = new StringBuilder();
            StringBuilder strTd = new StringBuilder();
            //打卡该月数据
            if (aType == "月")
            {
                // In month mode aStrDate is split on '-', and its first two parts are parsed as
                // year and month.
                if (!String.IsNullOrEmpty(aStrDate))
                {
                    // A text without a '-' makes the month index out of range, and non-numeric
                    // parts make int.Parse throw.
                    string[] 日期 = aStrDate.ToString().Split('-');
                    int y = int.Parse(日期[0]);
                    int m = int.Parse(日期[1]);
                    strDB.AppendFormat(@" AND YEAR(tDate) = {0} AND MONTH(tDate) = {1} ", y, m);
                    strTd.AppendFormat(@" AND YEAR(tdate) = {0} AND MONTH(tdate) = {1}  ", y, m);
                }
                // str1 is the grouping and output column list: tDate, then one quoted constant for
                // each row GetDayRecords returns.
                str1 = "tDate";
                DataTable dt = GetDayRecords("DAY", aDay, DBName);
                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // Each value from the "day" column becomes a literal column in both the
                        // CTE and the final select list.
                        str1 = str1 + ",'" + dt.Rows[i]["day"].ToString() + "'";
                    }
                }
            }
            else if (aType == "范围")
            {
                // Range mode uses BETWEEN when both ends are given and >= when only the start is
                // given; an end date on its own adds no filter. In this mode str1 stays empty.
                if (!String.IsNullOrEmpty(aStrDate) && !string.IsNullOrEmpty(aEndDate))
                {
                    strDB.AppendFormat(@" AND tDate BETWEEN '{0}' AND '{1}'", EscapeSqlText(aStrDate), EscapeSqlText(aEndDate));
                    strTd.AppendFormat(@" AND tDate BETWEEN '{0}' AND '{1}'", EscapeSqlText(aStrDate), EscapeSqlText(aEndDate));
                }
                else if (!String.IsNullOrEmpty(aStrDate))
                {
                    strDB.AppendFormat(@" AND tDate >= '{0}'", EscapeSqlText(aStrDate));
                    strTd.AppendFormat(@" AND tDate >= '{0}'", EscapeSqlText(aStrDate));
                }
            }

            // The CTE sums a weight per login and per grouped date. Rows from QiandaoAPP and from
            // tdaka's tLoginID count 1, and rows from tdaka's tkLoginID count 0.5 under the tDate
            // column name. A date that has only a tk entry sums to 0.5, so it counts as attendance
            // and adds 3 to the late/early column. Each sum(1) over no matching rows yields NULL
            // rather than 0.
            string sqlWhere = @"WITH A as(SELECT SUM(H) AS H, tLoginID, {3} 
                                FROM(
                                    SELECT qaSubmiter AS tLoginID, 1 AS H,  tDate	FROM QiandaoAPP WHERE  qaSubmiter {2} {0}
                                    UNION ALL
                                    SELECT tLoginID,1 as H,  tDate FROM tdaka WHERE  tLoginID {2} {1}
                                    UNION ALL 
                                    SELECT tkLoginID, 0.5 as H,  tkDate FROM tdaka  WHERE  tkloginID {2} {1}
                                    )  AS r
                             GROUP BY tLoginID, {3})  
                           
                             SELECT tLoginID,
                             isnull((select muFullName from MallUser where muloginid = a.tLoginID),'') as tuFullName ,
                               (select sum(1) from A b where b.H >0 and b.tLoginID = a.tLoginID) as '出勤天数',
                                (select sum(1) from A b where b.H <=0 and b.tLoginID = a.tLoginID) as '旷勤天数',
                                  3*(select sum(1) from A b where b.H =0.5 and b.tLoginID = a.tLoginID) as '迟到早退',
                                {3}
                             into temp
                             FROM A
							 order by a.tLoginID desc";

            // The placeholders are filled in this order: QiandaoAPP filter, tdaka filter, login
            // condition, column list.
            string sqlList = string.Format(sqlWhere, strDB, strTd, strBLoginID, str1);

            string txtNoCk = "false";    //是否禁用漏打卡查看
            string strType = "select isnull(muhNonsignPunchCardSearch,'false') from MallUserHelp"; //查询设置表是否可以查看漏打卡
            // isnull in the query makes a NULL setting read as 'false'.
            txtNoCk = SQLDBManger.getDbHelper(DBName).GetFirstCell(strType).ToString();

            // When the setting is 'false' it is switched to 'true' in every MallUserHelp row. The
            // success flag is not used and the report below runs either way.
            if (txtNoCk == "false")
            {
                strType = "update MallUserHelp set muhNonsignPunchCardSearch = 'true' ";
                bool b = SQLDBManger.getDbHelper(DBName).ExecuteSql(strType.ToString()) > 0;

            }

            // Creates slRuleList if it is missing; the report query does not read that table.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("IF NOT EXISTS (select * from sysobjects where id =object_id('slRuleList')) ");
            strSql.Append("Create table slRuleList( ");
            strSql.Append("    slAutoID      int  not null ,  ");
            strSql.Append("    slfDate       datetime null  , ");
            strSql.Append("    sltDate       datetime null  , ");
            strSql.Append("    slRule        bit default(0) , ");
            strSql.Append("    slUnit        bit default(0) ,   ");//--结单状态    
            strSql.Append("    slDay         int default(0) ,    ");//--剩余天数    
            strSql.Append("    slw1          bit default(0) ,    ");//--星期一    
            strSql.Append("    slw2          bit default(0) ,  ");//--星期二    
            strSql.Append("    slw3          bit default(0)  , ");//--星期三    
            strSql.Append("    slw4          bit default(0)  , ");//--星期四    
            strSql.Append("    slw5          bit default(0) ,   ");//--星期五    
            strSql.Append("    slw6          bit default(0) ,   ");//--星期六    
            strSql.Append("    slw7          bit default(0) ,   ");//--星期日    
            strSql.Append("    slLastTime    datetime null  , ");//--最后操作时间     
            strSql.Append("    slDBName      varchar(50) null ");//--数据库    
            strSql.Append(")  ");
            int sirst = SQLDBManger.getDbHelper(DBName).ExecuteSql(strSql.ToString());

            // temp is a regular table, so it is dropped before SELECT INTO, which fails if the
            // target already exists.
            string sqlTemp = "if object_id('temp') is not null drop table temp; " + sqlList;
            DataSet ds = SQLDBManger.getDbHelper(DBName).Query(sqlTemp);
            string sqlData = "SELECT COUNT(0) FROM temp";
            // The count is taken from temp after it is filled, so recordCount matches the rows
            // that can be paged.
            DataTable dt2 = SQLDBManger.getDbHelper(DBName).Query(sqlData).Tables[0];
            recordCount = int.Parse(dt2.Rows[0][0].ToString());
            // Rows are numbered with a constant ordering expression, so which rows land on each
            // page depends on the order SQL Server reads temp. page is an offset, as in the other
            // paged methods.
            sqlData = String.Format("select * from ( select ROW_NUMBER() over(order by (select 1)) as RowIndex , * from temp) orderNumberTemp where rowindex between {0} and {1} ORDER BY rowIndex ", page + 1, page + pageSize);
            dt2 = SQLDBManger.getDbHelper(DBName).Query(sqlData.ToString()).Tables[0];
            return dt2;
        }

        /// <summary>
        /// Runs the same filters and aggregation as GetPunchListByUser but returns every row
        /// directly, ordered by tLoginID ascending. It creates no temp table and does not touch
        /// MallUserHelp or slRuleList.
        /// </summary>
        public override DataTable GetExcelPunchListByUser(string aLoginID, string aStrDate, string aEndDate, string aType, string order, string DBName)
        {
            string aDay = "", aDate = "";

            aDate = String.IsNullOrEmpty(aStrDate) ? System.DateTime.Now.ToShortDateString() : aStrDate;
            aDay = System.DateTime.Parse(aDate).ToString("dd");
            string str1 = "";
            StringBuilder strBLoginID = new StringBuilder();
            if (string.IsNullOrEmpty(aLoginID))
                strBLoginID.Append(@" not in (select muLoginID from mallUser )");
            else
                strBLoginID.AppendFormat(@" = '{0}'", EscapeSqlText(aLoginID));

            // The filter and column-list rules are the same as GetPunchListByUser's, so any change
            // has to be made in both methods to keep the screen and the export matching.
            StringBuilder strDB = new StringBuilder();
            StringBuilder strTd = new StringBuilder();
            //打卡该月数据
            if (aType == "月")
            {
                if (!String.IsNullOrEmpty(aStrDate))
                {
                    string[] 日期 = aStrDate.ToString().Split('-');
                    int y = int.Parse(日期[0]);
                    int m = int.Parse(日期[1]);
                    strDB.AppendFormat(@" AND YEAR(tDate) = {0} AND MONTH(tDate) = {1} ", y, m);
                    strTd.AppendFormat(@" AND YEAR(tdate) = {0} AND MONTH(tdate) = {1}  ", y, m);
                }
                str1 = "tDate";
                DataTable dt = GetDayRecords("DAY", aDay, DBName);
                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        str1 = str1 + ",'" + dt.Rows[i]["day"].ToString() + "'";
                    }
                }
            }
            else if (aType == "范围")
            {
                if (!String.IsNullOrEmpty(aStrDate) && !string.IsNullOrEmpty(aEndDate))
                {
                    strDB.AppendFormat(@" AND tDate BETWEEN '{0}' AND '{1}'", EscapeSqlText(aStrDate), EscapeSqlText(aEndDate));
                    strTd.AppendFormat(@" AND tDate BETWEEN '{0}' AND '{1}'", EscapeSqlText(aStrDate), EscapeSqlText(aEndDate));
                }
                else if (!String.IsNullOrEmpty(aStrDate))
                {
                    strDB.AppendFormat(@" AND tDate >= '{0}'", EscapeSqlText(aStrDate));
                    strTd.AppendFormat(@" AND tDate >= '{0}'", EscapeSqlText(aStrDate));
                }
            }

            string sqlWhere = @"WITH A as(SELECT SUM(H) AS H, tLoginID, {3} 
                                FROM(
                                    SELECT qaSubmiter AS tLoginID, 1 AS H,  tDate	FROM QiandaoAPP WHERE  qaSubmiter {2} {0}
                                    UNION ALL
                                    SELECT tLoginID,1 as H,  tDate FROM tdaka WHERE  tLoginID {2} {1}
                                    UNION ALL 
                                    SELECT tkLoginID, 0.5 as H,  tkDate FROM tdaka  WHERE  tkloginID {2} {1}
                                    )  AS r
                             GROUP BY tLoginID, {3})  
                           
                             SELECT tLoginID,
                                   isnull((select muFullName from MallUser where muloginid = a.tLoginID),'') as tuFullName ,
                                   (select sum(1) from A b where b.H >0 and b.tLoginID = a.tLoginID) as '出勤天数',
                                    (select sum(1) from A b where b.H <=0 and b.tLoginID = a.tLoginID) as '旷勤天数',
                                      3*(select sum(1) from A b where b.H =0.5 and b.tLoginID = a.tLoginID) as '迟到早退',
                                {3}
                             FROM A
                              order by tLoginID asc";
            // The placeholder order is the same as in GetPunchListByUser: QiandaoAPP filter, tdaka
            // filter, login condition, column list.
            string sqlData = string.Format(sqlWhere, strDB, strTd, strBLoginID, str1);
            DataTable dt2 = SQLDBManger.getDbHelper(DBName).Query(sqlData).Tables[0];
            return dt2;
        }

        #region 关于CV50的打卡考勤 查询页面

        /// <summary>
        /// Returns the rows of the database table function dbo.Splitsf for TYPE and the given
        /// value. The punch-list methods pass "DAY" and a two-digit day of the month, and they read
        /// the "day" column of the result.
        /// </summary>
        public DataTable GetDayRecords(string TYPE, string month, string DBName)
        {
            DbHelperSQL ss = SQLDBManger.getDbHelper(DBName);
            // The five parts are concatenated into one call; only the second argument goes through
            // EscapeSqlText, and TYPE is inserted as given.
            string[] ssh = new string[5]{"select * from dbo.Splitsf('", TYPE
                ,"',CONVERT(VARCHAR(10),'", EscapeSqlText(month), "'))"};//-----转换时间格式为varchar  
            
            DataTable dtl = ss.Query(string.Concat(ssh)).Tables[0];
            return dtl;
        }
        #endregion
        #endregion

        /// <summary>
        /// Returns null for null input. Otherwise it trims the name, doubles each ']' and wraps the
        /// result in brackets, so "a]b" becomes "[a]]b]".
        /// </summary>
        private static string QuoteSqlName(string name)
        {
            return name == null ? null : "[" + name.Trim().Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Text that parses as a number is returned bare, and anything else is quoted after
        /// EscapeSqlText.
        /// </summary>
        private static string ToSqlValue(string value)
        {
            string number = ToSqlNumberOrNull(value);
            if (number != "NULL")
                return number;
            // This branch also handles null, which ToSqlNumberOrNull reports as "NULL", and the
            // literal text "NULL", which is quoted here rather than left as SQL NULL.
            return "'" + EscapeSqlText(value ?? string.Empty) + "'";
        }

        /// <summary>
        /// Checks a value with decimal.TryParse using NumberStyles.Float and the invariant culture,
        /// so "1.5", "-2" and "1e3" pass while "1,5" does not.
        /// </summary>
        private static string ToSqlNumberOrNull(string value)
        {
            decimal number;
            // The trimmed original text is returned, not the parsed decimal, so "1e3" reaches SQL
            // as written. Callers test for the "NULL" return to reject input.
            if (value != null && decimal.TryParse(value.Trim(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number))
                return value.Trim();
            return "NULL";
        }
    }
}
