/*
 * Reads and writes device-registration rows for a phone interface by building SQL text and running
 * it through the helper that DBManager.SQLDBManger.getDbHelper returns for a name. Per-device rows
 * live in Belrator_UseUser, looked up by GUID or imie. Licence data comes from the first row of
 * Belrator_UUID, which several methods read through the connection named by
 * PhoneInterfaceHelper.GetLoginParm() instead of DbName. Register ties these together: it checks
 * for an existing binding and the leave flag, loads licence values, then applies either a 15-day
 * trial rule or an expiry date plus a device limit before binding through ifbang or InsertUser.
 * Caller values are quoted through SqlText, except the where fragment of GetRegister, which is
 * appended as given.
 */
using System;
using System.Data;
using System.Linq;

namespace DBUtility.PhoneInterface
{
    /// <summary>
    /// Holds no fields; every method builds its own query and takes a helper per call, so no state
    /// is kept between calls.
    /// </summary>
    public class Belrator_Data
    {
        public Belrator_Data()
        { }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, e.g. a'b
        /// becomes a''b; null stays null, and concatenating null into a query gives an empty
        /// literal.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 设置删除标记
        /// </summary>
        public bool deleted(string DbName,string Guid,string deleted)
        {
            // Writes the flag as text into isDeled for the row with this GUID; returns false only
            // when ExecuteSql returns a negative value, so an update matching zero rows still
            // returns true.
            string sql = "update Belrator_UseUser set isDeled='" + SqlText(deleted) + "' where GUID='" + SqlText(Guid) + "'";
            if (DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(sql) < 0)
            { return false; }
            else { return true; }
        }

        /// <summary>
        /// 获得数据
        /// </summary>
        public System.Data.DataTable GetisstopUserRegister(string DbName,string imie, string name, string type, string tel,
             int pageSize, int pIndex, ref  int recordCount,string order)
        {

            // Each non-empty filter appends an and-clause on an a. column, so where is either
            // empty or a run of and-conditions that can follow isDeled=0 in both queries below.
            string where = "";
            if (!string.IsNullOrEmpty(name))
            {
                where = string.Format("{0} and a.USEPEOPLE='{1}'", where, SqlText(name));
            }
            if (!string.IsNullOrEmpty(type))
            {
                where = string.Format("{0} and a.PHONETYPE='{1}'", where, SqlText(type));
            }
            if (!string.IsNullOrEmpty(tel))
            {
                where = string.Format("{0} and a.PHONETEL='{1}'", where, SqlText(tel));
            }
            if (!string.IsNullOrEmpty(imie))
            {
                where = string.Format("{0} and a.imie='{1}'", where, SqlText(imie));
            }
            // The count uses the same filters as the page query so recordCount matches the
            // filtered set; int.Parse reads it from the first cell.
            string sql = "Select count(*) from Belrator_UseUser a where  isDeled=0 " + where + "";
            DataTable dt = DBManager.SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            recordCount = int.Parse(dt.Rows[0][0].ToString());
            // Paging excludes the first pageSize*(pIndex-1) GUIDs in GUID order and takes the next
            // pageSize rows. Example: pageSize 20, pIndex 3 excludes the top 40 GUIDs and returns
            // rows 41 to 60; pIndex 1 gives select top 0, an empty exclusion list, so the first
            // page comes back. The outer query repeats where so unfiltered rows cannot fill the
            // page.
            string orderBy = " order by a.GUID";
            sql = "SELECT TOP " + pageSize + " *,'1' as selectchk FROM Belrator_UseUser a where  isDeled=0 and GUID not in (select top " + pageSize * (pIndex - 1) +
                " GUID from Belrator_UseUser a where  isDeled=0 " + where + orderBy + ") " + where + orderBy + ";";
            return DBManager.SQLDBManger.getDbHelper(DbName).Query(sql.ToString()).Tables[0];
        }
        /// <summary>
        /// 获得数据
        /// </summary>
        public System.Data.DataTable GetRegister(string DbName, string where)
        {
            // where is appended verbatim after 1=1, so callers pass a fragment starting with and,
            // or an empty string to get every row of the view.
            string sql = "select *,1 as selectchk from v_Belrator_UseUser  where 1=1  " + where + "  ";
            DataTable dt = DBManager.SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
           
            return dt;
        }
        /// <summary>
        /// 修改使用人信息
        /// </summary>
        public  bool UpdateUser(string DbName, string GUID, string USEPEOPLE, string PHONETYPE, string PHONETEL)
        {
            // Unlike deleted and UpdateUserUpID, success here needs at least one affected row;
            // UPDATETIME comes from the local clock.
            bool result = false;
            string sql = "update Belrator_UseUser set USEPEOPLE='" + SqlText(USEPEOPLE) + "',PHONETYPE='" + SqlText(PHONETYPE) + "',PHONETEL='" + SqlText(PHONETEL) + "',UPDATETIME='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' where Guid='" + SqlText(GUID) + "'";
            result = DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(sql) > 0;
            return result;
        }

