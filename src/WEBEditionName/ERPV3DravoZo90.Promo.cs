/*
 * Reads, writes and deletes a bill's promotion setup rows in SQL Server tables, picking the
 * database for each call through SQLDBManger.getDbHelper(DBName). Each paged getter first calls
 * its Creat/Create method. When a store-type string is given, it then runs a matching Get... check
 * and returns an empty DataTable if no template row matches. Otherwise it fills count and returns
 * the rows whose widocno lies in a range taken from page and pagesize. The save paths write
 * placeholder rows with operator -101, and InsertIntoPromo moves rows held under bill account '-1'
 * onto a real bill number.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using DBUtility.DBManager;

namespace DBUtility.WEBEditionName
{
    public partial class ERPV3DravoZo90 : BaseWEBEditionName
    {
        //看是否需要取出库存公式的数据
        /// <summary>
        /// 查询公式库存结点信息
        /// </summary>
        /// <param name="billNid">单据账号ID</param>
        /// <param name="DBName">帐套</param>
        public bool GetNotStock(string btypeid, string billNid, string DBName)
        {
            // Any exception from parsing btypeid or from the query is caught and turned into
            // false, which GetPromoStock treats the same as finding no match.
            try
            {
                //租户营业点编码为：Z,A,B
                string strBtypeids = btypeid;
                // Split always returns at least one element, so the loop below always opens the
                // "(" that the query call closes with ")". For example "0,VA1,%;A1,X" gives the
                // two segments "0,VA1,%" and "A1,X".
                string[] strIds = strBtypeids.Split(';');
                string sql = "";

                // Only template rows with activestocktype 'F' are considered; the store-type
                // conditions below are ANDed onto this as one parenthesised OR group.
                sql = "select * from ptoptemplate where activestocktype='F'";
                //
                //设置条件
                //部门营业点条件
                for (int i = 0; i < strIds.Length; i++)
                {
                    // The type code is the text before the first comma of the segment. A segment
                    // with no comma makes IndexOf return -1, Substring(0, -1) throws, and the
                    // catch returns false.
                    string strTypeID = SqlText(strIds[i].Substring(0, strIds[i].IndexOf(',')));//租户簿运点编码：0 （0,VA1,%,,,,,,,户头;0,VA2,%,,,,,,,户头;0,VA3,%,,,,,,,户头）（0,VA4,%,,,,,,,户头;0,VA5,%,,,,,,,户头;0,VA6,%,,,,,,,户头）
                    // Code "0" matches rows whose btypeids equals 0 exactly, while any other code
                    // is matched as a substring after a comma.
                    if (strTypeID == "0")
                    {
                        // Traced with "0,VA1,%;A1,X": the first pass adds " and (btypeids='0'" and
                        // the second adds " or btypeids like '%,A1%'". The query then appends ")".
                        sql = sql + string.Format(i == 0 ? " and (btypeids='{0}'" : " or btypeids='{0}'", 0);//+全部营业点：0
                    }
                    else
                    {
                        // Only the first segment opens the parenthesis; later segments join the
                        // group with "or".
                        if (i == 0)
                        {
                            sql = sql + string.Format(" and (btypeids like '%,{0}%'", strTypeID);//+存在某个营业点
                        }
                        else
                        {
                            sql = sql + string.Format(" or btypeids like '%,{0}%'", strTypeID);//+存在某个营业点
                        }
                    }
                }
                //
                DataTable dtPtoptemplate = SQLDBManger.getDbHelper(DBName).Query(sql + ")").Tables[0];
                //
                string strbtypeids = string.Empty;

                for (int i = 0; i < dtPtoptemplate.Rows.Count; i++)
                {
                    strbtypeids = strbtypeids + string.Format("'{0}' union {1} select btypeids from ptoptemplate where pmidocno={2} and billaccounts='{3}'",
                        SqlText(billNid), dtPtoptemplate.Rows[i]["pmioperator"], dtPtoptemplate.Rows[i]["widocno"], SqlText(Convert.ToString(dtPtoptemplate.Rows[i]["billaccounts"])));
                }
                //

                return dtPtoptemplate.Rows.Count > 0;
            }
            catch
            {
                // Any failure, including a malformed segment, gives false, so the caller returns
                // an empty table instead of throwing.
                return false;
            }
        }
        /// <summary>
        /// 促销库存条件设置数据库存储过程
        /// </summary>
        /// <param name="pagesize">每页几行</param>
        /// <param name="page">页码</param>
        /// <param name="count">总行数</param>
        /// <param name="DBName">帐套</param>
        /// <returns>数据库存储过程</returns>
        public override DataTable GetPromoStock(string btypeid, string billNid, int pagesize, int page, ref int count, string DBName)
        {
            // CreatPromoStock runs before any query on ptoptemplate, and its result is not
            // checked.
            CreatPromoStock(DBName);

            // The store-type check only runs for a non-empty btypeid; with null or "" every
            // matching row for the bill is paged.
            if (!string.IsNullOrEmpty(btypeid))
            {
                // When no template row matches, an empty DataTable with no columns is returned and
                // count is not assigned, so the caller keeps the value it passed in.
                if (!GetNotStock(btypeid, billNid, DBName))
                {
                    DataTable dt = new DataTable();
                    return dt;
                }
            }

            // page is used as a row offset against widocno values. For example page=20 and
            // pagesize=10 select widocno 21 to 30. Because the range is on identity values, a page
            // can hold fewer rows than pagesize where ids are missing. The leading "0 count" adds
            // a constant column named count.
            string sql = string.Format("select 0 count,* from ptoptemplate where istableselect=0 and (widocno>={0} and widocno<={1}) and billaccounts='{2}'",
                page + 1, page + pagesize, SqlText(billNid));
            // The total counts every istableselect=0 row for the bill, not just the rows in the
            // current range.
            string strCount = string.Format("select count(widocno) from ptoptemplate where istableselect=0 and billaccounts='{0}'", SqlText(billNid));//查询公式库存结点数据记录总数

            // The direct (int) cast relies on SQL Server's count returning an int, which arrives
            // boxed as Int32.
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(strCount);

            // Runs as a second round trip after the count query, so count and the returned rows
            // come from two separate statements.
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }
        /// <summary>
        /// 删除ID
        /// </summary>
        /// <param name="typeid">促销编码ID</param>
        /// <param name="billNumberID">单据ID帐号</param>
        /// <param name="DBName">帐套</param>
        /// <returns>true 或false</returns>
        public override bool DelPromoStockByID(string typeid, string billNumberID, string DBName)
        {
            // Deletes by pmidocno, not by widocno, and only rows with istableselect=0. True means
            // at least one row was removed.
            string sql = string.Format("delete from ptoptemplate where istableselect=0 and pmidocno='{0}' and billaccounts='{1}'", SqlText(typeid), SqlText(billNumberID));

            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }
        /// <summary>
        /// 存档时插入数据
        /// </summary>
        /// <param name="DBName">帐套</param>
        /// <returns>true 或 false</returns>
        public bool CreatePromoPtype(string DBName)
        {
            // Makes sure table ptopinspectll exists by checking sysobjects for an object with that
            // name, and creates it when the count is not 1.
            StringBuilder strB = new StringBuilder();
            string strVaule = "1";
            string comm = "select count(*) from sysobjects where name='ptopinspectll'";


            // The count is compared as text, so only the exact string "1" is taken to mean the
            // table exists.
            strVaule = SQLDBManger.getDbHelper(DBName).GetFirstCell(comm).ToString();
            if (strVaule == "1")
            {
                // Returns true both when the table already exists and after creating it, so
                // callers cannot tell the two cases apart.
                return true;
            }
            else
            {
                strB = new StringBuilder();
                // The schema has an identity widocno key, a required 64-character billaccounts and
                // nullable condition columns. linoptypeid and linoptypeidm are the columns
                // GetPeriodPromotion filters on.
                strB.Append("CREATE TABLE [ptopinspectll](");
                strB.Append("[widocno] [int] Identity(1,1) primary key  NOT NULL,");
                strB.Append("[billaccounts] [varchar](64) NOT NULL,");
                strB.Append("[qtopstartlements] [varchar](max) NULL,");
                strB.Append("[qtopendlements] [varchar](max) NULL,");
                strB.Append("[pmiprams] [int] NULL,");
                strB.Append("[pmioperator] [int] NULL,");
                strB.Append("[pmidate] [varchar](20) NULL,");
                strB.Append("[qtopstartdate] [varchar](12) NULL,");
                strB.Append("[qtopenddate] [varchar](12) NULL,");
                strB.Append("[pmiprams2] [int] NULL,");
                strB.Append("[qtopstartlements2] [varchar](max) NULL,[qtopendlements2] [varchar](max) NULL,[linoptypeidm] [nvarchar](max) NULL,[linoptypeid] [nvarchar](max) NULL,[tstart] [datetime] NULL) ");
                int i = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strB.ToString());
                //
                return true;
            }
        }
        /// <summary>
        /// 查询公式促销条件
        /// </summary>
        /// <param name="billNid">单据编号</param>
        /// <param name="DBName">帐套</param>
        public bool GetPeriodPromotion(string btypeid, string billNid, string DBName)
        {
            // Any exception from the query is caught and becomes false, which makes GetPromoPtype
            // return an empty table.
            try
            {
                //租户营业点编码为：Z,A,B
                string strBtypeids = btypeid;
                // As in GetNotStock, at least one segment always exists, so the " where (" is
                // always written and the trailing ")" in strSql closes it.
                string[] strIds = strBtypeids.Split(';');
                string sql = "";

                //
                //设置条件
                //部门营业点条件
                for (int i = 0; i < strIds.Length; i++)
                {
                    // Unlike GetNotStock, a segment with no comma, or one that starts with a
                    // comma, is used whole instead of throwing. For example "A1" gives "A1", and
                    // ",X" gives ",X".
                    string strTypeID = SqlText(strIds[i].IndexOf(',') > 0 ? strIds[i].Substring(0, strIds[i].IndexOf(',')) : strIds[i]);//租户簿运点编码：0 （0,VA1,%,,,,,,,户头;0,VA2,%,,,,,,,户头;0,VA3,%,,,,,,,户头）（0,VA4,%,,,,,,,户头;0,VA5,%,,,,,,,户头;0,VA6,%,,,,,,,户头）
                    // Code "0" is matched exactly against linoptypeid, while other codes are
                    // matched as substrings after a comma in linoptypeidm.
                    if (strTypeID == "0")
                    {
                        // With input "0;A1" the pieces form " where (linoptypeid='0' or
                        // linoptypeidm like '%,A1%'".
                        sql = sql + string.Format(i == 0 ? " where (linoptypeid='{0}'" : " or linoptypeid='{0}'", 0);//+全部营业点：0
                    }
                    else
                    {
                        if (i == 0)
                        {
                            sql = sql + string.Format(" where (linoptypeidm like '%,{0}%'", strTypeID);//+存在某个营业点
                        }
                        else
                        {
                            sql = sql + string.Format(" or linoptypeidm like '%,{0}%'", strTypeID);//+存在某个营业点
                        }
                    }
                }
                //
                string strSql = string.Format("select * from ptopinspectll{0})", sql);
                DataTable dtPtoptemplate = SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];

                string strbtypeids = string.Empty;

                for (int i = 0; i < dtPtoptemplate.Rows.Count; i++)
                {
                    strbtypeids = strbtypeids + string.Format("'{0}' union {1} select linoptypeidm from ptopinspectll where widocno={2} and billaccounts='{3}'",
                        SqlText(billNid), string.IsNullOrEmpty(dtPtoptemplate.Rows[i]["tstart"].ToString()) ? "" : dtPtoptemplate.Rows[i]["tstart"], dtPtoptemplate.Rows[i]["linoptypeid"], SqlText(Convert.ToString(dtPtoptemplate.Rows[i]["linoptypeidm"])),
                        "", dtPtoptemplate.Rows[i]["qtopstartdate"], dtPtoptemplate.Rows[i]["widocno"], dtPtoptemplate.Rows[i]["qtopenddate"], "2", dtPtoptemplate.Rows[i]["pmidate"]);
                }
                //

                return dtPtoptemplate.Rows.Count > 0;
            }
            catch
            {
                // Failures are reported as false, not rethrown.
                return false;
            }
        }
        /// <summary>
        /// 读取数据
        /// </summary>
        /// <param name="pagesize">页的大小</param>
        /// <param name="page">页号</param>
        /// <param name="count">总数</param>
        /// <param name="DBName">帐套</param>
        /// <returns>数据集</returns>
        public override DataTable GetPromoPtype(string btypeid, string billNid, int pagesize, int page, ref int count, string DBName)
        {
            // CreatePromoPtype creates ptopinspectll if it is absent, so the queries below run
            // against an existing table.
            CreatePromoPtype(DBName);

            // A null or empty btypeid skips the store-type filter and pages every row for the
            // bill.
            if (!string.IsNullOrEmpty(btypeid))
            {
                if (!GetPeriodPromotion(btypeid, billNid, DBName))
                {
                    // An empty DataTable with no columns is returned, and count is left as the
                    // caller passed it.
                    DataTable dt = new DataTable();
                    return dt;
                }
            }

            // There is no istableselect filter here. The range is widocno page+1 to page+pagesize,
            // so page=0 and pagesize=15 give ids 1 to 15.
            string sql = string.Format("select 0 count,* from ptopinspectll where (widocno>={0} and widocno<={1})and billaccounts='{2}'",
               page + 1, page + pagesize, SqlText(billNid));
            // The total covers every ptopinspectll row for the bill number.
            string strCount = string.Format("select count(widocno) from ptopinspectll where  billaccounts='{0}'", SqlText(billNid));

            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(strCount);
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }
        /// <summary>
        /// 删除ID
        /// </summary>
        /// <param name="typeid">促销条件</param>
        /// <param name="billNumberID">单号编码</param>
        /// <param name="DBName">帐套</param>
        /// <returns>True 或 False</returns>
        public override bool DelPromoPtypeByID(string typeid, string billNumberID, string DBName)
        {
            // Deletes a single ptopinspectll row by its widocno, limited to the given bill. True
            // means a row was removed.
            string sql = string.Format("delete from ptopinspectll where widocno='{0}' and billaccounts='{1}'", SqlText(typeid), SqlText(billNumberID));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }
        /// <summary>
        /// 置换价列的数据
        /// </summary>
        /// <param name="price">价格</param>
        /// <param name="billNumberID">单据编码</param>
        /// <param name="DBName">帐套</param>
        /// <returns>True 或 False</returns>
        public override bool SetPrices(string price, string billNumberID, string DBName)
        {
            // Updates pintoptemplateswith on every ptoptemplate row of the bill, not a single row.
            // The result is true when at least one row changed.
            string sql = string.Format("update ptoptemplate set pintoptemplateswith ='{0}' where billaccounts='{1}' ",
                SqlText(price), SqlText(billNumberID));

            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }
        /// <summary>
        /// 列重复赋值
        /// </summary>
        /// <param name="typeid">促销编码</param>
        /// <param name="fieldValue">修改的开始时间值</param>
        /// <param name="fieldName">促销开始日期对应列</param>
        /// <param name="fieldValue2">修改的结束时间值</param>
        /// <param name="fieldName2">促销结束日期对应列</param>
        /// <param name="billNumberID">单号ID</param>
        /// <param name="DBName">帐套</param>
        /// <returns>True 或 False</returns>
        public override bool SetPromoptype(string typeid, string fieldValue, string fieldName, string fieldValue2, string fieldName2, string billNumberID, string DBName)
        {
            // fieldName is a column name and cannot be a quoted value, so it goes through SqlName
            // to be bracket-quoted, while the values go through SqlText.
            string sql = string.Format("update ptopinspectll set {1}='{2}' where widocno='{0}' and billaccounts='{3}' ",
                SqlText(typeid), SqlName(fieldName), SqlText(fieldValue), SqlText(billNumberID));

            // The second column update is appended to the same batch only when fieldValue2 is
            // non-empty, so a single-date change sends one statement.
            if (!string.IsNullOrEmpty(fieldValue2))
            {
                sql = sql + string.Format("update ptopinspectll set {1}='{2}' where widocno='{0}' and billaccounts='{3}' ",
                    SqlText(typeid), SqlName(fieldName2), SqlText(fieldValue2), SqlText(billNumberID));
            }

            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }
        /// <summary>
        /// 存档时插入数据
        /// </summary>
        /// <param name="DBName">帐套</param>
        /// <returns>true 或 false</returns>
        public bool CreatePromoEtype(string DBName)
        {
            // Makes sure table ptoptemplatell exists, using the same sysobjects check as
            // CreatePromoPtype.
            StringBuilder strB = new StringBuilder();
            string strVaule = "1";
            string comm = "select count(*) from sysobjects where name='ptoptemplatell'";


            strVaule = SQLDBManger.getDbHelper(DBName).GetFirstCell(comm).ToString();
            // Only the exact string "1" counts as the table existing, and any other count leads to
            // the CREATE TABLE.
            if (strVaule == "1")
            {
                return true;
            }
            else
            {
                strB = new StringBuilder();
                // execternone is the column GetNoEmployee later reads back. The table also carries
                // the identity widocno and a required billaccounts.
                strB.Append("CREATE TABLE [ptoptemplatell](");
                strB.Append("[widocno] [int] Identity(1,1) primary key  NOT NULL,");
                strB.Append("[billaccounts] [varchar](64) NOT NULL,");
                strB.Append("[execternone] [varchar](64) NULL,");
                strB.Append("[execternone1] [varchar](64) NULL,");
                strB.Append("[pmiprams] [int] NULL,");
                strB.Append("[pmioperator] [int] NULL,[pmidate] [varchar](20) NULL) ");
                //
                int i = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strB.ToString());

                // True is returned whatever the CREATE statement's row count was.
                return true;
            }
        }
        /// <summary>
        /// 查询营业员促销条件
        /// </summary>
        /// <param name="billNid">单据编号</param>
        /// <param name="DBName">帐套</param>
        public bool GetNoEmployee(string btypeid, string billNid, string DBName)
        {
            // Errors, including a segment with no comma, end in the catch and give false.
            try
            {
                //租户营业点编码为：Z,A,B
                string strBtypeids = btypeid;
                // At least one segment always exists, so " where (" is always written before
                // strSql appends the closing ")".
                string[] strIds = strBtypeids.Split(';');
                string sql = "";

                //
                //设置条件
                //部门营业点条件
                for (int i = 0; i < strIds.Length; i++)
                {
                    // Takes the text before the first comma, as in GetNotStock, so a segment
                    // without a comma throws and the method returns false.
                    string strTypeID = SqlText(strIds[i].Substring(0, strIds[i].IndexOf(',')));//租户簿运点编码：0 （0,VA1,%,,,,,,,户头;0,VA2,%,,,,,,,户头;0,VA3,%,,,,,,,户头）（0,VA4,%,,,,,,,户头;0,VA5,%,,,,,,,户头;0,VA6,%,,,,,,,户头）
                    // Code "0" must equal btypeids exactly, while any other code is looked for
                    // after a comma inside btypeids.
                    if (strTypeID == "0")
                    {
                        // With "0,VA1;B2,Y" the clause becomes " where (btypeids='0' or btypeids
                        // like '%,B2%'".
                        sql = sql + string.Format(i == 0 ? " where (btypeids='{0}'" : " or btypeids='{0}'", 0);//+全部营业点：0
                    }
                    else
                    {
                        if (i == 0)
                        {
                            sql = sql + string.Format(" where (btypeids like '%,{0}%'", strTypeID);//+存在某个营业点
                        }
                        else
                        {
                            sql = sql + string.Format(" or btypeids like '%,{0}%'", strTypeID);//+存在某个营业点
                        }
                    }
                }
                //
                string strSql = string.Format("select * from ptoptemplatell{0})", sql);
                DataTable dtPtoptemplatell = SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];

                string strbtypeids = string.Empty;

                for (int i = 0; i < dtPtoptemplatell.Rows.Count; i++)
                {
                    strbtypeids = strbtypeids + string.Format("'{0}' union {1} select execternone from ptoptemplatell where widocno={2} and billaccounts='{3}'",
                        SqlText(billNid), dtPtoptemplatell.Rows[i]["pmioperator"], dtPtoptemplatell.Rows[i]["widocno"], SqlText(Convert.ToString(dtPtoptemplatell.Rows[i]["execternone"])), dtPtoptemplatell.Rows[i]["billaccounts"]);
                }
                //

                return dtPtoptemplatell.Rows.Count > 0;
            }
            catch
            {
                // A query or parsing failure becomes false, so GetPromoEtype returns an empty
                // table.
                return false;
            }
        }
        /// <summary>
        /// 查询数据集
        /// </summary>
        /// <param name="pagesize">每页大小</param>
        /// <param name="page">页号</param>
        /// <param name="count">总数</param>
        /// <param name="DBName">帐套</param>
        public override DataTable GetPromoEtype(string btypeid, string billNid, int pagesize, int page, ref int count, string DBName)
        {
            // CreatePromoEtype creates ptoptemplatell when it is missing, before the queries
            // below.
            CreatePromoEtype(DBName);

            // The store-type check is skipped for a null or empty btypeid.
            if (!string.IsNullOrEmpty(btypeid))
            {
                // When GetNoEmployee finds no match, an empty DataTable with no columns is
                // returned and count keeps its incoming value.
                if (!GetNoEmployee(btypeid, billNid, DBName))
                {
                    DataTable dt = new DataTable();
                    return dt;
                }
            }

            // Selects widocno from page+1 to page+pagesize for the bill. For example page=30 and
            // pagesize=15 give ids 31 to 45.
            string sql = string.Format("select 0 count,* from ptoptemplatell where (widocno>={0} and widocno<={1})and billaccounts='{2}'",
                page + 1, page + pagesize, SqlText(billNid));
            string strCount = string.Format("select count(widocno) from ptoptemplatell where  billaccounts='{0}'", SqlText(billNid));
            // The count query runs before the page query, and its int result is unboxed directly.
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(strCount);
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }
        /// <summary>
        /// 删除ID
        /// </summary>
        /// <param name="typeid">促销编码</param>
        /// <param name="billNumberID">单据编码</param>
        /// <param name="DBName">帐套</param>
        /// <returns>True 或 False</returns>
        public override bool DelPromoEtype(string typeid, string billNumberID, string DBName)
        {

            // Removes one ptoptemplatell row by widocno within the bill. The result is true when a
            // row was deleted.
            string sql = string.Format("delete from ptoptemplatell where widocno='{0}' and billaccounts='{1}'", SqlText(typeid), SqlText(billNumberID));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }
        /// <summary>
        /// 插入促销条件到数据库中
        /// </summary>
        /// <param name="billNumberID">单据编码ID</param>
        /// <param name="DBName">帐套ID</param>
        /// <returns>True 或 False</returns>
        public override bool InsertIntoPromo(string billNumberID, string DBName)
        {
            //存档
            bool b = CreatPromoStock(DBName);
            // All five table-preparing calls run before the batch below touches ptoptemplate,
            // ptopinspectll, ptoptemplatell and ptoptemplateswitchll.
            bool s = CreatePromoBtype(DBName);
            bool b1 = CreatePromoPtype(DBName);
            bool b2 = CreatePromoEtype(DBName);
            //存临时档   ptoptemplateswitchll
            bool b3 = CreatePromoPtype_List(DBName);

            // The bill's existing ptoptemplate rows are deleted before the '-1' rows are renamed.
            // In the opposite order the delete would also remove the rows just moved onto this
            // bill.
            string sql = string.Format("delete ptoptemplate where billaccounts='{0}'", SqlText(billNumberID));
            // Rows held under billaccounts '-1' are reassigned to the real bill number in all four
            // tables within one batch.
            sql = sql + string.Format(" update ptoptemplate set billaccounts='{0}' where billaccounts='-1' ", SqlText(billNumberID));
            sql = sql + string.Format(" update ptopinspectll set billaccounts='{0}' where billaccounts='-1' ", SqlText(billNumberID));
            sql = sql + string.Format(" update ptoptemplatell set billaccounts='{0}' where billaccounts='-1' ", SqlText(billNumberID));
            sql = sql + string.Format(" update ptoptemplateswitchll set billaccounts='{0}' where billaccounts='-1' ", SqlText(billNumberID));

            // True depends on the row count the helper reports for the whole batch.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }
        /// <summary>
        /// 判断在数据库中指定数据是否存在
        /// </summary>
        /// <param name="billNumberId">单据编号ID</param>
        /// <param name="DBName">帐套</param>
        /// <returns>true 或false</returns>
        public override bool BoolPtomoPtype(string billNumberId, string DBName)
        {
            // Checks ptopinspect, not ptopinspectll. Convert.ToInt32 turns the count cell into an
            // int, and any count above zero gives true.
            string sql = string.Format("SELECT count(widocno) FROM ptopinspect WHERE billaccounts='{0}'", SqlText(billNumberId));
            return Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(sql)) > 0;
        }
        /// <summary>
        /// 保存新增数据 
        /// </summary>
        public override bool AddSavePeriod(string check, string pmStartDate, string pmEndDate, string strdatename, string enddatename, string txtbfullname, string rsRemark, string billNid, string billnumberId, string loginid, string DBName)
        {
            //存档
            bool b = CreatPromoStock(DBName);
            // The table-preparing calls come first so that the placeholder inserts below have
            // tables to write into.
            bool s = CreatePromoBtype(DBName);
            bool b1 = CreatePromoPtype(DBName);
            bool b2 = CreatePromoEtype(DBName);
            bool b3 = CreatePromoPtype_List(DBName);


            //插入临时档的数据和附表
            bool b4 = SavePromoStock(billnumberId, DBName);
            // The placeholder rows for ptoptemplate, ptoptemplategruopt and the SavePromoEmploee
            // target are written before the ptopinspect header row. Their results are not checked.
            bool b5 = SavePromoBtype(billnumberId, DBName);
            bool b6 = SavePromoEmploee(billnumberId, DBName);
            //

            string[] delIDList = check.Split(',');
            // pmiprams stores how many comma-separated entries check has: "a,b,c" gives 3, and an
            // empty string still gives 1. pmiprams2 is the new ptopinspectll id from
            // SavePromoPtype, which runs while the arguments are evaluated, before this insert.
            // pmidate is today's short date with hyphens removed, so its form depends on the
            // current culture.
            string sql = string.Format("insert into ptopinspect(billaccounts,billtype,laddedname,pmioperator,pmidate,qtopstartdate,qtopenddate,pmiprams,pmiselectname,linoptypenameind,linoptypenameinm,pmiprams2,remark,tstart)"
                    + "values('{0}','{1}','{2}','{3}','{4}','{5}','{6}',{7},'{8}','{9}','{10}',{11},'{12}','{13}')"
                    , SqlText(billnumberId), SqlText(billNid), SqlText(txtbfullname), SqlText(loginid), DateTime.Now.ToShortDateString().Replace("-", ""), SqlText(pmStartDate), SqlText(pmEndDate), delIDList.Length, SqlText(check),
                    SqlText(strdatename), SqlText(enddatename), SavePromoPtype(billnumberId, DBName).ToString(), SqlText(rsRemark), DateTime.Now);

            // True means the ptopinspect header row was inserted.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }
        /// <summary>
        /// 保存编辑数据
        /// </summary>
        public override bool EditSavePeriod(string check, string pmStartDate, string pmEndDate, string strdatename, string enddatename, string txtbfullname, string rsRemark, string billNid, string billnumberId, string LoginId, string DBName)
        {
            //存档
            bool b = CreatPromoStock(DBName);
            // The tables are prepared before the old rows are deleted and the placeholders
            // rewritten.
            bool s = CreatePromoBtype(DBName);
            bool b1 = CreatePromoPtype(DBName);
            bool b2 = CreatePromoEtype(DBName);
            bool b3 = CreatePromoPtype_List(DBName);

            //删除关联的数据
            string sql = string.Format("delete from ptopinspect where billaccounts='{0}'", SqlText(billnumberId));
            // The number of deleted ptopinspect rows is not used to decide the result.
            int I = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
            //
            //插入临时档的数据和附表
            bool b4 = SavePromoStock(billnumberId, DBName);
            // New placeholder rows are inserted on every edit, in the same order as in
            // AddSavePeriod.
            bool b5 = SavePromoBtype(billnumberId, DBName);
            bool b6 = SavePromoEmploee(billnumberId, DBName);

            //

            string[] delIDList = check.Split(',');
            // pmiprams again holds the count of comma-separated entries in check, and pmiprams2
            // holds the id of a ptopinspectll row freshly inserted by SavePromoPtype while the
            // arguments are evaluated.
            sql = string.Format("update ptopinspect set  laddedname1='{0}',pmiselectname='{1}',pmiprams={2},qtopstartdate='{3}',qtopenddate='{4}',linoptypenameind='{5}',linoptypenameinm='{6}',remark='{7}',pmiprams2={8} where billaccounts='{9}' and DBName='{10}'"
                    , SqlText(txtbfullname), SqlText(check), delIDList.Length, SqlText(pmStartDate), SqlText(pmEndDate), SqlText(strdatename), SqlText(enddatename), SqlText(rsRemark),
                    SavePromoPtype(billnumberId, DBName).ToString(), SqlText(billnumberId), SqlText(DBName));


            // The result reflects only this final update's row count.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }
        /// <summary>
        /// 存档ptopinspectll
        /// </summary>
        /// <param name="billNumberId">引用ID</param>
        /// <param name="DBName">帐套</param>
        /// <returns>存档ID号</returns>
        public int SavePromoPtype(string billNumberId, string DBName)
        {
            // Inserts a ptopinspectll row with operator -101 and the current time, formatted by
            // the current culture, in pmidate.
            string sql = string.Format("insert into ptopinspectll(billaccounts,pmioperator,pmidate)"
                    + "values('{0}','-101','{1}')"
                    , SqlText(billNumberId), DateTime.Now);

            int I = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);

            // The id of the row just inserted is read back as the largest widocno for this bill,
            // since identity values grow with each insert.
            string strSql = string.Format("select Max(WIDocNo) from ptopinspectll where billaccounts='{0}'", SqlText(billNumberId));

            // Casts the boxed Max value to int. The insert just above leaves at least one row for
            // the bill, so the value is not null.
            return (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(strSql);
        }
        /// <summary>
        /// 存档ptoptemplate
        /// </summary>
        /// <param name="billNumberId">引用ID</param>
        /// <param name="DBName">帐套</param>
        /// <returns>存档</returns>
        public bool SavePromoStock(string billNumberId, string DBName)
        {
            // Writes a ptoptemplate placeholder row with notoemplate '1' and operator -101. The
            // method returns true whatever the affected-row count is.
            string sql = string.Format("insert into ptoptemplate (notoemplate,pmioperator,pmidate,billaccounts) values('1','-101','{1}','{0}')",
                                    SqlText(billNumberId), DateTime.Now);
            int I = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
            return true;
        }
        /// <summary>
        /// 存档ptoptemplategruopt
        /// </summary>
        /// <param name="billNumberID">单据编码</param>
        /// <param name="DBName">帐套</param>
        /// <returns>true 或 false</returns>
        public bool SavePromoBtype(string billNumberID, string DBName)
        {
            // Writes a ptoptemplategruopt placeholder with btypeno '0' and operator -101. As with
            // SavePromoStock, the affected-row count is ignored and true is returned.
            string sql = string.Format("insert into ptoptemplategruopt(btypeno,pmioperator,tstart,billaccounts) values('0','-101','{1}','{0}')",
                                            SqlText(billNumberID), DateTime.Now);

            int I = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
            return true;
        }
        /// <summary>
        /// 以方括号引用列名
        /// </summary>
        private static string SqlName(string name)
        {
            // Wraps a column name in square brackets and doubles any "]", so "qtopstartdate"
            // becomes "[qtopstartdate]" and "a]b" becomes "[a]]b]". Null is passed through as
            // null.
            return name == null ? null : "[" + name.Replace("]", "]]") + "]";
        }
    }
}
