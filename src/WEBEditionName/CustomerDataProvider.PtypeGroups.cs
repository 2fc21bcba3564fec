/*
 * Reads and writes the tables behind item-code enable switches, custom product groups and their
 * member commodities, recent-operation records and user rights. Every method builds T-SQL text and
 * runs it on the database named by DBName through SQLDBManger.getDbHelper. Free text is quoted and
 * passed through EscapeText, and numeric values go through SqlNumber. The list methods first store
 * a total row count in the ref parameter and then fetch one window of rows numbered by ROW_NUMBER.
 * AddPtypeGroup and EditPtypeGroup do not look for duplicates, so InsertCheckPtypeCode or
 * EditCheckPtypeCode has to be called first if a duplicate code or name is to be rejected.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using Model;
using DBUtility;
using DBUtility.DBManager;

namespace DBUtility.WEBEditionName
{
    public partial class CustomerDataProvider : BaseWEBEditionName
    {
        #region 设置商品内码是否启用

        /// <summary>
        /// 根据指定分页查询商品内码设置表
        /// </summary>
        /// <param name="sort">主键</param>
        /// <param name="DBName">数据库</param>
        /// <param name="count">返回总数量</param>
        /// <param name="pagesize">页数</param>
        /// <param name="page">起始位置</param>
        /// <param name="LimitId">附加条件</param>
        /// <returns>匹配的结果集</returns>
        public override DataTable GetBelrator_UserLimitType(string sort, string DBName, ref int count, int pagesize, int page, string LimitId)
        {
            //查询语句
            string SearchData = string.Format(@"SELECT COUNT(*) FROM  Belrator_UserLimitType WHERE sort = {0}", SqlNumber(sort));
            //得到一共有几条数据
            count = Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(SearchData));

            // The page is a row offset, not a page number. With page=20 and pagesize=10 the window
            // is rows 21 to 30, ordered by limittype. LimitId is added inside the WHERE
            // parentheses right after the sort test, so it must be empty or start with a
            // connective such as AND. The count above filters only on sort, so LimitId narrows the
            // rows but not the count.
            string cmdText = String.Format(@"
                                             SELECT  *
                                              FROM    ( SELECT    *, ROW_NUMBER() OVER (ORDER BY limittype ASC) AS Row
                                                        FROM      dbo.Belrator_UserLimitType
                                                        WHERE     ( sort = {0} {3})
                                                      ) AS a
                                              WHERE   Row BETWEEN {1} AND {2}

                                          ",         SqlNumber(sort), (page + 1), (page + pagesize), LimitId);
            // Only the first table of the result set is returned. An empty window gives a table
            // with no rows.
            return SQLDBManger.getDbHelper(DBName).Query(cmdText).Tables[0];
        }

        /// <summary>
        /// 修改商品内码是否启动
        /// </summary>
        /// <param name="LimitValue"></param>
        /// <param name="LimitId"></param>
        /// <param name="Sort"></param>
        /// <param name="LimitType"></param>
        /// <returns></returns>
        public override bool UpdateLimitGroupSet(string LimitValue, string LimitId, string Sort, string LimitType, string DBName)
        {
            // Targets the single switch row identified by LimitId, Sort and LimitType together,
            // and writes LimitValue into check_option.
            string UpdateSql = string.Format(@"UPDATE Belrator_UserLimitType SET check_option ={0} WHERE 
                                              LimitId ={1} AND Sort={2} AND LimitType={3}
                                        ",SqlNumber(LimitValue),SqlNumber(LimitId),SqlNumber(Sort),SqlNumber(LimitType));
            // Returns true when at least one row was updated. A key that matches no row gives
            // false rather than an error.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(UpdateSql) > 0 ? true : false;
        }


        /// <summary>
        /// 修改商品内码是否启动 - 批量
        /// </summary>
        /// <param name="LimitValue"></param>
        /// <param name="LimitId"></param>
        /// <param name="LimitType"></param>
        /// <returns></returns>
        public override bool UpdateLimitGroupSetList(string LimitValue, string LimitId, string LimitType, string DBName)
        {
            // LimitType arrives as a semicolon list. For example, "3;5;8" becomes "3,5,8" before
            // SqlNumberList turns it into the IN list.
            string strWhere = SqlNumberList(LimitType.Replace(";", ","));

            // Unlike UpdateLimitGroupSet, there is no Sort filter here. Every row with this
            // LimitId and one of the listed types gets the new check_option.
            string UpdateSql = string.Format(@" UPDATE Belrator_UserLimitType SET check_option ={0} WHERE LimitId ={1} AND LimitType in({2}) ", SqlNumber(LimitValue), SqlNumber(LimitId), strWhere);
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(UpdateSql) > 0 ? true : false;
        }

        #endregion
        #region 个性类型设置

        #region 获取个性类型
        /// <summary>
        /// 获取个性类型
        /// </summary>
        /// <param name="pagesize">每页显示</param>
        /// <param name="page">页数</param>
        /// <param name="count">一共有多少条</param>
        /// <returns></returns>
        public override DataTable GetPtypeGroup(int pagesize, int page, ref int count, string DBName)
        {
            //查询语句
            string SearchData = @"SELECT COUNT(*) from Belrator_PtypeGroup";
            //得到一共有几条数据
            count = Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(SearchData));

            // Uses the same offset windowing as the method above, over all groups ordered by
            // PtypeId. Page 0 with pagesize 15 gives rows 1 to 15.
            string cmdText = string.Format(@"
                                         SELECT  *
                                          FROM    ( SELECT    *, ROW_NUMBER() OVER (ORDER BY PtypeId ASC) AS Row
                                                    FROM      dbo.Belrator_PtypeGroup
                                                   
                                                  ) AS a
                                          WHERE   Row BETWEEN {0} AND {1}

                                      ", (page + 1), (page + pagesize));
            // The count was read by a separate query. A group added or removed between the two
            // calls can make count and rows disagree.
            return SQLDBManger.getDbHelper(DBName).Query(cmdText).Tables[0];
        }
        #endregion

        #region 获取个性类型子表
        /// <summary>
        /// Lists the member rows of the group whose code is PtypeCode. Because of the LEFT JOIN, a
        /// group with no members still yields one row, with the set columns null.
        /// </summary>
        public override DataTable GetPtypeGroupSet(string PtypeCode, int pagesize, int page, ref int count, string DBName)
        {
            //查询语句
            string SearchData = string.Format(@"SELECT COUNT(*) from Belrator_PtypeGroup as a
                                                LEFT JOIN  dbo.Belrator_PtypeGroupSet as b
                                                ON a.PtypeId=b.PtypeId
                                                WHERE a.PtypeCode=@PtypeCode");
            // This query, unlike most in this file, binds the code as the named parameter
            // @PtypeCode. The same dictionary is reused for the count and for the page.
            Dictionary<string, object> parameters = new Dictionary<string, object> { { "@PtypeCode", PtypeCode } };
            //得到一共有几条数据
            count = Convert.ToInt32(SQLDBManger.getDbHelper(DBName).sql_table_cm(SearchData, new DataTable(), parameters).Rows[0][0]);

            // Rows are numbered by the member's PtypeCode. For a group with no members that value
            // is null, and the single joined row is still numbered 1.
            SearchData = string.Format(@"
                                         SELECT  *
                                          FROM    ( SELECT    *, ROW_NUMBER() OVER (ORDER BY b.PtypeCode ASC) AS Row
                                                    FROM    Belrator_PtypeGroup as a
                                                    LEFT JOIN  dbo.Belrator_PtypeGroupSet as b
                                                    ON a.PtypeId=b.PtypeId
                                                    WHERE a.PtypeCode=@PtypeCode
                                                  ) AS a
                                          WHERE   Row BETWEEN {0} AND {1}

                                      ", (page + 1), (page + pagesize));
            // sql_table_cm fills and returns the DataTable passed in, here a new empty one.
            return SQLDBManger.getDbHelper(DBName).sql_table_cm(SearchData, new DataTable(), parameters);
        }
        #endregion

        #region 检测个性类型代码是否存在
        /// <summary>
        /// 检测个性类型代码是否存在
        /// </summary>
        /// <param name="ptypeCode"></param>
        /// <param name="ptypeName"></param>
        /// <returns></returns>
        public override bool InsertCheckPtypeCode(string ptypeCode, string ptypeName, string DBName)
        {
            // Counts groups that clash on either the code or the name. A match on either one alone
            // is enough to return true.
            string SearchData = string.Format(@"Select COUNT(*) from Belrator_PtypeGroup 
                                                WHERE ptypeCode= '{0}' OR ptypeName = '{1}'
                                               ", EscapeText(ptypeCode), EscapeText(ptypeName));
            return Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(SearchData)) > 0 ? true : false;
        }
        #endregion

        #region 添加个性类型
        /// <summary>
        /// 添加个性类型
        /// </summary>
        /// <param name="ptypeCode">编号</param>
        /// <param name="ptypeName">名称</param>
        /// <param name="comment">备注</param>
        /// <returns></returns>
        public override bool AddPtypeGroup(string ptypeCode, string ptypeName, string comment, string DBName)
        {
            // Sort is always written as 0. UpdateTime comes from the application server clock as
            // text cast to datetime, whereas EditPtypeGroup uses the database's getdate().
            string AddSql = string.Format(@"INSERT INTO  Belrator_PtypeGroup(PTypeCode,PTypeName,Sort,Comment,UpdateTime )
                                                 VALUES
                                                 (
                                                   '{0}','{1}',{2},'{3}',cast('{4}' as datetime)

                                                 )
                                        ", EscapeText(ptypeCode), EscapeText(ptypeName), 0, EscapeText(comment), DateTime.Now.ToString());
            // Returns true when the insert affected a row. A duplicate code is not rejected here,
            // so InsertCheckPtypeCode must run first.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(AddSql)>0? true:false;
        }
        #endregion

        #region 检测个性类型代码是否存在  - 修改
        /// <summary>
        /// Same clash test as InsertCheckPtypeCode but leaves out the group being edited. Renaming
        /// a group to its own current code or name therefore returns false.
        /// </summary>
        public override bool EditCheckPtypeCode(string ptypeId, string ptypeCode, string ptypeName, string DBName)
        {
            string SearchData = string.Format(@"Select COUNT(*) from Belrator_PtypeGroup 
                                                WHERE (ptypeCode= '{0}' OR ptypeName = '{1}') AND PtypeId !={2}
                                               ", EscapeText(ptypeCode), EscapeText(ptypeName), SqlNumber(ptypeId));
            return Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(SearchData)) > 0 ? true : false;
        }
        #endregion

        #region 修改个性类型
        public override bool EditPtypeGroup(string ptypeId, string ptypeCode, string ptypeName, string comment, string DBName)
        {
            // Replaces the code, name and comment of the group identified by PtypeId and stamps
            // the time with the database clock.
            string AddSql = string.Format(@"UPDATE Belrator_PtypeGroup 
                                                   SET PTypeCode='{0}',
                                                       PtypeName='{1}',
                                                       Comment='{2}',
                                                       UpdateTime =getdate()
                                                    WHERE PtypeId={3}
                                        ", EscapeText(ptypeCode), EscapeText(ptypeName), EscapeText(comment), SqlNumber(ptypeId));
            // Returns false when no group has that PtypeId.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(AddSql) > 0 ? true : false;
        }
        #endregion

        #region
        /// <summary>
        ///  删除个性类型 - 主表
        /// </summary>
        /// <param name="ptypeId"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool DelPtypeGroup(string ptypeId, string DBName)
        {
            // The group row and its member rows are deleted in one batch with two statements, so
            // both are removed by a single call.
            string DelSql = string.Format(@"DELETE FROM Belrator_PtypeGroup WHERE PtypeId={0} ", SqlNumber(ptypeId));
            DelSql = string.Format(@"{0}DELETE FROM dbo.Belrator_PtypeGroupSet WHERE PtypeId={1} ", DelSql, SqlNumber(ptypeId));
            // The boolean comes from whatever ExcueNoQuery reports for the two-statement batch.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(DelSql) > 0 ? true : false;
        }
        #endregion       

        #region 添加个性类型从表
        /// <summary>
        /// 添加个性类型从表
        /// </summary>
        /// <param name="ptypeid">个性类型编号</param>
        /// <param name="commodityBtypeid">商品编号集合 1;2;3</param>
        /// <returns></returns>
        public override bool AddPtypeGroupSet(string ptypeid, string commodityBtypeid, string DBName)
        {
            // commodityBtypeid is a semicolon list such as "1;2;3". Empty entries from doubled or
            // trailing semicolons are dropped.
            string[] list = commodityBtypeid.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            string DelSql = "DELETE FROM Belrator_PtypeGroupSet WHERE PtypeId=";
            // The SELECT pairs each listed commodity with the target group. It copies the group's
            // PtypeCode into the new member row and stamps every row with the same
            // application-server time.
            string AddSql = string.Format(@" INSERT INTO Belrator_PtypeGroupSet (PtypeId,PtypeCode,CommodityCode,UpdateTime)
                                            SELECT {0},b.PtypeCode,a.CommodityId,'{1}'
                                            FROM dbo.Belrator_Commodity AS a, dbo.Belrator_PtypeGroup AS b
                                            WHERE a.CommodityId IN ", SqlNumber(ptypeid), DateTime.Now);
            for (int i = 0; i < list.Length; i++)
            {
                // Only the text before the first comma of each entry is used. "7,abc" contributes
                // 7.
                string st = list[i].Split(',')[0];
                // An entry that starts with a comma has an empty first segment, and 0 is written
                // in its place.
                if (st == "")
                {
                    DelSql = string.Format(@"{0}({1})", DelSql, 0);
                    AddSql = string.Format(@"{0}({1})", AddSql, 0);
                }
                else
                {
                    // The first entry opens the list without a leading comma. For a single entry
                    // "5", AddSql ends in "IN (5)".
                    if (i == 0)
                    {
                        DelSql = string.Format(@"{0}({1})", DelSql, st);
                        AddSql = string.Format(@"{0}({1})", AddSql, st);
                    }
                    else
                    {
                        DelSql = string.Format(@"{0},({1})", DelSql, st);
                        AddSql = string.Format(@"{0},({1})", AddSql, st);
                    }
                }

            }
            // The insert is limited to the one group row with this PtypeId, so each matching
            // commodity yields one member row.
            AddSql = string.Format(@"{0} AND b.PtypeId = {1} ", AddSql, SqlNumber(ptypeid));
            string SQL3 = string.Format(@"{0}{1})", DelSql, SqlNumber(ptypeid));
            string SQL2 = string.Format(@" {0} ", AddSql);
            // The delete runs before the insert, and its affected-row count is not used.
            int DelTwice = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(SQL3);
            // Only the insert decides the result: true when at least one member row was added.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(SQL2) > 0 ? true : false;
        }
        #endregion

        #region 获取快捷商品
        /// <summary>
        /// 获取快捷商品
        /// </summary>
        /// <returns></returns>
        public override DataTable GetFastCommodities(string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // Returns every commodity with only its id, code and name, with no filter or paging.
            sb.Append(@" SELECT a.CommodityId,a.CommodityCode,a.CommodityName FROM  dbo.Belrator_Commodity AS a");
            return SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }
        #endregion

        #region 删除个性类型从表
        public override bool DelPtypeGroupSet(string ptypeId, string typeid, string DBName)
        {
            // Removes one commodity, matched by CommodityCode, from one group's member rows.
            string SQl = string.Format(@" DELETE FROM Belrator_PtypeGroupSet WHERE PtypeId={0}
                                          AND CommodityCode = {1}", SqlNumber(ptypeId), typeid);
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(SQl) > 0 ? true : false;
        }
        #endregion
        #endregion

        #region 快捷出库查询删除操作

        /// <summary>
        /// 删除最近操作记录
        /// </summary>
        /// <param name="nub">记录ID </param>
        /// <returns></returns>
        public override int DelCollection(string nub, string DBName)
        {
            // The delete targets a single record by its Nub value.
            StringBuilder strSql = new StringBuilder();

            strSql.Append(string.Format(@"Delete FROM      [Belrator_UserFastCollectOperate]  WHERE  [Nub] ={0}", SqlNumber(nub)));

            // Returns the raw affected-row count: 0 when no record has that Nub, and 1 when it is
            // removed.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }
        #endregion
        #region 用户信息操作

        /// <summary>
        /// 批量删除用户
        /// </summary>
        /// <param name="LoginID">用户编号</param>
        /// <returns></returns>
        public override int DeleteUserRights(string LoginID, int Num, string DBName)
        {
            // LoginID is passed through SqlNumber once here, and that value is reused in every
            // statement below.
            LoginID = SqlNumber(LoginID);
            StringBuilder strSql = new StringBuilder();

            // The statements are appended back to back into one batch, so all the deletes go to
            // the database in a single call.
            strSql.Append(string.Format(@"Delete FROM dbo.Belrator_UserPower  WHERE  LoginID ={0} ", LoginID));
            // These filters keep part of the user's data. Fast-limit and product-type rows go only
            // for code '000010', customer-power rows with BtypeCode '000100' stay, and
            // operator-power rows with OrderType '01' stay.
            strSql.Append(string.Format(@"Delete FROM dbo.Belrator_UserFastLimitOperate WHERE  LoginID ={0} AND Groupcode ='000010'  ", LoginID));
            strSql.Append(string.Format(@"Delete FROM dbo.Belrator_UserPTypeLimit WHERE  LoginID ={0} AND PtypeCode='000010' ", LoginID));
            strSql.Append(string.Format(@"delete from dbo.Belrator_UserPowerBtype where LoginID={0} and BtypeCode !='000100'  ", LoginID));
            strSql.Append(string.Format(@"Delete FROM dbo.Belrator_UserPowerOper WHERE LoginID = {0} and OrderType !='01' ", LoginID));

            // Several tables key the user by a Sort column rather than LoginID, and those rows are
            // matched on Sort.
            strSql.Append(string.Format(@"Delete FROM dbo.Belrator_UserLimitType  WHERE Sort = {0} ", LoginID));
            strSql.Append(string.Format(@"Delete FROM dbo.Belrator_UserLimitCommod  WHERE LoginID = {0}", LoginID));

            strSql.Append(string.Format(@"Delete FROM dbo.DEV_Belrator     WHERE Sort = {0} ", LoginID));
            strSql.Append(string.Format(@"Delete FROM dbo.Belrator_UserBusinessDownload     WHERE [LoginId]= {0}  ", LoginID));
            strSql.Append(string.Format(@"Delete FROM dbo.Belrator_UserBusinessDownload     WHERE [Sort]= {0}  ", LoginID));
            strSql.Append(string.Format(@"Delete FROM dbo.Belrator_UserEdition     WHERE Sort = {0} ", LoginID));


            //删除员工操作权限设置表相关记录
            string Delete_EmployeesOperateLimit;
            // Ends in a semicolon so the next appended statement starts cleanly.
            Delete_EmployeesOperateLimit = string.Format(@" Delete FROM [dbo].[Belrator_EmployeesOperateLimit] WHERE [Sort] = {0}; ", LoginID);
            strSql.Append(Delete_EmployeesOperateLimit);

            //删除客户品牌属性
            strSql.Append(" Delete From dbo.Belrator_UserPowerBtypeProp Where LoginId = " + LoginID);

            // Each guarded delete runs only when a table of that name exists in sys.sysobjects, so
            // the batch also works on databases that lack those tables.
            strSql.Append("if exists(select 1 from sys.sysobjects where name = 'Belrator_UserLimitTypeDW') (Delete From dbo.Belrator_UserLimitTypeDW Where Sort = " + LoginID + ")");
            // Here the id is compared as quoted text, unlike the numeric comparisons elsewhere in
            // this batch.
            strSql.Append(string.Format("if exists(select 1 from sys.sysobjects where name = 'Belrator_LoginUseBillPrintInfo') (Delete from Belrator_LoginUseBillPrintInfo where LoginID = '{0}') ",LoginID));
            // These three guarded deletes are built in a second builder and appended after the
            // main batch. Belrator_UserLimitPtype1 is matched on PtypeGroupId, not LoginId.
            StringBuilder sb = new StringBuilder();
            sb.Append("if exists(select 1 from sys.sysobjects where name = 'Belrator_UserLimitPtype') (Delete From Belrator_UserLimitPtype Where LoginId = " + LoginID + ") ");
            sb.Append("if exists(select 1 from sys.sysobjects where name = 'Belrator_UserLimitPtype1') (Delete From Belrator_UserLimitPtype1 Where PtypeGroupId = " + LoginID + ") ");
            sb.Append("if exists(select 1 from sys.sysobjects where name = 'Belrator_UserPowerWareDw') (Delete From Belrator_UserPowerWareDw Where LoginId = " + LoginID + ") "); ;
            // Returns whatever ExcueNoQuery reports for the whole combined batch.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery((strSql.ToString()) + sb.ToString());
        }
        /// <summary>
        /// 重复性检测
        /// </summary>
        /// <param name="LoginID"></param>
        /// <returns></returns>
        public override int RepeatLoginID(string LoginID, string DBName)
        {
            // Counts rows for this LoginID, leaving out rows whose LoginType is 1. A result above
            // 0 means the id is already in use by such a row.
            StringBuilder strSb = new StringBuilder();
            strSb.Append(string.Format(@" SELECT LoginID FROM dbo.Belrator_UserPower WHERE LoginID = {0} AND LoginType != 1 ", SqlNumber(LoginID)));
            return SQLDBManger.getDbHelper(DBName).Query(strSb.ToString()).Tables[0].Rows.Count;
        }

        /// <summary>
        /// 系统设置查询在线验证参数是否使用(2014-12-02增加用户全部踢除同时踢除超级管理员级别用户) 
        /// </summary>
        /// <param name="loginsetOrIsStop">验证开关</param>
        /// <returns></returns>
        public override int OnlineVerificationAndRevOrStop(string loginsetOrIsStop, string LoginID, string OperationType, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // OperationType selects the scope. "全部" updates the user row for LoginID whatever its
            // LoginType. The two tests are on equal values, so at most one branch applies.
            if (!string.IsNullOrEmpty(OperationType) && OperationType == "全部")
            {
                // loginsetOrIsStop "2" sets IsState to 0, and any other value, null included, sets
                // it to 1.
                if (loginsetOrIsStop == "2")
                {
                    strSql.Append(string.Format(@"UPDATE [dbo].[Belrator_UserPower] SET IsState=0 WHERE [LoginID] ={0}   ", SqlNumber(LoginID)));
                }
                else
                {
                    strSql.Append(string.Format(@"UPDATE [dbo].[Belrator_UserPower] SET IsState=1 WHERE [LoginID] ={0}   ", SqlNumber(LoginID)));
                }
            }
            if (!string.IsNullOrEmpty(OperationType) && OperationType == "管理员")
            {
                if (loginsetOrIsStop == "2")
                {
                    // The "管理员" scope only touches the row if its LoginType is 1. For a user with
                    // another LoginType nothing changes, and the count is 0.
                    strSql.Append(string.Format(@"UPDATE [dbo].[Belrator_UserPower] SET IsState=0 WHERE LoginType=1 and [LoginID] ={0}   ", SqlNumber(LoginID)));
                }
                else
                {
                    strSql.Append(string.Format(@"UPDATE [dbo].[Belrator_UserPower] SET IsState=1 WHERE LoginType=1 and [LoginID] ={0}   ", SqlNumber(LoginID)));
                }
            }
            // Any other OperationType leaves the builder empty, and that empty text is what gets
            // executed.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }
        #endregion

        /// <summary>
        /// 转义SQL文本中的单引号
        /// </summary>
        private static string EscapeText(string value)
        {
            // Doubles each single quote so the value stays inside its quoted literal. "it's"
            // becomes "it''s", and null is returned unchanged.
            return value == null ? null : value.Replace("'", "''");
        }

    }
}
