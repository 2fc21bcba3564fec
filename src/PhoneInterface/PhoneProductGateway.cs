/*
 * Inserts and updates clothing product records, and runs two report queries, against the database
 * that SQLDBManger.getDbHelper returns for DbName. InsertPtype and UpdatePtypeFZ deserialize a
 * JSON payload and check for duplicate codes. They derive a sort id from fbardata_list and a
 * barcode-type code from the color and size lists, then write the product through named routines.
 * After that they add barcode rows, color and size links, labelled price rows and, when an image
 * is sent, a base64 photo that is saved to disk and to PtypePhoto. Many of these follow-up steps
 * sit in empty catch blocks, so a failure in one is silent and later steps still run.
 * GetVipCardConsumption and GetFZFZGetBillCourse build a WHERE fragment from optional filters and
 * return the query result as a DataTable. SqlText quotes text for every public method, and
 * IsInsideFolder guards both photo-saving paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Text.RegularExpressions;
using Model.JsonClass;
using DBUtility.DBManager;
using Newtonsoft.Json;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Web;


namespace DBUtility.PhoneInterface
{
    /// <summary>
    /// Holds no fields of its own, so no state carries over between calls. Every database step asks
    /// SQLDBManger.getDbHelper(DbName) again, so each method works only on the database named by
    /// its DbName argument.
    /// </summary>
    class PhoneProductGateway : SolnoRenPhoneInterface
    {
        public PhoneProductGateway()
        {
        }

        /// <summary>
        /// 转义拼入SQL的文本值
        /// </summary>
        private static string SqlText(string value)
        {
            // Doubles each single quote so the value can sit inside a '...' SQL literal; for
            // example O'Neil becomes O''Neil. A null value returns null, and string concatenation
            // then adds nothing, so the literal becomes ''.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 判断文件路径是否位于指定目录之内
        /// </summary>
        private static bool IsInsideFolder(string folder, string path)
        {
            // Resolves the folder to an absolute path, strips any trailing separators and then
            // appends exactly one. Without that separator, C:\app\pdtphotoClothing would also
            // match C:\app\pdtphotoClothingX\a.jpg as a prefix.
            string root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // GetFullPath resolves ".." segments before the prefix test, so a file name that
            // climbs out of the folder (for example "..\x") fails the check. The comparison
            // ignores case.
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 新增服装商品 20200243
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="BelratorValue"></param>
        /// <returns></returns>
        public override string InsertPtype(string DbName, string BelratorValue)
        {
            // Receives the table returned by whichever product-insert routine runs below; the
            // value is not read afterwards.
            DataTable TimeData = new DataTable();

            //拿json传过来的值
            InsertP modelA1 = JsonConvert.DeserializeObject(BelratorValue, typeof(InsertP)) as InsertP;
            // Keys must match the parameter names the named routine expects. The variable is later
            // replaced with fresh dictionaries for each follow-up routine, so keys never carry
            // over from one call to the next.
            Dictionary<string, object> insertParam = new Dictionary<string, object>();  //创建fznet用的参数
            #region
            // Both duplicate checks share one try. If either one throws, for example when UserCode
            // or Barcode is null and ToString fails, the exception is swallowed and the insert
            // continues without that check.
            try //防止编号出现重复
            {
                // An empty UserCode skips this check. A non-empty one that already exists in Ptype
                // ends the call with "condition98" before anything is written.
                if (modelA1.UserCode.ToString() != "")
                {
                    string sql1 = "SELECT COUNT(1) FROM Ptype WITH (NOLOCK) WHERE UserCode='" + SqlText(modelA1.UserCode.ToString()) + "' ";
                    DataTable dtCount = SQLDBManger.getDbHelper(DbName).Query(sql1).Tables[0];

                    if (int.Parse(dtCount.Rows[0][0].ToString()) > 0)
                    {
                        return "condition98";
                    }
                }

                // Only rows with Flag='1' count as barcode clashes; a match returns "condition99"
                // and nothing is written.
                if (modelA1.Barcode.ToString() != "")
                {
                    string sql1 = "SELECT COUNT(1) FROM Ptype WITH (NOLOCK) WHERE Barcode='" + SqlText(modelA1.Barcode) + "' AND Flag='1'";
                    DataTable dtCount = SQLDBManger.getDbHelper(DbName).Query(sql1).Tables[0];

                    if (int.Parse(dtCount.Rows[0][0].ToString()) > 0)
                    {
                        return "condition99";
                    }
                }
            }
            catch { }
            #endregion
            #region
            // SortID ends up as the largest max_barcode registered in fbardata_list for the chosen
            // bar table, or "1" when there is none.
            string SortID = "";
            string sqlstr = "";

            //进行判断  数据表
            if (modelA1.BarPlan == "1")
            {
                // BarPlan "1", "2" and "3" pick the bar table name. Any other value leaves sqlstr
                // empty, so the lookup filters on bar_table='' and normally falls back to SortID
                // "1".
                sqlstr = "fbardata4";
            }
            else if (modelA1.BarPlan == "2")
            {
                sqlstr = "fbardata5";
            }
            else if (modelA1.BarPlan == "3")
            {
                sqlstr = "fbardata";
            }

            //生成类别
            DataTable bardata = SQLDBManger.getDbHelper(DbName).Query("select max(max_barcode) from fbardata_list where read_table='basic_data' and flag='1' and bar_table='" + sqlstr + "'").Tables[0];
            // MAX without GROUP BY always returns one row, and its cell is DBNull when nothing
            // matches. DBNull.ToString() gives "", which takes the "1" branch. For example,
            // max_barcode values 12 and 40 give SortID "40".
            if (bardata.Rows.Count > 0)
            {
                if (bardata.Rows[0][0].ToString() != "")
                {
                    SortID = bardata.Rows[0][0].ToString();
                }
                else
                {
                    SortID = "1";
                }
            }
            else
            {
                SortID = "1";
            }
            #endregion

            // Codes which lists are defaulted: "3" when both are "1", "2" when only the color list
            // is "1", "1" when only the size list is "1", and "0" when neither is. For example,
            // colors "5,6" with sizes "1" give "1". The code is sent as BarCodeType.
            string ColorIdString = "0";
            // A blank list is replaced by "1" before the classification, so blank and "1" are
            // treated alike here and in every later use of the lists. This runs outside any try,
            // so a null list throws out of the method.
            if (modelA1.ColorIdList.ToString().Trim() == "")
            {
                modelA1.ColorIdList = "1";
            }
            if (modelA1.SizeIdList.ToString().Trim() == "")
            {
                modelA1.SizeIdList = "1";
            }

            if (modelA1.ColorIdList == "1")
            {
                if (modelA1.SizeIdList == "1")
                {
                    ColorIdString = "3";
                }
                else
                {
                    ColorIdString = "2";
                }
            }
            else
            {
                if (modelA1.SizeIdList == "1")
                {
                    ColorIdString = "1";
                }
            }

            //表fznet96
            insertParam["ParID"] = modelA1.Parid;
            // Code is always sent as "-1"; the product is later found again by UserCode and
            // FullName, not by Code.
            insertParam["Code"] = "-1";//默认的商品编码都为-1
            insertParam["FullName"] = modelA1.FullName;
            insertParam["NamePinYin"] = modelA1.NamePy;
            insertParam["UserCode"] = modelA1.UserCode;
            insertParam["Specification"] = modelA1.Standard;
            insertParam["Type"] = modelA1.Type;
            insertParam["UnitName"] = modelA1.Area;
            insertParam["Unit"] = modelA1.Unit1;
            insertParam["Unit2"] = modelA1.Unit2;
            // Apart from the request fields, every value in this block is a fixed default string.
            // For fields that expect numbers, "0" or "1" is used, and for optional text fields, ""
            // is used.
            insertParam["UnitRate"] = "1";
            insertParam["UnitRate2"] = modelA1.UnitRate3;
            insertParam["SalePrice"] = modelA1.SalePrice1;
            insertParam["WholeSalePrice"] = modelA1.SalePrice2;
            insertParam["MinSalePrice"] = modelA1.SalePrice3;
            insertParam["PurchPrice"] = modelA1.SalePrice4;
            // An empty RetailPrice or LowSalePrice is sent as "0". The four SalePrice fields are
            // passed exactly as received.
            insertParam["RetailPrice"] = modelA1.RetailPrice == "" ? "0" : modelA1.RetailPrice;
            insertParam["LowSalePrice"] = modelA1.LowSalePrice == "" ? "0" : modelA1.LowSalePrice;
            insertParam["Status"] = "1";
            insertParam["Flag"] = "1";
            insertParam["Flag2"] = "0";
            insertParam["Comment"] = modelA1.Comment;
            insertParam["PinYinZiTou"] = modelA1.NamePy;
            insertParam["Barcode"] = modelA1.Barcode;
            insertParam["Sizegroupid"] = modelA1.Sizegroupid;
            insertParam["Taxrate"] = "1";
            insertParam["BulkCostPrice"] = "0";
            // The same SortID is reused below for the fztm barcode row, so both records point to
            // the same bar-table maximum.
            insertParam["SortID"] = SortID;
            insertParam["BarCodeType"] = ColorIdString;
            insertParam["ModelType"] = "";
            insertParam["RowPoint"] = "";
            insertParam["ComboType"] = "";
            insertParam["EnteID"] = "";
            insertParam["Img"] = "";
            insertParam["Weight"] = "";
            insertParam["PackWeight"] = "";
            insertParam["PackLong"] = "1";
            insertParam["PackWidth"] = "1";
            insertParam["PackHigh"] = "1";
            insertParam["PackQty"] = "1";
            insertParam["PhotoPath"] = "";
            insertParam["CreateDate"] = DateTime.Now.AddDays(90).ToString("yyyy-MM-dd HH:mm:ss");
            // The normalized lists go in as they are, so a comma-separated list such as "3,7" is
            // stored as one string in ColorGroupID and SizeGroupID.
            insertParam["ColorGroupID"] = modelA1.ColorIdList;
            insertParam["SizeGroupID"] = modelA1.SizeIdList;
            insertParam["PackColorID"] = "0";
            insertParam["PackSizeID"] = "0";
            insertParam["PackNum"] = "0";
            insertParam["PackVolume"] = "0";
            insertParam["LastUpdateDate"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            insertParam["BTypeID"] = modelA1.BTypeID;
            insertParam["SupplierTypeID"] = "3";
            insertParam["ValiDateDays"] = "";
            insertParam["PdtEntID"] = "";
            insertParam["InterID"] = "";
            insertParam["KeepDays"] = "";
            insertParam["DeliveryDays"] = "";
            insertParam["RepairFee"] = "0";
            insertParam["RepairRuleID"] = "1";
            insertParam["LowTypeIsRetail"] = "1";
            insertParam["ComPactOprate"] = "1";
            insertParam["ImportFlag"] = "1";
            insertParam["Operator"] = "0";
            insertParam["EntID"] = "0";
            insertParam["OprateMethodID"] = "0";
            insertParam["RuleID"] = "0";
            insertParam["CycleEntID"] = "0";
            insertParam["EPackCID"] = "0";
            insertParam["EPackSID"] = "0";
            insertParam["ScanCount"] = "0";
            insertParam["ScanFCount"] = "0";
            insertParam["ScanFPrice"] = "0";
            insertParam["DealStatus"] = "0";
            insertParam["DealFStatus"] = "0";
            insertParam["DealPrice"] = "0";
            insertParam["Weights"] = "0";
            insertParam["Weightt"] = "0";
            insertParam["Lowerlimit"] = "0";
            insertParam["StopFPrice"] = "0";
            insertParam["CosePriceMethod"] = "0";
            insertParam["StatusArea"] = "0";
            insertParam["ColorGrp"] = "0";
            insertParam["SizeGrp"] = "4";
            insertParam["PackColorGrp"] = "0";
            insertParam["BuyPrice7"] = "";
            insertParam["BuyPrice8"] = "0";
            insertParam["BuyPrice9"] = "0";

            #region
            // For either "no recommended" edition name, the extra price columns, MulUserCode1 and
            // the category fields are supplied, and the insert goes through sql_table_solnoren93.
            // Every other edition uses sql_table_solnoren without those keys.
            if (modelA1.EditionName == "无推荐款" || modelA1.EditionName == "无推荐")
            {
                insertParam["BuyPrice10"] = "";
                insertParam["SalePrice5"] = "";
                insertParam["SalePrice6"] = "";
                insertParam["SalePrice7"] = "";
                insertParam["SalePrice8"] = "";
                insertParam["SalePrice9"] = "";
                insertParam["SalePrice10"] = "";
                insertParam["MulUserCode1"] = "";
                insertParam["pinlei"] = "0";
                insertParam["brand"] = "0";
                insertParam["cat"] = "0";
                // Copy() gives a detached table with the same schema and rows as the routine's
                // result.
                TimeData = SQLDBManger.getDbHelper(DbName).sql_table_solnoren93("i_solnoren_90", TimeData, insertParam).Copy();
            }
            else
            {
                TimeData = SQLDBManger.getDbHelper(DbName).sql_table_solnoren("i_solnoren_90", TimeData, insertParam).Copy();
            }
            #endregion

            //solnoren96插入成功后 执行fztm表
            string guserid = "SELECT PTypeID FROM Ptype WITH (NOLOCK) WHERE (UserCode='" + SqlText(modelA1.UserCode) + "' AND FullName='" + SqlText(modelA1.FullName) + "')";
            // The newly written product is found again by the UserCode and FullName pair. Its
            // PTypeID drives every follow-up write and is also the return value.
            DataTable dt1 = SQLDBManger.getDbHelper(DbName).Query(guserid).Tables[0];
            // All follow-up writes (barcode row, color/size links, prices, photo) happen only when
            // exactly one product matches. Zero or several matches skip them all.
            if (dt1.Rows.Count == 1)
            {
                string sql1 = "SELECT COUNT(1) FROM Ptype WITH (NOLOCK) WHERE Barcode='" + dt1.Rows[0][0].ToString() + "' AND PTypeID<>'" + dt1.Rows[0][0].ToString() + "' ";
                DataTable dt2 = SQLDBManger.getDbHelper(DbName).Query(sql1).Tables[0];
                // The fztm barcode row is written only when this count is zero; a failure inside
                // the routine is swallowed.
                if (int.Parse(dt2.Rows[0][0].ToString()) <= 0)
                {
                    try
                    {
                        #region 插入fztm表
                        // A new dictionary is used so that none of the product-insert keys reach
                        // i_fztm_90. The barcode row gets BarCodeType "0" regardless of the
                        // product's derived code.
                        insertParam = new Dictionary<string, object>();
                        insertParam["SortID"] = SortID;
                        insertParam["PTypeID"] = dt1.Rows[0][0].ToString();
                        insertParam["BarCodeType"] = "0";
                        insertParam["Barcode"] = modelA1.Barcode;
                        // The lists were normalized earlier, so they are never empty here and the
                        // "1" fallback does not apply; the normalized values are used.
                        insertParam["ColorGroupID"] = modelA1.ColorIdList.ToString() == "" ? "1" : modelA1.ColorIdList.ToString();
                        insertParam["SizeGroupID"] = modelA1.SizeIdList == "" ? "1" : modelA1.SizeIdList.ToString();
                        insertParam["Operator"] = "0";
                        insertParam["EntID"] = "0";
                        insertParam["OprateMethodID"] = "0";
                        insertParam["RuleID"] = "0";
                        insertParam["CycleEntID"] = "0";
                        insertParam["EPackCID"] = "0";
                        insertParam["EPackSID"] = "0";
                        insertParam["ScanCount"] = "0";
                        insertParam["ScanFCount"] = "0";
                        insertParam["ScanFPrice"] = "0";
                        insertParam["DealStatus"] = "0";
                        insertParam["DealFStatus"] = "0";
                        insertParam["DealPrice"] = "0";
                        insertParam["Weights"] = "0";
                        insertParam["Weightt"] = "0";
                        insertParam["Lowerlimit"] = "0";
                        insertParam["ColorName"] = "";
                        insertParam["SizeName"] = "";
                        insertParam["MIType"] = "0";
                        bool ret = SQLDBManger.getDbHelper(DbName).sql_table_runfz("i_fztm_90", insertParam);
                        #endregion
                    }
                    catch { }
                }

                #region
                try
                {
                    // The color list becomes one PtypeStypeID row per element, with the id in
                    // CTypeID and STypeID set to 0. A default list of "1" still produces one row
                    // with CTypeID '1'.
                    if (modelA1.ColorIdList.Trim().Length > 0)
                    {
                        // Split keeps empty and untrimmed elements, so "3,,7" inserts '3', '' and
                        // '7'. The catch sits outside the loop, so one failing insert stops the
                        // elements after it.
                        if (modelA1.ColorIdList.Contains(","))
                        {
                            string[] number = modelA1.ColorIdList.Split(',');

                            for (int j = 0; j < number.Length; j++)
                            {
                                int rets = SQLDBManger.getDbHelper(DbName).ExecuteSql("INSERT INTO PtypeStypeID (PTypeID,CTypeID,STypeID,PackQty,IfMRP,Ext01,Ext02) Select '" + dt1.Rows[0][0].ToString() + "','" + SqlText(number[j].ToString()) + "',0,0,0,'',''");
                            }
                        }
                        else
                        {
                            int rets = SQLDBManger.getDbHelper(DbName).ExecuteSql("INSERT INTO PtypeStypeID (PTypeID,CTypeID,STypeID,PackQty,IfMRP,Ext01,Ext02) Select '" + dt1.Rows[0][0].ToString() + "','" + SqlText(modelA1.ColorIdList) + "',0,0,0,'',''");
                        }
                    }
                }
                catch { }
                #endregion

                #region
                try
                {
                    // The size list is handled the same way, but the column list is swapped: the
                    // size id goes into STypeID and CTypeID gets 0.
                    if (modelA1.SizeIdList.Trim().Length > 0)
                    {
                        if (modelA1.SizeIdList.Contains(","))
                        {
                            string[] number = modelA1.SizeIdList.Split(',');

                            for (int j = 0; j < number.Length; j++)
                            {
                                int rets = SQLDBManger.getDbHelper(DbName).ExecuteSql("INSERT INTO PtypeStypeID (PTypeID,STypeID,CTypeID,PackQty,IfMRP,Ext01,Ext02) Select '" + dt1.Rows[0][0].ToString() + "','" + SqlText(number[j].ToString()) + "',0,0,0,'',''");
                            }
                        }
                        else
                        {
                            int rets = SQLDBManger.getDbHelper(DbName).ExecuteSql("INSERT INTO PtypeStypeID (PTypeID,STypeID,CTypeID,PackQty,IfMRP,Ext01,Ext02) Select '" + dt1.Rows[0][0].ToString() + "','" + SqlText(modelA1.SizeIdList) + "',0,0,0,'',''");
                        }
                    }
                }
                catch { }
                #endregion

                #region
                try
                {
                    // Only the first active BaseInfoBillCode row is used; its BillID is passed to
                    // i_solnoren_fz1001. When no such row exists, the step is skipped.
                    string sqlString1 = "select BillID from basicBill WITH (NOLOCK) where BillType='BaseInfoBillCode' and Flag='1'";
                    DataTable dt3 = SQLDBManger.getDbHelper(DbName).Query(sqlString1).Tables[0];
                    if (dt3.Rows.Count > 0)
                    {
                        insertParam = new Dictionary<string, object>();
                        insertParam["FZ1001"] = "BaseInfoBillCode";
                        insertParam["FZ1002"] = dt3.Rows[0]["BillID"].ToString();
                        bool rets = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("i_solnoren_fz1001", insertParam);
                    }
                }
                catch { }
                #endregion

                // This call and the price calls below are outside any try, so an exception from
                // them leaves the method without returning an id.
                insertParam = new Dictionary<string, object>();
                insertParam["Ptypeid"] = dt1.Rows[0][0].ToString();
                bool retPtype = SQLDBManger.getDbHelper(DbName).sql_table_runfz("i_solnoren_90_ptype", insertParam);

                // Each non-empty price becomes one i_solnoren_fz2001 call, with a fixed label in
                // FZ2001, the product id in FZ2003 and the value in FZ2004. An empty price writes
                // nothing for that label.
                if (modelA1.RetailPrice != "")
                {
                    insertParam = new Dictionary<string, object>();
                    insertParam["FZ2001"] = "系统零售价";
                    insertParam["FZ2003"] = dt1.Rows[0][0].ToString();
                    insertParam["FZ2004"] = modelA1.RetailPrice;
                    bool ret = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("i_solnoren_fz2001", insertParam);
                }
                if (modelA1.SalePrice1 != "")
                {
                    insertParam = new Dictionary<string, object>();
                    insertParam["FZ2001"] = "会员价格1";
                    insertParam["FZ2003"] = dt1.Rows[0][0].ToString();
                    insertParam["FZ2004"] = modelA1.SalePrice1;
                    bool ret = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("i_solnoren_fz2001", insertParam);
                }
                if (modelA1.SalePrice2 != "")
                {
                    insertParam = new Dictionary<string, object>();
                    insertParam["FZ2001"] = "会员价格2";
                    insertParam["FZ2003"] = dt1.Rows[0][0].ToString();
                    insertParam["FZ2004"] = modelA1.SalePrice2;
                    bool ret = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("i_solnoren_fz2001", insertParam);
                }
                if (modelA1.SalePrice3 != "")
                {
                    insertParam = new Dictionary<string, object>();
                    insertParam["FZ2001"] = "会员价格3";
                    insertParam["FZ2003"] = dt1.Rows[0][0].ToString();
                    insertParam["FZ2004"] = modelA1.SalePrice3;
                    bool ret = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("i_solnoren_fz2001", insertParam);
                }
                if (modelA1.SalePrice4 != "")
                {
                    insertParam = new Dictionary<string, object>();
                    insertParam["FZ2001"] = "会员价格4";
                    insertParam["FZ2003"] = dt1.Rows[0][0].ToString();
                    insertParam["FZ2004"] = modelA1.SalePrice4;
                    bool ret = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("i_solnoren_fz2001", insertParam);
                }
                if (modelA1.SalePrice5 != "")
                {
                    insertParam = new Dictionary<string, object>();
                    insertParam["FZ2001"] = "会员价格5";
                    insertParam["FZ2003"] = dt1.Rows[0][0].ToString();
                    insertParam["FZ2004"] = modelA1.SalePrice5;
                    bool ret = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("i_solnoren_fz2001", insertParam);
                }
                if (modelA1.SalePrice6 != "")
                {
                    insertParam = new Dictionary<string, object>();
                    insertParam["FZ2001"] = "会员价格6";
                    insertParam["FZ2003"] = dt1.Rows[0][0].ToString();
                    insertParam["FZ2004"] = modelA1.SalePrice6;
                    bool ret = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("i_solnoren_fz2001", insertParam);
                }
                // BuyPrice1 is written under its own label through the same routine and parameter
                // layout as the sale prices.
                if (modelA1.BuyPrice1 != "")
                {
                    insertParam = new Dictionary<string, object>();
                    insertParam["FZ2001"] = "建议采购价";
                    insertParam["FZ2003"] = dt1.Rows[0][0].ToString();
                    insertParam["FZ2004"] = modelA1.BuyPrice1;
                    bool ret = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("i_solnoren_fz2001", insertParam);
                }

                #region 保存图片

                // The photo is handled in two independent stages. The first saves the image to
                // disk and writes the saved file's bytes. The second writes the raw decoded
                // upload. A failure in the first stage does not stop the second.
                if (modelA1.Img != "")
                {
                    try
                    {
                        //通过base64进行格式转换成图片
                        byte[] bytes = Convert.FromBase64String(modelA1.Img);
                        // Image.FromStream throws when the bytes are not a readable image; the
                        // outer catch then skips the disk save and the first database write.
                        MemoryStream stream = new MemoryStream(bytes);
                        Bitmap bit = (Bitmap)System.Drawing.Image.FromStream(stream);
                        //获取路径并提取文件名
                        string rootPath = System.Web.HttpRuntime.AppDomainAppPath + "pdtphotoClothing";
                        // Creates the photo folder under the application root the first time it is
                        // missing.
                        if (!Directory.Exists(rootPath))
                        {
                            DirectoryInfo rootPath1 = Directory.CreateDirectory(rootPath);
                        }
                        // The file name is FullName followed by UserCode plus ".jpg". path is
                        // built physically, and savePath comes from MapPath of the virtual path,
                        // so both should name the same file.
                        string path = System.Web.HttpRuntime.AppDomainAppPath + "pdtphotoClothing\\" + modelA1.FullName + modelA1.UserCode + ".jpg";
                        string filename = "/pdtphotoClothing/" + modelA1.FullName + modelA1.UserCode + ".jpg";
                        string savePath = HttpContext.Current.Server.MapPath(filename);
                        // If either path resolves outside the photo folder, the bitmap is released
                        // and the thrown exception lands in the empty catch below. In that case no
                        // file or database write happens in the first stage.
                        if (!IsInsideFolder(rootPath, path) || !IsInsideFolder(rootPath, savePath))
                        {
                            bit.Dispose();
                            throw new ArgumentException("Invalid photo file name.");
                        }

                        // The bitmap is disposed only after a successful save. If Save throws,
                        // control goes to the catch without this Dispose.
                        bit.Save(savePath);
                        bit.Dispose();

                        // The file just saved is read back from the physical path. Its whole
                        // length is read, so the stored bytes are the re-encoded file rather than
                        // the original upload.
                        FileStream fileStream = new FileStream(path, FileMode.Open);
                        byte[] bt = new byte[fileStream.Length];
                        BinaryReader br = new BinaryReader(fileStream);
                        bt = br.ReadBytes(Convert.ToInt32(fileStream.Length));
                        fileStream.Close();

                        try
                        {
                            // Photo type 1 is the slot used throughout. An existing row for the
                            // product is updated, and otherwise a new row is inserted with the
                            // current time as DataModifyDate.
                            string a = "select * from PtypePhoto where PTypeID='" + dt1.Rows[0][0].ToString() + "' and PhotoType='" + 1 + "' ";
                            DataTable nullPhoto = SQLDBManger.getDbHelper(DbName).Query(a).Tables[0];
                            if (nullPhoto.Rows.Count > 0)
                            {
                                a = "update PtypePhoto set FileStore=@PeGraphFileStore,DataBaseFlag='I',DataBillID='0' where PTypeID='" + dt1.Rows[0][0].ToString() + "' and PhotoType='" + 1 + "' ";
                            }
                            else
                                a = string.Format("insert into PtypePhoto (PTypeID,PhotoType,FileStore,DataBaseFlag,DataBillID,DataModifyDate) values ('{0}','{1}',@PeGraphFileStore,'I','0','{2}')", dt1.Rows[0][0].ToString(), 1, DateTime.Now.ToString());
                            // Writre receives the statement together with the file bytes, and the
                            // statement refers to them as @PeGraphFileStore.
                            int ret1 = SQLDBManger.getDbHelper(DbName).Writre(a, bt);
                        }
                        catch { }
                    }
                    catch (Exception)
                    {
                    }

                    // Runs even when the first stage failed. If the base64 text is invalid,
                    // FromBase64String throws here too, so nothing is written.
                    try
                    {
                        byte[] bytes = Convert.FromBase64String(modelA1.Img);

                        SqlParameter[] parameters = {
                                   new SqlParameter("@PeGraphFileStore", bytes)
                           };

                        // Refreshes the flags and sets DataModifyDate to the server time; this
                        // affects no rows when the product has no type 1 photo row yet.
                        string sql = "update PtypePhoto set DataBaseFlag='I',DataBillID='0',DataModifyDate=getdate() where PTypeID='" + dt1.Rows[0][0].ToString() + "' and PhotoType=1";
                        int ret1 = SQLDBManger.getDbHelper(DbName).ExecuteSql(sql);
                        // Replaces FileStore with the raw decoded upload and clears FilePath, but
                        // only when a photo row already exists for the product. If the first stage
                        // inserted the row, this overwrites the re-encoded bytes stored there.
                        sql = "if exists(select 1 from PtypePhoto where PTypeID='" + dt1.Rows[0][0].ToString() + "') update PtypePhoto set FileStore=@PeGraphFileStore,FilePath='',DataBaseFlag='I' where PhotoType=1 and PTypeID='" + dt1.Rows[0][0].ToString() + "'";
                        ret1 = SQLDBManger.getDbHelper(DbName).ExecuteSql(sql.ToString(), parameters);
                    }
                    catch { }
                }

                #endregion
            }

            // Returns the new PTypeID as text. When the earlier lookup found no row, this indexing
            // throws IndexOutOfRangeException and the exception reaches the caller.
            return dt1.Rows[0][0].ToString();
        }

        /// <summary>
        /// 修改服装商品 20200305
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="BelratorValue"></param>
        /// <returns></returns>
        public override string UpdatePtypeFZ(string DbName, string BelratorValue)
        {
            // Early exits return "condition2" or "nopid". Every other path reaching the end
            // returns "OK", because msg is reassigned there, even when steps inside failed
            // silently.
            string msg = "";
            Dictionary<string, object> oraParam = new Dictionary<string, object>();
            DataTable dataTable = new DataTable();

            //拿json传过来的值
            UpdatePFZ modelA1 = JsonConvert.DeserializeObject(BelratorValue, typeof(UpdatePFZ)) as UpdatePFZ;
            Dictionary<string, object> insertParam = new Dictionary<string, object>();
            // Wraps the whole update; any exception it catches ends the work at that point and the
            // method still returns "OK".
            try
            {
                // Another product already using this UserCode ends the call with "condition2"
                // before anything is written.
                string sql1 = "SELECT PTypeID FROM Ptype WITH (NOLOCK) WHERE (UserCode='" + SqlText(modelA1.UserCode) + "' AND PTypeID<>'" + SqlText(modelA1.PTypeID_) + "')";
                DataTable dt1 = SQLDBManger.getDbHelper(DbName).Query(sql1).Tables[0];
                if (dt1.Rows.Count > 0)
                {
                    return "condition2";
                }

                string GID = "";
                string CreateDate = "";
                // GID and CreateDate of the product being edited are read so the update routine
                // gets them back unchanged. When no row matches, both stay "".
                sql1 = "SELECT GID,CreateDate FROM Ptype WITH (NOLOCK) WHERE (PTypeID='" + SqlText(modelA1.PTypeID_) + "')";
                dt1 = SQLDBManger.getDbHelper(DbName).Query(sql1).Tables[0];
                if (dt1.Rows.Count > 0)
                {
                    GID = dt1.Rows[0]["GID"].ToString();
                    CreateDate = dt1.Rows[0]["CreateDate"].ToString();
                }

                // A non-zero count ends the call with "nopid"; the individual field updates below
                // have not run yet.
                sql1 = "SELECT COUNT(1) FROM Ptype WITH (NOLOCK) WHERE Barcode='" + SqlText(modelA1.PTypeID_) + "' AND PTypeID<>'" + SqlText(modelA1.PTypeID_) + "' ";
                dt1 = SQLDBManger.getDbHelper(DbName).Query(sql1).Tables[0];
                if (int.Parse(dt1.Rows[0][0].ToString()) > 0)
                {
                    return "nopid";
                }

                // UserCode, FullName and Barcode are each written directly only when non-empty.
                // These updates run before the full routine update. A null field throws here and
                // the outer catch skips everything after it.
                if (modelA1.UserCode.ToString() != "")
                {
                    sql1 = "UPDATE Ptype SET UserCode='" + SqlText(modelA1.UserCode) + "' WHERE (PTypeID='" + SqlText(modelA1.PTypeID_) + "')";
                    int ret = SQLDBManger.getDbHelper(DbName).ExecuteSql(sql1);
                }

                if (modelA1.FullName.ToString() != "")
                {
                    sql1 = "UPDATE Ptype SET FullName='" + SqlText(modelA1.FullName) + "' WHERE (PTypeID='" + SqlText(modelA1.PTypeID_) + "')";
                    int ret = SQLDBManger.getDbHelper(DbName).ExecuteSql(sql1);
                }

                if (modelA1.Barcode.ToString() != "")
                {
                    sql1 = "UPDATE Ptype SET Barcode='" + SqlText(modelA1.Barcode) + "' WHERE (PTypeID='" + SqlText(modelA1.PTypeID_) + "')";
                    int ret = SQLDBManger.getDbHelper(DbName).ExecuteSql(sql1);
                }

                // A failure while getting or writing the BillID only sets msg and is not treated
                // as fatal; the rest of the update still runs.
                try
                {
                    oraParam = new Dictionary<string, object>();
                    oraParam["BillType"] = "Ptype";
                    oraParam["BillID"] = "";
                    DataTable billData = new DataTable();
                    // Asks i_solnoren_billid for a BillID for BillType "Ptype" (BillID passed
                    // empty). The first cell of the result is written to Ptype.BillID; an empty
                    // result throws into the catch.
                    billData = SQLDBManger.getDbHelper(DbName).sql_table_updatebtype("i_solnoren_billid", billData, oraParam).Copy();
                    string billSql = "UPDATE Ptype SET BillID='" + billData.Rows[0][0].ToString() + "' WHERE PTypeID='" + SqlText(modelA1.PTypeID_) + "'";
                    int ret = SQLDBManger.getDbHelper(DbName).ExecuteSql(billSql);
                }
                catch
                {
                    msg = "多会员指定商品所属指定会员，而指定会员";
                }

                string SortID = "";
                string sqlstr = "";

                // Same BarPlan to bar-table mapping and SortID rule as InsertPtype: an unknown
                // plan or no match gives "1".
                if (modelA1.BarPlan == "1")
                {
                    sqlstr = "fbardata4";
                }
                else if (modelA1.BarPlan == "2")
                {
                    sqlstr = "fbardata5";
                }
                else if (modelA1.BarPlan == "3")
                {
                    sqlstr = "fbardata";
                }

                //生成类别
                DataTable bardata = SQLDBManger.getDbHelper(DbName).Query("select max(max_barcode) from fbardata_list where read_table='basic_data' and flag='1' and bar_table='" + sqlstr + "'").Tables[0];
                if (bardata.Rows.Count > 0)
                {
                    if (bardata.Rows[0][0].ToString() != "")
                    {
                        SortID = bardata.Rows[0][0].ToString();
                    }
                    else
                    {
                        SortID = "1";
                    }
                }
                else
                {
                    SortID = "1";
                }

                // Same blank-to-"1" normalization and barcode-type code as InsertPtype. For
                // example, colors "1" with sizes "2,3" give "2".
                string ColorIdString = "0";

                if (modelA1.ColorIdList.ToString().Trim() == "")
                {
                    modelA1.ColorIdList = "1";
                }

                if (modelA1.SizeIdList.ToString().Trim() == "")
                {
                    modelA1.SizeIdList = "1";
                }

                if (modelA1.ColorIdList == "1")
                {
                    if (modelA1.SizeIdList == "1")
                    {
                        ColorIdString = "3";
                    }
                    else
                    {
                        ColorIdString = "2";
                    }
                }
                else
                {
                    if (modelA1.SizeIdList == "1")
                    {
                        ColorIdString = "1";
                    }
                }

                // The full set of product columns goes to i_solnorenUpdate. SortID travels under
                // the key SortNo, and CreateDate and GID carry the stored values read earlier.
                try
                {
                    insertParam["PTypeID_"] = modelA1.PTypeID_;
                    insertParam["Code"] = "-1";
                    insertParam["FullName"] = modelA1.FullName;
                    insertParam["NamePinYin"] = modelA1.NamePy;
                    insertParam["UserCode"] = modelA1.UserCode;
                    insertParam["Specification"] = modelA1.Standard;
                    insertParam["Type"] = modelA1.Type;
                    insertParam["UnitName"] = modelA1.Area;
                    insertParam["Unit"] = modelA1.Unit1;
                    insertParam["Unit2"] = modelA1.Unit2;
                    insertParam["UnitRate"] = "1";
                    insertParam["UnitRate2"] = modelA1.UnitRate2;
                    insertParam["SalePrice"] = modelA1.SalePrice1;
                    insertParam["WholeSalePrice"] = modelA1.SalePrice2;
                    insertParam["MinSalePrice"] = modelA1.SalePrice3;
                    insertParam["PurchPrice"] = modelA1.SalePrice4;
                    insertParam["RetailPrice"] = modelA1.RetailPrice == "" ? "0" : modelA1.RetailPrice;
                    insertParam["LowSalePrice"] = modelA1.LowSalePrice == "" ? "0" : modelA1.LowSalePrice;
                    // Unlike the insert, many defaults here are passed as int values rather than
                    // strings, so the helper receives boxed integers for these keys.
                    insertParam["Status"] = 1;
                    insertParam["Flag"] = 1;
                    insertParam["Flag2"] = 0;
                    insertParam["Comment"] = modelA1.Comment;
                    insertParam["PinYinZiTou"] = modelA1.NamePy;
                    insertParam["Barcode"] = modelA1.Barcode;
                    insertParam["Sizegroupid"] = modelA1.Sizegroupid;
                    insertParam["Taxrate"] = "1";
                    insertParam["BulkCostPrice"] = 0;
                    insertParam["BarCodeType"] = ColorIdString;
                    insertParam["RowPoint"] = 0;
                    insertParam["ComboType"] = 0;
                    insertParam["EnteID"] = 0;
                    insertParam["Img"] = 0;
                    insertParam["SortNo"] = SortID;
                    insertParam["Weight"] = 1;
                    insertParam["PackWeight"] = 0;
                    insertParam["PackLong"] = 0;
                    insertParam["PackWidth"] = 0;
                    insertParam["PackHigh"] = 0;
                    insertParam["PackQty"] = 0;
                    insertParam["PackCube"] = 0;
                    insertParam["CreateDate"] = CreateDate;
                    insertParam["ColorGroupID"] = modelA1.ColorIdList;
                    insertParam["SizeGroupID"] = modelA1.SizeIdList;
                    insertParam["PackColorID"] = 0;
                    insertParam["PackSizeID"] = 0;
                    insertParam["PackNum"] = 0;
                    insertParam["PackVolume"] = 0;
                    insertParam["GID"] = GID;
                    insertParam["ValiDateDays"] = "";
                    insertParam["PdtEntID"] = "";
                    insertParam["InterID"] = "";
                    insertParam["KeepDays"] = "";
                    insertParam["DeliveryDays"] = "";
                    insertParam["BTypeID"] = modelA1.BTypeID_;
                    insertParam["SupplierTypeID"] = 3;
                    insertParam["RepairFee"] = 0;
                    insertParam["RepairRuleID"] = 1;
                    insertParam["LowTypeIsRetail"] = 1;
                    insertParam["ComPactOprate"] = 1;
                    insertParam["ImportFlag"] = 1;
                    insertParam["Operator"] = 0;
                    insertParam["EntID"] = 0;
                    insertParam["OprateMethodID"] = 0;
                    insertParam["RuleID"] = 0;
                    insertParam["CycleEntID"] = 0;
                    insertParam["EPackCID"] = 0;
                    insertParam["EPackSID"] = 0;
                    insertParam["ScanCount"] = 0;
                    insertParam["ScanFCount"] = 0;
                    insertParam["ScanFPrice"] = 0;
                    insertParam["DealStatus"] = 0;
                    insertParam["DealFStatus"] = 0;
                    insertParam["DealPrice"] = 0;
                    insertParam["Weights"] = 0;
                    insertParam["Weightt"] = 0;
                    insertParam["Lowerlimit"] = 0;
                    insertParam["StopFCount"] = 0;
                    insertParam["StopFPrice"] = 0;
                    insertParam["CosePriceMethod"] = 0;
                    insertParam["StatusArea"] = 0;
                    insertParam["ColorGrp"] = 0;
                    insertParam["SizeGrp"] = 4;
                    insertParam["PackColorGrp"] = 0;
                    insertParam["PackSizeGrp"] = 0;
                    insertParam["Columnindex"] = 0;
                    insertParam["Rowindex"] = 0;
                    insertParam["BuyPrice1"] = 0;
                    insertParam["BuyPrice2"] = 0;
                    insertParam["BuyPrice3"] = 1;
                    insertParam["BuyPrice4"] = 1;
                    insertParam["BuyPrice5"] = 0;
                    insertParam["BuyPrice6"] = 0;
                    insertParam["BuyPrice7"] = 0;
                    insertParam["BuyPrice8"] = 0;
                    insertParam["BuyPrice9"] = 0;
                    insertParam["BuyPrice10"] = 0;
                    insertParam["SalePrice5"] = 0;
                    insertParam["SalePrice6"] = "";
                    insertParam["SalePrice7"] = "";
                    insertParam["SalePrice8"] = "";
                    insertParam["SalePrice9"] = "";
                    insertParam["SalePrice10"] = "";
                    insertParam["MulUserCode1"] = "";
                    insertParam["pinlei"] = 0;
                    insertParam["brand"] = 1;
                    insertParam["cat"] = 0;
                    // If this routine throws, the catch also skips the direct BTypeID update
                    // below.
                    dataTable = SQLDBManger.getDbHelper(DbName).sql_table_solnorenUpdate("i_solnorenUpdate", dataTable, insertParam).Copy();

                    // BTypeID is written again with a plain UPDATE after the routine, using
                    // BTypeID_ from the request.
                    string sql = "update ptype set BTypeID='" + SqlText(modelA1.BTypeID_) + "' where PTypeID='" + SqlText(modelA1.PTypeID_) + "'";
                    int ret1 = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sql);
                }
                catch { }

                // The product is looked up again by its possibly new UserCode and FullName. The
                // barcode, size, price and photo steps run only when exactly one row matches.
                sql1 = "SELECT PTypeID FROM Ptype WITH (NOLOCK) WHERE (UserCode='" + SqlText(modelA1.UserCode) + "' AND FullName='" + SqlText(modelA1.FullName) + "')";
                DataTable dt3 = SQLDBManger.getDbHelper(DbName).Query(sql1).Tables[0];
                if (dt3.Rows.Count == 1)
                {
                    // A non-zero count sets msg to "condition99" and skips the fztm barcode row.
                    // When the count is zero, the barcode row is added with the same parameters as
                    // in InsertPtype.
                    string sql2 = "SELECT COUNT(1) FROM Ptype WITH (NOLOCK) WHERE Barcode='" + dt3.Rows[0][0].ToString() + "' AND PTypeID<>'" + SqlText(modelA1.PTypeID_) + "' ";
                    DataTable GoodidData = SQLDBManger.getDbHelper(DbName).Query(sql2).Tables[0];

                    if (int.Parse(GoodidData.Rows[0][0].ToString()) > 0)
                    {
                        msg = "condition99";
                    }
                    else
                    {
                        try
                        {
                            insertParam = new Dictionary<string, object>();
                            insertParam["SortID"] = SortID;
                            insertParam["PTypeID"] = dt3.Rows[0][0].ToString();
                            insertParam["BarCodeType"] = "0";
                            insertParam["Barcode"] = modelA1.Barcode;
                            insertParam["ColorGroupID"] = modelA1.ColorIdList.ToString() == "" ? "1" : modelA1.ColorIdList.ToString();
                            insertParam["SizeGroupID"] = modelA1.SizeIdList == "" ? "1" : modelA1.SizeIdList.ToString();
                            insertParam["Operator"] = "0";
                            insertParam["EntID"] = "0";
                            insertParam["OprateMethodID"] = "0";
                            insertParam["RuleID"] = "0";
                            insertParam["CycleEntID"] = "0";
                            insertParam["EPackCID"] = "0";
                            insertParam["EPackSID"] = "0";
                            insertParam["ScanCount"] = "0";
                            insertParam["ScanFCount"] = "0";
                            insertParam["ScanFPrice"] = "0";
                            insertParam["DealStatus"] = "0";
                            insertParam["DealFStatus"] = "0";
                            insertParam["DealPrice"] = "0";
                            insertParam["Weights"] = "0";
                            insertParam["Weightt"] = "0";
                            insertParam["Lowerlimit"] = "0";
                            insertParam["ColorName"] = "";
                            insertParam["SizeName"] = "";
                            insertParam["MIType"] = "0";
                            bool ret = SQLDBManger.getDbHelper(DbName).sql_table_runfz("i_fztm_90", insertParam);
                        }
                        catch { }
                    }

                    #region
                    // For a comma-separated size list, each size is inserted only when no
                    // PtypeStypeID row for PTypeID_ already has that STypeID. The existence check
                    // uses PTypeID_ from the request, while the insert uses the looked-up id.
                    try
                    {
                        if (modelA1.SizeIdList.Trim().Length > 0)
                        {
                            if (modelA1.SizeIdList.Contains(","))
                            {
                                string[] number = modelA1.SizeIdList.Split(',');

                                for (int j = 0; j < number.Length; j++)
                                {
                                    int ret = SQLDBManger.getDbHelper(DbName).ExecuteSql("IF NOT EXISTS(SELECT 1 FROM PtypeStypeID WHERE PTypeID='" + SqlText(modelA1.PTypeID_) + "' AND STypeID='" + SqlText(number[j].ToString()) + "') INSERT INTO PtypeStypeID (PTypeID,STypeID,CTypeID,PackQty,IfMRP,Ext01,Ext02) Select '" + dt3.Rows[0][0].ToString() + "','" + SqlText(number[j].ToString()) + "',0,0,0,'',''");
                                }
                            }
                            else
                            {
                                int ret = SQLDBManger.getDbHelper(DbName).ExecuteSql("IF NOT EXISTS(SELECT 1 FROM PtypeStypeID WITH (NOLOCK) WHERE PTypeID='" + SqlText(modelA1.PTypeID_) + "' AND STypeID='" + SqlText(modelA1.ColorIdList) + "') INSERT INTO PtypeStypeID (PTypeID,STypeID,CTypeID,PackQty,IfMRP,Ext01,Ext02) Select '" + dt3.Rows[0][0].ToString() + "','" + SqlText(modelA1.SizeIdList) + "',0,0,0,'',''");
                            }
                        }
                    }
                    catch { }
                    #endregion

                    #region
                    try
                    {
                        if (modelA1.SizeIdList.Trim().Length > 0)
                        {
                            if (modelA1.SizeIdList.Contains(","))
                            {
                                string[] number = modelA1.SizeIdList.Split(',');

                                for (int j = 0; j < number.Length; j++)
                                {
                                    int ret = SQLDBManger.getDbHelper(DbName).ExecuteSql("INSERT INTO PtypeStypeID (PTypeID,STypeID,CTypeID,PackQty,IfMRP,Ext01,Ext02) Select '" + dt3.Rows[0][0].ToString() + "','" + SqlText(number[j].ToString()) + "',0,0,0,'',''");
                                }
                            }
                            else
                            {
                                int ret = SQLDBManger.getDbHelper(DbName).ExecuteSql("INSERT INTO PtypeStypeID (PTypeID,STypeID,CTypeID,PackQty,IfMRP,Ext01,Ext02) Select '" + dt3.Rows[0][0].ToString() + "','" + SqlText(modelA1.SizeIdList) + "',0,0,0,'',''");
                            }
                        }
                    }
                    catch { }
                    #endregion

                    // Same step as in InsertPtype: the first active BaseInfoBillCode BillID is
                    // passed to i_solnoren_fz1001, and nothing happens when there is none.
                    try
                    {
                        string sql2222 = "select BillID from basicBill WITH (NOLOCK) where BillType='BaseInfoBillCode' and Flag='1'";
                        DataTable dt23333 = SQLDBManger.getDbHelper(DbName).Query(sql2222).Tables[0];
                        if (dt23333.Rows.Count > 0)
                        {
                            insertParam = new Dictionary<string, object>();
                            insertParam["FZ1001"] = "BaseInfoBillCode";
                            insertParam["FZ1002"] = dt23333.Rows[0]["BillID"].ToString();
                            bool ret = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("i_solnoren_fz1001", insertParam);
                        }
                    }
                    catch { }

                    // Unlike InsertPtype, all price writes share one try, so the first failing
                    // call skips the remaining labels. They also use PTypeID_ from the request
                    // rather than the looked-up id.
                    try
                    {
                        if (modelA1.RetailPrice != "")
                        {
                            insertParam = new Dictionary<string, object>();
                            insertParam["FZ2001"] = "系统零售价";
                            insertParam["FZ2003"] = modelA1.PTypeID_;
                            insertParam["FZ2004"] = modelA1.RetailPrice;
                            bool ret = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("i_solnoren_fz2001", insertParam);
                        }

                        if (modelA1.SalePrice1 != "")
                        {
                            insertParam = new Dictionary<string, object>();
                            insertParam["FZ2001"] = "会员价格1";
                            insertParam["FZ2003"] = modelA1.PTypeID_;
                            insertParam["FZ2004"] = modelA1.SalePrice1;
                            bool ret = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("i_solnoren_fz2001", insertParam);
                        }

                        if (modelA1.SalePrice2 != "")
                        {
                            insertParam = new Dictionary<string, object>();
                            insertParam["FZ2001"] = "会员价格2";
                            insertParam["FZ2003"] = modelA1.PTypeID_;
                            insertParam["FZ2004"] = modelA1.SalePrice2;
                            bool ret = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("i_solnoren_fz2001", insertParam);
                        }

                        if (modelA1.SalePrice3 != "")
                        {
                            insertParam = new Dictionary<string, object>();
                            insertParam["FZ2001"] = "会员价格3";
                            insertParam["FZ2003"] = modelA1.PTypeID_;
                            insertParam["FZ2004"] = modelA1.SalePrice3;
                            bool ret = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("i_solnoren_fz2001", insertParam);
                        }

                        if (modelA1.SalePrice4 != "")
                        {
                            insertParam = new Dictionary<string, object>();
                            insertParam["FZ2001"] = "会员价格4";
                            insertParam["FZ2003"] = modelA1.PTypeID_;
                            insertParam["FZ2004"] = modelA1.SalePrice4;
                            bool ret = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("i_solnoren_fz2001", insertParam);
                        }

                        if (modelA1.SalePrice5 != "")
                        {
                            insertParam = new Dictionary<string, object>();
                            insertParam["FZ2001"] = "会员价格5";
                            insertParam["FZ2003"] = modelA1.PTypeID_;
                            insertParam["FZ2004"] = modelA1.SalePrice5;
                            bool ret = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("i_solnoren_fz2001", insertParam);
                        }

                        if (modelA1.SalePrice6 != "")
                        {
                            insertParam = new Dictionary<string, object>();
                            insertParam["FZ2001"] = "会员价格6";
                            insertParam["FZ2003"] = modelA1.PTypeID_;
                            insertParam["FZ2004"] = modelA1.SalePrice6;
                            bool ret = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("i_solnoren_fz2001", insertParam);
                        }

                        if (modelA1.BuyPrice1 != "")
                        {
                            insertParam = new Dictionary<string, object>();
                            insertParam["FZ2001"] = "建议采购价";
                            insertParam["FZ2003"] = modelA1.PTypeID_;
                            insertParam["FZ2004"] = modelA1.BuyPrice1;
                            bool ret = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("i_solnoren_fz2001", insertParam);
                        }
                    }
                    catch { }

                    #region 保存图片

                    // Same two-stage photo save as in InsertPtype, writing to the same folder and
                    // file-name pattern and to photo type 1 of the looked-up product.
                    if (modelA1.Img != "")
                    {
                        try
                        {
                            //通过base64进行格式转换成图片
                            byte[] bytes = Convert.FromBase64String(modelA1.Img);
                            MemoryStream stream = new MemoryStream(bytes);
                            Bitmap bit = (Bitmap)System.Drawing.Image.FromStream(stream);
                            //获取路径并提取文件名
                            string rootPath = System.Web.HttpRuntime.AppDomainAppPath + "pdtphotoClothing";
                            if (!Directory.Exists(rootPath))
                            {
                                DirectoryInfo rootPath1 = Directory.CreateDirectory(rootPath);
                            }
                            string path = System.Web.HttpRuntime.AppDomainAppPath + "pdtphotoClothing\\" + modelA1.FullName + modelA1.UserCode + ".jpg";
                            string filename = "/pdtphotoClothing/" + modelA1.FullName + modelA1.UserCode + ".jpg";
                            string savePath = System.Web.HttpContext.Current.Server.MapPath(filename);
                            // A name that resolves outside the photo folder throws into the empty
                            // catch, which skips the disk save and the first database write.
                            if (!IsInsideFolder(rootPath, path) || !IsInsideFolder(rootPath, savePath))
                            {
                                bit.Dispose();
                                throw new ArgumentException("Invalid photo file name.");
                            }
                            bit.Save(savePath);
                            bit.Dispose();

                            // The saved file is read back in full, so the first database write
                            // stores the re-encoded image rather than the uploaded bytes.
                            FileStream fileStream = new FileStream(path, FileMode.Open);
                            byte[] bt = new byte[fileStream.Length];
                            BinaryReader br = new BinaryReader(fileStream);
                            bt = br.ReadBytes(Convert.ToInt32(fileStream.Length));
                            fileStream.Close();

                            try
                            {
                                // Updates the existing type 1 photo row for the product, or
                                // inserts one stamped with the current time.
                                string a = "select * from PtypePhoto where PTypeID='" + dt3.Rows[0][0].ToString() + "' and PhotoType='" + 1 + "' ";
                                DataTable nullPhoto = SQLDBManger.getDbHelper(DbName).Query(a).Tables[0];
                                if (nullPhoto.Rows.Count > 0)
                                {
                                    a = "update PtypePhoto set FileStore=@PeGraphFileStore,DataBaseFlag='I',DataBillID='0' where PTypeID='" + dt3.Rows[0][0].ToString() + "' and PhotoType='" + 1 + "' ";
                                }
                                else a = string.Format("insert into PtypePhoto (PTypeID,PhotoType,FileStore,DataBaseFlag,DataBillID,DataModifyDate) values ('{0}','{1}',@PeGraphFileStore,'I','0','{2}')", dt3.Rows[0][0].ToString(), 1, DateTime.Now.ToString());
                                int ret1 = SQLDBManger.getDbHelper(DbName).Writre(a, bt);
                            }
                            catch { }
                        }
                        catch (Exception)
                        {
                        }

                        // Runs whether or not the first stage succeeded. It overwrites FileStore
                        // with the raw decoded upload when a photo row exists.
                        try
                        {
                            byte[] bytes = Convert.FromBase64String(modelA1.Img);

                            SqlParameter[] parameters = {
                                       new SqlParameter("@PeGraphFileStore", bytes)
                               };

                            string sql = "update PtypePhoto set DataBaseFlag='I',DataBillID='0',DataModifyDate=getdate() where PTypeID='" + dt3.Rows[0][0].ToString() + "' and PhotoType=1";
                            int ret1 = SQLDBManger.getDbHelper(DbName).ExecuteSql(sql);
                            sql = "if exists(select 1 from PtypePhoto where PTypeID='" + dt3.Rows[0][0].ToString() + "') update PtypePhoto set FileStore=@PeGraphFileStore,FilePath='',DataBaseFlag='I' where PhotoType=1 and PTypeID='" + dt3.Rows[0][0].ToString() + "'";
                            ret1 = SQLDBManger.getDbHelper(DbName).ExecuteSql(sql.ToString(), parameters);
                        }
                        catch { }
                    }

                    #endregion
                }
            }
            catch { }
            // Reached after the try finishes or after an exception is swallowed. Any earlier msg,
            // such as "condition99" or the BillID failure text, is replaced here.
            msg = "OK";
            return msg;
        }

        /// <summary>
        /// 查询会员消费清单 20200330
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="VipCardCode"></param>
        /// <param name="LoginId"></param>
        /// <param name="StratDate"></param>
        /// <param name="EndDate"></param>
        /// <param name="CardType"></param>
        /// <param name="VipCardName"></param>
        /// <param name="VipCardPhone"></param>
        /// <returns></returns>
        public override DataTable GetVipCardConsumption(string DbName, string VipCardCode, string LoginId, string StratDate, string EndDate, string CardType, string VipCardName, string VipCardPhone)
        {
            // sql1 gathers optional filter conditions, each starting with " AND "; a filter is
            // added only when its argument is neither null nor empty.
            DataTable dt = new DataTable();
            string sqlString = "";
            string sql1 = "";
            if (!string.IsNullOrEmpty(VipCardCode))
            {
                // The card code must match exactly, while name and phone below match as
                // substrings. SqlText escapes quotes only, so % and _ typed by the caller still
                // act as LIKE wildcards.
                sql1 = sql1 + " AND a.CardCode='" + SqlText(VipCardCode) + "'";
            }

            if (!string.IsNullOrEmpty(VipCardName))
            {
                sql1 = sql1 + " AND c.FullName LIKE '%" + SqlText(VipCardName) + "%'";
            }
            if (!string.IsNullOrEmpty(VipCardPhone))
            {
                sql1 = sql1 + " AND c.MobileTel LIKE '%" + SqlText(VipCardPhone) + "%'";
            }
            if (!string.IsNullOrEmpty(CardType))
            {
                sql1 = sql1 + " AND a.DiscountTypeName='" + SqlText(CardType) + "' ";
            }
            // The date range applies only when both ends are given, and both bounds are inclusive.
            // Giving just one date applies no date filter at all.
            if (!string.IsNullOrEmpty(StratDate) && !string.IsNullOrEmpty(EndDate))
            {
                sql1 = sql1 + " AND (dbo.f_date(b.LastUpdateDate) >='" + SqlText(StratDate.ToString()) + "' AND dbo.f_date(b.LastUpdateDate) <='" + SqlText(EndDate.ToString()) + "')";
            }

            // Joins each member card to its sale timestamps, taken from the union of Vip_Info_Sale
            // and Vip_Info_Sale_New, plus the user and the discount type. sql1 goes into three
            // places: the main WHERE, the IN subquery and after HAVING 1 = 1. Every column it can
            // name is in the GROUP BY, so it is valid in HAVING. Because b.LastUpdateDate is
            // grouped, a card yields one row per distinct sale time, and a card with no sales
            // yields one row with a null date.
            sqlString = @"      SELECT a.CardCode AS '会员卡号'
                                                                        ,c.FullName AS '会员姓名'
                                                                        ,c.MobileTel AS '手机号'
                                                                        ,c.Sex AS '性别'
                                                                        ,d.FullName AS '会员级别'
                                                                        ,a.DiscountTypeName AS '会员卡类型'
                                                                        ,dbo.f_date(a.RegDate) AS '会员开卡时间'
                                                                        ,SUM(a.SaveTotalMoney) AS '累计充值金额'
                                                                        ,SUM(a.PrePayMoney) AS '累计购物金额'
                                                                        ,a.Preferment AS '累计优惠金额'
                                                                        ,SUM(a.SaveBalance) AS '充值余额'
                                                                        ,SUM(a.DiscountTotal) AS '现金余额'
                                                                        ,SUM(a.PrePayNum) AS '累计购物数量'
                                                                        ,SUM(a.PrePayBillCount) AS '累计消费单数'
                                                                        ,c.Birthday AS '出生日期'
                                                                        ,SUM(a.BalancePayMoney) AS '余额支付'
                                                                        ,SUM(a.HotUseValue) AS '已使用积分'
                                                                        ,a.HotValue AS '消费单号'
                                                                        ,SUM(a.CurBalance) AS '可用余额'
                                                                        ,SUM(a.CurMoney) AS '现金余额'
                                                                        ,SUM(a.LargessValue) AS '上次兑换积分'
                                                                        ,a.LargessUpdateDate AS '积分兑换时间',
																		dbo.f_date(b.LastUpdateDate) as '消费日期'
                                                        FROM Shjmember AS a WITH(NOLOCK) LEFT JOIN( SELECT dbo.Vip_Info_Sale_New.LastUpdateDate,dbo.Vip_Info_Sale_New.ValueCode from
                                                             (select ValueCode,LastUpdateDate from Vip_Info_Sale union all select ValueCode,LastUpdateDate from Vip_Info_Sale_New) Vip_Info_Sale_New)AS b ON a.CardCode=b.ValueCode 
                                                                                                    LEFT JOIN beUserInfo AS c WITH(NOLOCK) ON a.UserCode_=c.UserCode 
                                                                                                    LEFT JOIN (SELECT FullName,ParID FROM posDiscountType)AS d ON d.ParID=a.MemberType 
                                                        WHERE a.Flag = 1 "
                        + sql1
                        + @" AND a.CardCode IN (SELECT a.CardCode FROM Shjmember AS a WITH(NOLOCK) LEFT JOIN
                                                             (select ValueCode,LastUpdateDate from Vip_Info_Sale union all select ValueCode,LastUpdateDate from Vip_Info_Sale_New) AS b ON a.CardCode=b.ValueCode 
                                                                                                    LEFT JOIN beUserInfo AS c WITH(NOLOCK) ON a.UserCode_=c.UserCode 
                                                        WHERE a.Flag = 1 "
                        + sql1
                        + @") GROUP BY a.CardCode 
                                                                                        ,c.FullName 
                                                                                        ,c.MobileTel 
                                                                                        ,c.Sex
                                                                                        ,d.FullName 
                                                                                        ,a.DiscountTypeName 
                                                                                        ,a.RegDate 
                                                                                        ,a.Preferment 
                                                                                        ,c.Birthday
                                                                                        ,a.HotValue
                                                                                        ,a.LargessValue
                                                                                        ,a.LargessUpdateDate,b.LastUpdateDate
                                                        HAVING 1 = 1 "
                        + sql1;

            // Fills dt with the query result and returns it; the column headers are the aliases in
            // the SELECT.
            dt = SQLDBManger.getDbHelper(DbName).sql_table(sqlString.ToString(), dt);
            return dt;
        }

        /// <summary>
        /// GetFZFZGetBillCourse 调拨单查询界面返 20200430
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="BeginDate"></param>
        /// <param name="EndDate"></param>
        /// <param name="State"></param>
        /// <param name="EtypeID_"></param>
        /// <param name="BillCode"></param>
        /// <param name="KtypeID_"></param>
        /// <param name="KtypeID2_"></param>
        /// <param name="PtypeID_"></param>
        /// <param name="SaveBeginDate"></param>
        /// <param name="SaveEnddate"></param>
        /// <param name="LoginID"></param>
        /// <param name="StypeID_"></param>
        /// <returns></returns>
        public override DataTable GetFZFZGetBillCourse(string DbName, string BeginDate, string EndDate, string State, string EtypeID_, string BillCode, string KtypeID_, string KtypeID2_, string PtypeID_, string SaveBeginDate, string SaveEnddate, string LoginID, string StypeID_)
        {
            // Every filter argument except PtypeID_ is trimmed without a null check, so those
            // arguments must not be null. An empty or all-space value skips its filter.
            DataTable dt = new DataTable();
            StringBuilder sqlString = new StringBuilder();

            string sql1 = "";

            // Bill date bounds are compared as strings and are inclusive at both ends; for
            // example, "2020-01-01" to "2020-01-31" keeps both end days when billdate holds dates
            // only.
            if (BeginDate.Trim().Length != 0)
            {
                sql1 = sql1 + " and (a.billdate>='" + SqlText(BeginDate) + "')";
            }
            if (EndDate.Trim().Length != 0)
            {
                sql1 = sql1 + " and (a.billdate<='" + SqlText(EndDate) + "')";
            }
            // tabcreatedate is not qualified with a table alias, so it resolves against kcMoveBill
            // inside the subquery where sql1 is inserted.
            if (SaveBeginDate.Trim().Length != 0)
            {
                sql1 = sql1 + " and tabcreatedate>='" + SqlText(SaveBeginDate) + "'";
            }
            if (SaveEnddate.Trim().Length != 0)
            {
                sql1 = sql1 + " and tabcreatedate<='" + SqlText(SaveEnddate) + "'";
            }
            if (EtypeID_.Trim().Length != 0)
            {
                sql1 = sql1 + " AND a.EtypeID_='" + SqlText(EtypeID_) + "'";
            }
            if (BillCode.Trim().Length != 0)
            {
                sql1 = sql1 + " AND a.Billcode='" + SqlText(BillCode) + "'";
            }
            if (KtypeID_.Trim().Length != 0)
            {
                sql1 = sql1 + " AND a.KtypeID_='" + SqlText(KtypeID_) + "'";
            }
            if (KtypeID2_.Trim().Length != 0)
            {
                sql1 = sql1 + " AND a.KtypeID2_='" + SqlText(KtypeID2_) + "'";
            }
            // PtypeID_ is the only filter that accepts null. It limits the bill lines before they
            // are summed, so the totals then cover only that product's lines.
            if (!string.IsNullOrEmpty(PtypeID_) && PtypeID_.Trim().Length != 0)
            {
                sql1 = sql1 + " AND a.Ptypeid='" + SqlText(PtypeID_) + "'";
            }
            // State "1" lists bills with Flag=1, and "2" lists bills with State=1. Any other value
            // leaves the builder empty, so an empty command text is passed to sql_table.
            if (State == "1")//单据
            {
                // The inner query sums kcMoveBill lines per bill, warehouse pair and employee. The
                // outer query joins the employee and both warehouses and groups again by bill,
                // ordered by BillCode. When the source warehouse name is missing, FullName falls
                // back to the bill code.
                sqlString.Append(" SELECT dbo.f_OptionsDbName()+'数据库' UnitName ,BillCode AS 单据编号,");
                sqlString.Append("dbo.f_date(a.BillDate) as 单据日期,");
                sqlString.Append(" SUM(a.Qty) AS 调拨数量,SUM(Qty2) as 实收数量,");
                sqlString.Append("dbo.f_get_gate_name( KtypeID_) as '调出仓库',g.KtypeName as '调入仓库',SUM(SaleMoney)as 调拨总额,SUM(SendMoney)as 实收总额");
                sqlString.Append("  ,isnull(c.FullName,a.BillCode)as FullName from ");
                sqlString.Append("(Select EtypeId_,KtypeId_,KtypeId2_,BillCode,BillDate,");
                sqlString.Append(" sum(SaleMoney)SaleMoney,sum(SendMoney)SendMoney,  sum(Qty)Qty,sum(Qty2)Qty2 FROM kcMoveBill a");
                // sql1 goes inside the subquery, so every filter alias a refers to kcMoveBill
                // lines rather than the outer aggregated rows.
                sqlString.Append(" WITH (NOLOCK) where  Flag=1" + sql1 + " Group by EtypeId_,KtypeId_,KtypeId2_,BillCode,BillDate");
                sqlString.Append(" )a left join psetemploy b on a.EtypeId_=b.ParId");
                sqlString.Append(" left join posktype c on a.KtypeId_=C.ParId");
                sqlString.Append(" left join posktype g on a.KtypeId2_=G.ParId");
                sqlString.Append(" Group by  isnull(c.FullName,a.BillCode),BillCode,a.BillDate,KtypeID_,KtypeID2_,b.FullName,g.KtypeName Order  BY BillCode");
            }
            else if (State == "2")
            {
                // Same shape as the State "1" query, except that lines are selected by State=1
                // instead of Flag=1.
                sqlString.Append(" SELECT dbo.f_OptionsDbName()+'数据库' UnitName ,");
                sqlString.Append("BillCode AS 单据编号,dbo.f_date(a.BillDate) as 单据日期,");
                sqlString.Append("SUM(a.Qty) AS 调拨数量,SUM(Qty2) as 实收数量,");
                sqlString.Append("dbo.f_get_gate_name( KtypeID_) as '调出仓库',g.KtypeName as '调入仓库',SUM(SaleMoney)as 调拨总额,SUM(SendMoney)as 实收总额,isnull(c.FullName,a.BillCode)as FullName ");
                sqlString.Append(" from (Select EtypeId_,KtypeId_,KtypeId2_,");
                sqlString.Append("BillCode,BillDate, sum(SaleMoney)SaleMoney,sum(SendMoney)SendMoney, sum(Qty)Qty,sum(Qty2)Qty2 FROM kcMoveBill a");
                sqlString.Append(" WITH (NOLOCK) where  State=1" + sql1 + " Group by EtypeId_,KtypeId_,KtypeId2_,BillCode,BillDate");
                sqlString.Append(" )A left join psetemploy b on a.EtypeId_=b.ParId");
                sqlString.Append(" left join posktype c on a.KtypeId_=C.ParId");
                sqlString.Append(" left join posktype g on a.KtypeId2_=G.ParId");
                sqlString.Append(" Group by  isnull(c.FullName,a.BillCode),BillCode,a.BillDate,KtypeID_,b.FullName,g.KtypeName Order  BY BillCode");
            }
            // Runs the built statement on the helper for DbName and returns the filled table.
            return SQLDBManger.getDbHelper(DbName).sql_table(sqlString.ToString(), dt);
        }

    }
}
