namespace DBUtility.PhoneInterface
{
    /// <summary>
    /// This adds no members to BasePhoneInterface.
    /// </summary>
    public class PhoneInterfaceV160 : BasePhoneInterface
    {
    }
}
