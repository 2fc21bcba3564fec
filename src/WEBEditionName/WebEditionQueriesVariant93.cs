/*
 * Declares nothing itself, so all its behavior comes from WebEditionDataAccess.
 */
namespace DBUtility.WEBEditionName
{
    public class WebEditionQueriesVariant93:WebEditionDataAccess
    {
        
    }
}
