/*
 * Adds products and member cards and reads bill-course data for the phone interface, asking
 * SQLDBManger.getDbHelper(DbName) for a database helper at each step. InsertPtype turns a JSON
 * request into a product. It rejects duplicate codes, inserts a Baseptype row and looks up the
 * code that row received. It then uses that code to add barcode, color, size, log, price and image
 * rows, and returns the code. GetFZFZGetBillCourse picks one of two fixed query texts by State and
 * returns the helper's table. InsertVipCard inserts a BaseSType member row and returns its code or
 * a fixed message. SqlText escapes every user value spliced into quoted SQL literals.
 */
using System;
using System.Data;
using DBUtility.DBManager;
using System.IO;
using System.Web;
using Model;
using System.Web.UI;
using System.Drawing;
using System.Data.SQLite;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Drawing.Imaging;
using System.Text;
using Model.JsonClass;
using Newtonsoft.Json;
using System.Security.Cryptography;
using Support;

namespace DBUtility.PhoneInterface
{
    /// <summary>
    /// Has no fields, so each call keeps all of its state in locals and calls share nothing but the
    /// database. It overrides three members of BillCourseReader.
    /// </summary>
    internal class SolnoRenDataService : BillCourseReader
    {
        /// <summary>
        /// Nothing is set up here; each method gets its database helper by name when it runs.
        /// </summary>
        public SolnoRenDataService()
        { 
     
        }

