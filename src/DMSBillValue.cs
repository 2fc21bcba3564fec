namespace DBUtility
{
    /// <summary>
    /// Names and SQL texts of the DMS promotion import of ERPA8Lorlania (ImportWaysOfGivingData).
    /// A column name takes its own name and the slash is "/"; the SQL templates, the weekday texts
    /// and the other texts are hidden and declared empty.
    /// </summary>
    public static class DMSBillValue
    {
        #region 列名
        public const string DMSPromoNumberBillNumberID = "DMSPromoNumberBillNumberID";
        public const string DMSPromoBeginDate = "DMSPromoBeginDate";
        public const string DMSPromoEndDate = "DMSPromoEndDate";
        public const string DMSPromoCycle = "DMSPromoCycle";
        public const string DMSPromoBillNumber = "DMSPromoBillNumber";
        public const string DMSPromoName = "DMSPromoName";
        public const string DMSPromoMainTypeID = "DMSPromoMainTypeID";
        public const string DMSPromoID = "DMSPromoID";
        public const string DMSPromoBelongBillNumberID = "DMSPromoBelongBillNumberID";
        public const string DMSPromoPItemID = "DMSPromoPItemID";
        public const string DMSPromoObjGBillID = "DMSPromoObjGBillID";
        public const string DMSPromoObjGPItemID = "DMSPromoObjGPItemID";
        public const string DMSPromoGMinUnitID = "DMSPromoGMinUnitID";
        public const string DMSPromoGUnitRate = "DMSPromoGUnitRate";
        public const string DMSPromoTYJSTypeQty = "DMSPromoTYJSTypeQty";
        public const string DMSPromoBasesPTypeQty = "DMSPromoBasesPTypeQty";
        public const string GHTCustomerObjBCustomerObj = "GHTCustomerObjBCustomerObj";
        public const string GHTCustomerObiStock = "GHTCustomerObiStock";
        public const string DMSCustObjUserGUIDExec = "DMSCustObjUserGUIDExec";
        #endregion

        #region 文本
        public const string DMSStringValueSlash = "/";
        public const string DMSStringValueEX = "";
        public const string DMSStringValueOX = "";

        public const string DMS_Monday = "";
        public const string DMS_Tuesday = "";
        public const string DMS_Wednesday = "";
        public const string DMS_Thursday = "";
        public const string DMS_Friday = "";
        public const string DMS_Saturday = "";
        public const string DMS_Sunday = "";
        #endregion

        #region SQL
        public const string DMS_PromoGift_List = "";
        public const string DMS_PItem = "";
        public const string DMS_PItemG = "";
        public const string DMS_PromoNumber_TableName = "";
        public const string DMS_BasesPType_List_TableName = "";
        public const string DMS_PromoBasesPType_List = "";
        public const string DMS_PromoBasesPType_Insert = "";
        public const string DMS_CustObj = "";
        public const string DMS_Btype_TableName = "";
        public const string DMS_Btype_TableNameEx = "";
        public const string DMS_Stock_TableName = "";
        public const string DMS_Stock_TableNameEx = "";
        public const string DMS_Etype_TableName = "";
        public const string DMS_Etype_TableNameEx = "";
        #endregion
    }
}
