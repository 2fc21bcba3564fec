/*
 * Database-access methods for promotion gifts and for a punch listing, each running SQL on the
 * database that SQLDBManger.getDbHelper returns for the DBName argument. Statement text comes from
 * StringTable.GetString2 templates, filled by string.Format or concatenation, with caller values
 * passed through EscapeSqlValue and column names through QuoteSqlIdentifier. SavePromoGive calls
 * CreatePromoPtype_List before saving and paging. AddSavePromoGive and EditSavePromoGive run
 * SavePromoRule_list, SavePromoStock, SavePromoBtype, SavePromoEmploee and then SavePromoPtype for
 * a bill before writing its header row. GetPunchListByUser builds filter fragments, runs several
 * prepared batches, then reads a total count and one page. The methods use only locals and keep
 * nothing between calls.
 */
using DBUtility.DBManager;
using Support;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Web;


namespace DBUtility.WEBEditionName
{
    public partial class LanriRix : BaseWEBEditionName
    {

        /// <summary>
        /// 赠品明细表插入
        /// </summary>
        /// <param name="BillNumberID"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public int InsertGift(string BillNumberID, string DBName)
        {

            //得到要插入的数据
            string sql10 = string.Concat(StringTable.GetString2(1033612), EscapeSqlValue(BillNumberID), StringTable.GetString2(22884));
            // Only the first table of the result set is read; each of its rows yields one
            // statement in the batch built below.
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sql10).Tables[0];
            string btypeId = string.Empty, pTypeId = string.Empty, fTypeId = string.Empty, fGradeId = string.Empty;
            if (dt.Rows.Count > 0)
            {
                // sql10 is reused as the batch accumulator, so it is cleared before the loop
                // appends to it.
                sql10 = string.Empty;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    btypeId = dt.Rows[i]["BtypeId"].ToString();
                    pTypeId = dt.Rows[i]["PtypeId"].ToString();
                    // Looks for a record matching this row's product and customer ids that has no
                    // shopId and whose BeginDate..EndDate range contains the current server time.
                    string[] list = { StringTable.GetString2(1011816), pTypeId, StringTable.GetString2(1012034), btypeId, " AND shopId IS NULL AND GETDATE() BETWEEN BeginDate AND EndDate " };
                    string sqlK = string.Concat(list);
                    DataTable dtk = SQLDBManger.getDbHelper(DBName).Query(sqlK).Tables[0];
                    // Reset on every row, so a row with no matching record gets empty FtypeId and
                    // FgradeId rather than the previous row's values.
                    fTypeId = fGradeId = string.Empty;
                    if (dtk.Rows.Count > 0)
                    {
                        // When several records match, only the first returned row is used.
                        fTypeId = dtk.Rows[0]["FtypeId"].ToString();
                        fGradeId = dtk.Rows[0]["FgradeId"].ToString();
                    }
                    string sqlG = string.Concat(StringTable.GetString2(1033714), pTypeId, StringTable.GetString2(75));
                    // Row 0 of this per-product lookup supplies the two product columns passed to
                    // the insert template.
                    DataTable dtG = SQLDBManger.getDbHelper(DBName).Query(sqlG).Tables[0];
                    // Appends one formatted statement per row. The arguments are: bill id, product
                    // id, two product columns, PqtyD, fTypeId, fGradeId, the current time, and an
                    // empty string. With three rows, three statements are concatenated.
                    sql10 = sql10 + string.Format(StringTable.GetString2(280006), EscapeSqlValue(BillNumberID), pTypeId,
                        dtG.Rows[0][StringTable.GetString2(1033868)].ToString(), dtG.Rows[0][StringTable.GetString2(1033887)].ToString(),
                        dt.Rows[i]["PqtyD"].ToString(), fTypeId, fGradeId, DateTime.Now, "");
                }
            }

