/*
 * Builds SQL Server queries for supplier-account, visit-log and customer reports and runs each
 * through the helper returned by SQLDBManger.getDbHelper(DbName), returning the rows as a
 * DataTable. Most methods put the query text together from fixed fragments plus caller strings
 * that pass through EscapeSqlText. One method calls a stored procedure with SqlParameter values
 * instead. Two methods first call getUserPower, and the permission values it fills decide which
 * filter clauses are added. GetBaiFangCusinfo also changes the database on every call: it may
 * update BType, creates HarlyVisitGonezz if that table is absent, and backfills one of its
 * columns.
 */
using System;
using System.Linq;
using System.Web;
using System.Data;
using DBUtility.DBManager;
using System.Text;
using System.Data.SqlClient;

namespace DBUtility.PhoneInterface
{
    public partial class DraviDexPhoneInterface: BasePhoneInterface
    {

        /// <summary>
        /// 得到选中部门的总计
        /// </summary>
        public override System.Data.DataTable GetBTypeAPTotalLinerReport(string DbName, string STypeID_, string BTypeID_,
          int j,string UserId,string BNum)
        {
            // BNum is passed by ref, so after this call the value tested below is whatever
            // getUserPower leaves in it, not necessarily the caller's argument. PNum, KNum, ANum,
            // SNum and ENum are class members that other methods also read.
            getUserPower(DbName, UserId, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);

            DataTable dt = new DataTable();

            StringBuilder sb = new StringBuilder();
            string RS = "", cRS = "";
            string STypeIDStr = "";
            string BtypeStr = "";

            // The value "180" adds no ETLBillInfo type filter at all. Any other value, including
            // an empty string, adds an equality test on c.BTypeID.
            if (BTypeID_ == "180")
            {
                STypeIDStr = "";
            }
            else
            {
                STypeIDStr = " and c.BTypeID='" + EscapeSqlText(BTypeID_) + "' ";
            }

            // When UserId or BNum is "0", only the bill-type condition applies. Otherwise cRS and
            // BtypeStr also limit c and b to the type IDs linked to this user in SCUserRelation,
            // through item4 and item3 matched against fitem1.
            if (UserId == "0")
            {
                RS = " and ((a.BillType=2714 and a.ToAccountID in(667,728,733,671,669) ) ";
                BtypeStr = "";
            }
            else
            {
                if (BNum == "0")
                {
                    RS = " and ((a.BillType=2714 and a.ToAccountID in(667,728,733,671,669) ) ";
                    BtypeStr = "";
                }
                else
                {
                    RS = "   and ((a.BillType=2714 and a.ToAccountID in(667,728,733,671,669) ) ";
                    cRS = " and c.BTypeID in (select ob.TypeID from SCUserRelation ou,BType ob where ou.item4=ob.TypeID and ou.fitem1='" + EscapeSqlText(UserId) + "')   ";
                    BtypeStr = " and exists(select 1 from SCUserRelation ou where ou.item3=b.TypeID and ou.fitem1='" + EscapeSqlText(UserId) + "') ";
                }
            }

            // Both branches of the APTotal CASE give AllPayables minus allCollection. For example,
            // bills of 100-30 and 50-50 sum to 70.00. The isnull wrapper turns an empty result set
            // into 0 instead of NULL, and each total is rounded to two decimals.
            sb.Append("	 select round(isnull(sum(case when a.BillType=2713  then a.AllPayables-a.allCollection else 1*(a.AllPayables-a.allCollection ) end),0),2) as 'APTotal',");
            sb.Append(" round(isnull(sum(case when  a.WHID =815 and a.BillType=2713	 then al.Buysl else isnull (al.WarehShipsl,0) * 1 end	),0),2) as 'WarehShipsl',  ");
            sb.Append("	 round(isnull(sum(case when  a.WHID =815 and a.BillType=2713	 then al.discounttaxamount else isnull (al.discounttaxamount,0) * 1 end	),0),2) as 'discounttaxamount'  ");
         

            sb.Append(" from  icstockbill a	  inner join  HSstockbill b on a.fruitbatchmanage=b.BatchNumber ");
            sb.Append(" left join icstockbillentry al on  al.InterID=a.fruitbatchmanage and al.EntryID=2 ");

            sb.Append("	 left join ETLBillInfo c on b.billID=c.billID  ");


            // Keeps only bills with status 1 of types 2713 and 2714. It removes type-2713 bills
            // that have this exact combination of ReturnType, Paytype, ismixed and VchInterID
            // flags.
            sb.Append(" where   Not (a.BillType=2713 and a.ReturnType=0 and a.Paytype=0	 and a.ismixed=1 and a.VchInterID=0 )  and (a.billtype in (2713,2714)) and a.status=1  ");

            sb.AppendFormat(" {0} or a.BillType=2713) ", RS);
            sb.AppendFormat(" and	 b.BillType=2713 {0} ", BtypeStr);
            sb.Append(" and	c.PfromID=667   ");
            sb.AppendFormat(" {0}{1} ", STypeIDStr, cRS);

            return SQLDBManger.getDbHelper(DbName).sql_table(sb.ToString(), dt);

        }

