namespace DBUtility.WEBEditionName
{
    /// <summary>
    /// These seven classes add nothing and inherit all queries from LanriRix.
    /// </summary>
    public class DRABEVOOrTop105 : LanriRix
    {
    }
    public class DRABEVOOrTop106 : LanriRix
    {
    }
    public class DRABEVOOrTop107 : LanriRix
    {
    }
    public class DRABEVOOrTop110 : LanriRix
    {
    }
    public class DRABEVOOrTop120 : LanriRix
    {
    }
    public class DRABEVOOrTop125 : LanriRix
    {
    }
    public class DRABEVOOrTop126 : LanriRix
    {
    }
}
