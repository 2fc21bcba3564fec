namespace DBUtility
{
    /// <summary>
    /// Table names, job keys and SQL texts that LanriRix reads by name. Their text is hidden (not
    /// in the repository), so each gives an empty string.
    /// </summary>
    public static class MainLibraryName
    {
        public static string Pty()
        {
            return "";
        }

        public static string Job1_业务()
        {
            return "";
        }

        public static string Job2_招商()
        {
            return "";
        }

        public static string Job3_送货()
        {
            return "";
        }

        public static string Job4_理货()
        {
            return "";
        }

        public static string SQlNew_InStoreBarCodeInfo(string Parid, string ProductGuid)
        {
            return "";
        }

        public static string GetShopInImgByCodeInWhere(string ProductGuid, string ParameterName)
        {
            return "";
        }
    }
}
