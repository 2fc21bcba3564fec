/*
 * Partial data-access class that builds T-SQL text by concatenation and runs it against the
 * database chosen by DBName through SQLDBManger.getDbHelper. It covers wall photos, customer and
 * commodity listings and category trees, saved coordinates, address-resolution records, module
 * visibility, and tags with their links to items. Two private helpers at the end prepare every
 * caller-supplied value. ToSqlNumber passes numeric text through and turns anything else into
 * NULL, and QuoteSqlText doubles single quotes for text literals. The paged listings share one
 * pattern: count the matching ids, then fetch the rows whose id falls in a range worked out from
 * page and pagesize.
 */
using System;
using System.Globalization;
using System.Text;
using System.Data;
using DBUtility.DBManager;

namespace DBUtility.WEBEditionName
{
    public partial class WebEditionDataAccess2 : BaseWEBEditionName
    {
      

        //获取照片墙图片
        public override DataTable GetWallShowPhotoes(string numcount, string ptypeid, string DBName)
        {
            // The inner query picks the photo ids under parent ptypeid whose [SJ-UrlNub] is at
            // most numcount, in random order by Newid(); when ptypeid is blank it is left empty.
            StringBuilder strSqlv = new StringBuilder();
            if (ptypeid.ToString().Trim() != "")
            {
                strSqlv.Append("Select [SJ-PureEID] From [SJ-WEB_WallShowPhotoes] Where [SJ-PParID]= " + ToSqlNumber(ptypeid) + " and [SJ-UrlNub] <=" + ToSqlNumber(numcount) + " Order By Newid()");
            }

            StringBuilder strSql = new StringBuilder();
            // The outer query returns whole rows whose [SJ-PureID] appears in the inner id set, so
            // the result holds only photos that passed both filters.
            strSql.Append("Select * From [SJ-WEB_WallShowPhotoes] Where [SJ-PureID] in (" + strSqlv + ")");
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        //添加图片
        public override int InsertImages(string typeid, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select * from [SJ-CompanyDataList] where [SJ-PureEID]=" + ToSqlNumber(typeid) + "");
            // Rows of [SJ-CompanyDataList] whose id equals typeid decide whether any inserting
            // happens; their contents are not read.
            DataTable ImgDt = SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
            // Holds the affected count from the most recent Write, so the method returns the last
            // insert's result, or 0 when nothing was written.
            int num = 0;
            if (ImgDt.Rows.Count > 0)
            {
                int i = 0;
                for (int k = 0; k < ImgDt.Rows.Count; k++)
                {
                    StringBuilder strSqlv = new StringBuilder();
                    // This query does not use k, so the same set of wall photos under typeid is
                    // read and inserted once for each row found above.
                    strSqlv.Append("Select [SJ-Img],[SJ-BinaryImg] From [SJ-WEB_WallShowPhotoes] Where  [SJ-PParID]=" + ToSqlNumber(typeid) + "");
                    DataTable imgurl = SQLDBManger.getDbHelper(DBName).Query(strSqlv.ToString()).Tables[0];
                    if (imgurl != null && imgurl.Rows.Count != 0)
                    {

                        for (int j = 0; j < imgurl.Rows.Count; j++)
                        {
                            object obj = imgurl.Rows[j]["SJ-BinaryImg"];
                            // The as-cast yields null rather than throwing when the column holds
                            // something other than a byte array; DBNull rows are skipped just
                            // below.
                            byte[] jpgData = obj as byte[];
                            if (obj == DBNull.Value)
                            {
                                continue;
                            }
                            // The sequence number comes from the row position, so skipped rows
                            // leave gaps. For example, if row 0 has no binary image and row 1
                            // does, row 1 is stored with [SJ-UrlNub] 2.
                            i = j + 1;

                            // The image bytes are not placed in the SQL text. The statement names
                            // @ImgBuffer, and jpgData is handed to Write together with it.
                            string sql = "insert into [SJ-CompanyDataList] ([SJ-Img],[SJ-UrlNub],[SJ-FImg]) values ('" + QuoteSqlText(imgurl.Rows[j]["SJ-Img"].ToString()) + "'," + i + ",@ImgBuffer)";
                            num = SQLDBManger.getDbHelper(DBName).Write(sql, jpgData);
                        }
                    }
                }
            }
            return num;
        }

        //获取所有的客户类型名称
        public override DataTable GetUnitName(string typeid, string DBName)
        {
            //获取搜索条件句
            string strSqlv = string.Format("Select [SJ-PureEID],[SJ-TypeName] From [SJ-T_CustomerTypeCatalogue] Where [SJ-ParID]={0}", ToSqlNumber(typeid));
            // Returns the id and name of each customer type whose direct parent is typeid; a
            // non-numeric typeid becomes NULL, which matches no rows under default ANSI null
            // handling.
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(strSqlv).Tables[0];
            return dt;
        }

        //获取客户信息
        public override DataTable GetCustomersInfo(int page, int pagesize, ref int count, string typeid, string leveal, string DBName)
        {
            //获取搜索条件句
            string strSqlv = "Select [SJ-PureEID] From [SJ-T_CustomersInfo] Where [SJ-TypeID]=" + ToSqlNumber(typeid) + "";
            // A non-empty leveal other than "0" widens the filter from customers of type typeid
            // itself to customers whose type is a child or grandchild of typeid. Two levels are
            // covered, and typeid's own customers are not included.
            if (!string.IsNullOrEmpty(leveal) && leveal != "0")
            {
                strSqlv = @"Select [SJ-PureEID] From [SJ-T_CustomersInfo] Where [SJ-TypeID] in (Select [SJ-PureEID] From [SJ-T_CustomerTypeCatalogue] Where [SJ-ParID]=" + ToSqlNumber(typeid) + ") Or [SJ-TypeID] in (Select [SJ-PureEID] From [SJ-T_CustomerTypeCatalogue] Where [SJ-ParID] in (Select [SJ-PureEID] From [SJ-T_CustomerTypeCatalogue] Where [SJ-ParID]=" + ToSqlNumber(typeid) + "))";
            }
            // The count uses the same id filter as the page query, so count reports all matches,
            // not only the rows returned.
            string strSql = string.Format("Select COUNT(1) from [SJ-T_CustomersInfo] Where [SJ-PureEID] in ({0})", strSqlv);
            //获取符合条件的总数
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(strSql);
            //获取最终特定条数数据
            StringBuilder sb = new StringBuilder();
            // Pages by id value, not row position: page acts as an offset. For example, page 20
            // with pagesize 10 keeps matching ids 21 to 30, so gaps in ids give short pages.
            sb.Append(string.Format("Select * From [SJ-T_CustomersInfo] Where [SJ-PureEID] in ({0}) And  [SJ-PureEID] >={1} And [SJ-PureEID] <={2}", strSqlv, page + 1, page + pagesize));

            return SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];

        }


