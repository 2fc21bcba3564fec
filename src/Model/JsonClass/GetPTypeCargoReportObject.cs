namespace Model.JsonClass
{
    /// <summary>
    /// Request for a product's stock per warehouse (JSON).
    /// </summary>
    public class GetPTypeCargoReportObject
    {
        public string DbName { get; set; }
        public string PTypeID { get; set; }
        public string KTypeID { get; set; }
    }
}
