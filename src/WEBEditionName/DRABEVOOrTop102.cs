using DBUtility.DBManager;

namespace DBUtility.WEBEditionName
{
    /// <summary>
    /// Takes every behaviour from LanriRix without overriding anything.
    /// </summary>
    public class DRABEVOOrTop102 : LanriRix
    {

    }
}
