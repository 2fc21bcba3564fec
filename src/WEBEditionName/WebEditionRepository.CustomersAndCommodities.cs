/*
 * Partial repository class that builds SQL text for a database chosen by DBName, runs it through
 * SQLDBManger.getDbHelper and returns a DataTable, a row count or an affected-row count. It covers
 * type rows in T_PType, photo rows in T_PPhoto, tags in T_PTags and tag-to-type links in
 * T_PTagsType. Every public method gets its own helper and keeps no state between calls. The paged
 * queries number rows with ROW_NUMBER, cut a window from them, and report a total through a ref
 * count. ToSqlInList turns a comma list into a quoted IN list for GetCustomersInfo.
 */
using DBUtility.DBManager;
using System;
using System.Data;
using System.Linq;
using System.Text;

namespace DBUtility.WEBEditionName
{
    public partial class WebEditionRepository : BaseWEBEditionName
    {
        /// <summary>
        /// 墙面展示图片
        /// </summary>
        /// <param name="numcount"></param>
        /// <returns></returns>
        public override DataTable GetWallShowPhotoes(string numcount,string ptypeid,string DBName)
        {
            // sb1 holds an optional extra filter; when ptypeid is blank the query returns every
            // row with IsStop=0, and numcount is ignored.
            StringBuilder sb1 = new StringBuilder();
            // A null ptypeid throws a NullReferenceException here, because ToString is called on
            // it.
            if (ptypeid.ToString().Trim() != "")
            {
                // numcount only limits the rows together with ptypeid: for ptypeid "A01" and
                // numcount "5", only rows of that type with SortNumber up to 5 are kept.
                sb1.Append(" And p.PTypeID='" + EscapeSqlLiteral(ptypeid) + "' And p.SortNumber<='" + EscapeSqlLiteral(numcount) + "' ");
            }
            StringBuilder sb0 = new StringBuilder();
            sb0.Append(
                "SELECT p.PTypeID as TID ,p.PName as TName ,p.ImageAddress as TImg,Sales as TValue1,QtySum as TValue2 FROM t_PType p " +
                "WHERE p.IsStop=0  " + sb1 + " Order By SortNumber,p.SchemaSheet");
            // Query returns a DataSet, and only its first table is used.
            return SQLDBManger.getDbHelper(DBName).Query(sb0.ToString()).Tables[0];
        }
        /// <summary>
        /// 拍照图片
        /// </summary>
        /// <returns></returns>
        public override int InsertImages(string typeid, string DBName)
        {
            // count receives the result of each Write in turn, so the return value is that of the
            // last insert, not a total; it stays 0 when the type has no tags or no photo has image
            // data.
            int count = 0;
            StringBuilder sb = new StringBuilder();
            sb.Append(string.Format("SELECT TagsNumber FROM T_PTags WHERE PTypeID='{0}'",EscapeSqlLiteral(typeid)));
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
            if(dt!=null && dt.Rows.Count!=0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // The escaped tag number is reused in the SELECT, UPDATE and INSERT below, so
                    // all three match the same rows.
                    string TagsNumber = EscapeSqlLiteral(dt.Rows[i]["TagsNumber"].ToString());
                    string sql = string.Format("SELECT BigPicAddress,imgFile FROM T_PPhoto WHERE [TagsNumber]='{0}'", TagsNumber);
                    DataTable dtid = SQLDBManger.getDbHelper(DBName).Query(sql.ToString()).Tables[0];
                    if(dtid!=null && dtid.Rows.Count!=0)
                    {
                        // Every existing photo row for the tag gets State=0 before the copies are
                        // inserted; the copies themselves do not set State.
                        sql = string.Format("UPDATE T_PPhoto SET [State]=0 WHERE [TagsNumber]='{0}'", TagsNumber);
                        int iis = SQLDBManger.getDbHelper(DBName).ExecuteSql(sql.ToString());

                        int n = 0;
                        for (int j = 0; j < dtid.Rows.Count; j++)
                        {
                            string id = dtid.Rows[j]["BigPicAddress"].ToString();
                            object objData = dtid.Rows[j]["imgFile"];

                            // The as cast yields null for anything that is not a byte array; the
                            // DBNull check below skips empty image cells before bit is used.
                            byte[] bit = objData as byte[];
                            if (objData == DBNull.Value)
                            {
                                continue;
                            }
                            // n comes from the row's position, not from the number of inserts: for
                            // rows whose imgFile values are data, null and data, the copies get
                            // BigPicAddress '1' and '3'.
                            n = j + 1;
                            System.IO.MemoryStream ms = new System.IO.MemoryStream(bit, 0, bit.Length, true);
                            StringBuilder sb1 = new StringBuilder();
                            sb1.Append("INSERT INTO T_PPhoto(TagsNumber,BigPicAddress,imgFile)VALUES(" + "'" + TagsNumber + "','" + n + "',@imgFile)");
                            // The SQL text names an @imgFile placeholder, and the byte array goes
                            // to Write alongside it rather than into the string.
                            count = SQLDBManger.getDbHelper(DBName).Write(sb1.ToString(), bit);
                       }
                    }
                }
            }
            return count;
        }

