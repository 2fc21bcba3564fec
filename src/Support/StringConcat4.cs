/*
 * Joins four strings in order; null arguments act as empty.
 */
namespace Support {
    public static class StringConcat4 {
        public static string Concatenate(string a0, string a1, string a2, string a3) {
            return a0 + a1 + a2 + a3;
        }
    }
}
