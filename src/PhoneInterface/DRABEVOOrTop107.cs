/*
 * Overrides phone-facing customer and bill-audit operations against the database chosen by DbName
 * through SQLDBManger.getDbHelper. AddBtype creates a customer through CBdBTypeShow and reads the
 * new id from the first result row. It then uses that id to record an update or review entry,
 * coordinates and a line assignment. The audit methods each call
 * ZdUp_HH_HFuncIsHaveAuditToUserPaging, LjdUp_HFuncIsHaveAuditToUserPaging or both with the same
 * six parameters. They differ in which procedure they pick, the fixed filter values they send and
 * whether rows from both are merged. The only instance member read is EditionName, which feeds the
 * Billtype lookups.
 */
namespace DBUtility.PhoneInterface
{
    using DBUtility;
    using DBUtility.DBManager;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Declares no fields of its own; every override builds its parameters from its arguments and
    /// constants.
    /// </summary>
    public class DRABEVOOrTop107 : LanriRix
    {
        /// <summary>
        /// Creates a customer and returns its id. When the creation call reports id "0", it returns
        /// the second column of the first result row instead. Arguments such as pricetype, Image1-3
        /// and LineID are not part of the insert and only reach the follow-up calls.
        /// </summary>
        public override string AddBtype(string DbName, string editionname, string Parid, string UserCode, string FullName, string TelAndAddress, string LinkMan1, string LinkMobile1, string LinkTel1, string LinkComment1, string pricetype, string ETypeID, string UpdateReason, string Image1, string Image2, string Image3, string Longitude, string Latitude, string Distance, string LineID, string loginid, string GatherBTypeID)
        {
            // Keys must match the parameter names sql_table_hh sends to CBdBTypeShow. Fields with
            // no matching argument get a fixed "0", "0.00" or empty string.
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            // The empty table is the target passed to sql_table_hh and is then replaced by a copy
            // of its result.
            DataTable table = new DataTable();
            parameters["pOID"] = Parid;
            parameters["FullName"] = FullName;
            parameters["UserCode"] = UserCode;
            // ShortName is the first six characters of FullName, so "ABCDEFGH" becomes "ABCDEF",
            // and a name of six or fewer characters is kept whole. A null FullName throws here,
            // before any database call.
            parameters["ShortName"] = (FullName.Length <= 6) ? FullName : FullName.Substring(0, 6);
            // PYJM holds GetChineseSpell.Convert of the full name, not of the shortened one.
            parameters["PYJM"] = GetChineseSpell.Convert(FullName);
            parameters["Addr"] = TelAndAddress;
            // The landline argument goes to LinkTel1 and the mobile number to LinkTel2, while Addr
            // takes TelAndAddress.
            parameters["LinkTel1"] = LinkTel1;
            parameters["LinkTel1YB"] = "";
            parameters["LinkTel2"] = LinkMobile1;
            parameters["LinkTel2YB"] = "";
            parameters["FaxNumber"] = "";
            parameters["LinkMan1"] = LinkMan1;
            parameters["LinkTel3"] = "";
            parameters["LinkTel4"] = "";
            parameters["EMail"] = "";
            parameters["Bank"] = "";
            parameters["BankAccount"] = "";
            parameters["RangePrice"] = "0";
            parameters["IsPause"] = "0";
            parameters["BTypeProp"] = "0";
            parameters["BTypeTypeID"] = "0";
            parameters["BTypeLevel"] = "";
            parameters["BTypeData1"] = "0";
            parameters["BTypeData2"] = "0";
            parameters["BTypeData3"] = "";
            parameters["LinkComment1"] = LinkComment1;
            parameters["BTypeFlag"] = "0";
            parameters["LinkComment2"] = "0.00";
            parameters["BStopCinemaIDsList"] = "";
            parameters["BTypeImagePath"] = "";
            parameters["IsGatherTogether"] = "0";
            parameters["GatherBTypeID"] = GatherBTypeID;
            // Copy() gives this method its own table, so the Dispose below touches only the copy.
            // Row 0 is read for the new id in column 0 and a message in column 1.
            table = SQLDBManger.getDbHelper(DbName).sql_table_hh("CBdBTypeShow", table, parameters).Copy();
            try
            {
                // The UPDATE runs only when GatherBTypeID is exactly empty. Any failure in it is
                // swallowed by the empty catch, so the id is still returned.
                if ("".Equals(GatherBTypeID))
                {
                    DBUtility.DbHelperSQL dbHelper = SQLDBManger.getDbHelper(DbName);
                    // Single quotes in the id are doubled before it is spliced into the SQL text,
                    // so a ' in the id stays inside the string literal.
                    string[] sqlParts = new string[] { "UPDATE CBdBType SET ShortName='", table.Rows[0][0].ToString().Trim().Replace("'", "''"), "' WHERE Vchcode='", table.Rows[0][0].ToString().Trim().Replace("'", "''"), "' " };
                    int rowCount = dbHelper.ExecuteSql(string.Concat(sqlParts));
                }
            }
            catch
            {
            }
            // This read is outside both try blocks. If CBdBTypeShow returns no rows, Rows[0]
            // throws here and the exception leaves the method.
            string bTypeId = table.Rows[0][0].ToString().Trim();
            string returnText = table.Rows[0][1].ToString().Trim();
            table.Dispose();
            try
            {
                // The follow-up calls are skipped only when the id equals the literal "店客户". They
                // otherwise run for any id, including "0".
                if (!"店客户".Equals(bTypeId))
                {
                    // The existence check and the update go to the interface resolved from
                    // editionname. The insert in the else branch uses this class's own
                    // UpdateCustomerinsertdatashenhe.
                    BasePhoneInterface phoneInterface = PhoneInterfaceManger.getPhoneInterfaceVersion(editionname);
                    if (phoneInterface.UpdateCustomerifexists(DbName, bTypeId))
                    {
                        // TelAndAddress fills two address positions and LinkMobile1 fills two
                        // phone positions in this call.
                        phoneInterface.UpdateCustomerupdate(DbName, bTypeId, loginid, TelAndAddress, TelAndAddress, UpdateReason, LinkMan1, LinkMobile1, Image1, Image2, Image3, Longitude, Latitude, Distance, LineID, FullName, LinkMobile1, pricetype);
                    }
                    else
                    {
                        // The insert gets an empty string as its second argument and loginid in
                        // two positions.
                        this.UpdateCustomerinsertdatashenhe(DbName, "", bTypeId, loginid, TelAndAddress, TelAndAddress, UpdateReason, LinkMan1, LinkMobile1, Image1, Image2, Image3, Longitude, Latitude, Distance, LineID, loginid, FullName, LinkMobile1);
                    }
                    // Coordinates are saved only when Longitude is non-empty. A null Longitude
                    // throws on ToString, and the catch below then also skips the line assignment.
                    if (!"".Equals(Longitude.ToString()))
                    {
                        this.savedata(DbName, bTypeId, Longitude, Latitude);
                    }
                    if (!string.IsNullOrEmpty(LineID))
                    {
                        // A line assignment is recorded only when LineID is neither null nor
                        // empty.
                        this.insertnewbtypeid(DbName, bTypeId, LineID, loginid);
                    }
                }
            }
            catch
            {
            }
            // Example: a result row ("0", "msg") returns "msg", while a row ("B0012", "msg")
            // returns "B0012".
            return (!"0".Equals(bTypeId) ? bTypeId : returnText);
        }

