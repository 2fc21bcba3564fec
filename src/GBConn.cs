namespace DBUtility
{
    /// <summary>
    /// The database that holds the phone registrations of the NewBelrator_Register family.
    /// </summary>
    public static class GBConn
    {
        public const string StockDB = "StockDB";
    }
}
