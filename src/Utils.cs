namespace DBUtility
{
    /// <summary>
    /// String helpers that the web editions use.
    /// </summary>
    public class Utils
    {
        /// <summary>
        /// 字符串拼接: joins the pieces in order (a null piece adds nothing).
        /// </summary>
        public static string strCombin(params string[] strs)
        {
            return string.Concat(strs);
        }
    }
}
