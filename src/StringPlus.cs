namespace DBUtility
{
    /// <summary>
    /// String helpers.
    /// </summary>
    public class StringPlus
    {
        /// <summary>
        /// Whether the two strings are the same (ordinal).
        /// </summary>
        public static bool Check(string value, string compare)
        {
            return string.Equals(value, compare);
        }
    }
}
