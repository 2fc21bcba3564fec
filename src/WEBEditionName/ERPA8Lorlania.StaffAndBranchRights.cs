/***********命名空间***********/
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SQLite;
using System.Linq;
using System.Text;

using Aspose.Cells;
using DBUtility;
using Model;
using DBUtility.DBManager;
using Support;

namespace DBUtility.WEBEditionName
{
    /// <summary>
    /// WEB版去除8.0相关内容的版本函数方法类
    /// </summary>
    public partial class ERPA8Lorlania : BaseWEBEditionName
    {
        #region 人员部分
        /// <summary>
        /// 获取公司的权限列表
        /// </summary>
        /// <param name="ParId">条件</param>
        /// <param name="UserId">登录账号</param>
        /// <param name="DBName">数据库名</param>
        /// <returns>查询权限的DataTable</returns>
        public override DataTable GetRALMEVELStaffMemberRights(string ParId, string UserId, string DBName)
        {
            /***********申明变量***********/
            string _sql = "";
            string _FetTable = "";
            string _FieldName = "";
            string _FunctionId = "ATypeId";
            string _ParentId = "";
            string _wherStr = string.Empty;

            if (!string.IsNullOrEmpty(ParId))
            {
                // With a ParId, rows match when AtypeId starts with it or when ParID is "000". For
                // example, ParId "01" gives "(ATop.AtypeId like '01%' or ATop.ParID ='000') ".
                // ParId goes through EscapeSql before being embedded, and the clause uses the
                // alias ATop, which the assembled query must define.
                _wherStr = string.Format("(ATop.AtypeId like '{0}%' or ATop.ParID ='{1}') ", EscapeSql(ParId), "000");

            }
            else {
                // Without a ParId, only rows with DataType=0 are selected.
                _wherStr = "ATop.DataType=0";
            }
            // This repeats the empty-ParId test. The subsystem condition is therefore added only
            // to the DataType filter, giving "ATop.DataType=0 AND SYS.SubSystemId='999'", never to
            // the prefix filter.
            if (string.IsNullOrEmpty(ParId))
            {
                _wherStr = _wherStr + " AND SYS.SubSystemId='999'";
            }
            /***********变量赋值***********/
            _FetTable = "UserAType";
            // These names are fixed, so every branch below queries UserAType and reads FunctionId
            // and ParId. The earlier "ATypeId" value of _FunctionId is replaced before any query
            // is built.
            _FieldName = "FunctionId";
            _FunctionId = "AtypeId";
            _ParentId = "ParId";
            //检查用户是否是管理员
            if (UserId == "SysManager")
            {
                // The literal "SysManager" login is recognised by name alone, with no database
                // lookup. Its query embeds the escaped UserId and the filter, and then appends
                // _ParentId after the last fragment, as every branch does.
                _sql = StringTable.GetString2(51580) + _FieldName + StringTable.GetString2(39101) + _ParentId
                    + StringTable.GetString2(39120) + _FetTable + StringTable.GetString2(39143) + _FunctionId
                    + StringTable.GetString2(51595) + _FetTable + StringTable.GetString2(39329) + EscapeSql(UserId)
                    + StringTable.GetString2(39364) + _wherStr + StringTable.GetString2(39411) + _ParentId;
            }
            else
            {
                //检查用户是否有 SysManager 权限
                string _CheckSyMagrSQl = "Select * from UserAType where UserId=N'" + EscapeSql(UserId) + StringTable.GetString2(39533);
                // The string sqltoname returns for this lookup decides which of three query shapes
                // is built. It is compared against "SysManager" and against one further
                // StringTable value.
                string _checkResult = SQLDBManger.getDbHelper(DBName).sqltoname(_CheckSyMagrSQl, 0);
                // A user whose stored value is "SysManager" gets a query with no UserId in it,
                // unlike the literal-login branch above.
                if (_checkResult == "SysManager")
                {
                    _sql = StringTable.GetString2(51580) + _FieldName + StringTable.GetString2(39101) + _ParentId
                        + StringTable.GetString2(39120) + _FetTable + StringTable.GetString2(39143) + _FunctionId
                        + StringTable.GetString2(51912) + _wherStr + StringTable.GetString2(39411) + _ParentId;
                }
                else if (_checkResult == StringTable.GetString2(2997))
                {
                    // The second recognised value also builds a query without UserId. It differs
                    // from the previous branch only in its middle fragment.
                    _sql = StringTable.GetString2(51580) + _FieldName + StringTable.GetString2(39101) + _ParentId
                        + StringTable.GetString2(39120) + _FetTable + StringTable.GetString2(39143) + _FunctionId
                        + StringTable.GetString2(52086) + _wherStr + StringTable.GetString2(39411) + _ParentId;
                }
                else
                {
                    // Any other result builds a query scoped to this user's UserAType rows through
                    // the escaped UserId, with the same shape as the literal-login branch.
                    _sql = StringTable.GetString2(51580) + _FieldName + StringTable.GetString2(39101) + _ParentId
                        + StringTable.GetString2(39120) + _FetTable + StringTable.GetString2(39143) + _FunctionId
                        + StringTable.GetString2(52258) + _FetTable + StringTable.GetString2(39329) + EscapeSql(UserId)
                        + StringTable.GetString2(39364) + _wherStr + StringTable.GetString2(39411) + _ParentId;
                }
            }
            // Only the first table of the returned DataSet is handed back.
            return SQLDBManger.getDbHelper(DBName).Query(_sql).Tables[0];
        }
        /// <summary>
        /// 员工部分--更新对应权限
        /// </summary>
        /// <param name="EditionName">数据库名称</param>
        /// <param name="AtypeId">权限编号</param>
        /// <param name="PZT">赋权的选择状态  1 选择 0 未选择</param>
        /// <param name="UserId">登录账号</param>
        /// <param name="DBName">操作的数据库名</param>
        /// <returns></returns>
        public override int UpdateRALMEVELStaffMemberRights(string EditionName, string AtypeId, string PZT, string UserId, string DBName)
        {
            //更新类型
            string _updateType = "UpdateUserAType";
            // Every value is bound as a parameter rather than spliced into SQL text. The first
            // parameter carries the update type "UpdateUserAType", which the shared stored
            // procedure receives alongside the ids. IsRunProcedure's boolean is mapped to 1 for
            // success and 0 otherwise.
            IDataParameter[] _param = new SqlParameter[]
            {
                new SqlParameter(StringTable.GetString2(40203), _updateType),
                new SqlParameter("@UserId", UserId),
            new SqlParameter("@AtypeId", AtypeId),
            new SqlParameter("@PZT", PZT),
            new SqlParameter("@EditionName", EditionName)
            };
            //执行存储过程
            if (SQLDBManger.getDbHelper(DBName).IsRunProcedure(StringTable.GetString2(40300), _param))
                return 1;
            else
                return 0;
        }

