/*
 * Declares PhoneUserHandler as a subclass of ApprovalPhoneInterface that adds no members.
 */
using DBUtility;
using Newtonsoft.Json.Linq;
namespace DBUtility.PhoneInterface
{
    public class PhoneUserHandler : ApprovalPhoneInterface
    {

        public PhoneUserHandler() { }

    }
} 
