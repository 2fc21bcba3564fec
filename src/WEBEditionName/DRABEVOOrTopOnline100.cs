namespace DBUtility.WEBEditionName
{
    /// <summary>
    /// These classes add nothing and inherit all price list queries from LanriRix.
    /// </summary>
    public class DRABEVOOrTopOnline100 : LanriRix
    {
    }
    public class DRABEVOOrTopOnline103 : LanriRix
    {
    }
    public class DRABEVOOrTopOnline105 : LanriRix
    {
    }
    public class HHPuJI120 : LanriRix
    {
    }
    public class HHPuJI916 : LanriRix
    {
    }
}
