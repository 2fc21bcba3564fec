/*
 * Reads and changes phone user, device-binding and setting records by building SQL text and
 * running it through the helper that SQLDBManger.getDbHelper returns, either for the caller's
 * DbName or for a fixed OBS_Server connection. Login and password methods read S_user, binding
 * methods count, insert or update PhoneBaoMing rows keyed on IMEI, and setting lookups read
 * S_SetPoint by virual_name. String values pass through EscapeSql and are wrapped in single quotes
 * before being concatenated into the statement. The methods share no state; each gets its own
 * helper, and ifbang picks update or insert from the count it reads first.
 */
using System;
using System.Linq;
using System.Text;
using DBUtility.DBManager;
using System.Data;
using Model;
namespace DBUtility.PhoneInterface
{
    public abstract partial class BasePhoneInterface
    {
        /// <summary>
        /// Returns an empty string on success, and also when no S_user row has this LoginID; only a
        /// wrong old password or an update that changes no rows yields a message.
        /// </summary>
        public string UpdateDelarsPassword(string DbName,string userid, string oldpwd, string newpwd)
        {
            string msg = "";
            string sql = string.Format(@"select * from S_user where LoginID = '{0}' ",EscapeSql(userid));
            var dbsql = SQLDBManger.getDbHelper(DbName);
            DataTable dt = dbsql.Query(sql).Tables[0];
            if (dt.Rows.Count > 0)
            {
                // Only the first matching row is checked, and its PassWord text must equal oldpwd
                // exactly, with case and spaces significant.
                if (dt.Rows[0][("PassWord")].ToString() == oldpwd)
                {
                    string[] strsql = new string[5];
                    strsql[0] = "update S_user set PassWord = '";
                    strsql[1] = EscapeSql(newpwd);
                    strsql[2] = "' where LoginID = '";
                    strsql[3] = EscapeSql(userid);
                    strsql[4] = "' ";
                    string usql = string.Concat(strsql);
                    // The affected-row count decides the result: 0, for example if the row was
                    // removed after the select above, gives the update-failed message.
                    int a = dbsql.ExecuteSql(usql);
                    if (a > 0)
                    {
                        msg = "";
                    }
                    else
                    {
                        msg = "密码更新失败!";
                    }
                }
                else{

                    msg = "旧密码不正确!";
                }

            }
            return msg;
        }
        /// <summary>
        /// 登录验证
        /// </summary>
        public bool GetDelarsLogin(string DbName,string UserID,string PassWord)
        {
            bool b = false;
            string[] strItems = new string[7];
            // UserID is matched against both LoginID and UserName, so either name works with the
            // same password; any matching row makes the login succeed.
            strItems[0] = "select * from S_user where (LoginID='";
            strItems[1] = EscapeSql(UserID);
            strItems[2] = "' or UserName='";
            strItems[3] = EscapeSql(UserID);
            strItems[4] = "') and PassWord='";
            strItems[5] = EscapeSql(PassWord);
            strItems[6] = "'";
            string strSql = string.Concat(strItems);
            DataTable dt = new DataTable();
            dt = SQLDBManger.getDbHelper(DbName).Query(strSql).Tables[0];
            if (dt.Rows.Count > 0)
            {
                b = true;
            }
            return b;
        }

        public bool ifbangg(string DbName, string IfUpdate, string imie, string Loginid, string UserName, string UsePeople, string PhoneType, string PhoneTel)
        {
            bool b = false;
            // Under SQL comparison rules a row whose Ifdel is NULL fails Ifdel!=1 and is not
            // counted.
            string sqls = string.Format(@"select count(*) from PhoneBaoMing  where IMEI ='{0}' and Ifdel!=1    ",EscapeSql(imie));
            DataTable SqlAdp = SQLDBManger.getDbHelper(DbName).Query(sqls).Tables[0];
            if (SqlAdp.Rows.Count > 0)
            {
                // count(*) yields a single row; its value is parsed as an int, and any count above
                // 0 gives true.
                if (int.Parse(SqlAdp.Rows[0][0].ToString()) > 0)
                {
                    b = true;

                }
            }

            return b;
        }

