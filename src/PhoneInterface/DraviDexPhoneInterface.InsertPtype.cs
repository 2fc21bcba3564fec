/*
 * Answers phone-client requests against the database named by DbName: it checks whether a
 * purchase-inbound or distribution-outbound bill already exists, returns a product's image as
 * base64, creates a product record with its images, and reads an audit flag. Each method gets its
 * own helper through SQLDBManger.getDbHelper(DbName), so every call works on the database the
 * caller names. InsertPtype inserts the product row first, then looks up its ID by code and name,
 * and only then writes images, because both image tables are keyed by that ID. Text put into SQL
 * is quoted by doubling single quotes, either through QuoteSqlString or inline.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using Model;
using System.Text;
using Newtonsoft.Json;
using System.Reflection;
using System.Drawing;
using System.Drawing.Imaging;
using System.Web;
using System.Web.UI;
using Model.JsonClass;
using System.Linq;
using System.Runtime.CompilerServices;
using DBUtility;
using DBUtility.DBManager;


namespace DBUtility.PhoneInterface
{
    /// <summary>
    /// 手机端接口实现
    /// </summary>
    public partial class DraviDexPhoneInterface : BasePhoneInterface
    {
        /// <summary>
        /// 验证采购单及配送单是否存在
        /// </summary>
        /// <param name="DbName">数据库名称</param>
        /// <param name="billtypeid">单据类型</param>
        /// <param name="vchcode">单据编号</param>
        /// <returns></returns>
        public override bool ifztExists(string DbName, string billtypeid, string vchcode)
        {
            StringBuilder strSql = new StringBuilder();
            // Bill types 2287 and 2290 search the purchase-note table; any other value, null
            // included, searches the distribution-note table.
            if (billtypeid == "2287" || billtypeid == "2290")//采购入库单
            {
                strSql.Append(" select count(Vch_Code) from at_tbPruchaseNoteBill  ");
                // The match runs backwards: a row counts when the passed vchcode contains that
                // row's Vch_Code as a substring, so passing "A1,A2" matches stored codes "A1" and
                // "A2".
                strSql.Append(" where " + QuoteSqlString(vchcode) + " like '%' + Vch_Code + '%'");
            }
            else//配送出库单
            {
                strSql.Append(" select count(Vch_Code) from at_tbDistributionNoteBill  ");
                strSql.Append(" where " + QuoteSqlString(vchcode) + " like '%' + Vch_Code + '%'");
            }
            bool result = false;
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(strSql.ToString()).Tables[0];
            if (dt.Rows.Count > 0)
            {
                // A count query yields one row, so the result is true exactly when that count is
                // above zero.
                if (int.Parse(dt.Rows[0][0].ToString()) > 0)
                {

                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// 获取新产品的图片
        /// </summary>
        /// <param name="DbName">数据库名称</param>
        /// <param name="ptypeid">产品ID</param>
        /// <returns></returns>
        public override string images(string DbName, string ptypeid)
        {
            string selectstr = "";
            // Only rows with ImageType=0 and deflag=0 are read; the id is quoted by
            // QuoteSqlString.
            selectstr = @"select Picture from at_tbPTypeImages where ETypeId =" + QuoteSqlString(ptypeid) + " and ImageType=0 and deflag=0";

            DataTable dt = new DataTable();
            String images = "";
            try
            {
                // Any query failure is swallowed, which leaves dt empty, so the method returns the
                // no-image text instead of throwing.
                SQLDBManger.getDbHelper(DbName).sql_table(selectstr, dt);
            }
            catch (Exception ex)
            { }
            if (dt.Rows.Count > 0)
            {
                // When several rows match, only the first is used; the cast requires Picture to
                // hold a byte array, not DBNull.
                byte[] photo = (byte[])(dt.Rows[0]["Picture"]);
                images = Convert.ToBase64String(photo);

                return images;
            }
            else
            {
                // Callers get this fixed text, not null or an empty string, when no image is
                // found.
                return "没有图片";

            }


        }
        /// <summary>
        /// 生成产品档案
        /// </summary>
        /// <param name="DbName">数据库名称</param>
        /// <param name="BelratorValue">产品信息(JSON)</param>
        /// <returns></returns>
        public override string InsertPtype(string DbName, string BelratorValue)
        {
            string ETypeID_ = "";
            Dictionary<string, object> newItem = new Dictionary<string, object>();
            DataTable ty_data = new DataTable();
            //把字段解析完毕
            InsertP aa = (InsertP)JsonConvert.DeserializeObject(BelratorValue, typeof(InsertP));
            // Column-to-value map for the at_tbPType insert: several columns get fixed "0", "" or
            // 0 defaults, and some are filled from fields with other names, such as SBarcode from
            // Unit1, SoldOut from Barcode, and both EModel and EUsedFlag from Type.
            Dictionary<string, object> dictionry_1 = new Dictionary<string, object>();
            dictionry_1["ETypeID_"] = "@ETypeID_";
            dictionry_1["Parid"] = aa.Parid;
            dictionry_1["EccCode"] = aa.UserCode;
            dictionry_1["Name"] = aa.FullName;
            dictionry_1["EUnitID_"] = "0";
            dictionry_1["EProperty"] = "";
            dictionry_1["NamePY_"] = aa.NamePy;
            dictionry_1["FullName"] = aa.FullName;
            dictionry_1["Standard"] = aa.Standard;
            dictionry_1["EModel"] = aa.Type;
            dictionry_1["Area"] = aa.Area;
            dictionry_1["ifPOS"] = "0";
            dictionry_1["ETypeFlag"] = "0";
            dictionry_1["SBarcode"] = aa.Unit1;
            dictionry_1["ESerialBarcode"] = aa.Unit2;
            dictionry_1["snNumberBarcode"] = aa.UnitRate2;
            dictionry_1["UnitRate3"] = aa.UnitRate3;
            dictionry_1["UseWeight"] = "0";
            dictionry_1["URWeight"] = "0";
            dictionry_1["Comment"] = aa.Comment;
            dictionry_1["WeightFlag"] = "0";
            dictionry_1["ePLUNo"] = "0";
            dictionry_1["SoldOut"] = aa.Barcode;
            dictionry_1["ifNumPrice"] = "0";
            dictionry_1["BarCodeFlag"] = "0";
            dictionry_1["RetailPriceFlag"] = "0";
            dictionry_1["CreditNumber"] = "";
            dictionry_1["BuyPrice"] = aa.BuyPrice1;
            dictionry_1["BuyPrice2"] = aa.BuyPrice2;
            dictionry_1["BuyPrice3"] = aa.BuyPrice3;
            dictionry_1["BuyPrice4"] = aa.BuyPrice4;
            dictionry_1["BuyPrice5"] = aa.BuyPrice5;
            dictionry_1["vDPPrice"] = aa.TopBuyPrice;
            dictionry_1["SellPrice"] = aa.SalePrice1;
            dictionry_1["SellPrice2"] = aa.SalePrice2;
            dictionry_1["SellPrice3"] = aa.SalePrice3;
            dictionry_1["SellPrice4"] = aa.SalePrice4;
            dictionry_1["SellPrice5"] = aa.SalePrice5;
            dictionry_1["SellPrice6"] = aa.SalePrice6;
            dictionry_1["SellPrice7"] = aa.SalePrice7;
            dictionry_1["SellPrice8"] = aa.SalePrice8;
            dictionry_1["SellPrice9"] = aa.SalePrice9;
            dictionry_1["SellPrice10"] = aa.SalePrice10;
            dictionry_1["RetailPrice"] = aa.RetailPrice;
            dictionry_1["geprice"] = aa.TopSalePrice;
            dictionry_1["DownSellPrice"] = aa.LowSalePrice;
            dictionry_1["qihunum"] = "";
            dictionry_1["qihuprice"] = "";
            dictionry_1["Regeistday"] = "";
            dictionry_1["YXQReadlays"] = "";
            dictionry_1["UpDateautoDay"] = "";
            dictionry_1["Upsellprice"] = "";
            dictionry_1["SalaryAlgoNum"] = "0";
            dictionry_1["CatespriceChange"] = "";
            dictionry_1["BarterRatio"] = "0";
            dictionry_1["PKgtype"] = "";
            dictionry_1["PKgulf"] = "";
            dictionry_1["PKgnum"] = "0";
            dictionry_1["PKgFlag"] = "0";
            dictionry_1["EUsedFlag"] = aa.Type;
            dictionry_1["EDailyUse"] = 0;
            dictionry_1["Hidden"] = 0;
            dictionry_1["ToOther"] = 0;
            dictionry_1["ToThird"] = 0;
            dictionry_1["isCloudTag"] = 0;
            dictionry_1["IsStop"] = 0;
            // The product row is written here, before the ID lookup below, which can only find it
            // once it exists.
            ty_data = SQLDBManger.getDbHelper(DbName).sql_table_cm("at_tbPType", ty_data, dictionry_1).Copy();
            //根据编号获取产品ID

            string[] sql_1 = new string[5];
            // The new ID is found by EccCode plus Name with quotes doubled; a null UserCode or
            // FullName concatenates as empty, so it matches ''.
            sql_1[0] = "select ETypeID_ from at_tbPType where EccCode='";
            sql_1[1] = aa.UserCode == null ? null : aa.UserCode.Replace("'", "''");
            sql_1[2] = "' and Name ='";
            sql_1[3] = aa.FullName == null ? null : aa.FullName.Replace("'", "''");
            sql_1[4] = "'";
            String strsql_1 = string.Concat(sql_1);
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(strsql_1).Tables[0];
            // Only a single match is accepted; with no match or duplicates ETypeID_ stays empty,
            // and the image writes below still run with that empty ID.
            if (dt.Rows.Count == 1)
            {
                ETypeID_ = dt.Rows[0][0].ToString();

            }

            DataTable dt_images = new DataTable();
            // Each ImageList item becomes a row whose columns are its property names; the loop
            // reads the "base64" and "Odr" columns. An empty list gives a table with no rows, so
            // no image is written.
            dt_images = ToDataTable(aa.ImageList);
            int counts = dt_images.Rows.Count;
            for (int i = 0; i < dt_images.Rows.Count; i++)
            {
                // Items with a blank base64 value are skipped.
                if (!string.IsNullOrEmpty(dt_images.Rows[i]["base64"].ToString().Trim()))
                {
                    byte[] data1 = Convert.FromBase64String(dt_images.Rows[i]["base64"].ToString().Trim());
                    MemoryStream memStream1 = new MemoryStream(data1);
                    // Bad base64 or undecodable image data throws here, outside any try, which
                    // ends the method after the product row has already been inserted.
                    System.Drawing.Bitmap maps1 = (System.Drawing.Bitmap)Image.FromStream(memStream1);
                    string filedir = HttpRuntime.AppDomainAppPath + "临时产品图\\";
                    if (!Directory.Exists(filedir))
                    {
                        DirectoryInfo dir = Directory.CreateDirectory(filedir);
                    }
                    // Characters not allowed in file names become '_', so FullName "A/B" with
                    // UserCode "01" gives "A_B01", and the first image is saved as "A_B011.jpg".
                    string safeName = string.Concat((aa.FullName + aa.UserCode).Select(c => Path.GetInvalidFileNameChars().Contains(c) ? '_' : c));
                    // imagefile is the physical path and fileName1 the virtual path to the same
                    // file: the save below maps the virtual one, and the read uses the physical
                    // one.
                    string imagefile = HttpRuntime.AppDomainAppPath + "临时产品图\\" + safeName + (i + 1) + ".jpg";
                    string fileName1 = "/临时产品图/" + safeName + (i + 1) + ".jpg";
                    {
                        maps1.Save(HttpContext.Current.Server.MapPath(fileName1));
                    }
                    maps1.Dispose();

                    // The saved file is read back so that bt holds the bytes as stored on disk;
                    // these same bytes go to both image tables. Closing the reader also closes
                    // this stream.
                    FileStream File = new FileStream(imagefile, FileMode.Open);
                    byte[] bt = new byte[File.Length];
                    BinaryReader br = new BinaryReader(File);
                    bt = br.ReadBytes(Convert.ToInt32(File.Length));
                    br.Close();
                    string strsql;
                    DataTable ids;
                    try
                    {

                        // Looks for an existing image row for this product at the same Odr to
                        // choose between update and insert.
                        string[] sql_2 = new string[5];
                        sql_2[0] = "select ImageID_ from at_tbPTypeImages where ETypeID_="

                        ;
                        sql_2[1] = ETypeID_;
                        sql_2[2] = " and ImageType=0 and Deflag=0 and Odr =";
                        sql_2[3] = dt_images.Rows[i]["Odr"].ToString();
                        sql_2[4] = "";

                        strsql = String.Concat(sql_2);
                        ids = SQLDBManger.getDbHelper(DbName).Query(strsql).Tables[0];

                        if (ids.Rows.Count > 0)
                        {
                            string[] sql_3 = new string[5];
                            sql_3[0] = "update at_tbPTypeImages set Picture=@Picture where ETypeID_=";
                            sql_3[1] = ETypeID_;
                            sql_3[2] = " and ImageType=0 and Deflag=0 and Odr =";
                            sql_3[3] = dt_images.Rows[i]["Odr"].ToString();
                            sql_3[4] = " ";
                            strsql = String.Concat(sql_3);
                        }
                        else
                        {
                            // ImageID_ takes the loop position plus one, while Odr comes from the
                            // input item; MakeDate_ is the current time in the server culture's
                            // default format.
                            strsql = "insert into at_tbPTypeImages(ETypeID_,ImageID_,Picture,MakeID_,MakeDate_,Deflag,Odr,ImageType) values('{0}',{1},@Picture,0,'{2}',0,{3},0)";
                            strsql = String.Format(strsql, ETypeID_, i + 1, DateTime.Now.ToString(), dt_images.Rows[i]["Odr"].ToString());
                        }
                        // Any failure in this lookup or write is swallowed, so the second image
                        // table is still tried.
                        int positionout = SQLDBManger.getDbHelper(DbName).Writre(strsql, bt);

                    }
                    catch
                    {

                    }
                    try
                    {
                        // Second image table, keyed by EsTypeId and Odr, gets the same bytes with
                        // its own update-or-insert choice.
                        String selectSTypeID_Q = "select ID from as_tbProductImages where EsTypeId ='" + ETypeID_ + "' and Deflag=0 and Odr =" + dt_images.Rows[i]["Odr"].ToString().Trim();
                        DataTable dt_1 = SQLDBManger.getDbHelper(DbName).Query(selectSTypeID_Q).Tables[0];
                        if (dt_1.Rows.Count > 0)
                        {
                            string[] sql_4 = new string[5];
                            sql_4[0] = "update as_tbProductImages set ProductBigPicture = @ProductBigPicture where  EsTypeId ='";
                            sql_4[1] = ETypeID_;
                            sql_4[2] = "' and Deflag=0 and Odr ='";
                            sql_4[3] = dt_images.Rows[i]["Odr"].ToString().Trim().Replace("'", "''");
                            sql_4[4] = "'";

                            selectSTypeID_Q = String.Concat(sql_4);
                        }
                        else
                        {
                            // On insert, ID is a GenerateId value plus ".jpg", MarkId gets the
                            // byte length, and ModifiyTime gets FullName plus a timestamp.
                            string insertSql = "insert into as_tbProductImages(EsTypeId,ID,ProductBigPicture,MarkId,ModifiyTime,Deflag) values('{0}','{1}',@ProductBigPicture,{2},'{3}',0)";
                            object[] sql_5 = new object[4];
                            sql_5[0] = ETypeID_;
                            sql_5[1] = GenerateId() + ".jpg";
                            sql_5[2] = bt.Length;
                            DateTime dateTime = DateTime.Now;
                            // The format puts seconds before minutes and uses 12-hour hours, so at
                            // 14:05:30 the time part reads "023005".
                            sql_5[3] = aa.FullName + dateTime.ToString("yyyyMMddhhssmm").Replace('-', '0').Replace(':', '0').Replace(' ', '0') + ".jpg";
                            selectSTypeID_Q = String.Format(insertSql, sql_5);

                        }
                        int positionout = SQLDBManger.getDbHelper(DbName).Writre(selectSTypeID_Q, bt);

                    }
                    catch
                    {

                    }
                }
            }

            // Returns the looked-up product ID, or an empty string when the lookup did not find
            // exactly one row.
            return ETypeID_;
        }


        /// <summary>
        /// 获取唯一ID
        /// </summary>
        /// <returns></returns>
        public  string GenerateId()
        {
            // Multiplies (byte + 1) over the 16 GUID bytes in a long, which wraps on overflow in
            // the default unchecked context; for example, bytes 1 and 2 alone would give 1 × 2 × 3
            // = 6.
            long id_ = 1;
            byte[] buffer = Guid.NewGuid().ToByteArray();
            for (int i = 0; i < buffer.Length; i++)
            {
                byte text1 = buffer[i];
                id_ = id_ * (text1 + 1);
            }
            // Subtracts the current ticks and formats the result as lowercase hex; a negative
            // result prints as its 16-digit two's-complement form.
            return string.Format("{0:x}", id_ - DateTime.Now.Ticks);

        }

        /// <summary>
        /// Builds one column per public property of the first item, with nullable types unwrapped
        /// to their base type; every later item is read with those same PropertyInfo objects, so
        /// all items must share that type.
        /// </summary>
        public static DataTable ToDataTable(IList list)
        {

            DataTable result = new DataTable();

            // An empty list returns a table with no columns and no rows.
            if (list.Count > 0)
            {

                PropertyInfo[] propertys = list[0].GetType().GetProperties();

                foreach (PropertyInfo pi in propertys)
                {

                    result.Columns.Add(pi.Name, Nullable.GetUnderlyingType(pi.PropertyType) ?? pi.PropertyType);

                }

                for (int i = 0; i < list.Count; i++)
                {

                    ArrayList tempList = new ArrayList();

                    foreach (PropertyInfo pi in propertys)
                    {

                        object obj = pi.GetValue(list[i], null);

                        tempList.Add(obj);

                    }

                    object[] array = tempList.ToArray();

                    // LoadDataRow with true adds each row as already accepted, with values in
                    // property order.
                    result.LoadDataRow(array, true);

                }

            }

            return result;

        }

        public override bool GetIfAudit(string DbName, string ETypeID_)
        {
            string selectstr = "";
            // The left join keeps the user's row for bill type 14003 even when at_tbBillType has
            // no match, so the result shows whether that user row exists, not what IfAudited
            // holds.
            selectstr = @"select b.IfAudited  from at_tbUserBillType a"
              + " left join at_tbBillType b on a.BillTypeID_ = b.BillTypeID_  "
              + " WHERE a.ETypeId=" + QuoteSqlString(ETypeID_) + " and a.BillTypeID_ =14003 ";


            return SQLDBManger.getDbHelper(DbName).Exists(selectstr.ToString());
        }

        private static string QuoteSqlString(string value)
        {
            // Null becomes an empty quoted string, and embedded quotes are doubled, so O'Brien
            // becomes 'O''Brien'.
            return "'" + (value ?? string.Empty).Replace("'", "''") + "'";
        }
    }
}
