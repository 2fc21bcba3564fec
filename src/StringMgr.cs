namespace DBUtility
{
    /// <summary>
    /// String helpers that the web editions use when they build SQL.
    /// </summary>
    public static class StringMgr
    {
        /// <summary>
        /// 空值替换: the text given, or the default when it is null or empty (e.g. an ORDER BY
        /// column the caller did not name).
        /// </summary>
        public static string ChkStrWhereNull(string value, string defaultValue)
        {
            return string.IsNullOrEmpty(value) ? defaultValue : value;
        }
    }
}
