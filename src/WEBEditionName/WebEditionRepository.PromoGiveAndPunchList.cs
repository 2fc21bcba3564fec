/*
 * Reads and writes gift-promotion records and staff punch-clock records in the SQL Server database
 * named by DBName. It builds SQL text and runs it through the helper returned by
 * SQLDBManger.getDbHelper. Caller values go through EscapeSqlLiteral before being placed between
 * quotes, and column names through QuoteSqlIdentifier. Both paged readers number rows with
 * ROW_NUMBER and return rows page+1 to page+pageSize, so page is a row offset, not a page number.
 * Saving a gift promotion first runs the Save* helpers for the bill number, then inserts or
 * updates the PromoGive row. The two punch-list readers build the same filters and differ only in
 * paging.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using DBUtility.DBManager;
namespace DBUtility.WEBEditionName
{
    public partial class WebEditionRepository : BaseWEBEditionName
    {

        #region 赠送促销

        /// <summary>
        /// 获取赠送促销单列表
        /// </summary>
        /// <param name="ptypeId"></param>
        /// <param name="strDateLD"></param>
        /// <param name="endDateLD"></param>
        /// <param name="strDateCX"></param>
        /// <param name="endDateCX"></param>
        /// <param name="pageSize"></param>
        /// <param name="page"></param>
        /// <param name="counts"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetPromoGive(string ptypeId, string strDateLD, string endDateLD, string strDateCX, string endDateCX, int pageSize, int page, ref int counts, string DBName)
        {
            // Each filter adds an " and ..." clause after "where 1=1", so an empty argument adds
            // nothing, and with every argument empty all PromoGive rows match.
            string _where = string.Empty;
            if (!string.IsNullOrEmpty(ptypeId)) { _where += string.Format(@" and pmType='{0}' ", EscapeSqlLiteral(ptypeId)); }//促销单类型
            // convert(varchar(10),x,120) gives a zero-padded 'yyyy-mm-dd' string, so these bounds
            // compare as text and include whole days; the inputs must use that same form for text
            // order to match date order.
            if (!string.IsNullOrEmpty(strDateLD)) { _where += string.Format(@" and convert(varchar(10),pmDate,120)>='{0}'", EscapeSqlLiteral(strDateLD)); }
            if (!string.IsNullOrEmpty(endDateLD)) { _where += string.Format(@" and convert(varchar(10),pmDate,120)<='{0}'", EscapeSqlLiteral(endDateLD)); }
            if (!string.IsNullOrEmpty(strDateCX)) { _where += string.Format(@" and convert(varchar(10),pmStartDate,120)>='{0}'", EscapeSqlLiteral(strDateCX)); }
            // The start bound is tested against pmStartDate and the end bound against pmEndDate,
            // so a promotion is kept only when it begins on or after the start and ends on or
            // before the end.
            if (!string.IsNullOrEmpty(endDateCX)) { _where += string.Format(@" and convert(varchar(10),pmEndDate,120)<='{0}'", EscapeSqlLiteral(endDateCX)); }
            // Rows are numbered by pmid descending, and BETWEEN is inclusive: page=20 and
            // pageSize=10 give rowIndex 21 to 30, the eleventh to twentieth newest matches.
            string sql = string.Format(@" select pmid, pmdate, pmnumberid, pmname, pmstartdate, pmenddate, billnumberid, billnid, btname, pmsstartdate, pmcondition, pmTypeName, ptypename, pmpricetype, pmquantitytype,
                                          pmamounttype, pmdayname, pmfinaldate, pmrange, pmprerule, pmpretype, pmprvalue, pmprdetail, pmwsnid, pmwmpoint, pmwmpdetail, pmprdetailid, pmprdetailname as pmprdetailname,
                                           pmprdetailname2 as pmprdetailname2, pmprdetail2id, pmwmpoint2, pmwmpointstock2,rowIndex from(select *, ROW_NUMBER() 
                                           over(order by a.pmid desc) as rowIndex from(select b.pmid, b.pmdate, b.pmnumberid, b.pmname, b.pmstartdate, b.pmenddate, 
                                           b.billnumberid, b.billnid, b1.btname, b.pmsstartdate, b.pmcondition, b2.pmTypeName, b3.ptypename, b.pmpricetype, b.pmquantitytype, 
                                           b.pmamounttype, b5.pmdayname, b.pmfinaldate, b.pmrange, b.pmprerule, b.pmpretype, b.pmprvalue, b.pmprdetail, b.pmwsnid, b.pmwmpoint,
                                            b.pmwmpdetail, b.pmprdetailid, b6.pmprdetailname, b66.pmprdetailname AS pmprdetailname2, b.pmprdetail2id,
                                             b.pmwmpoint2, b.pmwmpointstock2 from [PromoGive] b left join btype b1 on b.btid = b1.btid left join [PromoType] b2 on b.pmtype = b2.pmTypeID left join ptype b3 on
                                              b.ptypeid = b3.ptypeid left join[PromoDayCondition] b5 on b.pmdaytype = b5.pmdayid left join[PromoDetail]b6 on b.pmprdetailid = b6.pmprdetailid left join[PromoDetail2]b66 on
                                               b.pmprdetail2id = b66.pmprdetailid where 1=1 {0} )a) b where rowindex between {1} and {2}", _where, page + 1, page + pageSize);

            // Uses the same joins and filter as sql, without the row range, so counts is the total
            // across all pages; the two queries must be changed together or the count and the
            // pages will disagree.
            string sqlCount = string.Format(@"select count(1)
                                              From (select *,ROW_NUMBER() over(order by a.pmid desc) as rowIndex from(select b.pmid, b.pmdate, b.pmnumberid, b.pmname, b.pmstartdate, b.pmenddate, b.billnumberid,
                                                    b.billnid, b1.btname, b.pmsstartdate, b.pmcondition,b2.pmTypeName, b3.ptypename, b.pmpricetype, b.pmquantitytype, b.pmamounttype,b5.pmdayname,b.pmfinaldate, b.pmrange,b.pmprerule,
                                                    b.pmpretype,b.pmprvalue,b.pmprdetail,b.pmwsnid,b.pmwmpoint, b.pmwmpdetail, b.pmprdetailid, b6.pmprdetailname,b66.pmprdetailname as pmprdetailname2, b.pmprdetail2id, 
                                                    b.pmwmpoint2,b.pmwmpointstock2 from[PromoGive] b left join btype b1 on b.btid = b1.btid left join[PromoType] b2 on b.pmtype = b2.pmTypeID left join ptype b3 on b.ptypeid = b3.ptypeid 
                                                    left join[PromoDayCondition] b5 on b.pmdaytype = b5.pmdayid left join[PromoDetail]b6 on b.pmprdetailid = b6.pmprdetailid  left join[PromoDetail2]b66 on 
                                                    b.pmprdetail2id = b66.pmprdetailid where 1 = 1 {0} )a) b", _where);
            // The count is read and parsed before the page is fetched, so counts is set even when
            // the requested range is past the last row and the returned table is empty.
            counts = int.Parse(SQLDBManger.getDbHelper(DBName).GetFirstCell(sqlCount).ToString());

            // The page comes from a second round trip; only the first table of the result set is
            // returned.
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }



        /// <summary>
        /// 保存数量的增减
        /// </summary>
        /// <param name="qty">数量增量</param>
        /// <returns></returns>
        public override bool SetQty(string qty, string DBName)
        {
            // The update has no where clause, so it writes qty as text into pmBHBS on every SysSet
            // row; it returns true when at least one row changed.
            string strsql = string.Format(@" update  SysSet set pmBHBS='{0}'", EscapeSqlLiteral(qty));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strsql) > 0;
        }


        /// <summary>
        /// 更新促销类型字段
        /// </summary>
        /// <param name="typeid"></param>
        /// <returns></returns>
        public override bool SetPromoptype_List(string typeid, string fieldValue, string fieldName, string fieldValue2, string fieldName2, string DBName)
        {
            // fieldName is wrapped in brackets and treated as a column name, while fieldValue is
            // quoted as a literal; both updates are limited to the row whose pmtypeid equals
            // typeid.
            string sql = string.Format(@" update PromoType_List set {1}='{2}' where pmtypeid='{0}'", EscapeSqlLiteral(typeid), QuoteSqlIdentifier(fieldName), EscapeSqlLiteral(fieldValue));
            // The second update is appended to the same batch only when fieldValue2 is non-empty;
            // fieldName2 is not checked on its own.
            if (!string.IsNullOrEmpty(fieldValue2))
            {
                sql += string.Format(@" update PromoType_List set {1}='{2}' where pmtypeid='{0}'", EscapeSqlLiteral(typeid), QuoteSqlIdentifier(fieldName2), EscapeSqlLiteral(fieldValue2));
            }
            // Returns true when the helper reports more than zero affected rows for the batch.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }


        /// <summary>
        /// 添加赠送促销
        /// </summary>
        /// <param name="check"></param>
        /// <param name="pmStartDate"></param>
        /// <param name="pmEndDate"></param>
        /// <param name="strdatename"></param>
        /// <param name="enddatename"></param>
        /// <param name="txtbfullname"></param>
        /// <param name="rsRemark"></param>
        /// <param name="billNid"></param>
        /// <param name="billnumberId"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool AddSavePromoGive(string check, string pmStartDate, string pmEndDate, string strdatename, string enddatename, string txtbfullname, string rsRemark, string billNid, string billnumberId, string loginid, string DBName)
        {
            // The rule list, stock, brand type and salesman records for billnumberId are saved
            // before the PromoGive row is inserted; only the insert's outcome decides the return
            // value.
            bool pmrl = SavePromoRule_list(billnumberId, DBName);//插入listrule
            bool pmSto = SavePromoStock(billnumberId, DBName);//插入赠送仓库
            bool bst = SavePromoBtype(billnumberId, DBName);//插入品牌类型
            bool em = SavePromoEmploee(billnumberId, DBName);//插入业务员选项

            // check is a comma-separated list stored whole as pmPrDetailID, and its element count
            // becomes pmPreValue: "3,7,9" gives 3, and an empty string still gives 1 because Split
            // returns one empty element. pmDate is today's short date with '-' removed, so its
            // form follows the current culture. ptypeid is the value returned by SavePromoPtype,
            // which runs while the statement is built, after the four saves above. New rows start
            // with pmState and pmCheckState set to '0'.
            string[] comzs = check.Split(',');
            // 插入赠送促销
            string sql = string.Format(@" insert into PromoGive(pmNumberID,BillNID,pmName,pmMaker,pmDate,pmStartDate,pmEndDate,pmPreValue,pmPrDetailID,
                                         pmSStartDate,pmCondition,ptypeid,pmDescript,pmState,pmCheckState)
                                         values('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}','{10}','{11}','{12}','0','0')"
                                    , EscapeSqlLiteral(billnumberId), EscapeSqlLiteral(billNid), EscapeSqlLiteral(txtbfullname), EscapeSqlLiteral(loginid)
                                    , System.DateTime.Now.ToShortDateString().Replace(@"-", @""), EscapeSqlLiteral(pmStartDate)
                                    , EscapeSqlLiteral(pmEndDate), comzs.Length, EscapeSqlLiteral(check), EscapeSqlLiteral(strdatename), EscapeSqlLiteral(enddatename)
                                    , SavePromoPtype(billnumberId, DBName).ToString(), EscapeSqlLiteral(rsRemark), DateTime.Now, DBName);

            // Returns true when the insert reports at least one affected row.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }

        /// <summary>
        /// 编辑赠送促销
        /// </summary>
        /// <param name="check"></param>
        /// <param name="pmStartDate"></param>
        /// <param name="pmEndDate"></param>
        /// <param name="strdatename"></param>
        /// <param name="enddatename"></param>
        /// <param name="txtbfullname"></param>
        /// <param name="rsRemark"></param>
        /// <param name="billNid"></param>
        /// <param name="billnumberId"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool EditSavePromoGive(string check, string pmStartDate, string pmEndDate, string strdatename, string enddatename, string txtbfullname, string rsRemark, string billNid, string billnumberId, string loginid, string DBName)
        {
            // The related lists for this bill number are saved again before the PromoGive row is
            // updated.

            //插入listrule
            bool pmrl = SavePromoRule_list(billnumberId, DBName);
            //插入赠送仓库
            bool pmSto = SavePromoStock(billnumberId, DBName);
            //插入品牌类型
            bool bst = SavePromoBtype(billnumberId, DBName);
            //插入业务员选项
            bool em = SavePromoEmploee(billnumberId, DBName);

            // The element count of check is written unquoted as the numeric pmPreValue, counted
            // the same way as when adding.
            string[] comzs = check.Split(',');
            // The update is keyed by pmnumberid and leaves pmDate, BillNID, pmState and
            // pmCheckState unchanged; placeholder {10} is loginid, the last argument, written to
            // pmMaker.
            string sql = string.Format(@" UPDATE PromoGive SET pmName='{0}', pmMaker='{10}', pmPrDetailID='{1}',pmPreValue={2},pmStartDate='{3}',
                                          pmEndDate='{4}',pmSStartDate='{5}',pmCondition='{6}',pmDescript='{7}', ptypeid='{8}'
                                          where pmnumberid='{9}'"
                                          , EscapeSqlLiteral(txtbfullname), EscapeSqlLiteral(check), comzs.Length
                                          , EscapeSqlLiteral(pmStartDate), EscapeSqlLiteral(pmEndDate), EscapeSqlLiteral(strdatename), EscapeSqlLiteral(enddatename)
                                          , EscapeSqlLiteral(rsRemark), SavePromoPtype(billnumberId, DBName).ToString(), EscapeSqlLiteral(billnumberId), EscapeSqlLiteral(loginid));

            // Returns false when no PromoGive row has this pmnumberid, even though the related
            // records have already been saved.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;

        }

        #endregion

        #region 打卡记录

        /// <summary>
        /// 根据条件获取打卡记录数据集
        /// </summary>
        /// <param name="aLoginID"></param>
        /// <param name="aStrDate"></param>
        /// <param name="aEndDate"></param>
        /// <param name="aType"></param>
        /// <param name="pageSize"></param>
        /// <param name="page"></param>
        /// <param name="recordCount"></param>
        /// <param name="order"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetPunchListByUser(string aLoginID, string aStrDate, string aEndDate, string aType, int pageSize, int page, ref int recordCount, string order, string DBName)
        {
            //当月
            string enddate = (!string.IsNullOrEmpty(aStrDate) ? aStrDate : DateTime.Now.ToShortDateString()) + "";

            // DateTime.Parse uses the current culture; a month-mode value such as "yyyy-MM" parses
            // to the first day of that month, and with no aStrDate today's date is used.
            DateTime end_date = DateTime.Parse(enddate);

            // monthar has the "yyyy-MM" form that GetDayRecords compares with the first seven
            // characters of rest_time.
            string monthar = end_date.ToString("yyyy-MM");
            //班期类型
            string band_name = "";
            //用户过虑
            StringBuilder strUser = new StringBuilder();
            // Without a login id every user with a non-empty band_id is listed; with one, only
            // that user_id.
            if (string.IsNullOrEmpty(aLoginID))
            {
                strUser.Append(" and hru.band_id !='' ");
            }
            else
            {
                strUser.AppendFormat(" and hru.user_id='{0}' ", EscapeSqlLiteral(aLoginID));//对应人员
            }

            //时间过滤添加过虑
            StringBuilder strDate = new StringBuilder();
            StringBuilder strCount = new StringBuilder();
            // aType "1" filters by month and "2" filters by day or day range; any other value adds
            // no date filter at all.
            if (aType == @"1")//月查询
            {
                if (!string.IsNullOrEmpty(aStrDate))
                {
                    // LIKE '%' never matches NULL, so this keeps only rows whose punch_date is not
                    // NULL.
                    strUser.Append(" and  punch_date like '%' ");
                    // aStrDate must be year-dash-month: the first two parts are parsed as year and
                    // month, and a value without a dash makes month[1] throw.
                    string[] month = aStrDate.ToString().Split('-');
                    // strDate becomes {0}, the ON clause of the hr_band_plan_base join, so it
                    // limits which plan rows join, not which users appear; strCount becomes {1}
                    // and limits the punch-clock rows summed into punchclock_count.
                    strDate.AppendFormat(" and year(hru.date_time)={0} and month(hru.date_time)={1} ", int.Parse(month[0]), int.Parse(month[1]));
                    strCount.AppendFormat(" and year(a.punch_date )={0} and month(a.punch_date )={1} ", int.Parse(month[0]), int.Parse(month[1]));
                }
                // band_rest defaults to the constant 0 and becomes a computed flag only when the
                // month has rest-day band records.
                band_name = ", 0 AS band_rest";//班期
                DataTable dta = GetDayRecords("hpbb.band_times", monthar, DBName);
                if (dta.Rows.Count > 0)
                {
                    // Each band_tmsname is escaped and quoted, then joined with commas: names A
                    // and B give 'A','B' for the IN list.
                    string restNames = string.Join(",", dta.Rows.Cast<DataRow>().Select(r => "'" + EscapeSqlLiteral(r["band_tmsname"].ToString()) + "'"));
                    // PARSENAME(x, 1) returns the part of band_times after its last dot, so
                    // band_rest is 1 when that part matches one of the month's rest-day band
                    // names.
                    band_name = ", case when PARSENAME(''+hru.band_times+'', 1) IN (" + restNames + ") THEN 1 ELSE 0 END AS band_rest";
                }
            }
            else if (aType == @"2")//日查询
            {
                // Both dates give an inclusive range, the start alone gives a single day, and an
                // end date without a start adds no filter.
                if (!string.IsNullOrEmpty(aStrDate) && !string.IsNullOrEmpty(aEndDate))
                {
                    strDate.AppendFormat(@" and punch_date>='{0}' and punch_date<='{1}' ", EscapeSqlLiteral(aStrDate), EscapeSqlLiteral(aEndDate));
                    strCount.AppendFormat(@" and punch_date>='{0}' and punch_date<='{1}' ", EscapeSqlLiteral(aStrDate), EscapeSqlLiteral(aEndDate));
                }
                else if (!string.IsNullOrEmpty(aStrDate))
                {
                    strDate.AppendFormat(@" and punch_date='{0}' ", EscapeSqlLiteral(aStrDate));
                    strCount.AppendFormat(@" and punch_date='{0}' ", EscapeSqlLiteral(aStrDate));
                }
            }

            //查询班次类型组合
            string sql = string.Format(@" SELECT * INTO #hr_attendence_punch_list FROM (
SELECT  hru.user_id,hru.user_name ,hb.band_name, hru.attendence_time ,ha.punchclock_count,hbt.band_tms_name,hd.department_name
   , hru.band_date {3}
FROM    hr_user hru with(NoLock) 
	LEFT JOIN  (select a.user_id,sum(a.punchclock_money) as punchclock_count from hr_attendence_punchclock a where 1=1 {1} group by a.user_id) ha on hru.user_id=ha.user_id
    LEFT JOIN hr_band hb with(NoLock) ON hb.band_id = hru.band_id
    LEFT JOIN hr_department hd with(NoLock) ON hd.department_id=hru.user_department
    LEFT JOIN hr_band_tms hbt with(NoLock) ON hbt.band_tms_id = hru.band_id_2
    LEFT JOIN hr_band_plan_base hpbb with(NoLock) ON hpbb.band_user=hru.user_id {0}
WHERE 1=1  {2} ) x order by band_date,user_id ", strDate, strCount, strUser, band_name);

            //查询是否存在

            string sql2 = @"   select 1 from sysobjects where id = object_id(N'[dbo].[hr_attendence_punchclock_now]') and OBJECTPROPERTY(id, N'IsProcedure') = 1";
            // A missing procedure makes GetFirstCell yield no value, which Convert.ToString turns
            // into a string other than "1", so nothing is dropped.
            string exists = Convert.ToString(SQLDBManger.getDbHelper(DBName).GetFirstCell(sql2));
            if (exists.Equals("1"))
            {
                StringBuilder sb = new StringBuilder();
                // The existing procedure is dropped first because CREATE PROCEDURE fails when one
                // with that name already exists.
                sb.Append(@"  drop PROCEDURE [dbo].hr_attendence_punchclock_now");
                bool rs = SQLDBManger.getDbHelper(DBName).ExecuteSql(sb.ToString()) > 0;
            }

            StringBuilder sbin = new StringBuilder();
            // 创建存储过程
            sbin.Append(@"   CREATE PROCEDURE [dbo].[hr_attendence_punchclock_now] 
 @now_year NVARCHAR(50),
 @now_date NVARCHAR(50)
 AS
 SELECT 
 user_id ,nowtime
 FROM 
 [DORVANIA_V3]..[hr_attendence_punchclock]  WITH(NoLock)
  WHERE YEAR(punch_date)=@now_year AND  punch_date<=@now_date");
            // Every call recreates the procedure; it selects user_id and nowtime from another
            // database's punch-clock table for a given year, up to a given date.
            int rs1 = SQLDBManger.getDbHelper(DBName).ExecuteSql(sbin.ToString());

            // Filling, counting and paging happen in one batch on a table private to this call,
            // so the count and page queries below read rows from this call.
            string joinsql = sql + "; ";

            // The count and page both read the session temp table, so they must run in the same
            // Query call as the SELECT INTO that fills it, with the DROP at the end.
            string str2 = @"  SELECT COUNT(*) FROM #hr_attendence_punch_list; ";
            // The numbering order matches the order used when filling the table, so pages are
            // stable by band_date then user_id; page is a row offset as in the promotion list.
            str2 += string.Format(@" select * from(select *,ROW_NUMBER() over(order by band_date,user_id) as rowIndex from #hr_attendence_punch_list X )V where V.rowIndex Between {0} and {1}; 
                                     ", page + 1, page + pageSize);
            //执行语句
            DataSet dt = SQLDBManger.getDbHelper(DBName).Query(joinsql + str2 + " DROP TABLE #hr_attendence_punch_list; ");
            // Result set 0 holds the single count value and result set 1 holds the page; the DROP
            // returns no set.
            DataTable countTable = dt.Tables[0];
            int resultCount = int.Parse(countTable.Rows[0][0].ToString());
            recordCount = resultCount;
            // countTable is reused for the page table, which is what the method returns.
            countTable = dt.Tables[1];
            return countTable;
        }


        /// <summary>
        /// 根据条件获取导出Excel打卡记录数据集
        /// </summary>
        /// <param name="aLoginID"></param>
        /// <param name="aStrDate"></param>
        /// <param name="aEndDate"></param>
        /// <param name="aType"></param>
        /// <param name="order"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetExcelPunchListByUser(string aLoginID, string aStrDate, string aEndDate, string aType, string order, string DBName)
        {
            //当月
            string enddate = (!string.IsNullOrEmpty(aStrDate) ? aStrDate : DateTime.Now.ToShortDateString()) + "";

            // Dates are parsed and filters built exactly as in GetPunchListByUser; each part must
            // be changed in both methods or the export will not match the screen list.
            DateTime end_date = DateTime.Parse(enddate);

            string monthar = end_date.ToString("yyyy-MM");
            //班期类型
            string band_name = "";
            //用户过虑
            StringBuilder strUser = new StringBuilder();
            if (string.IsNullOrEmpty(aLoginID))
            {
                strUser.Append(" and hru.band_id !='' ");
            }
            else
            {
                strUser.AppendFormat(" and hru.user_id='{0}' ", EscapeSqlLiteral(aLoginID));//对应人员
            }

            //时间过滤添加过虑
            StringBuilder strDate = new StringBuilder();
            StringBuilder strCount = new StringBuilder();
            // The same aType codes apply: "1" for month, "2" for day or range, anything else for
            // no date filter.
            if (aType == @"1")//月查询
            {
                if (!string.IsNullOrEmpty(aStrDate))
                {
                    strUser.Append(" and  punch_date like '%' ");
                    string[] month = aStrDate.ToString().Split('-');
                    strDate.AppendFormat(" and year(hru.date_time)={0} and month(hru.date_time)={1} ", int.Parse(month[0]), int.Parse(month[1]));
                    strCount.AppendFormat(" and year(a.punch_date )={0} and month(a.punch_date )={1} ", int.Parse(month[0]), int.Parse(month[1]));
                }
                band_name = ", 0 AS band_rest";//班期
                // Rest-day names for the month mark band_rest the same way as in the paged list.
                DataTable dta = GetDayRecords("hpbb.band_times", monthar, DBName);
                if (dta.Rows.Count > 0)
                {
                    string restNames = string.Join(",", dta.Rows.Cast<DataRow>().Select(r => "'" + EscapeSqlLiteral(r["band_tmsname"].ToString()) + "'"));
                    band_name = ", case when PARSENAME(''+hru.band_times+'', 1) IN (" + restNames + ") THEN 1 ELSE 0 END AS band_rest";
                }
            }
            else if (aType == @"2")//日查询
            {
                if (!string.IsNullOrEmpty(aStrDate) && !string.IsNullOrEmpty(aEndDate))
                {
                    strDate.AppendFormat(@" and punch_date>='{0}' and punch_date<='{1}' ", EscapeSqlLiteral(aStrDate), EscapeSqlLiteral(aEndDate));
                    strCount.AppendFormat(@" and punch_date>='{0}' and punch_date<='{1}' ", EscapeSqlLiteral(aStrDate), EscapeSqlLiteral(aEndDate));
                }
                else if (!string.IsNullOrEmpty(aStrDate))
                {
                    strDate.AppendFormat(@" and punch_date='{0}' ", EscapeSqlLiteral(aStrDate));
                    strCount.AppendFormat(@" and punch_date='{0}' ", EscapeSqlLiteral(aStrDate));
                }
            }

            //查询班次类型组合
            string str2 = string.Format(@" SELECT * FROM (
SELECT  hru.user_id,hru.user_name ,hb.band_name, hru.attendence_time ,ha.punchclock_count,hbt.band_tms_name,hd.department_name
     , hru.band_date {3}
FROM    hr_user hru with(NoLock) 
	LEFT JOIN (select a.user_id,SUM(punchclock_money) as punchclock_count from hr_attendence_punchclock a where 1=1 {1} group by a.user_id) ha on hru.user_id=ha.user_id
    LEFT JOIN hr_band hb with(NoLock) ON hb.band_id = hru.band_id
    LEFT JOIN hr_department hd with(NoLock) ON hd.department_id=hru.user_department
    LEFT JOIN hr_band_tms hbt with(NoLock) ON hbt.band_tms_id = hru.band_id_2
    LEFT JOIN hr_band_plan_base hpbb with(NoLock) ON hpbb.band_user=hru.user_id {0}
WHERE   1=1 {2}) x  order by band_date,user_id ", strDate, strCount, strUser, band_name);

            // Returns every matching row in band_date, user_id order in one query, with no paging
            // and no temp table.
            return SQLDBManger.getDbHelper(DBName).Query(str2).Tables[0];
        }

        /// <summary>
        ///  查看员工特定月份班期休息日信息
        /// </summary>
        /// <param name="TYPE">类别区分</param>
        /// <param name="month">月份月</param>
        /// <returns></returns>
        public DataTable GetDayRecords(string TYPE, string month, string DBName)
        {
            // TYPE is inserted into the WHERE clause as raw column text, while month is escaped
            // and compared with the first seven characters of rest_time. GROUP BY gives one row
            // per band and band-time pair. An empty result leaves callers with band_rest 0.
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(@"SELECT hb.band_id,hbt.band_tms,hbt.band_tms_name AS band_tmsname,hb.band_name FROM dbo.hr_band_plan_base hpbb
        INNER JOIN dbo.hr_band_tms hbt on hbt.band_tms_id = hpbb.band_tms
        INNER JOIN dbo.hr_band hb on hb.band_id = hpbb.band_id WHERE " + TYPE + @"!='' AND left(hpbb.rest_time, 7)='" + EscapeSqlLiteral(month) + @"'
        GROUP BY hb.band_id, hb.band_name, hbt.band_tms,hbt.band_tms_name").Tables[0];
            return dt;
        }
        #endregion

        private static string QuoteSqlIdentifier(string name)
        {
            // A null name returns null, and any ']' is doubled so the name stays a single
            // bracketed identifier: a]b becomes [a]]b].
            return name == null ? null : "[" + name.Replace("]", "]]") + "]";
        }
    }
}
