namespace DBUtility
{
    /// <summary>
    /// Builds SQL text from the templates and fragments of ConfigHelper.
    /// </summary>
    public static class DBUtils
    {
        /// <summary>
        /// Fills the template's placeholders with the values, as string.Format does.
        /// </summary>
        public static string GetQueryString(string format, params object[] args)
        {
            return string.Format(format, args);
        }

        /// <summary>
        /// Appends a condition to the where text: the fragment, the value and the fragment's end.
        /// </summary>
        public static string AddSql(string condition, string fragment, string value, string end)
        {
            return condition + fragment + value + end;
        }
    }
}
