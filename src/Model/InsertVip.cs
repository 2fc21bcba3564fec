namespace Model
{
    /// <summary>
    /// A new VIP card as the phone sends it (JSON). All values are text: CardTypeID is int.Parse'd
    /// by some editions, PWD goes through SysPassWord and Graph is a Base64 picture.
    /// </summary>
    public class InsertVip
    {
        public string LoginID { get; set; }
        public string CardNO { get; set; }
        public string Person { get; set; }
        public string SexType { get; set; }
        public string BeginDate { get; set; }
        public string EndDate { get; set; }
        public string ETypeID { get; set; }
        public string CardTypeID { get; set; }
        public string Birthday { get; set; }
        public string Mobile { get; set; }
        public string Address { get; set; }
        public string IDCard { get; set; }
        public string Comment { get; set; }
        public string BTypeID { get; set; }
        public string Email { get; set; }
        public string Company { get; set; }
        public string PWD { get; set; }
        public string STypeID { get; set; }
        public string Graph { get; set; }
    }
}
