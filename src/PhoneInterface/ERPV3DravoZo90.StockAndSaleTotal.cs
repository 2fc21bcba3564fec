/*
 * Produces report and lookup data for a phone-facing interface, and each method picks its database
 * through SQLDBManger.getDbHelper(DbName). The sales and stock reports build SQL text by appending
 * fragments to a single StringBuilder. Caller values are embedded in that text only after
 * SqlEscape or SqlInList has quoted them. GetStockARTotalReport first loads the login's permission
 * flags with getUserPower and picks optional filter fragments from them. It then runs three
 * queries and copies figures from the second and third results into every row of the first;
 * GetSplit hands its work to a stored procedure, and GetTimes reads one stored setting with a
 * fixed fallback.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using DBUtility.DBManager;
using Newtonsoft.Json;

namespace DBUtility.PhoneInterface
{
    public partial class ERPV3DravoZo90 : BasePhoneInterface
    {
        /// <summary>
        /// Returns one row of sale and return totals for lines linked through Myerp2Day to rule
        /// stypeid, with day rows dated within the inclusive range BeginDate to EndDate. Each
        /// column is a conditional SUM: lines whose voucher type has IC '2' feed the Sell* columns
        /// and IC '-2' feed the SellR* columns, so lines of other voucher types are joined but add
        /// zero.
        /// </summary>
        public override System.Data.DataTable GetSaleTotalReport(string DbName, string stypeid, string BeginDate, string EndDate)
        {
            DataTable aTable = new DataTable();
            StringBuilder ccEE = new StringBuilder();

            string ystypeid = "";//部门权限
            string ckk = "";
            string pf = "";
            // Every sbN variable refers to the same builder ccEE, so each Append extends one
            // statement in source order. Append inserts no separator, which is why fragments begin
            // with spaces or end with a comma or space.
            StringBuilder sb = ccEE;
            sb.Append(("SELECT"));
            StringBuilder sb1 = ccEE;
            // ISNULL turns the NULL that SUM gives when no row matches into 0. With no GROUP BY
            // the query yields exactly one row, even for an empty date range.
            sb1.Append(("       ISNULL(SUM(CASE WHEN dbo.vchType.IC ='2' then dbo.Icitem.qtyprod else 0 END ),0) AS SellCount,"));// --สย,,数量
            StringBuilder sb2 = ccEE;
            // The original-price amount is computed per line as Qty times price, so a line of 3
            // units at 12.50 adds 37.50.
            sb2.Append(("       ISNULL(SUM(CASE WHEN dbo.vchType.IC ='2' THEN dbo.Icitem.Qty*dbo.ICItem.price ELSE 0 END ),0) AS SellAmount,"));// --สย,,原售价
            StringBuilder sb3 = ccEE;
            sb3.Append(("       ISNULL(SUM(CASE WHEN dbo.vchType.IC ='2' THEN dbo.Icitem.fcurDiscount ELSE 0 END ),0) AS SellDisc1Amount,"));// --สย,,优惠1
            StringBuilder sb4 = ccEE;
            sb4.Append(("       ISNULL(SUM(CASE WHEN dbo.vchType.IC ='2' THEN dbo.Icitem.fcurDiscount2 ELSE 0 END ),0) AS SellDisc2Amount,"));//--สย,,优惠2
            StringBuilder sb5 = ccEE;
            sb5.Append(("       ISNULL(SUM(CASE WHEN dbo.vchType.IC ='2' THEN dbo.Icitem.fcursum ELSE 0 END ),0) AS SellSaleAmount,"));// --สย,,实售价
            StringBuilder sb6 = ccEE;
            sb6.Append(("       ISNULL(SUM(CASE WHEN dbo.vchType.IC ='2' THEN dbo.Icitem.prereceipts ELSE 0 END),0) AS SellPreRecAmount,"));///--สย,,预收

            // The same six figures for return lines (IC '-2') follow; they are summed as stored,
            // not negated.
            StringBuilder sb7 = ccEE;
            sb7.Append(("       ISNULL(SUM(CASE WHEN dbo.vchType.IC ='-2' THEN dbo.Icitem.qtyprod else 0 END),0) AS SellRCount,"));// --สย,,数量
            StringBuilder sb8 = ccEE;
            sb8.Append(("       ISNULL(SUM(CASE WHEN dbo.vchType.IC ='-2' THEN dbo.Icitem.Qty*dbo.ICItem.price ELSE 0 END ),0) AS SellRAmount,") + "\r\n");//-- สย,退货,原售价
            StringBuilder sb9 = ccEE;
            sb9.Append(("       ISNULL(SUM(CASE WHEN dbo.vchType.IC ='-2' THEN dbo.Icitem.fcurDiscount ELSE 0 END ),0) AS SellRDisc1Amount,"));//--สย,退货,优惠1
            StringBuilder sb10 = ccEE;
            sb10.Append(("       ISNULL(SUM(CASE WHEN dbo.vchType.IC ='-2' THEN dbo.Icitem.fcurDiscount2 ELSE 0 END ),0) AS SellRDisc2Amount,"));// --สย,退货,优惠2
            StringBuilder sb11 = ccEE;
            sb11.Append(("       ISNULL(SUM(CASE WHEN dbo.vchType.IC ='-2' THEN dbo.Icitem.fcursum ELSE 0 END ),0) AS SellRSaleAmount,"));//--สย,退货,实售价
            StringBuilder sb12 = ccEE;
            sb12.Append(("       ISNULL(SUM(CASE WHEN dbo.vchType.IC ='-2' THEN dbo.Icitem.prereceipts ELSE 0 END),0) AS SellRPreRecAmount "));//;--สย,退货,预收退款
            StringBuilder sb13 = ccEE;
            // The date test sits inside the ON clause of an inner join, so day rows outside the
            // two bounds drop out along with their lines.
            sb13.Append(("FROM dbo.Myerp2Rule INNER JOIN dbo.Myerp2Day ON dbo.Myerp2Day.Myerp2RuleID_ = dbo.Myerp2Rule.Myerp2RuleID_"));
            StringBuilder sb14 = ccEE;
            // SqlEscape doubles single quotes, so a value such as a'b lands in the literal as
            // 'a''b'. The dates are embedded as text, leaving any conversion to SQL Server.
            sb14.Append(" AND myerp2day.dates between '" + SqlEscape(BeginDate) + "'");
            StringBuilder sb15 = ccEE;
            sb15.Append(" and '" + SqlEscape(EndDate) + "'" + "\r\n");
            StringBuilder sb16 = ccEE;
            sb16.Append(("       INNER JOIN dbo.Icitem ON dbo.Myerp2Day.DataCode_ = dbo.Icitem.Icitemid"));
            StringBuilder sb17 = ccEE;
            sb17.Append(("       INNER JOIN dbo.vchType ON dbo.Icitem.vchtype = dbo.vchType.VchType"));
            StringBuilder sb18 = ccEE;
            // A LEFT JOIN keeps lines that have no ICItemEx row, so this join cannot remove lines
            // from the totals.
            sb18.Append(("       LEFT JOIN dbo.ICItemEx ON dbo.Icitem.ICItemID = dbo.ICItemEx.ICItemID"));
            StringBuilder sb19 = ccEE;
            sb19.Append(("       INNER JOIN"));
            StringBuilder sb20 = ccEE;
            sb20.Append(("(SELECT "));
            StringBuilder sb21 = ccEE;
            // The derived table fd holds the day rows of rule stypeid. Both ON conditions must
            // hold, so a line counts only when its own day row belongs to that rule and its
            // ICItemID_FZ matches that row's ICItemID.
            sb21.Append(("ICItemID, Myerp2DayID_ FROM dbo.Myerp2Day WHERE   Myerp2RuleID_ = '" + SqlEscape(stypeid) + "') fd ON fd.ICItemID = Icitem.ICItemID_FZ and fd.myerp2dayid_ = myerp2day.myerp2dayid_"));
            StringBuilder sb22 = ccEE;
            sb22.Append((" WHERE     Inout IS NOT NULL"));
            StringBuilder sb23 = ccEE;
            sb23.Append(ystypeid + ckk + pf + "\r\n");


            // sql_table runs the finished text and fills aTable, and the result is returned
            // without further processing.
            System.Data.DataTable dt = SQLDBManger.getDbHelper(DbName).sql_table(ccEE.ToString(), aTable);

            return dt;
        }

        /// <summary>
        /// Fetches split data for one bill by running SF01_ERP_GetBill_Split91 with the operator,
        /// bill number and resolved bill type. Billtype.GetBillTypeid maps BillIndexType for the
        /// current EditionName. A blank or all-space mapping falls back to BillIndexType itself, so
        /// an unmapped index passes through as given.
        /// </summary>
        public override DataTable GetSplit(string DbName, string STYPEID_, string OperatorId, string BillNumberId, string BillIndexType, string jj)
        {
            string moshi = Billtype.GetBillTypeid(BillIndexType, EditionName);
            if (moshi.Trim() == "")
            {
                moshi = BillIndexType;
            }

            // These values travel as SqlParameter objects, so unlike the report queries they are
            // not quoted by hand.
            SqlParameter[] parameters ={
                                      new SqlParameter("@userid",OperatorId),//上传用户的ID
                                      new SqlParameter("@BillNumberid",BillNumberId),//单据的ID
                                      new SqlParameter("@bilType",moshi)//单据类型
            };
            DataTable dt = new DataTable();
            return SQLDBManger.getDbHelper(DbName).RunProcedure("SF01_ERP_GetBill_Split91", parameters, dt);
        }

        /// <summary>
        /// Builds a one-row receivables summary for the stock locations the login may see, then
        /// adds InvCost, ExamAmount and ProExamAmount columns filled from two further queries.
        /// stypeid and KTypeID_ are comma-separated lists, and an empty string skips that filter.
        /// Loginid "1" leaves every permission fragment empty.
        /// </summary>
        public override DataTable GetStockARTotalReport(string DbName, string stypeid, string KTypeID_, string Loginid)
        {
            // getUserPower fills PNum, BNum, KNum, ANum, SNum and ENum by reference. It must run
            // before the branches below, which read KNum, PNum, ANum and BNum.
            getUserPower(DbName, Loginid, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            DataTable aTable = new DataTable();
            StringBuilder ccEE = new StringBuilder();

            string ckk = "";
            string kt = "";
            string pf = "";

            if (stypeid.ToString() != "")
            {
                // pf keeps lines whose ICItemID_FZ points to an item with one of the listed
                // SupplyID values. SqlInList turns input such as 12, '34' into '12','34'.
                pf = String.Format(("  AND ICItemID_FZ IN (SELECT ICItem.ICItemID FROM ICItem WHERE ICItem.SupplyID IN ({0})) "), SqlInList(stypeid));
            }

            if (Loginid == "1")
            {
                ckk = ("");
            }
            else
            {
                // KNum "0" adds no location filter. Otherwise the login's approved StockPower rows
                // with an active position supply the allowed KTypeID values. When PNum is "0" the
                // test names KTypeID unqualified; otherwise it names T.KTypeID.
                if (KNum == "0")
                {
                    ckk = ("");

                }
                else if (PNum == "0")
                {
                    ckk = String.Format((" and (KTypeID in (SELECT S.KtypeID from  StockPower T left join E_KPower S on SnKeyID=T.SnKeyIDPower left join E_Position I on I.PositionID=S.PositionID where T.EmployeeID='{0}' and T.Approval=1 and I.StatusCode=1))"), SqlEscape(Loginid));
                }
                else
                {
                    ckk = String.Format((" and (T.KTypeID in (SELECT S.KtypeID from  StockPower T left join E_KPower S on SnKeyID=T.SnKeyIDPower left join E_Position I on I.PositionID=S.PositionID where T.EmployeeID='{0}' and T.Approval=1 and I.StatusCode=1))"), SqlEscape(Loginid));

                }

            }

            if (KTypeID_.ToString() != "")
            {
                // kt restricts the outer row T to the listed location IDs, each quoted by
                // SqlInList.
                kt = String.Format(("  AND (T.KTYPEID IN ({0}))"), SqlInList(KTypeID_));
            }
            StringBuilder sb = ccEE;
            sb.Append(("SELECT "));
            StringBuilder sb1 = ccEE;
            // Each AR column nets two sums: lines whose IC is '16392' or '1' minus lines whose IC
            // is '-16392' or '-1'. For example, lines of 5 and 2 under '1' and one of 3 under '-1'
            // give an ARQty of 4.
            sb1.Append(("      ISNULL(SUM(CASE WHEN dbo.vchType.IC IN ('16392','1') THEN dbo.Icitem.qty ELSE 0 END),0) - ISNULL(SUM(CASE WHEN dbo.vchType.IC IN ('-16392','-1') THEN dbo.Icitem.qty"));
            StringBuilder sb2 = ccEE;
            sb2.Append((" ELSE 0 END),0) AS ARQty,"));

            StringBuilder sb3 = ccEE;
            sb3.Append(("      ISNULL(SUM(CASE WHEN dbo.vchType.IC IN ('16392','1') THEN dbo.Icitem.PriSum ELSE 0 END),0) - ISNULL(SUM(CASE WHEN dbo.vchType.IC IN ('-16392','-1') THEN dbo.Icitem.PriSum"));
            StringBuilder sb4 = ccEE;
            sb4.Append((" ELSE 0 END),0) AS ARPriAmount,"));

            StringBuilder sb5 = ccEE;
            sb5.Append(("      ISNULL(SUM(CASE WHEN dbo.vchType.IC IN ('16392','1') THEN dbo.Icitem.DisRateSum ELSE 0 END),0) - ISNULL(SUM(CASE WHEN dbo.vchType.IC IN ('-16392','-1') THEN dbo.Icitem.DisRateSum"));
            StringBuilder sb6 = ccEE;
            sb6.Append((" ELSE 0 END),0) AS ARDisRateAmount,"));

            StringBuilder sb7 = ccEE;
            sb7.Append(("      ISNULL(SUM(CASE WHEN dbo.vchType.IC IN ('16392','1') THEN dbo.Icitem.Discount ELSE 0 END),0) - ISNULL(SUM(CASE WHEN dbo.vchType.IC IN ('-16392','-1') THEN dbo.Icitem.Discount"));
            StringBuilder sb8 = ccEE;
            sb8.Append((" ELSE 0 END),0) AS ARDiscountAmount,"));

            StringBuilder sb9 = ccEE;
            sb9.Append(("      ISNULL(SUM(CASE WHEN dbo.vchType.IC IN ('16392','1') THEN dbo.ICItemEx.PayRate ELSE 0 END),0) - ISNULL(SUM(CASE WHEN dbo.vchType.IC IN ('-16392','-1') "));
            StringBuilder sb10 = ccEE;
            sb10.Append((" THEN dbo.ICItemEx.PayRate ELSE 0 END),0) AS ARPayRateAmount,"));

            StringBuilder sb11 = ccEE;
            sb11.Append(("      ISNULL(SUM(CASE WHEN dbo.vchType.IC IN ('16392','1') THEN dbo.Icitem.Payment ELSE 0 END),0) - ISNULL(SUM(CASE WHEN dbo.vchType.IC IN ('-16392','-1') THEN dbo.Icitem.Payment ELSE 0 END),0) "));
            StringBuilder sb12 = ccEE;
            sb12.Append(("AS ARPaymentAmount,"));

            StringBuilder sb13 = ccEE;
            sb13.Append(("      ISNULL(SUM(CASE WHEN dbo.vchType.IC IN ('16392','1') THEN dbo.Icitem.PayFlag ELSE 0 END),0) - ISNULL(SUM(CASE WHEN dbo.vchType.IC IN ('-16392','-1') THEN dbo.Icitem.PayFlag ELSE 0 END),0) "));
            StringBuilder sb14 = ccEE;
            sb14.Append(("AS ARPayFlagAmount,"));

            StringBuilder sb23 = ccEE;
            // ARReceivables nets RecBill.Amount between the '16394'/'4' and '-16394'/'-4' groups.
            // A line without a RecBill row adds nothing, because the LEFT JOIN yields NULL and SUM
            // skips it.
            sb23.Append(("      ISNULL(SUM(CASE WHEN dbo.vchType.IC IN ('16394','4') THEN dbo.RecBill.Amount ELSE 0 END),0) - ISNULL(SUM(CASE WHEN dbo.vchType.IC IN ('-16394','-4') THEN dbo.RecBill.Amount ELSE 0 END),0) "));
            StringBuilder sb24 = ccEE;
            sb24.Append(("AS ARReceivables "));

            StringBuilder sb25 = ccEE;
            sb25.Append(("FROM         dbo.ICItem T "));
            StringBuilder sb26 = ccEE;
            sb26.Append(("INNER JOIN dbo.Icitem ON dbo.Icitem.KTypeID=T.KTypeID   "));
            StringBuilder sb27 = ccEE;
            sb27.Append(("INNER JOIN  dbo.vchType ON dbo.Icitem.vchtype=dbo.vchType.VchType  "));
            StringBuilder sb30 = ccEE;
            sb30.Append(("LEFT JOIN   dbo.RecBill ON dbo.RecBill.ICItemID=dbo.Icitem.ICItemID     "));
            StringBuilder sb31 = ccEE;
            sb31.Append(("LEFT JOIN   dbo.ICItemEx ON (ICItemEx.ICItemID=ICItem.ICItemID)           "));
            StringBuilder sb32 = ccEE;
            sb32.Append("" + "\r\n");
            StringBuilder sb33 = ccEE;
            // T must be approved and active. The fragments ckk, the class test, kt and pf follow,
            // and each starts with AND, so any of them may be empty.
            sb33.Append(("WHERE      T.Approval = 1   " + "\r\n"));
            StringBuilder sb34 = ccEE;
            sb34.Append(("AND T.StatusCode = 1  " + "\r\n"));
            StringBuilder sb35 = ccEE;
            sb35.Append(ckk + "\r\n");
            StringBuilder sb36 = ccEE;
            // Only voucher types classified 'D' reach the sums, so the IC groups above count only
            // within that class.
            sb36.Append(("AND dbo.vchType.Classify IN('D')   " + "\r\n"));
            StringBuilder sb37 = ccEE;
            sb37.Append(kt + pf);
            // Query returns a DataSet whose first table holds the single aggregate row; later
            // steps add columns to this table, not rows.
            aTable = SQLDBManger.getDbHelper(DbName).Query(ccEE.ToString()).Tables[0];
            // Added columns are typed as strings and receive the ToString() text of the other
            // queries' cells.
            if (!aTable.Columns.Contains(("InvCost")))
            {
                DataColumn dc = aTable.Columns.Add(("InvCost"), Type.GetType(("System.String")));
            }

            // A fresh builder starts the second query; appending to ccEE would extend the first
            // statement instead.
            ccEE = new StringBuilder();
            string ckk2 = "";
            if (Loginid == "1")
            {
                ckk2 = "";
            }
            else
            {
                // ANum "0" limits the valuation to approved, active items. Otherwise an item also
                // needs an ICPrice row of a price type granted to the login in EmpPricePower. That
                // row must also meet fixed price-type and currency tests, have a check date in the
                // current year and month, and have a positive price.
                if (ANum == "0")
                {
                    ckk2 = ("AND ICItem.StatusCode=1 AND ICItem.Approval=1");
                }
                else
                {
                    ckk2 = "AND ICItem.StatusCode=1 AND ICItem.Approval=1 AND " + (" EXISTS(SELECT  ICItemID FROM ICPrice WHERE ICPrice.Flag & 2=0 AND ([ICPrice].ICItemID=[ICItem].ICItemID  AND [ICPrice].ICItemID=ICItem.ICItemID) AND ICItemID IN(SELECT ICItemID FROM  ICPrice WHERE ICPriceType=13305 AND ICPrice.Flag & 2=0 AND CurrencyID=80 AND YEAR(ChkDate)=YEAR(GETDATE()) AND MONTH(ChkDate)=MONTH(GETDATE()) AND Price>0 AND ICPrice.ICPriceTypeID_ IN(SELECT SnKeyIDPower FROM EmpPricePower WHERE EmployeeID='" + SqlEscape(Loginid) + "' AND Approval=1)))");
                }
            }
            StringBuilder sb38 = ccEE;
            // WHERE 1=1 lets ckk2 be empty or begin with AND. The sum of InvCalc times Quantity is
            // rounded to two decimal places by the CAST.
            sb38.Append(("SELECT CAST(SUM(InvCalc*Quantity) AS DECIMAL(18,2)) AS InvCost FROM ICItem  WHERE 1=1 " + "\r\n"));
            StringBuilder sb39 = ccEE;
            sb39.Append(("" + ckk2 + "\r\n"));
            //查询数据
            string SQLWB = ccEE.ToString();
            DataTable dtWB = SQLDBManger.getDbHelper(DbName).Query(SQLWB).Tables[0];

            // This aggregate has no GROUP BY, so it returns one row. If nothing matches, InvCost
            // is NULL, and DBNull.ToString() stores an empty string in each row.
            if (dtWB.Rows.Count > 0)
            {
                //数据加载到表
                foreach (DataRow rr in aTable.Rows)
                {
                    rr[("InvCost")] = dtWB.Rows[0][("InvCost")].ToString();
                }
            }
            if (!aTable.Columns.Contains(("ExamAmount")))
            {
                DataColumn dc = aTable.Columns.Add(("ExamAmount"), Type.GetType(("System.String")));
            }
            if (!aTable.Columns.Contains(("ProExamAmount")))
            {
                DataColumn dc = aTable.Columns.Add(("ProExamAmount"), Type.GetType(("System.String")));
            }
            ccEE = new StringBuilder();
            string ip2 = "";
            string ckk3 = "";
            if (Loginid == "1")
            {
                ip2 = "";
            }
            else
            {
                // When BNum is "0", only ip2 is set. Otherwise ip2 joins on a different column,
                // and ckk3 adds a test that the item's fitemid falls in a group the login holds in
                // EmpBUPower.
                if (BNum == "0")
                {
                    ip2 = "left join icitem on icitem.StatusCode=1 and icitem.Approval=1 and hsd.ICItemID_Down_ = ICItem.ICItemID ";
                }
                else
                {
                    ip2 = ("left join Icitem on Icitem.StatusCode=1 and Icitem.Approval=1 and hsd.Sourceid_Down_ = Icitem.ICItemID");
                    ckk3 = String.Format((" AND EXISTS ( SELECT 1 FROM dbo.ICItem  WHERE ICItem.Flag & 10 = 0 AND Icitem.ICItemID=ICItem.ICItemID  AND  ICItem.fitemid IN(SELECT ICItem.FItemID FROM ICItem  WHERE ICItem.FItemID<>'' AND ICItem.GroupID IN(SELECT GroupSonID FROM EmpBUPower WHERE EmployeeID='{0}' AND Approval=1))) "), SqlEscape(Loginid));

                }

            }
            StringBuilder sb40 = ccEE;
            // Sums confirmed XSCR money and Subsidy per voucher type. Rows with a non-empty
            // Direction and voucher type 20496 are left out.
            sb40.Append(("SELECT    dbo.vchType.vchType,SUM(money) AS ExamAmount,SUM(Subsidy) AS ProExamAmount FROM   " + "\r\n"));
            StringBuilder sb41 = ccEE;
            sb41.Append(("(SELECT VchType,  money,  Subsidy FROM  XSCR WHERE  Confirm = 1 AND (Direction IS NULL OR Direction='')) hsd " + "\r\n"));
            ccEE.Append(("INNER JOIN dbo.vchType ON hsd.VchType = dbo.vchType.VchType AND hsd.vchtype<>20496 " + "\r\n"));
            ccEE.Append("    " + ip2 + "  LEFT JOIN gzkh ON gzkh.ID_=hsd.IDNumbers" + "\r\n");
            StringBuilder sb42 = ccEE;
            // WHERE 1=1 lets ckk3 be empty or begin with AND.
            sb42.Append(("WHERE   1=1" + ckk3 + "\r\n"));
            StringBuilder sb43 = ccEE;
            sb43.Append(("GROUP BY dbo.vchType.vchType" + "\r\n"));
            StringBuilder sb44 = ccEE;
            sb44.Append("");

            SQLWB = ccEE.ToString();
            dtWB = SQLDBManger.getDbHelper(DbName).Query(SQLWB).Tables[0];

            // This query groups by voucher type, so it can return zero rows, and then the two new
            // columns stay DBNull. Otherwise only the first group's sums are copied into every
            // row.
            if (dtWB.Rows.Count > 0)
            {

                //数据加载到表
                foreach (DataRow rr in aTable.Rows)
                {
                    rr[("ExamAmount")] = dtWB.Rows[0][("ExamAmount")].ToString();
                    rr[("ProExamAmount")] = dtWB.Rows[0][("ProExamAmount")].ToString();
                }
            }

            return aTable;
        }

        /// <summary>
        /// Reads one system setting, converted to varchar(20), through sqltoname from column 0. An
        /// empty result yields a fixed fallback timestamp text, and any other text is returned as
        /// read.
        /// </summary>
        public override string GetTimes(string DbName)
        {           
            string a= SQLDBManger.getDbHelper(DbName).sqltoname("SELECT  cast( Interfacevalue as varchar(20) )  FROM   IFCSystemValue where FunctionId_=507 and SystemParaID_=105", 0);
            if (a.Length==0)
            {
                return "4009-12-12 12:12:12";
            }
            else
                return a;
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a '...' SQL literal, so a'b
        /// becomes a''b. Null stays null, and the callers' string concatenation then inserts
        /// nothing.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Turns a comma-separated list into quoted literals for an IN clause. Each item is trimmed
        /// of spaces, then of surrounding single quotes, then escaped and re-quoted, so 7, '8'
        /// gives '7','8'. An empty string gives '', because Split returns one empty item.
        /// </summary>
        private static string SqlInList(string value)
        {
            return string.Join(",", value.Split(',').Select(v => "'" + SqlEscape(v.Trim().Trim('\'')) + "'").ToArray());
        }
    }
}
