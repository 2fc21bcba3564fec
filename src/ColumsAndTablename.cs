namespace DBUtility
{
    /// <summary>
    /// Column names of the image pages of ERPV3DravoZo90, each its own name; IsExitTable is a
    /// hidden SQL text and declared empty.
    /// </summary>
    public static class ColumsAndTablename
    {
        public const string billdate = "billdate";
        public const string acctname = "acctname";
        public const string viewId = "viewId";
        public const string viewName = "viewName";

        public const string IsExitTable = "";
    }
}
