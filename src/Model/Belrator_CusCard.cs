using System;

namespace Model
{
    /// <summary>
    /// One row of the customer card table Belrator_CusCard, with the table's column names as
    /// constants. LoginDate is parsed to a DateTime by the reader; the other values are kept as text.
    /// </summary>
    public class Belrator_CusCard
    {
        // Column names of the Belrator_CusCard table, used to build SQL and to index result rows.
        public const string tab_Num = "Num";
        public const string tab_BillNumberID = "BillNumberID";
        public const string tab_LoginId = "LoginId";
        public const string tab_LoginName = "LoginName";
        public const string tab_UserTypeID = "UserTypeID";
        public const string tab_UserFullName = "UserFullName";
        public const string tab_LoginDate = "LoginDate";
        public const string tab_BillDate = "BillDate";
        public const string tab_BillType = "BillType";
        public const string tab_BillTypeID = "BillTypeID";
        public const string tab_BTypeID_ = "BTypeID_";
        public const string tab_KTypeID_ = "KTypeID_";
        public const string tab_KTypeID2_ = "KTypeID2_";
        public const string tab_ETypeID_ = "ETypeID_";
        public const string tab_DTypeID_ = "DTypeID_";
        public const string tab_PreferenceMoney = "PreferenceMoney";
        public const string tab_PayATypeID_ = "PayATypeID_";
        public const string tab_PayATypeName = "PayATypeName";
        public const string tab_PayMoney = "PayMoney";
        public const string tab_PriceTrack = "PriceTrack";
        public const string tab_Comment = "Comment";
        public const string tab_State = "State";

        public string Num { get; set; }
        public string BillNumberID { get; set; }
        public string LoginId { get; set; }
        public string LoginName { get; set; }
        public string UserTypeID { get; set; }
        public string UserFullName { get; set; }
        public DateTime LoginDate { get; set; }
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
