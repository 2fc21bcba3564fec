/*
 * Serves a phone client against one ERP database per call, where each statement goes through the
 * helper returned by DBManager.SQLDBManger.getDbHelper(DbName). InsertPtype turns a JSON product
 * into a t_PType row and finds that row's Code by UserCode and Name. With that Code it updates the
 * prices, resolves or creates unit items in t_Item, and stores uploaded images both on disk and in
 * the image tables. AddBtype inserts a t_Btype row, finds its Code the same way, then hands the
 * customer details to the edition's interface and records location and route. The list methods
 * return fixed SELECT text with the caller's strWhere appended, and GetNoApproved remaps a bill
 * type id before running a stored procedure. The SqlText and SqlNumber helpers at the end build
 * every quoted text and numeric value that is spliced into SQL here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using Model;
using Model.JsonClass;
using System.Drawing;
using System.Globalization;
using DBUtility.DBManager;
using JsonClass = Model.JsonClass;

namespace DBUtility.PhoneInterface
{
    /// <summary>
    /// 基础档案类
    /// </summary>
    public class ERPA8Top96   : ERPA8Top95
    {
        #region 接口2.客户进销存录入界面-》新增商品调用产品接口
        /// <summary>
        /// 新增商品
        /// </summary>
        /// <param name="DbName">数据库名称</param>
        /// <param name="BelratorValue">数据实体</param>
        /// <returns>产品编号  为""代表失败</returns>
        public override string InsertPtype(string DbName, string BelratorValue)
        {
            Dictionary<string, object> paramaters = new Dictionary<string, object>();
            DataTable dt = new DataTable();

            // Every later step reads from data, so malformed JSON throws here before anything is
            // written; a JSON literal null gives a null data and the first field access below
            // throws instead.
            JsonClass.InsertP data = (JsonClass.InsertP)Newtonsoft.Json.JsonConvert.DeserializeObject(BelratorValue, typeof(JsonClass.InsertP));



            // Each key names a field handed with the table name to sql_table_cm; values not taken
            // from data are fixed defaults.
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("Direction", "");
            dic.Add("DirectCode", "");
	        dic.Add("Company", "");
	        dic.Add("ElementCode", "");
            dic.Add("PType", "0");//0：普通 1:折扣 24：组合

            //基础属性
            dic.Add("Parid", data.Parid);
            dic.Add("UserCode", data.UserCode);
            // Name and FullName both receive data.FullName, and the Code lookup after the insert
            // matches Name against data.FullName, so the two must stay equal for the lookup to
            // find the new row.
            dic.Add("Name", data.FullName);
            dic.Add("NamePy", data.NamePy);
            dic.Add("FullName", data.FullName);

            dic.Add("Standard", data.Standard);
            // The same data.Type also goes into the Type entry further down.
            dic.Add("PTypeID", data.Type);
            dic.Add("Area", data.Area);  //规格：长*宽*厚
            // The default Dictionary comparer is case-sensitive, so this "BarCode" entry and the
            // later "Barcode" entry are two separate keys.
            dic.Add("BarCode", "1");
            dic.Add("Weight", "0");
            dic.Add("GoodTaxRate", "0");

            dic.Add("StockTopValue", "0");
            dic.Add("StockDownValue", "0");
            dic.Add("Comment", data.Comment);
            dic.Add("StockLocation", "0");
            dic.Add("Using", "0");
            dic.Add("Barcode", data.Barcode);
            dic.Add("Buy1Checked", "0");
            dic.Add("Sale1Checked", "0");
            dic.Add("Properties", "0");
            dic.Add("Sex", "");

            // Prices are passed as the received strings; the same price fields are written again
            // by the UPDATE that runs once the Code is known.
            dic.Add("BuyPrice1", data.BuyPrice1);
            dic.Add("BuyPrice2", data.BuyPrice2);
            dic.Add("BuyPrice3", data.BuyPrice3);
            dic.Add("BuyPrice4", data.BuyPrice4);
            dic.Add("BuyPrice5", data.BuyPrice5);
            dic.Add("TopBuyPrice", data.TopBuyPrice);
            dic.Add("SalePrice1", data.SalePrice1);
            dic.Add("SalePrice2", data.SalePrice2);
            dic.Add("SalePrice3", data.SalePrice3);
            dic.Add("SalePrice4", data.SalePrice4);
            dic.Add("SalePrice5", data.SalePrice5);
            dic.Add("SalePrice6", data.SalePrice6);
            dic.Add("SalePrice7", data.SalePrice7);
            dic.Add("SalePrice8", data.SalePrice8);
            dic.Add("SalePrice9", data.SalePrice9);
            dic.Add("SalePrice10", data.SalePrice10);
            dic.Add("RetailPrice", data.RetailPrice);
            dic.Add("TopSalePrice", data.TopSalePrice);
            dic.Add("LowSalePrice", data.LowSalePrice);

            // Units start empty here and are filled with t_Item codes afterwards, but only when
            // data.Unit1 is given.
            dic.Add("Unit1", "");
            dic.Add("Unit2", "");
            dic.Add("Unit3", "");
            dic.Add("Unit4", "");
            dic.Add("Unit5", "");
            dic.Add("Unit6", "");
            dic.Add("Unit7", "0");
            dic.Add("Unit8", "");
            dic.Add("Unit9", "0");

            //供应商
            dic.Add("DefaultBTypeID", (data.BTypeID != null ? data.BTypeID : ""));

            dic.Add("BackImagePath", "");
            dic.Add("ImagePath", "0");
            dic.Add("Unit10", "0");
            //产品标识
            dic.Add("Type", data.Type);
            //0：新增  1：修改
            dic.Add("OptType", "1");
            //默认
            dic.Add("B0", "1");

            //上线，下限
            dic.Add("StockUpSet", "1");
            dic.Add("StockDownSet", "1");
            //单位组
            dic.Add("UnitGroup", "");
            //0：否；1：是
            dic.Add("ManyUnit", "");
            //品牌
            dic.Add("ClassID_1", "0");
            //0：不上传  1：上传
            dic.Add("UpFlag", "0");
            //0：未调价  1：已调价
            dic.Add("AdjPriceFlag", "1");
            //BOM单ID
            dic.Add("BomID", "1");


            dic.Add("ExchangeGoodTypeID", "0");
            dic.Add("ExchangeGoodPriceScotiaID", string.Empty);
            dic.Add("StockTypeID", "0");
            dic.Add("STClass", "0");

            // Runs the insert. Whether the rest of the method runs is decided by the lookup below,
            // not by the rows in dt.
            dt = DBManager.SQLDBManger.getDbHelper(DbName).sql_table_cm("t_PType", dt, dic).Copy();

            // Stays "" when the lookup finds no row, and "" is the value the method returns to
            // mean failure.
            String PType_Code = "";
            // Matches on UserCode and Name with the highest Code first, so duplicates resolve to
            // the newest row: rows with codes 101 and 154 give 154.
            DataTable PTypeCodeTable = DBManager.SQLDBManger.getDbHelper(DbName).Query(@"select Code from t_PType where UserCode='" + SqlText(data.UserCode) + @"' and Name='" + SqlText(data.FullName) + @"'" + " ORDER BY Code desc").Tables[0];
            if (PTypeCodeTable.Rows.Count > 0)
            {
                PType_Code = PTypeCodeTable.Rows[0][0].ToString();
                // Rewrites the price columns as quoted, escaped text for the row just found.
                // SalePrice8 to SalePrice10 are not in this list, so they keep whatever the insert
                // stored.
                int PT_2 = DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(@"
                              update t_PType set BuyPrice1='" + SqlText(data.BuyPrice1) + @"',BuyPrice2='" + SqlText(data.BuyPrice2) + @"',BuyPrice3='" + SqlText(data.BuyPrice3) + @"',
                              BuyPrice4='" + SqlText(data.BuyPrice4) + @"',BuyPrice5='" + SqlText(data.BuyPrice5) + @"',
                              SalePrice1='" + SqlText(data.SalePrice1) + @"',SalePrice2='" + SqlText(data.SalePrice2) + @"',SalePrice3='" + SqlText(data.SalePrice3) + @"',SalePrice4='" + SqlText(data.SalePrice4) + @"',SalePrice5='" + SqlText(data.SalePrice5) + @"',SalePrice6='" + SqlText(data.SalePrice6) + @"',
                              SalePrice7='" + SqlText(data.SalePrice7) + @"',RetailPrice='" + SqlText(data.RetailPrice) + @"',TopSalePrice='" + SqlText(data.TopSalePrice) + @"',TopBuyPrice='" + SqlText(data.TopBuyPrice) + @"',LowSalePrice='" + SqlText(data.LowSalePrice) + @"'
                              where Code=" + PType_Code);

                // Collects the t_PTypeUnit UPDATE statements for up to three units, so they can
                // all run in the single ExecuteSql call after the unit lookups.
                string Unit1Code = "";
                int I_2;
                if (!string.IsNullOrEmpty(data.Unit1))
                {
                    // Units are t_Item rows with TypeID 22, found by name; ascending order means
                    // the earliest Code wins when the same name exists twice.
                    string SQW = "select Code from t_Item where TypeID=22 and Name = '" + SqlText(data.Unit1) + "' ORDER BY Code asc";
                    DataTable identity = DBManager.SQLDBManger.getDbHelper(DbName).Query(SQW).Tables[0];
                    if (identity.Rows.Count > 0)
                    {
                        // Filters t_PType by UserCode and Name rather than Code, so every row
                        // sharing those values receives the unit code in Unit1 to Unit5.
                        int PT_3 = DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(@"UPDATE t_PType 
                              SET Unit1=" + identity.Rows[0]["Code"].ToString() + ",Unit2=" + identity.Rows[0]["Code"].ToString() + ",Unit3=" + identity.Rows[0]["Code"].ToString() + ",Unit4=" + identity.Rows[0]["Code"].ToString() + ",Unit5=" + identity.Rows[0]["Code"].ToString() + @"
                              WHERE UserCode='" + SqlText(data.UserCode) + "' and Name='" + SqlText(data.FullName) + "'");
                        // Starts the batch with UnitCode1; the Unit2 and Unit3 statements are
                        // appended to this text.
                        Unit1Code = @"UPDATE t_PTypeUnit SET  UnitCode1=" + identity.Rows[0]["Code"].ToString() + @"
	                                WHERE PTypeCode=" + PType_Code;
                    }
                    else
                    {
                        // When no unit item has this name, creates one with Name and FullName set
                        // to the unit text, then reads it back to obtain the Code the database
                        // assigned.
                        int PT_3 = DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(@"INSERT INTO t_Item([TypeID],[ParentCode],[Kind],[Source],[IsHold]
                                               ,[UseFlag],[IsEnd],[Degree],[Name],[FullName])
                                           VALUES(22,0,1,0,0,0,1,0,'" + SqlText(data.Unit1) + @"','" + SqlText(data.Unit1) + "')");
                        string SQW2 = "select Code from t_Item where TypeID=22 and Name = '" + SqlText(data.Unit1) + "' ORDER BY Code asc";
                        DataTable identity2 = DBManager.SQLDBManger.getDbHelper(DbName).Query(SQW2).Tables[0];
                        // If the read-back finds nothing, Unit1Code stays "" and the t_PType unit
                        // columns are left as inserted.
                        if (identity2.Rows.Count > 0)
                        {
                            Unit1Code = @"UPDATE t_PTypeUnit SET  UnitCode1=" + identity2.Rows[0]["Code"].ToString() + @"
	                                WHERE PTypeCode=" + PType_Code;
                            // Unlike the branch above, this one also writes Unit6.
                            int PT_4 = DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(@"UPDATE t_PType 
                              SET Unit1=" + identity2.Rows[0]["Code"].ToString() + ",Unit2=" + identity2.Rows[0]["Code"].ToString() + ",Unit3=" + identity2.Rows[0]["Code"].ToString() + ",Unit4=" + identity2.Rows[0]["Code"].ToString() + ",Unit5=" + identity2.Rows[0]["Code"].ToString() + ",Unit6=" + identity2.Rows[0]["Code"].ToString() + @"
                              WHERE UserCode='" + SqlText(data.UserCode) + "' and Name='" + SqlText(data.FullName) + "'");
                        }
                    }
                }
                // The second unit only adds a t_PTypeUnit statement to the batch; it does not
                // touch the t_PType unit columns.
                if (!string.IsNullOrEmpty(data.Unit2))
                {
                    if (string.IsNullOrEmpty(data.UnitRate2))
                    {
                        // Defaulting an empty rate to "0" gives SqlNumber something to parse. A
                        // non-numeric rate still throws, and because this step is outside any try,
                        // the exception leaves the method after the price update has already run.
                        data.UnitRate2 = "0";
                    }

                    string str = "select Code from t_Item where TypeID=22 and Name = '" + SqlText(data.Unit2) + "' ORDER BY Code asc";
                    DataTable dt2 = DBManager.SQLDBManger.getDbHelper(DbName).Query(str).Tables[0];
                    if (dt2.Rows.Count > 0)
                    {
                        // The rate goes in unquoted, normalised by SqlNumber: a rate of " 2.50 "
                        // is written as 2.50.
                        Unit1Code = Unit1Code + @"UPDATE t_PTypeUnit SET  UnitCode2=" + dt2.Rows[0]["Code"].ToString() + @" , UnitRate2=" + SqlNumber(data.UnitRate2) + @"
	                                    WHERE PTypeCode=" + PType_Code;
                    }
                    else
                    {
                        // Same create-then-read-back sequence as for Unit1, keyed on the Unit2
                        // text.
                        int PT_3 = DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(@"INSERT INTO t_Item([TypeID],[ParentCode],[Kind],[Source],[IsHold]
                                               ,[UseFlag],[IsEnd],[Degree],[Name],[FullName])
                                           VALUES(22,0,1,0,0,0,1,0,'" + SqlText(data.Unit2) + @"','" + SqlText(data.Unit2) + "')");

                        string SQW2 = "select Code from t_Item where TypeID=22 and Name = '" + SqlText(data.Unit2) + "' ORDER BY Code asc";
                        DataTable identity2 = DBManager.SQLDBManger.getDbHelper(DbName).Query(SQW2).Tables[0];
                        if (identity2.Rows.Count > 0)
                        {
                            Unit1Code = Unit1Code + @"UPDATE t_PTypeUnit SET  UnitCode2=" + identity2.Rows[0]["Code"].ToString() + @" , UnitRate2=" + SqlNumber(data.UnitRate2) + @"
	                                    WHERE PTypeCode=" + PType_Code;
                        }
                    }
                }

                // The third unit follows the same steps as the second and writes UnitCode3 and
                // UnitRate3.
                if (!string.IsNullOrEmpty(data.Unit3))
                {

                    if (string.IsNullOrEmpty(data.UnitRate3))
                    {
                        data.UnitRate3 = "0";
                    }
                    string str = "select Code from t_Item where TypeID=22 and Name = '" + SqlText(data.Unit3) + "' ORDER BY Code asc";
                    DataTable dt2 = DBManager.SQLDBManger.getDbHelper(DbName).Query(str).Tables[0];
                    if (dt2.Rows.Count > 0)
                    {
                        Unit1Code = Unit1Code + @"UPDATE t_PTypeUnit SET  UnitCode3=" + dt2.Rows[0]["Code"].ToString() + @" , UnitRate3=" + SqlNumber(data.UnitRate3) + @"
	                                    WHERE PTypeCode=" + PType_Code;
                    }
                    else
                    {
                        int PT_3 = DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(@"INSERT INTO t_Item([TypeID],[ParentCode],[Kind],[Source],[IsHold]
                                               ,[UseFlag],[IsEnd],[Degree],[Name],[FullName])
                                           VALUES(22,0,1,0,0,0,1,0,'" + SqlText(data.Unit3) + @"','" + SqlText(data.Unit3) + "')");

                        string SQW2 = "select Code from t_Item where TypeID=22 and Name = '" + SqlText(data.Unit3) + "' ORDER BY Code asc";
                        DataTable identity2 = DBManager.SQLDBManger.getDbHelper(DbName).Query(SQW2).Tables[0];
                        if (identity2.Rows.Count > 0)
                        {
                            Unit1Code = Unit1Code + @"UPDATE t_PTypeUnit SET  UnitCode3=" + identity2.Rows[0]["Code"].ToString() + @" , UnitRate3=" + SqlNumber(data.UnitRate3) + @"
	                                    WHERE PTypeCode=" + PType_Code;
                        }
                    }
                }

                // Runs the collected statements once, after every unit lookup and item insert has
                // finished.
                I_2 = DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(Unit1Code);


                //修改图片
                DataTable PTypeImageTable = new DataTable();
                // Any failure in the image section, such as bad base64 or no current HttpContext,
                // is swallowed and stops the remaining images. The product code is still returned.
                try
                {
                    // Converts data.ImageList into rows; the loop below reads their ImageByte and
                    // FileName columns.
                    PTypeImageTable = ToDataTable(data.ImageList);

                    int PTypeImageTableCount = (int)PTypeImageTable.Rows.Count;
                    for (int i = 0; i < PTypeImageTable.Rows.Count; i++)
                    {
                        // Rows with blank ImageByte are skipped, but i still advances, so file
                        // numbering follows each image's position in the list.
                        if (!string.IsNullOrEmpty(PTypeImageTable.Rows[i]["ImageByte"].ToString().Trim()))
                        {
                            // Convert.FromBase64String throws FormatException on invalid text,
                            // which the outer catch absorbs.
                            byte[] bytes = Convert.FromBase64String(PTypeImageTable.Rows[i]["ImageByte"].ToString().Trim());  //将图片的Base64格式转换为Byte[]格式对象存储到byte数组中
                            MemoryStream stream = new MemoryStream(bytes);    //实例化内存对象流,并将图片的Byte[]格式对象传递到流中
                            // Image.FromStream throws if the bytes are not a readable image.
                            Bitmap bmp = (Bitmap)Image.FromStream(stream);  //将stream对象转换为Bitmap对象

                            string newpath = "";
                            string newpath2 = "";
                            // Path.GetFileName drops any directory part of the combined text:
                            // FullName "a/b", UserCode "X1" and i = 0 give "bX11.jpg".
                            string imageFileName = Path.GetFileName(data.FullName + "" + data.UserCode + (i + 1) + ".jpg");
                            // newpath is the physical path used to reopen the file, and newpath2
                            // is the virtual path given to MapPath for saving; both must point at
                            // the same file.
                            newpath = System.Web.HttpRuntime.AppDomainAppPath + "/ThumbPTpyeImages/" + imageFileName;
                            newpath2 = "/ThumbPTpyeImages/" + imageFileName;


                            if (!Directory.Exists(System.Web.HttpRuntime.AppDomainAppPath + "/ThumbPTpyeImages/"))
                            {
                                DirectoryInfo Folder = Directory.CreateDirectory(System.Web.HttpRuntime.AppDomainAppPath + "/ThumbPTpyeImages/");
                            }

                            // Saves to the mapped path and disposes the bitmap before the file is
                            // reopened for reading.
                            bmp.Save(System.Web.HttpContext.Current.Server.MapPath(newpath2));
                            bmp.Dispose();
                            // Reopens the saved file and reads all of it, so the stored bytes and
                            // FileSize come from the written file, not from the uploaded base64.
                            // FileMode.Open throws if the save produced no file.
                            FileStream fs = new FileStream(newpath, FileMode.Open);

                            Byte[] btye = new Byte[fs.Length];
                            BinaryReader read;
                            read = new BinaryReader(fs);
                            //读取字节  
                            btye = read.ReadBytes(System.Convert.ToInt32(fs.Length));
                            // Closing the BinaryReader also closes the FileStream under it.
                            read.Close();
                            try
                            {

                                // Looks for an existing image row for this product whose
                                // Breviscapus equals the uploaded FileName.
                                string identity = @"select Code from t_PTypeImage where  PTypeCode='" + PType_Code + @"' AND Breviscapus='" + SqlText(PTypeImageTable.Rows[i]["FileName"].ToString()) + @"'";
                                DataTable identityTable = DBManager.SQLDBManger.getDbHelper(DbName).Query(identity).Tables[0];

                                if (identityTable.Rows.Count > 0)
                                {
                                    // An existing row only has its Picture replaced; the byte
                                    // array passed to Writre goes with the @Picture placeholder.
                                    identity = @"Update t_PTypeImage Set Picture = @Picture WHERE PTypeCode='" + PType_Code + @"' AND Breviscapus='" + SqlText(PTypeImageTable.Rows[i]["FileName"].ToString()) + "'";
                                }
                                else
                                {
                                    // A new row gets No = i + 1 and the current server time.
                                    // Breviscapus is not filled here, so the lookup above finds
                                    // only rows whose Breviscapus was set some other way.
                                    identity = string.Format(@"INSERT INTO t_PTypeImage(PTypeCode,No,Picture,ModifyDate) 
                                                    VALUES('{0}','{1}',@Picture,'{2}')", PType_Code, i + 1, DateTime.Now.ToString());
                                }
                                // Each table write sits in its own try, so a failed picture write
                                // does not prevent the name record below.
                                int returndataInsert = DBManager.SQLDBManger.getDbHelper(DbName).Writre(identity, btye);
                            }
                            catch
                            {

                            }



                            //修改图片名称
                            try
                            {
                                // Looks up a name record for this product by the trimmed FileName.
                                string identity = @"select Code from t_PTypeImageName where  PTypeCode=" + PType_Code + @" AND ImageName='" + SqlText(PTypeImageTable.Rows[i]["FileName"].ToString().Trim()) + @"'";
                                DataTable identityTable = DBManager.SQLDBManger.getDbHelper(DbName).Query(identity).Tables[0];

                                if (identityTable.Rows.Count > 0)
                                {
                                    // A matching record only has its PTypeCode reassigned.
                                    identity = @"Update t_PTypeImageName Set PTypeCode = '" + PType_Code + "'  WHERE Code='" + identityTable.Rows[0]["Code"].ToString().Trim() + "'";

                                }
                                else
                                {
                                    // New records get a GenerateId() based ImageName, the byte
                                    // count as FileSize, and ImageName2 built from FullName plus a
                                    // timestamp. The timestamp has every '-', ':' and space turned
                                    // into '0', so a time of 12:34:56 becomes 12034056.
                                    identity = string.Format(@"INSERT INTO t_PTypeImageName(PTypeCode,ImageName,[FileSize],ImageName2) 
         VALUES('{0}','{1}',{2},'{3}')", PType_Code, GenerateId() + ".jpg", (int)btye.Length,
          SqlText(data.FullName + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss").Replace('-', '0').Replace(':', '0').Replace(' ', '0') + ".jpg"));
                                }
                                int returndataInsert = DBManager.SQLDBManger.getDbHelper(DbName).Writre(identity, btye);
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
            // Returns "" only when the Code lookup failed; once a Code is found it is returned
            // even if unit or image steps failed afterwards.
            return PType_Code;
        }


        #endregion
        #region 接口3.客户进销存录入界面-》新增单位1调用新增客户接口
        /// <summary>
        /// 新增客户
        /// </summary>
        /// <param name="DbName">数据库名称</param>
        /// <param name="editionname">版本名称</param>
        /// <param name="Parid">父节点编号</param>
        /// <param name="FullName">客户全称</param>
        /// <param name="TelAndAddress">客户地址与电话</param>
        /// <param name="LinkMan1">联系人1</param>
        /// <param name="LinkMobile1">联系人1手机</param>
        /// <param name="LinkTel1">联系人1电话</param>
        /// <param name="LinkComment1">备注</param>
        /// <param name="pricetype">价格类型</param>
        /// <param name="ETypeID">客户单据相同单价一致性</param>
        /// <param name="UpdateReason">主营</param>
        /// <param name="Image1">图片1路径</param>
        /// <param name="Image2">图片2路径</param>
        /// <param name="Image3">图片3路径</param>
        /// <param name="Longitude">经度</param>
        /// <param name="Latitude">纬度</param>
        /// <param name="Distance">距离</param>
        /// <param name="LineID">所属路线ID</param>
        /// <param name="loginid">登录ID</param>
        /// <param name="GatherBTypeID">集团父节点</param>
        /// <returns>编号  为""代表失败</returns>
        public override string AddBtype(string DbName, string editionname, string Parid, string UserCode, string FullName, string TelAndAddress, string LinkMan1, string LinkMobile1, string LinkTel1, string LinkComment1, string pricetype, string ETypeID, string UpdateReason, string Image1, string Image2, string Image3, string Longitude, string Latitude, string Distance, string LineID, string loginid, string GatherBTypeID)
        {
            // Keys name t_Btype fields for sql_table_cm; most values are fixed defaults, and the
            // rest come from the parameters.
            Dictionary<string, object> paramaters = new Dictionary<string, object>();
            DataTable dt = new DataTable();
            paramaters.Add("Parid", Parid);
            paramaters.Add("Type", "71");
            paramaters.Add("UserCode", UserCode);
            paramaters.Add("FullName", FullName);
            // Name keeps at most the first six characters of FullName: "ABCDEFGH" gives "ABCDEF".
            // A null FullName throws here.
            paramaters.Add("Name", FullName.Length > 6 ? FullName.Substring(0, 6) : FullName);
            paramaters.Add("PyShort", string.Empty);
            paramaters.Add("Operate", TelAndAddress);
            paramaters.Add("CreditType", string.Empty);
            paramaters.Add("CreditDate", string.Empty);
            paramaters.Add("OweQuota", string.Empty);
            paramaters.Add("EmpiricBalance", string.Empty);
            paramaters.Add("CreditQuota", "0");
            paramaters.Add("VipDiscount", "0");
            paramaters.Add("Comment", LinkComment1);
            paramaters.Add("Using", "1");
            paramaters.Add("Sex", "");
            paramaters.Add("CompanyType", "");
            // The LinkTel1 field is left empty, while the LinkTel1 parameter goes to LinkPhone1.
            paramaters.Add("LinkTel1", "");
            paramaters.Add("LinkPhone1", LinkTel1);
            paramaters.Add("LinkMan2", string.Empty);
            paramaters.Add("LinkTel2", string.Empty);
            paramaters.Add("LinkPhone2", string.Empty);
            paramaters.Add("LinkMan3", string.Empty);
            paramaters.Add("LinkTel3", string.Empty);
            paramaters.Add("LinkPhone3", string.Empty);
            paramaters.Add("LinkMan4", string.Empty);
            // The contact person goes to LinkMan6, with LinkTel6 fixed at "1".
            paramaters.Add("LinkMan6", LinkMan1);
            paramaters.Add("LinkTel6", "1");
            paramaters.Add("LinkMan7", string.Empty);
            paramaters.Add("LinkTel7", string.Empty);
            paramaters.Add("LinkPhone7", string.Empty);
            paramaters.Add("HomeTel", string.Empty);
            // The mobile number is stored as HomePhone.
            paramaters.Add("HomePhone", LinkMobile1);
            paramaters.Add("EMail", string.Empty);
            paramaters.Add("BankName", string.Empty);
            paramaters.Add("BankAccount", string.Empty);
            paramaters.Add("BarCode", string.Empty);
            paramaters.Add("StockCode", string.Empty);

            paramaters.Add("IsByCredit", "1");
            // Tax rate is fixed at 0.17 for every customer created here.
            paramaters.Add("TaxRate", "0.17");
            paramaters.Add("TaxNumber", string.Empty);

            paramaters.Add("PrepayDate", string.Empty);
            paramaters.Add("PrepayDays", string.Empty);
            paramaters.Add("ImagePath", string.Empty);
            paramaters.Add("BackImagePath", string.Empty);
            paramaters.Add("Img", string.Empty);
            paramaters.Add("TaxKindID", string.Empty);
            paramaters.Add("TaxRateKindID", string.Empty);
            // InDate is the server time formatted by the current culture.
            paramaters.Add("InDate", System.DateTime.Now.ToString());

            paramaters.Add("IsMobileUsed", "1");
            paramaters.Add("IsERP", "1");
            // NamePy is generated from FullName rather than taken from the caller.
            paramaters.Add("NamePy", GetChineseSpell.Convert(FullName));
            paramaters.Add("PayType", "0");
            paramaters.Add("CalenSetItem", "");
            paramaters.Add("AuditStatus", "0");
            paramaters.Add("CalenSetComment", "");
            paramaters.Add("SLock", "0");
            paramaters.Add("AuditDate", "");
            paramaters.Add("AuditComment", "");
            paramaters.Add("VoucherSingleID", "");
            paramaters.Add("SDayUSE", "0");
            paramaters.Add("GatherBTypeID", GatherBTypeID);

            paramaters.Add("ClassID_1", "0");
            paramaters.Add("ClassID_2", "0");
            paramaters.Add("ClassID_5", "1");
            paramaters.Add("OnLine", "1");
            // Runs the insert; the steps below run only when the returned table has rows.
            dt =  DBManager.SQLDBManger.getDbHelper(DbName).sql_table_cm("t_Btype", dt, paramaters).Copy();

            string id = "";
            if (dt.Rows.Count > 0)
            {

                DbHelperSQL tl3 = DBManager.SQLDBManger.getDbHelper(DbName);
                // Finds the new customer by UserCode and Name with the highest Code first. The
                // branches below treat an empty id as not found.
                id = tl3.sqltoname(@"select Code from t_Btype where UserCode='" + SqlText(UserCode) + @"' and Name='" + SqlText(FullName) + @"'" + " ORDER BY Code desc", 0);

                // When no group parent was given, sets AuditStatus 0 and IsClose 1 on the new row,
                // but only if its own GatherBTypeID equals its Code and BlackListCheck is 0.
                if (GatherBTypeID == "" && id != "")
                {
                    DbHelperSQL tl4 = DBManager.SQLDBManger.getDbHelper(DbName);
                    int tl4b = tl4.ExecuteSql(@"update t_BType set AuditStatus=0,IsClose=1             
                                                where GatherBTypeID=" + id + @"
                                                and Code=" + id + @"
                                                and BlackListCheck=0");
                }




                // Failures in the follow-up steps are swallowed; id is returned as already found.
                try
                {



                    if (id == "")
                    {

                    }
                    else
                    {
                        // The editionname picks the interface used to check for and update
                        // existing customer data. When none exists, the insert uses this class's
                        // own UpdateCustomerinsertdatashenhe. TelAndAddress fills two arguments in
                        // both calls.
                        BasePhoneInterface pypom = PhoneInterfaceManger.getPhoneInterfaceVersion(editionname);
                        if (pypom.UpdateCustomerifexists(DbName, id))
                        {
                            if (pypom.UpdateCustomerupdate(DbName, id, loginid, TelAndAddress, TelAndAddress, UpdateReason, LinkMan1, LinkMobile1, Image1, Image2, Image3, Longitude, Latitude, Distance, LineID, FullName, LinkMobile1, pricetype))
                            {

                            }
                        }
                        else
                        {
                            if (UpdateCustomerinsertdatashenhe(DbName, "", id, loginid, TelAndAddress, TelAndAddress, UpdateReason, LinkMan1, LinkMobile1, Image1, Image2, Image3, Longitude, Latitude, Distance, LineID, loginid, FullName, LinkMobile1))
                            {

                            }
                        }

                        // Coordinates are saved only when Longitude is non-empty. A null Longitude
                        // throws here, which the catch absorbs, and the route step is then
                        // skipped.
                        if (Longitude.ToString() != "")
                        {
                            bool sflg1 = savedata(DbName, id, Longitude, Latitude);
                        }

                        if (!string.IsNullOrEmpty(LineID))
                        {
                            // Links the new customer to the given route, using the logged-in
                            // user's id.
                            bool iret = insertnewbtypeid(DbName, id, LineID, loginid);
                        }
                    }


                }
                catch
                {
                }

                // Both returns yield id, which is "" when the insert returned no rows or the Code
                // lookup found nothing.
                return id;
            }
            return id;
        }
        #endregion
       



        #region 接口7.获取费用类别表返回所有类别数据
        /// <summary>
        /// 获取费用类别表返回所有类别数据
        /// </summary>
        /// <param name="DbName">数据库名称</param>
        /// <param name="strWhere">条件</param>
        /// <returns></returns>
        public override DataTable GetFeiYongCYList(string DbName, string strWhere)
        {
            DataTable returndata = new DataTable();

            string strSql = "";

            // The filter is fixed in the text, so the result depends only on DbName.
            strSql = @" 
                        SELECT E_Type.Name,E_Type.code  FROM  dbo.t_EType AS E_Type
                        WHERE E_Type.TypeCode=1 AND E_Type.PComment='' AND E_Type.BillTypeID=71 AND E_Type.Using=1
                       ";


            return DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), returndata);
        }
        #endregion

        #region 接口8.获取往来单位类别表返回所有类别数据
        /// <summary>
        /// 获取往来单位类别表返回所有类别数据
        /// </summary>
        /// <param name="DbName">数据库名称</param>
        /// <param name="strWhere">条件</param>
        /// <returns></returns>
        public override DataTable GetATypeCYList(string DbName, string strWhere)
        {
            DataTable returndata = new DataTable();

            string strSql = "";

            // Reads the ATypeID value of a single APP setting row; the result depends only on
            // DbName.
            strSql = @"
                        SELECT ATypeID FROM dbo.officedba_setting WHERE EID='APP'
                        AND KEYWORD='ATypeIDPreSale'
                       ";


            return DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), returndata);
        }
        #endregion

        #region 接口9.获取部门类别表返回所有类别数据
        /// <summary>
        /// 获取部门类别表返回所有类别数据
        /// </summary>
        /// <param name="DbName">数据库名称</param>
        /// <param name="strWhere">条件</param>
        /// <returns></returns>
        public override DataTable GetDepartmentCYList(string DbName, string strWhere)
        {
            DataTable returndata = new DataTable();

            StringBuilder strSql = new StringBuilder();
            string strSqlc1 = "";

            // Adds constant empty PName and PUserCode columns and repeats IsEnd, so callers
            // receive those column names without a parent lookup.
            strSqlc1 = @",'' [PName],IsEnd,'' [PUserCode]";

            strSql.Append(@"SELECT Code,UserCode,Name,[Grade] " + strSqlc1 + @" FROM  dbo.t_Department
				where IsStop=0 ");


            // Appended straight after "where IsStop=0 ", so strWhere must begin with AND, OR or
            // ORDER BY, for example "AND Grade=1".
            strSql.Append(strWhere);

            return DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), returndata);
        }
        #endregion

        #region 接口10.基础素材产品列表返回所有列表数据
        /// <summary>
        /// 基础素材产品列表返回所有列表数据
        /// </summary>
        /// <param name="DbName">数据库名称</param>
        /// <param name="strWhere">条件</param>
        /// <returns></returns>
        public override DataTable GetPTypeCYList(string DbName, string strWhere)
        {
            DataTable returndata = new DataTable();

            StringBuilder strSql = new StringBuilder();
            string strSqlc1 = "";

            // Placeholder columns carry the same names as real columns selected earlier, with
            // constant empty or zero values.
            strSqlc1 = @",'' [B0],'' [StockUpSet],'' [StockDownSet],'' [DefaultBTypeID],'' [DefaultSupplierName],'' [Standard] ,'' [Area],'' [Comment],'' [Type],'' [BarCode],'' [Weight],'' [HelpCode],
0 [Using],0 [Priority],0 [Stocks],'' [Properties],'' [StockLocation],'' [StockTypeID],'' [ExchangeGoodTypeID],'' [ExchangeGoodPriceScotiaID],'0' [ManyUnit],'' [UnitGroup]                                                             ,'' [T_PTypeUnitPTypeCode],'' [UnitCode1]                                                             ,'1' [UnitRate1]                    ,'' [UnitCode2]                                                             ,'1' [UnitRate2]
                                                             ,'' [UnitCode3]                                                             ,'1' [UnitRate3]                    ,'' [UnitCode4]                                                             ,'1' [UnitRate4]  ,
 0 [BuyPrice1],0 [BuyPrice2],0 [BuyPrice3],0 [BuyPrice4],0 [BuyPrice5],0 [TopBuyPrice],
 0 [SalePrice1],0 [SalePrice2],0 [SalePrice3],0 [SalePrice4],0 [SalePrice5],0 [SalePrice6],0 [SalePrice7],0 [SalePrice8],0 [SalePrice9],0 [SalePrice10],0 [RetailPrice],0 [TopSalePrice],0 [LowSalePrice] ,'' [KindType]";

            // The LEFT JOIN gives one row per t_PTypeUnit row, and a product without one still
            // appears once with null unit columns. Each unit column is read from B1.NO or
            // B1.Picture.
            strSql.Append(@"SELECT 
A.Code, A.UserCode,A.Name,A.Grade,A.PTypeID ,A.BarCode ,ISNULL(A.BuyPrice1,0) AS BuyPrice1,ISNULL(A.BuyPrice2,0) AS BuyPrice2,ISNULL(A.BuyPrice3,0) AS BuyPrice3,ISNULL(A.BuyPrice4,0) AS BuyPrice4,
ISNULL(A.BuyPrice5,0) AS BuyPrice5 ,ISNULL(A.SalePrice1,0) AS SalePrice1,ISNULL(A.SalePrice2,0) AS SalePrice2,
ISNULL(A.SalePrice3,0) AS SalePrice3,ISNULL(A.SalePrice4,0) AS SalePrice4,ISNULL(A.SalePrice5,0) AS SalePrice5,
ISNULL(A.SalePrice6,0) AS SalePrice6,ISNULL(A.SalePrice7,0) AS SalePrice7,ISNULL(A.RetailPrice,0) AS RetailPrice,ISNULL(A.TopSalePrice,0) AS TopSalePrice,ISNULL(A.LowSalePrice,0) AS LowSalePrice,A.StockLocation,
ISNULL(A.StockUpSet,0) AS StockUpSet,ISNULL(A.StockDownSet,0) AS StockDownSet,A.DefaultBTypeID,ISNULL(A.TopBuyPrice,0) AS TopBuyPrice,A.NamePy,A.Standard,
A.Area,A.Comment,A.Type,ISNULL(A.Weight,0) AS Weight,A.HelpCode,A.Properties,A.StockTypeID,A.ExchangeGoodTypeID,A.ExchangeGoodPriceScotiaID
,CASE A.ManyUnit WHEN 1 THEN '1' ELSE '0' END AS ManyUnit,A.UnitGroup,B1.NO AS T_PTypeUnitPTypeCode,B1.Picture AS UnitCode1,B1.NO AS UnitRate1,
B1.Picture AS UnitCode2,B1.NO AS UnitRate2,B1.Picture AS  UnitCode3,B1.NO AS UnitRate3,B1.Picture AS UnitCode4,B1.NO AS UnitRate4
,ISNULL(A.Using,0) AS Using,ISNULL(A.Priority,0) AS Priority,ISNULL(A.StockDownValue,0) AS Stocks,'' AS KindType " + strSqlc1 + @"
FROM dbo.t_PType A LEFT JOIN  dbo.t_PTypeUnit AS B1 WITH(NOLOCK) ON A.Code=B1.PTypeCode
                ");


            // The base text ends after the join with no WHERE, so strWhere must start with WHERE,
            // for example " WHERE A.Using=0".
            strSql.Append(strWhere);
            return DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), returndata);
        }
        #endregion

        #region 接口11.往来单位列表返回所有列表数据
        /// <summary>
        /// 往来单位列表返回所有列表数据
        /// </summary>
        /// <param name="DbName">数据库名称</param>
        /// <param name="strWhere">条件</param>
        /// <returns></returns>
        public override DataTable GetBTypeCYList(string DbName, string strWhere)
        {
            DataTable returndata = new DataTable();

            StringBuilder strSql = new StringBuilder();
            string strSqlc1 = "";

            // Placeholder columns, empty for every row, are added after the real t_BType columns.
            strSqlc1 = @",'' [GatherBTypeID],'' [CTypeID],'' [TaxTypeID],'' [PriceTypeID],'' [PriceClassID],	                                                            '' [BondType]                                                           ,'' [X],'' [Y],'' [MapID],'' [EstateCode],'' [CreditLongitude],'' [CreditLatitude],'' [ShipperCode],'' [VoucherSingleID],'' [Comment],'' [AuditComment],'' [CalenSetItem],'' [ClassID_1] ,'' [ClassID_2] ,'' [ClassID_5] ,
                                  '' [LinkMobile1],'' [LinkTel1],'' [CreditType],'' [PayType],'' [CreditDate],	                                                            '' [LinkMobile8]                                       ,'' [LinkMobile3],'' [LinkMobile4],'' [LinkMobile5],
                                  '' [LinkMan2]                                      ,'' [LinkTel2]                                                          ,'' [LinkMan3],'' [LinkTel3],'' [LinkMan4],'' [LinkTel4],'' [LinkMan5],'' [LinkTel5],'' [HomePhone],'' [LinkMobile9]                                      ,'' [IsMobileUsed],'' [LinkMan6],'' [LinkMan7],'' [LinkMan8],'' [IsERP],'' [IsFilter],'' [IsGotoBill],'' [CreditQuota],'' [OweQuota],'' [EmpiricBalance],'' [LinkTel9],'' [LinkTel8],'' [LinkTel6],'' [TaxRateKindID],'' [TaxRate],'' [DisPri],'' [HomeTel],	                            '' [AuditStatus]                                                          ,'' [Img],'' [TaxNumber],'' [TaxNumberBak],'' [BankName],'' [BankAccount],'' [AuditDate],'' [BackImagePath],'' [ImagePath],'' [SdayUSE]";
            // IsByCredit is returned under the name TaxRate, and CreditQuotaSum under DisPri.
            strSql.Append(@"SELECT A.Code,A.UserCode,A.Name,A.Grade,A.Degree,A.BTypeID,A.Linkman1,A.NamePy,A.Operate,A.PyShort,A.CompanyType,A.LinkPhone1,A.VipDiscount,A.LinkPhone8,A.LinkPhone3,A.LinkPhone4,A.LinkPhone5,A.CreditType,A.PayType,A.CreditDate,A.LinkPhone2,A.LinkMan2,A.LinkPhone3,A.LinkMan3,A.LinkPhone4,A.LinkMan4,A.LinkPhone5,A.LinkMan5,A.HomePhone,A.LinkPhone9,A.IsMobileUsed,A.LinkMan6,A.LinkMan7,A.LinkMan8,A.IsERP,A.IsFilter,A.IsGotoBill,A.CreditQuota,
A.OweQuota AS OweQuota,A.EmpiricBalance,A.LinkPhone9,A.LinkPhone8,A.LinkPhone6,A.TaxRateKindID,A.IsByCredit as TaxRate,A.CreditQuotaSum as DisPri,A.HomeTel,A.AuditStatus,A.Img,A.TaxNumber,A.TaxNumberBak,A.BankName,A.BankAccount,A.AuditDate,A.BackImagePath,A.ImagePath,0 AS SdayUSE "+strSqlc1+@"
FROM dbo.t_BType  AS A

 ");
            // No WHERE precedes this, so a non-empty strWhere must supply it.
            strSql.Append(@" 
                             " + strWhere + "");



            return DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), returndata);
        }
        #endregion

        #region 接口12.商品列表返回库存大于0的商品
        /// <summary>
        /// 商品列表返回库存大于0的商品
        /// </summary>
        /// <param name="DbName">数据库名称</param>
        /// <param name="strWhere">条件</param>
        /// <returns></returns>
        public override DataTable GetStockCYList(string DbName, string strWhere)
        {
            DataTable returndata = new DataTable();

            StringBuilder strSql = new StringBuilder();
            string strSqlc1 = "";

            strSqlc1 = @",''  [T_StorageTypeCode],''[T_OverAmountTopID],''[T_OverAmountDownID],'0'[CashFlow],''[CreateDate],''[T_TopPriceDownPriceID],''[T_StockCashFlowID],''[T_InValidID],''[T_ValidStockID],''[T_InValidStockID],''[T_Stockbatch]	 ";


            // DISTINCT removes identical stock rows. The inner join drops stock rows whose
            // PTypeCode has no t_PType row. Rows with zero Amount are returned unless strWhere
            // filters them out.
            strSql.Append(@"SELECT DISTINCT A.STypeCode,A.PTypeCode,A.Amount,A.BAmount,A.UnitPrice,A.CostPrice,A.BatchTime,A.TypeID " + strSqlc1 + @" FROM dbo.t_StockCA AS A
                              INNER JOIN dbo.t_PType AS B ON A.PTypeCode=B.Code

                               ");


            // Appended after the join with no WHERE, so strWhere must begin with WHERE.
            strSql.Append(strWhere);

            return DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), returndata);
        }
        #endregion

        #region 接口13.客户进销存录库存仓库调用调用员工类别表调用服务器返回员工类别表
        /// <summary>
        /// 调用员工类别表调用服务器返回员工类别表
        /// </summary>
        /// <param name="DbName">数据库名称</param>
        /// <param name="strWhere">条件</param>
        /// <returns></returns>
        public override DataTable GetEmployeeCYList(string DbName, string strWhere)
        {
            DataTable returndata = new DataTable();

            StringBuilder strSql = new StringBuilder();

            // The CASE turns each TypeFlag code into a display label in SBCID; any other flag
            // gives NULL.
            string strSqlc1 = @",InType1.Name [InType1Name],InType1.Using [InType1Using],InType1.Code [InType1Code],
                CASE TypeFlag WHEN 'A' THEN '收款' WHEN 'P' THEN '付款' WHEN 'S' THEN '零售' WHEN 'SB' THEN '销售商报损' WHEN 'R' THEN '退货' WHEN 'W' THEN '零售' WHEN 'T' THEN '退货' WHEN 'AT' THEN '翻新结算' WHEN 'BS' THEN '报损' WHEN 'ER' THEN '调值' WHEN 'GA' THEN '货补' END [SBCID] ,'' [SECID],'' [SFCID],InType4.Name [InType4Name],CodeList [CodeList],'' SFID,'' SVID,'' SQID,'' SMID,'' SIID";



            // Reads TypeID 15 items and self-joins t_Item twice to fetch the InType1 and InType4
            // records; the joins are LEFT, so items without them are kept.
            strSql.Append(@"  SELECT A.Code,A.UserCode,A.Name,A.Grade,A.InType1,A.InType2,A.Type,A.TypeFlag,A.InType4" + strSqlc1 + @"
                                                   FROM t_Item AS A
                                                   LEFT JOIN t_Item AS InType1 ON InType1.Code=A.InType1
                                                   LEFT JOIN t_Item AS InType4 ON InType4.Code=A.InType4
                                                   WHERE 1=1 AND A.TypeID=15
				                                   

                               ");

            // The base ends with "WHERE 1=1 AND A.TypeID=15", so strWhere must begin with AND or
            // ORDER BY.
            strSql.Append(strWhere);
            return DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), returndata);
        }
        #endregion

        #region 接口14.获得当前所有的需审核单据列表的接口
        /// <summary>
        /// 获得当前所有的需审核单据列表的接口
        /// </summary>
        /// <param name="DbName">数据库名称</param>
        /// <param name="OperatorId">操作员</param>
        /// <param name="StartDate">起始时间</param>
        /// <param name="EndDate">结束时间</param>
        /// <param name="BillCode">单据编号</param>
        /// <param name="BillTypeID">单据类型</param>
        /// <param name="Comment">备注</param>
        /// <param name="AudState">单据状态</param> 
        /// <returns></returns>
        public override DataTable GetNoApproved(string DbName, string STypeID_, string OperatorId, string StartDate, string EndDate, string BillCode, string BillTypeID, string Comment, string AudState)
        {
            // First asks Billtype for the id mapped to this edition. An empty answer keeps the
            // caller's id, with null turned into "", while a non-empty answer replaces it.
            string TypeFlag_ = Billtype.GetBillTypeid(BillTypeID, EditionName);
            if (TypeFlag_.Trim() == "")
            {
                if (BillTypeID == null)
                {
                    BillTypeID = "";
                }
                TypeFlag_ = BillTypeID;
            }
            else
            {
                BillTypeID = TypeFlag_;
            }
            // The id is then remapped again: 0 becomes 5, 7 becomes 171, 66 becomes 71, 106
            // becomes 179 and 112 becomes 180, while 21 and 23 stay as they are. For example, if
            // Billtype returns "" for input "7", the procedure receives 171.
            if (BillTypeID == "0")
            {
                BillTypeID = "5";
            }
            if (BillTypeID == "7")
            {
                BillTypeID = "171";
            }
            if (BillTypeID == "21")
            {
                BillTypeID = "21";
            }
            if (BillTypeID == "23")
            {
                BillTypeID = "23";
            }
            if (BillTypeID == "66")
            {
                BillTypeID = "71";
            }
            if (BillTypeID == "106")
            {
                BillTypeID = "179";
            }
            if (BillTypeID == "112")
            {
                BillTypeID = "180";
            }
            // All filter values are passed as parameters to the stored procedure rather than
            // spliced into SQL text.
            SqlParameter[] Parameter = new SqlParameter[]
				{
				  new SqlParameter("@OperatorId",OperatorId),
                  new SqlParameter("@StartDate",StartDate),
                  new SqlParameter("@EndDate",EndDate),
                  new SqlParameter("@BillCode",BillCode),
                  new SqlParameter("@BillTypeID",BillTypeID),
                  new SqlParameter("@STypeID_",STypeID_),
                  new SqlParameter("@Comment",Comment),
                  new SqlParameter("@AudState",AudState)
				};
            DataTable dt = new DataTable();
            return DBManager.SQLDBManger.getDbHelper(DbName).RunProcedure("Proc_ASA_APP_GetNoAudit", Parameter, dt);
        }
        #endregion

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value">原始值</param>
        /// <returns>可放入单引号内的值</returns>
        private static string SqlText(string value)
        {
            // Doubles each single quote so the value can sit inside quotes: O'Brien becomes
            // O''Brien. Null stays null, which C# concatenation renders as empty text, giving ''.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 将数值文本转换为SQL数值字面量
        /// </summary>
        /// <param name="value">数值文本</param>
        /// <returns>数值字面量</returns>
        private static string SqlNumber(string value)
        {
            // Parses with the invariant culture and re-emits the number, so only a plain numeric
            // literal reaches the SQL: " 2.50 " gives 2.50 and "1e2" gives 100. Input like "1,5"
            // throws FormatException, and null throws on Trim.
            return decimal.Parse(value.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }
    }
}