        /// <summary>
        /// Lists bills awaiting audit for OperatorId from ZdUp_HH_HFuncIsHaveAuditToUserPaging. For
        /// six fixed edition names it also appends rows from LjdUp_HFuncIsHaveAuditToUserPaging.
        /// </summary>
        public override DataTable IsNoApproved(string DbName, string STypeID_, string editionname, string OperatorId, string StartDate, string EndDate, string BillCode, string BillTypeID, string Comment, string AudState)
        {
            DataTable dataTable = new DataTable();
            DataTable extraTable = new DataTable();
            IDataParameter[] parameterArray;
            // "全部" becomes an empty @AudStateFlag, and any other AudState passes through
            // unchanged. @Audit itself is always sent as "全部".
            if ("全部".Equals(AudState))
            {
                AudState = "";
            }
            (parameterArray = new IDataParameter[6])[0] = new SqlParameter("@FilterOpt", "经办人");
            parameterArray[1] = new SqlParameter("@whereType", "0");
            parameterArray[2] = new SqlParameter("@FilterOperator", OperatorId);
            parameterArray[3] = new SqlParameter("@Audit", "全部");
            parameterArray[4] = new SqlParameter("@AudStateFlag", AudState);
            parameterArray[5] = new SqlParameter("@BillCode", BillCode);
            // RunProcedure receives the empty table as its target and returns the filled one.
            dataTable = SQLDBManger.getDbHelper(DbName).RunProcedure("ZdUp_HH_HFuncIsHaveAuditToUserPaging", parameterArray, dataTable);
            // Edition names are matched exactly and case-sensitively against the six literals. Any
            // other edition gets only the first procedure's rows.
            if ((("银座365".Equals(editionname) || "东升365".Equals(editionname)) || ("dordadex".Equals(editionname) || "盈佳365".Equals(editionname))) || "bridabex365".Equals(editionname) || "广州琶洲集团琶洲辕门".Equals(editionname))
            {
                (parameterArray = new IDataParameter[6])[0] = new SqlParameter("@FilterOpt", "经办人");
                // Fresh SqlParameter objects are built for the second call. A SqlParameter can
                // belong to only one parameter collection, so reusing ones still attached to an
                // earlier command would throw.
                parameterArray[1] = new SqlParameter("@whereType", "0");
                parameterArray[2] = new SqlParameter("@FilterOperator", OperatorId);
                parameterArray[3] = new SqlParameter("@Audit", "全部");
                parameterArray[4] = new SqlParameter("@AudStateFlag", AudState);
                parameterArray[5] = new SqlParameter("@BillCode", BillCode);
                extraTable = SQLDBManger.getDbHelper(DbName).RunProcedure("LjdUp_HFuncIsHaveAuditToUserPaging", parameterArray, extraTable);
                if (extraTable.Rows.Count > 0)
                {
                    for (int i = 0; i < extraTable.Rows.Count; i++)
                    {
                        // ImportRow copies each extra row into the first result, so the returned
                        // table keeps the first procedure's columns. The Count check above only
                        // skips an empty loop.
                        dataTable.ImportRow(extraTable.Rows[i]);
                    }
                }
            }
            return dataTable;
        }

