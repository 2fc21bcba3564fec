/*
 * Builds two report queries as raw SQL text and returns their results as a DataTable. Each method
 * first calls getUserPower to load the PNum/BNum/KNum/ANum/SNum/ENum permission fields for UserId.
 * From those fields it picks row-filter fragments, and it turns the comma-separated STypeID_ list
 * into one more filter. It then appends fixed StringTable fragments in a set order, splicing in
 * caller values wrapped by SqlText. The finished text runs on the database helper for DbName.
 */
using System;
using System.Data;
using System.Text;
using DBUtility;
using DBUtility.DBManager;
using System.Web;
using Support;

namespace DBUtility.PhoneInterface
{
    internal partial class SolnoRenPhoneInterface : BasePhoneInterface
    {
        /// <summary>
        /// Returns the report rows for one BTypeID_. BNum is passed by ref to getUserPower, so the
        /// check below reads whatever value it holds after that call, not necessarily the caller's
        /// argument. CountNub plays no part in the query text.
        /// </summary>
        public override DataTable GetBTypeAPTotalReport(string DbName, string STypeID_, string BTypeID_, int j, string CountNub, string UserId, string BNum)
        {
            // Must run first: it sets the shared permission fields, and the BNum check below
            // depends on them.
            getUserPower(DbName, UserId, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            DataTable dt = new DataTable();
            StringBuilder strSql = new StringBuilder();
            string strWhere1 = "";
            string strWhere2 = "";
            string strWhere4 = "";

            // The special UserId value and a matching BNum lead to the same fragments and leave
            // strWhere4 empty. Only the remaining case embeds UserId into strWhere2 and strWhere4.
            if (UserId == StringTable.GetString2(28461))
            {
                strWhere1 = StringTable.GetString2(1389580);
                strWhere2 = StringTable.GetString2(392340);
            }
            else
            {
                if (BNum == StringTable.GetString2(13187))
                {
                    strWhere1 = StringTable.GetString2(1389580);
                    strWhere2 = StringTable.GetString2(392340);
                }
                else
                {
                    strWhere1 = StringTable.GetString2(2212000);
                    strWhere4 = string.Concat(StringTable.GetString2(1392709), SqlText(UserId), StringTable.GetString2(22013));
                    strWhere2 = string.Concat(StringTable.GetString2(2212119), SqlText(UserId), StringTable.GetString2(1389901));

                }
            }
            string strWhere = "";
            // STypeID_ must be non-null, or ToString throws. A blank value still takes the
            // single-value form, with the untrimmed value passed to SqlText.
            if (STypeID_.ToString().Trim() == "")
                strWhere = string.Concat(StringTable.GetString2(2202908), SqlText(STypeID_), StringTable.GetString2(470777));
            else
            {
                // With no comma, Split yields one element, so the value is wrapped exactly like
                // the blank case.
                string[] strsplit = STypeID_.Split(',');
                if (strsplit.Length == 1)
                    strWhere = string.Concat(StringTable.GetString2(2202908), SqlText(STypeID_), StringTable.GetString2(470777));
                else
                {
                    for (int i = 0; i < strsplit.Length; i++)
                    {
                        // Each element gets one of three forms. For "3,7,9", element 0 takes the
                        // opening prefix, element 1 the middle prefix with the normal suffix, and
                        // element 2 the middle prefix with a distinct closing suffix. For "3,7",
                        // only the first and last forms appear. A trailing comma yields an empty
                        // last element, which is still wrapped.
                        if (i == 0)
                        {
                            strWhere = string.Concat(strWhere, StringTable.GetString2(2202957), SqlText(strsplit[i]), StringTable.GetString2(470777));
                        }
                        else if (i == (strsplit.Length - 1))
                        {
                            strWhere = string.Concat(strWhere, StringTable.GetString2(2203008), SqlText(strsplit[i]), StringTable.GetString2(1293065));
                        }
                        else
                        {
                            strWhere = string.Concat(strWhere, StringTable.GetString2(2203008), SqlText(strsplit[i]), StringTable.GetString2(470777));

                        }

                    }
                }
            }
            // The fragments are appended strictly in sequence to form one statement, so reordering
            // or dropping an Append changes the SQL text.
            strSql.Append(StringTable.GetString2(2212271));
            strSql.Append(StringTable.GetString2(2203223));
            strSql.Append(StringTable.GetString2(2203497));
            strSql.Append(StringTable.GetString2(2203903));
            strSql.Append(StringTable.GetString2(2204097));
            strSql.Append(StringTable.GetString2(2204377));
            strSql.Append(StringTable.GetString2(2204595));
            strSql.Append(string.Concat(StringTable.GetString2(1391716), strWhere1, StringTable.GetString2(2204783)));

            // j is an int, so it is concatenated as its decimal text without SqlText. BTypeID_ is
            // spliced here and again at 85 and twice at 87.
            strSql.Append(string.Concat(StringTable.GetString2(2212457), SqlText(BTypeID_), StringTable.GetString2(1352015), j, StringTable.GetString2(2212530)));

            strSql.Append(string.Concat(StringTable.GetString2(2204976), strWhere2, StringTable.GetString2(2205019), strWhere));

            strSql.Append(string.Concat(StringTable.GetString2(2212678), SqlText(BTypeID_), StringTable.GetString2(1352015), j, StringTable.GetString2(2212755), strWhere4));

            strSql.Append(string.Concat(StringTable.GetString2(2212826), SqlText(BTypeID_), StringTable.GetString2(1392459), SqlText(BTypeID_), StringTable.GetString2(1392494)));
            // The empty dt is handed to sql_table, and the returned table replaces it.
            dt = SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
            return dt;
        }

        /// <summary>
        /// Returns procurement statistics filtered by date range, product, supplier, employee,
        /// warehouse and STypeID_ values, following the same build-then-run pattern. DTypeID_ does
        /// not appear in the query text.
        /// </summary>
        public override System.Data.DataTable GetProcurementGoodsStat(string DbName, string BeginDate, string EndDate, string PTypeID_, string BTypeID_, string ETypeID, string KTypeID_, string STypeID_, string DTypeID_, int j, string UserId)
        {
            getUserPower(DbName, UserId, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            DataTable dt = new DataTable();
            StringBuilder strSql = new StringBuilder();
            string strWhere1 = "";
            string strWhere2 = "";
            string strWhere4 = "";
            string strWhere5 = "";
            // The special UserId matched here is a different StringTable entry from the one in
            // GetBTypeAPTotalReport. On a match, both filters get fixed fragments.
            if (UserId == StringTable.GetString2(39039))
            {
                strWhere1 = StringTable.GetString2(1349019);
                strWhere2 = StringTable.GetString2(392340);
            }
            else
            {
                // PNum alone picks strWhere1. A match gives the fixed fragment; any other value
                // embeds UserId.
                if (PNum == StringTable.GetString2(13187))
                {
                    strWhere1 = StringTable.GetString2(1349019);
                }
                else
                {
                    strWhere1 = string.Concat(StringTable.GetString2(1349101), SqlText(UserId), StringTable.GetString2(3548));
                }
                // strWhere2 has three outcomes. A matching BNum gives the fixed fragment.
                // Otherwise, a matching PNum embeds UserId once, and any other PNum embeds it
                // twice.
                if (BNum == StringTable.GetString2(13187))
                    strWhere2 = StringTable.GetString2(392340);
                else
                {
                    if (PNum == StringTable.GetString2(13187))
                        strWhere2 = string.Concat(StringTable.GetString2(1479569), SqlText(UserId), StringTable.GetString2(150291));
                    else
                    {
                        string[] sqlBzSplit = { StringTable.GetString2(1479692), SqlText(UserId), StringTable.GetString2(1395773), SqlText(UserId), StringTable.GetString2(150291) };
                        strWhere2 = string.Concat(sqlBzSplit);
                    }
                }
            }
            string strWhere = "";
            // This is the same three-form list building as in GetBTypeAPTotalReport, but with this
            // query's own prefix fragments. The shared suffix entries 470777 and 1293065 close
            // each piece.
            if (STypeID_.ToString().Trim() == "")
                strWhere = string.Concat(StringTable.GetString2(2136178), SqlText(STypeID_), StringTable.GetString2(470777));
            else
            {
                string[] strsplit = STypeID_.Split(',');
                if (strsplit.Length == 1)
                    strWhere = string.Concat(StringTable.GetString2(2136178), SqlText(STypeID_), StringTable.GetString2(470777));
                else
                {
                    for (int i = 0; i < strsplit.Length; i++)
                    {
                        if (i == 0)
                        {
                            strWhere = string.Concat(strWhere, StringTable.GetString2(2136225), SqlText(strsplit[i]), StringTable.GetString2(470777));
                        }
                        else if (i == (strsplit.Length - 1))
                        {
                            strWhere = string.Concat(strWhere, StringTable.GetString2(2136274), SqlText(strsplit[i]), StringTable.GetString2(1293065));
                        }
                        else
                        {
                            strWhere = string.Concat(strWhere, StringTable.GetString2(2136274), SqlText(strsplit[i]), StringTable.GetString2(470777));

                        }

                    }
                }
            }
            strSql.Append(StringTable.GetString2(2265893));
            strSql.Append(StringTable.GetString2(2266159));
            strSql.Append(StringTable.GetString2(2266579));
            strSql.Append(StringTable.GetString2(2267017));
            strSql.Append(string.Concat(StringTable.GetString2(1391716), strWhere1, StringTable.GetString2(2074312)));
            strSql.Append(string.Concat(StringTable.GetString2(1481749), SqlText(PTypeID_), StringTable.GetString2(1352015), j, StringTable.GetString2(1484158)));
            strSql.Append(StringTable.GetString2(2207539));
            // strWhere4 and strWhere5 are appended as they stand at this point, after the
            // permission branch above.
            strSql.Append(string.Concat(StringTable.GetString2(2267453), strWhere4, StringTable.GetString2(2267538), strWhere2, StringTable.GetString2(2267567)));
            strSql.Append(string.Concat(StringTable.GetString2(2208249), strWhere5));
            // BeginDate and EndDate are passed through SqlText as given. No date parsing or range
            // check happens here.
            strSql.Append(string.Concat(StringTable.GetString2(2267743), SqlText(BeginDate), StringTable.GetString2(2267772), SqlText(EndDate), StringTable.GetString2(1476989), SqlText(BTypeID_), StringTable.GetString2(470777)));
            strSql.Append(string.Concat(StringTable.GetString2(1477053), SqlText(KTypeID_), StringTable.GetString2(2033561), SqlText(ETypeID), StringTable.GetString2(1388700), strWhere));
            // PTypeID_ and j are spliced into several separate clauses, each with its own
            // surrounding fragments.
            strSql.Append(string.Concat(StringTable.GetString2(1482664), SqlText(PTypeID_), StringTable.GetString2(1352015), j, StringTable.GetString2(1440778)));
            strSql.Append(string.Concat(StringTable.GetString2(1482739), SqlText(PTypeID_), StringTable.GetString2(1352015), j, StringTable.GetString2(1853686)));
            strSql.Append(StringTable.GetString2(2075480));
            strSql.Append(string.Concat(StringTable.GetString2(2075527), SqlText(PTypeID_), StringTable.GetString2(1702760), SqlText(PTypeID_), StringTable.GetString2(2267805)));
            // The query runs on the helper for DbName. Any database error is not caught here.
            dt = SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
            return dt;
        }
    }
}
