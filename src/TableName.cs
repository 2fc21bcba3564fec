namespace DBUtility
{
    /// <summary>
    /// Table names joined by the image pages of ERPV3DravoZo90.
    /// </summary>
    public static class TableName
    {
        public const string LBTYPE = "LBTYPE";
        public const string RDBILLVM = "RDBILLVM";
    }
}
