/*
 * Internal subclass with no members; everything comes from WebEditionDataAccess unchanged.
 */
namespace DBUtility.WEBEditionName
{
    internal class WebEditionQueriesSIIV87:WebEditionDataAccess
    {    
    }
}
