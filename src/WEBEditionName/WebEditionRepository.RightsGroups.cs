/*
 * Provides database reads and writes for photos, staff import, supplier links, phone-sales
 * binding, rights groups and price rights, each against the database that
 * `DBManager.SQLDBManger.getDbHelper(DBName)` returns for the given name. Every method builds SQL
 * text by concatenation and escapes each quoted value through `ToSqlText`. Rights groups live in
 * `vipuserlimit`, their item rows in `vipuserlimitgroup`, and per-user grants in
 * `vipuserrelation`. `AddLimitGroup` and `DelLimitGroup` keep the first two tables in step.
 * `AddFastSetRightsGroup` only returns SQL, which the caller must pass to
 * `UpdateFastSetRightsGroup` to run.
 */
using System;
using System.Data;
using System.Text;

namespace DBUtility.WEBEditionName
{

    /// <summary>
    /// 公共数据操作方法
    /// </summary>
    public partial class WebEditionRepository : BaseWEBEditionName
    {
        /// <summary>
        /// 删除商品图片信息
        /// </summary>
        /// <param name="ptypeid">商品ID</param>
        /// <param name="count">删除数量</param>
        /// <param name="DBName">数据库名</param>
        /// <returns>删除数量</returns>
        public override int DeleteCommoditiesPhotoes(string ptypeid,string count,string DBName)
        {
            // The number of newest photos to delete, parsed from `count`. `count` also carries the
            // mode words checked further down; those don't parse, so no delete runs in that case.
            int limit;
            // Holds the result of the delete. Only the paths that stop early return it.
            int n = 0;
            if (int.TryParse(count, out limit) && limit >= 0)
            {
                // Keeps the `limit` rows with the highest IDs for this `ptypeid` and deletes them.
                // For example, `count` "3" removes the three newest photos, and `count` "0"
                // removes none.
                StringBuilder strSql = new StringBuilder().Append("delete from vch_photo where ID in(select id from(select ID from  vch_photo where ptypeid='").Append(ToSqlText(ptypeid)).Append("' order by id desc limit 0,").Append(limit).Append(")as a)");
                n = DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
            }
            StringBuilder strSql2 = new StringBuilder().Append("select Path from  vch_photo where ptypeid='").Append(ToSqlText(ptypeid)).Append("'");
            // Counts the photos left after the delete. Only this row count is used; the `Path`
            // values are not read.
            int count2 = DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql2.ToString()).Tables[0].Rows.Count;
            StringBuilder strSql3 = new StringBuilder();
            // With exactly two photos left, the mode word in `count` chooses the statement.
            // "admin,user1,FastSet" inserts a new small-photo row, "ALL" updates the existing one,
            // and any other text, including a number, returns the delete result.
            if (count2==2)
            {
                if (count == "admin,user1,FastSet")
                {
                    strSql3.Append("insert into commodities_smallphoto(ptypeid,smallphoto)values('").Append(ToSqlText(ptypeid)).Append("',(select top 1 Path from vch_photo where ptypeid='").Append(ToSqlText(ptypeid)).Append("'))");
                }
                else if (count == "ALL") {
                    strSql3.Append("update commodities_smallphoto set smallphoto=(select top 1 Path from vch_photo where vch_photo.ptypeid=commodities_smallphoto.ptypeid) where ptypeid='").Append(ToSqlText(ptypeid)).Append("'");
                }
                else
                {
                    return n;
                }
            }else if (count2 == 1)
            {
                // With exactly one photo left, its `Path` is copied straight into
                // `commodities_smallphoto`.
                strSql3.Append("insert into commodities_smallphoto(ptypeid,smallphoto) select ptypeid,Path from vch_photo where ptypeid='").Append(ToSqlText(ptypeid)).Append("'");
            }
            else
            {
                // With zero photos, or three or more, nothing is written to
                // `commodities_smallphoto`.
                return n;            
            }
            // On these paths the method returns the result of the small-photo statement, not the
            // delete result.
            return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql3.ToString());
        }

        /// <summary>
        /// 判断是否标库取货
        /// </summary>
        /// <param name="DBName">数据库名称</param>
        /// <returns>返回数据（取货方式值为标库取货，则返回1，取货方式值为非标库取货或者为空，则返回空）</returns>
        public override string IsStockStandards(string DBName)
        {
            string sql = "select value, sortid from config where sortid=5 and name ='QHFS'";
            DataTable dt = DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            // Only the first matching config row is read. With no row, an empty string is
            // returned.
            if (dt.Rows.Count > 0)
            {
                return dt.Rows[0]["value"].ToString();
            }
            else
                return "";
        }
        /// <summary>
        /// 设置业务员对应供应商
        /// </summary>
        /// <param name="btypeid">往来单位ID</param>
        /// <param name="fullname">往来单位名称</param>
        /// <param name="DBName">数据库名</param>
        public override int SetProducer(string btypeid, string fullname, string DBName)
        {
            // Appends a segment to the `admin` employee's `fullname`. For example, fullname "X"
            // with `btypeid` "B1" and name "N" becomes "X;B1,N:yyyy-mm-dd;". The `not like` test
            // skips the update when the name already appears. The `exists` test limits it to a
            // business unit whose classid is 'Producer' and whose isstop is 0.
            StringBuilder strSql = new StringBuilder().Append("update employee set fullname=CONCAT(CONCAT(fullname,';'),'").Append(ToSqlText(btypeid)).Append(",").Append(ToSqlText(fullname)).Append(":',date_format(NOW(),'%Y-%m-%d'),';') where id='admin' and fullname not like '%").Append(ToSqlText(fullname)).Append("%' and exists(select 1 from bat_businessunit where id='").Append(ToSqlText(btypeid)).Append("' and classid='Producer' AND isstop=0)");
            return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }
 
        /// <summary>
        /// 职员导入接口并返回数量及业务员名称（覆盖之前业务员信息）
        /// </summary>
        /// <param name="DBName">数据库名</param>
        /// <param name="fullName">返回业务员名称（多个“,”分开）</param>
        /// <param name="etypeid">导入的职员ID（多个electtypeid，electtypeidtype;，符号分开）</param>
        /// <returns>导入职员数量</returns>
        public override int PLImportEmploee(string DBName, ref string fullName, string etypeid)
        {
            #region 经办人的ID，经办人类型
            // Collects one `B.id='…' or ` term per requested employee. The select below ends this
            // with `1=2`, so an empty list matches no rows.
            string etypeidtype = string.Empty;
            if (!string.IsNullOrEmpty(etypeid))
            {
                // The entries are split on ';' with empty parts dropped, and only the part before
                // the first ',' is used as the ID. For example, "E1,t;E2,t;" gives the IDs E1 and
                // E2.
                string[] Employeeids =  etypeid.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < Employeeids.Length; i++)
                {
                    string id = Employeeids[i].Split(',')[0];
                    // The ID "user1" is looked up as employee '0' instead of under its own text.
                    if (id.Equals("user1"))
                    {
                        etypeidtype = etypeidtype + string.Format("B.id='{0}' or ", 0);
                    }
                    else
                    {
                        if (i == 0)
                        {
                            etypeidtype = etypeidtype + string.Format("B.id='{0}' or ", ToSqlText(id));
                        }
                        else
                        {
                            etypeidtype = etypeidtype + string.Format("B.id='{0}' or ", ToSqlText(id));
                        }
                    }
                }
            }
            #endregion
            
            // For the input above, the query is `where (B.id='E1' or B.id='E2' or 1=2)`.
            string strWhere = string.Format(" select B.id,B.shortnumber,B.fullname,B.PhoneNumber from employee B where ({0} 1=2)", etypeidtype);
            DataTable dt = DBManager.SQLDBManger.getDbHelper(DBName).Query(strWhere).Tables[0];
            int count = 0;
            if (dt.Rows.Count > 0)
            {
                DataTable dtfulName = new DataTable();
                strWhere = string.Empty;
                string etype = string.Empty;
                for (int i = 0; i < dt.Rows.Count; i++)  //业务员数量
                {
                    // Checks whether this employee is `admin` itself or is linked to `admin` in
                    // `vipuserrelation`.
                    string strWhere1 = "select fullname from Employee where (id in(select empl_id from vipuserrelation where user_id='admin') or id='admin') and id='" + ToSqlText(dt.Rows[i]["id"].ToString()) + "'";
                    dtfulName =DBManager.SQLDBManger.getDbHelper(DBName).Query(strWhere1).Tables[0];
                    if (dtfulName.Rows.Count > 0)
                    {
                        // `fullName` is appended to, so whatever the caller passed in stays at the
                        // front. Only linked employees are added to it.
                        fullName = fullName + dt.Rows[i]["fullname"].ToString() + ",";//返回业务员名称
                        // Linked employees get the marker `id,1` in `existvip`. Others get just
                        // their ID.
                        etype = dt.Rows[i]["id"].ToString() + ",1";
                    }
                    else etype = dt.Rows[i]["id"].ToString();
                    #region 更新语句
                    // Two UPDATE statements are added per employee, and the whole batch runs once
                    // at the end. The first rewrites the employee rows whose `existvip` equals the
                    // marker.
                    strWhere = strWhere + "UPDATE employee set vedit=' ', existvip='" + ToSqlText(etype) + "', fullname='" + ToSqlText(dt.Rows[i]["fullname"].ToString()) + "',sex='男', phone='" + ToSqlText(dt.Rows[i]["PhoneNumber"].ToString()) + "', vipleveid='GA' WHERE existvip='" + ToSqlText(etype) + "';";
                    // This statement runs for every employee and writes to the `admin` row each
                    // time. Because the batch runs in order, `admin` ends up holding the last
                    // employee's marker.
                    strWhere = strWhere + "UPDATE employee set existvip='" + ToSqlText(etype) + "',vipleveid='GA',vedit='" + DateTime.Now.ToString("yyyy-MM-dd") + "' WHERE id='admin';";
                    #endregion
                }
                // Removes the trailing comma that the loop added.
                if (!string.IsNullOrEmpty(fullName)) fullName = fullName.Remove(fullName.Length - 1, 1);//去除末尾分隔符
                int executeOK = DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strWhere);
                // The return value is the number of employees the select found, not the number of
                // rows the batch changed.
                count = dt.Rows.Count;
            }
            return count;
        }

        /// <summary>
        /// 判断用户操作权限
        /// </summary>
        /// <param name="DBName">数据库名</param>
        /// <returns>返回可操作权限</returns>
        public override string IsUserPower(string DBName)
        {
            string sql = "SELECT c.value FROM config c WHERE c.sortid=3 AND c.name='QXSJGF'";
            // Returns what `sqltoname` gives for column 0 of the `QXSJGF` config row under sortid
            // 3.
            return DBManager.SQLDBManger.getDbHelper(DBName).sqltoname(sql,0);
        }
        /// <summary>
        /// 判断用户登录名属于分组及权限
        /// </summary>
        /// <param name="loginid">用户登录名</param>
        /// <param name="DBName">数据库名</param>
        /// <returns>返回用户登录名属于分组及权限（单据权限相关）</returns>
        public override DataTable IsUserLimit(string loginid, string DBName)
        {
            // Returns every `vipuserrelation` row whose `user_id` is the login name. Callers read
            // the group and rights values from these rows.
            string sql = "SELECT * FROM vipuserrelation WHERE user_id='"+ ToSqlText(loginid)+"'";
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }
        /// <summary>
        /// 获取微联通用户权限列表
        /// </summary>
        /// <param name="DBName">数据库名</param>
        /// <returns>微联通用户权限列表</returns>
        public override DataTable GetRALMEVELUserRightsList(int page, int pagesize, ref int count, string DBName)
        {
            // Uses the same join as the page query below. It keeps only employees that appear in
            // `vipuserrelation` and have a matching `viplevel`, so the total matches the listed
            // rows.
            string strsql = "select count(1) from vipuserrelation A inner join ( SELECT e.id, e.fullname, vl.fullname AS leveName FROM Employee e INNER JOIN (SELECT DISTINCT empl_id FROM vipuserrelation) vu  ON e.id = vu.empl_id INNER JOIN viplevel vl ON e.vipleveid = vl.id)B  on A.empl_id=B.id";
            count = (int)DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(strsql);
            StringBuilder sb = new StringBuilder();
            // `page` goes straight into `offset`, so callers pass a row offset, not a page number.
            // For example, pagesize 20 and page 40 return rows 41 to 60.
            sb.Append(string.Format("select A.*,B.fullname as empl_name,B.leveName from vipuserrelation A inner join ( SELECT e.id, e.fullname, vl.fullname AS leveName FROM Employee e INNER JOIN (SELECT DISTINCT empl_id FROM vipuserrelation) vu  ON e.id = vu.empl_id INNER JOIN viplevel vl ON e.vipleveid = vl.id)B  on A.empl_id=B.id " +
                    "ORDER BY A.user_id ,limitvalue limit {0} offset {1}", pagesize, page));
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }
        /// <summary>
        /// Lists users from the `[user]` table of the database named by `typeid`. The name is
        /// quoted with `QuoteSqlIdentifier`, and `SubFIDBName` from that database is applied to
        /// each ID. When `VirualName` is not empty, the list is filtered to IDs containing it.
        /// </summary>
        public override DataTable GetisstopUserRegister(string typeid, string VirualName, string DBName)
        {
            string StrWheres = "";
            if (!string.IsNullOrEmpty(VirualName))
            {
                StrWheres = " where ( a.id like N'%" + ToSqlText(VirualName) + "%') ";
            }
            else
            {
                StrWheres = string.Format("");
            }

            string sql = "SELECT " + QuoteSqlIdentifier(typeid) + ".dbo.SubFIDBName(a.id) AS id,exp1,phone,realname " +
                                " FROM " + QuoteSqlIdentifier(typeid) +".dbo.[user]a "+ StrWheres + " order by a.id";
          DataTable dt = DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
          return dt;
        }
        /// <summary>
        /// 绑定电销人员
        /// </summary>
        /// <param name="loginid">用户ID</param>
        /// <param name="guid">电话销售ID</param>
        /// <param name="DBName">数据库名</param>
        /// <returns>返回是否绑定成功</returns>
        public override bool updateBindingPnoneMode(string loginid, string guid, string DBName)
        {
            // Stores the phone-sales ID in the user's `exp1` column. The method reports success
            // when `ExcueNoQuery` returns a value above zero.
            string sql = "update [user] set exp1='" + ToSqlText(guid) + "' where id='" + ToSqlText(loginid) + "'";
            return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }
        /// <summary>
        /// 解除电销人员绑定
        /// </summary>
        /// <param name="loginid">用户ID</param>
        /// <param name="DBName">数据库名</param>
        /// <returns>返回是否解绑成功</returns>
        public override bool delBindingPnoneMode(string loginid, string DBName)
        {
            // Unbinding clears `exp1` to an empty string rather than deleting the user row.
            string sql = "update [user] set exp1='' where id='" + ToSqlText(loginid) + "'";
            return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }
 
 

        /// <summary>
        /// 获取微联通用户分组列表
        /// </summary>
        /// <param name="DBName">数据库名</param>
        /// <returns>微联通用户分组列表</returns>
        public override DataTable GetRightsGroup(string DBName,int pagesize,int page,ref int count)
        {
            // `page` is again used as the row offset. The row query reads every `vipuserlimit`
            // row.
            string strsql = string.Format("select * from vipuserlimit limit {0} offset {1}", pagesize, page);
            // The total counts only groups whose limittype is '类型1'.
            string strsqlCount = string.Format("select count(1) from vipuserlimit where  limittype='类型1'");
            count = (int)DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(strsqlCount);
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(strsql).Tables[0];
        }

        /// <summary>
        /// 通过分组编码查寻权限表
        /// </summary>
        /// <param name="count">返回数据个数</param>
        /// <param name="strWhere">查询条件</param>
        /// <param name="DBName">数据库名</param>
        /// <returns>分组对应的权限表</returns>
        public override DataTable GetRALMEVELRightsSetting(int page, int pagesize, ref int count, string strWhere, string DBName)
        {

            // `strWhere` is placed into the SQL as it is, without escaping, so it must be a
            // complete condition. Both the count and the page query use it.
            string strsql = "select count(1) from vipuserlimit where " + strWhere;
            count = (int)DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(strsql);
            StringBuilder sb = new StringBuilder();
            sb.Append(string.Format(" select * from vipuserlimit where " + strWhere + " order by limitcode ,limitvalue limit {0} offset {1}", pagesize, page));
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }
        /// <summary>
        /// 判断分组编号和分组名称是否已经存在
        /// </summary>
        /// <param name="limitCode">分组编号</param>
        /// <param name="limitName">分组名称</param>
        /// <param name="DBName">数据库名称</param>
        /// <returns>返回数据（存在返回true，不存在返回false）</returns>
        public override bool ExistLimitGroup(string limitCode, string limitName, string DBName)
        {
            // Returns true when any group already uses either the code or the name.
            string sql = string.Format("SELECT 1 FROM vipuserlimit WHERE limitcode='{0}' OR limitname='{1}' limit 1",ToSqlText(limitCode),ToSqlText(limitName));
            return (int)DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(sql) > 0;
        }
        /// <summary>
        /// 编辑限制组
        /// </summary>
        /// <param name="LimitId">分组ID</param>
        /// <param name="limitCode">分组编码</param>
        /// <param name="limitName">分组名称</param>
        /// <param name="comment">备注</param>
        /// <param name="DBName">数据库名称</param>
        /// <returns>返回修改是否成功</returns>
        public override bool EditLimitGroup(string LimitId, string limitCode, string limitName,string comment, string DBName)
        {
            // Overwrites the code, name and comment of the group with this ID. It does not check
            // for duplicates; `ExistEditLimitGroup` does that.
            string sql = string.Format("update vipuserlimit set limitcode='{0}',limitname='{1}'," +
                "comment='{2}' where id='{3}'", ToSqlText(limitCode), ToSqlText(limitName), ToSqlText(comment), ToSqlText(LimitId));
            return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }

        /// <summary>
        /// 删除权限分组
        /// </summary>
        /// <param name="id">分组ID</param>
        /// <param name="DBName">数据库名称</param>
        /// <returns>操作是否成功</returns>
        public override bool DelLimitGroup(string id, string DBName)
        {
            string sql = string.Format("delete from vipuserlimit where id='{0}'", ToSqlText(id));
            int res = DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
            // The group's items in `vipuserlimitgroup` are deleted only when the group row itself
            // was removed. The result of that second delete is not checked, so any first-step
            // success returns true.
            if (res > 0)
            {
                sql = string.Format("delete from vipuserlimitgroup where limitid='{0}'", ToSqlText(id));
                int res2 = DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取微联通权限树状列表
        /// </summary>
        /// <param name="DBName">数据库名称</param>
        /// <returns>返回微联通权限树状表</returns>
        public override DataTable GetRALMEVELMobileTreeList(string DBName)
        {

            StringBuilder sb = new StringBuilder();
            // The two branches of the union together cover items whose `limitcode` is present in
            // `vipuserlimit` and items whose code is not. `union` also drops duplicate rows. The
            // rows are ordered by grouptype, descending, and then by id.
            sb.Append("select * from vipuserlimitgroup where limitcode not in(select limitcode from vipuserlimit)" +
                " union select * from vipuserlimitgroup where limitcode  in(select limitcode from vipuserlimit)" +
                " order by grouptype desc,id asc ");
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }
        /// <summary>
        /// 添加限制组
        /// </summary>
        public override bool AddLimitGroup(string limitCode, string limitName, string comment,string DBName)
        {
            // New groups are created with bcheck 0 and limittype '类型1'. `createdate` is written
            // with `DateTime.Now.ToString()`, so its format follows the current culture.
            string sql = string.Format("insert into vipuserlimit(limitcode,limitname,bcheck,comment,limittype,createdate) values('{0}','{1}',0,'{2}','类型1','{3}')", ToSqlText(limitCode), ToSqlText(limitName), ToSqlText(comment), DateTime.Now.ToString());
            bool res = DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
            if (res)
            {
                // Copies the new group into `vipuserlimitgroup` by matching `limitcode`, with
                // grouptype '内容'. Every `vipuserlimit` row with that code gets copied, so
                // `ExistLimitGroup` is expected to run first. The method returns the result of
                // this insert.
                sql = string.Format("insert into vipuserlimitgroup(limitid,grouptype,ischeck,limitcode,limitname,limittype) select id,'内容',0,limitcode,limitname,limittype from vipuserlimit where limitcode='{0}'", ToSqlText(limitCode));
                return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
            }
            return res;
        }
        /// <summary>
        /// 判断限制组编号和名称是否已经存在
        /// </summary>
        /// <param name="LimitId">限制组ID</param>
        /// <param name="limitCode">编号</param>
        /// <param name="limitName">名称</param>
        /// <param name="DBName">数据库名称</param>
        /// <returns>返回数据（存在返回true，不存在返回false）</returns>
        public override bool ExistEditLimitGroup(string LimitId, string limitCode, string limitName, string DBName)
        {
            // Works like `ExistLimitGroup`, but skips the group's own ID, so saving a group
            // without changing its code or name is not seen as a clash.
            string sql = string.Format("SELECT 1 FROM vipuserlimit WHERE (limitcode='{0}' OR limitname='{1}') AND id<>'{2}' limit 1", ToSqlText(limitCode), ToSqlText(limitName),ToSqlText(LimitId));
            return (int)DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(sql) > 0;
        }
 

        /// <summary>
        /// 获取微联通权业务员树状列表 
        /// </summary>
        /// <param name="DBName">数据库名称</param>
        /// <returns>返回微联通业务员树状表</returns>
        public override DataTable GetRALMEVELServTreeList(string DBName)
        {
            // Lists employees that have at least one `vipuserrelation` row and a `viplevel`,
            // sorted by level name and then by full name.
            string strsql = "SELECT e.id, e.fullname ,vl.name as leveName FROM Employee e INNER JOIN (SELECT DISTINCT empl_id FROM vipuserrelation) vu ON e.id = vu.empl_id INNER JOIN viplevel vl ON e.vipleveid = vl.id order by vl.name,e.fullname";
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(strsql).Tables[0];
        }
        /// <summary>
        /// 获取快速设置权限分组列表
        /// </summary>
        /// <param name="DBName">数据库名</param>
        /// <returns>快速设置权限分组列表</returns>
        public override DataTable GetFastSetRightsGroup(string DBName)
        {
            // Only groups of type '权限组' or '所属组' are offered for quick setting.
            string strsql = "select * from vipuserlimit where limittype in('权限组','所属组')";
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(strsql).Tables[0];
        }
        /// <summary>
        /// 根据权限组Id获取权限信息
        /// </summary>
        /// <param name="id">权限组Id</param>
        /// <param name="DBName">数据库名</param>
        /// <returns>权限信息列表</returns>
        public override DataTable GetRightsByRightsGroupId(string id, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // Returns the item rows of one group, sorted by limitcode and then limitvalue.
            sb.Append(string.Format("select * from vipuserlimitgroup where limitid='{0}' order by limitcode ,limitvalue", ToSqlText(id)));
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }
        /// <summary>
        /// 返回快速设置权限组权限的SQL语句
        /// </summary>
        /// <param name="userid">用户ID</param>
        /// <param name="limitType">分组类型</param>
        /// <param name="limitValue">业务员ID</param>
        /// <returns>SQL语句</returns>
        public override string AddFastSetRightsGroup(string userid, string limitType, string limitValue)
        {
            StringBuilder sb = new StringBuilder();
            // For type '权限组', every item of the group is granted. For any other type, only items
            // with a matching limittype are granted. In both cases the single-row derived table
            // `u` supplies the user ID for each copied row, and the group ID is stored in
            // `empl_id`.
            if (limitType == "权限组")
            {
                sb.Append("insert into vipuserrelation(limitvalue,empl_id,user_id) select g.limitvalue,g.limitid,u.uid from (select * from vipuserlimitgroup where limitid='" + ToSqlText(limitValue) + "') g,(select '" + ToSqlText(userid) + "' as uid) u;");
            }
            else
            {
                sb.Append("insert into vipuserrelation(limitvalue,empl_id,user_id) select g.limitvalue,g.limitid,u.uid from (select * from vipuserlimitgroup where limitid='" + ToSqlText(limitValue) + "') g,(select '" + ToSqlText(userid) + "' as uid) u where g.limittype='" + ToSqlText(limitType) + "'");
            }
            // The SQL is returned without being run. `UpdateFastSetRightsGroup` runs it.
            return sb.ToString();
        }
        /// <summary>
        ///  执行指定数据库语句，返回对数据库影响条数。
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <param name="DBName">数据库名</param> 
        public override int UpdateFastSetRightsGroup(string sql, string DBName)
        {
            // Runs the caller's SQL text exactly as given.
            return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
        }
        /// <summary>
        /// 通过业务员Id查询其价格权限
        /// </summary>
        /// <param name="userid">业务员Id</param>
        /// <param name="DBName">数据库名</param>
        /// <returns>数据表</returns>
        public override DataTable GetRALMEVELPriceRightsList(string userid, string DBName)
        {
            // Lists every '价格权限' entry in `viplimit`. `ischeck` is 1 when the ID matches a grant,
            // either as `empl_id` or as `user_id`, that joins to a `vipuserlimitgroup` row through
            // `userlimit_autoid`. Otherwise it is 0.
            string strsql = "SELECT a.id,a.fullname,(CASE WHEN b.limitvalue is NULL THEN 0 ELSE 1 END) as ischeck FROM viplimit a LEFT JOIN (Select a.empl_id, a.limitvalue, a.limittype From vipuserrelation a INNER JOIN vipuserlimitgroup b On a.userlimit_autoid = b.id " +
                "WHERE (a.empl_id ='"+ ToSqlText(userid) + "' or a.user_id ='" + ToSqlText(userid) + "') and a.limittype='价格权限') b ON a.id = b.limitvalue where a.limittype = '价格权限'";
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(strsql).Tables[0];
        }
        /// <summary>
        /// 根据价格编号，业务员Id，操作类型，修改价格权限
        /// </summary>
        /// <param name="userid">用户Id</param>
        /// <param name="pricetypeid">价格类型编号</param>
        /// <param name="pricetypename">价格类型名称</param>
        /// <param name="operation">操作类型</param>
        /// <returns>成功修改数据量</returns>
        public override int UpdateRALMEVELPriceRights(string userid, string pricetypeid, string pricetypename, string operation, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // Only the exact text "insert" adds a grant. Any other value for `operation` deletes
            // the grant.
            if (operation == "insert")
            {
                sb.Append("insert into vipuserrelation(empl_id,limitvalue,curvalue,limittype) values('" +
                    ToSqlText(userid) + "','" + ToSqlText(pricetypeid) + "','" + ToSqlText(pricetypename) + "','价格权限')");
            }
            else
            {
                sb.Append("delete from vipuserrelation where empl_id='" + ToSqlText(userid) + "' and limitvalue='" + ToSqlText(pricetypeid) + "'" +
                    "and limittype='价格权限'");
            }
            return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
        }

        /// <summary>
        /// Doubles every single quote so the value stays inside a '…' SQL literal. For example,
        /// ab'c becomes ab''c. A null input returns null, and appending null adds nothing to the
        /// SQL text.
        /// </summary>
        private static string ToSqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
