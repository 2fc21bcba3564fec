/*
 * Allocates a string array of nulls; a negative length throws OverflowException.
 */
namespace Support {
    public static class StringArrayFactory {
        public static string[] CreateStringArray(int length) {
            return new string[length];
        }
    }
}
