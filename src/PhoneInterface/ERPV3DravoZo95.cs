/*
 * Adds products and customers (business units) to the ERP database and supplies the lookup lists
 * and bill queries the phone interface uses. InsertPtype and AddBtype follow the same order: write
 * the base row through sql_table_cm, run the EmployeeOperateLog procedure, take the new ID from
 * its result, then attach related rows such as units, images, audit data, coordinates or route
 * links. The list methods build UNION ALL queries that combine table rows with constant
 * placeholder rows. GetPriceTrack returns the latest prices for products and customers. Literal
 * values are inlined into SQL text after EscapeSql doubles their single quotes; GetNoApproved
 * passes its filters as stored-procedure parameters instead.
 */
using DBUtility.DBManager;
using Model;
using Model.JsonClass;
using Newtonsoft.Json;
using Support;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Text;
using System.Web;

namespace DBUtility.PhoneInterface
{
    /// <summary>
    /// Overrides selected query and insert methods of ERPV3DravoZo94; methods not overridden here
    /// keep the base behaviour, and AddBtype also calls base helpers such as savedata and
    /// insertnewbtypeid.
    /// </summary>
    public class ERPV3DravoZo95 : ERPV3DravoZo94
    {
        public ERPV3DravoZo95()
        {
        }

        /// <summary>
        /// Creates a product from the JSON in BelratorValue and returns its new PTypeID, or "" when
        /// the operation-log call does not return exactly one row. After the base row, it registers
        /// up to three units and then stores any base64 images. Errors in the image stage are
        /// caught and discarded, so the ID is still returned even if no image was saved.
        /// </summary>
        public override string InsertPtype(string DbName, string BelratorValue)
        {
            // Stays "" unless the log call returns its single row, so "" is what callers receive
            // when creation could not be confirmed.
            string PTypeIDValues = "";
            DataTable dtYuan = new DataTable();
            // Deserialises the request into InsertP. A JSON body that does not match the type
            // throws here, before anything is written.
            InsertP iInsertP = (InsertP)JsonConvert.DeserializeObject(BelratorValue, typeof(InsertP));
            // Column values for the new PTypeset row. Fields the phone does not send get fixed
            // defaults, either "" or "0". LocalName reuses FullName, and TypeCode reuses Type. The
            // dictionary goes to sql_table_cm together with the PTypeset select, and the result is
            // copied into dtYuan.
            Dictionary<string, object> valueDictionary = new Dictionary<string, object>
            {
                { "Image", "" },
                { "Validate_Date", "" },
                { "Volume", "" },
                { "ProduceDate", "" },
                { "IsDisabled","False"},
                { "Parid", iInsertP.Parid },
                { "UserCode", iInsertP.UserCode },
                { "FullName", iInsertP.FullName },
                { "NamePy", iInsertP.NamePy },
                { "LocalName", iInsertP.FullName },
                { "Standard", iInsertP.Standard },
                { "Type", iInsertP.Type },
                { "Area", iInsertP.Area },
                { "Producer", "0" },
                { "WarningHigh", "0" },
                { "WarningLow", "0" },
                { "LitemCount", "0" },
                { "Ifplittrade", "0"},
                { "Comment", iInsertP.Comment },
                { "UseType","0"},
                { "Edition","0"},
                { "Barcode", iInsertP.Barcode },
                { "DaysWarning","0"},
                { "Boundary", "0" },
                { "LastCount", "0" },
                { "Location","" },
                { "BuyPrice1",iInsertP.BuyPrice1 },
                { "BuyPrice2", iInsertP.BuyPrice2 },
                { "BuyPrice3", iInsertP.BuyPrice3 },
                { "BuyPrice4", iInsertP.BuyPrice4 },
                { "BuyPrice5", iInsertP.BuyPrice5 },
                { "TopBuyPrice", iInsertP.TopBuyPrice },
                { "SalePrice1", iInsertP.SalePrice1 },
                { "SalePrice2", iInsertP.SalePrice2 },
                { "SalePrice3", iInsertP.SalePrice3 },
                { "SalePrice4", iInsertP.SalePrice4 },
                { "SalePrice5", iInsertP.SalePrice5 },
                { "SalePrice6", iInsertP.SalePrice6 },
                { "SalePrice7", iInsertP.SalePrice7 },
                { "SalePrice8", iInsertP.SalePrice8 },
                { "SalePrice9", iInsertP.SalePrice9 },
                { "SalePrice10", iInsertP.SalePrice10 },
                { "RetailPrice", iInsertP.RetailPrice },
                { "TopSalePrice", iInsertP.TopSalePrice },
                { "LowSalePrice", iInsertP.LowSalePrice },
                { "Stock", "" },
                { "BoundaryInf", "" },
                { "BoundarySup", "" },
                { "ReOrder", "" },
                { "OnRoad", "" },
                { "BillCode", "" },
                { "Discount1", "0" },
                { "Email", "" },
                { "ThisCount", "0" },
                { "ThisPrice", "" },
                { "LastPrice", "" },
                { "EditVersionType", "0"},
                { "IfCombine", "0" },
                { "TypeCode", iInsertP.Type },
                { "TypeName", "0" },
                { "ImprotType", "0" },
                { "BillType", "0" },
                { "BillTypeName", "0" },
                { "PieceRate",""},
                { "IfBatch","0"},
                { "IfSerial","0"},
                { "SerialCode", "0" },
                { "PrintCount", "0" },
                { "Nop", "" },
                { "DefaultSupplyID", "0" },
                { "LCount", "0" }
            };
            //接受得参数
            dtYuan = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table_cm("Select * From PTypeset (nolock)", dtYuan, valueDictionary).Copy();
            // The log procedure is run with the product's code and name, and the first column of
            // its first row is read as the new product's internal ID. That makes the following
            // unit and image steps depend on its result set having this shape.
            string sql = "exec EmployeeOperateLog '新增商品', @ActiveCode='" + EscapeSql(iInsertP.UserCode) + "',@ActiveName='" + EscapeSql(iInsertP.FullName) + "'";
            DataTable dtBtype;
            dtBtype = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            // Only a single-row result counts as success. Zero rows or several rows skip every
            // unit and image step and return "".
            if (dtBtype.Rows.Count == 1)
            {
                //新增的内码
                PTypeIDValues = dtBtype.Rows[0][0].ToString();
                string sqltxt = "";
                int exe;
                DataTable dtImg;
                // Unit1 is the base unit. It resolves the unit name to an ittype ID in group '011'
                // with type name '计量'. It writes that ID into every unit column of the product,
                // matched by UserCode and FullName, and starts the PCodeSet batch with a rate of
                // 1.
                if (iInsertP.Unit1 != "")
                {
                    // Looks up an existing unit by its Nop text. If several rows match, only the
                    // first row's ID is used.
                    string sqlstr = "select ittypeid from ittype where genusparent='011' and nop = '" + EscapeSql(iInsertP.Unit1) + "' and ittypename='计量'";
                    DataTable dtUnit1 = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sqlstr).Tables[0];
                    if (dtUnit1.Rows.Count > 0)
                    {
                        // Sets all unit columns to the base unit straight away. The product row is
                        // located by code and name rather than by the new ID, so every row sharing
                        // both values is updated.
                        string insertUnit = "UPDATE PTypeset SET Unit1='" + dtUnit1.Rows[0]["ittypeid"].ToString() + "',Unit2='" + dtUnit1.Rows[0]["ittypeid"].ToString() + "',Unit3='" + dtUnit1.Rows[0]["ittypeid"].ToString() + "',UITypeID1='" + dtUnit1.Rows[0]["ittypeid"].ToString() + "',UITypeID2='" + dtUnit1.Rows[0]["ittypeid"].ToString() + "' where UserCode='" + EscapeSql(iInsertP.UserCode) + "' and FullName='" + EscapeSql(iInsertP.FullName) + "'";
                        int k = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(insertUnit);
                        // Assigns sqltxt rather than appending to it, because the base unit is the
                        // first statement in the batch. The rate of 1 makes it the reference unit.
                        sqltxt = " INSERT INTO PCodeSet(PTypeID,UITypeID,UnitRate) VALUES('" + dtBtype.Rows[0][0].ToString() + "','" + dtUnit1.Rows[0]["ittypeid"].ToString() + "',1)";
                    }
                    else
                    {
                        // When the unit name is unknown, it inserts a new ittype row for it. It
                        // then re-runs the same lookup to get the generated ID instead of relying
                        // on a returned identity.
                        string IttypeGenerate = "INSERT INTO itType(RVersion,PrePath,NameCM,Nop,IfUse,IfDefault,ITTypeName,GenusParent) VALUES (0,'','" + EscapeSql(iInsertP.Unit1) + "','" + EscapeSql(iInsertP.Unit1) + "',1,0,'计量','011')";
                        int execState = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(IttypeGenerate);
                        string sqltxta = "select ittypeid from ittype where genusparent='011' and nop = '" + EscapeSql(iInsertP.Unit1) + "' and ittypename='计量'";
                        DataTable dttxta = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sqltxta).Tables[0];
                        if (dttxta.Rows.Count > 0)
                        {
                            sqltxt = " INSERT INTO PCodeSet(PTypeID,UITypeID,UnitRate) VALUES('" + dtBtype.Rows[0][0].ToString() + "','" + dttxta.Rows[0]["ittypeid"].ToString() + "',1)";
                            string sqlstrsup2 = "UPDATE PTypeset SET Unit1='" + dttxta.Rows[0]["ittypeid"].ToString() + "',Unit2='" + dttxta.Rows[0]["ittypeid"].ToString() + "',Unit3='" + dttxta.Rows[0]["ittypeid"].ToString() + "',UITypeID1='" + dttxta.Rows[0]["ittypeid"].ToString() + "',UITypeID2='" + dttxta.Rows[0]["ittypeid"].ToString() + "',UITypeID3='" + dttxta.Rows[0]["ittypeid"].ToString() + "' where UserCode='" + EscapeSql(iInsertP.UserCode) + "' and FullName='" + EscapeSql(iInsertP.FullName) + "'";
                            int l = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(sqlstrsup2);
                        }
                    }
                }
                // Unit2 and Unit3 append further PCodeSet inserts to the same batch with their own
                // rates. If Unit1 was empty, the batch simply begins with Unit2's statement.
                if (iInsertP.Unit2 != "")
                {
                    // An empty rate is stored as "0" instead of producing an empty quoted value in
                    // the insert.
                    if (iInsertP.UnitRate2 == "")
                    {
                        iInsertP.UnitRate2 = "0";
                    }
                    string sqlstrUnit2 = "select ittypeid from ittype where genusparent='011' and nop = '" + EscapeSql(iInsertP.Unit2) + "' and ittypename='计量'";
                    DataTable dtUnit2 = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sqlstrUnit2).Tables[0];
                    if (dtUnit2.Rows.Count > 0)
                    {
                        // Appends with a leading space so several INSERT statements form one
                        // batch. For example, Unit1 plus Unit2 gives two inserts that run
                        // together.
                        sqltxt = sqltxt + " INSERT INTO PCodeSet(PTypeID,UITypeID,UnitRate) VALUES('" + dtBtype.Rows[0][0].ToString() + "','" + dtUnit2.Rows[0]["ittypeid"].ToString() + "','" + EscapeSql(iInsertP.UnitRate2) + "')";
                    }
                    else
                    {
                        string insertUnit2 = "INSERT INTO itType(RVersion,PrePath,NameCM,Nop,IfUse,IfDefault,ITTypeName,GenusParent) VALUES (0,'','" + EscapeSql(iInsertP.Unit2) + "','" + EscapeSql(iInsertP.Unit2) + "',1,0,'计量','011')";
                        int exec = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(insertUnit2);
                        string sqltxtb = "select ittypeid from ittype where genusparent='011' and nop = '" + EscapeSql(iInsertP.Unit2) + "' and ittypename='计量'";
                        DataTable dttxtb = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sqltxtb).Tables[0];
                        if (dttxtb.Rows.Count > 0)
                        {
                            sqltxt = sqltxt + " INSERT INTO PCodeSet(PTypeID,UITypeID,UnitRate) VALUES('" + dtBtype.Rows[0][0].ToString() + "','" + dttxtb.Rows[0]["ittypeid"].ToString() + "','" + EscapeSql(iInsertP.UnitRate2) + "')";
                        }
                    }
                }
                if (iInsertP.Unit3 != "")
                {
                    if (iInsertP.UnitRate3 == "")
                    {
                        iInsertP.UnitRate3 = "0";
                    }
                    string sqlstrUnit3 = "select ittypeid from ittype where genusparent='011' and nop = '" + EscapeSql(iInsertP.Unit3) + "' and ittypename='计量'";
                    DataTable dtUnit3 = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sqlstrUnit3).Tables[0];
                    if (dtUnit3.Rows.Count > 0)
                    {
                        sqltxt = sqltxt + " INSERT INTO PCodeSet(PTypeID,UITypeID,UnitRate) VALUES('" + dtBtype.Rows[0][0].ToString() + "','" + dtUnit3.Rows[0]["ittypeid"].ToString() + "','" + EscapeSql(iInsertP.UnitRate3) + "')";
                    }
                    else
                    {
                        string insertUnit3 = "INSERT INTO itType(RVersion,PrePath,NameCM,Nop,IfUse,IfDefault,ITTypeName,GenusParent) VALUES (0,'','" + EscapeSql(iInsertP.Unit3) + "','" + EscapeSql(iInsertP.Unit3) + "',1,0,'计量','011')";
                        int exec = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(insertUnit3);
                        string sqltxtc = "select ittypeid from ittype where genusparent='011' and nop = '" + EscapeSql(iInsertP.Unit3) + "' and ittypename='计量'";
                        DataTable dttxtc = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sqltxtc).Tables[0];
                        if (dttxtc.Rows.Count > 0)
                        {
                            sqltxt = sqltxt + " INSERT INTO PCodeSet(PTypeID,UITypeID,UnitRate) VALUES('" + dtBtype.Rows[0][0].ToString() + "','" + dttxtc.Rows[0]["ittypeid"].ToString() + "','" + EscapeSql(iInsertP.UnitRate3) + "')";
                        }
                    }
                }
                // Runs every collected PCodeSet insert in one call. This happens only after all
                // unit lookups and ittype inserts, so each ID already exists.
                exe = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(sqltxt);
                dtImg = new DataTable();
                try
                {
                    // ImageList becomes a table whose rows need "Img", which is base64 image data,
                    // and "ImgNum". Rows with a blank Img are skipped.
                    dtImg = ToDataTable(iInsertP.ImageList);

                    for (int i = 0; i < dtImg.Rows.Count; i++)
                    {
                        // Convert.FromBase64String throws on malformed text. The outer catch then
                        // ends the loop, so later images are not processed.
                        if (!string.IsNullOrEmpty(dtImg.Rows[i]["Img"].ToString().Trim()))//把图片存到本地
                        {
                            byte[] imageFile = Convert.FromBase64String(dtImg.Rows[i]["Img"].ToString().Trim());
                            MemoryStream ms = new MemoryStream(imageFile);
                            Bitmap bmp = (Bitmap)System.Drawing.Image.FromStream(ms);
                            // Makes sure a Temp folder under the application root exists before
                            // the bitmap is saved into it.
                            string path = HttpRuntime.AppDomainAppPath + "Temp";
                            if (!Directory.Exists(path))
                            {
                                DirectoryInfo di = Directory.CreateDirectory(path);
                            }
                            // The file name joins name, code and 1-based position. For example,
                            // "Tea" + "T01" + 1 gives "TeaT011.jpeg". ToFileName then replaces
                            // characters that paths cannot hold.
                            string picname = ToFileName(iInsertP.FullName + iInsertP.UserCode + (i + 1) + ".jpeg");
                            string pictmppath = HttpRuntime.AppDomainAppPath + @"Temp\" + picname;
                            string pictmppath1 = "/Temp/" + picname;
                            // The file is written through Server.MapPath and read back through
                            // AppDomainAppPath. Both must resolve to the same Temp folder for the
                            // read below to find it.
                            bmp.Save(HttpContext.Current.Server.MapPath(pictmppath1));
                            bmp.Dispose();
                            // Reads the saved file back, so the bytes stored in the database are
                            // the re-encoded bitmap rather than the uploaded base64 bytes.
                            FileStream fs = new FileStream(pictmppath, FileMode.Open);
                            byte[] bytes = new byte[(int)fs.Length];
                            BinaryReader br = new BinaryReader(fs);
                            bytes = br.ReadBytes(Convert.ToInt32(fs.Length));
                            br.Close();
                            fs.Close();
                            //把数据插入数据库
                            try
                            {
                                // Decides between updating and inserting by matching ptypeid and
                                // the client's ImgNum. The insert branch instead uses the loop
                                // position i + 1 as indexno.
                                string imgsql = "select * from pimages where ptypeid='" + PTypeIDValues + "' and indexno='" + EscapeSql(dtImg.Rows[i]["ImgNum"].ToString()) + "'";
                                DataTable imgdt = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(imgsql).Tables[0];
                                if (imgdt.Rows.Count > 0)
                                {
                                    imgsql = "update pimages set timage=@Img where ptypeid='" + PTypeIDValues + "' and indexno='" + EscapeSql(dtImg.Rows[i]["ImgNum"].ToString()) + "'";
                                }
                                else
                                {
                                    // Insert path. The image bytes are bound as a parameter by
                                    // Writre, and the current time is formatted into the idate
                                    // text.
                                    imgsql = string.Format("insert into pimages(ptypeid,indexno,timage,filetype,idate) Values ('{0}',{1},@Imgbyte,'Jpeg','{2}')", PTypeIDValues, i + 1, System.DateTime.Now.ToString());
                                }
                                int ExecState = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Writre(imgsql, bytes);
                            }
                            catch
                            {
                            }

                            try
                            {
                                // Attachment records are matched on FileName = ImgNum. A new
                                // record instead gets a generated ID as its file name and a path
                                // made from the product name plus a timestamp.
                                string pathsql = "Select * from PAttachSet where PTypeID='" + PTypeIDValues + "' and FileName='" + EscapeSql(dtImg.Rows[i]["ImgNum"].ToString().Trim()) + "'";
                                DataTable dtpath = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(pathsql).Tables[0];
                                if (dtpath.Rows.Count > 0)
                                {
                                    pathsql = "update PAttachSet set PTypeID='" + PTypeIDValues + "' where FilePath='" + EscapeSql(dtpath.Rows[0]["FilePath"].ToString().Trim()) + "'";

                                }
                                else
                                {
                                    // The "yyyy-MM-dd HH:mm:ss" timestamp has its '-', ':' and
                                    // space turned into '0', giving a 19-digit string that is safe
                                    // inside a file path. FileSize is the length of the re-read
                                    // bytes.
                                    pathsql = string.Format("insert into PAttachSet(PTypeID,FileName,FileSize,FilePath) Values ('{0}','{1}',{2},'{3}') ",
                                   PTypeIDValues, GenerateId() + ".jpeg", bytes.Length,
                                   EscapeSql(iInsertP.FullName) + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss").Replace('-', '0').Replace(':', '0').Replace(' ', '0') + ".jpeg");
                                }
                                int ExecState = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Writre(pathsql, bytes);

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
            // Returns the new ID even when unit or image steps partly failed, because those image
            // errors were swallowed above.
            return PTypeIDValues;
        }

        /// <summary>
        /// Creates a customer row in BTypeset and returns its new BTypeID, or "" when the insert
        /// returns no rows. Once the ID exists, it records the audit data, map position and route
        /// link through the edition's phone interface and base helpers. Errors in that follow-up
        /// stage are discarded.
        /// </summary>
        public override string AddBtype(string DbName, string editionname, string Parid, string UserCode, string FullName, string TelAndAddress,
            string LinkMan1, string LinkMobile1, string LinkTel1, string LinkComment1, string pricetype, string ETypeID, string UpdateReason, string Image1, string Image2, string Image3,
            string Longitude, string Latitude, string Distance, string LineID, string loginid, string GatherBTypeID)
        {

            Dictionary<string, object> parameter = new Dictionary<string, object>();
            DataTable dtYuan = new DataTable();

            parameter["TypeID"] = Parid;
            parameter["TypeName"] = "b";
            parameter["UserCode"] = UserCode;
            parameter["FullName"] = FullName;
            // LocalName keeps at most the first six characters. For example, "ABCDEFGH" becomes
            // "ABCDEF", and shorter names pass through unchanged.
            parameter["LocalName"] = FullName.Length <= 6 ? FullName : FullName.Substring(0, 6);
            parameter["Area"] = String.Empty;
            parameter["TelAndAddress"] = TelAndAddress;
            parameter["BankName"] = String.Empty;
            parameter["BankNo"] = String.Empty;
            parameter["Email"] = String.Empty;
            parameter["Fax"] = String.Empty;
            parameter["DiscntLimit"] = "0";
            parameter["CashLimit"] = "0";
            parameter["Comment"] = LinkComment1;
            parameter["UseType"] = "0";
            parameter["Edition"] = "5";
            parameter["Registered"] = "0";
            parameter["Credit"] = "0";
            parameter["LinkTel"] = LinkTel1;
            parameter["OrgName"] = String.Empty;
            parameter["Skypen"] = String.Empty;
            parameter["MailAddress"] = String.Empty;
            parameter["WebSiteNew"] = String.Empty;
            parameter["Appraisal"] = String.Empty;
            parameter["Memo"] = String.Empty;
            parameter["Status"] = String.Empty;
            parameter["LinkMan"] = LinkMan1;
            parameter["OtherMan"] = "0";
            parameter["OtherTel"] = String.Empty;
            parameter["Postcode"] = String.Empty;
            parameter["NmaeCM"] = String.Empty;
            parameter["Present"] = String.Empty;
            parameter["LinkMobile"] = LinkMobile1;
            parameter["OtherMobile"] = String.Empty;
            parameter["Salary"] = String.Empty;
            parameter["Welfare"] = String.Empty;
            parameter["Birthday"] = String.Empty;
            parameter["Character"] = String.Empty;
            parameter["IdentityCardType"] = "0";
            parameter["Public"] = "0";
            parameter["Favouite"] = String.Empty;
            parameter["Contribute"] = String.Empty;
            parameter["Industry"] = String.Empty;
            parameter["CreditCode"] = String.Empty;
            parameter["OpenDate"] = String.Empty;
            parameter["City"] = String.Empty;
            parameter["OrderRemind"] = String.Empty;
            parameter["OrderCycle"] = String.Empty;
            parameter["Last"] = DateTime.Now.ToString();
            parameter["IfSaleBalance"] = "0";
            parameter["UpdateOperatorID"] = "0";
            // NamePY is derived from FullName by GetChineseSpell.Convert rather than taken from
            // the caller.
            parameter["NamePY"] = GetChineseSpell.Convert(FullName);
            parameter["XGYWY"] = "0";

            parameter["Image"] = "";
            parameter["QQ"] = "0";
            parameter["Wechat"] = "";
            parameter["IdentityCardEffectDate"] = "0";
            parameter["IdentityCard"] = "";
            parameter["TaxCode"] = "";
            parameter["OrderCycleBaseDate"] = "";
            parameter["IdentityCardExpiryDate"] = "0";
            parameter["GatherBTypeID"] = GatherBTypeID;
            parameter["BankCardNo"] = "0";
            parameter["BankCardExpiryDate"] = "0";
            parameter["CustomerCode"] = "0";
            parameter["OrderCycleMode"] = "0";
            // Sends the column values with a BTypeset select to sql_table_cm. Only a non-empty
            // copied result lets the ID lookup and follow-up steps run.
            dtYuan = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table_cm("Select * From BTypeset (nolock)", dtYuan, parameter).Copy();
            string BTypeIDValues = "";
            if (dtYuan.Rows.Count > 0)
            {
                string sql = "exec EmployeeOperateLog '新增客户', @ActiveCode='" + EscapeSql(UserCode) + "',@ActiveName='" + EscapeSql(FullName) + "'";
                // The new ID is read by sqltoname from column 0 of the log procedure's result.
                BTypeIDValues = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sqltoname(sql, 0);
                // With no GatherBTypeID, the customer is made its own FNBTypeID, so the settlement
                // ID equals the new BTypeID.
                if (GatherBTypeID == "")
                {
                    string InsertQ = "UPDATE BTypeset set FNBTypeID='" + BTypeIDValues + "' WHERE BTypeID='" + BTypeIDValues + "'";
                    int ExecState3 = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(InsertQ);
                }
                try
                {

                    if (BTypeIDValues != "")
                    {
                        // Picks the interface implementation for editionname. Its exists and
                        // update methods decide whether the audit data is updated or inserted.
                        BasePhoneInterface iBasePhoneInterface = PhoneInterfaceManger.getPhoneInterfaceVersion(editionname);

                        // An existing record for this ID is updated with the submitted contact,
                        // image and location values. Otherwise a new audit record is inserted
                        // through this class's UpdateCustomerinsertdatashenhe. Both results are
                        // ignored.
                        if (iBasePhoneInterface.UpdateCustomerifexists(DbName, BTypeIDValues))//存在
                        {

                            if (iBasePhoneInterface.UpdateCustomerupdate(DbName, BTypeIDValues, loginid, TelAndAddress, TelAndAddress, UpdateReason, LinkMan1, LinkMobile1, Image1, Image2, Image3, Longitude, Latitude, Distance, LineID, FullName, LinkMobile1, pricetype))
                            {

                            }

                        }
                        else
                        {
                            // TelAndAddress is passed in two positions and loginid in two
                            // positions, matching that method's parameter order.
                            if (UpdateCustomerinsertdatashenhe(DbName, "", BTypeIDValues, loginid, TelAndAddress, TelAndAddress, UpdateReason, LinkMan1, LinkMobile1, Image1, Image2, Image3, Longitude, Latitude, Distance, LineID, loginid, FullName, LinkMobile1))
                            {


                            }

                        }

                        // Coordinates are saved only when Longitude is non-empty. Latitude is not
                        // checked on its own.
                        if (Longitude.ToString() != "")
                        {
                            bool issave = savedata(DbName, BTypeIDValues, Longitude, Latitude);
                        }
                        // Links the customer to a route only when LineID has text.
                        if (!string.IsNullOrEmpty(LineID))
                        {
                            bool issavenewbtypeid = insertnewbtypeid(DbName, BTypeIDValues, LineID, loginid);
                        }

                    }

                }
                catch
                {
                }

                // Returns the ID read from the log procedure even when a follow-up step threw.
                return BTypeIDValues;
            }
            return BTypeIDValues;


        }

        /// <summary>
        /// Returns one constant row (ID '0' with the label '预置费用区域'); strWhere does not enter the
        /// query.
        /// </summary>
        public override DataTable GetFeiYongCYList(string DbName, string strWhere)
        {
            DataTable dt = new DataTable();
            string sql = "";
            sql = "select '0' as FNBTypeID,'预置费用区域' as FullName";
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(sql.ToString(), dt);
        }

        /// <summary>
        /// Returns one constant row (ID '0' with the label '默认账户'); strWhere is not used.
        /// </summary>
        public override DataTable GetATypeCYList(string DbName, string strWhere)
        {
            DataTable dt = new DataTable();
            string sql = "";
            sql = "select '0' as ATypeID,'默认账户' as FullName";
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(sql.ToString(), dt);
        }

        /// <summary>
        /// Lists departments plus a constant row with ID '0'.
        /// </summary>
        public override DataTable GetDepartmentCYList(string DbName, string strWhere)
        {
            DataTable dt = new DataTable();
            StringBuilder strSql = new StringBuilder();
            string sql = "";
            sql = "select '0' as DepartmentID,'订货仓库' as UpComDepartmentCode";
            // strWhere is appended after the constant SELECT. A WHERE clause placed there filters
            // only that last part of the UNION ALL, not the DepartmentSet rows.
            strSql.Append("select DepartmentID,UpComDepartmentCode from DepartmentSet (nolock) union all " + sql + " " + strWhere);
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }

        /// <summary>
        /// Lists products followed by two constant rows, both with ID '0' ('无选项' and '全部类型'), so
        /// callers cannot tell them apart by ID alone.
        /// </summary>
        public override DataTable GetPTypeCYList(string DbName, string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            string sql = "";
            sql = "Select '0' as  PTypeID,'全部类型' as FullName";
            DataTable dt = new DataTable();
            strSql.Append(@"select PTypeID,FullName from PTypeSet (nolock) ");
            strSql.Append("union all select '0' as PTypeID,'无选项' as FullName ");
            strSql.Append("union all " + sql + " " + strWhere);
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }

        /// <summary>
        /// Lists business units, two constant '0' rows and the SBTypeSet entries as one column
        /// pair. The DISTINCT in the final part removes duplicates caused by joining each SBTypeSet
        /// row to several route rows.
        /// </summary>
        public override DataTable GetBTypeCYList(string DbName, string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            string sql = "";
            sql = "Select '0' as  FNBTypeID,'全部往来' as FullName";
            DataTable dt = new DataTable();
            strSql.Append(@"select FNBTypeID,FullName from BTypeSet (nolock) union all ");
            strSql.Append("select '0' as FNBTypeID,'无选项' as FullName ");
            strSql.Append("union all " + sql);
            // The caller's strWhere follows "WHERE 1 = 1", so it must begin with AND. It filters
            // only the SBTypeSet part, and its conditions may refer to SBTypeRoute columns.
            strSql.Append(" union all SELECT DISTINCT SBTypeSet.SBTypeId AS BTypeId,SBTypeSet.SBTypeName AS FullName ");
            strSql.Append("FROM SBTypeSet (nolock) LEFT JOIN SBTypeRoute (nolock)");
            strSql.Append(" ON SBTypeSet.SBTypeId = SBTypeRoute.SBTypeId  WHERE 1 = 1   " + strWhere);
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }

        /// <summary>
        /// Lists Department2 entries followed by the constant rows '全部仓库' and '默认公司', both with ID
        /// '0'. strWhere is appended after the last of these.
        /// </summary>
        public override DataTable GetStockCYList(string DbName, string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            string sql = "";
            DataTable dt = new DataTable();
            sql = "Select '0' as DepartmentID,'默认公司' as FullName";

            strSql.Append("SELECT Department2.DepartmentID,Department2.FullName FROM Department2 (nolock) union all select '0' as DepartmentID,'全部仓库' as FullName union all " + sql + " " + strWhere);
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }


        /// <summary>
        /// Lists salespeople plus a '默认业务员' row with ID '0'. strWhere follows the constant SELECT.
        /// </summary>
        public override DataTable GetEmployeeCYList(string DbName, string strWhere)
        {
            DataTable dt = new DataTable();
            StringBuilder strSql = new StringBuilder();
            string sql = "";
            sql = "select '0' as EmployeeBTypeID,'默认业务员' as FullName";
            strSql.Append("select EmployeeBTypeID,FullName from EmployeeBTypeSet (nolock) ");
            strSql.Append("union all " + sql + " ");
            strSql.Append(" " + strWhere);
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }

        /// <summary>
        /// Fetches bills through pro_Comp_GetBillList_New. It first resolves BillTypeID: it uses
        /// Billtype.GetBillTypeid's mapping when that is non-blank, otherwise the raw value. Five
        /// bill-type names are then replaced by fixed GUID strings, and any other value is passed
        /// through unchanged.
        /// </summary>
        public override DataTable GetNoApproved(string DbName, string STypeID_, string OperatorId, string StartDate,
            string EndDate, string BillCode, string BillTypeID, string Comment, string AudState)
        {
            string gentype = Billtype.GetBillTypeid(BillTypeID, EditionName);

            // A blank mapping falls back to the caller's value. The StringHolder.EmptyMarker
            // instance is detected by reference, not by content, and is turned into "".
            if (gentype.Trim() == "")
            {
                if (object.ReferenceEquals(BillTypeID, StringHolder.EmptyMarker))
                {
                    BillTypeID = "";
                }
                gentype = BillTypeID;
            }
            else
            {
                BillTypeID = gentype;
            }
            // These name checks run after the mapping step, so they also apply when GetBillTypeid
            // returned one of these names.
            if (BillTypeID == "客户对账单")
            {
                BillTypeID = "410CC50C-954A-4207-B3AD-53AE8178D8EC";
            }
            if (BillTypeID == "供应商对账单")
            {
                BillTypeID = "412BDA43-C3EC-461D-82E6-2DDFF2BA4571";
            }
            if (BillTypeID == "零售单")
            {
                BillTypeID = "20B1ADBB-C17B-4FB5-89DB-6B352B6A0E0A";
            }
            if (BillTypeID == "销售单")
            {
                BillTypeID = "164BB37A-E8E7-4BE1-95E9-1B5C31F025BF";
            }
            if (BillTypeID == "采购单")
            {
                BillTypeID = "16B318FB-BF88-41BA-8D90-324922206207";
            }
            // Filters are bound as SqlParameter values in the order set here and passed with the
            // procedure name to RunProcedure.
            IDataParameter[] parameter = new IDataParameter[8];
            parameter[0] = new SqlParameter("@OperatorId", OperatorId);
            parameter[1] = new SqlParameter("@StartDate", StartDate);
            parameter[2] = new SqlParameter("@EndDate", EndDate);
            parameter[3] = new SqlParameter("@BillCode", BillCode);
            parameter[4] = new SqlParameter("@BillTypeID", BillTypeID);
            parameter[5] = new SqlParameter("@Comment", Comment);
            parameter[6] = new SqlParameter("@AudState", AudState);
            DataTable dt = new DataTable();
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).RunProcedure("pro_Comp_GetBillList_New", parameter, dt);
        }

        //销售价格商品跟踪

        public override DataTable GetPriceTrack(string DbName, string BTypeID_, string PTypeID_, string UCode, string UintRate)
        {
            // Returns up to ten rows from each of two sources, newest price batch first. The first
            // source is the V_PriceTrackOrample_BTypeSaleDate view. The second is sales slips
            // joined to customer, line, product and price-batch tables for one slip type. UCode
            // and UintRate are not used in the query.
            StringBuilder strSql = new StringBuilder();
            DataTable dtInput = new DataTable();

            // PTypeID_ holds IDs separated by '%'. Escaping comes first, then each '%' becomes
            // "','". The outer quotes finish the IN list, so "a%b" becomes "'a','b'".
            PTypeID_ = EscapeSql(PTypeID_).Replace("%", "','");
            PTypeID_ = "'" + PTypeID_ + "'";
            // Each half numbers its own rows by PriceBatchDate descending. The outer RowNumber
            // filter therefore keeps the first ten from each half, not ten overall.
            strSql.Append("SELECT * FROM(Select Row_Number()over(order by PriceBatchDate DESC) as RowNumber,");
            strSql.Append("PriceBatchDate,BillDate,SaleType,BTypeFullName,PTypeFulLName,BillCode,Price,Quantity,'' AS Comment,UserCode,FullName,'0' AS OrderCenterType ");
            strSql.Append("FROM( SELECT * FROM V_PriceTrackOrample_BTypeSaleDate ");
            strSql.Append("WHERE BTypeId like '%" + EscapeSql(BTypeID_) + "%' AND PTypeId IN (" + PTypeID_ + ") ");
            strSql.Append(") t0 UNION  ");
            // BTypeID_ is matched with LIKE '%…%' in both halves. An empty value therefore matches
            // every customer, and a short ID may match several.
            strSql.Append("SELECT Row_Number()over(order by PriceBatchDate DESC) as RowNumber,");
            strSql.Append("PriceBatchDate,A.BillDate,'销售' AS SaleType,B.FullName AS BTypeFullName,");
            strSql.Append("D.FulLName AS PTypeFulLName ");
            strSql.Append(",A.UCode AS BillCode,A.UPrice AS Price,(C.Qty * C.UintRate) AS Quantity,A.Comment,A.UserCode,");
            strSql.Append("(SELECT FullName FROM Employee WHERE Employee.UserCode = F.OperatorId) AS FullName,B.OrderCenterType FROM SaleSlipSet A (nolock) ,BtypeSet B (nolock) ,SaleSlipSubSet C (nolock) ,PTypeSet D (nolock) ,PriceBatchSet F ");
            strSql.Append("WHERE A.BTypeID like '%" + EscapeSql(BTypeID_) + "%' and A.STypeID = '20b1adbb-c17b-4fb5-89db-6b352b6a0e0a' AND A.PTypeID IN (" + PTypeID_ + ") AND A.BTypeID = B.FNBTypeID AND A.InvalidDate = 0 ");
            strSql.Append("AND A.GUID = C.ParentGUID AND C.PTypeID = D.PTypeID AND A.PriceBatchSetID = F.PriceBatchSetID ");
            // UNION rather than UNION ALL removes rows that are identical in every column,
            // including RowNumber, before the outer filter and sort.
            strSql.Append(") T0 WHERE T0.RowNumber BETWEEN 1 AND 10 ORDER BY PriceBatchDate DESC ");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dtInput);
        }

        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted SQL literal, for example
        /// O'Brien becomes O''Brien. Null stays null, and C# concatenation then inserts nothing for
        /// it.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Replaces every character in Path.GetInvalidFileNameChars with '_', for example '/' in
        /// "A/B1.jpeg" gives "A_B1.jpeg", so the product name can form part of the temp image file
        /// name.
        /// </summary>
        private static string ToFileName(string value)
        {
            StringBuilder name = new StringBuilder(value);
            foreach (char c in Path.GetInvalidFileNameChars())
            {
                name.Replace(c, '_');
            }
            return name.ToString();
        }
    }
}
