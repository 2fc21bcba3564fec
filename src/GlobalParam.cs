namespace DBUtility
{
    /// <summary>
    /// Fixed parameters of the phone's SQLite file.
    /// </summary>
    public static class GlobalParam
    {
        /// <summary>
        /// Put before a SQLite file's path, it makes the connection string of that file.
        /// </summary>
        public const string PROVIDER_PHONE = "Data Source=";
    }
}
