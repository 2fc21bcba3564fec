/*
 * Declares an internal PhotoEditionAccess80 subclass that adds nothing, so it behaves exactly as
 * its base.
 */
namespace DBUtility.WEBEditionName
{
    internal class PhotoEditionAccess90 : PhotoEditionAccess80
    {
    }
}
