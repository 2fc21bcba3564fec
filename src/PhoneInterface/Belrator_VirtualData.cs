/*
 * Binds phones to a licence kept in SQL Server tables and answers status lookups for those phones.
 * Each method builds a SQL string with values passed through EscapeSql and runs it on a helper
 * from SQLDBManger.getDbHelper, picked either by DbName or by the fixed name Pub_TelLogin. The
 * class keeps no state between calls. Register is the main path: it checks whether the phone is
 * already bound and stopped, reads the licence values, and then refreshes or creates the phone's
 * INFO_USER_PHONELOGIN row through ifbang or InsertUser. MD5Encrypt and MD5Decrypt convert between
 * text and hex-encoded DES ciphertext, which is used for generated row IDs and the stored EXPIRY
 * value.
 */
using System;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using System.Data;
using DBUtility.DBManager;

namespace DBUtility.PhoneInterface
{
    public class Belrator_VirtualData
    {
        public Belrator_VirtualData()
        { 
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil. A null input returns null, which string concatenation and string.Format
        /// both turn into an empty literal ''.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 更改用户状态
        /// </summary>
        /// <returns></returns>
        public bool UpdateUser(string DbName, string GUID, string USEPEOPLE, string PHONETYPE, string PHONETEL, string name)
        {
            bool result = ( false); 
            string strSql = @"update INFO_PHONELOGIN set USEPEOPLE='" + EscapeSql(USEPEOPLE) + "',PHONETYPE='" + EscapeSql(PHONETYPE) + "',PHONETEL='" + EscapeSql(PHONETEL) + "' where DATAGUID='" + EscapeSql(GUID) + "' and virtualname='"+EscapeSql(name)+"'";
            // Returns true only when at least one row was changed, so a DATAGUID/virtualname pair
            // that matches nothing gives false.
            result = (SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql) > 0) ? true : false;
            return result;
        }
        public System.Data.DataTable GetData(string DbName, string name)
        {
            System.Data.DataTable result = new System.Data.DataTable() ;
            string strSql = @"select  IFISSTOP from INFO_PHONELOGIN where virtualname='" + EscapeSql(name) + "'";
            // Reads from the helper named Pub_TelLogin and returns the first table of the result,
            // which is empty when no row has this virtualname.
            result = SQLDBManger.getDbHelper("Pub_TelLogin").Query(strSql).Tables[0];
            return result;
        }
        public bool GetRegisterr(string DbName)
        {
            string retstr = "";
            string strSql = @"SELECT CODE FROM SYS_CONFIG";
            // True whenever the helper's sqltoname returns anything but an empty string for column
            // 0 of SYS_CONFIG.
            retstr = SQLDBManger.getDbHelper("Pub_TelLogin").sqltoname(strSql, 0);
            return (retstr == "") ? false : true;
        }
        public System.Data.DataTable GetisstopUserRegister(string DbName,string imie, string name, string type, string tel, string virtualname)
        {
            // Each non-blank filter adds its own " and …" clause; the values are trimmed before
            // escaping. Every argument must be non-null, because Trim on null throws. Example:
            // name "Li" with the other filters blank gives " and USEPEOPLE='Li' ".
            string wheres = "";
            if (name.Trim() != "")
            {
                wheres += string.Format(@" and USEPEOPLE='{0}' ", EscapeSql(name.Trim()));
            }
            if (type.Trim() != "")
            {
                wheres += string.Format(@" and PHONETYPE='{0}' ", EscapeSql(type.Trim()));
            }
            if (tel.Trim() != "")
            {
                wheres += string.Format(@" and PHONETEL='{0}' ", EscapeSql(tel.Trim()));
            }
            if (imie.Trim() != "")
            {
                wheres += string.Format(@" and v.IMIECODE='{0}' ", EscapeSql(imie.Trim()));
            }
            // The "0=0" lets every built clause start with "and", whether it is the first one or
            // not. The virtualname condition is always applied after the optional filters.
            string strSql = string.Format(@"select DATAGUID,LOGINID,v.USERNAME username,IMIECODE,v.PHONETYPE,v.PHONETEL,ISSTOP,V.USEPEOPLE,SYSUSER,SYSDATE from INFO_USER_PHONELOGIN v where 0=0 {0}  and virtualname='{1}'", wheres,EscapeSql(virtualname));
            System.Data.DataTable _listDataTables = SQLDBManger.getDbHelper(DbName).Query(strSql).Tables[0]; 
            return _listDataTables;
        }
        public bool UpdateOne(string DbName,string imie, string name)
        {
            bool result = (false);
            string strSql = string.Format(@"update INFO_PHONELOGIN set IFISSTOP=0,NOTES=NOTES+'@停用手机控制' where 	IMIECODE='{0}' and virtualname='{1}'", EscapeSql(imie), EscapeSql(name));
            int kk = SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql);
            // Counts any non-negative ExecuteSql result as success, so matching zero rows still
            // returns true.
            if (kk >= 0)
            { result = true; }
            else
            { result = false; }
            return result;
        }
        public bool UpdateUserUpID(string DbName, string Guid, string upid, string name)
        {
            string strSql = @"update INFO_PHONELOGIN set actcode='" + EscapeSql(upid) + "' where 	DATAGUID='" + EscapeSql(Guid) + "' and virtualname='"+EscapeSql(name)+"'";
            // Same rule as UpdateOne: zero affected rows is success, and only a negative count
            // gives false.
            return (SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql) < 0) ? false : true;
        }
        public System.Data.DataTable GetDataa(string DbName,string name)
        {
            System.Data.DataTable result = new System.Data.DataTable();
            string strSql = @"select  IFISSTOP from INFO_PHONELOGIN where virtualname='" + EscapeSql(name) + "'";
            result = SQLDBManger.getDbHelper("Pub_TelLogin").Query(strSql).Tables[0];
            return result;
        }
        public string GetZhuceCount(string DbName,string name)
        {
            string retstr = "";
            string strSql = string.Format(@"SELECT USERACCOUNT FROM SYS_CONFIG where VIRTUALNAME='{0}'", EscapeSql(name));
            // Requires a SYS_CONFIG row for this VIRTUALNAME; with none, Rows[0] throws instead of
            // returning an empty string. Inside Register that exception becomes the returned
            // message.
            retstr = SQLDBManger.getDbHelper(DbName).Query(strSql).Tables[0].Rows[0][0].ToString();
            return retstr;
        }
        /// <summary>
        /// Builds a numeric string ID from a fresh GUID. It multiplies (byte + 1) for all 16 GUID
        /// bytes into an Int64, so each factor is 1 to 256. In the default unchecked context the
        /// product wraps around. The current tick count is then subtracted, so the result can be
        /// negative.
        /// </summary>
        private string GenerateId()
        {
            System.Int64 rand = 1;
            var uuid = Guid.NewGuid();
            for (int i = 0; i < uuid.ToByteArray().Length; i++)
            {
                rand *= (uuid.ToByteArray()[i] + 1);
            }
            return string.Format("{0}", rand - DateTime.Now.Ticks);
        }
        public string GetShiyong(string DbName, string name)
        {
            string result = "";
             
            // Looks up FIRSTMATCH for the first row whose LOGINID equals name, and returns an
            // empty string when no row matches. Register passes its virtualname here and parses
            // the result as a date.
            string strSql = string.Format(@"SELECT FIRSTMATCH FROM INFO_USER_PHONELOGIN where LOGINID='{0}' and {1}", EscapeSql(name), "0=0");
            System.Data.DataTable _listDataTables = SQLDBManger.getDbHelper("Pub_TelLogin").Query(strSql).Tables[0];
            if(_listDataTables.Rows.Count>0)
            {
                result = _listDataTables.Rows[0][0].ToString();
            }
            return result;
        }
       
        /// <summary>
        /// 获取生命周期
        /// </summary>
        /// <returns></returns> 
        public System.Data.DataTable GetUserLife(string DbName,string name)
        {
            // Returns both CODE and EXPIRY for rows whose LOGINID equals name. The "0=0" argument
            // only completes the WHERE clause.
            string strSql = string.Format(@"SELECT CODE,EXPIRY FROM INFO_USER_PHONELOGIN where LOGINID='{0}' and {1}", EscapeSql(name), "0=0");
            System.Data.DataTable _listDataTables = SQLDBManger.getDbHelper("Pub_TelLogin").Query(strSql).Tables[0]; 
            return _listDataTables;
        }
        #region ..........注册..............
        /// <summary>
        /// 注册
        /// </summary>
        /// <param name="IfUpdate">是否执行更改操作</param>
        /// <param name="PhoneType">手机类型</param>
        /// <param name="PhoneTel">手机是否有电话模块</param>
        /// <returns></returns>
        public string Register(string DbName,string IfUpdate,  string Phonenum, string PhoneType, string PhoneTel, string logihnid, string loginname, string UsePeople, string virtualname)
        {
            string returnstr = "";
            try
            {
               
                ////………………………检查一下是否有绑定的机子………………………
                string md5_ISSTOP = "";
                string md5_Count = "";
                string md5_CountTime = "";
                string md5_CurrentDate = "";  
                string Count = "";

                // A phone counts as bound when an ifhave=1 row for its IMIECODE has a LOGINID
                // above zero. If iflizhi also finds ifdelect = "1" for that phone number,
                // registration stops here with a refusal message.
                if (ifbangg(DbName, IfUpdate, Phonenum, logihnid, loginname, UsePeople,PhoneType,PhoneTel,virtualname))
                {
                    if (iflizhi(DbName, Phonenum, virtualname))
                    {
                        returnstr = "此用户账号已被绑定以在停用，点击确定后不再继续绑定，进入系统";
                        return returnstr;
                    }
                }
                // The licence values below are read only when SYS_CONFIG has a CODE. Otherwise
                // every md5_ string stays empty, and the date parse that follows fails and returns
                // md5_CurrentDate, which is the empty string.
                if (GetRegister(DbName))
                {
                    md5_ISSTOP = GetIfISSTOP(DbName, virtualname);
                    // md5_CountTime is the CODE of the first INFO_USER_PHONELOGIN row whose
                    // LOGINID equals virtualname. Whether it is empty decides which of the two
                    // branches below runs.
                    md5_CountTime = GetIfRegister(DbName, virtualname);
                    md5_CurrentDate = GetShiyong(DbName, virtualname);

                    // Count and md5_Count are filled only when GetData returns a row. md5_Count is
                    // later compared as an integer against the USERACCOUNT value from SYS_CONFIG.
                    System.Data.DataTable dtt = GetData(DbName, virtualname);
                    if (dtt.Rows.Count > 0)
                    {
                        Count = dtt.Rows[0]["CODE"].ToString();
                        md5_Count = dtt.Rows[0]["USERACCOUNT"].ToString();
                       
                    }
                   
                }

                // This branch runs when no CODE date is stored. Access then depends on how many
                // days have passed since the FIRSTMATCH date and since the decrypted EXPIRY date.
                if (md5_CountTime == "")
                {
                    TimeSpan ts, tss;
                    try
                    {
                        ts = DateTime.Now - DateTime.Parse(md5_CurrentDate.ToString());
                    }
                    catch
                    {
                        // If the FIRSTMATCH value does not parse as a date, the raw value is
                        // returned as the result, which is the empty string when no row was found.
                        return md5_CurrentDate.ToString();
                    }
                    ts = DateTime.Now - DateTime.Parse(md5_CurrentDate.ToString());
                    // Casting to int truncates the day count. After 15.9 days the value is 15 and
                    // the phone passes; after 16.2 days it is 16 and the expiry message is
                    // returned.
                    if ((int)ts.TotalDays > 15)
                    {
                        returnstr = "授权过期，请联系产品供应商.";
                        return returnstr;
                    }

                    string sqts = @"SELECT EXPIRY FROM INFO_USER_PHONELOGIN"; 

                    // Takes EXPIRY from the first row of INFO_USER_PHONELOGIN, whichever row that
                    // is, with no LOGINID or virtualname filter.
                    System.Data.DataTable dddddatatable = SQLDBManger.getDbHelper(DbName).Query(sqts).Tables[0];
                    try
                    {
                        // The stored EXPIRY must be hex-encoded DES ciphertext of a date string
                        // under this key. Bad hex, bad padding or a non-date result all fall into
                        // the catch and return the decryption error message.
                        tss = DateTime.Now - DateTime.Parse(MD5Decrypt(dddddatatable.Rows[0][0].ToString(), "KeyYwV04"));
                    }
                    catch
                    {
                        returnstr = "系统解密出现错误，请联系供应商";
                        return returnstr;
                    }
                    if ((int)ts.TotalDays > 15 && (int)tss.TotalDays > 15)
                    {
                        returnstr = "授权过期，请联系产品供应商.";
                        return returnstr;
                    }


                    // ifbang refreshes the phone's existing row or inserts one. If no row exists
                    // for this IMIECODE it returns false, and the else branch creates the row
                    // through InsertUser.
                    if (ifbang(DbName, IfUpdate, Phonenum, logihnid, loginname, UsePeople, PhoneType, PhoneTel, virtualname))
                    {
                        returnstr = "success"; 
                        return returnstr;
                    }
                    else
                    {
                        // The new row's DATAGUID is the hex DES encryption of a GenerateId value.
                        // An empty isstop makes InsertUser leave the ISSTOP column out of the
                        // insert.
                        string upid = GenerateId();
                        if (InsertUser(DbName, MD5Encrypt(upid, "KeyYwV05"), logihnid, loginname, Phonenum, PhoneType, PhoneTel, "", UsePeople, virtualname))
                        {
                            returnstr = "success";
                            return returnstr;
                        }
                        else
                        {
                            returnstr = "绑定失败，请检查绑定码是否正确";
                        } 

                        return returnstr;
                    }
                }
                else
                {
                    // Formatting and re-parsing today's date gives today at midnight. Because
                    // Compare must be greater than zero, the phone is refused only from the day
                    // after the stored date; on the stored day itself it still passes.
                    DateTime now_ActiveTime =  DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd"));
                    DateTime md5_ActiveTime = DateTime.Parse(md5_CountTime);
                    if (System.DateTime.Compare(now_ActiveTime, md5_ActiveTime) > 0)
                    {
                        returnstr = "授权过期，请联系产品供应商.";
                        return returnstr;
                    }

                    string ids = md5_Count.ToString();
                    string userAm = GetZhuceCount(DbName, virtualname);
                    // Compares md5_Count with the SYS_CONFIG USERACCOUNT for this virtualname; a
                    // non-numeric value on either side throws and the exception message is
                    // returned. Example: 5 against 3 allows new phones to bind. 3 against 3 allows
                    // only phones that are already bound. 2 against 3 refuses every phone.
                    if (int.Parse(ids) > int.Parse(userAm))
                    {
                        // An already bound phone always gets "success" in this case. ifbang only
                        // refreshes its row, and any exception from that refresh is swallowed.
                        if (ifbangding(DbName, Phonenum, virtualname))
                        { 
                            try
                            {
                                if (ifbang(DbName, IfUpdate, Phonenum, logihnid, loginname, UsePeople, PhoneType, PhoneTel, virtualname))
                                {
                                    returnstr = "success"; 
                                    return returnstr;
                                }
                            }
                            catch
                            { }

                            returnstr = "success";
                            return returnstr;
                        }
                        else
                        {
                            if (ifbang(DbName, IfUpdate, Phonenum, logihnid, loginname, UsePeople, PhoneType, PhoneTel, virtualname))
                            {
                                returnstr = "success"; 
                                return returnstr;
                            }
                            else
                            {
                                // When ifbang cannot bind the phone, returnstr is still empty
                                // here, so the caller gets an empty string rather than a message.
                                return returnstr;
                            }
                        } 
                        
                    }
                    else if (int.Parse(ids) == int.Parse(userAm))
                    {
                        // With equal counts, a phone succeeds only if it already has a row with
                        // ifhave<>1. Nothing is written.
                        if (ifbangding(DbName, Phonenum, virtualname))
                        {
                            returnstr = "success"; 
                            return returnstr;
                        }
                        else
                        {
                            returnstr = @"手机未授权，请联系供应商";
                            return returnstr;
                        }
                        
                    }
                    else
                    {
                       returnstr = @"手机未授权，请联系供应商";
                        return returnstr;
                    }
                } 
            }
            catch (Exception ex)
            {
                // Any exception raised during registration is turned into its message text, so
                // callers receive a string in every case.
                return ex.Message;
            }
            return returnstr;
        }
        /// <summary>
        /// 子方法.插入.mak码用户
        /// </summary>
        /// <param name="Guid"></param>
        /// <param name="Loginid"></param>
        /// <param name="UserName"></param>
        /// <param name="Imie"></param>
        /// <param name="PhoneType"></param>
        /// <param name="PhoneTel"></param>
        /// <param name="isstop"></param>
        /// <returns></returns>
        public bool InsertUser(string DbName, string Guid, string Loginid, string UserName,
            string Imie, string PhoneType, string PhoneTel, string isstop, string UsePeople, string virtualname)
        {
            bool InsertOk = ( false);
            string strSql = "";
            DbHelperSQL dhb = SQLDBManger.getDbHelper(DbName);
            // Chooses between updating and inserting by checking for an existing ifhave=1 row for
            // this IMIECODE and virtualname.
            System.Data.DataTable haveCountDataTable = dhb.Query(@"SELECT * FROM INFO_USER_PHONELOGIN WHERE   IMIECODE='" + EscapeSql(Imie) + "' and virtualname='"+EscapeSql(virtualname)+"' anD ifhave=1").Tables[0];
            if (haveCountDataTable.Rows.Count > 0)
            {
                // This update filters only on IMIECODE and virtualname, so it rewrites every
                // matching row, not only the ifhave=1 one. MODIFYTIME is written as DateTime.Now
                // in the current culture's text format.
                string upstr = @"update INFO_USER_PHONELOGIN set	
LOGINID='" + EscapeSql(Loginid) + @"',
USERNAME='" + EscapeSql(UserName) + @"', 
USEPEOPLE='" + EscapeSql(UsePeople) + @"', 
PHONETYPE='" + EscapeSql(PhoneType) + @"',
PHONETEL='" + EscapeSql(PhoneTel) + @"', 
MODIFYTIME='" + DateTime.Now.ToString() + @"'
where IMIECODE='" + EscapeSql(Imie) + "' and virtualname='"+EscapeSql(virtualname)+"'";
            int upok = SQLDBManger.getDbHelper(DbName).ExecuteSql(upstr);
            // A non-negative count is success here, while the insert path below needs at least one
            // inserted row.
            if (upok >= 0)
            {
                InsertOk = ( true);
            }
            }
            else
            {
                // isstop must be non-null, since it is trimmed. When it is blank, ISSTOP is left
                // out of the insert column list.
                if (isstop.Trim() != "")
                {
                    strSql = string.Format(@"INSERT INTO INFO_USER_PHONELOGIN
                ( virtualname,MODIFYTIME,DATAGUID,LOGINID,USERNAME,IMIECODE,PHONETYPE,PHONETEL,ISSTOP,USEPEOPLE,SYSDate)VALUES
                ('{9}','{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}',getdate())",DateTime.Now.ToString(),
                EscapeSql(Guid), EscapeSql(Loginid), EscapeSql(UserName), EscapeSql(Imie), EscapeSql(PhoneType), EscapeSql(PhoneTel), EscapeSql(isstop), EscapeSql(UsePeople),EscapeSql(virtualname));
                }
                else
                {
                    strSql = string.Format(@"INSERT INTO INFO_USER_PHONELOGIN
                
                (virtualname, MODIFYTIME,DATAGUID,LOGINID,USERNAME,IMIECODE,PHONETYPE,PHONETEL,USEPEOPLE,SYSDate)VALUES
                ('{9}','{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}',getdate())", DateTime.Now.ToString(),
                EscapeSql(Guid), EscapeSql(Loginid), EscapeSql(UserName), EscapeSql(Imie), EscapeSql(PhoneType), EscapeSql(PhoneTel), EscapeSql(UsePeople), EscapeSql(UsePeople), EscapeSql(virtualname));
                }

                InsertOk = (SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql) > 0) ? true : false;
            }
            
            return InsertOk;
        }
        /// <summary>
        /// 子方法.获取.imie
        /// </summary>
        /// <param name="imie"></param>
        /// <returns></returns>
        public System.Data.DataTable Getifbang(string DbName,string imie, string name)
        {
            // Returns a one-row table holding the count. Rows with ifhave = 1 are not counted, and
            // by SQL comparison rules neither are rows where ifhave is NULL.
            string strSql = string.Format(@"SELECT Count(*) FROM INFO_USER_PHONELOGIN WHERE   IMIECODE='{0}' and virtualname='{1}' {2}", EscapeSql(imie), EscapeSql(name),"and ifhave<>1");
            System.Data.DataTable _listDataTables = SQLDBManger.getDbHelper(DbName).Query(strSql).Tables[0];
            return _listDataTables;
        }
        /// <summary>
        /// 更改.imie
        /// </summary>
        /// <param name="imie"></param>
        /// <param name="guid"></param>
        /// <param name="loginid"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool update(string DbName, string imie, string guid,string loginid, string name)
        {
            bool result = ( false);
            // Moves a row to a new IMIECODE only when DATAGUID, LOGINID and virtualname all match
            // and ifhave is not 1. MODIFYTIME is set by the database clock.
            string strSql = string.Format(@"update INFO_USER_PHONELOGIN set IMIECODE='{0}',MODIFYTIME=getDate() where DATAGUID='{1}' and LOGINID='{2}' and virtualname='{3}' and ifhave<>1", EscapeSql(imie), EscapeSql(guid),EscapeSql(loginid),EscapeSql(name));
            int kk = SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql);
            // true only when at least one row was changed.
            if (kk > 0)
            { result = true; }
            else
            { result = false; }
            return result;
        }
        /// <summary>
        /// 查询有没有绑定的
        /// </summary>
        /// <param name="imie"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool ifbangding(string DbName, string imie, string name)
        {
            bool result = ( false);
            string strSql = string.Format(@"SELECT Count(*) FROM INFO_USER_PHONELOGIN WHERE IMIECODE='{0}' and virtualname='{1}' {2}", EscapeSql(imie), EscapeSql(name),"and ifhave<>1");
            System.Data.DataTable _listDataTables = SQLDBManger.getDbHelper(DbName).Query(strSql).Tables[0];
            if (_listDataTables.Rows.Count > 0)
            {
                // The COUNT query always returns one row, so the result depends on whether that
                // count is above zero.
                if(int.Parse(_listDataTables.Rows[0][0].ToString())>0)
                { result = true;
                }
            }
            return result;
        }
        public bool ifbang(string DbName, string IfUpdate, string imie, string Loginid, string UserName,
            string UsePeople, string PhoneType, string PhoneTel, string name)
        {
            bool result = ( false);
            // Only the first row's LOGINID is checked. If no row matches, the method returns false
            // without writing anything.
            string strSql = string.Format(@"SELECT LOGINID FROM INFO_USER_PHONELOGIN WHERE IMIECODE='{0}' and virtualname='{1}'", EscapeSql(imie), EscapeSql(name));
            System.Data.DataTable _listDataTables = SQLDBManger.getDbHelper(DbName).Query(strSql).Tables[0];
            if (_listDataTables.Rows.Count > 0)
            {
                // LOGINID must parse as an integer, otherwise this throws. A value above zero
                // refreshes all rows for this IMIECODE and virtualname, while zero or below
                // inserts a new row instead.
                if (int.Parse(_listDataTables.Rows[0][0].ToString())>0)
                { 
                    string upstr = @"update INFO_USER_PHONELOGIN set	
LOGINID='" + EscapeSql(Loginid) + @"',
USERNAME='" + EscapeSql(UserName) + @"', 
USEPEOPLE='" + EscapeSql(UsePeople) + @"', 
PHONETYPE='" + EscapeSql(PhoneType) + @"',
PHONETEL='" + EscapeSql(PhoneTel) + @"'
where IMIECODE='" + EscapeSql(imie) + "' and virtualname='"+EscapeSql(name)+"'";
                    int upok = SQLDBManger.getDbHelper(DbName).ExecuteSql(upstr);
                    if (upok >= 0)
                    {
                        result = true;
                    } 
                }
                else
                {
                    // The new row gets a DATAGUID from GenerateId, and its MODIFYTIME is written
                    // as DateTime.Now text in the current culture.
                    string guid = GenerateId();
                    strSql = string.Format(@"INSERT INTO INFO_USER_PHONELOGIN
                ( DATAGUID,LOGINID,USERNAME,IMIECODE,PHONETYPE,PHONETEL,USEPEOPLE,MODIFYTIME,virtualname,SYSDate)VALUES
                ('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}',getdate())",
                     guid, EscapeSql(Loginid), EscapeSql(UserName), EscapeSql(imie), EscapeSql(PhoneType), EscapeSql(PhoneTel), EscapeSql(UsePeople), DateTime.Now.ToString(), EscapeSql(name));

                    // The insert counts as success for any non-negative ExecuteSql result.
                    bool resulttt = (SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql) < 0) ? false : true;
                    if (resulttt == true)
                    {
                        result = true;
                    }

                }
            }
            return result;
        }

        public string MD5Encrypt(string CDKEY, string sKey)
        {
            // Despite the name, this encrypts with DES in the provider's default mode and padding.
            // The input bytes come from Encoding.Default.
            System.Security.Cryptography.DESCryptoServiceProvider provider = new System.Security.Cryptography.DESCryptoServiceProvider();
            byte[] bytes = System.Text.Encoding.Default.GetBytes(CDKEY);
            // Key and IV are both the ASCII bytes of sKey, so sKey must be exactly 8 ASCII
            // characters or assigning the DES key throws.
            provider.Key = System.Text.Encoding.ASCII.GetBytes(sKey);
            provider.IV = System.Text.Encoding.ASCII.GetBytes(sKey);
            System.IO.MemoryStream stream = new System.IO.MemoryStream();
            System.Security.Cryptography.CryptoStream stream2 = new System.Security.Cryptography.CryptoStream(stream, provider.CreateEncryptor(), System.Security.Cryptography.CryptoStreamMode.Write);
            stream2.Write(bytes, 0, bytes.Length);
            stream2.FlushFinalBlock();
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            byte[] buffer2 = stream.ToArray();
            // Each cipher byte is written as two upper-case hex digits. Because DES pads to 8-byte
            // blocks, a 10-byte input gives 16 bytes, which is 32 hex characters.
            for (int i = 0; i < buffer2.Length; i++)
            {
                byte num2 = buffer2[i];
                builder.AppendFormat("{0:X2}", num2);
            }
            string s = builder.ToString();
            return builder.ToString();
        }
        public string MD5Decrypt(string CDKEY, string sKey)
        {
            System.Security.Cryptography.DESCryptoServiceProvider provider = new System.Security.Cryptography.DESCryptoServiceProvider();
            // Reads the input as pairs of hex digits. An odd trailing character is ignored, and a
            // non-hex pair throws FormatException.
            byte[] buffer = new byte[CDKEY.Length / 2];
            for (int x = 0; x < CDKEY.Length / 2; x++)
            {
                int i = (System.Convert.ToInt32(CDKEY.Substring(x * 2, 2), 0x10));
                buffer[x] = (byte)i;
            } 
            // The same 8-character key is used as both key and IV, so only text produced by
            // MD5Encrypt with that key decrypts. Otherwise FlushFinalBlock throws on bad padding.
            provider.Key = System.Text.Encoding.ASCII.GetBytes(sKey);
            provider.IV = System.Text.Encoding.ASCII.GetBytes(sKey);

            System.IO.MemoryStream stream = new System.IO.MemoryStream();
            System.Security.Cryptography.CryptoStream stream2 =
                new System.Security.Cryptography.CryptoStream(stream, provider.CreateDecryptor(),
                System.Security.Cryptography.CryptoStreamMode.Write);
            stream2.Write(buffer, 0, buffer.Length);
            stream2.FlushFinalBlock();
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            // The plaintext bytes are decoded with Encoding.Default, which matches the encoding
            // MD5Encrypt uses.
            return System.Text.Encoding.Default.GetString(stream.ToArray());
        }

        #endregion
        /// <summary>
        /// 获取.是否停用
        /// </summary>
        /// <returns></returns>
         public string GetIfISSTOP(string DbName,string name)
        {
            string result = "";
            // Returns the trimmed IFISSTOP of the first INFO_PHONELOGIN row for this virtualname
            // from the Pub_TelLogin helper, or an empty string when there is none.
            string strSql = string.Format(@"SELECT IFISSTOP FROM INFO_PHONELOGIN WHERE {0} AND {1}", "virtualname='"+EscapeSql(name)+"'", "0=0");
            System.Data.DataTable _listDataTables = SQLDBManger.getDbHelper("Pub_TelLogin").Query(strSql).Tables[0];
            if (_listDataTables.Rows.Count > 0)
            {
                result = _listDataTables.Rows[0][0].ToString().Trim();
            } 
            return result;
        }
        /// <summary>
        /// 获取.日期
        /// </summary>
        /// <returns></returns>
         public string GetIfRegister(string DbName, string name)
        {
            string result = "";
            // EXPIRY is selected, but only CODE (column 0) is returned. LOGINID is matched against
            // name, and the result is an empty string when no row matches.
            string strSql = string.Format(@"SELECT CODE,EXPIRY FROM INFO_USER_PHONELOGIN where LOGINID='{0}' and {1}", EscapeSql(name), "0=0");
            System.Data.DataTable _listDataTables = SQLDBManger.getDbHelper("Pub_TelLogin").Query(strSql).Tables[0];
            if (_listDataTables.Rows.Count > 0)
            {
                result = _listDataTables.Rows[0][0].ToString().Trim();
            } 
            return result;
        }
        /// <summary>
        /// 是否有管理员存在
        /// </summary>
        /// <returns></returns> 
        public bool GetRegister(string DbName)
        {
            string retstr = "";
            string strSql = @"SELECT CODE FROM SYS_CONFIG";
             // Same check as GetRegisterr: true when sqltoname returns a non-empty CODE from
             // SYS_CONFIG.
             retstr = SQLDBManger.getDbHelper("Pub_TelLogin").sqltoname(strSql, 0);
            return (retstr == "") ? false : true;
        }

        public bool ifbangg(string DbName, string IfUpdate, string imie, string Loginid, string UserName, 
            string UsePeople, string PhoneType, string PhoneTel, string name)
        {
            bool result = ( false);
            // Looks only at rows marked ifhave=1 for this IMIECODE and virtualname.
            string strSql = string.Format(@"SELECT LOGINID FROM INFO_USER_PHONELOGIN WHERE IMIECODE='{0}' AND {1}  and virtualname='{2}'", EscapeSql(imie), "ifhave=1",EscapeSql(name));
            System.Data.DataTable _listDataTables = SQLDBManger.getDbHelper(DbName).Query(strSql).Tables[0];
            if (_listDataTables.Rows.Count > 0)
            {
                // LOGINID must parse as an integer or this throws; only a value above zero counts
                // as bound.
                if (int.Parse(_listDataTables.Rows[0][0].ToString()) > 0)
                {
                     result = true; 
                }
            } 
            return result;
        }

        public bool iflizhi(string DbName, string Phonenum, string name)
        {
            bool result = ( false);
            // Matches the phone number against PHONENUM in INFO_PHONELOGIN, limited to rows with
            // ifhave=1.
            string strSql = string.Format(@"SELECT ifdelect FROM INFO_PHONELOGIN WHERE PHONENUM='{0}' AND {1} and virtualname='{2}' anD ifhave=1",
                EscapeSql(Phonenum), "0=0", EscapeSql(name));
            System.Data.DataTable _listDataTables = SQLDBManger.getDbHelper(DbName).Query(strSql).Tables[0];
            if (_listDataTables.Rows.Count > 0)
            {
                // Only the exact text "1" in ifdelect marks the account as stopped. Any other
                // value, or no row at all, gives false.
                if (_listDataTables.Rows[0][0].ToString() == "1")
                { 
                    result = true; 
                }
            }
            return result;
        }
       
    }
}