        public bool iflizhi(string DbName,string Phonenum)
        {
            bool b = false;
            // ifnull turns a NULL ifQQ into 'True', so only a stored 'False' makes this return
            // true; a missing row also returns false.
            string sqls = string.Format(@"select ifnull(ifQQ,'True') ifQQ from yonghu_biao  where yonghu_kahao ='{0}' and Ifdel!=1    ", EscapeSql(Phonenum));
            DataTable SqlAdp = SQLDBManger.getDbHelper(DbName).Query(sqls).Tables[0];
            if (SqlAdp.Rows.Count > 0)
            {
                if (SqlAdp.Rows[0][0].ToString() == "False")
                {
                    b = true;
                }
            }

            return b;
        }

        public bool GetRegister()
        {
            // Counts phone rows with autoid below 10 whose guid contains, at a position taken from
            // its end, the current local year and month as strftime formats it (YYYYMM).
            string sql = "select count(*) from phone where autoid<10 and substr(substr(guid,0,LENGTH(guid)-7),length(substr(guid,0,LENGTH(guid)-7))-5)= strftime('%Y%m','now','localtime')";
            // Uses the fixed OBS_Server connection rather than a caller database; any text from
            // sqltoname other than "0" counts as registered.
            string strid = SQLDBManger.getDbHelper("server=.\\sqlexpress;initial catalog=OBS_Server;user id=sa;password=your_password").sqltoname(sql, 0);
            if (strid == "0") { return false; } else { return true; }
        }

        /// <summary>
        /// 报备查询是否设置是否使用语音录入
        /// </summary>
        public string GetIfISSTOP(string VirualName)
        {
            string map = "";

            // A null or empty name becomes the literal '' so the statement still parses and only
            // matches rows whose virual_name is an empty string.
            if (!String.IsNullOrEmpty(VirualName))
            {
                VirualName = "'" + EscapeSql(VirualName) + "'";

            }
            else
            {
                VirualName = "''";

            }
            // Only rows with isshow=1 and Ifdel=0 qualify; the first row's translate_isnew is
            // returned trimmed, or "" when none match.
            string sqls = "select translate_isnew from dbo.S_SetPoint where isshow=1 and Ifdel=0 and virual_name=" + VirualName;
            DataTable SqlAdp = SQLDBManger.getDbHelper("server=.\\sqlexpress;initial catalog=OBS_Server;user id=sa;password=your_password").Query(sqls).Tables[0];
            if (SqlAdp.Rows.Count > 0)
            {
                map = SqlAdp.Rows[0][0].ToString().Trim();


            }

            return map;
        }
        /// <summary>
        /// 报备查询是否设置是否使用注册机
        /// </summary>
        public string GetIfRegister(string VirualName)
        {
            string map = "";

            if (!String.IsNullOrEmpty(VirualName))
            {
                VirualName = "'" + EscapeSql(VirualName) + "'";

            }
            else
            {
                VirualName = "''";

            }
            // Unlike GetIfISSTOP there is no isshow filter, so any non-deleted row for the name
            // qualifies; the first registration value is returned trimmed.
            string sqls = "select registration from dbo.S_SetPoint where Ifdel=0 and virual_name=" + VirualName;
            DataTable SqlAdp = SQLDBManger.getDbHelper("server=.\\sqlexpress;initial catalog=OBS_Server;user id=sa;password=your_password").Query(sqls).Tables[0];
            if (SqlAdp.Rows.Count > 0)
            {
                map = SqlAdp.Rows[0][0].ToString().Trim();


            }

            return map;
        }

        public string GetShiyong(string VirualName)
        {
            string map = "";

            if (!String.IsNullOrEmpty(VirualName))
            {
                VirualName = "'" + EscapeSql(VirualName) + "'";

            }
            else
            {
                VirualName = "''";

            }
            // The forbid value is returned as stored, without the Trim used by the two lookups
            // above, or "" when no row matches.
            string sqls = "select forbid from dbo.S_SetPoint where  Ifdel=0 and virual_name=" + VirualName;
            DataTable SqlAdp = SQLDBManger.getDbHelper("server=.\\sqlexpress;initial catalog=OBS_Server;user id=sa;password=your_password").Query(sqls).Tables[0];
            if (SqlAdp.Rows.Count > 0)
            {
                map = SqlAdp.Rows[0][0].ToString();


            }

            return map;
        }

