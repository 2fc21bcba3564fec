/*
 * Serves phone-facing queries for stock counts, a single time value, VIP card lookup, and today's
 * and this month's sales summaries, each run through the database helper selected by DbName. The
 * stock and VIP lookups build SQL text from StringTable fragments, doubling single quotes in
 * caller-supplied filter values before splicing them in. The two sales summaries share one
 * pattern: each calls a stored-procedure wrapper twice with different key names, tags each result
 * with a marker column, and combines the first rows into one table. The daily and monthly wrappers
 * differ only in the date range and one parameter value.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using DBUtility.DBManager;
using Support;

namespace DBUtility.PhoneInterface
{
    /// <summary>
    /// 秋品T3	
    /// </summary>
    public partial class DraviDexPhoneInterface : BasePhoneInterface
    {
        #region 类目单货饼信息
        public override DataTable GetStockGoodsNumber(String DbName, String KTypeid, String PTypeid)
        {
            DataTable dt = new DataTable();
            String kpsql = "";
            StringBuilder intSql = new StringBuilder(); //这是sql语句

            // An empty or whitespace-only id adds no filter. A non-empty id sits between two fixed
            // fragments, with each quote doubled, so a'b is spliced in as a''b.
            if (PTypeid.ToString().Trim() != "")
            {
                kpsql += StringTable.GetString2(1300956) + PTypeid.Replace("'", "''") + StringTable.GetString2(1300991);
            }
            // This filter is appended after the PTypeid one, and kpsql is inserted into the query
            // after the fixed header fragments.
            if (KTypeid.ToString().Trim() != "")
            {
                kpsql += StringTable.GetString2(1301004) + KTypeid.Replace("'", "''") + StringTable.GetString2(4510);
            }
            intSql.Append(StringTable.GetString2(1301039));
            intSql.Append(StringTable.GetString2(1301285));
            intSql.Append(StringTable.GetString2(1301473));
            intSql.Append(StringTable.GetString2(1301603));
            intSql.Append(StringTable.GetString2(1301835));
            intSql.Append(StringTable.GetString2(1301870));
            intSql.Append(StringTable.GetString2(1301957));
            // The extra fragment is added only when the first column of a separate scalar lookup
            // differs from a fixed string. That lookup runs first through the same helper, so the
            // final query text depends on what that lookup returns at call time.
            if (DBManager.SQLDBManger.getDbHelper(DbName).sqltoname(StringTable.GetString2(1302121), 0) != StringTable.GetString2(2997))
            {
                intSql.Append(StringTable.GetString2(2002347));
            }
            intSql.Append(StringTable.GetString2(2002629) + kpsql);
            intSql.Append(StringTable.GetString2(1302671));
            intSql.Append(StringTable.GetString2(1302851));
            // Query returns a DataSet, and only its first table is handed back.
            return DBManager.SQLDBManger.getDbHelper(DbName).Query(intSql.ToString()).Tables[0];
        }
        #endregion
        #region 欠款统计
        /// <summary>
        /// </summary>
        /// <param name="DbName">数据库名称</param>
        /// <returns></returns>
        public override string GetTimes(string DbName)
        {
            // sqltoname reads column 0 of the lookup as a string. An empty string is replaced by
            // the fixed fallback below, so callers get either the stored value or that default.
            string results = DBManager.SQLDBManger.getDbHelper(DbName).sqltoname(StringTable.GetString2(1486048), 0);
            if (results.Length == 0)
            {
                return StringTable.GetString2(3441);
            }
            return results;
        }
        #endregion
        #region VIP卡
        public override DataTable GetVipCard(String DbName, String VipCardCode, String VipCardName, String VipCardPhone, String BeginDate, String EndDate, String STypeID_, String CardType, String CardZT)
        {
            DataTable dt = new DataTable();
            StringBuilder strSql = new StringBuilder();

            String strWhere = string.Empty;
            // Each of the three filters is optional and skipped when blank. Each one that is used
            // is quote-escaped and closed with the same trailing fragment, so they chain in the
            // order code, name, phone.
            if (VipCardCode.Trim().Length != 0)
            {
                strWhere += (StringTable.GetString2(3023626) + VipCardCode.Replace("'", "''") + StringTable.GetString2(3548));
            }
            if (VipCardName.Trim().Length != 0)
            {
                strWhere += (StringTable.GetString2(3023691) + VipCardName.Replace("'", "''") + StringTable.GetString2(3548));
            }
            if (VipCardPhone.Trim().Length != 0)
            {
                strWhere += (StringTable.GetString2(3023744) + VipCardPhone.Replace("'", "''") + StringTable.GetString2(3548));
            }
            strSql.Append(StringTable.GetString2(3023773));
            strSql.Append(StringTable.GetString2(1498774));
            strSql.Append(StringTable.GetString2(1499084));
            strSql.Append(StringTable.GetString2(1499232));
            strSql.Append(StringTable.GetString2(1499333));
            // When all three filters are blank, strWhere is empty and only the fixed conditions
            // between these two fragments remain.
            strSql.Append(StringTable.GetString2(45463) + strWhere + StringTable.GetString2(195639));
            strSql.Append(StringTable.GetString2(3024235));
            // sql_table fills the empty dt with the query result and returns it.
            return DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);  // sql_table(strSql.ToString(), dt) 执行sql 语句
        }

        /// <summary>
        /// 零售当天的信息
        /// </summary>
        /// <param name="Operatorid">操作员ID</param>
        /// <returns></returns>
        public override DataTable GetTodaySaleInfo(String DbName, String StypeId, String Cmode, String Operatorid)
        {
            DataTable dt = new DataTable();
            // The result is copied so columns can be added without changing the table the wrapper
            // returned.
            dt = ExecQPProcedure(DbName, StypeId, Cmode, Operatorid, StringTable.GetString2(280557)).Copy();
            // A marker column is added. Rows from this first call get one value and rows from the
            // second call get another, so the merged rows stay distinguishable.
            DataColumn column = dt.Columns.Add(StringTable.GetString2(1290113), typeof(string));
            foreach (DataRow dr in dt.Rows)
            {
                dr[StringTable.GetString2(1290113)] = StringTable.GetString2(13187);
            }
            if (dt.Rows.Count > 0)
            {
                // Only rows whose key-column value equals row 0's are kept. Row 0 always matches
                // itself, so at least that row survives.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Rows are only marked Deleted here, not removed, so the loop index stays
                    // valid and Rows.Count does not shrink during the pass; the marked rows are
                    // removed from the table once the pass ends.
                    if (dt.Rows[i][StringTable.GetString2(280557)].ToString() != dt.Rows[0][StringTable.GetString2(280557)].ToString())
                    {
                        dt.Rows[i].Delete();  //删除记录
                    }
                }
                // AcceptChanges removes the rows marked Deleted, so dt ends up holding only the
                // rows that share row 0's key value.
                dt.AcceptChanges();
            }
            DataTable dt1;
            dt1 = ExecQPProcedure(DbName, StypeId, Cmode, Operatorid, StringTable.GetString2(1290102)).Copy();
            DataColumn c = dt1.Columns.Add(StringTable.GetString2(1290113), typeof(string));
            foreach (DataRow dr in dt1.Rows)
            {
                dr[StringTable.GetString2(1290113)] = StringTable.GetString2(2997);
            }
            if (dt1.Rows.Count > 0)
            {
                // The second result is filtered the same way, but without AcceptChanges. Deleted
                // rows stay in dt1 and are still counted. Row 0 is never deleted, so dt1.Rows[0]
                // below is a live row.
                for (int j = 0; j < dt1.Rows.Count; j++)
                {
                    if (dt1.Rows[j][StringTable.GetString2(1290102)].ToString() != dt1.Rows[0][StringTable.GetString2(1290102)].ToString())
                    {
                        dt1.Rows[j].Delete();
                    }
                }
            }
            if (dt1.Rows.Count > 0)
            {
                // ImportRow copies this single row into dt by column name. The result is every
                // kept row from the first call plus one row from the second.
                dt.ImportRow(dt1.Rows[0]);
            }
            return dt;
        }
        /// <summary>
        /// 月销售额
        /// </summary>
        /// <returns></returns>
        public override DataTable GetMonthSaleInfo(String DbName, String StypeId, String Cmode, String Operatorid)
        {
            StringBuilder str = new StringBuilder();
            DataTable dt2 = new DataTable();
            Dictionary<string, object> d = new Dictionary<string, object>();
            DataTable dt = new DataTable();
            // This is the monthly variant. It calls ExecQPProcedureM and uses a different marker
            // column name than the daily method.
            dt = ExecQPProcedureM(DbName, StypeId, Cmode, Operatorid, StringTable.GetString2(280557)).Copy();
            DataColumn column = dt.Columns.Add(StringTable.GetString2(1290085), typeof(string));
            foreach (DataRow dr in dt.Rows)
            {
                dr[StringTable.GetString2(1290085)] = StringTable.GetString2(13187);
            }
            // Copy followed by Clear keeps dt's schema, including the new marker column, but no
            // rows.
            dt2 = dt.Copy();
            dt2.Clear();
            if (dt.Rows.Count > 0)
            {
                // Rows.Add with ItemArray maps values by position, not by name. Both marker
                // columns are appended last, so this depends on dt1 having the same column order
                // as dt.
                dt2.Rows.Add(dt.Rows[0].ItemArray);
            }
            DataTable dt1;
            dt1 = ExecQPProcedureM(DbName, StypeId, Cmode, Operatorid, StringTable.GetString2(1290102)).Copy();
            DataColumn column1 = dt1.Columns.Add(StringTable.GetString2(1290085), typeof(string));
            foreach (DataRow dr in dt1.Rows)
            {
                dr[StringTable.GetString2(1290085)] = StringTable.GetString2(2997);
            }
            if (dt1.Rows.Count > 0)
            {
                dt2.Rows.Add(dt1.Rows[0].ItemArray);
            }
            // dt2 holds zero, one or two rows: the first row of each call, for each call that
            // returned any.
            return dt2;
        }
        #region 销售面板调用

        /// <summary>
        /// Fills a dictionary of named parameters and runs a stored procedure through
        /// sql_table_erpv. Apart from Cmode, the operator id, StypeId, the dates and a few fixed
        /// values, every parameter is sent as an empty string.
        /// </summary>
        public DataTable ExecQPProcedure(string DbName, string StypeId, string Cmode, string Operatorid, string StrWhere)
        {
            DataTable dt = new DataTable();
            Dictionary<string, object> d = new Dictionary<string, object>();
            d[StringTable.GetString2(1290130)] = Cmode;
            d[StringTable.GetString2(1290149)] = '0';
            // Start and end are both today's date, formatted as text with the same StringTable
            // format, so the range covers a single day.
            d[StringTable.GetString2(1290182)] = DateTime.Now.ToString(StringTable.GetString2(95115));
            d[StringTable.GetString2(1290201)] = DateTime.Now.ToString(StringTable.GetString2(95115));
            // Cmode chooses which of two fixed values this parameter receives.
            if (Cmode == StringTable.GetString2(163069))
            {
                d[StringTable.GetString2(259425)] = StringTable.GetString2(28461);
            }
            else
                d[StringTable.GetString2(259425)] = StringTable.GetString2(39039);
            d[StringTable.GetString2(17865)] = "";
            d[StringTable.GetString2(96681)] = "";
            d[StringTable.GetString2(97233)] = "";
            d[StringTable.GetString2(237231)] = "";
            d[StringTable.GetString2(1290309)] = 1;
            d[StringTable.GetString2(1290328)] = 1;
            d[StringTable.GetString2(1290351)] = Operatorid;
            d[StringTable.GetString2(1290378)] = "";
            d[StringTable.GetString2(1290393)] = "";
            d[StringTable.GetString2(1290404)] = "";
            d[StringTable.GetString2(1290415)] = "";
            d[StringTable.GetString2(1290426)] = "";
            d[StringTable.GetString2(1290437)] = "";
            d[StringTable.GetString2(1290450)] = StringTable.GetString2(3024354);
            d[StringTable.GetString2(1290529)] = "";
            d[StringTable.GetString2(1290544)] = "";
            d[StringTable.GetString2(1290559)] = StringTable.GetString2(13187);
            // The store id is passed through here, whereas the monthly wrapper sends a fixed
            // value.
            d[StringTable.GetString2(1290574)] = StypeId;
            d[StringTable.GetString2(1290589)] = "";
            d[StringTable.GetString2(29576)] = "";
            // The procedure result is copied before being returned, so callers can modify it
            // freely.
            dt = DBManager.SQLDBManger.getDbHelper(DbName).sql_table_erpv(StringTable.GetString2(1290671), dt, d).Copy();
            return dt;
        }

        public DataTable ExecQPProcedureM(string DbName, string StypeId, string Cmode, string Operatorid, string StrWhere)
        {
            DataTable dt = new DataTable();
            Dictionary<string, object> d = new Dictionary<string, object>();
            // Unlike the daily wrapper, the range bounds are passed as DateTime values rather than
            // formatted strings.
            DateTime ny = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1); //DateTime.Now.Year, DateTime.Now.Month, 1 本年本月第一天 
            // Adding one month to day 1 gives the first of the next month, and subtracting a day
            // gives the last day. That is day 31 for a 31-day month, or 28 or 29 for February.
            DateTime myt = ny.AddMonths(1).AddDays(-1);//月末
            d[StringTable.GetString2(1290130)] = Cmode;
            d[StringTable.GetString2(1290149)] = '0';
            d[StringTable.GetString2(1290182)] = ny;
            d[StringTable.GetString2(1290201)] = myt;
            if (Cmode == StringTable.GetString2(163069))
            {
                d[StringTable.GetString2(259425)] = StringTable.GetString2(28461);
            }
            else
                d[StringTable.GetString2(259425)] = StringTable.GetString2(39039);
            d[StringTable.GetString2(17865)] = "";
            d[StringTable.GetString2(96681)] = "";
            d[StringTable.GetString2(97233)] = "";
            d[StringTable.GetString2(237231)] = "";
            d[StringTable.GetString2(1290309)] = 1;
            d[StringTable.GetString2(1290328)] = 1;
            d[StringTable.GetString2(1290351)] = Operatorid;
            d[StringTable.GetString2(1290378)] = "";
            d[StringTable.GetString2(1290393)] = "";
            d[StringTable.GetString2(1290404)] = "";
            d[StringTable.GetString2(1290415)] = "";
            d[StringTable.GetString2(1290426)] = "";
            d[StringTable.GetString2(1290437)] = "";
            d[StringTable.GetString2(1290450)] = StringTable.GetString2(3024354);
            d[StringTable.GetString2(1290529)] = "";
            d[StringTable.GetString2(1290544)] = "";
            d[StringTable.GetString2(1290559)] = StringTable.GetString2(13187);
            // This parameter receives a fixed value instead of the StypeId argument.
            d[StringTable.GetString2(1290574)] = StringTable.GetString2(39039);
            d[StringTable.GetString2(1290589)] = "";
            d[StringTable.GetString2(29576)] = "";
            dt = DBManager.SQLDBManger.getDbHelper(DbName).sql_table_erpv(StringTable.GetString2(1290671), dt, d).Copy();
            return dt;
        }

        #endregion
        #endregion
    }
}