        /// <summary>
        /// Reads all of Belrator_UUID through the login connection rather than the DbName one;
        /// Register takes Valid0 and Valid1 from its first row.
        /// </summary>
        public System.Data.DataTable GetData(string DbName)
        {
            System.Data.DataTable dt = new DataTable();
            string sql = "select * from Belrator_UUID";
            dt = DBManager.SQLDBManger.getDbHelper(DBUtility.PhoneInterface.PhoneInterfaceHelper.GetLoginParm()).Query(sql).Tables[0];
            return dt;
        }

        /// <summary>
        /// 判断是否为合法用户
        /// </summary>
        /// <param name="DbName"></param>
        /// <returns></returns>
        public bool GetRegisterr(string DbName)
        {
            // Returns false only when sqltoname yields the exact string 0; any other result counts
            // as true.
            string sql = "";
            string str = "";
            str = DBManager.SQLDBManger.getDbHelper(DBUtility.PhoneInterface.PhoneInterfaceHelper.GetLoginParm()).sqltoname(sql, 0);
            return str == "0" ? false : true;
        }
        /// <summary>
        /// 获得数据
        /// </summary>
        public System.Data.DataTable GetisstopUserRegister(string DbName, string imie, string name, string type, string tel)
        {
            // Unlike the paged overload, filters are trimmed before testing, so a whitespace-only
            // argument is skipped and a null one throws NullReferenceException; no count or paging
            // is done.
            string where = "";
            if (name.Trim() != "")
            {
                where = string.Format("{0} and a.USEPEOPLE='{1}'", where, SqlText(name.Trim()));
            }
            if (type.Trim() != "")
            {
                where = string.Format("{0} and a.PHONETYPE='{1}'", where, SqlText(type.Trim()));
            }
            if (tel.Trim() != "")
            {
                where = string.Format("{0} and a.PHONETEL='{1}'", where, SqlText(tel.Trim()));
            }
            if (imie.Trim() != "")
            {
                where = string.Format("{0} and a.imie='{1}'", where, SqlText(imie.Trim()));
            }
            string sql = "select *,1 as selectchk from v_Belrator_UseUser  where 1=1  " + where + "  ";
            DataTable dt = DBManager.SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            return dt;
        }

        /// <summary>
        /// Adds one to UseCount on every row with this imie; any non-negative result, including
        /// zero matched rows, returns true.
        /// </summary>
        public bool UpdateOne(string DbName, string imie)
        {
            bool flag = false;
            string sql = string.Format("update Belrator_UseUser set UseCount=UseCount+1 where imie='{0}'", SqlText(imie));
            int result = DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(sql);
            if (result >= 0)
            {
                flag = true;
            }
            else { flag = false; }
            return flag;
        }

        /// <summary>
        /// 修改更新人
        /// </summary>
        public bool UpdateUserUpID(string DbName, string Guid, string upid)
        {
            // Same success rule as deleted: only a negative ExecuteSql result gives false.
            string sql = "update Belrator_UseUser set UpdateUserId='" + SqlText(upid) + "' where GUID='" + SqlText(Guid) + "'";
            if (DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(sql) < 0)
            { return false; }
            else { return true; }
        }

        /// <summary>
        /// Same query and login connection as GetData.
        /// </summary>
        public System.Data.DataTable GetDataa(string DbName)
        {
            System.Data.DataTable dt = new DataTable();
            string sql = "select * from Belrator_UUID";
            dt = DBManager.SQLDBManger.getDbHelper(DBUtility.PhoneInterface.PhoneInterfaceHelper.GetLoginParm()).Query(sql).Tables[0];
            return dt;
        }

