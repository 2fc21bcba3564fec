/*
 * Builds T-SQL text for a stock detail report and four membership card reports, runs each through
 * the database helper chosen by DbName, and returns the filled DataTable. Each public method turns
 * its optional string filters into a chain of " and ..." clauses appended after "where 1=1", so a
 * filter left empty adds nothing. Filter values are placed inside quotes through EscapeSql or
 * SqlValueList. The stock report calls getUserPower first, passing PNum and KNum by ref, and their
 * values afterwards decide whether product and warehouse permission subqueries are added.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using DBUtility;
using DBUtility.DBManager;
using System.Data.SqlClient;
namespace DBUtility.PhoneInterface
{
   internal partial class SolnoRenPhoneInterface: BasePhoneInterface
   {
       /// <summary>
       /// Returns stock quantities summed per product, warehouse, color and size, with names and
       /// sort keys joined in. All filter fragments are built as strings first and spliced into one
       /// WHERE clause; NotZreo is applied later, on the summed rows.
       /// </summary>
       public override DataTable GetStockMXReport(string DbName, string KTypeID_, string PTypeID_, string ColorID, string SizeID, int j, string LoginID, string PNum, string KNum, int NotZreo, string STypeID_)
       {
          // 用户查询权限
           getUserPower(DbName, LoginID, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);

            // ptype collects the product, color, size and warehouse filters; a PTypeID_ that is
            // empty or equal to "administrator" adds no product filter.
            string ptype = "";
            if (!string.IsNullOrEmpty(PTypeID_) && PTypeID_ != "administrator")
            {
                // The product value matches either the stock row's PTypeID or PTypeAssID1, so
                // asking for one ID also returns stock whose PTypeAssID1 carries that ID.
                ptype += " and ( isnull(PTypeID,0)=" + SqlValueList(PTypeID_) + " or isnull(PTypeAssID1,0)=" + SqlValueList(PTypeID_) + ")";
            }
            if (!string.IsNullOrEmpty(ColorID))
            {
                ptype += " AND isnull(Stock.ColorID,0) = '" + EscapeSql(ColorID) + "'";
            }
            if (!string.IsNullOrEmpty(SizeID))
            {
                ptype += " AND isnull(Stock.SizeID,0) = '" + EscapeSql(SizeID) + "'";
            }
            if (!string.IsNullOrEmpty(KTypeID_))
            {
                // KTypeID_ may hold several comma-separated IDs, which SqlValueList turns into a
                // quoted IN list.
                ptype += " AND isnull(KTypeID,0) IN (" + SqlValueList(KTypeID_) + ") ";
            }


            // PName and KName become the PSort and KSort columns of the product and warehouse
            // subqueries; PNum_ and KNum_ hold optional permission subqueries, left empty when no
            // restriction applies.
            string PName = "";
           string PNum_ = "";
           string KNum_ = "";
           string KName = "";

           // The administrator login skips both permission subqueries and sorts by plain IDs.
           if (LoginID == "administrator")
           {
               PName = "PTypeID";
               KName = "KTypeID";
           }
           else
           {
               // PNum and KNum are read after getUserPower, so its ref updates decide this branch;
               // an empty PNum leaves products unrestricted.
               if (PNum == "")
               {
                   PName = "PTypeID";
               }
               else
               {
                   // With a restriction in force, products sort by InBillTime, falling back to the
                   // current time when it is null, and only products listed in UserPDTypePower for
                   // this login remain.
                   PName = "case when InBillTime is null then GETDATE() else InBillTime end";
                   PNum_ = " AND Stock.PTypeID IN (SELECT PTypeID FROM UserPDTypePower WHERE LoginID='" + EscapeSql(LoginID) + "')";
               }

               if (KNum == "")
               {
                   KName = "KTypeID";
               }
               else
               {
                   // Same pattern for warehouses: sort by KTIME or the current time, and keep only
                   // warehouses listed in UserKTypePower for the login.
                   KName = "case when KTIME is null then GETDATE() else KTIME end";
                   KNum_ = " AND Stock.KTypeID IN (SELECT KTypeID FROM UserKTypePower WHERE LoginID='" + EscapeSql(LoginID) + "')";
               }
           }

           
           string BillType = "";
           // NotZreo 1 keeps only combinations whose summed SCount is positive, because BillType
           // goes into the outer query over the grouped result, not into the row-level WHERE.
           if (NotZreo == 1)
           {
               BillType = " AND SCount>0 ";
           }
            string KTypeID_str="";
            // KTypeID_ must not be null, since ToString is called on it. With no warehouse given,
            // only rows with a positive warehouse ID are kept.
            if (KTypeID_.ToString().Trim() == "")
            {
                KTypeID_str = " AND IsNull(KTypeID,0) > 0 " + KTypeID_ + " ";
            }
            else
            {
                // Several IDs become one parenthesised OR chain: "3,5,8" yields AND
                // (IsNull(KTypeID,0) = '3' OR ... = '5' OR ... = '8'). The first item opens and
                // the last closes the parenthesis, which works because this branch always has at
                // least two items.
                string[] Strs = KTypeID_.Split(',');
                if (Strs.Length == 1)
                {
                    KTypeID_str = " AND isnull(KTypeID,0) = " + SqlValueList(KTypeID_) + " ";
                }
                else
                {
                    for (int i = 0; i < Strs.Length; i++)
                    {
                        if (i == 0)
                        {
                            KTypeID_str = KTypeID_str + " AND (IsNull(KTypeID,0) =  " + SqlValueList(Strs[i]) + " ";
                        }
                        else if (i == Strs.Length - 1)
                        {
                            KTypeID_str = KTypeID_str + " OR IsNull(KTypeID,0) =  " + SqlValueList(Strs[i]) + ") ";
                        }
                        else
                        {
                            KTypeID_str = KTypeID_str + " OR IsNull(KTypeID,0) =  " + SqlValueList(Strs[i]) + " ";
                        }
                    }
                }
            }

            string STypeID_str = "";
            // The system type filter is built the same way as the warehouse filter; STypeID_ must
            // not be null either.
            if (STypeID_.ToString().Trim() == "")
            {
                STypeID_str = " AND IsNull(STypeID,0) > 0 " + STypeID_ + " ";
            }
            else
            {
                string[] Strs = STypeID_.Split(',');
                if (Strs.Length == 1)
                {
                    STypeID_str = " AND isnull(STypeID,0) = " + SqlValueList(STypeID_) + " ";
                }
                else
                {
                    for (int i = 0; i < Strs.Length; i++)
                    {
                        if (i == 0)
                        {
                            STypeID_str = STypeID_str + " AND ( IsNull(STypeID,0) =  " + SqlValueList(Strs[i]) + " ";
                        }
                        else if (i == Strs.Length - 1)
                        {
                            STypeID_str = STypeID_str + " OR  IsNull(STypeID,0) =  " + SqlValueList(Strs[i]) + ") ";
                        }
                        else
                        {
                            STypeID_str = STypeID_str + " OR  IsNull(STypeID,0) =  " + SqlValueList(Strs[i]) + " ";
                        }
                    }
                }
            }






            // The inner query groups by product, warehouse, color and size and sums SCount; PSort
            // and KSort are wrapped in MIN because they are not in the GROUP BY.
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append(" SELECT * FROM (SELECT PTypeName,Stock.PTypeID,KTypeName,Stock.KTypeID,Prefix");
            sbSql.Append(" ,BarCode,Stock.ColorID,ColorName,Stock.SizeID,SizeName");
            sbSql.Append(" ,SUM(SCount) SCount,MIN(PSort) PSort,MIN(KSort) KSort FROM Stock");
            sbSql.Append(" LEFT JOIN Color ON Stock.ColorID=Color.ColorID");
            sbSql.Append(" LEFT JOIN Size ON Stock.SizeID=Size.SizeID");
            // Color, size, product and warehouse lookups are LEFT JOINs, so the joins themselves
            // drop no stock row that lacks a matching lookup row; its names come back null.
            sbSql.Append(" LEFT JOIN (SELECT PTypeID AS PID,PTypeName,Prefix,BarCode,PSort=" + PName);
            sbSql.Append(" FROM PDType) P");
            sbSql.Append(" ON Stock.PTypeID=P.PID");
            sbSql.Append(" LEFT JOIN (SELECT KTypeID AS KID,KTypeName");
            sbSql.Append(" ,KSort=" + KName);
            sbSql.Append(" FROM KType) K ON Stock.KTypeID=K.KID WHERE 1=1 " + ptype + KNum_ + PNum_ + KTypeID_str + STypeID_str);
            sbSql.Append(" GROUP BY PTypeName,Stock.PTypeID,KTypeName,Stock.KTypeID,Prefix,BarCode,Stock.ColorID,ColorName,Stock.SizeID,SizeName");
            sbSql.Append(" ) T WHERE 1=1 " + BillType);
            DataTable tb = new DataTable();
            // The helper for DbName fills tb, and its return value is what the method returns.
            tb = SQLDBManger.getDbHelper(DbName).sql_table(sbSql.ToString(), tb);

            return tb;

        }
       #region VIP
       /// <summary>
       /// Lists cards matching the filters, each with a computed CardValue. Every string argument
       /// is trimmed before its length is checked, so none may be null; when all are blank, every
       /// card is returned.
       /// </summary>
       public override DataTable GetVipCard(string DbName, string VipCardCode, string VipCardName, string VipCardPhone, string BeginDate,
           string EndDate, string STypeID_, string CardType, string CardZT)
       {
           DataTable dt = new DataTable();
           StringBuilder sb = new StringBuilder();
           string sqlWhere = string.Empty;
           // Card code and phone must match exactly, while the name matches any substring.
           if (VipCardCode.Trim().Length > 0)
           {
               sqlWhere = sqlWhere + " and A.VipCardCode='" + EscapeSql(VipCardCode) + "'"; ;
           }
           if (VipCardName.Trim().Length > 0)
           {
               sqlWhere = sqlWhere + " and A.VipCardName like '%" + EscapeSql(VipCardName) + "%'";
           }
           if (VipCardPhone.Trim().Length > 0)
           {
               sqlWhere = sqlWhere + " and VipCardPhone='" + EscapeSql(VipCardPhone) + "'";
           }
           if (BeginDate.Trim().Length > 0)
           {
               sqlWhere = sqlWhere + " and A.Date>='" + EscapeSql(BeginDate) + "'";
           }
           if (EndDate.Trim().Length > 0)
           {
               sqlWhere = sqlWhere + " and A.Date<= '" + EscapeSql(EndDate) + "'";
           }
           if (CardZT.Trim().Length > 0)
           {
               // CardZT and CardType accept comma-separated lists for IN; STypeID_ is compared
               // with "=" against the quoted list.
               sqlWhere = sqlWhere + " and A.CardZT in (" + SqlValueList(CardZT) + ")";
           }
           if (CardType.Trim().Length > 0)
           {
               sqlWhere = sqlWhere + " and A.CardType in(" + SqlValueList(CardType) + ")";

           }
           if (STypeID_.Trim().Length > 0)
           {
               sqlWhere = sqlWhere + " and A.STypeID =" + SqlValueList(STypeID_) + "";
           }
           sb.Append("select A.VipCardCode,A.VipCardName,A.VipCardPhone,A.LastAccTime,A.SumPoints,A.AddMoney,A.SumPrefMoney,A.SumMoney_D,");
           // CardValue nets the account rows: Detail above 0 adds Money-PrefMoney, Detail below 0
           // subtracts it, and 0 adds nothing. Rows (Detail 1, Money 100, PrefMoney 10) and
           // (Detail -1, Money 30, PrefMoney 0) give 90 - 30 = 60.
           sb.Append("A.CardZT,S.STypeName,A.ETypeID,E.ETypeName,CardValue = SUM(CASE");
           sb.Append(" WHEN Detail > 0");
           sb.Append(" THEN Money-PrefMoney");
           sb.Append("  WHEN Detail < 0");
           sb.Append(" THEN-Money+PrefMoney");
           sb.Append(" ELSE 0");
           sb.Append(" END),A.VipCardName,A.Date from View_VipCardInfo A ");
           // The account join is a LEFT JOIN, so a card with no account rows still appears; its
           // Detail is null, the CASE falls to ELSE, and CardValue is 0.
           sb.Append(" LEFT JOIN View_VipCardAccount B ON A.VIPCardCode = B.VipCardCode");
           sb.Append(" left join SystemType S on A.STypeID=s.STypeID");
           sb.Append(" left join PDType P on A.PTypeID=P.PTypeID");
           sb.Append(" left join EmpInfo E on A.ETypeID=E.ETypeID where 1=1 " + sqlWhere + "");
           // Grouping on the card fields collapses the many joined account rows back to one row
           // per card.
           sb.Append(" GROUP BY A.VipCardCode, VipCardName,A.STypeID");
           sb.Append(",VipCardPhone, LastAccTime, SumPoints, AddMoney,SumPrefMoney,SumMoney_D,A.Date,CardZT,S.STypeName,E.ETypeName,A.ETypeID");
           dt = SQLDBManger.getDbHelper(DbName).sql_table(sb.ToString(), dt);
           return dt;
       }

       /// <summary>
       /// Returns card details with money and points totals, filtered by an A.Date range and system
       /// type.
       /// </summary>
       public override DataTable GetVipCardBirthday(string DbName, string STypeID_, string BeginDate, string EndDate)
       {

           DataTable dt = new DataTable();
           string sqlWhere = "";
           string sb = string.Empty;
           if (BeginDate.Trim().Length > 0)
           {
               sqlWhere = sqlWhere + " and A.Date>='" + EscapeSql(BeginDate) + "'";
           }
           if (EndDate.Trim().Length > 0)
           {
               sqlWhere = sqlWhere + " and A.Date<= '" + EscapeSql(EndDate) + "'";
           }
           if (STypeID_.Trim().Length > 0)
           {
               sqlWhere = sqlWhere + " and A.STypeID =" + SqlValueList(STypeID_) + "";
           }
           // Each total is a correlated subquery per card: money from rows with Detail above 0
           // minus money from rows below 0, then the same for PrefMoney, and all Points regardless
           // of sign. isnull turns an empty sum into 0, so a card without shop rows shows 0 rather
           // than null. Purchases of 200 and 50 with one return of 30 give 220.
           sb = "select A.VipCardCode,A.VipCardName,A.VipCardSex,A.VipCardDate,A.VipCardPhone,[SumMoney+AddMoney]=(select isnull(SUM(Money),0) from ViewVipCardShops where Detail>0 and VipCardCode=A.VipCardCode)-(select isnull(SUM(Money),0) from ViewVipCardShops where Detail<0 and VipCardCode=A.VipCardCode)" +
               ",[SumMoney_D+SumPrefMoney]=(select isnull(SUM(PrefMoney),0) from ViewVipCardShops where Detail>0 and VipCardCode=A.VipCardCode)-(select isnull(SUM(PrefMoney),0) from ViewVipCardShops where Detail<0 and VipCardCode=A.VipCardCode)" +
               ",SumPoints=(select isnull(SUM(Points),0) from ViewVipCardShops where VipCardCode=A.VipCardCode) ,Address,VipCardJP,Remark,Date,ETypeID from View_VIPCardInfo A where 1=1 " + sqlWhere;
           dt = SQLDBManger.getDbHelper(DbName).sql_table(sb.ToString(), dt);
           return dt;
       }

       /// <summary>
       /// Returns one row per card shop record, each with card, employee and system type details
       /// plus the per-card totals Amount and Result.
       /// </summary>
       public override DataTable GetVipCardConsumption(string DbName, string VipCardCode, string LoginId, string StratDate, string EndDate, string CardType, string VipCardName, string VipCardPhone)
       {
           DataTable dt = new DataTable();
           string sql = "";
           string sbWhere = "";
           if (!string.IsNullOrEmpty(VipCardCode))
           {
               sbWhere = sbWhere + " and  View_VipCardInfo.VipCardCode ='" + EscapeSql(VipCardCode) + "'";
           }
           if (!string.IsNullOrEmpty(VipCardName))
           {
               sbWhere = sbWhere + " and  View_VipCardInfo.VipCardName LIKE '%" + EscapeSql(VipCardName) + "%'";
           }
           if (!string.IsNullOrEmpty(VipCardPhone))
           {
               // Unlike GetVipCard, the phone here matches any substring.
               sbWhere = sbWhere + " and  View_VipCardInfo.VipCardPhone LIKE '%" + EscapeSql(VipCardPhone) + "%'";
           }
           if (!string.IsNullOrEmpty(CardType))
           {
               sbWhere = sbWhere + " and  View_VipCardInfo.CardType in (" + SqlValueList(CardType) + ")";
           }
           // The date range is added only when both ends are given; a single bound is ignored.
           if (!string.IsNullOrEmpty(StratDate) && !string.IsNullOrEmpty(EndDate))
           {
               sbWhere = sbWhere + " and View_VIPCardShops.Date >= '" + EscapeSql(StratDate.ToString()) + "' and View_VIPCardShops.Date <= '" + EscapeSql(EndDate.ToString()) + "' AND View_VipCardInfo.AccDateTime LIKE '%'";
           }
           // sbWhere is spliced into both the grouped subquery T and the outer query, so the
           // totals cover exactly the rows listed. In T, Detail 1 adds and any other Detail
           // subtracts: Money 100 with Detail 1 and Money 40 with Detail -1 give Amount 60; Result
           // does the same with Money-PrefMoney.
           sql = "SELECT View_VIPCardShops.Date as MyDate,View_VipCardInfo.VipCardCode,View_VipCardInfo.VipCardName,View_VipCardInfo.VipCardPhone,EmpInfo.ETypeName,EmpInfo.ETypeID"
               + ",View_VIPCardShops.Points,View_VIPCardShops.Qty,View_VIPCardShops.Money,View_VIPCardShops.PrefMoney,View_VIPCardShops.Detail,SystemType.STypeID,SystemType.STypeName,T.Amount,T.Result FROM View_VIPCardShops LEFT JOIN View_VipCardInfo"
               + " ON View_VIPCardShops.VipCardCode=View_VipCardInfo.VipCardCode LEFT JOIN EmpInfo ON EmpInfo.ETypeID=View_VIPCardShops.ETypeID"
               + " LEFT JOIN SystemType ON SystemType.STypeID=View_VipCardInfo.STypeID"
               + " LEFT JOIN (SELECT View_VIPCardShops.VipCardCode,SUM(CASE View_VIPCardShops.Detail WHEN 1 THEN View_VIPCardShops.Money ELSE -View_VIPCardShops.Money END) Amount"
               + ",SUM(CASE View_VIPCardShops.Detail WHEN 1 THEN View_VIPCardShops.Money-View_VIPCardShops.PrefMoney ELSE -View_VIPCardShops.Money+View_VIPCardShops.PrefMoney END) Result"
               + " FROM View_VIPCardShops LEFT JOIN View_VipCardInfo ON View_VIPCardShops.VipCardCode=View_VipCardInfo.VipCardCode WHERE 1=1 " + sbWhere
               + " GROUP BY View_VIPCardShops.VipCardCode) T ON T.VipCardCode=View_VipCardInfo.VipCardCode WHERE 1=1 " + sbWhere;


           dt = SQLDBManger.getDbHelper(DbName).sql_table(sql.ToString(), dt);
            return dt;
        }

        /// <summary>
        /// Returns card account entries with payment type, employee and system type, and repeats
        /// the card's stored totals on each entry.
        /// </summary>
        public override DataTable GetVipCardRecharge(string DbName, string VipCardCode, string LoginId, string StratDate, string EndDate)
        {
            DataTable dt = new DataTable();
            string sql = "";
            string sbWhere = "";
             if (!string.IsNullOrEmpty(VipCardCode))
            {
                sbWhere = sbWhere + " and  VipCardInfo.VipCardCode='" + EscapeSql(VipCardCode) + "'";
            } 
            // As in the consumption report, the date range needs both bounds.
            if (!string.IsNullOrEmpty(StratDate) && !string.IsNullOrEmpty(EndDate))
            {
                sbWhere = sbWhere + " and   VipCardAccount.Date>='" + EscapeSql(StratDate.ToString()) + "' and VipCardAccount.Date <= '" + EscapeSql(EndDate.ToString()) + "'";
            }
            // The INNER JOIN keeps only entries whose card exists in View_VipCardInfo, so cards
            // without entries do not appear.
            sql = " select VipCardAccount.Date as MyDate,VipCardInfo.VipCardCode,VipCardInfo.VipCardName,VipCardInfo.VipCardPhone,EmpInfo.ETypeName,VipCardInfo.Date,PayAType.PayAtypeName,Payment_D as Detail,VipCardAccount.Qty,VipCardAccount.Money,VipCardAccount.PrefMoney,VipCardInfo.AddMoney,VipCardInfo.SumMoney_D,VipCardInfo.SumMoney,VipCardInfo.SumPrefMoney,VipCardInfo.Points,SystemType.STypeName  from View_VipCardAccount VipCardAccount inner join View_VipCardInfo VipCardInfo on VipCardInfo.VIPCardCode = VipCardAccount.VIPCardCode "
                + "  left join PaymentType PayAType on PayAType.PayAtypeID = VipCardAccount.PayAtypeID left join EmpInfo EmpInfo on EmpInfo.ETypeID = VipCardInfo.ETypeID left join SystemType on SystemType.STypeID = VipCardInfo.STypeID where 1=1 " + sbWhere;
            dt = SQLDBManger.getDbHelper(DbName).sql_table(sql.ToString(), dt);
            return dt;
        }
        #endregion

        /// <summary>
        /// Turns a comma-separated string into a quoted SQL value list for IN or "=" clauses. Each
        /// item is trimmed of spaces, then of surrounding single quotes, passed through EscapeSql
        /// and wrapped in quotes, so "1, '2'" becomes '1','2'. An empty input yields one empty
        /// quoted item, and a null input throws on Split.
        /// </summary>
        private static string SqlValueList(string value)
        {
            string[] items = value.Split(',');
            for (int i = 0; i < items.Length; i++)
            {
                items[i] = "'" + EscapeSql(items[i].Trim().Trim('\'')) + "'";
            }
            return string.Join(",", items);
        }
    }
}
