/*
 * Builds SQL text for dealer reports and visit lists, runs it, and returns the result as a
 * DataTable. Every method assembles its query in a StringBuilder from fragments fetched from
 * StringTable by number. Caller values are spliced into that text, after EscapeSqlText wherever
 * the code applies it. The finished text runs on the helper that SQLDBManger.getDbHelper returns
 * for DbName. The two dealer reports pick search conditions from UserId and the instance member
 * BNum, and the visit list runs a preliminary query whose result selects one of three query
 * shapes.
 */
using DBUtility.DBManager;
using System;
using System.Data;
using System.Text;
using Model;
using System.Web;
using Support;

namespace DBUtility.PhoneInterface
{
    public partial class LanriRix : BasePhoneInterface
    {
        /// <summary>
        /// Builds one query from fixed fragments, two search conditions and BTypeID_ and j, each
        /// inserted twice, and returns the table filled by sql_table.
        /// </summary>
        public override DataTable GetDealersBTypeAPTotalReport(string DbName, string STypeID_, string BTypeID_, int j, string UserId)
        {
            DataTable dataTable = new DataTable();
            StringBuilder stringBuilder = new StringBuilder();

            string Searchcondition1 = "";
            string Searchcondition2 = "";
            string Sortcondition = "";
            // Escaped once here, so all three later insertions of BTypeID_ use the escaped text.
            BTypeID_ = EscapeSqlText(BTypeID_);
            // Both this check and the BNum check below write the same pair of values, so a match
            // on either gives the same SQL. With no match, both conditions stay empty and add
            // nothing to their fragments.
            if (UserId == StringTable.GetString2(28461))
            {
                Searchcondition1 = StringTable.GetString2(1389580);
                Searchcondition2 = StringTable.GetString2(392340);
            }
            if (BNum == StringTable.GetString2(13187))
            {
                Searchcondition1 = StringTable.GetString2(1389580);
                Searchcondition2 = StringTable.GetString2(392340);
            }
            stringBuilder.Append(StringTable.GetString2(1392878));
            stringBuilder.Append(StringTable.GetString2(1393050));
            stringBuilder.Append(StringTable.GetString2(1393422));
            stringBuilder.Append(StringTable.GetString2(2628591));
            stringBuilder.Append(StringTable.GetString2(2628961));
            stringBuilder.Append(StringTable.GetString2(1394530) + Searchcondition1 + StringTable.GetString2(2529667));
            // j is concatenated as its decimal text, so 3 becomes "3" in the query.
            stringBuilder.Append(StringTable.GetString2(2529696) + BTypeID_ + StringTable.GetString2(1352015) + j + StringTable.GetString2(2629329));
            stringBuilder.Append(StringTable.GetString2(1394828) + Searchcondition2 + StringTable.GetString2(1394855));
            stringBuilder.Append(StringTable.GetString2(2530001) + BTypeID_ + StringTable.GetString2(1352015) + j + StringTable.GetString2(2530074));
            stringBuilder.Append(StringTable.GetString2(2530137) + BTypeID_ + StringTable.GetString2(2530212) + BTypeID_ + StringTable.GetString2(2530247) + Sortcondition);
            // The freshly created empty dataTable is handed to sql_table, and whatever that call
            // returns is passed straight back.
            return SQLDBManger.getDbHelper(DbName).sql_table(stringBuilder.ToString(), dataTable);
        }
        /// <summary>
        /// Same fragment layout and search-condition choice as GetDealersBTypeAPTotalReport, but
        /// BTypeID_ only shapes the sort clause and j is not inserted.
        /// </summary>
        public override DataTable GetDealersBTypeAPTotalLinearReport(string DbName, string STypeID_, string BTypeID_, int j, string UserId)
        {
            DataTable dataTable = new DataTable();
            StringBuilder stringBuilder = new StringBuilder();

            string Searchcondition1 = "";
            string Searchcondition2 = "";
            string Filtercondition = "";
            string Sortcondition = "";
            // The raw BTypeID_ is compared first. Only the else branch escapes it, because only
            // that branch puts it into the SQL.
            if (BTypeID_ == StringTable.GetString2(28461))
            {
                Sortcondition = StringTable.GetString2(195639);
            }
            else
            {
                Sortcondition = StringTable.GetString2(1392543) + EscapeSqlText(BTypeID_) + StringTable.GetString2(470777);
            }

            if (UserId == StringTable.GetString2(28461))
            {
                Searchcondition1 = StringTable.GetString2(1389580);
                Searchcondition2 = StringTable.GetString2(392340);
            }
            if (BNum == StringTable.GetString2(13187))
            {
                Searchcondition1 = StringTable.GetString2(1389580);
                Searchcondition2 = StringTable.GetString2(392340);
            }
            stringBuilder.Append(StringTable.GetString2(1392878));
            stringBuilder.Append(StringTable.GetString2(1393050));
            stringBuilder.Append(StringTable.GetString2(1393422));
            stringBuilder.Append(StringTable.GetString2(1393792));
            stringBuilder.Append(StringTable.GetString2(1394162));
            stringBuilder.Append(StringTable.GetString2(1394530) + Searchcondition1 + StringTable.GetString2(1394545));
            stringBuilder.Append(StringTable.GetString2(1394570));
            stringBuilder.Append(StringTable.GetString2(1394828) + Searchcondition2 + StringTable.GetString2(1394855));
            stringBuilder.Append(StringTable.GetString2(1394924));
            // Sortcondition and Filtercondition are joined in that order, and Filtercondition is
            // still empty at this point.
            stringBuilder.Append(StringTable.GetString2(1395021) + Sortcondition + Filtercondition + StringTable.GetString2(1395066));
            return SQLDBManger.getDbHelper(DbName).sql_table(stringBuilder.ToString(), dataTable);
        }

