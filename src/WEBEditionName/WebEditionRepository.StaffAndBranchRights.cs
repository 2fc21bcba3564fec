/*
 * Reads and writes permission data for a SQL Server database picked by DBName: module and branch
 * rights from Sys_PZ_CL, per-user grants in FirstRight, and permission-group fields from
 * DBForLimitFiled and Menu_Right. Each read builds one SQL string, runs it through the helper from
 * getDbHelper(DBName) and returns the first table of the result. The two list readers pick their
 * query by the user: "-1" skips the user lookup, while other ids are classified by the
 * PasswordHash value stored for them in UserInfo. The two update methods send their arguments to
 * the nf_SQL_InsertUprole procedure, and the remaining writers delete, copy or re-point FirstRight
 * rows with built statements.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using Model;

namespace DBUtility.WEBEditionName
{
    public partial class WebEditionRepository : BaseWEBEditionName
    {
        #region 权限的常规设置
        /// <summary>
        /// 获取员工人员的权限数据集
        /// </summary>
        public override DataTable GetRALMEVELStaffMemberRights(string ParId, string UserId, string DBName)
        {
            // UserId goes inside quoted literals in every branch below, so it passes through
            // EscapeSqlLiteral first; ParId is turned into an IN list by SqlLiteralList.
            UserId = EscapeSqlLiteral(UserId);
            string strSQL = "";
            string strStationName = "";
            string strStationId = "";
            string strDepartmentName = "";
            string strAllocateBusinessName ="";
            string parSQL = string.Empty;
            // A non-empty ParId keeps only rows whose AllocateBusinessId is in that list. An empty
            // or null ParId instead drops one fixed category id.
            if (!string.IsNullOrEmpty(ParId))
                parSQL = string.Format(" and AllocateBusinessId in ({0}) ", SqlLiteralList(ParId));
            else
                parSQL = " and AllocateBusinessId!='3D6AC52C713C4FB59C6AFB39F1785676'";
            // These strings become bracketed column aliases, so callers see these headers. Of the
            // letter codes in the rights header, the SQL REPLACE only rewrites 'R', to '插入,'.
            strStationName = "名称($)";
            strStationId = "模块编码($)";
            strDepartmentName = "权限项 ( R插入 | U修改 | D删除 | A审核 | X取消 | T弹出 | S查询 | P打印导出 | E打印 | I导入 | U打印导出 | W撤回  | 变量导出 )";
            strAllocateBusinessName = "权限分类($)";
            // "-1" skips the UserInfo lookup and returns every active named module row whose PZY
            // differs from "-1".
            if (String.Equals(UserId, "-1"))
            {
                // Every CASE arm maps a NULL Name to '', and a NULL Level_Id falls to ELSE and
                // stays NULL. Either way, "!= ''" drops the row, so only named modules are
                // returned.
                strSQL = "SELECT * FROM (SELECT Id AS [" + strStationId + "], AllocateBusinessName AS [" + strAllocateBusinessName + "], CASE WHEN ([Name] IS NULL) AND (Level_Id IN (0, 1)) THEN '' WHEN ([Name] IS NULL) AND (Level_Id IN (2, 3)) THEN '' WHEN ([Name] IS NULL) AND (Level_Id >= 4) THEN '' ELSE [Name] END AS [" + strStationName + "], REPLACE([MenuRightLimit], 'R', '插入,') AS [" + strDepartmentName + "], Id, PZY, State, AllocateBusinessId " +
                            "FROM         Sys_PZ_CL WHERE (LEFT(type, 2) = 'mu')) AS a WHERE isnull(State,0)=0 and [" + strStationName + "] != '' and PZY != '" + UserId + "' " + parSQL;
            }
            else
            {
                //如果用户是非单位用户,则超级管理员获取所有权限,单位管理员获取除机构管理权限外所有权限,其他用户获取所拥有的权限
                string strJG2 = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).sqltoname("select PasswordHash from UserInfo where UserId='" + UserId + "'", 0);
                //超级管理员
                if (String.Equals(strJG2, "<super-admin-password-hash>"))
                {
                    // The branch for the fixed PasswordHash value applies no name or PZY filter,
                    // so it also returns unnamed active modules.
                    strSQL = "SELECT * FROM (SELECT Id AS [" + strStationId + "], AllocateBusinessName AS [" + strAllocateBusinessName + "], CASE WHEN ([Name] IS NULL) AND (Level_Id IN (0, 1)) THEN '' WHEN ([Name] IS NULL) AND (Level_Id IN (2, 3)) THEN '' WHEN ([Name] IS NULL) AND (Level_Id >= 4) THEN '' ELSE [Name] END AS [" + strStationName + "], REPLACE([MenuRightLimit], 'R', '插入,') AS [" + strDepartmentName + "], Id, PZY, State, AllocateBusinessId " +
                                "FROM         Sys_PZ_CL WHERE (LEFT(type, 2) = 'mu')) AS a WHERE isnull(State,0)=0 " + parSQL;
                }
                //单位管理员
                else if (String.Equals(strJG2, "-20"))
                {
                    // A stored value of "-20" gets the same query as the branch above but excludes
                    // one fixed module Id.
                    strSQL = "SELECT * FROM (SELECT Id AS [" + strStationId + "], AllocateBusinessName AS [" + strAllocateBusinessName + "], CASE WHEN ([Name] IS NULL) AND (Level_Id IN (0, 1)) THEN '' WHEN ([Name] IS NULL) AND (Level_Id IN (2, 3)) THEN '' WHEN ([Name] IS NULL) AND (Level_Id >= 4) THEN '' ELSE [Name] END AS [" + strStationName + "], REPLACE([MenuRightLimit], 'R', '插入,') AS [" + strDepartmentName + "], Id, PZY, State, AllocateBusinessId " +
                                "FROM         Sys_PZ_CL WHERE (LEFT(type, 2) = 'mu')) AS a WHERE isnull(State,0)=0 and Id !='22222222222333333333344444444455' " + parSQL;
                }
                //普通用户
                else
                {
                    // For other users, rights come from FirstRight grants with LoginFromID '0' and
                    // a NULL or '0' type. The grants are grouped so each (PZY, FromID, LoginToID)
                    // appears once. Only root grants (PZY = FromID) made to this UserId are kept.
                    strSQL = "SELECT * FROM ( " +
                               " SELECT Sys_PZ_CL.Id AS [" + strStationId + "], Sys_PZ_CL.AllocateBusinessName AS [" + strAllocateBusinessName + "], CASE WHEN ([Name] IS NULL) AND (Level_Id IN (0, 1)) THEN '' WHEN ([Name] IS NULL) AND (Level_Id IN (2, 3)) THEN '' WHEN ([Name] IS NULL) AND (Level_Id >= 4) THEN '' ELSE [Name] END AS [" + strStationName + "],  REPLACE(" +
                               " [MenuRightLimit], 'R', '插入,') AS [" + strDepartmentName + "], A.PZY, A.FromID, A.LoginToID, Sys_PZ_CL.AllocateBusinessId, Sys_PZ_CL.State FROM Sys_PZ_CL INNER JOIN " +
                               "     (SELECT PZY,FromID,LoginToID FROM   FirstRight WHERE(LoginFromID='0') and isnull(type,'0')='0' GROUP BY PZY,FromID,LoginToID) AS A ON  Sys_PZ_CL.Id = A.PZY WHERE " +
                               "    (LEFT(Sys_PZ_CL.type, 2) = 'mu')) asa WHERE isnull(State,0)=0 and PZY=FromID and [" + strStationName + "] != '' and LoginToID = '" + UserId + "' " + parSQL;
                }
            }

            // Only the first result table is returned.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSQL).Tables[0];
        }
        /// <summary>
        /// 更新会员权限规则
        /// </summary>
        public override int UpdateRALMEVELStaffMemberRights(string EditionName, string AtypeId, string PZT, string UserId, string DBName)
        {
            // The procedure name is sent both as the @spname argument and as the procedure to run.
            string strSP = "nf_SQL_InsertUprole";
            IDataParameter[] parameters =
			    {
				    new SqlParameter("@spname", strSP),
				    new SqlParameter("@userfromid", UserId),
				    new SqlParameter("@loginfromid", AtypeId),//此ID为0：为表示为网站管理员权限设置
				    new SqlParameter("@atype", PZT),
                    new SqlParameter("@editionname", EditionName)
			    };
            // The helper's boolean result is mapped to 1 for true and 0 for false.
            if (DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).IsRunProcedure("nf_SQL_InsertUprole", parameters))
                return 1;
            return 0;
        }
        /// <summary>
        /// 获取机构的权限集合
        /// </summary>
        public override DataTable GetRALMEVELBranchList(string sqlWhere, string order, string ParId, string UserId, string DBName)
        {
            // UserId is escaped for the same reason as in the member-rights reader.
            UserId = EscapeSqlLiteral(UserId);
            string strSQL = "";
            string strStationName = "";
            string strStationId = "";
            string strDepartmentName = "";
            string strAllocateBusinessName = "";
            string parSQL = "";
            // A non-empty ParId matches children through BuyLink. For example, ParId "P1" and id
            // "X" match a BuyLink of "P1X".
            if (ParId != "")
                parSQL = " and ('" + EscapeSqlLiteral(ParId) + "'+id=BuyLink) ";
            // An empty ParId selects top-level rows (NULL or empty ParentId) plus one fixed id. A
            // null ParId falls into the branch above instead.
            if (ParId == "")
                parSQL = " and (isnull(ParentId,'')='' or id='3D6AC52C713C4FB59C6AFB39F1785676') ";
            strStationName = "名称($)";
            strStationId = "机构编码($)";
            strDepartmentName = "权限项 ( R插入 | U修改 | D删除 | A审核 | X取消 | T弹出 | S查询 | P打印导出 | E打印 | I导入 | U打印导出 | W撤回  | 变量导出 )";
            strAllocateBusinessName = "权限分类($)";
            if (String.Equals(UserId, "-1"))
            {
                // In this branch the code column comes first, while in the other branches the name
                // column leads. Code that reads columns by position must allow for both orders.
                strSQL = String.Format("SELECT Id AS [" + strStationId + "], AllocateBusinessName AS [" + strAllocateBusinessName + "], [" + strStationName + "], PZY, 排序字段 FROM (SELECT Sys_PZ_CL.*, isnull(Name,'') AS [" + strStationName + "], " +
                "REPLACE(MenuRightLimit, 'R', '插入| ') AS [" + strDepartmentName + "] FROM Sys_PZ_CL WHERE (LEFT(type, 2) = 'mu')) as a where isnull(state,0)=0 and [" + strStationName + "] != '' " +
                "and PZY != '" + UserId + "' " + parSQL);
            }
            else
            {
                // The branch is chosen by comparing this PasswordHash value with the same literals
                // used in the member-rights reader.
                string strJG2 = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).sqltoname("select PasswordHash from UserInfo where UserId='" + UserId + "'", 0);
                //超级管理员
                if (String.Equals(strJG2, "<super-admin-password-hash>"))
                {
                    strSQL = String.Format("SELECT [" + strStationName + "], Id AS [" + strStationId + "], AllocateBusinessName AS [" + strAllocateBusinessName + "], PZY, 排序字段 FROM (SELECT Sys_PZ_CL.*, isnull(Name,'') AS [" + strStationName + "], " +
                    "REPLACE (MenuRightLimit, 'R', '插入| ') AS [" + strDepartmentName + "] FROM         Sys_PZ_CL WHERE (LEFT(type, 2) = 'mu')) as a where isnull(state,0)=0 " + parSQL);
                }
                //单位管理员
                else if (String.Equals(strJG2, "-20"))
                {
                    // As in the member-rights reader, "-20" differs from the fixed-value branch
                    // only by excluding one Id.
                    strSQL = String.Format("SELECT [" + strStationName + "], Id AS [" + strStationId + "], AllocateBusinessName AS [" + strAllocateBusinessName + "], PZY, 排序字段 FROM (SELECT Sys_PZ_CL.*, isnull(Name,'') AS [" + strStationName + "], " +
                    "REPLACE (MenuRightLimit, 'R', '插入| ') AS [" + strDepartmentName + "] FROM         Sys_PZ_CL WHERE (LEFT(type, 2) = 'mu')) as a where isnull(state,0)=0 and Id !='22222222222333333333344444444455' " + parSQL);
                }
                //普通用户
                else
                {
                    // Unlike the member query, this one joins on Sys_PZ_CL.PZY = FirstRight.FromID
                    // rather than Id = PZY, and the grants are not grouped first.
                    strSQL = String.Format(
                    "SELECT [" + strStationName + "], Id AS [" + strStationId + "], AllocateBusinessName AS [" + strAllocateBusinessName + "], PZY, 排序字段 FROM (SELECT Sys_PZ_CL.*, isnull(Sys_PZ_CL.Name,'') AS [" + strStationName + "], " +
                    "REPLACE(Sys_PZ_CL.MenuRightLimit, 'R', '插入| ') AS [" + strDepartmentName + "], FirstRight.LoginToID FROM dbo.Sys_PZ_CL INNER JOIN " +
                    "FirstRight ON dbo.Sys_PZ_CL.PZY = FirstRight.FromID" +
                        " WHERE (LEFT(Sys_PZ_CL.type, 2) = 'mu') and isnull(FirstRight.type,'0')='0' " +
                        " and FirstRight.PZY = FirstRight.FromID and FirstRight.LoginFromID='0') as a where (isnull(state,0)=0) " +
                    " and [" + strStationName + "] != '' and LoginToID='" + UserId + "' " + parSQL);
                }

            }

            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSQL).Tables[0];
        }
        /// <summary>
        /// 更新机构权限规则
        /// </summary>
        public override int UpdateRALMEVELBranchRights(string EditionName, string PCode, string PZT, string UserId, string DBName)
        {
            // Same procedure call as the member-rights update, with PCode passed as @loginfromid.
            string strSP = "nf_SQL_InsertUprole";
            IDataParameter[] parameters =
			    {
				    new SqlParameter("@spname", strSP),
				    new SqlParameter("@userfromid", UserId),
				    new SqlParameter("@loginfromid", PCode),//此ID为0：为表示为网站管理员权限设置
				    new SqlParameter("@atype", PZT),
                    new SqlParameter("@editionname", EditionName)
			    };
            // True from IsRunProcedure becomes 1, anything else 0.
            if (DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).IsRunProcedure("nf_SQL_InsertUprole", parameters))
                return 1;
            return 0;
        }
        /// <summary>
        /// 获取权限复制的会员集合
        /// </summary>
        public override DataTable GetRALMEVELCopyRightsList(string where, string DBName)
        {
            // The where text is placed between the type filter and ORDER BY, so it must begin with
            // a connective such as "and".
            StringBuilder strSql = new StringBuilder();
            strSql.Append("SELECT [ID],[Name] as name from Sys_PZ_CL where type in('1','2','3','4') " + where + " order by Name");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
        /// <summary>
        /// 删除以前权限
        /// </summary>
        public override int DeleteRALMEVELRights(string _LoginID, string FromID, string DBName)
        {
            // The batch sends a SELECT of this login's FirstRight rows, then a DELETE. The DELETE
            // removes only rows granted to _LoginID whose FromID is one of the listed ids and
            // exists in Sys_PZ_CL.
            _LoginID = EscapeSqlLiteral(_LoginID);
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select * from FirstRight where  LoginFromID='0' and (LoginToid ='" + _LoginID + "') ");
            // FromID may hold several ids; SqlLiteralList turns them into the IN list.
            strSql.Append("delete from FirstRight where LoginToID= '" + _LoginID + "' and FromID in (select id from Sys_PZ_CL Where Id in( " + SqlLiteralList(FromID) + ")) ");

            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }
        /// <summary>
        /// 复制权限
        /// </summary>
        public override int CopyRALMEVELBasicRights(string _LoginID, string FromID, string DBName)
        {
            // Copies FirstRight rows given out by FromID into new rows granted to _LoginID.
            // LoginFromID, FromID, PZY and Sort are copied as they are, while type is not
            // inserted.
            _LoginID = EscapeSqlLiteral(_LoginID);
            FromID = EscapeSqlLiteral(FromID);
            StringBuilder strSql = new StringBuilder();

            strSql.Append("insert FirstRight( LoginFromID, LoginToID, FromID, PZY, Sort)");
            strSql.Append("select LoginFromID,'" + _LoginID + "' LoginToID,FromID,PZY,Sort from FirstRight where  PZY != 'B8467B9987F041499554659C806AB294' ");
            // A source row's PZY must be either a root grant already made to _LoginID with
            // LoginFromID '0', or a FromID of such a grant combined with LoginFromID equal to
            // _LoginID.
            strSql.Append("and ((PZY in (select PZY from FirstRight where PZY !='B8467B9987F041499554659C806AB294' and PZY=FromID and loginfromid='0' and loginfromid<>loginToid " +
                " and LoginToID='" + _LoginID + "' and isnull(type,0)=0 group by PZY )) or ");
            strSql.Append("( PZY in (select FromID from FirstRight where loginfromid='0' and loginfromid<>loginToid and LoginToID='" + _LoginID + "' and isnull(type,0)=0 " +
                " group by FromID ) and loginfromid ='"+ _LoginID + "')) ");
            // FromIDs that _LoginID already holds as self-granted rows are not copied again. Rows
            // under two fixed PZY values are exempt from this check.
            strSql.Append("and (FromID  not in (Select FromID from FirstRight where LoginFromid = '" + _LoginID + "' and LoginToID = '" + _LoginID + "' and PZY != '3D6AC52C713C4FB59C6AFB39F1785676'and PZY !='9994C02CBEBC4584BD344410CF2C22B2' ) ) ");
            strSql.Append("and (PZY !='" + _LoginID +"' and PZY !='" + FromID + "' and PZY !='3D6AC52C713C4FB59C6AFB39F1785676' and PZY !='9994C02CBEBC4584BD344410CF2C22B2' ) ");
            // Here the unqualified Type is FirstRight's. A row is skipped if its type is already
            // used by Sys_PZ_CL entries granted to either id, unless the type is 'mu'.
            strSql.Append("and (Type not in (select Type from Sys_PZ_CL where id in (select FromID from FirstRight where (LoginToID ='" + _LoginID + "' OR LoginToID ='" + FromID + "' ) ) ) or Type='mu') ");
            // Entries of one fixed category at Level_Id 4 are never copied.
            strSql.Append("and (FromID  not in (Select id from Sys_PZ_Cl where AllocateBusinessId='3D6AC52C713C4FB59C6AFB39F1785676' and Level_Id='4' ) )  ");
            // Source rows must have been granted from FromID to someone other than _LoginID.
            strSql.Append("and LoginToID !='" + _LoginID + "' and Loginfromid='" + FromID + "' ");
            strSql.Append("and FromID !='" + _LoginID + "' and FromID !='" + FromID + "' ");
            strSql.Append("and LoginFromID !='" + _LoginID + "' and LoginToID !='" + FromID + "' ");
            strSql.Append("and FromID not in ('" + _LoginID + "','" + FromID + "') ");

            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        /// <summary>
        /// 修改价格符合首付的权限
        /// </summary>
        public override int UpdateRALMEVELPriceRights(string _LoginID, string FromID, string DBName)
        {
            _LoginID = EscapeSqlLiteral(_LoginID);
            FromID = EscapeSqlLiteral(FromID);
            StringBuilder strSql = new StringBuilder();

            // Re-points _LoginID's grants received from FromID so they show _LoginID as FromID.
            // Only grants whose PZY is a Sys_PZ_CL id under one fixed parent PZY are changed.
            strSql.Append("UPDATE FirstRight SET FromID='" + _LoginID + "' WHERE PZY in (select id from Sys_PZ_CL where PZY='1A18A54558CA49F194E0A43511339CC8') and LoginToID='" + _LoginID + "' AND (LoginFromID='" + FromID + "') ");


            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }
        #endregion 
        #region 后台用户权限扩展类

        /// <summary>
        /// 分页获取权限组的字段
        /// </summary>
        public override DataTable GetLimitGroupSet(int pagesize, int page,string LimitId,ref int count,string DBName)
        {
            // The total count covers every field of the group, whatever page is asked for.
            string strCountSql = string.Format("Select count(*) from DBForLimitFiled where LimitId = '{0}'", EscapeSqlLiteral(LimitId));
            count = (int)DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(strCountSql);
            // Page acts as a zero-based row offset. For example, page 0 with pagesize 10 gives
            // rownum >= 1 and TOP 10, which is rows 1 to 10 ordered by id. TOP is always page +
            // pagesize.
            string strSQL = string.Format("SELECT TOP {2} Id,KeyName from (SELECT  row_number() over(order by id) as 'rownum',"+
                "[Id],[KeyName] FROM [DBForLimitFiled] where LimitId = '{0}') S WHERE rownum >= {1} ", EscapeSqlLiteral(LimitId), ((page + 1)), ((page + pagesize)));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSQL).Tables[0];
        }


        /// <summary>
        /// 获取树形框树表
        /// </summary>
        public override DataTable GetTreeTabel(string DBName, string sql)
        {
            // The caller's SQL text runs unchanged, and the first result table is returned.
            string strSQL = sql;
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSQL).Tables[0];
        }
    
        
        /// <summary>
        /// 获取普通用户可变的操作权限种类
        /// </summary>
        public override DataTable GetBelrator_UserLimitType(string sort, string DBName, ref int count, int pagesize, int page, string LimitId)
        {

            // The sort text follows the derived table here, while in the data query it becomes the
            // OVER() clause. It must read correctly in both places. The count does not filter by
            // LimitId.
            string strCountSql = string.Format("Select Count(*) from  (SELECT DBForLimitFiled.Id AS FiledId,Menu_Right.Id AS LimitId,DBForLimitFiled.KeyName, "+
                         "Menu_Right.MenuRightKey, Menu_Right.MenuRightLimit FROM            DBForLimitFiled INNER JOIN "+
                         "Menu_Right ON DBForLimitFiled.LimitId = Menu_Right.Id) as a {0} ",sort);

            count = (int)DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(strCountSql);

            // Rows are numbered across the whole join before LimitId is applied, so rownum counts
            // rows of every group. Paging follows the same page + 1 and page + pagesize arithmetic
            // as GetLimitGroupSet.
            string strSQL = string.Format("SELECT TOP {2} * from(SELECT row_number() over({0}) as 'rownum', a.* FROM "+ 
                        "(SELECT DBForLimitFiled.Id AS FiledId,Menu_Right.Id AS LimitId, DBForLimitFiled.KeyName, "+
                        "Menu_Right.MenuRightKey, Menu_Right.MenuRightLimit,排序字段 FROM  DBForLimitFiled  INNER JOIN Menu_Right ON "+
                        "DBForLimitFiled.LimitId = Menu_Right.Id) as a) as b WHERE rownum >= {1} and LimitId = '{3}' ", sort, page + 1, page + pagesize, EscapeSqlLiteral(LimitId));
            
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSQL).Tables[0];
        }
        #endregion

    }
}
