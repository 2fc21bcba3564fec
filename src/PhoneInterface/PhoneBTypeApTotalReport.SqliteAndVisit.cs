/*
 * Runs report and data-export work against the database that SQLDBManger.getDbHelper returns for
 * DbName, building every SQL text from StringTable fragments plus caller values. GetWeifang makes
 * optional name filters, runs one probe query for the given date, and then picks one of three
 * final query shapes, depending on whether the probe returned rows and whether its first cell is
 * empty. Belrator_PriceType_BasicInfoData_FillSqlite runs a fixed series of statements on the
 * server database, in order, and returns false when most of them fail. Only when typeid matches
 * one StringTable value does it then copy a series of query results into SQLite through
 * SQLiteFill.SQLiteDataFill, stopping at the first failed copy.
 */
using System;
using System.Linq;
using System.Text;
using DBUtility.DBManager;
using System.Data;
using System.Data.SQLite;
using Support;

namespace DBUtility.PhoneInterface
{
    partial class PhoneBTypeApTotalReport : ReportPhoneInterface
    {
        /// <summary>
        /// 根据名称获取信息
        /// </summary>
        /// <param name="ename"></param>
        /// <param name="edate"></param>
        /// <returns></returns>
        public override System.Data.DataTable GetWeifang(string ename, string edate, string DbName)
        {
            // Passed to the final sql_table call as the table to fill; whatever that call returns
            // is the method's result.
            System.Data.DataTable driWeifang = new System.Data.DataTable();
            StringBuilder sbSql = new StringBuilder();
            string StrIn = "";
            string StrOut = "";
            string StrRow = "";
            // ename must not be null, since Trim is called on it. A blank or whitespace-only name
            // leaves all three filter fragments empty, so they add nothing to the SQL below.
            if (!string.IsNullOrEmpty(ename.Trim()))
            {
                // Doubling single quotes keeps the name inside its SQL string literal; for example
                // a'b becomes a''b.
                ename = ename.Replace("'", "''");
                // The same escaped name is wrapped three ways: StrIn, StrOut and StrRow are each
                // placed into different parts of the queries below.
                StrIn = StringTable.GetString2(1374527) + ename + StringTable.GetString2(3548);
                StrOut = StringTable.GetString2(1374564) + ename + StringTable.GetString2(3548);
                StrRow = StringTable.GetString2(1373096) + ename + StringTable.GetString2(3548);
            }
            // A null edate is left null; string.Concat and StringBuilder.Append then add nothing
            // for it, so the date slots in the SQL come out empty.
            if (edate != null)
            {
                edate = edate.Replace("'", "''");
            }
            // The probe query combines only the date and StrOut; its result decides which final
            // query is built.
            string Strfposins = string.Concat(StringTable.GetString2(1374601), edate, StringTable.GetString2(4510), StrOut, StringTable.GetString2(1374739));

            System.Data.DataTable fposindt = new System.Data.DataTable();

            // sql_table's return value replaces fposindt, so the row checks below read the table
            // it hands back.
            fposindt = SQLDBManger.getDbHelper(DbName).sql_table(Strfposins.ToString(), fposindt);
            // Three cases: no probe rows uses the 1376368 prefix; rows with an empty first cell
            // use the 1374776 prefix with a short tail; rows with a non-empty first cell use the
            // longer form that places edate three times and adds StrRow.
            if (fposindt.Rows.Count > 0)
            {
                if (!string.IsNullOrEmpty(fposindt.Rows[0][0].ToString()))
                {
                    sbSql = new StringBuilder(StringTable.GetString2(1374776))
                         .Append(StrIn).Append(StringTable.GetString2(1375232)).Append(edate).Append(StringTable.GetString2(1375271))
                         .Append(edate).Append(StringTable.GetString2(4510)).Append(StrRow).Append(StringTable.GetString2(1375465))
                         .Append(edate).Append(StringTable.GetString2(1375841));
                }
                else
                {
                    // Same prefix as the non-empty case but only StrIn and one edate, joined by
                    // the 1376003 fragment also used in the no-rows case.
                    sbSql = new StringBuilder(StringTable.GetString2(1374776))
                         .Append(StrIn).Append(StringTable.GetString2(1376003)).Append(edate).Append(StringTable.GetString2(1376040));
                }
            }
            else
            {
                sbSql = new StringBuilder(StringTable.GetString2(1376368))
                         .Append(StrIn).Append(StringTable.GetString2(1376003)).Append(edate).Append(StringTable.GetString2(1376826));
            }
            // The final query goes to the same DbName helper that ran the probe.
            return SQLDBManger.getDbHelper(DbName).sql_table(sbSql.ToString(), driWeifang);
        }

