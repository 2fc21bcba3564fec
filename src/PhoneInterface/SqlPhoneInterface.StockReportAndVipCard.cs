/*
 * Builds SQL Server query text by concatenating filter fragments, runs it through the helper that
 * SQLDBManger.getDbHelper returns for DbName, and hands back the results as DataTables or a
 * string. The stock total report is the most involved method. It first loads permission flags into
 * instance fields, then runs three aggregate queries over pos_View_StockWithPrice and copies their
 * single-row results into one table. The member-card and per-warehouse queries each build one
 * statement. Text inserted between quotes either passes through ToSqlLiteral and ToSqlLiteralList
 * or has its single quotes doubled inline.
 */
using System;


using System.Linq;

using System.Text;

using System.Data;



using DBUtility.DBManager;



namespace DBUtility.PhoneInterface

{
    public partial class SqlPhoneInterface : BasePhoneInterface

    {

        #region 欠发其他仓库库存

        /// <summary>

        /// 获取其他仓库库存

        /// </summary>

        /// <param name="DbName"></param>

        /// <param name="stypeid"></param>

        /// <param name="KTypeID_"></param>

        /// <param name="Loginid"></param>

        /// <returns></returns>

        public override System.Data.DataTable GetStockARTotalReport(string DbName, string stypeid, string KTypeID_, string Loginid)