            // The whole batch goes to the database in one call, and the helper's affected-row
            // count is returned.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql10);
        }



        /// <summary>
        /// 创建PromoPtype_List
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public bool CreatePromoPtype_List(string DBName)
        {
            StringBuilder builderSql = new StringBuilder();
            string sql;
            //检查有没有创建此表PromoPtype_List
            sql = StringTable.GetString2(282017);
            // The first cell of the check query's result is compared as a string with a fixed
            // value. A match means the statements below are skipped.
            sql = SQLDBManger.getDbHelper(DBName).GetFirstCell(sql).ToString();
            if (sql == StringTable.GetString2(13187))
            {
                return true;
            }
            builderSql = new StringBuilder();
            // Twelve fragments are joined into a single batch and executed in one call.
            builderSql.Append(StringTable.GetString2(282167));
            builderSql.Append(StringTable.GetString2(240024));
            builderSql.Append(StringTable.GetString2(240111));
            builderSql.Append(StringTable.GetString2(254531));
            builderSql.Append(StringTable.GetString2(254612));
            builderSql.Append(StringTable.GetString2(254695));
            builderSql.Append(StringTable.GetString2(254782));
            builderSql.Append(StringTable.GetString2(254867));
            builderSql.Append(StringTable.GetString2(254954));
            builderSql.Append(StringTable.GetString2(255041));
            builderSql.Append(StringTable.GetString2(255122));
            builderSql.Append(StringTable.GetString2(255199));
            int resultrn = SQLDBManger.getDbHelper(DBName).ExecuteSql(builderSql.ToString());
            // Returns true whether the check short-circuited or the batch ran, and whatever count
            // the batch reported.
            return true;
        }

        /// <summary>
        /// 取得新建单据数据 
        /// </summary>
        /// <param name="btypeid"></param>
        /// <param name="billNid"></param>
        /// <param name="pagesize"></param>
        /// <param name="page"></param>
        /// <returns></returns>
        public override DataTable SavePromoGive(ref int count, string btypeid, string billNid, int pagesize, int page, string DBName)
        {
            //判断
            bool b = CreatePromoPtype_List(DBName);
            // With an empty btypeid the save step is skipped, and only the preparation above and
            // the paging below run.
            if (!string.IsNullOrEmpty(btypeid))
            {
                if (!SavePromoGive(btypeid, billNid, DBName))
                {
                    // A failed save returns a DataTable with no columns, and count keeps the value
                    // the caller passed in.
                    return new DataTable();
                }
            }

            //取得数据
            string sql = string.Format(StringTable.GetString2(757382), pagesize, page);
            // This is an unboxing cast, so the first cell must be a boxed Int32. A DBNull or
            // another numeric type throws here, before the page query runs.
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(StringTable.GetString2(881377));
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];

        }

        /// <summary>
        /// 修改数量
        /// </summary>
        /// <param name="pqty"></param>
        /// <param name="billNumberID"></param>
        /// <returns></returns>
        public override bool SetPtypeqty(string pqty, string billNumberID, string DBName)
        {
            string sql;
            sql = string.Format(StringTable.GetString2(292822), EscapeSqlValue(pqty), EscapeSqlValue(billNumberID));
            // True only when the update reports at least one affected row.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }

        /// <summary>
        /// 删除临时记录
        /// </summary>
        /// <param name="typeid"></param>
        /// <param name="billnumberid"></param>
        /// <returns></returns>
        public override bool delPromoPtype_List(string typeid, string billnumberid, string DBName)
        {
            string sql;
            sql = string.Format(StringTable.GetString2(284773), EscapeSqlValue(typeid), EscapeSqlValue(billnumberid));
            // Both keys are escaped. True when at least one row was deleted.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }

        /// <summary>
        /// 取得查询记录的DataTable
        /// </summary>
        /// <param name="ptypeId"></param>
        /// <param name="strDateLD"></param>
        /// <param name="endDateLD"></param>
        /// <param name="strDateCX"></param>
        /// <param name="endDateCX"></param>
        /// <param name="pageSize"></param>
        /// <param name="page"></param>
        /// <returns></returns>
        public override DataTable GetPromoGive(string ptypeId, string strDateLD, string endDateLD, string strDateCX, string endDateCX, int pageSize, int page, ref int counts, string DBName)
        {
            // Each non-empty argument appends its own fragment, and null or empty ones add
            // nothing. For example, passing only ptypeId and endDateCX yields two fragments;
            // passing none yields an empty filter.
            string where = string.Empty;
            if (!string.IsNullOrEmpty(ptypeId))
            {
                where = where + string.Format(StringTable.GetString2(240469), EscapeSqlValue(ptypeId));
            }
            if (!string.IsNullOrEmpty(strDateLD))
            {
                where = where + string.Format(StringTable.GetString2(1013117), EscapeSqlValue(strDateLD));
            }
            if (!string.IsNullOrEmpty(endDateLD))
            {
                where = where + string.Format(StringTable.GetString2(1013210), EscapeSqlValue(endDateLD));
            }
            if (!string.IsNullOrEmpty(strDateCX))
            {
                where = where + string.Format(StringTable.GetString2(240682), EscapeSqlValue(strDateCX));
            }
            if (!string.IsNullOrEmpty(endDateCX))
            {
                where = where + string.Format(StringTable.GetString2(240735), EscapeSqlValue(endDateCX));
            }
            // The same filter text goes into both the page query and the count query, so counts
            // matches the rows being paged.
            string sql = string.Format(StringTable.GetString2(758245), where, pageSize, page);
            string sqlCounts = string.Format(StringTable.GetString2(288995), where);
            // Same unboxing rule as SavePromoGive: the count cell must be an Int32.
            counts = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(sqlCounts);
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// 修改数量
        /// </summary>
        /// <param name="qty"></param>
        /// <returns></returns>
        public override bool SetQty(string qty, string DBName)
        {
            string sql;
            // Only the quantity is supplied; the template alone determines which rows the update
            // touches.
            sql = string.Format(StringTable.GetString2(292719), EscapeSqlValue(qty));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }

        /// <summary>
        /// 修改记录
        /// </summary>
        /// <param name="typeid"></param>
        /// <param name="fieldValue"></param>
        /// <param name="fieldName"></param>
        /// <param name="fieldValue2"></param>
        /// <param name="fieldName2"></param>
        /// <returns></returns>
        public override bool SetPromoptype_List(string typeid, string fieldValue, string fieldName, string fieldValue2, string fieldName2, string DBName)
        {
            // The column name is quoted as an identifier and the value is escaped as a literal,
            // and the same template serves both fields.
            string sql = string.Format(StringTable.GetString2(292966), EscapeSqlValue(typeid), QuoteSqlIdentifier(fieldName), EscapeSqlValue(fieldValue));
            // The second update is appended only when fieldValue2 is non-empty; otherwise
            // fieldName2 is ignored. Both statements run as one batch, and the result is true if
            // the batch reports any affected rows.
            if (!string.IsNullOrEmpty(fieldValue2))
            {
                sql = sql + string.Format(StringTable.GetString2(292966), EscapeSqlValue(typeid), QuoteSqlIdentifier(fieldName2), EscapeSqlValue(fieldValue2));

            }
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }

        /// <summary>
        /// 新增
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
        /// <param name="loginid"></param>
        /// <returns></returns>
        public override bool AddSavePromoGive(string check, string pmStartDate, string pmEndDate, string strdatename, string enddatename, string txtbfullname, string rsRemark, string billNid, string billnumberId, string loginid, string DBName)
        {
            //增加PromoRule 
            bool ble2;
            // These sub-saves run before the header row is written, and the header statement is
            // executed whatever they return.
            ble2 = SavePromoRule_list(billnumberId, DBName);


            //增加 Promostock 
            bool ble5;
            ble5 = SavePromoStock(billnumberId, DBName);

            //增加 Promobtype 
            bool ble6;
            ble6 = SavePromoBtype(billnumberId, DBName);

            //增加 Promoemploee
            bool ble7;
            ble7 = SavePromoEmploee(billnumberId, DBName);
            //保存数据
            string[] fTypes = check.Split(',');
            string sql = StringTable.GetString2(293112);
            // The short date depends on the current culture, and one fixed substring in it is
            // replaced by another. SavePromoPtype is called while the arguments are evaluated, so
            // it runs after the four sub-saves and before the header statement executes.
            sql = string.Format(sql, EscapeSqlValue(billnumberId), EscapeSqlValue(billNid), EscapeSqlValue(txtbfullname), EscapeSqlValue(loginid), DateTime.Now.ToShortDateString().Replace(StringTable.GetString2(313), StringTable.GetString2(89228)),
                EscapeSqlValue(pmStartDate), EscapeSqlValue(pmEndDate), fTypes.Length, EscapeSqlValue(check), EscapeSqlValue(strdatename), EscapeSqlValue(enddatename), SavePromoPtype(billnumberId, DBName).ToString(), EscapeSqlValue(rsRemark), DateTime.Now, DBName);

            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }


        /// <summary>
        /// 更改记录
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
        /// <param name="loginid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool EditSavePromoGive(string check, string pmStartDate, string pmEndDate, string strdatename, string enddatename, string txtbfullname, string rsRemark, string billNid, string billnumberId, string loginid, string DBName)
        {
            //删除提交单 
            string delInsert = string.Format(StringTable.GetString2(293740), EscapeSqlValue(billnumberId));
            // Runs first, keyed only on the bill number, and its row count is not checked. The
            // same sub-saves as in AddSavePromoGive then follow.
            int dis = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(delInsert);

            //增加PromoRule 
            bool ble2;
            ble2 = SavePromoRule_list(billnumberId, DBName);


            //增加 Promostock 
            bool ble5;
            ble5 = SavePromoStock(billnumberId, DBName);

            //增加 Promobtype 
            bool ble6;
            ble6 = SavePromoBtype(billnumberId, DBName);

            //增加 Promoemploee
            bool ble7;
            ble7 = SavePromoEmploee(billnumberId, DBName);

            //保存数据
            string[] fTypes = check.Split(',');
            string sql = StringTable.GetString2(266754);
            // The argument order differs from the insert template, and the bill number comes last
            // as the key.
            sql = string.Format(sql, EscapeSqlValue(txtbfullname), EscapeSqlValue(check), fTypes.Length, EscapeSqlValue(pmStartDate),
                EscapeSqlValue(pmEndDate), EscapeSqlValue(strdatename), EscapeSqlValue(enddatename)
                , EscapeSqlValue(rsRemark), SavePromoPtype(billnumberId, DBName).ToString(), EscapeSqlValue(billnumberId));

            return (SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0);
        }


        /// <summary>
		/// 查询打卡信息
		/// </summary>
		/// <returns></returns>
		public override DataTable GetPunchListByUser(string aLoginID, string aStrDate, string aEndDate, string aType,
            int pageSize, int page, ref int recordCount, string order, string DBName)
        {
            string strinput = "";
            // An empty start date falls back to today's short date string. endDate is that same
            // day reformatted as yyyy-MM-dd; aEndDate plays no part in it.
            string strDate = (String.IsNullOrEmpty(aStrDate) ? DateTime.Now.ToShortDateString() : aStrDate);
            string endDate = DateTime.Parse(strDate).ToString("yyyy-MM-dd");
            StringBuilder strSql = new StringBuilder();
            //检索员工
            if (String.IsNullOrEmpty(aLoginID))
            {
                // Without a login id, the filter keeps users whose IsNew is 0 or null rather than
                // a single user.
                strSql.Append(" AND ISNULL(ts_User.IsNew,0)=0 ");
            }
            else
            {
                strSql.AppendFormat(" AND ts_User.LoginID='{0}'", EscapeSqlValue(aLoginID));
            }

            StringBuilder sqlWhere = new StringBuilder();
            StringBuilder sqlWhere2 = new StringBuilder();
            //检索指定日期
            if (aType == "month")
            {
                if (!string.IsNullOrEmpty(aStrDate))
                {
                    strSql.Append(" AND dbo.fn_GetDateTime(PushDate)<=getdate()");


                    // Month mode expects a "YYYY-M..." string: the first two dash-separated parts
                    // are parsed as year and month. A value with no dash throws
                    // IndexOutOfRangeException, and non-numeric parts throw FormatException.
                    string[] strDT = aStrDate.ToString().Split('-');
                    int year = int.Parse(strDT[0]);
                    int month = int.Parse(strDT[1]);
                    // The same year and month filter is applied to punch dates and to ts_Day days,
                    // so both halves of the query cover one month.
                    sqlWhere.AppendFormat(" AND  YEAR(dbo.fn_GetDateTime(PushDate))={0} AND MONTH(dbo.fn_GetDateTime(PushDate))={1} ", year, month);
                    sqlWhere2.AppendFormat(" AND  YEAR(dbo.fn_GetDateTime(ts_Day.Day))={0} AND MONTH(dbo.fn_GetDateTime(ts_Day.Day))={1} ", year, month);

                }
                strinput = StringTable.GetString2(195639);

                // The day list is fetched even when aStrDate was empty, using today's date as
                // derived above.
                DataTable dt = GetDayRecords(StringTable.GetString2(14213), endDate, DBName);
                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // Each returned day adds a "WHEN 'day' THEN '#'" branch to the fixed
                        // opening fragment, so five days give five branches.
                        strinput = strinput + " WHEN '" + dt.Rows[i]["Day"].ToString() + "' THEN '#' ";

                    }
                }


            }
            else if (aType == StringTable.GetString2(13187))
            {

                if (!string.IsNullOrEmpty(aStrDate) && !string.IsNullOrEmpty(aEndDate))
                {
                    // Both dates give a range fragment and only a start date gives a single-date
                    // fragment. An end date without a start adds nothing.
                    sqlWhere.AppendFormat(StringTable.GetString2(295459), EscapeSqlValue(aStrDate), EscapeSqlValue(aEndDate));
                    sqlWhere2.AppendFormat(StringTable.GetString2(295459), EscapeSqlValue(aStrDate), EscapeSqlValue(aEndDate));
                }
                else if (!string.IsNullOrEmpty(aStrDate))
                {
                    sqlWhere.AppendFormat(StringTable.GetString2(295615), EscapeSqlValue(aStrDate));
                    sqlWhere2.AppendFormat(StringTable.GetString2(295615), EscapeSqlValue(aStrDate));
                }
            }

            // {0} is the punch filter, {1} the day filter, {2} the user filter, and {3} the WHEN
            // text, which stays empty outside month mode.
            string sqlTemp = string.Format(StringTable.GetString2(295690), sqlWhere, sqlWhere2, strSql, strinput);

            string sqlTable = StringTable.GetString2(302420);
            // A fixed statement is run only when the check's first cell equals the shared fixed
            // value.
            if (SQLDBManger.getDbHelper(DBName).GetFirstCell(sqlTable).ToString() == StringTable.GetString2(13187))
            {
                string sqlupdate = StringTable.GetString2(302533);
                SQLDBManger.getDbHelper(DBName).ExecuteSql(sqlupdate);
            }

            StringBuilder builderSql = new StringBuilder();
            // Eighteen fragments form one batch, and its result count is not inspected.
            builderSql.Append(StringTable.GetString2(302582));
            builderSql.Append(StringTable.GetString2(183646));
            builderSql.Append(StringTable.GetString2(224469));
            builderSql.Append(StringTable.GetString2(302637));
            builderSql.Append(StringTable.GetString2(302694));
            builderSql.Append(StringTable.GetString2(302747));
            builderSql.Append(StringTable.GetString2(302812));
            builderSql.Append(StringTable.GetString2(302877));
            builderSql.Append(StringTable.GetString2(302938));
            builderSql.Append(StringTable.GetString2(303001));
            builderSql.Append(StringTable.GetString2(303060));
            builderSql.Append(StringTable.GetString2(303117));
            builderSql.Append(StringTable.GetString2(303182));
            builderSql.Append(StringTable.GetString2(303247));
            builderSql.Append(StringTable.GetString2(303310));
            builderSql.Append(StringTable.GetString2(303361));
            builderSql.Append(StringTable.GetString2(303412));
            builderSql.Append(StringTable.GetString2(303475));
            int fi = SQLDBManger.getDbHelper(DBName).ExecuteSql(builderSql.ToString());

            // The combined statement runs here. The count and page queries after it contain none
            // of the filters built above, so they use only fixed template text plus pageSize and
            // page.
            string sql = StringTable.GetString2(303536) + sqlTemp;

            DataSet ds = SQLDBManger.getDbHelper(DBName).Query(sql);

            string sqlCou = StringTable.GetString2(303968);

            DataTable dt1 = SQLDBManger.getDbHelper(DBName).Query(sqlCou).Tables[0];
            // The first cell is parsed from its string form, so any integer type works, but DBNull
            // or an empty value throws FormatException.
            recordCount = int.Parse(dt1.Rows[0][0].ToString());

            // pageSize and page are concatenated as raw integers between fixed fragments. The
            // resulting page table is returned, while recordCount carries the total through the
            // ref parameter.
            sqlCou = string.Concat(StringTable.GetString2(184542), pageSize, StringTable.GetString2(765977), page, StringTable.GetString2(766399));
            dt1 = SQLDBManger.getDbHelper(DBName).Query(sqlCou.ToString()).Tables[0];

            return dt1;
        }


    }
}
