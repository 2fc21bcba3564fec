namespace DBUtility.DBConnectionSuibian
{
    /// <summary>
    /// Names of the other databases that the phone's queries read (as Database.dbo.Table).
    /// </summary>
    public static class DbDbName
    {
        public const string xiamen_ralmevel = "xiamen_ralmevel";
    }
}