        {

            // The PNum, BNum, KNum and ANum flags passed by ref are read by every permission
            // branch below, so this call must come first; they stay on the instance and keep the
            // values from the most recent call.
            getUserPower(DbName, Loginid, ref this.PNum, ref this.BNum, ref this.KNum, ref this.ANum, ref this.SNum, ref this.ENum);



            DataTable SqlDataSet = new DataTable();

            StringBuilder StrSql = new StringBuilder();



            //要查询的仓库权限以及要查询的仓库

            string strKTypeID_ = "";

            // QXkt is rebuilt before each of the three queries, each time with a different
            // permission rule: warehouses for the first two queries and stores for the third.
            string QXkt = "";

            //可以查看的仓库

            if (Loginid == "admin")//超级员工

            {

                QXkt = " and KTypeID in(select ID from pos_K_Type)";

            }

            else

            {

                // KNum "1" allows every warehouse in pos_K_Type. Otherwise PNum "1" limits to the
                // login's rows in sys_UserPower, and anything else also requires a matching row
                // with type = 0.
                if (this.KNum == "1")

                {

                    //可以查看所有仓库

                    QXkt = " and KTypeID in(select ID from pos_K_Type)";

                }

                else if (this.PNum == "1")

                {

                    //查询用户自身的

                    QXkt = " and KTypeID in(select KTypeID from sys_UserPower where userid=" + ToSqlLiteral(Loginid) + ") ";

                }

                else

                {

                    QXkt = " and KTypeID in(select KTypeID from sys_UserPower where userid=" + ToSqlLiteral(Loginid) + ") and KTypeID in(select KTypeID from sys_UserPower where type = 0 and userid=" + ToSqlLiteral(Loginid) + ") ";

                }

            }



            //从查询条件来判断



            if ((KTypeID_.ToString()) != "")

            {

                // Each comma-separated ID is trimmed and quoted, e.g. "01, 02" gives " and KTypeID
                // in ('01','02')".
                strKTypeID_ = " and KTypeID in (" + ToSqlLiteralList(KTypeID_) + ")";

            }



            // isnull turns an empty match into 0, so this query still returns a row with StockQty
            // 0 when no stock qualifies.
            StrSql.Append(string.Format(@"select cast(isnull(sum(StockQty),0) as float) StockQty from pos_View_StockWithPrice where BillTypeID <>14502 {0} {1}", QXkt, strKTypeID_));



            SqlDataSet = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(StrSql.ToString()).Tables[0];



            //新增列

            if (!SqlDataSet.Columns.Contains("StockQty"))

            {

                DataColumn temp = SqlDataSet.Columns.Add("StockQty", Type.GetType("System.String"));

            }



            StrSql = new StringBuilder();

            // The second quantity filter uses ANum instead of KNum. With ANum "1" it allows any
            // warehouse listed in sys_UserPower for any user; otherwise it allows only the login's
            // warehouses.
            if (Loginid == "admin")//超级员工

            {

                QXkt = " and KTypeID in(select ID from pos_K_Type) ";

            }

            else if (this.ANum == "1")

            {

                QXkt = " and KTypeID in(select KTypeID from sys_UserPower) ";

            }

            else

            {

                QXkt = " and KTypeID in(select KTypeID from sys_UserPower where userid=" + ToSqlLiteral(Loginid) + ") ";

            }



            StrSql.Append(string.Format(@"select isnull(SUM(StockQty),0) StockQty from pos_View_StockWithPrice where BillTypeID <>14502 {0} {1} ", QXkt, strKTypeID_));



            DataTable dtQty = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(StrSql.ToString()).Tables[0];



            if (dtQty.Rows.Count > 0)

            {

                foreach (DataRow datarow in SqlDataSet.Rows)

                {

                    // Every row of SqlDataSet is overwritten with this second total, which takes
                    // the same warehouse filter. An aggregate without GROUP BY always returns
                    // exactly one row.
                    datarow["StockQty"] = dtQty.Rows[0]["StockQty"].ToString();

                }

            }



            // The price columns are added as string columns because the first query only returns
            // StockQty.
            if (!SqlDataSet.Columns.Contains("CKPricesTotal")) // 金额(成本)



            {



                DataColumn temp = SqlDataSet.Columns.Add("CKPricesTotal", Type.GetType("System.String"));



            }



            if (!SqlDataSet.Columns.Contains("LSPricesTotal"))//零售金额(成本)



            {



                DataColumn temp = SqlDataSet.Columns.Add("LSPricesTotal", Type.GetType("System.String"));



            }



            DataTable dtPrice = new DataTable();

            StringBuilder strprice = new StringBuilder();



            // This third filter restricts by store (STypeID) under the BNum flag and carries no
            // warehouse condition, so the amounts cover all stock the store filter admits.
            if (Loginid == "admin")//超级员工

            {

                QXkt = " and STypeID in(select ID from sys_Stype) ";

            }

            else if (this.BNum == "1")

            {

                QXkt = " and STypeID in(select STypeID from sys_UserPower) ";

            }

            else

            {

                QXkt = " and STypeID in(select STypeID from sys_UserPower where userid=" + ToSqlLiteral(Loginid) + ") ";

            }



            // Each amount is a row-by-row product summed, e.g. rows of 3 at cost 10 and 2 at cost
            // 5 give CKPricesTotal 40.
            strprice.Append(string.Format(@"select isnull(SUM(StockQty*CKPrices),0) CKPricesTotal,isnull(SUM(StockQty*LSPrices),0) LSPricesTotal from pos_View_StockWithPrice where BillTypeID <>14502 {0} ", QXkt));



            dtPrice = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(strprice.ToString()).Tables[0];



            if (dtPrice.Rows.Count > 0)



            {



                foreach (DataRow datarow in SqlDataSet.Rows)



                {



                    // Both amounts come from the single aggregate row and are stored in their
                    // string form.
                    datarow["CKPricesTotal"] = dtPrice.Rows[0]["CKPricesTotal"].ToString();



                    datarow["LSPricesTotal"] = dtPrice.Rows[0]["LSPricesTotal"].ToString();



                }



            }



            // The returned table has the row from the first query, carrying StockQty,
            // CKPricesTotal and LSPricesTotal from the later queries.
            return SqlDataSet;

        }

        #endregion

        public override string GetTimes(string DbName)
        {
            // Reads BirthdayDays from ch_Set; an empty result falls back to "7".
            string result = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sqltoname("select BirthdayDays from ch_Set", 0);
            if (result.Length == 0)

            {

                return "7";

            }

            return result;
        }

        #region 会员查询

        /// <summary>

        /// 会员查询

        /// </summary>

        /// <param name="DbName"></param>

        /// <param name="VipCardCode"></param>

        /// <param name="VipCardName"></param>

        /// <param name="VipCardPhone"></param>

        /// <param name="BeginDate"></param>

        /// <param name="EndDate"></param>

