namespace DBUtility
{
    /// <summary>
    /// Texts looked up by number (the same numbers as Support.StringTable). Their data is not in
    /// the repository, so every look-up gives an empty string.
    /// </summary>
    public static class Sys_Lang
    {
        public static string GetLangText(int id)
        {
            return Support.StringTable.GetString2(id);
        }
    }
}
