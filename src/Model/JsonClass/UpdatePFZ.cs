namespace Model.JsonClass
{
    /// <summary>
    /// A changed product of the clothing editions (colour and size groups) as the phone sends it
    /// (JSON), keyed by PTypeID_. All values are text as the callers use them (ColorIdList and
    /// SizeIdList are comma-separated id lists).
    /// </summary>
    public class UpdatePFZ
    {
        public string PTypeID_ { get; set; }
        public string BTypeID_ { get; set; }
        public string UserCode { get; set; }
        public string FullName { get; set; }
        public string NamePy { get; set; }
        public string Standard { get; set; }
        public string Type { get; set; }
        public string Area { get; set; }
        public string Comment { get; set; }
        public string Barcode { get; set; }
        public string BarPlan { get; set; }
        public string Sizegroupid { get; set; }
        public string ColorIdList { get; set; }
        public string SizeIdList { get; set; }
        public string Unit1 { get; set; }
        public string Unit2 { get; set; }
        public string UnitRate2 { get; set; }
        public string BuyPrice1 { get; set; }
        public string SalePrice1 { get; set; }
        public string SalePrice2 { get; set; }
        public string SalePrice3 { get; set; }
        public string SalePrice4 { get; set; }
        public string SalePrice5 { get; set; }
        public string SalePrice6 { get; set; }
        public string RetailPrice { get; set; }
        public string LowSalePrice { get; set; }
        public string Img { get; set; }
    }
}
