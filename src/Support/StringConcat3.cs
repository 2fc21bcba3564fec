/*
 * Joins three strings in order; null arguments act as empty.
 */
namespace Support {
    public static class StringConcat3 {
        public static string Concatenate(string a0, string a1, string a2) {
            return a0 + a1 + a2;
        }
    }
}