        /// <summary>
        /// Same query as IsNoApproved, but it always merges rows from both procedures whatever the
        /// edition.
        /// </summary>
        public override DataTable GetNoApproved(string DbName, string STypeID_, string OperatorId, string StartDate, string EndDate, string BillCode, string BillTypeID, string Comment, string AudState)
        {
            // Maps the display bill type through Billtype.GetBillTypeid for this.EditionName. A
            // blank mapping falls back to the raw argument, with the placeholder "请选择" treated as
            // empty.
            string billTypeid = Billtype.GetBillTypeid(BillTypeID, this.EditionName);
            if ("".Equals(billTypeid.Trim()))
            {
                if (BillTypeID == "请选择")
                {
                    BillTypeID = "";
                }
                billTypeid = BillTypeID;
            }
            DataTable table = new DataTable();
            DataTable extraTable = new DataTable();
            // As in IsNoApproved, "全部" is sent as an empty @AudStateFlag.
            if ("全部".Equals(AudState))
            {
                AudState = "";
            }
            IDataParameter[] parameterArray = new IDataParameter[6];
            parameterArray[0] = new SqlParameter("@FilterOpt", "经办人");
            parameterArray[1] = new SqlParameter("@whereType", "0");
            parameterArray[2] = new SqlParameter("@FilterOperator", OperatorId);
            parameterArray[3] = new SqlParameter("@Audit", "全部");
            parameterArray[4] = new SqlParameter("@AudStateFlag", AudState);
            parameterArray[5] = new SqlParameter("@BillCode", BillCode);
            table = SQLDBManger.getDbHelper(DbName).RunProcedure("ZdUp_HH_HFuncIsHaveAuditToUserPaging", parameterArray, table);
            // A second, separate parameter set with the same values goes to
            // LjdUp_HFuncIsHaveAuditToUserPaging. Its rows are appended after those of the first
            // procedure.
            IDataParameter[] parameterValue = new IDataParameter[6];
            parameterValue[0] = new SqlParameter("@FilterOpt", "经办人");
            parameterValue[1] = new SqlParameter("@whereType", "0");
            parameterValue[2] = new SqlParameter("@FilterOperator", OperatorId);
            parameterValue[3] = new SqlParameter("@Audit", "全部");
            parameterValue[4] = new SqlParameter("@AudStateFlag", AudState);
            parameterValue[5] = new SqlParameter("@BillCode", BillCode);
            extraTable = SQLDBManger.getDbHelper(DbName).RunProcedure("LjdUp_HFuncIsHaveAuditToUserPaging", parameterValue, extraTable);
            if (extraTable.Rows.Count > 0)
            {
                for (int i = 0; i < extraTable.Rows.Count; i++)
                {
                    table.ImportRow(extraTable.Rows[i]);
                }
            }
            return table;
        }

