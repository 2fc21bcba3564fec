/*
 * Builds SQL text and runs it on the connection that SQLDBManger.getDbHelper returns for DBName.
 * The queries cover branch lists filtered by the user's role, staff and branch right updates
 * through one stored procedure, copying of rights rows from one user to another, paged reads of
 * limit types and certificate kinds, and add, edit, delete and duplicate checks for certificate
 * kinds. Each method gets a fresh helper per call, and no state is shared between methods. The
 * paged reads first set the ref count with a count query. They then fetch one zero-based page with
 * a "top n … not in (top n*page …)" pattern.
 */
using DBUtility.DBManager;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Web;

namespace DBUtility.WEBEditionName
{
    public partial class WebEditionDataAccess2 : BaseWEBEditionName
    {
        /// <summary>
        /// 获取查询权限的数据
        /// </summary>
        /// <param name="ParId">部门编码</param>
        /// <param name="UserId">操作人员</param>
        /// <param name="DBName">数据连接</param>
        /// <returns></returns>
        public override DataTable GetRALMEVELStaffMemberRights(string ParId, string UserId, string DBName)
        {
            // Exactly one of the four branches below assigns sql, so the final Query always
            // receives a full statement.
            string sql = "";
            string selectPart = string.Empty;
            string fromPart = string.Empty;
            string orderPart = string.Empty;
            string wherePart = string.Empty;

            string DeptId_where = string.Empty;

            // DeptId_where is a subquery used as an "in (…)" filter. With ParId "A1" it becomes
            // select BRANCHCODE from B_BRANCH where BRANCHCODE='A1', which keeps only that branch.
            // An empty or null ParId selects every branch code, so the filter keeps all rows.
            if (!string.IsNullOrEmpty(ParId))
            {
                DeptId_where = string.Concat("select BRANCHCODE from B_BRANCH where BRANCHCODE='", ParId, "'");
            }
            else
            {
                DeptId_where = "select  BRANCHCODE from B_BRANCH";
            }

            // These keyword fragments are spliced into every query array below, so editing one
            // changes all the built statements.
            selectPart = "select";
            fromPart = "from B_BRANCH";
            orderPart = "order by";
            wherePart = "where";
            // Reads the stype of the user's role by left-joining WLTUSER to WLTROLE on syjs. A
            // UserId with no WLTUSER row yields an empty table, and Rows[0] then throws. A user
            // whose role has no match yields DBNull, which ToString turns into "", so that user
            // falls to the else branch.
            if (SQLDBManger.getDbHelper(DBName).Query(string.Concat("select B.stype from WLTUSER as A left join WLTROLE as B on A.syjs=B.syjs where A.syryid='", UserId, "'")).Tables[0].Rows[0]["stype"].ToString() == "W")
            {
                // For role type "W", with UserId 7, this concatenates to: select * from B_BRANCH
                // where BRANCHCODE in (select BRANCHCODE from B_BRANCH) and BRANCHCODE in (select
                // BRANCHCODE from B_USER where SYRYID in (7)) and BRANCHCODE in (DeptId_where)
                // order by BRANCHCODE. UserId sits unquoted inside the in list.
                string[] Title = new string[16]
                {
                    "select * ", fromPart, " ", wherePart, " BRANCHCODE in (", selectPart, " BRANCHCODE from B_BRANCH", "",
                    ") and BRANCHCODE in (", selectPart, " BRANCHCODE from B_USER where SYRYID in (", UserId, ")) and BRANCHCODE in (", DeptId_where, ") ", string.Concat(orderPart, " BRANCHCODE")
                };
                sql = string.Concat(Title);
            }
            else
            {
                // For other role types, the user's PARENTBRANCHCODE from B_USER decides which
                // query is built. The string from sqltoname is compared with fixed codes.
                string deptid = string.Concat("select PARENTBRANCHCODE from B_USER where SYRYID='", UserId, "'");
                string str = SQLDBManger.getDbHelper(DBName).sqltoname(deptid, 0);
                // Parent codes "2102" and "0018" build the same text without the B_USER filter.
                // Such users get every branch that passes DeptId_where.
                if (str == "2102")
                {
                    string[] ErrUp = new string[12] { "select * ", fromPart, " ", wherePart, " BRANCHCODE in (", selectPart, " BRANCHCODE from B_BRANCH", "", ") and BRANCHCODE in (", DeptId_where, ") ", string.Concat(orderPart, " BRANCHCODE") };
                    sql = string.Concat(ErrUp);
                }
                else if (str == "0018")
                {
                    string[] Title = new string[12] { "select * ", fromPart, " ", wherePart, " BRANCHCODE in (", selectPart, " BRANCHCODE from B_BRANCH", "", ") and BRANCHCODE in (", DeptId_where, ") ", string.Concat(orderPart, " BRANCHCODE") };
                    sql = string.Concat(Title);
                }
                else
                {
                    // Any other parent code gets the same per-user B_USER filter as role type "W".
                    string[] Title2 = new string[16]
                    {
                        "select * ", fromPart, " ", wherePart, " BRANCHCODE in (", selectPart, " BRANCHCODE from B_BRANCH", "",
                        ") and BRANCHCODE in (", selectPart, " BRANCHCODE from B_USER where SYRYID in (", UserId, ")) and BRANCHCODE in (", DeptId_where, ") ", string.Concat(orderPart, " BRANCHCODE")
                    };
                    sql = string.Concat(Title2);
                }
            }
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// 更新权限修改
        /// </summary>
        /// <param name="EditionName"></param>
        /// <param name="AtypeId"></param>
        /// <param name="PZT"></param>
        /// <param name="UserId"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int UpdateRALMEVELStaffMemberRights(string EditionName, string AtypeId, string PZT, string UserId, string DBName)
        {
            // "32" is the only parameter that differs from UpdateRALMEVELBranchRights, which calls
            // the same procedure with "26". @Id carries AtypeId here.
            string rightType = "32";
            IDataParameter[] parameters = new IDataParameter[5]
            {
                new SqlParameter("@Type", rightType),
                new SqlParameter("@UserId", UserId),
                new SqlParameter("@Id", AtypeId),
                new SqlParameter("@PZT", PZT),
                new SqlParameter("@EditionName", EditionName)
            };
            // The result reports only whether IsRunProcedure returned true: 1 if so, otherwise 0.
            // It is not a row count.
            if (SQLDBManger.getDbHelper(DBName).IsRunProcedure("USP_RALMEVEL_UpdateRALMEVELStaffMemberRights", parameters))
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// 获取查询权限的数据
        /// </summary>
        /// <param name="sqlWhere"></param>
        /// <param name="order"></param>
        /// <param name="ParId"></param>
        /// <param name="UserId"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetRALMEVELBranchList(string sqlWhere, string order, string ParId, string UserId, string DBName)
        {
            // Whatever the arguments, callers get a new DataTable with no columns and no rows.
            DataTable dt = new DataTable();
            return dt;
        }

        /// <summary>
        /// 更新 网点权限修改
        /// </summary>
        /// <param name="EditionName"></param>
        /// <param name="PCode"></param>
        /// <param name="PZT"></param>
        /// <param name="UserId"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int UpdateRALMEVELBranchRights(string EditionName, string PCode, string PZT, string UserId, string DBName)
        {
            // Same procedure and parameter layout as the staff update, with @Type "26" and the
            // branch code PCode in @Id.
            string rightType = "26";
            IDataParameter[] parameters = new IDataParameter[5]
            {
                new SqlParameter("@Type", rightType),
                new SqlParameter("@UserId", UserId),
                new SqlParameter("@Id", PCode),
                new SqlParameter("@PZT", PZT),
                new SqlParameter("@EditionName", EditionName)
            };
            if (SQLDBManger.getDbHelper(DBName).IsRunProcedure("USP_RALMEVEL_UpdateRALMEVELStaffMemberRights", parameters))
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// 获取人员权限复制的权限(人员复制界面)
        /// </summary>
        /// <param name="where"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetRALMEVELCopyRightsList(string where, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // where is inserted whole, so it must be empty or a complete clause with its own
            // keyword. Rows come back ordered by the 分类 column, descending.
            sb.Append(string.Concat("select * from VIEW_RALMEVEL_STAFFRIGHT ", where, " order by 分类 desc "));
            return SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }

        /// <summary>
        /// 删除业务权限
        /// </summary>
        /// <param name="_LoginID"></param>
        /// <param name="FromID"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int DeleteRALMEVELRights(string _LoginID, string FromID, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // The first delete removes every V_RALMEVEL_STAFFRIGHT row whose PARENTSYRYID is
            // _LoginID. The trailing space separates it from the next delete in the same batch.
            sb.Append(string.Concat("delete V_RALMEVEL_STAFFRIGHT where PARENTSYRYID='", _LoginID, "' "));
            // FromID goes unquoted into IN(…), so it is read as SQL text, such as a comma list of
            // SKZBH values.
            string[] parts = new string[5] { "delete V_RALMEVEL_STAFFRIGHT where PARENTSYRYID='", _LoginID, "' and SYRYID in (SELECT SYRYID FROM WLTUSER WHERE SKZBH IN(", FromID, "))" };
            sb.Append(string.Concat(parts));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
        }

        /// <summary>
        /// 复制业务权限(岗位级)
        /// </summary>
        /// <param name="_LoginID"></param>
        /// <param name="FromID"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int CopyRALMEVELBasicRights(string _LoginID, string FromID, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // Runs as one batch, in this order. First, SYED is blanked on _LoginID's rows for QXLB
            // '0' to '5'. Next, all of FromID's QA_STAFFRIGHT rows are copied under _LoginID with
            // an empty fifth column. Then five inserts add rows with third column 'N' for MKDM
            // 010208, 010108 and 010307, taken from the RALMEVEL_SelList or RALMEVEL_InpList
            // entries with PZT 0. Each of those inserts runs only when FromID has no
            // V_RALMEVEL_STAFFRIGHT row with that MKDM.
            string[] parts = new string[37]
            {
                "update V_RALMEVEL_STAFFRIGHT set SYED='' where PARENTSYRYID='", _LoginID,
                "' and QXLB='0';update V_RALMEVEL_STAFFRIGHT set SYED='' where PARENTSYRYID='", _LoginID,
                "' and QXLB='1';update V_RALMEVEL_STAFFRIGHT set SYED='' where PARENTSYRYID='", _LoginID,
                "' and QXLB='2';update V_RALMEVEL_STAFFRIGHT set SYED='' where PARENTSYRYID='", _LoginID,
                "' and QXLB='3';update V_RALMEVEL_STAFFRIGHT set SYED='' where PARENTSYRYID='", _LoginID,
                "' and QXLB='4';update V_RALMEVEL_STAFFRIGHT set SYED='' where PARENTSYRYID='", _LoginID,
                "' and QXLB='5';insert into V_RALMEVEL_STAFFRIGHT  SELECT '", _LoginID,
                "', QXLB,BZ,MKDM,'',PZT from QA_STAFFRIGHT where SYRYID='", FromID,
                "';insert into V_RALMEVEL_STAFFRIGHT  SELECT DISTINCT '", _LoginID,
                "',   QXLB,'N',  '010208','',  PZT FROM [RALMEVEL_STAFFRIGHT]  WHERE   SYRYID ='RALMEVEL_SelList' AND QXLB IN (0003, 0004)  AND PZT  =  0 and   '010208' NOT IN (SELECT  MKDM FROM V_RALMEVEL_STAFFRIGHT WHERE SYRYID  ='", FromID,
                "');insert into V_RALMEVEL_STAFFRIGHT  SELECT DISTINCT '", _LoginID,
                "',   QXLB,'N',  '010208','', PZT FROM [RALMEVEL_STAFFRIGHT]  WHERE   SYRYID ='RALMEVEL_InpList' AND QXLB IN (0003, 0004)  AND PZT =  0 and   '010208' NOT IN (SELECT  MKDM FROM V_RALMEVEL_STAFFRIGHT WHERE SYRYID  ='", FromID,
                "');insert into V_RALMEVEL_STAFFRIGHT  SELECT DISTINCT '", _LoginID,
                "',   QXLB,'N',  '010108','',  PZT FROM [RALMEVEL_STAFFRIGHT]  WHERE   SYRYID ='RALMEVEL_SelList' AND QXLB IN (0003, 0004)  AND PZT =  0 and   '010108' NOT IN (SELECT  MKDM FROM V_RALMEVEL_STAFFRIGHT WHERE SYRYID  ='", FromID,
                "');insert into V_RALMEVEL_STAFFRIGHT  SELECT DISTINCT '", _LoginID,
                "',   QXLB,'N',  '010108','', PZT FROM [RALMEVEL_STAFFRIGHT]  WHERE   SYRYID ='RALMEVEL_InpList' AND QXLB IN (0003, 0004)  AND PZT  =  0 and   '010108' NOT IN (SELECT  MKDM FROM V_RALMEVEL_STAFFRIGHT WHERE SYRYID  ='", FromID,
                "');insert into V_RALMEVEL_STAFFRIGHT  SELECT DISTINCT '", _LoginID,
                "',   QXLB,'N',  '010307','',  PZT FROM [RALMEVEL_STAFFRIGHT]  WHERE   SYRYID ='RALMEVEL_SelList' AND QXLB IN (0003, 0004)  AND PZT =  0 and   '010307' NOT IN (SELECT  MKDM FROM V_RALMEVEL_STAFFRIGHT WHERE SYRYID  ='", FromID,
                "');"
            };
            sb.Append(string.Concat(parts));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
        }

