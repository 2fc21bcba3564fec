/*
 * Checks employee credentials and changes passwords against the HH_Employee table of the database
 * named by DbName. Each query is built by string concatenation, with values passed through
 * EscapeSql first, and run through SQLDBManger.getDbHelper, reading the first result table.
 */
using System;
using System.Data;
using DBUtility;
using System.Data.SqlClient;
using DBUtility.DBManager;

namespace DBUtility.PhoneInterface
{
    public class LoginIF
    {
        public LoginIF() { }

        /// <summary>
        /// Doubles each single quote so the value stays inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil; null is returned as null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        public bool GetLogin(string DbName, string UserID, string PassWord)
        {
            bool result = false;
            // The same UserID must match both the userid and the code columns, and the password
            // must match exactly.
            string strSql = "select Password from HH_Employee where userid='" + EscapeSql(UserID) + "' and code='" + EscapeSql(UserID) + "' and Password='" + EscapeSql(PassWord) + "'";
            DataTable dt = new DataTable();
            dt = SQLDBManger.getDbHelper(DbName).Query(strSql).Tables[0];
            // Any matching row counts as a successful login; no rows gives false.
            if (dt.Rows.Count > 0)
            {
                result = true;
            }
            return result;
        }
        /// <summary>
        /// Returns "1" when the update changed a row, "0" when it changed none, "-92" when oldpwd
        /// does not match, and "" when no employee with that code has status 1.
        /// </summary>
        public string UpdatePassword(string DbName, string userid, string oldpwd, string newpwd)
        {
            string Result = "";
            string strSql = string.Format("select Password from HH_Employee where code='{0}' and status=1", EscapeSql(userid));
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(strSql).Tables[0];
            if (dt.Rows.Count > 0)
            {
                // Compared in C# with case-sensitive ordinal string equality; a NULL stored
                // password reads as "".
                if (dt.Rows[0]["Password"].ToString() == oldpwd)
                {
                    string strSql1 = string.Format("update HH_Employee set Password='{0}' where code='{1}' and status=1", EscapeSql(newpwd), EscapeSql(userid));
                    int resutlt = SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql1);
                    if (resutlt > 0)
                    {
                        Result = "1";
                    }
                    else
                    {
                        Result = "0"; ;
                    }
                }
                else
                {
                    Result = "-92";
                }
            }
            return Result;

        }
    }
} 
