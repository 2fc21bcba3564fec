/*
 * Builds SQL text by concatenation and runs each statement through the helper returned by
 * DBManager.SQLDBManger.getDbHelper(DBName). The statements cover home-page product images,
 * provider records and their coordinates, stock limits, paged and tree listings of B_Type
 * products, and tag (UserClass) records with their type relationships. Most methods pass their
 * string arguments through EscapeQuotes, or through QuoteList for comma lists, before wrapping
 * them in quoted literals, then call Query, GetFirstCell, ExcueNoQuery or Write. The paged list
 * methods share one pattern: a count query fills the ref count, then a ROW_NUMBER subquery using
 * the same WHERE text returns the requested slice. No state is kept between calls, and each call
 * fetches its own helper by database name.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.IO;

namespace DBUtility.WEBEditionName
{
    /// <summary>
    /// ERP3.2GSP数据库访问类
    /// </summary>
    public partial class ERPV3DravoZo90 : BaseWEBEditionName
    {

        #region 首页商品图片相关



        /// <summary>
        /// 获取首页商品图片信息
        /// </summary>
        /// <param name="numcount">查询数量</param>
        /// <param name="ptypeid">类型ID</param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetWallShowPhotoes(string numcount, string ptypeid, string DBName)
        {
            // The inner type query stays empty unless ptypeid has non-blank text, but the outer
            // statement below is built and sent either way.
            StringBuilder strSql = new StringBuilder();
            //当类型值不为空才查询
            if (ptypeid.ToString().Trim() != "")
            {
                // int.Parse throws FormatException on non-numeric text such as "abc"; for "8" the
                // number 8 is appended after "limit 0,". Because it is parsed rather than escaped,
                // only an integer reaches the SQL.
                int rowCount = int.Parse(numcount.Trim());
                // Selects leaf types (Isend=1) whose class is linked to ptypeid through
                // TypesRelations, keeping only 10-character TypeIDs that are not stopped, ordered
                // by THEID.
                strSql.Append("select typeid from B_Type where Isend=1 and classid in(select BTypesID  from TypesRelations where ptypeid='" + EscapeQuotes(ptypeid.Trim()) + "') and len(TypeID)=10 and (STOPFLAG IS NULL OR STOPFLAG=' ' ) order by THEID asc limit 0," + rowCount + "");
            }
            StringBuilder sb = new StringBuilder();
            // The type list is joined as a derived table, so only SaleBusiness rows for those
            // types with Issell=1 and not stopped come back, ordered by art; this STOPFLAG test
            // also accepts the text 'False'.
            sb.Append(@"Select s.Leaningonpic As Leaningonpic,s.title As title, art from  SaleBusiness As s Inner Join (" + strSql.ToString() + @") as bt On (s.typeID=bt.typeID) And (Issell=1) where (STOPFLAG IS NULL OR STOPFLAG=' ' or STOPFLAG='False' ) Order By art asc");
            // Only the first table of the returned DataSet is handed back to the caller.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];

        }


        /// <summary>
        /// 保存首页商品图片信息
        /// </summary>
        /// <param name="typeid">商品ID</param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int InsertImages(string typeid, string DBName)
        {
            // Escaping once at the start means the concatenation below only has to wrap the value
            // in quotes.
            typeid = EscapeQuotes(typeid);

            #region //sql语句
            //获取祖级的商品ID语句
            StringBuilder str = new StringBuilder();
            str.Append(@"select ParentID from B_Type where TypeID='" + typeid + "' ");
            #endregion

            // Each row carries the ParentID of the given TypeID; when no row comes back the loops
            // are skipped and 0 is returned.
            DataTable dtF = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(str.ToString()).Tables[0];
            // count is overwritten by each Write call, so it ends up holding the result of the
            // last write, or 0 if none ran.
            int count = 0;
            if (dtF.Rows.Count > 0)
            {
                int i = 0;
                for (int a = 0; a < dtF.Rows.Count; a++)
                {
                    //祖级ID
                    string fpid = dtF.Rows[a]["ParentID"].ToString();

                    #region  //sql语句
                    //获取祖级的总父级的图片语句
                    StringBuilder strT = new StringBuilder();
                    // Reads the image column of every SaleBusiness row belonging to the parent
                    // type.
                    strT.Append(@"select Leaningonpic from SaleBusiness where TypeID='" + fpid + "' ");
                    #endregion

                    DataTable dtT = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strT.ToString()).Tables[0];
                    if (dtT != null && dtT.Rows.Count != 0)
                    {
                        #region  //sql语句
                        // Every image row of the parent is visited in turn; rows whose image
                        // column is null are skipped.
                        for (int p = 0; p < dtT.Rows.Count; p++)
                        {
                            //获取到图片
                            object imagesdata = dtT.Rows[p]["Leaningonpic"];

                            if (imagesdata == DBNull.Value)
                            {
                                continue;
                            }
                            // The cast assumes the column holds a byte array; any other non-null
                            // type throws InvalidCastException.
                            Byte[] buffer = (byte[])imagesdata;
                            // i becomes the row index plus one, so the third row (p = 2) gives i =
                            // 3.
                            i = p;
                            i++;
                            Stream myStream = new MemoryStream(buffer, 0, buffer.Length, true);

                            //更新图片语句
                            StringBuilder strI = new StringBuilder();
                            // The ? marker is filled by the image bytes passed as the second
                            // argument to Write.
                            strI.Append(@"update SaleBusiness set Leaningonpic=? where TypeID='" + dtT.Rows[p]["ParentID"].ToString() + "'" + i + "' ");

                            #endregion

                            // Write receives the statement text and the raw bytes, and its return
                            // value replaces count on each pass.
                            count = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Write(strI.ToString(), buffer);

                        }

                    }

                }
            }


            return count;
        }


        #endregion

        #region 用户查询
        /// <summary>
        /// 获取商品单位
        /// </summary>
        /// <param name="typeid">商品ID</param>
        /// <returns></returns>
        public override DataTable GetUnitName(string typeid, string DBName)
        {
            typeid = EscapeQuotes(typeid);
            string strSql = string.Format(@"select UnitName from JXCDiary where TypeID='{0}' ", typeid);
            // An unknown TypeID yields an empty table rather than null, since the first table of
            // the result is always returned.
            DataTable dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
            return dt;
        }


        /// <summary>
        /// 用户查询-获取列表(T_SaleBusiness表和B_Type结合查询)
        /// </summary>
        /// <param name="page">当前页</param>
        /// <param name="pagesize">页面限制条数</param>
        /// <param name="count">返回总数</param>
        /// <param name="typeid">商品ID</param>
        /// <param name="leveal">分类级别</param>
        /// <param name="DBName">数据库名</param>
        /// <returns></returns>
        public override System.Data.DataTable GetCustomersInfo(int page, int pagesize, ref int count, string typeid, string leveal, string DBName)
        {
            typeid = EscapeQuotes(typeid);

            // The default filter matches only products whose direct parent is typeid.
            string strWhere = @"(btype.parentid='" + typeid + "') ";//根据类别获取其商品信息
            // Any non-empty leveal widens the filter to rows whose ThirdType is also typeid; its
            // actual value is never read beyond this test.
            if (!string.IsNullOrEmpty(leveal) && leveal != "")
            {
                strWhere = @"(btype.parentid='" + typeid + "' OR btype.ThirdType='" + typeid + "' ) ";//根据（一级类型、二级、三级类型及商品信息）
            }

            // The count joins providers to B_Type, while the page query below filters JXCDiary;
            // both use the same strWhere text.
            string strSql = string.Format(@"select count(*) from Providerinformation as promation inner join B_Type as btype on promation.ProviderID=btype.ProviderID where {0}", strWhere);

            // The cast to int relies on GetFirstCell returning the boxed Int32 that COUNT(*)
            // produces.
            count = (int)DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(strSql);


            StringBuilder strSqlSet = new StringBuilder();
            // page is a zero-based row offset, not a page number: page = 20 with pagesize = 10
            // selects rows 21 to 30 of the ordering by TypeID.
            strSqlSet.Append(string.Format(@"SELECT promation.ProviderName,promation.ProviderTypeID,promation.Province,promation.City,promation.County,
promation.P_Address,promation.Contact,promation.Linkman, promation.Duties,promation.Tel,promation.EMail,   promation.SellTime,promation.WorkTime,promation.WorkLimits,promation.WorkScope,btype.TypeName,btype.UnitName,btype.BarCode,btype.Provider,promation.FaZhanYunJingShang,promation.Producer,promation.TelExt,rn FROM
(select ROW_NUMBER() OVER (order by TypeID ) row ,* from JXCDiary where {0}) as btype inner join " +
                                   "Providerinformation as promation on promation.ProviderID=btype.ProviderID where  row between {1} and {2}", strWhere, page + 1, page + pagesize)
                                   );
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSqlSet.ToString()).Tables[0];

        }


        #endregion

        #region 用户悬浮窗
        /// <summary>
        /// 保存经纬度
        /// </summary>
        /// <param name="Lat">纬度</param>
        /// <param name="Long">经度</param>
        /// <param name="typeid">用户编号</param>
        /// <returns></returns>
        public override int SaveLatLong(string Lat, string Long, string typeid, string DBName)
        {
            Lat = EscapeQuotes(Lat);
            Long = EscapeQuotes(Long);
            typeid = EscapeQuotes(typeid);
            // Lat goes to Manage_Y and Long to Manage_X; TDate stores today's date from the server
            // clock as yyyy-MM-dd text.
            string strSql = "update Providerinformation set Manage_Y='" + Lat + "', Manage_X='" + Long + "',TDate='" + DateTime.Now.ToString("yyyy-MM-dd") + "' where  ProviderID ='" + typeid + "' ";
            int i = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql);
            // When the update matched no provider, a new row is inserted with the same values, and
            // the method then returns the insert's affected-row count.
            if (i == 0)
            {
                strSql = "insert into Providerinformation(ProviderID,Manage_Y,Manage_X,TDate) select '" + typeid + "','" + Lat + "' ,'" + Long + "', '" + DateTime.Now.ToString("yyyy-MM-dd") + "'";
                i = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql);
            }
            return i;
        }

        /// <summary>
        /// 获取商品树(前台使用)
        /// </summary>
        /// <returns></returns>
        public override DataTable GetRALMEVELCustomersTreeList(string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Recursive CTE: the anchor takes B_Type rows with FatherClass 0, 1 or 2, and each
            // further step adds rows whose ParentID equals a TypeID already in bt. This pulls in
            // every descendant of those roots.
            strSql.Append(@"with bt(TypeID,TypeName,ParentID,Isend,Comment,Phylum,Situation,RelationShip,FatherClass,classtableid,THEID)
                                                          as (select TypeID,TypeName,ParentID,Isend,Comment,Phylum,Situation,RelationShip,FatherClass,classtableid,THEID from B_Type where FatherClass in(0,1,2) 
                                                           union all 
                                                           select  c.TypeID,c.TypeName,c.ParentID,c.Isend,c.Comment,c.Phylum,c.Situation,c.RelationShip,c.FatherClass,c.classtableid,c.THEID from B_Type as c inner join bt as p on c.ParentID=p.TypeID 
                                                          ) select * from bt where bt.Comment is null order by bt.Phylum,bt.THEID");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }




        /// <summary>
        /// 保存地理信息替换经纬度
        /// </summary>
        /// <param name="btypeid">用户编号</param>
        /// <param name="Longitude">经度</param>
        /// <param name="Latitude">纬度</param>
        /// <returns></returns>
        public override int GetAddressResolution(string btypeid, string Longitude, string Latitude, string DBName)
        {
            btypeid = EscapeQuotes(btypeid);
            Longitude = EscapeQuotes(Longitude);
            Latitude = EscapeQuotes(Latitude);
            StringBuilder strSql = new StringBuilder();
            // This method only ever inserts; isResolutionAddress and UpdateResolutionAddress
            // supply the check and the update that SaveLatLong performs in a single call.
            strSql.Append(@"insert into Providerinformation(ProviderID,Manage_X,Manage_Y,TDate) select ");
            // The column list puts Manage_X before Manage_Y, so Longitude is appended before
            // Latitude to line up with it.
            strSql.Append("'" + btypeid + "',");
            strSql.Append("'" + Longitude + "',");
            strSql.Append("'" + Latitude + "',");
            strSql.Append("'" + DateTime.Now.ToString("yyyy-MM-dd") + "'");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }



        /// <summary>
        /// 修改商户地址替换经纬度
        /// </summary>
        /// <param name="btypeid">用户编号</param>
        /// <param name="Longitude">经度</param>
        /// <param name="Latitude">纬度</param>
        /// <returns></returns>
        public override int UpdateResolutionAddress(string btypeid, string Longitude, string Latitude, string DBName)
        {
            btypeid = EscapeQuotes(btypeid);
            Longitude = EscapeQuotes(Longitude);
            Latitude = EscapeQuotes(Latitude);
            StringBuilder strSql = new StringBuilder();
            // Returns the number of affected rows, which is 0 when no provider has this ID;
            // nothing is inserted in that case.
            strSql.Append(@"update Providerinformation set ");
            strSql.Append("Manage_Y='"+Latitude+"',");
            strSql.Append("Manage_X='"+Longitude+"',");
            strSql.Append("TDate='" + DateTime.Now.ToString("yyyy-MM-dd") + "'");
            strSql.Append(" where ProviderID ='"+btypeid+"'");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }


        /// <summary>
        /// 去商户的经纬度是否存在
        /// </summary>
        /// <param name="btypeid">用户编号</param>
        /// <returns>存在返回大于0，不存在返回0</returns>
        public override int isResolutionAddress(string btypeid, string DBName)
        {
            btypeid = EscapeQuotes(btypeid);
            StringBuilder strSql = new StringBuilder();
            // Every column is fetched only so the rows can be counted; a result of 0 means the
            // provider has no record.
            strSql.Append(@"select * from Providerinformation where ProviderID ='" + btypeid + "' ");
            DataTable dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
            return dt.Rows.Count;
        }
        #endregion

        #region 库存标准

        /// <summary>
        /// 保存库存标准
        /// </summary>
        /// <param name="value1">上限</param>
        /// <param name="value2">下限</param>
        /// <param name="typeid">商品ID</param>
        /// <returns></returns>
        public override int SaveStockStandard(string value1, string value2, string typeid, string DBName)
        {
            value1 = EscapeQuotes(value1);
            value2 = EscapeQuotes(value2);
            typeid = EscapeQuotes(typeid);

            #region //sql语句
            //判断标准是否存在
            string strSql = @"select ofsite from JXCDiary where TypeID='" + typeid + "' ";
            #endregion

            // The lookup text and the insert are sent together as one batch through ExcueNoQuery;
            // value1 fills ofsite and value2 fills maximum.
            strSql = strSql
                   + "insert into JXCDiary(TypeID,ofsite,maximum) select '" + typeid + "','"
                   + value1 + "','"//上线
                   + value2 + "'";//下线

            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql);

        }
        #endregion

        #region 商品管理
        /// <summary>
        /// 用户查询-获取列表(B_Type表)
        /// </summary>
        /// <param name="page">当前页</param>
        /// <param name="pagesize">页面限制条数</param>
        /// <param name="count">返回总数</param>
        /// <param name="parid">类型ID</param>
        /// <param name="typeid">商品ID</param>
        /// <param name="contion">词</param>
        /// <param name="search">分类级别</param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override System.Data.DataTable GetCommoditiesInfo(int page, int pagesize, ref int count, string parid, string typeid, string contion, string search, string DBName)
        {
            parid = EscapeQuotes(parid);
            typeid = EscapeQuotes(typeid);

            // By default the filter keeps rows whose parent is parid or which are typeid itself,
            // and excludes stopped rows.
            string strWhere = @"(ParentID='" + parid + "' OR TypeID='" + typeid + "') and (STOPFLAG IS NULL OR STOPFLAG=' ' or STOPFLAG='False' )";//根据类别获取其商品信息

            string seachs = contion;
            // Any non-empty contion other than "isend" switches the parent match from parid to
            // typeid, listing the children of typeid plus typeid itself; search is never read.
            if (!string.IsNullOrEmpty(seachs) && seachs != "isend")
            {
                strWhere = @"(ParentID='" + typeid + "' OR TypeID='" + typeid + "') and (STOPFLAG IS NULL OR STOPFLAG=' ' or STOPFLAG='False' )";//根据（一级类型、二级、三级类型及商品信息）
            }
            string strSql = string.Format(@"select * from B_Type WHERE {0}", strWhere);

            // The total is found by loading every matching row and counting them in memory, not
            // with COUNT(*).
            count = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0].Rows.Count;

            StringBuilder strSqlSet = new StringBuilder();
            // Uses the same zero-based offset paging as GetCustomersInfo: page = 0 with pagesize =
            // 15 gives rows 1 to 15 ordered by TypeID.
            strSqlSet.Append(string.Format(@"SELECT TypeID,TypeName,ParentID,ThirdType,BarCode,Phylum,RelationShip,Situation,Isend,BomString,Comment,UnitName,UnitName2,Exchangerate,HelpChar,stockprice,InputTaxRate,OutTaxRate,DefDrugsType,colour,standard,model,DefUsefulLife,MaxStoreNum,MinStoreNum,stockflag,cost,lastbuyprice,NormalPrice,TempPrice,lowestprice,Warranty,UpdateAmount,DrugBatchNumber,ClinicPrice,AverageCost,IfOpStatus,IfInvalid,ifpsprice,clinicprintprice,ClinicAllergen,classtableid,PriceType,Shelflife,Effectday,minimumpack,FatherClass,UpdatePriceDate,UpdatePricePeopleCode,showflag,DrugUsage,DrugClass,AQJBWSPZ,BGSFSDZ,bodymaterial,PC,Lastin,EffectSerial,BasicInfo,architecture,TSSYFW,EnterCode,StandardCode,KLJSL,SpaceMD,Num,Mnem,Makers,rn FROM(select ROW_NUMBER() OVER (order by TypeID ) row ,* from B_Type WHERE {0}) as btype where  row between {1} and {2}", strWhere, page + 1, page + pagesize)
                                   );
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSqlSet.ToString()).Tables[0];
        }

        /// <summary>
        /// 获取商品树(前台使用)
        /// </summary>
        /// <returns></returns>
        public override DataTable GetRALMEVELCommoditiesTreeList(string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Returns all non-stopped B_Type rows as a flat list ordered by THEID; the parent
            // links are left in ParentID for the caller to use.
            strSql.Append(@"select * from B_Type WHERE (STOPFLAG IS NULL OR STOPFLAG=' ' or STOPFLAG='False' ) order by THEID");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];


        }


        #endregion

        #region 标签类库

        /// <summary>
        /// 获取标签名称
        /// </summary>
        /// <param name="ptypeid">类型ID</param>
        /// <returns></returns>
        public override string GetTagsName(string ptypeid, string DBName)
        {
            ptypeid = EscapeQuotes(ptypeid);
            StringBuilder strSql = new StringBuilder();
            var strWhere = "";

            //判断
            #region //sql语句
            strSql.Append(@"select * from UserClassForRelationship where TagType='" + ptypeid + "' ");
            #endregion

            // Each relationship row for the type contributes its TagName to the joined string.
            DataTable dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Each name is followed by an ASCII comma as it is appended.
                    strWhere = strWhere + dt.Rows[i]["TagName"].ToString() + ",";

                }

            }
            return strWhere.TrimEnd('，');
        }


      
        /// <summary>
        /// 取标签信息列表
        /// </summary>
        /// <param name="page">当前页</param>
        /// <param name="pagesize">页面限制条数</param>
        /// <param name="count">返回总数</param>
        /// <param name="strWhere">where条件</param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override System.Data.DataTable GetTagsList(int page, int pagesize, ref int count, string strWhere, string DBName)
        {

            // strWhere is inserted verbatim, so the caller must supply the whole clause including
            // the WHERE keyword, or an empty string for all rows.
            string strSql = string.Format(@"select COUNT(*) from UserClass {0}", strWhere);

            count = (int)DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(strSql);


            StringBuilder strSqlSet = new StringBuilder();
            // Applies the same zero-based offset paging, here ordered by UserClassID, with the
            // caller's clause applied inside the subquery.
            strSqlSet.Append(string.Format(@"SELECT UserClassID,ClassName,ShortName,Comment,rn FROM
            (select ROW_NUMBER() OVER (order by UserClassID ) row ,* from UserClass {0}) as btype   where  row between {1} and {2}", strWhere, page + 1, page + pagesize)
                                   );
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSqlSet.ToString()).Tables[0];
        }

        /// <summary>
        /// 标签是否重加
        /// </summary>
        /// <param name="classname">标签名称</param>
        /// <returns></returns>
        public override int TagsIsExitsts(string classname, string DBName)
        {
            classname = EscapeQuotes(classname);

            //判断
            #region //sql语句
            StringBuilder strSql = new StringBuilder();
            // Only tags with SeatID = 2 are counted, so tags soft-deleted by DeleteTags (SeatID =
            // -1) do not block reuse of their name.
            strSql.Append(@"select ClassName from UserClass where ClassName='" + classname + "' and SeatID=2 ");
            #endregion

            DataTable dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
            return dt.Rows.Count;

        }


        /// <summary>
        /// 修改，增加商品标签信息
        /// </summary>
        /// <param name="operation">操作方式</param>
        /// <param name="nub">主键id</param>
        /// <param name="classname">标签名称</param>
        /// <param name="comment">说明</param>
        /// <returns></returns>
        public override int UpdateTags(string operation, string nub, string classname, string comment, string DBName)
        {
            nub = EscapeQuotes(nub);
            classname = EscapeQuotes(classname);
            comment = EscapeQuotes(comment);
            // The value "upd" runs the insert branch; any other value, including null, updates the
            // row keyed by nub.
            if (operation == "upd")
            {
                StringBuilder strSqlt = new StringBuilder();
                // SeatID 2 is what TagsIsExitsts and DeleteTags filter on as an active tag.
                strSqlt.Append("insert into UserClass(UserClassID,ClassName,Comment,SeatID) select '" + nub + "','" + classname + "','" + comment + "','2' ");
                return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSqlt.ToString());
            }
            else
            {
                StringBuilder strSqlt = new StringBuilder();
                strSqlt.Append("update UserClass set ClassName='" + classname + "',Comment='" + comment + "',SeatID='2' where UserClassID ='" + nub + "' ");
                return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSqlt.ToString());
            }
        }


        /// <summary>
        /// 删除商品标签信息
        /// </summary>
        /// <param name="nub">主键id</param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int DeleteTags(string nub, string DBName)
        {
            // QuoteList turns input such as "1, '2',3" into "'1','2','3'" for the IN list.
            nub = QuoteList(nub);
            StringBuilder strSqlt = new StringBuilder();
            // Soft delete: SeatID is set to -1 only on rows still at 2, so a repeated call for
            // tags already removed returns 0.
            strSqlt.Append("Update UserClass SET SeatID=-1 WHERE UserClassID in(" + nub + ") AND SeatID=2 AND UserClassID in(" + nub + ") ");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSqlt.ToString());

        }


        /// <summary>
        /// 删除ID数据
        /// </summary>
        /// <param name="ptypeid">类型ID</param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int DeleteRelationship(string ptypeid, string DBName)
        {
            ptypeid = EscapeQuotes(ptypeid);

            //删除
            #region //sql语句
            StringBuilder strSqlt = new StringBuilder();
            // Removes every relationship row for the type and returns how many were deleted; 0
            // simply means there were none.
            strSqlt.Append(@"delete from UserClassForRelationship where  TagType='" + ptypeid + "' ");
            #endregion

            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSqlt.ToString());
        }

        /// <summary>
        /// 判断是否存在数据
        /// </summary>
        /// <param name="ptypeid">类型ID</param>
        /// <param name="classid">标签ID</param>
        /// <param name="DBName"></param>
        /// <returns>大于0存在</returns>
        public override int ExistsRelationship(string ptypeid, string classid, string DBName)
        {
            ptypeid = EscapeQuotes(ptypeid);
            classid = EscapeQuotes(classid);

            //判断
            #region //sql语句
            StringBuilder strSql = new StringBuilder();
            // A row counts only when both TagType and TagID match.
            strSql.Append(@"select * from UserClassForRelationship where TagType='" + ptypeid + "' and TagID='" + classid + "'");
            #endregion

            DataTable dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
            return dt.Rows.Count;
        }


        /// <summary>
        /// 保存新的类型
        /// </summary>
        /// <param name="nub">编码</param>
        /// <param name="ptypeid">类型id</param>
        /// <param name="classid">标签id</param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int NewRelationship(string nub, string ptypeid, string classid, string DBName)
        {
            nub = EscapeQuotes(nub);
            ptypeid = EscapeQuotes(ptypeid);
            classid = EscapeQuotes(classid);

            //添加
            #region //sql语句
            StringBuilder strSqlt = new StringBuilder();
            // No column list is given, so the three values must line up with the table's columns
            // in order: code, type ID, tag ID.
            strSqlt.Append(@"insert into UserClassForRelationship select '" + nub + "','" + ptypeid + "','" + classid + "' ");
            #endregion

            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSqlt.ToString());
        }
        #endregion

        /// <summary>
        /// 转义SQL字符串值中的单引号
        /// </summary>
        /// <param name="value">原值</param>
        /// <returns></returns>
        private static string EscapeQuotes(string value)
        {
            // Doubles each single quote, so O'Neil becomes O''Neil, which a quoted SQL literal
            // reads back as O'Neil; null passes through unchanged.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 将逗号分隔的值转换为带引号的SQL列表
        /// </summary>
        /// <param name="value">逗号分隔的值</param>
        /// <returns></returns>
        private static string QuoteList(string value)
        {
            if (value == null) return null;
            // Splits on commas only; an empty string becomes a single empty item, which is emitted
            // as ''.
            string[] items = value.Split(',');
            for (int i = 0; i < items.Length; i++)
            {
                string item = items[i].Trim();
                // Items already wrapped in single quotes are unwrapped first so they are not
                // quoted twice: 'a' becomes a, then 'a'. A lone ' is too short to unwrap and is
                // escaped instead, becoming ''''.
                if (item.Length >= 2 && item.StartsWith("'") && item.EndsWith("'"))
                {
                    item = item.Substring(1, item.Length - 2);
                }
                items[i] = "'" + EscapeQuotes(item) + "'";
            }
            // Items are rejoined with commas and no spaces, ready to sit inside an IN ( ) list.
            return string.Join(",", items);
        }


    }
}
