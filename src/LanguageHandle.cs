namespace DBUtility
{
    /// <summary>
    /// 语言处理: the words of the language resource, looked up by key. The resource is not in the
    /// repository (its texts are hidden), so every key gives an empty string.
    /// </summary>
    public class LanguageHandle
    {
        public static string GetWord(string key)
        {
            return "";
        }
    }
}