        /// <summary>
        /// 得到采购订单日期或供应商
        /// </summary>
        public override System.Data.DataTable GetBillDateorPerson(string DbName, string STypeID_, string billtypeid,
     string Etypeid, string Billid)
        {
            DataTable dt = new DataTable();
            // The caller's bill type is mapped to the value sent as @Busstypeid: 2737 or 2700
            // become 2803, and anything else, including null or an empty string, becomes 39023.
            if (billtypeid == "2737" || billtypeid == "2700")
            {
                billtypeid = "2803";
            }
            else
            {
                billtypeid = "39023";
            }

            // @IsBrowse and @ITypeID are always sent as the string "0". Etypeid and Billid go
            // through unchanged as parameters, not as SQL text.
            IDataParameter[] Sparams ={
                                          new SqlParameter("@Etypeid",Etypeid),
                                        new SqlParameter("@Billid",Billid),
                                        new SqlParameter("@Busstypeid",billtypeid),
                                        new SqlParameter("@IsBrowse","0"),
                                        new SqlParameter("@ITypeID","0"),
                                        null

								  } ;


            // The procedure's result set replaces the empty table created above and is returned as
            // is.
            dt = SQLDBManger.getDbHelper(DbName).RunProcedure("P_ETL_GetBillDateOrAgenterInfo", Sparams, dt);
            return dt;
        }
        /// <summary>
        /// 得到拜访日志销售统计
        /// </summary>
        public override System.Data.DataTable GetBaiFangSaleReport(string DbName, string Btypeid, string BeginDate, string EndDate)
        {
            StringBuilder sb = new StringBuilder();
            DataTable dt = new DataTable();
            // Two selects with identical column lists are joined by union all. The first keeps
            // visits whose employee is not TypeID 51 and whose NameStr is not '已推送'. The second
            // keeps visits whose endpoint is '执行结束'. A visit meeting both conditions appears
            // twice.
            sb.Append(" select 	a.billid 'ParentID','编号:'+a.number as 'number',");

            sb.Append("  a.date 'Date',	b.Name+'('+b.Number+')' as BTypeName,d.Name+'('+d.Number+')' 'dName',isnull(a.NameStr,'')'NameStr' ,  ");
            sb.Append("  c.Name+'('+c.Number+')' as AccountName,a.Remark,	g.location 'geolocation',a.lng 'geolongitude',");

            // Columns [161] to [165] are returned under the names '1' to '5'. Column [165] becomes
            // '否' when it is null or 0 and '是' otherwise, and nulls in [163] and [164] become 0.
            sb.Append("  a.[161] as '1',a.[162] as '2',isnull(a.[163],0) as '3',case when isnull(a.[165],0)=0 then '否' else '是' end as '4',isnull(a.[164],0) as '5' ");
            sb.Append("  from icbaifang a ");
            sb.Append("  left join btype b on a.BTypeID=b.TypeID ");
            sb.Append("  left join employee d on a.ETypeID=d.TypeID ");
            sb.Append("  left join atype c on a.AccountID=c.TypeID ");
            sb.Append("  left join icbaifanglocation g on a.billid=g.billid ");
            sb.Append("  inner join userloginfo k on a.userid=k.userid "); 
            // isnull turns a missing customer into 0 before comparison, so passing "0" selects
            // visits with no customer. BETWEEN includes both dates, which are sent as text and
            // converted by SQL Server.
            sb.AppendFormat(" where a.billtype=2569  and a.status=0 and isnull(a.BTypeID,0)='{0}' and a.date between '{1}' and '{2}'   ", EscapeSqlText(Btypeid), EscapeSqlText(BeginDate), EscapeSqlText(EndDate));
            // The inner join to userloginfo drops visits whose userid has no login row. Bill 90000
            // passes regardless of k.item1.
            sb.Append(" and (a.billID='90000' or k.item1=a.userid)  and  isnull(d.TypeID,0)<>51 ");
            sb.Append("  and isnull(a.NameStr,'')<>'已推送' ");
            sb.Append(" union all ");
            sb.Append(" select 	a.billid 'ParentID','编号:'+a.number as 'number',");

            sb.Append("  a.date 'Date',	b.Name+'('+b.Number+')' as BTypeName,d.Name+'('+d.Number+')' 'dName',isnull(a.NameStr,'')'NameStr' ,  ");
            sb.Append("  c.Name+'('+c.Number+')' as AccountName,a.Remark,	g.location 'geolocation',a.lng 'geolongitude',");

            sb.Append("  a.[161] as '1',a.[162] as '2',isnull(a.[163],0) as '3',case when isnull(a.[165],0)=0 then '否' else '是' end as '4',isnull(a.[164],0) as '5' ");
            sb.Append("  from icbaifang a ");
            sb.Append("  left join btype b on a.BTypeID=b.TypeID ");
            sb.Append("  left join employee d on a.ETypeID=d.TypeID ");
            sb.Append("  left join atype c on a.AccountID=c.TypeID ");
            sb.Append("  left join icbaifanglocation g on a.billid=g.billid ");
            sb.Append("  inner join userloginfo k on a.userid=k.userid   ");
            sb.AppendFormat(" where a.billtype=2569  and a.status=0 and isnull(a.BTypeID,0)='{0}' and a.date between '{1}' and '{2}'   ", EscapeSqlText(Btypeid), EscapeSqlText(BeginDate), EscapeSqlText(EndDate));
            sb.Append(" and (a.billID='90000' or k.item1=a.userid)  and   a.endpoint='执行结束' ");
            
            // This ORDER BY sorts the combined rows of both halves by visit date.
            sb.Append(" order by [Date] asc ");
            return SQLDBManger.getDbHelper(DbName).sql_table(sb.ToString(), dt);
        }
        /// <summary>
        /// 得到拜访客户信息
        /// </summary>
        public override System.Data.DataTable GetBaiFangCusinfo(string DbName, string Btypeid)
        {
            StringBuilder sb = new StringBuilder();
            DataTable dt = new DataTable();
            StringBuilder sb2 = new StringBuilder();
            // Probes sys.columns so the update below runs only when BType has an item11 column.
            // Rows whose item11 reads as 1900-01-01 in style 23 (yyyy-mm-dd) are set to NULL, and
            // every other row keeps its value.
            string str2 = "select 1 from sys.columns where Name=N'item11' and OBJECT_ID=OBJECT_ID(N'BType')";
            string custype2 = SQLDBManger.getDbHelper(DbName).sqltoname(str2, 0);
            if (custype2 == "1")
            {
                sb2 = new StringBuilder();
                sb2.Append(" update BTYPE set item11=(case when convert(varchar(200),item11,23)='1900-01-01' then NULL else item11 end) ");
                int num4 = SQLDBManger.getDbHelper(DbName).ExecuteSql(sb2.ToString()) > 0 ? 1 : 0;
            }

            // Creates the visit-history table only if it does not already exist, so repeated calls
            // are harmless. The clustered key on (VisitTime, TypeID) allows one row per customer
            // per instant.
            sb.Append(" if not exists(SELECT 1 FROM SYS.objects WHERE  object_id = OBJECT_ID(N'[dbo].[HarlyVisitGonezz]')  AND type in (N'U')) ");
            sb.Append(" begin ");
            sb.Append("	  create table  HarlyVisitGonezz( ");
            sb.Append("  VisitTime  datetime NOT NULL, ");//拜访时间
            sb.Append("  TypeID int NOT NULL,    ");//客户ID
            sb.Append("  datetimestr varchar (50) NULL,    ");//拜访时间
            sb.Append(" constraint [PK_HarlyVisitGonezz] primary key clustered (VisitTime desc,TypeID desc) with (pad_index  = OFF, statistics_norecompute  = OFF,  ");
            sb.Append("  ignore_dup_key  = OFF, allow_row_locks  = ON, allow_page_locks  = ON) ");
            sb.Append("  ) end ");
            int harlyTableexit = SQLDBManger.getDbHelper(DbName).ExecuteSql(sb.ToString()) > 0 ? 1 : 0;
            // LastVisitTime is the customer's latest VisitTime, or NULL when the history table has
            // no rows for it. An unknown Btypeid returns an empty table.
            DataTable dtCustomer = SQLDBManger.getDbHelper(DbName).Query(" select b.TypeID,b.Number,b.Name,(select max(h.VisitTime) from HarlyVisitGonezz h where h.TypeID=b.TypeID) as 'LastVisitTime' from BType b where b.TypeID='" + EscapeSqlText(Btypeid) + "'   ").Tables[0];
            // Fills datetimestr with the yyyy-mm-dd form of VisitTime, touching only rows where it
            // is still null.
            string str = " update HarlyVisitGonezz set datetimestr=convert(varchar(10),VisitTime,23) where datetimestr is null ";
            int i = SQLDBManger.getDbHelper(DbName).ExecuteSql(str);
            return dtCustomer;

        }
        /// <summary>
        /// 得到客户明细
        /// </summary>
        public override System.Data.DataTable GetATypeTotalDetailList(string DbName, string BeginDate, string EndDate,
          string STypeID_, string ATypeID_, string UserID, ref DataTable dtTotal)
        {
            getUserPower(DbName, UserID, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            StringBuilder sb = new StringBuilder();
            string ass = "";
            if (UserID == "0")
            {
                ass = " and (a.BillType=2713   ) ";
            }
            // This if/else assigns ass in both branches. With ANum "0" all type-2713 bills
            // qualify; otherwise only bills whose customer has a non-empty Number qualify.
            if (ANum == "0")
            {
                ass = " and (a.BillType=2713   ) ";
            }
            else
            {
                ass = " and  ( (a.BillType=2713  and isnull(c.Number,'')<>''))";
            }

            // Detail rows come first, then one total row tagged Grid_Children 'item_1' and
            // BillType -1. Both halves of the union all must keep the same column count and order.
            // {0} is the customer ID, and an empty value matches every customer. {1} is the
            // permission clause, and {2} and {3} bound the date range.
            sb.AppendFormat(@" SELECT    
                        '' as Grid_Children,a.Number'NO',a.Date,convert(varchar(10),a.date,102) 'dateName',
                        a.FruitBatchManage 'FId',a.BillType,a.Ismixed'Initialized',a.SEtyEqu'FruitSource',cast(a.Remark as varchar(500))'BillRemark',
                        c.name 'cusName',c.Number 'c.Number','客户'+convert(varchar(10),C.TypeID) as 'pTypeName', 
                        '' as 'itemName',
                        convert(varchar(300),0)as 'BatchNumber',
                        '' 'sNo',
                        '' 'sName',    
                        '' 'sSpec',
                        '' 'sUnit', 
                        0 'DisQty',0 'UnitTrueWeight',0 'UnitPrice','' 'sItemName',0 'pTypeID',0 'FNum','0' As 'FAmount',
                        0 'AllPayables',0 'allCollection',0 'pallCollection',0 'pAllPayables',0 'discountValue','' as 'd.Name',
                        '' 'o.BTypeName',26180 'WHID',case when isnull(a.ISred,-1)<>-1 then '整张退货' else '' end as 'cRemark','异常关闭状态' as cPrinted,
                        isnull(a.ISred,-1) as ISred
                        FROM icStockBill a 
                        INNER JOIN BType c ON a.BillType='2713' And (a.CheckerID = c.TypeID) where ('{0}'='' or c.TypeID='{0}') and a.date between '{2}' and '{3}' {1}
                    union all 
                    /*总计*/
                    select 'item_1'as Grid_Children,'' as 'NO',
                    '' 'Date',
                    ''as 'dateName',
                    0 as 'FId',
                    -1 as 'BillType','' 'Initialized',0 'FruitSource','' as 'BillRemark','' 'cusName' ,'' 'c.Number', '' as 'pTypeName' ,	
                    '' as 'itemName',	
                    '' as 'BatchNumber',		
                    '' as sNo,		
                    '' as 'sName' ,	
                    '' as 'sSpec' ,		
                    '' as 'sUnit',
                    '' as'DisQty',
                    '' as 'UnitTrueWeight',	
                    '' as 'UnitPrice' ,	
                    '' as sItemName,
                    		
                    0 as 'pTypeID',				
                    isnull (sum(al.Sl),0)  as 'FNum' ,		
                    isnull (sum(Amount),0) as 'FAmount' ,		
                    isnull (sum(isnull( a.AllPayables ,0)),0) as 'AllPayables' ,		
                    isnull (sum(isnull( a.allCollection ,0)),0) as allCollection ,	
                                 
                    isnull (sum(isnull( a.allCollection ,0)),0)as pallCollection ,		
                    isnull (sum(isnull( a.AllPayables ,0)),0)as pAllPayables ,	
                    isnull (sum(isnull( DiscountValue ,0)),0)as 'discountValue',	'' as 'd.Name' ,	'' as 'o.BTypeName' ,
                    0 'WHID','0'as 'cRemark','异常关闭状态' as cPrinted, 0 as ISred	
                    from icStockBill a 
                    INNER JOIN BType c ON a.BillType='2713' And (a.CheckerID = c.TypeID)
                    where ('{0}'='' or c.TypeID='{0}') and a.date between '{2}' and '{3}' {1}
                    ", EscapeSqlText(ATypeID_), ass, EscapeSqlText(BeginDate), EscapeSqlText(EndDate));

            // The result is read into a new DataTable, and dtTotal is left untouched by this
            // method.
            return SQLDBManger.getDbHelper(DbName).sql_table(sb.ToString(), new DataTable());
        }

        /// <summary>
        /// 得到客户等级列表
        /// </summary>
        public override System.Data.DataTable GetATypeCYList(string DbName, string strWhere)
        {

            DataTable dt = new DataTable();
            string sql = "";

            // Lists HAtype class-31 entries that are not yearly, not stopped and not marked as
            // default, with a null DefaultFlag counting as not default. Grid_Children and
            // pTypeName both read "Number(Name)", for example "A01(Retail)", and y and e are
            // constants.
            sql = "	SELECT 	 TypeID,Number,Name,	Number+'('+Name+')'as Grid_Children,Number+'('+Name+')'as 'pTypeName', ParentID,c,0 as y,		'1530'as e	from HAtype where  yearly=0 and  StopFlag=0	and 	ClassID=31 and 	isnull(DefaultFlag,0)<>1	order by Number	";


            return SQLDBManger.getDbHelper(DbName).sql_table(sql.ToString(), dt);
        }

    }
}
