/*
 * Builds SQL text for price-right, commodity-right and company-right operations and runs it
 * against the database helper that SQLDBManger.getDbHelper returns for DBName. Most methods join
 * fixed StringTable fragments with caller values passed through EscapeSqlLiteral, then run the
 * text either as a non-query or as a query whose first table is returned. The two list methods
 * choose one of several statement shapes. The first test compares UserId with a fixed value;
 * otherwise a preliminary sqltoname lookup returns a role string, and ParId then selects the final
 * shape. One update calls a stored procedure with SqlParameter values instead of building text,
 * and no state is kept between calls.
 */
namespace DBUtility.WEBEditionName
{
    using DBUtility.DBManager;
    using Support;
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Text;

    public partial class LanriRix : BaseWEBEditionName
    {
        /// <summary>
        /// Chooses between two statements by comparing operation with one fixed StringTable value.
        /// On a match, userid, pricetypeid and pricetypename are all escaped and embedded. Any
        /// other operation, null included, gets the shorter statement with only userid and
        /// pricetypeid. The method returns whatever ExcueNoQuery reports for the statement it ran.
        /// </summary>
        public override int UpdateRALMEVELPriceRights(string userid, string pricetypeid, string pricetypename, string operation, string DBName)
        {
            StringBuilder builder = new StringBuilder();
            if (operation == StringTable.GetString2(38489))
            {
                builder.Append(string.Concat(new object[] { StringTable.GetString2(38500), EscapeSqlLiteral(userid), StringTable.GetString2(13943), EscapeSqlLiteral(pricetypeid), StringTable.GetString2(13943), EscapeSqlLiteral(pricetypename), StringTable.GetString2(16180) }));
            }
            else
            {
                builder.Append(string.Concat(new object[] { StringTable.GetString2(38656), EscapeSqlLiteral(userid), StringTable.GetString2(38761), EscapeSqlLiteral(pricetypeid), StringTable.GetString2(16329) }));
            }
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(builder.ToString());
        }

        /// <summary>
        /// Runs one fixed query that takes no caller input and returns only the first table of the
        /// result.
        /// </summary>
        public override DataTable GetFastSetCommoditiesRights(string DBName)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(StringTable.GetString2(38796));
            return SQLDBManger.getDbHelper(DBName).Query(builder.ToString()).Tables[0];
        }

