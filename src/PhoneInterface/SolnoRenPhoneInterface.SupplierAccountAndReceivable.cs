/*
 * Builds three report tables from the database chosen by DbName. Two of them come from SQL text
 * assembled here and run through sql_table_cm; the third comes from two stored procedure calls.
 * Both SQL builders first call getUserPower, which can overwrite the permission codes passed by
 * ref. They then choose filter fragments by whether those codes equal "1000", and otherwise bind
 * an @UserId parameter. GetReceivableListfz fills dtTotal through its ref argument and returns the
 * detail table.
 */
namespace DBUtility.PhoneInterface
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Text;

    internal partial class SolnoRenPhoneInterface : BasePhoneInterface
    {
        public override DataTable GetBTypeAPTotalLinerReport(string DbName, string STypeID_, string BTypeID_, int j, string UserId, string BNum)
        {
            // BNum is passed by ref, so the BNum tested below is whatever getUserPower leaves in
            // it. The other codes are written into this instance's fields.
            base.getUserPower(DbName, UserId, ref this.PNum, ref BNum, ref this.KNum, ref this.ANum, ref this.SNum, ref this.ENum);
            DataTable dt = new DataTable();
            StringBuilder sbSql = new StringBuilder();
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            string PIDs = "";
            string BIDs = "";
            string KIDs = "";
            // When BNum is "1000", both filters become the always-true " 1=1 " and no parameter is
            // added. Otherwise both fragments reference @UserId, so the parameter is set here for
            // the query to bind.
            if (BNum == "1000")
            {
                PIDs = " 1=1 ";
                BIDs = " 1=1 ";
            }
            else
            {
                PIDs = " m.fzrid not in (@UserId) ";
                BIDs = " m.BTypeID in (@UserId) ";
                parameters["UserId"] = UserId;
            }
            string typeids = "";
            // Single quotes are doubled because the IDs are embedded directly inside SQL string
            // literals below.
            STypeID_ = STypeID_.Replace("'", "''");
            // An empty STypeID_ yields ",'' ", so the IN list becomes ('',''). That matches only
            // rows whose STypeID is empty, such as the gathering rows of the union.
            if (STypeID_.ToString().Trim() == "")
            {
                typeids = string.Concat(",'", STypeID_, "' ");
            }
            else
            {
                // Every comma-separated piece is appended in the same ",'x' " form. For example,
                // "A,B" produces ",'A' ,'B' ", which gives IN ('','A' ,'B' ).
                string[] f = STypeID_.Split(new char[] { ',' });
                if (f.Length == 1)
                {
                    typeids = string.Concat(",'", STypeID_, "' ");
                }
                else
                {
                    for (int i = 0; i < f.Length; i++)
                    {
                        if (i == 0)
                        {
                            typeids = string.Concat(new object[] { typeids, ",'", f[i], "' " });
                        }
                        else if (i == (f.Length - 1))
                        {
                            typeids = string.Concat(new object[] { typeids, ",'", f[i], "' " });
                        }
                        else
                        {
                            typeids = string.Concat(new object[] { typeids, ",'", f[i], "' " });
                        }
                    }
                }
            }
            // "1001" adds no customer restriction. A value longer than five characters restricts
            // the groups to Child entries of t_Organization rows with that BrandName. Any other
            // value also leaves KIDs empty.
            if (BTypeID_ == "1001")
            {
                BTypeID_ = "";
            }
            else if (BTypeID_.Length > 5)
            {
                KIDs = string.Concat("and m.BTypeID in (select Child from t_Organization where (BrandName='", BTypeID_.Replace("'", "''"), "' ) ) ");
            }
            sbSql.Append("select ");
            sbSql.Append("(select b.FullName from t_Organization b where m.BTypeID=b.ItemID) as [客户名称] ,");
            sbSql.Append("(select t1.FullName from t_StaffGroup t1 where m.fzrid=t1.ItemID) as [销售部门] ,");
            sbSql.Append("(case when m.BTypeID=0 then '散户' else ISNULL((select Number from t_Organization b where m.BTypeID=b.ItemID),'') end) as [客户编码],");
            // left(...,12) converts each sum to text and cuts it to at most 12 characters.
            sbSql.Append("left(sum(m.rpAmount),12) as [销售回款金额],");
            sbSql.Append("left(sum(m.TotalAmount),12) as [总发票金额] ");
            // The derived table m unions gathering rows with invoice rows. Gathering rows carry
            // their amount in rpAmount, a zero invoice total and an empty STypeID. Invoice rows
            // carry a zero rpAmount and fzrid 0. Summing per BTypeID and fzrid therefore fills
            // both amount columns, but invoice rows always group under fzrid 0.
            sbSql.Append(" from ( select h.rpAmount,0 as [TotalAmount],h.rpBTypeID as BTypeID,'' as STypeID,h.fzrid,h.rpDate as boxDate from View_GatheringDetail h union all select 0 as [rpAmount],TotalAmount,BTypeID,STypeID,0 as fzrid,boxDate from [dbo].[View_ARInvoiceentry] ");
            sbSql.Append(string.Concat(" )m where ", PIDs, " and "));
            sbSql.Append("m.boxDate>'1900-01-01 00:00:00' and ");
            // typeids starts with a comma because the IN list already opens with ''.
            sbSql.Append(string.Concat("(", BIDs, ") and m.STypeID in (''", typeids));
            sbSql.Append(") group by m.BTypeID,m.fzrid ");
            sbSql.Append(string.Concat(" having 1=1 ", KIDs));
            string Strsql = sbSql.ToString();
            // parameters is empty when BNum was "1000", since no fragment then references @UserId.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table_cm(Strsql.ToString(), dt, parameters);
        }

        public override DataTable GetReceivableListfz(string DbName, string STypeID_, string starttime, string endtime, string BTypeID_, ref DataTable dtTotal)
        {
            // The totals call varies only BTypeID, SelectTime (starttime) and STypeID; endtime is
            // not passed to it.
            Dictionary<string, object> dicsql = new Dictionary<string, object> {
                {  "txtVocherType", "2" },
                {  "VocherType", "" }
            };
            dicsql.Add( "VocherTypeTo",  "");
            dicsql.Add( "BTypeID", BTypeID_ );
            dicsql.Add( "BTypeIDTo", "");
            dicsql.Add("MTypeID", "");
            dicsql.Add("SelectTime", starttime);
            dicsql.Add("SelectTimeTo", "");
            dicsql.Add("ENoID", "");
            dicsql.Add("STypeID",  STypeID_);
            dicsql.Add("KTypeID", "1001");
            dicsql.Add("isST", 0);
            dicsql.Add("pagenext", 0);
            dicsql.Add("pageindex", 0);
            dicsql.Add("isprocess", 0);
            // Copy() gives dtTotal its own table rather than the instance returned by the helper.
            dtTotal = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table_fzye("sp_FlowTotal_new", dtTotal, dicsql).Copy();
            DataTable tbDetail = new DataTable();
            // The detail call passes both starttime and endtime, and supplies every value as a
            // string.
            Dictionary<string, object> parameters = new Dictionary<string, object> {
                { "txtVocherType", "5" },
                { "VocherType", "1" },
                { "VocherTypeTo", "" },
                { "BTypeID", BTypeID_ },
                { "BTypeIDTo", "" },
                { "MTypeID", "" },
                { "MTypeIDTo", "" },
                { "SelectTime", starttime },
                { "SelectTimeTo", endtime },
                { "isSt", "2" },
                { "ENoID", "" },
                { "EidTo", "" },
                { "DepartmentID", "" },
                { "DptNoTo", "" },
                { "isType", "" },
                { "pagenext", "" },
                { "STypeID", STypeID_ },
                { "KTypeID", "1001" },
                { "KTypeIDTo", "1000" },
                { "pageindex", "0" },
                { "isprocess", "0" }
            };
            tbDetail = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table_erpfzNET("sp_cmafzparam_newflow_cshi_PageList",tbDetail, parameters);
            // A first cell of "error" is replaced by an empty table, so callers see zero rows
            // instead of the error row.
            if (tbDetail.Rows.Count > 0)
            {
                if (tbDetail.Rows[0][0].ToString() == "error")
                {
                    tbDetail = new DataTable();
                }
            }
            return tbDetail;
        }

        public override DataTable GetSaleDetaillxReport(string DbName, string SortID, string STypeID_, string BeginDate, string EndDate, string KTypeID_, string PTypeID_, string ETypeID, string BTypeID_, string UserId, string PNum, string BNum, string ENum)
        {
            // PNum, BNum and ENum are this method's own parameters, so the values getUserPower
            // writes into them affect only this call. KNum, ANum and SNum go to instance fields.
            base.getUserPower(DbName, UserId, ref PNum, ref BNum, ref this.KNum, ref this.ANum, ref this.SNum, ref ENum);
            DataTable dt = new DataTable();
            StringBuilder sbSql = new StringBuilder();
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            string NIDs = "";
            string PIDs = "";
            string BIDs = "";
            string SIDs = "";
            string KIDs = "";
            // PNum controls the sort filter. When it is not "1000", s.PosID is limited to @UserId,
            // and SIDs also requires s.SortID>0.
            if (PNum == "1000")
            {
                PIDs = " 1=1 ";
                SIDs = " ";
            }
            else
            {
                PIDs = "s.PosID in (@UserId) ";
                parameters["UserId"] = UserId;
                SIDs = " and s.SortID>0 ";
            }
            // BNum is checked separately. Both branches use the same "UserId" key, so one
            // parameter serves both fragments.
            if (BNum == "1000")
            {
                BIDs = " and 1=1 ";
                KIDs = "";
            }
            else
            {
                BIDs = " and m.KindID in (@UserId) ";
                parameters["UserId"] = UserId;
                // Requiring b.ItemID>0 drops rows whose left join to t_Organization found no
                // customer.
                KIDs = " and b.ItemID>0 ";
            }
            sbSql.Append("select * ");
            sbSql.Append("from( ");
            // Style 120 renders the date as yyyy-mm-dd, and removing the dashes leaves yyyymmdd.
            sbSql.Append("	select replace(Convert(varchar(10),m.boxDate,120),'-','') as [日期],m.billnumber as [单据号],p.Number as [货品编号],p.FullName as [产品名称], ");
            sbSql.Append("	left(p.Specification,charindex(' ',LTRIM(p.Specification))) as [规格],sum(e.SecCoefficient) as [数量],sum(e.beforprice) as [单价],sum(e.Amount) as [含税金额],b.Number as [客户编号],b.FullName as [客户名称] ,k.Name as [仓库],org.FullName as [经手人部门],isnull(p.ext2,'') as [品牌],p.VipColor as [型号],p.Barcode as [产品条码] ");
            sbSql.Append(" from  [View_Dortafen_invoice_List] m ");
            sbSql.Append("	left join View_Dortafen_invoice_list_secondTb e on m.boxID=e.boxID ");
            sbSql.Append("	left join t_Item_3002 p on e.ItemID=p.ItemID ");
            sbSql.Append("	left join t_Organization b on m.BTypeID = b.ItemID 	left join t_Department k on e.ktypeid = k.ItemID   left join t_Organization org on m.BRef=org.ItemID 	left join t_Sort s on p.SortID=s.ItemID ");
            sbSql.Append(string.Concat(" where ", PIDs, BIDs, " "));
            // Only lines with a positive SecCoefficient and documents with status 0 and an empty
            // StatusText are kept.
            sbSql.Append(" and e.SecCoefficient>0 and m.status=0 and m.StatusText='' ");
            // Bill numbers containing "-TH" are excluded. SIDs is either blank or the SortID
            // condition.
            sbSql.Append(string.Concat("   and  CHARINDEX('-TH',m.billnumber)=0 ", SIDs, " "));
            sbSql.Append(string.Concat(" ", KIDs));
            // The dates are inserted as quoted literals with quotes doubled. BETWEEN includes both
            // ends.
            sbSql.Append(string.Concat(new string[] { " and m.boxDate between '", BeginDate.Replace("'", "''"), "' and '", EndDate.Replace("'", "''"), "' " }));
            // Each filter value goes to cma_f_chcekItemIDIsUse together with an item class code
            // and a field name, and a row is kept only when the function returns 1.
            sbSql.Append(string.Concat(new string[] { "	and [dbo].[cma_f_chcekItemIDIsUse](3002, e.ItemID, 'f9', '", PTypeID_.Replace("'", "''"), "')=1  	and [dbo].[cma_f_chcekItemIDIsUse](3001, m.BTypeID, 'KindID', '", BTypeID_.Replace("'", "''"), "')=1 " }));
            // KTypeID_ is checked against the customer's KindID, just as BTypeID_ is. ETypeID is
            // passed wrapped in spaces.
            sbSql.Append(string.Concat(new string[] { "	and [dbo].[cma_f_chcekItemIDIsUse](3001, m.BTypeID, 'KindID', '", KTypeID_.Replace("'", "''"), "')=1  	and [dbo].[cma_f_chcekItemIDIsUse](3002, e.ItemID, 'f1',' ", ETypeID.Replace("'", "''"), " ')=1   	and [dbo].[cma_f_chcekItemIDIsUse](3002, e.ItemID, 'KindID', '", STypeID_, "')=1  " }));
            // The grouping includes SecCoefficient, beforprice and Amount, so the sums only merge
            // lines within a bill that share those exact values.
            sbSql.Append("	group by m.billnumber,p.Number,p.FullName,p.Specification,e.SecCoefficient,e.beforprice,e.Amount,b.Number,b.FullName,k.Name,org.FullName,p.ext2,m.boxDate,p.VipColor,p.Barcode ");
            // The outer query keeps groups with a positive quantity. NIDs is always empty here.
            sbSql.Append(string.Concat(")m where m.[数量]>0 ", NIDs));
            string Strsql = sbSql.ToString();
            dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table_cm(Strsql.ToString(), dt, parameters);
            return dt;
        }
    }
}
