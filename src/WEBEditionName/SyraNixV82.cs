/*
 * Edition type inheriting every SyraNixV81 member without adding or overriding any.
 */
namespace DBUtility.WEBEditionName
{
    public class SyraNixV82 : SyraNixV81 { }
}