        // 保存经纬度
        public override int SaveLatLong(string Lat, string Long, string typeid, string DBName)
        {
            // Tries an update first so each typeid keeps one record; the timestamp is local time
            // to the minute and [SJ-Statent] is set to 1.
            string strSqlv = "Update [SJ-WEB_Recordstate] Set [SJ-Longitude]=" + ToSqlNumber(Long) + " , [SJ-Latitude]=" + ToSqlNumber(Lat) + ",[SJ-UpdateTime]='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm") + "',[SJ-Statent]=1 Where [SJ-PParID]=" + ToSqlNumber(typeid) + "";
            int num = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSqlv);
            // Zero affected rows means no record exists for typeid yet, so one is inserted with
            // [SJ-ParID] 0. The returned count comes from whichever statement ran last.
            if (num == 0)
            {
                strSqlv = "Insert Into [SJ-WEB_Recordstate] ([SJ-PParID],[SJ-ParID],[SJ-Longitude],[SJ-Latitude],[SJ-UpdateTime],[SJ-Statent]) VALUES (" + ToSqlNumber(typeid) + ",0," + ToSqlNumber(Long) + "," + ToSqlNumber(Lat) + ",'" + DateTime.Now.ToString("yyyy-MM-dd HH:mm") + "',1)";
                num = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSqlv);
            }
            return num;
        }

        //获取客户分类名称集合
        public override DataTable GetRALMEVELCustomersTreeList(string DBName)
        {
            StringBuilder strSqlv = new StringBuilder();
            // [SJ-PIDClass] gives each class a grouping key. A level-1 class with children gets 0,
            // a level-1 class without children gets its own id, and deeper classes get their
            // parent id. The child check ignores [SJ-Statent], while only active rows are listed.
            strSqlv.Append(@"Select [SJ-PureEID],[SJ-ClassName], Case [SJ-ClassLevel] When 1 Then (Case When Exists (Select [SJ-PureEID] From [SJ-T_CustomerTypeCatalogue] Where [SJ-ParID]=a.[SJ-PureEID]) Then 0 ELSE [SJ-PureEID] End) Else [SJ-ParID] End as [SJ-PIDClass],[SJ-ClassLevel],[SJ-FullSpell],[SJ-Statent],[SJ-FID] From [SJ-T_CustomerTypeCatalogue] a Where [SJ-Statent]=1 Order By [SJ-PIDClass],[SJ-ClassLevel]");
            return SQLDBManger.getDbHelper(DBName).Query(strSqlv.ToString()).Tables[0];
        }

        //添加客户地址解析记录
        public override int GetAddressResolution(string btypeid, string Longitude, string Latitude, string DBName)
        {
            StringBuilder strSqlv = new StringBuilder();
            // Unlike SaveLatLong, coordinates here are stored as quoted text and the update time
            // keeps only the date.
            strSqlv.Append("INSERT INTO [SJ-T_AddressResolution] ([SJ-PtypeID],[SJ-Longitude],[SJ-Latitude],[SJ-UpdateTime]) VALUES ");
            strSqlv.Append("( " + ToSqlNumber(btypeid) + ",'" + QuoteSqlText(Longitude) + "','" + QuoteSqlText(Latitude) + "','" + DateTime.Now.ToString("yyyy-MM-dd") + "')");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSqlv.ToString());
        }

        //修改解析地址名称
        public override int UpdateResolutionAddress(string btypeid, string Longitude, string Latitude, string DBName)
        {
            StringBuilder strSqlv = new StringBuilder();
            // Updates every resolution row for btypeid; it returns 0 when none exists, and then
            // GetAddressResolution is the one that inserts.
            strSqlv.Append("update [SJ-T_AddressResolution] set [SJ-Latitude]='" + QuoteSqlText(Latitude) + "',[SJ-Longitude]='" + QuoteSqlText(Longitude) + "',[SJ-UpdateTime]='" + DateTime.Now.ToString("yyyy-MM-dd") + "'  where [SJ-PtypeID]=" + ToSqlNumber(btypeid) + "");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSqlv.ToString());
        }
        //判断客户地址是否已经解析
        public override int isResolutionAddress(string btypeid, string DBName)
        {
            StringBuilder strSqlv = new StringBuilder();
            strSqlv.Append("Select [SJ-PtypeID] From [SJ-T_AddressResolution] Where [SJ-PtypeID]=" + ToSqlNumber(btypeid) + " ");
            DataTable DT = SQLDBManger.getDbHelper(DBName).Query(strSqlv.ToString()).Tables[0];
            // Returns the number of resolution rows for btypeid; 0 means the address has not been
            // recorded yet.
            return DT.Rows.Count;
        }
        //保存模块权限
        public override int SaveStockStandard(string value1, string value2, string typeid, string DBName)
        {
            // [SJ-IsShow] receives typeid itself as the new value.
            string strSql = "UPDATE [SJ-T_UserModuleList] SET [SJ-IsShow]=" + ToSqlNumber(typeid) + "";
            // The IS NOT NULL test makes a non-numeric typeid, which ToSqlNumber turns into NULL,
            // update nothing and return 0 instead of writing NULL into [SJ-IsShow].
            strSql = strSql + " WHERE " + ToSqlNumber(typeid) + " IS NOT NULL and [SJ-PureEID]=" + ToSqlNumber(value1) + " and [SJ-FID]=" + ToSqlNumber(value2) + "";
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql);
        }

        //获取商品信息
        public override DataTable GetCommoditiesInfo(int page, int pagesize, ref int count, string parid, string typeid, string contion, string search, string DBName)
        {
            // The default filter needs both parent parid and type typeid, and both filters keep
            // only rows with [CommodityType] 2.
            string strSqlv = "Select [SJ-PureEID] From [SJ-T_Commodities] Where [SJ-ParID]=" + ToSqlNumber(parid) + " and [SJ-TypeID]=" + ToSqlNumber(typeid) + " And [CommodityType]=2";
            string level = contion;
            if (!string.IsNullOrEmpty(level) && level != "0")
            {
                // A non-empty contion other than "0" switches to the child and grandchild types of
                // typeid, the same two-level widening as the customer listing; parid is not part
                // of this filter.
                strSqlv = @"Select [SJ-PureEID] From [SJ-T_Commodities] Where ([SJ-TypeID] in (Select [SJ-PureEID] From [SJ-T_CommoditiesTypeCatalogue] Where [SJ-ParID]=" + ToSqlNumber(typeid) + ") Or [SJ-TypeID] in (Select [SJ-PureEID] From [SJ-T_CommoditiesTypeCatalogue] Where [SJ-ParID] in (Select [SJ-PureEID] From [SJ-T_CommoditiesTypeCatalogue] Where [SJ-ParID]=" + ToSqlNumber(typeid) + "))) And [CommodityType]=2";
            }
            string strSql = string.Format("Select Count(1) from [SJ-T_Commodities] Where [SJ-PureEID] in ({0})", strSqlv);
            //获取符合条件的总数
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(strSql);
            //获取最终特定条数数据
            StringBuilder sb = new StringBuilder();
            // Same id-range paging as GetCustomersInfo: page 0 with pagesize 15 keeps ids 1 to 15.
            sb.Append(string.Format("Select * From [SJ-T_Commodities] Where [SJ-PureEID] in ({0}) And [SJ-PureEID] >={1} And [SJ-PureEID] <={2}", strSqlv, page + 1, page + pagesize));

            return SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }

        //获取商品分类名称集合
        public override DataTable GetRALMEVELCommoditiesTreeList(string DBName)
        {
            StringBuilder strSqlv = new StringBuilder();
            // Unlike the customer tree, every level-1 commodity class gets 0 as its grouping key
            // whether or not it has children.
            strSqlv.Append(@"Select [SJ-PureEID],[SJ-ClassName], Case [SJ-ClassLevel] When 1 Then 0 ELSE [SJ-ParID] End as [SJ-PIDClass],[SJ-ClassLevel],[SJ-FullSpell],[SJ-Statent],[SJ-FID] From [SJ-T_CommoditiesTypeCatalogue] a Where [SJ-Statent]=1 Order By [SJ-PIDClass],[SJ-ClassLevel]");
            return SQLDBManger.getDbHelper(DBName).Query(strSqlv.ToString()).Tables[0];
        }

        //获取标签名称集
        public override string GetTagsName(string ptypeid, string DBName)
        {
            StringBuilder strSqlv = new StringBuilder();
            string tagsname = "";
            // Joins the item's links in [SJ-T_ClassSize] to tag titles to collect the names of
            // every tag attached to ptypeid.
            strSqlv.Append("Select t1.[SJ-ClassName] From [SJ-T_ClassSizeTitle] t1 Join [SJ-T_ClassSize] t2 on t2.[SJ-TypeID]=t1.[SJ-Pureeid] Where t2.[SJ-PureEID]=" + ToSqlNumber(ptypeid) + "");
            DataTable DT = SQLDBManger.getDbHelper(DBName).Query(strSqlv.ToString()).Tables[0];
            if (DT.Rows.Count > 0)
            {
                for (int jk = 0; jk < DT.Rows.Count; jk++)
                {
                    // Names are joined with a full-width comma; for tags A and B the loop builds
                    // "A，B，" before the trim.
                    tagsname =  tagsname + DT.Rows[jk]["SJ-ClassName"].ToString() + "，";
                }
            }
            // Removes the trailing separator, giving "A，B"; with no tags the result is an empty
            // string.
            return tagsname.TrimEnd('，');
        }

        //标签列表
        public override DataTable GetTagsList(int page, int pagesize, ref int count, string strWhere, string DBName)
        {
            //获取搜索条件句
            string strSql = string.Format("Select COUNT(1) from [SJ-T_ClassSizeTitle] Where [SJ-PureEID] in ({0})", strWhere);
            //获取符合条件的总数
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(strSql);
            //获取最终特定条数数据
            StringBuilder sb = new StringBuilder();
            // strWhere is placed in the SQL as written and must be a query that returns tag ids;
            // paging follows the same id range as the other listings.
            sb.Append(string.Format("Select * From [SJ-T_ClassSizeTitle] Where [SJ-PureEID] in ({0}) And [SJ-PureEID] >={1} And [SJ-PureEID] <={2}", strWhere, page + 1, page + pagesize));

            return SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];

        }

        //判断是否存在标签
        public override int TagsIsExitsts(string classname, string DBName)
        {
            StringBuilder strSqlv = new StringBuilder();
            // Only tags with [SJ-EnterpriseID] 0 count, matched on the exact name; a result above
            // 0 means the name is taken.
            strSqlv.Append("SELECT [SJ-PureEID] FROM [SJ-T_ClassSizeTitle] WHERE  [SJ-ClassName]='" + QuoteSqlText(classname) + "' AND [SJ-EnterpriseID]=0");
            DataTable DT = SQLDBManger.getDbHelper(DBName).Query(strSqlv.ToString()).Tables[0];
            return DT.Rows.Count;
        }

        //修改和新建标签
        public override int UpdateTags(string operation, string nub, string classname, string comment,string DBName)
        {
            // Only the exact, case-sensitive value "new" inserts; any other operation updates the
            // tag whose id is nub.
            if (operation == "new")
            {
                StringBuilder strSqlv = new StringBuilder();
                // nub is stored as [SJ-EntryID] for a new tag, and [SJ-EnterpriseID] 0 puts it in
                // the set that TagsIsExitsts checks.
                strSqlv.Append("INSERT INTO dbo.[SJ-T_ClassSizeTitle] ([SJ-EntryID],[SJ-ClassName],[SJ-Comment],[SJ-EnterpriseID]) VALUES (" + ToSqlNumber(nub) + ",'" + QuoteSqlText(classname) + "','" + QuoteSqlText(comment) + "',0) ");
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSqlv.ToString());
            }
            else
            {
                StringBuilder strSqlv = new StringBuilder();
                strSqlv.Append("UPDATE dbo.[SJ-T_ClassSizeTitle] SET [SJ-ClassName]='" + QuoteSqlText(classname) + "',[SJ-Comment]='" + QuoteSqlText(comment) + "' WHERE [SJ-PureEID]=" + ToSqlNumber(nub) + "");
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSqlv.ToString());
            }
        }
        //删除标签
        public override int DeleteTags(string nub, string DBName)
        {
            StringBuilder strSqlv = new StringBuilder();
            
            // Deletes the tag and any row whose parent is nub, one level down; deeper descendants
            // and links in [SJ-T_ClassSize] stay.
            strSqlv.Append("Delete From dbo.[SJ-T_ClassSizeTitle] WHERE [SJ-PureEID]="+ToSqlNumber(nub)+" OR [SJ-ParID]="+ToSqlNumber(nub)+"");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSqlv.ToString());
        }

        //删除标签关系
        public override int DeleteRelationship(string ptypeid, string DBName)
        {
            StringBuilder strSqlv = new StringBuilder();
            // Removes every tag link for item ptypeid at once, not a single link.
            strSqlv.Append("Delete From dbo.[SJ-T_ClassSize] WHERE [SJ-PureEID]=" + ToSqlNumber(ptypeid)+"");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSqlv.ToString());
        }

        //判断标签关系是否存在
        public override int ExistsRelationship(string ptypeid, string classid, string DBName)
        {
            StringBuilder strSqlv = new StringBuilder();
            // Returns how many links join item ptypeid to tag classid; NewRelationship does not
            // check this itself.
            strSqlv.Append("Select * From [SJ-T_ClassSize]  Where [SJ-PureEID]=" + ToSqlNumber(ptypeid) + " And [SJ-TypeID]=" + ToSqlNumber(classid) + "");
            DataTable DT = SQLDBManger.getDbHelper(DBName).Query(strSqlv.ToString()).Tables[0];
            return DT.Rows.Count;
        }

        //新建标签关系
        public override int NewRelationship(string nub, string ptypeid, string classid, string DBName)
        {
            StringBuilder strSqlv = new StringBuilder();
            // Links item ptypeid to tag classid with nub as [SJ-EntryID] and [SJ-EnterpriseID] 0.
            strSqlv.Append("Insert Into [SJ-T_ClassSize]([SJ-EntryID],[SJ-PureEID],[SJ-TypeID],[SJ-EnterpriseID]) Values(" + ToSqlNumber(nub) + "," + ToSqlNumber(ptypeid) + "," + ToSqlNumber(classid) + ",0)");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSqlv.ToString());       
        }

        //转义SQL字符串中的单引号
        private static string QuoteSqlText(string value)
        {
            // Doubling quotes keeps text inside its literal: O'Neil becomes O''Neil. A null result
            // concatenated into the SQL becomes an empty string, so it is stored as ''.
            return value == null ? null : value.Replace("'", "''");
        }

        //校验数值参数，非数值时使用NULL
        private static string ToSqlNumber(string value)
        {
            decimal number;
            // NumberStyles.Float accepts surrounding spaces, a sign, a decimal point and an
            // exponent, so " 12", "-3.5" and "1e3" all pass, while "abc", empty text and null do
            // not.
            if (value != null && decimal.TryParse(value.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                // The text is returned as given, untrimmed, so " 12" enters the SQL with its
                // space.
                return value;
            }
            // Non-numeric input becomes the SQL keyword NULL, and an equality test against it
            // matches no rows under default ANSI null handling.
            return "NULL";
        }
    }
}
