/*
 * Serves phone-client lookups against the ERP database that DbName selects: serial and batch lists
 * for bills, stock and serial tracking, a price lookup, bill creator and approval queries, a
 * product picture, and customer, member-card and inventory lists. Every method gets a helper from
 * SQLDBManger.getDbHelper(DbName). It then either runs a text query through sql_table or calls a
 * stored procedure through RunProcedure with SqlParameter arrays. Caller strings embedded in text
 * queries pass through QuoteSqlValue or QuoteSqlList. The methods here share no fields and need no
 * particular call order.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using DBUtility.DBManager;
using System.Xml.Serialization;
using zlib;

namespace DBUtility.PhoneInterface
{
    public partial class ERPA8Lorlania : BasePhoneInterface
    {
        /// <summary>
        /// <br>获取单据的序列号批次信息</br>
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="STypeID_"></param>
        /// <param name="BillNumberId"></param>
        /// <param name="BillType"></param>
        /// <param name="IsBusiness"></param>
        /// <returns></returns>
        public override DataTable GetSerialBill(string DbName, string STypeID_, string BillNumberId, string BillType, string IsBusiness, string PtypeId)
        {
            // Each branch passes dt to the query helper, and dt is the table this method returns;
            // a BillType that matches no case returns it as a new, empty table.
            DataTable dt = new DataTable();
            switch (BillType)
            {
                // Every branch calls a per-bill-type procedure with the same three arguments in
                // the same order: bill id, product id, then STypeID_.
                case "OM_SaleOrder":
                    string SaleOrdersql = "Execute OM_SaleOrderSNBatchList '" + QuoteSqlValue(BillNumberId) + "','" + QuoteSqlValue(PtypeId) + "','" + QuoteSqlValue(STypeID_) + "'";
                    DataTable dta = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(SaleOrdersql.ToString(), dt);
                    break;
                case "OM_SaleBill":
                    string SaleOrdersql_ = "Execute OM_SaleBillSNBatchList '" + QuoteSqlValue(BillNumberId) + "','" + QuoteSqlValue(PtypeId) + "','" + QuoteSqlValue(STypeID_) + "'";
                    DataTable dtb = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(SaleOrdersql_.ToString(), dt);
                    break;
                case "STK_MiscellaneousIssueRequest":
                    string OLMiscellaneousIssueRequest = "Execute STK_MiscellaneousIssueRequestSNBatchlist '" + QuoteSqlValue(BillNumberId) + "','" + QuoteSqlValue(PtypeId) + "','" + QuoteSqlValue(STypeID_) + "'";
                    DataTable dtc = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(OLMiscellaneousIssueRequest.ToString(), dt);
                    break;
                case "STK_MiscellaneousIssue":
                    string OLMiscellaneousIssue = "Execute STK_MiscellaneousIssueSNBatchlist '" + QuoteSqlValue(BillNumberId) + "','" + QuoteSqlValue(PtypeId) + "','" + QuoteSqlValue(STypeID_) + "'";
                    DataTable dtr = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(OLMiscellaneousIssue.ToString(), dt);
                    break;
                case "STK_MiscellaneousReceiptRequest":
                    string MiscellaneousReceiptRequest = "Execute STK_MiscellaneousReceiptRequestSNBatchlist '" + QuoteSqlValue(BillNumberId) + "','" + QuoteSqlValue(PtypeId) + "','" + QuoteSqlValue(STypeID_) + "'";
                    DataTable dtariss = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(MiscellaneousReceiptRequest.ToString(), dt);
                    break;
                case "STK_MiscellaneousReceipt":
                // PU_ArrivalRequest falls through to STK_MiscellaneousReceipt, so arrival requests
                // use the miscellaneous-receipt serial/batch procedure.
                case "PU_ArrivalRequest":
                    string MiscellaneousReceipt = "Execute STK_MiscellaneousReceiptSNBatchlist '" + QuoteSqlValue(BillNumberId) + "','" + QuoteSqlValue(PtypeId) + "','" + QuoteSqlValue(STypeID_) + "'";
                    DataTable dtNotify = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(MiscellaneousReceipt.ToString(), dt);
                    break;
                default:
                    break;
            }

            return dt;

        }


        /// <summary>
        /// <br>获取库存查询信息</br>
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="STypeID_"></param>
        /// <param name="KtypeId"></param>
        /// <param name="PtypeId"></param>
        /// <returns></returns>
        public override DataTable GetSerialStock(string DbName, string STypeID_, string KtypeId, string PtypeId)
        {
            DataTable dt = new DataTable();
            // DNAmount collects an SQL filter fragment that the procedure receives as its second
            // argument; AccNAmount stays empty in this method.
            string DNAmount = "";
            string AccNAmount = "";
            // An empty KtypeId or STypeID_ adds no condition, so with both empty the procedure
            // gets an empty filter string.
            if (KtypeId != "")
            {
                DNAmount += " and LS.FIBLLogicStoreInterID='" + QuoteSqlValue(KtypeId) + "'";
            }
            if (STypeID_ != "")
            {
                DNAmount += " and LS.FIBLPStorageCellInterID='" + QuoteSqlValue(STypeID_) + "'";
            }
            // The filter fragment is escaped a second time because the whole fragment travels
            // inside one quoted literal. Example: KtypeId K1 gives the fragment and
            // LS.FIBLLogicStoreInterID='K1', which is embedded as ...=''K1'' and so reaches the
            // procedure as the original fragment.
            string sql = " Execute NC_SP_QueryServerBatchInfo '" + QuoteSqlValue(PtypeId) + "','" + QuoteSqlValue(DNAmount + AccNAmount) + "'";
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(sql.ToString(), dt);
        }

        /// <summary>
        /// <br>获取序列号追踪在线</br>
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="STypeID_"></param>
        /// <param name="PTypeSerial"></param>
        /// <returns></returns>
        public override DataTable GetSerialTrackOnLine(string DbName, string STypeID_, string PTypeSerial)
        {
            DataTable dt = new DataTable();
            // hl is an optional filter fragment on the stock id and stays empty when STypeID_ is
            // empty.
            string hl = "";
            if (STypeID_ != "")
            {
                hl = " and n.FNCSISStockID='" + QuoteSqlValue(STypeID_) + "'";
            }

            // The second procedure argument is appended only when hl is non-empty, so with no
            // stock id the procedure is called with the serial number alone. The fragment is
            // escaped again for the same nesting reason as in GetSerialStock.
            string sql = "execute NC_SP_CS_ONLINESERIALQUERY '" + QuoteSqlValue(PTypeSerial) + "'" + (hl != "" ? ",'" + QuoteSqlValue(hl) + "'" : "");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(sql.ToString(), dt);
        }

        /// <summary>
        /// <br>获取价格追踪在线</br>
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="PTypeID"></param>
        /// <param name="BTypeID"></param>
        /// <returns></returns>
        public override DataTable GetPriceTrackOnLine(string DbName, string PTypeID, string BTypeID, string STYPEID)
        {
            StringBuilder sb = new StringBuilder();
            DataTable dt = new DataTable();
            string wheresql = "";
            // A comma in PTypeID means several inventory codes. Example: "A01, B02" becomes
            // t.Finvcode in ('A01','B02'), while "A01" alone becomes an equality test.
            if ((PTypeID.Trim().ToString()) != "")
            {
                try
                {
                    string[] array = PTypeID.Split(',');
                    if (array.Length == 1)
                    {
                        wheresql = " and t.Finvcode ='" + QuoteSqlValue(PTypeID) + "'";
                    }
                    else
                    {
                        wheresql = " and t.Finvcode in (" + QuoteSqlList(array) + ")";
                    }
                }
                catch
                {
                    wheresql = " and t.Finvcode ='" + QuoteSqlValue(PTypeID) + "'";
                }
            }

            if ((BTypeID.Trim().ToString()) != "")
            {
                // BTypeID is treated as a single customer/vendor code, wrapped in a one-element IN
                // list; any commas inside it stay part of that one value.
                wheresql += " and t.FCusVencode in ('" + QuoteSqlValue(BTypeID) + "')";

            }
            PTypeID = PTypeID.Replace(",", "");
            PTypeID = "'" + PTypeID + "'";

            sb.Append(" select agg from (select ISNULL(FLPRICE,0) ");
            sb.Append(" as ");
            sb.Append(" agg ");
            // The price column is chosen per row. FLPRICE is used when Fisretail is '1', or when
            // it is '2' and Fisquoted is '1'. Otherwise Fpricemode 19 picks FLpriceintax and any
            // other mode picks FLpriceintaxoriginal. The outer ISNULL turns a missing price into
            // 0.
            sb.Append(" from (select FinvCode, case when (x.Fisretail = '1' or (x.Fisretail = '2' and  x.Fisquoted='1' )) then FLPRICE else (case when Fpricemode =19 then FLpriceintax else FLpriceintaxoriginal end) end FLPRICE ");
            // ROW_NUMBER per inventory code, ordered by price mode, then code, then start time,
            // all descending, and the decisionid = 1 filter keep one price row per code. This
            // favours the highest price mode and, within it, the latest start. Only verified,
            // non-invalid headers with sotype 0 rule rows count, and a rule row matches its own
            // customer or has no customer.
            sb.Append(" from (Select t.*,r.FLPRICE,r.Fsquareid, r.FLpriceintax, r.FLpriceintaxoriginal,decisionid= ROW_NUMBER() over(partition by t.Finvcode order by r.Fpricemode desc,r.Finvcode desc,r.Fstarttime desc)from FS_F2_Pricemode_P t left join FS_F2_Pricemode_R r on r.FPRICEID = t.FPRICEID left join v_customersl g on g.FCusCode = t.FCusVencode where isnull(t.FVerifyState, 0) = 1	and isnull(t.Finvalid, 0) = 0 and isnull(r.fsotype, 0) = 0 and (r.fcusvencode = t.fcusvencode or isnull(r.fcusvencode, '') = '') " + wheresql);
            // A rule row applies when it has no date option, or when its date option is 0 and
            // today's date lies between its start and end dates inclusive. The header's type must
            // equal the customer's type or be empty.
            sb.Append(" and (nullif(r.fdateoption, '') is null or ((r.fdateoption = 0 and convert(date, r.fstarttime) <= convert(date,getdate()) and  convert(date, getdate()) <= convert(date, r.fendtime)))) and (t.fcusvencode = r.fcusvencode or nullif(r.fcusvencode, '') is null) and (t.ftype = g.FCusType or nullif(t.ftype, '') is null)");
            sb.Append(")x where decisionid = 1)a ");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(sb.ToString(), dt);
        }


        /// <summary>
        /// <br>获取单据的制单人</br>
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="STypeID_"></param>
        /// <param name="etypeid"></param>
        /// <returns></returns>
        public override DataTable GetBillDateorPerson(string DbName, string STypeID_, string billtypeid, string Etypeid, string Billid)
        {
            DataTable dt = new DataTable();
            // The procedure receives one of two bill types: OM_SendOrder and OM_MRP both map to
            // OM_SaleBill, and every other value, including null, maps to STK_Delivery.
            if (billtypeid == "OM_SendOrder" || billtypeid == "OM_MRP") 
            {
                billtypeid = "OM_SaleBill";
            }
            else
            {
                 billtypeid = "STK_Delivery";
            }

            // Action and UserNo are both fixed at E2O; STypeID_ is not passed to the procedure.
            SqlParameter[] parameters = {                    
                new SqlParameter("@fetchno",Etypeid),
                new SqlParameter("@billinterid", Billid),
                new SqlParameter("@billtype", billtypeid),
                new SqlParameter("@Action", "E2O"),
                new SqlParameter("@UserNo","E2O")
                                        };
            dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).RunProcedure("NC_TopNcControl_Exec_Gettime", parameters, dt);
            return dt;
        }

        /// <summary>
        /// 获取没有被审核的单据
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="STypeID_"></param>
        /// <param name="editionname"></param>
        /// <returns></returns>
        public override DataTable IsNoApproved(string DbName, string STypeID_, string editionname, string OperatorId, string StartDate, string EndDate, string BillCode, string BillTypeID, string Comment, string AudState)
        {
            DataTable dt = new DataTable();
            DataTable dt_table = new DataTable();
            // The ifs run in sequence, but no mapped result equals a later test value, so at most
            // one mapping changes BillTypeID. Example: BILLTYPE_E becomes OM_MRP. BILLTYPE_D,
            // STK_MiscellaneousIssueRequest and any unlisted code go through unchanged.
            if (BillTypeID == "BILLTYPE_A")
            {
                BillTypeID = "BILLTYPE_B";
            }
            if (BillTypeID == "BILLTYPE_C")
            {
                BillTypeID = "OM_SendOrder";
            }
            if (BillTypeID == "BILLTYPE_D")
            {
                BillTypeID = "BILLTYPE_D";
            }
            if (BillTypeID == "STK_MiscellaneousIssueRequest")
            {
                BillTypeID = "STK_MiscellaneousIssueRequest";
            }
            if (BillTypeID == "BILLTYPE_E")
            {
                BillTypeID = "OM_MRP";
            }
            if (BillTypeID == "BILLTYPE_F")
            {
                BillTypeID = "STK_MiscellaneousReceipt";
            }
            if (BillTypeID == "BILLTYPE_G")
            {
                BillTypeID = "PU_ArrivalRequest";
            }
            // editionname is not sent; the remaining arguments map one-to-one to procedure
            // parameters, with the translated bill type in @billtypeid.
            SqlParameter[] parameters = {                    
                new SqlParameter("@fetchno",OperatorId),
                new SqlParameter("@startdate", StartDate),
                new SqlParameter("@enddate", EndDate),
                new SqlParameter("@code", BillCode),
                new SqlParameter("@billtypeid", BillTypeID),
                new SqlParameter("@stypeid", STypeID_),
                new SqlParameter("@comment", Comment),                
                new SqlParameter("@audstate", AudState)
                                        };
            // The result is whatever RunProcedure returns for dt_table.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).RunProcedure("UP_NotGetBillsCYAPI", parameters, dt_table);
        }


        /// <summary>
        /// <br>判断单据是否审核</br>
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="Code"></param>
        /// <returns></returns>
        public override bool GetIfAudit(string DbName, string ETypeID_)
        {
            string sql = "";
            // The query selects FNAudState but filters only on bill id and an MRP state of null or
            // 0. The boolean comes from the helper's Exists check on that query, not from
            // comparing the audit state value.
            sql = "select FNAudState from dbo.om_sendorder where FBillID='" + QuoteSqlValue(ETypeID_) + "' and isnull(FMrpState,0)=0";
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Exists(sql.ToString());
        }

        /// <summary>
        /// <br>获取商品的图片</br>
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="ptypeid"></param>
        /// <returns></returns>
        public override string images(string DbName, string ptypeid)
        {
            string sql = "";
            // MAX returns a single row even when the product has no pictures, with detailid NULL
            // in that case; the DBNull check below covers it.
            sql = "select  max(XZ_PTYPE_PICTURE.detailid) detailid from   XZ_PTYPE_PICTURE where  XZ_PTYPE_PICTURE.ptypeid='" + QuoteSqlValue(ptypeid) + "'";
            DataTable kumbb = new DataTable();
            string oMemo = "";
            // A failing query is swallowed, so the method goes on to inspect kumbb and, if it has
            // no usable row, returns an empty string.
            try
            {
                DataTable kumbbb = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(sql, kumbb);
            }
            catch (Exception e)
            {
            }
            if (kumbb.Rows.Count > 0 && kumbb.Rows[0]["detailid"] != DBNull.Value)
            {
                // The detailid value is read as raw bytes and returned Base64-encoded; an empty
                // string means no picture was found.
                byte[] bytes = (byte[])(kumbb.Rows[0]["detailid"]);
                //String约定为base64编码串
                oMemo = Convert.ToBase64String(bytes);
                return oMemo;
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// <br> get客户档案</br>
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public override DataTable GetCYListDealers(string DbName, string strWhere)
        {
            string sql = "";
            // strWhere is not applied, so every customer from V_CusEarChar is returned. The left
            // join keeps customers that have no BCS_CUSTOMERCONTROL row, with SaleEmpCode as NULL.
            // Columns the client expects but the ERP lacks are filled with NULL or fixed values
            // such as Enabled = 1 and FIsDef = 0.
            sql = "select CC.FCusCode DealersNo,FCusName,FCusAbbName DealersName,CC.FPrcCode Pricelistcode,FCusType DealersClassNO,CC2.FPSCode SaleEmpCode,FLinkMan LinkMan,FTelephone Telephone,NULL CardCode,Convert(int,CC.FDefPrcPriority) PrcPriority,FFcsAllowBackNum,FDefWhCode DepotNo,NULL Points,NULL BPhone,Fbillerid BillCode,FCreateTime BillTime,FAddress Address,NULL whcode,0 FIsDef, FCreateTime,NULL Usecode,1 Enabled,Fhonour Hpyeno from V_CusEarChar as CC left join BCS_CUSTOMERCONTROL as CC2 on CC.FCusCode=CC2.FCusCode ";
            DataTable dt = new DataTable();
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(sql.ToString(), dt);
        }

        /// <summary>
        /// <br>获取会员卡类型</br>
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public override DataTable GetBelratorVipCardTypeCYList(string DbName, string strWhere)
        {
            string sql = "";
            // Only card types that are in use (FUsed = 1) and not deleted (FDelete = '0') are
            // listed; strWhere is not applied. DepotNo and Usecode are NULL placeholders and
            // enable is always 1.
            sql = "select FMBCCardid code,FMBDesc name,AtModifyDate[time],NULL as  DepotNo,NULL as[Usecode],1 as enable,UMarkno as  MarkNo,FCreateOperator as BillCode,FCreateTime as BillTime from  dbo.MBC_MemberBasicCard where FUsed=1 and FDelete='0'";
            DataTable dt = new DataTable();
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(sql.ToString(), dt);
        }

        /// <summary>
        /// <br>获取会员信息</br>
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public override DataTable GetBelratorVipCardInfoCYList(string DbName, string strWhere)
        {
            string Sql = "";
            // This reads the same card table as the card-type list, reshaped as member levels.
            // FMBLevelMin fills Integeral1 and Integeral2, and FMBLevelMax fills Integeral3 and
            // Integeral4. Billtime is the database server's current time, not a stored value.
            Sql = "select FMBCCardid Typecode,FMBDesc MtypeName,FCardQty Integeral,FMBLevelMin Integeral1,FMBLevelMin Integeral2,FMBLevelMax Integeral3,FMBLevelMax Integeral4,FMBCCardid Cardcode,NULL as Billcode,getDate() as Billtime,AtModifyDate [Time],'' DepotNo,'' Usecode,'1' enabled,FCardExpDate Datetime from  dbo.MBC_MemberBasicCard where FUsed=1 and FDelete='0'";
            DataTable dt = new DataTable();
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(Sql.ToString(), dt);
        }

        /// <summary>
        /// <br>获取函数商品规格类型</br>
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public override DataTable GetGoodsstocksCYList(string DbName, string strWhere)
        {
            StringBuilder sb = new StringBuilder();
            // Every Inventory row is returned unfiltered. FInvCode is emitted twice, as PtypeId
            // and as FInvCode, so clients keyed on either name find it.
            sb.Append(" select FInvCode PtypeId, FInvCode FInvCode, FInvName FInvName, FCCode FCCode from [dbo].[Inventory]");
            DataTable dt = new DataTable();
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(sb.ToString(), dt);
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, for example
        /// O'Brien becomes O''Brien; null stays null. The result is only meaningful when the caller
        /// adds the surrounding quotes itself.
        /// </summary>
        private static string QuoteSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        private static string QuoteSqlList(string[] items)
        {
            // Each item is trimmed of whitespace, then of any leading or trailing single quotes,
            // then escaped and re-quoted. Example: [" A01", "'B02'"] becomes 'A01','B02', ready to
            // place inside an IN list.
            return string.Join(",", items.Select(i => "'" + QuoteSqlValue(i.Trim().Trim('\'')) + "'").ToArray());
        }
    }
}