        public override DataTable GetUnitName(string typeid,string DBName)
        {
            // Joins the type to T_Type by matching PName to Number, and then to its measurement
            // unit; DISTINCT on the unit name collapses repeated units.
            string sql = string.Format("SELECT DISTINCT(m.Name),m.Number FROM T_PType p LEFT JOIN T_Type t ON t.Number = p.PName LEFT JOIN T_MeaUnit m ON m.Number = t.UnitGroupID WHERE p.PTypeID ='{0}'", EscapeSqlLiteral(typeid));
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            return dt;
        }

        public override DataTable GetCustomersInfo(int page, int pagesize, ref int count, string typeid, string leveal, string DBName)
        {
            // Default filter: one type, not stopped, and excluding rows whose ParentID is '0000'.
            string strwhere = " p.IsStop=0 AND p.PTypeID = '" + EscapeSqlLiteral(typeid) + "' AND p.ParentID <> '0000' ";
            // Any non-empty leveal switches to list mode, where typeid is read as a
            // comma-separated list of ids.
            if (!string.IsNullOrEmpty(leveal) && leveal.ToString() != "")
            {
                string typeidList = ToSqlInList(typeid);
                // In list mode a row must have both its PTypeID and its ParentID in the list, and
                // the '0000' exclusion no longer applies.
                strwhere = "p.IsStop=0 AND p.PTypeID  in("+ typeidList +") AND p.ParentID in("+ typeidList +")  ";
            }
            string strCount = string.Format("select count(1) from t_PType p WHERE {0} ", strwhere);
            // The cast expects GetFirstCell to return a boxed int, which is what COUNT gives on
            // SQL Server.
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(strCount);
            StringBuilder sb = new StringBuilder();
            // page is used as a row offset, not a page number: page 20 with pagesize 10 returns
            // RowNumber 21 to 30, so callers must pass the offset.
            sb.Append(string.Format(
            "SELECT " +
            "T.TID ,T.TName,T.TPareTID, T.TStatus, T.TLevel, T.TOrder, T.TBTypeID, T.TImg, T.TContact, T.TTel, T.TMail, T.TAddress, T.TRemark, T.TCreateUserId, T.TCreateTime, " +
            "T.TUpdateUserId, T.TUpdateTime, T.TValue1, T.TValue2,T.TPath FROM ( select *, ROW_NUMBER() OVER(ORDER BY TOrder) AS RowNumber from (SELECT p.PTypeID as TID,p.PName as TName  ,p.ParentID as TPareTID," +
            "p.IsStop as TStatus, p.Level as TLevel, p.SortNumber as TOrder,  p.BTypeID as TBTypeID , p.ImageAddress as TImg,p.Contact as TContact,p.Tel as TTel," +
            "p.Email as TMail,p.PCAddress as TAddress,p.BZComment as TRemark,p.CreateUserID as TCreateUserId,p.CreateTime as TCreateTime," +
            "p.ModifyUserID as TUpdateUserId,p.ModifyTime as TUpdateTime,p.Sales as TValue1,p.QtySum as TValue2,p.Pathings as TPath FROM t_PType p " +
           " WHERE {0}) A ) T where T.RowNumber > {1} and T.RowNumber <= {2} ORDER BY T.TOrder ",strwhere,page,(page + pagesize)));
            return SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }

