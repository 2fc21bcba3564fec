/*
 * Builds and runs three sales queries for LanriRix: a per-user sales detail report, the current
 * day's sales bills, and a sales totals report over a date range. The SQL text is put together
 * from StringTable fragments, and caller values are spliced in after EscapeSqlText doubles their
 * single quotes. The detail report also picks its filter fragments from the user's permission
 * flags. Each method gets a helper for the named database from SQLDBManger.getDbHelper and returns
 * the resulting DataTable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Web;
using DBUtility;
using DBUtility.DBManager;
using DBUtility.PhoneInterface;
using System.Data.SQLite;
using Support;

namespace DBUtility.PhoneInterface
{
    public partial class LanriRix : BasePhoneInterface
    {
        #region 销售明细
        /// <summary>
        /// Returns sale detail rows between BeginDate and EndDate, filtered by product, customer,
        /// warehouse and employee IDs. Any part of the filter the user is not granted full access
        /// to is narrowed to that user.
        /// </summary>
        public override DataTable GetSaleDetailReport(string DbName, string SortID,string STypeID_, string BeginDate, string EndDate, string KTypeID_, string PTypeID_, string ETypeID, string BTypeID_, string UserId, string PNum, string BNum, string ENum, int NotZreo)
        {
            // Must run before the branch tests below, since it can rewrite PNum, BNum and ENum by
            // reference. KNum, ANum and SNum are fields of this class that the same call updates.
            getUserPower(DbName, UserId, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            DataTable tab = new DataTable();
            StringBuilder strsql = new StringBuilder();
            string WhereSte1 = "";
            string WhereSte1_2 = "";
            string WhereSte1_3 = "";
            string strWhere, WP, WB;
            string WE;
            string WK = string.Empty;
            // For this one UserId, all of strWhere, WP, WK, WB and WE get the same fragments as
            // the full-access branches below, and PNum, BNum and ENum are never tested.
            // WhereSte1_2 and WhereSte1_3 stay empty.
            if (UserId == StringTable.GetString2(28461))
            {
                strWhere = StringTable.GetString2(1384011);
                WP = StringTable.GetString2(2501951);
                WK = StringTable.GetString2(2597646);
                WB = StringTable.GetString2(195639);
                WE = "";
            }
            else
            {
                // A PNum equal to the StringTable(13187) value selects the unrestricted product
                // and warehouse fragments. Any other value ties strWhere to UserId and swaps WP
                // and WK.
                if (PNum == StringTable.GetString2(13187))
                {
                    strWhere = StringTable.GetString2(1384011);
                    WP = StringTable.GetString2(2501951);
                    WK = StringTable.GetString2(2597646);
                }
                else
                {
                    // UserId is placed inside a quoted literal, which is why it goes through
                    // EscapeSqlText.
                    strWhere = StringTable.GetString2(2502039) + EscapeSqlText(UserId) + StringTable.GetString2(75);
                    WP = StringTable.GetString2(2502191);
                    WK = StringTable.GetString2(2597687);
                }
                // With BNum at the full-access value, WE stays empty. Otherwise WB is built with
                // UserId and WE gets its own fragment.
                if (BNum == StringTable.GetString2(13187))
                {
                    WB = StringTable.GetString2(195639);
                    WE = "";
                }
                else
                {
                    WB = StringTable.GetString2(2502281) + EscapeSqlText(UserId) + StringTable.GetString2(3548);
                    WE = StringTable.GetString2(2502449);
                }
                if (ENum == StringTable.GetString2(13187))
                {
                    WhereSte1_2 = "";
                }
                else
                {
                    WhereSte1_2 = StringTable.GetString2(2597730);
                    WhereSte1_3 = StringTable.GetString2(1477748) + EscapeSqlText(UserId) + StringTable.GetString2(4510);
                }
            }
            // Fragments are appended in a fixed order that makes up one statement. Inserted pieces
            // such as strWhere and WhereSte1_2 land between fixed fragments, so reordering the
            // appends changes the SQL.
            strsql.Append(StringTable.GetString2(2597845));
            strsql.Append(StringTable.GetString2(2502752));
            strsql.Append(StringTable.GetString2(2598157) + strWhere + StringTable.GetString2(45463));
            strsql.Append(StringTable.GetString2(2503566));
            strsql.Append(StringTable.GetString2(2503700));
            strsql.Append(StringTable.GetString2(2503856));
            strsql.Append(StringTable.GetString2(2503977));
            strsql.Append(StringTable.GetString2(2504004));
            strsql.Append(StringTable.GetString2(2504342));
            strsql.Append(StringTable.GetString2(2504752));
            strsql.Append(StringTable.GetString2(1573379) + WhereSte1_2 + StringTable.GetString2(2603391));
            strsql.Append(StringTable.GetString2(2603480));
            strsql.Append(StringTable.GetString2(2505449) + WhereSte1_3);
            strsql.Append(StringTable.GetString2(2505587));
            // Dates are passed through as text. A null argument comes back null from EscapeSqlText
            // and becomes an empty string when concatenated.
            strsql.Append(StringTable.GetString2(1573713) + EscapeSqlText(BeginDate) + StringTable.GetString2(1573744) + EscapeSqlText(EndDate) + StringTable.GetString2(4510));
            strsql.Append(StringTable.GetString2(2505729) + EscapeSqlText(PTypeID_) + StringTable.GetString2(2505774) + EscapeSqlText(BTypeID_) + StringTable.GetString2(470777));
            strsql.Append(StringTable.GetString2(2033516) + EscapeSqlText(KTypeID_) + StringTable.GetString2(1477096) + EscapeSqlText(ETypeID) + StringTable.GetString2(1469119));
            // WP, WB, WK and WE are each followed by the same StringTable(45463) fragment, whether
            // they hold a condition or are empty.
            strsql.Append(StringTable.GetString2(1388831) + WP + StringTable.GetString2(45463) + WB + StringTable.GetString2(45463));
            strsql.Append(StringTable.GetString2(392340) + WK + StringTable.GetString2(45463) + WE + StringTable.GetString2(45463) + WhereSte1 + StringTable.GetString2(2603704));
            // The finished string and the empty table go to the helper, and its return value is
            // returned as is.
            return SQLDBManger.getDbHelper(DbName).sql_table(strsql.ToString(), tab);
        }
        #endregion
        #region 销售开单
        /// <summary>
        /// Lists today's sales bills through a named ERP query that takes a parameter dictionary
        /// instead of spliced SQL.
        /// </summary>
        public override DataTable GetSaleInfo(string DbName, string StypeId, string Cmode, string Operatorid)
        {
            DataTable dt = new DataTable();
            Dictionary<string, object> dict = new Dictionary<string, object>();
            string strDate = "";
            DateTime Ss = DateTime.Now;
            // Both strTimeBegin and strTimeEnd get this same yyyyMMdd value, so the query covers a
            // single day. For example, 5 March 2024 gives "20240305" for both.
            strDate = Ss.ToString("yyyyMMdd");
            dict["strCMode"] = Cmode;
            dict["strSType"] = "C5";
            dict["strType"] = "95";
            // These keys and values come from StringTable. They are set alongside the literal
            // keys, so the dictionary passed on holds all of them.
            dict[StringTable.GetString2(2463352)] = StringTable.GetString2(717);
            dict[StringTable.GetString2(2463369)] = StringTable.GetString2(2463386);
            dict[StringTable.GetString2(2463391)] = StringTable.GetString2(181122);
            dict[StringTable.GetString2(2463408)] = StringTable.GetString2(2997);
            dict["strTimeBegin"] = strDate;
            dict["strTimeEnd"] = strDate;
            dict["strKind"] = "";
            dict["strBillNumber"] = "";
            dict["strMaker"] = "";
            dict["strApprover"] = "";
            dict[StringTable.GetString2(2463502)] = "";
            dict[StringTable.GetString2(2463517)] = "";
            // The caller's Operatorid is the only value taken from input, apart from Cmode.
            dict[StringTable.GetString2(2463532)] = Operatorid;
            // Copy() builds a new DataTable with the same schema and rows. The caller therefore
            // gets a table separate from the one handed to the helper.
            return SQLDBManger.getDbHelper(DbName).sql_table_erp(StringTable.GetString2(1617573), dt, dict).Copy();
        }
        #endregion
        #region 销售汇总
        /// <summary>
        /// Returns sales totals between BeginDate and EndDate. The statement repeats the same
        /// date-range condition in several blocks, which are joined by the same fragment.
        /// </summary>
        public override DataTable GetSaleTotalReport(string DbName, string stypeid, string BeginDate, string EndDate)
        {
            DataTable tab = new DataTable();
            StringBuilder strsql = new StringBuilder();
            // Each date is escaped once and reused in every block below. This keeps all the blocks
            // on the same range.
            string begin = EscapeSqlText(BeginDate);
            string end = EscapeSqlText(EndDate);
            strsql.Append(StringTable.GetString2(1490075));
            strsql.Append(StringTable.GetString2(1708018));
            strsql.Append(StringTable.GetString2(1708158));
            strsql.Append(StringTable.GetString2(1708324));
            strsql.Append(StringTable.GetString2(1708464));
            strsql.Append(StringTable.GetString2(1708634));
            strsql.Append(StringTable.GetString2(1708822));
            strsql.Append(StringTable.GetString2(2603755));
            strsql.Append(StringTable.GetString2(2603802));
            strsql.Append(StringTable.GetString2(2604090));
            // The first dated block uses its own surrounding fragments. The blocks after it each
            // wrap begin and end with StringTable(2604923) and close with StringTable(4510).
            strsql.Append(StringTable.GetString2(2604352) + begin + StringTable.GetString2(2604385) + end + StringTable.GetString2(2604418));
            strsql.Append(StringTable.GetString2(1709519));
            strsql.Append(StringTable.GetString2(2604491) + begin + StringTable.GetString2(2604923) + end + StringTable.GetString2(4510));
            strsql.Append(StringTable.GetString2(1709818));
            strsql.Append(StringTable.GetString2(2604960) + begin + StringTable.GetString2(2604923) + end + StringTable.GetString2(4510));
            strsql.Append(StringTable.GetString2(1709818));
            strsql.Append(StringTable.GetString2(2605394) + begin + StringTable.GetString2(2604923) + end + StringTable.GetString2(4510));
            strsql.Append(StringTable.GetString2(1709818));
            strsql.Append(StringTable.GetString2(2605832) + begin + StringTable.GetString2(2604923) + end + StringTable.GetString2(4510));
            strsql.Append(StringTable.GetString2(1709818));
            strsql.Append(StringTable.GetString2(2606262) + begin + StringTable.GetString2(2604923) + end + StringTable.GetString2(4510));
            // These two fragments sit between the fifth and sixth dated blocks, where the other
            // blocks use StringTable(1709818).
            strsql.Append(StringTable.GetString2(1710663));
            strsql.Append(StringTable.GetString2(1710692));
            strsql.Append(StringTable.GetString2(2606696) + begin + StringTable.GetString2(2604923) + end + StringTable.GetString2(4510));
            strsql.Append(StringTable.GetString2(1709818));
            strsql.Append(StringTable.GetString2(2607128) + begin + StringTable.GetString2(2604923) + end + StringTable.GetString2(4510));
            strsql.Append(StringTable.GetString2(1709818));
            strsql.Append(StringTable.GetString2(2607558) + begin + StringTable.GetString2(2604923) + end + StringTable.GetString2(4510));
            strsql.Append(StringTable.GetString2(1711381));
            // Query returns a DataSet, and only its first table is returned.
            return SQLDBManger.getDbHelper(DbName).Query(strsql.ToString()).Tables[0];
        }
        #endregion

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal. For example,
        /// a'b becomes a''b. Null is returned unchanged.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
