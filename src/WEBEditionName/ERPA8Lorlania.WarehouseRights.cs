/*
 * Reads and updates per-user warehouse rights through the database helper chosen by DBName. The
 * read method builds one SQL statement from StringTable fragments and runs it. It picks among four
 * statement shapes by the user id and, for other users, by a value looked up for that user, then
 * returns the first result table. The write method passes its inputs as SqlParameters to a stored
 * procedure and turns the helper's boolean result into 1 or 0.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using DBUtility.DBManager;
using Support;

namespace DBUtility.WEBEditionName
{
    public partial class ERPA8Lorlania : BaseWEBEditionName
    {
        /// <summary>
        /// Builds the statement text in sqlpass across the branches below and runs it once at the
        /// end; str holds the ParId filter fragment, which every branch uses.
        /// </summary>
        public override DataTable GetRALMEVELWarehousesRights(string sqlWhere, string order, string ParId, string UserId, string DBName)
        {
            string sqlpass = "";
            string str = "";
            string gsbGSCode = "";
            string gsbAZCode = "";
            string ckrkbCode = "";
            string ckrkbZT = "";
            // ParId and UserId are spliced into SQL text, so single quotes are doubled here; a
            // null stays null, and string.Concat later treats it as empty.
            string safeParId = ParId == null ? null : ParId.Replace("'", "''");
            string safeUserId = UserId == null ? null : UserId.Replace("'", "''");

            // A null ParId also passes this test, so it takes this branch with nothing between the
            // two fragments; only an exact empty string takes the next branch.
            if (ParId != "")
            {
                str = string.Concat(StringTable.GetString2(41325), safeParId, StringTable.GetString2(75));
            }
            if (ParId == "")
            {
                str = StringTable.GetString2(41354);
            }
            // These four fragments sit at the same positions in every statement shape, so changing
            // one changes all four queries.
            gsbGSCode = StringTable.GetString2(41391);
            gsbAZCode = StringTable.GetString2(41412);

            ckrkbCode = StringTable.GetString2(39003);
            ckrkbZT = StringTable.GetString2(39022);
            // One fixed user id skips the lookup below and gets a statement that filters on both
            // gsbGSCode and the escaped user id.
            if (UserId == StringTable.GetString2(39039))
            {
                // string.Format with no arguments only processes braces: doubled braces in the
                // fragments collapse to single ones, and a lone format item would throw
                // FormatException.
                sqlpass = string.Format(string.Concat(new string[] {
                    StringTable.GetString2(41431), gsbGSCode,
                    StringTable.GetString2(41482), gsbAZCode,
                    StringTable.GetString2(41501), ckrkbZT,
                    StringTable.GetString2(39120), gsbGSCode,
                    StringTable.GetString2(39143), ckrkbCode,
                    StringTable.GetString2(41520), gsbGSCode,
                    StringTable.GetString2(41672), safeUserId,
                    StringTable.GetString2(41709), str,
                    StringTable.GetString2(39411), ckrkbZT
                }), new object[0]);
            }
            else
            {
                string sqlLBName = string.Concat(StringTable.GetString2(41756), safeUserId, StringTable.GetString2(39533));
                // sqltoname runs the lookup built from the escaped user id and reads column 0. Its
                // result picks one of three statement shapes, and any value that matches neither
                // compared string falls to the last branch, which again filters by user id.
                string ckLBName = SQLDBManger.getDbHelper(DBName).sqltoname(sqlLBName, 0);
                if (ckLBName == StringTable.GetString2(14213))
                {
                    sqlpass = string.Format(string.Concat(new string[] {
                        StringTable.GetString2(41857), gsbGSCode,
                        StringTable.GetString2(41482), gsbAZCode,
                        StringTable.GetString2(41501), ckrkbZT,
                        StringTable.GetString2(39120), gsbGSCode,
                        StringTable.GetString2(39143), ckrkbCode,
                        StringTable.GetString2(41904), str,
                        StringTable.GetString2(39411), ckrkbZT
                    }), new object[0]);
                }
                else if (ckLBName == StringTable.GetString2(2997))
                {
                    sqlpass = string.Format(string.Concat(new string[] {
                        StringTable.GetString2(42011), gsbGSCode,
                        StringTable.GetString2(41482), gsbAZCode,
                        StringTable.GetString2(41501), ckrkbZT,
                        StringTable.GetString2(39120), gsbGSCode,
                        StringTable.GetString2(39143), ckrkbCode,
                        StringTable.GetString2(42058), str,
                        StringTable.GetString2(39411), ckrkbZT
                    }), new object[0]);
                }
                else
                {
                    sqlpass = string.Format(string.Concat(new string[] {
                        StringTable.GetString2(42163), gsbGSCode,
                        StringTable.GetString2(41482), gsbAZCode,
                        StringTable.GetString2(41501), ckrkbZT,
                        StringTable.GetString2(39120), gsbGSCode,
                        StringTable.GetString2(39143), ckrkbCode,
                        StringTable.GetString2(42212), gsbGSCode,
                        StringTable.GetString2(41672), safeUserId,
                        StringTable.GetString2(41709), str,
                        StringTable.GetString2(39411), ckrkbZT
                    }), new object[0]);
                }
            }

            // Only the first table of the returned DataSet is handed back to the caller.
            return SQLDBManger.getDbHelper(DBName).Query(sqlpass).Tables[0];
        }

        /// <summary>
        /// Returns 1 when IsRunProcedure reports success and 0 otherwise, so callers see no detail
        /// about why a call failed.
        /// </summary>
        public override int UpdateRALMEVELWarehousesRights(string EditionName, string SCode, string SZT, string UserId, string DBName)
        {
            string sqlupdate = StringTable.GetString2(42372);
            // Values are sent as SqlParameters, so unlike the read method nothing here is
            // quote-escaped; the first parameter carries a StringTable fragment rather than caller
            // input.
            SqlParameter[] para = new SqlParameter[]{
                new SqlParameter(StringTable.GetString2(40203), sqlupdate),
                new SqlParameter(StringTable.GetString2(40224), UserId),
                new SqlParameter(StringTable.GetString2(40241), SCode),
                new SqlParameter(StringTable.GetString2(40260), SZT),
                new SqlParameter(StringTable.GetString2(40275), EditionName)
            };
            if (SQLDBManger.getDbHelper(DBName).IsRunProcedure(StringTable.GetString2(40300), para))
                return 1;
            else
                return 0;
        }
    }
}
