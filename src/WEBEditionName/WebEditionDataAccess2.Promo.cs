/*
 * Keeps four per-bill promotion tables (PromoBtype, PromoStock, PromoPtype, PromoEtype), each
 * keyed by contactno, the bill number. Each Create method looks the table up in sys_tables and
 * creates it if it is missing. Each Get method follows the same order: ensure the table, then
 * (when a group list is given) copy matching rows from a source table into it, then return one
 * page plus the total count. The delete, update and InsertIntoPromo methods clear or edit the rows
 * of one bill. Values go into SQL strings through EscapeSql, while SetPromoptype checks column
 * names against a whitelist and values against IsSqlLiteral.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using DBUtility.DBManager;
using System.Data.OleDb;
using System.Data.SQLite;
using System.Globalization;

namespace DBUtility.WEBEditionName
{
    /// <summary>
    /// 促销数据处理
    /// </summary>
    public partial class WebEditionDataAccess2 : BaseWEBEditionName
    {
        /// <summary>
        /// Column names that SetPromoptype may update. They match the nine columns CreatePromoPtype
        /// creates, which matters because the chosen name is spliced into the SQL unquoted.
        /// </summary>
        private static readonly string[] PromoPtypeColumns = { "serid", "typeid", "contactno", "pricelevel", "discount", "hantime", "productid", "weekday", "isvalid" };

        /// <summary>
        /// True only for a non-null name that, once trimmed, equals one of PromoPtypeColumns
        /// ignoring case. For example "  Discount " passes, and SetPromoptype trims it again before
        /// building the statement.
        /// </summary>
        private static bool IsPromoPtypeColumn(string name)
        {
            return name != null && PromoPtypeColumns.Contains(name.Trim(), StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Accepts only values SetPromoptype may place into SQL without adding quotes: a number, a
        /// single-quoted string, or the keyword null. Null or empty input returns false.
        /// </summary>
        private static bool IsSqlLiteral(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }
            decimal number;
            // Uses the invariant culture with NumberStyles.Number, so "12.5", "-3" and " 7 " all
            // pass and the decimal separator is a dot whatever the server locale is.
            if (decimal.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out number))
            {
                return true;
            }
            // A quoted value passes only if every inner quote is doubled. For 'it''s' the inner
            // text it''s loses its '' pair, leaving its, so it passes; for 'a'b' the inner a'b
            // still holds a quote, so it fails. A lone ' has length 1 and falls through to the
            // null test.
            if (value.Length >= 2 && value[0] == '\'' && value[value.Length - 1] == '\'')
            {
                return value.Substring(1, value.Length - 2).Replace("''", "").IndexOf('\'') < 0;
            }
            // Any other value passes only if it is the word null, ignoring case and surrounding
            // spaces.
            return string.Equals(value.Trim(), "null", StringComparison.OrdinalIgnoreCase);
        }

        #region 合单
        /// <summary>
        /// 返回促销组数据
        /// </summary>
        public override DataTable GetPromoBtype(string btypeid, string billNid, int pagesize, int page, ref int count, string DBName)
        {
            // Makes sure PromoBtype exists before it is counted or queried; the returned flag is
            // not checked.
            bool isok = CreatePromoBtype(DBName);

            // With a group list, GetNoClient runs first so the page below already reflects its
            // work. If it returns false, the caller gets a DataTable with no columns and count
            // keeps its incoming value.
            if (!string.IsNullOrEmpty(btypeid))
            {
                if (!GetNoClient(btypeid, billNid, DBName))
                {
                    return new DataTable();
                }
            }
            // The page window is rows pagesize*(page-1)+1 through pagesize*page of the bill's
            // rows, ordered by createtime. For example pagesize 20 and page 3 give rows 41 to 60,
            // while page 0 gives an empty window.
            var sql = string.Format(@"select * from (select a.*,row_number() over (order by createtime) as rwnum from PromoBtype a where contactno='{2}') as t where rwnum between {0}*({1}-1)+1 and {0}*{1}", pagesize, page, EscapeSql(billNid));
            var sqlCount = string.Format(@"select count(1) from PromoBtype a where contactno='{0}'", EscapeSql(billNid));
            // count is the bill's total row count, not the page length, so callers can work out
            // the number of pages. The cast expects the helper to return a boxed int.
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(sqlCount);
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// 删除促销组信息
        /// </summary>
        public override bool DelPromoBtypeByID(string btypeid, string billnumberId, string DBName)
        {
            // Removes this group's rows for the given billnumberid. Returns true only when at
            // least one row was deleted, so deleting a pair that is absent returns false.
            var sql = string.Format(@"delete from PromoBtype where typeid = '{0}' AND billnumberid = '{1}'", EscapeSql(btypeid), EscapeSql(billnumberId));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0 ? true : false;
        }
        #endregion

        #region 商品促销
        /// <summary>
        /// 创建商品促销表（PromoStock）
        /// </summary>
        public bool CreatPromoStock(string DBName)
        {

            StringBuilder tStr = new StringBuilder();
            string sqlTest = @"select 'test';";
            // A count of exactly 1 for the name in sys_tables means the table already exists, and
            // nothing is created.
            string str = @"select count(1) as RecordCount from sys_tables where name ='PromoStock' ";
            str = SQLDBManger.getDbHelper(DBName).GetFirstCell(str).ToString();
            if (str.Equals("1"))
            {
                return true;
            }

            tStr = new StringBuilder();
            tStr.Append(@"create table PromoStock ");
            tStr.Append(@"(");
            tStr.Append(@"serid INTEGER IDENTITY(1,1) NOT NULL,");
            tStr.Append(@"typeid char(10) not null,");
            tStr.Append(@"contactno char(10) not null,");
            tStr.Append(@"sid char(10) not null,productid char(10) not null )");
            // The create result is not inspected, so the method returns true whenever the helper
            // does not throw.
            int tResult = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(tStr.ToString());
            return true;

        }


        /// <summary>
        /// 新增商品促销
        /// </summary>
        public bool GetNotStock(string btypeid, string billNid, string DBName)
        {
            //单号;促销组编码;操作人员编码,操作人员编码;
            try
            {
                // btypeid is a ;-separated list whose segments each begin with a group code
                // followed by a comma, such as "G01,x;G02,y". A segment with no comma makes
                // Substring throw, and the catch turns that into false.
                string[] bTypeNo = btypeid.Split(';');
                string sqlDels = ("delete from PromoStock ");
                for (int i = 0; i < bTypeNo.Length; i++)
                {
                    string Ptgrpno = bTypeNo[i].Substring(0, bTypeNo[i].IndexOf(','));
                    // A code of "0" appends where 1=0, a clause that matches no rows.
                    if (Ptgrpno.Equals("0"))
                    {

                        sqlDels = sqlDels + string.Format(@"where 1=0");
                    }
                    else
                    {
                        // The first non-zero code opens the where clause and later ones join with
                        // or. For "G01,x;G02,y" and bill B the text becomes: delete from
                        // PromoStock where typeid = 'G01'  or typeid = 'G02'  and Contactno = 'B'.
                        if (i == 0)
                        {
                            sqlDels = sqlDels + string.Format(@"where typeid = '{0}' ", EscapeSql(Ptgrpno));
                        }
                        else
                        {
                            sqlDels = sqlDels + string.Format(@" or typeid = '{0}' ", EscapeSql(Ptgrpno));
                        }
                    }
                }
                sqlDels = sqlDels + string.Format(@" and Contactno = '{0}'", EscapeSql(billNid));
                // The built statement runs through Query. When no table or no rows come back, the
                // method reports success without inserting anything.
                DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sqlDels).Tables[0];
                if (dt == null || dt.Rows.Count < 1)
                {
                    return true;
                }
                string strsql = string.Empty;
                // One insert per returned row is concatenated into a single batch, so all rows are
                // written by one helper call; typeid, productid and Sid are taken from each row.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    strsql += string.Format(@" insert into PromoStock (contactno,typeid,productid,Sid) values ('{0}','{1}','{2}','{3}')", EscapeSql(billNid), dt.Rows[i]["typeid"], //促销组编码
                        dt.Rows[i]["productid"],//商品编码
                        dt.Rows[i]["Sid"]);
                }
                // Any exception from parsing, querying or inserting is swallowed and reported as
                // false, which makes GetPromoStock return an empty table.
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strsql) > 0;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 返回促销组数据
        /// </summary>
        public override DataTable GetPromoStock(string btypeid, string billNid, int pagesize, int page, ref int count, string DBName)
        {
            // Uses the same create, copy, then page order as GetPromoBtype, over PromoStock and
            // ordered by typeid.
            bool isok = CreatPromoStock(DBName);

            if (!string.IsNullOrEmpty(btypeid))
            {
                if (!GetNotStock(btypeid, billNid, DBName))
                {
                    return new DataTable();
                }
            }
            // The window is computed as in GetPromoBtype, but rows are numbered by typeid.
            var sql = string.Format(@"select * from (select a.*,row_number() over (order by typeid) as rwnum from PromoStock a  where contactno='{2}') as t where rwnum between {0}*({1}-1)+1 and {0}*{1}", pagesize, page, EscapeSql(billNid));
            var sqlCount = string.Format(@"select count(1) from PromoStock a where contactno='{0}'", EscapeSql(billNid));
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(sqlCount);
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }


        /// <summary>
        /// 删除促销组信息
        /// </summary>
        public override bool DelPromoStockByID(string typeid, string billNumberID, string DBName)
        {
            var sql = string.Format(@" delete from PromoStock where typeid = '{0}' AND contactno = '{1}' ", EscapeSql(typeid), EscapeSql(billNumberID));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }

        #endregion

        #region 价格等级促销

        /// <summary>
        /// 创建价格等级促销表（PromoPtype）
        /// </summary>
        public bool CreatePromoPtype(string DBName)
        {

            StringBuilder tStr = new StringBuilder();
            string sqlTest = @"select 'test';";
            // Uses the same sys_tables existence test as CreatPromoStock.
            string str = @"select count(1) as RecordCount from sys_tables where name ='PromoPtype' ";
            str = SQLDBManger.getDbHelper(DBName).GetFirstCell(str).ToString();
            if (str.Equals("1"))
            {
                return true;
            }

            tStr = new StringBuilder();
            tStr.Append(@"create table PromoPtype ");
            tStr.Append(@"(");
            tStr.Append(@"serid INTEGER IDENTITY(1,1) NOT NULL,");
            tStr.Append(@"typeid char(10) null,");
            tStr.Append(@"contactno char(10) not null,");
            // pricelevel is the only data column that is not nullable besides contactno, so
            // GetPeriodPromotion substitutes "0" when the source row has none.
            tStr.Append(@"pricelevel char(1) not null,");
            tStr.Append(@"discount varchar(20) null,");
            tStr.Append(@"hantime varchar(20) null,");
            tStr.Append(@"productid char(10) null,");
            tStr.Append(@"weekday varchar(20) null,");
            tStr.Append(@"isvalid char(1) null");
            tStr.Append(@")");
            int tResult = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(tStr.ToString());
            return true;

        }


        /// <summary>
        /// 新增localPtype
        /// </summary>
        public bool GetPeriodPromotion(string btypeid, string billNid, string DBName)
        {
            //单号;促销组编码;促销组编码;以(1,01;2;5;1;10:00;23:59，0:1:0:0:0:0:0（周二。。周日，0表示无效，1表示有效）)的格式进行传入。类似'1900101002,100102,1,01,9,11:10,12:20,0:1:0:0:0:0:0; 
            try
            {
                // The group code is the text before the first comma only when that comma comes
                // after position 0; otherwise the whole segment is used, so a segment here never
                // throws.
                string[] bTypeNo = btypeid.Split(';');
                string strSql = string.Empty;
                for (int i = 0; i < bTypeNo.Length; i++)
                {
                    string typeid = bTypeNo[i].IndexOf(',') > 0 ? bTypeNo[i].Substring(0, bTypeNo[i].IndexOf(',')) : bTypeNo[i];
                    if (typeid.Equals("0"))
                    {
                        strSql = strSql + string.Format(@"where 1=0 ");//为0的时候返回
                    }
                    else
                    {
                        if (i == 0)
                        {
                            strSql = strSql + string.Format(@"where typeid = '{0}'", EscapeSql(typeid));
                        }
                        else
                        {
                            strSql = strSql + string.Format(@" or typeid = '{0}'", EscapeSql(typeid));
                        }
                    }
                }

                // The inner select filters btpromotype by the group codes and the outer select
                // keeps only the bill's rows. With the list "0", the inner where 1=0 yields
                // nothing and the method returns true.
                string promotionIdSql = string.Format(@"select * from (select * from btpromotype {0}) t where contactno = '{1}' ", strSql, EscapeSql(billNid));

                DataTable dt = SQLDBManger.getDbHelper(DBName).Query(promotionIdSql).Tables[0];
                if (dt == null || dt.Rows.Count < 1)
                {
                    return true;
                }
                string strsql = string.Empty;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // discount is built from ratetype and discount joined by a space, hantime from
                    // imsdat, "-" and endtime, and isvalid is always "1". For example ratetype 1,
                    // discount 9, imsdat 11:10 and endtime 12:20 give discount "1 9" and hantime
                    // "11:10-12:20".
                    strsql += string.Format(@" insert into PromoPtype (contactno,pricelevel,discount,hantime,productid,weekday,isvalid,typeid) values ('{0}','{1}','{2} {3}','{5}{4}{7}','{6}','{9}','{8}','{10}')", EscapeSql(billNid),
                        string.IsNullOrEmpty(dt.Rows[i]["pricelevel"].ToString()) ? "0" : dt.Rows[i]["pricelevel"],//价格等级
                        dt.Rows[i]["ratetype"],
                        dt.Rows[i]["discount"],
                        "-",
                        dt.Rows[i]["imsdat"],
                        dt.Rows[i]["productid"],
                        dt.Rows[i]["endtime"],
                        "1",
                        dt.Rows[i]["weekday"],
                        dt.Rows[i]["typeid"]);
                }
                // All inserts run as one batch; true when the helper reports more than zero
                // affected rows.
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strsql) > 0;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 返回数据
        /// </summary>
        public override DataTable GetPromoPtype(string btypeid, string billNid, int pagesize, int page, ref int count, string DBName)
        {
            // Uses the same create, copy, then page order as GetPromoStock, this time over
            // PromoPtype.
            bool isok = CreatePromoPtype(DBName);

            if (!string.IsNullOrEmpty(btypeid))
            {
                if (!GetPeriodPromotion(btypeid, billNid, DBName))
                {
                    return new DataTable();
                }
            }
            // A page of pagesize 10 and page 2 covers rows 11 to 20 ordered by typeid.
            var sql = string.Format(@"select * from (select a.*,row_number() over (order by typeid) as rwnum from PromoPtype a where contactno='{2}') as t where rwnum between {0}*({1}-1)+1 and {0}*{1}", pagesize, page, EscapeSql(billNid));
            var sqlCount = string.Format(@"select count(1) from PromoPtype a where contactno='{0}'", EscapeSql(billNid));
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(sqlCount);
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// 删除促销组信息
        /// </summary>
        public override bool DelPromoPtypeByID(string typeid, string billNumberID, string DBName)
        {
            // Returns false when the bill has no rows for this typeid.
            var sql = string.Format(@" delete from PromoPtype where typeid = '{0}' AND contactno = '{1}' ", EscapeSql(typeid), EscapeSql(billNumberID));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }


        /// <summary>
        /// 合单后处理价格等级价格
        /// </summary>
        public override bool SetPrices(string price, string billNumberID, string DBName)
        {
            // Writes one price level to every PromoPtype row of the bill, whatever its typeid.
            // Returns false when the bill has no rows.
            var sql = string.Format(@"Update PromoPtype set pricelevel = '{0}' where contactno = '{1}'", EscapeSql(price), EscapeSql(billNumberID));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }

        /// <summary>
        /// 保存价格等级促销信息
        /// </summary>
        public override bool SetPromoptype(string typeid, string fieldValue, string fieldName, string fieldValue2, string fieldName2, string billNumberID, string DBName)
        {
            // Both checks run before any SQL is built, because the column name and the value are
            // inserted without escaping. A rejected field returns false and nothing is executed.
            if (!IsPromoPtypeColumn(fieldName) || !IsSqlLiteral(fieldValue))
            {
                return false;
            }
            // fieldValue is placed exactly as given, so a text value must already arrive quoted
            // (such as '0.85' or 'it''s'), while numbers and null arrive bare.
            var sql = string.Format(@"update PromoPtype set {1} = {2} where typeid = '{0}' and contactno = '{3}'", EscapeSql(typeid), fieldName.Trim(), fieldValue, EscapeSql(billNumberID));
            // The second field is used only when fieldValue2 is non-empty. If it is invalid, the
            // method returns false and the first update does not run either, because both updates
            // execute together at the end.
            if (!string.IsNullOrEmpty(fieldValue2))
            {
                if (!IsPromoPtypeColumn(fieldName2) || !IsSqlLiteral(fieldValue2))
                {
                    return false;
                }
                // The second update is appended directly after the first, and the two go to the
                // helper as one batch.
                sql = sql + string.Format(@"update PromoPtype set {1} = {2} where typeid = '{0}' and contactno = '{3}'", EscapeSql(typeid), fieldName2.Trim(), fieldValue2, EscapeSql(billNumberID));
            }
            // True when the helper's affected-row figure for the batch is above zero.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }

        #endregion

        #region 员工促销
        /// <summary>
        /// 创建员工促销表（PromoEtype）
        /// </summary>
        public bool CreatePromoEtype(string DBName)
        {

            StringBuilder tStr = new StringBuilder();
            string sqlTest = @"select 'test';";
            // Uses the same sys_tables existence test as the other Create methods.
            string str = @"select count(1) as RecordCount from sys_tables where name ='PromoEtype' ";
            str = SQLDBManger.getDbHelper(DBName).GetFirstCell(str).ToString();
            if (str.Equals("1"))
            {
                return true;
            }

            tStr = new StringBuilder();
            tStr.Append(@"create table PromoEtype ");
            tStr.Append(@"(");
            tStr.Append(@"serid INTEGER IDENTITY(1,1) NOT NULL,");
            tStr.Append(@"typeid char(10) not null,");
            tStr.Append(@"contactno char(10) not null,");
            tStr.Append(@"sid char(10) not null ");
            tStr.Append(@")");
            int tResult = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(tStr.ToString());
            return true;

        }

        /// <summary>
        /// 新增员工促销
        /// </summary>
        public bool GetNoEmployee(string btypeid, string billNid, string DBName)
        {
            //单号;促销组编码;操作人员编码,操作人员编码;
            try
            {
                // Unlike GetNotStock, the code is taken with Split(',')[0], so a segment without a
                // comma is used whole instead of throwing.
                string[] bTypeNo = btypeid.Split(';');
                string sqlDels = string.Empty;
                for (int i = 0; i < bTypeNo.Length; i++)
                {
                    string typeid = bTypeNo[i].Split(',')[0];
                    if (typeid.Equals("0"))
                    {
                        sqlDels = sqlDels + string.Format(@"where 1=0 ");//为0的时候返回
                    }
                    else
                    {
                        if (i == 0)
                        {
                            sqlDels = sqlDels + string.Format(@"where typeid = '{0}' ", EscapeSql(typeid));
                        }
                        else
                        {
                            sqlDels = sqlDels + string.Format(@" or typeid = '{0}' ", EscapeSql(typeid));
                        }
                    }
                }
                // Selects DevPower rows for the listed codes, then keeps only those for this bill,
                // building the same where clause as GetPeriodPromotion.
                string employeeSql = string.Format(@"select * from (select * from DevPower {0}) t where contactno = '{1}' ", sqlDels, EscapeSql(billNid));

                DataTable dt = SQLDBManger.getDbHelper(DBName).Query(employeeSql).Tables[0];
                if (dt == null || dt.Rows.Count < 1)
                {
                    return true;
                }
                string strsql = string.Empty;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Only placeholders {0}, {1} and {4} appear in the statement, so each insert
                    // writes the bill number, the row's typeid and its Sid.
                    strsql += string.Format(@" insert into PromoEtype (contactno,typeid,Sid) values ('{0}','{1}','{4}')", EscapeSql(billNid), dt.Rows[i]["typeid"], //促销组编码
                        dt.Rows[i]["productid"],
                        dt.Rows[i]["etypeid"],
                        dt.Rows[i]["Sid"]);
                }
                // Any exception, including one from reading a row column, ends in the catch and
                // returns false.
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strsql) > 0;
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// 返回数据
        /// </summary>
        public override DataTable GetPromoEtype(string btypeid, string billNid, int pagesize, int page, ref int count, string DBName)
        {
            // Uses the same create, copy, then page order as the other Get methods, over
            // PromoEtype.
            bool isok = CreatePromoEtype(DBName);

            if (!string.IsNullOrEmpty(btypeid))
            {
                if (!GetNoEmployee(btypeid, billNid, DBName))
                {
                    return new DataTable();
                }
            }
            // The window is computed as in GetPromoPtype, ordered by typeid.
            var sql = string.Format(@"select * from (select a.*,row_number() over (order by typeid) as rwnum from PromoEtype a where contactno='{2}') as t where rwnum between {0}*({1}-1)+1 and {0}*{1}", pagesize, page, EscapeSql(billNid));
            var sqlCount = string.Format(@"select count(1) from PromoEtype a where contactno='{0}'", EscapeSql(billNid));
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(sqlCount);
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// 删除促销组信息
        /// </summary>
        public override bool DelPromoEtype(string typeid, string billNumberID, string DBName)
        {
            var sql = string.Format(@" delete from PromoEtype where typeid = '{0}' AND contactno = '{1}' ", EscapeSql(typeid), EscapeSql(billNumberID));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }

        #endregion
        /// <summary>
        /// 更新促销表.
        /// </summary>
        public override bool InsertIntoPromo(string billNumberID, string DBName)
        {
            // Every promo table is ensured first so that the deletes below do not hit a missing
            // table; the flags are not checked.
            bool isokStcok = CreatPromoStock(DBName);
            bool isok = CreatePromoBtype(DBName);
            bool isokpp = CreatePromoPtype(DBName);
            bool isokpe = CreatePromoEtype(DBName);
            bool isokppl = CreatePromoPtype_List(DBName);
            // Only deletes run here, as one batch across all five tables for the bill. A bill with
            // no rows in any of them returns false.
            var sql = string.Format(@"delete from PromoBtype where contactno='{0}' ", EscapeSql(billNumberID));//删除单号促销组表信息。填入最新合单的促销组表
            sql = sql + string.Format(@"delete from PromoStock where contactno='{0}' ", EscapeSql(billNumberID));//删除单号商品促销表信息。填入最新合单的商品促销表
            sql = sql + string.Format(@"delete from PromoPtype where contactno='{0}' ", EscapeSql(billNumberID));
            sql = sql + string.Format(@"delete from PromoEtype where contactno='{0}' ", EscapeSql(billNumberID));
            sql = sql + string.Format(@"delete from PromoPtype_list where contactno='{0}' ", EscapeSql(billNumberID));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }

        /// <summary>
        /// 确认价格等级促销还存在吗?
        /// </summary>
        public override bool BoolPtomoPtype(string billNumberId, string DBName)
        {
            // Counts PromoBtype rows for the bill and returns true when at least one exists;
            // Convert.ToInt32 accepts whatever numeric type the helper returns.
            string mySql = string.Format(@"select count(1) from PromoBtype where contactno ='{0}'", EscapeSql(billNumberId));
            return Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(mySql)) > 0 ? true : false;
        }
    }
}
