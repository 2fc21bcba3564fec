namespace Model
{
    /// <summary>
    /// A sign-in count record (Belrator_SignCount): employee and time, as text.
    /// </summary>
    public class Belrator_SignCount
    {
        public string EmployeeID { get; set; }
        public string Time { get; set; }
    }
}
