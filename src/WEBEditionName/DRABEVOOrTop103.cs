namespace DBUtility.WEBEditionName
{
    /// <summary>
    /// Takes every behaviour from LanriRix without overriding anything.
    /// </summary>
    public class DRABEVOOrTop103 : LanriRix
    {
    }
}
