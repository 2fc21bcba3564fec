/*
 * Builds SQL statements as text and runs each one against the database that DBName selects,
 * through SQLDBManger.getDbHelper. The statements cover image rows and their tag links, client
 * records and coordinates, location tasks, inventory limits, category trees and tags. Each public
 * method stands alone: it assembles one or two statements, runs them, and returns a DataTable, an
 * affected-row count or a matched-row count. Numeric arguments pass through SqlNumber or
 * SqlNumberList. Text arguments pass through EscapeSqlText before they are wrapped in single
 * quotes. Paged readers fill the ref count first and then fetch one slice.
 */
using System;
using System.IO;
using System.Data;
using Model;
using System.Data.SQLite;
using DBUtility.DBManager;
using System.Text;
using System.Globalization;
using Newtonsoft.Json.Linq;
namespace DBUtility.WEBEditionName
{
    /// <summary>
    /// 前屏v4.0建库方法实现
    /// </summary>
    public partial class CustomerDataProvider : BaseWEBEditionName
    {
        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal, for example
        /// O'Brien becomes O''Brien. A null input returns null, and string concatenation then
        /// writes it as empty text.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Trims the input and accepts only an optional leading sign, digits and a decimal point in
        /// invariant culture. So " -12.5 " returns "-12.5", while "1,000", "1e3", an empty string
        /// or null throw ArgumentException. The trimmed text itself is returned, not a reformatted
        /// decimal.
        /// </summary>
        private static string SqlNumber(string value)
        {
            string text = value == null ? "" : value.Trim();
            decimal number;
            if (!decimal.TryParse(text, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out number))
            {
                throw new ArgumentException("Value must be numeric.", "value");
            }
            return text;
        }

        /// <summary>
        /// Splits a comma list and checks each item with SqlNumber, so "3, 7" becomes "3,7". Null
        /// or blank input returns an empty string. One bad item, including the empty item in
        /// "3,,7", throws for the whole list.
        /// </summary>
        private static string SqlNumberList(string value)
        {
            if (value == null || value.Trim() == "")
            {
                return "";
            }
            string[] parts = value.Split(',');
            for (int n = 0; n < parts.Length; n++)
            {
                parts[n] = SqlNumber(parts[n]);
            }
            return string.Join(",", parts);
        }

