/*
 * Builds SQL Server statements as text for period promotions and runs them through the
 * per-database helper that SQLDBManger.getDbHelper(DBName) returns. Three attach-and-list flows
 * share one shape. A Create… method adds its table when sysobjects lacks it. A Get… helper turns a
 * ';'-separated list of comma-split segments into a lookup query and inserts the rows it finds
 * under a bill number. The public Get… method runs both steps, then returns one page of rows and
 * sets a total count. Every paged query treats page as a row offset, and ids and text pass through
 * ToSqlNumber, EscapeSqlText or EscapeSqlQuoted before being spliced in.
 */
using System;
using System.Data;
using System.Text;
using DBUtility.DBManager;

namespace DBUtility.WEBEditionName
{
    public partial class WebEditionRepository : BaseWEBEditionName
    {
        /// <summary>
        /// Returns every column and row of PosAttendanceConfig from the first result table; DBName
        /// only picks which database helper runs the query.
        /// </summary>
        public override DataTable GetAttendanceSetting(string DBName)
        {
            string strSQL = "SELECT * FROM PosAttendanceConfig";
            return SQLDBManger.getDbHelper(DBName).Query(strSQL).Tables[0];
        }
        //促销类别初始化
        public bool CreatePromoBtype(string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            string hasTable = "0";
            // Counts user tables (xtype 'U') with this name. The first cell is compared as the
            // string "1", so any other result, including "0", leads to the CREATE branch.
            string hasTableSql = "SELECT COUNT(tablename) FROM sysobjects WHERE xtype='U' AND name = 'PromoBtype'";//判断是否创建PromoBtype表
            hasTable = SQLDBManger.getDbHelper(DBName).GetFirstCell(hasTableSql).ToString();
            if (hasTable == "1")
            {
                return true;
            }
            else
            {
                strSql = new StringBuilder();
                strSql.Append("CREATE TABLE [PromoBtype](");
                strSql.Append("[Id] [bigint] IDENTITY(1,1) NOT NULL,");
                strSql.Append("[BillCode] [nvarchar](50) NULL,");
                strSql.Append("[BillNumberId] [int]  NULL,");
                strSql.Append("[StaDate] datetime NULL,");
                strSql.Append("[EndDate] datetime NULL,");
                strSql.Append("[Reference] [nvarchar](50) NULL,");
                strSql.Append("[BtypeId] [int] NULL,");
                strSql.Append("[BtypeName] [nvarchar](50) NULL,");
                strSql.Append("[Flag] [tinyint] NULL");
                strSql.Append(") ON [PRIMARY]");
                // The returned row value is not inspected, so the method reports true both after
                // issuing the CREATE and when the table already existed, and callers cannot tell
                // the two apart.
                int Rows = SQLDBManger.getDbHelper(DBName).ExecuteSql(strSql.ToString());
                return true;
            }
        }
        /// <summary>
        /// Builds optional filters, then a ROW_NUMBER page ordered by BillCode ascending, plus a
        /// separate count over the same filters, so counts is the total of matching rows whatever
        /// page is asked for. page is a row offset, not a page index: page=20 and pageSize=10
        /// select row_number 21 through 30.
        /// </summary>
        public override DataTable GetPromoRule(string ptypeId, string strDateLD, string endDateLD, string strDateCX, string endDateCX, int pageSize, int page, ref int counts, string DBName)
        {
            // Each non-empty argument appends one " AND ..." clause; the "where 1=1" in the
            // queries below lets these clauses be appended in any order without a leading-AND
            // special case.
            string strSql = string.Empty;
            if (!string.IsNullOrEmpty(ptypeId))
            {
                strSql += string.Format(" AND a.Id='{0}'", EscapeSqlText(ptypeId));
            }
            if (!string.IsNullOrEmpty(strDateLD))
            {
                // Comparisons are strict at both ends, so rows starting exactly at strDateLD or
                // ending exactly at endDateLD are excluded.
                strSql += string.Format(" AND a.staDate>'{0}'", EscapeSqlText(strDateLD));
            }
            if (!string.IsNullOrEmpty(endDateLD))
            {
                strSql += string.Format(" AND a.endDate<'{0}'", EscapeSqlText(endDateLD));
            }
            if (!string.IsNullOrEmpty(strDateCX))
            {
                strSql += string.Format(" AND b.StaDate>'{0}'", EscapeSqlText(strDateCX));
            }
            if (!string.IsNullOrEmpty(endDateCX))
            {
                // A 23:59:59 time is appended so that an end date given as a bare day still admits
                // rows ending earlier on that same day.
                strSql += string.Format(" AND b.EndDate<'{0} 23:59:59'", EscapeSqlText(endDateCX));
            }
            string cmdText = string.Format(" SELECT Id,BillCode,StaDate,EndDate FROM (SELECT ROW_NUMBER() OVER(ORDER BY a.BillCode asc) AS row_number,a.Id,a.BillCode,a.StaDate,a.EndDate  FROM dbo.PeriodPromotion a where 1=1 {0} )AS I WHERE I.row_number between {1} and {2} ", strSql, page + 1, page + pageSize);
            string CountCmdText = string.Format("SELECT COUNT(1) FROM  (SELECT ROW_NUMBER() OVER(ORDER BY a.BillCode asc) AS row_number, a.BillCode,a.StaDate,a.EndDate  FROM dbo.PeriodPromotion a where 1=1 {0} )AS I   ", strSql);
            // The count query runs first and is unboxed straight to int, which matches the int
            // type that COUNT(1) produces.
            counts = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(CountCmdText);
            return SQLDBManger.getDbHelper(DBName).Query(cmdText).Tables[0];

        }
        //导入指定人员活动 

