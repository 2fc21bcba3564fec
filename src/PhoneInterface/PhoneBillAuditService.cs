/*
 * Records bill audit and un-audit steps and saves a new item sent as JSON, all against the
 * database chosen by DbName through SQLDBManger.getDbHelper. GetReview and IsAudit read
 * t_AreAllOrderBilled and Coregstaffpower with concatenated SQL. From the row counts and values
 * they find, they either hand off to CMUnAuditing or CMAuditing, which each run the
 * st_AreAllOrderBilled procedure twice with two parameter layouts, or run that procedure once
 * themselves. InsertPtype deserializes an InsertP and writes a t_Item row, then a t_ItemDetail row
 * for each non-blank unit, then saves each base64 image under img\item and writes its bytes to
 * t_ItemImage and ImageDB. SqlText escapes quotes in text values placed inside quoted SQL
 * literals, and SafeFileName cleans names before they become image file names.
 */
using DBUtility;
using DBUtility.DBManager;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using Model.JsonClass;
using Newtonsoft.Json;
using System.Drawing;

namespace DBUtility.PhoneInterface
{
    /// <summary>
    /// Has no access modifier, so it is internal to its assembly. It overrides GetReview, IsAudit
    /// and InsertPtype from PhoneInterfaceV160 and adds the helpers CMAuditing and CMUnAuditing
    /// that those overrides call.
    /// </summary>
    class PhoneBillAuditService: PhoneInterfaceV160
    {
        /// <summary>
        /// Only calls the base constructor. The class has no fields, so its methods work from their
        /// arguments and, in GetReview and IsAudit, the inherited EditionName.
        /// </summary>
        public PhoneBillAuditService()
            : base()
        { }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' literal in the
        /// concatenated SQL below. For example it's becomes it''s, which the server reads back as
        /// it's. Null passes through as null, which string concatenation then turns into nothing,
        /// giving ''.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Replaces every character that Path.GetInvalidFileNameChars reports with '_'. On Windows
        /// that set includes both slash characters, so the result cannot add directory levels to
        /// the image paths built in InsertPtype; for example "Tea/Cup" becomes "Tea_Cup". Null is
        /// returned as null, and concatenation then drops it.
        /// </summary>
        internal static string SafeFileName(string value)
        {
            if (value == null) return null;
            foreach (char c in Path.GetInvalidFileNameChars())
            {
                // Each pass replaces all occurrences of one invalid character. Since '_' is itself
                // allowed, the order of the passes does not change the result.
                value = value.Replace(c, '_');
            }
            return value;
        }

        /// <summary>
        /// Writes the audit record for a bill by running st_AreAllOrderBilled twice with one shared
        /// timestamp. The first run uses the FIDAud* parameter layout with an empty explanation;
        /// the second uses the STypeId/FIndex* layout with empty status and memo. Returns true only
        /// when both runs report success. IsAudit calls it whenever its checks lead to a full audit
        /// write.
        /// </summary>
        public bool CMAuditing(string DbName, string BillNumberId, string BillType, string OperatorId, string cc)
        {
            bool bRetVal;
            // Formatted once so both procedure runs receive the identical time text, in
            // year-month-day then 24-hour time order. The DateTime.Now.ToString() calls in IsAudit
            // instead use the culture's default pattern.
            string AuditingTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // Both parameter sets pass the same literal 8147 as their first value; only the bill,
            // table, user and time vary with the call.
            IDataParameter[] parameters1 = { new SqlParameter("@FIDAudStat", "8147"),
                                                                                    new SqlParameter("@FIDAudIndex",BillNumberId),
                                                                                    new SqlParameter("@FIDAudTableName",BillType),
                                                                                     new SqlParameter("@FIDAudUserID",OperatorId),
                                                                                    new SqlParameter("@FIDAudTime",AuditingTime),
                                                                                    new SqlParameter("@FIDAudExplain","")};
            string sqlInsert1 = "st_AreAllOrderBilled";
            // The boolean from IsRunProcedure is kept in bRetVal. A failure here does not stop the
            // second run below.
            if (SQLDBManger.getDbHelper(DbName).IsRunProcedure(sqlInsert1, parameters1))
            {
                bRetVal = true;
            }
            else
            {
                bRetVal = false;
            }

            // Same procedure name, but different parameter names and an extra field. This second
            // record carries the bill type as FindexType and the bill id as FIndexId, with the
            // same operator and time as the first.
            IDataParameter[] parameters3 = {
                                            new SqlParameter("@STypeId","8147"),
                                            new SqlParameter("@FindexType",BillType),
                                            new SqlParameter("@FIndexId",BillNumberId),
                                            new SqlParameter("@FOperatorID",OperatorId),
                                            new SqlParameter("@FStatTime",AuditingTime),
                                            new SqlParameter("@FStat",""),
                                            new SqlParameter("@FStatMemo","")
                                           };

            string sqlInsert3 = "st_AreAllOrderBilled";
            // The procedure call is on the left of &&, so it always executes. The result is true
            // only if both runs succeeded: first false and second true gives false, and both true
            // gives true.
            if (SQLDBManger.getDbHelper(DbName).IsRunProcedure(sqlInsert3, parameters3) && bRetVal)
            {
                bRetVal = true;
            }
            else
            {
                bRetVal = false;
            }
            return bRetVal;
        }

        /// <summary>
        /// Mirror of CMAuditing for withdrawing an audit: the same two runs of st_AreAllOrderBilled
        /// with one shared timestamp, except that AudExplain is sent as explanation and memo and
        /// AudStat as status. GetReview reaches this only after checking that AudStat is the empty
        /// string, so from there the status sent is always empty.
        /// </summary>
        public bool CMUnAuditing(string DbName, string nBillID, string BillIndexType, string OperatorId, string AudExplain, string ccname, string AudStat)
        {
            bool bRetVal;
            string AuditingTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            IDataParameter[] parameters4 = {
                                            new SqlParameter("@FIDAudStat","8147"),
                                            new SqlParameter("@FIDAudIndex",nBillID),
                                            new SqlParameter("@FIDAudTableName",BillIndexType),
                                            new SqlParameter("@FIDAudUserID",OperatorId),
                                            new SqlParameter("@FIDAudTime",AuditingTime),
                                            new SqlParameter("@FIDAudExplain",AudExplain)};

            string sqlInsert4 = "st_AreAllOrderBilled";
            if (SQLDBManger.getDbHelper(DbName).IsRunProcedure(sqlInsert4, parameters4))
            {
                bRetVal = true;
            }
            else
            {
                bRetVal = false;
            }

            IDataParameter[] parameters6 = {
                                            new SqlParameter("@STypeId","8147"),
                                            new SqlParameter("@FindexType",BillIndexType),
                                            new SqlParameter("@FIndexId",nBillID),
                                            new SqlParameter("@FOperatorID",OperatorId),
                                            new SqlParameter("@FStatTime",AuditingTime),
                                            new SqlParameter("@FStat",AudStat),
                                            new SqlParameter("@FStatMemo",AudExplain)
                                           };

            string sqlInsert6 = "st_AreAllOrderBilled";
            // As in CMAuditing, both runs execute, and the method returns true only when both
            // succeeded.
            if (SQLDBManger.getDbHelper(DbName).IsRunProcedure(sqlInsert6, parameters6) && bRetVal)
            {
                bRetVal = true;
            }
            else
            {
                bRetVal = false;
            }
            return bRetVal;
        }

