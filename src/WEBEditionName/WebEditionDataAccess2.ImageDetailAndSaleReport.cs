/*
 * Builds SQL text by joining arguments, mostly passed through SqlText, into fixed statements. Each
 * method runs its statements through the helper that SQLDBManger.getDbHelper returns for the given
 * database name, and returns the first result table, a count from the helper or a bool. The image
 * lookups choose a StockID or HouseID column from a type flag and differ only in their sort
 * column. The sale report methods first read EmployeeTemp, and its first row's Empid decides
 * between two query shapes; the price list may also run a batch that fills table variables before
 * it pages. Nothing is kept between calls.
 */
namespace DBUtility.WEBEditionName
{
    using DBUtility.DBManager;
    using System;
    using System.Data;
    using System.Text;

    public partial class WebEditionDataAccess2 : BaseWEBEditionName
    {
        /// <summary>
        /// Looks up ImageManager rows whose StockID (choosetype "1") or HouseID (any other value,
        /// null included) equals ETYPEID, sorted by PriceManage31.
        /// </summary>
        public override DataTable GetImageByEmpDetail(string ETYPEID, string choosetype, string DbName)
        {
            ShopSettings settings = new ShopSettings();
            // The comparison is exact and case-sensitive, so " 1" or "01" fall through to HouseID.
            if (choosetype == "1")
            {
                settings.DefaultStock = "StockID";
            }
            else
            {
                settings.DefaultStock = "HouseID";
            }
            // The chosen column name goes into the SQL unquoted, while the id is wrapped in single
            // quotes after SqlText.
            string[] parts = new string[] { "Select * from ImageManager where ", settings.DefaultStock, "='", SqlText(ETYPEID), "' ORDER BY PriceManage31" };
            string sql = string.Concat(parts);
            return SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
        }

        /// <summary>
        /// Same lookup as GetImageByEmpDetail, matching TYPEID and sorting by PriceManage11.
        /// </summary>
        public override DataTable GetImageByTypeDetail(string TYPEID, string choosetype, string DbName)
        {
            ShopSettings settings = new ShopSettings();
            if (choosetype == "1")
            {
                settings.DefaultStock = "StockID";
            }
            else
            {
                settings.DefaultStock = "HouseID";
            }
            string[] parts = new string[] { "Select * from ImageManager where ", settings.DefaultStock, "='", SqlText(TYPEID), "' ORDER BY PriceManage11" };
            string sql = string.Concat(parts);
            return SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
        }

        /// <summary>
        /// Same lookup again, with the Date text compared as a quoted string value and rows sorted
        /// by PriceManage21.
        /// </summary>
        public override DataTable GetImageByDateDetail(string Date, string choosetype, string DbName)
        {
            ShopSettings settings = new ShopSettings();
            if (choosetype == "1")
            {
                settings.DefaultStock = "StockID";
            }
            else
            {
                settings.DefaultStock = "HouseID";
            }
            string[] parts = new string[] { "Select * from ImageManager where ", settings.DefaultStock, "='", SqlText(Date), "' ORDER BY PriceManage21" };
            string sql = string.Concat(parts);
            return SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
        }

