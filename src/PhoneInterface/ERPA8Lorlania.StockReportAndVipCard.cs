/*
 * Builds SQL Server queries for a phone-facing interface and returns their results as tables: a
 * per-shop stock report with area and VIP-card figures, VIP card lookups, recharge and consumption
 * listings, shop photo listings, and a view chosen by a sign-type code. Each method assembles SQL
 * text with string formatting, runs it through the helper that SQLDBManger.getDbHelper returns for
 * the given database name, and returns the table or data set it produces. Text placed inside
 * quoted literals passes through EscapeSqlLiteral first. Optional filters are appended only when
 * their input is non-empty, so leaving an input empty drops that condition.
 */
using Aspose.Cells;
using DBUtility;
using DBUtility.DBManager;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Web;

namespace DBUtility.PhoneInterface
{
    public partial class ERPA8Lorlania : BasePhoneInterface
    {
        /// <summary>
        /// Returns one row per shop with BillQty5, the summed quantities of STransType 101 and 88
        /// minus those of 21 and 98. For example, 120 and 30 give 90. A shop with no 101/88 rows
        /// gets a null b.BillQty, so its BillQty5 is null. Two later queries add the AreaName,
        /// PreferentialGross and MsgNum columns.
        /// </summary>
        public override System.Data.DataTable GetStockARTotalReport(string DbName, string stypeid, string KTypeID_, string Loginid)
        {
            // getUserPower fills PNum, BNum, KNum, ANum, SNum and ENum by ref. KNum, PNum, ANum
            // and BNum must be set here, before the filter choices below read them.
            getUserPower(DbName, Loginid, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            System.Data.DataTable retDt = new System.Data.DataTable();
            StringBuilder strSql = new StringBuilder();

            string stype = "";
            string sale = "";
            string shopsale = "";

            // stypeid is a comma-separated list of shop codes split by fun_splitstr. The filter
            // tests d.ShopCode from the left-joined 21/98 totals, so a shop with no such rows is
            // dropped while this filter is active.
            if (stypeid.ToString() != string.Empty)
            {
                shopsale = string.Format(" and d.ShopCode in (select item from fun_splitstr('{0}',',')) ", EscapeSqlLiteral(stypeid));
            }

            // Login "1", or KNum "0", gives no restriction. If PNum is "0", only the login's own
            // InNum rows are kept. Otherwise the login's rows are kept along with every InFID
            // granted to it in solrodorAdvanceAuthorisation where either flag equals 1.
            if (Loginid == "1")
            {
                sale = " 1=1 ";
            }
            else
            {
                if (KNum == "0")
                {
                    sale = " 1=1 ";
                }
                else
                {
                    if (PNum == "0")
                    {
                        sale = string.Format(" InNum = '{0}' ", EscapeSqlLiteral(Loginid));
                    }
                    else
                    {
                        sale = string.Format(" ( InNum in (select InFID from solrodorAdvanceAuthorisation where   GroupID = '{0}' and ( FInFHID = 1 or InfHID = 1  ))  or ( InNum = '{0}' ) ) ", EscapeSqlLiteral(Loginid));
                    }
                }
            }

            // KTypeID_ is a comma-separated list of StockID values, split the same way as the shop
            // list.
            if (KTypeID_.ToString() != string.Empty)
            {
                stype = string.Format(" and  StockID in (select item from fun_splitstr('{0}',',')) ", EscapeSqlLiteral(KTypeID_));

            }

            // The where clause always starts with the sale condition, which is never empty. The
            // stock and shop filters each begin with "and", so they can be appended directly or
            // left out.
            strSql.Append(string.Format(@"

                                    select  a.ShopCode,a.ShopName ,e.FullName , (b.BillQty-ISNULL(d.BillQty22,0) ) as BillQty5  from tlkjwshopinfo as a
                                     left join  ( SELECT shopcode,SUM(isnull(BillQty,0)+isnull(BillQty2,0)+isnull(BillQty3,0)+isnull(BillQty4,0)) AS BillQty  FROM solrodorStockAR WHERE STransType in (101,88)
                                     group by shopcode 
                                     
                                     ) as  b on a.ShopCode=b.ShopCode 
                                     left join ( SELECT shopcode,SUM(isnull(BillQty,0)+isnull(BillQty2,0)+isnull(BillQty3,0)+isnull(BillQty4,0)) AS BillQty22  FROM solrodorStockAR WHERE STransType in (21,98)
                                     group by shopcode ) as d on a.ShopCode=d.ShopCode
                                     left join (select fullname,cCusCode from S_CustomerReg where isShopManager=1)as e on a.ShopCode=e.cCusCode
                                     where  {0} {1}{2}", sale, stype, shopsale));

            retDt = SQLDBManger.getDbHelper(DbName).Query(strSql.ToString()).Tables[0];
            // The result has no AreaName column of its own, so one is added before the area lookup
            // writes to it.
            if (!retDt.Columns.Contains("AreaName"))
            {
                DataColumn column1 = retDt.Columns.Add("AreaName", typeof(string));
            }
            strSql = new System.Text.StringBuilder();
            stype = "";
            string stype2 = "";
            // Login "1" compares AreaName with itself, which matches every region with a non-null
            // name. If ANum is "0", it compares against the literal '1'. Otherwise it uses the
            // user's areaidlist subquery, which must yield at most one row or SQL Server raises an
            // error.
            if (Loginid == "1")
            {
                stype2 = @" AreaName ";
            }
            else
            {
                if (ANum == "0")
                {
                    stype2 = "'1'";
                }
                else
                {
                    stype2 = string.Format(" (select areaidlist from solrodorCommUserMem where userid = '{0}') ", EscapeSqlLiteral(Loginid));
                }
            }

            strSql.Append(string.Format(@" SELECT AreaName from s_area_region where  AreaName = {0}   ", stype2));
            System.Data.DataTable dt = SQLDBManger.getDbHelper(DbName).Query(strSql.ToString()).Tables[0];
            // Only the first area name found is used, and it is copied onto every report row. If
            // no region matches, AreaName stays DBNull.
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow row in retDt.Rows)
                {
                    row["AreaName"] = dt.Rows[0][0].ToString();
                }
            }

            if (!retDt.Columns.Contains("PreferentialGross"))
            {
                DataColumn column1 = retDt.Columns.Add("PreferentialGross", typeof(string));
            }

            if (!retDt.Columns.Contains("MsgNum"))
            {
                DataColumn column1 = retDt.Columns.Add("MsgNum", typeof(string));
            }

            strSql = new System.Text.StringBuilder();
            stype = "";
            stype2 = "";
            // stype2 limits which full names from solrodorSecUserMan count toward the recharge
            // sum. stype limits the VIP registration count to shops linked to the user. Both are
            // unrestricted for login "1" or when BNum is "0".
            if (Loginid == "1")
            {
                stype2 = " 1=1 ";
            }
            else
            {
                if (BNum == "0")
                {
                    stype2 = " 1=1 ";
                }
                else
                {
                    stype2 = " isShopManager=1 ";
                    stype = string.Format(" and a.ShopCode in (select ShopCode from solrodorCommUserMem where userid = '{0}') ", EscapeSqlLiteral(Loginid));
                }
            }

            // Each branch of the union all is an aggregate without grouping, so each yields
            // exactly one row. Row 0 carries the recharge sum and row 1 the count, and the code
            // below reads them by position.
            strSql.Append(" select sum(rmb) as PreferentialGross, null as MsgNum ");
            strSql.Append(" from tlkjwvipcardrecharge ");
            // Style 120 formats times as year-month-day hour:minute:second text, which sorts in
            // time order. Subtracting 1 from getdate() moves back one day, so this keeps roughly
            // the last 24 hours.
            strSql.Append(" where convert(varchar(50),SaveTime,120)>= convert(varchar(50),getdate()-1,120) and numtype in(9) ");
            strSql.Append(string.Format(" and FullName in (select fullname from solrodorSecUserMan where {0}) ", stype2));
            strSql.Append(" union all select null as PreferentialGross, count(InNum) as MsgNum from solrodorSDInVip a ");
            strSql.Append(" left join s_customerreg  as b on a.ShopCode=b.cCusCode ");
            strSql.Append(" where convert(varchar(50),InDate,120)>= convert(varchar(50),getdate()-1,120) " + stype);
            dt = SQLDBManger.getDbHelper(DbName).Query(strSql.ToString()).Tables[0];
            // When nothing matches, the sum is null and ToString on DBNull gives an empty string.
            // The count gives "0". The same pair of values is written to every shop row.
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow row in retDt.Rows)
                {
                    row["PreferentialGross"] = dt.Rows[0]["PreferentialGross"].ToString();
                    row["MsgNum"] = dt.Rows[1]["MsgNum"].ToString();
                }
            }

