/*
 * Builds MySQL-style SQL text for customer records, back-office accounts, industry types, notice
 * and file lists, card sales and bill details, and runs it on the database that
 * DBManager.SQLDBManger.getDbHelper picks by name. Caller text is put into the SQL through
 * EscapeSqlTextAndBackslash, which doubles backslashes and single quotes, or through
 * BuildSqlInList, which turns a comma list into quoted items. Many statement texts come from
 * StringTable.GetString2 by numeric id, and the escaped values are placed between those pieces.
 * Paged readers either have a matching count method or fill a ref count from a separate count
 * query before they run the page query. GetCustomerCardStat depends on statement order: its setup
 * and fill statements run before the title and result queries.
 */
using System;
using System.Data;
using System.Text;
using Support;
namespace DBUtility.WEBEditionName
{
	public partial class CustomerDataProvider:BaseWEBEditionName
	{
		#region 修改不同版本
        /// <summary>
        /// Inserts a record only when the existence query reports zero matches. Returns true if the
        /// record already exists or if the insert changes at least one row. Returns false when the
        /// existence query gives back no rows at all, or when the insert changes no rows.
        /// </summary>
        public override bool Updatep(
			string type,
			string uniqueid, 
			string pcid,
            string Cusercode,
            string Company, 
			string Sheng,
			string Shi, 
			string Person,
			string Tel, 
            string Usercount,
            string PayFor,
            string banben,
            string virualname,
            string DbName)
        {
            string date = "";
            // The fragment chosen here ends the existence query built below, so the check is
            // written differently for an empty virualname and a non-empty one.
            if (!string.IsNullOrEmpty(virualname))
            {
                date = StringTable.GetString2(193704) + EscapeSqlTextAndBackslash(virualname) + StringTable.GetString2(75);
            }
            else
            {
                date = StringTable.GetString2(193735);
            }

			StringBuilder sb = new StringBuilder();
            bool flag = false;


            // Only the escaped uniqueid and the fragment above make up the check; the other
            // arguments are used only in the insert.
            string str = StringTable.GetString2(193812) + EscapeSqlTextAndBackslash(uniqueid) + StringTable.GetString2(193954) + date;
            DataTable dt = DBManager.SQLDBManger.getDbHelper(DbName).Query(str).Tables[0];


            // When the query returns no rows, nothing is inserted and flag stays false.
            if (dt.Rows.Count > 0)
            {
                // The first cell must parse as an integer. A DBNull cell becomes an empty string
                // here, and int.Parse then throws FormatException.
                int isExist = int.Parse(dt.Rows[0][0].ToString());
                if (isExist > 0)
                {
                    flag = true;
                }
                else
                {
                    // Each value is escaped and placed between the same separator fragment, and
                    // virualname comes after a different one. The order of the arguments decides
                    // where each value lands in the statement, so reordering them moves data into
                    // different positions.
                    sb.Append(StringTable.GetString2(193989) + EscapeSqlTextAndBackslash(type)
                        + StringTable.GetString2(13943) + EscapeSqlTextAndBackslash(uniqueid)
                        + StringTable.GetString2(13943) + EscapeSqlTextAndBackslash(pcid)
                        + StringTable.GetString2(13943) + EscapeSqlTextAndBackslash(Cusercode)
                        + StringTable.GetString2(13943) + EscapeSqlTextAndBackslash(Company)
                        + StringTable.GetString2(13943) + EscapeSqlTextAndBackslash(Sheng)
                        + StringTable.GetString2(13943) + EscapeSqlTextAndBackslash(Shi)
                        + StringTable.GetString2(13943) + EscapeSqlTextAndBackslash(Person)
                        + StringTable.GetString2(13943) + EscapeSqlTextAndBackslash(Tel)
                        + StringTable.GetString2(13943) + EscapeSqlTextAndBackslash(Usercount)
                        + StringTable.GetString2(13943) + EscapeSqlTextAndBackslash(PayFor)
                        + StringTable.GetString2(13943) + EscapeSqlTextAndBackslash(banben)
                        + StringTable.GetString2(194319) + EscapeSqlTextAndBackslash(virualname)
                        + StringTable.GetString2(22528));
                    // ExecuteSql reports the number of affected rows; any count above zero counts
                    // as a successful insert.
                    flag = DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(sb.ToString()) > 0 ? true : false;
                }
            }
            return flag;
        }
		#endregion
        #region 获取客户资料
        /// <summary>
        /// 获取客户资料
        /// </summary>
        /// <param name="pagesize">取的条数</param>
        /// <param name="page">页数</param>
        /// <param name="DBName">数据库名称</param>
        /// <returns>表</returns>
        public override DataTable GetCustomer(string name,int pagesize, int page, string parid, string DBName)
        {
            // The condition begins with "and" because the query template appends it after its own
            // WHERE clauses.
            string condition = "";
            if (!string.IsNullOrEmpty(parid))
            {
                // The caller's comma list is rebuilt as quoted, escaped items, so "01, '02'"
                // becomes '01','02'.
                condition = string.Format("and a.`pid` in ({0})", BuildSqlInList(parid));
            }
            else
            {
                // With no parid, only these six pid codes are listed.
                condition = string.Format("and a.`pid` in ({0})", "'01','02','03','05','07','08'");
            }
            if (!string.IsNullOrEmpty(name))
            {
                condition = string.Format("and a.`Full_Name` like '%{0}%'", EscapeSqlTextAndBackslash(name));
            }

            // phone comes from the linkman row with Flag 0 when its clophone is set and not empty,
            // and from a.phone otherwise. countnum counts the contact rows for the same BTypeId
            // that are not deleted.
            string str = string.Format("SELECT a.`BTypeId`,a.`Full_Name`,a.`NumberId`,b.`FullName` as TypeName,case when (c.clophone is null or c.clophone='') then a.phone else c.clophone end as phone, a.ClosingDate,a.country,a.bank,a.postcode,a.faxno,a.email,a.tax,a.account,a.website,a.address,a.deliveryaddress,a.linkman,(select count(billnumberid)from `contact` d where d.BTypeId=a.BTypeId and d.isDelete=0) as countnum FROM `base_btype` a LEFT JOIN basetype b ON a.`pid`=b.`ParentId` left join `base_linkman` c on a.`NumberId`=c.`KeyID` and c.`Flag`=0 WHERE   a.`is_Used`=1 and a.isDelete=0 {0} limit {1},{2}", condition, page + 1, page + pagesize);

            // Only the first result set of the query is returned.
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(str).Tables[0];
        }
        /// <summary>
        /// Returns every used, non-deleted base_btype row, optionally narrowed by parid. Full_Name
        /// is changed into a display label.
        /// </summary>
        public override DataTable GetCustomerAdds(string parid, string DBName)
        {
            string condition = "";
            // An empty parid adds no pid filter, so every used, non-deleted row is returned.
            if (!string.IsNullOrEmpty(parid))
            {
                // "01" is widened to the three codes 01, 02 and 03. Any other code is matched
                // exactly.
                if (parid == "01")
                {
                    condition = condition + string.Format(" and a.`pid` in ({0}) ", "'01','02','03'");
				}
                else
                {
                    condition = condition + string.Format(" and a.`pid`='{0}'", EscapeSqlTextAndBackslash(parid));
                }
            }

			// The label joins the name and ccode with " | ", so a name Acme with ccode C1 becomes
			// "Acme | C1".
			string str = string.Format("SELECT a.`BTypeId`,a.`NumberId`,concat(a.`Full_Name`, ' | ',a.ccode) as `Full_Name` FROM `base_btype` a  WHERE   a.`is_Used`=1 AND a.`isDelete`=0 {0}", condition);
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(str).Tables[0];
        }

