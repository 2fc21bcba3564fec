namespace DBUtility
{
    /// <summary>
    /// Customer owner buckets: a customer's par_id that is not a real employee. The code only
    /// casts Back_UserName to int to filter it out; its number is not given by the code.
    /// </summary>
    public enum Forists
    {
        Back_UserName
    }
}
