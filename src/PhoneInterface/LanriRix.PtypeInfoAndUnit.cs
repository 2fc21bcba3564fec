/*
 * Holds the product-list queries of LanriRix. GetPTypeInfoList first runs three lookups, one with
 * no inputs and two keyed by loginid, to set three flags. It then builds a filter from Parid or
 * from a search Condition and uses the flags to pick one of three query bodies. GetPTypeUnitList
 * runs a single query keyed by PTypeID. Every caller value placed into SQL text passes through
 * EscapeSql first.
 */
using DBUtility.DBManager;
using Model.JsonClass;
using Support;
using System;
using System.Data;
using System.Data.SqlClient;
namespace DBUtility.PhoneInterface
{
    public partial class LanriRix : BasePhoneInterface
    {
        public override DataTable GetPTypeInfoList(string DBName, string loginid, string Condition, string Parid, string KTypeID)
        {
            string PTypeBoolean = "";
            string YHLYBoolean = "";
            string CLZZDBoolean = "";
            string TSXH = StringTable.GetString2(1551212);
            // PTypeBoolean is set from column 356128 of the first row, and it stays empty when no
            // row returns.
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(TSXH).Tables[0];
            
             if (dt != null && dt.Rows.Count > 0)
             {
                 if (dt.Rows[0][StringTable.GetString2(356128)].ToString().Equals(StringTable.GetString2(356149)))
                 {
                     PTypeBoolean = StringTable.GetString2(13187);
                 }
                 else
                 {
                     PTypeBoolean = StringTable.GetString2(2997);
                 }
             }
             // YHLYBoolean depends only on whether this per-login query returns any row, not on
             // the row's contents.
             TSXH = StringTable.GetString2(1551327) + EscapeSql(loginid) + StringTable.GetString2(1551418);
             dt = SQLDBManger.getDbHelper(DBName).Query(TSXH).Tables[0];
             if (dt != null && dt.Rows.Count > 0)
             {
                 YHLYBoolean = StringTable.GetString2(13187);
             }
             else
             {
                 YHLYBoolean = StringTable.GetString2(2997);
             }
            //判断AJ的选项参数操控商品列表，进销存类反范围的结果是否显示pTypeCN 
             TSXH = StringTable.GetString2(1551495) + EscapeSql(loginid) + StringTable.GetString2(16329);
             dt = SQLDBManger.getDbHelper(DBName).Query(TSXH).Tables[0];
             // CLZZDBoolean stays empty when no row matches. The later check treats empty like the
             // 2997 value, because only the 13187 value rules out the first two query bodies.
             if (dt != null && dt.Rows.Count > 0)
             {
                 if (dt.Rows[0][StringTable.GetString2(1551582)].ToString().Equals(StringTable.GetString2(13187)))
                 {
                     CLZZDBoolean = StringTable.GetString2(13187);
                 }
                 else
                 {
                     CLZZDBoolean = StringTable.GetString2(2997);
                 }
             }

            string getdwmingcheng = "";
            // Top starts as base fragment 274388. A non-empty Parid adds a clause that uses Parid
            // twice, unless Parid equals entry 1551706, which resets Top back to the base.
            string Top = StringTable.GetString2(274388);
            if (!string.IsNullOrEmpty(Parid))
            {
                Top = Top + StringTable.GetString2(1551597) + EscapeSql(Parid) + StringTable.GetString2(2652694) + EscapeSql(Parid) + StringTable.GetString2(2652729);
                if (Parid.Equals(StringTable.GetString2(1551706)))
                {
                    Top = StringTable.GetString2(274388);
                }
            }

            // A non-blank Condition replaces any Parid clause, because Top is reset first;
            // Condition is then inserted five times. Condition must not be null, since Trim is
            // called on it.
            if (!string.IsNullOrEmpty(Condition.Trim()))
            {
                Top = StringTable.GetString2(274388);
                Top = Top + StringTable.GetString2(2652774) + EscapeSql(Condition) + StringTable.GetString2(2652823) + EscapeSql(Condition) + StringTable.GetString2(1551809) + EscapeSql(Condition) + StringTable.GetString2(1551858) + EscapeSql(Condition) + StringTable.GetString2(2652874) + EscapeSql(Condition) + StringTable.GetString2(2458918);
            }

            // Example: PTypeBoolean 13187 with CLZZDBoolean 2997 picks body 2656504 when
            // YHLYBoolean is 13187, and otherwise body 2657210 with loginid appended. Every other
            // combination, including empty flags, uses body 2658018.
            if (PTypeBoolean.Equals(StringTable.GetString2(13187)) && !CLZZDBoolean.Equals(StringTable.GetString2(13187)))
            {
                if (YHLYBoolean.Equals(StringTable.GetString2(13187)))
                {
                    // string.Format with no arguments still parses its text, so a single brace
                    // anywhere in the body or in Top, including one typed in Condition, throws
                    // FormatException.
                    getdwmingcheng = string.Format(StringTable.GetString2(2656504) + Top);
                }
                else
                {
                    string sql = StringTable.GetString2(2657210) + Top + StringTable.GetString2(2106586) + EscapeSql(loginid) + StringTable.GetString2(2106619);
                    getdwmingcheng = string.Format(sql);
                }
            }
            else
            {
                getdwmingcheng = string.Format(StringTable.GetString2(2658018) + Top);
            }
            // Only the first table of the returned DataSet is used.
            return SQLDBManger.getDbHelper(DBName).Query(getdwmingcheng).Tables[0];
        }

        public override DataTable GetPTypeUnitList(string DBName, string LoginID, string PTypeID)
        {
            string sql = "";

            // The unit list comes from one query filtered on the escaped PTypeID.
            sql = StringTable.GetString2(2658726) + EscapeSql(PTypeID) + StringTable.GetString2(16329);
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        public override DataTable GetPTypePriceList(string DBName, string LoginID, string PTypeID, string UnitID)
        {
            string sql = "";
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// Doubles single quotes so a value stays inside a SQL string literal; for example, O'Brien
        /// becomes O''Brien. A null value passes through as null, and string concatenation then
        /// inserts nothing in its place.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
