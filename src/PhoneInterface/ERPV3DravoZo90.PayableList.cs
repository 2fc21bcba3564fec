/*
 * Builds and runs SQL queries against a database chosen by name, assembling each statement from
 * StringTable fragments with caller values inserted after EscapeSqlLiteral. GetPayableList runs
 * three queries in sequence: a list, a seed figure and a set of earlier movements. It then walks
 * the list and writes a running balance into each row. GetXuyifang runs one query, optionally
 * narrowed by ename, while GetWeifang first runs a check query and uses its result to pick which
 * of three statements to run. Every query goes through SQLDBManger.getDbHelper(DbName).sql_table,
 * which is handed a new DataTable and returns the table used afterwards.
 */
namespace DBUtility.PhoneInterface
{
    using System;
    using System.Data;
    using System.Text;
    using DBUtility.DBManager;
    using Support;

    public partial class ERPV3DravoZo90 : BasePhoneInterface
    {
        /// <summary>
        /// Returns the rows of the first query with a decimal FAMOUNTOVER column holding a running
        /// balance of ROVERFOR minus ROVER, seeded from the second and third queries so the first
        /// listed row continues from the earlier totals.
        /// </summary>
        public override DataTable GetPayableList(string DbName, string STypeID_, string starttime, string endtime, string BTypeID_)
        {
            DataTable listTable = new DataTable();
            StringBuilder sqlCount = new StringBuilder();
            // The caller values are escaped once here and the same escaped text is reused in every
            // statement below.
            string typeId = EscapeSqlLiteral(BTypeID_);
            string startValue = EscapeSqlLiteral(starttime);
            string endValue = EscapeSqlLiteral(endtime);
            sqlCount.Append(StringTable.GetString2(2007969));
            sqlCount.Append(StringTable.GetString2(1354336));
            sqlCount.Append(StringTable.GetString2(1354730));
            sqlCount.Append(StringTable.GetString2(1355132));
            sqlCount.Append(StringTable.GetString2(1355524));
            sqlCount.Append(StringTable.GetString2(1355876));
            sqlCount.Append(StringTable.GetString2(1355931));
            sqlCount.Append(StringTable.GetString2(1298278));
            sqlCount.Append(StringTable.GetString2(1355946));
            sqlCount.Append(StringTable.GetString2(1365818));
            sqlCount.Append(StringTable.GetString2(1366206));
            sqlCount.Append(StringTable.GetString2(1366474));
            sqlCount.Append(StringTable.GetString2(1366838));
            sqlCount.Append(StringTable.GetString2(1367142));
            sqlCount.Append(StringTable.GetString2(1367400));
            sqlCount.Append(StringTable.GetString2(1367674));
            sqlCount.Append(StringTable.GetString2(1367938));
            sqlCount.Append(StringTable.GetString2(1358825));
            sqlCount.Append(StringTable.GetString2(1368218));
            sqlCount.Append(StringTable.GetString2(1359042));
            sqlCount.Append(StringTable.GetString2(1359081));
            sqlCount.Append(StringTable.GetString2(1359170));
            // typeId is spliced between fixed fragments here; the same value also goes into the
            // seed query and the earlier-movements query, so all three statements share one type
            // value.
            sqlCount.Append(StringTable.GetString2(1359261) + typeId + StringTable.GetString2(3548));
            sqlCount.Append(StringTable.GetString2(2008253));
            sqlCount.Append(StringTable.GetString2(1359497));
            sqlCount.Append(StringTable.GetString2(1359616));
            // endValue is inserted before startValue in this concatenation, so swapping the two
            // array entries changes which date each surrounding fragment receives.
            sqlCount.Append(String.Concat(new string[]
            {
                StringTable.GetString2(1359719),
                endValue,
                StringTable.GetString2(2008733),
                startValue,
                StringTable.GetString2(3548)
            }));
            sqlCount.Append(StringTable.GetString2(1368562));
            sqlCount.Append(StringTable.GetString2(1359858));
            sqlCount.Append(StringTable.GetString2(2008383));
            sqlCount.Append(StringTable.GetString2(1360163));
            sqlCount.Append(StringTable.GetString2(1360395));
            // The list query runs first; its rows are later updated in place and returned.
            listTable = SQLDBManger.getDbHelper(DbName).sql_table(sqlCount.ToString(), listTable);
            // Seed query: only the first cell of its first row is read, and only when non-empty,
            // to start the balance.
            string strSQL = StringTable.GetString2(1368623) + typeId + StringTable.GetString2(75);
            DataTable tongzhangmubiao = new DataTable();
            tongzhangmubiao = SQLDBManger.getDbHelper(DbName).sql_table(strSQL.ToString(), tongzhangmubiao);
            // Setting Length to zero clears the builder so the third statement starts without any
            // text from the list query.
            sqlCount.Length = 0;
            sqlCount.Append(StringTable.GetString2(1368865));
            sqlCount.Append(StringTable.GetString2(1368968));
            sqlCount.Append(StringTable.GetString2(1369202));
            sqlCount.Append(StringTable.GetString2(1369374));
            sqlCount.Append(StringTable.GetString2(1369618));
            sqlCount.Append(StringTable.GetString2(1369786));
            sqlCount.Append(StringTable.GetString2(1370016));
            sqlCount.Append(StringTable.GetString2(1370180));
            sqlCount.Append(StringTable.GetString2(1370197));
            sqlCount.Append(StringTable.GetString2(1370278));
            sqlCount.Append(StringTable.GetString2(1370305));
            sqlCount.Append(StringTable.GetString2(1370543));
            sqlCount.Append(StringTable.GetString2(1370787));
            sqlCount.Append(StringTable.GetString2(1371023));
            sqlCount.Append(StringTable.GetString2(1371249));
            sqlCount.Append(StringTable.GetString2(1371479));
            sqlCount.Append(StringTable.GetString2(1371721));
            sqlCount.Append(StringTable.GetString2(1371957));
            sqlCount.Append(StringTable.GetString2(1372177));
            sqlCount.Append(StringTable.GetString2(1359261) + typeId + StringTable.GetString2(1372399));
            sqlCount.Append(StringTable.GetString2(2008772));
            // The third query receives only startValue; its rows are folded into the balance
            // before any listed row is processed.
            sqlCount.Append(StringTable.GetString2(1372658) + startValue + StringTable.GetString2(1372757));
            sqlCount.Append(StringTable.GetString2(1372820));
            sqlCount.Append(StringTable.GetString2(1373026));
            DataTable overTable = new DataTable();
            overTable = SQLDBManger.getDbHelper(DbName).sql_table(sqlCount.ToString(), overTable);
            // Running balance; it stays 0 when the seed query returns no row or an empty first
            // cell.
            decimal balance = 0m;
            // Both columns are added as decimal only when the list query did not already return
            // them, so a returned column keeps its own type.
            if (!listTable.Columns.Contains("FAMOUNTLXOVER"))
            {
                DataColumn lxOverColumn = listTable.Columns.Add("FAMOUNTLXOVER", typeof(decimal));
            }
            if (!listTable.Columns.Contains("FAMOUNTOVER"))
            {
                DataColumn overColumn = listTable.Columns.Add("FAMOUNTOVER", typeof(decimal));
            }
            if (tongzhangmubiao.Rows.Count > 0)
            {
                if (tongzhangmubiao.Rows[0][0].ToString() != "")
                {
                    // decimal.Parse follows the current culture, so the seed text must use that
                    // culture's number format.
                    balance = decimal.Parse(tongzhangmubiao.Rows[0][0].ToString());
                }
            }
            // This loop has no empty check or try, so an empty or non-numeric ROVERFOR or ROVER
            // here throws out of the method. Example: seed 100 with rows (50, 20) and (0, 10)
            // gives 100 + 50 - 20 + 0 - 10 = 120.
            foreach (DataRow row in overTable.Rows)
            {
                balance = balance + decimal.Parse(row["ROVERFOR"].ToString()) - decimal.Parse(row["ROVER"].ToString());
            }
            if (listTable.Rows.Count > 0)
            {
                foreach (DataRow listRow in listTable.Rows)
                {
                    // If a parse or assignment throws, the empty catch skips the row: balance
                    // stays as it was and that row's FAMOUNTOVER is not written.
                    try
                    {
                        // Empty amounts are written back as 0 so the parse below succeeds and the
                        // returned row shows 0 instead of blank.
                        if (listRow["ROVERFOR"].ToString() == "")
                        {
                            listRow["ROVERFOR"] = 0;
                        }
                        if (listRow["ROVER"].ToString() == "")
                        {
                            listRow["ROVER"] = 0;
                        }
                        // Example: balance 120 and a row with ROVERFOR 0 and ROVER 30 gives 90,
                        // stored in this row and carried to the next. Rows are processed in the
                        // order the list query returned them, so that order decides each balance.
                        balance = balance + decimal.Parse(listRow["ROVERFOR"].ToString()) - decimal.Parse(listRow["ROVER"].ToString());
                        listRow["FAMOUNTOVER"] = balance;
                    }
                    catch
                    {
                    }
                }
            }
            return listTable;
        }

