/*
 * Returns WMSStorage rows created after the given cutoff, renaming MasterID, Credate, DJStatus and
 * BillType to asp_id, esu_time, auditStatue and bill_type. The cutoff has its single quotes
 * doubled before concatenation. The first table from the DbName helper is returned.
 */
using System;
using System.Text;
using System.Data;


namespace DBUtility.PhoneInterface
{
	/// <summary>
    /// 门店上报站点【订单上报】
    /// </summary>
    public class Belrator_HttpBillindexx
    {


        //存库列表【ralmevel】
        public DataTable GetRalmevelCYList(string DbName, string xiwamaxtime)
        {
            StringBuilder cmdText = new StringBuilder();
            // sgsbh_id is always an empty string and a NULL DJStatus reads as 0. With no ORDER BY,
            // row order is not fixed.
            cmdText.Append(
                " SELECT MasterID asp_id,Credate  esu_time,''"
                + "	sgsbh_id,isnull(DJStatus,0) auditStatue,BillType bill_type "
                + " FROM " + DBUtility.DBConnectionSuibian.DbDbName.xiamen_ralmevel + ".dbo.WMSStorage(NOLOCK) t1 WHERE   Credate>'" + EscapeSqlLiteral(xiwamaxtime) + "' "
                + " ");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(cmdText.ToString()).Tables[0];
        }

        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }


    }
}
