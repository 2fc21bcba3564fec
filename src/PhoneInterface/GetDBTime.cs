/*
 * Reports the database server's current time for a named database, but only when a per-database
 * XML file exists in a folder taken from the "fileurl" app setting; otherwise it returns "-1".
 * GetTimes and GetTimesDealers check for the file and, if it is there, run the query in GetTimess
 * or GetTimesDealerss, turning a blank result into "-1". The two pairs differ only in the file
 * suffix checked and the SQL sent.
 */
using DBUtility.DBManager;
using System;
using System.Data.SqlClient;
using System.IO;
using System.Linq;

namespace DBUtility.PhoneInterface
{
    public class GetDBtime
    {
        public string GetTimes(string DbName)
        {
            // The folder is the setting without its first 12 characters; a setting shorter than 12
            // characters makes Substring throw, and so does a missing one.
            if (File.Exists(System.Configuration.ConfigurationManager.AppSettings["fileurl"].
                Substring(12, System.Configuration.ConfigurationManager.AppSettings["fileurl"].Length - 12)
                + DbName + "Supdate.xml"))
            {
                // Each branch runs the query again, so the time returned comes from a second round
                // trip, not from the one just checked.
                if (GetTimess(DbName).Trim().Length == 0)
                {
                    return "-1";
                }
                else
                {
                    return GetTimess(DbName).Trim();
                }
            }
            else
            {
                return "-1";
            }
        }
        public string GetTimess(string DbName)
        {
            // Style 126 renders GETDATE() as ISO 8601 text of at most 23 characters, and IsNull
            // turns a null into an empty string.
            string sql = "Select IsNull(Convert(Varchar(23), GETDATE(), 126), '') from BasicInformation";
            return SQLDBManger.getDbHelper(DbName).sqltoname(sql, 0);

        }
        /// <summary>
        /// 经销商数据库时间
        /// </summary>
        /// <param name="DbName"></param>
        /// <returns></returns>
        public string GetTimesDealers(string DbName)
        {
            if (File.Exists(System.Configuration.ConfigurationManager.AppSettings["fileurl"].
                Substring(12, System.Configuration.ConfigurationManager.AppSettings["fileurl"].Length - 12)
                + DbName + "SupdateDealers.xml"))
            {
                if (GetTimesDealerss(DbName).Trim().Length == 0)
                {
                    return "-1";
                }
                else
                {
                    return GetTimesDealerss(DbName).Trim();
                }
            }
            else
            {
                return "-1";
            }
        }
        public string GetTimesDealerss(string DbName)
        {
            string sql = "Select GETDATE()";
            return SQLDBManger.getDbHelper(DbName).sqltoname(sql, 0);

        }
    }
}