        #endregion
        #region 分店管理权限设置
        /// <summary>
        /// 获取公司的权限列表
        /// </summary>
        /// <param name="sqlWhere"></param>
        /// <param name="order"></param>
        /// <param name="ParId"></param>
        /// <param name="UserId"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetRALMEVELBranchList(string sqlWhere, string order, string ParId, string UserId, string DBName)
        {
            // The locals mirror GetRALMEVELStaffMemberRights. Here they describe the branch table
            // instead of the staff rights table.
            string _sql = "";
            string _where = "";
            string _FetTable = "";
            string _FieldName = "";
            string _FunctionId = "";
            string _ParentId = "";
            // For any non-null ParId these two checks are complementary, so exactly one of them
            // sets _where. A null ParId compares unequal to "" and takes this first branch.
            if (ParId != "")
            {
                // Branches whose PCode starts with ParId are matched. For example, "0102" gives
                // "PCode like '0102%'".
                _where = string.Format("PCode like '{0}%'", EscapeSql(ParId));
            }
            if (ParId == "")
            {
                // An empty ParId lists only DataType=0 rows. Unlike the staff method, no subsystem
                // condition is added.
                _where = "DataType=0";
            }
            // Fixed names are used: tb_RALMEVELUserBranch as the table, PName as the shown field,
            // PCode as the code, and ParId as the parent.
            _FetTable = "tb_RALMEVELUserBranch";
            _FieldName = "PName";
            _FunctionId = "PCode";
            _ParentId = "ParId";
            if (UserId == "SysManager")
            {
                // The concatenated text is passed to string.Format as the format string with no
                // arguments. The assembled SQL must therefore contain no unescaped braces, or
                // formatting fails before the query runs.
                _sql = string.Format(StringTable.GetString2(39050) + _FieldName + StringTable.GetString2(39101) + _ParentId
                    + StringTable.GetString2(39120) + _FetTable + StringTable.GetString2(39143) + _FetTable
                    + StringTable.GetString2(39158) + _FunctionId + StringTable.GetString2(52482) + _FetTable
                    + StringTable.GetString2(39329) + EscapeSql(UserId) + StringTable.GetString2(39364) + _where);
            }
            else
            {
                //检查用户是否有 SysManager 权限
                string _CheckSyMagrSQl = "select * from tb_RALMEVELUserBranch where UserGuid = N'" + EscapeSql(UserId) + StringTable.GetString2(39533);
                // The branch table is looked up by its UserGuid column with the escaped UserId.
                // The result picks one of the three shapes below, just as in the staff method.
                string _checkResult = SQLDBManger.getDbHelper(DBName).sqltoname(_CheckSyMagrSQl, 0);
                if (_checkResult == "SysManager")
                {
                    // A stored "SysManager" value yields a query without UserId. This and the next
                    // two branches start from fragment 39734, not 39050.
                    _sql = string.Format(StringTable.GetString2(39734) + _FetTable + StringTable.GetString2(39158) + _FieldName
                        + StringTable.GetString2(39101) + _ParentId + StringTable.GetString2(39120) + _FetTable
                        + StringTable.GetString2(39143) + _FunctionId + StringTable.GetString2(52733) + _where);
                }
                else if (_checkResult == StringTable.GetString2(2997))
                {
                    _sql = string.Format(StringTable.GetString2(39734) + _FetTable + StringTable.GetString2(39158) + _FieldName
                        + StringTable.GetString2(39101) + _ParentId + StringTable.GetString2(39120) + _FetTable
                        + StringTable.GetString2(39143) + _FunctionId + StringTable.GetString2(52840) + _where);
                }
                else
                {
                    // Any other result restricts rows to this user through the escaped UserId,
                    // placed between fragments 39329 and 39364 as in the staff queries.
                    _sql = string.Format(StringTable.GetString2(39734) + _FetTable + StringTable.GetString2(39158) + _FieldName
                        + StringTable.GetString2(39101) + _ParentId + StringTable.GetString2(39120) + _FetTable
                        + StringTable.GetString2(39143) + _FunctionId + StringTable.GetString2(52945) + _FetTable
                        + StringTable.GetString2(39329) + EscapeSql(UserId) + StringTable.GetString2(39364) + _where);
                }
            }
            // Only the first table of the result is returned.
            return SQLDBManger.getDbHelper(DBName).Query(_sql).Tables[0];

        }
        /// <summary>
        /// 更新对应权限
        /// </summary>
        /// <param name="EditionName">数据库名称</param>
        /// <param name="PCode">权限编号</param>
        /// <param name="PZT">赋权的选择状态</param>
        /// <param name="UserId">登录账号</param>
        /// <param name="DBName">操作的数据库名</param>
        /// <returns></returns>
        public override int UpdateRALMEVELBranchRights(string EditionName, string PCode, string PZT, string UserId, string DBName)
        {
            //更新类型
            string _updateType = "UpdateBranchRights";
            // This uses the same stored procedure and update-type parameter as
            // UpdateRALMEVELStaffMemberRights, with "UpdateBranchRights" and @PCode in place of
            // the staff values. It returns 1 or 0 the same way.
            IDataParameter[] _param = new SqlParameter[]
            {
                new SqlParameter(StringTable.GetString2(40203), _updateType),
                new SqlParameter("@UserId", UserId),
            new SqlParameter("@PCode", PCode),
            new SqlParameter("@PZT", PZT),
            new SqlParameter("@EditionName", EditionName)
            };
            //执行存储过程
            if (SQLDBManger.getDbHelper(DBName).IsRunProcedure(StringTable.GetString2(40300), _param))
                return 1;
            else
                return 0;
        }
        #endregion
        #region 复制权限 和 清空权限
        /// <summary>
        /// 获取复制权限需要那些信息
        /// </summary>
        /// <param name="where">where条件</param>
        /// <returns></returns>
        public override DataTable GetRALMEVELCopyRightsList(string where, string DBName)
        {
            //声明变量
            StringBuilder _sql = new StringBuilder();
            // The where text is inserted unchanged, so the caller supplies a complete condition
            // that may use the alias GR. With aggregates and no GROUP BY, the query always returns
            // exactly one row. RoleInt is the matching row count, UserInt the number of distinct
            // UserGuid values and Spare1 the largest Spare1. With no matches, this gives 0, 0 and
            // null.
            _sql.Append(string.Format(@"SELECT COUNT(*) As RoleInt,COUNT(DISTINCT GR.UserGuid) As UserInt,max(Spare1) as Spare1 FROM [tb_RALMEVELGroupRights] GR WHERE {0}", where));
            //执行查询
            return SQLDBManger.getDbHelper(DBName).Query(_sql.ToString()).Tables[0];
        }
        /// <summary>
        /// 清空目标账号的权限
        /// </summary>
        /// <param name="_LoginID">要拷贝到下一个账套的 登录Guid字符串</param>
        /// <returns></returns>
        public override int DeleteRALMEVELRights(string _LoginID, string FromID, string DBName)
        {
            //声明变量
            StringBuilder _sql = new StringBuilder();
            // _LoginID is a condition text, not a value. tb_RALMEVELGroupGua rows are deleted
            // first, while their RoleGuid values can still be found through the subquery on
            // tb_RALMEVELGroupRights. Deleting the rights rows first would leave that subquery
            // nothing to match.
            _sql.Append(@"DELETE FROM [tb_RALMEVELGroupGua] WHERE RoleGuid IN (SELECT GR.ROWGUID FROM [tb_RALMEVELGroupRights] GR WHERE " + _LoginID + @")");
            // The second statement combines the _LoginID condition with FromID through two
            // StringTable fragments. Both statements run as one batch in a single ExcueNoQuery
            // call, whose result is returned.
            _sql.Append(@" DELETE FROM [tb_RALMEVELGroupRights] WHERE " + _LoginID + StringTable.GetString2(54080) + FromID + StringTable.GetString2(75));
            //执行查询
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(_sql.ToString());

        }

