/*
 * Builds a monthly attendance summary, optionally for one employee, and returns one page of it.
 * Daily status rows are read and pivoted into one row per person with a column per day. The
 * staging table TmpTable is then filled with eligible staff, each day cell of the pivot is
 * rewritten to a display word and tallied, and a per-person statement built from those tallies is
 * executed. The requested page is read back from TmpTable by row number, and the table is
 * truncated before returning, so TmpTable is scratch state that a call fills and then empties.
 */
using DBUtility.DBManager;
using Model;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Text;


namespace DBUtility.WEBEditionName
{
    public partial class CustomerDataProvider : BaseWEBEditionName
    {
        #region 考勤统计
        public override DataTable GetKaoQianCountList(string month, string employeeid, int pagesize, int page, ref int count, string DBName)
        {
            DataTable dt = new DataTable();
            string day = "";
            string day1 = "";
            string day2 = "";
            string day3 = "";
            string daysecond = "";
            string sbquery = "";
            string empname = "";
            // An employee filter fragment is added only when an id is given. Single quotes are
            // doubled because the value is spliced straight into SQL text.
            if (!string.IsNullOrEmpty(employeeid))
            {
                empname = LanguageHandle.GetWord("Staff") + employeeid.Replace("'", "''") + LanguageHandle.GetWord("DingWei");
            }
            // The month fragment follows the same quote-doubling rule. An empty month adds no
            // filter here, but the parsing below still needs a year and a month.
            if (!string.IsNullOrEmpty(month))
            {
                sbquery += LanguageHandle.GetWord("Yue") + month.Replace("'", "''") + LanguageHandle.GetWord("DingWei");
            }
            // Precondition: month must be non-null text of the form year-month, such as "2024-02".
            // A null value throws on ToString, and text with no hyphen or non-numeric parts throws
            // in Split indexing or int.Parse.
            string dt1 = month.ToString();
            string[] arryhuoqu = dt1.Split('-');
            int year = int.Parse(arryhuoqu[0]);
            int monthsou = int.Parse(arryhuoqu[1]);
            // The day count comes from the calendar of the current UI culture. For February 2024
            // it gives 29.
            int iDays = System.Threading.Thread.CurrentThread.CurrentUICulture.Calendar.GetDaysInMonth(year, monthsou);
            // Only months of 29, 30 or 31 days pick query fragments. In a 28-day month, day, day1,
            // day2 and day3 all stay empty, and the fragments appended below add nothing.
            if (iDays == 30)
            {
                day = LanguageHandle.GetWord("iDays30"); day1 = LanguageHandle.GetWord("iDays30_1"); day2 = LanguageHandle.GetWord("iDays30_2"); day3 = LanguageHandle.GetWord("iDays30_3");
            }
            else if (iDays == 29)
            {
                // In this branch day3 is read from the "_2" key and day2 from the "_3" key, the
                // reverse of the other two branches.
                day = LanguageHandle.GetWord("iDays29"); day1 = LanguageHandle.GetWord("iDays29_1"); day3 = LanguageHandle.GetWord("iDays29_2"); day2 = LanguageHandle.GetWord("iDays29_3");
            }
            else if (iDays == 31)
            {
                day = LanguageHandle.GetWord("iDays31"); day1 = LanguageHandle.GetWord("iDays31_1"); day2 = LanguageHandle.GetWord("iDays31_2"); day3 = LanguageHandle.GetWord("iDays31_3");
            }
            StringBuilder sb = new StringBuilder();
            // Only rows with a non-null status are read. The left joins keep a status row even
            // when it has no matching staff record or shift.
            sb.Append("select t.chinesename,b.bbanci,a.chuqinzhuangtai,a.daydate  from ihr_daychuqin a left join staffinfo t on a.employeeid=t.employeeid ");
            sb.Append("LEFT JOIN base_bc b ON a.bbanci = b.id where 1=1 ");
            sb.Append("AND a.chuqinzhuangtai IS NOT NULL " + day);
            sb.Append(" " + day1);
            // The month and employee fragments go after the day fragments, and the rows are sorted
            // by the department column cast to int.
            sb.AppendFormat("{0} {1}  order by CONVERT(int,chuqinbumen) ", sbquery, empname);
            dt = SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
            // The pivot turns each daydate value into a column, each chinesename into a row, and
            // chuqinzhuangtai into the cell value. The day loop below reads these columns by
            // two-digit day names.
            DataTable dto = GetCrossTable(dt, "daydate", "chinesename", "chuqinzhuangtai");
            StringBuilder sql = new StringBuilder();
            sql.Append(" select a.chinesename,a.classname from (");
            sql.Append(" select t.chinesename,t5.name as classname,");
            // The inner expression moves each date back to the start of its week. Under the
            // default DATEFIRST, where Sunday is 1, a Monday gives (2+5)%7=0 and stays put, while
            // a Sunday gives (1+5)%7=6 and moves back six days. The result is then compared with
            // chuqindate as year-month text of seven characters.
            sql.Append(" (select SchClassId from(select*,dateadd(day,-((datepart(weekday,d.DateId)+5) % 7),d.DateId) ja from dbo.checkexact_signmaintain d) h where convert(nvarchar(7),ja,23) = convert(nvarchar(7),chuqindate,23)) as SchClassId,convert(nvarchar(7),chuqindate,23) as chuqindate,chuqinzhuangtai,a.chuqinbumen from ihr_daychuqin a left join staffinfo t on a.employeeid=t.employeeid ");
            sql.Append(" left join ihr_punchcarddate t1 on a.employeeid=t1.employeeid ");
            sql.Append("  left join dbo.checkexact_SchClass t5 on t1.SchClassId=t5.ID where chuqinzhuangtai is not null   ) a ");
            sql.Append(" where a.SchClassId = a.classname order by CONVERT (int, chuqinbumen)  ");
            string classname;
            // The first column of this query's result is compared with the string "0" below.
            classname = SQLDBManger.getDbHelper(DBName).sqltoname(sql.ToString(), 0);
            // TmpTable is cleared up front only when the lookup returns "0". Otherwise any rows
            // already in it remain when the insert runs.
            if (classname == "0")
            {
                sql = new StringBuilder();
                sql.Append("truncate table TmpTable ");
                bool success = SQLDBManger.getDbHelper(DBName).ExecuteSql(sql.ToString()) > 0;
            }
            sql = new StringBuilder();
            sql.Append(" insert into  TmpTable");
            // Only staff whose ifhide, ifleft and IfLogin flags are all '0' are staged. The ids
            // '1' to '9' and anyone listed as a management value in jobtransfer are excluded.
            sql.Append(" (EmployeeID,ChineseName) select a.EmployeeID,a.ChineseName from StaffInfo a where a.ifhide='0' and a.ifleft='0' and a.IfLogin='0'");
            sql.Append(" and a.EmployeeID not in('1','2','3','4','5','6','7','8','9')");
            sql.Append(" and a.EmployeeID not in(select management from jobtransfer)");
            // One fragment is appended per calendar day, 1 through iDays, so the length of the
            // statement depends on the month.
            for (int dayno = 1; dayno <= iDays; dayno++)
            {
                sql.Append(LanguageHandle.GetWord("Ri_1") + dayno + LanguageHandle.GetWord("Ri_2"));
            }
            sql.Append(" and (case when writebasepay='1' then persontype else '' end) <> 'ee' ");

            sql.Append("  and a.EmployeeID in(");
            sql.Append("  select EmployeeID from ("
            + " select employeeid,DepartID,postid from postemployee ");
            sql.Append(" union select a.employeeid,b.DepartID,post_id as PostId"
            + " from postemployee_tran a left join MobApproveStep c"
            + " on a.tran_id=b.only_value");
            sql.Append(" where 1=1 and(a.state = 0 or a.state is null) and(b.state = 0 or b.state is null) and(c.isEnable = 1 or c.iSchuai =1)"
            + " )a where ('9999999,");
            sql.Append("')"
            + "  )");
            // The insert's row count is held in cnt and is not read later in this method.
            int cnt = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql.ToString());
            string macid = "";
            string pagenum = "";
            string sql2 = "SELECT  a.macid,a.pagenum FROM  dbo.Ex_userProcMonth a WHERE  a.ntype = 'kuangku_count'";
            DataTable dtpagenum = SQLDBManger.getDbHelper(DBName).Query(sql2).Tables[0];
            // Only the first row of the kuangku_count settings is read. If no row exists, macid
            // and pagenum stay empty.
            if (dtpagenum.Rows.Count > 0)
            {
                macid = dtpagenum.Rows[0]["macid"].ToString();
                pagenum = dtpagenum.Rows[0]["pagenum"].ToString();
            }
            for (int i = 0; i < dto.Rows.Count; i++)
            {
                // Per-person tallies, reset for each pivot row. cc and jb are never incremented
                // here, so they are written as 0.
                double ok = 0;
                double kq = 0;
                int cj = 0;
                int cc = 0;
                int jb = 0;
                double hj = 0;
                for (int i1 = 1; i1 <= iDays; i1++)
                {
                    string gishoweek = "";
                    // Day numbers are padded to match the pivot's column names. For example, 7
                    // becomes "07" and 15 stays "15".
                    if (i1 < 10)
                    {
                        gishoweek = string.Format("0{0}", i1);     //1→01
                    }
                    else
                    {
                        gishoweek = i1.ToString();
                    }
                    // A day is skipped, leaving its cell untouched and uncounted, when ifdatecount
                    // for that full date returns text containing the two-digit day, for example
                    // "07" for month-07.
                    if (ifdatecount(month + "-" + gishoweek, DBName).Contains(gishoweek))
                    {
                        continue;
                    }
                    // Days after today are blanked and not counted. Past days and today are
                    // evaluated from their status.
                    if (new DateTime(year, monthsou, i1) > DateTime.Today)
                    {
                        dto.Rows[i][gishoweek] = "";
                    }
                    else if (dto.Rows[i][gishoweek].ToString().Trim() == "KQ")
                    {
                        dto.Rows[i][gishoweek] = LanguageHandle.GetWord("Kuang_4");
                        hj += 1;
                    }
                    else
                    {
                        // Only cells containing ';' are split into two halves. A cell without ';'
                        // that is not "KQ" keeps its raw value and adds nothing to any tally.
                        if (dto.Rows[i][gishoweek].ToString().Trim().Contains(";"))
                        {
                            // Each half must contain a comma, because index [1] of each comma
                            // split is read. A half without a comma throws
                            // IndexOutOfRangeException. Only the first code of each half decides
                            // the outcome.
                            string[] chuqinanz = dto.Rows[i][gishoweek].ToString().Trim().Split(';');
                            string qian = chuqinanz[0];
                            string[] chuqinqian = qian.Split(',');
                            string chuqinqian1 = chuqinqian[0];
                            string chuqinqian2 = chuqinqian[1];
                            string hou = chuqinanz[1];
                            string[] chuqinhou = hou.Split(',');
                            string chuqinhou1 = chuqinhou[0];
                            string chuqinhou2 = chuqinhou[1];
                            // Tally table by first and second code. KQ;KQ adds to ok. KQ;DC adds
                            // to kq. KQ;CD adds 0.5 to hj, and KQ;ZC adds 1 to hj. DC;KQ and DC;DC
                            // add to cj. DC;CD adds 0.5 to hj, and DC;ZC adds 1 to hj. CD;KQ and
                            // CD;DC add 0.5 to hj. CD;CD adds 1 to hj, and CD;ZC adds to kq. ZC
                            // with any second code adds to kq. Any other code leaves the cell and
                            // the tallies unchanged.
                            if (chuqinqian1 == "KQ")
                            {
                                if (chuqinhou1 == "KQ")
                                {
                                    dto.Rows[i][gishoweek] = LanguageHandle.GetWord("Kuang_4");
                                    ok++;
                                }
                                else if (chuqinhou1 == "DC")
                                {
                                    dto.Rows[i][gishoweek] = LanguageHandle.GetWord("Kuang_1");
                                    kq++;
                                }
                                else if (chuqinhou1 == "CD")
                                {
                                    dto.Rows[i][gishoweek] = LanguageHandle.GetWord("Kuang_4");
                                    // Half-day steps make hj fractional. For example, a month with
                                    // one "CD,…;KQ,…" day and one "CD,…;CD,…" day gives hj = 0.5 +
                                    // 1 = 1.5.
                                    hj += 0.5;
                                }
                                else if (chuqinhou1 == "ZC")
                                {
                                    dto.Rows[i][gishoweek] = LanguageHandle.GetWord("Kuang_4");
                                    hj++;
                                }
                            }
                            else if (chuqinqian1 == "DC")
                            {
                                if (chuqinhou1 == "KQ")
                                {
                                    dto.Rows[i][gishoweek] = LanguageHandle.GetWord("Kuang_5");
                                    cj++;
                                }
                                else if (chuqinhou1 == "DC")
                                {
                                    dto.Rows[i][gishoweek] = LanguageHandle.GetWord("Kuang_5");
                                    cj++;
                                }
                                else if (chuqinhou1 == "CD")
                                {
                                    dto.Rows[i][gishoweek] = LanguageHandle.GetWord("Kuang_4");
                                    hj += 0.5;
                                }
                                else if (chuqinhou1 == "ZC")
                                {
                                    dto.Rows[i][gishoweek] = LanguageHandle.GetWord("Kuang_4");
                                    hj++;
                                }
                            }
                            else if (chuqinqian1 == "CD")
                            {
                                if (chuqinhou1 == "KQ")
                                {
                                    dto.Rows[i][gishoweek] = LanguageHandle.GetWord("Kuang_4");
                                    hj += 0.5;
                                }
                                else if (chuqinhou1 == "DC")
                                {
                                    dto.Rows[i][gishoweek] = LanguageHandle.GetWord("Kuang_4");
                                    hj += 0.5;
                                }
                                else if (chuqinhou1 == "CD")
                                {
                                    dto.Rows[i][gishoweek] = LanguageHandle.GetWord("Kuang_4");
                                    hj++;
                                }
                                else if (chuqinhou1 == "ZC")
                                {
                                    dto.Rows[i][gishoweek] = LanguageHandle.GetWord("Kuang_4");
                                    kq++;
                                }
                            }
                            else if (chuqinqian1 == "ZC")
                            {
                                dto.Rows[i][gishoweek] = LanguageHandle.GetWord("Kuang_4");
                                kq++;
                            }
                        }
                    }
                }
                // A row with an empty staff column is skipped only after its day cells have been
                // rewritten, so no statement is executed for it.
                if (dto.Rows[i][LanguageHandle.GetWord("Staff")].ToString().Trim() == "")
                    continue;
                // daysecond is set only for 29-, 30- and 31-day months, and the values it pulls
                // from the row differ by length. Because iDays is fixed for the call, it stays
                // empty for every row of a 28-day month, which selects the shorter final fragment
                // below.
                if (iDays == 30)
                {
                    daysecond = string.Concat(LanguageHandle.GetWord("Kuang_7"), dto.Rows[i][LanguageHandle.GetWord("DangYue")].ToString().Trim(), LanguageHandle.GetWord("DingWei"), dto.Rows[i][LanguageHandle.GetWord("Staff")].ToString().Trim(), LanguageHandle.GetWord("YongHu_1"));
                }
                else if (iDays == 29)
                {
                    daysecond = string.Concat(LanguageHandle.GetWord("KuangOK"), dto.Rows[i][LanguageHandle.GetWord("DangYue")].ToString().Trim(), LanguageHandle.GetWord("YongHu_1"));
                }
                else if (iDays == 31)
                {
                    daysecond = string.Concat(LanguageHandle.GetWord("Kuang_6"), dto.Rows[i][LanguageHandle.GetWord("DangYue")].ToString().Trim(), LanguageHandle.GetWord("DingWei"), dto.Rows[i][LanguageHandle.GetWord("Staff")].ToString().Trim(), LanguageHandle.GetWord("DingWei"), dto.Rows[i][LanguageHandle.GetWord("Lie_27")].ToString().Trim(), LanguageHandle.GetWord("YongHu_1"));
                }
                StringBuilder sb1 = new StringBuilder();
                string b = dto.Rows[i][LanguageHandle.GetWord("Kuang_8")].ToString().Trim();
                // The statement's opening depends on day2. When day2 is empty, a fixed opening is
                // used; otherwise day2 is wrapped between two word-table pieces.
                if (string.IsNullOrEmpty(day2))
                    sb1.Append(LanguageHandle.GetWord("Wu_18"));
                else
                    sb1.Append(LanguageHandle.GetWord("Staff1") + day2 + LanguageHandle.GetWord("Staff2"));
                // Each piece pulls pivot cells by column names that are themselves looked up
                // through LanguageHandle. A change in those words changes which columns are read,
                // and a missing column throws.
                sb1.Append(string.Concat(LanguageHandle.GetWord("Kuang_7"), dto.Rows[i][LanguageHandle.GetWord("Staff")].ToString().Trim(), LanguageHandle.GetWord("DingWei"), dto.Rows[i][LanguageHandle.GetWord("Lie_1")].ToString().Trim(), LanguageHandle.GetWord("Kuang_9")));
                sb1.Append(string.Concat(LanguageHandle.GetWord("Kuang_7"), dto.Rows[i][LanguageHandle.GetWord("Kuang_8")].ToString().Trim(), LanguageHandle.GetWord("DingWei"), dto.Rows[i][LanguageHandle.GetWord("Lie_2")].ToString().Trim(), LanguageHandle.GetWord("Kuang_9")));
                sb1.Append(LanguageHandle.GetWord("Kuang_7") + dto.Rows[i][LanguageHandle.GetWord("Lie_3")].ToString().Trim() + LanguageHandle.GetWord("Kuang_9"));
                sb1.Append(string.Concat(LanguageHandle.GetWord("Kuang_7"), dto.Rows[i][LanguageHandle.GetWord("Lie_4")].ToString().Trim(), LanguageHandle.GetWord("DingWei"), dto.Rows[i][LanguageHandle.GetWord("Lie_5")].ToString().Trim(), LanguageHandle.GetWord("Kuang_9")));
                sb1.Append(string.Concat(LanguageHandle.GetWord("Kuang_7"), dto.Rows[i][LanguageHandle.GetWord("Lie_6")].ToString().Trim(), LanguageHandle.GetWord("DingWei"), dto.Rows[i][LanguageHandle.GetWord("Lie_7")].ToString().Trim(), LanguageHandle.GetWord("Kuang_9")));
                sb1.Append(string.Concat(LanguageHandle.GetWord("Kuang_7"), dto.Rows[i][LanguageHandle.GetWord("Lie_8")].ToString().Trim(), LanguageHandle.GetWord("DingWei"), dto.Rows[i][LanguageHandle.GetWord("Lie_9")].ToString().Trim(), LanguageHandle.GetWord("Kuang_9")));
                sb1.Append(string.Concat(LanguageHandle.GetWord("Kuang_7"), dto.Rows[i][LanguageHandle.GetWord("Lie_10")].ToString().Trim(), LanguageHandle.GetWord("DingWei"), dto.Rows[i][LanguageHandle.GetWord("Lie_11")].ToString().Trim(), LanguageHandle.GetWord("Kuang_9")));
                sb1.Append(string.Concat(LanguageHandle.GetWord("Kuang_7"), dto.Rows[i][LanguageHandle.GetWord("Lie_12")].ToString().Trim(), LanguageHandle.GetWord("DingWei"), dto.Rows[i][LanguageHandle.GetWord("Lie_13")].ToString().Trim(), LanguageHandle.GetWord("Kuang_9")));
                sb1.Append(string.Concat(LanguageHandle.GetWord("Kuang_7"), dto.Rows[i][LanguageHandle.GetWord("Lie_14")].ToString().Trim(), LanguageHandle.GetWord("DingWei"), dto.Rows[i][LanguageHandle.GetWord("Lie_15")].ToString().Trim(), LanguageHandle.GetWord("Kuang_9")));
                sb1.Append(string.Concat(LanguageHandle.GetWord("Kuang_7"), dto.Rows[i][LanguageHandle.GetWord("Lie_16")].ToString().Trim(), LanguageHandle.GetWord("DingWei"), dto.Rows[i][LanguageHandle.GetWord("Lie_17")].ToString().Trim(), LanguageHandle.GetWord("Kuang_9")));
                sb1.Append(string.Concat(LanguageHandle.GetWord("Kuang_7"), dto.Rows[i][LanguageHandle.GetWord("Lie_18")].ToString().Trim(), LanguageHandle.GetWord("DingWei"), dto.Rows[i][LanguageHandle.GetWord("Lie_19")].ToString().Trim(), LanguageHandle.GetWord("Kuang_9")));
                sb1.Append(LanguageHandle.GetWord("Ju_1") + dto.Rows[i][LanguageHandle.GetWord("Lie_20")].ToString().Trim() + LanguageHandle.GetWord("Ju_2"));
                sb1.Append(string.Concat(LanguageHandle.GetWord("Kuang_7"), dto.Rows[i][LanguageHandle.GetWord("Lie_21")].ToString().Trim(), LanguageHandle.GetWord("DingWei"), dto.Rows[i][LanguageHandle.GetWord("Lie_22")].ToString().Trim(), LanguageHandle.GetWord("Kuang_9")));
                sb1.Append(string.Concat(LanguageHandle.GetWord("Kuang_7"), dto.Rows[i][LanguageHandle.GetWord("Lie_23")].ToString().Trim(), LanguageHandle.GetWord("DingWei"), dto.Rows[i][LanguageHandle.GetWord("Lie_24")].ToString().Trim(), LanguageHandle.GetWord("Kuang_9")));
                sb1.Append(string.Concat(LanguageHandle.GetWord("Kuang_7"), dto.Rows[i][LanguageHandle.GetWord("Lie_25")].ToString().Trim(), LanguageHandle.GetWord("DingWei"), dto.Rows[i][LanguageHandle.GetWord("Lie_26")].ToString().Trim(), LanguageHandle.GetWord("Kuang_9")));
                // The closing part carries the tallies in the fixed order kq, cj, hj, cc, jb, ok.
                // When daysecond is non-empty, it is inserted after the name.
                if (string.IsNullOrEmpty(daysecond))
                    sb1.Append(string.Concat(LanguageHandle.GetWord("Kuang_7"), dto.Rows[i]["ID"].ToString().Trim(), LanguageHandle.GetWord("DingWei"), dto.Rows[i]["ChineseName"].ToString().Trim(), LanguageHandle.GetWord("DingWei"), kq.ToString(), LanguageHandle.GetWord("DingWei"), cj, LanguageHandle.GetWord("DingWei"), hj, LanguageHandle.GetWord("DingWei"), cc, LanguageHandle.GetWord("DingWei"), jb, LanguageHandle.GetWord("Ju_3"), ok, LanguageHandle.GetWord("Ju_4")));
                else
                    sb1.Append(string.Concat(LanguageHandle.GetWord("Kuang_7"), dto.Rows[i]["ID"].ToString().Trim(), LanguageHandle.GetWord("DingWei"), dto.Rows[i]["ChineseName"].ToString().Trim(), LanguageHandle.GetWord("Ju_2"), daysecond, LanguageHandle.GetWord("Ju_5"), kq.ToString(), LanguageHandle.GetWord("DingWei"), cj, LanguageHandle.GetWord("DingWei"), hj, LanguageHandle.GetWord("DingWei"), cc, LanguageHandle.GetWord("DingWei"), jb, LanguageHandle.GetWord("Ju_3"), ok, LanguageHandle.GetWord("Ju_4")));
                // Each row's statement runs on its own. A failure in one row throws and stops the
                // rows after it, and TmpTable is then not truncated at the end.
                bool success = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb1.ToString()) > 0;
            }

            // The value from GetWorkDay is spliced directly into the paging query text.
            int movedays = GetWorkDay(DBName);
            string sqlpage = LanguageHandle.GetWord("Select");
            dtpagenum = SQLDBManger.getDbHelper(DBName).Query(sqlpage).Tables[0];
            // The total count returned through the ref parameter is the number of rows from the
            // first query.
            count = dtpagenum.Rows.Count;
            // page is used as a row offset, not a page number. With page 20 and pagesize 10, row
            // numbers 21 to 30 are returned.
            sqlpage = string.Concat(LanguageHandle.GetWord("Select"), movedays, " * FROM TmpTable) AS tb WHERE tb.RowNumber BETWEEN ", page + 1, LanguageHandle.GetWord("Where"), page + pagesize);
            dtpagenum = SQLDBManger.getDbHelper(DBName).Query(sqlpage).Tables[0];
            sb = new StringBuilder();
            // TmpTable is emptied after the page has been read into dtpagenum, so the returned
            // DataTable holds the only copy of the results.
            sb.Append("truncate table TmpTable ");
            bool cleared = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString()) > 0;
            return dtpagenum;
        }
        #endregion
    }
}
