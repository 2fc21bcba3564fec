/*
 * Serves the phone-facing side of this ERP interface for three jobs: checking whether a bill can
 * be audited, building a stock report, and building a sales total report. Each public method gets
 * a helper for the named database from SQLDBManger.getDbHelper and passes its query or procedure
 * call to it. IsAudit translates a bill type code before calling a stored procedure.
 * GetXNStockReport reads its date range from system parameters and hands a parameter dictionary to
 * sql_table_erp. GetSaleTotalReport builds one SQL text from StringTable fragments with the
 * caller's dates spliced in.
 */
using DBUtility.DBManager;
using Support;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
namespace DBUtility.PhoneInterface
{
    public partial class ERPA8Lorlania : BasePhoneInterface
    {       
        #region IsAudit
        /// <summary>
        /// Returns true only when IsRunProcedure reports success for P_SuperAppSaleBillCheck. Any
        /// false result from the helper is returned as false.
        /// </summary>
        public override bool IsAudit(string DbName, string STypeID_, string OperatorId, string BillNumberId, string BillType)
        {
            string lColumn = Billtype.GetBillTypeid(BillType, EditionName);
            if (lColumn.Trim().Equals(""))
            {
                lColumn = BillType;
            }

            // Some incoming bill type codes are rewritten before the call: 175 becomes 510, 233
            // becomes 226, 207 becomes 223, 199311 becomes 86 and 232 becomes 230. Every other
            // code, including 128, 113 and 227, reaches the procedure unchanged. None of the new
            // codes matches a later test, so each code is translated at most once.
            if (BillType.Equals("175"))
            {
                BillType = "510";
            }
            if (BillType.Equals("233"))
            {
                BillType = "226";
            }
            if (BillType.Equals("128"))
            {
                BillType = "128";
            }
            if (BillType.Equals("113"))
            {
                BillType = "113";
            }
            if (BillType.Equals("207"))
            {
                BillType = "223";
            }
            if (BillType.Equals("199311"))
            {
                BillType = "86";
            }
            if (BillType.Equals("232"))
            {
                BillType = "230";
            }
            if (BillType.Equals("227"))
            {
                BillType = "227";
            }
            // The procedure receives the operator, the bill number and the translated bill type,
            // not the caller's original code.
            IDataParameter[] para1 = new IDataParameter[3];
            para1[0] = new SqlParameter("@OperatorId", OperatorId);
            para1[1] = new SqlParameter("@BillNumberId", BillNumberId);
            para1[2] = new SqlParameter("@BillType", BillType);

            if (SQLDBManger.getDbHelper(DbName).IsRunProcedure("P_SuperAppSaleBillCheck", para1) == true)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion

        #region GetXNStockReport
        /// <summary>
        /// The report view is chosen by SortID. The date range comes from system parameters, and
        /// the remaining filters go into a name-to-value dictionary that sql_table_erp consumes.
        /// </summary>
        public override DataTable GetXNStockReport(string DbName, string SortID, string STypeID_, string KTypeID_, string PTypeID_, int j, string UserId, string PNum, string KNum)
        {
            string reportName = "";
            // SortID is trimmed before comparison. The values "1" to "4" select the H, I, J and
            // plain stock views, and any other value, including an empty one, selects the
            // statistics view.
            if (SortID.ToString().Trim().Equals("1"))
            {
                reportName = "parm_N_StockReportH_View_20100716";
            }
            else if (SortID.ToString().Trim().Equals("2"))
            {
                reportName = "parm_N_StockReportI_View_20100716";
            }
            else if (SortID.ToString().Trim().Equals("3"))
            {
                reportName = "parm_N_StockReportJ_View_20100716";
            }
            else if (SortID.ToString().Trim().Equals("4"))
            {
                reportName = "parm_N_StockReportView_20100716";
            }
            else
            {
                reportName = "parm_N_StockReportStatistics";
            }

            string BeginDate = "";
            // The start date is the ValueInf of the t_sysparm row with SuperID 10233, and the end
            // date below comes from SuperID 12538. Only the first column of the first row is used.
            string sql = "select ValueInf from t_sysparm where SuperID=10233";
            DataTable dt_Date = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            try
            {
                // If no row exists, the date stays empty, and an exception while reading is
                // swallowed the same way.
                if (dt_Date.Rows.Count > 0)
                {
                    BeginDate = dt_Date.Rows[0][0].ToString();
                }
            }
            catch { }

            string EndDate = "";
            sql = "select ValueInf from t_sysparm where SuperID=12538";
            DataTable dt_Date2 = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            try
            {
                if (dt_Date2.Rows.Count > 0)
                {
                    EndDate = dt_Date2.Rows[0][0].ToString();
                }
            }
            catch { }
            // A missing or empty stored date falls back to today's date in yyyy-MM-dd form. With
            // neither parameter set, the report therefore covers a single day.
            if (BeginDate.ToString().Equals(""))
            {
                DateTime dt = DateTime.Now;
                BeginDate = dt.ToString("yyyy-MM-dd");
            }
            if (EndDate.ToString().Equals(""))
            {
                DateTime dt = DateTime.Now;
                EndDate = dt.ToString("yyyy-MM-dd");
            }
            Dictionary<string, object> realDic = new Dictionary<string, object>();
            realDic["UserID"] = UserId;
            realDic["PTypeID"] = PTypeID_;//商品类别ID
            realDic["KTypeID"] = KTypeID_; //仓库类型ID
            realDic["ColorID"] = "";//颜色ID
            // The caller's STypeID_ is passed under SizeID, while the STypeID key further down
            // carries the chosen report view name.
            realDic["SizeID"] = STypeID_;//--尺码                  
            realDic["NotZero"] = "";
            realDic["PType"] = "3";
            realDic[StringTable.GetString2(1489856)] = StringTable.GetString2(1489873);
            realDic["BeginDate"] = BeginDate;
            realDic["EndDate"] = EndDate;
            // PNum is sent as "0" whatever the PNum argument holds.
            realDic["PNum"] = "0";
            realDic["STypeID"] = reportName;

            DataTable dt1 = new DataTable();
            // An empty DataTable is handed to the helper along with the dictionary, and whatever
            // table the helper returns becomes the result.
            return SQLDBManger.getDbHelper(DbName).sql_table_erp(StringTable.GetString2(1490020), dt1, realDic);
        }
        #endregion

        #region GetSaleTotalReport
        public override DataTable GetSaleTotalReport(string DbName, string stypeid, string BeginDate, string EndDate)
        {
            DataTable dt = new DataTable();
            StringBuilder strBuilder = new StringBuilder();
            // Null dates become empty strings, and each single quote is doubled, so a'b becomes
            // a''b before the text is placed between the SQL fragments.
            BeginDate = (BeginDate ?? "").Replace("'", "''");
            EndDate = (EndDate ?? "").Replace("'", "''");
            // The fragments are appended in a fixed order to form one statement. Reordering them
            // would change the SQL text that is run.
            strBuilder.Append(StringTable.GetString2(1490075));
            strBuilder.Append(StringTable.GetString2(1490257));
            strBuilder.Append(StringTable.GetString2(1490401));
            strBuilder.Append(StringTable.GetString2(1490571));
            strBuilder.Append(StringTable.GetString2(1490713));
            strBuilder.Append(StringTable.GetString2(1490885));
            strBuilder.Append(StringTable.GetString2(1491075));
            strBuilder.Append(StringTable.GetString2(1491363));
            strBuilder.Append(StringTable.GetString2(1491493));
            strBuilder.Append(StringTable.GetString2(1491683));
            strBuilder.Append(StringTable.GetString2(1491979));
            strBuilder.Append(StringTable.GetString2(1492104));
            // The begin and end dates are inserted at this point and at several later points, so
            // the same range filters each part of the query.
            strBuilder.Append(StringTable.GetString2(1482531) + BeginDate + StringTable.GetString2(1476948) + EndDate + StringTable.GetString2(1492185));
            strBuilder.Append(StringTable.GetString2(1492244));
            strBuilder.Append(StringTable.GetString2(1492277));
            strBuilder.Append(StringTable.GetString2(1492376) + BeginDate + StringTable.GetString2(1296809) + EndDate + StringTable.GetString2(151433));
            strBuilder.Append(StringTable.GetString2(1492614));
            strBuilder.Append(StringTable.GetString2(1492641) + BeginDate + StringTable.GetString2(1296809) + EndDate + StringTable.GetString2(4510));
            strBuilder.Append(StringTable.GetString2(1492614));
            strBuilder.Append(StringTable.GetString2(1492875) + BeginDate + StringTable.GetString2(1296809) + EndDate + StringTable.GetString2(151433));
            strBuilder.Append(StringTable.GetString2(1492614));
            strBuilder.Append(StringTable.GetString2(1493113) + BeginDate + StringTable.GetString2(1296809) + EndDate + StringTable.GetString2(151433));
            strBuilder.Append(StringTable.GetString2(1492614));
            strBuilder.Append(StringTable.GetString2(1493345) + BeginDate + StringTable.GetString2(1296809) + EndDate + StringTable.GetString2(4510));
            strBuilder.Append(StringTable.GetString2(1493579));
            strBuilder.Append(StringTable.GetString2(1493610));
            strBuilder.Append(StringTable.GetString2(1493689) + BeginDate + StringTable.GetString2(1296809) + EndDate + StringTable.GetString2(4510));
            strBuilder.Append(StringTable.GetString2(1493923));
            strBuilder.Append(StringTable.GetString2(1493952) + BeginDate + StringTable.GetString2(1296809) + EndDate + StringTable.GetString2(4510));
            strBuilder.Append(StringTable.GetString2(1493923));
            strBuilder.Append(StringTable.GetString2(1494188) + BeginDate + StringTable.GetString2(1296809) + EndDate + StringTable.GetString2(4510));
            strBuilder.Append(StringTable.GetString2(1494420));
            // The assembled text and an empty DataTable are passed to sql_table, and its returned
            // table is the report.
            return SQLDBManger.getDbHelper(DbName).sql_table(strBuilder.ToString(), dt);
        }
        #endregion
    }
}
