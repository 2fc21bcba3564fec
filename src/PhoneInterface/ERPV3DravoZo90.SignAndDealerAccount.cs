/*
 * Builds and runs four report queries: signed orders per business unit over a date range, customer
 * notes, and two receivables summaries per business partner. Each method turns its string
 * arguments into WHERE fragments, concatenates the SQL, and hands the text with a new DataTable to
 * SQLDBManger.getDbHelper(DbName).sql_table, returning that call's result. The methods do not
 * depend on each other and can be called in any order. The two receivables methods also read the
 * inherited BNum member.
 */
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Text;
using System.Xml.Serialization;

using Model;
using DBUtility;
using DBUtility.DBManager;

namespace DBUtility.PhoneInterface
{
    public partial class ERPV3DravoZo90 : BasePhoneInterface
    {
        #region 报表

        /// <summary>
        /// 日期范围的业务单位签单报表
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="BeginTime"></param>
        /// <param name="EndTime"></param>
        /// <param name="EtypeId"></param>
        /// <param name="BtypeId"></param>
        /// <returns></returns>
        public override DataTable GetBtypeSignData(string DbName, string BeginTime, string EndTime, string EtypeId, string BtypeId, string loginid)
        {
            DataTable dt = new DataTable();
            StringBuilder strSql = new StringBuilder();

            string WhereStr = "";
            string subWhere = "";
            string FilteringStr = "";

            // With an empty loginid, subWhere stays empty and no shop or employee filter is
            // applied.
            if (loginid != "")
            {
                //通过部门过滤
                if (EtypeId != "")
                {
                    // Example: loginid and EtypeId both "E01" give " and ( FshopID IN ( 'E01') or
                    // FETypeId= 'E01' and FETypeId= 'E01')".
                    if (EtypeId == loginid)
                    {
                        FilteringStr = " and FETypeId= '" + EtypeId + "'";
                        subWhere = " and ( FshopID IN ( '" + loginid + "') or FETypeId= '" + loginid + "'" + FilteringStr + ")";
                    }
                    else
                    {
                        // A different employee is only matched inside the login's shop: both
                        // FshopID and FETypeId must match.
                        FilteringStr = " and FETypeId= '" + EtypeId + "'";
                        subWhere = " and ( FshopID = '" + loginid + "'" + FilteringStr + " ) ";
                    }
                }
                else
                {
                    // FilteringStr is still empty on this branch, so both alternatives compare
                    // FshopID with loginid.
                    subWhere = " and ( FshopID IN ( '" + loginid + "') or FshopID = '" + loginid + "'" + FilteringStr + " )";
                }
            }

            if (loginid != "")
            {
                // The query line below writes a literal " and " before WhereStr, so "1=1" gives
                // the later " and ..." fragments a leading term.
                WhereStr = WhereStr + "1=1";
            }
            if (BtypeId != "")
            {
                WhereStr = WhereStr + " and BtypeId='" + BtypeId + "'";
            }

            strSql.Append(@"SELECT  ChangeOrderID ,OrderID ,BTypeID ,Total ,SignTime  FROM SELOrderTable ");
            strSql.Append(@" WHERE  IsCheck = 1  and SignTime = SignTime ");
            // BeginTime and EndTime are wrapped in # delimiters as date literals, and both bounds
            // are inclusive. Rows are sorted by BTypeID and then SignTime.
            strSql.Append(@" and SignTime >= #" + BeginTime + "#  and SignTime <= #" + EndTime + "# and " + WhereStr + subWhere + " order by BTypeID,SignTime ");

            return SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }

        /// <summary>
        /// 查看客户备注信息
        /// </summary>
        /// <param name="DbName">账套</param>
        /// <param name="LoginID">登陆者</param>
        /// <param name="BTypeID">客户编号</param>
        /// <param name="BeginDate">开始日后</param>
        /// <param name="EndDate">结束日期</param>
        /// <param name="State">备注状态</param>
        /// <returns>备注信息</returns>
        public override DataTable LookBTypeNote(string DbName, string LoginID, string BTypeID, string BeginDate, string EndDate, string State, string UserID)
        {
            DataTable dt = new DataTable();
            string wherestr = "";
            // Each filter is appended only when its argument is non-empty. If all four are empty,
            // the query returns every row of SELReplyTable.
            if (BTypeID.ToString() != "")
            {
                // BTypeID is inserted without quotes, unlike the other values.
                wherestr = wherestr + " and A.Bounder=" + BTypeID + "";
            }
            if (UserID.ToString() != "")
            {
                wherestr = wherestr + " and A.CreationID='" + UserID + "'";
            }
            if (BeginDate.ToString() != "")
            {
                // The range is added only when BeginDate is set. EndDate then becomes the
                // inclusive upper bound, and both dates pass through EscapeSqlValue.
                wherestr = wherestr + " and A.OrderTime>='" + EscapeSqlValue(BeginDate) + "' and A.OrderTime<='" + EscapeSqlValue(EndDate) + "'";
            }
            if (State.ToString() != "")
            {
                // State works as an upper limit. For example, "2" keeps notes whose state is 0, 1
                // or 2.
                wherestr = wherestr + " and A.State<='" + State + "'";
            }

            // The left join keeps notes whose CreationId has no match in T000001, and their
            // EmployeeName comes back null.
            string strSql = @" SELECT A.OrderID,A.Createtime,A.CreationID,A.Comments,A.State,B.EmployeeName FROM SELReplyTable A left join T000001 B on B.EmployeeId=A.CreationId Where 1=1 " + wherestr;
            return SQLDBManger.getDbHelper(DbName).sql_table(strSql, dt);
        }

