/*
 * Answers report and approval requests from the phone interface against an ERP database chosen per
 * call by DbName through SQLDBManger.getDbHelper. GetCostReport and GetGoodsNumber build T-SQL
 * text in a StringBuilder and run it with sql_table. Before any caller value is spliced into that
 * text, it is passed through EscapeSqlLiteral, CheckColumnName or an integer round trip.
 * ExecProcedure and GetNoApproved instead pass their values to stored procedures as parameters.
 * GetCostReport also fills the instance fields PNum, BNum, KNum, SNum and ENum through
 * getUserPower before it builds its filters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Runtime.Remoting;

using DBUtility;
using DBUtility.DBManager;
using System.Data.Common;
using System.Data.Sql;

namespace DBUtility.PhoneInterface
{
    public partial class ERPV3DravoZo90 : BasePhoneInterface
    {
        /// <summary>
        /// Builds one command text that joins bill, xsum_d_total and the allowed bill-type set,
        /// attaches the current approvers and applies a completion filter, then selects a summary
        /// from #TmpDataString. ANum is passed by reference to getUserPower, so the value tested
        /// next is whatever that call leaves in it.
        /// </summary>
        public override DataTable GetCostReport(string DbName, string STypeid, string StartTime, string EndTime, string Etypeid_,string ATypeID_, string loginid, string ANum)
        {
            StringBuilder strSql = new StringBuilder();
            string sortnum, stypeid, fNumber;
            sortnum = "";
            stypeid = "";
            fNumber = "";
            getUserPower(DbName, loginid, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            // With 601 there is no operator restriction. Any other value makes the final SELECT
            // keep only rows whose FOperatorID equals loginid, with its quotes doubled.
            if (ConvertHelper.CStr(ANum).Equals(ConvertHelper.CStr("601")))
            {
                sortnum = "1=1";
                stypeid = "";

            }
            else
            {
                sortnum = "1=1";
                stypeid = " and FOperatorID = '" + EscapeSqlLiteral(loginid) + "' ";
            }

            // An empty id defaults to 2002, and the parse and reformat leave only a plain integer
            // to splice below. For example, " 2002 " becomes "2002" and "+07" becomes "7". Text
            // such as "20a" throws FormatException, a null id throws ArgumentNullException, and a
            // value beyond Int32 throws OverflowException, so nothing is queried in those cases.
            if (ATypeID_ == "")
            {
                ATypeID_ = "2002";
            }
            ATypeID_ = int.Parse(ATypeID_, NumberStyles.Integer, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);

            DataTable dt = new DataTable();

            // Max without GROUP BY returns one row, holding NULL when no setting exists, and
            // ToString turns that into an empty string. The text is appended verbatim after the
            // FOK condition, so it must be empty or valid SQL.
            dt = SQLDBManger.getDbHelper(DbName).Query("select Max(fNumber) From SEtting Where FCode=76").Tables[0];
            if (dt.Rows.Count > 0)
            {
                fNumber = dt.Rows[0][0].ToString();
            }

            StringBuilder strKField = new StringBuilder();
            // An empty column name adds only spaces. Otherwise the name is checked character by
            // character and rows are limited to department ids in the temporary table #GroupInfo,
            // which must already exist in the session.
            if (Etypeid_ == "")
            {
                strKField.AppendFormat(" {0} ", Etypeid_);
            }
            else
            {
                strKField.AppendFormat(" and {0} IN ( select DeptID from #GroupInfo ) ", CheckColumnName(Etypeid_));
            }

            strSql.Append(@" select 
   tview.FDescription FKindName,   --单据类型名称
   tview.FBillId FKindCode, 		 --单据类型编码
WriteDate as Fdate,
    xsum_d_total.FNumber BillCode,	 --单据编码
");
            // For FVchType 41 the original number is found through ICIStockBility, using
            // obj_billid for types 30 and 31 and u_obj_billid otherwise. Type 31 keeps eight
            // characters from the third, so "AB12345678" yields "12345678".
            strSql.Append(@"  ( Case when (xsum_d_total.FVchType=41 ) then 
(
select (Case  tview.FBillId when '31' then substring(isnull(foldnumber,''),3,8) else foldnumber end) as FBillCode  from etable where tview.FBillId in ('30','31') and finterid in 
                 (select srcbillid from  ICIStockBility where  (Case when tview.FBillId in ('30','31') then obj_billid else u_obj_billid end)=xsum_d_total.FInterID and FSrcBillKTypeid = 41)
)  else 
(
select (foldnumber) as FBillCode  from Etable where tview.FBillId not in ('30','31') and (Case tview.FBillID when '35' then finterid else u_planfinterid end)=xsum_d_total.FInterID and FSrcBillKTypeid = 41
)
     end)
	                  as SrcBillCode,		--原始单据编码 
");
            strSql.Append(@"    xsum_d_total.FInterID srcbillid,	--业务ID
    tview.FBillId,		--单据大类ID
    tview.FBillName FBillName -- 单据大类名称
from
(
select 
tempBill.*
from 
(
");
            strSql.Append(@" select  tempStk.*,case when tempStk.FBillID=" + ATypeID_ + @" then 0 else 1 end  Row  from 
 (select 2001 fbillid  union all  select " + ATypeID_ + @" fbillid  union all   select 2004  fbillid  union all   select 2101 fbillid
 union all  select 2102 fbillid  union all   select 2104  fbillid ) tempStk
");
            strSql.Append(@" union all 
 select 31 fbillid,0 row  from bill where 31=1
 union all 
 select 30 fbillid,0 row  from bill where 30=1
");
            strSql.Append(@" union all 
 select " + ATypeID_ + @" fbillid,0 row  from bill 
");
            // A bill id is kept only when its FBILLCONTROL code lists it; for example, control
            // 2511 admits 35, 2004 and 2104.
            strSql.Append(@" union all 
 select 35 fbillid,0 row  from bill where 35=1
  union all 
 select 31 fbillid,0 row  from bill where 36=1
  union all 
 select 30 fbillid,0 row  from bill where 37=1
 ) tempBill where  ( (FBILLCONTROL =2521 and FBillID IN (31,2001,36,2101))      
or  (FBILLCONTROL =2522 and FBillID IN (30,35,37,2002,2102))       
or  (FBILLCONTROL =2523 and FBillID IN (80,2004,2104))
or  (FBILLCONTROL =2525 and FBillID IN (30,31,2002,2102))
or  (FBILLCONTROL =2511 and FBillID IN (35,2004,2104))
or  (FBILLCONTROL =2512 and FBillID IN (30,31,35,2002,2102))
or  (FBILLCONTROL =2513 and FBillID IN (80,30,31,2004,2104))
or (FBILLCONTROL =2514 and FBillID IN (80,2004,43,35,2104))
)");
            // Old bills written before the fixed cut-off count as unapproved and drop out; all
            // other bills need FOK = 1.
            strSql.Append(@" and case when (WriteDate < '2008-01-01 00:00:01' and OldFlag = 1) then 0 else FOK end =1 " + fNumber + @"  
) tview,bill,xsum_d_total
");
            // For each bill, this gathers the approvers configured in t_AudCfgEntry as of its
            // WriteDate. It adds approvers resolved from t_AudTrace entries dated from WriteDate
            // up to the next trace entry on the same flow, or up to GETDATE() when there is none.
            // DisplayName keeps the name for UsedType 0 and becomes '>' for other types.
            strSql.Append(@"     LEFT JOIN xrp_kstockbill_m (nolock) ON xsum_d_total.fsrkid=xrp_kstockbill_m.FID 
     cross apply(select DisplayName = Min(case when UsedType = 0 then DisplayName else '>' end)
      from 
      (
      select bill.FUnionID,UsedUser,UsedType,DisplayName,FOK from 
      t_AudCfgEntry entry inner join bill 
      on fBillType=(case when tview.fBillID=2 and entry.FBillType=5 then bill.fBillID else entry.FBillType end) and (entry.fBillID is null or entry.fBillID=bill.fBillID)
     where  bill.FUnionID=xsum_d_total.FInterID
     and FApplyDateTime <=xsum_d_total.WriteDate
     union all (select bill.FUnionID,UserID,UsedType,DisplayName=dbo.fn_GetTempAudUser(case when tview.fBillID<2000 then tview.fBillID else Max(xsum_d_total.FVchType) end,b.fBillID,max(a.TraceInterID),UsedType,bill.FUnionID),1  
     from  t_AudTrace a  
     cross apply (select UserID, FPhaseID,FTimeID   from  dbo.fn_GetTempAudUserList(case when tview.fBillID<2000 then tview.fBillID else Max(xsum_d_total.FVchType) end,max(a.TraceInterID))) as  c 
     , t_AudFlow b,bill where b.FFlowID = a.TraceObject and b.FPhaseID = c.FPhaseID and a.UserID = c.UserID and a.TimeID = c.FTimeID
     and b.FFlowID=dbo.fn_GetTempAudFlowID(case when tview.fBillID<2000 then tview.fBillID else Max(xsum_d_total.FVchType) end,max(a.TraceInterID)) and
     a.TraceApplyBillType =  (case when tview.fBillID<2000 then tview.fBillID else Max(xsum_d_total.FVchType) end) 
      and ((case when tview.FBillId in ('30','31') then xsum_d_total.obj_billid else (case when tview.FBillID='35' then xsum_d_total.FInterID else xsum_d_total.u_planfinterid end) end) = a.TraceApplyInterID) and
      a.TraceDatetime >=  xsum_d_total.WriteDate 
      and a.TraceDatetime <=isnull((select Min(TraceDatetime) from t_AudTrace at where  b.FFlowID=at.TraceObject and at.TraceApplyBillType =  (case when tview.fBillID<2000 then tview.fBillID else Max(xsum_d_total.FVchType) end)
       and ((case when tview.FBillId in ('30','31') then xsum_d_total.obj_billid else (case when tview.FBillID='35' then  xsum_d_total.FInterID else xsum_d_total.u_planfinterid end) end)=at.TraceApplyInterID) 
      and at.TraceDatetime >a.TraceDatetime),GETDATE()) 
     ) z where z.FOK = 1  group by z.UsedUser,z.UsedType,z.FUnionID) t
WHERE   bill.WriteDate>= '" + EscapeSqlLiteral(StartTime) + "' and bill.WriteDate <= '" + EscapeSqlLiteral(EndTime) + "' and xsum_d_total.FDeleted = 0 ");
            // When the bill type equals the voucher type, or the voucher is type 41, FUnionID must
            // be the bill's own FInterID. Otherwise it must be the source id: src_billid for types
            // 30 and 31, u_srcbillid for the rest.
            strSql.Append(@"   and (case when bill.FBillID=xsum_d_total.FVchType or xsum_d_total.FVchType=41 then bill.FInterID else (Case when tview.FBillId in ('30','31') then xsum_d_total.src_billid else  xsum_d_total.u_srcbillid  end) end)=xsum_d_total.FUnionID and tview.fBillID= (case when xsum_d_total.FVchType=41 
                then bill.FBillID else xsum_d_total.FVchType end) 
");
            strSql.Append(@"and not (t.DisplayName ='>' and t.UsedType=0) and bill.Templateid IN (0,2593)
");
            strSql.Append(" and " + sortnum);
            strSql.Append(" " + strKField + @"
");
            // A row survives only when this CASE yields 0. With the SCM subsystem present, any
            // type other than 37 yields 0 at once. Otherwise the result comes from fn_getClose_dg
            // or from tests on open stock bills and a negative department quantity, each of which
            // can yield 1.
            strSql.Append(@"
--完结标记筛选
and 
 ( case when tview.FBillId <> 37 and exists(select 1 from SubSys where FSubSysID='SCM') then
 0
  when tview.FBillId = 37 and  xsum_d_total.FUnionID  in 
	 ( 
		 --查找到商务协议所有Fsort
		 select FStkInterID  from xrp_orderstkbill_m t1 inner join  bill t2 on  t1.FID = t2.FInterID
		 and t2.WriteDate>= replace(CONVERT(char(100), '2008-01-01', 111),'/','-')
		 and t2.WriteDate<=replace(CONVERT(char(100), getdate(), 111),'/','-') and t2.FBillType=37
		 and t2.OldFlag=0 and t2.FOK=1
		 inner  join xrp_orderstkbill_d t3 on t3.FID=t1.FID
		 
		 inner join
		 (
			 --查找到没有完结下游，并且关联了销售单的商务协议
			 select obj_billid from  ICIStockBility 
");
            strSql.Append(@"			 left join bill on  bill.FInterID=ICIStockBility.srcbillid  where FSrcBillKTypeID=53 and FSrcInterID=" + ATypeID_ + @" and u_FirstIcSrc = 0
");
            // FTranType is translated before it is compared with FVchType. A stock bill with
            // FTranType 21 matches type 8, 43 or 35 matches 2104, and any unlisted type maps to 0.
            strSql.Append(@"			 group by obj_billid    ) t on  t.obj_billid = t3.Fsort  )
             and t1.FVchType in (37)  then 0
  else 
  ( case when exists(
			 select ICIStockBill_d.FInterID from 
				ICIStockBill ,ICStockBill ,ICIStockBill_d
				where u_src_billid = ICStockBill.fICMOInterID
				and xsum_d_total.FInterID = ICIStockBill.frootsourceinterid
				and (case   when ICStockBill.FTranType in (85,1) then  2
							when ICStockBill.FTranType=10 then  9
							when ICStockBill.FTranType=21 then  8
							when ICStockBill.FTranType=82 then  3
							when ICStockBill.FTranType=5 then  4
							when ICStockBill.FTranType in (80,66) then  1
							when ICStockBill.FTranType=50 then  7
							when ICStockBill.FTranType=2 then 28
							when ICStockBill.FTranType=81 then 5
							when ICStockBill.FTranType=86 then 85
							when ICStockBill.FTranType=40 then 2102
							when ICStockBill.FTranType in (43,35) then 2104
							when ICStockBill.FTranType in (78) then 80
							else 0 end ) = xsum_d_total.FVchType
			and ICStockBill.OldFlag = 0 and ICStockBill.FOK=1 
			and ICIStockBill_d.FInterID = ICStockBill.FInterID
			and ICIStockBill_d.FBrNo = (Case when ICStockBill.FTranType=1 and ICStockBill.FIup = -1 then ICIStockBill_d.FBrNo else ICStockBill.FROB end)
		  )
  then dbo.fn_getClose_dg(tview.FBillId, xsum_d_total.FinterID, 
    xsum_d_total.obj_billid   
    )
    
             else 
			 (
				 case when exists(
                 select 1 from ICIStockBill
                 where  FROB=-1 and  ICIStockBill.FRootSourceInterID = xsum_d_total.FInterID
                 and (case when FTranType=2 and FRefType=(sourcefbillid) then FSrcTranType else FTranType end)=tview.FBillId
                 and  isnull(ICIStockBill.Fedited,0)=0
                 and OldFlag = 0 and FOK=1 
                ) and  
				 xsum_d_total.obj_billid
				or  exists(
					 select 1 from ICIStockBill
                 where  FROB=1 and ICIStockBill.FRootSourceInterID = obj_billid
                 and (case when FTranType=2 and FRefType=(sourcefbillid) then FSrcTranType else FTranType end)=tview.FBillId
                 and  isnull(ICIStockBill.Fedited,0)=0
                 and OldFlag = 0 and FOK=1 
                )
				then 1 else  
				(case when (select top 1 d.FQty from Department d where d.FItemID = xsum_d_total.FFQty and d.FCloseBill = -1 and xsum_d_total.FVchType=30) < 0 then 1
                else (case when dbo.fn_getClose_dg(tview.FBillId, xsum_d_total.FinterID, 
				 xsum_d_total.obj_billid
                 )<0  then 1 else 0 end) end) end)
                 end)
             end) end) = 0
");
            // A second statement in the same command reads #TmpDataString. OldFlag shows "1" for
            // old bills and is blank otherwise, while Fbillid is blank exactly for old bills.
            strSql.Append(@" 
Select 
WriteDate Fdate ,
BillCode dbill_number,
BillCode BillCode,
case when OldFlag=1 then cast(OldFlag as nvarchar(50)) else '' end OldFlag, --标记旧的单据
case when OldFlag=1 then '' else cast(Fbillid as nvarchar(50)) end Fbillid, --业务类型
DeptName
from #TmpDataString
");
            // StartTime and EndTime enter as quoted literals, inclusive at both ends, so they must
            // be text SQL Server can convert to a date.
            strSql.Append("  where 1=1 " + stypeid + " and WriteDate >= '" + EscapeSqlLiteral(StartTime) + "' and WriteDate <= '" + EscapeSqlLiteral(EndTime) + "' and FKINDCODE  in ( 31,30,32,2001," + ATypeID_ + @",2004,2100,2101,2102,35,2006,2007,2008)    
");
            strSql.Append(@"    Order by FBillId Desc

");

            DataTable ReturnDT = new DataTable();
            return SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), ReturnDT);
        }
        /// <summary>
        /// Returns stock figures for undeleted items of class 4. PTypeid and KTypeid must be
        /// non-null because ToString and Trim are called on them directly; a blank id adds no
        /// filter.
        /// </summary>
        public override DataTable GetGoodsNumber(string DbName, string KTypeid, string PTypeid)
        {
            DataTable ReturnDT = new DataTable();
            string mTypeDapartmentSQL = "";
            StringBuilder strSql = new StringBuilder();
            if (ConvertHelper.CStr(PTypeid.ToString().Trim()) != "")
            {
                mTypeDapartmentSQL = mTypeDapartmentSQL + " and P.FItemID = '" + EscapeSqlLiteral(PTypeid) + "' ";
            }


            if (ConvertHelper.CStr(KTypeid.ToString().Trim()) != "")
            {
                mTypeDapartmentSQL = mTypeDapartmentSQL + " and xsum_d_total.FOthSideStockID = '" + EscapeSqlLiteral(KTypeid) + "' ";
            }

            // The reference cost is 项目 divided by 月计划生产 when the plan is positive, and 0
            // otherwise. For example, 项目 600 with a plan of 200 gives 3, and a plan of 0 gives 0.
            strSql.Append(@" select *,参考成本=IsNull((case when 月计划生产>0 then (项目)/月计划生产 else 0 end),0) from (
");
            strSql.Append(@"                                select P.Code 存货编码,
                                    P.Name 存货名称,
                                    P.Model 规格型号,
                                    P.Describe 描述,
                                    P.Measure 单位,
                                    P.Style 款式编号,
                                    P.Property 存货属性,
");
            // Outflows in xrp_Pinventory are split at one fixed date. Those before it are added
            // back to the opening quantity, and those on or after it are subtracted from QtyIn.
            strSql.Append(@"                                    P.FQty - P.QtyOut + IsNull((select Sum(QtyOut)From xrp_Pinventory Where ToDate(regdate) < '2019-08-11' and FNumber = P.FItemID),0) FQty,
");
            strSql.Append(@"                                    P.QtyIn - IsNull((select Sum(QtyOut)From xrp_Pinventory Where ToDate(regdate) >= '2019-08-11' and FNumber = P.FItemID),0) QtyIn,
");
            // Amount prices the adjusted inflow at ProPrice: QtyIn 100, later outflows 30 and
            // ProPrice 2 give 140. A NULL anywhere gives 0.
            strSql.Append(@"                                    IsNull((P.QtyIn - IsNull((select Sum(QtyOut)From xrp_Pinventory Where ToDate(regdate) >= '2019-08-11' and FNumber = P.FItemID),0)) * P.ProPrice,0) Amount,
");
            // The plan quantity falls back to 0 when the item has no line in that plan bill. 项目
            // repeats the adjusted inflow so the outer query can divide it.
            strSql.Append(@"                                    /*单位月计划生产*/IsNull((select FQty from XRP_PLANINSTOCKBILL_d where FInterID= 1288164 AND Forder = p.FItemID ),0) 月计划生产,
                                    /*月采购入库*/(P.QtyIn - IsNull((select Sum(QtyOut)From xrp_Pinventory Where ToDate(regdate) >= '2019-08-11' and FNumber = P.FItemID),0)) 项目
