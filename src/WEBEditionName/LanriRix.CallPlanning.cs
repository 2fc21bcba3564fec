/*
 * Reads and writes visit-plan data by joining text fragments from StringTable.GetString2 with the
 * values passed in, then running the SQL through the helper that SQLDBManger.getDbHelper returns
 * for the database name given to each call. The paged readers fill the ref count from a separate
 * count query first, then run a page query built from pagesize and page. Several methods chain
 * statements: a delete whose affected count decides a follow-up check, or a read whose first row's
 * empty Sort triggers renumbering before a final read. GenerateId builds a hex id from GUID bytes
 * and the current tick count.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using DBUtility;
using DBUtility.DBManager;
using Support;
namespace DBUtility.WEBEditionName
{
    public partial class LanriRix : BaseWEBEditionName
    {
        #region

        /// <summary>
        /// 保存拜访计划
        /// </summary>
        /// <returns></returns>
        public override int SaveCallPlanning(string billid, string strdate, string enddate, string etypeid, string LoginId, string DBName)
        {
            // Stays empty when the employee lookup returns no row, so the insert below is then
            // built with an empty value in that slot.
            string loupan = string.Empty;
            //根据业务员查询楼盘
            string sql = string.Concat(StringTable.GetString2(135714), etypeid, StringTable.GetString2(135817));
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            if (dt.Rows.Count > 0)
            {
                // Only the first row's BriefName is used; any further rows are ignored.
                loupan = dt.Rows[0]["BriefName"].ToString();
            }
            //计算天数
            DateTime dtime = Convert.ToDateTime(strdate);
            // Convert.ToDateTime throws FormatException for text it cannot parse, and a null
            // string yields DateTime.MinValue.
            DateTime dendtime = Convert.ToDateTime(enddate);
            // The count is inclusive: a start on the 1st and an end on the 3rd differ by 2 days,
            // plus 1 gives 3. Days drops any time-of-day part, and an end before the start gives
            // zero or a negative count.
            int days = (dendtime - dtime).Days + 1;
            // strdate and enddate go into the statement as the caller's original text, not as the
            // parsed DateTime values.
            sql = StringTable.GetString2(135871) + etypeid
                + StringTable.GetString2(107791) + loupan
                + StringTable.GetString2(107818) + strdate
                + StringTable.GetString2(107843) + enddate
                + StringTable.GetString2(135960) + days
                + StringTable.GetString2(97210) + LoginId
                + StringTable.GetString2(135977) + billid
                + StringTable.GetString2(75);
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
        }

        /// <summary>
        /// 获取拜访人
        /// </summary>
        /// <param name="page"></param>
        /// <param name="pagesize"></param>
        /// <param name="count"></param>
        /// <param name="type"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetBelratorUser(int page, int pagesize, ref int count, string type, string DBName)
        {
            string typeStr = string.Empty;
            // Only "1" adds the filter for employees whose DeptDes ends with 店长; any other value,
            // including null, leaves typeStr empty.
            if (type == "1")
            {
                typeStr = " and DeptDes like '%店长'";
            }
            string countsql = string.Format("select count(0) from dbo.T_Base_Employee where ETypeID in (select ETypeID from T_Base_Login where LoginType = 2) {0}", typeStr);
            // The cast unboxes the first cell of the count query's result.
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(countsql);
            StringBuilder sb = new StringBuilder();
            // string.Format with an empty argument array still parses the text, so doubled braces
            // in the fragments collapse to single ones and any {n} placeholder would throw
            // FormatException.
            sb.Append(string.Format(StringTable.GetString2(693378) + pagesize
                + StringTable.GetString2(713462) + page
                + StringTable.GetString2(957016), new object[0]));

            return SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }
        #endregion

        #region   权限界面


        /// <summary>
        /// Despite the variable name, the query returns a one-row, one-column table: the number of
        /// employees holding the named right whose cName is not among those held for the ETypeID
        /// equal to loginid.
        /// </summary>
        public override DataTable GetNotInRights(string loginid, string DBName)
        {
            string countsql = string.Format("select count(0) from dbo.T_Base_Employee where ETypeID in (select ETypeID from dbo.T_Base_ReceiverRights where Rights_ID in (select Rights_ID from dbo.T_Base_Rights where Rights_Name = '营销手机权限管理通讯录19020' )) and cName not in (select cName from dbo.T_Base_Employee where ETypeID in (select ETypeID from dbo.T_Base_ReceiverRights where Rights_ID in (select Rights_ID from dbo.T_Base_Rights where Rights_Name = '营销手机权限管理通讯录19020' and ETypeID='{0}')))", loginid);

            return SQLDBManger.getDbHelper(DBName).Query(countsql).Tables[0];
        }
        public override DataTable GetData(int page, int pagesize, ref int count, string loginid, string DBName)
        {

            // Both {0} slots take loginid; it is matched against ETypeID in the rights subquery
            // and in the login subquery.
            string countsql = string.Format("select count(0) from dbo.T_Base_Employee where ETypeID in (select ETypeID from dbo.T_Base_ReceiverRights where Rights_ID in (select Rights_ID from dbo.T_Base_Rights where Rights_Name = '营销手机权限管理通讯录19020' and ETypeID = '{0}' )) and LoginID not in (select LoginID from dbo.T_Base_Login where ETypeID ='{0}')", loginid);
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(countsql);
            StringBuilder sb = new StringBuilder();
            // page and pagesize are concatenated in before formatting, and loginid is also passed
            // as the format argument, so a {0} inside the fragments is replaced with it.
            sb.Append(string.Format(StringTable.GetString2(693378) + pagesize
                + StringTable.GetString2(957236) + page
                + StringTable.GetString2(957802) + loginid
                + StringTable.GetString2(958190), loginid));

            return SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }
        public override int UpdateJurisdiction(string loginid, string sqlstr, string DBName)
        {
            // Runs the caller-built statement text exactly as given.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlstr);

        }
        public override int DelJurisdiction(string num, string rightid, string DBName)
        {
            StringBuilder dsb6 = new StringBuilder();
            // The trailing quote closes the literal that holds num.
            dsb6.Append(StringTable.GetString2(137892) + rightid + StringTable.GetString2(69400) + num + "'");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(dsb6.ToString());
        }
        #endregion
        #region  拜访计划列表
        public override DataTable GetCallPlanningList(int page, int pagesize, ref int count, string loginid, string date, string endDate, string DBName)
        {
            StringBuilder swhere = new StringBuilder();

            // Each non-empty filter appends one clause closed by a quote; null or empty filters
            // are skipped, so with all three empty the count covers every Property=0 row.
            if (!string.IsNullOrEmpty(loginid))
            {
                swhere.Append(string.Concat(StringTable.GetString2(137985)
                         , loginid, "'"));
            }
            if (!string.IsNullOrEmpty(date))
            {
                swhere.Append(string.Concat(StringTable.GetString2(138014)
                         , date, "'"));
            }
            if (!string.IsNullOrEmpty(endDate))
            {
                swhere.Append(string.Concat(StringTable.GetString2(138047)
                         , endDate, "'"));
            }
            string countsql = string.Format("select count(0) from T_Sales_Customer  where Property=0 {0}"
                     , swhere);

            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(countsql);
            StringBuilder sb = new StringBuilder();
            // swhere is inserted twice into the page query, and the count query uses the same
            // filter text.
            sb.Append(string.Format(StringTable.GetString2(693378) + pagesize
                + StringTable.GetString2(715076) + swhere
                + StringTable.GetString2(715352) + page
                + StringTable.GetString2(715409) + swhere
                + StringTable.GetString2(715498), new object[0]));
            return SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }

        public override DataTable GetAllCallPlanningList(string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // Returns every Property=0 row, with no paging and no filter.
            sb.Append("select * from T_Sales_Customer where Property=0");
            return SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }

        #endregion
        #region 删除拜访计划
        public override int DelCallPlanning(string billid, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // Both statements are keyed by billid and are sent together as one batch, in this
            // order.
            sb.Append(string.Concat(StringTable.GetString2(138816), billid, StringTable.GetString2(16329)));
            sb.Append(string.Concat(StringTable.GetString2(138917), billid, StringTable.GetString2(16329)));

            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
        }

        #endregion
        #region 显示拜访计划明细
        public override DataTable GetCallPlanningDetailList(int page, int pagesize, ref int count, string loginid, string date, string DBName)
        {
            // {0} is loginid, matched against MarketingDirectorAppr18, and {1} is date, compared
            // with the first ten characters of BeginTime in style 120 (yyyy-mm-dd) and with
            // applyDate. The comparison is textual, so date must use that same form. The not-null
            // checks on b and c make both LEFT JOINs act as inner joins.
            string countsql = string.Format(@"select count(0)
                  from dbo.T_Sales_Customer a
                  LEFT JOIN dbo.T_Sales_WorkSheet  b on a.etypeid=b.EtypeID
				  LEFT JOIN dbo.T_Sales_WorkSheetBill c on c.billId=b.billId
                  where a.property=0 and b.ETypeID is not null and convert(varchar(10),b.BeginTime,120)<='{1}' and 
                  c.Code is not null and c.MarketingDirectorAppr18='{0}' and c.applyDate<='{1}' ", loginid, date);
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(countsql);
            StringBuilder sb = new StringBuilder();
            // date and loginid each appear twice in the page query, in the same order as in the
            // count query.
            sb.Append(string.Format(StringTable.GetString2(693378) + pagesize
                + StringTable.GetString2(960850) + date
                + StringTable.GetString2(720003) + loginid
                + StringTable.GetString2(962860) + page
                + StringTable.GetString2(963136) + date
                + StringTable.GetString2(720003) + loginid
                + StringTable.GetString2(964712), new object[0]));

            return SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }

        #endregion
        #region 修改拜访计划时获取最新拜访计划
        public override DataTable GetNewCallPlanningList(string Billid, ref string etypeid, ref string date, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // The select text stays in sb, and the renumbering statements are appended after it,
            // so the batch run later starts with this select again.
            sb.Append(string.Concat(StringTable.GetString2(145156), Billid, StringTable.GetString2(145269)));

            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
            if (dt.Rows.Count > 0)//拜访计划不为空
            {
                // Only the first row's Sort is checked; if it is empty, every returned row is
                // renumbered.
                if (string.IsNullOrEmpty(dt.Rows[0]["Sort"].ToString()))
                {
                    // i is incremented before use, so numbering starts at 2: the first row gets 2
                    // and the second gets 3.
                    int i = 1;
                    for (int j = 0; j < dt.Rows.Count; j++)
                    {
                        i++;
                        sb.Append(
                            StringTable.GetString2(145311) + i.ToString() +
                            StringTable.GetString2(107866) + Billid + StringTable.GetString2(69400) + EscapeSqlLiteral(dt.Rows[j]["Code"].ToString()) + StringTable.GetString2(22884)
                        );
                    }
                }
            }
            // Runs even when no update was appended, in which case the batch holds only the
            // select.
            int res = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
            StringBuilder sbend = new StringBuilder();
            // The fragment carries a {0} placeholder filled with Billid; this read runs last,
            // after any renumbering.
            sbend.Append(string.Format(StringTable.GetString2(965898), Billid));

            StringBuilder sb1 = new StringBuilder();
            sb1.Append(string.Format("select * from T_Sales_WorkSheet where billId='{0}'", Billid));
            DataTable dt2 = SQLDBManger.getDbHelper(DBName).Query(sb1.ToString()).Tables[0];
            // etypeid and date change only when a worksheet row exists; otherwise they keep the
            // caller's values. date receives DateTime text formatted by the current culture.
            if (dt2.Rows.Count > 0)
            {
                etypeid = dt2.Rows[0]["EtypeID"].ToString();
                date = dt2.Rows[0]["BeginTime"].ToString();
            }
            return SQLDBManger.getDbHelper(DBName).Query(sbend.ToString()).Tables[0];
        }
        #endregion
        #region 删除已选客户
        public override int DelCallPlanningCustomer(string billid, string customerid, string num, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // The affected count from this statement decides whether the follow-up below runs.
            sb.Append(StringTable.GetString2(149143) + billid + StringTable.GetString2(149256)
                          + customerid + StringTable.GetString2(149295) + num + StringTable.GetString2(3548));
            int count = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
            //删除成功
            if (count > 0)
            {
                StringBuilder s = new StringBuilder();
                // The two statements are batched, and Query keeps only Tables[0], the first result
                // set.
                s.Append(StringTable.GetString2(149316) + billid + StringTable.GetString2(149448)
                           + num + StringTable.GetString2(149469));
                s.Append(string.Concat(StringTable.GetString2(149474), billid, "'"));

                DataTable dt = SQLDBManger.getDbHelper(DBName).Query(s.ToString()).Tables[0];
                // When that first result is empty, a further statement keyed by billid runs, and
                // its affected count replaces count.
                if (dt.Rows.Count <= 0)//不存在拜访客户
                {
                    StringBuilder sb6 = new StringBuilder();
                    sb6.Append(string.Concat(StringTable.GetString2(149589), billid, "'"));

                    count = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb6.ToString());
                }
            }
            // Returns the first statement's count, or the follow-up's count when the follow-up
            // ran.
            return count;
        }
        #endregion
        #region 上下移动
        /// <summary>
        /// 上移下移
        /// </summary>
        /// <param name="billid"></param>
        /// <param name="sort"></param>
        /// <param name="customerid"></param>
        /// <param name="newcustomerid"></param>
        /// <param name="operation"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int UpOrDown(string billid, int sort, string customerid, string newcustomerid, string operation, string DBName)
        {
            // The three string inputs pass through EscapeSqlLiteral before they are formatted into
            // quoted literals. sort is an int and is formatted directly.
            billid = EscapeSqlLiteral(billid);
            customerid = EscapeSqlLiteral(customerid);
            newcustomerid = EscapeSqlLiteral(newcustomerid);
            StringBuilder sb = new StringBuilder();
            // For 上移, the fragment receives customerid, sort - 1 and billid in the same argument
            // order as the literal updates, and the second statement gives newcustomerid position
            // sort. With sort 3, the customer goes to 2 and the neighbour takes 3.
            if (operation == "上移")
            {
                sb.Append(string.Format(StringTable.GetString2(149692), customerid, (sort - 1), billid));

                sb.Append(string.Format(@"  
                update T_Sales_BaiFangCustomer set Sort={1} where Code='{0}' and BilliD='{2}'
                ", newcustomerid, sort, billid));
            }
            else if (operation == "下移")
            {
                // For 下移 with sort 3, customerid gets Sort 4 and newcustomerid gets 3, which swaps
                // the two rows. Any other operation leaves sb empty, and the empty text is
                // executed.
                sb.Append(string.Format(@"  
                update T_Sales_BaiFangCustomer set Sort={1} where Code='{0}' and BilliD='{2}'
                ", customerid, (sort + 1), billid));

                sb.Append(string.Format(@"  
                update T_Sales_BaiFangCustomer set Sort={1} where Code='{0}' and BilliD='{2}'
                ", newcustomerid, sort, billid));
            }
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
        }
        #endregion
        #region 录入时客户默认赋值搜索拜访客户
        /// <summary>
        /// 录入时客户默认赋值
        /// </summary>
        /// <param name="strWhere"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetCusByLode(string strWhere, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // strWhere is placed into the query text as given, and it is reused in the renumbering
            // and final queries.
            sb.Append(string.Concat(StringTable.GetString2(150063), strWhere, StringTable.GetString2(150152)));

            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
            if (dt.Rows.Count > 0)//设置排序
            {
                StringBuilder sb1 = new StringBuilder();
                if (string.IsNullOrEmpty(dt.Rows[0]["Sort"].ToString()))//排序为null 重新生成排序
                {
                    // Here i starts at 0, so rows are numbered 1, 2, 3, and so on in the order the
                    // query returned them.
                    int i = 0;
                    for (int j = 0; j < dt.Rows.Count; j++)
                    {
                        i++;
                        sb1.Append(
                            StringTable.GetString2(150181) + i.ToString() +
                            StringTable.GetString2(150264) + EscapeSqlLiteral(dt.Rows[j]["Code"].ToString()) + StringTable.GetString2(150291) + strWhere + StringTable.GetString2(150304)
                        );
                    }
                    int count = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb1.ToString());
                }
            }

            StringBuilder sb3 = new StringBuilder();
            // The final read runs after any renumbering, so the returned rows reflect the new Sort
            // values.
            sb3.Append(string.Concat(StringTable.GetString2(969548),
            strWhere, StringTable.GetString2(151229)));
            return SQLDBManger.getDbHelper(DBName).Query(sb3.ToString()).Tables[0];
        }
        #endregion
        #region 保存我的路线
        public override int SaveCustomerLine(string sql, string DBName)
        {
            // Executes the caller's statement text directly.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);

        }
        #endregion

        #region 根据楼盘是否拜访这个时间段，如果拜访不走流程
        /// <summary>
        /// 是否存在
        /// </summary>
        /// <param name="etypeid"></param>
        /// <param name="date"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable IfExistDate(string etypeid, string date, string DBName)
        {
            StringBuilder ssb0 = new StringBuilder();
            // The caller decides by the returned row count whether a visit already exists for this
            // employee and date.
            ssb0.Append(StringTable.GetString2(151270) + etypeid + StringTable.GetString2(151400) + date + StringTable.GetString2(151433));

            return SQLDBManger.getDbHelper(DBName).Query(ssb0.ToString()).Tables[0];
        }



        #endregion

        #region 获取拜访客户信息
        /// <summary>
        /// 获取拜访客户信息
        /// </summary>
        /// <param name="billid"></param>
        /// <param name="sort"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetEmBaiCusPlanById(string billid, ref int sort, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(string.Concat(StringTable.GetString2(145156), billid, StringTable.GetString2(151442)));

            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
            // sort is set to the number of rows the first query returned, which is zero when there
            // are none.
            sort = dt.Rows.Count;

            StringBuilder sb1 = new StringBuilder();
            // dt is reused for the second query, which uses the same closing fragment as the
            // first; only this result is returned.
            sb1.Append(string.Concat(StringTable.GetString2(151479), billid, StringTable.GetString2(151442)));
            dt = SQLDBManger.getDbHelper(DBName).Query(sb1.ToString()).Tables[0];
            return dt;
        }
        #endregion

        #region serch拜访客户

        public override DataTable GetCustomersdByloginid(string lode, string billid, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // lode and billid are inserted between the fragments as given.
            sb.Append(StringTable.GetString2(970482) + lode
                 + StringTable.GetString2(151980) + billid + StringTable.GetString2(97386));
            return SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }


        #endregion

        #region ids的生成
        public override string GenerateId()
        {
            Int64 i = 1;
            foreach (byte b in Guid.NewGuid().ToByteArray())
            {
                // Each factor is a byte plus one, from 1 to 256 (a byte of 255 gives 256). The
                // sixteen factors overflow Int64, which in the default unchecked context wraps
                // modulo 2^64 without an exception.
                i *= ((int)(b) + 1);
            }
            // Subtracts the current tick count and formats the Int64 as lowercase hex, so 255
            // gives "ff". A negative result prints as sixteen two's-complement hex digits.
            return string.Format("{0:x}", i - DateTime.Now.Ticks);
        }
        #endregion
    }
}
