/*
 * Adds nothing to LanriRix beyond a parameterless constructor that calls the base one.
 */
using Model.JsonClass;
using DBUtility.DBManager;
namespace DBUtility.PhoneInterface
{
    /// <summary>
    /// 会员中心接口实现
    /// <summary>
    public class DRABEVOOrTop105 : LanriRix
    {
        public DRABEVOOrTop105() : base()
        {
        }
    }
}
