/*
 * Builds and runs a receivable-balance query for one customer id against the database named by
 * DbName. GetBTypeAPTotalReport loads the user's permission numbers, then picks subqueries
 * limiting which clients and bill types count. The admin account gets every row; other users get
 * rows visible under menu codes 2012 and 2033. ToIdLiteral turns each id into integer text before
 * it is spliced into the SQL.
 */
using System;
using System.Data;
using System.Web;
using System.Text;
using System.Globalization;
using DBUtility;
using DBUtility.DBManager;
using Model.JsonClass;
using Newtonsoft.Json;
namespace DBUtility.PhoneInterface
{
    internal class CMBNETV135 : BillAuditPhoneInterface
    {
        public CMBNETV135()
        { }

        /// <summary>
        /// 获取客户往来账(一个公司)
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="STypeID_"></param>
        /// <param name="BTypeID_"></param>
        /// <param name="j"></param>
        /// <param name="UserId"></param>
        /// <returns></returns>
        public override DataTable GetBTypeAPTotalReport(string DbName, string STypeID_, string BTypeID_, int j, string CountNub, string UserId,string BNum)
        {
            #region 获取权限编号
            //获取账号权限编号
            getUserPower(DbName, UserId, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            #endregion
            #region 查询语句
            DataTable dt = new DataTable();

            string SORel = "";
            string POSh = "";
            // BNum here is the parameter as it stands after getUserPower, which receives it by ref
            // and may reassign it.
            if (UserId == MStrings.AdminName() || BNum == CommonData.AdminBNum)
            {
                //账户是系统管理账户，全部返回
                SORel = "SELECT BTypeID FROM T_Client";
                POSh = "SELECT BillTypeID FROM T_BillType";
            }
            else
            {
                string userIdLiteral = ToIdLiteral(UserId);
                SORel = "SELECT BTypeID FROM t_sheetpolicy WHERE ihadsee = 1 AND menu_code = '2012' AND userid = " + userIdLiteral + " ";
                POSh = "SELECT BillTypeID FROM t_sheetpolicy WHERE ihadsee = 1 AND menu_code = '2033' AND userid = " + userIdLiteral + " ";
            }

            // Parsing throws on a null, non-integer or out-of-range id, so no query is built in
            // that case.
            string bTypeIdLiteral = ToIdLiteral(BTypeID_);
            StringBuilder sb = new StringBuilder();
            sb.Append("	SELECT  BTypeID,ATypeID, ");
            // Each group's total is its own UsedCredit sum, plus visible Type 3 allocations for
            // this customer and sort j, minus Type 4 allocations; COALESCE counts an empty sum as
            // 0, e.g. 100 + 30 - 20 = 110.
            sb.Append("	 ( COALESCE ( SUM ( UsedCredit ), 0 ) + COALESCE(( SELECT SUM ( X.UsedCredit ) ");
            sb.Append("	 											FROM[Z_HXSeparate] AS X  ");
            sb.Append("	 											WHERE[Type] = 3  ");
            sb.Append("	 											AND X.CancelID = 0  ");
            sb.Append("	 											AND X.ATypeID IN (" + SORel + ")  ");
            sb.Append("	 											AND X.BTypeID = " + bTypeIdLiteral + " AND Sort = " + j + " AND X.BillTypeID IN (" + POSh + ") ),0 ) - COALESCE(( SELECT SUM ( z.UsedCredit ) FROM[Z_HXSeparate]  AS z WHERE[Type] = 4 ");
            sb.Append("	 																AND z.ATypeID = " + bTypeIdLiteral + " AND Sort = " + j + " AND z.CancelID = 0 ),0 )) AS oughtPrice ");
            sb.Append("	FROM T_PreReceive AS T WHERE BTypeID = " + bTypeIdLiteral + " OR ATypeID = " + bTypeIdLiteral + "  GROUP BY BTypeID,ATypeID ORDER BY BTypeID  DESC");
            #endregion
           return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(sb.ToString(), (DataTable)(dt));
        }

        /// <summary>
        /// NumberStyles.Integer accepts surrounding spaces and a leading sign, so " -7 " becomes
        /// "-7".
        /// </summary>
        private static string ToIdLiteral(string value)
        {
            return long.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }
    }
}
