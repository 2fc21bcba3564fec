namespace DBUtility
{
    /// <summary>
    /// Names and SQL fragments of the rights tables (TFS_CLIENTQXDB) that the web editions use.
    /// A member whose own name gives its value (a table or procedure name) takes that name; the
    /// others carry hidden text or hidden key values and are declared empty.
    /// </summary>
    public static class Keys
    {
        /// <summary>权限表名</summary>
        public const string TABLENAME_TFS_CLIENTQXDB = "TFS_CLIENTQXDB";
        /// <summary>权限表更新过程名</summary>
        public const string TFS_CLIENTQXDB_UPDATE = "TFS_CLIENTQXDB_UPDATE";

        // SQL fragments (hidden).
        public const string MDBG_RALMEVEL_COM = "";
        public const string ZDBG_RALMEVEL_COM = "";
        public const string WDBG_RALMEVEL_COM = "";
        public const string WLTTB1 = "";
        public const string WLTTB2 = "";

        // Key values compared against a user's count, group or a type id (hidden).
        public const string USERNUMBER_VALUE = "";
        public const string GroupNumber2 = "";
        public const string Dbtype2 = "";
        public const string GROUPNUMBER_VALUE = "";
        public const string SELECTBILLCONDition = "";
        public const string WLTTB = "";
    }
}
