namespace DBUtility
{
    /// <summary>
    /// Conversions that ERPV3DravoZo90 uses.
    /// </summary>
    public static class ConvertHelper
    {
        /// <summary>
        /// 转为字符串: the value's text; null and DBNull give "".
        /// </summary>
        public static string CStr(object value)
        {
            return ToString(value, "");
        }

        /// <summary>
        /// 转为字符串: the value's text; null and DBNull give defaultValue.
        /// </summary>
        public static string ToString(object value, string defaultValue)
        {
            if (value == null || value == System.DBNull.Value)
            {
                return defaultValue;
            }
            return value.ToString();
        }
    }
}
