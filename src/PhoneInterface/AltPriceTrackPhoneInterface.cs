/*
 * Adds no members and behaves as PriceTrackPhoneInterface does.
 */
using DBUtility;
using DBUtility.DBManager;
using System.Data.SqlClient;

namespace DBUtility.PhoneInterface
{
    class AltPriceTrackPhoneInterface : PriceTrackPhoneInterface
    {

    }
}
