/*
 * Derives from LanriRix unchanged; its only member is a constructor calling base.
 */
using DBUtility.DBManager;
using Model.JsonClass;
using Newtonsoft.Json;
namespace DBUtility.PhoneInterface
{
    /// <summary>
    /// 获取客户欠款接口
    /// <summary>
    public class DRABEVOOrTop103 : LanriRix
    {
        public DRABEVOOrTop103() : base()
        {
        }
    }
}