        /// <summary>
        /// 复制基础权限
        /// </summary>
        /// <param name="_LoginID">要拷贝到下一个账套的 登录Guid字符串</param>
        /// <returns></returns>
        public override int CopyRALMEVELBasicRights(string _LoginID, string FromID, string DBName)
        {
            //声明变量
            StringBuilder _sql = new StringBuilder();
            // The whole batch is built by position. _LoginID fills thirteen slots and FromID six:
            // eight _LoginID slots come first, and then FromID and _LoginID alternate, ending with
            // FromID. Adding or removing a fragment shifts every later value into a different
            // slot. The batch runs in one ExcueNoQuery call, and it ends with fragment 16329, the
            // same closing fragment used by UpdateRALMEVELPriceRights.
            _sql.Append(StringTable.GetString2(54346) + _LoginID + StringTable.GetString2(54437) + _LoginID
                + StringTable.GetString2(54532) + _LoginID + StringTable.GetString2(54627) + _LoginID
                + StringTable.GetString2(54722) + _LoginID + StringTable.GetString2(54817) + _LoginID
                + StringTable.GetString2(54912) + _LoginID + StringTable.GetString2(55007) + _LoginID
                + StringTable.GetString2(55137) + FromID + StringTable.GetString2(55244) + _LoginID
                + StringTable.GetString2(55374) + FromID + StringTable.GetString2(55481) + _LoginID
                + StringTable.GetString2(55611) + FromID + StringTable.GetString2(55718) + _LoginID
                + StringTable.GetString2(55848) + FromID + StringTable.GetString2(55955) + _LoginID
                + StringTable.GetString2(56085) + FromID + StringTable.GetString2(56192) + _LoginID
                + StringTable.GetString2(56322) + FromID + StringTable.GetString2(16329));
            //执行查询
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(_sql.ToString());
        }
        /// <summary>
        /// 复制价格权限
        /// </summary>
        /// <param name="_LoginID">要拷贝到下一个账套的 登录Guid字符串</param>
        /// <returns></returns>
        public override int UpdateRALMEVELPriceRights(string _LoginID, string FromID, string DBName)
        {
            //声明变量
            StringBuilder _sql = new StringBuilder();
            // This follows the same positional pattern: _LoginID fills two slots, then FromID one,
            // closed by fragment 16329. ExcueNoQuery's result is returned as is.
            _sql.Append(StringTable.GetString2(56429) + _LoginID + StringTable.GetString2(56534) + _LoginID
                + StringTable.GetString2(56688) + FromID + StringTable.GetString2(16329));
            //执行查询
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(_sql.ToString());
        }

