/*
 * Saves a new product sent from the phone as JSON and returns the product code the database
 * generates for it. InsertPtype turns the payload into column values and inserts them into
 * BASIC_PTYPE. It then finds the new code in SYSPTYPECODE by matching the same user code, product
 * name and today's date. With that code it resolves up to three units of measure, creating any
 * UNIT rows that are missing, and points the PTYPE unit columns at the first one. Last, it decodes
 * each base64 image, writes it to a temporary PNG, and stores the bytes in PRODUCEPICPTYPE and
 * PIC. SqlText and FileNamePart clean the values that go into SQL text and file names.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Globalization;
using System.Web;
using System.Linq;
using System.Drawing;
using System.IO;
using Newtonsoft.Json;
using Model.JsonClass;
using DBUtility.DBManager;
using Model;
namespace DBUtility.PhoneInterface
{
    /// <summary>
    /// 云平台手机操作接口基础包-98
    /// </summary>
    public class ERPA8Top98 : ERPA8Top97
    {
        /// <summary>
        /// 不影响其他，直接复制过来修改的
        /// </summary>
        public ERPA8Top98() { }


        #region 商品资料管理
        /// <summary>
        /// 手机 保存新商品资料自动生成商品编码
        /// </summary>
        /// <param name="DbName">userfav里面的dbname</param>
        /// <param name="BelratorValue">提交保存的json</param>
        /// <returns></returns>
        public override string InsertPtype(string DbName, string BelratorValue)
        {
            DataTable dt = new DataTable();
            //将商品保存回传的参数实例化
            InsertP model = (InsertP)JsonConvert.DeserializeObject(BelratorValue, typeof(InsertP));
            // Keys are BASIC_PTYPE column names. Blank, "无" and "0" entries are fixed defaults,
            // and the rest come from the payload. QTY receives model.Barcode while BARCODE stays
            // blank.
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic["PTYPE"] = "";
            dic["BARCODE"] = "";
            dic["PTYPEPY"] = "";
            dic["PTYPELONGID"] = "";
            dic["PTYPENAMEENG"] = "无";
            //操作人编号/姓名相关
            dic["PARID"] = model.Parid;
            dic["MODIFIER"] = model.UserCode;//修改人
            // EDITOR holds the product name, not a person's name. The SYSPTYPECODE and PTYPE
            // lookups below match EDITOR against model.FullName, so these two must stay in step.
            dic["EDITOR"] = model.FullName;//修改人
            dic["NAMEPY"] = model.NamePy;//名称简码
            dic["PTYPENAME"] = model.FullName;
            dic["PTYPENAMESTANDARD"] = model.Standard;
            dic["PTYPEMODEL"] = model.Type;
            dic["PTYPEAREA"] = model.Area;
            dic["PTYPEPROPERTIES"] = "无";
            dic["PTYPEPICTURE"] = "0";
            dic["PTYPESIDE"] = "0";
            dic["DATE"] = "0";
            dic["BCONTROLDRATE"] = "0";
            dic["COMMENTS"] = model.Comment;//备注信息
            dic["BCONTROLBETTERLOT"] = "0";
            dic["QTYLTLIMIT"] = "0";
            dic["QTY"] = model.Barcode;//条码
            dic["QTYLLIMIT"] = "0";
            dic["BCONTROLPRODUCEDATE"] = "0";
            dic["PTYPECOLOR"] = "0";
            dic["PTYPESIZE"] = "";
            //采购价
            dic["COSTPRICE"] = model.BuyPrice1;
            dic["COSTPRICE1"] = model.BuyPrice2;
            dic["COSTPRICE2"] = model.BuyPrice3;
            dic["COSTPRICE3"] = model.BuyPrice4;
            dic["COSTPRICE4"] = model.BuyPrice5;
            dic["COSTLIMIT"] = model.TopBuyPrice;
            //销售价
            dic["PRICE"] = model.SalePrice1;
            dic["PRICE1"] = model.SalePrice2;
            dic["PRICE2"] = model.SalePrice3;
            dic["PRICE3"] = model.SalePrice4;
            dic["PRICE4"] = model.SalePrice5;
            dic["PRICE5"] = model.SalePrice6;
            dic["PRICE6"] = model.SalePrice7;
            dic["PRICE7"] = model.SalePrice8;
            dic["PRICE8"] = model.SalePrice9;
            dic["PRICE9"] = model.SalePrice10;
            dic["CKPRICE"] = model.RetailPrice;
            dic["PRICELIMIT"] = model.TopSalePrice;
            dic["PRICELLIMIT"] = model.LowSalePrice;
            dic["PTYPEBTYPE"] = "";
            dic["PTYPETEMPLATE"] = "";
            dic["PTYPEBATCH"] = "";
            dic["PTYPEQUALITY"] = "";
            dic["PTYPELOCATION"] = "";
            dic["PTYPETAX"] = "";
            dic["PTYPELV"] = "0";
            dic["ISSERVICE"] = "";
            dic["PTYPECAADD"] = "0";
            //供应商ID 先转换字符串
            dic["VENDORID"] = model.BTypeID != null ? model.BTypeID : "";
            dic["PTYPECAEND"] = "";
            dic["PTYPEDOT"] = "0";
            dic["PTYPEDANGER"] = "0";
            dic["PTYPEKIND"] = model.Type;//型号
            dic["PTYPEWEIGHT"] = "无";
            dic["PTYPEBULK"] = "无";
            dic["IsPromotion"] = "无";
            //默认值
            dic["YXDATE"] = "无";
            dic["TJDATE"] = "";
            dic["YKDATE"] = "";
            dic["YKQTY"] = "0";
            dic["KCQTY"] = "0";
            dic["PTYPELENGTH"] = "无";
            dic["PTYPEWIDTH"] = "无";
            dic["PTYPEHEIGHT"] = "0";
            dic["BATCHPRICE"] = "1";
            dic["GPRICE"] = "0";
            dic["PTYPEPICTURE2"] = "0";
            dic["IsSetType"] = "无";
            dic["PTYPECOLOR_JIA"] = "无";
            dic["IsSerBIll"] = "0";
            dic["IsSerBIll0"] = "0";
            dic["IsTestBill"] = "0";
            dic["IsTestBill0"] = "0";
            dic["IsFlagType"] = "0";
            // Stays "" unless the code lookup finds a row; that empty string is what the caller
            // receives when nothing can be matched.
            string Ptyid = "";
            // Passes the column dictionary and the BASIC_PTYPE table name to sql_table_cm, which
            // writes the new product row.
            dt = SQLDBManger.getDbHelper(DbName).sql_table_cm("BASIC_PTYPE", dt, dic).Copy();
            // The new code is found only through the triple of MODIFIER = user code, EDITOR =
            // product name and MODIFYDATE = today's date; CONVERT style 23 gives that date as
            // yyyy-mm-dd. When more than one row matches, the first one returned is used.
            string sql1 = string.Concat(new string[5] { "SELECT PTYCODE FROM SYSPTYPECODE WHERE MODIFIER='", SqlText(model.UserCode), "' AND MODIFYDATE=CONVERT(VARCHAR,getdate(),23) AND EDITOR='", SqlText(model.FullName), "'" });
            DataTable dtpy1 = SQLDBManger.getDbHelper(DbName).Query(sql1).Tables[0];
            // All unit and image work is skipped when no code was found, and the method then
            // returns "".
            if (dtpy1.Rows.Count > 0)
            {
                Ptyid = dtpy1.Rows[0][0].ToString();
                //最小单位为空先取商品基础信息中的计量单位
                string unit1 = "无";
                string Sql8 = string.Concat("select punit  from UNIT where punitname='", SqlText(model.Unit1), "' and punitname<>'计量单位'");
                DataTable Dt8 = SQLDBManger.getDbHelper(DbName).Query(Sql8).Tables[0];
                if (Dt8.Rows.Count > 0)
                {
                    unit1 = Dt8.Rows[0]["Punit"].ToString();
                }
                // Collects the UNITCLASS inserts for all three units as one semicolon-separated
                // batch, which runs in a single call after the Unit3 block.
                string unitSql = "";
                //保存可选计量单位1信息
                if (model.Unit1 != "")
                {
                    // A null Unit1 also passes the != "" test. SqlText then returns null, which
                    // concatenates as an empty name.
                    string Sql9 = string.Concat("select punit  from UNIT where punitname='", SqlText(model.Unit1), "' and punitname<>'计量单位'");
                    DataTable Dt9 = SQLDBManger.getDbHelper(DbName).Query(Sql9).Tables[0];
                    if (Dt9.Rows.Count > 0)
                    {
                        // The unit already exists. Its id becomes the basic, sale, buy, stock and
                        // retail unit of the PTYPE rows matching the same user, date and name
                        // triple, and it becomes the base UNITCLASS entry with rate 1.
                        string sql4 = "UPDATE PTYPE SET BASICUNIT=" + Dt9.Rows[0]["Punit"].ToString() + ",SALEUNIT=" + Dt9.Rows[0]["Punit"].ToString()
                                    + ",BUYUNIT=" + Dt9.Rows[0]["Punit"].ToString() + ",STOCKUNIT=" + Dt9.Rows[0]["Punit"].ToString()
                                    + ",RETAILUNIT=" + Dt9.Rows[0]["Punit"].ToString() + " WHERE MODIFIER='" + SqlText(model.UserCode)
                                    + "' AND MODIFYDATE=CONVERT(VARCHAR,getdate(),23) AND EDITOR='" + SqlText(model.FullName) + "'";
                        int T4 = SQLDBManger.getDbHelper(DbName).ExecuteSql(sql4);
                        unitSql = "INSERT INTO UNITCLASS(BASICID,UNITID,RATE) VALUES(" + dtpy1.Rows[0][0].ToString() + "," + Dt9.Rows[0]["Punit"].ToString() + ",1);";
                    }
                    else
                    {
                        //如果没有以下基础计量单位，增加基础计量单位
                        string Sql5 = "INSERT INTO UNIT(PUNITNAME,UNITTNAME,UNITPICTURE) VALUES('" + SqlText(model.Unit1) + "','" + SqlText(model.Unit1) + "','0')";
                        // The same text goes into both name columns. The select that follows is
                        // needed to learn the id the database gave the new UNIT row.
                        int T5 = SQLDBManger.getDbHelper(DbName).ExecuteSql(Sql5);
                        string Sql3 = string.Concat("select punit  from UNIT where punitname='", SqlText(model.Unit1), "' and punitname<>'计量单位'");
                        DataTable Dt3 = SQLDBManger.getDbHelper(DbName).Query(Sql3).Tables[0];
                        if (Dt3.Rows.Count > 0)
                        {
                            unitSql = "INSERT INTO UNITCLASS(BASICID,UNITID,RATE) VALUES(" + dtpy1.Rows[0][0].ToString() + "," + Dt3.Rows[0]["Punit"].ToString() + ",1);";
                            // This branch also sets PRODUCEUNIT, which the branch for an existing
                            // unit leaves unchanged.
                            string sql6 = "UPDATE PTYPE SET BASICUNIT=" + Dt3.Rows[0]["Punit"].ToString() + ",SALEUNIT=" + Dt3.Rows[0]["Punit"].ToString()
                                        + ",BUYUNIT=" + Dt3.Rows[0]["Punit"].ToString() + ",STOCKUNIT=" + Dt3.Rows[0]["Punit"].ToString()
                                        + ",RETAILUNIT=" + Dt3.Rows[0]["Punit"].ToString() + ",PRODUCEUNIT=" + Dt3.Rows[0]["Punit"].ToString()
                                        + " WHERE MODIFIER='" + SqlText(model.UserCode)
                                        + "' AND MODIFYDATE=CONVERT(VARCHAR,getdate(),23) AND EDITOR='" + SqlText(model.FullName) + "'";
                            int T6 = SQLDBManger.getDbHelper(DbName).ExecuteSql(sql6);
                        }
                    }
                }
                // The second unit is added as a UNITCLASS row with its own conversion rate against
                // the base unit.
                if (model.Unit2 != "")
                {
                    decimal rate2;
                    // The rate is checked with the invariant culture. For example "12" or "0.5" is
                    // kept as typed, while "abc" or an empty string becomes "0".
                    if (!decimal.TryParse(model.UnitRate2, NumberStyles.Float, CultureInfo.InvariantCulture, out rate2))
                    {
                        model.UnitRate2 = "0";
                    }
                    //如果没有以下基础计量单位，增加基础计量单位
                    string Sql3 = string.Concat("select punit  from UNIT where punitname='", SqlText(model.Unit2), "' and punitname<>'计量单位'");
                    DataTable Dt3 = SQLDBManger.getDbHelper(DbName).Query(Sql3).Tables[0];
                    if (Dt3.Rows.Count > 0)
                    {
                        // The rate string goes into the SQL exactly as sent, so it must be a plain
                        // invariant-culture number by this point.
                        unitSql = unitSql + "INSERT INTO UNITCLASS(BASICID,UNITID,RATE) VALUES(" + dtpy1.Rows[0][0].ToString() + "," + Dt3.Rows[0]["Punit"].ToString() + "," + model.UnitRate2 + ");";
                    }
                    else
                    {
                        string Sql2 = "INSERT INTO UNIT(PUNITNAME,UNITTNAME,UNITPICTURE) VALUES('" + SqlText(model.Unit2) + "','" + SqlText(model.Unit2) + "','0')";
                        int T2 = SQLDBManger.getDbHelper(DbName).ExecuteSql(Sql2);
                        string Sql4 = string.Concat("select punit  from UNIT where punitname='", SqlText(model.Unit2), "' and punitname<>'计量单位'");
                        DataTable Dt4 = SQLDBManger.getDbHelper(DbName).Query(Sql4).Tables[0];
                        if (Dt4.Rows.Count > 0)
                        {
                            unitSql = unitSql + "INSERT INTO UNITCLASS(BASICID,UNITID,RATE) VALUES(" + dtpy1.Rows[0][0].ToString() + "," + Dt4.Rows[0]["Punit"].ToString() + "," + model.UnitRate2 + ");";
                        }
                    }
                }
                // Follows the same steps as Unit2, with UnitRate3 as the rate.
                if (model.Unit3 != "")
                {
                    decimal rate3;
                    if (!decimal.TryParse(model.UnitRate3, NumberStyles.Float, CultureInfo.InvariantCulture, out rate3))
                    {
                        model.UnitRate3 = "0";
                    }
                    //如果没有以下基础计量单位，增加基础计量单位
                    string Sql3 = string.Concat("select punit  from UNIT where punitname='", SqlText(model.Unit3), "' and punitname<>'计量单位'");
                    DataTable Dt3 = SQLDBManger.getDbHelper(DbName).Query(Sql3).Tables[0];
                    if (Dt3.Rows.Count > 0)
                    {
                        unitSql = unitSql + "INSERT INTO UNITCLASS(BASICID,UNITID,RATE) VALUES(" + dtpy1.Rows[0][0].ToString() + "," + Dt3.Rows[0]["Punit"].ToString() + "," + model.UnitRate3 + ");";
                    }
                    else
                    {
                        string Sql2 = "INSERT INTO UNIT(PUNITNAME,UNITTNAME,UNITPICTURE) VALUES('" + SqlText(model.Unit3) + "','" + SqlText(model.Unit3) + "','0')";
                        int T2 = SQLDBManger.getDbHelper(DbName).ExecuteSql(Sql2);
                        string Sql4 = string.Concat("select punit  from UNIT where punitname='", SqlText(model.Unit3), "' and punitname<>'计量单位'");
                        DataTable Dt4 = SQLDBManger.getDbHelper(DbName).Query(Sql4).Tables[0];
                        if (Dt4.Rows.Count > 0)
                        {
                            unitSql = unitSql + "INSERT INTO UNITCLASS(BASICID,UNITID,RATE) VALUES(" + dtpy1.Rows[0][0].ToString() + "," + Dt4.Rows[0]["Punit"].ToString() + "," + model.UnitRate3 + ");";
                        }
                    }
                }
                // Runs every collected UNITCLASS insert in one call.
                int I1 = SQLDBManger.getDbHelper(DbName).ExecuteSql(unitSql);
                DataTable imageDT = new DataTable();
                #region//保存商品图片
                try
                {
                    // Any failure in this block is caught by the outer catch, which ends the image
                    // loop; the product code is still returned.
                    imageDT = ERPA8Lorlania.ToDataTable(model.ImageList);
                    int imgCount = imageDT.Rows.Count;
                    for (int i1 = 0; i1 < imageDT.Rows.Count; i1++)
                    {
                        // Rows with a blank Picture are skipped, but i1 still advances, so file
                        // names and inserted AUTOADD values follow the row position.
                        if (!string.IsNullOrEmpty(imageDT.Rows[i1]["Picture"].ToString().Trim()))
                        {
                            byte[] imgData = Convert.FromBase64String(imageDT.Rows[i1]["Picture"].ToString().Trim());
                            MemoryStream imgStream = new MemoryStream(imgData);
                            System.Drawing.Bitmap bitmap = (System.Drawing.Bitmap)Image.FromStream(imgStream);
                            // Images are staged as files under temporaryPicture in the application
                            // root, and the folder is created the first time it is needed.
                            string savePath = HttpRuntime.AppDomainAppPath + "\\temporaryPicture\\";
                            //判断我们是否对临时文件夹如果没有此文件夹的话先创建
                            if (!Directory.Exists(savePath))
                            {
                                DirectoryInfo directoryInfo = Directory.CreateDirectory(savePath);
                            }
                            // Example: product "Tea/Cup", user code "U01" and the first row give
                            // "Tea_CupU011.png". The same name and user overwrite the same file on
                            // a later save.
                            string fileName = FileNamePart(model.FullName) + FileNamePart(model.UserCode) + (i1 + 1) + ".png";
                            string filePath = HttpRuntime.AppDomainAppPath
                                + "\\temporaryPicture" + "\\" + fileName;
                            string serverPath = "\\temporaryPicture" + "\\" + fileName;
                            // Written through Server.MapPath and read back through the
                            // AppDomainAppPath path. This only works while both resolve to the
                            // same file.
                            bitmap.Save(HttpContext.Current.Server.MapPath(serverPath));
                            bitmap.Dispose();
                            FileStream stream2 = new FileStream(filePath, FileMode.Open);
                            byte[] fileData = new byte[stream2.Length];
                            BinaryReader reader = new BinaryReader(stream2);
                            // Reads the whole file at once. Closing the BinaryReader also closes
                            // the FileStream under it.
                            fileData = reader.ReadBytes(Convert.ToInt32(stream2.Length));
                            reader.Close();
                            string sql = "";
                            try
                            {
                                // Looks up an existing picture by the row's Index value. An empty
                                // try/catch around this step means a failure here is dropped and
                                // the PIC step still runs.
                                string Sql2 = "SELECT PICID FROM PRODUCEPICPTYPE WHERE PTYID ='" + Ptyid + "' AND AUTOADD ='" + SqlText(imageDT.Rows[i1]["Index"].ToString()) + "'";
                                DataTable Dt2 = SQLDBManger.getDbHelper(DbName).Query(Sql2).Tables[0];
                                if (Dt2.Rows.Count > 0)
                                {
                                    sql = "UPDATE PRODUCEPICPTYPE SET PTYPEPICTURE= @PHOTO WHERE PTYID ='" + Ptyid + "' AND AUTOADD ='" + SqlText(imageDT.Rows[i1]["Index"].ToString()) + "'";
                                }
                                else
                                {
                                    // A new row gets AUTOADD = i1 + 1, the row position, rather
                                    // than the row's Index value, together with the current local
                                    // time as text.
                                    sql = string.Format("INSERT INTO PRODUCEPICPTYPE (PTYID,PTYPEPICTURE,AUTOADD,MODIFYDATE) VALUES('{0}',@PHOTO,{1},'{2}')", Ptyid, i1 + 1, DateTime.Now.ToString());
                                }
                                // Passes the file bytes along with SQL text that names @PHOTO.
                                int RowsAffected = SQLDBManger.getDbHelper(DbName).Writre(sql, fileData);
                            }
                            catch { }
                            try
                            {
                                // The same picture is stored again in PIC, matched by PTYID and
                                // the trimmed Index value. This has its own empty try/catch, so
                                // the next image is still processed if it fails.
                                string picSql = "SELECT PICID FROM PIC WHERE PTYID='" + Ptyid + "' AND AUTOADD='" + SqlText(imageDT.Rows[i1]["Index"].ToString().Trim()) + "'";
                                DataTable Dt1 = SQLDBManger.getDbHelper(DbName).Query(picSql).Tables[0];
                                if (Dt1.Rows.Count > 0)
                                {
                                    // Updates the exact PIC row found above by its PICID.
                                    picSql = "UPDATE PIC SET PICTURE=@PHOTO WHERE PTYID='" + Ptyid + "' AND PICID='" + SqlText(Dt1.Rows[0]["PICID"].ToString().Trim()) + "'";
                                }
                                else
                                {
                                    string picFormat = "INSERT INTO PIC (PTYID,PTNAME,PICSIZE,SHORTKEY,PICTURE) VALUES({0},'{1}',{2},'{3}',@PHOTO)";
                                    object[] picArgs = new object[4];
                                    picArgs[0] = Ptyid;
                                    picArgs[1] = GenerateId() + ".png";
                                    picArgs[2] = fileData.Length;
                                    // Turns every '-', ':' and space in the timestamp into '0', so
                                    // the 19-character "yyyy-MM-dd HH:mm:ss" form becomes 19
                                    // characters of digits placed after the product name.
                                    picArgs[3] = SqlText(model.FullName) + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss").Replace('-', '0').Replace(':', '0').Replace(' ', '0') + ".png";
                                    picSql = string.Format(picFormat, picArgs);
                                }
                                int RowsAffected1 = SQLDBManger.getDbHelper(DbName).Writre(picSql, fileData);
                            }
                            catch { }
                        }
                    }
                }
                catch
                {

                }
                #endregion
            }
            // Holds the generated product code, or "" when the SYSPTYPECODE lookup found nothing.
            return Ptyid;
        }

        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted SQL literal, for example
        /// O'Neil becomes O''Neil. A null value stays null.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns null or empty input unchanged. Otherwise it swaps each character that
        /// Path.GetInvalidFileNameChars lists for '_', so "a/b" becomes "a_b".
        /// </summary>
        private static string FileNamePart(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            char[] invalid = Path.GetInvalidFileNameChars();
            char[] chars = value.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                if (Array.IndexOf(invalid, chars[i]) >= 0)
                {
                    chars[i] = '_';
                }
            }
            return new string(chars);
        }

        #endregion
    }
}
