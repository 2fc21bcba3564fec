/*
 * Declares DRABEVOOrTop120 as a subclass of DRABEVOOrTop107 that adds no members.
 */
using DBUtility;
using Newtonsoft.Json.Linq;
namespace DBUtility.PhoneInterface
{
    public class DRABEVOOrTop120 : DRABEVOOrTop107
    {
        public DRABEVOOrTop120() { }
    }
} 
