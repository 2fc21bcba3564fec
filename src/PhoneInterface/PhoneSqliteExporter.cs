/*
 * Copies data from a server database into a SQLite file and builds a per-unit report query. The
 * export method runs a fixed sequence of SQL batches against the helper chosen by DbName and
 * returns false when a checked step fails. It then picks a pair of source queries from a stored
 * setting and copies thirteen result sets into the SQLite connection through SQLiteFill. The
 * report method refreshes the user's permission values, chooses unrestricted or user-scoped SQL
 * fragments, and splices escaped identifiers into one query. All SQL text comes from StringTable
 * by numeric key.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using DBUtility;
using DBUtility.DBManager;
using System.Web.Script.Serialization;
using System.Data.SQLite;
using System.Drawing.Imaging;
using ICSharpCode.SharpZipLib.Zip;
using zlib;
using Aspose.Cells;
using Support;
namespace DBUtility.PhoneInterface
{
    /// <summary>
    /// Overrides of BillAuditPhoneInterface members; every database step fetches its helper again
    /// through SQLDBManger.getDbHelper(DbName) instead of keeping one in a local.
    /// </summary>
    class PhoneSqliteExporter : BillAuditPhoneInterface
    {
        /// <summary>
        /// 填充Sqlite初始化数据
        /// </summary>
        /// <param name="connectstr">Sqlite连接字符串</param>
        /// <param name="EditionName">版本</param>
        public override bool Belrator_PriceType_BasicInfoData_FillSqlite(string DbName, string connectstr, string typeid, string EditionName)
        {
            // Result holds the value ExecuteSql returns, and a negative value counts as failure; b
            // stays false through every early exit before the sql_table_run step.
            int Result = -1;
            bool b = false;
            StringBuilder strDel = new StringBuilder();
            // The first fragment is common to both editions; the edition test below decides which
            // statements are appended to the same batch.
            strDel.Append(StringTable.GetString2(1324147));
            // Six edition names from the string table share one statement set; any other
            // EditionName, null included, takes the else branch, where seven statements each
            // follow the same repeated fragment.
            if (EditionName == StringTable.GetString2(460) || EditionName == StringTable.GetString2(475) || EditionName == StringTable.GetString2(490) || EditionName == StringTable.GetString2(505) || EditionName == StringTable.GetString2(535) || EditionName == StringTable.GetString2(520))
            {
                strDel.Append(StringTable.GetString2(1764323));
                strDel.Append(StringTable.GetString2(1764471));
                strDel.Append(StringTable.GetString2(1764685));
                strDel.Append(StringTable.GetString2(1765003));
            }
            else
            {
                strDel.Append(StringTable.GetString2(1324219));
                strDel.Append(StringTable.GetString2(1765201));
                strDel.Append(StringTable.GetString2(1324219));
                strDel.Append(StringTable.GetString2(1765290));
                strDel.Append(StringTable.GetString2(1324219));
                strDel.Append(StringTable.GetString2(1765379));
                strDel.Append(StringTable.GetString2(1324219));
                strDel.Append(StringTable.GetString2(1765468));
                strDel.Append(StringTable.GetString2(1324219));
                strDel.Append(StringTable.GetString2(1765557));
                strDel.Append(StringTable.GetString2(1324219));
                strDel.Append(StringTable.GetString2(1765646));
                strDel.Append(StringTable.GetString2(1324219));
                strDel.Append(StringTable.GetString2(1648128));
            }

            // The whole assembled batch runs as one ExecuteSql call, and a negative result stops
            // the method before any later batch runs.
            Result = SQLDBManger.getDbHelper(DbName).ExecuteSql(strDel.ToString());

            if (Result < 0) return b;

            // Setting Length to 0 reuses the same builder for the next single statement.
            strDel.Length = 0;
            strDel.Append(StringTable.GetString2(1325110));
            Result = SQLDBManger.getDbHelper(DbName).ExecuteSql(strDel.ToString());

            if (Result < 0) return b;

            // This is the same six-edition test as above; only those editions run this extra
            // statement before the shared setup below.
            if (EditionName == StringTable.GetString2(460) || EditionName == StringTable.GetString2(475) || EditionName == StringTable.GetString2(490) || EditionName == StringTable.GetString2(505) || EditionName == StringTable.GetString2(535) || EditionName == StringTable.GetString2(520))
            {
                strDel.Length = 0;
                strDel.Append(StringTable.GetString2(1765737));
                Result = SQLDBManger.getDbHelper(DbName).ExecuteSql(strDel.ToString());

                if (Result < 0) return b;
            }

            // This batch's return value is discarded, so the next batch runs whatever ExecuteSql
            // reports.
            strDel = new StringBuilder();
            strDel.Append(StringTable.GetString2(1648302));
            strDel.Append(StringTable.GetString2(1325588));
            strDel.Append(StringTable.GetString2(1325726));
            SQLDBManger.getDbHelper(DbName).ExecuteSql(strDel.ToString());

            strDel = new StringBuilder();
            strDel.Append(StringTable.GetString2(1325906));
            // The current local time is formatted with a pattern from the string table and placed
            // between two fragments, so each run writes its own timestamp text into this batch.
            strDel.Append(StringTable.GetString2(1766131) + DateTime.Now.ToString(StringTable.GetString2(21939)) + StringTable.GetString2(1766291));
            strDel.Append(StringTable.GetString2(1766340));
            strDel.Append(StringTable.GetString2(1326531));
            strDel.Append(StringTable.GetString2(1766465));
            Result = SQLDBManger.getDbHelper(DbName).ExecuteSql(strDel.ToString());

            if (Result < 0) return b;

            // sql_table_run returns a bool rather than a count, and false ends the export here.
            b = SQLDBManger.getDbHelper(DbName).sql_table_run(StringTable.GetString2(1326936));
            if (!b) return b;

            string fillSql = "";
            string fillSql2 = "";
            string sql = StringTable.GetString2(401592);

            // Only the first column of the first row of the first result set is read below.
            DataTable btnSetDT = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];

            // The stored setting picks which pair of source queries feeds the first two SQLite
            // targets; every branch assigns both strings before they are used.
            if (btnSetDT.Rows.Count > 0)
            {
                // ToString on a DBNull cell also yields an empty string, so a null setting takes
                // this first branch too.
                if (btnSetDT.Rows[0][0].ToString() == "")
                {
                    fillSql = StringTable.GetString2(1649341);
                    fillSql2 = StringTable.GetString2(1650333);
                }
                else if (btnSetDT.Rows[0][0].ToString() == StringTable.GetString2(401732) || btnSetDT.Rows[0][0].ToString() == StringTable.GetString2(1651091))
                {
                    fillSql = StringTable.GetString2(1651100);
                    fillSql2 = StringTable.GetString2(1652080);
                }
                else if (btnSetDT.Rows[0][0].ToString() == StringTable.GetString2(1652762))
                {
                    fillSql = StringTable.GetString2(1652779);
                    fillSql2 = StringTable.GetString2(1654023);
                }
                else if (btnSetDT.Rows[0][0].ToString() == StringTable.GetString2(490082) || btnSetDT.Rows[0][0].ToString() == StringTable.GetString2(402204))
                {
                    fillSql = StringTable.GetString2(1655957);
                    fillSql2 = StringTable.GetString2(1657007);
                }
                else
                {
                    // Any value not matched above falls through to this default pair.
                    fillSql = StringTable.GetString2(1657755);
                    fillSql2 = StringTable.GetString2(1658751);
                }
            }
            else
            {
                // A query with no rows selects yet another pair, separate from the empty-value
                // case.
                fillSql = StringTable.GetString2(1659447);
                fillSql2 = StringTable.GetString2(1660373);
            }

            // Each SQLiteDataFill call takes a source query for the server helper, a target key,
            // the SQLite connection string and the edition; the calls run in this order and the
            // first false return ends the method with false.
            b = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), fillSql, StringTable.GetString2(1328826), connectstr, EditionName);
            if (!b) return false;

            b = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), fillSql2, StringTable.GetString2(1327765), connectstr, EditionName);
            if (!b) return false;

            b = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), StringTable.GetString2(1766532), StringTable.GetString2(1329835), connectstr, EditionName);
            if (!b) return false;

            b = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), StringTable.GetString2(1767660), StringTable.GetString2(1334353), connectstr, EditionName);
            if (!b) return false;

            b = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), StringTable.GetString2(1662313), StringTable.GetString2(1335857), connectstr, EditionName);
            if (!b) return false;

            b = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), StringTable.GetString2(1768796), StringTable.GetString2(1338582), connectstr, EditionName);
            if (!b) return false;

            b = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), StringTable.GetString2(1769394), StringTable.GetString2(1343663), connectstr, EditionName);
            if (!b) return false;

            b = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), StringTable.GetString2(1664491), StringTable.GetString2(1344982), connectstr, EditionName);
            if (!b) return false;

            b = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), StringTable.GetString2(1664983), StringTable.GetString2(1345775), connectstr, EditionName);
            if (!b) return false;

            b = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), StringTable.GetString2(1665335), StringTable.GetString2(1346586), connectstr, EditionName);
            if (!b) return false;

            b = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), StringTable.GetString2(1665697), StringTable.GetString2(1666041), connectstr, EditionName);
            if (!b) return false;

            b = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), StringTable.GetString2(1771382), StringTable.GetString2(1348266), connectstr, EditionName);
            if (!b) return false;

            b = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), StringTable.GetString2(1666910), StringTable.GetString2(1348695), connectstr, EditionName);
            if (!b) return false;

            // Reached only after every checked setup step and all thirteen fills reported success.
            return true;
        }

    
        /// <param name="BTypeID_">单位ID</param>
        /// <param name="UserId">员工ID</param>
        public override DataTable GetBTypeAPTotalReport(string DbName, string STypeID_, string BTypeID_, int j, string CountNub, string UserId, string BNum)
        {
            #region 第一部分 获取权限
            // BNum is passed by ref, so getUserPower can overwrite the caller's argument, and the
            // BNum test below sees the refreshed value; the other ref arguments are members not
            // declared in this method.
            getUserPower(DbName, UserId, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            #endregion

            #region 第二部分 拼接sql
            System.Data.DataTable dt = new System.Data.DataTable();
            StringBuilder strSql = new StringBuilder();
            string sSTypeID_ = "";
            string WhereAP = "";
            // Both identifiers are escaped once here and reused in every splice below; j is an int
            // and is concatenated as its decimal text.
            string userIdSql = SqlEscape(UserId);
            string bTypeIdSql = SqlEscape(BTypeID_);
            // Matching the specific UserId or the specific BNum gives the same unrestricted
            // fragments; otherwise both the type filter and the AP filter are built around this
            // user's escaped id.
            if (UserId == StringTable.GetString2(28461))
            {
                sSTypeID_ = StringTable.GetString2(1389580);
                WhereAP = StringTable.GetString2(392340);
            }
            else if (BNum == StringTable.GetString2(13187))
            {
                sSTypeID_ = StringTable.GetString2(1389580);
                WhereAP = StringTable.GetString2(392340);
            }
            else
            {
                // For example, a UserId of a'b is spliced as a''b, because SqlEscape doubles each
                // single quote.
                sSTypeID_ = StringTable.GetString2(1389599) + userIdSql + StringTable.GetString2(3548);
                WhereAP = StringTable.GetString2(1567993) + userIdSql + StringTable.GetString2(1389901);
            }
            strSql.Append(StringTable.GetString2(1568125));
            strSql.Append(StringTable.GetString2(1568311));
            strSql.Append(StringTable.GetString2(1568695));


            strSql.Append(StringTable.GetString2(1569033));
            strSql.Append(StringTable.GetString2(1569417));
            strSql.Append(StringTable.GetString2(1394530) + sSTypeID_ + StringTable.GetString2(1569753));
            // bTypeIdSql and j appear in this fragment and the next, and bTypeIdSql twice more
            // after that, so the unit filter repeats across several parts of the one query.
            strSql.Append(StringTable.GetString2(1569782) + bTypeIdSql + StringTable.GetString2(1352015) + j + StringTable.GetString2(1569849) + WhereAP + StringTable.GetString2(1570109));
            strSql.Append(StringTable.GetString2(1570178) + bTypeIdSql + StringTable.GetString2(1352015) + j + StringTable.GetString2(1570249));
            strSql.Append(StringTable.GetString2(1392386) + bTypeIdSql + StringTable.GetString2(1570316) + bTypeIdSql + StringTable.GetString2(1570349));
            #endregion

            // sql_table receives the empty DataTable created above, and its return value goes
            // straight to the caller.
            return SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);

        }

        /// <summary>
        /// Doubles every single quote, so "a'b" becomes "a''b" and "''" becomes "''''"; a null
        /// input returns null, which string concatenation then inserts as nothing.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }

    }
