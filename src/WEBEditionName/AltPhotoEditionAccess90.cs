/*
 * Declares an internal subclass of PhotoEditionAccess90 that adds no members or overrides.
 */
namespace DBUtility.WEBEditionName
{
    internal class AltPhotoEditionAccess90 : PhotoEditionAccess90
    {
    }
}
