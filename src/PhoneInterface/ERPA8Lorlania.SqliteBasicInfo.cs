/*
 * Prepares a database named by DbName and copies its basic data through SQLiteFill.SQLiteDataFill,
 * with an exact-match string comparison on EditionName picking the variant of several steps. Every
 * SQL text and name is fetched from StringTable.GetString2 by numeric id, and each statement runs
 * through the helper that SQLDBManger.getDbHelper(DbName) returns. The first half runs setup
 * statements in a fixed order; a negative ExecuteSql result or a false sql_table_run result ends
 * the method with false. Only when typeid matches entry 14213 does the second half run a chain of
 * fill calls, two of them paged in steps of 1000 rows, and any false fill returns false at once.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using DBUtility.DBManager;
using System;
using System.Web;
using Support;

namespace DBUtility.PhoneInterface
{
    public partial class ERPA8Lorlania : BasePhoneInterface
    {
        /// <summary>
        /// Returns true when every step that ran succeeded, including the case where typeid does
        /// not match and no fill step runs at all. EditionName must not be null, because its first
        /// Equals call is outside any try block and would throw.
        /// </summary>
        public override bool Belrator_PriceType_BasicInfoData_FillSqlite(string DbName, string connectstr,string typeid,string EditionName)
        {
            #region
            // issucceed stays false through the whole setup phase, so each early "return
            // issucceed" there returns false.
            int result = -1;
            bool issucceed = false;
            StringBuilder sqlStr = new StringBuilder();
            sqlStr.Append(StringTable.GetString2(1324147));
            // A negative ExecuteSql result counts as failure; zero or any positive count is
            // accepted and the method goes on.
            result = SQLDBManger.getDbHelper(DbName).ExecuteSql(sqlStr.ToString());
            if (result < 0)
            {
                return issucceed;
            }


            string tablename = "";
            // Setting Length to 0 empties the builder so that it can be reused; the loops below
            // clear it again on every pass, so no statement text carries over.
            sqlStr.Length = 0;
            // Runs ten statements, one per k from 1 to 10, stopping at the first negative result.
            for(int k=1;k<11;k++)
            {
                sqlStr.Length = 0;
                // The table name prefix changes for the tenth pass: k from 1 to 9 uses entry
                // 189652 and k = 10 uses entry 1324212, with k appended in both cases, so k = 3
                // gives that first prefix followed by "3".
                if (k<10)
                {
                    tablename = StringTable.GetString2(189652) + k;

                }
                else
                {
                    tablename = StringTable.GetString2(1324212) + k;

                }
                sqlStr.Append(StringTable.GetString2(1324219));
                // The loop index is spliced into the statement three times, once after the table
                // name and twice more between fixed fragments.
                sqlStr.Append(StringTable.GetString2(1324363) + tablename + StringTable.GetString2(1324382) + k + StringTable.GetString2(1324413) + k + StringTable.GetString2(16329));
                result = SQLDBManger.getDbHelper(DbName).ExecuteSql(sqlStr.ToString());
                if (result < 0)
                {
                    return issucceed;
                }
            }




            sqlStr.Length = 0;
            // Runs five more statements, for k from 1 to 5, each with k spliced in three places;
            // as in the loop above, the first negative result returns false.
            for (int k = 1; k < 6; k++)
            {
                sqlStr.Length = 0;
                sqlStr.Append(StringTable.GetString2(1324442));
                sqlStr.Append(StringTable.GetString2(1324588) + k + StringTable.GetString2(1324615) + k + StringTable.GetString2(1324644) + k + StringTable.GetString2(16329));
                result = SQLDBManger.getDbHelper(DbName).ExecuteSql(sqlStr.ToString());
                if (result < 0)
                {
                    return issucceed;
                }
            }



            sqlStr.Length = 0;
            // Both fragments go into one ExecuteSql call, so a single negative result covers the
            // whole batch.
            sqlStr.Append(StringTable.GetString2(1324219)).Append(StringTable.GetString2(1324671));

            // Editions matching entries 1300, 1407, 1321 or 1342 get one more fragment added to
            // the same batch before it runs.
            if (EditionName.Equals(StringTable.GetString2(1300)) || EditionName.Equals(StringTable.GetString2(1407)) || EditionName.Equals(StringTable.GetString2(1321)) || EditionName.Equals(StringTable.GetString2(1342)))
            {
                sqlStr.Append(StringTable.GetString2(1324219)).Append(StringTable.GetString2(1324758));

            }
            result = SQLDBManger.getDbHelper(DbName).ExecuteSql(sqlStr.ToString());
            if (result < 0)
            {
                return issucceed;
            }


            sqlStr.Length = 0;
            // Three pairs of fragments are joined into one batch and run together.
            sqlStr.Append(StringTable.GetString2(1324219)).Append(StringTable.GetString2(1324841));
            sqlStr.Append(StringTable.GetString2(1324219)).Append(StringTable.GetString2(1324932));
            sqlStr.Append(StringTable.GetString2(1324219)).Append(StringTable.GetString2(1325019));
            result = SQLDBManger.getDbHelper(DbName).ExecuteSql(sqlStr.ToString());
            if (result < 0)
            {
                return issucceed;
            }
            sqlStr.Length = 0;
            sqlStr.Append(StringTable.GetString2(1325110));


            result = SQLDBManger.getDbHelper(DbName).ExecuteSql(sqlStr.ToString());
            if (result < 0)
            {
                return issucceed;
            }



            // This group of six editions (entries 1365, 1386, 1407, 1300, 1321, 1342) is wider
            // than the four checked above and gets one extra statement of its own.
            if (EditionName.Equals(StringTable.GetString2(1365)) || EditionName.Equals(StringTable.GetString2(1386)) || EditionName.Equals(StringTable.GetString2(1407)) || EditionName.Equals(StringTable.GetString2(1300)) || EditionName.Equals(StringTable.GetString2(1321)) || EditionName.Equals(StringTable.GetString2(1342)))
            {
                sqlStr.Length = 0;
                sqlStr.Append(StringTable.GetString2(1325217));
                result = SQLDBManger.getDbHelper(DbName).ExecuteSql(sqlStr.ToString());
                if (result < 0)
                {
                    return issucceed;
                }
            }



            // A fresh builder is used here in place of clearing the old one; the effect on the
            // text built is the same.
            sqlStr = new StringBuilder();
            sqlStr.Append(StringTable.GetString2(1325467));

            sqlStr.Append(StringTable.GetString2(1325588));
            sqlStr.Append(StringTable.GetString2(1325726));
            // The result of this three-part statement is stored in receiveresult and is not
            // compared with anything, so a negative value here does not end the method.
            int receiveresult = SQLDBManger.getDbHelper(DbName).ExecuteSql(sqlStr.ToString());

            sqlStr = new StringBuilder();
            sqlStr.Append(StringTable.GetString2(1325906));
            // The current local time, formatted with the pattern from entry 21939, is embedded
            // directly in the statement text, so each run builds a different statement.
            sqlStr.Append(StringTable.GetString2(1326044) + DateTime.Now.ToString(StringTable.GetString2(21939)) + StringTable.GetString2(3548));
            sqlStr.Append(StringTable.GetString2(1326206));
            sqlStr.Append(StringTable.GetString2(1326303));
            sqlStr.Append(StringTable.GetString2(1326531));
            sqlStr.Append(StringTable.GetString2(1326628));


            // This batch is built from six parts, and its result is checked like the earlier ones.
            result = SQLDBManger.getDbHelper(DbName).ExecuteSql(sqlStr.ToString());
            if (result < 0)
            {
                return issucceed;
            }



            // Any exception thrown inside this block is caught and ignored, and execution then
            // goes on to the typeid check; a false result from sql_table_run still returns false.
            try
            {
                bool issqlrun = false;

                string EditionValue = StringTable.GetString2(867530);

                // EditionValue keeps its default from entry 867530 unless the query returns at
                // least one row, in which case the named column of the first row replaces it.
                DataTable dt = SQLDBManger.getDbHelper(DbName).Query(StringTable.GetString2(1326701)).Tables[0];
                if (dt.Rows.Count > 0)
                {
                    EditionValue = dt.Rows[0][StringTable.GetString2(28132)].ToString();
                }
                    // The entry 1326936 statement runs in every case except a matching
                    // EditionValue combined with edition entry 1300, 1321 or 1342, which runs
                    // entry 1326869 instead.
                    if (EditionValue == StringTable.GetString2(356149))
                {
                    if (EditionName.Equals(StringTable.GetString2(1300)) || EditionName.Equals(StringTable.GetString2(1321)) || EditionName.Equals(StringTable.GetString2(1342)))
                    {

                        // This inner try also swallows exceptions from sql_table_run, while a
                        // plain false result still returns false.
                        try
                        {
                            Dictionary<string, Object> prom = new Dictionary<string, object>();
                            issqlrun = SQLDBManger.getDbHelper(DbName).sql_table_run(StringTable.GetString2(1326869));
                            if (!issqlrun)
                            {
                                return issucceed;
                            }
                        }
                        catch { }
                    }
                    else
                    {
                        Dictionary<string, Object> prom = new Dictionary<string, object>();
                        issqlrun=SQLDBManger.getDbHelper(DbName).sql_table_run(StringTable.GetString2(1326936));
                        if (!issqlrun)
                        {
                            return issucceed;
                        }
                    }
                }
                else
                {
                    Dictionary<string, Object> prom = new Dictionary<string, object>();
                    issqlrun = SQLDBManger.getDbHelper(DbName).sql_table_run(StringTable.GetString2(1326936));
                    if (!issqlrun)
                    {
                        return issucceed;
                    }
                }
            }
            catch { }


            // All fill steps run only when typeid equals entry 14213; any other typeid skips to
            // the final return true.
            if (typeid == StringTable.GetString2(14213))
            { 
            #region
            string sel_str = "";
            // Edition entry 1028 uses one set of three queries and every other edition uses
            // another set; the three target entries 1327765, 1328826 and 1329835 are the same in
            // both branches.
            if (EditionName.Equals(StringTable.GetString2(1028)))
            { 

                sel_str = StringTable.GetString2(1326993);
                issucceed = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sel_str, StringTable.GetString2(1327765),
                    connectstr,EditionName);
                if (!issucceed)
                {
                    return false;
                }


                sel_str = StringTable.GetString2(1327780);
                issucceed = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sel_str, StringTable.GetString2(1328826),
                    connectstr,EditionName);
                if (!issucceed)
                {
                    return false;
                }


                sel_str = StringTable.GetString2(1328837);
                issucceed = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sel_str, StringTable.GetString2(1329835),
                    connectstr,EditionName);
                if (!issucceed)
                {
                    return false;
                }
            }
            else
            { 
                sel_str = StringTable.GetString2(1329848);
                issucceed = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sel_str, StringTable.GetString2(1327765),
                    connectstr,EditionName);
                if (!issucceed)
                {
                    return false;
                }


                sel_str = StringTable.GetString2(1330632);
                issucceed = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sel_str, StringTable.GetString2(1328826),
                    connectstr,EditionName);
                if (!issucceed)
                {
                    return false;
                }



                sel_str = StringTable.GetString2(1331700);
                issucceed = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sel_str, StringTable.GetString2(1329835),
                    connectstr,EditionName);
                if (!issucceed)
                {
                    return false;
                }
            }


            // From here on, each fill call checks its result straight away, so fills stop at the
            // first failure.
            sel_str = StringTable.GetString2(1332716);
            issucceed = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sel_str, StringTable.GetString2(1333152),
                connectstr,EditionName);
            if (!issucceed)
            {
                return false;
            }




            // Editions 1386, 1407, 1300, 1321 and 1342 use query entry 1333163 and all others use
            // entry 1334364; both feed the same target entry 1334353.
            if (EditionName.Equals(StringTable.GetString2(1386)) || EditionName.Equals(StringTable.GetString2(1407)) || EditionName.Equals(StringTable.GetString2(1300)) || EditionName.Equals(StringTable.GetString2(1321)) || EditionName.Equals(StringTable.GetString2(1342)))
            {
                sel_str =StringTable.GetString2(1333163);

                issucceed = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sel_str,StringTable.GetString2(1334353),
                    connectstr,EditionName);
                if (!issucceed)
                {
                    return false;
                }
            }
            else
            { 
                sel_str = StringTable.GetString2(1334364);

                issucceed = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sel_str, StringTable.GetString2(1334353),
                    connectstr,EditionName);
                if (!issucceed)
                {
                    return false;
                }
            }


            sel_str = StringTable.GetString2(1335546);
            // The count comes back as a string from the first column; Convert.ToInt32 returns 0
            // for a null string and throws on text that is not a number, and no try surrounds this
            // call.
            string goodsCount = SQLDBManger.getDbHelper(DbName).sqltoname(sel_str, 0);
            int goodsnumber = Convert.ToInt32(goodsCount);

            // Fewer than 1000 rows are filled with one query; larger counts are split into pages
            // that share target entry 1335857.
            if (goodsnumber < 1000)
            {
                sel_str =StringTable.GetString2(1335631);

                issucceed = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sel_str, StringTable.GetString2(1335857),
                    connectstr,EditionName);
                if (!issucceed)
                {
                    return false;
                }
            }
            else
            {
                // These lines compute the number of pages, rounded up: 2500 gives 2.5, which is
                // not a whole number, so it becomes 3.5 and truncates to 3 pages; 3000 gives
                // exactly 3.0 and stays at 3.
                float goodsNum = goodsnumber / 1000.0f;
                if ((int)goodsNum != goodsnumber / 1000.0f)
                {
                    goodsNum++;
                }
                for (int i = 0; i < (int)goodsNum; i++)
                {
                    // The offset a steps by 1000 per page (0, 1000, 2000, …) and is spliced
                    // between two fixed fragments to form each page's query.
                    int a = i * 1000;
                    sel_str = StringTable.GetString2(1335876) + a + StringTable.GetString2(1336180);



                    issucceed = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sel_str, StringTable.GetString2(1335857),
                        connectstr,EditionName);
                    if (!issucceed)
                    {
                        return false;
                    }
                }


            }
            // Exceptions in this block are also swallowed, so a failure in the count query or its
            // conversion skips this second paged fill without failing the method.
            try
            {
                string EditionValue = StringTable.GetString2(867530);

                // The EditionValue lookup is the same query as the earlier one and is run again
                // here rather than reused.
                DataTable dt = SQLDBManger.getDbHelper(DbName).Query(StringTable.GetString2(1326701)).Tables[0];
                if (dt.Rows.Count > 0)
                {
                    EditionValue = dt.Rows[0][StringTable.GetString2(28132)].ToString();
                }
                // The second paged fill runs only when EditionValue matches entry 356149, and uses
                // the same 1000-row paging and rounding as the first one.
                if (EditionValue == StringTable.GetString2(356149))
                { 

                    sel_str = StringTable.GetString2(1336295);
                    string goodsCount1 = SQLDBManger.getDbHelper(DbName).sqltoname(sel_str, 0);
                    int goodsnumber1 = Convert.ToInt32(goodsCount1);
                    if (goodsnumber1 < 1000)
                    {
                        sel_str = StringTable.GetString2(1336390);

                        issucceed = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sel_str, StringTable.GetString2(1336646),
                            connectstr,EditionName);
                        if (!issucceed)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        float goodsNum = goodsnumber1 / 1000.0f;
                        if ((int)goodsNum != goodsnumber1 / 1000.0f)
                        {
                            goodsNum++;
                        }
                        for (int i = 0; i < (int)goodsNum; i++)
                        {
                            int a = i * 1000;
                            sel_str = StringTable.GetString2(1336675) + a + StringTable.GetString2(1337009);



                            issucceed = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sel_str, StringTable.GetString2(1336646),
                                connectstr,EditionName);
                            if (!issucceed)
                            {
                                return false;
                            }
                        }


                    }
                }
            }
            catch { }



            // This is a single unpaged fill with a fixed query for every edition.
            sel_str = StringTable.GetString2(1337134);

            issucceed = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sel_str, StringTable.GetString2(1338582),
                connectstr,EditionName);
            if (!issucceed)
            {
                return false;
            }



            // This step, and the two after it, use the same five-edition group to choose between
            // two queries, with a fixed target for each step.
            if (EditionName.Equals(StringTable.GetString2(1386)) || EditionName.Equals(StringTable.GetString2(1407)) || EditionName.Equals(StringTable.GetString2(1300)) || EditionName.Equals(StringTable.GetString2(1321)) || EditionName.Equals(StringTable.GetString2(1342)))
            {
                sel_str = StringTable.GetString2(1338607);
            }
            else
            {
                sel_str = StringTable.GetString2(1341143);
            }
            issucceed = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sel_str, StringTable.GetString2(1343663),
                connectstr,EditionName);
            if (!issucceed)
            {
                return false;
            }




            sel_str = StringTable.GetString2(1343674);

            issucceed = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sel_str, StringTable.GetString2(1343769),
                connectstr,EditionName);
            if (!issucceed)
            {
                return false;
            }


            if (EditionName.Equals(StringTable.GetString2(1386)) || EditionName.Equals(StringTable.GetString2(1407)) || EditionName.Equals(StringTable.GetString2(1300)) || EditionName.Equals(StringTable.GetString2(1321)) || EditionName.Equals(StringTable.GetString2(1342)))
            {
                sel_str =StringTable.GetString2(1343794);
            }
            else
            {
                sel_str = StringTable.GetString2(1344390);

            }
            issucceed = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sel_str, StringTable.GetString2(1344982),
                connectstr,EditionName);
            if (!issucceed)
            {
                return false;
            }
            if (EditionName.Equals(StringTable.GetString2(1386)) || EditionName.Equals(StringTable.GetString2(1407)) || EditionName.Equals(StringTable.GetString2(1300)) || EditionName.Equals(StringTable.GetString2(1321)) || EditionName.Equals(StringTable.GetString2(1342)))
            {
                sel_str =StringTable.GetString2(1344999);

            }
            else
            {
                sel_str = StringTable.GetString2(1345389);
            }
            issucceed = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sel_str, StringTable.GetString2(1345775),
                connectstr,EditionName);
            if (!issucceed)
            {
                return false;
            }


            // This check uses a narrower group of three editions (entries 1386, 1407 and 1300), so
            // editions 1321 and 1342 take the second query here.
            if (EditionName.Equals(StringTable.GetString2(1386)) || EditionName.Equals(StringTable.GetString2(1407)) || EditionName.Equals(StringTable.GetString2(1300)))
            {
                sel_str = StringTable.GetString2(1345786);
            }
            else
            {
                sel_str = StringTable.GetString2(1346188);
            }
            issucceed = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sel_str, StringTable.GetString2(1346586),
                connectstr,EditionName);
            if (!issucceed)
            {
                return false;
            }



            // The query is put together from up to nine fragments; one of them is included only
            // when the scalar check below fails to match.
            StringBuilder sb = new StringBuilder();
            sb.Append(StringTable.GetString2(1346607));

            sb.Append(StringTable.GetString2(1346811));

            sb.Append(StringTable.GetString2(1347065));
            sb.Append(StringTable.GetString2(1347335));
            sb.Append(StringTable.GetString2(1347551));
            sb.Append(StringTable.GetString2(1347622));

            // The fragment from entry 1347788 is added only when the first column returned for
            // query 1302121 differs from entry 2997.
            if (SQLDBManger.getDbHelper(DbName).sqltoname(StringTable.GetString2(1302121), 0) != StringTable.GetString2(2997))
            {
                sb.Append(StringTable.GetString2(1347788));
            }
            sb.Append(StringTable.GetString2(1347932));




            sb.Append(StringTable.GetString2(1347995));
            sb.Append(StringTable.GetString2(1348177));

            issucceed = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sb.ToString(), StringTable.GetString2(1348266),
                connectstr,EditionName);
            if (!issucceed)
            {
                return false;
            }


            // Query entries 1309802 and 1310988 are used as the whole query text, each with its
            // own target.
            sel_str = StringTable.GetString2(1309802);
            issucceed = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sel_str, StringTable.GetString2(1348289),
                connectstr,EditionName);
            if (!issucceed)
            {
                return false;
            }


            sel_str = StringTable.GetString2(1310988);
            issucceed = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sel_str, StringTable.GetString2(1348330),
                connectstr,EditionName);
            if (!issucceed)
            {
                return false;
            }






            // This is the last fill; once it succeeds, control falls through to return true.
            sel_str = StringTable.GetString2(1348371);
            issucceed = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sel_str, StringTable.GetString2(1348695),
                connectstr,EditionName);
            if (!issucceed)
            {
                return false;
            }

            #endregion
            }



            // This point is reached either after every fill succeeded or when typeid did not match
            // and only the setup statements ran.
            return true;
            #endregion
        }
    }
}
