namespace DBUtility
{
    /// <summary>
    /// Fixed strings of the editions.
    /// </summary>
    public static class MStrings
    {
        /// <summary>
        /// The login name of the system administrator ("admin", as the editions compare it, e.g.
        /// SqlPhoneInterface.GetStockARTotalReport's 超级员工 check).
        /// </summary>
        public static string AdminName()
        {
            return "admin";
        }
    }
}
