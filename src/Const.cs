namespace DBUtility
{
    /// <summary>
    /// Names used by the VIP card enrolment: the stored procedure that enrols a card, and the
    /// answer given when the card can't be read or written.
    /// </summary>
    public static class Const
    {
        public const string sys_sp_InsertVipCard = "sys_sp_InsertVipCard";
        public const string ERRORCANTREAD = "ERRORCANTREAD";
    }
}
