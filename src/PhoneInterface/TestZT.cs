/*
 * Queries the VirtualCenterToBashi table in the default database, either testing whether a ZTCode
 * (optionally with a virtual name) has a row, or returning chosen columns as a DataTable. Every
 * string argument goes through EscapeSql, which doubles single quotes before the value is placed
 * between quotes in the SQL text.
 */
using DBUtility.DBManager;
using System;
using System.Data;
using System.Linq;

namespace DBUtility.PhoneInterface
{
    /// <summary>
    /// TestZT dbhelperSQL
    /// </summary>
    public class TestZT
    {

        #region Method

        #region  

        /// <summary>
        /// Returns true when at least one row matches the code; the row limit affects only how much
        /// is fetched, not the result.
        /// </summary>
        public bool GetList(string ZTCode)
        {
            bool result = false;
            DataTable dt = new DataTable();
            string strSql = @"SELECT ZTCode FROM  VirtualCenterToBashi"
              + " WHERE ZTCode='" + EscapeSql(ZTCode) + "' limit 0,3072000";
            dt = SQLDBManger.getDbHelper(Default.dbName).Query(strSql).Tables[0];
            if (dt.Rows.Count > 0)
            {

                result = true;
            }
            else
            {
                result = false;
            }
            return result;
        }

        public bool GetListvirytual(string ZTCode, string virtualname)
        {
            bool result = false;
            DataTable dt = new DataTable();
            // Five pieces are joined so each escaped value sits between the closing and opening
            // quotes of its literal; unlike GetList, this query has no row limit.
            string[] temp = new string[5];
            temp[0] = @"SELECT ZTCode FROM  VirtualCenterToBashi" + " WHERE ZTCode='";
            temp[1] = EscapeSql(ZTCode);
            temp[2] = @"' and virtualName='";
            temp[3] = EscapeSql(virtualname);
            temp[4] = @"' ";
            string strSql = string.Concat(temp);
            dt = SQLDBManger.getDbHelper(Default.dbName).Query(strSql).Tables[0];
            if (dt.Rows.Count > 0)
            {
                result = true;
            }
            else
            {
                result = false;
            }
            return result;
        }

        public DataTable GetListvirtualData(string virtualname)
        {
            DataTable dt = new DataTable();
            string strSql = "SELECT virtualName,clientName,ZTCode,ZTName,managerName,ZYZName,ZYZPhone"
            + " FROM VirtualCenterToBashi"
            + " WHERE virtualName='" + EscapeSql(virtualname) + "' ";
            dt = SQLDBManger.getDbHelper(Default.dbName).Query(strSql).Tables[0];
            return dt;
        }

        public DataTable GetListData()
        {
            DataTable dt = new DataTable();
            // Up to 5000 rows come back with no filter and no ORDER BY, so the database decides
            // which rows those are.
            string strSql = "SELECT virtualName,clientName,ZTCode,ZTName,managerName from VirtualCenterToBashi limit 0,5000";
            dt = SQLDBManger.getDbHelper(Default.dbName).Query(strSql).Tables[0];
            return dt;
        }

        #endregion  

        #endregion  method

        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

    }

}