        /// <summary>
        /// Combines the lookups above: dateType picks StockID or HouseID the same way, and pagetype
        /// picks the sort column, View PriceManage31, Brand PriceManage41, Factory PriceManage51,
        /// Place PriceManage61.
        /// </summary>
        public override DataTable GetPhotoDetailDataUrl(string id, string dateType, string pagetype, string DbName)
        {
            ShopSettings settings = new ShopSettings();
            string strSql = string.Empty;
            if (pagetype == "View")
            {
                if (dateType == "1")
                {
                    settings.DefaultStock = "StockID";
                }
                else
                {
                    settings.DefaultStock = "HouseID";
                }
                string[] viewParts = new string[] { "Select * from ImageManager where ", settings.DefaultStock, "='", SqlText(id), "' ORDER BY PriceManage31" };
                strSql = string.Concat(viewParts);
            }
            else if (pagetype == "Brand")
            {
                if (dateType == "1")
                {
                    settings.DefaultStock = "StockID";
                }
                else
                {
                    settings.DefaultStock = "HouseID";
                }
                string[] brandParts = new string[] { "Select * from ImageManager where ", settings.DefaultStock, "='", SqlText(id), "' ORDER BY PriceManage41" };
                strSql = string.Concat(brandParts);
            }
            else if (pagetype == "Factory")
            {
                if (dateType == "1")
                {
                    settings.DefaultStock = "StockID";
                }
                else
                {
                    settings.DefaultStock = "HouseID";
                }
                string[] factoryParts = new string[] { "Select * from ImageManager where ", settings.DefaultStock, "='", SqlText(id), "' ORDER BY PriceManage51" };
                strSql = string.Concat(factoryParts);
            }
            else if (pagetype == "Place")
            {
                if (dateType == "1")
                {
                    settings.DefaultStock = "StockID";
                }
                else
                {
                    settings.DefaultStock = "HouseID";
                }
                string[] placeParts = new string[] { "Select * from ImageManager where ", settings.DefaultStock, "='", SqlText(id), "' ORDER BY PriceManage61" };
                strSql = string.Concat(placeParts);
            }
            // Any pagetype other than those four exact strings leaves strSql empty, and that empty
            // text is still passed to Query.
            return SQLDBManger.getDbHelper(DbName).Query(strSql).Tables[0];
        }

        /// <summary>
        /// Returns every ImageManager row, sorted by PriceManage1.
        /// </summary>
        public override DataTable RefreshImage(string DbName)
        {
            string strSql = "Select * from ImageManager  Order By PriceManage1";
            return SQLDBManger.getDbHelper(DbName).Query(strSql).Tables[0];
        }

        /// <summary>
        /// Deletes PXBillPartner rows, matching num on px52 and typeid on px51, and adds each
        /// filter only when its argument is non-empty. Example: num "5" and typeid "A" give " where
        /// px52='5' and px51='A'".
        /// </summary>
        public override int DeleteImage(string typeid, string num, string DbName)
        {
            string sqlwhere = string.Empty;
            if (!string.IsNullOrEmpty(num))
            {
                sqlwhere = string.Concat(" where px52='", SqlText(num), "'");
            }
            if (!string.IsNullOrEmpty(typeid))
            {
                // Opens the where clause when num gave none, and appends " and ..." otherwise.
                sqlwhere = string.Concat(sqlwhere.Length > 0 ? sqlwhere + " and" : " where", " px51='", SqlText(typeid), "'");
            }
            // With both arguments null or empty, sqlwhere stays empty, so the delete has no where
            // clause and reaches every row of the table.
            string strSql = string.Concat("delete from PXBillPartner", sqlwhere);
            return SQLDBManger.getDbHelper(DbName).ExcueNoQuery(strSql);
        }

        /// <summary>
        /// True only when ConfigurationTable has a HouseOpen row and the first such row's ItemValue
        /// text is exactly "True"; "true", another value or no row gives false.
        /// </summary>
        public override bool isHighModle(string DbName)
        {
            string strSql = "select * from ConfigurationTable where ItemEN='HouseOpen'";
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(strSql).Tables[0];
            return (((dt != null) && (dt.Rows.Count != 0)) && (dt.Rows[0]["ItemValue"].ToString() == "True"));
        }

        /// <summary>
        /// Lists all employees, with EmpID renamed UserID and EName renamed EmpName; the
        /// one-element Concat yields the literal unchanged.
        /// </summary>
        public override DataTable GetUserDataTable(string DBName)
        {
            string strSql = string.Concat(new object[] { "SELECT EmpID as UserID, EName as EmpName FROM Employee" });
            return SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }

        /// <summary>
        /// Returns one page of the price report and sets count by ref. stardate filters on EmpID,
        /// enddate on EmpCode, userid on parentId and btypeId on BillNumber, each only when
        /// non-empty.
        /// </summary>
        public override DataTable GetSaleReportPriceList(string stardate, string enddate, string userid, string btypeId, int pagesize, int page, ref int count, string DbName)
        {
            StringBuilder builder = new StringBuilder();
            DataTable table = null;
            builder = new StringBuilder();
            // This fixed batch goes to sqltoname with index 0, and only a non-empty result lets
            // the table-building batch below run.
            builder.Append("declare @Err int\r\nexec MyReportRelatePrice @UserId=1,@Year=2015,@Month=3,@Day=11");
            string reportName = SQLDBManger.getDbHelper(DbName).sqltoname(builder.ToString(), 0);
            string strSql = string.Empty;
            if (reportName != string.Empty)
            {
                builder = new StringBuilder();
                // One ExecuteSql call declares two table variables, copies EmployeeTemp columns
                // into @getEmpTable, stores per-bill sums in @allTable and then calls PriceisSame.
                // The table variables last only for that batch.
                builder.Append("declare @getEmpTable table\r\n"
                    + "(EmpId int, EmpCode nvarchar(50), EmpName nvarchar(50), parentId int, EmpType nvarchar(50) , BillID nvarchar(50), BType nvarchar(50), BillNumber nvarchar(50),\r\n"
                    + "AA1 nvarchar(50), AA2 nvarchar(50), AA3 nvarchar(50), AA4 nvarchar(50), AA5 nvarchar(50), AA6 nvarchar(50), AA7 nvarchar(50), AA8 nvarchar(50), AA9 nvarchar(50), AA10 nvarchar(50),\r\n"
                    + "AA11 nvarchar(50), AA12 nvarchar(50), AA13 nvarchar(50), AA14 nvarchar(50), AA15 nvarchar(50), AA16 nvarchar(50), AA17 nvarchar(50), AA18 nvarchar(50), AA19 nvarchar(50), AA20 nvarchar(50),\r\n"
                    + "AA21 nvarchar(50), AA22 nvarchar(50), AA23 nvarchar(50), AA24 nvarchar(50), AA25 nvarchar(50), AA26 nvarchar(50), AA27 nvarchar(50), AA28 nvarchar(50), AA29 nvarchar(50), AA30 nvarchar(50))\r\n");
                builder.Append("declare @allTable table\r\n"
                    + "(allEmpId int, allEmpCode nvarchar(50), allEmpName nvarchar(50), allBillID nvarchar(50), allBillNumber nvarchar(50), totalAmount int, totalPrice int)\r\n");
                builder.Append("insert into @getEmpTable (EmpId,EmpCode, EmpName, parentId, EmpType , BillID , BillNumber , BType ) select EmpId,EmpCode,EmpName, parentId,EmpType,BillID,BillNumber,BType from EmployeeTemp\r\n");
                // Number and Number*Price are each rounded to six places before summing, grouped
                // by bill and employee.
                builder.Append("insert into @allTable select EmpId as allEmpId, EmpCode as allEmpCode, EmpName as allEmpName,BillID as allBillID,BillNumber as allBillNumber ,SUM(round(Number,6)) as totalAmount , SUM(round(Number*Price,6)) as totalPrice from EmployeeTemp  group by BillID,BillNumber,EmpId,EmpCode,EmpName   order by allEmpId,allEmpCode,allBillNumber\r\n"
                    + "exec PriceisSame \r\n");
                int affected = SQLDBManger.getDbHelper(DbName).ExecuteSql(builder.ToString());
            }
            // EmployeeTemp is read whether or not the batch ran. If it has no rows, this raw
            // EmployeeTemp result is what the method returns, and no filters are built.
            strSql = " select * from EmployeeTemp  order by Empid";
            table = SQLDBManger.getDbHelper(DbName).Query(strSql).Tables[0];
            string firstEmpId = string.Empty;
            string billWhere = string.Empty;
            string empWhere = string.Empty;
            if (table.Rows.Count > 0)
            {
                // Only the text before the first comma is kept: an Empid of "12,7" gives "12", and
                // one without a comma is kept whole.
                string empIdText = table.Rows[0]["Empid"].ToString();
                char[] separator = new char[] { ',' };
                firstEmpId = empIdText.Split(separator)[0];
                if (!string.IsNullOrEmpty(stardate))
                {
                    billWhere = string.Concat(" and EmpID='", SqlText(stardate), "'");
                    empWhere = string.Concat(" and EmpID='", SqlText(stardate), "'");
                }
                if (!string.IsNullOrEmpty(enddate))
                {
                    billWhere = string.Concat(billWhere, " and EmpCode='", SqlText(enddate), "'");
                    empWhere = string.Concat(empWhere, " and EmpCode='", SqlText(enddate), "'");
                }
                // userid feeds only empWhere, but the page query still applies it because it
                // appends both fragments, repeating the filters they share.
                if (!string.IsNullOrEmpty(userid))
                {
                    empWhere = string.Concat(empWhere, " and parentId='", SqlText(userid), "'");
                }
                if (!string.IsNullOrEmpty(btypeId))
                {
                    billWhere = string.Concat(billWhere, " and BillNumber='", SqlText(btypeId), "'");
                    empWhere = string.Concat(empWhere, " and BillNumber='", SqlText(btypeId), "'");
                }
                // Each filter fragment begins with " and", so the where text starts with 1=1.
                if (string.IsNullOrEmpty(firstEmpId) || table.Rows[0]["Empid"].ToString().Contains("'"))
                {
                    // The Row bounds treat page as a row offset, not a page number: page 20 with
                    // pagesize 10 selects rows 21 to 30 of the ROW_NUMBER order.
                    strSql = string.Format("select EmpId as billID,EmpCode as billNumber,EmpName as userID,parentId as relative, BillID as saleType,totalAmount as amount, totalPrice as price,typeId,typeCode,typeName,\r\n"
                        + "isSame, EmpName from (  select ROW_NUMBER() Over(Order By Empid) As Row,EmpId,EmpCode,EmpName,BillID,totalAmount,totalPrice,typeId,typeCode,typeName,isSame from allTable) T  where 1=1 {0} {1}  and Row>= {2} and Row<={3}   Order By Empid", new object[] { billWhere, empWhere, page + 1, page + pagesize });
                }
                else
                {
                    // Otherwise the smallest EmpId in EmployeeTemp is fetched, cut at its first
                    // comma the same way, and placed unquoted in both the ROW_NUMBER ordering and
                    // the in list.
                    strSql = "select min(EmpId) as Empid from EmployeeTemp";
                    table = SQLDBManger.getDbHelper(DbName).Query(strSql).Tables[0];
                    string minEmpId = string.Empty;
                    // If this returns no row, strSql still holds the min query, and the next Query
                    // runs it again.
                    if (table.Rows.Count > 0)
                    {
                        string minEmpIdText = table.Rows[0]["Empid"].ToString();
                        char[] minSeparator = new char[] { ',' };
                        minEmpId = minEmpIdText.Split(minSeparator)[0];
                        strSql = string.Format("select EmpId as billID,EmpCode as billNumber,EmpName as userID,parentId as relative, BillID as saleType,totalAmount as amount, totalPrice as price,typeId,typeCode,typeName,\r\n"
                            + "isSame, EmpName from (  select ROW_NUMBER() Over(ORDER BY {0} ) As Row,* from allTable where EmpId in ({0})) T where 1=1 {1} {2} and Row>= {3} and Row<={4}   Order By Empid", new object[] { minEmpId, billWhere, empWhere, page + 1, page + pagesize });
                    }
                }
                // table now holds the report page and replaces the EmployeeTemp rows read earlier.
                table = SQLDBManger.getDbHelper(DbName).Query(strSql).Tables[0];
            }
            // empWhere begins with " and", so it follows a where 1=1 after the alias T.
            string countSql = string.Format("SELECT * FROM allTable T where 1=1 {0} ", empWhere);
            DataTable countTable = SQLDBManger.getDbHelper(DbName).Query(countSql).Tables[0];
            // count is the number of allTable rows matching empWhere, not the size of the page.
            // With no EmployeeTemp rows, empWhere is empty and every row is counted.
            count = countTable.Rows.Count;
            return table;
        }

