namespace DBUtility
{
    /// <summary>
    /// Common helpers of the dealer-rights pages.
    /// </summary>
    public static class CommonFunc
    {
        /// <summary>
        /// Formats the text with the arguments, as string.Format does.
        /// </summary>
        public static string StringFormat(string format, params object[] args)
        {
            return string.Format(format, args);
        }
    }
}
