/*
 * Creates a product record from a JSON request and returns its database id as a string, or an
 * empty string when the new row cannot be found again. The request is deserialized into InsertP
 * and its fields are passed to the InsertPtypeProc stored procedure. The spid is then read back by
 * product code and full name. Up to three named units are resolved in the Unit table, and any
 * missing unit is inserted first. The base unit writes a ptypeu row at once, while the update
 * texts are chained in Sqltmp1 and run as one batch. Each base64 image is then saved as a PNG
 * under the app's Img folder, read back from disk, and written to ImagBlob and ImgLog.
 */
using Model;
using Model.JsonClass;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Web;
using Aspose.Cells;
using System.Collections.Concurrent;
namespace DBUtility.PhoneInterface
{
    public partial class ERPV3DravoZo90 : BasePhoneInterface
    {
        /// <summary>
        /// DbName picks the helper through getDbHelper for every query in this method.
        /// BelratorValue is JSON whose property names map onto InsertP. Writes run one after
        /// another with no shared transaction, so rows written before a later throw stay in place.
        /// </summary>
        public override string InsertPtype(string DbName, string BelratorValue)
        {
            // This stays "" unless the lookup after the stored procedure finds a row, so "" is the
            // result whenever the insert cannot be traced back.
            string PtypeId = "";
            Dictionary<string, object> pardic = new Dictionary<string, object>();
            DataTable PtypeTable = new DataTable();
            InsertP ip = (InsertP)JsonConvert.DeserializeObject(BelratorValue, typeof(InsertP));
            Dictionary<string, object> PtypePar = new Dictionary<string, object>();
            // Each key becomes a stored procedure parameter. Dictionary.Add throws on a repeated
            // key, so every name must appear only once. Fixed "0" and "" values fill the columns
            // that the request does not carry.
            PtypePar.Add("SourceId", "");
            PtypePar.Add("ExternalId", "");
            PtypePar.Add("IfUse", "");
            PtypePar.Add("NamePath", "");
            PtypePar.Add("NameTmp", "2");
            PtypePar.Add("ParId", ip.Parid);
            PtypePar.Add("Spcode", ip.UserCode);
            PtypePar.Add("FullName", ip.FullName);
            PtypePar.Add("NamePy", ip.NamePy);
            // Name1 gets the same FullName value as FullName.
            PtypePar.Add("Name1", ip.FullName);
            PtypePar.Add("Standard", ip.Standard);
            PtypePar.Add("Type", ip.Type);
            PtypePar.Add("Area", ip.Area);
            PtypePar.Add("Ifbatch", "0");
            PtypePar.Add("Iflot", "0");
            PtypePar.Add("IfSnum", "0");
            PtypePar.Add("IfPack", "0");
            PtypePar.Add("Isckdate", "0");
            PtypePar.Add("Remark1", ip.Comment); //备注
            PtypePar.Add("Remark2", "0");
            PtypePar.Add("unituse", "0");
            // The barcode travels under the Unitstyle key.
            PtypePar.Add("Unitstyle", ip.Barcode);//编码
            PtypePar.Add("IfFt", "0");
            PtypePar.Add("SpKu", "0");
            PtypePar.Add("Page", "0");
            PtypePar.Add("IfFx", "");
            // Buy prices 1–5 map in order, and the sixth slot takes TopBuyPrice.
            PtypePar.Add("Bprice1", ip.BuyPrice1);
            PtypePar.Add("Bprice2", ip.BuyPrice2);
            PtypePar.Add("Bprice3", ip.BuyPrice3);
            PtypePar.Add("Bprice4", ip.BuyPrice4);
            PtypePar.Add("Bprice5", ip.BuyPrice5);
            PtypePar.Add("Bprice6", ip.TopBuyPrice);
            // Sale prices 1–10 map in order, then slot 11 takes RetailPrice, slot 12 TopSalePrice
            // and slot 13 LowSalePrice.
            PtypePar.Add("Sprice1", ip.SalePrice1);
            PtypePar.Add("Sprice2", ip.SalePrice2);
            PtypePar.Add("Sprice3", ip.SalePrice3);
            PtypePar.Add("Sprice4", ip.SalePrice4);
            PtypePar.Add("Sprice5", ip.SalePrice5);
            PtypePar.Add("Sprice6", ip.SalePrice6);
            PtypePar.Add("Sprice7", ip.SalePrice7);
            PtypePar.Add("Sprice8", ip.SalePrice8);
            PtypePar.Add("Sprice9", ip.SalePrice9);
            PtypePar.Add("Sprice10", ip.SalePrice10);
            PtypePar.Add("Sprice11", ip.RetailPrice);
            PtypePar.Add("Sprice12", ip.TopSalePrice);
            PtypePar.Add("Sprice13", ip.LowSalePrice);
            PtypePar.Add("offer1", "");
            PtypePar.Add("offer2", "");
            PtypePar.Add("xj", "");
            PtypePar.Add("Maxbuy", "");
            PtypePar.Add("Minbuy", "");
            PtypePar.Add("Define1", "");
            PtypePar.Add("Define2", "0");
            PtypePar.Add("Define3", "");
            PtypePar.Add("Define4", "0");
            PtypePar.Add("Define5", "");
            PtypePar.Add("Define6", "");
            PtypePar.Add("Define7", "0");
            PtypePar.Add("Define8", "0");
            // Yjsx receives ip.Type, the same value already sent as Type.
            PtypePar.Add("Yjsx", ip.Type);
            PtypePar.Add("Tsjx", "0");
            PtypePar.Add("Ytcj", "0");
            PtypePar.Add("Mprice", "0");
            PtypePar.Add("Macture", "0");
            PtypePar.Add("IfRebate", "");
            PtypePar.Add("IfSc", "0");
            PtypePar.Add("IfLd", "0");
            PtypePar.Add("Box", "0");

            // This runs InsertPtypeProc with PtypePar. The new id is not taken from this result;
            // it is looked up by code and name in the next query.
            PtypeTable = DBManager.SQLDBManger.getDbHelper(DbName).sql_table_erp("InsertPtypeProc", PtypeTable, PtypePar).Copy();

            // Quotes in the code and name are doubled by EscapeSqlText before splicing. Because of
            // top 1 with order by spid desc, the highest spid among flag '0' rows with the same
            // code and name is chosen when several exist.
            string[] PtypeSql = new string[5];
            PtypeSql[0] = " select top 1 spid from ptype where spcode='";
            PtypeSql[1] = EscapeSqlText(ip.UserCode);
            PtypeSql[2] = "' and fullname='";
            PtypeSql[3] = EscapeSqlText(ip.FullName);
            PtypeSql[4] = "' and flag='0' order by spid desc";
            DataTable PtypeTableTmp = null;
            string SqlTmp = string.Concat(PtypeSql);
            PtypeTableTmp = DBManager.SQLDBManger.getDbHelper(DbName).Query(SqlTmp).Tables[0];
            // With top 1 the count is 0 or 1. At 0, no units or images are written and "" is
            // returned.
            if (PtypeTableTmp.Rows.Count == 1)
            {
                PtypeId = PtypeTableTmp.Rows[0][0].ToString();
                // Update statements from the three unit blocks collect here and run together at
                // the ExecuteSql call after the Unit3 block.
                string Sqltmp1 = "";
                // Only an exact "" skips this block. A null Unit1 enters it, and
                // EscapeSqlText(null) makes the query compare Name=''.
                if (ip.Unit1 != "")
                {
                    // Only flag '0' units are matched. When several share the name, the first
                    // returned row's id is used.
                    string Getucode = string.Format("Select * from Unit where Name='{0}' and flag='{1}'", EscapeSqlText(ip.Unit1), "0");

                    DataTable GetucodeTable = DBManager.SQLDBManger.getDbHelper(DbName).Query(Getucode).Tables[0];
                    if (GetucodeTable.Rows.Count > 0)
                    {
                        // This inserts the base ptypeu row with unitrate 1, and the same unit id
                        // fills unitid through unitid5. For spid 105, unit id 7, code A1 and name
                        // Pen it yields
                        // Values(105,1,7,7,7,7,7,7,'A1','admin',getdate(),'0','0','0','Pen',getdate()).
                        // The name lands in modifyman.
                        string[] BprodUnitSql = new string[19];
                        BprodUnitSql[0] = " insert ptypeu(Spid,unitrate,unitid,unitid1,unitid2,unitid3,unitid4,unitid5,Spcode,createman,createdate,flag,flag1,flag3,modifyman,modifydate) Values(";
                        BprodUnitSql[1] = PtypeId;
                        BprodUnitSql[2] = ",1,";
                        BprodUnitSql[3] = GetucodeTable.Rows[0]["id"].ToString();
                        BprodUnitSql[4] = ",";
                        BprodUnitSql[5] = GetucodeTable.Rows[0]["id"].ToString();
                        BprodUnitSql[6] = ",";
                        BprodUnitSql[7] = GetucodeTable.Rows[0]["id"].ToString();
                        BprodUnitSql[8] = ",";
                        BprodUnitSql[9] = GetucodeTable.Rows[0]["id"].ToString();
                        BprodUnitSql[10] = ",";
                        BprodUnitSql[11] = GetucodeTable.Rows[0]["id"].ToString();
                        BprodUnitSql[12] = ",";
                        BprodUnitSql[13] = GetucodeTable.Rows[0]["id"].ToString();
                        BprodUnitSql[14] = ",'";
                        BprodUnitSql[15] = EscapeSqlText(ip.UserCode);
                        BprodUnitSql[16] = "','admin',getdate(),'0','0','0','";
                        BprodUnitSql[17] = EscapeSqlText(ip.FullName);
                        BprodUnitSql[18] = "',getdate())";
                        string InsertBprodUnitSql = string.Concat(BprodUnitSql);
                        // The base-unit row is written now, before any of the collected updates
                        // run.
                        int InsertswimrecordLog = DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(InsertBprodUnitSql);

                        // This replaces Sqltmp1 with a ptype update whose SET target is the spid
                        // text and whose filter compares Unit.Name to the unit id. For spid 105
                        // and id 7 it reads " update ptype set 105 = u.id from Unit u where
                        // u.Name= '7' and flag='0' ".
                        string[] PtypeSql1 = new string[5];
                        PtypeSql1[0] = " update ptype set ";
                        PtypeSql1[1] = PtypeTableTmp.Rows[0][0].ToString();
                        PtypeSql1[2] = " = u.id from Unit u where u.Name= '";
                        PtypeSql1[3] = GetucodeTable.Rows[0]["id"].ToString();
                        PtypeSql1[4] = "' and flag='0' ";
                        Sqltmp1 = string.Concat(PtypeSql1);
                    }
                    else
                    {
                        // For an unknown unit, a Unit row is inserted with the text in both Name
                        // and ename and flag '0'. Then it is queried again to obtain its generated
                        // id.
                        string[] UnitInsertSql = new string[5];
                        UnitInsertSql[0] = "insert unit(Name,ename,flag,CreateMan,CreateDate) Values('";
                        UnitInsertSql[1] = EscapeSqlText(ip.Unit1);
                        UnitInsertSql[2] = "','";
                        UnitInsertSql[3] = EscapeSqlText(ip.Unit1);
                        UnitInsertSql[4] = "','0','admin',getdate())";
                        string UnitInsertSqlString = string.Concat(UnitInsertSql);
                        int UnitInsertSqlint = DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(UnitInsertSqlString);

                        string Getucode2 = string.Format("Select * from Unit where Name='{0}' and flag='{1}'", EscapeSqlText(ip.Unit1), "0");
                        DataTable GetucodeTable2 = DBManager.SQLDBManger.getDbHelper(DbName).Query(Getucode2).Tables[0];
                        // If the re-query still returns nothing, no ptypeu row is written and
                        // Sqltmp1 keeps its previous value.
                        if (GetucodeTable2.Rows.Count > 0)
                        {
                            // The update text is built before the insert here, but only the insert
                            // executes now; the update waits for the batch.
                            string[] PtypeSql1 = new string[5];
                            PtypeSql1[0] = " update ptype set ";
                            PtypeSql1[1] = PtypeTableTmp.Rows[0][0].ToString();
                            PtypeSql1[2] = " = u.id from Unit u where u.Name= '";
                            PtypeSql1[3] = GetucodeTable2.Rows[0]["id"].ToString();
                            PtypeSql1[4] = "' and flag='0' ";
                            Sqltmp1 = string.Concat(PtypeSql1);

                            string[] PtypeSql2 = new string[19];
                            PtypeSql2[0] = " insert ptypeu(Spid,unitrate,unitid,unitid1,unitid2,unitid3,unitid4,unitid5,Spcode,createman,createdate,flag,flag1,flag3,modifyman,modifydate) Values(";
                            PtypeSql2[1] = PtypeId;
                            PtypeSql2[2] = ",1,";
                            PtypeSql2[3] = GetucodeTable2.Rows[0]["id"].ToString();
                            PtypeSql2[4] = ",";
                            PtypeSql2[5] = GetucodeTable2.Rows[0]["id"].ToString();
                            PtypeSql2[6] = ",";
                            PtypeSql2[7] = GetucodeTable2.Rows[0]["id"].ToString();
                            PtypeSql2[8] = ",";
                            PtypeSql2[9] = GetucodeTable2.Rows[0]["id"].ToString();
                            PtypeSql2[10] = ",";
                            PtypeSql2[11] = GetucodeTable2.Rows[0]["id"].ToString();
                            PtypeSql2[12] = ",";
                            PtypeSql2[13] = GetucodeTable2.Rows[0]["id"].ToString();
                            PtypeSql2[14] = ",'";
                            PtypeSql2[15] = EscapeSqlText(ip.UserCode);
                            PtypeSql2[16] = "','admin',getdate(),'0','0','0','";
                            PtypeSql2[17] = EscapeSqlText(ip.FullName);
                            PtypeSql2[18] = "',getdate())";
                            string InsertBprodUnitSql = string.Concat(PtypeSql2);
                            int InsertswimrecordLog = DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(InsertBprodUnitSql);
                        }
                    }
                }
                // Unit2 follows the Unit1 lookup and creation pattern but adds a conversion rate
                // and only appends an update; it writes no ptypeu row.
                if (ip.Unit2 != "")
                {
                    // The rate is spliced into SQL without quotes, so non-numeric text is replaced
                    // by "0". For example, "2.5" is kept, while "abc", "1e3", "1,000" or null
                    // become "0".
                    if (!IsSqlNumber(ip.UnitRate2))
                    {
                        ip.UnitRate2 = "0";
                    }
                    string Getucode = string.Format("Select * from Unit where Name='{0}' and flag='{1}'", EscapeSqlText(ip.Unit2), "0");

                    DataTable GetucodeTable = DBManager.SQLDBManger.getDbHelper(DbName).Query(Getucode).Tables[0];
                    if (GetucodeTable.Rows.Count > 0)
                    {
                        // Sqltmp1 goes first, so the statement is appended to the Unit1 text. With
                        // rate 12, spid 105 and unit id 9, it adds " update ptypeu set 105 = u.id
                        // from Unit u where u.Name= '9' and flag='0' and unitrate =12 ".
                        string[] BprodUnitSql = new string[8];
                        BprodUnitSql[0] = Sqltmp1;
                        BprodUnitSql[1] = " update ptypeu set ";
                        BprodUnitSql[2] = PtypeTableTmp.Rows[0][0].ToString();
                        BprodUnitSql[3] = " = u.id from Unit u where u.Name= '";
                        BprodUnitSql[4] = GetucodeTable.Rows[0]["id"].ToString();
                        BprodUnitSql[5] = "' and flag='0' and unitrate =";
                        BprodUnitSql[6] = ip.UnitRate2;
                        BprodUnitSql[7] = " ";
                        Sqltmp1 = string.Concat(BprodUnitSql);
                    }
                    else
                    {
                        // A missing second unit is created the same way as a missing first unit,
                        // then re-queried for its id.
                        string[] UnitInsertSql = new string[5];
                        UnitInsertSql[0] = "insert unit(Name,ename,flag,CreateMan,CreateDate) Values('";
                        UnitInsertSql[1] = EscapeSqlText(ip.Unit2);
                        UnitInsertSql[2] = "','";
                        UnitInsertSql[3] = EscapeSqlText(ip.Unit2);
                        UnitInsertSql[4] = "','0','admin',getdate())";
                        string UnitInsertSqlString = string.Concat(UnitInsertSql);
                        int UnitInsertSqlint = DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(UnitInsertSqlString);

                        string Getucode2 = string.Format("Select * from Unit where Name='{0}' and flag='{1}'", EscapeSqlText(ip.Unit2), "0");
                        DataTable GetucodeTable2 = DBManager.SQLDBManger.getDbHelper(DbName).Query(Getucode2).Tables[0];
                        if (GetucodeTable2.Rows.Count > 0)
                        {
                            string[] BprodUnitSql = new string[8];
                            BprodUnitSql[0] = Sqltmp1;
                            BprodUnitSql[1] = " update ptypeu set ";
                            BprodUnitSql[2] = PtypeTableTmp.Rows[0][0].ToString();
                            BprodUnitSql[3] = " = u.id from Unit u where u.Name= '";
                            BprodUnitSql[4] = GetucodeTable2.Rows[0]["id"].ToString();
                            BprodUnitSql[5] = "' and flag='0' and unitrate =";
                            BprodUnitSql[6] = ip.UnitRate2;
                            BprodUnitSql[7] = " ";
                            Sqltmp1 = string.Concat(BprodUnitSql);
                        }
                    }
                }
                // Unit3 repeats the Unit2 steps with UnitRate3, and its text is appended after any
                // Unit1 and Unit2 statements.
                if (ip.Unit3 != "")
                {
                    if (!IsSqlNumber(ip.UnitRate3))
                    {
                        ip.UnitRate3 = "0";
                    }
                    string Getucode = string.Format("Select * from Unit where Name='{0}' and flag='{1}'", EscapeSqlText(ip.Unit3), "0");

                    DataTable GetucodeTable = DBManager.SQLDBManger.getDbHelper(DbName).Query(Getucode).Tables[0];
                    if (GetucodeTable.Rows.Count > 0)
                    {
                        string[] BprodUnitSql = new string[8];
                        BprodUnitSql[0] = Sqltmp1;
                        BprodUnitSql[1] = " update ptypeu set ";
                        BprodUnitSql[2] = PtypeTableTmp.Rows[0][0].ToString();
                        BprodUnitSql[3] = " = u.id from Unit u where u.Name= '";
                        BprodUnitSql[4] = GetucodeTable.Rows[0]["id"].ToString();
                        BprodUnitSql[5] = "' and flag='0' and unitrate =";
                        BprodUnitSql[6] = ip.UnitRate3;
                        BprodUnitSql[7] = " ";
                        Sqltmp1 = string.Concat(BprodUnitSql);
                    }
                    else
                    {
                        string[] UnitInsertSql = new string[5];
                        UnitInsertSql[0] = "insert unit(Name,ename,flag,CreateMan,CreateDate) Values('";
                        UnitInsertSql[1] = EscapeSqlText(ip.Unit3);
                        UnitInsertSql[2] = "','";
                        UnitInsertSql[3] = EscapeSqlText(ip.Unit3);
                        UnitInsertSql[4] = "','0','admin',getdate())";
                        string UnitInsertSqlString = string.Concat(UnitInsertSql);
                        int UnitInsertSqlint = DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(UnitInsertSqlString);

                        string Getucode2 = string.Format("Select * from Unit where Name='{0}' and flag='{1}'", EscapeSqlText(ip.Unit3), "0");
                        DataTable GetucodeTable2 = DBManager.SQLDBManger.getDbHelper(DbName).Query(Getucode2).Tables[0];
                        if (GetucodeTable2.Rows.Count > 0)
                        {
                            string[] BprodUnitSql = new string[8];
                            BprodUnitSql[0] = Sqltmp1;
                            BprodUnitSql[1] = " update ptypeu set ";
                            BprodUnitSql[2] = PtypeTableTmp.Rows[0][0].ToString();
                            BprodUnitSql[3] = " = u.id from Unit u where u.Name= '";
                            BprodUnitSql[4] = GetucodeTable2.Rows[0]["id"].ToString();
                            BprodUnitSql[5] = "' and flag='0' and unitrate =";
                            BprodUnitSql[6] = ip.UnitRate3;
                            BprodUnitSql[7] = " ";
                            Sqltmp1 = string.Concat(BprodUnitSql);
                        }
                    }
                }
                // The collected batch is executed once. When every unit block was skipped, Sqltmp1
                // is still "" and that empty text is passed to ExecuteSql.
                int InserttypeLog = DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(Sqltmp1);


                DataTable dt = new DataTable();
                // Each row of the resulting table must have an Img column holding base64 data and
                // an ImgType column used as the lookup name.
                dt = ToDataTable(ip.ImageList);
                int ImageCount = dt.Rows.Count;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Blank rows are skipped, but i still advances, so names and ids follow row
                    // position. A third row keeps suffix 3 even if the second was blank.
                    if (!string.IsNullOrEmpty(dt.Rows[i]["Img"].ToString().Trim()))
                    {
                        // This is outside the try blocks. Invalid base64 throws FormatException
                        // out of the method after the product and units are already written.
                        // Image.FromStream fails the same way on bytes that are not an image.
                        byte[] imageBytes = Convert.FromBase64String(dt.Rows[i]["Img"].ToString().Trim());
                        MemoryStream memoryStream = new MemoryStream(imageBytes);
                        Bitmap bitmap = (Bitmap)Image.FromStream(memoryStream);


                        // The Img folder under the application root is created on first use.
                        var dirPath = HttpRuntime.AppDomainAppPath + "Img";
                        if (!Directory.Exists(dirPath))
                        {
                            DirectoryInfo di = Directory.CreateDirectory(dirPath);
                        }
                        // Invalid file-name characters become '_'. For example, FullName
                        // "Pen/Blue", code "A1" and row 0 give "Pen_BlueA11.png". A later call
                        // with the same values overwrites that file.
                        string imageFileName = ToImageFileName(ip.FullName + ip.UserCode + (i + 1) + ".png");
                        // The write goes through Server.MapPath on the relative path1, and the
                        // read uses the absolute path. Reading back depends on both resolving to
                        // the same file. HttpContext.Current is only set while a request is being
                        // handled.
                        string path = System.Web.HttpRuntime.AppDomainAppPath + "\\Img\\" + imageFileName;
                        string path1 = "\\Img" + "\\" + imageFileName;
                        bitmap.Save(HttpContext.Current.Server.MapPath(path1));
                        bitmap.Dispose();
                        // The bytes stored below are the saved PNG file's contents, not the
                        // decoded upload. Closing the BinaryReader also closes the FileStream.
                        FileStream files = new FileStream(path, FileMode.Open);

                        byte[] contentdata = new byte[files.Length];
                        BinaryReader br = new BinaryReader(files);
                        contentdata = br.ReadBytes(Convert.ToInt32(files.Length));
                        br.Close();
                        string RsimageSqlstr;
                        DataTable RsimageDatatable;
                        // Any failure in the ImagBlob write is swallowed, so the ImgLog step and
                        // the remaining images still run.
                        try
                        {
                            string[] RsimageSql = new string[5];
                            // An existing blob is matched by product id plus a Name equal to the
                            // row's ImgType.
                            RsimageSql[0] = " select  top 1 *  from  [ImagBlob] (nolock) where TypeID='";
                            RsimageSql[1] = PtypeId;
                            RsimageSql[2] = "' and  Name ='";
                            RsimageSql[3] = EscapeSqlText(dt.Rows[i]["ImgType"].ToString());
                            RsimageSql[4] = "'";
                            RsimageSqlstr = string.Concat(RsimageSql);
                            RsimageDatatable = DBManager.SQLDBManger.getDbHelper(DbName).Query(RsimageSqlstr).Tables[0];
                            if (RsimageDatatable.Rows.Count > 0)
                            {
                                string[] RsimageBprect = new string[5];
                                // @blob is left as a parameter in the text. Writre receives
                                // contentdata alongside the text.
                                RsimageBprect[0] = " update [ImagBlob] set ImageData=@blob where TypeID='";
                                RsimageBprect[1] = PtypeId;
                                RsimageBprect[2] = "' and  Name ='";
                                RsimageBprect[3] = EscapeSqlText(dt.Rows[i]["ImgType"].ToString());
                                RsimageBprect[4] = "'";
                                RsimageSqlstr = string.Concat(RsimageBprect);
                            }
                            else
                            {
                                // For a new blob, Id is the 1-based row position. CreateDate is
                                // DateTime.Now formatted in the current culture and sent as a
                                // quoted string.
                                RsimageSqlstr = string.Format(" insert into [ImagBlob] (Typeid,Id,ImageData,CreateMan,CreateDate) values ('{0}','{1}',@blob,'admin','{2}')", PtypeId, i + 1, DateTime.Now.ToString());

                            }
                            int Rsimagelog = DBManager.SQLDBManger.getDbHelper(DbName).Writre(RsimageSqlstr, contentdata);
                        }
                        catch
                        {

                        }
                        // This is swallowed on failure like the blob step, so one bad image does
                        // not stop the loop.
                        try
                        {
                            string RsimageSqlstr1 = string.Concat(@"select  top 1 *  from  [ImgLog] (nolock) where TypeID='", PtypeId, "' and  FileName ='", EscapeSqlText(dt.Rows[i]["ImgType"].ToString().Trim()) + "'");
                            DataTable RsimageDatatable1 = DBManager.SQLDBManger.getDbHelper(DbName).Query(RsimageSqlstr1).Tables[0];
                            if (RsimageDatatable1.Rows.Count > 0)
                            {
                                string[] RsimageBprect = new string[5];
                                // An existing log entry is marked flag=1 by matching Name to the
                                // Id of the row just found.
                                RsimageBprect[0] = "update [ImgLog] set flag=1 where TypeID='";
                                RsimageBprect[1] = PtypeId;
                                RsimageBprect[2] = "' and  Name ='";
                                RsimageBprect[3] = EscapeSqlText(RsimageDatatable1.Rows[0]["Id"].ToString().Trim());
                                RsimageBprect[4] = "'";
                                RsimageSqlstr1 = string.Concat(RsimageBprect);
                            }
                            else
                            {
                                // Separators in the timestamp become '0', so a time of 12:30:45
                                // contributes "12030045". The result is stored in Note, not used
                                // as a disk file name.
                                string fileName = ip.FullName + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss").Replace('-', '0').Replace(':', '0').Replace(' ', '0') + ".png";
                                // Id comes from GenerateId() plus ".png", and ImageSize is the
                                // byte length read from disk. This text has no @blob, yet
                                // contentdata is still passed.
                                RsimageSqlstr1 = string.Format(@" insert into [ImgLog] (TypeId,ReceiveDate,ReceiveMan,Id,ImageSize,Note,CreateMan,CreateDate) values ('{0}',getdate(),'admin','{1}','{2}','{3}','admin',getdate())", PtypeId, GenerateId() + ".png", contentdata.Length, EscapeSqlText(fileName));
                            }
                            int Rsimagelog = DBManager.SQLDBManger.getDbHelper(DbName).Writre(RsimageSqlstr1, contentdata);

                        }
                        catch
                        {
                        }
                    }
                }
            }
            // This is the spid text found after the stored procedure, or "" when no row matched.
            return PtypeId;
        }

        /// <summary>
        /// Every character in Path.GetInvalidFileNameChars is replaced with '_' and other
        /// characters are kept. A null input gives "".
        /// </summary>
        private static string ToImageFileName(string value)
        {
            char[] invalid = Path.GetInvalidFileNameChars();
            return new string((value ?? "").Select(c => invalid.Contains(c) ? '_' : c).ToArray());
        }

        /// <summary>
        /// Single quotes are doubled so the value stays inside a quoted SQL literal; O'Neil becomes
        /// O''Neil. Null is returned as null, and string.Format then writes it as empty.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Parsing uses the invariant culture and accepts a decimal point, a leading sign and
        /// surrounding whitespace. " -1.5 " returns true, while "1,000", "1e3", "" and null return
        /// false.
        /// </summary>
        private static bool IsSqlNumber(string value)
        {
            decimal number;
            return decimal.TryParse(value, NumberStyles.AllowDecimalPoint | NumberStyles.AllowLeadingSign | NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite, CultureInfo.InvariantCulture, out number);
        }
    }
}
