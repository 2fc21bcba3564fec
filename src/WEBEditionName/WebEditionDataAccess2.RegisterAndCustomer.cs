/*
 * Reads and writes client registration rows, customer lists, returned-customer lists, industry
 * classes and survey records by building SQL text and running it through the helper that
 * SQLDBManger.getDbHelper returns for the database name passed in. Text values are embedded
 * through SqlText and numeric IDs through SqlNumber before being formatted into the statement.
 * Most client-registration methods share one pattern: a non-empty virtual directory name becomes
 * an extra "and virname=..." clause, while an empty one leaves the query spanning every virtual
 * directory. The customer and survey list methods page in two different ways: some take a 1-based
 * page number and skip rows with NOT IN over a TOP subquery, and GetData takes a row offset and
 * uses ROW_NUMBER. No state is kept between calls beyond the inherited Employeid value that the
 * customer queries read.
 */
using System;
using System.Linq;
using System.Text;
using DBUtility.DBManager;
using System.Data;

namespace DBUtility.WEBEditionName
{
    public partial class WebEditionDataAccess2 : BaseWEBEditionName
    {
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlText(string value)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal, for
            // example O'Neil becomes O''Neil. Null is returned as null, and concatenating null
            // into the SQL string yields an empty literal ''.
            return value == null ? null : value.Replace("'", "''");
        }
        /// <summary>
        /// 只允许数字作为SQL中的编号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlNumber(string value)
        {
            long number;
            // The value is reformatted from the parsed long rather than passed through, so " 007"
            // becomes 7 and "-3" stays -3. Anything that does not parse as a long, including null,
            // empty or overflowing digits, becomes the SQL keyword NULL, so only digits, an
            // optional sign or NULL ever reach the statement.
            return long.TryParse(value, out number) ? number.ToString() : "NULL";
        }

