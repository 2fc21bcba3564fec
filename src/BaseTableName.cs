namespace DBUtility
{
    /// <summary>
    /// Table names of the stock-in and stock-out bills read by the image pages of ERPV3DravoZo90.
    /// </summary>
    public static class BaseTableName
    {
        public const string RDBILLVS = "RDBILLVS";
        public const string RSBILLVS = "RSBILLVS";
    }
}
