/*
 * Updates one product, given as a JSON UpdatePFZ in BelratorValue, across several tables of the
 * database named by DbName. UpdatePtypeFZ first refuses the change with a message when a duplicate
 * code or a linked Tpda row is found. It then writes t_AcntInfo92 fields, builds the t_Ptype field
 * map and sets the purchase row's BTypeID_. A second phase runs only when exactly one
 * t_Ptypepurchase row matches, and it reuses Factoryunit and sizeType from the first phase to
 * write the purchase row, color and size groups, prices and the photo. EscapeSqlText doubles
 * quotes in request values built into SQL text, and IsInsideFolder confines the saved image paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Model.JsonClass;
using DBUtility.DBManager;
using System.Data.SqlClient;
using System.Web;
using System.IO;
using System.Drawing;


namespace DBUtility.PhoneInterface
{
    partial class PhoneBTypeApTotalReport : ReportPhoneInterface
    {
        /// <summary>
        /// Returns one of two refusal messages from the checks, the success or failure text from
        /// the second phase, or an empty string when the purchase lookup finds zero or several
        /// rows. Deserialization runs before any try block, so malformed JSON throws to the caller.
        /// </summary>
        public override string UpdatePtypeFZ(string DbName, string BelratorValue)
        {
            string res = "";
            string Factoryunit = "";
            Dictionary<string, Object> dic = new Dictionary<string, object>();
            DataTable Tb_Product = new DataTable();
            UpdatePFZ UpdatePFZ = (UpdatePFZ)Newtonsoft.Json.JsonConvert.DeserializeObject(BelratorValue, typeof(UpdatePFZ));
            Dictionary<string, Object> PtypeMode = new Dictionary<string, object>();
            string sizeType = "0";
            // Any exception in this first phase is swallowed with res still empty. The second
            // phase below runs anyway, using whatever Factoryunit and sizeType held at that point;
            // their starting values are "" and "0".
            try
            {
                // Counts t_Ptype rows whose UserCode matches the request's UserCode and whose
                // FullName equals its PTypeID_. Any match ends the call with the duplicate-code
                // message before anything is written.
                string str = "select COUNT(*)  from t_Ptype where UserCode='" + EscapeSqlText(UpdatePFZ.UserCode) + "' and FullName='" + EscapeSqlText(UpdatePFZ.PTypeID_) + "'";
                DataTable tb = SQLDBManger.getDbHelper(DbName).Query(str).Tables[0];
                if (int.Parse(tb.Rows[0][0].ToString()) > 0)
                {
                    return "和商家内部代码重复";
                }
                string purchasebarcode = "";
                string purchasename = "";
                // Only the first matching purchase row is read. Its Barcode later fills BIGPIC in
                // the t_Ptype map, and BIGPIC stays empty when no row exists.
                str = "select Barcode , UserCode from t_Ptypepurchase where PTypeID_='" + EscapeSqlText(UpdatePFZ.PTypeID_) + "'" ;
                tb = SQLDBManger.getDbHelper(DbName).Query(str).Tables[0];
                if (tb.Rows.Count > 0)
                {
                    purchasebarcode = tb.Rows[0]["Barcode"].ToString();
                    purchasename = tb.Rows[0]["UserCode"].ToString();
                }
                // A nonzero count of Tpda rows tied to this product through t_Ptypepurchase
                // returns the second message, again before any write.
                str = "select COUNT(*) from Tpda where PtypeID_ in( select PTypeID_ from t_Ptypepurchase where PTypeID_='" + EscapeSqlText(UpdatePFZ.PTypeID_) + "' and FullName='" + EscapeSqlText(UpdatePFZ.PTypeID_) + "')";
                tb = SQLDBManger.getDbHelper(DbName).Query(str).Tables[0];
                if (int.Parse(tb.Rows[0][0].ToString()) > 0)
                {
                    return "此条码存在在途单程序";
                }
                // Each of the three t_AcntInfo92 columns is written only when its request value is
                // non-empty, so a blank field leaves the stored value as it was. A null field
                // throws at ToString, and the catch ends the first phase.
                if (UpdatePFZ.UserCode.ToString() != "")
                {
                    str = "Update  t_AcntInfo92  set  ResvOutput02  ='" + EscapeSqlText(UpdatePFZ.UserCode) + "'  where  MdseID_ ='" + EscapeSqlText(UpdatePFZ.PTypeID_) + "'";
                    int result1 = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(str);
                }

                if (UpdatePFZ.FullName.ToString() != "")
                {
                    str = "Update  t_AcntInfo92  set  ResvOutput03  ='" + EscapeSqlText(UpdatePFZ.FullName) + "'  where  MdseID_ ='" + EscapeSqlText(UpdatePFZ.PTypeID_) + "'";
                    int result2 = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(str);
                }
                if (UpdatePFZ.Barcode.ToString() != "")
                {
                    str = "Update  t_AcntInfo92  set  ResvOutput04  ='" + EscapeSqlText(UpdatePFZ.Barcode) + "'  where  MdseID_ ='" + EscapeSqlText(UpdatePFZ.PTypeID_) + "'";
                    int result3 = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(str);
                }
                string inputCode = "";
                // BarPlan picks the t_Ptype column whose first-row value becomes Factoryunit: "1"
                // selects UserCode, "2" Barcode and "3" FullName. Any other value leaves the
                // select list empty, so the query throws and the rest of this phase is skipped.
                if (UpdatePFZ.BarPlan == "1")
                {
                    inputCode = "UserCode";
                }
                else if (UpdatePFZ.BarPlan == "2")
                {
                    inputCode = "Barcode";
                }
                else if (UpdatePFZ.BarPlan == "3")
                {
                    inputCode = "FullName";
                }
                DataTable tt_PD = SQLDBManger.getDbHelper(DbName).Query("select top 1 " + inputCode + " from  t_Ptype").Tables[0];
                // Falls back to "1" when the table is empty or the value is blank; a NULL cell
                // reads as "" through DBNull.ToString and so also gives "1". Example: BarPlan "2"
                // with a first-row Barcode of "6901" sets Factoryunit to "6901".
                if (tt_PD.Rows.Count > 0)
                {
                    if (tt_PD.Rows[0][0].ToString() != "")
                    {
                        Factoryunit = tt_PD.Rows[0][0].ToString();
                    }
                    else
                    {
                        Factoryunit = "1";
                    }
                }
                else
                {
                    Factoryunit = "1";
                }
                // Blank color or size lists are normalized to "1", which the sizeType choice below
                // treats as having no list.
                if (UpdatePFZ.ColorIdList.ToString().Trim() == "")
                {
                    UpdatePFZ.ColorIdList = "1";
                }
                if (UpdatePFZ.SizeIdList.ToString().Trim() == "")
                {
                    UpdatePFZ.SizeIdList = "1";
                }
                // sizeType records which lists are present: both "1" gives "3", only color "1"
                // gives "2", only size "1" gives "1", and neither "1" keeps "0". Example:
                // ColorIdList "5,7" with SizeIdList "" turns the size list into "1" and yields
                // "1".
                if (UpdatePFZ.ColorIdList == "1")
                {
                    if (UpdatePFZ.SizeIdList == "1")
                    {
                        sizeType = "3";
                    }
                    else
                    {
                        sizeType = "2";
                    }
                }
                else
                {
                    if (UpdatePFZ.SizeIdList == "1")
                    {
                        sizeType = "1";
                    }
                }
                // The map carries the request's values plus fixed defaults. sizeType lands in
                // isExtat and Factoryunit in ResvOutput01, and the product id travels under the
                // ProviderID key.
                PtypeMode["ProviderID"] = UpdatePFZ.PTypeID_;
                PtypeMode["UserCode"] = "1";
                PtypeMode["FullName"] = UpdatePFZ.FullName;
                PtypeMode["NamePY"] = UpdatePFZ.NamePy;
                PtypeMode["WpCode"] = UpdatePFZ.UserCode;
                PtypeMode["Standard"] = UpdatePFZ.Standard;
                PtypeMode["SortID1"] = UpdatePFZ.Type;
                PtypeMode["SortID3"] = UpdatePFZ.Area;
                PtypeMode["Unit1"] = UpdatePFZ.Unit1;
                PtypeMode["Unit2"] = UpdatePFZ.Unit2;
                PtypeMode["PackRate"] = "1";
                PtypeMode["UnitRate2"] = UpdatePFZ.UnitRate2;
                PtypeMode["SalePrice1"] = UpdatePFZ.SalePrice1;
                PtypeMode["SalePrice2"] = UpdatePFZ.SalePrice2;
                PtypeMode["SalePrice3"] = UpdatePFZ.SalePrice3;
                PtypeMode["SalePrice4"] = UpdatePFZ.SalePrice4;
                // An empty RetailPrice is stored as "0" rather than as an empty string.
                PtypeMode["NotesLong"] = UpdatePFZ.RetailPrice == "" ? "0" : UpdatePFZ.RetailPrice;
                PtypeMode["PlusLow"] = UpdatePFZ.RetailPrice == "" ? "0" : UpdatePFZ.LowSalePrice;
                PtypeMode["BuyPrice1"] = "1";
                PtypeMode["BuyPrice2"] = "1";
                PtypeMode["BuyPrice3"] = "0";
                PtypeMode["Comment"] = UpdatePFZ.Comment;
                PtypeMode["NamePY"] = UpdatePFZ.NamePy;
                PtypeMode["Barcode"] = UpdatePFZ.Barcode;
                PtypeMode["Sizegroupid"] = UpdatePFZ.Sizegroupid;
                PtypeMode["IsPack"] = "1";
                PtypeMode["IsPromo"] = "0";
                PtypeMode["isExtat"] = sizeType;
                PtypeMode["ValueAddRate"] = "";
                PtypeMode["EQdil"] = 0;
                PtypeMode["EQrowdil"] = 0;
                PtypeMode["YooWay"] = 0;
                PtypeMode["ResvOutput01"] = Factoryunit;
                PtypeMode["Deleted"] = 0;
                PtypeMode["Property01"] = 0;
                PtypeMode["UnitComment"] = 0;
                PtypeMode["ShareVolume"] = 0;
                PtypeMode["Buyaddmoney"] = 0;
                PtypeMode["Buyprice"] = 0;
                PtypeMode["License"] = 0;
                PtypeMode["IfSerial"] = "0";
                PtypeMode["ColorIdList"] = UpdatePFZ.ColorIdList;// 颜色组id;
                PtypeMode["SizeIdList"] = UpdatePFZ.SizeIdList;  // 尺码组id;
                PtypeMode["SpCode"] = 0;
                PtypeMode["PriceWater"] = 0;
                PtypeMode["GetMoney"] = 0;
                PtypeMode["SilverScore"] = 0;
                PtypeMode["BIGPIC"] = purchasebarcode;
                PtypeMode["Eacode075es01"] = "";
                PtypeMode["Eacode075es02"] = "";
                PtypeMode["Eacode075es03"] = "";
                PtypeMode["Eacode075es04"] = "";
                PtypeMode["Eacode075es05"] = "";
                PtypeMode["BTypeID_"] = UpdatePFZ.BTypeID_;
                PtypeMode["Setup"] = 3;
                PtypeMode["EQage"] = 0;
                PtypeMode["EQqua"] = 1;
                PtypeMode["EQMdseFrom"] = 1;
                PtypeMode["EQnew"] = 1;
                PtypeMode["EQhot"] = 1;
                PtypeMode["Closed"] = 0;
                PtypeMode["ComePrice"] = 0;
                PtypeMode["OrderPrice"] = 0;
                PtypeMode["Distrate"] = 0;
                PtypeMode["Lackrate"] = 0;
                PtypeMode["Salercost"] = 0;
                PtypeMode["NetPrice"] = 0;
                PtypeMode["SilverMoney"] = 0;
                PtypeMode["UseNum"] = 0;
                PtypeMode["IfPoint"] = 0;
                PtypeMode["OrderVarious"] = 0;
                PtypeMode["NetWeight"] = 0;
                PtypeMode["Eacode075"] = 0;
                // An empty DataTable and the field map go to sql_table_fzUpdate for t_Ptype. The
                // returned table is copied into Tb_Product and is not read again here.
                Tb_Product = SQLDBManger.getDbHelper(DbName).sql_table_fzUpdate("t_Ptype", Tb_Product, PtypeMode).Copy();
                // Sets the purchase row's BTypeID_ to the requested value. The second phase
                // overwrites this column with the value returned by sql_table_updatebtype.
                str = "Update  t_Ptypepurchase  set  BTypeID_  ='" + EscapeSqlText(UpdatePFZ.BTypeID_) + "'  where  PTypeID_ ='" + EscapeSqlText(UpdatePFZ.PTypeID_) + "'";
                int result = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(str);
            }
            catch
            {
            }

            try
            {
                // The ProviderID of the purchase row keys the second phase. It is sent to
                // sql_table_run80U and becomes the id under which photos are stored.
                string str = "select ProviderID from t_Ptypepurchase where PTypeID_='" + EscapeSqlText(UpdatePFZ.PTypeID_) + "'";
                DataTable CS = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(str).Tables[0];
                // With zero or several rows nothing below runs, and the method returns res
                // unchanged, normally empty.
                if (CS.Rows.Count == 1)
                {
                    // A failure of the purchase-row write is ignored and does not change res.
                    try
                    {
                        // A fresh map is needed because PtypeMode still holds the t_Ptype fields.
                        // Here Factoryunit goes into BuyPrice and sizeType into UserCode. The next
                        // lines repeat the "1" default for blank lists in case the first phase
                        // stopped before normalizing them.
                        PtypeMode = new Dictionary<string, Object>();
                        PtypeMode["BuyPrice"] = Factoryunit;
                        PtypeMode["ProviderID"] = CS.Rows[0][0].ToString();
                        PtypeMode["UserCode"] = sizeType;
                        PtypeMode["Barcode"] = UpdatePFZ.Barcode;
                        PtypeMode["ColorIdList"] = UpdatePFZ.ColorIdList.ToString() == "" ? "1" : UpdatePFZ.ColorIdList.ToString();
                        PtypeMode["SizeIdList"] = UpdatePFZ.SizeIdList == "" ? "1" : UpdatePFZ.SizeIdList.ToString();
                        PtypeMode["Closed"] = "0";
                        PtypeMode["ComePrice"] = "0";
                        PtypeMode["OrderPrice"] = "0";
                        PtypeMode["Distrate"] = "0";
                        PtypeMode["Lackrate"] = "0";
                        PtypeMode["Salercost"] = "0";
                        PtypeMode["NetPrice"] = "0";
                        PtypeMode["SilverMoney"] = "0";
                        PtypeMode["BegginDate80"] = "";
                        PtypeMode["EndDate80"] = "";
                        PtypeMode["Standard"] = "";
                        PtypeMode["IfDefaultProvider"] = "";
                        bool result3 = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table_run80U("t_Ptypepurchase", PtypeMode);
                    }
                    catch
                    {
                    }
                    // Only failures in this try that have no catch of their own, such as the
                    // BTypeID_ lookup and the price writes, turn res into the failure text. Color,
                    // size and photo errors are caught separately and leave the success text in
                    // place.
                    try
                    {
                        dic = new Dictionary<string, Object>();
                        dic["TableName"] = "t_Btype";
                        dic["Txtsql"] = "";
                        DataTable Tb_Btype = new DataTable();
                        // The first cell of the table returned for t_Btype becomes the purchase
                        // row's BTypeID_. An empty result makes Rows[0] throw, which lands in the
                        // catch that sets the failure text.
                        Tb_Btype = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table_updatebtype("sql_table_updatebtype", Tb_Btype, dic).Copy();
                        str = "Update  t_Ptypepurchase set BTypeID_= '" + Tb_Btype.Rows[0][0].ToString() + "'  where  PTypeID_ ='" + EscapeSqlText(UpdatePFZ.PTypeID_) + "'";
                        int id = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(str);
                        try
                        {
                            // A comma list updates one t_ColorGrp row per id, matching GrpID_ to
                            // the id and writing the same id into ColorID_. For example, "3,8"
                            // runs two updates, while "3" alone takes the single-update branch.
                            if (UpdatePFZ.ColorIdList.Trim().Length > 0)
                            {
                                if (UpdatePFZ.ColorIdList.Contains(","))
                                {
                                    string[] s = UpdatePFZ.ColorIdList.Split(new Char[] { ',' });
                                    for (int k = 0; k < s.Length; k++)
                                    {
                                        int result1 = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql("Update  t_ColorGrp  set  ProviderID ='" + EscapeSqlText(UpdatePFZ.PTypeID_) + "',  ColorID_ ='" + EscapeSqlText(s[k].ToString()) + "'  where  ProviderID ='" + EscapeSqlText(UpdatePFZ.PTypeID_) + "'  and  GrpID_ = '" + EscapeSqlText(s[k].ToString()) + "'");
                                    }
                                }
                                else
                                {
                                    int result1 = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql("Update  t_ColorGrp  set  ProviderID ='" + EscapeSqlText(UpdatePFZ.PTypeID_) + "',  ColorID_ ='" + EscapeSqlText(UpdatePFZ.ColorIdList) + "'  where  ProviderID ='" + EscapeSqlText(UpdatePFZ.PTypeID_) + "'  and  GrpID_ = '" + EscapeSqlText(UpdatePFZ.ColorIdList) + "'");
                                }
                            }
                        }
                        catch
                        {
                        }
                        try
                        {
                            // Runs the same per-id update as the colors, against t_SizeGrp and its
                            // SizeID_ column.
                            if (UpdatePFZ.SizeIdList.Trim().Length > 0)
                            {
                                if (UpdatePFZ.SizeIdList.Contains(","))
                                {
                                    string[] s = UpdatePFZ.SizeIdList.Split(new Char[] { ',' });
                                    for (int k = 0; k < s.Length; k++)
                                    {
                                        int result1 = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql("Update  t_SizeGrp  set  ProviderID ='" + EscapeSqlText(UpdatePFZ.PTypeID_) + "',  SizeID_ ='" + EscapeSqlText(s[k].ToString()) + "'  where  ProviderID ='" + EscapeSqlText(UpdatePFZ.PTypeID_) + "'  and  GrpID_ = '" + EscapeSqlText(s[k].ToString()) + "'");
                                    }
                                }
                                else
                                {
                                    int result1 = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql("Update  t_SizeGrp  set  ProviderID ='" + EscapeSqlText(UpdatePFZ.PTypeID_) + "',  SizeID_ ='" + EscapeSqlText(UpdatePFZ.SizeIdList) + "'  where  ProviderID ='" + EscapeSqlText(UpdatePFZ.PTypeID_) + "'  and  GrpID_ = '" + EscapeSqlText(UpdatePFZ.SizeIdList) + "'");
                                }
                            }
                        }
                        catch
                        {
                        }
                        // Each non-empty price goes to t_Ptype in its own sql_table_runfzz call.
                        // The price name travels under the ProviderID key, the product id under
                        // PTypeID_ and the value under NotesLong; RetailPrice is sent under the
                        // name ResvOutput21. An exception in any call skips the later prices and
                        // the image and sets the failure text.
                        if (UpdatePFZ.RetailPrice != "")
                        {
                            PtypeMode = new Dictionary<string, Object>();
                            PtypeMode["ProviderID"] = "ResvOutput21";
                            PtypeMode["PTypeID_"] = UpdatePFZ.PTypeID_;
                            PtypeMode["NotesLong"] = UpdatePFZ.RetailPrice;
                            bool res11 = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table_runfzz("t_Ptype", PtypeMode);
                        }
                        if (UpdatePFZ.SalePrice1 != "")
                        {
                            PtypeMode = new Dictionary<string, Object>();
                            PtypeMode["ProviderID"] = "SalePrice1";
                            PtypeMode["PTypeID_"] = UpdatePFZ.PTypeID_;
                            PtypeMode["NotesLong"] = UpdatePFZ.SalePrice1;
                            bool res12 = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table_runfzz("t_Ptype", PtypeMode);
                        }
                        if (UpdatePFZ.SalePrice2 != "")
                        {
                            PtypeMode = new Dictionary<string, Object>();
                            PtypeMode["ProviderID"] = "SalePrice2";
                            PtypeMode["PTypeID_"] = UpdatePFZ.PTypeID_;
                            PtypeMode["NotesLong"] = UpdatePFZ.SalePrice2;
                            bool res13 = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table_runfzz("t_Ptype", PtypeMode);
                        }
                        if (UpdatePFZ.SalePrice3 != "")
                        {
                            PtypeMode = new Dictionary<string, Object>();
                            PtypeMode["ProviderID"] = "SalePrice3";
                            PtypeMode["PTypeID_"] = UpdatePFZ.PTypeID_;
                            PtypeMode["NotesLong"] = UpdatePFZ.SalePrice3;
                            bool res14 = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table_runfzz("t_Ptype", PtypeMode);
                        }
                        if (UpdatePFZ.SalePrice4 != "")
                        {
                            PtypeMode = new Dictionary<string, Object>();
                            PtypeMode["ProviderID"] = "SalePrice4";
                            PtypeMode["PTypeID_"] = UpdatePFZ.PTypeID_;
                            PtypeMode["NotesLong"] = UpdatePFZ.SalePrice4;
                            bool res15 = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table_runfzz("t_Ptype", PtypeMode);
                        }
                        if (UpdatePFZ.SalePrice6 != "")
                        {
                            PtypeMode = new Dictionary<string, Object>();
                            PtypeMode["ProviderID"] = "SalePrice6";
                            PtypeMode["PTypeID_"] = CS.Rows[0][0].ToString();
                            PtypeMode["NotesLong"] = UpdatePFZ.SalePrice6;
                            bool res16 = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table_runfzz("t_Ptype", PtypeMode);
                        }
                        if (UpdatePFZ.SalePrice5 != "")
                        {
                            PtypeMode = new Dictionary<string, Object>();
                            PtypeMode["ProviderID"] = "SalePrice5";
                            PtypeMode["PTypeID_"] = UpdatePFZ.PTypeID_;
                            PtypeMode["NotesLong"] = UpdatePFZ.SalePrice5;
                            bool res17 = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table_runfzz("t_Ptype", PtypeMode);
                        }
                        if (UpdatePFZ.BuyPrice1 != "")
                        {
                            PtypeMode = new Dictionary<string, Object>();
                            PtypeMode["ProviderID"] = "BuyPrice1";
                            PtypeMode["PTypeID_"] = UpdatePFZ.PTypeID_;
                            PtypeMode["NotesLong"] = UpdatePFZ.BuyPrice1;
                            bool res18 = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table_runfzz("t_Ptype", PtypeMode);
                        }
                        // The image is stored three ways: as a file under images/shangpin, in
                        // hd_BillPhoto and in hd_MdsePhotoMTy. The last store runs in its own try,
                        // so it still happens when the file or hd_BillPhoto steps fail.
                        if (UpdatePFZ.Img != "")
                        {
                            try
                            {
                                // Invalid Base64 or non-image data throws here. The catch at the
                                // end of this try swallows it, which skips both the file save and
                                // the hd_BillPhoto step.
                                byte[] pic = Convert.FromBase64String(UpdatePFZ.Img);
                                MemoryStream ms = new MemoryStream(pic);
                                Bitmap bitmap1 = System.Drawing.Image.FromStream(ms) as Bitmap;


                                string Dir = HttpRuntime.AppDomainAppPath + "images\\shangpin\\";

                                if (!Directory.Exists(Dir))
                                {
                                    DirectoryInfo TheFolder = Directory.CreateDirectory(Dir);
                                }

                                str = HttpRuntime.AppDomainAppPath + "Temp\\1\\" + UpdatePFZ.FullName + UpdatePFZ.UserCode + ".jpg";
                                // Both file names are built from FullName followed by UserCode, so
                                // IsInsideFolder checks that each resolved path stays in its
                                // folder before anything is saved. Example: FullName "..\x" with
                                // UserCode "1" resolves to images\x1.jpg, above images/shangpin,
                                // and is refused.
                                string str1 = String.Format("images/shangpin/{0}{1}.jpg", UpdatePFZ.FullName, UpdatePFZ.UserCode);
                                string savePath = System.Web.HttpContext.Current.Server.MapPath(str1);
                                if (!IsInsideFolder(savePath, System.Web.HttpContext.Current.Server.MapPath("images/shangpin/"))
                                    || !IsInsideFolder(str, HttpRuntime.AppDomainAppPath + "Temp\\1\\"))
                                {
                                    // The bitmap is disposed before throwing so its handle is
                                    // released. The ArgumentException is caught below, which skips
                                    // the save and the hd_BillPhoto step.
                                    bitmap1.Dispose();
                                    throw new ArgumentException("Invalid photo file name.");
                                }
                                bitmap1.Save(savePath);
                                bitmap1.Dispose();


                                // Reads the whole file at the Temp\1 path into bytes.
                                // FileMode.Open requires the file to exist; otherwise it throws
                                // and the hd_BillPhoto step is skipped. Closing the reader also
                                // closes fs.
                                FileStream fs = new FileStream(str, FileMode.Open);
                                byte[] bytes = new byte[fs.Length];
                                var reader = new BinaryReader(fs);

                                bytes = reader.ReadBytes(Convert.ToInt32(fs.Length));
                                reader.Close();

                                try
                                {
                                    // Looks for an hd_BillPhoto row for this purchase with
                                    // BillFlag_ 1 and an empty Reserve04. If one is found its
                                    // photo is replaced; otherwise a new row is inserted with
                                    // operator 'sa' and the current time. Both statements leave a
                                    // ? where the photo goes, and the bytes are passed to Writre
                                    // alongside the text.
                                    object[] objArray1 = new object[] { "Select Purchase_ID_ From  hd_BillPhoto Where Purchase_ID_ = ", CS.Rows[0][0].ToString(), " And BillFlag_ = ", 1, " And Reserve04 = ''" };
                                    str = string.Concat(objArray1);
                                    DataTable dt1 = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(str).Tables[0];
                                    if (dt1.Rows.Count > 0)
                                    {
                                        object[] objArray2 = new object[] { "Update hd_BillPhoto Set Photo_data_ = ? Where Purchase_ID_ = ", CS.Rows[0][0].ToString(), " And BillFlag_ = ", 1, " And Reserve04 = ''" };
                                        str = string.Concat(objArray2);
                                    }
                                    else str = string.Format("Insert into hd_BillPhoto(Purchase_ID_,Photo_data_, BillFlag_, OperID_, OperDate_, Reserve04 ) values('{0}',?,{1}, 'sa', '{2}', '')", CS.Rows[0][0].ToString(), 1, DateTime.Now.ToString());

                                    int id1 = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Writre(str, bytes);
                                }
                                catch
                                {
                                }
                            }
                            catch (Exception e)
                            {
                            }



                            try
                            {
                                byte[] bt = Convert.FromBase64String(UpdatePFZ.Img);
                                SqlParameter[] parameters ={
                                     new SqlParameter("@Image", bt)
                                    };

                                // Deleting this product's hd_MdsePhotoMTy rows first keeps the
                                // insert below from sitting beside older photo rows. The
                                // Base64-decoded bytes are passed through the @Image parameter
                                // rather than built into the text.
                                str = "Delete  hd_MdsePhotoMTy  where Ptypeid_ = '" + CS.Rows[0][0].ToString() + "'";
                                int result11 = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(str);

                                object[] objArray = new object[] { "insert into hd_MdsePhotoMTy (busiid_, Photo_data_, Reserve04 ,ptypeid_) values ('", CS.Rows[0][0].ToString(), "',@Image,'',", CS.Rows[0][0].ToString(), ")" };
                                str = string.Concat(objArray);
                                int result1 = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(str.ToString(), parameters);
                            }
                            catch
                            {
                            }
                        }
                        // Reached only when every step of this try that lacks its own catch has
                        // succeeded.
                        res = "修改成功";
                    }
                    catch
                    {
                        res = "修改失败";
                    }
                }
            }
            catch
            {
                // Covers a failure of the purchase-row lookup itself, such as a failed query.
                res = "修改失败";
            }
            return res;
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside its quoted SQL literal; for example,
        /// O'Neil becomes O''Neil. Null is returned as null, which string concatenation then treats
        /// as empty.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Both paths are expanded with Path.GetFullPath, so ".." segments are resolved before the
        /// comparison. The trailing separator keeps a sibling such as images\shangpin2 from passing
        /// as inside images\shangpin, and the comparison ignores case. Example: folder
        /// C:\site\images\shangpin and path C:\site\images\shangpin\..\a.jpg give
        /// C:\site\images\a.jpg, so the method returns false.
        /// </summary>
        private static bool IsInsideFolder(string path, string folder)
        {
            string full = Path.GetFullPath(path);
            string root = Path.GetFullPath(folder);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                root += Path.DirectorySeparatorChar;
            }
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
    }
}
