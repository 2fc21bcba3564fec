/*
 * Builds the dealer order total report as a DataTable from the branch database chosen by DbName.
 * getUserPower first fills the inherited permission fields, then the user and type ids are escaped
 * and joined with fixed text pieces from StringTable into one SQL string, which the branch's
 * helper runs.
 */
using System;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using System.Data;
using DBUtility.DBManager;
using System.Data.SQLite;
using Support;

namespace DBUtility.PhoneInterface
{
    /// <summary>
    ///  经销商订货详细表接口
    /// </summary>
    class PhoneReportQuery : BillAuditPhoneInterface
    {
        public PhoneReportQuery()
        {


        }
        /// <summary>
        /// GetBTypeAPTotalReport 类别订货总报表
        /// </summary>
        /// <param name="DbName">分公司数据库编号</param>
        /// <param name="j">date_type(输入条件)</param>
        /// <param name="UserId">用户编号</param>
        /// <param name="BNum">经销商编号</param>
        public override DataTable GetBTypeAPTotalReport(string DbName, string STypeID_, string BTypeID_, int j, string CountNub, string UserId, string BNum)
        {
            // BNum is passed by ref, so the comparison below tests whatever value getUserPower
            // leaves in it, which may differ from the caller's argument.
            getUserPower(DbName, UserId, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            DataTable dt = new DataTable();
            StringBuilder sql = new StringBuilder();
            string userFilter = "";
            string userCondition = "";
            string safeUserId = EscapeSql(UserId);
            string safeBTypeID = EscapeSql(BTypeID_);
            // The first two branches give identical filter text; only when neither check matches
            // is the escaped user id spliced into the filter and condition.
            if (UserId == StringTable.GetString2(28461))
            {
                userFilter = StringTable.GetString2(1389580);
                userCondition = StringTable.GetString2(392340);
            }
            else if (BNum == StringTable.GetString2(13187))
            {
                userFilter = StringTable.GetString2(1389580);
                userCondition = StringTable.GetString2(392340);
            }
            else
            {
                userFilter = StringTable.GetString2(1389599) + safeUserId + StringTable.GetString2(3548);
                userCondition = StringTable.GetString2(1567993) + safeUserId + StringTable.GetString2(1389901);
            }
            sql.Append(StringTable.GetString2(1568125));
            sql.Append(StringTable.GetString2(1568311));
            sql.Append(StringTable.GetString2(1568695));
            sql.Append(StringTable.GetString2(1569033));
            sql.Append(StringTable.GetString2(1569417));
            sql.Append(StringTable.GetString2(1394530) + userFilter + StringTable.GetString2(1569753));
            // j is an int, so concatenation writes its decimal digits directly without escaping.
            sql.Append(StringTable.GetString2(1569782) + safeBTypeID + StringTable.GetString2(1352015) + j + StringTable.GetString2(1569849) + userCondition + StringTable.GetString2(1570109));
            sql.Append(StringTable.GetString2(1570178) + safeBTypeID + StringTable.GetString2(1352015) + j + StringTable.GetString2(1570249));
            sql.Append(StringTable.GetString2(1392386) + safeBTypeID + StringTable.GetString2(1570316) + safeBTypeID + StringTable.GetString2(1570349));
            // sql_table is given the empty dt, and its return value replaces dt before being
            // returned.
            dt = SQLDBManger.getDbHelper(DbName).sql_table(sql.ToString(), dt);
            return dt;
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, e.g. a'b
        /// becomes a''b; null stays null and adds nothing when concatenated.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
