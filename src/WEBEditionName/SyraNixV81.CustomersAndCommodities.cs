/*
 * Data-access methods for a shop and customer-management feature, each building a SQL batch as
 * text, running it on the helper that SQLDBManger.getDbHelper picks for the DBName account set,
 * and returning a DataTable, a count or the helper's result. Numeric inputs are inlined through
 * ToSqlNumber, and text inputs are inlined quoted after EscapeSqlText. The class keeps no state of
 * its own; methods share only the database tables. The paged methods fill a ref count with a
 * separate query first and then return one page of rows.
 */
using DBUtility.DBManager;
using System;
using System.Linq;
using System.Text;
using DBUtility;
using System.Data;
using System.Globalization;
using System.IO;

namespace DBUtility.WEBEditionName
{
    public partial class SyraNixV81 : BaseWEBEditionName
    {
        #region 商城

        /// <summary>
        /// 获取滚动广告图片
        /// </summary>
        /// <param name="numcount">显示数量</param>
        /// <param name="ptypeid">编码</param>
        /// <param name="DBName">选择账套</param>
        /// <returns></returns>
        public override DataTable GetWallShowPhotoes(string numcount, string ptypeid, string DBName)
        {
            StringBuilder strcmd = new StringBuilder();
            string strtop = "";
            // A blank or whitespace ptypeid adds neither the category filter nor the TOP limit, so
            // every distinct product row is returned; otherwise only active products with an image
            // whose ptypeid is a child class of ptypeid are returned.
            if (!string.IsNullOrEmpty(ptypeid.ToString().Trim()) && ptypeid.ToString().Trim() != "")
            {
                strcmd.Append(string.Concat(" where ptypeid in (SELECT [classid] FROM [FoodBasic].[dbo].[tClasscodes]  where parid=", ToSqlNumber(ptypeid)
                    , ") and productimg is not null and active=0"));
                // A non-numeric numcount becomes the literal NULL here, because that is what
                // ToSqlNumber returns.
                strtop = string.Concat("top ", ToSqlNumber(numcount), " ");
            }

            StringBuilder sb = new StringBuilder();
            // DISTINCT runs inside the derived table, so TOP is applied after duplicates are
            // removed; productname falls back from Pos_alias to productname when the alias is null
            // or empty.
            sb.Append(string.Concat("select ", strtop, @"* from (SELECT distinct productnum, case when ISNULL(Pos_alias,'')='' then productname else Pos_alias  end as productname, Fdescription, '' as productclass,[productimg]
                  ,D.name as dms, 0 as managetype, productnum as matercode,getdate() as applytime,0 as selects,0 as exitCar
              FROM [FoodBasic].[dbo].[tproduction] A
              left join FoodBasic.dbo.tDMS D on A.dms=D.id", strcmd, @") as S"));
            return SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }


        public override int InsertImages(string typeid, string DBName)
        {
            int Result = 0;
            StringBuilder stb = new StringBuilder();
            // Reads the AddFile value of every product linked to customer typeid; that value is
            // then used as the productnum key in the image table.
            stb.Append(string.Concat(@"SELECT b.AddFile FROM [FoodBasic].[dbo].[tprodToCust] a
                                            inner join [FoodBasic].[dbo].[tproduction] b on a.ptypeid=b.productnum
                                            where a.pcustid=", ToSqlNumber(typeid)));
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(stb.ToString()).Tables[0];
            if (dt.Rows.Count > 0)
            {
                int successInsert = 0;
                for (int RowsIndex = 0; RowsIndex < dt.Rows.Count; RowsIndex++)
                {
                    string productnum = dt.Rows[RowsIndex]["AddFile"].ToString();

                    StringBuilder sb = new StringBuilder();
                    // The image source lives in a different database on the same connection, so it
                    // is named with its full three-part name.
                    sb.Append(string.Concat(@"select * FROM [customer_zzm01].[dbo].[t_SMimg] where productnum ='", EscapeSqlText(productnum), "'"));
                    DataTable dtImg = SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
                    if (dtImg != null && dtImg.Rows.Count > 0)
                    {
                        for (int InxIndex = 0; InxIndex < dtImg.Rows.Count; InxIndex++)
                        {
                            object obj = dtImg.Rows[InxIndex][@"img"];
                            // The as-cast gives null for DBNull, and the check below skips those
                            // rows before the bytes are used.
                            byte[] bytImg = obj as byte[];
                            if (obj == DBNull.Value)
                                continue;
                           
                            // The sequence number is the one-based row index within this product's
                            // image rows, so skipped null rows leave gaps: if row 0 is null and
                            // row 1 has bytes, that image is stored as number 2.
                            successInsert = InxIndex + 1;

                            using (MemoryStream ms1 = new MemoryStream(bytImg, 0, bytImg.Length, true))
                            {
                                StringBuilder sbdb = new StringBuilder();
                                // The positional VALUES list assumes the table's column order:
                                // product number, sequence, the @img parameter, then three fixed
                                // values.
                                sbdb.Append(string.Concat(@"INSERT INTO [FoodBasic].[dbo].[tproductImg_A] VALUES('"
                                                               , EscapeSqlText(dtImg.Rows[InxIndex]["productnum"].ToString()), @"',", successInsert, @",@img,'',1,'')"));

                                // The image bytes are passed with SQL text that refers to @img.
                                // Result is overwritten on every pass, so the method returns the
                                // last Write result, or 0 when nothing was written.
                                Result = SQLDBManger.getDbHelper(DBName).Write(sbdb.ToString(), bytImg);
                            }
                        }
                    }
                }
            }
            return Result;
        }




        /// <summary>
        /// 获取市场单位
        /// </summary>
        /// <param name="typeid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetUnitName(string typeid, string DBName)
        {
            // GROUP BY returns each distinct unit-name and conversion-number pair once, with empty
            // unit names left out.
            string strsql = string.Format(" select * from ( SELECT [FUnitName],[FTransNum] FROM [FoodBasic].[dbo].[tproductInMarket] where ttypeid='{0}')A where FUnitName !='' group by FUnitName,FTransNum",
                EscapeSqlText(typeid));
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(strsql).Tables[0];
            return dt;
        }

        /// <summary>
        /// 获取同城管理客户信息列表
        /// </summary>
        /// <param name="page"></param>
        /// <param name="pagesize"></param>
        /// <param name="count"></param>
        /// <param name="typeid"></param>
        /// <param name="leveal"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetCustomersInfo(int page, int pagesize, ref int count, string typeid, string leveal, string DBName)
        {
            // By default, customer links are filtered to exactly the typeid product.
            string strWhere = string.Concat(@"  where  ptypeid ='", EscapeSqlText(typeid), "'");

            if (!string.IsNullOrEmpty(leveal) && leveal != "")
            {
                // A non-empty leveal widens the filter to every ptypeid that shares typeid as its
                // dms in tcustbrand, excluding typeid itself.
                strWhere = string.Concat(@"  where ptypeid in ( 
	                                                SELECT distinct ptypeid FROM [FoodBasic].[dbo].[tcustbrand] where dms ='", EscapeSqlText(typeid), "' and  ptypeid <> '", EscapeSqlText(typeid), "')");
            }

            // The count uses the same filter on tprodToCust alone, without the product join the
            // page query adds.
            string strsql = string.Format(@" SELECT count(*)  FROM [FoodBasic].[dbo].[tprodToCust] {0}", strWhere);
            count = Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(strsql));

            StringBuilder strbui = new StringBuilder();
            // Pages are one-based: rows are numbered by pcustid descending and TOP pagesize takes
            // the rows after (page-1)*pagesize, so page 2 with pagesize 10 gives rows 11 to 20.
            strbui.Append(string.Format(@"SELECT top {0} * FROM ( 
                    	SELECT * FROM (SELECT [pcustid]     
		                      ,row_number() over(order by [pcustid] desc) as rownumber
	                          , S.fdmsname,case when ISNULL(P.Pos_alias,'')='' then P.productname else P.Pos_alias  end as productname,[ptypeid],P.[productimg],P.Fdescription
                          FROM [FoodBasic].[dbo].[tprodToCust] S
                          inner join [FoodBasic].[dbo].[tproduction] P on S.ptypeid=P.productnum
	                       {1}
                         ) AS A  where rownumber >({2}-1)*{0}) B  ", pagesize, strWhere, page));
            return SQLDBManger.getDbHelper(DBName).Query(strbui.ToString()).Tables[0];

        }


        /// <summary>
        /// 保存坐标
        /// </summary>
        /// <param name="Lat">纬度 （东西方向）</param>
        /// <param name="Long">经度 （南北方向）</param>
        /// <param name="typeid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int SaveLatLong(string Lat, string Long, string typeid, string DBName)
        {
            // The timestamp is the web server's local time formatted as text, not the database
            // clock.
            string strSQL = " Update  [FoodBasic].[dbo].[tcust] set FLongitude='" + EscapeSqlText(Long) + "', FLatitude ='" + EscapeSqlText(Lat) + "',ModifyTime ='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "'";
            strSQL += " where ptypeid='" + EscapeSqlText(typeid) + "'";

            // Update first, then insert only when no row matched, so each ptypeid keeps a single
            // coordinate row; the new row uses typeid for both FNUM and ptypeid.
            int count = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSQL);
            if (count == 0)
            {
                string strsql = "";
                strsql += " insert into [FoodBasic].[dbo].[tcust](FNUM,ptypeid,FLongitude , FLatitude";
                strsql += " ,CreateTime )";
                strsql += " values ('" + EscapeSqlText(typeid) + "','" + EscapeSqlText(typeid) + "','" + EscapeSqlText(Long) + "','" + EscapeSqlText(Lat) + "','" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                strsql += "')";
                count = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strsql);
            }

            return count;
        }


        /// <summary>
        /// 获取同城用户树菜单列表
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetRALMEVELCustomersTreeList(string DBName)
        {
            StringBuilder strbui = new StringBuilder();
            // Only non-leaf customer classes whose fullnumber is exactly four characters long are
            // listed.
            strbui.Append(string.Concat(@"SELECT fullname, classid FROM [FoodBasic].[dbo].[tcustClass] A where isleaf =0 and len([fullnumber])=4 and active=0"));
            return SQLDBManger.getDbHelper(DBName).Query(strbui.ToString()).Tables[0];
        }


        /// <summary>
        /// 跟踪地址
        /// </summary>
        /// <param name="btypeid"></param>
        /// <param name="Longitude">经度</param>
        /// <param name="Latitude">纬度</param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int GetAddressResolution(string btypeid, string Longitude, string Latitude, string DBName)
        {
            StringBuilder str = new StringBuilder();
            // Rows older than ten days are purged in the same batch before the new point is
            // inserted; subtracting an integer from GETDATE() subtracts days.
            str.Append(@" delete from [FoodBasic].[dbo].[t_trackingAddress] where CreatedTime<GETDATE()-10 ");
            str.Append("insert into [FoodBasic].[dbo].[t_trackingAddress](btypeid,Longitude,Latitude,CreatedTime) values ('" + EscapeSqlText(btypeid) + "','" + EscapeSqlText(Longitude) + "','" + EscapeSqlText(Latitude) + "','" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "')");

            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(str.ToString());
        }


        /// <summary>
        /// 跟踪地址
        /// </summary>
        /// <param name="btypeid"></param>
        /// <param name="Longitude">经度</param>
        /// <param name="Latitude">纬度</param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int UpdateResolutionAddress(string btypeid, string Longitude, string Latitude, string DBName)
        {
            StringBuilder strsql = new StringBuilder();
            // Every tracking row for btypeid is overwritten with the new point and current time,
            // and a non-numeric btypeid becomes NULL and matches no rows.
            strsql.Append("update [FoodBasic].[dbo].[t_trackingAddress] set Latitude='" + EscapeSqlText(Latitude) + "',Longitude='" + EscapeSqlText(Longitude) + "',CreatedTime = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' where btypeid=" + ToSqlNumber(btypeid));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strsql.ToString());
        }

