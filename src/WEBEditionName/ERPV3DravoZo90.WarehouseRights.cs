/*
 * Builds and runs a warehouse-rights query for a user, and updates one such right through a stored
 * procedure. GetRALMEVELWarehousesRights assembles SQL text from fixed StringTable fragments plus
 * the escaped ParId and UserId. It picks one of four fragment layouts, first by comparing UserId
 * to a fixed value and otherwise by the result of a lookup query, and returns the first table of
 * the query result. UpdateRALMEVELWarehousesRights passes its inputs as SqlParameter values to a
 * stored procedure and reports the outcome as 1 or 0. Both methods get their database helper from
 * SQLDBManger by DBName, so the target database is chosen on each call.
 */
using System.Data;
using DBUtility.DBManager;
using System;
using System.Data.SqlClient;
using Support;

namespace DBUtility.WEBEditionName
{
    public partial class ERPV3DravoZo90 : BaseWEBEditionName
    {
        /// <summary>
        /// 根据角色查询Wlt_Warehouse自定义
        /// </summary>
        /// <param name="sqlWhere">普通查询条件，格式 and PtId='1'</param>
        /// <param name="order">排序格式 ccode desc</param>
        /// <param name="ParId">操作用户</param>
        /// <param name="UserId">当前登录用户</param>
        /// <returns></returns>
        public override DataTable GetRALMEVELWarehousesRights(string sqlWhere, string order, string ParId, string UserId, string DBName)
        {
            string strSql = "";
            string strBhRight = "";
            string strSJSK = "";
            string strLeftId = "";
            string strRightId = "";
            string strIni = "";
            // Escaping is done once up front so every branch splices the same quote-doubled
            // values, while the raw UserId and ParId are still used for the comparisons below.
            string safeUserId = EscapeSqlValue(UserId);
            string safeParId = EscapeSqlValue(ParId);

            //查询用户权限，以判断该用户是否为 最高级权限
            if (ParId != "")
            {
                strBhRight = StringTable.GetString2(41325) + safeParId + StringTable.GetString2(75);
            }

            // A null ParId matches neither this test nor the one above, so strBhRight keeps its
            // empty initial value.
            if (ParId == "")
            {
                strBhRight = StringTable.GetString2(41354);
            }

            // These four fragments appear in every layout below, so they are fetched once here and
            // reused.
            strSJSK = StringTable.GetString2(41391);
            strLeftId = StringTable.GetString2(41412);
            strRightId = StringTable.GetString2(39003);
            strIni = StringTable.GetString2(39022);

            //判断当前登录用户是否是最高权限人，如果是则显示全部仓库
            if (UserId == StringTable.GetString2(39039))
            {
                // This layout and the one in the final else share most fragments. They differ from
                // the two 14-piece layouts in their leading and eleventh fragments and in also
                // embedding safeUserId.
                string[] strArr = new string[18];
                strArr[0] = StringTable.GetString2(41431);
                strArr[1] = strSJSK;
                strArr[2] = StringTable.GetString2(41482);
                strArr[3] = strLeftId;
                strArr[4] = StringTable.GetString2(41501);
                strArr[5] = strIni;
                strArr[6] = StringTable.GetString2(39120);
                strArr[7] = strSJSK;
                strArr[8] = StringTable.GetString2(39143);
                strArr[9] = strRightId;
                strArr[10] = StringTable.GetString2(41520);
                strArr[11] = strSJSK;
                strArr[12] = StringTable.GetString2(41672);
                strArr[13] = safeUserId;
                strArr[14] = StringTable.GetString2(41709);
                strArr[15] = strBhRight;
                strArr[16] = StringTable.GetString2(39411);
                strArr[17] = strIni;
                // string.Format with an empty argument array still parses the text. Doubled braces
                // become single, and a lone brace or a placeholder such as {0} throws
                // FormatException because no argument exists.
                strSql = string.Format(string.Concat(strArr), new object[0]);
            }
            else
            {
                //判断当前人员是否是系统用户，不能查询部门级
                string strSQL = StringTable.GetString2(41756) + safeUserId + StringTable.GetString2(39533);

                // sqltoname is called with column index 0. Its text is compared against two fixed
                // strings, and any other result, including an empty one, falls through to the
                // final else branch.
                string CheckStr = SQLDBManger.getDbHelper(DBName).sqltoname(strSQL, 0);
                if (CheckStr == StringTable.GetString2(14213))
                {
                    // Unlike the 18-piece layouts, this one does not embed safeUserId, so its
                    // query text is the same for every user who reaches this branch.
                    string[] strArr = new string[14];
                    strArr[0] = StringTable.GetString2(41857);
                    strArr[1] = strSJSK;
                    strArr[2] = StringTable.GetString2(41482);
                    strArr[3] = strLeftId;
                    strArr[4] = StringTable.GetString2(41501);
                    strArr[5] = strIni;
                    strArr[6] = StringTable.GetString2(39120);
                    strArr[7] = strSJSK;
                    strArr[8] = StringTable.GetString2(39143);
                    strArr[9] = strRightId;
                    strArr[10] = StringTable.GetString2(41904);
                    strArr[11] = strBhRight;
                    strArr[12] = StringTable.GetString2(39411);
                    strArr[13] = strIni;
                    strSql = string.Format(string.Concat(strArr), new object[0]);
                }
                else if (CheckStr == StringTable.GetString2(2997))
                {
                    string[] strArr = new string[14];
                    strArr[0] = StringTable.GetString2(42011);
                    strArr[1] = strSJSK;
                    strArr[2] = StringTable.GetString2(41482);
                    strArr[3] = strLeftId;
                    strArr[4] = StringTable.GetString2(41501);
                    strArr[5] = strIni;
                    strArr[6] = StringTable.GetString2(39120);
                    strArr[7] = strSJSK;
                    strArr[8] = StringTable.GetString2(39143);
                    strArr[9] = strRightId;
                    strArr[10] = StringTable.GetString2(42058);
                    strArr[11] = strBhRight;
                    strArr[12] = StringTable.GetString2(39411);
                    strArr[13] = strIni;
                    strSql = string.Format(string.Concat(strArr), new object[0]);
                }
                else
                {
                    string[] strArr = new string[18];
                    strArr[0] = StringTable.GetString2(42163);
                    strArr[1] = strSJSK;
                    strArr[2] = StringTable.GetString2(41482);
                    strArr[3] = strLeftId;
                    strArr[4] = StringTable.GetString2(41501);
                    strArr[5] = strIni;
                    strArr[6] = StringTable.GetString2(39120);
                    strArr[7] = strSJSK;
                    strArr[8] = StringTable.GetString2(39143);
                    strArr[9] = strRightId;
                    strArr[10] = StringTable.GetString2(42212);
                    strArr[11] = strSJSK;
                    strArr[12] = StringTable.GetString2(41672);
                    strArr[13] = safeUserId;
                    strArr[14] = StringTable.GetString2(41709);
                    strArr[15] = strBhRight;
                    strArr[16] = StringTable.GetString2(39411);
                    strArr[17] = strIni;
                    strSql = string.Format(string.Concat(strArr), new object[0]);
                }
            }
            // The helper is looked up again by DBName rather than reused from the check above.
            // Only the first table of the returned result set is handed back.
            return SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }

