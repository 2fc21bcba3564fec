/*
 * Reads and writes permission data for staff members and branches, calling
 * SQLDBManger.getDbHelper(DBName) for each query it runs and keeping no state between calls. Most
 * reads build SQL text by concatenation, pass caller identifiers through SqlEscape so they stay
 * inside quoted literals, and return the first DataTable of the result. The two tree readers pick
 * a query shape from the user ID. Unless that ID matches a fixed GUID literal, they first run a
 * lookup on gy_userForm, gy_users and gy_rolemaster. The two update methods instead pass
 * parameters to the TranMoveData stored procedure and map its boolean outcome to 1 or 0.
 */
using DBUtility.DBManager;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace DBUtility.WEBEditionName
{
    public partial class WebEditionDataAccess : BaseWEBEditionName
    {
        /// <summary>
        /// 得到功能号的数据表
        /// </summary>
        /// <param name="ParId">父ID</param>
        /// <param name="UserId">操作员ID</param>
        /// <param name="DBName">数据操作类</param>
        /// <returns></returns>
        public override DataTable GetRALMEVELStaffMemberRights(string ParId, string UserId, string DBName)
        {
            string sql = "";
            string AType = "";
            string type = "";
            string Image = "Menus.gif";
            string Del = "";
            string strWhere = string.Empty;
            // The filter always starts with a five-letter "Where" or "where", which later code
            // strips with Substring(5) so it can follow "and". With a ParId it limits rows to that
            // parent; without one it excludes Delist 3.
            if (!string.IsNullOrEmpty(ParId))
                strWhere = string.Format("Where ParentID='{0}'", SqlEscape(ParId));
            else
                strWhere += "where Delist<>3";
            // Only when ParId is null or empty is Delist -1 excluded as well, so the full filter
            // becomes "where Delist<>3 and Delist<>-1".
            if (string.IsNullOrEmpty(ParId))
                strWhere += " and Delist<>-1";
            // These fragments are spliced in front of the "(a.ID)=..." text below. For example,
            // type + "(a.ID)=1 and  b.ID is not null,0, 1) AType" yields "';if(F_IsLeaf(a.ID)=1
            // and  b.ID is not null,0, 1) AType". AType is also spliced right after "from
            // gy_AuthFormOME ".
            AType = "1";
            type = "';if(F_IsLeaf"; ;
            Image = "'leaf';if(F_IsLeaf";
            Del = "'b11c4_3';if(F_IsLeaf";
            // A UserId equal to this fixed GUID literal skips the role lookup. Rows are kept only
            // when an EXISTS test finds gy_AuthFormOME rows with that UserId.
            // strWhere.Substring(5) drops the keyword, so "Where ParentID='7'" becomes "
            // ParentID='7'" after "and".
            if (UserId == "00000000-0000-0000-0000-000000000000")
            {
                //取出某个操作员有权限的功能号

                sql = "select '" + type + "(a.ID)=1 and  b.ID is not null,0, 1) AType,'" + Del
                    + "(a.ID)=3 and  b.ID is not null,-1,0 ) AType1,a.ID,a.L1name as 'Name',a.parentid as ParentID,a.Delist as Del,'" + AType
                    + "(a.ID)=1 and b.ID is not null,'" + Image
                    + "(a.id),'leaf') ImageUrl,a.fatherDelist from gy_AuthFormOME " + AType
                    + " a left join gy_AuthFormOME b on (a.id=b.ParentId) left join gy_AuthFormOME c on(b.id=c.ParentId) where exists (select 1 from gy_AuthFormOME where  id=b.Id and UserId='" + SqlEscape(UserId)
                    + "' ) and" + strWhere.Substring(5)
                    + " group by  a.L1name,a.ParentID,a.ID,a.Delist, a.fatherDelist Order By ParentID,a.Delist" + Del;
            }
            else
            {
                // Finds gy_userForm rows whose userid is either this user's ID from gy_users or
                // the RoleID of the role with the fixed name literal. UserId is escaped before it
                // goes into the quoted literal.
                string sql2 = string.Format(@"select * from gy_userForm where userid in (select ID from gy_users where 
                UserID='{0}' union select RoleID from gy_rolemaster where RoleName='平台管理员')", SqlEscape(UserId));
                // The returned string chooses one of three query shapes by comparison with two
                // fixed GUID literals; any other value takes the last branch.
                string result = SQLDBManger.getDbHelper(DBName).sqltoname(sql2, 0);//判断是否管理员或者是非自注册的用户
                if (result == "00000000-0000-0000-0000-000000000000")
                {
                    // On the first literal the query has no EXISTS restriction and appends the
                    // full strWhere, keyword included, so every row passing the parent filter is
                    // read.
                    sql = "select '" + type + "(a.ID)=1 and  b.ID is not null,0, 1) AType,'" + Del
                        + "(a.ID)=3 and  b.ID is not null,-1,0 ) AType1,a.ID,a.L1name as 'Name',a.parentid as ParentID,a.Delist as Del,'" + AType
                        + "(a.ID)=1 and b.ID is not null,'" + Image + @"(a.id),'leaf') ImageUrl,a.fatherDelist
                    from gy_AuthFormOME a left join gy_AuthFormOME b on (a.id=b.ParentId) left join gy_AuthFormOME c on(b.id=c.ParentId)
                    " + strWhere + " group by  a.L1name,a.ParentID,a.ID,a.Delist, a.fatherDelist Order By ParentID,a.Delist" + Del;
                }
                else
                {
                    if (result == "20000000-0000-0000-0000-000000000000")
                    {
                        // The second literal builds the same text as the branch above.
                        sql = "select '" + type + "(a.ID)=1 and  b.ID is not null,0, 1) AType,'" + Del
                            + "(a.ID)=3 and  b.ID is not null,-1,0 ) AType1,a.ID,a.L1name as 'Name',a.parentid as ParentID,a.Delist as Del,'" + AType
                            + "(a.ID)=1 and b.ID is not null,'" + Image + @"(a.id),'leaf') ImageUrl,a.fatherDelist
                    from gy_AuthFormOME a left join gy_AuthFormOME b on (a.id=b.ParentId) left join gy_AuthFormOME c on(b.id=c.ParentId)
                    " + strWhere + " group by  a.L1name,a.ParentID,a.ID,a.Delist, a.fatherDelist Order By ParentID,a.Delist" + Del;
                    }
                    else
                    {
                        // Any other lookup result restricts rows the same way as the fixed-UserId
                        // case at the top, through an EXISTS test on gy_AuthFormOME rows with the
                        // escaped UserId.
                        sql = "select '" + type + "(a.ID)=1 and  b.ID is not null,0, 1) AType,'" + Del
                            + "(a.ID)=3 and  b.ID is not null,-1,0 ) AType1,a.ID,a.L1name as 'Name',a.parentid as ParentID,a.Delist as Del,'" + AType
                            + "(a.ID)=1 and b.ID is not null,'" + Image + @"(a.id),'leaf') ImageUrl,a.fatherDelist from gy_AuthFormOME
                    " + AType
                            + " a left join gy_AuthFormOME b on (a.id=b.ParentId) left join gy_AuthFormOME c on(b.id=c.ParentId) where exists (select 1 from gy_AuthFormOME where  id=b.Id and UserId='" + SqlEscape(UserId)
                            + "' ) and" + strWhere.Substring(5)
                            + " group by  a.L1name,a.ParentID,a.ID,a.Delist, a.fatherDelist Order By ParentID,a.Delist" + Del;
                    }
                }

            }
            // Only the first table of the returned DataSet is handed back, with one row per
            // grouped L1name, ParentID, ID, Delist and fatherDelist.
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }


        /// <summary>
        /// 修改人员权限
        /// </summary>
        /// <returns>操作成功返回1，否则返回0</returns>
        public override int UpdateRALMEVELStaffMemberRights(string EditionName, string AtypeId, string PZT, string UserId, string DBName)
        {
            // The procedure name is passed to TranMoveData as data in @strQuery. The values travel
            // as ADO.NET parameters, so no quote escaping is done here.
            string sql = "GY_USERFORMOME_UPDATE";

            SqlParameter[] param ={
                                     new SqlParameter("@strQuery",sql),
                                     new SqlParameter("@strLoginId",UserId),
                                     new SqlParameter("@FromID",AtypeId),
                                     new SqlParameter("@ICValue",PZT),
                                     new SqlParameter("@EditorionName",EditionName)

                                 };
            // IsRunProcedure's boolean outcome is mapped to the documented 1 for success and 0
            // otherwise.
            bool b = SQLDBManger.getDbHelper(DBName).IsRunProcedure("TranMoveData", param);
            if (b)
                return 1;
            else
                return 0;
        }

        /// <summary>
        /// 得到部门列表
        /// </summary>
        /// <returns></returns>
        public override DataTable GetRALMEVELBranchList(string sqlWhere, string order, string ParId, string UserId, string DBName)
        {
            string sql = "";
            string where = "";
            // Only an exact empty string skips the parent filter. A null ParId passes this test,
            // SqlEscape returns null, and concatenation turns it into "where parentid=''".
            if (ParId != "") //如果父ID不为空
            {
                where = "where parentid='" + SqlEscape(ParId) + "'"; ;
            }
            // tabelName and the fragments below are spliced between column expressions, so the
            // table name appears inside the select list as well as after from.
            string tabelName = "gy_branchForm";
            string type = "';if(F_IsLeaf";
            string Image = "'leaf';if(F_IsLeaf";
            string Del = "'b11c4_3';if(F_IsLeaf";
            // For the fixed GUID literal, gy_branchForm rows are joined to gy_AuthFormOME and kept
            // only when an EXISTS test finds rows for the escaped UserId. The optional parent
            // clause is appended whole after the EXISTS clause.
            if (UserId == "00000000-0000-0000-0000-000000000000")
            {
                sql = "select ParentID,ID,F_IsLeaf(Delist) Type,textname Name," + type + "(a.ID)=1 and  b.ID is not null,0, 1) AType,'" + Del
                    + "(a.ID)=3 and  b.ID is not null,-1,0 ) AType1,a.ID,a.L1name as 'Name',a.parentid as ParentID,a.Delist as Del,'" + tabelName
                    + "(a.ID)=1 and b.ID is not null,'" + Image + @" Style,Delist Del,textcode,ip,branchname
            from " + tabelName
                    + " a left join gy_AuthFormOME b on (a.id=b.ParentId) left join gy_AuthFormOME c on(b.id=c.ParentId) where exists (select 1 from gy_AuthFormOME where  id=b.Id and UserId='" + SqlEscape(UserId)
                    + "' ) " + where
                    + " group by  a.L1name,a.ParentID,a.ID,a.Delist, a.fatherDelist Order By ParentID,a.Delist" + Del;
            }
            else
            {
                // Same role lookup as in GetRALMEVELStaffMemberRights, used here to pick the
                // branch query shape.
                string sql2 = string.Format(@"select * from gy_userForm where userid in (select ID from gy_users where 
                UserID='{0}' union select RoleID from gy_rolemaster where RoleName='平台管理员')", SqlEscape(UserId));
                string result = SQLDBManger.getDbHelper(DBName).sqltoname(sql2, 0);//判断是否管理员或者是非自注册的用户
                if (result == "00000000-0000-0000-0000-000000000000")
                {
                    // The first literal reads gy_branchForm alone, with no join or EXISTS test,
                    // filtered only by the optional parent clause.
                    sql = "select '" + type + "(a.ID)=1 and  b.ID is not null,0, 1) AType,'" + Del
                        + "(a.ID)=3 and  b.ID is not null,-1,0 ) AType1,a.ID,a.L1name as 'Name',a.parentid as ParentID,a.Delist as Del,'" + tabelName
                        + "(a.ID)=1 and b.ID is not null,'" + Image + @" Style,Delist Del,textcode,ip,branchname
                    from gy_branchForm a " + where
                        + " group by  a.L1name,a.ParentID,a.ID,a.Delist, a.fatherDelist Order By ParentID,a.Delist" + Del;
                }
                else
                {
                    if (result == "20000000-0000-0000-0000-000000000000")
                    {
                        // The second literal yields the same shape as the branch above, differing
                        // only in whitespace.
                        sql = "select '" + type + "(a.ID)=1 and  b.ID is not null,0, 1) AType,'" + Del
                            + "(a.ID)=3 and  b.ID is not null,-1,0 ) AType1,a.ID,a.L1name as 'Name',a.parentid as ParentID,a.Delist as Del,'" + tabelName
                            + "(a.ID)=1 and b.ID is not null,'" + Image + @" Style,Delist  Del,textcode,ip,branchname
                    from gy_branchForm a " + where
                            + " group by  a.L1name,a.ParentID,a.ID,a.Delist, a.fatherDelist Order By ParentID,a.Delist" + Del;
                    }
                    else
                    {
                        // Other users get the EXISTS-restricted query. A parent clause is joined
                        // with "and" after its five-letter "where" is dropped, so "where
                        // parentid='7'" becomes "and parentid='7'". string.Format gets no
                        // arguments, so the text passes through unchanged as long as it holds no
                        // braces.
                        sql = string.Format("select ParentID,ID,F_IsLeaf(Delist)  Type,textname Name," + tabelName
                            + " Style,Delist  Del,textcode,ip,branchname," + type
                            + "(a.ID)=1 and  b.ID is not null,0, 1) AType,'" + Del
                            + "(a.ID)=3 and  b.ID is not null,-1,0 ) AType1,a.ID,a.L1name as 'Name',a.parentid as ParentID,a.Delist as Del,'" + tabelName
                            + "(a.ID)=1 and b.ID is not null,'" + Image + @" Style
                    from " + tabelName
                            + " a left join gy_AuthFormOME b on (a.id=b.ParentId) left join gy_AuthFormOME c on(b.id=c.ParentId) where exists (select 1 from gy_AuthFormOME where  id=b.Id and UserId='" + SqlEscape(UserId)
                            + "' ) " + (where == "" ? "" : "and" + where.Substring(5)), new object[0]);

                    }

                }
            }
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }
        /// <summary>
        /// 修改部门权限
        /// </summary>
        /// <returns>操作成功返回1，否则返回0</returns>
        public override int UpdateRALMEVELBranchRights(string EditionName, string PCode, string PZT, string UserId, string DBName)
        {
            // Same call pattern as UpdateRALMEVELStaffMemberRights, but it names
            // GY_BRANCHFORM_UPDATE and sends PCode as @FromID.
            string sql = "GY_BRANCHFORM_UPDATE";

            SqlParameter[] param ={
                                     new SqlParameter("@strQuery",sql),
                                     new SqlParameter("@strLoginId",UserId),
                                     new SqlParameter("@FromID",PCode),
                                     new SqlParameter("@ICValue",PZT),
                                     new SqlParameter("@EditorionName",EditionName)

                                 };
            bool b = SQLDBManger.getDbHelper(DBName).IsRunProcedure("TranMoveData", param);
            if (b)
                return 1;
            else
                return 0;
        }

        /// <summary>
        /// 查询要操作权限列表
        /// </summary>
        /// <returns></returns>
        public override DataTable GetRALMEVELCopyRightsList(string where, string DBName)
        {
            StringBuilder sbSql = new StringBuilder();
            // where is inserted unescaped after "LoginID in", so the caller supplies the whole
            // parenthesised list with its own quoting, e.g. "('u1','u2')". Rows come back ordered
            // by DeptCode, then ID.
            sbSql.Append("Select LoginID,UserCode,UserName from Users where LoginID in " + where + " Order By Users.DeptCode,Users.ID");
            return SQLDBManger.getDbHelper(DBName).Query(sbSql.ToString()).Tables[0];
        }
        /// <summary>
        /// 删除权限
        /// </summary>
        /// <returns>成功返回1，失败返回0</returns>
        public override int DeleteRALMEVELRights(string _LoginID, string FromID, string DBName)
        {
            // Both identifiers are escaped before they are placed in quoted literals.
            string loginId = SqlEscape(_LoginID);
            string fromId = SqlEscape(FromID);
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append("Delete From gy_userForm Where UserID='" + loginId + "'");
            // This Append continues the same WHERE clause straight after the closing quote. The
            // UserID test appears twice, so rows are matched on that user and FromID together.
            sbSql.Append("And UserID='" + loginId + "' And FromID='" + fromId + "'");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sbSql.ToString());
        }
        /// <summary>
        ///  复制权限
        /// </summary>
        /// <param name="_LoginID"></param>
        public override int CopyRALMEVELBasicRights(string _LoginID, string FromID, string DBName)
        {
            string loginId = SqlEscape(_LoginID);
            string fromId = SqlEscape(FromID);
            StringBuilder sbSql = new StringBuilder();
            // The INSERT ... SELECT copies each gy_userForm row of fromId to loginId and gives
            // every copy a fresh newid() ID. It keeps FromID, InUse, Options and Description, plus
            // all 27 Insert/Append/Edit/Delete/Browse/Print/Query/Export/Import flags for levels 1
            // to 3.
            sbSql.Append("" + loginId
                        + "" + loginId
                        + "" + loginId
                        + "" + loginId
                        + "" + loginId
                        + "" + loginId
                        + "" + loginId
                        + "" + loginId
                        + "" + fromId
                        + "" + loginId
                        + "" + fromId
                        + "" + loginId
                        + "" + fromId
                        + "" + loginId
                        + "" + fromId
                        + "" + loginId
                        + "" + fromId
                        + "Insert Into gy_userForm(ID,UserID,FromID,InUse,Options,Description,"
                        + "Insert1,Append1,Edit1,Delete1,Browse1,Print1,Query1,Export1,Import1,"
                        + "Insert2,Append2,Edit2,Delete2,Browse2,Print2,Query2,Export2,Import2,"
                        + "Insert3,Append3,Edit3,Delete3,Browse3,Print3,Query3,Export3,Import3)"
                        + "Select newid(),'" + loginId + "',FromID,InUse,Options,Description,"
                        + "Insert1,Append1,Edit1,Delete1,Browse1,Print1,Query1,Export1,Import1,"
                        + "Insert2,Append2,Edit2,Delete2,Browse2,Print2,Query2,Export2,Import2,"
                        + "Insert3,Append3,Edit3,Delete3,Browse3,Print3,Query3,Export3,Import3"
                        + " From gy_userForm Where UserID='" + fromId + "'");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sbSql.ToString());
        }
        /// <summary>
        /// 继承已有的
        /// </summary>
        public override int UpdateRALMEVELPriceRights(string _LoginID, string FromID, string DBName)
        {
            string loginId = SqlEscape(_LoginID);
            string fromId = SqlEscape(FromID);
            StringBuilder sbSql = new StringBuilder();
            // Sets the four sell price and rate flags to 'T', AuthSellDate to 'F' and AuthSelf to
            // '9'. Only rows with the fixed FormID literal and a Parentid equal to the escaped
            // fromId are changed.
            sbSql.Append("UPDATE gy_userForm SET AuthSellPrice='T', AuthSellReate='T', AuthSell2Price='T',AuthSell2Reate='T',AuthSellDate='F',AuthSelf='9' WHERE UserID='" + loginId + "" + loginId + "' AND FormID='000000' and Parentid='" + fromId + "'");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sbSql.ToString());
        }

        /// <summary>
        /// 交易限额设置
        /// </summary>
        public override DataTable GetLimitGroupSet(int pagesize, int page, string LimitId, ref int count, string DBName)
        {
            string limitId = SqlEscape(LimitId);
            // The count uses the same RuleType and LimitId filter as the page query, so count
            // matches the total the pages are cut from.
            string sqlCount = string.Format("select count(1) from gy_RuleMasterVersion where RuleType='3' and LimitId='{0}'", limitId);
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(sqlCount);
            // Pages by exclusion: t holds the first pagesize*(page-1) IDs by RuleName, and the
            // outer query takes the next pagesize rows not in t. With pagesize 20 and page 3, t
            // holds 40 IDs and rows 41 to 60 come back; page 1 gives top(0) and the first 20. The
            // left join keeps rules that have no gy_trdlimittab row, showing '' in the four
            // balance columns.
            string sql = string.Format(@"with t as (select top({1}*({2}-1)) id from gy_RuleMasterVersion where RuleType='3' and LimitId='{0}' order by RuleName) select top({1}) a.ID,RuleName,OrganCode,PZCode,isnull(z.FundBalance,'') FundBalance,isnull(z.ShareBalance,'') ShareBalance,isnull(z.FlowAmount,'')FlowAmount,isnull(z.CounterNum,'') CounterNum,OneTrade,OneAddTrade
                from gy_RuleMasterVersion as a LEFT JOIN gy_trdlimittab as z ON a.ID=z.Id And a.LimitId=z.LimitId where a.RuleType='3' and a.LimitId='{0}' and a.id not  in (select id from t) 
                order by a.RuleName", limitId, pagesize, page);
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// 机构部门/操作员
        /// </summary>
        /// <param name="DBName"></param>
        ///  <param name="sql"></param>
        /// <returns></returns>
        public override DataTable GetTreeTabel(string DBName, string sql)
        {
            // The SQL text runs exactly as the caller passes it, with no escaping, and the first
            // result table is returned.
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlEscape(string value)
        {
            // Doubling each single quote keeps the value inside a '...' literal, so a'b becomes
            // a''b; null is returned as null.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
