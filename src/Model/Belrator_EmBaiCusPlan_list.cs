namespace Model
{
    /// <summary>
    /// One customer of a visit plan (Belrator_EmBaiCusPlan_list): plan id, customer, comment and
    /// sort position, all as text.
    /// </summary>
    public class Belrator_EmBaiCusPlan_list
    {
        public string Billid { get; set; }
        public string Customerid { get; set; }
        public string CustomerName { get; set; }
        public string Comment { get; set; }
        public string Sort { get; set; }
    }
}
