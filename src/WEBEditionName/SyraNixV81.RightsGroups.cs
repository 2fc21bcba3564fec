/*
 * Runs the SQL Server queries and updates behind rights groups, price types, employee import and
 * login bindings. Each method builds its SQL text by concatenation and runs it through the helper
 * that SQLDBManger.getDbHelper(DBName) returns. Quoted text values pass through EscapeSqlValue,
 * and the column name in AddFastSetRightsGroup passes through QuoteSqlIdentifier. No state lives
 * between calls. Some steps must run in order: AddFastSetRightsGroup only returns SQL text, which
 * UpdateFastSetRightsGroup later executes, and AddLimitGroup and DelLimitGroup each run two
 * statements in sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DBUtility.DBManager;
using System.Data;
using Aspose.Cells;
using System.Data.SQLite;

namespace DBUtility.WEBEditionName
{
    public partial class SyraNixV81 : BaseWEBEditionName
    {
        /// <summary>
        /// Doubles every single quote so the value stays inside a '...' literal, so a'b becomes
        /// a''b. Null returns null, which C# concatenation turns into an empty string.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Wraps the name in brackets and doubles any closing bracket, so a]b becomes [a]]b]. Null
        /// becomes the empty identifier [].
        /// </summary>
        private static string QuoteSqlIdentifier(string name)
        {
            return "[" + (name ?? string.Empty).Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Deletes one promotional price row, then recounts the promotional rows left for the same
        /// ptypeid to decide whether to update the '普通价' row. It returns the delete's result when
        /// no update runs, otherwise the update's result.
        /// </summary>
        public override int DeleteCommoditiesPhotoes(string ptypeid, string count, string DBName)
        {
            ptypeid = EscapeSqlValue(ptypeid);
            // count is escaped before it is compared to "1" and "2" below. Those values contain no
            // quotes, so the comparisons are unaffected.
            count = EscapeSqlValue(count);
            StringBuilder strsql = new StringBuilder();
            // The pattern matches any PriceType that starts with 促销价 and ends with count. With
            // count "1" it matches 促销价1, and equally 促销价11.
            strsql.Append("delete PriceType where ptypeid='" + @ptypeid + "' AND PriceType like '促销价%" + count + "'");

            int result = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strsql.ToString());
            StringBuilder sbs = new StringBuilder();
            sbs.Append("select PriceType from PriceType WHERE PriceType LIKE '促销价%' AND ptypeid='" + ptypeid + "'");
            // rows is the number of promotional price rows that remain after the delete.
            int rows = SQLDBManger.getDbHelper(DBName).Query(sbs.ToString()).Tables[0].Rows.Count;

            StringBuilder sbn = new StringBuilder();
            // With two rows left, count picks the columns. "1" sets UseScale=0 and writes
            // RankCount. "2" sets UseScale=1 and writes RankCount1. Any other count returns the
            // delete result without an update.
            if (rows == 2)
            {
                if (count.Equals("1"))
                {
                    // PriceType is used as an xml column. value('.[1]') reads its first node as
                    // nvarchar(50) and CONVERT turns it into an int for RankCount. modify then
                    // writes RankCount3 into the node when RankCount < RankCount3 and RankCount3
                    // is nonzero, otherwise RankCount. For example, RankCount 5 with RankCount3 8
                    // gives 8, and RankCount 9 with RankCount3 8 gives 9.
                    sbn.Append("UPDATE PriceType SET UseScale=0,RankCount=CONVERT(INT,PriceType.PriceType.value('.[1]','nvarchar(50)'),0), PriceType.modify('replace value of .[1] with "
                    + "if ( sql:column(\"RankCount\") < sql:column(\"RankCount3\") )then (if (sql:column(\"RankCount3\") = 0 )then sql:column(\"RankCount\") else sql:column(\"RankCount3\"))"
                    + "else sql:column(\"RankCount\")')"
                    + " WHERE ptypeid='" + ptypeid + "' and  PriceType LIKE '普通价%'");
                }
                else if (count.Equals("2"))
                {
                    // Same rule as the count "1" branch, but it reads and writes RankCount1 and
                    // sets UseScale to 1.
                    sbn.Append("UPDATE PriceType SET UseScale=1,RankCount1=CONVERT(INT,PriceType.PriceType.value('.[1]','nvarchar(50)'),0), PriceType.modify('replace value of .[1] with "
                    + "if ( sql:column(\"RankCount1\") < sql:column(\"RankCount3\") )then (if (sql:column(\"RankCount3\") = 0 )then sql:column(\"RankCount1\") else sql:column(\"RankCount3\"))"
                    + "else sql:column(\"RankCount1\")')"
                    + " WHERE ptypeid='" + ptypeid + "' and  PriceType LIKE '普通价%'");
                }
                else
                {
                    return result;
                }

            }
            else if (rows == 1)
            {
                // With one promotional row left, the RankCount form runs whatever count was.
                sbn.Append("UPDATE PriceType SET UseScale=0,RankCount=CONVERT(INT,PriceType.PriceType.value('.[1]','nvarchar(50)'),0), PriceType.modify('replace value of .[1] with "
                    + "if ( sql:column(\"RankCount\") < sql:column(\"RankCount3\") )then (if (sql:column(\"RankCount3\") = 0 )then sql:column(\"RankCount\") else sql:column(\"RankCount3\"))"
                    + "else sql:column(\"RankCount\")')"
                    + " WHERE ptypeid='" + ptypeid + "' and  PriceType LIKE '普通价%'");
            }
            else
            {
                // When zero or more than two promotional rows remain, nothing is updated and the
                // delete result is returned.
                return result;
            }


            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sbn.ToString());
        }



        /// <summary>
        /// 判断是否库存预警（分析库存使用）
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override string IsStockStandards(string DBName)
        {
            // LIKE without a wildcard acts as an equality match here, and ptypeid is fixed at 1.
            string sql = "SELECT SetContext FROM PriceType WHERE PriceType LIKE '库存规格' AND ptypeid = 1";
            System.Data.DataTable dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            if (dt.Rows.Count > 0)
            {
                // Only the first matching row is read. When there is no row, the method returns an
                // empty string.
                return dt.Rows[0]["SetContext"].ToString();
            }
            return "";
        }


        /// <summary>
        /// 设置供应商
        /// </summary>
        /// <param name="btypeid"></param>
        /// <returns></returns>
        public override int SetProducer(string btypeid, string fullname, string DBName)
        {
            btypeid = EscapeSqlValue(btypeid);
            fullname = EscapeSqlValue(fullname);
            StringBuilder sb = new StringBuilder();
            // Two statements run in one batch. The first tags rows that already carry the new
            // fullname with btypeid in pinyin. The second then renames the btypeid row, so the
            // first statement does not see that rename.
            sb.Append("update btype set pinyin = '" + btypeid + "' where fullname = '" + fullname + "';"
                + "update btype set fullname = '" + fullname + "' where btypeid ='" + btypeid + "';");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
        }
        /// <summary>
        /// 导入职员信息
        /// </summary>
        /// <returns></returns>
        public override int PLImportEmploee(string DBName, ref string fullName, string etypeid)
        {
            // etypeid is a ';'-separated list whose entries begin with an id before any ','. For
            // example, "3,a;-1,b" yields " or etypeid='3' or etypeid=0". The entry -1 maps to
            // etypeid 0.
            string strEtypeIds = string.Empty;
            if (!string.IsNullOrEmpty(etypeid))
            {
                string[] strDepts = etypeid.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < strDepts.Length; i++)
                {
                    string strDeptId = EscapeSqlValue(strDepts[i].Split(',')[0]);
                    if (strDeptId.Equals("-1"))
                    {
                        strEtypeIds += " or etypeid=" + 0;
                    }
                    else
                    {
                        if (i == 0)
                        {
                            strEtypeIds += " or etypeid='" + strDeptId + "'";
                        }
                        else
                        {
                            strEtypeIds += " or etypeid='" + strDeptId + "'";
                        }
                    }
                }
            }

            // The "1=2" seed lets every appended clause start with "or", giving "and (1=2 or
            // etypeid='3' ...)". When no ids are given, there is no filter and every emptype row
            // is imported.
            string strSql = string.Format("select ETitle, etypeid from emptype where 1=1 {0}", strEtypeIds == "" ? "" : " and (1=2" + strEtypeIds + ")");
            DataTable dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
            int nCount = 0;

            if (dt.Rows.Count > 0)
            {
                DataTable dtUser = new DataTable();
                strSql = string.Empty;
                string guid = string.Empty;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // This checks whether a roletype '2' user already exists for the employee
                    // type. If one does, the title is added to fullName and the guid gets an "01"
                    // suffix, so etypeid 7 becomes guid 701. Otherwise the guid is the bare
                    // etypeid.
                    string strSqlTmp = "select etypeid,userid as id from SZXMTUser where roletype='2' and etypeid='" + dt.Rows[i]["etypeid"] + "'";
                    dtUser = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSqlTmp).Tables[0];
                    if (dtUser.Rows.Count > 0)
                    {
                        fullName += dt.Rows[i]["ETitle"] + ",";
                        guid = dt.Rows[i]["etypeid"] + "01";
                    }
                    else
                    {
                        guid = dt.Rows[i]["etypeid"].ToString();
                    }

                    // Every selected row adds two inserts to one batch, whether or not a user
                    // already existed. The first creates a roletype '2' SZXMTUser with password
                    // 123456 and rightsgroupid equal to the guid. The second creates a
                    // FastSetRightsGroup row keyed by the same guid.
                    strSql += "insert into SZXMTUser(guid,userName,roletype,etypeid,userpwd,rightsgroupid) values(";
                    strSql += " '" + guid + "',";
                    strSql += "'" + EscapeSqlValue(dt.Rows[i]["ETitle"].ToString()) + "',";
                    strSql += "'2',";
                    strSql += " " + dt.Rows[i]["etypeid"] + ",";
                    strSql += "'123456',";
                    strSql += "'" + guid + "'";
                    strSql += ");";

                    strSql += "insert into FastSetRightsGroup(AccountID,AddTime) values(";
                    strSql += "'" + guid + "',";
                    // The timestamp is local time, formatted explicitly so it does not depend on
                    // the current culture.
                    strSql += "'" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "'";
                    strSql += ");";

                }

                // fullName is ref, so the titles are appended to whatever the caller passed in.
                // The last character is removed, which strips the comma after the last title.
                if (!string.IsNullOrEmpty(fullName))
                    fullName = fullName.Remove(fullName.Length - 1, 1);
                // The batch runs once, after the loop, so all inserts go to the database in a
                // single call.
                int t = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql);
                // The return value is the number of emptype rows processed, not the value t
                // returned by the batch execution.
                nCount = dt.Rows.Count;

            }
            return nCount;
        }


        /// <summary>
        /// 分离为USER
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override string IsUserPower(string DBName)
        {
            string strSql = "select userid from lockuser where spid='0001'";
            // The query and the argument 0 are passed to the helper's sqltoname, whose string
            // result is returned unchanged.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).sqltoname(strSql, 0);
        }


        /// <summary>
        /// 官网产品中心-分离层改成拆分单独语句
        /// </summary>
        /// <param name="loginid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override System.Data.DataTable IsUserLimit(string loginid, string DBName)
        {
            loginid = EscapeSqlValue(loginid);
            // Returns every Limits row for the login whose ShopRole is one of the two back-office
            // values.
            string sql = "select * from Limits where LoginID='" + loginid + "' and (ShopRole='联盟系统后台' or ShopRole='物流系统后台')";
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// Returns one page of '物流系统' rights groups, newest importtime first with guid breaking
        /// ties, and writes the total into count.
        /// </summary>
        public override DataTable GetRALMEVELUserRightsList(int page, int pagesize, ref int count, string DBName)
        {
            string sqlCount = "SELECT COUNT(*) FROM RightsGroup where Array='物流系统' ";

            count = (int)DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(sqlCount);

            // page is zero-based. Rows numbered above pagesize*page up to pagesize*page+pagesize
            // are kept, so pagesize 20 and page 2 give rows 41 to 60.
            string strSql = string.Format(@"
				SELECT * FROM
				(
				    SELECT *, ROW_NUMBER() OVER(ORDER BY importtime desc,guid) AS RowNumber FROM RightsGroup where Array='{2}' 
				)
				 AS a WHERE a.RowNumber>{0}*{1} AND a.RowNumber<=({0}*{1}+{0})", pagesize, page, "物流系统");

            return SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }

        public override System.Data.DataTable GetisstopUserRegister(string typeid, string VirualName, string DBName)
        {
            typeid = EscapeSqlValue(typeid);
            VirualName = EscapeSqlValue(VirualName);
            string where = "";
            // When VirualName is non-empty, Shownum is matched as a substring under the
            // Chinese_PRC_CI_AS collation, which ignores case.
            if (!string.IsNullOrEmpty(VirualName))
            {
                where = "and (Shownum COLLATE Chinese_PRC_CI_AS like '%" + VirualName + "%') ";
            }
            else
            {
                where = "";
            }
            // The query left joins gttype to ctype and keeps ScanMode '2' rows where either
            // table's RightsGroupID equals typeid and 排序 is empty. The outer query adds no row
            // filter, so every match comes back with its rownumber column.
            string sql = @"SELECT * FROM (
                    select  distinct g.*,c.Shownum,c.StockUnitRemark1,Title,row_number() OVER(ORDER BY g.addtime desc,g.GUID,c.[Shownum]) AS rownumber
                    from gttype g left join  ctype c on c.CTypeID=g.CTypeID 
                    where   ScanMode='2' and (g.RightsGroupID='" + typeid + "' or c.RightsGroupID='" + typeid + "') " + where + " and 排序=''";
            sql += ") a ";
            System.Data.DataTable dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            return dt;
        }

        /// <summary>
        /// 完成作用：联盟系统 职员换绑
        /// </summary>
        /// <param name="loginid"></param>
        /// <param name="guid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool updateBindingPnoneMode(string loginid, string guid, string DBName)
        {
            loginid = EscapeSqlValue(loginid);
            guid = EscapeSqlValue(guid);
            // The five parts join into a single UPDATE that moves Limits rows from loginid to
            // guid. It returns true when at least one row changed.
            string[] ss = new string[5];
            ss[0] = "update [Limits] set LoginID='";
            ss[1] = guid;
            ss[2] = "' WHERE LoginID='";
            ss[3] = loginid;
            ss[4] = "'";
            string sql = string.Concat(ss);
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }

        /// <summary>
        /// 完成作用： 联盟系统 职员换绑
        /// </summary>
        /// <param name="loginid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool delBindingPnoneMode(string loginid, string DBName)
        {
            loginid = EscapeSqlValue(loginid);
            // Returns true only when at least one Limits row for the login was deleted.
            string sql = "delete [Limits] WHERE LoginID='" + loginid + "'";
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }

        /// <summary>
        /// Uses the same zero-based paging as GetRALMEVELUserRightsList, but for '联盟系统' groups
        /// ordered by guid.
        /// </summary>
        public override DataTable GetRightsGroup(string DBName, int pagesize, int page, ref int count)
        {
            string strSql = string.Format(@"
				SELECT * FROM
				(
				    SELECT *, ROW_NUMBER() OVER(ORDER BY guid) AS RowNumber FROM RightsGroup WHERE Array='联盟系统'
				)
				 AS a WHERE a.RowNumber>{0}*{1} AND a.RowNumber<=({0}*{1}+{0})", pagesize, page);

            string sqlCount = string.Format(@"select count(*) from RightsGroup where Array='联盟系统'");
            count = (int)DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(sqlCount);

            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }

        /// <summary>
        /// 模糊查询角色
        /// </summary>
        /// <param name="pagesize"></param>
        /// <param name="page"></param>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public override System.Data.DataTable GetRALMEVELRightsSetting(int page, int pagesize, ref int count, string strWhere, string DBName)
        {
            // strWhere is appended verbatim to both the count query and the paged query. It must
            // start with a connective such as "and" and use columns valid in both queries.
            string strSqlCount = "SELECT COUNT(*) FROM  rightsGroup WHERE 1=1 " + strWhere;
            count = (int)DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(strSqlCount);
            StringBuilder strSql = new StringBuilder();
            // The placeholders are ordered differently from the other paging methods: {1} is
            // pagesize and {2} is page, and page is zero-based.
            strSql.Append(string.Format(@"
				SELECT * FROM
				(
				    SELECT a.*,ROW_NUMBER() OVER(ORDER BY a.guid) AS RowNumber FROM rightsGroup AS a WHERE 1=1 {0}
				)
				 AS a WHERE a.RowNumber>{1}*{2} AND a.RowNumber<=({1}*{2}+{1})", strWhere, pagesize, page));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }


        /// <summary>
        /// Returns true when either the code or the name is already used by any group. Call it
        /// before AddLimitGroup.
        /// </summary>
        public override bool ExistLimitGroup(string limitCode, string limitName, string DBName)
        {
            limitCode = EscapeSqlValue(limitCode);
            limitName = EscapeSqlValue(limitName);
            string sql = string.Format("select count(id) from RightsGroup where LimitCode = '{0}' or LimitName = '{1}'", limitCode, limitName);
            return (int)DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(sql) > 0 ? true : false;
        }



        /// <summary>
        /// Returns true only when the row with that ID was updated. ExistEditLimitGroup is the
        /// matching duplicate check.
        /// </summary>
        public override bool EditLimitGroup(string LimitId, string limitCode, string limitName, string comment, string DBName)
        {
            LimitId = EscapeSqlValue(LimitId);
            limitCode = EscapeSqlValue(limitCode);
            limitName = EscapeSqlValue(limitName);
            comment = EscapeSqlValue(comment);
            string sql = "Update RightsGroup set LimitCode = '{0}', LimitName = '{1}', Comment = '{2}' Where ID='{3}'";
            string strSql = string.Format(sql, limitCode, limitName, comment, LimitId);
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 0 ? true : false;
        }

        /// <summary>
        /// Relations pointing at the group are first moved to LimitID '0', then the group itself is
        /// deleted.
        /// </summary>
        public override bool DelLimitGroup(string id, string DBName)
        {
            id = EscapeSqlValue(id);
            //删除角色
            string strSql = string.Format(@"update LimitRalation set LimitID= '0' where LimitID = '{0}'", id);

            // The delete runs whenever the helper's result for the relation update is not
            // negative. The method returns true only if the RightsGroup row was removed.
            if (DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) >= 0)
            {

                strSql = string.Format(@"delete from RightsGroup where id = '{0}'", id);
                int i = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql);
                return i > 0;

            }

            return false;

        }

        /// <summary>
        /// Returns every Limits row whose machinetype is '物流系统', with a fixed list of columns.
        /// </summary>
        public override System.Data.DataTable GetRALMEVELMobileTreeList(string DBName)
        {
            StringBuilder strSql = new StringBuilder();

            strSql.Append(@"
SELECT limitID
      ,limitName
      ,TypeID
      ,RelvalueField
      ,SetUp
      ,lastimportTime
      ,lastequipment
FROM Limits  where machinetype='物流系统';
");

            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// Inserts the group with AddTime from DateTime.Now.ToString(), whose format follows the
        /// current culture.
        /// </summary>
        public override bool AddLimitGroup(string limitCode, string limitName, string comment, string DBName)
        {
            limitCode = EscapeSqlValue(limitCode);
            limitName = EscapeSqlValue(limitName);
            comment = EscapeSqlValue(comment);

            string strSql = string.Format(@"insert into RightsGroup (LimitCode, LimitName, Comment, AddTime) values ('{0}', '{1}', '{2}', '{3}')", limitCode, limitName, comment, DateTime.Now.ToString());
            bool result = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 0 ? true : false;
            if (result)
            {
                //保存权限默认
                strSql = string.Format(@"insert into LimitRalation (LimitId, LoginId, LoginLimits) select id, 'admin', '' from RightsGroup where LimitCode = '{0}'", limitCode);
                return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 0 ? true : false;
            }
            return result;
        }

        /// <summary>
        /// Works like ExistLimitGroup but skips the group being edited, so a group can keep its own
        /// code and name.
        /// </summary>
        public override bool ExistEditLimitGroup(string LimitId, string limitCode, string limitName, string DBName)
        {
            LimitId = EscapeSqlValue(LimitId);
            limitCode = EscapeSqlValue(limitCode);
            limitName = EscapeSqlValue(limitName);
            string sql = string.Format(@"select count(id) from RightsGroup where (LimitCode = '{0}' or LimitName = '{1}') and id != '{2}'", limitCode, limitName, LimitId);
            return (int)DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(sql) > 0 ? true : false;
        }

        /// <summary>
        /// Keeps only '联盟系统后台' entries whose SetUp column equals the text 'false'.
        /// </summary>
        public override System.Data.DataTable GetRALMEVELServTreeList(string DBName)
        {
            StringBuilder strSql = new StringBuilder();

            strSql.Append(@"
SELECT limitID
      ,limitName
      ,TypeID
      ,RelvalueField
      ,SetUp
      ,lastimportTime
      ,lastequipment
FROM Limits  where machinetype='联盟系统后台' and SetUp='false'
");

            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        public override System.Data.DataTable GetFastSetRightsGroup(string DBName)
        {
            StringBuilder strSql = new StringBuilder();

            strSql.Append(@"select * from FastSetRightsGroup");


            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        public override System.Data.DataTable GetRightsByRightsGroupId(string id, string DBName)
        {
            // Returns every LimitRalation row linked to the group id.
            id = EscapeSqlValue(id);
            StringBuilder strSql = new StringBuilder();

            strSql.Append(@"select * from LimitRalation where LimitId='"+id+"'");


            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// Only builds SQL text and never runs it. Each statement ends with "\n;" so several can be
        /// concatenated and passed to UpdateFastSetRightsGroup. limitValue names the column to set.
        /// A null limitType throws at Equals.
        /// </summary>
        public override string AddFastSetRightsGroup(string userid, string limitType, string limitValue)
        {
            userid = EscapeSqlValue(userid);
            StringBuilder strSql = new StringBuilder();

            if (limitType.Equals("团购权限"))
            {
                // The literal '''1''' stores the three characters '1', quotes included, which is
                // what GetRALMEVELPriceRightsList compares against. '团购权限' updates every row of
                // the account regardless of LimitType.
                strSql.Append(@"update FastSetRightsGroup set " + QuoteSqlIdentifier(limitValue) + "='''1'''where AccountID='" + userid + "'\n;");
            }
            else
            {
                // Other limit types update only the account's row with the matching LimitType.
                strSql.Append(@"update FastSetRightsGroup set " + QuoteSqlIdentifier(limitValue) + "='''1'''where AccountID='" + userid + "' and LimitType='" + EscapeSqlValue(limitType) + "'\n;");
            }
            return strSql.ToString();
        }


        public override int UpdateFastSetRightsGroup(string sql, string DBName)
        {
            // Executes the SQL text as given, typically the concatenated output of
            // AddFastSetRightsGroup, and returns the helper's result.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
        }

        public override System.Data.DataTable GetRALMEVELPriceRightsList(string userid, string DBName)
        {
            userid = EscapeSqlValue(userid);
            StringBuilder strSql = new StringBuilder();

            // UNION ALL joins two halves. Each half returns the child atype rows under one titled
            // parent that the account is linked to through RightsGroupRel.types, as long as one of
            // that half's flags holds '1' with its quotes. The parent subquery sits after "=", so
            // it must return at most one row.
            strSql.Append(@"select * from atype where parentid=
(select
  atypeid
 from atype where title='联盟系统') and
 atypeid in 
(select distinct at.atypeid from RightsGroupRel as rg
 inner join FastSetRightsGroup as fr on fr.AccountID=rg.AccountID 
 inner join atype as at on at.atypeid=rg.types 
 where rg.AccountID='"+userid+@"' and (fr.FoodSettings='''1'''
or fr.InventorySettings='''1'''
or fr.PriceSettings='''1'''
or fr.ClientSettings='''1'''
or fr.BasicUnitSettings='''1'''))UNION ALL

select * from atype where parentid=
(select
  atypeid
 from atype where title='物流系统') and
 atypeid in 
(select distinct at.atypeid from RightsGroupRel as rg
 inner join FastSetRightsGroup as fr on fr.AccountID=rg.AccountID 
 inner join atype as at on at.atypeid=rg.types 
 where rg.AccountID='"+userid+@"' and (fr.RouteMArk='''1'''
or fr.RouteAppMarker='''1'''))

");


            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
    }
}
