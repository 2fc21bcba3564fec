/*
 * Data access for one ERP database edition: each override builds a SQL string, runs it through the
 * helper that SQLDBManger.getDbHelper returns for the given DBName, and hands back a DataTable, a
 * row count or an affected-row count. Caller values are not bound as parameters. They are spliced
 * into the SQL text through two local helpers: EscapeSqlText doubles single quotes, and
 * SqlNumberOrText emits either a plain number or a quoted literal. The exception is InsertImages,
 * which passes its blob through Write. The paged readers share one shape: a count query over a
 * base select, then a row_number() window over the same select.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using System.Globalization;
using DBUtility.DBManager;

namespace DBUtility.WEBEditionName
{
    public partial class ERPA8Lorlania : BaseWEBEditionName
    {
        /// <summary>
        /// Doubles every single quote so the value can sit inside a '...' literal; for example
        /// O'Neil becomes O''Neil. Null is passed through as null.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Turns a caller string into a SQL literal: numbers go out bare, anything else goes out as
        /// an escaped quoted string.
        /// </summary>
        private static string SqlNumberOrText(string value)
        {
            decimal number;
            // NumberStyles.Float accepts surrounding spaces, a sign, a decimal point and an
            // exponent, but not thousands separators. So " -1.5e2 " parses, while "1,000" falls
            // through to the text branch.
            if (decimal.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                // Invariant formatting keeps a '.' decimal separator whatever the server culture
                // is. For example, "007" is emitted as 7.
                return number.ToString(CultureInfo.InvariantCulture);
            }
            // Null becomes an empty text here, but value itself stays null, and the final
            // concatenation then yields ''.
            string text = value == null ? "" : value.Trim();
            // A value that already arrives quoted has one outer pair stripped and its doubled
            // quotes undone before it is escaped again. This means 'O''Neil' and O'Neil both end
            // up as 'O''Neil', not as a quote-wrapped literal. Unquoted text keeps its original
            // untrimmed form.
            if (text.Length > 1 && text.StartsWith("'") && text.EndsWith("'"))
            {
                value = text.Substring(1, text.Length - 2).Replace("''", "'");
            }
            return "'" + EscapeSqlText(value) + "'";
        }

        /// <summary>
        /// Returns the accessory objects attached to items whose property appears in the link-type
        /// and property tables. When ptypeid is non-blank, the match narrows to mold 5, the listed
        /// properties and aa.Total equal to numcount.
        /// </summary>
        public override DataTable GetWallShowPhotoes(string numcount, string ptypeid, string DBName)
        {
            StringBuilder strSql1 = new StringBuilder();
            // A null ptypeid throws here. A blank one skips the extra filter, so numcount is then
            // ignored.
            if (ptypeid.ToString().Trim() != "")
            {
                strSql1.Append("and mold=5 and ( property in (" + ToSqlInList(ptypeid) + ")) and aa.Total=" + SqlNumberOrText(numcount) + "  ");
            }
            StringBuilder strSql = new StringBuilder();
            // The inner select joins a to b, ordered by fullname through "top 100 percent".
            // strSql1 is spliced in right after "a.linktypeid is not null", so it must begin with
            // "and" or be empty.
            strSql.Append("select * from t_AccessoryObject where StoreID in (select ItemNumber from t_Items where ItemID in (select ItemID from t_itemlinktype where Linktypeid in( select a.linktypeid from   (select ptypeid,numbering,linktypeid from t_Propertyinformation where  numbering=(select Property from t_Items where ItemID=t_itemlinktype.ItemID ) ) as a left join (select top 100 percent numbering,ptypeid,depth  from t_Propertyinformation order by fullname) b on a.ptypeid=b.ptypeid where a.linktypeid is not null " + strSql1 + "  ))) ");
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
        /// <summary>
        /// Rewrites each accessory blob of the item's store back onto the t_AccessoryObject row
        /// whose Total equals its 1-based position in the read order.
        /// </summary>
        public override int InsertImages(string typeid, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select storeid from t_items where itemid=" + SqlNumberOrText(typeid) + " ");
            DataTable IDtab = SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
            int count = 0;
            // No matching item leaves count at 0.
            if (IDtab.Rows.Count > 0)
            {
                int iy = 0;
                for (int a = 0; a < IDtab.Rows.Count; a++)
                {
                    string Store = IDtab.Rows[a]["StoreID"].ToString();
                    StringBuilder strSql1 = new StringBuilder();
                    strSql1.Append("select StoreID,Content from t_AccessoryObject where StoreID='" + EscapeSqlText(Store) + "' ");
                    DataTable contenttab = SQLDBManger.getDbHelper(DBName).Query(strSql1.ToString()).Tables[0];
                    if (contenttab != null && contenttab.Rows.Count != 0)
                    {
                        for (int j = 0; j < contenttab.Rows.Count; j++)
                        {
                            // The cast requires Content to hold bytes; a DBNull value makes it
                            // throw InvalidCastException.
                            object obj1 = contenttab.Rows[j]["Content"];
                            byte[] mybyte = (byte[])obj1;
                            // iy is the row's position plus one. For example, the third row read
                            // (j=2) is written to the row with Total=3.
                            iy = j;
                            iy = iy + 1;

                            StringBuilder strSql2 = new StringBuilder();
                            strSql2.Append("update t_AccessoryObject set Content=@Content where StoreID='" + EscapeSqlText(contenttab.Rows[j]["StoreID"].ToString()) + "' and Total=" + iy + " ");
                            // count is overwritten on each pass, so the method returns only the
                            // last Write's result.
                            count = SQLDBManger.getDbHelper(DBName).Write(strSql2.ToString(), mybyte);
                        }
                    }
                }
            }
            return count;
        }
        /// <summary>
        /// Lists LinktypeId and property Name pairs for one item by matching property numbering to
        /// link-type numbering.
        /// </summary>
        public override DataTable GetUnitName(string typeid, string DBName)
        {
            // Because the filter is on L.itemId, a property without a link row is dropped, even
            // though the join is a left join.
            string sql = string.Format(@"select L.LinktypeId, P.Name  from [t_PropertyInformation] as P left join t_LinkType as L on L.Numbering=p.Numbering where L.itemId={0}", SqlNumberOrText(typeid));
            DataTable InfoList = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            return InfoList;
        }

        //获取客户信息
        public override DataTable GetCustomersInfo(int page, int pagesize, ref int count, string typeid, string leveal, string DBName)
        {
            // Base query: all items of the given type, with their property name attached when a
            // property row shares both the type and the numbering.
            string ss = @"select ItemID,p.Numbering,p.Name as pName,t_items.Remark,t_items.remark1,t_items.Brief,t_Items.ShortName,t_Items.ItemNumber,
t_Items.Abbreviation,t_Items.ClassName,t_Items.StopOut,t_Items.StopIn,t_Items.FullName,t_Items.Name,t_Items.Tel,t_Items.Fax 
from t_items 
left join [t_PropertyInformation] as p on  p.ptypeid=t_items.itemtype and  p.Numbering= t_items.Property
where t_items.ItemType=" + SqlNumberOrText(typeid) + " ";
            // A null, empty or "not" leveal keeps the base query. Any other value is treated as a
            // depth level.
            if (!string.IsNullOrEmpty(leveal))
            {
                if (leveal != "not")
                {
                    // Keeps rows at depth leveal+1 or at depth 99. For example, leveal "1"
                    // produces "depth in(1+1,99)", which matches depth 2 or 99.
                    ss = @"select * from( select ItemID,p.Numbering,p.Depth,p.Name as pName,t_items.Remark,t_items.remark1,t_items.Brief,t_Items.ShortName,t_Items.ItemNumber,
t_Items.Abbreviation,t_Items.ClassName,t_Items.StopOut,t_Items.StopIn,t_Items.FullName,t_Items.Name,t_Items.Tel,t_Items.Fax 
from t_items 
left join [t_PropertyInformation] as p on  p.ptypeid=t_items.itemtype and  p.Numbering= t_items.Property
where t_items.ItemType=" + SqlNumberOrText(typeid) + " ) as a where depth in(" + SqlNumberOrText(leveal) + "+1,99) ";
                }
            }
            string strsql = string.Format(@"select count(1) from ({0}) as a", ss);
            // The total is counted by the server over the same select that is paged below. The
            // cast assumes GetFirstCell returns a boxed int.
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(strsql);
            StringBuilder strSql = new StringBuilder();
            // page is a row offset, not a page index. For example, page=20 and pagesize=10 return
            // rows 21 through 30 in ItemNumber order.
            strSql.Append(string.Format(@"select * from(select row_number() over( order by ItemNumber ) as row_number,* from
( {0}) as a) as q where row_number between {1} and {2}  ", ss, page + 1, page + pagesize));
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// Upserts the coordinate record for a type. It first updates the ClassName 8 rows of that
        /// type. If none were changed, it inserts a new ClassName 8 row with Property 0. Both paths
        /// stamp cTime with the server's local time.
        /// </summary>
        public override int SaveLatLong(string Lat, string Long, string typeid, string DBName)
        {
            string strSql = "update t_items set Longitude=" + SqlNumberOrText(Long) + ",Latitude=" + SqlNumberOrText(Lat) + ",cTime='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' where ClassName=8 and ItemType=" + SqlNumberOrText(typeid) + " ";
            int sql = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql);
            // Zero affected rows is the only signal for the insert, so two callers racing here
            // could both insert.
            if (sql == 0)
            {
                string Array = "insert into t_items(ItemType,Property,Longitude,Latitude,Name,ClassName,cTime)values (" + SqlNumberOrText(typeid) + ",0," + SqlNumberOrText(Long) + "," + SqlNumberOrText(Lat) + ",'定位',8,'" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "')";
                sql = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(Array);
            }
            return sql;
        }

        /// <summary>
        /// Reads the first levels (depth below 3) of the property tree for ItemClass 6 and 10.
        /// </summary>
        public override DataTable GetRALMEVELCustomersTreeList(string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("Select Numbering,Name,ptypeid,ItemClass,Depth from [t_PropertyInformation] where ItemClass in (6,10) and Depth<3 ");
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// Adds a link row for the item. Longitude is stored in Region and Latitude in Numbering,
        /// and UpdateResolutionAddress uses the same mapping.
        /// </summary>
        public override int GetAddressResolution(string btypeid, string Longitude, string Latitude, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("insert into t_ItemLinkType (");
            strSql.Append("ItemID,Region,Numbering,cTime");
            strSql.Append(")values(");
            strSql.Append("" + SqlNumberOrText(btypeid) + "," + SqlNumberOrText(Longitude) + "," + SqlNumberOrText(Latitude) + ",'" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "'");
            strSql.Append(")");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        /// <summary>
        /// Overwrites every link row of the item with new coordinates, using the same
        /// Region/Numbering mapping as the insert.
        /// </summary>
        public override int UpdateResolutionAddress(string btypeid, string Longitude, string Latitude, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("update t_ItemLinkType set");
            strSql.Append(" Numbering=" + SqlNumberOrText(Latitude) + ",");
            strSql.Append(" Region=" + SqlNumberOrText(Longitude) + ",");
            strSql.Append("cTime='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "'");
            strSql.Append(" where ItemID=" + SqlNumberOrText(btypeid) + " ");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        /// <summary>
        /// Returns how many link rows the item already has. Zero means the insert form applies, and
        /// more than zero means the update form does.
        /// </summary>
        public override int isResolutionAddress(string btypeid, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select ItemID from t_itemlinktype where ItemID=" + SqlNumberOrText(btypeid) + " ");
            DataTable rowsCount = SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
            return rowsCount.Rows.Count;
        }
        /// <summary>
        /// Sends a two-statement batch: a select of existing link rows for the item, then an insert
        /// of (typeid, value1, value2). This method does not read the select's result, and the
        /// insert runs whether or not the select finds a row.
        /// </summary>
        public override int SaveStockStandard(string value1, string value2, string typeid, string DBName)
        {
            string strSql = string.Format(@"select ItemID from [t_ItemLinkType] where ItemID={0}", SqlNumberOrText(typeid));
            strSql += " insert into t_ItemLinkType (ItemID,Linktypeid,Numbering) values (";
            strSql += SqlNumberOrText(typeid) + ",";
            strSql += SqlNumberOrText(value1) + ",";
            strSql += SqlNumberOrText(value2) + ");";
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql);
        }
        ////获取商品信息
        public override DataTable GetCommoditiesInfo(int page, int pagesize, ref int count, string parid, string typeid, string contion, string search, string DBName)
        {
            // Default query: the items of the given type. parid only selects which property rows
            // join in, and it does not filter items.
            string sql = string.Format(@"select ItemID,t_Items.Property,t_Items.Remark,t_Items.remark1,t_Items.Brief,ShortName,ItemNumber,Abbreviation,ClassName,StopOut,StopIn,FullName,Name from t_items 
left join t_itemlinktype on t_itemlinktype.itemid= t_items.itemid
left join [t_PropertyInformation] as p on  p.ptypeid={0} and  p.Numbering= t_items.Property
where t_items.itemtype={1}", SqlNumberOrText(parid), SqlNumberOrText(typeid));
            string strWhere = contion;
            if (!string.IsNullOrEmpty(strWhere))
            {
                // Any other non-empty contion switches to items that have a live supplier price
                // (DeleteTime null) for this type. The text of contion itself never enters the
                // SQL.
                if (strWhere != "not")
                {
                    sql = string.Format(@"select distinct t_Items.ItemID,t_Items.Property,t_Items.Remark,t_Items.remark1,t_Items.Brief,ShortName,ItemNumber,Abbreviation,ClassName,StopOut,StopIn,FullName,Name from t_items  
left join t_itemlinktype on t_itemlinktype.itemid= t_items.itemid  
INNER JOIN (SELECT ItemBarCode,Price,ItemID,UnitID,Vipprice,Vipprice1,Vipprice2,Vipprice3,Vipprice4,Vipprice5,Vipprice6,Vipprice7,Vipprice8,Vipprice9,Vipprice10,DeleteTime  FROM [t_SupplierUnitPrice] where TypeID={0} and DeleteTime is null ) as e on e.ItemID=t_Items.ItemID
where t_items.itemtype={1} ", SqlNumberOrText(typeid), SqlNumberOrText(typeid));

                }
            }
            // The count is taken on the client: it is the number of distinct (ItemID, Name) pairs.
            // The joins can repeat an item, so this count can differ from the number of rows the
            // paged query numbers.
            string sq = string.Format(@"select distinct ItemID, Name from ({0}) as a", sql);
            DataTable InfoL = SQLDBManger.getDbHelper(DBName).Query(sq).Tables[0];
            count = InfoL.Rows.Count;
            StringBuilder strSql = new StringBuilder();
            // Same offset paging as GetCustomersInfo: rows page+1 through page+pagesize, in
            // ItemNumber order.
            strSql.Append(string.Format(@"select * from(select row_number() over( order by ItemNumber ) as row_number,* from
 ({0}) as a) as q where row_number between {1} and {2}  ", sql, page + 1, page + pagesize));
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// Reads the first levels (depth below 3) of the property tree for ItemClass 4.
        /// </summary>
        public override DataTable GetRALMEVELCommoditiesTreeList(string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("Select Numbering,Name,ptypeid,ItemClass,Depth from [t_PropertyInformation] where ItemClass=4 and Depth<3 ");
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
        /// <summary>
        /// Joins the Name of every Property row under ptypeid into one string, with each name
        /// followed by ",". No rows gives an empty string.
        /// </summary>
        public override string GetTagsName(string ptypeid, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            string itemlevelname = "";
            strSql.Append("select * from Property where ptypeid=" + SqlNumberOrText(ptypeid) + " ");
            DataTable list = SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
            if (list.Rows.Count > 0)
            {
                for (int i = 0; i < list.Rows.Count; i++)
                {
                    itemlevelname += string.Concat(list.Rows[i]["Name"].ToString(), ",");
                }
            }
            return itemlevelname.TrimEnd('，');
        }
        /// <summary>
        /// strWhere is appended verbatim after "ClassName=3". It must therefore be empty or begin
        /// with a connective such as "and", and the same text filters both the count and the page.
        /// </summary>
        public override DataTable GetTagsList(int page, int pagesize, ref int count, string strWhere, string DBName)
        {
            string strsql = string.Format(@"select count(1) from Property where ClassName=3 {0}", strWhere);
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(strsql);
            StringBuilder strSql = new StringBuilder();
            strSql.Append(string.Format(@"select * from( select row_number() over( order by Numbering) as row_number,* from
(select * from  Property where ClassName=3 {0}) as a) as q where row_number between {1} and {2}  ", strWhere, page + 1, page + pagesize));
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
        /// <summary>
        /// Counts tags (ClassName 3) whose Name equals classname exactly, so a result above zero
        /// means the name is taken.
        /// </summary>
        public override int TagsIsExitsts(string classname, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(string.Format(@"select Numbering from Property where ClassName=3 and Name='{0}'", EscapeSqlText(classname)));
            DataTable infoList = SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
            return infoList.Rows.Count;
        }
        /// <summary>
        /// "add" inserts a tag with Depth 8 and ClassName 3. Any other operation value updates the
        /// Name and Remark of the row whose Numbering equals nub.
        /// </summary>
        public override int UpdateTags(string operation, string nub, string classname, string comment, string DBName)
        {
            if (operation == "add")
            {
                StringBuilder strSql = new StringBuilder();
                strSql.Append("insert into Property (");
                strSql.Append("Numbering,Name,Remark,Depth,ClassName");
                strSql.Append(")values(");
                strSql.Append("'" + EscapeSqlText(nub) + "','" + EscapeSqlText(classname) + "','" + EscapeSqlText(comment) + "',8,3");
                strSql.Append(")");
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
            }
            else
            {
                StringBuilder strSql = new StringBuilder();
                strSql.Append("update Property set ");
                strSql.Append(" Name='" + EscapeSqlText(classname) + "',");
                strSql.Append(" Remark='" + EscapeSqlText(comment) + "'");
                strSql.Append(" where Numbering='" + EscapeSqlText(nub) + "' ");
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
            }
        }

        /// <summary>
        /// Deletes the tag with Numbering nub and every row whose Numbering starts with nub. In
        /// LIKE, any % or _ inside nub acts as a wildcard.
        /// </summary>
        public override int DeleteTags(string nub, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("delete Property");
            strSql.Append(" where Numbering='" + EscapeSqlText(nub) + "' or Numbering like '" + EscapeSqlText(nub) + "%' ");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        /// <summary>
        /// Removes every t_TagsList row for ptypeid, whatever its classid.
        /// </summary>
        public override int DeleteRelationship(string ptypeid, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("delete t_TagsList");
            strSql.Append(" where ptypeid=" + SqlNumberOrText(ptypeid) + " ");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        /// <summary>
        /// Counts t_TagsList rows for the (ptypeid, classid) pair. A non-zero result means the
        /// relationship already exists.
        /// </summary>
        public override int ExistsRelationship(string ptypeid, string classid, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select * from t_TagsList");
            strSql.Append(" where ptypeid=" + SqlNumberOrText(ptypeid) + " and classid=" + SqlNumberOrText(classid) + "");
            DataTable waresList = SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
            return waresList.Rows.Count;
        }

        /// <summary>
        /// Inserts one tag link. cTime is taken from the database server's clock through getdate(),
        /// not from the application's clock as in the coordinate methods.
        /// </summary>
        public override int NewRelationship(string nub, string ptypeid, string classid, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("insert into t_TagsList (");
            strSql.Append("Numbering,ptypeid,classid,cTime");
            strSql.Append(")values(");
            strSql.Append("'" + EscapeSqlText(nub) + "'," + SqlNumberOrText(ptypeid) + "," + SqlNumberOrText(classid) + ",getdate()");
            strSql.Append(")");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }
    }
}
