/*
 * Builds and runs one stock report query against the database named by DbName. GetXNStockReport
 * first escapes the warehouse, user and product IDs with EscapeSqlValue. It then may look up a
 * value for the chosen warehouse, and picks SQL fragments from StringTable based on UserId and the
 * PNum and KNum flags. Finally it joins fixed fragments and those choices into a single command.
 * Both the lookup and the final query go through SQLDBManger.getDbHelper(DbName), and only the
 * first table of each result is read.
 */
using System.Data;
using System.Text;
using DBUtility.DBManager;
using Support;

namespace DBUtility.PhoneInterface
{
    public partial class SqlPhoneInterface : BasePhoneInterface
    {
        /// <summary>
        /// Returns the first table produced by the assembled SQL. The order of the Append calls
        /// below is exactly the order of the text sent, so the branch results only matter in the
        /// slots where they are spliced in.
        /// </summary>
        public override System.Data.DataTable GetXNStockReport(string DbName, string SortID, string STypeID_, string KTypeID_, string PTypeID_, int j, string UserId, string PNum, string KNum)
        {
            System.Text.StringBuilder Sb = new System.Text.StringBuilder();

            // Escaping happens before any concatenation, so every later use of these three values
            // in SQL text carries doubled quotes. PNum and KNum are only compared, never appended.
            KTypeID_ = EscapeSqlValue(KTypeID_);
            UserId = EscapeSqlValue(UserId);
            PTypeID_ = EscapeSqlValue(PTypeID_);

            // These three strings stay empty unless the warehouse lookup returns exactly one row.
            // In that case they are spliced into three places: after the select part, with
            // rightFilter3, and in the final where part.
            string storageField = "";
            string storageScope = "";
            string storageWhere = "";
            string productJoin, productFilter, stockJoin, stockFilter, rightFilter1, rightFilter2, rightFilter3, rightFilter4, rightFilter5;

            #region 仓库范围
            // An empty or whitespace-only warehouse ID skips the lookup, leaving all three storage
            // strings empty.
            if (KTypeID_.Trim() != "")
            {
                string storageSql = StringTable.GetString2(2853589) + KTypeID_ + StringTable.GetString2(3548);
                DataTable storageTable = SQLDBManger.getDbHelper(DbName).Query(storageSql).Tables[0];
                // Zero rows and more than one row are handled alike: nothing is added. With
                // exactly one row, its first column is reused in all three storage strings.
                if (storageTable.Rows.Count == 1)
                {
                    string scopeFilter = "";
                    // The precedence here matches the rights block below: the special user ID
                    // first, then KNum, then PNum. Only when none of these match is a filter built
                    // around UserId.
                    if (UserId == StringTable.GetString2(28461))
                    {
                        // The special user and a matching KNum get the same scope fragment.
                        scopeFilter = StringTable.GetString2(2853666);
                    }
                    else if (KNum == StringTable.GetString2(13187))
                    {
                        scopeFilter = StringTable.GetString2(2853666);
                    }
                    else if (PNum == StringTable.GetString2(13187))
                    {
                        scopeFilter = StringTable.GetString2(2853816);
                    }
                    else
                    {
                        scopeFilter = StringTable.GetString2(2854058) + UserId + StringTable.GetString2(2854308);
                    }
                    storageField = StringTable.GetString2(2854429) + storageTable.Rows[0][0].ToString();
                    // scopeFilter is included twice, on either side of the looked-up value, so
                    // both positions carry the same restriction.
                    storageScope = StringTable.GetString2(2854456) + scopeFilter + StringTable.GetString2(2854577) + storageTable.Rows[0][0].ToString() + StringTable.GetString2(2854690) + scopeFilter;
                    storageWhere = StringTable.GetString2(2854781) + storageTable.Rows[0][0].ToString() + StringTable.GetString2(2854923);
                }
            }
            #endregion

            // Every fragment starts empty, so branches that set only some of them leave the rest
            // as empty strings when appended.
            productJoin = "";
            productFilter = "";
            stockJoin = "";
            stockFilter = "";
            rightFilter1 = "";
            rightFilter2 = "";
            rightFilter3 = "";
            rightFilter4 = "";
            rightFilter5 = "";

            // The special user ID gets one fixed set of all nine fragments, whatever PNum and KNum
            // hold.
            if (UserId == StringTable.GetString2(28461))
            {
                productFilter = StringTable.GetString2(2854930);
                productJoin = StringTable.GetString2(2854975);
                stockJoin = StringTable.GetString2(2854996);
                stockFilter = StringTable.GetString2(2855027);
                rightFilter1 = StringTable.GetString2(2855108);
                rightFilter2 = StringTable.GetString2(2855254);
                rightFilter3 = StringTable.GetString2(2855404);
                rightFilter4 = StringTable.GetString2(2855554);
                rightFilter5 = StringTable.GetString2(2855700);
            }
            else
            {
                // Product and stock choices are decided separately. PNum alone sets productFilter
                // and productJoin, while KNum, then PNum, sets the stock join, stock filter and
                // five right filters.
                if (PNum == StringTable.GetString2(13187))
                {
                    productFilter = StringTable.GetString2(2855870);
                    productJoin = StringTable.GetString2(2854975);
                }
                else
                {
                    productFilter = StringTable.GetString2(2855913) + UserId + StringTable.GetString2(3548);
                    productJoin = StringTable.GetString2(2856097) + UserId + StringTable.GetString2(3548);
                }
                if (KNum == StringTable.GetString2(13187))
                {
                    // A matching KNum reuses the special user's stockJoin and right filters; only
                    // stockFilter differs.
                    stockJoin = StringTable.GetString2(2854996);
                    stockFilter = StringTable.GetString2(2856251);
                    rightFilter1 = StringTable.GetString2(2855108);
                    rightFilter2 = StringTable.GetString2(2855254);
                    rightFilter3 = StringTable.GetString2(2855404);
                    rightFilter4 = StringTable.GetString2(2855554);
                    rightFilter5 = StringTable.GetString2(2855700);
                }
                else if (PNum == StringTable.GetString2(13187))
                {
                    // When KNum doesn't match but PNum does, each right filter is the same prefix
                    // plus UserId plus its own suffix. stockJoin is also built around UserId.
                    rightFilter4 = StringTable.GetString2(2856316) + UserId + StringTable.GetString2(2856470);
                    rightFilter5 = StringTable.GetString2(2856316) + UserId + StringTable.GetString2(2856587);
                    rightFilter3 = StringTable.GetString2(2856316) + UserId + StringTable.GetString2(2856729);
                    rightFilter2 = StringTable.GetString2(2856316) + UserId + StringTable.GetString2(2854308);
                    rightFilter1 = StringTable.GetString2(2856316) + UserId + StringTable.GetString2(2856850);
                    stockFilter = StringTable.GetString2(2856967);
                    stockJoin = StringTable.GetString2(2857032) + UserId + StringTable.GetString2(150291);
                }
                else
                {
                    // The last case uses a different prefix for the right filters, with the same
                    // suffixes as the branch above. Its stockJoin embeds UserId twice.
                    rightFilter2 = StringTable.GetString2(2854058) + UserId + StringTable.GetString2(2854308);
                    rightFilter4 = StringTable.GetString2(2854058) + UserId + StringTable.GetString2(2856470);
                    rightFilter5 = StringTable.GetString2(2854058) + UserId + StringTable.GetString2(2856587);
                    rightFilter3 = StringTable.GetString2(2854058) + UserId + StringTable.GetString2(2856729);
                    rightFilter1 = StringTable.GetString2(2854058) + UserId + StringTable.GetString2(2856850);
                    stockFilter = StringTable.GetString2(2857174) + UserId + StringTable.GetString2(2857422);
                    stockJoin = StringTable.GetString2(2857531) + UserId + StringTable.GetString2(1395773) + UserId + StringTable.GetString2(150291);
                }
            }

            // Fixed fragments and chosen pieces follow in a set order; moving a line moves its
            // text within the SQL.
            Sb.Append(StringTable.GetString2(2857673));
            Sb.Append(StringTable.GetString2(2858125));
            Sb.Append(StringTable.GetString2(2858735));
            Sb.Append(StringTable.GetString2(2859043) + productFilter + StringTable.GetString2(2859058));
            Sb.Append(StringTable.GetString2(2859073));
            Sb.Append(StringTable.GetString2(2859148));
            Sb.Append(StringTable.GetString2(2859195));
            Sb.Append(StringTable.GetString2(2859483));
            Sb.Append(StringTable.GetString2(2859538));
            Sb.Append(StringTable.GetString2(2859661));
            Sb.Append(StringTable.GetString2(2859682));
            Sb.Append(StringTable.GetString2(2859842) + productJoin);
            Sb.Append(StringTable.GetString2(2859857));
            Sb.Append(StringTable.GetString2(2859884));
            Sb.Append(StringTable.GetString2(2859983) + stockJoin);
            // storageField is wrapped between two fixed fragments, so an empty value still leaves
            // those wrappers in place.
            Sb.Append(StringTable.GetString2(274388) + storageField + StringTable.GetString2(98515));
            Sb.Append(StringTable.GetString2(2860026));
            // PTypeID_ is spliced in several times below, usually closed by the same trailing
            // fragment.
            Sb.Append(StringTable.GetString2(2860063) + PTypeID_ + StringTable.GetString2(2860227));
            Sb.Append(StringTable.GetString2(2860238));
            Sb.Append(StringTable.GetString2(2860297));
            Sb.Append(StringTable.GetString2(2860330));
            Sb.Append(StringTable.GetString2(2860389));
            Sb.Append(StringTable.GetString2(2860420));
            Sb.Append(StringTable.GetString2(2860792));
            Sb.Append(StringTable.GetString2(2860861));
            Sb.Append(StringTable.GetString2(2861041) + PTypeID_ + StringTable.GetString2(2860227));
            Sb.Append(StringTable.GetString2(2861207));
            Sb.Append(StringTable.GetString2(2861361));
            Sb.Append(StringTable.GetString2(2859857));
            Sb.Append(StringTable.GetString2(2861416));
            Sb.Append(StringTable.GetString2(2861586));
            Sb.Append(StringTable.GetString2(2860792));
            Sb.Append(StringTable.GetString2(2860861));
            Sb.Append(StringTable.GetString2(2861041) + PTypeID_ + StringTable.GetString2(2860227));
            Sb.Append(StringTable.GetString2(2861802));
            Sb.Append(StringTable.GetString2(2861970));
            Sb.Append(StringTable.GetString2(2859857));
            Sb.Append(StringTable.GetString2(2862021));
            Sb.Append(StringTable.GetString2(2862305));
            // The five right filters go in order, each followed by the same separator fragment.
            // storageScope is attached only after rightFilter3.
            Sb.Append(StringTable.GetString2(2862354) + rightFilter1);
            Sb.Append(StringTable.GetString2(2862453));
            Sb.Append(StringTable.GetString2(2862478) + rightFilter2);
            Sb.Append(StringTable.GetString2(2862453));
            Sb.Append(StringTable.GetString2(2862579) + rightFilter3 + storageScope);
            Sb.Append(StringTable.GetString2(2862453));
            Sb.Append(StringTable.GetString2(2862682) + rightFilter4);
            Sb.Append(StringTable.GetString2(2862453));
            Sb.Append(StringTable.GetString2(2862781) + rightFilter5);
            Sb.Append(StringTable.GetString2(2862453));
            Sb.Append(StringTable.GetString2(2862892));
            Sb.Append(StringTable.GetString2(2863102));
            Sb.Append(StringTable.GetString2(2863115));
            Sb.Append(StringTable.GetString2(2863174));
            Sb.Append(StringTable.GetString2(2863211));
            // storageWhere lands here; when the warehouse lookup was skipped or ambiguous, nothing
            // is added.
            Sb.Append(StringTable.GetString2(2863244) + storageWhere);
            Sb.Append(StringTable.GetString2(98515));
            Sb.Append(StringTable.GetString2(2863323) + PTypeID_ + StringTable.GetString2(2860227));
            Sb.Append(StringTable.GetString2(2863491));
            Sb.Append(StringTable.GetString2(2863522));
            Sb.Append(StringTable.GetString2(2863581));
            Sb.Append(StringTable.GetString2(2863596));
            Sb.Append(StringTable.GetString2(2863675) + PTypeID_ + StringTable.GetString2(2860227));
            // This one line places PTypeID_ twice, between three different fragments.
            Sb.Append(StringTable.GetString2(2863845) + PTypeID_ + StringTable.GetString2(2863882) + PTypeID_ + StringTable.GetString2(2703991));
            Sb.Append(StringTable.GetString2(2863917));
            Sb.Append(StringTable.GetString2(2863952));

            // A helper is fetched again for the same DbName, and only the first table of the
            // result set is returned.
            return SQLDBManger.getDbHelper(DbName).Query(Sb.ToString()).Tables[0];
        }

        /// <summary>
        /// Doubles each single quote, so a'b becomes a''b and '' becomes ''''. Null comes back as
        /// null rather than an empty string.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
