namespace DBUtility
{
    /// <summary>
    /// Texts that ERPV3DravoZo90 reads by name.
    /// </summary>
    public static class Contant
    {
        /// <summary>
        /// SQL fragments and keys. Their text is hidden (not in the repository), so each is
        /// declared empty; a column name carries its own name.
        /// </summary>
        public static class ContantStr
        {
            public static string PublicTypePower_Purchase_Type = "";
            public static string PublicTypePower_Purchase_SType = "";
            public static string PublicTypePower_Purchase_Video_Operation_EType = "";
            public static string NoLock = "";
            public static string LoginMsg_HasCustomerQu20 = "";
            public static string pmn31 = "pmn31";
        }
    }
}
