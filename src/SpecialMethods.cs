namespace DBUtility
{
    /// <summary>
    /// Checks on the text of a request parameter.
    /// </summary>
    public static class SpecialMethods
    {
        /// <summary>
        /// True when the text is null, empty or only white space.
        /// </summary>
        public static bool IsEmpty(string text)
        {
            return text == null || text.Trim().Length == 0;
        }

        /// <summary>
        /// True when the text is one or more digits and nothing else.
        /// </summary>
        public static bool IsNumber(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }
            foreach (char c in text)
            {
                if (c < '0' || c > '9')
                {
                    return false;
                }
            }
            return true;
        }
    }
}
