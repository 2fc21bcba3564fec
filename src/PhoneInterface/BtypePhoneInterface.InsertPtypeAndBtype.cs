/*
 * Creates goods (PType) and customer (BType) records and lists serial-number rows, running SQL
 * against the database that SQLDBManger.getDbHelper returns for DbName. InsertPtype turns a JSON
 * request into a parameterized PType insert, then, once the new identity is confirmed, writes one
 * PcScalePriceItem row per filled unit with prices scaled by that unit's rate, and stores each
 * base64 image as a file and as bytes in T_Image_Save and T_Image. AddBtype copies numses from a
 * BType row sharing the ParID, inserts the customer, looks up an Etype ParID and hands it to
 * customer-update helpers. Other queries embed values as text with quotes doubled.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using DBUtility;
using DBUtility.DBManager;
using System.Text;
using System.IO;
using System.Drawing;
using System.Web;

namespace DBUtility.PhoneInterface
{
    /// <summary>
    /// Overrides the phone-service entry points of PhoneBillAuditService; there are no fields, so
    /// every call works only from its arguments and the database chosen by DbName.
    /// </summary>
    class BtypePhoneInterface : PhoneBillAuditService
    {
        public BtypePhoneInterface()
        {

        }
        /// <summary>
        /// Returns the new PType identity as a string, or an empty string when the MCode check
        /// after the insert does not find exactly one row; in that case the PType row stays written
        /// but no prices or images are stored. Failures while writing prices or images are
        /// swallowed, so a returned id does not mean those rows exist.
        /// </summary>
        public override string InsertPtype(string DbName, string BelratorValue)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            DataTable dt = new DataTable();
            // Malformed JSON makes the deserializer throw here, before any database write, and the
            // exception leaves the method.
            Model.JsonClass.InsertP reqS = (Model.JsonClass.InsertP)Newtonsoft.Json.JsonConvert.DeserializeObject(BelratorValue, typeof(Model.JsonClass.InsertP));
          
            Dictionary<string, object> lst = new Dictionary<string, object>();

            // Each key must match a @parameter in the INSERT below; adding a column means adding a
            // key here and a name to both the column list and the VALUES list. Request fields are
            // mixed with fixed defaults, mostly "0" or empty strings.
            lst["ParID"] = reqS.Parid;
            lst["ETypeID"] = "125";
            lst["FullName"] = reqS.FullName;
            lst["BTypeID_Brand"] = reqS.BTypeID;
            lst["OrderCodeKey"] = "";
            lst["Switch"] = "0";
            lst["Type"] = "大概9";
            lst["Name"] = reqS.FullName;
            lst["MCode"] = reqS.UserCode;
            lst["Standard"] = reqS.Standard;
            lst["SubType"] = reqS.Type;
            lst["Area"] = reqS.Area;
            lst["Unit1"] = reqS.Unit1;
            lst["Unit2"] = reqS.Unit2;
            lst["Unit3"] = reqS.Unit3;
            lst["Title1"] = "";
            // An empty rate is sent as "1" so the stored conversion rate never ends up blank; for
            // example UnitRate2 "12" is stored as is, while "" becomes "1".
            lst["UnitRate2"] = (reqS.UnitRate2.ToString() == "" ? "1" : reqS.UnitRate2);
            lst["UnitRate3"] = (reqS.UnitRate3.ToString() == "" ? "1" : reqS.UnitRate3);
            lst["Title4"] = "0";
            lst["Title5"] = "0";
            lst["Title6"] = "0";
            lst["Comment"] = reqS.Comment;
            lst["NamePY"] = reqS.NamePy;
            lst["SalePrice1"] = reqS.SalePrice1;
            lst["SalePrice2"] = reqS.SalePrice2;
            lst["SalePrice3"] = reqS.SalePrice3;
            lst["SalePrice4"] = reqS.SalePrice4;
            lst["SalePrice5"] = reqS.SalePrice5;
            lst["SalePrice6"] = reqS.SalePrice6;
            lst["RetailPrice"] = reqS.RetailPrice;
            lst["LowSalePrice"] = reqS.LowSalePrice;
            lst["PurPrice"] = "0";
            lst["StopSale"] = "0";
            lst["DefaultStore1"] = "0";
            lst["DefaultStore2"] = "0";
            lst["DefaultStore3"] = "0";
            lst["PackageType"] = "";
            lst["Spare"] = "0";
            lst["CostPrice"] = "0";
            lst["Weight"] = "0";
            lst["Volume"] = "0";
            lst["Length"] = "0";
            lst["Width"] = "0";
            lst["Height"] = "0";
            lst["TaxRate"] = "0";
            lst["PTypeState"] = "";
            lst["BarcodeTime"] = "";
            lst["BatteryReq"] = "";
            lst["BarCode"] = "";
            lst["Title2"] = "";
            lst["Title3"] = "";
            lst["Title9"] = "";
            lst["Title10"] = "";
            lst["ISMachining"] = "0";
            lst["ShelfLife"] = "0";
            lst["UpLimit"] = "0";
            lst["DownLimit"] = "0";
            lst["MinOrderQty"] = "0";
            lst["SerialFlag"] = "0";
            lst["BatchFlag"] = "0";
            lst["PointRate"] = "0";
            lst["GiftFlag"] = "0";
            lst["Deleted"] = "0";
            lst["Note0"] = "";
            lst["Note1"] = "";
            lst["Note2"] = "";
            lst["Note3"] = "";
            lst["Note4"] = "";
            lst["Note5"] = "";
            lst["Note6"] = "";
            lst["Note7"] = "";
            lst["Name2"] = "";
            lst["Keyword"] = "";
            lst["Origin"] = "";
            lst["Material"] = "";
            lst["Color"] = "";
            lst["UnitRate1"] = "1";
            lst["BarCodeType"] = "CODE128";
            lst["PTypeUse"] = "1";
            lst["IsSale"] = "1";
            lst["IsPurchase"] = "1";
            // The batch ends with SELECT @@IDENTITY, so the copied result table's first cell holds
            // the last identity value generated on that connection, which is read as the new PType
            // id below.
            dt = SQLDBManger.getDbHelper(DbName).sql_table_hhc165(@"INSERT INTO PType(ParID, ETypeID, FullName, BTypeID_Brand, OrderCodeKey, Switch, [Type], Name, MCode, Standard, SubType, Area, Unit1, Unit2, Unit3, Title1, UnitRate2, UnitRate3, Title4, Title5, Title6, Comment, NamePY, SalePrice1, SalePrice2, SalePrice3, SalePrice4, SalePrice5, SalePrice6, RetailPrice, LowSalePrice, PurPrice, StopSale, DefaultStore1, DefaultStore2, DefaultStore3, PackageType, Spare, CostPrice, Weight, Volume, Length, Width, Height, TaxRate, PTypeState, BarcodeTime, BatteryReq, BarCode, Title2, Title3, Title9, Title10, ISMachining, ShelfLife, UpLimit, DownLimit, MinOrderQty, SerialFlag, BatchFlag, PointRate, GiftFlag, Deleted, Note0, Note1, Note2, Note3, Note4, Note5, Note6, Note7, Name2, Keyword, Origin, Material, Color, UnitRate1, BarCodeType, PTypeUse, IsSale, IsPurchase)VALUES(@ParID, @ETypeID, @FullName, @BTypeID_Brand, @OrderCodeKey, @Switch, @Type, @Name, @MCode, @Standard, @SubType, @Area, @Unit1, @Unit2, @Unit3, @Title1, @UnitRate2, @UnitRate3, @Title4, @Title5, @Title6, @Comment, @NamePY, @SalePrice1, @SalePrice2, @SalePrice3, @SalePrice4, @SalePrice5, @SalePrice6, @RetailPrice, @LowSalePrice, @PurPrice, @StopSale, @DefaultStore1, @DefaultStore2, @DefaultStore3, @PackageType, @Spare, @CostPrice, @Weight, @Volume, @Length, @Width, @Height, @TaxRate, @PTypeState, @BarcodeTime, @BatteryReq, @BarCode, @Title2, @Title3, @Title9, @Title10, @ISMachining, @ShelfLife, @UpLimit, @DownLimit, @MinOrderQty, @SerialFlag, @BatchFlag, @PointRate, @GiftFlag, @Deleted, @Note0, @Note1, @Note2, @Note3, @Note4, @Note5, @Note6, @Note7, @Name2, @Keyword, @Origin, @Material, @Color, @UnitRate1, @BarCodeType, @PTypeUse, @IsSale, @IsPurchase); SELECT @@IDENTITY;", dt, lst).Copy();

            
            // Stays empty unless the MCode check passes, and every price and image step below is
            // skipped while it is empty.
            string sqlvalue = "";

            // Counts PType rows with the requested MCode after the insert; if another row already
            // used that code the count is 2, the id is not taken and the method returns an empty
            // string.
            var vGeit_Name_Like = string.Format("SELECT * FROM PType WHERE [MCode] ='{0}'", EscapeSql(reqS.UserCode));
            System.Data.DataTable dt1 = SQLDBManger.getDbHelper(DbName).Query(vGeit_Name_Like).Tables[0];
            if (dt1.Rows.Count == 1)
            {
                // First row, first column of the insert's result, which is the identity selected
                // after the INSERT.
                sqlvalue = dt.Rows[0][0].ToString();
            }
            if (sqlvalue.Trim()!="")
            {

                // Any exception below (a bad number, bad base64, a failed insert for the first
                // unit) ends all remaining price and image work silently, but the id in sqlvalue
                // is still returned.
                try
                {
                    double price1 = 0;
                    double price2 = 0;
                    double price3 = 0;
                    double price4 = 0;
                    double price5 = 0;
                    double price6 = 0;
                    double price7 = 0;
                    double price8 = 0;
                    double price9 = 0;
                    double price10 = 0;
                    double goldprice = 0;
                    // An empty price string becomes 0; other text goes through double.Parse with
                    // the current culture, so "12.5" gives 12.5 while non-numeric text throws into
                    // the outer catch and no price rows are written.
                    price1 = double.Parse(reqS.SalePrice1.ToString() == "" ? "0" : reqS.SalePrice1.ToString());
                    price2 = double.Parse(reqS.SalePrice2.ToString() == "" ? "0" : reqS.SalePrice2.ToString());
                    price3 = double.Parse(reqS.SalePrice3.ToString() == "" ? "0" : reqS.SalePrice3.ToString());
                    price4 = double.Parse(reqS.SalePrice4.ToString() == "" ? "0" : reqS.SalePrice4.ToString());
                    price5 = double.Parse(reqS.SalePrice5.ToString() == "" ? "0" : reqS.SalePrice5.ToString());
                    price6 = double.Parse(reqS.SalePrice6.ToString() == "" ? "0" : reqS.SalePrice6.ToString());
                    price7 = double.Parse(reqS.SalePrice7.ToString() == "" ? "0" : reqS.SalePrice7.ToString());
                    price8 = double.Parse(reqS.SalePrice8.ToString() == "" ? "0" : reqS.SalePrice8.ToString());
                    price9 = double.Parse(reqS.SalePrice9.ToString() == "" ? "0" : reqS.SalePrice9.ToString());
                    price10 = double.Parse(reqS.SalePrice10.ToString() == "" ? "0" : reqS.SalePrice10.ToString());
                    goldprice = double.Parse(reqS.RetailPrice.ToString() == "" ? "0" : reqS.RetailPrice.ToString());



            
                // The base unit row keeps the prices unscaled, carries the request's Barcode and
                // sets no Unitrate; it is written only when Unit1 is not blank.
                string shang = "";
                if (reqS.Unit1.Trim()!="")
                {
                    // Prices and the new id are placed in the SQL as bare numeric text via
                    // double.ToString, while the barcode and unit name go through EscapeSql inside
                    // quoted literals.
                    shang = "INSERT INTO PcScalePriceItem (Barcode, ParID, UnitID, GoldPrice,Price1,Price2,Price3,Price4,Price5,Price6,Price7,Price8,Price9,Price10)    Values('" + EscapeSql(reqS.Barcode) + "', " + sqlvalue + ", '" + EscapeSql(reqS.Unit1.Trim()) + "', " + goldprice + ", " + price1.ToString() + ", " + price2.ToString() + ", " + price3.ToString() + ", " + price4.ToString() + ", " + price5.ToString() + ", " + price6.ToString() + ", " + price7.ToString() + ", " + price8.ToString() + ", " + price9.ToString() + ", " + price10.ToString() + ")";
                int count = SQLDBManger.getDbHelper(DbName).ExecuteSql(shang.ToString());
                }
                // The second unit's prices are the base prices times UnitRate2, an empty rate
                // counting as 1; for example SalePrice1 "10" with UnitRate2 "12" stores Price1
                // 120. Its own try means a failure here still lets the third unit and the images
                // run.
                if (reqS.Unit2.Trim()!="")
                {
                try
                {
                    // Each price is parsed again from the request rather than reusing price1 and
                    // its siblings, so the multiplication always starts from the base price.
                    price1 = double.Parse(reqS.SalePrice1.ToString() == "" ? "0" : reqS.SalePrice1.ToString()) * double.Parse(reqS.UnitRate2.ToString() == "" ? "1" : reqS.UnitRate2.ToString());
                    price2 = double.Parse(reqS.SalePrice2.ToString() == "" ? "0" : reqS.SalePrice2.ToString()) * double.Parse(reqS.UnitRate2.ToString() == "" ? "1" : reqS.UnitRate2.ToString());
                    price3 = double.Parse(reqS.SalePrice3.ToString() == "" ? "0" : reqS.SalePrice3.ToString()) * double.Parse(reqS.UnitRate2.ToString() == "" ? "1" : reqS.UnitRate2.ToString());
                    price4 = double.Parse(reqS.SalePrice4.ToString() == "" ? "0" : reqS.SalePrice4.ToString()) * double.Parse(reqS.UnitRate2.ToString() == "" ? "1" : reqS.UnitRate2.ToString());
                    price5 = double.Parse(reqS.SalePrice5.ToString() == "" ? "0" : reqS.SalePrice5.ToString()) * double.Parse(reqS.UnitRate2.ToString() == "" ? "1" : reqS.UnitRate2.ToString());
                    price6 = double.Parse(reqS.SalePrice6.ToString() == "" ? "0" : reqS.SalePrice6.ToString()) * double.Parse(reqS.UnitRate2.ToString() == "" ? "1" : reqS.UnitRate2.ToString());
                    price7 = double.Parse(reqS.SalePrice7.ToString() == "" ? "0" : reqS.SalePrice7.ToString()) * double.Parse(reqS.UnitRate2.ToString() == "" ? "1" : reqS.UnitRate2.ToString());
                    price8 = double.Parse(reqS.SalePrice8.ToString() == "" ? "0" : reqS.SalePrice8.ToString()) * double.Parse(reqS.UnitRate2.ToString() == "" ? "1" : reqS.UnitRate2.ToString());
                    price9 = double.Parse(reqS.SalePrice9.ToString() == "" ? "0" : reqS.SalePrice9.ToString()) * double.Parse(reqS.UnitRate2.ToString() == "" ? "1" : reqS.UnitRate2.ToString());
                    price10 = double.Parse(reqS.SalePrice10.ToString() == "" ? "0" : reqS.SalePrice10.ToString()) * double.Parse(reqS.UnitRate2.ToString() == "" ? "1" : reqS.UnitRate2.ToString());
                    goldprice = double.Parse(reqS.RetailPrice.ToString() == "" ? "0" : reqS.RetailPrice.ToString()) * double.Parse(reqS.UnitRate2.ToString() == "" ? "1" : reqS.UnitRate2.ToString());
                    StringBuilder shangone = new StringBuilder();
                    // The column order differs from the base-unit insert (GoldPrice comes before
                    // UnitID), and the values follow this order; Unitrate receives the rate text
                    // itself.
                    shangone.Append("INSERT INTO PcScalePriceItem (ParID, GoldPrice,UnitID,Unitrate,Price1,Price2,Price3,Price4,Price5,Price6,Price7,Price8,Price9,Price10)    Values(" + sqlvalue + ", " + goldprice + ", '" + EscapeSql(reqS.Unit2.ToString().Trim()) + "', " + (reqS.UnitRate2.ToString() == "" ? "1" : reqS.UnitRate2.ToString()) + "," + price1.ToString() + ", " + price2.ToString() + ", " + price3.ToString() + ", " + price4.ToString() + ", " + price5.ToString() + ", " + price6.ToString() + ", " + price7.ToString() + ", " + price8.ToString() + ", " + price9.ToString() + ", " + price10.ToString() + ")");
                    int count = SQLDBManger.getDbHelper(DbName).ExecuteSql(shangone.ToString());
                }
                catch 
	            {

                      
	            }
                }


                // Same scaling with UnitRate3; because the prices are reparsed, the Unit2 scaling
                // does not carry over, so RetailPrice "5" with UnitRate3 "24" gives GoldPrice 120.
                if (reqS.Unit3.Trim() != "")
                {

                    try
                    {
                        price1 = double.Parse(reqS.SalePrice1.ToString() == "" ? "0" : reqS.SalePrice1.ToString()) * double.Parse(reqS.UnitRate3.ToString() == "" ? "1" : reqS.UnitRate3.ToString());
                        price2 = double.Parse(reqS.SalePrice2.ToString() == "" ? "0" : reqS.SalePrice2.ToString()) * double.Parse(reqS.UnitRate3.ToString() == "" ? "1" : reqS.UnitRate3.ToString());
                        price3 = double.Parse(reqS.SalePrice3.ToString() == "" ? "0" : reqS.SalePrice3.ToString()) * double.Parse(reqS.UnitRate3.ToString() == "" ? "1" : reqS.UnitRate3.ToString());
                        price4 = double.Parse(reqS.SalePrice4.ToString() == "" ? "0" : reqS.SalePrice4.ToString()) * double.Parse(reqS.UnitRate3.ToString() == "" ? "1" : reqS.UnitRate3.ToString());
                        price5 = double.Parse(reqS.SalePrice5.ToString() == "" ? "0" : reqS.SalePrice5.ToString()) * double.Parse(reqS.UnitRate3.ToString() == "" ? "1" : reqS.UnitRate3.ToString());
                        price6 = double.Parse(reqS.SalePrice6.ToString() == "" ? "0" : reqS.SalePrice6.ToString()) * double.Parse(reqS.UnitRate3.ToString() == "" ? "1" : reqS.UnitRate3.ToString());
                        price7 = double.Parse(reqS.SalePrice7.ToString() == "" ? "0" : reqS.SalePrice7.ToString()) * double.Parse(reqS.UnitRate3.ToString() == "" ? "1" : reqS.UnitRate3.ToString());
                        price8 = double.Parse(reqS.SalePrice8.ToString() == "" ? "0" : reqS.SalePrice8.ToString()) * double.Parse(reqS.UnitRate3.ToString() == "" ? "1" : reqS.UnitRate3.ToString());
                        price9 = double.Parse(reqS.SalePrice9.ToString() == "" ? "0" : reqS.SalePrice9.ToString()) * double.Parse(reqS.UnitRate3.ToString() == "" ? "1" : reqS.UnitRate3.ToString());
                        price10 = double.Parse(reqS.SalePrice10.ToString() == "" ? "0" : reqS.SalePrice10.ToString()) * double.Parse(reqS.UnitRate3.ToString() == "" ? "1" : reqS.UnitRate3.ToString());
                        goldprice = double.Parse(reqS.RetailPrice.ToString() == "" ? "0" : reqS.RetailPrice.ToString()) * double.Parse(reqS.UnitRate3.ToString() == "" ? "1" : reqS.UnitRate3.ToString());
                        
                        // Here the order is ParID, UnitID, Unitrate, GoldPrice, then the ten
                        // prices, and the values must stay in that order.
                        string shangone = "INSERT INTO PcScalePriceItem (ParID, UnitID,Unitrate, GoldPrice, Price1,Price2,Price3,Price4,Price5,Price6,Price7,Price8,Price9,Price10)    Values(" + sqlvalue + ", '" + EscapeSql(reqS.Unit3.Trim()) + "',  " + (reqS.UnitRate3.ToString() == "" ? "1" : reqS.UnitRate3.ToString()) + ", " + goldprice + ", " + price1.ToString() + ", " + price2.ToString() + ", " + price3.ToString() + ", " + price4.ToString() + ", " + price5.ToString() + ", " + price6.ToString() + ", " + price7.ToString() + ", " + price8.ToString() + ", " + price9.ToString() + ", " + price10.ToString() + ")";
                        int count = SQLDBManger.getDbHelper(DbName).ExecuteSql(shangone.ToString());
                    }
                    catch 
	                {

                       
	                }
                }


                //增加保存图片
                //判断存在 T_Image_Save表中
                DataTable dtimage = new DataTable();
                // Each row is expected to carry Imagestring (base64 data) and ImageName (a number
                // used as the file number); rows with a blank Imagestring are skipped.
                dtimage = BillAuditPhoneInterface.ToDataTable(reqS.ImageList);
                int length = dtimage.Rows.Count;
                for (int j = 0; j <= dtimage.Rows.Count - 1; j++)
                {


                    //保存图片文件



                    if (!string.IsNullOrEmpty(dtimage.Rows[j]["Imagestring"].ToString().Trim()))
                    {

                        // Invalid base64 throws FormatException, which reaches the outer catch and
                        // stops processing of the remaining images.
                        byte[] bytes = Convert.FromBase64String(dtimage.Rows[j]["Imagestring"].ToString().Trim());
                        MemoryStream stream = new MemoryStream(bytes);
                        var image = System.Drawing.Image.FromStream(stream);

                        Bitmap newBitmap = (Bitmap)image;
                        // Directory.CreateDirectory does nothing when the folder already exists,
                        // so the Exists check only avoids a redundant call.
                        string path = HttpRuntime.AppDomainAppPath + "Image\\" + "W_NewImage\\";
                        if (!Directory.Exists(path))
                        {
                            DirectoryInfo dire = Directory.CreateDirectory(path);
                        }

                        // The name joins FullName, UserCode and the 1-based list position, so
                        // FullName "Tea", UserCode "A01" and the second image give "TeaA012.jpg";
                        // Path.GetFileName drops anything up to a directory separator inside those
                        // values.
                        string fileName = Path.GetFileName(reqS.FullName + reqS.UserCode + (j + 1) + ".jpg");

                        string path1 = HttpRuntime.AppDomainAppPath + "Image\\" + "W_NewImage\\" + fileName;

                        // This path is resolved through MapPath against the current request, while
                        // the read-back opens path1 under the application root, so both must point
                        // to the same file; it also needs HttpContext.Current, which exists only
                        // during a request.
                        string path2 = "../Image\\" + "W_NewImage\\" + fileName;



                        newBitmap.Save(HttpContext.Current.Server.MapPath(path2));

                        newBitmap.Dispose();

                        // The file just written is read back whole, and these bytes, not the
                        // decoded upload, are what both image tables receive.
                        FileStream fs = new FileStream(path1, FileMode.Open);
                        byte[] items = new byte[fs.Length];
                        BinaryReader br = new BinaryReader(fs);
                        items = br.ReadBytes(Convert.ToInt32(fs.Length));
                        br.Close();
                        fs.Close();

                        //保存 灵活保存
                        try
                        {
                            // Upsert keyed by ParID and the ImageName number: an existing row gets
                            // its FileData replaced, otherwise a new row is inserted. The insert
                            // takes the list position j+1 as FileNumber, not ImageName, so the two
                            // match only when images arrive numbered in order.
                            string sql1 = "SELECT FileNumber,FileData from T_Image_Save where ParID='" + sqlvalue + "' and FileNumber=" + int.Parse(dtimage.Rows[j]["ImageName"].ToString().Trim()) + "";
                            DataTable dt3 = SQLDBManger.getDbHelper(DbName).Query(sql1).Tables[0];

                            if (dt3.Rows.Count > 0)
                            {
                                sql1 = "update T_Image_Save set FileData=@a where ParID='" + sqlvalue + "' and FileNumber=" + int.Parse(dtimage.Rows[j]["ImageName"].ToString().Trim()) + "";
                            }
                            else
                            {
                                // UpdateTime is written as DateTime.Now text in the current
                                // culture's format.
                                sql1 = string.Format("insert into T_Image_Save (ParID,FileNumber,FileData,UpdateTime) values('{0}',{1},@a,'{2}')", sqlvalue, j + 1, DateTime.Now.ToString());
                            }
                            // The image bytes are handed to Writre together with the statement,
                            // whose only parameter is @a.
                            int ctout = SQLDBManger.getDbHelper(DbName).Writre(sql1, items);

                        }
                        catch
                        {


                        }


                        // T_Image rows are keyed by id = ImageName - 1, so ImageName "1" looks for
                        // id 0; a hit replaces FileData, a miss inserts two rows. Failures in this
                        // block are swallowed, and the loop moves on to the next image.
                        try
                        {
                            string sql2 = "SELECT FileTxt,id from T_Image where ParID='" + sqlvalue + "' and id=" + (int.Parse(dtimage.Rows[j]["ImageName"].ToString().Trim()) - 1) + "";

                            DataTable dt4 = SQLDBManger.getDbHelper(DbName).Query(sql2).Tables[0];
                            if (dt4.Rows.Count > 0)
                            {
                                sql2 = @"update T_Image set FileData=@a where id='" + dt4.Rows[0]["id"].ToString().Trim() + "'";

                                int count2 = SQLDBManger.getDbHelper(DbName).Writre(sql2, items);

                            }
                            else
                            {
                                // Adds a row holding only ParID and an empty FileTxt; the bytes
                                // are passed along although this statement has no @a.
                                sql2 = string.Format(@"insert into T_Image (ParID,FileTxt) values('{0}','')", sqlvalue);

                                int count2 = SQLDBManger.getDbHelper(DbName).Writre(sql2, items);

                                int length2 = 0;

                                // MAX over the whole table, not per ParID; with no GROUP BY it
                                // always returns one row, and on an empty table that row is NULL,
                                // whose empty text makes int.Parse throw into the catch below.
                                string sql3 = "Select max(FileNumber) from T_Image_Save";

                                DataTable dt5 = SQLDBManger.getDbHelper(DbName).Query(sql3).Tables[0];
                                if (dt5.Rows.Count > 0)
                                {

                                    length2 = int.Parse(dt5.Rows[0][0].ToString());
                                }
                                else
                                {

                                    length2++;
                                }

                                // The second T_Image row holds the bytes, the computed id and the
                                // largest FileNumber found; sqlvalue goes in as a bare number.
                                string sql4 = @"insert into T_Image (FileData, ParID, id, FileNumber) values(@a, " + sqlvalue + ", " + (int.Parse(dtimage.Rows[j]["ImageName"].ToString().Trim()) - 1) + ", " + length2 + ")";

                                int count3 = SQLDBManger.getDbHelper(DbName).Writre(sql4, items);
                            }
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
            
            return sqlvalue;    
        }


        /// <summary>
        /// Returns the ParID found in Etype for the new customer's MCode and FullName, or an empty
        /// string when the insert yields no row or the lookup finds nothing. The follow-up
        /// customer, coordinate and line steps run only with a non-empty ParID, and their failures
        /// are swallowed.
        /// </summary>
        public override string AddBtype(string DbName, string editionname, string Parid, string UserCode, string FullName, string TelAndAddress, string LinkMan1, string LinkMobile1, string LinkTel1, string LinkComment1, string pricetype, string ETypeID, string UpdateReason,
           string Image1, string Image2, string Image3, string Longitude, string Latitude, string Distance, string LineID, string loginid,string GatherBTypeID)
        {
            // The new customer takes its numses from an existing BType row with the same ParID.
            string s = string.Format("SELECT * FROM BType WHERE [ParID] ='{0}'", EscapeSql(Parid));
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(s.ToString()).Tables[0];

            // With no matching row, Rows[0] throws here, outside any try, before anything is
            // inserted.
            string rrww = dt.Rows[0]["numses"].ToString();
                
            Dictionary<string, object> lst = new Dictionary<string, object>();

            DataTable dt1 = new DataTable();
            lst["ParID"] = Parid;
            lst["ETypeID"] = "279999";
            lst["FullName"] = FullName;
            lst["Name"] = FullName;
            lst["MCode"] = UserCode;
            // Area receives LinkTel1 and Address receives TelAndAddress, as the parameters are
            // mapped here.
            lst["Area"] = LinkTel1;
            lst["Address"] = TelAndAddress;
            lst["TelA"] = "";
            lst["LinkMan1"] = LinkMan1;
            lst["PrimaryMan"] = "";
            lst["Contact"] = "";
            lst["DiscRate"] = "0";//折扣
            lst["JFRate"] = "0";
            lst["Comment"] = LinkComment1;
            lst["NamePY"] = "";
            lst["numses"] = rrww;
            lst["GatherBTypeID"] = GatherBTypeID;
            lst["Title4"] = "";
            lst["Title6"] = "";
            string ss = "";
            // Maps the price-type label to the stored code, for example the retail-price label
            // gives "11" and the fourth-price label gives "5"; any unlisted label leaves PriceType
            // as an empty string.
            if (pricetype == "进价")
            {
                ss = "0";
            }
            else if (pricetype == "销价")
            {
                ss = "4";
            }
            else if (pricetype == "零售价")
            {
                ss = "11";
            }
            else if (pricetype == "第一价")
            {
                ss = "1";
            }
            else if (pricetype == "第二价")
            {
                ss = "2";
            }
            else if (pricetype == "第三价")
            {
                ss = "3";
            }
            else if (pricetype == "第四价")
            {
                ss = "5";
            }
            lst["PriceType"] = ss;//售价
            lst["Discount"] = "0";
            lst["DeFlag"] = "0";
            lst["FlagAR"] = "0";
            lst["Spare"] = "0";
            lst["DiscountQuick"] = "";
            lst["Title7"] = "";
            lst["Title5"] = "";
            lst["PriceRate"] = "0";
            lst["TelB"] = "";
            lst["Fax"] = "";
            lst["LinkMobile1"] = LinkMobile1;
            lst["OwingLimit"] = "0";
            lst["Note0"] = "";
            lst["Note1"] = "";
            lst["Note2"] = "";
            lst["Note3"] = "";
            lst["Note4"] = "";
            lst["Note5"] = "";
            lst["Note6"] = "";
            lst["Note7"] = "";
            lst["TotalCount"] = "0";
            lst["DiscType"] = "";
            lst["BarCodeType"] = "CODE128";
            // The batch returns the new identity, but only the row count of the result is checked;
            // the identity is not used.
            dt1 = SQLDBManger.getDbHelper(DbName).sql_table_cm(@"INSERT INTO BType( ParID, ETypeID, FullName, Name, MCode, Area, Address, TelA, LinkMan1, PrimaryMan, Contact, DiscRate, JFRate, Comment, NamePY, numses, GatherBTypeID, Title4, Title6, PriceType, Discount, DeFlag, FlagAR, Spare, DiscountQuick, Title7, Title5, PriceRate, TelB, Fax, LinkMobile1, OwingLimit, Note0, Note1, Note2, Note3, Note4, Note5, Note6, Note7, TotalCount, DiscType, BarCodeType)VALUES(@ParID, @ETypeID, @FullName, @Name, @MCode, @Area, @Address, @TelA, @LinkMan1, @PrimaryMan, @Contact, @DiscRate, @JFRate, @Comment, @NamePY, @numses, @GatherBTypeID, @Title4, @Title6, @PriceType, @Discount, @DeFlag, @FlagAR, @Spare, @DiscountQuick, @Title7, @Title5, @PriceRate, @TelB, @Fax, @LinkMobile1, @OwingLimit, @Note0, @Note1, @Note2, @Note3, @Note4, @Note5, @Note6, @Note7, @TotalCount, @DiscType, @BarCodeType); SELECT @@IDENTITY; ", dt1, lst).Copy();
            string theParID = "";
            if (dt1.Rows.Count > 0)
            {

                
                

                if (dt1.Rows.Count > 0)
                {
                    // Looks for the Etype row whose MCode and FullName1 match the new customer,
                    // skipping ETypeID 10000; that row's ParID becomes the return value.
                    theParID = SQLDBManger.getDbHelper(DbName).sqltoname(@"select ParID from Etype where ETypeID <> 10000 and  MCode = '" + EscapeSql(UserCode) + "' and FullName1='" + EscapeSql(FullName) + "'", 0);

                }
               

               

                

                try
                {
                    if (theParID == "")
	                {}
                else
                {


                    // The interface implementation is chosen by editionname; if it reports the
                    // customer as existing, its update method runs, otherwise the base class
                    // insert helper runs. Both boolean results are ignored.
                    BasePhoneInterface ddd = PhoneInterfaceManger.getPhoneInterfaceVersion(editionname);
                    if (ddd.UpdateCustomerifexists(DbName, theParID))
                    {
                        if (ddd.UpdateCustomerupdate(DbName, theParID, loginid, TelAndAddress, TelAndAddress, UpdateReason, LinkMan1, LinkMobile1, Image1, Image2, Image3, Longitude, Latitude, Distance, LineID, FullName, LinkMobile1, pricetype))//修改
                        {
                        }
                    }
                    else
                    {

                        if (UpdateCustomerinsertdatashenhe(DbName, "", theParID, loginid, TelAndAddress, TelAndAddress, UpdateReason, LinkMan1, LinkMobile1, Image1, Image2, Image3, Longitude, Latitude, Distance, LineID, loginid, FullName, LinkMobile1))//插入
                        {
                        }
                    }


                    // Coordinates are saved only when Longitude is non-empty; a null Longitude
                    // throws on ToString and lands in the catch.
                    if (Longitude.ToString() != "")
                    {
                        bool bools = savedata(DbName, theParID, Longitude, Latitude);
                    }



                    // The customer is linked to a line only when LineID is given.
                    if (!string.IsNullOrEmpty(LineID))
                    {
                        bool boolss = insertnewbtypeid(DbName, theParID, LineID, loginid);
                    } 
                    }
                }
                catch
                {


                }

                return theParID;
            }



            else return theParID;
            
        }
        /// <summary>
        /// Returns Serials rows for the product that have no outgoing warehouse (KTypeID_Out null
        /// or empty), optionally limited to the comma-separated STypeId values (together with
        /// Passed=1) and the comma-separated KTypeId_In values.
        /// </summary>
        public override DataTable GetSerialStock(string DbName,string STypeID_, string KtypeId, string PtypeId)
        {
            DataTable dt = new DataTable();
            //查询条件拼装
            string sqlWhere = "";
            if (STypeID_ != "")
            {
                // Each condition starts with " and", so it can be appended after the PTypeID
                // condition; an empty argument adds nothing, while a null one passes the check and
                // ToSqlInList throws on Split.
                sqlWhere = string.Format("{0} and Passed=1 and  STypeId in ({1})", sqlWhere, ToSqlInList(STypeID_));
            }
            string CangKu = "";
            if (KtypeId != "")
            {
                CangKu = "select PDASetupID from PDASetup where PDASetupItemsState ='" + EscapeSql(KtypeId) + "'";
                sqlWhere += " and KTypeId_In in (" + ToSqlInList(KtypeId) + ")";
            }



            StringBuilder sb = new StringBuilder();
            sb.Append(string.Format(@"select * from Serials where(KTypeID_Out IS NULL or KTypeID_Out = '') and PTypeID='{0}' {1} ", EscapeSql(PtypeId), sqlWhere));

            return SQLDBManger.getDbHelper(DbName).sql_table(sb.ToString(), dt);
        }

        /// <summary>
        /// Finds Serials rows with the exact PTypeSerial whose KTypeId_Out is '0', optionally
        /// limited to the given STypeId list with Passed=1.
        /// </summary>
        public override DataTable GetSerialTrackOnLine(string DbName, string STypeID_, string PTypeSerial)
        {
            DataTable dt = new DataTable();
            string sqlWhere = "";
            if (STypeID_ != "")
            {
                sqlWhere = string.Format("{0} and Passed=1 and  STypeId in ({1})", sqlWhere, ToSqlInList(STypeID_));
            }

            string sqlWhere1 = string.Format("select * from Serials where PTypeSerial ='{0}' and  KTypeId_Out='0' {1}", EscapeSql(PTypeSerial), sqlWhere);

            return SQLDBManger.getDbHelper(DbName).sql_table(sqlWhere1.ToString(), dt);
        }

        /// <summary>
        /// Doubles each single quote so the value fits inside a quoted SQL literal, for example
        /// "it's" becomes "it''s"; null stays null, which string concatenation and string.Format
        /// turn into an empty string.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Builds the body of an IN list: each comma-separated item is trimmed, a pair of
        /// surrounding quotes is stripped, and the result is escaped and requoted. For example " 3,
        /// '7' ,x'y" yields "'3','7','x''y'", and an empty item between commas becomes ''.
        /// </summary>
        private static string ToSqlInList(string values)
        {
            List<string> items = new List<string>();
            foreach (string part in values.Split(','))
            {
                string item = part.Trim();
                if (item.Length >= 2 && item.StartsWith("'") && item.EndsWith("'"))
                {
                    item = item.Substring(1, item.Length - 2);
                }
                items.Add("'" + EscapeSql(item) + "'");
            }
            return string.Join(",", items.ToArray());
        }

    }
}
