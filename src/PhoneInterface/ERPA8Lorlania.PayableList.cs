/*
 * Builds report queries as SQL text for an ERP database chosen by name, runs them through
 * SQLDBManger.getDbHelper(DbName).sql_table, and returns the result tables. GetPayableList lists
 * payable vouchers in a date range and adds a running balance per row. That balance starts from
 * the latest stored opening balance plus the per-supplier sums before the range. GetXuyifang and
 * GetWeifang total money or quantities for the calendar month of a given date, optionally limited
 * to one named employee. Every quoted text value passes through EscapeSqlText before it is placed
 * in the SQL.
 */
using DBUtility.DBManager;
using Model;
using System;
using System.Linq;
using System.Text;
using System.Data;

namespace DBUtility.PhoneInterface
{
    /// <summary>
    /// 90供应链系统
    /// </summary>
    public partial class ERPA8Lorlania : BasePhoneInterface
    {
        /// <summary>
        /// 应付账预警查询列表
        /// </summary>
        /// <returns></returns>
        public override System.Data.DataTable GetPayableList(string DbName, string STypeID_, string starttime, string endtime, string BTypeID_)
        {
            DataTable dt = new DataTable();
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select isnull(dt1.STypeName,'供应账款')	cguigouname,");
            strSql.Append("dvbill1.STypeID 	cguigouhuohao,");
            strSql.Append("dvbill1.BTypeID	cguigouhhh,");
            strSql.Append("isnull(dt2.BTypeName,'供应商')	cguigouhhh,");
            strSql.Append("isnull(dvbill1.CAccountsReceiveable,0) as KuoNei, ");
            strSql.Append("CONVERT(decimal(18,2),0) qinnei,");
            strSql.Append("CONVERT(decimal(18,2),0) SumKuoNeiYue,");
            strSql.Append("CONVERT(decimal(18,2),0) SumQiNeiYue,");
            strSql.Append("cz.BTypeName 供应商,dvbill1.BTypeID supperid,");
            strSql.Append("cz.STypeName 结算方式,dvbill1.STypeID  settletypeid ");
            strSql.Append("from SMLBook_sou.dbo.D_VBill as dvbill1 ");
            strSql.Append("left join  SMLBase_sou.dbo.BSType as dt1 ");
            strSql.Append("on dt1.STypeID = dvbill1.STypeID ");
            strSql.Append("left join SMLBase_sou.dbo.BBType as dt2 ");
            strSql.Append("on dt2.BTypeID = dvbill1.BTypeID ");
            strSql.Append("LEFT JOIN ganwei_sou.dbo.BTypeWithSTypeEx cz on cz.BTypeID = dvbill1.BTypeID");
            strSql.Append(" AND cz.STypeID = dvbill1.STypeID ");
            strSql.Append("WHERE (dvbill1.BookID = '" + EscapeSqlText(BTypeID_) + "')");
            // STypeID_ is appended straight after the column name, so the caller passes a whole
            // comparison fragment, such as an operator and a value, rather than a bare ID.
            strSql.Append(" AND dvbill1.STypeID " + STypeID_ + " ");
            strSql.Append("AND (dvbill1.CAccountsReceiveable<>0) ");
            strSql.Append("AND (dvbill1.VDate<= '" + EscapeSqlText(endtime) + "') AND (dvbill1.VDate>='" + EscapeSqlText(starttime) + "')");
            strSql.Append(" ORDER BY dvbill1.BTypeID; ");
            dt = SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);


            var sql2 = "";
            // Takes BeginBalance from the SystemParam row with the latest PeriodEndDate for the
            // same book and settle-type filter; with no row, the starting balance stays 0.
            sql2 = "SELECT TOP 1 F.BeginBalance FROM ganwei_sou.dbo.SystemParam AS F WHERE F.BookID = '" + EscapeSqlText(BTypeID_) + "' AND F.StypeID" + STypeID_ + " ORDER BY F.PeriodEndDate DESC";
            DataTable dt2 = new DataTable();
            dt2 = SQLDBManger.getDbHelper(DbName).sql_table(sql2, dt2);
            
            strSql.Length = 0;

