/*
 * Implements phone-interface data operations against a SQL Server database chosen per call by
 * DbName. It creates a product from JSON, then adds its unit rows and saves its images. It creates
 * a customer and hands it on to customer-update, location and route calls. It also queries latest
 * bill dates for price tracking, lists expense types and per-customer account totals, and runs a
 * stored procedure for unapproved bills. Each direct database call fetches its helper through
 * SQLDBManger.getDbHelper(DbName), so no connection state is kept between calls. Most request text
 * spliced into SQL strings first passes through SqlEscape.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using Model;
using Newtonsoft.Json.Linq;
using DBUtility.DBManager;
using System.Drawing;
using Newtonsoft.Json;
using System.Data.SQLite;
using JsonClass = Model.JsonClass;

namespace DBUtility.PhoneInterface
{
    /// <summary>
    /// Derives from ERPA8Top93 and overrides its members. The private SqlEscape helper at the end
    /// serves the methods here that build SQL by concatenating request values.
    /// </summary>
    public class ERPA8Top94 : ERPA8Top93
    {
        #region 出货助理购物车

        #region 货品开单(客户)
        /// <summary>
        /// 更新货品资料（客户）
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="BelratorValue"></param>
        /// <returns></returns>
        public override string InsertPtype(string DbName, string BelratorValue)
        {
            #region 插入货品资料
            //新增
            DataTable dtBtype = new DataTable();
            // The deserialized fields feed both the PType column dictionary and the later lookups
            // by UserCode and FullName. A payload that does not deserialize stops the method here,
            // before any row is written.
            JsonClass.InsertP PtypeJsv = (JsonClass.InsertP)JsonConvert.DeserializeObject(BelratorValue, typeof(JsonClass.InsertP)); //反序列化
            // Keys are PType column names handed to sql_table_erp, and values mix request fields
            // with fixed defaults. Dictionary.Add throws on a repeated key, so each column can
            // appear only once in this list.
            var InsertJson = new Dictionary<string, object>();
            InsertJson.Add("CreatePTypeBarcode", ""); //预设条码生成
            InsertJson.Add("UpdatePTypeBarcode", "");//预设条码修改
            InsertJson.Add("CreateBarcodeBeginNumber", "");//预设条码号生成
            InsertJson.Add("UpdateLockPType", "");//预设锁定
            InsertJson.Add("TypeID", "6150");//预设为物料类型
            InsertJson.Add("ParID", PtypeJsv.Parid);//父类
            InsertJson.Add("UserCode", PtypeJsv.UserCode);
            InsertJson.Add("FullName", PtypeJsv.FullName);
            InsertJson.Add("NamePy", PtypeJsv.NamePy);
            // Name reuses FullName, so the short name and the full name of a new product are
            // always the same.
            InsertJson.Add("Name", PtypeJsv.FullName);
            InsertJson.Add("Standard", PtypeJsv.Standard);
            InsertJson.Add("Type", PtypeJsv.Type);
            InsertJson.Add("Area", PtypeJsv.Area);
            InsertJson.Add("IsStop", "0");
            InsertJson.Add("IsSale", "1");
            InsertJson.Add("IsBuy", "1");
            InsertJson.Add("IsStock", "1");
            InsertJson.Add("IsRetail", "1");
            InsertJson.Add("Comment", PtypeJsv.Comment);
            InsertJson.Add("IsUseBarcode", "1");
            InsertJson.Add("IsBatch", "1");
            InsertJson.Add("Barcode", PtypeJsv.Barcode);
            InsertJson.Add("UnitRate1", "1");
            InsertJson.Add("UnitRate2", "1");
            InsertJson.Add("UnitRate3", "1");
            InsertJson.Add("Photo", "");
            InsertJson.Add("BuyPrice1", PtypeJsv.BuyPrice1);
            InsertJson.Add("BuyPrice2", PtypeJsv.BuyPrice2);
            InsertJson.Add("BuyPrice3", PtypeJsv.BuyPrice3);
            InsertJson.Add("BuyPrice4", PtypeJsv.BuyPrice4);
            InsertJson.Add("BuyPrice5", PtypeJsv.BuyPrice5);
            InsertJson.Add("OutPrice1", PtypeJsv.TopBuyPrice); //预设为最高进价
            InsertJson.Add("SalePrice1", PtypeJsv.SalePrice1);
            InsertJson.Add("SalePrice2", PtypeJsv.SalePrice2);
            InsertJson.Add("SalePrice3", PtypeJsv.SalePrice3);
            InsertJson.Add("SalePrice4", PtypeJsv.SalePrice4);
            InsertJson.Add("SalePrice5", PtypeJsv.SalePrice5);
            InsertJson.Add("SalePrice6", PtypeJsv.SalePrice6);
            InsertJson.Add("SalePrice7", PtypeJsv.SalePrice7);
            InsertJson.Add("SalePrice8", PtypeJsv.SalePrice8);
            InsertJson.Add("SalePrice9", PtypeJsv.SalePrice9);
            InsertJson.Add("SalePrice10", PtypeJsv.SalePrice10);
            InsertJson.Add("SalePrice11", PtypeJsv.RetailPrice); //11为零售价格
            InsertJson.Add("OutPrice6", PtypeJsv.TopSalePrice); //预设为最高售价
            InsertJson.Add("OutPrice7", PtypeJsv.LowSalePrice);
            InsertJson.Add("MinPrice", "");
            InsertJson.Add("MaxPrice", "");
            InsertJson.Add("IsOutPriceAlone", "");
            InsertJson.Add("SalePriceMustGreateOutPrice", "");
            InsertJson.Add("ForAutoBuyPriceBiasAllowancePercent", "");
            InsertJson.Add("SupplierName", "");
            InsertJson.Add("IsTracePrice", "1");
            InsertJson.Add("Memo", "");
            InsertJson.Add("IsShow", "1");
            // A null BTypeID is stored as an empty string. The other request fields are passed
            // exactly as deserialized, null values included.
            InsertJson.Add("BTypeID", PtypeJsv.BTypeID == null ? "" : PtypeJsv.BTypeID);
            InsertJson.Add("State", "");
            InsertJson.Add("BillID", "1");
            InsertJson.Add("ViewDocID", "1");
            // Model repeats the Type value from the request.
            InsertJson.Add("Model", PtypeJsv.Type);
            InsertJson.Add("Weight", "0");
            InsertJson.Add("Count", "0");
            InsertJson.Add("DisCount", "0");
            InsertJson.Add("Status", "0");
            InsertJson.Add("Mark", "");
            InsertJson.Add("QualityDate", "");
            InsertJson.Add("LockedPtypeID", "1");
            InsertJson.Add("LockBegin", "1");
            InsertJson.Add("LockEnd", "1");

            // strValue is what the method returns. It is also the BarCode and FileName key used
            // for the PTypeImage and PTypeImage_Res rows further down.
            string strValue = "";

            //插入【货品】表
            dtBtype = SQLDBManger.getDbHelper(DbName).sql_table_erp(@"PType", dtBtype, InsertJson).Copy();

            #endregion

            // Finds the new product's PTypeID by matching UserCode and FullName together. If
            // several rows share that pair, the first returned row supplies the ID. If none match,
            // no unit rows or images are saved and the method just returns.
            DataTable PTypeMaxID = SQLDBManger.getDbHelper(DbName).Query(@"select PTypeID from PType where UserCode ='" + SqlEscape(PtypeJsv.UserCode) + "' and FullName = '" + SqlEscape(PtypeJsv.FullName) + "'").Tables[0];
            if (PTypeMaxID.Rows.Count > 0)
            {
                // Collects the INSERT statements for up to three units so they run as one batch
                // after all three sections. Each later section appends to it. If no unit name is
                // given, it stays empty and is still passed to ExecuteSql.
                string strUnitSql = "";

                #region 增加单位明细 如果单位1不为空 则给单位明细增加记录
                // Handles the first unit, which always gets rate 1 and is also written into the
                // default-unit columns. The UPDATE runs at once, while the INSERT is only queued
                // in strUnitSql. The UPDATE therefore touches PTypeUnit rows already present for
                // this product, not the row queued here.
                if (!string.IsNullOrEmpty(PtypeJsv.Unit1))
                {
                    // Looks the unit up by name in ptypeunitbylist. When the name matches more
                    // than one row, the UnitListID of the first row is used.
                    string sqlSel1 = string.Format(@"SELECT * FROM [dbo].[ptypeunitbylist] WHERE UnitList = '{0}'", SqlEscape(PtypeJsv.Unit1));
                    DataTable dtUnitSel = SQLDBManger.getDbHelper(DbName).Query(sqlSel1).Tables[0];
                    if (dtUnitSel.Rows.Count > 0)
                    {
                        // Sets Mark, WKDefault, SaleDefault, IsOverSaleUnit and IsOverUnit to the
                        // same UnitListID. This applies to every PTypeUnit row of products
                        // matching the UserCode and FullName pair.
                        string strupdate1 = @"update PTypeUnit set Mark = " + dtUnitSel.Rows[0]["UnitListID"].ToString() +
                            ",WKDefault = " + dtUnitSel.Rows[0]["UnitListID"].ToString() +
                            ",SaleDefault = " + dtUnitSel.Rows[0]["UnitListID"].ToString() +
                            ",IsOverSaleUnit = " + dtUnitSel.Rows[0]["UnitListID"].ToString() +
                            ",IsOverUnit = " + dtUnitSel.Rows[0]["UnitListID"].ToString() +
                            " where PTypeID in (select PTypeID from PType where UserCode = '" + SqlEscape(PtypeJsv.UserCode) + "' and FullName = '" + SqlEscape(PtypeJsv.FullName) + "')";
                        int out1 = SQLDBManger.getDbHelper(DbName).ExecuteSql(strupdate1);
                        // Queues the link between the product and this unit with a conversion rate
                        // of 1.
                        strUnitSql = @"Insert Into PTypeUnit(PTypeID,Mark,UnitRate)values(" + PTypeMaxID.Rows[0][0].ToString() + "," + dtUnitSel.Rows[0]["UnitListID"].ToString() + ",1) ";
                    }
                    else
                    {
                        //添加一个
                        string sqlinsert1 = @"If not exists(SELECT * FROM [dbo].[ptypeunitbylist] WHERE UnitList = '" + SqlEscape(PtypeJsv.Unit1) + "')begin Insert Into ptypeunitbylist(UnitList)values('" + SqlEscape(PtypeJsv.Unit1) + "') end";
                        // The IF NOT EXISTS guard skips the insert if the name has appeared since
                        // the lookup above. The same SELECT is then run again to read the
                        // UnitListID of the new row.
                        int out1 = SQLDBManger.getDbHelper(DbName).ExecuteSql(sqlinsert1);
                        DataTable dtUnitNew = SQLDBManger.getDbHelper(DbName).Query(sqlSel1).Tables[0];
                        // If the second lookup still finds nothing, no PTypeUnit row is queued for
                        // this unit and the batch goes on without it.
                        if (dtUnitNew.Rows.Count > 0)
                        {
                            strUnitSql = @"Insert Into PTypeUnit(PTypeID,Mark,UnitRate)values(" + PTypeMaxID.Rows[0][0].ToString() + "," + dtUnitNew.Rows[0]["UnitListID"].ToString() + ",1) ";
                            // Unlike the branch for a unit that already exists, this branch also
                            // sets SortOrder to the UnitListID.
                            string strupdate1 = @"update PTypeUnit set Mark = " + dtUnitNew.Rows[0]["UnitListID"].ToString() +
                                ",WKDefault = " + dtUnitNew.Rows[0]["UnitListID"].ToString() +
                                ",SaleDefault = " + dtUnitNew.Rows[0]["UnitListID"].ToString() +
                                ",IsOverSaleUnit = " + dtUnitNew.Rows[0]["UnitListID"].ToString() +
                                ",IsOverUnit = " + dtUnitNew.Rows[0]["UnitListID"].ToString() +
                                ",SortOrder = " + dtUnitNew.Rows[0]["UnitListID"].ToString() +
                                " where PTypeID in (select PTypeID from PType where UserCode = '" + SqlEscape(PtypeJsv.UserCode) + "' and FullName = '" + SqlEscape(PtypeJsv.FullName) + "')";
                            int out2 = SQLDBManger.getDbHelper(DbName).ExecuteSql(strupdate1);
                        }
                    }
                }
                #endregion
                #region 增加单位明细 如果单位2不为空 则给单位明细增加记录
                // Handles the second unit with the same find-or-create steps as the first. It only
                // queues an insert carrying UnitRate2 and changes no default-unit columns.
                if (!string.IsNullOrEmpty(PtypeJsv.Unit2))
                {
                    // An empty rate becomes "1", so a unit given without a rate converts
                    // one-to-one. The rate is written into the SQL as a quoted string literal.
                    if (string.IsNullOrEmpty(PtypeJsv.UnitRate2))
                    {
                        PtypeJsv.UnitRate2 = "1";
                    }
                    string sqlSel1 = string.Format(@"SELECT * FROM [dbo].[ptypeunitbylist] WHERE UnitList = '{0}'", SqlEscape(PtypeJsv.Unit2));
                    DataTable dtUnitSel = SQLDBManger.getDbHelper(DbName).Query(sqlSel1).Tables[0];
                    if (dtUnitSel.Rows.Count > 0)
                    {
                        // For example, PTypeID 25, UnitListID 4 and rate "12" append "Insert Into
                        // PTypeUnit(PTypeID,Mark,UnitRate)values(25,4,'12') ". The trailing space
                        // keeps the batched statements apart.
                        strUnitSql = strUnitSql + @"Insert Into PTypeUnit(PTypeID,Mark,UnitRate)values(" + PTypeMaxID.Rows[0][0].ToString() + "," + dtUnitSel.Rows[0]["UnitListID"].ToString() + ",'" + SqlEscape(PtypeJsv.UnitRate2) + "') ";
                    }
                    else
                    {
                        //添加一个
                        string sqlinsert1 = @"If not exists(SELECT * FROM [dbo].[ptypeunitbylist] WHERE UnitList = '" + SqlEscape(PtypeJsv.Unit2) + "')begin Insert Into ptypeunitbylist(UnitList)values('" + SqlEscape(PtypeJsv.Unit2) + "') end";
                        int out1 = SQLDBManger.getDbHelper(DbName).ExecuteSql(sqlinsert1);
                        DataTable dtUnitNew = SQLDBManger.getDbHelper(DbName).Query(sqlSel1).Tables[0];
                        if (dtUnitNew.Rows.Count > 0)
                        {
                            strUnitSql = strUnitSql + @"Insert Into PTypeUnit(PTypeID,Mark,UnitRate)values(" + PTypeMaxID.Rows[0][0].ToString() + "," + dtUnitNew.Rows[0]["UnitListID"].ToString() + ",'" + SqlEscape(PtypeJsv.UnitRate2) + "') ";
                        }
                    }
                }
                #endregion
                #region 增加单位明细 如果单位3不为空 则给单位明细增加记录
                // Handles the third unit by the same rules as the second, using UnitRate3 and its
                // default of "1".
                if (!string.IsNullOrEmpty(PtypeJsv.Unit3))
                {
                    if (string.IsNullOrEmpty(PtypeJsv.UnitRate3))
                    {
                        PtypeJsv.UnitRate3 = "1";
                    }
                    string sqlSel1 = string.Format(@"SELECT * FROM [dbo].[ptypeunitbylist] WHERE UnitList = '{0}'", SqlEscape(PtypeJsv.Unit3));
                    DataTable dtUnitSel = SQLDBManger.getDbHelper(DbName).Query(sqlSel1).Tables[0];
                    if (dtUnitSel.Rows.Count > 0)
                    {
                        strUnitSql = strUnitSql + @"Insert Into PTypeUnit(PTypeID,Mark,UnitRate)values(" + PTypeMaxID.Rows[0][0].ToString() + "," + dtUnitSel.Rows[0]["UnitListID"].ToString() + ",'" + SqlEscape(PtypeJsv.UnitRate3) + "') ";
                    }
                    else
                    {
                        //添加一个
                        string sqlinsert1 = @"If not exists(SELECT * FROM [dbo].[ptypeunitbylist] WHERE UnitList = '" + SqlEscape(PtypeJsv.Unit3) + "')begin Insert Into ptypeunitbylist(UnitList)values('" + SqlEscape(PtypeJsv.Unit3) + "') end";
                        int out1 = SQLDBManger.getDbHelper(DbName).ExecuteSql(sqlinsert1);
                        DataTable dtUnitNew = SQLDBManger.getDbHelper(DbName).Query(sqlSel1).Tables[0];
                        if (dtUnitNew.Rows.Count > 0)
                        {
                            strUnitSql = strUnitSql + @"Insert Into PTypeUnit(PTypeID,Mark,UnitRate)values(" + PTypeMaxID.Rows[0][0].ToString() + "," + dtUnitNew.Rows[0]["UnitListID"].ToString() + ",'" + SqlEscape(PtypeJsv.UnitRate3) + "') ";
                        }
                    }
                }
                #endregion

                //写入单位明细
                int aa = SQLDBManger.getDbHelper(DbName).ExecuteSql(strUnitSql);

                DataTable clone = new DataTable();

                // Turns ImageList into a table whose rows are read by the columns Image, holding
                // base64 text, and SortID.
                clone = ERPA8Lorlania.ToDataTable(PtypeJsv.ImageList);

                // Builds a file-name prefix from FullName. It removes / \ * space : | and the
                // double quote, and turns < > ? into spaces. For example, "A/B <C>" becomes "AB C
                // ".
                string PmBarcode = PtypeJsv.FullName;
                PmBarcode = PmBarcode.Replace(@"/", "");
                PmBarcode = PmBarcode.Replace(@"\", "");
                PmBarcode = PmBarcode.Replace(@"*", "");
                PmBarcode = PmBarcode.Replace(@" ", "");
                PmBarcode = PmBarcode.Replace(@":", "");
                PmBarcode = PmBarcode.Replace(@"<", " ");
                PmBarcode = PmBarcode.Replace(@">", " ");
                PmBarcode = PmBarcode.Replace(@"?", " ");
                PmBarcode = PmBarcode.Replace(@"|", "");
                PmBarcode = PmBarcode.Replace(@"""", "");
                //保存图片
                for (int i = 0; i < clone.Rows.Count; i++)
                {
                    // Rows with blank Image text are skipped, but i still advances, so file
                    // numbers follow row positions rather than a count of saved images.
                    if (!string.IsNullOrEmpty(clone.Rows[i]["Image"].ToString().Trim()))
                    {
                        // FromBase64String throws on invalid text, and Image.FromStream throws on
                        // bytes that are not an image. Neither is caught, so a bad image ends the
                        // method after the product and unit rows are already written.
                        byte[] bytePic = Convert.FromBase64String(clone.Rows[i]["Image"].ToString().Trim());
                        MemoryStream stream = new MemoryStream(bytePic);
                        Bitmap map = (Bitmap)Image.FromStream(stream);
                        // The target folder sits under the application root and is created the
                        // first time it is missing.
                        string paths = HttpRuntime.AppDomainAppPath + @"Images\PTypeimg\";
                        if (!Directory.Exists(paths))
                        {
                            DirectoryInfo directorys = Directory.CreateDirectory(paths);
                        }
                        // For example, prefix "AB C ", UserCode "P01" and the second row give "AB
                        // C P012.jpg". The number is i + 1.
                        string fileName = PmBarcode + PtypeJsv.UserCode + (i + 1) + ".jpg";
                        // UserCode is not cleaned like the prefix. A name that still holds a
                        // slash, backslash or colon is skipped rather than saved, and the bitmap
                        // is disposed before moving on.
                        if (fileName.IndexOfAny(new char[] { '/', '\\', ':' }) >= 0 || Path.GetFileName(fileName) != fileName)
                        {
                            map.Dispose();
                            continue;
                        }
                        // path and paths1 name the same file, one as a physical path and one as a
                        // virtual path for MapPath. The image is saved through MapPath and read
                        // back through the physical path.
                        string path = HttpRuntime.AppDomainAppPath + @"Images\PTypeimg\" + fileName;
                        string paths1 = @"Images/PTypeimg/" + fileName;
                        map.Save(HttpContext.Current.Server.MapPath(paths1));
                        map.Dispose();
                        // Reading the saved file back means the stored bytes are the re-encoded
                        // image, not the posted base64 bytes. Closing the BinaryReader also closes
                        // fs.
                        FileStream fs = new FileStream(path, FileMode.Open);
                        byte[] bt = new byte[(int)fs.Length];
                        BinaryReader br = new BinaryReader(fs);
                        bt = br.ReadBytes(Convert.ToInt32(fs.Length));
                        br.Close();
                        // Each database write sits in its own try with an empty catch. A failed
                        // PTypeImage write does not stop the PTypeImage_Res write or the next
                        // image.
                        try
                        {
                            // Writes to PTypeImage by update-or-insert, looking rows up by BarCode
                            // and the row's SortID. The insert branch writes i + 1 as SortID, with
                            // the current time in the culture's default format.
                            string insertsql = @"select PTypeID from PTypeImage where BarCode = '" + strValue + "' and SortID = '" + SqlEscape(clone.Rows[i]["SortID"].ToString()) + "'";

                            DataTable dtpor = SQLDBManger.getDbHelper(DbName).Query(insertsql).Tables[0];
                            if (dtpor.Rows.Count > 0)
                            {
                                insertsql = @"update PTypeImage set Content = @content where BarCode = '" + strValue + "' and SortID = '" + SqlEscape(clone.Rows[i]["SortID"].ToString()) + "'";
                            }
                            else
                            {
                                insertsql = string.Format(@"INSERT INTO PTypeImage
        ( BarCode,SortID,CreateTime,Content ) Values ('{0}',{1},'{2}',@content)", strValue, i + 1, DateTime.Now.ToString());
                            }
                            // bt supplies the image bytes that the @content placeholder in the
                            // statement expects.
                            int out1 = SQLDBManger.getDbHelper(DbName).Writre(insertsql, bt);
                        }
                        catch { }

                        try
                        {
                            // Writes a second copy to PTypeImage_Res, looked up by FileName and
                            // SortID. The update branch then matches on FileName and the found
                            // row's Comment instead.
                            string sqlcommz1 = @"select * from PTypeImage_Res where FileName = N'" + strValue + @"' and SortID = '" + SqlEscape(clone.Rows[i]["SortID"].ToString().Trim()) + "'";

                            DataTable dtzl1 = SQLDBManger.getDbHelper(DbName).Query(sqlcommz1).Tables[0];

                            if (dtzl1.Rows.Count > 0)
                            {
                                sqlcommz1 = @"update PTypeImage_Res set Resource = @PIC where FileName = N'" + strValue + @"' and Comment = N'" + SqlEscape(dtzl1.Rows[0]["Comment"].ToString().Trim()) + @"'";
                            }
                            else
                            {
                                // A new row gets a file name from GenerateId plus ".jpg", and its
                                // byte length goes into ContentType. Comment is FullName plus the
                                // time with '-', ':' and ' ' turned into '0', so yyyy-MM-dd
                                // HH:mm:ss becomes yyyy0MM0dd0HH0mm0ss.
                                sqlcommz1 = string.Format("insert into PTypeImage_Res(FileName,Resource,ContentType,Comment,Content) VALUES(N'{0}',N'{1}',{2},N'{3}',@PIC)", strValue, GenerateId() + ".jpg", bt.Length, SqlEscape(PtypeJsv.FullName) + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss").Replace('-', '0').Replace(':', '0').Replace(' ', '0') + ".jpg");
                            }

                            int out2 = SQLDBManger.getDbHelper(DbName).Writre(sqlcommz1, bt);
                        }
                        catch { }
                    }
                }
            }
            return strValue;
        }
        #endregion

        #region 新建联系人
        /// <summary>
        /// 新建联系人
        /// </summary>
        /// <param name="DbName"></param>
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
        /// <param name="Longitude"></param>
        /// <param name="Latitude"></param>
        /// <param name="Distance"></param>
        /// <param name="LineID"></param>
        /// <param name="loginid"></param>
        /// <param name="GatherBTypeID"></param>
        /// <returns></returns>
        public override string AddBtype(string DbName, string editionname, string Parid, string UserCode, string FullName, string TelAndAddress, string LinkMan1, string LinkMobile1, string LinkTel1, string LinkComment1, string pricetype, string ETypeID, string UpdateReason, string Image1, string Image2, string Image3, string Longitude, string Latitude, string Distance, string LineID, string loginid, string GatherBTypeID)
        {
            //新增
            Dictionary<string, object> dics = new Dictionary<string, object>();
            // dics maps BuyerType column names to values for sql_table_cm. Most columns get fixed
            // defaults, and only a few come from the parameters.
            DataTable dtBtype = new DataTable();
            dics.Add("ParID", Parid);//父类
            dics.Add("TypeID", "1233571");
            dics.Add("UserCode", UserCode);
            dics.Add("FullName", FullName);
            // NamePy keeps at most the first six characters of FullName; a seven-character name
            // loses its last one. A null FullName throws here, before anything is written.
            dics.Add("NamePy", FullName.Length > 6 ? FullName.Substring(0, 6) : FullName);
            dics.Add("LocalCurID", string.Empty);
            // Address stores the whole TelAndAddress string, while Tel is left empty.
            dics.Add("Address", TelAndAddress);
            dics.Add("CreditCode", string.Empty);
            dics.Add("Tel", string.Empty);
            dics.Add("DeliverAddress", string.Empty);
            dics.Add("LastDate", string.Empty);
            dics.Add("PriceType", "1");
            dics.Add("DisCount", "1");
            dics.Add("Comment", LinkComment1);
            dics.Add("IsHold", "0");
            dics.Add("isFlag", "1");
            dics.Add("MBZS", "0");
            dics.Add("LinkComment1", "0");
            dics.Add("LinkMan1", LinkTel1);
            dics.Add("LocationLat1", string.Empty);
            dics.Add("LocationLon1", string.Empty);
            dics.Add("CallTime1N", string.Empty);
            dics.Add("CallTime1X", string.Empty);
            dics.Add("LinkMan2", string.Empty);
            dics.Add("LinkTel2", string.Empty);
            dics.Add("LinkComment2", string.Empty);
            dics.Add("LinkMan3", LinkMan1);
            dics.Add("LinkTel3", "0");
            dics.Add("LinkComment3", string.Empty);
            dics.Add("LocationLat3", string.Empty);
            dics.Add("LocationLon3", string.Empty);
            dics.Add("CallTime3N", string.Empty);
            dics.Add("LinkTel5", LinkMobile1);
            dics.Add("LinkComment5", string.Empty);
            dics.Add("LocationLat5", string.Empty);
            dics.Add("LocationLon5", string.Empty);
            dics.Add("CallTime5N", string.Empty);
            dics.Add("CallTime5X", string.Empty);
            dics.Add("CreateUserID", "0");
            dics.Add("LastUpdateUserID", "0");
            dics.Add("ModifyTime", string.Empty);
            dics.Add("LocationLat2", string.Empty);
            dics.Add("LocationLon2", string.Empty);
            dics.Add("CallTime2N", string.Empty);
            dics.Add("CallTime2X", string.Empty);
            dics.Add("CallTime3X", string.Empty);
            dics.Add("LinkMan4", string.Empty);
            dics.Add("LinkTel4", string.Empty);
            // Builder records the creation time as text in the server's current culture format.
            dics.Add("Builder", DateTime.Now.ToString());
            dics.Add("Name", "0");
            dics.Add("CustomLevelID", "0");
            // NamePy_U8 holds the spelling that GetChineseSpell.Convert produces for FullName.
            dics.Add("NamePy_U8", GetChineseSpell.Convert(FullName));
            dics.Add("IsValid", "1");
            dics.Add("RecStatus", string.Empty);
            dics.Add("UseDefaultPriceSystem", "1");
            dics.Add("ServicePhone", string.Empty);
            dics.Add("STypeID", "1");
            dics.Add("Employee", string.Empty);
            dics.Add("OtherComment", "");
            dics.Add("LinkComment4", "");
            dics.Add("CreditValue", "1");
            // GatherBuyerTypeID is taken as given. When it is empty, the block below fills it in
            // after the insert.
            dics.Add("GatherBuyerTypeID", GatherBTypeID);
            dics.Add("Code1", "1");
            dics.Add("IsShow", "1");
            dics.Add("IsForRetail", "0");
            dics.Add("IsDefault", "0");
            // A non-empty table returned from the insert is the only sign of success the method
            // checks.
            dtBtype = SQLDBManger.getDbHelper(DbName).sql_table_cm(@"BuyerType", dtBtype, dics).Copy();

            string BuyType = "";

            //输出插入的名称

            if (dtBtype.Rows.Count > 0)
            {
                // BuyType is whatever sqltoname returns for column 0 of this query. It becomes the
                // return value and the key passed to every follow-up call below.
                BuyType = SQLDBManger.getDbHelper(DbName).sqltoname(@"select FullName from BuyerType where Usercode ='" + SqlEscape(UserCode) + @"' and FullName = '" + SqlEscape(FullName) + @"'", 0);
                // Only when the caller gave no group ID: every BuyerType row whose ParID equals
                // BuyType gets GatherBuyerTypeID set to BuyType.
                if (GatherBTypeID == "")
                {
                    string sqlcomm = @"Update BuyerType set GatherBuyerTypeID = '" + SqlEscape(BuyType) + @"' where ParID = '" + SqlEscape(BuyType) + "'";
                    int outid = SQLDBManger.getDbHelper(DbName).ExecuteSql(sqlcomm);
                }
                // The follow-up calls share one try with an empty catch, so their failures never
                // change the result. BuyType is returned either way.
                try
                {
                    if (BuyType != "3443")
                    {
                        // editionname selects the interface version used for the existence check
                        // and the update. The insert path calls this class's own
                        // UpdateCustomerinsertdatashenhe instead.
                        BasePhoneInterface clInter = PhoneInterfaceManger.getPhoneInterfaceVersion(editionname);
                        if (clInter.UpdateCustomerifexists(DbName, BuyType))
                        {
                            // TelAndAddress fills two arguments and LinkMobile1 fills two more.
                            // The same applies to the insert call below, which also passes loginid
                            // twice.
                            if (clInter.UpdateCustomerupdate(DbName, BuyType, loginid, TelAndAddress, TelAndAddress, UpdateReason, LinkMan1, LinkMobile1, Image1, Image2, Image3, Longitude, Latitude, Distance, LineID, FullName, LinkMobile1, pricetype))
                            {

                                //修改成功。
                            }
                        }
                        else
                        {
                            if (UpdateCustomerinsertdatashenhe(DbName, "", BuyType, loginid, TelAndAddress, TelAndAddress, UpdateReason, LinkMan1, LinkMobile1, Image1, Image2, Image3, Longitude, Latitude, Distance, LineID, loginid, FullName, LinkMobile1))
                            {

                                //新增成功
                            }
                        }

                        // Longitude.ToString() throws on null. The catch swallows that, so the
                        // location and route calls are skipped for a null Longitude.
                        if (!Longitude.ToString().Equals(""))
                        {
                            bool b = savedata(DbName, BuyType, Longitude, Latitude);
                        }

                        // A route link is written only when a LineID is given, using the login ID
                        // of the caller.
                        if (!string.IsNullOrEmpty(LineID))
                        {
                            bool b = insertnewbtypeid(DbName, BuyType, LineID, loginid);
                        }
                    }

                }
                catch
                {

                }
                return BuyType; //最后输出主键编号
            }
            else
            {
                return BuyType;//编号为空则没有插入成功
            }

        }
        #endregion

        #region 新增获取最近价格
        /// <summary>
        /// 新增获取最近价格
        /// </summary>
        /// <param name="DbName"></param> 
        /// <param name="PTypeID"></param>
        /// <param name="BTypeID"></param>
        /// <param name="STYPEID"></param>
        /// <returns></returns>
        public override DataTable GetPriceTrackOnLine(string DbName, string PTypeID, string BTypeID, string STYPEID)
        {
            StringBuilder sb = new StringBuilder();
            DataTable Btype = new DataTable();

            // Builds the product filter for the WKBill half of the query. "5" gives ptypeid = '5',
            // and "5,7" gives ptypeid in ('5','7'). Quotes are doubled before commas are expanded,
            // so escaping is unaffected. A null PTypeID throws at Trim.
            string sqlPtypes = "";
            if (!string.IsNullOrEmpty(PTypeID.Trim().ToString()))
            {
                try
                {
                    string s = PTypeID.ToString();
                    string[] sArray = s.Split(',');
                    if (sArray.Length == 1)
                    {
                        sqlPtypes = " ptypeid = '" + SqlEscape(PTypeID) + "'";
                    }
                    else
                    {
                        sqlPtypes = " ptypeid in ('" + SqlEscape(PTypeID).Replace(",", "','") + "')";
                    }
                }
                catch
                {
                    sqlPtypes = " ptypeid = '" + SqlEscape(PTypeID) + "'";
                }

            }

            // A non-empty BTypeID adds a btypeid condition after the product filter.
            if (!string.IsNullOrEmpty(BTypeID.Trim().ToString()))
            {
                sqlPtypes = sqlPtypes + " and btypeid = '" + SqlEscape(BTypeID) + "'";
            }


            // sqlPtypes1 is built by exactly the same rules, for the WRBill half of the query.
            string sqlPtypes1 = "";
            if (!string.IsNullOrEmpty(PTypeID.Trim().ToString()))
            {
                try
                {
                    string s = PTypeID.ToString();
                    string[] sArray = s.Split(',');
                    if (sArray.Length == 1)
                    {
                        sqlPtypes1 = " ptypeid = '" + SqlEscape(PTypeID) + "'";
                    }
                    else
                    {
                        sqlPtypes1 = " ptypeid in ('" + SqlEscape(PTypeID).Replace(",", "','") + "')";
                    }
                }
                catch
                {
                    sqlPtypes1 = " ptypeid = '" + SqlEscape(PTypeID) + "'";
                }

            }

            if (!string.IsNullOrEmpty(BTypeID.Trim().ToString()))
            {
                sqlPtypes1 = sqlPtypes1 + " and btypeid = '" + SqlEscape(BTypeID) + "'";
            }



            // For the bills matching the filters, the inner query takes the latest WKBill date per
            // BTypeID. The final GROUP BY returns one row per BTypeID with that latest date.
            sb.Append("select max(aa.wkbilldate) as wkbilldate");
            sb.Append(",aa.BTypeID");
            sb.Append(" from ( select max(wk.wkbilldate) as wkbilldate,wk.BTypeID from WKBill wk inner join WKBillDetail wkd on wkd.WKBillID = wk.WKBillID");
            sb.Append(" where 0 = 0 and " + sqlPtypes + "");
            // STYPEID is compared with wk.BTypeID as a single quoted value, so a comma list is
            // treated as one literal string.
            sb.Append(" and wk.BTypeID in('" + SqlEscape(STYPEID) + "') group by wk.BTypeID )as aa");
            //产品
            sb.Append(" left join ");
            //价格
            sb.Append(" (");
            sb.Append(" select max(wk.wkbilldate) as wkbilldate,wk.BTypeID");
            sb.Append(",'WR' as byte,case when max(WkBillID) < 1000000000 then wk.wkbillid  else 0 end as bbid ");
            sb.Append(" from WRBill wk inner join WRBillDetail wkd on wkd.WRBillID = wk.WRBillID");
            // Only WRBill rows with SummaryType 1 are taken, grouped per BTypeID and WkBillID,
            // then left-joined on BTypeID and bill date.
            sb.Append(" where 0 = 0 and " + sqlPtypes1 + " and wk.SummaryType = 1");
            sb.Append(" group by wk.BTypeID,WkBillID )as bb");
            sb.Append(" on aa.BTypeID = bb.BTypeID and aa.wkbilldate = bb.wkbilldate where aa.BTypeID is not null group by aa.BTypeID");

            // sql_table fills the empty Btype table with the result and returns it.
            return SQLDBManger.getDbHelper(DbName).sql_table(sb.ToString(), Btype);
        }
        #endregion

        #region 获取费用类型列表
        /// <summary>
        /// 获取费用类型列表
        /// </summary>
        /// <param name="DbName">账套名称</param>
        /// <param name="strWhere">账套Where自定义条件参数</param>
        /// <returns></returns>
        public override DataTable GetFeiYongCYList(string DbName, string strWhere)
        {
            string strSql = "";
            // Has no WHERE clause, so all FJFYType rows come back with these five columns.
            strSql = @"SELECT AutoID,FYTypeID,FYTypeCode,FYTypeName,STypeID FROM [dbo].[FJFYType]";
            DataTable sortId = new DataTable();
            return SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), sortId);
        }
        #endregion
        #region 获取往来对帐数据
        /// <summary>
        /// 获取往来对帐类型列表
        /// </summary> 
        /// <param name="DbName">账套名称</param>
        /// <param name="strWhere">账套Where自定义条件参数</param>
        /// <returns></returns>
        public override DataTable GetATypeCYList(string DbName, string strWhere)
        {
            string strSql = "";
            // Sums amounts per BTYPEID from nine bill and payment tables, full-joining each on
            // A.BTYPEID. It then joins BUYERTYPE for the parent and name and keeps only rows whose
            // BUYERTYPE FULLNAME is not null.
            strSql = @"SELECT BTYPE.PARID,BTYPE.BTYPEID,BTYPE.FULLNAME,wra.* FROM (SELECT BTYPEID
						,INITAMOUNT,PREPAYMENT
						,ORDERAMOUNT,SALEPROFIT
						,WRAMOUNT,BILLTOPROFIT
						,PAYAMOUNT,SCANPROFIT
						,CASHAMOUNT,INVOICEPROFIT FROM (
						SELECT BTYPEID,SUM(INITAMOUNT) AS INITAMOUNT
						FROM INITREC
						GROUP BY BTYPEID) A
						FULL JOIN
						(SELECT BTYPEID
						,SUM(PREPAYMENTATRECEIVED) AS PREPAYMENT
						FROM PREPAYMENTFORSALE
						GROUP BY BTYPEID ) B
						  ON A.BTYPEID=B.BTYPEID
						   FULL JOIN
						(SELECT BTYPEID
						,SUM(AMOUNTSUM) AS AMOUNTSUM
						,SUM(PROFIT) AS PROFIT
						FROM SOBill
						GROUP BY BTYPEID) C
						  ON A.BTYPEID=C.BTYPEID
						    FULL JOIN
						(SELECT BTYPEID
						,SUM(AMOUNTSUM) AS AMOUNTSUM
						,SUM(PROFIT) AS PROFIT
						FROM WRBill
						GROUP BY BTYPEID) D
						  ON A.BTYPEID=D.BTYPEID
						    FULL JOIN
						(SELECT BTYPEID
						,SUM(AMOUNTSUM) AS AMOUNTSUM
						,SUM(PREPAID) AS PREPAIDPRO
						FROM WKBill
						GROUP BY BTYPEID) E
						  ON A.BTYPEID=E.BTYPEID
						    FULL JOIN
						(SELECT BTYPEID
						,SUM(FACTORYAMOUNT) AS FACTORYAMOUNT
						,SUM(PREPAID ) AS PREPAIDPRO
						FROM FOBill
						GROUP BY BTYPEID) F
						  ON A.BTYPEID=F.BTYPEID
						    FULL JOIN
						(SELECT BTYPEID
						,SUM(PAYAMOUNTSUM) AS PAYAMOUNTSUM
						,SUM(PAYAMOUNT) AS PAYAMOUNT
						,SUM(EXPENSE) AS EXPENSE
						,SUM(OTHERRECEIVABLE) AS OTHERRECEIVABLE
						,SUM(OUGHTAMOUNT) AS OUGHTAMOUNT
						FROM FJBILL
						GROUP BY BTYPEID) G
						  ON A.BTYPEID=G.BTYPEID
						    FULL JOIN
						(SELECT BTYPEID
						,SUM(PAYAMOUNT) AS PAYAMOUNT
						FROM PAYMENTORDER
						GROUP BY BTYPEID) H
						  ON A.BTYPEID=H.BTYPEID
						    FULL JOIN
						(SELECT BTYPEID
						,SUM(PRICE) AS ERICE
						,SUM(COST) AS COST
						,SUM(EXPENSE) AS EEXPENSE
						,SUM(QTY) AS QTY
						,SUM(ADJECTPAY) AS ADJECTPAY
						,SUM(DRAWPAY) AS DRAWPAY
						,SUM(REALPAY) AS REALPAY
						,SUM(APPENDPAY) AS APPENDPAY
						,SUM(OTHERCOST) AS OTHERCOST
						,SUM(SPILTCOST) AS SPILTCOST
						FROM REDPACKAGE
						GROUP BY BTYPEID) I
						  ON A.BTYPEID=I.BTYPEID
						  ) WRA
						LEFT JOIN  BUYERTYPE  BTYPE
						    ON BTYPE.BTYPEID = WRA.BTYPEID
						WHERE BTYPE.FULLNAME IS NOT NULL";
            DataTable sortId = new DataTable();
            return SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), sortId);
        }
        #endregion

        #region 未审批接口
        /// <summary>
        /// 获取审批列表
        /// </summary>
        /// <param name="DbName">账套名称</param>
        /// <param name="STypeID">仓库ID</param>
        /// <param name="OperatorId">操作员ID</param>
        /// <param name="StartDate">开始日期</param>
        /// <param name="EndDate">结束日期</param>
        /// <param name="BillCode">单据号</param>
        /// <param name="BillTypeID">单据类型ID</param>
        /// <param name="Comment">备注</param>
        /// <param name="AudState">状态</param>
        /// <returns></returns>
        public override DataTable GetNoApproved(string DbName, string STypeID_, string OperatorId, string StartDate, string EndDate, string BillCode, string BillTypeID, string Comment, string AudState)
        {
            // GetBillTypeid translates BillTypeID according to EditionName. When it returns blank,
            // the value the caller passed is kept unchanged.
            string gg = Billtype.GetBillTypeid(BillTypeID, EditionName);
            if (gg.Trim() == "")
            {
                if (BillTypeID == string.Empty)
                {
                    BillTypeID = "";
                }
                gg = BillTypeID;
            }
            else
            {
                BillTypeID = gg;
            }
            // The listed bill names become two-letter codes; for example, the purchase receiving
            // bill name becomes "WR". Values that are already codes, such as PK and SO, pass
            // through unchanged.
            if (BillTypeID == "采购进货通知单")
            {
                BillTypeID = "RO";
            }
            if (BillTypeID == "采购进货单")
            {
                BillTypeID = "WR";
            }
            if (BillTypeID == "PK")
            {
                BillTypeID = "PK";
            }
            if (BillTypeID == "SO")
            {
                BillTypeID = "SO";
            }
            if (BillTypeID == "费用单")
            {
                BillTypeID = "FY";
            }
            if (BillTypeID == "出仓单")
            {
                BillTypeID = "CC";
            }
            if (BillTypeID == "入仓单")
            {
                BillTypeID = "RC";
            }
            // All filters go to UP_OA_GetAuditBill as parameters, with STypeID_ bound to @StypeID.
            // Values are passed as strings, empty ones included, and the procedure decides how
            // they are applied.
            SqlParameter[] parameters = { 
				new SqlParameter("@opercode", OperatorId),
				new SqlParameter("@StartDate", StartDate),
				new SqlParameter("@EndDate", EndDate),
				new SqlParameter("@BillCode", BillCode),
				new SqlParameter("@BillTypeID", BillTypeID),
				new SqlParameter("@StypeID", STypeID_),
				new SqlParameter("@Comment", Comment),
                new SqlParameter("@AudState", AudState)
            };
            DataTable sortId = new DataTable();
            return SQLDBManger.getDbHelper(DbName).RunProcedure("UP_OA_GetAuditBill", parameters, sortId);
        }

        #endregion

        #endregion 

        /// <summary>
        /// 转义SQL文本中的单引号
        /// </summary>
        private static string SqlEscape(string value)
        {
            // Doubles each single quote, so it's becomes it''s inside a quoted literal. Null stays
            // null, and concatenating a null into the SQL adds nothing.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
