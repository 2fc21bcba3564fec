namespace Model.JsonClass
{
    /// <summary>
    /// One picture of ImageList in InsertP / UpdateP (JSON). Callers turn the list into a DataTable
    /// by reflection (ToDataTable(IList): one column per property) and each edition reads its own
    /// columns by name, so the properties are the union of the column names the code reads: a
    /// Base64 picture (Picture, Img, Image, base64, ImageString ...) and its number or file name
    /// (Num, Index, Odr, RowFlag, FileName ...). All are text; callers int.Parse the numbers.
    /// Imagestring and ImageString differ only in case: both are read, by different editions.
    /// </summary>
    public class ImageInfo
    {
        public string Image { get; set; }
        public string PtypeID { get; set; }
        public string strImage { get; set; }
        public string Num { get; set; }
        public string PictureFile { get; set; }
        public string Img { get; set; }
        public string ImgType { get; set; }
        public string Index { get; set; }
        public string Picture { get; set; }
        public string Odr { get; set; }
        public string base64 { get; set; }
        public string ImageName { get; set; }
        public string Imagestring { get; set; }
        public string ClassID { get; set; }
        public string ImageFileName { get; set; }
        public string ImageString { get; set; }
        public string RowFlag { get; set; }
        public string FBase64 { get; set; }
        public string FPhotoNum { get; set; }
        public string FileName { get; set; }
        public string content { get; set; }
        public string ImageByte { get; set; }
        public string ImgNum { get; set; }
        public string ColorDemo { get; set; }
        public string ImageBuffer { get; set; }
        public string Data { get; set; }
        public string PhotoPath { get; set; }
        public string UserPhoto { get; set; }
        public string id { get; set; }
        public string ImageContext { get; set; }
        public string OtherAttribute61358 { get; set; }
        public string SortID { get; set; }
    }
}