        public override bool GetReview(string DbName, string STypeID_, string OperatorId, string nBillID, string AudStat, string AudExplain, string BillIndexType, string strReturnBillCode)
        {
            string billTypeid = Billtype.GetBillTypeid(BillIndexType, this.EditionName);
            if ("".Equals(billTypeid.Trim()))
            {
                billTypeid = BillIndexType;
            }
            // LjdUp_HFuncIsHaveAuditToUserPaging is used when strReturnBillCode is "回退" or
            // BillIndexType is "单据", "BillIndex" or "0". Example: BillIndexType "X" takes this
            // branch only together with "回退", while "BillIndex" takes it whatever
            // strReturnBillCode is.
            if ("回退".Equals(strReturnBillCode) || (("单据".Equals(BillIndexType) || "BillIndex".Equals(BillIndexType)) || "0".Equals(BillIndexType)))
            {
                if ((("单据".Equals(BillIndexType) || "BillIndex".Equals(BillIndexType)) || "0".Equals(BillIndexType)))
                {
                    BillIndexType = "0";
                }
                else
                {
                    BillIndexType = "CBdTable";
                }
                IDataParameter[] parameterValue = new IDataParameter[6];
                parameterValue[0] = new SqlParameter("@FilterOpt", "单据号");
                parameterValue[1] = new SqlParameter("@whereType", nBillID);
                parameterValue[2] = new SqlParameter("@FilterOperator", OperatorId);
                parameterValue[3] = new SqlParameter("@Audit", "全部");
                parameterValue[4] = new SqlParameter("@AudStateFlag", AudStat);
                parameterValue[5] = new SqlParameter("@BillCode", nBillID);
                return SQLDBManger.getDbHelper(DbName).IsRunProcedure("LjdUp_HFuncIsHaveAuditToUserPaging", parameterValue);
            }
            if ("单据".Equals(BillIndexType) || "BillIndex".Equals(BillIndexType))
            {
                BillIndexType = "0";
            }
            else
            {
                BillIndexType = "CBdTable";
            }
            // Reached for every other combination, which queries
            // ZdUp_HH_HFuncIsHaveAuditToUserPaging with the same parameter values.
            IDataParameter[] parameterArray = new IDataParameter[6];
            parameterArray[0] = new SqlParameter("@FilterOpt", "单据号");
            parameterArray[1] = new SqlParameter("@whereType", nBillID);
            parameterArray[2] = new SqlParameter("@FilterOperator", OperatorId);
            parameterArray[3] = new SqlParameter("@Audit", "全部");
            parameterArray[4] = new SqlParameter("@AudStateFlag", AudStat);
            parameterArray[5] = new SqlParameter("@BillCode", nBillID);
            return SQLDBManger.getDbHelper(DbName).IsRunProcedure("ZdUp_HH_HFuncIsHaveAuditToUserPaging", parameterArray);
        }