        /// <summary>
        /// 提交商品第一步
        /// </summary>
        /// <param name="DbName">数据库名称</param> 
        /// <param name="BelratorValue">接口参数</param> 
        /// <returns>返回结果</returns>
        public override string InsertPtype(string DbName, string BelratorValue)
        {
            // dicSql is reused for the log, comppType and price inserts, and each of those steps
            // starts it with a new dictionary.
            Dictionary<string, object> dicSql = new Dictionary<string, object>();
            DataTable dt = new DataTable();
            // The request is one JSON object. Its string members are compared with "" further
            // down, so an empty price or image field is sent as an empty string to skip that step.
            InsertP back = JsonConvert.DeserializeObject<InsertP>(BelratorValue);
            Dictionary<string, object> dicH = new Dictionary<string, object>();
            string barcod_w = "";
            string sqlExists;
            DataTable dt11;
            // The empty catch means any exception in either duplicate check skips the checks that
            // remain and lets the insert go ahead. A null UserCode, for example, throws on
            // ToString here.
            try
            {
                if (!String.IsNullOrEmpty(back.UserCode.ToString()))
                {
                    // Counts products whose Barcode belongs to a ProductBarcode row that has this
                    // Usercode and BarcodeReferType 4. Any count above zero ends the call with the
                    // "style number exists" message before anything is written.
                    sqlExists = string.Format("select count(1) from Baseptype where Barcode in (select Barcode from ProductBarcode where Usercode in ('{0}') and BarcodeReferType=4)", SqlText(back.UserCode.ToString()));
                    dt11 = SQLDBManger.getDbHelper(DbName).Query(sqlExists).Tables[0];
                    // The count query always returns one row, so Rows[0][0] is the count even when
                    // nothing matches.
                    if (Int32.Parse(dt11.Rows[0][0].ToString()) > 0)
                    {
                        return "该款号已存在";
                    }
                }
                    // Reached only when the style check passed or was skipped. A product whose
                    // Barcode equals the requested barcode returns the "item number exists"
                    // message.
                    if (!String.IsNullOrEmpty(back.Barcode.ToString()))
                    {
                        sqlExists = string.Format("select count(1) from Baseptype where Barcode in ('{0}')", SqlText(back.Barcode));
                        dt11 = SQLDBManger.getDbHelper(DbName).Query(sqlExists).Tables[0];
                        if (Int32.Parse(dt11.Rows[0][0].ToString()) > 0)
                        {
                            return "货号已存在";
                        }
                    }
            }
            catch { }
                // fc becomes PtypeCls. It is the highest existing type-4 barcode under a prefix
                // chosen by BarPlan, taken as it is, with no increment.
                string fc = "";
                string ptype = "";
                // When BarPlan matches none of the three values, ptype stays "" and the LIKE
                // pattern becomes '%', which matches every type-4 barcode.
                if (back.BarPlan == StringTable.GetString2(13187))
                {
                    ptype = "010101";
                }
                else if (back.BarPlan == StringTable.GetString2(14213))
                    ptype = "010601";
                else if (back.BarPlan == StringTable.GetString2(14402))
                    ptype = "010501";
                // ptype holds only fixed literals, so it goes into the pattern without SqlText.
                // Example: ptype "010601" with rows "010601003" and "010601010" gives fc
                // "010601010", because the descending text sort puts it first.
                DataTable dt1 = SQLDBManger.getDbHelper(DbName).Query(string.Format("select top 1 barcode from ProductBarcode where barcode like '{0}%' and BarcodeReferType=4  order by barcode desc", ptype)).Tables[0];
                if (dt1.Rows.Count > 0)
                {
                    if (!String.IsNullOrEmpty(dt1.Rows[0][0].ToString()))
                    { fc = dt1.Rows[0][0].ToString(); }
                    else
                    {
                        // An empty barcode in the top row falls back to "010101", the same default
                        // used when no row exists.
                        fc = "010101";
                    }
                }
                else
                {
                    fc = "010101";
                }
              // fc1 becomes PtypeCls1 and records whether the request has its own colors and
              // sizes. A blank list is first replaced by the StringTable value used as the "none"
              // marker.
              string  fc1 = "A";
                // Either list being null throws here. This is outside any try, so the exception
                // reaches the caller.
                if (back.ColorIdList.ToString().Trim() == "")
                {
                    back.ColorIdList = StringTable.GetString2(13187);
                }
                if (back.SizeIdList.ToString().Trim() == "")
                {
                    back.SizeIdList = StringTable.GetString2(13187);
                }
                // Cases: both lists are the marker, giving GetString2(14402); color marker with
                // real sizes gives "M"; real colors with size marker gives "S"; both real keeps
                // "A".
                if (back.ColorIdList == StringTable.GetString2(13187))
                {
                    if (back.SizeIdList == StringTable.GetString2(13187))
                    {
                        fc1 = StringTable.GetString2(14402);
                    }
                    else
                    {
                        fc1 = "M";
                    }

                }
                else
                {
                    if (back.SizeIdList == StringTable.GetString2(13187))
                    {
                        fc1 = "S";
                    }
                }
                // Column map for the Baseptype insert. Keys are column names, some taken from
                // StringTable. UserCode goes into Sellingpoint, NamePy fills two columns, and fc
                // and fc1 are stored here.
                dicH["Parid"] = back.Parid;
                dicH["NameDel"] = "";
                dicH[StringTable.GetString2(29313)] = back.FullName;
                dicH["NamePy"] = back.NamePy;
                dicH["Sellingpoint"] = back.UserCode;
                dicH["Standard"] = back.Standard;
                dicH["Type"] = back.Type;
                dicH["Area"] = back.Area;
                dicH["Unit1"] = back.Unit1;
                dicH["Unit2"] = back.Unit2;
                dicH["UnitRate2"] = "0";
                dicH["UnitRate3"] = back.UnitRate3;
                dicH["SalePrice1"] = back.SalePrice1;
                dicH["SalePrice2"] = back.SalePrice2;
                dicH["SalePrice3"] = back.SalePrice3;
                dicH["SalePrice4"] = back.SalePrice4;
                // Only RetailPrice and LowSalePrice turn "" into "0". SalePrice1 to SalePrice4 are
                // stored exactly as received.
                dicH["RetailPrice"] = back.RetailPrice == "" ? "0" : back.RetailPrice;
                dicH["LowSalePrice"] = back.LowSalePrice == "" ? "0" : back.LowSalePrice;
                dicH["StopFlag"] = "0";
                dicH["DelFlag"] = "0";
                dicH["StampFlag"] = "0";
                dicH["Comment"] = back.Comment;
                dicH[StringTable.GetString2(1617829)] = back.NamePy;
                dicH["Barcode"] = back.Barcode;
                dicH["Sizegroupid"] = back.Sizegroupid;
                dicH["ischk"] = "0";
                dicH["Pricemodefy"] = "0";
                dicH["PtypeCls"] = fc;
                dicH["PtypeCls1"] = fc1;
                dicH["Number3"] = "";
                dicH["Number4"] = "";
                dicH["Number5"] = "";
                dicH["Varchar3"] = "";
                dicH["Varchar4"] = "";
                dicH["Upper1"] = "";
                dicH["Upper2"] = "";
                dicH["Upper3"] = "";
                dicH["Varchar1"] = "";
                dicH["Varchar2"] = "";
                dicH["Barpads"] = "";
                dicH[StringTable.GetString2(3831)] = "";
                // DateCreate is 90 days after now, while DateModify is now. Both use the pattern
                // yyyy-MM-dd HH:mm:ss; for example, a call at 2:00 PM writes DateCreate 90 days
                // later at 14:00:00.
                dicH["DateCreate"] = System.DateTime.Now.AddDays(90).ToString("yyyy-MM-dd HH:mm:ss");
                dicH["ColorIdList"] = back.ColorIdList;
                dicH["SizeIdList"] = back.SizeIdList;
                dicH["Hide"] = "0";
                dicH["pricefixed"] = "0";
                dicH[StringTable.GetString2(2107900)] = StringTable.GetString2(2997);
                dicH[StringTable.GetString2(2107909)] = StringTable.GetString2(2997);
                dicH["DateModify"] = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                dicH["BTypeID"] = back.BTypeID;
                dicH["listtypeid"] = "0";
                dicH["Field1"] = "";
                dicH["Field2"] = "";
                dicH["Field3"] = "";
                dicH["Field4"] = "";
                dicH["Field5"] = "";
                dicH["Field6"] = "";
                dicH["Field7"] = "";
                dicH["Field8"] = "0";
                dicH["Field9"] = "0";
                dicH["Field10"] = "0";
                dicH["FieldA"] = "0";
                dicH["FieldB"] = "0";
                dicH["FieldC"] = "0";
                dicH["FieldD"] = "0";
                dicH["FieldE"] = "0";
                dicH["FieldF"] = "0";
                dicH["Fieldc1"] = "0";
                dicH["Fieldc2"] = "0";
                dicH["Fieldc3"] = "0";
                dicH["Fieldc4"] = "0";
                dicH["Fieldc5"] = "0";
                dicH["Fieldc6"] = "0";
                dicH["Fieldc7"] = "0";
                dicH["Fieldc8"] = "0";
                dicH["Fieldc9"] = "";
                dicH["Fieldca"] = "";
                dicH[StringTable.GetString2(2162498)] = StringTable.GetString2(2997);
                dicH[StringTable.GetString2(2162525)] = StringTable.GetString2(2997);
                dicH[StringTable.GetString2(2162558)] = StringTable.GetString2(2997);
                dicH[StringTable.GetString2(2162587)] = StringTable.GetString2(2997);
                dicH[StringTable.GetString2(2162604)] = StringTable.GetString2(889);
                dicH[StringTable.GetString2(2162627)] = StringTable.GetString2(2997);
                dicH[StringTable.GetString2(2162925)] = "";
                dicH[StringTable.GetString2(2162938)] = StringTable.GetString2(2997);
                dicH[StringTable.GetString2(2162957)] = StringTable.GetString2(2320741);
                dicH[StringTable.GetString2(2162992)] = "";
                dicH[StringTable.GetString2(1764252)] = "";
                dicH[StringTable.GetString2(2163013)] = "";
                dicH[StringTable.GetString2(2163028)] = "";
                dicH[StringTable.GetString2(2163041)] = "";
                dicH[StringTable.GetString2(2163056)] = "";
                dicH[StringTable.GetString2(2163079)] = "";
                dicH[StringTable.GetString2(1559133)] = "";
                dicH[StringTable.GetString2(2163098)] = StringTable.GetString2(2997);
                dicH[StringTable.GetString2(2163111)] = StringTable.GetString2(2997);
                dicH[StringTable.GetString2(4185)] = StringTable.GetString2(2997);
                // The helper's sql_table_solnoren93 receives the table name, an empty table and
                // the column map. Whatever table it returns is copied into dt.
                dt = SQLDBManger.getDbHelper(DbName).sql_table_solnoren93("Baseptype", dt, dicH).Copy();
                barcod_w = "";
                // The lookup text is spliced from StringTable fragments, with UserCode and
                // FullName escaped by SqlText. The last part closes the quote around FullName.
                string[] barParts = new string[5];
                barParts[0] = StringTable.GetString2(1292084);
                barParts[1] = SqlText(back.UserCode);
                barParts[2] = StringTable.GetString2(1292167);
                barParts[3] = SqlText(back.FullName);
                barParts[4] = "'";
                string SqlBar = string.Concat(barParts);
                DataTable dtAutoBar = SQLDBManger.getDbHelper(DbName).Query(SqlBar).Tables[0];
                // Only exactly one match runs the follow-up inserts. With several matches, the
                // else branch returns the first code and adds no rows. With zero matches, Rows[0]
                // throws there.
                if (dtAutoBar.Rows.Count == 1)
                {
                    // The returned code is put into this count query twice; the fragments come
                    // from StringTable.
                    string[] existsParts = new string[5];
                    existsParts[0] = StringTable.GetString2(2107216);
                    existsParts[1] = dtAutoBar.Rows[0][0].ToString();
                    existsParts[2] = StringTable.GetString2(2108294);
                    existsParts[3] = dtAutoBar.Rows[0][0].ToString();
                    existsParts[4] = StringTable.GetString2(4510);
                    string sqlExists_w = string.Concat(existsParts);
                    DataTable dt11_w = SQLDBManger.getDbHelper(DbName).Query(sqlExists_w).Tables[0];
                    // A positive count returns the "item number exists" message after the
                    // Baseptype insert above. This method does not remove that row.
                    if (Int32.Parse(dt11_w.Rows[0][0].ToString()) > 0)
                    {

                        return "货号已存在";
                    }
                    else
                    {
                        //明细表生成
                        try
                        {
                            // A new map is built for the ProductBarcode row. It holds fc, the code
                            // found above, the requested barcode and both list strings, with the
                            // remaining listed columns set from StringTable values.
                            dicH = new Dictionary<string, object>();
                            dicH["PtypeCls"] = fc;
                            dicH[StringTable.GetString2(2108354)] = dtAutoBar.Rows[0][0].ToString();
                            dicH["PtypeCls1"] = StringTable.GetString2(2997);
                            dicH["Barcode"] = back.Barcode;
                            dicH["ColorIdList"] = back.ColorIdList.ToString() == "" ? "" : back.ColorIdList.ToString();
                            dicH["SizeIdList"] = back.SizeIdList == "" ? "" : back.SizeIdList.ToString();
                            dicH["FieldA"] = StringTable.GetString2(2997);
                            dicH["FieldB"] = StringTable.GetString2(2997);
                            dicH["FieldC"] = StringTable.GetString2(2997);
                            dicH["FieldD"] = StringTable.GetString2(2997);
                            dicH["FieldE"] = StringTable.GetString2(2997);
                            dicH["FieldF"] = StringTable.GetString2(2997);
                            dicH["Fieldc1"] = StringTable.GetString2(2997);
                            dicH["Fieldc2"] = StringTable.GetString2(2997);
                            dicH["Fieldc3"] = StringTable.GetString2(2997);
                            dicH["Fieldc4"] = StringTable.GetString2(2997);
                            dicH["Fieldc5"] = StringTable.GetString2(2997);
                            dicH["Fieldc6"] = StringTable.GetString2(2997);
                            dicH["Fieldc7"] = StringTable.GetString2(2997);
                            dicH["Fieldc8"] = StringTable.GetString2(2997);
                            dicH["Fieldc9"] = StringTable.GetString2(2997);
                            dicH["Fieldca"] = StringTable.GetString2(2997);
                            dicH[StringTable.GetString2(1617606)] = "";
                            dicH[StringTable.GetString2(7214)] = "";
                            dicH[StringTable.GetString2(2163134)] = StringTable.GetString2(2997);
                            // The boolean result is not checked, and the surrounding catch hides
                            // any failure, so the color and size steps run either way.
                            bool sum = SQLDBManger.getDbHelper(DbName).sql_table_runfz("ProductBarcode", dicH);
                        }
                        catch { }
                    }

                //生成颜色
                try
                {
                    // Each color entry becomes one statement that holds the product code and the
                    // escaped entry. Entries are not trimmed: "R, B" sends "R" and " B", and
                    // "R,,B" also sends an empty entry.
                    if (back.ColorIdList.Trim().Length > 0)
                    {
                        if (back.ColorIdList.Contains(","))
                        {
                            string[] sArray = back.ColorIdList.Split(',');
                            for (int k = 0; k < sArray.Length; k++)
                            {
                                // The helper is requested again for every entry, and each
                                // statement runs on its own through ExecuteSql.
                                DbHelperSQL w2 = SQLDBManger.getDbHelper(DbName);
                                string[] w2s = new string[5];
                                w2s[0] = StringTable.GetString2(2108402);
                                w2s[1] = dtAutoBar.Rows[0][0].ToString();
                                w2s[2] = StringTable.GetString2(13943);
                                w2s[3] = SqlText(sArray[k].ToString());
                                w2s[4] = StringTable.GetString2(2108552);
                                string sqlex2 = string.Concat(w2s);
                                var sum12 = w2.ExecuteSql(sqlex2);
                             }
                        }
                        else
                        {
                            DbHelperSQL w2 = SQLDBManger.getDbHelper(DbName);
                            string[] w2s = new string[5];
                            w2s[0] = StringTable.GetString2(2108402);
                            w2s[1] = dtAutoBar.Rows[0][0].ToString();
                            w2s[2] = StringTable.GetString2(13943);
                            w2s[3] = SqlText(back.ColorIdList);
                            w2s[4] = StringTable.GetString2(2108552);
                            string sqlex2 = string.Concat(w2s);
                            var sum12 = w2.ExecuteSql(sqlex2);
                        }
                    }
                }
                catch { }
                //生成尺码
                try
                {
                    // Same splitting as colors, but with a different leading fragment and the same
                    // closing fragment, so sizes go to their own statement.
                    if (back.SizeIdList.Trim().Length > 0)
                    {
                        if (back.SizeIdList.Contains(","))
                        {
                            string[] sArray1 = back.SizeIdList.Split(',');
                            for (int k1 = 0; k1 < sArray1.Length; k1++)
                            {
                                DbHelperSQL w2 = SQLDBManger.getDbHelper(DbName);
                                string[] w2s = new string[5];
                                w2s[0] = StringTable.GetString2(2108571);
                                w2s[1] = dtAutoBar.Rows[0][0].ToString();
                                w2s[2] = StringTable.GetString2(13943);
                                w2s[3] = SqlText(sArray1[k1].ToString());
                                w2s[4] = StringTable.GetString2(2108552);
                                string sqlex3 = string.Concat(w2s);
                                var sum121 = w2.ExecuteSql(sqlex3);
                            }
                        }
                        else
                        {
                            DbHelperSQL w2 = SQLDBManger.getDbHelper(DbName);
                            string[] w2s = new string[5];
                            w2s[0] = StringTable.GetString2(2108571);
                            w2s[1] = dtAutoBar.Rows[0][0].ToString();
                            w2s[2] = StringTable.GetString2(13943);
                            w2s[3] = SqlText(back.SizeIdList);
                            w2s[4] = StringTable.GetString2(2108552);
                            string sqlex3 = string.Concat(w2s);
                            var sum121 = w2.ExecuteSql(sqlex3);
                        }
                    }
                }
                catch { }
            // Looks up a barcode with a fixed StringTable query. This query is outside any try, so
            // its failure ends the call with an exception.
            string sqlHis = StringTable.GetString2(2163165);
            DataTable dtHis = SQLDBManger.getDbHelper(DbName).Query(sqlHis).Tables[0];
                if (dtHis.Rows.Count > 0)
                { 
                  //保存操作日志
                    try
                    {
                        // The log row in BaseModifyPriceMap takes AboutCode "FZCL" and the BarCode
                        // column of the first row found. Errors while writing it are ignored.
                        dicSql = new Dictionary<string, object>();
                        dicSql["AboutCode"] = "FZCL";
                        dicSql["BarCode"] = dtHis.Rows[0]["BarCode"].ToString();
                        SQLDBManger.getDbHelper(DbName).sql_table_runfzzbar("BaseModifyPriceMap", dicSql);
                    }
                    catch { }
                }
                    // The comppType row holds only the product code. It is not wrapped in try, so
                    // a thrown error stops the price and image steps.
                    dicSql = new Dictionary<string, object>();
                    dicSql["BarCode"] = dtAutoBar.Rows[0][0].ToString();
                    bool sum3 = SQLDBManger.getDbHelper(DbName).sql_table_runfz("comppType", dicSql);  

                    // Each price that is not "" adds one comppTypePrice row. Retail is type 0,
                    // SalePrice1 to SalePrice6 are 1 to 6, and BuyPrice1 is "normalinprice".
                    // Example: RetailPrice "99", SalePrice1 "", SalePrice2 "80" gives (0, code,
                    // 99) and (2, code, 80). A null price is not equal to "", so it still adds a
                    // row.
                    if (back.RetailPrice != "")
                    {
                        dicSql = new Dictionary<string, object>();
                        dicSql["PriceType"] = "0";
                        dicSql["barcodeGroupID"] = dtAutoBar.Rows[0][0].ToString();
                        dicSql["Price"] = back.RetailPrice;
                        bool sum4 = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("comppTypePrice", dicSql);
                    }

                    if (back.SalePrice1 != "")
                    {
                        dicSql = new Dictionary<string, object>();
                        dicSql["PriceType"] = "1";
                        dicSql["barcodeGroupID"] = dtAutoBar.Rows[0][0].ToString();
                        dicSql["Price"] = back.SalePrice1;
                        bool sum5 = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("comppTypePrice", dicSql);
                    }

                    if (back.SalePrice2 != "")
                    {
                     dicSql = new Dictionary<string, object>();
                        dicSql["PriceType"] = "2";
                        dicSql["barcodeGroupID"] = dtAutoBar.Rows[0][0].ToString();
                        dicSql["Price"] = back.SalePrice2;
                        bool sum6= SQLDBManger.getDbHelper(DbName).sql_table_runfzz("comppTypePrice", dicSql);
                    }

                    if (back.SalePrice3 != "")
                    {
                        dicSql = new Dictionary<string, object>();
                        dicSql["PriceType"] = "3";
                        dicSql["barcodeGroupID"] = dtAutoBar.Rows[0][0].ToString();
                        dicSql["Price"] = back.SalePrice3;
                        bool sum7= SQLDBManger.getDbHelper(DbName).sql_table_runfzz("comppTypePrice", dicSql);
                    }
                    if (back.SalePrice4 != "")
                    {
                        dicSql = new Dictionary<string, object>();
                        dicSql["PriceType"] = "4";
                        dicSql["barcodeGroupID"] = dtAutoBar.Rows[0][0].ToString();
                        dicSql["Price"] = back.SalePrice4;
                        bool sum8= SQLDBManger.getDbHelper(DbName).sql_table_runfzz("comppTypePrice", dicSql);
                    }
                    if (back.SalePrice5 != "")
                    {
                        dicSql = new Dictionary<string, object>();
                        dicSql["PriceType"] = "5";
                        dicSql["barcodeGroupID"] = dtAutoBar.Rows[0][0].ToString();
                        dicSql["Price"] = back.SalePrice5;
                        bool sum9 = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("comppTypePrice", dicSql);
                    }
                    if (back.SalePrice6 != "")
                    {
                        dicSql = new Dictionary<string, object>();
                        dicSql["PriceType"] = "6";
                        dicSql["barcodeGroupID"] = dtAutoBar.Rows[0][0].ToString();
                        dicSql["Price"] = back.SalePrice6;
                       bool sum10 = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("comppTypePrice", dicSql);
                    }
                    if (back.BuyPrice1 != "")
                    {
                        dicSql = new Dictionary<string, object>();
                        dicSql["PriceType"] = "normalinprice";
                        dicSql["barcodeGroupID"] = dtAutoBar.Rows[0][0].ToString();
                        dicSql["Price"] = back.BuyPrice1;
                        bool sum12 = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("comppTypePrice", dicSql);
                    }

                    // Two separate image writes follow, each in its own try, so a failure in the
                    // first does not stop the second.
                    if (back.Img != "")
                    {
                        try
                        {

                            // A value that is not valid Base64, or bytes that are not an image,
                            // throw here and skip the whole first write.
                            byte[] imageByte = Convert.FromBase64String(back.Img);
                            MemoryStream ms = new MemoryStream(imageByte);
                            //构造用于缩略图的Image对象
                            Bitmap thumb = (Bitmap)System.Drawing.Image.FromStream(ms);
                            // CreateDirectory also creates any missing parent folders under the
                            // application root.
                            string abc = System.Web.HttpRuntime.AppDomainAppPath + StringTable.GetString2(1288312);
                            if (!Directory.Exists(abc))
                            {
                                DirectoryInfo D = Directory.CreateDirectory(abc);
                            }
                            // Path.GetFileName keeps only the text after the last path separator.
                            // For example, FullName "A/B" with UserCode "01" gives "B01.jpg".
                            string strDir = string.Concat(System.Web.HttpRuntime.AppDomainAppPath, StringTable.GetString2(1288341), Path.GetFileName(back.FullName + back.UserCode), ".jpg");
                            string VirPath = string.Concat(StringTable.GetString2(1288402), Path.GetFileName(back.FullName + back.UserCode), ".jpg");
                            //原图缩略图存储
                            thumb.Save(HttpContext.Current.Server.MapPath(VirPath));
                            thumb.Dispose();
                            // The read-back uses strDir, which is built from a different prefix
                            // than VirPath. It only finds the file just saved when both point to
                            // the same place; otherwise FileMode.Open throws and the database
                            // write is skipped.
                            FileStream fsa = new FileStream(strDir, FileMode.Open);

                            byte[] docBytes = new byte[fsa.Length];

                            BinaryReader binReadera = new BinaryReader(fsa);

                            docBytes = binReadera.ReadBytes(Convert.ToInt32(fsa.Length));
                            // Closing the BinaryReader also closes the FileStream it wraps, which
                            // releases the file.
                            binReadera.Close();
                            try
                            {
                                // If a row already exists for this code with the value 1, an
                                // update text is used. Otherwise an insert text is formatted with
                                // the code, 1 and the current time in culture format. Both are
                                // sent with the file bytes through Writre.
                                string sql1234 = string.Concat(StringTable.GetString2(1288433), dtAutoBar.Rows[0][0].ToString(), StringTable.GetString2(1288534), 1, StringTable.GetString2(4510));
                                DataTable dt1234 = SQLDBManger.getDbHelper(DbName).Query(sql1234).Tables[0];
                                if (dt1234.Rows.Count > 0)
                                { sql1234 = string.Concat(StringTable.GetString2(1288569), dtAutoBar.Rows[0][0].ToString(), StringTable.GetString2(1288696), 1, StringTable.GetString2(4510)); }
                                else
                                {
                                    sql1234 = string.Format(StringTable.GetString2(1288731), dtAutoBar.Rows[0][0].ToString(), 1, DateTime.Now.ToString());
                                }
                                int sum1234 = SQLDBManger.getDbHelper(DbName).Writre(sql1234, docBytes);
                            }
                            catch { }
                        }
                        catch (Exception) { }
                        //生成第二个图片
                        try
                        {
                            // The second write stores the decoded bytes as they are, without the
                            // Bitmap round trip, as the @ImgUrl parameter. It first runs a
                            // statement built around the code, then a second built with the code
                            // twice that uses that parameter.
                            byte[] imageByte1 = Convert.FromBase64String(back.Img);
                            SqlParameter[] parametersIM = new SqlParameter[] 
                     {
                              new SqlParameter("@ImgUrl",imageByte1)
                         };
                            sqlExists = string.Concat(StringTable.GetString2(2108874), dtAutoBar.Rows[0][0].ToString(), StringTable.GetString2(97386));
                            int sumIM1 = SQLDBManger.getDbHelper(DbName).ExecuteSql(sqlExists);
                            string[] imgParts = new string[5];
                            imgParts[0] = StringTable.GetString2(2108961);
                            imgParts[1] = dtAutoBar.Rows[0][0].ToString();
                            imgParts[2] = StringTable.GetString2(2109034);
                            imgParts[3] = dtAutoBar.Rows[0][0].ToString();
                            imgParts[4] = StringTable.GetString2(75);
                            sqlExists = string.Concat(imgParts);
                            sumIM1 = SQLDBManger.getDbHelper(DbName).ExecuteSql(sqlExists, parametersIM);
                        }
                        catch { }
                    }
                // On success the product code is returned, and it is also what the caller receives
                // for later use.
                barcod_w = dtAutoBar.Rows[0][0].ToString();
                    return barcod_w;
                }
                else
                {
                    barcod_w = dtAutoBar.Rows[0][0].ToString();
                    return barcod_w;
                }
        }


