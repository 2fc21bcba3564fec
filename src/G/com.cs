namespace DBUtility.G
{
    /// <summary>
    /// Common formats.
    /// </summary>
    public static class com
    {
        /// <summary>
        /// The date-and-time format of values written back to the database.
        /// </summary>
        public const string RETURN_DATETIMEF = "yyyy-MM-dd HH:mm:ss";
    }
}