        /// <summary>
        /// Lists PXBill lines with BillTypeID 88 for a bill number, joined to type, unit and
        /// employee names, and uses the same first-row Empid test as GetSaleReportPriceList.
        /// </summary>
        public override DataTable GetSaleReportPriceDetail(string billid, string DbName)
        {
            string strSql = " select * from EmployeeTemp  order by Empid";
            DataTable table = SQLDBManger.getDbHelper(DbName).Query(strSql).Tables[0];
            string firstEmpId = string.Empty;
            if (table.Rows.Count > 0)
            {
                string empIdText = table.Rows[0]["Empid"].ToString();
                char[] separator = new char[] { ',' };
                firstEmpId = empIdText.Split(separator)[0];
                // An empty or quoted first Empid matches BillNumber to billid alone.
                if (string.IsNullOrEmpty(firstEmpId) || table.Rows[0]["Empid"].ToString().Contains("'"))
                {
                    strSql = string.Format("select b.BillDate,p.TypeName,p.TypeCode,p.TypeModel,m.MainUnit,b.BillNumber,b.Price,b.Amount,b.Total,b.AuxPrice, emp.EName as UserID from PXBill b\r\n"
                        + "left join PXType p on b.TypeID=p.TypeID\r\n"
                        + "left join MeasureUnit m on m.MeasureUnitID = p.MainUnitID\r\n"
                        + "left join Employee emp on b.UserID = emp.EmpID\r\n"
                        + "where b.BillTypeID=88 and b.BillNumber ='{0}'  Order By p.TypeID", SqlText(billid));
                }
                else
                {
                    strSql = "select min(EmpId) as Empid from EmployeeTemp";
                    table = SQLDBManger.getDbHelper(DbName).Query(strSql).Tables[0];
                    string minEmpId = string.Empty;
                    if (table.Rows.Count > 0)
                    {
                        string minEmpIdText = table.Rows[0]["Empid"].ToString();
                        char[] minSeparator = new char[] { ',' };
                        minEmpId = minEmpIdText.Split(minSeparator)[0];
                        // Otherwise BillNumber may equal either the unquoted smallest EmpId or
                        // billid.
                        strSql = string.Format("select b.BillDate,p.TypeName,p.TypeCode,p.TypeModel,m.MainUnit,b.BillNumber,b.Price,b.Amount,b.Total,b.AuxPrice, emp.EName as UserID from PXBill b\r\n"
                            + "left join PXType p on b.TypeID=p.TypeID\r\n"
                            + "left join MeasureUnit m on m.MeasureUnitID = p.MainUnitID\r\n"
                            + "left join Employee emp on b.UserID = emp.EmpID\r\n"
                            + "where b.BillTypeID=88 and b.BillNumber in ({0},'{1}')  Order By p.TypeID", minEmpId, SqlText(billid));
                    }
                }
                table = SQLDBManger.getDbHelper(DbName).Query(strSql).Tables[0];
            }
            // With no EmployeeTemp rows, the empty EmployeeTemp result is returned instead of bill
            // lines.
            return table;
        }

        /// <summary>
        /// True when at least one EmployeeTemp row has a BillNumber equal to billid.
        /// </summary>
        public override bool IsCheckReport(string billid, string DbName)
        {
            string strSql = string.Concat("select BillID from EmployeeTemp where BillNumber='", SqlText(billid), "'");
            return (SQLDBManger.getDbHelper(DbName).Query(strSql).Tables[0].Rows.Count > 0);
        }

        /// <summary>
        /// Holds settings for a single call. Only DefaultStock is assigned here, as the column name
        /// placed into the image lookups' where clause.
        /// </summary>
        private sealed class ShopSettings
        {
            public string DefaultStock;
            public string UsePriceTrack;
            public string IfNewDataUpdate;
            public string DefaultPriceWay;
            public string Defaultpriceset;
            public string UserPower;
            public string StockStandards;
            public string IsDefaultPrice;
        }
    }
}