        /// <summary>
        /// Builds the report query from fixed StringTable fragments. Only State, BeginDate and
        /// EndDate change the text that is sent.
        /// </summary>
        public override DataTable GetFZFZGetBillCourse(string DbName, string BeginDate, string EndDate, string State, string EtypeID_, string BillCode, string KtypeID_, string KtypeID2_, string PtypeID_, string SaveBeginDate, string SaveEnddate, string LoginID, string StypeID_)
        {

            DataTable dt = new DataTable();
            StringBuilder sb = new StringBuilder();
            string ParameterStr = "";
            if (BeginDate.Trim().Length != 0)
            {
                ParameterStr = string.Concat(ParameterStr, " And  FBaseBillFZInitSaleStock.fdate >= '", BeginDate, "'");
            }
            if (EndDate.Trim().Length != 0)
            {
                ParameterStr = string.Concat(ParameterStr, " And  FBaseBillFZInitSaleStock.fdate <= '", EndDate, "'");
            }
            if (SaveBeginDate.Trim().Length != 0)
            {
                ParameterStr = ParameterStr + StringTable.GetString2(2135121);
            }
            if (SaveEnddate.Trim().Length != 0)
            {
                ParameterStr = ParameterStr + StringTable.GetString2(2135178);
            }
            if (EtypeID_.Trim().Length != 0)
            {
                ParameterStr = string.Concat(ParameterStr, " And FBaseBillFZInitSaleStock.Etypeid = '", EtypeID_, "'");
            }
            if (BillCode.Trim().Length != 0)
            {
                ParameterStr = string.Concat(ParameterStr, " And FBaseBillFZInitSaleStock.BillCode = '", BillCode, "'");
            }
            if (KtypeID_.Trim().Length != 0)
            {
                ParameterStr = string.Concat(ParameterStr, " And FBaseBillFZInitSaleStock.Ktypeid = '", KtypeID_, "'");
            }
            if (KtypeID2_.Trim().Length != 0)
            {
                ParameterStr = string.Concat(ParameterStr, " And FBaseBillFZInitSaleStock.Ktypeid = '", KtypeID2_, "'");
            }
            if (KtypeID2_.Trim().Length != 0)
            {
                ParameterStr = string.Concat(ParameterStr, " And FBaseBillFZInitSaleStock.Ktypeid2 = '", KtypeID2_, "'");
            }
            // State "0" and "1" each add their own fixed fragments, with the two dates escaped by
            // SqlText and placed in a date condition. Any other State leaves the builder empty.
            if (State == "0")
            {
                sb.Append(StringTable.GetString2(2352047));
                sb.Append(StringTable.GetString2(2352335));
                sb.Append(StringTable.GetString2(2352679));
                sb.Append(StringTable.GetString2(2353035));
                sb.Append(StringTable.GetString2(2353309));
                sb.Append(StringTable.GetString2(2353593));
                sb.Append(StringTable.GetString2(2353873));
                sb.Append(StringTable.GetString2(2354159));
                sb.Append(StringTable.GetString2(2354371));
                sb.Append(StringTable.GetString2(2354589));
                sb.Append(StringTable.GetString2(2354871));
                sb.Append(StringTable.GetString2(2355143));
                sb.Append(StringTable.GetString2(2355435));
                sb.Append(StringTable.GetString2(2355697));
                sb.Append(StringTable.GetString2(2355975));
                sb.Append(StringTable.GetString2(2356235));
                sb.Append(string.Concat(StringTable.GetString2(2356479), SqlText(BeginDate), StringTable.GetString2(2356586), SqlText(EndDate), StringTable.GetString2(97386)));
                sb.Append(StringTable.GetString2(2356631));
                sb.Append(StringTable.GetString2(2356907));
            }
            else if (State == "1")
            {
                sb.Append(StringTable.GetString2(2347032));
                sb.Append(StringTable.GetString2(2347318));
                sb.Append(StringTable.GetString2(2347662));
                sb.Append(StringTable.GetString2(2348016));
                sb.Append(StringTable.GetString2(2348288));
                sb.Append(StringTable.GetString2(2348570));
                sb.Append(StringTable.GetString2(2348848));
                sb.Append(StringTable.GetString2(2349132));
                sb.Append(StringTable.GetString2(2349344));
                sb.Append(StringTable.GetString2(2349562));
                sb.Append(StringTable.GetString2(2349844));
                sb.Append(StringTable.GetString2(2350118));
                sb.Append(StringTable.GetString2(2350412));
                sb.Append(StringTable.GetString2(2350686));
                sb.Append(StringTable.GetString2(2350974));
                sb.Append(StringTable.GetString2(2351134));
                sb.Append(string.Concat(StringTable.GetString2(2356980), SqlText(BeginDate), StringTable.GetString2(2357114), SqlText(EndDate), StringTable.GetString2(2357149)));
                sb.Append(StringTable.GetString2(2351566));
                sb.Append(StringTable.GetString2(2351718));
            }

            // The assembled text and an empty table go to the helper's sql_table, and its result
            // is returned as it is.
            return SQLDBManger.getDbHelper(DbName).sql_table(sb.ToString(), dt);
        }

