/*
 * Declares an empty public class with no members.
 */
using DBUtility.DBManager;
using System.Data.SqlClient;

namespace DBUtility.PhoneInterface
{
    public class GetEtypeArCastReport
    {
    }
}
