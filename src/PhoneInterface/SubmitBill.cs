/*
 * Wraps the database calls behind a phone interface for stock bills. It counts or reads pending
 * StockBillEntry rows, looks up bill numbers and voucher codes, and posts bills through stored
 * procedures. It also picks a bill-check procedure by bill type and edition, and stores uploaded
 * base64 images. Every method gets its helper from SQLDBManger.getDbHelper(DbName) at call time,
 * so the class shares no state between calls and needs no call order. Values placed into SQL text
 * go through EscapeSqlValue, which doubles quotes, or ToSqlNumber, which re-prints a parsed
 * integer.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Text;
using DBUtility.DBManager;
using System.Collections.Generic;
using System.Globalization;
using System.Web;
using Support;

namespace DBUtility.PhoneInterface
{
    public class SubmitBill
    {
        /// <summary>
        /// Holds no state, so one instance can serve any database name passed to its methods.
        /// </summary>
        public SubmitBill()
        { }

        /// <summary>
        /// Returns true only when StockBillEntry holds at least one Status 0 row for the stock id.
        /// A count query with no grouping returns one row, so the Rows check only guards an empty
        /// result set.
        /// </summary>
        public bool GetDaata(string DbName, string stockid)
        {
            // The constant 0 is formatted into a quoted literal. stockid is quote-doubled, so a'b
            // becomes a''b inside the literal.
            string sql = string.Format("select count(1) from StockBillEntry\twhere StockID=\'{0}\' and Status=\'{1}\'", EscapeSqlValue(stockid), 0);
            DataTable da = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            bool flag = false;
            if (da.Rows.Count > 0)
            {
                // int.Parse throws if the first column is not an integer. A count of 0 leaves flag
                // false.
                if (int.Parse(da.Rows[0][0].ToString()) > 0)
                {
                    flag = true;
                }
            }
            return flag;
        }

        /// <summary>
        /// Looks only at the Bizi value of the first matching Status 0 row and returns true when it
        /// is non-empty. A database NULL turns into an empty string through ToString, so it also
        /// gives false, as does finding no row.
        /// </summary>
        public bool fzGetDaata(string DbName, string stockid)
        {
            string sql = string.Format("select Bizi from StockBillEntry\twhere StockID=\'{0}\' and Status=\'{1}\'", EscapeSqlValue(stockid), 0);
            DataTable da = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            bool flag = false;
            if (da.Rows.Count > 0)
            {
                if (!da.Rows[0][0].ToString().Equals(""))
                {
                    flag = true;
                }
            }
            return flag;
        }

        /// <summary>
        /// Resolves To_BillNumberID for a voucher code and posts that number through
        /// Stock_p_PostingNew_App. When no row matches, the empty DataTable created above is
        /// returned without posting.
        /// </summary>
        public DataTable HHPosting(string DbName, string vchcode, string editionname)
        {
            DataTable dt_stock = new DataTable();
            DataTable dt = new DataTable();
            // Only the first row is used when several rows share the voucher code.
            dt = SQLDBManger.getDbHelper(DbName).Query(" select To_BillNumberID from STock_v_page_BillQuery where vchcode=\'" + EscapeSqlValue(vchcode) + "\'").Tables[0];
            if (dt.Rows.Count > 0)
            {
                dt_stock = SQLDBManger.getDbHelper(DbName).sql_table_billposting("Stock_p_PostingNew_App", dt.Rows[0][0].ToString(), dt_stock);
            }
            return dt_stock;
        }

        /// <summary>
        /// Same flow as HHPosting, but it posts the bill's own BillNumberID instead of
        /// To_BillNumberID.
        /// </summary>
        public DataTable Posting(string DbName, string vchcode)
        {
            DataTable dt_stock = new DataTable();
            DataTable dt = new DataTable();
            dt = SQLDBManger.getDbHelper(DbName).Query(" select BillNumberID from STock_v_page_BillQuery where vchcode=\'" + EscapeSqlValue(vchcode) + "\'").Tables[0];
            if (dt.Rows.Count > 0)
            {
                dt_stock = SQLDBManger.getDbHelper(DbName).sql_table_billposting("Stock_p_PostingNew_App", dt.Rows[0][0].ToString(), dt_stock);
            }
            return dt_stock;
        }

        /// <summary>
        /// Skips the lookup because the caller passes the bill number directly. It calls
        /// sql_table_fznetbillposting with the same procedure name as the other posting methods.
        /// </summary>
        public DataTable SOLNORENPosting(string DbName, string BILLNUMBERID)
        {
            DataTable dt_stock = new DataTable();
            dt_stock = SQLDBManger.getDbHelper(DbName).sql_table_fznetbillposting("Stock_p_PostingNew_App", BILLNUMBERID, dt_stock);
            return dt_stock;
        }

        /// <summary>
        /// Runs Check_p_TabDataSendToBillM_APP with one of two parameter shapes chosen by
        /// EditionName and passes its boolean result straight back.
        /// </summary>
        public bool FZPosting(string DbName, string stypeid, string oldvchcode, string yanshouid, string etypeid, string EditionName, string BillNumberID)
        {
            bool msgbool = false;
            if (EditionName.Contains("FZZD"))
            {
                // When EditionName contains FZZD, only BillNumberID is sent, under a parameter
                // name read from StringTable. All other arguments are ignored.
                IDataParameter[] param = new IDataParameter[1];
                param[0] = new SqlParameter(StringTable.GetString2(3068612), BillNumberID);
                msgbool = SQLDBManger.getDbHelper(DbName).IsRunProcedure("Check_p_TabDataSendToBillM_APP", param);
                return msgbool;
            }
            else
            {
                // Six named parameters are set here. InTown and Transit are sent as empty strings,
                // and BillNumberID is not used on this path.
                IDataParameter[] param = new IDataParameter[7];
                param[0] = new SqlParameter("@STypeID", stypeid);
                param[1] = new SqlParameter("@OldVchCode", oldvchcode);
                param[2] = new SqlParameter("@InTown", "");
                param[3] = new SqlParameter("@Operator", yanshouid);
                param[4] = new SqlParameter("@Transit", "");
                param[5] = new SqlParameter("@ETypeID", etypeid);
                msgbool = SQLDBManger.getDbHelper(DbName).IsRunProcedure("Check_p_TabDataSendToBillM_APP", param);
                return msgbool;
            }
        }

        /// <summary>
        /// Billtype is not read, so every call runs p_HH_YAN_BillCheck with the bill number alone.
        /// </summary>
        public bool YANHUOIsSubmitBill(string DbName, string BillNumberID, string Billtype)
        {
            IDataParameter[] param = new IDataParameter[1];
            param[0] = new SqlParameter("@BillNumberID", BillNumberID);
            bool msgbool = SQLDBManger.getDbHelper(DbName).IsRunProcedure("p_HH_YAN_BillCheck", param);
            return msgbool;
        }

        /// <summary>
        /// Like GetDaata, but also filters on KLocationID, so it reports whether one location
        /// within the stock has Status 0 entries.
        /// </summary>
        public bool GetCargoCheckDaata(string DbName, string stockid, string klocationid)
        {
            string sql = string.Format("select count(1) from StockBillEntry where StockID=\'{0}\' and KLocationID=\'{1}\' and Status=\'{2}\'", EscapeSqlValue(stockid), EscapeSqlValue(klocationid), 0);
            DataTable da = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            bool flag = false;
            if (da.Rows.Count > 0)
            {
                if (int.Parse(da.Rows[0][0].ToString()) > 0)
                {
                    flag = true;
                }
            }
            return flag;
        }

        /// <summary>
        /// Chooses a check procedure by Billtype. Type 9 runs p_HH_PD_BillCheck. Types 10, 15 and
        /// 16, the 17 to 26 set and two StringTable codes go to their own procedures. All other
        /// types run p_HH_XYPC_BillCheck and, after a successful check, edition-specific extras
        /// whose exceptions are swallowed.
        /// </summary>
        public bool IsSubmitBill(string DbName, string BillNumberID, string Billtype, string EditionName, string BillImage)
        {
            // This single BillNumberID parameter array is passed to whichever procedure the chosen
            // branch runs.
            IDataParameter[] param = new IDataParameter[1];
            param[0] = new SqlParameter("@BillNumberID", BillNumberID);
            if (Billtype != "9")
            {
                if (Billtype == "10")
                {
                    bool msgbool = SQLDBManger.getDbHelper(DbName).IsRunProcedure("p_HH_SC_BillCheck", param);
                    return msgbool;
                }
                else if (Billtype == "15" || Billtype == "16")
                {
                    bool msgbool = SQLDBManger.getDbHelper(DbName).IsRunProcedure("p_HH_XYPC_BillCheck", param);
                    return msgbool;
                }
                else if (Billtype == "17" || Billtype == "18" || Billtype == "19" || Billtype == "20" || Billtype == "21" || Billtype == "22" || Billtype == "25" || Billtype == "26")
                {
                    // For types 17 to 22, 25 and 26, the procedure result is discarded, so true
                    // comes back whenever the call does not throw. Types 23 and 24 are not in this
                    // list and fall to the default branch.
                    SQLDBManger.getDbHelper(DbName).IsRunProcedure("p_HH_SP_BillCheck", param);
                    return true;
                }
                else if (Billtype == StringTable.GetString2(3069602) || Billtype == StringTable.GetString2(3069637))
                {
                    bool msgbool = SQLDBManger.getDbHelper(DbName).IsRunProcedure("p_HH_PD_BillCheck", param);
                    return msgbool;
                }
                else
                {
                    // Default branch. A failed check returns false here, so the edition extras
                    // below only run after a successful check.
                    bool msgbool = SQLDBManger.getDbHelper(DbName).IsRunProcedure("p_HH_XYPC_BillCheck", param);
                    if (!msgbool)
                    {
                        return false;
                    }
                    // The extra procedure call runs only for the listed bill types. Any exception
                    // is caught and ignored, so it cannot change the returned value.
                    if (EditionName.Contains("garlatia"))
                    {
                        try
                        {
                            if (Billtype == "8" || Billtype == "57" || Billtype == "2" || Billtype == "32" || Billtype == "6" || Billtype == "7" || Billtype == "36" || Billtype == StringTable.GetString2(2379))
                            {
                                SQLDBManger.getDbHelper(DbName).sql_table_run(string.Format("p_testsp_1hh 7138"));
                            }
                        }
                        catch
                        { }
                    }
                    // Image branch. It first reads the StockBillInfo row with BillIndexName 100
                    // for this bill. It then decodes the uploaded image, saves it to disk, reads
                    // the file back, compresses it and writes it with an insert built from that
                    // row.
                    if (EditionName.Contains(StringTable.GetString2(3069773)))
                    {
                        string imagebillnumberid = "";
                        string imagebillcode = "";
                        string imagebillindexvalue = "";
                        try
                        {
                            // ToSqlNumber throws for a non-integer bill number. The catch then
                            // leaves the three values empty, and the upload below still runs with
                            // them.
                            string imagesql = StringTable.GetString2(3069792) + ToSqlNumber(BillNumberID) + " and BillIndexName=100";
                            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(imagesql).Tables[0];
                            if (dt.Rows.Count > 0)
                            {
                                imagebillnumberid = dt.Rows[0]["BillNumberID"].ToString();
                                imagebillcode = dt.Rows[0]["BillCode"].ToString();
                                imagebillindexvalue = dt.Rows[0]["BillIndexValue"].ToString();
                            }
                        }
                        catch
                        {
                        }
                        if (!string.IsNullOrEmpty(BillImage))
                        {
                            try
                            {
                                // Invalid base64 or bytes that are not an image throw here, and
                                // the catch below skips the upload without any signal to the
                                // caller.
                                byte[] photo = Convert.FromBase64String(BillImage);
                                System.IO.MemoryStream ms = new System.IO.MemoryStream(photo);
                                Bitmap bitmap = (Bitmap)Image.FromStream(ms);
                                // Makes sure the Content/SaveImage folder exists under the
                                // application root before anything is saved.
                                string repeImageFolder = HttpRuntime.AppDomainAppPath + "/Content/SaveImage/";
                                if (!System.IO.Directory.Exists(repeImageFolder))
                                {
                                    System.IO.Directory.CreateDirectory(repeImageFolder);
                                }
                                // yyyyMMddHHmmss produces 14 digits only, so the Replace calls
                                // change nothing.
                                string timestamp = DateTime.Now.ToString("yyyyMMddHHmmss").Replace(" ", "").Replace(":", "").Replace(@"/", "");
                                // The save uses MapPath on the virtual name, and the read uses the
                                // absolute name. Both are built from the same stamp, and the read
                                // finds the file only if both resolve to the same place.
                                string resultFilename = HttpRuntime.AppDomainAppPath + StringTable.GetString2(3070048) + timestamp + StringTable.GetString2(1288393);
                                string resultPhotoname = StringTable.GetString2(3070087) + timestamp + StringTable.GetString2(1288393);
                                bitmap.Save(HttpContext.Current.Server.MapPath(resultPhotoname));
                                bitmap.Dispose();

                                // Reads the saved file back whole, so the stored bytes are those
                                // written by Bitmap.Save rather than the uploaded bytes.
                                FileStream fs = new FileStream(resultFilename, FileMode.Open);
                                byte[] bytes = new byte[fs.Length];
                                fs.Read(bytes, 0, bytes.Length);
                                fs.Close();

                                // The compressed bytes go to Writre with the formatted insert
                                // statement. The returned length is not used.
                                byte[] compressed = CompressHelper.CompressBytes(bytes);
                                string insertsql = string.Format(StringTable.GetString2(3070122), EscapeSqlValue(imagebillnumberid), EscapeSqlValue(imagebillcode), EscapeSqlValue(imagebillindexvalue));
                                int fileLength = SQLDBManger.getDbHelper(DbName).Writre(insertsql, compressed);
                            }
                            catch
                            {
                            }
                        }
                    }
                    else if (EditionName.Contains("drarafen"))
                    {
                        // Second edition branch. It reads the same BillIndexName 100 row and calls
                        // Check_p_InterfaceRuncmImage with the bill details. It then writes the
                        // raw image bytes against the newest matching StockBill row.
                        string tempbillcode;
                        string tempcustomname;
                        string tempBillIndexValue;
                        string tempcustomvalue;

                        tempBillIndexValue = "";
                        tempcustomname = "";
                        tempbillcode = "";
                        tempcustomvalue = "";
                        //照片
                        try
                        {
                            string vchcodesql = string.Format("select BIGTypeViewName,BillNumberID,BillCode,BillIndexValue from StockBillInfo where BillNumberID={0} and BillIndexName={1}", ToSqlNumber(BillNumberID), "100");
                            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(vchcodesql).Tables[0];
                            if (dt.Rows.Count > 0)
                            {
                                // The local names do not match their columns: tempBillIndexValue
                                // holds BillNumberID, tempcustomname holds BillCode and
                                // tempbillcode holds BillIndexValue. The dictionary below depends
                                // on this mapping.
                                tempBillIndexValue = dt.Rows[0]["BillNumberID"].ToString();
                                tempcustomname = dt.Rows[0]["BillCode"].ToString();
                                tempbillcode = dt.Rows[0]["BillIndexValue"].ToString();
                                tempcustomvalue = dt.Rows[0][StringTable.GetString2(1256666)].ToString();
                            }
                            if (!string.IsNullOrEmpty(BillImage))
                            {
                                try
                                {
                                    byte[] photo = Convert.FromBase64String(BillImage);
                                    System.IO.MemoryStream ms = new System.IO.MemoryStream(photo);
                                    System.IO.BinaryReader br = new System.IO.BinaryReader(ms);
                                    // Reading ms.Length bytes from the fresh stream returns the
                                    // same bytes that were just decoded.
                                    photo = br.ReadBytes(Convert.ToInt32(ms.Length));//流转字节数

                                    Dictionary<string, object> dic = new Dictionary<string, object>();
                                    dic.Add("billnumberid", tempBillIndexValue);
                                    dic.Add("billcode", tempcustomname);
                                    dic.Add("customname", tempcustomvalue);
                                    // photopath is the BillIndexValue followed by the 14-digit
                                    // time stamp.
                                    dic.Add("photopath", tempbillcode + DateTime.Now.ToString("yyyyMMddHHmmss").Replace(" ", "").Replace(":", "").Replace(@"/", ""));
                                    // DescribeInfo is a fixed label, and latitude and longitude
                                    // are sent empty.
                                    dic.Add("DescribeInfo", "红外测温");
                                    dic.Add("BillLAT", "");
                                    dic.Add("BillLNG", "");
                                    // flag is never checked, so the image write below runs
                                    // whatever the procedure returns.
                                    bool flag = SQLDBManger.getDbHelper(DbName).sql_table_runcmImage(@"Check_p_InterfaceRuncmImage", dic);

                                    // This select is passed to Writre together with the photo
                                    // bytes. It targets the StockBill row with the latest BillDate
                                    // for this bill number and view name.
                                    vchcodesql = string.Format(@"select top 1 * from StockBill where BillNumberID = '{0}' and BIGTypeViewName = '在库船舶'  order by BillDate desc", EscapeSqlValue(tempBillIndexValue));

                                    int fileLength = SQLDBManger.getDbHelper(DbName).Writre(vchcodesql, photo);
                                }
                                catch
                                {
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                    // Reached after any edition extras whatever their outcome, so the default
                    // branch returns true once its check has succeeded.
                    return true;
                }
            }
            else
            {
                // For type 9, this edition first makes sure StockBillCgJcTicket exists before the
                // check runs. The table is keyed on BillNumberID and holds a photo path and image
                // content.
                if (EditionName.Contains("drarafen"))
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append(@"if exists (select * from sysobjects where name= 'StockBillCgJcTicket' and xtype= 'U') select 1 else select 0");
                    string msg = SQLDBManger.getDbHelper(DbName).sqltoname(sb.ToString(), 0);
                    // The existence query selects 1 or 0, and only the text "0" leads to creation.
                    if (msg == "0")
                    {
                        sb = new StringBuilder();
                        // The create statement repeats the existence test, so running it when the
                        // table already exists does nothing.
                        sb.Append(@" IF (NOT EXISTS (SELECT * FROM sysobjects WHERE type = 'U' AND name = 'StockBillCgJcTicket')) CREATE TABLE StockBillCgJcTicket ( BillNumberID INT NOT NULL,[PhotoPath] [varchar] (2000)  NULL , [PhotoContent] [image] NULL, CONSTRAINT PK_StockBillCgTicket_1 PRIMARY KEY CLUSTERED ( BillNumberID ) WITH FILLFACTOR = 90 ON [PRIMARY] , CONSTRAINT IX_StockBillCgTicket UNIQUE NONCLUSTERED ( BillNumberID ) WITH FILLFACTOR = 90 ON [PRIMARY] ) ON [PRIMARY]");
                        int value = SQLDBManger.getDbHelper(DbName).ExecuteSql(sb.ToString());
                    }
                }
                bool msgbool = SQLDBManger.getDbHelper(DbName).IsRunProcedure("p_HH_PD_BillCheck", param);
                return msgbool;
            }
        }

        /// <summary>
        /// Takes the first unaudited bill of the current month for vendor MX or HL and runs
        /// stm_p_InAndOutHousesAuditing on it. A first Status other than Success leads to a further
        /// procedure. Success returns false, and no status rows returns true.
        /// </summary>
        public bool IsAuditingBill(string DbName, string OperatorETypeID, string BillIndexType, string showReasonMx)
        {
            string sql = "";
            IDataParameter[] param = new IDataParameter[2];
            param[0] = new SqlParameter("@ETypeErpCode", OperatorETypeID);
            param[1] = new SqlParameter("@BillIndexType", BillIndexType);
            // Only 2997 selects the MX tables. Every other value selects the HL tables.
            if (BillIndexType == "2997")
            {
                sql = @"select  gmbh as BillId from stmStockBill where vender = 'MX' and state = '未审' and  gmbh in (select billid from stmInOutHouseMxBill where  vender = 'MX' and state = '未审' and DATEPART(month,gmsj)=DATEPART(month,GETDATE()) and DATEPART(year,gmsj)=DATEPART(year,getdate())) ";
            }
            else
            {
                sql = @"select  gmbh as BillId from stmStockBillHL where vender = 'HL' and state = '未审'  and  gmbh in (select billid from stmInOutHouseMxBill where  vender = 'HL' and state = '未审' and DATEPART(month,gmsj)=DATEPART(month,GETDATE()) and DATEPART(year,gmsj)=DATEPART(year,getdate())) ";
            }

            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            // Only the first returned bill is audited. An empty result throws here, because
            // Rows[0] is read without a count check.
            string tempbillnumberid = dt.Rows[0][0].ToString();
            IDataParameter[] param2 = new IDataParameter[4];
            param2[0] = new SqlParameter("@BillNumberID", tempbillnumberid);
            param2[1] = new SqlParameter("@OperatorETypeID", OperatorETypeID);
            param2[2] = new SqlParameter(StringTable.GetString2(3071697), BillIndexType);
            param2[3] = new SqlParameter("@showReasonMx", showReasonMx);
            DataTable dt_status = new DataTable();
            dt_status = SQLDBManger.getDbHelper(DbName).RunProcedure("stm_p_InAndOutHousesAuditing", param2, dt_status);
            if (dt_status.Rows.Count > 0)
            {
                if (!dt_status.Rows[0]["Status"].ToString().Equals("Success"))
                {
                    // This call uses the first parameter array, holding ETypeErpCode and
                    // BillIndexType, not the audit parameters.
                    bool msgbool = SQLDBManger.getDbHelper(DbName).IsRunProcedure(StringTable.GetString2(2480541), param);
                    return msgbool;
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 根据单据编号，反填单据号
        /// </summary>
        public string GerVchcodeById(string DbName, string billnumberid)
        {
            string vchcode = string.Empty;
            // Reverse of the lookup in Posting: maps a bill number to its voucher code. An empty
            // string is returned when no row matches.
            string sql = string.Format(@"select VchCode from STock_v_page_BillQuery where BillNumberID='{0}'", EscapeSqlValue(billnumberid));
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(sql, 0).Tables[0];
            if (dt.Rows.Count > 0)
            {
                vchcode = dt.Rows[0]["VchCode"].ToString();
            }

            return vchcode;
        }

        /// <summary>
        /// Doubles single quotes so the value stays inside a quoted SQL literal; ab'c becomes
        /// ab''c. Null passes through, and string.Format then inserts it as empty text.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Parses with the invariant culture and writes the number back. Only an optional sign,
        /// surrounding whitespace and digits pass, so " 42 " becomes 42. Text such as 42;x, null or
        /// a value beyond the long range throws.
        /// </summary>
        private static string ToSqlNumber(string value)
        {
            return long.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }
    }
}
