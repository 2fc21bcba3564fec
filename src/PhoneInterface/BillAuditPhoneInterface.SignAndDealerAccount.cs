/*
 * Builds SQL text for reports on client signing records and runs it against the database helper
 * that SQLDBManger.getDbHelper returns for DbName. Each method puts together its query from fixed
 * text plus caller-supplied filter values. It then passes the query to Query, which returns a
 * DataSet, or to sql_table, which fills a new DataTable. Signing lines in
 * STS_T_Client_Signing_Info are linked to their BType names in t_Organization through a
 * comma-joined FIDN column. The two dealer reports total order, signing, entrust and stock figures
 * per order and BType. Apart from reading BNum and calling SqlInList, the methods share no state.
 */
using DBUtility.DBManager;
using Model;
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;

namespace DBUtility.PhoneInterface
{
    partial class BillAuditPhoneInterface : BasePhoneInterface
    {
        /// <summary>
        /// Returns signing rows with an FIDN column listing every BTypeID|name pair on the same
        /// order. SignType picks an extra fragment that goes right after the per-order join
        /// condition: "3" adds " Commitment", "2" adds " Delivery ", and any other value adds
        /// nothing.
        /// </summary>
        public override DataSet GetListBySignType(string DbName,string strWhere, string SignType)
        {
            string strWhereBType = "";
            if (SignType == "3")
            {
                strWhereBType = " Commitment";
            }
            else if (SignType == "2")
            {
                strWhereBType = " Delivery ";
            }

            StringBuilder strSql = new StringBuilder();
            strSql.Append(" select t.*, ");
            // STUFF(... FOR XML PATH(''), 1, 1, '') joins the subquery rows into one string and
            // removes the leading comma. For example, rows A|X and B|Y become ",A|X,B|Y" and then
            // "A|X,B|Y". BTypeIDs with no matching organization get a NULL name from the left
            // join.
            strSql.Append(" ( STUFF((SELECT ','+ t1.BTypeID+'|'+b.FName  FROM STS_T_Client_Signing_Info as t1 left join [dbo].[t_Organization] as b on t1.[BTypeID]=b.FNumber  ");
            strSql.Append(" where t1.OrderID = t.OrderID " + strWhereBType);
            // The caller's condition is added only when it is not blank after trimming. A null
            // strWhere throws at Trim before any query is sent.
            if (strWhere.Trim() != "")
            {
                strSql.Append(" where " + strWhere + "");
            }
            strSql.Append(" FOR XML PATH('')), 1, 1, '')) as FIDN from STS_T_Client_Signing_Info as t ");
            strSql.Append(" and BTypeID in (select FNumber from [dbo].[t_Organization])  group by OrderID order by CreateDate desc ");
            // Query runs the text and returns the results as a DataSet. The connection is chosen
            // by DbName.
            return SQLDBManger.getDbHelper(DbName).Query(strSql.ToString());
        }

        /// <summary>
        /// Returns signing rows whose RemindTime date falls between BeginTime and EndTime
        /// inclusive, with the same comma-joined FIDN column as GetListBySignType. The filters
        /// added depend on which of loginid, EtypeId and BtypeId are non-empty.
        /// </summary>
        public override DataTable GetBtypeSignData(string DbName,string BeginTime, string EndTime, string EtypeId, string BtypeId, string loginid)
        {
            DataTable dt = new DataTable();
            StringBuilder strSql = new StringBuilder();
            string strWhere = "";
            string strWhereStype = "";
            string xml = "";
            // The strWhereStype fragment is built only when loginid is non-empty. Its pieces
            // depend on whether EtypeId is empty, equal to loginid, or different.
            if (loginid != "")
            {
                if (EtypeId != "")
                {
                    if (EtypeId == loginid)
                    {
                        xml = "Part" + EtypeId + "";
                        // With loginid and EtypeId both "7", xml is "Part7". The array then joins
                        // to "07171Part71".
                        var stype = new string[] { "0", loginid, "1", loginid, "", xml, "1" };
                        strWhereStype = string.Concat(stype);
                    }
                    else
                    {
                        xml = "Part" + EtypeId + "";
                        var stype = new string[] { "0", loginid, "", xml, "1" };
                        strWhereStype = string.Concat(stype);
                    }
                }
                else
                {
                    // When EtypeId is empty, xml keeps its initial empty value. The array
                    // therefore ends in "" followed by "1".
                    var stype = new string[] { "0", loginid, "2", loginid, "", xml, "1" };
                    strWhereStype = string.Concat(stype);
                }
            }
            if (loginid != "")
            {
                strWhere = strWhere + "";
            }
            if (BtypeId != "")
            {
                // The BtypeId text goes through SqlInList, and the result is placed inside an IN
                // (...) list.
                strWhere = strWhere + " and BTypeID in (" + SqlInList(BtypeId) + ")";
            }
            strSql.Append(" select t.*,(STUFF((SELECT ','+ t1.BTypeID+'|'+b.FName  FROM STS_T_Client_Signing_Info as t1 left join [dbo].[t_Organization] as b on t1.[BTypeID]=b.FNumber  ");
            strSql.Append(" where t1.OrderID = t.OrderID  FOR XML PATH('')), 1, 1, '')) as FIDN  from STS_T_Client_Signing_Info as t");
            // Style 120 cut to varchar(10) gives fixed-width year-month-day text, so a string
            // BETWEEN on it orders the same way as dates and includes both ends. Single quotes in
            // the two bounds are doubled so each value stays inside its SQL string literal.
            strSql.Append(" where Convert(varchar(10),RemindTime,120) between '" + BeginTime.Replace("'", "''") + "' and '" + EndTime.Replace("'", "''") + "'" + strWhere + strWhereStype + " group by OrderID order by CreateDate desc");
            // sql_table runs the query against the helper for DbName and gives back the table it
            // was handed, now filled.
            return SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }

