/*
 * Allocates an object array of nulls; a negative length throws OverflowException.
 */
namespace Support {
    public static class ObjectArrayFactory {
        public static object[] CreateObjectArray(int length) {
            return new object[length];
        }
    }
}
