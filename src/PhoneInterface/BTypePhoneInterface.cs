/*
 * Implements B-type operations for a phone-facing interface on top of BillAuditPhoneInterface,
 * each against the database that DBManager.SQLDBManger.getDbHelper(DbName) returns. AddBtype
 * inserts a customer row, reads its ID back and hands follow-up customer, location and line
 * records to version-specific or inherited methods. InsertPtype turns a JSON payload into an EType
 * row, then stores the decoded images on disk and records them in the database.
 * Belrator_PriceType_BasicInfoData_FillSqlite clears tables in a fixed order and copies query
 * results through SQLiteFill, stopping at the first failure. The two report methods build one
 * T-SQL batch as text and return its table, with caller values passed through SqlText before they
 * are placed in quotes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.Common;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Web;
using System.IO;
using System.Data.SQLite;
using DBUtility;
using Model.JsonClass;
using Newtonsoft.Json;

namespace DBUtility.PhoneInterface {

    /// <summary>
    /// Keeps no fields of its own, but GetBTypeAPTotalReport writes the inherited PNum, KNum, ANum,
    /// SNum and ENum fields through getUserPower.
    /// </summary>
    class BTypePhoneInterface : BillAuditPhoneInterface {
        public BTypePhoneInterface() { }

        /// <summary>
        /// Doubles every apostrophe so the value can sit inside a single-quoted SQL literal; for
        /// example it's becomes it''s. A null comes back as null, which string.Format renders as
        /// nothing.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Resolves both paths to absolute form before comparing them, so segments such as .. are
        /// collapsed first. The trailing separator added to the folder stops a sibling like
        /// C:\Images2\a.jpg from matching folder C:\Images. The comparison ignores case.
        /// </summary>
        private static bool IsUnderFolder(string path, string folder)
        {
            string full = Path.GetFullPath(path);
            string root = Path.GetFullPath(folder);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                root += Path.DirectorySeparatorChar;
            }
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns the BTypeID that BType_E holds for UserCode and FullName. It returns an empty
        /// string when the insert gives back no rows or the lookup finds nothing.
        /// </summary>
        public override string AddBtype(string DbName, string editionname, string Parid, string UserCode, string FullName, string TelAndAddress, string LinkMan1, string LinkMobile1, string LinkTel1, string LinkComment1, string pricetype, string ETypeID, string UpdateReason, string Image1, string Image2, string Image3, string Longitude, string Latitude, string Distance, string LineID, string loginid, string GatherBTypeID) {
            // Reads the parent row by Parid with role PA. If there is no match, Rows[0] throws
            // before anything is written.
            string seleStr = string.Format("select * from BType where BTypeID ='{0}' and DBRole_Code='{1}'", SqlText(Parid), "PA");
            DataTable bTypeData = DBManager.SQLDBManger.getDbHelper(DbName).Query(seleStr.ToString()).Tables[0];
            // The new row inherits its Class value from the parent row.
            string Class = bTypeData.Rows[0]["Class"].ToString();

            // Keys are column names handed with the table name BType to sql_table_cm. Apart from
            // the caller's names, contact fields and the parent's Class, most values are fixed
            // defaults.
            Dictionary<string, object> dic = new Dictionary<string, object>();
            System.Data.DataTable DT2 = new DataTable();
            dic.Add("Parid", Parid);
            dic.Add("BClassIdi", "13");
            dic.Add("BTypeName", FullName);
            dic.Add("FullName", FullName);
            dic.Add("UserCode", UserCode);
            dic.Add("Tel", LinkTel1);
            dic.Add("Address", TelAndAddress);
            dic.Add("Contact", string.Empty);
            dic.Add("Linkman", LinkMan1);
            dic.Add("Fax", string.Empty);
            dic.Add("Notes1", string.Empty);
            dic.Add("Sort", "0");
            dic.Add("menu", "0");
            dic.Add("Comment", LinkComment1);
            dic.Add("NamePy", string.Empty);
            dic.Add("Class", Class);
            dic.Add("GatherBTypeID", GatherBTypeID);
            dic.Add("Point", string.Empty);
            dic.Add("ISLACL", string.Empty);
            // Translates the caller's price-type code into a PriceMode column name. A code outside
            // these seven leaves PriceMode empty, and a null pricetype throws at the first Equals.
            string PriceMode = "";
            if (pricetype.Equals("OTH000000DP2"))
            {
                PriceMode = "PriceType1";
            }
            else if (pricetype.Equals("OTH000000DX2"))
            {
                PriceMode = "PriceType2";
            }
            else if (pricetype.Equals("OTH000000DS1"))
            {
                PriceMode = "PriceType3";
            }
            else if (pricetype.Equals("OTH000000D69"))
            {
                PriceMode = "PriceType4";
            }
            else if (pricetype.Equals("OTH000000D38"))
            {
                PriceMode = "PriceType5";
            }
            else if (pricetype.Equals("OTH000000DP0"))
            {
                PriceMode = "PriceType7";
            }
            else if (pricetype.Equals("OTH000000DR1"))
            {
                PriceMode = "PriceType10";
            }
            dic.Add("PriceMode", PriceMode);
            dic.Add("KindID", "0");
            dic.Add("DBRole_Code", "0");
            dic.Add("BTypeRef", "0");
            dic.Add("SalePrice", "0");
            // The LinkTel1 argument was already stored under Tel above, so this key and ETypeID
            // always receive empty strings.
            dic.Add("LinkTel1", string.Empty);
            dic.Add("ETypeID", string.Empty);
            dic.Add("Email", string.Empty);
            dic.Add("CreditDays", "0");
            dic.Add("BankName", string.Empty);
            dic.Add("BankAccount", string.Empty);
            dic.Add("Phone", LinkMobile1);
            dic.Add("BType_ID_BelongTo", string.Empty);
            dic.Add("BTypeTel3", string.Empty);
            dic.Add("BTypeTel4", string.Empty);
            dic.Add("BTypeLinkMan3", string.Empty);
            dic.Add("BTypeLinkMan4", string.Empty);
            dic.Add("BType_No", string.Empty);
            dic.Add("BTypeTel5", string.Empty);
            dic.Add("BTypeLinkMan5", string.Empty);

            dic.Add("idOther1", "");

            // Any returned row counts as success. The copy detaches the result from the helper's
            // table.
            DT2 = DBManager.SQLDBManger.getDbHelper(DbName).sql_table_cm("BType", DT2, dic).Copy();
            string getBtypeId = "";
            if (DT2.Rows.Count > 0)
            {
                if (DT2.Rows.Count > 0)
                {
                    // The ID comes from a fresh BType_E query matched on user code and full name,
                    // not from DT2. sqltoname reads column 0 of the result.
                    getBtypeId = DBManager.SQLDBManger.getDbHelper(DbName).sqltoname("select BTypeID from BType_E where BTypeManID='" + SqlText(UserCode) + "' and  BType_EName='" + SqlText(FullName) + "'", 0);
                }
                // Any exception in the follow-up steps is swallowed, and getBtypeId is still
                // returned to the caller.
                try
                {
                    if (getBtypeId == "")
                    {

                    }
                    else
                    {
                        // The implementation for editionname decides whether customer data for
                        // this ID exists, and so whether to update it or insert an audit record.
                        BasePhoneInterface phoneInterface = PhoneInterfaceManger.getPhoneInterfaceVersion(editionname);
                        if (phoneInterface.UpdateCustomerifexists(DbName, getBtypeId))                   //判断数据是否存在
                        {
                            if (phoneInterface.UpdateCustomerupdate(DbName, getBtypeId, loginid, TelAndAddress, TelAndAddress, UpdateReason, LinkMan1, LinkMobile1, Image1, Image2, Image3, Longitude, Latitude, Distance, LineID, FullName, LinkMobile1, pricetype))
                            {

                            }
                        }
                        else
                        {
                            // The insert path goes through the inherited
                            // UpdateCustomerinsertdatashenhe on this instance, not the
                            // edition-specific one. loginid is passed in two positions.
                            if (UpdateCustomerinsertdatashenhe(DbName, "", getBtypeId, loginid, TelAndAddress, TelAndAddress, UpdateReason, LinkMan1, LinkMobile1, Image1, Image2, Image3, Longitude, Latitude, Distance, LineID, loginid, FullName, LinkMobile1))
                            {

                            }
                        }
                        // Coordinates are saved only when Longitude is non-empty. A null Longitude
                        // throws here, and the empty catch absorbs it.
                        if (!Longitude.ToString().Equals(""))
                        {
                            bool issave = savedata(DbName, getBtypeId, Longitude, Latitude);
                        }
                        // A non-empty LineID links the new customer to that line through
                        // insertnewbtypeid.
                        if(!String.IsNullOrEmpty(LineID)) {
                            bool issave = insertnewbtypeid(DbName,getBtypeId,LineID,loginid);
                        }
                    }
                }
                catch
                {

                }
                return getBtypeId;
            }
            else
                return getBtypeId;
        }
        /// <summary>
        /// Returns the ID read back after inserting into EType. It stays empty when the owner
        /// lookup does not yield exactly one row.
        /// </summary>
        public override string InsertPtype(string DbName, string BelratorValue) {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            System.Data.DataTable stdto = new DataTable();
    
            // Malformed JSON throws out of the method, since no try surrounds this call.
            InsertP pk = (InsertP)JsonConvert.DeserializeObject(BelratorValue, typeof(InsertP));

            Dictionary<string, object> dic1 = new Dictionary<string, object>();
            dic1.Add("Parid", pk.Parid);
            dic1.Add("BClassIdi", "14");
            dic1.Add("BTypeName", pk.FullName);
            dic1.Add("Site1", "");
            dic1.Add("Site2", "");
            dic1.Add("Visible", "0");
            dic1.Add("Auto", "OTH000000DP2");
            dic1.Add("FullName", pk.FullName);
            dic1.Add("UserCode", pk.UserCode);
            dic1.Add("Standard", pk.Standard);
            dic1.Add("Type", pk.Type);
            dic1.Add("Tel", "");
            dic1.Add("Unit1", pk.Unit1);
            dic1.Add("Unit2", pk.Unit2);
            dic1.Add("Unit3", pk.Unit3);
            dic1.Add("Unit4", "");
            // An empty or null unit rate is replaced with 1; for example, UnitRate2 "" becomes "1"
            // and "12" stays "12".
            dic1.Add("UnitRate2", (String.IsNullOrEmpty(pk.UnitRate2) ? "1" : pk.UnitRate2));
            dic1.Add("UnitRate3", (String.IsNullOrEmpty(pk.UnitRate3) ? "1" : pk.UnitRate3));
            dic1.Add("UnitRate4", "0");
            dic1.Add("UpperLimit", "0");
            dic1.Add("LowerLimit", "0");
            dic1.Add("Comment", pk.Comment);
            dic1.Add("NamePy", pk.NamePy);
            dic1.Add("SalePrice1", pk.SalePrice1);
            dic1.Add("SalePrice2", pk.SalePrice2);
            dic1.Add("SalePrice3", pk.SalePrice3);
            dic1.Add("SalePrice4", pk.SalePrice4);
            dic1.Add("SalePrice5", pk.SalePrice5);
            dic1.Add("SalePrice6", pk.SalePrice6);
            dic1.Add("RetailPrice", pk.RetailPrice);
            dic1.Add("LowSalePrice", pk.LowSalePrice);
            dic1.Add("CostPrice1", "0");
            dic1.Add("CostPrice2", "0");
            dic1.Add("CostPrice3", "0");
            dic1.Add("VIPprice", "0");
            dic1.Add("DealerPrice", "0");
            dic1.Add("Depot_ID", "");
            dic1.Add("SalePrice", "0");
            dic1.Add("StrategyPrice", "0");
            dic1.Add("ElectricityPrice", "0");
            dic1.Add("TaxRate", "0");
            dic1.Add("Weight", "0");
            dic1.Add("Volume", "0");
            dic1.Add("ShelfLife", "0");
            dic1.Add("WarnDays", "0");
            dic1.Add("Remark", "");
            dic1.Add("Recommend", "");
            dic1.Add("SerialCode", "");
            dic1.Add("Barcode", "");
            dic1.Add("Area", "");
            dic1.Add("Brand", "");
            dic1.Add("Origin", "");
            dic1.Add("Supplier", "");
            dic1.Add("CostPrice4", "0");
            dic1.Add("CostPrice5", "0");
            dic1.Add("CostPrice6", "0");
            dic1.Add("PurchasePrice", "0");
            dic1.Add("PurchasePrice2", "0");
            dic1.Add("PurchasePrice3", "0");
            dic1.Add("Discount", "0");
            dic1.Add("Commission", "0");
            dic1.Add("Points", "0");
            dic1.Add("MinOrderQty", "0");
            dic1.Add("BType_ID_BelongTo", "");
            dic1.Add("BTypeTel3", "");
            dic1.Add("BTypeTel4", "");
            dic1.Add("BTypeLinkMan3", "");
            dic1.Add("BTypeLinkMan4", "");
            dic1.Add("BType_No", "");
            dic1.Add("BTypeTel5", "");
            dic1.Add("BTypeLinkMan5", "");
            dic1.Add("PYCode", "");
            dic1.Add("idOther2", "");
            dic1.Add("idOther3", "");

            string ETypeID1 = "";
            // Writes the assembled columns into EType through sql_table_pelteria. The copied table
            // is read below for the new ID.
            stdto = DBManager.SQLDBManger.getDbHelper(DbName).sql_table_pelteria("EType", stdto, dic1).Copy();
            // Matches EType rows on ETypeMan equal to the payload's UserCode. Only a single match
            // lets images be processed; zero or several matches return an empty ID.
            string selectstr = string.Format("select EType_No from EType where ETypeMan='{0}'", SqlText(pk.UserCode));
            DataTable typedata = DBManager.SQLDBManger.getDbHelper(DbName).Query(selectstr).Tables[0];
            if (typedata.Rows.Count == 1)
            {
                // The ID comes from the first cell of the insert result stdto, not from typedata.
                // An empty stdto makes this throw.
                ETypeID1 = stdto.Rows[0][0].ToString();


                //此处插入类型图片
                DataTable DT2 = new DataTable();
                // Each converted row is read through its ImageString and ImageFileName columns.
                DT2 = ToDataTable(pk.ImageList);
                int imagecount = DT2.Rows.Count;
                for (int i = 0; i < DT2.Rows.Count; i++)
                {
                    // Blank entries are skipped, but the file number still follows the position i
                    // + 1, so numbering can have gaps.
                    if (!String.IsNullOrEmpty(DT2.Rows[i]["ImageString"].ToString().Trim()))
                    {
                        // Invalid base64 or undecodable image bytes throw out of the whole method,
                        // because this code sits outside the try blocks below.
                        byte[] image = Convert.FromBase64String(DT2.Rows[i]["ImageString"].ToString().Trim());
                        MemoryStream ms = new MemoryStream(image);
                        System.Drawing.Bitmap PhotoNew = (System.Drawing.Bitmap)System.Drawing.Image.FromStream(ms);
                        string dirs = System.Web.HttpRuntime.AppDomainAppPath + "Images/";
                        if (!Directory.Exists(dirs))//如果不存在
                        {
                            DirectoryInfo di = Directory.CreateDirectory(dirs);
                        }
                        // The file name joins FullName, UserCode and the position. For example,
                        // FullName Tea, UserCode T01 and i = 0 give Images/TeaT011.jpg. The same
                        // name is resolved once against the application root and once through
                        // MapPath of the current request.
                        string newvideostr = System.Web.HttpRuntime.AppDomainAppPath + "Images/" + pk.FullName + pk.UserCode + (i + 1) + ".jpg";
                        string filenamestr = "Images/" + pk.FullName + pk.UserCode + (i + 1) + ".jpg";
                        string savePath = System.Web.HttpContext.Current.Server.MapPath(filenamestr);
                        // Both resolved paths must fall inside their Images folder. Otherwise the
                        // bitmap is released and this image is skipped, with nothing saved or
                        // recorded.
                        if (!IsUnderFolder(newvideostr, dirs) || !IsUnderFolder(savePath, System.Web.HttpContext.Current.Server.MapPath("Images/")))
                        {
                            PhotoNew.Dispose();
                            continue;
                        }
                        PhotoNew.Save(savePath);
                        PhotoNew.Dispose();
                        // The saved file is read back in full, and these bytes are what each
                        // Writre call below receives.
                        FileStream fs = new FileStream(newvideostr, FileMode.Open);
                        byte[] bt = new byte[(int)fs.Length];
                        BinaryReader br = new BinaryReader(fs);
                        bt = br.ReadBytes(Convert.ToInt32(fs.Length));
                        br.Close();
                        fs.Close();
                        try
                        {
                            // Chooses an update statement by whether an EType row for this ID and
                            // ImageFileName already exists.
                            string _Sql = string.Format("select * from EType where ETypeID='{0}' and ImageFileName='{1}'", ETypeID1, SqlText(DT2.Rows[i]["ImageFileName"].ToString()));
                            DataTable DT1 = DBManager.SQLDBManger.getDbHelper(DbName).Query(_Sql).Tables[0];
                            if (DT1.Rows.Count > 0)
                            {
                                _Sql = string.Format("update EType set Image=@images,Visible='0' where ETypeID='{0}' and ImageFileName='{1}'", ETypeID1, SqlText(DT2.Rows[i]["ImageFileName"].ToString()));
                            }
                            else
                                _Sql = string.Format("update EType set Image=@images,Visible='0',ImageId='{1}' where ETypeID='{0}' and ImageFileName='{1}'", ETypeID1, i + 1, DateTime.Now.ToString());
                            int userid = DBManager.SQLDBManger.getDbHelper(DbName).Writre(_Sql, bt);
                        }
                        catch
                        { }

                        // Maintains SmallProgram_F, keyed by the ID and ImageFileName minus one.
                        // For example, ImageFileName 2 gives BTypePicOrde 1. A non-numeric
                        // ImageFileName makes int.Parse throw, and the empty catch skips this
                        // step.
                        try
                        {
                            string _Sql = "select * from SmallProgram_F where BTypeID='" + ETypeID1 + "' and BTypePicOrde='" + (int.Parse(DT2.Rows[i]["ImageFileName"].ToString().Trim()) - 1) + "'";

                            DataTable DT1 = DBManager.SQLDBManger.getDbHelper(DbName).Query(_Sql).Tables[0];
                            if (DT1.Rows.Count > 0)
                            {
                                // An existing entry only has its UpdateTime refreshed.
                                _Sql = "update SmallProgram_F set UpdateTime=getdate() where AutoID='" + DT1.Rows[0]["AutoID"].ToString().Trim() + "'";
                                int userid = DBManager.SQLDBManger.getDbHelper(DbName).Writre(_Sql, bt);
                            }
                            else
                            {
                                // Without an entry, an EType_F row is added first, then the
                                // current maximum attachorder across EType files is read for the
                                // new SmallProgram_F row.
                                _Sql = string.Format("insert into EType_F(ID,FileTablename,CreateTime,UpdateTime) values('{0}','EType',getdate(),getdate())", ETypeID1);
                                int userid1 = DBManager.SQLDBManger.getDbHelper(DbName).Writre(_Sql, bt);
                                int attachorder = 0;
                                string _Sql1 = "select MAX(attachorder) from EType_F where FileTablename='EType' ";
                                DataTable DT3 = DBManager.SQLDBManger.getDbHelper(DbName).Query(_Sql1).Tables[0];
                                if (DT3.Rows.Count > 0)
                                {
                                    // When the maximum is NULL its text is empty and int.Parse
                                    // throws. The surrounding catch then abandons the
                                    // SmallProgram_F insert, though the EType_F row is already
                                    // written.
                                    attachorder = int.Parse(DT3.Rows[0][0].ToString());
                                }
                                else
                                {
                                    attachorder++;
                                }
                                _Sql = "insert into SmallProgram_F(BTypeID,BTypePicOrde,attachorder) values('" + ETypeID1 + "','" + (int.Parse(DT2.Rows[i]["ImageFileName"].ToString().Trim()) - 1) + "','" + attachorder + "')";
                                int userid = DBManager.SQLDBManger.getDbHelper(DbName).Writre(_Sql, bt);
                            }
                        }
                        catch
                        { }
                    }
                }
            }
            return ETypeID1;
        }
        /// <summary>
        /// Returns false at the first delete batch with a negative count or the first failed step.
        /// It returns true only after all thirteen SQLiteFill copies succeed.
        /// </summary>
        public override bool Belrator_PriceType_BasicInfoData_FillSqlite(string DbName, string connectstr, string typeid, string EditionName)
        {
            int num = -1;
            bool isok = false;

            //从服务器传输数据插入手机SQLite数据库
            //从服务器传输数据插入手机SQLite数据库之前，先清空手机SQLite数据库

            //先清空所有表的表结构数据
            StringBuilder sql = new StringBuilder();
            // Statements are joined by line breaks and sent as one batch per ExecuteSql call.
            sql.Append(@"delete from Depot");
            // These four editions delete only rows whose isDelete is not null, from Depot, BType,
            // EType and BTypeInventory. Every other edition clears Depot and six more tables
            // outright.
            if (EditionName == "PELTERIA1078" || EditionName == "PELTERIA1079" || EditionName == "PELTERIA1080" || EditionName == "PELTERIA1081")
            {
                sql.Append(@" where isDelete is not NULL and (isDelete!=1 or isDelete=1) ");
                sql.Append(@"
            delete from BType where isDelete is not NULL and (isDelete!=1 or isDelete=1) ");
                sql.Append(@"
            delete from EType where isDelete is not NULL and (isDelete!=1 or isDelete=1) ");
                sql.Append(@"
            delete from BTypeInventory where isDelete is not NULL and (isDelete!=1 or isDelete=1) ");
            }
            else
            {
                sql.Append("\r\n");
                sql.Append(@"delete from BType");
                sql.Append("\r\n");
                sql.Append(@"delete from EType");
                sql.Append("\r\n");
                sql.Append(@"delete from Organization");
                sql.Append("\r\n");
                sql.Append(@"delete from BTypeInventory");
                sql.Append("\r\n");
                sql.Append(@"delete from BType_F");
                sql.Append("\r\n");
                sql.Append(@"delete from BtypeLocate");
                sql.Append("\r\n");
                sql.Append(@"delete from EtypeLinkEtype");
            }
            // A negative count is treated as failure. Zero or more rows affected lets the method
            // continue.
            num = DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(sql.ToString());
            if (num >= 0)
            {

            }
            else
            {
                return isok;
            }

            //delete from xudai
            sql.Length = 0;
            // Runs after the BType batch, so the subquery sees only the BType rows that batch left
            // in place.
            sql.Append(@"
            delete from BType_XuDai where ID in (select ID from btype where Isvisible=1)
            ");
            num = DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(sql.ToString());
            if (num >= 0)
            {

            }
            else
            {
                return isok;
            }

            // Organization is cleared here with visible=1 only for the four editions; the other
            // branch already emptied it.
            if (EditionName == "PELTERIA1078" || EditionName == "PELTERIA1079" || EditionName == "PELTERIA1080" || EditionName == "PELTERIA1081")
            {
                sql.Length = 0;
                sql.Append(@"
                     delete from Organization where visible=1");
                num = DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(sql.ToString());
                if (num >= 0)
                {

                }
                else
                {
                    return isok;
                }

            }

            //清空表BTypeInventory2、StockCheckDetail、StockCheck
            sql = new StringBuilder();
            sql.Append(@"
            delete from BTypeInventory2");
            sql.Append(@"
            delete from StockCheckDetail");
            sql.Append(@"
            delete from StockCheck");
            num = DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(sql.ToString());

            sql = new StringBuilder();
            sql.Append(@"
            delete from Sync_AnalyterTime");
            // Removes Sync_AnalyterTime rows older than midnight of the current local date. The
            // date is written as a yyyy-MM-dd literal.
            sql.Append(@" where AnalyterTime<'" + DateTime.Now.ToString("yyyy-MM-dd") + "'");
            sql.Append(@"
            delete from BType_E where Visible=1");
            sql.Append(@"
            delete from BType_L where Visible=1");
            sql.Append(@"
            delete from EType_F where Visible=1");
            num = DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(sql.ToString());
            if (num >= 0)
            {

            }
            else
            {
                return isok;
            }

            Dictionary<string, object> dic = new Dictionary<string, object>();
            // A false result from sql_table_run stops the method before any data is copied.
            isok = DBManager.SQLDBManger.getDbHelper(DbName).sql_table_run("Sync_AnalyterTime_In");
            if (!isok)
            {
                return isok;
            }

            //从云服务器提取数据
            string seltypeud = "";
            string seltypeud1 = "";

            // The first cell of the first oneemployee row picks which ID queries feed the BType
            // and Depot copies. An empty value, certain listed codes, any other value and an empty
            // table each select a different pair.
            string selstre = "select * from oneemployee";
            DataTable selEmp = DBManager.SQLDBManger.getDbHelper(DbName).Query(selstre).Tables[0];
            if (selEmp.Rows.Count > 0)
            {
                if (selEmp.Rows[0][0].ToString().Equals(""))
                {
                    seltypeud = @"select ID from BtypeNor ";
                    seltypeud1 = @"select Depot_ID from BypeDepot";
                }
                else
                {
                    if (selEmp.Rows[0][0].ToString().Equals("PELTERIA510") || selEmp.Rows[0][0].ToString().Equals("PELTERIA511"))
                    {
                        seltypeud = @"select ID from BType where Visible=0";
                        seltypeud1 = @"select Depot_ID from Depot where Visible=0";
                    }
                    else if (selEmp.Rows[0][0].ToString().Equals("PELTERIA512"))
                    {
                        seltypeud = @"select ID from BType where Visible=0 and SPIndex=0";
                        seltypeud1 = @"select Depot_ID from Depot where Visible=0";
                    }
                    else if (selEmp.Rows[0][0].ToString().Equals("PELTERIA520") || selEmp.Rows[0][0].ToString().Equals("PELTERIA521"))
                    {
                        seltypeud = @"select ID from BType where Visible=0 and left(parid,3)='BC0'";
                        seltypeud1 = @"select Depot_ID from Depot where Visible=0";
                    }
                    else
                    {
                        seltypeud = @"select ID from BTypeNor where Visible=0";
                        seltypeud1 = @"select Depot_ID from EmployeeAndDepot where Visible=0";
                    }
                }
            }
            else
            {
                seltypeud = @"select ID from BType where Visible=0 and idOther1 is null";
                seltypeud1 = @"select Depot_ID from Depot where Visible=0 and Comment is null";
            }
            // Each copy receives the helper, a selection query, the target table name, connectstr
            // and EditionName, in the order BType, Depot, Organization and so on below.
            isok = SQLiteFill.SQLiteDataFill(DBManager.SQLDBManger.getDbHelper(DbName), seltypeud, "BType", connectstr, EditionName);
            if (!isok)
            {
                return false;
            }

            isok = SQLiteFill.SQLiteDataFill(DBManager.SQLDBManger.getDbHelper(DbName), seltypeud1, "Depot", connectstr, EditionName);
            if (!isok)
            {
                return false;
            }

            seltypeud = @"select ID from BtypeOrg";
            isok = SQLiteFill.SQLiteDataFill(DBManager.SQLDBManger.getDbHelper(DbName), seltypeud, "Organization", connectstr, EditionName);
            if (!isok)
            {
                return false;
            }

            seltypeud = @"
                    select * from EType where visible=0
                    ";
            isok = SQLiteFill.SQLiteDataFill(DBManager.SQLDBManger.getDbHelper(DbName), seltypeud, "EType", connectstr, EditionName);
            if (!isok)
            {
                return false;
            }

            seltypeud = @"select * from BTypeInventory2 ";
            isok = SQLiteFill.SQLiteDataFill(DBManager.SQLDBManger.getDbHelper(DbName), seltypeud, "BTypeInventory2", connectstr, EditionName);
            if (!isok)
            {
                return false;
            }

            seltypeud = @"select * from BTypeInventory where Visible=0";
            isok = SQLiteFill.SQLiteDataFill(DBManager.SQLDBManger.getDbHelper(DbName), seltypeud, "BTypeInventory", connectstr, EditionName);
            if (!isok)
            {
                return false;
            }
            seltypeud = @"select * from BType_F";
            isok = SQLiteFill.SQLiteDataFill(DBManager.SQLDBManger.getDbHelper(DbName), seltypeud, "BType_F", connectstr, EditionName);
            if (!isok)
            {
                return false;
            }
            seltypeud = @"select * from BtypeLocate";
            isok = SQLiteFill.SQLiteDataFill(DBManager.SQLDBManger.getDbHelper(DbName), seltypeud, "BtypeLocate", connectstr, EditionName);
            if (!isok)
            {
                return false;
            }
            seltypeud = "select * from StockCheck";
            isok = SQLiteFill.SQLiteDataFill(DBManager.SQLDBManger.getDbHelper(DbName), seltypeud, "StockCheck", connectstr, EditionName);
            if (!isok)
            {
                return false;
            }
            seltypeud = "select * from StockCheckDetail";
            isok = SQLiteFill.SQLiteDataFill(DBManager.SQLDBManger.getDbHelper(DbName), seltypeud, "StockCheckDetail", connectstr, EditionName);
            if (!isok)
            {
                return false;
            }
            seltypeud = @"select EtypeLinkEtype.* from EtypeLinkEtype where visible=0";
            isok = SQLiteFill.SQLiteDataFill(DBManager.SQLDBManger.getDbHelper(DbName), seltypeud, "EtypeLinkEtype", connectstr, EditionName);
            if (!isok)
            {
                return false;
            }
            seltypeud = @"select * from BType_XuDai";
            isok = SQLiteFill.SQLiteDataFill(DBManager.SQLDBManger.getDbHelper(DbName), seltypeud, "BType_XuDai", connectstr, EditionName);
            if (!isok)
            {
                return false;
            }
            seltypeud = @"select * from EType_F";
            isok = SQLiteFill.SQLiteDataFill(DBManager.SQLDBManger.getDbHelper(DbName), seltypeud, "EType_F", connectstr, EditionName);
            if (!isok)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Returns one row per matching business-type group with amounts rounded to one decimal
        /// place.
        /// </summary>
        public override DataTable GetBTypeAPTotalReport(string DbName,string STypeID_, string BTypeID_, int j, string CountNub, string UserId, string BNum) {

            // getUserPower fills the inherited permission fields and overwrites BNum by reference,
            // so the caller's BNum value does not decide the filter below.
            this.getUserPower(DbName, UserId, ref this.PNum, ref BNum, ref this.KNum, ref this.ANum, ref this.SNum, ref this.ENum);
            System.Data.DataTable DT = new DataTable();
            StringBuilder sb = new StringBuilder();
            string sqlstr = "";
            string sqlstr1 = "";
            string sqlstr2 = "";
            //判断是否拥有往来权限，商品管理权限，商品分类权限
            if (UserId.Equals("admin"))
            {
                sqlstr = @"NULL";
                sqlstr1 = @" ";
            }
            if (BNum.Equals("1"))
            {
                sqlstr = @"NULL";
                sqlstr1 = @" ";
            }
            else
            {
                // Restricted users get their Employee_ID as the report parameter. sqlstr1 further
                // limits rows to BA0 or BC0 partners linked to that employee with visible '0'.
                sqlstr = "select Employee_ID from dbo.UserAndEmployee where User_ID='" + SqlText(UserId) + "'";
                sqlstr1 = "and (a.Btypeid in (select TemTable_ID from dbo.EmployeeAndBType where visible='0' and left(TemTable_ID,3) in ('BA0','BC0') and Employee_ID=(select Employee_ID from dbo.UserAndEmployee where User_ID='" + SqlText(UserId) + "'))) ";
            }


            // The batch begins by selecting the latest accounting period and storing its ID in
            // @AccountingPeriod_ID.
            sb.Append(@"Select * from AccountingPeriod a where a.Visible = 0 And To_Date = (Select Max(To_Date) From AccountingPeriod Where ToCurrencyID Is Not null) ");
            sb.Append(@"Declare @AccountingPeriod_ID Char(14) Select @AccountingPeriod_ID = (Select Max(AccountingPeriod_ID) From AccountingPeriod Where Visible = 0 And To_Date = (Select Max(To_Date) From  AccountingPeriod Where ToCurrencyID Is Not null)) ");
            sb.Append(@"
            IF EXISTS(SELECT [name] FROM   tempdb.dbo.sysobjects WHERE  id = OBJECT_ID(N'tempdb..#c4'))
            DROP TABLE #c4 ");
            // #reportalltable receives the output of #Report_BTypeAPTotalReport. Because that is a
            // local temporary procedure name, it resolves only if it was created on the same
            // session.
            sb.Append(@"Create Table #reportalltable( 
            Btypeid varchar(12) null,
            Matchotherid varchar(12) null,
            Btype varchar(50) null,
            Qty numeric(19,4) not null  default 0,
            Qty1 numeric(19,4) not null  default 0,
            ArrearsQty numeric(19,4) not null  default 0,
            Amount numeric(19,4) not null  default 0,
            Paid numeric(19,4) not null  default 0,
            Arrears numeric(19,4) not null  default 0,
            CreditMax numeric(19,6) not null  default 0,
            CreditBalance numeric(19,6) not null  default 0,
            Days Int not null   default 0,
            Overdue  varchar(12) null,
            LastBillDate smalldatetime null,
            notax numeric(19,4) not null  default 0,
            surplustaxamount numeric(19,4) not null  default 0,
            surpluscostamount numeric(19,4) not null  default 0,
            quaramount numeric(19,4) not null  default 0,
            Usrqty numeric(19,4) not null  default 0,
            mtypeid varchar(12) null,
            mname varchar (50) null,
            typelong varchar (50) null,
            referencecounter1 varchar(12) null,
            selsortstr1 varchar(10) null,
            StDate varchar(23)  null,
            EndDate varchar(23) null,
            actpaidarrears numeric(19,4) not null  default 0,
            actreceiptamount numeric(19,4) not null  default 0,
            actusetems numeric(19,4) not null  default 0
            ) ");
            sb.Append(@"
            CREATE TABLE #c4
            (
            NAME VARCHAR(50),
            Amount DECIMAL(19, 4),
            Arrears DECIMAL(19, 4),
            TaxAmount DECIMAL(19, 4),
            CreditBalance DECIMAL(19, 4),
            CreditSurplus DECIMAL(19, 4),
            TaxRate DECIMAL(19, 4),
            CountNub INT,
            Paid decimal(19,4)
            )
            ");
            sb.Append(@" Declare @Employee_ID varchar(50) Select @Employee_ID = (" + sqlstr + ") ");
            // The first run uses flag F over a fixed, very wide date range, with j passed as a
            // quoted value. Rows with a 12-character Matchotherid that pass sqlstr1 are copied
            // into #t1, with negative CreditBalance clamped to 0.
            sb.Append(@"Execute #Report_BTypeAPTotalReport '','" + SqlText(BTypeID_) + "',0,-100,1,'1900-01-01 00:00:00.000','2079-06-06 23:59:59.998','T','" + j + "','F',@Employee_ID,'03000000000000'"
                + @"
            select a.Btypeid,a.Matchotherid,a.Btype,a.Amount,a.Arrears,a.surplustaxamount surRealityBillEMoney"
                + @"	,case when CreditBalance<0 then 0 else CreditBalance end CreditBalance"
                + @" ,a.Paid into #t1 from #reportalltable a where len(a.matchotherid)=12 " + sqlstr1 + " ");
            // The work table is emptied and the procedure runs again with flag T. The aggregation
            // below reads only #t1 from the first run.
            sb.Append(@" delete from #reportalltable Execute #Report_BTypeAPTotalReport '','" + SqlText(BTypeID_) + "',0,-100,1,'1900-01-01 00:00:00.000','2079-06-06 23:59:59.998','T','" + j + "','T',@Employee_ID,'03000000000000' ");
            // Totals #t1 rows where BTypeID_ is either side of the match, grouped by btype and
            // CreditBalance. Columns fill #c4 by position, so surRealityBillEMoney lands in
            // TaxAmount. CreditSurplus is that sum minus Amount; for example, 1200 minus 1000
            // gives 200. Rows are then numbered by Amount, highest first.
            sb.Append(@" insert into #c4 select btype,sum(Amount) Amount,sum(Arrears) Arrears,Sum(surRealityBillEMoney) surRealityBillEMoney,CreditBalance,Sum(surRealityBillEMoney)-Sum(Amount) CreditSurplus,0,0,sum(Paid) Paid"
                + " from #t1 where Btypeid='" + SqlText(BTypeID_) + "' or Matchotherid='" + SqlText(BTypeID_) + "'"
                + @" group by btype,CreditBalance
            select ROW_NUMBER() OVER(ORDER BY Amount DESC) as num
            ,name,CAST(amount AS DECIMAL(18,1))amount,CAST(Arrears AS DECIMAL(18,1)) Arrears,
            CAST(TaxAmount AS DECIMAL(18,1)) TaxAmount,CAST(CreditBalance AS DECIMAL(18,1))CreditBalance,
             CAST(CreditSurplus AS DECIMAL(18,1)) CreditSurplus,CAST(TaxRate AS DECIMAL(18,1))TaxRate,CountNub,Paid
             from #c4 where Amount is not null");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(sb.ToString(), DT);

        }
        /// <summary>
        /// Returns PriceTrackDetail rows joined to the latest PriceTrack row for each product and
        /// partner, plus a ReplyCount of PriceTrack rows per employee, product and partner.
        /// </summary>
        public override DataTable GetPriceTrackOnLine(string DbName, string PTypeID, string BTypeID, string STYPEID)
        {
            System.Text.StringBuilder sb = new StringBuilder();
            System.Data.DataTable DT = new DataTable();
            string SehWhere = "";
            // A null PTypeID or BTypeID throws at Trim. Empty values add no condition, which
            // leaves all three subqueries unfiltered.
            if (PTypeID.Trim().ToString() != "")
            {
                try
                {
                    string[] sArray1 = PTypeID.Split(',');
                    if (sArray1.Length == 1)
                    {
                        SehWhere = string.Format(" where PTypeID = '{0}' ", SqlText(PTypeID));
                    }
                    else
                    {
                        // A comma list becomes an IN list; for example, P1,P2 gives where PTypeID
                        // in('P1','P2').
                        SehWhere = string.Format(" where PTypeID in('{0}') ", SqlText(PTypeID).Replace(",", "','"));
                    }
                }
                catch
                {
                    SehWhere = string.Format(" where PTypeID = '{0}' ", SqlText(PTypeID));
                }
            }
            if (BTypeID.Trim().ToString() != "")
            {
                // Appends with where or and depending on whether a PTypeID condition exists. For
                // example, B1 alone gives where BTypeID = 'B1'.
                SehWhere = SehWhere + string.Format((SehWhere == "" ? " where" : " and") + " BTypeID = '{0}' ", SqlText(BTypeID));
            }
            sb = new StringBuilder();
            sb.Append(@"select * from ( ");
            sb.Append(@"select a.* from (select * from PriceTrackDetail " + SehWhere);
            sb.Append(@") a left join ( ");
            sb.Append(@"select x.* from PriceTrack x inner join");
            // The same SehWhere text filters the detail rows, the latest-time grouping and the
            // count grouping, so all three read the same product and partner subset.
            sb.Append(@"(select PTypeID PTypeID1,BTypeID BTypeID1,max(CreateTime) CreateTime1 from ");
            sb.Append(" (select * from PriceTrack " + SehWhere);
            sb.Append(@") y group by PTypeID,BTypeID");
            // A PriceTrack row joins only when its CreateTime equals the group maximum. Two rows
            // sharing that time both join and repeat the detail row.
            sb.Append(@") y on x.PTypeID=y.PTypeID1 and x.BTypeID=y.BTypeID1 and x.CreateTime=y.CreateTime1  )b on a.PTypeID=b.PTypeID and a.BTypeID=b.BTypeID )a ");
            sb.Append(@"left join (select ETypeID,PTypeID,BTypeID,count(1) ReplyCount from ");
            sb.Append(" (select * from PriceTrack " + SehWhere);
            sb.Append(@") z group by ETypeID,PTypeID,BTypeID) c on a.ETypeID=c.ETypeID and a.PTypeID=c.PTypeID and a.BTypeID=c.BTypeID ");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(sb.ToString(), DT);
        }
    } 
}