        /// <summary>
        /// Puts together a chain of " and ..." conditions and passes it to the STS_WMS_notes stored
        /// procedure. BTypeID, UserID and State are inserted without quotes, so each must already
        /// be valid SQL value text.
        /// </summary>
        public override DataTable LookBTypeNote(string DbName, string LoginID, string BTypeID, string BeginDate, string EndDate, string State, string UserID)
        {
            DataTable dt = new DataTable();
            string strWhere = "";
            if (BTypeID.ToString() != "")
            {
                strWhere = " and BTypeID =" + BTypeID + "";
            }
            if (UserID.ToString() != "")
            {
                strWhere += " and b.FLinkObject =" + UserID + "";
            }
            // The date range is added only when BeginDate is non-empty. EndDate is then used as
            // given, even if it is empty.
            if (BeginDate.ToString() != "")
            {
                strWhere += " and Convert(varchar(10),RemindTime,120) between '" + BeginDate + "' and '" + EndDate + "' ";
            }
            if (State.ToString() != "")
            {
                strWhere += " and State =" + State + "";
            }
            // The exec text is the procedure name followed directly by the collected condition
            // text and then ",1".
            string sql = "  exec [STS_WMS_notes] " + strWhere + ",1";
            return SQLDBManger.getDbHelper(DbName).sql_table(sql, dt);
        }
        /// <summary>
        /// Totals signing, entrust and stock figures per order and BType for the BTypes listed in
        /// BTypeID_. An inner query works out per-line values, and an outer query groups them and
        /// sums FAmount, SignAmount and EntrustAmount.
        /// </summary>
        public override DataTable GetDealersBTypeAPTotalReport(string DbName, string STypeID_, string BTypeID_, int j, string UserId)
        {
            DataTable dt = new DataTable();
            // BTypeID_ is converted once here and reused in three IN lists below: EntrustCount,
            // the inner WHERE and the outer WHERE.
            BTypeID_ = SqlInList(BTypeID_);

            StringBuilder strSql = new StringBuilder();
            string strrequ = "";
            string strSignQty = "";
            // Either check sets the same two fragments. If either holds, the inner select gains
            // FRequireQty after SignAmount and a summed FSignQty column also named FRequireQty
            // after SignQty.
            if (UserId == "18142")
            {
                strrequ = ",FRequireQty";
                strSignQty = ",isnull((sum(FSignQty)), 0)  as FRequireQty  ";
            }
            if (BNum == "1001")
            {
                strrequ = ",FRequireQty";
                strSignQty = ",isnull((sum(FSignQty)), 0)  as FRequireQty  ";
            }
            strSql.Append(" select FBillNo,FDate,STypeName,FHandleStyle,FPhone,FLinkMan,sum(FAmount) as FAmount,sum(SignAmount) as SignAmount, sum(EntrustAmount) as EntrustAmount,");
            strSql.Append(" BTypeID,BTypeName  from( ");
            strSql.Append(" select DOrders.FBillNo,DOrders.FDate,DOrder.FQty, DOrder.FAmount,STypes.FName as STypeName,STypes.FNumber as STypeNum,STypes.FHandleStyle");
            strSql.Append("  ,BTypes.FName as BTypeName,BTypes.FNumber as BTypeNum,BTypes.FShortNumber as ClientCode, ");
            strSql.Append(" (select c.FName from dbo.t_Organization as c where a.STypeId=c.FNumber )as FBusiness,");
            strSql.Append(" STypes.FPhone,STypes.FLinkMan,(select count(1) from [dbo].[STS_T_Client_Signing_Info] as a where a.OrderId = DOrders.FInterID ");
            strSql.Append(" and a.SignType = 0) as SignCount,sum(EntrustQty) as EntrustQty,sum(EntrustAmount) as EntrustAmount,sum(ELeadOutAmount) as EntrustDeliveryAmount,");
            strSql.Append(" (select Sum(c.FPraQty) as FPraQty from dbo.STS_T_Client_Signing_Info as c where c.OrderId = DOrders.FInterID and c.SignType = 0) as ElistQty,");
            // FRequireQty takes the FRequireQty of the most recently created used signing header
            // with a SignType 0 line on this order. When there is none, ISNULL makes it 0.
            strSql.Append(" (select sum(ISNULL((SELECT top 1 TAL.FRequireQty from STS_T_Client_Signing as TAL inner join STS_T_Client_Signing_Info as TALE on (TALE.ClientSigningId=TAL.ClientSingingId)");
            strSql.Append(" where TALE.SignType = 0 and TAL.UsedStatus = 1 and TALE.OrderId=DOrders.FInterID  order by TAL.FCreateDate desc),0))) as FRequireQty,");
            strSql.Append(" sum(SignAmount) as SignAmount" + strrequ + ",");
            // j is written into the SQL as its decimal text directly after the IN list, both here
            // and in the inner WHERE.
            strSql.Append(" (select count(1) from dbo.STS_T_Client_Entrust as b where b.OrderId = DOrders.FInterID and b.BTypeID in (" + BTypeID_ + ") " + j + ") as EntrustCount, sum(SignQty) as SignQty" + strSignQty + ",sum(EDeliveryQty) as EDeliveryQty,sum(EDeliveryAmount) as EDeliveryAmount,sum(LiveOutAmount) as FDeliveryAmount,");
            strSql.Append(" STypes.FCreateDate as FRegisterDate,STypes.FCreatorName as FRegisterName,DOrders.FInterID,");
            // FBranchQty and FWarehouseQty both add up the quantities on checked stock bills of
            // types 80 and 21 for this order line and customer. They differ only in FBrNo: 0 for
            // branch, non-zero for warehouse.
            strSql.Append(" (Select isnull(Sum(d.FQty),0) as FQty From [dbo].[ICStockBill] as d  WHERE d.FInterID in (select b.finterid from ICStockBillEntry as b where b.FBrNo=0 and b.FOrderInterID =t.FinterID and b.FOrderEntryID =t.FEntryID ) and FBrNo=0 and d.FROB=1 and FType in(80,21) and FCheckDate is not null and FBillerID>16394 and FCheckerid= -1 and FCustID =DOrders.FCustomerID Group By d.FCustID) as FBranchQty,");
            strSql.Append(" (Select isnull(Sum(d.FQty),0) as FQty From [dbo].[ICStockBill] as d  WHERE d.FInterID in (select b.finterid from ICStockBillEntry as b where b.FOrderInterID = t.FinterID and b.FOrderEntryID =t.FEntryID ) and FBrNo<>0 and d.FROB=1 and FType in(80,21) and FCheckDate is not null and FBillerID>16394 and FCheckerid= -1 and FCustID =DOrders.FCustomerID Group By d.FCustID) as FWarehouseQty,");
            // Each amount equals the number of confirmed products minus the sum of their absolute
            // FValidQty and FOutStockQty differences. For example, three products with differences
            // 0, 0 and 1 give 3 - 1 = 2.
            strSql.Append(" (Select isnull(Cast((count(a.FProductID) -sum(ABS(a.FValidQty-a.FOutStockQty))) as Decimal(18,2)),0) as FAmount  FROM [dbo].[STS_T_AffirmOfOutStockInfo] as a WHERE a.AffirmMainID=(Select FInterID  FROM [dbo].[STS_T_AffirmOfOutStock] as b WHERE b.FBrNo=0 and b.FSignInfoID=sign.InterID and FStatus<>2) and FBrNo=0    ");
            strSql.Append(" ) as FBranchAmounts,                                                                                     ");
            strSql.Append(" (Select isnull(Cast((count(a.FProductID) -sum(ABS(a.FValidQty-a.FOutStockQty))) as Decimal(18,2)),0) as FAmount  FROM [dbo].[STS_T_AffirmOfOutStockInfo] as a WHERE a.AffirmMainID=(Select FInterID  FROM [dbo].STS_T_AffirmOfOutStock b WHERE b.FBrNo=0 and b.FSignInfoID=sign.InterID and FStatus<>2) and FBrNo<>0 ) as FWarehouseAmounts, ");
            strSql.Append(" t.FQty from  sts_t_client_signing AS a INNER JOIN STS_T_Client_Signing_Info as t ON(a.ClientSingingId= t.ClientSigningId) ");
            strSql.Append(" left join dbo.STS_T_Client_Entrust as entrust on(t.FEntrustID=entrust.EntrustID)");
            strSql.Append(" left join dbo.ICOrders as DOrders on(DOrders.FInterID=t.OrderId)");
            strSql.Append(" left join dbo.ICOrderEntry as DOrder on(t.OrderEntryID = DOrder.FEntryID and DOrder.FInterID = DOrders.FInterID )");
            strSql.Append(" left join dbo.t_ICItem as Products on(DOrder.FItemID=Products.FItemID)");
            strSql.Append(" left join dbo.t_Organization as STypes on(DOrders.FCustomerID=STypes.FItemID)");
            strSql.Append(" left join dbo.STS_T_Client_Signing_Info as sign on (sign.InterID=t.FEntryID) ");
            strSql.Append(" left join dbo.t_Organization as BTypes on(t.BTypeID=BTypes.FNumber)");
            // Rows are kept only for SignType 0 or 1, undeleted order entries, and used headers
            // whose STypeID matches the order's customer. The max(FEntryid) subquery keeps only
            // the newest line for each product FShortNumber on the order.
            strSql.Append(" where SignType in (0,1) and t.BTypeID in (" + BTypeID_ + ") " + j
                + " and DOrder.FEntryDeleted = 0 and a.UsedStatus = 1 and  (SELECT STypeID from  STS_T_Client_Signing  WHERE ClientSingingId =a.ClientSingingId and UsedStatus=1)=DOrders.FCustomerID and t.FEntryid in (select max(FEntryid) from STS_T_Client_Signing_Info left join t_ICItem on STS_T_Client_Signing_Info.ProductID = t_ICItem.FItemID where  OrderId=DOrders.FInterID and interid >= 40 and t_ICItem.FShortNumber != '' and a.ClientSingingId = STS_T_Client_Signing_Info.ClientSigningId  GROUP BY t_ICItem.FShortNumber) ) t where 1=1 ");
            // The outer filter repeats the BType list but also accepts a match on BTypeNum. The
            // grouping columns decide how many rows each order produces.
            strSql.Append(" and (BTypeID in (" + BTypeID_ + ") or BTypeNum in (" + BTypeID_ + ")) group by FInterID,FBillNo,FDate,STypeID,STypeName,STypeNum,ClientCode,FBusiness,BTypeID,BTypeName,BTypeNum,FCreateDate,FCreatorName,FHandleStyle,FPhone,FLinkMan ");
            return SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }

