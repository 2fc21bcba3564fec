/*
 * Builds a ledger listing for one business unit and a date range. It assembles SQL from fragments
 * fetched by key through LoadSql.INSTANCE, passes caller values through EscapeSqlValue, and runs
 * the result against the database named by DbName. GetReceivableList joins two SELECTs with UNION
 * ALL, one filtered with the word debit and one with Credit. It then seeds a running balance from
 * GetQiChuDatA plus GetBeforeData for the start date. Finally it walks the rows in returned order,
 * writing each row's balance and the opening figure into two columns.
 */
namespace DBUtility.PhoneInterface
{
    using System;
    using System.Data;
    using System.Text;

    public partial class LanriRix : BasePhoneInterface
    {
        /// <summary>
        /// 获取期初--赢付欠款
        /// </summary>
        public DataTable GetQiChuyingfu(string DbName, string BTypeID_)
        {
            // The second format argument is fixed to the literal "0", so the {1} slot in the
            // BeginDebt_B text always receives that value.
            string strSql = string.Format(LoadSql.INSTANCE.GetSql("BeginDebt_B"), EscapeSqlValue(BTypeID_), "0");
            DataTable dt = new DataTable();
            dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
            return dt;
        }

        /// <summary>
        /// 获取期前欠款 
        /// </summary>
        public DataTable GetBeforeData(string DbName, string BTypeID_, string BeginDate)
        {
            DataTable dt = new DataTable();
            string strSql = "";
            // The escaped unit ID and start date are spliced between fragments. The text under
            // each key must therefore open and close exactly where these values belong in the
            // statement.
            strSql = string.Concat(new object[]
            {
                LoadSql.INSTANCE.GetSql("Qichuqiankuan_B_"),
                EscapeSqlValue(BTypeID_),
                LoadSql.INSTANCE.GetSql("_kaishi_"),
                EscapeSqlValue(BeginDate),
                LoadSql.INSTANCE.GetSql("_kaishi_text")
            });
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }

        /// <summary>
        /// 获取期前赢付
        /// </summary>
        public DataTable GetBeforeyingfu(string DbName, string BTypeID_, string BeginDate)
        {
            // Built the same way as GetBeforeData, but from different fragment keys.
            string strSql = LoadSql.INSTANCE.GetSql("yingfu_qian_") + EscapeSqlValue(BTypeID_) + LoadSql.INSTANCE.GetSql("_kaishi_") + EscapeSqlValue(BeginDate) + LoadSql.INSTANCE.GetSql("_kaishi_yingfu_text");
            DataTable dt = new DataTable();
            dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
            return dt;
        }

