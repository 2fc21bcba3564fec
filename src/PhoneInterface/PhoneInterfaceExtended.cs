/*
 * Adds no members and carries SqlPhoneInterface behaviour under a separate public type.
 */
using DBUtility;
using DBUtility.DBManager;
using System.Data.SqlClient;

namespace DBUtility.PhoneInterface
{
    public class PhoneInterfaceExtended : SqlPhoneInterface
    {

    }
}