        /// <summary>
        /// Returns the new member's code, or the fixed "newly added card number" message when no
        /// code is found or anything throws.
        /// </summary>
        public override string InsertVipCard(string DbName, InsertVip back)
        {
            Dictionary<string, object> dicH = new Dictionary<string, object>();
            DataTable dt = new DataTable();
            try
            {

                // Maps request fields to BaseSType columns: Person to FullNameEns, Mobile to
                // phone, Email to Fax, SexType to titleid, Company to FullName, CardNO to Number9
                // and CardTypeID to Number10. The other listed columns get "" or fixed values.
                dicH["Usercode"] = "";
                dicH["FullNameEns"] = back.Person;
                dicH["phone"] = back.Mobile;
                dicH["Birthday"] = back.Birthday;
                dicH["cardnumber"] = back.IDCard;
                // datecreate and validdate both get the current time, cut to minutes.
                dicH["datecreate"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm");
                dicH["Fax"] = back.Email;
                dicH["titleid"] = back.SexType;
                dicH["Address"] = back.Address;
                dicH["FullName"] = back.Company;
                dicH["Comment"] = back.Comment;
                dicH["Field1"] = "";
                dicH["FlashField1"] = "";
                dicH["FlashField2"] = "";
                dicH["FlashField3"] = "";
                // The password is stored as SolnoRenPhoneInterface.SysPassWord returns it for the
                // value 1, not as sent.
                dicH["Pwd"] = SolnoRenPhoneInterface.SysPassWord(back.PWD, 1);
                dicH["Field3"] = "";
                dicH["Field4"] = "";
                dicH["Number1"] = "";
                dicH["Number2"] = "";
                dicH["Number3"] = "";
                dicH["STypeID"] = back.STypeID;
                dicH["Number9"] = back.CardNO;
                dicH["Number10"] = back.CardTypeID;
                dicH["validdate"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm");
                dicH["tflag"] = "0";
                dicH["Comflag"] = "";
                // NamePyStr is the result of GetChineseSpell.Convert on the member's name.
                dicH["NamePyStr"] = GetChineseSpell.Convert(back.Person);
                dicH["Number"] = "";
                dicH["Field2"] = "";
                dicH["ParIdStr"] = "G";
                dicH["BTypeID"] = "";
                dicH["PayType"] = "";
                dicH["PayID"] = "";
                dicH["Code1"] = "";
                dicH["Code2"] = "";
                dicH["code3"] = "";
                dicH["LicenseType"] = "";
                dicH["LicenseTyp"] = "";
                dicH["FullName1"] = "";
                dicH["Upper1"] = "";
                dicH["Upper2"] = "";
                dicH["Upper3"] = "";
                dicH["Upper4"] = "";
                dicH["Number11"] = "";
                dicH["ParID"] = "";
                dicH["stype_member"] = "";
                dicH["StypeCls"] = "";
                dicH["Number13"] = "";
                dicH["Number14"] = "";
                dicH["stype_ex"] = "";
                dicH[StringTable.GetString2(2357455)] = StringTable.GetString2(2997);
                dicH[StringTable.GetString2(2357472)] = "";
                dicH[StringTable.GetString2(2357479)] = "";
                dicH[StringTable.GetString2(2357494)] = "";
                dicH[StringTable.GetString2(2357513)] = "";
                dicH[StringTable.GetString2(179046)] = "";
                dicH[StringTable.GetString2(2357530)] = "";
                dicH[StringTable.GetString2(2357541)] = StringTable.GetString2(2997);
                string BTypeCode = "";
                try
                {
                    // An insert error is ignored here and leaves dt empty, which sends control to
                    // the lookup below instead of ending the call.
                    dt = SQLDBManger.getDbHelper(DbName).sql_table_erp("BaseSType", dt, dicH).Copy();
                }
                catch
                {
                }
                // When the insert returns rows, the first cell, trimmed, is taken as the code.
                if (dt.Rows.Count > 0)
                {
                     BTypeCode = dt.Rows[0][0].ToString().Trim();
                }
                else
                {
                    // Fallback: finds the UserCode of a BaseStype row with this card number in
                    // Number9 and this person's name in FullName, both escaped with SqlText.
                    string sqlExists = string.Format("select UserCode from BaseStype where Number9 = '{0}' and FullName = '{1}'", SqlText(back.CardNO), SqlText(back.Person));
                    DataTable dtAutoBar = SQLDBManger.getDbHelper(DbName).Query(sqlExists).Tables[0];
                    if (dtAutoBar.Rows.Count > 0)
                    {
                        BTypeCode = dtAutoBar.Rows[0][0].ToString();
                    }
                    else
                    {
                        BTypeCode = "";
                    }
                }
                // A blank code, whether from the insert or the lookup, gives the same message as a
                // thrown error, so callers see one string for both.
                if (BTypeCode.Trim() == "")
                {
                    return "新添加的会员卡号";
                }
                else
                {
                    dt.Dispose();
                    return BTypeCode;
                }

            }
            catch
            {
                return "新添加的会员卡号";
            }
        }

        /// <summary>
        /// Doubles each single quote so a value can sit inside a '...' SQL literal; null stays
        /// null. Example: O'Neil becomes O''Neil, which SQL reads back as O'Neil.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
