/*
 * Builds SQL report and lookup queries over the sales and stock tables and runs each through the
 * helper that SQLDBManger.getDbHelper returns for DbName, handing back a DataTable; GetReview
 * instead calls a stored procedure and returns whether it succeeded. The report methods first pass
 * the permission counters to getUserPower by ref, so the values it leaves in PNum, BNum, ENum and
 * the like decide which restriction fragments are appended to the WHERE clause. Caller text is
 * passed through SqlText or QuoteSafeList before it is concatenated, while GetPTypeCYList and
 * GetPTypeBarCodeCYList take a raw condition string. GetReceivableList also adds columns and fills
 * them with a running total computed after the query.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using DBUtility.DBManager;
using System.Data.SqlClient;

namespace DBUtility.PhoneInterface
{
   public partial class DraviDexPhoneInterface:BasePhoneInterface
    {
        #region 获取销售流水表
        public override DataTable GetSaleDetaillxReport(string DbName, string SortID, string STypeID_, string BeginDate, string EndDate, string KTypeID_, string PTypeID_, string ETypeID, string BTypeID_, string UserId, string PNum, string BNum, string ENum)
        {
            // PNum, BNum and ENum are passed by ref, so whatever getUserPower leaves in them, not
            // the caller's arguments, chooses the filters built below.
            getUserPower(DbName, UserId, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            DataTable dt = new DataTable();
            StringBuilder sb = new StringBuilder();
            //权限
            string strpwop, strbwop, strbtwop;
            string strqwop = string.Empty;

            // A PNum of "0" means no product restriction; any other value limits products to
            // PTypeCy and the QTypeId filter to ids listed in UserFilterData.
            if (PNum.Equals("0"))
            {
                strpwop = " and 1=1 ";
                strqwop = " and c.QTypeId in(0,1)";
            }
            else
            {
                strpwop = " and b.pnum in(select Pnum from PTypeCy) ";
                strqwop = " and c.QTypeId in(select DataID from UserFilterData where UserTypeID=8)";
            }

            // With BNum "0" no unit filter is added; otherwise two bnum checks are appended, one
            // against BTypeCy rows for this user and one against all of BTypeCy.
            if (BNum.Equals("0"))
            {
                strbwop = " and 1=1 ";
                strbtwop = "";
            }
            else
            {
                strbwop = string.Format(" and a.bnum in(select Bnum from BTypeCy where UserId={0}) ", UserId);
                strbtwop = " and a.bnum in(select Bnum from BTypeCy) ";
            }
            // Style 120 cut to 19 characters gives the date as yyyy-mm-dd hh:mi:ss, and ReceOrPaye
            // 0 shows as 正式 (formal) while any other value shows as 草稿 (draft).
            sb.Append(" Select a.BillNumber,a.PTypeID,Left(convert(char,a.vDate,120),19) as vDate,d.KTypeName,b.PName,a.NowNumber,h.BTypeName as CustomerName,(case a.ReceOrPaye when 0 then '正式' else '草稿' end) ReceOrPaye ");
            sb.Append(" FROM ServiceStockM a(nolock) left join SecondKTypeData d on a.KTypeID=d.KTypeID  left join SecondPTypeData b(nolock) on a.PTypeID=b.PTypeID  ");
            sb.Append(" left join SecondBTypeData h on a.BTypeID=h.BTypeID ");
            // Both date bounds are strict, so a row stamped exactly at BeginDate 0:0:0 or EndDate
            // 23:59:59 is left out; BeginDate "X" becomes the literal "X 0:0:0".
            sb.Append(" where a.vDate>'" + SqlText(BeginDate) + " 0:0:0'");
            // Product, unit, warehouse and employee must each match exactly, so this returns the
            // detail lines for one combination only.
            sb.Append(" and a.vDate<'" + SqlText(EndDate) + " 23:59:59' and a.PTypeID='" + SqlText(PTypeID_) + "' and a.BTypeID='" + SqlText(BTypeID_) + "' ");
            sb.Append(" and a.KTypeID='" + SqlText(KTypeID_) + "' and a.ETypeID='" + SqlText(ETypeID) + "' " + strpwop + strbwop);
            sb.Append(" " + strqwop + " " + strbtwop + " ");
            dt = SQLDBManger.getDbHelper(DbName).sql_table(sb.ToString(), dt);
            return dt;
        }
        #endregion
        #region 是否允许审核订单
        public override bool GetReview(string DbName, string STypeID_, string OperatorId, string nBillID, string AudStat, string AudExplain, string BillIndexType, string strReturnBillCode)
        {

            string istragetype;
            // The lookup result replaces the raw type only when it is non-blank; otherwise
            // BillIndexType is kept as is.
            istragetype = Billtype.GetBillTypeid(BillIndexType, EditionName);
            if (istragetype.Trim() == "")
            {
                istragetype = BillIndexType;
            }
            // Only "alocnt03", "alocnt08" and "ckddhzd" map to "ckddhzd"; every other value, an
            // empty string included, is sent to the procedure as "ckddhzd22".
            if (BillIndexType != "alocnt03" && BillIndexType != "alocnt08" && BillIndexType != "ckddhzd")
            {
                BillIndexType = "ckddhzd22";
            }
            else
            {
                BillIndexType = "ckddhzd";
            }

            IDataParameter[] param = new IDataParameter[] {
                    new SqlParameter("@UserID",OperatorId),
                    new SqlParameter("@BillNumber",nBillID) ,
                     new SqlParameter("@Aud_Stat  ",AudStat),
                     new SqlParameter("@Aud_Explain ",AudExplain) ,
                     new SqlParameter("@istragetype",BillIndexType) ,
                     new SqlParameter("@strReturnBillCode",strReturnBillCode)
			    };
            // The method returns exactly what IsRunProcedure reports for
            // Proc_Aud_StatStrReturnBillCode.
            if (SQLDBManger.getDbHelper(DbName).IsRunProcedure("Proc_Aud_StatStrReturnBillCode", param)) { return true; } else { return false; }
        }
        #endregion
        #region 获取销售应收款
        public override DataTable GetReceivableList(string DbName, string STypeID_, string starttime, string endtime, string BTypeID_)
        {
            DataTable dtResult = new DataTable();
            StringBuilder sbSql = new StringBuilder();
            // ReceiAble2 is the opening amount plus the summed linked receivable, with a missing
            // link counted as 0.00, and ReceiAble1 is what remains of ReceiAble after that sum.
            sbSql.Append(" select a.FirstQtyTotal,ReceiAble-(FirstQtyTotal+IFNULL(xReceiAble,0.00)) as ReceiAble1,(FirstQtyTotal+IFNULL(xReceiAble,0.00)) as ReceiAble2,");
            // saleday is the number of days from vDate to now, clamped to 0 for future dates.
            sbSql.Append(" b.xReceiAble,a.ReceiAble as ReceiAble,(CASE WHEN TO_DAYS(now())-TO_DAYS(vDate)<0 THEN 0 ELSE TO_DAYS(now())-TO_DAYS(vDate) END) AS saleday,");
            // dayIndex puts the clamped age into buckets: 0–30 days gives 0, 31–60 gives 1, 61–90
            // gives 2, and anything older gives 3, so a 45-day-old bill gets 1.
            sbSql.Append(" CASE WHEN (CASE WHEN TO_DAYS(now())-TO_DAYS(vDate)<0 THEN 0 ELSE TO_DAYS(now())-TO_DAYS(vDate) END) >=0 and (CASE WHEN TO_DAYS(now())- TO_DAYS(vDate)<0 THEN 0 ELSE TO_DAYS(now())-TO_DAYS(vDate) END)<=30 THEN 0  ");
            sbSql.Append(" WHEN (CASE WHEN TO_DAYS(now())-TO_DAYS(vDate)<0 THEN 0 ELSE TO_DAYS(now())-TO_DAYS(vDate) END)>30 and (CASE WHEN TO_DAYS(now())-TO_DAYS(vDate)<0 THEN 0 ELSE TO_DAYS(now())-TO_DAYS(vDate) END)<=60 THEN 1 ");
            sbSql.Append(" WHEN (CASE WHEN TO_DAYS(now())-TO_DAYS(vDate)<0 THEN 0 ELSE TO_DAYS(now())-TO_DAYS(vDate) END)>60 and (CASE WHEN TO_DAYS(now())-TO_DAYS(vDate)<0 THEN 0 ELSE TO_DAYS(now())-TO_DAYS(vDate) END)<=90 THEN 2 ");
            sbSql.Append(" ELSE 3 END as dayIndex,");
            // Rows dated before the fixed cutoff are labelled 期初余额 (opening balance); the rest get
            // a year-and-month label.
            sbSql.Append(" case when a.vDate<'1949-10-01' then '期初余额' else YEAR(a.vDate)+'年'+MONTH(a.vDate)+'月计' end as fmtBillDate from( ");
            // The inner set keeps bills with positive ReceiAble for one unit within an inclusive
            // date range, where the employee is null or listed in ETypeCy for a fixed user id.
            sbSql.Append(" SELECT  ReceiAble,sf.FirstQtyTotal,BillNumber,sf.vDate from ServiceStockM sf left join SecondBTypeData b on sf.BTypeID=b.BTypeID where ReceiAble>0 and (sf.ETypeID is null or sf.ETypeID in (select Enum from ETypeCy where UserId=4759)) and sf.vDate>='" + SqlText(starttime) + "' and sf.vDate<='" + SqlText(endtime) + "' and sf.BTypeID='" + SqlText(BTypeID_) + "' ");
            sbSql.Append(" ) as a left join ( ");
            // Positive ReceiAble amounts of STypeID 11500 rows are summed per BeginNumber and
            // joined back to the bill whose BillNumber equals that BeginNumber.
            sbSql.Append(" select BeginNumber, sum(xReceiAble) as xReceiAble from ( ");
            sbSql.Append(" SELECT BeginNumber, sum(ReceiAble) as xReceiAble from ServiceStockM where STypeID=11500 and ReceiAble>0 and (ETypeID is null or ETypeID in (select Enum from ETypeCy where UserId=4759)) group by BeginNumber) as f group by f.BeginNumber ");
            sbSql.Append(" ) as b on a.BillNumber=b.BeginNumber");
            dtResult = SQLDBManger.getDbHelper(DbName).sql_table(sbSql.ToString(), dtResult);
            dtResult = SQLDBManger.getDbHelper(DbName).sql_table(sbSql.ToString(), dtResult);
            #region 添加列

            // The Contains checks keep Columns.Add from failing when a column with that name is
            // already in the table.
            if (!dtResult.Columns.Contains("feeAmount"))
            {
                DataColumn dc = dtResult.Columns.Add("feeAmount", Type.GetType("System.Decimal"));
            }
            if (!dtResult.Columns.Contains("totalFreeAmount"))
            {
                DataColumn dc = dtResult.Columns.Add("totalFreeAmount", Type.GetType("System.Decimal"));
            }
            if (!dtResult.Columns.Contains("paid"))
            {
                DataColumn dc = dtResult.Columns.Add("paid", Type.GetType("System.Decimal"));
            }
            #endregion
            // zje is a running total in row order of ReceiAble minus xReceiAble, so rows (100, 20)
            // then (50, 0) give totalFreeAmount 80 and then 130.
            decimal zje=0;
            decimal FirstQtyTotal = 0;
            foreach (DataRow dr in dtResult.Rows)
            {
                zje = zje + decimal.Parse(dr["ReceiAble"].ToString()) - decimal.Parse(dr["xReceiAble"].ToString());
                dr["totalFreeAmount"] = zje;
                // feeAmount takes the local FirstQtyTotal, which is 0 here, and paid repeats the
                // row's own ReceiAble.
                dr["feeAmount"] = FirstQtyTotal;
                dr["paid"] = decimal.Parse(dr["ReceiAble"].ToString());
            }
            return dtResult;
        }

        #endregion
        #region 查询借货调拨
        /// <summary>
        /// 得到商品库存
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public override DataTable GetPTypeCYList(string DbName, string strWhere)
        {
            DataTable dt = new DataTable();
            StringBuilder strSql = new StringBuilder();
            strSql.Append("Select PTypeID,Pnum,Pname,KTypeID From PTypeCy ");
            // strWhere is inserted verbatim after "Where", so the caller must supply a complete,
            // non-empty condition on PTypeCy columns.
            strSql.Append("Where  " + strWhere);
            dt = SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
            return dt;
        }
        /// <summary>
        /// 根据商品类型 得到商品查询
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public override DataTable GetPTypeBarCodeCYList(string DbName, string strWhere)
        {
            DataTable dt = new DataTable();
            StringBuilder strSql = new StringBuilder();
            strSql.Append("SELECT PTypeID,TypeBarCode,BNum,Pnum,BarCode FROM  [PTypeBarCodeCY] ");
            // As above, the caller's text becomes the whole condition on PTypeBarCodeCY.
            strSql.Append("Where  " + strWhere);
            dt = SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
            return dt;
        }
        #endregion
        #region 有源门店补货统计表
        /// <summary>
        /// 采购商品统计
        /// </summary>
        /// <param name="BeginDate">开始日期</param>
        /// <param name="EndDate">结束日期</param>
        /// <param name="PTypeID_">商品ID</param>
        /// <param name="BTypeID_">供应商ID</param>
        /// <param name="ETypeID">员工ID</param>
        /// <param name="KTypeID_">仓库ID</param>
        /// <param name="DTypeID_">分支机构ID</param>
        /// <returns></returns>
        public override DataTable GetProcurementGoodsStat(string DbName, string BeginDate, string EndDate, string PTypeID_, string BTypeID_, string ETypeID, string KTypeID_, string STypeID_, string DTypeID_, int j, string UserId)
        {
            getUserPower(DbName, UserId, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            DataTable dt = new DataTable();
            StringBuilder strSql = new StringBuilder();
            string p = "", b = "", e = "", sp = "", branchSql = "";
            // UserId "1" skips the product and unit restrictions, and since e keeps its empty
            // default, no employee restriction is added either.
            if (UserId.Equals("1"))
            {
                p = " and 1=1 ";
                b = " and 1=1 ";
            }
            else
            {
                if (PNum.Equals("0"))
                {
                    p = " and 1=1 ";
                }
                else
                {
                    p = string.Format(" and b.Pnum in(select Pnum from PTypeCy where UserId={0}) ", UserId);
                    sp = string.Format(" and PTypeID in(select DataID from UserFilterData where UserTypeID=1 and UserID={0})", UserId);
                }
                if (BNum.Equals("0"))
                {
                    // BNum "0" limits bills to BTypeID 0 or 1.
                    b = " and (a.BTypeID=0 or a.BTypeID =1) ";
                }
                else
                {
                    if (ENum.Equals("0"))
                    {
                        b = string.Format(" and (a.BTypeID in(select Bnum from BTypeCy where UserId={0}) or a.BTypeID=1) ", UserId);
                    }
                    else
                    {
                        // AND binds tighter than OR, so a unit passes if it is in both BTypeCy and
                        // UserFilterData for this user, or if it is 1.
                        b = string.Format(" and (a.BTypeID in(select Bnum from BTypeCy where UserId={0}) and a.BTypeID in(select DataID from UserFilterData where UserTypeID=0 and UserID={0}) or a.BTypeID=1) ", UserId);
                    }
                }
                if (ENum.Equals("0"))
                {
                    e = " and 1=1 ";
                }
                else
                {
                    // A non-zero ENum limits employees to ETypeCy plus id 10001, though the main
                    // query already excludes 10001 on its own.
                    e = " and (a.ETypeID in(select Enum from ETypeCy) or a.ETypeID=10001) ";
                }
            }

            // Placeholders {0}–{6} carry the sanitised dates and ids, {7}–{11} the permission
            // fragments (branchSql is empty), {12} is j and {13} the quoted unit list; j must be
            // non-zero or "0<>0" removes every row.
            strSql.AppendFormat(" Select (b.pnum+' '+b.pname) as pnum,p.pname,p.KoudianRate,(b.pnum+' '+p.pname) as BarCode,(h.BTypeName+' '+h.sname) as BTypeName,p.SafeDays,left(a.vDate,10) as vDate,a.BillNumber,c.TypeName as StypeName,a.RealNumber as xSalenumber,0.00 as xAuxSalenumber,b.MUnit,b.MUnit2,b.MUnit3,b.confv2,b.confv3,"
                + " (select top 1 (cb.pnum+' '+cb.pname) as pnum from PTypeConversion as cb where cb.assistnum=p.pnum ) as assistnum, "
                + " (select top 1 cb.KTypeID from PTypeConversion as cb where cb.assistnum=p.PTypeID ) as assistKtypeID, "
                + " m.KTypeName,e.ETypeName,d.BusinessTypeName as Text_SType,d.BusinessTypeName as fenlei,p.boxnum,"
                + "(case p.SpecialTag when 0 then 0 end) Warehouses ,"
                + "(case p.SpecialTag when 0 then 0 end) Refrigerator ,"
                + "(case p.IsOpenZhiDa when 0 then 0 end) IsOpenZhiDa, "
                + " (case when p.boxnum=0 or p.boxnum is null THEN '0.00' ELSE CONVERT(numeric(19,4),a.RealNumber/p.boxnum) END) as AuxSalenumber, "
                + " (case when b.confv2=0 or b.confv2 is null THEN '0' ELSE CONVERT(INT,a.RealNumber/b.confv2) END) as XSaleNumber_2,"
                + " (case when b.confv2=0 or b.confv2 is null THEN '0' ELSE a.RealNumber%b.confv2 END) as XSalenumber_3, "
                + " (case when b.confv3=0 or b.confv3 is null THEN '0' ELSE CONVERT(INT,a.RealNumber/b.confv3) END) as XSaleNumber_L2, "
                + " (case when b.confv3=0 or b.confv3 is null THEN '0' ELSE  a.RealNumber%b.confv3  END) as XSalenumber_L3 "
                + " from  ServiceStockM as a "
                + " left join SecondPTypeData as p on p.PTypeID = a.PTypeID left join Model.PTypeConversion as b on   b.PNum = a.PTypeID            "
                + " left join Model.Stype as c on  a.STypeID =c.SortID           "
                + " left join SecondKTypeData as d on d.KTypeID =  a.KTypeID  "
                + " left join Model.ETypeCy as e on e.ENum = a.ETypeID  "
                + " left join SecondKTypeData as f on f.KTypeID = a.KTypeID "
                + " left join SecondBTypeData as g on g.BTypeID = a.BTypeID "
                + " left join SecondBTypeData as h on h.BTypeID = a.BTypeID "
                + " left join SecondKTypeData as m on m.KTypeID = a.KTypeID "
                + " Where a.vDate>'{0} 0:0:0' and a.vDate<'{1} 23:59:59' and {12}<>0 and  a.etypeid != 10001 {7}{10}{11}"
                + " and ('{2}'='0' or b.Pnum in(select Pnum from SecondPTypeData where Pnum in('{2}'){8}) or len(b.pnum)>8)"
                + " and ('{3}'='0' or a.BTypeID in({13}){9} or a.cdptid2 != '{6}') "
                + " and ('{5}'='0' or a.ETypeID in('{5}'){9})"
                + " and ('{4}'='0' or a.KTypeID in('{4}')) "
                + " group by a.BillNumber ,c.TypeName,a.BTypeID,a.RealNumber ,m.KTypeName,e.ETypeName,h.BTypeName,p.TypeID,b.[Num],b.Pnum,b.Pname,b.MUnit,b.MUnit2,b.MUnit3,b.confv2,b.confv3, left(a.vDate,10),d.BusinessTypeName,p.ProMainProject,p.boxnum,p.pname,p.KoudianRate,h.sname,p.SafeDays "
                + " Order By d.BusinessTypeName desc,a.BillNumber ",
                SqlText(BeginDate), SqlText(EndDate), SqlText(PTypeID_), SqlText(BTypeID_), SqlText(KTypeID_), SqlText(ETypeID), SqlText(DTypeID_), p, sp, branchSql, b, e, j, QuoteSafeList(BTypeID_));
            dt = SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
            return dt;
        }
        #endregion
        /// <summary>
        /// Splits on commas, doubles each single quote and wraps every piece in quotes, so "3,O'B"
        /// becomes '3','O''B' and null becomes ''.
        /// </summary>
        private static string QuoteSafeList(string value)
        {
            return "'" + string.Join("','", (value ?? "").Split(',').Select(s => s.Replace("'", "''")).ToArray()) + "'";
        }
    }
}
