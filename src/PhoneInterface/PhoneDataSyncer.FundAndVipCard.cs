/*
 * Builds two report queries and registers a member card for the phone interface, sending each
 * statement to the helper that DBManager.SQLDBManger.getDbHelper returns for the given database
 * name. The SQL is assembled by joining text fragments from StringTable with request values. Every
 * request value in these methods first passes through EscapeSqlQuote, which doubles its single
 * quotes. GetATypeTotalDetailList relies on getUserPower filling the shared ANum field before it
 * picks an access filter, then runs two queries in order: the first fills the caller's dtTotal,
 * and the second is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.IO;
using Model;
using Support;

namespace DBUtility.PhoneInterface
{
   internal partial class PhoneDataSyncer:ReportPhoneInterface
    {
        public override DataTable GetATypeTotalDetailList(string DbName, string BeginDate, string EndDate, string STypeID_, string ATypeID_, string UserID, ref DataTable dtTotal)
        {
            // getUserPower fills the shared fields PNum through ENum by reference. Only ANum is
            // read here, so it must be set for this user before the branch below runs.
            getUserPower(DbName, UserID,ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            StringBuilder strSql = new StringBuilder();
            
            string auid = "";
            string ksql = "";

            // There are three cases. A UserID equal to one fixed table string, or an ANum equal to
            // another, gets the same auid and no extra filter. Any other user gets a different
            // auid and a ksql filter that carries the escaped UserID and is appended to both
            // queries.
            if (UserID == StringTable.GetString2(28461))
                auid = StringTable.GetString2(2149973);
            else if (ANum == StringTable.GetString2(13187))
                auid = StringTable.GetString2(2149973);
            else
            {
                auid = StringTable.GetString2(2149992);
                ksql = StringTable.GetString2(2150272) + EscapeSqlQuote(UserID) + StringTable.GetString2(4510);
            }
            strSql.Append(StringTable.GetString2(2150309));
            strSql.Append(StringTable.GetString2(1370180) + auid);
            strSql.Append(StringTable.GetString2(2150384));
            strSql.Append(StringTable.GetString2(2150439) + EscapeSqlQuote(UserID) + StringTable.GetString2(2150506));
            strSql.Append(StringTable.GetString2(2150531));
            // ksql is empty in the first two branches, so the begin-date condition then stands
            // alone.
            strSql.Append(StringTable.GetString2(2150604) + EscapeSqlQuote(BeginDate) + StringTable.GetString2(3548) + ksql);
            // ATypeID_ is spliced in twice, so both places it appears get the same escaped value.
            strSql.Append(StringTable.GetString2(2150637) + EscapeSqlQuote(ATypeID_) + StringTable.GetString2(2150690) + EscapeSqlQuote(ATypeID_) + StringTable.GetString2(3548));
            // The totals reach the caller through the dtTotal table it passed in. The value
            // sql_table returns is ignored here.
            DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dtTotal);

            // A new builder is needed because appending to strSql would run the second query after
            // the first in one string.
            strSql = new StringBuilder();
            strSql.Append(StringTable.GetString2(2150705));
            strSql.Append(StringTable.GetString2(2151315));
            strSql.Append(StringTable.GetString2(2151625));
            strSql.Append(StringTable.GetString2(2151759) + auid);
            // The end date comes before the begin date here, and the same order is repeated on the
            // next line. ksql again narrows the rows for users without full access.
            strSql.Append(StringTable.GetString2(2151969) + EscapeSqlQuote(EndDate) + StringTable.GetString2(2152012) + EscapeSqlQuote(BeginDate) + StringTable.GetString2(4510) + ksql + StringTable.GetString2(2152047));
            strSql.Append(StringTable.GetString2(2152162) + EscapeSqlQuote(EndDate) + StringTable.GetString2(2152012) + EscapeSqlQuote(BeginDate) + StringTable.GetString2(2152265));
            strSql.Append(StringTable.GetString2(2152280));
            strSql.Append(StringTable.GetString2(2152488) + EscapeSqlQuote(ATypeID_) + StringTable.GetString2(2152555) + EscapeSqlQuote(ATypeID_) + StringTable.GetString2(151433));
            strSql.Append(StringTable.GetString2(2152576));
            strSql.Append(StringTable.GetString2(2152774) + EscapeSqlQuote(STypeID_) + StringTable.GetString2(1388700));
            strSql.Append(StringTable.GetString2(2152825));
            // Unlike dtTotal, the detail table is created for each call and handed back as the
            // result.
            DataTable dtResult = new DataTable();
            return DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dtResult);
        }
        public override DataTable GetPhotoList(string DbName, string bdate, string edate, string imagetype, string userid, string btypeid, string sortid)
        {
            DataTable dtResult = new DataTable();
             
            string strWhere = "";
            string noimage = "";
            // Trim is called on each filter argument, so all of them must be non-null. The date
            // condition is added when either date is non-blank, so a blank date still goes in as
            // an empty quoted value.
            if (bdate.Trim() != "" || edate.Trim() != "")
            {
                strWhere = StringTable.GetString2(1502559) + EscapeSqlQuote(bdate) +
                                            StringTable.GetString2(1502642) + EscapeSqlQuote(edate) + StringTable.GetString2(3548);
            }
            if (btypeid.Trim() != "")
            {
                // Filters build up in strWhere in this order: dates, btypeid, then userid. A blank
                // argument adds nothing.
                strWhere = strWhere + StringTable.GetString2(1502659) + EscapeSqlQuote(btypeid) + StringTable.GetString2(3548);
            }
            if (userid.Trim() != "")
            {
                strWhere = strWhere + StringTable.GetString2(1502692) + EscapeSqlQuote(userid) + StringTable.GetString2(3548);
            }

            if (imagetype.Trim() != "")
            {
                noimage = StringTable.GetString2(1502727) + EscapeSqlQuote(imagetype) + StringTable.GetString2(3548);
            }
            // The final text is prefix, noimage, strWhere and suffix. When every argument is
            // blank, only the prefix and suffix remain.
            string sql = StringTable.GetString2(2152906) + noimage + strWhere + StringTable.GetString2(2154236);

            return DBManager.SQLDBManger.getDbHelper(DbName).sql_table(sql, dtResult);
      
        }
         
        /// <summary>
        /// 注册会员卡
        /// </summary>
        /// <returns></returns>
        public override string InsertVipCard(string DbName,InsertVip back)
        {
            string FInterID = "";
            try
            {
                // The values are keyed by column name and passed whole to sql_table_erp. Several
                // request values go to columns with other names, such as Birthday into IDCardKind,
                // Email into TelePhone and CardTypeID into ValidDate.
                Dictionary<string, object> FieldAndValues = new Dictionary<string, object>();
                DataTable dt = new DataTable();
                FieldAndValues["VchTypeID"] = StringTable.GetString2(2997);
                FieldAndValues["BTypeName"] = back.Person; //姓名
                FieldAndValues["Mobile"] = back.Mobile; //移动电话
                FieldAndValues["IDCardKind"] = back.Birthday; //生日
                FieldAndValues["IDCard"] = back.IDCard; //身份证号
                // BTypeArea and InputTime read DateTime.Now separately, so their yyyy-MM-dd
                // HH:mm:ss texts can differ if a second boundary passes between the two calls.
                FieldAndValues["BTypeArea"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                FieldAndValues["TelePhone"] = back.Email; //email
                FieldAndValues["BtypeType1"] = back.SexType; //性别
                FieldAndValues["Address"] = back.Address; //地址
                FieldAndValues["Remark"] = back.Company;
                FieldAndValues["Comment"] = back.Comment; //备注 
                FieldAndValues["Person"] = StringTable.GetString2(2997);
                FieldAndValues["HType"] = StringTable.GetString2(2997);
                FieldAndValues["SortID"] = StringTable.GetString2(2997);
                FieldAndValues["BTypeMID"] = StringTable.GetString2(2997);
                // The password is stored as the result of SysPassWord with argument 1, not as the
                // raw request value.
                FieldAndValues["PWD"] = ReportPhoneInterface.SysPassWord(back.PWD, 1);
                FieldAndValues["Num8"] = "";
                FieldAndValues["Num9"] = "";
                FieldAndValues["Num10"] = "";
                FieldAndValues["Num11"] = "";
                FieldAndValues["Num12"] = "";
                FieldAndValues["CorresPFlag"] = back.STypeID;
                FieldAndValues["Num4"] = back.CardNO; //卡号 
                FieldAndValues["ValidDate"] = back.CardTypeID; //会员类型 
                FieldAndValues["InputTime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"); //编制时间 
                FieldAndValues["ActionTypeID"] = StringTable.GetString2(13187);
                FieldAndValues["VchCode"] = StringTable.GetString2(2126774);
                // BTypeCode is derived from the person's name by GetChineseSpell.Convert.
                FieldAndValues["BTypeCode"] = GetChineseSpell.Convert(back.Person);
                FieldAndValues["SCompanyName"] = StringTable.GetString2(2997);
                FieldAndValues["Email"] = StringTable.GetString2(2997);
                FieldAndValues["PersonID"] = "";
                FieldAndValues["Tel"] = "";
                FieldAndValues["Fax"] = "";
                FieldAndValues["CPeopleID"] = "";
                FieldAndValues["BTypeAreaTypeID"] = "";
                FieldAndValues["Num3"] = StringTable.GetString2(14213);
                FieldAndValues["Num1"] = back.SexType;
                FieldAndValues["Num2"] = "";
                FieldAndValues["Num5"] = "";
                FieldAndValues["Num6"] = "";
                FieldAndValues["Num7"] = "";
                FieldAndValues["ConverUnitValue"] = "";
                try
                {
                    // Any exception from this call is swallowed. dt then stays the empty table
                    // created above, which sends control to the lookup branch.
                    dt = DBManager.SQLDBManger.getDbHelper(DbName).sql_table_erp("P_BType", dt, FieldAndValues).Copy();
                }
                catch
                {
                }
                FInterID = "";
                if (dt.Rows.Count > 0)
                {
                    // The member id is the first column of the first returned row.
                    FInterID = dt.Rows[0][0].ToString().Trim();
                }
                else
                {
                    // When the insert returns no row, an existing record is looked up by the
                    // escaped card number and name.
                    string sqlstr = StringTable.GetString2(2127128) + EscapeSqlQuote(back.CardNO) + StringTable.GetString2(2127217) + EscapeSqlQuote(back.Person) + StringTable.GetString2(3548);
                    DataTable dt1 = DBManager.SQLDBManger.getDbHelper(DbName).Query(sqlstr).Tables[0];
                    if (dt1.Rows.Count > 0)
                    {
                        FInterID = dt1.Rows[0][0].ToString();
                    }
                    else
                    {
                        FInterID = "";
                    }
                }
                // The photo is stored once a member id is known, whether it came from the insert
                // or from the lookup.
                if (FInterID.Trim() != "" && !string.IsNullOrEmpty(back.Graph))
                {
                    // Graph must be base64. Invalid text throws here, and the outer catch then
                    // returns "-2", although the member row may already exist by this point.
                    byte[] buff = Convert.FromBase64String(back.Graph);
                    MemoryStream memoryStream = new MemoryStream(buff);
                    BinaryReader br = new BinaryReader(memoryStream);
                    // Reading the stream back through BinaryReader gives the same bytes that were
                    // decoded from Graph.
                    buff = br.ReadBytes(Convert.ToInt32(memoryStream.Length));
                    // FInterID is concatenated without escaping. It comes from the first
                    // column of the insert or lookup result, not from the request.
                    string sql = StringTable.GetString2(2127254) + FInterID + StringTable.GetString2(2127345);
                    // Writre sends the statement with the image bytes. Its return value i is not
                    // checked.
                    int i = DBManager.SQLDBManger.getDbHelper(DbName).Writre(sql, buff);
                }

                // Callers tell the outcomes apart by value: "-1" means no id was found, "-2" means
                // an exception reached the outer catch, and anything else is the member id.
                if (FInterID.Trim() == "")
                {
                    return "-1"; //插入失败
                }
                // dt is disposed only on this success path.
                dt.Dispose();
                return FInterID;

            }
            catch
            {
                return "-2"; //调用服务出错
            }
        }

        private static string EscapeSqlQuote(string value)
        {
            // Each single quote is doubled, so it's becomes it''s. A null value comes back as
            // null, and C# string concatenation treats null as empty text.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
