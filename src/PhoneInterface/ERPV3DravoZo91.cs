/*
 * Extends ERPV3DravoZo90 with bill approval calls and two code lists, each run against the
 * database helper chosen by DbName. Both approval methods rewrite the incoming bill type code
 * through the same chain of comparisons, so a code such as "zzsk" reaches the stored procedure as
 * "7". They then pass every argument as a named SqlParameter. IsApproved runs jygl_IfAuditBill
 * with the IfAudit mode, and GetNoApproved runs jygl_UnfinishedProcessing, also sending a bill
 * type name resolved for the current EditionName. The list methods run fixed selects and return
 * the filled DataTable.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using DBUtility.DBManager;
using Model;
using Support;

namespace DBUtility.PhoneInterface
{
    public class ERPV3DravoZo91 : ERPV3DravoZo90
    {

        /// <summary>
        /// 功能：单据审核功能,审核单据，反审核功能及作废单据功能
        /// </summary>
        /// <param name="DbName">账套名称</param>
        /// <param name="OperatorId">操作员</param>
        /// <param name="StartDate">开始时间</param>
        /// <param name="EndDate">终止时间</param>
        /// <param name="BillCode">单据号</param>
        /// <param name="BillTypeID">单据类型</param>
        /// <param name="Comment">备注</param>
        /// <param name="IfAudit">审核方式</param>
        /// <returns></returns>
        public override DataTable IsApproved(string DbName, string STypeID_, string OperatorId, string StartDate, string EndDate, string BillCode,
            string BillTypeID, string Comment, string IfAudit)
        {
            // These are separate ifs, not else-ifs, so every check runs in turn. No rewritten
            // value equals a later source code, so at most one check changes the value: "56.2"
            // ends as "28" and "11.2" as "11". A code that matches none of them passes through
            // unchanged.
            if (StringEquality.AreEqual(BillTypeID, "zzsk"))
            {
                BillTypeID = "7";
            }
            if (StringEquality.AreEqual(BillTypeID, "kpsqd"))
            {
                BillTypeID = "59";
            }
            if (StringEquality.AreEqual(BillTypeID, "f0000001"))
            {
                BillTypeID = "f0000001";
            }
            if (StringEquality.AreEqual(BillTypeID, "ymsk"))
            {
                BillTypeID = "ymsk";
            }
            if (StringEquality.AreEqual(BillTypeID, "56.2"))
            {
                BillTypeID = "28";
            }
            if (StringEquality.AreEqual(BillTypeID, "11.2"))
            {
                BillTypeID = "11";
            }
            if (StringEquality.AreEqual(BillTypeID, "jyddd"))
            {
                BillTypeID = "50";
            }
            // The array size of 7 must match the seven assignments below; a larger size would
            // leave an unset slot in the array handed to the procedure.
            IDataParameter[] param = DataParameterArrayFactory.CreateDataParameterArray(7);
            param[0] = new SqlParameter("@OperatorId", OperatorId);
            param[1] = new SqlParameter("@StartDate", StartDate);
            param[2] = new SqlParameter("@EndDate", EndDate);
            param[3] = new SqlParameter("@BillCode", BillCode);
            param[4] = new SqlParameter("@BillTypeID", BillTypeID);
            param[5] = new SqlParameter("@Comment", Comment);
            param[6] = new SqlParameter("@IfAudit", IfAudit);

            DataTable DT = new DataTable();
            // The method returns the table that RunProcedure hands back, which replaces the empty
            // one created above.
            DT = SQLDBManger.getDbHelper(DbName).RunProcedure("jygl_IfAuditBill", param, DT);
            return DT;
        }


        /// <summary>
        /// Reads every row of feemanage. Each row gets the constant id 0, so name is the only
        /// column that tells rows apart.
        /// </summary>
        public override DataTable GetFeiYongCYList(string DbName, string strWhere)
        {
            DataTable DT = new DataTable();
            string strSql = "";
            strSql = @"Select 0 as id,feemanage_code as name FROM feemanage ";

            return SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), DT);
        }
        /// <summary>
        /// Has the same shape as the fee list but reads areatype, so it also returns id 0 on every
        /// row.
        /// </summary>
        public override DataTable GetATypeCYList(string DbName, string strWhere)
        {

            DataTable DT = new DataTable();
            string strSql = "";
            strSql = @"Select 0 as id,areatype_code as name FROM areatype";

            return SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), DT);
        }


        /// <summary>
        /// 功能：获取单据审核
        /// </summary>
        /// <param name="DbName">账套号</param>
        /// <param name="OperatorId">操作员Id</param>
        /// <param name="EndDate">截止日期</param>
        /// <param name="BillCode">单据号</param>
        /// <param name="BillTypeID">单据ID</param>
        /// <param name="Comment">备注</param>
        /// <param name="AudState">审批状态</param>
        /// <returns></returns>
        public override DataTable GetNoApproved(string DbName, string STypeID_, string OperatorId, string StartDate, string EndDate, string BillCode, string BillTypeID, string Comment, string AudState)
        {
            // The lookup uses the raw code as the caller sent it, before the rewrites below,
            // together with this instance's EditionName.
            string BillTypeName = Billtype.GetBillTypeid(BillTypeID, this.EditionName);

            // If the lookup gives a blank name, the name falls back to the code itself.
            // "Terminal_BD4" is cleared first, so in that case both the name and the code sent are
            // empty strings.
            if (StringEquality.AreEqual(BillTypeName.Trim(), ""))
            {
                if (BillTypeID == "Terminal_BD4")
                {
                    BillTypeID = "";
                }
                BillTypeName = BillTypeID;
            }

            // This rewriting runs after BillTypeName has been fixed. So for "zzsk", @BillTypeID
            // carries "7" while @BillTypeName still comes from "zzsk", either as the looked-up
            // name or as the fallback.
            if (StringEquality.AreEqual(BillTypeID, "zzsk"))
            {
                BillTypeID = "7";
            }
            if (StringEquality.AreEqual(BillTypeID, "kpsqd"))
            {
                BillTypeID = "59";
            }
            if (StringEquality.AreEqual(BillTypeID, "f0000001"))
            {
                BillTypeID = "f0000001";
            }
            if (StringEquality.AreEqual(BillTypeID, "ymsk"))
            {
                BillTypeID = "ymsk";
            }
            if (StringEquality.AreEqual(BillTypeID, "56.2"))
            {
                BillTypeID = "28";
            }
            if (StringEquality.AreEqual(BillTypeID, "11.2"))
            {
                BillTypeID = "11";
            }
            if (StringEquality.AreEqual(BillTypeID, "jyddd"))
            {
                BillTypeID = "50";
            }
            // There is one more slot than in IsApproved: AudState takes IfAudit's place, and the
            // resolved name goes in the eighth position.
            IDataParameter[] param = DataParameterArrayFactory.CreateDataParameterArray(8);
            param[0] = new SqlParameter("@OperatorId", OperatorId);
            param[1] = new SqlParameter("@StartDate", StartDate);
            param[2] = new SqlParameter("@EndDate", EndDate);
            param[3] = new SqlParameter("@BillCode", BillCode);
            param[4] = new SqlParameter("@BillTypeID", BillTypeID);
            param[5] = new SqlParameter("@Comment", Comment);
            param[6] = new SqlParameter("@AudState", AudState);
            param[7] = new SqlParameter("@BillTypeName", BillTypeName);

            DataTable DT = new DataTable();
            return SQLDBManger.getDbHelper(DbName).RunProcedure("jygl_UnfinishedProcessing", param, DT);
        }
    }
}
