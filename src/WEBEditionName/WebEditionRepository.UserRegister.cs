/*
 * Runs the registration queries and commands for a database chosen by name. Each method builds SQL
 * text from entries in Support.StringTable, splices in caller values and sends it to the helper
 * that DBManager.SQLDBManger.getDbHelper returns for that name. Most methods first pick a filter
 * fragment, one form when the virtual name is non-empty and a fixed fragment when it is null or
 * empty. Reads return the first table of the result. Writes turn the affected-row count into a
 * bool. The class holds no fields and each call fetches its own helper, so calls need no
 * particular order.
 */
using System.Data;
namespace DBUtility.WEBEditionName
{
	public partial class WebEditionRepository : BaseWEBEditionName
	{
		/// <summary>
		/// Both arguments pass through EscapeSqlText before they fill the {0} and {1} slots of the
		/// format template. The first table of the result set is returned, so a command that yields
		/// no result set makes Tables[0] throw.
		/// </summary>
		public override System.Data.DataTable GetPhotosById(string BillId, string typename, string DBName)
		{
			string cmdText = string.Format(Support.StringTable.GetString2(190315), EscapeSqlText(BillId), EscapeSqlText(typename));
			return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(cmdText).Tables[0];
		}
		/// <summary>
		/// Takes no filter; the stored query text runs unchanged against the named database.
		/// </summary>
		public override System.Data.DataTable GetRALMEVELUserRegisterInfo(string DbName)
		{
			string text = Support.StringTable.GetString2(191355);
			System.Data.DataTable dataTable = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(text).Tables[0];
			return dataTable;
		}
		public override System.Data.DataTable GetRegisteList(string VirualName, string DbName)
		{
			// The parameter is reused to hold the filter text: a non-empty name is wrapped between
			// two fixed fragments, and a null or empty name is replaced by a fixed fragment.
			if (!string.IsNullOrEmpty(VirualName))
			{
				VirualName = Support.StringConcat3.Concatenate(Support.StringTable.GetString2(191603), VirualName, Support.StringTable.GetString2(3548));
			}
			else
			{
				VirualName = Support.StringTable.GetString2(191624);
			}
			// The filter sits between a leading and a trailing fragment, so whichever branch ran
			// above, the statement keeps the same outer shape.
			string cmdText = Support.StringConcat3.Concatenate(Support.StringTable.GetString2(191691), VirualName, Support.StringTable.GetString2(5333));
			return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(cmdText).Tables[0];
		}
		/// <summary>
		/// Two-stage check that returns an empty string unless both stages succeed. The first value
		/// read must equal table entry 13187, and the second query must return at least one row.
		/// Only then is one of two fixed strings returned.
		/// </summary>
		public override string GetIfRegister(string DbName)
		{
			string text = "";
			string result = "";
			string sqlString = Support.StringTable.GetString2(191947);
			// sqltoname is asked for column 0 of the first query's result, and that single string
			// decides whether the second query runs at all.
			text = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sqltoname(sqlString, 0);
			if (Support.StringEquality.AreEqual(text, Support.StringTable.GetString2(13187)))
			{
				string cmdText = Support.StringTable.GetString2(192064);
				System.Data.DataTable dataTable = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(cmdText).Tables[0];
				if (dataTable.Rows.Count > 0)
				{
					// Trim makes a whitespace-only cell count as empty. A DBNull cell also counts
					// as empty, because DBNull.ToString() yields an empty string.
					if (Support.StringEquality.AreEqual(dataTable.Rows[0][0].ToString().Trim(), ""))
					{
						result = Support.StringTable.GetString2(192230);
					}
					else
					{
						result = Support.StringTable.GetString2(192237);
					}
				}
			}
			return result;
		}
		/// <summary>
		/// Returns entry 13187 or entry 2997 when the first cell matches one of them, and an empty
		/// string for any other cell or when no rows come back.
		/// </summary>
		public override string GetTijiao(string DbName)
		{
			string result = "";
			string cmdText = Support.StringTable.GetString2(192244);
			// The same query is re-executed for the row check and for each comparison, up to three
			// round trips. If the data change between them, the checks can see different values.
			if (DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(cmdText).Tables[0].Rows.Count > 0)
			{
				if (Support.StringEquality.AreEqual(DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(cmdText).Tables[0].Rows[0][0].ToString(), Support.StringTable.GetString2(13187)))
				{
					result = Support.StringTable.GetString2(13187);
				}
				else
				{
					if (Support.StringEquality.AreEqual(DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(cmdText).Tables[0].Rows[0][0].ToString(), Support.StringTable.GetString2(2997)))
					{
						result = Support.StringTable.GetString2(2997);
					}
					else
					{
						result = "";
					}
				}
			}
			return result;
		}
		/// <summary>
		/// True when the query returns at least one row; the contents of the row are ignored.
		/// </summary>
		public override bool GetRegister(string DbName)
		{
			string cmdText = Support.StringTable.GetString2(192448);
			System.Data.DataTable dataTable = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(cmdText).Tables[0];
			return dataTable.Rows.Count > 0;
		}
		public override System.Data.DataTable GetAllRegisterInfo(string virtualname, string DbName)
		{
			string text = "";
			// The non-empty form here ends with entry 75, unlike the entry 3548 suffix in
			// GetRegisteList, so the two filters are not interchangeable.
			if (!string.IsNullOrEmpty(virtualname))
			{
				text = Support.StringConcat3.Concatenate(Support.StringTable.GetString2(191603), virtualname, Support.StringTable.GetString2(75));
			}
			else
			{
				text = Support.StringTable.GetString2(192557);
			}
			string cmdText = Support.StringConcat3.Concatenate(Support.StringTable.GetString2(192620), text, Support.StringTable.GetString2(192946));
			return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(cmdText).Tables[0];
		}
		/// <summary>
		/// Interleaves eleven caller values with fixed fragments in a fixed order, then appends the
		/// filter. Changing the order of the array would pair values with the wrong fragments.
		/// </summary>
		public override bool UpdateGetRegisterID(string Cusercode, string Company, string Sheng, string Shi, string RegisterType, string Person, string Tel, string Usercount, string Payfor, string banben, string id, string virtualname, string DbName)
		{
			string text = "";
			if (!string.IsNullOrEmpty(virtualname))
			{
				text = Support.StringConcat3.Concatenate(Support.StringTable.GetString2(192995), virtualname, Support.StringTable.GetString2(75));
			}
			else
			{
				text = Support.StringTable.GetString2(193024);
			}
			string sql = Support.StringArrayConcat.Concatenate(new string[]
			{
				Support.StringTable.GetString2(193095),
				Cusercode,
				Support.StringTable.GetString2(193178),
				Company,
				Support.StringTable.GetString2(193201),
				Sheng,
				Support.StringTable.GetString2(193220),
				Shi,
				Support.StringTable.GetString2(193235),
				RegisterType,
				Support.StringTable.GetString2(193268),
				Person,
				Support.StringTable.GetString2(193289),
				Tel,
				Support.StringTable.GetString2(193306),
				Usercount,
				Support.StringTable.GetString2(193333),
				Payfor,
				Support.StringTable.GetString2(193354),
				banben,
				Support.StringTable.GetString2(193375),
				id,
				Support.StringTable.GetString2(3548),
				text
			});
			// Any non-negative count, zero included, counts as success, so an update that matches
			// no row still returns true.
			return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sql) >= 0;
		}
		/// <summary>
		/// Uses the same eleven-value sequence as UpdateGetRegisterID. Here, though, the filter is
		/// wrapped between entries 193489 and 193504 instead of trailing entry 3548, and a null or
		/// empty name uses entry 193428.
		/// </summary>
		public override bool SaveRegSoftware(string Cusercode, string Company, string Sheng, string Shi, string RegisterType, string Person, string Tel, string Usercount, string Payfor, string banben, string id, string virtualname, string DbName)
		{
			string text = "";
			if (!string.IsNullOrEmpty(virtualname))
			{
				text = Support.StringConcat3.Concatenate(Support.StringTable.GetString2(191603), virtualname, Support.StringTable.GetString2(75));
			}
			else
			{
				text = Support.StringTable.GetString2(193428);
			}
			string cmdText = Support.StringArrayConcat.Concatenate(new string[]
			{
				Support.StringTable.GetString2(193095),
				Cusercode,
				Support.StringTable.GetString2(193178),
				Company,
				Support.StringTable.GetString2(193201),
				Sheng,
				Support.StringTable.GetString2(193220),
				Shi,
				Support.StringTable.GetString2(193235),
				RegisterType,
				Support.StringTable.GetString2(193268),
				Person,
				Support.StringTable.GetString2(193289),
				Tel,
				Support.StringTable.GetString2(193306),
				Usercount,
				Support.StringTable.GetString2(193333),
				Payfor,
				Support.StringTable.GetString2(193354),
				banben,
				Support.StringTable.GetString2(193375),
				id,
				Support.StringTable.GetString2(193489),
				text,
				Support.StringTable.GetString2(193504)
			});
			// As in UpdateGetRegisterID, a result of zero rows still returns true.
			return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExcueNoQuery(cmdText) >= 0;
		}
		/// <summary>
		/// Shares the empty-name fragment 193428 with SaveRegSoftware, so both address the same
		/// default scope.
		/// </summary>
		public override System.Data.DataTable GetRegisterIDIstop(string virtualname, string DbName)
		{
			string text = "";
			if (!string.IsNullOrEmpty(virtualname))
			{
				text = Support.StringConcat3.Concatenate(Support.StringTable.GetString2(191603), virtualname, Support.StringTable.GetString2(75));
			}
			else
			{
				text = Support.StringTable.GetString2(193428);
			}
			string cmdText = Support.StringConcat3.Concatenate(Support.StringTable.GetString2(193509), text, Support.StringTable.GetString2(193663));
			return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(cmdText).Tables[0];
		}
		/// <summary>
		/// Performs a conditional insert-style write. If the count query finds a match for
		/// uniqueid, the method returns true and writes nothing; if the count is zero, it builds
		/// and runs the write. When the count query returns no rows, nothing runs and the result is
		/// false.
		/// </summary>
		public override bool UpdateRegisterData(string type, string uniqueid, string pcid, string Cusercode, string Company, string Sheng, string Shi, string Person, string Tel, string Usercount, string PayFor, string banben, string virualname, string DbName)
		{
			string text = "";
			if (!string.IsNullOrEmpty(virualname))
			{
				text = Support.StringConcat3.Concatenate(Support.StringTable.GetString2(193704), virualname, Support.StringTable.GetString2(75));
			}
			else
			{
				text = Support.StringTable.GetString2(193735);
			}
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			bool result = false;
			// The count query combines uniqueid with the filter fragment built above; int.Parse
			// below throws if its first cell is not an integer.
			string text2 = Support.StringConcat4.Concatenate(Support.StringTable.GetString2(193812), uniqueid, Support.StringTable.GetString2(193954), text);
			System.Data.DataTable dataTable = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(text2).Tables[0];
			if (dataTable.Rows.Count > 0)
			{
				// For example, a count of 1 returns true at once, while a count of 0 falls through
				// to build the twelve-value statement.
				if (int.Parse(dataTable.Rows[0][0].ToString()) > 0)
				{
					result = true;
				}
				else
				{
					// There are 27 slots: twelve values separated by entry 13943, an opening
					// fragment, the closing pair around virualname, and entry 22528 at the end.
					string[] parts = new string[27];
					parts[0] = Support.StringTable.GetString2(193989);
					parts[1] = type;
					parts[2] = Support.StringTable.GetString2(13943);
					parts[3] = uniqueid;
					parts[4] = Support.StringTable.GetString2(13943);
					parts[5] = pcid;
					parts[6] = Support.StringTable.GetString2(13943);
					parts[7] = Cusercode;
					parts[8] = Support.StringTable.GetString2(13943);
					parts[9] = Company;
					parts[10] = Support.StringTable.GetString2(13943);
					parts[11] = Sheng;
					parts[12] = Support.StringTable.GetString2(13943);
					parts[13] = Shi;
					parts[14] = Support.StringTable.GetString2(13943);
					parts[15] = Person;
					parts[16] = Support.StringTable.GetString2(13943);
					parts[17] = Tel;
					parts[18] = Support.StringTable.GetString2(13943);
					parts[19] = Usercount;
					parts[20] = Support.StringTable.GetString2(13943);
					parts[21] = PayFor;
					parts[22] = Support.StringTable.GetString2(13943);
					parts[23] = banben;
					parts[24] = Support.StringTable.GetString2(194319);
					// The raw parameter goes here, not the filter text held in text, so the stored
					// name is the caller's plain value.
					parts[25] = virualname;
					parts[26] = Support.StringTable.GetString2(22528);
					stringBuilder.Append(Support.StringArrayConcat.Concatenate(parts));
					// Any non-negative count counts as success; the StringBuilder only ever
					// receives this one append.
					result = (DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExcueNoQuery(stringBuilder.ToString()) >= 0);
				}
			}
			return result;
		}
		public override System.Data.DataTable GetUserLife(string VirualName, string DbName)
		{
			if (!string.IsNullOrEmpty(VirualName))
			{
				VirualName = Support.StringConcat3.Concatenate(Support.StringTable.GetString2(191603), VirualName, Support.StringTable.GetString2(3548));
			}
			else
			{
				VirualName = Support.StringTable.GetString2(191624);
			}
			// The filter is appended straight after the base query with no trailing fragment, so
			// the base query has to end where a filter can follow.
			string cmdText = Support.StringConcat2.Concatenate(Support.StringTable.GetString2(194334), VirualName);
			return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(cmdText).Tables[0];
		}
		public override System.Data.DataTable GetDataBy(string virualname, string DbName)
		{
			if (!string.IsNullOrEmpty(virualname))
			{
				virualname = Support.StringConcat3.Concatenate(Support.StringTable.GetString2(191603), virualname, Support.StringTable.GetString2(3548));
			}
			else
			{
				// A null or empty name uses entry 194447, a default distinct from the ones in
				// GetRegisteList and GetUserLife.
				virualname = Support.StringTable.GetString2(194447);
			}
			string cmdText = Support.StringConcat3.Concatenate(Support.StringTable.GetString2(194514), virualname, Support.StringTable.GetString2(194625));
			return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(cmdText).Tables[0];
		}
		public override int GetUserRegisterCount(string VirualName, string DbName)
		{
			if (!string.IsNullOrEmpty(VirualName))
			{
				VirualName = Support.StringConcat3.Concatenate(Support.StringTable.GetString2(193704), VirualName, Support.StringTable.GetString2(75));
			}
			else
			{
				VirualName = Support.StringTable.GetString2(195255);
			}
			int result = 0;
			string cmdText = Support.StringConcat3.Concatenate(Support.StringTable.GetString2(195328), VirualName, Support.StringTable.GetString2(195496));
			System.Data.DataTable dataTable = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(cmdText).Tables[0];
			// Reads the first cell of the first row. The method throws if the query returns no
			// rows or a cell that int.Parse cannot read.
			result = int.Parse(dataTable.Rows[0][0].ToString());
			return result;
		}
		public override bool DelImieInfo(string pcid, string uniqueid, string VirualName, string DbName)
		{
			if (!string.IsNullOrEmpty(VirualName))
			{
				VirualName = Support.StringConcat3.Concatenate(Support.StringTable.GetString2(193704), VirualName, Support.StringTable.GetString2(75));
			}
			else
			{
				VirualName = Support.StringTable.GetString2(195255);
			}
			bool result = false;
			// The statement is keyed on uniqueid alone, placed between the opening fragment and
			// entry 3548, with the filter before the closing fragment.
			string cmdText = Support.StringArrayConcat.Concatenate(new string[]
			{
				Support.StringTable.GetString2(195501),
				uniqueid,
				Support.StringTable.GetString2(3548),
				VirualName,
				Support.StringTable.GetString2(195639)
			});
			// Unlike the update methods, success needs at least one affected row, so deleting
			// something that does not exist returns false.
			result = (DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExcueNoQuery(cmdText) > 0);
			return result;
		}
		public override bool DelAllRegisterUser(string VirualName, string DbName)
		{
			if (!string.IsNullOrEmpty(VirualName))
			{
				// The non-empty form uses its own prefix, entry 195644, so this filter differs
				// from the one built in DelImieInfo.
				VirualName = Support.StringConcat3.Concatenate(Support.StringTable.GetString2(195644), VirualName, Support.StringTable.GetString2(3548));
			}
			else
			{
				VirualName = Support.StringTable.GetString2(195675);
			}
			bool result = false;
			string cmdText = Support.StringConcat3.Concatenate(Support.StringTable.GetString2(195744), VirualName, Support.StringTable.GetString2(195825));
			// Returns true only when at least one row was removed; an empty target yields false.
			result = (DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExcueNoQuery(cmdText) > 0);
			return result;
		}
		public override bool LeavingorRestong(string Guid, string deleted, string VirualName, string DbName)
		{
			if (!string.IsNullOrEmpty(VirualName))
			{
				VirualName = Support.StringConcat3.Concatenate(Support.StringTable.GetString2(195834), VirualName, Support.StringTable.GetString2(3548));
			}
			else
			{
				VirualName = Support.StringTable.GetString2(195675);
			}
			// The deleted and Guid values pass through EscapeSqlText, while the filter is wrapped
			// by the same entries 193489 and 193504 as in SaveRegSoftware.
			string cmdText = Support.StringArrayConcat.Concatenate(new string[]
			{
				Support.StringTable.GetString2(195857),
				EscapeSqlText(deleted),
				Support.StringTable.GetString2(195944),
				EscapeSqlText(Guid),
				Support.StringTable.GetString2(193489),
				VirualName,
				Support.StringTable.GetString2(193504)
			});
			// Runs through ExecuteSql rather than ExcueNoQuery, and reports true only when at
			// least one row changed.
			return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(cmdText) > 0;
		}
	}
}