            return retDt;
        }
        /// <summary>
        /// Unions every solrodorVipInfo row with a remapped projection of ERPTOP.dbo.s_vipcreg. For
        /// the UNION to work, solrodorVipInfo must match that projection's 29 columns in order, and
        /// the result takes its column names from solrodorVipInfo. UNION drops exact duplicate
        /// rows. The LIKE search applies only to the s_vipcreg branch. VipCardCode fills both {0}
        /// and {1}, so the card code text is also matched against cvipcode. An empty search string
        /// becomes '%%', which matches any non-null value.
        /// </summary>
        public override System.Data.DataTable GetVipCard(string DbName, string VipCardCode, string VipCardName, string VipCardPhone, string BeginDate, string EndDate, string STypeID_, string CardType, string CardZT)
        {
            System.Data.DataTable retTable = new System.Data.DataTable();
            StringBuilder strSql = new StringBuilder();
            strSql.Append(string.Format(@" 
                                                SELECT  a.*,b.Abbreviation,c.cVipTypeName FROM
                                               (
                                                SELECT  *
                                                        FROM   solrodorVipInfo where 1=1
                                                        union
                                                        
                                                SELECT    ROW_NUMBER() OVER ( ORDER BY VipCardCode ) AS Row,
                                                        vipcardcode,
                                                        '' as CardType,
                                                        idnum,
                                                        iden,
                                                        vipcardname,
                                                        mobile,
                                                        phone,
                                                        cvipcode,
                                                        dbirthday AS CarDBirthday,
                                                        glbirthday AS CarNBirthday,
                                                        ddbirthday,
                                                        gdbirthday,
                                                        issex,
                                                        dexpdate AS CarNExpDate,
                                                        '' as CardZT,
                                                        scusid,
                                                        idate AS CarDExpDate,
                                                        paycode AS CarPayCode,
                                                        aupdown,
                                                        '' as PassWord,
                                                        address,
                                                        comment,
                                                        cusid,
                                                        '' as CToMember,
                                                        '' as ChangeDate,
                                                        vipcardcode + '-' + vipcardname AS vipname,
                                                        '' as Abbreviation,
                                                        '' as cVipTypeName
                                                FROM    ERPTOP.dbo.s_vipcreg
                                                WHERE   ( 1 > 0 )
                                                        and ( vipcardcode like '%{0}%' or cvipcode like '%{1}%' or vipcardname like '%{2}%' or mobile like '%{3}%' )
                                              ) as a
                                              left join s_customerreg AS b ON a.scusid = b.cCusCode
                                               left join s_ViptypeClass AS c ON a.cvipcode = c.cViptypeCode
                                                         ", EscapeSqlLiteral(VipCardCode), EscapeSqlLiteral(VipCardCode), EscapeSqlLiteral(VipCardName), EscapeSqlLiteral(VipCardPhone)));

            // retTable is handed to the helper's sql_table, and whatever that call returns is
            // passed back to the caller.
            return SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), retTable);
        }
        /// <summary>
        /// Merges explicit recharge records with positive PreDeposit amounts from solrodorVipInfo
        /// into one list, giving both sources the same PayTypeID text. The filters apply to the
        /// merged alias columns CreatDate and VipCardCode.
        /// </summary>
        public override System.Data.DataTable GetVipCardRecharge(string DbName, string VipCardCode, string LoginId, string StratDate, string EndDate)
        {
            System.Data.DataTable retTable = new System.Data.DataTable();
            string strSql = "";
            string strSql1 = "";
            if (!string.IsNullOrEmpty(VipCardCode))
            {
                strSql1 = strSql1 + string.Format(" and  VipCardCode='{0}' ", EscapeSqlLiteral(VipCardCode));
            }
            // Both dates must be supplied, or no date filter is applied. The comparison is on
            // style-120 text, so a date-only EndDate sorts below any time after midnight on that
            // day. Such rows are excluded.
            if (!string.IsNullOrEmpty(StratDate) && !string.IsNullOrEmpty(EndDate))
            {
                strSql1 = strSql1 + string.Format(" and  convert(varchar(50),CreatDate,120)>='{0}' and  convert(varchar(50),CreatDate,120)<='{1}'     ", EscapeSqlLiteral(StratDate.ToString()), EscapeSqlLiteral(EndDate.ToString()));
            }
            strSql = string.Format(@"  
                                        select * from (
                                            select SaveDate as CreatDate, rmb RMoney, cVipCode as VipCardCode, '充值' PayTypeID from solrodorVipCardRecharge
                                            union all
                                              select ChangeDate as CreatDate,PreDeposit RMoney, cVipCode as VipCardCode,'充值' PayTypeID from solrodorVipInfo where PreDeposit>0
                                           )  as a where 1=1 {0}", strSql1);
            return SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), retTable);
        }
        /// <summary>
        /// In the inner union, VCardType 1 rows contribute rmb. VCardType 2 rows contribute the
        /// negative of rmb minus balanceRmb, with a null balance counted as 0; for example, 100 and
        /// 30 give -70. UNION also collapses identical rows before summing.
        /// </summary>
        public override System.Data.DataTable GetVipCardConsumption(string DbName, string VipCardCode, string LoginId, string StratDate, string EndDate, string CardType, string VipCardName, string VipCardPhone)
        {
            System.Data.DataTable retTable = new System.Data.DataTable();

            string strSql = "";
            string strSql1 = "";
            if (!string.IsNullOrEmpty(VipCardCode))
            {
                strSql1 = strSql1 + string.Format(" and  VipCardCode='{0}' ", EscapeSqlLiteral(VipCardCode));
            }
            if (!string.IsNullOrEmpty(StratDate) && !string.IsNullOrEmpty(EndDate))
            {
                strSql1 = strSql1 + string.Format(" and  convert(varchar(50),savetime,120)>='{0}' and  convert(varchar(50),savetime,120)<='{1}'     ", EscapeSqlLiteral(StratDate.ToString()), EscapeSqlLiteral(EndDate.ToString()));
            }

            strSql = string.Format(@" 
                                                SELECT  Sum(MarginTotal) Total ,VipCardCode,VipCardName,VipCardPhone FROM (SELECT cCusCode AS VipCardCode,cvipcode,rmb AS MarginTotal FROM  tlkjwvipcardconsu   where  VCardType=1 UNION
                                            SELECT cCusCode AS VipCardCode,cvipcode, -(rmb-ISNUll(balanceRmb,0)) AS MarginTotal FROM  tlkjwvipcardconsu where  VCardType=2) AS a 
                                                        where 1=1 {0}", strSql1);

            return SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), retTable);
        }
        /// <summary>
        /// Lists Shop_ShopImageBox rows, newest first. Each non-blank argument adds one AND
        /// condition. Trim decides blankness, but the untrimmed value is what goes into the SQL. A
        /// null argument makes Trim throw.
        /// </summary>
        public override System.Data.DataTable GetPhotoList(string DbName, string bdate, string edate, string imagetype, string userid, string btypeid, string sortid)
        {
            System.Data.DataTable retDt = new System.Data.DataTable();
            string strSql = "";
            string strSql1 = "";
            string strSql2 = "";
            if (bdate.Trim() != string.Empty)
            {
                strSql2 = string.Format(" AND createstamp >='{0}' ", EscapeSqlLiteral(bdate));
            }
            if (edate.Trim() != string.Empty)
            {
                strSql2 = strSql2 + string.Format(" AND  createstamp<= '{0}' ", EscapeSqlLiteral(edate));
            }
            if (btypeid.Trim() != string.Empty)
            {
                strSql2 = strSql2 + string.Format(@" AND scusid = '{0}' ", EscapeSqlLiteral(btypeid));
            }
            if (userid.Trim() != string.Empty)
            {
                strSql2 = strSql2 + string.Format(@" AND CreateBy ='{0}' ", EscapeSqlLiteral(userid));
            }
            if (imagetype.Trim() != string.Empty)
            {
                // imagetype is inserted as-is into the IN list, so the caller supplies it already
                // in SQL list form, such as 1,2.
                strSql1 = string.Format(@" AND imagetype IN ({0}) ", imagetype);
            }

            strSql = string.Format(@" SELECT * FROM  Shop_ShopImageBox WHERE 1=1 {0}{1} ORDER BY  createstamp DESC", strSql1, strSql2);
            return SQLDBManger.getDbHelper(DbName).sql_table(strSql, retDt);
        }
        /// <summary>
        /// A SignType of "2" reads the stock total detail view, and "0" reads the age view. Any
        /// other value leaves the table name empty.
        /// </summary>
        public override System.Data.DataSet GetListBySignType(string DbName, string strWhere, string SignType)
        {
            string tableName = "";
            if (SignType == "2")
            {
                tableName = " vw_StatViewStockTotalDetail2";
            }
            else if (SignType == "0")
            {
                tableName = " vw_StatViewAgeTtl2";
            }
            StringBuilder strSql = new StringBuilder();
            strSql.Append("SELECT * ");
            strSql.Append(" FROM " + tableName);
            // strWhere is appended verbatim after "where", so it must already be a complete SQL
            // condition. A null value makes Trim throw.
            if (strWhere.Trim() != string.Empty)
            {
                strSql.Append(" where " + strWhere);
            }
            // Both views must expose BNum and KNum, because rows are sorted by BNum ascending and
            // then KNum descending.
            strSql.Append(" ORDER BY BNum ASC,KNum DESC");
            return SQLDBManger.getDbHelper(DbName).Query(strSql.ToString());
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside a T-SQL '...' literal; for example,
        /// O'Neil becomes O''Neil. Null is returned as null, and string.Format renders that as
        /// empty text.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
