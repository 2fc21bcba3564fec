/*
 * Builds and runs two sales reports against a database picked by name. Each method appends
 * string-table fragments to a StringBuilder and splices in caller values through EscapeSqlLiteral.
 * It then passes the finished text and an empty DataTable to the helper that
 * SQLDBManger.getDbHelper(DbName) returns. The detail report first calls getUserPower, which can
 * rewrite the rights values by ref, and its branches then choose which restriction fragments enter
 * the statement. The total report uses only a date range, repeated across many fragments.
 */
using System.Linq;
using System.Text;
using System.Data;
using DBUtility.DBManager;
using ICSharpCode.SharpZipLib.Zip;
using Support;

namespace DBUtility.PhoneInterface
{
    public partial class SqlPhoneInterface:BasePhoneInterface
    {
        public override DataTable GetSaleDetailReport(string DbName, string SortID, string STypeID_, string BeginDate, string EndDate, string KTypeID_, string PTypeID_, string ETypeID, string BTypeID_, string UserId, string PNum, string BNum, string ENum, int NotZreo)
        {
            // getUserPower updates PNum, BNum and ENum by ref, and also the KNum, ANum and SNum
            // members of this class. The branches below read the updated PNum, BNum and ENum, so
            // this call must run before them.
            getUserPower(DbName, UserId, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);

            DataTable dt = new DataTable();
            StringBuilder strSql = new StringBuilder();

            string strsql1 = "";
            string strsql2 = "";
            string strsql3 = "";

            string strScID, strBrand2;
            string strBrand = "";
            string strTypeId2;
            string strTypeId = "";
            // When UserId equals a fixed table value, every restriction fragment takes its
            // unrestricted form and the rights values are ignored. Otherwise PNum, BNum and ENum
            // are each compared on their own with the same table entry, so each rights value
            // switches its own filters.
            if (UserId == StringTable.GetString2(28461))
            {
                strScID = StringTable.GetString2(1384011);
                strBrand = StringTable.GetString2(1384030);
                strTypeId = StringTable.GetString2(1384069);
                strBrand2 = StringTable.GetString2(195639);
                strTypeId2 = "";
            }
            else
            {
                if (PNum == StringTable.GetString2(13187))
                {
                    strScID = StringTable.GetString2(1384011);
                    strBrand = StringTable.GetString2(1384030);
                    strTypeId = StringTable.GetString2(1384069);
                }
                else
                {
                    // UserId is escaped before it sits between two fixed fragments, so a quote in
                    // the ID cannot end the literal early.
                    strScID = StringTable.GetString2(1349101) + EscapeSqlLiteral(UserId) + StringTable.GetString2(75);
                    strBrand = StringTable.GetString2(1384106);
                    strTypeId = StringTable.GetString2(1384147);
                }
                if (BNum == StringTable.GetString2(13187))
                {
                    strBrand2 = StringTable.GetString2(195639);
                    strTypeId2 = "";
                }
                else
                {
                    // strBrand2 and strTypeId2 are later appended right after strBrand and
                    // strTypeId. The two branches here therefore choose the suffix of a combined
                    // fragment.
                    strBrand2 = StringTable.GetString2(1384184) + EscapeSqlLiteral(UserId) + StringTable.GetString2(3548);
                    strTypeId2 = StringTable.GetString2(2030845);
                }
                // When ENum matches, strsql2 and strsql3 stay empty, and the later appends that
                // use them add only their fixed fragments.
                if (ENum == StringTable.GetString2(13187))
                {
                }
                else
                {
                    strsql2 = StringTable.GetString2(2833589);
                    strsql3 = StringTable.GetString2(2833700) + EscapeSqlLiteral(UserId) + StringTable.GetString2(3548);
                }
            }

            // Order matters: the fragments join into one statement text in exactly this sequence.
            // strScID, strsql2 and strsql3 land in the middle, and the date and type-ID filters
            // follow.
            strSql.Append(StringTable.GetString2(2833737));
            strSql.Append(StringTable.GetString2(2783725));
            strSql.Append(StringTable.GetString2(2783879) + strScID);
            strSql.Append(StringTable.GetString2(2783996));
            strSql.Append(StringTable.GetString2(2784354));
            strSql.Append(StringTable.GetString2(1386536));
            strSql.Append(StringTable.GetString2(2841490));
            strSql.Append(StringTable.GetString2(2841868));
            strSql.Append(StringTable.GetString2(2785254) + strsql2);
            strSql.Append(StringTable.GetString2(2842250));
            strSql.Append(StringTable.GetString2(2785580) + strsql3);
            strSql.Append(StringTable.GetString2(2785701));
            // The escaped BeginDate and EndDate, and then the four type IDs, are each wrapped
            // between fixed fragments.
            strSql.Append(StringTable.GetString2(1388528) + EscapeSqlLiteral(BeginDate) + StringTable.GetString2(1388567) + EscapeSqlLiteral(EndDate) + StringTable.GetString2(3548));
            strSql.Append(StringTable.GetString2(1388606) + EscapeSqlLiteral(PTypeID_) + StringTable.GetString2(1388647) + EscapeSqlLiteral(BTypeID_) + StringTable.GetString2(1388700));
            strSql.Append(StringTable.GetString2(2785883) + EscapeSqlLiteral(KTypeID_) + StringTable.GetString2(2785926) + EscapeSqlLiteral(ETypeID) + StringTable.GetString2(1388700));
            strSql.Append(StringTable.GetString2(1388831) + strBrand + strBrand2);
            // This closing append joins both type-ID fragments, another fixed fragment, strsql1
            // and a final fragment. strsql1 is empty on every path in this method.
            strSql.Append(StringTable.GetString2(392340) + strTypeId + strTypeId2 + StringTable.GetString2(195639) + strsql1 + StringTable.GetString2(1485928));

            // The helper is chosen by DbName, and sql_table runs the assembled text, receiving dt
            // alongside it and returning a DataTable.
            return SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);

        }


