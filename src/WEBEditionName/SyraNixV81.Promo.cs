/*
 * Keeps the per-bill promotion selections in the tables promoBtype, promoEtype, promoPtype,
 * promoStock and promoPtype_list, where Ma_id holds the bill number id. Each paged getter first
 * calls a Creat/Create method, then, if a semicolon-separated selection list is passed, runs the
 * matching Get routine, and then returns one page of the base table (btype1, etype, ptype or
 * stock) with a gsysflag column. Other methods delete rows, clear a whole bill or update fields.
 * Every statement is built as text, and values go through SqlText before they are placed inside
 * quoted literals.
 */
namespace DBUtility.WEBEditionName
{
    using DBUtility.DBManager;
    using System;
    using System.Data;
    using System.Text;

    public partial class SyraNixV81 : BaseWEBEditionName
    {
        /// <summary>
        /// A null value becomes an empty string. Any other value uses ToString with each single
        /// quote doubled, so it can sit inside a '...' literal; for example O'Neil becomes O''Neil.
        /// </summary>
        private static string SqlText(object value)
        {
            return (value == null) ? string.Empty : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// Deletes the promoBtype rows that match both Btypeid and the bill id. Returns true only
        /// when the reported affected count is above zero, so no match gives false.
        /// </summary>
        public override bool DelPromoBtypeByID(string btypeid, string billnumberId, string DBName)
        {
            return (SQLDBManger.getDbHelper(DBName).ExcueNoQuery(string.Format("delete from promoBtype where  Btypeid='{0}' and Ma_id='{1}'", SqlText(btypeid), SqlText(billnumberId))) > 0);
        }

        /// <summary>
        /// Same pattern as DelPromoBtypeByID, applied to promoEtype rows keyed on Etypeid and
        /// Ma_id.
        /// </summary>
        public override bool DelPromoEtype(string typeid, string billNumberID, string DBName)
        {
            return (SQLDBManger.getDbHelper(DBName).ExcueNoQuery(string.Format("delete from promoEtype where  Etypeid='{0}' and Ma_id='{1}'", SqlText(typeid), SqlText(billNumberID))) > 0);
        }

        /// <summary>
        /// Same pattern, applied to promoPtype rows keyed on Ptypeid and Ma_id.
        /// </summary>
        public override bool DelPromoPtypeByID(string typeid, string billNumberID, string DBName)
        {
            return (SQLDBManger.getDbHelper(DBName).ExcueNoQuery(string.Format("delete from promoPtype where  Ptypeid='{0}' and Ma_id='{1}'", SqlText(typeid), SqlText(billNumberID))) > 0);
        }

        /// <summary>
        /// Pages btype1 rows for the bill, numbered by ROW_NUMBER over id. It keeps ROW_ID &gt;
        /// pagesize*(page-1) and takes the top pagesize; for example, pagesize 20 and page 3 give
        /// ROW_ID 41–60. gsysflag is the Btypeid when the same unit already has a promoBtype row
        /// for this bill, otherwise NULL.
        /// </summary>
        public override DataTable GetPromoBtype(string btypeid, string billNid, int pagesize, int page, ref int count, string DBName)
        {
            CreatePromoBtype(DBName);
            // With a non-empty selection list, a false result from GetNoClient returns an empty
            // table and leaves count unchanged.
            if (!string.IsNullOrEmpty(btypeid) && !this.GetNoClient(btypeid, billNid, DBName))
            {
                return new DataTable();
            }
            string sql = string.Format(" SELECT  top {0} *,(SELECT  TOP 1 Btypeid FROM promoBtype \r\n\t\t                WHERE promoBtype.Ma_id=b.Ma_id AND promoBtype.Btypeid=b.Btypeid) AS gsysflag FROM \r\n\t\t                ( SELECT   ROW_NUMBER() OVER ( ORDER BY [id] ) AS ROW_ID ,*  FROM btype1 WHERE Ma_id='{2}' ) b \r\n\t\t                WHERE ROW_ID >{0}*({1}-1) order by ROW_ID", new object[] { pagesize, page, SqlText(billNid) });
            string str2 = string.Format("select count(1) from btype1 b WHERE b.Ma_id='{0}'", SqlText(billNid));
            // count is the total number of btype1 rows for the bill, not the size of the returned
            // page.
            count = (int) SQLDBManger.getDbHelper(DBName).GetFirstCell(str2);
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// Treats the gsysflag column on promoStock as the marker of an upgraded table. If the
        /// marker is absent, it sends nine ALTER TABLE ADD statements as one space-separated batch.
        /// </summary>
        public bool CreatPromoStock(string DBName)
        {
            StringBuilder builder = new StringBuilder();
            string str = "0";
            string sql = "select count(1) from sys.columns where Name = N'gsysflag' and Object_ID = Object_ID(N'promoStock')";
            str = SQLDBManger.getDbHelper(DBName).GetFirstCell(sql).ToString();
            // The catalog count comes back as "1" when gsysflag exists, so the method returns
            // early; "0" falls through to the ALTER batch.
            if (str == "1")
            {
                return true;
            }
            builder = new StringBuilder();
            builder.Append("ALTER TABLE [promoStock] ADD [SupplierNo] [varchar](30) NULL").Append("  ").Append("ALTER TABLE [promoStock] ADD [SupplierName] [varchar](100) NULL").Append("  ").Append("ALTER TABLE [promoStock] ADD [Promotype] [varchar](2) NOT NULL Default 'N' ").Append("  ").Append("ALTER TABLE [promoStock] ADD [StartDate] [datetime] NULL").Append("  ").Append("ALTER TABLE [promoStock] ADD [EndDate] [datetime] NULL").Append("  ").Append("ALTER TABLE [promoStock] ADD [TWtypeid] [varchar](5) NOT NULL Default ''").Append("  ").Append("ALTER TABLE [promoStock] ADD [ptypeid] [varchar](30) NOT NULL Default ' '").Append("  ").Append("ALTER TABLE [promoStock] ADD [Dlerms] [int] NULL").Append("  ").Append("ALTER TABLE [promoStock] ADD [gsysflag] [varchar](30) NULL");
            // The affected count is kept in num but is never read, so the method returns true once
            // the batch call returns.
            int num = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(builder.ToString());
            return true;
        }

        /// <summary>
        /// Deletes the promoStock rows matching typeid and the bill id; true only when the affected
        /// count is above zero.
        /// </summary>
        public override bool DelPromoStockByID(string typeid, string billNumberID, string DBName)
        {
            string sql = string.Format("delete from promoStock where  typeid='{0}' and Ma_id='{1}'", SqlText(typeid), SqlText(billNumberID));
            return (SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0);
        }

        /// <summary>
        /// Same paging as GetPromoBtype, here over etype. gsysflag shows whether the Etypeid has a
        /// promoEtype row for the bill, and GetNoEmployee handles the selection list.
        /// </summary>
        public override DataTable GetPromoEtype(string btypeid, string billNid, int pagesize, int page, ref int count, string DBName)
        {
            CreatePromoEtype(DBName);
            if (!string.IsNullOrEmpty(btypeid) && !this.GetNoEmployee(btypeid, billNid, DBName))
            {
                return new DataTable();
            }
            string sql = string.Format(" SELECT  top {0} *,(SELECT  TOP 1 Etypeid FROM promoEtype \r\n\t\t                WHERE promoEtype.Ma_id=b.Ma_id AND promoEtype.Etypeid=b.Etypeid) AS gsysflag FROM \r\n\t\t                ( SELECT   ROW_NUMBER() OVER ( ORDER BY [id] ) AS ROW_ID ,* FROM etype WHERE Ma_id='{2}' ) b \r\n\t\t                WHERE ROW_ID >{0}*({1}-1) order by ROW_ID", new object[] { pagesize, page, SqlText(billNid) });
            string str2 = string.Format("select count(1) from etype e WHERE e.Ma_id='{0}'", SqlText(billNid));
            count = (int) SQLDBManger.getDbHelper(DBName).GetFirstCell(str2);
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// Same paging, here over ptype. gsysflag comes from promoPtype, and GetPeriodPromotion
        /// must succeed when a selection list is given.
        /// </summary>
        public override DataTable GetPromoPtype(string btypeid, string billNid, int pagesize, int page, ref int count, string DBName)
        {
            CreatePromoPtype(DBName);
            if (!string.IsNullOrEmpty(btypeid) && !this.GetPeriodPromotion(btypeid, billNid, DBName))
            {
                return new DataTable();
            }
            string sql = string.Format(" SELECT  top {0} *,(SELECT  TOP 1 ptypeid FROM promoPtype WHERE promoPtype.Ma_id=b.Ma_id AND promoPtype.ptypeid=b.ptypeid) \r\n\t\t                                AS gsysflag FROM ( SELECT   ROW_NUMBER() OVER ( ORDER BY [id] ) AS ROW_ID ,* FROM ptype WHERE Ma_id='{2}' ) b \r\n\t\t                                WHERE ROW_ID >{0}*({1}-1) order by ROW_ID", new object[] { pagesize, page, SqlText(billNid) });
            string str2 = string.Format("select count(1) from ptype b WHERE b.Ma_id='{0}'", SqlText(billNid));
            count = (int) SQLDBManger.getDbHelper(DBName).GetFirstCell(str2);
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// Same paging, here over stock. gsysflag comes from promoStock, and GetNotStock handles
        /// the selection list.
        /// </summary>
        public override DataTable GetPromoStock(string btypeid, string billNid, int pagesize, int page, ref int count, string DBName)
        {
            CreatPromoStock(DBName);
            if (!string.IsNullOrEmpty(btypeid) && !this.GetNotStock(btypeid, billNid, DBName))
            {
                return new DataTable();
            }
            string sql = string.Format(" SELECT  top {0} *,(SELECT  TOP 1 typeid FROM promoStock WHERE promoStock.Ma_id=b.Ma_id AND promoStock.typeid=b.typeid) \r\n\t\t                            AS gsysflag FROM ( SELECT   ROW_NUMBER() OVER ( ORDER BY [id] ) AS ROW_ID ,* FROM stock WHERE Ma_id='{2}' ) b \r\n\t\t                            WHERE ROW_ID >{0}*({1}-1) order by ROW_ID", new object[] { pagesize, page, SqlText(billNid) });
            string str2 = string.Format("select count(1) from stock s WHERE s.Ma_id='{0}'", SqlText(billNid));
            count = (int) SQLDBManger.getDbHelper(DBName).GetFirstCell(str2);
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// Clears rather than inserts: it runs all five schema routines, then removes every row of
        /// the bill from the five promo tables in one batch. True only when the batch reports an
        /// affected count above zero.
        /// </summary>
        public override bool InsertIntoPromo(string billNumberID, string DBName)
        {
            CreatPromoStock(DBName);
            CreatePromoBtype(DBName);
            CreatePromoPtype(DBName);
            CreatePromoEtype(DBName);
            CreatePromoPtype_List(DBName);
            string sql = string.Format("delete from promoBtype where  Ma_id='{0}'", SqlText(billNumberID));
            // The delete statements are joined with no separator; T-SQL needs none, so the closing
            // quote of one statement followed by the next delete still parses as separate
            // statements.
            sql = sql + string.Format("delete from promoStock where  Ma_id='{0}'", SqlText(billNumberID));
            sql = sql + string.Format("delete from promoPtype where  Ma_id='{0}'", SqlText(billNumberID));
            sql = sql + string.Format("delete from promoPtype_list where  Ma_id='{0}'", SqlText(billNumberID));
            sql = sql + string.Format("delete from promoEtype where  Ma_id='{0}'", SqlText(billNumberID));
            return (SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0);
        }

        /// <summary>
        /// True when the bill has at least one promoPtype row whose Promotype is not 'N', the
        /// default the ALTER batch gives that column.
        /// </summary>
        public override bool BoolPtomoPtype(string billNumberId, string DBName)
        {
            string sql = string.Format("select count(1) from promoPtype where ma_id='{0}' and Promotype!='N'", SqlText(billNumberId));
            return (Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(sql)) > 0);
        }

        /// <summary>
        /// Uses the same gsysflag marker check as CreatPromoStock, but adds only seven columns to
        /// promoEtype; ptypeid and Dlerms are not among them.
        /// </summary>
        public bool CreatePromoEtype(string DBName)
        {
            StringBuilder builder = new StringBuilder();
            string str = "0";
            string sql = "select count(1) from sys.columns where Name = N'gsysflag' and Object_ID = Object_ID(N'promoEtype')";
            str = SQLDBManger.getDbHelper(DBName).GetFirstCell(sql).ToString();
            if (str == "1")
            {
                return true;
            }
            builder = new StringBuilder();
            builder.Append("ALTER TABLE [promoEtype] ADD [SupplierNo] [varchar](30) NULL").Append("  ").Append("ALTER TABLE [promoEtype] ADD [SupplierName] [varchar](100) NULL").Append("  ").Append("ALTER TABLE [promoEtype] ADD [Promotype] [varchar](2) NOT NULL Default 'N' ").Append("  ").Append("ALTER TABLE [promoEtype] ADD [StartDate] [datetime] NULL").Append("  ").Append("ALTER TABLE [promoEtype] ADD [EndDate] [datetime] NULL").Append("  ").Append("ALTER TABLE [promoEtype] ADD [TWtypeid] [varchar](5) NOT NULL Default ''").Append("  ").Append("ALTER TABLE [promoEtype] ADD [gsysflag] [varchar](30) NULL");
            int num = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(builder.ToString());
            return true;
        }

        /// <summary>
        /// Uses the same marker check and adds the same nine columns that CreatPromoStock adds,
        /// here to promoPtype.
        /// </summary>
        public bool CreatePromoPtype(string DBName)
        {
            StringBuilder builder = new StringBuilder();
            string str = "0";
            string sql = "select count(1) from sys.columns where Name = N'gsysflag' and Object_ID = Object_ID(N'promoPtype')";
            str = SQLDBManger.getDbHelper(DBName).GetFirstCell(sql).ToString();
            if (str == "1")
            {
                return true;
            }
            builder = new StringBuilder();
            builder.Append("ALTER TABLE [promoPtype] ADD [SupplierNo] [varchar](30) NULL").Append("  ").Append("ALTER TABLE [promoPtype] ADD [SupplierName] [varchar](100) NULL").Append("  ").Append("ALTER TABLE [promoPtype] ADD [Promotype] [varchar](2) NOT NULL Default 'N' ").Append("  ").Append("ALTER TABLE [promoPtype] ADD [StartDate] [datetime] NULL").Append("  ").Append("ALTER TABLE [promoPtype] ADD [EndDate] [datetime] NULL").Append("  ").Append("ALTER TABLE [promoPtype] ADD [TWtypeid] [varchar](5) NOT NULL Default ''").Append("  ").Append("ALTER TABLE [promoPtype] ADD [ptypeid] [varchar](30) NOT NULL Default ' '").Append("  ").Append("ALTER TABLE [promoPtype] ADD [Dlerms] [int] NULL").Append("  ").Append("ALTER TABLE [promoPtype] ADD [gsysflag] [varchar](30) NULL");
            int num = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(builder.ToString());
            return true;
        }

        /// <summary>
        /// The list has entries separated by ';', and only the text before the first comma of each
        /// entry is used. The filter opens a parenthesis on the first entry and closes it after OR
        /// ma_id&lt;&gt;bill. For example, "E1,a;E2,b" with bill B gives: where 1=1 and
        /// ([Etypeid]&lt;&gt;'E1' and [Etypeid]&lt;&gt;'E2' OR ma_id&lt;&gt;'B' ). For each etype
        /// row returned, gsysflag in promoEtype is set to null for this bill and that Etypeid. No
        /// rows gives true; any exception gives false.
        /// </summary>
        public bool GetNoEmployee(string btypeid, string billNid, string DBName)
        {
            try
            {
                string[] strArray = btypeid.Split(new char[] { ';' });
                string str = string.Empty;
                for (int i = 0; i < strArray.Length; i++)
                {
                    // Substring(0, -1) throws when an entry has no comma, and the catch then turns
                    // that into false.
                    string str2 = strArray[i].Substring(0, strArray[i].IndexOf(','));
                    if (str2 == "0")
                    {
                        // An id of "0" is written as the number 0 into the same literal, so the
                        // SQL text matches what the other branches would produce for "0".
                        str = str + string.Format((i == 0) ? " and ([Etypeid]<>'{0}' " : " and [Etypeid]<>'{0}'", 0);
                    }
                    else if (i == 0)
                    {
                        str = str + string.Format(" and ([Etypeid]<>'{0}' ", SqlText(str2));
                    }
                    else
                    {
                        str = str + string.Format(" and [Etypeid]<>'{0}'", SqlText(str2));
                    }
                }
                // The ')' after the OR condition pairs with the '(' added by the first entry,
                // which is why the first entry's branch differs from the rest.
                string sql = string.Format("select * from etype where 1=1{0} OR ma_id<>'{1}' ) ", str, SqlText(billNid));
                DataTable table = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
                if ((table == null) || (table.Rows.Count < 1))
                {
                    return true;
                }
                string empty = string.Empty;
                for (int j = 0; j < table.Rows.Count; j++)
                {
                    // The update statements are concatenated, each ending in a space, and run as
                    // one batch. The third argument is never placed into the text.
                    empty = empty + string.Format("update promoEtype set gsysflag=null where Ma_id='{0}' and Etypeid='{1}' ", new object[] { SqlText(billNid), SqlText(table.Rows[j]["Etypeid"]), SqlText(table.Rows[j]["id"]) });
                }
                return (SQLDBManger.getDbHelper(DBName).ExcueNoQuery(empty) > 0);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Follows the same parsing and filter as GetNoEmployee, but appends the clauses straight
        /// onto a query over stock keyed on typeid. For each returned row, it clears
        /// promoStock.gsysflag where the bill, typeid and ptypeid match that row.
        /// </summary>
        public bool GetNotStock(string btypeid, string billNid, string DBName)
        {
            try
            {
                string[] strArray = btypeid.Split(new char[] { ';' });
                string sql = "select * from stock where 1=1";
                for (int i = 0; i < strArray.Length; i++)
                {
                    string str3 = strArray[i].Substring(0, strArray[i].IndexOf(','));
                    if (str3 == "0")
                    {
                        sql = sql + string.Format((i == 0) ? " and ([typeid]<>'{0}' " : " and [typeid]<>'{0}'", 0);
                    }
                    else if (i == 0)
                    {
                        sql = sql + string.Format(" and ([typeid]<>'{0}' ", SqlText(str3));
                    }
                    else
                    {
                        sql = sql + string.Format(" and [typeid]<>'{0}'", SqlText(str3));
                    }
                }
                // Closes the parenthesis opened by the first entry; bracketed this way, rows of
                // other bills are still returned.
                sql = sql + string.Format(" OR ma_id<>'{0}' ) ", SqlText(billNid));
                DataTable table = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
                if ((table == null) || (table.Rows.Count < 1))
                {
                    return true;
                }
                string str2 = string.Empty;
                for (int j = 0; j < table.Rows.Count; j++)
                {
                    str2 = str2 + string.Format("update promoStock set gsysflag=null where Ma_id='{0}' and typeid='{1}' and ptypeid='{2}'", new object[] { SqlText(billNid), SqlText(table.Rows[j]["typeid"]), SqlText(table.Rows[j]["ptypeid"]), SqlText(table.Rows[j]["id"]) });
                }
                return (SQLDBManger.getDbHelper(DBName).ExcueNoQuery(str2) > 0);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Builds the same exclusion filter over ptype keyed on ptypeid. For each returned row it
        /// appends three updates that set gsysflag to the row's PriceT_index: on promoBtype by
        /// bill, Btypeid, ptypeid and Dlerms; on stock by typeid '0' and bill; and on promoStock by
        /// typeid '0', ptypeid, Dlerms and bill. No rows gives true; any exception gives false.
        /// </summary>
        public bool GetPeriodPromotion(string btypeid, string billNid, string DBName)
        {
            try
            {
                string[] strArray = btypeid.Split(new char[] { ';' });
                string str = string.Empty;
                for (int i = 0; i < strArray.Length; i++)
                {
                    // Unlike the other Get routines, it tolerates entries without a comma: "P1,x"
                    // gives "P1", "P1" stays "P1", and ",x" stays ",x" because a comma at index 0
                    // is not above zero.
                    string str2 = (strArray[i].IndexOf(',') > 0) ? strArray[i].Substring(0, strArray[i].IndexOf(',')) : strArray[i];
                    if (str2 == "0")
                    {
                        str = str + string.Format((i == 0) ? " and ([ptypeid]<>'{0}' " : " and [ptypeid]<>'{0}'", 0);
                    }
                    else if (i == 0)
                    {
                        str = str + string.Format(" and ([ptypeid]<>'{0}' ", SqlText(str2));
                    }
                    else
                    {
                        str = str + string.Format(" and [ptypeid]<>'{0}'", SqlText(str2));
                    }
                }
                string sql = string.Format("select * from ptype where 1=1{0} OR ma_id<>'{1}' ) ", str, SqlText(billNid));
                DataTable table = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
                if ((table == null) || (table.Rows.Count < 1))
                {
                    return true;
                }
                string str3 = string.Empty;
                for (int j = 0; j < table.Rows.Count; j++)
                {
                    // Placeholder map for the text below: {0} bill, {1} Btypeid (or "1" when that
                    // column is empty), {2} and {5} ptypeid, {3} and {6} Dlerms, {4} the constant
                    // "0", and {7} PriceT_index.
                    object[] args = new object[] { SqlText(billNid), (table.Rows[j]["Btypeid"].ToString() == "") ? "1" : SqlText(table.Rows[j]["Btypeid"]), SqlText(table.Rows[j]["ptypeid"]), SqlText(table.Rows[j]["Dlerms"]), "0", SqlText(table.Rows[j]["ptypeid"]), SqlText(table.Rows[j]["Dlerms"]), SqlText(table.Rows[j]["PriceT_index"]), "1", SqlText(table.Rows[j]["TWtypeid"]) };
                    str3 = str3 + string.Format("update promoBtype set gsysflag='{7}' where Ma_id='{0}' and Btypeid='{1}' and ptypeid='{2}' and Dlerms='{3}'  \r\n                                                            update stock set gsysflag='{7}' where typeid='{4}' and Ma_id='{0}'  \r\n                                                            update promoStock set gsysflag='{7}' where typeid='{4}' and ptypeid='{5}' and Dlerms='{6}' and Ma_id='{0}' ", args);
                }
                return (SQLDBManger.getDbHelper(DBName).ExcueNoQuery(str3) > 0);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// price is placed verbatim after SET, so the caller must pass a complete assignment list
        /// such as "a=1,b=2". Only promoBtype rows of the bill whose gsysflag equals their id are
        /// updated.
        /// </summary>
        public override bool SetPrices(string price, string billNumberID, string DBName)
        {
            string sql = string.Format("update promoBtype set {0} where gsysflag=id and Ma_id='{1}'", price, SqlText(billNumberID));
            return (SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0);
        }

        public override bool SetPromoptype(string typeid, string fieldValue, string fieldName, string fieldValue2, string fieldName2, string billNumberID, string DBName)
        {
            // Sets one promoStock column, named by fieldName through EscapeSqlName, to fieldValue
            // for the typeid and bill.
            string sql = string.Format("UPDATE [promoStock] SET [{1}] = '{2}'  WHERE [typeid]='{0}' and Ma_id='{3}'", new object[] { SqlText(typeid), EscapeSqlName(fieldName), SqlText(fieldValue), SqlText(billNumberID) });
            // A second update for fieldName2 is appended only when fieldValue2 is non-empty. Both
            // run in one batch, which returns true when the affected count is above zero.
            if (!string.IsNullOrEmpty(fieldValue2))
            {
                sql = sql + string.Format("UPDATE [promoStock] SET [{1}] = '{2}'  WHERE [typeid]='{0}' and Ma_id='{3}'", new object[] { SqlText(typeid), EscapeSqlName(fieldName2), SqlText(fieldValue2), SqlText(billNumberID) });
            }
            return (SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0);
        }
    }
}