        /// <summary>
        /// SQLite数据更新
        /// </summary>
        /// <returns></returns>
        public override bool Belrator_PriceType_BasicInfoData_FillSqlite(string DbName, string connectstr, string typeid, string EditionName)
        {

            // Holds each ExecuteSql result; a negative value is taken as failure.
            int showint = -1;
            // Stays false through the early returns, so every one of them returns false.
            bool IfOK = false;

            StringBuilder strBuilder = new StringBuilder();
            strBuilder.Append(StringTable.GetString2(1324147));
            strBuilder.Append(StringTable.GetString2(2110099));

            strBuilder.Append(StringTable.GetString2(2110273));
            strBuilder.Append(StringTable.GetString2(2110617));
            strBuilder.Append(StringTable.GetString2(2110797));
            // A negative result here stops the method before any later statement runs.
            showint = SQLDBManger.getDbHelper(DbName).ExecuteSql(strBuilder.ToString());
            if (showint < 0)
            {
                return IfOK;
            }

            // Clearing Length reuses the builder; without it the next statement would be appended
            // to the previous SQL.
            strBuilder.Length = 0;
            strBuilder.Append(StringTable.GetString2(1325110));
            strBuilder.Append(StringTable.GetString2(2110894));
            showint = SQLDBManger.getDbHelper(DbName).ExecuteSql(strBuilder.ToString());
            if (showint < 0)
            {
                return IfOK;
            }

            strBuilder.Length = 0;
            strBuilder.Append(StringTable.GetString2(2111058));
            showint = SQLDBManger.getDbHelper(DbName).ExecuteSql(strBuilder.ToString());
            if (showint < 0)
            {
                return IfOK;
            }


            strBuilder = new StringBuilder();
            strBuilder.Append(StringTable.GetString2(2111338));
            strBuilder.Append(StringTable.GetString2(1325588));
            strBuilder.Append(StringTable.GetString2(2111461));
            // This result is not tested: showint is overwritten by the next ExecuteSql before any
            // check, so only that next statement can stop the method.
            showint = SQLDBManger.getDbHelper(DbName).ExecuteSql(strBuilder.ToString());
            strBuilder.Length = 0;
            strBuilder.Append(StringTable.GetString2(2111641));
            strBuilder.Append(StringTable.GetString2(2111833));
            strBuilder.Append(StringTable.GetString2(2112283));
            strBuilder.Append(StringTable.GetString2(2112475));
            showint = SQLDBManger.getDbHelper(DbName).ExecuteSql(strBuilder.ToString());
            if (showint < 0)
            {
                return IfOK;
            }

            strBuilder.Length = 0;
            strBuilder.Append(StringTable.GetString2(2112921));
            strBuilder.Append(StringTable.GetString2(2113279));
            showint = SQLDBManger.getDbHelper(DbName).ExecuteSql(strBuilder.ToString());
            if (showint < 0)
            {
                return IfOK;
            }

            strBuilder = new StringBuilder();
            strBuilder.Append(StringTable.GetString2(2113939));
            // The current local time, formatted with the 21939 pattern, is embedded as a literal
            // between the 2114073 and 1648719 fragments.
            strBuilder.Append(StringTable.GetString2(2114073) + DateTime.Now.ToString(StringTable.GetString2(21939)) + StringTable.GetString2(1648719));
            strBuilder.Append(StringTable.GetString2(1648744));
            strBuilder.Append(StringTable.GetString2(1648855));
            strBuilder.Append(StringTable.GetString2(1648950));
            showint = SQLDBManger.getDbHelper(DbName).ExecuteSql(strBuilder.ToString());
            if (showint < 0)
            {
                return IfOK;
            }

            strBuilder.Length = 0;
            strBuilder.Append(StringTable.GetString2(2113939));
            // Same layout as the previous statement, with the 2114225 fragment in place of 2114073
            // and different middle and closing fragments.
            strBuilder.Append(StringTable.GetString2(2114225) + DateTime.Now.ToString(StringTable.GetString2(21939)) + StringTable.GetString2(1648719));
            strBuilder.Append(StringTable.GetString2(1649169));

            strBuilder.Append(StringTable.GetString2(1648855));
            strBuilder.Append(StringTable.GetString2(1649280));
            showint = SQLDBManger.getDbHelper(DbName).ExecuteSql(strBuilder.ToString());
            if (showint < 0)
            {
                return IfOK;
            }

            strBuilder.Length = 0;
            // The current time is again embedded as a literal. This statement's result is not
            // checked before showint is replaced.
            strBuilder.Append(StringTable.GetString2(2114377) + DateTime.Now.ToString(StringTable.GetString2(21939)) + StringTable.GetString2(2114460));
            showint = SQLDBManger.getDbHelper(DbName).ExecuteSql(strBuilder.ToString());

            IfOK = false;
            // sql_table_run returns a bool directly; false ends the method with false before any
            // SQLite filling.
            IfOK = SQLDBManger.getDbHelper(DbName).sql_table_run(StringTable.GetString2(1326936));
            if (IfOK == false)
            {
                return IfOK;
            }

            // Only this typeid fills SQLite tables; for any other value the method returns true
            // once the server-side steps above succeed.
            if (typeid == StringTable.GetString2(14213))
            {
                // Holds the source query for each fill in turn.
                string DBvalues = "";   //数据库SQL

                #region V80的数据SQL

                DBvalues = StringTable.GetString2(2114509);
                // Each call gets the helper, the source query, a target name, the SQLite
                // connection string and EditionName. A false result returns false at once, and
                // nothing here undoes the copies made before it.
                IfOK = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), DBvalues, StringTable.GetString2(1328826), connectstr, EditionName);
                if (!IfOK)
                {
                    return false;
                }

