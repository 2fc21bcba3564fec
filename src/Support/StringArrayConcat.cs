/*
 * Joins every string in order; null elements count as empty strings.
 */
namespace Support {
    public static class StringArrayConcat {
        public static string Concatenate(string[] values) {
            return string.Concat(values);
        }
    }
}
