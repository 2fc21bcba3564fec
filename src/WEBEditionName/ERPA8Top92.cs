namespace DBUtility.WEBEditionName
{
    /// <summary>
    /// Uses all of ERPA8Lorlania's queries unchanged, with nothing overridden.
    /// </summary>
    public class ERPA8Top92 : ERPA8Lorlania
    {
    }
}
