using DBUtility.PhoneInterface;

namespace DBUtility
{
    public partial class DbHelperSQL
    {
        /// <summary>
        /// Copies the rows of the query into the table of the phone's SQLite file.
        /// </summary>
        public bool SQLiteDataFill(string sqlstr, string TablesName, string connectstr, string EditionName)
        {
            return SQLiteFill.SQLiteDataFill(this, sqlstr, TablesName, connectstr, EditionName);
        }
    }
}
