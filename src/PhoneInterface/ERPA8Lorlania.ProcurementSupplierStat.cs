/*
 * Builds one long command text from string-table fragments and the caller's filter arguments, runs
 * it through the database helper for DbName, and returns the table that call yields.
 * GetProcurementSupplierStat first fills the shared PNum, BNum, KNum, ANum, SNum and ENum members
 * by reference through getUserPower. Those values, together with UserId, choose what goes into the
 * s_time, b_time, T, B and D fragments. K and E are built from comma-separated ID lists, and then
 * every piece is appended in a fixed order.
 */
#region NameSpaces

using System;
using System.Text;
using Model;
using System.Data;
using DBUtility.DBManager;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Web;
using Support;

#endregion

namespace DBUtility.PhoneInterface
{
    public partial class ERPA8Lorlania : BasePhoneInterface
    {
        public override System.Data.DataTable GetProcurementSupplierStat(
string DbName, string STypeID_, string BeginDate, string EndDate,
string KTypeID_, string PTypeID_, string ETypeID,
string BTypeID_, string DTypeID_, int j, string UserId)
        {
            // This call must come first, because the branches below test PNum, BNum and ENum as it
            // leaves them. Moving it later would make those branches read whatever the members
            // held before.
            getUserPower(DbName, UserId, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            System.Data.DataTable dt = new System.Data.DataTable();
            StringBuilder sb = new StringBuilder();

            // Each fragment starts empty and stays empty when no branch assigns it, so unassigned
            // fragments are concatenated as empty strings.
            string s_time = "";
            string b_time = "";
            string K = "";
            string T = "";
            string E = "";
            string B = "";
            string D = "";

            // Calling ToString on a null KTypeID_ throws NullReferenceException. When the value is
            // blank, the untrimmed value is still wrapped between two fixed pieces.
            if (KTypeID_.ToString().Trim() == "")
            {
                K = string.Concat(StringTable.GetString2(1395105), KTypeID_, StringTable.GetString2(470777));
            }
            else
            {
                // For "3,7,9", the first ID gets its own prefix and suffix, "7" gets the
                // middle-element suffix, and "9" gets the last-element suffix. A single ID only
                // reaches the l == 0 branch, so the last-element suffix is not added.
                string[] ll = KTypeID_.Split(',');
                for (int l = 0; l < ll.Length; l++)
                {
                    if (l == 0)
                        K = string.Concat(K, StringTable.GetString2(1383827), ll[l], StringTable.GetString2(103335));
                    else if (l == ll.Length - 1)
                        K = string.Concat(K, StringTable.GetString2(1383876), ll[l], StringTable.GetString2(1293065));
                    else
                        K = string.Concat(K, StringTable.GetString2(1383876), ll[l], StringTable.GetString2(470777));
                }
            }
            if (STypeID_.ToString().Trim() == "")
            {
                E = string.Concat(StringTable.GetString2(1383778), STypeID_, StringTable.GetString2(470777));
            }
            else
            {
                // A value that lacks string-table entry 64 is wrapped whole, exactly as in the
                // blank case. Only values that contain that entry are split, and the split is on
                // commas.
                if (!STypeID_.Contains(StringTable.GetString2(64)))
                {
                    E = string.Concat(StringTable.GetString2(1383778), STypeID_, StringTable.GetString2(470777));
                }
                else
                {
                    // The splitting follows the same first, middle and last pattern as K, but with
                    // different prefixes.
                    string[] ll = STypeID_.Split(',');
                    for (int l = 0; l < ll.Length; l++)
                    {
                        if (l == 0)
                            E = string.Concat(E, StringTable.GetString2(1383919), ll[l], StringTable.GetString2(470777));
                        else if (l == ll.Length - 1)
                            E = string.Concat(E, StringTable.GetString2(1383968), ll[l], StringTable.GetString2(1293065));
                        else
                            E = string.Concat(E, StringTable.GetString2(1383968), ll[l], StringTable.GetString2(470777));
                    }
                }
            }
            T = "";
            // When this branch is taken, every later fragment that embeds j next to BTypeID_ gets
            // 0 instead of the caller's value.
            if (BTypeID_ == StringTable.GetString2(28461))
                j = 0;

            // For this UserId, none of the permission values are tested. s_time and b_time get
            // fixed entries, and T, B and D stay empty.
            if (UserId == StringTable.GetString2(39039))
            {
                s_time = StringTable.GetString2(1395183);
                b_time = StringTable.GetString2(1395204);
            }
            else
            {
                // T only receives its UserId-specific fragment when BNum fails this test, and T is
                // appended at the very end of the text.
                if (BNum == StringTable.GetString2(13187))
                {
                    s_time = StringTable.GetString2(1395183);
                }
                else
                {
                    s_time = StringTable.GetString2(1395237);
                    T = string.Concat(StringTable.GetString2(1395364), UserId, StringTable.GetString2(4510));
                }
                if (PNum == StringTable.GetString2(13187))
                    b_time = StringTable.GetString2(1395204);
                else
                {
                    // When PNum does not match, b_time embeds UserId once if BNum matches and
                    // twice otherwise.
                    if (BNum == StringTable.GetString2(13187))
                    {
                        b_time = string.Concat(StringTable.GetString2(1395397), UserId, StringTable.GetString2(150291));
                    }
                    else
                    {
                        b_time = string.Concat(StringTable.GetString2(1395543), UserId, StringTable.GetString2(1395773), UserId, StringTable.GetString2(150291));
                    }
                }
                // D is only non-empty when ENum fails this test, and B switches between two fixed
                // entries on the same test.
                if (ENum == StringTable.GetString2(13187))
                {
                    B = StringTable.GetString2(195639);
                }
                else
                {
                    B = StringTable.GetString2(1395810);
                    D = string.Concat(StringTable.GetString2(1395925), UserId, StringTable.GetString2(3548));
                }
            }

            // The text is built by plain concatenation, so this order matters. s_time is inserted
            // twice, BTypeID_ with j three times, and the dates twice, and reordering any of these
            // appends changes the result.
            sb.Append(StringTable.GetString2(1395960));
            sb.Append(StringTable.GetString2(1396106));
            sb.Append(StringTable.GetString2(1396236));
            sb.Append(StringTable.GetString2(1396636));
            sb.Append(StringTable.GetString2(1397056));
            sb.Append(StringTable.GetString2(1397476));
            sb.Append(StringTable.GetString2(1397750));
            sb.Append(StringTable.GetString2(1397926));
            sb.Append(StringTable.GetString2(1398188));
            sb.Append(string.Concat(StringTable.GetString2(1394530), s_time, StringTable.GetString2(1398372), BTypeID_, StringTable.GetString2(1352015), j, StringTable.GetString2(1483203)));
            sb.Append(StringTable.GetString2(1483294));
            sb.Append(string.Concat(StringTable.GetString2(1398858), B, StringTable.GetString2(1398899), b_time, StringTable.GetString2(195639)));
            sb.Append(string.Concat(StringTable.GetString2(1483590), D));
            sb.Append(StringTable.GetString2(1399130));
            // K and E are placed directly after the PTypeID_ piece, so even a blank ID list
            // contributes its wrapped empty value here.
            sb.Append(string.Concat(StringTable.GetString2(1399253), BeginDate, StringTable.GetString2(1388567), EndDate, StringTable.GetString2(1399292), DTypeID_, StringTable.GetString2(1399339), PTypeID_, StringTable.GetString2(1388700), K, E));
            sb.Append(string.Concat(StringTable.GetString2(1388711), ETypeID, StringTable.GetString2(1399388), BTypeID_, StringTable.GetString2(1352015), j, StringTable.GetString2(1399499)));
            sb.Append(string.Concat(StringTable.GetString2(1399508), BTypeID_, StringTable.GetString2(1352015), j, StringTable.GetString2(193504)));
            sb.Append(StringTable.GetString2(1399601));
            sb.Append(string.Concat(StringTable.GetString2(1399853), s_time, StringTable.GetString2(1399920)));
            sb.Append(StringTable.GetString2(1399949));
            sb.Append(StringTable.GetString2(1400111));
            sb.Append(StringTable.GetString2(1400387));
            sb.Append(StringTable.GetString2(1400519));
            sb.Append(string.Concat(StringTable.GetString2(1400646), BeginDate, StringTable.GetString2(1400731), EndDate, StringTable.GetString2(3548)));
            sb.Append(StringTable.GetString2(1400774));
            sb.Append(StringTable.GetString2(1400827));
            sb.Append(string.Concat(StringTable.GetString2(1400952), BTypeID_, StringTable.GetString2(1401015), BTypeID_, StringTable.GetString2(97386)));
            sb.Append(StringTable.GetString2(1401048));
            sb.Append(StringTable.GetString2(1401147));
            sb.Append(string.Concat(StringTable.GetString2(1401230), BTypeID_, StringTable.GetString2(1401273), BTypeID_, StringTable.GetString2(1401308), T));

            // The finished text is passed with the empty dt to sql_table on the helper chosen by
            // DbName, and whatever that call returns becomes this method's result.
            return SQLDBManger.getDbHelper(DbName).sql_table(sb.ToString(), dt);
        }
    }
}
