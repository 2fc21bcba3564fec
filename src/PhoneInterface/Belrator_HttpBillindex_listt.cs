/*
 * Returns x_esu rows from the xmwh database whose esu_check is 2 or 3 and whose esu_check_date is
 * later than the given cutoff, oldest esu_time first. Single quotes in the cutoff are doubled
 * before it is concatenated in. The whole DataSet from the DbName helper is returned.
 */
using System;
using System.Text;
using System.Data;
using System.Data.SqlClient;

namespace DBUtility.PhoneInterface
{
	/// <summary>
    /// 门店上报站点【od，o】
    /// </summary>
    public class Belrator_HttpBillindex_listt
    {


        //存库列表【ralmevel】
        public DataSet GetRalmevelCYList(string DbName, string xiwamaxtime)
        {
            StringBuilder cmdText = new StringBuilder();
            // esu_check_name, esu_check_date and esu_check_user are aliases of esu_coding,
            // esu_time and esu_check, not separate columns.
            cmdText.Append(
               " select t.esu_id,t.esu_coding,t.esu_bill,t.esu_type,t.sgs_id,t.sto_id_order,t.esu_time,t.esu_check,t.esu_state,t.esu_note" +
              " ,t.esu_coding esu_check_name,t.esu_time esu_check_date,t.esu_check esu_check_user" +
              " FROM xmwh.dbo.x_esu as t where t.esu_check in(2,3) and t.esu_check_date >'" + EscapeSqlLiteral(xiwamaxtime) + "'" +
              " order by t.esu_time ASC");
           
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(cmdText.ToString());
        }

        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

    }
}
