/*
 * Saves edits to a product record sent by a phone client as JSON, and returns a short Chinese
 * status text. It first rejects a UserCode already used by another product or an auxiliary-code
 * clash. It then applies field-level updates to BasePType and sends a large parameter set to
 * sql_table_solnorenUpdate. Only when a matching BaseUser row is found does it go on to write
 * branch links, price codes and the image into related tables. Every step goes through the helper
 * returned by SQLDBManger.getDbHelper(DbName), and most later steps sit in their own try blocks,
 * so an exception there is caught and ignored and the next step still runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using DBUtility;
using DBUtility.DBManager;
using Model;
using Model.JsonClass;
using Newtonsoft.Json; 
using System.Data;
using System.Drawing;
using System.Data.SqlClient;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using Aspose.Cells;

namespace DBUtility.PhoneInterface
{
    partial class SolnoRenPhoneInterface : BasePhoneInterface
    {
        /// <summary>
        /// Steps run in a fixed order: validation queries, then the BasePType updates, then the
        /// dependent-table writes keyed by the BaseUser id. The two validation checks and the catch
        /// around the main update are the only early returns; every other path ends with the
        /// success text.
        /// </summary>
        public override string UpdatePtypeFZ(string DbName, string BelratorValue)
        {
            // sqlstr holds each query in turn and is also reused for status text; its final value
            // is what the method returns.
            string sqlstr = "";
            Dictionary<string, Object> parms = new Dictionary<string, object>();
            DataTable TempTable = new DataTable();
            // Deserialization runs before the try, so malformed JSON throws to the caller instead
            // of producing a status text.
            UpdatePFZ InValue = JsonConvert.DeserializeObject<UpdatePFZ>(BelratorValue);
            try
            {
                // Another product already using the requested UserCode blocks the save; the
                // PTypeID<>PTypeID_ filter leaves out the record being edited, so keeping its own
                // code passes.
                sqlstr = "select * from BasePType where UserCode='" + SqlText(InValue.UserCode) + "' and PTypeID<>'" + SqlText(InValue.PTypeID_) + "'";
                DataTable dt = SQLDBManger.getDbHelper(DbName).Query(sqlstr).Tables[0];
                if (dt.Rows.Count > 0)
                {
                    // Returned before anything is written; the text says the item number already
                    // exists in the system.
                    return "该货号在系统已存在";
                }
                // Both stay empty when no row matches PTypeID_; they are passed on unchanged as
                // PTypeID and Imgid in the main update, so the stored image id is carried over.
                string ptypeid = "";
                string imgid = "";
                sqlstr = "select * from BasePType where PTypeID_='" + SqlText(InValue.PTypeID_) + "'";
                dt = SQLDBManger.getDbHelper(DbName).Query(sqlstr).Tables[0];
                if (dt.Rows.Count > 0)
                {
                    ptypeid = dt.Rows[0]["PTypeID"].ToString();
                    imgid = dt.Rows[0]["Imgid"].ToString();
                }
                // Rejects the save when any other product has NamePy equal to this record's
                // PTypeID_. COUNT(*) always returns one row, so Rows[0][0] can be parsed here.
                sqlstr = "select count(*) from BasePType where NamePy='" + SqlText(InValue.PTypeID_) + "' and PTypeID<>'" + SqlText(InValue.PTypeID_) + "'";
                dt = SQLDBManger.getDbHelper(DbName).Query(sqlstr).Tables[0];
                if (int.Parse(dt.Rows[0][0].ToString()) > 0)
                {
                    // Returned before any write; the text says the auxiliary code may not equal a
                    // system item number.
                    return "辅助码不允许和系统货号一致";
                }
                // Each of UserCode, FullName and Barcode gets its own UPDATE only when non-empty,
                // so blank input leaves the stored column as it was; a null field throws into the
                // outer catch.
                if (InValue.UserCode.ToString() != "")
                {
                    sqlstr = "update  BasePType set " +
                        "UserCode='" + SqlText(InValue.UserCode) + "'" +
                        " where PTypeID='" + SqlText(InValue.PTypeID_) + "'";
                    // The affected-row count is not checked, so an UPDATE that matches no row goes
                    // unreported.
                    int iii = SQLDBManger.getDbHelper(DbName).ExecuteSql(sqlstr);
                }
                if (InValue.FullName.ToString() != "")
                {
                    sqlstr = "update  BasePType set " +
                   "FullName='" + SqlText(InValue.FullName) + "'" +
                   " where PTypeID='" + SqlText(InValue.PTypeID_) + "'";
                    int iii = SQLDBManger.getDbHelper(DbName).ExecuteSql(sqlstr);
                }
                if (InValue.Barcode.ToString() != "")
                {
                    sqlstr = "update  BasePType set " +
                   "Barcode='" + SqlText(InValue.Barcode) + "'" +
                   " where PTypeID='" + SqlText(InValue.PTypeID_) + "'";
                    int iii = SQLDBManger.getDbHelper(DbName).ExecuteSql(sqlstr);
                }
                // The BTypeID written in this block is replaced later by InValue.BTypeID_ once the
                // main update succeeds. An empty result table makes Rows[0] throw, which is caught
                // and only sets sqlstr, so processing continues.
                try
                {
                    parms = new Dictionary<string, object>();

                    parms["Num"] = "BaseBType";
                    parms["Data1"] = "";
                    DataTable bTypeTable = new DataTable();
                    bTypeTable = SQLDBManger.getDbHelper(DbName).sql_table_updatebtype("BaseBType", bTypeTable, parms).Copy();

                    sqlstr = "update  BasePType set " +
                    "BTypeID='" + bTypeTable.Rows[0][0].ToString() + "'" 
                    + " where PTypeID='" + SqlText(InValue.PTypeID_) + "'";
                    int iii = SQLDBManger.getDbHelper(DbName).ExecuteSql(sqlstr);
                }
                catch
                {
                    sqlstr = "保存失败";
                }
                string planstr = "";
                string PlanValue = "";
                // BarPlan "1", "2" and "3" each select a fixed prefix string for the plan lookup;
                // any other value leaves PlanValue empty.
                if (InValue.BarPlan == "1")
                {
                    PlanValue = "US-";
                }
                else if (InValue.BarPlan == "2")
                {
                    PlanValue = "UA-";
                }
                else if (InValue.BarPlan == "3")
                {
                    PlanValue = "ATP";
                }
                // Takes the ProcessID of the first plan by OrderNo among rows with IsBackPrint=0.
                // No row, or a blank ProcessID, falls back to "1". The result goes into BarPlan
                // below and into UserCode of the BasePTypeBUser call.
                DataTable temptable = SQLDBManger.getDbHelper(DbName).Query("select Pro.ProcessID from ProProcess Pro inner join GBarPlan Bar on Pro.ProcessID=Bar.ProcessID where Pro.Barcode87='" + PlanValue + "' and Bar.IsBackPrint=0 order by Bar.OrderNo").Tables[0];
                if (temptable.Rows.Count > 0)
                {
                    if (temptable.Rows[0][0].ToString() != "")
                    {
                        planstr = temptable.Rows[0][0].ToString();
                    }
                    else
                    {
                        planstr = "1";
                    }
                }
                else
                {
                    planstr = "1";
                }

                // tempPlanString is never changed, so SqQty is always sent as "1".
                string tempPlanString = "1";
                string picString = "0";
                // Blank colour or size lists are normalised to "1", so from here on "1" covers
                // both an explicit "1" and no input.
                if (InValue.ColorIdList.ToString().Trim() == "")
                {
                    InValue.ColorIdList = "1";
                }
                if (InValue.SizeIdList.ToString().Trim() == "")
                {
                    InValue.SizeIdList = "1";
                }
                // picString, sent as MyRule, encodes which lists are "1": both gives "3", colour
                // only gives "2", size only gives "1", and neither keeps the initial "0". Example:
                // ColorIdList "1" with SizeIdList "3,5" gives "2".
                if (InValue.ColorIdList == "1")
                {
                    if (InValue.SizeIdList == "1")
                    {
                        picString = "3";
                    }
                    else
                    {
                        picString = "2";
                    }
                }
                else
                {
                    if (InValue.SizeIdList == "1")
                    {
                        picString = "1";
                    }
                }
                try
                {
                    // Most keys are fixed defaults. Only identity, names, units, prices, the
                    // colour and size lists and the values derived above come from the request.
                    // Repeated keys such as NamePy just overwrite the same dictionary entry.
                    parms = new Dictionary<string, object>();
                    parms["PTypeID_"] = InValue.PTypeID_;
                    parms["UserID"] = "000000";
                    parms["FullName"] = InValue.FullName;
                    parms["NamePy"] = InValue.NamePy;
                    parms["UserCode"] = InValue.UserCode;
                    parms["Standard"] = InValue.Standard;//规格
                    parms["Type"] = InValue.Type;
                    parms["Area"] = InValue.Area;
                    parms["Unit1"] = InValue.Unit1;//大单位
                    parms["Unit2"] = InValue.Unit2;
                    // UnitRate2 is fixed to "1"; the request's UnitRate2 value goes into AddQt
                    // instead.
                    parms["UnitRate2"] = "1";
                    parms["AddQt"] = InValue.UnitRate2;
                    parms["SalePrice1"] = InValue.SalePrice1;
                    parms["SalePrice2"] = InValue.SalePrice2;
                    parms["SalePrice3"] = InValue.SalePrice3;
                    parms["SalePrice4"] = InValue.SalePrice4;
                    // An empty RetailPrice is sent as "0" rather than an empty string.
                    parms["RetailPrice"] = InValue.RetailPrice == "" ? "0" : InValue.RetailPrice;
                    parms["LowSalePrice"] = InValue.RetailPrice == "" ? "0" : InValue.LowSalePrice;
                    parms["IsPrize"] = 1;
                    parms["IsNormal"] = 1;
                    parms["IsStop"] = 0;
                    parms["Comment"] = InValue.Comment;
                    parms["NamePy"] = InValue.NamePy;
                    parms["Barcode"] = InValue.Barcode;
                    parms["Sizegroupid"] = InValue.Sizegroupid;
                    parms["SqQty"] = tempPlanString;
                    parms["MyOrder"] = 0;
                    parms["MyRule"] = picString;
                    parms["SeasonNum"] = 0;
                    parms["InPrice"] = 0;
                    parms["LowInPrice"] = 0;
                    parms["IsReturn"] = 0;
                    parms["BarPlan"] = planstr;
                    parms["IsPackage"] = 1;
                    parms["IsLargess"] = 0;
                    parms["Remark"] = 0;
                    parms["szQty"] = 0;
                    parms["szInPrice"] = 0;
                    parms["szSalePrice"] = 0;
                    parms["szSaleQty"] = 0;
                    parms["Imgid"] = imgid;
                    parms["szcolorid"] = InValue.ColorIdList;
                    parms["szSizeID"] = InValue.SizeIdList;
                    parms["szSunder"] = 0;
                    parms["szPeiser"] = 0;
                    parms["Days1"] = 0;
                    parms["Days2"] = 0;
                    // ptypeid comes from the lookup by PTypeID_ above and is empty when that
                    // lookup found no row.
                    parms["PTypeID"] = ptypeid;
                    parms["Days3"] = "";
                    parms["Discount"] = "";
                    parms["SetChinese"] = "";
                    parms["GoodTypeID"] = "";
                    parms["IsDelLPReceive"] = "";
                    parms["BTypeID"] = InValue.BTypeID_;
                    parms["PKG_Qty"] = 3;
                    parms["PKG_Weight"] = 0;
                    parms["PKG_Volume"] = 1;
                    parms["ScaleOld"] = 1;
                    parms["XuMaType"] = 1;
                    parms["XuMaSN"] = 1;
                    parms["SoftSKey"] = 0;
                    parms["PtypeIDSub"] = 0;
                    parms["soft"] = 0;
                    parms["IsAlone"] = 0;
                    parms["PLUCode"] = 0;
                    parms["ElecBarNum"] = 0;
                    parms["Order1"] = 0;
                    parms["Order2"] = 0;
                    parms["Order3"] = 0;
                    parms["band"] = 0;
                    parms["yearcode"] = 0;
                    parms["quartercode"] = 0;
                    parms["OldPrice"] = 0;
                    parms["BuyLimit"] = 0;
                    parms["OriginalAreaID"] = 0;
                    parms["OriginalAreaName"] = 0;
                    parms["BatchSN"] = 0;
                    parms["BuyMNPQty1"] = 0;
                    parms["BuyMNPQty2"] = 0;
                    parms["Maintenancetime"] = 0;
                    parms["ISWARN"] = 0;
                    parms["Keywords"] = 4;
                    parms["AssociatedPtypeID"] = 0;
                    parms["Notes"] = 0;
                    parms["CardValue"] = 0;
                    parms["PrizeQualityID"] = 0;
                    parms["IsBFlag"] = 0;
                    parms["KFCW"] = 0;
                    parms["KFQW"] = 1;
                    parms["KFWSD"] = 1;
                    parms["KFSC"] = 0;
                    parms["kfh"] = 0;
                    parms["ZP"] = 0;
                    parms["Allyear"] = 0;
                    parms["soldqty"] = 0;
                    parms["inringqty"] = 0;
                    parms["SalePrice11"] = 0;
                    parms["SalePrice22"] = "";
                    parms["SalePrice33"] = "";
                    parms["SalePrice44"] = "";
                    parms["SalePrice55"] = "";
                    parms["SalePrice66"] = "";
                    parms["fixedcost"] = "";
                    parms["rentcost"] = 0;
                    parms["artbonus"] = 1;
                    parms["commissionrule"] = 0;
                    // Copy gives a separate DataTable holding the helper's structure and rows. The
                    // UPDATE that follows then forces BTypeID to the requested BTypeID_, using
                    // ExcueNoQuery rather than ExecuteSql.
                    TempTable = SQLDBManger.getDbHelper(DbName).sql_table_solnorenUpdate("BasePType", TempTable, parms).Copy();
                    // An exception anywhere in this block, including from the bulk update, returns
                    // the failure text. That is the only failure return after validation.
                    string sqlstr1 = "update  BasePType set " +
                        "BTypeID='" + SqlText(InValue.BTypeID_) + "'" +
                        " where PTypeID='" + SqlText(InValue.PTypeID_) + "'";
                    int iii = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sqlstr1);
                }
                catch
                { return "保存失败"; }
                // Every remaining step depends on exactly one BaseUser row matching both UserCode
                // and FullName, and its first column is used as the user id. Zero or several
                // matches skip them all, and the method still reports success.
                sqlstr = "select * from BaseUser where UserCode='" + SqlText(InValue.UserCode) + "' and FullName='" + SqlText(InValue.FullName) + "'";
                DataTable DTable1 = SQLDBManger.getDbHelper(DbName).Query(sqlstr).Tables[0];
                if (DTable1.Rows.Count == 1)
                {
                    // A count above zero only puts a duplicate-code message into sqlstr and skips
                    // the BasePTypeBUser call. The later inserts still run, and the message is
                    // replaced before returning.
                    sqlstr = "select count(*) from BasePType where NamePy='" + DTable1.Rows[0][0].ToString() + "' and PTypeID<>'" + SqlText(InValue.PTypeID_) + "'";
                    DataTable dttable = SQLDBManger.getDbHelper(DbName).Query(sqlstr).Tables[0];
                    if (int.Parse(dttable.Rows[0][0].ToString()) > 0)
                    {
                        sqlstr = "Slow鞋 货号重复，请重新建";

                    }
                    else
                    {
                        try
                        {
                            // UserCode carries the plan ProcessID, not the product code. Days1 and
                            // Days2 carry the colour and size lists, whose blank cases were
                            // already replaced with "1" above.
                            parms = new Dictionary<string, object>();
                            parms["UserCode"] = planstr;
                            parms["UserID"] = DTable1.Rows[0][0].ToString();
                            parms["Days"] = "0";
                            parms["saleprice_tax"] = InValue.Barcode;
                            parms["Days1"] = InValue.ColorIdList.ToString() == "" ? "1" : InValue.ColorIdList.ToString();
                            parms["Days2"] = InValue.SizeIdList == "" ? "1" : InValue.SizeIdList.ToString();
                            parms["Days3"] = "0";
                            parms["Discount"] = "0";
                            parms["save_qty"] = "0";
                            parms["saveRecord"] = "0";
                            parms["supplierpriceID"] = "0";
                            parms["supplierbarcode"] = "0";
                            parms["supplierinprice"] = "0";
                            parms["LastIdate"] = "0";
                            parms["SaveSN"] = "0";
                            parms["MarginMoney"] = "0";
                            parms["DelFlag"] = "0";
                            parms["IsUsed"] = "0";
                            parms["SetChinese"] = "0";
                            parms["color"] = "0";
                            parms["size"] = "0";
                            parms["color0"] = "0";
                            parms["size0"] = "";
                            parms["syncgroup"] = "";
                            parms["PTypeBUserIdList"] = "0";
                            // The boolean result and any exception are ignored, so a failed call
                            // does not stop the following steps.
                            bool result = SQLDBManger.getDbHelper(DbName).sql_table_runfz("BasePTypeBUser", parms);
                        }
                        catch
                        {
                        }
                    }
                    try
                    {
                        // A comma-separated SizeIdList gives one BasePTypeBUser_Upd row per entry,
                        // with that entry as both MainBranchCode and BTypeID; "3,5" inserts two
                        // rows, for "3" and "5". Split keeps empty entries, so "3,5," also inserts
                        // a row with empty codes. The single-value branch uses ColorIdList as
                        // MainBranchCode instead.
                        if (InValue.SizeIdList.Trim().Length > 0)
                        {
                            if (InValue.SizeIdList.Contains(","))
                            {
                                string[] bString = InValue.SizeIdList.Split(new Char[] { ',' });
                                for (int j = 0; j < bString.Length; j++)
                                {
                                    int i = SQLDBManger.getDbHelper(DbName).ExecuteSql(
                                        "insert into BasePTypeBUser_Upd(PTypeID, iType, MainBranchCode, BranchCode, BTypeID) values('" +
                                        SqlText(InValue.PTypeID_) + "', 1, '" + SqlText(bString[j].ToString()) + "', " +
                                        " '" + DTable1.Rows[0][0].ToString() + "', '" + SqlText(bString[j].ToString()) + "' )");
                                }
                            }
                            else
                            {
                                int i = SQLDBManger.getDbHelper(DbName).ExecuteSql(
                                        "insert into BasePTypeBUser_Upd(PTypeID, iType, MainBranchCode, BranchCode, BTypeID) values('" +
                                        SqlText(InValue.PTypeID_) + "', 1, '" + SqlText(InValue.ColorIdList) + "', " +
                                        " '" + DTable1.Rows[0][0].ToString() + "', '" + SqlText(InValue.SizeIdList) + "' )");

                            }
                        }
                    }
                    catch
                    { }
                    try
                    {
                        // Uses the same split as above, for BasePTypeBUser_Col. Each insert
                        // supplies the user id and one size entry, and any exception is caught so
                        // the later steps still run.
                        if (InValue.SizeIdList.Trim().Length > 0)
                        {
                            if (InValue.SizeIdList.Contains(","))
                            {
                                string[] bString = InValue.SizeIdList.Split(new Char[] { ',' });
                                for (int j = 0; j < bString.Length; j++)
                                {
                                    int i = SQLDBManger.getDbHelper(DbName).ExecuteSql(
                                        "insert into BasePTypeBUser_Col(  MainBranchCode, PTypeID, BranchCode, BTypeID, Suppliers_no, purchase_id, arrival_no) values(" +
                                        " '" + DTable1.Rows[0][0].ToString() + "', '" + SqlText(bString[j].ToString()) + "' )");

                                }
                            }
                            else
                            {
                                int i = SQLDBManger.getDbHelper(DbName).ExecuteSql(
                                        "insert into BasePTypeBUser_Col(  MainBranchCode, PTypeID, BranchCode, BTypeID, Suppliers_no, purchase_id, arrival_no) values(" +
                                        " '" + DTable1.Rows[0][0].ToString() + "', '" + SqlText(InValue.SizeIdList) + "' )");

                            }
                        }
                    }
                    catch
                    { }

                    try
                    {
                         // Copies the Data1 of the s_detailT08 code into BasePTypeOtherCode_Add.
                         // Unlike the price calls below, no PTypeID key is passed; an empty lookup
                         // skips the call.
                         string strSqlE = " select * from BaseOtherCode where Num='s_detailT08' ";
                        DataTable ddd = SQLDBManger.getDbHelper(DbName).Query(strSqlE).Tables[0];

                        if (ddd.Rows.Count > 0) {
                            parms = new Dictionary<string, object>();
                            parms["Num"] = "s_detailT08";
                            parms["Data1"] = ddd.Rows[0]["Data1"].ToString();
                            bool result1 = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("BasePTypeOtherCode_Add", parms);
                        }
                        
                    }
                    catch { }
                    try
                    {
                        // Each non-empty price field is posted as its own BasePTypeOtherCode_Add
                        // call, with Num naming the field. All share one try, so an exception in
                        // one call skips every later price; a failure on SalePrice2 leaves
                        // SalePrice3 through BuyPrice1 unwritten.
                        if (InValue.RetailPrice != "")
                        {
                            parms = new Dictionary<string, object>();
                            parms["Num"] = "RetailPrice";
                            parms["PTypeID"] = InValue.PTypeID_;
                            parms["Data1"] = InValue.RetailPrice;
                            bool result1 = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("BasePTypeOtherCode_Add", parms);
                        }
                        if (InValue.SalePrice1 != "")
                        {
                            parms = new Dictionary<string, object>();
                            parms["Num"] = "SalePrice1";
                            parms["PTypeID"] = InValue.PTypeID_;
                            parms["Data1"] = InValue.SalePrice1;
                            bool result1 = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("BasePTypeOtherCode_Add", parms);
                        }
                        if (InValue.SalePrice2 != "")
                        {
                            parms = new Dictionary<string, object>();
                            parms["Num"] = "SalePrice2";
                            parms["PTypeID"] = InValue.PTypeID_;
                            parms["Data1"] = InValue.SalePrice2;
                            bool result1 = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("BasePTypeOtherCode_Add", parms);
                        }
                        if (InValue.SalePrice3 != "")
                        {
                            parms = new Dictionary<string, object>();
                            parms["Num"] = "SalePrice3";
                            parms["PTypeID"] = InValue.PTypeID_;
                            parms["Data1"] = InValue.SalePrice3;
                            bool result1 = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("BasePTypeOtherCode_Add", parms);
                        }
                        if (InValue.SalePrice4 != "")
                        {
                            parms = new Dictionary<string, object>();
                            parms["Num"] = "SalePrice4";
                            parms["PTypeID"] = InValue.PTypeID_;
                            parms["Data1"] = InValue.SalePrice4;
                            bool result1 = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("BasePTypeOtherCode_Add", parms);
                        }
                        if (InValue.SalePrice5 != "")
                        {
                            parms = new Dictionary<string, object>();
                            parms["Num"] = "SalePrice5";
                            parms["PTypeID"] = InValue.PTypeID_;
                            parms["Data1"] = InValue.SalePrice5;
                            bool result1 = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("BasePTypeOtherCode_Add", parms);
                        }
                        if (InValue.SalePrice6 != "")
                        {
                            parms = new Dictionary<string, object>();
                            parms["Num"] = "SalePrice6";
                            parms["PTypeID"] = InValue.PTypeID_;
                            parms["Data1"] = InValue.SalePrice6;
                            bool result1 = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("BasePTypeOtherCode_Add", parms);
                        }
                        if (InValue.BuyPrice1 != "")
                        {
                            parms = new Dictionary<string, object>();
                            parms["Num"] = "BuyPrice1";
                            parms["PTypeID"] = InValue.PTypeID_;
                            parms["Data1"] = InValue.BuyPrice1;
                            bool result1 = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("BasePTypeOtherCode_Add", parms);
                        }
                    }
                    catch { }

                    // Two independent blocks store the image. The first saves a .jpg-named file
                    // and stores the bytes read back from it as iType 1; the second stores the raw
                    // decoded upload as iType 0. A failure in the first does not prevent the
                    // second.
                    if (InValue.Img != "")
                    {
                        //保存主图
                        try
                        {
                            // Invalid base64 or image data throws here into the catch below, which
                            // skips both the file and the iType 1 row.
                            byte[] bytes = System.Convert.FromBase64String(InValue.Img);
                            MemoryStream ms = new MemoryStream(bytes);
                            Bitmap bmp = (Bitmap)System.Drawing.Image.FromStream(ms);
                            //如果文件夹不存在
                            string parentSavePath = HttpRuntime.AppDomainAppPath + "Files\\ImgList";
                            // The folder is created on first use, so the save below does not
                            // depend on it already existing.
                            if (Directory.Exists(parentSavePath) == false)
                            {
                                DirectoryInfo di = Directory.CreateDirectory(parentSavePath);
                            }
                            // The file name joins FullName and UserCode, so "Boot" and "A100" give
                            // "BootA100.jpg". A name containing invalid file-name characters
                            // throws and is caught by the outer handler.
                            string imgFileName = InValue.FullName + InValue.UserCode + ".jpg";
                            if (imgFileName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                            {
                                throw new ArgumentException("Invalid image file name");
                            }
                            string savepath = HttpRuntime.AppDomainAppPath + "Files\\ImgList\\" + imgFileName;
                            string mappath = "Files/ImgList/" + imgFileName;
                            //保存文件到文件夹
                            bmp.Save(System.Web.HttpContext.Current.Server.MapPath(mappath));
                            bmp.Dispose();
                                 //保存文件到数据库
                            FileStream fs = new FileStream(savepath, FileMode.Open);
                            // The file just saved is read back from savepath, and those bytes, not
                            // the uploaded string, go into the iType 1 row.
                            Byte[] m_type;
                            // fs.Length is cast to int, so the file must fit in an int-sized
                            // array; ReadBytes then returns a new array that replaces the
                            // pre-sized one.
                            m_type = new Byte[(int)fs.Length];
                            BinaryReader br = new BinaryReader(fs);
                            m_type = br.ReadBytes(Convert.ToInt32(fs.Length));
                            fs.Close();
                            try
                            {
                                string fileSqlStr = "";
                                // Updates the user's existing iType 1 row in SourceSv, or inserts
                                // one if none exists. The insert takes ITMSCode from the
                                // MainBranch row with DefaultFlag=1, fixes Width and Height at 600
                                // and records the current time as text. m_type is handed to Writre
                                // along with the @ppp placeholder.
                                string fileSqlStrCheck1 = "select * from SourceSv where UserID='" + DTable1.Rows[0][0].ToString() + "' and iType='" + 1 + "'";
                                DataTable fileSqlTable1 = SQLDBManger.getDbHelper(DbName).Query(fileSqlStrCheck1).Tables[0];
                                if (fileSqlTable1.Rows.Count > 0)
                                {
                                    fileSqlStr = "update SourceSv set filetype='1', filedataLite=@ppp where UserID='" + DTable1.Rows[0][0].ToString() + "' and iType='" + 1 + "'";
                                }
                                else fileSqlStr = string.Format(" insert into SourceSv(ITMSCode, UserID, FileType, iType, IsDefault, Remark, lastdate, Width, Height, FiledataLite) values((select id from MainBranch where DefaultFlag=1), '{0}', 1, {1}, 0, 'Slow推送', '{2}', 600, 600, @ppp)", DTable1.Rows[0][0].ToString(), 1, DateTime.Now.ToString());
                                int terr = SQLDBManger.getDbHelper(DbName).Writre(fileSqlStr, m_type);
                            }
                            catch
                            {
                            }
                        }
                        catch (Exception)
                        {
                        }

                        try
                        {
                            // The upload is decoded again, separately from the first block, so
                            // this runs even when the file step failed; an invalid base64 string
                            // throws here and skips it.
                            byte[] imgBytes = System.Convert.FromBase64String(InValue.Img);
                            System.Data.SqlClient.SqlParameter[] pa = { new System.Data.SqlClient.SqlParameter("@ppp", imgBytes) };
                            // Deleting before inserting leaves one iType 0 row for the user when
                            // both statements succeed. The insert uses the user id as both
                            // SourceID and UserID and binds the bytes through the @ppp
                            // SqlParameter.
                            sqlstr = " delete from SourceSv where iType=0 and UserID='" + DTable1.Rows[0][0].ToString() + "'";
                            int k = SQLDBManger.getDbHelper(DbName).ExecuteSql(sqlstr);
                            sqlstr = " insert into SourceSv(ITMSCode, SourceID, UserID, iType, FiledataLite) values((select id from MainBranch where DefaultFlag=1), '" + DTable1.Rows[0][0].ToString() + "', '" + DTable1.Rows[0][0].ToString() + "', 0, @ppp)";
                            int l = SQLDBManger.getDbHelper(DbName).ExecuteSql(sqlstr.ToString(), pa);
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch
            {
                // The failure text set here is replaced on the next line, so the method returns
                // the success text after any exception caught by this handler as well as after
                // normal completion.
                sqlstr = "保存失败";
            }
            sqlstr = "保存成功";
            return sqlstr;
        }
    }
}
