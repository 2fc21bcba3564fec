/*
 * Another SyraNixV81 edition that inherits all behavior with no overrides.
 */
namespace DBUtility.WEBEditionName
{
    public class SyraNixV85 : SyraNixV81 { }
}
