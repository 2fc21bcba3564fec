namespace DBUtility
{
    /// <summary>
    /// Key words of the dealer-rights pages of ERPV3DravoZo90: the names are used as text
    /// (ToString) and the unit types also by number (GetHashCode).
    /// </summary>
    public static class EnumKeyWord
    {
        public enum EUNITTYPE
        {
            DEALER,
            BRANCH
        }

        public enum ACTION
        {
            GOODSRIGHT,
            DEALERID,
            DEALER
        }

        public enum ATTACHEMENT
        {
            DEALER,
            BANKNUM
        }

        public enum STATUS
        {
            NAME,
            NAMESTRING,
            SUPER,
            SUPERSTRING,
            ONE
        }

        public enum PROCEDURE
        {
            v_operationCompanysDealer
        }

        /// <summary>
        /// Date formats.
        /// </summary>
        public static class Format
        {
            public const string yyyyMMddHHmmss = "yyyyMMddHHmmss";
        }
    }
}
