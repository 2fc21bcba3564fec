/*
 * Internal by default with no members; inherits everything from WebEditionDataAccess.
 */
namespace DBUtility.WEBEditionName
{
    class WebEditionQueriesVariant96:WebEditionDataAccess
    {
    }
}
