/*
 * Provides two bill-audit operations for the phone interface: a procurement statistic per supplier
 * and a reverse audit. GetProcurementSupplierStat first loads the caller's permission flags
 * through getUserPower. It turns them into SQL filter fragments and joins them with escaped
 * arguments into one grouped query, which runs on the database named by DbName. CMUnAuditing runs
 * two stored procedures in order, first the caller-named reversal procedure and then
 * pro_uAuditCenter, and reports success only when both succeed.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using DBUtility.PhoneInterface;
using DBUtility.DBManager; 
namespace DBUtility.PhoneInterface
{
    partial class BillAuditPhoneInterface : BasePhoneInterface
    {
        /// <summary>
        /// Returns one row per approved non-receipt bill, with header columns plus G1 (summed unit
        /// prices) and G2 (summed unit price times quantity); G3 and G4 are always 0. Product,
        /// warehouse, department and employee IDs must match exactly, and an empty argument matches
        /// only empty or null columns.
        /// </summary>
        public override DataTable GetProcurementSupplierStat(string DbName, string STypeID_, string BeginDate, string EndDate, string KTypeID_, string PTypeID_, string ETypeID, string BTypeID_, string DTypeID_, int j, string UserId)

        {
            // Must run first, because it fills the PNum, BNum and ENum flags that decide which
            // filter fragments below are used.
            getUserPower(DbName, UserId, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            DataTable rTable1 = new DataTable();
            StringBuilder strSQL = new StringBuilder();
            string s = "";
            string s1 = "";
            string s3 = "";
            string s4 = "";
            string s6 = "";
            // Administrators get no customer, product or employee restriction; s3, s4 and s6 stay
            // empty, so the later "(1=1 )" and the trailing blanks remain valid SQL.
            if (isAdmin(UserId))
            {
                s = "1=1";
                s1 = "1=1";
            }
            else
            {
                if (BNum == "1")
                    s = "1=1";
                else
                {
                    // Without customer rights, rows are limited to customers in uForClient, and s6
                    // adds a HAVING clause after the GROUP BY that keeps only customers linked to
                    // this user in uUserSale.
                    s = "S0.nCustomer In(Select CompanyID from uForClient)";
                    s6 = " having A0.nCustomer In(Select ClientID from uUserSale where UserID='" + EscapeSqlValue(UserId) + "')";
                }
                if (PNum == "1")
                    s1 = "1=1";
                else
                {
                    // With customer rights but no product rights, only the first sort ID in sort
                    // group 2 that is granted to the user is allowed.
                    if (BNum == "1")
                        s1 = "S0.nSortID=(Select top 1 NSortId from usortgroup where cid=2 and nSOrtid in(Select nSortid from UsersSortRight where uUSerName='" + EscapeSqlValue(UserId) + "'))";
                    else
                    {
                        // Otherwise the allowed sort IDs form a nested-set range: every USortGroup
                        // node whose nLeft and nRight lie inside those of the parent sort of the
                        // user's first granted sort.
                        string[] aa_array = new string[] { "S0.nSortID In(select  nSortID   from USortGroup where nLeft >=(Select nLeft from USortGroup where cid=2 and nSortid=(select top 1 ParentId from uProduct where nSortid=(select top 1 nSortId from UsersSortRight where uUserName='", EscapeSqlValue(UserId), "'))) and nRight <=(Select nRight from USortGroup where cid=2 and nSortid=(select top 1 ParentId from uProduct where nSortid=(select top 1 nSortId from UsersSortRight where uUserName='", EscapeSqlValue(UserId), "'))" };
                        s1 = string.Concat(aa_array);
                    }
                }
                if (ENum == "1")
                {
                    s3 = "and 1=1";
                }
                else
                {
                    // Without employee rights, a bill must have an employee, and it must be the
                    // one that uForEmployee maps to the user ID.
                    s3 = "and isnull(S0.Empid,'')<>''";
                    s4 = " And S0.Empid=(select top 1 EmpID from uForEmployee where CompanyID='" + EscapeSqlValue(UserId) + "')";
                }
            }
            strSQL.Append("select	A0.nCustomer,A0.BillIndexType,A0.BillDate,A0.BillSortCode,A0.BillCode,A0.BillExplain,A0.IntendDate,A0.BillCheck,A0.KTypeID,A0.PTypeID,A0.ETypeID,Sum(A0.G1) as G1,Sum(A0.G2) as G2,Sum(A0.G3) as G3,Sum(A0.G4) as G4");
            strSQL.Append(" from	(select	S0.nCustomer,S0.BillIndexType,S0.BillDate,S0.BillSortCode,S0.BillCode,S0.BillExplain,");
            // Only 'Y' bills pass the WHERE below, so this CASE always yields the approved label.
            strSQL.Append(" S0.IntendDate,Case S0.BillCheck When 'Y' Then'√ 审核通过' When 'S' Then '⊙ 等待审核' End As BillCheck");
            strSQL.Append(",S0.KTypeID,S0.PTypeID,S0.ETypeID,S1.UNP as G1,");
            strSQL.Append("(S1.UNP * S1.COUNTQTY) as G2,0 G3,0 G4");
            // The left join keeps bills that have no body rows; their G1 and G2 are null, and a
            // group made only of such rows sums to null.
            strSQL.Append(" from  ucBill S0 Left Join  ucBillBody S1 On S0.nBillID=S1.nBillID");
            strSQL.Append(" WHERE S0.BillCheck='Y'");
            // j is inserted as a number; with j=0 the "or 0=0" turns off customer matching here
            // and in the BTypeID checks below.
            strSQL.Append(" and " + s + " and (isnull(S0.nCustomer,'')='" + EscapeSqlValue(BTypeID_) + "' or " + j + "=0)");
            strSQL.Append(" and S0.BillIndexType In(Select nTypeID From uBillSort where bReceipt=0)");
            strSQL.Append(" and (1=1 " + s3 + ") and " + s1 + " " + s4);
            // Both date bounds are inclusive.
            strSQL.Append(" and (S0.BillDate>='" + EscapeSqlValue(BeginDate) + "' and S0.BillDate<='" + EscapeSqlValue(EndDate) + "') and isnull(S0.PTypeID,'')='" + EscapeSqlValue(PTypeID_) + "'");
            strSQL.Append(" and isnull(S0.KTypeID,'')='" + EscapeSqlValue(KTypeID_) + "' and isnull(S0.DTypeID,'')='" + EscapeSqlValue(DTypeID_) + "' and isnull(S0.ETypeID,'')='" + EscapeSqlValue(ETypeID) + "' and (isnull(S0.BTypeID,'')='" + EscapeSqlValue(BTypeID_) + "' or " + j + "=0) and (isnull(S0.nCustomer,'')='" + EscapeSqlValue(BTypeID_) + "' or " + j + "=0) ");
            // The outer filter still applies when j=0: with j=0 and BTypeID_ "C1" only C1 rows are
            // kept, while an empty BTypeID_ keeps all rows.
            strSQL.Append(" ) A0 where (isnull(A0.nCustomer,'')='" + EscapeSqlValue(BTypeID_) + "' or '" + EscapeSqlValue(BTypeID_) + "'='') group by A0.nCustomer,A0.BillIndexType,A0.BillDate,A0.BillSortCode,A0.BillCode,A0.BillExplain,A0.IntendDate,A0.BillCheck,A0.KTypeID,A0.PTypeID,A0.ETypeID" + s6);
            return SQLDBManger.getDbHelper(DbName).sql_table(strSQL.ToString(), rTable1);
        }

        /// <summary>
        /// v13反审核
        /// </summary>
        public bool CMUnAuditing(string DbName, string nBillID, string BillIndexType, string OperatorId, string AudExplain, string ccname, string AudStat)
        {
            bool ret;
            // The audit time is taken as a culture-formatted string before either procedure runs.
            string dateAudit = DateTime.Now.ToString();

            // Parameters for the reversal procedure named by ccname, with flag 'N' and AudExplain
            // passed as @SuggetTitle.
            IDataParameter[] prams = { new SqlParameter("@nBillID", nBillID)//订单id
								      , new SqlParameter("@iFormID",BillIndexType)//单据类型
                                      , new SqlParameter("@flag", 'N')
                                      , new SqlParameter("@UserID",OperatorId)
                                      , new SqlParameter("@SuggetTitle",AudExplain)
                                      };
            if (SQLDBManger.getDbHelper(DbName).IsRunProcedure(ccname, prams))
                ret = true;
            else
                ret = false;

            IDataParameter[] parms = { new SqlParameter("@nAuditingType","1")//批准
								      , new SqlParameter("@nBillID",nBillID)//订单id
								      , new SqlParameter("@iFormID",BillIndexType)//单据类型
								      , new SqlParameter("@UserID",OperatorId)//操作人工号
                                      , new SqlParameter("@dateAudit",dateAudit)//审核时间
                                      , new SqlParameter("@AudStat",AudStat)//审核状态
                                       ,new SqlParameter("@AudExplain",AudExplain)//审核备注
                                      };
            // Because && short-circuits, pro_uAuditCenter runs only after the reversal succeeded,
            // so the method returns true only when both procedures succeed.
            if (ret && SQLDBManger.getDbHelper(DbName).IsRunProcedure("pro_uAuditCenter", parms))
                ret = true;
            else
                ret = false;
            return ret;
        }
    }
}
