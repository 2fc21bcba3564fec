/*
 * Declares an internal ReportPhoneInterface subclass that adds or overrides nothing.
 */
using DBUtility.DBManager;
using System.Data.SqlClient;

namespace DBUtility.PhoneInterface
{
    internal class PlaceholderPhoneInterface : ReportPhoneInterface
    {
    }
}
