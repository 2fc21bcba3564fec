namespace Model
{
    /// <summary>
    /// One uploaded image of a Belrator_UpimageModel group: image reference, type name, uploader,
    /// time, address, and the id and page type the request was made for; all as text.
    /// </summary>
    public class Belrator_UpimageDetaModel
    {
        public string ImgIn { get; set; }
        public string typename { get; set; }
        public string loginname { get; set; }
        public string times { get; set; }
        public string address { get; set; }
        public string publicId { get; set; }
        public string pageType { get; set; }
    }
}
