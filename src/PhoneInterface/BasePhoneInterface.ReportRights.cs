/*
 * Checks a verification code against qt_OA_Personnel and then reads that person's active rows from
 * Belrator_UserLimit. GetListWeChat turns those rows into a yes/no answer, and GetALLListWeChat
 * returns the rows themselves. Both build a filter for GetUserLimitList, whose query always keeps
 * only rows with StateValue=1. SqlText doubles single quotes in every value placed inside a quoted
 * SQL literal.
 */
using System;

using System.Linq;
using System.Text;
using System.Data;

using System.Web;
using Model;
using DBUtility.DBManager;

namespace DBUtility.PhoneInterface
{
    //报表权限
    public abstract partial class BasePhoneInterface
    {
        /// <summary>
        /// Returns "0000" only when the code matches a person and at least one of that person's
        /// active rows for the given UserType has LimitID "YC". An unknown code, no rows or no "YC"
        /// row all give "1111".
        /// </summary>
        public GetReportPower GetListWeChat(string DBName, string UserLimitType, string YZM)
        {
            GetReportPower getReportPower = new GetReportPower();


            // 验证
            string strWhere = "SELECT * FROM qt_OA_Personnel WHERE Number='" + SqlText(YZM) + "'";

            DataTable dtPersonnel = SQLDBManger.getDbHelper(DBName).Query(strWhere.ToString()).Tables[0];

            if (dtPersonnel != null && dtPersonnel.Rows.Count > 0)
            {
                // If several people share the same Number, only the first row returned is used.
                string PersonnelID = dtPersonnel.Rows[0]["PersonnelID"].ToString();
                //详单权限
                string strWhereLimit = string.Format("UserType='{0}'    AND  UserID='{1}'", SqlText(UserLimitType), SqlText(PersonnelID));
                DataTable myDataTable = GetUserLimitList(DBName, strWhereLimit);


                if (myDataTable != null && myDataTable.Rows.Count > 0)
                {

                    // One matching row is enough, so the order of the rows does not matter.
                    if (myDataTable.Rows.Cast<DataRow>().Any(r => r["LimitID"].ToString() == "YC"))
                    {
                        getReportPower.returnvalue = "0000";
                    }
                    else
                    {
                        getReportPower.returnvalue = "1111";
                    }

                    return getReportPower;
                }
                else
                {

                    getReportPower.returnvalue = "1111";
                    return getReportPower;


                }

            }
            else//验证码失效
            {
                getReportPower.returnvalue = "1111";
                return getReportPower;
            }
        }


        /// <summary>
        /// Same lookup as GetListWeChat, with UserType fixed to PBMS_Report. It returns every
        /// active row, or an empty table with no columns when the code matches no one.
        /// </summary>
        public DataTable GetALLListWeChat(string DBName, string YZM)
        {
            // 验证
            string strWhere = "SELECT * FROM qt_OA_Personnel WHERE Number='" + SqlText(YZM) + "'";

            DataTable dtPersonnel = SQLDBManger.getDbHelper(DBName).Query(strWhere.ToString()).Tables[0];

            if (dtPersonnel != null && dtPersonnel.Rows.Count > 0)
            {
                string PersonnelID = dtPersonnel.Rows[0]["PersonnelID"].ToString();
                //详单权限
                string strWhereLimit = string.Format("UserType='PBMS_Report'    AND  UserID='{0}'", SqlText(PersonnelID));
                DataTable myDataTable = GetUserLimitList(DBName, strWhereLimit);



                return myDataTable;

            }
            else
            {

                DataTable DataTable = new DataTable();
                return DataTable;
            }


        }



        #region  详情
        /// <summary>
        /// 获取用户权限列表
        /// </summary>
        public DataTable GetUserLimitList(string DBName, string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("SELECT t.[LimitID],t.[ModularID],t.[UserType],t.[UserID],t.[LoginTime],t.[StateValue],t.[AddTime] ");
            // WHERE 1=1 lets the optional filter below always begin with " AND ".
            strSql.Append(" FROM Belrator_UserLimit t   WHERE 1=1  AND  t.StateValue=1");

            // strWhere must not be null, because Trim would throw. The fragment is inserted as raw
            // SQL, so callers quote its values with SqlText.
            if (strWhere.Trim() != "")
            {
                strSql.Append(" AND " + strWhere);
            }

            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
        #endregion  详情

        private static string SqlText(string value)
        {
            // For example, O'Brien becomes O''Brien. A null value stays null and concatenates as
            // an empty string.
            return value == null ? null : value.Replace("'", "''");
        }

        // 确认权限权限1
        public class GetReportPower
        {
            /// <summary>
            /// Str
            /// </summary>
            public string returnvalue { get; set; }
        }

    }
}
