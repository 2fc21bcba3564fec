/*
 * Checks the state of contract bills and builds short sales summaries, each against a database
 * chosen by name. The three exists checks count tb_contractbill rows for one voucher code under
 * different estate conditions. Each check passes the code through ToSqlNumber before it goes into
 * the SQL text. The two summary methods run a sales procedure twice, once for rows with a voucher
 * code and once for rows without. They tag each row with an fztflag value of "20" or "0" and merge
 * part of each result into one table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;


namespace DBUtility.PhoneInterface
{
    public partial class ERPV3DravoZo90 : BasePhoneInterface
    {

        /// <summary>
        /// Returns true when at least one contract bill with this voucher code has estate exactly
        /// 1; the count is read from the first cell of the first row.
        /// </summary>
        public override bool ifoverExists(string DbName,string billtypeid, string vchcode)
        {
            StringBuilder sb = new StringBuilder();
            // Only bill types 1700 and 2500 get a query; for any other type the builder stays
            // empty and the check returns false without touching the database.
            if (billtypeid == "1700" || billtypeid == "2500")
            {
                sb.Append("select count(0) from tb_contractbill where  vchcode=" + ToSqlNumber(vchcode) + " and estate=1");
            }
            bool flag = false;
            if (sb.Length == 0) return flag;
            DataTable ds = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sb.ToString()).Tables[0];
            if (ds.Rows.Count > 0)
            {
                // The cell holds the count(0) result as text, so it is parsed back to a number;
                // any count above zero sets the flag.
                if (Int32.Parse(ds.Rows[0][0].ToString()) > 0)
                {
                    flag = true;
                }
            }
            return flag;
        }


        /// <summary>
        /// Same pattern as ifoverExists but tests estate below 100, so an estate of 50 counts and
        /// 100 does not; other bill types return false.
        /// </summary>
        public override bool ifusedExists(string DbName, string billtypeid, string vchcode)
        {
            StringBuilder sb = new StringBuilder();
            if (billtypeid == "1700" || billtypeid == "2500")
            {
                sb.Append("select count(0) from tb_contractbill where  vchcode=" + ToSqlNumber(vchcode) + " and estate<100 ");
            }
            bool flag = false;
            if (sb.Length == 0) return flag;
            DataTable ds = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sb.ToString()).Tables[0];
            if (ds.Rows.Count > 0)
            {
                if (Int32.Parse(ds.Rows[0][0].ToString()) > 0)
                {
                    flag = true;
                }
            }
            return flag;
        }

        /// <summary>
        /// Unlike the other two checks, every bill type is queried.
        /// </summary>
        public override bool ifztExists(string DbName, string billtypeid, string vchcode)
        {
            StringBuilder sb = new StringBuilder();
            if (billtypeid == "1700" || billtypeid == "2500")
            {
                // For types 1700 and 2500 only estate above 1 counts. For any other type, every
                // estate except 1 counts, so estate 0 matches for type 100 but not for 1700.
                sb.Append("select count(0) from tb_contractbill");
                sb.Append(" where  vchcode=" + ToSqlNumber(vchcode) + " and estate>1");
            }
            else
            {
                sb.Append("select count(0) from tb_contractbill");
                sb.Append(" where  vchcode=" + ToSqlNumber(vchcode) + " and estate<>1");
            }
            bool flag = false;
            DataTable ds = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sb.ToString()).Tables[0];
            if (ds.Rows.Count > 0)
            {
                if (Int32.Parse(ds.Rows[0][0].ToString()) > 0)
                {
                    flag = true;
                }
            }
            return flag;
        }


        /// <summary>
        /// Returns at most two rows: row 0 of the voucher query flagged "20", then row 0 of the
        /// draft query flagged "0". If the two queries return 3 and 2 rows, the result still has 2
        /// rows.
        /// </summary>
        public override DataTable GetMonthSaleInfo(string DbName, string StypeId, string Cmode, string Operatorid)
        {
            DataTable dt = new DataTable();

            DataTable dt1, dt2;
            dt1 = new DataTable();
            dt1 = ExecProcedure(DbName, StypeId, Cmode, Operatorid, "and vchcode is not null").Copy();
            // The flag column is added before the structure is copied, so dt has it. dt2 gets it
            // appended in the same last position, so its ItemArray lines up positionally when
            // added below.
            var col = dt1.Columns.Add("fztflag", typeof(string));
            foreach (DataRow dr in dt1.Rows) dr["fztflag"] = "20";
            //表结构
            dt = dt1.Copy();
            // Clear drops the copied rows but keeps the columns, leaving an empty table with dt1's
            // schema.
            dt.Clear();
            if (dt1.Rows.Count > 0)
            {
                var newrow = dt.Rows.Add(
                dt1.Rows[0].ItemArray);
            }

            dt2 = ExecProcedure(DbName, StypeId, Cmode, Operatorid, "and vchcode is null").Copy();//取得草单
            var col1 = dt2.Columns.Add("fztflag", typeof(string));
            foreach (DataRow dr in dt2.Rows) dr["fztflag"] = "0";
            //往新表格式的table中添加行
            if (dt2.Rows.Count > 0)
            {
                var newrow = dt.Rows.Add(
                dt2.Rows[0].ItemArray);
            }

            return dt;
        }

        /// <summary>
        /// Keeps every voucher row that shares row 0's vchcode, flagged "20", followed by the first
        /// draft row flagged "0". For vchcodes 5, 5, 7, the two rows of 5 remain.
        /// </summary>
        public override DataTable GetTodaySaleInfo(string DbName, string StypeId, string Cmode, string Operatorid)
        {
            DataTable dt = new DataTable();

            dt = TodayExecProcedure(DbName, StypeId, Cmode, Operatorid, "and vchcode is not null").Copy();
            var col = dt.Columns.Add("fztflag", typeof(string));
            foreach (DataRow dr in dt.Rows) dr["fztflag"] = "20";
            if (dt.Rows.Count > 0)
            {
                // Delete only marks a row, so Rows.Count and the indexes stay the same while the
                // loop runs; rows whose vchcode differs from row 0 end up Deleted and are removed
                // from the table once the loop ends.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (dt.Rows[i]["vchcode"].ToString() != dt.Rows[0]["vchcode"].ToString())
                    {
                        dt.Rows[i].Delete();
                    }
                }
                dt.AcceptChanges();
            }

            DataTable dt2 = TodayExecProcedure(DbName, StypeId, Cmode, Operatorid, "and vchcode is null").Copy();//取得草单
            var col1 = dt2.Columns.Add("fztflag", typeof(string));
            foreach (DataRow dr in dt2.Rows) dr["fztflag"] = "0";

            if (dt2.Rows.Count > 0)
            {
                // These deletions are not accepted afterwards. Row 0 always matches itself and is
                // never deleted, and it is the only draft row used.
                for (int i = 0; i < dt2.Rows.Count; i++)
                {
                    if (dt2.Rows[i]["RTCUSTBILLTYPEID"].ToString() != dt2.Rows[0]["RTCUSTBILLTYPEID"].ToString())
                    {
                        dt2.Rows[i].Delete();
                    }
                }
            }

            if (dt2.Rows.Count > 0)
            {
                // ImportRow matches columns by name, and dt already has fztflag, so the "0" flag
                // comes along.
                dt.ImportRow(dt2.Rows[0]);
            }

            return dt;
        }

        /// <summary>
        /// Calls rt_singlestat_V20 through the named database's helper with a fixed parameter set.
        /// Only mode, sales type, operator and the extra WHERE fragment vary between calls.
        /// </summary>
        public DataTable TodayExecProcedure(string DbName, string StypeId, string Cmode, string Operatorid, string StrWhere)
        {
            DataTable dt = new DataTable();
            Dictionary<string, object> h = new Dictionary<string, object>();
            string today = "";
            // Begin and end date are both the local date as an eight-digit year-month-day string,
            // so the procedure covers one day.
            today = DateTime.Now.ToString("yyyyMMdd");

            h["@CMode"] = Cmode;
            h["@Vchstate"] = "0";
            h["@Begindate"] = today;
            h["@Enddate"] = today;
            h["@Assid"] = "";
            h["@SortKey1"] = "";
            h["@SortKey2"] = "";
            h["@SortKey3"] = "";
            h["@SortKey4"] = "";
            h["@SortKey5"] = "";
            h["@SortKey6"] = "";
            h["@SortKey7"] = "";
            h["@SortKey8"] = "";
            h["@Salercode"] = "";
            h["@SortasColumn"] = "20";
            h["@SortType"] = "1";
            h["@OperatorId"] = Operatorid;
            h["@Param18"] = "0";
            h["@Param19"] = "0";
            h["@Param20"] = "0";
            h["@Param21"] = "0";
            h["@Param22"] = "0";
            h["@Param23"] = "0";
            h["@Param24"] = "Param24Value";
            h["@Param25"] = "0";
            h["@Param26"] = "";
            h["@Param27"] = "";
            h["@Param28"] = "20";
            h["@Stypeid"] = StypeId;
            h["@slogan"] = "";
            h["@Cwhere"] = "";
            h["@CreditState"] = "0";
            h["@WaitShCol"] = "0";
            // The fragment goes in as given; the callers here pass fixed vchcode null tests.
            h["@StrWhere"] = StrWhere;
            dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table_erpv("rt_singlestat_V20", dt, h).Copy();
            return dt;
        }

        /// <summary>
        /// Turns a voucher code into a numeric SQL literal: "0042" becomes "42", while "12a", an
        /// empty string or null becomes "NULL". Under standard SQL null rules, vchcode=NULL matches
        /// no row, so the count is 0.
        /// </summary>
        private static string ToSqlNumber(string value)
        {
            long number;
            return long.TryParse(value, out number) ? number.ToString() : "NULL";
        }

    }
}