        /// <summary>
        /// Looks up one bill in state "已审待分" and returns its rows only while it is not yet split.
        /// The jj argument is not sent to either procedure.
        /// </summary>
        public override DataTable GetSplit(string DbName, string STYPEID_, string OperatorId, string BillNumberId, string BillIndexType, string jj)
        {
            string billTypeid = Billtype.GetBillTypeid(BillIndexType, this.EditionName);
            if ("".Equals(billTypeid.Trim()))
            {
                billTypeid = BillIndexType;
            }
            DataTable dataTable = new DataTable();
            // "单据" and "BillIndex" read from LjdUp_HFuncIsHaveAuditToUserPaging, and every other
            // bill type reads from ZdUp_HH_HFuncIsHaveAuditToUserPaging. Both send BillNumberId as
            // @whereType and @BillCode under the "经办人" filter.
            if ("单据".Equals(BillIndexType) || "BillIndex".Equals(BillIndexType))
            {
                IDataParameter[] parameterArray = new IDataParameter[6];
                parameterArray[0] = new SqlParameter("@FilterOpt", "经办人");
                parameterArray[1] = new SqlParameter("@whereType", BillNumberId);
                parameterArray[2] = new SqlParameter("@FilterOperator", OperatorId);
                parameterArray[3] = new SqlParameter("@Audit", "全部");
                parameterArray[4] = new SqlParameter("@AudStateFlag", "已审待分");
                parameterArray[5] = new SqlParameter("@BillCode", BillNumberId);
                dataTable = SQLDBManger.getDbHelper(DbName).RunProcedure("LjdUp_HFuncIsHaveAuditToUserPaging", parameterArray, dataTable);
            }
            else
            {
                IDataParameter[] parameterValue = new IDataParameter[6];
                parameterValue[0] = new SqlParameter("@FilterOpt", "经办人");
                parameterValue[1] = new SqlParameter("@whereType", BillNumberId);
                parameterValue[2] = new SqlParameter("@FilterOperator", OperatorId);
                parameterValue[3] = new SqlParameter("@Audit", "全部");
                parameterValue[4] = new SqlParameter("@AudStateFlag", "已审待分");
                parameterValue[5] = new SqlParameter("@BillCode", BillNumberId);
                dataTable = SQLDBManger.getDbHelper(DbName).RunProcedure("ZdUp_HH_HFuncIsHaveAuditToUserPaging", parameterValue, dataTable);
            }
            // Only row 0 is checked. Example: Split "1", or a DBNull whose ToString is "", yields
            // a new table with no columns. Split "0" returns the rows as read, and no rows returns
            // the empty result unchanged. The result must have a Split column whenever it has
            // rows, or the indexer throws.
            if (dataTable.Rows.Count > 0 && !"0".Equals(dataTable.Rows[0]["Split"].ToString()))
            {
                dataTable = new DataTable();
            }
            return dataTable;
        }

