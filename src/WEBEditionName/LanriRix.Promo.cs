/*
 * Runs the SQL Server reads, deletes and updates behind several promotion grids, each keyed by a
 * bill id: aStock rows (GetPromoBtype), aClientPriceday rows (GetPromoStock) and aClientPriceTemp
 * rows (GetPromoPtype), plus column upgrades for aClientMergeDetail. Each of the three Get methods
 * first calls its Create/Creat method to add missing columns. When a filter string is given, it
 * then calls a cleanup helper that deletes the bill's rows matching that filter. Only after that
 * does it read the total into the ref count and return one ROW_NUMBER page. Every statement goes
 * through SQLDBManger.getDbHelper(DBName), and the Del/Set methods report success as an
 * affected-row count above zero.
 */
using System;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using DBUtility.DBManager;
using System.Data;
using System.Data.SQLite;
using System.Data.OleDb;

namespace DBUtility.WEBEditionName
{
    public partial class LanriRix : BaseWEBEditionName
    {
     
        /// <summary>
        /// Wraps a column name in T-SQL square brackets and doubles any closing bracket inside it,
        /// so "cPrice01" becomes "[cPrice01]" and "a]b" becomes "[a]]b]". A null name stays null,
        /// and string.Format then writes nothing in its place.
        /// </summary>
        private static string QuoteSqlIdentifier(string name)
        {
            return name == null ? null : "[" + name.Replace("]", "]]") + "]";
        }
       
        /// <summary>
        /// Joins five string pieces into one command aimed at the aDefinition row whose
        /// aDefinitionID is 'am_killerColor', with Id passed through EscapeSqlLiteral. It then
        /// appends five more IsSynch segments in the order '0', 'X', 'Y', 'P', 'U', so the whole
        /// text goes to the database as a single call.
        /// </summary>
        public override Boolean DelPrmnotionData(string Id,string DBName)
        {
            string[] spList = new string[5];
            spList[0] = "update aDefinition set ";
            spList[1] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            spList[2] = "Image='',";
            spList[3] = EscapeSqlLiteral(Id);
            spList[4] = "where aDefinitionID='am_killerColor' ";
            string str = string.Concat(spList);

            str = str + "IsSynch='0'," + EscapeSqlLiteral(Id) + "where aDefinitionID='am_killerColor' ";

            str = str + "IsSynch='X'," + EscapeSqlLiteral(Id) + "where aDefinitionID='am_killerColor' ";

            str = str + "IsSynch='Y'," + EscapeSqlLiteral(Id) + "where aDefinitionID='am_killerColor' ";

            str = str + "IsSynch='P'," + EscapeSqlLiteral(Id) + "where aDefinitionID='am_killerColor' ";
            str = str + "IsSynch='U'," + EscapeSqlLiteral(Id) + "where aDefinitionID='am_killerColor' ";

            // The result is true only when ExcueNoQuery reports more than zero affected rows, and
            // false otherwise.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(str)>0?true:false;
        }
        /// <summary>
        /// Returns today's aStockBill rows of one bill kind. The kind is 'at_in' followed by type,
        /// so type "01" matches aCivilID 'at_in01'. Style 112 of convert gives today's date as
        /// yyyymmdd, which must equal AutoDate exactly.
        /// </summary>
        public override DataTable GetMaxBIllcode(string type,string DBName)
        {
            string sql = @"select dDate,sCode,sNumber from aStockBill
                         where aCivilID='at_in" + EscapeSqlLiteral(type) + @"' and AutoDate=convert(varchar(8),getdate(),112)
                               ";
            // Only the first table of the returned DataSet is used.
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }
        /// <summary>
        /// Deletes the bill's aStock rows whose client matches any id in btypeid. It returns true
        /// when nothing matched, false on any exception or when the delete affects no rows, and the
        /// result of the delete otherwise. GetPromoBtype treats false as a reason to return an
        /// empty table.
        /// </summary>
        public bool GetNoClient(string btypeid, string billNid,string DBName)
        {
            try
            {
                // btypeid is a semicolon-separated list of items, and each item holds an id before
                // its first comma, such as "12,a;34,b".
                string[] res = btypeid.Split(';');

                string sql = @"select aTypeId, kClientId, aCivilID from  kClient 
                          where (";

                for (int i = 0; i < res.Length; i++)
                {
                    // An item without a comma makes IndexOf return -1, so Substring throws
                    // ArgumentOutOfRangeException. The catch below then turns that into false.
                    string val = res[i].Substring(0, res[i].IndexOf(','));

                    // An id of "0" adds the exact test kClientID in (0) instead of a LIKE pattern.
                    if (val == "0")
                    {
                        sql += string.Format(" kClientID in ({0})", 0);
                    }
                    else
                    {
                        // The first item opens the condition and later items are joined with "or".
                        // For "12,a;34,b" this gives kClientID like '%12%' or kClientID like
                        // '%34%'.
                        if (i == 0)
                        {
                            sql += string.Format(" kClientID like  '%{0}%'", EscapeSqlLiteral(val));
                        }
                        else
                        {
                            sql += string.Format("  or  kClientID like  '%{0}%'", EscapeSqlLiteral(val));
                        }
                    }
                }

                // Closes the parenthesised client condition so that the bill-id test applies to
                // all of its alternatives together.
                sql += ") and aCivilID='" + EscapeSqlLiteral(billNid) + "' order by aCivilID";


                DataTable dtCont = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];

                // No matching rows means there is nothing to remove, so true lets the caller go on
                // to the paged read.
                if (dtCont == null || dtCont.Rows.Count < 1) { return true; }


                string fSql = string.Empty;


                // Builds one batch with a delete per matched row, keyed by bill, type and client,
                // and runs it in a single ExcueNoQuery call.
                for (int j = 0; j < dtCont.Rows.Count; j++)
                {
                    fSql += string.Format(@"delete  from  aStock  
                                                    where aCivilId='{0}'  and aTypeId ='{1}'  and  kClientId='{2}'
                                                     ", EscapeSqlLiteral(billNid), dtCont.Rows[j]["aTypeId"],
                     dtCont.Rows[j]["kClientId"], dtCont.Rows[j]["aCivilID"]);
                }

                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(fSql) > 0 ? true : false;

            }
            catch (Exception ex)
            {
                return false;
            }
        }
        
