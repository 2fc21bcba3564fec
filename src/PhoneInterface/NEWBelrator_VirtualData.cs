/*
 * Manages trial device registrations for a "virtual" account name, mostly in tb_text, by building
 * each SQL statement as a string with quotes doubled by SqlText and running it through the helper
 * from SQLDBManger.getDbHelper. Register is the main entry point. It checks the blacklist through
 * ifbangg and iflizhi, reads the trial window through GetRegister, GetIfRegister, GetShiyong and
 * GetData, then returns an expiry message, binds the device through ifbang, or inserts it through
 * InsertUser. Several lookups use a fixed database name instead of the DbName argument, so one
 * call can touch two databases. MD5Encrypt and MD5Decrypt share one DES key and IV scheme and work
 * only as a pair.
 */
using DBUtility.DBManager;
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Security.Cryptography;

namespace DBUtility.PhoneInterface
{
    /// <summary>
    /// 网络数据接口帮定 虚拟出来的账号
    /// </summary>
    public class NEWBelrator_VirtualData
    {
        public NEWBelrator_VirtualData()
        { }
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlText(string value)
        {
            // Doubles each single quote so a value can sit inside a '...' literal, for example a'b
            // becomes a''b. Null stays null, and string concatenation then turns it into an empty
            // literal ''.
            return value == null ? null : value.Replace("'", "''");
        }
        /// <summary>
        /// 更新信息
        /// </summary>
        /// <returns></returns>
        public bool UpdateUser(string DbName, string GUID, string USEPEOPLE, string PHONETYPE, string PHONETEL, string name)
        {
            bool a = false;

            // Only rows that match both GUID and virtualname are changed.
            string sqlWhere = "update tb_text set " +
                                 "USEPEOPLE=" + "'" + SqlText(USEPEOPLE) + "'" + "," +
                                 "PHONETYPE=" + "'" + SqlText(PHONETYPE) + "'" + "," +
                                 "PHONETEL=" + "'" + SqlText(PHONETEL) + "'" + "" +
                               " where GUID=" + "'" + SqlText(GUID) + "'" + " and virtualname=" + "'" + SqlText(name) + "'";

            // Reports success only when at least one row was updated.
            a = SQLDBManger.getDbHelper(DbName).ExecuteSql(sqlWhere) > 0 ? true : false;

            return a;
        }
        /// <summary>
        /// 获取终端信息
        /// </summary>
        /// <returns></returns>
        public DataTable GetData(string DbName, string name)
        {
            DataTable dt = new DataTable();

            // The name argument is matched against IMEIE, not against virtualname.
            string sqlWhere = string.Format("select GUID,LOGINID,USERNAME,USEPEOPLE,PHONETYPE,PHONETEL,LastLoginDate from tb_text where IMEIE='{0}'", SqlText(name));

            // Reads from the fixed database name rather than DbName. Register relies on this to
            // get the GUID and LastLoginDate of the row.
            dt = SQLDBManger.getDbHelper("DB_ZalsavikSign").Query(sqlWhere).Tables[0];

            return dt;
        }
        /// <summary>
        /// 试用是否已经停止，
        /// </summary>
        /// <returns>如果是用true表示是bang，如果否用false表示未bang</returns>
        public bool GetRegisterr(string DbName)
        {
            string resoult = "";
            // The first value comes back through sqltoname, and any non-empty string counts as
            // true. This is the same query as GetRegister.
            string sqlWhere = "select stoptime from tb_Register";
            resoult = SQLDBManger.getDbHelper("DB_ZalsavikSign").sqltoname(sqlWhere, 0);
            return resoult != "" ? true : false;
        }
        public DataTable GetisstopUserRegister(string DbName, string imie, string name, string type, string tel, string virtualname)
        {
            string wuhere = "";
            // Each filter is added only when its argument is not blank after trimming. A null
            // argument throws here because Trim is called on it.
            if (name.Trim() != "")
            {
                // The value is escaped for quotes only, so % and _ typed by the caller still act
                // as LIKE wildcards.
                wuhere = wuhere + " and USERNAME like'%" + SqlText(name.Trim()) + "%'";
            }
            if (type.Trim() != "")
            {
                wuhere = wuhere + " and PHONETYPE like'%" + SqlText(type.Trim()) + "%'";
            }
            if (tel.Trim() != "")
            {
                wuhere = wuhere + " and PHONETEL like'%" + SqlText(tel.Trim()) + "%'";
            }
            if (imie.Trim() != "")
            {
                wuhere = wuhere + " and IMEIE like'%" + SqlText(imie.Trim()) + "%'";
            }
            // The "1=1" lets every optional filter begin with " and". For example, name "ab" with
            // the other filters blank gives "where 1=1 and USERNAME like'%ab%' and
            // virtualname='...'".
            string sqlWhere = "select LastLoginDate,USERNAME,PHONETYPE,PHONETEL,IMEIE from tb_text where 1=1" + wuhere + " and virtualname='" + SqlText(virtualname) + "'";
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(sqlWhere).Tables[0];
            return dt;
        }
        /// <summary>
        /// 更新/添加试用者的终端信息
        /// </summary>
        /// <returns></returns>
        public bool UpdateOne(string DbName, string imie, string name)
        {
            bool result = false;
            // Writes the imie argument into LastLoginDate on every row for this virtualname, not
            // just one device.
            string sqlWhere = "update    tb_text set LastLoginDate='" + SqlText(imie) + "' where  virtualname='" + SqlText(name) + "'";
            int resoult = SQLDBManger.getDbHelper(DbName).ExecuteSql(sqlWhere);

            // ExecuteSql returning zero still counts as success, unlike UpdateUser, which needs at
            // least one row changed.
            if (resoult >= 0)
            {
                result = true;
            }
            else
            {
                result = false;
            }
            return result;


        }
        /// <summary>
        /// 更新表ＵＳＥＲ上级经销商
        /// </summary>
        /// <param name="Guid"></param>
        /// <param name="upid"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool UpdateUserUpID(string DbName, string Guid, string upid, string name)
        {
            // Updates tb_User rather than tb_text, and matches on both GUID and virtualname.
            string sqlWhere = "update tb_User set UP_ID='" + SqlText(upid) + "'" +
                              " where  GUID=" + "'" + SqlText(Guid) + "'"  + " and virtualname='" + SqlText(name) + "'";
            // Any non-negative row count, including zero, is reported as success.
            return SQLDBManger.getDbHelper(DbName).ExecuteSql(sqlWhere) >= 0 ? true : false;

        }
        /// <summary>
        /// 获取终端信息
        /// </summary>
        /// <returns></returns>
        public DataTable GetDataa(string DbName, string name)
        {
            DataTable dt = new DataTable();

            // Runs the same query as GetData against the same fixed database.
            string sqlWhere = string.Format("select GUID,LOGINID,USERNAME,USEPEOPLE,PHONETYPE,PHONETEL,LastLoginDate from tb_text where IMEIE='{0}'", SqlText(name));

            dt = SQLDBManger.getDbHelper("DB_ZalsavikSign").Query(sqlWhere).Tables[0];

            return dt;
        }
        /// <summary>
        /// 获取的注册码的上限，虚拟登录名
        /// </summary>
        /// <returns></returns>
        public string GetZhuceCount(string DbName,string name)
        {
            string resoult = "";
            string sqlwhere = "select  zhucecount from tb_text where virtualname=" + "'" + SqlText(name) + "'";

            // Takes the first column of the first row. If no row matches, Rows[0] throws, and
            // Register's outer catch turns that into the returned message.
            resoult = SQLDBManger.getDbHelper(DbName).Query(sqlwhere).Tables[0].Rows[0][0].ToString();


            return resoult;
        }
        /// <summary>
        ///  生成GUID
        /// </summary>
        /// <returns></returns>
        private string GenerateId()
        {
            // Multiplies (byte + 1) for all 16 GUID bytes, so each factor is between 1 and 256. In
            // the default unchecked context the long product wraps around.
            long i = 1;
            foreach (byte b in Guid.NewGuid().ToByteArray())
                i *= ((int)b + 1);
            // Subtracts the current tick count and formats the result as lowercase hex. A negative
            // result prints as its 16-digit two's-complement form, for example -1 gives
            // ffffffffffffffff.
            return string.Format("{0:x}", i - DateTime.Now.Ticks);
        }
        /// <summary>
        /// 获取注册登录名，已经使用的次数。
        /// </summary>
        /// <returns></returns>
        public string GetShiyong(string DbName, string name)
        {
            string resoult = "";
            // Reads the tiansu column of the stoptime table, matching the stoptime column against
            // the name.
            string sqlWhere = "select tiansu from stoptime where stoptime='" + SqlText(name) + "'";

            DataTable dt = SQLDBManger.getDbHelper("DB_ZalsavikSign").Query(sqlWhere).Tables[0];
            // Returns an empty string when no row matches. Register then fails to parse that empty
            // string and returns it as its result.
            if (dt.Rows.Count > 0)
            {
                resoult = dt.Rows[0][0].ToString();
            }
            return resoult;
        }
        /// <summary>
        /// 获取试用剩余的时间，如果过了，就返回0；
        /// </summary>
        /// <returns></returns>
        public DataTable GetUserLife(string DbName, string name)
        {
            // Returns the raw matching rows from the fixed database, which may be an empty table.
            string sqlWhere = "select stoptime,LastLoginDate from stoptime where stoptime='" + SqlText(name) + "'";
            DataTable dt = SQLDBManger.getDbHelper("DB_ZalsavikSign").Query(sqlWhere).Tables[0];

            return dt;
        }
        /// <summary>
        /// 试用用户注册
        /// </summary>
        /// <param name="Phonenum"></param>
        /// <returns></returns>
        public string Register(string DbName, string IfUpdate, string Phonenum, string PhoneType, string PhoneTel, string logihnid, string loginname, string UsePeople, string virtualname)
        {
            string resoult = "";
            // Any exception thrown in the body is caught at the end, and its Message becomes the
            // returned string.
            try
            {
                string ifstop = "",
                        resoult1 = "",
                        stoptime = "",
                        GUID = "",
                        LastLoginDate = "";

                // A device flagged isstop=1 for this virtual name is further checked against the
                // blacklist grade. Only a blacklisted match stops registration here.
                if (ifbangg(DbName, IfUpdate, Phonenum, logihnid, loginname, UsePeople, PhoneType, PhoneTel, virtualname))
                {
                    if (iflizhi(DbName, Phonenum, virtualname))
                    {
                        resoult = "设备疑似欺诈，请联系服务相关服务商！";
                        return resoult;
                    }
                }
                // When tb_Register yields nothing, all the locals stay empty, and the flow drops
                // into the first-registration branch below.
                if (GetRegister(DbName))
                {
                    ifstop = GetIfISSTOP(DbName, virtualname);
                    resoult1 = GetIfRegister(DbName, virtualname);
                    stoptime = GetShiyong(DbName, virtualname);

                    DataTable dt = GetData(DbName, virtualname);
                    if (dt.Rows.Count > 0)
                    {
                        GUID = dt.Rows[0]["GUID"].ToString();
                        LastLoginDate = dt.Rows[0]["LastLoginDate"].ToString();
                    }


                }
                // An empty resoult1 means no dated stoptime row was found, so the trial is timed
                // from the GetShiyong value.
                if (resoult1 == "")
                {
                    System.TimeSpan TS;
                    System.TimeSpan TS1;
                    try
                    {                      
                        // This first parse only detects a bad value. If it fails, the raw value is
                        // returned, which is an empty string when GetShiyong found no row.
                        TS = DateTime.Now - DateTime.Parse(stoptime.ToString());
                    }
                    catch
                    {
                        return stoptime.ToString();
                    }

                    TS = DateTime.Now - DateTime.Parse(stoptime.ToString());

                   // Whole days are compared by truncating TotalDays. For example, 15.9 days
                   // truncates to 15 and passes, while 16.0 days is rejected.
                   if ((int)TS.TotalDays > 15)
                    {
                        
                        resoult = "试用已过期,请联系您的经销商！";
                        return resoult;

                    }
                    // Reads the first LastLoginDate in tb_text of DbName and decrypts it with the
                    // same DES key as MD5Encrypt. No rows, bad hex or a bad date all land in the
                    // catch below.
                    string sqlWhere = "select LastLoginDate from tb_text";
                    DataTable dt1 = SQLDBManger.getDbHelper(DbName).Query(sqlWhere).Tables[0];
                    try
                    {
                        TS1 = DateTime.Now - DateTime.Parse(MD5Decrypt(dt1.Rows[0][0].ToString(), "zalsavik"));
                    }
                    catch
                    {

                        resoult = "未知错误，请联系您的经销商！";
                        return resoult;

                    }
                    if ((int)TS.TotalDays > 15 && (int)TS1.TotalDays > 15)
                    {

                        resoult = "试用已过期,请联系您的经销商！";
                        return resoult;

                    }

                    // A device that already has a row is updated in place. Otherwise ifbang
                    // inserts it, so this usually ends with success.
                    if (ifbang(DbName, IfUpdate, Phonenum, logihnid, loginname, UsePeople, PhoneType, PhoneTel, virtualname))
                    {
                        resoult = "操作成功";
                        return resoult;
                    }


                    // The new GUID is a DES-encrypted GenerateId value. A 16-character id becomes
                    // 24 cipher bytes, which is 48 hex characters.
                    string groupGUID = GenerateId();
                    if (InsertUser(DbName, MD5Encrypt(groupGUID, "zalsavik"), logihnid, loginname, Phonenum, PhoneType, PhoneTel, "", UsePeople, virtualname))
                    {
                        resoult = "操作成功";
                        return resoult;

                    }
                    resoult = "注册失败";


                    return resoult;


                }

                // Cuts the current time to midnight, so a stored date equal to today still passes.
                // A stored date of yesterday compares as earlier, and the trial is reported
                // expired.
                DateTime datenow = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd"));
                DateTime datenowone = DateTime.Parse(resoult1);
                if (DateTime.Compare(datenow, datenowone) > 0)
                {
                    resoult = "试用已过期,请联系您的经销商！";
                    return resoult;

                }

                // Compares the LastLoginDate from the device row with the zhucecount limit, both
                // parsed as integers. A non-numeric value throws, and the outer catch returns its
                // message.
                string aa = LastLoginDate;
                string bb = GetZhuceCount(DbName, virtualname);
                // For example, 5 and 3 take this branch; 3 and 3 let only an already-bound device
                // succeed; 2 and 3 always return the maximum-accounts message.
                if (int.Parse(aa) > int.Parse(bb))
                {
                    if (ifbangding(DbName, Phonenum, virtualname))
                    {
                        try
                        {
                            // Errors from the update are swallowed, because a bound device reports
                            // success either way.
                            if (ifbang(DbName, IfUpdate, Phonenum, logihnid, loginname, UsePeople, PhoneType, PhoneTel, virtualname))
                            {
                                resoult = "操作成功";
                                return resoult;

                            }
                        }
                        catch
                        {

                        }

                        resoult = "操作成功";
                        return resoult;

                    }
                    else
                    {
                        // If ifbang returns false here, no branch returns, and the method ends
                        // with an empty string.
                        if (ifbang(DbName, IfUpdate, Phonenum, logihnid, loginname, UsePeople, PhoneType, PhoneTel, virtualname))
                        {
                            resoult = "操作成功";
                            return resoult;

                        }
                    }
                }
                else
                {

                    if (int.Parse(aa) == int.Parse(bb))
                    {
                        if (ifbangding(DbName, Phonenum, virtualname))
                        {

                            resoult = "操作成功";
                            return resoult;

                        }

                        resoult = "对不起,已经到达您试用最大帐号数!";

                        return resoult;


                    }
                    else
                    {
                        resoult = "对不起,已经到达您试用最大帐号数!";

                        return resoult;
                    }
                }
            }
            catch (Exception e)
            {
                return e.Message;
            }
            // Reached only when the unbound-device update above did not succeed, so the result is
            // an empty string.
            return resoult;
        }
        /// <summary>
        /// 插入一条新的客户端信息
        /// </summary>
        /// <returns></returns>
        public bool InsertUser(string DbName, string Guid, string Loginid, string UserName, string Imie, string PhoneType, string PhoneTel, string isstop, string UsePeople, string virtualname)
        {
            bool result = false;

            string sqlWhere = "";
            DbHelperSQL lment = SQLDBManger.getDbHelper(DbName);
            // Looks for an existing row with the same IMEIE and virtualname, so a device is stored
            // once per virtual name.
            string ymei = string.Format("select IMEIE from tb_text where IMEIE='{0}'and virtualname='{1}'", SqlText(Imie), SqlText(virtualname));
            DataTable dt = lment.Query(ymei).Tables[0];
            if (dt.Rows.Count > 0)
            {
                // Updating an existing device refreshes its details and stamps LastLoginDate with
                // the current time as yyyyMMddHHmmss. The GUID argument and isstop are not used on
                // this path.
                string ymeii = "update tb_text set  LOGINID='" + SqlText(Loginid) + "'" +
                    ",USERNAME=" + "'" + SqlText(UserName) + "'" +
                 ",USEPEOPLE=" + "'" + SqlText(UsePeople) + "'" +
                 ",PHONETYPE=" + "'" + SqlText(PhoneType) + "'" +
                 ",PHONETEL=" + "'" + SqlText(PhoneTel) + "'" +
                 ",LastLoginDate='" + DateTime.Now.ToString("yyyyMMddHHmmss") + "'" +
                    " where IMEIE='" + SqlText(Imie) + "'" + " and virtualname='" + SqlText(virtualname) + "'";

                // A zero-row update still counts as success on this path.
                if (SQLDBManger.getDbHelper(DbName).ExecuteSql(ymeii) >= 0 ? true : false)
                {
                    result = true;
                }
            }
            else
            {
                // ISSTOP is written only when a non-blank value is given. Otherwise the column is
                // left out of the insert.
                if (isstop.Trim() != "")
                {
                    sqlWhere = "insert into tb_text (virtualname,LastLoginDate,GUID,LOGINID,USERNAME,IMEIE,PHONETYPE,PHONETEL,ISSTOP,USEPEOPLE) values " +
                         "('" + SqlText(virtualname) + "'," + "'" + DateTime.Now.ToString("yyyyMMddHHmmss") + "',"  + "'" + SqlText(Guid) + "'" + "," + "'" + SqlText(Loginid) + "'" + "," + "'" + SqlText(UserName) + "'" + "," +
                        "'" + SqlText(Imie) + "'" + "," +
                        "'" + SqlText(PhoneType) + "'" + "," +
                        "'" + SqlText(PhoneTel) + "'" + "," +
                        "'" + SqlText(isstop) + "'" + "," +
                        "'" + SqlText(UsePeople) + "'" + ")";
                }
                else
                {

                    sqlWhere = "insert into tb_text (virtualname,LastLoginDate,GUID,LOGINID,USERNAME,IMEIE,PHONETYPE,PHONETEL,USEPEOPLE) values " +
                         "('" + SqlText(virtualname) + "'," + "'" + DateTime.Now.ToString("yyyyMMddHHmmss") + "'," +  "'" + SqlText(Guid) + "'" + "," + "'" + SqlText(Loginid) + "'" + "," + "'" + SqlText(UserName) + "'" + "," +
                        "'" + SqlText(Imie) + "'" + "," +
                        "'" + SqlText(PhoneType) + "'" + "," +
                        "'" + SqlText(PhoneTel) + "'" + "," +
                        "'" + SqlText(UsePeople) + "'" + ")";
                }
                // An insert succeeds only when at least one row was added, which is stricter than
                // the update path above.
                result = SQLDBManger.getDbHelper(DbName).ExecuteSql(sqlWhere) > 0 ? true : false;
            }





            return result;
        }
        /// <summary>
        /// 获取表Users中是否有当前登录帐号。
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="imie"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public DataTable Getifbang(string DbName, string imie, string name)
        {
            // Returns the count table as-is, so the caller reads Rows[0][0] itself.
            string wohere = "select count(*) from tb_text where IMEIE='" + SqlText(imie) + "' and virtualname='" + SqlText(name) + "'";
            DataTable resoult = SQLDBManger.getDbHelper(DbName).Query(wohere).Tables[0];
            return resoult;
        }