        /// <summary>
        /// Decides how to record a review. A non-empty AudStat returns true at once with no
        /// database work. Otherwise sql_AreAllOrderBilled_Power is asked about this operator, type
        /// and bill, and any row sends the work to CMUnAuditing. With no row, the history in
        /// t_AreAllOrderBilled for the type decides between CMUnAuditing and a single run of
        /// st_AreAllOrderBilled. Paths that reach no write return false.
        /// </summary>
        public override bool GetReview(string DbName, string STypeID_, string OperatorId, string nBillID, string AudStat, string AudExplain, string BillIndexType, string strReturnBillCode)
        {
            // Looked up through Billtype with the inherited EditionName; a blank result falls back
            // to the bill type passed in.
            string STypeID = Billtype.GetBillTypeid(BillIndexType, this.EditionName);
            if (STypeID.Trim() == "")
            {
                STypeID = BillIndexType;
            }
            // Stays false unless a branch below records a result, unlike IsAudit, which starts
            // from true.
            bool bRetVal = false;
            String ccname = "";
            // ccname keeps the bill type exactly as received. The alias rewriting below changes
            // only BillIndexType, so the SELECTs filter on the received value while the procedure
            // calls receive the rewritten one.
            ccname = BillIndexType;
            String sql36 = "";

            // Null is also not equal to "", so a null AudStat takes this early true as well.
            if (AudStat != "")
            {
                bRetVal = true;
                return bRetVal;
            }
            else
            {
                // Either the short code or the long form yields the long form, so both spellings
                // reach the procedure identically.
                if ((BillIndexType == "2164") || (BillIndexType == ("5fbf41de-91cc-4f26-9f63-8ad9cf37d84d")))
                {
                    BillIndexType = ("5fbf41de-91cc-4f26-9f63-8ad9cf37d84d");
                }
                // Same rewrite for the second pair of equivalent codes.
                if ((BillIndexType == "2171") || (BillIndexType == ("b446410b-b9af")))
                {
                    BillIndexType = ("b446410b-b9af");
                }

                // This literal is what GetReview passes as CMUnAuditing's ccname argument. It is a
                // procedure name held in a string and is not executed here.
                sql36 = "sql_AuthorityTransfer";
                // Sends three quoted, escaped arguments in the order operator, received bill type,
                // bill id. For example, OperatorId a'b is sent as 'a''b'.
                string sqlstatus36 = "Exec sql_AreAllOrderBilled_Power " + "\'" + SqlText(OperatorId) + "\'" + "," + "\'" + SqlText(ccname) + "\'" + "," + "\'" + SqlText(nBillID) + "\'" + "";
                // Tables[0] assumes the query yields at least one result set. Nothing in this
                // method catches exceptions, so a failing query leaves GetReview.
                DataTable dbstatus36 = SQLDBManger.getDbHelper(DbName).Query(sqlstatus36).Tables[0];
                // Any row from the power check is enough to delegate to CMUnAuditing; the row
                // contents are not read.
                if (dbstatus36.Rows.Count > 0)
                {
                    bRetVal = CMUnAuditing(DbName, nBillID, BillIndexType, OperatorId, AudExplain, sql36, AudStat);
                }
                else
                {
                    // Reads every row of this bill type regardless of bill id. Only the row count
                    // is used, to choose between the many-rows branch and the single-row branch.
                    string status36 = "SELECT FStatus FROM t_AreAllOrderBilled Where FIndexType='" + SqlText(ccname) + "'";

                    DataTable trial = SQLDBManger.getDbHelper(DbName).Query(status36).Tables[0];
                    // Zero rows skip both branches, so the method returns false without writing.
                    if (trial.Rows.Count > 0)
                    {
                        if (trial.Rows.Count > 1)
                        {
                            // This operator's history rows for the same type and bill, newest
                            // FNumID first.
                            string sqltrial = " SELECT * FROM t_AreAllOrderBilled Where FOperatorID = '" + SqlText(OperatorId) + "' AND FIndexType= '" + SqlText(ccname) + "'  AND  fIndexId = '" + SqlText(nBillID) + "' Order by FNumID DESC";
                            DataTable trialdb = SQLDBManger.getDbHelper(DbName).Query(sqltrial).Tables[0];
                            // With no rows for this operator the loop is skipped, and numId37
                            // below ends up empty.
                            if (trialdb.Rows.Count > 0)
                            {
                                // Drops a history row from the in-memory table when its status
                                // code and operator appear in Coregstaffpower with a matching type
                                // code. Only trialdb changes; the database rows stay.
                                for (int dd = 0; dd < trialdb.Rows.Count; dd++)
                                {
                                    string sql1 = "SELECT * FROM Coregstaffpower Where cpowercode='" + SqlText(trialdb.Rows[dd]["Fcstatus"].ToString())
                                        + "' and cusecode ='" + SqlText(trialdb.Rows[dd]["FOperatorID"].ToString()) + "'";
                                    DataTable sql1db = SQLDBManger.getDbHelper(DbName).Query(sql1).Tables[0];

                                    if (sql1db.Rows.Count > 0)
                                    {
                                        // Counts the stricter match that also requires the row's
                                        // FIndexType. The first query finding a row is not enough
                                        // on its own to drop the row.
                                        string sql2 = "SELECT count(*) FROM Coregstaffpower Where cpowercode='" + SqlText(trialdb.Rows[dd]["Fcstatus"].ToString())
                                            + "' and ctypecode = '" + SqlText(trialdb.Rows[dd]["FIndexType"].ToString())
                                            + "' and cusecode ='" + SqlText(trialdb.Rows[dd]["FOperatorID"].ToString()) + "'";
                                        DataTable sql2db = SQLDBManger.getDbHelper(DbName).Query(sql2).Tables[0];

                                        // count(*) always returns one row, so Rows[0] exists. A
                                        // count of one or more removes the row.
                                        if (int.Parse(sql2db.Rows[0][0].ToString()) >= 1)
                                        {
                                            trialdb.Rows.RemoveAt(dd);
                                        }
                                    }
                                }
                            }
                            // Takes the first column of the first row left after the removals, or
                            // an empty string when none remain, and uses it as the FNumID filter
                            // below. With an empty value the filter becomes FNumID = ''.
                            string numId37 = trialdb.Rows.Count > 0 ? trialdb.Rows[0][0].ToString() : "";
                            string sql37 = "SELECT Top(1) FStatus FROM t_AreAllOrderBilled Where FIndexType='" + SqlText(ccname) + "' And findexid = '" + SqlText(nBillID) + "' And FNumID = '" + SqlText(numId37) + "' ORDER BY FNumID DESC";
                            DataTable db37 = SQLDBManger.getDbHelper(DbName).Query(sql37).Tables[0];
                            // A matching row means the procedure is run once directly with the
                            // caller's explanation, instead of the double write in CMUnAuditing.
                            // Its result becomes the return value.
                            if (db37.Rows.Count > 0)
                            {
                                // Fixed-pattern timestamp, as in CMUnAuditing.
                                string AuditingTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                                IDataParameter[] parameters4 = {
                                                     new SqlParameter("@FIDAudStat","8147"),
                                                     new SqlParameter("@FIDAudIndex",nBillID),
                                                     new SqlParameter("@FIDAudTableName",BillIndexType),
                                                     new SqlParameter("@FIDAudUserID",OperatorId),
                                                     new SqlParameter("@FIDAudTime",AuditingTime),
                                                     new SqlParameter("@FIDAudExplain",AudExplain)};
                                string sqlInsert4 = "st_AreAllOrderBilled";
                                if (SQLDBManger.getDbHelper(DbName).IsRunProcedure(sqlInsert4, parameters4))
                                {
                                    bRetVal = true;
                                }
                                else
                                {
                                    bRetVal = false;
                                }
                            }
                            else
                            {
                                // Falls back to a row of this type with a smaller FNumID than
                                // numId37. There is no ORDER BY, so which such row comes back is
                                // up to the server.
                                string sql38 = " SELECT Top(1) * FROM t_AreAllOrderBilled Where FIndexType='" + SqlText(ccname) + "' And FNumID < '" + SqlText(numId37) + "'";
                                DataTable db38 = SQLDBManger.getDbHelper(DbName).Query(sql38).Tables[0];
                                if (db38.Rows.Count > 0)
                                {
                                    // Column 0 of SELECT * is compared with the text "2"; equality
                                    // leads to CMUnAuditing.
                                    if (db38.Rows[0][0].ToString() == "2")
                                    {
                                        bRetVal = CMUnAuditing(DbName, nBillID, BillIndexType, OperatorId, AudExplain, sql36, AudStat);
                                    }
                                    else
                                    {
                                        // Gets the latest FNumID below numId37 for this operator,
                                        // type and bill. The FNumID value itself is then compared
                                        // with "2".
                                        String xxx = "SELECT top(1) FNumID FROM t_AreAllOrderBilled Where FOperatorID='" + SqlText(OperatorId) + "' And FIndexType='" + SqlText(ccname) + "' And fIndexId = '" + SqlText(nBillID) + "' And FNumID < '" + SqlText(numId37) + "' ORDER BY FNumID desc";

                                        DataTable xxx38 = SQLDBManger.getDbHelper(DbName).Query(xxx).Tables[0];
                                        // No earlier id for this operator leaves bRetVal
                                        // unchanged, which is false here.
                                        if (xxx38.Rows.Count > 0)
                                        {
                                            if (xxx38.Rows[0][0].ToString() == "2")
                                            {
                                                bRetVal = CMUnAuditing(DbName, nBillID, BillIndexType, OperatorId, AudExplain, sql36, AudStat);
                                            }
                                            else
                                            {
                                                // Same single procedure run as above, with a fresh
                                                // timestamp.
                                                string AuditingTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                                                IDataParameter[] parameters4 = {
                                                     new SqlParameter("@FIDAudStat","8147"),
                                                     new SqlParameter("@FIDAudIndex",nBillID),
                                                     new SqlParameter("@FIDAudTableName",BillIndexType),
                                                     new SqlParameter("@FIDAudUserID",OperatorId),
                                                     new SqlParameter("@FIDAudTime",AuditingTime),
                                                     new SqlParameter("@FIDAudExplain",AudExplain)};
                                                string sqlInsert4 = "st_AreAllOrderBilled";
                                                if (SQLDBManger.getDbHelper(DbName).IsRunProcedure(sqlInsert4, parameters4))
                                                {
                                                    bRetVal = true;
                                                }
                                                else
                                                {
                                                    bRetVal = false;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // A separate if rather than an else, but trial is never modified, so at
                        // most one of the two count branches runs.
                        if (trial.Rows.Count == 1)
                        {
                            // Newest row of this type across all bills; its first column is
                            // compared with "2".
                            string sqltrial = " SELECT Top(1) * FROM t_AreAllOrderBilled Where FIndexType='" + SqlText(ccname) + "' Order by FNumID DESC";
                            DataTable db38 = SQLDBManger.getDbHelper(DbName).Query(sqltrial).Tables[0];
                            if (db38.Rows.Count > 0)
                            {
                                if (db38.Rows[0][0].ToString() == "2")
                                {
                                    bRetVal = CMUnAuditing(DbName, nBillID, BillIndexType, OperatorId, AudExplain, sql36, AudStat);
                                }
                                else
                                {
                                    // Gets the newest FNumID for this operator, type and bill. The
                                    // id itself is compared with "2", so only FNumID 2 sends the
                                    // work to CMUnAuditing, and any other id runs the procedure
                                    // once.
                                    String sql39 = "SELECT top(1) FNumID FROM t_AreAllOrderBilled Where FOperatorID='" + SqlText(OperatorId) + "' And FIndexType='" + SqlText(ccname) + "' And fIndexId = '" + SqlText(nBillID) + "' ORDER BY FNumID DESC";

                                    DataTable db39 = SQLDBManger.getDbHelper(DbName).Query(sql39).Tables[0];
                                    // No history for this operator on this bill leaves the result
                                    // false.
                                    if (db39.Rows.Count > 0)
                                    {
                                        if (db39.Rows[0][0].ToString() == "2")
                                        {
                                            bRetVal = CMUnAuditing(DbName, nBillID, BillIndexType, OperatorId, AudExplain, sql36, AudStat);
                                        }
                                        else
                                        {
                                            string AuditingTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                                            IDataParameter[] parameters4 = {
                                                     new SqlParameter("@FIDAudStat","8147"),
                                                     new SqlParameter("@FIDAudIndex",nBillID),
                                                     new SqlParameter("@FIDAudTableName",BillIndexType),
                                                     new SqlParameter("@FIDAudUserID",OperatorId),
                                                     new SqlParameter("@FIDAudTime",AuditingTime),
                                                     new SqlParameter("@FIDAudExplain",AudExplain)};
                                            string sqlInsert4 = "st_AreAllOrderBilled";
                                            if (SQLDBManger.getDbHelper(DbName).IsRunProcedure(sqlInsert4, parameters4))
                                            {
                                                bRetVal = true;
                                            }
                                            else
                                            {
                                                bRetVal = false;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // False unless one of the branches above set it, for example when no history rows
                // exist or every lookup returned nothing.
                return bRetVal;
            }
        }
        /// <summary>
        /// Audit counterpart of GetReview. bRetVal starts as true, so paths that write nothing,
        /// such as a type with no rows in t_AreAllOrderBilled, return true; false comes only from a
        /// failed procedure run, direct or inside CMAuditing. A matching Coregstaffpower entry
        /// sends the work to CMAuditing. Otherwise the t_AreAllOrderBilled history decides between
        /// CMAuditing and a single run of st_AreAllOrderBilled.
        /// </summary>
        public override bool IsAudit(string DbName, string STypeID_, string OperatorId, string BillNumberId, string BillType)
        {
            string STypeID = Billtype.GetBillTypeid(BillType, this.EditionName);
            if (STypeID.Trim() == "")
            {
                STypeID = BillType;
            }
            bool bRetVal = true;

            // Unlike GetReview, only the short codes are rewritten. The rewritten type is then
            // used both in the SELECTs and in the procedure parameters.
            if (BillType == ("2164"))
            {
                BillType = ("5fbf41de-91cc-4f26-9f63-8ad9cf37d84d");
            }
            if (BillType == ("2171"))
            {
                BillType = ("b446410b-b9af");
            }

            // ccname stays empty and is passed as CMAuditing's last argument.
            String ccname = "";
            String sql36 = "";
            // Looks for a Coregstaffpower row for this operator with power code 8504, this type
            // and this bill. Any row is enough to call CMAuditing.
            sql36 = "SELECT * FROM Coregstaffpower Where cusecode='" + SqlText(OperatorId) + "' And cpowercode='8504' And ctypecode ='" + SqlText(BillType) + "' And FIndexId = '" + SqlText(BillNumberId) + "' ORDER BY cUseCode ";
            DataTable dbqx36 = SQLDBManger.getDbHelper(DbName).Query(sql36).Tables[0];
            if (dbqx36.Rows.Count > 0)
            {
                bRetVal = CMAuditing(DbName, BillNumberId, BillType, OperatorId, ccname);
            }
            else
            {
                // Reads all rows of the type regardless of bill. As in GetReview, only the count
                // chooses the branch, and zero rows leave the initial true.
                string sqlstatus36 = "SELECT FStatus FROM t_AreAllOrderBilled Where FIndexType='" + SqlText(BillType) + "'";
                DataTable dbstatus36 = SQLDBManger.getDbHelper(DbName).Query(sqlstatus36).Tables[0];
                if (dbstatus36.Rows.Count > 0)
                {
                    if (dbstatus36.Rows.Count > 1)
                    {
                    // Gets the FNumID of a row for this type and bill. Without an ORDER BY, the
                    // first row returned is whichever the server yields; the value is empty when
                    // none exists.
                    string sqlstatus361 = "SELECT FNumID FROM t_AreAllOrderBilled Where FIndexType='" + SqlText(BillType) + "'  AND  fIndexId = '" + SqlText(BillNumberId) + "'";
                    DataTable xxx38 = SQLDBManger.getDbHelper(DbName).Query(sqlstatus361).Tables[0];
                    string numId38 = xxx38.Rows.Count > 0 ? xxx38.Rows[0][0].ToString() : "";
                    // Re-reads the status of the row with that FNumID. A hit runs the procedure
                    // once with an empty explanation.
                    string sql40 = "SELECT Top(1) FStatus FROM t_AreAllOrderBilled Where FIndexType='" + SqlText(BillType) + "' And findexid = '" + SqlText(BillNumberId) + "' And FNumID = '" + SqlText(numId38) + "' ORDER BY FNumID DESC";
                    DataTable db40 = SQLDBManger.getDbHelper(DbName).Query(sql40).Tables[0];
                    if (db40.Rows.Count > 0)
                    {
                        // Default DateTime.ToString() follows the current culture, so this time
                        // text can differ in shape from the fixed pattern CMAuditing sends.
                        string AuditingTime = DateTime.Now.ToString();
                        IDataParameter[] parameters4 = {
                                                     new SqlParameter("@FIDAudStat","8147"),
                                                     new SqlParameter("@FIDAudIndex",BillNumberId),
                                                     new SqlParameter("@FIDAudTableName",BillType),
                                                     new SqlParameter("@FIDAudUserID",OperatorId),
                                                     new SqlParameter("@FIDAudTime",AuditingTime),
                                                     new SqlParameter("@FIDAudExplain","")};
                        string sqlInsert4 = "st_AreAllOrderBilled";
                        // The result of the single run is returned as is.
                        bRetVal = SQLDBManger.getDbHelper(DbName).IsRunProcedure(sqlInsert4, parameters4);
                    }
                    else
                    {
                        // Gets a row of this type with a smaller FNumID than numId38. There is no
                        // ORDER BY, so the server picks which row.
                        string sqlin401 = " SELECT Top(1) * FROM t_AreAllOrderBilled Where FIndexType='" + SqlText(BillType) + "' And FNumID < '" + SqlText(numId38) + "'";
                        DataTable dbstat40 = SQLDBManger.getDbHelper(DbName).Query(sqlin401).Tables[0];
                        if (dbstat40.Rows.Count > 0)
                        {
                            if (dbstat40.Rows[0][0].ToString() == "2")
                            {
                                bRetVal = CMAuditing(DbName, BillNumberId, BillType, OperatorId, ccname);
                            }
                            else
                            {
                                // Gets the newest FNumID for operator, type and bill. The id value
                                // is compared with "2" to choose CMAuditing over a single run.
                                string sqlinsert401 = "SELECT top(1) FNumID FROM t_AreAllOrderBilled Where FOperatorID='" + SqlText(OperatorId) + "' And FIndexType='" + SqlText(BillType) + "' And fIndexId = '" + SqlText(BillNumberId) + "' ORDER BY FNumID DESC";
                                DataTable insert40 = SQLDBManger.getDbHelper(DbName).Query(sqlinsert401).Tables[0];
                                // No row for this operator leaves bRetVal at its starting true.
                                if (insert40.Rows.Count > 0)
                                {
                                    if (insert40.Rows[0][0].ToString() == "2")
                                    {
                                        bRetVal = CMAuditing(DbName, BillNumberId, BillType, OperatorId, ccname);
                                    }
                                    else
                                    {
                                        string AuditingTime = DateTime.Now.ToString();
                                        IDataParameter[] parameters4 = {
                                                     new SqlParameter("@FIDAudStat","8147"),
                                                     new SqlParameter("@FIDAudIndex",BillNumberId),
                                                     new SqlParameter("@FIDAudTableName",BillType),
                                                     new SqlParameter("@FIDAudUserID",OperatorId),
                                                     new SqlParameter("@FIDAudTime",AuditingTime),
                                                     new SqlParameter("@FIDAudExplain","")};
                                        string sqlInsert4 = "st_AreAllOrderBilled";
                                        bRetVal = SQLDBManger.getDbHelper(DbName).IsRunProcedure(sqlInsert4, parameters4);
                                    }
                                }
                            }
                        }
                    }

                    }

                    // A separate if, but exclusive with the one above because dbstatus36 is not
                    // modified.
                    if (dbstatus36.Rows.Count == 1)
                    {
                        // Newest status of this type across all bills; "2" leads to CMAuditing.
                        string sqltrial = "SELECT Top(1) FStatus FROM t_AreAllOrderBilled Where FIndexType='" + SqlText(BillType) + "' ORDER BY FNumID DESC";
                        DataTable db38 = SQLDBManger.getDbHelper(DbName).Query(sqltrial).Tables[0];
                        if (db38.Rows.Count > 0)
                        {
                            if (db38.Rows[0][0].ToString() == "2")
                            {
                                bRetVal = CMAuditing(DbName, BillNumberId, BillType, OperatorId, ccname);
                            }
                            else
                            {
                                String sql39 = "SELECT top(1) FNumID FROM t_AreAllOrderBilled Where FOperatorID='" + SqlText(OperatorId) + "' And FIndexType='" + SqlText(BillType) + "' And fIndexId = '" + SqlText(BillNumberId) + "' Order by FNumID DESC";
                                DataTable db39 = SQLDBManger.getDbHelper(DbName).Query(sql39).Tables[0];
                                // No row here also leaves the starting true.
                                if (db39.Rows.Count > 0)
                                {
                                    if (db39.Rows[0][0].ToString() == "2")
                                    {
                                        bRetVal = CMAuditing(DbName, BillNumberId, BillType, OperatorId, ccname);
                                    }
                                    else
                                    {
                                        string AuditingTime = DateTime.Now.ToString();
                                        IDataParameter[] parameters4 = {
                                                     new SqlParameter("@FIDAudStat","8147"),
                                                     new SqlParameter("@FIDAudIndex",BillNumberId),
                                                     new SqlParameter("@FIDAudTableName",BillType),
                                                     new SqlParameter("@FIDAudUserID",OperatorId),
                                                     new SqlParameter("@FIDAudTime",AuditingTime),
                                                     new SqlParameter("@FIDAudExplain","")};
                                        string sqlInsert4 = "st_AreAllOrderBilled";
                                        if (SQLDBManger.getDbHelper(DbName).IsRunProcedure(sqlInsert4, parameters4))
                                        {
                                            bRetVal = true;
                                        }
                                        else
                                        {
                                            bRetVal = false;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // True unless a procedure run, direct or inside CMAuditing, reported failure.
            return bRetVal;
        }

        /// <summary>
        /// 修改商品：插入保存
        /// </summary>
        /// <param name="BelratorValue">字段合值类型对象</param>
        public override string InsertPtype(string DbName, string BelratorValue)
        {
            // Saves a new item and returns its key from t_Item, or an empty string when the key
            // could not be taken or a later step failed. The steps run in order: the t_Item row,
            // up to three t_ItemDetail rows (one per non-blank unit name), then images to disk,
            // t_ItemImage and ImageDB. Earlier writes are not undone when a later step fails.
            // Errors before the try below, such as unreadable JSON, propagate to the caller.
            System.Collections.Generic.Dictionary<string, object> reMap = new System.Collections.Generic.Dictionary<string, object>();
            // Starts empty and is replaced by a copy of the table that sql_table_hhc165 returns.
            DataTable beReturned = new DataTable();
            // A literal null JSON deserializes to null, and the first member access below then
            // throws out of the method.
            InsertP strData = (InsertP)JsonConvert.DeserializeObject(BelratorValue, typeof(InsertP));

            // Maps t_Item column names to values. Fields taken from the request are copied as
            // received; the rest are fixed literal strings or empty strings.
            System.Collections.Generic.Dictionary<string, object> containedSupplier = new System.Collections.Generic.Dictionary<string, object> {
                { "FClassID",strData.Parid},
                { "STypeID","7952"},
                { "FullName",strData.FullName},
                { "BTypeID",strData.BTypeID},
                { "CTypeId",""},
                { "FState","2967"},
                { "FUserID","5058"},
                { "FUserCode",strData.UserCode},
                { "FName",strData.FullName},
                { "FStandard",strData.Standard},
                { "FModel",strData.Type},
                { "FCommodity",strData.Area},                
                { "FUnit1",strData.Unit1},
                { "FUnit2",strData.Unit2},
                { "FUnit3",strData.Unit3},
                { "FBack", ""},
                { "FUnitRate2",((!(strData.UnitRate2.ToString()=="")))==true ?strData.UnitRate2:""},
                { "FUnitRate3",(((!(strData.UnitRate3.ToString()=="")))==true)?strData.UnitRate3:""},
                { "FTax1","2997"},
                { "FTax2","2997"},
                { "FTax3","2997"},
                { "FMemo",strData.Comment},
                { "FMnemonicCode",strData.NamePy},
                { "FPrice1",strData.SalePrice1},
                { "FPrice2",strData.SalePrice2},
                { "FPrice3",strData.SalePrice3},
                { "FPrice4",strData.SalePrice4},
                { "FPrice5",strData.SalePrice5},
                { "FPrice6",strData.SalePrice6},
                 { "FRetailPrice",strData.RetailPrice},
                { "FLowPrice",strData.LowSalePrice},
                { "FServiceCharges","2997"},
                { "FVIPPrice","2997"},
                 { "FPricDis","2997"},
                 { "FColorName","2997"},
                 { "FColorID","2997"},
                 {"FAgeName","2997"},
                 { "FAgeID","2997"},
                 { "FSZName","2997"},
                 { "FSZID","2997"},
                 { "FLuoTe","2997"},
                { "FSCScale","2997"},
                 { "FByPeople","2997"},
                { "FEarlierTime",""},
                { "FAZState",""},
                { "FPrintIntroduced",""},
                { "FIntroduced",""},
                { "FLevelDiscount",""},
                { "FLendingDan","2997"},
                { "FPledgeDays",""},
                { "FPledgeMoney","2997"},
                { "FLendingJiang","2997"},
                { "FLevelInitiate",""},
                { "FLevelMax","2997"},
                { "FLevelMin","2997"},
                { "FLevelDu","2997"},
                { "FRepairLevelDays","2997"}
            };
            // Passes the table name, an empty table and the column map. Row 0, column 0 of the
            // returned table becomes the item key used by every later insert. Copy() keeps
            // beReturned separate from the table the helper returned.
            beReturned = SQLDBManger.getDbHelper(DbName).sql_table_hhc165("t_Item", beReturned, containedSupplier).Copy();

            // Stays empty unless exactly one user matches below.
            string strStypeid = "";
            // Looks up the request's user code in Coregstaff.
            string status36 = "SELECT FUserID FROM [Coregstaff] WHERE fusercode = '" + SqlText(strData.UserCode) + "'";
            DataTable ChaXun = SQLDBManger.getDbHelper(DbName).Query(status36).Tables[0];
            // The key is taken only when exactly one user matches. Zero or several matches leave
            // it empty, so the method returns "" even though the t_Item write above already ran.
            // Rows[0] throws if the helper returned no rows, and that exception leaves the method.
            if (ChaXun.Rows.Count == 1)
            {
                strStypeid = beReturned.Rows[0][0].ToString();
            }

            // An empty key means nothing else is written.
            if (strStypeid.Trim() == "")
                return strStypeid;
            else
            {
                // Any exception inside this block, from price parsing, detail inserts or image
                // handling, is caught at the end and turns the result into "". Rows written before
                // the failure remain.
                try
                {
                    // All prices start at 0 and are overwritten for each unit: plain values for
                    // unit 1, and values times the unit rate for units 2 and 3.
                    double price1 = 0, price2 = 0, price3 = 0, price4 = 0, price5 = 0, price6 = 0, price7 = 0, price8 = 0, price9 = 0, price10 = 0, retailprice = 0;

                    // Empty text counts as 0. Other text goes through double.Parse with the
                    // current culture, and text it cannot read throws to the outer catch. For
                    // example, "12.5" gives 12.5 where '.' is the decimal separator.
                    price1 = double.Parse(strData.SalePrice1.ToString() == "" ? "0" : strData.SalePrice1.ToString());
                    price2 = double.Parse(strData.SalePrice2.ToString() == "" ? "0" : strData.SalePrice2.ToString());
                    price3 = double.Parse(strData.SalePrice3.ToString() == "" ? "0" : strData.SalePrice3.ToString());
                    price4 = double.Parse(strData.SalePrice4.ToString() == "" ? "0" : strData.SalePrice4.ToString());
                    price5 = double.Parse(strData.SalePrice5.ToString() == "" ? "0" : strData.SalePrice5.ToString());
                    price6 = double.Parse(strData.SalePrice6.ToString() == "" ? "0" : strData.SalePrice6.ToString());
                    price7 = double.Parse(strData.SalePrice7.ToString() == "" ? "0" : strData.SalePrice7.ToString());
                    price8 = double.Parse(strData.SalePrice8.ToString() == "" ? "0" : strData.SalePrice8.ToString());
                    price9 = double.Parse(strData.SalePrice9.ToString() == "" ? "0" : strData.SalePrice9.ToString());
                    price10 = double.Parse(strData.SalePrice10.ToString() == "" ? "0" : strData.SalePrice10.ToString());
                    retailprice = double.Parse(strData.RetailPrice.ToString() == "" ? "0" : strData.RetailPrice.ToString());

                    string strsqla = "";
                    // Unit 1 row: batch '1', the retail price in FLowPrice and the ten sale prices
                    // unscaled. A null Unit1 makes Trim() throw into the outer catch.
                    if (strData.Unit1.Trim() != "")
                    {
                        // The doubles are concatenated as their current-culture text inside
                        // quotes, so 12.5 becomes '12.5' in a culture that uses '.' as the decimal
                        // separator.
                        strsqla =string.Concat("insert into t_ItemDetail(fbarcode,fitemid,FBatch,FUnitID,FLowPrice,FAuxPrice1,FAuxPrice2,FAuxPrice3,FAuxPrice4,FAuxPrice5,FAuxPrice6,FAuxPrice7,FAuxPrice8,FAuxPrice9,FAuxPrice10) values ('",SqlText(strData.Barcode),
                                                                                               "','",SqlText(strStypeid),"','1','",SqlText(strData.Unit1.Trim()),"','",retailprice,"','",price1.ToString(),"','",price2.ToString(),"','",price3.ToString(),"','",price4.ToString(),
                                                                                               "','",price5.ToString(),"','",price6.ToString(),"','",price7.ToString(),"','",price8.ToString(),"','",price9.ToString(),"','",price10.ToString(),
                                                                                               "');");

                        int intresult = SQLDBManger.getDbHelper(DbName).ExecuteSql(strsqla.ToString());

                    }

                    // Unit 2 row: every price, the retail price included, is multiplied by
                    // UnitRate2. For example, SalePrice1 10 and UnitRate2 12 give 120. An empty
                    // rate counts as 0 and zeroes all prices.
                    if (strData.Unit2.Trim() != "")
                    {
                        try
                        {
                            // UnitRate2 is parsed again for each product. An unparseable rate
                            // throws and is rethrown below.
                            price1 = double.Parse(strData.SalePrice1.ToString() == "" ? "0" : strData.SalePrice1.ToString()) * double.Parse(strData.UnitRate2.ToString() == "" ? "0" : strData.UnitRate2.ToString());
                            price2 = double.Parse(strData.SalePrice2.ToString() == "" ? "0" : strData.SalePrice2.ToString()) * double.Parse(strData.UnitRate2.ToString() == "" ? "0" : strData.UnitRate2.ToString());
                            price3 = double.Parse(strData.SalePrice3.ToString() == "" ? "0" : strData.SalePrice3.ToString()) * double.Parse(strData.UnitRate2.ToString() == "" ? "0" : strData.UnitRate2.ToString());
                            price4 = double.Parse(strData.SalePrice4.ToString() == "" ? "0" : strData.SalePrice4.ToString()) * double.Parse(strData.UnitRate2.ToString() == "" ? "0" : strData.UnitRate2.ToString());
                            price5 = double.Parse(strData.SalePrice5.ToString() == "" ? "0" : strData.SalePrice5.ToString()) * double.Parse(strData.UnitRate2.ToString() == "" ? "0" : strData.UnitRate2.ToString());
                            price6 = double.Parse(strData.SalePrice6.ToString() == "" ? "0" : strData.SalePrice6.ToString()) * double.Parse(strData.UnitRate2.ToString() == "" ? "0" : strData.UnitRate2.ToString());
                            price7 = double.Parse(strData.SalePrice7.ToString() == "" ? "0" : strData.SalePrice7.ToString()) * double.Parse(strData.UnitRate2.ToString() == "" ? "0" : strData.UnitRate2.ToString());
                            price8 = double.Parse(strData.SalePrice8.ToString() == "" ? "0" : strData.SalePrice8.ToString()) * double.Parse(strData.UnitRate2.ToString() == "" ? "0" : strData.UnitRate2.ToString());
                            price9 = double.Parse(strData.SalePrice9.ToString() == "" ? "0" : strData.SalePrice9.ToString()) * double.Parse(strData.UnitRate2.ToString() == "" ? "0" : strData.UnitRate2.ToString());
                            price10 = double.Parse(strData.SalePrice10.ToString() == "" ? "0" : strData.SalePrice10.ToString()) * double.Parse(strData.UnitRate2.ToString() == "" ? "0" : strData.UnitRate2.ToString());
                            retailprice = double.Parse(strData.RetailPrice.ToString() == "" ? "0" : strData.RetailPrice.ToString()) * double.Parse(strData.UnitRate2.ToString() == "" ? "0" : strData.UnitRate2.ToString());

                            // Builds the unit 2 insert piece by piece from the key, retail price,
                            // unit name, batch '1', rate text and the ten scaled prices, each
                            // wrapped in quotes.
                            System.Text.StringBuilder strsqlb = new System.Text.StringBuilder();
                            strsqlb.Append("insert into t_ItemDetail(fbarcode,fitemid,FLowPrice,FUnitID,FBatch,Fconvert,FAuxPrice1,FAuxPrice2,FAuxPrice3,FAuxPrice4,FAuxPrice5,FAuxPrice6,FAuxPrice7,FAuxPrice8,FAuxPrice9,FAuxPrice10) values ('");
                            strsqlb.Append("','");
                            strsqlb.Append(SqlText(strStypeid)); strsqlb.Append("','");
                            strsqlb.Append(retailprice);strsqlb.Append("','");
                            strsqlb.Append(SqlText(strData.Unit2.ToString().Trim()));strsqlb.Append("','1','");
                            strsqlb.Append(SqlText(strData.UnitRate2.ToString() == "" ? "0": strData.UnitRate2.ToString()));strsqlb.Append("','");
                            strsqlb.Append(price1.ToString()); strsqlb.Append("','");
                            strsqlb.Append(price2.ToString()); strsqlb.Append("','");
                            strsqlb.Append(price3.ToString()); strsqlb.Append("','");
                            strsqlb.Append(price4.ToString());strsqlb.Append("','");
                            strsqlb.Append(price5.ToString());strsqlb.Append("','");
                            strsqlb.Append(price6.ToString());strsqlb.Append("','");
                            strsqlb.Append(price7.ToString());strsqlb.Append("','");
                            strsqlb.Append(price8.ToString());strsqlb.Append("','");
                            strsqlb.Append(price9.ToString());strsqlb.Append("','");
                            strsqlb.Append(price10.ToString()); strsqlb.Append("');");
                            int dd = SQLDBManger.getDbHelper(DbName).ExecuteSql(strsqlb.ToString());
                        }
                        catch
                        {
                            // Rethrows with the original stack, so the error reaches the outer
                            // catch and the method returns "".
                            throw;
                        }
                    }

                    // Unit 3 row, built the same way as unit 2 but scaled by UnitRate3. For
                    // example, SalePrice1 10 and UnitRate3 24 give 240.
                    if (strData.Unit3.Trim() != "")
                    {
                        try
                        {
                            price1 = double.Parse(strData.SalePrice1.ToString() == "" ? "0" : strData.SalePrice1.ToString()) * double.Parse(strData.UnitRate3.ToString() == "" ? "0" : strData.UnitRate3.ToString());
                            price2 = double.Parse(strData.SalePrice2.ToString() == "" ? "0" : strData.SalePrice2.ToString()) * double.Parse(strData.UnitRate3.ToString() == "" ? "0" : strData.UnitRate3.ToString());
                            price3 = double.Parse(strData.SalePrice3.ToString() == "" ? "0" : strData.SalePrice3.ToString()) * double.Parse(strData.UnitRate3.ToString() == "" ? "0" : strData.UnitRate3.ToString());
                            price4 = double.Parse(strData.SalePrice4.ToString() == "" ? "0" : strData.SalePrice4.ToString()) * double.Parse(strData.UnitRate3.ToString() == "" ? "0" : strData.UnitRate3.ToString());
                            price5 = double.Parse(strData.SalePrice5.ToString() == "" ? "0" : strData.SalePrice5.ToString()) * double.Parse(strData.UnitRate3.ToString() == "" ? "0" : strData.UnitRate3.ToString());
                            price6 = double.Parse(strData.SalePrice6.ToString() == "" ? "0" : strData.SalePrice6.ToString()) * double.Parse(strData.UnitRate3.ToString() == "" ? "0" : strData.UnitRate3.ToString());
                            price7 = double.Parse(strData.SalePrice7.ToString() == "" ? "0" : strData.SalePrice7.ToString()) * double.Parse(strData.UnitRate3.ToString() == "" ? "0" : strData.UnitRate3.ToString());
                            price8 = double.Parse(strData.SalePrice8.ToString() == "" ? "0" : strData.SalePrice8.ToString()) * double.Parse(strData.UnitRate3.ToString() == "" ? "0" : strData.UnitRate3.ToString());
                            price9 = double.Parse(strData.SalePrice9.ToString() == "" ? "0" : strData.SalePrice9.ToString()) * double.Parse(strData.UnitRate3.ToString() == "" ? "0" : strData.UnitRate3.ToString());
                            price10 = double.Parse(strData.SalePrice10.ToString() == "" ? "0" : strData.SalePrice10.ToString()) * double.Parse(strData.UnitRate3.ToString() == "" ? "0" : strData.UnitRate3.ToString());
                            retailprice = double.Parse(strData.RetailPrice.ToString() == "" ? "0" : strData.RetailPrice.ToString()) * double.Parse(strData.UnitRate3.ToString() == "" ? "0" : strData.UnitRate3.ToString());

                            // Values follow this column list: an empty first value for fbarcode,
                            // then the key, batch '1', unit name, rate in Fconvert, retail price
                            // in FLowPrice and the ten scaled prices.
                            System.Text.StringBuilder strsqlc = new System.Text.StringBuilder();
                            strsqlc.Append("insert into t_ItemDetail(fbarcode,fitemid,Fbatch,FUnitID,Fconvert,FLowPrice,FAuxPrice1,FAuxPrice2,FAuxPrice3,FAuxPrice4,FAuxPrice5,FAuxPrice6,FAuxPrice7,FAuxPrice8,FAuxPrice9,FAuxPrice10) values ('");
                            strsqlc.Append("','");
                            strsqlc.Append(SqlText(strStypeid)); strsqlc.Append("','1','");
                            strsqlc.Append(SqlText(strData.Unit3.Trim()));strsqlc.Append("','");
                            strsqlc.Append(SqlText(strData.UnitRate3.ToString() == "" ? "0" : strData.UnitRate3.ToString()));strsqlc.Append("','");
                            strsqlc.Append(retailprice);strsqlc.Append("','");
                            strsqlc.Append(price1.ToString());strsqlc.Append("','");
                            strsqlc.Append(price2.ToString());strsqlc.Append("','");
                            strsqlc.Append(price3.ToString());strsqlc.Append("','");
                            strsqlc.Append(price4.ToString());strsqlc.Append("','");
                            strsqlc.Append(price5.ToString());strsqlc.Append("','");
                            strsqlc.Append(price6.ToString());strsqlc.Append("','");
                            strsqlc.Append(price7.ToString());strsqlc.Append("','");
                            strsqlc.Append(price8.ToString());strsqlc.Append("','");
                            strsqlc.Append(price9.ToString());strsqlc.Append("','");
                                strsqlc.Append(price10.ToString());
                                strsqlc.Append("');");

                            int cc = SQLDBManger.getDbHelper(DbName).ExecuteSql(strsqlc.ToString());
                        }
                        catch
                        {
                            // Rethrown to the outer catch.
                            throw;
                        }
                    }

                    //图片
                    DataTable dttu = new DataTable();
                    // Converts the request's ImageList into rows. Each row is read for FBase64 and
                    // FPhotoNum, so both columns must exist or the DataRow indexer throws.
                    dttu = BillAuditPhoneInterface.ToDataTable(strData.ImageList);

                    int intimgjishu = dttu.Rows.Count;
                    // Index i gives the 1-based number i + 1 used in the file name and in new
                    // t_ItemImage rows.
                    for (int i = 0; i < dttu.Rows.Count; i++)
                    {
                        // Rows with blank image text are skipped entirely, with no file and no
                        // database write.
                        if (!string.IsNullOrEmpty(dttu.Rows[i]["FBase64"].ToString().Trim()))
                        {
                            // Invalid base64 throws FormatException, and data that is not an image
                            // makes FromStream throw; both end in the outer catch.
                            Byte[] imgdata = Convert.FromBase64String(dttu.Rows[i]["FBase64"].ToString().Trim());
                            // Wraps the decoded bytes so Bitmap.FromStream can read them.
                            System.IO.MemoryStream memData = new System.IO.MemoryStream(imgdata);
                            Bitmap bm;
                            bm = (Bitmap)Bitmap.FromStream(memData);
                            // The folder img\item under the application root is created on first
                            // use.
                            string strwjjname = System.Web.HttpRuntime.AppDomainAppPath + "\\img\\item";
                            if (!Directory.Exists(strwjjname))
                            {
                                DirectoryInfo crfolder = Directory.CreateDirectory(strwjjname);
                            }

                            // Absolute path used to read the file back. For example, FullName
                            // "Tea/Cup", UserCode "A1" and the first image (i = 0) give item +
                            // Tea_Cup + A1 + 1, that is itemTea_CupA11.jpg under img\item.
                            string strimgname = System.Web.HttpRuntime.AppDomainAppPath
                                + @"img\item\item"
                                + SafeFileName(strData.FullName)
                                + SafeFileName(strData.UserCode)
                                + (i + 1)
                                + ".jpg";
                            // Relative form of the same path, resolved by MapPath for the save
                            // below.
                            string strimgsqlname = @"img\item\item"
                                + SafeFileName(strData.FullName)
                                + SafeFileName(strData.UserCode)
                                + (i + 1)
                                + ".jpg";

                            // MapPath resolves against the current request and needs
                            // HttpContext.Current, so this only works inside a request. The file
                            // written here must be the one at strimgname, because that path is
                            // opened next. Image.Save(string) picks the encoder from the image's
                            // own format, not from the .jpg extension.
                            bm.Save(System.Web.HttpContext.Current.Server.MapPath(strimgsqlname));
                            bm.Dispose();

                            // The bytes stored in the database are read back from the saved file,
                            // so they are the encoded file contents rather than the decoded base64
                            // bytes.
                            FileStream fs = new System.IO.FileStream(@strimgname, System.IO.FileMode.Open);
                            Byte[] byData = new Byte[fs.Length];
                            System.IO.BinaryReader br = new System.IO.BinaryReader(fs);
                            byData = br.ReadBytes(Convert.ToInt32(fs.Length));
                            // Closing the reader also closes the FileStream under it.
                            br.Close();

                            try
                            {
                                // Looks for an existing image with this item key and the row's
                                // FPhotoNum. A hit updates FImage; otherwise a new row is inserted
                                // with FPhotoNum set to i + 1 and the current time in culture
                                // format.
                                string strSql = "select * from t_ItemImage where FItemIndex= '" + SqlText(strStypeid) + "' and FPhotoNum = '" + SqlText(dttu.Rows[i]["FPhotoNum"].ToString()) + "' ";

                                DataTable dtImg = SQLDBManger.getDbHelper(DbName).Query(strSql).Tables[0];
                                if (dtImg.Rows.Count > 0)
                                {
                                    strSql = "Update  t_ItemImage Set FImage=@image where FItemIndex = '" + SqlText(strStypeid) + "' and FPhotoNum = '" + SqlText(dttu.Rows[i]["FPhotoNum"].ToString()) + "' ";
                                }
                                else strSql = string.Format("Insert into t_ItemImage(FItemIndex,FPhotoNum,FImage,FUpdateTime) values('{0}','{1}',@image,'{2}')", SqlText(strStypeid), i + 1, System.DateTime.Now.ToString());

                                // The statement refers to @image and is sent to Writre together
                                // with the file bytes.
                                int intr = SQLDBManger.getDbHelper(DbName).Writre(strSql, byData);
                            }
                            catch { throw; }

                            // Mirrors the image into ImageDB with index FPhotoNum - 1, so
                            // FPhotoNum "3" becomes 2. Failures in this block, including a
                            // non-numeric FPhotoNum, are swallowed by the empty catch and do not
                            // change the return value.
                            try
                            {
                                // Looks for an existing ImageDB row for this key and zero-based
                                // image index.
                                string strimgback = "select * from ImageDB where nBillID = " + strStypeid + " and nImageIndex = '" + (int.Parse(dttu.Rows[i]["FPhotoNum"].ToString().Trim()) - 1) + "' ";
                                DataTable dt = SQLDBManger.getDbHelper(DbName).Query(strimgback).Tables[0];
                                if (dt.Rows.Count > 0)
                                {
                                    // An existing row is updated through the FINT value of the
                                    // first match.
                                    strimgback = "Update ImageDB Set ttImage=@image where FINT = '" + SqlText(dt.Rows[0]["FINT"].ToString().Trim()) + "'";
                                    int xx = SQLDBManger.getDbHelper(DbName).Writre(strimgback, byData);
                                }
                                else
                                {
                                    // With no matching row, one insert stores the image with
                                    // Fimagewz 1 and an empty Fhz. A second insert below records
                                    // the index and a new Fint.
                                    strimgback = string.Format("Insert into ImageDB(nBillID,ttImage,Fimagewz,Fhz)values({0},@image,1,'')", strStypeid);
                                    int ss = SQLDBManger.getDbHelper(DbName).Writre(strimgback, byData);
                                    int numid = 0;
                                    // Computed after the first insert; numid becomes one more than
                                    // the largest Fint, so a largest value of 41 gives 42.
                                    string sqlnumid = "SELECT MAX(Fint + 1) as Fint from ImageDB";
                                    DataTable dtnumid = SQLDBManger.getDbHelper(DbName).Query(sqlnumid).Tables[0];
                                    if (dtnumid.Rows.Count > 0)
                                    {
                                        // Parses the value as text. A NULL maximum gives empty
                                        // text, and int.Parse then throws into the empty catch.
                                        numid = int.Parse(dtnumid.Rows[0][0].ToString());
                                    }
                                    else numid++;
                                    // Second insert with the key, the zero-based index and numid.
                                    strimgback = " Insert into ImageDB(nBillID,nImageIndex,Fint)values('" + SqlText(strStypeid) + "','" + (int.Parse(dttu.Rows[i]["FPhotoNum"].ToString().Trim()) - 1) + "','" + numid + "');";

                                    int sss = SQLDBManger.getDbHelper(DbName).Writre(strimgback, byData);
                                }
                            }
                            catch { }
                        }
                    }
                }
                catch  { strStypeid = ""; }
            }
            // Either the key from t_Item or "".
            return strStypeid;
        }
    }
}
