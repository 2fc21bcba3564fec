/*
 * Edition type that inherits all SyraNixV81 behavior without overriding any member.
 */
namespace DBUtility.WEBEditionName
{
    public class SYLSV90 : SyraNixV81 { }
}
