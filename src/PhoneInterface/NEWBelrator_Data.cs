/*
 * Data access for a phone registration table named register. Each method builds a SQL string,
 * escapes text values through SqlText, and runs it on the helper returned by
 * DBManager.SQLDBManger.getDbHelper. Methods that read or change register rows use the database
 * named by DbName. GetData, GetDataa, GetShiyong, GetUserLife, GetIfISSTOP, GetIfRegister and both
 * sqltoname checks always query the fixed "UsersConfig" database and ignore DbName. Register ties
 * the pieces together: it checks the imie with ifbangg and iflizhi, reads configuration values
 * through GetRegister, GetIfRegister, GetShiyong and GetData, then rejects by date, upserts
 * through ifbang and InsertUser, or compares a limit with GetZhuceCount. The class has no fields,
 * so no state carries over between calls.
 */
using System;
using System.Linq;
using System.Data;
namespace DBUtility.PhoneInterface
{
    /// <summary>
    /// Holds no state, so each call builds its own SQL and reads current data from the database;
    /// instances are interchangeable.
    /// </summary>
    public class NEWBelrator_Data
    {
        public NEWBelrator_Data()
        {

        }
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlText(string value)
        {
            // Doubles every single quote so a value can sit inside a quoted SQL literal, for
            // example a'b becomes a''b. A null input returns null, and string concatenation then
            // adds nothing between the quotes.
            return value == null ? null : value.Replace("'", "''");
        }
        #region 用户判断是否止血
        /// <summary>
        /// 根据guid取消用户注销状态
        /// </summary>
        public bool deleted(string DbName, string Guid, string deleted)
        {
            // Writes the caller's value into isstop and sets deldate to a fixed date for the row
            // with this guid.
            string sql = "update register set isstop='" + SqlText(deleted) + "',deldate='2009-01-01'  where guid='" + SqlText(Guid) + "' ";
            int result = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(sql);//加盟商库
            // Only a negative count from ExecuteSql gives false, so an update that matches no row
            // (count 0) still returns true. UpdateUser behaves differently because it needs at
            // least one row.
            if (result < 0)
            { return false; }
            else
            { return true; }
        }
        /// <summary>
        /// 分页查询注册用户
        /// </summary>
        public DataTable GetisstopUserRegister(string DbName, string imie, string name, string type, string tel, int pageSize, int pIndex, ref int recordCount, string order)
        {
            // Each non-empty filter appends its own " and ..." clause, so the clauses join
            // correctly after "where 1=1". Note that type is matched against username and tel is
            // matched against imie with a LIKE.
            string where = "";
            if (!string.IsNullOrEmpty(name))
            {
                where = string.Format(@"{0} and loginid like '%{1}%'", where, SqlText(name));
            }

            if (!string.IsNullOrEmpty(type))
            {
                where = string.Format(@"{0} and username like '%{1}%'", where, SqlText(type));
            }
            if (!string.IsNullOrEmpty(tel))
            {
                where = string.Format(@"{0} and imie like '%{1}%'", where, SqlText(tel));
            }
            // An exact imie match is added on top of any LIKE on imie from tel, so both conditions
            // must hold.
            if (!string.IsNullOrEmpty(imie))
            {
                where = string.Format(@"{0} and imie='{1}'", where, SqlText(imie));
            }
            // The total is counted with the same filter as the page query, so recordCount reflects
            // every matching row and not just the rows on this page.
            string countSql = string.Format(@" select count(*) from register where 1=1 {0} ", where);


            DataTable dt_count = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(countSql).Tables[0];
            // count(*) always returns exactly one row, so Rows[0][0] exists even when nothing
            // matches.
            recordCount = int.Parse(dt_count.Rows[0][0].ToString());

            // Paging works by exclusion. The inner query takes the guids of the first
            // pageSize*(pIndex-1) matching rows by time desc, and the outer query takes the next
            // pageSize rows that are not among them. Example: pageSize 10 and pIndex 3 skip 20
            // rows and return rows 21 to 30. With pIndex 1 the inner query is top 0, so nothing is
            // excluded.
            string sql = string.Concat(
                        "select top ", pageSize,
                        " * from register where guid not in(select top ", pageSize * (pIndex - 1),
                        " guid from register where 1=1 ", where,
                        " order by time desc) ", where, " order by time desc");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sql.ToString()).Tables[0];
        }
        /// <summary>
        /// 判断用户是否已经注册
        /// </summary>
        public DataTable GetRegister(string DbName, string where)
        {
            // The where argument is inserted verbatim, without SqlText, so the caller must pass a
            // complete, already escaped condition. At most one row comes back, the one with the
            // newest ModifyDT, and null times are returned as the text "-1".
            string sql = string.Format(@"SELECT  top 1 ISNULL(cast(TIME as varchar(20)),'-1') AS REGISTERTIME,ISNULL(cast(ModifyDT as varchar(20)),'-1') AS MODIFYTIME FROM register where {0} order by {1}", where, "ModifyDT desc");

            DataTable dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            return dt;
        }
        /// <summary>
        /// 用户注册时间超过最大使用时间修改用户单位
        /// </summary>
        /// <returns></returns>
        public bool UpdateUser(string DbName, string GUID, string USEPEOPLE, string PHONETYPE, string PHONETEL)
        {
            bool result = false;
            // Stamps MODIFYDT with the local time to the millisecond, in the same format that
            // InsertUser and ifbang use.
            string sql = "update register set USEPEOPLE='" + SqlText(USEPEOPLE) + "',PHONETYPE='" + SqlText(PHONETYPE) + "',PHONETEL='" + SqlText(PHONETEL) + "',MODIFYDT='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + "' where guid='" + SqlText(GUID) + "'";
            // Succeeds only when at least one row with this guid was updated. A guid that matches
            // no row gives false.
            result = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(sql) > 0;
            return result;
        }
        /// <summary>
        /// 得到用户是否开通及开通时的时间和可绑定ID数
        /// </summary>
        /// <returns></returns>
        public DataTable GetData(string DbName)
        {
            DataTable dt = new DataTable();
            // ISNULL supplies fallbacks so each column is always non-null text: 'N' for LIFE, '0'
            // for BINDVALUE and a fixed timestamp for time. The result can still have zero rows if
            // Register is empty.
            string sql = "SELECT  top 1  ISNULL(cast(LIFE as varchar(20)),'N') AS LIFE,ISNULL(cast(BINDVALUE as varchar(20)),'0') as BINDVALUE,ISNULL(cast(time as varchar(20)),'2012-04-01 14:00:26.653') AS TIME FROM Register";
            dt = DBUtility.DBManager.SQLDBManger.getDbHelper("UsersConfig").Query(sql).Tables[0];
            return dt;
        }
        /// <summary>
        /// 检查是否为超级用户
        /// </summary>
        /// <returns></returns>
        public bool GetRegisterr(string DbName)
        {
            string sql = "";
            string where = " ISNULL(cast(LIFE as varchar(20)),'zzz')='N' ";
            sql = DBUtility.DBManager.SQLDBManger.getDbHelper("UsersConfig").sqltoname(where, 0);
            // Returns false only when sqltoname returns exactly this fixed string; any other
            // result, including an empty one, gives true.
            return string.Equals(sql, "1997-05-01 00:00:00:000") ? false : true;
        }
        /// <summary>
        /// 按条件取用户注册时间和修改时间
        /// </summary>
        /// <returns></returns>
        public DataTable GetisstopUserRegister(string DbName, string imie, string name, string type, string tel)
        {
            string sql = "";
            string where = "";
            // Calls Trim directly, so every filter argument must be non-null. Unlike the paged
            // overload, whitespace-only filters are ignored and the values are trimmed before
            // matching.
            if (name.Trim() != "")
            {
                where = string.Format(@"{0} and loginid like '%{1}%'", where, SqlText(name.Trim()));
            }

            if (type.Trim() != "")
            {
                where = string.Format(@"{0} and username like '%{1}%'", where, SqlText(type.Trim()));
            }
            if (tel.Trim() != "")
            {
                where = string.Format(@"{0} and imie like '%{1}%'", where, SqlText(tel.Trim()));
            }
            if (imie.Trim() != "")
            {
                where = string.Format(@"{0} and imie='{1}'", where, SqlText(imie.Trim()));
            }
            // Returns at most one row, the matching row with the newest ModifyDT. The filters
            // follow the same rules as the paged overload.
            sql = string.Format(@"SELECT  top 1 ISNULL(cast(TIME as varchar(20)),'-1') AS REGISTERTIME,ISNULL(cast(ModifyDT as varchar(20)),'-1') AS MODIFYTIME FROM register where 1=1 {0} order by {1}", where, "ModifyDT desc");
            DataTable dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            return dt;
        }
        #endregion

