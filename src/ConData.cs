namespace DBUtility
{
    /// <summary>
    /// Comparisons and SQL fragments that DraviDexPhoneInterface reads by name.
    /// </summary>
    public static class ConData
    {
        /// <summary>
        /// SQL fragment for the current time in the phone's SQLite database. Its text is hidden
        /// (not in the repository), so it is declared empty.
        /// </summary>
        public static string SqliteCUDate = "";

        /// <summary>
        /// 字符串比较: true when both strings are equal (ordinal); two nulls are equal.
        /// </summary>
        public static bool Equals(string strA, string strB)
        {
            return Support.StringEquality.AreEqual(strA, strB);
        }
    }
}
