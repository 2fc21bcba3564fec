/*
 * Builds and runs a date-ranged statistics query for one database and user, and returns the rows
 * as a DataTable. The single method first loads the user's rights flags through getUserPower into
 * the shared PNum, BNum, ENum and related members. It escapes every text argument, then builds the
 * K and S filter fragments and the rights-based clauses from those flags. All fixed statement text
 * comes from StringTable entries, and the escaped arguments and fragments are spliced between them
 * in a set order. The finished text goes to the DbName helper's sql_table.
 */
using DBUtility.DBManager;
using Support;
using System;
using System.Data;
using System.Text;

namespace DBUtility.PhoneInterface
{
    public partial class ERPA8Lorlania : BasePhoneInterface
    {
        #region 采购统计-供应商采购货品统计
        /// <summary>
        /// Every text argument is spliced into the statement text, and j is appended as decimal
        /// text next to PTypeID_ in three places.
        /// </summary>
        public override DataTable GetProcurementGoodsStat(string DbName, string BeginDate, string EndDate, string PTypeID_, string BTypeID_, string ETypeID, string KTypeID_, string STypeID_, string DTypeID_, int j, string UserId)
        {
            // This must run first, because it sets PNum, BNum and ENum, which the branches below
            // compare against table entry 13187. A value that doesn't match selects the per-user
            // clauses.
            getUserPower(DbName, UserId, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            // The values go into the report's hidden statement text, so their quotes are doubled
            // here, after the rights look-up and before any splitting.
            BeginDate = EscapeSqlLiteral(BeginDate);
            EndDate = EscapeSqlLiteral(EndDate);
            PTypeID_ = EscapeSqlLiteral(PTypeID_);
            BTypeID_ = EscapeSqlLiteral(BTypeID_);
            ETypeID = EscapeSqlLiteral(ETypeID);
            KTypeID_ = EscapeSqlLiteral(KTypeID_);
            STypeID_ = EscapeSqlLiteral(STypeID_);
            DTypeID_ = EscapeSqlLiteral(DTypeID_);
            // UserId is escaped too because it is repeated in the Power_p, D, Power_b and E
            // fragments.
            UserId = EscapeSqlLiteral(UserId);
            DataTable dt = new DataTable();
            StringBuilder sb = new StringBuilder();
            // The fragments start empty, so a branch that is not taken adds nothing to the final
            // text.
            string Power_p = "";
            string Power_b = "";
            string Power_K = "";
            string Power_E = "";
            string K = "";
            string S = "";
            string E = "";
            string D = "";
            // A blank or whitespace-only KTypeID_ takes the single-clause form. Otherwise each
            // comma-separated id gets its own piece.
            if (KTypeID_.ToString().Trim() == "")
            {
                K = StringTable.GetString2(1383731) + KTypeID_ + StringTable.GetString2(470777);
            }
            else
            {
                // For "a,b,c", a gets the opening prefix and the standard suffix, b gets the
                // joining prefix and the standard suffix, and c gets the joining prefix and the
                // closing suffix 1293065.
                string[] kTypeIds = KTypeID_.Split(',');
                for (int i = 0; i < kTypeIds.Length; i++)
                {
                    if (i == 0)
                    {
                        K = string.Concat(K, StringTable.GetString2(1479522), kTypeIds[i], StringTable.GetString2(470777));
                    }
                    else if (i == (kTypeIds.Length - 1))
                    {
                        K = string.Concat(K, StringTable.GetString2(1383876), kTypeIds[i], StringTable.GetString2(1293065));
                    }
                    else
                    {
                        K = string.Concat(K, StringTable.GetString2(1383876), kTypeIds[i], StringTable.GetString2(470777));
                    }
                }
            }
            if (string.IsNullOrEmpty(STypeID_))
            {
                S = StringTable.GetString2(1383778) + STypeID_ + StringTable.GetString2(470777);
            }
            else
            {
                // S follows the same pattern as K, but a value lacking the entry-64 text is used
                // whole instead of being split.
                if (!STypeID_.Contains(StringTable.GetString2(64)))
                {
                    S = StringTable.GetString2(1383778) + STypeID_ + StringTable.GetString2(470777);
                }
                else
                {
                    string[] sTypeIds = STypeID_.Split(',');
                    for (int i = 0; i < sTypeIds.Length; i++)
                    {
                        if (i == 0)
                        {
                            S = string.Concat(S, StringTable.GetString2(1383919), sTypeIds[i], StringTable.GetString2(470777));
                        }
                        else if (i == (sTypeIds.Length - 1))
                        {
                            S = string.Concat(S, StringTable.GetString2(1383968), sTypeIds[i], StringTable.GetString2(1293065));
                        }
                        else
                        {
                            S = string.Concat(S, StringTable.GetString2(1383968), sTypeIds[i], StringTable.GetString2(470777));
                        }
                    }
                }
            }
            // Matching rights give a fixed clause without the user. Otherwise the clause names the
            // user, and D adds a user filter that is placed at the end of the statement.
            if (PNum == StringTable.GetString2(13187))
            {
                Power_p = StringTable.GetString2(1349019);
            }
            else
            {
                Power_p = StringTable.GetString2(1349101) + UserId + StringTable.GetString2(75);
                D = StringTable.GetString2(1392709) + UserId + StringTable.GetString2(3548);
            }
            if (BNum == StringTable.GetString2(13187))
            {
                Power_b = StringTable.GetString2(392340);
            }
            else
            {
                // When PNum matches but BNum does not, one user clause is enough. When neither
                // matches, the five-part form below inserts UserId twice.
                if (PNum == StringTable.GetString2(13187))
                {
                    Power_b = StringTable.GetString2(1479569) + UserId + StringTable.GetString2(150291);
                }
                else
                {
                    string[] powerBParts = new string[5];
                    powerBParts[0] = StringTable.GetString2(1479692);
                    powerBParts[1] = UserId;
                    powerBParts[2] = StringTable.GetString2(1395773);
                    powerBParts[3] = UserId;
                    powerBParts[4] = StringTable.GetString2(1389901);
                    Power_b = string.Concat(powerBParts);
                }
            }
            // E is filled only for non-matching ENum and is appended right after entry 1482458.
            if (ENum == StringTable.GetString2(13187))
            {
                Power_E = StringTable.GetString2(195639);
            }
            else
            {
                Power_E = StringTable.GetString2(1395810);
                E = StringTable.GetString2(1395925) + UserId + StringTable.GetString2(3548);
            }
            // The pieces are appended in a fixed order, and each fragment's meaning depends on the
            // table entries around it, so reordering these calls changes the statement.
            sb.Append(StringTable.GetString2(1479904));
            sb.Append(StringTable.GetString2(1480246));
            sb.Append(StringTable.GetString2(1480666));
            sb.Append(StringTable.GetString2(1481104));
            sb.Append(StringTable.GetString2(1397476));
            sb.Append(StringTable.GetString2(1481542));
            sb.Append(StringTable.GetString2(1391716) + Power_p + StringTable.GetString2(1481716));
            sb.Append(StringTable.GetString2(1481749) + PTypeID_ + StringTable.GetString2(1352015) + j + StringTable.GetString2(1481820));
            sb.Append(StringTable.GetString2(1481895));
            sb.Append(StringTable.GetString2(1482081) + Power_E + StringTable.GetString2(1482231) + Power_b + StringTable.GetString2(1482270));
            sb.Append(StringTable.GetString2(1482458) + E);
            // The date range and BTypeID_ come first in this piece, followed by the K and S
            // fragments built above.
            sb.Append(StringTable.GetString2(1482531) + BeginDate + StringTable.GetString2(1476948) + EndDate + StringTable.GetString2(1476989) + BTypeID_ + StringTable.GetString2(470777) + K + S);
            sb.Append(StringTable.GetString2(1482568) + ETypeID + StringTable.GetString2(1482615) + DTypeID_ + StringTable.GetString2(103335));
            sb.Append(StringTable.GetString2(1482664) + PTypeID_ + StringTable.GetString2(1352015) + j + StringTable.GetString2(1440778));
            sb.Append(StringTable.GetString2(1482739) + PTypeID_ + StringTable.GetString2(1352015) + j + StringTable.GetString2(1482810));
            sb.Append(StringTable.GetString2(1482859));
            sb.Append(StringTable.GetString2(1482930) + PTypeID_ + StringTable.GetString2(1353938) + PTypeID_ + StringTable.GetString2(1483146) + D + StringTable.GetString2(195639) + Power_K);
            // The helper chosen by DbName runs the text, fills dt and returns it.
            return SQLDBManger.getDbHelper(DbName).sql_table(sb.ToString(), dt);
        }
        #endregion
    }
}
