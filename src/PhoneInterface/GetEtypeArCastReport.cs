using DBUtility.DBManager;
using Helper;
using System.Data.SqlClient;
using TClass;

namespace DBUtility.PhoneInterface
{
    /// <summary>
    /// Declares no members.
    /// </summary>
    public class GetEtypeArCastReport
    {
    }
}
