namespace Model.JsonClass
{
    /// <summary>
    /// One customer of a visit plan as the phone sends it (JSON).
    /// </summary>
    public class VisitPlan
    {
        public string BtypeID { get; set; }
        public string BtypeName { get; set; }
        public string Comment { get; set; }
    }
}