        /// <summary>
        /// Assembles one of five statement shapes from the fixed fragments str3 to str6, the ParId
        /// fragment str2 and, in some shapes, the escaped UserId. The sqlWhere and order arguments
        /// are never used.
        /// </summary>
        public override DataTable GetRALMEVELCommoditiesRightsList(string sqlWhere, string order, string ParId, string UserId, string DBName)
        {
            string commandText = "";
            string str2 = "";
            string str3 = "";
            string str4 = "";
            string str5 = "";
            string str6 = "";
            // The two tests are exclusive, so exactly one assignment runs. A non-empty ParId is
            // escaped and wrapped in fixed fragments, and an empty one gets a fixed fragment of
            // its own.
            if (ParId != "")
            {
                str2 = string.Concat(StringTable.GetString2(38897), EscapeSqlLiteral(ParId), StringTable.GetString2(75));
            }
            if (ParId == "")
            {
                str2 = StringTable.GetString2(38926);
            }
            str3 = StringTable.GetString2(897750);
            str4 = StringTable.GetString2(897773);
            str5 = StringTable.GetString2(897794);
            str6 = StringTable.GetString2(897815);
            // When UserId equals this fixed value, no role lookup is made, and the statement
            // embeds both the escaped UserId and str2.
            if (UserId == StringTable.GetString2(28461))
            {
                commandText = string.Concat(new object[] { StringTable.GetString2(897834), str4, StringTable.GetString2(39101), str6, StringTable.GetString2(897889), str3, StringTable.GetString2(41482), str3, StringTable.GetString2(39143), str5, StringTable.GetString2(39179), str3, StringTable.GetString2(39329), EscapeSqlLiteral(UserId), StringTable.GetString2(39364), str2, StringTable.GetString2(897914) });
            }
            else
            {
                // Otherwise a lookup keyed by the escaped UserId runs first, which adds a round
                // trip before the main query. Its column 0 value, returned by sqltoname, decides
                // the shape.
                string str7 = string.Concat(StringTable.GetString2(39432), EscapeSqlLiteral(UserId), StringTable.GetString2(39533));
                string str8 = SQLDBManger.getDbHelper(DBName).sqltoname(str7, 0);
                if (str8 == StringTable.GetString2(14213))
                {
                    // Within each role branch, ParId is compared with the same fixed value used
                    // for UserId above. On a match, str2 is left out of the text entirely;
                    // otherwise it sits between a branch-specific fragment and a closing fragment.
                    if (ParId == StringTable.GetString2(28461))
                    {
                        commandText = string.Concat(new object[] { StringTable.GetString2(897834), str4, StringTable.GetString2(39101), str6, StringTable.GetString2(39120), str3, StringTable.GetString2(41482), str3, StringTable.GetString2(39143), str5, StringTable.GetString2(897991) });
                    }
                    else
                    {
                        commandText = string.Concat(new object[] { StringTable.GetString2(898207), str4, StringTable.GetString2(39101), str6, StringTable.GetString2(39120), str3, StringTable.GetString2(41482), str3, StringTable.GetString2(39143), str5, StringTable.GetString2(898260), str2, StringTable.GetString2(898369) });
                    }
                }
                else if (str8 == StringTable.GetString2(2997))
                {
                    if (ParId == StringTable.GetString2(28461))
                    {
                        commandText = string.Concat(new object[] { StringTable.GetString2(897834), str4, StringTable.GetString2(39101), str6, StringTable.GetString2(39120), str3, StringTable.GetString2(41482), str3, StringTable.GetString2(39143), str5, StringTable.GetString2(898446) });
                    }
                    else
                    {
                        commandText = string.Concat(new object[] { StringTable.GetString2(897834), str4, StringTable.GetString2(39101), str6, StringTable.GetString2(39120), str3, StringTable.GetString2(41482), str3, StringTable.GetString2(39143), str5, StringTable.GetString2(898660), str2, StringTable.GetString2(898802) });
                    }
                }
                else
                {
                    // Any role value matching neither fixed string falls here. This shape embeds
                    // the escaped UserId again together with str2, much like the shape built for
                    // the fixed UserId.
                    commandText = string.Concat(new object[] { StringTable.GetString2(897834), str4, StringTable.GetString2(39101), str6, StringTable.GetString2(39120), str3, StringTable.GetString2(41482), str3, StringTable.GetString2(39143), str5, StringTable.GetString2(39892), str3, StringTable.GetString2(39329), EscapeSqlLiteral(UserId), StringTable.GetString2(898843), str2, StringTable.GetString2(898369) });
                }
            }
            // Whichever shape was built runs on the DBName helper, and only the first table of the
            // result is handed back.
            return SQLDBManger.getDbHelper(DBName).Query(commandText).Tables[0];
        }

        public override DataTable GetCommoditiesByGroup(string PtypeCode, string DBName)
        {
            StringBuilder builder = new StringBuilder();
            // string.Format puts the escaped PtypeCode into the template's {0} placeholder before
            // the query runs, and the first result table is returned.
            builder.Append(string.Format(StringTable.GetString2(40050), EscapeSqlLiteral(PtypeCode)));
            return SQLDBManger.getDbHelper(DBName).Query(builder.ToString()).Tables[0];
        }

