namespace DBUtility
{
    /// <summary>
    /// Column names of the image pages of ERPV3DravoZo90, each its own name; viewName (the text
    /// put between a view's name and its date) and IsExitTable (an SQL text) are hidden and
    /// declared empty.
    /// </summary>
    public static class ColumsAndTablename
    {
        public const string billdate = "billdate";
        public const string acctname = "acctname";
        public const string viewId = "viewId";

        public const string viewName = "";
        public const string IsExitTable = "";
    }
}
