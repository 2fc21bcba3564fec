/*
 * Looks up storage records in the Base_Storage table, always on the connection named
 * "SQLServerTest". Two methods only report whether a matching row exists, and two return the
 * matching rows as a DataTable. Filter values pass through EscapeSql before being concatenated
 * into the query text.
 */
using System;
using System.Data;
using Newtonsoft.Json.Linq;
using DBUtility;
using DBUtility.DBManager;
using Model;


namespace DBUtility.PhoneInterface
{
    public  class NewTestZT
    {
        public NewTestZT() { }

        /// <summary>
        /// Doubles each single quote so the value cannot end the quoted literal early; null passes
        /// through as null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// True only if a storage row with this code has a usable costcode.
        /// </summary>
        public bool GetList(string ZTCode)
        {
            bool result = false;
            DataTable dt = new DataTable();
            // costcode must be non-NULL, non-empty and not the literal text 'NULL'.
            string strSql = "select ID,Code,Name from Base_Storage where code ='" + EscapeSql(ZTCode) + "' and costcode is not null and costcode!='' and costcode!='NULL'";
            dt = SQLDBManger.getDbHelper("SQLServerTest").Query(strSql).Tables[0];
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
        /// <summary>
        /// True when a row matches both the code and the name exactly.
        /// </summary>
        public bool GetListvirytual(string ZTCode,string virtualname)
        {
            bool result = false;
            DataTable dt = new DataTable();
            string strSql = "select ID,Code,Name from Base_Storage where code ='" + EscapeSql(ZTCode) + "' and name='"+EscapeSql(virtualname)+"'";
            dt = SQLDBManger.getDbHelper("SQLServerTest").Query(strSql).Tables[0];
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
        /// <summary>
        /// Filters by name alone, so rows with any code are returned; no match gives an empty
        /// table.
        /// </summary>
        public DataTable GetListvirtualData(string virtualname)
        {
            DataTable dt = new DataTable();
            string strSql = "select ID,Code,Name from Base_Storage where  name='" + EscapeSql(virtualname) + "'";
            dt = SQLDBManger.getDbHelper("SQLServerTest").Query(strSql).Tables[0];
            return dt;
        }
        public DataTable GetListData()
        {
            DataTable dt = new DataTable();
            // Returns every storage row unfiltered, including CreateDate.
            string strSql = "select ID,Code,Name,CreateDate from Base_Storage";
            dt = SQLDBManger.getDbHelper("SQLServerTest").Query(strSql).Tables[0];
            return dt;
        }

    }
} 
