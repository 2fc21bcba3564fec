namespace Model
{
    // Row types of the tables that UpdateRalmevelCYDatabase sends to the phone. The code names
    // them only as types (list element types and SetGetList<T> type arguments) and reads no
    // member of any of them, so they are declared without members.

    public class AType
    {
    }

    public class BType
    {
    }

    public class Belrator_ARight
    {
    }

    public class Belrator_AutoSignSet
    {
    }

    public class Belrator_BRight
    {
    }

    /// <summary>
    /// The columns that its loader's query names (RalmevelBtype.GetAllCYCusLodeList), which
    /// SetGetList fills, as text.
    /// </summary>
    public class Belrator_BtypeCusLode
    {
        public string id { get; set; }
        public string fatherid { get; set; }
        public string brightest { get; set; }
        public string number { get; set; }
        public string type { get; set; }
        public string title { get; set; }
        public string subtitle { get; set; }
        public string bodys { get; set; }
        public string bigimg { get; set; }
        public string smallimg { get; set; }
        public string smallimg2 { get; set; }
        public string otherlink { get; set; }
        public string recordVersion { get; set; }
        public string flag { get; set; }
    }

    /// <summary>
    /// The columns that its loader's query names (RalmevelBtype.GetAllCYLodeList), which
    /// SetGetList fills, as text.
    /// </summary>
    public class Belrator_BtypeLode
    {
        public string id { get; set; }
        public string fatherid { get; set; }
        public string brightest { get; set; }
        public string number { get; set; }
        public string type { get; set; }
        public string title { get; set; }
        public string subtitle { get; set; }
        public string bodys { get; set; }
        public string bigimg { get; set; }
        public string smallimg { get; set; }
        public string smallimg2 { get; set; }
        public string otherlink { get; set; }
        public string recordVersion { get; set; }
        public string flag { get; set; }
    }

    public class Belrator_CustomerSetType
    {
    }

    public class Belrator_CustomerUnionType
    {
    }

    public class Belrator_DealersARight
    {
    }

    public class Belrator_DealersPRight
    {
    }

    public class Belrator_DealersSRight
    {
    }

    public class Belrator_DealersSysData
    {
    }

    public class Belrator_DealersUser
    {
    }

    public class Belrator_DealersUserlimit
    {
    }

    public class Belrator_ERight
    {
    }

    public class Belrator_Httpbillindex
    {
    }

    public class Belrator_Httpbillindex_list
    {
    }

    public class Belrator_KRight
    {
    }

    public class Belrator_Latitude
    {
    }

    public class Belrator_PRight
    {
    }

    public class Belrator_PromoBtype
    {
    }

    public class Belrator_PromoEtype
    {
    }

    public class Belrator_PromoPtype
    {
    }

    public class Belrator_PromoRule
    {
    }

    public class Belrator_PromoRule_list
    {
    }

    public class Belrator_PromoStock
    {
    }

    public class Belrator_PtypeClass
    {
    }

    public class Belrator_PtypeCollection
    {
    }

    public class Belrator_PtypeImage
    {
    }

    public class Belrator_SRight
    {
    }

    public class Belrator_SysData
    {
    }

    public class Belrator_Units
    {
    }

    public class Belrator_User
    {
    }

    public class Belrator_UserLimit
    {
    }

    public class Belrator_UserPriceLimit
    {
    }

    public class Belrator_UserRight
    {
    }

    public class Belrator_VipCardInfo
    {
    }

    public class Belrator_VipCardType
    {
    }

    public class Color
    {
    }

    public class Department
    {
    }

    public class Employee
    {
    }

    public class Feiyong
    {
    }

    public class GoodsStocks
    {
    }

    public class PType
    {
    }

    public class PTypeBarCode
    {
    }

    public class PTypePrice
    {
    }

    public class PTypeUnit
    {
    }

    public class SIZE
    {
    }

    public class SType
    {
    }

    public class SizeGroup
    {
    }

    public class SizeGroupRelation
    {
    }

    public class Stock
    {
    }
}