        public override int isResolutionAddress(string btypeid, string DBName)
        {
            StringBuilder str = new StringBuilder();
            // The table name is unqualified here, so it resolves against the connection's default
            // database, unlike the FoodBasic-qualified names used elsewhere.
            str.Append(@" select * from t_trackingAddress where btypeid=" + ToSqlNumber(btypeid));
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(str.ToString()).Tables[0];
            return dt.Rows.Count;
        }

        /// <summary>
        /// 保存存货描述
        /// </summary>
        /// <param name="value1"></param>
        /// <param name="value2"></param>
        /// <param name="typeid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int SaveStockStandard(string value1, string value2, string typeid, string DBName)
        {
            // Delete and insert run as one batch, so a product keeps one standard row; the insert
            // depends on the table having exactly these three columns in this order.
            string strSQL = " delete from [FoodBasic].[dbo].[tproductStandard] where productnum='" + EscapeSqlText(typeid) + "'";
            strSQL += " insert into [FoodBasic].[dbo].[tproductStandard] values('" + EscapeSqlText(typeid) + "','" + EscapeSqlText(value1) + "','" + EscapeSqlText(value2) + "')";

            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSQL);
        }


        /// <summary>
        /// 获取物资商品详情
        /// </summary>
        /// <param name="page"></param>
        /// <param name="pagesize"></param>
        /// <param name="count"></param>
        /// <param name="parid"></param>
        /// <param name="typeid"></param>
        /// <param name="contion"></param>
        /// <param name="search"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetCommoditiesInfo(int page, int pagesize, ref int count, string parid, string typeid, string contion, string search, string DBName)
        {
            // The default filter keeps products free of both control flags, in a class under
            // parid, and whose dms is a brand linked to typeid.
            string strWhere = string.Concat(@"  WHERE isnull(pscmdincontrol,0) = 0 and isnull(psaldincontrol,0)= 0 and productnum in (select classid from [tClasscodes] where parid=", ToSqlNumber(parid), @") and dms in (SELECT [classid] FROM [FoodBasic].[dbo].[tcustbrand] where ptypeid=", ToSqlNumber(typeid), @")");

            // Any contion other than null, empty or "1" drops the parid class filter and also
            // matches products whose dms equals typeid itself.
            if (!string.IsNullOrEmpty(contion) && contion != "1")
            {
                strWhere = string.Concat(@" WHERE isnull(pscmdincontrol,0) = 0 and isnull(psaldincontrol,0)= 0 and dms in (SELECT [classid] FROM [FoodBasic].[dbo].[tcustbrand] where ptypeid=", ToSqlNumber(typeid), " or dms=", ToSqlNumber(typeid), ")");
            }

            string strsql = string.Format(@"select * from (select distinct productnum, case when ISNULL(Pos_alias,'')='' then productname else Pos_alias end as productname, Fdescription as [Description], '' as productclass
                  ,productimg
                  ,[dms]
                  , 0 as managetype
                  ,0 as active
                  ,productnum as matercode
                  ,getdate() as applytime
                  ,0 as selects
                  ,0 as exitCar
                  FROM [FoodBasic].[dbo].[tproduction] {0}) Data ", strWhere);
            // The count is taken by loading every matching row and counting it on the client.
            count = SQLDBManger.getDbHelper(DBName).Query(strsql).Tables[0].Rows.Count;

            StringBuilder strbui = new StringBuilder();
            // Pages are one-based and inclusive: page 3 with pagesize 20 gives row numbers 41 to
            // 60, ordered by productnum. Page rows carry an empty productname and the joined
            // tClasscodes classid as id.
            strbui.Append(string.Format(@" select * from ( select * ,row_number() over(order by productnum) as Rownumber    
                                         from (    SELECT distinct productnum,'' as productname,Fdescription,tClassCodes.classid as [id],[ProductImg]
                                                ,[dms]
                                                , 0 as managetype
                                                 ,0 as active
                                                , productnum as matercode
                                                ,getdate() as applytime
                                                ,0 as selects
                                                ,0 as exitCar
                                                FROM [FoodBasic].[dbo].[tproduction] 
                                              left join [tClasscodes] on tClassCodes.parid = tproduction.productnum 
                                               {1}
                                              
                                                ) as Data ) as S where rownumber between ({2} - 1) * {0} + 1 and {0}*{2} "
                , pagesize, strWhere, page));

