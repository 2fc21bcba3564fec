/*
 * Registers products and members for a phone client and serves it lookup lists and report tables,
 * all by running SQL against the database chosen by DbName. Each method builds its statement by
 * joining fixed fragments fetched by key from StringTable.GetString2 with caller values, some
 * passed through QuoteSafe and some embedded as given. The statement then runs through the helper
 * returned by SQLDBManger.getDbHelper(DbName). Product and member saves are multi-step: insert a
 * main row, find its ID again, then write dependent rows that hang off that ID. Several report
 * methods first call getUserPower by ref so the permission values it sets decide which fragments
 * join the query.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using DBUtility.DBManager;
using Support;

namespace DBUtility.PhoneInterface
{
    /// <summary>
    /// Implements the ReportPhoneInterface overrides and declares no fields of its own. The names
    /// PNum, BNum, KNum, ANum, SNum and ENum passed by ref to getUserPower therefore resolve to
    /// inherited members, except where a method declares a parameter of the same name.
    /// </summary>
    internal class PhoneProductService : ReportPhoneInterface
    {
        public PhoneProductService()
        {
        }

        /// <summary>
        /// 保存商品
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="BelratorValue"></param>
        /// <returns></returns>
        public override string InsertPtype(string DbName, string BelratorValue)
        {
            Dictionary<string, object> list_parameter = new Dictionary<string, object>();
            // Receives a copy of the table returned by the main product insert below.
            DataTable dt = new DataTable();
            // Parses the posted JSON into InsertP. The fields read below (UserCode, Barcode,
            // BarPlan, the color and size lists, prices, Img) are compared with "" or have
            // ToString or Trim called on them. Several of those calls sit outside any try, so
            // those fields are expected to be non-null strings.
            Model.JsonClass.InsertP model = (Model.JsonClass.InsertP)Newtonsoft.Json.JsonConvert.DeserializeObject(BelratorValue, typeof(Model.JsonClass.InsertP));

            //判断条码不能重复
            try
            {
                // Duplicate pre-checks. Both share one empty catch, so if a query or the count
                // parse throws (for example, UserCode is null), the remaining check is skipped and
                // the save goes ahead unchecked.
                if (model.UserCode.ToString() != "")
                {
                    // The quoted user code sits between two fixed fragments. The query is expected
                    // to return a single count in the first cell of its first row.
                    string strsql_pd = StringTable.GetString2(2107094) + QuoteSafe(model.UserCode.ToString()) + StringTable.GetString2(4510);
                    DataTable dt_pd1 = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(strsql_pd).Tables[0];//查询表

                    // Any count above zero stops the save before anything is written and returns
                    // the message string stored under key 2164882 instead of a product ID.
                    if (int.Parse(dt_pd1.Rows[0][0].ToString()) > 0)
                    {
                        return StringTable.GetString2(2164882);
                    }
                }
                // The same pre-check for the barcode. Its rejection message (key 2107311) is also
                // what the post-insert barcode check returns, so a caller sees one message for
                // both cases.
                if (model.Barcode.ToString() != "")
                {
                    // The barcode is quoted and placed between key 2107216 and key 151433. The
                    // post-insert check reuses key 2107216 as its prefix.
                    string strsql_pd = StringTable.GetString2(2107216) + QuoteSafe(model.Barcode) + StringTable.GetString2(151433);
                    DataTable dt_pd1 = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(strsql_pd).Tables[0];//查询表

                    if (int.Parse(dt_pd1.Rows[0][0].ToString()) > 0)
                    {
                        return StringTable.GetString2(2107311);
                    }
                }
            }
            catch { }

            // UnitRate2 is later sent as DES7 in the main insert and again in the barcode row. It
            // comes from the unit lookup below, with the key-13187 string as its fallback.
            string UnitRate2 = "";
            string Unit2 = "";
            // BarPlan picks which fragment goes into the unit-rate query. A BarPlan matching none
            // of the three leaves Unit2 as "", and the query still runs with nothing spliced
            // between its two fixed fragments.
            if (model.BarPlan == StringTable.GetString2(13187))
            {
                Unit2 = StringTable.GetString2(2107338);
            }
            else if (model.BarPlan == StringTable.GetString2(14213))
            {
                Unit2 = StringTable.GetString2(2107343);
            }
            else if (model.BarPlan == StringTable.GetString2(14402))
            {
                Unit2 = StringTable.GetString2(2107360);
            }
            //按条码方案
            DataTable dt_ConvertUnits = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(StringTable.GetString2(2107377)
                + Unit2 + StringTable.GetString2(75)).Tables[0];
            // No rows and an empty first cell both fall back to the key-13187 string, so UnitRate2
            // is never passed on empty.
            if (dt_ConvertUnits.Rows.Count > 0)
            {
                if (dt_ConvertUnits.Rows[0][0].ToString() != "")
                {
                    UnitRate2 = dt_ConvertUnits.Rows[0][0].ToString();
                }
                else
                {
                    UnitRate2 = StringTable.GetString2(13187);
                }
            }
            else
            {
                UnitRate2 = StringTable.GetString2(13187);
            }

            // strInsert encodes which of the color and size lists are in use. It starts as the
            // key-2997 string, keeps that only when both lists are real, and is sent as DES8.
            string strInsert = StringTable.GetString2(2997);

            //判断颜色尺码在表里有没有存在
            if (model.ColorIdList.ToString().Trim() == "")
                model.ColorIdList = StringTable.GetString2(13187);

            // Blank color and size lists are replaced with the key-13187 string. From here on, an
            // empty list and that string mean the same thing. The replaced values are what
            // ColorIDList, SizeIDList and the per-color and per-size inserts later receive.
            if (model.SizeIdList.ToString().Trim() == "")
                model.SizeIdList = StringTable.GetString2(13187);

            // The four cases: both lists defaulted gives the key-14402 string, only color
            // defaulted gives key 14213, only size defaulted gives key 13187, and neither
            // defaulted leaves key 2997. For example, ColorIdList "" with SizeIdList "S1": color
            // becomes the default, size does not, so strInsert is the key-14213 string.
            if (model.ColorIdList == StringTable.GetString2(13187))
            {
                if (model.SizeIdList == StringTable.GetString2(13187))
                    strInsert = StringTable.GetString2(14402);
                else
                    strInsert = StringTable.GetString2(14213);
            }
            else
            {
                if (model.SizeIdList == StringTable.GetString2(13187))
                    strInsert = StringTable.GetString2(13187);
            }

            // Each entry is one named argument for the insert routine called below. Entries keyed
            // by a StringTable string hold fixed strings or "". Only the entries read from model
            // carry caller data, so adding a product field means adding or changing an entry here.
            list_parameter["Parid"] = model.Parid;
            list_parameter["FullName"] = StringTable.GetString2(2107476);
            list_parameter["FName"] = model.FullName;
            list_parameter["NamePy"] = model.NamePy;
            list_parameter["UserCode"] = model.UserCode;
            list_parameter["Standard"] = model.Standard;
            list_parameter["Type"] = model.Type;
            list_parameter["Area"] = model.Area;
            list_parameter["Unit1"] = model.Unit1;
            list_parameter["Unit2"] = model.Unit2;
            // The UnitRate2 argument is always the key-13187 string. The rate worked out above
            // travels in DES7 instead.
            list_parameter["UnitRate2"] = StringTable.GetString2(13187);
            list_parameter["UnitRate3"] = model.UnitRate3;
            list_parameter["SalePrice1"] = model.SalePrice1;
            list_parameter["SalePrice2"] = model.SalePrice2;
            list_parameter["SalePrice3"] = model.SalePrice3;
            list_parameter["SalePrice4"] = model.SalePrice4;
            // An empty RetailPrice becomes the key-2997 string here, so the routine never receives
            // it blank. The separate retail-price row further down is only written when
            // RetailPrice is non-empty.
            list_parameter["RetailPrice"] = (model.RetailPrice == "" ? StringTable.GetString2(2997) : model.RetailPrice);
            list_parameter["WeightBarCode"] = (model.RetailPrice == "" ? StringTable.GetString2(2997) : model.LowSalePrice);
            // SalePrice5 and SalePrice6 are fixed in the main row. The caller's values for them
            // only reach the database through the price routine after the insert.
            list_parameter["SalePrice5"] = StringTable.GetString2(13187);
            list_parameter["SalePrice6"] = StringTable.GetString2(13187);
            list_parameter["BarCode"] = StringTable.GetString2(2997);
            list_parameter["Comment"] = model.Comment;
            // GroupName is taken from NamePy, so these two arguments always carry the same value.
            list_parameter["GroupName"] = model.NamePy;
            // DES1 holds the barcode, DES2 the size group, DES7 the unit rate and DES8 the color
            // and size case chosen above. The barcode routine after the insert repeats DES1, DES7
            // and the lists.
            list_parameter["DES1"] = model.Barcode;
            list_parameter["DES2"] = model.Sizegroupid;
            list_parameter["DES3"] = StringTable.GetString2(13187);
            list_parameter["DES4"] = StringTable.GetString2(2997);
            list_parameter["DES7"] = UnitRate2;
            list_parameter["DES8"] = strInsert;
            list_parameter["DES9"] = "";
            list_parameter["DES10"] = "";
            list_parameter[StringTable.GetString2(2107667)] = "";
            list_parameter[StringTable.GetString2(2107680)] = "";
            list_parameter[StringTable.GetString2(2107697)] = "";
            list_parameter[StringTable.GetString2(2107706)] = "";
            list_parameter[StringTable.GetString2(2107717)] = "";
            list_parameter[StringTable.GetString2(2107726)] = StringTable.GetString2(13187);
            list_parameter[StringTable.GetString2(2107743)] = StringTable.GetString2(13187);
            list_parameter[StringTable.GetString2(2107762)] = StringTable.GetString2(13187);
            list_parameter[StringTable.GetString2(2107781)] = StringTable.GetString2(13187);
            list_parameter[StringTable.GetString2(3831)] = "";
            list_parameter[StringTable.GetString2(2107800)] = StringTable.GetString2(2107817);
            // These receive the lists after blank ones were replaced with the key-13187 string, so
            // the routine never sees an empty list here.
            list_parameter["ColorIDList"] = model.ColorIdList;
            list_parameter["SizeIDList"] = model.SizeIdList;
            list_parameter["DES13"] = StringTable.GetString2(2997);
            list_parameter["DES14"] = StringTable.GetString2(2997);
            list_parameter["DES15"] = StringTable.GetString2(2997);
            list_parameter[StringTable.GetString2(2107909)] = StringTable.GetString2(2997);
            // Date2 is the current server time formatted with the pattern under key 95115.
            // InsertVipCard uses the same pattern for its IntoDate and DateLine.
            list_parameter["Date2"] = DateTime.Now.ToString(StringTable.GetString2(95115));
            // The business unit ID is passed through from the request unchanged. The other model
            // fields above are likewise sent exactly as posted.
            list_parameter["BTypeID"] = model.BTypeID;
            list_parameter["CostPrice"] = StringTable.GetString2(14402);
            list_parameter[StringTable.GetString2(1618107)] = "";
            list_parameter[StringTable.GetString2(1618122)] = "";
            list_parameter[StringTable.GetString2(1618137)] = "";
            list_parameter[StringTable.GetString2(1618152)] = "";
            list_parameter[StringTable.GetString2(1618167)] = "";
            list_parameter[StringTable.GetString2(2107958)] = StringTable.GetString2(2997);
            list_parameter[StringTable.GetString2(2107979)] = StringTable.GetString2(13187);
            list_parameter[StringTable.GetString2(2107994)] = StringTable.GetString2(13187);
            list_parameter[StringTable.GetString2(2108011)] = StringTable.GetString2(13187);
            list_parameter[StringTable.GetString2(2108024)] = StringTable.GetString2(13187);
            list_parameter[StringTable.GetString2(2108043)] = "";
            list_parameter[StringTable.GetString2(2108068)] = "";
            list_parameter[StringTable.GetString2(2108093)] = "";
            list_parameter[StringTable.GetString2(2108118)] = "";
            list_parameter[StringTable.GetString2(2108143)] = "";
            list_parameter[StringTable.GetString2(2108168)] = "";
            list_parameter[StringTable.GetString2(2108193)] = "";
            list_parameter[StringTable.GetString2(2108218)] = "";
            list_parameter[StringTable.GetString2(2108243)] = StringTable.GetString2(2997);
            list_parameter[StringTable.GetString2(2108258)] = StringTable.GetString2(2997);
            list_parameter[StringTable.GetString2(2109637)] = StringTable.GetString2(2997);

            //插入主表数据
            dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table_fzpj(StringTable.GetString2(2108275), dt, list_parameter).Copy();

            // The product is not identified from the insert routine's output. Instead it is
            // searched for again by quoted UserCode and FullName, and column 0 of that row is the
            // product ID every later step writes against.
            string str_result = "";
            string strsql = StringTable.GetString2(1292084)
                + QuoteSafe(model.UserCode) + StringTable.GetString2(1292167) + QuoteSafe(model.FullName) + StringTable.GetString2(3548);
            DataTable dt_seach = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(strsql).Tables[0];

            // Only an exact single match goes on to write barcode, color, size, price and image
            // rows. Zero matches return "", and two or more return the first listed ID with none
            // of those extras written.
            if (dt_seach.Rows.Count == 1)
            {
                // This check embeds the new ID twice between fixed fragments. A count above zero
                // returns the duplicate-barcode message, but the main row from the insert above
                // stays in the database without its extra rows.
                string strsql_check = StringTable.GetString2(2107216) + dt_seach.Rows[0][0].ToString() + StringTable.GetString2(2108294)
                    + dt_seach.Rows[0][0].ToString() + StringTable.GetString2(4510);
                DataTable dt_pd1 = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(strsql_check).Tables[0];//查询表
                if (int.Parse(dt_pd1.Rows[0][0].ToString()) > 0)
                {
                    str_result = StringTable.GetString2(2107311);
                    return str_result;
                }
                //如果是添加条码的话
                else
                {
                    try
                    {
                        // A fresh dictionary keeps the main-insert arguments out of the barcode
                        // routine. Key 2108354 carries the new product ID, and the empty catch
                        // lets the color and size steps run even if this routine throws.
                        list_parameter = new Dictionary<string, object>();

                        list_parameter["DES7"] = UnitRate2;
                        list_parameter[StringTable.GetString2(2108354)] = dt_seach.Rows[0][0].ToString();
                        list_parameter["DES8"] = StringTable.GetString2(2997);
                        list_parameter["DES1"] = model.Barcode;
                        // These repeat the blank-list fallback, although both lists were already
                        // replaced with the key-13187 string before the main insert.
                        list_parameter["ColorIDList"] = (model.ColorIdList.ToString() == "" ? StringTable.GetString2(13187) : model.ColorIdList.ToString());
                        list_parameter["SizeIDList"] = (model.SizeIdList == "" ? StringTable.GetString2(13187) : model.SizeIdList.ToString());
                        list_parameter[StringTable.GetString2(2108043)] = StringTable.GetString2(2997);
                        list_parameter[StringTable.GetString2(2108068)] = StringTable.GetString2(2997);
                        list_parameter[StringTable.GetString2(2108093)] = StringTable.GetString2(2997);
                        list_parameter[StringTable.GetString2(2108118)] = StringTable.GetString2(2997);
                        list_parameter[StringTable.GetString2(2108143)] = StringTable.GetString2(2997);
                        list_parameter[StringTable.GetString2(2108168)] = StringTable.GetString2(2997);
                        list_parameter[StringTable.GetString2(2108193)] = StringTable.GetString2(2997);
                        list_parameter[StringTable.GetString2(2108218)] = StringTable.GetString2(2997);
                        list_parameter[StringTable.GetString2(2162284)] = StringTable.GetString2(2997);
                        list_parameter[StringTable.GetString2(2162309)] = StringTable.GetString2(2997);
                        list_parameter[StringTable.GetString2(2162336)] = StringTable.GetString2(2997);
                        list_parameter[StringTable.GetString2(2162363)] = StringTable.GetString2(2997);
                        list_parameter[StringTable.GetString2(2162390)] = StringTable.GetString2(2997);
                        list_parameter[StringTable.GetString2(2162417)] = StringTable.GetString2(2997);
                        list_parameter[StringTable.GetString2(2162444)] = StringTable.GetString2(2997);
                        list_parameter[StringTable.GetString2(2162471)] = StringTable.GetString2(2997);
                        list_parameter[StringTable.GetString2(1617606)] = "";
                        list_parameter[StringTable.GetString2(7214)] = "";
                        list_parameter[StringTable.GetString2(2163134)] = StringTable.GetString2(2997);
                        // Runs the routine stored under key 2108369 with only the arguments set in
                        // this block.
                        bool added = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table_runfz(StringTable.GetString2(2108369), list_parameter);
                    }
                    catch { }
                }

                //添加颜色
                try
                {
                    // Any non-blank list gets color rows, including the key-13187 default set
                    // earlier, which is then inserted as a single value. If the list contains the
                    // key-64 separator it is split on commas, one statement per entry. For
                    // example, "3,7" (when it contains that separator) runs twice, with "3" and
                    // then "7".
                    if (model.ColorIdList.Trim().Length > 0)
                    {
                        if (model.ColorIdList.Contains(StringTable.GetString2(64)))
                        {
                            string[] colors = model.ColorIdList.Split(new char[] { ',' });
                            for (int c = 0; c < colors.Length; c++)
                            {
                                // Each statement places the product ID and one quoted color value
                                // between fixed fragments. Entries are not trimmed, so "3, 7"
                                // sends " 7" with its leading space.
                                int rows = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(StringTable.GetString2(2389043)
                                    + dt_seach.Rows[0][0].ToString() + StringTable.GetString2(13943)
                                    + QuoteSafe(colors[c]) + StringTable.GetString2(22114));
                            }
                        }
                        else
                        {
                            // No separator found, so the whole list string is inserted as one
                            // color value.
                            int rows = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(StringTable.GetString2(2389043)
                                + dt_seach.Rows[0][0].ToString() + StringTable.GetString2(13943)
                                + QuoteSafe(model.ColorIdList) + StringTable.GetString2(22114));
                        }
                    }
                }
                catch { }

                //添加尺码
                try
                {
                    // Size rows follow exactly the same split-or-single pattern as colors, with
                    // the key-2389164 prefix instead of key 2389043. They have their own empty
                    // catch, so a failed color step does not stop them.
                    if (model.SizeIdList.Trim().Length > 0)
                    {
                        if (model.SizeIdList.Contains(StringTable.GetString2(64)))
                        {
                            string[] sizes = model.SizeIdList.Split(new char[] { ',' });
                            for (int s = 0; s < sizes.Length; s++)
                            {
                                // The product ID and one quoted size value go between the same
                                // fixed fragments used for colors. Untrimmed entries keep their
                                // spaces.
                                int rows = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(StringTable.GetString2(2389164)
                                    + dt_seach.Rows[0][0].ToString() + StringTable.GetString2(13943)
                                    + QuoteSafe(sizes[s]) + StringTable.GetString2(22114));
                            }
                        }
                        else
                        {
                            int rows = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(StringTable.GetString2(2389164)
                                + dt_seach.Rows[0][0].ToString() + StringTable.GetString2(13943)
                                + QuoteSafe(model.SizeIdList) + StringTable.GetString2(22114));
                        }
                    }
                }
                catch { }

                // Runs the routine under key 2108717 with only the product ID, after the color and
                // size rows exist. It is outside any try, so if it throws, the exception leaves
                // the method with those rows already written.
                list_parameter = new Dictionary<string, object>();
                list_parameter[StringTable.GetString2(17865)] = dt_seach.Rows[0][0].ToString();
                bool updated = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table_runfz(StringTable.GetString2(2108717), list_parameter);

                //添加零售价格
                if (model.RetailPrice != "")
                {
                    // Each non-empty price makes one call to the same routine (key 2108773). Only
                    // ColName changes, naming the target price column, while ParId is the product
                    // ID. For example, RetailPrice "" and SalePrice1 "12.5" make one call, for
                    // SalePrice1 only.
                    list_parameter = new Dictionary<string, object>();
                    list_parameter["ColName"] = StringTable.GetString2(1232660);
                    list_parameter["ParId"] = dt_seach.Rows[0][0].ToString();
                    list_parameter["Price"] = model.RetailPrice;
                    bool add = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table_runfzz(StringTable.GetString2(2108773), list_parameter);
                }

                //添加售价1
                if (model.SalePrice1 != "")
                {
                    // Each price column has its own ColName key; SalePrice1 through SalePrice6 use
                    // keys 2108806 to 2108850 and then 2110088.
                    list_parameter = new Dictionary<string, object>();
                    list_parameter["ColName"] = StringTable.GetString2(2108806);
                    list_parameter["ParId"] = dt_seach.Rows[0][0].ToString();
                    list_parameter["Price"] = model.SalePrice1;
                    bool add = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table_runfzz(StringTable.GetString2(2108773), list_parameter);
                }

                //添加售价2
                if (model.SalePrice2 != "")
                {
                    list_parameter = new Dictionary<string, object>();
                    list_parameter["ColName"] = StringTable.GetString2(2108817);
                    list_parameter["ParId"] = dt_seach.Rows[0][0].ToString();
                    list_parameter["Price"] = model.SalePrice2;
                    bool add = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table_runfzz(StringTable.GetString2(2108773), list_parameter);
                }

                //添加售价3
                if (model.SalePrice3 != "")
                {
                    list_parameter = new Dictionary<string, object>();
                    list_parameter["ColName"] = StringTable.GetString2(2108828);
                    list_parameter["ParId"] = dt_seach.Rows[0][0].ToString();
                    list_parameter["Price"] = model.SalePrice3;
                    bool add = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table_runfzz(StringTable.GetString2(2108773), list_parameter);
                }

                //添加售价4
                if (model.SalePrice4 != "")
                {
                    list_parameter = new Dictionary<string, object>();
                    list_parameter["ColName"] = StringTable.GetString2(2108839);
                    list_parameter["ParId"] = dt_seach.Rows[0][0].ToString();
                    list_parameter["Price"] = model.SalePrice4;
                    bool add = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table_runfzz(StringTable.GetString2(2108773), list_parameter);
                }

                //添加售价5
                if (model.SalePrice5 != "")
                {
                    list_parameter = new Dictionary<string, object>();
                    // SalePrice5 and SalePrice6 come from model here, even though the main insert
                    // fixed both to the key-13187 string.
                    list_parameter["ColName"] = StringTable.GetString2(2108850);
                    list_parameter["ParId"] = dt_seach.Rows[0][0].ToString();
                    list_parameter["Price"] = model.SalePrice5;
                    bool add = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table_runfzz(StringTable.GetString2(2108773), list_parameter);
                }

                //添加售价6
                if (model.SalePrice6 != "")
                {
                    list_parameter = new Dictionary<string, object>();
                    list_parameter["ColName"] = StringTable.GetString2(2110088);
                    list_parameter["ParId"] = dt_seach.Rows[0][0].ToString();
                    list_parameter["Price"] = model.SalePrice6;
                    bool add = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table_runfzz(StringTable.GetString2(2108773), list_parameter);
                }

                //添加进货价1
                if (model.BuyPrice1 != "")
                {
                    // BuyPrice1 reaches the database only through this call; no main-insert
                    // argument is taken from it.
                    list_parameter = new Dictionary<string, object>();
                    list_parameter["ColName"] = StringTable.GetString2(2108861);
                    list_parameter["ParId"] = dt_seach.Rows[0][0].ToString();
                    list_parameter["Price"] = model.BuyPrice1;
                    bool add = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table_runfzz(StringTable.GetString2(2108773), list_parameter);
                }

                //添加图片
                if (model.Img != "")
                {
                    // The picture is stored in two independent try blocks. The first writes an
                    // image file and saves its bytes with the literal 1. The second saves the
                    // decoded bytes directly. A failure in the first does not stop the second, and
                    // neither failure reaches the caller.
                    try
                    {
                        // Invalid Base64, or bytes that are not an image, throw here and skip the
                        // whole file step.
                        byte[] bytp = Convert.FromBase64String(model.Img);
                        System.IO.MemoryStream m2 = new System.IO.MemoryStream(bytp);

                        System.Drawing.Bitmap b = (System.Drawing.Bitmap)System.Drawing.Image.FromStream(m2);
                        // The folder under the application root is created when missing, so saving
                        // the file does not fail on a fresh install.
                        string a_path = System.Web.HttpRuntime.AppDomainAppPath + @"pmtb";

                        //验证文件夹存在不存在
                        if (!System.IO.Directory.Exists(a_path))//如果不存在本地文件夹则自动创建
                        {
                            System.IO.DirectoryInfo directoryInfo = System.IO.Directory.CreateDirectory(a_path);
                        }

                        // Path.GetFileName drops any directory part of FullName followed by
                        // UserCode. For example, FullName "A/B" with UserCode "7" gives "B7".
                        string imgName = System.IO.Path.GetFileName(model.FullName + "" + model.UserCode);
                        string path = System.Web.HttpRuntime.AppDomainAppPath
                            + StringTable.GetString2(1288341) + imgName
                            + StringTable.GetString2(1288393);

                        // The Bitmap is saved through MapPath(pathdownload), then read back from
                        // path. Both use imgName and the key-1288393 suffix but different
                        // prefixes, so the read succeeds only when the two resolve to the same
                        // file; otherwise the outer catch ends this step.
                        string pathdownload = StringTable.GetString2(1288402) + imgName
                            + StringTable.GetString2(1288393);
                        b.Save(System.Web.HttpContext.Current.Server.MapPath(pathdownload));
                        b.Dispose();

                        // The whole file is read into bytes. Closing the BinaryReader also closes
                        // the FileStream underneath it.
                        System.IO.FileStream stream = new System.IO.FileStream(path, System.IO.FileMode.Open);
                        Byte[] bytes = new byte[stream.Length];
                        System.IO.BinaryReader binReader = new System.IO.BinaryReader(stream);
                        bytes = binReader.ReadBytes(Convert.ToInt32(stream.Length));
                        binReader.Close();

                        try
                        {
                            //验证是否存在此图片
                            string strsql_pd = string.Concat(StringTable.GetString2(1288433), dt_seach.Rows[0][0].ToString(),
                                StringTable.GetString2(1288534), 1, StringTable.GetString2(4510));
                            // Checks for an existing picture row for this product with the literal
                            // 1. A hit prepares the update statement, and no hit prepares an
                            // insert stamped with the current time. Either way, Writre sends the
                            // file bytes along with the statement.
                            DataTable dt_img = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(strsql_pd).Tables[0];//查询表
                            if (dt_img.Rows.Count > 0)
                            {
                                strsql_pd = string.Concat(StringTable.GetString2(1288569), dt_seach.Rows[0][0].ToString(),
                                    StringTable.GetString2(1288696), 1, StringTable.GetString2(4510));
                            }
                            else
                            {
                                // DateTime.Now.ToString() uses the server's current culture, so
                                // the text format of this timestamp depends on server settings.
                                string pathtime = DateTime.Now.ToString();
                                strsql_pd = string.Format(StringTable.GetString2(1288731), dt_seach.Rows[0][0].ToString(), 1, pathtime);
                            }

                            int resultpath = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Writre(strsql_pd, bytes);
                        }
                        catch { }
                    }
                    catch (Exception)
                    {
                    }
                    //================存入数据库
                    try
                    {
                        // The second store deletes the product's existing row and then inserts the
                        // original decoded bytes through the @img parameter. Because the delete
                        // runs first, repeating the save leaves one row rather than two.
                        byte[] bytp = Convert.FromBase64String(model.Img);
                        System.Data.SqlClient.SqlParameter[] parameter_sql = { new System.Data.SqlClient.SqlParameter("@img", bytp) };

                        string strsql_pd = StringTable.GetString2(2108874) + dt_seach.Rows[0][0].ToString() + StringTable.GetString2(97386);
                        int i = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(strsql_pd);

                        string str_sql = StringTable.GetString2(2108961) + dt_seach.Rows[0][0].ToString()
                           + StringTable.GetString2(2109034) + dt_seach.Rows[0][0].ToString()
                           + StringTable.GetString2(75);

                        // The ID is embedded twice in this insert, and the image travels only as
                        // the @img parameter, not as text.
                        int i1 = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(str_sql.ToString(), parameter_sql);
                    }
                    catch { }
                }

                // Success returns the product ID. Callers can only tell it from the message
                // strings above by its content.
                str_result = dt_seach.Rows[0][0].ToString();//添加商品成功
                return str_result;
            }
            else
            {
                // For example, if an earlier product has the same UserCode and FullName, the
                // search gives two rows and the method returns whichever ID the query lists first.
                str_result = dt_seach.Rows.Count > 0 ? dt_seach.Rows[0][0].ToString() : "";
                return str_result;
            }
        }
        /// <summary>
        /// Builds a single price-history query for one business unit and one or more product IDs.
        /// </summary>
        public override DataTable GetPriceTrackOnLine(string DbName, string PTypeID, string BTypeID, string STYPEID)
        {
            DataTable dt = new DataTable();
            // After quoting, each key-64 string in PTypeID is replaced with the key-13943 string,
            // and the result is wrapped in the key-75 string on both sides. A multi-ID value thus
            // enters the query as one fragment.
            PTypeID = QuoteSafe(PTypeID).Replace(StringTable.GetString2(64), StringTable.GetString2(13943));
            PTypeID = StringTable.GetString2(75) + PTypeID + StringTable.GetString2(75);
            // BTypeID is quoted, and PTypeID is already quoted and wrapped above, so both are
            // embedded between fixed fragments.
            string strsql11 = StringTable.GetString2(2442560)
                + QuoteSafe(BTypeID) + StringTable.GetString2(2128206)
                + PTypeID + StringTable.GetString2(193504);
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strsql11.ToString(), dt);
        }
        /// <summary>
        /// 手机端查看单据是否审核
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="ETypeID_"></param>
        /// <returns></returns>
        public override bool GetIfAudit(string DbName, string ETypeID_)
        {
            bool b = true;
            return b;
        }
        /// <summary>
        /// Returns a product's stored picture as Base64, or the key-3441 string when no row is
        /// found.
        /// </summary>
        public override string images(string DbName, string ptypeid)
        {
            string strsql = "";
            // The product ID is quoted and placed between key 2128243 and key 75.
            strsql = StringTable.GetString2(2128243) + QuoteSafe(ptypeid) + StringTable.GetString2(75);
            DataTable _dt = new DataTable();
            string img = "";

            try
            {
                // The method reads _dt afterwards, not the returned d. Its result therefore
                // depends on sql_table filling the table it is given. A failing query is swallowed
                // and ends in the no-row branch.
                DataTable d = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strsql, _dt);
            }
            catch (Exception)
            {

            }

            if (_dt.Rows.Count > 0)
            {

                // The picture column is named by key 18305. The cast sits outside the try, so a
                // DBNull in that column throws to the caller instead of giving the key-3441
                // result.
                byte[] b = (byte[])_dt.Rows[0][StringTable.GetString2(18305)];

                img = Convert.ToBase64String(b);
                return img;
            }
            else
            {
                return StringTable.GetString2(3441);
            }


        }
        /// <summary>
        /// 取得色组明细资料
        /// </summary>
        /// <param name="DbName"></param>
        /// <returns>色组明细资料</returns>
        public override DataTable GetSizeGroupRelationCYList(string DbName, string strWhere)
        {
            // Runs the key-2128336 query as it stands and returns its rows.
            DataTable dt = new DataTable();
            StringBuilder SqlText = new StringBuilder();
            SqlText = SqlText.Append(StringTable.GetString2(2128336));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(SqlText.ToString(), dt);
        }
        /// <summary>
        /// 取得色组资料
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="strWhere"></param>
        /// <returns>色组资料</returns>
        public override DataTable GetSizeGroupCYList(string DbName, string strWhere)
        {
            DataTable dt = new DataTable();
            StringBuilder SqlText = new StringBuilder();
            // strWhere is appended raw, with no QuoteSafe, so the caller must pass text that is
            // already valid SQL continuing the key-2128449 fragment.
            SqlText = SqlText.Append(StringTable.GetString2(2128449) + strWhere);
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(SqlText.ToString(), dt);
        }
        /// <summary>
        /// 取得颜色资料
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public override DataTable GetColorCYList(string DbName, string strWhere)
        {
            DataTable dt = new DataTable();
            StringBuilder SqlText = new StringBuilder();
            // Same raw-append rule as the group list: strWhere must already be SQL that continues
            // the key-2128631 fragment.
            SqlText = SqlText.Append(StringTable.GetString2(2128631) + strWhere);
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(SqlText.ToString(), dt);
        }

        /// <summary>
        /// 取得经销商层级资料
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public override DataTable GetCYListDealers(string DbName, string strWhere)
        {
            DataTable dt = new DataTable();
            string sql = "";
            // Runs the key-1966388 query as it stands and returns its rows.
            sql = StringTable.GetString2(1966388);
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(sql.ToString(), dt);
        }
        /// <summary>
        /// 取得尺码资料
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="strWhere">尺码组ID</param>
        /// <returns></returns>
        public override DataTable GetSIZECYList(string DbName, string strWhere)
        {
            DataTable dt = new DataTable();
            StringBuilder SqlText = new StringBuilder();
            // strWhere is documented as a size group ID but is appended raw, so a bare value must
            // already form valid SQL after key 2128871.
            SqlText = SqlText.Append(StringTable.GetString2(2128871) + strWhere);
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(SqlText.ToString(), dt);
        }
        /// <summary>
        /// Builds the barcode query from five fixed fragments, and the caller's strWhere goes raw
        /// onto the last one.
        /// </summary>
        public override DataTable GetPTypeBarCodeCYList(string DbName, string strWhere)
        {
            DataTable dt = new DataTable();
            StringBuilder SqlText = new StringBuilder();
            SqlText = SqlText.Append(StringTable.GetString2(2129107));
            SqlText = SqlText.Append(StringTable.GetString2(2129335));
            SqlText = SqlText.Append(StringTable.GetString2(2129559));
            SqlText = SqlText.Append(StringTable.GetString2(2129684));
            SqlText = SqlText.Append(StringTable.GetString2(2129832) + strWhere);
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(SqlText.ToString(), dt);
        }
        /// <summary>
        /// 取得商品单位表
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public override DataTable GetPTypeUnitCYList(string DbName, string strWhere)
        {
            DataTable dt = new DataTable();
            StringBuilder SqlText = new StringBuilder();
            // Unlike its sibling lookups, this one treats strWhere as a value. It is quoted and
            // enclosed between key 1633917 and key 12748.
            SqlText = SqlText.Append(StringTable.GetString2(1633917) + QuoteSafe(strWhere) + StringTable.GetString2(12748));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(SqlText.ToString(), dt);
        }
        /// <summary>
        /// Returns the detail lines of one bill. The query is 26 fixed fragments followed by the
        /// quoted Vchcode between key 2134921 and key 2134964.
        /// </summary>
        public override DataTable GetFZFZGetBillCourseDetail(string DbName, string Vchcode)
        {
            DataTable dt = new DataTable();

            StringBuilder SqlText = new StringBuilder();
            SqlText = SqlText.Append(StringTable.GetString2(2129980));
            SqlText = SqlText.Append(StringTable.GetString2(2130246));
            SqlText = SqlText.Append(StringTable.GetString2(2130530));
            SqlText = SqlText.Append(StringTable.GetString2(2130708));
            SqlText = SqlText.Append(StringTable.GetString2(2130842));
            SqlText = SqlText.Append(StringTable.GetString2(2131038));
            SqlText = SqlText.Append(StringTable.GetString2(2131340));
            SqlText = SqlText.Append(StringTable.GetString2(2131528));
            SqlText = SqlText.Append(StringTable.GetString2(2131698));
            SqlText = SqlText.Append(StringTable.GetString2(2131950));
            SqlText = SqlText.Append(StringTable.GetString2(2132071));
            SqlText = SqlText.Append(StringTable.GetString2(2132196));
            SqlText = SqlText.Append(StringTable.GetString2(2132580));
            SqlText = SqlText.Append(StringTable.GetString2(2132836));
            SqlText = SqlText.Append(StringTable.GetString2(2133102));
            SqlText = SqlText.Append(StringTable.GetString2(2133177));
            SqlText = SqlText.Append(StringTable.GetString2(2133377));
            SqlText = SqlText.Append(StringTable.GetString2(2133563));
            SqlText = SqlText.Append(StringTable.GetString2(2133809));
            SqlText = SqlText.Append(StringTable.GetString2(2133910));
            SqlText = SqlText.Append(StringTable.GetString2(2134112));
            SqlText = SqlText.Append(StringTable.GetString2(2134302));
            SqlText = SqlText.Append(StringTable.GetString2(2134407));
            SqlText = SqlText.Append(StringTable.GetString2(2134478));
            SqlText = SqlText.Append(StringTable.GetString2(2134583));
            SqlText = SqlText.Append(StringTable.GetString2(2134745));

            SqlText = SqlText.Append(StringTable.GetString2(2134921) + QuoteSafe(Vchcode) + StringTable.GetString2(2134964));

            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(SqlText.ToString(), dt);
        }

        /// <summary>
        /// Bill-progress list produced by a stored routine.
        /// </summary>
        public override DataTable GetFZFZGetBillCourse(string DbName, string BeginDate, string EndDate, string State, string EtypeID_, string BillCode, string KtypeID_, string KtypeID2_, string PtypeID_, string SaveBeginDate, string SaveEnddate, string LoginID, string StypeID_)
        {

            DataTable dt = new DataTable();
            StringBuilder SqlText = new StringBuilder();
            string strWhere = "";
            string strWhere2 = "";
            if (BeginDate.Trim().Length > 0)
            {
                strWhere2 = strWhere2 + StringTable.GetString2(2135047) + BeginDate + StringTable.GetString2(3548);
            }
            if (EndDate.Trim().Length > 0)
            {
                strWhere2 = strWhere2 + StringTable.GetString2(2135084) + EndDate + StringTable.GetString2(3548);
            }


            if (SaveBeginDate.Trim().Length > 0)
            {
                strWhere2 = strWhere2 + StringTable.GetString2(2135121);
            }

            if (SaveEnddate.Trim().Length > 0)
            {
                strWhere2 = strWhere2 + StringTable.GetString2(2135178);
            }


            if (EtypeID_.Trim().Length > 0)
            {
                strWhere2 = strWhere2 + StringTable.GetString2(2135233) + EtypeID_ + StringTable.GetString2(103335);
            }

            if (BillCode.Trim().Length > 0)
            {
                strWhere2 = strWhere2 + StringTable.GetString2(2135280) + BillCode + StringTable.GetString2(103335);
            }

            if (KtypeID_.Trim().Length > 0)
            {
                strWhere2 = strWhere2 + StringTable.GetString2(2135327) + KtypeID_ + StringTable.GetString2(103335);
            }

            if (KtypeID2_.Trim().Length > 0)
            {
                strWhere2 = strWhere2 + StringTable.GetString2(2135374) + KtypeID2_ + StringTable.GetString2(103335);
            }

            if (KtypeID2_.Trim().Length > 0)
            {
                strWhere2 = strWhere2 + StringTable.GetString2(2135423) + KtypeID2_ + StringTable.GetString2(103335);
            }

            // The routine's named arguments. Among the caller's values, BeginDate, EndDate,
            // StypeID_, KtypeID_, State, PtypeID_, EtypeID_, BillCode and SaveBeginDate are placed
            // here. All other entries hold fixed strings or "".
            Dictionary<string, object> list_parameter = new Dictionary<string, object>();
            list_parameter[StringTable.GetString2(2135472)] = StringTable.GetString2(14402);
            list_parameter[StringTable.GetString2(2135501)] = StringTable.GetString2(2997);
            list_parameter[StringTable.GetString2(1617554)] = BeginDate;
            list_parameter[StringTable.GetString2(1489967)] = EndDate;
            list_parameter[StringTable.GetString2(2135516)] = StypeID_;
            list_parameter[StringTable.GetString2(1617621)] = KtypeID_;
            list_parameter[StringTable.GetString2(1617606)] = "";
            list_parameter[StringTable.GetString2(2135533)] = State;
            list_parameter[StringTable.GetString2(279859)] = PtypeID_;
            list_parameter[StringTable.GetString2(2135552)] = EtypeID_;
            list_parameter[StringTable.GetString2(1839687)] = "";
            list_parameter[StringTable.GetString2(2135567)] = "";
            list_parameter[StringTable.GetString2(2135582)] = BillCode;
            list_parameter[StringTable.GetString2(1011293)] = "";
            list_parameter[StringTable.GetString2(29576)] = "";
            list_parameter[StringTable.GetString2(2135595)] = "";
            list_parameter[StringTable.GetString2(2135614)] = "";
            list_parameter[StringTable.GetString2(2135631)] = "";
            list_parameter[StringTable.GetString2(2135648)] = "";
            list_parameter[StringTable.GetString2(2135665)] = "";
            list_parameter[StringTable.GetString2(2135682)] = StringTable.GetString2(2997);
            list_parameter[StringTable.GetString2(2135691)] = StringTable.GetString2(3441);
            list_parameter[StringTable.GetString2(2135708)] = StringTable.GetString2(28461);
            list_parameter[StringTable.GetString2(2135737)] = StringTable.GetString2(827);
            list_parameter[StringTable.GetString2(2135760)] = "";
            list_parameter[StringTable.GetString2(2135787)] = SaveBeginDate;
            list_parameter[StringTable.GetString2(2135814)] = StringTable.GetString2(2135837);
            list_parameter[StringTable.GetString2(5413)] = "";
            // The rows come from the routine run by sql_table_erpfzyaohuo under key 2135858 with
            // the dictionary above.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table_erpfzyaohuo(StringTable.GetString2(2135858), dt, list_parameter);
        }
        /// <summary>
        /// 销售流水表（新的报表）
        /// </summary>
        /// <returns></returns>
        public override DataTable GetFZSaleDetailReport(string DbName, string SortID, string STypeID_, string BeginDate, string EndDate, string KTypeID_, string PTypeID_, string ETypeID, string BTypeID_, string UserId, string PNum, string BNum, string ENum)
        {

            // getUserPower receives PNum, BNum and ENum by ref, so it can replace the caller's
            // values before they are tested below. KNum, ANum and SNum are the inherited members.
            getUserPower(DbName, UserId, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);


            DataTable dt = new DataTable();
            StringBuilder SqlText = new StringBuilder();
            string sort = StringTable.GetString2(2135917);
            string stro1 = "";
            string stro2 = "";
            string stro3 = "";
            string stro4 = "";
            string stro5 = "";
            string stro6 = "";
            String strWhere = string.Empty;
            // A PNum equal to the key-13187 string selects fragments without the user. Any other
            // value selects a fragment pair where UserId sits between key 1395364 and key 4510.
            // The same test decides the select part (stro1) and the join or filter part (stro2).
            if (PNum == StringTable.GetString2(13187))
            {
                stro1 = StringTable.GetString2(3522);
                stro2 = StringTable.GetString2(45463);

            }
            else
            {
                stro1 = StringTable.GetString2(2135958);
                stro2 = StringTable.GetString2(1395364) + UserId + StringTable.GetString2(4510);
            }
            //判断是不是配置数量
            if (BNum == StringTable.GetString2(13187))
            {
                stro3 = StringTable.GetString2(3522);
                stro4 = "";
            }
            else
            {
                stro3 = StringTable.GetString2(2136063);
                stro4 = StringTable.GetString2(1459242) + UserId + StringTable.GetString2(75);
            }




            string swhere = "";
            // The store list is quoted before it is split, so each entry is already escaped when
            // spliced into swhere.
            STypeID_ = QuoteSafe(STypeID_);

            // A blank or single-entry list makes one clause, using the prefix under key 2136178
            // and the suffix under key 470777.
            if (STypeID_.ToString().Trim() == "")
            {
                swhere = StringTable.GetString2(2136178) + STypeID_ + StringTable.GetString2(470777);
            }
            else
            {
                string[] str1 = STypeID_.Split(',');
                if (str1.Length == 1)
                {
                    swhere = StringTable.GetString2(2136178) + STypeID_ + StringTable.GetString2(470777);
                }
                else
                {
                    // Multi-entry lists join into one chain. The first entry uses the key-2136225
                    // prefix, later entries the key-2136274 prefix, middle entries end with key
                    // 470777 and the last with key 1293065. For example, "A,B,C" gives A
                    // (2136225…470777), B (2136274…470777), C (2136274…1293065).
                    for (int i = 0; i < str1.Length; i++)
                    {
                        if (i == 0)
                        {
                            swhere = swhere + StringTable.GetString2(2136225) + str1[i] + StringTable.GetString2(470777);
                        }
                        else if (i == str1.Length - 1)
                        {
                            swhere = swhere + StringTable.GetString2(2136274) + str1[i] + StringTable.GetString2(1293065);
                        }
                        else
                        {
                            swhere = swhere + StringTable.GetString2(2136274) + str1[i] + StringTable.GetString2(470777);
                        }
                    }
                }
            }

            // The report is assembled fragment by fragment. The permission fragments go in at keys
            // 2138253 and 2138768, and the dates and store chain at key 2139128.
            SqlText = SqlText.Append(StringTable.GetString2(2136319));
            SqlText = SqlText.Append(StringTable.GetString2(2136767));
            SqlText = SqlText.Append(StringTable.GetString2(2136798));
            SqlText = SqlText.Append(StringTable.GetString2(2137032));
            SqlText = SqlText.Append(StringTable.GetString2(2137198));
            SqlText = SqlText.Append(StringTable.GetString2(2137802));
            SqlText = SqlText.Append(StringTable.GetString2(2137929));
            SqlText = SqlText.Append(StringTable.GetString2(2138077));
            SqlText = SqlText.Append(StringTable.GetString2(2138253) + stro1 + StringTable.GetString2(2138383) + stro3);
            SqlText = SqlText.Append(StringTable.GetString2(2138408));
            SqlText = SqlText.Append(StringTable.GetString2(2138768) + stro2 + stro4 + stro6);
            SqlText = SqlText.Append(StringTable.GetString2(2138938));
            // BeginDate and EndDate are quoted and bracket the date range. swhere follows
            // directly, so its store chain continues this condition.
            SqlText = SqlText.Append(StringTable.GetString2(2139128) + QuoteSafe(BeginDate) + StringTable.GetString2(1573744) + QuoteSafe(EndDate) + StringTable.GetString2(3548) + swhere);
            // Product, business unit, warehouse and staff IDs are all quoted. The same four-value
            // filter block is shared with GetFZSaleDetaillxReport and GetSaleDetaillxReport.
            SqlText = SqlText.Append(StringTable.GetString2(1388606) + QuoteSafe(PTypeID_) + StringTable.GetString2(1388647) + QuoteSafe(BTypeID_) + StringTable.GetString2(1388700));
            SqlText = SqlText.Append(StringTable.GetString2(2033516) + QuoteSafe(KTypeID_) + StringTable.GetString2(2033561) + QuoteSafe(ETypeID) + StringTable.GetString2(1469119));
            SqlText = SqlText.Append(StringTable.GetString2(2139159));
            // The result is ordered by the fixed key-2135917 fragment after key 195639.
            SqlText = SqlText.Append(StringTable.GetString2(195639) + sort);
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(SqlText.ToString(), dt);


        }
        /// <summary>
        /// 销售流水表（新的报表明细）
        /// </summary>
        /// <returns></returns>
        public override DataTable GetFZSaleDetaillxReport(string DbName, string SortID, string STypeID_, string BeginDate, string EndDate, string KTypeID_, string PTypeID_, string ETypeID, string BTypeID_, string UserId, string PNum, string BNum, string ENum)
        {
            // Same permission setup as the summary report. The store list is not part of this
            // query.
            getUserPower(DbName, UserId, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            DataTable dt = new DataTable();
            StringBuilder SqlText = new StringBuilder();
            string sort = "";
            // After getUserPower, ENum is overwritten with the key-13187 string, so any value it
            // produced is discarded here.
            ENum = StringTable.GetString2(13187);
            string stro1;
            string stro2;
            string stro3;

            string stro7;
            string stro4 = "";
            string strWhere = string.Empty;
            if (PNum == StringTable.GetString2(13187))
            {
                stro1 = StringTable.GetString2(3522);
                stro2 = StringTable.GetString2(45463);

            }
            else
            {
                stro1 = StringTable.GetString2(2135958);
                stro2 = StringTable.GetString2(1395364) + UserId + StringTable.GetString2(4510);
            }
            //判断是不是配置数量
            if (BNum == StringTable.GetString2(13187))
            {
                stro3 = StringTable.GetString2(3522);
                stro7 = "";
            }
            else
            {
                stro3 = StringTable.GetString2(2136063);
                stro7 = StringTable.GetString2(1459242) + UserId + StringTable.GetString2(75);
            }

            // Shares the key 2136767, 2136798, 2138253 and 2138768 fragments with the summary
            // report, but opens with key 2139409 and has no store filter.
            SqlText = SqlText.Append(StringTable.GetString2(2139409));
            SqlText = SqlText.Append(StringTable.GetString2(2136767));
            SqlText = SqlText.Append(StringTable.GetString2(2136798));
            SqlText = SqlText.Append(StringTable.GetString2(2139769));
            SqlText = SqlText.Append(StringTable.GetString2(2138253) + stro1 + StringTable.GetString2(2138383) + stro3);
            SqlText = SqlText.Append(StringTable.GetString2(2138408));
            SqlText = SqlText.Append(StringTable.GetString2(2138768) + stro2 + stro7 + stro4);
            SqlText = SqlText.Append(StringTable.GetString2(2138938));
            // Only the quoted date range follows key 2139128 here, with no store chain after it.
            SqlText = SqlText.Append(StringTable.GetString2(2139128) + QuoteSafe(BeginDate) + StringTable.GetString2(1573744) + QuoteSafe(EndDate) + StringTable.GetString2(3548));
            SqlText = SqlText.Append(StringTable.GetString2(1388606) + QuoteSafe(PTypeID_) + StringTable.GetString2(1388647) + QuoteSafe(BTypeID_) + StringTable.GetString2(1388700));
            SqlText = SqlText.Append(StringTable.GetString2(2033516) + QuoteSafe(KTypeID_) + StringTable.GetString2(2033561) + QuoteSafe(ETypeID) + StringTable.GetString2(1469119));
            SqlText = SqlText.Append(StringTable.GetString2(2139973));
            // sort is "", so only the key-195639 fragment is appended at the end.
            SqlText = SqlText.Append(StringTable.GetString2(195639) + sort);
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(SqlText.ToString(), dt);
        }
        /// <summary>
        /// 取得销售汇总（明细）
        /// </summary>
        /// <returns></returns>
        public override DataTable GetSaleDetaillxReport(string DbName, string SortID, string STypeID_, string BeginDate, string EndDate, string KTypeID_, string PTypeID_, string ETypeID, string BTypeID_, string UserId, string PNum, string BNum, string ENum)
        {
            // Uses the same permission lookup but different fragment keys from the two flow
            // reports above.
            getUserPower(DbName, UserId, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);

            DataTable dt = new DataTable();
            StringBuilder SqlText = new StringBuilder();
            string stro1;
            string stro2;
            string stro3;
            string glo4;

            // PNum equal to the key-13187 string gives stro1 from key 2141475 and an empty stro2
            // (key 45463). Otherwise UserId goes into stro1 and stro2 becomes key 2141494.
            if (PNum == StringTable.GetString2(13187))
            {
                stro1 = StringTable.GetString2(2141475);
                stro2 = StringTable.GetString2(45463);
            }
            else
            {
                stro1 = StringTable.GetString2(1349101) + UserId + StringTable.GetString2(75);
                stro2 = StringTable.GetString2(2141494);
            }
            //判断是不是配置数量
            if (BNum == StringTable.GetString2(13187))
            {
                stro3 = StringTable.GetString2(2141539);
                glo4 = "";
            }
            else
            {
                stro3 = StringTable.GetString2(1670972) + UserId + StringTable.GetString2(3548);
                glo4 = StringTable.GetString2(2141562);
            }




            SqlText = SqlText.Append(StringTable.GetString2(2141615));
            SqlText = SqlText.Append(StringTable.GetString2(2141949));
            SqlText = SqlText.Append(StringTable.GetString2(2136798));
            SqlText = SqlText.Append(StringTable.GetString2(2137032));
            SqlText = SqlText.Append(StringTable.GetString2(2137198));
            SqlText = SqlText.Append(StringTable.GetString2(2137802));
            SqlText = SqlText.Append(StringTable.GetString2(2137929));
            SqlText = SqlText.Append(StringTable.GetString2(2138077));
            // stro1 and stro3 are placed back to back, so their fragments must join into valid SQL
            // in either permission combination.
            SqlText = SqlText.Append(StringTable.GetString2(2142107) + stro1 + stro3 + StringTable.GetString2(195639));
            SqlText = SqlText.Append(StringTable.GetString2(2138408));
            SqlText = SqlText.Append(StringTable.GetString2(2142220) + stro2 + StringTable.GetString2(2142271));
            // glo4 sits between fixed fragments and may be "".
            SqlText = SqlText.Append(StringTable.GetString2(2142386) + glo4 + StringTable.GetString2(195639));
            SqlText = SqlText.Append(StringTable.GetString2(2139128) + QuoteSafe(BeginDate) + StringTable.GetString2(1573744) + QuoteSafe(EndDate) + StringTable.GetString2(3548));
            SqlText = SqlText.Append(StringTable.GetString2(1388606) + QuoteSafe(PTypeID_) + StringTable.GetString2(1388647) + QuoteSafe(BTypeID_) + StringTable.GetString2(1388700));
            SqlText = SqlText.Append(StringTable.GetString2(2033516) + QuoteSafe(KTypeID_) + StringTable.GetString2(2033561) + QuoteSafe(ETypeID) + StringTable.GetString2(1469119));
            SqlText = SqlText.Append(StringTable.GetString2(2142572));
            SqlText = SqlText.Append(StringTable.GetString2(2142659));
            // The filled table is assigned back to dt before returning.
            dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(SqlText.ToString(), dt);
            return dt;
        }



        /// <summary>
        /// 取得销售汇总类型比重
        /// </summary>
        /// <returns></returns>
        public override DataTable GetBTypeAPTotalLinerReport(string DbName, string STypeID_, string BTypeID_, int j, string UserId, string BNum)
        {
            // Only BNum is a parameter here. PNum and the other permission names passed by ref are
            // the inherited members.
            getUserPower(DbName, UserId, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);

            DataTable dt = new DataTable();

            StringBuilder SqlText = new StringBuilder();
            string stro1 = "";
            string stro2 = "";
            string glo2 = "";
            string glo4 = "";


            if (BTypeID_ == StringTable.GetString2(28461))
            {
                j = 0;
            }
            if (UserId == StringTable.GetString2(39039))
            {
                stro1 = StringTable.GetString2(1389580);
                stro2 = StringTable.GetString2(392340);

            }
            //判断是不是配置数量
            if (BNum == StringTable.GetString2(13187))
            {
                // BNum decides stro1 and stro2. The key-13187 value gives keys 1389580 and 392340,
                // and any other value embeds UserId into both.
                stro1 = StringTable.GetString2(1389580);
                stro2 = StringTable.GetString2(392340);
            }
            else
            {
                stro1 = StringTable.GetString2(1389599) + UserId + StringTable.GetString2(3548);
                stro2 = StringTable.GetString2(2202781) + UserId + StringTable.GetString2(1389901);
            }




            // Only a BTypeID_ longer than five characters adds the extra filter glo2. For example,
            // "00001" adds nothing, while "000010" adds it.
            if (BTypeID_.Length > 5)
            {
                glo2 = StringTable.GetString2(2140186) + BTypeID_ + StringTable.GetString2(3548);
            }

            SqlText = SqlText.Append(StringTable.GetString2(2140217));
            SqlText = SqlText.Append(StringTable.GetString2(2140607));
            SqlText = SqlText.Append(StringTable.GetString2(1390508));
            SqlText = SqlText.Append(StringTable.GetString2(2140791));
            SqlText = SqlText.Append(StringTable.GetString2(1351892) + stro1 + StringTable.GetString2(1719260));
            SqlText = SqlText.Append(StringTable.GetString2(2392744));
            SqlText = SqlText.Append(StringTable.GetString2(2392817));
            SqlText = SqlText.Append(StringTable.GetString2(2392888));
            SqlText = SqlText.Append(StringTable.GetString2(2392957));
            // BTypeID_ is embedded without QuoteSafe, here and again at key 2393768.
            SqlText = SqlText.Append(StringTable.GetString2(2393024) + BTypeID_ + StringTable.GetString2(2393158));
            SqlText = SqlText.Append(StringTable.GetString2(2393209));
            SqlText = SqlText.Append(StringTable.GetString2(2393270));
            SqlText = SqlText.Append(StringTable.GetString2(2393426));
            SqlText = SqlText.Append(StringTable.GetString2(2393580) + stro2);
            SqlText = SqlText.Append(StringTable.GetString2(2393768) + BTypeID_ + StringTable.GetString2(2393928));
            SqlText = SqlText.Append(StringTable.GetString2(2394033));
            SqlText = SqlText.Append(StringTable.GetString2(2394102));
            SqlText = SqlText.Append(StringTable.GetString2(2394139));
            SqlText = SqlText.Append(StringTable.GetString2(2394218));
            SqlText = SqlText.Append(StringTable.GetString2(2394309));
            SqlText = SqlText.Append(StringTable.GetString2(2394350));
            SqlText = SqlText.Append(StringTable.GetString2(2394383));
            // glo2, empty or not, is appended straight after key 2443418 before the closing
            // fragment.
            SqlText = SqlText.Append(StringTable.GetString2(2443418) + glo2);
            SqlText = SqlText.Append(StringTable.GetString2(2141434));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(SqlText.ToString(), dt);
        }
        /// <summary>
        /// 应收款账龄
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="STypeID_"></param>
        /// <param name="starttime"></param>
        /// <param name="endtime"></param>
        /// <param name="BTypeID_"></param>
        /// <param name="dtTotal">总金额</param>
        /// <returns></returns>
        public override DataTable GetReceivableListfz(string DbName, string STypeID_, string starttime, string endtime, string BTypeID_, ref DataTable dtTotal)
        {
            // Two stored-routine calls. The first fills dtTotal through the ref parameter, and the
            // second gives the returned detail table.
            var list_parameter = new Dictionary<string, object>();
            // The routine's named arguments. BTypeID_, starttime and STypeID_ are the only caller
            // values, and key 2142937 in the second slot is what separates this receivable call
            // from the payable one.
            list_parameter[StringTable.GetString2(2142901)] = StringTable.GetString2(1233571);
            list_parameter[StringTable.GetString2(2142918)] = StringTable.GetString2(2142937);
            list_parameter[StringTable.GetString2(2142958)] = "";
            list_parameter[StringTable.GetString2(2142977)] = BTypeID_;
            list_parameter[StringTable.GetString2(2142996)] = "";
            list_parameter[StringTable.GetString2(2143015)] = "";
            list_parameter[StringTable.GetString2(2143034)] = starttime;
            list_parameter[StringTable.GetString2(2143049)] = "";
            list_parameter[StringTable.GetString2(2143058)] = "";
            list_parameter[StringTable.GetString2(2135516)] = STypeID_;
            list_parameter[StringTable.GetString2(2143071)] = StringTable.GetString2(28461);
            list_parameter[StringTable.GetString2(2143092)] = 0;
            list_parameter[StringTable.GetString2(2143105)] = 0;
            list_parameter[StringTable.GetString2(2143124)] = 0;
            list_parameter[StringTable.GetString2(5388)] = 0;
            // dtTotal is replaced by a copy of the routine's table, so the caller's original table
            // object is not filled in place.
            dtTotal = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table_fzye(StringTable.GetString2(2143143), dtTotal, list_parameter).Copy();

            DataTable result = new DataTable();
            var l = new System.Collections.Generic.Dictionary<string, object>();
            // The detail call's arguments. It takes the same key-2142937 value and the caller's
            // BTypeID_, STypeID_ and date range, with the remaining entries fixed or "".
            l[StringTable.GetString2(1615566)] = StringTable.GetString2(2143178);
            l[StringTable.GetString2(2143183)] = StringTable.GetString2(2142937);
            l[StringTable.GetString2(2143202)] = "";
            l[StringTable.GetString2(2143221)] = BTypeID_;
            l[StringTable.GetString2(2143240)] = "";
            l[StringTable.GetString2(1489810)] = "";
            l[StringTable.GetString2(2143259)] = "";
            l[StringTable.GetString2(2143276)] = starttime;
            l[StringTable.GetString2(2143299)] = endtime;
            l[StringTable.GetString2(2143318)] = StringTable.GetString2(2997);
            l[StringTable.GetString2(2143327)] = "";
            l[StringTable.GetString2(2143340)] = "";
            l[StringTable.GetString2(2143355)] = "";
            l[StringTable.GetString2(2143368)] = "";
            l[StringTable.GetString2(2143395)] = "";
            l[StringTable.GetString2(2143408)] = "";
            l[StringTable.GetString2(2143425)] = STypeID_;
            l[StringTable.GetString2(2143071)] = StringTable.GetString2(28461);
            l[StringTable.GetString2(2143442)] = StringTable.GetString2(13187);
            l[StringTable.GetString2(2143465)] = StringTable.GetString2(3441);
            l[StringTable.GetString2(2143478)] = StringTable.GetString2(3441);
            l[StringTable.GetString2(2143503)] = StringTable.GetString2(2997);
            l[StringTable.GetString2(2143524)] = "";
            l[StringTable.GetString2(2143545)] = "";
            l[StringTable.GetString2(5388)] = StringTable.GetString2(2143574);

            // The detail rows come from the routine under key 2143589, run by sql_table_erpfz.
            result = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table_erpfz(StringTable.GetString2(2143589), result, l);

            if (result.Rows.Count > 0)
            {
                // A first cell equal to the key-41322 string is treated as no data. The caller
                // then gets a new empty table with no columns rather than that row.
                if (result.Rows[0][0].ToString() == StringTable.GetString2(41322))
                {
                    result = new DataTable();
                }
            }

            return result;

        }
        /// <summary>
        /// 应向款账龄
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="STypeID_"></param>
        /// <param name="starttime"></param>
        /// <param name="endtime"></param>
        /// <param name="BTypeID_"></param>
        /// <param name="dtTotal">总金额</param>
        /// <returns></returns>
        public override DataTable GetPayableListfz(string DbName, string STypeID_, string starttime, string endtime, string BTypeID_, ref DataTable dtTotal)
        {
            // Mirror of GetReceivableListfz. The only argument that changes is the second slot,
            // key 2143628 instead of 2142937, in both the totals call and the detail call.
            var l = new System.Collections.Generic.Dictionary<string, object>();
            l[StringTable.GetString2(2142901)] = StringTable.GetString2(1233571);
            l[StringTable.GetString2(2142918)] = StringTable.GetString2(2143628);
            l[StringTable.GetString2(2142958)] = "";
            l[StringTable.GetString2(2142977)] = BTypeID_;
            l[StringTable.GetString2(2142996)] = "";
            l[StringTable.GetString2(2143015)] = "";
            l[StringTable.GetString2(2143034)] = starttime;
            l[StringTable.GetString2(2143049)] = "";
            l[StringTable.GetString2(2143058)] = "";
            l[StringTable.GetString2(2135516)] = STypeID_;
            l[StringTable.GetString2(2143071)] = StringTable.GetString2(28461);
            l[StringTable.GetString2(2143092)] = 0;
            l[StringTable.GetString2(2143105)] = 0;
            l[StringTable.GetString2(2143124)] = 0;
            l[StringTable.GetString2(5388)] = 0;
            // dtTotal is replaced by a copy of the totals routine's table, as in the receivable
            // version.
            dtTotal = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table_fzye(StringTable.GetString2(2143143), dtTotal, l).Copy();

            // Despite its name, dt is the argument dictionary for the detail routine, not a table.
            var dt = new System.Collections.Generic.Dictionary<string, object>();
            dt[StringTable.GetString2(1615566)] = StringTable.GetString2(2143178);
            dt[StringTable.GetString2(2143183)] = StringTable.GetString2(2143628);
            dt[StringTable.GetString2(2143202)] = "";
            dt[StringTable.GetString2(2143221)] = BTypeID_;
            dt[StringTable.GetString2(2143240)] = "";
            dt[StringTable.GetString2(1489810)] = "";
            dt[StringTable.GetString2(2143259)] = "";
            dt[StringTable.GetString2(2143276)] = starttime;
            dt[StringTable.GetString2(2143299)] = endtime;
            dt[StringTable.GetString2(2143318)] = StringTable.GetString2(2997);
            dt[StringTable.GetString2(2143327)] = "";
            dt[StringTable.GetString2(2143340)] = "";
            dt[StringTable.GetString2(2143355)] = "";
            dt[StringTable.GetString2(2143368)] = "";
            dt[StringTable.GetString2(2143395)] = "";
            dt[StringTable.GetString2(2143408)] = "";
            dt[StringTable.GetString2(2143425)] = STypeID_;
            dt[StringTable.GetString2(2143071)] = StringTable.GetString2(28461);
            dt[StringTable.GetString2(2143442)] = StringTable.GetString2(13187);
            dt[StringTable.GetString2(2143465)] = StringTable.GetString2(3441);
            dt[StringTable.GetString2(2143478)] = StringTable.GetString2(3441);
            dt[StringTable.GetString2(2143503)] = StringTable.GetString2(2997);
            dt[StringTable.GetString2(2143524)] = "";
            dt[StringTable.GetString2(2143545)] = "";
            dt[StringTable.GetString2(5388)] = StringTable.GetString2(2143574);

            DataTable result = new DataTable();
            // The detail rows come from the same key-2143589 routine as receivables, with this
            // call's second slot changed.
            result = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table_erpfz(StringTable.GetString2(2143589), result, dt);
            if (result.Rows.Count > 0)
            {
                // The same key-41322 check empties the result.
                if (result.Rows[0][0].ToString() == StringTable.GetString2(41322))
                {
                    result = new DataTable();
                }
            }

            return result;

        }
        /// <summary>
        /// 预付款统计查询
        /// </summary>
        /// <returns></returns>
        public override DataTable GetXuyifang(string ename, string edate, string DbName)
        {
            DataTable dt = new DataTable();
            string strsql = "";
            string xuyi = "";
            string dats = "";
            // The ename filters are added only when ename is not blank. ename and edate are
            // embedded without QuoteSafe.
            if (ename.Trim() != "")
            {
                xuyi = StringTable.GetString2(1373063) + ename + StringTable.GetString2(4510);
                dats = StringTable.GetString2(1373096) + ename + StringTable.GetString2(3548);
            }
            // edate appears twice, once in each part of the query, and each part is followed by
            // its own ename fragment, xuyi or dats.
            strsql = StringTable.GetString2(1373135)
                + edate + StringTable.GetString2(3548)
                + xuyi + StringTable.GetString2(1373767)
                + edate + StringTable.GetString2(3548)
                + dats + StringTable.GetString2(1374061);


            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strsql.ToString(), dt);
        }
        /// <summary>
        /// 欠款统计最终实现
        /// </summary>
        /// <returns></returns>
        public override DataTable GetWeifang(string ename, string edate, string DbName)
        {
            DataTable dt = new DataTable();
            string strsql = "";
            string xuyi = "";
            string dats = "";
            string back = "";
            // A non-blank ename fills three filters: xuyi for the main query, back for the probe
            // query and dats for the long form.
            if (ename.Trim() != "")
            {
                xuyi = StringTable.GetString2(1374527) + ename + StringTable.GetString2(3548);
                back = StringTable.GetString2(1374564) + ename + StringTable.GetString2(3548);
                dats = StringTable.GetString2(1373096) + ename + StringTable.GetString2(3548);
            }
            // Runs a probe query first. Its outcome chooses which of three query shapes is
            // returned.
            string strsql2 = StringTable.GetString2(1374601)
                + edate + StringTable.GetString2(4510)
                + back + StringTable.GetString2(1374739);
            DataTable dt2 = new DataTable();
            dt2 = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strsql2.ToString(), dt2);
            if (dt2.Rows.Count > 0)
            {
                // Rows with a non-empty first cell select the long form, which embeds edate three
                // times and uses both xuyi and dats.
                if (dt2.Rows[0][0].ToString() != "")
                {
                    string strsql3 = StringTable.GetString2(1374776)
                       + xuyi + StringTable.GetString2(1375232)
                       + edate + StringTable.GetString2(1375271)
                       + edate + StringTable.GetString2(4510)
                       + dats + StringTable.GetString2(1375465)
                       + edate + StringTable.GetString2(1375841);
                    strsql = strsql3;
                }
                else
                {
                    // Rows with an empty first cell select a shorter form with edate once and no
                    // dats.
                    string strsql3 = StringTable.GetString2(1374776)
                        + xuyi + StringTable.GetString2(1376003)
                        + edate + StringTable.GetString2(1376040);
                    strsql = strsql3;
                }
            }
            else
            {
                // No rows at all select a third form that has its own prefix (key 1376368) and
                // ending.
                string strsql3 = StringTable.GetString2(1376368)
                    + xuyi + StringTable.GetString2(1376003)
                    + edate + StringTable.GetString2(1376826);
                strsql = strsql3;
            }

            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strsql.ToString(), dt);
        }
        /// <summary>
        /// 查询出库单表
        /// </summary>
        /// <returns></returns>
        public override DataTable GetATypeTotalDetailList(string DbName, string BeginDate, string EndDate, string STypeID_, string ATypeID_, string UserID, ref DataTable dtTotal)
        {
            // ANum, set by getUserPower, drives the condition below. dtTotal is not assigned by
            // this method.
            getUserPower(DbName, UserID, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);

            StringBuilder SqlText = new StringBuilder();
            int state = 5;
            string condition = "";
            string where_cn = "";
            if (UserID == StringTable.GetString2(28461))
            {
                condition = StringTable.GetString2(2149973);
            }
            //销售权限
            if (ANum == StringTable.GetString2(13187))
            {
                // ANum equal to the key-13187 string gives the key-2149973 condition and no user
                // filter. Any other value gives key 2149992 plus a filter with UserID between key
                // 2150272 and key 4510. This overrides whatever the UserID test above set.
                condition = StringTable.GetString2(2149973);
            }
            else
            {
                condition = StringTable.GetString2(2149992);
                where_cn = StringTable.GetString2(2150272) + UserID + StringTable.GetString2(4510);
            }


            SqlText = SqlText.Append(StringTable.GetString2(2150705));
            SqlText = SqlText.Append(StringTable.GetString2(2151315));
            SqlText = SqlText.Append(StringTable.GetString2(2151625));
            SqlText = SqlText.Append(StringTable.GetString2(2151759) + condition);
            // EndDate comes before BeginDate in both date fragments, and neither value is quoted.
            // where_cn follows the first date pair.
            SqlText = SqlText.Append(StringTable.GetString2(2151969) + EndDate + StringTable.GetString2(2152012) + BeginDate
                + StringTable.GetString2(4510) + where_cn + StringTable.GetString2(2152047));
            SqlText = SqlText.Append(StringTable.GetString2(2152162) + EndDate + StringTable.GetString2(2152012) + BeginDate + StringTable.GetString2(2152265));
            SqlText = SqlText.Append(StringTable.GetString2(2152280));
            // ATypeID_ is embedded twice, unquoted, and STypeID_ once, two fragments later.
            SqlText = SqlText.Append(StringTable.GetString2(2152488) + ATypeID_ + StringTable.GetString2(2152555) + ATypeID_ + StringTable.GetString2(151433));
            SqlText = SqlText.Append(StringTable.GetString2(2152576));
            SqlText = SqlText.Append(StringTable.GetString2(2152774) + STypeID_ + StringTable.GetString2(1388700));
            SqlText = SqlText.Append(StringTable.GetString2(2443495));
            DataTable value = new DataTable();
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(SqlText.ToString(), value);
        }
        /// <summary>
        /// 查询商品图片资料
        /// </summary>
        /// <param name="DbName"></param>
        /// <returns></returns>
        public override DataTable GetPhotoList(string DbName, string bdate, string edate, string imagetype, string userid, string btypeid, string sortid)
        {
            DataTable dt = new DataTable();

            string str_sql = "";

            string wherestp = "";
            string wheresql = "";

            if (sortid.Trim() == StringTable.GetString2(13187))
            {
                wherestp = StringTable.GetString2(1502392);
            }
            else if (sortid.Trim() == StringTable.GetString2(13187))
            {
                wherestp = StringTable.GetString2(1502451);
            }
            else if (sortid.Trim() == StringTable.GetString2(14402))
            {
                wherestp = StringTable.GetString2(1502510);
            }


            // The date clause is added when either date is non-blank and always embeds both. For
            // example, bdate "2" with edate "" puts an empty string in the end position.
            if (bdate.Trim() != "" || edate.Trim() != "")
            {
                wheresql = StringTable.GetString2(1502559) + bdate + StringTable.GetString2(1502642) + edate + StringTable.GetString2(3548);
            }

            // Business unit and user filters are each added to wheresql only when non-blank. They
            // are embedded unquoted.
            if (btypeid.Trim() != "")
            {
                wheresql = wheresql + StringTable.GetString2(1502659) + btypeid + StringTable.GetString2(3548);
            }


            //查找车间
            if (userid.Trim() != "")
            {
                wheresql = wheresql + StringTable.GetString2(1502692) + userid + StringTable.GetString2(3548);
            }
            // The image-type clause is placed before wheresql, directly after the key-2152906
            // prefix.
            if (imagetype.Trim() != "")
            {
                str_sql = StringTable.GetString2(1502727) + imagetype + StringTable.GetString2(3548);
            }
            // The final statement is key 2152906, then the optional image-type clause, then
            // wheresql, then key 2154236.
            str_sql = StringTable.GetString2(2152906) + str_sql + wheresql + StringTable.GetString2(2154236);




            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(str_sql, dt);
        }

        /// <summary>
        /// 会员新增积分
        /// </summary>
        /// <param name="DbName"></param>
        /// <returns></returns>
        public override String InsertVipCard(string DbName, Model.InsertVip back)
        {
            // Returns the new or existing member ID, the key-1506658 string when no ID can be
            // found, or the key-3441 string when anything throws.
            try
            {
                // list_parameter holds the member insert's named arguments. CardNO, Person, the
                // contact fields and STypeID come from the request, and most of the rest are
                // fixed.
                Dictionary<string, object> list_parameter = new Dictionary<string, object>();
                Dictionary<string, object> list_parameter_gstar = new Dictionary<string, object>();
                DataTable dt = new DataTable();
                list_parameter["CardID"] = StringTable.GetString2(2997);
                list_parameter["Person"] = back.Person;
                list_parameter["Mobile"] = back.Mobile;
                list_parameter["Birthday"] = back.Birthday;
                list_parameter["IDCard"] = back.IDCard;
                list_parameter["IntoDate"] = DateTime.Now.ToString(StringTable.GetString2(95115));
                list_parameter["Email"] = back.Email;
                list_parameter["SexType"] = back.SexType;
                list_parameter["Address"] = back.Address;
                list_parameter["Company"] = back.Company;
                list_parameter["Comment"] = back.Comment;
                list_parameter["HuJi"] = StringTable.GetString2(2997);
                list_parameter["FaLen"] = StringTable.GetString2(2997);
                list_parameter["Contact"] = StringTable.GetString2(2997);
                list_parameter["Zhengjian"] = StringTable.GetString2(2997);
                // The stored password is SysPassWord applied to the posted one with mode 1.
                list_parameter["PWD"] = ReportPhoneInterface.SysPassWord(back.PWD, 1);
                list_parameter[StringTable.GetString2(1618107)] = "";
                list_parameter[StringTable.GetString2(1618122)] = "";
                list_parameter[StringTable.GetString2(1618137)] = "";
                list_parameter[StringTable.GetString2(1618152)] = "";
                list_parameter[StringTable.GetString2(1618167)] = "";
                list_parameter["STypeID"] = back.STypeID;
                list_parameter["CardNO"] = back.CardNO;
                list_parameter["CardType"] = back.CardTypeID;
                list_parameter["DateLine"] = DateTime.Now.ToString(StringTable.GetString2(95115));
                list_parameter["UnitRate4"] = StringTable.GetString2(13187);
                list_parameter[StringTable.GetString2(2126755)] = StringTable.GetString2(2126774);
                // Pinyin is derived from Person by GetChineseSpell.Convert rather than taken from
                // the request.
                list_parameter["Pinyin"] = GetChineseSpell.Convert(back.Person);
                list_parameter["HYQY"] = StringTable.GetString2(2997);
                list_parameter["HYZK"] = StringTable.GetString2(2997);
                list_parameter[StringTable.GetString2(97233)] = "";
                list_parameter[StringTable.GetString2(2126856)] = "";
                list_parameter[StringTable.GetString2(2126871)] = "";
                list_parameter[StringTable.GetString2(2126898)] = "";
                list_parameter[StringTable.GetString2(2126915)] = "";
                list_parameter[StringTable.GetString2(2126940)] = StringTable.GetString2(14213);
                list_parameter[StringTable.GetString2(2126967)] = back.SexType;
                list_parameter[StringTable.GetString2(2126982)] = "";
                list_parameter[StringTable.GetString2(2127005)] = "";
                list_parameter[StringTable.GetString2(2127028)] = "";
                list_parameter[StringTable.GetString2(2127051)] = "";
                list_parameter[StringTable.GetString2(2127074)] = "";

                try
                {
                    // A failing insert is swallowed, leaving dt empty, which sends the flow into
                    // the lookup branch below.
                    dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table_erp(StringTable.GetString2(2127097), dt, list_parameter).Copy();
                }
                catch
                {
                }

                //如果可以成功添加则
                string str_va = "";
                // A returned row means the insert produced the member; its first cell, trimmed, is
                // the member ID.
                if (dt.Rows.Count > 0)
                {
                    str_va = dt.Rows[0][0].ToString().Trim();
                    if (!string.IsNullOrEmpty(back.Graph))
                    {
                        // The photo is decoded from Base64 and written with the ID between key
                        // 2127254 and key 2127345. Invalid Base64 throws to the outer catch, so
                        // the method returns the key-3441 string even though the member was
                        // inserted.
                        byte[] bytp = Convert.FromBase64String(back.Graph);
                        string str = StringTable.GetString2(2127254) + str_va + StringTable.GetString2(2127345);
                        int ii = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Writre(str, bytp);
                    }
                }
                else
                {
                    // With no insert row, an existing member is searched for by quoted CardNO and
                    // Person, and its first cell becomes the ID.
                    string str_sql_ms = StringTable.GetString2(2127128) + QuoteSafe(back.CardNO) + StringTable.GetString2(2127217)
                        + QuoteSafe(back.Person) + StringTable.GetString2(3548);

                    DataTable dtt = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(str_sql_ms).Tables[0];

                    if (dtt.Rows.Count > 0)
                    {
                        str_va = dtt.Rows[0][0].ToString();
                        //更改头像
                        if (!string.IsNullOrEmpty(back.Graph))
                        {
                            // The MemoryStream and BinaryReader pass returns the same bytes that
                            // were decoded. The photo is then written with the same statement
                            // shape used for a new member.
                            byte[] bytp = Convert.FromBase64String(back.Graph);
                            System.IO.MemoryStream m2 = new System.IO.MemoryStream(bytp);

                            System.IO.BinaryReader binReaders = new System.IO.BinaryReader(m2);
                            bytp = binReaders.ReadBytes(Convert.ToInt32(m2.Length));//转换为字节流
                            string str = StringTable.GetString2(2127254) + str_va + StringTable.GetString2(2127345);//sql语句
                            int ii = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Writre(str, bytp);
                        }
                    }
                    else
                    {
                        str_va = "";
                    }
                }
                // An empty ID, from neither insert nor lookup, returns the key-1506658 string
                // instead.
                if (str_va.Trim() == "")
                {
                    return StringTable.GetString2(1506658);
                }
                dt.Dispose();
                return str_va;
            }
            catch
            {
                // Any exception in the steps above ends here with the key-3441 string, including
                // ones raised after a successful insert.
                return StringTable.GetString2(3441);
            }
        }

        /// <summary>
        /// Converts the value with Convert.ToString, where a null object gives "", and doubles each
        /// single quote. For example, O'Neil becomes O''Neil, so the value can sit inside a quoted
        /// SQL literal. Nothing else is escaped.
        /// </summary>
        private static string QuoteSafe(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }
    }
}
