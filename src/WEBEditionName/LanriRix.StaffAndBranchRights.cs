/*
 * Reads and writes staff, branch and subject permission rows and credit-limit classification data,
 * each call against the database that `SQLDBManger.getDbHelper(DBName)` picks. Most methods build
 * SQL text by concatenation: `SqlText` doubles single quotes for quoted values, and `SqlInteger`
 * checks values that are spliced in without quotes. The three `Update...Rights` methods instead
 * pass parameters to the stored procedure `UpdateSubjectRights`. The copy-rights group works on
 * one login ID: it can delete its rows, copy another user's bank rights onto it, and retag price
 * rights. The limit-group methods pair a COUNT query, returned through `ref count`, with a
 * ROW_NUMBER page query over the same filter.
 */
using System;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using DBUtility.DBManager;

namespace DBUtility.WEBEditionName
{
	public partial class LanriRix : BaseWEBEditionName
	{
		/// <summary>
		/// Doubles each single quote so the value can sit inside a '...' SQL literal. For example,
		/// O'Neil becomes O''Neil. Null stays null, and C# concatenation turns null into an empty
		/// string.
		/// </summary>
		private static string SqlText(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}

		/// <summary>
		/// Checks that the value parses as a 64-bit integer in invariant culture, or throws
		/// ArgumentException. It returns the original string, not the parsed number.
		/// NumberStyles.Integer allows surrounding whitespace and a leading sign, so " -5 " passes
		/// and is spliced as " -5 ".
		/// </summary>
		private static string SqlInteger(string value)
		{
			long number;
			if (!long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
			{
				throw new ArgumentException("Value is not an integer.");
			}
			return value;
		}

		#region 通用科目权限设置
		public override int UpdateRALMEVELBankRights(string EditionName, string AtypeId, string PZT, string UserId, string DBName)
		{
			string sql = "update DT_Setconsubjectrights_H  set @EditionName=@lcode where UserId=@UserId and lcode=@lcode AND CARDCODE=@pzt";
			IDataParameter[] parameters =
			{
				new SqlParameter("@sql",sql),
				new SqlParameter("@UserId",UserId),
				new SqlParameter("@lcode",AtypeId),
				new SqlParameter("@pzt",PZT),
				new SqlParameter("@EditionName",EditionName),
			};

			if (SQLDBManger.getDbHelper(DBName).IsRunProcedure("UpdateSubjectRights", parameters))
			{
				return 1;
			}
			else
			{
				return 0;
			}
		}
		#endregion

		#region 内部职员权限设置
		/// <summary>
		/// Chooses one of several SELECT shapes over dt_staffmemberright based on the user and
		/// their Power code. Every shape keeps only rows whose ChangeBy is not 3 (null counts as 0)
		/// and whose lcode starts with ParId. The numeric strings below are spliced in as constant
		/// columns.
		/// </summary>
		public override DataTable GetRALMEVELStaffMemberRights(string ParId, string UserId, string DBName)
		{
            #region sql
            string sql = "";
			string fid = "";
			string changeby = "";
			string fname = "按揭";
			string fnametype = "";
			// An empty or null ParId falls back to the same code that the user check below
			// compares against. The LIKE prefix filter therefore always has a value.
			if (string.IsNullOrEmpty(ParId))
			{
				ParId = "28461";
			}
            // Builds a prefix match: ParId "28461" becomes lcode like '28461%'. The value is
            // quote-escaped but not LIKE-escaped, so % or _ in ParId still act as wildcards.
            string strSubject = " and h.lcode like '" + SqlText(ParId) + "%'";
            fid = "1076577";
			changeby = "1076625";
			fname = "1076651";
			fnametype = "1076683";
			#region OT
			// For this user ID the Power lookup is skipped. The query returns FTYPE '0' and only
			// that user's own rows, excluding those whose CID equals the fid constant.
			if (UserId == "28461")
			{
				sql = "SELECT h.LCODE AS FID," + changeby + " AS CHANGEBY,h.lname AS FNAME," + fnametype + " AS FNAMETYPE,'0' AS FTYPE,h.LCODE AS DASE,h.lname AS D_,h.h AS DE,h.d AS DZ,h.x AS DY," +
				 fid + " as CID," + fname + " AS FLAG FROM dt_staffmemberright h WHERE ISNULL(h.ChangeBy,0)<>3 AND h.CID<>" + fid +
				 " AND h.UserId='" + SqlText(UserId) + "'" + strSubject;
			}
			#endregion
			else
            {
				// Reads the user's Power code from dt_staffmember, and the branches below compare
				// it as a string. If there is no match, or the code is unknown, the final else
				// branch applies.
				string PID = "SELECT Power FROM dt_staffmember WHERE RYID='" + SqlText(UserId) + "'";
                string Power = SQLDBManger.getDbHelper(DBName).sqltoname(PID, 0);

				// With Power 333333, the UserId filter is dropped, so rows of every user under the
				// prefix are returned, tagged DataPermissionName 1 and joined against template
				// S0100301.
				if (Power == "333333")
				{
					#region 1、全部数据 2、同一类型数据全部 3、 数据为自己行、为下级篇 4、1、部门。2、个人
					if (ParId == "28461")
					{
						sql = "SELECT h.LCODE AS FID," + changeby + " AS CHANGEBY,h.lname AS FNAME," + fnametype + " AS FNAMETYPE,'1' AS FTYPE,h.LCODE AS DASE,h.lname AS D_,h.h AS DE,h.d AS DZ,h.x AS DY," +
							fid + " as CID," + fid + " AS FLAG," + fname +
							",1 as DataPermissionName FROM dt_staffmemberright h left join sys_Developer_ComlumnList_tab m on h.lcode=m.columnName and m.AppName='Finance' and m.Template='S0100301' WHERE ISNULL(h.ChangeBy,0)<>3" + strSubject;
					}
					else
					{
                        sql = "SELECT h.LCODE AS FID," + changeby + " AS CHANGEBY,h.lname AS FNAME," + fnametype + " AS FNAMETYPE,'1' AS FTYPE,h.LCODE AS DASE,h.lname AS D_,h.h AS DE,h.d AS DZ,h.x AS DY," +
							fid + " as CID," + fid + " AS FLAG," + fname +
							",1 as DataPermissionName FROM dt_staffmemberright h left join sys_Developer_ComlumnList_tab m on h.lcode=m.columnName and m.AppName='Finance' and m.Template='S0100301' WHERE ISNULL(h.ChangeBy,0)<>3 " + strSubject;
					}
					#endregion
				}
				else if (Power == "222222")
				{
                    #region 1、全部数据 2、同一类型数据全部 3、 数据为自己行、为下级篇 4、1、部门。2、个人
                    if (ParId == "28461")
					{
						sql = "SELECT h.LCODE AS FID," + changeby + " AS CHANGEBY,h.lname AS FNAME," + fnametype + " AS FNAMETYPE,'1' AS FTYPE,h.LCODE AS DASE,h.lname AS D_,h.h AS DE,h.d AS DZ,h.x AS DY," +
							fid + " as CID," + fid + " AS FLAG," + fname +
							",2 as DataPermissionName FROM dt_staffmemberright h left join sys_Developer_ComlumnList_tab m on h.lcode=m.columnName and m.AppName='Finance' and m.Template='S0100251' WHERE ISNULL(h.ChangeBy,0)<>3" + strSubject;
					}
					else
					{
                        sql = "SELECT h.LCODE AS FID," + changeby + " AS CHANGEBY,h.lname AS FNAME," + fnametype + " AS FNAMETYPE,'1' AS FTYPE,h.LCODE AS DASE,h.lname AS D_,h.h AS DE,h.d AS DZ,h.x AS DY," +
							fid + " as CID," + fid + " AS FLAG," + fname +
							",2 as DataPermissionName FROM dt_staffmemberright h left join sys_Developer_ComlumnList_tab m on h.lcode=m.columnName and m.AppName='Finance' and m.Template='S0100251' WHERE ISNULL(h.ChangeBy,0)<>3 " + strSubject;
					}
					#endregion
				}
				else
				{
                    #region 1、全部数据 2、同一类型数据全部 3、 数据为自己行、为下级篇 4、1、部门。2、个人
                    // Any other Power code sees only its own rows, excluding CID equal to fid,
                    // tagged DataPermissionName 3.
                    sql = "SELECT h.LCODE AS FID," + changeby + " AS CHANGEBY,h.lname AS FNAME," + fnametype + " AS FNAMETYPE,'1' AS FTYPE,h.LCODE AS DASE,h.lname AS D_,h.h AS DE,h.d AS DZ,h.x AS DY," +
                        fid + " as CID," + fid + " AS FLAG," + fname +
                        ",3 as DataPermissionName FROM dt_staffmemberright h WHERE ISNULL(h.ChangeBy,0)<>3 AND h.CID<>" + fid +
                        " AND h.UserId='" + SqlText(UserId) + "'" + strSubject;
                    #endregion
				}
			}

			// Runs the chosen statement and returns the first result table.
			return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
			#endregion 
		}

		/// <summary>
		/// Uses the same procedure call pattern as `UpdateRALMEVELBankRights`, with
		/// Dt_StaffMemberRight in the statement text. It returns 1 when the procedure reports
		/// success and 0 otherwise.
		/// </summary>
		public override int UpdateRALMEVELStaffMemberRights(string EditionName, string AtypeId, string PZT, string UserId, string DBName)
		{
			
			string sql = "update Dt_StaffMemberRight set @EditionName=@lcode where UserId=@UserId and lcode=@lcode AND CARDCODE=@pzt";
			IDataParameter[] parameters =
			{
				new SqlParameter("@sql",sql),
				new SqlParameter("@UserId",UserId),
				new SqlParameter("@lcode",AtypeId),
				new SqlParameter("@pzt",PZT),
				new SqlParameter("@EditionName",EditionName),
			};

			if (SQLDBManger.getDbHelper(DBName).IsRunProcedure("UpdateSubjectRights", parameters))
			{
				return 1;
			}
			else
			{
				return 0;
			}
		}
		#endregion
		#region 机构结构权限设置
		/// <summary>
		/// Ignores every argument and returns a new table with no columns and no rows.
		/// </summary>
		public override DataTable GetRALMEVELBranchList(string sqlWhere, string order, string ParId, string UserId, string DBName)
		{
			DataTable reDt = new DataTable();
			return reDt;
		}

		/// <summary>
		/// Works like the other rights updates, but the statement text targets Dt_Bankrights and
		/// matches PCode against B_Id.
		/// </summary>
		public override int UpdateRALMEVELBranchRights(string EditionName, string PCode, string PZT, string UserId, string DBName)
		{
			string sql = "update Dt_Bankrights set @EditionName=@lcode where UserId=@UserId and B_Id=@lcode AND CARDCODE=@pzt";
			IDataParameter[] parameters =
			{
				new SqlParameter("@sql",sql),
				new SqlParameter("@UserId",UserId),
				new SqlParameter("@lcode",PCode),
				new SqlParameter("@pzt",PZT),
				new SqlParameter("@EditionName",EditionName),
			};

			if (SQLDBManger.getDbHelper(DBName).IsRunProcedure("UpdateSubjectRights", parameters))
			{
				return 1;
			}
			else
			{
				return 0;
			}
		}
		#endregion
		#region 权限复制
		/// <summary>
		/// 权限复制
		/// </summary>
		/// <param name="@where"></param>
		/// <returns></returns>
		public override DataTable GetRALMEVELCopyRightsList(string where,string DBName)
		{
			StringBuilder strSql = new StringBuilder();
			// Appends `where` as given, with no escaping. It must begin with a WHERE clause,
			// because " and isnull(...)" is added right after it. COUNT(*) OVER() puts the total
			// row count on every row. CHANGEBY 1 maps to one label and anything else, including
			// null, to the other.
			strSql.Append("SELECT FID,CASE CHANGEBY WHEN 1 THEN '内部管理' WHEN 2 THEN '组织结构' ELSE '组织结构' END AS CHANGEBY,FNAME,FNAMETYPE,'' AS B_state,'' as B_type,0 as fbh,0 as B_PID,COUNT(*) OVER() AS num FROM dt_staffmemberright" + where + " and  isnull(ChangeBy,2)<>3");
			return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
		}

		/// <summary>
		/// Both DELETEs go to the server in one batch. The first removes every staff right of the
		/// login. The second removes only the bank rights whose B_Id equals FromID. The return
		/// value is whatever `ExcueNoQuery` reports for the batch.
		/// </summary>
		public override int DeleteRALMEVELRights(string _LoginID, string FromID, string DBName)
		{
			// The login ID is validated as an integer before it is spliced unquoted into the
			// second DELETE.
			_LoginID = SqlInteger(_LoginID);
			StringBuilder strSql = new StringBuilder();
			strSql.Append("DELETE Dt_StaffMemberRight WHERE UserId = '" + _LoginID + "'");
			strSql.Append(" DELETE dt_bankrights WHERE UserId = "+ _LoginID +" AND B_Id='"+ SqlText(FromID) +"'");
			return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
		}

		/// <summary>
		/// Copies FromID's bank rights onto the login ID. The INSERT runs first, so the UPDATEs
		/// that follow also fill the newly added rows.
		/// </summary>
		public override int CopyRALMEVELBasicRights(string _LoginID, string FromID, string DBName)
		{
			_LoginID = SqlInteger(_LoginID);
			StringBuilder strSql = new StringBuilder();
			// Adds only source rows that the target lacks, matched on Lcode, B_Id and CARDCODE, so
			// running it twice adds nothing more. B_Idx, pq, PF, USERID and DT are set to the
			// login ID, and the other columns come from the source. A source equal to the login ID
			// inserts nothing, because of h.UserId<>login.
			strSql.Append("INSERT INTO Dt_BankRights (Lname,Lcode,B_Id,B_Idx,pq,hq,d,x,h,PF,ZHE,USERID,CARDCODE,f,FROM_BRANCHID,q,q_qx,zt,rpt,ianxy,rig,DT) "+
					  "SELECT Lname,Lcode,B_Id," + _LoginID + " AS B_Idx," + _LoginID + " AS pq,hq,d,x,h," + _LoginID + " AS PF,ZHE," + _LoginID + " AS USERID,CARDCODE,f,FROM_BRANCHID,q,q_qx,zt,rpt,ianxy,rig," + _LoginID + " AS DT " +
					  "from Dt_BankRights h where not exists (select 1 from Dt_BankRights m where m.UserId=" + _LoginID + " and m.Lcode=h.Lcode and m.B_Id=h.B_Id and m.CARDCODE=h.CARDCODE) and h.UserId<>" + _LoginID +
					  " and h.UserId='" + SqlText(FromID) + "'" +
					  " UPDATE t SET t.pqe=m.pqe,t.hqe=m.hqe FROM Dt_BankRights t inner join Dt_BankRights m on t.Lcode=m.Lcode and t.B_Id=m.B_Id and t.CARDCODE=m.CARDCODE WHERE t.UserId=" + _LoginID +
					  " AND m.UserId='" + SqlText(FromID) + "'" +
					  " UPDATE t SET t.de=m.de,t.xe=m.xe,t.he=m.he FROM Dt_BankRights t inner join Dt_BankRights m on t.Lcode=m.Lcode and t.B_Id=m.B_Id and t.CARDCODE=m.CARDCODE WHERE t.UserId=" + _LoginID +
					  " AND m.UserId='" + SqlText(FromID) + "'" +
					  " UPDATE t SET t.PFe=m.PFe,t.ZHEe=m.ZHEe FROM Dt_BankRights t inner join Dt_BankRights m on t.Lcode=m.Lcode and t.B_Id=m.B_Id and t.CARDCODE=m.CARDCODE WHERE t.UserId=" + _LoginID +
					  " AND m.UserId='" + SqlText(FromID) + "'" +
					  " UPDATE t SET t.pqf=m.pqf,t.hqf=m.hqf,t.df=m.df,t.xf=m.xf,t.hf=m.hf FROM Dt_BankRights t inner join Dt_BankRights m on t.Lcode=m.Lcode and t.B_Id=m.B_Id and t.CARDCODE=m.CARDCODE WHERE t.UserId=" + _LoginID +
					  " AND m.UserId='" + SqlText(FromID) + "'" +
					  " UPDATE t SET t.PFf=m.PFf,t.ZHEf=m.ZHEf,t.ppe=m.ppe FROM Dt_BankRights t inner join Dt_BankRights m on t.Lcode=m.Lcode and t.B_Id=m.B_Id and t.CARDCODE=m.CARDCODE WHERE t.UserId=" + _LoginID +
					  " AND m.UserId='" + SqlText(FromID) + "'");
			return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
		}

		/// <summary>
		/// Only FromID's rows with ivalue1 = '1' change. In SQL Server the right side of SET reads
		/// the values from before the update, so pqe and hqe receive the old pq and hq, and pq and
		/// hq then become the login ID.
		/// </summary>
		public override int UpdateRALMEVELPriceRights(string _LoginID, string FromID, string DBName)
		{
			_LoginID = SqlInteger(_LoginID);
			StringBuilder strSql = new StringBuilder();
			strSql.Append("update Dt_BankRights set pq=" + _LoginID + ",hq=" + _LoginID + ",pqe=pq,hqe=hq WHERE ivalue1='1' and UserId= '" + SqlText(FromID) + "'");
			return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
		}
		#endregion

		#region 额度分类限额
		/// <summary>
		/// 获得额度分类设置列表
		/// </summary>
		/// <param name="pagesize">分页</param>
		/// <param name="page">页码</param>
		/// <param name="LimitId">额度ID</param>
		/// <param name="count">总数</param>
		/// <returns>DataTable</returns>
		public override DataTable GetLimitGroupSet(int pagesize, int page, string LimitId, ref int count, string DBName)
		{
			// The count uses the same LimitId filter as the page query below, so the caller can
			// compute the page total.
			string sql = string.Format("SELECT COUNT(1) FROM Dt_LimitGroupSet_H WHERE LimitId='{0}'", SqlText(LimitId));
			count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(sql);

			// Numbers rows by Sort and skips (page-1)*pagesize of them, then TOP takes one page.
			// For example, page 3 with pagesize 10 returns Rows 21 to 30. Page 0 or lower starts
			// at the first row.
			sql = string.Format("  SELECT TOP {1} * FROM (SELECT ROW_NUMBER() OVER(ORDER BY Sort ASC) AS Row,* FROM Dt_LimitGroupSet_H WHERE LimitId='{0}') " +
								"AS pag WHERE Row > ({2} - 1) * {1}", SqlText(LimitId), pagesize, page);
			return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];

		}

