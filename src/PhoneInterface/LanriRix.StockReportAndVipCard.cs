/*
 * Serves phone-interface queries for bills, stock, server date and VIP cards. GetSplit and
 * IsAndits check a bill through the SBill stored procedure, GetXNStockReport runs Stock.ArSum, and
 * GetStockARTotalReport and the VIP lookups build SQL text with caller values passed through
 * SqlText. Each query runs through SQLDBManger.getDbHelper(DbName), so the caller picks the target
 * database on every call. GetStockARTotalReport needs getUserPower to fill the shared PNum, BNum,
 * KNum and ANum fields before it builds its permission filters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using DBUtility;
using System.Data.SqlClient;
using System.Web;
using DBUtility.DBManager;

namespace DBUtility.PhoneInterface
{
    public partial class LanriRix : BasePhoneInterface
    {//取拆分单列表
        public override DataTable GetSplit(string DbName, string STYPEID_, string OperatorId, string BillNumberId, string BillIndexType, string jj)
        {
            // GetBillTypeid maps the bill-type name for this edition; a blank answer falls back to
            // the raw BillIndexType.
            string IndexType = Billtype.GetBillTypeid(BillIndexType, EditionName);
            if (IndexType.Trim() == "")
            {
                IndexType = BillIndexType;
            }
            DataTable dt = new DataTable();
            IDataParameter[] parameters = {
                new SqlParameter("@BillType", "Split"),
                new SqlParameter("@BillNo", BillNumberId),
                new SqlParameter("@UserID", OperatorId),
                new SqlParameter("@Status", "0"),
                new SqlParameter("@CanWrite", "1"),
                new SqlParameter("@filter", BillNumberId),

            };
            dt = SQLDBManger.getDbHelper(DbName).RunProcedure("SBill", parameters, dt);
            if (dt.Rows.Count > 0)
            {
                // Example: a first row whose 来源单据 is "出错" is returned with all its rows, while one
                // reading a bill number is replaced by an empty DataTable.
                if (!string.Equals(dt.Rows[0]["来源单据"].ToString(), "出错"))
                {
                    dt = new DataTable();
                }
            }
            return dt;
        }

        /// <summary>
        /// 门户明细库存接口
        /// </summary>
        /// <param name="STypeID_"></param>
        /// <param name="DBName"></param>
        /// <param name="KTypeID_"></param>
        /// <param name="Loginid"></param>
        /// <returns></returns>
        public override DataTable GetStockARTotalReport(string DbName, string stypeid, string KTypeID_, string Loginid)
        {
            // getUserPower writes the permission flags by ref, and the three filter blocks below
            // read them, so this call must come first.
            getUserPower(DbName, Loginid, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            DataTable dtAll = new DataTable();
            StringBuilder sb = new StringBuilder();
            string where = "";
            string switch_usergys = "";
            string switch_userkctype = "";
            // The admin login and users with KNum "1" see all stock. PNum "1" limits rows to
            // suppliers linked in UserGys. Anyone else sees rows whose supplier or stock type is
            // linked to them.
            if (string.Equals(Loginid, SETTING_UserAdminID))
            {
                switch_usergys = " 1=1 ";
            }
            else
            {
                if (string.Equals(KNum, "1"))
                {
                    switch_usergys = " 1=1 ";
                }
                else if (string.Equals(PNum, "1"))
                {
                    switch_usergys = " A.GysID in (select GysID from UserGys where UserID='" + SqlText(Loginid) + "') ";
                }
                else
                {
                    switch_usergys = " A.GysID in (select GysID from UserGys where UserID='" + SqlText(Loginid) + "') or A.KTypeID in (select KTypeID from UserKcType where UserID='" + SqlText(Loginid) + "') ";
                }
            }
            // A non-empty stock type narrows every total to that single type.
            if (!string.IsNullOrEmpty(KTypeID_.ToString()))
            {
                where = " and A.ktypeid='" + SqlText(KTypeID_) + "'";
            }
            // Yields one aggregate row: hjkcje sums quantity times cost, hjkcsl sums quantity,
            // lowqty sums n_lowqty, and nulls count as zero. For example, KCSL 5 with hjcb 2 adds
            // 10 to hjkcje. The parentheses keep an OR in the permission filter from swallowing
            // the stock-type AND.
            sb.Append("select sum(isnull(A.KCSL,0) * isnull(A.hjcb,0)) hjkcje,sum(isnull(A.KCSL,0)) hjkcsl,sum(isnull(u.n_lowqty,0)) lowqty from vkc A inner join U_VIEW_PTYPE u on A.ptypeid=u.ptypeid where (" + switch_usergys + ")" + where);
            dtAll = SQLDBManger.getDbHelper(DbName).Query(sb.ToString()).Tables[0];
            // The extra columns are typed string because they receive the ToString() text of later
            // totals.
            if (!dtAll.Columns.Contains("jcje"))
                dtAll.Columns.Add("jcje", typeof(string));
            sb = new StringBuilder();
            where = "";
            switch_usergys = "";
            // This filter depends on ANum and stock types only. It starts with "and" because it
            // follows the SL>0 condition.
            if (string.Equals(Loginid, SETTING_UserAdminID))
                switch_usergys = " and 1=1 ";
            else
            {
                if (string.Equals(ANum, "1"))
                    switch_usergys = " and 1=1 ";
                else
                {
                    switch_usergys = " and a.ktypeid in (select KTypeID from UserKcType where UserID='" + SqlText(Loginid) + "') ";
                }
            }

            // jcje sums quantity times jjcb cost over rows with positive quantity only.
            sb.Append("select sum(isnull(sl,0) * isnull(jjcb,0)) jcje "
                           + " from View_KCArSum a where  SL>0 " + switch_usergys + " ");

            DataTable dtzzz = SQLDBManger.getDbHelper(DbName).Query(sb.ToString()).Tables[0];
            // Copies the single total into every dtAll row; the aggregate query gives one row.
            if (dtzzz.Rows.Count > 0)
            {
                foreach (DataRow dr in dtAll.Rows)
                {
                    dr["jcje"] = dtzzz.Rows[0][0].ToString();
                }
            }
            if (!dtAll.Columns.Contains("xslsjehz"))
                dtAll.Columns.Add("xslsjehz", typeof(string));
            if (!dtAll.Columns.Contains("xsslhz"))
                dtAll.Columns.Add("xsslhz", typeof(string));
            sb = new StringBuilder();
            where = "";
            switch_usergys = "";
            // The sales filter depends on BNum instead.
            if (string.Equals(Loginid, SETTING_UserAdminID))
                switch_usergys = " and 1=1 ";
            else
            {
                if (string.Equals(BNum, "1"))
                    switch_usergys = " and 1=1 ";
                else
                {
                    switch_usergys = " and ktypeid in (select KTypeID from UserKcType where UserID='" + SqlText(Loginid) + "') ";
                }
            }
            // The date range runs from the first of the current month to today at 23:59:59.
            // CONVERT(varchar(7), …, 120) gives yyyy-MM and '-01' is appended, while DATEADD with
            // 0 months leaves the date unchanged. On any day in March, the range covers March 1
            // through the end of that day.
            sb.Append(" select "
                   + " sum(isnull(BillAmount, 0)) xslsjehz,"
                   + " sum(isnull(BillQty, 0)) xsslhz "
                   + " from VIEW_XSMXSHOW e where " +
                   "e.SendDate<=convert(varchar(10),Getdate(),120)+' 23:59:59' and e.SendDate>=convert(varchar(10),CONVERT(varchar(7), DATEADD(month, 0, getdate()), 120) + '-01')  " + switch_usergys + " ");

            dtzzz = SQLDBManger.getDbHelper(DbName).Query(sb.ToString()).Tables[0];
            if (dtzzz.Rows.Count > 0)
            {
                foreach (DataRow dr in dtAll.Rows)
                {
                    // Column 0 of the sales query is the amount total and column 1 the quantity
                    // total.
                    dr["xslsjehz"] = dtzzz.Rows[0][0].ToString();
                    dr["xsslhz"] = dtzzz.Rows[0][1].ToString();
                }
            }
            return dtAll;
        }
        /// <summary>
        /// 获取EAS服务器时间
        /// </summary>
        /// <param name="DbName"></param>
        /// <returns></returns>
        public override string GetTimes(string DbName)
        {
            // Style 120 cut to ten characters yields yyyy-MM-dd. An empty answer returns the
            // literal text "当前时间" instead of a date.
            string GetTimes = SQLDBManger.getDbHelper(DbName).sqltoname(@"select convert(varchar(10),getDate(),120)", 0);
            if (GetTimes.Length == 0)
            {
                return "当前时间";
            }
            return GetTimes;
        }
        /// <summary>
        /// 通过VIP卡密码获取VIP卡基本信息
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="VipCardCode"></param>
        /// <returns></returns>
        public override DataTable GetVipCard(string DbName, string VipCardCode, string VipCardName, string VipCardPhone, string BeginDate, string EndDate, string STypeID_, string CardType, string CardZT)
        {
            DataTable dt = new DataTable();
            StringBuilder sb = new StringBuilder();
            string where = string.Empty;
            // The card-code box matches either a substring of the card code or an exact phone
            // number.
            if (VipCardCode.Trim().Length != 0)
                where = @" and (vipcardcode like '%' + '" + SqlText(VipCardCode) + @"' + '%'  or phone='" + SqlText(VipCardCode) + "') ";
            if (VipCardPhone.Trim().Length != 0)
                where += " and phone like '%" + SqlText(VipCardPhone) + "%'";
            // The name must equal fullName exactly; no partial match.
            if (VipCardName.Trim().Length != 0)
                where += " and fullName='" + SqlText(VipCardName) + "'";
            if (VipCardPhone.Trim().Length != 0)
                where += " and Phone like '%" + SqlText(VipCardPhone) + "%'";
            // zgd, zbj and hbfy are constant zeros. The inner join drops cards whose CardtypeId
            // matches no card type.
            sb.Append("select vipcardcode VipCardCode,vipcardgroup 会员卡组编码,qty 电子卡总数,salebalance 总累计消费额,");
            sb.Append("zgd=0,zbj=0,hbfy=0,salepoint 总累计消费积分,");
            sb.Append("T_vip_vipcardtype.FullName VipCardName from t_vip_vipcard ");
            sb.Append("inner join T_VIP_VipCardType ");
            sb.Append("on t_vip_vipcard.CardtypeId=T_VIP_VipCardType.Id ");
            // "where 1=1" lets each optional filter begin with "and" whether or not any came
            // before it.
            sb.Append("where 1=1 ");
            sb.Append(" " + where + " ");
            return SQLDBManger.getDbHelper(DbName).Query(sb.ToString()).Tables[0];
        }
        /// <summary>
        /// vip消费记录
        /// </summary>
        /// <param name="VipCardCode"></param>
        /// <param name="LoginId"></param>
        /// <returns></returns>
        public override DataTable GetVipCardConsumption(string DbName, string VipCardCode, string LoginId, string StratDate, string EndDate, string CardType, string VipCardName, string VipCardPhone)
        {
            DataTable dt = new DataTable();
            string MyParameter = "";
            string where = string.Empty;
            string whererow = "";
            // An empty card code leaves the card filter off and returns every card's records.
            if (!string.IsNullOrEmpty(VipCardCode))
            {
                whererow = whererow + " and a.VipCardCode = '" + SqlText(VipCardCode) + "'";
            }
            // The date filter applies only when both ends are given. BETWEEN includes both ends,
            // so an end date without a time stops at midnight of that day.
            if (!string.IsNullOrEmpty(StratDate) && !string.IsNullOrEmpty(EndDate))
            {
                whererow = whererow + " and a.SendDate between '" + SqlText(StratDate.ToString()) + "' and '" + SqlText(EndDate.ToString()) + "'";
            }

            // Each consumption row is marked 已处理 in shouji when a receipt row in VIP_XFJL_SKD
            // shares its card and bill number, and in ChuLi when a sales row in VIP_XFJL_XSD does;
            // otherwise it shows 未处理. Several matching rows in either table repeat the consumption
            // row.
            MyParameter = @"select a.vipcardcode VipCardCode,UserName ,a.SendDate,BillAmount,(case when b.arpId is not null then '已处理' else '未处理' end) shouji,(case when c.payid is not null then '已处理' else '未处理' end) ChuLi from VIP_XFJL a left outer join VIP_XFJL_SKD b on a.vipcardcode=b.VipCardCode and a.BillNumber= b.BillSkdNumber 
left outer join VIP_XFJL_XSD c on a.vipcardcode=c.VipCardCode and a.BillNumber= c.BillNumber where '1'='1' " + whererow + @" and '1'='1' " + whererow;
            return SQLDBManger.getDbHelper(DbName).Query(MyParameter.ToString()).Tables[0];
        }
        /// <summary>
        /// 获取VIP充值记录
        /// </summary>
        /// <param name="VipCardCode"></param>
        /// <param name="LoginId"></param>
        /// <returns></returns>
        public override DataTable GetVipCardRecharge(string DbName, string VipCardCode, string LoginId, string StratDate, string EndDate)
        {
            DataTable dt = new DataTable();
            string MyParameter = "";
            string where = string.Empty;
            string whererow = "";
            if (!string.IsNullOrEmpty(VipCardCode))
            {
                whererow = whererow + " and VipCardCode = '" + SqlText(VipCardCode) + "'";
            }
            // Same rule as the consumption query: both dates are needed, and the range is
            // inclusive.
            if (!string.IsNullOrEmpty(StratDate) && !string.IsNullOrEmpty(EndDate))
            {
                whererow = whererow + " and SendDate between '" + SqlText(StratDate.ToString()) + "' and '" + SqlText(EndDate.ToString()) + "'";
            }
            // Only rows with BillSKDClassID '100117' and Qtfy 0 count as recharges. A missing
            // MarketName is shown as 自营.
            MyParameter = @"select VipCardCode = VipCardCode,ChangeAmount as Amount,IsNull(MarketName,'自营') as DickerName,Userid as UserName,BillNumber as BillCode,SendDate
       ,TXBankMoney,HCBankMoney,TXBankCode,HCBankCode
 from VIP_XFJL_SKD where BillSKDClassID = '100117' and Qtfy = 0 " + whererow;
            return SQLDBManger.getDbHelper(DbName).Query(MyParameter.ToString()).Tables[0];
        }
        /// <summary>
        /// 查询库存报表(V5.1.6认订单占用没有扣除)
        /// </summary>
        /// <param name="SortID"></param>
        /// <param name="STypeID_"></param>
        /// <param name="KTypeID_"></param>
        /// <param name="PTypeID_"></param>
        /// <param name="j"></param>
        /// <param name="UserId"></param>
        /// <param name="PNum"></param>
        /// <param name="KNum"></param>
        /// <returns></returns>
        public override DataTable GetXNStockReport(string DbName, string SortID, string STypeID_, string KTypeID_, string PTypeID_, int j, string UserId, string PNum, string KNum)
        {
            string ObjectTypeID = "";
            // SortID values 2 to 5 each pick a fixed ObjectTypeID passed as @wheres. Any other
            // value, including an empty one, passes the text "1=1".
            if (SortID.ToString().Trim() == "2")
            {
                ObjectTypeID = "1320933";
            }
            else if (SortID.ToString().Trim() == "3")
            {
                ObjectTypeID = "1321018";
            }
            else if (SortID.ToString().Trim() == "4")
            {
                ObjectTypeID = "1321103";
            }
            else if (SortID.ToString().Trim() == "5")
            {
                ObjectTypeID = "1321194";
            }
            else
            {
                ObjectTypeID = "1=1";
            }
            Dictionary<string, Object> ps = new Dictionary<string, Object>();
            // @sTypeId is fixed at "11105" whatever STypeID_ holds. PTypeID_ fills both @PTypeId
            // and @PName.
            ps["@sTypeId"] = "11105";
            ps["@KTypeId"] = KTypeID_;
            ps["@PTypeId"] = PTypeID_;
            ps["@PName"] = PTypeID_;
            ps["@sKeyId"] = UserId;
            ps["@wheres"] = ObjectTypeID;
            DataTable DT = new DataTable();
            // sql_table_erp runs "Stock.ArSum" with the dictionary entries as its parameters and
            // fills DT.
            return SQLDBManger.getDbHelper(DbName).sql_table_erp("Stock.ArSum", DT, ps);
        }
        /// <summary>
        /// 检查是否复核
        /// </summary>
        /// <param name="STypeID_"></param>
        /// <param name="OperatorId"></param>
        /// <param name="BillNumberId"></param>
        /// <param name="BillIndexType"></param>
        /// <returns></returns>
        public override DataTable IsAndits(string DbName, string STypeID_, string OperatorId, string BillNumberId, string BillIndexType)
        {
            // Matches GetSplit step for step, with the same "Split" SBill call and the same "出错"
            // test on 来源单据.
            string IndexType = Billtype.GetBillTypeid(BillIndexType, EditionName);
            if (IndexType.Trim() == "")
            {
                IndexType = BillIndexType;
            }
            DataTable dt = new DataTable();
            IDataParameter[] parameters = {
                new SqlParameter("@BillType", "Split"),
                new SqlParameter("@BillNo", BillNumberId),
                new SqlParameter("@UserID", OperatorId),
                new SqlParameter("@Status", "0"),
                new SqlParameter("@CanWrite", "1"),
                new SqlParameter("@filter", BillNumberId),

            };
            dt = SQLDBManger.getDbHelper(DbName).RunProcedure("SBill", parameters, dt);
            if (dt.Rows.Count > 0)
            {
                if (!string.Equals(dt.Rows[0]["来源单据"].ToString(), "出错"))
                {
                    dt = new DataTable();
                }
            }
            return dt;
        }

        /// <summary>
        /// Doubles every single quote so a value can sit inside a quoted SQL literal; for example,
        /// a'b becomes a''b. Null stays null, which string concatenation turns into empty text.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 管理员的用户ID: the login that sees every supplier and stock type (LanriRix.CostReportAndBtype.cs checks the
        /// same login as "admin").
        /// </summary>
        private const string SETTING_UserAdminID = "admin";
    }
}
