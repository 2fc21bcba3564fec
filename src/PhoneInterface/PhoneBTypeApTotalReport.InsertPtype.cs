/*
 * Creates a product record from a JSON payload and returns either the new record's id or an error
 * string looked up through SqlService. The payload is deserialized into an InsertP, checked for an
 * existing user code and barcode, and turned into a parameter dictionary. That dictionary is
 * inserted through the "callBsPAB" call. The new row is then found again by user code and full
 * name. Only when exactly one row matches does the method go on to write the barcode row, colour
 * and size links, per-type prices and an optional image, all keyed by that row's first column. The
 * `pa` dictionary is rebuilt before each later call, so no call sees another call's parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

using DBUtility.DBManager;
using System.Data.SqlClient;
using DBUtility.G;
using Model.JsonClass;
using System.Web;
using System.IO;
using System.Drawing;
using Newtonsoft.Json;

namespace DBUtility.PhoneInterface
{
    internal partial class PhoneBTypeApTotalReport : ReportPhoneInterface
    {
        /// <summary>
        /// 添加商品
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="BelratorValue"></param>
        /// <returns></returns>
        public override string InsertPtype(string DbName, string BelratorValue)
        {
            Dictionary<string, object> d = new Dictionary<string, object>();

            DataTable list_ban = new DataTable();//新商品信息
            InsertP Md;
            // Every later step reads Md's string fields directly, so the payload is expected to
            // carry all of them; a missing field surfaces as an exception at its first use.
            Md = JsonConvert.DeserializeObject<InsertP>(BelratorValue);

            Dictionary<string, object> pa = new Dictionary<string, object>();

            // Assigned only after the lookup by user code and full name; it is the value returned
            // on success.
            string NewPid;
            #region 判断商品是否已经存在

            // Any exception in this block is discarded, so a failed count query or a missing code
            // or barcode lets the insert go ahead instead of rejecting it.
            try {
                // Counts existing rows with this user code. Single quotes are doubled before the
                // value is spliced between two configured fragments, so O'Brien becomes O''Brien.
                // The first cell of the first row is parsed as an int, and any count above zero
                // returns the "error_Id_id" message.
                if (Md.UserCode.ToString() != "")
                {
                    string sql_getPid = SqlService.GetSqlValue("sql_table_fzban_1") + "" + Md.UserCode.ToString().Replace("'", "''") + "" + SqlService.GetSqlValue("sql_table_fzban_3");
                    DataTable dt_getpid = SQLDBManger.getDbHelper(DbName).Query(sql_getPid).Tables[0];
                    if (int.Parse(dt_getpid.Rows[0][0].ToString()) > 0)
                    {
                        return SqlService.GetSqlValue("error_Id_id");
                    }
                }
                // Same count check for the barcode, returning "error_Bar_id". The code check runs
                // first, so a payload that duplicates both the code and the barcode gets the code
                // error.
                if (Md.Barcode.ToString() != "")
                {
                    string sql_getPid = SqlService.GetSqlValue("sql_getBarPidId_2") + "" + Md.Barcode.Replace("'", "''") + "" + SqlService.GetSqlValue("sql_getBarPidId_1");
                    DataTable dt_getpid = SQLDBManger.getDbHelper(DbName).Query(sql_getPid).Tables[0];
                    if (int.Parse(dt_getpid.Rows[0][0].ToString()) > 0)
                    {
                        return SqlService.GetSqlValue("error_Bar_id");
                    }
                }
            }
            catch
            {
            }

            #endregion
            // Maps Md.BarPlan onto one of three configured values. If none of the three
            // comparisons matches, Contact stays "" and the lookup below runs with an empty value.
            string BTypeID = "";
            string Contact = "";
            if (common.isEquals(Md.BarPlan, SqlService.GetSqlValue("isTrue")))
            {
                Contact = SqlService.GetSqlValue("isTrue1");
            }
            else if (common.isEquals(Md.BarPlan, SqlService.GetSqlValue("isFalse")))
            {
                Contact = SqlService.GetSqlValue("isTrue2");
            }
            else if (common.isEquals(Md.BarPlan, SqlService.GetSqlValue("isYES")))
            {
                Contact = SqlService.GetSqlValue("isYES2");
            }
            // The first cell of the first row becomes BTypeID. If there are no rows, or that cell
            // is blank, the "isTrue" value is used, so BTypeID is never left as "".
            DataTable dt_btype = SQLDBManger.getDbHelper(DbName).Query(SqlService.GetSqlValue("sql_table_fzban_4") + "" + Contact + "" + SqlService.GetSqlValue("sql_table_fzban_5")).Tables[0];

            if (dt_btype.Rows.Count > 0)
            {
                if (dt_btype.Rows[0][0].ToString() != "")
                {
                    BTypeID = dt_btype.Rows[0][0].ToString();
                }
                else
                {
                    BTypeID = SqlService.GetSqlValue("isTrue");
                }
            }
            else
            {
                BTypeID = SqlService.GetSqlValue("isTrue");
            }
            // GGValue is derived from the colour and size lists after blanks are replaced by the
            // "isTrue" value. Both equal to it gives "isYES". Colour equal with size different
            // gives "isFalse". Colour different with size equal gives "isTrue". Both different
            // keeps the "isLs" default. For example, an empty colour list and a size list "3,4"
            // give colour = isTrue and size ≠ isTrue, which yields "isFalse".
            string GGValue = SqlService.GetSqlValue("isLs");
            // Blank lists are rewritten on Md itself, so the later parameter sets and the colour
            // and size link statements see the substituted value, not the blank.
            if (common.isEquals(Md.ColorIdList.ToString().Trim(), ""))
            {
                Md.ColorIdList = SqlService.GetSqlValue("isTrue");
            }
            if (common.isEquals(Md.SizeIdList.ToString().Trim(), ""))
            {
                Md.SizeIdList = SqlService.GetSqlValue("isTrue");
            }

            if (common.isEquals(Md.ColorIdList, SqlService.GetSqlValue("isTrue")))
            {
                if (common.isEquals(Md.SizeIdList, SqlService.GetSqlValue("isTrue")))
                {
                    GGValue = SqlService.GetSqlValue("isYES");
                }
                else
                {
                    GGValue = SqlService.GetSqlValue("isFalse");
                }
            }
            else
            {
                if (common.isEquals(Md.SizeIdList, SqlService.GetSqlValue("isTrue")))
                {
                    GGValue = SqlService.GetSqlValue("isTrue");
                }
            }

            // Builds the full insert parameter set. Fields come from Md where the payload supplies
            // them; the rest get fixed configured values or "". BarPlan gets the resolved BTypeID,
            // while the BTypeID key gets the raw Md.BTypeID.
            pa[Vs_title.Parid] = Md.Parid;
            pa[Vs_title.Ptype] = SqlService.GetSqlValue("sql_table_fzban_7");
            pa[Vs_title.FullName] = Md.FullName;
            pa[Vs_title.NamePy] = Md.NamePy;
            pa[Vs_title.UserCode] = Md.UserCode;
            pa[Vs_title.Standard] = Md.Standard;
            pa[Vs_title.Type] = Md.Type;
            pa[Vs_title.Area] = Md.Area;
            pa[Vs_title.Unit1] = Md.Unit1;
            pa[Vs_title.Unit2] = Md.Unit2;
            pa[Vs_title.UnitRate2] = SqlService.GetSqlValue("isTrue");
            pa[Vs_title.UnitRate3] = Md.UnitRate3;
            pa[Vs_title.SalePrice1] = Md.SalePrice1;
            pa[Vs_title.SalePrice2] = Md.SalePrice2;
            pa[Vs_title.SalePrice3] = Md.SalePrice3;
            pa[Vs_title.SalePrice4] = Md.SalePrice4;
            // A blank retail or lowest sale price falls back to the "isLs" value; a non-blank one
            // is passed through as text.
            pa[Vs_title.PlanPrice] = common.isEquals(Md.RetailPrice, "") ? SqlService.GetSqlValue("isLs") : Md.RetailPrice;//吊牌价
            pa[Vs_title.forSalePrice] = common.isEquals(Md.LowSalePrice, "") ? SqlService.GetSqlValue("isLs") : Md.LowSalePrice;//最低售价
            pa[Vs_title.StockUp] = SqlService.GetSqlValue("isTrue");
            pa[Vs_title.StockDown] = SqlService.GetSqlValue("isTrue");
            pa[Vs_title.DisCount] = SqlService.GetSqlValue("isLs");
            pa[Vs_title.Comment] = Md.Comment;
            pa[Vs_title.Spell] = Md.NamePy;
            pa[Vs_title.BarCode] = Md.Barcode;
            pa[Vs_title.Sizegroupid] = Md.Sizegroupid;
            pa[Vs_title.Stop] = SqlService.GetSqlValue("isTrue");

            pa[Vs_title.PayScore] = SqlService.GetSqlValue("isLs");
            pa[Vs_title.BarPlan] = BTypeID;
            pa[Vs_title.GGType] = GGValue;
            pa[Vs_title.BonusPer] = "";
            pa[Vs_title.BonusTotal] = "";
            pa[Vs_title.WarnHours1] = "";
            pa[Vs_title.WarnHours2] = "";
            pa[Vs_title.WarnHours3] = "";
            pa[Vs_title.StockWarnDays] = "";
            pa[Vs_title.Prop01] = "";
            pa[Vs_title.TPrice] = SqlService.GetSqlValue("isTrue");
            pa[Vs_title.BPrice] = SqlService.GetSqlValue("isTrue");
            pa[Vs_title.Prop02] = SqlService.GetSqlValue("isTrue");
            pa[Vs_title.Prop03] = SqlService.GetSqlValue("isTrue");
            pa[Vs_title.Remark] = "";
            pa[Vs_title.PriceMode] = SqlService.GetSqlValue("sql_table_fzban_15");
            pa[Vs_title.ColorIDList] = Md.ColorIdList;
            pa[Vs_title.SizeIDList] = Md.SizeIdList;
            pa[Vs_title.Prop21] = SqlService.GetSqlValue("isLs");
            pa[Vs_title.Prop22] = SqlService.GetSqlValue("isLs");
            pa[Vs_title.Prop23] = SqlService.GetSqlValue("isLs");
            pa[Vs_title.Prop24] = SqlService.GetSqlValue("isLs");
            // Server local time, formatted with the shared G.com.RETURN_DATETIMEF pattern.
            pa[Vs_title.ModifyDate] = DateTime.Now.ToString(G.com.RETURN_DATETIMEF);
            pa[Vs_title.BTypeID] = Md.BTypeID;
            pa[Vs_title.Prop04] = SqlService.GetSqlValue("isYES");
            pa[Vs_title.Prop05] = "";
            pa[Vs_title.Prop06] = "";
            pa[Vs_title.Prop07] = "";
            pa[Vs_title.Prop08] = "";
            pa[Vs_title.Prop09] = "";
            pa[Vs_title.ProjectID] = SqlService.GetSqlValue("isLs");
            pa[Vs_title.ProduceDate] = SqlService.GetSqlValue("isTrue");
            pa[Vs_title.PeiFanLv] = SqlService.GetSqlValue("isTrue");
            pa[Vs_title.BYunFei] = SqlService.GetSqlValue("isTrue");
            pa[Vs_title.BMinCount] = SqlService.GetSqlValue("isTrue");
            pa[Vs_title.Plu] = "";
            pa[Vs_title.RecordID] = "";
            pa[Vs_title.SubBarCode] = "";
            pa[Vs_title.Unit] = "";
            pa[Vs_title.StockPrice] = "";
            pa[Vs_title.StockAmount] = "";
            pa[Vs_title.LastPchPrice] = "";
            pa[Vs_title.LastPchTime] = "";
            pa[Vs_title.BMaxCount] = SqlService.GetSqlValue("isLs");
            pa[Vs_title.Prop25] = SqlService.GetSqlValue("isLs");

            // Runs the insert. What follows does not depend on this call's result; it depends only
            // on whether the lookup below finds the row.
            list_ban = SQLDBManger.getDbHelper(DbName).sql_table_fzban(SqlService.GetSqlValue("callBsPAB"), list_ban, pa).Copy();

            NewPid = "";//根据键查找 商品PID 
            #region 根据键查找 商品PID
            // Finds the inserted row by user code plus full name, both quote-escaped. The first
            // column of the matched row is used as the product id in every later statement.
            string sql_getPid1 = SqlService.GetSqlValue("sql_getPbandP1") + "" + Md.UserCode.Replace("'", "''") + "" + SqlService.GetSqlValue("sql_getPbandPn2") + "" + Md.FullName.Replace("'", "''") + "" + SqlService.GetSqlValue("sql_getPbandPn3");

            DataTable dt_getpid1 = SQLDBManger.getDbHelper(DbName).Query(sql_getPid1).Tables[0];


            // Exactly one match continues with the follow-up writes. Zero matches or several
            // matches go to the final else, which returns the first id, or "" when nothing
            // matched.
            if (dt_getpid1.Rows.Count == 1)
            {
                // Counts rows tied to this id, splicing the id in twice. A positive count returns
                // "error_Ban_Conn" and skips every remaining write, including colours, sizes,
                // prices and image.
                string sql_getPid2 = SqlService.GetSqlValue("sql_getBarPidId_2") + "" + dt_getpid1.Rows[0][0].ToString() + "" + SqlService.GetSqlValue("sql_getPid_2_001n") + "" + dt_getpid1.Rows[0][0].ToString() + "" + SqlService.GetSqlValue("sql_table_fzban_3");

                DataTable dt_getpid2 = SQLDBManger.getDbHelper(DbName).Query(sql_getPid2).Tables[0];
                if (int.Parse(dt_getpid2.Rows[0][0].ToString()) > 0)
                {
                    return SqlService.GetSqlValue("error_Ban_Conn");
                }
                else
                {
                    // Writes the barcode/spec row through "GG80U" with a fresh parameter set. Any
                    // exception here is discarded, and the colour, size and price steps still run.
                    try
                    {
                        pa = new Dictionary<string, object>();
                        pa[Vs_title.BarPlan] = BTypeID;
                        pa[Vs_title.Pid] = dt_getpid1.Rows[0][0].ToString();
                        pa[Vs_title.GGType] = GGValue;
                        pa[Vs_title.BarCode] = Md.Barcode;
                        // These fallbacks repeat the blank-to-"isTrue" substitution done earlier.
                        // Because Md was already rewritten, they take effect only if the "isTrue"
                        // value is itself blank.
                        pa[Vs_title.ColorIDList] = common.isEquals(Md.ColorIdList.ToString(), "") ? SqlService.GetSqlValue("isTrue") : Md.ColorIdList.ToString();
                        pa[Vs_title.SizeIDList] = common.isEquals(Md.SizeIdList, "") ? SqlService.GetSqlValue("isTrue") : Md.SizeIdList.ToString();
                        pa[Vs_title.Plu] = SqlService.GetSqlValue("isLs");
                        pa[Vs_title.RecordID] = SqlService.GetSqlValue("isLs");
                        pa[Vs_title.SubBarCode] = SqlService.GetSqlValue("isLs");
                        pa[Vs_title.Unit] = SqlService.GetSqlValue("isLs");
                        pa[Vs_title.StockPrice] = SqlService.GetSqlValue("isLs");
                        pa[Vs_title.StockAmount] = SqlService.GetSqlValue("isLs");
                        pa[Vs_title.LastPchPrice] = SqlService.GetSqlValue("isLs");
                        pa[Vs_title.LastPchTime] = SqlService.GetSqlValue("isLs");
                        pa[Vs_title.Cost] = "";
                        pa[Vs_title.SerialNo] = "";
                        pa[Vs_title.Standard] = "";
                        pa[Vs_title.Memo] = "";
                        SQLDBManger.getDbHelper(DbName).sql_table_run80U(SqlService.GetSqlValue("GG80U"), pa);
                    }
                    catch { }
                }
                // Holds the result of whichever call ran last; each price call overwrites it, and
                // it does not affect the returned value.
                bool flage;
                #region 执行添加条码 商品款色码 
                try
                {
                    // Runs a statement built from Md.BTypeID and the product id before any colour
                    // rows are written. Prefixing "" turns a null BTypeID into "", so the Replace
                    // call cannot throw on null.
                    string sql_colordel = SqlService.GetSqlValue("sql_table_fzban_8") + "" + ("" + Md.BTypeID).Replace("'", "''") + "" + SqlService.GetSqlValue("sql_table_fzban_9") + "" + dt_getpid1.Rows[0][0].ToString().Replace("'", "''") + "" + SqlService.GetSqlValue("sql_table_fzban_5");

                    int ok = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sql_colordel);
                    if (Md.ColorIdList.Trim().Length > 0)
                    {
                        // A list containing the "comment_Fla" value is split on a literal comma,
                        // whatever that marker is, and one statement runs per piece. For example,
                        // "12,15" runs two statements, one for "12" and one for "15". A list
                        // without the marker is written as one value.
                        if (Md.ColorIdList.Contains(SqlService.GetSqlValue("comment_Fla")))
                        {
                            string[] colorValues = Md.ColorIdList.Split(',');
                            for (int i = 0; i < colorValues.Length; i++)
                            {
                                string sql_color = SqlService.GetSqlValue("sql_table_fzban_10") + "" + dt_getpid1.Rows[0][0].ToString() + "" + SqlService.GetSqlValue("sql_table_fzban_11") + "" + colorValues[i].ToString().Replace("'", "''") + "" + SqlService.GetSqlValue("sql_table_fzban_12");
                                int ok_color = SQLDBManger.getDbHelper(DbName).ExecuteSql(sql_color);
                            }
                        }
                        else
                        {
                            string sql_color = SqlService.GetSqlValue("sql_table_fzban_10") + "" + dt_getpid1.Rows[0][0].ToString() + "" + SqlService.GetSqlValue("sql_table_fzban_11") + "" + Md.ColorIdList.Replace("'", "''") + "" + SqlService.GetSqlValue("sql_table_fzban_12");
                            int ok_color = SQLDBManger.getDbHelper(DbName).ExecuteSql(sql_color);
                        }
                    }
                }
                catch { }
                #endregion
                #region 执行添加条码 商品款色码 
                try
                {
                    // Size links follow the same single-value or split-on-comma pattern as
                    // colours, using their own configured fragments. This block runs no statement
                    // before writing.
                    if (Md.SizeIdList.Trim().Length > 0)
                    {
                        if (Md.SizeIdList.Contains(SqlService.GetSqlValue("comment_Fla")))
                        {
                            string[] SizeValues = Md.SizeIdList.Split(',');
                            for (int j = 0; j < SizeValues.Length; j++)
                            {
                                string sql_color = SqlService.GetSqlValue("sql_table_fzban_13") + "" + dt_getpid1.Rows[0][0].ToString() + "" + SqlService.GetSqlValue("sql_table_fzban_11") + "" + SizeValues[j].ToString().Replace("'", "''") + "" + SqlService.GetSqlValue("sql_table_fzban_14");
                                int ok_color = SQLDBManger.getDbHelper(DbName).ExecuteSql(sql_color);
                            }
                        }
                        else
                        {
                            string sql_color = SqlService.GetSqlValue("sql_table_fzban_13") + "" + dt_getpid1.Rows[0][0].ToString() + "" + SqlService.GetSqlValue("sql_table_fzban_11") + "" + Md.SizeIdList.Replace("'", "''") + "" + SqlService.GetSqlValue("sql_table_fzban_12");
                            int ok_color = SQLDBManger.getDbHelper(DbName).ExecuteSql(sql_color);
                        }
                    }
                }
                catch { }
                #endregion

                // Runs "GG_Col" for the new id after the colour and size writes. Its result only
                // lands in `flage`.
                pa = new Dictionary<string, object>();
                pa[Vs_title.PID] = dt_getpid1.Rows[0][0].ToString();
                flage = SQLDBManger.getDbHelper(DbName).sql_table_runfz(SqlService.GetSqlValue("GG_Col"), pa);
                // Each non-blank price is written with its own configured type key. RetailPrice
                // uses "Set_type", SalePrice1 to SalePrice6 use "Set_type_1" to "Set_type_6", and
                // BuyPrice1 uses "Set_type_7". The check is only against "", so a null price still
                // makes a call.
                if (Md.RetailPrice != "")
                {
                    pa = new Dictionary<string, object>();
                    pa[Vs_title.PriceType] = SqlService.GetSqlValue("Set_type");
                    pa[Vs_title.PtypeID] = dt_getpid1.Rows[0][0].ToString();
                    pa[Vs_title.PVal] = Md.RetailPrice;
                    flage = SQLDBManger.getDbHelper(DbName).sql_table_runfzz(SqlService.GetSqlValue("GG_PriceType"), pa);
                }
                if (Md.SalePrice1 != "")
                {
                    pa = new Dictionary<string, object>();
                    pa[Vs_title.PriceType] = SqlService.GetSqlValue("Set_type_1");
                    pa[Vs_title.PtypeID] = dt_getpid1.Rows[0][0].ToString();
                    pa[Vs_title.PVal] = Md.SalePrice1;
                    flage = SQLDBManger.getDbHelper(DbName).sql_table_runfzz(SqlService.GetSqlValue("GG_PriceType"), pa);
                }
                if (Md.SalePrice2 != "")
                {
                    pa = new Dictionary<string, object>();
                    pa[Vs_title.PriceType] = SqlService.GetSqlValue("Set_type_2");
                    pa[Vs_title.PtypeID] = dt_getpid1.Rows[0][0].ToString();
                    pa[Vs_title.PVal] = Md.SalePrice2;
                    flage = SQLDBManger.getDbHelper(DbName).sql_table_runfzz(SqlService.GetSqlValue("GG_PriceType"), pa);
                }
                if (Md.SalePrice3 != "")
                {
                    pa = new Dictionary<string, object>();
                    pa[Vs_title.PriceType] = SqlService.GetSqlValue("Set_type_3");
                    pa[Vs_title.PtypeID] = dt_getpid1.Rows[0][0].ToString();
                    pa[Vs_title.PVal] = Md.SalePrice3;
                    flage = SQLDBManger.getDbHelper(DbName).sql_table_runfzz(SqlService.GetSqlValue("GG_PriceType"), pa);
                }
                if (Md.SalePrice4 != "")
                {
                    pa = new Dictionary<string, object>();
                    pa[Vs_title.PriceType] = SqlService.GetSqlValue("Set_type_4");
                    pa[Vs_title.PtypeID] = dt_getpid1.Rows[0][0].ToString();
                    pa[Vs_title.PVal] = Md.SalePrice4;
                    flage = SQLDBManger.getDbHelper(DbName).sql_table_runfzz(SqlService.GetSqlValue("GG_PriceType"), pa);
                }
                if (Md.SalePrice5 != "")
                {
                    pa = new Dictionary<string, object>();
                    pa[Vs_title.PriceType] = SqlService.GetSqlValue("Set_type_5");
                    pa[Vs_title.PtypeID] = dt_getpid1.Rows[0][0].ToString();
                    pa[Vs_title.PVal] = Md.SalePrice5;
                    flage = SQLDBManger.getDbHelper(DbName).sql_table_runfzz(SqlService.GetSqlValue("GG_PriceType"), pa);
                }
                if (Md.SalePrice6 != "")
                {
                    pa = new Dictionary<string, object>();
                    pa[Vs_title.PriceType] = SqlService.GetSqlValue("Set_type_6");
                    pa[Vs_title.PtypeID] = dt_getpid1.Rows[0][0].ToString();
                    pa[Vs_title.PVal] = Md.SalePrice6;
                    flage = SQLDBManger.getDbHelper(DbName).sql_table_runfzz(SqlService.GetSqlValue("GG_PriceType"), pa);
                }
                if (Md.BuyPrice1 != "")
                {
                    pa = new Dictionary<string, object>();
                    pa[Vs_title.PriceType] = SqlService.GetSqlValue("Set_type_7");
                    pa[Vs_title.PtypeID] = dt_getpid1.Rows[0][0].ToString();
                    pa[Vs_title.PVal] = Md.BuyPrice1;
                    flage = SQLDBManger.getDbHelper(DbName).sql_table_runfzz(SqlService.GetSqlValue("GG_PriceType"), pa);
                }
                // The image is handled in two independent attempts. The second runs even if the
                // first throws, because each attempt has its own catch.
                if (Md.Img != "")
                {
                    try
                    {
                        // Decodes the Base64 payload and loads it as a Bitmap. Invalid Base64 or
                        // unreadable image data throws here and skips the whole first attempt.
                        byte[] by = Convert.FromBase64String(Md.Img);
                        MemoryStream ms = new MemoryStream(by);
                        Bitmap bt = (Bitmap)System.Drawing.Image.FromStream(ms);
                        string ImagDic = HttpRuntime.AppDomainAppPath + "img\\WeChat\\";
                        if (!Directory.Exists(ImagDic))
                        {
                            DirectoryInfo di = Directory.CreateDirectory(ImagDic);
                        }
                        // The file name is Path.GetFileName of FullName plus UserCode, which drops
                        // everything up to the last path separator. For example, "Shirt/A" plus
                        // "01" gives "A01".
                        string imag_path = HttpRuntime.AppDomainAppPath + "" + SqlService.GetSqlValue("isStr_img_x") + "" + Path.GetFileName(Md.FullName + "" + Md.UserCode) + "" + SqlService.GetSqlValue("comment_img_l");

                        string Imagpath = SqlService.GetSqlValue("isStr_img") + "" + Path.GetFileName(Md.FullName + "" + Md.UserCode) + "" + SqlService.GetSqlValue("comment_img_l");
                        // The bitmap is saved through MapPath of the "isStr_img" path but read
                        // back from the physical "isStr_img_x" path under the app root. The read
                        // only finds the file if both configured prefixes lead to the same place.
                        bt.Save(HttpContext.Current.Server.MapPath(Imagpath));
                        bt.Dispose();
                        // 保存图片到服务器
                        byte[] buff;
                        using (FileStream fs1 = new FileStream(imag_path, FileMode.Open))
                        using (BinaryReader br = new BinaryReader(fs1))
                        {
                            // Reads the whole saved file into memory. A file longer than
                            // Int32.MaxValue bytes makes Convert.ToInt32 throw, which the outer
                            // catch absorbs.
                            buff = br.ReadBytes(Convert.ToInt32(fs1.Length));
                        }
                        // 保存图片到数据库中
                        try
                        {
                            // Checks whether an image row already exists for this id with the
                            // constant 1. If one exists, the "sql_img_up_002" statement is used;
                            // otherwise the "sql_img_update" format is filled with the id, 1 and
                            // the current time. Writre then sends the bytes read back from the
                            // file.
                            string cmd = "" + SqlService.GetSqlValue("sql_img_up_001BS") + "" + dt_getpid1.Rows[0][0].ToString() + "" + SqlService.GetSqlValue("sql_img_up_001n") + "" + 1 + "" + SqlService.GetSqlValue("sql_table_fzban_3");
                            DataTable ce = SQLDBManger.getDbHelper(DbName).Query(cmd).Tables[0];
                            if (ce.Rows.Count > 0)
                            {
                                cmd = "" + SqlService.GetSqlValue("sql_img_up_002") + "" + dt_getpid1.Rows[0][0].ToString() + "" + SqlService.GetSqlValue("sql_img_up_002n") + "" + 1 + "" + SqlService.GetSqlValue("sql_table_fzban_3");

                            }
                            else
                            {
                                cmd = string.Format(SqlService.GetSqlValue("sql_img_update"), dt_getpid1.Rows[0][0].ToString(), 1, DateTime.Now.ToString());
                            }
                            int flags = SQLDBManger.getDbHelper(DbName).Writre(cmd, buff);
                        }
                        catch { }
                    }
                    catch (Exception)
                    {

                    }
                    #region 强制保存图片 
                    try
                    {
                        // Decodes the Base64 again instead of reusing the first attempt's bytes,
                        // so this attempt does not depend on the file write succeeding.
                        byte[] bytes = Convert.FromBase64String(Md.Img);
                        SqlParameter[] parms = {
					        new SqlParameter(SqlService.GetSqlValue("sql_img_up_parm1"), bytes)};

                        // Runs a statement built from the id alone, then a second statement that
                        // binds the raw bytes through the configured parameter name.
                        string sqlUpdateImage = "" + SqlService.GetSqlValue("sql_img_jf_img_001") + "" + dt_getpid1.Rows[0][0].ToString() + "" + SqlService.GetSqlValue("sql_table_fzban_14");
                        int resultUpdateImage = SQLDBManger.getDbHelper(DbName).ExecuteSql(sqlUpdateImage);

                        sqlUpdateImage = "" + SqlService.GetSqlValue("sql_img_jf_img_003") + "" + dt_getpid1.Rows[0][0].ToString() + "" + SqlService.GetSqlValue("sql_img_jf_img_004") + "" + dt_getpid1.Rows[0][0].ToString() + "" + SqlService.GetSqlValue("sql_table_fzban_5");
                        int resultUpdateparms = SQLDBManger.getDbHelper(DbName).ExecuteSql(sqlUpdateImage, parms);

                    }
                    catch { }
                    #endregion
                }
                // Success returns the id of the single matched row, even when individual follow-up
                // writes failed silently.
                NewPid = dt_getpid1.Rows[0][0].ToString();
                return NewPid;
            }
            #endregion
            else
            {
                NewPid = dt_getpid1.Rows.Count > 0 ? dt_getpid1.Rows[0][0].ToString() : "";
                return NewPid;
            }
        }
    }
}
