/*
 * Casts an object to DataRow; null passes through, and other types throw InvalidCastException.
 */
using System.Data;

namespace Support {
    public static class DataRowCast {
        public static DataRow ToDataRow(object a0) {
            return (DataRow)a0;
        }
    }
}