        /// <summary>
        /// 业务员账款明细
        /// </summary>
        /// <param name="DbName">账套名称</param>
        /// <param name="STypeID_">业务员编号</param>
        /// <param name="BTypeID_">业务伙伴编号</param>
        /// <param name="j">时间范围</param>
        /// <param name="UserId">当前登录账户ID</param>
        /// <returns></returns>
        public override DataTable GetDealersBTypeAPTotalReport(string DbName, string STypeID_, string BTypeID_, int j, string UserId)
        {
            DataTable dt = new DataTable();
            StringBuilder strSql = new StringBuilder();
            string stypebtype = "";
            string TbAPAmountCust = "";
            string btypecategory = "";
            // Either UserId "0" or an empty BNum sets the same two fragments. Otherwise both stay
            // empty and are inserted empty into the query.
            if (UserId == "0")
            {
                stypebtype = "StypeID = BTypeIDStype";
                TbAPAmountCust = "FYBTypeId in (SELECT BTypeID FROM  T00009)";
            }
            if (BNum == "")
            {
                stypebtype = "StypeID = BTypeIDStype";
                TbAPAmountCust = "FYBTypeId in (SELECT BTypeID FROM  T00009)";
            }
            strSql.Append(@" SELECT T2.* FROM ");
            // APAmount is F_4 - F_5 - F_8 with each missing value taken as 0. For example, 500 -
            // 120 - 80 = 300. Arrearage is DebitCurrValue minus DebitEndValue.
            strSql.Append(@" (SELECT T1.*, isnull(T2.F_3,0) as SaleOrder, isnull(T3.F_4,0) as APTotalPrevTotal, isnull(T4.F_5,0) as EndPreTotal ,(isnull(T3.F_4,0) - isnull(T4.F_5,0) - isnull(T5.F_8,0))as APAmount,(isnull(T1.DebitCurrValue,0) - isnull(T1.DebitEndValue,0))as Arrearage ");
            strSql.Append(@" FROM(  ");
            // T is cross-joined with T1 and tied back to it by the final T.BTypeID = T1.BTypeID
            // condition.
            strSql.Append(@" SELECT BTypeID FROM T30801  ) AS T, T30801 AS T1  LEFT JOIN  ");
            strSql.Append(@" (SELECT FYBTypeId, isnull(sum(Fvalue),0) AS F_3  FROM T00115 ");
            strSql.Append(@" WHERE ");
            // CONVERT style 112 gives today's date as eight yyyymmdd digits, so the LIKE keeps
            // rows whose FRemainDate starts with today.
            strSql.Append(@" FRemainDate like  (CONVERT(varchar(8),getdate(),112) + '%') ");
            strSql.Append(@" and BillType <> '1Br' ");
            strSql.Append(@" and (" + stypebtype + ") ");
            // j is a number of days: getdate() - j steps back j days, so j = 7 keeps rows with
            // Fdate in the last seven days.
            strSql.Append(@" and FYBTypeId = '" + BTypeID_ + "' and Fdate > (getdate() - " + j + ") and " + TbAPAmountCust + " GROUP BY FYBTypeId ) AS T2 ON T1.BTypeID = T2.FYBTypeId LEFT JOIN ");
            strSql.Append(@" ( SELECT FYBTypeId, isnull(sum(Fvalue),0) AS F_4  FROM T00115 WHERE FYBTypeId = '" + BTypeID_ + "' and Fdate > (getdate() - " + j + ") GROUP BY FYBTypeId ) AS T3 ON T1.BTypeID = T3.FYBTypeId LEFT JOIN ");
            // F_5 sums every row with a nonzero FRemain, with no date filter. F_8 sums TO9Balance
            // over closed orders of the requested partner.
            strSql.Append(@" ( SELECT FYBTypeId, isnull(sum(Fvalue),0) AS F_5  FROM T00115 WHERE FRemain <> 0 GROUP BY FYBTypeId ) AS T4 ON T1.BTypeID = T4.FYBTypeId LEFT JOIN  ( SELECT  SELOrderTable.BTypeID, isnull(sum(TO9Balance),0) as F_8  FROM SELOrderTable  WHERE SELOrderTable.CloseState = 1  and SELOrderTable.BTypeID = '" + BTypeID_ + "'  GROUP BY SELOrderTable.BTypeID  ) AS T5 ON T1.BTypeID = T5.BTypeID  WHERE T.BTypeID = T1.BTypeID and T1.BTypeID = '" + BTypeID_ + "' ) as T2 ");

            return SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }

