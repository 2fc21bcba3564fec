namespace DBUtility
{
    /// <summary>
    /// Column names of the customer list.
    /// </summary>
    public static class FieldInCuslist
    {
        public const string BTYPEID = "BTYPEID";
    }
}
