/*
 * Handles three requests from a phone-facing interface against a SQL database chosen per call by
 * name: auditing a bill, creating a product with its prices, units and images, and updating such a
 * product. GetReview runs the p_Audit_OK procedure and then, when GetIfAudit returns false, may
 * run a posting step based on balance counts. InsertPtype and UpdatePtype each deserialize a JSON
 * payload, write the product and price columns, add up to three units to sp_Unit and PtypeUnit,
 * then decode base64 images into files under the application's upload folder and store the file
 * bytes in BillTypeImage and ptype. The class declares no fields, and every database call fetches
 * its helper again from SQLDBManger.getDbHelper(DbName). Most secondary writes sit in empty catch
 * blocks, so their failures are swallowed and do not change what the method returns.
 */
namespace DBUtility.PhoneInterface
{
    using DBUtility.DBManager;
    using Model.JsonClass;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.Drawing;
    using System.IO;
    using System.Text;
    using System.Web;

    /// <summary>
    /// Overrides audit and product methods of ERPV3DravoZo97; other members such as EditionName,
    /// GetIfAudit and GenerateId are inherited and used as they stand.
    /// </summary>
    public class ERPV3DravoZo98 : ERPV3DravoZo97
    {
        public ERPV3DravoZo98()
        {
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a '...' SQL literal, e.g. O'Brien
        /// becomes O''Brien; null is returned as null, which string.Concat then treats as empty
        /// text. Values that are concatenated without quotes do not pass through here.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        //审核方法
        public override bool GetReview(string DbName, string STypeID_, string OperatorId, string nBillID, string AudStat, string AudExplain, string BillIndexType, string strReturnBillCode)
        {
            // The result is set only by the stored procedure's outcome; the follow-up block below
            // never changes it.
            bool audited = false;
            // The edition-specific bill type id is kept for the later posting check; when the
            // lookup returns blank text, the raw BillIndexType is used instead.
            string BillTypeID = Billtype.GetBillTypeid(BillIndexType, EditionName);
            if (BillTypeID.Trim() == "")
            {
                BillTypeID = BillIndexType;
            }
            // BillIndexType is reduced to one of two values for @strType: 56186, 54640 and 140705
            // all become "140705", and any other value, e.g. "12345", becomes "52318". BillTypeID
            // keeps the value looked up above.
            if (BillIndexType == "56186" || BillIndexType == "54640" || BillIndexType == "140705")
            {
                BillIndexType = "140705";
            }
            else
            {
                BillIndexType = "52318";
            }
            // Every value is passed as a string parameter; the names must match those declared by
            // p_Audit_OK.
            IDataParameter[] parms = new IDataParameter[] { new SqlParameter("@nOperatorId", OperatorId), new SqlParameter("@nBillID", nBillID), new SqlParameter("@AudStat", AudStat), new SqlParameter("@AudExplain", AudExplain), new SqlParameter("@strType", BillIndexType), new SqlParameter("@strReturnBillCode", strReturnBillCode) };
            // IsRunProcedure's boolean becomes the method's return value.
            if (SQLDBManger.getDbHelper(DbName).IsRunProcedure("p_Audit_OK", parms))
            {
                audited = true;
            }
            else
            {
                audited = false;
            }
            // The follow-up runs whether or not the audit procedure succeeded, and any exception
            // in it is swallowed, so the caller sees only the audit outcome.
            try
            {
                bool ifAudit = true;
                // GetIfAudit decides the path: when it returns true nothing more happens; only a
                // false result leads to the balance checks below.
                ifAudit = this.GetIfAudit(DbName, OperatorId);
                if (ifAudit)
                {
                }
                else
                {
                    // Counts active (DataStatus=1) JJ_BillBalance rows for this bill; the next
                    // step is reached only when there is at least one.
                    string sql = string.Concat("select count(*) from JJ_BillBalance where BillID='", SqlText(nBillID), "' and DataStatus=1");
                    DataTable dt = new DataTable();
                    dt = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
                    if (int.Parse(dt.Rows[0][0].ToString()) > 0)
                    {
                        // Counts ZJ_OrderBalance rows of this bill whose source type is 21504 and
                        // whose source bill is a ZJ_GetGoods bill with iQudStatus 6 and a
                        // GetGoodsCode that appears in the bill's Contents. Posting continues only
                        // when this count is zero.
                        string[] orderBalanceParts = new string[] { "select count(*) from ZJ_OrderBalance where BillID = '", SqlText(nBillID), "' and sourcebilltype=21504 and sourcebillid in(select BillId from ZJ_GetGoods where iQudStatus =6 and iQudStatus>0 and GetGoodsCode in(select distinct Contents from ZJ_OrderBalance where BillID='", SqlText(nBillID), "'))" };
                        sql = string.Concat(orderBalanceParts);
                        dt = new DataTable();
                        dt = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
                        if (int.Parse(dt.Rows[0][0].ToString()) <= 0)
                        {
                            // Only bill types 14182 and 2172 (after the edition lookup) reach
                            // sql_table_billposting with "30936" and the bill id. The returned
                            // table is not read here.
                            if ((BillTypeID == "14182") || (BillTypeID == "2172"))
                            {
                                DataTable Source = new DataTable();
                                DataTable dataTable = SQLDBManger.getDbHelper(DbName).sql_table_billposting("30936", nBillID, Source);
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            // True only when p_Audit_OK reported success.
            return audited;
        }

        /// <summary>
        /// Creates a product through sp_Author, reads its id back from userinf, and only when
        /// exactly one row matches goes on to write prices, units and images for that id. Returns
        /// the id as text, or "" when the lookup does not find exactly one row.
        /// </summary>
        public override string InsertPtype(string DbName, string BelratorValue)
        {
            // Stays "" unless the userinf lookup finds exactly one row.
            string str = "";
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            DataTable dt = new DataTable();
            // InsertPtype has no outer try, so malformed JSON makes DeserializeObject throw to the
            // caller before anything is written.
            InsertP p = (InsertP) JsonConvert.DeserializeObject(BelratorValue, typeof(InsertP));
            // Keys and the InsertP fields they receive differ in name (OperatorName takes
            // UserCode, OperatorCode takes FullName, FullName takes NamePy), so edit entries by
            // key. Many keys get fixed values such as "7669", "2997" or "".
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic["DefineCode"] = "";
            dic["DefineName"] = "";
            dic["DefineBox"] = "";
            dic["DefinePrint"] = "";
            dic["DefaultWare"] = "0";
            dic["LinkID"] = p.Parid;
            dic["OperatorName"] = p.UserCode;
            dic["OperatorCode"] = p.FullName;
            dic["FullName"] = p.NamePy;
            dic["FullerName"] = p.FullName;
            dic["StandardID"] = p.Standard;
            dic["TypeID"] = p.Type;
            dic["AreaID"] = p.Area;
            dic["CompPriceID"] = "7669";
            dic["MaunualId"] = "7669";
            dic["MarketPriceID"] = "7669";
            dic["MarketSalePriceID"] = "7669";
            dic["Reserved4"] = "7669";
            dic["Comment"] = p.Comment;
            dic["IsTemporary"] = "7669";
            dic["Reserved2"] = "7669";
            dic["BarCode"] = p.Barcode;
            dic["HelpCode"] = "7669";
            dic["ProductPosID"] = "7669";
            dic["AssignID"] = "7669";
            dic["Reserved3"] = "";
            // Reserved5 to Reserved23 carry, in this order, the five buy prices, the top buy
            // price, ten sale prices, the retail price, and the top and low sale prices.
            dic["Reserved5"] = p.BuyPrice1;
            dic["Reserved6"] = p.BuyPrice2;
            dic["Reserved7"] = p.BuyPrice3;
            dic["Reserved8"] = p.BuyPrice4;
            dic["Reserved9"] = p.BuyPrice5;
            dic["Reserved10"] = p.TopBuyPrice;
            dic["Reserved11"] = p.SalePrice1;
            dic["Reserved12"] = p.SalePrice2;
            dic["Reserved13"] = p.SalePrice3;
            dic["Reserved14"] = p.SalePrice4;
            dic["Reserved15"] = p.SalePrice5;
            dic["Reserved16"] = p.SalePrice6;
            dic["Reserved17"] = p.SalePrice7;
            dic["Reserved18"] = p.SalePrice8;
            dic["Reserved19"] = p.SalePrice9;
            dic["Reserved20"] = p.SalePrice10;
            dic["Reserved21"] = p.RetailPrice;
            dic["Reserved22"] = p.TopSalePrice;
            dic["Reserved23"] = p.LowSalePrice;
            dic["Reserved24"] = "";
            dic["Reserved25"] = "";
            dic["Reserved26"] = "";
            dic["Reserved27"] = "";
            dic["Reserved28"] = "";
            dic["Reserved29"] = "";
            dic["Reserved30"] = "7669";
            dic["Reserved31"] = "";
            dic["Reserved32"] = "7669";
            dic["Reserved33"] = p.BTypeID;
            dic["Reserved34"] = "";
            dic["Reserved35"] = "7669";
            dic["Reserved36"] = "7669";
            dic["Reserved37"] = p.Type;
            dic["Reserved38"] = "2997";
            dic["Reserved39"] = "2997";
            dic["Reserved40"] = "2997";
            dic["Reserved41"] = "2997";
            dic["MulProject"] = "";
            dic["Reserved43"] = "2997";
            dic["Reserved44"] = "2997";
            dic["Reserved45"] = "2997";
            dic["OtherAttribute69"] = "2997";
            dic["PtypeState"] = "140705";
            dic["OtherAttribute71"] = "2997";
            dic["OtherAttribute72"] = "2997";
            dic["OtherAttribute73"] = "2997";
            dic["OtherAttribute94"] = "2997";
            dic["OtherAttribute95"] = "2997";
            dic["OtherAttribute96"] = "2997";
            dic["OtherAttribute97"] = "2997";
            dic["OtherAttribute98"] = "2997";
            dic["Custom"] = "2997";
            dic["OtherAttribute105"] = "2997";
            dic["OtherAttribute61260"] = "2997";
            // sp_Author runs before every lookup and update below; the copied result table is not
            // read afterwards.
            dt = SQLDBManger.getDbHelper(DbName).sql_table_cm("sp_Author", dt, dic).Copy();
            // The id is read back by matching userCode to p.UserCode and userName to p.FullName,
            // both quote-escaped.
            string cmdText = "select PtypeID from userinf where userCode='" + SqlText(p.UserCode) + "' and userName='" + SqlText(p.FullName) + "'";
            DataTable table = new DataTable();
            table = SQLDBManger.getDbHelper(DbName).Query(cmdText).Tables[0];
            // Zero or several matching rows skip every price, unit and image write and leave the
            // return value empty.
            if (table.Rows.Count == 1)
            {
                str = table.Rows[0][0].ToString();
                // "2997" is kept as the iTax value when Unit1 has no sp_Unit row; Unit1 is used
                // here as a numeric UnitID.
                string unitName = "2997";
                string unitNameSql = "select UnitName from sp_Unit where UnitID=" + p.Unit1;
                DataTable unitNameTable = SQLDBManger.getDbHelper(DbName).Query(unitNameSql).Tables[0];
                if (unitNameTable.Rows.Count > 0)
                {
                    unitName = unitNameTable.Rows[0]["UnitName"].ToString();
                }
                try
                {
                    // Here the columns take a different order from the dictionary above:
                    // Reserved10 to Reserved16 take SalePrice1 to SalePrice7, Reserved17
                    // RetailPrice, Reserved18 TopSalePrice, Reserved19 TopBuyPrice, Reserved20
                    // LowSalePrice and Reserved21 to Reserved23 SalePrice8 to SalePrice10, so this
                    // update overwrites those columns. Prices are unquoted, so each must be a
                    // numeric literal; if the statement fails, the empty catch leaves the values
                    // sp_Author wrote.
                    string[] priceSqlParts = new string[] { "Update p2 set p2.iTax='", unitName, "',p2.Final=", str, ",p2.Reserved5=", p.BuyPrice1, ",p2.Reserved6=", p.BuyPrice2, ",p2.Reserved7=", p.BuyPrice3, ",p2.Reserved8=", p.BuyPrice4, ",p2.Reserved9=", p.BuyPrice5, ",p2.Reserved10=", p.SalePrice1, ",p2.Reserved11=", p.SalePrice2, ",p2.Reserved12=", p.SalePrice3, ",p2.Reserved13=", p.SalePrice4, ",p2.Reserved14=", p.SalePrice5, ",p2.Reserved15=", p.SalePrice6, ",p2.Reserved16=", p.SalePrice7, ",p2.Reserved17=", p.RetailPrice, ",p2.Reserved18=", p.TopSalePrice, ",p2.Reserved19=", p.TopBuyPrice, ",p2.Reserved20=", p.LowSalePrice, ",p2.Reserved21=", p.SalePrice8, ",p2.Reserved22=", p.SalePrice9, ",p2.Reserved23=", p.SalePrice10, " from ptype p2 where p2.PtypeID =", str };
                    string sql = string.Concat(priceSqlParts);
                    int priceRows = SQLDBManger.getDbHelper(DbName).ExecuteSql(sql);
                }
                catch
                {
                }
                // Collects the PtypeUnit inserts for Unit1 to Unit3; later units append their text
                // after the earlier ones, so all of them are sent together in one ExecuteSql call
                // below.
                string insertSql = "";
                // When Unit1 exists in sp_Unit, userinf's PtypeUnitName and SalePrice to
                // SalePrice3 all receive the unit name, and a PtypeUnit row with rate 1 is queued.
                if (p.Unit1 != "")
                {
                    string unitSql = "select UnitName from sp_Unit where UnitID=" + p.Unit1;
                    DataTable unitTable = SQLDBManger.getDbHelper(DbName).Query(unitSql).Tables[0];
                    if (unitTable.Rows.Count > 0)
                    {
                        string[] userinfSqlParts = new string[] { "update userinf set PtypeUnitName='", unitTable.Rows[0]["UnitName"].ToString(), "',SalePrice='", unitTable.Rows[0]["UnitName"].ToString(), "',SalePrice1='", unitTable.Rows[0]["UnitName"].ToString(), "',SalePrice2='", unitTable.Rows[0]["UnitName"].ToString(), "',SalePrice3='", unitTable.Rows[0]["UnitName"].ToString(), "' where userCode='", SqlText(p.UserCode), "' and userName='", SqlText(p.FullName), "'" };
                        string userinfSql = string.Concat(userinfSqlParts);
                        int userinfRows = SQLDBManger.getDbHelper(DbName).ExecuteSql(userinfSql);
                        string[] ptypeUnitParts = new string[] { "insert into PtypeUnit(PtypeID,UnitID,UnitName,UnitRate) values(", table.Rows[0][0].ToString(), ",", p.Unit1, ",'", unitTable.Rows[0]["UnitName"].ToString(), "',1)" };
                        insertSql = string.Concat(ptypeUnitParts);
                    }
                    else
                    {
                        // An unknown Unit1 is first added to sp_Unit with its id also used as its
                        // name, then read back; this branch also sets SalePrice4 on userinf, which
                        // the branch above does not.
                        string[] addUnitParts = new string[] { "insert into sp_Unit(UnitID,UnitName) values(", p.Unit1, ",'", p.Unit1, "')" };
                        string addUnitSql = string.Concat(addUnitParts);
                        int addUnitRows = SQLDBManger.getDbHelper(DbName).ExecuteSql(addUnitSql);
                        string addedUnitSql = "select UnitName from sp_Unit where UnitID=" + p.Unit1;
                        DataTable addedUnitTable = SQLDBManger.getDbHelper(DbName).Query(addedUnitSql).Tables[0];
                        if (addedUnitTable.Rows.Count > 0)
                        {
                            string[] ptypeUnitParts = new string[] { "insert into PtypeUnit(PtypeID,UnitID,UnitName,UnitRate) values(", table.Rows[0][0].ToString(), ",", p.Unit1, ",'", addedUnitTable.Rows[0]["UnitName"].ToString(), "',1)" };
                            insertSql = string.Concat(ptypeUnitParts);
                            string[] userinfSqlParts = new string[] { "update userinf set PtypeUnitName='", addedUnitTable.Rows[0]["UnitName"].ToString(), "',SalePrice='", addedUnitTable.Rows[0]["UnitName"].ToString(), "',SalePrice1='", addedUnitTable.Rows[0]["UnitName"].ToString(), "',SalePrice2='", addedUnitTable.Rows[0]["UnitName"].ToString(), "',SalePrice3='", addedUnitTable.Rows[0]["UnitName"].ToString(), "',SalePrice4='", addedUnitTable.Rows[0]["UnitName"].ToString(), "' where userCode='", SqlText(p.UserCode), "' and userName='", SqlText(p.FullName), "'" };
                            string userinfSql = string.Concat(userinfSqlParts);
                            int userinfRows = SQLDBManger.getDbHelper(DbName).ExecuteSql(userinfSql);
                        }
                    }
                }
                // Unit2 is looked up by UnitID like Unit1, but it does not touch userinf; a blank
                // UnitRate2 is replaced by "2997" before it is written as the rate.
                if (p.Unit2 != "")
                {
                    if (p.UnitRate2 == "")
                    {
                        p.UnitRate2 = "2997";
                    }
                    string unitSql = "select UnitName from sp_Unit where UnitID=" + p.Unit2;
                    DataTable unitTable = SQLDBManger.getDbHelper(DbName).Query(unitSql).Tables[0];
                    if (unitTable.Rows.Count > 0)
                    {
                        // Appends to the earlier text, e.g. with Unit1 and Unit2 set the batch
                        // holds two insert statements back to back.
                        string[] ptypeUnitParts = new string[] { insertSql, "insert into PtypeUnit(PtypeID,UnitID,UnitName,UnitRate) values(", table.Rows[0][0].ToString(), ",", p.Unit2, ",'", unitTable.Rows[0]["UnitName"].ToString(), "',", p.UnitRate2, ")" };
                        insertSql = string.Concat(ptypeUnitParts);
                    }
                    else
                    {
                        string[] addUnitParts = new string[] { "insert into sp_Unit(UnitID,UnitName) values(", p.Unit2, ",'", p.Unit2, "')" };
                        string addUnitSql = string.Concat(addUnitParts);
                        int addUnitRows = SQLDBManger.getDbHelper(DbName).ExecuteSql(addUnitSql);
                        string addedUnitSql = "select UnitName from sp_Unit where UnitID=" + p.Unit2;
                        DataTable addedUnitTable = SQLDBManger.getDbHelper(DbName).Query(addedUnitSql).Tables[0];
                        if (addedUnitTable.Rows.Count > 0)
                        {
                            string[] ptypeUnitParts = new string[] { insertSql, "insert into PtypeUnit(PtypeID,UnitID,UnitName,UnitRate) values(", table.Rows[0][0].ToString(), ",", p.Unit2, ",'", addedUnitTable.Rows[0]["UnitName"].ToString(), "',", p.UnitRate2, ")" };
                            insertSql = string.Concat(ptypeUnitParts);
                        }
                    }
                }
                // Same steps as Unit2, using Unit3 and UnitRate3.
                if (p.Unit3 != "")
                {
                    if (p.UnitRate3 == "")
                    {
                        p.UnitRate3 = "2997";
                    }
                    string unitSql = "select UnitName from sp_Unit where UnitID=" + p.Unit3;
                    DataTable unitTable = SQLDBManger.getDbHelper(DbName).Query(unitSql).Tables[0];
                    if (unitTable.Rows.Count > 0)
                    {
                        string[] ptypeUnitParts = new string[] { insertSql, "insert into PtypeUnit(PtypeID,UnitID,UnitName,UnitRate) values(", table.Rows[0][0].ToString(), ",", p.Unit3, ",'", unitTable.Rows[0]["UnitName"].ToString(), "',", p.UnitRate3, ")" };
                        insertSql = string.Concat(ptypeUnitParts);
                    }
                    else
                    {
                        string[] addUnitParts = new string[] { "insert into sp_Unit(UnitID,UnitName) values(", p.Unit3, ",'", p.Unit3, "')" };
                        string addUnitSql = string.Concat(addUnitParts);
                        int addUnitRows = SQLDBManger.getDbHelper(DbName).ExecuteSql(addUnitSql);
                        string addedUnitSql = "select UnitName from sp_Unit where UnitID=" + p.Unit3;
                        DataTable addedUnitTable = SQLDBManger.getDbHelper(DbName).Query(addedUnitSql).Tables[0];
                        if (addedUnitTable.Rows.Count > 0)
                        {
                            string[] ptypeUnitParts = new string[] { insertSql, "insert into PtypeUnit(PtypeID,UnitID,UnitName,UnitRate) values(", table.Rows[0][0].ToString(), ",", p.Unit3, ",'", addedUnitTable.Rows[0]["UnitName"].ToString(), "',", p.UnitRate3, ")" };
                            insertSql = string.Concat(ptypeUnitParts);
                        }
                    }
                }
                // Sends every queued PtypeUnit insert in a single call.
                int ptypeUnitRows = SQLDBManger.getDbHelper(DbName).ExecuteSql(insertSql);
                DataTable imageTable = new DataTable();
                try
                {
                    // ToDataTable turns p.ImageList into rows read below by their ImageContext and
                    // OtherAttribute61358 columns. Any exception in this block ends it, so later
                    // images are not processed and the id is still returned.
                    imageTable = ERPV3DravoZo90.ToDataTable(p.ImageList);
                    int count = imageTable.Rows.Count;
                    for (int i = 0; i < imageTable.Rows.Count; i++)
                    {
                        // Rows whose ImageContext is blank are skipped, but the index i still
                        // advances, so file names keep their position numbers.
                        if (!string.IsNullOrEmpty(imageTable.Rows[i]["ImageContext"].ToString().Trim()))
                        {
                            // The base64 text is decoded, loaded as a Bitmap and saved again, so
                            // the bytes stored later are the saved file's bytes rather than the
                            // decoded payload.
                            byte[] buffer = Convert.FromBase64String(imageTable.Rows[i]["ImageContext"].ToString().Trim());
                            MemoryStream stream = new MemoryStream(buffer);
                            Bitmap image = (Bitmap) System.Drawing.Image.FromStream(stream);
                            string path = HttpRuntime.AppDomainAppPath + "upload/";
                            if (!Directory.Exists(path))
                            {
                                DirectoryInfo info = Directory.CreateDirectory(path);
                            }
                            // The file name is FullName + UserCode + the 1-based position +
                            // ".jpg", e.g. the second image of "Tea" with code "A01" gives
                            // TeaA012.jpg; Path.GetFileName drops any directory part from that
                            // text. filePath and the MapPath of filename have to name the same
                            // file, because the file is written through one and read back through
                            // the other.
                            string filePath = HttpRuntime.AppDomainAppPath + "upload/" + System.IO.Path.GetFileName(p.FullName + p.UserCode + (i + 1) + ".jpg");
                            string[] fileNameParts = new string[] { "upload/", System.IO.Path.GetFileName(p.FullName + p.UserCode + (i + 1) + ".jpg") };
                            string filename = string.Concat(fileNameParts);
                            image.Save(HttpContext.Current.Server.MapPath(filename));
                            image.Dispose();
                            // Reads the whole saved file into fileBytes, which becomes the @Image
                            // value for both writes below.
                            FileStream fileStream = new FileStream(filePath, FileMode.Open);
                            byte[] fileBytes = new byte[(int) fileStream.Length];
                            fileBytes = new BinaryReader(fileStream).ReadBytes(Convert.ToInt32(fileStream.Length));
                            fileStream.Close();
                            try
                            {
                                // A BillTypeImage row is matched on BillId equal to the product id
                                // and on the row's OtherAttribute61358; a match gets its Image
                                // replaced, otherwise a row is inserted with BillTypeId 0, the
                                // position i + 1 in OtherAttribute61358 and the current time as
                                // text in OtherAttribute63.
                                string cmdstr = "select * from [BillTypeImage] where BillId=" + str + " and OtherAttribute61358=" + imageTable.Rows[i]["OtherAttribute61358"].ToString();
                                DataTable billImageTable = SQLDBManger.getDbHelper(DbName).Query(cmdstr).Tables[0];
                                if (billImageTable.Rows.Count > 0)
                                {
                                    cmdstr = "update [BillTypeImage] set Image=@Image where BillId=" + str + " and OtherAttribute61358=" + imageTable.Rows[i]["OtherAttribute61358"].ToString();
                                }
                                else
                                {
                                    cmdstr = string.Format("insert into [BillTypeImage](BillTypeId,BillId,Image,OtherAttribute61358,OtherAttribute63) values(0,{0},@Image,{1},'{2}')", str, i + 1, DateTime.Now.ToString());
                                }
                                // Writre receives the SQL text and the bytes that fill @Image.
                                int billImageRows = SQLDBManger.getDbHelper(DbName).Writre(cmdstr, fileBytes);
                            }
                            catch
                            {
                            }
                            try
                            {
                                // A ptype image is matched by product id and by ImageFileName
                                // equal to the row's OtherAttribute61358; a new row gets a file
                                // name from GenerateId, the byte length as ImageSize, and an
                                // ImageName built from FullName plus a yyyyMMddHHmmss timestamp.
                                string ptypeSql = "select * from [ptype] where PtypeID='" + str + "' and ImageFileName='" + imageTable.Rows[i]["OtherAttribute61358"].ToString().Trim() + "'";
                                DataTable ptypeImageTable = SQLDBManger.getDbHelper(DbName).Query(ptypeSql).Tables[0];
                                if (ptypeImageTable.Rows.Count > 0)
                                {
                                    ptypeSql = "update [ptype] set PtypeImage=@Image where PtypeID='" + str + "' and ImageFileName='" + imageTable.Rows[i]["OtherAttribute61358"].ToString().Trim() + "'";
                                }
                                else
                                {
                                    ptypeSql = string.Format("insert into [ptype](PtypeID,ImageFileName,ImageSize,ImageName,PtypeImage) values('{0}','{1}',{2},'{3}',@Image)", str, this.GenerateId() + ".jpg", fileBytes.Length, SqlText(p.FullName) + DateTime.Now.ToString("yyyyMMddHHmmss").Replace('-', '0').Replace(':', '0').Replace(' ', '0') + ".jpg");
                                }
                                int ptypeImageRows = SQLDBManger.getDbHelper(DbName).Writre(ptypeSql, fileBytes);
                            }
                            catch
                            {
                            }
                        }
                    }
                }
                catch
                {
                }
            }
            // The product id from userinf, or "" when the lookup did not find exactly one row.
            return str;
        }

        /// <summary>
        /// Updates an existing product by PtypeID. The whole body is inside one try with an empty
        /// catch, and the method returns "" in every case, so the caller cannot tell success from
        /// failure; steps finished before an exception stay applied.
        /// </summary>
        public override string UpdatePtype(string DbName, string BelratorValue)
        {
            try
            {
                StringBuilder builder;
                // Malformed JSON is caught by the outer catch here and the method returns ""
                // without writing.
                UpdateP p = (UpdateP) JsonConvert.DeserializeObject(BelratorValue, typeof(UpdateP));
                builder = new StringBuilder();
                // The text fields are quote-escaped and written as quoted literals, matched on the
                // quoted PtypeID.
                string[] values = new string[] { "Update p2 set p2.[Comment]='", SqlText(p.Comment), "',p2.FullName='", SqlText(p.FullName), "',p2.NamePy='", SqlText(p.NamePy), "',p2.Barcode='", SqlText(p.Barcode), "',p2.UserCode='", SqlText(p.UserCode), "',p2.Standard='", SqlText(p.Standard), "',p2.Type='", SqlText(p.Type), "',p2.Area='", SqlText(p.Area), "' from ptype p2 where p2.PtypeID ='", SqlText(p.PtypeID), "'" };
                builder.Append(string.Concat(values));
                int ptypeRows = SQLDBManger.getDbHelper(DbName).ExecuteSql(builder.ToString());
                builder = new StringBuilder();
                // Each price is trimmed and written unquoted, so a null price throws and stops all
                // later steps while the text update above stays applied. The columns follow the
                // same order as the sp_Author dictionary in InsertPtype: Reserved11 to Reserved20
                // take SalePrice1 to SalePrice10, then RetailPrice, TopSalePrice and LowSalePrice.
                string[] priceSqlParts = new string[] { "Update p2 set p2.Reserved11=", p.SalePrice1.Trim(), ",p2.Reserved12=", p.SalePrice2.Trim(), ",p2.Reserved13=", p.SalePrice3.Trim(), ",p2.Reserved14=", p.SalePrice4.Trim(), ",p2.Reserved15=", p.SalePrice5.Trim(), ",p2.Reserved16=", p.SalePrice6.Trim(), ",p2.Reserved17=", p.SalePrice7.Trim(), ",p2.Reserved18=", p.SalePrice8.Trim(), ",p2.Reserved19=", p.SalePrice9.Trim(), ",p2.Reserved20=", p.SalePrice10.Trim(), ",p2.Reserved21=", p.RetailPrice.Trim(), ",p2.Reserved22=", p.TopSalePrice.Trim(), ",p2.Reserved23=", p.LowSalePrice.Trim(), " from ptype p2 where p2.PtypeID =", p.PtypeID };
                builder.Append(string.Concat(priceSqlParts));
                int priceRows = SQLDBManger.getDbHelper(DbName).ExecuteSql(builder.ToString());
                string s = "";
                // Unlike InsertPtype, Unit1 is used here as a unit name: iTax is set to that text
                // and sp_Unit is searched by UnitName.
                if (p.Unit1 != "")
                {
                    string[] taxSqlParts = new string[] { "Update ptype set iTax='", SqlText(p.Unit1), "' where ptypeid=", p.PtypeID, "" };
                    s = string.Concat(taxSqlParts);
                    int taxRows = SQLDBManger.getDbHelper(DbName).ExecuteSql(s.ToString());
                    string unitSql = "select * from sp_Unit where UnitName='" + SqlText(p.Unit1) + "'";
                    DataTable dt = SQLDBManger.getDbHelper(DbName).Query(unitSql).Tables[0];
                    if (dt.Rows.Count > 0)
                    {
                        // A PtypeUnit row is added only when this product has none with that unit
                        // name; the insert writes only PtypeID, the unit's UnitID and iUnitType 3.
                        string ptypeUnitSql = "select count(*) from PtypeUnit where PtypeID='" + SqlText(p.PtypeID) + "' and UnitName='" + SqlText(p.Unit1) + "'";
                        unitSql = ptypeUnitSql;
                        DataTable table = SQLDBManger.getDbHelper(DbName).Query(unitSql).Tables[0];
                        if (int.Parse(table.Rows[0][0].ToString()) <= 0)
                        {
                            string[] ptypeUnitParts = new string[] { "insert into PtypeUnit(PtypeID,UnitID,iUnitType) values(", p.PtypeID, ",'", dt.Rows[0]["UnitID"].ToString(), "',3)" };
                            s = string.Concat(ptypeUnitParts);
                            int ptypeUnitRows = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(s);
                        }
                    }
                    else
                    {
                        // An unknown Unit1 is added to sp_Unit with the same text as both id and
                        // name; UnitID is unquoted, so only numeric text gets through, and a
                        // failure goes to the outer catch and skips every later step.
                        string[] addUnitParts = new string[] { "insert into sp_Unit(UnitID,UnitName) values(", p.Unit1, ",'", SqlText(p.Unit1), "')" };
                        string addUnitSql = string.Concat(addUnitParts);
                        int addUnitRows = SQLDBManger.getDbHelper(DbName).ExecuteSql(addUnitSql);
                        string addedUnitSql = "select * from sp_Unit where UnitName='" + SqlText(p.Unit1) + "'";
                        DataTable addedUnitTable = SQLDBManger.getDbHelper(DbName).Query(addedUnitSql).Tables[0];
                        if (addedUnitTable.Rows.Count > 0)
                        {
                            string[] ptypeUnitParts = new string[] { "insert into PtypeUnit(PtypeID,UnitID,iUnitType) values(", p.PtypeID, ",'", addedUnitTable.Rows[0]["UnitID"].ToString(), "',3)" };
                            s = string.Concat(ptypeUnitParts);
                            int ptypeUnitRows = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(s);
                        }
                    }
                }
                // Unit2 is matched by name; a blank UnitRate2 becomes "2997", and a PtypeUnit row
                // with UnitID, UnitName and the rate is inserted only when the product has no row
                // of that name.
                if (p.Unit2 != "")
                {
                    if (p.UnitRate2 == "")
                    {
                        p.UnitRate2 = "2997";
                    }
                    string unitSql = "select * from sp_Unit where UnitName='" + SqlText(p.Unit2) + "'";
                    DataTable unitTable = SQLDBManger.getDbHelper(DbName).Query(unitSql).Tables[0];
                    if (unitTable.Rows.Count > 0)
                    {
                        string ptypeUnitSql = "select UnitName from PtypeUnit where PtypeID='" + SqlText(p.PtypeID) + "' and UnitName='" + SqlText(p.Unit2) + "'";
                        unitSql = ptypeUnitSql;
                        DataTable ptypeUnitTable = SQLDBManger.getDbHelper(DbName).Query(unitSql).Tables[0];
                        if (ptypeUnitTable.Rows.Count == 0)
                        {
                            string[] ptypeUnitParts = new string[] { "insert into PtypeUnit(PtypeID,UnitID,UnitName,UnitRate) values(", p.PtypeID, ",'", unitTable.Rows[0]["UnitID"].ToString(), "','", unitTable.Rows[0]["UnitName"].ToString(), "',", p.UnitRate2, ")" };
                            s = string.Concat(ptypeUnitParts);
                            int ptypeUnitRows = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(s);
                        }
                    }
                    else
                    {
                        // For an unknown Unit2 the sp_Unit row is created first and read back by
                        // name, and the PtypeUnit insert uses the read-back UnitID and UnitName.
                        string[] addUnitParts = new string[] { "insert into sp_Unit(UnitID,UnitName)values(", p.Unit2, ",'", SqlText(p.Unit2), "')" };
                        string insertSql = string.Concat(addUnitParts);
                        int addUnitRows = SQLDBManger.getDbHelper(DbName).ExecuteSql(insertSql);
                        string addedUnitSql = "select * from sp_Unit where UnitName='" + SqlText(p.Unit2) + "'";
                        DataTable addedUnitTable = SQLDBManger.getDbHelper(DbName).Query(addedUnitSql).Tables[0];
                        if (unitTable.Rows.Count == 0)
                        {
                            string[] ptypeUnitParts = new string[] { "insert into PtypeUnit(PtypeID,UnitID,UnitName,UnitRate) values(", p.PtypeID, ",'", addedUnitTable.Rows[0]["UnitID"].ToString(), "','", addedUnitTable.Rows[0]["UnitName"].ToString(), "',", p.UnitRate2, ")" };
                            s = string.Concat(ptypeUnitParts);
                            int ptypeUnitRows = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(s);
                        }
                    }
                }
                // Same steps as Unit2, using Unit3 and UnitRate3, except that the insert is made
                // only when the read-back finds the new sp_Unit row.
                if (p.Unit3 != "")
                {
                    if (p.UnitRate3 == "")
                    {
                        p.UnitRate3 = "2997";
                    }
                    string unitSql = "select * from sp_Unit where UnitName='" + SqlText(p.Unit3) + "'";
                    DataTable unitTable = SQLDBManger.getDbHelper(DbName).Query(unitSql).Tables[0];
                    if (unitTable.Rows.Count > 0)
                    {
                        string ptypeUnitSql = "select UnitName from PtypeUnit where PtypeID='" + SqlText(p.PtypeID) + "' and UnitName='" + SqlText(p.Unit3) + "'";
                        unitSql = ptypeUnitSql;
                        DataTable ptypeUnitTable = SQLDBManger.getDbHelper(DbName).Query(unitSql).Tables[0];
                        if (ptypeUnitTable.Rows.Count == 0)
                        {
                            string[] ptypeUnitParts = new string[] { "insert into PtypeUnit(PtypeID,UnitID,UnitName,UnitRate) values(", p.PtypeID, ",'", unitTable.Rows[0]["UnitID"].ToString(), "','", unitTable.Rows[0]["UnitName"].ToString(), "',", p.UnitRate3, ")" };
                            s = string.Concat(ptypeUnitParts);
                            int ptypeUnitRows = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(s);
                        }
                    }
                    else
                    {
                        string[] addUnitParts = new string[] { "insert into sp_Unit(UnitID,UnitName)values(", p.Unit3, ",'", SqlText(p.Unit3), "')" };
                        string addUnitSql = string.Concat(addUnitParts);
                        int addUnitRows = SQLDBManger.getDbHelper(DbName).ExecuteSql(addUnitSql);
                        string addedUnitSql = "select * from sp_Unit where UnitName='" + SqlText(p.Unit3) + "'";
                        DataTable addedUnitTable = SQLDBManger.getDbHelper(DbName).Query(addedUnitSql).Tables[0];
                        if (addedUnitTable.Rows.Count > 0)
                        {
                            string[] ptypeUnitParts = new string[] { "insert into PtypeUnit(PtypeID,UnitID,UnitName,UnitRate) values(", p.PtypeID, ",'", addedUnitTable.Rows[0]["UnitID"].ToString(), "','", addedUnitTable.Rows[0]["UnitName"].ToString(), "',", p.UnitRate3, ")" };
                            s = string.Concat(ptypeUnitParts);
                            int ptypeUnitRows = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(s);
                        }
                    }
                }
                // There is no inner try around decoding and saving here, so bad base64 or an
                // unreadable image leaves through the outer catch and stops the remaining images.
                DataTable imageTable = new DataTable();
                imageTable = ERPV3DravoZo90.ToDataTable(p.ImageList);
                int imageCount = imageTable.Rows.Count;
                for (int i = 0; i < imageTable.Rows.Count; i++)
                {
                    if (!string.IsNullOrEmpty(imageTable.Rows[i]["ImageContext"].ToString().Trim()))
                    {
                        byte[] imageBytes = Convert.FromBase64String(imageTable.Rows[i]["ImageContext"].ToString().Trim());
                        MemoryStream stream = new MemoryStream(imageBytes);
                        Bitmap image = (Bitmap) System.Drawing.Image.FromStream(stream);
                        string path = HttpRuntime.AppDomainAppPath + "upload/";
                        if (!Directory.Exists(path))
                        {
                            DirectoryInfo info = Directory.CreateDirectory(path);
                        }
                        // Files are named by FullName + UserCode + the row's OtherAttribute61358
                        // value instead of its position, so sending the same value again gives the
                        // same file name.
                        string[] filePathParts = new string[] { HttpRuntime.AppDomainAppPath, @"upload/", System.IO.Path.GetFileName(p.FullName + p.UserCode + imageTable.Rows[i]["OtherAttribute61358"].ToString() + ".jpg") };
                        string filePath = string.Concat(filePathParts);
                        string[] fileNameParts = new string[] { "upload/", System.IO.Path.GetFileName(p.FullName + p.UserCode + imageTable.Rows[i]["OtherAttribute61358"].ToString() + ".jpg") };
                        string filename = string.Concat(fileNameParts);
                        image.Save(HttpContext.Current.Server.MapPath(filename));
                        image.Dispose();
                        FileStream fileStream = new FileStream(filePath, FileMode.Open);
                        byte[] fileBytes = new byte[(int) fileStream.Length];
                        fileBytes = new BinaryReader(fileStream).ReadBytes(Convert.ToInt32(fileStream.Length));
                        fileStream.Close();
                        try
                        {
                            // BillTypeImage is matched on the product id and OtherAttribute61358,
                            // and an insert stores that same OtherAttribute61358 value, with
                            // BillTypeId 0 and the current time as text.
                            string billImageSql = "select * from [BillTypeImage] where BillId=" + p.PtypeID + " and OtherAttribute61358=" + imageTable.Rows[i]["OtherAttribute61358"].ToString();
                            string cmdstr = billImageSql;
                            DataTable billImageTable = SQLDBManger.getDbHelper(DbName).Query(cmdstr).Tables[0];
                            if (billImageTable.Rows.Count > 0)
                            {
                                cmdstr = "update [BillTypeImage] set Image=@Image where BillId=" + p.PtypeID + " and OtherAttribute61358=" + imageTable.Rows[i]["OtherAttribute61358"].ToString();
                            }
                            else
                            {
                                cmdstr = string.Format("insert into [BillTypeImage](BillTypeId,BillId,Image,OtherAttribute61358,OtherAttribute63) values(0,{0},@Image,{1},'{2}')", p.PtypeID, imageTable.Rows[i]["OtherAttribute61358"].ToString(), DateTime.Now.ToString());
                            }
                            int billImageRows = SQLDBManger.getDbHelper(DbName).Writre(cmdstr, fileBytes);
                        }
                        catch
                        {
                        }
                        try
                        {
                            // The ptype image is matched by PtypeID and by ImageFileName equal to
                            // the row's OtherAttribute61358; an insert writes only PtypeID, a
                            // yyyyMMddHHmmss timestamp as ImageFileName, and the image bytes.
                            string cmdText = "select PtypeImage from [ptype] where PtypeID='" + SqlText(p.PtypeID) + "' and ImageFileName='" + SqlText(imageTable.Rows[i]["OtherAttribute61358"].ToString().Trim()) + "'";
                            DataTable ptypeImageTable = SQLDBManger.getDbHelper(DbName).Query(cmdText).Tables[0];
                            if (ptypeImageTable.Rows.Count > 0)
                            {
                                cmdText = "update [ptype] set PtypeImage=@Image where PtypeID='" + SqlText(p.PtypeID) + "' and ImageFileName='" + SqlText(imageTable.Rows[i]["OtherAttribute61358"].ToString().Trim()) + "'";
                            }
                            else
                            {
                                cmdText = string.Format("insert into [ptype](PtypeID,ImageFileName,PtypeImage) values('{0}','{1}',@Image)", SqlText(p.PtypeID), DateTime.Now.ToString("yyyyMMddHHmmss"));
                            }
                            int ptypeImageRows = SQLDBManger.getDbHelper(DbName).Writre(cmdText, fileBytes);
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch
            {
            }
            // Always "", whether every step succeeded or an exception stopped the method early.
            return "";
        }
    }
}