                DBvalues = StringTable.GetString2(2115461);
                IfOK = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), DBvalues, StringTable.GetString2(1327765), connectstr, EditionName);
                if (!IfOK)
                {
                    return false;
                }

                DBvalues = StringTable.GetString2(2445547);
                IfOK = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), DBvalues, StringTable.GetString2(1334353), connectstr, EditionName);
                if (!IfOK)
                {
                    return false;
                }

                // The steps run one after another in this fixed order; a failure here skips every
                // fill after it.
                DBvalues = StringTable.GetString2(2118341);
                IfOK = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), DBvalues, StringTable.GetString2(2118559), connectstr, EditionName);
                if (!IfOK)
                {
                    return false;
                }

                DBvalues = StringTable.GetString2(2118568);
                IfOK = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), DBvalues, StringTable.GetString2(2118732), connectstr, EditionName);
                if (!IfOK)
                {
                    return false;
                }

                DBvalues = StringTable.GetString2(2118751);
                IfOK = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), DBvalues, StringTable.GetString2(2118860), connectstr, EditionName);
                if (!IfOK)
                {
                    return false;
                }

                DBvalues = StringTable.GetString2(2118895);
                IfOK = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), DBvalues, StringTable.GetString2(2119115), connectstr, EditionName);
                if (!IfOK)
                {
                    return false;
                }

                // Same pattern: the query held in DBvalues is copied under the 1338582 name.
                DBvalues = StringTable.GetString2(2119126);
                IfOK = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), DBvalues, StringTable.GetString2(1338582), connectstr, EditionName);
                if (!IfOK)
                {
                    return false;
                }

                DBvalues = StringTable.GetString2(2119948);
                IfOK = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), DBvalues, StringTable.GetString2(2120098), connectstr, EditionName);
                if (!IfOK)
                {
                    return false;
                }

                DBvalues = StringTable.GetString2(2446543);
                IfOK = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), DBvalues, StringTable.GetString2(1343663), connectstr, EditionName);
                if (!IfOK)
                {
                    return false;
                }

                DBvalues = StringTable.GetString2(2122297);
                IfOK = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), DBvalues, StringTable.GetString2(1344982), connectstr, EditionName);
                if (!IfOK)
                {
                    return false;
                }

                // Copies under the 1345775 name; a failure returns false.
                DBvalues = StringTable.GetString2(2122873);
                IfOK = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), DBvalues, StringTable.GetString2(1345775), connectstr, EditionName);
                if (!IfOK)
                {
                    return false;
                }

                DBvalues = StringTable.GetString2(2123297);
                IfOK = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), DBvalues, StringTable.GetString2(1346586), connectstr, EditionName);
                if (!IfOK)
                {
                    return false;
                }

                DBvalues = StringTable.GetString2(2123693);
                IfOK = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), DBvalues, StringTable.GetString2(1348266), connectstr, EditionName);
                if (!IfOK)
                {
                    return false;
                }

                DBvalues = StringTable.GetString2(2124213);
                IfOK = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), DBvalues, StringTable.GetString2(1335857), connectstr, EditionName);
                if (!IfOK)
                {
                    return false;
                }

                // Copies under the 1333152 name; a failure returns false and skips the last two
                // fills.
                DBvalues = StringTable.GetString2(2124439);
                IfOK = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), DBvalues, StringTable.GetString2(1333152), connectstr, EditionName);
                if (!IfOK)
                {
                    return false;
                }

                DBvalues = StringTable.GetString2(2124925);
                IfOK = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), DBvalues, StringTable.GetString2(1348289), connectstr, EditionName);
                if (!IfOK)
                {
                    return false;
                }

                // Last fill in the sequence; its failure still returns false.
                DBvalues = StringTable.GetString2(2125259);
                IfOK = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), DBvalues, StringTable.GetString2(1348330), connectstr, EditionName);
                if (!IfOK)
                {
                    return false;
                }
                #endregion
            }
            // Reached when every checked step succeeded, or when typeid did not match and no
            // SQLite fill ran.
            return true;
        }


    }
}
