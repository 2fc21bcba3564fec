/*
 * Adds two database operations and a quote-escaping helper on top of the inherited phone-interface
 * layer. GetPriceTrackOnLine turns a product ID or a comma-separated ID list, plus an optional
 * second ID, into SQL filter fragments, splices them into a fixed query and returns the result
 * table for the named database. InsertPtype reads a JSON product record and writes a goods row
 * from a column map. It then looks that row's ID back up by maker code and name, links up to three
 * units (creating missing unit rows first) and stores each uploaded base64 image on disk and in
 * two picture tables. Caller text spliced into SQL is passed through EscapeSql first, and failures
 * in the image steps are swallowed, so the goods ID is still returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using DBUtility.DBManager;
using Newtonsoft;
using Newtonsoft.Json;
using Model.JsonClass;
using System.Web;
using System.IO;
using System.Drawing;
using Support;

namespace DBUtility.PhoneInterface
{
    /// <summary>
    /// Inherits everything else from ERPV3DravoZo96 and overrides only these two operations; it
    /// keeps no fields of its own.
    /// </summary>
    public class ERPV3DravoZo97 : ERPV3DravoZo96
    {
        public ERPV3DravoZo97()
        {
        }
        /// <summary>
        /// 折扣跟踪数据汇总
        /// </summary>
        /// <param name="PTypeID"></param>
        /// <param name="BTypeID"></param>
        /// <param name="STYPEID"></param>
        /// <returns></returns>
        public override DataTable GetPriceTrackOnLine(string DbName, string PTypeID, string BTypeID, string STYPEID)
        {

            // The query text is built in sb and the DB helper for DbName fills dt. SaleType and
            // MpSaleType start empty, so with no PTypeID the product filter adds nothing to the
            // query text.
            StringBuilder sb = new StringBuilder();
            DataTable dt = new DataTable();
            string SaleType = "";
            string MpSaleType = "";
            // PTypeID and BTypeID are trimmed here and below, so both must be non-null; a
            // whitespace-only value counts as empty.
            if (PTypeID.Trim().ToString() != "")
            {
                try
                {
                    string[] pTypeIDList = PTypeID.Split(',');
                    // Example: "12" splits into one item and takes the single-ID fragments closed
                    // by a quote; "12,15" splits into two and takes the list fragments with their
                    // own closing text.
                    if (pTypeIDList.Length == 1)
                    {
                        SaleType = StringTable.GetString2(1306526) + EscapeSql(PTypeID) + "'";
                        MpSaleType = StringTable.GetString2(1987256) + EscapeSql(PTypeID) + "'";
                    }
                    else
                    {
                        // The list form also inserts the whole escaped PTypeID, commas included;
                        // only the fragments around it differ from the single-ID form.
                        SaleType = StringTable.GetString2(1306561) + EscapeSql(PTypeID) + StringTable.GetString2(193504);
                        MpSaleType = StringTable.GetString2(1987297) + EscapeSql(PTypeID) + StringTable.GetString2(193504);
                    }
                    //处理去空符号
                    if (SaleType.Contains(","))
                    {
                        // For list input written like ["12","15"], the brackets and double quotes,
                        // which EscapeSql leaves alone, are stripped from both fragments, and ']'
                        // is replaced by a string-table fragment, leaving a bare comma list inside
                        // the filter.
                        SaleType = SaleType.Replace("[", "").Replace("]", StringTable.GetString2(13943)).Replace("\"", "");
                        MpSaleType = MpSaleType.Replace("[", "").Replace("]", StringTable.GetString2(13943)).Replace("\"", "");
                    }
                }
                catch
                {
                    // If anything above throws, both fragments fall back to the single-ID form
                    // built from the full PTypeID string.
                    SaleType = StringTable.GetString2(1306526) + EscapeSql(PTypeID) + "'";
                    MpSaleType = StringTable.GetString2(1987256) + EscapeSql(PTypeID) + "'";
                }

            }
            // A non-empty BTypeID adds its own condition to SaleType only, and MpSaleType never
            // gets it. When PTypeID is empty, SaleType holds this condition alone.
            if (BTypeID.Trim().ToString() != "")
            {
                SaleType = SaleType + StringTable.GetString2(1306598) + EscapeSql(BTypeID) + "'";
            }
            // The query is fixed fragments in a set order. BTypeID is spliced in here even when
            // empty, MpSaleType once, and SaleType at two later points, so both of those places
            // see the same product and BTypeID filter.
            sb.Append(StringTable.GetString2(1987342) + EscapeSql(BTypeID) + StringTable.GetString2(1987427));
            sb.Append(StringTable.GetString2(1987577));
            sb.Append(StringTable.GetString2(1987861) + MpSaleType + StringTable.GetString2(1987972));
            sb.Append(StringTable.GetString2(1987991));
            sb.Append(StringTable.GetString2(1988169));
            sb.Append(StringTable.GetString2(1988299));
            sb.Append(StringTable.GetString2(1988511));
            sb.Append(StringTable.GetString2(1988596) + SaleType);
            sb.Append(StringTable.GetString2(1988776));
            sb.Append(StringTable.GetString2(1988938));
            sb.Append(StringTable.GetString2(1989106));
            sb.Append(StringTable.GetString2(1989294));
            sb.Append(StringTable.GetString2(1989574));
            sb.Append(StringTable.GetString2(1989798) + SaleType);
            sb.Append(StringTable.GetString2(1990060));
            sb.Append(StringTable.GetString2(1990278));
            sb.Append(StringTable.GetString2(1990576));
            // The helper for DbName runs the assembled text against dt, and its result is handed
            // straight back to the caller.
            return DBManager.SQLDBManger.getDbHelper(DbName).sql_table(sb.ToString(), dt);
        }

        /// <summary>
        /// BelratorValue is deserialized into InsertP before anything is written, so malformed JSON
        /// throws out of the method with no rows touched. Returns the new goods ID as a string, or
        /// "" when the look-up after the write does not find exactly one row.
        /// </summary>
        public override string InsertPtype(string DbName,string BelratorValue)
        {
            string goodsId = "";

            DataTable ptypepara =   new DataTable();
            InsertP post = (InsertP)JsonConvert.DeserializeObject(BelratorValue, typeof(InsertP));

                // Column map for the goods row: keys are column names, some taken from the string
                // table, and values come from post or are fixed defaults. None of these values go
                // through EscapeSql.
                Dictionary<string, object> d = new Dictionary<string, object>();
                d["BarCode2"] = "";
                d["Model"] = "";
                d["MoveCode"] = "";
                d["InStockNumber"] = "";
                d["Commont"] = "1-20-36";   //店铺标志
                d["OrderID"] = post.Parid;   //终端仓储
                // MakerID and MakerName are the only keys the ID look-up after the write filters
                // on, so they must hold UserCode and FullName exactly.
                d["MakerID"] = post.UserCode;    //用户id
                d["MakerName"] = post.FullName; //用户名
                d["NamePy"] = post.NamePy;
                // FullName fills both MakerName and MarkName.
                d["MarkName"] = post.FullName;
                d["ColorSTD"] = post.Standard;  //颜色
                // post.Type is also written again into UnitRate1 further down.
                d["TypeID"] = post.Type; //产品类别
                d["TypeGID"] = post.Area; //适合地区
                d["Style"] = StringTable.GetString2(13187);    //档案类型（正式档案还是测试档案）
                d["Large"] = StringTable.GetString2(2997);
                d["MinNumber"] = StringTable.GetString2(2997);
                d["BorderNumber"] = StringTable.GetString2(2997);
                d["AlarmNumber"] = StringTable.GetString2(2997);
                // post.Comment is stored in the Volume column.
                d["Volume"] = post.Comment;
                d["Weight"] = StringTable.GetString2(2997);
                d["Level"] = StringTable.GetString2(2997);
                d["BarCode"] = post.Barcode; //条码
                d["IsUse"] = StringTable.GetString2(2997);   //建议订货量
                d["SupID"] = StringTable.GetString2(2997);  //供应商id 
                d["SID"] = StringTable.GetString2(2997);
                d["SBlock"] = "";
                d["BuyPrice1"] = post.BuyPrice1;  //最低实际进价
                d["BuyPrice2"] = post.BuyPrice2;  //最高实际进价
                d["BuyPrice3"] = post.BuyPrice3;  //建议接手吊牌
                d["BuyPrice4"] = post.BuyPrice4;  //吊牌成本
                d["BuyPrice5"] = post.BuyPrice5;  //溢码成本
                d["BuyPrice6"] = post.TopBuyPrice;   //最高进价
                d["SalePrice1"] = post.SalePrice1; //当季实际零售价（成本价）
                d["SalePrice2"] = post.SalePrice2;
                d["SalePrice3"] = post.SalePrice3;
                d["SalePrice4"] = post.SalePrice4;
                d["SalePrice5"] = post.SalePrice5;
                d["SalePrice6"] = post.SalePrice6;
                d["SalePrice7"] = post.SalePrice7;
                d["SalePrice8"] = post.SalePrice8;
                d["SalePrice9"] = post.SalePrice9;
                d["SalePrice10"] = post.SalePrice10;
                d["ECPrice"] = post.RetailPrice;   //美元零售价
                d["EuroPrice"] = post.TopSalePrice; //欧元零售价
                d["Size2"] = post.LowSalePrice; //港币VIP零售价
                //经营模式
                d["Size1"] = "";
                d["TestType"] = "";   //折扣
                d["Size"] = "";
                d["Unit4"] = "";   //地区
                d["Freight"] = "";
                d["NetWeight"] = "";
                d[StringTable.GetString2(1291723)] = StringTable.GetString2(2997);
                d["TestDemo"] = "";
                d[StringTable.GetString2(1291755)] = StringTable.GetString2(2997);
                d["Mark_Block"] = "";       //删除标志E
                d[StringTable.GetString2(1291785)] = "";
                d[StringTable.GetString2(1291798)] = StringTable.GetString2(2997);
                d["UnitRate"] = StringTable.GetString2(2997);
                d["UnitRate1"] = post.Type;  //基本品类
                d["UnitRate2"] = StringTable.GetString2(13187);
                d["UnitRate3"] = StringTable.GetString2(13187);
                d["UnitRate4"] = StringTable.GetString2(13187);
                d["UnitRate5"] = StringTable.GetString2(13187);
                d["UnitRate6"] = "";
                d["UnitRateJZ"] = StringTable.GetString2(13187);
                d["Business_Type"] = StringTable.GetString2(2997);
                d["Purchase_Discount"] = StringTable.GetString2(2997);
                d["Multi_Curr"] = StringTable.GetString2(13187);
                d[StringTable.GetString2(1558868)] = StringTable.GetString2(13187);
                d[StringTable.GetString2(1558899)] = StringTable.GetString2(2997);
                d[StringTable.GetString2(1558918)] = StringTable.GetString2(14213);
                d[StringTable.GetString2(1558931)] = StringTable.GetString2(2997);
                d[StringTable.GetString2(1558942)] = StringTable.GetString2(2997);

                // Writes the row through sql_table_cm for the goods table in the fixed database,
                // and the returned table is copied into ptypepara. This must run before the
                // look-up below, which finds the row only by the maker values set above.
                ptypepara = DBManager.SQLDBManger.getDbHelper(DbName).sql_table_cm("[Pririzo_TestDB].[dbo].[HHT_P_Goods]", ptypepara, d).Copy();


                // The new row's ID is recovered by MakerID and MakerName rather than by a returned
                // key. UserCode and FullName are escaped because they are concatenated between
                // quotes.
                string[] strqlys ={
                    "Select ID From HHT_P_Goods Where  MakerID = '",
                    EscapeSql(post.UserCode),
                    "' And MakerName = '",
                   EscapeSql(post.FullName),
                   "'"
                                  };
                string sqlIdConnect = string.Concat(strqlys);

             DataTable dtS;
                dtS = DBManager.SQLDBManger.getDbHelper(DbName).Query(sqlIdConnect).Tables[0];
                // Only exactly one match continues. Zero rows, or several because an older goods
                // row shares the same code and name, skip units and images and leave goodsId as
                // "".
                if (dtS.Rows.Count == 1)
                {

                    // The first column of the single row is the ID, and it is spliced unquoted
                    // into every later statement.
                    goodsId = dtS.Rows[0][0].ToString();
                    // unit1Sql collects link statements for up to three units and is executed once
                    // after unit 3. Unit 1 starts it, and units 2 and 3 append to whatever it
                    // already holds.
                    string unit1Sql = "";
                    //单位1
                    if (post.Unit1 != "")
                    {
                        // Units are looked up in hht_P_BParameter by TypeID '14' and Comment equal
                        // to the unit text; when several rows match, Rows[0] is used.
                        string strqlys1 = string.Format("Select  *  from hht_P_BParameter Where  TypeID='14' and Comment='{0}' ", EscapeSql(post.Unit1));
                        DataTable dtUnit1 = DBManager.SQLDBManger.getDbHelper(DbName).Query(strqlys1).Tables[0];
                        if(dtUnit1.Rows.Count>0)
                        {
                            // For an existing unit, an update runs at once. It is built from
                            // string-table fragments and five copies of the unit ID, and is
                            // restricted by the escaped UserCode and MakerName. unit1Sql is then
                            // started with a statement linking goodsId to the unit ID.
                            string[] strup1 ={
                                                     StringTable.GetString2(1292200),
                                                     dtUnit1.Rows[0]["ID"].ToString(),
                                                     StringTable.GetString2(1292261),
                                                     dtUnit1.Rows[0]["ID"].ToString(),
                                                     StringTable.GetString2(1292288),
                                                     dtUnit1.Rows[0]["ID"].ToString(),
                                                     StringTable.GetString2(1292319),
                                                     dtUnit1.Rows[0]["ID"].ToString(),
                                                     StringTable.GetString2(1292346),
                                                     dtUnit1.Rows[0]["ID"].ToString(),
                                                     StringTable.GetString2(1292375),
                                                     EscapeSql(post.UserCode),
                                                     "And MakerName = '",
                                                     EscapeSql(post.FullName),
                                                     StringTable.GetString2(151433)
                                             };
                            string unit1Nsql = string.Concat(strup1);
                            int unit1N = DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(unit1Nsql);
                            string[] strunit1 ={
                                                     StringTable.GetString2(1288089),
                                                     goodsId,
                                                     StringTable.GetString2(5383),
                                                     dtUnit1.Rows[0]["ID"].ToString(),
                                                     StringTable.GetString2(1287831)
                                             };
                            unit1Sql = string.Concat(strunit1);
                        }
                        else
                        {
                            // For a missing unit, a row is inserted with ParID '14', the unit text
                            // as Comment and Comment2, and Low_Demo 1. It is then read back with
                            // the same TypeID/Comment query to get its ID; if the read-back finds
                            // nothing, unit1Sql stays as it was.
                            string[] strsd1 ={
                                                 "Insert Into hht_P_BParameter (ParID,TypeID,Comment,Comment2,Low_Demo) Values('14','",
                                                  EscapeSql(post.Unit1),StringTable.GetString2(13943),
                                                  EscapeSql(post.Unit1),"',1);"
                                             };
                            string strup11 = string.Concat(strsd1);
                            int unit1Ners = DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(strup11);
                            string strqlys11 = string.Format("Select  *  from hht_P_BParameter Where  TypeID='14' and Comment='{0}' ", EscapeSql(post.Unit1));
                            DataTable dtUnit11 = DBManager.SQLDBManger.getDbHelper(DbName).Query(strqlys11).Tables[0];
                            if (dtUnit11.Rows.Count > 0)
                            {
                                string[] strunit11 ={
                                                     StringTable.GetString2(1288089),
                                                     goodsId,
                                                     StringTable.GetString2(5383),
                                                     dtUnit11.Rows[0]["ID"].ToString(),
                                                     StringTable.GetString2(1287831)
                                             };
                                unit1Sql = string.Concat(strunit11);
                                // This is the same kind of update as for an existing unit, with
                                // one more fragment and a sixth copy of the unit ID. Here it runs
                                // after unit1Sql is set, which does not matter because unit1Sql is
                                // only executed later.
                                string[] strup1 ={
                                                     StringTable.GetString2(1292200),
                                                     dtUnit11.Rows[0]["ID"].ToString(),
                                                     StringTable.GetString2(1292261),
                                                     dtUnit11.Rows[0]["ID"].ToString(),
                                                     StringTable.GetString2(1292288),
                                                     dtUnit11.Rows[0]["ID"].ToString(),
                                                     StringTable.GetString2(1292319),
                                                     dtUnit11.Rows[0]["ID"].ToString(),
                                                     StringTable.GetString2(1292346),
                                                     dtUnit11.Rows[0]["ID"].ToString(),
                                                     StringTable.GetString2(1292416),
                                                     dtUnit11.Rows[0]["ID"].ToString(),
                                                     StringTable.GetString2(1292455),
                                                     EscapeSql(post.UserCode),
                                                     "And MakerName = '",
                                                     EscapeSql(post.FullName),
                                                     StringTable.GetString2(151433)
                                             };
                                string unit1Nsql = string.Concat(strup1);
                                int unit1N = DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(unit1Nsql);
                            }
                        }

                    }
                    //单位2
                    if (post.Unit2 != "")
                    {

                        // An empty rate gets a string-table default before it is escaped into the
                        // link statement.
                        if (post.UnitRate2 == "")
                        {
                            post.UnitRate2 = StringTable.GetString2(2997);
                        }
                        string strqlys2 = string.Format("Select  *  from hht_P_BParameter Where  TypeID='14' and Comment='{0}' ", EscapeSql(post.Unit2));
                        DataTable dtUnit2 = DBManager.SQLDBManger.getDbHelper(DbName).Query(strqlys2).Tables[0];
                        if (dtUnit2.Rows.Count > 0)
                        {
                            // The unit-2 link statement carries goodsId, the unit ID and the rate,
                            // and is appended to unit1Sql. If unit 1 was skipped, this statement
                            // starts the batch.
                            string[] strsd2 ={ unit1Sql,StringTable.GetString2(1288089),
                                                goodsId,StringTable.GetString2(5383),
                                                dtUnit2.Rows[0]["ID"].ToString(),StringTable.GetString2(1288275),
                                               EscapeSql(post.UnitRate2),StringTable.GetString2(1288282)
                                           };
                            unit1Sql = string.Concat(strsd2);
                        }
                        else
                        {
                            // Follows the same insert-and-read-back path as unit 1, but no extra
                            // update runs for unit 2.
                            string[] strsd1 ={
                                                 "Insert Into hht_P_BParameter (ParID,TypeID,Comment,Comment2,Low_Demo) Values('14','",
                                                  EscapeSql(post.Unit2),StringTable.GetString2(13943),
                                                  EscapeSql(post.Unit2),"',1);"
                                             };
                            string strup11 = string.Concat(strsd1);
                            int unit1Ners = DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(strup11);
                            string strqlys11 = string.Format("Select  *  from hht_P_BParameter Where  TypeID='14' and Comment='{0}' ", EscapeSql(post.Unit2));
                            DataTable dtUnit11 = DBManager.SQLDBManger.getDbHelper(DbName).Query(strqlys11).Tables[0];
                            // If the read-back finds nothing, no unit-2 statement is appended.
                            if (dtUnit11.Rows.Count > 0)
                            {
                                string[] strup1 ={ unit1Sql,StringTable.GetString2(1288089),
                                                goodsId,StringTable.GetString2(5383),
                                                dtUnit11.Rows[0]["ID"].ToString(),StringTable.GetString2(1288275),
                                               EscapeSql(post.UnitRate2),StringTable.GetString2(1288282)
                                           };
                                unit1Sql = string.Concat(strup1);
                            }
                        }

                    }
                    //单位3
                    if (post.Unit3 != "")
                    {
                        // Unit 3 repeats the unit-2 steps with Unit3 and UnitRate3.
                        if (post.UnitRate3 == "")
                        {
                            post.UnitRate3 = StringTable.GetString2(2997);
                        }
                        string strqlys3 = string.Format("Select  *  from hht_P_BParameter Where  TypeID='14' and Comment='{0}' ", EscapeSql(post.Unit3));
                        DataTable dtUnit3 = DBManager.SQLDBManger.getDbHelper(DbName).Query(strqlys3).Tables[0];
                        if (dtUnit3.Rows.Count > 0)
                        {
                            string[] strsd3 ={ unit1Sql,StringTable.GetString2(1288089),
                                                goodsId,StringTable.GetString2(5383),
                                                dtUnit3.Rows[0]["ID"].ToString(),StringTable.GetString2(1288275),
                                               EscapeSql(post.UnitRate3),StringTable.GetString2(1288282)
                                           };
                            unit1Sql = string.Concat(strsd3);
                        }
                        else
                        {
                            string[] strsd1 ={
                                                 "Insert Into hht_P_BParameter (ParID,TypeID,Comment,Comment2,Low_Demo) Values('14','",
                                                  EscapeSql(post.Unit3),StringTable.GetString2(13943),
                                                  EscapeSql(post.Unit3),"',1);"
                                             };
                            string strup11 = string.Concat(strsd1);
                            int unit1Ners = DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(strup11);
                            string strqlys11 = string.Format("Select  *  from hht_P_BParameter Where  TypeID='14' and Comment='{0}' ", EscapeSql(post.Unit3));
                            DataTable dtUnit11 = DBManager.SQLDBManger.getDbHelper(DbName).Query(strqlys11).Tables[0];
                            if (dtUnit11.Rows.Count > 0)
                            {
                                string[] strup1 ={ unit1Sql,StringTable.GetString2(1288089),
                                                goodsId,StringTable.GetString2(5383),
                                                dtUnit11.Rows[0]["ID"].ToString(),StringTable.GetString2(1288275),
                                               EscapeSql(post.UnitRate3),StringTable.GetString2(1288282)
                                           };
                                unit1Sql = string.Concat(strup1);
                            }
                        }
                    }
                    // Runs all collected unit link statements as one batch; when no unit was
                    // given, unit1Sql is still "" at this point.
                    int NunitN = DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(unit1Sql);
                    ///上传图片
                    DataTable dt = new DataTable();

                    try
                    {
                        // ImageList is converted with ToDataTable, and each row is read for its
                        // ImageBuffer (base64 text) and ColorDemo columns. Anything thrown here,
                        // or while decoding, loading or saving an image, lands in the outer catch
                        // and stops the remaining images, but goodsId is still returned.
                        dt = ToDataTable(post.ImageList);
                        //循环获取图片
                        for (int sc = 0; sc < dt.Rows.Count; sc++)
                        {
                            // Rows with a blank ImageBuffer are skipped, but sc still advances, so
                            // numbering keeps gaps: if only rows 0 and 2 have data, their files
                            // get suffixes 1 and 3.
                            if (!string.IsNullOrEmpty(dt.Rows[sc]["ImageBuffer"].ToString().Trim()))
                            {
                                // Convert.FromBase64String throws FormatException on bad text, and
                                // Image.FromStream throws ArgumentException when the bytes are not
                                // an image; either one ends the loop through the outer catch.
                                byte[] bytes = System.Convert.FromBase64String(dt.Rows[sc]["ImageBuffer"].ToString().Trim());
                                MemoryStream stream = new MemoryStream(bytes);
                                Bitmap bmp = (Bitmap)Image.FromStream(stream);
                               
                                //生成文件名
                                string strfileCatalog = HttpRuntime.AppDomainAppPath + "MyFiles\\GoodsPic\\";


                                //判断文件路径是否存在
                                if (!System.IO.Directory.Exists(strfileCatalog))
                                {
                                    // Creates the GoodsPic folder under the application root the
                                    // first time it is needed.
                                    System.IO.DirectoryInfo direcInforFileCatalog = System.IO.Directory.CreateDirectory(strfileCatalog);
                                }
                                /// 这里用货名作为名字，不用产品的唯一ID作为名字
                                string imageFileName = post.FullName + post.UserCode + (sc + 1) + ".jpg";
                                // A name with path separators or other invalid file-name
                                // characters could point outside the folder, so that image is
                                // skipped and its bitmap is released.
                                if (imageFileName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || Path.GetFileName(imageFileName) != imageFileName)
                                {
                                    bmp.Dispose();
                                    continue;
                                }
                                // imageOne (absolute) and MarkOne (relative, resolved through
                                // Server.MapPath) must name the same file, because the bitmap is
                                // saved through one and read back through the other; this needs an
                                // active HttpContext.
                                string imageOne = HttpRuntime.AppDomainAppPath + "MyFiles\\GoodsPic\\" + imageFileName;
                                string MarkOne = "MyFiles\\GoodsPic\\" + imageFileName;
                                bmp.Save(HttpContext.Current.Server.MapPath(MarkOne));
                                bmp.Dispose();
                                // The saved file is read back whole, so the bytes stored in the
                                // database are the file as written to disk, not the decoded upload
                                // bytes.
                                FileStream fileImage = new FileStream(imageOne, FileMode.Open);
                                byte[] formats = new byte[(int)fileImage.Length];
                                BinaryReader formatsBinar = new BinaryReader(fileImage);
                                formats = formatsBinar.ReadBytes((int)Convert.ToInt32(fileImage.Length));
                                formatsBinar.Close();
                                //生成PtypeImage上传
                                try
                                {
                                    // A statement carrying goodsId, a ? placeholder and the
                                    // escaped ColorDemo is run as a query. Its row count decides
                                    // between updating the picture row with the same MakName and a
                                    // string-table statement filled with goodsId, the ordinal sc+1
                                    // and the current time.
                                    string[] pImage ={
                                                     "Insert Into Pririzo_TestDB.dbo.HHT_P_GoodsPicture (PtypeId,ImageBuffer,MakDate,MakName,Ordinal) Values(",
                                                    goodsId,
                                                    ",?,'",
                                                    EscapeSql(dt.Rows[sc]["ColorDemo"].ToString()),
                                                    StringTable.GetString2(4510)
                                                        };

                                    string Notfind = string.Concat(pImage);
                                    DataTable dt222 = DBManager.SQLDBManger.getDbHelper(DbName).Query(Notfind).Tables[0];
                                    if (dt222.Rows.Count > 0)
                                    {
                                        string[] pImagesUpdate ={
                                                      "Update Pririzo_TestDB.dbo.HHT_P_GoodsPicture Set ImageBuffer = ?, PtypeId = ",
                                                       goodsId,
                                                       " Where MakName = '",
                                                       EscapeSql(dt.Rows[sc]["ColorDemo"].ToString()),
                                                       StringTable.GetString2(4510)
                                                  };
                                        Notfind = string.Concat(pImagesUpdate);
                                    }
                                    else
                                    {
                                        Notfind = string.Format(StringTable.GetString2(1288731), goodsId, sc + 1, DateTime.Now.ToString());
                                    }
                                    // The chosen statement is handed to Writre together with the
                                    // file bytes. Any exception here is swallowed, so the
                                    // colour-picture step below still runs.
                                    int aa = DBManager.SQLDBManger.getDbHelper(DbName).Writre(Notfind, formats);
                                }
                                catch
                                {

                                }
                                //生成PtypeClor图片上传
                                try
                                {
                                    // Looks for an existing colour-picture row by goodsId and
                                    // ColorDemo. ColorDemo is trimmed here, while the
                                    // picture-table statements above use it untrimmed.
                                    string Notfind1 = StringTable.GetString2(1288863) + goodsId + StringTable.GetString2(1289119) + EscapeSql(dt.Rows[sc]["ColorDemo"].ToString().Trim());
                                    DataTable dt112 = DBManager.SQLDBManger.getDbHelper(DbName).Query(Notfind1).Tables[0];
                                    if (dt112.Rows.Count > 0)
                                    {
                                        // When a row is found, the update is built from goodsId
                                        // and a trimmed column value of that row.
                                        string[] ptpeimages = {
                                                                  StringTable.GetString2(1289164),
                                                                 goodsId,
                                                                 StringTable.GetString2(1289273),
                                                                 dt112.Rows[0][StringTable.GetString2(1289304)].ToString().Trim(),
                                                                 "'"
                                                                  };
                                        Notfind1 = string.Concat(ptpeimages);
                                    }
                                    else
                                    {
                                        // Otherwise an insert is formatted with goodsId, a
                                        // GenerateId() file name, the byte count, and a name made
                                        // of the escaped FullName plus a formatted timestamp. In
                                        // that timestamp each '-', ':' and space becomes '0', so
                                        // "a-b c:d" turns into "a0b0c0d".
                                        Notfind1 = string.Format(StringTable.GetString2(1292504), goodsId, GenerateId() + ".jpg", formats.Length,
                                            EscapeSql(post.FullName) + DateTime.Now.ToString(StringTable.GetString2(21939)).Replace('-', '0').Replace(':', '0').Replace(' ', '0') + ".jpg");
                                    }
                                    // Failures here are swallowed as well, and the loop moves on
                                    // to the next image.
                                    int dyy123 = DBManager.SQLDBManger.getDbHelper(DbName).Writre(Notfind1, formats);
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
            
            // Still "" if the look-up did not return exactly one goods row.
            return goodsId;
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, e.g. it's
        /// becomes it''s. Double quotes, brackets and commas are left unchanged, and null stays
        /// null, which string.Concat and string.Format treat as empty text.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

    }
}
