using System.Collections.Generic;

namespace Model
{
    /// <summary>
    /// One group of uploaded images as the web pages show it: the group's id, display name and date,
    /// and its images.
    /// </summary>
    public class Belrator_UpimageModel
    {
        public string viewId { get; set; }
        public string viewName { get; set; }
        public string billdate { get; set; }
        public List<Belrator_UpimageDetaModel> Lupimage { get; set; }
    }
}
