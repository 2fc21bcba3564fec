using System;

namespace DBUtility
{
    /// <summary>
    /// Compares two values as SQL Server's default collation does: case and trailing spaces are
    /// ignored; null counts as an empty string.
    /// </summary>
    public static class SQLComm
    {
        public static bool getCompareResult(string a, string b)
        {
            return string.Equals((a ?? "").TrimEnd(), (b ?? "").TrimEnd(), StringComparison.OrdinalIgnoreCase);
        }
    }
}
