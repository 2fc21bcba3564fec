/*
 * Builds one SQL report query for the given BTypeID_, runs it on the database named by DbName and
 * returns the first result table. The caller's user ID and rights decide whether the column
 * expressions and the trailing filter stay unrestricted or are built around that user ID.
 */
using System.Data;
using System.Text;
using System.Data.SqlClient;
using System.Data.SQLite;
using DBUtility.DBManager;
using Support;

namespace DBUtility.PhoneInterface
{
    internal partial class PhoneBTypeApTotalReport : ReportPhoneInterface
    {
        public PhoneBTypeApTotalReport()
        {
        }

        #region 【销售峰会 供应链领导驾驶仓】
        /// <summary>
        /// 【销售峰会 供应链领导驾驶仓】
        /// </summary>
        public override DataTable GetBTypeAPTotalReport(string DbName, string STypeID_, string BTypeID_, int j, string CountNub, string UserId, string BNum)
        {
            // BNum is passed by ref, so the comparison below sees whatever value this call leaves
            // in it, not necessarily the caller's argument.
            getUserPower(DbName, UserId, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            // Doubling single quotes lets the value sit inside a quoted SQL literal; the "-1"
            // checks still match because "-1" has no quotes.
            BTypeID_ = BTypeID_.Replace("'", "''");

            DataTable dt = new DataTable();
            StringBuilder strSql = new StringBuilder();
            string TypeNumWhere = "";
            string KeFuNumWhere = "";
            string joinSql = "";
            string where = "";
            if (BTypeID_ == "-1")
            {
                j = 0;
            }
            if (UserId == "-1")
            {
                TypeNumWhere = "AA.s_typenum";
                KeFuNumWhere = "AA.s_keflowequipment";
            }
            else
            {
                // A matching BNum gets the same unrestricted AA columns as UserId "-1"; any other
                // value builds both expressions and the extra where text around UserId.
                if (BNum == StringTable.GetString2(13187))
                {
                    TypeNumWhere = "AA.s_typenum";
                    KeFuNumWhere = "AA.s_keflowequipment";
                }
                else
                {
                    TypeNumWhere = StringTable.GetString2(2398511);
                    KeFuNumWhere = StringTable.GetString2(2398632) + UserId + StringTable.GetString2(1389901);
                    where = StringTable.GetString2(1395364) + UserId + StringTable.GetString2(3548);
                }
            }
            
            // The caller's j argument never reaches the query: "-1" gives 0 and any other BTypeID_
            // gives 5.
            if (BTypeID_ == "-1")
            {
                j = 0;
            }
            else
            {
                j = 5;
            }

            // Fragments are appended in a fixed order; the variable parts are concatenated in as
            // text, not bound as parameters.
            strSql.Append(StringTable.GetString2(2398784));
            strSql.Append(StringTable.GetString2(2398956));
            strSql.Append(StringTable.GetString2(2399176));
            strSql.Append(StringTable.GetString2(2399360));
            strSql.Append(StringTable.GetString2(2399580));
            strSql.Append(StringTable.GetString2(2399768) + TypeNumWhere);
            strSql.Append(StringTable.GetString2(2399787));
            strSql.Append(StringTable.GetString2(2399814));
            strSql.Append(StringTable.GetString2(2399853));
            strSql.Append(StringTable.GetString2(2399910));
            strSql.Append(StringTable.GetString2(2399957));
            strSql.Append(StringTable.GetString2(2399974) + BTypeID_ + StringTable.GetString2(1352015) + j + StringTable.GetString2(2400045));
            strSql.Append(StringTable.GetString2(2400074) + KeFuNumWhere);
            strSql.Append(StringTable.GetString2(2400240));
            strSql.Append(StringTable.GetString2(2400307) + BTypeID_ + StringTable.GetString2(1352015) + j + StringTable.GetString2(2400380));
            strSql.Append(StringTable.GetString2(2400401));
            // where stays empty unless the restricted-user branch ran.
            strSql.Append(StringTable.GetString2(2400462) + BTypeID_ + StringTable.GetString2(1392459) + BTypeID_ + StringTable.GetString2(1392494) + where);
            strSql.Append(StringTable.GetString2(2400535));

            // Only Tables[0] is returned; any further result tables are dropped.
            DataTable dtt = SQLDBManger.getDbHelper(DbName).Query(strSql.ToString()).Tables[0];
            return dtt;
        }
        #endregion
    }
}
