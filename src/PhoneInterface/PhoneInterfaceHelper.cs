namespace DBUtility.PhoneInterface
{
    /// <summary>
    /// Where Belrator_Data reads the registration (licence and trial) tables.
    /// </summary>
    public static class PhoneInterfaceHelper
    {
        /// <summary>
        /// The name of the database that holds the registration tables. Its text is not in the
        /// repository (hidden strings), so it is empty.
        /// </summary>
        public static string GetLoginParm()
        {
            return "";
        }
    }
}
