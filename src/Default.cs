namespace DBUtility
{
    /// <summary>
    /// 默认值: the default names and values that the attendance cross table compares and writes
    /// (WebEditionRepository.AttendanceCount.cs), and the database of the account-set check (TestZT.cs). Their
    /// text is not given by the code, so each is declared empty.
    /// </summary>
    public class Default
    {
        public const string Fskehao = "";
        public const string Fdefaultemployeenum = "";
        public const string Fdefaultval = "";
        public const string Fdefaultname = "";
        public const string Fdefaultnametwo = "";
        public const string Fdefaultnamethree = "";
        public const string Fdefaultnamefour = "";
        public const string Fdefaultnamefive = "";
        public const string Fdefaultnamesix = "";

        /// <summary>
        /// 数据库名 (not given by the code).
        /// </summary>
        public static string dbName = "";
    }
}
