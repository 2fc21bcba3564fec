/*
 * Runs the grid, edit and delete operations for user limit settings, commodity groups with their
 * source links, saved print collections and user accounts against a database chosen by DBName.
 * Each method builds SQL text by joining strings, passes string arguments through EscapeSqlLiteral
 * first, and sends the text to the helper from SQLDBManger.getDbHelper(DBName). Paged readers run
 * a count query into the ref count and then a row_number query, where page is a row offset rather
 * than a page index. Write methods return whether the helper reported affected rows, or return its
 * raw count.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.OleDb;
using DBUtility.DBManager;
namespace DBUtility.WEBEditionName
{
    /// <summary>
    /// A8Lorlania
    /// </summary>
    public partial class ERPA8Lorlania : BaseWEBEditionName
    {

        //获取用户权限设置
        public override DataTable GetBelrator_UserLimitType(string sort, string DBName, ref int count, int pagesize, int page, string LimitId)
        {
            sort = EscapeSqlLiteral(sort);
            LimitId = EscapeSqlLiteral(LimitId);
            string str_count = @"select count(*) from t_BelratorLimitType where LimitSort='" + sort + "'";
            // GetFirstCell takes the first column of the first row, so count is the total for this
            // sort and is returned through the ref parameter.
            count =
                Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(str_count));
            // page is an offset: page=20 and pagesize=10 give RowNum between 21 and 30.
            // Placeholder {3} excludes the LimitId row itself from the page.
            string str_where = string.Format(@"select * from (select row_number() over(order by m.LimitId) as RowNum,m.IsBak,m.Comment,m.LimitId,m.LimitSort,m.LimitType,m.Model,m.Type,m.Limit,m.LimitIsStore,m.LimitStoreId,m.LimitStoreValue,m.PrimaryFlag from t_BelratorLimitType m where m.LimitSort='{0}' and m.LimitId<>'{3}') t where t.RowNum between {1} and {2} order by t.RowNum", sort, page + 1, page + pagesize, LimitId);
            return SQLDBManger.getDbHelper(DBName).Query(str_where).Tables[0];
        }
        //修改用户权限设置
        public override bool UpdateLimitGroupSet(string LimitValue, string LimitId, string Sort, string LimitType, string DBName)
        {
            // Returns true only when a row matches all four keys; a missing combination updates
            // nothing and gives false.
            string strSql = string.Format("update t_BelratorLimitType set Limit='{0}' where LimitId='{1}' and LimitSort='{2}' and LimitType='{3}'", EscapeSqlLiteral(LimitValue), EscapeSqlLiteral(LimitId), EscapeSqlLiteral(Sort), EscapeSqlLiteral(LimitType));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 0;
        }
        //修改用户权限设置
        public override bool UpdateLimitGroupSetList(string LimitValue, string LimitId, string LimitType, string DBName)
        {
            string str = LimitType.Replace("]", "]}");
            // The LimitType text is wrapped as a quoted SQL literal and read by openjson, which
            // needs SQL Server at compatibility level 130 or higher. It is expected to be a JSON
            // array of objects with LimitSort, LimitType and Model fields.
            str = "'" + EscapeSqlLiteral(str) + "'";
            // Every row of LimitId whose LimitSort and LimitType match a JSON entry gets the same
            // Limit value. Model is parsed but takes no part in the join.
            string strSql = string.Format(@"
update [t_BelratorLimitType] set [t_BelratorLimitType].[Limit]='{0}'
from (
    select 
     '{1}' as a
    ,x.*
    from openjson({2}) with (
     LimitSort int '$.LimitSort'
    ,LimitType int '$.LimitType'
    ,Model int '$.Model'
)x)
x inner join t_BelratorLimitType
on t_BelratorLimitType.LimitId='{1}' and t_BelratorLimitType.LimitSort=x.LimitSort and t_BelratorLimitType.LimitType=x.LimitType
        ", EscapeSqlLiteral(LimitValue), EscapeSqlLiteral(LimitId), str);
            // True when at least one joined row was updated. An array with no matching entries
            // gives false.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 0;
        }
        #region 商品分类
        //获取商品分类
        public override DataTable GetPtypeGroup(int pagesize, int page, ref int count, string DBName)
        {
            // The count covers the whole table, since this grid has no filter.
            string str_count = "select count(*) from t_BelratorCommodityMeasureTypeGroup";
            count =
                Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(str_count));
            // Same offset paging as above: page=0 and pagesize=15 give rows 1 to 15, ordered by
            // tid.
            string str_where = string.Format(@"select * from (select row_number() over(order by tid) as RowNum,* from t_BelratorCommodityMeasureTypeGroup) t where t.RowNum between {0} and {1} order by t.RowNum", page + 1, page + pagesize);
            return SQLDBManger.getDbHelper(DBName).Query(str_where).Tables[0];
        }
        //根据代码获取商品分类的货源
        public override DataTable GetPtypeGroupSet(string PtypeCode, int pagesize, int page, ref int count, string DBName)
        {
            // The code value is matched against the PtypeId column of the source-link table.
            PtypeCode = EscapeSqlLiteral(PtypeCode);
            string strSql = string.Format(@"select count(*) from t_BelratorCommodityMeasureSet where PtypeId='{0}'", PtypeCode);
            count = Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(strSql));
            // Placeholders are in the order start row, end row, code, so {2} in the SQL holds the
            // code.
            strSql = string.Format(@"select * from (select row_number() over(order by tid) as RowNum,* from t_BelratorCommodityMeasureSet where PtypeId='{2}') t where t.RowNum between {0} and {1} order by t.RowNum", page + 1, page + pagesize, PtypeCode);
            return SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }
        //添加商品分类-检测商品分类代码
        public override bool InsertCheckPtypeCode(string ptypeCode, string ptypeName, string DBName)
        {
            // The match needs both code and name, so an existing code paired with a different name
            // is not reported. With no match, GetFirstCell yields nothing, Convert.ToInt32 turns a
            // null into 0, and the result is false.
            string strSql = string.Format(@"select * from t_BelratorCommodityMeasureTypeGroup where PtypeCode='{0}' and PtypeName='{1}'", EscapeSqlLiteral(ptypeCode), EscapeSqlLiteral(ptypeName));
            return Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(strSql)) > 0;
        }
        //添加商品分类-添加商品分类
        public override bool AddPtypeGroup(string ptypeCode, string ptypeName, string comment, string DBName)
        {
            // New groups get PrimaryFlag 0, which is the only value DelPtypeGroup will delete.
            // TraceTime is written with DateTime.ToString in the current culture's format.
            string strSql = string.Format(@"insert into t_BelratorCommodityMeasureTypeGroup([PtypeCode],[PtypeName],[PrimaryFlag],[Comment],[TraceTime])values('{0}','{1}','{2}','{3}','{4}')", EscapeSqlLiteral(ptypeCode), EscapeSqlLiteral(ptypeName), 0, EscapeSqlLiteral(comment), System.DateTime.Now.ToString());
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 0;
        }
        //修改商品分类-检测商品分类代码是否存为在除当前修改的数据外
        public override bool EditCheckPtypeCode(string ptypeId, string ptypeCode, string ptypeName, string DBName)
        {
            // Same duplicate test as InsertCheckPtypeCode, but it ignores the row being edited
            // (tid equal to ptypeId).
            string strSql = string.Format(@"select * from t_BelratorCommodityMeasureTypeGroup where PtypeCode='{0}' and PtypeName='{1}' and tid!='{2}'", EscapeSqlLiteral(ptypeCode), EscapeSqlLiteral(ptypeName), EscapeSqlLiteral(ptypeId));
            return Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(strSql)) > 0;
        }
        //修改商品分类-修改商品分类
        public override bool EditPtypeGroup(string ptypeId, string ptypeCode, string ptypeName, string comment, string DBName)
        {
            // Only code, name and comment change; PrimaryFlag and TraceTime keep their stored
            // values.
            string strSql = string.Format(@"update t_BelratorCommodityMeasureTypeGroup set PtypeCode='{0}',PtypeName='{1}',Comment='{2}' where Tid='{3}'", EscapeSqlLiteral(ptypeCode), EscapeSqlLiteral(ptypeName), EscapeSqlLiteral(comment), EscapeSqlLiteral(ptypeId));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 0;
        }
        //删除商品分类
        public override bool DelPtypeGroup(string ptypeId, string DBName)
        {
            ptypeId = EscapeSqlLiteral(ptypeId);
            // A group is deleted only when PrimaryFlag is 0. Its sources are deleted in the same
            // batch only when the group no longer exists.
            string strSql = @"delete from t_BelratorCommodityMeasureTypeGroup where PrimaryFlag=0 and Tid='" + ptypeId + "';";
            strSql = strSql + @"delete from t_BelratorCommodityMeasureSet where PtypeId='" + ptypeId + "' and not exists (select 1 from t_BelratorCommodityMeasureTypeGroup where Tid='" + ptypeId + "');";
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 0;
        }
        //添加商品分类（货源）
        public override bool AddPtypeGroupSet(string ptypeid, string commodityBtypeid, string DBName)
        {
            // commodityBtypeid is a ';'-separated list, and empty entries are dropped. For
            // "15,A;GroupNull;22,B" the loop builds "select '15' as Did UNION select 0 as Did
            // UNION select '22' as Did" into both the kept-id query and the insert source.
            string[] strArray = commodityBtypeid.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            string str = @"select t.Did from (";
            string str1 = string.Format(@"insert into t_BelratorCommodityMeasureSet([PtypeId],[BtypeId],[TraceTime]) select '{0}',t.Did,'{1}' from (", EscapeSqlLiteral(ptypeid), DateTime.Now);
            string strSql, strSql1;
            for (int i = 0; i < strArray.Length; i++)
            {
                // Only the part before the first comma is used. For example, "15,Name" gives id
                // 15, and an entry with no comma is taken whole.
                string id = strArray[i].Split(',')[0];
                // The GroupNull entry stands for the id 0 row. It is added with a leading
                // UNION unless it is the first entry.
                if (id.Equals("GroupNull"))
                {
                    str = str + (i == 0 ? "" : " UNION ") + string.Format("select {0} as Did", 0);//无本科目按没有生成无货源数据
                    str1 = str1 + (i == 0 ? "" : " UNION ") + string.Format("select {0} as Did", 0);//无本科目按没有生成无货源数据
                }
                else
                {
                    if (i == 0)
                    {
                        str = str + string.Format("select '{0}' as Did", EscapeSqlLiteral(id));
                        str1 = str1 + string.Format("select '{0}' as Did", EscapeSqlLiteral(id));
                    }
                    else
                    {
                        str = str + string.Format(" UNION select '{0}' as Did", EscapeSqlLiteral(id));
                        str1 = str1 + string.Format(" UNION select '{0}' as Did", EscapeSqlLiteral(id));
                    }
                }
            }
            // The insert adds only ids not already linked to this group, so a repeated call adds
            // no duplicate links. UNION also collapses a repeated id in the list.
            str1 = str1 + string.Format(@") t where not exists (select 1 from t_BelratorCommodityMeasureSet s where s.PtypeId='{0}' and s.BtypeId=t.Did);", EscapeSqlLiteral(ptypeid));
            // The delete removes this group's links whose BtypeId is not in the listed ids, so the
            // stored set ends up matching the list.
            strSql = string.Format(@"delete from t_BelratorCommodityMeasureSet where PtypeId='{1}' and BtypeId not in ({0}) t);", str, EscapeSqlLiteral(ptypeid));
            strSql1 = string.Format(@"{0}", str1);
            // The delete runs before the insert as a separate call. The result reflects only the
            // insert, so it is false when every listed id was already linked, even if stale links
            // were removed.
            int i1 = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql);
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql1) > 0;
        }
        /// <summary>
        /// 获取商品分类（货源）
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetFastCommodities(string DBName)
        {
            StringBuilder str = new StringBuilder();
            str.Append(@"");
            return SQLDBManger.getDbHelper(DBName).Query(str.ToString()).Tables[0];
        }
        /// <summary>
        /// 删除商品分类（货源）
        /// </summary>
        /// <param name="ptypeId">商品分类id</param>
        /// <param name="typeid">货源id</param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool DelPtypeGroupSet(string ptypeId, string typeid, string DBName)
        {
            // Removes one group-to-source link, identified by both ids.
            string strSql = @"delete from t_BelratorCommodityMeasureSet where PtypeId='" + EscapeSqlLiteral(ptypeId) + "' and BtypeId='" + EscapeSqlLiteral(typeid) + "'";
            strSql = string.Format(strSql, new object[0]);
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 0;
        }
        #endregion

        #region 常用多联打印设置
        /// <summary>
        /// 删除常用多联打印设置
        /// </summary>
        /// <param name="nub"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int DelCollection(string nub, string DBName)
        {
            StringBuilder str = new StringBuilder();
            // Deletes every saved collection with this name, and returns the helper's affected-row
            // count rather than a bool.
            str.Append(@"delete from w_BelratorCollection where BelratorCollection_Name='" + EscapeSqlLiteral(nub) + @"'");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(str.ToString());
        }
        #endregion

        #region 用户权限设置
        /// <summary>
        /// 删除用户权限
        /// </summary>
        /// <param name="LoginID"></param>
        /// <param name="Num"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int DeleteUserRights(string LoginID, int Num, string DBName)
        {
            // Escaped once here, and the same value is reused in every statement of the batch.
            LoginID = EscapeSqlLiteral(LoginID);
            StringBuilder str = new StringBuilder();
            // The rows keyed through t_BelratorLimit are deleted before the t_BelratorLimit row
            // itself, which is removed last. Their subqueries still need that row to find them.
            str.Append(@"delete from t_BelratorLimitView where LimitIP in(select LimitIP from t_BelratorLimit where UserID='" + LoginID + @"');");
            str.Append(@"delete from t_BelratorLimitA8BillType where UserID='" + LoginID + @"';");
            str.Append(@"delete from t_BelratorLimitBillType where UserID='" + LoginID + @"';");
            str.Append(@"delete from t_BelratorLimitIP where UserID='" + LoginID + @"'");
            str.Append(@" delete from t_BelratorSystemInteractionLimit where UserID='" + LoginID + @"'");
            // This uses = against a subquery, so it fails if the UserID has more than one
            // t_BelratorLimit row.
            str.Append(@" delete from d_BelratorBtypeLimit where UserIDD=(select LimitIP from t_BelratorLimit where UserID='" + LoginID + @"')");
            // Saved print collections owned by the user, the same table DelCollection clears by
            // name.
            str.Append(@" delete from w_BelratorCollection where BelratorCollection_UserID='" + LoginID + @"';");
            str.Append(@"delete from b_BelratorPtypeLimit where UserIDD=(select LimitIP from t_BelratorLimit where UserID='" + LoginID + @"')");
            // The w_ tables store the login id in a RoomID column instead of UserID.
            str.Append(@" delete from w_BelratorLimit where RoomID='" + LoginID + @"';");
            str.Append(@"delete from b_BelratorBgroupLimit where UserID='" + LoginID + @"';");
            str.Append(@"delete from b_BelratorCgroupLimit where UserID='" + LoginID + @"';");
            str.Append(@"delete from b_BelratorDgroupLimit where UserID='" + LoginID + @"';");
            str.Append(@"delete from b_BelratorPgroupLimit where UserID='" + LoginID + @"';");
            str.Append(@"delete from b_BelratorTgroupLimit where UserID='" + LoginID + @"';");
            str.Append(@"delete from b_BelratorWgroupLimit where UserID='" + LoginID + @"';");
            str.Append(@"delete from w_BelratorParameters where RoomID='" + LoginID + @"';");
            str.Append(@"delete from w_BelratorParametersView where RoomID='" + LoginID + @"';");
            // This statement selects UserIDD from t_BelratorLimit, while the earlier statements
            // select LimitIP.
            str.Append(@"delete from b_BelratorPtypeLimitType where UserIDD=(select UserIDD from t_BelratorLimit where UserID='" + LoginID + @"');delete from t_BelratorLimit where UserID in('" + LoginID + @"');");
            // The whole batch goes to the helper as one command text, and its return value is
            // passed through unchanged.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(str.ToString());
        }

        /// <summary>
        /// 重复用户ID
        /// </summary>
        /// <param name="LoginID"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int RepeatLoginID(string LoginID, string DBName)
        {
            StringBuilder str = new StringBuilder();
            // Returns how many t_BelratorLimit rows already use this UserID, so 0 means the id is
            // free.
            str.Append(@"select * from t_BelratorLimit where UserID='" + EscapeSqlLiteral(LoginID) + "';");
            return SQLDBManger.getDbHelper(DBName).Query(str.ToString()).Tables[0].Rows.Count;
        }

        /// <summary>
        /// 用户在线验证及停用设置
        /// </summary>
        /// <param name="loginsetOrIsStop"></param>
        /// <param name="LoginID"></param>
        /// <param name="OperationType"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int OnlineVerificationAndRevOrStop(string loginsetOrIsStop, string LoginID, string OperationType, string DBName)
        {
            LoginID = EscapeSqlLiteral(LoginID);
            StringBuilder str = new StringBuilder();
            // OperationType "90" writes RSA and "91" writes Comment. loginsetOrIsStop "0" writes
            // '0', and any other value writes '1'. For example, "91" with "x" sets Comment='1'. A
            // null, empty or other OperationType appends nothing for either line.
            str.Append(!string.IsNullOrEmpty(OperationType) && OperationType.Equals("90") ? loginsetOrIsStop == "0" ? @"update a set a.RSA='0' from t_BelratorLimit a where a.UserID='" + LoginID + @"';" : @"update a set a.RSA='1' from t_BelratorLimit a where a.UserID='" + LoginID + @"';" : "");
            str.Append(!string.IsNullOrEmpty(OperationType) && OperationType.Equals("91") ? loginsetOrIsStop == "0" ? @"update a set a.Comment='0' from t_BelratorLimit a where a.UserID='" + LoginID + @"';" : @"update a set a.Comment='1' from t_BelratorLimit a where a.UserID='" + LoginID + @"';" : "");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(str.ToString());
        }
        #endregion
    }
}
