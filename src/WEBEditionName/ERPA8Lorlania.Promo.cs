/*
 * Stages and saves a promotion bill's business units, products and employees in SQL Server,
 * building every statement with string.Format and running it through
 * SQLDBManger.getDbHelper(DBName). GetPromoStock, GetPromoPtype and GetPromoEtype each call a
 * create method for their working table first. When btypeid is non-empty they fill an _assist
 * table from a semicolon-separated list of parent ids. They then return one page of rows, with the
 * bill's total row count passed back through the ref parameter. InsertIntoPromo copies _assist
 * rows into the final ST_PROMO_* tables. AddSavePeriod and EditSavePeriod stamp the staging tables
 * with the bill number and then insert or update the ST_VCH_PROMO_PTYPE header, whose PROMODATA is
 * the product count read back after stamping.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using DBUtility.DBManager;
namespace DBUtility.WEBEditionName
{
    public partial class ERPA8Lorlania : BaseWEBEditionName
    {
        /// <summary>
        /// Builds one filter from btypeid, runs it, then writes one ST_PROMO_BTYPE_assist row per
        /// result row for billNid. Each btypeid entry must start with an id followed by a comma,
        /// e.g. "12,A;34,B". Any exception is caught and turned into false, including an entry with
        /// no comma (IndexOf returns -1, so Substring throws).
        /// </summary>
        public bool GetNotStock(string btypeid, string billNid, string DBName)
        {
            try
            {
                string[] SonBtypeidArr = btypeid.Split(';');
                string sql = "INSERT INTO ST_PROMO_STOCK select distinct BTYPE_ID,BTYPE_FULLNAME,0 IsPermit,0 DataUsed FROM v139_BASE_BTYPE where BILL_NTYPE =70 ";
                for (int i = 0; i < SonBtypeidArr.Length; i++)
                {
                    // Takes the text before the first comma; "12,A" gives "12".
                    string typeid=SonBtypeidArr[i].Substring(0, SonBtypeidArr[i].IndexOf(','));
                    // An id of "0" adds BTYPE_GROUPFLAG=0 to the conditions instead of a parent
                    // match.
                    if (typeid == "0")
                    {
                        sql += string.Format(" and BTYPE_GROUPFLAG={0}", 0);
                    }
                    else
                    {
                        // The first id is ANDed onto the base condition. Later ids open a new OR
                        // branch that repeats BILL_NTYPE =70, because AND binds tighter than OR.
                        // For "12,A;34,B" the tail becomes: and ...PARENTID='12' OR BILL_NTYPE =70
                        // and ...PARENTID='34'.
                        if(i==0)
                        {
                            sql += string.Format(" and v139_BASE_BTYPE.BTYPE_PARENTID='{0}'", EscapeSqlLiteral(typeid));
                        }
                        else
                        {
                            sql += string.Format(" OR BILL_NTYPE =70 and v139_BASE_BTYPE.BTYPE_PARENTID='{0}'", EscapeSqlLiteral(typeid));
                        }
                    }
                }
                DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
                string sqlBtype = string.Empty;
                // Every row becomes its own INSERT, and all of them are concatenated into a single
                // batch sent in one call. BILL_NID is written unquoted, so billNid has to be
                // numeric text.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    sqlBtype += string.Format(@"insert into ST_PROMO_BTYPE_assist (BILL_NID,BTYPE_ID,BTYPE_FULLNAME,BTYPE_NUMBER,IsPermit,DataUsed) values({0},'{1}','{2}','{3}',0,0) ", 
                        billNid,dt.Rows[i]["BTYPE_ID"],dt.Rows[i]["BTYPE_FULLNAME"],dt.Rows[i]["BTYPE_NUMBER"]);
                }
                // True only when the helper reports more than zero affected rows.
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlBtype) > 0 ? true : false;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Returns rows page+1 through page+pagesize ordered by BTYPE_ID, so page acts as a row
        /// offset: page=20 and pagesize=10 give rows 21 to 30. count is set from the bill's
        /// ST_PROMO_BTYPE rows, not from the size of the page.
        /// </summary>
        public override DataTable GetPromoStock(string btypeid, string billNid, int pagesize, int page,ref int count, string DBName)
        {
            // isSucc is not checked; the method continues whatever the create call returns.
            bool isSucc =CreatPromoStock(DBName);
            if(!string.IsNullOrEmpty(btypeid))
            {
                // When staging fails, the method returns an empty DataTable early and count keeps
                // its incoming value.
                if (!GetNotStock( btypeid, billNid, DBName))
                {
                    return new DataTable();
                }
            }
            string sqlStr = string.Format(@"SELECT * FROM 
                                            (SELECT BTYPE_ID,BTYPE_FULLNAME,IsPermit,DataUsed,ROW_NUMBER() OVER(ORDER BY BTYPE_ID) AS RowNumber from ST_PROMO_STOCK where BTYPE_ID in (select BTYPE_ID FROM ST_PROMO_BTYPE where BILL_NID= {2}))ST
                                            WHERE ST.RowNumber BETWEEN {0} and {1}",page+1,page+pagesize,billNid);
            string strCount = string.Format("select count(*) from ST_PROMO_BTYPE where BILL_NID= {0} ", billNid);
             count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(strCount);
            return SQLDBManger.getDbHelper(DBName).Query(sqlStr).Tables[0];
        }
        /// <summary>
        /// Removes one business unit from a bill; returns false when no row matched both values.
        /// </summary>
        public override bool DelPromoStockByID(string typeid, string billNumberID, string DBName)
        {
            string sqlStr = string.Format("delete from ST_PROMO_BTYPE where BTYPE_ID = '{0}' and BILL_NID = '{1}' ", EscapeSqlLiteral(typeid), EscapeSqlLiteral(billNumberID));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlStr) > 0 ? true : false;
        }
        /// <summary>
        /// Checks for a user table named ST_PROMO_PTYPE_assist and creates it when absent. Returns
        /// true on both paths, whatever the CREATE statement reports.
        /// </summary>
        public bool CreatePromoPtype(string DBName)
        {
            StringBuilder strSQL = new StringBuilder();
            string strbillid4s = "0";
            string strS1 = "SELECT OBJECT_ID('ST_PROMO_PTYPE_assist','u') A0";
            // OBJECT_ID yields NULL for a missing table. Convert.ToString turns that DBNull into
            // an empty string, which selects the create branch.
            strbillid4s = Convert.ToString(SQLDBManger.getDbHelper(DBName).GetFirstCell(strS1));
            if (string.IsNullOrEmpty(strbillid4s))
            {
                strSQL = new StringBuilder();
                strSQL.Append("CREATE TABLE [dbo].[ST_PROMO_PTYPE_assist](");
                // Each row gets a fresh GUID as its clustered key, and BILL_TYPE defaults to 4170
                // when an insert does not supply it.
                strSQL.Append("ATTACH_ID uniqueidentifier NOT NULL Default(NEWID()),");
                strSQL.Append("BILL_NID [int] NOT NULL,");
                strSQL.Append("BILL_TYPE [int] NOT NULL Default((4170)),");
                strSQL.Append("PTYPE_ID [nvarchar](36) NOT NULL,");
                strSQL.Append("PTYPE_NAME [nvarchar](120) NULL,");
                strSQL.Append("PTYPE_FULLNAME [nvarchar](120) NULL,");
                strSQL.Append("PTYPE_NUMBER [nvarchar](20) NULL,");
                strSQL.Append("MinPrice [float] NOT NULL Default((0)),");
                strSQL.Append("MaxPrice [float] NOT NULL Default((0)),");
                strSQL.Append("IsPermit [bit] NOT NULL Default((0)),");
                strSQL.Append("DataUsed [bit] NOT NULL Default((0)),");
                strSQL.Append("Note [nvarchar](255) NULL,");
                strSQL.Append("CONSTRAINT [PK_ST_PROMO_PTYPE_assist] PRIMARY KEY CLUSTERED");
                strSQL.Append("([ATTACH_ID] ASC)WITH (PAD_ASSIST = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]");
                strSQL.Append(") ON [PRIMARY]");
                int iRetrun = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSQL.ToString());

                return true;
            }
            return true;
        }
        /// <summary>
        /// Builds the filter the same way as GetNotStock, but uses it to select products from
        /// v139_BASE_Pstock whose BTYPE_ID is among the matched units. Each product becomes one
        /// ST_PROMO_PTYPE_assist insert; any exception returns false.
        /// </summary>
        public bool GetPeriodPromotion(string btypeid, string billNid, string DBName)
        {
            try
            {
                string[] SonBtypeidArr = btypeid.Split(';');
                string sql = string.Empty;
                for (int i = 0; i < SonBtypeidArr.Length; i++)
                {
                    // An entry without a comma is used whole here, so "12" and "12,A" both give
                    // "12". An entry that starts with a comma (IndexOf 0) is also kept whole.
                    string typeid = SonBtypeidArr[i].IndexOf(',') > 0 ? SonBtypeidArr[i].Substring(0, SonBtypeidArr[i].IndexOf(',')): SonBtypeidArr[i];
                    if (typeid == "0")
                    {
                        sql += string.Format(" and BTYPE_GROUPFLAG={0}", 0);
                    }
                    else
                    {
                        if (i == 0)
                        {
                            sql += string.Format(" and BTYPE_PARENTID='{0}'", EscapeSqlLiteral(typeid));
                        }
                        else
                        {
                            sql += string.Format(" OR BILL_NTYPE =70 and BTYPE_PARENTID='{0}'", EscapeSqlLiteral(typeid));
                        }
                    }
                }
                // The filter text starts with " and" or " OR", so it is spliced directly after
                // BILL_NTYPE =70 inside the subquery.
                string selSql = string.Format(
                    @"select PTYPE_ID,PTYPE_NAME,PTYPE_FULLNAME,PTYPE_NUMBER,MinPrice,MaxPrice from v139_BASE_Pstock where BTYPE_ID in (select BTYPE_ID from v139_BASE_BTYPE where BILL_NTYPE =70 {0})", sql);
                DataTable dt = SQLDBManger.getDbHelper(DBName).Query(selSql).Tables[0];
                string sqlPtype = string.Empty;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Placeholders follow a different order from the columns. {0} is BILL_NID and
                    // {4} is the literal 4170 for BILL_TYPE. {1} is PTYPE_ID and {2}/{3} are the
                    // names. {5} and {6} are both PTYPE_NUMBER, the second going into Note. {7} is
                    // MinPrice and {9} is MaxPrice, while argument {8} is not referenced. An empty
                    // PTYPE_ID is replaced by a new GUID so the NOT NULL column is filled.
                    sqlPtype += string.Format(
            @"insert into ST_PROMO_PTYPE_assist (BILL_NID,BILL_TYPE,PTYPE_ID,PTYPE_NAME,PTYPE_FULLNAME,PTYPE_NUMBER,Note,MinPrice,MaxPrice,IsPermit,DataUsed) 
            values({0},{4},'{1}','{2}','{3}','{5}','{6}',{7},{9},0,0) ", billNid, string.IsNullOrEmpty(dt.Rows[i]["PTYPE_ID"].ToString()) ? Guid.NewGuid().ToString() : dt.Rows[i]["PTYPE_ID"], dt.Rows[i]["PTYPE_NAME"], dt.Rows[i]["PTYPE_FULLNAME"], "4170", dt.Rows[i]["PTYPE_NUMBER"], dt.Rows[i]["PTYPE_NUMBER"], dt.Rows[i]["MinPrice"], "0", dt.Rows[i]["MaxPrice"]);
                }
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlPtype) > 0 ? true : false;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Same flow as GetPromoStock, applied to products, with the same offset-style paging.
        /// </summary>
        public override DataTable GetPromoPtype(string btypeid, string billNid, int pagesize, int page, ref int count, string DBName)
        {
            bool isSucc = CreatePromoPtype(DBName);
            if (!string.IsNullOrEmpty(btypeid))
            {
                if (!GetPeriodPromotion(btypeid, billNid, DBName))
                {
                    return new DataTable();
                }
            }
            // Row numbers are assigned over all of ST_PROMO_PTYPE_assist, ordered by PTYPE_ID. The
            // page window and the test against this bill's ST_PROMO_PTYPE ids are then applied
            // together in the outer WHERE.
            string sqlStr = string.Format(@"SELECT * FROM 
                                            (SELECT PTYPE_ID,PTYPE_FULLNAME,IsPermit,DataUsed,ROW_NUMBER() OVER(ORDER BY PTYPE_ID) AS RowNumber from ST_PROMO_PTYPE_assist)ST
                                            WHERE ST.RowNumber BETWEEN {0} and {1} and PTYPE_ID in (select PTYPE_ID FROM ST_PROMO_PTYPE where BILL_NID= {2})", page + 1, page + pagesize, billNid);
            string strCount = string.Format("select count(*) from ST_PROMO_PTYPE where BILL_NID= {0} ", billNid);
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(strCount);
            return SQLDBManger.getDbHelper(DBName).Query(sqlStr).Tables[0];
        }
        /// <summary>
        /// Removes one product from the bill's final ST_PROMO_PTYPE list; returns false when
        /// nothing matched.
        /// </summary>
        public override bool DelPromoPtypeByID(string typeid, string billNumberID, string DBName)
        {
            string sqlStr = string.Format("delete from ST_PROMO_PTYPE where PTYPE_ID ='{0}' and BILL_NID = '{1}' ", EscapeSqlLiteral(typeid), EscapeSqlLiteral(billNumberID));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlStr) > 0 ? true : false;
        }
        /// <summary>
        /// Sets MinPrice on every product of the bill. price and billNumberID go in unquoted, so
        /// both must be numeric text: "9.5" and "12" give SET MinPrice =9.5 where BILL_NID =12.
        /// </summary>
        public override Boolean SetPrices(string price, string billNumberID, string DBName)
        {
            string strUpdate = string.Format("UPDATE ST_PROMO_PTYPE SET MinPrice ={0} where BILL_NID ={1}", price, billNumberID);
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strUpdate) > 0 ? true : false;
        }
        /// <summary>
        /// fieldName is used as a column name and fieldValue is inserted unquoted, so text values
        /// need their own quotes. When fieldValue2 is non-empty, a second update for fieldName2 is
        /// appended and both run in one batch. Returns true when the helper reports any affected
        /// rows.
        /// </summary>
        public override Boolean SetPromoptype(string typeid,string fieldValue, string fieldName, string fieldValue2, string fieldName2, string billNumberID, string DBName)
        {
            string strUpdate = string.Format("UPDATE ST_PROMO_PTYPE SET {1}={2} WHERE PTYPE_ID ='{0}' and BILL_NID={3} ", typeid, fieldName, fieldValue, billNumberID);

            if (!string.IsNullOrEmpty(fieldValue2))
            {
                strUpdate += string.Format("UPDATE ST_PROMO_PTYPE SET {1}={2} WHERE PTYPE_ID ='{0}' and BILL_NID={3} ", typeid, fieldName2, fieldValue2, billNumberID);
            }
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strUpdate) > 0 ? true : false;
        }
        /// <summary>
        /// Same existence check and create pattern as CreatePromoPtype, for ST_PROMO_EMPLOYEE. Here
        /// the key is an identity ID, which GetPromoEtype uses for ordering.
        /// </summary>
        public bool CreatePromoEtype(string DBName)
        {
            StringBuilder strSQL = new StringBuilder();
            string strbillid4s = "0";
            string strS1 = "SELECT OBJECT_ID('ST_PROMO_EMPLOYEE','u') A0";
            strbillid4s = Convert.ToString(SQLDBManger.getDbHelper(DBName).GetFirstCell(strS1));
            if (string.IsNullOrEmpty(strbillid4s))
            {
                strSQL = new StringBuilder();
                strSQL.Append("CREATE TABLE [dbo].[ST_PROMO_EMPLOYEE](");
                strSQL.Append("ID int IDENTITY(1,1) NOT NULL,");
                strSQL.Append("EMPLOYEE_ID [nvarchar](36) NOT NULL,");
                strSQL.Append("EMPLOYEE_FULLNAME [nvarchar](120) NULL,");
                strSQL.Append("EMPLOYEE_NUMBER [nvarchar](20) NULL,");
                strSQL.Append("IsPermit [bit] NOT NULL Default((0)),");
                strSQL.Append("DataUsed [bit] NOT NULL Default((0)),");
                strSQL.Append("Note [nvarchar](255) NULL,");
                strSQL.Append("CONSTRAINT [PK_ST_PROMO_EMPLOYEE] PRIMARY KEY CLUSTERED");
                strSQL.Append("([ID] ASC)WITH (PAD_ASSIST = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]");
                strSQL.Append(") ON [PRIMARY]");
                int iRetrun = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSQL.ToString());

                return true;
            }            
                return true;
            
        }
        /// <summary>
        /// Selects employees of the matched units from ST_BASE_Employee and stages them in
        /// ST_PROMO_EMPLOYEE_assist for billNid. As in GetNotStock, every btypeid entry needs a
        /// comma, or the catch returns false.
        /// </summary>
        public bool GetNoEmployee(string btypeid, string billNid, string DBName)
        {
            try
            {
                string[] SonBtypeidArr = btypeid.Split(';');
                string sql = string.Empty;
                for (int i = 0; i < SonBtypeidArr.Length; i++)
                {
                    string typeid = SonBtypeidArr[i].Substring(0, SonBtypeidArr[i].IndexOf(','));
                    if (typeid == "0")
                    {
                        sql += string.Format(" and BTYPE_GROUPFLAG={0}", 0);
                    }
                    else
                    {
                        if (i == 0)
                        {
                            sql += string.Format(" and BTYPE_PARENTID='{0}'", EscapeSqlLiteral(typeid));
                        }
                        else
                        {
                            sql += string.Format(" OR BILL_NTYPE =70 and BTYPE_PARENTID='{0}'", EscapeSqlLiteral(typeid));
                        }
                    }
                }
                string selSql =string.Format( @"select EMPLOYEE_ID,EMPLOYEE_NAME from ST_BASE_Employee where BTYPE_ID in(select BTYPE_ID from v139_BASE_BTYPE where BILL_NTYPE =70  {0})",sql);
                DataTable dt = SQLDBManger.getDbHelper(DBName).Query(selSql).Tables[0];
                string sqlBtype = string.Empty;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // EMPLOYEE_NAME fills both EMPLOYEE_FULLNAME and EMPLOYEE_NUMBER.
                    sqlBtype += string.Format(@"insert into ST_PROMO_EMPLOYEE_assist (BILL_NID,EMPLOYEE_ID,EMPLOYEE_FULLNAME,EMPLOYEE_NUMBER,IsPermit,DataUsed) values({0},'{1}','{2}','{3}',0,0) ", billNid, dt.Rows[i]["EMPLOYEE_ID"], dt.Rows[i]["EMPLOYEE_NAME"],dt.Rows[i]["EMPLOYEE_NAME"]);
                }
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlBtype) > 0 ? true : false;

            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Numbers rows over all of ST_PROMO_EMPLOYEE by identity ID, which is insertion order. It
        /// then keeps those in the page window whose EMPLOYEE_ID appears for this bill; count is
        /// the bill's row total.
        /// </summary>
        public override DataTable GetPromoEtype(string btypeid, string billNid, int pagesize, int page,ref int count, string DBName)
        {
            bool isSucc = CreatePromoEtype(DBName);
            if (!string.IsNullOrEmpty(btypeid))
            {
                if (!GetNoEmployee(btypeid, billNid, DBName))
                {
                    return new DataTable();
                }
            }
            string sqlStr = string.Format(@"SELECT * FROM 
                                            (SELECT EMPLOYEE_ID,EMPLOYEE_FULLNAME,IsPermit,DataUsed,ROW_NUMBER() OVER(ORDER BY ID) AS RowNumber from ST_PROMO_EMPLOYEE)ST
                                            WHERE ST.RowNumber BETWEEN {0} and {1} and EMPLOYEE_ID in (select EMPLOYEE_ID FROM ST_PROMO_EMPLOYEE where BILL_NID= {2})", page + 1, page + pagesize, billNid);
            string strCount = string.Format("select count(*) from ST_PROMO_EMPLOYEE where BILL_NID= {0} ", billNid);
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(strCount);
            return SQLDBManger.getDbHelper(DBName).Query(sqlStr).Tables[0];
        }
        /// <summary>
        /// Removes one employee from a bill; returns false when no row matched both values.
        /// </summary>
        public override bool DelPromoEtype(string typeid, string billNumberID, string DBName)
        {
            string sqlStr = string.Format("delete from ST_PROMO_EMPLOYEE where EMPLOYEE_ID = '{0}' and BILL_NID = '{1}' ", EscapeSqlLiteral(typeid), EscapeSqlLiteral(billNumberID));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlStr) > 0 ? true : false;
        }

        /// <summary>
        /// Ensures all working tables exist, then sends one batch that moves the staged data for
        /// the bills into the final tables. billNumberID is placed inside IN(...), so a list such
        /// as "12,13" covers several bills.
        /// </summary>
        public override bool InsertIntoPromo(string billNumberID, string DBName)
        {
            bool isA = CreatPromoStock( DBName);
            bool isB = CreatePromoBtype( DBName);
            bool isSuccC = CreatePromoPtype( DBName);
            bool isD = CreatePromoEtype( DBName);
            bool isU = CreatePromoPtype_List( DBName);

            // NOT EXISTS skips business units already present in ST_PROMO_STOCK, so repeated calls
            // add no duplicate BTYPE_ID rows. The left join leaves BillTypeName NULL when
            // v139_BASE_BTYPE has no match.
            string update = string.Format(@"INSERT INTO ST_PROMO_STOCK(BTYPE_ID,BTYPE_FULLNAME,IsPermit,DataUsed,OrderNo,BillTypeName)
            SELECT A.BTYPE_ID,A.BTYPE_FULLNAME,1 IsPermit,1 DataUsed,A.OrderNo,B.BillTypeName  from ST_VCH_Promo_Btype A 
            left join v139_BASE_BTYPE B on A.BTYPE_ID=B.BTYPE_ID
            where NOT EXISTS(SELECT 1 FROM ST_PROMO_STOCK WHERE ST_PROMO_STOCK.BTYPE_ID=A.BTYPE_ID) and A.BILLNUMBERID in({0})",billNumberID);
            // SELECT * copies by position, so each _assist table and its final table need the same
            // column count and order.
            update += string.Format(@"INSERT INTO ST_PROMO_BTYPE SELECT * FROM ST_PROMO_BTYPE_assist WHERE BILL_NID in ({0})", billNumberID);
            update += string.Format("UPDATE ST_PROMO_STOCK SET DataUsed=1 , IsPermit =1 where BTYPE_ID in (select BTYPE_ID from ST_PROMO_BTYPE_assist ) and BILL_NID in ({0})", billNumberID);
            update += string.Format(@"INSERT INTO ST_PROMO_PTYPE select * from  ST_PROMO_PTYPE_assist where BILL_NID in ({0})",billNumberID);
            update += string.Format(@"INSERT INTO ST_PROMO_Employee select * from  ST_PROMO_EMPLOYEE_assist where BILL_NID in ({0})",billNumberID);
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(update) > 0 ? true : false;
        }
        /// <summary>
        /// True when at least one header row exists for the bill number.
        /// </summary>
        public override bool BoolPtomoPtype(string billNumberId, string DBName)
        {
            string sql = string.Format("select  COUNT(1) from ST_VCH_PROMO_PTYPE where BILLNUMBERID = {0}", billNumberId);
            return Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(sql)) > 0;
        }
        /// <summary>
        /// Runs in this order: ensure the tables exist, stamp the staging tables with billnumberId,
        /// then insert the header. SavePromoPtype runs while the format arguments are evaluated, so
        /// PROMODATA receives the number of staged products that now carry this bill number.
        /// </summary>
        public override Boolean AddSavePeriod(string check, string pmStartDate, string pmEndDate, string strdatename, string enddatename, string txtbfullname, string rsRemark, string billNid, string billnumberId, string loginid, string DBName)
        {
            bool isA = CreatPromoStock( DBName);
            bool isB = CreatePromoBtype( DBName);
            bool isSuccC = CreatePromoPtype( DBName);
            bool isD = CreatePromoEtype( DBName);
            bool isU = CreatePromoPtype_List( DBName);

            bool isSaveA = SavePromoStock( billnumberId, DBName);
            bool isSaveB = SavePromoBtype(billnumberId, DBName);
            bool isSaveC = SavePromoEmploee( billnumberId, DBName);
            // PERIODCOUNT is the number of comma-separated entries: "3,5,7" gives 3, and an empty
            // check gives 1 because Split returns one empty element.
            string[] checkArr = check.Split(',');

            // Placeholders map out of column order. {1} billNid goes to FNID, and {4} is today's
            // culture-formatted short date with hyphens replaced by slashes, for BILLDATE. {3}
            // loginid goes unquoted into BILLNETPRICE, {8} the raw check string into FNIDSTR, and
            // {13} the current time into CDATE. BILLTYPE and BILLTYPENAME are fixed literals.
            string sqlStr = string.Format("insert into ST_VCH_PROMO_PTYPE(BILLNUMBERID,FNID,BILLTYPE,BILLTYPENAME,TXTBFULLNAME,BILLDATE,PMSTARTDATE,PMENDDATE,PROMODATA,BILLNETPRICE,STRDATENAME,ENDDATENAME,PERIODCOUNT,FNIDSTR,REMARK,CDATE) values('{0}','{1}',5742,'护肤月促销',"+
                " '{2}','{4}','{5}','{6}',{11},{3},'{9}','{10}',{7},'{8}','{12}','{13}');",
                billnumberId, billNid, txtbfullname, loginid, System.DateTime.Now.ToShortDateString().Replace("-", "/"),
                 pmStartDate, pmEndDate, checkArr.Length, check, strdatename, enddatename, this.SavePromoPtype(billnumberId,DBName).ToString(), rsRemark, System.DateTime.Now);


            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlStr) > 0 ? true : false;
        }
        /// <summary>
        /// Refreshes the staging tables and updates the existing header in place. BILLDATE, CDATE,
        /// FNID and BILLNETPRICE keep the values written when the header was inserted.
        /// </summary>
        public override Boolean EditSavePeriod(string check, string pmStartDate, string pmEndDate, string strdatename, string enddatename, string txtbfullname, string rsRemark, string billNid, string billnumberId, string LoginId, string DBName)
        {
            bool isA = CreatPromoStock( DBName);
            bool isB = CreatePromoBtype( DBName);
            bool isSuccC = CreatePromoPtype( DBName);
            bool isD = CreatePromoEtype( DBName);
            bool isU = CreatePromoPtype_List( DBName);

            string sqlDelpromo = string.Format("select FNIDSTR from ST_VCH_PROMO_PTYPE where BILLNUMBERID ={0}", billnumberId);
            int iADel = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlDelpromo);

            bool isX = SavePromoStock( billnumberId, DBName);
            bool isY = SavePromoBtype( billnumberId, DBName);
            bool isZ = SavePromoEmploee( billnumberId, DBName);
            string[] checkArr = check.Split(',');
            // DBName is passed as argument {10}, which the format string does not reference.
            // PROMODATA is again the staged product count returned by SavePromoPtype.
            string sqlStr = string.Format("update ST_VCH_PROMO_PTYPE set txtbfullname='{0}',FNIDSTR='{1}',PERIODCOUNT={2},PMSTARTDATE='{3}',PMENDDATE='{4}',STRDATENAME='{5}',ENDDATENAME='{6}',REMARK='{7}',PROMODATA={8} where BILLNUMBERID={9}",
                txtbfullname, check, checkArr.Length, pmStartDate, pmEndDate, strdatename, enddatename, rsRemark, this.SavePromoPtype(billnumberId,DBName).ToString(), billnumberId, DBName);
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlStr) > 0 ? true : false;

        }
        /// <summary>
        /// The update has no WHERE clause, so every row in ST_PROMO_PTYPE_assist gets a new
        /// ATTACH_ID, this BILL_NID and the current time. The count that follows returns how many
        /// rows now carry the bill number.
        /// </summary>
        public Int32 SavePromoPtype(String billNumberId, String DBName)
        {
            string sql = string.Format(@"update ST_PROMO_PTYPE_assist set ATTACH_ID=newId(),BILL_NID={0},TRDATE ='{1}' ", billNumberId, System.DateTime.Now);
            Int32 m = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
            string strCount = string.Format(@"select count(*) from ST_PROMO_PTYPE_assist where BILL_NID= {0} ", billNumberId);
            return (Int32)SQLDBManger.getDbHelper(DBName).GetFirstCell(strCount);
        }
        /// <summary>
        /// Stamps every row of ST_PROMO_BTYPE_temp with a new id, the bill number and the current
        /// time. Returns true whatever the update reports.
        /// </summary>
        public Boolean SavePromoStock(String billNumberId, String DBName)
        {
            string sql = string.Format(@"update ST_PROMO_BTYPE_temp set ATTACH_ID=newid(),BILL_NID ={0},TRDATE ='{1}' ", billNumberId, System.DateTime.Now);
            Int32 m = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
            return true;
        }
        /// <summary>
        /// Stamps every ST_PROMO_BTYPE_assist row like SavePromoStock does, and also copies each
        /// row's ID into OrderNo so the saved order follows ID. Returns true whatever the update
        /// reports.
        /// </summary>
        public Boolean SavePromoBtype(String billNumberID, String DBName)
        {
            string sql = string.Format(@"update ST_PROMO_BTYPE_assist set ATTACH_ID=newId(),BILL_NID={0},TRDATE ='{1}',OrderNo=ID ", billNumberID, System.DateTime.Now);
            Int32 m = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
            return true;
        }
    }
}