        /// <summary>
        /// 根据板块 编制表信息查询
        /// </summary>
        public override DataTable GetReceivableList(string DbName, string STypeID_, string starttime, string endtime, string BTypeID_)
        {
            DataTable dt = new DataTable();
            StringBuilder str = new StringBuilder();
            #region 查询字段
            str.Append(LoadSql.INSTANCE.GetSql("AcountBalY_S_1"));
            #endregion 查询字段

            #region 查询表
            str.Append(LoadSql.INSTANCE.GetSql("_from_"));
            str.Append(LoadSql.INSTANCE.GetSql("billCard_S_yf_t"));
            str.Append(LoadSql.INSTANCE.GetSql("_where_1=1")+
                LoadSql.INSTANCE.GetSql("_and_AcountBalY_t.SerialNo") + LoadSql.INSTANCE.GetSql("biaozhengDesc_t") + LoadSql.INSTANCE.GetSql("MaxSerialNo_s"));
            str.Append(LoadSql.INSTANCE.GetSql("_and_"));
            #endregion 查询表

            #region 查询条件
            #region 时间
            str.Append(string.Concat(new object[]
            {
                LoadSql.INSTANCE.GetSql("_Balancework_"),
                EscapeSqlValue(starttime),
                LoadSql.INSTANCE.GetSql("_Balanceendworkt_"),
                EscapeSqlValue(endtime),
                LoadSql.INSTANCE.GetSql("_Balanceendwork_")
            }));
            #endregion

            #region 板块信息
            // BTypeID_debit_ takes the unit ID as {0} and a column word as {1}. The second half of
            // the union reuses the same template with Credit.
            str.Append(string.Format(LoadSql.INSTANCE.GetSql("BTypeID_debit_"), EscapeSqlValue(BTypeID_), "debit"));
            #region 业务类型
            str.Append(LoadSql.INSTANCE.GetSql("billtypeChayi_"));
            #endregion 业务类型
            #endregion 板块信息

            #endregion 查询条件

            #region 收款写上余额字段
            #region 应收款
            // No whitespace is added around UNION ALL, so the fragments on either side must supply
            // their own.
            str.Append("UNION ALL");
            #region 字段
            str.Append(LoadSql.INSTANCE.GetSql("AcountBalY_S_2"));
            #endregion 字段

            #region 查询条件

            #region 时间
            str.Append(string.Concat(new object[]
            {
                LoadSql.INSTANCE.GetSql("_Balancework_"),
                EscapeSqlValue(starttime),
                LoadSql.INSTANCE.GetSql("_Balanceendworkt_"),
                EscapeSqlValue(endtime),
                LoadSql.INSTANCE.GetSql("_Balanceendwork_")
            }));
            #endregion

            #region 板块信息
            str.Append(string.Format(LoadSql.INSTANCE.GetSql("BTypeID_debit_"), EscapeSqlValue(BTypeID_), "Credit"));
            #endregion 板块信息

            #endregion 查询条件

            #endregion 应收款

            #endregion 收款写上余额字段

            // Both halves of the union must return matching columns, including AmountDebit and
            // AmountCredit, which the loop below reads.
            dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(str.ToString(), dt);

            #region 各个添加列
            // Each column is added only when the query did not already return it, so the writes in
            // the loop always have a target.
            if (!dt.Columns.Contains("qichuqiankuan"))
                dt.Columns.Add("qichuqiankuan", typeof(decimal));
            if (!dt.Columns.Contains("AccyingkuanYue"))
                dt.Columns.Add("AccyingkuanYue", typeof(decimal));
            #endregion
            decimal AccyingkuanYue = 0;//单据余额
            decimal yingkuanyue = 0;//完成期初
            decimal Chekuanqiankuan = 0;//欠款期前
            decimal qianqi = 0;//计算期初临时存储 
            DataTable qichu = GetQiChuDatA(DbName, BTypeID_);
            if (qichu.Rows.Count > 0)
            {
                // A DBNull value turns into an empty string, so a missing opening amount leaves
                // yingkuanyue at 0 instead of failing in decimal.Parse.
                if (qichu.Rows[0][0].ToString() != "")
                {
                    yingkuanyue = decimal.Parse(qichu.Rows[0][0].ToString());  //期初可能没有，直接期初等于０
                }
            }
            DataTable dtbefore = GetBeforeData(DbName, BTypeID_, starttime);
            if (dtbefore.Rows.Count > 0)
            {
                if (dtbefore.Rows[0][0].ToString() != "")
                {
                    Chekuanqiankuan = decimal.Parse(dtbefore.Rows[0][0].ToString());  //期初可能没有，直接期初等于０
                }

            }
            // The starting balance is the opening amount plus the debt accumulated before
            // starttime. For example, 100 + 50 gives 150, and qianqi keeps 150 for every row.
            AccyingkuanYue = yingkuanyue + Chekuanqiankuan;
            qianqi = AccyingkuanYue;
            // The balance carries over from row to row in the order the query returned them. For
            // example, starting at 150, a row with debit 30 and credit 10 gives 170. A next row
            // with debit 0 and credit 70 gives 100.
            foreach (DataRow dr in dt.Rows)
            {
                // A null amount becomes an empty string here, and decimal.Parse throws on it. Both
                // amount columns must therefore be non-null in every row.
                AccyingkuanYue = AccyingkuanYue + decimal.Parse(dr["AmountDebit"].ToString()) - decimal.Parse(dr["AmountCredit"].ToString());
                dr["AccyingkuanYue"] = AccyingkuanYue;
                dr["qichuqiankuan"] = qianqi;
            }

            return dt;
        }

    }
}
