/*
 * Reads and writes registration and phone-user records through SQL text built by string
 * concatenation. Each method runs one or two statements against either a DbHelperSQL passed in or
 * one that SQLDBManger returns for a database name, mostly "HH_NetFrame". PhoneUseUser holds phone
 * bindings keyed by Guid and PhoneIMEI, while RegisterInfo and RegisterID hold registration
 * details. Most methods scope rows by VirualName and turn a null or empty name into VirualName=''
 * rather than dropping that filter. Quoted values pass through SqlEscape first, and a pair of DES
 * helpers turns text into uppercase hex and back, with no state kept between calls.
 */
using DBUtility.DBManager;
using System;

namespace DBUtility.PhoneInterface
{
	public partial class Belrator_Register
	{
		/// <summary>
		/// The key that the binding stamp of the phone's user table is encrypted with, and the
		/// software number of the users it stamps. Their text is not in the repository (licence
		/// values), so they are empty and the stamp can't be made.
		/// </summary>
		public const string Key = "";
		public const string NotSoftware = "";

		/// <summary>
		/// Doubles each single quote so the value stays inside the '...' literal it is placed in,
		/// e.g. O'Neil becomes O''Neil; null comes back as null, which string concatenation then
		/// treats as empty.
		/// </summary>
		private static string SqlEscape(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}

