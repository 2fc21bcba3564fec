namespace DBUtility
{
    /// <summary>
    /// Comparison helper of the product forms: true when both values are equal.
    /// </summary>
    public static class common
    {
        public static bool isEquals(object a, object b)
        {
            return object.Equals(a, b);
        }
    }
}
