/*
 * Builds a monthly attendance summary per employee and returns one page of it. The method runs a
 * query filtered by month and employee and pivots the result into one row per key with one column
 * per day. It marks and counts each past day, then writes each row plus its counters into a store
 * through per-row SQL statements. Finally it reads back the total row count and one page of rows
 * from that store. Every SQL fragment comes from StringTable, so these comments describe only how
 * the fragments are combined and the order in which they run.
 */
using System;
using System.Text;
using System.Data;
using DBUtility.DBManager;
using Support;
namespace DBUtility.WEBEditionName
{
    public partial class ERPV3DravoZo90 : BaseWEBEditionName
    {

        /// <summary>
        /// 获取考勤统计
        /// </summary>
        /// <param name="month">年月</param>
        /// <param name="employeeid">用户ID</param>
        /// <param name="pagesize">页大小</param>
        /// <param name="page">页</param>
        /// <param name="count">总数</param>
        public override DataTable GetKaoQianCountList(string month, string employeeid, int pagesize, int page, ref  int count,string DBName)
        {

            DataTable kaoQintable = new DataTable();
            DataTable crossTable = new DataTable();

            // These seven strings are SQL fragments. xinqi, yiqi, sanqi and siqi are picked by the
            // number of days in the month. liuqi and qiqi are the month and employee filters. wuqi
            // is rebuilt for each pivoted row further down.
            string xinqi = "";
            string yiqi = "";
            string sanqi = "";
            string siqi = "";
            string wuqi = "";
            string liuqi = "";
            string qiqi = "";

            // An empty employeeid leaves qiqi empty, so no employee condition is added. Single
            // quotes are doubled before the value is spliced between the two string-table pieces.
            if (!string.IsNullOrEmpty(employeeid))
            {
                qiqi = StringTable.GetString2(168653) + employeeid.Replace("'", "''") + StringTable.GetString2(3548);
            }
            if (!string.IsNullOrEmpty(month))
            {
                liuqi = liuqi + StringTable.GetString2(168686) + month.Replace("'", "''") + StringTable.GetString2(3548);
            }
            // month must look like year-month, such as "2024-02", which gives inyear 2024 and
            // inmonth 2. A null month throws NullReferenceException here, because the
            // IsNullOrEmpty check above only skips the filter. An empty month or one with no '-'
            // makes int.Parse or aaa[1] throw.
            string[] aaa = month.ToString().Split('-');
            int inyear = int.Parse(aaa[0]);
            int inmonth = int.Parse(aaa[1]);
            // The day count comes from the current UI culture's calendar, not a fixed Gregorian
            // one. It drives every branch below that depends on month length and the number of day
            // columns.
            int ts = System.Threading.Thread.CurrentThread.CurrentUICulture.Calendar.GetDaysInMonth(inyear, inmonth);
            // Only 29, 30 and 31 set the four fragments. For a 28-day month, or any other count
            // the calendar returns, xinqi, yiqi, sanqi and siqi stay empty.
            if (ts == 30)
            {
                xinqi = StringTable.GetString2(168779);
                yiqi = StringTable.GetString2(168870);
                siqi = StringTable.GetString2(168985);
                sanqi = StringTable.GetString2(169004);

            }
            else if (ts == 29)
            {

                xinqi = StringTable.GetString2(169097);
                yiqi = StringTable.GetString2(169146);
                sanqi = StringTable.GetString2(169205);
                siqi = StringTable.GetString2(169254);
            }
            else if (ts == 31)
            {

                xinqi = StringTable.GetString2(169265);
                yiqi = StringTable.GetString2(169403);
                siqi = StringTable.GetString2(169573);
                sanqi = StringTable.GetString2(169600);

            }

            DataTable dt = new DataTable();
            StringBuilder strSql = new StringBuilder();
            // The source query is assembled in a fixed order: xinqi is appended after fragment
            // 170958, yiqi after fragment 172924, and the filters go in last.
            strSql.Append(StringTable.GetString2(169738));
            strSql.Append(StringTable.GetString2(170104));
            strSql.Append(StringTable.GetString2(170464));
            strSql.Append(StringTable.GetString2(170690));
            strSql.Append(StringTable.GetString2(170958) + xinqi);
            strSql.Append(StringTable.GetString2(171055));
            strSql.Append(StringTable.GetString2(171211));
            strSql.Append(StringTable.GetString2(171359));
            strSql.Append(StringTable.GetString2(171474));
            strSql.Append(StringTable.GetString2(171589));
            strSql.Append(StringTable.GetString2(171706));
            strSql.Append(StringTable.GetString2(171817));
            strSql.Append(StringTable.GetString2(171930));
            strSql.Append(StringTable.GetString2(172068));
            strSql.Append(StringTable.GetString2(172236));
            strSql.Append(StringTable.GetString2(172408));
            strSql.Append(StringTable.GetString2(172582));
            strSql.Append(StringTable.GetString2(172752));
            strSql.Append(StringTable.GetString2(172924) + yiqi);
            // liuqi and qiqi are passed as format arguments 0 and 1. When a filter is empty, its
            // slot receives an empty string.
            strSql.AppendFormat(StringTable.GetString2(172965), liuqi, qiqi);
            kaoQintable = SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
            // GetCrossTable pivots the query result using three named columns. Each result row
            // holds one entity, with the per-day values as separate columns that the loop below
            // reads by a day key.
            crossTable = GetCrossTable(kaoQintable, StringTable.GetString2(179025), StringTable.GetString2(179046), StringTable.GetString2(179055));
            StringBuilder zl = new StringBuilder();
            string mrkj_kqname = StringTable.GetString2(3441);
            string mrkj_sql = StringTable.GetString2(179066);
            // sqltoname returns column 0 of the query's result, replacing the default set just
            // above. The result decides whether statement 179177 runs now. The same statement also
            // runs unconditionally just before the method returns.
            mrkj_kqname = SQLDBManger.getDbHelper(DBName).sqltoname(mrkj_sql, 0);

            if (mrkj_kqname == StringTable.GetString2(13187))
            {

                zl = new StringBuilder();
                zl.Append(StringTable.GetString2(179177));
                bool bsz = SQLDBManger.getDbHelper(DBName).ExecuteSql(zl.ToString()) > 0 ? true : false;

            }
            zl = new StringBuilder();
            zl.Append(StringTable.GetString2(179224));
            zl.Append(StringTable.GetString2(179277));
            zl.Append(StringTable.GetString2(179352));
            zl.Append(StringTable.GetString2(179413));
            // One column fragment is emitted for each day from 1 to ts. For a 30-day month that is
            // 30 fragments, so the created structure matches the month's length.
            for (int i = 1; i <= ts; i++)
            {
                zl.Append(StringTable.GetString2(179470) + i + StringTable.GetString2(179477));
            }
            zl.Append(StringTable.GetString2(179514));
            zl.Append(StringTable.GetString2(179573));
            zl.Append(StringTable.GetString2(179630));
            zl.Append(StringTable.GetString2(179683));
            zl.Append(StringTable.GetString2(179742));
            zl.Append(StringTable.GetString2(179799));

            int jgkjl = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(zl.ToString());
            string sbstrtime = "";
            string xbstrtime = "";
            // Only the first row of this query is read. If the query returns no rows, both time
            // strings stay empty.
            string cmc_sql = StringTable.GetString2(179888);
            DataTable dtcmc = SQLDBManger.getDbHelper(DBName).Query(cmc_sql).Tables[0];
            if (dtcmc.Rows.Count > 0)
            {
                sbstrtime = dtcmc.Rows[0][StringTable.GetString2(180024)].ToString();
                xbstrtime = dtcmc.Rows[0][StringTable.GetString2(180055)].ToString();
            }

            // For each pivoted row the counters start at zero, the day cells are rewritten in
            // place, and then one statement is built from the row and run.
            for (int j = 0; j < crossTable.Rows.Count; j++)
            {
                double k1 = 0;
                double k2 = 0;

                int k3 = 0;
                int k4 = 0;
                int k5 = 0;
                double zgs = 0;
                string zsjstr;
                bool blsjsz;
                for (int i = 1; i <= ts; i++)
                {
                    string j1 = "";
                    // The day key matches the pivoted column name. Days below 10 get string-table
                    // entry 2997 as a prefix, so day 7 becomes that entry followed by "7", while
                    // day 15 is just "15".
                    if (i < 10)
                    {
                        j1 = StringTable.GetString2(2997) + i;
                    }
                    else
                    {
                        j1 = i.ToString();
                    }
                    // When the ifdatecount result for this date contains the day key, the cell is
                    // left exactly as the pivot produced it and no counter changes.
                    if (ifdatecount(month + StringTable.GetString2(89228) + j1, DBName).Contains(j1))
                    {
                    }
                    else
                    {
                        #region "考勤设置"
                        // Days after today are blanked and counted nowhere, so a month still in
                        // progress only counts days up to today.
                        if (new System.DateTime(inyear, inmonth, i) > System.DateTime.Today)
                        {
                            crossTable.Rows[j][j1] = "";

                        }
                        else
                        {
                            // A cell that is exactly entry 2997 is replaced by entry 180101 and
                            // adds one full unit to zgs.
                            if (crossTable.Rows[j][j1].ToString().Trim() == StringTable.GetString2(2997))
                            {
                                crossTable.Rows[j][j1] = StringTable.GetString2(180101);
                                zgs += 1;
                            }
                            else if (crossTable.Rows[j][j1].ToString().Trim().Contains(StringTable.GetString2(5333)))
                            {
                                // The cell is expected to hold two halves separated by ';', each
                                // starting with a status before a ','. If either separator is
                                // missing, the indexing below throws IndexOutOfRangeException.
                                string[] cell1 = crossTable.Rows[j][j1].ToString().Trim().Split(';');
                                string[] c2 = cell1[0].Split(',');
                                string sbsd = c2[0];
                                string sbsc = c2[1];
                                string[] c3 = cell1[1].Split(',');
                                string xbsd = c3[0];
                                string xbsc = c3[1];
                                // The first status (sbsd) and the second (xbsd) together choose
                                // the new cell text and which counter moves. For example, sbsd
                                // equal to entry 14213 with xbsd equal to entry 13187 sets entry
                                // 180101 and adds 0.5 to zgs. A pair that matches no branch leaves
                                // the cell and all counters unchanged.
                                if (sbsd == StringTable.GetString2(2997))
                                {
                                    if (xbsd == StringTable.GetString2(2997))
                                    {
                                        crossTable.Rows[j][j1] = StringTable.GetString2(180104);
                                        k1 = k1 + 1;
                                    }
                                    else if (xbsd == StringTable.GetString2(13187))
                                    {
                                        crossTable.Rows[j][j1] = StringTable.GetString2(180107);
                                        k2 = k2 + 1;
                                    }
                                    else if (xbsd == StringTable.GetString2(14213))
                                    {
                                        crossTable.Rows[j][j1] = StringTable.GetString2(180101);
                                        zgs = zgs + 0.5;
                                    }
                                    else if (xbsd == StringTable.GetString2(14402))
                                    {
                                        crossTable.Rows[j][j1] = StringTable.GetString2(180101);
                                        zgs++;
                                    }
                                }
                                else if (sbsd == StringTable.GetString2(13187))
                                {
                                    if (xbsd == StringTable.GetString2(2997))
                                    {
                                        crossTable.Rows[j][j1] = StringTable.GetString2(180112);
                                        k3 = k3 + 1;
                                    }
                                    else if (xbsd == StringTable.GetString2(13187))
                                    {
                                        crossTable.Rows[j][j1] = StringTable.GetString2(180112);
                                        k3 = k3 + 1;
                                    }
                                    else if (xbsd == StringTable.GetString2(14213))
                                    {
                                        crossTable.Rows[j][j1] = StringTable.GetString2(180101);
                                        zgs = zgs + 0.5;
                                    }
                                    else if (xbsd == StringTable.GetString2(14402))
                                    {
                                        crossTable.Rows[j][j1] = StringTable.GetString2(180101);
                                        zgs++;
                                    }
                                }
                                else if (sbsd == StringTable.GetString2(14213))
                                {
                                    if (xbsd == StringTable.GetString2(2997))
                                    {
                                        crossTable.Rows[j][j1] = StringTable.GetString2(180101);
                                        zgs = zgs + 0.5;
                                    }
                                    else if (xbsd == StringTable.GetString2(13187))
                                    {
                                        crossTable.Rows[j][j1] = StringTable.GetString2(180101);
                                        zgs = zgs + 0.5;
                                    }
                                    else if (xbsd == StringTable.GetString2(14213))
                                    {
                                        crossTable.Rows[j][j1] = StringTable.GetString2(180101);
                                        zgs++;
                                    }
                                    else if (xbsd == StringTable.GetString2(14402))
                                    {
                                        crossTable.Rows[j][j1] = StringTable.GetString2(180101);
                                        k2 = k2 + 1;
                                    }
                                }
                                else if (sbsd == StringTable.GetString2(14402))
                                {
                                    // When sbsd is entry 14402, xbsd is not checked at all: the
                                    // cell becomes entry 180101 and k2 rises by one.
                                    crossTable.Rows[j][j1] = StringTable.GetString2(180101);
                                    k2 = k2 + 1;

                                }
                            }
                            else
                            { }
                        }
                        #endregion
                    }
                }

                // Rows with an empty key column are skipped, so no statement is written for them.
                if (crossTable.Rows[j][StringTable.GetString2(179025)].ToString().Trim() != "")
                {
                    DataRow dr = crossTable.Rows[j];

                    // wuqi collects the values of the extra columns that vary with the month: one
                    // column for 29 days, two for 30 and three for 31. Each value is trimmed and
                    // has its quotes doubled. For any other day count, wuqi keeps its value from
                    // the previous row, or its initial empty string.
                    if (ts == 30)
                    {
                        wuqi = StringTable.GetString2(6082) + EscapeSql(dr[StringTable.GetString2(180117)].ToString().Trim()) + StringTable.GetString2(13943) + EscapeSql(dr[StringTable.GetString2(180122)].ToString().Trim()) + StringTable.GetString2(75);
                    }
                    else if (ts == 29)
                    {
                        wuqi = StringTable.GetString2(6082) + EscapeSql(dr[StringTable.GetString2(180117)].ToString().Trim()) + StringTable.GetString2(75);
                    }
                    else if (ts == 31)
                    {
                        wuqi = StringTable.GetString2(6082) + EscapeSql(dr[StringTable.GetString2(180117)].ToString().Trim()) + StringTable.GetString2(13943) + EscapeSql(dr[StringTable.GetString2(180122)].ToString().Trim()) + StringTable.GetString2(13943) + EscapeSql(dr[StringTable.GetString2(180127)].ToString().Trim()) + StringTable.GetString2(75);
                    }
                    zl = new StringBuilder();
                    zsjstr = dr[StringTable.GetString2(180132)].ToString().Trim();

                    // The statement's opening depends on siqi. When the month length set siqi, it
                    // is placed between fragments 180569 and 180865. Otherwise the fixed fragment
                    // 180137 is used.
                    if (string.IsNullOrEmpty(siqi))
                    { zl.Append(StringTable.GetString2(180137)); }
                    else
                    {
                        zl.Append(StringTable.GetString2(180569) + siqi + StringTable.GetString2(180865));
                    }
                    // The following appends copy the row's columns into the statement in a fixed
                    // order, each trimmed and passed through EscapeSql. The order has to stay in
                    // step with the column list the opening fragment produced.
                    zl.Append(StringTable.GetString2(6082) + EscapeSql(dr[StringTable.GetString2(179025)].ToString().Trim()) + StringTable.GetString2(13943) + EscapeSql(dr[StringTable.GetString2(181005)].ToString().Trim()) + StringTable.GetString2(3553));
                    zl.Append(StringTable.GetString2(6082) + EscapeSql(dr[StringTable.GetString2(180132)].ToString().Trim()) + StringTable.GetString2(13943) + EscapeSql(dr[StringTable.GetString2(181030)].ToString().Trim()) + StringTable.GetString2(3553));
                    zl.Append(StringTable.GetString2(6082) + EscapeSql(dr[StringTable.GetString2(181035)].ToString().Trim()) + StringTable.GetString2(3553));
                    zl.Append(StringTable.GetString2(6082) + EscapeSql(dr[StringTable.GetString2(181040)].ToString().Trim()) + StringTable.GetString2(13943) + EscapeSql(dr[StringTable.GetString2(181045)].ToString().Trim()) + StringTable.GetString2(3553));
                    zl.Append(StringTable.GetString2(6082) + EscapeSql(dr[StringTable.GetString2(181050)].ToString().Trim()) + StringTable.GetString2(13943) + EscapeSql(dr[StringTable.GetString2(181055)].ToString().Trim()) + StringTable.GetString2(3553));
                    zl.Append(StringTable.GetString2(6082) + EscapeSql(dr[StringTable.GetString2(181060)].ToString().Trim()) + StringTable.GetString2(13943) + EscapeSql(dr[StringTable.GetString2(181065)].ToString().Trim()) + StringTable.GetString2(3553));
                    zl.Append(StringTable.GetString2(6082) + EscapeSql(dr[StringTable.GetString2(181070)].ToString().Trim()) + StringTable.GetString2(13943) + EscapeSql(dr[StringTable.GetString2(601)].ToString().Trim()) + StringTable.GetString2(3553));
                    zl.Append(StringTable.GetString2(6082) + EscapeSql(dr[StringTable.GetString2(2462)].ToString().Trim()) + StringTable.GetString2(13943) + EscapeSql(dr[StringTable.GetString2(181075)].ToString().Trim()) + StringTable.GetString2(3553));
                    zl.Append(StringTable.GetString2(6082) + EscapeSql(dr[StringTable.GetString2(181080)].ToString().Trim()) + StringTable.GetString2(13943) + EscapeSql(dr[StringTable.GetString2(181085)].ToString().Trim()) + StringTable.GetString2(3553));
                    zl.Append(StringTable.GetString2(6082) + EscapeSql(dr[StringTable.GetString2(2307)].ToString().Trim()) + StringTable.GetString2(13943) + EscapeSql(dr[StringTable.GetString2(753)].ToString().Trim()) + StringTable.GetString2(3553));
                    zl.Append(StringTable.GetString2(6082) + EscapeSql(dr[StringTable.GetString2(181090)].ToString().Trim()) + StringTable.GetString2(13943) + EscapeSql(dr[StringTable.GetString2(2327)].ToString().Trim()) + StringTable.GetString2(3553));
                    zl.Append(StringTable.GetString2(181095) + EscapeSql(dr[StringTable.GetString2(181102)].ToString().Trim()) + StringTable.GetString2(5383));
                    zl.Append(StringTable.GetString2(6082) + EscapeSql(dr[StringTable.GetString2(775)].ToString().Trim()) + StringTable.GetString2(13943) + EscapeSql(dr[StringTable.GetString2(181107)].ToString().Trim()) + StringTable.GetString2(3553));
                    zl.Append(StringTable.GetString2(6082) + EscapeSql(dr[StringTable.GetString2(181112)].ToString().Trim()) + StringTable.GetString2(13943) + EscapeSql(dr[StringTable.GetString2(2457)].ToString().Trim()) + StringTable.GetString2(3553));
                    zl.Append(StringTable.GetString2(6082) + EscapeSql(dr[StringTable.GetString2(181117)].ToString().Trim()) + StringTable.GetString2(13943) + EscapeSql(dr[StringTable.GetString2(181122)].ToString().Trim()) + StringTable.GetString2(3553));

                    // The tail adds the per-row counters k2, k3, zgs, k4, k5 and then k1. When
                    // wuqi is not empty, it goes in front of them, with different joining
                    // fragments. zgs can be fractional, for example 3.5 after three full days and
                    // one half day.
                    if (string.IsNullOrEmpty(wuqi))
                    {
                        zl.Append(StringTable.GetString2(6082) + EscapeSql(dr[StringTable.GetString2(181127)].ToString().Trim())
                            + StringTable.GetString2(13943) + EscapeSql(dr[StringTable.GetString2(181132)].ToString().Trim())
                            + StringTable.GetString2(13943) + k2.ToString()
                            + StringTable.GetString2(13943) + k3
                            + StringTable.GetString2(13943) + zgs
                            + StringTable.GetString2(13943) + k4
                            + StringTable.GetString2(13943) + k5
                            + StringTable.GetString2(22105) + k1
                            + StringTable.GetString2(22528));
                    }
                    else
                    {
                        zl.Append(StringTable.GetString2(6082) + EscapeSql(dr[StringTable.GetString2(181127)].ToString().Trim())
                            + StringTable.GetString2(13943) + EscapeSql(dr[StringTable.GetString2(181132)].ToString().Trim())
                            + StringTable.GetString2(5383) + wuqi
                            + StringTable.GetString2(65804) + k2.ToString()
                            + StringTable.GetString2(13943) + k3
                            + StringTable.GetString2(13943) + zgs
                            + StringTable.GetString2(13943) + k4
                            + StringTable.GetString2(13943) + k5
                            + StringTable.GetString2(22105) + k1
                            + StringTable.GetString2(22528));
                    }

                    // Each row is written with its own statement. The success flag is computed but
                    // does not affect the loop.
                    blsjsz = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(zl.ToString()) > 0 ? true : false;
                }
            }

            // The working-day count from GetWorkDay is only used as a value inside the paged query
            // below.
            int workDay = GetWorkDay(DBName);//获取本月工作天数

            // count is set to the number of rows this query returns. Callers receive it through
            // the ref parameter.
            string mrysql = StringTable.GetString2(181137);
            dt = SQLDBManger.getDbHelper(DBName).Query(mrysql).Tables[0];
            count = dt.Rows.Count;
            // The row range runs from page+1 to page+pagesize, so page works as a row offset. For
            // example, page=20 and pagesize=10 selects rows 21 to 30.
            mrysql = StringTable.GetString2(181214) + workDay + StringTable.GetString2(181514) + (page + 1) + StringTable.GetString2(98515) + (page + pagesize);
            dt = SQLDBManger.getDbHelper(DBName).Query(mrysql).Tables[0];

            // Statement 179177 runs after the page has been read into dt, so it does not change
            // the returned table.
            zl = new StringBuilder();
            zl.Append(StringTable.GetString2(179177));
            bool ss = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(zl.ToString()) > 0 ? true : false;

            // The returned table holds only the requested page. The full row count has already
            // been placed in count.
            return dt;
        }
    }
}
