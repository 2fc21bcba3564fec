/*
 * Serves phone-client requests through a per-database helper obtained with
 * DBManager.SQLDBManger.getDbHelper(DbName): it fetches a bill code through a stored procedure,
 * lists product rows with an update flag, and edits a product record. The edit path reads a JSON
 * payload and runs two usage checks, either of which can end it early. It then applies
 * field-by-field updates and assigns a number taken from a stored procedure. Finally it may save
 * an uploaded image and store its compressed bytes as an attachment row. Values from the payload
 * that go into the edit method's SQL text pass through EscapeSql.
 */
#define TRACE
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Newtonsoft.Json;
using Model.JsonClass;
using DBUtility.DBManager;

namespace DBUtility.PhoneInterface
{
    internal partial class SolnoRenPhoneInterface : BasePhoneInterface
    {
        public SolnoRenPhoneInterface() { }

        #region 生产扫描 - 获取单据号
        public override DataTable GetGetBillCodeFromGrasp(string DbName, string LoginID, string nWork, string BillType, string oldBillCode, string BillDate)
        {
            // Starts as an empty table, so a failed procedure call returns an empty table instead
            // of null; the catch below swallows every exception.
            DataTable Tb_de = new DataTable();
            Dictionary<String, Object> paramerer = new Dictionary<String, Object> {
                { "nWork",nWork },
                { "BillType", BillType },
                { "BillDate", BillDate },
                { "oldBillCode",oldBillCode },
                { "RETURN_VALUE","" }
            };
            try
            {
                // Copy returns a separate DataTable with the same structure and rows, so the
                // caller holds its own instance rather than the helper's.
                Tb_de = DBManager.SQLDBManger.getDbHelper(DbName).sql_table_GetBillCode("s_JsonMobile_U4_BasicInterface_GetGetBillCodeFromGrasp", Tb_de, paramerer).Copy();
            }
            catch (Exception)
            {

            }

            return Tb_de; 
        }
        #endregion

        #region Android获取列表接口
        public override DataSet GetListBySignType(string DbName, string strWhere, string SignType)
        {
            string OutTable = "";
            // Picks the source for the FROM clause: "Unary" gives AllPType and "SerialType" gives
            // AllSerialPType; any other value leaves OutTable empty.
            if (SignType == "Unary")
            {
                OutTable = "AllPType";
            }
            else if (SignType == "SerialType")
            {
                OutTable = "AllSerialPType";
            }
            else
            { }

            StringBuilder strSql = new StringBuilder();
            strSql.Append("declare @modelDate varchar(20) ");
            // @modelDate receives the newest LastUpdate among t_PType rows whose SignType is 1 or
            // 9, and stays null when there are none.
            strSql.Append("select top 1 @modelDate=LastUpdate from t_PType where SignType in (1,9) order by LastUpdate desc ");
            // IsUpdate compares @modelDate with the quoted text as varchar values; a null
            // @modelDate makes the comparison unknown, so every row gets 0.
            strSql.Append("select *,IsUpdate=case when @modelDate>'{0}' then 1 else 0 end from (" + OutTable);
            // A blank or whitespace-only filter adds no WHERE; otherwise strWhere is appended
            // verbatim inside the derived table.
            if (strWhere.Trim() != "")
            {
                strSql.Append(" where " + strWhere);
            }
            // SQL Server requires the alias Table_K on the derived table; rows come back newest
            // first.
            strSql.Append(") Table_K order by LastUpdate desc");
            return DBManager.SQLDBManger.getDbHelper(DbName).Query(strSql.ToString());
        }
        #endregion

        #region 修改商品