        #endregion
        #region 间接访问部分的代码
        /// <summary>
        /// 在间接访问情况下，获取后台服务器上的 折后价格权限组的指定页 和 记录总数
        /// </summary>
        /// <param name="pagesize">每页的记录数</param>
        /// <param name="page">当前页</param>
        /// <param name="LimitId">权限类型</param>
        /// <param name="count">返回总记录数</param>
        /// <returns>对比价格DataTable</returns>
        public override DataTable GetLimitGroupSet(int pagesize, int page, string LimitId, ref int count, string DBName)
        {
            /***********声明sql语句变量***********/
            string _sqlCount = string.Format(@"SELECT count(*) FROM tb_RALMEVELGroupRights WHERE AType='{0}' and RoleGuid is null and zhID is null and CheckOption='Y' ", EscapeSql(LimitId));
            //执行查询
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(_sqlCount);
            // The count query above uses the same WHERE condition, so the total matches the rows
            // being paged. Rows are numbered by ROWGUID, and the range runs from page+1 to
            // page+pagesize. Page therefore acts as a zero-based row offset, not a page number:
            // page 20 with pagesize 10 returns rows 21 to 30, and page 2 returns rows 3 to 12.
            string _sqlRecord = string.Format(@"
            select * from (SELECT ROWGUID,RoleMan,RoleGuid,QxType,Zhid,AType,Dxid,FROM_UNIXTIME(RoleManTime)as RoleManTime,  
            QXZT,FROM_UNIXTIME(yhqx)as yhqx,isAdmin,zhqx,yhid,jgid,UserGuid,TGuid,CheckOption,Spare1,Spare2,Spare3,Spare4,Spare5,Spare6,Spare7,Spare8,Spare9,ROW_NUMBER()  
            OVER(ORDER BY ROWGUID)  As RowGroup FROM tb_RALMEVELGroupRights WHERE AType='{0}' and RoleGuid is null and zhID is null and CheckOption='Y'  
            ) as R 
            where RowGroup between {1} and  {2}", EscapeSql(LimitId), page + 1, page + pagesize);
            //执行查询
            return SQLDBManger.getDbHelper(DBName).Query(_sqlRecord).Tables[0];
        }
        #endregion
        

        /// <summary>
        /// 获取树节点列表
        /// </summary>
        /// <param name="sql">执行获取树节点列表的sql</param>
        /// <returns>DataTale</returns>
        public override DataTable GetTreeTabel(string DBName, string sql)
        {
            //执行查询
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

    }
}
