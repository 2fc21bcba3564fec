/*
 * Allocates a zero-filled char array; a negative length throws OverflowException.
 */
namespace Support {
    public static class CharArrayFactory {
        public static char[] CreateCharArray(int length) {
            return new char[length];
        }
    }
}
