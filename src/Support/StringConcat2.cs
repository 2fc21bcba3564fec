/*
 * Joins two strings in order; a null argument acts as empty.
 */
namespace Support {
    public static class StringConcat2 {
        public static string Concatenate(string a0, string a1) {
            return a0 + a1;
        }
    }
}