        /// <summary>
        /// Builds one statement in which the same date range is spliced into nine fragments,
        /// separated by fixed joining fragments, and returns the table from the helper for DbName.
        /// </summary>
        public override DataTable GetSaleTotalReport(string DbName, string stypeid, string BeginDate, string EndDate)
        {
            DataTable dt = new System.Data.DataTable();
            // The dates are escaped once and written back into the parameters, so all nine later
            // splices reuse the escaped values.
            BeginDate = EscapeSqlLiteral(BeginDate);
            EndDate = EscapeSqlLiteral(EndDate);

            StringBuilder strSql = new System.Text.StringBuilder();

            strSql.Append(StringTable.GetString2(2842504));
            strSql.Append(StringTable.GetString2(2842682));
            strSql.Append(StringTable.GetString2(2842822));
            strSql.Append(StringTable.GetString2(2842988));
            strSql.Append(StringTable.GetString2(2843126));
            strSql.Append(StringTable.GetString2(2843294));
            strSql.Append(StringTable.GetString2(2843480));
            strSql.Append(StringTable.GetString2(2843764));
            strSql.Append(StringTable.GetString2(2844056));
            strSql.Append(StringTable.GetString2(2844296));
            // First of nine splices of the same pair. Each places BeginDate and EndDate around the
            // same middle fragment but uses one of two closing fragments.
            strSql.Append(StringTable.GetString2(2685692) + BeginDate + StringTable.GetString2(1243667) + EndDate + StringTable.GetString2(151433));
            strSql.Append(StringTable.GetString2(2844371));
            // From here, fixed joining fragments alternate with dated fragments. Removing or
            // reordering any of them changes how the pieces join into one statement.
            strSql.Append(StringTable.GetString2(1492277));
            strSql.Append(StringTable.GetString2(2844456) + BeginDate + StringTable.GetString2(1243667) + EndDate + StringTable.GetString2(151433));
            strSql.Append(StringTable.GetString2(1492614));
            strSql.Append(StringTable.GetString2(2844692) + BeginDate + StringTable.GetString2(1243667) + EndDate + StringTable.GetString2(4510));
            strSql.Append(StringTable.GetString2(1492614));
            strSql.Append(StringTable.GetString2(2844924) + BeginDate + StringTable.GetString2(1243667) + EndDate + StringTable.GetString2(151433));
            strSql.Append(StringTable.GetString2(1492614));
            strSql.Append(StringTable.GetString2(2845160) + BeginDate + StringTable.GetString2(1243667) + EndDate + StringTable.GetString2(151433));
            strSql.Append(StringTable.GetString2(1492614));
            strSql.Append(StringTable.GetString2(2845390) + BeginDate + StringTable.GetString2(1243667) + EndDate + StringTable.GetString2(4510));
            strSql.Append(StringTable.GetString2(1493579));
            strSql.Append(StringTable.GetString2(1493610));
            strSql.Append(StringTable.GetString2(2845622) + BeginDate + StringTable.GetString2(1243667) + EndDate + StringTable.GetString2(4510));
            strSql.Append(StringTable.GetString2(1493923));
            strSql.Append(StringTable.GetString2(2845856) + BeginDate + StringTable.GetString2(1243667) + EndDate + StringTable.GetString2(4510));
            strSql.Append(StringTable.GetString2(1493923));
            strSql.Append(StringTable.GetString2(2846092) + BeginDate + StringTable.GetString2(1243667) + EndDate + StringTable.GetString2(4510));
            strSql.Append(StringTable.GetString2(1494420));
            // As in the detail report, the helper for DbName runs the text, receiving dt alongside
            // it and returning a DataTable.
            return SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);

        }
    }
}