        /// <summary>
        /// Runs one query with edate inserted twice; when ename is not blank, two filter fragments
        /// carrying it are added, otherwise both stay empty. ename must not be null, since Trim is
        /// called on it.
        /// </summary>
        public override DataTable GetXuyifang(string ename, string edate, string DbName)
        {
            DataTable table = new DataTable();
            string sql = "";
            string secondFilter = "";
            string firstFilter = "";
            string dateValue = EscapeSqlLiteral(edate);
            // The trimmed value is used only for the blank test; the untrimmed ename is what gets
            // escaped and inserted.
            if (ename.Trim() != "")
            {
                firstFilter = StringTable.GetString2(1373063) + EscapeSqlLiteral(ename) + StringTable.GetString2(4510);
                secondFilter = StringTable.GetString2(1373096) + EscapeSqlLiteral(ename) + StringTable.GetString2(3548);
            }
            // The nine pieces are joined in fixed order, with dateValue at indexes 1 and 5, each
            // followed by the same fragment that follows other inserted values in this file.
            string[] components = new string[9];
            components[0] = StringTable.GetString2(1373135);
            components[1] = dateValue;
            components[2] = StringTable.GetString2(3548);
            components[3] = firstFilter;
            components[4] = StringTable.GetString2(1373767);
            components[5] = dateValue;
            components[6] = StringTable.GetString2(3548);
            components[7] = secondFilter;
            components[8] = StringTable.GetString2(1374061);
            sql = string.Concat(components);
            return SQLDBManger.getDbHelper(DbName).sql_table(sql.ToString(), table);
        }