        public override bool ImportPeriodPromotionData(string billCode, string staDate, string endDate1, string btypeids, string LoginId, string DBName)
        {
            // Imports nothing; every call reports false regardless of its arguments.
            return false;
        }
        /// <summary>
        /// Soft-deletes a promotion. The header row gets ModifyDate set to today's date text and
        /// DeleteFlag stamped with getdate(), and the same DeleteFlag stamp goes to the five detail
        /// tables keyed by BillNumberID. All six UPDATEs are sent as one batch, separated by line
        /// breaks.
        /// </summary>
        public override bool DelPrmnotionData(string Id, string DBName)
        {
            string[] str = new string[5];
            str[0] = "update PeriodPromotion set ModifyDate='";
            str[1] = DateTime.Now.ToString("yyyy-MM-dd");
            str[2] = "',DeleteFlag=getdate() where Id=";
            // ToSqlNumber turns a non-numeric Id into the literal NULL, and "Id=NULL" matches no
            // rows under SQL Server's default null comparison, so bad input updates nothing rather
            // than raising an error.
            str[3] = ToSqlNumber(Id);
            str[4] = " \r\n";
            string strSql = string.Concat(str);
            strSql += " UPDATE PeriodPromotionPtype SET DeleteFlag=getdate() where BillNumberID=" + ToSqlNumber(Id) + " \r\n";
            strSql += " UPDATE PeriodPromotionStock SET DeleteFlag=getdate() where BillNumberID=" + ToSqlNumber(Id) + " \r\n";
            strSql += " UPDATE PeriodPromotionPrice SET DeleteFlag=getdate() where BillNumberID=" + ToSqlNumber(Id) + " \r\n";
            strSql += " UPDATE PeriodPromotionBtype SET DeleteFlag=getdate() where BillNumberID=" + ToSqlNumber(Id) + " \r\n";
            strSql += " UPDATE PeriodPromotionBarCode SET DeleteFlag=getdate() where BillNumberID=" + ToSqlNumber(Id) + " \r\n";
            // True only when the helper reports a value above zero for the whole batch.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 0;
        }
        /// <summary>
        /// Returns a one-row, one-column table holding the highest BillCode that starts with type,
        /// among rows whose DeleteFlag is non-null and non-zero. MAX over no rows yields a NULL
        /// cell rather than an empty table. The comparison is textual, so "CX10" sorts below "CX9".
        /// </summary>
        public override DataTable GetMaxBIllcode(string type, string DBName)
        {
            string sqlstr = string.Concat(new string[]
			{
				"select  max(BillCode) from PeriodPromotion where   BillCode like '",
				EscapeSqlText(type),
				"%' and isnull(DeleteFlag,0)<>0"
			});
            return SQLDBManger.getDbHelper(DBName).Query(sqlstr).Tables[0];
        }
        //更新
        public bool GetNoClient(string btypeid, string billNid, string DBName)
        {
            // Turns the list into a bType lookup and inserts one PeriodPromotionBtype row per
            // customer found under billNid. Any exception, whether from parsing or from SQL, is
            // swallowed and reported as false, which makes GetPromoBtype return an empty table.
            try
            {
                //明细
                string[] strs = btypeid.Split(';'); //分解出单据明细的id
                string sqlBClient = "SELECT '' IsChoose,Id, bTypeCode BtypeCode,bTypeName BtypeName FROM bType WHERE 1<2 ";
                for (int i = 0; i < strs.Length; i++)
                {
                    // Each segment must contain a comma, and only the text before it is the id.
                    // For a segment without a comma, IndexOf returns -1 and Substring throws,
                    // which the catch turns into false. Example: "12,A;15,B" yields ids 12 and 15.
                    string id = strs[i].Substring(0, strs[i].IndexOf(','));
                    if (string.IsNullOrEmpty(id))
                    {
                        // An empty id adds a condition that only excludes Id 0.
                        sqlBClient += string.Format(" AND Id!={0}", 0);
                    }
                    else if (i == 0)
                    {
                        // Only index 0 opens the parenthesised group, and later segments append OR
                        // terms to it. For "12,A;15,B" the pieces are " AND (Id=12" and then " OR
                        // Id=15".
                        sqlBClient += string.Format(" AND (Id={0}", ToSqlNumber(id));
                    }
                    else
                    {
                        sqlBClient += string.Format(" OR Id={0}", ToSqlNumber(id));
                    }
                }
                DataTable dtBClient = SQLDBManger.getDbHelper(DBName).Query(sqlBClient).Tables[0];
                string sqlInsert = string.Empty;
                for (int j = 0; j < dtBClient.Rows.Count; j++)
                {
                    // Each value is escaped by doubling any embedded double quote and then wrapped
                    // in double quotes. The statements are joined with ";" and sent as one batch.
                    sqlInsert = sqlInsert + "INSERT INTO PeriodPromotionBtype(\r\n                                                            BillNumberID,\r\n                                                            BtypeId,\r\n                                                            BtypeCode,\r\n                                                            BtypeName)\r\n                                                            VALUES (\"" + EscapeSqlQuoted(billNid) + "\",\"" + EscapeSqlQuoted(dtBClient.Rows[j]["Id"]) + "\",\"" + EscapeSqlQuoted(dtBClient.Rows[j]["BtypeCode"]) + "\",\"" + EscapeSqlQuoted(dtBClient.Rows[j]["BtypeName"]) + "\") ;";
                }
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlInsert) > 0;
            }
            catch
            {
                return false;
            }

        }
        /// <summary>
        /// Ensures the PromoBtype table exists, attaches any customers in btypeid to billNid, then
        /// returns one page of that bill's non-deleted PeriodPromotionBtype rows joined to BType
        /// for code and name. The LEFT JOIN keeps link rows whose customer row is absent, with null
        /// customer columns. If attaching fails, an empty DataTable with no columns is returned and
        /// count is left as passed in.
        /// </summary>
        public override DataTable GetPromoBtype(string btypeid, string billNid, int pagesize, int page, ref int count, string DBName)
        {
            bool has = CreatePromoBtype(DBName);
            if (!string.IsNullOrEmpty(btypeid))
            {
                if (!GetNoClient(btypeid, billNid, DBName))
                {
                    return new DataTable();
                }
            }
            // page is again a row offset: page=0 with pagesize=15 gives rows 1 to 15, ordered by
            // BillNumberID descending.
            string strSql = string.Format(" SELECT * FROM (SELECT ROW_NUMBER() OVER(ORDER BY BillNumberID DESC) AS row_number,PeriodPromotionBtype.BillNumberID, \r\n            PeriodPromotionBtype.BtypeId AS Id,BType.Id AS [客户Id], BType.BtypeCode AS [客户编码],BType.BtypeName AS [客户名称] \r\n            FROM PeriodPromotionBtype\r\nLEFT JOIN BType ON PeriodPromotionBtype.BtypeId = BType.Id WHERE PeriodPromotionBtype.BillNumberID='{2}' AND ISNULL(PeriodPromotionBtype.DeleteFlag,0)=0 ) AS I \r\n            WHERE I.row_number BETWEEN {0} AND {1}", page + 1, page + pagesize, EscapeSqlText(billNid));
            // Uses the same bill and DeleteFlag filter as the page query, so count equals the
            // number of rows reachable by paging.
            string cmdCount = string.Format("SELECT COUNT(1) FROM PeriodPromotionBtype WHERE BillNumberID='{0}' AND isnull(DeleteFlag,0)=0", EscapeSqlText(billNid));
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(cmdCount);
            return SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }

