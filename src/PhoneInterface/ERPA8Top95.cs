namespace DBUtility.PhoneInterface
{
    /// <summary>
    /// Version 95 of the A8 phone interface: everything of ERPA8Top94, nothing overridden.
    /// </summary>
    public class ERPA8Top95 : ERPA8Top94
    {
    }
}
