/*
 * Reads and writes stock-alarm settings, customer product standards and person rows in the
 * database named by DBName, building T-SQL text and running it through the helper from
 * SQLDBManger.getDbHelper(DBName). Caller strings placed inside quoted SQL literals pass through
 * SqlEscape first. GetPtypeStock builds one filtered alarm query and reuses it as a derived table
 * for the total count, a numbered projection and the requested page. GetCusPtypeAlarmSet makes
 * sure a CusStandard row exists for the customer, may add CusPtypeStandard rows for chosen
 * products, then lists unlocked products with their settings.
 */
using System;
using System.Data;
using System.Text;

namespace DBUtility.WEBEditionName
{
    public partial class LanriRix : BaseWEBEditionName
    {
        /// <summary>
        /// Doubles each single quote so the value stays inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil; null is returned as null.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns one page of alarm rows and sets count to the total number of matching rows; page
        /// is 1-based.
        /// </summary>
        public override DataTable GetPtypeStock(string StartTime, string EndTime, string cusid, string empid, int pageSize, int page, ref int count, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Each filter starts with AND because the base query ends in WHERE 1=1; empty or null
            // arguments add no filter.
            string strWhere = "";

            // The dates are compared as quoted literals, so SQL Server converts them against the
            // AlarmDate column.
            if (!string.IsNullOrEmpty(StartTime))
            {
                strWhere = strWhere + " AND TYPE.AlarmDate>='" + SqlEscape(StartTime) + "'";
            }

            if (!string.IsNullOrEmpty(EndTime))
            {
                strWhere = strWhere + " AND TYPE.AlarmDate<='" + SqlEscape(EndTime) + "'";
            }

            if (!string.IsNullOrEmpty(cusid))
            {
                strWhere = strWhere + " AND CUS.HHTYPE='" + SqlEscape(cusid) + "'";
            }
            if (!string.IsNullOrEmpty(empid))
            {
                strWhere = strWhere + " AND TYPE.EMP='" + SqlEscape(empid) + "'";
            }

            // The CASE picks the first matching branch: quantity limits are checked before days of
            // sale, and zero or negative stock falls to the no-stock branch. Example:
            // StockSumValue 100, Stock_Value_Min 10, Stock_Value_Max 0, DaySales 20 gives a ratio
            // of 5.00; with Inventory_days_max 30 and Inventory_days_min 7, 5.00 <= 7 selects the
            // too-few-days label.
            strSql = strSql.Append("select ");
            strSql = strSql.Append("(CASE WHEN TYPE.StockSumValue>0 AND TYPE.StockSumValue<=TYPE.Stock_Value_Min THEN '库存过少'");
            strSql = strSql.Append(" WHEN TYPE.Stock_Value_Max>0 AND TYPE.StockSumValue>=TYPE.Stock_Value_Max THEN '库存过多'");
            strSql = strSql.Append(" when TYPE.StockSumValue>0 and TYPE.DaySales is not null then ");
            strSql = strSql.Append(" (case when convert(decimal(18,2),TYPE.StockSumValue/TYPE.DaySales)>=TYPE.Inventory_days_max then '可售天数过多'");
            strSql = strSql.Append(" when convert(decimal(18,2),TYPE.StockSumValue/TYPE.DaySales)<=TYPE.Inventory_days_min then '可售天数过少'");
            strSql = strSql.Append(" when TYPE.Inventory_days_max is not null and TYPE.DaySales=0 then '可售天数过多'");
            strSql = strSql.Append(" when TYPE.Inventory_days_min is not null and TYPE.DaySales=0 then '可售天数过少'");
            strSql = strSql.Append(" else '库存正常' end)");
            // These branches apply when DaySales is null, so a set days limit alone decides the
            // label; the max limit is tested before the min.
            strSql = strSql.Append(" when TYPE.StockSumValue>0 and TYPE.DaySales is null and TYPE.Inventory_days_max is not null then '可售天数过多'");
            strSql = strSql.Append(" when TYPE.StockSumValue>0 and TYPE.DaySales is null and TYPE.Inventory_days_min is not null then '可售天数过少'");
            strSql = strSql.Append(" WHEN TYPE.StockSumValue<=0 THEN '无库存'");
            strSql = strSql.Append(" ELSE '库存正常' END) as AlarmState,");
            // All joins are LEFT, so alarm rows without a matching customer, person or owner
            // record are still returned, with nulls in the joined columns.
            strSql = strSql.Append("CUS.TYPENAME AS CUSNAME,CUS.ISLOCK AS CUSISLOCK,btype.NAME AS CUSHHZT,");
            strSql = strSql.Append("EMP.FullName AS EMPNAME,TYPE.* FROM Ptype_Alarm_Set TYPE ");
            strSql = strSql.Append("LEFT JOIN BTYPE_UserDefined CUS ON CUS.BILLNUMBERID=TYPE.OWNKINDID  AND HHTYPE IS NOT NULL AND BILLGRID!='000000' ");
            strSql = strSql.Append(" LEFT join BTYPE BTYPE ON BTYPE.BILLNUMBERID = CUS.HHTYPE ");
            strSql = strSql.Append("LEFT JOIN Person PERSON ON PERSON.LOGINID = TYPE.MasterOne ");
            strSql = strSql.Append("LEFT JOIN Btype EMP ON PERSON.BillNumberID=EMP.BillNumberID ");
            strSql = strSql.Append("LEFT JOIN Master m ON m.Account = PERSON.LOGINID WHERE 1=1" + strWhere + "");

            // Counts non-null CUS.ID values over the whole filtered base query, before any paging.
            string count1 = "select COUNT(CUS.ID) AS TotalCount from (" + strSql + ") CUS ";


            StringBuilder oStringBuilder = new StringBuilder();
            // The alter statement runs only when the lookup returns the exact string "1".
            string sqldata = "select count(1) from SYSOBJECTS where NAME='index_Ptype_Goods' AND XTYPE='P'";
            string sqlindex = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).sqltoname(sqldata, 0);
            if (sqlindex == "1")
            {
                oStringBuilder = new StringBuilder();
                oStringBuilder.Append("alter table Ptype_Alarm_Set add index index_Ptype_Goods (BillNumberID,AlarmDate,OwnKindID)");
                if (DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExecuteSql(oStringBuilder.ToString()) > 0)
                {

                }
            }

