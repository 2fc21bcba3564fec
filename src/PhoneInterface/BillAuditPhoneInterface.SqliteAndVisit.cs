/*
 * Builds SQL command text from numbered fragments held in StringTable, with caller values spliced
 * in through EscapeSqlValue, and runs it on the helper that DBManager.SQLDBManger.getDbHelper
 * returns for DbName. GetXuyifang and GetWeifang each return one DataTable, and GetWeifang first
 * runs a check query to choose among three command shapes.
 * Belrator_PriceType_BasicInfoData_FillSqlite runs a fixed sequence of statements on that database
 * and stops at the first failure. When typeid matches a set value, it then copies the results of a
 * series of selects into the connectstr target through SQLiteFill.SQLiteDataFill. Nothing is
 * shared between calls apart from what the helper holds.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Text;
using System.Data.SqlClient;
using Model;
using Support;

namespace DBUtility.PhoneInterface
{
    internal partial class BillAuditPhoneInterface : BasePhoneInterface
    {
        /// <summary>
        /// Builds one command that places edate in two spots, each followed by an optional ename
        /// fragment. ename must not be null because Trim is called on it. A blank or whitespace
        /// ename leaves both fragments empty, so the command carries no ename condition.
        /// </summary>
        public override DataTable GetXuyifang(string ename,string edate,string DbName)
        {
            DataTable dt = new DataTable();
            string cmd="";
            string STRsql1="";
            string STRsql2="";

            // Only the emptiness test uses the trimmed value; the untrimmed ename is what gets
            // escaped into the fragments.
            if(!string.IsNullOrEmpty(ename.Trim()))
            {
                STRsql1=StringTable.GetString2(1373063)+EscapeSqlValue(ename)+StringTable.GetString2(4510);
                STRsql2=StringTable.GetString2(1373096)+EscapeSqlValue(ename)+StringTable.GetString2(3548);
            }
            // A null edate becomes null from EscapeSqlValue, and string concatenation treats null
            // as empty.
            cmd=StringTable.GetString2(1373135)+EscapeSqlValue(edate)+StringTable.GetString2(3548)+STRsql1
                +StringTable.GetString2(1373767)+EscapeSqlValue(edate)+StringTable.GetString2(3548)+STRsql2
                +StringTable.GetString2(1374061);
            return DBManager.SQLDBManger.getDbHelper(DbName).sql_table(cmd.ToString(), dt);
        }

        /// <summary>
        /// Runs a check query on edate (plus STRsql5 when ename is given) before picking the final
        /// command. Every command shape includes STRsql1. Only the non-empty branch also uses
        /// STRsql2 and repeats edate three times.
        /// </summary>
        public override DataTable GetWeifang(string ename,string edate,string DbName)
        {
            DataTable dt = new DataTable();
            string cmd="";
            string STRsql1="";
            string STRsql2="";
            string STRsql5="";
            // As in GetXuyifang, ename must be non-null. A blank ename leaves STRsql1, STRsql2 and
            // STRsql5 empty.
            if(!string.IsNullOrEmpty(ename.Trim()))
            {
                STRsql1=StringTable.GetString2(1374527)+EscapeSqlValue(ename)+StringTable.GetString2(3548);
                STRsql5=StringTable.GetString2(1374564)+EscapeSqlValue(ename)+StringTable.GetString2(3548);
                STRsql2=StringTable.GetString2(1373096)+EscapeSqlValue(ename)+StringTable.GetString2(3548);
            }
            string checkSql=StringTable.GetString2(1374601)+EscapeSqlValue(edate)+StringTable.GetString2(4510)+STRsql5+StringTable.GetString2(1374739);
            DataTable table=new DataTable();
            table= DBManager.SQLDBManger.getDbHelper(DbName).sql_table(checkSql.ToString(), table);
            // With no rows, the command built from fragment 1376368 is used. With a row, the first
            // cell decides between the long and short forms. A DBNull cell gives an empty string
            // from ToString, so it takes the short form.
            if(table.Rows.Count>0)
            {
                if(!string.IsNullOrEmpty(table.Rows[0][0].ToString()))
                {
                    cmd=StringTable.GetString2(1374776)+STRsql1+StringTable.GetString2(1375232)+EscapeSqlValue(edate)
                        +StringTable.GetString2(1375271)+EscapeSqlValue(edate)+StringTable.GetString2(4510)+STRsql2
                        +StringTable.GetString2(1375465)+EscapeSqlValue(edate)+StringTable.GetString2(1375841);
                }
                else
                {
                    cmd=StringTable.GetString2(1374776)+STRsql1+StringTable.GetString2(1376003)+EscapeSqlValue(edate)+StringTable.GetString2(1376040);
                }
            }
            else
            {
                cmd=StringTable.GetString2(1376368)+STRsql1+StringTable.GetString2(1376003)+EscapeSqlValue(edate)+StringTable.GetString2(1376826);
            }
            return DBManager.SQLDBManger.getDbHelper(DbName).sql_table(cmd.ToString(), dt);
    
        }

        /// <summary>
        /// Returns false as soon as any step reports failure: a negative ExecuteSql count, a false
        /// sql_table_run, or a false SQLite fill. Steps after the failing one are not attempted.
        /// DbName selects the server helper; connectstr and EditionName are passed through
        /// unchanged to each fill.
        /// </summary>
        public override bool Belrator_PriceType_BasicInfoData_FillSqlite(string DbName,string connectstr, string typeid,string EditionName)
        {
            int flag = -1;
            bool bResult = false;

            StringBuilder cmd = new StringBuilder();

            StringBuilder s1 = cmd.Append(StringTable.GetString2(1324147));
            cmd.Append(StringTable.GetString2(1324219));
            cmd.Append(StringTable.GetString2(1647703));
            cmd.Append(StringTable.GetString2(1324219));
            cmd.Append(StringTable.GetString2(1647788));
            cmd.Append(StringTable.GetString2(1324219));
            cmd.Append(StringTable.GetString2(1647873));
            cmd.Append(StringTable.GetString2(1324219));
            cmd.Append(StringTable.GetString2(1647958));
            cmd.Append(StringTable.GetString2(1324219));
            cmd.Append(StringTable.GetString2(1648043));
            cmd.Append(StringTable.GetString2(1324219));
            cmd.Append(StringTable.GetString2(1648128));
            cmd.Append(StringTable.GetString2(1324219));
            cmd.Append(StringTable.GetString2(1324932));
            cmd.Append(StringTable.GetString2(1324219));
            StringBuilder s17 = cmd.Append(StringTable.GetString2(1648219));

            // ExecuteSql's result is only compared with zero, so a zero count still counts as
            // success.
            flag = DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(cmd.ToString());

            if (flag < 0)
            {
                return bResult;
            }
            // Clearing the builder keeps the earlier statement text out of the next command. The
            // later "new StringBuilder()" lines do the same job.
            cmd.Length = 0;
            cmd.Append(StringTable.GetString2(1325110));
            flag = DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(cmd.ToString());
            if (flag < 0)
            {
                return bResult;
            }
            cmd = new StringBuilder();
            cmd.Append(StringTable.GetString2(1648302));
            cmd.Append(StringTable.GetString2(1325588));
            cmd.Append(StringTable.GetString2(1325726));
            int returnValue = DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(cmd.ToString());
            cmd = new StringBuilder();
            cmd.Append(StringTable.GetString2(1648425));
            // The current local time is formatted with a format string from StringTable and
            // embedded as a literal, so each run writes its own timestamp.
            cmd.Append(StringTable.GetString2(1648561) + DateTime.Now.ToString(StringTable.GetString2(21939)) + StringTable.GetString2(1648719));
            cmd.Append(StringTable.GetString2(1648744));
            cmd.Append(StringTable.GetString2(1648855));
            cmd.Append(StringTable.GetString2(1648950));
            flag = DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(cmd.ToString());
            if (flag < 0)
            {
                return bResult;
            }
            // This second statement reuses the fragments 1648425 and 1648855 from the previous one
            // but swaps the middle and closing fragments.
            cmd.Length = 0;
            cmd.Append(StringTable.GetString2(1648425));
            cmd.Append(StringTable.GetString2(1649011) + DateTime.Now.ToString(StringTable.GetString2(21939)) + StringTable.GetString2(1648719));
            cmd.Append(StringTable.GetString2(1649169));
            cmd.Append(StringTable.GetString2(1648855));
            cmd.Append(StringTable.GetString2(1649280));
            flag = DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(cmd.ToString());
            if (flag < 0)
            {
                return bResult;
            }

            // sql_table_run reports success as a bool rather than a row count.
            bResult = DBManager.SQLDBManger.getDbHelper(DbName).sql_table_run(StringTable.GetString2(1326936));
            if (!bResult)
            {
                return bResult;
            }

            // For any other typeid, the method returns true after the server-side statements
            // alone, without touching the SQLite target.
            if (typeid == StringTable.GetString2(14213))
            {
                string strSql_Select = "";
                string strSql_Select1 = "";
                string Sqlite_GetPriceCustomerAndSupplier = StringTable.GetString2(401592);
                // Only the first column of the first row is read. Its value picks the pair of
                // selects used for the first two fills, and the last else branch catches any value
                // not listed.
                DataTable dtPriceValueSet = DBManager.SQLDBManger.getDbHelper(DbName).Query(Sqlite_GetPriceCustomerAndSupplier).Tables[0];
                if (dtPriceValueSet.Rows.Count > 0)
                {
                    // Both a DBNull cell and an empty string land here, since DBNull's ToString is
                    // empty.
                    if (string.IsNullOrEmpty(dtPriceValueSet.Rows[0][0].ToString()))
                    {
                        strSql_Select = StringTable.GetString2(1649341);
                        strSql_Select1 = StringTable.GetString2(1650333);
                    }
                    else if (dtPriceValueSet.Rows[0][0].ToString() == StringTable.GetString2(401732) || dtPriceValueSet.Rows[0][0].ToString() == StringTable.GetString2(1651091))
                    {
                        strSql_Select = StringTable.GetString2(1651100);
                        strSql_Select1 = StringTable.GetString2(1652080);
                    }
                    else if (dtPriceValueSet.Rows[0][0].ToString() == StringTable.GetString2(1652762))
                    {
                        strSql_Select = StringTable.GetString2(1652779);
                        strSql_Select1 = StringTable.GetString2(1654023);
                    }
                    else if (dtPriceValueSet.Rows[0][0].ToString() == StringTable.GetString2(490082) || dtPriceValueSet.Rows[0][0].ToString() == StringTable.GetString2(402204))
                    {
                        strSql_Select = StringTable.GetString2(1655957);
                        strSql_Select1 = StringTable.GetString2(1657007);
                    }
                    else
                    {
                        strSql_Select = StringTable.GetString2(1657755);
                        strSql_Select1 = StringTable.GetString2(1658751);
                    }
                }
                else
                {
                    // No rows at all selects a separate pair, distinct from the empty-value pair.
                    strSql_Select = StringTable.GetString2(1659447);
                    strSql_Select1 = StringTable.GetString2(1660373);
                }

                // Each fill gets the server helper, a select, a target name from StringTable,
                // connectstr and EditionName. The fills run in a fixed order, and the first false
                // ends the method.
                bResult = SQLiteFill.SQLiteDataFill(DBManager.SQLDBManger.getDbHelper(DbName), strSql_Select, StringTable.GetString2(1328826), connectstr,EditionName);
                if (!bResult)
                    return false;
                bResult = SQLiteFill.SQLiteDataFill(DBManager.SQLDBManger.getDbHelper(DbName), strSql_Select1, StringTable.GetString2(1327765), connectstr,EditionName);
                if (!bResult)
                    return false;
                // For the three editions listed, strSql_Select still holds the first select from
                // the branch above, so the third fill reuses it. Every other edition gets the
                // select from fragment 1331700 instead.
                if (EditionName != StringTable.GetString2(2366) && EditionName != StringTable.GetString2(2912) && EditionName != StringTable.GetString2(2933))
                    strSql_Select = StringTable.GetString2(1331700);
                bResult = SQLiteFill.SQLiteDataFill(DBManager.SQLDBManger.getDbHelper(DbName), strSql_Select, StringTable.GetString2(1329835), connectstr, EditionName);
                if (!bResult)
                    return false;
                // From here on, each fill has a fixed select and target that do not depend on the
                // price setting or the edition.
                strSql_Select = StringTable.GetString2(1661177);
                bResult = SQLiteFill.SQLiteDataFill(DBManager.SQLDBManger.getDbHelper(DbName), strSql_Select, StringTable.GetString2(1334353), connectstr, EditionName);
                if (!bResult)
                    return false;
                strSql_Select = StringTable.GetString2(1662313);
                bResult = SQLiteFill.SQLiteDataFill(DBManager.SQLDBManger.getDbHelper(DbName), strSql_Select, StringTable.GetString2(1335857), connectstr, EditionName);
                if (!bResult)
                    return false;
                strSql_Select = StringTable.GetString2(1662541);
                bResult = SQLiteFill.SQLiteDataFill(DBManager.SQLDBManger.getDbHelper(DbName), strSql_Select, StringTable.GetString2(1338582), connectstr, EditionName);
                if (!bResult)
                    return false;
                strSql_Select = StringTable.GetString2(1663151);
                bResult = SQLiteFill.SQLiteDataFill(DBManager.SQLDBManger.getDbHelper(DbName), strSql_Select, StringTable.GetString2(1343663), connectstr, EditionName);
                if (!bResult)
                    return false;
                strSql_Select = StringTable.GetString2(1664491);
                bResult = SQLiteFill.SQLiteDataFill(DBManager.SQLDBManger.getDbHelper(DbName), strSql_Select, StringTable.GetString2(1344982), connectstr, EditionName);
                if (!bResult)
                    return false;
                strSql_Select = StringTable.GetString2(1664983);
                bResult = SQLiteFill.SQLiteDataFill(DBManager.SQLDBManger.getDbHelper(DbName), strSql_Select, StringTable.GetString2(1345775), connectstr, EditionName);
                if (!bResult)
                    return false;
                strSql_Select = StringTable.GetString2(1665335);
                bResult = SQLiteFill.SQLiteDataFill(DBManager.SQLDBManger.getDbHelper(DbName), strSql_Select, StringTable.GetString2(1346586), connectstr, EditionName);
                if (!bResult)
                    return false;
                strSql_Select = StringTable.GetString2(1665697);
                bResult = SQLiteFill.SQLiteDataFill(DBManager.SQLDBManger.getDbHelper(DbName), strSql_Select, StringTable.GetString2(1666041), connectstr, EditionName);
                if (!bResult)
                    return false;
                strSql_Select = StringTable.GetString2(1666062);
                bResult = SQLiteFill.SQLiteDataFill(DBManager.SQLDBManger.getDbHelper(DbName), strSql_Select, StringTable.GetString2(1348266), connectstr, EditionName);
                if (!bResult)
                    return false;
                strSql_Select = StringTable.GetString2(1666910);
                bResult = SQLiteFill.SQLiteDataFill(DBManager.SQLDBManger.getDbHelper(DbName), strSql_Select, StringTable.GetString2(1348695), connectstr, EditionName);
                if (!bResult)
                    return false;
            }
            // Reached only when every step above succeeded, or when typeid did not match and no
            // fills were needed.
            return true;
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a single-quoted SQL literal; for
        /// example, O'Neil becomes O''Neil. Null comes back as null. Nothing else is altered, so
        /// callers supply the surrounding quotes through the StringTable fragments.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
