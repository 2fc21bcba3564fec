/*
 * Builds SQL Server statements by joining fixed text with caller values escaped through SqlString,
 * runs each one through the helper that SQLDBManger.getDbHelper returns for the named database,
 * and hands back the first result table, a row count or a flag. The image methods use a
 * "1"-or-other switch to pick one of two fixed table-name prefixes, then read ICEmployee, ICPlu,
 * banquet status and upload-path rows, or blank the stored paths. The sale price methods all work
 * on the table TempStaPirceRpt1. GetSaleReportPriceList creates that table when its column lookup
 * finds nothing, then pages through rows with Selected=0. GetSaleReportPriceDetail and
 * IsCheckReport read rows with Selected=1 by Id. Both report methods choose their SQL from the
 * UseReports entry in ICSysConFig.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using DBUtility.DBManager;

namespace DBUtility.WEBEditionName
{
    /// <summary>
    /// ERPV3有图三代我的上线产品98
    /// </summary>
    public partial class ERPV3DravoZo90 : BaseWEBEditionName
    {
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlString(string value)
        {
            // Doubles each single quote so the value can sit inside a '...' SQL literal; for
            // example O'Neil becomes O''Neil. A null passes through as null, and the
            // concatenations and string.Format calls below turn it into empty text.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 获取主厨和服务员明细图片
        /// </summary>
        public override DataTable GetImageByEmpDetail(string ETYPEID, string choosetype, string DbName)
        {
            string EType = "";
            // choosetype must not be null, because Equals is called on it. Only the exact,
            // case-sensitive text "1" selects the first literal; any other value, including an
            // empty string, selects the second.
            if (choosetype.Equals("1"))
            {
                EType = "三代";
            }
            else
            {
                EType = "三代三代";
            }

            // Only ETYPEID is escaped. EType is always one of the two literals above and becomes
            // the prefix of the joined _Employee table name. Employees with no ICSection row get
            // the fallback literal in DFullName, and the rows are sorted by ETickNo.
            string strSql = @" SELECT A.ETickNo,A.FNumber,A.EFullName,C.ETypeNumber,C.ETypeName,IsNull(D.DFullName,'所有营业点') DFullName,T.IsUpload
                              FROM ICEmployee A 
                              Left join ICEmployeeDetail T on A.Id=T.EID 
                              LEFT JOIN " + EType + @"_Employee X ON B.FNumber=X.FNumber 
                              LEFT JOIN ICETypePlu Z ON Z.EId=A.Id LEFT JOIN ICPlu E ON E.Id=Z.PluId
                              LEFT JOIN ICTradeForPrint F ON F.EID=A.ID LEFT JOIN ICSection D ON F.SectionId=D.Id
                              LEFT JOIN ICUser G ON G.ETickNo=Z.ETaxNo
                              WHERE ETypeId='" + SqlString(ETYPEID) + "' ORDER BY ETickNo";

            // Only the first table of the result set is returned.
            return SQLDBManger.getDbHelper(DbName).Query(strSql).Tables[0];
        }

        /// <summary>
        /// 获取菜品明细图片
        /// </summary>
        public override DataTable GetImageByTypeDetail(string TYPEID, string choosetype, string DbName)
        {
            string EType = "";
            // Same prefix switch as in GetImageByEmpDetail: the exact text "1" picks the first
            // literal, and any other non-null value picks the second.
            if (choosetype.Equals("1"))
            {
                EType = "三代";
            }
            else
            {
                EType = "三代三代";
            }

            // Keeps ICPlu rows whose type matches TYPEID, is not marked watchmall=1 or deleted,
            // and has FPluOrDish=0, and whose product is not stopped. ISNULL makes a missing flag
            // count as 0, so unset flags pass the filter. A product with no ICDiscount row gets an
            // empty FNumberdan and the fallback FFullname literal, and that fallback also takes
            // part in the ORDER BY.
            string strSql = @" SELECT B.FNumber,B.FFullName,C.FNumber,C.FName,ISNULL(D.FNumber,'') FNumberdan,
                               ISNULL(D.FFullname,'整单折让') FFullname,T.IsUpload
                               FROM ICPlu B Left join ICPluDetail T on B.Id=T.PluId, ICPluType C
                               LEFT JOIN " + EType + @"_PluType X ON C.FNumber=X.FNumber 
                               LEFT JOIN ICDiscount D ON B.DisCountID=D.ID
                               WHERE ISNULL(X.watchmall,0)<>1 AND ISNULL(C.FDeleted,0)=0
                               AND ISNULL(B.FStop,0)=0 AND C.FPluOrDish=0 AND C.Id='" + SqlString(TYPEID) + "' ORDER BY FFullname";

            return SQLDBManger.getDbHelper(DbName).Query(strSql).Tables[0];
        }

        /// <summary>
        /// 获取明细图片
        /// </summary>
        public override DataTable GetImageByDateDetail(string Date, string choosetype, string DbName)
        {
            string EType = "";
            // Same "1"-or-other prefix switch; here it selects which _BanquetType table is joined.
            if (choosetype.Equals("1"))
            {
                EType = "三代";
            }
            else
            {
                EType = "三代三代";
            }

            // The outer SELECT reformats the TABLE1 columns. tTime becomes TABLE1's value plus 24
            // hours, written as yyyy-mm-dd (style 120 cut to 10 characters). The activity times
            // become hh:mi (style 24 cut to 5 characters).
            string strSql = @"  SELECT Id,FFullName,FNumber,FNumberdan,Phone1,TableName,Type,IsUpload, ";
            strSql += @"   convert(varchar(10), DATEADD (hh , 24.0 , tTime) ,120) tTime,convert(varchar(5),ActivityStartTime,24) ActivityStartTime, ";
            strSql += @"   convert(varchar(5),ActivityEndTime,24) ActivityEndTime";
            strSql += @"  FROM ( ";
            strSql += @"   select A.Id,A.dfullName FFullName,A.dNumber FNumber,isnull((select dfullName  FROM ICPayType WHERE A.dParentID=Id ),'') FNumberdan, ";
            strSql += @"   ISNULL(Phone1,'') Phone1,DBo.f_GetImgTableName(BanquetId,A.bType) as TableName,Type,T.IsUpload,";
            strSql += @"   isnull(ActivityStartTime,'') ActivityStartTime,isnull(ActivityEndTime,'') ActivityEndTime,Z.tTime,BanquetId";

            strSql += @"   from (SELECT ICBanquetTableStatus.ID,BanquetId,BanquetTypeNumber dNumber,BanquetTypeName dfullName, ";
            // Inside subquery A, tTime is the first 10 characters of PreTime, or the literal
            // '1900/1/1' when PreTime is null or empty.
            strSql += @"   dbo.f_GetImgTableType(BanquetId,BT.bType) Type,case ISNULL(Left(PreTime,10),'') when '' then '1900/1/1' ";
            strSql += @"   else Left(PreTime,10) end as tTime,dParentID,Phone1,BanquetBeginTime ActivityStartTime ";
            strSql += @"   ,BanquetEndTime ActivityEndTime,BT.bType from ICBanquetTableStatus ";
            strSql += @"   LEFT JOIN " + EType + @"_BanquetType BT on ICBanquetTableStatus.BanquetTypeNumber=BT.FNumber ";
            // Subquery A keeps only status rows with BanquetId above 0 and a BanquetTypeNumber
            // that is neither null nor 0.
            strSql += @"   LEFT JOIN ICBanquetTable ON ICBanquetTableStatus.BanquetId=ICBanquetTable.Id where BanquetId>0 and ISNULL(BanquetTypeNumber,0)<>0  ) A ";
            strSql += @" LEFT JOIN ICBanquetTableDetail T on A.BanquetId=T.BActTableID ";
            // The date filter is applied to TABLE1's tTime, before the outer DATEADD shift. So a
            // row selected for a given Date comes back with a tTime one day later.
            strSql += @" ) TABLE1 where tTime='" + SqlString(Date) + "' ";


            return SQLDBManger.getDbHelper(DbName).Query(strSql).Tables[0];
        }
        /// <summary>
        /// 打印相关单据明细URL
        /// </summary>
        /// <param name="id">单据的ID</param>
        public override DataTable GetPhotoDetailDataUrl(string id, string dateType, string pagetype, string DbName)
        {
            // When pagetype matches none of the four names, strSql stays string.Empty and is
            // passed to Query unchanged.
            string strSql = string.Empty;
            // pagetype chooses the TypeState value: Plu gives 2, Banquet 4, Emp1 1 and Emp2 0. The
            // match is exact and case-sensitive. dateType must be non-null; "1" picks the first
            // table literal and anything else picks the second.
            if (pagetype.Equals("Plu"))
            {
                string picpath = "";
                if (dateType.Equals("1")) //本地
                {
                    picpath = "三代";
                }
                else //网络
                {
                    picpath = "三代三代";
                }

                // The table name is the chosen literal itself, and only id is escaped. The query
                // returns ImgPathRou and ImgPath for rows with the given TypeNumber.
                strSql = @"SELECT ImgPathRou,ImgPath FROM " + picpath + @" WHERE TypeState=2 AND TypeNumber='" + SqlString(id) + "'";
            }
            else if (pagetype.Equals("Banquet")) //会议室
            {
                string picpath = "";
                if (dateType.Equals("1")) //本地
                {
                    picpath = "三代";
                }
                else //网络
                {
                    picpath = "三代三代";
                }

                // Same query shape as the Plu branch, with TypeState=4.
                strSql = @"    SELECT ImgPathRou,ImgPath FROM " + picpath + @" WHERE TypeState=4 AND TypeNumber='" + SqlString(id) + "'";
            }
            else if (pagetype.Equals("Emp1"))
            {
                string picpath = "";
                if (dateType.Equals("1")) //本地
                {
                    picpath = "三代";
                }
                else //网络
                {
                    picpath = "三代三代";
                }

                // Same query shape, with TypeState=1.
                strSql = @"    SELECT ImgPathRou,ImgPath FROM " + picpath + @" WHERE TypeState=1 AND TypeNumber='" + SqlString(id) + "'";
            }
            else if (pagetype.Equals("Emp2"))
            {
                string picpath = "";
                if (dateType.Equals("1")) //本地
                {
                    picpath = "三代";
                }
                else //网络
                {
                    picpath = "三代三代";
                }

                // Same query shape, with TypeState=0.
                strSql = @"    SELECT ImgPathRou,ImgPath FROM " + picpath + @" WHERE TypeState=0 AND TypeNumber='" + SqlString(id) + "'";
            }

            return SQLDBManger.getDbHelper(DbName).Query(strSql).Tables[0];
        }

        /// <summary>
        /// 刷新图片
        /// </summary>
        public override DataTable RefreshImage(string DbName)
        {
            // Lists every ICPayType row with FDeleted=0 and FStop=0. The aliases give the columns
            // the same names (FFullname, FNumberdan, Phone1) that GetImageByDateDetail returns.
            string strSql = @"SELECT Id,FNumber,DFullname FFullname,NickName FNumberdan,Phone Phone1 FROM ICPayType WHERE FDeleted=0 AND FStop=0";
            return SQLDBManger.getDbHelper(DbName).Query(strSql).Tables[0];
        }

        /// <summary>
        /// 删除图片信息
        /// </summary>
        public override int DeleteImage(string typeid, string num, string DbName)
        {
            string whereStr = string.Empty;
            // A null or empty num adds no TypeNumber test, and the same holds for typeid below.
            if (!string.IsNullOrEmpty(num))
                whereStr = string.Format(" WHERE TypeNumber='{0}' ", SqlString(num));

            if (!string.IsNullOrEmpty(typeid))
                whereStr = string.Format("{0} {1} TypeState='{2}' ", whereStr, string.IsNullOrEmpty(whereStr) ? " WHERE" : "AND", SqlString(typeid));

            // Blanks the four path columns instead of removing rows. When both arguments are empty
            // there is no WHERE, so every row of ICUploadPicInfo is blanked. The result of
            // ExcueNoQuery is returned as it is.
            string strSql = string.Format(@"Update ICUploadPicInfo SET ImgPath1='',ImgPath2='',ImgPath3='',ImgPathRou=''{0}", whereStr);
            return SQLDBManger.getDbHelper(DbName).ExcueNoQuery(strSql);
        }

        /// <summary>
        /// 是否高端机型
        /// </summary>
        /// <returns>true：是；false：否；</returns>
        public override bool isHighModle(string DbName)
        {
            // Only the first returned row is read.
            string strSql = "SELECT ConfigValue FROM ICConfig WHERE ConfigModuleID=124 AND ConfigID=2000";
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(strSql).Tables[0];
            if (dt != null && dt.Rows.Count > 0)
            {
                // The comparison is exact and case-sensitive. "true" returns true, while "True",
                // "1" or a DBNull (whose ToString is an empty string) return false.
                if (dt.Rows[0]["ConfigValue"].ToString().Equals("true"))
                    return true;
                else
                    return false;
            }
            else
            {
                // No row, or a null table, also returns false.
                return false;
            }
        }

        /// <summary>
        /// 添加多机构
        /// </summary>
        /// <param name="stardate">开始日期</param>
        /// <param name="enddate">结束日期</param>
        /// <param name="userid">操作员</param>
        /// <param name="btypeId">供应商Id</param>
        /// <param name="pagesize">页容量</param>
        /// <param name="page">页码</param>
        /// <param name="count">记录总数</param>
        /// <returns></returns>
        public override DataTable GetSaleReportPriceList(string stardate, string enddate, string userid, string btypeId, int pagesize, int page, ref int count, string DbName)
        {
            StringBuilder strSql = new StringBuilder();

            #region 判断TempStaPirceRpt1表是否存在
            string str = "";
            StringBuilder strNew = strNew = new StringBuilder();
            strNew.Append("Select sys.columns.name From sys.columns Inner Join  sys.tables On sys.columns.object_id = sys.tables.object_id where LOWER(sys.tables.name)='tempstapircerpt1'");
            str = SQLDBManger.getDbHelper(DbName).sqltoname(strNew.ToString(), 0);
            // The code treats an empty string from sqltoname as meaning TempStaPirceRpt1 has no
            // columns, and creates the table. The report and count queries below all read this
            // table, so this step has to come first.
            if (str == "")
            {
                //创建表
                strSql = new StringBuilder();
                // Creates the table and a PluId index in one batch sent through ExecuteSql.
                strSql.Append("create table TempStaPirceRpt1(Id varchar(100) not null,BTypeID int null,PluId varchar(100),UnitID int null,BatchNumber varchar(200) null, ");
                strSql.Append("SendQty float null,Price float null,Amount float null,TrueBillID varchar(100) null,TrueTradeID int null,SendBillid varchar(100) null, ");
                strSql.Append("BillDate datetime null,SenddeptID int null,PromoterID int null,Processed bit null,MarketUseTaxAmount float null,InvoiceNumber varchar(100) null,SupplierInvoiceDate datetime null)");
                strSql.Append("Create index Combined on TempStaPirceRpt1(PluId)");
                int code = SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql.ToString());
            }
            #endregion

            #region 三代报表
            // The first comma-separated token of Fvalue decides which report SQL is built; for
            // example "a,b" yields "a".
            string sql = @"Select Fvalue From ICSysConFig Where FsysKey='UseReports'";
            DataTable Table = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            string UseReports = string.Empty;
            string sqlTmp = string.Empty;
            string strWhere = string.Empty;
            // With no UseReports row, only the count step below runs. Table stays the empty config
            // result and is returned, and strWhere stays empty, so count covers every row with
            // Selected=0.
            if (Table.Rows.Count > 0)
            {
                UseReports = Table.Rows[0]["Fvalue"].ToString().Split(',')[0];
                #region 条件
                // sqlTmp and strWhere receive identical text. Each non-empty argument appends one
                // AND test with its value escaped. For example, userid "7" and btypeId "3" give "
                // and PromoterID='7'  and BTypeId='3' ".
                if (!string.IsNullOrEmpty(stardate))
                {
                    sqlTmp = string.Format(@" and BillDate>='{0}' ", SqlString(stardate));
                    strWhere = string.Format(@" and BillDate>='{0}' ", SqlString(stardate));
                }
                if (!string.IsNullOrEmpty(enddate))
                {
                    sqlTmp = string.Format(@"{0} and BillDate<='{1}' ", sqlTmp, SqlString(enddate));
                    strWhere = string.Format(@"{0} and BillDate<='{1}' ", strWhere, SqlString(enddate));

                }
                if (!string.IsNullOrEmpty(userid))
                {
                    sqlTmp = string.Format(@"{0} and PromoterID='{1}' ", sqlTmp, SqlString(userid));
                    strWhere = string.Format(@"{0} and PromoterID='{1}' ", strWhere, SqlString(userid));
                }

                if (!string.IsNullOrEmpty(btypeId))
                {
                    sqlTmp = string.Format(@"{0} and BTypeId='{1}' ", sqlTmp, SqlString(btypeId));
                    strWhere = string.Format(@"{0} and BTypeId='{1}' ", strWhere, SqlString(btypeId));
                }
                #endregion
                // The first report runs when the first token is empty, or when the whole Fvalue
                // text contains the literal anywhere, not only in the first token.
                if (string.IsNullOrEmpty(UseReports) || Table.Rows[0]["Fvalue"].ToString().Contains("三代"))
                {
                    // {0} is pagesize, {1} is page and {2} is sqlTmp. The first UNION part takes
                    // rows joined to batch details. The second takes rows with an empty BillId
                    // joined straight to TrueBill and Plu, with PriceId '' and zero LastPrice and
                    // HouseBatchPrice. UNION removes duplicate rows, then ROW_NUMBER numbers the
                    // merged set with the newest BillDate first. Paging keeps rowNum from
                    // (page-1)*pagesize+1 to page*pagesize, so page 3 with pagesize 20 keeps rows
                    // 41 to 60. Pages are 1-based, and page 0 returns no rows.
                    sql = string.Format(@"Select * from (Select *,ROW_NUMBER() OVER(order by BillDate desc,BTypename desc,PromoterFullName desc,HeadBillId desc) as rowNum             
                            from (Select TempStaPirceRpt1.BillDate,TempStaPirceRpt1.PromoterID,TempStaPirceRpt1.Id as HeadBillId,ICBatch.Number,ICBatch.OccurDate, 
                            ICBatchDetail.Price CurrentPrice,PriceTrack.PriceId,TempStaPirceRpt1.TrueBillID as TrueBillID,ICBatch.BillId,ICBatch.BillID BillIdFx,
                            Plu.FFullname,Plu.FNumber,CASE WHEN ICUser.FActive=0 THEN ICUser.FName+'(停用)' ELSE ICUser.FName END PromoterFullName,BType.BtypeId,BType.FFullName as BTypename,convert(varchar(10), TrueBill.OccurDate, 120) 
                            as BarterTicket,Amount,PriceTrack.OldPrice as LastPrice,ModQty,cast(ROUND(TrueBill.TotalAmount,2) as numeric(38,2)) TotalAmount, 
                            ICBatch.Price as HouseBatchPrice, 
                            TrueBill.Number,TrueBill.BillID,SendCost,HouseId,InvoiceQty,SupplierInvoiceDate,InvoiceNumber,Plu.FFullName as PluName,
                            cast(ROUND(SendFt_Amount,2) as numeric(38,2)) SendFt_Amount,
                            isnull(SENDTRUEBILLID,'') SENDTRUEBILLID,
                            cast(ROUND(DiscountAmount,2) as numeric(38,2)) DiscountAmount,
                            isnull(MarketUseTaxAmount,0) MarketUseTaxAmount,
                            cast(ROUND(SendQty,2) as numeric(38,2)) SendQty,cast(ROUND(GiftQty,2) as numeric(38,2)) GiftQty, 
                            cast(ROUND(StockAmount,2) as numeric(38,2)) StockAmount,cast(ROUND(StockQty,2) as numeric(38,2)) StockQty
                            from TempStaPirceRpt1 Left Join ICBatch on TempStaPirceRpt1.Id=ICBatch.BillID and TempStaPirceRpt1.TrueBillID=ICBatch.TrueBillID
                            INNER Join ICBatchDetail on ICBatch.Id=ICBatchDetail.BatchID Left Join TrueBill On TempStaPirceRpt1.TrueBillID=TrueBill.Id 
                            Left Join Plu On ICBatchDetail.Pluid=Plu.Id Left Join ICSendDetailTrueBill BARBillBase on TrueBill.Id=BARBillBase.DetailID And BARBillBase.Qty>0
                            Left Join ICUser On ICUser.Id=TempStaPirceRpt1.PromoterId Left Join BType On BType.Id=TempStaPirceRpt1.BTypeID
                            Left Join PriceTrack On ICBatch.Id=PriceTrack.BatchID
                            where TempStaPirceRpt1.Selected=0 
                            {2}
                            UNION
                            Select TempStaPirceRpt1.BillDate,TempStaPirceRpt1.PromoterID,TempStaPirceRpt1.Id as HeadBillId,TrueBill.Number,TrueBill.OccurDate, 
                            Price CurrentPrice,'' PriceId,TempStaPirceRpt1.TrueBillID as TrueBillID, 
                            TempStaPirceRpt1.SendBillId as BillId,TempStaPirceRpt1.TrueBillID as BillIdFx,
                            Plu.FFullname,Plu.FNumber,CASE WHEN ICUser.FActive=0 THEN ICUser.FName+'(停用)' ELSE ICUser.FName END PromoterFullName,BType.BtypeId,isnull(BType.FFullName,'') as BTypename,convert(varchar(10), TrueBill.OccurDate, 120) 
                            as BarterTicket,Amount,0 as LastPrice,ModQty,cast(ROUND(TrueBill.TotalAmount,2) as numeric(38,2)) TotalAmount,0 HouseBatchPrice,
                            TrueBill.Number,TrueBill.BillId BillID, SendCost,HouseId,InvoiceQty,SupplierInvoiceDate,InvoiceNumber,Plu.FFullName as PluName,
                            cast(ROUND(SendFt_Amount,2) as numeric(38,2)) SendFt_Amount,
                            isnull(SENDTRUEBILLID,'') SENDTRUEBILLID,
                            cast(ROUND(DiscountAmount,2) as numeric(38,2)) DiscountAmount,
                            isnull(MarketUseTaxAmount,0) MarketUseTaxAmount,
                            cast(ROUND(SendQty,2) as numeric(38,2)) SendQty,cast(ROUND(GiftQty,2) as numeric(38,2)) GiftQty, 
                            cast(ROUND(StockAmount,2) as numeric(38,2)) StockAmount,cast(ROUND(StockQty,2) as numeric(38,2)) StockQty
                            from TempStaPirceRpt1 Inner Join TrueBill  on TempStaPirceRpt1.TrueBillID=TrueBill.Id and TempStaPirceRpt1.BillId=''
                            Inner Join Plu On TempStaPirceRpt1.PluId=Plu.Id  Left Join ICSendDetailTrueBill BARBillBase on TrueBill.Id=BARBillBase.DetailID And BARBillBase.Qty>0
                            left Join ICUser On ICUser.Id=TempStaPirceRpt1.PromoterId Left Join BType On BType.Id=TempStaPirceRpt1.BTypeID
                            Where TempStaPirceRpt1.Selected=0 {2}) as A 
                            ) as temp 
                            Where rowNum BETWEEN (({1}-1) * {0} + 1)  And {1} * {0} 
                            Order by BillDate desc,BTypename desc,PromoterFullName desc,HeadBillId desc,rowNum", pagesize, page, sqlTmp, strWhere);
                }
                else
                {
                    // Only the first station row whose FNumber contains "F-" is used. The first
                    // comma-separated token of its Fvalue becomes the prefix for the _PluType,
                    // _STATIONFORPRINT and _Station names in the query below.
                    sql = @"Select * From 三代_Station Where FNumber like '%F-%'";
                    DataTable dtSta = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
                    string strStation = string.Empty;
                    // If no station row matches, sql still holds the station query, so the final
                    // Query call reruns it and returns those station rows as the result.
                    if (dtSta.Rows.Count > 0)
                    {
                        strStation = dtSta.Rows[0]["Fvalue"].ToString().Split(',')[0];
                        // {0} is pagesize, {1} is page, {2} is the station prefix and {4} is
                        // strWhere. Both UNION parts also require that the product's XStation, or
                        // its print-station row, names that station's FNumber. Paging works the
                        // same way as in the other branch.
                        sql = string.Format(@"Select * from (Select *,ROW_NUMBER() OVER(order by BillDate desc,BTypename desc,PromoterFullName desc,HeadBillId desc) as rowNum             
                            from (Select TempStaPirceRpt1.BillDate,TempStaPirceRpt1.PromoterID,TempStaPirceRpt1.Id as HeadBillId,ICBatch.Number,ICBatch.OccurDate, 
                            ICBatchDetail.Price CurrentPrice,PriceTrack.PriceId,TempStaPirceRpt1.TrueBillID as TrueBillID,ICBatch.BillId,ICBatch.BillID BillIdFx,
                            Plu.FFullname,{2}.FNumber,CASE WHEN ICUser.FActive=0 THEN ICUser.FName+'(停用)' ELSE ICUser.FName END FFullName,BType.BtypeId,BType.FFullName as BTypename,convert(varchar(10), TrueBill.OccurDate, 120) 
                            as BarterTicket,Amount,PriceTrack.OldPrice as LastPrice,ModQty,cast(ROUND(TrueBill.TotalAmount,2) as numeric(38,2)) TotalAmount, 
                            ICBatch.Price as HouseBatchPrice, 
                            TrueBill.Number,TrueBill.BillID,SendCost,HouseId,InvoiceQty,SupplierInvoiceDate,InvoiceNumber,
                            Plu.FFullName as PluName,
                            cast(ROUND(SendFt_Amount,2) as numeric(38,2)) SendFt_Amount,
                            isnull(SENDTRUEBILLID,'') SENDTRUEBILLID,
                            cast(ROUND(DiscountAmount,2) as numeric(38,2)) DiscountAmount,
                            isnull(MarketUseTaxAmount,0) MarketUseTaxAmount,
                            cast(ROUND(SendQty,2) as numeric(38,2)) SendQty,cast(ROUND(GiftQty,2) as numeric(38,2)) GiftQty, 
                            cast(ROUND(StockAmount,2) as numeric(38,2)) StockAmount,cast(ROUND(StockQty,2) as numeric(38,2)) StockQty
                            from TempStaPirceRpt1 Left Join ICBatch on TempStaPirceRpt1.Id=ICBatch.BillID and TempStaPirceRpt1.TrueBillID=ICBatch.TrueBillID
                            INNER Join ICBatchDetail on ICBatch.Id=ICBatchDetail.BatchID Left Join TrueBill On TempStaPirceRpt1.TrueBillID=TrueBill.Id 
                            Left Join Plu On ICBatchDetail.Pluid=Plu.Id Left Join {2}_PluType ON Plu.PluTypeID={2}_PluType.Id
                            Left Join ICSendDetailTrueBill BARBillBase on TrueBill.Id=BARBillBase.DetailID And BARBillBase.Qty>0
                            LEFT JOIN {2}_STATIONFORPRINT C ON Plu.Id=C.PluId Left Join ICUser On ICUser.Id=TempStaPirceRpt1.PromoterId Left Join BType On BType.Id=TempStaPirceRpt1.BTypeID
                            Left Join PriceTrack On ICBatch.Id=PriceTrack.BatchID
                            where TempStaPirceRpt1.Selected=0 AND (Plu.XStation={2}_Station.FNumber OR C.StationNumber={2}_Station.FNumber) {4}
                            UNION
                            Select TempStaPirceRpt1.BillDate,TempStaPirceRpt1.PromoterID,TempStaPirceRpt1.Id as HeadBillId,TrueBill.Number,TrueBill.OccurDate, 
                            Price CurrentPrice,'' PriceId,TempStaPirceRpt1.TrueBillID as TrueBillID, 
                            TempStaPirceRpt1.SendBillId as BillId,TempStaPirceRpt1.TrueBillID as BillIdFx,
                            Plu.FFullname,{2}.FNumber,CASE WHEN ICUser.FActive=0 THEN ICUser.FName+'(停用)' ELSE ICUser.FName END FFullName,BType.BtypeId,isnull(BType.FFullName,'') as BTypename,convert(varchar(10), TrueBill.OccurDate, 120) 
                            as BarterTicket,Amount,0 as LastPrice,ModQty,cast(ROUND(TrueBill.TotalAmount,2) as numeric(38,2)) TotalAmount,0 HouseBatchPrice,
                            TrueBill.Number,TrueBill.BillId BillID, SendCost,HouseId,InvoiceQty,SupplierInvoiceDate,InvoiceNumber,Plu.FFullName as PluName,
                            cast(ROUND(SendFt_Amount,2) as numeric(38,2)) SendFt_Amount,
                            isnull(SENDTRUEBILLID,'') SENDTRUEBILLID,
                            cast(ROUND(DiscountAmount,2) as numeric(38,2)) DiscountAmount,
                            isnull(MarketUseTaxAmount,0) MarketUseTaxAmount,
                            cast(ROUND(SendQty,2) as numeric(38,2)) SendQty,cast(ROUND(GiftQty,2) as numeric(38,2)) GiftQty, 
                            cast(ROUND(StockAmount,2) as numeric(38,2)) StockAmount,cast(ROUND(StockQty,2) as numeric(38,2)) StockQty
                            from TempStaPirceRpt1 Inner Join TrueBill  on TempStaPirceRpt1.TrueBillID=TrueBill.Id and TempStaPirceRpt1.BillId=''
                            Inner Join Plu On TempStaPirceRpt1.PluId=Plu.Id Left Join {2}_PluType ON Plu.PluTypeID={2}_PluType.Id
                            LEFT JOIN {2}_STATIONFORPRINT C ON Plu.Id=C.PluId
                            Left Join ICSendDetailTrueBill BARBillBase on TrueBill.Id=BARBillBase.DetailID And BARBillBase.Qty>0 LEFT JOIN {2}_Station ON C.StationNumber={2}_Station.FNumber 
                            left Join ICUser On ICUser.Id=TempStaPirceRpt1.PromoterId Left Join BType On BType.Id=TempStaPirceRpt1.BTypeID
                            Where TempStaPirceRpt1.Selected=0 AND (Plu.XStation={2}_Station.FNumber OR C.StationNumber={2}_Station.FNumber) {4}) as A 
                            ) as temp 
                            Where rowNum BETWEEN (({1}-1) * {0} + 1)  And {1} * {0} 
                            Order by BillDate desc,BTypename desc,PromoterFullName desc,HeadBillId desc,IsLeastWeight asc,rowNum", pagesize, page, strStation, sqlTmp, strWhere);

                    }
                }
                // Runs whatever SQL the branches left in sql and replaces Table with its first
                // result table.
                Table = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            }
            #endregion

            //不分页查总记录数
            string sqlCount = string.Format(@"Select Id From TempStaPirceRpt1 Where Selected=0 {0}", strWhere);
            // The total counts TempStaPirceRpt1 rows with Selected=0 and the same filters, not the
            // joined report rows. Every matching Id is loaded only so the rows can be counted.
            DataTable dtCount = SQLDBManger.getDbHelper(DbName).Query(sqlCount).Tables[0];
            count = dtCount.Rows.Count;

            return Table;
        }
        /// <summary>
        /// 查询明细数据
        /// </summary>
        /// <param name="billid"></param>
        /// <returns></returns>
        public override DataTable GetSaleReportPriceDetail(string billid, string DbName)
        {
            // Same UseReports check as in GetSaleReportPriceList. With no config row, the empty
            // config result itself is returned.
            string strSql = @"Select Fvalue From ICSysConFig Where FsysKey='UseReports'";
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(strSql).Tables[0];
            string str = string.Empty;
            if (dt.Rows.Count > 0)
            {
                str = dt.Rows[0]["Fvalue"].ToString().Split(',')[0];
                if (string.IsNullOrEmpty(str) || dt.Rows[0]["Fvalue"].ToString().Contains("三代"))
                {
                    // Returns BillId for rows with Selected=1 and the given Id, plus an empty
                    // YunDanLong column. IsCheckReport tests the same filter.
                    strSql = string.Format(@"Select BillId,'' YunDanLong From TempStaPirceRpt1 Where Selected=1 And Id='{0}'", SqlString(billid));
                }
                else
                {
                    // Uses the first station row whose FNumber contains "F-". Without one, strSql
                    // keeps this station query and its rows are returned.
                    strSql = @"Select * From 三代_Station Where FNumber like '%F-%'";
                    DataTable dtSta = SQLDBManger.getDbHelper(DbName).Query(strSql).Tables[0];
                    string strStation = string.Empty;
                    if (dtSta.Rows.Count > 0)
                    {
                        // In this branch billid is matched against ICBatch.BillId rather than the
                        // table's Id. Rows are kept only when the product's XStation, or its
                        // print-station row, names the FNumber of the station table prefixed by
                        // this token.
                        strStation = dtSta.Rows[0]["Fvalue"].ToString().Split(',')[0];
                        //需要进行判断当前菜品是否在选择的站点之中。
                        strSql = string.Format(@"Select BillId From TempStaPirceRpt1 Inner Join ICBatch On TempStaPirceRpt1.Id=ICBatch.BillID 
                            Inner Join Plu On ICBatch.Pluid=Plu.Id Left Join 三代_STATIONFORPRINT C ON Plu.Id=C.PluId 
                            Left Join 三代_Station On C.StationNumber=三代_Station.FNumber Where Selected=1 
                            And (Plu.XStation={0}_station.fnumber or c.stationnumber={0}_station.fnumber ) And ICBatch.BillId='{1}'", strStation, SqlString(billid));

                    }
                }
                // Runs the chosen SQL and replaces dt with its first table.
                dt = SQLDBManger.getDbHelper(DbName).Query(strSql).Tables[0];
            }
            return dt;
        }

        /// <summary>
        /// 判断当前单据是否已经校验过 true校验过 false 没有校验过
        /// </summary>
        /// <param name="billid"></param>
        /// <returns></returns>
        public override bool IsCheckReport(string billid, string DbName)
        {
            string strSql = string.Format(@"Select BillId From TempStaPirceRpt1 Where Selected=1 And Id='{0}'", SqlString(billid));
            // Returns true when at least one row with Selected=1 has this Id. billid is escaped
            // before it is inserted.
            return SQLDBManger.getDbHelper(DbName).Query(strSql).Tables[0].Rows.Count > 0 ? true : false;
        }

        /// <summary>
        /// Groups eight public string fields, each null until assigned; the empty constructor sets
        /// none of them.
        /// </summary>
        private sealed class PriceSettings
        {
            public string DefaultStock;
            public string UsePriceTrack;
            public string IfNewDataUpdate;
            public string DefaultPriceWay;
            public string Defaultpriceset;
            public string UserPower;
            public string StockStandards;
            public string IsDefaultPrice;

            public PriceSettings()
            {
            }
        }
    }
}
