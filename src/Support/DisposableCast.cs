/*
 * Returns the object as IDisposable, or null when it does not implement it.
 */
using System;

namespace Support {
    public static class DisposableCast {
        public static IDisposable AsDisposable(object a0) {
            return a0 as IDisposable;
        }
    }
}