        /// <summary>
        /// 更新价格权限
        /// </summary>
        /// <param name="_LoginID"></param>
        /// <param name="FromID"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int UpdateRALMEVELPriceRights(string _LoginID, string FromID, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // Same pattern as the basic copy, limited to QXLB '107' and '108'. SYED is blanked on
            // _LoginID's rows of those types, then FromID's rows of those types are copied in.
            // FromID is quoted inside in ('…'), so it must be a single id.
            string[] parts = new string[9]
            {
                "update V_RALMEVEL_STAFFRIGHT set SYED='' where PARENTSYRYID='", _LoginID,
                "' and QXLB='107';update V_RALMEVEL_STAFFRIGHT set SYED='' where PARENTSYRYID='", _LoginID,
                "' and QXLB='108';insert into V_RALMEVEL_STAFFRIGHT  SELECT '", _LoginID,
                "',QXLB,BZ,MKDM,'',PZT from QA_STAFFRIGHT where SYRYID in ('", FromID,
                "') and QXLB in ('107','108');"
            };
            sb.Append(string.Concat(parts));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
        }

        /// <summary>
        /// 权限项组别名获取数据
        /// </summary>
        /// <param name="pagesize"></param>
        /// <param name="page"></param>
        /// <param name="LimitId"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetLimitGroupSet(int pagesize, int page, string LimitId, ref int count, string DBName)
        {
            // LimitId is placed unquoted, so LimitGroup is compared with it as SQL text. count
            // holds the group's total before any paging.
            string sql = string.Format("select count(LimitId) from Solvotec_UserLimitType where LimitGroup={0}", LimitId);
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(sql);
            // With pagesize 10 and page 2, the first 20 LimitIds of the group in LimitId order are
            // excluded. The next 10 rows are then taken and ordered by Sort. RowNo numbers only
            // the remaining rows, so it restarts at 1 on each page.
            sql = string.Format("select top {1} ROW_NUMBER() OVER (ORDER BY t.[Sort]) AS RowNo, * from  Solvotec_UserLimitType t where LimitId not in (select top {1}*{2} LimitId FROM Solvotec_UserLimitType t where t.[LimitGroup]={0} order by LimitId ) and LimitGroup={0} order by [Sort]", LimitId, pagesize, page);
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// 获取树结构
        /// </summary>
        /// <param name="DBName"></param>
        /// <param name="sql"></param>
        /// <returns></returns>
        public override DataTable GetTreeTabel(string DBName, string sql)
        {
            // Runs the caller's SQL as given and returns its first table.
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// 权限项组别名获取数据
        /// </summary>
        /// <param name="sort"></param>
        /// <param name="DBName"></param>
        /// <param name="count"></param>
        /// <param name="pagesize"></param>
        /// <param name="page"></param>
        /// <param name="LimitId"></param>
        /// <returns></returns>
        public override DataTable GetBelrator_UserLimitType(string sort, string DBName, ref int count, int pagesize, int page, string LimitId)
        {
            // sort is a comma list of LimitType values placed directly into IN(…); "1,2" counts
            // rows of both types.
            string countSql = string.Concat("select count(LimitId) from Solvotec_UserLimitType where LimitType in (", sort, ")");
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(countSql);
            // This is the same paging scheme as GetLimitGroupSet, but both the exclusion and the
            // page are ordered by LimitId. With sort "1,2", pagesize 20 and page 0, nothing is
            // excluded and the first 20 rows are returned.
            string format = "select top {1} ROW_NUMBER() OVER (ORDER BY t.[LimitId]) AS RowNo, * from  Solvotec_UserLimitType t where LimitId not in (select top {1}*{2} LimitId FROM Solvotec_UserLimitType t where t.[LimitType] in ({0}) order by LimitId ) and LimitType in ({0}) order by [LimitId]";
            object[] args = new object[4] { sort, pagesize, page, LimitId };
            string pageSql = string.Format(format, args);
            return SQLDBManger.getDbHelper(DBName).Query(pageSql).Tables[0];
        }

        /// <summary>
        /// 更新权限项
        /// </summary>
        /// <param name="LimitValue"></param>
        /// <param name="LimitId"></param>
        /// <param name="Sort"></param>
        /// <param name="LimitType"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool UpdateLimitGroupSet(string LimitValue, string LimitId, string Sort, string LimitType, string DBName)
        {
            // {1} appears in both SET and WHERE, so the matched row keeps its LimitId. LimitId and
            // LimitType go in unquoted, while LimitValue and Sort are quoted. The method returns
            // true when at least one row changed.
            string sql = "update Solvotec_UserLimitType set LimitValue='{0}',LimitId={1},Sort='{2}',LimitType={3} where LimitId={1} ";
            object[] args = new object[4] { LimitValue, LimitId, Sort, LimitType };
            sql = string.Format(sql, args);
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }

        /// <summary>
        /// 权限项组别名获取数据
        /// </summary>
        /// <param name="LimitValue"></param>
        /// <param name="LimitId"></param>
        /// <param name="LimitType"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool UpdateLimitGroupSetList(string LimitValue, string LimitId, string LimitType, string DBName)
        {
            // Turns "a,b" into "'a','b'" so that each LimitType becomes a quoted literal in the IN
            // list. An empty LimitType gives ''.
            string limitTypes = LimitType.Replace(",", "','");
            limitTypes = string.Concat("'", limitTypes, "'");
            // Every row whose LimitType is in the list gets the same LimitValue and has its
            // LimitGroup set to LimitId.
            string sql = string.Format("update Solvotec_UserLimitType set LimitValue='{0}',LimitGroup={1} where LimitType in ({2})", LimitValue, LimitId, limitTypes);
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }

        /// <summary>
        ///  资格证 组别名获取数据
        /// </summary>
        /// <param name="pagesize"></param>
        /// <param name="page"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetPtypeGroup(int pagesize, int page, ref int count, string DBName)
        {
            // The count covers the whole table. The page excludes the first pagesize*page rows by
            // PgroupId, then orders the page itself by Pgroupcode.
            string sql = "select count(*) from ZGZKindGroup";
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(sql);
            sql = string.Format("select top {0} * from ZGZKindGroup  where PgroupId not in (select top {0}*{1}  PgroupId from ZGZKindGroup order by PgroupId) order by Pgroupcode", pagesize, page);
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// 查询 证件类型
        /// </summary>
        /// <param name="PtypeCode"></param>
        /// <param name="pagesize"></param>
        /// <param name="page"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetPtypeGroupSet(string PtypeCode, int pagesize, int page, ref int count, string DBName)
        {
            // PtypeCode is quoted here and in the page query, so both queries filter on the same
            // Pgroupcode literal.
            string sql = string.Format("select count(*) from ZGZKind where Pgroupcode='{0}'", PtypeCode);
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(sql);
            // With pagesize 15 and page 1, the first 15 PIds of the group are skipped and the next
            // 15 rows are returned, ordered by Pcode.
            sql = string.Format("select top {0} * from ZGZKind where Pgroupcode='{2}'  and PId not in (select top {0}*{1}  PId from ZGZKind where Pgroupcode='{2}' order by PId) order by Pcode", pagesize, page, PtypeCode);
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// 证件类型 判断SQL是否重复
        /// </summary>
        /// <param name="ptypeCode"></param>
        /// <param name="ptypeName"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool InsertCheckPtypeCode(string ptypeCode, string ptypeName, string DBName)
        {
            // Counts ZGZKind rows that have the same Pcode, or whose Pname and Pgroupcode both
            // equal those of the ZGZKindGroup row with PgroupId equal to ptypeName. If no such
            // group row exists, the subqueries give NULL and only the Pcode test can match. True
            // means a duplicate exists.
            string[] parts = new string[7] { "select count(PId) from ZGZKind where Pcode='", EscapeSqlLiteral(ptypeCode), "' or (Pname=(select Pname from ZGZKindGroup where PgroupId='", EscapeSqlLiteral(ptypeName), "')and Pgroupcode=(select Pgroupcode from ZGZKindGroup where PgroupId='", EscapeSqlLiteral(ptypeName), "'))" };
            string sql = string.Concat(parts);
            return (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(sql) > 0;
        }

        /// <summary>
        /// 证件类型表 增加
        /// </summary>
        /// <param name="ptypeCode"></param>
        /// <param name="ptypeName"></param>
        /// <param name="comment"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool AddPtypeGroup(string ptypeCode, string ptypeName, string comment, string DBName)
        {
            // Pname and Pgroupcode are copied from the group row whose PgroupId is ptypeName.
            // P_identitycode is stored as '0', Sort is fixed at 0, and rowguid receives
            // DateTime.Now formatted in the current culture. Duplicates are not checked here;
            // InsertCheckPtypeCode performs that check.
            string sql = "insert into ZGZKind(Pcode,Pname,P_identitycode,Pgroupcode,Sort,Comment ,rowguid)values('{0}',(select Pname from ZGZKindGroup where PgroupId='{1}'),'{2}',(select Pgroupcode from ZGZKindGroup where PgroupId='{1}'),0,'{3}','{4}')";
            object[] args = new object[5] { EscapeSqlLiteral(ptypeCode), EscapeSqlLiteral(ptypeName), 0, EscapeSqlLiteral(comment), DateTime.Now.ToString() };
            sql = string.Format(sql, args);
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }

        /// <summary>
        ///证件类型 判断 SQL是否重复
        /// </summary>
        /// <param name="ptypeCode"></param>
        /// <param name="ptypeName"></param>
        /// <param name="ptypeId"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool EditCheckPtypeCode(string ptypeId, string ptypeCode, string ptypeName, string DBName)
        {
            // Same duplicate test as InsertCheckPtypeCode, but the outer parentheses make
            // PId!=ptypeId apply to both alternatives, so the row being edited never counts
            // against itself. ptypeId is placed unquoted.
            string[] parts = new string[8] { "select count(PId) from ZGZKind where (Pcode='", EscapeSqlLiteral(ptypeCode), "' or (Pname=(select Pname from ZGZKindGroup where PgroupId='", EscapeSqlLiteral(ptypeName), "') and Pgroupcode=(select Pgroupcode from ZGZKindGroup where PgroupId='", EscapeSqlLiteral(ptypeName), "'))) and PId!=", ptypeId };
            string sql = string.Concat(parts);
            return (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(sql) > 0;
        }

        /// <summary>
        /// 证件类型组别名    编辑
        /// </summary>
        /// <param name="ptypeId"></param>
        /// <param name="ptypeCode"></param>
        /// <param name="ptypeName"></param>
        /// <param name="comment"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool EditPtypeGroup(string ptypeId, string ptypeCode, string ptypeName, string comment, string DBName)
        {
            // Only Pcode, Pname, Pgroupcode and Comment change. Sort, P_identitycode and rowguid
            // keep their stored values. ptypeId goes in unescaped as the numeric key.
            string sql = "update ZGZKind set Pcode='{0}',Pname=(select Pname from  ZGZKindGroup where PgroupId='{1}'),Pgroupcode=(select Pgroupcode from  ZGZKindGroup where PgroupId='{1}'),Comment ='{2}'  where PId={3}";
            object[] args = new object[4] { EscapeSqlLiteral(ptypeCode), EscapeSqlLiteral(ptypeName), EscapeSqlLiteral(comment), ptypeId };
            sql = string.Format(sql, args);
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }

        /// <summary>
        /// 证件类型组别名   删除
        /// </summary>
        /// <param name="ptypeId"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool DelPtypeGroup(string ptypeId, string DBName)
        {
            // Deletes the ZGZKind row with this PId. It returns false when no row matched.
            string sql = string.Concat("delete from ZGZKind where PId=", ptypeId, " ");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }
    }
}
