/*
 * Serves phone-client requests against a per-database ERP store reached through
 * SQLDBManger.getDbHelper(DbName). UpdatePtype reads a JSON product edit and rewrites the product
 * and unit rows. It then decodes each attached base64 image, saves it under FileManage, reads the
 * saved file back and stores those bytes in PAPictures and in the t_FileStream/t_PictureInfo
 * tables. The three if...Exists checks count joined V_BillOut_A/PhoneSales rows for one voucher
 * code, and the two sale-info methods run a named report with date parameters. SQL is built by
 * string concatenation, with EscapeSql doubling quotes in text values and IsInsideFolder keeping
 * image writes inside FileManage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using Model.JsonClass;
using Newtonsoft.Json;
using Model;
using System.Drawing;
using System.IO;
using System.Web;
using DBUtility.DBManager;

namespace DBUtility.PhoneInterface
{
    internal partial class BillAuditPhoneInterface : BasePhoneInterface
    {
        #region 修改或添加货品
        /// <summary>
        /// 修改货品信息
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="BelratorValue"></param>
        /// <returns></returns>
        public override string UpdatePtype(string DbName, string BelratorValue)
        {
            #region 修改ptype表
            // Every statement in the body sits inside this try with an empty catch, so the method
            // returns "ok" whether or not any step succeeded. A failure skips only the steps after
            // it, and steps already executed are not undone.
            try
            {
                // BelratorValue must be JSON matching UpdateP. If it deserializes to null, the
                // first member access throws and the outer catch skips the whole update.
                UpdateP model = JsonConvert.DeserializeObject(BelratorValue, typeof(UpdateP)) as UpdateP;
                #region 修改ptye表
                StringBuilder sqlPtype = new StringBuilder();
                // Text values go through EscapeSql, so O'Brien becomes O''Brien. A null member
                // becomes an empty string in C# concatenation and is stored as ''. PtypeID is
                // placed unquoted, so it must be numeric text.
                sqlPtype.Append("Update Product_Type set FullName = '" + EscapeSql(model.FullName) + "',Comment = '" + EscapeSql(model.Comment) + "',NamePy = '" + EscapeSql(model.NamePy) + "',UserCode = '" + EscapeSql(model.UserCode) + "',Standard = '" + EscapeSql(model.Standard) + "',F_103 = '" + EscapeSql(model.Type) + "',F_105='" + EscapeSql(model.Area) + "'  Where PtypeID =" + EscapeSql(model.PtypeID));
                int resultPtype = SQLDBManger.getDbHelper(DbName).ExecuteSql(sqlPtype.ToString());
                // The unit row is touched only when Unit1 has non-blank text. A null Unit1 throws
                // on Trim, and the outer catch then skips both the unit update and all image
                // handling.
                if (model.Unit1.Trim() != string.Empty)
                {
                    // An empty price string is read as 0. Any other text must parse as a double
                    // under the current culture, or the outer catch ends the update here.
                    double price1 = double.Parse(model.SalePrice1.ToString() == string.Empty ? "0" : model.SalePrice1.ToString());
                    double price2 = double.Parse(model.SalePrice2.ToString() == string.Empty ? "0" : model.SalePrice2.ToString());
                    double price3 = double.Parse(model.SalePrice3.ToString() == string.Empty ? "0" : model.SalePrice3.ToString());
                    double price4 = double.Parse(model.SalePrice4.ToString() == string.Empty ? "0" : model.SalePrice4.ToString());
                    double pricereal = double.Parse(model.SalePrice4.ToString() == string.Empty ? "0" : model.SalePrice4.ToString());
                    double pricereteil = double.Parse(model.RetailPrice.ToString() == string.Empty ? "0" : model.RetailPrice.ToString());
                    try
                    {
                        // Updates every Product_Type_Unit row with this PtypeID, not a single
                        // unit. The doubles are written through their default string form inside
                        // quotes.
                        string sqlunit2 = "Update Product_Type_Unit set Unit = '" + EscapeSql(model.Unit1) + "',SalePrice1 ='" + price1 + "',SalePrice2 ='" + price2 + "',SalePrice3 ='" + price3 + "',SalePrice4 ='" + price4 + "',RealPrice='" + pricereal + "',RetailPrice='" + pricereteil + "' Where PtypeID = " + EscapeSql(model.PtypeID) + "";
                        // A failure here is swallowed by the inner catch, so image handling still
                        // runs.
                        int resultunit2 = SQLDBManger.getDbHelper(DbName).ExecuteSql(sqlunit2.ToString());
                    }
                    catch { }
                }

                string Ptypeid = model.PtypeID;
                DataTable dtImages = new DataTable();
                // Each ImageList entry becomes a row with at least a "content" column (base64
                // image bytes) and a "FileName" column. FileName also serves as the picture's
                // number.
                dtImages = ToDataTable(model.ImageList);
                int count = dtImages.Rows.Count;
                if (count > 0)
                {
                    for (int i = 0; i < dtImages.Rows.Count; i++)
                    {
                        // Rows with blank content are skipped, so a request can update some
                        // pictures without resending others.
                        if (!string.IsNullOrEmpty(dtImages.Rows[i]["content"].ToString().Trim()))
                        {
                            byte[] bytes = Convert.FromBase64String(dtImages.Rows[i]["content"].ToString().Trim());
                            MemoryStream ms = new MemoryStream(bytes);
                            // Image.FromStream throws if the bytes are not a readable image, and
                            // the outer catch then ends the method for this image and any later
                            // ones.
                            Bitmap img = (Bitmap)Image.FromStream(ms);
                            // The folder is created on demand, so the first image upload works on
                            // a fresh deployment.
                            string sFilePath = HttpRuntime.AppDomainAppPath + "FileManage/";
                            if (!System.IO.Directory.Exists(sFilePath))
                            {
                                System.IO.DirectoryInfo dir = System.IO.Directory.CreateDirectory(sFilePath);
                            }
                            // The file name joins FullName, UserCode and the picture number. For
                            // example, "Tea", "T01" and "1" give "Tea" + "T01" + "1" + ".jpg" =
                            // TeaT011.jpg. Saving a later edit with the same values overwrites
                            // that file.
                            string localpath = HttpRuntime.AppDomainAppPath + "FileManage/" + model.FullName + model.UserCode + dtImages.Rows[i]["FileName"].ToString() + ".jpg";
                            string serverlocalpath = "~/FileManage/" + model.FullName + model.UserCode + dtImages.Rows[i]["FileName"].ToString() + ".jpg";
                            string savepath = HttpContext.Current.Server.MapPath(serverlocalpath);
                            // The name comes from request data and could contain path segments
                            // such as "..". Both the on-disk path and the MapPath result must
                            // resolve inside FileManage, or the image is released and skipped.
                            if (!IsInsideFolder(sFilePath, localpath) || !IsInsideFolder(sFilePath, savepath))
                            {
                                img.Dispose();
                                continue;
                            }
                            // The image is written to disk and then read back from localpath. The
                            // stored database bytes are therefore whatever Save produced, not the
                            // raw uploaded base64 payload.
                            img.Save(savepath);
                            img.Dispose();
                            FileStream fileinput = new FileStream(localpath, FileMode.Open);
                            Byte[] picGetBin = new byte[fileinput.Length];
                            BinaryReader binReader = new BinaryReader(fileinput);
                            picGetBin = binReader.ReadBytes(Convert.ToInt32(fileinput.Length));
                            // Closing the reader also closes fileinput, which releases the file
                            // for the next save.
                            binReader.Close();
                            try
                            {
                                // PAPictures is keyed by product id in FileName and by picture
                                // number plus ".jpg" in Type. For example, picture "1" is matched
                                // by Type '1.jpg'.
                                string QueryString = "Select * from PAPictures Where FileName = '" + EscapeSql(Ptypeid) + "' and Type='" + EscapeSql(dtImages.Rows[i]["FileName"].ToString()) + ".jpg" + "'";
                                DataTable dtquery = SQLDBManger.getDbHelper(DbName).Query(QueryString).Tables[0];
                                // An existing picture row has its bytes replaced, and otherwise a
                                // new row is inserted. In both cases Writre receives picGetBin
                                // alongside a statement that names @Python.
                                if (dtquery.Rows.Count > 0)
                                {
                                    QueryString = "Update PAPictures set Python=@Python where FileName = '" + EscapeSql(Ptypeid) + "' and Type = '" + EscapeSql(dtImages.Rows[i]["FileName"].ToString()) + ".jpg" + "'";
                                }
                                else
                                    QueryString = string.Format("Insert into dbo.PAPictures(UID,FileName,Type,Python,OtherField1,OtherField2,OtherField3) values('{0}','{1}','{2}',@Python,0,'','{3}')", EscapeSql(Ptypeid), EscapeSql(dtImages.Rows[i]["FileName"].ToString()), System.DateTime.Now.ToString());
                                // The insert records the current time as text in OtherField3.
                                // Failures here are swallowed, and the t_FileStream step below
                                // still runs.
                                int reslutpaid = SQLDBManger.getDbHelper(DbName).Writre(QueryString, picGetBin);
                            }
                            catch { }
                            try
                            {
                                // In t_FileStream the picture number is stored zero-based in
                                // F_105, so FileName "1" looks for F_105 = 0. A non-numeric
                                // FileName makes int.Parse throw, and this whole t_FileStream step
                                // is skipped for the image.
                                string QueryString = "Select * from t_FileStream where FileName = '" + EscapeSql(Ptypeid) + "' and F_105 = " + (int.Parse(dtImages.Rows[i]["FileName"].ToString().Trim()) - 1) + "";
                                DataTable dttfz = SQLDBManger.getDbHelper(DbName).Query(QueryString).Tables[0];
                                if (dttfz.Rows.Count > 0)
                                {
                                    // The matched row's F_118 value names a second t_FileStream
                                    // row with extension .jpg. That second row is the one whose
                                    // bytes get replaced.
                                    QueryString = "Select * From t_FileStream where FILENAME = '" + dttfz.Rows[0]["F_118"].ToString().Trim() + "' and F_102 = '.jpg'";
                                    DataTable dttfzlocal = SQLDBManger.getDbHelper(DbName).Query(QueryString).Tables[0];
                                    // When the linked .jpg row exists, only its FILESTREAM bytes
                                    // change, and no t_PictureInfo row is added.
                                    if (dttfzlocal.Rows.Count > 0)
                                    {
                                        QueryString = "Update t_FileStream set FILESTREAM = @PIC where FILENAME = '" + dttfz.Rows[0]["F_118"].ToString().Trim() + "' and F_102='.jpg'";
                                        int resultquery = SQLDBManger.getDbHelper(DbName).Writre(QueryString, picGetBin);
                                    }
                                    else
                                    {

                                        // Otherwise the old row for this product and picture
                                        // number is deleted before a fresh one is inserted, so at
                                        // most one such row remains.
                                        QueryString = "Delete from t_FileStream where FILENAME='" + EscapeSql(Ptypeid) + "' and F_105 = " + (int.Parse(dtImages.Rows[i]["FileName"].ToString().Trim()) - 1) + "";
                                        int ds = SQLDBManger.getDbHelper(DbName).ExecuteSql(QueryString);
                                        QueryString = string.Format("Insert into dbo.t_FileStream(FILENAME,F_102,F_105,FILESTREAM,F_116)values('{0}','.jpg','{1}',@PIC,'')", EscapeSql(Ptypeid), int.Parse(dtImages.Rows[i]["FileName"].ToString().Trim()) - 1);
                                        int resultoper = SQLDBManger.getDbHelper(DbName).Writre(QueryString, picGetBin);
                                        int FS_ID = 0;
                                        // The new row's id is taken as the largest fs_id in the
                                        // table right after the insert, which assumes no other
                                        // insert ran in between. That id is then linked from
                                        // t_PictureInfo as KEY1.
                                        string QueryMaxFS = "Select max(fs_id) from t_FileStream";
                                        DataTable dttfzContinue = SQLDBManger.getDbHelper(DbName).Query(QueryMaxFS).Tables[0];
                                        if (dttfzContinue.Rows.Count > 0)
                                        {
                                            FS_ID = int.Parse(dttfzContinue.Rows[0][0].ToString());
                                        }
                                        else
                                        {
                                            FS_ID++;
                                        }
                                        // The t_PictureInfo link uses BILLTYPE 1010 with an empty
                                        // BILLNUMBER. It stores the product id, the zero-based
                                        // picture number in KEY4, the stream id in KEY1 and ".jpg"
                                        // in KEY3.
                                        string QuertUpSql = "Insert into dbo.t_PictureInfo(BILLNUMBER,BILLTYPE,PTYPE_ID,KEY4,KEY1,KEY3)values('',1010,'" + EscapeSql(Ptypeid) + "','" + (int.Parse(dtImages.Rows[i]["FileName"].ToString().Trim()) - 1) + "','" + FS_ID + "','.jpg')";
                                        int resultquery = SQLDBManger.getDbHelper(DbName).Writre(QuertUpSql, picGetBin);

                                    }
                                }
                                else
                                {
                                    try
                                    {
                                        // With no existing row for this product and picture
                                        // number, the same insert-and-link sequence as above runs
                                        // without a prior delete.
                                        QueryString = string.Format("Insert into dbo.t_FileStream(FILENAME,F_102,F_105,FILESTREAM,F_116)values('{0}','.jpg','{1}',@PIC,'')", EscapeSql(Ptypeid), int.Parse(dtImages.Rows[i]["FileName"].ToString().Trim()) - 1);
                                        int resultoper = SQLDBManger.getDbHelper(DbName).Writre(QueryString, picGetBin);
                                        int FS_ID = 0;
                                        string QueryMaxFS = "Select max(fs_id) from t_FileStream";
                                        DataTable dttfzContinue = SQLDBManger.getDbHelper(DbName).Query(QueryMaxFS).Tables[0];
                                        if (dttfzContinue.Rows.Count > 0)
                                        {
                                            FS_ID = int.Parse(dttfzContinue.Rows[0][0].ToString());
                                        }
                                        else
                                        {
                                            FS_ID++;
                                        }
                                        string QuertUpSql = "Insert into dbo.t_PictureInfo(BILLNUMBER,BILLTYPE,PTYPE_ID,KEY4,KEY1,KEY3)values('',1010,'" + EscapeSql(Ptypeid) + "','" + (int.Parse(dtImages.Rows[i]["FileName"].ToString().Trim()) - 1) + "','" + FS_ID + "','.jpg')";
                                        int resultquery = SQLDBManger.getDbHelper(DbName).Writre(QuertUpSql, picGetBin);
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                            catch { }
                        }
                    }
                }
            }
            catch { }
            #endregion
            #endregion
            return "ok";
        }
        #endregion

        #region 超账客户
        /// <summary>
        /// 判断同行是否超账
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="billtypeid"></param>
        /// <param name="vchcode"></param>
        /// <returns></returns>
        public override bool ifoverExists(string DbName, string billtypeid, string vchcode)
        {
            // The query is built only for bill types "401" and "405". For any other type the
            // builder stays empty and the method returns false without touching the database.
            StringBuilder sb = new StringBuilder();
            if (billtypeid == "401" || billtypeid == "405")
            {
                // Counts vouchers with this code whose V_BillOut_A Warehouse is negative and whose
                // joined PhoneSales row has isover '0'. Any count above zero makes the method
                // return true.
                sb.Append("select count(d.VchCode) as s from (select a.VchCode from V_BillOut_A as a  join  PhoneSales as b on a.BillID=b.BillID where  a.VchCode='" + EscapeSql(vchcode) + "' and a.Warehouse <0 and b.isover='0') as d ");
            }
            bool ifintrue = false; ;
            if (sb.Length == 0) return ifintrue;
            DataTable dtover = SQLDBManger.getDbHelper(DbName).Query(sb.ToString()).Tables[0];
            if (dtover.Rows.Count > 0)
            {
                if (int.Parse(dtover.Rows[0][0].ToString()) > 0)
                {
                    ifintrue = true;
                }
            }
            return ifintrue;
        }
        /// <summary>
        /// 判断使用单号是否超账
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="billtypeid"></param>
        /// <param name="vchcode"></param>
        /// <returns></returns>
        public override bool ifusedExists(string DbName, string billtypeid, string vchcode)
        {
            StringBuilder sb = new StringBuilder();
            if (billtypeid == "401" || billtypeid == "405")
            {
                // Same count as ifoverExists but without the Warehouse filter, so any non-finished
                // PhoneSales match for the code qualifies.
                sb.Append("select count(d.VchCode) as s from (select a.VchCode from V_BillOut_A as a  join  PhoneSales as b on a.BillID=b.BillID where a.VchCode='" + EscapeSql(vchcode) + "'  and b.isover='0') as d ");
            }
            bool ifintrue = false; ;
            if (sb.Length == 0) return ifintrue;
            DataTable dtover = SQLDBManger.getDbHelper(DbName).Query(sb.ToString()).Tables[0];
            if (dtover.Rows.Count > 0)
            {
                if (int.Parse(dtover.Rows[0][0].ToString()) > 0)
                {
                    ifintrue = true;
                }
            }
            return ifintrue;
        }
        /// <summary>
        /// 判断作废单号是否超账
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="billtypeid"></param>
        /// <param name="vchcode"></param>
        /// <returns></returns>
        public override bool ifztExists(string DbName, string billtypeid, string vchcode)
        {
            StringBuilder sb = new StringBuilder();
            // Unlike the other two checks, this one always queries. Bill types "401" and "405"
            // additionally require Warehouse = 0, and every other type counts all matches with
            // isover '0'.
            if (billtypeid == "401" || billtypeid == "405")
            {
                sb.Append("select count(d.VchCode) as s from ");
                sb.Append("(select a.VchCode from V_BillOut_A as a  join  PhoneSales as b on a.BillID=b.BillID where a.VchCode='" + EscapeSql(vchcode) + "'  and a.Warehouse = 0 and b.isover='0' ) as d ");
            }
            else
            {
                sb.Append("select count(d.VchCode) as s from ");
                sb.Append("(select a.VchCode from V_BillOut_A as a  join  PhoneSales as b on a.BillID=b.BillID where a.VchCode='" + EscapeSql(vchcode) + "'  and b.isover='0') as d ");
            }
            bool ifintrue = false;
            DataTable dtover = SQLDBManger.getDbHelper(DbName).Query(sb.ToString()).Tables[0];
            if (dtover.Rows.Count > 0)
            {
                if (int.Parse(dtover.Rows[0][0].ToString()) > 0)
                {
                    ifintrue = true;
                }
            }
            return ifintrue;
        }

        /// <summary>
        /// 客户本月销售
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="StypeId"></param>
        /// <param name="Cmode"></param>
        /// <param name="Operatorid"></param>
        /// <returns></returns>
        public override DataTable GetMonthSaleInfo(string DbName, string StypeId, string Cmode, string Operatorid)
        {
            StringBuilder sb = new StringBuilder();
            DataTable dt = new DataTable();
            Dictionary<string, object> perametes = new Dictionary<string, object>();
            string from = "";
            // Both the start and end parameters are set to the first day of the current month in
            // yyyy-MM-dd form. For example, any day in March yields the March 1 date for both.
            from = DateTime.Now.ToString("yyyy-MM-01");
            perametes["Cmode"] = Cmode;
            perametes["dateStart"] = from;
            perametes["dateEnd"] = from;
            // The report name and the parameter dictionary go to sql_table_erp, and Copy returns a
            // separate DataTable with the same schema and rows.
            dt = SQLDBManger.getDbHelper(DbName).sql_table_erp("RetailReport", dt, perametes).Copy();
            return dt;
        }

        /// <summary>
        /// 客户今日销售情况
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="StypeId"></param>
        /// <param name="Cmode"></param>
        /// <param name="Operatorid"></param>
        /// <returns></returns>
        public override DataTable GetTodaySaleInfo(string DbName, string StypeId, string Cmode, string Operatorid)
        {
            StringBuilder sb = new StringBuilder();
            DataTable dt = new DataTable();
            Dictionary<string, object> perametes = new Dictionary<string, object>();
            string from = "";
            string end = "";
            from = DateTime.Now.ToString("yyyy-MM-dd");
            end = "";
            end = DateTime.Now.ToString("yyyy-MM-dd");
            perametes["Cmode"] = Cmode;
            // Both dateStart and dateEnd are today's date as yyyy-MM-dd, so the RetailByDay report
            // covers the current day only.
            perametes["dateStart"] = end;
            perametes["dateEnd"] = end;
            dt = SQLDBManger.getDbHelper(DbName).sql_table_erp("RetailByDay", dt, perametes).Copy();
            return dt;
        }
        #endregion

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSql(string value)
        {
            // Only single quotes are doubled. This keeps a value inside its quoted SQL literal but
            // does nothing for values placed unquoted, such as numeric ids. Null passes through as
            // null.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 判断路径是否位于指定目录之内
        /// </summary>
        /// <param name="folder"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        private static bool IsInsideFolder(string folder, string path)
        {
            string baseFull = Path.GetFullPath(folder);
            // The trailing separator keeps a sibling such as FileManageOld from matching a base of
            // FileManage by prefix.
            if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                baseFull += Path.DirectorySeparatorChar;
            }
            // Both sides are normalized with GetFullPath, so ".." segments are resolved before the
            // comparison. The comparison ignores case.
            return Path.GetFullPath(path).StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
        }
    }
}
