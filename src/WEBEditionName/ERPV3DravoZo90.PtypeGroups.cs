/*
 * Builds SQL text for product-type groups, their member entries, limit settings and per-login user
 * rights, then runs it against the database chosen by DBName. Each method gets a fresh helper from
 * SQLDBManger.getDbHelper and either reads a DataTable, reads a first cell, or returns the
 * affected-row count from ExcueNoQuery. Query text comes from StringTable fragments joined with
 * string.Format or the StringConcat helpers. Caller strings are passed through EscapeSqlLiteral
 * before they are spliced in. The paged readers run a count query first and then a page query, so
 * the ref count and the returned rows come from two separate round trips.
 */
using Support;
using DBUtility.DBManager;
using System;
using System.Data;
using System.Text;
namespace DBUtility.WEBEditionName
{
	public partial class ERPV3DravoZo90 : BaseWEBEditionName
	{
		public override DataTable GetBelrator_UserLimitType(string sort, string DBName, ref int count, int pagesize, int page, string LimitId)
		{
			// sort is escaped once here and reused in both the count query and the page query.
			sort = EscapeSqlLiteral(sort);
			string countSql = StringConcat3.Concatenate(StringTable.GetString2(57964), sort, StringTable.GetString2(75));
			// The unboxing cast needs GetFirstCell to return a boxed int; a null or another
			// numeric type throws instead of converting.
			count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(countSql);
			string s = StringTable.GetString2(58079);
			object[] args = ObjectArrayFactory.CreateObjectArray(4);
			args[0] = sort;
			// The page bounds are page + 1 and page + pagesize, so page=20 and pagesize=10 give 21
			// and 30; page is added to directly rather than multiplied by pagesize.
			args[1] = page + 1;
			args[2] = page + pagesize;
			args[3] = LimitId;
			string pageSql = string.Format(s, args);
			return SQLDBManger.getDbHelper(DBName).Query(pageSql).Tables[0];
		}
		public override bool UpdateLimitGroupSet(string LimitValue, string LimitId, string Sort, string LimitType, string DBName)
		{
			string sql = string.Format(StringTable.GetString2(58741), new object[]
			{
				EscapeSqlLiteral(LimitValue),
				EscapeSqlLiteral(LimitId),
				EscapeSqlLiteral(Sort),
				EscapeSqlLiteral(LimitType)
			});
			// Returns true only when ExcueNoQuery reports at least one affected row.
			return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
		}
		public override bool UpdateLimitGroupSetList(string LimitValue, string LimitId, string LimitType, string DBName)
		{
			// Escaping runs before the fragment replacement, so the fragments inserted by Replace
			// are not themselves escaped.
			LimitType = EscapeSqlLiteral(LimitType).Replace(StringTable.GetString2(64), StringTable.GetString2(13943));
			// The same fragment is added on both sides of the rewritten LimitType before it is
			// placed into the update template as one value.
			LimitType = StringConcat3.Concatenate(StringTable.GetString2(75), LimitType, StringTable.GetString2(75));
			string sql = string.Format(StringTable.GetString2(58955), EscapeSqlLiteral(LimitValue), EscapeSqlLiteral(LimitId), LimitType);
			return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
		}
		public override DataTable GetPtypeGroup(int pagesize, int page, ref int count, string DBName)
		{
			string sqlString = StringTable.GetString2(59147);
			// The count query takes no parameters, so count covers the whole group table
			// regardless of the page asked for.
			count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(sqlString);
			string pageSql = string.Format(StringTable.GetString2(59260), page + 1, page + pagesize);
			return SQLDBManger.getDbHelper(DBName).Query(pageSql).Tables[0];
		}
		public override DataTable GetPtypeGroupSet(string PtypeCode, int pagesize, int page, ref int count, string DBName)
		{
			PtypeCode = EscapeSqlLiteral(PtypeCode);
			string sqlString = string.Format(StringTable.GetString2(547926), PtypeCode);
			count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(sqlString);
			// sqlString is reused: the count text is replaced by the page query, which takes the
			// bounds first and the escaped PtypeCode third.
			sqlString = string.Format(StringTable.GetString2(59988), page + 1, page + pagesize, PtypeCode);
			return SQLDBManger.getDbHelper(DBName).Query(sqlString).Tables[0];
		}
		public override bool InsertCheckPtypeCode(string ptypeCode, string ptypeName, string DBName)
		{
			// Builds a check query from code and name; a first cell above zero returns true, and
			// callers can treat that as a clash before calling AddPtypeGroup.
			string sqlString = StringArrayConcat.Concatenate(new string[]
			{
				StringTable.GetString2(60596),
				EscapeSqlLiteral(ptypeCode),
				StringTable.GetString2(60717),
				EscapeSqlLiteral(ptypeName),
				StringTable.GetString2(60752)
			});
			return (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(sqlString) > 0;
		}
		public override bool AddPtypeGroup(string ptypeCode, string ptypeName, string comment, string DBName)
		{
			string sql = string.Format(StringTable.GetString2(60787), new object[]
			{
				EscapeSqlLiteral(ptypeCode),
				EscapeSqlLiteral(ptypeName),
				0,
				EscapeSqlLiteral(comment),
				DateTime.Now.ToString()
			});
			return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
		}
		public override bool EditCheckPtypeCode(string ptypeId, string ptypeCode, string ptypeName, string DBName)
		{
			// Uses the same prefix and middle fragments as InsertCheckPtypeCode but adds a clause
			// on ptypeId, so an edit check differs from an insert check only by that extra clause.
			string sqlString = StringArrayConcat.Concatenate(new string[]
			{
				StringTable.GetString2(60596),
				EscapeSqlLiteral(ptypeCode),
				StringTable.GetString2(60717),
				EscapeSqlLiteral(ptypeName),
				StringTable.GetString2(60947),
				EscapeSqlLiteral(ptypeId),
				StringTable.GetString2(75)
			});
			return (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(sqlString) > 0;
		}
		public override bool EditPtypeGroup(string ptypeId, string ptypeCode, string ptypeName, string comment, string DBName)
		{
			string sql = string.Format(StringTable.GetString2(61002), new object[]
			{
				EscapeSqlLiteral(ptypeCode),
				EscapeSqlLiteral(ptypeName),
				EscapeSqlLiteral(comment),
				EscapeSqlLiteral(ptypeId)
			});
			return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
		}
		public override bool DelPtypeGroup(string ptypeId, string DBName)
		{
			ptypeId = EscapeSqlLiteral(ptypeId);
			// Two statements keyed by the same ptypeId are joined into one batch and sent in a
			// single ExcueNoQuery call; true means the combined reported count is above zero.
			string sql = StringConcat3.Concatenate(StringTable.GetString2(61188), ptypeId, StringTable.GetString2(16329));
			sql = StringConcat4.Concatenate(sql, StringTable.GetString2(61291), ptypeId, StringTable.GetString2(16329));
			return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
		}
		public override bool AddPtypeGroupSet(string ptypeid, string commodityBtypeid, string DBName)
		{
			// Entries are separated by ';' with empty pieces dropped, and only the text before the
			// first ',' in each entry is used as the id. A null commodityBtypeid throws here.
			string[] entries = commodityBtypeid.Split(new char[]
			{
				';'
			}, StringSplitOptions.RemoveEmptyEntries);
			string idSelect = StringTable.GetString2(548196);
			ptypeid = EscapeSqlLiteral(ptypeid);
			string insertSql = string.Format(StringTable.GetString2(548289), ptypeid, DateTime.Now);
			for (int i = 0; i < entries.Length; i++)
			{
				string id = EscapeSqlLiteral(entries[i].Split(',')[0]);
				// An id equal to this table string adds the fragment formatted with 0 instead of
				// the id. Because i is still advanced, a later normal entry then takes the
				// non-first fragment.
				if (string.Equals(id, StringTable.GetString2(28461)))
				{
					idSelect = StringConcat2.Concatenate(idSelect, string.Format(StringTable.GetString2(61683), 0));
					insertSql = StringConcat2.Concatenate(insertSql, string.Format(StringTable.GetString2(61683), 0));
				}
				else
				{
					// The first entry uses a different fragment from later ones. Both idSelect and
					// insertSql always get the same fragment, so the two lists stay in step. With
					// no entries, both keep only their starting text.
					if (i == 0)
					{
						idSelect = StringConcat2.Concatenate(idSelect, string.Format(StringTable.GetString2(61714), id));
						insertSql = StringConcat2.Concatenate(insertSql, string.Format(StringTable.GetString2(61714), id));
					}
					else
					{
						idSelect = StringConcat2.Concatenate(idSelect, string.Format(StringTable.GetString2(61793), id));
						insertSql = StringConcat2.Concatenate(insertSql, string.Format(StringTable.GetString2(61793), id));
					}
				}
			}
			insertSql = StringConcat2.Concatenate(insertSql, string.Format(StringTable.GetString2(61876), ptypeid));
			string sqlString = string.Format(StringTable.GetString2(62150), idSelect, ptypeid);
			string insertStatement = string.Format(StringTable.GetString2(62408), insertSql);
			// The statement built from idSelect runs first and its result is ignored. Only the
			// following insert decides the return value, so the order of these two calls matters.
			SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlString);
			return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(insertStatement) > 0;
		}
		public override DataTable GetFastCommodities(string DBName)
		{
			StringBuilder sqlBuilder = new StringBuilder();
			sqlBuilder.Append(StringTable.GetString2(38796));
			return SQLDBManger.getDbHelper(DBName).Query(sqlBuilder.ToString()).Tables[0];
		}
		public override bool DelPtypeGroupSet(string ptypeId, string typeid, string DBName)
		{
			// The joined text is itself used as the format string with an empty argument array, so
			// the escaped values pass through string.Format parsing.
			string sqlString = string.Format(StringArrayConcat.Concatenate(new string[]
			{
				StringTable.GetString2(62604),
				EscapeSqlLiteral(ptypeId),
				StringTable.GetString2(62723),
				EscapeSqlLiteral(typeid),
				StringTable.GetString2(75)
			}), ObjectArrayFactory.CreateObjectArray(0));
			return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlString) > 0;
		}
		public override int DelCollection(string nub, string DBName)
		{
			// Returns ExcueNoQuery's count unchanged rather than a bool.
			return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(new StringBuilder().Append(StringConcat3.Concatenate(StringTable.GetString2(62752), nub, StringTable.GetString2(75))).ToString());
		}
		public override int DeleteUserRights(string LoginID, int Num, string DBName)
		{
			LoginID = EscapeSqlLiteral(LoginID);
			StringBuilder sqlBuilder = new StringBuilder();
			// Each appended statement is keyed by the same escaped LoginID. The whole builder is
			// sent as one batch, so the returned count is whatever ExcueNoQuery reports for the
			// batch.
			sqlBuilder.Append(StringConcat3.Concatenate(StringTable.GetString2(62849), LoginID, StringTable.GetString2(22884)));
			sqlBuilder.Append(StringConcat3.Concatenate(StringTable.GetString2(62938), LoginID, StringTable.GetString2(16329)));
			sqlBuilder.Append(StringConcat3.Concatenate(StringTable.GetString2(63037), LoginID, StringTable.GetString2(16329)));
			sqlBuilder.Append(StringConcat3.Concatenate(StringTable.GetString2(63154), LoginID, StringTable.GetString2(75)));
			sqlBuilder.Append(StringConcat3.Concatenate(StringTable.GetString2(63253), LoginID, StringTable.GetString2(75)));
			sqlBuilder.Append(StringConcat3.Concatenate(StringTable.GetString2(63370), LoginID, StringTable.GetString2(16180)));
			sqlBuilder.Append(StringConcat3.Concatenate(StringTable.GetString2(63578), LoginID, StringTable.GetString2(16329)));
			sqlBuilder.Append(StringConcat3.Concatenate(StringTable.GetString2(63677), LoginID, StringTable.GetString2(16180)));
			sqlBuilder.Append(StringConcat3.Concatenate(StringTable.GetString2(63907), LoginID, StringTable.GetString2(16329)));
			sqlBuilder.Append(StringConcat3.Concatenate(StringTable.GetString2(64012), LoginID, StringTable.GetString2(16329)));
			sqlBuilder.Append(StringConcat3.Concatenate(StringTable.GetString2(64101), LoginID, StringTable.GetString2(16329)));
			sqlBuilder.Append(StringConcat3.Concatenate(StringTable.GetString2(64190), LoginID, StringTable.GetString2(16329)));
			sqlBuilder.Append(StringConcat3.Concatenate(StringTable.GetString2(64279), LoginID, StringTable.GetString2(16329)));
			sqlBuilder.Append(StringConcat3.Concatenate(StringTable.GetString2(64368), LoginID, StringTable.GetString2(16329)));
			sqlBuilder.Append(StringConcat3.Concatenate(StringTable.GetString2(64457), LoginID, StringTable.GetString2(16329)));
			sqlBuilder.Append(StringConcat3.Concatenate(StringTable.GetString2(64546), LoginID, StringTable.GetString2(16329)));
			sqlBuilder.Append(StringConcat3.Concatenate(StringTable.GetString2(64663), LoginID, StringTable.GetString2(16329)));
			// The last statement uses LoginID in two places.
			sqlBuilder.Append(StringArrayConcat.Concatenate(new string[]
			{
				StringTable.GetString2(64762),
				LoginID,
				StringTable.GetString2(64861),
				LoginID,
				StringTable.GetString2(22884)
			}));
			return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlBuilder.ToString());
		}
		public override int RepeatLoginID(string LoginID, string DBName)
		{
			StringBuilder sqlBuilder = new StringBuilder();
			sqlBuilder.Append(StringConcat3.Concatenate(StringTable.GetString2(64890), EscapeSqlLiteral(LoginID), StringTable.GetString2(64977)));
			// Loads the full result set and returns its row count, so a positive value means at
			// least one matching row exists.
			return SQLDBManger.getDbHelper(DBName).Query(sqlBuilder.ToString()).Tables[0].Rows.Count;
		}
		public override int OnlineVerificationAndRevOrStop(string loginsetOrIsStop, string LoginID, string OperationType, string DBName)
		{
			LoginID = EscapeSqlLiteral(LoginID);
			StringBuilder stringBuilder = new StringBuilder();
			// OperationType is checked against two table values in separate ifs. Within each,
			// loginsetOrIsStop picks one of two statements.
			if (!string.IsNullOrEmpty(OperationType) && string.Equals(OperationType, StringTable.GetString2(65014)))
			{
				if (string.Equals(loginsetOrIsStop, StringTable.GetString2(13187)))
				{
					stringBuilder.Append(StringConcat3.Concatenate(StringTable.GetString2(65051), LoginID, StringTable.GetString2(16329)));
				}
				else
				{
					stringBuilder.Append(StringConcat3.Concatenate(StringTable.GetString2(65160), LoginID, StringTable.GetString2(16329)));
				}
			}
			if (!string.IsNullOrEmpty(OperationType) && string.Equals(OperationType, StringTable.GetString2(65269)))
			{
				if (string.Equals(loginsetOrIsStop, StringTable.GetString2(13187)))
				{
					stringBuilder.Append(StringConcat3.Concatenate(StringTable.GetString2(65288), LoginID, StringTable.GetString2(16329)));
				}
				else
				{
					stringBuilder.Append(StringConcat3.Concatenate(StringTable.GetString2(65393), LoginID, StringTable.GetString2(16329)));
				}
			}
			// When OperationType is null, empty or matches neither value, nothing is appended and
			// an empty string is passed to ExcueNoQuery.
			return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(stringBuilder.ToString());
		}
	}
}