		/// <summary>
		/// 获得额度分类树状结构
		/// </summary>
		/// <param name="DBName"></param>
		/// <param name="sql"></param>
		/// <returns></returns>
		public override DataTable GetTreeTabel(string DBName, string sql)
		{
			// Runs the caller's SQL unchanged and returns the first result table.
			return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
		}

		/// <summary>
		/// 获得额度分类(从dt_usergrouplimittype中获取数据)
		/// </summary>
		/// <param name="sort">排序字段</param>
		/// <param name="DBName">数据库名</param>
		/// <param name="count">总数</param>
		/// <param name="pagesize">每页显示数量</param>
		/// <param name="page">页码</param>
		/// <returns>DataTable</returns>
		public override DataTable GetBelrator_UserLimitType(string sort, string DBName, ref int count, int pagesize, int page, string LimitId)
		{
			// `sort` is spliced unchanged into both statements: after the table name here and
			// inside OVER(... ASC) below. Its text has to be valid in both places.
			string sql = string.Format("SELECT COUNT(LIMITNAME) FROM dt_usergrouplimittype {0}", sort);
			count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(sql);

			// The page window uses the same arithmetic as `GetLimitGroupSet`, numbered by the
			// `sort` expression.
			sql = string.Format("  SELECT TOP {1} * FROM (SELECT ROW_NUMBER() OVER({0} ASC) AS row, LIMITNAME,PRINTNAME FROM dt_usergrouplimittype) " +
								"AS pag WHERE Row > ({2} - 1) * {1} AND IIF((SELECT COUNT(1) FROM Dt_LimitGroupSet_H WHERE LimitId='{3}' AND pag.printname=LimitType), '1', NULL) is null"
								, sort, pagesize, page, SqlText(LimitId));
			return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
		}

