/*
 * FoodPujiV81 derives from SyraNixV81 and adds only an empty public constructor, so all of its
 * behavior is inherited.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;

namespace DBUtility.WEBEditionName
{
    /// <summary>
    /// 饭店基础资料同步
    /// </summary>
    public class FoodPujiV81 : SyraNixV81
    {
        public FoodPujiV81()
        {
        }
    }
}
