/*
 * Builds SQL Server report queries for one business partner's payables, runs each through the
 * DbHelper chosen by DbName and returns the DataTable it fills. GetPayableList sums outstanding
 * stock-detail value, with positive and negative remainders kept apart, plus client-account
 * balances for a date range. It then walks the rows keeping a running balance that starts from
 * GetQiChuyingfu and GetBeforeyingfu. GetXuyifang and GetWeifang build single-day statements for
 * edate and find partners by a name fragment through LIKE subqueries, doubling single quotes in
 * caller strings before splicing them into the SQL text.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;

namespace DBUtility.PhoneInterface
{
    public partial class LanriRix : BasePhoneInterface
    {
        /// <summary>
        /// Returns one row per union branch and group for partner BTypeID_ whose ChkDate falls in
        /// the range, plus two computed columns: YingfuFinal, a running payable balance, and
        /// PrePayable2, the opening balance that running total starts from.
        /// </summary>
        public override DataTable GetPayableList(string DbName, string STypeID_, string starttime, string endtime, string BTypeID_)
        {
            DataTable list = new DataTable();
            StringBuilder stringBuilder = new StringBuilder();
            // First branch: checked stock-detail lines that still have quantity outstanding
            // (ABS(Qty) greater than Done), valued at PlanPrice.
            stringBuilder.Append("Select A.[BTypeID] as BTypeID, A.[BTypeFullName] as BTypeFullName,");
            stringBuilder.Append("    A.[Payable] as YingfuFirst , B.[TotalMoney] as TotalMoney, ");
            // This subquery has no date filter and ignores ChkValue, so PrePayable covers all
            // outstanding stock-detail lines of the partner, not only those in the range.
            stringBuilder.Append("    (select Sum(Payable-Done) from tb_StockDetail where BTypeID=A.BTypeID");
            stringBuilder.Append(" and (ABS(Qty) - Done)>0");
            stringBuilder.Append(" ) as PrePayable,");
            stringBuilder.Append("    sum( (ABS(Qty) - Done) * PlanPrice ) as Yingfu");
            stringBuilder.Append(" From [tb_BusinessType] A");
            stringBuilder.Append(" inner join tb_StockDetail B on A.BTypeID = B.BTypeID");
            stringBuilder.Append(" WHERE B.[ChkValue]=1 ");
            // DateDiff by day makes both ends inclusive and ignores time of day: ChkDate must fall
            // on or after the starttime day and on or before the endtime day.
            stringBuilder.AppendFormat(" and DateDiff(day, '{0}', B.ChkDate)>=0 and DateDiff(day, '{1}', B.ChkDate)<=0 ", starttime.Replace("'", "''"), endtime.Replace("'", "''"));
            stringBuilder.Append(" AND (ABS(B.Qty) - B.Done)>0 ");
            // Doubling single quotes keeps the value inside its SQL string literal; for example
            // O'Neil becomes O''Neil.
            stringBuilder.Append(" AND B.[BTypeID]='" + BTypeID_.Replace("'", "''") + "'");
            // TotalMoney is in the grouping, so lines with different TotalMoney values give
            // separate rows for the same partner.
            stringBuilder.Append(" Group By A.[BTypeID],A.[BTypeName],B.TotalMoney,A.[BTypeFullName],A.[Payable]");
            stringBuilder.Append(" union all");
            stringBuilder.Append(" Select A.[BTypeID] as BTypeID, A.[BTypeFullName] as BTypeFullName,");
            stringBuilder.Append("    A.[Payable] as YingfuFirst , B.[TotalMoney] as TotalMoney, ");
            stringBuilder.Append("    (select Sum(Payable-Done) from tb_StockDetail where BTypeID=A.BTypeID");
            stringBuilder.Append(" and (ABS(Qty) - Done)>0 ");
            stringBuilder.Append(" ) as PrePayable,");
            // Second branch takes lines where Done exceeds ABS(Qty); negating the remainder turns
            // that overshoot into a positive amount, e.g. Qty 5, Done 7, PlanPrice 10 gives
            // -(5-7)*10 = 20.
            stringBuilder.Append(" sum( -(ABS(Qty) - Done) * PlanPrice ) as Yingfu");
            stringBuilder.Append(" From [tb_BusinessType] A");
            stringBuilder.Append(" inner join tb_StockDetail B on A.BTypeID = B.BTypeID");
            stringBuilder.Append(" WHERE B.[ChkValue]=1 ");
            stringBuilder.AppendFormat(" and DateDiff(day, '{0}', B.ChkDate)>=0 and DateDiff(day, '{1}', B.ChkDate)<=0 ", starttime.Replace("'", "''"), endtime.Replace("'", "''"));
            stringBuilder.Append(" AND (ABS(B.Qty) - B.Done)<0 ");
            stringBuilder.Append(" AND B.[BTypeID]='" + BTypeID_.Replace("'", "''") + "'");
            stringBuilder.Append(" Group By A.[BTypeID],A.[BTypeName],B.TotalMoney,A.[BTypeFullName],A.[Payable]");
            stringBuilder.Append(" union all");
            stringBuilder.Append(" Select A.[BTypeID] as BTypeID, A.[BTypeFullName] as BTypeFullName,");
            stringBuilder.Append("    A.[Payable] as YingfuFirst , B.[TotalMoney] as TotalMoney, ");
            // Third branch reads client-account entries, skipping rows with Remark '收款' and rows
            // whose YingfuMoney + PayPercentage - Yingshou nets to zero; the same filter is
            // repeated in the subquery and the outer WHERE.
            stringBuilder.Append("    (select Sum(Payable-Done) ");
            stringBuilder.Append("  from tb_ClientAccounts where BTypeID=A.BTypeID");
            stringBuilder.Append("    AND Remark<>'收款' and YingfuMoney + PayPercentage - Yingshou<>0");
            stringBuilder.Append(" ) as PrePayable,");
            stringBuilder.Append(" sum( YingfuMoney + PayPercentage - Yingshou ) as Yingfu");
            stringBuilder.Append(" From [tb_BusinessType] A");
            stringBuilder.Append(" inner join tb_ClientAccounts B on A.BTypeID = B.BTypeID");
            stringBuilder.Append(" WHERE B.[ChkValue]=1 ");
            stringBuilder.AppendFormat(" and DateDiff(day, '{0}', B.ChkDate)>=0 and DateDiff(day, '{1}', B.ChkDate)<=0 ", starttime.Replace("'", "''"), endtime.Replace("'", "''"));
            stringBuilder.Append("  AND Remark<>'收款' and YingfuMoney + PayPercentage - Yingshou<>0");
            stringBuilder.Append(" AND B.[BTypeID]='" + BTypeID_.Replace("'", "''") + "'");
            stringBuilder.Append(" Group By A.[BTypeID],A.[BTypeName],B.TotalMoney,A.[BTypeFullName],A.[Payable]");
            // ORDER BY applies to the whole union, so rows from all three branches are sorted
            // together by BTypeID descending.
            stringBuilder.Append(" Order By BTypeID Desc");
            list = DBManager.SQLDBManger.getDbHelper(DbName).sql_table(stringBuilder.ToString(), list);

            // The two result columns are added only if absent, so a query that already returned
            // them keeps its own definition.
            if (!list.Columns.Contains("PrePayable2"))
                list.Columns.Add("PrePayable2", typeof(decimal));
            if (!list.Columns.Contains("YingfuFinal"))
                list.Columns.Add("YingfuFinal", typeof(decimal));
            decimal PrePayable2 = 0, stockFinalMoney = 0, ClientAccountsFir = 0, qichuYingfu = 0;
            decimal Yingfu = 0; decimal DrawBankMoney = 0;

            // The opening payable is read from the first cell; decimal.Parse throws if that cell
            // is empty or not numeric.
            DataTable dt = GetQiChuyingfu(DbName, BTypeID_);
            qichuYingfu = decimal.Parse(dt.Rows[0][0].ToString());
            DataTable dts = GetBeforeyingfu(DbName, BTypeID_, starttime);
            // An empty first cell, such as a NULL sum with no earlier entries, leaves
            // ClientAccountsFir at zero.
            if (dts.Rows[0][0].ToString() != "")
            {
                ClientAccountsFir = decimal.Parse(dts.Rows[0][0].ToString());
            }
            // The starting balance is the opening payable plus the amount accrued before
            // starttime; PrePayable2 keeps this value while Yingfu moves on.
            Yingfu = ClientAccountsFir + qichuYingfu;
            PrePayable2 = Yingfu;
            foreach (DataRow dr in list.Rows)
            {
                // Running total in row order: start 150, row Yingfu 30 with PrePayable 10 gives
                // 170, next row Yingfu -5 with empty PrePayable gives 165.
                Yingfu = Yingfu + decimal.Parse(dr["Yingfu"].ToString()) - (dr["PrePayable"].ToString() == "" ? 0 : decimal.Parse(dr["PrePayable"].ToString()));
                dr["YingfuFinal"] = Yingfu;
                // Every row gets the same PrePayable2, the balance before the first row.
                dr["PrePayable2"] = PrePayable2;

            }
            return list;
        }
        /// <summary>
        /// Returns a statement for the single day edate with labelled aggregate rows:
        /// client-account balances, stock-detail payables and returns before and on that day, and
        /// receipts and point redemptions.
        /// </summary>
        public override DataTable GetXuyifang(string ename, string edate, string DbName)
        {
            DataTable dt = new DataTable();
            string strsql = "";
            string strx = "";
            string strxx = "";
            ename = ename.Replace("'", "''");
            edate = edate.Replace("'", "''");
            // strx matches partners whose name contains ename and whose parent has shorthand 500;
            // strxx matches any partner whose name contains ename.
            if ((ename).Trim() != "")
            {
                strx = @"SELECT BTypeID FROM  tb_BusinessType a WHERE BTypeName LIKE '%" + ename + "%' AND ParentID IN (SELECT BTypeID FROM  tb_BusinessType WHERE shorthand = 500 ) ";
                strxx = @" select  A.BTypeID from  tb_BusinessType a
                     WHERE BTypeName LIKE '%" + ename + "%' ";      
            }
            // Each union part is an aggregate without GROUP BY, so it gives exactly one row even
            // with no matches, with NULL sums and NULL ChkDate; client-account parts use strx,
            // stock-detail parts use strxx. DateDiff(day, edate, ChkDate) between 0 and 0 means
            // the same day as edate, and below 0 means earlier. Receipt and redemption rows sum
            // 0-Done, making paid amounts negative.
            strsql = string.Format(@" select  '' as Code,CONVERT(VARCHAR(10), MAX(ChkDate), 23) AS ChkDate,'前期应付' BTypeName, round(sum(YingfuMoney+PayPercentage-Yingshou), 2) as Sales,0 as Amount, round(sum(YingfuMoney+PayPercentage-Yingshou), 2) as Payable from tb_ClientAccounts where BTypeID in ({1}) union all "+
                    "select ''as Code, CONVERT(VARCHAR(10), MAX(ChkDate), 23) AS ChkDate,'本期应付' as BTypeName,round(sum(YingfuMoney+PayPercentage-Yingshou), 2) as Sales,0 as Amount, round(sum(YingfuMoney+PayPercentage-Yingshou), 2) as Payable from tb_ClientAccounts where  DateDiff(day, '{0}', ChkDate) >=0 and DateDiff(day,'{0}', ChkDate)<=0 and BTypeID in ({1})"+
                    "Union all"+
                    @" Select  '' as Code,CONVERT(VARCHAR(10), MAX(A.ChkDate), 23) AS ChkDate,'前期应付' BTypeName,round(sum((ABS(Qty) - Done) * PlanPrice), 2) as Sales,round(sum((ABS(Qty) )), 2) AS Amount,round(sum((ABS(Qty) - Done) * PlanPrice), 2) as Payable From tb_StockDetail A  inner join  tb_StockList B on A.STypeID = B.STypeID"+
                    " WHERE B.[ChkValue]=1 and DateDiff(day, '{0}', A.ChkDate)<0  AND (ABS(A.Qty) - A.Done)>0   AND A.[BTypeID] in ({2})"+
                    "Union all " +
                    @" Select  '' as Code,CONVERT(VARCHAR(10), MAX(A.ChkDate), 23) AS ChkDate,'本期应付' BTypeName,round(sum((ABS(Qty) - Done) * PlanPrice), 2) as Sales,round(sum((ABS(Qty) )), 2) AS Amount,round(sum((ABS(Qty) - Done) * PlanPrice), 2) as Payable From tb_StockDetail A  inner join  tb_StockList B on A.STypeID = B.STypeID"+
                    " WHERE B.[ChkValue]=1 and DateDiff(day, '{0}', A.ChkDate)>=0 and DateDiff(day, '{0}', A.ChkDate)<=0  AND (ABS(A.Qty) - A.Done)>0   AND A.[BTypeID] in ({2})"+
                    "Union all"+
                    @" Select  '' as Code,CONVERT(VARCHAR(10), MAX(A.ChkDate), 23) AS ChkDate, '前期应退' BTypeName,round( sum(-(ABS(Qty) - Done) * PlanPrice), 2) as Sales,round(sum((ABS(Qty) )), 2) AS Amount, round( sum(-(ABS(Qty) - Done) * PlanPrice), 2) as Payable From tb_StockDetail A  inner join  tb_StockList B on A.STypeID = B.STypeID"+
                    " WHERE B.[ChkValue]=1 and DateDiff(day, '{0}', A.ChkDate)<0 AND (ABS(A.Qty) - A.Done)<0   AND A.[BTypeID] in ({2})"+
                    "union all"+
                    @" Select  '' as Code,CONVERT(VARCHAR(10), MAX(A.ChkDate), 23) AS ChkDate,'本期应退' BTypeName,round(sum(-(ABS(Qty) - Done) * PlanPrice), 2) as Sales, round(sum((ABS(Qty) )), 2) AS Amount,round(sum(-(ABS(Qty) - Done) * PlanPrice), 2) as Payable From tb_StockDetail A  inner join  tb_StockList B on A.STypeID = B.STypeID"+
                    " WHERE B.[ChkValue]=1 and DateDiff(day, '{0}', A.ChkDate)>=0 and DateDiff(day, '{0}', A.ChkDate)<=0    AND (ABS(A.Qty) - A.Done)<0   AND A.[BTypeID] in ({2})"+
                    "Union all"+
                    @" select  '' as Code,CONVERT(VARCHAR(10), MAX(ChkDate), 23) AS ChkDate,'卡款＆货款' as BTypeName,round(sum(0-Done), 2) as Sales,0 as Amount, round(sum(0-Done), 2) as Payable from tb_ClientAccounts where  DateDiff(day, '{0}', ChkDate) >=0 and DateDiff(day, '{0}', ChkDate)<=0 and Remark = '收款'  and BTypeID in ({1}) union all select  '' as Code, CONVERT(VARCHAR(10), MAX(ChkDate), 23) AS ChkDate, '积分抵现' as BTypeName,round(sum(0-Done),2) as Sales, 0 as Amount, round(sum(0-Done), 2) as Payable from tb_ClientAccounts where  DateDiff(day, '{0}', ChkDate) >=0 and DateDiff(day, '{0}', ChkDate) <=0 and Remark = '积分兑换'  and BTypeID in ({1}) ORDER BY ChkDate", edate, strx, strxx);//查本期应付所有退收款单语句
            // CONVERT style 23 has already formatted ChkDate as yyyy-mm-dd text, so the final
            // ORDER BY ChkDate sorts those strings.
            return DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strsql.ToString(), dt);
        }

        /// <summary>
        /// Returns rental-stock and client-account rows for the day edate, picking one of three
        /// query shapes from a probe of rental totals.
        /// </summary>
        public override DataTable GetWeifang(string ename, string edate, string DbName)
        {
            DataTable dt = new DataTable();
            string strsql = "";
            string strx = "";
            string strxx = "";
            ename = ename.Replace("'", "''");
            edate = edate.Replace("'", "''");
            // The probe sums rental-stock Amount up to and including edate for partners under
            // shorthand 500 that are not removed and belong to customer type ename; here ename is
            // used as a CTypeID, not a name fragment.
            string strxs = string.Format(@"select  isnull(sum(amount), '0') Jm from  tb_rentstock h inner join  tb_BusinessType c on c.BTypeId = h.BTypeId where DateDiff(day, '{0}', h.ChkDate) <= 0 and c.shorthand = 500 and c.isRemoved = 0 and h.BTypeID in (SELECT BTypeID FROM tb_customertype where CTypeID = '{1}')", edate, ename);
            if ((ename).Trim() != "")
            {
                strx = @"SELECT BTypeID FROM  tb_BusinessType a WHERE BTypeName LIKE '%" + ename + "%' AND ParentID IN (SELECT BTypeID FROM  tb_BusinessType WHERE shorthand = 500 ) ";
                strxx = @" select  A.BTypeID from  tb_BusinessType a
                     WHERE BTypeName LIKE '%" + ename + "%' ";
            }
            System.Data.DataTable dts = new System.Data.DataTable();
            dts =DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strxs.ToString(), dts);
            // An aggregate with no GROUP BY returns one row, and isnull turns an empty sum into
            // zero, so the first branch is chosen whenever that row comes back.
            if (dts.Rows.Count > 0)
            {
                if (dts.Rows[0][0].ToString() != "")
                {
                    // Union columns are matched by position, so in the rental-deduction part
                    // Sum(h.Amount) lands in the Payable column even though it is aliased Amount,
                    // and Sum(h.Sales) fills Sales. The first part filters by strx only when a
                    // name fragment was given.
                    strsql = string.Format(@"SELECT * FROM (select A.CName as BTypeName,  0 Sales ,'' as Code,CONVERT(VARCHAR(10), d.ChkDate, 23) AS ChkDate, sum(d.Amount) as Amount,  '0' as  Payable FROM  tb_rentstock d  left join  tb_BusinessType A on  d.BTypeId=A.BTypeId left join  tb_CustomerType b on  b.BTypeId=A.BTypeId left join  tb_CustomerGroup c on  c.CTypeId=b.CTypeId where  DateDiff(day, '{0}', d.ChkDate)<=0 {1} GROUP BY d.Remark)Z " +
                          "UNION ALL SELECT '租机扣减',Sum(h.Sales),'相关编码',CONVERT(VARCHAR(10), h.ChkDate, 23) ChkDate,0 Amount, Sum(h.Amount) Amount from  tb_rentstock h inner join  tb_BusinessType c on c.BTypeId = h.BTypeId where h.BTypeId in({2}) and DateDiff(day, '{0}', h.ChkDate) >=0 and DateDiff(day, '{0}', h.ChkDate)<=0 and c.shorthand = 500 and c.isRemoved = 0 GROUP BY CONVERT(VARCHAR(10), h.ChkDate, 23) " +
                          "union all select BTypeName BTypeName, Sum(Payable) Sales,'' as Code,ChkDate ChkDate,0 Amount, Sum(Payable) as Payable from tb_ClientAccounts where  DateDiff(day, '{0}', ChkDate) >=0 and DateDiff(day, '{0}', ChkDate)<=0 and BTypeID in ({2}) Group by ChkDate,Remark order by ChkDate ", edate, (strx == "" ? "" : " and d.BTypeId in (" + strx + ")"), strxx);//查截止日期应收账款所有单据语句
                }
                else
                {
                    // Differs from the first branch by taking client-account partners from
                    // tb_Assistant rows with ATypeID '2210' instead of the name match.
                    strsql = string.Format(@" SELECT * FROM (select A.CName as BTypeName,  0 Sales ,'' as Code,CONVERT(VARCHAR(10), d.ChkDate, 23) AS ChkDate, sum(d.Amount) as Amount,  '0' as   Payable FROM  tb_rentstock d  left join  tb_BusinessType A on  d.BTypeId=A.BTypeId left join  tb_CustomerType b on  b.BTypeId=A.BTypeId left join  tb_CustomerGroup c on  c.CTypeId=b.CTypeId where  DateDiff(day, '{0}', d.ChkDate)<=0 {1} GROUP BY d.Remark)Z " +
                          "UNION ALL SELECT '租机扣减',Sum(h.Sales),'相关编码',CONVERT(VARCHAR(10), h.ChkDate, 23) ChkDate,0 Amount, Sum(h.Amount) Amount from  tb_rentstock h inner join  tb_BusinessType c on c.BTypeId = h.BTypeId where h.BTypeId in({2}) and DateDiff(day, '{0}', h.ChkDate) >=0 and DateDiff(day, '{0}', h.ChkDate)<=0 and c.shorthand = 500 and c.isRemoved = 0 GROUP BY CONVERT(VARCHAR(10), h.ChkDate, 23) " +
                          "union all select BTypeName BTypeName, Sum(Payable) Sales,'' as Code,ChkDate ChkDate,0 Amount,Sum(Payable) as Payable  from tb_ClientAccounts where  DateDiff(day, '{0}', ChkDate) >=0 and DateDiff(day, '{0}', ChkDate)<=0 and BTypeID in((select BTypeID from tb_Assistant where ATypeID='2210')) Group by ChkDate,Remark order by ChkDate ", edate, strx);//查截止日期应收账款所有单据语句

                }
            }
            else
            {
                // With no probe row, only the day's rental deductions and the tb_Assistant
                // client-account rows are returned, with no cumulative rental part.
                strsql = string.Format(@" select '租机扣减',0 Sales ,'相关编码',CONVERT(VARCHAR(10), h.ChkDate, 23) ChkDate, Sum(h.Amount) Amount,0 as Payable from  tb_rentstock h inner join  tb_BusinessType c on h.BTypeId = c.BTypeId where h.BTypeId in({1}) and DateDiff(day, '{0}', h.ChkDate) >=0 and DateDiff(day, '{0}', h.ChkDate)<=0 and c.shorthand = 500 and c.isRemoved = 0 GROUP BY CONVERT(VARCHAR(10), h.ChkDate, 23) " +
                    "union all select BTypeName BTypeName, Sum(Payable) Sales, '' as Code,ChkDate ChkDate,0 Amount,Sum(Payable) as Payable  from tb_ClientAccounts where  DateDiff(day, '{0}', ChkDate) >=0 and DateDiff(day, '{0}', ChkDate)<=0 and BTypeID in((select BTypeID from tb_Assistant where ATypeID='2210')) Group by ChkDate,Remark order by ChkDate", edate, strx);//查截止日期应收账款所有单据语句

            }
            // strsql is already a string, so ToString returns the same text.
            return DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strsql.ToString(), dt);
        }
    }
}
