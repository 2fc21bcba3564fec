namespace DBUtility
{
    /// <summary>
    /// Fixed figures used in report SQL.
    /// </summary>
    public static class Constant
    {
        /// <summary>
        /// The number of decimal places prices are rounded to (the N of round(x, N) and decimal(16, N)).
        /// </summary>
        public const string DecimalLengthPrice = "2";
    }
}
