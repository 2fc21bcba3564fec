/*
 * Implements part of the SQL Server phone interface. It creates a customer (PubBType) row and its
 * follow-up records, reads stock, serial and price data, fetches bill details and unaudited bill
 * lists through stored procedures, returns a goods thumbnail as Base64, and loads the initial
 * lists of dealers, goods, VIP card types and VIP cards. Every method opens its database through
 * DBManager.SQLDBManger.getDbHelper(DbName), so DbName selects the target database on each call.
 * Queries built by concatenation pass text values through SqlText and ID values through SqlIds
 * first. AddBtype hands its follow-up writes to the interface chosen by editionname, and also
 * calls savedata and insertnewbtypeid.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using DBUtility.DBManager;
using Newtonsoft.Json;

namespace DBUtility.PhoneInterface
{
    /// <summary>
    /// 版本
    /// </summary>
    public partial class SqlPhoneInterface : BasePhoneInterface
    {
        /// <summary>
        /// 添加客户
        /// </summary>
        /// <param name="editionname"></param>
        /// <param name="Parid"></param>
        /// <param name="UserCode"></param>
        /// <param name="FullName"></param>
        /// <param name="TelAndAddress"></param>
        /// <param name="LinkMan1"></param>
        /// <param name="LinkMobile1"></param>
        /// <param name="LinkTel1"></param>
        /// <param name="LinkComment1"></param>
        /// <param name="pricetype"></param>
        /// <param name="ETypeID"></param>
        /// <param name="UpdateReason"></param>
        /// <param name="Image1"></param>
        /// <param name="Image2"></param>
        /// <param name="Image3"></param>
        /// <param name="loginid"></param>
        /// <param name="Longitude">经度</param>
        /// <param name="Latitude">维度</param>
        /// <param name="Distance">与上次拜访客户距离</param>
        /// <param name="LineID">路线ID</param>
        /// <param name="GatherBTypeID">选择客户ID</param>
        /// <returns></returns>
        public override string AddBtype(string DbName, string editionname, string Parid, 
            string UserCode, string FullName, string TelAndAddress, string LinkMan1, 
            string LinkMobile1, string LinkTel1, string LinkComment1, string pricetype, 
            string ETypeID, string UpdateReason, string Image1, string Image2, string Image3,
            string Longitude, string Latitude, string Distance, string LineID, string loginid, string GatherBTypeID)
        {
            // Column values for the new PubBType row, keyed by column name and handed to
            // sql_table_qf below.
            Dictionary<string, object> table = new Dictionary<string, object>();
            DataTable tablename = new DataTable();
            string codeid = "";
            // The new customer ID is one less than the smallest existing BTypeID, so new rows
            // count downward: with a minimum of -3 the new ID is -4. On an empty table MIN yields
            // NULL, the single row holds DBNull, and codeid becomes an empty string.
            string sql = "select MIN(BTypeID)-1 from PubBType";
            DataTable dates = DBManager.SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            if (dates.Rows.Count > 0)
            {
                codeid = dates.Rows[0][0].ToString();
            }
            table["BTypeID"] = codeid;
            table["ParID"] = Parid;
            table["ChildCount"] = UserCode;
            table["Layer"] = FullName;
            table["ChildNames"] = FullName;
            table["TypeCode"] = string.Empty;
            table["FullName"] = FullName;
            table["TypeHelp"] = string.Empty;
            table["LinkMan"] = LinkMan1;
            table["LinkTel"] = string.Empty;
            table["LinkFax"] = string.Empty;
            table["Address"] = string.Empty;
            table["IfContinue"] = 0;
            table["SortFlag"] = 0;
            table["Flag"] = 0;
            table["TypeComment"] = LinkComment1;
            table["CreatorID"] = FullName;
            // The timestamp is written as invariant text in yyyy-MM-dd HH:mm:ss form, so its
            // format does not depend on the server culture.
            table["EDateTime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            table["Deposit"] = string.Empty;
            table["CurDebt"] = string.Empty;
            table["Debt"] = string.Empty;
            table["LastBillDate"] = string.Empty;
            table["Available"] = "SALE";
            table["LinkMan2"] = "SALE";
            table["LinkTel2"] = LinkTel1;
            table["LinkFax2"] = "SALE";
            table["Address2"] = string.Empty;
            table["POST"] = string.Empty;
            table["POST2"] = FullName;
            table["Email"] = "SALE";
            table["Email2"] = string.Empty;
            table["PType"] = string.Empty;
            table["LinkMobile"] = "SALE";
            table["LevelAmounts"] = string.Empty;
            table["LevelDebts"] = string.Empty;
            table["CardID"] = string.Empty;
            table["TaxRate"] = string.Empty;
            table["InterID"] = 0;
            table["BankName"] = 0;
            table["Account"] = 0;
            DataTable UnitNames = new DataTable();
            string StoreName = "";
            // The returned table is copied, and only whether it has rows is used, to decide
            // whether the TypeName lookup runs. If it has none, StoreName stays empty and the
            // empty value is still passed into the try block below.
            UnitNames = DBManager.SQLDBManger.getDbHelper(DbName).sql_table_qf("PubBType", UnitNames, table).Copy();
            if (UnitNames.Rows.Count > 0)
            {
                // Looks up the TypeName matched by both UserCode and FullName. Both values go
                // through SqlText, so any embedded quotes are doubled.
                StoreName = DBManager.SQLDBManger.getDbHelper(DbName).sqltoname("select TypeName from TranUnitGroup where UserCode=" + "'" + SqlText(UserCode) + "'" + "and LastName=" + "'" + SqlText(FullName) + "'", 0);
            }
            try
            {
                // A lookup result of the literal text "null" skips all follow-up work, and that
                // text is returned to the caller.
                if (StoreName == "null")
                {
                }
                else
                {
                    // The follow-up records are written through the interface for editionname,
                    // which need not be this class.
                    BasePhoneInterface phone = PhoneInterfaceManger.getPhoneInterfaceVersion(editionname);
                    // When UpdateCustomerifexists finds StoreName, the customer is updated;
                    // otherwise it is inserted through UpdateCustomerinsertdatashenhe.
                    // TelAndAddress fills two consecutive arguments in both calls, and the boolean
                    // results are not acted on.
                    if (phone.UpdateCustomerifexists(DbName, StoreName))
                    {
                        if (phone.UpdateCustomerupdate(DbName, StoreName, loginid, TelAndAddress, TelAndAddress,
                            UpdateReason, LinkMan1, LinkMobile1, Image1, Image2, Image3,
                            Longitude, Latitude, Distance, LineID, FullName, LinkMobile1, pricetype))
                        {
                        }
                    }
                    else
                    {
                        if (phone.UpdateCustomerinsertdatashenhe(DbName, "", StoreName, loginid, TelAndAddress, TelAndAddress,
                            UpdateReason, LinkMan1, LinkMobile1, Image1, Image2, Image3,
                            Longitude, Latitude, Distance, LineID, loginid, FullName, LinkMobile1))
                        {
                        }
                    }

                    // Coordinates are saved only when a longitude is supplied; Latitude is not
                    // checked on its own.
                    if (Longitude.ToString() != "")
                    {
                        bool flag1 = savedata(DbName, StoreName, Longitude, Latitude);
                    }

                    // Links the customer to the route only when a LineID is given.
                    if (!string.IsNullOrEmpty(LineID))
                    {
                        bool path = insertnewbtypeid(DbName, StoreName, LineID, loginid);
                    }
                }
            }
            catch
            {
            }
            // Returns the looked-up TypeName, an empty string when no row came back, or "null".
            // Exceptions from the follow-up steps are swallowed and do not change this value.
            return StoreName;
        }
        /// <summary>
        /// 批发库存 月销
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="KTypeid"></param>
        /// <param name="PTypeid"></param>
        /// <returns></returns>
        public override DataTable GetStockGoodsNumber(string DbName, string KTypeid, string PTypeid)
        {
            DataTable tablename = new DataTable();
            string sqlwhere = "";
            StringBuilder sbSql = new StringBuilder();
            // Both filters call ToString and Trim, so PTypeid and KTypeid must not be null. A
            // value such as "5" adds "and gb.PtypeID =5". A non-numeric value becomes NULL through
            // SqlIds, and the comparison then matches no row.
            if (PTypeid.ToString().Trim() != "")
            {
                sqlwhere = sqlwhere + "and gb.PtypeID =" + SqlIds(PTypeid) + " ";
            }
            if (KTypeid.ToString().Trim() != "")
            {
                sqlwhere = sqlwhere + "and ge.KTypeID=" + SqlIds(KTypeid) + "";
            }

            sbSql.Append("SELECT (isnull(gb.UserCode, '') + '_' + isnull(gb.FullName, '')) AS FullName,gb.Prefix,");
            // Balance is counted only for goods whose IfUseBatch is not '0'. For example, entries
            // with balances 3 and 4 of a batch-tracked product give Number 7, while the same
            // entries of a non-batch product give 0.
            sbSql.Append("sum(case when gb.IfUseBatch = '0' then 0 else (ge.Balance");
            // PurPrice is reported as 0 rather than NULL when every summed purchase price is NULL.
            sbSql.Append(") end) as Number,(case when sum(gb.PurPrice) is null then 0 else sum(gb.PurPrice) end) as PurPrice,SUM(gb.LLPrice1) as LLPrice1, ");
            sbSql.Append("SUM(gb.Price3) as Price3 ");
            sbSql.Append("FROM dbo.GoodsEntries AS ge INNER JOIN dbo.PubGoods AS gb ON gb.PTypeID = ge.PTypeID AND(gb.IfStop = 0) ");
            // Stopped goods (IfStop other than 0) and entries with no positive balance are
            // excluded in the join itself. The optional filters follow, and the leading space
            // before group by separates them from that clause.
            sbSql.Append("AND ge.Balance > 0 " + sqlwhere);
            sbSql.Append(" group by gb.UserCode, gb.FullName, gb.Prefix");
            return DBManager.SQLDBManger.getDbHelper(DbName).Query(sbSql.ToString()).Tables[0];
        }
        /// <summary>
        /// 商品跟踪 序列号
        /// </summary>
        /// <param name="PTypeID"></param>
        /// <param name="Serial"></param>
        /// <returns></returns>
        public override DataTable GetSerial(string DbName, string STypeID_, string KtypeId, string Serial)
        {
            // Counts stock entries with a positive balance that carry exactly this serial in the
            // given warehouse. A result of 0 means the serial is not in stock there.
            string sql = "select count(ge.EntryID) as Balance from GoodsEntries ge inner join Goods g on ge.PTypeID = g.PTypeID where ge.Balance>0 and ge.Serial=" + "'" + SqlText(Serial) + "'" + "and ge.KTypeID=" + SqlIds(KtypeId) + "";
            DataTable tablename = new DataTable();
            return DBManager.SQLDBManger.getDbHelper(DbName).sql_table(sql.ToString(), tablename);
        }
        /// <summary>
        /// 价格跟踪 （弃用）
        /// </summary>
        public override DataTable GetPriceTrackOnLine(string DbName, string PTypeID, string BTypeID, string STYPEID)
        {
            StringBuilder BillDetail = new StringBuilder();
            DataTable tablename = new DataTable();
            string sqlwhere = "";

            string sql;
            // PTypeID and BTypeID must not be null, since Trim is called on them. One ID gives an
            // equality filter, while a comma list such as "3,7" gives "and ge.PTypeID in(3,7)".
            if (PTypeID.Trim().ToString() != "")
            {
                try
                {
                    string[] abc = PTypeID.Split(',');
                    if (abc.Length == 1)
                    {
                        sqlwhere = sqlwhere + "and ge.PTypeID =" + SqlIds(PTypeID) + " ";
                    }
                    else
                    {
                        sqlwhere = sqlwhere + "and ge.PTypeID in(" + SqlIds(PTypeID) + ")";
                    }
                }
                catch
                {
                    sqlwhere = sqlwhere + "and ge.PTypeID =" + SqlIds(PTypeID) + " ";
                }
            }
            // The customer filter uses the bt alias, which every subquery and the main query join
            // as PubBType.
            if (BTypeID.Trim().ToString() != "")
            {
                sqlwhere = sqlwhere + "and bt.BTypeID =" + SqlIds(BTypeID) + " ";
            }

            // Each Price subquery is used as a scalar value and takes only its first row.
            // The same sqlwhere is repeated inside every subquery.
            sql = "select bt.BTypeID,ge.ETypeID,(isnull(gb.UserCode,'')+'_'+isnull(gb.FullName, ''))as FullName,s.Name,sum(ge.Balance)as Number,gb.Prefix, " +
                   "(select top 1 CurTaxPrice from GoodsEntries ge inner join Goods g on ge.PTypeID =g.PTypeID inner join PubBType bt on ge.BTypeID = bt.BTypeID  inner join EmpStores es on es.KTypeID=ge.KTypeID " +
                   "where ge.Balance>0 " + sqlwhere + " ) as Price0 ,  " +
                  "(select top 1 CurPrice1 from GoodsEntries ge inner join Goods g on ge.PTypeID =g.PTypeID inner join PubBType bt on ge.BTypeID = bt.BTypeID  inner join EmpStores es on es.KTypeID=ge.KTypeID " +
                  "where ge.Balance>0 " + sqlwhere + " ) as Price1, " +
                  "(select top 1 CurPrice3 from GoodsEntries ge inner join Goods g on ge.PTypeID =g.PTypeID inner join PubBType bt on ge.BTypeID = bt.BTypeID  inner join EmpStores es on es.KTypeID=ge.KTypeID " +
                  "where ge.Balance>0 " + sqlwhere + ") as Price2, " +
                  "ge.CurTaxPrice as Price3 from GoodsEntries ge inner join Goods g on ge.PTypeID =g.PTypeID inner join PubGoods gb on gb.PTypeID = ge.PTypeID left join GoodsGift gt on gt.PTypeID = g.PTypeID inner join PubBType bt on ge.BTypeID = bt.BTypeID " +
                  "and (((convert(varchar(20),getdate(),23) between convert(varchar(20), gt.BeginDate, 23) and convert(varchar(20), gt.EndDate, 23)) and (gt.EndDate = 0)) or (gt.BeginDate = 0 and gt.EndDate = 0) or gt.EndDate = 0 or " +
                  "((convert(varchar(20), getdate(), 23) between convert(varchar(20), gt.BeginDate, 23) and convert(varchar(20), gt.EndDate, 23)) and (gt.BeginDate = 0)) or " +
                  "((convert(varchar(20), getdate(), 23) between convert(varchar(20), gt.BeginDate, 23) and convert(varchar(20), gt.EndDate, 23)) or (gt.BeginDate = 0 and gt.EndDate = 0))) " +
                  "inner join Sizes s on g.SizeGroupID = s.SizeGroupID and g.SizeID = s.SizeID inner join EmpStores es on es.KTypeID = ge.KTypeID where ge.Balance> 0 " + sqlwhere + " " +
                  "group by gt.Price, ge.CurPrice1, ge.CurPrice2, ge.CurTaxPrice, bt.BTypeID, ge.ETypeID, gb.UserCode, gb.FullName, s.Name, gb.Prefix,es.EmpID";

            // Rows are grouped by price columns as well as by customer, employee, product, size
            // and store employee. One product can therefore appear in several rows when its
            // entries carry different prices.
            return DBManager.SQLDBManger.getDbHelper(DbName).sql_table(sql.ToString(), tablename);
        }
        /// <summary>
        /// 单据详细信息  批零必须
        /// </summary>
        /// <param name="ETypeID_"></param>
        /// <param name="Billid"></param>
        /// <param name="BillType"></param>
        /// <returns></returns>
        public override DataTable GetBillDateorPerson(string DbName, string STypeID_, string billtypeid, string Etypeid, string Billid)
        {
            DataTable dt = new DataTable();
            // Only the two retail names are sent as "SALE". Every other bill type, including an
            // unknown one, is sent as "fafa".
            if (billtypeid == "盘点零售" || billtypeid == "采集零售")
            {
                billtypeid = "SALE";
            }
            else
            {
                billtypeid = "fafa";
            }
            // IfSFBill and BillCode are always sent as "0". The table returned by
            // PoPSaleGetAndCenterOfBill is what the caller receives.
            IDataParameter[] pars ={
              new SqlParameter("ETypeID", Etypeid),
                new SqlParameter("BillID", Billid),
                new SqlParameter("BillType", billtypeid),
                new SqlParameter("IfSFBill","0"),
                new SqlParameter("BillCode","0")
            };
            dt = DBManager.SQLDBManger.getDbHelper(DbName).RunProcedure("PoPSaleGetAndCenterOfBill", pars, dt);
            return dt;
        }
        /// <summary>
        /// 是否已审核  批零必须
        /// </summary>
        /// <param name="DbName">数据库名</param>
        /// <param name="ETypeID_">单据的员工ID</param>
        /// <param name="editionname"></param>
        /// <param name="OperatorId">操作员的员工ID</param>
        /// <param name="StartDate">开始日期</param>
        /// <param name="EndDate">结束日期</param>
        /// <param name="BillCode">单据编号</param>
        /// <param name="BillTypeID">单据类型</param>
        /// <param name="Comment">单据摘要</param>
        /// <param name="AudState">是否屏蔽其他员工的单据，条件，默认'1‘</param>
        /// <returns></returns>
        public override System.Data.DataTable IsNoApproved(string DbName, string STypeID_, string editionname, string OperatorId, string StartDate, string EndDate, string BillCode, string BillTypeID, string Comment, string AudState)
        {
            DataTable tablename = new DataTable();
            DataTable dt = new DataTable();
            // Display names are translated into the codes that PoPGetNotAuditBillList expects. The
            // checks run in sequence on the updated value, but none of the codes produced matches
            // a later name, so at most one mapping applies. Any other value is passed through
            // unchanged.
            if (BillTypeID == "盘点零售")
            {
                BillTypeID = "61";
            }
            if (BillTypeID == "采集零售")
            {
                BillTypeID = "SALE";
            }
            if (BillTypeID == "加工领料")
            {
                BillTypeID = "601";
            }
            if (BillTypeID == "采集批发")
            {
                BillTypeID = "62";
            }
            if (BillTypeID == "采集简易零售")
            {
                BillTypeID = "SX";
            }

            // Dates, bill code, comment and audit state are passed as given, with no parsing or
            // checking here.
            IDataParameter[] pa ={
              new SqlParameter("OperatorId", OperatorId),
                new SqlParameter("StartDate", StartDate),
                new SqlParameter("EndDate", EndDate),
                new SqlParameter("BillCode", BillCode),
                new SqlParameter("BillTypeID", BillTypeID),
                new SqlParameter("Comment", Comment),
                new SqlParameter("AudState", AudState)
            };
            return DBManager.SQLDBManger.getDbHelper(DbName).RunProcedure("PoPGetNotAuditBillList", pa, tablename);
        }

        /// <summary>
        /// Returns true for any database and employee, without running a query.
        /// </summary>
        public override bool GetIfAudit(string DbName, string ETypeID_)
        {
            return true;
        }
        /// <summary>
        /// 商品缩略图（Base64）
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="ptypeid"></param>
        /// <returns></returns>
        public override string images(string DbName, string ptypeid)
        {
            // A non-numeric ptypeid becomes NULL through SqlIds, which matches no row and leads to
            // the "null" result.
            string sql = "select Thumbnail from Goods where PTypeID=" + SqlIds(ptypeid) + "";
            DataTable dt = new DataTable();
            string base64str = "";
            // Query errors are swallowed; dt then stays empty and the method returns "null".
            try
            {
                DataTable abc = DBManager.SQLDBManger.getDbHelper(DbName).sql_table(sql, dt);
            }
            catch (Exception)
            {
            }
            // The check reads dt, the table passed to sql_table, and not the returned abc. A
            // missing row and a DBNull thumbnail both yield the literal string "null"; otherwise
            // the stored bytes are returned Base64-encoded.
            if (dt.Rows.Count > 0 && dt.Rows[0]["Thumbnail"] != DBNull.Value)
            {
                byte[] buffer = (byte[])dt.Rows[0]["Thumbnail"];
                base64str = Convert.ToBase64String(buffer);
                return base64str;
            }
            else
            {
                return "null";
            }
        }

        /// <summary>
        /// 初提往来单位
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public override System.Data.DataTable GetCYListDealers(string DbName, string strWhere)
        {
            DataTable tablename = new DataTable();
            string sql = "";
            // Returns every customer row with the highest BTypeID first, and reports a NULL
            // FieldNum1 as 0.
            sql = "select BTypeID,ParID,FullName,isnull(FieldNum1,0) as FieldNum1 from PubBType order by BTypeID desc";
            return DBManager.SQLDBManger.getDbHelper(DbName).sql_table(sql.ToString(), tablename);
        }
        /// <summary>
        /// 初提商品
        /// </summary>
        public override System.Data.DataTable GetGoodsstocksCYList(string DbName, string strWhere)
        {
            DataTable tablename = new DataTable();
            StringBuilder BillDetail = new StringBuilder();
            // FullName is built as UserCode_FullName, with NULL parts treated as empty: UserCode
            // A01 with a NULL name gives A01_. NULL RetailPrice2 and Price2 are reported as 0, and
            // the raw Thumbnail column is included.
            BillDetail.Append("select PTypeID,SizeGroupID,GTypeID,(isnull(UserCode, '') + '_' + isnull(FullName, '')) as FullName,IfUseBatch,Thumbnail,IsComboGoods,isnull(RetailPrice2,0) as RetailPrice2,isnull(Price2,0) as Price2 from Goods order by PTypeID desc ");
            return DBManager.SQLDBManger.getDbHelper(DbName).sql_table(BillDetail.ToString(), tablename);
        }
        /// <summary>
        /// 初提会员类型
        /// </summary>
        public override System.Data.DataTable GetBelratorVipCardTypeCYList(string DbName, string strWhere)
        {
            DataTable tablename = new DataTable();
            string sql = "";
            // Card types come back with the most recently modified first, named in the same
            // UserCode_FullName form.
            sql = "select CTypeID,(isnull(UserCode, '') + '_' + isnull(FullName, '')) as FullName from BelratorVipCardType order by Modified  desc";
            return DBManager.SQLDBManger.getDbHelper(DbName).sql_table(sql.ToString(), tablename);
        }
        /// <summary>
        /// 初提会员信息
        /// </summary>
        public override System.Data.DataTable GetBelratorVipCardInfoCYList(string DbName, string strWhere)
        {
            DataTable tablename = new DataTable();
            string sql = "";
            // The join on CustomerID = BTypeID keeps only cards with a matching customer. NULL
            // preferential and created values are reported as 0, and the newest modified cards
            // come first.
            sql = "select BelratorVipCardInfo.VipCardID,CTypeID,FullName,PriceType,isnull(PreferentialValue,0) as PreferentialValue,isnull(CardCreatedValue,0)as CardCreatedValue from BelratorVipCardInfo inner join PubBType on BelratorVipCardInfo.CustomerID = PubBType.BTypeID order by BelratorVipCardInfo.Modified desc";
            return DBManager.SQLDBManger.getDbHelper(DbName).sql_table(sql.ToString(), tablename);
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlText(string value)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal; for
            // example, O'Neil becomes O''Neil. A null input returns null, and concatenating null
            // in C# adds nothing, which leaves an empty literal ''.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 只保留逗号分隔的整数ID，其余替换为NULL
        /// </summary>
        private static string SqlIds(string value)
        {
            if (value == null)
            {
                return null;
            }
            string[] parts = value.Split(',');
            for (int index = 0; index < parts.Length; index++)
            {
                long number;
                string part = parts[index].Trim();
                // Each comma-separated part is trimmed and kept only if it parses as a 64-bit
                // integer under the invariant culture; anything else becomes the SQL keyword NULL.
                // For example, " 12, x,7" gives "12,NULL,7", and an empty string gives "NULL". A
                // leading sign is allowed, so "-4" is kept.
                parts[index] = long.TryParse(part, NumberStyles.Integer, CultureInfo.InvariantCulture, out number) ? part : "NULL";
            }
            return string.Join(",", parts);
        }
    }
}
