using System.Globalization;

namespace DBUtility
{
    /// <summary>
    /// Writes values as T-SQL literals.
    /// </summary>
    public class SQLConvert
    {
        /// <summary>
        /// A quoted string literal with its single quotes doubled: O'Neil gives 'O''Neil'; null gives NULL.
        /// </summary>
        public static string String(string value)
        {
            return value == null ? "NULL" : "'" + value.Replace("'", "''") + "'";
        }

        /// <summary>
        /// A number literal written with '.' as the decimal point; text that is not a number gives NULL.
        /// </summary>
        public static string Number(string value)
        {
            decimal number;
            if (value != null && decimal.TryParse(value.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                return number.ToString(CultureInfo.InvariantCulture);
            }
            return "NULL";
        }
    }
}