        public override DataTable GetWallShowPhotoes(string numcount, string ptypeid, string DBName)
        {
            StringBuilder str2 = new StringBuilder();
            // With a blank ptypeid no filter is added and every Images row is returned. Otherwise
            // only the rowids found through the tag links for that classid are kept, newest link
            // first, capped at numcount. So numcount is checked only on this branch.
            if (ptypeid.ToString().Trim() != "")
            {
                str2.Append(@" and rowid IN(SELECT B.rowid  from ImagesAndTags A inner join Images B on A.ImageId=B.ID 
                    where classid=" + SqlNumber(ptypeid) + " order by A.rowid desc limit " + SqlNumber(numcount) + ")");
            }
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select ID,Datas,TIME from Images   where 1=1");
            strSql.Append(str2);

            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        public override int InsertImages(string typeid, string DBName)
        {
            StringBuilder str = new StringBuilder();
            // Grouping by one validated classid leaves dt with at most one row.
            str.Append(@"select classid from ImagesAndTags where classid=" + SqlNumber(typeid) + " group by classid");
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(str.ToString()).Tables[0];
            int i = 0;
            int o = 0;
            if (dt.Rows.Count > 0)
            {
                for (int k = 0; k < dt.Rows.Count; k++)
                {
                    string id = dt.Rows[k]["classid"].ToString();
                    StringBuilder str2 = new StringBuilder();
                    str2.Append(@"select ImageId,classid from ImagesAndTags where classid=" + id + "");
                    DataTable dt2 = SQLDBManger.getDbHelper(DBName).Query(str2.ToString()).Tables[0];
                    if (dt2 != null && dt2.Rows.Count != 0)
                    {

                        for (int j = 0; j < dt2.Rows.Count; j++)
                        {
                            object imagesdata = dt2.Rows[j]["ImageId"];
                            byte[] mybyte = imagesdata as byte[];
                            // Only link rows whose ImageId column comes back as a byte array are
                            // written; all other rows are skipped.
                            if (imagesdata == DBNull.Value || mybyte == null) continue;
                            // TIME gets the 1-based position of the row in dt2, so the third link
                            // row is written with TIME 3. Skipped rows still use up a position.
                            o = j;
                            o = o + 1;
                            Stream stream = new MemoryStream(mybyte, 0, mybyte.Length, true);
                            StringBuilder str3 = new StringBuilder();
                            str3.AppendFormat("insert into Images(ID,Datas,TIME,[key]) values({0},?,{1},0)", dt2.Rows[j]["classid"].ToString(), o);
                            // The bytes bind to the ? placeholder as Datas, and ID is set to the
                            // classid. i keeps only the result of the last Write, or 0 when
                            // nothing was written.
                            i = SQLDBManger.getDbHelper(DBName).Write(str3.ToString(), mybyte);
                        }
                    }
                }

            }
            return i;
        }

        public override DataTable GetUnitName(string typeid, string DBName)
        {
            string str1 = string.Format(@"select creator  from ProductUnits where  typeid={0}", SqlNumber(typeid));
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(str1).Tables[0];
            return dt;
        }

        public override DataTable GetCustomersInfo(int page, int pagesize, ref int count, string typeid, string leveal, string DBName)
        {
            string typeNumber = SqlNumber(typeid);
            // Filters clients by ztidend. When leveal is non-empty, a second condition matches
            // CBILLTYPEID exactly.
            string str = @"select * from ClientInfo where ztidend=" + typeNumber + " ";
            if (!string.IsNullOrEmpty(leveal) && leveal != "")
            {
                str = @"select * from ClientInfo where ztidend=" + typeNumber + " and CBILLTYPEID='" + EscapeSqlText(leveal) + "'";
            }

            string strC = string.Format(@"SELECT count(*) as number  from ({0}) c", str);
            // count gets the total number of matching rows before paging is applied.
            count = int.Parse(SQLDBManger.getDbHelper(DBName).GetFirstCell(strC).ToString());
            StringBuilder strSql = new StringBuilder();
            // page goes straight into offset and pagesize into limit. So page=20 and pagesize=10
            // return rows 21 to 30 of the unsorted filtered set. ORDER BY name desc sorts only
            // within that slice.
            strSql.Append(string.Format(@"select ID,pid,name,phone1,address1,creator,modifiedtime,isover,areainfo,UnitInfo,ztidend,rowid from (
                        select    *   from  ({0}) limit {2} offset {1}   )A ORDER BY name desc", str, page, pagesize));
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
        #region 经纬度保存
        public override int SaveLatLong(string Lat, string Long, string typeid, string DBName)
        {
            // Tries an update by id compared as text. If no row changes, it inserts a new
            // ClientInfo row with state 3016 and isover 1. It returns the count from whichever
            // statement ran last. Both timestamps use local time in yyyy-MM-dd HH:mm:ss form.
            string strSql = "update ClientInfo set Longitude='" + EscapeSqlText(Long) + "',Latitude='" + EscapeSqlText(Lat) + "',ModifiedTime='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' where id='" + EscapeSqlText(typeid) + "'";
            int i = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql);
            if (i == 0)
            {
                string str2 = "insert into ClientInfo(id,Longitude,Latitude,ModifiedTime,state,isover) values('" + EscapeSqlText(typeid) + "','" + EscapeSqlText(Long) + "','" + EscapeSqlText(Lat) + "','" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "',3016,1)";
                i = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(str2);
            }
            return i;
        }
        #endregion

        #region 往来客户
        public override DataTable GetRALMEVELCustomersTreeList(string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Returns active category rows of types 10004 and 10005, only down to level 2, in
            // pnumber order so that parents list before their children.
            strSql.Append(@"SELECT  ID, FDEFINE2, NAME, DISPLAYNAME, PID, isParent, CBILLTYPEID, PNUMBER, FNUMBER, creator, modifiedTime, searchKeywords from ClassTypeAll where (TYPEID = 10004 or TYPEID = 10005) AND  isover = 1
                          and level<=2 ORDER BY pnumber");

            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
        #endregion

        #region  更新地址解析
        /// <summary>
        /// 更新地址解析
        /// </summary>
        public override int GetAddressResolution(string btypeid, string Longitude, string Latitude, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Inserts a new BDLocationTask row with state 210 and isover 0, whatever the method
            // name suggests. isResolutionAddress can tell a caller whether this insert or
            // UpdateResolutionAddress applies to an ID.
            strSql.Append(@"INSERT INTO BDLocationTask (ID,Longitude ,Latitude,ModifiedTime,state,isover) values (" + SqlNumber(btypeid) + ",'" + EscapeSqlText(Longitude) + "','" + EscapeSqlText(Latitude) + "','" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "',210,0)");

            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }


        public override int UpdateResolutionAddress(string btypeid, string Longitude, string Latitude, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Changes only the coordinates and ModifiedTime; state and isover keep their values.
            // Returns 0 when no task has that ID.
            strSql.Append(@"UPDATE BDLocationTask SET Latitude='" + EscapeSqlText(Latitude) + "',Longitude='" + EscapeSqlText(Longitude) + "',ModifiedTime='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' WHERE ID=" + SqlNumber(btypeid) + "");

            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        public override int isResolutionAddress(string btypeid, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(@"" + "select ID from BDLocationTask where ID=" + SqlNumber(btypeid) + "");

            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
            // The row count doubles as an existence flag: 0 means no task has this ID yet.
            return dt.Rows.Count;
        }
        #endregion

        #region  更新保存库存上下限
        public override int SaveStockStandard(string value1, string value2, string typeid, string DBName)
        {
            string strSql = "update Inventories set FMaxInvAmount=@maxAmount,FMinInvAmount=@minAmount where ID=@id";
            int i = SQLDBManger.getDbHelper(DBName).ExecuteSql(strSql, new System.Data.SqlClient.SqlParameter("@maxAmount", value1), new System.Data.SqlClient.SqlParameter("@minAmount", value2), new System.Data.SqlClient.SqlParameter("@id", typeid));
            // When the update reports zero rows, all three values are inserted as quoted text
            // instead.
            if (i == 0)
            {
                strSql = "insert into Inventories(ID,FMaxInvAmount,FMinInvAmount) values('" + EscapeSqlText(typeid) + "','" + EscapeSqlText(value1) + "','" + EscapeSqlText(value2) + "')";
                i = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql);
            }
            return i;
        }
        #endregion

        public override DataTable GetCommoditiesInfo(int page, int pagesize, ref int count, string parid, string typeid, string contion, string search, string DBName)
        {
            string typeNumber = SqlNumber(typeid);
            // Filters inventory by parent pid and ztidend. condition adds an fstatus match only
            // when it is non-empty and not "0", so "0" means no status filter.
            string str = @"select * from Inventories where pid='" + EscapeSqlText(parid) + "' and ztidend=" + typeNumber + "";
            string condition = contion;
            if (!string.IsNullOrEmpty(condition) && condition != "0")
            {

                str = @"select * from Inventories where pid='" + EscapeSqlText(parid) + "' and ztidend=" + typeNumber + " and fstatus='" + EscapeSqlText(condition) + "' ";
            }

            string strC = string.Format(@"SELECT * FROM ({0}) c", str);
            // The total is found by fetching every matching row and counting them, not by
            // count(*).
            count = SQLDBManger.getDbHelper(DBName).Query(strC).Tables[0].Rows.Count;
            StringBuilder strSql = new StringBuilder();
            // Uses the same direct offset rule as GetCustomersInfo, but there is no ORDER BY, so
            // row order within the page is whatever the database returns.
            strSql.Append(string.Format(@"select rowid,ID,pid,name,creator,status,mainclsarea,price,isover from (
                        select    *   from  ({0}) limit {2} offset {1}   )  ", str, page, pagesize));
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }


        #region 商品往来
        public override DataTable GetRALMEVELCommoditiesTreeList(string DBName)
        {

            StringBuilder strSql = new StringBuilder();
            // Returns active type 10003 rows down to level 3, one level deeper than the customer
            // tree, ordered by pnumber.
            strSql.Append(@"SELECT  ID, FDEFINE2, NAME, DISPLAYNAME, PID, isParent, CBILLTYPEID, PNUMBER, FNUMBER, creator, modifiedTime, searchKeywords from ClassTypeAll where TYPEID = 10003   AND   isover = 1
                    and level<=3 ORDER BY pnumber  ");


            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        #endregion

        #region 标签管理

        public override string GetTagsName(string ptypeid, string DBName)
        {
            StringBuilder str2 = new StringBuilder();
            string idstr = "";
            str2.Append(@"select Name,DisplayName from ClassTypeAll where ID in(" + SqlNumberList(ptypeid) + ")");
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(str2.ToString()).Tables[0];
            if (dt.Rows.Count > 0)
            {
                for (int k = 0; k < dt.Rows.Count; k++)
                {
                    // Joins the names with full-width commas, and the trailing one is trimmed on
                    // return. For two matching rows named A and B the result is "A，B". When no ids
                    // match, the result is an empty string.
                    idstr = String.Concat(idstr, dt.Rows[k]["Name"].ToString(), "，");
                }
            }
            return idstr.TrimEnd('，');
        }

        public override DataTable GetTagsList(int page, int pagesize, ref int count, string strWhere, string DBName)
        {
            // strWhere goes in unchanged, so it must be valid in both queries. Here it can refer
            // to ClassTypeAll as c and AssistTypeText as T.
            string strC = string.Format(@"SELECT count(*) as number FROM ClassTypeAll c, AssistTypeText T where  {0}", strWhere);
            count = Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(strC));
            StringBuilder strSql = new StringBuilder();
            // Paging runs on ClassTypeAll before the join on C.ID=T.ClassID. A page can therefore
            // hold fewer than pagesize rows when some classes have no AssistTypeText row.
            strSql.Append(string.Format(@"select ID, Name, creator, modifiedTime, searchKeywords, FDEFINE5 from (
                        SELECT C.ID, C.Name, C.creator, C.modifiedTime, C.searchKeywords, T.FDEFINE5 from 
                         (select * from  ClassTypeAll where {0}  limit {2} offset {1} ) C, AssistTypeText T where C.ID=T.ClassID      )A ORDER BY ID desc  ", strWhere, page, pagesize));
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }


        public override int TagsIsExitsts(string classname, string DBName)
        {
            StringBuilder str = new StringBuilder();
            // Counts tags whose Name matches exactly and whose displayname is 标签; a nonzero result
            // means the tag already exists.
            str.Append(@"select id from ClassTypeAll where  Name ='" + EscapeSqlText(classname) + "' and displayname='标签'");
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(str.ToString()).Tables[0];
            return dt.Rows.Count;
        }

        public override int UpdateTags(string operation, string nub, string classname, string comment, string DBName)
        {
            // Equals is case-sensitive, so only the exact string "Modify" takes the insert path.
            // Every other value takes the update path, and a null operation throws
            // NullReferenceException.
            if (operation.Equals("Modify"))
            {
                StringBuilder str = new StringBuilder();
                str.Append(@"insert into AssistTypeText(ClassID,FDEFINE2,FDEFINE3) values('" + EscapeSqlText(nub) + "','" + EscapeSqlText(classname) + "','" + EscapeSqlText(comment) + "')");
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(str.ToString());
            }
            else
            {
                StringBuilder str = new StringBuilder();
                // Besides name and keywords, the update writes a fixed creator text and a fixed
                // modifiedTime string, not the current time.
                str.Append(@"update ClassTypeAll set Name='" + EscapeSqlText(classname) + "',SearchKeywords='" + EscapeSqlText(comment) + "',creator='操作员',modifiedTime='2015-10-10 10：23：15' where id=" + SqlNumber(nub) + "");
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(str.ToString());
            }
        }

        public override int DeleteTags(string nub, string DBName)
        {
            StringBuilder str = new StringBuilder();
            string id = SqlNumber(nub);
            // Two statements in one string: dependent AssistTypeText rows are deleted first, then
            // the ClassTypeAll row itself.
            str.Append(@"delete from AssistTypeText where ClassID in(select ID from ClassTypeAll where ID=" + id + ");delete from ClassTypeAll where ID=" + id + "");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(str.ToString());
        }

        public override int DeleteRelationship(string ptypeid, string DBName)
        {
            StringBuilder str = new StringBuilder();
            // Removes every image link for this class id, with the id compared as quoted text.
            str.Append(@"delete from ImagesAndTags where ClassID ='" + EscapeSqlText(ptypeid) + "'");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(str.ToString());
        }

        public override int ExistsRelationship(string ptypeid, string classid, string DBName)
        {
            StringBuilder str2 = new StringBuilder();
            // Returns how many links exist for this image and class pair, so 0 means that
            // NewRelationship has not yet linked them.
            str2.Append(@"select id from ImagesAndTags where imageid=" + SqlNumber(ptypeid) + " and ClassID=" + SqlNumber(classid) + "");
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(str2.ToString()).Tables[0];
            return dt.Rows.Count;
        }

        public override int NewRelationship(string nub, string ptypeid, string classid, string DBName)
        {
            StringBuilder str3 = new StringBuilder();
            // Writes the link id, image id and class id as quoted text values.
            str3.Append(@"insert into ImagesAndTags(id,imageid,ClassID) values('" + EscapeSqlText(nub) + "','" + EscapeSqlText(ptypeid) + "','" + EscapeSqlText(classid) + "')");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(str3.ToString());
        }

        #endregion

    }
}
