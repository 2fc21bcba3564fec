/*
 * Exposes WebEditionDataAccess2 behavior unchanged through a public subclass that adds no members.
 */
namespace DBUtility.WEBEditionName
{
    public class PhotoEditionAccess80 : WebEditionDataAccess2
    {
    }
}