		/// <summary>
		/// 更新额度分类中的额度值
		/// </summary>
		/// <param name="LimitValue">额度值</param>
		/// <param name="LimitId">额度ID</param>
		/// <param name="Sort">排序字段</param>
		/// <param name="LimitType">生成方式</param>
		/// <returns>bool</returns>
		public override bool UpdateLimitGroupSet(string LimitValue, string LimitId, string Sort, string LimitType, string DBName)
		{
			// `Sort` must be an integer because it is spliced unquoted. The call returns true when
			// at least one row changed.
			string sql = string.Format("UPDATE Dt_LimitGroupSet_1 SET LimitValue='{0}' WHERE LimitId='{1}' AND Sort={2} AND LimitType='{3}' ", SqlText(LimitValue), SqlText(LimitId), SqlInteger(Sort), SqlText(LimitType));
			return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql)>0;
		}

		public override bool UpdateLimitGroupSetList(string LimitValue, string LimitId,string LimitType, string DBName)
		{
			// Quotes are doubled here instead of through `SqlText`, so a null LimitType throws
			// NullReferenceException.
			string Str = LimitType.Replace("'", "''");
			// Wrapping in commas turns "A,B" into ",A,B,". The row matches when its LimitType
			// occurs anywhere in that text, because CHARINDEX finds substrings, not list items.
			Str = "," + Str + ",";
			string sql = string.Format("UPDATE Dt_LimitGroupSet_H SET LimitValue='{0}' WHERE LimitId='{1}' AND CHARINDEX(LimitType,'{2}')>0", SqlText(LimitValue), SqlText(LimitId), Str);
			return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql)>0;
		}

		/// <summary>
		/// 业务品种额度分类中获得数据
		/// </summary>
		/// <param name="pagesize">每页显示数量</param>
		/// <param name="page">页码</param>
		/// <param name="count">结果数量</param>
		/// <returns>DataTable</returns>
		public override DataTable GetPtypeGroup(int pagesize, int page, ref int count, string DBName)
		{
			// Counts distinct LIMIT, LIMITID and PTYPENAME combinations by keeping the first row
			// of each partition.
			string sql = "SELECT count(1) FROM (SELECT ROW_NUMBER() OVER(PARTITION BY LIMIT,LIMITID ,PTYPENAME ORDER BY LIMIT ASC) AS num FROM dt_limit )as tt WHERE tt.num=1";
			count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(sql);

			// The page parameters are plain ints formatted into the BETWEEN bounds.
			sql = string.Format(" SELECT * FROM (SELECT ROW_NUMBER() OVER(PARTITION BY LIMIT,LIMITID ,PTYPENAME ORDER BY PTYPENAME DESC) AS num,LIMIT,LIMITID ,PTYPENAME,PRINTNAME FROM dt_limit) AS tt " +
					"WHERE tt.num=1 AND tt.num BETWEEN {0} AND {1} * {0} ", pagesize, page);

			return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
		}

		/// <summary>
		/// 根据业务范围类型获得额度设置
		/// </summary>
		/// <param name="PtypeCode"></param>
		/// <param name="pagesize"></param>
		/// <param name="page"></param>
		/// <param name="count"></param>
		/// <returns></returns>
		public override DataTable GetPtypeGroupSet(string PtypeCode, int pagesize, int page, ref int count, string DBName)
		{
			// The count and the page query use the same PTYPECODE filter.
			string sql = string.Format("SELECT COUNT(1) FROM dt_ptypegroupset WHERE PTYPECODE = '{0}'", SqlText(PtypeCode));
			count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(sql);

			// Picks rows (page-1)*pagesize+1 through page*pagesize. For example, page 2 with
			// pagesize 20 gives rows 21 to 40.
			sql = string.Format(" SELECT * FROM (SELECT ROW_NUMBER() OVER(ORDER BY PTYPECODE DESC) AS num,* FROM dt_ptypegroupset WHERE PTYPECODE = '{2}') AS tt " +
					"WHERE tt.num BETWEEN ({1} - 1) * {0} + 1 AND {1} * {0} ", pagesize, page, SqlText(PtypeCode));

			return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
		}

		/// <summary>
		/// 判断是否已经存在业务范围类型
		/// </summary>
		/// <param name="ptypeCode">业务品种编码</param>
		/// <param name="ptypeName">业务名称</param>
		/// <param name="DBName"></param>
		/// <returns></returns>
		public override bool InsertCheckPtypeCode(string ptypeCode, string ptypeName, string DBName)
		{
			// Returns true when either the code or the name is already present, even on a row that
			// matches only one of them.
			string sql = "SELECT COUNT(1) FROM  dt_ptypegroupset WHERE PTYPECODE = '" + SqlText(ptypeCode) + "' OR PTYPENAME = '" + SqlText(ptypeName) + "'";
			return (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(sql) > 0;
		}

		#endregion
	}
}