");
            strSql.Append(@"                                from t_ICItem P 
                                Where 1 = 1
                                    And P.DeleteMark = 0
                                    And P.ItemClass = 4
");
            // sqltoname returns the count as text. FOK = 1 is required only when the SCM subsystem
            // row exists.
            if (SQLDBManger.getDbHelper(DbName).sqltoname("select count(*) from SubSys where FSubSysID='SCM'", 0) != "0")
            {
                strSql.Append(@"                                    And P.FOK = 1 
");
            }
            strSql.Append("                                    " + mTypeDapartmentSQL);
            strSql.Append(@"
                            ) TTB");
            strSql.Append(@"
");

            return SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), ReturnDT);


        }



        /// <summary>
        /// Calls s_cost_Year6012_BalSum_ZBGraph. Only Cmode, Operatorid, stypeid and StrWhere come
        /// from the caller; every other parameter is a constant.
        /// </summary>
        public DataTable ExecProcedure(string DbName, string stypeid, string Cmode, string Operatorid,string StrWhere)
        {
            DataTable ReturnDT = new DataTable();
            Dictionary<string, object> sqlParam = new Dictionary<string, object>();

            string nowtime = "";
            DateTime d = DateTime.Now;
            // The same timestamp, formatted to the second, serves as both the begin date and the
            // end date.
            nowtime = d.ToString("yyyy-MM-dd HH:mm:ss");
            sqlParam["cTrusteeBear"] = Cmode;
            sqlParam["cIsCompare"] = "0";
            sqlParam["cbegindate"] = nowtime;
            sqlParam["cenddate"] = nowtime;
            sqlParam["cclass"] = "";
            sqlParam["CToDBItemID"] = "";
            sqlParam["CToDBItemName"] = "";
            sqlParam["CClearCondition"] = "";
            sqlParam["cnewclass"] = "";
            sqlParam["cfkindcode"] = "";
            sqlParam["fkindcode"] = "";
            sqlParam["CFilterType"] = "";
            sqlParam["cotherstockids"] = "";
            sqlParam["CPTypeFields"] = "";
            sqlParam["CViewFlags"] = "601";
            sqlParam["UserID"] = "ECHO";
            sqlParam["CUserOptionXML"] = Operatorid;
            sqlParam["o_iCBmode"] = "0";
            sqlParam["o_iCheckMode"] = "0";
            sqlParam["cf1"] = "0";
            sqlParam["cf2"] = "0";
            sqlParam["cf3"] = "0";
            sqlParam["cf4"] = "0";
            sqlParam["cf5"] = "0";
            sqlParam["CP1"] = "0";
            sqlParam["CP2"] = "";
            sqlParam["CP3"] = "";
            sqlParam["ShowDetail"] = "601";

            sqlParam["CV1"] = stypeid;
            sqlParam["CBillRange"] = "";
            sqlParam["coverrq"] = "";
            sqlParam["CP4"] = "0";
            sqlParam["CP5"] = "0";
            sqlParam["CWhere"] = StrWhere;



            // Copy gives a new DataTable with the structure and rows of the filled one, and that
            // copy is returned.
            ReturnDT = SQLDBManger.getDbHelper(DbName).sql_table_erpv("s_cost_Year6012_BalSum_ZBGraph", ReturnDT, sqlParam).Copy();

            return ReturnDT;
        }



        /// <summary>
        /// Lists bills through s_traceBill. Every input, including the mapped bill type, travels as
        /// a SqlParameter rather than as command text.
        /// </summary>
        public override DataTable GetNoApproved(string DbName, string STypeID_, string OperatorId, string StartDate, string EndDate, string BillCode, string BillTypeID, string Comment, string AudState)
        {
            // When the edition lookup gives nothing, the raw BillTypeID is used as the type id,
            // with "All" turning into an empty string; otherwise the looked-up id replaces it.
            string nBillTypeID = Billtype.GetBillTypeid(BillTypeID, EditionName);
            if (ConvertHelper.ToString(nBillTypeID.Trim(), "").Equals(""))
            {
                if (ConvertHelper.CStr(BillTypeID) == "All")
                {
                    BillTypeID = "";
                }
                nBillTypeID = BillTypeID;
            }
            else
            {
                BillTypeID = nBillTypeID;
            }
            // These renames run after the lookup and compare exactly, so a label with extra spaces
            // passes through unchanged.
            if (BillTypeID == "不含")
            {
                BillTypeID = "test|";
            }

            if (BillTypeID == "采购申请单")
            {
                BillTypeID = "ASBill";
            }
            if (BillTypeID == "其他入库单")
            {
                BillTypeID = "OtherBill";
            }
            if (BillTypeID == "采购订单")
            {
                BillTypeID = "POrderBill";
            }
            if (BillTypeID == "销售订单")
            {
                BillTypeID = "SorderBill";
            }

            IDataParameter[] parameters = {
                    new System.Data.SqlClient.SqlParameter("@UserID", OperatorId),
                    new System.Data.SqlClient.SqlParameter("@StartDate", StartDate), 
                    new System.Data.SqlClient.SqlParameter("@EndDate", EndDate),
                    new System.Data.SqlClient.SqlParameter("@BillCode", BillCode),
                    new System.Data.SqlClient.SqlParameter("@BillType", BillTypeID),
                      new System.Data.SqlClient.SqlParameter("@STypeID", STypeID_),
                        new System.Data.SqlClient.SqlParameter("@Comment", Comment),
                     new System.Data.SqlClient.SqlParameter("@AudState", AudState)
                    
                };
            DataTable dt = new DataTable();
            return SQLDBManger.getDbHelper(DbName).RunProcedure("s_traceBill", parameters, dt);
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside a '...' literal; for example, a'b
        /// becomes a''b. Null stays null, and concatenating it adds nothing to the query text.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Accepts letters, digits, underscores and dots, so t.DeptID passes and DeptID;-- throws.
        /// char.IsLetterOrDigit also admits non-ASCII letters. An empty string passes, and null
        /// throws in the foreach.
        /// </summary>
        private static string CheckColumnName(string value)
        {
            foreach (char c in value)
            {
                if (!char.IsLetterOrDigit(c) && c != '_' && c != '.')
                {
                    throw new ArgumentException("Invalid column name.", "Etypeid_");
                }
            }
            return value;
        }
    }
}
