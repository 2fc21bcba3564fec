/*
 * Translates a bill type into a result string that depends on the edition name, using only strings
 * fetched from StringTable.GetString2 by integer index. GetBillTypeid walks an ordered chain of
 * edition checks: one direct comparison first, then five groups tested through IsEditionOf. Inside
 * the first matching edition branch it walks a second chain of bill type comparisons, and each
 * comparison fetches both the key and the result from the table. IsEditionOf is the shared helper
 * that tests an edition name against a list of table indices. Nothing is cached or stored between
 * calls, so every call reads the table again for each comparison it makes.
 */
using Support;

namespace DBUtility
{
    public partial class Billtype
    {
        /// <summary>
        /// Returns the table string picked by the first edition branch whose name equals
        /// EditionName and, inside that branch, by the first key that equals BillType. Once an
        /// edition branch is entered, no later edition branch is tried, even if BillType matches
        /// none of its keys. The same BillType can give different results per edition. For example,
        /// a BillType equal to GetString2(622) yields GetString2(2164) in the single-edition branch
        /// and in the groups starting at indices 1074 and 1028. It yields GetString2(2287) in the
        /// groups starting at 1952 and 1664, and GetString2(615) in the group starting at 2366.
        /// </summary>
        public static string GetBillTypeid(string BillType, string EditionName)
        {
            // Returned unchanged, as an empty string, when EditionName matches no edition branch,
            // or when BillType matches no key in the branch that was entered.
            string result = "";
            // This is the only edition checked by a direct comparison rather than through
            // IsEditionOf, and it is tested first. String == compares by value, ordinally and
            // case-sensitively, so a name differing only in case or surrounding spaces matches
            // neither this branch nor any group below.
            if (EditionName == StringTable.GetString2(1647))
            {
                // Example: with EditionName equal to GetString2(1647) and BillType equal to
                // GetString2(2262), result becomes GetString2(2255). The method then returns it
                // without testing any later key or edition.
                if (BillType == StringTable.GetString2(2262))
                {
                    result = StringTable.GetString2(2255);
                }
                else if (BillType == StringTable.GetString2(2147))
                {
                    result = StringTable.GetString2(941);
                }
                else if (BillType == StringTable.GetString2(670))
                {
                    result = StringTable.GetString2(665);
                }
                else if (BillType == StringTable.GetString2(680))
                {
                    result = StringTable.GetString2(677);
                }
                else if (BillType == StringTable.GetString2(606))
                {
                    result = StringTable.GetString2(601);
                }
                else if (BillType == StringTable.GetString2(700))
                {
                    result = StringTable.GetString2(695);
                }
                else if (BillType == StringTable.GetString2(622))
                {
                    result = StringTable.GetString2(2164);
                }
                else if (BillType == StringTable.GetString2(646))
                {
                    result = StringTable.GetString2(2171);
                }
                else if (BillType == StringTable.GetString2(758))
                {
                    result = StringTable.GetString2(753);
                }
                else if (BillType == StringTable.GetString2(892))
                {
                    result = StringTable.GetString2(889);
                }
                else if (BillType == StringTable.GetString2(810))
                {
                    result = StringTable.GetString2(2204);
                }
                else if (BillType == StringTable.GetString2(2379))
                {
                    // This branch has twelve bill type keys. A BillType equal to GetString2(780)
                    // or GetString2(834) is handled by several group branches but is not among
                    // these keys, so for this edition it leaves result empty.
                    result = StringTable.GetString2(2392);
                }
            }
            else if (IsEditionOf(EditionName, 1952, 1971, 1990, 2009, 2028, 2047, 2066, 2083, 2100, 2113, 2130, 2349))
            {
                // This group is reached only when EditionName is not GetString2(1647) but equals
                // one of the twelve strings at the listed indices. It has no key for
                // GetString2(2147), so that BillType gives an empty result for these editions. The
                // single-edition branch and the groups starting at 1074, 1028 and 1664 map the
                // same BillType to GetString2(941).
                if (BillType == StringTable.GetString2(606))
                {
                    result = StringTable.GetString2(601);
                }
                else if (BillType == StringTable.GetString2(622))
                {
                    result = StringTable.GetString2(2287);
                }
                else if (BillType == StringTable.GetString2(646))
                {
                    result = StringTable.GetString2(2290);
                }
                else if (BillType == StringTable.GetString2(2399))
                {
                    result = StringTable.GetString2(2418);
                }
                else if (BillType == StringTable.GetString2(670))
                {
                    result = StringTable.GetString2(665);
                }
                else if (BillType == StringTable.GetString2(680))
                {
                    result = StringTable.GetString2(677);
                }
                else if (BillType == StringTable.GetString2(700))
                {
                    result = StringTable.GetString2(695);
                }
                else if (BillType == StringTable.GetString2(2425))
                {
                    result = StringTable.GetString2(2450);
                }
                else if (BillType == StringTable.GetString2(724))
                {
                    result = StringTable.GetString2(2457);
                }
                else if (BillType == StringTable.GetString2(758))
                {
                    result = StringTable.GetString2(753);
                }
                else if (BillType == StringTable.GetString2(780))
                {
                    result = StringTable.GetString2(775);
                }
                else if (BillType == StringTable.GetString2(2185))
                {
                    result = StringTable.GetString2(985);
                }
                else if (BillType == StringTable.GetString2(810))
                {
                    result = StringTable.GetString2(2204);
                }
                else if (BillType == StringTable.GetString2(834))
                {
                    result = StringTable.GetString2(2211);
                }
                else if (BillType == StringTable.GetString2(864))
                {
                    result = StringTable.GetString2(2218);
                }
                else if (BillType == StringTable.GetString2(892))
                {
                    result = StringTable.GetString2(889);
                }
                else if (BillType == StringTable.GetString2(926))
                {
                    result = StringTable.GetString2(921);
                }
                else if (BillType == StringTable.GetString2(2379))
                {
                    // In this group the key GetString2(2379) yields GetString2(2462), whereas the
                    // single-edition branch maps the same key to GetString2(2392).
                    result = StringTable.GetString2(2462);
                }
            }
            else if (IsEditionOf(EditionName, 1074, 1095, 1116, 1137, 1158, 1173, 1190, 1207, 1224, 1241))
            {
                // This group lists ten edition indices. Many of its keys are the same as in the
                // 1952 group, but some results differ. For example, it maps GetString2(810) to
                // GetString2(805) where the 1952 group gives GetString2(2204).
                if (BillType == StringTable.GetString2(606))
                {
                    result = StringTable.GetString2(601);
                }
                else if (BillType == StringTable.GetString2(2147))
                {
                    result = StringTable.GetString2(941);
                }
                else if (BillType == StringTable.GetString2(622))
                {
                    result = StringTable.GetString2(2164);
                }
                else if (BillType == StringTable.GetString2(646))
                {
                    result = StringTable.GetString2(2171);
                }
                else if (BillType == StringTable.GetString2(670))
                {
                    result = StringTable.GetString2(665);
                }
                else if (BillType == StringTable.GetString2(680))
                {
                    result = StringTable.GetString2(677);
                }
                else if (BillType == StringTable.GetString2(700))
                {
                    result = StringTable.GetString2(695);
                }
                else if (BillType == StringTable.GetString2(724))
                {
                    result = StringTable.GetString2(2178);
                }
                else if (BillType == StringTable.GetString2(758))
                {
                    result = StringTable.GetString2(753);
                }
                else if (BillType == StringTable.GetString2(780))
                {
                    result = StringTable.GetString2(775);
                }
                else if (BillType == StringTable.GetString2(2185))
                {
                    result = StringTable.GetString2(985);
                }
                else if (BillType == StringTable.GetString2(810))
                {
                    result = StringTable.GetString2(805);
                }
                else if (BillType == StringTable.GetString2(834))
                {
                    result = StringTable.GetString2(2211);
                }
                else if (BillType == StringTable.GetString2(864))
                {
                    result = StringTable.GetString2(2218);
                }
                else if (BillType == StringTable.GetString2(892))
                {
                    result = StringTable.GetString2(889);
                }
                else if (BillType == StringTable.GetString2(926))
                {
                    result = StringTable.GetString2(921);
                }
                else if (BillType == StringTable.GetString2(2379))
                {
                    // Here GetString2(2379) yields a third distinct result, GetString2(2467), so
                    // that key depends on which group the edition falls in.
                    result = StringTable.GetString2(2467);
                }
            }
            else if (IsEditionOf(EditionName, 1028, 1049, 1258, 1279, 1300, 1321, 1342, 1365, 1386, 1407, 1428, 1453, 1478, 1503, 1528, 1553, 1578, 1605, 1622))
            {
                // This is the largest group, with nineteen edition indices. IsEditionOf may make
                // up to nineteen table lookups before this branch is chosen or skipped, on top of
                // the lookups already made by the earlier edition checks.
                if (BillType == StringTable.GetString2(606))
                {
                    result = StringTable.GetString2(601);
                }
                else if (BillType == StringTable.GetString2(622))
                {
                    result = StringTable.GetString2(2164);
                }
                else if (BillType == StringTable.GetString2(646))
                {
                    result = StringTable.GetString2(2171);
                }
                else if (BillType == StringTable.GetString2(2147))
                {
                    result = StringTable.GetString2(941);
                }
                else if (BillType == StringTable.GetString2(670))
                {
                    result = StringTable.GetString2(665);
                }
                else if (BillType == StringTable.GetString2(680))
                {
                    result = StringTable.GetString2(677);
                }
                else if (BillType == StringTable.GetString2(700))
                {
                    result = StringTable.GetString2(695);
                }
                else if (BillType == StringTable.GetString2(2379))
                {
                    result = StringTable.GetString2(2392);
                }
                else if (BillType == StringTable.GetString2(724))
                {
                    result = StringTable.GetString2(2178);
                }
                else if (BillType == StringTable.GetString2(758))
                {
                    result = StringTable.GetString2(753);
                }
                else if (BillType == StringTable.GetString2(780))
                {
                    result = StringTable.GetString2(775);
                }
                else if (BillType == StringTable.GetString2(2185))
                {
                    result = StringTable.GetString2(985);
                }
                else if (BillType == StringTable.GetString2(810))
                {
                    result = StringTable.GetString2(2204);
                }
                else if (BillType == StringTable.GetString2(834))
                {
                    result = StringTable.GetString2(2211);
                }
                else if (BillType == StringTable.GetString2(864))
                {
                    result = StringTable.GetString2(2218);
                }
                else if (BillType == StringTable.GetString2(892))
                {
                    result = StringTable.GetString2(889);
                }
                else if (BillType == StringTable.GetString2(926))
                {
                    result = StringTable.GetString2(921);
                }
                else if (BillType == StringTable.GetString2(2232))
                {
                    // Only this group has a key at index 2232. For every other edition, a BillType
                    // equal to GetString2(2232) leaves result empty.
                    result = StringTable.GetString2(2225);
                }
            }
            else if (IsEditionOf(EditionName, 1664, 1689, 1714, 1739, 1764, 1789, 1814, 1839, 1864, 1889, 1914, 1933))
            {
                // This group maps 622 and 646 the same way as the 1952 group, to GetString2(2287)
                // and GetString2(2290). It is the only branch that tests the keys at 2312 and
                // 2332.
                if (BillType == StringTable.GetString2(606))
                {
                    result = StringTable.GetString2(601);
                }
                else if (BillType == StringTable.GetString2(2147))
                {
                    result = StringTable.GetString2(941);
                }
                else if (BillType == StringTable.GetString2(622))
                {
                    result = StringTable.GetString2(2287);
                }
                else if (BillType == StringTable.GetString2(646))
                {
                    result = StringTable.GetString2(2290);
                }
                else if (BillType == StringTable.GetString2(670))
                {
                    result = StringTable.GetString2(665);
                }
                else if (BillType == StringTable.GetString2(680))
                {
                    result = StringTable.GetString2(677);
                }
                else if (BillType == StringTable.GetString2(700))
                {
                    result = StringTable.GetString2(695);
                }
                else if (BillType == StringTable.GetString2(724))
                {
                    result = StringTable.GetString2(717);
                }
                else if (BillType == StringTable.GetString2(758))
                {
                    result = StringTable.GetString2(753);
                }
                else if (BillType == StringTable.GetString2(780))
                {
                    result = StringTable.GetString2(775);
                }
                else if (BillType == StringTable.GetString2(2185))
                {
                    result = StringTable.GetString2(985);
                }
                else if (BillType == StringTable.GetString2(810))
                {
                    result = StringTable.GetString2(805);
                }
                else if (BillType == StringTable.GetString2(834))
                {
                    result = StringTable.GetString2(2293);
                }
                else if (BillType == StringTable.GetString2(864))
                {
                    result = StringTable.GetString2(2300);
                }
                else if (BillType == StringTable.GetString2(892))
                {
                    result = StringTable.GetString2(889);
                }
                else if (BillType == StringTable.GetString2(926))
                {
                    result = StringTable.GetString2(921);
                }
                else if (BillType == StringTable.GetString2(2312))
                {
                    result = StringTable.GetString2(2307);
                }
                else if (BillType == StringTable.GetString2(2332))
                {
                    result = StringTable.GetString2(2327);
                }
                else if (BillType == StringTable.GetString2(2379))
                {
                    result = StringTable.GetString2(2462);
                }
            }
            else if (IsEditionOf(EditionName, 2366, 430, 445, 460, 475, 490, 505, 535, 520, 550, 567, 584))
            {
                // Each key index appears once in this chain, and the chain runs in a different
                // order from the other groups. The order only changes how many lookups happen
                // before a match. This is also the only group with keys at 946 and 1003, which map
                // to GetString2(941) and GetString2(985).
                if (BillType == StringTable.GetString2(606))
                {
                    result = StringTable.GetString2(601);
                }
                else if (BillType == StringTable.GetString2(622))
                {
                    result = StringTable.GetString2(615);
                }
                else if (BillType == StringTable.GetString2(646))
                {
                    result = StringTable.GetString2(639);
                }
                else if (BillType == StringTable.GetString2(670))
                {
                    result = StringTable.GetString2(665);
                }
                else if (BillType == StringTable.GetString2(680))
                {
                    result = StringTable.GetString2(677);
                }
                else if (BillType == StringTable.GetString2(700))
                {
                    result = StringTable.GetString2(695);
                }
                else if (BillType == StringTable.GetString2(724))
                {
                    result = StringTable.GetString2(717);
                }
                else if (BillType == StringTable.GetString2(758))
                {
                    result = StringTable.GetString2(775);
                }
                else if (BillType == StringTable.GetString2(780))
                {
                    result = StringTable.GetString2(775);
                }
                else if (BillType == StringTable.GetString2(2185))
                {
                    result = StringTable.GetString2(985);
                }
                else if (BillType == StringTable.GetString2(810))
                {
                    result = StringTable.GetString2(805);
                }
                else if (BillType == StringTable.GetString2(2379))
                {
                    result = StringTable.GetString2(2462);
                }
                else if (BillType == StringTable.GetString2(892))
                {
                    result = StringTable.GetString2(889);
                }
                else if (BillType == StringTable.GetString2(926))
                {
                    result = StringTable.GetString2(921);
                }
                else if (BillType == StringTable.GetString2(864))
                {
                    result = StringTable.GetString2(2476);
                }
                else if (BillType == StringTable.GetString2(834))
                {
                    result = StringTable.GetString2(2483);
                }
                else if (BillType == StringTable.GetString2(946))
                {
                    result = StringTable.GetString2(941);
                }
                else if (BillType == StringTable.GetString2(1003))
                {
                    result = StringTable.GetString2(985);
                }
            }
            // The method returns either the value set by the single matching key or the initial
            // empty string. There is no fallback to another edition's mapping.
            return result;
        }

        /// <summary>
        /// Returns true as soon as editionName equals the table string at one of the given indices,
        /// checking them in argument order. Returns false when none match, including when no
        /// indices are passed. The order of indices in a call affects only how many lookups run,
        /// not the outcome.
        /// </summary>
        private static bool IsEditionOf(string editionName, params int[] editionIds)
        {
            foreach (int editionId in editionIds)
            {
                // The string is fetched for each index on every call, so the cost of one check
                // grows with the length of the index list.
                if (editionName == StringTable.GetString2(editionId))
                {
                    return true;
                }
            }
            // Reached only after every index has been compared without a match. GetBillTypeid then
            // moves on to its next edition branch.
            return false;
        }
    }
}