        #region 插入和修改用户信息
        /// <summary>
        /// 修改用户信息
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="imie"></param>
        /// <returns></returns>
        public bool UpdateOne(string DbName, string imie)
        {
            bool result = false;
            // Sets IIDDDD to a fixed constant on every row with this imie. GetZhuceCount and
            // iflizhi exclude rows holding that constant, and Getifbang selects only those rows.
            string sql = " update register set IIDDDD='11111111111111111'  where imie='" + SqlText(imie) + "'";
            int a = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(sql);
            // A count of 0 is treated as success, so an imie with no rows still returns true.
            if (a >= 0)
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
        /// 修改用户ID
        /// </summary>
        public bool UpdateUserUpID(string DbName, string Guid, string upid)
        {
            string sql = "update register set IIDDDD='" + SqlText(upid) + "'  where guid='" + SqlText(Guid) + "' ";
            int result = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(sql);//加盟商库
            if (result < 0)
            { return false; }
            else
            { return true; }
        }
        /// <summary>
        /// 获到绑定ID数
        /// </summary>
        /// <returns></returns>
        public DataTable GetDataa(string DbName)
        {
            DataTable dt = new DataTable();
            string sql = "SELECT  top 1  ISNULL(cast(LIFE as varchar(20)),'N') AS LIFE,ISNULL(cast(BINDVALUE as varchar(20)),'0') as BINDVALUE,ISNULL(cast(time as varchar(20)),'2012-04-01 14:00:26.653') AS TIME FROM Register";
            dt = DBUtility.DBManager.SQLDBManger.getDbHelper("UsersConfig").Query(sql).Tables[0];
            return dt;
        }
        /// <summary>
        /// 得到已注册数
        /// </summary>
        /// <returns></returns>
        public string GetZhuceCount(string DbName)
        {
            string result = "";
            // Counts rows that have a real MODIFYDT (a null is treated as the fixed default and so
            // is excluded), have isstop equal to '0', and do not hold the IIDDDD constant. A null
            // isstop or IIDDDD fails the comparison, so those rows are not counted.
            string sql = "select cast(ISNULL(count(*),0) as varchar(20)) as lizhi from register where  isnull(MODIFYDT,'2012-04-01 14:00:26.653')!='2012-04-01 14:00:26.653' and isstop='0' and IIDDDD!='11111111111111111' ";
            result = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0].Rows[0][0].ToString();
            return result;
        }
        /// <summary>
        /// 随机生成GUID
        /// </summary>
        /// <returns></returns>
        private string GenerateId()
        {
            // Multiplies (byte + 1) over all 16 bytes of a new Guid in a long. Example: bytes 1
            // and 2 contribute 2 × 3 = 6. The product quickly exceeds the long range and wraps in
            // the default unchecked context.
            long i = 1;
            byte[] bytes = Guid.NewGuid().ToByteArray();
            for (int j = 0; j < bytes.Count(); j++)
            {
                byte bt = bytes[j];
                i *= ((int)(bt)) + 1;
            }
            // Subtracts the current ticks and formats the result as lowercase hex. A negative
            // difference prints as its 16-digit two's-complement form, so the text length varies.
            // Uniqueness is not checked here.
            return string.Format("{0:x}", i - DateTime.Now.Ticks);
        }
        /// <summary>
        /// 得到用户设置可以绑定用户的日期
        /// </summary>
        /// <returns></returns>
        public string GetShiyong(string DbName)
        {
            string result = "";
            // Returns the first row's time as text, or an empty string when the table has no rows.
            // Register parses this value, so a non-date string makes DateTime.Parse throw.
            string sql = "SELECT  top 1  ISNULL(cast(time as varchar(20)),'2012-04-01 14:00:26.653') AS TIME FROM Register";
            DataTable dt = DBUtility.DBManager.SQLDBManger.getDbHelper("UsersConfig").Query(sql).Tables[0];
            if (dt.Rows.Count > 0)
            {
                result = dt.Rows[0][0].ToString();
            }
            return result;
        }
        /// <summary>
        /// 得到用户开通状态
        /// </summary>
        /// <returns></returns>
        public DataTable GetUserLife(string DbName)
        {
            string sql = "SELECT  top 1  ISNULL(cast(LIFE as varchar(20)),'N') AS LIFE FROM Register";
            DataTable dt = DBUtility.DBManager.SQLDBManger.getDbHelper("UsersConfig").Query(sql).Tables[0];
            return dt;
        }
        /// <summary>
        /// 判断用户是否流失
        /// </summary>
        /// <param name="Phonenum"></param>
        /// <returns></returns>
        public bool iflizhi(string DbName, string Phonenum)
        {
            bool result = false;
            // Counts rows with this imie that have a real MODIFYDT, have isstop other than '0' and
            // do not hold the IIDDDD constant. A null isstop fails the != test, so such rows are
            // not counted.
            string sql = string.Format(@"select ISNULL(cast(count(*) as varchar(20)), '0') as tisstop from register where   imie='{0}' and isnull(MODIFYDT,'2012-04-01 14:00:26.653')!='2012-04-01 14:00:26.653' and isstop!='0' and IIDDDD!='11111111111111111'", SqlText(Phonenum));
            DataTable dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            if (dt.Rows.Count > 0)
            {
                // The result is true when no such row exists, that is, when the count is exactly
                // "0"; any positive count gives false.
                if (dt.Rows[0][0].ToString() == "0")
                {
                    result = true;
                }
            }
            return result;
        }
        /// <summary>
        /// 注册用户信息
        /// </summary>
        /// <returns></returns>
        public string Register(string DbName, string IfUpdate, string Phonenum, string PhoneType, string PhoneTel, string logihnid, string loginname, string UsePeople)
        {
            string result = "";
            string ifisstop = "";
            string tttime = "";
            string intisstop = "";
            string zhucecount = "";
            string bindvalue = "";
            // The first check runs only when some row already has this imie. The method stops
            // early with the iflizhi message when that check passes.
            if (ifbangg(DbName, IfUpdate, Phonenum, logihnid, loginname, UsePeople, PhoneType, PhoneTel))
            {
                if (iflizhi(DbName, Phonenum))
                {
                    result = "第一次用,您的手机处于流失状态,请联系销售商!";
                    return result;
                }
            }

            // The configuration values are loaded only when the sqltoname check reports true.
            // Otherwise intisstop and tttime stay empty and the first branch below runs.
            if (GetRegister(DbName))
            {
                ifisstop = GetIfISSTOP(DbName);
                intisstop = GetIfRegister(DbName);
                tttime = GetShiyong(DbName);

                DataTable dt_bind = GetData(DbName);

                if (dt_bind.Rows.Count > 0)
                {
                    bindvalue = dt_bind.Rows[0]["BINDVALUE"].ToString();
                    zhucecount = dt_bind.Rows[0]["TIME"].ToString();
                }

            }
            // An empty intisstop means GetIfRegister found no configuration row, or that
            // GetRegister returned false. In that case the 15-day trial window based on tttime
            // decides the outcome.
            if (string.Equals(intisstop, ""))
            {
                // The day count is truncated to an int before the comparison. Example: 15.9 days
                // gives 15 and continues, while 16 days returns the message.
                if ((int)DateTime.Now.Subtract(DateTime.Parse(tttime.ToString())).TotalDays > 15)
                {
                    result = "终端设置了注册使用时间";
                    return result;
                }
                else
                {
                    // ifbang upserts by imie and returns true whenever its statement reports a
                    // non-negative count, so the InsertUser branch runs only when ifbang returns
                    // false.
                    string guid = GenerateId();
                    if (ifbang(DbName, guid, IfUpdate, Phonenum, logihnid, loginname, UsePeople, PhoneType, PhoneTel))
                    {
                        result = "请确认该用户在系统中是否已被删除";
                        return result;
                    }
                    else
                    {
                        guid = GenerateId();
                        // InsertUser receives an empty isstop, so isstop is left out of any insert
                        // it performs. Both outcomes end in a fixed message.
                        if (InsertUser(DbName, guid, logihnid, loginname, Phonenum, PhoneType, PhoneTel, "", UsePeople))
                        {
                            result = "请确认该用户在系统中是否已被删除";
                            return result;
                        }
                        else
                        {
                            result = "第一次使用该软件,请确认手机ID在后台中存在";
                            return result;
                        }
                    }
                }
            }
            else
            {
                // The current time is formatted and parsed back to millisecond precision. Compare
                // then returns a positive value once now is later than the configured intisstop
                // date.
                DateTime dtnow, dtzhuce; dtnow = System.DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")); dtzhuce = System.DateTime.Parse(intisstop);
                int c = System.DateTime.Compare(dtnow, dtzhuce);
                if (c > 0)
                {
                    result = "终端设置了注册使用时间";
                    return result;
                }
                else
                {
                    try
                    {
                        string bindlimit = "";
                        string zhuce = "";
                        try
                        {
                            // bindlimit is taken from zhucecount, which holds the TIME column read
                            // from GetData. Any exception from GetZhuceCount is swallowed, leaving
                            // zhuce empty.
                            bindlimit = zhucecount;
                            zhuce = GetZhuceCount(DbName);
                        }
                        catch { }

                        // Both values go through int.Parse, so non-numeric text throws here, and
                        // the outer catch absorbs the exception.
                        if (int.Parse(bindlimit) > int.Parse(zhuce))
                        {
                            try
                            {
                                // Both branches run the same ifbang upsert and return the same
                                // message; only the guid passed in differs.
                                if (ifbangding(DbName, Phonenum))
                                {
                                    string tguid = GenerateId();
                                    ifbang(DbName, tguid, IfUpdate, Phonenum, logihnid, loginname, UsePeople, PhoneType, PhoneTel);
                                    result = "请确认该用户在系统中是否已被删除";
                                    return result;
                                }
                                else
                                {
                                    string guid = GenerateId();
                                    ifbang(DbName, guid, IfUpdate, Phonenum, logihnid, loginname, UsePeople, PhoneType, PhoneTel);
                                    result = "请确认该用户在系统中是否已被删除";
                                    return result;
                                }
                            }
                            catch (Exception)
                            { }
                        }
                        else if (int.Parse(bindlimit) == int.Parse(zhuce))
                        {
                            if (ifbangding(DbName, Phonenum))
                            {
                                result = "请确认该用户在系统中是否已被删除";
                                return result;
                            }
                            else
                            {
                                result = "请确认该用户在系统中是否已被删除";
                                return result;
                            }
                        }
                        else
                        {
                            // This branch is reached when the registered count exceeds bindlimit.
                            result = "请确认该用户在系统中是否已被删除";
                            return result;
                        }
                    }
                    catch (Exception)
                    { }

                    // Reached only after an exception was swallowed, so the method returns
                    // whatever result held at that point, usually an empty string.
                    return result;
                }
            }
        }

