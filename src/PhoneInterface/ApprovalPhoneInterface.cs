/*
 * Returns the bills awaiting approval by running two stored procedures on the named database and
 * appending the second result's rows to the first one's. Both calls receive identical parameters:
 * fixed string-table values plus the operator id, the audit state and the bill code. The audit
 * state is normalised before either call runs.
 */
using System;
using System.Data;
using DBUtility.DBManager;
using Model.JsonClass;
using Newtonsoft.Json;
using Support;
using System.Data.SqlClient;
namespace DBUtility.PhoneInterface
{
    /// <summary>
    /// 采集员专用接口实现
    /// <summary>
    public class ApprovalPhoneInterface : LanriRix
    {
        public ApprovalPhoneInterface() : base()
        {
        }
        public override DataTable GetNoApproved(string DbName, string STypeID_, string OperatorId, string StartDate, string EndDate, string BillCode, string BillTypeID, string Comment, string AudState)
        {
            string Billtypeid = Billtype.GetBillTypeid(BillTypeID, StringTable.GetString2(1664));
            // If Billtype.GetBillTypeid yields a blank or whitespace value, the caller's
            // BillTypeID is used as given, except that the StringHolder.EmptyMarker instance
            // becomes an empty string.
            if (Billtypeid.Trim().Equals("") == true)
            {
                // ReferenceEquals compares identity, so only that exact marker object is cleared,
                // not another string with the same text.
                if (object.ReferenceEquals(BillTypeID, StringHolder.EmptyMarker))
                {
                    BillTypeID = "";
                }
                Billtypeid = BillTypeID;
            }
            DataTable prDt = new DataTable();
            DataTable dt = new DataTable();
            // An AudState equal to the GetString2(13187) entry is sent to both procedures as an
            // empty string. A null AudState throws here.
            if (AudState.Equals(StringTable.GetString2(13187)))
            {
                AudState = "";
            }
            IDataParameter[] parameters = { 
                                              new SqlParameter(StringTable.GetString2(1705350),StringTable.GetString2(2480475)),
                                              new SqlParameter(StringTable.GetString2(2480490),StringTable.GetString2(2997)),
                                              new SqlParameter(StringTable.GetString2(1629511),OperatorId),
                                              new SqlParameter(StringTable.GetString2(2480507),StringTable.GetString2(13187)),
                                              new SqlParameter(StringTable.GetString2(1307785),AudState),
                                              new SqlParameter(StringTable.GetString2(2480522),BillCode)};
            prDt = SQLDBManger.getDbHelper(DbName).RunProcedure(StringTable.GetString2(2480541), parameters, prDt);

            // Each call gets its own parameter array. An SqlParameter cannot sit in two parameter
            // collections at once, so sharing one array could fail.
            IDataParameter[] parameters2 = { 
                                              new SqlParameter(StringTable.GetString2(1705350),StringTable.GetString2(2480475)),
                                              new SqlParameter(StringTable.GetString2(2480490),StringTable.GetString2(2997)),
                                              new SqlParameter(StringTable.GetString2(1629511),OperatorId),
                                              new SqlParameter(StringTable.GetString2(2480507),StringTable.GetString2(13187)),
                                              new SqlParameter(StringTable.GetString2(1307785),AudState),
                                              new SqlParameter(StringTable.GetString2(2480522),BillCode)};
            dt = SQLDBManger.getDbHelper(DbName).RunProcedure(StringTable.GetString2(2594872), parameters2, dt);
            // ImportRow copies each row into prDt's schema, matching columns by name. The merged
            // table therefore has the first procedure's columns, and its rows come before the
            // second procedure's rows.
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    prDt.ImportRow(dt.Rows[i]);
                }
            }

            return prDt;
        }
    }
}
