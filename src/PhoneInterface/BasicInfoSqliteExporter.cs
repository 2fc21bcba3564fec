/*
 * Builds the basic-info tables of a SQLite database through the helper that
 * `SQLDBManger.getDbHelper(DbName)` returns, and reads a business-partner report from the SQL
 * Server side. The export runs in a fixed order: it creates the price-type setup table and its
 * index, rebuilds `AP_App_Config`, clears `AP_PriceType`, and then runs a chain of
 * `SQLiteFill.SQLiteDataFill` calls. Any failed step makes it return false at once and skips the
 * steps after it. Both public methods pass their numeric text inputs through `ToSqlInteger` before
 * putting them into SQL.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Globalization;
using DBUtility.DBManager;

namespace DBUtility.PhoneInterface {
    internal class BasicInfoSqliteExporter : PhoneReportQuery {

        public BasicInfoSqliteExporter() { }

        /// <summary>
        /// Returns true only when every step succeeds. Each `ExecuteSql` result below zero, and
        /// each false result from `sql_table_run` or `SQLiteDataFill`, ends the method with false.
        /// </summary>
        public override bool Belrator_PriceType_BasicInfoData_FillSqlite(string DbName, string connectstr, string typeid, string EditionName) {
            int n = -1;
            bool d = false;
            System.Text.StringBuilder strsql = new System.Text.StringBuilder();

            strsql.Append(@"PRAGMA foreign_keys = false;");
            // These four editions get an extra `SalesReturnType` column. The six-value seed INSERT
            // further down depends on it, which is why that INSERT is gated by the same edition
            // test.
            if (EditionName == "Orint" || EditionName == "Orint_Uppdate" || EditionName == "Orint_Standard" || EditionName == "BK_Black") {
                strsql.Append(@"CREATE TABLE [BP_PriceType_Setup] (
	                        [TypeID]  INTEGER NOT NULL,
	                        [PriceTypeName]  VARCHAR NOT NULL,
	                        [PriceTypeColumn]  VARCHAR NOT NULL,
	                        [PriceTypeColumn1]  VARCHAR NOT NULL,
	                        [ShowFields]  TEXT NOT NULL,
                            [SalesReturnType]  INTEGER,
	                        PRIMARY KEY  ([TypeID]  ASC));");
            }
            else {
                strsql.Append(@"CREATE TABLE [BP_PriceType_Setup] (
	                        [TypeID]  INTEGER NOT NULL,
	                        [PriceTypeName]  VARCHAR NOT NULL,
	                        [PriceTypeColumn]  VARCHAR NOT NULL,
	                        [PriceTypeColumn1]  VARCHAR NOT NULL,
	                        [ShowFields]  TEXT NOT NULL,
	                        PRIMARY KEY  ([TypeID]  ASC));");
            }

            n = SQLDBManger.getDbHelper(DbName).ExecuteSql(strsql.ToString());
            if (n < 0) {
                return false;
            }

            // Setting the length to zero empties the one builder so the next statement can be
            // written into it.
            strsql.Length = 0;
            strsql.Append(@"CREATE INDEX [CWT01] ON [BP_PriceType_Setup](
                             [TypeID]  ASC,[PriceTypeName]  ASC);");
            n = SQLDBManger.getDbHelper(DbName).ExecuteSql(strsql.ToString());
            if (n < 0) {
                return false;
            }

            // The row has six values, which matches only the six-column schema made for these
            // editions.
            if (EditionName == "Orint" || EditionName == "Orint_Uppdate" || EditionName == "Orint_Standard" || EditionName == "BK_Black") {
                strsql.Length = 0;
                strsql.Append(@"INSERT INTO [BP_PriceType_Setup] VALUES (0, '默认价格', 'PriceA', 'PriceA1', '', ' 0 ');");
                n = SQLDBManger.getDbHelper(DbName).ExecuteSql(strsql.ToString());
                if (n < 0) {
                    return false;
                }
            }

            //AP_App_Config
            strsql.Length = 0;
            // Dropping first lets the config table be rebuilt each time the export runs. The
            // result of this batch is not checked, unlike the others.
            strsql.Append(@"DROP TABLE IF EXISTS [AP_App_Config];");
            strsql.Append(@"CREATE TABLE [AP_App_Config] ( 
                                [ID]  INTEGER NOT NULL,
                                [IOrder]  SMALLINT NOT NULL,
                                [FieldName]  VARCHAR NOT NULL,
                                [ProcessName]  VARCHAR,
                                [IsReadOnly]  SMALLINT NOT NULL,
                                [ConfigDesc]  VARCHAR NOT NULL,
        	                    [DataType]  VARCHAR NOT NULL,
        	                    [ConfigKind]  SMALLINT NOT NULL,
        	                    [ISKDB]  INTEGER NOT NULL 
);");
            strsql.Append(@"DELETE FROM AP_App_Config WHERE ID=0;");
            SQLDBManger.getDbHelper(DbName).ExecuteSql(strsql.ToString());

            //过账
            strsql.Length = 0;
            strsql.Append(@"INSERT INTO [AP_App_Config] VALUES (0, 5, 'OperationCode', 'OperationCode', 0, '文件控制码：0 如果直接更新账；1：先检查数据然后更新账', 'char', 0, 1);");
            DateTime dt = DateTime.Now;
            // The "s" format gives the local time as yyyy-MM-ddTHH:mm:ss, and that text is placed
            // inside the description of the version row.
            strsql.Append(@"INSERT INTO [AP_App_Config] VALUES (1, 1, 'SetVersionID', 'SetVersionID', 0, '版本号：" + dt.ToString("s") + @"', 'int', 0, 0);");
            strsql.Append(@"INSERT INTO [AP_App_Config] VALUES (104, 1, '', '', 1, '单据使用到的数据库资料明细存储表，如果前台 DataSourceIDNo 没有填写，代表是数据库单头主表', '' , 0, 0);");
            strsql.Append(@"INSERT INTO [AP_App_Config] VALUES (105, 2, 'SalesmanDB', 'SalesmanDB', 0, '业务员', 'varchar', 0, 1);");
            strsql.Append(@"INSERT INTO [AP_App_Config] VALUES (114, 1, '', '', 1, '单据使用到的数据库资料明细存储表，如果前台 DataSourceIDNo 没有填写，代表是数据库单头主表', '', 1, 0);");
            n = SQLDBManger.getDbHelper(DbName).ExecuteSql(strsql.ToString());
            if (n < 0) {
                return false;
            }


            #region SQLiteDataFill
            d = SQLDBManger.getDbHelper(DbName).sql_table_run("DELETE FROM AP_PriceType;");
            if (!d) {
                return false;
            }

            // Looks up the price type's name in the setup table this method has just filled. For
            // the four editions above it holds only TypeID 0. For any other edition it is empty.
            string typename = "SELECT PriceTypeName FROM BP_PriceType_Setup WHERE TypeID=" + ToSqlInteger(typeid);
            DataTable dt1 = SQLDBManger.getDbHelper(DbName).Query(typename).Tables[0];
            string str = "";
            string str1 = "";
            // The name selects a price column and a label. An empty name gives "Price", each of
            // three known names gives PriceA, PriceB or PriceC, and any other name gives PriceD.
            // With no matching row, the defaults are PriceA and its label. For example, typeid "0"
            // on an "Orint" edition finds the seeded default row, whose name is none of the three.
            // The result is PriceD.
            if (dt1.Rows.Count > 0) {
                if (dt1.Rows[0][0].ToString() == "") { str = "Price"; str1 = "数量"; }
                else if (dt1.Rows[0][0].ToString() == "批发价") { str = "PriceA"; str1 = "批发"; }
                else if (dt1.Rows[0][0].ToString() == "零售价") { str = "PriceB"; str1 = "零售"; }
                else if (dt1.Rows[0][0].ToString() == "VIP会员价") { str = "PriceC"; str1 = "VIP会员"; }
                else { str = "PriceD"; str1 = "会员"; }
            }
            else {
                str = "PriceA";
                str1 = "批发";
            }
            // The price column goes to the GD_PT_LOCK fill and its label goes to the RP_PriceType
            // fill. All later fills pass the same string as both source and target.
            d = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), str, "GD_PT_LOCK", connectstr, EditionName);
            if (!d) {
                return false;
            }

            d = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), str1, "RP_PriceType", connectstr, EditionName);
            if (!d) {
                return false;
            }

            d = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), "RP_CustomerFilter", "RP_CustomerFilter", connectstr, EditionName);
            if (!d) {
                return false;
            }

            d = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), "RP_DepartmentFilter", "RP_DepartmentFilter", connectstr, EditionName);
            if (!d) {
                return false;
            }

            d = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), "RP_SupplierFilter", "RP_SupplierFilter", connectstr, EditionName);
            if (!d) {
                return false;
            }

            d = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), "RP_EmployeeFilter", "RP_EmployeeFilter", connectstr, EditionName);
            if (!d) {
                return false;
            }

            d = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), "RP_CashAcctFilter", "RP_CashAcctFilter", connectstr, EditionName);
            if (!d) {
                return false;
            }

            d = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), "RP_ExpAcctFilter", "RP_ExpAcctFilter", connectstr, EditionName);
            if (!d) {
                return false;
            }

            d = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), "RP_HsAcctFilter", "RP_HsAcctFilter", connectstr, EditionName);
            if (!d) {
                return false;
            }

            d = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), "RP_Check", "RP_Check", connectstr, EditionName);
            if (!d) {
                return false;
            }

            d = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), "RP_PackageDisp", "RP_PackageDisp", connectstr, EditionName);
            if (!d) {
                return false;
            }

            d = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), "RP_QtyPri_Disp", "RP_QtyPri_Disp", connectstr, EditionName);
            if (!d) {
                return false;
            }

            return true;
            #endregion SQLiteDataFill

        }

        /// <summary>
        /// Returns the table that `sql_table` fills from one batch of two SELECT statements. The
        /// first one's column and extra filter depend on permissions. The second always returns the
        /// raw BTypeID.
        /// </summary>
        public override DataTable GetBTypeAPTotalReport(string DbName, string STypeID_, string BTypeID_, int j, string CountNub, string UserId, string BNum) {
            // `BNum` is passed by ref, so the value tested below is the one this call sets, not
            // the caller's argument.
            getUserPower(DbName, UserId, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);

            DataTable dt = new DataTable();

            System.Text.StringBuilder strsql = new System.Text.StringBuilder();
            string Sele = "";
            string Wher = "";
            string userIdValue = ToSqlInteger(UserId);
            string bTypeIdValue = ToSqlInteger(BTypeID_);

            if (UserId == "0") {
                Sele = " Y.BTypeID ";
                Wher = " Y.BTypeID ";
            }

            // When `BNum` is "1", the plain BTypeID is selected. Otherwise the column shows
            // BTypeID only when the user id is 0, and shows 0 for any other user.
            if (BNum == "1") {
                Sele = " Y.BTypeID ";
                Wher = " Y.BTypeID ";
            }
            else {
                Sele = " CASE WHEN " + userIdValue + "=0 THEN Y.BTypeID ELSE 0 END AS BTypeID ";
                Wher = " AND CASE WHEN " + userIdValue + "=0 THEN 1 ELSE 1 END>0 ";
            }

            // Reads the header table through the three-part name `[HX_BEGIN]..` in another
            // database. ISNULL and dbo show that this batch is T-SQL for SQL Server.
            strsql.Append(@"SELECT " + Sele + " FROM [HX_BEGIN]..BP_BUSINESSHD Y ");
            strsql.Append(@"LEFT JOIN dbo.GD_STORAGE J ON Y.KTypeID=J.TypeID ");
            strsql.Append(@"LEFT JOIN dbo.PB_DPWMESSAGE ON Y.KTypeID=PB_DPWMESSAGE.KTypeID ");
            // Keeps only checked rows whose NextID is null or 0. A missing PB_DPWMESSAGE match
            // counts as IsArrears 0, so j = 0 includes stores that have no such row.
            strsql.Append(@"WHERE Y.BTypeID=" + bTypeIdValue + " AND ISNULL(PB_DPWMESSAGE.IsArrears,0)=" + j + " AND Y.Checked=1 AND ISNULL(Y.NextID,0)=0 " + Wher + ";");

            strsql.Append(@"SELECT Y.BTypeID FROM [HX_BEGIN]..BP_BUSINESSHD Y ");
            strsql.Append(@"LEFT JOIN dbo.GD_STORAGE J ON Y.KTypeID=J.TypeID ");
            strsql.Append(@"LEFT JOIN dbo.PB_DPWMESSAGE ON Y.KTypeID=PB_DPWMESSAGE.KTypeID ");
            strsql.Append(@"WHERE Y.BTypeID=" + bTypeIdValue + " AND ISNULL(PB_DPWMESSAGE.IsArrears,0)=" + j + " AND Y.Checked=1 AND ISNULL(Y.NextID,0)=0;");

            return SQLDBManger.getDbHelper(DbName).sql_table(strsql.ToString(), dt);
        }

        /// <summary>
        /// Parses the text as a 64-bit integer and writes it back with the invariant culture, so
        /// only a number reaches the SQL. NumberStyles.Integer allows surrounding whitespace and a
        /// leading sign: " 42" becomes "42" and "-7" stays "-7". Text that is not an integer throws
        /// FormatException, and out-of-range text throws OverflowException. Null throws
        /// ArgumentNullException.
        /// </summary>
        private static string ToSqlInteger(string value) {
            return long.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }
    }
}