            oStringBuilder = new StringBuilder();
            oStringBuilder.Append("select");
            // The row number gives each row a position ordered by customer name descending, and
            // the page filter below is based on it.
            oStringBuilder.Append(" ROW_NUMBER() OVER(ORDER BY CUSNAME DESC) AS '序号',");
            oStringBuilder.Append("AlarmState AS '预警状态',");
            oStringBuilder.Append("Stock_Value_Min AS '库存下限',");
            oStringBuilder.Append("Stock_Value_Max AS '库存上限',");
            oStringBuilder.Append("Inventory_days_min AS '库存天数下限',");
            oStringBuilder.Append("Inventory_days_max AS '库存天数上限',");
            oStringBuilder.Append("DaySales AS '当日销量',WeekSales AS '周累计销量',MonSales AS '月累计销量',");
            oStringBuilder.Append("StockNum AS '库存数量',");
            oStringBuilder.Append("StockSumValue AS '库存金额',");
            // Stock value divided by daily sales, with zero sales treated as 1; e.g. 500 over
            // DaySales 0 gives 500.00, and 500 over 20 gives 25.00.
            oStringBuilder.Append(" convert(decimal(18,2),StockSumValue/(CASE WHEN DaySales=0 THEN 1 ELSE DaySales END)) as '可售天数',");
            oStringBuilder.Append("(CASE WHEN CUSISLOCK='0' THEN '启用' ELSE '禁用' END) as '销售商状态',");
            oStringBuilder.Append("CUSNAME AS '销售商',");
            oStringBuilder.Append("CUSHHZT AS '惠氏账套',");
            oStringBuilder.Append("EMPNAME AS '负责人',");
            oStringBuilder.Append("Explain AS '备注'");
            oStringBuilder.Append(" from (" + strSql + ") CUS");
            DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExecuteSql(oStringBuilder.ToString());

            string sql = "select COUNT(CUS.序号) AS TotalCount from (" + oStringBuilder + ") CUS ";
            DataSet ds = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql);

            // COUNT always returns exactly one row, so Rows[0][0] exists and parses as an integer.
            DataTable dt1 = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(count1).Tables[0];
            count = int.Parse(dt1.Rows[0][0].ToString());


