using System.Collections.Generic;

namespace Model.JsonClass
{
    /// <summary>
    /// A changed product as the phone sends it (JSON), keyed by PtypeID. All values are text as the
    /// callers use them; ImageList holds the extra pictures.
    /// </summary>
    public class UpdateP
    {
        public string PtypeID { get; set; }
        public string UserCode { get; set; }
        public string FullName { get; set; }
        public string NamePy { get; set; }
        public string Standard { get; set; }
        public string Type { get; set; }
        public string Area { get; set; }
        public string Comment { get; set; }
        public string Barcode { get; set; }
        public string Unit1 { get; set; }
        public string Unit2 { get; set; }
        public string Unit3 { get; set; }
        public string UnitRate2 { get; set; }
        public string UnitRate3 { get; set; }
        public string BuyPrice1 { get; set; }
        public string BuyPrice2 { get; set; }
        public string BuyPrice3 { get; set; }
        public string BuyPrice4 { get; set; }
        public string BuyPrice5 { get; set; }
        public string SalePrice1 { get; set; }
        public string SalePrice2 { get; set; }
        public string SalePrice3 { get; set; }
        public string SalePrice4 { get; set; }
        public string SalePrice5 { get; set; }
        public string SalePrice6 { get; set; }
        public string SalePrice7 { get; set; }
        public string SalePrice8 { get; set; }
        public string SalePrice9 { get; set; }
        public string SalePrice10 { get; set; }
        public string RetailPrice { get; set; }
        public string TopSalePrice { get; set; }
        public string LowSalePrice { get; set; }
        public string Img { get; set; }
        public List<ImageInfo> ImageList { get; set; }
    }
}
