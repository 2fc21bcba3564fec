/*
 * Reads and writes SQL Server tables for user permission types and per-user permission values,
 * product groups and their commodity members, fast-menu favourites, and login distribution flags.
 * Each method builds T-SQL text by splicing in arguments, with every string argument first passed
 * through EscapeSql, and runs it on the helper that SQLDBManger.getDbHelper returns for DBName.
 * The listing methods run a separate COUNT(*) query first and hand its result back through the ref
 * count parameter before returning the row table. The two check methods only report whether a
 * product group code or name is already taken, and the add and edit methods do not run that check
 * themselves. Writes report success as a positive value from ExcueNoQuery.
 */
using System;
using System.Data;
using System.Text;
using DBUtility;
using DBUtility.DBManager;
using System.Data.SQLite;
using System.Data.SqlClient;

namespace DBUtility.WEBEditionName
{
    public partial class WebEditionDataAccess : BaseWEBEditionName
    {
        /// <summary>
        /// 获取用户权限类型
        /// </summary>
        /// <param name="sort"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public override DataTable GetBelrator_UserLimitType(string sort, string DBName, ref int count, int pagesize, int page, string LimitId)
        {
            // The count joins every permission type of the given Sort to its group-set rows, so a
            // type with several group-set rows is counted once per row.
            string sql = string.Format(@"SELECT
Count(*)
FROM [dbo].[Belrator_UserLimitType] WITH(NOLOCK)
left join dbo.Belrator_UserLimitGroupSet on dbo.Belrator_UserLimitType.LimitId = dbo.Belrator_UserLimitGroupSet.LimitType
WHERE Belrator_UserLimitType.Sort = '{0}'", EscapeSql(sort));

            // The cast unboxes the first cell directly, which works because SQL Server returns
            // COUNT(*) as an int.
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(sql);
            // A fresh helper is fetched for the second query. Filtering on the group-set LimitId
            // in WHERE keeps only the types that have a setting row for that LimitId. The
            // rownumber column numbers the rows from the newest NewTime down.
            sql = string.Format(@"SELECT
t_App.*,dbo.Belrator_UserLimitGroupSet.LimitValue,row_number() over(order by t_App.NewTime desc) as rownumber
FROM [dbo].[Belrator_UserLimitType]  t_App WITH(NOLOCK)
left join dbo.Belrator_UserLimitGroupSet on t_App.LimitId = dbo.Belrator_UserLimitGroupSet.LimitType
WHERE t_App.Sort ='{0}' and dbo.Belrator_UserLimitGroupSet.LimitId = '{3}'", EscapeSql(sort), pagesize, page, EscapeSql(LimitId));
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }
        /// <summary>
        /// 编辑用户权限
        /// </summary>
        /// <param name="LimitValue"></param>
        /// <param name="LimitId"></param>
        /// <param name="Sort"></param>
        /// <param name="LimitType"></param>
        /// <returns></returns>
        public override bool UpdateLimitGroupSet(string LimitValue, string LimitId, string Sort, string LimitType, string DBName)
        {
            // READPAST skips rows that another transaction has locked, so a locked target row is
            // left unchanged and the method returns false.
            string sql = string.Format(@"update [Belrator_UserLimitGroupSet] WITH(READPAST) set [LimitValue]='{0}'
where [LimitId] = '{1}'
and [Sort] ='{2}' and [LimitType]='{3}'", EscapeSql(LimitValue), EscapeSql(LimitId), EscapeSql(Sort), EscapeSql(LimitType));


            // Success means the helper reported at least one affected row for the matching
            // LimitId, Sort and LimitType.
            int flag = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
            return flag > 0;

        }
        /// <summary>
        /// 编辑用户权限（批量操作）
        /// </summary>
        /// <param name="LimitValue"></param>
        /// <param name="LimitId"></param>
        /// <param name="LimitType"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool UpdateLimitGroupSetList(string LimitValue, string LimitId, string LimitType, string DBName)
        {
            // Turns a comma-separated list into a SQL IN list. For example, LimitType "3301,3305"
            // becomes "3301','3305" and then "'3301','3305'" on the next line. The quotes are
            // added after EscapeSql has run, so they survive as delimiters.
            string newLimitType = EscapeSql(LimitType).Replace(",", "','");
            newLimitType = "'" + newLimitType + "'";
            // Unlike the single-row update, this one has no Sort filter and no READPAST hint.
            // Every listed LimitType row for the LimitId gets the same LimitValue.
            string sql = string.Format(@"update [Belrator_UserLimitGroupSet] set [LimitValue]='{0}'
where  [LimitId] = '{1}'
and [LimitType] in ({2})", EscapeSql(LimitValue), EscapeSql(LimitId), newLimitType);

            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }
        /// <summary>
        /// 获得产品分组
        /// </summary>
        /// <returns></returns>
        public override DataTable GetPtypeGroup(int pagesize, int page, ref int count, string DBName)
        {
            // Counts every product group, with no filter.
            string sql = string.Format(@"SELECT Count(*) FROM dbo.Belrator_PtypeGroup");
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(sql);
            // Adds a rownumber column that numbers the groups from the newest CreateTime down.
            sql = string.Format(@"select 
a.*,row_number() over(order by a.CreateTime desc) as rownumber
from dbo.Belrator_PtypeGroup a", pagesize, page);
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// 获得产品分组成员
        /// </summary>
        /// <param name="PtypeCode"></param>
        /// <param name="pagesize"></param>
        /// <param name="page"></param>
        /// <param name="count"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetPtypeGroupSet(string PtypeCode, int pagesize, int page, ref int count, string DBName)
        {
            // The count uses the same PtypeId filter as the page query below, so it gives the
            // total across all pages.
            string sql = string.Format(@"SELECT Count(*) FROM [dbo].[Belrator_PtypeGroupSet] WITH(NOLOCK)
LEFT JOIN [dbo].[Belrator_PtypeGroup] WITH(NOLOCK) ON Belrator_PtypeGroup.PtypeCode = Belrator_PtypeGroupSet.PtypeId
WHERE Belrator_PtypeGroupSet.PtypeId = '{0}'", EscapeSql(PtypeCode));
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(sql);
            // page is treated as a row offset, not a page number. With page = 20 and pagesize =
            // 10, rows 21 through 30 are returned. Members come newest first by id. The left joins
            // keep a member even when no group row or t_App row matches, and the missing columns
            // come back null.
            sql = string.Format(@"select * from (select 
[Belrator_PtypeGroupSet].PtypeId,
[Belrator_PtypeGroupSet].commodityBtypeid,
[Belrator_PtypeGroup].PtypeName,
[Belrator_PtypeGroup].CreateTime,
Belrator_PtypeGroupSet.SupportPlatform,
[Belrator_PtypeGroup].Comment,
t_App.CommodityMnemonicCode,
row_number() over(order by [Belrator_PtypeGroupSet].id DESC) as rownumber
from [dbo].[Belrator_PtypeGroupSet]
LEFT JOIN [dbo].[Belrator_PtypeGroup] on Belrator_PtypeGroup.PtypeCode = Belrator_PtypeGroupSet.PtypeId
left join t_App on Belrator_PtypeGroupSet.commodityBtypeid = t_App.CommodityBType
WHERE Belrator_PtypeGroupSet.PtypeId = '{2}')T WHERE T.rownumber BETWEEN {0} AND {1}", page + 1, page + pagesize, EscapeSql(PtypeCode));
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// 检查同一分组ID下是否已经存在产品分组编码（次方法是重载方法）
        /// </summary>
        /// <param name="ptypeCode">分组编码</param>
        /// <returns></returns>
        public override bool InsertCheckPtypeCode(string ptypeCode, string ptypeName, string DBName)
        {
            // Returns true if any group already uses either the code or the name. A clash on the
            // name alone is enough.
            string sql = @"SELECT
Count(*)
From [Belrator_PtypeGroup] WITH(NOLOCK)
where [PtypeCode]='" + EscapeSql(ptypeCode) + @"' or [PtypeName] = '" + EscapeSql(ptypeName) + @"'";
            int flag = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(sql);

            return (flag > 0);
        }

        /// <summary>
        /// 添加产品分组
        /// </summary>
        /// <param name="ptypeCode">分组编码</param>
        /// <param name="ptypeName">分组名称</param>
        /// <param name="comment">备注</param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool AddPtypeGroup(string ptypeCode, string ptypeName, string comment, string DBName)
        {
            // SupportPlatform is always stored as 0. CreateTime is written as DateTime.Now
            // formatted with the current culture's default date and time text.
            string sql = string.Format(@"INSERT INTO [Belrator_PtypeGroup]
([PtypeCode], 
 [PtypeName], 
 [SupportPlatform], 
 [Comment], 
 [CreateTime]
)
VALUES
('{0}',
 '{1}', 
 '{2}', 
 '{3}',
'{4}')", EscapeSql(ptypeCode), EscapeSql(ptypeName), 0, EscapeSql(comment), DateTime.Now);

            int flag = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
            return flag > 0;
        }

        /// <summary>
        /// 检查同一分组ID下是否已经存在产品分组编码（次方法是重载方法）
        /// </summary>
        /// <param name="ptypeId">分组ID</param>
        /// <param name="ptypeCode">分组编码</param>
        /// <returns></returns>
        public override bool EditCheckPtypeCode(string ptypeId, string ptypeCode, string ptypeName, string DBName)
        {
            // Same test as the insert check, but the group being edited is left out by its
            // PtypeId, so keeping its own code and name does not count as a clash.
            string sql = @"SELECT
Count(*)
From [Belrator_PtypeGroup] WITH(NOLOCK)
where ([PtypeCode]='" + EscapeSql(ptypeCode) + @"' or [PtypeName] = '" + EscapeSql(ptypeName) + @"') and [PtypeId] <> '" + EscapeSql(ptypeId) + @"'";
            int flag = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(sql);

            return (flag > 0);
        }

        /// <summary>
        /// 编辑产品分组
        /// </summary>
        /// <param name="ptypeId"></param>
        /// <param name="ptypeCode"></param>
        /// <param name="ptypeName"></param>
        /// <param name="comment"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool EditPtypeGroup(string ptypeId, string ptypeCode, string ptypeName, string comment, string DBName)
        {
            // Only the code, name and comment change. CreateTime and SupportPlatform are left as
            // they are.
            string sql = string.Format(@"UPDATE [Belrator_PtypeGroup] WITH(READPAST) SET
[PtypeCode] = '{0}',
[PtypeName] = '{1}',
[Comment] = '{2}'
WHERE [PtypeId] = '{3}'", EscapeSql(ptypeCode), EscapeSql(ptypeName), EscapeSql(comment), EscapeSql(ptypeId));

            int flag = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
            return flag > 0;
        }

        /// <summary>
        /// 删除产品分组
        /// </summary>
        /// <param name="ptypeId"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool DelPtypeGroup(string ptypeId, string DBName)
        {
            // The group and its member rows are removed in one batch of two statements. Because
            // the helper's return value covers the whole batch, a positive value does not show
            // which of the two statements affected rows.
            string sql = @"DELETE [Belrator_PtypeGroup] WITH(READPAST) WHERE [PtypeId]  = '" + EscapeSql(ptypeId) + "'";
            sql = sql + @"DELETE [Belrator_PtypeGroupSet] WITH(READPAST) WHERE PtypeId =  '" + EscapeSql(ptypeId) + "'";
            return (SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0);
        }

        /// <summary>
        /// 添加产品分组成员
        /// </summary>
        /// <param name="ptypeid"></param>
        /// <param name="commodityBtypeid"></param>
        /// <returns></returns>
        public override bool AddPtypeGroupSet(string ptypeid, string commodityBtypeid, string DBName)
        {
            // Entries are separated by ';', and empty entries are dropped. In each entry only the
            // text before the first ',' is used, as the commodity code.
            string[] arr = commodityBtypeid.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            //新增产品先把原来本身（如果有的话）的分组成员移除
            string deleteSql = @"DELETE [Belrator_PtypeGroupSet] WITH(READPAST) where PtypeId in(select [PtypeId] from [Belrator_PtypeGroup])";
            //进行新增分组成员
            string insert = string.Format(@"INSERT INTO [Belrator_PtypeGroupSet]
([PtypeId], 
 [commodityBtypeid], 
 [NewTime]
)
VALUES
", EscapeSql(ptypeid), DateTime.Now);
            // The loop builds two statements in step. One deletes the listed commodities from
            // every group that exists in Belrator_PtypeGroup. The other inserts one row per entry
            // into the target group, so a commodity that is re-added moves groups instead of being
            // duplicated.
            string sql;
            string insertCommoditySupportPlatform;
            for (int i = 0; i < arr.Length; i++)
            {
                string strMnemonic = arr[i].Split(',')[0]; //商品编码
                // An entry that starts with ',' gives an empty code. It is stored as a NULL
                // commodityBtypeid, and NULL is also added to the delete list.
                if (string.Format(@"{0}", strMnemonic) == string.Empty)  //如果商品编码为空
                {
                    deleteSql = deleteSql + (i == 0 ? " and commodityBtypeid in(NULL" : ",NULL");
                    insert = insert + string.Format(@"{0}('{1}',NULL,'{2}')", i == 0 ? "" : ",", EscapeSql(ptypeid), DateTime.Now);
                }
                else
                {
                    // The first entry opens the "and commodityBtypeid in(" clause and the VALUES
                    // list. Later entries add a leading comma. For "A,x;B,y" the statements end
                    // "in('A','B');" and "('pid','A',now),('pid','B',now);".
                    if (i == 0)  //有值则将商品编码进行拼接
                    {
                        deleteSql = deleteSql + string.Format(@" and commodityBtypeid in('{0}'", EscapeSql(strMnemonic));
                        insert = insert + string.Format(@"('{0}','{1}','{2}')", EscapeSql(ptypeid), EscapeSql(strMnemonic), DateTime.Now);
                    }
                    else
                    {
                        deleteSql = deleteSql + string.Format(@",'{0}'", EscapeSql(strMnemonic));
                        insert = insert + string.Format(@",('{0}','{1}','{2}')", EscapeSql(ptypeid), EscapeSql(strMnemonic), DateTime.Now);
                    }
                }
            }
            // The closing parenthesis of the IN list is added when the delete text is finished on
            // the next line.
            insert = insert + ";";
            sql = string.Format(@"{0});", deleteSql, EscapeSql(ptypeid));
            insertCommoditySupportPlatform = string.Format(@"{0}", insert);

            // The delete must run before the insert, or the new rows would be removed straight
            // away. Only the insert's result decides the return value.
            bool flag = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(insertCommoditySupportPlatform) > 0;
        }

        /// <summary>
        /// 获得经销商端收藏快捷菜单的商品信息
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetFastCommodities(string DBName)
        {
            // Lists each fast-menu favourite with its commodity's code and name, matching commoId
            // against CommodityMnemonicCode. The left join keeps favourites that have no matching
            // commodity.
            StringBuilder sb = new StringBuilder();
            sb.Append(@"select Belrator_M_FastOperation.id,Belrator_M_FastOperation.commoId,t_Commodity.CommodityMnemonicCode,t_Commodity.CommodityName from [w2019base_191].[dbo].[Belrator_M_FastOperation]
left join t_Commodity on Belrator_M_FastOperation.commoId=t_Commodity.CommodityMnemonicCode");
            return SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }

        /// <summary>
        /// 删除产品成员（移除已选成员）
        /// </summary>
        /// <param name="ptypeId"></param>
        /// <param name="typeid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool DelPtypeGroupSet(string ptypeId, string typeid, string DBName)
        {
            // Removes one commodity from one group, matched on both the group id and the commodity
            // id.
            string sql = @"DELETE [Belrator_PtypeGroupSet] WITH(READPAST) WHERE PtypeId = '" + EscapeSql(ptypeId) + @"' 
AND commodityBtypeid = '" + EscapeSql(typeid) + "'";
            sql = string.Format(sql, new object[0]);
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }

        /// <summary>
        /// 删除收藏的信息，删除经销版软件的快捷菜单收藏的内容
        /// </summary>
        /// <param name="nub"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int DelCollection(string nub, string DBName)
        {
            // Deletes the fast-menu favourite with the given id and returns the helper's count as
            // it is, so 0 means nothing matched.
            StringBuilder Sb = new StringBuilder();
            Sb.Append(@"DELETE [w2019base_191].[dbo].[Belrator_M_FastOperation]
   WHERE [Belrator_M_FastOperation].id ='" + EscapeSql(nub) + "'");
            int i = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(Sb.ToString());
            return i;


        }


        /// <summary>
        /// 删除失效的用户权限
        /// </summary>
        /// <param name="LoginID"></param>
        /// <returns></returns>
        public override int DeleteUserRights(string LoginID, int Num, string DBName)
        {
            // Builds one batch of sixteen DELETE statements for the login. The first removes its
            // rows for the given Sort, where Num is spliced in as an unquoted number. The other
            // fifteen each remove one LimitType under the 'ExCommoeriterVariety' LimitId, whatever
            // its Sort. The batch's combined result is returned unchanged.
            StringBuilder Sb = new StringBuilder();
            Sb.Append("DELETE [w2019base_191].[dbo].[Belrator_UserLimitGroupSet] WHERE LoginID='" + EscapeSql(LoginID) + "' and Sort=" + Num + "");
            Sb.Append(@"DELETE [w2019base_191].[dbo].[Belrator_UserLimitGroupSet] WHERE LoginID='" + EscapeSql(LoginID) + @"' and LimitId='ExCommoeriterVariety' and LimitType='3301'");//商品管理_经销
            Sb.Append(@"DELETE [w2019base_191].[dbo].[Belrator_UserLimitGroupSet] WHERE LoginID='" + EscapeSql(LoginID) + @"' and LimitId='ExCommoeriterVariety' and LimitType='3305'");//商品管理_经销
            Sb.Append(@"DELETE [w2019base_191].[dbo].[Belrator_UserLimitGroupSet] WHERE LoginID='" + EscapeSql(LoginID) + @"' and LimitId='ExCommoeriterVariety' and LimitType='3509'");//商品管理_经销
            Sb.Append(@"DELETE [w2019base_191].[dbo].[Belrator_UserLimitGroupSet] WHERE LoginID='" + EscapeSql(LoginID) + @"' and LimitId='ExCommoeriterVariety' and LimitType='3401'");//商品管理_经销
            Sb.Append(@"DELETE [w2019base_191].[dbo].[Belrator_UserLimitGroupSet] WHERE LoginID='" + EscapeSql(LoginID) + @"' and LimitId='ExCommoeriterVariety' and LimitType='3501'");//商品管理_经销
            Sb.Append(@"DELETE [w2019base_191].[dbo].[Belrator_UserLimitGroupSet] WHERE LoginID='" + EscapeSql(LoginID) + @"' and LimitId='ExCommoeriterVariety' and LimitType='3513'");//商品管理_经销
            Sb.Append(@"DELETE [w2019base_191].[dbo].[Belrator_UserLimitGroupSet] WHERE LoginID='" + EscapeSql(LoginID) + @"' and LimitId='ExCommoeriterVariety' and LimitType='3516'");//商品管理_经销
            Sb.Append(@"DELETE [w2019base_191].[dbo].[Belrator_UserLimitGroupSet] WHERE LoginID='" + EscapeSql(LoginID) + @"' and LimitId='ExCommoeriterVariety' and LimitType='3502'");//商品管理_经销
            Sb.Append(@"DELETE [w2019base_191].[dbo].[Belrator_UserLimitGroupSet] WHERE LoginID='" + EscapeSql(LoginID) + @"' and LimitId='ExCommoeriterVariety' and LimitType='3701'");//商品管理_经销
            Sb.Append(@"DELETE [w2019base_191].[dbo].[Belrator_UserLimitGroupSet] WHERE LoginID='" + EscapeSql(LoginID) + @"' and LimitId='ExCommoeriterVariety' and LimitType='3702'");//商品管理_经销
            Sb.Append(@"DELETE [w2019base_191].[dbo].[Belrator_UserLimitGroupSet] WHERE LoginID='" + EscapeSql(LoginID) + @"' and LimitId='ExCommoeriterVariety' and LimitType='3704'");//商品管理_经销
            Sb.Append(@"DELETE [w2019base_191].[dbo].[Belrator_UserLimitGroupSet] WHERE LoginID='" + EscapeSql(LoginID) + @"' and LimitId='ExCommoeriterVariety' and LimitType='3521'");//商品管理_经销
            Sb.Append(@"DELETE [w2019base_191].[dbo].[Belrator_UserLimitGroupSet] WHERE LoginID='" + EscapeSql(LoginID) + @"' and LimitId='ExCommoeriterVariety' and LimitType='3522'");//商品管理_经销
            Sb.Append(@"DELETE [w2019base_191].[dbo].[Belrator_UserLimitGroupSet] WHERE LoginID='" + EscapeSql(LoginID) + @"' and LimitId='ExCommoeriterVariety' and LimitType='3523'");//商品管理_经销
            Sb.Append(@"DELETE [w2019base_191].[dbo].[Belrator_UserLimitGroupSet] WHERE LoginID='" + EscapeSql(LoginID) + @"' and LimitId='ExCommoeriterVariety' and LimitType='3524'");//商品管理_经销
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(Sb.ToString());
        }




        /// <summary>
        /// 检查数据库中账户是否重复
        /// </summary>
        /// <param name="LoginID"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int RepeatLoginID(string LoginID, string DBName)
        {
            // Counts the rows for the login whose NewTime falls before a fixed cutoff date, so
            // rows created later do not count as repeats.
            StringBuilder Sb = new StringBuilder();
            Sb.Append(@"SELECT LoginID FROM Belrator_UserInfo WHERE LoginID='" + EscapeSql(LoginID) + @"' and NewTime<'2018-01-01'");
            int count = SQLDBManger.getDbHelper(DBName).Query(Sb.ToString()).Tables[0].Rows.Count;
            return count;
        }


        /// <summary>
        /// 切换在线客服的自动再分配或永久停止分配状态
        /// </summary>
        /// <returns></returns>
        public override int OnlineVerificationAndRevOrStop(string loginsetOrIsStop, string LoginID, string OperationType, string DBName)
        {
            // Each operation flips a flag from the current value the caller passes in. "False"
            // sets it to 'True', and any other value, including null, sets it to 'False'.
            StringBuilder sb = new StringBuilder();
            // "取消自动再分配" toggles the loginset column.
            if (!string.IsNullOrEmpty(OperationType) && OperationType.Equals("取消自动再分配"))
            {
                if (loginsetOrIsStop == "False")
                {
                    sb.Append(@" update Belrator_UserLogin set loginset = 'True'　where loginid='" + EscapeSql(LoginID) + "'");

                }
                else
                {
                    sb.Append(@" update Belrator_UserLogin set loginset = 'False'　where loginid='" + EscapeSql(LoginID) + "'");
                }
            }
            // "永久停止分配" toggles the fpisstop column. Since OperationType can match at most one of
            // the two strings, at most one update is added, and any other OperationType leaves the
            // command text empty.
            if (!string.IsNullOrEmpty(OperationType) && OperationType.Equals("永久停止分配"))
            {
                if (loginsetOrIsStop == "False")
                {
                    sb.Append(@"update belrator_userlogin set fpisstop = 'True' where loginid='" + EscapeSql(LoginID) + "'");

                }
                else
                {
                    sb.Append(@"update belrator_userlogin set fpisstop = 'False' where loginid='" + EscapeSql(LoginID) + "'");
                }
            }

            // Returns the helper's raw result for the single update, not a success flag.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
        }
    }
}