        #endregion
        #region 获取客户数量
        /// <summary>
        /// 获取客户数量
        /// </summary>
        /// <returns>数量</returns>
        public override int GetCustomerCount(string name, string parid, string DBName)
        {
            // Builds the same condition as GetCustomer, so the count covers the same filter as the
            // list.
            string condition = "";
            if (!string.IsNullOrEmpty(parid))
            {
                condition = string.Format("and a.`pid` in ({0})", BuildSqlInList(parid));
            }
            else
            {
                condition = string.Format("and a.`pid` in ({0})", "'01','02','03','05','07','08'");
            }
            if (!string.IsNullOrEmpty(name))
            {
                condition = string.Format("and a.`Full_Name` like '%{0}%'", EscapeSqlTextAndBackslash(name));
            }
            // The count uses the same base_btype and basetype join as the list but leaves out the
            // linkman join.
            string str = string.Format("SELECT count(*) FROM `base_btype` a LEFT JOIN basetype b ON a.`pid`=b.`ParentId` WHERE  a.`is_Used`=1 and a.isDelete=0 {0}", condition);

            // Convert.ToInt32 converts the first cell of the result.
            return Convert.ToInt32(DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(str));
        }
        #endregion
        #region 后台账号
        #region 获取后台账号信息
        /// <summary>
        /// 获取后台账号信息
        /// </summary>
        /// <param name="pagesize"></param>
        /// <param name="page"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetCustomerBack(int pagesize, int page, string parid, string DBName)
        {
            // Reads LoginID, UserName and Certificate from customer_back for one escaped ParID.
            string str = string.Format("SELECT `LoginID`,`UserName`,`Certificate` FROM `customer_back` WHERE `ParID`='{0}' limit {1},{2}", EscapeSqlTextAndBackslash(parid), page + 1, page + pagesize);
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(str).Tables[0];
        }
        #endregion
        #region 获取后台账号个数
        /// <summary>
        /// 获取后台账号个数
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int GetCustomerCountBack(string parid, string DBName)
        {
            // Counts the same ParID rows that GetCustomerBack lists.
            string str = string.Format("SELECT count(*) FROM `customer_back` WHERE `ParID`='{0}'", EscapeSqlTextAndBackslash(parid));
            return Convert.ToInt32(DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(str));
        }
        #endregion
        #endregion


