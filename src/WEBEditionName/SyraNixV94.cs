namespace DBUtility.WEBEditionName
{
    /// <summary>
    /// Edition type reusing SyraNixV81 unchanged, with no members of its own.
    /// </summary>
    public class SyraNixV94 : SyraNixV81 { }
}