        public string NewGetShiyong(string VirualName)
        {
            string map = "";

            if (!String.IsNullOrEmpty(VirualName))
            {
                VirualName = "'" + EscapeSql(VirualName) + "'";

            }
            else
            {
                VirualName = "''";

            }
            // Runs the same statement as GetShiyong and returns the first forbid value as stored,
            // or "" when no row matches.
            string sqls = "select forbid from dbo.S_SetPoint where  Ifdel=0 and virual_name=" + VirualName;
            DataTable SqlAdp = SQLDBManger.getDbHelper("server=.\\sqlexpress;initial catalog=OBS_Server;user id=sa;password=your_password").Query(sqls).Tables[0];
            if (SqlAdp.Rows.Count > 0)
            {
                map = SqlAdp.Rows[0][0].ToString();


            }

            return map;
        }

        public DataTable GetData(string VirualName)
        {
            DataTable dt = new DataTable();
            if (!String.IsNullOrEmpty(VirualName))
            {
                VirualName = "'" + EscapeSql(VirualName) + "'";

            }
            else
            {
                VirualName = "''";

            }
            // Returns every column of all matching non-deleted rows, so callers that need one
            // value must pick the row and column themselves.
            string sqls = "select * from S_SetPoint where Ifdel=0 and virual_name=" + VirualName;
            dt = SQLDBManger.getDbHelper("server=.\\sqlexpress;initial catalog=OBS_Server;user id=sa;password=your_password").Query(sqls).Tables[0];
            return dt;
        }
        /// <summary>
        /// 如果手机未绑定注册
        /// </summary>
        /// <param name="IfUpdate">是否强制更新</param>
        /// <param name="imie">手机编码</param>
        /// <param name="Loginid">登录号</param>
        /// <param name="UserName">用户名</param>
        /// <param name="UsePeople">使用人</param>
        /// <param name="PhoneType">型号</param>
        /// <param name="PhoneTel">电话号码</param>
        public bool ifbang(string DbName, string guid, string IfUpdate, string imie, string Loginid, string UserName, string UsePeople, string PhoneType, string PhoneTel)
        {
            bool b = false;
            string sqls = string.Format(@"select count(*) from PhoneBaoMing  where IMEI ='{0}' and Ifdel!=1   ", EscapeSql(imie));
            DataTable SqlAdp = SQLDBManger.getDbHelper(DbName).Query(sqls).Tables[0];
            if (SqlAdp.Rows.Count > 0)
            {
                // A count above 0 means a non-deleted row for this IMEI exists and is updated in
                // place; a count of 0 inserts a new row that uses the caller's guid.
                if (int.Parse(SqlAdp.Rows[0][0].ToString()) > 0)
                {
                    StringBuilder str = new StringBuilder();
                    str.Append("update PhoneBaoMing set ");
                    str.Append("Loginid='" + EscapeSql(Loginid) + "',");
                    str.Append("UserName='" + EscapeSql(UserName) + "',");
                    str.Append("UsePeople='" + EscapeSql(UsePeople) + "',");
                    str.Append("PhoneType='" + EscapeSql(PhoneType) + "',");
                    str.Append("PhoneTel='" + EscapeSql(PhoneTel) + "',");
                    // The timestamp is local time written as yyyy-MM-dd HH:mm:ss.fff text, so the
                    // stored value keeps milliseconds.
                    str.Append("LastbaomingTime='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + "'");
                    str.Append(" where ");
                    // The update matches on IMEI alone, without the Ifdel filter used by the
                    // count, so every row carrying this IMEI receives the new values.
                    str.Append("IMEI='" + EscapeSql(imie) + "'");

                    string sql = str.ToString();
                    // Only a negative result counts as failure, so an update that changes 0 rows
                    // still returns true.
                    if (DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(sql) < 0)
                    {
                        b = false;
                    }
                    else
                    {
                        b = true;
                    }
                }
                else
                {
                    StringBuilder str = new StringBuilder();
                    str.Append("insert into  PhoneBaoMing ");
                    str.Append("(guid,Loginid,UserName,IMEI,PhoneType,PhoneTel,UsePeople,LastbaomingTime)");
                    str.Append("values( ");
                    str.Append("'" + EscapeSql(guid) + "'" + ",");
                    str.Append("'" + EscapeSql(Loginid) + "',");
                    str.Append("'" + EscapeSql(UserName) + "',");
                    str.Append("'" + EscapeSql(imie) + "',");
                    str.Append("'" + EscapeSql(PhoneType) + "',");
                    str.Append("'" + EscapeSql(PhoneTel) + "',");
                    str.Append("'" + EscapeSql(UsePeople) + "',");
                    str.Append("'" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + "'" + ")");

                    sqls = str.ToString();
                    if (DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(sqls) < 0)
                    {
                        b = false;
                    }
                    else
                    {
                        b = true;
                    }

                }

            }

            return b;
        }

        public bool InsertUser(string DbName, string Guid, string Loginid, string UserName, string Imie, string PhoneType, string PhoneTel, string isstop, string UsePeople)
        {
            // One timestamp is taken before branching so both insert forms store the same
            // LastbaomingTime.
            string datetime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
            bool b = false;
            string sql = "";
            // A blank or all-space isstop leaves Ifstop out of the column list, so this insert
            // sets no value for it; a null isstop throws here at Trim.
            if (isstop.Trim()=="")
            {
                StringBuilder str = new StringBuilder();
                str.Append("insert into PhoneBaoMing ");
                str.Append("(Guid,Loginid,UserName,IMEI,PhoneType,PhoneTel,UsePeople,LastbaomingTime)");
                str.Append(" values ");
                str.Append("('" + EscapeSql(Guid) + "',");
                str.Append("'" + EscapeSql(Loginid) + "',");
                str.Append("'" + EscapeSql(UserName) + "',");
                str.Append("'" + EscapeSql(Imie) + "',");
                str.Append("'" + EscapeSql(PhoneType) + "',");
                str.Append("'" + EscapeSql(PhoneTel) + "',");
                str.Append("'" + EscapeSql(UsePeople) + "',");
                str.Append("'" + datetime + "'" + ")");
                sql = str.ToString();
            }
            else
            {
               StringBuilder  str = new StringBuilder();
                str.Append("insert into PhoneBaoMing ");
                str.Append("(Guid,Loginid,UserName,IMEI,PhoneType,PhoneTel,Ifstop,UsePeople,LastbaomingTime)");
                str.Append(" values ");
                str.Append("('" + EscapeSql(Guid) + "',");
                str.Append("'" + EscapeSql(Loginid) + "',");
                str.Append("'" + EscapeSql(UserName) + "',");
                str.Append("'" + EscapeSql(Imie) + "',");
                str.Append("'" + EscapeSql(PhoneType) + "',");
                str.Append("'" + EscapeSql(PhoneTel) + "',");
                // The non-blank isstop text is stored in Ifstop exactly as given, without the Trim
                // used in the test above.
                str.Append("'" + EscapeSql(isstop) + "',"); 
                str.Append("'" + EscapeSql(UsePeople) + "',");
                str.Append("'" + datetime + "'" + ")");
                sql = str.ToString();
            }
           
            // Here 0 affected rows also count as failure, unlike ifbang where only a negative
            // result does.
            if (DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(sql) <= 0)
            {
                b = false;
            }
            else
            {
                b = true;
            }
            return b;
        }

        /// <summary>
        /// 判断是否捆绑
        /// </summary>
        public bool ifbangding(string DbName,string imie)
        {
            bool b = false;
            // True when at least one PhoneBaoMing row with this IMEI has Ifdel other than 1; the
            // same test that ifbangg and ifbang run before deciding.
            string sqls = string.Format(@"select count(*) from PhoneBaoMing  where IMEI ='{0}' and Ifdel!=1 ", EscapeSql(imie));
            DataTable SqlAdp = SQLDBManger.getDbHelper(DbName).Query(sqls).Tables[0];
            if (SqlAdp.Rows.Count > 0)
            {
                if (int.Parse(SqlAdp.Rows[0][0].ToString()) > 0)
                {
                    b = true;
                }
            }

            return b;
        }

        /// <summary>
        /// 获取手机总数
        /// </summary>
        public string GetZhuceCount(string DbName)
        {
            string strRes = "";
            string sql = "select count(*) from phone";
            // Counts every phone row with no filter and returns the number as text, for example
            // "42"; Rows[0] is read directly, so an empty result table throws
            // IndexOutOfRangeException.
            strRes = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0].Rows[0][0].ToString();
            return strRes;
        }
     
    }
}
