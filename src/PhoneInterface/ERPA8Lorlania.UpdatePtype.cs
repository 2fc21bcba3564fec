/*
 * Applies an edited product record, received as JSON, to the database named by DbName. It rewrites
 * the product row and its price row, then registers up to three units with their conversion
 * entries. Each supplied base64 image is then stored on disk and in the photo and configuration
 * tables. Steps run in a fixed order as separate statements, so a failure midway leaves earlier
 * writes in place. Each database call gets a helper from SQLDBManger.getDbHelper(DbName), and
 * request values placed in SQL pass through SqlEscape first. IsInFolder keeps image files inside
 * the photo folder, and the caller receives "0" whatever happened.
 */
using System;
using System.Data;
using Model;
using Newtonsoft.Json;
using System.Security.Cryptography;
using System.Text;
using Model.JsonClass;
using System.Data.SQLite;

using System.IO;
using Newtonsoft.Json.Linq;

namespace DBUtility.PhoneInterface
{
    public partial class ERPA8Lorlania : BasePhoneInterface
    {

        /// <summary>
        /// 修改产品资料
        /// </summary>
        public override string UpdatePtype(string DbName, string BelratorValue)
        {
            // Any exception in the body is swallowed here, whether from bad JSON, a null field,
            // bad image data or a failed query. Processing stops at that point and the method
            // still returns "0".
            try
            {
                // Missing string fields come back as null. A null compares unequal to "", so the
                // unit checks below treat an absent Unit1, Unit2 or Unit3 as present.
                UpdateP JuserClass = (UpdateP)JsonConvert.DeserializeObject(BelratorValue, typeof(UpdateP));
                StringBuilder Sql = new StringBuilder();
                // The product row is matched on PtypeID only. An unknown ID updates zero rows and
                // creates nothing.
                Sql.Append("UPDATE t_Type SET Comment='" + SqlEscape(JuserClass.Comment) + "',FullName='" + SqlEscape(JuserClass.FullName) + "',NamePy='" + SqlEscape(JuserClass.NamePy) + "',Barcode='" + SqlEscape(JuserClass.Barcode) + "', UserCode='" + SqlEscape(JuserClass.UserCode) + "', Standard='" + SqlEscape(JuserClass.Standard) + "', Type='" + SqlEscape(JuserClass.Type) + "', Area='" + SqlEscape(JuserClass.Area) + "' WHERE PtypeID='" + SqlEscape(JuserClass.PtypeID) + "'");
                string typeSql = Sql.ToString();


                Sql = new StringBuilder();
                // Each statement runs on its own with no surrounding transaction. If any price
                // field is null, Trim throws here before the t_Type update is applied, and the
                // outer catch skips the rest of the request.
                Sql.Append(@"UPDATE t_TypeSalePrice SET SalePrice='" + SqlEscape(JuserClass.SalePrice1.Trim()) + "',SalePrice2='" + SqlEscape(JuserClass.SalePrice2.Trim()) + "',SalePrice3='" + SqlEscape(JuserClass.SalePrice3.Trim()) + "',SalePrice4='" + SqlEscape(JuserClass.SalePrice4.Trim()) + "',SalePrice5='" + SqlEscape(JuserClass.SalePrice5.Trim()) + "',SalePrice6='" + SqlEscape(JuserClass.SalePrice6.Trim()) + "',SalePrice7='" + SqlEscape(JuserClass.SalePrice7.Trim()) + "',SalePrice8='" + SqlEscape(JuserClass.SalePrice8.Trim()) + "',SalePrice9='" + SqlEscape(JuserClass.SalePrice9.Trim()) + "',SalePrice10='" + SqlEscape(JuserClass.SalePrice10.Trim()) + "',RetailPrice='" + SqlEscape(JuserClass.RetailPrice.Trim()) + "',TopSalePrice='" + SqlEscape(JuserClass.TopSalePrice.Trim()) + "',LowSalePrice='" + SqlEscape(JuserClass.LowSalePrice.Trim()) + "' WHERE PtypeID='" + SqlEscape(JuserClass.PtypeID) + "'");
                // Both statements are built before either runs, so the product row is written
                // first and the price row second.
                int n = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(typeSql);
                int n1 = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(Sql.ToString());

                #region 单位
                string insert_Unit = "";
                // Unit1 does two things: it links the unit to the product in t_Unit, and it
                // records its divisor in t_ptypeunit under the literal 规格1.
                if (JuserClass.Unit1 != "")
                {
                    string sql2 = "SELECT t_Unit.UnitCode from t_Unit where t_Unit.PtypeID='" + SqlEscape(JuserClass.PtypeID) + "' and t_Unit.UnitCode='" + SqlEscape(JuserClass.Unit1) + "'";
                    DataTable dt2 = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sql2).Tables[0];
                    // dt2 tells whether the product already had this unit. It is reused below so
                    // that the 规格1 row is added only when the link is new.
                    if (dt2.Rows.Count == 0)
                    {
                        insert_Unit = "INSERT INTO t_Unit (PtypeID,UnitCode) SELECT '" + SqlEscape(JuserClass.PtypeID) + "','" + SqlEscape(JuserClass.Unit1) + "'";
                        int u1 = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(insert_Unit.ToString());
                    }
                    string sql1 = "SELECT t_QtyUnit.UnitCode,t_QtyUnit.Divisor from t_QtyUnit where t_QtyUnit.UnitCode='" + SqlEscape(JuserClass.Unit1) + "'";
                    DataTable dt1 = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sql1).Tables[0];
                    // A unit code already in t_QtyUnit keeps its stored Divisor, which is copied
                    // into the conversion row.
                    if (dt1.Rows.Count > 0)
                    {
                        if (dt2.Rows.Count == 0)
                        {
                            insert_Unit = "INSERT INTO t_ptypeunit (PtypeID,DetailType,DetailContent)SELECT '" + SqlEscape(JuserClass.PtypeID) + "','规格1','" + SqlEscape(dt1.Rows[0]["Divisor"].ToString()) + "'";
                            int n2 = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExcueNoQuery(insert_Unit);
                        }
                    }
                    else
                    {
                        // An unknown unit code is created with its own code as its name and
                        // Divisor 1. It is then read back, so the conversion row takes the stored
                        // value. On this path the 规格1 row is inserted even if the t_Unit link
                        // already existed.
                        Sql = new StringBuilder();
                        Sql.Append("INSERT INTO t_QtyUnit (UnitCode,UnitName,Divisor)SELECT '" + SqlEscape(JuserClass.Unit1) + "','" + SqlEscape(JuserClass.Unit1) + "','1'");
                        string a1 = Sql.ToString();
                        int n3 = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(a1);

                        string sql3 = "SELECT t_QtyUnit.UnitCode,t_QtyUnit.Divisor from t_QtyUnit where t_QtyUnit.UnitCode='" + SqlEscape(JuserClass.Unit1) + "'";
                        DataTable dt3 = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sql3).Tables[0];
                        if (dt3.Rows.Count > 0)
                        {
                            //更新规格1
                            insert_Unit = "INSERT INTO t_ptypeunit (PtypeID,DetailType,DetailContent)SELECT '" + SqlEscape(JuserClass.PtypeID) + "','规格1','" + SqlEscape(dt3.Rows[0]["Divisor"].ToString()) + "'";
                            int n4 = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExcueNoQuery(insert_Unit);
                        }
                    }

                }

