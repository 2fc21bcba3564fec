namespace Model
{
    /// <summary>
    /// A GPS sign-in (Belrator_Signing) as the phone sends it: employee, customer, time and
    /// position, all as text (callers convert Time with Convert.ToDateTime and the coordinates
    /// with double.Parse).
    /// </summary>
    public class Belrator_Signing
    {
        public string EmployeeID { get; set; }
        public string BtypeId { get; set; }
        public string Time { get; set; }
        public string longitude { get; set; }
        public string latitude { get; set; }
    }
}
