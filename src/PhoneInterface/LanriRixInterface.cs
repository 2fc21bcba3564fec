/*
 * Applies a product edit received as JSON to the SQL Server database named by DbName. The JSON is
 * deserialized into UpdateP, which drives several statement batches sent through
 * SQLDBManger.getDbHelper(DbName): the PType row, a guarded PItem row, the ordinal-1 unit with its
 * barcode and prices, then ordinal-2 and ordinal-3 units. The first entry of ImageList is then
 * flattened by ToDataTable, and its base64 Picture is written as a .jpg under the application's
 * upload folder. The saved file's bytes are stored in ptypecategory and pictrue. Exceptions are
 * swallowed at every stage, and the same fixed string is returned whatever happened.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Model;
using Model.JsonClass;
using Newtonsoft.Json;//解析json需要引入的命名空间
using System.Data;
using System.Drawing;
using DBUtility;
using DBUtility.DBManager;
using System.IO;
using System.Reflection;

namespace DBUtility.PhoneInterface
{
    public partial class LanriRix : BasePhoneInterface
    {
        public LanriRix()
            : base()
        { }
        /// <summary>
        /// Each batch is a separate ExecuteSql call with no transaction spanning them in this
        /// method. A failure part-way leaves earlier batches applied, and the outer catch hides it
        /// from the caller.
        /// </summary>
        public override string UpdatePtype(string DbName, string BelratorValue)
        {
            UpdateP value;
            try
            {
                // A malformed payload throws here and falls into the outer catch, so nothing is
                // written.
                value = (UpdateP)JsonConvert.DeserializeObject(BelratorValue, typeof(UpdateP));
                string sql = "";
                // All seven text columns are overwritten, empty strings included. A PTypeID that
                // matches no row affects zero rows and processing continues.
                sql = "update PType set " + "FullName='" + EscapeSql(value.FullName) + "'," + "NamePy='" + EscapeSql(value.NamePy) + "'," + "UserCode='" + EscapeSql(value.UserCode) + "'," + "Standard='" + EscapeSql(value.Standard) + "'," + "Type='" + EscapeSql(value.Type) + "'," + "Area='" + EscapeSql(value.Area) + "'," + "Comment='" + EscapeSql(value.Comment) + "'" + " where PTypeID='" + EscapeSql(value.PtypeID) + "'";
                int count = SQLDBManger.getDbHelper(DbName).ExecuteSql(sql);
                // This guard starts the next batch, and the unit-1 statements below are appended
                // to the same string. When no PItem row exists, the new ItemID is max+1: with a
                // current max of 41 it gets 42, and on an empty table it gets 1.
                sql = "if not exists(select 1 from PItem where PTypeID='" + EscapeSql(value.PtypeID) + "') insert into PItem(ItemID,ItemType,PTypeID) values((select isnull(max(itemid),0)+1 itemid from PItem),1,'" + EscapeSql(value.PtypeID) + "')";
                // Unit1 is compared with "" only; a null Unit1 passes this test.
                if (!(value.Unit1 == ""))
                {
                    // Deleting and re-inserting the ordinal-1 unit with this name is what
                    // "updating" unit 1 means here. Price rows are replaced by name; barcode rows
                    // are only ever inserted, never removed, so repeated calls add duplicate
                    // barcodes unless table constraints reject them.
                    sql = sql + " delete from PTypeUnit where PTypeID='" + EscapeSql(value.PtypeID) + "' and Unit='" + EscapeSql(value.Unit1) + "'";
                    // Null, empty or whitespace-only barcodes are skipped.
                    if (!(value.Barcode == null || value.Barcode.Trim() == ""))
                    {
                        sql = sql + " insert into PTypeBarcode(PTypeID,Barcode,Ordinal) values('" + EscapeSql(value.PtypeID) + "','" + EscapeSql(value.Barcode) + "',1)";
                    }
                    sql = sql + " insert into PTypeUnit(PTypeID,Unit,Ordinal) values('" + EscapeSql(value.PtypeID) + "','" + EscapeSql(value.Unit1) + "',1)";
                    // A price is replaced only when its field is not an empty string. The value is
                    // written as a quoted literal, leaving its conversion to the Price column's
                    // type to the database.
                    if (!(value.RetailPrice == ""))
                    {
                        sql = sql + " delete from PTypePrice where PTypeID='" + EscapeSql(value.PtypeID) + "' and PriceName='RetailPrice' insert into PTypePrice(PTypeID,PriceName,Price) values('" + EscapeSql(value.PtypeID) + "','RetailPrice','" + EscapeSql(value.RetailPrice) + "')";
                    }
                    if (!(value.SalePrice1 == ""))
                    {
                        sql = sql + " delete from PTypePrice where PTypeID='" + EscapeSql(value.PtypeID) + "' and PriceName='SalePrice1' insert into PTypePrice(PTypeID,PriceName,Price) values('" + EscapeSql(value.PtypeID) + "','SalePrice1','" + EscapeSql(value.SalePrice1) + "')";
                    }
                    if (!(value.SalePrice2 == ""))
                    {
                        sql = sql + " delete from PTypePrice where PTypeID='" + EscapeSql(value.PtypeID) + "' and PriceName='SalePrice2' insert into PTypePrice(PTypeID,PriceName,Price) values('" + EscapeSql(value.PtypeID) + "','SalePrice2','" + EscapeSql(value.SalePrice2) + "')";
                    }
                    if (!(value.SalePrice3 == ""))
                    {
                        sql = sql + " delete from PTypePrice where PTypeID='" + EscapeSql(value.PtypeID) + "' and PriceName='SalePrice3' insert into PTypePrice(PTypeID,PriceName,Price) values('" + EscapeSql(value.PtypeID) + "','SalePrice3','" + EscapeSql(value.SalePrice3) + "')";
                    }
                }
                // The batch is never empty here because it always holds the PItem guard. If
                // ExecuteSql throws, units 2 and 3 and the image step are skipped through the
                // outer catch.
                if (sql.ToString() != "")
                {
                    int rk = SQLDBManger.getDbHelper(DbName).ExecuteSql(sql);
                }
                // Resetting keeps unit 2 in its own batch, so nothing from the first batch is
                // executed twice.
                sql = "";
                if (!(value.Unit2 == ""))
                {
                    // The lookup matches on ordinal 2 only, so an existing ordinal-2 row is
                    // renamed in place. The same applies to unit 3 below.
                    string tsql = "select * from PTypeUnit where PTypeID='" + EscapeSql(value.PtypeID) + "' and Ordinal=2";
                    DataTable dp = SQLDBManger.getDbHelper(DbName).Query(tsql).Tables[0];
                    if (dp.Rows.Count > 0)
                    {
                        sql = sql + " update PTypeUnit set Unit='" + EscapeSql(value.Unit2) + "' where PTypeID='" + EscapeSql(value.PtypeID) + "' and Ordinal=2";
                    }
                    else
                    {
                        sql = sql + " insert into PTypeUnit(PTypeID,Unit,Ordinal) values('" + EscapeSql(value.PtypeID) + "','" + EscapeSql(value.Unit2) + "',2)";
                    }
                }
                if (sql.ToString() != "")
                {
                    int rk = SQLDBManger.getDbHelper(DbName).ExecuteSql(sql);
                }
                sql = "";
                if (!(value.Unit3 == ""))
                {
                    string tsql = "select * from PTypeUnit where PTypeID='" + EscapeSql(value.PtypeID) + "' and Ordinal=3";
                    DataTable dt = SQLDBManger.getDbHelper(DbName).Query(tsql).Tables[0];
                    if (dt.Rows.Count > 0)
                    {
                        sql = sql + " update PTypeUnit set Unit='" + EscapeSql(value.Unit3) + "' where PTypeID='" + EscapeSql(value.PtypeID) + "' and Ordinal=3";
                    }
                    else
                    {
                        sql = sql + " insert into PTypeUnit(PTypeID,Unit,Ordinal) values('" + EscapeSql(value.PtypeID) + "','" + EscapeSql(value.Unit3) + "',3)";
                    }
                }
                // Because sql was reset after unit 2, LastModifyDate is stamped only when Unit3
                // produced a statement. The exists clause leaves it untouched when the product has
                // no PItem row.
                if (sql != "")
                {
                    sql = sql + " update PType set LastModifyDate=getDate() where PTypeID='" + EscapeSql(value.PtypeID) + "' and exists(select 1 from PItem where PTypeID='" + EscapeSql(value.PtypeID) + "')";
                    int rk = SQLDBManger.getDbHelper(DbName).ExecuteSql(sql);
                }
                // Any image failure lands in the catch below. This includes a null ImageList
                // (Count throws) or an empty one (Rows[0] throws), and the method still returns
                // the fixed string.
                DataTable dt1 = new DataTable();
                try
                {
                    dt1 = ToDataTable(value.ImageList);
                    // Spaces are removed before parentheses and plus signs become spaces, so those
                    // do survive. Example: "Tea (Green)+Box" becomes "Tea(Green)+Box", then "Tea
                    // Green)+Box", then "Tea Green +Box", and finally "Tea Green  Box". A null
                    // FullName throws here.
                    string picname = value.FullName;
                    picname = picname.Replace("\\", "");
                    picname = picname.Replace("/", "");
                    picname = picname.Replace("*", "");
                    picname = picname.Replace(" ", "");
                    picname = picname.Replace("|", "");
                    picname = picname.Replace("(", " ");
                    picname = picname.Replace(")", " ");
                    picname = picname.Replace("+", " ");
                    picname = picname.Replace("（", "");
                    picname = picname.Replace("）", "");
                    // The loop body runs once, for the first image row only. When that row's
                    // Picture is blank, only the FullName update further down runs.
                    for (int i = 0; i < 1; i++)
                    {
                        if (!string.IsNullOrEmpty(dt1.Rows[i]["Picture"].ToString().Trim()))
                        {
                            //convert from base64 to jpg begin
                            byte[] bb = Convert.FromBase64String(dt1.Rows[i]["Picture"].ToString().Trim());
                            MemoryStream stream = new MemoryStream(bb);
                            // Bytes that do not decode as an image make FromStream throw, which
                            // skips both table writes and the FullName update for this row.
                            Bitmap img1 = (Bitmap)Image.FromStream(stream);
                            string path = System.Web.HttpRuntime.AppDomainAppPath + "upload/";
                            if (!Directory.Exists(path))
                            {
                                DirectoryInfo Directory1 = Directory.CreateDirectory(path);
                            }
                            // The file name is the cleaned product name followed by the user code
                            // with slashes stripped. A later call with the same name and code
                            // overwrites the earlier file. A null UserCode throws here.
                            string codename = value.UserCode.Replace("/", "").Replace("\\", "");
                            string FilePath = System.Web.HttpRuntime.AppDomainAppPath + @"upload/" + picname + codename + ".jpg";
                            string FilePath1 = "/upload/" + picname + codename + ".jpg";
                            // The file is written through MapPath of the virtual path and read
                            // back through AppDomainAppPath, and both resolve into the
                            // application's upload folder. Save without a format argument uses the
                            // decoded image's own encoder where one exists, and PNG otherwise.
                            img1.Save(HttpContext.Current.Server.MapPath(FilePath1));
                            img1.Dispose();
                            // The file is read back from disk, so the bytes stored below are
                            // exactly what was saved. Its length is converted to Int32 for
                            // ReadBytes.
                            FileStream fs = new FileStream(FilePath, FileMode.Open);
                            Byte[] picbyte = new Byte[fs.Length];
                            BinaryReader br = new BinaryReader(fs);
                            picbyte = br.ReadBytes(Convert.ToInt32(fs.Length));
                            br.Close();
                            //convert from base64 to jpg end
                            try
                            {
                                // The category row is keyed by the product and the image row's
                                // ClassID. An existing row has its picture replaced, and a missing
                                // one is inserted.
                                sql = "Select * from ptypecategory where PTypeID='" + EscapeSql(value.PtypeID) + "' and CategoryID='" + EscapeSql(dt1.Rows[i]["ClassID"].ToString()) + "'";
                                DataTable wdtmp = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
                                if (wdtmp.Rows.Count > 0)
                                {
                                    // '@imgData' is the parameter that Writre binds picbyte to.
                                    sql = "update ptypecategory set Picture=@imgData where PTypeID='" + EscapeSql(value.PtypeID) + "' and CategoryID='" + EscapeSql(dt1.Rows[i]["ClassID"].ToString()) + "'";
                                }
                                else
                                    sql = string.Format("insert into ptypecategory(PTypeID,CategoryID,Comment,LastModifyDate,Picture) values('{0}','{1}',1,'{2}',@imgData)", EscapeSql(value.PtypeID), EscapeSql(dt1.Rows[i]["ClassID"].ToString()), DateTime.Now.ToString());
                                // The insert sets Comment to 1 and LastModifyDate to DateTime.Now
                                // formatted in the server's culture. Failures are ignored so that
                                // the pictrue write still runs.
                                int rj = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Writre(sql, picbyte);
                            }
                            catch
                            { 
                            }
                            try
                            {
                                //插入到图片主表begin
                                string sql1 = string.Format("select * from pictrue where invid='{0}'", EscapeSql(value.PtypeID));
                                DataTable wdtable = SQLDBManger.getDbHelper(DbName).Query(sql1).Tables[0];
                                if (wdtable.Rows.Count > 0)
                                {
                                    sql1 = string.Format("update pictrue set invpic=@imgData where invid='{0}'", EscapeSql(value.PtypeID));
                                }
                                else
                                    sql1 = string.Format("insert into pictrue(invpic,invid) values(@imgData,'{0}')", EscapeSql(value.PtypeID));
                                int rj = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Writre(sql1, picbyte);
                                //插入到图片主表end
                            }
                            catch
                            { }
                        }
                        try
                        {
                            // Rewrites FullName with the same value set at the start. This runs
                            // whether or not the first row carried a picture.
                            sql = "update PType set FullName='" + EscapeSql(value.FullName) + "'" + " where PTypeID='" + EscapeSql(value.PtypeID) + "'";
                            int rh = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(sql);
                        }
                        catch 
                        { }                     
                    }
                }
                catch (Exception ex)
                {
                    // The message is captured in a local only and is not returned or logged.
                    string dd = ex.Message;
                }
            }
            catch
            { }
            // The same constant is returned on success and on every swallowed failure, so callers
            // cannot tell the outcomes apart from it.
            return "e6cc058186a0452baa446178b8e5c502"; 
        }
        /// <summary>
        /// Builds columns from the public properties of the first element's runtime type,
        /// unwrapping Nullable&lt;T&gt; to T. Each element's property values are then loaded as one
        /// row in the same column order. An empty list yields a table with no columns and no rows.
        /// An element of a different type makes GetValue throw.
        /// </summary>
        public static DataTable ToDataTable(IList list)
        {
            DataTable result = new DataTable();
            if (list.Count > 0)
            {
                PropertyInfo[] propertys = list[0].GetType().GetProperties();
                foreach (PropertyInfo pi in propertys)
                {
                    DataColumn dc = result.Columns.Add(pi.Name, Nullable.GetUnderlyingType(pi.PropertyType) ?? pi.PropertyType);
                }
                for (int i = 0; i < list.Count; i++)
                {
                    ArrayList tempList = new ArrayList();
                    foreach (PropertyInfo pi in propertys)
                    {
                        object obj = pi.GetValue(list[i], null);
                        tempList.Add(obj);
                    }
                    object[] array = tempList.ToArray();
                    // With no primary key defined, LoadDataRow always appends a new row. Passing
                    // true marks it unchanged.
                    DataRow row = result.LoadDataRow(array, true);
                }
            }
            return result;
        }
    }
}
