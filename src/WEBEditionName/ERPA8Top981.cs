namespace DBUtility.WEBEditionName
{
    /// <summary>
    /// Internal, so only this assembly sees it; otherwise it inherits ERPA8Lorlania unchanged.
    /// </summary>
    internal class ERPA8Top981 : ERPA8Lorlania
    {
    }
}
