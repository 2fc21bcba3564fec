using System.Text;

namespace DBUtility
{
    /// <summary>
    /// The pinyin initials of a name (the "简拼" the ERPs keep beside a customer's or member's name):
    /// "张三" gives "ZS". A character of GB2312's first level, which is ordered by pinyin, gives the
    /// upper-case initial of its reading; every other character (letters, digits, rarer characters)
    /// is kept as it is. Null gives "".
    /// </summary>
    public static class GetChineseSpell
    {
        // The first GB2312 code (area * 256 + position) of each initial, in order; 55290 ends the first level.
        private static readonly int[] Starts = { 45217, 45253, 45761, 46318, 46826, 47010, 47297, 47614, 48119, 49062, 49324, 49896, 50371, 50614, 50622, 50906, 51387, 51446, 52218, 52698, 52980, 53689, 54481, 55290 };
        private const string Initials = "ABCDEFGHJKLMNOPQRSTWXYZ";

        public static string Convert(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return "";
            }
            Encoding gb2312 = Encoding.GetEncoding(936);
            StringBuilder result = new StringBuilder(text.Length);
            foreach (char c in text)
            {
                result.Append(c < 0x80 ? c : Initial(gb2312, c));
            }
            return result.ToString();
        }

        private static char Initial(Encoding gb2312, char c)
        {
            byte[] bytes = gb2312.GetBytes(new[] { c });
            if (bytes.Length == 2)
            {
                int code = bytes[0] * 256 + bytes[1];
                for (int i = 0; i < Initials.Length; i++)
                {
                    if (code >= Starts[i] && code < Starts[i + 1])
                    {
                        return Initials[i];
                    }
                }
            }
            return c;
        }
    }
}
