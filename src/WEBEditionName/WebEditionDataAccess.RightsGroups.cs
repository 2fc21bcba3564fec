/*
 * Builds SQL text by joining the parameters into the string and runs it through the helper that
 * DBUtility.DBManager.SQLDBManger.getDbHelper(DBName) returns. It covers product picture slots,
 * producers, copying employee rows, paged employee lists, a phone binding kept in opendate, rights
 * groups in Wl_AuditRightsGroup with their Wl_Rights_Value rows, menu tree reads and per-user
 * price-type limits. The methods keep no shared state, and those that touch the database get the
 * helper again on each call. AddFastSetRightsGroup only returns SQL text, which is then handed to
 * UpdateFastSetRightsGroup to run.
 */
using System;
using System.Data;
using System.Text;
using System.Collections.Generic;
using Model;
using System.Linq;
using ICSharpCode.SharpZipLib.Zip;//引用到SharpZip类
using Aspose.Cells;
using System.Data.SQLite;
using Newtonsoft.Json;
using System.Data.SqlClient;

namespace DBUtility.WEBEditionName
{
    public partial class WebEditionDataAccess : BaseWEBEditionName
    {
        
        /// <summary>
        /// 商品图片删除，更新
        /// </summary>
        /// <returns></returns>
        public override int DeleteCommoditiesPhotoes(string ptypeid, string count, string DBName)
        {
            // The first update clears slot 1's path and id only when Pictureid1 differs from
            // count, and its affected-row count becomes the result on the early exits.
            StringBuilder str = new StringBuilder();
            str.Append("update Wl_product set pricture1path='',Pictureid1=0 where id=" + ptypeid + " and Pictureid1<>" + count + " ;");
            int ExcueNoQuery = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(str.ToString());

            StringBuilder querySql = new StringBuilder();
            querySql.Append("select pricture2path,pricture3path from Wl_product where id=" + ptypeid+ ";");
            // count1 is the number of rows the select returns for this id. Having two columns in
            // each row does not change it.
            int count1 = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(querySql.ToString()).Tables[0].Rows.Count;
            StringBuilder strSql = new StringBuilder();
            if (count1==2)
            {
                // When count is "1", slot 3 is copied into slot 2 before slot 3 is cleared. In the
                // other order the copy would read the already blanked slot 3.
                if (count == "1")
                {
                    strSql.Append("update  Wl_product  set pricture2path=pricture3path,Pictureid2=Pictureid3 where id=" + ptypeid + ";update  Wl_product set pricture3path='',Pictureid3=0 where id=" + ptypeid + ";");
                }
                else if (count == "2")
                {
                    strSql.Append("update  Wl_product set pricture3path=pricture3path,Pictureid3=Pictureid3 where id=" + ptypeid + ";");
                }
                else
                {
                    // Any other count value leaves the first update's row count as the result.
                    return ExcueNoQuery;
                }
            }
           else if (count1==1)
            {
              // With one matching row, slot 3 is copied into slot 2 and slot 3 is left as it was.
              strSql.Append("update  Wl_product  set pricture2path=pricture3path,Pictureid2=Pictureid3 where id=" + ptypeid + ";");
            }
           else
            {
                return ExcueNoQuery;
            }
            // Only the second batch's affected-row count is returned here. The first update's
            // count is dropped.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        public override string IsStockStandards(string DBName)
        {
            // Returns an empty string without querying the database.
            return "";
        }

        public override int SetProducer(string btypeid, string fullname, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // T-SQL if/else. When a Wl_btype row with id btypeid exists, every product whose
            // produce is null gets fullname. Otherwise a new Wl_product row is inserted that holds
            // only the name and btypeid.
            strSql.Append("if exists(select * from Wl_btype where id="+btypeid+") update Wl_product set produce='" + fullname + "' where produce is null  else  insert into Wl_product(produce,produceid)values('" + fullname + "'," + btypeid + ");");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        public override int PLImportEmploee(string DBName, ref string fullName, string etypeid)
        {
            string strWhere = string.Empty;
            // etypeid holds entries split by ';', and each name is the text before the first ','.
            // Example: "Tom,1;Ann,2" gives " and realname ='Tom' or realname ='Ann'".
            if (!string.IsNullOrEmpty(etypeid))
            {
                string[] rows = etypeid.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                for (int s = 0; s < rows.Length; s++)
                {
                    string row = rows[s];
                    string name = row.Split(',')[0];
                    if (name == "")
                    {
                        // An empty name adds an or-clause that matches an empty realname, even
                        // when it is the first entry.
                        strWhere += string.Format(" or realname =''", 0);
                    }
                    else
                    {
                        if (s == 0)
                        {
                            strWhere += string.Format(" and realname ='{0}'", name);
                        }
                        else
                        {
                            strWhere += string.Format(" or realname ='{0}'", name);
                        }
                    }
                }
            }
            // SQL AND binds tighter than OR, so the example filter reads (id>1000 and
            // realname='Tom') or realname='Ann'. With etypeid empty, every employee above id 1000
            // is selected.
            string sql1 = string.Format("select * from dbo.Wl_Employee where id>1000 {0}", strWhere);
            DataTable dttitle1 = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql1).Tables[0];
            int count = 0;
            if (dttitle1.Rows.Count > 0)
            {
                DataTable dt = new DataTable();
                string sql2 = string.Empty;
                string sqlname = string.Empty;
                for (int i = 0; i < dttitle1.Rows.Count; i++)
                {
                    // When some row already has this loginName, the realname is added to fullName
                    // and the copy's login gets a fixed suffix appended.
                    string sql = "select * from Wl_Employee where loginName='" + dttitle1.Rows[i]["loginname"].ToString() + "'";
                    dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
                    if (dt.Rows.Count > 0)
                    {
                        fullName = fullName + dttitle1.Rows[i]["realname"].ToString() + ",";
                        sqlname = dttitle1.Rows[i]["loginname"].ToString() + "哈哈";
                    }
                    else
                    {
                        sqlname = dttitle1.Rows[i]["loginname"].ToString();
                    }
                    // One insert per source row is added to sql2 with no separator. ename,
                    // loginname and Remark all get sqlname, pwd is copied, and opendate is today's
                    // date as yyyy-MM-dd.
                    sql2 = sql2 + "insert into  Wl_Employee(ename,realname,pwd,loginname,Remark,opendate) values ('" + sqlname + "','" + dttitle1.Rows[i]["realname"].ToString() + "','" + dttitle1.Rows[i]["pwd"].ToString() + "','" + sqlname + "'";
                    sql2 = sql2 + ",'" + sqlname + "','" + DateTime.Now.ToString("yyyy-MM-dd") + "')";
                }
                // Drops the trailing comma left by the comma-per-name build.
                if (!string.IsNullOrEmpty(fullName))
                    fullName = fullName.Remove(fullName.Length - 1, 1);
                int fn = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql2);
                // The returned count is the number of source rows found, not the number of rows
                // the inserts affected.
                count = dttitle1.Rows.Count;
            }
            return count;
        }

