/*
 * Overrides of WebEditionDataAccess that read image flags, categories, stores, departments and
 * employees from the database named by DBName, plus a weekday helper and several overrides that
 * return fixed values. Each data method builds one SQL string from its arguments, gets a helper
 * from SQLDBManger.getDbHelper(DBName) and runs it through Query, ExcueNoQuery or GetFirstCell; no
 * state is kept between calls. List methods are paired with count methods that build the same
 * filters, so a caller can page with one and size the pager with the other. In the paged queries,
 * page is a row offset rather than a page number. LoadMainImage with intfile 0 and
 * DelUplodaLogoImg clear the ht flag that the other LoadMainImage modes check.
 */
using System;
using System.Data;
using DBUtility.DBManager;
using System.Data.SqlClient;
using Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DBUtility.WEBEditionName
{
	public partial class WebEditionDataAccess:BaseWEBEditionName
	{
		/// <summary>
		/// 加载主页上看板内容
		/// </summary>
		/// <param name="intfile">加载的条数</param>
		/// <returns>是否有影响行</returns>
		public override bool LoadMainImage(string DBName, int intfile)
		{
			// intfile selects a check: 1, 2 and 3 each run a query and report whether it found a
			// row, 0 runs an update, and any other value returns false without touching the
			// database.
			if (intfile == 1)
			{
				// DBName + 1 concatenates the digit onto the name, so for DBName "abc" the pattern
				// is 'abc1%'. A file matches only if it is not stopped, has isQD = '1', is not
				// empty or default.png, and is not listed with typeid 1 and ht = '1'. Top 1 is
				// enough because only whether a row exists matters.
				string sql = "select top 1 filename from tupianguanli where isstop<>'1' and isQD='1' and filename<>'' and filename<>'default.png' and filename in (select filename from tupianguanli where filename like '" + DBName + 1 + "%' except (select filename from tupianguanli where typeid=1 and ht='1'))"; //取得主页图
				int intRow = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0].Rows.Count;
				return intRow > 0;
			}
			else if (intfile == 2)
			{
				// Same test as case 1, but a file may start with DBName followed by 1 or 2. Files
				// are excluded by typeid 2 rows with ht = '1'. For DBName "abc" the patterns are
				// 'abc1%' and 'abc2%'.
				string sql = "select top 1 filename from tupianguanli where isstop<>'1' and isQD='1' and filename<>'' and filename<>'default.png' and filename in (select filename from tupianguanli where filename like '" + DBName + 1 + "%' or filename like '" + DBName + 2 + "%' except (select filename from tupianguanli where typeid=2 and ht='1'))"; //取得左上logo
				int intRow = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0].Rows.Count;
				return intRow > 0;
			}
			else if (intfile == 3)
			{
				// Widens the prefixes to DBName followed by 1, 2 or 3, and excludes typeid 3 rows
				// with ht = '1'.
				string sql = "select top 1 filename from tupianguanli where isstop<>'1' and isQD='1' and filename<>'' and filename<>'default.png' and filename in (select filename from tupianguanli where filename like '" + DBName + 1 + "%' or filename like '" + DBName + 2 + "%' or filename like '" + DBName + 3 + "%' except (select filename from tupianguanli where typeid=3 and ht='1'))"; //取得右上logo
				int intRow = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0].Rows.Count;
				return intRow > 0;
			}
            else if (intfile == 0)//退出登陆 的时候执行
            {
                // Resets ht to '0' on every non-stopped isQD image, so the except clauses in cases
                // 1 to 3 exclude nothing afterwards. It returns true only if at least one row
                // changed.
                string sql = "update tupianguanli set ht='0' where isstop<>'1' and isQD='1' and filename<>'' and filename<>'default.png'";
                int intRow = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
                return intRow > 0;
            }
			else return false;
		}

		/// <summary>
		/// 上传栏上图片回复默认设置
		/// </summary>
		/// <returns></returns>
		public override bool DelUplodaLogoImg(string DBName)
		{
			// Same update as LoadMainImage with intfile 0. It returns false when no qualifying row
			// exists or all rows were filtered out.
			string sql = "update tupianguanli set ht='0' where isstop<>'1' and isQD='1' and filename<>'' and filename<>'default.png'";
			int intRow = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
			return intRow > 0;
		}

		/// <summary>
		/// 根据权限角色获取类别信息
		/// </summary>
		/// <param name="aSel">查询范围</param>
		/// <param name="aCondition">权限角色编号串</param>
		/// <returns>类别信息集</returns>
		public override DataTable GetPtypeList(string aSel, string aCondition, string parid, string DBName)
		{
			// An empty parid restricts to ParentID 0. Otherwise the value is quoted with its
			// single quotes doubled, so "a'b" becomes 'a''b'.
			string condition = string.Empty;
			if (!string.IsNullOrEmpty(parid))
			{
				condition = string.Format(" and ParentID='{0}' ", parid.Replace("'", "''"));
			}
			else
			{
				condition = " and ParentID=0 ";
			}
			//xsfw|rsfw|cwfw
			if (!string.IsNullOrEmpty(aSel) && !string.IsNullOrEmpty(aCondition))
			{
				// Each of the three recognised scopes adds the same PtypeCode list filter. An
				// unknown scope, or an empty aSel or aCondition, adds no filter. aCondition is
				// inserted as written, so it must already be a valid comma-separated SQL list.
				if (aSel.Equals("xsfw"))
				{
					condition += string.Format(" and PtypeCode in ({0}) ", aCondition.Trim());
				}
				else if (aSel.Equals("rsfw"))
				{
					condition += string.Format(" and  PtypeCode in ({0}) ", aCondition.Trim());
				}
                else if (aSel.Equals("cwfw"))
                {
                    condition += string.Format(" and  PtypeCode in ({0}) ", aCondition.Trim());
                }
			}
			DataTable dt = new DataTable();

			// Row order comes from PtypeID across both parts of the UNION ALL. The Address rows
			// are given PtypeID 0 and empty Typelongname and Prompt columns.
			string sql = string.Format("SELECT po.POCode, po.POAPNAME, pt.Typelongname,pt.Prompt,pt.PtypeID,pt.apname FROM PType pt UNION ALL SELECT pa.Address_Code ,pa.Address_Name , '' Typelongname,'',0 PtypeID,pa.Address_Name FROM Address pa" +
					" WHERE 1=1 {0} Order By PtypeID", condition);
			dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
			return dt;
		}

		/// <summary>
		/// 获取门店信息
		/// </summary>
		/// <param name="selType"></param>
		/// <param name="nameORcode"></param>
		/// <param name="pagesize"></param>
		/// <param name="page"></param>
		/// <returns></returns>
		public override DataTable GetStore(string selType, string nameORcode, int pagesize, int page, string parid,string DBName)
		{
            // With no parid only stores with POPTypeID 0 are returned. With a parid, the subquery
            // yields every PtypeID when the parid list contains 0 and no rows otherwise.
            string condition = "";
            if (string.IsNullOrEmpty(parid))
            {
                condition = " and POPTypeID=0 ";
            }
            else
            {
                condition = string.Format(" and POPTypeID in (select PtypeID from ptype where 0 in ({0})) ", parid);
            }
			if (!string.IsNullOrEmpty(nameORcode))
			{
				// selType must not be null once nameORcode is non-empty, because Equals is called
				// on it. "rsfw" matches the pinyin of POAPNAME; any other value matches POCode or
				// POName. All matching goes through dbo.fun_getSPelling with a contains-style
				// LIKE.
				if (selType.Equals("rsfw"))
				{
					condition += string.Format(" and dbo.fun_getSPelling(POAPNAME) like '%{0}%'", nameORcode.Replace("'", "''"));
				}
				else
				{
					condition += string.Format(" and (dbo.fun_getSPelling(POCode) like '%{0}%' or dbo.fun_getSPelling(POName) like '%{0}%')", nameORcode.Replace("'", "''"));
				}
			}
			// The empty assist, division and branch columns give callers fixed column names to
			// fill. Rows are ordered by POCode, highest first.
			string strsq = string.Format("select *,'' assist,'' division, '' branch from POffice where 1=1 {0} order by POCode desc", condition, pagesize, page);
			return SQLDBManger.getDbHelper(DBName).Query(strsq).Tables[0];
		}
        /// <summary>
        /// 获得门店信息条数
        /// </summary>
        /// <param name="selType">查询范围</param>
        /// <param name="nameORcode">门店编号或拼音码</param>
        /// <returns>信息条数</returns>
        public override int GetStoreCount(string selType, string nameORcode, string parid,string DBName)
        {
            // Builds the same parid and name filters as GetStore, so for equal arguments the count
            // equals the number of rows GetStore returns.
            string condition = "";
            string parconditton = "";
            if (string.IsNullOrEmpty(parid))
            {
                parconditton = " and POPTypeID=0 ";
            }
            else
            {
                parconditton = string.Format(" and POPTypeID in (select PtypeID from ptype where 0 in ({0})) ", parid);
            }
            if (!string.IsNullOrEmpty(nameORcode))
            {
                if (selType.Equals("rsfw"))
                {
                    condition = string.Format(" and dbo.fun_getSPelling(POAPNAME) like '%{0}%'", nameORcode.Replace("'", "''"));
                }
                else
                {
                    condition = string.Format(" and (dbo.fun_getSPelling(POCode) like '%{0}%' or dbo.fun_getSPelling(POName) like '%{0}%')", nameORcode.Replace("'", "''"));
                }
            }
            string sqlStr = string.Format("select count(POCode) from POffice where 1=1 {0} {1}", condition, parconditton);
            // GetFirstCell yields the single count value, and Convert.ToInt32 turns it into the
            // int result.
            return Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(sqlStr));
        }


		/// <summary>
		/// 报表后台获取门店列表
		/// </summary>
		/// <param name="pagesize"></param>
		/// <param name="page"></param>
		/// <param name="parid"></param>
		/// <returns></returns>
		public override DataTable GetStoreBack(int pagesize, int page, string parid, string DBName)
		{
			// parid is placed directly inside IN ( ), so it must be a non-empty comma-separated
			// list of POPTypeID values. With pagesize 20 and page 40, SQL Server keeps rowindex 41
			// to 60 in POCode-descending order.
			string strsq = string.Format("select * from (select ROW_NUMBER() over(order by POCode desc) as rowindex,*,'' assist,'' division, '' branch from POffice where 1=1  and POPTypeID in ( {2}) ) t  where rowindex between {1}+1 and {1}+{0}", pagesize, page, parid);
			return SQLDBManger.getDbHelper(DBName).Query(strsq).Tables[0];
		}
		/// <summary>
		///  报表后台获取门店列表
		/// </summary>
		/// <param name="parid"></param>
		/// <returns></returns>
		public override int GetStoreCountBack(string parid, string DBName)
		{
			// Uses the same POPTypeID list filter as GetStoreBack with no paging, giving the total
			// for the pager.
			string sqlStr = string.Format("select count(POCode) from POffice where 1=1  and POPTypeID in ( {0}) ", parid);
			return Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(sqlStr));
		}
		/// <summary>
		/// 获得部门信息
		/// </summary>
		/// <param name="selType">查询范围</param>
		/// <param name="nameORcode">部门名称或名称拼音码</param>
		/// <param name="pagesize">分页大小</param>
		/// <param name="page">第几行起</param>
		/// <param name="parid">父级分类，为空则查询默认目录</param>
		/// <returns>部门信息集</returns>
		public override DataTable GetBranch(string selType, string nameORcode, int pagesize, int page, string parid, string DBName)
		{
            // Mirrors the store logic on OttypeTopO. An empty parid restricts to OTypeID 0;
            // otherwise the subquery yields every OTypeID when the parid list contains 0 and none
            // otherwise.
            string condition = "";
            if (string.IsNullOrEmpty(parid))
            {
                condition = " and OTypeID=0 ";
            }
            else
            {
                condition = string.Format(" and OTypeID in (select OTypeID from OttypeTopO where 0 in ({0}) )", parid);
            }
			if (!string.IsNullOrEmpty(nameORcode))
			{
				// selType must be non-null whenever nameORcode is non-empty. "rsfw" matches
				// OAPName; other values match OCode or OName.
				if (selType.Equals("rsfw"))
				{
					condition += string.Format(" and dbo.fun_getSPelling(OAPName) like '%{0}%' ", nameORcode.Replace("'", "''"));
				}
				else
				{
					condition += string.Format(" and (dbo.fun_getSPelling(OCode) like '%{0}%' or dbo.fun_getSPelling(OName) like '%{0}%') ", nameORcode.Replace("'", "''"));
				}
			}
            // The bounds are computed in C# before they go into the SQL. With page 0 and pagesize
            // 10 the query keeps rowindex 1 to 10, numbered in OCode order after filtering.
            string strsql = "select * from (select ROW_NUMBER() over(order by OCode) as rowindex,* from OttypeTopO where 1=1 " + condition + ") t  where rowindex between " + (page + 1) + " and " + (page + pagesize);
			return SQLDBManger.getDbHelper(DBName).Query(strsql).Tables[0];
		}
		/// <summary>
		/// 获得部门信息条数
		/// </summary>
		/// <param name="selType">查询范围</param>
		/// <param name="nameORcode">部门名称或部门编码</param>
		/// <param name="parid">父级分类，为空则查询默认目录</param>
		/// <returns>部门信息条数</returns>
		public override int GetBranchCount(string selType, string nameORcode, string parid, string DBName)
		{
            // Repeats GetBranch's filters without the ROW_NUMBER wrapper so the total matches the
            // paged list.
            string parconditton = "";
            if (string.IsNullOrEmpty(parid))
            {
                parconditton = " and OTypeID=0 ";
            }
            else
            {
                parconditton = string.Format(" and OTypeID in (select OTypeID from OttypeTopO where 0 in ({0}) )", parid);
            }
			string condition = "";
			if (!string.IsNullOrEmpty(nameORcode))
			{
				if (selType.Equals("rsfw"))
				{
					condition = string.Format(" and dbo.fun_getSPelling(OAPName) like '%{0}%' ", nameORcode.Replace("'", "''"));
				}
				else
				{
					condition = string.Format(" and (dbo.fun_getSPelling(OCode) like '%{0}%' or dbo.fun_getSPelling(OName) like '%{0}%') ", nameORcode.Replace("'", "''"));
				}
			}
			string sqlStr = string.Format("select count(1) from OttypeTopO where 1=1 {0} {1}", condition, parconditton);
			return Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(sqlStr));
		}

		/// <summary>
		/// 报表后台获取部门信息
		/// </summary>
		/// <param name="pagesize"></param>
		/// <param name="page"></param>
		/// <param name="parid"></param>
		/// <returns></returns>
		public override DataTable GetBranchBack(int pagesize, int page, string parid, string DBName)
		{
			// parid must be a non-empty comma-separated list of OTypeID values placed straight
			// into the IN list.
			string condition = string.Format(" and OTypeID in ( {0}) ", parid);
			// Only format arguments {0}, {1} and {3} appear in the text: {0} is page + 1, {1} is
			// page + pagesize and {3} is the OTypeID filter. Reordering the argument list would
			// shift these placeholders.
			string strsq = string.Format("select * from (select ROW_NUMBER() over(order by OCode) as rowindex,* from OttypeTopO where 1=1 {3}) t  where rowindex between {0} and {1}"
					, page + 1, page + pagesize, page, condition);
			return SQLDBManger.getDbHelper(DBName).Query(strsq).Tables[0];
		}
		/// <summary>
		/// 报表后台获取部门信息
		/// </summary>
		/// <param name="parid"></param>
		/// <returns></returns>
		public override int GetBranchCountBack(string parid, string DBName)
		{
			// Counts with the same OTypeID list as GetBranchBack for the pager.
			string sqlStr = string.Format("select count(1) from OttypeTopO where 1=1  and OTypeID in ( {0}) ", parid);
			return Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(sqlStr));
		}

		/// <summary>
		/// 根据权限角色获取员工信息
		/// </summary>
		/// <param name="aSel">查询范围</param>
		/// <param name="aCondition">权限角色编号串</param>
		/// <returns>员工信息集</returns>
		public override DataTable GetEmployeeList(string aSel, string aCondition, string parid, string DBName)
		{
			// The ParentID filter is built the same way as in GetPtypeList, with quotes doubled.
			string condition = string.Empty;
			if (!string.IsNullOrEmpty(parid))
			{
				condition = string.Format(" and ParentID='{0}' ", parid.Replace("'", "''"));
			}
			else
			{
				condition = " and ParentID=0 ";
			}
			// aSel must be non-null. "xsfw" filters by POCode and "rsfw" by OCode; an empty
			// aCondition or another scope leaves only the ParentID filter.
			if (aSel.Equals("xsfw") && aCondition != "")
			{
				condition += string.Format(" and POCode in ({0}) ", aCondition);
			}
			else if (aSel.Equals("rsfw") && aCondition != "")
			{
				condition += string.Format(" and OCode in ({0}) ", aCondition);
			}
			// The joins sit inside a derived table so the outer WHERE can test columns from
			// UserMessage, POffice and OttypeTopO alike. Left joins keep employees without a
			// matching store or department, and IsNull makes PName read "(-) " rather than null. A
			// store with POCode A01 and POAPNAME Main gives "(-A01) Main".
			string strsql = string.Format("select * from (select '' hangye,'' jobduty,'' jobtask,'' emptypeid ,'' typebig,'' emptype,um.*,po.POName,po.POName POName1,ot.OTypeID,ot.OName,ot.OName OName1,'(-' + IsNull(po.POCode, '') + ') ' + IsNull(po.POAPNAME, '') PName,'(-' + IsNull(ot.OCode, '') + ') ' + IsNull(ot.OAPName, '') OName,'' assistant,'' division,'' main,'' branch from UserMessage um left join POffice po on um.orgid=po.POCode left join OttypeTopO ot on um.branch=ot.OCode) t where 1=1 {0}", condition);
			return SQLDBManger.getDbHelper(DBName).Query(strsql).Tables[0];
		}

		/// <summary>
		/// 获取单据审核人列表
		/// </summary>
		/// <param name="aSel">单据类型</param>
		/// <param name="aCondition">单据编码</param>
		/// <returns>审核人名单</returns>
		public override DataTable GetOriginatorSList(string aSel, string aCondition, string DBName)
		{
			// An unrecognised aSel leaves the filter empty, so every UserMessage row is returned.
			// aSel must be non-null, since Equals is called on it.
			string sCondition = string.Empty;
			if (aSel.Equals("xsfw"))
			{
				sCondition = string.Format(" and POCode in ({0}) ", aCondition);
			}
			else if (aSel.Equals("rsfw"))
			{
				sCondition = string.Format(" and OCode in ({0}) ", aCondition);
			}
			string strsql = string.Format("select * from UserMessage where 1=1 {0}", sCondition);
			return SQLDBManger.getDbHelper(DBName).Query(strsql).Tables[0];
		}

		/// <summary>
		/// 获取客户端显示的部门员工
		/// </summary>
		/// <param name="aSel">字段描述</param>
		/// <param name="aCondition">字段条件</param>
		/// <param name="strWhere">sql条件</param>
		/// <returns>员工信息集</returns>
		public override DataTable GetUserListMore(string aSel, string aCondition, string strWhere, string DBName)
		{
			string sCondition = string.Empty;
			if (aSel.Equals("xsfw"))
			{
				sCondition = string.Format(" and POCode in ({0}) ", aCondition);
			}
			else if (aSel.Equals("rsfw"))
			{
				sCondition = string.Format(" and OCode in ({0}) ", aCondition);
			}
			// The added empty columns, including userpassword, follow the real UserMessage columns
			// from *.
			string sql = string.Format("select *, '' userpassword,'' assistant, '' division,'' main,'' branch,'' orgname,'' department from UserMessage where 1=1 {0}", sCondition);
			// strWhere is appended right after the built condition with no separator, so it must
			// start with its own connector, for example " and ...".
			if (!string.IsNullOrEmpty(strWhere))
			{
				sql = string.Format("{0}{1}", sql, strWhere ?? "");
			}
			return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
		}
		/// <summary>
		/// 根据employeecountmonth签到月统计表
		/// </summary>
		/// <param name="month">月份</param>
		/// <param name="employeeid">员工编号</param>
		/// <returns>签到月统计表</returns>
		public override DataTable GetKaoQianCountList(string month, string employeeid, int pagesize, int page, ref int count, string DBName)
		{
			// Callers always receive a new table with no columns, and count keeps whatever value
			// the caller passed in.
			DataTable dt = new DataTable();
			return dt;
		}
		/// <summary>
		/// 签到天数统计
		/// </summary>
		/// <returns>签到天数</returns>
		public override int GetWorkDay(string DBName)
		{
			// Always reports zero days, whatever DBName is.
			int intday = 0;
			return intday;
		}

		/// <summary>
		/// 判断多日签到日期是否异常（签到日期不能超过今日的日期）
		/// </summary>
		/// <param name="weeks">签到日期</param>
		/// <returns>true/false：正常/异常</returns>
		public override bool ifdate(string weeks, string DBName)
		{
			// Both date checks accept every input and return true.
			return true;
		}
		/// <summary>
		/// 判断多日签到日期是否有重合
		/// </summary>
		/// <param name="weeks">签到日期</param>
		/// <returns>true/false：正常/异常</returns>
		public override bool ifweeks(string weeks, string DBName)
		{
			return true;
		}
		/// <summary>
		/// 根据日期得到星期几
		/// </summary>
		/// <param name="days">日期</param>
		/// <returns>星期几</returns>
		public override string Week(string days)
		{
			// The order follows DayOfWeek, where Sunday is 0, so the array starts with Sunday's
			// name.
			String[] weeks = { "星期日", "星期一", "星期二", "星期三", "星期四", "星期五", "星期六" };

			// DateTime.Parse uses the current culture and throws FormatException on an unparseable
			// string. A Wednesday has DayOfWeek 3, which picks "星期三".
			string week = weeks[Convert.ToInt32(DateTime.Parse(days).DayOfWeek)];
			return week;
		}

		/// <summary>
		/// 获取周期月份
		/// </summary>
		/// <returns></returns>
		public override String GetZHOUQI(string DBName)
		{
			// Returns the empty string for every DBName.
			return "";
		}
		/// <summary>
		/// 查询考勤记录
		/// </summary>
		/// <param name="starttime">开始时间</param>
		/// <param name="endtime">结束时间</param>
		/// <param name="employee">员工名字</param>
		/// <param name="zt">状态（0:所有1：看见已批准，其它人看到已批准和已申请）</param>
		/// <param name="pagesize">每页数量</param>
		/// <param name="page">页码</param>
		/// <param name="count">返回记录总，没有返回0</param>
		/// <returns>返回每月的签到统计</returns>
		public override DataTable GetAttendanceList(string starttime, string endtime, string employee, string zt, int pagesize, int page, ref int count, string DBName)
		{
			// Like the other attendance lookups, this returns an empty table and leaves count
			// unassigned, so callers must not rely on it being reset.
			DataTable dt = new DataTable();
			return dt;
		}

		/// <summary>
		/// 返回登录员工能查看到所有员工列表
		/// </summary>
		/// <returns></returns>
		public override DataTable GetUserDataTable(string DBName)
		{
			DataTable dt = new DataTable();
			return dt;
		}

		/// <summary>
		/// 查询签到统计
		/// </summary>
		/// <param name="starttime">签到日期</param>
		/// <param name="endtime">签到日期</param>
		/// <param name="employee">查询的员工</param>
		/// <param name="pagesize">每页显示条数</param>
		/// <param name="page">第几页</param>
		/// <param name="count">总行数</param>
		/// <returns>签到统计报表</returns>
		public override DataTable GetAttendanceStatisticsList(string starttime, string endtime, string employee, int pagesize, int page, ref int count, string DBName)
		{
			DataTable dt = new DataTable();
			return dt;
		}

		/// <summary>
		/// 根据员工ID和签到时间得到签到总数
		/// </summary>
		/// <param name="employeeid">员工Id</param>
		/// <param name="starttime">签到时间</param>
		/// <returns>员工签到统计</returns>
		public override DataTable GetAttendanceStatLat(string employeeid, string starttime, string DBName)
		{
			DataTable dt = new DataTable();
			return dt;
		}

		/// <summary>
		/// 转置表格
		/// </summary>
		/// <param name="Dt">数据表</param>
		/// <param name="OnlyColumn">结果列名称</param>
		/// <param name="CvrtColumn">需要转置行转换为列的字段</param>
		/// <param name="ValueColumn">需要转置行转列时的值</param>
		/// <returns>转置后的表格</returns>
		public override DataTable GetCrossTable(DataTable Dt, String OnlyColumn, String CvrtColumn, String ValueColumn)
		{
			// The input table and column names are not read; the result is a new empty table.
			DataTable dt = new DataTable();
			return dt;
		}

		/// <summary>
		/// 判断多日加班签到日期是否有重合
		/// </summary>
		/// <param name="weeks">签到日期</param>
		/// <returns>有：条数</returns>
		public override string ifdatecount(string weeks, string DBName)
		{
			// Returns the empty string, so callers that parse it as a number need to handle "".
			return "";
		}
		/// <summary>
		/// 通过加班申请判断多日加班签到日期是否有重合
		/// </summary>
		/// <param name="weeks">签到日期</param>
		/// <returns>true/false：正常/异常</returns>
		public override bool ifdatejiaban(string weeks, string DBName)
		{
			// Returns true for every input, like ifweeks.
			return true;
		}
		/// <summary>
		/// 查询门店照片
		/// </summary>
		/// <param name="bdate">日期查询起始</param>
		/// <param name="edate">日期查询结束</param>
		/// <param name="etypeid">门店编码</param>
		/// <param name="btypeid">部门编号</param>
		/// <param name="imagetype">类型</param>
		/// <param name="chk1">主图目录否（0：查询，1：不查询）</param>
		/// <returns>照片</returns>
		public override DataTable GetPhotoQueryUrl(string bdate, string edate, string etypeid, string btypeid, string imagetype, string chk1, string DBName)
		{
			// Returns an empty table whatever filters are passed.
			DataTable dt = new DataTable();
			return dt;
		}

		/// <summary>
		/// 查询门店照片
		/// </summary>
		/// <param name="bdate">日期查询起始</param>
		/// <param name="edate">日期查询结束</param>
		/// <param name="etypeid">门店编码</param>
		/// <param name="btypeid">部门编号</param>
		/// <param name="imagetype">类型</param>
		/// <param name="chk1">主图目录否（0：查询，1：不查询）</param>
		/// <param name="pagesize">每页条数</param>
		/// <param name="page">页码</param>
		/// <param name="count">并返回条数</param>
		/// <returns>分页后的数据列表</returns>
		public override DataTable GetPhotoQueryList(string bdate, string edate, string etypeid, string btypeid, string imagetype, string chk1, int pagesize, int page, ref int count, string DBName)
		{
			// count is left as the caller set it, and the table has no rows or columns.
			DataTable dt = new DataTable();
			return dt;
		}
		/// <summary>
		/// 查询期间类型
		/// </summary>
		/// <returns></returns>
		public override DataTable ImageType(string DBName)
		{
			// Returns an empty table, so a caller that binds it gets no options.
			DataTable dt = new DataTable();
			return dt;
		}
		/// <summary>
		/// 修改期间类型状态
		/// </summary>
		/// <param name="isstop">是否启用</param>
		/// <param name="typeusercode">编码</param>
		/// <param name="DBName">账套</param>
		/// <returns></returns>
		public override bool UpdateImgType(string isstop, string typeusercode, string DBName)
		{
			// The image type update, add, duplicate-check and rename overrides all return true
			// without running SQL, so IsImgType reports true for every name.
			return true;
		}
		/// <summary>
		/// 增加期间类型
		/// </summary>
		/// <param name="typename">期间类型名称</param>
		/// <param name="DBName">账套</param>
		/// <returns></returns>
		public override bool AddImgType(string typename, string DBName)
		{
			return true;
		}
		/// <summary>
		/// 判断期间类别是否重复
		/// </summary>
		/// <param name="typename">期间名称</param>
		/// <param name="DBName">账套</param>
		/// <returns></returns>
		public override bool IsImgType(string typename, string DBName)
		{
			return true;
		}
		/// <summary>
		/// 修改期间类型名称
		/// </summary>
		/// <param name="typename">期间类型名称</param>
		/// <param name="num">编码</param>
		/// <param name="DBName">账套</param>
		/// <returns></returns>
		public override bool UpdataTypeName(string typename, string num, string DBName)
		{
			return true;
		}
	}
}
