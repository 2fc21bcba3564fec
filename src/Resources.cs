namespace DBUtility
{
    /// <summary>
    /// Column lists of the unit-rights query of ERPV3DravoZo90. Their text is hidden, so each is
    /// declared empty.
    /// </summary>
    public static class Resources
    {
        public const string StrReplacegidtypeIdLikeGidtypeIdAsgid = "";
        public const string StrReplacegidparidLikeGidparidAsgid = "";
    }
}