        /// <summary>
        /// Returns a message string instead of throwing for database failures; the three early
        /// outcomes are "referenced", "used" and the success or failure text.
        /// </summary>
        public override string UpdatePtype(string DbName, string BelratorValue)
        {
            string json = "";
            Dictionary<String, Object> paramerer = new Dictionary<String, Object>();
            // Deserialization sits outside the try, so malformed JSON throws to the caller instead
            // of producing the failure message.
            UpdateP mode = (UpdateP)JsonConvert.DeserializeObject(BelratorValue, typeof(UpdateP));

            try
            {

                // Any t_Organization row of type '1' with this ManagerCode and PTypeID stops the
                // edit before any update runs.
                string cmdText = string.Concat("select count(1) from t_Organization where OrganizationType='1' and ManagerCode='", EscapeSql(mode.UserCode), "' and PTypeID='", EscapeSql(mode.PtypeID), "'");
                DataTable dt = SQLDBManger.getDbHelper(DbName).Query(cmdText).Tables[0];
                if (int.Parse(dt.Rows[0][0].ToString()) > 0)
                {
                    return "当前商品已被引用";
                }
                else
                {

                    // A second guard: any matching t_hashtable row also returns early with nothing
                    // changed.
                    cmdText = string.Concat("select count(1) from t_hashtable where OVCode='", EscapeSql(mode.PtypeID), "' and PTypeID='", EscapeSql(mode.PtypeID), "'");
                    dt = SQLDBManger.getDbHelper(DbName).Query(cmdText).Tables[0];
                    if (int.Parse(dt.Rows[0][0].ToString()) > 0)
                    {
                        return "当前商品已被使用";
                    }
                    else
                    {
                    }
                    // Each of UserCode, FullName and Barcode is written only when non-empty, and
                    // each UPDATE touches every t_Organization row with this PTypeID.
                    if (mode.UserCode.ToString() == "")
                    { }
                    else
                    {
                        cmdText = string.Concat("Update t_Organization set  ManagerCode='", EscapeSql(mode.UserCode), "' where PTypeID='", EscapeSql(mode.PtypeID), "' ");
                        int rows = SQLDBManger.getDbHelper(DbName).ExecuteSql(cmdText);
                    }

                    if (mode.FullName.ToString() == "")
                    { }
                    else
                    {
                        cmdText = string.Concat("Update t_Organization set  FullName='", EscapeSql(mode.FullName), "' where PTypeID='", EscapeSql(mode.PtypeID), "' ");
                        int rows = SQLDBManger.getDbHelper(DbName).ExecuteSql(cmdText);
                    }

                    if (mode.Barcode.ToString() == "")
                    { }
                    else
                    {
                        cmdText = string.Concat("Update t_Organization set  Barcode='", EscapeSql(mode.Barcode), "' where PTypeID='", EscapeSql(mode.PtypeID), "' ");
                        int rows = SQLDBManger.getDbHelper(DbName).ExecuteSql(cmdText);
                    }
                    try
                    {
                        // The procedure call with W = "GetUsingNumber" yields a table whose first
                        // cell becomes OrganizationID, set only on the row where Orders = 1.
                        paramerer = new Dictionary<String, Object> {
                        { "W", "GetUsingNumber" },
                        { "RETURN_VALUE", "" }
                    };
                        DataTable Tb_de = new DataTable();
                        Tb_de = SQLDBManger.getDbHelper(DbName).sql_table_updatebtype("s_SugarInterface", Tb_de, paramerer).Copy();

                        // An empty result makes Rows[0] throw, which lands in the inner catch;
                        // field updates already executed above are not undone here.
                        cmdText = string.Concat("Update t_Organization set  OrganizationID='", Tb_de.Rows[0][0].ToString(), "' where PTypeID='", EscapeSql(mode.PtypeID), "' and Orders=1");
                        int rows = SQLDBManger.getDbHelper(DbName).ExecuteSql(cmdText);

                        if (!string.IsNullOrEmpty(mode.Img))
                        {

                            // Img must be Base64 text; invalid text throws FormatException and
                            // ends in the inner catch with the failure message.
                            byte[] by = Convert.FromBase64String(mode.Img);
                            System.IO.MemoryStream ms = new System.IO.MemoryStream(by);

                            System.Drawing.Bitmap img = (System.Drawing.Bitmap)System.Drawing.Image.FromStream(ms);

                            string path = System.Web.HttpRuntime.AppDomainAppPath + "\\" + ConfigSUGARMessage.UploadPicturePath;
                            if (!System.IO.Directory.Exists(path))//如果不存在就创建文件夹
                            { 
                                System.IO.DirectoryInfo di = System.IO.Directory.CreateDirectory(path);
                            }
                            // The file name is FullName followed directly by UserCode, with no
                            // extension; GetFileName keeps only the last path segment, e.g. "Tea"
                            // and "A01" give "TeaA01".
                            string svpath = System.Web.HttpRuntime.AppDomainAppPath + "\\" + ConfigSUGARMessage.UploadPicturePath + "\\" + System.IO.Path.GetFileName(mode.FullName.ToString() + mode.UserCode.ToString());
                            string ssvpath = string.Format("{0}\\{1}", ConfigSUGARMessage.UploadPicturePath, System.IO.Path.GetFileName(mode.FullName.ToString() + mode.UserCode.ToString()));
                            // The image is saved through MapPath of the relative path, then reread
                            // below from svpath, which is built from AppDomainAppPath.
                            img.Save(System.Web.HttpContext.Current.Server.MapPath(ssvpath));
                            img.Dispose();

                            System.IO.FileStream sirFile = new System.IO.FileStream(svpath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
                            Byte[] imgBytees = new Byte[(int)sirFile.Length];
                            int readCount = 0;
                            // Read may return fewer bytes than requested, so the loop accumulates
                            // them; a return of 0 or less stops it early.
                            while (readCount < imgBytees.Length)
                            {
                                int n = sirFile.Read(imgBytees, readCount, imgBytees.Length - readCount);
                                if (n <= 0) break;
                                readCount += n;
                            }
                            sirFile.Close();
                            // The compressed bytes, not the raw file, are what the attachment
                            // stores.
                            byte[] compressBytees = CompressHelper.CompressBytes(imgBytees);

                            // Selects null only to test whether the attachment row exists, without
                            // fetching the stored bytes; one or more rows means update, none means
                            // insert.
                            cmdText = string.Format(" select null AttchMent_ from t_Attachment WHERE ObjectRowId='{0}' and ObjectType='{1}'  ", EscapeSql(mode.PtypeID), "t_Organization");
                            DataTable dt1 = SQLDBManger.getDbHelper(DbName).Query(cmdText).Tables[0];
                            if (dt1.Rows.Count > 0)
                            {
                                cmdText = string.Format(" update t_Attachment set AttchMent_=@AttchMent_ WHERE ObjectRowId='{0}' and ObjectType='{1}'  ", EscapeSql(mode.PtypeID), "t_Organization");
                            }
                            else
                                cmdText = string.Format("INSERT INTO [t_Attachment] ([ObjectRowId],[ObjectType],[AttchCode],[AttchMent_],[AttchName],[AttchName_Snd],[AttchSuffix],[AttchPath],[Remark],[CheckID],[Checker],[CheckDate],[Operator],[OperDate],[LastUpdate],[RCode]) VALUES ('{0}','{1}','WD001',@AttchMent_,'{0}','','png','','','{2}','WD001','{3}',NULL,NULL,getdate(),NULL)", EscapeSql(mode.PtypeID), "t_Organization", 1, System.DateTime.Now.ToString());
                            // The compressed bytes are passed with SQL text that names the
                            // @AttchMent_ placeholder.
                            int rowsdd = SQLDBManger.getDbHelper(DbName).Writre(cmdText, compressBytees);
                        }


                        json = "修改成功";
                    }
                    catch
                    {
                        json = "修改失败";
                    }
                }
            }
            catch
            {
                // Catches failures from the two checks and the field updates, which the inner try
                // does not cover.
                json = "修改失败";
            }
            return json;
        }
        #endregion

        /// <summary>
        /// Doubles single quotes so a value stays inside its SQL literal, e.g. O'Neil becomes
        /// O''Neil; null is returned as null, and string.Concat then treats it as an empty string.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
