namespace DBUtility
{
    /// <summary>
    /// Values that LanriRix splices into its SQL.
    /// </summary>
    public static class ConstHelper
    {
        /// <summary>
        /// The ERP's server code (servercode column of syserp2's system tables). Its value is
        /// hidden (not in the repository), so it is declared empty.
        /// </summary>
        public static string ServerCode = "";
    }
}