        /// <summary>
        /// Picks one of three final statements from the result of a check query built from edate
        /// and, when ename is not blank, checkFilter; ename must not be null, since Trim is called
        /// on it.
        /// </summary>
        public override DataTable GetWeifang(string ename, string edate, string DbName)
        {
            DataTable table = new DataTable();
            string sql = "";
            string secondFilter = "";
            string firstFilter = "";
            string checkFilter = "";
            string dateValue = EscapeSqlLiteral(edate);
            // All three filters carry the same escaped ename: checkFilter goes only into the check
            // query, firstFilter into every final form, and secondFilter only into the full form.
            if (ename.Trim() != "")
            {
                firstFilter = StringTable.GetString2(1374527) + EscapeSqlLiteral(ename) + StringTable.GetString2(3548);
                checkFilter = StringTable.GetString2(1374564) + EscapeSqlLiteral(ename) + StringTable.GetString2(3548);
                secondFilter = StringTable.GetString2(1373096) + EscapeSqlLiteral(ename) + StringTable.GetString2(3548);
            }
            string[] components = new string[5];
            components[0] = StringTable.GetString2(1374601);
            components[1] = dateValue;
            components[2] = StringTable.GetString2(4510);
            components[3] = checkFilter;
            components[4] = StringTable.GetString2(1374739);
            sql = string.Concat(components);
            DataTable checkTable = new DataTable();
            // The check query's rows only steer the choice of statement; they are never returned.
            checkTable = SQLDBManger.getDbHelper(DbName).sql_table(sql.ToString(), checkTable);
            // A first query decides which of three SQL forms is built. If it returns no rows, the
            // noRowComponents form is used. If it returns a row whose first cell is empty, the
            // emptyCellComponents form is used. Otherwise the full form with secondFilter is used.
            if (checkTable.Rows.Count > 0)
            {
                if (checkTable.Rows[0][0].ToString() != "")
                {
                    // The full form inserts dateValue three times, in addition to once in the
                    // check query.
                    string[] fullComponents = new string[11];
                    fullComponents[0] = StringTable.GetString2(1374776);
                    fullComponents[1] = firstFilter;
                    fullComponents[2] = StringTable.GetString2(1375232);
                    fullComponents[3] = dateValue;
                    fullComponents[4] = StringTable.GetString2(1375271);
                    fullComponents[5] = dateValue;
                    fullComponents[6] = StringTable.GetString2(4510);
                    fullComponents[7] = secondFilter;
                    fullComponents[8] = StringTable.GetString2(1375465);
                    fullComponents[9] = dateValue;
                    fullComponents[10] = StringTable.GetString2(1375841);
                    sql = string.Concat(fullComponents);
                }
                else
                {
                    // This form starts with the same fragment as the full form but omits
                    // secondFilter and uses dateValue once.
                    string[] emptyCellComponents = new string[5];
                    emptyCellComponents[0] = StringTable.GetString2(1374776);
                    emptyCellComponents[1] = firstFilter;
                    emptyCellComponents[2] = StringTable.GetString2(1376003);
                    emptyCellComponents[3] = dateValue;
                    emptyCellComponents[4] = StringTable.GetString2(1376040);
                    sql = string.Concat(emptyCellComponents);
                }
            }
            else
            {
                // This form shares its middle fragment with the empty-cell form but has its own
                // opening and closing fragments, and it also omits secondFilter.
                string[] noRowComponents = new string[5];
                noRowComponents[0] = StringTable.GetString2(1376368);
                noRowComponents[1] = firstFilter;
                noRowComponents[2] = StringTable.GetString2(1376003);
                noRowComponents[3] = dateValue;
                noRowComponents[4] = StringTable.GetString2(1376826);
                sql = string.Concat(noRowComponents);
            }
            // Runs the chosen statement into a new table, which is returned without further
            // processing.
            return SQLDBManger.getDbHelper(DbName).sql_table(sql.ToString(), table);
        }
    }
}
