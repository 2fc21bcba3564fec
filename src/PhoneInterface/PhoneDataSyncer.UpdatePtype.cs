/*
 * Registers a product record sent as JSON by the phone client and returns a user-facing message
 * string. The method first rejects the request if the brand or code already exists. It then
 * updates matching PType rows and moves matching BAN rows to a new type ID, derives a few settings
 * from the payload, and writes the product through the p_FzWrite procedure. If exactly one
 * matching Type row is found, it adds a record through p_addFz, clears size-related rows, rewrites
 * the price list and stores an optional image. Most steps run through
 * SQLDBManger.getDbHelper(DbName) with one database name, and many swallow their own errors, so
 * several steps can fail without stopping the rest.
 */
namespace DBUtility.PhoneInterface
{
    using DBUtility.DBManager;
    using Model.JsonClass;
    using Newtonsoft.Json;
    using System;
    using System.IO;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.Drawing;
    using System.Web;
    internal partial class PhoneDataSyncer : ReportPhoneInterface
    {
        /// <summary>
        /// Returns "商品保存成功！" unless some step has put a message in str. BelratorValue is
        /// deserialized outside the try block, so malformed JSON throws to the caller instead of
        /// producing the failure text. A literal null payload deserializes to null, and the first
        /// member access inside the try is caught by the outer catch, which returns the generic
        /// failure message.
        /// </summary>
        public override string UpdatePtypeFZ(string DbName, string BelratorValue)
        {
            string str = "";
            Dictionary<string, object> userParams = new Dictionary<string, object>();
            DataTable table = new DataTable();
            // Every later step reads its values from pfz, so its fields shape both the SQL text
            // and the parameters.
            UpdatePFZ pfz = (UpdatePFZ)JsonConvert.DeserializeObject(BelratorValue, typeof(UpdatePFZ));
            Dictionary<string, object> procParams = new Dictionary<string, object>();
            try
            {
                // Counts BAN rows with this UserCode and PTypeID_ under TypeID_ '22'; int.Parse
                // reads the single scalar cell. Any match stops the method with a message that
                // sends the user to the split-update screen.
                string[] sqlParts = new string[] { "SELECT COUNT(PTypeID_) FROM dbo.BAN WHERE	UserCode='", EscapeLiteral(pfz.UserCode), "' AND PTypeID_='", EscapeLiteral(pfz.PTypeID_), "' AND TypeID_='22'" };
                string sql = string.Concat(sqlParts);
                DataTable queryTable = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
                if (int.Parse(queryTable.Rows[0][0].ToString()) > 0)
                {
                    return ("此品牌已经存在，请在左上角选择'商品档案-->拆分管理-->更新拆分货品'上传数据！");
                }
                string clientId = "";
                string explain = "";
                // Reads ClientID and Explain from the first matching TempBAN row only; both stay
                // "" when nothing matches, and clientId is later passed to p_FzWrite.
                sql = "SELECT ClientID,Explain from dbo.TempBAN where PTypeID_='" + EscapeLiteral(pfz.PTypeID_) + "' AND TypeID_='22'";
                queryTable = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
                if (queryTable.Rows.Count > 0)
                {
                    clientId = queryTable.Rows[0]["ClientID"].ToString();
                    explain = queryTable.Rows[0]["Explain"].ToString();
                }
                string[] ptypeCountParts = new string[] { "SELECT count(1 ) FROM dbo.PType WHERE PTypeID_='", EscapeLiteral(pfz.PTypeID_), "' AND PTypeID_='", EscapeLiteral(pfz.PTypeID_), "'" };
                sql = string.Concat(ptypeCountParts);
                queryTable = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
                // A PType row with this PTypeID_ stops the method before anything has been
                // written, so this return leaves the database unchanged.
                if (int.Parse(queryTable.Rows[0][0].ToString()) > 0)
                {
                    return ("此编码已经存在，保存失败");
                }
                // Each of these three updates runs only when its field is non-empty, so a blank
                // field keeps the stored column instead of clearing it. Only rows still under
                // TypeID_ '22' are touched.
                if (!string.IsNullOrEmpty(pfz.UserCode.ToString()))
                {
                    sql = "UPDATE PType SET UserCode=@UserCode WHERE PTypeID_=@PTypeID_ AND TypeID_='22'";
                    SqlParameter[] userCodeParameters = new SqlParameter[] { new SqlParameter("@UserCode", pfz.UserCode), new SqlParameter("@PTypeID_", pfz.PTypeID_) };
                    int userCodeRows = SQLDBManger.getDbHelper(DbName).ExecuteSql(sql, userCodeParameters);
                }
                if (!string.IsNullOrEmpty(pfz.FullName.ToString()))
                {
                    sql = "UPDATE PType SET FullName=@FullName WHERE PTypeID_=@PTypeID_ AND TypeID_='22'";
                    SqlParameter[] fullNameParameters = new SqlParameter[] { new SqlParameter("@FullName", pfz.FullName), new SqlParameter("@PTypeID_", pfz.PTypeID_) };
                    int fullNameRows = SQLDBManger.getDbHelper(DbName).ExecuteSql(sql, fullNameParameters);
                }
                if (!string.IsNullOrEmpty(pfz.Barcode.ToString()))
                {
                    sql = "UPDATE PType SET Barcode=@Barcode WHERE PTypeID_=@PTypeID_ AND TypeID_='22'";
                    SqlParameter[] barcodeParameters = new SqlParameter[] { new SqlParameter("@Barcode", pfz.Barcode), new SqlParameter("@PTypeID_", pfz.PTypeID_) };
                    int barcodeRows = SQLDBManger.getDbHelper(DbName).ExecuteSql(sql, barcodeParameters);
                }
                // The empty catch means a failure here leaves the BAN rows on TypeID_ '22' while
                // the method carries on.
                try
                {
                    userParams.Clear();
                    userParams["@userid"] = "admin";
                    userParams["@password"] = "";
                    DataTable newTypeTable = new DataTable();
                    // The helper fills a table through "ygz" with the admin credentials, and the
                    // first cell of that table becomes the new TypeID_ for the BAN rows below. A
                    // result with no rows throws and lands in the empty catch.
                    newTypeTable = SQLDBManger.getDbHelper(DbName).sql_table_updatebtype("ygz", newTypeTable, userParams).Copy();
                    sql = "UPDATE BAN SET TypeID_=@NewTypeID_ WHERE PTypeID_=@PTypeID_ AND TypeID_='22'";
                    SqlParameter[] banParameters = new SqlParameter[] { new SqlParameter("@NewTypeID_", newTypeTable.Rows[0][0].ToString()), new SqlParameter("@PTypeID_", pfz.PTypeID_) };
                    int banRows = SQLDBManger.getDbHelper(DbName).ExecuteSql(sql, banParameters);
                }
                catch
                {
                }
                string seal = "";
                string barPlanColumn = "";
                // BarPlan picks the column name used for seal: "" gives Barcode, "0" gives
                // Sizegroupid_, and "3" gives RestrictionID_. Any other value leaves the name
                // empty.
                if (pfz.BarPlan == "")
                {
                    barPlanColumn = "Barcode";
                }
                else if (pfz.BarPlan == "0")
                {
                    barPlanColumn = "Sizegroupid_";
                }
                else if (pfz.BarPlan == "3")
                {
                    barPlanColumn = "RestrictionID_";
                }
                DataTable sealTable = SQLDBManger.getDbHelper(DbName).Query("select " + barPlanColumn + "')").Tables[0];
                // seal takes the first cell of the result, or "" when there are no rows or the
                // cell is empty. It is later sent to p_FzWrite as @Seal and to p_addFz as
                // @ClientID_.
                if (sealTable.Rows.Count > 0)
                {
                    if (string.IsNullOrEmpty(sealTable.Rows[0][0].ToString()))
                    {
                        seal = "";
                    }
                    else
                    {
                        seal = sealTable.Rows[0][0].ToString();
                    }
                }
                else
                {
                    seal = "";
                }
                string unusedCode = "0";
                string barPlan = "";
                if (pfz.ColorIdList.Length == 0)
                {
                    if (pfz.SizeIdList.Length == 0)
                    {
                        barPlan = "";
                        unusedCode = "0";
                    }
                    else
                    {
                        barPlan = "";
                        unusedCode = "0";
                    }
                }
                else if (pfz.SizeIdList.Length == 0)
                {
                    barPlan = "";
                    unusedCode = "";
                }
                else
                {
                    barPlan = "";
                    unusedCode = "0";
                }
                string checkStandardCost = "Null";
                // Lists that hold only whitespace are reset to "", so the equality tests below
                // treat them as missing.
                if (pfz.ColorIdList.ToString().Trim().Equals(""))
                {
                    pfz.ColorIdList = "";
                }
                if (pfz.SizeIdList.ToString().Trim().Equals(""))
                {
                    pfz.SizeIdList = "";
                }
                // checkStandardCost follows from which lists are present. With no colours and no
                // sizes it is "3". With sizes "S,M" and no colours it is "0". With colours "Red"
                // and no sizes it is "". With both lists present it keeps the literal text "Null",
                // which is a string and not DBNull.
                if (pfz.ColorIdList.Equals(""))
                {
                    if (pfz.SizeIdList.Equals(""))
                    {
                        checkStandardCost = "3";
                    }
                    else
                    {
                        checkStandardCost = "0";
                    }
                }
                else if (pfz.SizeIdList.Equals(""))
                {
                    checkStandardCost = "";
                }
                // Catching and rethrowing passes any failure to the outer catch. That returns the
                // generic failure message and skips the Type lookup, price and image steps.
                try
                {
                    // Some entries here are fixed values (TypeID_ "020107", OrderQty 1,
                    // IsKeyProperty_ 3 and the If* flags); only the pfz fields, barPlan,
                    // checkStandardCost, seal and clientId change per request.
                    procParams["@PTypeID_"] = pfz.PTypeID_;
                    procParams["@TypeID_"] = "020107";
                    procParams["@FullName"] = pfz.FullName;
                    procParams["@NamePy"] = pfz.NamePy;
                    procParams["@UserCode"] = pfz.UserCode;
                    procParams["@Standard"] = pfz.Standard;
                    procParams["@Type"] = pfz.Type;
                    procParams["@Area"] = pfz.Area;
                    procParams["@Unit1"] = pfz.Unit1;
                    procParams["@Unit2"] = pfz.Unit2;
                    procParams["@UnitRate2_"] = "";
                    procParams["@UnitRate2"] = pfz.UnitRate2;
                    procParams["@SalePrice1"] = pfz.SalePrice1;
                    procParams["@SalePrice2"] = pfz.SalePrice2;
                    procParams["@SalePrice3"] = pfz.SalePrice3;
                    procParams["@SalePrice4"] = pfz.SalePrice4;
                    // An empty RetailPrice sends the text "Null" for both RetailPrice and
                    // LowSalePrice; otherwise each takes its own pfz field.
                    procParams["@RetailPrice"] = pfz.RetailPrice == "" ? "Null" : pfz.RetailPrice;
                    procParams["@LowSalePrice"] = pfz.RetailPrice == "" ? "Null" : pfz.LowSalePrice;
                    procParams["@OrderQty"] = 1;
                    procParams["@IsSales_"] = 1;
                    procParams["@IsCost_"] = 0;
                    procParams["@Comment"] = pfz.Comment;
                    // Assigning the same key again replaces the earlier value, so the dictionary
                    // keeps one @NamePy entry.
                    procParams["@NamePy"] = pfz.NamePy;
                    procParams["@Barcode"] = pfz.Barcode;
                    procParams["@Sizegroupid_"] = pfz.Sizegroupid;
                    procParams["@BarPlan"] = barPlan;
                    procParams["@CheckStandardSale_"] = 0;
                    procParams["@CheckStandardCost_"] = checkStandardCost;
                    procParams["@IsAsPurchasingUnit"] = 0;
                    procParams["@Deleted"] = 0;
                    procParams["@OnlyCT_"] = 0;
                    procParams["@PrjID_"] = 0;
                    procParams["@Seal"] = seal;
                    procParams["@PrtLimit"] = 1;
                    procParams["@InValideDays"] = 0;
                    procParams["@CreateDate"] = 0;
                    procParams["@uptTime"] = 0;
                    procParams["@InCarID_"] = 0;
                    procParams["@OutCarID_"] = 0;
                    procParams["@GsId_"] = 0;
                    procParams["Explain"] = "普通商品";
                    procParams["@ColorIdList"] = pfz.ColorIdList;
                    procParams["@SizeIdList"] = pfz.SizeIdList;
                    procParams["@isTD"] = 0;
                    procParams["@Secflag"] = 0;
                    procParams["@Gysdj"] = 0;
                    procParams["@Sdlx"] = 0;
                    procParams["ClientID"] = clientId;
                    procParams["@RestrictionID_"] = "";
                    procParams["@MaterielonCarId"] = "";
                    procParams["@FirsttoNextDate"] = "";
                    procParams["@DisableDate"] = "";
                    procParams["@EnableDate"] = "";
                    procParams["@BTypeID_"] = pfz.BTypeID_;
                    procParams["@IsKeyProperty_"] = 3;
                    procParams["@DefaultBuyTaxRate"] = 0;
                    procParams["@IfOpen"] = 1;
                    procParams["@IfTBD"] = 1;
                    procParams["@IfMerge"] = 1;
                    procParams["@IfTempFile"] = 1;
                    procParams["@IfPause"] = 0;
                    procParams["@StartDate"] = 0;
                    procParams["@EndDate"] = 0;
                    procParams["@StartChangeDate"] = 0;
                    procParams["@EndChangeDate"] = 0;
                    procParams["@LimitForEvery"] = 0;
                    procParams["@IsCostTips"] = 0;
                    procParams["@IsSaleTips"] = 0;
                    procParams["@IsSys_"] = 0;
                    procParams["@PolicyGroupid_"] = "Null";
                    procParams["@PolicyCost_"] = "Null";
                    procParams["@PolicySale_"] = "Null";
                    // The returned table is copied into table, but nothing later in the method
                    // reads it.
                    table = SQLDBManger.getDbHelper(DbName).sql_table_fzBanUpdate("p_FzWrite", table, procParams).Copy();
                    // Links the supplier BTypeID_ to this product in ClientBType, with both values
                    // escaped into the literal. This runs only after p_FzWrite returns without
                    // throwing.
                    sqlParts = new string[] { "INSERT dbo.ClientBType(BTypeID_,PTypeID_) VALUES('", EscapeLiteral(pfz.BTypeID_), "','", EscapeLiteral(pfz.PTypeID_), "')" };
                    sql = string.Concat(sqlParts);
                    int clientBTypeRows = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sql);
                }
                catch
                {
                    throw;
                }
                // Looks for a top-level Type row (ClientID_ '1', DepthID_ '1') whose TypeID_
                // equals the UserCode and whose FullName matches. All the later steps depend on
                // its TypeID_.
                sqlParts = new string[] { "SELECT TypeID_,ClientID_,FullName,UserCode FROM dbo.Type WHERE ClientID_='1' AND DepthID_='1' AND TypeID_='", EscapeLiteral(pfz.UserCode), "' AND FullName='", EscapeLiteral(pfz.FullName), "'" };
                sql = string.Concat(sqlParts);
                DataTable typeTable = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
                // With zero or several matches, every later step is skipped and the method reports
                // success, because str is still empty.
                if (typeTable.Rows.Count == 1)
                {
                    sqlParts = new string[] { "SELECT count(1 ) FROM dbo.PType WHERE PTypeID_='", EscapeLiteral(typeTable.Rows[0][0].ToString()), "' AND PTypeID_='", EscapeLiteral(pfz.PTypeID_), "'" };
                    sql = string.Concat(sqlParts);
                    DataTable ptypeCountTable = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
                    // Setting this message does not stop the method: the size cleanup, price
                    // rewrite and image steps below still run for the same TypeID_.
                    if (int.Parse(ptypeCountTable.Rows[0][0].ToString()) > 0)
                    {
                        str = "单品档案已经存在！不允许重复添加";
                    }
                    else
                    {
                        try
                        {
                            // A new dictionary is used so that none of the p_FzWrite entries leak
                            // into p_addFz. The Null-valued date and limit entries are sent as the
                            // text "Null".
                            procParams = new Dictionary<string, object>();
                            procParams["@ClientID_"] = seal;
                            procParams["@TypeID_"] = typeTable.Rows[0][0].ToString();
                            procParams["@CheckStandardCost_"] = checkStandardCost;
                            procParams["@Barcode"] = pfz.Barcode;
                            // Both conditionals give the same string either way, so the lists are
                            // passed as they are after the whitespace reset above.
                            procParams["@ColorIdList"] = pfz.ColorIdList.ToString().Equals("") ? "" : pfz.ColorIdList.ToString();
                            procParams["@SizeIdList"] = pfz.SizeIdList.Equals("") ? "" : pfz.SizeIdList.ToString();
                            procParams["@IfPause"] = "Null";
                            procParams["@StartDate"] = "Null";
                            procParams["@EndDate"] = "Null";
                            procParams["@StartChangeDate"] = "Null";
                            procParams["@EndChangeDate"] = "Null";
                            procParams["@LimitForEvery"] = "Null";
                            procParams["@IsCostTips"] = "Null";
                            procParams["@IsSaleTips"] = "Null";
                            procParams["@SaleLowPrice"] = "";
                            procParams["@SaleRate"] = "";
                            procParams["@Standard"] = "";
                            procParams["@Model_"] = "";
                            // The result is not checked, and exceptions are swallowed, so a failed
                            // p_addFz still lets the cleanup and price steps run.
                            bool added = SQLDBManger.getDbHelper(DbName).sql_table_runfz("p_addFz", procParams);
                        }
                        catch
                        {
                        }
                    }
                    try
                    {
                        // A comma-separated SizeIdList such as "S,M,L" gives three deletes, each
                        // using the piece as both RestrictionID_ and Barcode. A single value
                        // deletes one row keyed on ColorIdList as RestrictionID_ and SizeIdList as
                        // Barcode.
                        if (pfz.SizeIdList.Trim().Length > 0)
                        {
                            if (pfz.SizeIdList.Contains(","))
                            {
                                string[] sizeIds = pfz.SizeIdList.Split(new char[] { ',' });
                                for (int i = 0; i < sizeIds.Length; i++)
                                {
                                    // The TypeID_ from the lookup is concatenated into the
                                    // statement, while the per-size values go in as parameters.
                                    string[] deleteResParts = new string[] { "DELETE dbo.PTypeRes WHERE PTypeID_=@PTypeID_ AND RestrictionID_=@RestrictionID_ AND TypeID_='", typeTable.Rows[0][0].ToString(), "' AND Barcode=@Barcode" };
                                    SqlParameter[] resParameters = new SqlParameter[] { new SqlParameter("@PTypeID_", pfz.PTypeID_), new SqlParameter("@RestrictionID_", sizeIds[i].ToString()), new SqlParameter("@Barcode", sizeIds[i].ToString()) };
                                    SQLDBManger.getDbHelper(DbName).ExecuteSql(string.Concat(deleteResParts), resParameters);
                                }
                            }
                            else
                            {
                                string[] deleteResParts = new string[] { "DELETE dbo.PTypeRes WHERE PTypeID_=@PTypeID_ AND RestrictionID_=@RestrictionID_ AND TypeID_='", typeTable.Rows[0][0].ToString(), "' AND Barcode=@Barcode" };
                                SqlParameter[] resParameters = new SqlParameter[] { new SqlParameter("@PTypeID_", pfz.PTypeID_), new SqlParameter("@RestrictionID_", pfz.ColorIdList), new SqlParameter("@Barcode", pfz.SizeIdList) };
                                SQLDBManger.getDbHelper(DbName).ExecuteSql(string.Concat(deleteResParts), resParameters);
                            }
                        }
                    }
                    catch
                    {
                    }
                    try
                    {
                        // This repeats the split rule above for TypeDepart, keyed on the looked-up
                        // TypeID_ and each size value as Barcode. Pieces are not trimmed, so "S,
                        // M" gives a second value of " M".
                        if (pfz.SizeIdList.Trim().Length > 0)
                        {
                            if (pfz.SizeIdList.Contains(","))
                            {
                                string[] sizeIds = pfz.SizeIdList.Split(new char[] { ',' });
                                for (int i = 0; i < sizeIds.Length; i++)
                                {
                                    string[] deleteDepartParts = new string[] { "DELETE dbo.TypeDepart where TypeID_=@TypeID_ AND Barcode=@Barcode" };
                                    SqlParameter[] departParameters = new SqlParameter[] { new SqlParameter("@TypeID_", typeTable.Rows[0][0].ToString()), new SqlParameter("@Barcode", sizeIds[i].ToString()) };
                                    SQLDBManger.getDbHelper(DbName).ExecuteSql(string.Concat(deleteDepartParts), departParameters);
                                }
                            }
                            else
                            {
                                string[] deleteDepartParts = new string[] { "DELETE dbo.TypeDepart where TypeID_=@TypeID_ AND Barcode=@Barcode" };
                                SqlParameter[] departParameters = new SqlParameter[] { new SqlParameter("@TypeID_", typeTable.Rows[0][0].ToString()), new SqlParameter("@Barcode", pfz.SizeIdList) };
                                SQLDBManger.getDbHelper(DbName).ExecuteSql(string.Concat(deleteDepartParts), departParameters);
                            }
                        }
                    }
                    catch
                    {
                    }
                    try
                    {
                        // p_DelTypeFz runs first for this PTypeID_, before any p_AddTypeFzJg call.
                        // After it, one price row is added for each non-empty price field, with a
                        // fixed name label.
                        procParams = new Dictionary<string, object>();
                        procParams["@DepartID_"] = pfz.PTypeID_;
                        bool ok = SQLDBManger.getDbHelper(DbName).sql_table_runfz("p_DelTypeFz", procParams);
                        if (pfz.RetailPrice != "")
                        {
                            procParams = new Dictionary<string, object>();
                            procParams["@PriceItemTypeName"] = "唯品会";
                            procParams["@DepartID_"] = pfz.PTypeID_;
                            procParams["@Price"] = pfz.RetailPrice;
                            ok = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("p_AddTypeFzJg", procParams);
                        }
                        // SalePrice1 through SalePrice6 and BuyPrice1 each add a row only when
                        // non-empty. SalePrice5 and SalePrice6 both use the "零售价" label, so
                        // filling both sends two calls with the same label.
                        if (pfz.SalePrice1 != "")
                        {
                            procParams = new Dictionary<string, object>();
                            procParams["@PriceItemTypeName"] = "原价";
                            procParams["@DepartID_"] = pfz.PTypeID_;
                            procParams["@Price"] = pfz.SalePrice1;
                            ok = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("p_AddTypeFzJg", procParams);
                        }
                        if (pfz.SalePrice2 != "")
                        {
                            procParams = new Dictionary<string, object>();
                            procParams["@PriceItemTypeName"] = "档口价";
                            procParams["@DepartID_"] = pfz.PTypeID_;
                            procParams["@Price"] = pfz.SalePrice2;
                            ok = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("p_AddTypeFzJg", procParams);
                        }
                        if (pfz.SalePrice3 != "")
                        {
                            procParams = new Dictionary<string, object>();
                            procParams["@PriceItemTypeName"] = "标准价";
                            procParams["@DepartID_"] = pfz.PTypeID_;
                            procParams["@Price"] = pfz.SalePrice3;
                            ok = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("p_AddTypeFzJg", procParams);
                        }
                        if (pfz.SalePrice4 != "")
                        {
                            procParams = new Dictionary<string, object>();
                            procParams["@PriceItemTypeName"] = "供货价";
                            procParams["@DepartID_"] = pfz.PTypeID_;
                            procParams["@Price"] = pfz.SalePrice4;
                            ok = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("p_AddTypeFzJg", procParams);
                        }
                        if (pfz.SalePrice5 != "")
                        {
                            procParams = new Dictionary<string, object>();
                            procParams["@PriceItemTypeName"] = "零售价";
                            procParams["@DepartID_"] = pfz.PTypeID_;
                            procParams["@Price"] = pfz.SalePrice5;
                            ok = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("p_AddTypeFzJg", procParams);
                        }
                        if (pfz.SalePrice6 != "")
                        {
                            procParams = new Dictionary<string, object>();
                            procParams["@PriceItemTypeName"] = "零售价";
                            procParams["@DepartID_"] = pfz.PTypeID_;
                            procParams["@Price"] = pfz.SalePrice6;
                            ok = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("p_AddTypeFzJg", procParams);
                        }
                        if (pfz.BuyPrice1 != "")
                        {
                            procParams = new Dictionary<string, object>();
                            procParams["@PriceItemTypeName"] = "进价";
                            procParams["@DepartID_"] = pfz.PTypeID_;
                            procParams["@Price"] = pfz.BuyPrice1;
                            ok = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("p_AddTypeFzJg", procParams);
                        }
                    }
                    catch
                    {
                        // A failure in any delete or price call sets this message but does not
                        // skip the image step below.
                        str = "单品保存失败，请重新上传保存！";
                    }
                    if (pfz.Img != "")
                    {
                        try
                        {
                            // The Img field is Base64 text. The empty check above skips this step,
                            // but a null Img passes that check and fails at decoding, which the
                            // catch swallows.
                            byte[] imageBytes = Convert.FromBase64String(pfz.Img);
                            // The stream is left open while the bitmap is in use, since
                            // Image.FromStream needs its stream for the life of the image.
                            MemoryStream ms = new MemoryStream(imageBytes);
                            Bitmap image = (Bitmap)System.Drawing.Image.FromStream(ms);
                            string path = HttpRuntime.AppDomainAppPath + "img/download";
                            if (!Directory.Exists(path))
                            {
                                DirectoryInfo info = Directory.CreateDirectory(path);
                            }
                            // The file name is FullName followed by UserCode plus ".jpg"; for
                            // example "Coat" and "A01" give img/download/CoatA01.jpg.
                            // Path.GetFileName keeps only the part after the last directory
                            // separator of each value.
                            string[] fileNameParts = new string[] { HttpRuntime.AppDomainAppPath, "img/download/", Path.GetFileName(pfz.FullName), Path.GetFileName(pfz.UserCode), ".jpg" };
                            string filename = string.Concat(fileNameParts);
                            string[] list = new string[] { "../img/download/", Path.GetFileName(pfz.FullName), Path.GetFileName(pfz.UserCode), ".jpg" };
                            // Save goes through MapPath of a path relative to the current request,
                            // while the read below uses the application root. The read expects
                            // both paths to point at the same file.
                            image.Save(HttpContext.Current.Server.MapPath(string.Concat(list)));
                            image.Dispose();
                            FileStream inputStream = new FileStream(filename, FileMode.Open);
                            byte[] writeBuf = new byte[inputStream.Length];
                            // The bytes are read back from the saved file, so what is stored is
                            // the re-encoded image and not the original Base64 payload. Closing
                            // the reader also closes the FileStream.
                            BinaryReader reader = new BinaryReader(inputStream);
                            writeBuf = reader.ReadBytes(Convert.ToInt32(inputStream.Length));
                            reader.Close();
                            try
                            {
                                // The picture row is keyed on FileId_ equal to the looked-up
                                // TypeID_ and a fixed TypeID_ of 1. An existing row has its Image
                                // updated; otherwise a new one is inserted.
                                object[] pictureSqlParts = new object[] { "select * from picture where FileId_= ", typeTable.Rows[0][0].ToString(), " AND TypeID_='", 1, "'" };
                                string pictureSql = string.Concat(pictureSqlParts);
                                DataTable pictureTable = SQLDBManger.getDbHelper(DbName).Query(pictureSql).Tables[0];
                                if (pictureTable.Rows.Count <= 0)
                                {
                                    // lastUpdate is written as DateTime.Now formatted by the
                                    // server's current culture.
                                    pictureSql = string.Format("INSERT dbo.picture(FileId_,FileName,TypeID_,FilePath,[Image],Mark,lastUpdate) VALUES('{0}','图片01','{1}','图片01',@img,'原始图片','{2}')", typeTable.Rows[0][0].ToString(), 1, DateTime.Now.ToString());
                                }
                                else
                                {
                                    object[] updatePictureParts = new object[] { "update picture set [Image]=@img where FileId_='", typeTable.Rows[0][0].ToString(), "' AND TypeID_='", 1, "'" };
                                    pictureSql = string.Concat(updatePictureParts);
                                }
                                // The file bytes go to Writre along with the statement, which
                                // refers to them as @img.
                                int writtenRows = SQLDBManger.getDbHelper(DbName).Writre(pictureSql, writeBuf);
                            }
                            catch
                            {
                            }
                        }
                        catch (Exception)
                        {
                        }
                        // This block works from the decoded payload bytes rather than the saved
                        // file, and it runs even if the save above failed.
                        try
                        {
                            byte[] imgBytes = Convert.FromBase64String(pfz.Img);
                            SqlParameter[] imgParameters = new SqlParameter[] { new SqlParameter("@img", imgBytes) };
                            sqlParts = new string[] { "select * from picture where FileId_= '", typeTable.Rows[0][0].ToString(), "' ORDER BY lastUpdate DESC" };
                            sql = string.Concat(sqlParts);
                            int selectRows = SQLDBManger.getDbHelper(DbName).ExecuteSql(sql);
                            // Sets ImgType to 1 on the Type row whose ClientID_ and TypeID_ both
                            // equal the looked-up id.
                            sqlParts = new string[] { "UPDATE Type SET ImgType=1 WHERE ClientID_='", typeTable.Rows[0][0].ToString(), "' AND TypeID_='", typeTable.Rows[0][0].ToString(), "'" };
                            sql = string.Concat(sqlParts);
                            int imgTypeRows = SQLDBManger.getDbHelper(DbName).ExecuteSql(sql, imgParameters);
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch
            {
                // Any exception not caught by an inner block ends here and replaces any earlier
                // message with the generic failure text.
                str = "单品保存失败，请重新上传保存！";
            }
            return str == "" ? "商品保存成功！" : str;
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a T-SQL string literal; for
        /// example O'Neil becomes O''Neil. A null value returns null, and string.Concat then treats
        /// it as empty.
        /// </summary>
        private static string EscapeLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
