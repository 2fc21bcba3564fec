namespace DBUtility
{
    /// <summary>
    /// The attendance and picture SQL templates of the T3000 edition (CustomerDataProvider.AttendanceAndImageType.cs):
    /// their text is hidden, so each is declared empty.
    /// </summary>
    public class T3000SQL
    {
        public const string ifODLDate = "";
        public const string ifOvertimeDate = "";
        public const string Attendances = "";
        public const string GetuserDateTable = "";
        public const string SelectImageData = "";
    }
}
