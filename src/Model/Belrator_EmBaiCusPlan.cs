namespace Model
{
    /// <summary>
    /// Header of a visit plan (Belrator_EmBaiCusPlan): plan id, name, the employee it belongs to,
    /// its date and flags, all as text.
    /// </summary>
    public class Belrator_EmBaiCusPlan
    {
        public string Billid { get; set; }
        public string Name { get; set; }
        public string ETypeid { get; set; }
        public string ETypeName { get; set; }
        public string BillDate { get; set; }
        public string Comment { get; set; }
        public string Deleted { get; set; }
        public string Isstop { get; set; }
    }
}
