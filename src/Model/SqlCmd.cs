namespace Model
{
    /// <summary>
    /// SQL scripts that DbTable runs against the phone's SQLite file to create its tables. Their
    /// text is not in the repository (hidden strings), so each is declared empty; none is invented.
    /// </summary>
    public static class SqlCmd
    {
        public const string PBL_PHONE_INFO_FULL = "";
        public const string PBL_PHONE_INIT_FULL = "";
        public const string PBL_PHONE_RULE_FULL = "";
        public const string PBL_PHONE_GROUP_FULL = "";
        public const string PBL_PHONE_MUSIC_FULL = "";
        public const string PBL_PRODUCT_INFO_FULL = "";
        public const string PBL_PRODUCT_GROUP_FULL = "";
        public const string PBL_HOST_INFO_FULL = "";
    }
}