        #region 客户类型
        #region 获取行业类型
        /// <summary>
        /// 获取行业类型
        /// </summary>
        /// <param name="DBName">数据库名称</param>
        /// <returns>类型</returns>
        public override DataTable GetIndustryType(string DBName)
        {
                // Industry types are basetype rows with IsType 17 under ParentId '01'. Rows are
                // returned whatever their is_Used value.
                string str = string.Format("SELECT * FROM `basetype` where `IsType`=17 && `ParentId`='01'");
                return DBManager.SQLDBManger.getDbHelper(DBName).Query(str).Tables[0];
        }
        #endregion
        #region 删除行业类型
        /// <summary>
        /// 删除行业类型
        /// </summary>
        /// <param name="Nub">类型编号</param>
        /// <param name="DBName">数据库名称</param>
        /// <returns>成功失败</returns>
        public override bool DelTrade(int Nub, string DBName)
        {
                // Deletes softly by setting is_Used to 0. Nub is an int, so it needs no escaping.
                // Returns true when at least one row changed.
                string str = string.Format("update basetype set is_Used=0 where id='{0}'", Nub);
                return (DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(str) > 0 ? true : false);
        }
        #endregion
        #region 添加行业类型
        /// <summary>
        /// 添加行业类型
        /// </summary>
        /// <param name="tradeName">人行业类型名称</param>
        /// <param name="DBName">数据库名称</param>
        /// <returns>成功失败</returns>
        public override bool AddTrade(string tradeName, string DBName)
        {
            // Looks for an industry type whose FullName matches exactly, among all IsType 17 rows,
            // whether enabled or not.
            string verifyName = string.Format("select * from basetype where `IsType`=17 and `FullName`='{0}'", EscapeSqlTextAndBackslash(tradeName));
            DataTable dt = DBManager.SQLDBManger.getDbHelper(DBName).Query(verifyName).Tables[0];
            if (dt != null && dt.Rows.Count > 0)
            {
                // Only the first match is checked. A disabled row is enabled again by its
                // NUMBERID, while an enabled row means the name already exists and the method
                // returns false.
                if (dt.Rows[0]["is_used"].ToString() == "0")
                {
                    string str = string.Format("update basetype set is_Used=1 where NUMBERID={0}", dt.Rows[0]["NUMBERID"]);
                    return (DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(str) > 0 ? true : false);
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // A new row gets parent '01' and IsType 17, the same values GetIndustryType
                // filters on, so it appears in that list.
                string str = string.Format("insert into basetype(`FullName`,parentid,`IsType`) value('{0}','01',17)", EscapeSqlTextAndBackslash(tradeName));
                if (DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(str) > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        #endregion
        #endregion
        #region 通知栏
        #region 获取数据
        /// <summary>
        /// 获取数据
        /// </summary>
        /// <param name="loginId">账户</param>
        /// <param name="cusname">客户名称</param>
        /// <param name="nub">编号</param>
        /// <param name="pageSize">显示条数</param>
        /// <param name="page">页数</param>
        /// <param name="count">条数</param>
        /// <param name="DBName">数据库名称</param>
        /// <returns>表</returns>
        public override DataTable GetData(string loginId, string cusname, string nub, int pageSize, int page, ref int count, string DBName)
        {
            // Each non-empty filter adds an " and column='value'" clause with the value escaped.
            // Empty or null arguments add nothing.
            string condition = "";
            if (!string.IsNullOrEmpty(loginId))
            {
                condition = string.Format("{0} and LoginID='{1}'", condition, EscapeSqlTextAndBackslash(loginId));
            }
            if (!string.IsNullOrEmpty(cusname))
            {
                condition = string.Format("{0} and FCompanyName='{1}'", condition, EscapeSqlTextAndBackslash(cusname));
            }
            if (!string.IsNullOrEmpty(nub))
            {
                condition = string.Format("{0} and FNnunber='{1}'", condition, EscapeSqlTextAndBackslash(nub));
            }
            string str = string.Format("select * from filepath  order by `Number` desc LIMIT {0},{1} {2}", page + 1, page + pageSize, condition);
            string countStr = "select count(*) from filepath" + condition;
            DataTable dtCount = DBManager.SQLDBManger.getDbHelper(DBName).Query(countStr).Tables[0];
            // The total parsed from the count query fills the ref count before the page query
            // runs.
            count = int.Parse(dtCount.Rows[0][0].ToString());
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(str).Tables[0];
        }
        /// <summary>
        /// 获取数据用于导出
        /// </summary>
        /// <param name="loginId">账户</param>
        /// <param name="cusname">客户名称</param>
        /// <param name="nub">编号</param>
        /// <param name="DBName">数据库名称</param>
        /// <returns>表</returns>
        public override DataTable GetExcelData(string loginId, string cusname, string nub, string DBName)
        {
            // Uses the same filter clauses as GetData, without paging, to supply rows for export.
            string condition = "";
            if (!string.IsNullOrEmpty(loginId))
            {
                condition = string.Format("{0} and LoginID='{1}'", condition, EscapeSqlTextAndBackslash(loginId));
            }
            if (!string.IsNullOrEmpty(cusname))
            {
                condition = string.Format("{0} and FCompanyName='{1}'", condition, EscapeSqlTextAndBackslash(cusname));
            }
            if (!string.IsNullOrEmpty(nub))
            {
                condition = string.Format("{0} and FNnunber='{1}'", condition, EscapeSqlTextAndBackslash(nub));
            }
            string str = string.Format("select * from filepath {0}", condition);
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(str).Tables[0];
        }
        /// <summary>
        /// 获取客户名称
        /// </summary>
        /// <param name="DBName">数据库名称</param>
        /// <returns>客户名称</returns>
        public override DataTable GetCusName(string DBName)
        {
            // Lists each non-null FCompanyName in filepath once.
            string str = "select distinct FCompanyName from filepath  where FCompanyName IS NOT NULL GROUP BY FCompanyName";
            DataTable dt = DBManager.SQLDBManger.getDbHelper(DBName).Query(str).Tables[0];
            return dt;
        }
        #endregion
        #endregion
        #region 通知栏内容
        #region 获取所有内容
        /// <summary>
        /// 获取所有内容
        /// </summary>
        /// <param name="loginId">账户</param>
        /// <param name="cusname">客户名称</param>
        /// <param name="nub">编号</param>
        /// <param name="pageSize">显示条数</param>
        /// <param name="page">页数</param>
        /// <param name="count">条数</param>
        /// <param name="DBName">数据库名称</param>
        /// <returns>表</returns>
        public override DataTable GetContent(string loginId, string cusname, string nub, int pageSize, int page, ref int count, string DBName)
        {
            // Same filters as GetData, except that nub is matched against NoticeId instead of
            // FNnunber.
            string condition = "";
            if (!string.IsNullOrEmpty(loginId))
            {
                condition = string.Format("{0} and LoginID='{1}'", condition, EscapeSqlTextAndBackslash(loginId));
            }
            if (!string.IsNullOrEmpty(cusname))
            {
                condition = string.Format("{0} and FCompanyName='{1}'", condition, EscapeSqlTextAndBackslash(cusname));
            }
            if (!string.IsNullOrEmpty(nub))
            {
                condition = string.Format("{0} and NoticeId='{1}'", condition, EscapeSqlTextAndBackslash(nub));
            }
            // "where 1=1" lets the condition's leading " and" attach directly. With no filters,
            // every noticeaffiche row is counted.
            string countStr = "select count(*) from noticeaffiche where 1=1 " + condition;
            DataTable dtCount = DBManager.SQLDBManger.getDbHelper(DBName).Query(countStr).Tables[0];
            count = int.Parse(dtCount.Rows[0][0].ToString());
            // The string-table template receives pageSize, page and the condition as {0}, {1} and
            // {2}. The ref count has already been set above.
            string str = string.Format(StringTable.GetString2(206433), pageSize, page, condition);
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(str).Tables[0];
        }
        #endregion
        #endregion
        #region 会员卡管理
        #region 获取会员卡信息
        /// <summary>
        /// 获取会员卡信息
        /// </summary>
        /// <param name="pageSize">行数</param>
        /// <param name="page">页数</param>
        /// <param name="count">总条数</param>
        /// <param name="DBName">数据库名称</param>
        /// <returns>客户表</returns>
        public override DataTable GetCustomerCard(string begindate, string enddate, string btypeid, string loginid, int pageSize, int page, ref int count, string DBName)
        {
            // Filters on btypeid, usercode and an inclusive sale-date range. Both dates are
            // compared as text against DATE_FORMAT output, so they must use the four-digit-year,
            // dash-separated year-month-day form.
            string condition = "";
            if (!string.IsNullOrEmpty(btypeid))
            {
                condition = string.Format("{0} and a.btypeid='{1}'", condition, EscapeSqlTextAndBackslash(btypeid));
            }
            if (!string.IsNullOrEmpty(loginid))
            {
                condition = string.Format("{0} and a.usercode='{1}'", condition, EscapeSqlTextAndBackslash(loginid));
            }
            if (!string.IsNullOrEmpty(begindate))
            {
                condition = string.Format("{0} and DATE_FORMAT(a.`SaleDate`,'%Y-%m-%d')>='{1}'", condition, EscapeSqlTextAndBackslash(begindate));
            }
            if (!string.IsNullOrEmpty(enddate))
            {
                condition = string.Format("{0} and DATE_FORMAT(a.`SaleDate`,'%Y-%m-%d')<='{1}'", condition, EscapeSqlTextAndBackslash(enddate));
            }

            // The template receives pageSize, page and the condition as {0}, {1} and {2}. The
            // count statement has the same condition appended, so the total matches the paged
            // rows.
            string str = string.Format(StringTable.GetString2(207831), pageSize, page, condition);
            string countStr = StringTable.GetString2(208927) + condition;
            DataTable dtCount = DBManager.SQLDBManger.getDbHelper(DBName).Query(countStr).Tables[0];
            // The first cell of the count query must parse as an integer, or int.Parse throws.
            count = int.Parse(dtCount.Rows[0][0].ToString());
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(str).Tables[0];
        }
        /// <summary>
        /// 查询统计
        /// </summary>
        /// <param name="DBName">数据库名称</param>
        /// <returns>客户表</returns>
        public override DataTable GetCustomerCardStat(string contion, ref DataTable dtTitle, string DBName)
        {

            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            string tableName = "a3423423423";
            string strsql = "select * from information_schema.`TABLES` where table_name='" + tableName + "  limit 1'";

            tableName = DBManager.SQLDBManger.getDbHelper(DBName).sqltoname(strsql, 0);
            // When the helper returns "0" for the information_schema lookup, one extra statement
            // from the string table runs before the rest.
            if (tableName == "0")
            {
                strSql = new System.Text.StringBuilder();
                strSql.Append(StringTable.GetString2(209394));
                DBManager.SQLDBManger.getDbHelper(DBName).ExecuteSql(strSql.ToString());
            }
            // The five fragments are joined into one statement that runs before the fill, so they
            // must stay in this order.
            strSql = new System.Text.StringBuilder();
            strSql.Append(StringTable.GetString2(209449));
            strSql.Append(StringTable.GetString2(179277));
            strSql.Append(StringTable.GetString2(209510));
            strSql.Append(StringTable.GetString2(209567));
            strSql.Append(StringTable.GetString2(209628));
            DBManager.SQLDBManger.getDbHelper(DBName).ExecuteSql(strSql.ToString());
            // contion is appended with no escaping, so the caller must pass text that is already
            // valid SQL for the end of this statement.
            string fillStr = StringTable.GetString2(209663) + contion;
            DBManager.SQLDBManger.getDbHelper(DBName).ExecuteSql(fillStr);

            // dtTitle is filled through the ref parameter after the fill statement and before the
            // final query.
            string titlestr = StringTable.GetString2(210093);
            dtTitle = DBManager.SQLDBManger.getDbHelper(DBName).Query(titlestr).Tables[0];
            // The six fragments make up the single query whose first result set is returned.
            strSql = new System.Text.StringBuilder();
            strSql.Append(StringTable.GetString2(210150));
            strSql.Append(StringTable.GetString2(210215));
            strSql.Append(StringTable.GetString2(210383));
            strSql.Append(StringTable.GetString2(210587));
            strSql.Append(StringTable.GetString2(210702));
            strSql.Append(StringTable.GetString2(211162));
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
        /// <summary>
        /// 查询统计表
        /// </summary>
        /// <param name="DBName">数据库名称</param>
        /// <returns>客户表</returns>
        public override DataTable GetExcelCustomerCard(string begindate, string enddate, string btypeid, string loginid, string DBName)
        {
            // Builds the same filter clauses as GetCustomerCard, without paging, for export.
            string condition = "";
            if (!string.IsNullOrEmpty(btypeid))
            {
                condition = string.Format("{0} and a.btypeid='{1}'", condition, EscapeSqlTextAndBackslash(btypeid));
            }
            if (!string.IsNullOrEmpty(loginid))
            {
                condition = string.Format("{0} and a.usercode='{1}'", condition, EscapeSqlTextAndBackslash(loginid));
            }
            if (!string.IsNullOrEmpty(begindate))
            {
                condition = string.Format("{0} and DATE_FORMAT(a.`SaleDate`,'%Y-%m-%d')>='{1}'", condition, EscapeSqlTextAndBackslash(begindate));
            }
            if (!string.IsNullOrEmpty(enddate))
            {
                condition = string.Format("{0} and DATE_FORMAT(a.`SaleDate`,'%Y-%m-%d')<='{1}'", condition, EscapeSqlTextAndBackslash(enddate));
            }

            // Groups non-deleted draworder rows by cashid and BTypeId and sums four money columns.
            // A null cashid is shown as 0 in isCard, and groups are sorted by cashid from highest
            // to lowest.
            string str = string.Format("SELECT IFNULL(a.cashid,0) AS isCard,a.BTypeId,SUM(a.`Discount`) AS Discount,SUM(a.`DiscountMoney`) AS DiscountMoney,SUM(a.`CutMoney`) AS CutMoney,SUM(a.`ChangeMoney`) AS ChangeMoney FROM `draworder` a WHERE a.`isDelete`=0  {0} GROUP by a.cashid,a.BTypeId ORDER BY a.cashid DESC", condition);

            return DBManager.SQLDBManger.getDbHelper(DBName).Query(str).Tables[0];
        }
        #endregion
        #region 获取详情
        /// <summary>
        /// 获取详情
        /// </summary>
        /// <param name="billnumberid">销售单单号</param>
        /// <param name="pageSize">行数</param> 
        /// <param name="page">页数</param> 
        /// <param name="count">总条数</param> 
        /// <param name="DBName">数据库名称</param>
        /// <returns>表</returns>
        public override DataTable GetDetails(string billnumberid, int pageSize, int page, ref int count, string DBName)
        {
            // pageSize and page are inserted as plain numbers. The escaped billnumberid appears
            // twice in the page query.
            string str = StringTable.GetString2(184542) + pageSize
                + StringTable.GetString2(212319) + page
                + StringTable.GetString2(212531) + EscapeSqlTextAndBackslash(billnumberid)
                + StringTable.GetString2(212671) + EscapeSqlTextAndBackslash(billnumberid)
                + StringTable.GetString2(3548);
            DataTable dt = DBManager.SQLDBManger.getDbHelper(DBName).Query(str).Tables[0];
            // The count query uses the same billnumberid, and its first cell fills the ref count
            // after the page rows are read.
            string strcount = StringTable.GetString2(212718) + EscapeSqlTextAndBackslash(billnumberid) + StringTable.GetString2(3548);
            DataTable dtCounts = DBManager.SQLDBManger.getDbHelper(DBName).Query(strcount).Tables[0];
            count=int.Parse(dtCounts.Rows[0][0].ToString());

            return dt;
        }


        #endregion
        #endregion

        /// <summary>
        /// Doubles each backslash and each single quote, so a\b'c becomes a\\b''c. A null stays
        /// null and then adds nothing to a concatenated or formatted query string.
        /// </summary>
        private static string EscapeSqlTextAndBackslash(string value)
        {
            return value == null ? null : value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Splits on commas, trims each item, removes one pair of surrounding single quotes if
        /// present, escapes the item and quotes it again. For example, " 01,'02' " becomes
        /// '01','02'. An empty list gives a single empty item, ''.
        /// </summary>
        private static string BuildSqlInList(string list)
        {
            string[] items = list.Split(',');
            for (int i = 0; i < items.Length; i++)
            {
                string item = items[i].Trim();
                // Items shorter than two characters keep any quote they have, which is then
                // doubled by the escape step.
                if (item.Length >= 2 && item[0] == '\'' && item[item.Length - 1] == '\'')
                {
                    item = item.Substring(1, item.Length - 2);
                }
                items[i] = "'" + EscapeSqlTextAndBackslash(item) + "'";
            }
            return string.Join(",", items);
        }

    }
}
