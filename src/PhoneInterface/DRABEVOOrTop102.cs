/*
 * Derives from LanriRix and adds only a parameterless constructor.
 */
using DBUtility.DBManager;
using Model.JsonClass;
namespace DBUtility.PhoneInterface
{
    public class DRABEVOOrTop102 : LanriRix
    {
        public DRABEVOOrTop102() : base()
        {
        }
    }
}
