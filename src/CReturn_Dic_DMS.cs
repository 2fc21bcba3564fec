namespace DBUtility
{
    /// <summary>
    /// Values of the DMS promotion tables that ERPA8Lorlania clears by (the customer group of the
    /// user list and the item types); the callers read the first entry of each. The values are
    /// hidden, so each holds one empty entry.
    /// </summary>
    public static class CReturn_Dic_DMS
    {
        public static readonly string[] DMSCustGroupID_UserInfo = { "" };
        public static readonly string[] DMSItemType_CustObj = { "" };
        public static readonly string[] DMSItemType_EmployeeType = { "" };
        public static readonly string[] DMSItemType_BasisPType = { "" };
        public static readonly string[] DMSItemType_Giftgroup = { "" };
    }
}