        /// <summary>
        /// 插入用户信息
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="Guid"></param>
        /// <param name="Loginid"></param>
        /// <param name="UserName"></param>
        /// <param name="Imie"></param>
        /// <param name="PhoneType"></param>
        /// <param name="PhoneTel"></param>
        /// <param name="isstop"></param>
        /// <param name="UsePeople"></param>
        /// <returns></returns>
        public bool InsertUser(string DbName, string Guid, string Loginid, string UserName, string Imie, string PhoneType, string PhoneTel, string isstop, string UsePeople)
        {
            string times = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
            bool result = false;
            string sql1 = "";
            // Upserts keyed on imie: the existing rows are updated, and otherwise a new row is
            // inserted with the given Guid.
            DataTable dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query("select loginid from register where imie='" + SqlText(Imie) + "'").Tables[0];
            if (dt.Rows.Count > 0)
            {
                sql1 = @" update register set loginid='" + SqlText(Loginid) + "',username='" + SqlText(UserName) + "',USEPEOPLE='" + SqlText(UsePeople) + "',phonetype='" + SqlText(PhoneType) + "',phonetel='" + SqlText(PhoneTel) + "',modifydt='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + "' where imie='" + SqlText(Imie) + "'";
                int a = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(sql1);
                // The update path treats a count of 0 as success, while the insert path below
                // needs a count above 0.
                if (a >= 0)
                {
                    result = true;
                }
            }
            else
            {
                // isstop must be non-null because Trim is called on it. A blank value leaves the
                // isstop column out of the insert entirely.
                if (string.IsNullOrEmpty(isstop.Trim()))
                {
                    sql1 = @"insert into register (guid,loginid,username,imie,phonetype,phonetel,USEPEOPLE,time) values('" + SqlText(Guid) + "','" + SqlText(Loginid) + "','" + SqlText(UserName) + "','" + SqlText(Imie) + "','" + SqlText(PhoneType) + "','" + SqlText(PhoneTel) + "','" + SqlText(UsePeople) + "','" + times + "')";
                }
                else
                {
                    sql1 = @"insert into register (guid,loginid,username,imie,phonetype,phonetel,isstop,USEPEOPLE,time) values('" + SqlText(Guid) + "','" + SqlText(Loginid) + "','" + SqlText(UserName) + "','" + SqlText(Imie) + "','" + SqlText(PhoneType) + "','" + SqlText(PhoneTel) + "','" + SqlText(isstop) + "','" + SqlText(UsePeople) + "','" + times + "')";
                }
                // Both insert forms stamp time with the local time in the same millisecond format
                // that the update statements use.
                result = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(sql1) > 0;
            }
            return result;
        }
        /// <summary>
        /// 判断是否绑过
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="imie"></param>
        /// <returns></returns>
        public DataTable Getifbang(string DbName, string imie)
        {
            // Returns at most one row for this imie that holds the IIDDDD constant written by
            // UpdateOne. An empty table means there is no such row.
            string sql = "select top 1 * from register where imie='" + SqlText(imie) + "' and IIDDDD='11111111111111111' ";
            DataTable dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            return dt;
        }
        /// <summary>
        /// 绑定手机ID
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="imie"></param>
        /// <param name="guid"></param>
        /// <param name="loginid"></param>
        /// <returns></returns>
        public bool update(string DbName, string imie, string guid, string loginid)
        {
            bool result = false;
            // Updates every row whose loginID matches, writing both the imie and the guid into
            // IIDDDD. The result is true only when at least one row changed.
            string sql = "update register set imie='" + SqlText(imie) + "',IIDDDD='" + SqlText(guid) + "'  where loginID='" + SqlText(loginid) + "' ";


            int flag = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(sql);
            if (flag > 0)
            {
                result = true;
            }
            return result;
        }
        /// <summary>
        /// 检测该用户是否被绑定过
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="imie"></param>
        /// <returns></returns>
        public bool ifbangding(string DbName, string imie)
        {
            bool result = false;
            // Compares IIDDDD, not imie, with the imie argument, so the result is true when any
            // row's IIDDDD equals that value.
            string sql4 = "select count(*) from register where IIDDDD='" + SqlText(imie) + "'";
            DataTable dt2 = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sql4).Tables[0];
            if (dt2.Rows.Count > 0)
            {
                if (int.Parse(dt2.Rows[0][0].ToString()) > 0)
                {
                    result = true;
                }
            }
            return result;
        }
        /// <summary>
        /// 检测该用户是否已经在系统中存在
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="imie"></param>
        /// <returns></returns>
        public bool ifbangg(string DbName, string IfUpdate, string imie, string Loginid, string UserName, string UsePeople, string PhoneType, string PhoneTel)
        {
            bool result = false;
            // Only imie feeds the query. The method returns true when at least one row has this
            // imie and makes no changes.
            string sql4 = "select count(*) from register where imie='" + SqlText(imie) + "'";
            DataTable dt2 = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sql4).Tables[0];
            if (dt2.Rows.Count > 0)
            {
                if (int.Parse(dt2.Rows[0][0].ToString()) > 0)
                {

                    result = true;
                }
            }
            return result;
        }
        /// <summary>
        /// 检测新创建的用户是否在系统中已经存在
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="guid"></param>
        /// <param name="imie"></param>
        /// <returns></returns>
        public bool ifbang(string DbName, string guid, string IfUpdate, string imie, string Loginid, string UserName, string UsePeople, string PhoneType, string PhoneTel)
        {
            bool result = false;
            // Counts rows with this imie to choose between updating those rows and inserting a new
            // one.
            string sql4 = "select count(*) from register where imie='" + SqlText(imie) + "'";
            DataTable dt2 = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sql4).Tables[0];
            if (dt2.Rows.Count > 0)
            {
                if (int.Parse(dt2.Rows[0][0].ToString()) > 0)
                {
                    // Updates every row with this imie and refreshes modifydt; guid is used only
                    // by the insert branch.
                    string sql2 = " update register set loginid='" + SqlText(Loginid) + "',username='" + SqlText(UserName) + "',USEPEOPLE='" + SqlText(UsePeople) + "',phonetype='" + SqlText(PhoneType) + "',phonetel='" + SqlText(PhoneTel) + "',modifydt='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + "' where imie='" + SqlText(imie) + "'";
                    // Any non-negative count counts as success, so the method returns true even
                    // when the update changed nothing.
                    bool b = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(sql2) >= 0;
                    if (b)
                    {
                        result = true;
                        return result;
                    }
                    else
                    {
                        return result;
                    }
                }
                else
                {
                    //插入
                    sql4 = @"insert into register (guid,loginid,username,imie,phonetype,phonetel,USEPEOPLE,time)
                    values('" + SqlText(guid) + "','" + SqlText(Loginid) + "','" + SqlText(UserName) + "','" + SqlText(imie) + "','" + SqlText(PhoneType) + "','" + SqlText(PhoneTel) + "','" + SqlText(UsePeople) + "','" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                    // Inserts a new row with the given guid and a current time stamp. As with the
                    // update, a non-negative count yields true.
                    bool b = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(sql4) >= 0;
                    if (b)
                    {
                        result = true;
                        return result;
                    }
                    else
                    {

                        return result;
                    }
                }
            }
            return result;
        }
        #endregion

        #region 取注册终端被止血日期和是否超过系统可绑定用户数
        /// <summary>
        /// 判断是否被止血,未被止血返回空
        /// </summary>
        /// <returns></returns>
        public string GetIfISSTOP(string DbName)
        {
            string result = "";
            // Null ISSTOP becomes an empty string, and an empty table also gives an empty string,
            // so callers cannot tell these cases apart.
            string sql = "SELECT  top 1  ISNULL(cast(ISSTOP as varchar(20)),'') AS ISSTOP FROM Register";
            DataTable dt = DBUtility.DBManager.SQLDBManger.getDbHelper("UsersConfig").Query(sql).Tables[0];
            if (dt.Rows.Count > 0)
            {
                result = dt.Rows[0][0].ToString().Trim();
            }
            return result;
        }
        /// <summary>
        /// 判断用户是否绑定
        /// </summary>
        /// <returns></returns>
        public string GetIfRegister(string DbName)
        {
            string result = "";
            // A null time becomes 'N', so an empty string is returned only when the configuration
            // table has no rows. Register branches on that empty-string case.
            string sql = "SELECT  top 1  ISNULL(cast(time as varchar(20)),'N') AS TIME FROM Register";
            DataTable dt = DBUtility.DBManager.SQLDBManger.getDbHelper("UsersConfig").Query(sql).Tables[0];
            if (dt.Rows.Count > 0)
            {
                result = dt.Rows[0][0].ToString().Trim();
            }

            return result;
        }
        /// <summary>
        /// 判断是否被注销
        /// </summary>
        /// <returns></returns>
        public bool GetRegister(string DbName)
        {
            string sql = "";
            string where = " ISNULL(cast(ISSTOP as varchar(20)),'zzz')='0' ";
            // This uses the same fixed-string comparison as GetRegisterr, but with an ISSTOP
            // condition in place of the LIFE one.
            sql = DBUtility.DBManager.SQLDBManger.getDbHelper("UsersConfig").sqltoname(where, 0);
            return string.Equals(sql, "1997-05-01 00:00:00:000") ? false : true;
        }
        #endregion

    }
}