        public override int SaveLatLong(string Lat, string Long, string typeid, string DBName)
        {
            // The update runs first; when it affects no row, a new row is inserted with only the
            // id, the coordinates and the local timestamp, as a second separate statement.
            string sql = "UPDATE T_PType SET Longitude='"+ EscapeSqlLiteral(Long) + "', Latitude='"+ EscapeSqlLiteral(Lat) + "', ModifyTime='"+ DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' WHERE PTypeID='"+ EscapeSqlLiteral(typeid) + "'";
            int iss = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
            if(iss==0)
            {
                sql = "INSERT INTO T_PType (PTypeID,Longitude,Latitude,ModifyTime)VALUES('" + EscapeSqlLiteral(typeid) + "','" + EscapeSqlLiteral(Long) + "','" + EscapeSqlLiteral(Lat) + "','" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "')";
                iss= SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
            }
            return iss;
        }

        /// <summary>
        /// 获取所有往来单位，返回树形
        /// </summary>
        /// <returns></returns>
        public override DataTable GetRALMEVELCustomersTreeList(string DBName)
        {
            // Reads t_class rather than t_PType and returns flat rows with TID and TPareTID, so a
            // caller can link them into a tree; IsStop=0 rows only, ordered by TOrder.
            StringBuilder sb = new StringBuilder();
            sb.Append(" select m.MTypeID as TID,m.MName as TName,m.ParentId as TPareTID,m.IsStop as TStatus,m.Level as TLevel,m.SortNumber as TOrder,t.Number as TBTypeID,m.ImageAddress as TImg,m.BZComment as TRemark,m.CreateTime as TCreateTime from t_class m left join t_Attribute t on m.AttributeID=t.ID  where m.IsStop=0 order by TOrder");
            return SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }

        public override int GetAddressResolution(string btypeid, string Longitude, string Latitude, string DBName)
        {
            // Always inserts and never checks whether the id exists; isResolutionAddress and
            // UpdateResolutionAddress let a caller choose between insert and update.
            StringBuilder sbinsert = new StringBuilder();
            sbinsert.Append("Insert Into T_PType(PTypeID,Longitude,Latitude,ModifyTime)");
            sbinsert.Append("values('"+ EscapeSqlLiteral(btypeid) + "','"+ EscapeSqlLiteral(Longitude) + "','" + EscapeSqlLiteral(Latitude) + "','" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "')");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sbinsert.ToString());
        }

        public override int UpdateResolutionAddress(string btypeid, string Longitude, string Latitude, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // Returns the number of rows changed, which is 0 when no row has this PTypeID.
            sb.Append("Update T_PType SET Latitude = '" + EscapeSqlLiteral(Latitude) + "',Longitude='" + EscapeSqlLiteral(Longitude) + "', ModifyTime='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' where PTypeID = '" + EscapeSqlLiteral(btypeid) + "'");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
        }
        public override int isResolutionAddress(string btypeid, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // Returns how many T_PType rows carry this id, 0 when none.
            sb.Append(string.Format("SELECT * FROM T_PType where PTypeID='{0}'", EscapeSqlLiteral(btypeid)));
            DataTable dataTable = new DataTable();
           dataTable = SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
            if (dataTable.Rows.Count >0)
            {
                return dataTable.Rows.Count;
            }
            return 0;
        }

        public override int SaveStockStandard(string value1, string value2, string typeid, string DBName)
        {
            // One batch does the upsert in a single round trip: if the id exists StockMax and
            // Reorder are updated, otherwise a row is inserted; value1 goes to StockMax and value2
            // to Reorder.
            string sql = string.Format("IF EXISTS (SELECT PTypeID FROM T_PType WHERE PTypeID = '{0}') UPDATE T_PType SET StockMax='{1}', Reorder='{2}' WHERE PTypeID = '{0}' ELSE ",EscapeSqlLiteral(typeid),EscapeSqlLiteral(value1),EscapeSqlLiteral(value2));
            // The first string ends with ELSE, so this INSERT has to be appended to complete the
            // IF statement.
            sql = sql + "INSERT INTO T_PType (PTypeID,StockMax,Reorder) VALUES ('" + EscapeSqlLiteral(typeid) + "','" + EscapeSqlLiteral(value1) + "','" + EscapeSqlLiteral(value2) + "')";
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
        }

        public override DataTable GetCommoditiesInfo(int page, int pagesize, ref int count, string parid, string typeid, string contion, string search, string DBName)
        {
            // The default filter uses unqualified column names and requires both ParentID and
            // PTypeID to match.
            string strwhere = "IsStop=0 AND ParentID='" + EscapeSqlLiteral(parid) + "' AND PTypeID='" + EscapeSqlLiteral(typeid) + "' ";
            string wh = contion;
            // Any contion other than null, empty or "-1" switches to the joined filter; the
            // contion value itself never enters the SQL.
            if (!string.IsNullOrEmpty(wh) && wh.ToString() != "-1")
            {
                strwhere = "p.IsStop=0 AND p.PTypeID='" + EscapeSqlLiteral(typeid) + "'"
                    + " and t.TypeID='" + EscapeSqlLiteral(typeid) + "'";
            }
            string strCount = string.Format("SELECT p.PTypeID FROM t_PType p left join t_Type t on p.PTypeID=t.TypeID where {0} ", strwhere);
            // The total comes from fetching every matching PTypeID and counting the rows in
            // memory, not from COUNT.
            count = SQLDBManger.getDbHelper(DBName).Query(strCount).Tables[0].Rows.Count;
            StringBuilder sbs = new StringBuilder();
            // TID here carries HelpCode, while TPareTId carries PTypeID; paging uses the same
            // offset window as GetCustomersInfo, ordered by SortNumber through TOrder.
            sbs.Append(string.Format(
                      "SELECT " +
                      "TID, TName, TImg , TOrder, TStatus, TContact, TTel, TMail, TRemark, TAddress, TCreateUserId, TCreateTime, TUpdateUserId, TUpdateTime,TValue1, TValue2,TBTypeID, TPareTId,TupStock,TParLastCode,TParLastName,TUnitName,TPrice1 FROM ( "
                       + "select *, ROW_NUMBER() OVER(ORDER BY TOrder) AS RowNumber from ("
                       + "SELECT p.HelpCode as TID,p.PName as TName,p.ImageAddress as TImg,PTypeID as TPareTId,p.SortNumber as TOrder,p.IsStop as TStatus,p.Contact as TContact,"
                       + "p.Tel as TTel,p.Email as TMail,p.BZComment as TRemark,p.PCAddress as TAddress,p.CreateUserID as TCreateUserId,"
                       + "p.CreateTime as TCreateTime,p.ModifyUserID as TUpdateUserId,p.ModifyTime as TUpdateTime,p.Sales as TValue1,"
                       + "p.QtySum as TValue2,p.AssistUnit as TBTypeID,p.AssistUnitRate as TupStock ,t.Number as TParLastCode,t.Name as TParLastName,ut.Name as TUnitName,t.Field6 as TPrice1"
                       + " FROM t_PType p left join t_Type t on p.PTypeID=t.TypeID inner join T_MeaUnit as ut on t.UnitGroupID=ut.Number WHERE {0})T) A where RowNumber>{1} and RowNumber <= {2} ",
                      strwhere, page, (page + pagesize)));
            return SQLDBManger.getDbHelper(DBName).Query(sbs.ToString()).Tables[0];
        }

        /// <summary>
        /// 获取所商品，返回树形
        /// </summary>
        /// <returns></returns>
        public override DataTable GetRALMEVELCommoditiesTreeList(string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // T_Type only supplies TBTypeID when both PTypeID and Code match, otherwise it is
            // NULL; with no ORDER BY, row order is left to the database.
            sb.Append("SELECT p.PTypeID AS TID, p.PName AS TName, p.ParentId AS TPareTId, p.IsStop AS TStatus, p.Level AS TLevel, p.SortNumber AS TOrder,"
                + "t.Number AS TBTypeID, p.ImageAddress AS TImg,  p.Contact AS TContact,"
                + "p.Tel AS TTel,p.Email AS TMail,p.BZComment AS TRemark, p.Pathings AS TAaddress,p.CreateTime AS TCreateTime  "
            + "FROM t_PType AS p LEFT JOIN  t_Type AS t ON p.PTypeID = t.TypeID AND p.Code = t.Number WHERE p.IsStop = 0 ");
            return SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }

        /// <summary>  
        /// 根据标签ID获取关联的名称
        /// </summary>  
        /// <param name="ptypeid">商品类型ID</param>  
        /// <returns></returns>  
        public override string GetTagsName(string ptypeid,string DBName)
        {
            StringBuilder sql = new StringBuilder();
            string tagsname = "";
            // Lists the tag names of every tag class linked to the type through T_PTagsType; a
            // link whose class has no tag still yields a row with a NULL name.
            sql.Append(string.Format("SELECT b.TagsName FROM T_PTagsType a LEFT JOIN T_PTags b ON a.ClassID = b.ClassID WHERE a.PTypeID = '{0}'", EscapeSqlLiteral(ptypeid)));
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sql.ToString()).Tables[0];
            if(dt.Rows.Count>0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Names are joined with a full-width comma, and TrimEnd drops only the last
                    // one: tags "A" and "B" give "A，B"; a NULL name becomes an empty piece, as
                    // DBNull.ToString returns an empty string.
                    tagsname = tagsname + dt.Rows[i]["TagsName"].ToString() + "，"; 
                }
            }
            return tagsname.ToString().TrimEnd('，');
        }

        /// <summary>  
        /// 返回标签分页数据 
        /// </summary>  
        /// <returns></returns>  
        public override DataTable GetTagsList(int page, int pagesize, ref int count, string strWhere,string DBName)
        {
            // strWhere is inserted as it stands after IsStop=0, so it must be empty or begin with
            // AND; the same text goes into both the count and the page query.
            string strCount = string.Format("SELECT count(*) FROM T_PTags where IsStop=0 {0}  ", strWhere);
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(strCount);
            StringBuilder sb = new StringBuilder();
            // Offset paging as in GetCustomersInfo, ordered by SortNumber.
            sb.Append(string.Format(
                      "SELECT ClassID,TagsNumber,TagsName,SortNumber,ImageAddress,ImageAddress,IsStop,Helpstr,Comment,CreateUserID ,CreateTime ,ModifyUserID ,ModifyTime FROM ( "
                       + "select *, ROW_NUMBER() OVER(ORDER BY SortNumber) AS RowNumber from ("
                       + "SELECT ClassID,TagsNumber,TagsName,SortNumber,ImageAddress,IsStop,Helpstr,Comment,CreateUserID ,CreateTime ,ModifyUserID ,ModifyTime FROM T_PTags where IsStop=0 {0})T) A where RowNumber>{1} and RowNumber <= {2} ",
                      strWhere, page, (page + pagesize)));
            return SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }

        /// <summary>  
        /// 判断标签编号是否存在
        /// </summary>  
        /// <returns></returns>  
        public override int TagsIsExitsts(string classname,string DBName)
        {
            StringBuilder sql = new StringBuilder();
            // classname is matched against TagsNumber, and only active tags are counted, so a
            // soft-deleted tag number reports 0.
            sql.Append(string.Format("SELECT * FROM T_PTags WHERE TagsNumber='{0}' and IsStop=0 ", EscapeSqlLiteral(classname)));
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sql.ToString()).Tables[0];
            return dt.Rows.Count;
        }

        /// <summary>  
        /// 新增或更新标签数据
        /// </summary>  
        /// <returns></returns>  
        public override int UpdateTags(string operation,string nub,string classname,string comment,string DBName)
        {
            // Only the exact value "regular" inserts a new tag; any other operation updates the
            // tag with TagsNumber nub.
            if (operation == "regular")
            {
                StringBuilder sbd = new StringBuilder();
                // New tags start active, and both timestamps come from the server clock through
                // getdate().
                sbd.Append("insert into T_PTags(TagsNumber,TagsName,Comment,IsStop,CreateTime,ModifyTime) values('" + EscapeSqlLiteral(nub) + "','" + EscapeSqlLiteral(classname) + "','" + EscapeSqlLiteral(comment) + "',0,getdate(),getdate())");
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sbd.ToString());
            }
            else
            {
                StringBuilder sb = new StringBuilder();
                // The update changes only the name and comment; ModifyTime is left as it was.
                sb.Append("update T_PTags set TagsName='" + EscapeSqlLiteral(classname) + "' ,Comment='" + EscapeSqlLiteral(comment) + "' where TagsNumber = '" + EscapeSqlLiteral(nub) + "'");
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
            }
        }

        /// <summary>  
        /// 删除标签数据
        /// </summary>  
        /// <returns></returns>  
        public override int DeleteTags(string nub,string DBName)
        {
            StringBuilder sql = new StringBuilder();
            // Soft delete: the tag is marked stopped and "0" is appended to its number, so "T01"
            // becomes "T010" and later lookups by the old number no longer match this row.
            sql.Append("UPDATE T_PTags set IsStop=1,TagsNumber='" + EscapeSqlLiteral(nub) + "0' WHERE TagsNumber ='" + EscapeSqlLiteral(nub) + "'");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql.ToString());
        }

        /// <summary>  
        /// 删除商品的标签关联
        /// </summary>  
        /// <returns></returns>  
        public override int DeleteRelationship(string ptypeid,string DBName)
        {
            StringBuilder sql = new StringBuilder();
            // Removes every tag link of the type, whatever its class.
            sql.Append(string.Format("DELETE FROM T_PTagsType WHERE PTypeID = '{0}'", EscapeSqlLiteral(ptypeid)));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql.ToString());
        }

        /// <summary>  
        /// 判断所选的标签是否已经关联了
        /// </summary>  
        /// <returns></returns>  
        public override int ExistsRelationship(string ptypeid,string classid,string DBName)
        {
            StringBuilder sql = new StringBuilder();
            // A result above 0 means the type is already linked to the class.
            sql.Append(string.Format("SELECT ID FROM T_PTagsType WHERE PTypeID ='{0}' AND ClassID = '{1}'",EscapeSqlLiteral(ptypeid),EscapeSqlLiteral(classid)));
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sql.ToString()).Tables[0];
            return dt.Rows.Count;
        }

        /// <summary>  
        /// 新建标签关联
        /// </summary>  
        /// <returns></returns>  
        public override int NewRelationship(string nub,string ptypeid,string classid,string DBName)
        {
            StringBuilder sql = new StringBuilder();
            // ID comes from NEWID() on the server; no duplicate check is done here, that is what
            // ExistsRelationship is for.
            sql.Append("INSERT INTO T_PTagsType" +
           " ( ID, TagsNumber,PTypeID,ClassID,CreateTime,ModifyTime )" +
            " VALUES" +
           " ( NEWID(),'" + EscapeSqlLiteral(nub) + "','" + EscapeSqlLiteral(ptypeid) + "','" + EscapeSqlLiteral(classid) + "',getdate(),getdate() )");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql.ToString());
        }

        /// <summary>
        /// Builds an IN list from a comma-separated string: each item is trimmed, and if it is
        /// wrapped in single quotes those are removed and doubled quotes inside are collapsed to
        /// one; the result is then passed through EscapeSqlLiteral and rewrapped in quotes. For " A
        /// , 'B' " the items become A and B, each escaped and quoted and joined with commas. A null
        /// input is treated as an empty string.
        /// </summary>
        private static string ToSqlInList(string values)
        {
            return string.Join(",", (values ?? "").Split(',')
                .Select(v => v.Trim())
                .Select(v => v.Length >= 2 && v.StartsWith("'") && v.EndsWith("'") ? v.Substring(1, v.Length - 2).Replace("''", "'") : v)
                .Select(v => "'" + EscapeSqlLiteral(v) + "'"));
        }
    }
}
