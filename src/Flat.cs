namespace DBUtility
{
    /// <summary>
    /// SQL templates of the flat (order-based) editions, reached as Flat.C1.SQL.SQLConst.
    /// </summary>
    public static class Flat
    {
        public static class C1
        {
            public static class SQL
            {
                public static class SQLConst
                {
                    /// <summary>商品查询语句 (SQL template, hidden).</summary>
                    public const string SQL_PTYPE = "";
                }
            }
        }
    }
}