        /// <summary>
        /// 得到注册量
        /// </summary>
        /// <param name="DbName"></param>
        /// <returns></returns>
        public string GetZhuceCount(string DbName)
        {
            string sql = "";
            string zhuce = "";
            // Counts all rows in Belrator_UseUser, including ones flagged in isDeled, and returns
            // the count as text; Register compares it with Valid1 as the device limit.
            sql = "select count(*) from Belrator_UseUser";
            zhuce = DBManager.SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0].Rows[0][0].ToString();
            return zhuce;
        }

        /// <summary>
        /// Multiplies (byte + 1) over the 16 bytes of a new Guid, each factor 1 to 256, subtracts
        /// the current tick count and prints the result as lowercase hex. In the default unchecked
        /// context the long product wraps, and a negative difference prints in 64-bit
        /// two's-complement form, e.g. -1 gives ffffffffffffffff.
        /// </summary>
        private string GenerateId()
        {
            long i = 1;
            byte[] numArray = Guid.NewGuid().ToByteArray();
            for (int j = 0; j < numArray.Length; j++)
            {
                byte num2 = numArray[j];
                i *= num2 + 1;
            }
            return string.Format("{0:x}", i - DateTime.Now.Ticks);
        }

        /// <summary>
        /// 得到试用期
        /// </summary>
        /// <param name="DbName"></param>
        /// <returns></returns>
        public string GetShiyong(string DbName)
        {
            // Returns the untrimmed first cell of the first Belrator_UUID row, or an empty string
            // when the table is empty; Register parses it as the trial start date.
            string sql = "";
            string RegisterTime = "";
            sql = "select * from Belrator_UUID";
            DataTable dt = DBManager.SQLDBManger.getDbHelper(DBUtility.PhoneInterface.PhoneInterfaceHelper.GetLoginParm()).Query(sql).Tables[0];
            if (dt.Rows.Count > 0)
            {
                RegisterTime = dt.Rows[0][0].ToString();
            }
            return RegisterTime;
        }

        /// <summary>
        /// Same query and login connection as GetData, returning the whole table.
        /// </summary>
        public  System.Data.DataTable GetUserLife(string DbName)
        {
            string sql = "select * from Belrator_UUID";
            DataTable dt = DBManager.SQLDBManger.getDbHelper(DBUtility.PhoneInterface.PhoneInterfaceHelper.GetLoginParm()).Query(sql).Tables[0];
            return dt;
        }

        /// <summary>
        /// 是否离职
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="Phonenum"></param>
        /// <returns></returns>
        public bool iflizhi(string DbName, string Phonenum)
        {
            // Looks up Belrator_UseUserInfo by Tel; true only when a row exists and its first IfIN
            // value is the text 0, so no row or any other value gives false.
            bool ifexesist = false;
            string sql = string.Format("select IfIN from Belrator_UseUserInfo where Tel='{0}'", SqlText(Phonenum));
            DataTable scoredata = DBManager.SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            if (scoredata.Rows.Count > 0)
            {//存在记录
                if (scoredata.Rows[0][0].ToString().Equals("0"))
                {//已离
                    ifexesist = true;
                }
            }
            return ifexesist;
        }