            // Sums each supplier's vouchers dated strictly before starttime, which is the activity
            // between the stored opening balance and the report range; qinnei is a constant '0'
            // text column.
            strSql.Append("select	sd.BTypeID supper,"); //供应商
            strSql.Append(" isnull(sum(sd.CAccountsReceiveable),0) kuonei"); //金额
            strSql.Append(", '0' as qinnei");
            strSql.Append(" FROM SMLBook_sou.dbo.D_VBill sd ");
            strSql.Append(" left join  SMLBase_sou.dbo.BBType as dt2 ");
            strSql.Append(" on dt2.BTypeID = sd.BTypeID   ");
            strSql.Append(" LEFT JOIN SMLBase_sou.dbo.BSType AS ss ON ss.STypeID =  sd.STypeID ");
            strSql.Append(" WHERE (sd.BookID = '" + EscapeSqlText(BTypeID_) + "') ");
            strSql.Append(" AND sd.STypeID " + STypeID_ + " ");
            strSql.Append(" AND sd.CAccountsReceiveable <> 0 AND sd.VDate < '" + EscapeSqlText(starttime) + "' ");
            strSql.Append("GROUP BY  sd.BTypeID");

            DataTable dtyxdf = new DataTable();//余下贷方
            dtyxdf = SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dtyxdf);

            decimal qigao = 0; //期初结余
            decimal zongji = 0;
            // The first query already selects both columns, so these checks only add them when the
            // helper returned a table without them.
            if (!dt.Columns.Contains("SumKuoNeiYue"))
            {
                dt.Columns.Add("SumKuoNeiYue", typeof(decimal));
            }
            if (!dt.Columns.Contains("SumQiNeiYue"))
            {
                dt.Columns.Add("SumQiNeiYue", typeof(decimal));
            }
            if (dt2.Rows.Count > 0)
            {
                // An empty or NULL BeginBalance leaves zongji at 0 instead of failing in
                // decimal.Parse.
                if (dt2.Rows[0][0].ToString() != "")
                {
                    zongji = decimal.Parse(dt2.Rows[0][0].ToString());
                }
            }
            // Folds the pre-range supplier sums into the opening balance; each row subtracts
            // qinnei, which is always 0 here.
            foreach (DataRow z in dtyxdf.Rows)//合并余下贷方
            {
                zongji = zongji + decimal.Parse(z["kuonei"].ToString()) - decimal.Parse(z["qinnei"].ToString());
               
            }


            qigao = zongji; //期初


            // Running balance over the report rows in BTypeID order, written into SumQiNeiYue. For
            // example, an opening of 100 plus prior sums of 50 gives 150, and rows of 20 then -5
            // store 170 and 165. SumKuoNeiYue keeps its selected 0.
            foreach (DataRow z in dt.Rows)
            {
                zongji = zongji + decimal.Parse(z["kuonei"].ToString()) - decimal.Parse(z["qinnei"].ToString());
                z["SumQiNeiYue"] = zongji;
            }