        /// <summary>
        /// Returns one page of the bill's aStock rows joined to aType, limited to types with
        /// kKtypeid &gt; 0 and ordered by iQty descending. Before reading, it sets count to the
        /// number of joined rows for the bill. If btypeid is given and GetNoClient fails, it
        /// returns an empty DataTable and leaves count unchanged.
        /// </summary>
        public override DataTable GetPromoBtype(string btypeid,string billNid, int pagesize,int page,ref int count,string DBName)
        {
            // The boolean result is not checked, so the read goes ahead whatever the column step
            // returns.
            bool res = CreatePromoBtype(DBName);

            if (!string.IsNullOrEmpty(btypeid))
            {
                if (!GetNoClient(btypeid, billNid,DBName))
                {
                    return new DataTable();
                }
            }

            // The page bounds come from pagesize ({0}) and page ({1}), with page counted from 1.
            // For pagesize 20 and page 3 the query keeps row_id 41 through 60.
            string sql = string.Format(@"WITH tempBillRowbtype AS
                               (select aStock.aStockId
                                                  , aStock.aOrderStockId
                                                  , aStock.kCompanyId
                                                  , aStock.kTypeId
                                                  , aStock.iQty
                                                   ,isnull(aStock.iBuyingPrice,0) as iBuyingPrice
                                                   ,isnull(aStock.iSellingPrice,0) as iSellingPrice
                                                   ,isnull(aStock.iWholeSalePrice,0) as iWholeSalePrice
                                                   ,aStock.iLocal_Total
                                                   , aStock.aStockTime
                                                   , aStock.aCivilID
                                                   , aStock.kClientId
                                                   , aStock.bLossStock
                                                   , aStock.sRemark
                                                   , aStock.iDigit
                                                   , aStock.bHomepage
                                                   , aStock.dMadeDate
                                                   , aStock.iPeriodofValidity
                                                   , aStock.sSysSource
                                                   , aStock.dServerTime
                                                   , aStock.dLocalTime
                                                   , aStock.dDate
                                                   , aStock.IsClosed
                                                   , aStock.IsSale
                                                   , aStock.bLocked
                                                   , aStock.sSyncDate
                                                   , aStock.aSaleID
                                                   , aStock.iSolutionQty
                                                   , aStock.bPresent
                                                   , aStock.bSet
                                                   , aStock.PrintingTimes
                                                   , aStock.bPrinted
                                                   ,  ROW_NUMBER() OVER(
                                                        ORDER BY aStock.iQty DESC
                                                    ) row_id
                                             FROM aType
                                                                            INNER JOIN  aStock
                                                         ON aType.aTypeId = aStock.kTypeId
                                             WHERE  aStock.aCivilID ='{2}' and aType.kKtypeid>0) 
                                               SELECT * FROM tempBillRowbtype t1 WHERE t1.row_id 
                                             BETWEEN  ({1} - 1) 
                                          * {0} + 1 AND  {1} 
                                          * {0}", pagesize, page, EscapeSqlLiteral(billNid));


            // The count has no kKtypeid filter. It counts every aStock row of the bill that joins
            // to an aType row.
            string Countsql = string.Format(@" SELECT count(1)  FROM  aType
                                                                            INNER JOIN  aStock
                                                         ON aType.aTypeId = aStock.kTypeId
                                             WHERE aStock.aCivilID ='{0}'", EscapeSqlLiteral(billNid));


            // Unboxing the first cell to int relies on count(1) returning a SQL int value.
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(Countsql);

            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];


        }

        /// <summary>
        /// Removes the bill's aStock rows for one kTypeId. It returns true when at least one row
        /// was deleted.
        /// </summary>
        public override bool DelPromoBtypeByID(string btypeid,string billnumberId, string DBName)
        {
            string Delsql = string.Format(@"  delete from    [aStock]
                                                        where [kTypeId]= '{0}' and [aCivilID]='{1}' 
                                                    ", EscapeSqlLiteral(btypeid), EscapeSqlLiteral(billnumberId));

            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(Delsql)>0?true:false;
        }

        /// <summary>
        /// Adds the iCost, sIsCost and iCurrency_Cost columns to aClientPriceday when they are
        /// missing. Each new column is NOT NULL with a named default of 0. The method returns true
        /// whenever no exception is thrown.
        /// </summary>
        public Boolean CreatPromoStock(string DBName)
        {
            StringBuilder strSql = new StringBuilder();

            string ColumnName = "type_id";

            string mssql = @"select name from syscolumns 
                                where id = object_id('aClientPriceday') 
                                and name='type_id' ";
            // GetFirstCell's value is converted with ToString before the comparison below.
            ColumnName = SQLDBManger.getDbHelper(DBName).GetFirstCell(mssql).ToString();

            // The ALTER batch is skipped only when that first cell reads "1".
            if (ColumnName == "1") { return true; }

            strSql = new StringBuilder();
            // Each ALTER runs behind its own "if not exists" check on syscolumns, so running the
            // batch again leaves columns that are already there untouched.
            strSql.Append("if not exists (select * from dbo.syscolumns where id = object_id('aClientPriceday') and name = 'iCost') ");
            strSql.Append("ALTER table aClientPriceday ADD [iCost] decimal(19,6) NOT NULL CONSTRAINT [DF_CP_Cost] DEFAULT 0;");
            strSql.Append("if not exists (select * from dbo.syscolumns where id = object_id('aClientPriceday') and name = 'sIsCost') ");
            strSql.Append("ALTER table aClientPriceday ADD [sIsCost] int NOT NULL CONSTRAINT [DF_cp_sIsCost] DEFAULT 0;");
            strSql.Append("if not exists (select * from dbo.syscolumns where id = object_id('aClientPriceday') and name = 'iCurrency_Cost') ");
            strSql.Append("ALTER table aClientPriceday ADD [iCurrency_Cost] decimal(19,6) NOT NULL CONSTRAINT [DF_cp_Currency_Cost] DEFAULT 0;");

            // The affected-row count is kept in rows but never used to decide the return value.
            int rows = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());

            return true;

        }

        /// <summary>
        /// Works like GetNoClient, but on aClientPriceday, matching type_id against the filter and
        /// deleting by bill, type and client. It returns true when nothing matched and false on an
        /// exception or when the delete affects zero rows.
        /// </summary>
        public bool GetNotStock(string btypeid, string billNid,string DBName)
        {
            try
            {
                string[] res = btypeid.Split(';');

              string  sql = @"select type_id, client_id, bill_id from  aClientPriceday 
                                where (";

                for (int i = 0; i < res.Length; i++)
                {
                    string val = res[i].Substring(0, res[i].IndexOf(','));

                    if (val == "0")
                    {
                        sql+=string.Format(" type_id in ({0})",0);
                    }
                    else
                    {
                        if (i == 0)
                        {
                            sql += string.Format(" type_id like  '%{0}%'", EscapeSqlLiteral(val));
                        }
                        else
                        {
                            sql += string.Format("  or  type_id like  '%{0}%'", EscapeSqlLiteral(val));
                        }
                    }
                }

                sql += ") and bill_id='" + EscapeSqlLiteral(billNid) + "' order by bill_id";


                DataTable dtCont = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];

                if (dtCont == null || dtCont.Rows.Count < 1) { return true; }


                string fSql = string.Empty;


                for (int j = 0; j < dtCont.Rows.Count; j++)
                {
                    // client_id is written into the delete without quotes, while bill_id and
                    // type_id are quoted.
                    fSql += string.Format(@"delete  from  aClientPriceday  
                                                    where bill_id='{0}'  and type_id ='{1}'  and  client_id ={2}
                                                     ", EscapeSqlLiteral(billNid), dtCont.Rows[j]["type_id"],
                                       dtCont.Rows[j]["client_id"], dtCont.Rows[j]["bill_id"]);
                }

                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(fSql) > 0 ? true : false;
        
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns one page of the bill's aClientPriceday rows, numbered by bill_id ascending.
        /// Because every row has the same bill_id, that ordering does not fix which row falls on
        /// which page. It follows the same Create, cleanup, count, page sequence as GetPromoBtype
        /// and returns an empty table when GetNotStock fails.
        /// </summary>
        public override DataTable GetPromoStock(string btypeid, string billNid, int pagesize, int page, ref int count,string DBName)
        {
            bool res = CreatPromoStock(DBName);

            if (!string.IsNullOrEmpty(btypeid))
            {
                if (!GetNotStock(btypeid, billNid,DBName))
                {
                    return new DataTable();
                }
            }

            // The page bounds work as in GetPromoBtype: pagesize 10 and page 1 keep row_id 1
            // through 10.
            string sql = string.Format(@"WITH tempBillRowstock AS
                               (SELECT * ,
                                            ROW_NUMBER() OVER (
                                                ORDER BY bill_id      ASC   
                                            ) AS row_id
                                     FROM aClientPriceday where bill_id='{2}')
                                     SELECT * FROM tempBillRowstock t1 WHERE t1.row_id 
                                             BETWEEN  ({1} - 1) 
                                          * {0} + 1 AND  {1} 
                                          * {0}  ", pagesize, page, EscapeSqlLiteral(billNid));


            string Countsql = string.Format(@"  select Count(1) from aClientPriceday where bill_id='{0}'", EscapeSqlLiteral(billNid));


            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(Countsql);


                      

            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];

        }

        /// <summary>
        /// Deletes the bill's aClientPriceday rows with the given type_id. It returns true when at
        /// least one row was removed.
        /// </summary>
        public override bool DelPromoStockByID(string typeid, string billNumberID, string DBName)
        {
            string Delsql = string.Format(@"  delete from  aClientPriceday  
                                                        where type_id ='{0}'  and  bill_id ='{1}'
                                                    ", EscapeSqlLiteral(typeid), EscapeSqlLiteral(billNumberID));

            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(Delsql)  > 0;
        }

        /// <summary>
        /// Adds six columns to aClientPriceTemp when they are missing: bDel, bActive, CivilType,
        /// DiscountCivilID, iCost, sIsCost and iCurrency_Cost. The early-return test and the
        /// per-column existence guards work the same way as in CreatPromoStock.
        /// </summary>
        public Boolean CreatePromoPtype(string DBName)
        {
            StringBuilder strSql = new StringBuilder();

            string ColumnName = "CivilType";

            string mssql = @"select name from syscolumns 
                                where id = object_id('aClientPriceTemp') 
                                and name='CivilType' ";
            ColumnName = SQLDBManger.getDbHelper(DBName).GetFirstCell(mssql).ToString();

            if (ColumnName == "1") { return true; }

            strSql = new StringBuilder();
            strSql.Append("if not exists (select * from dbo.syscolumns where id = object_id('aClientPriceTemp') and name = 'bDel') ");
            strSql.Append("ALTER table aClientPriceTemp ADD [bDel] int NOT NULL CONSTRAINT [DF_cpt_bDel] DEFAULT 0; ");
            strSql.Append("if not exists (select * from dbo.syscolumns where id = object_id('aClientPriceTemp') and name = 'bActive') ");
            // bActive is the only int flag here whose default is 1 rather than 0.
            strSql.Append("ALTER table aClientPriceTemp ADD [bActive] int NOT NULL CONSTRAINT [DF_cpt_bActive] DEFAULT 1; ");
            // Existing rows get the fixed CivilType default shown when the column is first added.
            strSql.Append("if not exists (select * from dbo.syscolumns where id = object_id('aClientPriceTemp') and name = 'CivilType') " +
                          @"ALTER table aClientPriceTemp ADD [CivilType] [nvarchar](15) NOT NULL CONSTRAINT [DF_cpt_CivilType] DEFAULT 'CT1021101500001'; ");
            // DiscountCivilID is the only added column with no NOT NULL constraint and no default.
            strSql.Append("if not exists (select * from dbo.syscolumns where id = object_id('aClientPriceTemp') and name = 'DiscountCivilID') " +
                          "ALTER table aClientPriceTemp ADD [DiscountCivilID] [nvarchar](15); ");
            strSql.Append("if not exists (select * from dbo.syscolumns where id = object_id('aClientPriceTemp') and name = 'iCost') ");
            strSql.Append("ALTER table aClientPriceTemp ADD [iCost] decimal(19,6) NOT NULL CONSTRAINT [DF_cpt_Cost] DEFAULT 0;");
            strSql.Append("if not exists (select * from dbo.syscolumns where id = object_id('aClientPriceTemp') and name = 'sIsCost') ");
            strSql.Append("ALTER table aClientPriceTemp ADD [sIsCost] int NOT NULL CONSTRAINT [DF_cpt_CostIs] DEFAULT 0;");
            strSql.Append("if not exists (select * from dbo.syscolumns where id = object_id('aClientPriceTemp') and name = 'iCurrency_Cost') ");
            strSql.Append("ALTER table aClientPriceTemp ADD [iCurrency_Cost] decimal(19,6) NOT NULL CONSTRAINT [DF_cpt_CostCurrency] DEFAULT 0;");

            int rows = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());

            return true;

        }
        /// <summary>
        /// Deletes the bill's aClientPriceTemp rows whose type_id matches the filter. Each delete
        /// is keyed on every selected value of the matched row, not just the type. Return values
        /// follow the same rules as GetNoClient.
        /// </summary>
        public bool GetPeriodPromotion(string btypeid, string billNid,string DBName)
        {
            try
            {
                string[] res = btypeid.Split(';');

                string val = string.Empty;

                for (int i = 0; i < res.Length; i++)
                {
                    // Unlike the other two helpers, an item with no comma is used whole. A comma
                    // in first position (IndexOf 0) also keeps the whole item, comma included.
                    string sVal = res[i].IndexOf(',') > 0 ? res[i].Substring(0, res[i].IndexOf(',')) : res[i];

                    if (sVal == "0")
                    {
                        val += string.Format(" type_id in ({0})",0);
                    }
                    else
                    {
                        if (i == 0)
                        {
                            val += string.Format(" type_id like  '%{0}%'", EscapeSqlLiteral(sVal));
                        }
                        else
                        {
                            val += string.Format("  or  type_id like  '%{0}%'", EscapeSqlLiteral(sVal));
                        }
                    }
                }

                // The filter built above is inserted as {0}, inside parentheses, so its "or"
                // alternatives stay grouped ahead of the bill test.
                string sql = string.Format(@"select  const,
                                                                  idAt,cQty,cPrice01,cPrice02,bill_id,client_id,
                                                                  CivilType    from  aClientPriceTemp
                                                                 where   ({0})  
                                                                   and bill_id='{1}'", val, EscapeSqlLiteral(billNid));


                DataTable dtCont = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];

                if (dtCont == null || dtCont.Rows.Count < 1) { return true; }

                string fSql = string.Empty;

                for (int j = 0; j < dtCont.Rows.Count; j++)
                {
                    fSql += string.Format(@"delete  from  aClientPriceTemp 
                                              where bill_id='{0}' and idAt ={1} and const ={2} and cQty = {3} 
                                                  and cPrice01 = {5}  and cPrice02 = {6} and client_id = {7} and CivilType = '{9}' 
                                                      ", EscapeSqlLiteral(billNid),
                    string.IsNullOrEmpty(dtCont.Rows[j]["idAt"].ToString()) ? "0" : dtCont.Rows[j]["idAt"],
                    dtCont.Rows[j]["const"], dtCont.Rows[j]["cQty"], "0", dtCont.Rows[j]["cPrice01"], dtCont.Rows[j]["cPrice02"],
                    dtCont.Rows[j]["client_id"], "1", dtCont.Rows[j]["CivilType"]);

                }

                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(fSql)>0?true:false;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns one page of the bill's aClientPriceTemp rows, newest dDate first, after
        /// CreatePromoPtype and, when btypeid is given, GetPeriodPromotion. A false result from the
        /// cleanup gives an empty table and leaves count unset.
        /// </summary>
        public override DataTable GetPromoPtype(string btypeid, string billNid, int pagesize, int page, ref int count,string DBName)
        {
            bool res = CreatePromoPtype(DBName);

            if (!string.IsNullOrEmpty(btypeid))
            {
                if (!GetPeriodPromotion(btypeid, billNid,DBName))
                {
                    return new DataTable();
                }
            }

            // The paging works as in GetPromoBtype. With pagesize 15 and page 2, the page holds
            // row_id 16 through 30.
            string sql = string.Format(@"WITH tempBillRowptype AS
                               (SELECT *,
                                            ROW_NUMBER() OVER(ORDER BY aClientPriceTemp.dDate DESC) AS row_id 
                                     FROM aClientPriceTemp where bill_id='{2}')
                                     SELECT * FROM tempBillRowptype t1 WHERE t1.row_id 
                                             BETWEEN  ({1} - 1) 
                                          * {0} + 1 AND  {1} 
                                          * {0} ", pagesize, page, EscapeSqlLiteral(billNid));


            string Countsql = string.Format(@"  select Count(1) from aClientPriceTemp where bill_id='{0}'", EscapeSqlLiteral(billNid));


            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(Countsql);



            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// Despite the parameter name, typeid is matched against idAt. Deletes of all of the bill's
        /// rows with that idAt return true when any row was removed.
        /// </summary>
        public override bool DelPromoPtypeByID(string typeid, string billNumberID, string DBName)
        {
            string Delsql = string.Format(@"  delete from  aClientPriceTemp 
                                                        where idAt ='{0}'  and  bill_id ='{1}'
                                                    ", EscapeSqlLiteral(typeid), EscapeSqlLiteral(billNumberID));

            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(Delsql)>0 ;
             

        }

        /// <summary>
        /// Writes the same iLocal_Total, as a quoted literal, into every aStock row of the bill. It
        /// returns true when at least one row changes.
        /// </summary>
        public override bool SetPrices(string price, string billNumberID, string DBName)
        {
            string Editsql = string.Format(@"  update   aStock  set iLocal_Total ='{0}'
                                                        where   aCivilID ='{1}'
                                                    ", EscapeSqlLiteral(price), EscapeSqlLiteral(billNumberID));

            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(Editsql)>0?true:false;
             
        }

        /// <summary>
        /// Updates one column, and optionally a second, of the bill's aClientPriceTemp rows with
        /// the given idAt. The column names are bracket-quoted and the values are quoted literals.
        /// When both updates run, they go in one batch, and the result is true when the reported
        /// count is above zero.
        /// </summary>
        public override bool SetPromoptype(string typeid, string fieldValue, string fieldName, string fieldValue2, string fieldName2, string billNumberID, string DBName)
        {
            string sql = string.Format(@"update aClientPriceTemp  set {1} ='{2}'
                                                        where  idAt ='{0}'  and  bill_id ='{3}'
                                                    ", EscapeSqlLiteral(typeid), QuoteSqlIdentifier(fieldName), EscapeSqlLiteral(fieldValue), EscapeSqlLiteral(billNumberID));

                // The second update is added only when fieldValue2 is non-empty. An empty second
                // value therefore leaves fieldName2 unchanged rather than clearing it.
                if (!string.IsNullOrEmpty(fieldValue2))
                {
                    sql += string.Format(@"update aClientPriceTemp  set {1} ='{2}'
                                                        where  idAt ='{0}'  and  bill_id ='{3}'
                                                    ", EscapeSqlLiteral(typeid), QuoteSqlIdentifier(fieldName2), EscapeSqlLiteral(fieldValue2), EscapeSqlLiteral(billNumberID));
                }

                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0?true:false;
             
        }

        /// <summary>
        /// Adds iCost, sCode, sIsCost and iCurrency_Cost to aClientMergeDetail when they are
        /// missing. sCode becomes nvarchar(48) with an empty-string default, and the others default
        /// to 0. The early return and the return value work as in CreatPromoStock.
        /// </summary>
        public Boolean CreatePromoEtype(string DBName)
        {
            StringBuilder strSql = new StringBuilder();

            string ColumnName = "sCode";

            string mssql = @"select name from syscolumns 
                                where id = object_id('aClientMergeDetail') 
                                and name='sCode' ";
            ColumnName =  SQLDBManger.getDbHelper(DBName).GetFirstCell(mssql).ToString();

            if (ColumnName == "1") { return true; }

            strSql = new StringBuilder();
            strSql.Append("if not exists (select * from dbo.syscolumns where id = object_id('aClientMergeDetail') and name = 'iCost') ");
            strSql.Append("ALTER table aClientMergeDetail ADD [iCost] decimal(19,6) NOT NULL CONSTRAINT [DF_cpd_Cost] DEFAULT 0; ");
            strSql.Append("if not exists (select * from dbo.syscolumns where id = object_id('aClientMergeDetail') and name = 'sCode') " +
                          "ALTER table aClientMergeDetail ADD [sCode] [nvarchar](48) NOT NULL CONSTRAINT [DF_cpd_sCode] DEFAULT '';");
            strSql.Append("if not exists (select * from dbo.syscolumns where id = object_id('aClientMergeDetail') and name = 'sIsCost') ");
            strSql.Append("ALTER table aClientMergeDetail ADD [sIsCost] int NOT NULL CONSTRAINT [DF_cpd_sIsCost] DEFAULT 0; ");
            strSql.Append("if not exists (select * from dbo.syscolumns where id = object_id('aClientMergeDetail') and name = 'iCurrency_Cost') ");
            strSql.Append("ALTER table aClientMergeDetail ADD [iCurrency_Cost] decimal(19,6) NOT NULL CONSTRAINT [DF_cpd_Currency_Cost] DEFAULT 0;");

            // The count of changed rows is stored in rows and not used afterwards.
            int rows = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());

            return true;
        }

      
        
    }
}
