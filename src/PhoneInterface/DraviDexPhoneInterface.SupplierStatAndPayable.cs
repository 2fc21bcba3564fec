/*
 * Builds SQL text for supplier procurement statistics, a product unit list and a supplier payable
 * ledger. It runs that text against the database chosen by DbName and returns the DataTable.
 * Caller values are spliced between StringTable fragments after QuoteSqlValue doubles their single
 * quotes. The payable list combines three query results in memory into opening and running
 * balances.
 */
using System;
using System.Text;
using System.Data;
using DBUtility.DBManager;
using Support;

namespace DBUtility.PhoneInterface
{
    public partial class DraviDexPhoneInterface : BasePhoneInterface 
    {
        /// <summary>
        /// 商品品牌统计-供应商
        /// </summary>
        public override DataTable GetProcurementSupplierStat(string DbName, string STypeID_, string BeginDate, string EndDate, string KTypeID_, string PTypeID_, string ETypeID, string BTypeID_, string DTypeID_, int j, string UserId)
        {
            // Fills PNum, BNum, ENum and the other flags by ref from the raw UserId. It runs
            // before UserId is quoted, and the flags pick the filter fragments below.
            getUserPower(DbName, UserId, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            UserId = QuoteSqlValue(UserId);
            BTypeID_ = QuoteSqlValue(BTypeID_);
            BeginDate = QuoteSqlValue(BeginDate);
            EndDate = QuoteSqlValue(EndDate);
            KTypeID_ = QuoteSqlValue(KTypeID_);
            PTypeID_ = QuoteSqlValue(PTypeID_);
            ETypeID = QuoteSqlValue(ETypeID);
            DTypeID_ = QuoteSqlValue(DTypeID_);
            DataTable data = new DataTable();
            StringBuilder sb = new StringBuilder();

            string KTypeID = "";
            string BTypeID = "";
            string PTypeID = "";
            string strWhere = "";
            string strWhere2 = "";
            string strWhere3 = "";
            // When BTypeID_ matches this table string, j is reset to 0 before it is spliced into
            // the query in several places.
            if (BTypeID_ == StringTable.GetString2(28461))
            {
                j = 0;
            }
            // User id "1" gets fixed KTypeID and BTypeID fragments and leaves strWhere and
            // strWhere3 empty. Quoting leaves "1" unchanged, so the comparison still holds.
            if (UserId == "1")
            {
                KTypeID = StringTable.GetString2(1395183);
                BTypeID = StringTable.GetString2(2075560);
            }
            else
            {
                // For other users, a flag equal to "1" selects a fixed fragment. Otherwise the
                // fragment embeds UserId, and BNum also adds a trailing filter in strWhere.
                if (BNum == "1")
                {
                    KTypeID = StringTable.GetString2(1395183);
                }
                else
                {
                    KTypeID = StringTable.GetString2(2075589) + UserId + StringTable.GetString2(3548);
                    strWhere = StringTable.GetString2(2075745) + UserId + StringTable.GetString2(3548);
                }
                if (PNum == "1")
                {
                    BTypeID = StringTable.GetString2(1570394);
                }
                else
                {
                    // Without PNum, the BTypeID fragment still depends on BNum: one form embeds
                    // UserId once, the other twice.
                    if (BNum == "1")
                    {
                        BTypeID = StringTable.GetString2(2075782) + UserId + StringTable.GetString2(1389901);
                    }
                    else
                    {
                        BTypeID = StringTable.GetString2(2075924) + UserId + StringTable.GetString2(1395773) + UserId + StringTable.GetString2(150291);
                    }
                }
                if (ENum == "1")
                {
                     PTypeID = StringTable.GetString2(195639);
                }
                else
                {
                    // Without ENum, strWhere3 adds a UserId filter that is appended right after
                    // the PTypeID and BTypeID text.
                    PTypeID = StringTable.GetString2(1395810);
                    strWhere3 = StringTable.GetString2(1395925) + UserId + StringTable.GetString2(3548);
                }
            }
            sb.Append(StringTable.GetString2(1395960));
            sb.Append(StringTable.GetString2(2076150));
            sb.Append(StringTable.GetString2(2076332));
            sb.Append(StringTable.GetString2(1572560));
            sb.Append(StringTable.GetString2(1481542));
            // j is concatenated as an integer. The quoted BTypeID_ recurs across the statement, so
            // every occurrence carries the same value.
            sb.Append(StringTable.GetString2(1391716) + KTypeID + StringTable.GetString2(1398372) + BTypeID_ + StringTable.GetString2(1352015) + j + StringTable.GetString2(2076457));
            sb.Append(StringTable.GetString2(2076595));
            sb.Append(StringTable.GetString2(1398858) + PTypeID + StringTable.GetString2(2076983) + BTypeID + StringTable.GetString2(195639));
            sb.Append(StringTable.GetString2(2999726) + strWhere3);
            sb.Append(StringTable.GetString2(2077248));
            sb.Append(StringTable.GetString2(1399253) + BeginDate + StringTable.GetString2(1388567) + EndDate + StringTable.GetString2(2077404) + PTypeID_ + StringTable.GetString2(1388700));
            sb.Append(StringTable.GetString2(2077451) + KTypeID_ + StringTable.GetString2(1482615) + DTypeID_ + StringTable.GetString2(2077498) + ETypeID + StringTable.GetString2(2077549) + BTypeID_ + StringTable.GetString2(1352015) + j + StringTable.GetString2(1399499));
            // strWhere and strWhere2 close the statement, so any permission filter lands at its
            // end.
            sb.Append(StringTable.GetString2(1399508) + BTypeID_ + StringTable.GetString2(1352015) + j + StringTable.GetString2(2077658) + BTypeID_ + StringTable.GetString2(1401273) + BTypeID_ + StringTable.GetString2(2999950) + strWhere + strWhere2);
            //执行语句
            return SQLDBManger.getDbHelper(DbName).sql_table(sb.ToString(), data);
        }
        /// <summary>
        /// 产品统计-订货数量维度-产品统计表
        /// </summary>
        public override DataTable GetPTypeUnitCYList(string DbName, string strWhere)
        {
            DataTable data = new DataTable();
            StringBuilder strSql = new StringBuilder();
            strSql.Append(StringTable.GetString2(2766079) + strWhere + StringTable.GetString2(12748));
            return SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), data);
        }
        /// <summary>
        /// 获取应付账款
        /// </summary>
        public override DataTable GetPayableList(string DbName, string STypeID_, string starttime, string endtime, string BTypeID_)
        {
            BTypeID_ = QuoteSqlValue(BTypeID_);
            starttime = QuoteSqlValue(starttime);
            endtime = QuoteSqlValue(endtime);
            DataTable data = new DataTable();

            StringBuilder sb = new StringBuilder();
            // Sums PayOff over Sign=1 rows for the supplier, with CheckDate inclusive at both
            // ends. isnull turns an empty range into 0.
            string sql = string.Format("select isnull(sum(PayOff),0) from V_Clear where Sign=1 and BTypeID='{0}' and CheckDate<='{1}' and CheckDate>='{2}'", BTypeID_, endtime, starttime);
            data = SQLDBManger.getDbHelper(DbName).sql_table(sql, data);
            sql = StringTable.GetString2(1368623) + BTypeID_ + StringTable.GetString2(75);
            // Only the first table of the DataSet is used, and its first cell seeds the opening
            // balance.
            DataTable year_cleardebtdt = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];

