namespace DBUtility
{
    /// <summary>
    /// Bill-number prefixes by bill type. The prefix text is hidden, so it is declared empty.
    /// </summary>
    public static class ModuleBillType
    {
        public const string 其他促销结算单 = "";
    }
}