        /// <summary>
        /// A preliminary query keyed on LoginID and today's date decides which of three query
        /// shapes is built. Each shape ends with the filter text chosen from ConditionType.
        /// </summary>
        public override DataTable GetWeiBTypeVisitList(string DbName, string LoginID, string ConditionType, string Condition)
        {
            string Condition2 = "";
            StringBuilder strBuild = new StringBuilder();
            DataTable dt = new DataTable();
            // Both values are escaped before any use, so every branch and both queries see the
            // escaped text.
            LoginID = EscapeSqlText(LoginID);
            Condition = EscapeSqlText(Condition);
            // ConditionType is matched against five table strings in order and the first match
            // wins. If none matches, Condition2 stays empty and the final fragment of whichever
            // shape is built gets nothing appended.
            if (ConditionType == StringTable.GetString2(1524131))
            {
                // This branch inserts the same Condition text in four places within one filter.
                // Each of the other branches inserts it once.
                Condition2 = StringTable.GetString2(2629557) + Condition +
                    StringTable.GetString2(2629606) + Condition +
                    StringTable.GetString2(2629657) + Condition +
                    StringTable.GetString2(2629708) + Condition +
                    StringTable.GetString2(1524326);
            }
            else if (ConditionType == StringTable.GetString2(1524341))
            {
                Condition2 = StringTable.GetString2(2629769) + Condition + StringTable.GetString2(103335);
            }
            else if (ConditionType == StringTable.GetString2(249565))
            {
                Condition2 = StringTable.GetString2(2629818) + Condition + StringTable.GetString2(103335);
            }
            else if (ConditionType == StringTable.GetString2(29313))
            {
                Condition2 = StringTable.GetString2(2629871) + Condition + StringTable.GetString2(103335);
            }
            else if (ConditionType == StringTable.GetString2(1524503))
            {
                Condition2 = StringTable.GetString2(2629924) + Condition + StringTable.GetString2(103335);
            }

            // The current date is formatted twice with the same format string and placed around
            // fragments, with LoginID closing the query.
            string sql = StringTable.GetString2(2629985) + DateTime.Now.ToString(StringTable.GetString2(95115)) +
                StringTable.GetString2(2630125) + DateTime.Now.ToString(StringTable.GetString2(95115)) +
                StringTable.GetString2(1524764) + LoginID + StringTable.GetString2(1524805);
            // Only the first table of the returned set is read.
            DataTable dt_Number = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            // There are three outcomes: no rows, a first cell that is non-empty, or a first cell
            // that is empty.
            if (dt_Number.Rows.Count > 0)
            {
                // DBNull.ToString returns an empty string, so a NULL first cell takes the else
                // branch just as an empty string does.
                if (dt_Number.Rows[0][0].ToString() != "")
                {
                    strBuild.Append(StringTable.GetString2(2630188));
                    strBuild.Append(StringTable.GetString2(2630948));
                    // LoginID and two formatted copies of today's date are spliced into one
                    // fragment. Each shape repeats this pattern with its own fragments.
                    strBuild.Append(StringTable.GetString2(1528971) + LoginID + StringTable.GetString2(1525989) +
                        DateTime.Now.ToString(StringTable.GetString2(95115)) + StringTable.GetString2(2631130) +
                        DateTime.Now.ToString(StringTable.GetString2(95115)) + StringTable.GetString2(4510));
                    strBuild.Append(StringTable.GetString2(2631173) + DateTime.Now.ToString(StringTable.GetString2(95115)) +
                        StringTable.GetString2(2630125) + DateTime.Now.ToString(StringTable.GetString2(95115)) +
                        StringTable.GetString2(1526224));
                    strBuild.Append(StringTable.GetString2(2631363) + LoginID + StringTable.GetString2(1741379));
                    strBuild.Append(StringTable.GetString2(2631392));
                    strBuild.Append(StringTable.GetString2(1529447));
                    strBuild.Append(StringTable.GetString2(2631838));
                    strBuild.Append(StringTable.GetString2(1529716));
                    strBuild.Append(StringTable.GetString2(2632028) + Condition2);
                    strBuild.Append(StringTable.GetString2(2632111));
                }
                else
                {
                    // This is the shape for a row whose first cell is empty. It has the same
                    // LoginID and date insertions and ends with Condition2.
                    strBuild.Append(StringTable.GetString2(2632585));
                    strBuild.Append(StringTable.GetString2(2630948));
                    strBuild.Append(StringTable.GetString2(1528971) + LoginID + StringTable.GetString2(1525989) +
                        DateTime.Now.ToString(StringTable.GetString2(95115)) + StringTable.GetString2(2633343) +
                        DateTime.Now.ToString(StringTable.GetString2(95115)) + StringTable.GetString2(4510));
                    strBuild.Append(StringTable.GetString2(2633384));
                    strBuild.Append(StringTable.GetString2(2633718));
                    strBuild.Append(StringTable.GetString2(2633801));
                    strBuild.Append(StringTable.GetString2(2633989));
                    strBuild.Append(StringTable.GetString2(2634273) + Condition2);
                    strBuild.Append(StringTable.GetString2(2634360));
                }
            }
            else
            {
                // This is the shape used when the preliminary query returns no rows at all.
                strBuild.Append(StringTable.GetString2(2634834));
                strBuild.Append(StringTable.GetString2(2635306));
                strBuild.Append(StringTable.GetString2(1746347) + LoginID + StringTable.GetString2(1525989) +
                    DateTime.Now.ToString(StringTable.GetString2(95115)) + StringTable.GetString2(1525950) +
                    DateTime.Now.ToString(StringTable.GetString2(95115)) + StringTable.GetString2(4510));
                strBuild.Append(StringTable.GetString2(2635520));
                strBuild.Append(StringTable.GetString2(1746829));
                strBuild.Append(StringTable.GetString2(2635886));
                strBuild.Append(StringTable.GetString2(1527056));
                strBuild.Append(StringTable.GetString2(2636074) + Condition2);
                strBuild.Append(StringTable.GetString2(2636161));
            }
            
            // The chosen shape, with Condition2 appended near its end, runs as one statement.
            return SQLDBManger.getDbHelper(DbName).sql_table(strBuild.ToString(), dt);
        }

