namespace DBUtility
{
    /// <summary>
    /// Bill type keys that the U8 editions compare a bill's type id against; each key is its name.
    /// </summary>
    public static class ufbilltype
    {
        public const string BILL = "BILL";
        public const string PBILL = "PBILL";
    }
}
