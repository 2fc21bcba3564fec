/*
 * Takes JSON requests from phone clients and writes them into a relational database: it creates or
 * updates an item record (Ptype), its per-unit price rows for up to three units, and image rows
 * built from base64 pictures. It also copies offline price data into a SQLite target through
 * SQLiteFill, and runs one counterparty report query. Every SQL statement is joined from
 * StringTable.GetString2 fragments and request values passed through SqlSafe, and each call goes
 * through SQLDBManger.getDbHelper(DbName). Within InsertPtype and UpdatePtype the main record is
 * written first, because the price and image rows are keyed by its id. Many inner steps sit in
 * empty catch blocks, so one failed price or image write does not stop the steps after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Data;
using System.IO;
using DBUtility.DBManager;
using System.Security.Cryptography;

using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Support;

namespace DBUtility.PhoneInterface
{
    /// <summary>
    /// Declares no fields of its own. The PNum, KNum, ANum, SNum and ENum values passed by ref in
    /// GetBTypeAPTotalReport are not declared in this class, so they come from PhoneDataExporter.
    /// </summary>
    internal class PriceTypeSyncer : PhoneDataExporter
    {
        /// <summary>
        /// Needs no setup, because every method fetches its database helper from DbName on each
        /// call.
        /// </summary>
        public PriceTypeSyncer()
        {
        }

        #region 店铺商品接口

        /// <summary>
        /// 新增商品
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="BelratorValue"></param>
        /// <returns></returns>
        public override string InsertPtype(string DbName, string BelratorValue)
        {
            
            // Returns the new item id as a string, or an empty string when the follow-up lookup
            // does not match exactly one row. The method runs in four steps: build a
            // column-to-value dictionary and insert it through sql_table_hhc158; look the record
            // up by UserCode; write price rows for each non-blank unit; then store each picture.
            // Only the deserialization and the first two steps sit outside a try block. Failures
            // there reach the caller, while failures in the later steps are absorbed.
            Dictionary<string, object> htIn = new Dictionary<string, object>();
            // This empty table is only a placeholder. It is replaced by the copy that
            // sql_table_hhc158 returns, and that copy's first cell becomes the id.
            DataTable dt = new DataTable();
            // Deserialization runs before any database call. If BelratorValue is malformed JSON,
            // JsonConvert throws and nothing has been written yet.
            Model.JsonClass.InsertP p = (Model.JsonClass.InsertP)JsonConvert.DeserializeObject(BelratorValue, typeof(Model.JsonClass.InsertP));//填充对象的初始化代码
            // Each key is a column name that sql_table_hhc158 receives together with its value.
            // Keys written as literals are filled from the request, and keys taken from
            // StringTable mostly get fixed "0" or "" defaults, so every expected column has a
            // value.
            Dictionary<string, object> hi1 = new Dictionary<string, object>();
            // TypeNumber is filled from the request's Parid, not from a value looked up here.
            hi1["TypeNumber"] = p.Parid;
            hi1["Flag"] = "0";
            hi1["Name"] = p.FullName;
            hi1["GTypeID"] = p.BTypeID;
            hi1["Picture"] = "";
            // The main record always gets "0" as its barcode. The real p.Barcode goes only into
            // the unit-1 price row written later.
            hi1["Barcode"] = "0";
            hi1[StringTable.GetString2(1617661)] = StringTable.GetString2(39039);
            hi1["FullName"] = p.FullName;
            hi1["UserCode"] = p.UserCode;
            hi1["Standard"] = p.Standard;
            hi1["Type"] = p.Type;
            hi1["Area"] = p.Area;
            hi1["Unit1"] = p.Unit1;
            hi1["Unit2"] = p.Unit2;
            hi1["Unit3"] = p.Unit3;
            hi1["Unit4"] = "";
            // An empty string form of the rate becomes "0"; any other value is stored as sent. For
            // example, "" gives "0" and "12" gives "12". The same rule applies to Rate3 on the
            // next line.
            hi1["Rate2"] = (p.UnitRate2.ToString() == "" ? "0" : p.UnitRate2);
            hi1["Rate3"] = (p.UnitRate3.ToString() == "" ? "0" : p.UnitRate3);
            // These three columns are always "0" on a new record, whatever the request contains.
            hi1[StringTable.GetString2(1617778)] = "0";
            hi1[StringTable.GetString2(1617797)] = "0";
            hi1[StringTable.GetString2(1617812)] = "0";
            hi1["Comment"] = p.Comment;
            hi1["NamePy"] = p.NamePy;
            // Only sale prices 1 to 6, the retail price and the low price go into the main record.
            // Prices 7 to 10 appear only in the unit price rows.
            hi1["SalePrice1"] = p.SalePrice1;
            hi1["SalePrice2"] = p.SalePrice2;
            hi1["SalePrice3"] = p.SalePrice3;
            hi1["SalePrice4"] = p.SalePrice4;
            hi1["SalePrice5"] = p.SalePrice5;
            hi1["SalePrice6"] = p.SalePrice6;
            hi1["RetailPrice"] = p.RetailPrice;
            hi1["LowSalePrice"] = p.LowSalePrice;
            hi1[StringTable.GetString2(1618264)] = "0";
            hi1[StringTable.GetString2(1617908)] = "0";
            hi1[StringTable.GetString2(1617931)] = "0";
            hi1[StringTable.GetString2(1617944)] = "0";
            hi1[StringTable.GetString2(1617957)] = "0";
            hi1[StringTable.GetString2(1617972)] = "";
            hi1[StringTable.GetString2(201410)] = "0";
            hi1[StringTable.GetString2(1618016)] = "0";
            hi1[StringTable.GetString2(1618035)] = "0";
            hi1[StringTable.GetString2(1618056)] = "0";
            hi1[StringTable.GetString2(1764057)] = "0";
            hi1[StringTable.GetString2(1764076)] = "0";
            hi1[StringTable.GetString2(1764093)] = "0";
            hi1[StringTable.GetString2(1618086)] = "0";
            hi1[StringTable.GetString2(1618107)] = "";
            hi1[StringTable.GetString2(1618122)] = "";
            hi1[StringTable.GetString2(1618137)] = "";
            hi1[StringTable.GetString2(1618152)] = "";
            hi1[StringTable.GetString2(1618167)] = "";
            hi1[StringTable.GetString2(1618182)] = "";
            hi1[StringTable.GetString2(1618199)] = "";
            hi1[StringTable.GetString2(1618218)] = "";
            hi1[StringTable.GetString2(1618233)] = "0";
            hi1[StringTable.GetString2(1618285)] = "0";
            hi1[StringTable.GetString2(1618302)] = "0";
            hi1[StringTable.GetString2(1618319)] = "0";
            hi1[StringTable.GetString2(1764110)] = "0";
            hi1[StringTable.GetString2(1764127)] = "0";
            hi1[StringTable.GetString2(1618336)] = "0";
            hi1[StringTable.GetString2(1618353)] = "0";
            hi1[StringTable.GetString2(1764144)] = "0";
            hi1[StringTable.GetString2(1764163)] = "0";
            hi1[StringTable.GetString2(1763897)] = "";
            hi1[StringTable.GetString2(1763914)] = "";
            hi1[StringTable.GetString2(1763931)] = "";
            hi1[StringTable.GetString2(1763948)] = "";
            hi1[StringTable.GetString2(1763965)] = "";
            hi1[StringTable.GetString2(1763982)] = "";
            hi1[StringTable.GetString2(1763999)] = "";
            hi1[StringTable.GetString2(1764016)] = "";
            hi1[StringTable.GetString2(1617842)] = "";
            hi1[StringTable.GetString2(1764184)] = "";
            hi1[StringTable.GetString2(1764201)] = "";
            hi1[StringTable.GetString2(1818196)] = "";
            hi1[StringTable.GetString2(1818215)] = "";
            hi1[StringTable.GetString2(1818230)] = StringTable.GetString2(13187);
            // Inserts the dictionary as a row. Copy() detaches the returned table from the helper,
            // and its first cell is read as the id once the UserCode lookup passes.
            dt = SQLDBManger.getDbHelper(DbName).sql_table_hhc158(StringTable.GetString2(1618378), dt, hi1).Copy();



            // Stays empty unless the lookup below finds exactly one row. An empty value both skips
            // the price and image work and becomes the return value.
            string Ptype = "";
            // Looks up rows whose user code equals the request's UserCode. SqlSafe doubles any
            // single quote, so "A'1" is sent as "A''1".
            string TypeNumber = string.Concat(StringTable.GetString2(1618405), SqlSafe(p.UserCode), StringTable.GetString2(3548));
            DataTable sd_query_type = SQLDBManger.getDbHelper(DbName).Query(TypeNumber).Tables[0];
            // The lookup's row count only acts as a gate. The id itself comes from the insert
            // result, not from this query. Zero matches, or two or more, leave Ptype empty.
            if (sd_query_type.Rows.Count == 1)
            {
                Ptype = dt.Rows[0][0].ToString();

            }

            // Price rows and images are written only when an id was obtained. Trim() means an id
            // made only of blanks also counts as empty.
            if (Ptype.Trim() != "")
            {
                // Any exception not handled by an inner try ends all remaining price and image
                // work silently. The id is still returned to the caller.
                try
                {
                    double SalePrice1 = 0;
                    double SalePrice2 = 0;
                    double SalePrice3 = 0;
                    double SalePrice4 = 0;
                    double SalePrice5 = 0;
                    double SalePrice6 = 0;
                    double SalePrice7 = 0;
                    double SalePrice8 = 0;
                    double SalePrice9 = 0;
                    double SalePrice10 = 0;
                    // An empty string is turned into "0" before parsing. double.Parse uses the
                    // current culture, so "12.5" gives 12.5 under a culture whose decimal point is
                    // ".". Non-numeric text throws here, which skips every price row and every
                    // image.
                    SalePrice1 = double.Parse(p.SalePrice1.ToString() == "" ? "0" : p.SalePrice1.ToString());
                    SalePrice2 = double.Parse(p.SalePrice2.ToString() == "" ? "0" : p.SalePrice2.ToString());
                    SalePrice3 = double.Parse(p.SalePrice3.ToString() == "" ? "0" : p.SalePrice3.ToString());
                    SalePrice4 = double.Parse(p.SalePrice4.ToString() == "" ? "0" : p.SalePrice4.ToString());
                    SalePrice5 = double.Parse(p.SalePrice5.ToString() == "" ? "0" : p.SalePrice5.ToString());
                    SalePrice6 = double.Parse(p.SalePrice6.ToString() == "" ? "0" : p.SalePrice6.ToString());
                    SalePrice7 = double.Parse(p.SalePrice7.ToString() == "" ? "0" : p.SalePrice7.ToString());
                    SalePrice8 = double.Parse(p.SalePrice8.ToString() == "" ? "0" : p.SalePrice8.ToString());
                    SalePrice9 = double.Parse(p.SalePrice9.ToString() == "" ? "0" : p.SalePrice9.ToString());
                    SalePrice10 = double.Parse(p.SalePrice10.ToString() == "" ? "0" : p.SalePrice10.ToString());

                    double RetailPrice = 0;
                    RetailPrice = double.Parse(p.RetailPrice.ToString() == "" ? "0" : p.RetailPrice.ToString());
                    string insert_ptype_detail = "";
                    // The unit-1 row is written only when Unit1 is not blank. It carries the
                    // retail price and ten sale prices unscaled, plus the barcode and the new id.
                    if (!p.Unit1.Trim().Equals(""))
                    {
                        // Doubles in the object array are turned to text by their own ToString, so
                        // the decimal separator follows the current culture, as in the parse step.
                        insert_ptype_detail = String.Concat(new object[] {
                            StringTable.GetString2(1818237), RetailPrice,
                            StringTable.GetString2(13943), SqlSafe(p.Barcode),
                            StringTable.GetString2(13943), Ptype,
                            StringTable.GetString2(29561), SqlSafe(p.Unit1.Trim()),
                            StringTable.GetString2(29561), SalePrice1.ToString(),
                            StringTable.GetString2(13943), SalePrice2.ToString(),
                            StringTable.GetString2(13943), SalePrice3.ToString(),
                            StringTable.GetString2(13943), SalePrice4.ToString(),
                            StringTable.GetString2(13943), SalePrice5.ToString(),
                            StringTable.GetString2(13943), SalePrice6.ToString(),
                            StringTable.GetString2(13943), SalePrice7.ToString(),
                            StringTable.GetString2(13943), SalePrice8.ToString(),
                            StringTable.GetString2(13943), SalePrice9.ToString(),
                            StringTable.GetString2(13943), SalePrice10.ToString(),
                            StringTable.GetString2(97386) });
                        int rqq = SQLDBManger.getDbHelper(DbName).ExecuteSql(insert_ptype_detail);
                    }

                    // The unit-2 row stores prices scaled by UnitRate2. For example, SalePrice1
                    // 2.5 with UnitRate2 12 gives 30. An empty rate is read as 0, so every price
                    // in this row becomes 0.
                    if (!p.Unit2.Trim().Equals(""))
                    {
                        // This try is separate, so a parse or SQL failure here skips only the
                        // unit-2 row. The unit-3 row and the images are still processed.
                        try
                        {
                            // Each price is parsed again from p rather than reused from the unit-1
                            // values, and the result overwrites the same locals.
                            SalePrice1 = double.Parse(p.SalePrice1.ToString() == "" ? "0" : p.SalePrice1.ToString()) * double.Parse(p.UnitRate2.ToString() == "" ? "0" : p.UnitRate2.ToString());
                            SalePrice2 = double.Parse(p.SalePrice2.ToString() == "" ? "0" : p.SalePrice2.ToString()) * double.Parse(p.UnitRate2.ToString() == "" ? "0" : p.UnitRate2.ToString());
                            SalePrice3 = double.Parse(p.SalePrice3.ToString() == "" ? "0" : p.SalePrice3.ToString()) * double.Parse(p.UnitRate2.ToString() == "" ? "0" : p.UnitRate2.ToString());
                            SalePrice4 = double.Parse(p.SalePrice4.ToString() == "" ? "0" : p.SalePrice4.ToString()) * double.Parse(p.UnitRate2.ToString() == "" ? "0" : p.UnitRate2.ToString());
                            SalePrice5 = double.Parse(p.SalePrice5.ToString() == "" ? "0" : p.SalePrice5.ToString()) * double.Parse(p.UnitRate2.ToString() == "" ? "0" : p.UnitRate2.ToString());
                            SalePrice6 = double.Parse(p.SalePrice6.ToString() == "" ? "0" : p.SalePrice6.ToString()) * double.Parse(p.UnitRate2.ToString() == "" ? "0" : p.UnitRate2.ToString());
                            SalePrice7 = double.Parse(p.SalePrice7.ToString() == "" ? "0" : p.SalePrice7.ToString()) * double.Parse(p.UnitRate2.ToString() == "" ? "0" : p.UnitRate2.ToString());
                            SalePrice8 = double.Parse(p.SalePrice8.ToString() == "" ? "0" : p.SalePrice8.ToString()) * double.Parse(p.UnitRate2.ToString() == "" ? "0" : p.UnitRate2.ToString());
                            SalePrice9 = double.Parse(p.SalePrice9.ToString() == "" ? "0" : p.SalePrice9.ToString()) * double.Parse(p.UnitRate2.ToString() == "" ? "0" : p.UnitRate2.ToString());
                            SalePrice10 = double.Parse(p.SalePrice10.ToString() == "" ? "0" : p.SalePrice10.ToString()) * double.Parse(p.UnitRate2.ToString() == "" ? "0" : p.UnitRate2.ToString());

                            RetailPrice = double.Parse(p.RetailPrice.ToString() == "" ? "0" : p.RetailPrice.ToString()) * double.Parse(p.UnitRate2.ToString() == "" ? "0" : p.UnitRate2.ToString());
                            StringBuilder str_insert_ptype_detail = new StringBuilder();
                            // Unlike the unit-1 row, this row carries the unit rate and no
                            // barcode. The rate text is escaped, while the scaled prices are
                            // written as numbers.
                            str_insert_ptype_detail.Append(String.Concat(new object[] {
                                StringTable.GetString2(1818671), RetailPrice,
                                StringTable.GetString2(13943), Ptype,
                                StringTable.GetString2(1819081), SqlSafe(p.Unit2.ToString().Trim()),
                                StringTable.GetString2(13943), SqlSafe(p.UnitRate2.ToString() == "" ? "0" : p.UnitRate2.ToString()),
                                StringTable.GetString2(13943), SalePrice1.ToString(),
                                StringTable.GetString2(13943), SalePrice2.ToString(),
                                StringTable.GetString2(13943), SalePrice3.ToString(),
                                StringTable.GetString2(13943), SalePrice4.ToString(),
                                StringTable.GetString2(13943), SalePrice5.ToString(),
                                StringTable.GetString2(13943), SalePrice6.ToString(),
                                StringTable.GetString2(13943), SalePrice7.ToString(),
                                StringTable.GetString2(13943), SalePrice8.ToString(),
                                StringTable.GetString2(13943), SalePrice9.ToString(),
                                StringTable.GetString2(13943), SalePrice10.ToString(),
                                StringTable.GetString2(97386) }));
                            int rqw = SQLDBManger.getDbHelper(DbName).ExecuteSql(str_insert_ptype_detail.ToString());

                        }
                        catch
                        {
                        }
                    }

                    // The unit-3 row multiplies the base prices by UnitRate3 directly, not by the
                    // unit-2 price. For example, 2.5 with UnitRate3 144 gives 360 whatever
                    // UnitRate2 is.
                    if (!p.Unit3.Trim().Equals(""))
                    {
                        // Its own try limits a failure to the unit-3 row alone.
                        try
                        {
                            SalePrice1 = double.Parse(p.SalePrice1.ToString() == "" ? "0" : p.SalePrice1.ToString()) * double.Parse(p.UnitRate3.ToString() == "" ? "0" : p.UnitRate3.ToString());
                            SalePrice2 = double.Parse(p.SalePrice2.ToString() == "" ? "0" : p.SalePrice2.ToString()) * double.Parse(p.UnitRate3.ToString() == "" ? "0" : p.UnitRate3.ToString());
                            SalePrice3 = double.Parse(p.SalePrice3.ToString() == "" ? "0" : p.SalePrice3.ToString()) * double.Parse(p.UnitRate3.ToString() == "" ? "0" : p.UnitRate3.ToString());
                            SalePrice4 = double.Parse(p.SalePrice4.ToString() == "" ? "0" : p.SalePrice4.ToString()) * double.Parse(p.UnitRate3.ToString() == "" ? "0" : p.UnitRate3.ToString());
                            SalePrice5 = double.Parse(p.SalePrice5.ToString() == "" ? "0" : p.SalePrice5.ToString()) * double.Parse(p.UnitRate3.ToString() == "" ? "0" : p.UnitRate3.ToString());
                            SalePrice6 = double.Parse(p.SalePrice6.ToString() == "" ? "0" : p.SalePrice6.ToString()) * double.Parse(p.UnitRate3.ToString() == "" ? "0" : p.UnitRate3.ToString());
                            SalePrice7 = double.Parse(p.SalePrice7.ToString() == "" ? "0" : p.SalePrice7.ToString()) * double.Parse(p.UnitRate3.ToString() == "" ? "0" : p.UnitRate3.ToString());
                            SalePrice8 = double.Parse(p.SalePrice8.ToString() == "" ? "0" : p.SalePrice8.ToString()) * double.Parse(p.UnitRate3.ToString() == "" ? "0" : p.UnitRate3.ToString());
                            SalePrice9 = double.Parse(p.SalePrice9.ToString() == "" ? "0" : p.SalePrice9.ToString()) * double.Parse(p.UnitRate3.ToString() == "" ? "0" : p.UnitRate3.ToString());
                            SalePrice10 = double.Parse(p.SalePrice10.ToString() == "" ? "0" : p.SalePrice10.ToString()) * double.Parse(p.UnitRate3.ToString() == "" ? "0" : p.UnitRate3.ToString());

                            RetailPrice = double.Parse(p.RetailPrice.ToString() == "" ? "0" : p.RetailPrice.ToString()) * double.Parse(p.UnitRate3.ToString() == "" ? "0" : p.UnitRate3.ToString());
                            StringBuilder str_insert_ptype_detail = new StringBuilder();
                            str_insert_ptype_detail.Append(String.Concat(new object[] {
                                StringTable.GetString2(1819096), RetailPrice,
                                StringTable.GetString2(13943), Ptype,
                                StringTable.GetString2(1819508), SqlSafe(p.Unit3.Trim()),
                                StringTable.GetString2(13943), SqlSafe(p.UnitRate3.ToString() == "" ? "0" : p.UnitRate3.ToString()),
                                StringTable.GetString2(13943), SalePrice1.ToString(),
                                StringTable.GetString2(13943), SalePrice2.ToString(),
                                StringTable.GetString2(13943), SalePrice3.ToString(),
                                StringTable.GetString2(13943), SalePrice4.ToString(),
                                StringTable.GetString2(13943), SalePrice5.ToString(),
                                StringTable.GetString2(13943), SalePrice6.ToString(),
                                StringTable.GetString2(13943), SalePrice7.ToString(),
                                StringTable.GetString2(13943), SalePrice8.ToString(),
                                StringTable.GetString2(13943), SalePrice9.ToString(),
                                StringTable.GetString2(13943), SalePrice10.ToString(),
                                StringTable.GetString2(97386) }));
                            int rqe = SQLDBManger.getDbHelper(DbName).ExecuteSql(str_insert_ptype_detail.ToString());
                        }
                        catch
                        {
                        }


                    }


                    // The image list arrives as a collection that ToDataTable turns into rows.
                    // Each row must have the Picture and RowFlag columns, or the indexers below
                    // throw and the outer catch ends the image loop.
                    DataTable dalt = new DataTable();


                    dalt = BillAuditPhoneInterface.ToDataTable(p.ImageList);
                    int rowNum = dalt.Rows.Count;
                    for (int j = 0; j < dalt.Rows.Count; j++)
                    {

                        // Rows with a blank Picture are skipped. j still advances, so file names
                        // keep the row's position in the list.
                        if (!string.IsNullOrEmpty(dalt.Rows[j]["Picture"].ToString().Trim()))
                        {
                            // Picture holds base64 text. Invalid base64 throws FormatException,
                            // which the outer catch absorbs, and the pictures after it are not
                            // stored.
                            byte[] bytes = Convert.FromBase64String(dalt.Rows[j]["Picture"].ToString().Trim());
                            MemoryStream ms = new MemoryStream(bytes);
                            // The decoded bytes must be an image format GDI+ can read. Otherwise
                            // FromStream throws and the loop ends through the outer catch.
                            System.Drawing.Bitmap bmp = (System.Drawing.Bitmap)System.Drawing.Image.FromStream(ms);

                            //保存图片到服务器，为了压缩
                            string serverPath = string.Concat(HttpRuntime.AppDomainAppPath, StringTable.GetString2(1288312));//图片保存路径
                            // Creates the image folder on first use. CreateDirectory also builds
                            // any missing parent folders.
                            if (!Directory.Exists(serverPath))
                            {
                                DirectoryInfo dd = Directory.CreateDirectory(serverPath);
                            }

                            // The name is FullName, UserCode and the 1-based position joined
                            // together. For example, "Tea", "A01" and j = 0 give "TeaA011".
                            // CheckImageFileName throws on unusable names, which ends the loop
                            // here.
                            string imageName = CheckImageFileName(string.Concat(p.FullName, p.UserCode, j + 1));
                            // The bitmap is written through MapPath of the client path and read
                            // back from this physical path. Both must resolve to the same file, or
                            // the FileMode.Open read throws.
                            string saveServerPath = string.Concat(new object[] { HttpRuntime.AppDomainAppPath, StringTable.GetString2(1288341), imageName, StringTable.GetString2(1288393) });//服务器路径

                            string sendServerPath = string.Concat(new object[] { StringTable.GetString2(1288402), imageName, StringTable.GetString2(1288393) });//客户端下载路径
                            // Re-encoding through Bitmap.Save means the bytes stored in the
                            // database are the saved file, not the raw upload.
                            bmp.Save(HttpContext.Current.Server.MapPath(sendServerPath));
                            bmp.Dispose();
                            //read file
                            System.IO.FileStream fileOnDisk = new FileStream(saveServerPath, FileMode.Open);
                            // The preallocated array is discarded. ReadBytes returns a new array
                            // holding the whole file.
                            byte[] file = new Byte[(int)fileOnDisk.Length];
                            BinaryReader br = new BinaryReader(fileOnDisk);
                            file = br.ReadBytes(Convert.ToInt32(fileOnDisk.Length));
                            // Closing the BinaryReader also closes the FileStream it wraps.
                            br.Close();



                            #region



                            try
                            {
                                // Looks for an existing image row for this id and RowFlag. If one
                                // is found an update statement is built; otherwise a string.Format
                                // insert takes the id, RowFlag and the current time as {0}, {1}
                                // and {2}.
                                string q_p_Image = string.Concat(StringTable.GetString2(1288433), Ptype, StringTable.GetString2(1288534), SqlSafe(dalt.Rows[j]["RowFlag"].ToString()), StringTable.GetString2(4510));

                                DataTable dta_queary_p_image = SQLDBManger.getDbHelper(DbName).Query(q_p_Image).Tables[0];
                                if (dta_queary_p_image.Rows.Count > 0)
                                {
                                    q_p_Image = string.Concat(StringTable.GetString2(1288569), Ptype, StringTable.GetString2(1288696), SqlSafe(dalt.Rows[j]["RowFlag"].ToString()), StringTable.GetString2(4510));
                                }
                                else
                                    q_p_Image = string.Format(StringTable.GetString2(1288731), Ptype, SqlSafe(dalt.Rows[j]["RowFlag"].ToString()), System.DateTime.Now.ToString());

                                // Writre receives the statement together with the file bytes,
                                // which it binds to the statement.
                                int q_p_image_result = SQLDBManger.getDbHelper(DbName).Writre(q_p_Image, file);

                            }
                            catch
                            {
                            }
                            #endregion



                            #region  //插入Blob

                            // The second store is indexed from 0 while RowFlag counts from 1, so
                            // RowFlag "1" becomes index 0. A non-numeric RowFlag makes int.Parse
                            // throw, and only this block is skipped.
                            try
                            {
                                string q_p_ImageBlob = string.Concat(new object[] {
                                    StringTable.GetString2(1616148), Ptype,
                                    StringTable.GetString2(1616257), int.Parse(dalt.Rows[j]["RowFlag"].ToString().Trim()) - 1, //数据库从0开始
                                    StringTable.GetString2(4510) });
                                DataTable dta_query_image_blob = SQLDBManger.getDbHelper(DbName).Query(q_p_ImageBlob).Tables[0];
                                if (dta_query_image_blob.Rows.Count > 0)
                                {
                                    // When a link exists, its blob is overwritten in place, using
                                    // the id column read from the lookup.
                                    q_p_ImageBlob = string.Concat(StringTable.GetString2(1616394), dta_query_image_blob.Rows[0][StringTable.GetString2(1616369)].ToString().Trim(), StringTable.GetString2(3548));
                                    int update_result = SQLDBManger.getDbHelper(DbName).Writre(q_p_ImageBlob, file);
                                }
                                else
                                {
                                    // With no link, the blob is inserted first and its id is read
                                    // back by a separate query. Only then is the link row written.
                                    // This order matters, because the link needs the id the insert
                                    // produced.
                                    q_p_ImageBlob = string.Format(StringTable.GetString2(1616609), Ptype);
                                    int insert_result = SQLDBManger.getDbHelper(DbName).Writre(q_p_ImageBlob, file);
                                    int imageId = 0;
                                    string strQueryImageId = StringTable.GetString2(1616700);
                                    DataTable dtImageId = SQLDBManger.getDbHelper(DbName).Query(strQueryImageId).Tables[0];
                                    if (dtImageId.Rows.Count > 0)
                                    {
                                        // The first cell of the id query's first row is taken as
                                        // the new blob id. Text that is not an integer makes
                                        // int.Parse throw, and this block is skipped.
                                        imageId = int.Parse(dtImageId.Rows[0][0].ToString());
                                    }
                                    else
                                    {
                                        // When the id query returns no rows, the id becomes 1
                                        // (from 0).
                                        imageId++;
                                    }
                                    // The link row ties the item id, the 0-based image index and
                                    // the blob id together.
                                    q_p_ImageBlob = string.Concat(new object[] {
                                        StringTable.GetString2(1616807), Ptype,
                                        StringTable.GetString2(13943), int.Parse(dalt.Rows[j]["RowFlag"].ToString().Trim()) - 1, //数据库从0开始
                                        StringTable.GetString2(13943), imageId,
                                        StringTable.GetString2(97386) });
                                    int link_result = SQLDBManger.getDbHelper(DbName).Writre(q_p_ImageBlob, file);
                                }
                            }
                            catch
                            {
                            }
                            #endregion



                        }

                    }




                }
                catch
                {

                }

            }
            // Returns the new id, or an empty string when the UserCode lookup did not match
            // exactly one row.
            return Ptype;


        }


        /// <summary>
        /// 修改商品
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="BelratorValue"></param>
        /// <returns></returns>
        public override string UpdatePtype(string DbName, string BelratorValue)
        {
            // The outer catch rethrows with the original stack trace, so failures outside the
            // inner try blocks reach the caller. Examples are the main update, the unit-1 parsing
            // and the image decoding. Inner catches still absorb failures in individual price and
            // blob writes.
            try
            {
                // PtypeID in the request names the existing record that every statement below
                // targets.
                Model.JsonClass.UpdateP p = (Model.JsonClass.UpdateP)JsonConvert.DeserializeObject(BelratorValue, typeof(Model.JsonClass.UpdateP));//填充对象的初始化代码

                StringBuilder strNewStock = new System.Text.StringBuilder();
                DataTable dt = new DataTable();


                // Reads one tag value from sql_table_UpdateTag and writes it into the main record.
                // If the result has no rows, Rows[0] throws and the whole update is aborted before
                // any write.
                string tagIndex = SQLDBManger.getDbHelper(DbName)
                                                    .sql_table_UpdateTag(StringTable.GetString2(1819523), dt)
                                                    .Copy()
                                                    .Rows[0][0].ToString();
                // Holds a text built from unit names and rates. It is rebuilt separately for unit
                // 2 and unit 3 and stored on the main record.
                string minSalePrice = "";


                // Every request value passes through SqlSafe. A null field stays null, and
                // string.Concat over a string array treats null as empty, so it becomes an empty
                // value in the SQL.
                strNewStock.Append(string.Concat(new string[] {
                                                          StringTable.GetString2(1615810), SqlSafe(p.FullName),
                                                          StringTable.GetString2(1819562), tagIndex,
                                                          StringTable.GetString2(1819589), SqlSafe(p.Unit1),
                                                          StringTable.GetString2(1819608), SqlSafe(p.Unit2),
                                                          StringTable.GetString2(1819627), SqlSafe(p.UnitRate2),
                                                          StringTable.GetString2(1819654), SqlSafe(p.Unit3),
                                                          StringTable.GetString2(1819673), SqlSafe(p.UnitRate3),
                                                          StringTable.GetString2(1615873), SqlSafe(p.Comment),
                                                          StringTable.GetString2(1615898), SqlSafe(p.NamePy),
                                                          StringTable.GetString2(1286320), SqlSafe(p.UserCode),
                                                          StringTable.GetString2(1286345), SqlSafe(p.Standard),
                                                          StringTable.GetString2(1286372), SqlSafe(p.Type),
                                                          StringTable.GetString2(390067), SqlSafe(p.Area),
                                                          StringTable.GetString2(1286389), SqlSafe(p.PtypeID),
                                                          StringTable.GetString2(4510) }));
                // The main record is updated before any price row. This call has no inner try, so
                // a failure here aborts the method.
                int insert_result = SQLDBManger.getDbHelper(DbName).ExecuteSql(strNewStock.ToString());



                // Unit-1 prices are refreshed only when Unit1 is not blank. Parsing here is
                // outside any inner try, so non-numeric prices abort the method after the main
                // update has already been written.
                if (p.Unit1.Trim() != "")
                {
                    double SalePrice1 = 0;
                    double SalePrice2 = 0;
                    double SalePrice3 = 0;
                    double SalePrice4 = 0;
                    double SalePrice5 = 0;
                    double SalePrice6 = 0;
                    double SalePrice7 = 0;
                    double SalePrice8 = 0;
                    double SalePrice9 = 0;
                    double SalePrice10 = 0;
                    SalePrice1 = double.Parse(p.SalePrice1.ToString() == "" ? "0" : p.SalePrice1.ToString());
                    SalePrice2 = double.Parse(p.SalePrice2.ToString() == "" ? "0" : p.SalePrice2.ToString());
                    SalePrice3 = double.Parse(p.SalePrice3.ToString() == "" ? "0" : p.SalePrice3.ToString());
                    SalePrice4 = double.Parse(p.SalePrice4.ToString() == "" ? "0" : p.SalePrice4.ToString());
                    SalePrice5 = double.Parse(p.SalePrice5.ToString() == "" ? "0" : p.SalePrice5.ToString());
                    SalePrice6 = double.Parse(p.SalePrice6.ToString() == "" ? "0" : p.SalePrice6.ToString());
                    SalePrice7 = double.Parse(p.SalePrice7.ToString() == "" ? "0" : p.SalePrice7.ToString());
                    SalePrice8 = double.Parse(p.SalePrice8.ToString() == "" ? "0" : p.SalePrice8.ToString());
                    SalePrice9 = double.Parse(p.SalePrice9.ToString() == "" ? "0" : p.SalePrice9.ToString());
                    SalePrice10 = double.Parse(p.SalePrice10.ToString() == "" ? "0" : p.SalePrice10.ToString());

                    double RetailPrice = 0;
                    RetailPrice = double.Parse(p.RetailPrice.ToString() == "" ? "0" : p.RetailPrice.ToString());

                    // Asks whether a unit-1 price row already exists for PtypeID. The same
                    // StringTable suffix also ends the update statement below, so both address the
                    // same row.
                    string strQueryPtypeDetail = string.Concat(StringTable.GetString2(1819702), SqlSafe(p.PtypeID), StringTable.GetString2(1819797));
                    DataTable dtQueryPtypeDetail = SQLDBManger.getDbHelper(DbName).Query(strQueryPtypeDetail).Tables[0];
                    // An existing row is updated in place; otherwise one is inserted. Either way,
                    // each item keeps at most one unit-1 row from this path.
                    if (dtQueryPtypeDetail.Rows.Count > 0)
                    {
                        try
                        {
                            string update_ptype_detail = "";
                            // Overwrites the barcode, the unit name, the retail price and all ten
                            // sale prices, unscaled.
                            update_ptype_detail = string.Concat(new object[] {
                                StringTable.GetString2(1819830), RetailPrice,
                                StringTable.GetString2(1819919), SqlSafe(p.Barcode),
                                StringTable.GetString2(1819944), SqlSafe(p.Unit1),
                                StringTable.GetString2(1819973), SalePrice1,
                                StringTable.GetString2(1820006), SalePrice2,
                                StringTable.GetString2(1820037), SalePrice3,
                                StringTable.GetString2(1820068), SalePrice4,
                                StringTable.GetString2(1820099), SalePrice5,
                                StringTable.GetString2(1820130), SalePrice6,
                                StringTable.GetString2(1820161), SalePrice7,
                                StringTable.GetString2(1820192), SalePrice8,
                                StringTable.GetString2(1820223), SalePrice9,
                                StringTable.GetString2(1820254), SalePrice10,
                                StringTable.GetString2(1820287), SqlSafe(p.PtypeID),
                                StringTable.GetString2(1819797) });
                            int rqw = SQLDBManger.getDbHelper(DbName).ExecuteSql(update_ptype_detail.ToString());
                        }
                        catch
                        {
                        }
                    }
                    else
                    {
                        try
                        {
                            string insert_ptype_detail = "";
                            if (!p.Unit1.Trim().Equals(""))
                            {
                                // Builds the same insert InsertPtype uses for unit 1, with the
                                // escaped PtypeID in place of a new id.
                                insert_ptype_detail = String.Concat(new object[] {
                                    StringTable.GetString2(1818237), RetailPrice,
                                    StringTable.GetString2(13943), SqlSafe(p.Barcode),
                                    StringTable.GetString2(13943), SqlSafe(p.PtypeID),
                                    StringTable.GetString2(29561), SqlSafe(p.Unit1.Trim()),
                                    StringTable.GetString2(29561), SalePrice1.ToString(),
                                    StringTable.GetString2(13943), SalePrice2.ToString(),
                                    StringTable.GetString2(13943), SalePrice3.ToString(),
                                    StringTable.GetString2(13943), SalePrice4.ToString(),
                                    StringTable.GetString2(13943), SalePrice5.ToString(),
                                    StringTable.GetString2(13943), SalePrice6.ToString(),
                                    StringTable.GetString2(13943), SalePrice7.ToString(),
                                    StringTable.GetString2(13943), SalePrice8.ToString(),
                                    StringTable.GetString2(13943), SalePrice9.ToString(),
                                    StringTable.GetString2(13943), SalePrice10.ToString(),
                                    StringTable.GetString2(97386) });
                                int rqw = SQLDBManger.getDbHelper(DbName).ExecuteSql(insert_ptype_detail.ToString());

                            }
                        }
                        catch
                        {
                        }

                    }
                }



                // Unit 2 is handled inside one try. Any failure here skips both the unit text and
                // the unit-2 price row, and unit 3 and the images still run.
                if (p.Unit2.Trim() != "")
                {
                    try
                    {
                        // Joins a fixed fragment, Unit2, a separator, UnitRate2 and Unit1. For
                        // example, "box", "12" and "pc" give the fragment, "box", the separator,
                        // then "12pc".
                        minSalePrice = string.Concat(StringTable.GetString2(13187), p.Unit2, StringTable.GetString2(1820326), p.UnitRate2, p.Unit1);
                        strNewStock = new StringBuilder();
                        // Writes the unit text to the main record, found by PtypeID.
                        strNewStock.Append(string.Concat(StringTable.GetString2(1820329), SqlSafe(minSalePrice), StringTable.GetString2(1286389), SqlSafe(p.PtypeID), StringTable.GetString2(4510)));
                        int unit_result = SQLDBManger.getDbHelper(DbName).ExecuteSql(strNewStock.ToString());
                        double d_salepricel1 = 0;
                        double d_salepricel2 = 0;
                        double d_salepricel3 = 0;
                        double d_salepricel4 = 0;
                        double d_salepricel5 = 0;
                        double d_salepricel6 = 0;
                        double d_salepricel7 = 0;
                        double d_salepricel8 = 0;
                        double d_salepricel9 = 0;
                        double d_salepricel10 = 0;

                        // Same scaling as the unit-2 row in InsertPtype: each price is multiplied
                        // by UnitRate2, and an empty value on either side counts as 0.
                        d_salepricel1 = double.Parse(p.SalePrice1.ToString() == "" ? "0" : (p.SalePrice1.ToString())) * double.Parse(p.UnitRate2.ToString() == "" ? "0" : p.UnitRate2.ToString());
                        d_salepricel2 = double.Parse(p.SalePrice2.ToString() == "" ? "0" : p.SalePrice2.ToString()) * double.Parse(p.UnitRate2.ToString() == "" ? "0" : p.UnitRate2.ToString());
                        d_salepricel3 = double.Parse(p.SalePrice3.ToString() == "" ? "0" : p.SalePrice3.ToString()) * double.Parse(p.UnitRate2.ToString() == "" ? "0" : p.UnitRate2.ToString());
                        d_salepricel4 = double.Parse(p.SalePrice4.ToString() == "" ? "0" : p.SalePrice4.ToString()) * double.Parse(p.UnitRate2.ToString() == "" ? "0" : p.UnitRate2.ToString());
                        d_salepricel5 = double.Parse(p.SalePrice5.ToString() == "" ? "0" : p.SalePrice5.ToString()) * double.Parse(p.UnitRate2.ToString() == "" ? "0" : p.UnitRate2.ToString());
                        d_salepricel6 = double.Parse(p.SalePrice6.ToString() == "" ? "0" : p.SalePrice6.ToString()) * double.Parse(p.UnitRate2.ToString() == "" ? "0" : p.UnitRate2.ToString());
                        d_salepricel7 = double.Parse(p.SalePrice7.ToString() == "" ? "0" : p.SalePrice7.ToString()) * double.Parse(p.UnitRate2.ToString() == "" ? "0" : p.UnitRate2.ToString());
                        d_salepricel8 = double.Parse(p.SalePrice8.ToString() == "" ? "0" : p.SalePrice8.ToString()) * double.Parse(p.UnitRate2.ToString() == "" ? "0" : p.UnitRate2.ToString());
                        d_salepricel9 = double.Parse(p.SalePrice9.ToString() == "" ? "0" : p.SalePrice9.ToString()) * double.Parse(p.UnitRate2.ToString() == "" ? "0" : p.UnitRate2.ToString());
                        d_salepricel10 = double.Parse(p.SalePrice10.ToString() == "" ? "0" : p.SalePrice10.ToString()) * double.Parse(p.UnitRate2.ToString() == "" ? "0" : p.UnitRate2.ToString());
                        double d_RetailPrice = double.Parse(p.RetailPrice.ToString() == "" ? "0" : p.RetailPrice.ToString()) * double.Parse(p.UnitRate2.ToString() == "" ? "0" : p.UnitRate2.ToString());

                        // Checks for an existing unit-2 row for this item, using a different
                        // suffix from the unit-1 check, to choose between update and insert.
                        string strEqualUnit = string.Concat(StringTable.GetString2(1819702), SqlSafe(p.PtypeID), StringTable.GetString2(1820388));
                        DataTable dtEqualUnit = SQLDBManger.getDbHelper(DbName).Query(strEqualUnit).Tables[0];
                        if (dtEqualUnit.Rows.Count > 0)
                        {
                            try
                            {
                                // Besides the scaled prices, the update also refreshes the unit
                                // name and the rate on the existing row.
                                string update_ptype_detail = string.Concat(new object[] {
                                    StringTable.GetString2(1819830), d_RetailPrice,
                                    StringTable.GetString2(1820423), SqlSafe(p.UnitRate2),
                                    StringTable.GetString2(1820448), SqlSafe(p.Unit2),
                                    StringTable.GetString2(1819973), d_salepricel1,
                                    StringTable.GetString2(1820006), d_salepricel2,
                                    StringTable.GetString2(1820037), d_salepricel3,
                                    StringTable.GetString2(1820068), d_salepricel4,
                                    StringTable.GetString2(1820099), d_salepricel5,
                                    StringTable.GetString2(1820130), d_salepricel6,
                                    StringTable.GetString2(1820161), d_salepricel7,
                                    StringTable.GetString2(1820192), d_salepricel8,
                                    StringTable.GetString2(1820223), d_salepricel9,
                                    StringTable.GetString2(1820254), d_salepricel10,
                                    StringTable.GetString2(1820287), SqlSafe(p.PtypeID),
                                    StringTable.GetString2(1820479) });
                                int yy = SQLDBManger.getDbHelper(DbName).ExecuteSql(update_ptype_detail.ToString());
                            }
                            catch
                            {
                            }
                        }
                        else
                        {
                            try
                            {
                                StringBuilder str_insert_ptype_detail = new StringBuilder();
                                str_insert_ptype_detail.Append(string.Concat(new object[] {
                                    StringTable.GetString2(1818671), d_RetailPrice,
                                    StringTable.GetString2(13943), SqlSafe(p.PtypeID),
                                    StringTable.GetString2(1819081), SqlSafe(p.Unit2.ToString().Trim()),
                                    StringTable.GetString2(13943), SqlSafe(p.UnitRate2.ToString() == "" ? "0" : p.UnitRate2.ToString()),
                                    StringTable.GetString2(13943), d_salepricel1.ToString(),
                                    StringTable.GetString2(13943), d_salepricel2.ToString(),
                                    StringTable.GetString2(13943), d_salepricel3.ToString(),
                                    StringTable.GetString2(13943), d_salepricel4.ToString(),
                                    StringTable.GetString2(13943), d_salepricel5.ToString(),
                                    StringTable.GetString2(13943), d_salepricel6.ToString(),
                                    StringTable.GetString2(13943), d_salepricel7.ToString(),
                                    StringTable.GetString2(13943), d_salepricel8.ToString(),
                                    StringTable.GetString2(13943), d_salepricel9.ToString(),
                                    StringTable.GetString2(13943), d_salepricel10.ToString(),
                                    StringTable.GetString2(97386) }));
                                int rqw = SQLDBManger.getDbHelper(DbName).ExecuteSql(str_insert_ptype_detail.ToString());
                            }
                            catch
                            {
                            }
                        }
                    }
                    catch
                    {
                    }
                }
                // Unit 3 follows the same pattern as unit 2, with its own try block and its own
                // unit text.
                if (p.Unit3.Trim() != "")
                {
                    try
                    {
                        minSalePrice = string.Concat(new object[] {
                            StringTable.GetString2(13187), p.Unit3,
                            StringTable.GetString2(1820326), Convert.ToDouble(p.UnitRate3) / Convert.ToDouble(p.UnitRate2), p.Unit1,
                            StringTable.GetString2(1820326), p.UnitRate2, p.Unit1 });
                        strNewStock = new StringBuilder();
                        strNewStock.Append(string.Concat(StringTable.GetString2(1820329), SqlSafe(minSalePrice), StringTable.GetString2(1286389), SqlSafe(p.PtypeID), StringTable.GetString2(4510)));
                        int unit_result = SQLDBManger.getDbHelper(DbName).ExecuteSql(strNewStock.ToString());
                        double d_salepricel1 = 0;
                        double d_salepricel2 = 0;
                        double d_salepricel3 = 0;
                        double d_salepricel4 = 0;
                        double d_salepricel5 = 0;
                        double d_salepricel6 = 0;
                        double d_salepricel7 = 0;
                        double d_salepricel8 = 0;
                        double d_salepricel9 = 0;
                        double d_salepricel10 = 0;

                        // Prices are scaled by UnitRate3 on the base price, as in InsertPtype.
                        d_salepricel1 = double.Parse(p.SalePrice1.ToString() == "" ? "0" : (p.SalePrice1.ToString())) * double.Parse(p.UnitRate3.ToString() == "" ? "0" : p.UnitRate3.ToString());
                        d_salepricel2 = double.Parse(p.SalePrice2.ToString() == "" ? "0" : p.SalePrice2.ToString()) * double.Parse(p.UnitRate3.ToString() == "" ? "0" : p.UnitRate3.ToString());
                        d_salepricel3 = double.Parse(p.SalePrice3.ToString() == "" ? "0" : p.SalePrice3.ToString()) * double.Parse(p.UnitRate3.ToString() == "" ? "0" : p.UnitRate3.ToString());
                        d_salepricel4 = double.Parse(p.SalePrice4.ToString() == "" ? "0" : p.SalePrice4.ToString()) * double.Parse(p.UnitRate3.ToString() == "" ? "0" : p.UnitRate3.ToString());
                        d_salepricel5 = double.Parse(p.SalePrice5.ToString() == "" ? "0" : p.SalePrice5.ToString()) * double.Parse(p.UnitRate3.ToString() == "" ? "0" : p.UnitRate3.ToString());
                        d_salepricel6 = double.Parse(p.SalePrice6.ToString() == "" ? "0" : p.SalePrice6.ToString()) * double.Parse(p.UnitRate3.ToString() == "" ? "0" : p.UnitRate3.ToString());
                        d_salepricel7 = double.Parse(p.SalePrice7.ToString() == "" ? "0" : p.SalePrice7.ToString()) * double.Parse(p.UnitRate3.ToString() == "" ? "0" : p.UnitRate3.ToString());
                        d_salepricel8 = double.Parse(p.SalePrice8.ToString() == "" ? "0" : p.SalePrice8.ToString()) * double.Parse(p.UnitRate3.ToString() == "" ? "0" : p.UnitRate3.ToString());
                        d_salepricel9 = double.Parse(p.SalePrice9.ToString() == "" ? "0" : p.SalePrice9.ToString()) * double.Parse(p.UnitRate3.ToString() == "" ? "0" : p.UnitRate3.ToString());
                        d_salepricel10 = double.Parse(p.SalePrice10.ToString() == "" ? "0" : p.SalePrice10.ToString()) * double.Parse(p.UnitRate3.ToString() == "" ? "0" : p.UnitRate3.ToString());
                        double d_RetailPrice = double.Parse(p.RetailPrice.ToString() == "" ? "0" : p.RetailPrice.ToString()) * double.Parse(p.UnitRate3.ToString() == "" ? "0" : p.UnitRate3.ToString());

                        // Looks for the existing unit-3 row with a third suffix, again choosing
                        // between update and insert.
                        string strEqualUnit = string.Concat(StringTable.GetString2(1819702), SqlSafe(p.PtypeID), StringTable.GetString2(1820512));
                        DataTable dtEqualUnit = SQLDBManger.getDbHelper(DbName).Query(strEqualUnit).Tables[0];
                        if (dtEqualUnit.Rows.Count > 0)
                        {
                            try
                            {
                                string update_ptype_detail = string.Concat(new object[] {
                                    StringTable.GetString2(1819830), d_RetailPrice,
                                    StringTable.GetString2(1820423), SqlSafe(p.UnitRate3),
                                    StringTable.GetString2(1820547), SqlSafe(p.Unit3),
                                    StringTable.GetString2(1819973), d_salepricel1,
                                    StringTable.GetString2(1820006), d_salepricel2,
                                    StringTable.GetString2(1820037), d_salepricel3,
                                    StringTable.GetString2(1820068), d_salepricel4,
                                    StringTable.GetString2(1820099), d_salepricel5,
                                    StringTable.GetString2(1820130), d_salepricel6,
                                    StringTable.GetString2(1820161), d_salepricel7,
                                    StringTable.GetString2(1820192), d_salepricel8,
                                    StringTable.GetString2(1820223), d_salepricel9,
                                    StringTable.GetString2(1820254), d_salepricel10,
                                    StringTable.GetString2(1820287), SqlSafe(p.PtypeID),
                                    StringTable.GetString2(1820580) });
                                int yy = SQLDBManger.getDbHelper(DbName).ExecuteSql(update_ptype_detail.ToString());
                            }
                            catch
                            {
                            }
                        }
                        else
                        {
                            try
                            {
                                string insert_ptype_detail = string.Concat(new object[] {
                                    StringTable.GetString2(1819096), d_RetailPrice,
                                    StringTable.GetString2(13943), SqlSafe(p.PtypeID),
                                    StringTable.GetString2(1819508), SqlSafe(p.Unit3.Trim()),
                                    StringTable.GetString2(13943), SqlSafe(p.UnitRate3.ToString() == "" ? "0" : p.UnitRate3.ToString()),
                                    StringTable.GetString2(13943), d_salepricel1.ToString(),
                                    StringTable.GetString2(13943), d_salepricel2.ToString(),
                                    StringTable.GetString2(13943), d_salepricel3.ToString(),
                                    StringTable.GetString2(13943), d_salepricel4.ToString(),
                                    StringTable.GetString2(13943), d_salepricel5.ToString(),
                                    StringTable.GetString2(13943), d_salepricel6.ToString(),
                                    StringTable.GetString2(13943), d_salepricel7.ToString(),
                                    StringTable.GetString2(13943), d_salepricel8.ToString(),
                                    StringTable.GetString2(13943), d_salepricel9.ToString(),
                                    StringTable.GetString2(13943), d_salepricel10.ToString(),
                                    StringTable.GetString2(97386) });
                                int rqw = SQLDBManger.getDbHelper(DbName).ExecuteSql(insert_ptype_detail.ToString());
                            }
                            catch
                            {
                            }
                        }
                    }
                    catch
                    {
                    }



                }

                // The escaped item id is computed once and reused in every image statement of the
                // loop.
                string Gtypeidstr = SqlSafe(p.PtypeID);
                DataTable dalt = new DataTable();
                dalt = BillAuditPhoneInterface.ToDataTable(p.ImageList);
                int rowNum = dalt.Rows.Count;
                for (int j = 0; j < dalt.Rows.Count; j++)
                {

                    if (!string.IsNullOrEmpty(dalt.Rows[j]["Picture"].ToString().Trim()))
                    {
                        byte[] bytes = Convert.FromBase64String(dalt.Rows[j]["Picture"].ToString().Trim());
                        MemoryStream ms = new MemoryStream(bytes);
                        System.Drawing.Bitmap bmp = (System.Drawing.Bitmap)System.Drawing.Image.FromStream(ms);

                        //保存图片到服务器，为了压缩
                        string serverPath = string.Concat(HttpRuntime.AppDomainAppPath, StringTable.GetString2(1288312));//图片保存路径
                        if (!Directory.Exists(serverPath))
                        {
                            DirectoryInfo dd = Directory.CreateDirectory(serverPath);
                        }

                        // Unlike InsertPtype, the file name ends with RowFlag rather than the list
                        // position. For example, "Tea", "A01" and RowFlag "2" give "TeaA012", so
                        // resending the same RowFlag writes over the same file.
                        string imageName = CheckImageFileName(string.Concat(p.FullName, p.UserCode, dalt.Rows[j]["RowFlag"].ToString()));
                        string saveServerPath = string.Concat(new string[] { HttpRuntime.AppDomainAppPath, StringTable.GetString2(1288341), imageName, StringTable.GetString2(1288393) });//服务器路径
                        string sendServerPath = string.Concat(new string[] { StringTable.GetString2(1288402), imageName, StringTable.GetString2(1288393) });//客户端下载路径
                        bmp.Save(HttpContext.Current.Server.MapPath(sendServerPath));
                        bmp.Dispose();
                        //read file
                        System.IO.FileStream fileOnDisk = new FileStream(saveServerPath, FileMode.Open);
                        byte[] file = new Byte[(int)fileOnDisk.Length];
                        BinaryReader br = new BinaryReader(fileOnDisk);
                        file = br.ReadBytes(Convert.ToInt32(fileOnDisk.Length));
                        br.Close();



                        #region



                        try
                        {
                            // The image row is updated or inserted by id and RowFlag, exactly as
                            // in InsertPtype.
                            string q_p_Image = string.Concat(StringTable.GetString2(1288433), Gtypeidstr, StringTable.GetString2(1288534), SqlSafe(dalt.Rows[j]["RowFlag"].ToString()), StringTable.GetString2(4510));

                            DataTable dta_queary_p_image = SQLDBManger.getDbHelper(DbName).Query(q_p_Image).Tables[0];
                            if (dta_queary_p_image.Rows.Count > 0)
                            {
                                q_p_Image = string.Concat(StringTable.GetString2(1288569), Gtypeidstr, StringTable.GetString2(1288696), SqlSafe(dalt.Rows[j]["RowFlag"].ToString()), StringTable.GetString2(4510));
                            }
                            else
                                q_p_Image = string.Format(StringTable.GetString2(1288731), Gtypeidstr, SqlSafe(dalt.Rows[j]["RowFlag"].ToString()), System.DateTime.Now.ToString());

                            int q_p_image_result = SQLDBManger.getDbHelper(DbName).Writre(q_p_Image, file);
                        }
                        catch
                        {
                        }
                        #endregion



                        #region  //插入Blob

                        try
                        {
                            // Three cases follow. A link whose blob still exists gets the blob
                            // overwritten. A link whose blob is gone is deleted and rebuilt. No
                            // link at all gets a new blob and a new link.
                            string q_p_ImageBlob = string.Concat(new object[] {
                                StringTable.GetString2(1616148), Gtypeidstr,
                                StringTable.GetString2(1616257), int.Parse(dalt.Rows[j]["RowFlag"].ToString().Trim()) - 1, //数据库从0开始
                                StringTable.GetString2(4510) });
                            DataTable dta_query_image_blob = SQLDBManger.getDbHelper(DbName).Query(q_p_ImageBlob).Tables[0];
                            if (dta_query_image_blob.Rows.Count > 0)
                            {
                                q_p_ImageBlob = string.Concat(StringTable.GetString2(1616294), dta_query_image_blob.Rows[0][StringTable.GetString2(1616369)].ToString().Trim(), StringTable.GetString2(3548));
                                // A second query confirms that the blob the link points to is
                                // still present before it is updated.
                                DataTable dta_query_image_data = SQLDBManger.getDbHelper(DbName).Query(q_p_ImageBlob).Tables[0];
                                if (dta_query_image_data.Rows.Count > 0)
                                {
                                    q_p_ImageBlob = string.Concat(StringTable.GetString2(1616394), dta_query_image_blob.Rows[0][StringTable.GetString2(1616369)].ToString().Trim(), StringTable.GetString2(3548));
                                    int update_result = SQLDBManger.getDbHelper(DbName).Writre(q_p_ImageBlob, file);
                                }
                                else
                                {
                                    // The old link for this id and index is deleted before the new
                                    // blob and link are written, so the index keeps a single link.
                                    q_p_ImageBlob = string.Concat(new object[] {
                                        StringTable.GetString2(1616489), Gtypeidstr,
                                        StringTable.GetString2(1616570), int.Parse(dalt.Rows[j]["RowFlag"].ToString().Trim()) - 1, //数据库从0开始
                                        StringTable.GetString2(22013) });
                                    int delete_result = SQLDBManger.getDbHelper(DbName).ExecuteSql(q_p_ImageBlob);
                                    q_p_ImageBlob = string.Format(StringTable.GetString2(1616609), Gtypeidstr);
                                    int blob_result = SQLDBManger.getDbHelper(DbName).Writre(q_p_ImageBlob, file);
                                    // As in InsertPtype, the new blob id is read back after the
                                    // insert, and an empty result gives 1.
                                    int imageId = 0;
                                    string strQueryImageId = StringTable.GetString2(1616700);
                                    DataTable dtImageId = SQLDBManger.getDbHelper(DbName).Query(strQueryImageId).Tables[0];
                                    if (dtImageId.Rows.Count > 0)
                                    {
                                        imageId = int.Parse(dtImageId.Rows[0][0].ToString());
                                    }
                                    else
                                    {
                                        imageId++;
                                    }
                                    q_p_ImageBlob = string.Concat(new object[] {
                                        StringTable.GetString2(1616807), Gtypeidstr,
                                        StringTable.GetString2(13943), int.Parse(dalt.Rows[j]["RowFlag"].ToString().Trim()) - 1, //数据库从0开始
                                        StringTable.GetString2(13943), imageId,
                                        StringTable.GetString2(97386) });
                                    int link_result = SQLDBManger.getDbHelper(DbName).Writre(q_p_ImageBlob, file);
                                }
                            }
                            else
                            {
                                try
                                {
                                    // The path for no existing link has its own try, so a failure
                                    // here is absorbed before it reaches the enclosing blob block.
                                    q_p_ImageBlob = string.Format(StringTable.GetString2(1616609), Gtypeidstr);
                                    int blob_result = SQLDBManger.getDbHelper(DbName).Writre(q_p_ImageBlob, file);
                                    int imageId = 0;
                                    string strQueryImageId = StringTable.GetString2(1616700);
                                    DataTable dtImageId = SQLDBManger.getDbHelper(DbName).Query(strQueryImageId).Tables[0];
                                    if (dtImageId.Rows.Count > 0)
                                    {
                                        imageId = int.Parse(dtImageId.Rows[0][0].ToString());
                                    }
                                    else
                                    {
                                        imageId++;
                                    }
                                    q_p_ImageBlob = string.Concat(new object[] {
                                        StringTable.GetString2(1616807), Gtypeidstr,
                                        StringTable.GetString2(13943), int.Parse(dalt.Rows[j]["RowFlag"].ToString().Trim()) - 1, //数据库从0开始
                                        StringTable.GetString2(13943), imageId,
                                        StringTable.GetString2(97386) });
                                    int link_result = SQLDBManger.getDbHelper(DbName).Writre(q_p_ImageBlob, file);
                                }
                                catch
                                {
                                }
                            }
                        }
                        catch
                        {
                        }
                        #endregion



                    }

                }
            }
            catch
            {
                // A bare throw keeps the original exception and stack trace for the caller.
                throw;
            }

            // Returns a fixed StringTable value whenever no exception escaped, even if some inner
            // price or image writes failed silently.
            return StringTable.GetString2(1238423);
        }





        #endregion


        #region 离线价格数据

        /// <summary>
        /// Prepares work tables, then copies a series of result sets into the SQLite target named
        /// by connectstr. Each step stops the method with false at its first failure: ExecuteSql
        /// returning a negative number, sql_table_run returning false, or SQLiteDataFill returning
        /// false. The last fill's result is the return value. EditionName chooses which preparation
        /// statements run, while a value read from the database chooses the first two fill queries.
        /// </summary>
        public override bool Belrator_PriceType_BasicInfoData_FillSqlite(string DbName, string connectstr, string typeid, string EditionName)
        {
            // Starts at -1, and every ExecuteSql result below is read as failure when it is
            // negative.
            int result = -1;
            bool fillResult = false;
            StringBuilder strSql = new StringBuilder();
            strSql.Append(StringTable.GetString2(1324147));
            // True only when EditionName exactly equals one of four StringTable values (ordinal,
            // case-sensitive comparison). The flag is used twice: it picks the first statement set
            // and it gates an extra preparation step.
            bool isListedEdition = EditionName == StringTable.GetString2(460)
                                   || EditionName == StringTable.GetString2(475)
                                   || EditionName == StringTable.GetString2(490)
                                   || EditionName == StringTable.GetString2(505);
            if (isListedEdition)
            {
                strSql.Append(StringTable.GetString2(1764323));
                strSql.Append(StringTable.GetString2(1764471));
                strSql.Append(StringTable.GetString2(1764685));
                strSql.Append(StringTable.GetString2(1765003));
            }
            else
            {
                // For other editions, one repeated fragment alternates with six different
                // statements, and a final one is added, all sent as a single batch.
                strSql.Append(StringTable.GetString2(1324219));
                strSql.Append(StringTable.GetString2(1765201));
                strSql.Append(StringTable.GetString2(1324219));
                strSql.Append(StringTable.GetString2(1765290));
                strSql.Append(StringTable.GetString2(1324219));
                strSql.Append(StringTable.GetString2(1765379));
                strSql.Append(StringTable.GetString2(1324219));
                strSql.Append(StringTable.GetString2(1765468));
                strSql.Append(StringTable.GetString2(1324219));
                strSql.Append(StringTable.GetString2(1765557));
                strSql.Append(StringTable.GetString2(1324219));
                strSql.Append(StringTable.GetString2(1765646));
                strSql.Append(StringTable.GetString2(1324219));
                strSql.Append(StringTable.GetString2(1648128));
            }
            // The first batch is sent as one string, so any failing part returns false before
            // later steps run.
            result = SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql.ToString());
            if (result < 0)
            {
                return fillResult;
            }

            // Setting Length to 0 empties the builder for the next statement without allocating a
            // new one.
            strSql.Length = 0;
            strSql.Append(StringTable.GetString2(1325110));
            result = SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql.ToString());
            if (result < 0)
            {
                return fillResult;
            }

            // Only the four listed editions run this extra statement between the second step and
            // the clearing step.
            if (isListedEdition)
            {
                strSql.Length = 0;
                strSql.Append(StringTable.GetString2(1765737));
                result = SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql.ToString());
                if (result < 0)
                {
                    return fillResult;
                }
            }

            strSql = new StringBuilder();
            strSql.Append(StringTable.GetString2(1648302));
            strSql.Append(StringTable.GetString2(1325588));
            strSql.Append(StringTable.GetString2(1325726));
            // This result is not checked, so the clearing step never ends the method on its own.
            int clear_result = SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql.ToString());

            strSql = new StringBuilder();
            strSql.Append(StringTable.GetString2(1325906));
            // The current time is formatted with a StringTable pattern and embedded as literal
            // text in the statement.
            strSql.Append(string.Concat(StringTable.GetString2(1766131), DateTime.Now.ToString(StringTable.GetString2(21939)), StringTable.GetString2(1766291)));
            strSql.Append(StringTable.GetString2(1766340));
            strSql.Append(StringTable.GetString2(1326531));
            strSql.Append(StringTable.GetString2(1766465));
            result = SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql.ToString());
            if (result < 0)
            {
                return fillResult;
            }

            // sql_table_run returns a bool rather than a row count, so success is tested directly.
            fillResult = SQLDBManger.getDbHelper(DbName).sql_table_run(StringTable.GetString2(1326936));
            if (!fillResult)
            {
                return fillResult;
            }

            string fillSql = "";
            string fillSqlDetail = "";
            // The first cell of this query chooses between six pairs of header and detail fill
            // queries. The cases are an empty value, two pairs of alternatives, one single value,
            // any other value, and no rows at all.
            string strQueryEdition = StringTable.GetString2(401592);
            DataTable dtEdition = SQLDBManger.getDbHelper(DbName).Query(strQueryEdition).Tables[0];
            if (dtEdition.Rows.Count > 0)
            {
                if (dtEdition.Rows[0][0].ToString() == "")
                {
                    fillSql = StringTable.GetString2(1649341);
                    fillSqlDetail = StringTable.GetString2(1650333);
                }
                else if (dtEdition.Rows[0][0].ToString() == StringTable.GetString2(401732) || dtEdition.Rows[0][0].ToString() == StringTable.GetString2(1651091))
                {
                    fillSql = StringTable.GetString2(1651100);
                    fillSqlDetail = StringTable.GetString2(1652080);
                }
                else if (dtEdition.Rows[0][0].ToString() == StringTable.GetString2(1652762))
                {
                    fillSql = StringTable.GetString2(1652779);
                    fillSqlDetail = StringTable.GetString2(1654023);
                }
                else if (dtEdition.Rows[0][0].ToString() == StringTable.GetString2(490082) || dtEdition.Rows[0][0].ToString() == StringTable.GetString2(402204))
                {
                    fillSql = StringTable.GetString2(1655957);
                    fillSqlDetail = StringTable.GetString2(1657007);
                }
                else
                {
                    fillSql = StringTable.GetString2(1657755);
                    fillSqlDetail = StringTable.GetString2(1658751);
                }
            }
            else
            {
                fillSql = StringTable.GetString2(1659447);
                fillSqlDetail = StringTable.GetString2(1660373);
            }

            // The header query is filled before the detail query. Each call passes the helper, the
            // query, a target table name, connectstr and EditionName to SQLiteFill.
            fillResult = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), fillSql, StringTable.GetString2(1328826), connectstr, EditionName);
            if (!fillResult)
            {
                return false;
            }
            fillResult = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), fillSqlDetail, StringTable.GetString2(1327765), connectstr, EditionName);
            if (!fillResult)
            {
                return false;
            }

            // The remaining ten fills use fixed queries. They run in order, and the first false
            // return stops the sequence.
            fillSql = StringTable.GetString2(1766532);
            fillResult = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), fillSql, StringTable.GetString2(1329835), connectstr, EditionName);
            if (!fillResult)
            {
                return false;
            }

            fillSql = StringTable.GetString2(1767660);
            fillResult = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), fillSql, StringTable.GetString2(1334353), connectstr, EditionName);
            if (!fillResult)
            {
                return false;
            }

            fillSql = StringTable.GetString2(1662313);
            fillResult = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), fillSql, StringTable.GetString2(1335857), connectstr, EditionName);
            if (!fillResult)
            {
                return false;
            }

            fillSql = StringTable.GetString2(1768796);
            fillResult = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), fillSql, StringTable.GetString2(1338582), connectstr, EditionName);
            if (!fillResult)
            {
                return false;
            }

            fillSql = StringTable.GetString2(1820613);
            fillResult = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), fillSql, StringTable.GetString2(1343663), connectstr, EditionName);
            if (!fillResult)
            {
                return false;
            }

            fillSql = StringTable.GetString2(1664491);
            fillResult = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), fillSql, StringTable.GetString2(1344982), connectstr, EditionName);
            if (!fillResult)
            {
                return false;
            }

            fillSql = StringTable.GetString2(1664983);
            fillResult = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), fillSql, StringTable.GetString2(1345775), connectstr, EditionName);
            if (!fillResult)
            {
                return false;
            }

            fillSql = StringTable.GetString2(1665335);
            fillResult = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), fillSql, StringTable.GetString2(1346586), connectstr, EditionName);
            if (!fillResult)
            {
                return false;
            }

            fillSql = StringTable.GetString2(1665697);
            fillResult = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), fillSql, StringTable.GetString2(1666041), connectstr, EditionName);
            if (!fillResult)
            {
                return false;
            }

            fillSql = StringTable.GetString2(1771382);
            fillResult = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), fillSql, StringTable.GetString2(1348266), connectstr, EditionName);
            if (!fillResult)
            {
                return false;
            }

            // The result of this last fill is returned as is, so a true result here means every
            // earlier step also succeeded.
            fillSql = StringTable.GetString2(1666910);
            fillResult = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), fillSql, StringTable.GetString2(1348695), connectstr, EditionName);
            return fillResult;
        }

        #endregion


        #region 统计中心
        /// <summary>
        /// 往来单位报表
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="STypeID_"></param>
        /// <param name="BTypeID_"></param>
        /// <param name="j"></param>
        /// <param name="CountNub"></param>
        /// <param name="UserId"></param>
        /// <param name="BNum"></param>
        /// <returns></returns>
        public override DataTable GetBTypeAPTotalReport(string DbName, string STypeID_, string BTypeID_, int j, string CountNub, string UserId, string BNum) //往来单位报表
        {
            // getUserPower runs first and takes BNum by ref. The BNum tested below is therefore
            // whatever getUserPower leaves, not necessarily the caller's argument.
            getUserPower(DbName, UserId, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);

            DataTable dt = new DataTable();
            StringBuilder strSelBTypeAPTotalReport = new StringBuilder();

            string st = "";
            string str = "";
            // Two cases use the same fixed pair of filter fragments: one specific UserId value, or
            // a BNum equal to one StringTable value. Every other user gets filters built around
            // their escaped UserId.
            if (UserId == StringTable.GetString2(28461))//admin特殊超级用户
            {
                st = StringTable.GetString2(1389580);
                str = StringTable.GetString2(392340);
            }
            else if (BNum == StringTable.GetString2(13187))
            {
                st = StringTable.GetString2(1389580);
                str = StringTable.GetString2(392340);
            }
            else
            {
                st = string.Concat(StringTable.GetString2(1389599), SqlSafe(UserId), StringTable.GetString2(3548));
                str = string.Concat(StringTable.GetString2(1567993), SqlSafe(UserId), StringTable.GetString2(1389901));
            }

            strSelBTypeAPTotalReport.Length = 0;
            strSelBTypeAPTotalReport.Append(StringTable.GetString2(1568125));
            strSelBTypeAPTotalReport.Append(StringTable.GetString2(1568311));
            strSelBTypeAPTotalReport.Append(StringTable.GetString2(1568695));
            strSelBTypeAPTotalReport.Append(StringTable.GetString2(1569033));
            strSelBTypeAPTotalReport.Append(StringTable.GetString2(1569417));
            // st is placed at one point in the query and str at another. Changing either branch
            // above changes both the unrestricted and the per-user form.
            strSelBTypeAPTotalReport.Append(string.Concat(StringTable.GetString2(1394530), st, StringTable.GetString2(1569753)));
            // j is written as a plain integer, and BTypeID_ is escaped each time it appears,
            // including twice in the final clause.
            strSelBTypeAPTotalReport.Append(string.Concat(new object[] {
                StringTable.GetString2(1569782), SqlSafe(BTypeID_),
                StringTable.GetString2(1352015), j,
                StringTable.GetString2(1569849), str,
                StringTable.GetString2(1570109) }));
            strSelBTypeAPTotalReport.Append(string.Concat(new object[] {
                StringTable.GetString2(1570178), SqlSafe(BTypeID_),
                StringTable.GetString2(1352015), j,
                StringTable.GetString2(1570249) }));
            strSelBTypeAPTotalReport.Append(string.Concat(
                StringTable.GetString2(1392386), SqlSafe(BTypeID_),
                StringTable.GetString2(1570316), SqlSafe(BTypeID_),
                StringTable.GetString2(1570349)));
            // sql_table fills dt with the joined query and returns it. That table is passed back
            // to the caller as is.
            dt = SQLDBManger.getDbHelper(DbName).sql_table(strSelBTypeAPTotalReport.ToString(), dt);

            return dt;
        }




        #endregion


        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, for example
        /// "O'Brien" becomes "O''Brien". Null is returned as null. Nothing else is changed, so
        /// numbers placed outside quotes get no effect from it.
        /// </summary>
        private static string SqlSafe(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Rejects null, names containing any character from Path.GetInvalidFileNameChars such as
        /// path separators, and names that are empty or made only of dots. For example, ".." trims
        /// to "" and is rejected. Accepted names are returned unchanged, and a rejected name throws
        /// ArgumentException.
        /// </summary>
        private static string CheckImageFileName(string fileName)
        {
            if (fileName == null || fileName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || fileName.Trim('.').Length == 0)
            {
                throw new ArgumentException("Invalid image file name.");
            }
            return fileName;
        }


    }





}
