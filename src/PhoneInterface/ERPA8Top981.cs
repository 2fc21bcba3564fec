/*
 * A subclass of ERPA8Top98 that adds nothing beyond an empty constructor.
 */
using DBUtility.DBManager;

namespace DBUtility.PhoneInterface
{
    internal class ERPA8Top981 : ERPA8Top98
    {
        public ERPA8Top981()
        {

        }
    }
}
