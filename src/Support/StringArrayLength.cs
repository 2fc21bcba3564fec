/*
 * Returns a string array's length; a null array throws NullReferenceException.
 */
namespace Support {
    public static class StringArrayLength {
        public static int GetLength(string[] x) {
            return x.Length;
        }
    }
}
