namespace DBUtility.WEBEditionName
{
    /// <summary>
    /// Uses all of ERPA8Lorlania's queries unchanged, with nothing overridden.
    /// </summary>
    public class ERPA8Top95 : ERPA8Lorlania
    {
    }
}