            return SQLDBManger.getDbHelper(DBName).Query(strbui.ToString()).Tables[0];
        }


        /// <summary>
        /// 获取物资商品树菜单列表
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetRALMEVELCommoditiesTreeList(string DBName)
        {
            StringBuilder strbui = new StringBuilder();
            // Lists only active tags in the TLEVALS_BAYS group whose code is shorter than nine
            // characters, which is the group UpdateTags writes new tags into.
            strbui.Append(@"select distinct id,name ,comment
                              FROM [FoodBasic].[dbo].[tClassName] where active=0 and len([code])<9  and [group]='TLEVALS_BAYS'");
            return SQLDBManger.getDbHelper(DBName).Query(strbui.ToString()).Tables[0];
        }

        /// <summary>
        /// 获取分类管理列表信息 分组查询     代表类型可以用作关系表识别 1分类
        /// </summary>
        /// <param name="ptypeid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override string GetTagsName(string ptypeid, string DBName)
        {
            StringBuilder strbui = new StringBuilder();
            string strmanagecodes = "";

            // Collects the names of active tags whose classid matches ptypeid.
            strbui.Append(string.Concat(@"SELECT [id],[name] FROM [FoodBasic].[dbo].[tClassName] where active=0 and classid =", ToSqlNumber(ptypeid)));

            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(strbui.ToString()).Tables[0];
            if (dt.Rows.Count > 0)
            {
                for (int RowsIndex = 0; RowsIndex < dt.Rows.Count; RowsIndex++)
                {
                    // Each name is followed by a comma, and the result is an empty string when no
                    // rows match.
                    strmanagecodes += string.Concat(dt.Rows[RowsIndex]["name"].ToString(), ",");
                }
            }
            return strmanagecodes.TrimEnd('，');
        }


        public override DataTable GetTagsList(int page, int pagesize, ref int count, string strWhere, string DBName)
        {
            // strWhere is inserted as raw SQL and must already be a WHERE clause with at least one
            // condition, because " and active = 0" is appended directly after it.
            string strsql = string.Format(@" SELECT count(*) FROM [FoodBasic].[dbo].[tClassName]  {0} and active = 0", strWhere);
            count = Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(strsql));

            StringBuilder strbui = new StringBuilder();
            // Unlike the other paged methods, page is zero-based here: only rows numbered above
            // page*pagesize are kept, so page 0 gives rows 1 to pagesize, ordered by classid and
            // then newest id.
            strbui.Append(string.Format(@" SELECT top {1} * FROM 
               (
              SELECT * FROM (SELECT [id]
                  ,row_number() over(order by classid asc, [id] desc) as rownumber
                  ,[classid]
                  ,[name]
                  ,[comment]
              FROM [FoodBasic].[dbo].[tClassName] {0} and active = 0) AS A  where rownumber >{2}*{1}
               ) B order by rownumber ", strWhere, pagesize, page));
            return SQLDBManger.getDbHelper(DBName).Query(strbui.ToString()).Tables[0];
        }


        /// <summary>
        /// 检测当前对应的关系分类是否存在
        /// </summary>
        /// <param name="classname"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int TagsIsExitsts(string classname, string DBName)
        {
            StringBuilder str = new StringBuilder();
            // Matches the exact name across all groups and returns how many rows share it.
            str.Append(@" SELECT *
                          FROM [FoodBasic].[dbo].[tClassName] where name ='" + EscapeSqlText(classname) + "'");
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(str.ToString()).Tables[0];
            return dt.Rows.Count;
        }

        public override int UpdateTags(string operation, string nub, string classname, string comment, string DBName)
        {
            // Only the exact, case-sensitive string "Add" inserts; any other operation value
            // updates the tag whose id is nub.
            if (operation == "Add")
            {
                StringBuilder str = new StringBuilder();
                // New tags are inserted as active (0) in the TLEVALS_BAYS group, relying on the
                // table's column order.
                str.Append("Insert into [FoodBasic].[dbo].[tClassName] values(" + ToSqlNumber(nub) + ",'" + EscapeSqlText(classname) + "','" + EscapeSqlText(comment) + "',0, 'TLEVALS_BAYS')");
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(str.ToString());
            }
            else
            {
                StringBuilder str = new StringBuilder();
                str.Append(@"  update [FoodBasic].[dbo].[tClassName] set name = '" + EscapeSqlText(classname) + "',comment ='" + EscapeSqlText(comment) + "'  where id=" + ToSqlNumber(nub) + "");
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(str.ToString());
            }
        }


        /// <summary>
        /// 删除分类
        /// </summary>
        /// <param name="nub"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int DeleteTags(string nub, string DBName)
        {
            StringBuilder str = new StringBuilder();
            // Removes the tag whose id is nub together with every tag whose classid is nub; a
            // non-numeric nub becomes NULL and deletes nothing.
            str.Append(@" delete from [FoodBasic].[dbo].[tClassName] where classid =" + ToSqlNumber(nub) + " or id =" + ToSqlNumber(nub) + "");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(str.ToString());
        }

        /// <summary>
        /// 删除对应的关系
        /// </summary>
        /// <param name="ptypeid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int DeleteRelationship(string ptypeid, string DBName)
        {
            StringBuilder str = new StringBuilder();
            // Removes every brand relationship row for ptypeid at once.
            str.Append(@" delete  from [FoodBasic].[dbo].[tcustbrand] where ptypeid ='" + EscapeSqlText(ptypeid) + "'");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(str.ToString());
        }


        /// <summary>
        /// 按分类获取关系信息
        /// </summary>
        /// <param name="ptypeid"></param>
        /// <param name="classid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int ExistsRelationship(string ptypeid, string classid, string DBName)
        {
            StringBuilder str = new StringBuilder();
            // Returns how many relationship rows pair this ptypeid with this classid, so 0 means
            // the pair does not exist.
            str.Append(@" select * from [FoodBasic].[dbo].[tcustbrand] where ptypeid ='" + EscapeSqlText(ptypeid) + "' and  classid='" + EscapeSqlText(classid) + "'");
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(str.ToString()).Tables[0];
            return dt.Rows.Count;
        }


        /// <summary>
        /// 新增关系
        /// </summary>
        /// <param name="nub"></param>
        /// <param name="ptypeid"></param>
        /// <param name="classid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int NewRelationship(string nub, string ptypeid, string classid, string DBName)
        {
            StringBuilder strsql = new StringBuilder();
            // Relationship rows are written as active (0) in the TLEVALS_DMX group, relying on the
            // table's column order.
            strsql.Append("Insert into [FoodBasic].[dbo].[tcustbrand]  values(" + ToSqlNumber(nub) + ",'" + EscapeSqlText(ptypeid) + "','" + EscapeSqlText(classid) + "',0, 'TLEVALS_DMX')");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strsql.ToString());
        }

        #endregion

        /// <summary>
        /// Parses the input as a 64-bit integer and writes it back as invariant digits, so " 42 "
        /// becomes 42; null, empty, decimal or out-of-range text becomes the literal NULL, and
        /// comparing a column with NULL matches no rows under standard SQL null rules.
        /// </summary>
        private static string ToSqlNumber(string value)
        {
            long number;
            return long.TryParse(value, out number) ? number.ToString(CultureInfo.InvariantCulture) : "NULL";
        }
    }
}