		public bool deleted(string DbName, string Guid, string deleted, string VirualName)
		{
			// An empty or null name selects only rows whose VirualName is the empty string, not
			// every row.
			if (!string.IsNullOrEmpty(VirualName))
			{
				VirualName = "VirualName='" + SqlEscape(VirualName) + "'";
			}
			else
			{
				VirualName = "VirualName=''";
			}
			string sql = "update PhoneUseUser set IsDeleted='" + SqlEscape(deleted) + "' where Guid='" + SqlEscape(Guid) + "' and " + VirualName;
			// Only a negative result from ExecuteSql counts as failure, so an update that matches
			// no row still returns true.
			if (SQLDBManger.getDbHelper(DbName).ExecuteSql(sql) < 0)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Fills recordCount with the total number of stopped users (isstop='1') that match the
		/// filters, then returns one page ordered by PhoneIMEI descending. Each non-empty filter is
		/// trimmed and matched as a substring with like.
		/// </summary>
		public System.Data.DataTable GetisstopUserRegister(string DbName, string imie, string name, string type, string tel, int pageSize, int pIndex, ref int recordCount, string order, string virual)
		{
			string where = "";
			string virtuawhere = "";
			if (!string.IsNullOrEmpty(name))
			{
				where = where + " and Name like '%" + SqlEscape(name.Trim()) + "%'";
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
				where = where + " and PhoneIMEI like '%" + SqlEscape(imie.Trim()) + "%'";
			}
			if (!string.IsNullOrEmpty(virual))
			{
				virtuawhere = "VirualName='" + SqlEscape(virual) + "'";
			}
			else
			{
				virtuawhere = "VirualName=''";
			}
			// The count runs first and is written to recordCount before the page query runs.
			string sql = "select count(*) from PhoneUseUser where isstop='1'" + where + " and " + virtuawhere + "";
			System.Data.DataTable dt = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
			recordCount = int.Parse(dt.Rows[0][0].ToString());
			// Pages by exclusion: the inner query takes the first pageSize*(pIndex-1) IMEIs in the
			// same order, and the outer query takes the next pageSize rows not among them. With
			// pageSize 10 and pIndex 3 the inner top 20 are skipped and rows 21 to 30 come back;
			// pIndex 1 gives top 0, so the first page. Rows that share an IMEI are skipped or kept
			// together.
			string query = "select top " + pageSize + " *   from   PhoneUseUser where   PhoneIMEI   not   in   (select   top   " + pageSize * (pIndex - 1) + "   PhoneIMEI   from PhoneUseUser where isstop='1' and " + virtuawhere + "" + where + " order by PhoneIMEI desc )  and " + virtuawhere + " and isstop='1'" + where + " order by PhoneIMEI desc";
			sql = query.ToString();
			return SQLDBManger.getDbHelper(DbName).Query(sql.ToString()).Tables[0];
		}

		/// <summary>
		/// The where text is placed into the SQL unchanged, so callers must supply a complete
		/// condition with its values already escaped.
		/// </summary>
		public System.Data.DataTable GetRegister(DbHelperSQL stock, string where)
		{
			string query = "select * from RegisterInfo where  " + where + " order by UniqueID ";
			System.Data.DataTable dt = stock.Query(query).Tables[0];
			return dt;
		}

		public System.Data.DataTable GetRegisterID(string VirualName)
		{
			if (!string.IsNullOrEmpty(VirualName))
			{
				VirualName = "VirualName='" + SqlEscape(VirualName) + "'";
			}
			else
			{
				VirualName = "VirualName=''";
			}
			string query = "select * from RegisterID where " + VirualName;
			// Reads from the "HH_NetFrame" database, whatever database other calls use.
			return SQLDBManger.getDbHelper("HH_NetFrame").Query(query).Tables[0];
		}

		public bool UpdateUser(DbHelperSQL stock, string GUID, string USEPEOPLE, string PHONETYPE, string PHONETEL)
		{
			bool TorF = false;
			// Overwrites user, type and phone number and stamps LastDate with the local time as
			// yyyy-MM-dd HH:mm:ss; true only when at least one row with that Guid changed.
			string query = "update PhoneUseUser set UsePeople='" + SqlEscape(USEPEOPLE) + "',PhoneType='" + SqlEscape(PHONETYPE) + "',PhoneTel='" + SqlEscape(PHONETEL) + "',LastDate='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' where Guid='" + SqlEscape(GUID) + "'";
			if (stock.ExecuteSql(query) > 0)
			{
				TorF = true;
			}
			return TorF;
		}

		public System.Data.DataTable GetData()
		{
			System.Data.DataTable dt = new System.Data.DataTable();
			// Returns at most one row, the RegisterInfo entry with the highest UniqueID, or an
			// empty table.
			string query = "select top 1 * from RegisterInfo order by UniqueID desc";
			dt = SQLDBManger.getDbHelper("HH_NetFrame").Query(query).Tables[0];
			return dt;
		}

		public bool GetRegisterr()
		{
			string Name = "";
			string sql = "select top 1 Name from RegisterInfo order by UniqueID";
			// True when sqltoname yields a non-empty Name for the row with the lowest UniqueID;
			// compare GetRegister, which also requires UniqueID>0.
			Name = SQLDBManger.getDbHelper("HH_NetFrame").sqltoname(sql, 0);
			if (Name != "")
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Unlike the paged overload, this one calls Trim on each filter, so all four must be
		/// non-null; empty strings just skip that filter.
		/// </summary>
		public System.Data.DataTable GetisstopUserRegister(DbHelperSQL stock, string imie, string name, string type, string tel, string virualname)
		{
			string where = "";
			if (name.Trim() != "")
			{
				where = where + " and Name like '%" + SqlEscape(name.Trim()) + "%'";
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
				where = where + " and PhoneIMEI like '%" + SqlEscape(imie.Trim()) + "%'";
			}
			// A null virualname is not replaced explicitly; SqlEscape returns null and
			// concatenation yields VirualName=''. Rows come stopped-first, then by most recent
			// LastDate.
			string query = " select *   from PhoneUseUser where   VirualName='" + SqlEscape(virualname) + "'" + where + " order by IsStop Desc,LastDate desc";
			return stock.Query(query).Tables[0];
		}

		public bool UpdateOne(DbHelperSQL stock, string imie, string VirualName)
		{
			if (!string.IsNullOrEmpty(VirualName))
			{
				VirualName = "VirualName='" + SqlEscape(VirualName) + "'";
			}
			else
			{
				VirualName = "VirualName=''";
			}
			bool torf = false;
			// Clears the stop flag for the IMEI within the VirualName scope; any non-negative
			// count, including zero matched rows, is reported as success.
			string query = "update PhoneUseUser set IsStop='0'   where PhoneIMEI='" + SqlEscape(imie) + "' and " + VirualName;
			int tint = stock.ExecuteSql(query);
			torf = ((tint >= 0) ? true : false);
			return torf;
		}

		public bool UpdateUserUpID(DbHelperSQL stock, string Guid, string upid, string VirualName)
		{
			if (!string.IsNullOrEmpty(VirualName))
			{
				VirualName = "VirualName='" + SqlEscape(VirualName) + "'";
			}
			else
			{
				VirualName = "VirualName=''";
			}
			string sql = "update PhoneUseUser set UpID='" + SqlEscape(upid) + "' where Guid='" + SqlEscape(Guid) + "' and " + VirualName;
			// Same rule as deleted: zero affected rows still returns true.
			if (stock.ExecuteSql(sql) < 0)
			{
				return false;
			}
			return true;
		}

		public System.Data.DataTable GetDataa()
		{
			System.Data.DataTable dt = new System.Data.DataTable();
			// Same query as GetData.
			string query = "select top 1 * from RegisterInfo order by UniqueID desc";
			dt = SQLDBManger.getDbHelper("HH_NetFrame").Query(query).Tables[0];
			return dt;
		}

		public string GetZhuceCount(DbHelperSQL stock)
		{
			string count = "";
			// Counts distinct PCID values across every RegisterInfo row, with no VirualName scope,
			// and returns the number as text.
			string query = "select count(distinct(PCID)) from RegisterInfo";
			count = stock.Query(query).Tables[0].Rows[0][0].ToString();
			return count;
		}

		private string GenerateId()
		{
			long x = 1L;
			byte[] bytes = Guid.NewGuid().ToByteArray();
			for (int i = 0; i < bytes.Length; i++)
			{
				byte b = bytes[i];
				x *= b + 1;
			}
			return $"{x - DateTime.Now.Ticks:x}";
		}

		public string GetShiyong()
		{
			string shiyong = "";
			// Without an order by, which row supplies IsDebug is left to the database; the result
			// is "" when the table is empty.
			string sql = "select top 1 IsDebug from RegisterInfo";
			System.Data.DataTable dt = SQLDBManger.getDbHelper("HH_NetFrame").Query(sql).Tables[0];
			if (dt.Rows.Count > 0)
			{
				shiyong = dt.Rows[0][0].ToString();
			}
			return shiyong;
		}

		public System.Data.DataTable GetUserLife()
		{
			// Every RegisterInfo row regardless of VirualName; the overload taking a name scopes
			// the rows.
			string sql = "select * from RegisterInfo";
			return SQLDBManger.getDbHelper("HH_NetFrame").Query(sql).Tables[0];
		}

		public bool iflizhi(DbHelperSQL stock, string Phonenum)
		{
			bool falg = false;
			string sql = "select LI from LastRegisterInfo where cusercode='" + SqlEscape(Phonenum) + "'";
			System.Data.DataTable dt = stock.Query(sql).Tables[0];
			// True only when a row exists for the code and its first LI value reads exactly "0";
			// missing rows and any other value give false.
			if (dt.Rows.Count > 0 && "0".Equals(dt.Rows[0][0].ToString()))
			{
				falg = true;
			}
			return falg;
		}

		public bool InsertUser(DbHelperSQL stock, string Guid, string Loginid, string UserName, string Imie, string PhoneType, string PhoneTel, string isstop, string UsePeople)
		{
			string tday = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
			bool torf = false;
			string query = "";
			// A blank isstop leaves IsStop out of the insert, so the column takes whatever default
			// the table gives it; isstop must not be null, as Trim would throw.
			if (isstop.Trim() == "")
			{
				query = " insert into PhoneUseUser(Guid,LoginID,Name,PhoneIMEI,PhoneType,PhoneTel,UsePeople,LastDate) values('" + SqlEscape(Guid) + "','" + SqlEscape(Loginid) + "','" + SqlEscape(UserName) + "','" + SqlEscape(Imie) + "','" + SqlEscape(PhoneType) + "','" + SqlEscape(PhoneTel) + "','" + SqlEscape(UsePeople) + "','" + tday + "') ";
			}
			else
			{
				query = " insert into PhoneUseUser(Guid,LoginID,Name,PhoneIMEI,PhoneType,PhoneTel,IsStop,UsePeople,LastDate) values('" + SqlEscape(Guid) + "','" + SqlEscape(Loginid) + "','" + SqlEscape(UserName) + "','" + SqlEscape(Imie) + "','" + SqlEscape(PhoneType) + "','" + SqlEscape(PhoneTel) + "','" + SqlEscape(isstop) + "','" + SqlEscape(UsePeople) + "','" + tday + "') ";
			}
			// True only when the insert affected a row.
			torf = ((stock.ExecuteSql(query) > 0) ? true : false);
			return torf;
		}

		public System.Data.DataTable Getifbang(DbHelperSQL stock, string imie)
		{
			// Returns a one-row, one-column table holding the number of rows with that IMEI;
			// callers read Rows[0][0].
			string query = "select count(*) from PhoneUseUser where PhoneIMEI='" + SqlEscape(imie) + "'";
			System.Data.DataTable dt = stock.Query(query).Tables[0];
			return dt;
		}

		public bool update(DbHelperSQL stock, string imie, string guid, string loginid)
		{
			bool torf = false;
			// Filters on PhoneIMEI and sets it to the same value, so in effect it rebinds Guid and
			// LoginID for every row with that IMEI; true when at least one row changed.
			string query = "update PhoneUseUser set PhoneIMEI='" + SqlEscape(imie) + "',Guid='" + SqlEscape(guid) + "',LoginID='" + SqlEscape(loginid) + "' where PhoneIMEI='" + SqlEscape(imie) + "'";
			int tint = stock.ExecuteSql(query);
			if (tint > 0)
			{
				torf = true;
			}
			return torf;
		}

		public bool ifbangding(DbHelperSQL stock, string imie)
		{
			bool torf = false;
			// Counts only rows whose Guid is non-empty; under SQL comparison rules a NULL Guid
			// also fails Guid<>'', so such rows don't count as bound.
			string query = "select count(*) from PhoneUseUser where PhoneIMEI='" + SqlEscape(imie) + "' and Guid<>''";
			System.Data.DataTable dt = stock.Query(query).Tables[0];
			if (dt.Rows.Count > 0 && int.Parse(dt.Rows[0][0].ToString()) > 0)
			{
				torf = true;
			}
			return torf;
		}

		public bool ifbangg(DbHelperSQL stock, string IfUpdate, string imie, string Loginid, string UserName, string UsePeople, string PhoneType, string PhoneTel)
		{
			bool torf = false;
			// True when at least one PhoneUseUser row has this IMEI, whether or not it carries a
			// Guid; compare ifbangding.
			string query = "select count(*) from PhoneUseUser where PhoneIMEI='" + SqlEscape(imie) + "'";
			System.Data.DataTable dt = stock.Query(query).Tables[0];
			if (dt.Rows.Count > 0 && int.Parse(dt.Rows[0][0].ToString()) > 0)
			{
				torf = true;
			}
			return torf;
		}

		public bool ifbang(DbHelperSQL stock, string guid, string IfUpdate, string imie, string Loginid, string UserName, string UsePeople, string PhoneType, string PhoneTel)
		{
			bool torf = false;
			// When rows with the IMEI exist, this updates their login, name, user, type, phone and
			// LastDate, and returns true for any non-negative count.
			string query = "select count(*) from PhoneUseUser where PhoneIMEI='" + SqlEscape(imie) + "'";
			System.Data.DataTable dt = stock.Query(query).Tables[0];
			if (dt.Rows.Count > 0)
			{
				if (int.Parse(dt.Rows[0][0].ToString()) > 0)
				{
					string query2 = "update PhoneUseUser set LoginID='" + SqlEscape(Loginid) + "',Name='" + SqlEscape(UserName) + "',UsePeople='" + SqlEscape(UsePeople) + "',PhoneType='" + SqlEscape(PhoneType) + "',PhoneTel='" + SqlEscape(PhoneTel) + "',LastDate='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' where PhoneIMEI='" + SqlEscape(imie) + "'";
					int tint = stock.ExecuteSql(query2);
					if (tint >= 0)
					{
						torf = true;
					}
				}
				else
				{
					query = " insert into PhoneUseUser(Guid,LoginID,Name,PhoneIMEI,PhoneType,PhoneTel,UsePeople,LastDate) values('" + SqlEscape(guid) + "','" + SqlEscape(Loginid) + "','" + SqlEscape(UserName) + "','" + SqlEscape(imie) + "','" + SqlEscape(PhoneType) + "','" + SqlEscape(PhoneTel) + "','" + SqlEscape(UsePeople) + "','" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "') ";
				}
			}
			return torf;
		}

		/// <summary>
		/// Encrypts CDKEY with DES, using the ASCII bytes of sKey as both key and IV, and returns
		/// the ciphertext as uppercase hex, two digits per byte. The key must give 8 bytes, since
		/// DES rejects other key sizes when Key is set. The input text is read with
		/// Encoding.Default, so decryption must use the same code page.
		/// </summary>
		public string MD5Encrypt(string CDKEY, string sKey)
		{
			System.Security.Cryptography.DESCryptoServiceProvider descsp = new System.Security.Cryptography.DESCryptoServiceProvider();
			byte[] inputByteArray = System.Text.Encoding.Default.GetBytes(CDKEY);
			descsp.Key = System.Text.ASCIIEncoding.ASCII.GetBytes(sKey);
			descsp.IV = System.Text.ASCIIEncoding.ASCII.GetBytes(sKey);
			System.IO.MemoryStream ms = new System.IO.MemoryStream();
			System.Security.Cryptography.CryptoStream cs = new System.Security.Cryptography.CryptoStream(ms, descsp.CreateEncryptor(), System.Security.Cryptography.CryptoStreamMode.Write);
			cs.Write(inputByteArray, 0, inputByteArray.Length);
			// FlushFinalBlock writes the last padded block, so the output length is the next
			// multiple of 8 above the input length, e.g. 5 input bytes give 8 bytes (16 hex
			// digits) and 8 bytes give 16.
			cs.FlushFinalBlock();
			System.Text.StringBuilder ret = new System.Text.StringBuilder();
			byte[] array = ms.ToArray();
			foreach (byte b in array)
			{
				ret.AppendFormat("{0:X2}", b);
			}
			ret.ToString();
			return ret.ToString();
		}

		/// <summary>
		/// Reverses MD5Encrypt: parses CDKEY two hex digits at a time into bytes, DES-decrypts with
		/// sKey as key and IV, and decodes with Encoding.Default. An odd trailing digit is dropped
		/// by the integer division, and a non-hex pair makes Convert.ToInt32 throw.
		/// </summary>
		public string MD5Decrypt(string CDKEY, string sKey)
		{
			System.Security.Cryptography.DESCryptoServiceProvider descsp = new System.Security.Cryptography.DESCryptoServiceProvider();
			byte[] inputByteArray = new byte[CDKEY.Length / 2];
			for (int x = 0; x < CDKEY.Length / 2; x++)
			{
				int i = Convert.ToInt32(CDKEY.Substring(x * 2, 2), 16);
				inputByteArray[x] = (byte)i;
			}
			descsp.Key = System.Text.ASCIIEncoding.ASCII.GetBytes(sKey);
			descsp.IV = System.Text.ASCIIEncoding.ASCII.GetBytes(sKey);
			System.IO.MemoryStream ms = new System.IO.MemoryStream();
			System.Security.Cryptography.CryptoStream cs = new System.Security.Cryptography.CryptoStream(ms, descsp.CreateDecryptor(), System.Security.Cryptography.CryptoStreamMode.Write);
			cs.Write(inputByteArray, 0, inputByteArray.Length);
			// Input that isn't a whole number of 8-byte blocks makes FlushFinalBlock throw.
			cs.FlushFinalBlock();
			new System.Text.StringBuilder();
			return System.Text.Encoding.Default.GetString(ms.ToArray());
		}

		public string GetIfISSTOP()
		{
			string IfIsstop = "";
			// With no order by, the flag comes from whichever row the database yields first; it is
			// trimmed, or "" for an empty table.
			string sql = "select top 1 isstop from PhoneUseUser";
			System.Data.DataTable dt = SQLDBManger.getDbHelper("HH_NetFrame").Query(sql).Tables[0];
			if (dt.Rows.Count > 0)
			{
				IfIsstop = dt.Rows[0][0].ToString().Trim();
			}
			return IfIsstop;
		}

		public string GetIfRegister()
		{
			string data = "";
			string sql = "select * from RegisterInfo";
			System.Data.DataTable dt = SQLDBManger.getDbHelper("HH_NetFrame").Query(sql).Tables[0];
			if (dt.Rows.Count > 0)
			{
				// Returns the first column of the first row as trimmed text, or "" when there are
				// no rows; which column that is depends on the table's column order.
				data = dt.Rows[0][0].ToString().Trim();
			}
			return data;
		}

		public bool GetRegister()
		{
			string Name = "";
			// Same as GetRegisterr, but rows with a UniqueID of zero or less are skipped.
			string sql = "select top 1 Name from RegisterInfo where UniqueID>0 order by UniqueID";
			Name = SQLDBManger.getDbHelper("HH_NetFrame").sqltoname(sql, 0);
			if (Name != "")
			{
				return true;
			}
			return false;
		}

		public System.Data.DataTable GetUserLife(string VirualName)
		{
			// Here the filter carries its own "where", so an empty name still limits the rows to
			// VirualName=''.
			if (!string.IsNullOrEmpty(VirualName))
			{
				VirualName = "where VirualName='" + SqlEscape(VirualName) + "'";
			}
			else
			{
				VirualName = "where VirualName=''";
			}
			string sql = "select * from RegisterInfo " + VirualName;
			System.Data.DataTable dt = SQLDBManger.getDbHelper("HH_NetFrame").Query(sql).Tables[0];
			return dt;
		}

		/// <summary>
		/// Adds a RegisterInfo row unless one with the same non-empty UniqueID already exists in
		/// the VirualName scope, in which case it returns true without writing. An empty uniqueid
		/// never matches because of UNIQUEID!='', so it always reaches the insert.
		/// </summary>
		public bool Updatep(string type, string uniqueid, string pcid, string Cusercode, string Company, string Sheng, string Shi, string Person, string Tel, string Usercount, string PayFor, string banben, string virualname)
		{
			string VirualName = "";
			if (!string.IsNullOrEmpty(virualname))
			{
				VirualName = "and VirualName='" + SqlEscape(virualname) + "'";
			}
			else
			{
				VirualName = "and VirualName=''";
			}
			System.Text.StringBuilder strSql = new System.Text.StringBuilder();
			bool torf = false;
			string sql = "select COUNT(*) from RegisterInfo where UniqueID='" + SqlEscape(uniqueid) + "' and UNIQUEID!='' " + VirualName;
			System.Data.DataTable dt = SQLDBManger.getDbHelper("HH_NetFrame").Query(sql).Tables[0];
			if (dt.Rows.Count > 0)
			{
				if (int.Parse(dt.Rows[0][0].ToString()) > 0)
				{
					torf = true;
				}
				else
				{
					// The insert lists no columns, so the thirteen values must follow the table's
					// column order exactly, from type through virualname.
					strSql.Append("insert into RegisterInfo values('" + SqlEscape(type) + "','" + SqlEscape(uniqueid) + "','" + SqlEscape(pcid) + "','" + SqlEscape(Cusercode) + "','" + SqlEscape(Company) + "','" + SqlEscape(Sheng) + "','" + SqlEscape(Shi) + "','" + SqlEscape(Person) + "','" + SqlEscape(Tel) + "','" + SqlEscape(Usercount) + "','" + SqlEscape(PayFor) + "','" + SqlEscape(banben) + "','" + SqlEscape(virualname) + "') ");
					// True only when the insert affected a row.
					torf = ((SQLDBManger.getDbHelper("HH_NetFrame").ExecuteSql(strSql.ToString()) > 0) ? true : false);
				}
			}
			return torf;
		}

		public bool UpdateGetRegisterID(string Cusercode, string Company, string Sheng, string Shi, string RegisterType, string Person, string Tel, string Usercount, string Payfor, string banben, string id, string virtualname)
		{
			string VirualName = "";
			if (!string.IsNullOrEmpty(virtualname))
			{
				VirualName = "VirualName='" + SqlEscape(virtualname) + "'";
			}
			else
			{
				VirualName = "VirualName=''";
			}
			bool torf = false;
			// Rewrites each detail column of the RegisterID row with this UniqueID in the scope;
			// any non-negative count returns true, so an id that matches nothing still succeeds.
			string sql = "update RegisterID set Cusercode='" + SqlEscape(Cusercode) + "',Company='" + SqlEscape(Company) + "',Sheng='" + SqlEscape(Sheng) + "',Shi='" + SqlEscape(Shi) + "',RegisterType='" + SqlEscape(RegisterType) + "',Person='" + SqlEscape(Person) + "',Tel='" + SqlEscape(Tel) + "',Usercount='" + SqlEscape(Usercount) + "',Payfor='" + SqlEscape(Payfor) + "',banben='" + SqlEscape(banben) + "' where UniqueID='" + SqlEscape(id) + "' and " + VirualName;
			return (SQLDBManger.getDbHelper("HH_NetFrame").ExecuteSql(sql) >= 0) ? true : false;
		}

		public System.Data.DataTable GetRegisterIDIstop(string virtualname)
		{
			string where = "";
			if (!string.IsNullOrEmpty(virtualname))
			{
				where = "VirualName='" + SqlEscape(virtualname) + "'";
			}
			else
			{
				where = "VirualName=''";
			}
			// Selects rows whose isstop is 0 within the VirualName scope.
			string sql = "select * from RegisterID where isstop=0 and " + where;
			return SQLDBManger.getDbHelper("HH_NetFrame").Query(sql).Tables[0];
		}

		/// <summary>
		/// The MAC address of this machine's first working network adapter (not the loopback),
		/// as hex digits; "" when it has none.
		/// </summary>
		public string GetPCMACaddress()
		{
			foreach (System.Net.NetworkInformation.NetworkInterface adapter in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces())
			{
				if (adapter.OperationalStatus == System.Net.NetworkInformation.OperationalStatus.Up && adapter.NetworkInterfaceType != System.Net.NetworkInformation.NetworkInterfaceType.Loopback)
				{
					string mac = adapter.GetPhysicalAddress().ToString();
					// Adapters that report an empty physical address are passed over, and the
					// search continues.
					if (mac.Length > 0)
					{
						return mac;
					}
				}
			}
			return "";
		}

		/// <summary>
		/// A non-empty virtualname, or no adapter MAC from the parameterless overload, makes it
		/// parse the output of "ipconfig /all" instead; otherwise it returns that overload's MAC.
		/// </summary>
		public string GetPCMACaddress(string virtualname)
		{
			string mac = "";
			string macaddress = "";
			if (!string.IsNullOrEmpty(virtualname) || string.IsNullOrEmpty(GetPCMACaddress()))
			{
				System.Diagnostics.Process proc = new System.Diagnostics.Process();
				proc.StartInfo = new System.Diagnostics.ProcessStartInfo("Ipconfig", "/all");
				proc.StartInfo.CreateNoWindow = true;
				proc.StartInfo.UseShellExecute = false;
				proc.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
				proc.StartInfo.RedirectStandardOutput = true;
				proc.Start();
				// The whole output is lowercased and split on runs of whitespace. Each token
				// containing "physical" is tried against a pattern for a 17-character MAC after ":
				// ". A token that doesn't match adds "", and each match is appended with its
				// dashes removed, so several adapters run together without separators.
				string[] arr = System.Text.RegularExpressions.Regex.Split(proc.StandardOutput.ReadToEnd().ToLower(), "\\s+");
				for (int j = 0; j < arr.Length; j++)
				{
					if (arr[j].Contains("physical"))
					{
						try
						{
							macaddress += System.Text.RegularExpressions.Regex.Match(arr[j], "(?<=: )[0-9a-z-]{17}").Value.Replace("-", "");
						}
						catch
						{
						}
					}
				}
				// Joins the collected text and virtualname with a comma; TrimEnd removes the
				// trailing comma when virtualname is empty, e.g. "aabbccddeeff," becomes
				// "aabbccddeeff".
				string result = macaddress + "," + virtualname;
				return result.TrimEnd(',');
			}
			return GetPCMACaddress();
		}

		public System.Data.DataTable GetAll()
		{
			// One RegisterInfo row, unscoped and unordered, so which row is up to the database.
			string query = "select top 1 * FROM RegisterInfo";
			System.Data.DataTable dt = SQLDBManger.getDbHelper("HH_NetFrame").Query(query).Tables[0];
			return dt;
		}

		public System.Data.DataTable GetAllRegisterInfo(string virtualname)
		{
			string where = "";
			if (!string.IsNullOrEmpty(virtualname))
			{
				where = "VirualName='" + SqlEscape(virtualname) + "'";
			}
			else
			{
				where = "VirualName=''";
			}
			// The newest registration in the scope, by UniqueID.
			string sql = "select top 1 * from RegisterInfo where " + where + " order By UniqueID Desc";
			System.Data.DataTable dt = SQLDBManger.getDbHelper("HH_NetFrame").Query(sql).Tables[0];
			return dt;
		}

		public System.Data.DataTable GetDataBy(string virualname)
		{
			// Unlike the other scoped methods, an empty name drops the filter entirely, so the
			// newest row across all names is returned.
			if (!string.IsNullOrEmpty(virualname))
			{
				virualname = "and VirualName='" + SqlEscape(virualname) + "'";
			}
			else
			{
				virualname = "";
			}
			string query = "select top 1 * from RegisterInfo where 1=1 " + virualname + " order by UniqueID desc";
			return SQLDBManger.getDbHelper("HH_NetFrame").Query(query).Tables[0];
		}

		/// <summary>
		/// Reads USERCOUNT from the newest RegisterInfo row in the scope and parses it as an int.
		/// With no row, Rows[0] throws, and a non-numeric count makes int.Parse throw
		/// FormatException.
		/// </summary>
		public int GetUserRegisterCount(DbHelperSQL stock, string VirualName)
		{
			if (!string.IsNullOrEmpty(VirualName))
			{
				VirualName = "and VirualName='" + SqlEscape(VirualName) + "'";
			}
			else
			{
				VirualName = "and VirualName=''";
			}
			int users = 0;
			string sql = "select [USERCOUNT],[PAYFOR],[banben] from RegisterInfo where 1=1 " + VirualName + " order by UniqueID desc";
			System.Data.DataTable dts = stock.Query(sql).Tables[0];
			users = int.Parse(dts.Rows[0][0].ToString());
			return users;
		}

		public bool deleteinfo(DbHelperSQL stock, string pcid, string uniqueid, string VirualName)
		{
			if (!string.IsNullOrEmpty(VirualName))
			{
				VirualName = "and VirualName='" + SqlEscape(VirualName) + "'";
			}
			else
			{
				VirualName = "and VirualName=''";
			}
			bool flag = false;
			// Deletes by UniqueID within the scope through the "HH_NetFrame" helper rather than
			// stock; true only when a row was removed.
			string sql = "delete  from RegisterInfo where UniqueID='" + SqlEscape(uniqueid) + "' " + VirualName;
			flag = ((SQLDBManger.getDbHelper("HH_NetFrame").ExecuteSql(sql.ToString()) > 0) ? true : false);
			return flag;
		}

		public bool DelAllUser(DbHelperSQL stock, string VirualName)
		{
			if (!string.IsNullOrEmpty(VirualName))
			{
				VirualName = "and VirualName='" + SqlEscape(VirualName) + "'";
			}
			else
			{
				VirualName = "and VirualName=''";
			}
			bool torf = false;
			// Removes each PhoneUseUser row in the scope; an empty name removes those with
			// VirualName=''. Returns false when nothing was deleted.
			string sql = "delete from PhoneUseUser where 1=1 " + VirualName + "";
			torf = ((stock.ExecuteSql(sql) > 0) ? true : false);
			return torf;
		}
	}
}