                //插入第二单位
                if (JuserClass.Unit2 != "")
                {
                    // An empty rate defaults to "1". For example, Unit2 "box" with UnitRate2 "" is
                    // stored with UnitRate 1.
                    if (JuserClass.UnitRate2 == "")
                    {
                        JuserClass.UnitRate2 = "1";
                    }
                    string sql4 = "SELECT t_QtyUnit.UnitCode,t_QtyUnit.Divisor from t_QtyUnit where t_QtyUnit.UnitCode='" + SqlEscape(JuserClass.Unit2) + "'";
                    DataTable dt4 = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sql4).Tables[0];
                    // For the second and third units, the t_Unit lookup only decides whether a
                    // conversion row is added. No t_Unit row is inserted for them.
                    if (dt4.Rows.Count > 0)
                    {
                        string sql5 = "SELECT t_Unit.UnitCode from t_Unit where t_Unit.PtypeID='" + SqlEscape(JuserClass.PtypeID) + "' and t_Unit.UnitCode='" + SqlEscape(JuserClass.Unit2) + "'";
                        DataTable dt5 = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sql5).Tables[0];
                        if (dt5.Rows.Count == 0)
                        {
                            insert_Unit = "INSERT INTO t_ptypeunit (PtypeID,DetailType,DetailContent,UnitRate)SELECT '" + SqlEscape(JuserClass.PtypeID) + "','规格2','" + SqlEscape(dt4.Rows[0]["Divisor"].ToString()) + "','" + SqlEscape(JuserClass.UnitRate2) + "'";
                            int n5 = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExcueNoQuery(insert_Unit);
                        }
                    }
                    else
                    {
                        // Worked trace: Unit2 "box" is not in t_QtyUnit, so ('box','box','1') is
                        // inserted. dt9 then reads Divisor 1, and t_ptypeunit gets
                        // (PtypeID,'规格2','1','1') when the rate was blank.
                        Sql = new StringBuilder();
                        Sql.Append("INSERT INTO t_QtyUnit (UnitCode,UnitName,Divisor)SELECT '" + SqlEscape(JuserClass.Unit2) + "','" + SqlEscape(JuserClass.Unit2) + "','1'");
                        string u22 = Sql.ToString();
                        int n6 = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(u22);
                        string sql9 = "SELECT t_QtyUnit.UnitCode,t_QtyUnit.Divisor from t_QtyUnit where t_QtyUnit.UnitCode='" + SqlEscape(JuserClass.Unit2) + "'";
                        DataTable dt9 = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sql9).Tables[0];
                        if (dt4.Rows.Count == 0)
                        {
                            insert_Unit = "INSERT INTO t_ptypeunit (PtypeID,DetailType,DetailContent,UnitRate)SELECT '" + SqlEscape(JuserClass.PtypeID) + "','规格2','" + SqlEscape(dt9.Rows[0]["Divisor"].ToString()) + "','" + SqlEscape(JuserClass.UnitRate2) + "'";
                            int n7 = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExcueNoQuery(insert_Unit);
                        }
                    }
                }

                //插入第三单位
                if (JuserClass.Unit3 != "")
                {
                    // Same default as the second unit: a blank third rate becomes "1".
                    if (JuserClass.UnitRate3 == "")
                    {
                        JuserClass.UnitRate3 = "1";
                    }
                    string sql4 = "SELECT t_QtyUnit.UnitCode,t_QtyUnit.Divisor from t_QtyUnit where t_QtyUnit.UnitCode='" + SqlEscape(JuserClass.Unit3) + "'";
                    DataTable dt4 = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sql4).Tables[0];
                    if (dt4.Rows.Count > 0)
                    {
                        string sql5 = "SELECT t_Unit.UnitCode from t_Unit where t_Unit.PtypeID='" + SqlEscape(JuserClass.PtypeID) + "' and t_Unit.UnitCode='" + SqlEscape(JuserClass.Unit3) + "'";
                        DataTable dt5 = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sql5).Tables[0];
                        // The 规格3 row is added only when the product has no t_Unit link to this
                        // unit code.
                        if (dt5.Rows.Count == 0)
                        {
                            insert_Unit = "INSERT INTO t_ptypeunit (PtypeID,DetailType,DetailContent,UnitRate)SELECT '" + SqlEscape(JuserClass.PtypeID) + "','规格3','" + SqlEscape(dt4.Rows[0]["Divisor"].ToString()) + "','" + SqlEscape(JuserClass.UnitRate3) + "'";
                            int n5 = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExcueNoQuery(insert_Unit);
                        }
                    }
                    else
                    {
                        // An unknown third unit is created with Divisor 1, as for Unit1 and Unit2.
                        Sql = new StringBuilder();
                        Sql.Append("INSERT INTO t_QtyUnit (UnitCode,UnitName,Divisor)SELECT '" + SqlEscape(JuserClass.Unit3) + "','" + SqlEscape(JuserClass.Unit3) + "','1'");
                        string u22 = Sql.ToString();
                        int n6 = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(u22);

                        string sql9 = "SELECT t_QtyUnit.UnitCode,t_QtyUnit.Divisor from t_QtyUnit where t_QtyUnit.UnitCode='" + SqlEscape(JuserClass.Unit3) + "'";
                        DataTable dt9 = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sql9).Tables[0];
                        // The row is re-read and checked before use, so the insert runs only if
                        // the new t_QtyUnit row can be found.
                        if (dt9.Rows.Count > 0)
                        {
                            insert_Unit = "INSERT INTO t_ptypeunit (PtypeID,DetailType,DetailContent,UnitRate)SELECT '" + SqlEscape(JuserClass.PtypeID) + "','规格3','" + SqlEscape(dt9.Rows[0]["Divisor"].ToString()) + "','" + SqlEscape(JuserClass.UnitRate3) + "'";
                            int n7 = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExcueNoQuery(insert_Unit);
                        }
                    }

                }

                #endregion
                DataTable dtUP = new DataTable();
                // Each row is read below through its Data column, which holds base64 image bytes,
                // and its PhotoPath column, which identifies the photo.
                dtUP = ToDataTable(JuserClass.ImageList);
                int count1 = dtUP.Rows.Count;

                for (int i = 0; i < dtUP.Rows.Count; i++)
                {
                    // Rows with blank Data are skipped entirely, including their database steps.
                    if (!string.IsNullOrEmpty(dtUP.Rows[i]["Data"].ToString().Trim()))
                    {
                        string fullPath = "";
                        //转换2进制 并保存到本地
                        byte[] myByte = Convert.FromBase64String(dtUP.Rows[i]["Data"].ToString().Trim());
                        // Invalid base64 throws in FromBase64String, and bytes that are not an
                        // image throw in FromStream. Either one lands in the outer catch and ends
                        // the whole request, not just this image.
                        MemoryStream ms = new MemoryStream(myByte);
                        System.Drawing.Bitmap btm = (System.Drawing.Bitmap)System.Drawing.Image.FromStream(ms);
                        // The folder is created on first use.
                        string path = System.Web.HttpRuntime.AppDomainAppPath + "\\PhotoProduct\\";
                        if (!Directory.Exists(path))
                        {

                            DirectoryInfo theFolder = Directory.CreateDirectory(path);

                        }
                        // The file name joins FullName, UserCode and PhotoPath. For example,
                        // "Tea", "T01" and "1" give "TeaT011.jpg". fullPath is used to read the
                        // file back, and savePath, from MapPath, is used to write it.
                        fullPath = System.Web.HttpRuntime.AppDomainAppPath + "\\PhotoProduct\\" + JuserClass.FullName + JuserClass.UserCode + dtUP.Rows[i]["PhotoPath"].ToString() + ".jpg";
                        string pathname = "\\PhotoProduct\\" + JuserClass.FullName + JuserClass.UserCode + dtUP.Rows[i]["PhotoPath"].ToString() + ".jpg";
                        string savePath = System.Web.HttpContext.Current.Server.MapPath(pathname);
                        // Both paths are checked because they are computed differently. A name
                        // part such as "..\" could resolve outside PhotoProduct, and in that case
                        // the row is skipped with no file or database write. The bitmap is
                        // disposed before the skip.
                        if (!IsInFolder(path, fullPath) || !IsInFolder(path, savePath))
                        {
                            btm.Dispose();
                            continue;
                        }
                        btm.Save(savePath);
                        btm.Dispose();

                        // The bytes stored in the database are read back from the saved file, not
                        // taken from the decoded input.
                        FileStream fs = new FileStream(fullPath, FileMode.Open);
                        byte[] imagedata = new byte[(int)fs.Length];//图片大小
                        BinaryReader br = new BinaryReader(fs);
                        imagedata = br.ReadBytes(Convert.ToInt32(fs.Length));
                        br.Close();
                        fs.Close();
                        // A failure here drops only this photo record. The configuration step and
                        // the remaining rows still run.
                        try
                        {
                            string sqlquery = "SELECT t_PtypePhoto.PtypeID, t_PtypePhoto.PhotoPath, t_PtypePhoto.IsChosen FROM t_PtypePhoto WHERE t_PtypePhoto.PtypeID=N'" + SqlEscape(JuserClass.PtypeID) + "' and PhotoPath=N'" + SqlEscape(dtUP.Rows[i]["PhotoPath"].ToString()) + "'";
                            DataTable dtpath = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sqlquery).Tables[0];
                            // An existing (PtypeID, PhotoPath) pair gets its Data replaced.
                            // Otherwise a new row is inserted with IsChosen 0.
                            if (dtpath.Rows.Count > 0)
                            {
                                sqlquery = "UPDATE t_PtypePhoto SET Data=? WHERE t_PtypePhoto.PtypeID=N'" + SqlEscape(JuserClass.PtypeID) + "' and PhotoPath=N'" + SqlEscape(dtUP.Rows[i]["PhotoPath"].ToString()) + "'";
                            }
                            else
                            {
                                // PDATime holds the current local time, formatted by the current
                                // culture's default format.
                                sqlquery = String.Format("INSERT INTO t_PtypePhoto (PtypeID,PhotoPath,IsChosen,Data,PDATime,Comment) VALUES(N'{0}','{1}',0,?,'{2}',N'Top90微信');", SqlEscape(JuserClass.PtypeID), SqlEscape(dtUP.Rows[i]["PhotoPath"].ToString()), DateTime.Now.ToString());
                            }
                            // The image bytes go in as a separate argument alongside the statement
                            // rather than being concatenated into the SQL text.
                            int flag = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Writre(sqlquery, imagedata);
                        }
                        catch
                        {

                        }
                        //主图
                        try
                        {
                            // The ptype/images entry is looked up by product and trimmed
                            // PhotoPath.
                            string imageList = "SELECT value FROM ConfigurationParameters WHERE SectionName = 'ptype' and KEY = 'images' and ApplyCode = '" + SqlEscape(JuserClass.PtypeID) + "' and value = '" + SqlEscape(dtUP.Rows[i]["PhotoPath"].ToString().Trim()) + "'";
                            DataTable dtpic = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(imageList).Tables[0];
                            if (dtpic.Rows.Count > 0)
                            {
                                // This update matches on value alone. It therefore sets ApplyCode
                                // on every ptype/images row carrying that path, not only rows for
                                // this product.
                                imageList = "UPDATE ConfigurationParameters SET ApplyCode = '" + SqlEscape(JuserClass.PtypeID) + "' WHERE SectionName = 'ptype' and KEY = 'images' and value='" + SqlEscape(dtpic.Rows[0]["value"].ToString().Trim()) + "';";
                            }
                            else
                            {
                                // A new entry gets ApplyName '0' and an empty CreatedOn.
                                imageList = string.Format("INSERT INTO ConfigurationParameters([SectionName],[Key],[ApplyCode],[ApplyName],[Value],CreatedOn) VALUES('ptype','images','{0}','0','{1}','');", SqlEscape(JuserClass.PtypeID), SqlEscape(dtUP.Rows[i]["PhotoPath"].ToString().Trim()));

                            }
                            int value = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Writre(imageList, imagedata);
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
            // This is the method's only return, so the result does not signal success or failure.
            return "0";
        }

        /// <summary>
        /// Checks that a file path resolves inside a folder. Both paths are normalised with
        /// GetFullPath, and the folder gets exactly one trailing separator before a
        /// case-insensitive prefix test. The separator stops a sibling such as "PhotoProductX" from
        /// matching. For example, with folder "C:\app\PhotoProduct", the file
        /// "C:\app\PhotoProduct\..\web.jpg" normalises to "C:\app\web.jpg" and fails the test.
        /// </summary>
        private static bool IsInFolder(string folder, string file)
        {
            string baseDir = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(file).StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
        }
    }
}
