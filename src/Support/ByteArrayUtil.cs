/*
 * Returns a byte array's length; a null array throws NullReferenceException.
 */
namespace Support {
    public static class ByteArrayUtil {
        public static int GetLength(byte[] x) {
            return x.Length;
        }
    }
}
