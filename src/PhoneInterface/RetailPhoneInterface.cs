namespace DBUtility.PhoneInterface
{
    /// <summary>
    /// This adds no members to SyraNixV94.
    /// </summary>
    public class RetailPhoneInterface: SyraNixV94
    {
    }
}
