/*
 * Declares an empty class that has only a parameterless constructor.
 */
using DBUtility;
using DBUtility.DBManager;

namespace DBUtility.PhoneInterface
{
    public class MyCustomerNetworkDB
    {
        public MyCustomerNetworkDB()
        { }

    }
} 