            DataTable dt = null;
            // Skips the earlier pages by row number and takes pageSize rows; pageSize 20 and page
            // 3 give rows with number above 40, i.e. 41 to 60.
            sql = "select top " + pageSize + " * from (" + oStringBuilder + ") CUS where CUS.序号 >" + ((pageSize * page) - pageSize) + "";
            dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql.ToString()).Tables[0];

            return dt;
        }
        public override DataTable GetPtypeById(string typeId, string DBName)
        {
            // Returns every alarm row for the product id, with Time from the customer record
            // joined on OwnKindId; no match gives an empty table.
            string sql = "select a.*,b.Time from Ptype_Alarm_Set a LEFT JOIN BTYPE_UserDefined b on a.OwnKindId=b.billnumberid WHERE a.Type_BillNumberID = '" + SqlEscape(typeId) + "'";
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }
        public override bool DelPtypeAlarmSetNull(string DBName)
        {
            string strSql = "DELETE FROM Ptype_Alarm_Set WHERE AlarmDate IS NULL";
            // True when at least one row without an AlarmDate was deleted, false when there were
            // none.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 0;
        }


        public override DataTable GetCusPtypeAlarmSet(string btypeid, string ptypeid, string DBName)
        {
            // Looks up the customer's CusStandard row, whose BillNumberID links the customer to
            // the product rows inserted later.
            string selSql = "select * from CusStandard WHERE BTypeID='" + SqlEscape(btypeid) + "'";
            DataTable dtsel = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(selSql).Tables[0];
            string billnumberid = string.Empty;
            if (dtsel.Rows.Count > 0)
            {
                billnumberid = dtsel.Rows[0]["BillNumberID"].ToString();
            }
            else
            {
                // With no CusStandard row, a new id comes from GenerateId and a row is inserted,
                // so repeated calls for one customer reuse the first id.
                billnumberid = GenerateId();
                string sqlCus = "INSERT INTO CusStandard(BillNumberID,BTypeID,CreateTime) VALUES('" + SqlEscape(billnumberid) + "','" + SqlEscape(btypeid) + "',getdate())";
                selSql = sqlCus;
                int CNT = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(selSql);
            }


            string strWhere = "";
            if (!string.IsNullOrEmpty(btypeid))
            {
                // The listing's settings are limited to rows whose cusBillnumberid equals btypeid;
                // an empty btypeid lists settings without that limit.
                strWhere = " and b.cusBillnumberid='" + SqlEscape(btypeid) + "'";
            }

            string strSql = string.Empty;
            string strSql2 = string.Empty;

            DataTable dt = new DataTable();

            if (string.IsNullOrEmpty(ptypeid))
            {
                // Lists at most 100 unlocked products, left-joined to their standard settings. The
                // enabled label depends on whether a settings row joined. Min and max are divided
                // by the product's Qty, with null or zero Qty treated as 1: MinimumNumber 120 and
                // Qty 12 give 10; a null Qty gives 120.
                strSql2 = string.Format(@"SELECT Top 100 goods.BillNumberID AS typeid,goods.BillNumberID,goods.FullName AS typename,goods.Model AS PTYPEMODEL,goods.PackCode AS PTYPEBOX,
CASE WHEN b.BillNumberID IS NOT NULL THEN '启用' ELSE '禁用' END AS ISSENT,
b.* FROM (select goods.BillNumberID,goods.FullName,goods.Model,goods.PackCode from Ptype goods where goods.IsLock=0 ) goods

left JOIN 
(SELECT b.BillNumberID AS typeid,a.MinimumNumber / CASE WHEN ISNULL(CAST(c.Qty AS DECIMAL),0)=0 THEN 1 ELSE CAST(c.Qty AS DECIMAL) END AS MinimumNumber,a.MaximumNumber / CASE WHEN ISNULL(CAST(c.Qty AS DECIMAL),0)=0 THEN 1 ELSE CAST(c.Qty AS DECIMAL) END AS MaximumNumber,a.MinimumAlarmDays,a.MaximumAlarmDays,c.Qty AS PTYPEBOX,a.BillNumberID AS billnumberid2,a.TemperatureRange,a.ConditionReq,a.TemperatureMonitor,a.DaysForReturn,be.fullname AS buyer,a.Remark,be.BillNumberID as BuyerGridValue,a.SecurityStockNum2,a.MinimumNumber2,a.MaximumNumber2,a.CusIsLock,a.CusPTypeIsLock,a.CusBuyerIsLock
FROM CusPtypeStandard a LEFT JOIN Ptype b ON a.PTypeID=b.BillNumberID LEFT JOIN Btype be ON a.BuyerGridValue = be.BillNumberID 
LEFT JOIN Ptype_UserDefined c on b.BillNumberID=c.PTypeID
WHERE 1=1 {0}
) b on goods.BillNumberID=b.typeid ", strWhere);
                dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql2).Tables[0];
                return dt;
            }
            else
            {
                // ptypeid holds entries separated by ';', each with the id before its first comma;
                // an entry with no comma makes Substring throw ArgumentOutOfRangeException.
                string[] strdto = ptypeid.Split(';');
                for (int i = 0; i < strdto.Length; i++)
                {
                    // Example: "A1,x;B2,y" yields ids A1 and B2 and the clause " and
                    // (goods.BillNumberID ='A1'  or goods.BillNumberID ='B2' ".
                    string id = strdto[i].Substring(0, strdto[i].IndexOf(','));
                    if (id == "")
                    {
                        // An entry with an empty id adds a condition excluding the id '0' instead
                        // of adding to the OR group.
                        strSql = strSql + string.Format(" and goods.BillNumberID !='{0}' ", 0);
                    }
                    else
                    {
                        if (i == 0)
                        {
                            strSql = strSql + string.Format(" and (goods.BillNumberID ='{0}' ", SqlEscape(id));
                        }
                        else
                        {
                            strSql = strSql + string.Format(" or goods.BillNumberID ='{0}' ", SqlEscape(id));
                        }
                    }
                }
                // The parenthesis is opened only by a non-empty first entry, so it is closed only
                // when the clause starts with it.
                if (strSql.StartsWith(" and ("))
                {
                    strSql = strSql + ")";
                }
                string sqldb = string.Format(@" SELECT goods.*,goods.BillNumberID AS typeid,goods.FullName AS typename,goods.Model AS PTYPEMODEL,goods.PackCode AS PTYPEBOX FROM Ptype goods WHERE goods.IsLock=0 {0} ", strSql, SqlEscape(btypeid));
                dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sqldb).Tables[0];
                if (dt.Rows.Count > 0)
                {
                    string strSql3 = string.Empty;
                    // One INSERT per matched product, all sent as one batch, each tagged with the
                    // customer's CusStandard id.
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        strSql3 = strSql3 + string.Format(@" Insert into CusPtypeStandard (BillNumberID,PTypeID,CreateTime)VALUES('{0}','{1}',getdate());", SqlEscape(billnumberid), SqlEscape(dt.Rows[i]["BillNumberID"].ToString()));
                    }
                    int d = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql3);

                }

                // Same listing as the empty-ptypeid branch but without the 100-row limit, so the
                // new rows show up as joined settings where they match the filter.
                strSql2 = string.Format(@"SELECT goods.BillNumberID AS typeid,goods.BillNumberID,goods.FullName AS typename,goods.Model AS PTYPEMODEL,goods.PackCode AS PTYPEBOX,
CASE WHEN b.BillNumberID IS NOT NULL THEN '启用' ELSE '禁用' END AS ISSENT,
b.* FROM (select goods.BillNumberID,goods.FullName,goods.Model,goods.PackCode from Ptype goods where goods.IsLock=0 ) goods

left JOIN 
(SELECT b.BillNumberID AS typeid,a.MinimumNumber / CASE WHEN ISNULL(CAST(c.Qty AS DECIMAL),0)=0 THEN 1 ELSE CAST(c.Qty AS DECIMAL) END AS MinimumNumber,a.MaximumNumber / CASE WHEN ISNULL(CAST(c.Qty AS DECIMAL),0)=0 THEN 1 ELSE CAST(c.Qty AS DECIMAL) END AS MaximumNumber,a.MinimumAlarmDays,a.MaximumAlarmDays,c.Qty AS PTYPEBOX,a.BillNumberID AS billnumberid2,a.TemperatureRange,a.ConditionReq,a.TemperatureMonitor,a.DaysForReturn,be.fullname AS buyer,a.Remark,be.BillNumberID as BuyerGridValue,a.SecurityStockNum2,a.MinimumNumber2,a.MaximumNumber2,a.CusIsLock,a.CusPTypeIsLock,a.CusBuyerIsLock
FROM CusPtypeStandard a LEFT JOIN Ptype b ON a.PTypeID=b.BillNumberID LEFT JOIN Btype be ON a.BuyerGridValue = be.BillNumberID 
LEFT JOIN Ptype_UserDefined c on b.BillNumberID=c.PTypeID
WHERE 1=1 {0}
) b on goods.BillNumberID=b.typeid ", strWhere);
                dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql2).Tables[0];
                return dt;
            }
        }

        public override System.Data.DataTable GetExcelPtypeStock(string StartTime, string EndTime, string cusid, string empid, string DBName)
        {
            // Returns a table with no columns or rows; all arguments are ignored.
            DataTable dt = new DataTable();
            return dt;
        }

        public override int UpdatePtypeAlarmSetValue(string btypeid, string fieldValue, string fieldValue2, string type, string billnumberid, string DBName)
        {
            string strSql = "";
            // type chooses the columns: "1" sets MinimumNumber and MaximumNumber from fieldValue
            // and fieldValue2, "2" sets CusIsLock, "3" sets CusPTypeIsLock. Any other type passes
            // an empty command string to ExcueNoQuery.
            if (type == "1")
            {
                strSql = string.Format(@"UPDATE CusPtypeStandard SET 
                                     MinimumNumber='{0}',
                                     MaximumNumber='{1}'
                                     WHERE BTypeID ='{2}' AND BillNumberID='{3}'", SqlEscape(fieldValue), SqlEscape(fieldValue2), SqlEscape(btypeid), SqlEscape(billnumberid));
            }
            else if (type == "2")
            {
                strSql = string.Format(@"UPDATE CusPtypeStandard SET 
                                     CusIsLock='{0}'
                                     WHERE BTypeID ='{1}' AND BillNumberID='{2}'", SqlEscape(fieldValue), SqlEscape(btypeid), SqlEscape(billnumberid));
            }
            else if (type == "3")
            {
                strSql = string.Format(@"UPDATE CusPtypeStandard SET 
                                     CusPTypeIsLock='{0}'
                                     WHERE BTypeID ='{1}' AND BillNumberID='{2}'", SqlEscape(fieldValue), SqlEscape(btypeid), SqlEscape(billnumberid));
            }
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql);
        }

        public override bool DelCusPtypeAlarmSet(string btypeid, string billnumberid, string DBName)
        {
            string strSql = @"DELETE FROM CusPtypeStandard WHERE BillNumberID = '" + SqlEscape(billnumberid) + "' AND BTypeID='" + SqlEscape(btypeid) + "'";
            // True only when at least one row matching both the id and the customer was deleted.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 0;
        }
        public override DataTable CheckCusPtypeAlarmSet(string btypeid, string DBName)
        {
            // Returns the IDs of customer records that have HHTYPE or CopyHHTYPE set; an empty
            // table means none qualify.
            string checkSql = string.Format(@"SELECT ID from BTYPE_UserDefined WHERE BillNumberID ='{0}' AND (HHTYPE is not null OR CopyHHTYPE is not null)", SqlEscape(btypeid));
            DataTable dtcheck = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(checkSql).Tables[0];
            return dtcheck;
        }

        /// <summary>
        /// 权限控制人员表
        /// </summary>
        /// <returns></returns>
        public override DataTable GetPersonList(string DBName)
        {
            string sql = "select * from person";
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }
        public override int IsHavePerson(string LoginID, string DBName)
        {
            string sql = "select * from person where loginid='" + SqlEscape(LoginID) + "'";
            DataTable dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            // The row count for the login, so 0 means absent and more than 1 means duplicates.
            return dt.Rows.Count;
        }
        public override int SavePersonData(string[] LoginID, string[] LoginName, string DBName)
        {
            StringBuilder strsb = new StringBuilder();
            // Deleting before inserting makes re-saving a login replace its row instead of
            // duplicating it. LoginName must have at least as many entries as LoginID, or indexing
            // throws IndexOutOfRangeException.
            for (int i = 0; i < LoginID.Length; i++)
            {
                strsb.Append("delete from person where loginid='" + SqlEscape(LoginID[i]) + "'");
                // SEC_TIME is the application's local time as a text literal, taken separately for
                // each entry.
                strsb.Append("insert into person (LoginID,FullName,SEC_TIME) values('" + SqlEscape(LoginID[i]) + "','" + SqlEscape(LoginName[i]) + "','" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "')");
            }
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strsb.ToString());
        }

        public override int DelPersonData(string LoginID, string DBName)
        {
            // Matches the person's id column, not loginid, so the argument must be the row id.
            string sql = "delete from person where id='" + SqlEscape(LoginID) + "'";
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
        }
    }
}