        /// <summary>
        /// 注册
        /// </summary>
        /// <returns></returns>
        public string Register(string DbName, string IfUpdate, string Phonenum, string PhoneType, string PhoneTel,
            string logihnid, string loginname, string UsePeople)
        {
            // Returns a message string at the first decisive check. First, when the number already
            // has a Belrator_UseUser row and iflizhi marks it, the already-bound message is
            // returned at once.
            string str = "";
            string isstop = "";
            string register = "";
            string guid = "";//接收UUID
            string shiyong = "";//接收试用期
            string Valid0 = "";
            string Valid1 = "";
            if (ifbangg(DbName, IfUpdate, Phonenum, logihnid, loginname, UsePeople, PhoneType, PhoneTel))
            { if (iflizhi(DbName, Phonenum)) { str = "当前IMEI已绑定，绑定号码为"; return str; } }//已经绑定
            // When GetRegister returns false, register, shiyong, Valid0 and Valid1 stay empty, so
            // the trial branch below runs.
            if (GetRegister(DbName))//成功返回True   否则False
            {
                isstop = GetIfISSTOP(DbName);
                register = GetIfRegister(DbName);
                shiyong = GetShiyong(DbName);
                System.Data.DataTable dtw = GetData(DbName);
                if (dtw.Rows.Count > 0)
                {
                    Valid0 = dtw.Rows[0]["Valid0"].ToString();
                    Valid1 = dtw.Rows[0]["Valid1"].ToString();
                }
            }
            // An empty register value selects the trial rules; DateTime.Parse(shiyong) must then
            // succeed, and an empty or unparsable start date throws FormatException out of this
            // method.
            if (register.Trim().Equals(""))
            {//试用版
                // Elapsed days are truncated: 15.9 days counts as 15 and passes, 16.0 is rejected.
                if ((int)(DateTime.Now - DateTime.Parse(shiyong)).TotalDays > 15)
                { str = "授权已过期！"; return str; }//超过试用期限
                else
                {
                    // ifbang updates an existing imie row or inserts one with this id; if it
                    // returns false, a fresh id is generated and InsertUser is tried as a
                    // fallback.
                    guid = GenerateId();
                    if (ifbang(DbName, guid, IfUpdate, Phonenum, logihnid, loginname, UsePeople, PhoneType, PhoneTel))
                    { str = "操作成功！"; return str; }
                    else
                    {
                        guid = GenerateId();
                        if (InsertUser(DbName, guid, logihnid, loginname, Phonenum, PhoneType, PhoneTel, "", UsePeople))//成功返回TRUE 否则FALSE
                        {
                            str = "操作成功！";
                            return str;
                        }
                        else
                        {
                            str = "操作失败！";
                            return str;
                        }
                    }
                }
            }
            else
            {//注册版
                // Today at midnight, so a date-only expireTime stays valid through its whole day:
                // Compare is positive only from the next day on.
                DateTime Now = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd"));
                string expireTime = register;
                
                if (DateTime.Compare(Now, DateTime.Parse(expireTime)) > 0)
                 {
                      str = "授权已过期！";
                      return str;
                    
                }
                else 
                {
                    try
                    {
                        string zhuceCount = "";
                        string zhuceCount2 = "";
                        try
                        {
                            // Valid1 is the device limit and zhuceCount the current row count; if
                            // GetZhuceCount throws, zhuceCount stays empty, int.Parse below throws
                            // into the outer catch, and the method returns str, still empty.
                            zhuceCount2 = Valid1;
                            zhuceCount = GetZhuceCount(DbName);
                        }
                        catch
                        { }

                        // Below the limit, success is reported whatever ifbang returns; both
                        // ifbangding outcomes run the same steps.
                        if (int.Parse(zhuceCount2) > int.Parse(zhuceCount))
                        {
                            try
                            {
                                if (ifbangding(DbName, Phonenum))
                                {
                                    guid = GenerateId();
                                    if (ifbang(DbName, guid, IfUpdate, Phonenum, logihnid, loginname, UsePeople, PhoneType, PhoneTel))
                                    { }
                                    str = "操作成功！";
                                    return str;
                                }
                                else//手机新增
                                {
                                    guid = GenerateId();
                                    if (ifbang(DbName, guid, IfUpdate, Phonenum, logihnid, loginname, UsePeople, PhoneType, PhoneTel))
                                    { }
                                    str = "操作成功！";
                                    return str;
                                }
                            }
                            catch (Exception ex)
                            {
                            }
                        }
                        else
                        {
                            // At the limit, only a device that already has a row with isstop=0
                            // succeeds; a new device at the limit, or any device above it, gets
                            // the over-limit message.
                            if (int.Parse(zhuceCount2) == int.Parse(zhuceCount))
                            {
                                if (ifbangding(DbName, Phonenum))
                                {
                                    str = "操作成功！";
                                    return str;
                                }
                                else
                                {
                                    str = "登录量已超，请联系管理员!";
                                    return str;
                                }
                            }
                            else
                            {
                                str = "登录量已超，请联系管理员!";
                                return str;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                    // Reached only through an exception in the registered branch; str is still
                    // empty at each point that can throw, so an empty string is returned.
                    return str;
                }
            }
        }



        /// <summary>
        /// 注册设备表
        /// </summary>
        /// <returns></returns>
        public bool InsertUser(string DbName, string Guid, string Loginid, string UserName, string Imie, string PhoneType, string PhoneTel, string isstop, string UsePeople)
        {
            // Checks by imie first: an existing device is updated in place and succeeds on any
            // non-negative result, otherwise a row is inserted and success needs at least one
            // affected row.
            string now = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            bool flag = false;
            string str = "";
            DataTable dtISST = DBManager.SQLDBManger.getDbHelper(DbName).Query(string.Format("select *,1 as selectchk from Belrator_UseUser where imie='{0}'", SqlText(Imie))).Tables[0];
            if (dtISST.Rows.Count > 0)
            {
                str = "update Belrator_UseUser set LoginId='" + SqlText(Loginid) + "',UserName='" + SqlText(UserName) + "',USEPEOPLE='" + SqlText(UsePeople)
                    + "',PHONETYPE='" + SqlText(PhoneType) + "',PHONETEL='" + SqlText(PhoneTel) + "',UPDATETIME='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
                    + "' where imie='" + SqlText(Imie) + "'";
                bool b = DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(str) >= 0;
                if (b) { flag = true; }
            }
            else
            {
                // An empty isstop gives the 11-value insert, the form Register uses; a non-empty
                // one places isstop before UsePeople for 12 values. Neither lists columns, so both
                // depend on the table's column order.
                if (isstop.Trim().Equals(""))
                {
                    str = "insert into Belrator_UseUser values ('" + SqlText(Guid) + "','" + SqlText(Loginid) + "','" + SqlText(UserName) + "','"
                         + SqlText(Imie) + "','" + SqlText(PhoneType) + "','" + SqlText(PhoneTel) + "','" + SqlText(UsePeople) + "','" + now + "',1,null,null);";
                }
                else
                {
                    str = "insert into Belrator_UseUser values ('" + SqlText(Guid) + "','" + SqlText(Loginid) + "','" + SqlText(UserName) + "','"
                         + SqlText(Imie) + "','" + SqlText(PhoneType) + "','" + SqlText(PhoneTel) + "','" + SqlText(isstop) + "','" + SqlText(UsePeople) + "','" + now + "',1,null,null);";
                }
                flag = DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(str) > 0;
            }
            return flag;
        }

        /// <summary>
        /// Returns every Belrator_UseUser row for this imie, or an empty table when there is none.
        /// </summary>
        public System.Data.DataTable Getifbang(string DbName, string imie)
        {
            string sql = string.Format("select * from Belrator_UseUser where imie='{0}'", SqlText(imie));
            DataTable dtall = DBManager.SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            return dtall;
        }

        public bool update(string DbName, string imie, string guid, string loginid)
        {
            bool flag = false;
            // Moves a row to a new imie only when both Guid and LoginId match; true needs at least
            // one affected row.
            string sql = "update Belrator_UseUser set imie='" + SqlText(imie) + "'where Guid='" + SqlText(guid) + "'and LoginId='" + SqlText(loginid) + "'";
            int UpdateGW = DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(sql);
            if (UpdateGW > 0)
            {
                flag = true;
            }
            return flag;
        }
        /// <summary>
        /// imie手机绑定用户
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="imie"></param>
        /// <returns></returns>
        public bool ifbangding(string DbName, string imie)
        {
            // True only when some row for this imie has isstop=0; Register uses it to let an
            // already-bound device through at the device limit.
            bool bflag = false;
            string sql = string.Format("select count(*) from Belrator_UseUser where imie='{0}' and isstop=0", SqlText(imie));
            DataTable dtall = DBManager.SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            if (dtall.Rows.Count > 0)
            {
                if (int.Parse(dtall.Rows[0][0].ToString()) > 0)
                {
                    bflag = true;//已绑定
                }
            }
            return bflag;
        }
        /// <summary>
        /// 已绑定用户
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="imie"></param>
        /// <returns></returns>
        public bool ifbangg(string DbName, string IfUpdate, string imie, string Loginid, string UserName, string UsePeople, string PhoneType, string PhoneTel)
        {
            // Counts rows by imie alone, so any existing row, whatever its isstop or isDeled
            // value, makes it return true.
            bool bflag = false;
            string sql = string.Format("select count(*) from Belrator_UseUser where imie='{0}'", SqlText(imie));
            DataTable dtall = DBManager.SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            if (dtall.Rows.Count > 0)
            {
                if (int.Parse(dtall.Rows[0][0].ToString()) > 0)
                {
                    bflag = true;//已绑定                  
                }
            }
            return bflag;
        }

        /// <summary>
        /// 绑定设备：已存在则更新，否则新增
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="imie"></param>
        /// <returns></returns>
        public bool ifbang(string DbName, string guid, string IfUpdate, string imie, string Loginid, string UserName, string UsePeople, string PhoneType, string PhoneTel)
        {
            // Performs the same update-or-insert as InsertUser with the fixed 11-value insert, but
            // both paths accept any non-negative ExecuteSql result; false comes only from an empty
            // count result or a negative ExecuteSql value.
            bool bflag = false;
            string sql = string.Format("select count(*) from Belrator_UseUser where imie='{0}'", SqlText(imie));
            DataTable dtall = DBManager.SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            if (dtall.Rows.Count > 0)
            {
                if (int.Parse(dtall.Rows[0][0].ToString()) > 0)
                {
                    sql = @"update Belrator_UseUser set LoginId='" + SqlText(Loginid) + "',UserName='" + SqlText(UserName) + "',USEPEOPLE='" + SqlText(UsePeople)
                        + "',PHONETYPE='" + SqlText(PhoneType) + "',PHONETEL='" + SqlText(PhoneTel) + "',UPDATETIME='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
                        + "' where imie='" + SqlText(imie) + "'";
                    bool result = DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(sql) >= 0;
                    if (result) { bflag = true; }//已绑定
                }
                else
                {
                    sql = "insert into Belrator_UseUser values ('" + SqlText(guid) + "','" + SqlText(Loginid) + "','" + SqlText(UserName) + "','"
                         + SqlText(imie) + "','" + SqlText(PhoneType) + "','" + SqlText(PhoneTel) + "','" + SqlText(UsePeople) + "','" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "',1,null,null);";
                    bool result = DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(sql) >= 0;
                    if (result) { bflag = true; }//已绑定
                }
            }
            return bflag;
        }

        /// <summary>
        /// Returns the trimmed first cell of the first Belrator_UUID row, the same cell
        /// GetIfRegister and GetShiyong read, or an empty string when the table is empty.
        /// </summary>
        public string GetIfISSTOP(string DbName)
        {
            string IfISSTOP = "";
            string sql = "";
            sql = "select * from Belrator_UUID";
            DataTable dt = DBManager.SQLDBManger.getDbHelper(DBUtility.PhoneInterface.PhoneInterfaceHelper.GetLoginParm()).Query(sql).Tables[0];
            if (dt.Rows.Count > 0)
            {
                IfISSTOP = dt.Rows[0][0].ToString().Trim();
            }
            return IfISSTOP;
        }
        /// <summary>
        /// 获取注册到期时间，为空表示试用版
        /// </summary>
        /// <param name="DbName"></param>
        /// <returns></returns>
        public string GetIfRegister(string DbName)
        {
            // Reads the same first cell as GetShiyong, trimmed; Register treats an empty value as
            // the trial edition and otherwise parses it as the expiry date.
            string RegisterTime = "";
            string sql = "";
            sql = "select * from Belrator_UUID";
            DataTable dt = DBManager.SQLDBManger.getDbHelper(DBUtility.PhoneInterface.PhoneInterfaceHelper.GetLoginParm()).Query(sql).Tables[0];
            if (dt.Rows.Count > 0)
            {
                RegisterTime = dt.Rows[0][0].ToString().Trim();
            }
            return RegisterTime;
        }


        /// <summary>
        /// 判断是否为合法用户
        /// </summary>
        /// <param name="DbName"></param>
        /// <returns></returns>
        public bool GetRegister(string DbName)
        {
            // Reads authorized_conten from V_Belrator_UUID through the login connection and
            // returns false only when sqltoname yields 0; Register uses this to decide whether to
            // load licence values at all.
            string sql = "";
            string str = "";
            sql = @"select authorized_conten from V_Belrator_UUID";
            str = DBManager.SQLDBManger.getDbHelper(DBUtility.PhoneInterface.PhoneInterfaceHelper.GetLoginParm()).sqltoname(sql, 0);
            return str == "0" ? false : true;
        }


    }
}