        /// <summary>
        /// 获取是否使用类似用户列表
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override string IsUserPower(string DBName)
        {
            string sqlStr = "select PValue from Power where PName='clearmanager';";
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).sqltoname(sqlStr, 0);
        }

        /// <summary>
        /// 获取是否使用类别权限表
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable IsUserLimit(string loginid, string DBName)
        {
            // Finds the employee types of employee loginid through a subquery on its etypeid.
            string querySql = "select * from Wl_EmployeeType where id in (select etypeid from Wl_Employee where id=" + loginid + ");";
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(querySql).Tables[0];
        }

        /// <summary>
        /// 获取用户权限列表
        /// </summary>
        /// <param name="DBName"></param>
        /// <param name="page"></param>
        /// <param name="pagesize"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public override DataTable GetRALMEVELUserRightsList(int page, int pagesize, ref int count, string DBName)
        {
            string sql = "select count(id) from Wl_Employee ";
            // count is the total number of employees with no filter. The cast needs the first cell
            // to hold an int.
            count =(int)DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(sql);
            string sql1 = string.Format("select * from ( SELECT top {0} ROW_NUMBER() over(order by id asc) as RowNumber,* FROM Wl_Employee) as temptable where RowNumber>{1} ORDER by Id asc", pagesize, page, " as total");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql1).Tables[0];
        }

        public override DataTable GetisstopUserRegister(string typeid, string VirualName, string DBName)
        {
            string whereStr = "";
            if (!string.IsNullOrEmpty(VirualName)) 
            {
                // The virualName filter begins with "and" so that it can be appended after the
                // fixed where clause.
                whereStr = String.Format("and virualName='{0}'", VirualName);
            }
            else
            {
                whereStr = "";
            }
            // Subquery b holds the isstop values of employees whose etypeid equals typeid and
            // whose id is above 1000.
            string sqlString = "select isstop from Wl_Employee where etypeid = " + typeid + " and id > 1000";

            // Joining b on 1=1 pairs every employee with all of b's rows, so max(isnull(isstop,0))
            // is 1 if any of them is stopped and 0 if b is empty. The two flags are 0 when the
            // tree string contains \root\ and 1 otherwise, and only ids above 1000 with a
            // non-empty remark are listed.
            string querySql = "select a.id,a.realname,isnull(a.remark,'') + (case when a.id=" + typeid + " then ' (管理员)' else '' end) as remark,max(isnull(b.isstop,0)) as isstop," +
                "(case when charindex('\\root\\',a.Viewtreestring)>0 then 0 else 1 end) as isishidstr," +
                "(case when charindex('\\root\\',a.WriteTreeString)>0 then 0 else 1 end) as isieswrite,c.LimitType " +
                "from Wl_Employee a " +
                "left outer join (" + sqlString + ") b on 1=1 " +
                "left outer join Wl_AuditRightsGroup c on a.id=c.UserGroupId " +
                "where len(a.remark)>0 and a.id > 1000 " + whereStr + " group by a.id,a.remark,a.realname,isishidstr,isieswrite,c.LimitType;";
            DataTable dt= DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(querySql).Tables[0];
            return dt;

        }

        public override bool updateBindingPnoneMode(string loginid, string guid, string DBName)
        {
           
            // The guid is stored in opendate. loginid is placed without quotes, so the SQL reads
            // it as an expression rather than as text. The method returns true when at least one
            // row changed.
            string querySql = "update Wl_Employee set opendate='"+guid + "' where loginname="+loginid+" ;";
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(querySql) > 0;
        }

        public override bool delBindingPnoneMode(string loginid, string DBName)
        {
           // Unbinding writes a single space to opendate, not null.
           string querySql = "update Wl_Employee set opendate= ' ' where loginname=" + loginid + " ;";
           return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(querySql) > 0;
        }

        public override System.Data.DataTable GetRightsGroup(string DBName, int pagesize, int page, ref int count)
        {
            // page is used directly as the row offset: pagesize 10 and page 20 return rows 21 to
            // 30. Only groups with UserGroupId 0 are listed.
            string querySql = string.Format("select * from Wl_AuditRightsGroup a where a.UserGroupId = 0 order  by  id  desc limit {0} offset {1} ", pagesize, page);
            string sql = String.Format("select count(*) from Wl_AuditRightsGroup a where a.UserGroupId = 0;", new object[0]);
            count = (int)DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(sql);
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(querySql).Tables[0];
        }

        public override DataTable GetRALMEVELRightsSetting(int page, int pagesize, ref int count, string strWhere, string DBName)
        {
            // strWhere is placed verbatim in both queries, so it must be empty or start with
            // "where" and must match between the count and the page.
            string sql = "select count(id) from Wl_Employee "+ strWhere + ";";
            count = (int)DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(sql);
            StringBuilder builder = new StringBuilder();
            // Takes the window RowNumber page+1 to page+pagesize. Example: page 20 and pagesize 10
            // give rows 21 to 30.
            builder.Append(string.Format("select * from ( select ROW_NUMBER() over(order by id asc) as RowNumber,  * from Wl_Employee {0}) A where RowNumber > {1} and RowNumber <= {2} order by id asc", strWhere, page, page + pagesize));
            return  DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(builder.ToString()).Tables[0];
        }

        public override bool ExistLimitGroup(string limitCode, string limitName, string DBName)
        {
            // Returns true if any group already uses the code or the name.
            string strSql = string.Format("select COUNT(id) from Wl_AuditRightsGroup where LimitCode = '{0}' or LimitName = '{1}'", limitCode, limitName);
            return (int)DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(strSql) > 0;
        }

        public override bool EditLimitGroup(string LimitId, string limitCode, string limitName, string comment, string DBName)
        {
            string strSql = string.Format("Update Wl_AuditRightsGroup set LimitCode = '{0}', LimitName = '{1}', LimitComment = '{2}' where id = '{3}'", limitCode, limitName, comment, LimitId);
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 0 ;
        }

        /// <summary>
        /// Leaves the group row itself in place and only resets RightsGroup to '0' for the
        /// employees that use it. It returns false when none use it, and otherwise true whatever
        /// the update affected.
        /// </summary>
        public override bool DelLimitGroup(string id, string DBName)
        {
            string querySql = string.Format("select count(*) from Wl_Employee a where a.RightsGroup ='{0}';", id);
            if ((int)DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(querySql) > 0)
            {
                string sql = string.Format("update Wl_Employee set RightsGroup ='0' where RightsGroup='{0}'", id);
                int resq = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
                return true;
            }
            return false;
               
   
        }

        public override bool AddLimitGroup(string limitCode, string limitName, string comment, string DBName)
        {
            // New groups get UserGroupId null, so the UserGroupId = 0 filters in GetRightsGroup
            // and GetFastSetRightsGroup leave them out. CreaterTime comes from
            // DateTime.Now.ToString() in the current culture.
            string strSql = string.Format("insert into Wl_AuditRightsGroup(LimitCode, LimitName, LimitComment, UserGroupId, LimitType,CreaterTime) values ( '{0}', '{1}', '{2}', null, 'Custom','{3}')", limitCode, limitName, comment, DateTime.Now.ToString());
            if (DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 0)
            {
                // Seeds the new code with one Wl_Rights_Value row per Function-type enum value.
                // This runs only when the group insert affected a row.
                strSql = string.Format(@"insert into Wl_Rights_Value(limitCode, LimitValue) select '{0}' as LimitCode, Wl_Rights_Enum.Value as LimitValue from Wl_Rights_Enum where LimitType = 'Function' ", limitCode);
                return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 0;
            }
            return false;
        }

        public override bool ExistEditLimitGroup(string LimitId, string limitCode, string limitName, string DBName)
        {
            // AND binds tighter than OR, so this counts any group with the same code (this one
            // included) or another group with the same name.
            string strSql = string.Format("select COUNT(id) from Wl_AuditRightsGroup where LimitCode = '{0}' or LimitName = '{1}' and id != '{2}'", limitCode, limitName, LimitId);
            return (int)DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(strSql) > 0;

        }

        public override DataTable GetRALMEVELMobileTreeList(string DBName)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(string.Format("select * from Wl_mobilemenutree"));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(builder.ToString()).Tables[0];
        }


        public override DataTable GetRALMEVELServTreeList(string DBName)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(string.Format("select * from Wl_ServTree"));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(builder.ToString()).Tables[0];
        }

        public override DataTable GetFastSetRightsGroup(string DBName)
        {
            StringBuilder builder = new StringBuilder();
            // UserGroupId 0 marks the template groups, the same filter GetRightsGroup uses.
            builder.Append(string.Format("select * from Wl_AuditRightsGroup where userGroupId = 0"));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(builder.ToString()).Tables[0];
        }

        public override DataTable GetRightsByRightsGroupId(string id, string DBName)
        {
            StringBuilder builder = new StringBuilder();
            // id is compared unquoted with LimitCode. The left join keeps values that have no
            // matching enum row.
            builder.Append(string.Format("select * from Wl_Rights_Value left join Wl_Rights_Enum on Wl_Rights_Value.LimitValue = Wl_Rights_Enum.Value where LimitCode = {0}", id));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(builder.ToString()).Tables[0];
        }

        /// <summary>
        /// Returns SQL without running it and needs no DBName. The text is later passed to
        /// UpdateFastSetRightsGroup.
        /// </summary>
        public override string AddFastSetRightsGroup(string userid, string limitType, string limitValue)
        {
            StringBuilder strSql = new StringBuilder();
            if (limitType.Equals("某人"))
            {
                // Copies the code, name and comment of template limitValue into a new row for
                // userid, with LimitType 'Custom' when limitType equals the literal checked above.
                strSql.Append("insert into Wl_AuditRightsGroup(LimitCode,LimitName,LimitComment,UserGroupId,LimitType) select a.LimitCode,a.LimitName,a.LimitComment,b.UserGroupId,b.LimitType from (select LimitCode,LimitName,LimitComment from Wl_AuditRightsGroup where id = '" + limitValue + "') a cross join (select " + userid + " as UserGroupId,'Custom' as LimitType) b ");
            }
            else 
            {
                // Otherwise the given limitType is stored as written.
                strSql.Append("insert into Wl_AuditRightsGroup(LimitCode,LimitName,LimitComment,UserGroupId,LimitType) select a.LimitCode,a.LimitName,a.LimitComment,b.UserGroupId,b.LimitType from (select LimitCode,LimitName,LimitComment from Wl_AuditRightsGroup where id = '" + limitValue + "') a cross join (select " + userid + " as UserGroupId,'" + limitType + "' as LimitType) b ");
            }
            return strSql.ToString();
        }

        public override int UpdateFastSetRightsGroup(string sql, string DBName)
        {
            // Runs whatever SQL text it is given and returns the affected-row count.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
        }

        public override DataTable GetRALMEVELPriceRightsList(string userid, string DBName)
        {
            StringBuilder builder = new StringBuilder();
            // selected is 1 when the user's Wl_TypePricelimitusers rows list the price type. Only
            // types with pId 0, EndFlag 1 and isback not equal to 1 are listed.
            builder.Append("select WP.*,case when ID in (select WTLU.pricetypeid from Wl_TypePricelimitusers WTLU where WTLU.etypeid ='" + userid + "') then 1 else 0 end as selected from Wl_PriceType WP where WP.isback <> 1 and WP.pId = 0 and WP.EndFlag = 1 ;");
            builder.Append("select * from Wl_mobilemenutree where id = 8000001 and UserGroupID = '" + userid + "';");
            // Both statements run in one batch, but only Tables[0], the price-type list, is
            // returned.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(builder.ToString()).Tables[0];
        }

        public override int UpdateRALMEVELPriceRights(string userid, string pricetypeid, string pricetypename, string operation, string DBName)
        {
            StringBuilder builder = new StringBuilder();
            // Any operation other than "add" deletes the user's row for that price type.
            if (operation.Equals("add"))
            {
                builder.Append("insert into Wl_TypePricelimitusers (etypeid, pricetypeid, name) values ('" + userid + "', '" + pricetypeid + "', '" + pricetypename + "');");
            }
            else
            {
                builder.Append("delete from Wl_TypePricelimitusers where etypeid = '" + userid + "' and pricetypeid = '" + pricetypeid + "';");
            }
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(builder.ToString());
        }
    }
}