        public bool update(string DbName, string imie, string guid, string loginid, string name)
        {
            bool resoult = false;
            // Stores the imie argument in ISSTOP for the row that matches GUID, LOGINID and
            // virtualname all together.
            string sqlWhere = "update tb_text set  ISSTOP='" + SqlText(imie) + "'" +
            " where   GUID=" + "'" + SqlText(guid) + "'" + " and LOGINID=" + "'" + SqlText(loginid) + "'" + " and virtualname='" + SqlText(name) + "'";
            int resoult1 = SQLDBManger.getDbHelper(DbName).ExecuteSql(sqlWhere);
            // True only when at least one row was changed.
            if (resoult1 > 0)
            {
                resoult = true;
            }
            return resoult;
        }

        /// <summary>
        /// 对不起,已经到达您试用最大帐号数
        /// </summary>
        /// <returns></returns>
        public bool ifbangding(string DbName, string imie, string name)
        {
            bool resoult = false;
            // True when at least one row binds this IMEIE to the virtual name.
            string sqlWhere = "select count(*) from   tb_text where   IMEIE=" + "'" + SqlText(imie) + "'" + " and virtualname='" + SqlText(name) + "'";
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(sqlWhere).Tables[0];
            if (dt.Rows.Count > 0)
            {
                if (int.Parse(dt.Rows[0][0].ToString()) > 0)
                {
                    resoult = true;
                }
            }
            return resoult;
        }
        /// <summary>
        /// 手机登录
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="IfUpdate"></param>
        /// <param name="imie"></param>
        /// <param name="Loginid"></param>
        /// <param name="UserName"></param>
        /// <param name="UsePeople"></param>
        /// <param name="PhoneType"></param>
        /// <param name="PhoneTel"></param>
        /// <returns></returns>
        public bool ifbang(string DbName, string IfUpdate, string imie, string Loginid, string UserName, string UsePeople, string PhoneType, string PhoneTel, string name)
        {
            bool resoult = false;
            // Acts as an upsert keyed on IMEIE plus virtualname: it updates when a row exists and
            // inserts otherwise.
            string sqlWhere = "select count(*) from tb_text where IMEIE=" + "'" + SqlText(imie) + "'" + " and virtualname='" + SqlText(name) + "'";
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(sqlWhere).Tables[0];

            // Returns false only when the count query yields no row at all.
            if (dt.Rows.Count > 0)
            {
                if (int.Parse(dt.Rows[0][0].ToString()) > 0)
                {
                    // The update leaves GUID and LastLoginDate unchanged; only the contact fields
                    // are refreshed.
                    string wuhere = "update tb_text set LOGINID=" + "'" + SqlText(Loginid) + "'" + "," +
                                    "USERNAME=" + "'" + SqlText(UserName) + "'" + "," +
                                     "USEPEOPLE=" + "'" + SqlText(UsePeople) + "'" + "," +
                                    "PHONETYPE=" + "'" + SqlText(PhoneType) + "'" + "," +
                                    "PHONETEL=" + "'" + SqlText(PhoneTel) + "'" + "" +
                                    " where IMEIE=" + "'" + SqlText(imie) + "'" + " and virtualname='" + SqlText(name) + "'";
                    if (SQLDBManger.getDbHelper(DbName).ExecuteSql(wuhere) >= 0 ? true : false)
                    {
                        resoult = true;
                    }
                }
                else
                {

                    // A new row gets an unencrypted GenerateId value as GUID, unlike the
                    // DES-encrypted GUID that InsertUser is given from Register.
                    string wuidwoe = GenerateId();
                    string sqlWhere1 = "insert into tb_text (GUID,LOGINID,USERNAME,IMEIE,PHONETYPE,PHONETEL,USEPEOPLE,LastLoginDate,virtualname) values " +
                        "(" + "'" + wuidwoe + "'" + "," + "'" + SqlText(Loginid) + "'" + "," + "'" + SqlText(UserName) + "'" + "," +
                        "'" + SqlText(imie) + "'" + "," +
                        "'" + SqlText(PhoneType) + "'" + "," +
                        "'" + SqlText(PhoneTel) + "'" + "," +
                        "'" + SqlText(UsePeople) + "'" + "," +
                        "'" + DateTime.Now.ToString("yyyyMMddHHmmss") + "'" + "," +
                        "'" + SqlText(name) + "'" + ")";
                    // A non-negative row count, including zero, is treated as success.
                    if (SQLDBManger.getDbHelper(DbName).ExecuteSql(sqlWhere1) >= 0 ? true : false)
                    {
                        resoult = true;
                    }
                }
            }
            return resoult;
        }
        /// <summary>
        /// Uses DES, not MD5. The key and IV are both the ASCII bytes of sKey, so sKey must be
        /// exactly 8 ASCII characters or setting Key throws.
        /// </summary>
        public string MD5Encrypt(string CDKEY, string sKey)
        {
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            // The text is turned into bytes with Encoding.Default, so decrypting on a machine with
            // a different default code page can give different text.
            byte[] inputByteArray = Encoding.Default.GetBytes(CDKEY);
            des.Key = ASCIIEncoding.ASCII.GetBytes(sKey);  //建立加密对象的密钥和偏移量
            des.IV = ASCIIEncoding.ASCII.GetBytes(sKey);
            MemoryStream ms = new MemoryStream();
            CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(), CryptoStreamMode.Write);  //Write  the  byte  array  into  the  crypto  stream  
            //(It  will  end  up  in  the  memory  stream)  
            cs.Write(inputByteArray, 0, inputByteArray.Length);
            // FlushFinalBlock adds padding up to whole 8-byte blocks. For example, a 14-character
            // input becomes 16 bytes, which is 32 hex characters.
            cs.FlushFinalBlock();           //Get  the  data  back  from  the  memory  stream,  and  into  a  string  
            StringBuilder ret = new StringBuilder();
            // Each cipher byte becomes two uppercase hex digits. MD5Decrypt reverses this format.
            foreach (byte b in ms.ToArray())
            {
                //Format  as  hex  
                ret.AppendFormat("{0:X2}", b);
            }
            string ff = ret.ToString();
            return ret.ToString();
        }
        /// <summary>
        /// Reverses MD5Encrypt and must be given the same sKey. The wrong key or corrupted input
        /// throws on FlushFinalBlock, and bad hex throws FormatException.
        /// </summary>
        public string MD5Decrypt(string CDKEY, string sKey)
        {
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            //Put  the  input  string  into  the  byte  array  

            byte[] inputByteArray = new byte[CDKEY.Length / 2];
            // Reads two hex digits per byte. With an odd-length input, the last single character
            // is ignored.
            for (int x = 0; x < CDKEY.Length / 2; x++)
            {
                int i = (Convert.ToInt32(CDKEY.Substring(x * 2, 2), 16));
                inputByteArray[x] = (byte)i;
            }
            //建立加密对象的密钥和偏移量，此值重要，不能修改  
            des.Key = ASCIIEncoding.ASCII.GetBytes(sKey);
            des.IV = ASCIIEncoding.ASCII.GetBytes(sKey);
            MemoryStream ms = new MemoryStream();
            CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(), CryptoStreamMode.Write);
            //Write  the  byte  array  into  the  crypto  stream  
            //(It  will  end  up  in  the  memory  stream)  
            cs.Write(inputByteArray, 0, inputByteArray.Length);
            cs.FlushFinalBlock();
            //Get  the  data  back  from  the  memory  stream,  and  into  a  string  
            StringBuilder ret = new StringBuilder();
            // Decodes with Encoding.Default to match how MD5Encrypt encoded the text.
            return System.Text.Encoding.Default.GetString(ms.ToArray());
        }
        /// <summary>
        /// 获取手机设备在数据库中是否停用
        /// </summary>
        /// <param name="DbName">数据库名</param>
        /// <param name="name">设备IMSI</param>
        /// <returns>1为正常，2为如初</returns>
        public string GetIfISSTOP(string DbName, string name)
        {
            string resoult = "";
            // Matches IMEIE in the fixed database, ignoring DbName, and returns the first row's
            // ISSTOP value trimmed, or an empty string when there is none.
            string sqlWhere = string.Format("Select ISSTOP from tb_text where IMEIE='{0}'", SqlText(name));
            DataTable dt = SQLDBManger.getDbHelper("DB_ZalsavikSign").Query(sqlWhere).Tables[0];
            if (dt.Rows.Count > 0)
            {
                resoult = dt.Rows[0][0].ToString().Trim();
            }
            return resoult;
        }
        /// <summary>
        /// 获取注册状态
        /// </summary>
        /// <param name="DbName">数据库名</param>
        /// <param name="name">设备IMSI</param>
        /// <returns>0为正常，非0为如初</returns>
        public string GetIfRegister(string DbName, string name)
        {
            string resoult = "";
            // Returns the first column, stoptime, of the first row whose stoptime equals the name,
            // trimmed, or an empty string when there is none. Register parses this value as a
            // date.
            string sqlWhere = "select stoptime,LastLoginDate from stoptime where stoptime='" + SqlText(name) + "'";
            DataTable dt = SQLDBManger.getDbHelper("DB_ZalsavikSign").Query(sqlWhere).Tables[0];
            if (dt.Rows.Count > 0)
            {
                resoult = dt.Rows[0][0].ToString().Trim();
            }
            return resoult;
        }



        /// <summary>
        /// 试用是否已经停止，
        /// </summary>
        /// <returns>如果是用true表示是bang，如果否用false表示未bang</returns>
        public bool GetRegister(string DbName)
        {
            string resoult = "";
            string sqlWhere = "select stoptime from tb_Register";
            // True when sqltoname returns any non-empty string. Register uses this to decide
            // whether to load the trial data.
            resoult = SQLDBManger.getDbHelper("DB_ZalsavikSign").sqltoname(sqlWhere, 0);
            return resoult != "" ? true : false;
        }
        /// <summary>
        /// 获取手机登录的状态。
        /// </summary>
        /// <param name="DbName">DbName</param>
        /// <param name="IfUpdate"></param>
        /// <param name="imie"></param>
        /// <param name="Loginid"></param>
        /// <param name="UserName"></param>
        /// <param name="UsePeople"></param>
        /// <param name="PhoneType"></param>
        /// <param name="PhoneTel"></param>
        /// <returns></returns>
        public bool ifbangg(string DbName, string IfUpdate, string imie, string Loginid, string UserName, string UsePeople, string PhoneType, string PhoneTel, string name)
        {
            bool resoult = false;
            // Here isstop is compared to the number 1, while iflizhi compares it to the string
            // '1'.
            string sqlWhere = "select count(*) from tb_text where IMEIE=" + "'" + SqlText(imie) + "'" + "  and isstop=1 and virtualname='" + SqlText(name) + "'";
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(sqlWhere).Tables[0];
            if (dt.Rows.Count > 0)
            {
                if (int.Parse(dt.Rows[0][0].ToString()) > 0)
                {
                    resoult = true;
                }
            }
            return resoult;
        }


       
        /// <summary>
        /// 获取黑名单
        /// </summary>
        /// <returns></returns>
        public bool iflizhi(string DbName, string Phonenum, String name)
        {
            bool resoult = false;
            // Matches the phone number against the tel column, not IMEIE, among rows with
            // isstop='1'.
            string sqlWhere = string.Format("select grade from tb_text where tel ='{0}' and virtualname='{1}' and isstop='1'", SqlText(Phonenum), SqlText(name));
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(sqlWhere).Tables[0];
            if (dt.Rows.Count > 0)
            {
                // Only the first row's grade is checked, and it must equal the blacklist marker
                // exactly, with no trimming.
                if (dt.Rows[0][0].ToString() == "黑名单")
                {
                    resoult = true;
                }
            }
            return resoult;
        }
    }
}
