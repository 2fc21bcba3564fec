namespace DBUtility
{
    /// <summary>
    /// Column names of the product tables, used as the parameter names of the product SQL; each is its name.
    /// </summary>
    public static class Vs_title
    {
        public const string Area = "Area";
        public const string BMaxCount = "BMaxCount";
        public const string BMinCount = "BMinCount";
        public const string BPrice = "BPrice";
        public const string BTypeID = "BTypeID";
        public const string BYunFei = "BYunFei";
        public const string BarCode = "BarCode";
        public const string BarPlan = "BarPlan";
        public const string BonusPer = "BonusPer";
        public const string BonusTotal = "BonusTotal";
        public const string ColorIDList = "ColorIDList";
        public const string Comment = "Comment";
        public const string Cost = "Cost";
        public const string DisCount = "DisCount";
        public const string FullName = "FullName";
        public const string GGType = "GGType";
        public const string LastPchPrice = "LastPchPrice";
        public const string LastPchTime = "LastPchTime";
        public const string Memo = "Memo";
        public const string ModifyDate = "ModifyDate";
        public const string NamePy = "NamePy";
        public const string PID = "PID";
        public const string PVal = "PVal";
        public const string Parid = "Parid";
        public const string PayScore = "PayScore";
        public const string PeiFanLv = "PeiFanLv";
        public const string Pid = "Pid";
        public const string PlanPrice = "PlanPrice";
        public const string Plu = "Plu";
        public const string PriceMode = "PriceMode";
        public const string PriceType = "PriceType";
        public const string ProduceDate = "ProduceDate";
        public const string ProjectID = "ProjectID";
        public const string Prop01 = "Prop01";
        public const string Prop02 = "Prop02";
        public const string Prop03 = "Prop03";
        public const string Prop04 = "Prop04";
        public const string Prop05 = "Prop05";
        public const string Prop06 = "Prop06";
        public const string Prop07 = "Prop07";
        public const string Prop08 = "Prop08";
        public const string Prop09 = "Prop09";
        public const string Prop21 = "Prop21";
        public const string Prop22 = "Prop22";
        public const string Prop23 = "Prop23";
        public const string Prop24 = "Prop24";
        public const string Prop25 = "Prop25";
        public const string Ptype = "Ptype";
        public const string PtypeID = "PtypeID";
        public const string RecordID = "RecordID";
        public const string Remark = "Remark";
        public const string SalePrice1 = "SalePrice1";
        public const string SalePrice2 = "SalePrice2";
        public const string SalePrice3 = "SalePrice3";
        public const string SalePrice4 = "SalePrice4";
        public const string SerialNo = "SerialNo";
        public const string SizeIDList = "SizeIDList";
        public const string Sizegroupid = "Sizegroupid";
        public const string Spell = "Spell";
        public const string Standard = "Standard";
        public const string StockAmount = "StockAmount";
        public const string StockDown = "StockDown";
        public const string StockPrice = "StockPrice";
        public const string StockUp = "StockUp";
        public const string StockWarnDays = "StockWarnDays";
        public const string Stop = "Stop";
        public const string SubBarCode = "SubBarCode";
        public const string TPrice = "TPrice";
        public const string Type = "Type";
        public const string Unit = "Unit";
        public const string Unit1 = "Unit1";
        public const string Unit2 = "Unit2";
        public const string UnitRate2 = "UnitRate2";
        public const string UnitRate3 = "UnitRate3";
        public const string UserCode = "UserCode";
        public const string WarnHours1 = "WarnHours1";
        public const string WarnHours2 = "WarnHours2";
        public const string WarnHours3 = "WarnHours3";
        public const string forSalePrice = "forSalePrice";
    }
}