            return dt;
        }

        public override DataTable GetXuyifang(string ename, string edate, string DbName)
        {
            DataTable dt = new DataTable();
            string strsql = "";
            string strId = "";
            string strId2 = "";
            // A blank ename leaves both filters empty, so the totals cover all makers and staff.
            if (ename.Trim() != "")
            {
                // Keeps receipts whose Maker is any employee whose LevelID starts with the named
                // employee's LevelID, so the named employee and everyone under them in the
                // structure are counted.
                strId = " AND r.Maker in (select ECode from  SMLHR_sou.dbo.EStructure where LevelID like (select LevelID + '%' from SMLHR_sou.dbo.EStructure where EName='" + EscapeSqlText(ename) + "'))";
                strId2 = " AND s.Estuff = (select Estuff from  SMLHR_sou.dbo.EStructure where EName='" + EscapeSqlText(ename) + "')";
            }

            // Returns one row: receipt money with Settle at or below '3' (a text comparison) made
            // in the same month as edate, and, in an unnamed second column, the StockServe
            // quantity for contracts signed that month. ISNULL turns an empty sum into 0.
            strsql = "SELECT isnull((select sum(r.Money)  FROM ganwei_sou.dbo.Receipt as r  WHERE r.Settle <='3' AND 0 = DATEDIFF(month, r.MakeTime, '" + EscapeSqlText(edate) + "')" + strId + "),0) as ReceipMoney," +
                "isnull((select sum(s.Number) from  SMLStock_sou.dbo.StockServe as s left join ganwei_sou.dbo.Contract as cont on s.ContractID = cont.ContractID where 0 = DATEDIFF(month, cont.SignTime, '" + EscapeSqlText(edate) + "')" + strId2 + "),0) ";

            return SQLDBManger.getDbHelper(DbName).sql_table(strsql.ToString(), dt);
        }

        public override DataTable GetWeifang(string ename, string edate, string DbName)
        {
            DataTable dt = new DataTable();
            string sqlWeifang = "";
            string strId = "";
            string strId2 = "";
            string strId3 = "";
            if (ename.Trim() != "")
            {
                strId = " AND hy.Maker = (select ECode from  SMLHR_sou.dbo.EStructure where EName='" + EscapeSqlText(ename) + "')";
                strId3 = " AND edit.Maker = (select ECode from SMLHR_sou.dbo.EStructure where EName='" + EscapeSqlText(ename) + "')";
                strId2 = " AND s.Estuff = (select Estuff from  SMLHR_sou.dbo.EStructure where EName='" + EscapeSqlText(ename) + "')";
            }
            var strFir = "";
            // Looks for any ServeEdit bill in the year and month of edate. Style 112 formats the
            // date as yyyymmdd, varchar(6) keeps yyyymm, and this is compared with Year*100+Month.
            strFir = "SELECT top 1 edit.BillID  FROM  SMLStock_sou.dbo.StockServe as s left join  SMLStock_sou.dbo.ServeEdit as edit  on s.BillID = edit.BillID  where edit.Year * 100 + edit.Month = CONVERT(int, CONVERT(varchar(6), CONVERT(datetime, '" + EscapeSqlText(edate) + "'), 112))" + strId3 + "";
            DataTable dt2 = new DataTable();
            dt2 = SQLDBManger.getDbHelper(DbName).sql_table(strFir.ToString(), dt2);
            if (dt2.Rows.Count > 0)
            {
                if (dt2.Rows[0][0].ToString() != "")
                {
                    // When such an edit exists, the result is the MakeDetail quantity for
                    // contracts signed in edate's month plus the StockServe quantity for that
                    // month's contracts whose bills are not among that month's ServeEdit bills.
                    sqlWeifang = "select (select isnull(sum(hy.Number),0) from  SMLHY_sou.dbo.MakeDetail as hy left join  ganwei_sou.dbo.Contract as con on hy.ContractID = con.ContractID where 1 = 1" + strId + " AND 0 = DATEDIFF(month, con.SignTime, CONVERT(datetime, '" + EscapeSqlText(edate) + "')))+ " +
                    "(select isnull(sum(s.Number),0) from  SMLStock_sou.dbo.StockServe as s left join ganwei_sou.dbo.Contract as cont on s.ContractID = cont.ContractID where 0 = DATEDIFF(month, cont.SignTime, CONVERT(datetime, '" + EscapeSqlText(edate) + "'))" + strId2 + " AND s.BillID not in (select edit.BillID from SMLStock_sou.dbo.ServeEdit as edit where edit.Year * 100 + edit.Month = CONVERT(int, CONVERT(varchar(6), CONVERT(datetime, '" + EscapeSqlText(edate) + "'), 112))))";
                }
                else
                {
                    // With an empty BillID, or with no matching edit row in the branch below, only
                    // the MakeDetail quantity is returned.
                    sqlWeifang = "select (select isnull(sum(hy.Number),0) from  SMLHY_sou.dbo.MakeDetail as hy left join  ganwei_sou.dbo.Contract as con on hy.ContractID = con.ContractID where 1 = 1" + strId + " AND 0 = DATEDIFF(month, con.SignTime, CONVERT(datetime, '" + EscapeSqlText(edate) + "')))";
                }
            }
            else
            {
                sqlWeifang = "select (select isnull(sum(hy.Number),0) from  SMLHY_sou.dbo.MakeDetail as hy left join  ganwei_sou.dbo.Contract as con on hy.ContractID = con.ContractID where 1 = 1" + strId + " AND 0 = DATEDIFF(month, con.SignTime, CONVERT(datetime, '" + EscapeSqlText(edate) + "')))";
            }

            return SQLDBManger.getDbHelper(DbName).sql_table(sqlWeifang.ToString(), dt);
        }

        /// <summary>
        /// Doubles each single quote so a value stays inside its quoted SQL literal; for example,
        /// a'b becomes a''b. A null value yields null, so the concatenation adds nothing between
        /// the quotes.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
