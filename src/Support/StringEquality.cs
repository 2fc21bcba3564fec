/*
 * Compares two strings ordinally; two nulls are equal, and null never equals text.
 */
namespace Support {
    public static class StringEquality {
        public static bool AreEqual(string a0, string a1) {
            return a0 == a1;
        }
    }
}