        //设置指定数量

        public override bool SetPtypeqty(string pqty, string billNumberID, string DBName)
        {
            // Writes pqty as quoted text into DetailQty of the PeriodPromotionPLX row whose Id is
            // billNumberID; a non-numeric id becomes NULL and matches nothing.
            string strSql = string.Format("UPDATE PeriodPromotionPLX SET DetailQty='{0}' WHERE Id={1}", EscapeSqlText(pqty), ToSqlNumber(billNumberID));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 0;
        }

        //客户

        public override bool DelPromoBtypeByID(string btypeid, string billnumberId, string DBName)
        {
            // Hard-deletes the link row, unlike DelPrmnotionData, which only stamps DeleteFlag;
            // both ids go through ToSqlNumber.
            string cmdText = string.Format("DELETE FROM PeriodPromotionBtype WHERE BtypeId={0} and BillNumberID={1}", ToSqlNumber(btypeid), ToSqlNumber(billnumberId));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(cmdText) > 0;
        }


        /// <summary>
        /// Same existence check and create-if-missing pattern as CreatePromoBtype, here for the
        /// PromoStock table; it returns true in both branches.
        /// </summary>
        public bool CreatPromoStock(string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            string hasTable = "0";
            string hasTableSql = "SELECT COUNT(tablename) FROM sysobjects WHERE xtype='U' AND name = 'PromoStock'";//判断是否创建PromoStock表
            hasTable = SQLDBManger.getDbHelper(DBName).GetFirstCell(hasTableSql).ToString();
            if (hasTable == "1")
            {
                return true;
            }
            else
            {
                strSql = new StringBuilder();
                strSql.Append("CREATE TABLE [PromoStock](");
                strSql.Append("[Id] [bigint] IDENTITY(1,1) NOT NULL,");
                strSql.Append("[BillCode] [nvarchar](50) NULL,");
                strSql.Append("[BillNumberId] [int]  NULL,");
                strSql.Append("[StaDate] datetime NULL,");
                strSql.Append("[EndDate] datetime NULL,");
                strSql.Append("[Reference] [nvarchar](50) NULL,");
                strSql.Append("[Description] [nvarchar](50) NULL,");
                strSql.Append("[Flag] [tinyint] NULL");
                strSql.Append(") ON [PRIMARY]");
                int Rows = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
                return true;
            }
        }

