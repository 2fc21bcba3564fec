/*
 * Declares no members; inherits every behavior from WebEditionDataAccess unchanged.
 */
namespace DBUtility.WEBEditionName
{
    public class WebEditionQueriesPJ55:WebEditionDataAccess
    {      
    }
}