        /// <summary>
        /// Works like GetDealersBTypeAPTotalReport but uses inner joins, so signing lines without
        /// an entrust, order, order entry, item, customer or sign row are dropped. The outer query
        /// also groups by FForderNum, which splits an order's rows by sign.FNumber.
        /// </summary>
        public override DataTable GetDealersBTypeAPTotalLinearReport(string DbName, string STypeID_, string BTypeID_, int j, string UserId)
        {
            DataTable dt = new DataTable();
            StringBuilder strSql = new StringBuilder();
            string strrequ = "";
            string strSignQty = "";
            string FForderNum = "";
            string strBusiness = "";
            // A BTypeID_ of exactly "1001" adds no BType filter. Any other value limits t.BTypeID
            // to the SqlInList conversion of it.
            if (BTypeID_ == "1001")
            {
                FForderNum = "";
            }
            else
            {
                FForderNum = " and t.BTypeID in (" + SqlInList(BTypeID_) + ")";
            }
            // As in the other dealer report, either check adds the FRequireQty columns to the
            // inner select.
            if (UserId == "18142")
            {
                strrequ = ",FRequireQty";
                strSignQty = ",isnull((sum(FSignQty)), 0)  as FRequireQty  ";
            }
            if (BNum == "1001")
            {
                strrequ = ",FRequireQty";
                strSignQty = ",isnull((sum(FSignQty)), 0)  as FRequireQty  ";
            }
            strSql.Append(" select FBillNo,FDate,STypeName,FHandleStyle,FPhone,FLinkMan,sum(FAmount) as FAmount,sum(SignAmount) as SignAmount, sum(EntrustAmount) as EntrustAmount,");
            strSql.Append(" BTypeID,BTypeName,sum(FBranchAmounts) as FBranchAmounts,  sum(FWarehouseAmounts) as FWarehouseAmounts from( ");
            strSql.Append(" select DOrders.FBillNo,DOrders.FDate,sign.FNumber as FForderNum,DOrder.FQty, DOrder.FAmount,STypes.FName as STypeName,STypes.FNumber as STypeNum,STypes.FHandleStyle");
            strSql.Append("  ,BTypes.FName as BTypeName,BTypes.FNumber as BTypeNum,BTypes.FShortNumber as ClientCode, ");
            strSql.Append(" (select c.FName from dbo.t_Organization as c where a.STypeId=c.FNumber)as FBusiness,");
            strSql.Append(" STypes.FPhone,STypes.FLinkMan,(select count(1) from [dbo].[STS_T_Client_Signing_Info] as a where a.OrderId = DOrders.FInterID ");
            strSql.Append(" and a.SignType = 0) as SignCount,sum(EntrustQty) as EntrustQty,sum(EntrustAmount) as EntrustAmount,sum(ELeadOutAmount) as EntrustDeliveryAmount,");
            strSql.Append(" (select Sum(c.FPraQty) as FPraQty from dbo.STS_T_Client_Signing_Info as c where c.OrderId = DOrders.FInterID and c.SignType = 0) as ElistQty,");
            strSql.Append(" (select sum(ISNULL((SELECT top 1 TAL.FRequireQty from STS_T_Client_Signing as TAL inner join STS_T_Client_Signing_Info as TALE on (TALE.ClientSigningId=TAL.ClientSingingId)");
            strSql.Append(" where TALE.SignType = 0 and TAL.UsedStatus = 1 and TALE.OrderId=DOrders.FInterID  order by TAL.FCreateDate desc),0))) as FRequireQty,");
            // EntrustCount here counts every entrust on the order, with no BType filter.
            strSql.Append(" (select count(1) from dbo.STS_T_Client_Entrust as b where b.OrderId = DOrders.FInterID ) as EntrustCount,");
            strSql.Append(" sum(SignAmount) as SignAmount" + strrequ + ",");
            strSql.Append(" sum(SignQty) as SignQty" + strSignQty + ",sum(EDeliveryQty) as EDeliveryQty,sum(EDeliveryAmount) as EDeliveryAmount,sum(LiveOutAmount) as FDeliveryAmount,");
            strSql.Append(" STypes.FCreateDate as FRegisterDate,STypes.FCreatorName as FRegisterName,DOrders.FInterID, t.FQty from  sts_t_client_signing AS a");
            strSql.Append("  INNER JOIN STS_T_Client_Signing_Info as t ON(a.ClientSingingId= t.ClientSigningId)");
            strSql.Append(" inner join dbo.STS_T_Client_Entrust as entrust on(t.FEntrustID=entrust.EntrustID)");
            strSql.Append(" inner join dbo.ICOrders as DOrders on(DOrders.FInterID=t.OrderId)");
            strSql.Append(" inner join dbo.ICOrderEntry as DOrder on(t.OrderEntryID = DOrder.FEntryID and DOrder.FInterID = DOrders.FInterID )");
            strSql.Append(" inner join dbo.t_ICItem as Products on(DOrder.FItemID=Products.FItemID)");
            strSql.Append(" inner join dbo.t_Organization as STypes on(DOrders.FCustomerID=STypes.FItemID)");
            strSql.Append(" inner join dbo.STS_T_Client_Signing_Info as sign on (sign.InterID=t.FEntryID) ");
            strSql.Append(" left join dbo.t_Organization as BTypes on(t.BTypeID=BTypes.FNumber)");
            // The header-customer match is the same as in the other report. The optional BType
            // fragment and strBusiness come after it, before the inner query is closed and
            // grouped.
            strSql.Append("where SignType in (0,1) and DOrder.FEntryDeleted = 0 and a.UsedStatus = 1 and  (SELECT STypeID from  STS_T_Client_Signing  WHERE ClientSingingId =a.ClientSingingId and UsedStatus=1)=DOrders.FCustomerID" + FForderNum + strBusiness
                + " ) t where 1=1  group by FInterID,FBillNo,FDate,FForderNum,STypeID,STypeName,STypeNum,ClientCode,FBusiness,BTypeID,BTypeName,BTypeNum,FCreateDate,FCreatorName,FHandleStyle,FPhone,FLinkMan ");
            // The query runs on the DbName helper, which fills dt and returns it.
            return SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }
    }
}
