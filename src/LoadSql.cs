namespace DBUtility
{
    /// <summary>
    /// SQL texts that LanriRix looks up by key. Their text is hidden (not in the repository), so
    /// every key gives an empty string.
    /// </summary>
    public class LoadSql
    {
        public static readonly LoadSql INSTANCE = new LoadSql();

        public string GetSql(string key)
        {
            return "";
        }
    }
}
