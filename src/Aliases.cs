namespace DBUtility
{
    /// <summary>
    /// SQL texts, table and column names behind aliases (CustomerDataProvider.DealerUsers.cs). Their text is
    /// hidden, so each is declared empty. The two edition names used as case labels must differ
    /// from each other: they take their own names, which match no edition.
    /// </summary>
    public class Aliases
    {
        public const string DefaultBranch_2 = "DefaultBranch_2";
        public const string DefaultBranch_5 = "DefaultBranch_5";

        public const string ColumnName_2 = "";
        public const string ColumnName_3 = "";
        public const string ColumnName_4 = "";
        public const string ColumnName_5 = "";
        public const string ColumnName_6 = "";
        public const string FieldName = "";
        public const string TableName = "";
        public const string TableName_1 = "";
        public const string TableNameCon = "";
        public const string TableLengthCon = "";
        public const string SqlWhere = "";
        public const string SqlFormat = "";
        public const string SqlFormat_1 = "";
        public const string SqlFormat_2 = "";
        public const string SqlFormat_3 = "";
        public const string SqlFormatString = "";
        public const string SqlStringFormat = "";
        public const string SqlString = "";
        public const string SqlString_1 = "";
        public const string SqlString_2 = "";
        public const string SqlString_3 = "";
        public const string SqlString_4 = "";
        public const string SqlString_5 = "";
        public const string SqlString_6 = "";
        public const string SqlString_7 = "";
        public const string SqlString_8 = "";
        public const string SqlString_9 = "";
        public const string SqlString_10 = "";
        public const string SqlString_11 = "";
        public const string SqlString_12 = "";
        public const string SqlString_13 = "";
        public const string SqlString_14 = "";
        public const string SqlString_15 = "";
        public const string SqlString_16 = "";
        public const string SqlString_17 = "";
        public const string SqlString_18 = "";
        public const string SqlString_19 = "";
        public const string SqlString_20 = "";
        public const string SqlString_21 = "";
        public const string SqlString_22 = "";
        public const string SqlString_23 = "";
        public const string SqlString_24 = "";
        public const string SqlString_25 = "";
        public const string SqlString_26 = "";
    }
}
