using DBUtility.DBManager;
using DBUtility.Gallio.G3;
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