        /// <param name="STypeID_"></param>

        /// <param name="CardType"></param>

        /// <param name="CardZT"></param>

        /// <returns></returns>

        public override System.Data.DataTable GetVipCard(string DbName, string VipCardCode, string VipCardName, string VipCardPhone, string BeginDate, string EndDate, string STypeID_, string CardType, string CardZT)
        {
            DataTable SqlDataSet = new DataTable();

            StringBuilder StrSql = new StringBuilder();

            string strCardCode = string.Empty;

            // Each non-blank filter adds a LIKE condition with quotes doubled. Trim only decides
            // whether the filter applies, so the pattern keeps any surrounding spaces, e.g. " 12"
            // searches for " 12".
            if (VipCardCode.Trim().Length > 0)

            {

                strCardCode = strCardCode + " and (PreNumber like '%" + VipCardCode.Replace("'", "''") + "%' or Number like '%" + VipCardCode.Replace("'", "''") + "%')";

            }

            if (VipCardName.Trim().Length > 0)

            {

                strCardCode = strCardCode + " and Name like '%" + VipCardName.Replace("'", "''") + "%'";

            }

            if (VipCardPhone.Trim().Length > 0)

            {

                strCardCode = strCardCode + " and Phone like '%" + VipCardPhone.Replace("'", "''") + "%'";

            }



            // Returns one row per card. Sex maps 1 and 0 to text. xiaofei sums receivables only
            // from stores with CycleFrequency = 1 and GetDataTables = 1. SaleMoney is credit +
            // cash + (pre − charge) − pre, e.g. 10 + 20 + (50 − 30) − 50 = 0. The inner isnull
            // makes the bracket 0 when either part is null.
            StrSql.Append(@" select m1.number,m1.phone,m1.[Name],case m1.sex when 1 then '男' when 0 then '女' else '' end as Sex
            ,isnull(m1.birthday,'') as birthday,m1.KaHao as cardnum,isnull(m3.TypeName,'-') as CardType
            ,m4.SubTotalMoney as xiaofei,isnull(isnull(m5.CreditAmount,0)+isnull(m5.CashAmount,0)+isnull(m5.PreAmount-m5.ChargeAmount,0)-isnull(m5.PreAmount,0),0) as SaleMoney
            ,m1.ID as VipTypeID from IC_Card m1 
            left join IC_Card_Type m3 on m3.id = m1.typeid
			left join (
            select IC_Card.id,sum(SubTotal_Receivables) as SubTotalMoney from PS_Sale_Cash_Detail 
            inner join PS_Sale_Cash on PS_Sale_Cash.id = PS_Sale_Cash_Detail.billid
            inner join IC_Card on IC_Card.Number = PS_Sale_Cash.VipCode
            inner join Pos_P_Type on Pos_P_Type.ID = PS_Sale_Cash_Detail.PTypeID
            left join Pos_P_Brand on Pos_P_Brand.id = Pos_P_Type.BrandID
            where exists(select 1 from sys_Stype where sys_Stype.id = PS_Sale_Cash.STypeID and sys_Stype.CycleFrequency = 1 and GetDataTables = 1)
            group by IC_Card.id
			) as m4 on m4.id = m1.id
            left join (select m5.Number, m5.CreditAmount,m5.CashAmount,m5.PreAmount,m6.ChargeAmount from(
            select IC_Card.Number,sum(CheckoutCash) as CashAmount,sum(CheckoutPre) as PreAmount,sum(CheckoutCredit) as CreditAmount
            from PS_Sale_Cash_CheckOut a
            inner join IC_Card on IC_Card.Number = a.VipCode
            where exists(select 1 from sys_Stype where sys_Stype.id = a.STypeID and sys_Stype.CycleFrequency = 1 and GetDataTables = 1)
            group by IC_Card.Number) as m5
            left join (select IC_Card.Number,sum(Amount) ChargeAmount from IC_CardCharge 
            inner join IC_Card on IC_Card.ID = IC_CardCharge.CardID
            group by IC_Card.Number) as m6 on m6.Number = m5.Number) m5 on (m5.Number = m1.number)");

            // Only cards with Flag = 1 are listed, narrowed by the optional LIKE conditions built
            // above.
            StrSql.Append(" where  Flag=1 " + strCardCode + " ");



            // The query text and the empty table created at the start are handed to sql_table, and
            // its return value is passed straight back.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(StrSql.ToString(), SqlDataSet) ;
        }

        #endregion

        /// <summary>
        /// 新增库存状态查询（分仓统计）
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="SortID">类别</param>
        /// <param name="STypeID_">配送点</param>
        /// <param name="KTypeID_">仓库</param>
        /// <param name="PTypeID_">商品</param>
        /// <param name="KNum">库存状态</param>
        /// <param name="PNum">库存类别</param>
        /// <param name="LoginID">用户ID</param>
        /// <returns></returns>
        public override DataTable GetXNStockAreaReport(string DbName, string SortID, string STypeID_, string KTypeID_, string PTypeID_, string KNum, string PNum, string LoginID)
        {
            StringBuilder StrSql = new StringBuilder();
            // Gives per-warehouse stock for one product: quantity, cost total from the price
            // system with status 0, and retail total from the one with status 1. qjprice is
            // sec.Price / 100 rounded to two places (e.g. 1250 gives 12.5), and dxts is LxNHSL.
            // Grouping also by sec.Price and sec.LxNHSL can yield several rows for one warehouse.
            // The inner join drops warehouses with no matching stock.
            StrSql.Append(@" select t1.FullNumber KTypeFullNumber, t1.fullname as KTypeFullName, t2.* from Pos_K_Type t1
                        inner join(
                                    select	
                                           Pos_View_StockWithPrice.KTypeID KTypeID_,
                                           isnull(sum(StockQty),0) StockQty,
                                           isnull(sum(StockQty * ck.Prices),0) CkTotal,
                                           isnull(sum(StockQty * ls.Prices),0) LsTotal,
                                           isnull(convert(float,convert(decimal(18,2),sec.Price/100.0)),0) qjprice,
                                           isnull(convert(float,convert(decimal(18,2),sec.LxNHSL)),0) dxts
                                           from Pos_View_StockWithPrice
                                           left join
                                             (select ptypeid,pprice as Prices from dbo.ch_PriceSystem_Detail where pricesysid =(select ID from ch_PriceSystem_Master where status=0) and  ptypeID in (select id from dbo.Pos_P_Type)) ck
                                            on ck.PTypeID = Pos_View_StockWithPrice.PTypeID
                                           left join
                                             (select ptypeid,pprice as Prices from dbo.ch_PriceSystem_Detail where pricesysid = (select ID from ch_PriceSystem_Master where status=1) and  ptypeID in (select id from dbo.Pos_P_Type)) ls
                                            on ls.PTypeID = Pos_View_StockWithPrice.PTypeID
                                           left join pos_S_Divide sec on sec.STypeID = Pos_View_StockWithPrice.STypeID and sec.PTypeID =  Pos_View_StockWithPrice.PTypeID 
                                           where Pos_View_StockWithPrice.PTypeID = '" + (PTypeID_ ?? "").Replace("'", "''") + @"' and Pos_View_StockWithPrice.KTypeID in(" + ToSqlLiteralList(KTypeID_) + @")
                                            and BillTypeID <>14502 
                                           group by Pos_View_StockWithPrice.KTypeID,sec.Price,sec.LxNHSL
                                ) t2
                        on t1.ID = t2.KTypeID_ ");
            System.Data.DataTable temp = new System.Data.DataTable();

            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(StrSql.ToString(), temp);
        }

        /// <summary>
        /// Wraps the value in single quotes and doubles any inside quotes, so "a'b" becomes 'a''b'
        /// and null becomes ''.
        /// </summary>
        private static string ToSqlLiteral(string value)
        {
            return "'" + (value ?? "").Replace("'", "''") + "'";
        }

        private static string ToSqlLiteralList(string values)
        {
            // Splits on commas, trims each part and quotes it, so "a, b" gives 'a','b'; an empty
            // or null input yields '' as a single item.
            return string.Join(",", (values ?? "").Split(',').Select(v => ToSqlLiteral(v.Trim())).ToArray());
        }
    }

}