        /// <summary>
        /// Builds a single query for one Btypeid over a date range. BeginDate and EndDate are
        /// inserted as the caller's text and are not parsed as dates here.
        /// </summary>
        public override DataTable GetBaiFangSaleReport(string DbName, string Btypeid, string BeginDate,string EndDate)
        {
            StringBuilder Sql = new StringBuilder();
            DataTable ret = new DataTable();
            // All three inputs are escaped before the string is built.
            Btypeid = EscapeSqlText(Btypeid);
            BeginDate = EscapeSqlText(BeginDate);
            EndDate = EscapeSqlText(EndDate);
            Sql.Append(StringTable.GetString2(2636635));
            Sql.Append(StringTable.GetString2(2637027));
            Sql.Append(StringTable.GetString2(2637233));
            Sql.Append(StringTable.GetString2(2637332));
            Sql.Append(StringTable.GetString2(2637516));
            Sql.Append(StringTable.GetString2(2637712));
            // Btypeid, BeginDate and EndDate go into a single fragment in that order, each between
            // its own table strings.
            Sql.Append(StringTable.GetString2(2637916) + Btypeid + StringTable.GetString2(1748997) + BeginDate +
                StringTable.GetString2(1749032) + EndDate + StringTable.GetString2(151433));
            Sql.Append(StringTable.GetString2(2637987));
            Sql.Append(StringTable.GetString2(2638167));
            // Runs the assembled text through sql_table with the empty table and returns its
            // result.
            return SQLDBManger.getDbHelper(DbName).sql_table(Sql.ToString(), ret);
        }
    }
}
