/*
 * Rebuilds a monthly attendance summary in LingQianTable and returns one page of it. It reads the
 * highest-ID WQHB001 row for each ke_hao under the month and employee filters, pivots the result
 * with GetCrossTable, and blanks the summary columns of every existing LingQianTable row. It then
 * classifies each day up to today for every pivoted row, adds up six counters, and inserts one
 * summary row for each record whose Fc2 is non-empty. The number of days in the month sets the
 * flag loop, the extra date29 to date31 insert columns and their values, and these three must stay
 * in step. The total row count comes back through count and the requested page through the return
 * value.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using DBUtility;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.SQLite;
using System.Data.SqlClient;
using DBUtility.DBManager;


namespace DBUtility.WEBEditionName
{
    public partial class WebEditionRepository : BaseWEBEditionName
    {
        /// <summary>
        /// Turns any value into a single-quoted SQL text literal by applying Convert.ToString,
        /// trimming, then doubling each quote, so O'Neil becomes 'O''Neil'. Every day value, name
        /// and ke_hao in the insert goes through it.
        /// </summary>
        private static string QuoteSqlText(object value)
        {
            return "'" + Convert.ToString(value).Trim().Replace("'", "''") + "'";
        }
       
        /// <summary>
        /// 获取考勤结算-月
        /// </summary>
        /// <param name="month">月份</param>
        /// <param name="employeeid">员工编号</param>
        /// <param name="pagesize">每页数量</param>
        /// <param name="page">当前页</param>
        /// <param name="count">总数</param>
        /// <returns></returns>
        public override DataTable GetKaoQianCountList(String month, String employeeid, Int32 pagesize, Int32 page, ref Int32 count,String DBName)
        {
            DataTable dt = new DataTable();
            DataTable dtnew = new DataTable();
            String dayflag1 = "";
            String dayflag2 = "";
            String dayflag3 = "";
            String dayflag4="";
            string dayvalues = "";
            string employeeidsql = "";
            string monthsql = "";
            string sql5 = "";
            if (!string.IsNullOrEmpty(employeeid))
            {
                // Quotes are doubled here as in QuoteSqlText, but the value is not trimmed. The
                // clause is appended after the subquery's where, so it needs the leading "and".
                employeeidsql = " and Employee_ID='" + employeeid.Replace("'", "''") + "'";
            }
            if (!string.IsNullOrEmpty(month))
            {
                monthsql = " and ke_quan_yue='" + month.Replace("'", "''") + "'";
            }
            // Split and int.Parse run whatever the emptiness check above found. month must
            // therefore be a year and a month joined by '-', or this line and the next two throw.
            var mm = month.ToString().Split('-');
            int year = int.Parse(mm[0]);
            int m = int.Parse(mm[1]);

            // Uses the current UI culture's calendar. With a Gregorian calendar a leap February
            // gives 29, so dayflag3 becomes DATE29. A 28-day month matches no branch and leaves
            // every dayflag empty.
            int days = System.Threading.Thread.CurrentThread.CurrentUICulture.Calendar.GetDaysInMonth(year, m);
            // The dayflag fields only matter through dayflag3, which names the extra date
            // columns used in the insert.
            if (days == 30)
            {
                dayflag1 = "DATE31";
                dayflag2 = "DATE30";
                dayflag3 = "DATE29,DATE30";
                dayflag4 = "DATE29";
            }
            else if (days == 29)
            {
                dayflag1 = "DATE31";
                dayflag2 = "DATE30";
                dayflag3 = "DATE29";
                dayflag4 = "DATE28";
            }
            else if (days == 31)
            {
                dayflag1 = "DATE30";
                dayflag2 = "DATE31";
                dayflag3 = "DATE29,DATE30,DATE31";
                dayflag4 = "DATE28";
            }
            StringBuilder builder11 = new StringBuilder();

            // The subquery keeps, for each ke_hao, the row with the largest ID. The month and
            // employee clauses then filter those rows, so a ke_hao whose largest-ID row belongs to
            // another month is dropped rather than replaced.
            builder11.Append(" select * FROM  WQHB001  where ID IN(select max(\"ID\") FROM WQHB001 Group BY ke_hao) ");
            builder11.Append(monthsql);
            builder11.Append(employeeidsql);
            //返回table
            dt = SQLDBManger.getDbHelper(DBName).Query(builder11.ToString()).Tables[0];
           
                // Later code reads the columns Fc2 and ke_hao and the two-digit day columns "01"
                // up to the month's last day from this pivoted table, so the pivot must provide
                // all of them.
                dtnew = GetCrossTable(dt,Default.Fskehao, Default.Fdefaultemployeenum,Default.Fdefaultname);
            // Looks in sqlite_master for a LingQianTable whose stored create statement mentions
            // totalcostflag. When the helper answers "0" the column is added, because the update
            // below sets totalcostflag.
            sql5 = " select name from sqlite_master where type = 'table' and name = 'LingQianTable' and sql like '%totalcostflag%' ";
            string a = SQLDBManger.getDbHelper(DBName).sqltoname(sql5, 0);
            if (a == "0")
            {
                StringBuilder sb = new StringBuilder();
                sb = new StringBuilder();
                sb.Append(" alter table  LingQianTable add  totalcostflag char  ");
                bool b = SQLDBManger.getDbHelper(DBName).ExecuteSql(sb.ToString()) > 0;
            }
            StringBuilder builder12 = new StringBuilder();
            builder12 = new StringBuilder();
            // The where 1=1 clause empties the summary and flag columns of every existing row. No
            // rows are deleted, and the inserts below add new rows beside them.
            builder12.Append(" update  LingQianTable set ");

            builder12.Append(" totalcost =''," +
            "gongshi =''," +
            "daycost =''," +
            "chushi =''," +
            "leixing =''," +
            "cardreplacecount =''," +
            "monthbuka =''," +
            "money = '',");
           
           
                // Flag columns are cleared only from date1flag up to the month's day count, so in
                // a 30-day month date31flag keeps its old value.
                for (int i = 1; i <= days; ++i)
                {

                    builder12.Append(@"date" + i + @"flag ='' ,");
                }

            builder12.Append(" OTCJfive = '', OTCJfix = '', OTCJten= '', OTCJtwo ='', QJbs = '', QJsj = '', QQ = '', QQEC = '', QQNS = '', QQP = '', QQS = '',totalcostflag='' ,ke_quan_yue =''  where 1=1 ");

            int i1 = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(builder12.ToString());
            string money = "";
            string lingqianbzjrs = "";
            string querySql = "select * from D008";
            DataTable dtt = SQLDBManger.getDbHelper(DBName).Query(querySql).Tables[0];
            if (dtt.Rows.Count > 0)
            {

                 money = dtt.Rows[0]["F08"].ToString();
                lingqianbzjrs = dtt.Rows[0]["F09"].ToString();
                


            }

            for (int i = 0; i < dtnew.Rows.Count; i++)
            {

                // Each counter is reset for every pivoted row. In insert order, qqcqqueqiancount
                // goes to QQ, chichicount to QQEC, queqiancount to QQNS, posmongenjiacount to QQP,
                // jiabancount to QQS and qqueqiancount to QJbs. The two int counters written to
                // QQP and QQS are never incremented, so they insert as '0'.
                double qqueqiancount = 0;
                double qqcqqueqiancount = 0;
                int chichicount = 0;
                int posmongenjiacount = 0;
                int jiabancount = 0;
                double queqiancount = 0;

                for (int j = 1; j <= days; j++)
                {
                    // Zero-pads the day so that day 5 becomes "05". This key names the pivot
                    // column and also completes the date passed to ifdatecount.
                    string str123 = "";
                    if (j < 10)
                    {
                        str123 = "0" + j;
                    }
                    else
                    {
                        str123 = j.ToString();
                     
                    }
                    // A day is handled only when the string that ifdatecount returns for that date
                    // does not contain the day key. Otherwise the cell keeps its pivoted value, is
                    // not counted and is not cleared.
                    if (!ifdatecount(month + "-" + str123, DBName).Contains(str123))
                    {
                          

                    // Only days up to today are classified; later days are blanked.
                    if (new DateTime(year, m, j) <= DateTime.Today)
                    {

                        // An empty cell on a day up to today counts as one full day in
                        // queqiancount and is marked with Fdefaultnamefive.
                        if (dtnew.Rows[i][str123].ToString().Trim().Equals(""))
                        {

                            dtnew.Rows[i][str123] = Default.Fdefaultnamefive;
                            queqiancount = queqiancount + 1;

                        }
                        else if (dtnew.Rows[i][str123].ToString().Trim().Contains(Default.Fdefaultval))//含“；”则为包含
                        {
                            // The cell is split on ';', and the first two parts are each split on
                            // ','. Only the token before each part's first comma is compared. The
                            // cell needs at least two parts, each holding a comma, or an
                            // IndexOutOfRangeException follows.
                            var dts = dtnew.Rows[i][str123].ToString().Trim().Split(';');
                            var dt0 = dts[0].Split(',');
                            var dt10 = dt0[0];
                            var dt01 = dt0[1];
                            var dt1s = dts[1].Split(',');
                            var dt1t = dt1s[0];
                            var dt1s1 = dt1s[1];
                            // Chooses by the pair of first and second tokens. For example, Fskehao
                            // followed by Fdefaultname marks the cell Fdefaultnamefour and adds 1
                            // to the QQ counter. A pair outside the listed tokens leaves the cell
                            // and every counter unchanged.
                            if (dt10.Equals(Default.Fskehao))
                            {

                                if (dt1t.Equals(Default.Fskehao))
                                {

                                    dtnew.Rows[i][str123] = Default.Fdefaultnametwo;

                                    qqueqiancount = qqueqiancount + 1;
                                }
                                else if (dt1t.Equals(Default.Fdefaultname))
                                {

                                    dtnew.Rows[i][str123] = Default.Fdefaultnamefour;

                                    qqcqqueqiancount = qqcqqueqiancount + 1;
                                }
                                else if (dt1t.Equals(Default.Fdefaultnamethree))
                                {

                                    // When just one of the two tokens is Fdefaultnamethree the day
                                    // counts as half, so Fskehao followed by Fdefaultnamethree
                                    // adds 0.5 to queqiancount. When both tokens are
                                    // Fdefaultnamethree, a full 1 is added further down.
                                    dtnew.Rows[i][str123] = Default.Fdefaultnamefive;
                                    queqiancount = queqiancount + 0.5;

                                }
                                else if (dt1t.Equals(Default.Fdefaultnamefive))
                                {

                                    dtnew.Rows[i][str123] = Default.Fdefaultnamefive;

                                    queqiancount = queqiancount + 1;
                                }
                            }
                            else if (dt10.Equals(Default.Fdefaultname))
                            {
                               

                                if (dt1t.Equals(Default.Fskehao))
                                {

                                    // When the first token is Fdefaultname, a second token of
                                    // either Fskehao or Fdefaultname gives the same result:
                                    // Fdefaultnamesix and one more in chichicount, which is
                                    // written to QQEC.
                                    dtnew.Rows[i][str123] = Default.Fdefaultnamesix;

                                    chichicount = chichicount + 1;
                                }
                                else if (dt1t.Equals(Default.Fdefaultname))
                                {
                                    dtnew.Rows[i][str123] = Default.Fdefaultnamesix;

                                    chichicount = chichicount + 1;
                                }
                                else if (dt1t.Equals(Default.Fdefaultnamethree))
                                {
                                    dtnew.Rows[i][str123] = Default.Fdefaultnamefive;
                                    queqiancount = queqiancount + 0.5;

                                }
                                else if (dt1t.Equals(Default.Fdefaultnamefive))
                                {

                                    dtnew.Rows[i][str123] = Default.Fdefaultnamefive;
                                    queqiancount = queqiancount + 1;
                                }
                            }
                            else if (dt10.Equals(Default.Fdefaultnamethree))
                            {


                                if (dt1t.Equals(Default.Fskehao))
                                {
                                    dtnew.Rows[i][str123] = Default.Fdefaultnamefive;

                                    queqiancount = queqiancount + 0.5;

                                }
                                else if (dt1t.Equals(Default.Fdefaultname))
                                {
                                    dtnew.Rows[i][str123] = Default.Fdefaultnamefive;

                                    queqiancount = queqiancount + 0.5;
                                }
                                else if (dt1t.Equals(Default.Fdefaultnamethree))
                                {
                                    dtnew.Rows[i][str123] = Default.Fdefaultnamefive;
                                    queqiancount = queqiancount + 1;

                                }
                                else if (dt1t.Equals(Default.Fdefaultnamefive))
                                {

                                    // Fdefaultnamethree followed by Fdefaultnamefive is counted in
                                    // qqcqqueqiancount, not queqiancount. The same happens below
                                    // when the first token is Fdefaultnamefive, whatever the
                                    // second token is.
                                    dtnew.Rows[i][str123] = Default.Fdefaultnamefive;
                                    qqcqqueqiancount = qqcqqueqiancount + 1;
                                }
                            }
                            else if (dt10.Equals(Default.Fdefaultnamefive))
                            {
                                dtnew.Rows[i][str123] = Default.Fdefaultnamefive;

                                qqcqqueqiancount = qqcqqueqiancount + 1;
                            }
                        }
                    }
                    else
                    {
                        // Days after today are cleared, so they are inserted as empty strings.
                        dtnew.Rows[i][str123] = "";
                    }
                    }

                }

              
                // Only rows with a non-empty Fc2, which fills the name column, produce an insert.
                // Their counters are discarded otherwise.
                if (!dtnew.Rows[i]["Fc2"].ToString().Trim().Equals(""))
                {
                    // Days 29 to 31 are quoted separately because the insert column list is fixed
                    // up to date28 and extended by dayflag3 only. For a 30 or 31 day month
                    // dayvalues holds two or three values, and dayflag3 adds as many columns, so the
                    // counts must stay aligned with the column list.
                    if (days == 30)
                    {
                        dayvalues = QuoteSqlText(dtnew.Rows[i]["29"]) + "," + QuoteSqlText(dtnew.Rows[i]["30"]);
                    }
                    else if (days == 29)
                    {
                        dayvalues = QuoteSqlText(dtnew.Rows[i]["29"]);
                    }
                    else if (days == 31)
                    {
                        dayvalues = QuoteSqlText(dtnew.Rows[i]["29"]) + "," + QuoteSqlText(dtnew.Rows[i]["30"]) + "," + QuoteSqlText(dtnew.Rows[i]["31"]);
                    }

                    StringBuilder builder13 = new StringBuilder();
                    var jdh = dtnew.Rows[i]["ke_hao"].ToString().Trim();
                    // dayflag3 is empty only for a 28-day month. This check and the dayvalues
                    // check below keep column and value counts equal: 36 columns for 28 days and
                    // 39 for 31 days.
                    if (string.IsNullOrEmpty(dayflag3))
                    {
                        builder13.Append(@" insert into LingQianTable(name,date1,ke_hao,date2,date3,date4,date5,date6,date7,date8,date9,date10,date11,date12,date13,date14,date15,date16,date17,date18,date19,date20,date21,date22,date23,date24,date25,date26,date27,date28,QQ,QQEC,QQNS,QQP,QQS,QJbs)values(");
                    }
                    else
                    {
                        builder13.Append(@" insert into LingQianTable(name,date1,ke_hao,date2,date3,date4,date5,date6,date7,date8,date9,date10,date11,date12,date13,date14,date15,date16,date17,date18,date19,date20,date21,date22,date23,date24,date25,date26,date27,date28," + dayflag3 + ",QQ,QQEC,QQNS,QQP,QQS,QJbs)values(");
                    }
                    // Values follow the interleaved column order of name, date1, ke_hao, date2, so
                    // the sequence is Fc2, "01", ke_hao, "02".
                    builder13.Append(QuoteSqlText(dtnew.Rows[i]["Fc2"]) + "," + QuoteSqlText(dtnew.Rows[i]["01"]) + ",");
                    builder13.Append(QuoteSqlText(dtnew.Rows[i]["ke_hao"]) + "," + QuoteSqlText(dtnew.Rows[i]["02"]) + ",");
                    builder13.Append(QuoteSqlText(dtnew.Rows[i]["03"]) + ",");
                    builder13.Append(QuoteSqlText(dtnew.Rows[i]["04"]) + "," + QuoteSqlText(dtnew.Rows[i]["05"]) + ",");
                    builder13.Append(QuoteSqlText(dtnew.Rows[i]["06"]) + "," + QuoteSqlText(dtnew.Rows[i]["07"]) + ",");
                    builder13.Append(QuoteSqlText(dtnew.Rows[i]["08"]) + "," + QuoteSqlText(dtnew.Rows[i]["09"]) + ",");
                    builder13.Append(QuoteSqlText(dtnew.Rows[i]["10"]) + "," + QuoteSqlText(dtnew.Rows[i]["11"]) + ",");
                    builder13.Append(QuoteSqlText(dtnew.Rows[i]["12"]) + "," + QuoteSqlText(dtnew.Rows[i]["13"]) + ",");
                    builder13.Append(QuoteSqlText(dtnew.Rows[i]["14"]) + "," + QuoteSqlText(dtnew.Rows[i]["15"]) + ",");
                    builder13.Append(QuoteSqlText(dtnew.Rows[i]["16"]) + "," + QuoteSqlText(dtnew.Rows[i]["17"]) + ",");
                    builder13.Append(QuoteSqlText(dtnew.Rows[i]["18"]) + "," + QuoteSqlText(dtnew.Rows[i]["19"]) + ",");
                    builder13.Append(QuoteSqlText(dtnew.Rows[i]["20"]) + ",");
                    builder13.Append(QuoteSqlText(dtnew.Rows[i]["21"]) + "," + QuoteSqlText(dtnew.Rows[i]["22"]) + ",");
                    builder13.Append(QuoteSqlText(dtnew.Rows[i]["23"]) + "," + QuoteSqlText(dtnew.Rows[i]["24"]) + ",");
                    builder13.Append(QuoteSqlText(dtnew.Rows[i]["25"]) + "," + QuoteSqlText(dtnew.Rows[i]["26"]) + ",");
                    if (string.IsNullOrEmpty(dayvalues))
                    {
                        // The counters are put inside quotes directly rather than through
                        // QuoteSqlText. queqiancount is a double, so half days appear as, for
                        // example, 2.5 through its ToString.
                        builder13.Append(QuoteSqlText(dtnew.Rows[i]["27"]) + "," + QuoteSqlText(dtnew.Rows[i]["28"]) + ",'" + qqcqqueqiancount.ToString() + "','" + chichicount + "','" + queqiancount + "','" + posmongenjiacount + "','" + jiabancount + "','" + qqueqiancount + "')");
                    }
                    else
                    {
                        builder13.Append(QuoteSqlText(dtnew.Rows[i]["27"]) + "," + QuoteSqlText(dtnew.Rows[i]["28"]) + "," + dayvalues + ",'" + qqcqqueqiancount.ToString() + "','" + chichicount + "','" + queqiancount + "','" + posmongenjiacount + "','" + jiabancount + "','" + qqueqiancount + "')");
                    }
                    bool bb = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(builder13.ToString()) > 0;


                      

                }



            }

            int workday = this.GetWorkDay(DBName);

            string sqlFrist1 = @"select * from LingQianTable";
            dtt = SQLDBManger.getDbHelper(DBName).Query(sqlFrist1).Tables[0];
            // count covers every row now in LingQianTable: this run's inserts plus the older rows
            // that the update above blanked.
            count = dtt.Rows.Count;
            // The page window starts at page + 1 and ends at page + pagesize, so page is
            // a row offset rather than a page number; with page 20 and pagesize 10 it
            // returns rows 21 to 30 ordered by ke_hao.
            sqlFrist1 = @"select * from(SELECT LingQianTable.*, row_number() over(Order By LingQianTable.ke_hao asc) as rowNumber 
	 FROM LingQianTable ) as t where t.rowNumber between " + (page + 1) + @"
                and " + (page + pagesize);
            dtt = SQLDBManger.getDbHelper(DBName).Query(sqlFrist1).Tables[0];
            StringBuilder builder14 = new StringBuilder();
            // Adds totalcostflag again, this time with no sqlite_master check, and only after the
            // page has been read.
            builder14.Append(" alter table  LingQianTable add  totalcostflag char  ");
            bool b1 = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(builder14.ToString()) > 0;


            // The page comes from the windowed query, so each row carries the LingQianTable
            // columns plus rowNumber.
            return dtt;
          
        }
    }
}
