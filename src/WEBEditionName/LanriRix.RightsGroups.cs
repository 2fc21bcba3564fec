/*
 * Builds SQL text and runs it through the helper that SQLDBManger.getDbHelper returns for the
 * given DBName. It covers product pictures, brand and salesperson renaming, user permission
 * lookups and permission-group upkeep. The methods share no state, and caller values placed inside
 * quotes first pass through EscapeSqlLiteral. Parameters such as strWhere, id and userid are
 * spliced in as raw SQL fragments, so the caller must pass complete, valid conditions. Paged
 * queries take a zero-based row offset plus a page size and fill a ref count from a separate
 * count(*) query. AddFastSetRightsGroup only builds an update, which UpdateFastSetRightsGroup
 * later executes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using Model;
using DBUtility.DBManager;


namespace DBUtility.WEBEditionName
{
    public partial class LanriRix : BaseWEBEditionName
    {
        /// <summary>
        /// 删除商品多图
        /// </summary>
        /// <param name="ptypeid"></param>
        /// <param name="count"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int DeleteCommoditiesPhotoes(string ptypeid, string count, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // The picture reference on the product row is cleared first. Its affected-row count is
            // what the method returns whenever the TTypePicture step below is skipped.
            strSql.Append("update TPType set spic0='' where typeid='" + EscapeSqlLiteral(ptypeid) + "' and count='" + EscapeSqlLiteral(count) + "' ");
            int num = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());

            StringBuilder strSql3 = new StringBuilder();
            strSql3.Append("select ppic from TTypePicture where ptypeid='" + EscapeSqlLiteral(ptypeid) + "'");
            // Only the number of picture rows for the product matters here; the ppic values
            // themselves are not read.
            int countGuid2 = SQLDBManger.getDbHelper(DBName).Query(strSql3.ToString()).Tables[0].Rows.Count;
            StringBuilder strSql2 = new StringBuilder();
            // With exactly two pictures, the slots are count 0 and count 1. Any other count value
            // leaves the picture table untouched.
            if (countGuid2 == 2)
            {
                if (count == "0")
                {
                    // Deleting slot 0 copies slot 1's picture into slot 0. Slot 1 keeps its value,
                    // so both rows end up holding the same path.
                    strSql2.Append("update TTypePicture set ppic=(select ppic from TTypePicture where ptypeid='" + EscapeSqlLiteral(ptypeid) + "' and count='1') where ptypeid='" + EscapeSqlLiteral(ptypeid) + "' and count=0");//存图地址
                }
                else if (count == "1")
                {
                    // Deleting slot 1 just blanks it, and slot 0 stays as it was.
                    strSql2.Append("update TTypePicture set ppic='' where ptypeid='" + EscapeSqlLiteral(ptypeid) + "' and count=1");//存图地址
                }
                else
                {
                    return num;
                }
            }
            else if (countGuid2 == 1)//只有一张图时不能删除
            {
                // Assigning ppic to itself leaves the only picture unchanged. The update still
                // reports its matched rows, so the caller gets a non-zero result.
                strSql2.Append("update TTypePicture set ppic=ppic where ptypeid='" + EscapeSqlLiteral(ptypeid) + "' and count=0");//存图地址
            }
            else
            {
                // With zero pictures, or more than two, only the product-row update above has run.
                return num;
            }

            // When the picture step runs, its affected-row count replaces the one from the first
            // update.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql2.ToString());//执行删除多图
        }
        /// <summary>
        /// 当前系统为编辑指标集
        /// </summary>
        /// <returns></returns>
        public override string IsStockStandards(string DBName)
        {
            string strSql = "select val from IInter where id=9";
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
            // Returns the val column of the first matching row, or "" when IInter has no row with
            // id 9.
            if (dt.Rows.Count > 0)
            {
                return dt.Rows[0]["val"].ToString();
            }
            return "";
        }

        /// <summary>
        /// 重命名品牌名称
        /// </summary>
        /// <param name="btypeid"></param>
        /// <param name="fullname"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int SetProducer(string btypeid, string fullname,string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // The id is converted into a SQL int variable, so SQL Server rejects a non-numeric
            // btypeid. The new name is written to TBType.fullname and to both name columns of
            // IBrand.
            strSql.Append("declare @btypeid int='" + EscapeSqlLiteral(btypeid) + "';" +
                          "update TBType set fullname=N'" + EscapeSqlLiteral(fullname) + "' where btypeid=@btypeid;" +
                          "update IBrand set fullname=N'" + EscapeSqlLiteral(fullname) + "',shortname=N'" + EscapeSqlLiteral(fullname) + "' where btypeid=@btypeid");

            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        /// <summary>
        /// 重新命名负责人（销售员）名称
        /// </summary>
        /// <param name="DBName"></param>
        /// <param name="fullName"></param>
        /// <param name="etypeid"></param>
        /// <returns></returns>
        public override int PLImportEmploee(string DBName, ref string fullName, string etypeid)
        {
            string sqltxt = string.Empty;

            // Each ';'-separated entry of etypeid contributes its text before the first ',' as a
            // btypeid to exclude. For example, "5,a;7,b" adds " and (btypeid!='5') and
            // (btypeid!='7')".
            if (!string.IsNullOrEmpty(etypeid))
            {
                string[] ids = etypeid.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < ids.Length; i++)
                {
                    string btypeid = ids[i].Split(',')[0];
                    // An entry whose id is the marker "\r\n1" (the suffix appended below) adds an
                    // exclusion of btypeid '0' instead of its own id.
                    if (btypeid == "\r\n1")
                    {
                        sqltxt += string.Format(" and ((btypeid!='0') And (btypeid!='{0}'))", 0);
                    }
                    else
                    {
                        //如果第一次循环
                        if (i == 0)
                        {
                            sqltxt += string.Format(" and (btypeid!='{0}')", EscapeSqlLiteral(btypeid));
                        }
                        else
                        {
                            sqltxt += string.Format(" and (btypeid!='{0}')", EscapeSqlLiteral(btypeid));
                        }
                    }
                }
            }

            // Groups the remaining brands by id and names. The having clause keeps every group,
            // since each group has at least one row.
            string sql = string.Format(@"select count(*)as num ,btypeid,fullname,shortname from ibrand where 1=1 {0} group by btypeid,fullname,shortname  having count(*)>0", sqltxt);

            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            //数量大于0 替换掉
            int length = 0;
            if (dt.Rows.Count > 0)
            {
                // All statements are collected into sql and sent in one batch after the loop, and
                // nothing runs when no brand remains.
                DataTable table = new DataTable();
                sql = string.Empty;
                string btypeid1 = string.Empty;
                for (int j = 0; j < dt.Rows.Count; j++)
                {
                    string sql1 = "select * from bclass where btypeid='" + EscapeSqlLiteral(dt.Rows[j]["btypeid"].ToString()) + "'";
                    table = SQLDBManger.getDbHelper(DBName).Query(sql1).Tables[0];
                    // Brands that also have rows in bclass have their name appended to fullName
                    // and their id suffixed with "\r\n1". That suffixed id is used both in
                    // letterview and in the where clause of the updates.
                    if (table.Rows.Count > 0)
                    {
                        fullName = fullName + dt.Rows[j]["fullname"].ToString() + ";";
                        btypeid1 = dt.Rows[j]["btypeid"].ToString() + ("\r\n1");
                    }
                    else btypeid1 = dt.Rows[j]["btypeid"].ToString();
                    #region 重名处理
                    string[] list = new string[] { sql, " update ibrand set letterview='", EscapeSqlLiteral(btypeid1), "|", EscapeSqlLiteral(dt.Rows[j]["fullname"].ToString()), "', shortname='", EscapeSqlLiteral(dt.Rows[j]["shortname"].ToString()), "' where btypeid='", EscapeSqlLiteral(btypeid1), "';" };
                    sql = string.Concat(list);
                    // The cutoff is the current local time formatted as text, so only rows
                    // archived earlier than the moment this statement is built get getdate().
                    string[] timeList = new string[] { sql, " update ibrand set archivetime=getdate() where btypeid='", EscapeSqlLiteral(btypeid1), "' and archivetime<'", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), "';" };
                    sql = string.Concat(timeList);
                    #endregion
                }
                // Drops the last character, which is the trailing ';' when at least one name was
                // appended. The caller should therefore pass fullName empty or already ending in a
                // separator.
                if (!string.IsNullOrEmpty(fullName)) fullName = fullName.Remove(fullName.Length - 1, 1);

                SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
                // The result is the number of brand groups processed, and 0 when none matched.
                length = dt.Rows.Count;

            }
            return length;

        }

        /// <summary>
        /// 获取当前用户是否有权限使用调价
        /// </summary>
        /// <returns></returns>
        public override string IsUserPower(string DBName)
        {
            string sql = "Select Val from inter Where id=4";
            // Reads Val from the inter row with id 4 through the helper's sqltoname, passing
            // column index 0.
            return SQLDBManger.getDbHelper(DBName).sqltoname(sql, 0);
        }

        /// <summary>
        /// 查询当前用户的权限
        /// </summary>
        /// <param name="loginid"></param>
        /// <returns></returns>
        public override DataTable IsUserLimit(string loginid, string DBName)
        {
            // Returns an empty table when no user has this id. The result includes the Password
            // column, as read from tUser.
            string strSql =  "select UserId,Password,Limit,limitname,Idc,BPermitAmt,sSalePermitDisct,sStockPermitDisct,iLimittransfer from tUser where UserId='" + EscapeSqlLiteral(loginid) + "'";
            return SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }

        #region 新增接口

        /// <summary>
        /// 获取权限设置
        /// </summary>
        /// <returns></returns>
        public override DataTable GetRALMEVELUserRightsList(int page, int pagesize, ref int count,string DBName)
        {
            string sql = "select count(*) from TUserRightsView";
            // The total counts every row of the view, so it does not depend on the page being
            // read.
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(sql);

            // page is a row offset, not a page number. With page 20 and pagesize 10, rows numbered
            // 21 to 30 are returned, ordered by usertop and then usercount descending.
            string strSql = string.Format(@"select * from (select row_number()over(order by usertop ,usercount desc) as number,* From TUserRightsView )
                    as TableA where number between {0} and {1} {2}", page + 1, page + pagesize, "");
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
            return dt;
        }

        /// <summary>
        /// 禁用/启用 用户设置
        /// </summary>
        /// <returns></returns>
        public override DataTable GetisstopUserRegister(string typeid, string VirualName,string DBName)
        {
            #region 用户类型 typeid：0-全部，1-切店，2-巡店
            //用户权限
            string TypeSql = "";
            // VirualName is matched with LIKE '%,value,%', so it must be a comma list with leading
            // and trailing commas. For example, ",3,5," matches typevalue 3 or 5.
            if (!string.IsNullOrEmpty(VirualName))
                TypeSql = " and Limit in (select  id from TLimit where typeid in (select iLimitType from tBasepower where '" + EscapeSqlLiteral(VirualName) + "' like '%,'+cast(typevalue as varchar(10))+',%'))";
            else//如果获取不到该角色的卖场权限则默认不限制权限
                TypeSql = " ";

            // A typeid of "0" skips the type filter. Otherwise it is a comma list turned into
            // quoted literals, for example "1,2" becomes TypeValue in ('1','2'). The left join
            // adds each user's latest AUserLogCount row, the one with the highest id, and users
            // with no log keep null log columns.
            string sql = @" select * FROM(select * from TUserRightsView  where 
               (cast(Limit as nvarchar(100)))
               in (select id from TLimit where ('" + EscapeSqlLiteral(typeid) + @"'='0' or TypeValue in (" + ToSqlLiteralList(typeid) + @"))) " + TypeSql + @"
                ) b left join 
                (select a.usercode,a.usertype,a.wxstatus,a.logintime,a.privilegesaddress,a.userip from AUserLogCount as a inner join  ( 
                select max(id) as maxid,usercode from AUserLogCount group by usercode ) as b on a.id=b.maxid) as a
                on a.usercode =b.loginid";
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            #endregion
            return dt;
        }

        /// <summary>
        /// 保存绑定手机
        /// </summary>
        public override bool updateBindingPnoneMode(string loginid, string guid,string DBName)
        {
            string info = string.Concat(new string[] { "UPDATE RALMEVELRightsSettings SET guid = '", EscapeSqlLiteral(guid), "' WHERE userId = '", EscapeSqlLiteral(loginid), "';" });
            // Returns true only when a settings row exists for this userId. A user without one
            // gets false and no row is created.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(info)>0 ? true : false;
        }

        /// <summary>
        /// 删除绑定手机
        /// </summary>
        public override bool delBindingPnoneMode(string loginid,string DBName)
        {
            // Unbinding stores an empty guid rather than null.
            string info = "update RALMEVELRightsSettings set guid ='' where userId ='"+EscapeSqlLiteral(loginid)+"';";

            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(info)>0 ? true : false;
        }
        /// <summary>
        /// 获取权限组
        /// </summary>
        /// <returns></returns>
        public override DataTable GetRightsGroup(string DBName, int pagesize, int page, ref int count)
        {
            // The parameter order here is pagesize before page, unlike the other paged methods.
            // The paging arithmetic is the same zero-based row offset.
            string strSql = string.Format(@"select * from (select row_number()over(order by typeid desc) as number,* From TLimitType  where 1=1 ) as TableA where number between {0} and {1}", page + 1, page + pagesize);
            string sql = string.Format("select count(*)from TLimitType where 1=1 ");
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(sql);
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
            return dt;
        }
        /// <summary>
        /// 权限设置查询
        /// </summary>
        /// <returns></returns>
        public override DataTable GetRALMEVELRightsSetting(int page, int pagesize, ref int count, string strWhere,string DBName)
        {
            // strWhere must be empty or a full clause starting with "where". The same text feeds
            // both queries, so the count matches the paged rows.
            string sql = "select count(*) from TLimit "+ strWhere;
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(sql);

            StringBuilder strSql = new StringBuilder();
            strSql.Append(string.Format(@"select * from (select row_number()over(order by id) as number,* From TLimit {0}) as TableA where number between {1} and {2}", strWhere, page + 1, page + pagesize));
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
            return dt;
        }

        /// <summary>
        /// 添加编码是否重复
        /// </summary>
        /// <returns></returns>
        public override bool ExistLimitGroup(string limitCode,string limitName, string DBName)
        {
            // Reports a clash when either the code or the name is already used by any group.
            string sql = string.Format(@"select count(*) from TLimitType where typecode='{0}' or typename='{1}' ", EscapeSqlLiteral(limitCode), EscapeSqlLiteral(limitName));
            int num = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(sql);
            bool ret = (num > 0 ? true : false);
            return ret;
        }

        /// <summary>
        /// 编辑权限组
        /// </summary>
        /// <returns></returns>
        public override bool EditLimitGroup(string LimitId, string limitCode, string limitName,string comment,string DBName)
        {
            // This does no duplicate check itself; ExistEditLimitGroup performs the check that
            // excludes the group's own typeid. Returns false when no group has this typeid.
            string sql = string.Format("UPDATE TLimitType SET typecode='{0}',typename='{1}',comment='{2}' where typeid='{3}'", EscapeSqlLiteral(limitCode), EscapeSqlLiteral(limitName), EscapeSqlLiteral(comment), EscapeSqlLiteral(LimitId));
            int num = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
            bool ret = (num > 0 ? true : false);
            return ret;
        }

        /// <summary>
        /// 删除权限组
        /// </summary>
        /// <returns></returns>
        public override bool DelLimitGroup(string id, string DBName)
        {
            string sql1 = string.Format("DELETE FROM TLimitType WHERE typeid='{0}'", EscapeSqlLiteral(id));
            // Menu-tree rows are removed only after the group row was deleted. The result is true
            // no matter how many tree rows follow it, since the two deletes run as separate
            // statements.
            if (SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql1) > 0)
            {
                string sql2 = string.Format("DELETE FROM TMenu_Tree WHERE TypeId='{0}'", EscapeSqlLiteral(id));
                int num = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql2);
                return true;
            }
            return false;
        }
        /// <summary>
        /// 获取绑定-终端权限树
        /// </summary>
        /// <returns></returns>
        public override DataTable GetRALMEVELMobileTreeList(string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select  * from TMenu_Tree_View");

            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
        /// <summary>
        /// 添加权限组
        /// </summary>
        /// <returns></returns>
        public override bool AddLimitGroup(string limitCode, string limitName, string comment, string DBName)
        {
            // Archivetime is DateTime.Now in the current culture's default text format, which SQL
            // Server must parse as a date.
            string sql = string.Format("INSERT INTO TLimitType (typecode,typename,comment,Archivetime) values ('{0}','{1}','{2}','{3}')", EscapeSqlLiteral(limitCode), EscapeSqlLiteral(limitName), EscapeSqlLiteral(comment),DateTime.Now.ToString());
            bool ret = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
            if (ret)
            {
                sql = string.Format("SELECT typeid FROM TLimitType WHERE typecode='{0}'", EscapeSqlLiteral(limitCode));
                // After a successful insert, the result depends on reading the new typeid back by
                // typecode, and success means the helper returned a non-null first cell.
                return SQLDBManger.getDbHelper(DBName).GetFirstCell(sql) != null;
            }
            return ret;
        }

        /// <summary>
        /// 修改权限组查询
        /// </summary>
        /// <returns></returns>
        public override bool ExistEditLimitGroup(string LimitId, string limitCode, string limitName,string DBName)
        {
            // Same test as ExistLimitGroup, except that the group being edited is excluded, so it
            // may keep its own code and name.
            string sql = string.Format("select count(*) from TLimitType where (typecode='{0}' or typename='{1}') and typeid<>'{2}'", EscapeSqlLiteral(limitCode), EscapeSqlLiteral(limitName), EscapeSqlLiteral(LimitId));
            int num = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(sql);
            bool ret = (num > 0 ? true : false);
            return ret;
        }

        /// <summary>
        /// 获取-终端权限树
        /// </summary>
        /// <returns></returns>
        public override DataTable GetRALMEVELServTreeList(string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select  * from TMenu_Service_View");

            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// 获取快速设置权限配置
        /// </summary>
        /// <returns></returns>
        public override DataTable GetFastSetRightsGroup(string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Matches groups whose Type contains the given text or the substring built from the
            // two NCHAR code points.
            strSql.Append("SELECT * FROM TLimitType WHERE Type LIKE '%价格管理%' OR Type LIKE '%'+NCHAR(38646)+NCHAR(22320)+'%'");
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// 根据权限组ID查询权限设置
        /// </summary>
        /// <returns></returns>       
        public override DataTable GetRightsByRightsGroupId(string id, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Despite its name, id is placed as raw SQL between the table and the order by, so it
            // must be empty or a where clause.
            strSql.Append("select * from TLimit "+ id + "  order by id");
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// 批量添加快速设置权限组SQL
        /// </summary>
        /// <returns></returns>       
        public override String AddFastSetRightsGroup(string userid, string limitType, string limitValue)
        {
            StringBuilder strSql = new StringBuilder();
            // For this exact type name, every TLimit row matching the userid condition gets the
            // value. Any other type adds Type= with limitType unquoted, so limitType must be a
            // number or SQL expression.
            if (limitType == "销售价格管理")
            {
                strSql.Append("update TLimit set TypeValue='" + EscapeSqlLiteral(limitValue) + "' where "+ userid + "");
            }
            else {
                strSql.Append("update TLimit set TypeValue='" + EscapeSqlLiteral(limitValue) + "' where " + userid + " and Type=" + limitType + "");
            }
            
            // The statement is returned, not executed; it is meant to be passed to
            // UpdateFastSetRightsGroup.
            return strSql.ToString();
        }

        /// <summary>
        /// 批量添加快速设置权限组
        /// </summary>
        /// <returns></returns>       
        public override int UpdateFastSetRightsGroup(string sql, string DBName)
        {
            // Executes the SQL text as given and returns the helper's affected-row result.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
        }

        /// <summary>
        /// 获取销售价格权限查询
        /// </summary>
        /// <returns></returns>      
        public override DataTable GetRALMEVELPriceRightsList(String userid, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Takes the first character of typevalue for the two document-amount permissions and
            // keeps only those equal to 0. Each returned row therefore marks one of these
            // permissions whose value starts with 0, and an empty table means neither does.
            strSql.Append("SELECT price from (select LEFT(typevalue,1) as price from TLimit where typename = '单据金额(进价)' and "+ userid + 
                " union all  select LEFT(typevalue,1) as price from TLimit where typename = '单据金额(零售价)' and "+ userid + ")a where price=0");

            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
        #endregion

        /// <summary>
        /// Doubles each single quote so the value can sit inside '...' in SQL, for example it's
        /// becomes it''s. Null stays null and is concatenated as empty text.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Splits on commas, trims and quotes each item, so "1, 2" becomes '1','2'. Null or empty
        /// input yields '' as the single item.
        /// </summary>
        private static string ToSqlLiteralList(string values)
        {
            return string.Join(",", (values ?? "").Split(',').Select(v => "'" + EscapeSqlLiteral(v.Trim()) + "'").ToArray());
        }
    }
}
