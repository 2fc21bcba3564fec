namespace DBUtility
{
    /// <summary>
    /// Text that ends the SQL of the promotion import of ERPA8Lorlania after an id. It is hidden,
    /// so it is declared empty.
    /// </summary>
    public static class StrControlCommon
    {
        public const string strCompletionString = "";
    }
}
