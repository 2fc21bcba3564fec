/*
 * Overrides GetGoodsNumber to build one SQL query from fixed string-table fragments plus optional
 * filters on PTypeid and KTypeid, then returns the table sql_table fills. Either filter is left
 * out when its id is blank.
 */
using DBUtility.DBManager;
using Model.JsonClass;
using Newtonsoft.Json;
using Support;
using System;
using System.Data;
using System.Linq;
using System.Text;
namespace DBUtility.PhoneInterface
{
    /// <summary>
    /// 获取仓库中商品数量实现
    /// <summary>
    public class DRABEVOOrTop126 : DRABEVOOrTop107
    {
        public DRABEVOOrTop126() : base()
        {
        }
        public override DataTable GetGoodsNumber(string DbName, string KTypeid, string PTypeid)
        {
            DataTable dt = new DataTable();
            string zifuchuan = "";
            StringBuilder getpaijintianshang = new StringBuilder();
            // Quotes in each id are doubled so the value stays inside its SQL string literal; for
            // example, ab'c becomes ab''c. Whitespace-only ids count as blank, but non-blank ids
            // are inserted untrimmed. A null id throws.
            if (!PTypeid.ToString().Trim().Equals(""))
            {
                zifuchuan = zifuchuan + StringTable.GetString2(2472166) + PTypeid.Replace("'", "''") + StringTable.GetString2(151433);
            }
            if (!KTypeid.ToString().Trim().Equals(""))
            {
                zifuchuan = zifuchuan + StringTable.GetString2(2472203) + KTypeid.Replace("'", "''") + StringTable.GetString2(22013);
            }
            // The fragments are appended in a fixed order, and the filter text comes last, right
            // after fragment 195639, so the filters end the assembled statement.
            getpaijintianshang.Append(StringTable.GetString2(2472242));
            getpaijintianshang.Append(StringTable.GetString2(2472341));
            getpaijintianshang.Append(StringTable.GetString2(2472424));
            getpaijintianshang.Append(StringTable.GetString2(2472549));
            getpaijintianshang.Append(StringTable.GetString2(2472717));
            getpaijintianshang.Append(StringTable.GetString2(2659002));
            getpaijintianshang.Append(StringTable.GetString2(2473699));
            getpaijintianshang.Append(StringTable.GetString2(195639) + zifuchuan);
            return SQLDBManger.getDbHelper(DbName).sql_table(getpaijintianshang.ToString(), dt);
        }

    }
}
