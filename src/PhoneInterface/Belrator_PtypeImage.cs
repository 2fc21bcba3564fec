/*
 * Lists WMSStorageDM rows not flagged deleted (Delflag 0 or NULL), giving each a built id, its
 * pty_id and a ten-character date string. CYGetList adds an out_date cutoff only when the given
 * value is non-blank, otherwise every undeleted row is returned.
 */
using System;
using DBUtility;
using DBUtility.DBManager;
using DBUtility.DBConnectionSuibian;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.SessionState;

namespace DBUtility.PhoneInterface
{
    public class Belrator_PtypeImage
    {

        public DataTable CYGetList(string DbName, string xiwamaxtime)
        {
            DataTable ReTable = new DataTable();
            string xiwaSearchDate = "";
            // xiwamaxtime must not be null, since ToString is called on it here.
            if (xiwamaxtime.ToString().Trim() != "")
            {
                xiwaSearchDate = " and out_date>'" + EscapeSqlLiteral(xiwamaxtime) + "' ";
            }


            // idd is 'I' plus out_type plus the trimmed out_num, e.g. out_type 'A' and out_num '
            // 12 ' give 'IA12'. sss is out_date as style-120 text cut to ten characters, with the
            // current date substituted when out_date is NULL or equals the CASE's fixed value.
            string cmdText = "SELECT 'I'+out_type+LTRIM(RTRIM(out_num)) idd,pty_id,case out_date when '1900-01-01' then " +
                " convert(varchar(10),getdate(),120)" +
                " else" +
                " isnull(convert(varchar(10),out_date,120),convert(varchar(10),getdate(),120))" +
                " end sss" +
                "  FROM " + DbDbName.xiamen_ralmevel + ".dbo.WMSStorageDM" +
                " where(Delflag = 0 OR Delflag IS NULL) " + xiwaSearchDate + " ";

            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(cmdText).Tables[0];

        }

        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

    }
}