        private static string EscapeSqlValue(string value)
        {
            // Doubling each single quote lets a value such as a'b appear as the literal 'a''b'
            // inside SQL text. A null input is returned as null, and concatenating null in C# adds
            // nothing.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 修改仓库权限
        /// </summary>
        /// <param name="UserId">用户Id</param>
        /// <param name="SCode">仓库Id</param>
        /// <param name="SZT"></param>
        /// <param name="EditionName"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int UpdateRALMEVELWarehousesRights(string EditionName, string SCode, string SZT, string UserId, string DBName)
        {
            string strBm = StringTable.GetString2(42372);
            // Values here are bound as parameters rather than spliced into text, so they are not
            // escaped the way the query values above are. strBm is a fixed value, not a caller
            // input.
            IDataParameter[] parameter ={
				new SqlParameter(StringTable.GetString2(40203),strBm),
				new SqlParameter(StringTable.GetString2(40224),UserId),
				new SqlParameter(StringTable.GetString2(40241),SCode),
				new SqlParameter(StringTable.GetString2(40260),SZT),
				new SqlParameter(StringTable.GetString2(40275),EditionName)
			};
            // The boolean result of IsRunProcedure is reduced to 1 for true and 0 for false.
            // Exceptions it throws are not caught here.
            if (SQLDBManger.getDbHelper(DBName).IsRunProcedure(StringTable.GetString2(40300), parameter))
            {
                return 1;
            }
            return 0;
        }
    }
}
