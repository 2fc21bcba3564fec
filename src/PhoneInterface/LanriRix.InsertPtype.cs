/*
 * Creates a product from a JSON request, then writes its units, prices, barcode and images into
 * the named database. InsertPtype deserializes the request into an InsertP, reads a job key and
 * calls the hh_sto_goods routine, whose first result row gives a product GUID and a status. Only
 * the status "OK" lets the rest run. It then builds SQL text in batches, one per unit level, and
 * executes each batch before building the next. Finally it saves each base64 image to disk, reads
 * the file back and stores the bytes. RemoveInvalidFileNameChars cleans the product name used to
 * name those image files.
 */
using System;
using System.Data;
using System.Linq;
using DBUtility.DBManager;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Model.JsonClass;
using System.Drawing;
using ICSharpCode.SharpZipLib.Zip;

namespace DBUtility.PhoneInterface
{
   public partial class LanriRix : BasePhoneInterface
    {
       /// <summary>
       /// Returns the new product GUID on success, or 商品已存在 when the insert routine does not report
       /// OK. Exceptions from parsing, database calls or image handling outside the SYJ step reach
       /// the caller, and batches already executed are not undone here.
       /// </summary>
       public override string InsertPtype(string DbName, string BelratorValue)
       {
           // pamardic carries parameters for the SYJ routine, and pmarDic carries parameters for
           // the goods insert.
           Dictionary<string, object> pamardic = new Dictionary<string, object>();
           DataTable dt = new DataTable();
           // A JSON null gives a null model, so the first member access below throws.
           InsertP model = (InsertP)JsonConvert.DeserializeObject(BelratorValue, typeof(InsertP));
           Dictionary<string, object> pmarDic = new Dictionary<string, object>();
           String JOB = "";
           String sql = string.Format(@"select gKey_job from {0}", MainLibraryName.Pty());
           // Only the first column of the first row is read, and an empty result throws on
           // Rows[0].
           DataTable dtjob = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
           // These checks run in sequence and each can overwrite JOB, so a value that matches none
           // of them leaves JOB empty. The literal "3" maps to the same key as Job1.
           if (dtjob.Rows[0][0].ToString() == MainLibraryName.Job1_业务() || dtjob.Rows[0][0].ToString() == "3")
           {
               JOB = MainLibraryName.Job1_业务();
           }
           if (dtjob.Rows[0][0].ToString() == MainLibraryName.Job2_招商())
           {
               JOB = MainLibraryName.Job2_招商();
           }
           if (dtjob.Rows[0][0].ToString() == MainLibraryName.Job3_送货())
           {
               JOB = MainLibraryName.Job3_送货();
           }
           if (dtjob.Rows[0][0].ToString() == MainLibraryName.Job4_理货())
           {
               JOB = MainLibraryName.Job4_理货();
           }
           pmarDic["@Parid"] = model.Parid;//经营商品GUID
           pmarDic["@Name"] = model.FullName;//经营商品名称
           pmarDic["@UserCode"] = model.UserCode;//商品编码
           // The alias keeps at most the first six characters. For example, the eight-character
           // name "ABCDEFGH" becomes "ABCDEF".
           pmarDic["@alias"] = model.FullName.Length > 6 ? model.FullName.Substring(0, 6) : model.FullName;//商品简称
           pmarDic["@NamePYM"] = model.NamePy;//拼音码
           pmarDic["@GroupName1"] = "";//分类名称
           pmarDic["@Type"] = model.Type;//
           pmarDic["@Standard"] = model.Standard;//规格
           pmarDic["@BrandCode"] = model.Area;//产地
           pmarDic["@hhSendJobKey"] = JOB;//对应工种KEY
           pmarDic["@DeptKey"] = "";//对应的手持部门
           pmarDic["@Memo"] = model.Comment;//备注
           pmarDic["@Attributes"] = "";//属性
           pmarDic["@InStockControl"] = "";//是否控制最高库存
           pmarDic["@OutStockControl"] = "";//是否控制最低库存
           pmarDic["@IsStockMax"] = "";//最高库存
           pmarDic["@IsStockMin"] = "";//最低库存
           pmarDic["@IsNoStock"] = "";//是否允许负库存
           // The routine's result is copied. Its first row is read below, with the product GUID in
           // column 0 and a status or message in column 1.
           dt = SQLDBManger.getDbHelper(DbName).sql_table_hh("hh_sto_goods", dt, pmarDic).Copy();
           string ProductGuid = dt.Rows[0][0].ToString().Trim();
           string ProductName = dt.Rows[0][1].ToString().Trim();
           // Anything thrown while looking up the system Para value or calling hh_sto_goods_SYJ is
           // caught and discarded, so product creation goes on without it.
           try
           {
               string syj = "select Para from system where sysType=2 and sysField='" + EscapeSqlText(model.Parid) + "'";
               DataTable dtsyj = SQLDBManger.getDbHelper(DbName).Query(syj).Tables[0];
               string strSYJ = "";
               // strSYJ stays empty when no system row matches the Parid.
               if (dtsyj.Rows.Count > 0)
                   strSYJ = dtsyj.Rows[0][0].ToString();
               //明细
               pamardic["@strMobileID"] = "40200";
               pamardic["@gKey_GOODS"] = model.Parid;
               pamardic["@strSYJ"] = strSYJ;
               pamardic["@gGUID"] = ProductGuid;
               DataTable dtSyjResult = SQLDBManger.getDbHelper(DbName).sql_table_erp("hh_sto_goods_SYJ", dt, pamardic).Copy();
           }
           catch
           {
 
           }
           string strsql = "";
           // Every later write depends on the trimmed status being exactly OK. Any other status
           // skips all of them.
           if (ProductName.ToString().Trim() == "OK")
           {
               //条码
               strsql = MainLibraryName.SQlNew_InStoreBarCodeInfo(model.Parid, ProductGuid);
               // The base barcode SQL from SQlNew_InStoreBarCodeInfo is kept even when Unit1 is
               // empty. Only the unit row, the barcode row and the price rows need Unit1.
               if (model.Unit1 != "")
               {
                   // The same Unit1Key links the barcode row to its unit row.
                   string Unit1Key = Guid.NewGuid().ToString();
                   // The barcode row, with BarCodeFlag 1, is added only when a non-blank barcode
                   // was sent.
                   if (model.Barcode.ToString().Trim() != "")
                   {
                       strsql = string.Format(@"{0}
                            INSERT INTO {1}(gKey_GOODSDETAIL,gKey_WareProduct,BarCodeUnit,BarCodeFlag) 
                            VALUES ('{2}','{3}','{4}',1)", strsql, "S_WareBarCodeInfo", ProductGuid, Unit1Key, EscapeSqlText(model.Barcode));
                   }
                   //单位明细
                   strsql = string.Format(@"{0}
                            INSERT INTO {1}(gKey_GOODSDETAIL,gKey,strName,strCode) VALUES ('{2}','{3}','{4}','{5}')",
                           strsql,"S_WarePillunit",ProductGuid,Unit1Key,EscapeSqlText(model.Unit1),"计价单位");
                   //零售价
                   if (model.RetailPrice != "")
                   {
                       // Base-unit prices are stored as the client sent them, after escaping. Each
                       // row pairs a Quotation key with the price name.
                       strsql = string.Format(@"{0}
                        INSERT INTO {1}(gKey_GOODSDETAIL,gKey_Right,MarkNo,Name) 
                        VALUES ('{2}','Quotation02','{3}','零售价')", strsql, "S_WarePills", ProductGuid, EscapeSqlText(model.RetailPrice));
                   }
                   //店售价
                   if (model.SalePrice1 != "")
                   {
                       strsql = string.Format(@"{0}
                        INSERT INTO {1}(gKey_GOODSDETAIL,gKey_Right,MarkNo,Name) 
                        VALUES ('{2}','Quotation03','{3}','店售价')", strsql, "S_WarePills", ProductGuid, EscapeSqlText(model.SalePrice1));
                   }
                   //会员价
                   if (model.SalePrice2 != "")
                   {
                       strsql = string.Format(@"{0}
                        INSERT INTO {1}(gKey_GOODSDETAIL,gKey_Right,MarkNo,Name) 
                        VALUES ('{2}','Quotation04','{3}','会员价')", strsql, "S_WarePills", ProductGuid, EscapeSqlText(model.SalePrice2));
                   }
                   //指导价
                   if (model.SalePrice3 != "")
                   {
                       strsql = string.Format(@"{0}
                        INSERT INTO {1}(gKey_GOODSDETAIL,gKey_Right,MarkNo,Name) 
                        VALUES ('{2}','Quotation01','{3}','指导价')", strsql, "S_WarePills", ProductGuid, EscapeSqlText(model.SalePrice3));
                   }
               }
               // Each unit batch runs as one ExecuteSql call, and the returned count is not
               // checked.
               if (strsql.ToString() != "")
               {
                   int i = SQLDBManger.getDbHelper(DbName).ExecuteSql(strsql);
               }
               // The text is reset so the second batch holds only Unit2 rows.
               strsql = "";
               if (model.Unit2 != "")
               {
                   //单位明细
                   strsql = string.Format(@"{0}
                            INSERT INTO {1}(gKey_GOODSDETAIL,gKey,strName,strCode,MarkNo) VALUES ('{2}','{3}','{4}','{5}','{6}')",
                          strsql, "S_WarePillunit", ProductGuid, Guid.NewGuid().ToString(), EscapeSqlText(model.Unit2), "换算单位",EscapeSqlText(model.UnitRate2));
                   if (model.RetailPrice != "")
                   {
                       // A derived-unit price is the base price times the conversion rate. For
                       // example, RetailPrice "2.5" and UnitRate2 "12" give 30. Double.Parse uses
                       // the current culture and throws on empty or non-numeric text, so a price
                       // sent without a rate fails here.
                       Double Price = Double.Parse(model.RetailPrice.ToString()) * Double.Parse(model.UnitRate2);
                       // The computed double is formatted back into the SQL text with the current
                       // culture.
                       strsql = string.Format(@"{0}
                        INSERT INTO {1}(gKey_GOODSDETAIL,gKey_Right,MarkNo,Name) 
                        VALUES ('{2}','Quotation02','{3}','零售价')", strsql, "S_WarePills", ProductGuid, Price);
                   }
                   //店售价
                   if (model.SalePrice1 != "")
                   {
                       Double Price = Double.Parse(model.SalePrice1.ToString()) * Double.Parse(model.UnitRate2);
                       strsql = string.Format(@"{0}
                        INSERT INTO {1}(gKey_GOODSDETAIL,gKey_Right,MarkNo,Name) 
                        VALUES ('{2}','Quotation03','{3}','店售价')", strsql, "S_WarePills", ProductGuid, Price);
                   }
                   //会员价
                   if (model.SalePrice2 != "")
                   {
                       Double Price = Double.Parse(model.SalePrice2.ToString()) * Double.Parse(model.UnitRate2);
                       strsql = string.Format(@"{0}
                        INSERT INTO {1}(gKey_GOODSDETAIL,gKey_Right,MarkNo,Name) 
                        VALUES ('{2}','Quotation04','{3}','会员价')", strsql, "S_WarePills", ProductGuid, Price);
                   }
                   //指导价
                   if (model.SalePrice3 != "")
                   {
                       Double Price = Double.Parse(model.SalePrice3.ToString()) * Double.Parse(model.UnitRate2);
                       strsql = string.Format(@"{0}
                        INSERT INTO {1}(gKey_GOODSDETAIL,gKey_Right,MarkNo,Name) 
                        VALUES ('{2}','Quotation01','{3}','指导价')", strsql, "S_WarePills", ProductGuid, Price);
                   }
               }
               if (strsql.ToString() != "")
               {
                   int i = SQLDBManger.getDbHelper(DbName).ExecuteSql(strsql);
               }
               // The text is reset so the third batch holds only Unit3 rows; the Unit2 rows have
               // already run.
               strsql = "";
               if (model.Unit3 != "")
               {
                   //单位明细
                   strsql = string.Format(@"{0}
                            INSERT INTO {1}(gKey_GOODSDETAIL,gKey,strName,strCode,MarkNo) VALUES ('{2}','{3}','{4}','{5}','{6}')",
                           strsql, "S_WarePillunit", ProductGuid, Guid.NewGuid().ToString(), EscapeSqlText(model.Unit3), "换算单位",EscapeSqlText(model.UnitRate3));
                   if (model.RetailPrice != "")
                   {
                       // This works the same way as for Unit2 but uses UnitRate3. For example,
                       // SalePrice "4" with UnitRate3 "24" stores 96.
                       Double Price = Double.Parse(model.RetailPrice.ToString()) * Double.Parse(model.UnitRate3);
                       strsql = string.Format(@"{0}
                        INSERT INTO {1}(gKey_GOODSDETAIL,gKey_Right,MarkNo,Name) 
                        VALUES ('{2}','Quotation02','{3}','零售价')", strsql, "S_WarePills", ProductGuid, Price);
                   }
                   //店售价
                   if (model.SalePrice1 != "")
                   {
                       Double Price = Double.Parse(model.SalePrice1.ToString()) * Double.Parse(model.UnitRate3);
                       strsql = string.Format(@"{0}
                        INSERT INTO {1}(gKey_GOODSDETAIL,gKey_Right,MarkNo,Name) 
                        VALUES ('{2}','Quotation03','{3}','店售价')", strsql, "S_WarePills", ProductGuid, Price);
                   }
                   //会员价
                   if (model.SalePrice2 != "")
                   {
                       Double Price = Double.Parse(model.SalePrice2.ToString()) * Double.Parse(model.UnitRate3);
                       strsql = string.Format(@"{0}
                        INSERT INTO {1}(gKey_GOODSDETAIL,gKey_Right,MarkNo,Name) 
                        VALUES ('{2}','Quotation04','{3}','会员价')", strsql, "S_WarePills", ProductGuid, Price);
                   }
                   //指导价
                   if (model.SalePrice3 != "")
                   {
                       Double Price = Double.Parse(model.SalePrice3.ToString()) * Double.Parse(model.UnitRate3);
                       strsql = string.Format(@"{0}
                        INSERT INTO {1}(gKey_GOODSDETAIL,gKey_Right,MarkNo,Name) 
                        VALUES ('{2}','Quotation01','{3}','指导价')", strsql, "S_WarePills", ProductGuid, Price);
                   }
               }
               // up_sndDataOut is appended only to the Unit3 batch, so it runs only when Unit3 is
               // given. It receives ProductGuid twice.
               if (strsql != "")
               {
                   strsql = string.Format(@"{0}
                        Exec up_sndDataOut '{1}','','','{2}','S'", strsql, ProductGuid, ProductGuid);
               }
               if (strsql.ToString() != "")
               {
                   int i = SQLDBManger.getDbHelper(DbName).ExecuteSql(strsql);
               }
               //添加图片
               DataTable dtImagess = ToDataTable(model.ImageList);
               // Image handling runs only if the converted ImageList has rows. The strImage column
               // of each row holds base64 image data.
               if (dtImagess.Rows.Count > 0)
               {
                   // Brackets, full-width exclamation marks, the full-width comma and asterisks
                   // are stripped. An ASCII "!" is replaced by a full-width closing bracket.
                   String FullName = model.FullName;
                   FullName = FullName.Replace("（", "");
                   FullName = FullName.Replace("(", "");
                   FullName = FullName.Replace(")", "");
                   FullName = FullName.Replace("）", "");
                   FullName = FullName.Replace("！", "");
                   FullName = FullName.Replace("!", "）");
                   FullName = FullName.Replace("!", "）");
                   FullName = FullName.Replace("！", "）");
                   FullName = FullName.Replace("，", "");
                   FullName = FullName.Replace("*", "");
                   // Each file name is the cleaned name plus UserCode plus a 1-based index. For
                   // example, base "TeaA01" and the second image give "TeaA012.jpg".
                   String ImgBaseName = RemoveInvalidFileNameChars(FullName + model.UserCode);
                   for (int j = 0; j < dtImagess.Rows.Count; j++)
                   {
                       // Rows with a blank strImage are skipped, but j still advances, so file
                       // numbers can have gaps.
                       if (!string.IsNullOrEmpty(dtImagess.Rows[j]["strImage"].ToString().Trim()))
                       {
                           // Invalid base64 or undecodable image data throws and ends the method,
                           // after the unit batches have already run.
                           byte[] DBDATA = Convert.FromBase64String(dtImagess.Rows[j]["strImage"].ToString().Trim());
                           MemoryStream MS = new MemoryStream(DBDATA);
                           Bitmap pBitmap2 = (Bitmap)System.Drawing.Image.FromStream(MS);
                           // The Image folder under the application root is created on first use.
                           String FullPath = System.Web.HttpRuntime.AppDomainAppPath + @"Image\";
                           if (!Directory.Exists(FullPath))
                           {
                               DirectoryInfo di = Directory.CreateDirectory(FullPath);
                           }
                           String Img = System.Web.HttpRuntime.AppDomainAppPath + @"Image\" + ImgBaseName + (j + 1) + ".jpg";
                           // The bitmap is saved through the current HTTP context, so this path
                           // needs a live request. The file is then read back from disk to get the
                           // bytes that are stored.
                           pBitmap2.Save(System.Web.HttpContext.Current.Server.MapPath(@"Image\" + ImgBaseName + (j + 1) + ".jpg"));
                           pBitmap2.Dispose();
                           FileStream fs = new FileStream(Img, FileMode.Open);
                           byte[] product_img = new byte[(int)fs.Length]; //new分配空间
                           BinaryReader rdr = new BinaryReader(fs);
                           product_img = rdr.ReadBytes(Convert.ToInt32(fs.Length));
                           // Closing the BinaryReader also closes the FileStream beneath it.
                           rdr.Close();
                           // Only the first image is written into the product record, through the
                           // @Product_img parameter. Every image also goes to InsertHHPtypeImg
                           // with its 1-based index.
                           if (j == 0)
                           {
                               String sqlwhere = MainLibraryName.GetShopInImgByCodeInWhere(ProductGuid, "@Product_img");
                               int j2 = SQLDBManger.getDbHelper(DbName).Writre(sqlwhere, product_img);
                           }
                           InsertHHPtypeImg(DbName, ProductGuid, product_img, j + 1);
                       }
                   }
                   strsql = string.Format(@"select top 1 gKey from S_WarePill where Name='{0}'", EscapeSqlText(model.FullName));
                   int k = SQLDBManger.getDbHelper(DbName).ExecuteSql(strsql);
               }
           }
           else
           {
               return "商品已存在";
           }
           dt.Dispose();
           // Reaching this line means the status was OK, so the GUID is returned.
           return ProductName.ToString().Trim() == "OK" ? ProductGuid : ProductName;
       }

       /// <summary>
       /// Removes each character the platform reports as invalid in file names and leaves all
       /// others. For example, "a/b" becomes "ab".
       /// </summary>
       private static string RemoveInvalidFileNameChars(string name)
       {
           foreach (char c in Path.GetInvalidFileNameChars())
           {
               name = name.Replace(c.ToString(), "");
           }
           return name;
       }
    }
}
