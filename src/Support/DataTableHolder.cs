/*
 * Both properties build a new empty DataTable on every read, so no caller shares an instance with
 * another.
 */
using System.Data;

namespace Support {
    public static class DataTableHolder {
        public static DataTable DataTable {
            get {
                return new DataTable();
            }
        }

        public static DataTable Empty {
            get {
                return new DataTable();
            }
        }
    }
}
