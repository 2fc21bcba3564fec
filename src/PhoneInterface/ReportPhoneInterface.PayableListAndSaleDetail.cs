/*
 * Builds report queries for the phone interface and returns the resulting DataTables, using a
 * database helper that SQLDBManger.getDbHelper selects by DbName. SQL text, parameter names and
 * most fixed values come from numbered StringTable entries. Caller-supplied values go through
 * EscapeSqlValue before they are concatenated into SQL. GetSaleDetaillxReport narrows its filters
 * through getUserPower first. GetPayableListfz makes two helper calls over similar filter sets,
 * and GetWeifang runs a probe query whose result picks one of three statements. Only
 * GetSaleDetaillxReport touches class-level values: KNum, ANum and SNum, which it passes by ref to
 * getUserPower.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using Support;

namespace DBUtility.PhoneInterface
{
    internal partial class ReportPhoneInterface:BasePhoneInterface
    {
        public override DataTable GetSaleDetaillxReport(string DbName, string SortID, string STypeID_, string BeginDate, string EndDate, string KTypeID_, string PTypeID_, string ETypeID, string BTypeID_, string UserId, string PNum, string BNum, string ENum)
        {
            // This must run before the fragments below are chosen. PNum, BNum and ENum come from
            // the caller, but getUserPower may replace them by ref, so the branches test the
            // values it leaves. KNum, ANum and SNum are class-level and are refreshed too.
            getUserPower(DbName, UserId, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);

            DataTable dt = new DataTable();

            StringBuilder b = new StringBuilder();
            string strAllCusT, strCusT, strAllCusB, strCusB;

            // When PNum equals StringTable entry 13187, the fixed pair of fragments is used. Any
            // other value swaps in fragments that embed the escaped UserId, which ties the query
            // to that user.
            if (PNum == StringTable.GetString2(13187))
            {
                strAllCusT = StringTable.GetString2(2141475);
                strCusT = StringTable.GetString2(45463);
            }
            else
            {
                strAllCusT = StringTable.GetString2(1349101) + EscapeSqlValue(UserId) + StringTable.GetString2(75);
                strCusT = StringTable.GetString2(2141494);
            }
            // BNum follows the same pattern. In the matching case strCusB is empty, so the later
            // append that splices it in adds only its surrounding entries.
            if (BNum == StringTable.GetString2(13187))
            {
                strAllCusB = StringTable.GetString2(2141539);
                strCusB = "";
            }
            else
            {
                strAllCusB = StringTable.GetString2(1670972) + EscapeSqlValue(UserId) + StringTable.GetString2(3548);
                strCusB = StringTable.GetString2(2141562);
            }

            // The appends build the SQL text in order, so moving or inserting a fragment changes
            // the shape of the statement.
            b.Append(StringTable.GetString2(2141615));
            b.Append(StringTable.GetString2(2141949));
            b.Append(StringTable.GetString2(2136798));
            b.Append(StringTable.GetString2(2137032));
            b.Append(StringTable.GetString2(2137198));
            b.Append(StringTable.GetString2(2137802));
            b.Append(StringTable.GetString2(2137929));
            b.Append(StringTable.GetString2(2138077));
            // strAllCusT and strAllCusB are concatenated back to back with nothing between them,
            // so each must be a complete piece of SQL on its own.
            b.Append(StringTable.GetString2(2142107) + strAllCusT + strAllCusB + StringTable.GetString2(195639));
            b.Append(StringTable.GetString2(2138408));
            b.Append(StringTable.GetString2(2142220) + strCusT + StringTable.GetString2(2142271));
            b.Append(StringTable.GetString2(2142386) + strCusB + StringTable.GetString2(195639));
            // BeginDate and EndDate bound the date range. Like every caller value in this
            // statement, they are escaped before concatenation.
            b.Append(StringTable.GetString2(2139128) + EscapeSqlValue(BeginDate) + StringTable.GetString2(1573744) + EscapeSqlValue(EndDate) + StringTable.GetString2(3548));
            b.Append(StringTable.GetString2(1388606) + EscapeSqlValue(PTypeID_) + StringTable.GetString2(1388647) + EscapeSqlValue(BTypeID_) + StringTable.GetString2(1388700));
            b.Append(StringTable.GetString2(2033516) + EscapeSqlValue(KTypeID_) + StringTable.GetString2(2033561) + EscapeSqlValue(ETypeID) + StringTable.GetString2(1469119));
            b.Append(StringTable.GetString2(2142572));
            b.Append(StringTable.GetString2(2142659));

            // sql_table receives the empty dt, and its return value replaces it.
            dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(b.ToString(), dt);
            return dt;
        }

        /// <summary>
        /// This method makes two helper calls. sql_table_fzye fills dtTotal, and sql_table_erpfz
        /// returns the detail rows. Only starttime enters the totals parameters, while the detail
        /// call gets both starttime and endtime.
        /// </summary>
        public override DataTable GetPayableListfz(string DbName, string STypeID_, string starttime, string endtime, string BTypeID_, ref DataTable dtTotal)
        {
            // Keys and most values are StringTable entries. Because the indexer assigns rather
            // than adds, a repeated key overwrites the earlier value instead of throwing.
            Dictionary<string, object> ht = new Dictionary<string, object>();
            ht[StringTable.GetString2(2142901)] = StringTable.GetString2(1233571);
            ht[StringTable.GetString2(2142918)] = StringTable.GetString2(2143628);
            ht[StringTable.GetString2(2142958)] = StringTable.GetString2(195639);
            ht[StringTable.GetString2(2142977)] = BTypeID_;
            ht[StringTable.GetString2(2142996)] = StringTable.GetString2(195639);
            ht[StringTable.GetString2(2143015)] = StringTable.GetString2(196178);
            ht[StringTable.GetString2(2143034)] = starttime;
            ht[StringTable.GetString2(2143049)] = StringTable.GetString2(195639);
            ht[StringTable.GetString2(2143058)] = StringTable.GetString2(196178);
            ht[StringTable.GetString2(2135516)] = STypeID_;
            ht[StringTable.GetString2(2143071)] = StringTable.GetString2(28461);
            // These last four entries are boxed integer zeros, not strings.
            ht[StringTable.GetString2(2143092)] = 0;
            ht[StringTable.GetString2(2143105)] = 0;
            ht[StringTable.GetString2(2143124)] = 0;
            ht[StringTable.GetString2(5388)] = 0;
            // Copy() gives dtTotal its own table, with structure and rows, detached from the table
            // the helper returned.
            dtTotal = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table_fzye(StringTable.GetString2(2143143), dtTotal, ht).Copy();
            Dictionary<string, object> sqlparamter = new Dictionary<string, object>();
            sqlparamter[StringTable.GetString2(1615566)] = StringTable.GetString2(2143178);
            sqlparamter[StringTable.GetString2(2143183)] = StringTable.GetString2(2143628);
            sqlparamter[StringTable.GetString2(2143202)] = StringTable.GetString2(195639);
            sqlparamter[StringTable.GetString2(2143221)] = BTypeID_;
            sqlparamter[StringTable.GetString2(2143240)] = StringTable.GetString2(195639);
            sqlparamter[StringTable.GetString2(1489810)] = StringTable.GetString2(195639);
            // Several parameters are sent as empty strings rather than left out of the dictionary.
            sqlparamter[StringTable.GetString2(2143259)] = "";
            sqlparamter[StringTable.GetString2(2143276)] = starttime;
            sqlparamter[StringTable.GetString2(2143299)] = endtime;
            sqlparamter[StringTable.GetString2(2143318)] = StringTable.GetString2(2997);
            sqlparamter[StringTable.GetString2(2143327)] = StringTable.GetString2(195639);
            sqlparamter[StringTable.GetString2(2143340)] = StringTable.GetString2(196178);
            sqlparamter[StringTable.GetString2(2143355)] = StringTable.GetString2(195639);
            sqlparamter[StringTable.GetString2(2143368)] = "";
            sqlparamter[StringTable.GetString2(2143395)] = "";
            sqlparamter[StringTable.GetString2(2143408)] = "";
            sqlparamter[StringTable.GetString2(2143425)] = STypeID_;
            // This key and value pair repeats the one used in the totals parameters.
            sqlparamter[StringTable.GetString2(2143071)] = StringTable.GetString2(28461);
            sqlparamter[StringTable.GetString2(2143442)] = StringTable.GetString2(13187);
            sqlparamter[StringTable.GetString2(2143465)] = StringTable.GetString2(3441);
            sqlparamter[StringTable.GetString2(2143478)] = StringTable.GetString2(3441);
            sqlparamter[StringTable.GetString2(2143503)] = StringTable.GetString2(2997);
            sqlparamter[StringTable.GetString2(2143524)] = StringTable.GetString2(195639);
            sqlparamter[StringTable.GetString2(2143545)] = StringTable.GetString2(195639);
            sqlparamter[StringTable.GetString2(5388)] = StringTable.GetString2(2143574);
            DataTable dt = new DataTable();
            dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table_erpfz(StringTable.GetString2(2143589), dt, sqlparamter);
            // If the first cell of the first row equals StringTable entry 41322, the result is
            // treated as holding no data, and a fresh DataTable with no columns or rows is
            // returned. A result with no rows passes through unchanged.
            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0][0].ToString() == StringTable.GetString2(41322))
                {
                    dt = new DataTable();
                }
            }
            return dt;
        }

        /// <summary>
        /// Runs a single query filtered by edate. A name filter is added only when ename is
        /// non-blank after trimming; a null ename throws at Trim.
        /// </summary>
        public override DataTable GetXuyifang(string ename, string edate, string DbName)
        {
            DataTable dt = new DataTable();
            string strSql = "";
            string strSqlW = "";
            string strSqlS = "";
            if (ename.Trim() != "")
            {
                strSqlW = StringTable.GetString2(1373063) + EscapeSqlValue(ename) + StringTable.GetString2(4510);
                strSqlS = StringTable.GetString2(1373096) + EscapeSqlValue(ename) + StringTable.GetString2(3548);
            }
            // edate is inserted twice, once in each part of the statement. When no name was given,
            // strSqlW and strSqlS are empty, so neither part filters by name.
            strSql = StringTable.GetString2(1373135) + EscapeSqlValue(edate) + StringTable.GetString2(3548) + strSqlW
                + StringTable.GetString2(1373767) + EscapeSqlValue(edate) + StringTable.GetString2(3548) + strSqlS
                + StringTable.GetString2(1374061);

            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql, dt);
        }

        /// <summary>
        /// Chooses among three statements by first running a probe query on edate and, if one is
        /// given, on ename.
        /// </summary>
        public override DataTable GetWeifang(string ename, string edate, string DbName)
        {
            DataTable dt = new DataTable();
            string strSql = "";
            string strSqlW = "";
            string strSqlS = "";
            string strSqlS2 = "";
            // Three name fragments are built here. strSqlS2 is for the probe, strSqlW for every
            // final statement, and strSqlS only for the branch where the probe returned a
            // non-empty value.
            if (ename.Trim() != "")
            {
                strSqlW = StringTable.GetString2(1374527) + EscapeSqlValue(ename) + StringTable.GetString2(3548);
                strSqlS2 = StringTable.GetString2(1374564) + EscapeSqlValue(ename) + StringTable.GetString2(3548);
                strSqlS = StringTable.GetString2(1373096) + EscapeSqlValue(ename) + StringTable.GetString2(3548);
            }
            string sqlStr = StringTable.GetString2(1374601) + EscapeSqlValue(edate) + StringTable.GetString2(4510) + strSqlS2 + StringTable.GetString2(1374739);
            DataTable dtmax = new DataTable();
            dtmax = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(sqlStr, dtmax);
            // The probe result picks the statement. A row whose first cell is non-empty gives the
            // longest statement, which uses edate three times. A row whose first cell reads as
            // empty, including DBNull since its ToString is empty, gives the shorter statement
            // with edate once. No row at all gives a third statement with a different head and
            // tail.
            if (dtmax.Rows.Count > 0)
            {
                if (dtmax.Rows[0][0].ToString()!="")
                {
                    strSql = StringTable.GetString2(1374776) + strSqlW + StringTable.GetString2(1375232) + EscapeSqlValue(edate)
                        + StringTable.GetString2(1375271) + EscapeSqlValue(edate) + StringTable.GetString2(4510) + strSqlS
                        + StringTable.GetString2(1375465) + EscapeSqlValue(edate) + StringTable.GetString2(1375841);
                }
                else
                {
                    strSql = StringTable.GetString2(1374776) + strSqlW + StringTable.GetString2(1376003) + EscapeSqlValue(edate) + StringTable.GetString2(1376040);
                }
            }
            else
            {
                strSql = StringTable.GetString2(1376368) + strSqlW + StringTable.GetString2(1376003) + EscapeSqlValue(edate) + StringTable.GetString2(1376826);
            }

            // dt starts empty and is filled by whichever statement was chosen.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql, dt);
        }
    }
}
