namespace Model.JsonClass
{
    /// <summary>
    /// One customer of a visit plan added from the phone (JSON); the name's spelling is the one the
    /// code uses.
    /// </summary>
    public class AddBTypeVisitLisit
    {
        public string BTypeID { get; set; }
        public string BTypeName { get; set; }
        public string Sort { get; set; }
        public string Comment { get; set; }
    }
}
