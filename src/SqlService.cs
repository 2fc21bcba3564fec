namespace DBUtility
{
    /// <summary>
    /// SQL fragments and texts looked up by key. Their text is not part of the repository, so every
    /// look-up gives an empty string (hidden text, as Support.StringTable).
    /// </summary>
    public static class SqlService
    {
        public static string GetSqlValue(string key)
        {
            return "";
        }
    }
}