            // Counts Sign=-1 rows strictly before starttime, aliased ClearDebt so the loop below
            // can read it by name.
            sql = string.Format("select isnull(sum(PayOff),0) as ClearDebt from V_Clear where Sign=-1 and BTypeID='{0}' and CheckDate<'{1}'", BTypeID_, starttime);
            DataTable prev_cleardebt = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            decimal prev_cleardebt2 = 0, begindabt = 0;
            // The balance columns are added only when missing, so the loop can assign them.
            if (!data.Columns.Contains("BeginDebt"))
            {
                data.Columns.Add("BeginDebt", typeof(System.Decimal));
            }
            if (!data.Columns.Contains("nowDebt"))
            {
                data.Columns.Add("nowDebt", typeof(System.Decimal));
            }
            if (year_cleardebtdt.Rows.Count > 0)
            {
                // An empty first cell, or no row at all, leaves the seed at 0 rather than reaching
                // decimal.Parse.
                if (!year_cleardebtdt.Rows[0][0].ToString().Equals(""))
                {
                    prev_cleardebt2 = decimal.Parse(year_cleardebtdt.Rows[0][0].ToString());
                }
            }
            //今年的期初往来为期初加上今年之前的付款
            foreach (DataRow dr in prev_cleardebt.Rows)
            {
                prev_cleardebt2 = prev_cleardebt2 + decimal.Parse(dr["ClearDebt"].ToString());
            }
            // Example: a seed of 100 plus an earlier ClearDebt of 50 gives an opening balance of
            // 150.
            begindabt = prev_cleardebt2;
            foreach (DataRow dr in data.Rows)
            {
                // Continuing the example, a row with ClearDebt 30 and PayOff 20 gets nowDebt 160,
                // and the next row starts from 160. Every row gets the same BeginDebt.
                prev_cleardebt2 = prev_cleardebt2 + decimal.Parse(dr["ClearDebt"].ToString()) - decimal.Parse(dr["PayOff"].ToString());
                dr["BeginDebt"] = begindabt;
                dr["nowDebt"] = prev_cleardebt2;
                // Copies the row's ClearDebt, parsed as decimal, into the column named by this
                // table string.
                dr[StringTable.GetString2(1365782)] = decimal.Parse(dr["ClearDebt"].ToString());
            }

            return data;
        }

        private static string QuoteSqlValue(string value)
        {
            // Turns a'b into a''b so the value stays inside a quoted SQL literal. null is returned
            // unchanged.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