        /// <summary>
        /// Runs the same procedure choice, parameters and Split rule as GetSplit, without the jj
        /// argument.
        /// </summary>
        public override DataTable IsAndits(string DbName, string STypeID_, string OperatorId, string BillNumberId, string BillIndexType)
        {
            string billTypeid = Billtype.GetBillTypeid(BillIndexType, this.EditionName);
            if ("".Equals(billTypeid.Trim()))
            {
                billTypeid = BillIndexType;
            }
            DataTable dataTable = new DataTable();
            if ("单据".Equals(BillIndexType) || "BillIndex".Equals(BillIndexType))
            {
                IDataParameter[] parameterArray = new IDataParameter[6];
                parameterArray[0] = new SqlParameter("@FilterOpt", "经办人");
                parameterArray[1] = new SqlParameter("@whereType", BillNumberId);
                parameterArray[2] = new SqlParameter("@FilterOperator", OperatorId);
                parameterArray[3] = new SqlParameter("@Audit", "全部");
                parameterArray[4] = new SqlParameter("@AudStateFlag", "已审待分");
                parameterArray[5] = new SqlParameter("@BillCode", BillNumberId);
                dataTable = SQLDBManger.getDbHelper(DbName).RunProcedure("LjdUp_HFuncIsHaveAuditToUserPaging", parameterArray, dataTable);
            }
            else
            {
                IDataParameter[] parameterValue = new IDataParameter[6];
                parameterValue[0] = new SqlParameter("@FilterOpt", "经办人");
                parameterValue[1] = new SqlParameter("@whereType", BillNumberId);
                parameterValue[2] = new SqlParameter("@FilterOperator", OperatorId);
                parameterValue[3] = new SqlParameter("@Audit", "全部");
                parameterValue[4] = new SqlParameter("@AudStateFlag", "已审待分");
                parameterValue[5] = new SqlParameter("@BillCode", BillNumberId);
                dataTable = SQLDBManger.getDbHelper(DbName).RunProcedure("ZdUp_HH_HFuncIsHaveAuditToUserPaging", parameterValue, dataTable);
            }
            // Same rule as in GetSplit: a first row whose Split is not "0" turns the answer into
            // an empty table.
            if (dataTable.Rows.Count > 0 && !"0".Equals(dataTable.Rows[0]["Split"].ToString()))
            {
                dataTable = new DataTable();
            }
            return dataTable;
        }

        /// <summary>
        /// Returns IsRunProcedure's bool for one bill under the "单据号" filter. "单据" and "BillIndex"
        /// go to LjdUp_HFuncIsHaveAuditToUserPaging, and every other bill type goes to
        /// ZdUp_HH_HFuncIsHaveAuditToUserPaging.
        /// </summary>
        public override bool IsAudit(string DbName, string STypeID_, string OperatorId, string BillNumberId, string BillType)
        {
            string billTypeid = Billtype.GetBillTypeid(BillType, this.EditionName);
            if ("".Equals(billTypeid.Trim()))
            {
                billTypeid = BillType;
            }
            if ("单据".Equals(BillType) || "BillIndex".Equals(BillType))
            {
                if ("单据".Equals(BillType) || "BillIndex".Equals(BillType))
                {
                    BillType = "0";
                }
                else
                {
                    BillType = "CBdTable";
                }
                IDataParameter[] parameterValue = new IDataParameter[6];
                parameterValue[0] = new SqlParameter("@FilterOpt", "单据号");
                parameterValue[1] = new SqlParameter("@whereType", BillNumberId);
                parameterValue[2] = new SqlParameter("@FilterOperator", OperatorId);
                parameterValue[3] = new SqlParameter("@Audit", "全部");
                // @AudStateFlag is the fixed "0" here, not a caller value, in both branches.
                parameterValue[4] = new SqlParameter("@AudStateFlag", "0");
                parameterValue[5] = new SqlParameter("@BillCode", BillNumberId);
                return SQLDBManger.getDbHelper(DbName).IsRunProcedure("LjdUp_HFuncIsHaveAuditToUserPaging", parameterValue);
            }
            if ("单据".Equals(BillType) || "BillIndex".Equals(BillType))
            {
                BillType = "0";
            }
            else
            {
                BillType = "CBdTable";
            }
            // BillNumberId fills both @whereType and @BillCode, as in the branch above.
            IDataParameter[] parameterArray = new IDataParameter[6];
            parameterArray[0] = new SqlParameter("@FilterOpt", "单据号");
            parameterArray[1] = new SqlParameter("@whereType", BillNumberId);
            parameterArray[2] = new SqlParameter("@FilterOperator", OperatorId);
            parameterArray[3] = new SqlParameter("@Audit", "全部");
            parameterArray[4] = new SqlParameter("@AudStateFlag", "0");
            parameterArray[5] = new SqlParameter("@BillCode", BillNumberId);
            return SQLDBManger.getDbHelper(DbName).IsRunProcedure("ZdUp_HH_HFuncIsHaveAuditToUserPaging", parameterArray);
        }
    }
}