        #region 客户端信息
        /// <summary>
        /// 更改本机注册信息
        /// </summary>
        /// <param name="type">注册方式</param>
        /// <param name="uniqueid">当前服务器代码</param>
        /// <param name="pcid">机器码</param>
        /// <param name="Cusercode">用户编号</param>
        /// <param name="Company">公司名称</param>
        /// <param name="Sheng">省</param>
        /// <param name="Shi">市</param>
        /// <param name="Person">联系人</param>
        /// <param name="Tel">联系电话</param>
        /// <param name="Usercount">用户注册入口</param>
        /// <param name="PayFor">剩余发送条数</param>
        /// <param name="banben">版本号</param>
        /// <param name="virualname">虚拟目录名称</param>
        /// <returns></returns>
        public override bool UpdateRegisterData(string type, string uniqueid, string pcid, string Cusercode, string Company,
            string Sheng, string Shi, string Person, string Tel, string Usercount,
            string PayFor, string banben, string virualname,string DbName)
        {
            string str = "";
            // An empty or null virualname adds no virname condition, so the existence check below
            // looks at rows of every virtual directory.
            if (!string.IsNullOrEmpty(virualname))
            {
                str = "and virname='" + SqlText(virualname) + "'";
            }
            else
            {
                str = "";
            }
            StringBuilder sb = new StringBuilder();
            bool bl = false;//控制程序走流程  
            // Counts live rows (Deleted=0) that already have this uniqueid, scoped to the virtual
            // directory when one was given.
            string sql = string.Format(@"select count(*) from PELTEZA_ClientInfo
                                                  where uniqueid='{0}' and Deleted=0 {1}", SqlText(uniqueid), str);
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            if (dt.Rows.Count > 0)
            {
                // A count above zero means the uniqueid is already registered, and the method
                // returns true without writing anything.
                if (int.Parse(dt.Rows[0][0].ToString()) > 0)
                {
                    bl = true;
                }
                else
                {
                    // Runs only when no live row has this uniqueid. The row to overwrite is chosen
                    // by virname alone, not by uniqueid, and every column including uniqueid is
                    // replaced. With an empty or null virualname the condition becomes virname='',
                    // which only matches rows whose virname is the empty string.
                    sb.Append("update PELTEZA_ClientInfo set type='"+SqlText(type)+"',uniqueid='" + SqlText(uniqueid) + "',pcid='" + SqlText(pcid) + "',Cusercode='" + SqlText(Cusercode) + "',"
                        + "Company='" + SqlText(Company) + "',Sheng='" + SqlText(Sheng) + "',Shi='" + SqlText(Shi) + "',Person='" + SqlText(Person) + "',Tel='" + SqlText(Tel) + "',"
                        + "Usercount='" + SqlText(Usercount) + "',PayFor='" + SqlText(PayFor) + "',banben='" + SqlText(banben) + "' where virname='" + SqlText(virualname) + "'");
                    // The >= 0 test counts an update that touched zero rows as success. Updatep
                    // differs here by requiring at least one changed row.
                    bl = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sb.ToString())>=0 ? true : false;
                }
            }
            // Stays false when the count query returned no rows at all.
            return bl;
        }
        /// <summary>
        /// 读取所有的客户信息
        /// </summary>
        /// <returns></returns>
        public override DataTable GetUserLife(string VirualName,string DbName)
        {
            if (!string.IsNullOrEmpty(VirualName))
            {
                VirualName = "and virname='" + SqlText(VirualName) + "'";
            }
            else
            {
                VirualName = "";
            }
            // Returns every column of all live rows, optionally limited to one virtual directory.
            string sqlcmd = string.Format(@"select * from PELTEZA_ClientInfo where Deleted=0 {0}",VirualName);
            DataTable pdtb = SQLDBManger.getDbHelper(DbName).Query(sqlcmd).Tables[0];
            return pdtb;
        }
        /// <summary>
        /// 读取客户信息
        /// </summary>
        /// <param name="virualname">虚拟目录名称</param>
        /// <returns></returns>
        public override DataTable GetDataBy(string virualname, string DbName)
        {
            if (!string.IsNullOrEmpty(virualname))
            {
                virualname = "and virname='" + SqlText(virualname) + "'";
            }
            else
            {
                virualname = "";
            }
            // The (Virname like '%' or Virname is null) test accepts both non-null and null
            // virname values, so in practice only Deleted=0 and the optional virname clause narrow
            // the result.
            string sqlcmd = string.Format(@"select * from 
                                                   PELTEZA_ClientInfo where (Virname like '%' or Virname is null) and Deleted=0 {0}", virualname);
            DataTable pdtb = SQLDBManger.getDbHelper(DbName).Query(sqlcmd).Tables[0];
            return pdtb;
        }
        /// <summary>
        /// 查询有多少注册的客户端
        /// </summary>
        /// <param name="VirualName">虚拟目录名称</param>
        /// <returns></returns>
        public override int GetUserRegisterCount(string VirualName, string DbName)
        {
            if (!string.IsNullOrEmpty(VirualName))
            {
                VirualName = "and virname='" + SqlText(VirualName) + "'";
            }
            else
            {
                VirualName = "";
            }
            int num = 0;
            string sqlcmd = string.Format(@"select count(*) from 
                                                   PELTEZA_ClientInfo where (Virname like '%' or Virname is null) and Deleted=0 {0}", VirualName);
            DataTable pdtb = SQLDBManger.getDbHelper(DbName).Query(sqlcmd).Tables[0];
            // Parses the single count cell. The result set always has one row, so an empty table
            // yields 0 rather than an exception.
            num = int.Parse(pdtb.Rows[0][0].ToString());
            return num;
        }
        /// <summary>
        /// 删除客户端机器码
        /// </summary>
        /// <param name="pcid"></param>
        /// <param name="virualname"></param>
        /// <returns></returns>
        public override bool DelImieInfo(string pcid, string uniqueid, string VirualName, string DbName)
        {
            if (!string.IsNullOrEmpty(VirualName))
            {
                VirualName = "and virname='" + SqlText(VirualName) + "'";
            }
            else
            {
                VirualName = "";
            }
            bool Bool = false;
            // Deletes by uniqueid whether or not the row is marked Deleted. With no virtual
            // directory given, it removes matching rows in every directory.
            string sql = "delete from PELTEZA_ClientInfo where uniqueid='"+SqlText(uniqueid)+"' " + VirualName + "";
            // True only when at least one row was removed.
            Bool = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sql.ToString()) > 0 ? true : false;
            return Bool;
        }
        /// <summary>
        /// Deletes all live rows (Deleted=0) in the given virtual directory, or across all
        /// directories when the name is empty. Rows already marked Deleted are kept. Returns true
        /// only if something was removed.
        /// </summary>
        public override bool DelAllRegisterUser(string VirualName, string DbName)
        {
            if (!string.IsNullOrEmpty(VirualName))
            {
                VirualName = "and virname='" + SqlText(VirualName) + "'";
            }
            else
            {
                VirualName = "";
            }
            bool bool1 = false;
            string strsql = string.Format(@"delete from PELTEZA_ClientInfo where Deleted=0 {0}", VirualName);
            bool1 = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(strsql) > 0 ? true : false;
            return bool1;
        }
        /// <summary>
        /// 客户端程序卸载或停用
        /// </summary>
        /// <param name="Guid"></param>
        /// <param name="deleted"></param>
        /// <param name="VirualName"></param>
        /// <returns></returns>
        public override bool LeavingorRestong(string Guid, string deleted, string VirualName, string DbName)
        {
            if (!string.IsNullOrEmpty(VirualName))
            {
                VirualName = "and virname='" + SqlText(VirualName) + "'";
            }
            else
            {
                VirualName = "";
            }
            // Writes the caller's deleted value verbatim into the Deleted flag instead of a fixed
            // 0 or 1, so the same method both retires a client and restores it. Only live queries
            // elsewhere (Deleted=0) treat a row as registered.
            string sql = "UPDATE PELTEZA_ClientInfo SET Deleted='" + SqlText(deleted) + "' WHERE uniqueid='" + SqlText(Guid) + "' " + VirualName + "";
            int result = SQLDBManger.getDbHelper(DbName).ExecuteSql(sql);
            // Unlike most methods here, this runs through ExecuteSql. It reports true only when at
            // least one row matched the uniqueid and directory.
            return result > 0 ? true : false;
        }
        /// <summary>
        /// Follows the same check-then-overwrite flow as UpdateRegisterData, including returning
        /// true without writing when the uniqueid is already live. It differs in running the update
        /// through ExecuteSql and treating zero affected rows as failure.
        /// </summary>
        public override bool Updatep(string type, string uniqueid, string pcid, string Cusercode, string Company,
            string Sheng, string Shi, string Person, string Tel, string Usercount, string PayFor,
            string banben, string virualname, string DbName)
        {
            string str = "";
            if (!string.IsNullOrEmpty(virualname))
            {
                str = "and virname='" + SqlText(virualname) + "'";
            }
            else
            {
                str = "";
            }
            StringBuilder sb = new StringBuilder();
            bool bl = false;//控制程序走流程  
            string sql = string.Format(@"select count(*) from PELTEZA_ClientInfo
                                                  where uniqueid='{0}' and Deleted=0 {1}", SqlText(uniqueid), str);
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            if (dt.Rows.Count > 0)
            {
                if (int.Parse(dt.Rows[0][0].ToString()) > 0)
                {
                    bl = true;
                }
                else
                {
                    sb.Append("update PELTEZA_ClientInfo set type='" + SqlText(type) + "',uniqueid='" + SqlText(uniqueid) + "',pcid='" + SqlText(pcid) + "',Cusercode='" + SqlText(Cusercode) + "',"
                        + "Company='" + SqlText(Company) + "',Sheng='" + SqlText(Sheng) + "',Shi='" + SqlText(Shi) + "',Person='" + SqlText(Person) + "',Tel='" + SqlText(Tel) + "',"
                        + "Usercount='" + SqlText(Usercount) + "',PayFor='" + SqlText(PayFor) + "',banben='" + SqlText(banben) + "' where virname='" + SqlText(virualname) + "'");
                    // Requires at least one changed row. An update whose virname matches nothing
                    // returns false here, while UpdateRegisterData would return true.
                    bl = SQLDBManger.getDbHelper(DbName).ExecuteSql(sb.ToString())>0 ? true : false;
                }
            }
            return bl;
        }
        #endregion

        #region （智能营销）客户管理客户信息
        /// <summary>
        /// 获取客户列表
        /// </summary>
        /// <param name="name"></param>
        /// <param name="pagesize"></param>
        /// <param name="page"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetCustomer(string name, int pagesize, int page, string parid,string DBName)
        {
            string str = "";
            // A non-numeric parid becomes par_id=NULL through SqlNumber. An empty parid falls back
            // to the inherited Employeid value.
            if (!string.IsNullOrEmpty(parid))
            {
                str = string.Format(" and par_id={0} ",SqlNumber(parid));
            }
            else
            {
                str = string.Format(" and par_id={0} ", Employeid);
            }
            if (!string.IsNullOrEmpty(name))
            {
                // Assigns rather than appends, so a name search drops the par_id condition built
                // above and matches names across all par_id values.
                str = string.Format("and cp_name like '%{0}%'", SqlText(name));
            }
            // page is 1-based. With pagesize 10 and page 3, the subquery takes the top 20 cp_ids
            // in descending order, and the outer query returns the next 10 rows not among them.
            // Page 1 gives TOP (0), which skips nothing. The same filter {0} is applied both
            // inside and outside so the skipped rows and the returned rows come from the same set.
            var sql = string.Format(@"SELECT TOP {1} * FROM base_customer WHERE cp_id NOT IN(SELECT TOP ({1}*({2}-1)) cp_id FROM base_customer WHERE 1=1 {0} ORDER BY cp_id DESC) {0} ORDER BY cp_id DESC", str, pagesize, page);
            DataTable pdtb = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            return pdtb;
        }
        /// <summary>
        /// 采购公海的所有资料
        /// </summary>
        /// <param name="parid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetCustomerAdds(string parid, string DBName)
        {
            string str = "";
            if (!string.IsNullOrEmpty(parid))
            {
                // When parid equals Employeid, the filter becomes exclusion of the par_id equal to
                // the integer value of Forists.Back_UserName rather than a match. Any other parid
                // is matched exactly. An empty parid adds no par_id filter at all.
                if (parid == Employeid)
                {
                    str = str + string.Format(" AND a.par_id!={0} ", (int)Forists.Back_UserName);
                }
                else
                {
                    str = str + string.Format(" AND a.par_id={0} ", SqlNumber(parid));
                }
            }
            // Upper-cases the first character of cp_name_shortname and appends the rest unchanged,
            // for example "abc" is returned as "Abc". Only rows with Cus_DelFgs=0 are read, newest
            // cp_id first.
            string sql = string.Format(@" SELECT cp_id,cp_name,CONCAT(upper(substring(cp_name_shortname,1,1)),
                                                substring(cp_name_shortname,2,LEN(cp_name_shortname))) cp_name_shortname ,cp_phone_people_first cp_person,pastmail
                                                ,cp_mobile_number,cp_addr,recd_cus_date,Pastdate,userNameGroup AS UserName,a.emp_level 
                                                FROM bi_aux_essentialinfocpt a WHERE Cus_DelFgs=0 {0} ORDER BY cp_id DESC ", str);
            DataTable pdtb = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            return pdtb;
        }
        /// <summary>
        /// 读取客户总数
        /// </summary>
        /// <param name="name"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int GetCustomerCount(string name, string parid, string DBName)
        {
            string str = "";
            if (!string.IsNullOrEmpty(parid))
            {
                // Builds the same filter as GetCustomer, including the fallback to Employeid and a
                // name search replacing the par_id condition. This keeps the total consistent with
                // the pages GetCustomer returns.
                str = string.Format(" and par_id={0} ",SqlNumber(parid));
            }
            else
            {
                str = string.Format(" and par_id={0} ", Employeid);
            }
            if (!string.IsNullOrEmpty(name))
            {
                str = string.Format("and cp_name like '%{0}%'", SqlText(name));
            }
            string sql = string.Format(@"SELECT count(*) FROM base_customer WHERE 1=1 {0} ", str);
            // GetFirstCell returns the single count value, which Convert.ToInt32 turns into an
            // int.
            return System.Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(sql));
        }
        /// <summary>
        /// 获取客户退回列表
        /// </summary>
        /// <param name="pagesize"></param>
        /// <param name="page"></param>
        /// <param name="parid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetCustomerBack(int pagesize, int page, string parid, string DBName)
        {
            // Lists returned customers for one par_id, joined to base_customer on cp_id. It
            // excludes short names containing 公海类, rows without a Reason, and rows flagged as
            // deleted in either table. Paging is 1-based like GetCustomer but ordered by
            // back_date. With pagesize 20 and page 2, the subquery lists the 20 newest back_date
            // cp_ids, and the outer TOP 20 then takes the next newest rows outside that list.
            var sql = string.Format(@"select top {1} * from 
            (SELECT bi.cp_id as cp_id, CONCAT(upper(substring(cp_name_shortname,1,1)),
                                                substring(cp_name_shortname,2,LEN(cp_name_shortname))) cp_name_shortname ,cp_phone_people_two cp_person,pastmail 
                                                ,cp_mobile_number,cp_addr,cp_phone_first,back_date,recd_cus_date,Reason,Pastdate,userNameGroup as UserName
            FROM dbo.bi_aux_backcustomer  bi,base_customer bc where bi.cp_id = bc.cp_id and
            cp_name_shortname not like '%公海类%' and Reason is not null and delFgs = 0 and bc.Cus_DelFgs=0 and bc.par_id = {0}
            and bi.cp_id not in(select top ({1} * ({2} - 1)) bi.cp_id from dbo.bi_aux_backcustomer  bi,base_customer bc
            where bi.cp_id = bc.cp_id and cp_name_shortname not like '%公海类%' and bc.par_id = {0} and bc.Cus_DelFgs = 0
            and bi.delFgs = 0 and Reason IS NOT NULL order by back_date desc))                  
            aa order by back_date desc", SqlNumber(parid), pagesize, page);
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }
        /// <summary>
        /// 复品总数
        /// </summary>
        /// <param name="parid">部门ID</param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int GetCustomerCountBack(string parid, string DBName)
        {
            // Counts with the same join and filters as the list in GetCustomerBack, without
            // paging, so it gives that list's total.
            var str = string.Format(@"select count(*) from dbo.bi_aux_backcustomer  bi,base_customer bc where bi.cp_id = bc.cp_id and
                                                        cp_name_shortname not like '%公海类%' and Reason is not null and delFgs = 0 and bc.Cus_DelFgs=0 and bc.par_id = {0}", SqlNumber(parid));
            return System.Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(str));
        }
        #endregion

        #region （智能营销）客户管理调查问卷
        /// <summary>
        /// 获取行业列表
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetIndustryType(string DBName)
        {
            // Only classes whose cla_name contains 客 are returned. All Cla_State values are
            // included.
            string sql = @"SELECT * FROM vip_customer_class WHERE cla_name LIKE '%客%'";
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }
        /// <summary>
        /// 删除行业信息
        /// </summary>
        /// <param name="Nub"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool DelTrade(int Nub, string DBName)
        {
            // Nub is an int, so it is formatted straight into the statement. True only if a row
            // with that cla_id was removed.
            string sql = string.Format(@" DELETE FROM vip_customer_class WHERE cla_id ={0}", Nub);
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0 ? true : false;
        }
        /// <summary>
        /// 添加行业
        /// </summary>
        /// <param name="tradeName"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool AddTrade(string tradeName, string DBName)
        {
            // Looks up an existing class by exact name before inserting, so a name is not added
            // twice.
            string sql = string.Format(@" SELECT * FROM vip_customer_class WHERE cla_name='{0}' ", SqlText(tradeName));
            DataTable dtb = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            if (dtb != null && dtb.Rows.Count > 0)
            {
                // An existing row whose Cla_State is "1" is switched back to state 0 instead of
                // being inserted again. An existing row in any other state makes the add fail with
                // false.
                if (dtb.Rows[0]["Cla_State"].ToString().Equals("1"))
                {
                    string str = string.Format(@"UPDATE vip_customer_class SET Cla_State=0 WHERE Cla_ID={0}", dtb.Rows[0]["Cla_ID"]);
                    return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(str) > 0 ? true : false;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // Only cla_name is supplied. Other columns, including Cla_State, take whatever the
                // table assigns by default.
                string str = string.Format(@" INSERT INTO vip_customer_class (cla_name) VALUES ('{0}')", SqlText(tradeName));
                if (SQLDBManger.getDbHelper(DBName).ExcueNoQuery(str) > 0)
                    return true;
                else
                    return false;
            }

        }
        /// <summary>
        /// 问卷调查
        /// </summary>
        /// <param name="loginId">登录ID</param>
        /// <param name="cusname">查询客户姓名</param>
        /// <param name="nub">查询途径</param>
        /// <param name="pageSize">每页显示记录</param>
        /// <param name="page">每页数</param>
        /// <param name="count">总数</param>
        /// <param name="DBName">数据库名称</param>
        /// <returns></returns>
        public override DataTable GetData(string loginId, string cusname, string nub, int pageSize, int page,
                                          ref int count, string DBName)
        {
            // Each non-empty filter is appended, so the conditions combine with AND. The same
            // clause is used for both the count and the page so the two stay consistent.
            string sqlWhere = "";
            if (!string.IsNullOrEmpty(loginId))
            {
                sqlWhere += string.Format(@" and par_id={0} ", SqlNumber(loginId));
            }
            if (!string.IsNullOrEmpty(cusname))
            {
                // Customer name must match exactly here, whereas GetExcelData matches on a
                // substring.
                sqlWhere += string.Format(@" and cus_name ='{0}' ", SqlText(cusname));
            }
            if (!string.IsNullOrEmpty(nub))
            {
                sqlWhere += string.Format(@" and cus_nub={0} ", SqlNumber(nub));
            }
            string sql = string.Format(@" SELECT * FROM 
                                          (SELECT ROW_NUMBER() OVER(ORDER BY questioner_id DESC) AS rowId,* FROM bi_Customer_Survey WHERE  1=1 {2}) vip WHERE rowId BETWEEN {0} and {1}", (page + 1), (page + pageSize), sqlWhere);
            string sqlCount = string.Format(@" SELECT COUNT(*) FROM bi_Customer_Survey WHERE 1=1 {0}", sqlWhere);
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sqlCount).Tables[0];
            // The total is written to the ref count before the page query runs. Callers therefore
            // get the count even if they ignore the returned table.
            count = System.Int32.Parse(dt.Rows[0][0].ToString());
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }
        /// <summary>
        /// 往生成Excel里添入数据
        /// </summary>
        /// <param name="loginId"></param>
        /// <param name="cusname"></param>
        /// <param name="nub"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetExcelData(string loginId, string cusname, string nub, string DBName)
        {
            string sqlWhere = "";
            if (!string.IsNullOrEmpty(loginId))
            {
                sqlWhere += string.Format(@" and par_id={0} ", SqlNumber(loginId));
            }
            if (!string.IsNullOrEmpty(cusname))
            {
                // A name containing "script" in any letter case, or "delete" in lower case only,
                // returns an empty table without querying. The second check has no IgnoreCase, so
                // "DELETE" passes through.
                if (System.Text.RegularExpressions.Regex.IsMatch(cusname, "script", System.Text.RegularExpressions.RegexOptions.IgnoreCase)
                    || System.Text.RegularExpressions.Regex.IsMatch(cusname, "delete"))
                    return new DataTable();
                sqlWhere += string.Format(@" and cus_name like '%{0}%' ", SqlText(cusname));
            }
            if (!string.IsNullOrEmpty(nub))
            {
                sqlWhere += string.Format(@" and cus_nub={0} ", SqlNumber(nub));
            }
            // No paging: every matching survey row is returned, numbered by rowId in descending
            // questioner_id order for the spreadsheet.
            string sql = string.Format(@" SELECT ROW_NUMBER() OVER(ORDER BY questioner_id DESC) AS rowId ,* FROM bi_Customer_Survey where 1=1 {0} ", sqlWhere);
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            return dt;
        }
        /// <summary>
        /// 获取客户名字
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetCusName(string DBName)
        {
            // Returns each distinct non-null cus_name from survey rows whose cus_nub holds the
            // literal text 编号.
            string str = @"SELECT DISTINCT cus_name FROM dbo.bi_Customer_Survey WHERE cus_nub ='编号' AND cus_name IS NOT NULL";
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(str).Tables[0];
            return dt;
        }
        #endregion
    }
}
