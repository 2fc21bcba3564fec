/*
 * Relabels each row of a receipt table in place. For one edition string, it maps the row's
 * SYNCMARK value to a bill-type name written into C_NAME, after first saving the row's previous
 * C_NAME into BILLNAME. GetBillTypeName makes sure the three columns exist. Then, for every row,
 * it picks the first edition group whose keys resolve through StringTable.GetString2 to a string
 * equal to EditionName, and walks that group's chain of SYNCMARK comparisons. IsEdition does each
 * group test by comparing the edition against each key's string in turn. All mark and name strings
 * come from StringTable by integer key, so each mapping is held in a pair of keys rather than in
 * literals.
 */
using System;
using System.Linq;
using System.Data;
using Support;

namespace DBUtility
{
    public partial class Billtype
    {/// <summary>
        /// 根据回执联版本的不同取回执联单据类型对应的名称
        /// </summary>
        /// 
        /// <param name="EditionName">回执联的版本</param>
        /// <param name="dt">原回执联的表格</param>
        /// <returns>返回带有“单据类型”列</returns>
        public static DataTable GetBillTypeName(string EditionName, DataTable dt)
        {
            // The three column checks let callers pass a table that lacks any of these columns.
            // Without them, the row indexers below would throw for a missing column. An added
            // column is typed as string, and every existing row holds DBNull in it until a value
            // is set.
            if (!dt.Columns.Contains("SYNCMARK"))
            {
                DataColumn dc1 = dt.Columns.Add("SYNCMARK", typeof(string));
            }
            // If C_NAME is created here, each row's BILLNAME is copied from DBNull. C_NAME also
            // stays DBNull for rows whose mark matches no pair in the chosen group.
            if (!dt.Columns.Contains("C_NAME"))
            {
                DataColumn dc = dt.Columns.Add("C_NAME", typeof(string));
            }
            // BILLNAME is the column that keeps the incoming C_NAME once C_NAME has been replaced
            // by the mapped name.
            if (!dt.Columns.Contains("BILLNAME"))
            {
                DataColumn BILLNAMEdc = dt.Columns.Add("BILLNAME", typeof(string));
            }
            // Only field values change inside the loop. No rows are added or removed, so the Rows
            // collection being enumerated is not modified while it is walked.
            foreach (DataRow dataRow in dt.Rows)
            {
                // BILLNAME is copied before any branch can overwrite C_NAME, so it keeps the
                // incoming name. The only branch that later replaces BILLNAME too is the mark-2997
                // case in the group tested sixth.
                dataRow["BILLNAME"] = dataRow["C_NAME"];
                // DBNull.ToString() returns an empty string, so a row with no mark yields an empty
                // string that is compared like any other mark. This includes every row when
                // SYNCMARK was just added.
                string syncMark = dataRow["SYNCMARK"].ToString();
                // Edition groups are tested in a fixed order and only the first match runs. An
                // edition found in no group leaves C_NAME untouched, so BILLNAME and C_NAME end up
                // equal. Example: with EditionName equal to GetString2(2066), a row whose SYNCMARK
                // equals GetString2(665) ends with BILLNAME holding the old C_NAME and C_NAME
                // holding GetString2(670). The edition test does not depend on the row but is
                // repeated for every row.
                if (IsEdition(EditionName, 2066, 2083, 2100, 2113, 2130, 2349))
                {
                    // Within a group the comparisons form an else-if chain, so the first mark that
                    // matches wins. A mark that matches none keeps its original C_NAME.
                    if (syncMark == StringTable.GetString2(665))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(670);
                    }
                    else if (syncMark == StringTable.GetString2(677))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(680);
                    }
                    else if (syncMark == StringTable.GetString2(601))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(606);
                    }
                    else if (syncMark == StringTable.GetString2(695))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(700);
                    }
                    else if (syncMark == StringTable.GetString2(2287))
                    {
                        // In this group, marks 2287 and 2290 lead to names 622 and 646. The third,
                        // fifth and seventh groups reach the same two names from marks 2164 and
                        // 2171, and the sixth from 615 and 639. So one name can come from
                        // different mark keys depending on the edition.
                        dataRow["C_NAME"] = StringTable.GetString2(622);
                    }
                    else if (syncMark == StringTable.GetString2(2290))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(646);
                    }
                    else if (syncMark == StringTable.GetString2(753))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(758);
                    }
                    else if (syncMark == StringTable.GetString2(889))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(892);
                    }
                    else if (syncMark == StringTable.GetString2(805))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(810);
                    }
                    else if (syncMark == StringTable.GetString2(2457))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(724);
                    }
                    else if (syncMark == StringTable.GetString2(2418))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(2399);
                    }
                    else if (syncMark == StringTable.GetString2(2462))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(2379);
                    }
                    else if (syncMark == StringTable.GetString2(2961))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(2968);
                    }
                }
                else if (IsEdition(EditionName, 1952, 1971, 1990, 2009, 2028, 2047))
                {
                    // The second group repeats the first group's pairs in the same order and adds
                    // two more entries.
                    if (syncMark == StringTable.GetString2(665))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(670);
                    }
                    else if (syncMark == StringTable.GetString2(677))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(680);
                    }
                    else if (syncMark == StringTable.GetString2(601))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(606);
                    }
                    else if (syncMark == StringTable.GetString2(695) || syncMark == StringTable.GetString2(2985))
                    {
                        // Both mark 695 and mark 2985 yield name 700 here. Every other group maps
                        // only 695 to it.
                        dataRow["C_NAME"] = StringTable.GetString2(700);
                    }
                    else if (syncMark == StringTable.GetString2(2450))
                    {
                        // Only this group maps mark 2450, giving name 2425.
                        dataRow["C_NAME"] = StringTable.GetString2(2425);
                    }
                    else if (syncMark == StringTable.GetString2(2287))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(622);
                    }
                    else if (syncMark == StringTable.GetString2(2290))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(646);
                    }
                    else if (syncMark == StringTable.GetString2(753))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(758);
                    }
                    else if (syncMark == StringTable.GetString2(889))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(892);
                    }
                    else if (syncMark == StringTable.GetString2(805))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(810);
                    }
                    else if (syncMark == StringTable.GetString2(2457))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(724);
                    }
                    else if (syncMark == StringTable.GetString2(2418))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(2399);
                    }
                    else if (syncMark == StringTable.GetString2(2462))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(2379);
                    }
                    else if (syncMark == StringTable.GetString2(2961))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(2968);
                    }
                }
                else if (IsEdition(EditionName, 1028, 1258, 1279, 1300, 1321, 1342, 1365, 1386, 1407, 2575)
                    || IsEdition(EditionName, 1049, 1428, 1453, 1478, 1503, 1528, 1553, 1578, 1605, 1622, 2746, 2773, 2798))
                {
                    // The two IsEdition calls joined by || in the condition act as one group: a
                    // match in either list selects this chain. Compared with the first two groups,
                    // this one adds marks 941, 985, 2211, 2218, 775 and 921. Its last pair maps
                    // mark 2392 to name 2379.
                    if (syncMark == StringTable.GetString2(665))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(670);
                    }
                    else if (syncMark == StringTable.GetString2(941))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(2147);
                    }
                    else if (syncMark == StringTable.GetString2(985))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(2185);
                    }
                    else if (syncMark == StringTable.GetString2(2211))
                    {
                        // Marks 2211 and 2218 lead to names 834 and 864. The fourth group reaches
                        // those names from 2293 and 2300, and the sixth from 2483 and 2476.
                        dataRow["C_NAME"] = StringTable.GetString2(834);
                    }
                    else if (syncMark == StringTable.GetString2(2218))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(864);
                    }
                    else if (syncMark == StringTable.GetString2(775))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(780);
                    }
                    else if (syncMark == StringTable.GetString2(677))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(680);
                    }
                    else if (syncMark == StringTable.GetString2(921))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(926);
                    }
                    else if (syncMark == StringTable.GetString2(601))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(606);
                    }
                    else if (syncMark == StringTable.GetString2(695))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(700);
                    }
                    else if (syncMark == StringTable.GetString2(2164))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(622);
                    }
                    else if (syncMark == StringTable.GetString2(2171))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(646);
                    }
                    else if (syncMark == StringTable.GetString2(753))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(758);
                    }
                    else if (syncMark == StringTable.GetString2(889))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(892);
                    }
                    else if (syncMark == StringTable.GetString2(2204))
                    {
                        // Name 810 comes from mark 2204 in this group and the seventh, but from
                        // mark 805 elsewhere.
                        dataRow["C_NAME"] = StringTable.GetString2(810);
                    }
                    else if (syncMark == StringTable.GetString2(2178))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(724);
                    }
                    else if (syncMark == StringTable.GetString2(2392))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(2379);
                    }
                }
                else if (IsEdition(EditionName, 1664, 1689, 1714, 1739, 1764, 1789, 1814, 1839, 1864, 1889, 1914, 1933, 2596, 2633, 2670, 2689, 2708, 2727))
                {
                    // The fourth group has no entry leading to name 2379, so in these editions
                    // that name is never set. Its last pair uses mark 717 for name 724, where the
                    // other groups use 2457 or 2178.
                    if (syncMark == StringTable.GetString2(665))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(670);
                    }
                    else if (syncMark == StringTable.GetString2(941))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(2147);
                    }
                    else if (syncMark == StringTable.GetString2(677))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(680);
                    }
                    else if (syncMark == StringTable.GetString2(921))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(926);
                    }
                    else if (syncMark == StringTable.GetString2(2300))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(864);
                    }
                    else if (syncMark == StringTable.GetString2(2293))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(834);
                    }
                    else if (syncMark == StringTable.GetString2(985))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(2185);
                    }
                    else if (syncMark == StringTable.GetString2(775))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(780);
                    }
                    else if (syncMark == StringTable.GetString2(601))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(606);
                    }
                    else if (syncMark == StringTable.GetString2(695))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(700);
                    }
                    else if (syncMark == StringTable.GetString2(2287))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(622);
                    }
                    else if (syncMark == StringTable.GetString2(2290))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(646);
                    }
                    else if (syncMark == StringTable.GetString2(753))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(758);
                    }
                    else if (syncMark == StringTable.GetString2(889))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(892);
                    }
                    else if (syncMark == StringTable.GetString2(805))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(810);
                    }
                    else if (syncMark == StringTable.GetString2(717))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(724);
                    }
                }
                else if (IsEdition(EditionName, 1074, 1095, 1116, 1137, 1158, 1173, 1190, 1207, 1224, 1241))
                {
                    // The fifth group is a shorter chain. Mark 2467 is its only way to name 2379.
                    if (syncMark == StringTable.GetString2(665))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(670);
                    }
                    else if (syncMark == StringTable.GetString2(941))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(2147);
                    }
                    else if (syncMark == StringTable.GetString2(677))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(680);
                    }
                    else if (syncMark == StringTable.GetString2(601))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(606);
                    }
                    else if (syncMark == StringTable.GetString2(695))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(700);
                    }
                    else if (syncMark == StringTable.GetString2(2164))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(622);
                    }
                    else if (syncMark == StringTable.GetString2(2171))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(646);
                    }
                    else if (syncMark == StringTable.GetString2(753))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(758);
                    }
                    else if (syncMark == StringTable.GetString2(889))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(892);
                    }
                    else if (syncMark == StringTable.GetString2(805))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(810);
                    }
                    else if (syncMark == StringTable.GetString2(2467))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(2379);
                    }
                }
                else if (IsEdition(EditionName, 430, 445, 460, 475, 490, 505, 520, 535, 550, 567, 2366, 2817, 2848, 2871, 2886, 2899, 2912, 2933, 2946))
                {
                    // The sixth group has the longest chain. It adds one pair that also rewrites
                    // BILLNAME.
                    if (syncMark == StringTable.GetString2(665))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(670);
                    }
                    else if (syncMark == StringTable.GetString2(941))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(2147);
                    }
                    else if (syncMark == StringTable.GetString2(677))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(680);
                    }
                    else if (syncMark == StringTable.GetString2(601))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(606);
                    }
                    else if (syncMark == StringTable.GetString2(695))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(700);
                    }
                    else if (syncMark == StringTable.GetString2(615))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(622);
                    }
                    else if (syncMark == StringTable.GetString2(639))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(646);
                    }
                    else if (syncMark == StringTable.GetString2(2992))
                    {
                        // Marks 2992 and 775 both end in name 758 here. In other groups, 775
                        // yields 780 and 753 yields 758, and this group has no 753 entry.
                        dataRow["C_NAME"] = StringTable.GetString2(758);
                    }
                    else if (syncMark == StringTable.GetString2(775))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(758);
                    }
                    else if (syncMark == StringTable.GetString2(889))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(892);
                    }
                    else if (syncMark == StringTable.GetString2(921))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(926);
                    }
                    else if (syncMark == StringTable.GetString2(805))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(810);
                    }
                    else if (syncMark == StringTable.GetString2(985))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(2185);
                    }
                    else if (syncMark == StringTable.GetString2(2476))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(864);
                    }
                    else if (syncMark == StringTable.GetString2(2483))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(834);
                    }
                    else if (syncMark == StringTable.GetString2(2462))
                    {
                        // Mark 2462 leads to name 2379 here and in the first two groups.
                        dataRow["C_NAME"] = StringTable.GetString2(2379);
                    }
                    else if (syncMark == StringTable.GetString2(2997))
                    {
                        // This is the only pair that also sets BILLNAME, overwriting the copy made
                        // at the top of the loop. For this mark, the row's previous C_NAME is
                        // therefore not kept in any column.
                        dataRow["C_NAME"] = StringTable.GetString2(3000);
                        dataRow["BILLNAME"] = StringTable.GetString2(3031);
                    }
                }
                else if (IsEdition(EditionName, 1647))
                {
                    // This single-key group matches one edition. It uses the fifth group's pairs,
                    // except that name 810 comes from mark 2204 and name 2379 from mark 2392, as
                    // in the third group.
                    if (syncMark == StringTable.GetString2(665))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(670);
                    }
                    else if (syncMark == StringTable.GetString2(941))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(2147);
                    }
                    else if (syncMark == StringTable.GetString2(677))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(680);
                    }
                    else if (syncMark == StringTable.GetString2(601))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(606);
                    }
                    else if (syncMark == StringTable.GetString2(695))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(700);
                    }
                    else if (syncMark == StringTable.GetString2(2164))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(622);
                    }
                    else if (syncMark == StringTable.GetString2(2171))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(646);
                    }
                    else if (syncMark == StringTable.GetString2(753))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(758);
                    }
                    else if (syncMark == StringTable.GetString2(889))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(892);
                    }
                    else if (syncMark == StringTable.GetString2(2204))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(810);
                    }
                    else if (syncMark == StringTable.GetString2(2392))
                    {
                        dataRow["C_NAME"] = StringTable.GetString2(2379);
                    }
                }
            }
            // The same DataTable instance passed in is returned, so a caller still holding the
            // argument sees every change. A null dt throws at the first Columns access before any
            // row is touched.
            return dt;
        }

        /// <summary>
        /// Returns true when editionName equals the StringTable string of any given key. With an
        /// empty key list it returns false without any lookup.
        /// </summary>
        private static bool IsEdition(string editionName, params int[] editionKeys)
        {
            // Keys are looked up in the order given and the scan stops at the first hit, so later
            // keys are not looked up once one matches.
            foreach (int editionKey in editionKeys)
            {
                // String == is an ordinal, case-sensitive comparison, so the edition must match
                // the looked-up text exactly, with no trimming or case folding.
                if (editionName == StringTable.GetString2(editionKey))
                {
                    return true;
                }
            }
            // Reached only when no key's string equals editionName. The caller then moves on to
            // the next group, or leaves the row unmapped after the last one.
            return false;
        }
    }
}
