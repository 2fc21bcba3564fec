/*
 * Builds read-only SQL reports over member cards, their balance changes, consumption, recharge
 * logs and photo records, and returns each result as a DataTable. Each public method turns its
 * non-empty filter arguments into " and ..." fragments that are appended after "where 1=1". User
 * text passes through EscapeSqlText before it is concatenated. The finished statement goes to the
 * helper returned by SQLDBManger.getDbHelper(DbName), so DbName selects the database. The methods
 * share no state, and each call starts from a new DataTable and a new SQL string.
 */
using System;
using System.Text;
using System.Data;
using System.Linq;
using DBUtility.DBManager;
using Model;
namespace DBUtility.PhoneInterface
{
    /// <summary>
    /// V3.0通用接口
    /// </summary>
    internal partial class ReportPhoneInterface : BasePhoneInterface
    {
        /// <summary>
        /// Each filter is trimmed only to test for emptiness; the untrimmed value is what goes into
        /// the SQL, and a null argument throws on Trim. Code, name and phone match as substrings
        /// ('%x%'), while the other filters match exactly. Either birthday bound may be given
        /// alone, and both bounds are inclusive.
        /// </summary>
        public override DataTable GetVipCard(string DbName, string VipCardCode, string VipCardName, string VipCardPhone, string BeginDate, string EndDate, string STypeID_, string CardType, string CardZT)
        {
            DataTable table = new DataTable();
            StringBuilder strSql = new StringBuilder();
            string strWhere = string.Empty;
            if (VipCardCode.Trim().Length != 0)
            {
                strWhere = strWhere + " and A.VipCardCode like '%" + EscapeSqlText(VipCardCode) + "%' ";
            }
            if (VipCardName.Trim().Length != 0)
            {
                strWhere = strWhere + " and A.SName like '%" + EscapeSqlText(VipCardName) + "%' ";
            }
            if (VipCardPhone.Trim().Length != 0)
            {
                strWhere = strWhere + " and A.STel like '%" + EscapeSqlText(VipCardPhone) + "%' ";
            }
            if (BeginDate.Trim().Length != 0)
            {
                strWhere = strWhere + " and A.BirthDay  >='" + EscapeSqlText(BeginDate) + "' ";
            }

            if (EndDate.Trim().Length != 0)
            {
                strWhere = strWhere + " and A.BirthDay  <='" + EscapeSqlText(EndDate) + "' ";
            }

            if (CardZT.Trim().Length != 0)
            {
                strWhere = strWhere + " and A.IsDisable = '" + EscapeSqlText(CardZT) + "' ";
            }

            if (CardType.Trim().Length != 0)
            {
                strWhere = strWhere + " and A.CTypeID = '" + EscapeSqlText(CardType) + "' ";
            }

            if (STypeID_.Trim().Length != 0)
            {
                strWhere = strWhere + " and A.STypeID_ = '" + EscapeSqlText(STypeID_) + "' ";
            }


            strSql.Append("select A.CUseScore,A.CUseValue,A.Zero_ as DisCount,A.sTypeID_,A.CTypeID_,A.SID,A.SName,A.VipCardCode,A.BalanceDate,D.TSum,A.IsDisable ");
            // The computed STypeID_ takes the first level whose shopCount is 1: the card holder's
            // own rows, then the card type, then the vipgroupitem rows for the card's store, and
            // otherwise ''. For example, if a card type's cards span two stores,
            // vipgroupitem_.shopCount is 2 and the choice falls through to ShopStypeAll.
            strSql.Append(" ,(case when ClientAll.shopCount=1 then ClientAll.STypeID_ else (case when vipgroupitem_.shopCount=1 then vipgroupitem_.STypeID_ else (case when ShopStypeAll.shopCount=1 then ShopStypeAll.STypeID_ else '' end) end) end) as STypeID_ ");
            strSql.Append(",A.CTypeID");
            strSql.Append(",(select Number from VipCardType where CTypeID=A.CTypeID_ ) as CTypeNumber");
            // D totals OrderNumber per SID_ over all balance changes, so TSum is null for cards
            // that have no changes.
            strSql.Append(" from VipCard as A left join VipCardType as B on A.CTypeID_=B.CTypeID Left Join (SELECT C.SID_, SUM(OrderNumber) AS TSum from VipBalanceValueChange_ AS C GROUP BY C.SID_) AS D ON A.SID=D.SID_  Left Join Client As E On E.SID=A.SID  ");
            // ClientAll counts the non-empty VipCard rows for each SID and store pair, so a
            // shopCount of 1 means that pair occurs exactly once.
            strSql.Append("left outer join (select count(*) as shopCount,STypeID_,SID from VipCard  where STypeID_<>'' group by STypeID_,SID) as ClientAll on A.SID=ClientAll.SID ");
            // This counts the distinct non-empty stores per card type; when the count is 1,
            // max(STypeID_) is that single store.
            strSql.Append("left outer join (select count(distinct STypeID_) as shopCount,max(STypeID_) as STypeID_,CTypeID_ from VipCard  where STypeID_<>'' group by CTypeID_) as vipgroupitem_ on A.CTypeID_=vipgroupitem_.CTypeID_ ");
            strSql.Append("left outer join (select count(*) as shopCount,STypeID_ from vipgroupitem  where STypeID_<>'' group by STypeID_) as ShopStypeAll on A.STypeID_=ShopStypeAll.STypeID_ ");

            // Because of "where 1=1", every fragment in strWhere can start with " and ", even when
            // no filter is set.
            strSql.Append(" where 1=1 " + strWhere + " ");
            table = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), table);
            return table;
        }

        /// <summary>
        /// 生日档案 
        /// </summary>
        /// <returns></returns>
        public override DataTable GetVipCardBirthday(string DbName, string STypeID_, string BeginDate, string EndDate)
        {
            DataTable table = new DataTable();
            string strWhere = "";
            string strSql = string.Empty;
            if (BeginDate.Trim().Length != 0)
            {
                strWhere = strWhere + " and A.BirthDay >='" + EscapeSqlText(BeginDate) + "'";
            }
            if (EndDate.Trim().Length != 0)
            {
                strWhere = strWhere + " and A.BirthDay <='" + EscapeSqlText(EndDate) + "'";
            }
            if (STypeID_.Trim().Length != 0)
            {
                strWhere = strWhere + " and A.STypeID_='" + EscapeSqlText(STypeID_) + "' ";
            }

            // D also counts the balance-change bills per card. The case expression turns that
            // count into 0.00 for cards with no changes, while Money (TSum) stays null for them.
            strSql = "select A.SID,A.SName,A.VipCardCode,A.BalanceDate,D.TSum as Money,(case when ( D.sum_ is null) then 0.00 else D.sum_ end ) as sum_,A.CTypeID,(select CName  from VipCardType where CTypeID=A.CTypeID) as CTypeName,A.BirthDay,A.IsDisable from VipCard as A left join (SELECT  SID_,sum(OrderNumber) as TSum,COUNT(BillNumberID) as sum_ from VipBalanceValueChange_ GROUP BY SID_) as D on A.SID=SID_ Left Join Client As E On E.SID=A.SID where 1=1 " + strWhere;
            table = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), table);
            return table;
        }


        /// <summary>
        /// 会员消费查询
        /// </summary>
        /// <param name="VipCardCode">会员卡号</param>
        /// <returns></returns>
        public override DataTable GetVipCardConsumption(string DbName, string VipCardCode, string LoginId, string StratDate, string EndDate, string CardType, string VipCardName, string VipCardPhone)
        {
            // This method tests its filters with IsNullOrEmpty, not Trim, so a whitespace-only
            // value is still applied. The date filter needs both dates, and BETWEEN includes both
            // ends.
            DataTable table = new DataTable();
            string strSql = string.Empty;
            string wheretmp = "";

            if (!string.IsNullOrEmpty(VipCardCode))
            {
                // The fragment uses the aliases D (VipCard) and C (CheckOut) because the same
                // wheretmp is inserted into three subqueries that use those aliases. The outer
                // query gets a copy with D.VipCardCode rewritten.
                wheretmp = wheretmp + " and D.VipCardCode='" + EscapeSqlText(VipCardCode) + "'";
            }
            if (!string.IsNullOrEmpty(VipCardName))
            {
                wheretmp = wheretmp + " and SName like '%" + EscapeSqlText(VipCardName) + "%'";
            }
            if (!string.IsNullOrEmpty(VipCardPhone))
            {
                wheretmp = wheretmp + " and STel='" + EscapeSqlText(VipCardPhone) + "'";
            }
            if (!string.IsNullOrEmpty(CardType))
            {
                wheretmp = wheretmp + " and CTypeID='" + EscapeSqlText(CardType) + "'";
            }
            if (!string.IsNullOrEmpty(StratDate) && !string.IsNullOrEmpty(EndDate))
            {
                wheretmp = wheretmp + " and C.BDate BETWEEN '" + EscapeSqlText(StratDate.ToString()) + "'  AND '" + EscapeSqlText(EndDate.ToString()) + "'";
            }
            strSql = "SELECT ROW_NUMBER() OVER(ORDER BY C.BillDate DESC) AS Rows, CONVERT(varchar(100), C.BillDate, 24) AS BillDate, C.STypeID_, F.SortName as sTypeName, C.BillNumberID, C.BillTypeID, A.SName, A.VipCardCode, A.SID, B.CUseValue , round((B.CUseValue-IsNull(G.VchSum,0)-ISNULL(H.VchSum,0)+ISNULL(I.ChangeValue_,0)),"+Constant.DecimalLengthPrice+")  AS  JYCUseValue,IsNull(D.Quantity,0) AS CUseScore ";
            strSql += "  , round(IsNull(J.UseAdvancePaymentValue,0),"+Constant.DecimalLengthPrice+")  AS UseAdvancePaymentValue,Convert(decimal(16,"+Constant.DecimalLengthPrice+"),0) as GiftValue ";
            // PrintCount adds oPrintCount and PrintCount from the first CheckOut row of the bill.
            strSql += "   , (SELECT top 1 C1.oPrintCount+C1.PrintCount FROM CheckOut AS C1 where C1.BillNumberID=C.BillNumberID) as PrintCount,round(IsNull(K.Amount_,0),"+Constant.DecimalLengthPrice+") as Amount_,round(IsNull(K.DiscountAmount,0),"+Constant.DecimalLengthPrice+") as DiscountAmount ";
            strSql += " from VipCard AS A  LEFT JOIN CheckOut AS C ON A.SID=C.SID_ LEFT JOIN VipBalanceValueChange_ AS B ON B.BillNumberID =C.BillNumberID  ";
            strSql += " left JOIN StockSort AS F ON C.STypeID_=F.SortID   ";
            strSql += " left join SellScoreQuantity as D on C.BillNumberID=D.BillNumberID_ ";
            // G totals voucher use per card number, excludes one bill type, and is limited to the
            // cards that match the same filters as the outer query.
            strSql += " left join  (select sum(vch.VchValue) as VchSum,vch.CardNO from VchUse_ as vch where vch.BillTypeID != '2037' and vch.CardNO in (select D.VipCardCode from VipCard AS D LEFT JOIN CheckOut AS C ON D.SID=C.SID_ where 1=1 " + wheretmp;
            strSql += ") group by vch.CardNO) as G on A.VipCardCode=G.CardNO ";
            strSql += " left join  (select sum(Vch_.VchUseValue) as VchSum,Vch_.CardNO from Vch as Vch_ where Vch_.CardNO in (select D.VipCardCode from VipCard AS D LEFT JOIN CheckOut AS C ON D.SID=C.SID_ where 1=1 " + wheretmp;
            strSql += ") group by Vch_.CardNO) as H on A.VipCardCode=H.CardNO  ";
            strSql += "    LEFT JOIN (select sum(VOPM.UseValue_) as ChangeValue_,VOPM.SaleNumberID from VipOrderPaymentMode as VOPM  where VOPM.UseValue_ <0 and VOPM.SaleNumberID in (select C.BillNumberID from VipCard AS D LEFT JOIN CheckOut AS C ON D.SID=C.SID_ where 1=1 " + wheretmp;
            strSql += ") group by VOPM.SaleNumberID) as I on  I.SaleNumberID=C.BillNumberID ";
            // J and K aggregate per bill over whole tables without the filters; the join on
            // C.BillNumberID then keeps only the relevant bills.
            strSql += " left join (select sum(VDP.UseValue_) as UseAdvancePaymentValue,VDP.BillNumberID from VipDepositaryPayment_ VDP group by VDP.BillNumberID ) AS J on C.BillNumberID=J.BillNumberID ";
            strSql += " left join (select sum(IsNull(COD.Amount_,0)) as Amount_, sum(IsNull(COD.DiscountAmount,0)) as DiscountAmount,COD.BillNumberID from CheckOutDetails as COD group by COD.BillNumberID) as K on C.BillNumberID=K.BillNumberID ";
            // Here the subquery alias D is rewritten to A so the card-code filter applies to the
            // outer VipCard.
            strSql += "  where 1=1 " + wheretmp.Replace("D.VipCardCode", "A.VipCardCode");
            table = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), table);
            return table;
        }
        /// <summary>
        /// 会员充值
        /// </summary>
        /// <param name="VipCardCode">会员卡号</param>
        /// <returns></returns>
        public override DataTable GetVipCardRecharge(string DbName, string VipCardCode, string LoginId, string StratDate,string EndDate)
        {
            DataTable table = new DataTable();
            string strSql = string.Empty;
            string wheretmp = "";

            if (!string.IsNullOrEmpty(VipCardCode))
            {
                // The card code must match exactly here, not as a substring.
                wheretmp = wheretmp + " and VC.VipCardCode='" + EscapeSqlText(VipCardCode) + "'";
            }

            // Both dates are required. As in the consumption query, both bounds are inclusive,
            // so bills dated exactly on StratDate or EndDate are included.
            if (!string.IsNullOrEmpty(StratDate) && !string.IsNullOrEmpty(EndDate))
            {
                wheretmp = wheretmp + " and RC.BDate>='" + EscapeSqlText(StratDate.ToString()) + "' and RC.BDate<='" + EscapeSqlText(EndDate.ToString()) + "'";
            }
            // Each gift-log row of a card is joined to its exchange bill. Because the date filter
            // tests RC, which is left-joined, setting dates drops cards that have no dated logs.
            strSql = "SELECT ROW_NUMBER() OVER(ORDER BY BillDate DESC) AS Rows,CONVERT(varchar(100), RC.BillDate, 24) AS BillDate,RC.BillNumberID,RC.BillTypeID,VC.SName,VC.VipCardCode,VC.SID, BEGV.BeforeValue, BEGV.PayValue, BEGV.AfterValue,BEGV.GiftValue " +
                         " FROM VipCard AS VC " +
                         " LEFT JOIN VipBalanceExchangeGiftLog AS BEGV ON VC.SID=BEGV.SID " +
                         " LEFT JOIN VipBalanceExchangeGift AS RC ON RC.BillNumberID=BEGV.BillNumberID " +
                         " where 1=1 " + wheretmp;
            table = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), table);
            return table;
        }

        /// <summary>
        /// 温度图片记录
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="bdate">开始日期</param>
        /// <param name="edate">结束日期</param>
        /// <param name="imagetype">图片类型</param>
        /// <param name="userid">操作员</param>
        /// <param name="btypeid">拍照类型</param>
        /// <param name="sortid">门店ID</param>
        /// <returns></returns>
        public override DataTable GetPhotoList(string DbName, string bdate, string edate, string imagetype, string userid, string btypeid,string sortid)
        {
            // strbdate collects the date, btypeid and userid filters, and type holds the imagetype
            // filter; both end up after "where 1=1".
            DataTable table = new DataTable();
            string strSql = "";
            string strbdate = "";
            string type = "";

            // If either date is given, only the given bounds are applied.
            if (bdate.Trim() != "" || edate.Trim() != "") //查找单据范围
            {
                strbdate = (bdate.Trim() != "" ? " and A.BillDate >= '" + EscapeSqlText(bdate) + "'" : "") + (edate.Trim() != "" ? " and A.BillDate <= '" + EscapeSqlText(edate) + "'" : "");
            }
            if (btypeid.Trim() != "")
            {
                strbdate = strbdate + " and A.BTypeID='" + EscapeSqlText(btypeid) + "'";
            }
            if (userid.Trim() != "") //人员
            {
                strbdate = strbdate + " and A.UserID='" + EscapeSqlText(userid) + "'";
            }
            if (imagetype.Trim() != "")
            {
                type = " and A.BTypeID='" + EscapeSqlText(imagetype) + "'";
            }

            // UserName comes from Personnel (matched on A.UserID) only when UserID_ is neither
            // empty nor '0'; otherwise it is the stored PersonName. Style 20 formats BillDate as
            // date and time.
            strSql = "select A.STypeID_, a.MetailPath_,convert(varchar(100),A.BillDate,20) as BillDate,A.PhotoPath,A.UserID_,A.PersonName,case when (A.UserID_<>'' and A.UserID_<>'0') THEN (select t.UserName from Personnel t where t.BillID=A.UserID) ELse A.PersonName END as UserName from PhotoRecord as A where 1=1 "
                + type + strbdate + " ";
            // The helper's result is returned directly, without storing it in table first.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql, table);

        }

        /// <summary>
        /// Single quotes are doubled so a value stays inside its SQL string literal; for example,
        /// O'Neil becomes O''Neil. The LIKE wildcards % and _ are not escaped, so in substring
        /// filters they still act as patterns. A null input returns null, which C# concatenation
        /// renders as an empty string.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
