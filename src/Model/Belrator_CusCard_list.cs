namespace Model
{
    /// <summary>
    /// One detail line of Belrator_CusCard_list. Num is the row's integer key (callers int.Parse it); the
    /// other columns are kept as text. The Uint* spellings are the column names as the code uses them.
    /// </summary>
    public class Belrator_CusCard_list
    {
        public int Num { get; set; }
        public string BillNumberID { get; set; }
        public string DetailRowID { get; set; }
        public string DetailType_ { get; set; }
        public string PTypeID_ { get; set; }
        public string PTypeName { get; set; }
        public string KTypeID_ { get; set; }
        public string KTypeID2_ { get; set; }
        public string UnitID_ { get; set; }
        public string UintNum { get; set; }
        public string UintName { get; set; }
        public string UintRate { get; set; }
        public string PDAQty { get; set; }
        public string PDAPrice { get; set; }
        public string PDADiscount { get; set; }
        public string PDADistPrice { get; set; }
        public string Comment { get; set; }
    }
}
