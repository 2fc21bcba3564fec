/*
 * Declares an empty class whose only member is a parameterless constructor.
 */
using System.Web;
using DBUtility;
using Model.JsonClass;

namespace DBUtility.PhoneInterface
{
    public class BillPosting
    {
        public BillPosting()
        { }
    }
}
