/*
 * Extends ERPV3DravoZo95 by overriding InsertPtype. It reads a JSON product request, passes a
 * PartInfo field map to the database helper, then looks up a single ERPLogSecret row for the
 * requesting user and returns that row's first column as the ID. With that ID it finds or creates
 * up to three PartUnit rows, queues one ERPLogSecret insert per unit and runs them as one batch.
 * It then saves each Base64 image from the request as a file under Picture\ERPPartImage and stores
 * the file's bytes in ERPPartImage and ERPSItemPhotos. EscapeSql quotes request strings before
 * they are joined into SQL text, and IsInsideFolder keeps image paths under the image folder.
 */
using System;
using System.Collections.Generic;
using System.Web;
using DBUtility.DBManager;
using Model.JsonClass;
using System.Data;
using System.IO;
using System.Drawing;
using Newtonsoft.Json;

namespace DBUtility.PhoneInterface
{
    /// <summary>
    /// Adds two private helpers and overrides InsertPtype; ToDataTable and GenerateId are called
    /// without qualification, so they come through the inheritance chain.
    /// </summary>
    public class ERPV3DravoZo96 : ERPV3DravoZo95
    {
        /// <summary>
        /// Doubles each single quote so a value can sit inside a '...' SQL literal, e.g. O'Brien
        /// becomes O''Brien. Null comes back as null, which string concatenation and string.Format
        /// then render as an empty string.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        private static bool IsInsideFolder(string baseFolder, string candidate)
        {
            // The trailing separators are stripped and exactly one is put back, so a sibling
            // folder such as ERPPartImage2 does not pass the prefix test against ERPPartImage.
            string basePath = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // Both paths are made absolute first, so .. segments in the candidate are resolved
            // before comparing; case is ignored in the match.
            return Path.GetFullPath(candidate).StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns the first column of the user's single active ERPLogSecret row, or an empty
        /// string when no row or several rows match; unit and image work happens only when one row
        /// is found. If BelratorValue deserializes to null, the first field read throws.
        /// </summary>
        public override string InsertPtype(string DbName, string BelratorValue)
        {
            string getPID = "";

            DataTable dtb = new DataTable();
            InsertP insertDt = (InsertP)JsonConvert.DeserializeObject(BelratorValue, typeof(InsertP));
            // Keys are PartInfo column names; many columns get an empty string or "0" and the rest
            // are copied from the request. "Unit" is set twice, and the indexer leaves one entry.
            Dictionary<string, object> tableFieldDictionary = new Dictionary<string, object>();
            tableFieldDictionary["PID"] = "";
            tableFieldDictionary["ParSum"] = "";
            tableFieldDictionary["ParValue"] = "";
            tableFieldDictionary["ParValue1"] = "";
            tableFieldDictionary["ParValue2"] = "";
            tableFieldDictionary["Matter"] = "新增产品属性";
            tableFieldDictionary["ParID"] = insertDt.Parid;
            tableFieldDictionary["UserID"] = insertDt.UserCode;
            tableFieldDictionary["UserName"] = insertDt.FullName;
            tableFieldDictionary["ParName"] = insertDt.NamePy;
            tableFieldDictionary["FullName"] = insertDt.FullName;
            tableFieldDictionary["Standard"] = insertDt.Standard;
            tableFieldDictionary["PType"] = insertDt.Type;
            tableFieldDictionary["Warehouse"] = insertDt.Area;
            tableFieldDictionary["Warehouses"] = "0";
            tableFieldDictionary["Bar"] = "";
            tableFieldDictionary["Unit"] = "";
            tableFieldDictionary["Unit2"] = "";
            tableFieldDictionary["Unit3"] = "";
            tableFieldDictionary["Remark"] = insertDt.Comment;
            tableFieldDictionary["URL"] = "";
            tableFieldDictionary["Standby"] = "";
            tableFieldDictionary["BarCode"] = insertDt.Barcode;
            tableFieldDictionary["PURL"] = "";
            tableFieldDictionary["Level"] = "";
            tableFieldDictionary["Unit"] = "";
            // Prices are mapped with an offset: BuyFloor takes the request's SalePrice1, each
            // SalePriceN column takes SalePrice(N+1), SalePrice10 takes RetailPrice, and BuyPrice6
            // takes TopBuyPrice.
            tableFieldDictionary["BuyPrice"] = insertDt.BuyPrice1;
            tableFieldDictionary["BuyPrice2"] = insertDt.BuyPrice2;
            tableFieldDictionary["BuyPrice3"] = insertDt.BuyPrice3;
            tableFieldDictionary["BuyPrice4"] = insertDt.BuyPrice4;
            tableFieldDictionary["BuyPrice5"] = insertDt.BuyPrice5;
            tableFieldDictionary["BuyPrice6"] = insertDt.TopBuyPrice;
            tableFieldDictionary["BuyFloor"] = insertDt.SalePrice1;
            tableFieldDictionary["SalePrice1"] = insertDt.SalePrice2;
            tableFieldDictionary["SalePrice2"] = insertDt.SalePrice3;
            tableFieldDictionary["SalePrice3"] = insertDt.SalePrice4;
            tableFieldDictionary["SalePrice4"] = insertDt.SalePrice5;
            tableFieldDictionary["SalePrice5"] = insertDt.SalePrice6;
            tableFieldDictionary["SalePrice6"] = insertDt.SalePrice7;
            tableFieldDictionary["SalePrice7"] = insertDt.SalePrice8;
            tableFieldDictionary["SalePrice8"] = insertDt.SalePrice9;
            tableFieldDictionary["SalePrice9"] = insertDt.SalePrice10;
            tableFieldDictionary["SalePrice10"] = insertDt.RetailPrice;
            tableFieldDictionary["TopSalePrice"] = insertDt.TopSalePrice;
            tableFieldDictionary["LowSalePrice"] = insertDt.LowSalePrice;
            tableFieldDictionary["ICVolume"] = "";
            tableFieldDictionary["Warranty"] = "";
            tableFieldDictionary["Warranties"] = "";
            tableFieldDictionary["Port"] = "";
            tableFieldDictionary["MixType"] = "";
            tableFieldDictionary["Typeas"] = "";
            tableFieldDictionary["sortpy"] = "";
            tableFieldDictionary["Type"] = insertDt.Type;
            tableFieldDictionary["Area"] = "0";
            tableFieldDictionary["Status"] = "0";
            tableFieldDictionary["Heavy"] = "0";
            tableFieldDictionary["Colly"] = "0";
            tableFieldDictionary["UP_USER"] = "";
            tableFieldDictionary["UP_USER_NAME"] = "0";
            tableFieldDictionary["UP_TIME"] = "";
            tableFieldDictionary["UnitRate"] = "";
            tableFieldDictionary["ISNet"] = "0";
            tableFieldDictionary["SourceID"] = "0";
            tableFieldDictionary["BalanceRate"] = "";
            tableFieldDictionary["SinDiscountSetID"] = "";
            tableFieldDictionary["SinCostCalType"] = "";
            tableFieldDictionary["SinBomCalTypeID"] = "";

            // Passes the table name and the field map to the helper's sql_table_cm and keeps a
            // copy of the table it returns.
            dtb = DBManager.SQLDBManger.getDbHelper(DbName).sql_table_cm("PartInfo", dtb, tableFieldDictionary).Copy();

            // The user's code and full name must both match a row whose abolished flag is '0'.
            string sql = "select * from ERPLogSecret where ErpStaffNo='" + EscapeSql(insertDt.UserCode) + "' and StaffName='" + EscapeSql(insertDt.FullName) + "' and abolished='0'  ";
            DataTable dat;

            dat = DBManager.SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];


            // Exactly one row is required; with none or with duplicates, getPID stays empty and is
            // returned without touching units or images.
            if (dat.Rows.Count == 1)
            {
                getPID = dat.Rows[0][0].ToString();

                // Collects INSERT statements for ERPLogSecret, one per given unit, separated by
                // spaces so they can be sent together later.
                string Multiunit = "";
                // Base unit: when PartUnit already has an active row with this name, its PUnitID
                // is written into five columns of the user's Partunit rows. The unit is then
                // queued with UnitPack 0 and PackQty 1.
                if (insertDt.Unit1 != "")
                {
                    string sql23 = string.Format(@"select * from PartUnit where Unit ='{0}' and Status='1'", EscapeSql(insertDt.Unit1));
                    DataTable dat23 = DBManager.SQLDBManger.getDbHelper(DbName).Query(sql23).Tables[0];
                    if (dat23.Rows.Count > 0)
                    {
                        string sqlup = @"update Partunit set upplemode='" + dat23.Rows[0]["PUnitID"].ToString() + "',upptype='" + dat23.Rows[0]["PUnitID"].ToString() + "'," +
                          "underpart='" + dat23.Rows[0]["PUnitID"].ToString() + "',undertype='" + dat23.Rows[0]["PUnitID"].ToString() + "',upload='" + dat23.Rows[0]["PUnitID"].ToString() + "'" +
                          " where UP_USER_NAME ='" + EscapeSql(insertDt.UserCode) + "' and UP_USER = '" + EscapeSql(insertDt.FullName) + "'";
                        int UpParentUnit = DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(sqlup);

                        Multiunit = @"insert into ERPLogSecret(ERPEmpNo,ParentUnitID,UnitPack,PackQty) values('" + getPID + "','" + dat23.Rows[0]["PUnitID"].ToString() + "',0,'1') ";

                    }
                    else
                    {
                        // A new unit uses its own name as PUnitID and is read back, then follows
                        // the same queue and update steps as above; this branch's update also sets
                        // Market.
                        string sql24 = "insert into PartUnit(Unit,PUnitID,Status) values('" + EscapeSql(insertDt.Unit1) + "','" + EscapeSql(insertDt.Unit1) + "','1') ";
                        int PDesc = DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(sql24);

                        string sql2 = string.Format(@"select * from PartUnit where Unit ='{0}' and Status='1'", EscapeSql(insertDt.Unit1));
                        DataTable dat2 = DBManager.SQLDBManger.getDbHelper(DbName).Query(sql2).Tables[0];
                        if (dat2.Rows.Count > 0)
                        {
                            Multiunit = @"insert into ERPLogSecret(ERPEmpNo,ParentUnitID,UnitPack,PackQty) values('" + getPID + "','" + dat2.Rows[0]["PUnitID"].ToString() + "',0,'1') ";

                            string sqlup = @"update Partunit set upplemode='" + dat2.Rows[0]["PUnitID"].ToString() + "',upptype='" + dat2.Rows[0]["PUnitID"].ToString() + "'," +
                                     "underpart='" + dat2.Rows[0]["PUnitID"].ToString() + "',undertype='" + dat2.Rows[0]["PUnitID"].ToString() + "',upload='" + dat2.Rows[0]["PUnitID"].ToString() + "',Market='" + dat2.Rows[0]["PUnitID"].ToString() + "'" +
                                     " where UP_USER_NAME ='" + EscapeSql(insertDt.UserCode) + "' and UP_USER = '" + EscapeSql(insertDt.FullName) + "'";
                            int UpParentUnit = DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(sqlup);
                        }

                    }
                }
                // The second unit uses the same find-or-create lookup but does no Partunit update;
                // it is queued with UnitPack 1 and UnitRate2 as PackQty.
                if (insertDt.Unit2 != "")
                {
                    if (insertDt.UnitRate2 == "")
                    {
                        insertDt.UnitRate2 = "";
                    }

                    string sql23 = string.Format(@"select * from PartUnit where Unit ='{0}' and Status='1'", EscapeSql(insertDt.Unit2));
                    DataTable dat23 = DBManager.SQLDBManger.getDbHelper(DbName).Query(sql23).Tables[0];
                    if (dat23.Rows.Count > 0)
                    {
                        Multiunit = Multiunit + @"insert into ERPLogSecret(ERPEmpNo,ParentUnitID,UnitPack,PackQty) values('" + getPID + "','" + dat23.Rows[0]["PUnitID"].ToString() + "',1," +
                     "'" + EscapeSql(insertDt.UnitRate2) + "') ";
                    }
                    else
                    {
                        string sql24 = "insert into PartUnit(Unit,PUnitID,Status) values('" + EscapeSql(insertDt.Unit2) + "','" + EscapeSql(insertDt.Unit2) + "','1') ";
                        int PDesc = DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(sql24);

                        string sql2 = string.Format(@"select * from PartUnit where Unit ='{0}' and Status='1'", EscapeSql(insertDt.Unit2));
                        DataTable dat2 = DBManager.SQLDBManger.getDbHelper(DbName).Query(sql2).Tables[0];

                        if (dat2.Rows.Count > 0)
                        {
                            Multiunit = Multiunit + @"insert into ERPLogSecret(ERPEmpNo,ParentUnitID,UnitPack,PackQty) values('" + getPID + "','" + dat2.Rows[0]["PUnitID"].ToString() + "',1," +
                         "'" + EscapeSql(insertDt.UnitRate2) + "') ";

                        }

                    }
                }
                // The third unit works like the second, using UnitRate3 as PackQty.
                if (insertDt.Unit3 != "")
                {
                    if (insertDt.UnitRate3 == "")
                    {
                        insertDt.UnitRate3 = "";
                    }

                    string sql23 = string.Format(@"select * from PartUnit where Unit ='{0}' and Status='1'", EscapeSql(insertDt.Unit3));
                    DataTable dat23 = DBManager.SQLDBManger.getDbHelper(DbName).Query(sql23).Tables[0];
                    if (dat23.Rows.Count > 0)
                    {
                        Multiunit = Multiunit + @"insert into ERPLogSecret(ERPEmpNo,ParentUnitID,UnitPack,PackQty) values('" + getPID + "','" + dat23.Rows[0]["PUnitID"].ToString() + "',1," +
                     "'" + EscapeSql(insertDt.UnitRate3) + "') ";

                    }
                    else
                    {
                        string sql24 = "insert into PartUnit(Unit,PUnitID,Status) values('" + EscapeSql(insertDt.Unit3) + "','" + EscapeSql(insertDt.Unit3) + "','1') ";
                        int PDesc = DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(sql24);
                        string sql2 = string.Format(@"select * from PartUnit where Unit ='{0}' and Status='1'", EscapeSql(insertDt.Unit3));
                        DataTable dat2 = DBManager.SQLDBManger.getDbHelper(DbName).Query(sql2).Tables[0];

                        if (dat2.Rows.Count > 0)
                        {
                            Multiunit = Multiunit + @"insert into ERPLogSecret(ERPEmpNo,ParentUnitID,UnitPack,PackQty) values('" + getPID + "','" + dat2.Rows[0]["PUnitID"].ToString() + "',1," +
                         "'" + EscapeSql(insertDt.UnitRate3) + "') ";

                        }

                    }
                }


                // Sends all queued inserts in one call, after every unit has been found or
                // created, so each referenced PUnitID already exists.
                int result = DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(Multiunit);
                DataTable ImageDt = new DataTable();
                // 图片

                try
                {
                    // Rows come from ToDataTable over ImageList and must have UserPhoto and id
                    // columns. Any exception in this block, such as a missing column, is caught
                    // below and ends image handling for all remaining rows.
                    ImageDt = ToDataTable(insertDt.ImageList);
                    for (int i = 0; i < ImageDt.Rows.Count; i++)
                    {

                        // Blank photo strings are skipped, but i still advances, so file numbering
                        // follows the row position rather than a count of saved images.
                        if (!string.IsNullOrEmpty(ImageDt.Rows[i]["UserPhoto"].ToString().Trim()))
                        {
                            // Invalid Base64 or undecodable image data throws here and stops the
                            // rest of the loop through the outer catch.
                            byte[] imageBytes = Convert.FromBase64String(ImageDt.Rows[i]["UserPhoto"].ToString().Trim());//转成字节数组
                            MemoryStream ms = new MemoryStream(imageBytes);
                            Bitmap bitmap = (Bitmap)Image.FromStream(ms);//生成图片
                            string filePath = HttpRuntime.AppDomainAppPath + @"Picture\ERPPartImage";
                            if (!Directory.Exists(filePath))
                            {
                                DirectoryInfo directoryInfo = Directory.CreateDirectory(filePath);
                            }
                            // The file name is FullName + UserCode + the 1-based row index, e.g.
                            // row 0 with name A and code 7 gives A71.JPG. path is the physical
                            // file; path2 is the same name as a site-relative URL.
                            string path = HttpRuntime.AppDomainAppPath + @"Picture\ERPPartImage\" + insertDt.FullName + insertDt.UserCode + (i + 1) + ".JPG";
                            string path2 = @"/Picture/ERPPartImage/" + insertDt.FullName + insertDt.UserCode + (i + 1) + ".JPG";
                            // FullName and UserCode come straight from the request, so a value
                            // containing .. or separators could point outside the folder; such
                            // rows are skipped after the bitmap is released.
                            if (!IsInsideFolder(filePath, path))
                            {
                                bitmap.Dispose();
                                continue;
                            }
                            string savePath = System.Web.HttpContext.Current.Server.MapPath(path2);
                            // The URL form is mapped by the web server separately and checked
                            // again, because the bitmap is written to that mapped location.
                            if (!IsInsideFolder(filePath, savePath))
                            {
                                bitmap.Dispose();
                                continue;
                            }
                            bitmap.Save(savePath);
                            bitmap.Dispose();

                            // Reads the file at path back so the stored bytes are the saved image
                            // file, not the Base64 text; closing the BinaryReader also closes this
                            // stream.
                            FileStream fs = new FileStream(path, FileMode.Open);

                            //创建一个用来存储图片的字段，大小随文件大小而定。
                            Byte[] file = new byte[(int)fs.Length];
                            //从文件读取照片
                            BinaryReader br = new BinaryReader(fs);
                            file = br.ReadBytes(Convert.ToInt32(fs.Length));
                            br.Close();
                            string sqlfrom;
                            try
                            {
                                // Looks for PIMS20AppealLog rows whose FormID is the returned ID
                                // and whose ModlueID is this image row's id.
                                string sql2 = string.Format(@"select x.ID,x.FormID from (
                        Select Row_Number()over(Partition by ModlueID,UserCode order by InsertTime) as noo,ID,FormID,TableName,BillNo,UserCode,UserName,
                        InsertTime,Make,UserDate,Remarks,AbolishUser,AbolishUserName,AbolishDate,Abolished,ModlueID,ModlueName,RepRemarks1,RepRemarks2,
                        RepRemarks3,RepRemarks4,RepRemarks5,ERPFormID from PIMS20AppealLog) x where FormID ='{0}' and ModlueID='{1}'", getPID, EscapeSql(ImageDt.Rows[i]["id"].ToString()));
                                DataTable dt2 = DBManager.SQLDBManger.getDbHelper(DbName).Query(sql2).Tables[0];
                                // A match updates the ERPPartImage row keyed by the image id;
                                // otherwise a new row gets IID = i + 1 and the current time in the
                                // server's default string format.
                                if (dt2.Rows.Count > 0)
                                {
                                    sqlfrom = string.Format(@"update ERPPartImage set ERPPartImage= @QTYImage Where ERPEmpNo ='{0}' and IID ='{1}'", getPID, EscapeSql(ImageDt.Rows[i]["id"].ToString()));
                                }
                                else
                                {
                                    sqlfrom = string.Format(@"INSERT INTO ERPPartImage (ERPEmpNo,IID,ERPPartImage,InsertTime) VALUES('{0}', '{1}',@QTYImage,'{2}')",
                                    getPID, (i + 1), DateTime.Now);
                                }

                                // Writre gets the SQL containing @QTYImage together with the file
                                // bytes. Any exception is swallowed, so the photo-table step below
                                // still runs.
                                int b = DBManager.SQLDBManger.getDbHelper(DbName).Writre(sqlfrom, file);
                            }
                            catch
                            {

                            }
                            try
                            {
                                // Looks for an existing photo row for this ID whose NewUnitRateSID
                                // equals the image row's id.
                                string sqlPhoto = string.Format(@"select * from ERPSItemPhotos Where InfoSID ='{0}' and  NewUnitRateSID='{1}'", getPID, EscapeSql(ImageDt.Rows[i]["id"].ToString().Trim()));
                                DataTable dt = DBManager.SQLDBManger.getDbHelper(DbName).Query(sqlPhoto).Tables[0];
                                if (dt.Rows.Count > 0)
                                {
                                    // The update targets the found row by its own id column, not
                                    // by the request's id.
                                    sqlPhoto = string.Format(@"update ERPSItemPhotos set PhotoData = @Photo Where InfoSID='{0}' and id='{1}'", getPID, EscapeSql(dt.Rows[0]["id"].ToString().Trim()));

                                }
                                else
                                {
                                    // New rows store file.Length, unquoted, as IID and a
                                    // GenerateId-based name as PhotoID. NewUnitRateSID is the full
                                    // name plus the timestamp with each '-', ':' and space turned
                                    // to '0', so yyyy-MM-dd HH:mm:ss becomes yyyy0MM0dd0HH0mm0ss,
                                    // followed by .JPG.
                                    sqlPhoto = string.Format(@"insert into ERPSItemPhotos(InfoSID,PhotoData,IID,PhotoID,NewUnitRateSID) values('{0}',@Photo,{2},'{1}','{3}')", getPID, GenerateId() + ".JPG", file.Length,
                                        EscapeSql(insertDt.FullName) + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss").Replace('-', '0').Replace(':', '0').Replace(' ', '0') + ".JPG");


                                }
                                // Same byte hand-off as above, using @Photo; errors here are also
                                // ignored and the loop moves on to the next image row.
                                int b = DBManager.SQLDBManger.getDbHelper(DbName).Writre(sqlPhoto, file);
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

            // Image-stage failures never change this value, but exceptions from the lookup or unit
            // stage are not caught and reach the caller.
            return getPID;




        }



    }

}
