namespace DBUtility.PhoneInterface
{
    using DBManager;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Text;

    /// <summary>
    /// Declares no fields of its own; both public members are overrides of CustomerPhoneInterface.
    /// </summary>
    internal class PhoneDataExporter2 : CustomerPhoneInterface
    {
        public PhoneDataExporter2()
        {
        }

        /// <summary>
        /// Returns true only when all thirteen copies succeed. DbName picks the SQLite helper,
        /// connectstr and EditionName are forwarded to every SQLiteDataFill call, and typeid is not
        /// read in this body.
        /// </summary>
        public override bool Belrator_PriceType_BasicInfoData_FillSqlite(string DbName, string connectstr, string typeid, string EditionName)
        {
            // A negative count from ExecuteSql is treated as failure, so -1 is the failing state
            // until a statement runs.
            int affected = -1;
            // Starts false so that every early return before the copies reports failure.
            bool succeeded = false;
            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.Append("drop table if exists t_Organization");
            // Four fixed edition names take the short clearing path. Any other edition also gets
            // the ALTER TABLE, plus deletes from t_ProductView, t_Repertory and s_BillCode.
            if (SQLComm.getCompareResult(EditionName, "家和名企ERP") || SQLComm.getCompareResult(EditionName, "家联名企ERP") || SQLComm.getCompareResult(EditionName, "家互名企ERP") || SQLComm.getCompareResult(EditionName, "思创名企ERP"))
            {
                sqlBuilder.Append("delete from s_Users;");
                sqlBuilder.Append("delete from t_ProductClass;");
                sqlBuilder.Append("delete from t_UserPower;");
                sqlBuilder.Append("delete from t_StorageStock;");
            }
            else
            {
                sqlBuilder.Append("ALTER TABLE s_Users ADD Balance varchar(36);");
                sqlBuilder.Append("delete from t_ProductView;");
                sqlBuilder.Append("delete from s_Users;");
                sqlBuilder.Append("delete from t_UserPower;");
                sqlBuilder.Append("delete from t_Repertory;");
                sqlBuilder.Append("delete from s_BillCode;");
            }
            // Every statement gathered so far goes out in one ExecuteSql call. A negative result
            // stops the method before Basic_PriceType is touched.
            affected = SQLDBManger.getDbHelper(DbName).ExecuteSql(sqlBuilder.ToString());
            if (affected < 0)
            {
                return succeeded;
            }
            // Setting Length to 0 empties the builder so the next statement is sent without the
            // earlier batch.
            sqlBuilder.Length = 0;
            // Basic_PriceType is cleared for every edition as its own call, so its failure is
            // reported apart from the batch above.
            sqlBuilder.Append("delete from Basic_PriceType;");
            affected = SQLDBManger.getDbHelper(DbName).ExecuteSql(sqlBuilder.ToString());
            if (affected < 0)
            {
                return succeeded;
            }
            // Only the four listed editions get the seeded price-type row. DateTime.Now is read
            // twice, so ModifyTime and CreateTime can differ by a few milliseconds.
            if (SQLComm.getCompareResult(EditionName, "家和名企ERP") || SQLComm.getCompareResult(EditionName, "家联名企ERP") || SQLComm.getCompareResult(EditionName, "家互名企ERP") || SQLComm.getCompareResult(EditionName, "思创名企ERP"))
            {
                sqlBuilder.Length = 0;
                sqlBuilder.Append("insert into Basic_PriceType(ID,Name,ParentCode,Code,Threshold,Modifier,ModifyTime,CreateTime,IsSys,loginname,Username,ParentName,Ratio,Remark,Level,AutoSalesBill,Maker,Balance,MarketPrice) values('158','零售价格','0','02',0,'SysMan','" + DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fff") + "','" + DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fff") + "',2,'SysMan','管理员','',1,'',1,'',0,0,0)");
                affected = SQLDBManger.getDbHelper(DbName).ExecuteSql(sqlBuilder.ToString());
                if (affected < 0)
                {
                    return succeeded;
                }
            }
            // A new builder holds three upserts, joined by leading semicolons into one ExecuteSql
            // call.
            sqlBuilder = new StringBuilder();
            // If ID is a unique key, replace into overwrites the existing row, so rerunning the
            // fill does not add duplicate setting rows.
            sqlBuilder.Append("replace into t_SysKeyEnable(ID,NamePCF,valney) values('0036','s_UnitTemplet','选用主计量单位模板')");
            sqlBuilder.Append(";replace into t_SysKeyEnable(ID,NamePCF,valney) values('0033','IsCertificateVIPInformationInPr','打印吊牌时保存')");
            StringBuilder appendedSql = sqlBuilder.Append(";replace into t_SysKeyEnable(ID,NamePCF,valney) values('0034','IsEnableGeneralBatch','录入调拨单时排除店铺间不匹配商品')");
            int keyEnableCount = SQLDBManger.getDbHelper(DbName).ExecuteSql(sqlBuilder.ToString());
            sqlBuilder.Length = 0;
            appendedSql = sqlBuilder.Append("drop table if exists t_Organization");
            string s = appendedSql.ToString();
            object[] args = new object[2];
            // string.Format puts args[0] (a timestamp in the same format as above) and args[1] (a
            // semicolon) in place of any {0} and {1} in s.
            DateTime now = DateTime.Now;
            args[0] = now.ToString("yyyy/MM/dd HH:mm:ss.fff");
            args[1] = ";";
            appendedSql = sqlBuilder.Append(string.Format(s, args));
            // A negative count here ends the fill before any copy starts.
            affected = SQLDBManger.getDbHelper(DbName).ExecuteSql(sqlBuilder.ToString());
            if (affected < 0)
            {
                return succeeded;
            }
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            // With synchronous OFF, SQLite stops waiting for each write to reach disk, which
            // speeds the bulk copies that follow. A false result from sql_table_run ends the
            // method.
            succeeded = SQLDBManger.getDbHelper(DbName).sql_table_run("PRAGMA main.synchronous = OFF");
            if (!succeeded)
            {
                return succeeded;
            }
            string pscaption = "";
            string strTableName = "";
            // Runs after the clearing batch and before s_Users is refilled below, so it reads
            // s_Users as those steps left it. Only the first returned login decides the source
            // passed to the first copy.
            string Column_Str = "Select LoginName from s_Users where Money>0 and LoginName <>'SysMan'";
            DataTable usersTable = SQLDBManger.getDbHelper(DbName).Query(Column_Str).Tables[0];
            // Worked cases: first login "DJ01" gives t_ConversionVIP; an unlisted login such as
            // "A1" gives t_ConversionVIPCash; no rows gives Basic_KeyPayItem. strTableName is
            // t_ConversionVIPDeposit in every branch.
            if (usersTable.Rows.Count > 0)
            {
                // An empty login, either of the two SysMan variants, or DJJZ01 all give
                // t_Conversion.
                if (SQLComm.getCompareResult(usersTable.Rows[0][0].ToString(), ""))
                {
                    pscaption = "t_Conversion";
                    strTableName = "t_ConversionVIPDeposit";
                }
                else if (SQLComm.getCompareResult(usersTable.Rows[0][0].ToString(), "SysManJJ1111") || SQLComm.getCompareResult(usersTable.Rows[0][0].ToString(), "SysManHH1111"))
                {
                    pscaption = "t_Conversion";
                    strTableName = "t_ConversionVIPDeposit";
                }
                else if (SQLComm.getCompareResult(usersTable.Rows[0][0].ToString(), "DJJZ01"))
                {
                    pscaption = "t_Conversion";
                    strTableName = "t_ConversionVIPDeposit";
                }
                else if (SQLComm.getCompareResult(usersTable.Rows[0][0].ToString(), "DJ01") || SQLComm.getCompareResult(usersTable.Rows[0][0].ToString(), "t_Conversion"))
                {
                    pscaption = "t_ConversionVIP";
                    strTableName = "t_ConversionVIPDeposit";
                }
                else
                {
                    pscaption = "t_ConversionVIPCash";
                    strTableName = "t_ConversionVIPDeposit";
                }
            }
            else
            {
                pscaption = "Basic_KeyPayItem";
                strTableName = "t_ConversionVIPDeposit";
            }
            // The second argument comes from the login checks above, while the third is fixed. A
            // false result returns at once, and nothing in this method undoes the copies already
            // made.
            succeeded = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), pscaption, "Belrator_PriceType", connectstr, EditionName);
            if (!succeeded)
            {
                return false;
            }
            succeeded = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), strTableName, "t_ConversionVIPDeposit", connectstr, EditionName);
            if (!succeeded)
            {
                return false;
            }
            // psname is reused for each later copy. In all but two calls both names match;
            // Basic_KeyPayItem pairs with t_KeyPayItem and Basic_OperateClass with
            // t_OperationClass.
            string psname = "t_ConversionVIPAdvance";
            succeeded = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), psname, "t_ConversionVIPAdvance", connectstr, EditionName);
            if (!succeeded)
            {
                return false;
            }
            psname = "t_NumberCardConversion";
            succeeded = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), psname, "t_NumberCardConversion", connectstr, EditionName);
            if (!succeeded)
            {
                return false;
            }
            psname = "t_Organization";
            succeeded = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), psname, "t_Organization", connectstr, EditionName);
            if (!succeeded)
            {
                return false;
            }
            psname = "t_UserPower";
            succeeded = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), psname, "t_UserPower", connectstr, EditionName);
            if (!succeeded)
            {
                return false;
            }
            psname = "s_Users";
            succeeded = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), psname, "s_Users", connectstr, EditionName);
            if (!succeeded)
            {
                return false;
            }
            psname = "Basic_KeyPayItem";
            succeeded = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), psname, "t_KeyPayItem", connectstr, EditionName);
            if (!succeeded)
            {
                return false;
            }
            psname = "Basic_OperateClass";
            succeeded = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), psname, "t_OperationClass", connectstr, EditionName);
            if (!succeeded)
            {
                return false;
            }
            psname = "Basic_PopupType";
            succeeded = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), psname, "Basic_PopupType", connectstr, EditionName);
            if (!succeeded)
            {
                return false;
            }
            psname = "s_BillSet";
            succeeded = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), psname, "s_BillSet", connectstr, EditionName);
            if (!succeeded)
            {
                return false;
            }
            psname = "t_ReceiptPayment";
            succeeded = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), psname, "t_ReceiptPayment", connectstr, EditionName);
            if (!succeeded)
            {
                return false;
            }
            psname = "t_Repertory";
            succeeded = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), psname, "t_Repertory", connectstr, EditionName);
            if (!succeeded)
            {
                return false;
            }
            // Reached only after every copy returned true.
            return true;
        }

        /// <summary>
        /// j is appended to three table names, CountNub is parsed into the query text, and STypeID_
        /// is spliced in after quote doubling. BTypeID_ is the only value bound as a parameter.
        /// </summary>
        public override DataTable GetBTypeAPTotalReport(string DbName, string STypeID_, string BTypeID_, int j, string CountNub, string UserId, string BNum)
        {
            // BNum is passed by ref, so the check against "1" below sees whatever getUserPower
            // leaves in it, not the caller's value.
            this.getUserPower(DbName, UserId, ref PNum, ref BNum, ref this.KNum, ref ANum, ref SNum, ref ENum);
            DataTable dt = new DataTable();
            StringBuilder strSql = new StringBuilder();
            string str = "";
            string stateFilter = "";
            string extraSql = "";
            // Doubling quotes keeps a value such as O'Neil inside its string literal when spliced
            // into the SQL text.
            string userId = EscapeSqlValue(UserId);
            string sTypeId = EscapeSqlValue(STypeID_);
            if (SQLComm.getCompareResult(UserId, "SysMan"))
            {
                str = "1=1";
                stateFilter = "and b.State>0";
            }
            // This test runs after the SysMan test and replaces its result. For example, UserId
            // "SysMan" with BNum "0" still ends up with the branch and personnel filter.
            if (SQLComm.getCompareResult(BNum, "1"))
            {
                str = "1=1";
                stateFilter = "and b.State>0";
            }
            else
            {
                str = string.Format(" b.BranchNumber='{0}'", userId);
                // Matches the user in a comma-separated ParentCode at any position. With userId
                // "A01": "X,A01,Y" matches '%,A01,%', "A01,Y" matches 'A01,%', "X,A01" matches
                // '%,A01', and "A01" matches exactly. The LoginName test on m also matches.
                stateFilter = string.Format(" and b.State>0 and (e.PersonnelNumber='{0}' or e.ParentCode  like  '%,{0},%' or e.ParentCode like  '%,{0}' or e.ParentCode like  '{0},%' or e.ParentCode = '{0}' or m.[LoginName]='{0}') ", userId);
            }
            strSql.Append("select b.BillType,ifnull((select Name from Basic_Branch where Number=c.SupplierBranch),'') as BranchName,c.ID,c.SupplierBranch,ifnull((select Name from Basic_Branch where Number=c.ClientBranch),'') as ClientBranchName,c.ClientBranch,");
            strSql.Append("b.Number,b.VipCode,(select Name from Basic_Category where PCode='33'and Code=b.BillType) as BillTypeName,");
            strSql.Append("(select Name from Personnel_Employee where ID = c.EmployeeID ) as EmployeeName,");
            strSql.Append("(select Name from Personnel_Employee where ID = b.EntireManID ) as EntireManName,");
            strSql.Append("ifnull((select Name from t_VIPInformation where ID=b.VipCode),c.StorageLoginName)as VipName,");
            strSql.Append("[Time],[State],b.[Modifier],b.[ModifyTime],Status,");
            strSql.Append("(select Name from Basic_Branch where Number=b.BranchNumber) as BranchName,b.BranchNumber,");
            // Each money column sums
            // Price1-(Price1-round(Price1*Rebate/100,2))*round(Number-BackNumber,2) over bill rows
            // of this payment, with 0 when there are none. For example, Price1 100, Rebate 90,
            // Number 3 and BackNumber 1 give 100-(100-90)*2 = 80.
            strSql.Append("(Select ifnull(sum(h.Price1-(h.Price1-round((h.Price1*h.Rebate/100),2))*round((f.Number-f.BackNumber),2)),0) from [t_ConversionVIPCash] as f,[t_ProductBill] as h where h.ParentCode=f.ID  and h.ParentCode = c.ID ) as CashMoney,c.IsProxySales as IsProxySales,");
            // j picks the table suffix; j = 2 reads t_ConversionVIPBank2. The same applies to the
            // cheque and integral tables below.
            strSql.AppendFormat("(Select ifnull(sum(h.Price1-(h.Price1-round((h.Price1*h.Rebate/100),2))*round((f.Number-f.BackNumber),2)),0) from [t_ConversionVIPBank{0}] as f,[t_ProductBill] as h where h.ParentCode=f.ID  and h.ParentCode = c.ID ) as BankMoney,", new object[] { j });
            strSql.Append("(Select ifnull(sum(h.Price1-(h.Price1-round((h.Price1*h.Rebate/100),2))*round((f.Number-f.BackNumber),2)),0) from [t_ConversionVIPAdvance] as f,[t_ProductBill] as h where h.ParentCode=f.ID  and h.ParentCode = c.ID ) as AdvanceMoney,");
            strSql.AppendFormat("(Select ifnull(sum(h.Price1-(h.Price1-round((h.Price1*h.Rebate/100),2))*round((f.Number-f.BackNumber),2)),0) from [t_ConversionCheque{0}] as f,[t_ProductBill] as h where h.ParentCode=f.ID  and h.ParentCode = c.ID ) as MakeUpMoney,", new object[] { j });
            strSql.AppendFormat("(Select ifnull(sum(h.Price1-(h.Price1-round((h.Price1*h.Rebate/100),2))*round((f.Number-f.BackNumber),2)),0) from [t_ConversionIntegral{0}] as f,[t_ProductBill] as h where h.ParentCode=f.ID  and h.ParentCode = c.ID ) as SillMoney,", new object[] { j });
            strSql.Append("(Select ifnull(sum(h.Price1-(h.Price1-round((h.Price1*h.Rebate/100),2))*round((f.Number-f.BackNumber),2)),0) from [t_NumberCardConversion] as f,[t_ProductBill] as h where h.ParentCode=f.ID  and h.ParentCode = c.ID ) as NumberCardMoney,");
            strSql.Append("(Select ifnull(sum(h.Price1-(h.Price1-round((h.Price1*h.Rebate/100),2))*round((f.Number-f.BackNumber),2)),0) from [t_ConversionEntryBank] as f,[t_ProductBill] as h where h.ParentCode=f.ID  and h.ParentCode = c.ID ) as BankAccountMoney,");
            strSql.Append("(Select ifnull(sum(h.Price1-(h.Price1-round((h.Price1*h.Rebate/100),2))*round((f.Number-f.BackNumber),2)),0) from [t_ConversionVIPDeposit] as f,[t_ProductBill] as h where h.ParentCode=f.ID  and h.ParentCode = c.ID ) as CardMoney,");
            // Where IsProxySales is 0, the CASE columns join t_Repertory rows whose SupplierID is
            // c.ID and whose BillType equals sTypeId. int.Parse(CountNub) throws before any query
            // runs when CountNub is not an integer.
            object[] columnParts = new object[] { 
                "(CASE WHEN c.IsProxySales=0 then ifnull((Select ifnull(sum(h.Price1-(h.Price1-round((h.Price1*h.Rebate/100),2))*round((f.Number-f.BackNumber),2)),0) from [t_ConversionListEntry] as f,[t_ProductBill] as h,[t_Repertory] as hk where h.ParentCode=f.ID  and h.ParentCode = c.ID and hk.SupplierID=c.ID and hk.BillType ='", 
                sTypeId, "' and f.ProductID=hk.ProductID and  ifnull(h.ProductBatch,'1900/1/1')=hk.ProductBatch and h.Warehouse=hk.Warehouse and h.Price1=hk.Price1 and h.Rebate=hk.Rebate), 0)else ifnull((Select ifnull(sum(h.Price1-(h.Price1-round((h.Price1*h.Rebate/100),2))*round((f.Number-f.BackNumber),2)),0) from [t_ConversionListEntry] as f,[t_ProductBill] as h where h.ParentCode=f.ID  and h.ParentCode = c.ID), 0)END) as IndexTableMoney,", "(case when c.IsProxySales=1 then ifnull((Select ifnull(sum(h.Price3),0) from [t_ConversionShoppingGuider] as f,[t_ProductBill] as h where h.ParentCode=f.ID  and h.ParentCode = c.ID and h.Barcode='90000006' ), 0)else ifnull((Select ifnull(sum(h.Price3),0) from [t_ConversionShoppingGuider] as f,[t_ProductBill] as h,[t_Repertory] as hk where h.ParentCode=f.ID  and h.ParentCode = c.ID  and hk.SupplierID=c.ID and hk.BillType ='", sTypeId, "'and hk.ProductID='90000006' and ifnull(h.ProductBatch,'1900/1/1')=hk.ProductBatch and h.Warehouse=hk.Warehouse and h.Price1=hk.Price1 and h.Rebate=hk.Rebate ), 0)end ) as ShoppingGuiderMoney,", "(CASE WHEN c.IsProxySales=0 THEN (Select ifnull(sum(h.Price1-(h.Price1-round((h.Price1*h.Rebate/100),2))*round((f.Number-f.BackNumber),2)),0) from [t_ConversionListEntry] as f,[t_ProductBill] as h,[t_Repertory] as hk where h.ParentCode=f.ID  and h.ParentCode = c.ID and hk.SupplierID=c.ID and hk.BillType ='", sTypeId, "' and f.ProductID=hk.ProductID and  ifnull(h.ProductBatch,'1900/1/1')=hk.ProductBatch and h.Warehouse=hk.Warehouse and h.Price1=hk.Price1 and h.Rebate=hk.Rebate)ELSE ifnull((Select ifnull(sum(h.Price3),0) from [t_ConversionShoppingGuider] as f,[t_ProductBill] as h where h.ParentCode=f.ID  and h.ParentCode = c.ID and h.Barcode='90000006'), 0)END as RealIncome,", "(CASE WHEN c.IsProxySales=0 THEN ifnull((Select ifnull(sum(h.Price1-(h.Price1-round((h.Price1*h.Rebate/100),2))*round((f.Number-f.BackNumber),2)),0) from [t_ConversionListEntry] as f,[t_ProductBill] as h,[t_Repertory] as hk where h.ParentCode=f.ID  and h.ParentCode = c.ID and hk.SupplierID=c.ID and hk.BillType ='", sTypeId, "' and f.ProductID=hk.ProductID and  ifnull(h.ProductBatch,'1900/1/1')=hk.ProductBatch and h.Warehouse=hk.Warehouse and h.Price1=hk.Price1 and h.Rebate=hk.Rebate), 0)ELSE ifnull((Select ifnull(sum(h.Price1-(h.Price1-round((h.Price1*h.Rebate/100),2))*round((f.Number-f.BackNumber),2)),0) from [t_ConversionListEntry] as f,[t_ProductBill] as h where h.ParentCode=f.ID  and h.ParentCode = c.ID), 0)END) as ListNumber end ", int.Parse(CountNub), 
                " b.Modifier,b.ModifyTime", extraSql, " order by b.[ModifyTime] desc"
             };
            // string.Concat calls ToString on each part, so the parsed integer is written as
            // decimal digits. extraSql adds nothing because it stays empty.
            strSql.Append(string.Concat(columnParts));
            // Bill types 3301, 3302, 3304, 3307, 3308 and 3311 are folded to 3351 before the
            // comparison with @BTypeID. A bill of type 3304 therefore appears when BTypeID_ is
            // "3351", but not when it is "3304".
            object[] fromParts = new object[] { 
                "from [t_ProductBill] as f,[t_ConversionReceipts] as b,[t_ConversionPayment] as c,[s_Users] as m where b.ID = c.ID and c.SupplierID=f.ParentCode and ifnull(f.Modifier,'admin')=m.[LoginName] and b.IsDelete=0 and ", 
                "@BTypeID=(case when b.BillType in('3301','3302','3304','3307','3308','3311') then '3351' else b.BillType end) and b.BranchNumber like '%", str,
                "%'", stateFilter, " and (c.Balance>0 or f.Number-f.BackNumber>0) and b.isretailsales=0"
             };
            strSql.Append(string.Concat(fromParts));
            // BTypeID_ is bound through the dictionary as @BTypeID, and sql_table_cm returns the
            // table the method hands back.
            dt = SQLDBManger.getDbHelper(DbName).sql_table_cm(strSql.ToString(), dt, new Dictionary<string, object> { { "@BTypeID", BTypeID_ } });
            return dt;
        }

        /// <summary>
        /// Returns null for null and otherwise doubles each single quote, so "O'Neil" becomes
        /// "O''Neil".
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