        //更新
        public bool GetNotStock(string btypeid, string billNid, string DBName)
        {
            // Mirrors GetNoClient but looks ids up in SType and inserts into PromoStock. It
            // aliases code and name as BtypeCode and BtypeName so the insert loop reads the same
            // column names.
            try
            {
                //明细
                string[] strs = btypeid.Split(';'); //分解出单据明细的id
                string sqlBClient = "SELECT '' IsChoose,Id, sTypeCode as BtypeCode,sTypeName as BtypeName FROM [SType] WHERE 1<2 ";
                for (int i = 0; i < strs.Length; i++)
                {
                    // Same parsing rule: only the text before the first comma is used, and a
                    // segment without a comma throws into the catch.
                    string id = strs[i].Substring(0, strs[i].IndexOf(','));
                    if (string.IsNullOrEmpty(id))
                    {
                        sqlBClient += string.Format(" AND Id!={0}", 0);
                    }
                    else if (i == 0)
                    {
                        sqlBClient += string.Format(" AND (Id={0}", ToSqlNumber(id));
                    }
                    else
                    {
                        sqlBClient += string.Format(" OR Id={0}", ToSqlNumber(id));
                    }
                }
                DataTable dtBClient = SQLDBManger.getDbHelper(DBName).Query(sqlBClient).Tables[0];
                string sqlInsert = string.Empty;
                for (int j = 0; j < dtBClient.Rows.Count; j++)
                {
                    sqlInsert += @"INSERT INTO PromoStock(
                                                            BillNumberId,
                                                            STypeId,
                                                            STypeCode,
                                                            STypeName)
                                                            VALUES (""" + EscapeSqlQuoted(billNid) + @""",""" + EscapeSqlQuoted(dtBClient.Rows[j]["Id"]) + @""",""" + EscapeSqlQuoted(dtBClient.Rows[j]["BtypeCode"]) + @""",""" + EscapeSqlQuoted(dtBClient.Rows[j]["BtypeName"]) + @""") ;";
                }
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlInsert) > 0;
            }
            catch
            {
                return false;
            }

        }

        /// <summary>
        /// Same flow as GetPromoBtype against PromoStock joined to SType: ensure the table, attach
        /// items when given, then page by BillNumberID descending and count the non-deleted rows
        /// for billNid.
        /// </summary>
        public override DataTable GetPromoStock(string btypeid, string billNid, int pagesize, int page, ref int count, string DBName)
        {
            bool has = CreatPromoStock(DBName);
            if (!string.IsNullOrEmpty(btypeid))
            {
                if (!GetNotStock(btypeid, billNid, DBName))
                {
                    return new DataTable();
                }
            }
            string strSql = string.Format(" SELECT * FROM (SELECT ROW_NUMBER() OVER(ORDER BY BillNumberID DESC) AS row_number,PromoStock.BillNumberID, \r\n            PromoStock.STypeId AS Id,SType.Id AS [商品Id], SType.STypeCode AS [商品编码],SType.STypeName AS [商品名称] \r\n            FROM PromoStock\r\nLEFT JOIN SType ON PromoStock.STypeId = SType.Id WHERE PromoStock.BillNumberID='{2}' AND ISNULL(PromoStock.DeleteFlag,0)=0\r\n) AS I \r\n            WHERE I.row_number BETWEEN {0} AND {1}", page + 1, page + pagesize, EscapeSqlText(billNid));
            string cmdCount = string.Format("SELECT COUNT(1) FROM PromoStock WHERE BillNumberID='{0}' AND isnull(DeleteFlag,0)=0", EscapeSqlText(billNid));
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(cmdCount);
            return SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }
        public override bool DelPromoStockByID(string typeid, string billNumberID, string DBName)
        {
            // Hard-deletes one PromoStock row matched by both STypeId and bill number.
            string cmdText = string.Format("DELETE FROM PromoStock WHERE STypeId={0} AND BillNumberID={1}", ToSqlNumber(typeid), ToSqlNumber(billNumberID));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(cmdText) > 0;
        }
        /// <summary>
        /// Creates PromoPtype_bll when sysobjects has no user table of that name. The table has no
        /// DeleteFlag column, which is why the queries on it below filter only by bill number.
        /// </summary>
        public bool CreatePromoPtype(string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            string hasTable = "0";
            string hasTableSql = "SELECT COUNT(tablename) FROM sysobjects WHERE xtype='U' AND name = 'PromoPtype_bll'";  //判断是否创建PromoPtype表
            hasTable = SQLDBManger.getDbHelper(DBName).GetFirstCell(hasTableSql).ToString();
            if (hasTable == "1")
            {
                return true;
            }
            else
            {
                strSql = new StringBuilder();
                strSql.Append("CREATE TABLE [PromoPtype_bll](");
                strSql.Append("[Id] [int] IDENTITY(1,1) NOT NULL,");
                strSql.Append("[BillNumberId] [int]  NULL,");
                strSql.Append("[BillCode] [nvarchar](50) NULL,");
                strSql.Append("[STypeListId] [int] NULL,"); //商品Id
                strSql.Append("[PtypeId] [int] NULL,"); //属性Id
                strSql.Append("[STypeCode] [nvarchar](50) NULL,"); //商品编码
                strSql.Append("[BarCode] [nvarchar](50) NULL,"); //条码
                strSql.Append("[STypeName] [nvarchar](50) NULL,"); //商品名称
                strSql.Append("[PtypeCode] [nvarchar](50) NULL,"); //属性编码
                strSql.Append("[PtypeName] [nvarchar](50) NULL,"); //属性名称
                strSql.Append("[PlanQty] [decimal](18, 4) NULL,");
                strSql.Append("[IsOptional] [bit] NULL,");
                strSql.Append("[d1] [nvarchar](30) NULL,"); //商品货号
                strSql.Append("[BillCodeCX] [nvarchar](50) NULL,"); //促销活动单号
                strSql.Append("[Flag] [tinyint] NULL");
                strSql.Append(") ON [PRIMARY]");
                int Rows = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
                return true;
            }
        }
        //更新

        public bool GetPeriodPromotion(string btypeid, string billNid, string DBName)
        {
            try
            {
                //明细
                string[] strs = btypeid.Split(';'); //分解出单据明细的id
                string strPaked = string.Empty;
                for (int i = 0; i < strs.Length; i++)
                {
                    // Unlike the id parsers above, a segment without a comma is used whole, so no
                    // exception arises here. A comma at index 0 also keeps the whole segment,
                    // because IndexOf must be greater than zero. Example: "690123,x" and "690123"
                    // both give barcode "690123".
                    string firstPart = strs[i].IndexOf(',') > 0 ? strs[i].Substring(0, strs[i].IndexOf(',')) : strs[i];
                    string barCode = firstPart;
                    if (string.IsNullOrEmpty(barCode))
                    {
                        // An empty barcode adds a condition excluding only the text '0'.
                        strPaked += string.Format(" AND d.BarCode!='{0}'", 0);
                    }
                    else if (i == 0)
                    {
                        strPaked += string.Format(" AND (d.BarCode='{0}'", EscapeSqlText(barCode));
                    }
                    else
                    {
                        strPaked += string.Format(" OR d.BarCode='{0}'", EscapeSqlText(barCode));
                    }
                }
                // Joins STypeList to SType, PType, the promotion barcode table and
                // PeriodPromotion, selecting a constant '0' PtypeId and 0 IsOptional, then appends
                // the barcode conditions built above.
                string sqlBClient = @"select b.Id,c.Id as STypeListId,'0' as PtypeId,c.STypeCode,b.BarCode,c.STypeName,d.PtypeCode,d.PtypeName,b.Price,'37.990000' as Margin, 
STypeP@arams.d1,0 AS IsOptional FROM [STypeList] as b ,[SType] as c ,[PType] as d ,PeriodPromotionBarCode as e ,PeriodPromotion f,[STypeP@arams] where b.STypeId=c.Id 
and b.PtypeId=d.Id and e.BillNumberId = f.Id and b.BarCode = e.Barcode and b.STypeId = [STypeP@arams].STypeId " + strPaked;
                DataTable dtBClient = SQLDBManger.getDbHelper(DBName).Query(sqlBClient).Tables[0];
                string sqlInsert = string.Empty;
                for (int j = 0; j < dtBClient.Rows.Count; j++)
                {
                    // Each found row becomes one PromoPtype_bll row with PlanQty 1 and IsOptional
                    // "1", and the BillCode column receives the STypeList Id read from column ID.
                    // Values are double-quoted and escaped by EscapeSqlQuoted, and all inserts go
                    // in one batch.
                    sqlInsert += @"INSERT INTO PromoPtype_bll(
                                                            BillNumberId,
                                                            BillCode,
                                                            STypeListId,
                                                            PtypeId,
                                                            PlanQty,
                                                            STypeCode,
                                                            BarCode,
                                                            STypeName,
                                                            IsOptional,
                                                            d1
  
                                                            )
                                                            VALUES (""" + EscapeSqlQuoted(billNid) + @""",""" + EscapeSqlQuoted(string.IsNullOrEmpty(dtBClient.Rows[j]["ID"].ToString()) ? "" : dtBClient.Rows[j]["ID"]) + @""",""" + EscapeSqlQuoted(dtBClient.Rows[j]["STypeListId"]) + @""",""" + EscapeSqlQuoted(dtBClient.Rows[j]["PtypeId"]) + @""",""" + 1 + @""",""" + EscapeSqlQuoted(dtBClient.Rows[j]["STypeCode"]) + @""",""" + EscapeSqlQuoted(dtBClient.Rows[j]["BarCode"]) + @""",""" + EscapeSqlQuoted(dtBClient.Rows[j]["STypeName"]) + @""",""" + "1" + @""",""" + EscapeSqlQuoted(dtBClient.Rows[j]["d1"]) + @""") ;";
                }
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlInsert) > 0;
            }
            catch
            {
                return false;
            }


        }

        /// <summary>
        /// Same flow as GetPromoBtype, but against PromoPtype_bll with no join and no DeleteFlag
        /// filter, since that table stores its own code and name columns.
        /// </summary>
        public override DataTable GetPromoPtype(string btypeid, string billNid, int pagesize, int page, ref int count, string DBName)
        {
            bool has = CreatePromoPtype(DBName);
            if (!string.IsNullOrEmpty(btypeid))
            {
                if (!GetPeriodPromotion(btypeid, billNid, DBName))
                {
                    return new DataTable();
                }
            }
            string strSql = string.Format(" SELECT * FROM (SELECT ROW_NUMBER() OVER(ORDER BY BillNumberId DESC) AS row_number,PromoPtype_bll.BillNumberId, PromoPtype_bll.BillCode,\r\nPromoPtype_bll.BarCode, PromoPtype_bll.STypeName,PromoPtype_bll.PtypeName \r\n            FROM PromoPtype_bll  WHERE PromoPtype_bll.BillNumberID='{2}' \r\n) AS I \r\n            WHERE I.row_number BETWEEN {0} AND {1}", page + 1, page + pagesize, EscapeSqlText(billNid));
            string cmdCount = string.Format("SELECT COUNT(1) FROM PromoPtype_bll WHERE BillNumberID='{0}' ", EscapeSqlText(billNid));
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(cmdCount);
            return SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }

        //商品
        public override bool DelPromoPtypeByID(string typeid, string billNumberID, string DBName)
        {
            // Deletes by the row's own identity Id within the bill, not by STypeListId.
            string cmdText = string.Format("DELETE FROM PromoPtype_bll WHERE Id={0} AND BillNumberID={1}", ToSqlNumber(typeid), ToSqlNumber(billNumberID));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(cmdText) > 0;
        }

        public override bool SetPrices(string price, string billNumberID, string DBName)
        {
            // Unlike SetPtypeqty, the Id here is quoted and passed through EscapeSqlText rather
            // than ToSqlNumber, so a non-numeric id is still sent as text.
            string cmdText = string.Format("update PeriodPromotionPLX set DiscountPrice='{0}' where Id='{1}'", EscapeSqlText(price), EscapeSqlText(billNumberID));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(cmdText) > 0;
        }

        /// <summary>
        /// Doubles every double quote so a value can sit inside double quotes in the statements
        /// above. Convert.ToString returns an empty string for both null and DBNull.Value, so
        /// missing cells are inserted as "".
        /// </summary>
        private static string EscapeSqlQuoted(object value)
        {
            return Convert.ToString(value).Replace("\"", "\"\"");
        }

        /// <summary>
        /// Returns the plain digits of a value that parses as a 64-bit integer, or the SQL literal
        /// NULL otherwise. " 42 " gives "42" because surrounding whitespace is allowed; "4a",
        /// empty, null or a value beyond long range all give "NULL".
        /// </summary>
        private static string ToSqlNumber(string value)
        {
            long number;
            return long.TryParse(value, out number) ? number.ToString() : "NULL";
        }

    }
}
