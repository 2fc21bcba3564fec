namespace Support {
    /// <summary>
    /// The string table that the code's hidden strings are read from. Its data is not part of the
    /// repository, so every look-up gives an empty string; nothing is decoded here.
    /// </summary>
    public static class StringTable {
        public static string GetString2(int id) {
            return "";
        }
    }
}