        /// <summary>
        /// 业务员账款明细(直线)
        /// </summary>
        /// <param name="DbName">账套名称</param>
        /// <param name="STypeID_">业务员编号</param>
        /// <param name="BTypeID_">业务伙伴编号</param>
        /// <param name="j">时间范围</param>
        /// <param name="UserId">当前登录账户ID</param>
        /// <returns></returns>
        public override DataTable GetDealersBTypeAPTotalLinearReport(string DbName, string STypeID_, string BTypeID_, int j, string UserId)
        {
            DataTable dt = new DataTable();
            StringBuilder strSql = new StringBuilder();
            string stypebtype = "";
            string TbAPAmountCust = "";
            string btypecategory = "";
            string BTypeIDWhereCondition = "";
            // The value "999999" drops the partner restriction. Any other value becomes an
            // unquoted comparison, for example "1024" gives "BTypeID=1024".
            if (BTypeID_ == "999999")
            {
                BTypeIDWhereCondition = "1=1";
            }
            else
            {
                BTypeIDWhereCondition = "BTypeID=" + BTypeID_ + "";
            }
            // Both the UserId "0" case and the empty BNum case set the same fragments as the
            // previous method.
            if (UserId == "0")
            {
                stypebtype = "StypeID = BTypeIDStype";
                TbAPAmountCust = "FYBTypeId in (SELECT BTypeID FROM  T00009)";
            }
            if (BNum == "")
            {
                stypebtype = "StypeID = BTypeIDStype";
                TbAPAmountCust = "FYBTypeId in (SELECT BTypeID FROM  T00009)";
            }

            strSql.Append(@" SELECT T2.* FROM ");
            strSql.Append(@" (SELECT T1.*, isnull(T2.F_3,0) as SaleOrder, isnull(T3.F_4,0) as APTotalPrevTotal, isnull(T4.F_5,0) as EndPreTotal ,(isnull(T3.F_4,0) - isnull(T4.F_5,0) - isnull(T5.F_8,0))as APAmount,(isnull(T1.DebitCurrValue,0) - isnull(T1.DebitEndValue,0))as Arrearage ");
            strSql.Append(@" FROM(  ");
            strSql.Append(@" SELECT BTypeID FROM T30801 ) AS T, T30801 AS T1  LEFT JOIN  ");
            // Unlike the previous method, F_4 has no j day window. It sums today's FRemainDate
            // rows for every partner.
            strSql.Append(@" ( SELECT FYBTypeId, isnull(sum(Fvalue),0) AS F_4  FROM T00115 WHERE FRemainDate like  (CONVERT(varchar(8),getdate(),112) + '%') GROUP BY FYBTypeId ) AS T3 ON T1.BTypeID = T3.FYBTypeId LEFT JOIN ");
            // F_5 counts only rows dated before today that still have a nonzero FRemain.
            strSql.Append(@" ( SELECT FYBTypeId, isnull(sum(Fvalue),0) AS F_5  FROM T00115 WHERE FRemainDate <  CONVERT(varchar(8),getdate(),112) and FRemain <> 0 GROUP BY FYBTypeId ) AS T4 ON T1.BTypeID = T4.FYBTypeId LEFT JOIN ");
            strSql.Append(@" (SELECT FYBTypeId, isnull(sum(Fvalue),0) AS F_3  FROM T00115 ");
            strSql.Append(@" WHERE FRemainDate like  (CONVERT(varchar(8),getdate(),112) + '%') and BillType <> '1Br' ");
            strSql.Append(@" and (" + stypebtype + ") ");
            strSql.Append(@" and " + TbAPAmountCust + " GROUP BY FYBTypeId ) AS T2 ON T1.BTypeID = T2.FYBTypeId LEFT JOIN ");
            // F_8 sums closed orders for every partner and skips orders whose Cancellation is 1.
            strSql.Append(@" ( SELECT  SELOrderTable.BTypeID, isnull(sum(TO9Balance),0) as F_8  FROM SELOrderTable  WHERE SELOrderTable.CloseState = 1  and SELOrderTable.Cancellation <> 1  GROUP BY SELOrderTable.BTypeID  ) AS T5 ON T1.BTypeID = T5.BTypeID  WHERE T.BTypeID = T1.BTypeID ");
            // The partner condition is applied to the outer derived table, so it filters rows
            // after all the joins and totals are computed.
            strSql.Append(@" ) as T2 WHERE " + BTypeIDWhereCondition + btypecategory + " ");

            return SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }
        #endregion
    }
}
