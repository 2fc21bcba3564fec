/*
 * Serves a phone client's data requests against a database picked by name through
 * SQLDBManger.getDbHelper(DbName). It fetches a bill code through a named database routine and
 * lists rows from v_ProductionAuditBillCount filtered by sign type. It also updates a product
 * record from a JSON payload. That update runs in a fixed order: conflict checks, then per-field
 * updates, then BTypeID, then an optional picture saved to disk and stored compressed in
 * tempTemplateTable. EscapeSqlLiteral quotes the values that are spliced into SQL text.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using Model.JsonClass;
using System.Collections.Generic;
using DBUtility.DBManager;
using Model;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Web;
using Newtonsoft.Json;
using System.Net.NetworkInformation;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.GZip;

namespace DBUtility.PhoneInterface
{
    partial class ReportPhoneInterface : BasePhoneInterface
    {
        public ReportPhoneInterface()
        { }

        /// <summary>
        /// Parameters go to the routine by dictionary key, with ReMark sent as an empty string;
        /// DataTable.Copy returns a new table holding the routine's result.
        /// </summary>
        public override DataTable GetGetBillCodeFromGrasp(string DbName, string LoginID, string nWork, string BillType, string oldBillCode, string BillDate)
        {
            DataTable dt = new DataTable();
            Dictionary<string, object> hashtable = new Dictionary<string, object>();
            hashtable["nWork"] = nWork;
            hashtable["BillType"] = BillType;
            hashtable["BillDate"] = BillDate;
            hashtable["oldBillCode"] = oldBillCode;
            hashtable["ReMark"] = "";
            dt = SQLDBManger.getDbHelper(DbName).sql_table_GetBillCode("GetBillCodeFromGrasp", dt, hashtable).Copy();
            return dt;
        }

        public override DataSet GetListBySignType(string DbName, string strWhere, string SignType)
        {
            // "ALL" adds an always-true condition and "-2" an always-false one, so the query
            // returns no rows; any other value adds no condition.
            string Wheres = "";
            if (SignType == "ALL")
            {
                Wheres = " and 1=1 ";
            }
            else if (SignType == "-2")
            {
                Wheres = " and 1=0 ";
            }
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select ");
            strSql.Append(" * ");
            strSql.Append(" FROM dbo.v_ProductionAuditBillCount where 1=1 " + Wheres);
            // strWhere must not be null; blank or whitespace adds nothing, otherwise it is
            // appended verbatim after "and".
            if (!strWhere.Trim().Equals(""))
            {
                strSql.Append(" and " + strWhere);
            }
            // BillDate is converted to DATETIME so rows sort by date rather than as text; equal
            // dates fall back to BillCode descending.
            strSql.Append(" ORDER BY CONVERT(DATETIME,BillDate) DESC  , BillCode desc");
            strSql.Append("  ");
            return SQLDBManger.getDbHelper(DbName).Query(strSql.ToString());
        }

        /// <summary>
        /// 拉毛单修改保存
        /// </summary>
        /// <param name="BelratorValue">UpdateP</param>
        public override string UpdatePtype(string DbName, string BelratorValue)
        {
            string SuccessStr = "";
            Dictionary<string, object> hashtable = new Dictionary<string, object>();
            // Deserialization runs before the try, so malformed JSON propagates to the caller
            // instead of returning "保存失败！".
            UpdateP UpdatePObject = (UpdateP)JsonConvert.DeserializeObject(BelratorValue, typeof(UpdateP));
            try
            {
                // Counts active products (isStop=0), other than this one, that already use the
                // requested UserCode; any match returns the conflict message before anything is
                // written.
                string Sql_ = "SELECT COUNT(1) FROM PType where UserCode='" + EscapeSqlLiteral(UpdatePObject.UserCode) + "' and isStop=0 and PTypeID!='" + EscapeSqlLiteral(UpdatePObject.PtypeID) + "'";
                DataTable ServerData = SQLDBManger.getDbHelper(DbName).Query(Sql_).Tables[0];
                if (int.Parse(ServerData.Rows[0][0].ToString()) > 0)
                {   
                    return "与现有款号冲突！";
                }
                Sql_ = "SELECT COUNT(1) FROM PType where UserCode='" + EscapeSqlLiteral(UpdatePObject.PtypeID) + "' and isStop=0 and PTypeID!='" + EscapeSqlLiteral(UpdatePObject.PtypeID) + "'";
                ServerData = SQLDBManger.getDbHelper(DbName).Query(Sql_).Tables[0];
                if (int.Parse(ServerData.Rows[0][0].ToString()) > 0)
                {   
                    return "与现有款号冲突！";
                }

                // Each field gets its own update only when non-empty, so an empty string keeps the
                // stored value; a null field throws on ToString and the outer catch returns
                // "保存失败！".
                if (!UpdatePObject.UserCode.ToString().Equals(""))
                {
                    Sql_ = "update PType set UserCode='" + EscapeSqlLiteral(UpdatePObject.UserCode) + "' where PtypeId='" + EscapeSqlLiteral(UpdatePObject.PtypeID) + "'";
                    int k = SQLDBManger.getDbHelper(DbName).ExecuteSql(Sql_);
                }
                if (!UpdatePObject.FullName.ToString().Equals(""))
                {
                    Sql_ = "update PType set FullName='" + EscapeSqlLiteral(UpdatePObject.FullName) + "' where PtypeId='" + EscapeSqlLiteral(UpdatePObject.PtypeID) + "'";
                    int k = SQLDBManger.getDbHelper(DbName).ExecuteSql(Sql_);
                }
                if (!UpdatePObject.Barcode.ToString().Equals(""))
                {
                    Sql_ = "update PType set Barcode='" + EscapeSqlLiteral(UpdatePObject.Barcode) + "' where PtypeId='" + EscapeSqlLiteral(UpdatePObject.PtypeID) + "'";
                    int k = SQLDBManger.getDbHelper(DbName).ExecuteSql(Sql_);
                }
                // Exceptions from here on hit the empty catch, so the field updates above stay
                // committed and the method returns an empty string.
                try
                {
                    hashtable = new Dictionary<string, object>();
                    hashtable["PType"] = "PType";
                    hashtable["BTypeID_"] = "";
                    DataTable dt = new DataTable();
                    dt = SQLDBManger.getDbHelper(DbName).sql_table_updatebtype("BillBodyPtype_", dt, hashtable).Copy();
                    // The first cell of the routine's result becomes BTypeID; an empty result
                    // throws into the inner catch.
                    Sql_ = "update PType set BTypeID='" + dt.Rows[0][0].ToString() + "' where PtypeId='" + EscapeSqlLiteral(UpdatePObject.PtypeID) + "'";
                    int k = SQLDBManger.getDbHelper(DbName).ExecuteSql(Sql_);
                    //判断是否包含图片数据
                    if (!string.IsNullOrEmpty(UpdatePObject.Img))
                    {
                        //base64字符串转成图片 并且压缩
                        byte[] arr = Convert.FromBase64String(UpdatePObject.Img);
                        MemoryStream ms = new MemoryStream(arr);
                        // Bytes that are not a decodable image throw here and end in the inner
                        // catch, after BTypeID has already been written.
                        Bitmap bmp = (Bitmap)System.Drawing.Image.FromStream(ms);
                        //图片保存至服务器
                        string saveFilePath = HttpRuntime.AppDomainAppPath + "Files" + "\\ProductManage" + "\\" + "ProductPicture" + "\\";
                        if (!Directory.Exists(saveFilePath))
                        {
                            DirectoryInfo dir_ = Directory.CreateDirectory(saveFilePath);
                        }
                        // The file name is FullName + UserCode + ".jpg", e.g. "Coat" and "A01"
                        // give "CoatA01.jpg"; Path.GetFileName keeps only its last path segment.
                        // The file is saved through MapPath and read back from filePath.
                        string filePath = System.Web.HttpRuntime.AppDomainAppPath + "Files" + "\\ProductManage" + "\\" + "ProductPicture" + "\\" + Path.GetFileName(UpdatePObject.FullName + UpdatePObject.UserCode + ".jpg");
                        string writeToDbFilePath = string.Format(@"Files\ProductManage\ProductPicture\{0}", Path.GetFileName(UpdatePObject.FullName + UpdatePObject.UserCode + ".jpg"));
                        bmp.Save(HttpContext.Current.Server.MapPath(writeToDbFilePath));//保存到服务器指定路径
                        bmp.Dispose();
                        //图片写入数据库 
                        FileStream FileStreamObject = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                        //文件读取到byte[]
                        byte[] arr_ = new byte[FileStreamObject.Length];
                        // A single Read call fills the buffer sized to the file length.
                        FileStreamObject.Read(arr_, 0, arr_.Length);
                        FileStreamObject.Close();
                        //压缩
                        byte[] Compress = CompressHelper.CompressBytes(arr_);
                        // A picture row is keyed by Template "ProductPicture", TYPEID = product id
                        // and DownTime 1; an existing row gets its CONTENT replaced, otherwise a
                        // row is inserted with the current local time as Edittime. In both cases
                        // the bytes go in through the @CONTENT parameter.
                        string SearchImgString = string.Format(@"select 1  from tempTemplateTable where DownTime='{2}' and TYPEID='{1}' and Template='{0}'", "ProductPicture", EscapeSqlLiteral(UpdatePObject.PtypeID), 1);
                        DataTable SearchImg = SQLDBManger.getDbHelper(DbName).Query(SearchImgString).Tables[0];
                        if (SearchImg.Rows.Count > 0)
                        {
                            SearchImgString = string.Format(@"update tempTemplateTable set CONTENT=(@CONTENT) where DownTime='{2}' and TYPEID='{1}' and Template='{0}'", "ProductPicture", EscapeSqlLiteral(UpdatePObject.PtypeID), 1);
                        }
                        else
                            SearchImgString = string.Format(@"insert into tempTemplateTable(template,TYPEID,DownTime,Edittime,CONTENT) values('{0}','{1}','{2}','{3}',(@CONTENT))", "ProductPicture", EscapeSqlLiteral(UpdatePObject.PtypeID), 1, DateTime.Now.ToString());
                        int ServerData_I = SQLDBManger.getDbHelper(DbName).Writre(SearchImgString, Compress);
                    }
                    // Reached only when every step above succeeded, with or without a picture.
                    SuccessStr = "保存成功";
                }
                catch
                {

                }
            }
            catch
            {
                // Covers the conflict queries and the field updates.
                SuccessStr = "保存失败！";
            }
            return SuccessStr;
        }

        /// <summary>
        /// Doubles each single quote so the value fits inside a '…' literal, e.g. O'Neil becomes
        /// O''Neil; null stays null, which string concatenation turns into an empty string.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
