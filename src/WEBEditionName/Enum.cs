namespace DBUtility.WEBEditionName
{
    /// <summary>
    /// The project's own Enum of the web editions: the customer (btype) kinds and states that the
    /// customer pickers of ERPA8Lorlania filter by. Declared in the callers' namespace, so their
    /// "Enum." binds to it rather than to System.Enum. TKH and YSH are where conditions (hidden,
    /// declared empty); C4, C6 and C7 are BtypeLB values and take their own names.
    /// </summary>
    public static class Enum
    {
        public static class BtypeTypeLB
        {
            public const string TKH = "";
            public const string C4 = "C4";
            public const string C6 = "C6";
            public const string C7 = "C7";
        }

        public static class BtypeTypeSTATUS
        {
            public const string YSH = "";
        }
    }
}
