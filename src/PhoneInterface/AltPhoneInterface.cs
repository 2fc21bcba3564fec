/*
 * Adds no members and inherits all its behaviour from PhoneInterfaceExtended.
 */
using DBUtility;
using DBUtility.DBManager;
using System.Data.SqlClient;

namespace DBUtility.PhoneInterface
{
    class AltPhoneInterface : PhoneInterfaceExtended
    {
      
    }
}
