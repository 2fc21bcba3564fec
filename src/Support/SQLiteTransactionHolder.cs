using System.Data.SQLite;

namespace Support {
    /// <summary>
    /// The transaction a SQLite fill starts from: none is open until the fill opens one.
    /// </summary>
    public static class SQLiteTransactionHolder {
        public static readonly SQLiteTransaction SQLiteTransaction = null;
    }
}
