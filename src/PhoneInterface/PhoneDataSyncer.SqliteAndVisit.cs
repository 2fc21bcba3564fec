/*
 * Two database routines for the phone interface, both working through the helper that
 * DBUtility.DBManager.SQLDBManger.getDbHelper returns for DbName. GetWeifang escapes its two text
 * inputs and runs a probe query built from them. Based on what the probe returns, it picks one of
 * three query shapes and returns that query's result table.
 * Belrator_PriceType_BasicInfoData_FillSqlite runs a fixed chain of statements and then a check.
 * When typeid matches one table string, it copies eighteen tables in turn through
 * SQLiteFill.SQLiteDataFill, and it gives up with false at the first failing step that is checked.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Text;
using Support;

namespace DBUtility.PhoneInterface
{
    partial class PhoneDataSyncer : ReportPhoneInterface
    {
        /// <summary>
        /// Returns the table produced by the second query; the first query only decides which shape
        /// that second query takes. ename must not be null, because its escaped value reaches Trim,
        /// while a null edate simply adds nothing in string.Concat.
        /// </summary>
        public override DataTable GetWeifang(string ename, string edate, string DbName)
        {
            // Both inputs are pasted straight into SQL text below, so quotes are doubled first;
            // everything after this line sees only the escaped values.
            ename = EscapeSqlValue(ename);
            edate = EscapeSqlValue(edate);
            DataTable dt = new DataTable();
            string sql_y = "";

            // These three fragments stay empty when ename is blank or whitespace, so the queries
            // below are then built without any name-specific piece.
            string Mintime_Areaid = "";
            string lastTName = "";

            string Maxtime_Waterid = "";
            if (ename.Trim() != "")
            {
                // Each fragment wraps the escaped ename between two table strings, and the same
                // closing string is used for all three.
                Mintime_Areaid = string.Concat(StringTable.GetString2(1374527), ename, StringTable.GetString2(3548));
                Maxtime_Waterid = string.Concat(StringTable.GetString2(1374564), ename, StringTable.GetString2(3548));
                lastTName = string.Concat(StringTable.GetString2(1373096), ename, StringTable.GetString2(3548));
            }


            // The probe query uses edate and the Maxtime_Waterid fragment; only its first row and
            // first cell are read below.
            string myPriceSql = string.Concat(new string[]
            {
                StringTable.GetString2(1374601),
                edate,
                StringTable.GetString2(4510),
                Maxtime_Waterid,
                StringTable.GetString2(1374739)
            });

            DataTable tempTab = new DataTable();
            // sql_table is given tempTab and its return value replaces tempTab, so the row checks
            // below read whatever table the helper hands back.
            tempTab = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(myPriceSql.ToString(), tempTab);

            // Three cases are handled: rows with a non-empty first cell, rows whose first cell is
            // empty, and no rows at all. Each case builds a different sql_y.
            if (tempTab.Rows.Count > 0)
            {
                // ToString turns a DBNull cell into an empty string, so a NULL first value takes
                // the else branch just as an empty string does.
                if (tempTab.Rows[0][0].ToString() != "")
                {
                    // This is the richest shape: edate appears three times, along with both the
                    // Mintime_Areaid and lastTName fragments.
                    sql_y = string.Concat(new string[]
                    {
                        StringTable.GetString2(1374776),
                        Mintime_Areaid,
                        StringTable.GetString2(1375232),
                        edate,
                        StringTable.GetString2(1375271),
                        edate,
                        StringTable.GetString2(4510),
                        lastTName,
                        StringTable.GetString2(1375465),
                        edate,
                        StringTable.GetString2(1375841)
                    });
                }
                else
                {
                    // This shape shares its opening string with the case above but drops lastTName
                    // and uses edate once.
                    sql_y = string.Concat(new string[]
                    {
                        StringTable.GetString2(1374776),
                        Mintime_Areaid,
                        StringTable.GetString2(1376003),
                        edate,
                        StringTable.GetString2(1376040)
                    });
                }
            }
            else
            {
                // With no probe rows, a different opening string is used, while the middle piece
                // (GetString2(1376003)) matches the empty-cell case and only the ending differs.
                sql_y = string.Concat(new string[]
                {
                    StringTable.GetString2(1376368),
                    Mintime_Areaid,
                    StringTable.GetString2(1376003),
                    edate,
                    StringTable.GetString2(1376826)
                });
            }
            // The result comes from a fresh getDbHelper(DbName) call and fills the local dt
            // created at the start.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(sql_y.ToString(), dt);
        }

        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted SQL literal; for example,
        /// it's becomes it''s. A null input comes back as null, and an empty string comes back
        /// unchanged.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        //数字-到sql: Pricetype(商品分类),BasicInfoData(商品详细),quotationData(商品报价),PriceFiltrateData(商品过滤信息)
        public override bool Belrator_PriceType_BasicInfoData_FillSqlite(string DbName, string connectstr, string typeid, string EditionName)
        {
            // CuatET holds each ExecuteSql result, and a negative value is read as failure. WEnet
            // stays false on every early exit and is set to true only at the very end.
            int CuatET = -1;
            bool WEnet = false;

            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            // The first statement is made of five appended pieces sent as one command; if it
            // fails, nothing else runs.
            strSql.Append(StringTable.GetString2(1324147));
            strSql.Append(StringTable.GetString2(2110099));
            strSql.Append(StringTable.GetString2(2110273));
            strSql.Append(StringTable.GetString2(2110617));
            strSql.Append(StringTable.GetString2(2110797));
            CuatET = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql.ToString());
            if (CuatET < 0)
            {
                return WEnet;
            }
            // Setting Length to 0 clears the builder so the next statement does not carry the
            // previous text.
            strSql.Length = 0;

            strSql.Append(StringTable.GetString2(1325110));
            strSql.Append(StringTable.GetString2(2110894));
            CuatET = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql.ToString());
            if (CuatET < 0)
            {
                return WEnet;
            }

            strSql.Length = 0;
            strSql.Append(StringTable.GetString2(2111058));
            CuatET = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql.ToString());
            if (CuatET < 0)
            {
                return WEnet;
            }

            // From here on, the builder is replaced rather than cleared; either way, each
            // statement starts from empty text.
            strSql = new System.Text.StringBuilder();
            strSql.Append(StringTable.GetString2(2111338));
            strSql.Append(StringTable.GetString2(1325588));
            strSql.Append(StringTable.GetString2(2111461));
            // This statement's result is not checked, so a failure here does not stop the chain.
            DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql.ToString());

            strSql.Length = 0;
            strSql.Append(StringTable.GetString2(2111641));
            strSql.Append(StringTable.GetString2(2111833));
            strSql.Append(StringTable.GetString2(2112283));
            strSql.Append(StringTable.GetString2(2112475));
            CuatET = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql.ToString());
            if (CuatET < 0)
            {
                return WEnet;
            }

            strSql.Length = 0;
            strSql.Append(StringTable.GetString2(2112921));
            strSql.Append(StringTable.GetString2(2113279));
            CuatET = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql.ToString());
            if (CuatET < 0)
            {
                return WEnet;
            }

            strSql = new System.Text.StringBuilder();
            strSql.Append(StringTable.GetString2(2113939));
            // The current time, formatted with a format string from the table, is embedded in this
            // statement's text.
            strSql.Append(string.Concat(StringTable.GetString2(2114073), DateTime.Now.ToString(StringTable.GetString2(21939)), StringTable.GetString2(1648719)));
            strSql.Append(StringTable.GetString2(1648744));
            strSql.Append(StringTable.GetString2(1648855));
            strSql.Append(StringTable.GetString2(1648950));
            CuatET = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql.ToString());
            if (CuatET < 0)
            {
                return WEnet;
            }

            strSql.Length = 0;
            strSql.Append(StringTable.GetString2(2113939));
            // DateTime.Now is read again here, so this timestamp can differ slightly from the one
            // in the previous statement.
            strSql.Append(string.Concat(StringTable.GetString2(2114225), DateTime.Now.ToString(StringTable.GetString2(21939)), StringTable.GetString2(1648719)));
            strSql.Append(StringTable.GetString2(1649169));
            strSql.Append(StringTable.GetString2(1648855));
            strSql.Append(StringTable.GetString2(1649280));
            CuatET = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql.ToString());
            if (CuatET < 0)
            {
                return WEnet;
            }

            strSql.Length = 0;
            // Like the earlier unchecked step, this timestamped statement's result is ignored.
            strSql.Append(string.Concat(StringTable.GetString2(2114377), DateTime.Now.ToString(StringTable.GetString2(21939)), StringTable.GetString2(2114460)));
            DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql.ToString());

            //更新sqllite中的数据
            bool jRerir = false;
            // sql_table_run returns a bool instead of a count; false ends the method before any
            // table copying starts.
            jRerir = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table_run(StringTable.GetString2(1326936));
            if (jRerir == false)
            {
                return WEnet;
            }

            // The table copying below runs only when typeid equals this string exactly. For any
            // other typeid, the method skips it and returns true, because all the statements above
            // succeeded.
            if (typeid == StringTable.GetString2(14213))
            {
                string TableName = "";
                TableName = StringTable.GetString2(2114509);
                // Each copy passes a destination table string, a second table string, connectstr
                // and EditionName to SQLiteFill.SQLiteDataFill. The copies run in a fixed order,
                // and the first false result returns false, leaving any later tables uncopied.
                WEnet = SQLiteFill.SQLiteDataFill(DBUtility.DBManager.SQLDBManger.getDbHelper(DbName), TableName, StringTable.GetString2(1328826), connectstr, EditionName);
                if (WEnet == false)
                {
                    return false;
                }
                TableName = StringTable.GetString2(2115461);
                WEnet = SQLiteFill.SQLiteDataFill(DBUtility.DBManager.SQLDBManger.getDbHelper(DbName), TableName, StringTable.GetString2(1327765), connectstr, EditionName);
                if (WEnet == false)
                {
                    return false;
                }
                TableName = StringTable.GetString2(2116013);
                // This assignment sets the name that the next copy actually uses.
                TableName = StringTable.GetString2(2147505);
                WEnet = SQLiteFill.SQLiteDataFill(DBUtility.DBManager.SQLDBManger.getDbHelper(DbName), TableName, StringTable.GetString2(1334353), connectstr, EditionName);
                if (WEnet == false)
                {
                    return false;
                }
                TableName = StringTable.GetString2(2118341);
                WEnet = SQLiteFill.SQLiteDataFill(DBUtility.DBManager.SQLDBManger.getDbHelper(DbName), TableName, StringTable.GetString2(2118559), connectstr, EditionName);
                if (WEnet == false)
                {
                    return false;
                }
                TableName = StringTable.GetString2(2118568);
                WEnet = SQLiteFill.SQLiteDataFill(DBUtility.DBManager.SQLDBManger.getDbHelper(DbName), TableName, StringTable.GetString2(2118732), connectstr, EditionName);
                if (WEnet == false)
                {
                    return false;
                }

                TableName = StringTable.GetString2(2118751);
                WEnet = SQLiteFill.SQLiteDataFill(DBUtility.DBManager.SQLDBManger.getDbHelper(DbName), TableName, StringTable.GetString2(2118860), connectstr, EditionName);
                if (WEnet == false)
                {
                    return false;
                }

                TableName = StringTable.GetString2(2118895);
                WEnet = SQLiteFill.SQLiteDataFill(DBUtility.DBManager.SQLDBManger.getDbHelper(DbName), TableName, StringTable.GetString2(2119115), connectstr, EditionName);
                if (WEnet == false)
                {
                    return false;
                }
                TableName = StringTable.GetString2(2119126);
                WEnet = SQLiteFill.SQLiteDataFill(DBUtility.DBManager.SQLDBManger.getDbHelper(DbName), TableName, StringTable.GetString2(1338582), connectstr, EditionName);
                if (WEnet == false)
                {
                    return false;
                }
                TableName = StringTable.GetString2(2119948);
                WEnet = SQLiteFill.SQLiteDataFill(DBUtility.DBManager.SQLDBManger.getDbHelper(DbName), TableName, StringTable.GetString2(2120098), connectstr, EditionName);
                if (WEnet == false)
                {
                    return false;
                }
                TableName = StringTable.GetString2(2120119);
                WEnet = SQLiteFill.SQLiteDataFill(DBUtility.DBManager.SQLDBManger.getDbHelper(DbName), TableName, StringTable.GetString2(1343663), connectstr, EditionName);
                if (WEnet == false)
                {
                    return false;
                }
                TableName = StringTable.GetString2(2122297);
                WEnet = SQLiteFill.SQLiteDataFill(DBUtility.DBManager.SQLDBManger.getDbHelper(DbName), TableName, StringTable.GetString2(1344982), connectstr, EditionName);
                if (WEnet == false)
                {
                    return false;
                }
                TableName = StringTable.GetString2(2122873);
                WEnet = SQLiteFill.SQLiteDataFill(DBUtility.DBManager.SQLDBManger.getDbHelper(DbName), TableName, StringTable.GetString2(1345775), connectstr, EditionName);
                if (WEnet == false)
                {
                    return false;
                }
                TableName = StringTable.GetString2(2123297);
                WEnet = SQLiteFill.SQLiteDataFill(DBUtility.DBManager.SQLDBManger.getDbHelper(DbName), TableName, StringTable.GetString2(1346586), connectstr, EditionName);
                if (WEnet == false)
                {
                    return false;
                }
                TableName = StringTable.GetString2(2123693);
                WEnet = SQLiteFill.SQLiteDataFill(DBUtility.DBManager.SQLDBManger.getDbHelper(DbName), TableName, StringTable.GetString2(1348266), connectstr, EditionName);
                if (WEnet == false)
                {
                    return false;
                }
                TableName = StringTable.GetString2(2124213);
                WEnet = SQLiteFill.SQLiteDataFill(DBUtility.DBManager.SQLDBManger.getDbHelper(DbName), TableName, StringTable.GetString2(1335857), connectstr, EditionName);
                if (WEnet == false)
                {
                    return false;
                }
                TableName = StringTable.GetString2(2124439);
                WEnet = SQLiteFill.SQLiteDataFill(DBUtility.DBManager.SQLDBManger.getDbHelper(DbName), TableName, StringTable.GetString2(1333152), connectstr, EditionName);
                if (WEnet == false)
                {
                    return false;
                }
                TableName = StringTable.GetString2(2124925);
                WEnet = SQLiteFill.SQLiteDataFill(DBUtility.DBManager.SQLDBManger.getDbHelper(DbName), TableName, StringTable.GetString2(1348289), connectstr, EditionName);
                if (WEnet == false)
                {
                    return false;
                }
                TableName = StringTable.GetString2(2125259);
                // This is the last of the eighteen copies; when it succeeds, control falls through
                // to the success return below.
                WEnet = SQLiteFill.SQLiteDataFill(DBUtility.DBManager.SQLDBManger.getDbHelper(DbName), TableName, StringTable.GetString2(1348330), connectstr, EditionName);
                if (WEnet == false)
                {
                    return false;
                }
            }
            // This point is reached only when every checked statement succeeded, the check passed,
            // and either all copies succeeded or typeid did not select them.
            WEnet = true;
            return WEnet;
        }
    }

}
