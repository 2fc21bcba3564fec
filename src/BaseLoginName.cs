namespace DBUtility
{
    /// <summary>
    /// Names used by the image pages of ERPV3DravoZo90: the schema DC01, the columns code and
    /// BillType and the date-type key DateTypeIn, each its own name; TestSql is a hidden SQL text
    /// and declared empty.
    /// </summary>
    public static class BaseLoginName
    {
        public const string DateTypeIn = "DateTypeIn";
        public const string DC01 = "DC01";
        public const string code = "code";
        public const string BillType = "BillType";

        public const string TestSql = "";
    }
}