        public override int UpdateRALMEVELCommoditiesRights(string EditionName, string PCode, string PZT, string UserId, string DBName)
        {
            // The first procedure parameter always carries this fixed value. The other four pass
            // UserId, PCode, PZT and EditionName without escaping, because SqlParameter sends them
            // as values rather than as SQL text.
            string str = StringTable.GetString2(40200);
            IDataParameter[] parameters = new IDataParameter[] { new SqlParameter(StringTable.GetString2(40203), str), new SqlParameter(StringTable.GetString2(40224), UserId), new SqlParameter(StringTable.GetString2(40241), PCode), new SqlParameter(StringTable.GetString2(40260), PZT), new SqlParameter(StringTable.GetString2(40275), EditionName) };
            // The boolean from IsRunProcedure becomes 1 for true and 0 for false, so callers get a
            // success flag rather than a row count.
            if (SQLDBManger.getDbHelper(DBName).IsRunProcedure(StringTable.GetString2(40300), parameters))
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Builds its SQL the same way as GetRALMEVELCommoditiesRightsList, with its own fragments and
        /// role lookup, and ends every shape with str6. The sqlWhere and order arguments are never
        /// used.
        /// </summary>
        public override DataTable GetWTCompaniesRights(string sqlWhere, string order, string ParId, string UserId, string DBName)
        {
            string commandText = "";
            string str2 = "";
            string str3 = "";
            string str4 = "";
            string str5 = "";
            string str6 = "";
            // Uses the same exclusive ParId handling as the commodity list. Here the fragments
            // differ for the non-empty and the empty case.
            if (ParId != "")
            {
                str2 = string.Concat(StringTable.GetString2(40343), EscapeSqlLiteral(ParId), StringTable.GetString2(75));
            }
            if (ParId == "")
            {
                str2 = StringTable.GetString2(40372);
            }
            str3 = StringTable.GetString2(898892);
            str4 = StringTable.GetString2(898915);
            str5 = StringTable.GetString2(898936);
            str6 = StringTable.GetString2(898957);
            // With the fixed UserId value, the role lookup is skipped, and the statement carries
            // the escaped UserId and str2. Like every shape below, it ends with str6.
            if (UserId == StringTable.GetString2(28461))
            {
                commandText = string.Concat(new object[] { StringTable.GetString2(898976), str4, StringTable.GetString2(39101), str6, StringTable.GetString2(39120), str3, StringTable.GetString2(41482), str3, StringTable.GetString2(39143), str5, StringTable.GetString2(40517), str3, StringTable.GetString2(40665), EscapeSqlLiteral(UserId), StringTable.GetString2(40702), str2, StringTable.GetString2(899027), str6 });
            }
            else
            {
                // The role lookup here has its own leading fragment but the same closing fragment
                // as the commodity list. Its result is compared with the same two fixed values.
                string str7 = string.Concat(StringTable.GetString2(40749), EscapeSqlLiteral(UserId), StringTable.GetString2(39533));
                string str8 = SQLDBManger.getDbHelper(DBName).sqltoname(str7, 0);
                if (str8 == StringTable.GetString2(14213))
                {
                    // When ParId equals the fixed value, str2 does not appear in the text.
                    // Otherwise it is placed between a branch-specific fragment and a closing
                    // fragment.
                    if (ParId == StringTable.GetString2(28461))
                    {
                        commandText = string.Concat(new object[] { StringTable.GetString2(899086), str4, StringTable.GetString2(39101), str6, StringTable.GetString2(39120), str3, StringTable.GetString2(41482), str3, StringTable.GetString2(39143), str5, StringTable.GetString2(899139), str6 });
                    }
                    else
                    {
                        commandText = string.Concat(new object[] { StringTable.GetString2(898976), str4, StringTable.GetString2(39101), str6, StringTable.GetString2(39120), str3, StringTable.GetString2(41482), str3, StringTable.GetString2(39143), str5, StringTable.GetString2(40901), str2, StringTable.GetString2(899335), str6 });
                    }
                }
                else if (str8 == StringTable.GetString2(2997))
                {
                    if (ParId == StringTable.GetString2(28461))
                    {
                        commandText = string.Concat(new object[] { StringTable.GetString2(899392), str4, StringTable.GetString2(39101), str6, StringTable.GetString2(39120), str3, StringTable.GetString2(41482), str3, StringTable.GetString2(39143), str5, StringTable.GetString2(899443), str6 });
                    }
                    else
                    {
                        commandText = string.Concat(new object[] { StringTable.GetString2(899086), str4, StringTable.GetString2(39101), str6, StringTable.GetString2(39120), str3, StringTable.GetString2(41482), str3, StringTable.GetString2(39143), str5, StringTable.GetString2(41008), str2, StringTable.GetString2(899027), str6 });
                    }
                }
                else
                {
                    // The fallback for any other role embeds the escaped UserId and str2,
                    // following the same order as the fixed-UserId shape above.
                    commandText = string.Concat(new object[] { StringTable.GetString2(898976), str4, StringTable.GetString2(39101), str6, StringTable.GetString2(39120), str3, StringTable.GetString2(41482), str3, StringTable.GetString2(39143), str5, StringTable.GetString2(41164), str3, StringTable.GetString2(39329), EscapeSqlLiteral(UserId), StringTable.GetString2(40702), str2, StringTable.GetString2(899027), str6 });
                }
            }
            return SQLDBManger.getDbHelper(DBName).Query(commandText).Tables[0];
        }
    }
}
