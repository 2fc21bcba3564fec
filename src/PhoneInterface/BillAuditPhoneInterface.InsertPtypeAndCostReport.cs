/*
 * Adds a product record sent as JSON by a mobile client, stores its images, and builds a cost
 * report query, each against a database chosen per call by name. InsertPtype deserializes the
 * request into InsertP and maps it onto the column set passed to the Atype writer. When the
 * request's UserCode matches exactly one Users row under a fixed login, it decodes each base64
 * image, writes it to a file, reads it back and stores the bytes in ATypePhoto and ATypePhoto2.
 * ToDataTable turns the image list into rows so each image is read by column name. GetCostReport
 * reads the caller's permission counters through getUserPower, then assembles SQL joining Atype to
 * part numbers from PartInfo and Bill, with QuoteSqlText quoting values spliced into the SQL text.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Model.JsonClass;
using DBUtility.DBManager;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using DBUtility;
using System.Text;
using System.Drawing;
using System.Reflection;
using System.Security.Cryptography;
using DBUtility.PhoneInterface;

namespace DBUtility.PhoneInterface
{
    internal partial class BillAuditPhoneInterface : BasePhoneInterface
    {
        /// <summary>
        /// Returns the new Atype ID only when the Users check passes; otherwise it returns an empty
        /// string even though the Atype call has already run.
        /// </summary>
        public override string InsertPtype(string DbName, string BelratorValue)
        {
            Dictionary<String, Object> hash = new Dictionary<string, Object>();
            DataTable AtypeDT = new DataTable();
            InsertP arry3 = (InsertP)JsonConvert.DeserializeObject(BelratorValue, typeof(InsertP));      
            Dictionary<String, Object> hash1 = new Dictionary<String, Object>();
            hash1.Add("Parid", arry3.Parid);
            hash1.Add("EditionName", "卡装");
            hash1.Add("TypeFullName", arry3.FullName);
            hash1.Add("CompetenceCode", "");
            hash1.Add("CompetenceOrder", "");
            hash1.Add("ShowOrder", "0.00");
            hash1.Add("Type", "3");
            hash1.Add("TypeName", arry3.FullName);
            hash1.Add("TypeCode", arry3.UserCode);
            hash1.Add("Standard", arry3.Standard);
            hash1.Add("Type1", arry3.Type);
            hash1.Add("SalePriceEdit", "");
            hash1.Add("Unit1", arry3.Unit1);
            hash1.Add("Unit2", arry3.Unit2);
            // UnitRate2 and UnitRate3 fall back to the text 1.00 when their text form is empty;
            // columns not taken from the request get fixed 0.00 or empty text.
            hash1.Add("UnitRate2", arry3.UnitRate2.ToString() == "" ? "1.00" : arry3.UnitRate2);
            hash1.Add("UnitRate3", arry3.UnitRate3.ToString() == "" ? "1.00" : arry3.UnitRate3);
            hash1.Add("SalePrice1", arry3.SalePrice1);
            hash1.Add("SalePrice2", arry3.SalePrice2);
            hash1.Add("SalePrice3", arry3.SalePrice3);
            hash1.Add("SalePrice4", arry3.SalePrice4);
            hash1.Add("AtlastSalePrice", "0.00");
            hash1.Add("CostPrice", "0.00");
            hash1.Add("BuyPrice", "0.00");
            hash1.Add("Comment", arry3.Comment);
            hash1.Add("Whole_value2", arry3.NamePy);
            hash1.Add("DefModelID", "");
            hash1.Add("SalePrice5", arry3.SalePrice5);
            hash1.Add("SalePrice6", arry3.SalePrice6);
            hash1.Add("RetailPrice", arry3.RetailPrice);
            hash1.Add("SpecialPrice", "0.00");
            hash1.Add("SupplierID", "0.00");
            hash1.Add("UseCnt", "0.00");
            hash1.Add("DiscountRate", "0.00");
            hash1.Add("Whole_value1", "");
            hash1.Add("PictureFile1", "0.00");
            hash1.Add("LowSalePrice", arry3.LowSalePrice);
            hash1.Add("SpecialPrice1", "0.00");
            hash1.Add("SpecialPrice2", "0.00");
            hash1.Add("SpecialPrice3", "0.00");
            hash1.Add("SpecialPrice4", "0.00");
            hash1.Add("SpecialPrice5", "0.00");
            hash1.Add("IFCost", "");
            hash1.Add("JInPrice1", "");
            hash1.Add("JInPrice2", "");
            hash1.Add("JInPrice3", "");
            hash1.Add("JInPrice4", "");
            hash1.Add("Cost2", "");
            hash1.Add("Cost3", "");
            hash1.Add("CardNo", "");
            hash1.Add("CardCnt", "0.00");
            hash1.Add("CardInput", "0.00");
            hash1.Add("CardYouMoney", "0.00");
            hash1.Add("Rate1", "0.00");
            hash1.Add("Rate2", "0.00");
            hash1.Add("Rate3", "0.00");
            hash1.Add("Rate4", "0.00");

            string atypeID = "";
            // The table returned by the Atype call is copied, and the first cell of its first row
            // is later read as the ID returned to the caller.
            AtypeDT = SQLDBManger.getDbHelper(DbName).sql_table_cm13("Atype", AtypeDT, hash1).Copy();
            // The lookup matches userkey against the request's UserCode, quoted by QuoteSqlText,
            // and logid against a fixed literal.
            string strsql = string.Format(@"Select userkey , userid , userlogid , username , userpassword from Users where userkey = {0} and logid = {1}"
                                                , QuoteSqlText(arry3.UserCode),"'demo01'");
            DataTable Users = SQLDBManger.getDbHelper(DbName).Query(strsql).Tables[0];
            // Images are stored only when exactly one row matches; zero or several matches skip
            // them all and leave the returned ID empty.
            if (Users.Rows.Count == 1)
            {
                atypeID = AtypeDT.Rows[0][0].ToString();

                DataTable Images = new DataTable();
                // The loop reads the PictureFile and Num columns by name, so the image element
                // type needs properties with those names; an empty list yields no rows, so nothing
                // is stored.
                Images = ToDataTable(arry3.ImageList);
                int sum = Images.Rows.Count;
                for (int i = 0; i < Images.Rows.Count; i++)
                {
                    // Entries whose PictureFile is blank after trimming are skipped, but their
                    // index still counts toward the numeric suffix of later file names.
                    if (!string.IsNullOrEmpty(Images.Rows[i]["PictureFile"].ToString().Trim()))
                    {
                        // Invalid base64 or bytes that are not an image throw here, and the
                        // exception ends the whole call.
                        byte[] imageBytes = Convert.FromBase64String(Images.Rows[i]["PictureFile"].ToString().Trim());
                        MemoryStream ms = new MemoryStream(imageBytes);
                        Bitmap bitmap = (Bitmap)System.Drawing.Image.FromStream(ms);
                        string path = HttpRuntime.AppDomainAppPath + "ImageFile";
                        if (!Directory.Exists(path))
                        {
                            DirectoryInfo dir_info = Directory.CreateDirectory(path);
                        }

                        // The name joins the ImageFile prefix, SafeFileName of FullName plus
                        // UserCode, and the one-based index, so the first image's name ends in
                        // 1.bmp and a later request for the same item reuses that name.
                        string safeName = PhoneBillAuditService.SafeFileName(arry3.FullName + arry3.UserCode);
                        string file_name = HttpRuntime.AppDomainAppPath + "ImageFile" + safeName + (i + 1) + ".bmp";

                        string strsql4 = "ImageFile" + safeName + (i + 1) + ".bmp";
                        // The bitmap is saved under the MapPath of the relative name and disposed
                        // before the file is reopened.
                        bitmap.Save(HttpContext.Current.Server.MapPath(strsql4));
                        bitmap.Dispose();


                        // The bytes stored in the database are read back from the path built from
                        // the application root, so they are the saved file's content rather than
                        // the decoded upload.
                        FileStream fs = new FileStream(file_name, FileMode.Open);
                        Byte[] btye_array = new byte[fs.Length];
                        BinaryReader br = new BinaryReader(fs);
                        btye_array = br.ReadBytes(Convert.ToInt32(fs.Length)); //将流读入到字节数组中
                        br.Close();
                        try
                        {
                            // ATypePhoto is keyed by the item ID and Seq equal to the image's Num;
                            // an existing row gets its Photo replaced, otherwise a row is inserted
                            // with SortNo set to the current time's text, and the bytes travel
                            // through the Photo parameter of Writre.
                            string sqlAtypePhoto = string.Format(@"select ID from ATypePhoto where ATypeId = {0} and Seq = {1}",atypeID,QuoteSqlText(Images.Rows[i]["Num"].ToString()));
                            DataTable xx = SQLDBManger.getDbHelper(DbName).Query(sqlAtypePhoto).Tables[0];
                            if (xx.Rows.Count>0)
                            {
                                sqlAtypePhoto = string.Format("update ATypePhoto set Photo = @Photo where ATypeId = '{0}' and Seq = {1}",atypeID, QuoteSqlText(Images.Rows[i]["Num"].ToString()));
                            }
                            else
                                sqlAtypePhoto = string.Format(@"insert into ATypePhoto(ATypeID,Seq,SortNo,Photo) values('{0}',{1},'{2}',@Photo)", atypeID, QuoteSqlText(Images.Rows[i]["Num"].ToString()),DateTime.Now.ToString());
                            int k = SQLDBManger.getDbHelper(DbName).Writre(sqlAtypePhoto, btye_array);
                        }
                        catch
                        {
                            throw;
                        }
                        //insert to Atypephoto2

                        try
                        {
                            // ATypePhoto2 is searched with Seq equal to Num minus one, so Num 2 is
                            // looked up as Seq 1; Num must parse as an integer or int.Parse
                            // throws.
                            string Atypephoto2 = string.Format(@"select ID from ATypePhoto2 where ATypeId = '{0}' and Seq = {1}",atypeID,int.Parse(Images.Rows[i]["Num"].ToString().Trim())-1);
                            DataTable DTPhoto2 = SQLDBManger.getDbHelper(DbName).Query(Atypephoto2).Tables[0];
                            if (DTPhoto2.Rows.Count>0)
                            {
                                Atypephoto2 = string.Format("update ATypePhoto2 set Photo = @Photo where ID = {0}",DTPhoto2.Rows[0]["ID"].ToString().Trim());
                                int ss = SQLDBManger.getDbHelper(DbName).Writre(Atypephoto2, btye_array);
                            }
                            else
                            {
                                // A new ATypePhoto2 row is inserted, its ID is then taken as the
                                // largest id in that table, and an ATypePhoto row linking Seq (Num
                                // minus one) to that PhotoID2 is added.
                                Atypephoto2 = string.Format(@"insert into ATypePhoto2(ATypeID,Photo) values('{0}',@Photo)",atypeID);
                                int ss = SQLDBManger.getDbHelper(DbName).Writre(Atypephoto2, btye_array);

                                int PhotoMaxid = 0;
                                string sqlMaxid = @"select max(id) from ATypePhoto2";
                                DataTable DTMaxid = SQLDBManger.getDbHelper(DbName).Query(sqlMaxid).Tables[0];
                                if (DTMaxid.Rows.Count > 0 )
                                {
                                    PhotoMaxid = int.Parse(DTMaxid.Rows[0][0].ToString());
                                }
                                else
                                {
                                    PhotoMaxid++;                                
                                }
                                Atypephoto2 = string.Format(@"insert into ATypePhoto(ATypeID,Seq,PhotoID2) values('{0}', '{1}', '{2}')", atypeID, int.Parse(Images.Rows[i]["Num"].ToString().Trim())-1, PhotoMaxid);
                                int ssP = SQLDBManger.getDbHelper(DbName).Writre(Atypephoto2, btye_array);
                            }
                        }
                        catch
                        {
                            throw;
                        }
                    }
                }
               
            }
            return atypeID;
        }
        /// <summary>
        /// Wraps the text form of value in single quotes and doubles any embedded quote, so O'Brien
        /// becomes 'O''Brien' and null becomes two quotes with nothing between.
        /// </summary>
        private static string QuoteSqlText(object value)
        {
            return "'" + Convert.ToString(value).Replace("'", "''") + "'";
        }
        /// <summary>  
        /// 转换集合为DataTable  
        /// </summary>  
        public static DataTable ToDataTable(IList list)  
        {
            // Columns come from the public properties of the first element's runtime type, with
            // nullable types unwrapped to their underlying type; every element is read with those
            // same PropertyInfo objects, so an element of another type fails in GetValue.
            DataTable result = new DataTable();
            if (list.Count > 0)
            {
                PropertyInfo[] propertys = list[0].GetType().GetProperties();
                foreach (PropertyInfo pi in propertys)
                {
                    result.Columns.Add(pi.Name, Nullable.GetUnderlyingType(pi.PropertyType) ?? pi.PropertyType);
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
                    // LoadDataRow with true adds each row already accepted, in list order; an
                    // empty list returns a table with no columns and no rows.
                    result.LoadDataRow(array, true);
                }
            }
            return result;
        }
        /// <summary>
        /// Returns Atype rows for the requested item and its direct children, each left-joined to
        /// part numbers reachable through Bill under the caller's permissions.
        /// </summary>
        public override DataTable GetCostReport(string DbName, string STypeid, string StartTime, string EndTime, string Etypeid_, string ATypeID_, string loginid)
        {
            // getUserPower fills the shared permission fields by reference; only ANum is read in
            // this method.
            getUserPower(DbName, loginid, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            StringBuilder sb = new StringBuilder();
            string strwhere = "";
            string fed, atypepower = "";
            // The fixed administrator login sees every row; for others, ANum of 0 turns the inner
            // filter into 1=0, so the join finds nothing and the part columns come back null,
            // while a nonzero ANum limits Bill rows to items listed in AtypeLimit for that login.
            if (Convert.ToBoolean(loginid == "系统管理员"))
            {
                atypepower = "  1 = 1";
                strwhere = "";
            }
            else
            {
                if (Convert.ToString(ANum) == "0")
                {
                    atypepower = "  1=0 ";
                    strwhere = "";
                }
                else
                {
                    atypepower = " 1=1 ";
                    strwhere = " and a.AtypeID in (Select AtypeID from AtypeLimit where LoginID = " + QuoteSqlText(loginid) + ")";
                }
            }
            // An empty ATypeID_ becomes an IN subquery over the admin database's lookup filtered
            // by the current database name; otherwise it becomes an equality, so 00001 yields =
            // '00001'. The same fragment filters both the inner Bill rows and the outer AtypeID or
            // ParID match.
            if (Convert.ToBoolean(ATypeID_ == ""))
            {
                ATypeID_ = " in(Select BDLInfo4 from admin..koubei_Admin_db where dbname=db_name())";
            }
            else
            {
                ATypeID_ = " = " + QuoteSqlText(ATypeID_);
            }
            // DISTINCT on both levels removes repeated join rows, and the final ordering returns
            // results sorted by atypeid.
            sb.Append("  Select distinct a.AtypeID, a.ParID, a.Whole_value3, a.Type, a.CompetenceCode, a.TypeCode, a.TypeName as TypeName, a.TypeFullName, a.UnitRate2 as UnitRate2,a.UnitRate3, a.Unit1, a.Unit2,a.Unit3,b.parid as partID,b.num from atype  a left join ");
            sb.Append(" (SELECT distinct a.Partid parid,a.num num");
            sb.Append(" FROM  PartInfo a Left Join Bill b On a.ProjectNO=b.ProjectNO");
            sb.Append(" Where ( " + atypepower + " ) and b.AtypeID " + ATypeID_ + " " + strwhere);
            sb.Append(" )b on a.partid=b.parid where a.AtypeID " + ATypeID_ + " or a.ParID " + ATypeID_ + " Order By a.atypeid  ");
            return DBManager.SQLDBManger.getDbHelper(DbName).Query(sb.ToString()).Tables[0];
        }
    }
}
