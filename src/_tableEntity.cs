namespace DBUtility
{
    /// <summary>
    /// SQL fragments of the base-data pickers (product classes, stores, branches, staff, users) of
    /// ERPV3DravoZo90. Their text is hidden, so each is declared empty.
    /// </summary>
    public static class _tableEntity
    {
        public const string AsCount = "";
        public const string BranchBackLorlania = "";
        public const string BranchSqlLorlania = "";
        public const string CBranchLorlania = "";
        public const string CountSqlLorlania = "";
        public const string OriginatorAND = "";
        public const string OriginatorExists = "";
        public const string OriginatorSql = "";
        public const string PTAnd = "";
        public const string PTLorlania = "";
        public const string PTName = "";
        public const string PTNullLorlania = "";
        public const string PTOr = "";
        public const string PTOtherName = "";
        public const string PTSqlGroupBy = "";
        public const string PTSqlLorlania = "";
        public const string PersonnelParam = "";
        public const string PersonnelParamAnd = "";
        public const string PersonnelParamNull = "";
        public const string PersonnelSql = "";
        public const string RowNumber = "";
        public const string RowNumberEnd = "";
        public const string StoreASParentID = "";
        public const string StoreBackLorlania = "";
        public const string StoreLorlania = "";
        public const string StoreNullLorlania = "";
        public const string StoreSqlCondition = "";
        public const string StoreSqlLorlania = "";
        public const string To = "";
        public const string UserAND = "";
        public const string UserExists = "";
        public const string UserSql = "";
    }
}
