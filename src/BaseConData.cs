namespace DBUtility
{
    /// <summary>
    /// Table names and SQL fragments of the rights pages of ERPV3DravoZo90. A table name takes its
    /// own name; the fragments (where clauses, column lists) are hidden and declared empty.
    /// </summary>
    public static class BaseConData
    {
        public const string t_Users = "t_Users";
        public const string t_Branchs = "t_Branchs";
        public const string t_pz_atype = "t_pz_atype";
        public const string t_dw_Limit = "t_dw_Limit";
        public const string tmp_TableName = "tmp_TableName";

        public const string TestWhere = "";
        public const string t_TempColumns = "";
        public const string t_BranchsColumns = "";
    }
}
