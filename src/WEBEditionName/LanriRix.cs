/*
 * Reads and writes a SQL Server database chosen per call by DBName, which each method passes to
 * SQLDBManger.getDbHelper before running one or more statements built as plain SQL text. It covers
 * picture listings, house records and their coordinates, tree lists, stock values, and labels with
 * their label-to-item relation rows. Arguments are concatenated into the SQL, so an id list such
 * as typeid or ptypeid must already be valid inside IN (...) or as a bare number. The class keeps
 * no state between calls. The paged queries set their ref count first and then fetch one page.
 */
using System;
using System.Data;
using System.Text;
using DBUtility.DBManager;
namespace DBUtility.WEBEditionName
{
    public partial class LanriRix : BaseWEBEditionName
    {
        /// <summary>
        /// 获取火爆图片
        /// </summary>
        /// <param name="numcount"></param>
        /// <param name="ptypeid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetWallShowPhotoes(string numcount, string ptypeid, string DBName)
        {
            StringBuilder sbWhere = new StringBuilder();

            // With an empty ptypeid no extra filter is added, so numcount is ignored too. For
            // example, ptypeid "3,5" and numcount "10" append " and [ptypeid] in (3,5) and
            // tnum>=10 ".
            if (ptypeid.ToString().Trim() != "")
                sbWhere.Append(string.Concat(" and ", "[ptypeid] in (", ptypeid, ") and ", "tnum>=", numcount, " "));

            // The subquery keeps only ptypeid groups that own a pic_id also listed as p_id in
            // each_typeinfo, and only rows with isbz='1' are returned.
            StringBuilder strSql = new StringBuilder(string.Concat("SELECT [p_name],[pic_name],[pic_id]  FROM ", "[each_pic] WHERE ptypeid in (select ptypeid from each_pic where pic_id in (SELECT [p_id] FROM ", "[dbo].[each_typeinfo]) group by ptypeid) AND isbz='1' ", sbWhere.ToString()));
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
        /// <summary>
        /// 执行添加火爆图片信息
        /// </summary>
        /// <param name="typeid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int InsertImages(string typeid, string DBName)
        {
            StringBuilder delete = new StringBuilder();
            int i = 0;
            // Each of the three deletes runs whatever the previous one returned. The nested braces
            // below only group the statements and add no condition.
            delete.Append(String.Concat("DELETE   FROM ", "[each_otherservice]", " where typeid in ( ", typeid, ")"));
            // i counts tables that lost at least one row, not the number of rows removed.
            if (SQLDBManger.getDbHelper(DBName).ExcueNoQuery(delete.ToString()) > 0)
            {
                i++;
            }
            {
                StringBuilder delete8 = new StringBuilder();
                // Here the id list is matched against each_totaldata.id rather than a typeid
                // column.
                delete8.Append(String.Concat("DELETE FROM ", "[each_totaldata]", " WHERE id  in ( ", typeid, ")"));
                if (SQLDBManger.getDbHelper(DBName).ExcueNoQuery(delete8.ToString()) > 0)
                {
                    i++;
                }
                {
                    StringBuilder delete9 = new StringBuilder();
                    delete9.Append(String.Concat("DELETE FROM ", "[each_price]", " WHERE typeid in  ( ", typeid, ")"));
                    if (SQLDBManger.getDbHelper(DBName).ExcueNoQuery(delete9.ToString()) > 0)
                    {
                        i++;
                    }
                }
            }
            // The result ranges from 0 to 3. For example, 2 means rows were removed from two of
            // the three tables.
            return i;
        }
        /// <summary>
        /// 查询楼盘名称表中的单位名称
        /// </summary>
        /// <param name="typeid"></param>
        /// <returns></returns>
        public override DataTable GetUnitName(string typeid, string DBName)
        {
            // Returns every house row that shares the p_name of the row whose p_id equals typeid.
            // The subquery must yield at most one row, and no matching p_id gives an empty table.
            string sql = string.Format("SELECT [p_name] FROM [dbo].[each_houses] where [p_name] =(SELECT p_name FROM [dbo].[each_houses] where [p_id]='{0}') ",typeid);
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            return dt;
        }
        /// <summary>
        /// 获取商品map信息
        /// </summary>
        /// <param name="page"></param>
        /// <param name="pagesize"></param>
        /// <param name="count"></param>
        /// <param name="typeid"></param>
        /// <returns></returns>
        public override DataTable GetCustomersInfo(int page, int pagesize, ref int count, string typeid,string leveal,string DBName)
        {
            // By default only the house whose p_id equals typeid is counted and listed.
            string sbWhere = string.Concat(" AND ", " ([p_id] ='", typeid, "') ");
            // A non-empty leveal widens the filter to that house plus rows whose p_type equals
            // typeid.
            if (!string.IsNullOrEmpty(leveal) && leveal != "")
            {
                sbWhere = string.Concat(" and (p_id ='", typeid, "' OR p_type='", typeid, "')");
            }
            string sql = string.Format("SELECT COUNT(*) FROM [dbo].[each_houses] WHERE 1=1 {0} ", sbWhere);
            // count receives the total number of matches before paging, so callers can work out
            // how many pages there are.
            count = Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(sql));

            StringBuilder strSql = new StringBuilder();

            // Rows are numbered newest first by p_dateTime, and those after pagesize*(page-1) are
            // kept. For example, page 3 with pagesize 10 skips 20 rows and returns rows 21 to 30.
            strSql.Append(string.Format("SELECT TOP {1} [p_id], [p_type], [p_name],  [P_address],[P_Longitude], [P_Latitude], [share_pic_id], [share_intro], [share_linkurl],[share_title],[wap_share_pic_id],[wap_share_intro],[wap_share_linkurl], [p_dateTime], [parameters], [page_code] FROM  " + " ( SELECT   ROW_NUMBER() OVER (ORDER BY p_dateTime DESC) AS number,[p_id], [p_type], [p_name],  [P_address],[P_Longitude], [P_Latitude], [share_pic_id], [share_intro], [share_linkurl],[share_title],[wap_share_pic_id],[wap_share_intro],[wap_share_linkurl], [p_dateTime], [parameters], [page_code] FROM " + "[dbo].[each_houses] WHERE  1=1   {0} ) T WHERE number>{1}*({2}-1)  order by p_dateTime desc", sbWhere, pagesize, page));

            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
        public override int SaveLatLong(string Lat, string Long, string typeid, string DBName)
        {
            // Tries an update first. The timestamp is written as a yyyy-MM-dd HH:mm:ss string.
            string sql = string.Concat("UPDATE each_houses  SET ", "Longitude='", Long, "' , Latitude='", Lat, "' , sysdate='", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), "' where  p_id='", typeid, "'");
            int result = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
            // Zero affected rows means no row has this p_id, so a new row is inserted with the
            // same values. The returned count comes from whichever statement ran last.
            if (result == 0)
            {
                sql = string.Concat(" INSERT INTO each_houses(p_id,Longitude,Latitude,sysdate) values('", typeid, "','", Long, "','", Lat, "','", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), "')");

                result = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);

            }
            return result;
        }

        public override int UpdateResolutionAddress(string btypeid, string Longitude, string Latitude, string DBName)
        {
            // Only updates an existing row. If the p_id is absent it returns 0 and inserts
            // nothing.
            string sql = string.Concat("UPDATE each_houses SET ", " Latitude='", Latitude, "', Longitude='", Longitude, "', sysdate='", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), "' where p_id = '", btypeid, "'");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
        }

        /// <summary>
        /// 获取连网通树生成商品（不带链接）
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetRALMEVELCustomersTreeList(string DBName)
        {
            // The left join can give several rows per house. Grouping collapses them to one, and
            // MAX(sortnum) orders siblings within each parentid. The aliases id, pId and hname
            // name the node fields the caller reads.
            StringBuilder strSql = new StringBuilder(("SELECT each_houses.p_id id,parentid pId , each_houses.p_name hname FROM each_houses left join each_totaldata on each_houses.p_id=each_totaldata.id group by  each_houses.p_id,parentid ,each_houses.p_name ORDER BY parentid , MAX(sortnum) ASC"));
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];

        }

        public override int GetAddressResolution(string btypeid, string Longitude, string Latitude, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Inserts unconditionally, with no existence check. A second call with the same
            // btypeid adds another row unless the table forbids it.
            strSql.Append("INSERT INTO [dbo].[each_houses] ([p_id] ,[Longitude],[Latitude],[sysdate]) VALUES (");
            strSql.Append("'" + btypeid + "',");
            strSql.Append("'" + Longitude + "',");
            strSql.Append("'" + Latitude + "',");
            strSql.Append("'" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "') ");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        public override int isResolutionAddress(string btypeid, string DBName)
        {
            // Returns the number of house rows with this p_id, where 0 means none exists.
            StringBuilder strWhere = new StringBuilder(String.Concat("SELECT * FROM each_houses WHERE p_id='", btypeid, "'"));
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(strWhere.ToString()).Tables[0];
            return dt.Rows.Count;
        }

        public override int SaveStockStandard(string value1, string value2, string typeid, string DBName)
        {
            string sql = string.Concat("SELECT * FROM Each_Stock WHERE typeid='", typeid, "'");
            // One batch does the upsert. IF EXISTS picks UPDATE of Value1 and Value2 for an
            // existing typeid, or INSERT of a new row otherwise.
            sql = string.Concat("IF EXISTS (", sql, ") UPDATE Each_Stock SET [Value1]='", value1, "', [Value2]='", value2, "' WHERE typeid='", typeid, "' ELSE INSERT INTO each_Stock([typeid] ,[Value1] ,[Value2]) VALUES ('", typeid, "','", value1, "','", value2, "') ");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
        }

        /// <summary>
        /// 获取商品map信息（常规）
        /// </summary>
        /// <param name="page"></param>
        /// <param name="pagesize"></param>
        /// <param name="count"></param>
        /// <param name="typeid"></param>
        /// <returns></returns>
        public override DataTable GetCommoditiesInfo(int page, int pagesize, ref int count, string parid, string typeid, string contion, string search, string DBName)
        {
            // Default filter: extension rows whose parent each_totaldata row has parentid equal to
            // parid and a ptypeid in the typeid list.
            string sbWhere = string.Concat("INNER JOIN each_totaldata on each_totaldata.ptypeid= each_totaldata_extensiondata.ptypeid WHERE each_totaldata.parentid =", parid, " AND each_totaldata.ptypeid in ", "(", typeid, ")");
            string strWhere = contion;
            // A contion that is non-empty and not just "," drops the parid filter and matches the
            // list against either ptypeid or typeid of the extension rows.
            if (!string.IsNullOrEmpty(strWhere) && strWhere != ",")
            {
                sbWhere = string.Concat(" INNER JOIN each_totaldata on each_totaldata.ptypeid= each_totaldata_extensiondata.ptypeid  WHERE each_totaldata_extensiondata.ptypeid in (", typeid, ") OR each_totaldata_extensiondata.typeid IN (", typeid, ")");
            }

            string sql = string.Format("SELECT COUNT(*) FROM [dbo].[each_totaldata_extensiondata]  {0}", sbWhere);

            // count is the full match count from the same join and filter used for the page below.
            int page_count = Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(sql));

            count = page_count;

            StringBuilder strSql = new StringBuilder();

            // Here page is used directly as the number of rows to skip, not as a page index. For
            // example, page 20 with pagesize 10 returns rows 21 to 30 ordered by ptypeid.
            strSql.Append(string.Format("SELECT TOP {1} [ptypeid] FROM ( SELECT ROW_NUMBER() OVER (ORDER BY each_totaldata_extensiondata.ptypeid asc) AS number, each_totaldata_extensiondata.[ptypeid] FROM [dbo].[each_totaldata_extensiondata]  {0} ) T WHERE number>{2} order by  ptypeid asc", sbWhere, pagesize, page));

            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
        /// <summary>
        /// 获取连网通树生成商品（不带链接）
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetRALMEVELCommoditiesTreeList(string DBName)
        {
            // The left join keeps every each_totaldata row even without extension data, in which
            // case the name column comes back null. Rows are ordered by parentid, then sortnum.
            string sql = ("SELECT each_totaldata.ptypeid id, each_totaldata.parentid pId ,Attribute name,each_totaldata.User_id userID FROM each_totaldata left join each_totaldata_extensiondata on each_totaldata.ptypeid=each_totaldata_extensiondata.ptypeid  ORDER BY parentid , sortnum ASC");

            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            return dt;
        }
        /// <summary>
        /// 获取标签
        /// </summary>
        /// <param name="typeid"></param>
        /// <returns></returns>
        public override string GetTagsName(string ptypeid, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            string tagsName = string.Empty;
            // ptypeid is spliced in unquoted, so it must be a numeric literal. The WHERE on
            // b.ptypeid keeps only labels that have a relation row for it.
            strSql.Append(string.Concat("SELECT b.label_nub,a.label_name  FROM  ", "[dbo].[each_label]  a", " LEFT JOIN ", "[dbo].[each_BLRelation]   b ON a.label_nub=b.label_nub", " WHERE b.ptypeid=", ptypeid));
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Each name is followed by a full-width comma "，", and the trailing one is
                    // trimmed on return. Labels A and B give "A，B", and no rows give an empty
                    // string.
                    tagsName = string.Concat(tagsName, dt.Rows[i]["label_name"].ToString(), "，");
                }
            }
            return tagsName.ToString().TrimEnd('，');
        }
        /// <summary>
        /// 获取标签
        /// </summary>
        /// <param name="page"></param>
        /// <param name="pagesize"></param>
        /// <param name="count"></param>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public override DataTable GetTagsList(int page, int pagesize, ref int count, string strWhere, string DBName)
        {

            // strWhere is appended after WHERE 1=1, so it must be empty or begin with AND. count
            // is taken by loading every matching row and counting them.
            string strSlq = string.Format("SELECT * FROM [dbo].[each_label] WHERE 1=1  {0}", strWhere);
            count = SQLDBManger.getDbHelper(DBName).Query(strSlq).Tables[0].Rows.Count;

            StringBuilder strSql = new StringBuilder();
            // Labels are numbered by label_nub descending, and pagesize rows after
            // pagesize*(page-1) are taken. Page 2 of size 15 starts at row 16.
            strSql.Append(string.Format("SELECT TOP {1} [label_nub] ,[label_name] ,[label_issort],[Comment] FROM  ( SELECT   ROW_NUMBER() OVER (ORDER BY label_nub desc) AS number,[label_nub] ,[label_name] ,[label_issort],[Comment] FROM [dbo].[each_label] WHERE 1=1 {0} ) T WHERE number>{1}*({2}-1)", strWhere, pagesize, page));

            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
        /// <summary>
        /// 判断标签名是否存在
        /// </summary>
        /// <param name="classname"></param>
        /// <returns></returns>
        public override int TagsIsExitsts(string classname, string DBName)
        {
            // Returns how many labels have exactly this name, where 0 means the name is free.
            StringBuilder sbWhere = new StringBuilder(string.Concat("SELECT * FROM [dbo].[each_label] WHERE  [label_Name]='", classname, "'"));
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sbWhere.ToString()).Tables[0];
            return dt.Rows.Count;
        }
        /// <summary>
        /// 更新标签
        /// </summary>
        /// <param name="operation"></param>
        /// <param name="nub"></param>
        /// <param name="classname"></param>
        /// <param name="comment"></param>
        /// <returns></returns>
        public override int UpdateTags(string operation, string nub, string classname, string comment, string DBName)
        {
            // The literal operation "修改" takes the INSERT branch, which adds a row with the given
            // nub, name and comment. Any other value updates the name and comment of the row with
            // that label_nub.
            if (operation == "修改")
            {
                StringBuilder sbwhere = new StringBuilder();
                sbwhere.Append(string.Concat("INSERT INTO [dbo].[each_label] ([label_nub] ,[label_name] ,[Comment]) VALUES ('", nub, "','", classname, "','", comment, "' )"));
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sbwhere.ToString());
            }
            else
            {
                StringBuilder sbwhere = new StringBuilder();
                sbwhere.Append(string.Concat("UPDATE [dbo].[each_label] SET ", "label_name='", classname, "' , Comment='", comment, "' where label_nub='", nub, "'"));
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sbwhere.ToString());
            }

        }
        /// <summary>
        /// 主键删除标签
        /// </summary>
        /// <param name="nub"></param>
        /// <returns></returns>
        public override int DeleteTags(string nub, string DBName)
        {
            StringBuilder sbwhere = new StringBuilder();
            // The NOT IN subquery blocks deletion while any relation row still references this
            // nub. In that case the method returns 0 and the label stays.
            sbwhere.Append(string.Concat("DELETE FROM [dbo].[each_label] WHERE label_nub=", nub, " and label_nub not in (SELECT label_nub from [dbo].[each_BLRelation] where label_nub=", nub, ")"));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sbwhere.ToString());
        }
        /// <summary>
        /// 删除标签关系表
        /// </summary>
        /// <param name="ptypeid"></param>
        /// <returns></returns>
        public override int DeleteRelationship(string ptypeid, string DBName)
        {
            // Removes every label relation of the item at once.
            StringBuilder sbWhere = new StringBuilder(String.Concat("DELETE FROM [dbo].[each_BLRelation] WHERE ptypeid =", ptypeid));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sbWhere.ToString());
        }
        /// <summary>
        /// 判断标签关系表里是否存在
        /// </summary>
        /// <param name="ptypeid"></param>
        /// <param name="classid"></param>
        /// <returns></returns>
        public override int ExistsRelationship(string ptypeid, string classid, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Matches classid against label_nub. Both values are unquoted and must be numeric
            // literals.
            strSql.Append("SELECT * FROM [dbo].[each_BLRelation] WHERE ptypeid=" + ptypeid + " and label_nub=" + classid + "");

            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
            return dt.Rows.Count;
        }
        /// <summary>
        /// 添加标签关系表
        /// </summary>
        /// <param name="nub"></param>
        /// <param name="ptypeid"></param>
        /// <param name="classid"></param>
        /// <returns></returns>
        public override int NewRelationship(string nub, string ptypeid, string classid, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // nub goes into label_nub, ptypeid into ptypeid and classid into label_ls, and no
            // duplicate check is made here.
            strSql.Append("INSERT INTO [dbo].[each_BLRelation] ([label_nub] ,[ptypeid],[label_ls] ) VALUES ('" + nub + "'," + ptypeid + "," + classid + ")");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

    }
}
