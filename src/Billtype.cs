/*
 * Maps an edition and bill-type pair to a string read from StringTable, and yields the empty
 * string when no rule matches. The only logic is the static GetBillTypeCM, which keeps no state,
 * so calls need no set order.
 */
using Support;

namespace DBUtility {
    public partial class Billtype {
        public Billtype() { }

        /// <summary>
        /// String == is ordinal and case-sensitive, so arguments must match the table entries
        /// exactly, including case.
        /// </summary>
        public static string GetBillTypeCM(string EditionName, string BillType, string BillTypeName) {
            // s stays empty unless both the edition and a bill type match, so callers must treat
            // "" as no mapping.
            string s = "";
            string d = EditionName;
            // The edition is checked first against eleven entries. For any other edition, no
            // bill-type branch runs and BillType and BillTypeName are never read.
            if (d == StringTable.GetString2(430)
                || d == StringTable.GetString2(445)
                || d == StringTable.GetString2(460)
                || d == StringTable.GetString2(475)
                || d == StringTable.GetString2(490)
                || d == StringTable.GetString2(505)
                || d == StringTable.GetString2(520)
                || d == StringTable.GetString2(535)
                || d == StringTable.GetString2(550)
                || d == StringTable.GetString2(567)
                || d == StringTable.GetString2(584)) {
                // Branches are tested top to bottom and the first match wins. For example, a
                // BillType equal to entry 615 returns entry 622, and no later branch is evaluated.
                if (BillType == StringTable.GetString2(601)) {
                    s = StringTable.GetString2(606);
                }
                else if (BillType == StringTable.GetString2(615)) {
                    s = StringTable.GetString2(622);
                }
                else if (BillType == StringTable.GetString2(639)) {
                    s = StringTable.GetString2(646);
                }
                else if (BillType == StringTable.GetString2(665)) {
                    s = StringTable.GetString2(670);
                }
                else if (BillType == StringTable.GetString2(677)) {
                    s = StringTable.GetString2(680);
                }
                else if (BillType == StringTable.GetString2(695)) {
                    s = StringTable.GetString2(700);
                }
                else if (BillType == StringTable.GetString2(717)) {
                    s = StringTable.GetString2(724);
                }
                else if (BillType == StringTable.GetString2(753)) {
                    s = StringTable.GetString2(758);
                }
                else if (BillType == StringTable.GetString2(775)) {
                    s = StringTable.GetString2(780);
                }
                else if (BillType == StringTable.GetString2(805)) {
                    s = StringTable.GetString2(810);
                }
                else if (BillType == StringTable.GetString2(827)) {
                    s = StringTable.GetString2(834);
                }
                else if (BillType == StringTable.GetString2(857)) {
                    s = StringTable.GetString2(864);
                }
                else if (BillType == StringTable.GetString2(889)) {
                    s = StringTable.GetString2(892);
                }
                else if (BillType == StringTable.GetString2(921)) {
                    s = StringTable.GetString2(926);
                }
                else if (BillType == StringTable.GetString2(941)) {
                    s = StringTable.GetString2(946);
                }
                else if (BillType == StringTable.GetString2(985) && BillTypeName == StringTable.GetString2(990)) {
                    s = StringTable.GetString2(1003);
                }
            }
            // One exit point returns either the matched entry or the initial empty string.
            return s;
        }
    }
}
