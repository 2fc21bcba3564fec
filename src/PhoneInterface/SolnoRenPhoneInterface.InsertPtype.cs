/*
 * Adds a product from a JSON request to the database named by DbName and returns either the new
 * record's key or a string-table message. The request is deserialized into InsertP and checked for
 * an existing code or barcode. It is then turned into a large field dictionary and written through
 * sql_table_solnoren92. The new row is found again by code and name, and its first column becomes
 * the key that ties the follow-up writes together: barcode row, colour and size rows, price rows
 * and an optional image.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using DBUtility;
using DBUtility.DBManager;
using System.Data.SqlClient;
using System.Drawing;
using System.Web;
using System.IO;
using Support;
namespace DBUtility.PhoneInterface
{ 
    //客户端II版协议6.6
    partial class SolnoRenPhoneInterface : BasePhoneInterface
    {

        //发送商品信息
        public override string InsertPtype(string DbName, string BelratorValue)
        {
            // addTable maps column names from the string table to values. It is replaced with a
            // fresh dictionary before each later write, so no field from one insert leaks into the
            // next.
            Dictionary<string, object> addTable = new Dictionary<string, object>();
            DataTable dt = new DataTable();
            // Malformed JSON throws here, outside any try block, so the exception reaches the
            // caller. Later code reads members such as ColorIdList.Length directly, which throws
            // when the payload omits them.
            Model.JsonClass.InsertP json = (Model.JsonClass.InsertP)Newtonsoft.Json.JsonConvert.DeserializeObject(BelratorValue, typeof(Model.JsonClass.InsertP));
            #region 特殊设置,这部分仅用于管理输入。
            // Both duplicate checks run only when UserCode is non-empty, and each reads a count
            // from the first cell of its result. Any exception inside, such as a null UserCode or
            // an empty result, is swallowed, and the insert continues as if no duplicate were
            // found.
            try
            {

                if (json.UserCode.ToString() != "")//编号判断
                {
                    // The code is passed through EscapeSql before being spliced between two fixed
                    // SQL fragments. A count above zero returns the matching message before
                    // anything is written.
                    string sql = StringTable.GetString2(2107094) + EscapeSql(json.UserCode.ToString()) + StringTable.GetString2(4510);
                    DataTable dt1 = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
                    if (int.Parse(dt1.Rows[0][0].ToString()) > 0)
                    {
                        return StringTable.GetString2(2164882);
                    }


                    // The barcode count runs only inside the UserCode branch, so a request with an
                    // empty code skips this check too. A clash returns a different message from
                    // the code clash. The same message is returned later when the inserted row's
                    // key already has a barcode.
                    sql = StringTable.GetString2(2107216) + EscapeSql(json.Barcode) + StringTable.GetString2(151433);
                    dt1 = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
                    if (int.Parse(dt1.Rows[0][0].ToString()) > 0)
                    {
                        return StringTable.GetString2(2107311);
                    }
                }
            }
            catch
            {

            }
            #endregion
            #region 处理带三的ID 已及条码属性。
            // Sizegroupid ends up as the first cell of a lookup keyed by IsClothes. It takes the
            // fallback entry when that lookup finds no row or an empty value.
            string Sizegroupid = "";
            string IsClothes = "";
            // BarPlan is compared against three string-table entries, and each selects a different
            // IsClothes value. Any other BarPlan leaves IsClothes empty, and the lookup below
            // still runs with it.
            if (json.BarPlan == StringTable.GetString2(13187))
            {
                IsClothes = StringTable.GetString2(2107338);
            }
            else if (json.BarPlan == StringTable.GetString2(14213))
            {
                IsClothes = StringTable.GetString2(2107343);
            }
            else if (json.BarPlan == StringTable.GetString2(14402))
            {
                IsClothes = StringTable.GetString2(2107360);
            }
            // IsClothes can hold only one of the three fixed entries or an empty string, so this
            // query text is built solely from string-table pieces.
            DataTable dta = SQLDBManger.getDbHelper(DbName).Query(StringTable.GetString2(2107377) + IsClothes + StringTable.GetString2(75)).Tables[0];

            // Example: a lookup with no row, and a row whose first cell is empty, both give the
            // same fallback entry that serves as the default value throughout this method.
            if (dta.Rows.Count > 0)
            {
                if (dta.Rows[0][0].ToString() != "")
                {
                    Sizegroupid = dta.Rows[0][0].ToString();
                }
                else
                {
                    Sizegroupid = StringTable.GetString2(13187);
                }
            }
            else
            {
                Sizegroupid = StringTable.GetString2(13187);
            }
            #endregion

            #region 第二部分处理
            // UID2 starts as the default entry, and every branch below assigns that same entry. It
            // is therefore written as the default whatever the colour and size lists contain.
            string UID2 = StringTable.GetString2(13187);
            if (json.ColorIdList.Length == 0 && json.SizeIdList.Length == 0)
            {
                UID2 = StringTable.GetString2(13187);
            }
            else if (json.ColorIdList.Length == 0 && !(json.SizeIdList.Length == 0))
            {
                UID2 = StringTable.GetString2(13187);
            }
            else if (!(json.ColorIdList.Length == 0) && json.SizeIdList.Length == 0)
            {
                UID2 = StringTable.GetString2(13187);
            }
            else if (!(json.ColorIdList.Length == 0) && !(json.SizeIdList.Length == 0))
            {
                UID2 = StringTable.GetString2(13187);
            }
            #endregion
            // This Barcode is the attribute-configuration value for the main row. The scanned
            // barcode stays in json.Barcode and is written separately.
            string Barcode = StringTable.GetString2(2997);
            // Blank or whitespace-only lists are replaced with the default entry so the
            // comparisons below can test for it. The colour and size loops later read these
            // replaced strings, so a blank list from the client is written there as one default
            // item.
            if (json.ColorIdList.ToString().Trim().Equals(""))
            {
                json.ColorIdList = StringTable.GetString2(13187);
            }
            if (json.SizeIdList.ToString().Trim().Equals(""))
            {
                json.SizeIdList = StringTable.GetString2(13187);
            }
            #region 从木升级--- 标准化条码
            // Barcode depends on which lists equal the default entry, using the same three entries
            // BarPlan is tested against. Both default gives one entry and only colour default
            // gives a second. Only size default gives the default entry itself, and both set keeps
            // the initial value.
            if (json.ColorIdList.Equals(StringTable.GetString2(13187)))
            {
                if (json.SizeIdList.Equals(StringTable.GetString2(13187)))
                {
                    Barcode = StringTable.GetString2(14402);
                }
                else
                {
                    Barcode = StringTable.GetString2(14213);
                }
            }
            else
            {
                if (json.SizeIdList.Equals(StringTable.GetString2(13187)))
                {
                    Barcode = StringTable.GetString2(13187);
                }
            }
            #endregion

            #region 新增数据
            // Main product row. Values from the request go into the dictionary as they are, with
            // no EscapeSql call, unlike the hand-built queries elsewhere in this method.
            addTable[StringTable.GetString2(1299615)] = json.Parid;
            addTable[StringTable.GetString2(1290810)] = StringTable.GetString2(2107476);
            addTable[StringTable.GetString2(29313)] = json.FullName; //全称
            addTable[StringTable.GetString2(1290847)] = json.NamePy; //拼音              
            addTable[StringTable.GetString2(249565)] = json.UserCode;
            addTable[StringTable.GetString2(1290856)] = json.Standard;//规格 
            addTable[StringTable.GetString2(1290873)] = json.Type;//型号
            addTable[StringTable.GetString2(1290882)] = json.Area;//产地 id
            addTable[StringTable.GetString2(1617680)] = json.Unit1;
            addTable[StringTable.GetString2(1617691)] = json.Unit2;
            addTable[StringTable.GetString2(1290910)] = StringTable.GetString2(13187);
            addTable[StringTable.GetString2(1290929)] = json.UnitRate3; //小单位2进率


            # region 单价处理
            // Sale prices are stored as given, even when empty. Only RetailPrice and LowSalePrice
            // fall back to a fixed entry when the request sends an empty string.
            addTable[StringTable.GetString2(1617702)] = json.SalePrice1;
            addTable[StringTable.GetString2(1617721)] = json.SalePrice2;
            addTable[StringTable.GetString2(1617740)] = json.SalePrice3;
            addTable[StringTable.GetString2(1617759)] = json.SalePrice4; //小单位2售价
            addTable[StringTable.GetString2(2107487)] = json.RetailPrice == "" ? StringTable.GetString2(2997) : json.RetailPrice;   //单价
            addTable[StringTable.GetString2(2107510)] = json.LowSalePrice == "" ? StringTable.GetString2(2997) : json.LowSalePrice; //成本价
            #endregion
            addTable[StringTable.GetString2(1617778)] = StringTable.GetString2(13187);
            addTable[StringTable.GetString2(1617797)] = StringTable.GetString2(13187);
            addTable[StringTable.GetString2(1617812)] = StringTable.GetString2(2997);
            addTable[StringTable.GetString2(29576)] = json.Comment; //备注
            addTable[StringTable.GetString2(1617829)] = json.NamePy; //简拼
            addTable[StringTable.GetString2(2107527)] = json.Barcode; //条码
            // Two size-group fields are written: this one copies json.Sizegroupid from the
            // request, while the later one stores the Sizegroupid looked up above.
            addTable[StringTable.GetString2(2107542)] = json.Sizegroupid;//款展规格
            addTable[StringTable.GetString2(2107565)] = UID2;    //固定值
            addTable[StringTable.GetString2(2107590)] = StringTable.GetString2(2997);
            addTable[StringTable.GetString2(2107609)] = Sizegroupid;
            addTable[StringTable.GetString2(2107626)] = Barcode; //属性配置
            addTable[StringTable.GetString2(2107635)] = "";
            addTable[StringTable.GetString2(2107650)] = "";
            addTable[StringTable.GetString2(2107667)] = "";
            addTable[StringTable.GetString2(2107680)] = "";
            addTable[StringTable.GetString2(2107697)] = "";
            addTable[StringTable.GetString2(2107706)] = "";
            addTable[StringTable.GetString2(2107717)] = "";
            addTable[StringTable.GetString2(2107726)] = StringTable.GetString2(13187);
            addTable[StringTable.GetString2(2107743)] = StringTable.GetString2(13187);
            addTable[StringTable.GetString2(2107762)] = StringTable.GetString2(13187);
            addTable[StringTable.GetString2(2107781)] = StringTable.GetString2(13187);
            addTable[StringTable.GetString2(3831)] = "";
            // Stores a date 90 days after now, and further down the current time, both formatted
            // with the same string-table format entry. DateTime.Now reads the server's local
            // clock.
            addTable[StringTable.GetString2(2107800)] = DateTime.Now.AddDays(90).ToString(StringTable.GetString2(95115));


            // These receive the lists after the default substitution above, so an empty list from
            // the client is saved as the default entry.
            addTable[StringTable.GetString2(2107838)] = json.ColorIdList;
            addTable[StringTable.GetString2(2107861)] = json.SizeIdList;

            addTable[StringTable.GetString2(2107882)] = StringTable.GetString2(2997);
            addTable[StringTable.GetString2(2107891)] = StringTable.GetString2(2997);
            addTable[StringTable.GetString2(2107900)] = StringTable.GetString2(2997);
            addTable[StringTable.GetString2(2107909)] = StringTable.GetString2(2997);
            addTable[StringTable.GetString2(2107918)] = DateTime.Now.ToString(StringTable.GetString2(95115));
            addTable[StringTable.GetString2(96681)] = json.BTypeID;//批次Id
            addTable[StringTable.GetString2(2107937)] = StringTable.GetString2(14402);
            addTable[StringTable.GetString2(1618107)] = "";
            addTable[StringTable.GetString2(1618122)] = "";
            addTable[StringTable.GetString2(1618137)] = "";
            addTable[StringTable.GetString2(1618152)] = "";
            addTable[StringTable.GetString2(1618167)] = "";
            addTable[StringTable.GetString2(2107958)] = StringTable.GetString2(2997);
            addTable[StringTable.GetString2(2107979)] = StringTable.GetString2(13187);
            addTable[StringTable.GetString2(2107994)] = StringTable.GetString2(13187);
            addTable[StringTable.GetString2(2108011)] = StringTable.GetString2(13187);
            addTable[StringTable.GetString2(2108024)] = StringTable.GetString2(13187);
            addTable[StringTable.GetString2(2108043)] = StringTable.GetString2(2997);
            addTable[StringTable.GetString2(2108068)] = StringTable.GetString2(2997);
            addTable[StringTable.GetString2(2108093)] = StringTable.GetString2(2997);
            addTable[StringTable.GetString2(2108118)] = StringTable.GetString2(2997);
            addTable[StringTable.GetString2(2108143)] = StringTable.GetString2(2997);
            addTable[StringTable.GetString2(2108168)] = StringTable.GetString2(2997);
            addTable[StringTable.GetString2(2108193)] = StringTable.GetString2(2997);
            addTable[StringTable.GetString2(2108218)] = StringTable.GetString2(2997);

            // The main insert goes through sql_table_solnoren92 with a table name from the string
            // table, and its returned table is copied into dt. Control always continues to the
            // lookup below, which is how the method learns whether a row now exists.
            dt = SQLDBManger.getDbHelper(DbName).sql_table_solnoren92(StringTable.GetString2(2108275), dt, addTable).Copy();
            #endregion
            string guid = "";
            // Finds the inserted row by UserCode and FullName, both escaped. The first column of
            // the first result serves as the row key for every later write and is the method's
            // normal return value.
            string sqlBarcode = StringTable.GetString2(1292084) + EscapeSql(json.UserCode) + StringTable.GetString2(1292167) + EscapeSql(json.FullName) + StringTable.GetString2(3548);
            DataTable dtBarcode = SQLDBManger.getDbHelper(DbName).Query(sqlBarcode).Tables[0];
            // Exactly one match is required for the follow-up writes. Any other count skips them
            // and goes straight to the final return.
            if (dtBarcode.Rows.Count == 1)
            {
                // Reuses the barcode-count fragment with the row key spliced in twice; the key
                // comes from the database, not the request. A positive count returns the barcode
                // clash message, and by then the main row has already been inserted.
                string boolSqlBarcode = StringTable.GetString2(2107216) + dtBarcode.Rows[0][0].ToString() + StringTable.GetString2(2108294) + dtBarcode.Rows[0][0].ToString() + StringTable.GetString2(4510);
                DataTable boolDtBarcodes = SQLDBManger.getDbHelper(DbName).Query(boolSqlBarcode).Tables[0];
                if (int.Parse(boolDtBarcodes.Rows[0][0].ToString()) > 0)
                {
                    guid = StringTable.GetString2(2107311);
                    return guid;
                }

                else
                {



                    // 编号新增
                    try
                    {
                        // Barcode row for the new key. Colour and size fall back to the default
                        // entry when empty, and many flag fields get a fixed entry. Failures here
                        // are swallowed and the result of sql_table_runfz is not checked, so the
                        // colour, size and price steps still run.
                        addTable = new Dictionary<string, object>();
                        addTable[StringTable.GetString2(2107609)] = Sizegroupid;
                        addTable[StringTable.GetString2(2108354)] = dtBarcode.Rows[0][0].ToString();
                        addTable[StringTable.GetString2(2107626)] = StringTable.GetString2(2997);
                        addTable[StringTable.GetString2(2107527)] = json.Barcode;
                        addTable[StringTable.GetString2(2107838)] = json.ColorIdList.ToString() == "" ? StringTable.GetString2(13187) : json.ColorIdList.ToString();
                        addTable[StringTable.GetString2(2107861)] = json.SizeIdList == "" ? StringTable.GetString2(13187) : json.SizeIdList.ToString();
                        addTable[StringTable.GetString2(2108043)] = StringTable.GetString2(2997);
                        addTable[StringTable.GetString2(2108068)] = StringTable.GetString2(2997);
                        addTable[StringTable.GetString2(2108093)] = StringTable.GetString2(2997);
                        addTable[StringTable.GetString2(2108118)] = StringTable.GetString2(2997);
                        addTable[StringTable.GetString2(2108143)] = StringTable.GetString2(2997);
                        addTable[StringTable.GetString2(2108168)] = StringTable.GetString2(2997);
                        addTable[StringTable.GetString2(2108193)] = StringTable.GetString2(2997);
                        addTable[StringTable.GetString2(2108218)] = StringTable.GetString2(2997);
                        addTable[StringTable.GetString2(2162284)] = StringTable.GetString2(2997);
                        addTable[StringTable.GetString2(2162309)] = StringTable.GetString2(2997);
                        addTable[StringTable.GetString2(2162336)] = StringTable.GetString2(2997);
                        addTable[StringTable.GetString2(2162363)] = StringTable.GetString2(2997);
                        addTable[StringTable.GetString2(2162390)] = StringTable.GetString2(2997);
                        addTable[StringTable.GetString2(2162417)] = StringTable.GetString2(2997);
                        addTable[StringTable.GetString2(2162444)] = StringTable.GetString2(2997);
                        addTable[StringTable.GetString2(2162471)] = StringTable.GetString2(2997);
                        addTable[StringTable.GetString2(1617606)] = "";
                        addTable[StringTable.GetString2(7214)] = "";
                        addTable[StringTable.GetString2(2163134)] = StringTable.GetString2(2997);
                        bool tag7 = SQLDBManger.getDbHelper(DbName).sql_table_runfz(StringTable.GetString2(2108369), addTable);
                    }
                    catch
                    {

                    }

                }
                #region 服装属性

                try
                {
                    // Colour rows: each item is escaped and placed between the row key and a
                    // closing fragment. When the list contains the separator entry, it is split on
                    // commas and each piece gets its own insert. For example, "3,7" writes one row
                    // for "3" and one for "7". Otherwise the whole list is written as one item.
                    if (json.ColorIdList.Trim().Length > 0)
                    {
                        if (json.ColorIdList.Contains(StringTable.GetString2(64)))
                        {
                            string[] item = json.ColorIdList.Split(',');
                            for (int i = 0; i < item.Length; i++)
                            {
                                int r = SQLDBManger.getDbHelper(DbName).ExecuteSql(StringTable.GetString2(2108402) + dtBarcode.Rows[0][0].ToString() + StringTable.GetString2(13943) + EscapeSql(item[i].ToString()) + StringTable.GetString2(2108552));
                            }
                        }
                        else
                        {
                            int r = SQLDBManger.getDbHelper(DbName).ExecuteSql(StringTable.GetString2(2108402) + dtBarcode.Rows[0][0].ToString() + StringTable.GetString2(13943) +
                                EscapeSql(json.ColorIdList) + StringTable.GetString2(2108552));
                        }
                    }

                }
                catch
                {

                }
                #endregion
                #region 服装属性
                try
                {
                    // Size rows follow the colour pattern with a different leading fragment. An
                    // exception inside the loop abandons the remaining items but not the rest of
                    // the method.
                    if (json.SizeIdList.Trim().Length > 0)
                    {
                        if (json.SizeIdList.Contains(StringTable.GetString2(64)))
                        {
                            string[] item = json.SizeIdList.Split(',');
                            for (int i = 0; i < item.Length; i++)
                            {

                                int r = SQLDBManger.getDbHelper(DbName).ExecuteSql(StringTable.GetString2(2108571) + dtBarcode.Rows[0][0].ToString() + StringTable.GetString2(13943) +
                                EscapeSql(item[i].ToString()) + StringTable.GetString2(2108552));
                            }

                        }
                        else
                        {
                            int r = SQLDBManger.getDbHelper(DbName).ExecuteSql(StringTable.GetString2(2108571) + dtBarcode.Rows[0][0].ToString() + StringTable.GetString2(13943) +
                                EscapeSql(json.SizeIdList) + StringTable.GetString2(2108552));
                        }
                    }

                }
                catch
                {

                }
                #endregion

                #region 生成对应价
                try
                {
                    // Runs a fixed query. When it returns rows, one named column of the first row
                    // is paired with a fixed entry and written through sql_table_runfzz. Any
                    // failure in this step is ignored.
                    string sqllast = StringTable.GetString2(2163165);
                    DataTable dtlast = SQLDBManger.getDbHelper(DbName).Query(sqllast).Tables[0];
                    if (dtlast.Rows.Count > 0)
                    {
                        addTable = new Dictionary<string, object>();
                        addTable[StringTable.GetString2(1615566)] = StringTable.GetString2(40200);
                        addTable[StringTable.GetString2(2163260)] = dtlast.Rows[0][StringTable.GetString2(1233582)].ToString();
                        bool tag5 = SQLDBManger.getDbHelper(DbName).sql_table_runfzz(StringTable.GetString2(2163281), addTable);
                    }
                }
                catch
                {

                }
                #endregion
                // This write sits outside any try block. An exception from sql_table_runfz here
                // propagates to the caller after the barcode, colour and size rows have already
                // been written.
                addTable = new Dictionary<string, object>();
                addTable[StringTable.GetString2(17865)] = dtBarcode.Rows[0][0].ToString();
                bool tag8 = SQLDBManger.getDbHelper(DbName).sql_table_runfz(StringTable.GetString2(2108717), addTable);
                #region 生成三级价

                // Each non-empty price gets its own insert into the same table, holding a type
                // entry, the row key and the price text. For example, RetailPrice "12" and
                // SalePrice1 "10" with the other prices empty write two rows. None of these price
                // writes is wrapped in try.
                if (json.RetailPrice != "")
                {
                    addTable = new Dictionary<string, object>();
                    addTable[StringTable.GetString2(2108750)] = StringTable.GetString2(1232660); //类型
                    addTable[StringTable.GetString2(279859)] = dtBarcode.Rows[0][0].ToString();
                    addTable[StringTable.GetString2(3622)] = json.RetailPrice;
                    bool tag6 = SQLDBManger.getDbHelper(DbName).sql_table_runfzz(StringTable.GetString2(2108773), addTable);
                }

                if (json.SalePrice1 != "")
                {
                    addTable = new Dictionary<string, object>();
                    addTable[StringTable.GetString2(2108750)] = StringTable.GetString2(2108806); //类型
                    addTable[StringTable.GetString2(279859)] = dtBarcode.Rows[0][0].ToString();
                    addTable[StringTable.GetString2(3622)] = json.SalePrice1;
                    bool tag6 = SQLDBManger.getDbHelper(DbName).sql_table_runfzz(StringTable.GetString2(2108773), addTable);
                }

                if (json.SalePrice2 != "")
                {
                    addTable = new Dictionary<string, object>();
                    addTable[StringTable.GetString2(2108750)] = StringTable.GetString2(2108817); //类型
                    addTable[StringTable.GetString2(279859)] = dtBarcode.Rows[0][0].ToString();
                    addTable[StringTable.GetString2(3622)] = json.SalePrice2;
                    bool tag6 = SQLDBManger.getDbHelper(DbName).sql_table_runfzz(StringTable.GetString2(2108773), addTable);
                }

                if (json.SalePrice3 != "")
                {
                    addTable = new Dictionary<string, object>();
                    addTable[StringTable.GetString2(2108750)] = StringTable.GetString2(2108828); //类型
                    addTable[StringTable.GetString2(279859)] = dtBarcode.Rows[0][0].ToString();
                    addTable[StringTable.GetString2(3622)] = json.SalePrice3;
                    bool tag6 = SQLDBManger.getDbHelper(DbName).sql_table_runfzz(StringTable.GetString2(2108773), addTable);
                }
                if (json.SalePrice4 != "")
                {
                    addTable = new Dictionary<string, object>();
                    addTable[StringTable.GetString2(2108750)] = StringTable.GetString2(2108839); //类型
                    addTable[StringTable.GetString2(279859)] = dtBarcode.Rows[0][0].ToString();
                    addTable[StringTable.GetString2(3622)] = json.SalePrice4;
                    bool tag6 = SQLDBManger.getDbHelper(DbName).sql_table_runfzz(StringTable.GetString2(2108773), addTable);
                }
                // SalePrice5 and BuyPrice1 are stored only as these price rows. The main row's
                // price columns take SalePrice1 to SalePrice4, RetailPrice and LowSalePrice.
                if (json.SalePrice5 != "")
                {
                    addTable = new Dictionary<string, object>();
                    addTable[StringTable.GetString2(2108750)] = StringTable.GetString2(2108850); //类型
                    addTable[StringTable.GetString2(279859)] = dtBarcode.Rows[0][0].ToString();
                    addTable[StringTable.GetString2(3622)] = json.SalePrice5;
                    bool tag6 = SQLDBManger.getDbHelper(DbName).sql_table_runfzz(StringTable.GetString2(2108773), addTable);
                }
                if (json.BuyPrice1 != "")
                {
                    addTable = new Dictionary<string, object>();
                    addTable[StringTable.GetString2(2108750)] = StringTable.GetString2(2108861); //类型
                    addTable[StringTable.GetString2(279859)] = dtBarcode.Rows[0][0].ToString();
                    addTable[StringTable.GetString2(3622)] = json.BuyPrice1;
                    bool tag6 = SQLDBManger.getDbHelper(DbName).sql_table_runfzz(StringTable.GetString2(2108773), addTable);
                }
                #endregion
                #region 如存在图片则上传图片
                // Image handling runs only for a non-empty Img string, which must be Base64.
                // Decode, image or file errors end the first block through its catch without
                // changing the return value.
                if (json.Img != "")
                {

                    try
                    {
                        // Decodes the image and saves it under a folder below the application
                        // root. It then reads a file back from disk and stores those bytes through
                        // Writre, updating an existing row for the key or inserting a new one.
                        byte[] imgBytesIn = Convert.FromBase64String(json.Img);
                        MemoryStream ms = new MemoryStream(imgBytesIn);
                        Bitmap _backgroundImage = (Bitmap)Image.FromStream(ms);
                        string strPath = HttpRuntime.AppDomainAppPath + StringTable.GetString2(1288312);
                        if (!Directory.Exists(strPath))
                        {
                            DirectoryInfo dictoryInfo = Directory.CreateDirectory(strPath);
                        }
                        // The file name is FullName followed by UserCode. A character that is
                        // invalid in a file name throws, the outer catch absorbs it, and the
                        // product key is still returned.
                        string imageName = json.FullName + json.UserCode;
                        if (imageName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                        {
                            throw new ArgumentException("imageName");
                        }
                        string schemePath = HttpRuntime.AppDomainAppPath + StringTable.GetString2(1288341) + json.FullName + json.UserCode + StringTable.GetString2(1288393);
                        string fileSavePath = StringTable.GetString2(1288402) + json.FullName + json.UserCode + StringTable.GetString2(1288393);  //图片保存路径
                        // Saving resolves a relative path through HttpContext.Current, so this
                        // step needs an active web request.
                        _backgroundImage.Save(HttpContext.Current.Server.MapPath(fileSavePath));
                        _backgroundImage.Dispose();
                        // The bytes stored below come from schemePath, which is built from the
                        // application root and a different string-table folder entry than the save
                        // path above.
                        FileStream fs = new FileStream(schemePath, FileMode.Open);
                        byte[] byData = new byte[(int)fs.Length];
                        BinaryReader br = new BinaryReader(fs);
                        byData = br.ReadBytes(Convert.ToInt32(fs.Length));
                        br.Close();
                        fs.Close();
                        try
                        {
                            // Checks for an existing image row for the key, with the literal 1 as
                            // a second criterion. A found row gets an update statement; otherwise
                            // an insert is formatted with the key, 1 and the current time. Either
                            // statement goes to Writre with the file bytes.
                            string seliforvbb = StringTable.GetString2(1288433) + dtBarcode.Rows[0][0].ToString() + StringTable.GetString2(1288534) + 1 + StringTable.GetString2(4510);
                            DataTable negatetable = SQLDBManger.getDbHelper(DbName).Query(seliforvbb).Tables[0];
                            if (negatetable.Rows.Count > 0)
                            {
                                seliforvbb = StringTable.GetString2(1288569) + dtBarcode.Rows[0][0].ToString() + StringTable.GetString2(1288696) + 1 + StringTable.GetString2(4510);
                            }
                            else
                            {
                                seliforvbb = string.Format(StringTable.GetString2(1288731), dtBarcode.Rows[0][0].ToString(), 1, DateTime.Now.ToString());
                            }
                            int n = SQLDBManger.getDbHelper(DbName).Writre(seliforvbb, byData);
                        }
                        catch
                        { }
                    }
                    catch (System.Exception ex)
                    {
                    }

                    try
                    {
                        // A second image step, independent of the first: it decodes Img again and
                        // runs one statement keyed by the row key. It then runs a statement that
                        // passes the raw bytes as a SqlParameter instead of splicing them into the
                        // text.
                        byte[] imgBytesIn2 = Convert.FromBase64String(json.Img);   //baseES64 TO byte[]
                        SqlParameter[] parameter = new SqlParameter[]{
                    new SqlParameter(StringTable.GetString2(3180),imgBytesIn2)
                    };
                        string sqlOther = StringTable.GetString2(2108874) + dtBarcode.Rows[0][0].ToString() + StringTable.GetString2(97386);
                        int seliforvbbt = SQLDBManger.getDbHelper(DbName).ExecuteSql(sqlOther);
                        string seliforvb = StringTable.GetString2(2108961) + dtBarcode.Rows[0][0].ToString() + StringTable.GetString2(2109034) + dtBarcode.Rows[0][0].ToString() + StringTable.GetString2(75);
                        int insert = SQLDBManger.getDbHelper(DbName).ExecuteSql(seliforvb.ToString(), parameter);
                    }
                    catch
                    {

                    }



                    #endregion
                }

                // The normal path returns the row key found after the insert, taken from the
                // database rather than generated here, even though the variable is named guid.
                guid = dtBarcode.Rows[0][0].ToString();
                return guid;
            }
            else
            {
                // Reached when the lookup did not return exactly one row. The first cell is still
                // read and returned, and none of the follow-up writes has run.
                guid = dtBarcode.Rows[0][0].ToString();
                return guid;
            }
        }
    }
}
