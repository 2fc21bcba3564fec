/*
 * Builds and runs a SQL Server query that lists bills from t_WXBillMain for the account set named
 * by DbName, with user, type, store, auditor and line-count details. Each non-blank filter
 * argument appends one escaped " and ..." clause to a shared string. That string is added after
 * one of two fixed SELECT texts, chosen by whether State is empty or numeric. The result comes
 * back from the database helper for DbName as a DataTable.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Text;
using DBUtility.DBManager;

namespace DBUtility.PhoneInterface
{
	/// <summary>
	/// Supplies the bill-list query for the base gateway it overrides; it keeps no state between
	/// calls.
	/// </summary>
	internal class BillCourseReader:PhoneProductGateway
	{
		public BillCourseReader()
		{
		}
		/// <summary>
		/// 获取单据列表
		/// </summary>
		/// <param name="DbName">账套号</param>
		/// <param name="BeginDate">开始时间</param>
		/// <param name="EndDate">结束时间</param>
		/// <param name="State">状态(1:已审核,0:未审核,2:保存,3:驳回,4:作废)得到的状态</param>
		/// <param name="EtypeID_">单据类型(021)</param>
		/// <param name="BillCode">单据编码</param>
		/// <param name="KtypeID_">出库仓库（单号前两位是23）</param>
		/// <param name="KtypeID2_">入库仓库（单号前两位是24）</param>
		/// <param name="PtypeID_">商品编码</param>
		/// <param name="SaveBeginDate">保存开始时间</param>
		/// <param name="SaveEnddate">保存结束时间</param>
		/// <param name="LoginID">登录人</param>
		/// <param name="StypeID_">供应商</param>
		/// <returns></returns>
		public override DataTable GetFZFZGetBillCourse(string DbName,string BeginDate,string EndDate,string State
			,string EtypeID_,string BillCode,string KtypeID_,string KtypeID2_,string PtypeID_
			,string SaveBeginDate,string SaveEnddate,string LoginID,string StypeID_)
		{
			// Empty table handed to sql_table, which fills it and returns the result.
			DataTable dt=new DataTable();
			StringBuilder SQLStr=new StringBuilder();
			// Holds the optional filters; every piece starts with " and " so it can follow either
			// base WHERE clause directly.
			string WhereME = "";
			// Every filter argument has .Trim() called on it, so none may be null; a blank or
			// whitespace-only value adds no condition.
			if (BeginDate.Trim().Length != 0)
			{
				WhereME = WhereME + string.Format(" and Isnull(C.FDate,'1900-01-01')>='{0}' ", EscapeSql(BeginDate));
			}
			if (EndDate.Trim().Length != 0)
			{
				WhereME = WhereME + string.Format(" and Isnull(C.FDate,'1900-01-01')<='{0}' ", EscapeSql(EndDate));
			}
			if (SaveBeginDate.Trim().Length != 0)
			{
				WhereME = WhereME + string.Format(" and Isnull(C.FCreatedate,'1900-01-01')>='{0}' ", EscapeSql(SaveBeginDate));
			}
			if (SaveEnddate.Trim().Length != 0)
			{
				WhereME = WhereME + string.Format(" and Isnull(C.FCreatedate,'1900-01-01')<='{0}' ", EscapeSql(SaveEnddate));
			}
			// Code filters compare against the trimmed column value, with NULL treated as '', so
			// padded stored codes still match exactly.
			if (EtypeID_.Trim().Length != 0)
			{
				WhereME = WhereME + string.Format(" and RTrim(LTrim(Isnull(C.FEtypeID_,'')))='{0}' ", EscapeSql(EtypeID_));
			}
			if (BillCode.Trim().Length != 0)
			{
				WhereME = WhereME + string.Format(" and RTrim(LTrim(Isnull(C.FCode,'')))='{0}' ", EscapeSql(BillCode));
			}
			if (KtypeID_.Trim().Length != 0)
			{
				WhereME = WhereME + string.Format(" and RTrim(LTrim(Isnull(C.FKtypeID_,'')))='{0}' ", EscapeSql(KtypeID_));
			}
			if (KtypeID2_.Trim().Length != 0)
			{
				WhereME = WhereME + string.Format(" and RTrim(LTrim(Isnull(C.FKtypeID2_,'')))='{0}' ", EscapeSql(KtypeID2_));
			}
			if (PtypeID_.Trim().Length != 0)
			{
				// The product filter keeps a bill when at least one of its detail rows in
				// t_WXBillMain_item has that product code, without repeating the bill once per
				// matching row.
				WhereME = WhereME + string.Format(" and exists(select 1 from t_WXBillMain_item P where P.FID=C.FID and RTrim(LTrim(Isnull(P.FPtypeID_,'')))='{0}') ", EscapeSql(PtypeID_));
			}
			if (StypeID_.Trim().Length != 0)
			{
				WhereME = WhereME + string.Format(" and RTrim(LTrim(Isnull(C.FStypeID_,'')))='{0}' ", EscapeSql(StypeID_));
			}
			if (LoginID.Trim().Length != 0)
			{
				WhereME = WhereME + string.Format(" and RTrim(LTrim(Isnull(C.FPuserID_,'')))='{0}' ", EscapeSql(LoginID));
			}
			// Only an empty or numeric State builds a query; for any other value SQLStr stays
			// empty.
			if (SpecialMethods.IsEmpty(State))
			{
				// With no State, a bill is kept if FDelFlag_ is not '1', or if FSFlag is 0 or 4
				// whatever its delete flag. Inner joins drop bills whose user, type or state row
				// has no match, while missing stores, auditor or details give '' or 0.
				SQLStr.Append(@"Select C.FID,A.FCode,A.FName,C.FCode as BillCode
  ,isnull(C.FDate,'') as FDate  
  ,isnull(D.FName,'') as FEtypeID_
  ,isnull(E.FName,'') as FKtypeID_
  ,isnull(F.FName,'') as FKtypeID2_
  ,case When isnull(C.FSFlag,0)=0 or isnull(C.FSFlag,0)=3 Then '未审核'
		when isnull(C.FSFlag,0)=1 Then '已审核'
		when isnull(C.FSFlag,0)=2 Then '保存' 
            when isnull(C.FSFlag,0)=4 Then '作废'  END as Flag
  ,isnull(C.FCreateDate,'') as FCreateDate 
  ,isnull(C.FAuditDatetime,'') as FApprovaldate
  ,isnull(G.FName,'') as FAuditor
  ,isnull(H.FName,'') as FPuserID_
  ,isnull(I.TheCount,0) as TheCount
  ,isnull(C.FPreMemo,'') as Memo
  ,C.FAmount as Totalmoney
  ,A.FOrdinal
 FROM t_USER A INNER JOIN t_WXBillMain C ON A.FCode = C.FPuserID_ 
      inner join t_WXType D on C.FEtypeID_=D.FID 
      inner join t_WxBillState_1 S on C.FstateID=S.FID
   LEFT JOIN t_WXStore E ON C.FKtypeID_ = E.FID 
   LEFT JOIN t_WXStore F ON C.FKtypeID2_ = F.FID 
   LEFT JOIN t_User G ON C.FAuditor_ = G.FCode
   LEFT JOIN t_User H ON C.FPuserID_ = H.FCode
   LEFT JOIN (SELECT FID,COUNT(1) AS TheCount 
    FROM t_WXBillMain_item  --单据明细
    GROUP BY FID
   ) I ON I.FID = C.FID
WHERE ( RTrim(LTrim(Isnull(C.FDelFlag_,'0')))<>'1' or
   RTrim(LTrim(Isnull(C.FSFlag,0)))='0' or
   RTrim(LTrim(Isnull(C.FSFlag,0)))='4'
 ) " + WhereME);
			}
			else if (SpecialMethods.IsNumber(State))
			{
				// A numeric State selects only bills whose FSFlag equals it (State "1" gives
				// ...='1', audited bills), and the FDelFlag_ test is not applied here.
				SQLStr.Append(@"Select C.FID,A.FCode,A.FName,C.FCode as BillCode
  ,isnull(C.FDate,'') as FDate  
  ,isnull(D.FName,'') as FEtypeID_
  ,isnull(E.FName,'') as FKtypeID_
  ,isnull(F.FName,'') as FKtypeID2_
  ,case When isnull(C.FSFlag,0)=0 or isnull(C.FSFlag,0)=3 Then '未审核'
		when isnull(C.FSFlag,0)=1 Then '已审核'
		when isnull(C.FSFlag,0)=2 Then '保存' 
            when isnull(C.FSFlag,0)=4 Then '作废'  END as Flag
  ,isnull(C.FCreateDate,'') as FCreateDate 
  ,isnull(C.FAuditDatetime,'') as FApprovaldate
  ,isnull(G.FName,'') as FAuditor
  ,isnull(H.FName,'') as FPuserID_
  ,isnull(I.TheCount,0) as TheCount
  ,isnull(C.FPreMemo,'') as Memo
  ,C.FAmount as Totalmoney
  ,A.FOrdinal
 FROM t_USER A INNER JOIN t_WXBillMain C ON A.FCode = C.FPuserID_ 
      inner join t_WXType D on C.FEtypeID_=D.FID 
    inner join t_WxBillState_1 S on C.FstateID=S.FID  
   LEFT JOIN t_WXStore E ON C.FKtypeID_ = E.FID 
   LEFT JOIN t_WXStore F ON C.FKtypeID2_ = F.FID 
   LEFT JOIN t_User G ON C.FAuditor_ = G.FCode
   LEFT JOIN t_User H ON C.FPuserID_ = H.FCode
   LEFT JOIN (SELECT FID,COUNT(1) AS TheCount 
    FROM t_WXBillMain_item  --单据明细
    GROUP BY FID
   ) I ON I.FID = C.FID
WHERE ( Rtrim(Ltrim(IsNull(C.FSFlag,0)))='" + State + "') " + WhereME);
			}
			// The database helper is looked up per call from DbName, so each account set uses its
			// own connection settings.
			return SQLDBManger.getDbHelper(DbName).sql_table(SQLStr.ToString(), dt);
		}

		/// <summary>
		/// Doubles single quotes so a value stays inside its '...' literal, e.g. O'Neil becomes
		/// O''Neil.
		/// </summary>
		private static string EscapeSql(string value)
		{
			return value.Replace("'", "''");
		}
	}
}
