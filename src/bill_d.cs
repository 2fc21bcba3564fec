namespace DBUtility
{
    /// <summary>
    /// Texts looked up by number: SQL templates, procedure names and parameter values that
    /// SqlPhoneInterface and PriceTrackPhoneInterface read. Their text is hidden (not in the
    /// repository), so each is an empty string.
    /// </summary>
    public static class bill_d
    {
        public static readonly string Q2074 = "";
        public static readonly string Q59748 = "";
        public static readonly string Q61376 = "";
        public static readonly string Q67230 = "";
        public static readonly string Q67246 = "";
        public static readonly string Q67872 = "";
        public static readonly string Q83063 = "";
        public static readonly string Q83182 = "";
        public static readonly string Q84132 = "";
        public static readonly string Q84315 = "";
        public static readonly string Q84360 = "";
        public static readonly string Q84388 = "";
        public static readonly string Q84438 = "";
        public static readonly string Q84451 = "";
        public static readonly string Q84491 = "";
        public static readonly string Q84548 = "";
        public static readonly string Q84562 = "";
        public static readonly string Q84787 = "";
        public static readonly string Q85703 = "";
        public static readonly string Q85876 = "";
        public static readonly string Q85884 = "";
    }
}
