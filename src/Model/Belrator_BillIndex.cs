namespace Model
{
    /// <summary>
    /// One row of the bill index header table Belrator_BillIndex. Every value is kept as the text
    /// of its column; Num too, since callers assign it from the row's string form.
    /// </summary>
    public class Belrator_BillIndex
    {
        public string Num { get; set; }
        public string BillNumberID { get; set; }
        public string LoginId { get; set; }
        public string LoginName { get; set; }
        public string UserTypeID { get; set; }
        public string UserFullName { get; set; }
        public string LoginDate { get; set; }
        public string BillDate { get; set; }
        public string BillType { get; set; }
        public string BillTypeID { get; set; }
        public string BTypeID_ { get; set; }
        public string KTypeID_ { get; set; }
        public string KTypeID2_ { get; set; }
        public string ETypeID_ { get; set; }
        public string DTypeID_ { get; set; }
        public string PreferenceMoney { get; set; }
        public string PayATypeID_ { get; set; }
        public string PayATypeName { get; set; }
        public string PayMoney { get; set; }
        public string PriceTrack { get; set; }
        public string Comment { get; set; }
        public string State { get; set; }
    }
}
