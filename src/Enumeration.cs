namespace DBUtility
{
    /// <summary>
    /// Enumerations the web editions use.
    /// </summary>
    public class Enumeration
    {
        /// <summary>
        /// 验收类型: the picture types of an acceptance check.
        /// </summary>
        public enum AcceptanceType
        {
            Monitoring
        }
    }
}
