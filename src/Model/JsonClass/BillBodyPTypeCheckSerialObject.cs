using System.Collections.Generic;

namespace Model.JsonClass
{
    /// <summary>
    /// Request for the bills that hold given serial numbers of a product in a stock (JSON):
    /// InOutType picks which kind of bill is searched ("1" or "2"), SerialList holds the serial
    /// numbers, DbName names the database to ask.
    /// </summary>
    public class BillBodyPTypeCheckSerialObject
    {
        public string DbName { get; set; }
        public string PTypeID { get; set; }
        public string KTypeID { get; set; }
        public string InOutType { get; set; }
        public List<string> SerialList { get; set; }
    }
}
