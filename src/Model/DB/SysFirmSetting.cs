namespace Model.DB
{
    /// <summary>
    /// A distributor's settings as saved by SaveUserConfiguration. Each property's name is the
    /// SysParaName of its row in SysParameterSetting (the caller reads it back through an
    /// expression), so the names must stay exactly as they are.
    /// </summary>
    public class SysFirmSetting
    {
        public string DefaultStock { get; set; }
        public string UsePriceTrack { get; set; }
        public string IfNewDataUpdate { get; set; }
        public string DefaultPriceWay { get; set; }
        public string Defaultpriceset { get; set; }
        public string UserPower { get; set; }
        public string StockStandards { get; set; }
        public string IsDefaultPrice { get; set; }
    }
}
