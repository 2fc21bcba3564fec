/*
 * Runs the SQL Server queries behind the phone interface against a database picked per call by
 * name through SQLDBManger.getDbHelper. It covers a stock report for one storage location, three
 * checks of whether a bill already appears in the outbound, usage or status tables, a per-product
 * movement summary, and month and day sales lookups. Most query texts are built by string
 * concatenation, with each caller value passed through EscapeSqlLiteral before it goes inside
 * quotes. The sales lookups pass a parameter dictionary instead. GetListTrack is the only method
 * that reads the permission fields, which getUserPower fills by ref before the query is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using DBUtility.PhoneInterface;
using DBUtility.DBManager;
using Model.JsonClass;


namespace DBUtility.PhoneInterface
{
    public partial class SqlPhoneInterface : BasePhoneInterface
    {
        /// <summary>
        /// SQL templates of GetMonthSaleInfo and GetTodaySaleInfo. Their text is hidden (not in the
        /// repository), so each is an empty string.
        /// </summary>
        private static readonly string MonthSaleSql = "";
        private static readonly string TodaySaleSql = "";

        /// <summary>
        /// 库位货物统计
        /// </summary>
        /// <param name="KTypeID_">店铺编号</param>
        /// <param name="LoginID">登录编号</param>
        /// <param name="CargoID">库位编号</param>
        /// <returns></returns>
        public override DataTable GetStockCargoReport(string DbName, string KTypeID_, string LoginID, string CargoID)
        {
            DataTable dt = new DataTable();
            StringBuilder sb = new StringBuilder();
            // Returns one row per product that has stock rows at the given location, with its
            // descriptive columns, the summed counters from derived table D and the category path
            // from Tb3.
            sb.Append("Select distinct A.PTypeID_,A.BTypeID_,A.PTypeName_,A.PrintName_,A.Userfield1_,");
            sb.Append("A.PgroupID_,A.PKindID_,A.BarCode_,A.Specification_,Tb3.PTypeFName_, ");
            sb.Append("A.Model_,A.SizeName_,A.UnitName_,A.Attribute_,D.CPreNum_,D.CColedNum_,D.CSendNum_,D.CUnCheckNum_,D.CGiftNum_,D.CCheckNum_,D.CPickNum_,D.CExScanNum_,D.CSaleNum_,D.CGWCheckNum_ ");
            sb.Append("from BT_PType A left join ");
            sb.Append("( ");
            sb.Append("Select distinct PTypeID_,SUM(PreNum_) CPreNum_,SUM(ColedNum_) CColedNum_,SUM(SendNum_) CSendNum_,SUM(UnCheckNum_) CUnCheckNum_,SUM(GiftNum_) CGiftNum_,SUM(CheckNum_) CCheckNum_,SUM(PickNum_) CPickNum_,SUM(ExScanNum_) CExScanNum_,SUM(SaleNum_) CSaleNum_,SUM(GWCheckNum_) CGWCheckNum_ from ");
            sb.Append("(");
            sb.Append(" Select distinct PTypeID_,Time_,PreNum_,ColedNum_,SendNum_,UnCheckNum_,GiftNum_,CheckNum_,PickNum_,ExScanNum_,SaleNum_,GWCheckNum_,KTypeID_,CargoID_ from ");
            sb.Append("( ");
            // The innermost level groups on every counter column and takes MAX(Time_). Each
            // distinct combination of counters for a product at this location therefore survives
            // as a single row stamped with its latest time.
            sb.Append(" Select distinct PTypeID_,MAX(Time_) Time_,KTypeID_,CargoID_,PreNum_,ColedNum_,SendNum_,UnCheckNum_,GiftNum_,CheckNum_,PickNum_,ExScanNum_,SaleNum_,GWCheckNum_ from ( ");

            sb.Append(" Select [BT_PType].PTypeID_,[BT_PackagingStockSum].Time_,[BT_PackagingStockSum].KTypeID_,[BT_PackagingStockSum].CargoID_ , ");
            sb.Append(" [BT_PackagingStockSum].PreNum_,[BT_PackagingStockSum].ColedNum_,[BT_PackagingStockSum].SendNum_,[BT_PackagingStockSum].UnCheckNum_,[BT_PackagingStockSum].GiftNum_,  ");
            sb.Append("[BT_PackagingStockSum].CheckNum_,[BT_PackagingStockSum].PickNum_,[BT_PackagingStockSum].ExScanNum_,[BT_PackagingStockSum].SaleNum_,[BT_PackagingStockSum].GWCheckNum_ ");
            // The location and warehouse filters are applied here, inside the innermost derived
            // table, so the sums above only ever see rows for this CargoID and KTypeID_.
            sb.Append("from [BT_PackagingStockSum] inner join [BT_PType] on PackagingID_=[BT_PType].PTypeID_ where CargoID_='" + EscapeSqlLiteral(CargoID.ToString()) + "'");
            sb.Append(" and KTypeID_='" + EscapeSqlLiteral(KTypeID_.ToString()) + "'");
            sb.Append(" ) aa group by PTypeID_,KTypeID_,CargoID_,PreNum_,ColedNum_,SendNum_,UnCheckNum_,GiftNum_,CheckNum_,PickNum_,ExScanNum_,SaleNum_,GWCheckNum_ ");
            sb.Append(" )bb ");
            // Sums the surviving counter combinations per product. For example, two distinct rows
            // with PreNum_ 3 and 5 give CPreNum_ 8, while two identical rows with 3 collapse to a
            // single 3.
            sb.Append(" )cc group by PTypeID_ ");
            sb.Append(")  D on A.PTypeID_=D.PTypeID_ left join ");

            sb.Append("(");
            // Climbs the category table three times through BTypeFID_. The names are those of the
            // product category's parent, grandparent and great-grandparent, joined with '>'. Under
            // SQL Server's default null handling, a missing level makes the whole path null.
            sb.Append("Select distinct PTypeID_,B1.BTypeFName_ + '>' + B2.BTypeFName_ + '>' + B3.BTypeFName_ PTypeFName_ from  ");
            sb.Append("(Select distinct PTypeID_,B1.BTypeFID_ BTypeFID_1,B2.BTypeFID_ BTypeFID_2,B3.BTypeFID_ BTypeFID_3 from BT_PType A ");
            sb.Append(" left join BT_BType B1 on A.BTypeID_ = B1.BTypeID_ ");
            sb.Append(" left join BT_BType B2 on B1.BTypeFID_ = B2.BTypeID_ ");
            sb.Append("  left join BT_BType B3 on B2.BTypeFID_ = B3.BTypeID_ )BC ");
            sb.Append("  left join BT_BType B1 on BTypeFID_1 = B1.BTypeID_ ");
            sb.Append("  left join BT_BType B2 on BTypeFID_2 = B2.BTypeID_ ");
            sb.Append("  left join BT_BType B3 on BTypeFID_3 = B3.BTypeID_ ");

            // Requiring D.PTypeID_ turns the left join into an inner match, so products without
            // stock rows at this location are dropped. A null CPreNum_ also fails the != 0 test.
            sb.Append(")Tb3 on A.PTypeID_= Tb3.PTypeID_ where D.PTypeID_ is not null and D.CPreNum_ != 0 ");


            // The query is a single SELECT, so the first table of the returned DataSet holds the
            // report.
            dt = SQLDBManger.getDbHelper(DbName).Query(sb.ToString()).Tables[0];
            return dt;


        }
        /// <summary>
        /// 是否已经出现了该单据,在pad出库表的
        /// </summary>
        /// <param name="billnumberid"></param>
        /// <returns></returns>
        public override bool ifoverExists(string DbName, string billtypeid, string vchcode)
        {
            StringBuilder sb = new StringBuilder();
            // Only bill types "236" and "241" produce a query. Any other type leaves the builder
            // empty.
            if ("236".Equals(billtypeid) || "241".Equals(billtypeid))
            {
                sb.Append("select count(*) from  CK_SellProduct where BillCode_ ='" + EscapeSqlLiteral(vchcode) + "' ");
            }
            
            bool exists = false;
            // With no query built, false is returned without touching the database.
            if (sb.Length == 0) return exists;
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(sb.ToString()).Tables[0];
            if (dt.Rows.Count > 0)
            {
                // count(*) yields exactly one row, so the check reduces to whether that count is
                // positive.
                if (int.Parse(dt.Rows[0][0].ToString()) > 0)
                {
                    exists = true;
                }
            }
            return exists;
        }
        /// <summary>
        /// 是否已经出现了该单据,在pad领用表的
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="billtypeid"></param>
        /// <param name="vchcode"></param>
        /// <returns></returns>
        public override bool ifusedExists(string DbName, string billtypeid, string vchcode)
        {
            StringBuilder sb = new StringBuilder();
            // The rules mirror ifoverExists but query the usage table: other bill types return
            // false without a database call.
            if ("236".Equals(billtypeid) || "241".Equals(billtypeid))
            {
                sb.Append(" select count(*) from  [CK_SellProductUsed] where BillCode_= '" + EscapeSqlLiteral(vchcode) + "' ");
            }

            bool exists = false;
            if (sb.Length == 0) return exists;
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(sb.ToString()).Tables[0];
            if (dt.Rows.Count > 0)
            {
                if (int.Parse(dt.Rows[0][0].ToString()) > 0)
                {
                    exists = true;
                }
            }
            return exists;
        }
        /// <summary>
        /// 是否已经出现了该单据,在pad在库状态表的
        /// </summary>
        /// <param name="billnumberid"></param>
        /// <returns></returns>
        public override bool ifztExists(string DbName, string billtypeid, string vchcode)
        {
            StringBuilder sb = new StringBuilder();
            if ("236".Equals(billtypeid) || "241".Equals(billtypeid))
            {
                // For bill types "236" and "241", vchcode is a BillCode_ that is first mapped to
                // its GcBillNumber_ values in CK_SellProduct. The status rows are then matched on
                // those numbers.
                sb.Append("select count(0) from  [CK_SellProductSheetNumber] where  BinSaleBillNumber_ in (select [GcBillNumber_] from [CK_SellProduct] where BillCode_");
                sb.Append("='" + EscapeSqlLiteral(vchcode) + "' ) and  Statue_=1");
            }
            else
            {
                // For every other bill type, vchcode is matched directly against
                // BinSaleBillNumber_. Unlike the two methods above, this one always queries.
                sb.Append("select count(0) from  CK_SellProductSheetNumber where  BinSaleBillNumber_");
                sb.Append("='" + EscapeSqlLiteral(vchcode) + "' and  Statue_=1");
            }
            bool exists = false;
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(sb.ToString()).Tables[0];
            if (dt.Rows.Count > 0)
            {
                if (int.Parse(dt.Rows[0][0].ToString()) > 0)
                {
                    exists = true;
                }
            }
            return exists;
        }

        public override DataTable GetListTrack(string DbName, string KTypeid, string PTypeid, string JobNumber, string BeginDate, string EndDate, string LoginId)
        {
            // Fills PNum, BNum, KNum, ANum, SNum and ENum for this login. PNum and KNum decide the
            // product and warehouse filters below.
            getUserPower(DbName, LoginId, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            StringBuilder sb = new StringBuilder();
            string KWNums = "";
            string KWNums1 = "";
            string kw = "";
            // The warehouse, product and job-number filters collected in kw are applied only to
            // the leaving branch of the union. Blank or whitespace-only inputs add no filter.
            if ((KTypeid.ToString().Trim()) != "")
            {
                kw = kw + " and CK_SellProductTraceInfo.WarehouseNo='" + EscapeSqlLiteral(KTypeid) + "'";
            }
            if ((PTypeid.ToString().Trim()) != "")
            {
                kw = kw + " and CK_SellProductTraceInfo.PTypeID_='" + EscapeSqlLiteral(PTypeid) + "'";
            }
            if ((JobNumber.ToString().Trim()) != "")
            {
                kw = kw + " and CK_SellProductTraceInfo.JobNumber='" + EscapeSqlLiteral(JobNumber) + "'";
            }
            // The admin login gets no product filter, and the entering branch is restricted to the
            // warehouse recorded for the admin operator.
            if ("admin".Equals(LoginId))
            {
                KWNums = "";
                KWNums1 = "and KType_ID_ = (select KTypeID_ from nt_Operator where Operator_No='admin') ";
            }
            else
            {
                // A PNum of "0" means no product restriction. Any other value limits the leaving
                // branch to products whose PTypeFID_ equals the login ID.
                if ("0".Equals(PNum))//
                {
                    KWNums = "";
                }
                else
                {
                    KWNums = "and BT_Product.PTypeID_ =(select PTypeID_ from BT_PType where PTypeFID_='" + EscapeSqlLiteral(LoginId) + "')";
                }
                // A KNum of "0" falls back to the admin operator's warehouse. Otherwise the
                // entering branch is limited to warehouses whose SuperID_ is the operator's own
                // KTypeID_.
                if ("0".Equals(KNum))//
                {
                    KWNums1 = "and KType_ID_ = (select KTypeID_ from nt_Operator where Operator_No='admin') ";
                }
                else
                {
                    KWNums1 = "and CK_SellProductTraceInfo.WarehouseNo in (select KTypeID_ from [BT_KType] where SuperID_ in (select KTypeID_ from nt_Operator where Operator_No='" + EscapeSqlLiteral(LoginId) + "'))";
                }
            }

            // First statement: #fc holds, per product, the summed QuantityOutBound of
            // INDepot_Detail rows that have a packaging condition row.
            sb.Append(" select   ");
            sb.Append("	 BT_PType.PTypeID_ as PTypeID,  ");//--商品编号,
            sb.Append("	 BT_PType.PrintName_ as PTypeName,	 ");//--商品名称,
            sb.Append("	 SUM(QuantityOutBound) as CSaleNum INTO #fc from  INDepot_Detail  ");//--已扫描数量,
            sb.Append("	 join (select * from [BT_Product] ");//--款式表
            sb.Append("	 where 1=1   )as BT_PType on INDepot_Detail.GoodsID=BT_PType.ID_  ");//--款式表连接账套商品表
            sb.Append("	 join (select * from [BT_PackagingCondition](nolock)  ");//--货物的状态
            sb.Append("	  where 1=1 		 )AS BT_PackagingCondition on INDepot_Detail.GoodsID=BT_PackagingCondition.PackagingID_  ");
            sb.Append(" where 1=1  ");
            sb.Append("	 group by BT_PType.PTypeID_,BT_PType.PrintName_  order by BT_PType.PTypeID_  ");
            // Second statement: #sh sums the two union branches below per product. #fc and #sh
            // must both exist before #f reads them, so the statement order matters.
            sb.Append("  SELECT PTypeID_,PTypeName_,SUM(CSaleNum) CSaleNum into #sh from (  ");
            sb.Append("select   ");
            sb.Append("	 CK_SellProductTraceInfo.ProductID as PTypeID_,  ");//--商品编号,
            sb.Append("	 BT_PType.PrintName_ as PTypeName_,	 ");//--商品名称,
            // The entering branch contributes 0 to the sum. It only makes products in stock appear
            // in #sh, without adding to their count.
            sb.Append("	 0 as CSaleNum from CK_SellProductTraceInfo(nolock) ");//--已扫描数量,
            sb.Append("	join (select * from [BT_Product] ");//--款式表
            sb.Append("	 where 1=1  		 )as BT_PType on CK_SellProductTraceInfo.ProductID=BT_PType.ID_  ");//--款式表连接账套商品表
            sb.Append("	 left join (select * from [BT_PackagingCondition](nolock) ");//--货物的状态
            sb.Append("	  where 1=1 		 )AS BT_PackagingCondition on CK_SellProductTraceInfo.CodeTraceMa=BT_PackagingCondition.PackagingID_  ");
            sb.Append("	  left join(select * from BT_XBType(nolock)  where 1=1 )AS BT_XBType on CK_SellProductTraceInfo.XBType=BT_XBType.Code_	  ");//--裸钻表
            // Entering rows count only when their packaging state is 1, EnterAndLeave is '1', Isck
            // is '1' and Iszc is '0'.
            sb.Append("	 where 1=1 and BT_PackagingCondition.PackagingState_=1  " + KWNums1 + "   and CK_SellProductTraceInfo.EnterAndLeave='1'  ");
            sb.Append("  and Isck='1' and Iszc='0' ");
            sb.Append(" group  by CK_SellProductTraceInfo.ProductID,CK_SellProductTraceInfo.WarehouseNo,BT_PType.PrintName_,CK_SellProductTraceInfo.WarehouseNo   ");
            sb.Append("   Union all   ");//--找到进入销售的商品
            sb.Append("  select CK_SellProductTraceInfo.ProductID as PTypeID,  ");//--商品编号,
            sb.Append("	 BT_PType.PrintName_ as PTypeName,	 ");//--商品名称,
            sb.Append("	 COUNT(CK_SellProductTraceInfo.CodeTraceMa) as CSaleNum from CK_SellProductTraceInfo(nolock)  ");//--已扫描数量
            sb.Append("	join (select * from [BT_Product](nolock) ");//--款式表
            // KWNums is injected into the product subquery here, so the product restriction only
            // narrows the leaving branch.
            sb.Append("	 where 1=1  " + KWNums + " )as BT_PType on CK_SellProductTraceInfo.ProductID=BT_PType.ID_  ");//--款式表连接账套商品表
            sb.Append("	 left join (select * from [BT_PackagingCondition](nolock) ");//--货物的状态
            sb.Append("	  where 1=1 		 )AS BT_PackagingCondition on CK_SellProductTraceInfo.CodeTraceMa=BT_PackagingCondition.PackagingID_  ");
            sb.Append("	 left join(select * from BT_XBType(nolock) where 1=1 )AS BT_XBType on CK_SellProductTraceInfo.XBType=BT_XBType.Code_	  ");//--裸钻表
            // isnull treats trace codes without a packaging condition row as state 0, which
            // excludes them. Each remaining leaving trace code counts as one.
            sb.Append("	 where isnull(BT_PackagingCondition.PackagingState_,0)=1 " + kw + " and CK_SellProductTraceInfo.EnterAndLeave='2'  ");
            sb.Append("  and Isck='1' and Iszc='1' ");//--没有了（变成在库，0）
            sb.Append("	  group by BT_PType.PTypeID_,BT_PType.PrintName_,ProductID ");
            // Leaving-branch groups whose count is zero are discarded inside the derived table,
            // before the outer regrouping.
            sb.Append(" having COUNT(CK_SellProductTraceInfo.CodeTraceMa)<>0 ");
            sb.Append(" ) a group by PTypeID_,PTypeName_ ");


            // #f has one row for every BT_PType product. CSaleNum is the #fc value plus the #sh
            // value, with a missing side counting as 0. For example, 3 in #fc and 2 in #sh give 5,
            // and a product in neither gets 0, which the final filter then removes.
            sb.Append(" Select  distinct A.PTypeID_ as PTypeID,A.PrintName_ as PTypeName,Tb3.B1BTypeName as B1BTypeName,Tb3.B2BTypeName as B2BTypeName, Tb3.B3BTypeName as B3BTypeName,isnull((select CSaleNum from #fc where PTypeID=A.PTypeID_ ),0)+ isnull((select CSaleNum  from #sh where PTypeID_=A.PTypeID_ ),0)  as CSaleNum INTO #f  From BT_PType A  ");
            sb.Append("left join  ");
            sb.Append(" (  ");
            sb.Append(" Select distinct PTypeID_,B1.BTypeName_ B1BTypeName,B2.BTypeName_  B2BTypeName,B3.BTypeName_ B3BTypeName from  (  ");//--款式表对应类型表
            // Unlike the stock report, this path keeps the IDs themselves rather than their
            // parents. B1 to B3 are therefore the names of the product's own category, its parent
            // and its grandparent.
            sb.Append("Select distinct PTypeID_,B1.BTypeID_ BTypeFID_1,B2.BTypeID_ BTypeFID_2,B3.BTypeID_ BTypeFID_3 from BT_PType A   ");
            sb.Append(" left join BT_BType B1 on A.BTypeID_ = B1.BTypeID_  ");
            sb.Append(" left join BT_BType B2 on B1.BTypeFID_ = B2.BTypeID_  ");
            sb.Append("  left join BT_BType B3 on B2.BTypeFID_ = B3.BTypeID_ )BC  ");
            sb.Append("  left join BT_BType B1 on BTypeFID_1 = B1.BTypeID_  ");
            sb.Append("  left join BT_BType B2 on BTypeFID_2 = B2.BTypeID_  ");
            sb.Append("  left join BT_BType B3 on BTypeFID_3 = B3.BTypeID_ )Tb3 on A.PTypeID_= Tb3.PTypeID_    ");

            sb.Append("	 where 1=1   ");
            // The COLLATE clauses give every text output column the same collation. Null category names
            // are returned as empty strings.
            sb.Append("	 SELECT distinct PTypeID COLLATE Chinese_PRC_CI_AS PTypeID_,PTypeName COLLATE Chinese_PRC_CI_AS PTypeName_,isnull(B1BTypeName,'') COLLATE Chinese_PRC_CI_AS B1BTypeName_,isnull(B2BTypeName,'') COLLATE Chinese_PRC_CI_AS B2BTypeName_, isnull(B3BTypeName,'') COLLATE Chinese_PRC_CI_AS B3BTypeName_, '' COLLATE Chinese_PRC_CI_AS PgTypeName_, isnull(CSaleNum,0) CSaleNum FROM #f");
            sb.Append("	 where CSaleNum !=0  order by PTypeID_ ");
            // The SELECT INTO statements return no rows to the client, so the first table holds
            // the final filtered SELECT from #f.
            return SQLDBManger.getDbHelper(DbName).Query(sb.ToString()).Tables[0];
        }

        /// <summary>
        /// 获取月
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="StypeId"></param>
        /// <param name="Cmode"></param>
        /// <param name="Operatorid"></param>
        public override DataTable GetMonthSaleInfo(string DbName, string StypeId, string Cmode,
            string Operatorid)
        {
            DataTable dttemp = new DataTable();
            Dictionary<string, object> dic = new Dictionary<string, object>();
            string BeginDate = "";
            DateTime dt = DateTime.Now;
            // BeginDate and EndDate both receive today's local date as yyyy-MM-dd, so the query is
            // bounded to a single day's string.
            BeginDate = dt.ToString("yyyy-MM-dd");
            // The STypeID_ parameter is filled from Cmode. Only this key carries the @ prefix,
            // while the date keys are passed without it.
            dic["@STypeID_"] = Cmode;
            dic["beginDate"] = BeginDate;
            dic["EndDate"] = BeginDate;
            // Copy() returns a separate DataTable holding the structure and rows of the one
            // sql_table_erp returned.
            dttemp = SQLDBManger.getDbHelper(DbName).sql_table_erp(MonthSaleSql,dttemp, dic).Copy();
            return dttemp;
        }

        /// <summary>
        /// 获取日
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="StypeId"></param>
        /// <param name="Cmode"></param>
        /// <param name="Operatorid"></param>
        /// <returns></returns>
        public override DataTable GetTodaySaleInfo(string DbName, string StypeId, string Cmode,
            string Operatorid)
        {
            DataTable dttemp = new DataTable();
            Dictionary<string, object> dic = new Dictionary<string, object>();
            string BeginDate = "";
            DateTime dt = DateTime.Now;
            BeginDate = dt.ToString("yyyy-MM-dd");
            // The parameters are built exactly as in GetMonthSaleInfo: Cmode for STypeID_ and
            // today's date for both bounds. Only the SQL template differs.
            dic["@STypeID_"] = Cmode;
            dic["beginDate"] = BeginDate;
            dic["EndDate"] = BeginDate;
            dttemp = SQLDBManger.getDbHelper(DbName).sql_table_erp(TodaySaleSql, dttemp, dic).Copy();
            return dttemp;
        }

    }
}
