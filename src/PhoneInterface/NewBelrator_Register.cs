/*
 * Reads and writes rows of the NewBelrator_Register, BelratorRegister, ISSTOPBelratorRegister,
 * PhoneSoft and BelratorPhonsoft tables. It builds SQL text and runs it through a DbHelperSQL,
 * either one passed in as stock or one got from SQLDBManger.getDbHelper for a named database or
 * GBConn.StockDB. Most methods scope their rows by VirtualNAme: a non-empty name adds an equality
 * clause, while a null or empty one matches only rows whose VirtualNAme is null or empty. Caller
 * strings placed inside quotes go through SqlEscape first. It also holds DES encrypt and decrypt
 * helpers that use hex text, and a MAC address reader that parses ipconfig output.
 */
using System;
using System.Text;
using System.Data;
using DBUtility;
using DBUtility.DBManager;
namespace DBUtility.PhoneInterface
{
    public partial class NewBelrator_Register
    {
        public NewBelrator_Register()
        { 
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a T-SQL '...' literal, e.g.
        /// O'Brien becomes O''Brien. Null stays null, and C# concatenation turns null into empty
        /// text, so a null argument lands in the SQL as ''.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }


        /// <summary>
        /// Sets Deleted and a server-side UpdateTime (GETDATE with CONVERT style 21) on rows with
        /// the given Guid inside the VirtualNAme scope. The VirualName parameter is reused to hold
        /// the built clause.
        /// </summary>
        public bool deleted(string DbName, string Guid, string deleted, string VirualName)
        {
            // A non-empty name matches that name only. A null or empty name matches only rows with
            // no name, so it never reaches rows that carry one. The same two-way clause is built
            // in most methods below.
            if (!string.IsNullOrEmpty(VirualName))
            {
                VirualName = " and VirtualNAme='" + SqlEscape(VirualName) + "'";
            }
            else
            {
                VirualName = " and (VirtualNAme is null or VirtualNAme ='')";
            }
            string sql = "update NewBelrator_Register  set Deleted='" + SqlEscape(deleted) + "', UpdateTime=CONVERT(varchar(100),GETDATE(), 21) where Guid='" + SqlEscape(Guid) + "' " + VirualName + "";
            // Returns true unless ExecuteSql reports a negative count, so a Guid that matches no
            // row still returns true.
            return SQLDBManger.getDbHelper(DbName).ExecuteSql(sql) < 0 ? false : true;
        }

        /// <summary>
        /// 获取停用注册信息
        /// </summary>
        /// <returns></returns>
        public DataTable GetisstopUserRegister(string DbName, string imie, string name, string type, string tel, int pageSize, int pIndex, ref int recordCount, string order, string virual)
        {

            // Each non-empty filter adds a LIKE '%value%' clause on the trimmed value, so it
            // matches any row whose column contains the text. Null and empty filters are skipped.
            String where = "";

            string vrtualname = "";
            if (!string.IsNullOrEmpty(name))
            {
                where = where + " and UserName like '%" + SqlEscape(name.Trim()) + "%'";
            }
            if (!string.IsNullOrEmpty(type))
            {
                where = where + " and PhoneType like '%" + SqlEscape(type.Trim()) + "%'";
            }
            if (!string.IsNullOrEmpty(tel))
            {
                where = where + " and PhoneTel like '%" + SqlEscape(tel.Trim()) + "%'";
            }
            if (!string.IsNullOrEmpty(imie))
            {
                where = where + " and Imie like '%" + SqlEscape(imie.Trim()) + "%'";
            }

            if (!string.IsNullOrEmpty(virual))
            {
                vrtualname = " and VirtualNAme='" + SqlEscape(virual) + "'";
            }
            else
            {
                vrtualname = " and (VirtualNAme is null or VirtualNAme ='')";
            }

            // Counts the stopped rows under the same filters, so recordCount covers every page
            // rather than only the one returned.
            string sql1 = "select count(*) as t  from NewBelrator_Register where isstop='1'  " + where + " " + vrtualname + "";

            DataTable dtId = SQLDBManger.getDbHelper(DbName).Query(sql1).Tables[0];
            recordCount = int.Parse(dtId.Rows[0][0].ToString());

            // Pages by skipping the newest pageSize*(pIndex-1) ids and then taking TOP pageSize of
            // the rest in descending id order. For example, pageSize 10 and pIndex 3 give an inner
            // TOP 20 that excludes the 20 newest ids, and the outer query returns the next 10.
            // pIndex is 1-based: pIndex 1 gives TOP 0, so nothing is excluded. The filters must
            // match those in the count query for recordCount to agree with the pages.
            string sql = @"SELECT TOP  " + pageSize + " * From NewBelrator_Register where id not in (select TOP " + (pageSize * (pIndex - 1)) + " id From NewBelrator_Register where isstop='1' " + vrtualname + "" + where + " order by id desc) and isstop='1' " + vrtualname + "" + where + " order by id desc";
            
            return SQLDBManger.getDbHelper(DbName).Query(sql.ToString()).Tables[0];
        }

        /// <summary>
        /// 注册信息
        /// </summary>
        /// <returns></returns>
        public DataTable GetRegister(DbHelperSQL stock, string where)
        {
            // Appends where to the SQL exactly as given, after 1=1, so callers pass text that
            // starts with " and ...". An empty where returns every row, newest Id first.
            string sql = "select* from NewBelrator_Register where 1=1 "+ where + " order by Id DESC";
            DataTable dt = stock.Query(sql).Tables[0];
            return dt;
        }

        /// <summary>
        /// 获取注册ID
        /// </summary>
        /// <returns></returns>
        public DataTable GetRegisterID(string VirualName)
        {
            if (!string.IsNullOrEmpty(VirualName))
            {
                VirualName = " and VirtualNAme='" + SqlEscape(VirualName) + "'";
            }
            else
            {
                VirualName = " and (VirtualNAme is null or VirtualNAme ='')";
            }
            // Returns rows with State='1' in the scope, oldest ID first, always from
            // GBConn.StockDB.
            string sql = "select* from NewBelrator_Register where State='1'"+ VirualName +"  order by ID asc";
            return SQLDBManger.getDbHelper(GBConn.StockDB).Query(sql).Tables[0]; 
        }


        /// <summary>
        /// 更新手机用户
        /// </summary>
        public bool UpdateUser(DbHelperSQL stock, string GUID, string USEPEOPLE, string PHONETYPE, string PHONETEL)
        {
            bool flag = false;
            // UpdateTime is formatted on the client as yyyy-MM-dd HH:mm:ss, not taken from the
            // server as in deleted. The row is matched by Guid alone, with no VirtualNAme scope.
            string sql = "update  NewBelrator_Register set UsePeople='" + SqlEscape(USEPEOPLE) + "',PhoneType='" + SqlEscape(PHONETYPE) + "',PhoneTel='" + SqlEscape(PHONETEL) + "'," +
                         "UpdateTime='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' where Guid='" + SqlEscape(GUID) + "'";
            // True only when at least one row changed, unlike deleted, which also returns true
            // when no row matched.
            flag = stock.ExecuteSql(sql) > 0 ? true : false;
            return flag;
        }

        /// <summary>
        /// 获取手机用户
        /// </summary>
        /// <returns></returns>
        public DataTable GetData()
        {
            DataTable dt = new DataTable();
            string sql = "select * from   NewBelrator_Register ";
            // Returns every row, in no set order. GetDataa runs the same query.
            dt = SQLDBManger.getDbHelper(GBConn.StockDB).Query(sql).Tables[0];
            return dt;
        }

        /// <summary>
        /// Gets the query result through sqltoname and compares its text with "1". A match returns
        /// false and anything else returns true, so true means the check did not find the table
        /// row. GetRegister() does the same check for BelratorPhonsoft.
        /// </summary>
        public bool GetRegisterr()
        {
            string res = "";
            string sql = "select 1 from sysobjects where table_name='NewBelrator_Register'";
            res = SQLDBManger.getDbHelper(GBConn.StockDB).sqltoname(sql,0).ToString();
            if (res == "1")
            { 
                return false; 
            }
            return true; 
        }

        /// <summary>
        /// An unpaged form of the stopped-user search that uses a passed-in helper. Its filters are
        /// tested with Trim() != "", so all four must be non-null.
        /// </summary>
        public DataTable GetisstopUserRegister(DbHelperSQL stock, string imie, string name, string type, string tel, string virualname)
        {
            string where = "";
            if (name.Trim() != "")
            {
                where = where + " and UserName like '%" + SqlEscape(name.Trim()) + "%'";
            }
            if (type.Trim() != "")
            {
                where = where + " and PhoneType like '%" + SqlEscape(type.Trim()) + "%'";
            }
            if (tel.Trim() != "")
            {
                where = where + " and PhoneTel like '%" + SqlEscape(tel.Trim()) + "%'";
            }
            if (imie.Trim() != "")
            {
                where = where + " and Imie like '%" + SqlEscape(imie.Trim()) + "%'";
            }


            // VirtualNAme is always compared for equality here, so an empty name matches rows
            // whose VirtualNAme is '' but not rows where it is NULL. This differs from the scope
            // clause used elsewhere. A null name becomes '' through SqlEscape.
            string sql = "select * from NewBelrator_Register where 1=1 " + where + " and VirtualNAme='" + SqlEscape(virualname) + "'" +
            " and isstop='1'";
            DataTable dt = stock.Query(sql).Tables[0];
            return dt;
        }


            /// <summary>
            /// 更新保存ID用一个
            /// </summary>
        /// <param name="stock"></param>
        /// <returns></returns>
        public bool UpdateOne(DbHelperSQL stock, string imie, string VirualName)
        {
            if (!string.IsNullOrEmpty(VirualName))
            {
                VirualName = " and VirtualNAme='" + SqlEscape(VirualName) + "'";
            }
            else
            {
                VirualName = " and (VirtualNAme is null or VirtualNAme ='')";
            }
            bool flag = false;

            // Marks every row with this Imie in the scope, not just one, with Isupdate='1'.
            string sql = "update NewBelrator_Register set Isupdate = '1' where Imie = '" + SqlEscape(imie) + "'" + VirualName + "";

            int x = stock.ExecuteSql(sql);
            // Any count of zero or more counts as success, so an Imie that matches nothing still
            // returns true.
            if (x >= 0)
            {
                flag = true;
            }
            else
            {
                flag = false;
            }

            return flag;
        }

        /// <summary>
        /// 更新保存ID用一个
        /// </summary>
        /// <param name="stock"></param>
        /// <returns></returns>
        public bool UpdateUserUpID(DbHelperSQL stock, string Guid, string upid, string VirualName)
        {
            if (!string.IsNullOrEmpty(VirualName))
            {
                VirualName = " and VirtualNAme='" + SqlEscape(VirualName) + "'";
            }
            else
            {
                VirualName = " and (VirtualNAme is null or VirtualNAme ='')";
            }
            // Sets upid on the Guid's row in the scope. It returns true unless the count is
            // negative, so a missing Guid also returns true.
            string sql = "update NewBelrator_Register set upid = '" + SqlEscape(upid) + "'  where Guid = '" + SqlEscape(Guid) + "'" + VirualName + "";
            return stock.ExecuteSql(sql) < 0 ? false : true;
        }

       

        /// <summary>
        /// 获取手机用户
        /// </summary>
        /// <returns></returns>
        public DataTable GetDataa()
        {
            DataTable dt = new DataTable();
            string sql = "select * from   NewBelrator_Register ";
            dt = SQLDBManger.getDbHelper(GBConn.StockDB).Query(sql).Tables[0];
            return dt;
        }

        /// <summary>
        /// 获取注册用户人数
        /// </summary>
        /// <param name="stock"></param>
        /// <returns></returns>
        public string GetZhuceCount(DbHelperSQL stock)
        {
            string returnval = "";
            // Counts State='1' rows across all VirtualNAme values and returns the count as text.
            string sql = "select count(*) from NewBelrator_Register where State='1'";
            returnval = stock.Query(sql).Tables[0].Rows[0][0].ToString();
            return returnval;
        }

        /// <summary>  
        /// 通过当前时间、机器名、GUID生成唯一序列号  
        /// </summary>  
        /// <returns></returns>  
        private string GenerateId()
        {
            // Multiplies (byte+1) over the 16 GUID bytes. Each factor is between 1 and 256, so the
            // product overflows long and wraps in the default unchecked context. The current Ticks
            // are then subtracted. A negative difference formats as 16 hex digits of its two's
            // complement, e.g. -1 gives ffffffffffffffff.
            long i = 1;
            foreach (byte b in Guid.NewGuid().ToByteArray())
                i *= ((int)b + 1);
            return string.Format("{0:x}", i - DateTime.Now.Ticks);
        }
        /// <summary>
        /// 获取手机配置日期
        /// </summary>
        /// <returns></returns>
        public string GetShiyong()
        {
            string endtime = "";
            //不能查停用的那个
            string sql = "select EndTime from PhoneSoft where IsStop=0";
            DataTable dt1 = SQLDBManger.getDbHelper(GBConn.StockDB).Query(sql).Tables[0];
            if (dt1.Rows.Count > 0)
            {
                // Returns the EndTime value as text, or "" when no row qualifies.
                endtime = dt1.Rows[0][0].ToString();
            }
            return endtime;
        }


        /// <summary>
        /// 获取配置时间
        /// </summary>
        /// <returns></returns>
        public DataTable GetUserLife()
        {
            // Returns every PhoneSoft row, unfiltered and unordered.
            string sql = "select* from   PhoneSoft ";
            DataTable dt = SQLDBManger.getDbHelper(GBConn.StockDB).Query(sql).Tables[0];
            return dt;
        }

        /// <summary>
        /// 判断是否正版
        /// </summary>
        /// <param name="stock"></param>
        /// <param name="Phonenum"></param>
        /// <returns></returns>
        public bool iflizhi(DbHelperSQL stock, string Phonenum)
        {
            bool flag = false;
            // Counts BelratorPhonsoft rows for this Imie. The method returns true only when the
            // count is exactly zero, and false when one or more rows exist.
            string sql = "select count(*) from BelratorPhonsoft where Imie='" + SqlEscape(Phonenum) + "'";
            DataTable dt = stock.Query(sql).Tables[0];
            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0][0].ToString() == "0")
                {
                    flag = true;
                }
            }
            return flag;
        }


        public bool InsertUser(DbHelperSQL stock, string Guid, string Loginid, string UserName,
          string Imie, string PhoneType, string PhoneTel, string isstop, string UsePeople)
        {
            // The timestamp comes from the client clock, formatted as yyyy-MM-dd HH:mm:ss.
            string time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss").ToString(); bool flag = false;
            string sql = "";
            // A blank or whitespace isstop leaves the column out of the insert, so the table's
            // default, if it has one, applies. A null isstop throws on Trim.
            if (isstop.Trim() != "")
            {
                sql = "insert into NewBelrator_Register (Guid,Loginid,UserName,Imie,PhoneType,PhoneTel,isstop,UsePeople,UpdateTime)" +
                                                        "  values ('" + SqlEscape(Guid) + "','" + SqlEscape(Loginid) + "','" + SqlEscape(UserName) + "','" + SqlEscape(Imie) + "','" + SqlEscape(PhoneType) + "','" + SqlEscape(PhoneTel) + "','" + SqlEscape(isstop) + "','" + SqlEscape(UsePeople) + "','" + time + "')";
            }
            else
            {
                sql = "insert into NewBelrator_Register (Guid,Loginid,UserName,Imie,PhoneType,PhoneTel,UsePeople,UpdateTime)" +
                                                         "  values ('" + SqlEscape(Guid) + "','" + SqlEscape(Loginid) + "','" + SqlEscape(UserName) + "','" + SqlEscape(Imie) + "','" + SqlEscape(PhoneType) + "','" + SqlEscape(PhoneTel) + "','" + SqlEscape(UsePeople) + "','" + time + "')";
            }
            // True when the insert reports at least one affected row.
            flag = stock.ExecuteSql(sql) > 0 ? true : false;
            return flag;
        }

        /// <summary>
        /// 获取是否停用
        /// </summary>
        /// <returns></returns>
        public DataTable Getifbang(DbHelperSQL stock, string imie)
        {
            // Returns every row with this Imie, oldest ID first, across all VirtualNAme values.
            string sql = "select * from NewBelrator_Register where Imie='" + SqlEscape(imie) + "' order by ID asc";
            DataTable dt = stock.Query(sql).Tables[0];
            return dt;
        }

        public bool update(DbHelperSQL stock, string imie, string guid, string loginid)
        {
            bool flag = false;
            // Rewrites Imie only on the row matching both Guid and Loginid. It returns true only
            // when such a row changed.
            string sql = "update NewBelrator_Register set Imie='" + SqlEscape(imie) + "' where Guid='" + SqlEscape(guid) + "' and Loginid='" + SqlEscape(loginid) + "'";
            int x = stock.ExecuteSql(sql);
            if (x > 0)
            {
                flag = true;
            }
            return flag;
        }

        /// <summary>
        /// 判断手机是否绑定
        /// </summary>
        /// <param name="stock"></param>
        /// <param name="imie"></param>
        /// <returns></returns>
        public bool ifbangding(DbHelperSQL stock, string imie)
        {
            bool flag = false;
            // True when at least one row, in any VirtualNAme scope, has this Imie. ifbangg returns
            // the same result for the same Imie.
            string sql = "select count(*) from NewBelrator_Register where Imie='" + SqlEscape(imie) + "'";

            DataTable dt = stock.Query(sql).Tables[0];
            if (dt.Rows.Count > 0)
            {
                if (int.Parse(dt.Rows[0][0].ToString()) > 0)
                {
                    flag = true;
                }
            }

            return flag;
        }

        public bool ifbangg(DbHelperSQL stock, string IfUpdate, string imie, string Loginid, string UserName,
          string UsePeople, string PhoneType, string PhoneTel)
        {
            bool flag = false;
            string sql = "select count(*) from NewBelrator_Register where Imie='" + SqlEscape(imie) + "'";


            DataTable dt = stock.Query(sql).Tables[0];
            if (dt.Rows.Count > 0)
            {
                if (int.Parse(dt.Rows[0][0].ToString()) > 0)
                {
                    flag = true;
                }
            }

            return flag;
        }
        /// <summary>
        /// 判断手机是否绑定
        /// </summary>
        /// <param name="stock"></param>
        /// <param name="imie"></param>
        /// <returns></returns>
        public bool ifbang(DbHelperSQL stock, string guid, string IfUpdate, string imie, string Loginid, string UserName,
          string UsePeople, string PhoneType, string PhoneTel)
        {
            // When rows with this Imie exist, updates their Loginid, UserName, UsePeople,
            // PhoneType, PhoneTel and a client-side UpdateTime. It returns true unless ExecuteSql
            // reports a negative count. When no row has the Imie, the method returns false.
            bool flag = false;
            string sql = "select count(*) from NewBelrator_Register where Imie='" + SqlEscape(imie) + "'";


            DataTable dt = stock.Query(sql).Tables[0];
            if (dt.Rows.Count > 0)
            {
                if (int.Parse(dt.Rows[0][0].ToString()) > 0)
                {
                    // Every row with this Imie is rewritten, whatever its Guid or VirtualNAme.
                    sql = "update  NewBelrator_Register set Loginid='" + SqlEscape(Loginid) + "',UserName='" + SqlEscape(UserName) + "'," +
                          "UsePeople='" + SqlEscape(UsePeople) + "',PhoneType='" + SqlEscape(PhoneType) + "'," +
                          "PhoneTel='" + SqlEscape(PhoneTel) + "',UpdateTime='" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' where Imie='" + SqlEscape(imie) + "'";
                    flag = stock.ExecuteSql(sql) < 0 ? false : true;
                    if (flag)
                    {
                        flag = true;
                    }
                }
                else
                {
                    sql = "insert into NewBelrator_Register (Guid,Loginid,UserName,Imie,PhoneType,PhoneTel,UsePeople,UpdateTime)" +
                                                          "  values ('" + SqlEscape(guid) + "','" + SqlEscape(Loginid) + "','" + SqlEscape(UserName) + "','" + SqlEscape(imie) + "','" + SqlEscape(PhoneType) + "','" + SqlEscape(PhoneTel) + "','" + SqlEscape(UsePeople) + "','" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "')";

                }
            }
            return flag;
        }

        public string MD5Encrypt(string CDKEY, string sKey)
        {
            // Despite its name, this method encrypts with DES. The same ASCII bytes of sKey serve
            // as both Key and IV, so sKey must be exactly 8 ASCII characters or the assignments
            // throw. The provider's default CBC mode with PKCS7 padding applies.
            System.Security.Cryptography.DESCryptoServiceProvider desCryptoServiceProvider =
                    new System.Security.Cryptography.DESCryptoServiceProvider();
            // The plaintext is encoded with Encoding.Default, so MD5Decrypt must run where the
            // same default encoding holds for the text to round-trip.
            byte[] bytes = System.Text.Encoding.Default.GetBytes(CDKEY);
            desCryptoServiceProvider.Key = System.Text.Encoding.ASCII.GetBytes(sKey);
            desCryptoServiceProvider.IV = System.Text.Encoding.ASCII.GetBytes(sKey);
            System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
            System.Security.Cryptography.CryptoStream cryptoStream = new System.Security.Cryptography.CryptoStream(memoryStream, desCryptoServiceProvider.CreateEncryptor(), System.Security.Cryptography.CryptoStreamMode.Write);
            cryptoStream.Write(bytes, 0, bytes.Length);
            // Writes the final padded block. Without it, the stream would lack the last block and
            // the hex would not decrypt. Padding makes the output a multiple of 8 bytes: 5 input
            // bytes give 16 hex characters, and 8 bytes give 32.
            cryptoStream.FlushFinalBlock();
            StringBuilder stringBuilder = new StringBuilder();
            //返回内存流转换的数组 
            foreach (byte b in memoryStream.ToArray())
            {
                // Writes two uppercase hex digits per byte, e.g. byte 10 becomes "0A".
                stringBuilder.AppendFormat("{0:X2}", b);
            }
            return stringBuilder.ToString();
        }

        public string MD5Decrypt(string CDKEY, string sKey)
        {
            System.Security.Cryptography.DESCryptoServiceProvider desCryptoServiceProvider =
                    new System.Security.Cryptography.DESCryptoServiceProvider();
            // Parses the hex two characters at a time, e.g. "0A" becomes 10. An odd trailing
            // character is dropped, and a non-hex pair throws FormatException.
            Byte[] inputByteArray = new byte[CDKEY.Length / 2];
            for (int x = 0; x < CDKEY.Length / 2; x++)
            {
                int i = (Convert.ToInt32(CDKEY.Substring(x * 2, 2), 16));
                inputByteArray[x] = (byte)i;
            }
            desCryptoServiceProvider.Key = System.Text.Encoding.ASCII.GetBytes(sKey);
            desCryptoServiceProvider.IV = System.Text.Encoding.ASCII.GetBytes(sKey);
            System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
            System.Security.Cryptography.CryptoStream cryptoStream = new System.Security.Cryptography.CryptoStream(memoryStream, desCryptoServiceProvider.CreateDecryptor(), System.Security.Cryptography.CryptoStreamMode.Write);
            cryptoStream.Write(inputByteArray, 0, inputByteArray.Length);
            // A wrong key or altered hex usually fails the padding check here and throws a
            // CryptographicException.
            cryptoStream.FlushFinalBlock();
            return System.Text.Encoding.Default.GetString(memoryStream.ToArray());
        }
        /// <summary>
        /// 获取是取是停用的
        /// </summary>
        /// <returns></returns>
        public string GetIfISSTOP()
        {
            string ifipisstop = "";
            // Returns the first column of the first BelratorRegister row, trimmed, or "" when the
            // table has no rows. Which column comes first depends on the table definition, and
            // with no ORDER BY, which row comes first is not fixed.
            string sql = "select* from BelratorRegister where Id!=''";
            DataTable dt1 = SQLDBManger.getDbHelper(GBConn.StockDB).Query(sql).Tables[0];
            if (dt1.Rows.Count > 0)
            {
                ifipisstop = dt1.Rows[0][0].ToString().Trim();
            }
            return ifipisstop;
        }

        public string GetIfRegister()
        {
            string ifipisstop = "";
            // The same first-cell read as GetIfISSTOP, applied to PhoneSoft.
            string sql = "select* from   PhoneSoft ";
            DataTable dt1 = SQLDBManger.getDbHelper(GBConn.StockDB).Query(sql).Tables[0];
            if (dt1.Rows.Count > 0)
            {
                ifipisstop = dt1.Rows[0][0].ToString().Trim();
            }
            return ifipisstop;
        }

        public bool GetRegister()
        {
            string res = "";
            string sql = "select 1 from sysobjects where table_name='BelratorPhonsoft'";
            res = SQLDBManger.getDbHelper(GBConn.StockDB).sqltoname(sql, 0).ToString();
            if (res == "1")
            {
                return false;
            }
            return true;

        }

        /// <summary>
        /// 获取注册日期
        /// </summary>
        /// <returns></returns>
        public DataTable GetUserLife(string VirualName)
        {
            // Returns NewBelrator_Register rows in the scope that have a non-empty Guid. Guid!=''
            // also drops NULL Guids, because comparisons with NULL are not true in SQL.
            if (!string.IsNullOrEmpty(VirualName))
            {
                VirualName = " and VirtualNAme='" + SqlEscape(VirualName) + "'";
            }
            else
            {
                VirualName = " and (VirtualNAme is null or VirtualNAme ='')";
            }
            string sql = "select* from NewBelrator_Register where Guid!='' " + VirualName + "";
            DataTable dt = SQLDBManger.getDbHelper(GBConn.StockDB).Query(sql).Tables[0];
            return dt;
        }

        /// <summary>
        /// 更新保存ID
        /// </summary>
        /// <returns></returns>
        public bool Updatep(string type, string uniqueid, string pcid,
            string Cusercode, string Company, string Sheng, string Shi, string Person,
            string Tel, string Usercount, string PayFor, string banben, string virualname)
        {
            string vrtualname="";
            if (!string.IsNullOrEmpty(virualname))
            {
                 vrtualname = " and VirtualNAme='" + SqlEscape(virualname) + "'";
            }
            else
            {
                vrtualname = " and (VirtualNAme is null or VirtualNAme ='')";
            }
            System.Text.StringBuilder sbSql = new System.Text.StringBuilder();//建立动态拼凑字符串
            bool flag = false;
            // When a row with this MACAddress already exists in the scope, the method returns true
            // and writes nothing. Otherwise it inserts a new BelratorRegister row.
            string sql = "select count(*) from BelratorRegister where MACAddress='" + SqlEscape(uniqueid) + "'" + vrtualname + "";
            DataTable dt1 = SQLDBManger.getDbHelper(GBConn.StockDB).Query(sql).Tables[0];
            if (dt1.Rows.Count > 0)
            {
                if (int.Parse(dt1.Rows[0][0].ToString()) > 0)
                {
                    flag = true;
                }
                else
                {
                    sbSql.Append("insert into BelratorRegister (Type,MACAddress,CPUID,Cusercode,Company,Sheng,Shi,Person,Tel,Usercount,PayFor,banben,VirtualNAme)  values('" + SqlEscape(type) + "',");
                    sbSql.Append("'" + SqlEscape(uniqueid) + "',");
                    sbSql.Append("'" + SqlEscape(pcid) + "','" + SqlEscape(Cusercode) + "',");
                    
                    sbSql.Append("'" + SqlEscape(Company) + "',");
                    sbSql.Append("'" + SqlEscape(Sheng) + "',");
                    sbSql.Append("'" + SqlEscape(Shi) + "',");
                    sbSql.Append("'" + SqlEscape(Person) + "',");
                    sbSql.Append("'" + SqlEscape(Tel) + "',");

                    sbSql.Append("'" + SqlEscape(Usercount) + "',");
                    // The VirtualNAme is stored as given, and a null becomes ''. A later call with
                    // an empty name therefore finds this row through the null-or-empty scope and
                    // does not insert it twice.
                    sbSql.Append("'" + SqlEscape(PayFor) + "','" + SqlEscape(banben) + "','" + SqlEscape(virualname) + "')");
                    // Returns true when the insert affected a row. It stays false if the count
                    // query returns no row at all.
                    flag = SQLDBManger.getDbHelper(GBConn.StockDB).ExecuteSql(sbSql.ToString()) > 0 ? true : false;
                }

            }
            return flag;
        }

        /// <summary>
        /// 更新保存ID
        /// </summary>
        /// <returns></returns>
        public bool UpdateGetRegisterID(
            string Cusercode, string Company, string Sheng, string Shi, string RegisterType,
            string Person, string Tel, string Usercount, string Payfor, string banben, string id, string virtualname)
        {
            string vrtualname = "";
            if (!string.IsNullOrEmpty(virtualname))
            {
                vrtualname = " and VirtualNAme='" + SqlEscape(virtualname) + "'";
            }
            else
            {
                vrtualname = " and (VirtualNAme is null or VirtualNAme ='')";
            }
            bool flag = false;
            // Overwrites the company and registration fields of the row with this id in the scope.
            // It returns true unless the count is negative, so an id that matches nothing still
            // returns true.
            string sql = " update BelratorRegister set Cusercode='" + SqlEscape(Cusercode) + "',Company='" + SqlEscape(Company) + "',Sheng='" + SqlEscape(Sheng) + "',"
                       + " Shi='" + SqlEscape(Shi) + "',Type='" + SqlEscape(RegisterType) + "',Person='" + SqlEscape(Person) + "',"
                       + " Tel='" + SqlEscape(Tel) + "',Usercount='" + SqlEscape(Usercount) + "',PayFor='" + SqlEscape(Payfor) + "',"
                       + " banben='" + SqlEscape(banben) + "' where id='" + SqlEscape(id) + "' " + vrtualname + "";
            return SQLDBManger.getDbHelper(GBConn.StockDB).ExecuteSql(sql) < 0 ? false : true;
        }

        /// <summary>
        /// 获取注册停用的公司信息
        /// </summary>
        /// <returns></returns>
        public DataTable GetRegisterIDIstop(string virtualname)
        {
            string vrtualname = "";
            if (!string.IsNullOrEmpty(virtualname))
            {
                vrtualname = " and VirtualNAme='" + SqlEscape(virtualname) + "'";
            }
            else
            {
                vrtualname = " and (VirtualNAme is null or VirtualNAme ='')";
            }
            // Returns rows in the scope whose Tel is NULL or empty, oldest ID first.
            string sql = "select* from ISSTOPBelratorRegister where (Tel is null or Tel ='') "+ vrtualname +" order by ID asc";
            return SQLDBManger.getDbHelper(GBConn.StockDB).Query(sql).Tables[0];
        }

        /// <summary>
        /// The MAC address of this machine, as Belrator_Register reads it.
        /// </summary>
        public string GetPCMACaddress()
        {
            return new Belrator_Register().GetPCMACaddress();
        }

        /// <summary>
        ///  获取MAC地址
        /// </summary>
        /// <returns></returns>
        public string GetPCMACaddress(string virtualname)
        {
            string returnValue = "";
            string qq = "";

            // Reads adapters from ipconfig when a virtualname is given or when the parameterless
            // lookup returns empty text. Otherwise it returns the parameterless result. That
            // lookup may run twice on one call.
            if (!string.IsNullOrEmpty(virtualname) || string.IsNullOrEmpty(GetPCMACaddress()))
            {
                System.Diagnostics.Process ps = new System.Diagnostics.Process();
                // Runs cmd /c ipconfig/all hidden and with no window, capturing its standard
                // output for parsing.
                ps.StartInfo = new System.Diagnostics.ProcessStartInfo("cmd", "/c " + "ipconfig/all");
                ps.StartInfo.CreateNoWindow = true;
                ps.StartInfo.UseShellExecute = false;
                ps.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                ps.StartInfo.RedirectStandardOutput = true;
                ps.Start();
                // The output is lowercased and split on CRLF, so the label test and the regex
                // below only need to handle lowercase text.
                string[] strSplit = System.Text.RegularExpressions.Regex.Split(ps.StandardOutput.ReadToEnd().ToLower(), "\r\n");
                for (int i = 0; i < strSplit.Length; i++)
                {
                    // Only lines with this exact label, including its run of dots, are parsed.
                    // Output whose label differs yields no address.
                    if (strSplit[i].Contains("physical address. . . . . . . . . : "))
                    {
                        try
                        {
                            // Takes six dash-joined hex pairs and removes the dashes, e.g.
                            // 00-1a-2b-3c-4d-5e becomes 001a2b3c4d5e. Several adapters are
                            // concatenated with no separator between them. A line with no match
                            // adds empty text.
                            qq += System.Text.RegularExpressions.Regex.Match(strSplit[i], @"[0-9|a-f]{2}-[0-9|a-f]{2}-[0-9|a-f]{2}-[0-9|a-f]{2}-[0-9|a-f]{2}-[0-9|a-f]{2}-*").Value.Replace("-", "");
                        }
                        catch
                        { }
                    }
                }
                // Joins the addresses and virtualname with a comma, and TrimEnd removes the
                // trailing comma when the name is empty. For example, 001a2b3c4d5e with "abc"
                // gives 001a2b3c4d5e,abc, and with an empty name it gives 001a2b3c4d5e. No
                // addresses with "abc" gives ",abc".
                returnValue = qq + "," + virtualname;
                return returnValue.TrimEnd(',');
            }
            else
            {
                return GetPCMACaddress();
            }
        }

        public DataTable GetAll()
        {
            // Returns every BelratorRegister row, in no set order.
            string sql = "select * from BelratorRegister where 1=1";

             DataTable dt = SQLDBManger.getDbHelper(GBConn.StockDB).Query(sql).Tables[0];
            return dt;
        }

        public DataTable GetAllRegisterInfo(string virtualname)
        {
           
            string vrtualname = "";
            if (!string.IsNullOrEmpty(virtualname))
            {
                vrtualname = " and VirtualNAme='" + SqlEscape(virtualname) + "'";
            }
            else
            {
                vrtualname = " and (VirtualNAme is null or VirtualNAme ='')";
            }
            // The scope clause applies only inside the subquery. The result is the MACAddress of
            // BelratorRegister rows of any VirtualNAme whose Id is absent from the scoped
            // NewBelrator_Register IDs.
            string sql = "select  MACAddress from BelratorRegister where  Id not in (select ID from NewBelrator_Register where 1=1 " + vrtualname + ")";


             DataTable dt = SQLDBManger.getDbHelper(GBConn.StockDB).Query(sql).Tables[0];
             return dt;

        }

        /// <summary>
        /// 自动注册信息
        /// </summary>
        /// <returns></returns>
        public DataTable GetDataBy(string virualname)
        {
            if (!string.IsNullOrEmpty(virualname))
            {
                virualname = " and VirtualNAme='" + SqlEscape(virualname) + "'";
            }
            else
            {
                virualname = " and (VirtualNAme is null or VirtualNAme ='')";
            }
            // Returns BelratorRegister rows in the scope, oldest ID first.
            string sql = "select * from BelratorRegister where 1=1 " + virualname + "  order by ID asc";
            DataTable dt = SQLDBManger.getDbHelper(GBConn.StockDB).Query(sql).Tables[0];
            return dt;
        }


        /// <summary>
        /// 获取注册人数
        /// </summary>
        /// <param name="stock"></param>
        /// <returns></returns>
        public int GetUserRegisterCount(DbHelperSQL stock, string VirualName)
        {

            if (!string.IsNullOrEmpty(VirualName))
            {
                VirualName = " and VirtualNAme='" + SqlEscape(VirualName) + "'";
            }
            else
            {
                VirualName = " and (VirtualNAme is null or VirtualNAme ='')";
            }

            int retrunval = 0;
            // Counts rows in the scope whose Usepeople equals the scope's largest Usepeople, e.g.
            // values 1, 3 and 3 give a maximum of 3 and a result of 2. With no rows in the scope,
            // MAX is NULL, nothing compares equal, and the result is 0.
            string sql = "select count(*) from NewBelrator_Register where Usepeople=(select Max(usepeople) as a from NewBelrator_Register where 1=1 "+VirualName+") "+VirualName+"";
            DataTable dt = stock.Query(sql).Tables[0];
            retrunval = int.Parse(dt.Rows[0][0].ToString());
            return retrunval;
        }


        public bool deleteinfo(DbHelperSQL stock, string pcid, string uniqueid, string VirualName)
        {
            if (!string.IsNullOrEmpty(VirualName))
            {
                VirualName = " and VirtualNAme='" + SqlEscape(VirualName) + "'";
            }
            else
            {
                VirualName = " and (VirtualNAme is null or VirtualNAme ='')";
            }
            bool flag = false;
            // Deletes the rows for this Guid in the scope. It runs against GBConn.StockDB, not the
            // passed stock, and returns true only when a row was removed.
            string sql = "delete from NewBelrator_Register where Guid='" + SqlEscape(uniqueid) + "' "+ VirualName +"";
            flag = SQLDBManger.getDbHelper(GBConn.StockDB).ExecuteSql(sql.ToString()) > 0 ? true : false;

            return flag;

        }

        /// <summary>
        /// 注销组织
        /// </summary>
        /// <param name="stock"></param>
        /// <returns></returns>
        public bool DelAllUser(DbHelperSQL stock, string VirualName)
        {
            if (!string.IsNullOrEmpty(VirualName))
            {
                VirualName = " and VirtualNAme='" + SqlEscape(VirualName) + "'";
            }
            else
            {
                VirualName = " and (VirtualNAme is null or VirtualNAme ='')";
            }

            bool flag = false;
            // Removes every NewBelrator_Register row in the scope. An empty name removes all rows
            // with a null or empty VirtualNAme. It returns false when no such rows existed.
            string sql = "delete from NewBelrator_Register where 1=1 " + VirualName + "";
            flag = stock.ExecuteSql(sql) > 0 ? true : false;
            return flag;
        }
    }
}
