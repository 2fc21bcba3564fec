/*
 * Answers bill-state questions and builds sales summary tables against one named database. Three
 * Boolean checks count ICCorequestmove rows for a bill number, each escaping the number the same
 * way and reading the first cell of the result as an integer. The two sale-info methods each fetch
 * data twice, differing only in the condition string passed down. They tag every row with a text
 * label in an added Property0 column and merge first rows into one table. GetTodaySaleInfo gets
 * its data through TodayExecProcedure, which pins the date range to the current day.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using DBUtility.DBManager;

namespace DBUtility.PhoneInterface
{
    /// <summary>
    /// 金蝶4.1数据库
    /// </summary>
    public partial class ERPA8Lorlania : BasePhoneInterface
    {
        public override bool ifoverExists(string DbName, string billtypeid, string vchcode)
        {
            StringBuilder strSql = new StringBuilder();
            // Only bill types 0112 and 0117 build a query; for any other type the builder stays
            // empty and the method returns false below without querying the database.
            if (billtypeid == "0112" || billtypeid == "0117")
            {
                // Single quotes are doubled and a null vchcode becomes an empty string, so a
                // number like A'1 is sent as 'A''1'.
                strSql.Append(@"select count(*) from ICCorequestmove where FRequestBillNo='" + (vchcode ?? "").Replace("'", "''") + "'");
            }
            bool haveData = false;
            if (strSql.Length == 0)
            {
                return haveData;
            }
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(strSql.ToString()).Tables[0];

            if (dt.Rows.Count > 0)
            {
                // The first cell holds the count; any value above zero, such as 3, means at least
                // one matching row exists.
                if (int.Parse(dt.Rows[0][0].ToString()) > 0)
                {
                    haveData = true;
                }
            }
            return haveData;
        }

        public override bool ifusedExists(string DbName, string billtypeid, string vchcode)
        {
            StringBuilder strSql = new StringBuilder();
            if (billtypeid == "0112" || billtypeid == "0117")
            {
                // Same lookup as ifoverExists, narrowed to rows with FCloseStatus=1.
                strSql.Append(@"select count(*) from ICCorequestmove where FRequestBillNo='" + (vchcode ?? "").Replace("'", "''") + "'  and FCloseStatus=1");
            }
            bool haveData = false;
            if (strSql.Length == 0)
            {
                return haveData;
            }
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(strSql.ToString()).Tables[0];

            if (dt.Rows.Count > 0)
            {
                if (int.Parse(dt.Rows[0][0].ToString()) > 0)
                {
                    haveData = true;
                }
            }
            return haveData;
        }

        public override bool ifztExists(string DbName, string billtypeid, string vchcode)
        {
            StringBuilder strSql = new StringBuilder();
            // Unlike the two checks above, other bill types still run a query: 0112 and 0117 need
            // FStatus=1, while any other type matches on the bill number alone.
            if (billtypeid == "0112" || billtypeid == "0117")
            {
                strSql.Append(@"select COUNT(FRequestBillNo) from ICCorequestmove");
                strSql.Append(@" where FRequestBillNo='" + (vchcode ?? "").Replace("'", "''") + "' and FStatus=1");
            }
            else
            {
                strSql.Append(@"select COUNT(FRequestBillNo) from ICCorequestmove");
                strSql.Append(@" where FRequestBillNo='" + (vchcode ?? "").Replace("'", "''") + "' ");
            }
            bool haveData = false;
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(strSql.ToString()).Tables[0];

            if (dt.Rows.Count > 0)
            {
                if (int.Parse(dt.Rows[0][0].ToString()) > 0)
                {
                    haveData = true;
                }
            }
            return haveData;
        }

        public override DataTable GetMonthSaleInfo(string DbName, string StypeId, string Cmode, string Operatorid)
        {
            DataTable dtAll = new DataTable();

            DataTable dt;
            DataTable dt1;

            dt = new DataTable();
            // The two fetches in this method differ only in the condition string passed as the
            // last argument.
            dt = ExecProcedure(DbName, StypeId, Cmode, Operatorid, " (0=0) ").Copy();
            dt.Columns.Add("Property0", typeof(String));
            foreach (DataRow dr in dt.Rows)
            {
                dr["Property0"] = "销售预定全部金额";
            }
            // Copying then clearing gives dtAll the same schema, including Property0, with no
            // rows, so ItemArray values from either fetch line up column for column.
            dtAll = dt.Copy();
            dtAll.Clear();

            // Only the first row of each fetch is kept, so the result holds zero, one or two rows;
            // if the first fetch is empty, the completion row becomes the only row.
            if (dt.Rows.Count > 0)
            {
                dtAll.Rows.Add(dt.Rows[0].ItemArray);
            }
            dt1 = ExecProcedure(DbName, StypeId, Cmode, Operatorid, " (5=5) ").Copy();
            dt1.Columns.Add("Property0", typeof(String));
            foreach (DataRow dr in dt1.Rows)
            {
                dr["Property0"] = "预定完成金额";
            }

            if (dt1.Rows.Count > 0)
            {
                dtAll.Rows.Add(dt1.Rows[0].ItemArray);
            }

            return dtAll;

        }

        public override DataTable GetTodaySaleInfo(string DbName, string StypeId, string Cmode, string Operatorid)
        {
            DataTable dt;
            DataTable dt1;

            dt = TodayExecProcedure(DbName, StypeId, Cmode, Operatorid, " (0=0) ").Copy();
            dt.Columns.Add("Property0", typeof(String));
            foreach (DataRow dr in dt.Rows)
            {
                dr["Property0"] = "销售预定全部金额";
            }

            if (dt.Rows.Count > 0)
            {
                // Every row whose ProductName differs from row 0 is marked deleted, while row 0
                // matches itself and stays; for names A, A, B only the B row goes.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (dt.Rows[i]["ProductName"].ToString() != dt.Rows[0]["ProductName"].ToString())
                    {
                        dt.Rows[i].Delete();
                    }
                }
                // AcceptChanges drops the rows marked deleted, so only rows sharing the first
                // ProductName remain in dt.
                dt.AcceptChanges();
            }

            dt1 = TodayExecProcedure(DbName, StypeId, Cmode, Operatorid, " (5=5) ").Copy();
            dt1.Columns.Add("Property0", typeof(String));
            foreach (DataRow dr in dt1.Rows)
            {
                dr["Property0"] = "预定完成金额";
            }

            if (dt1.Rows.Count > 0)
            {
                for (int i = 0; i < dt1.Rows.Count; i++)
                {
                    if (dt1.Rows[i]["ProductName"].ToString() != dt1.Rows[0]["ProductName"].ToString())
                    {
                        dt1.Rows[i].Delete();
                    }
                }

            }
            // ImportRow copies only row 0 of dt1, after dt's kept rows, so the filtering of dt1's
            // other rows does not change the result.
            if (dt1.Rows.Count > 0)
            {
                dt.ImportRow(dt1.Rows[0]);
            }

            return dt;
        }


        public DataTable TodayExecProcedure(string DbName, string StypeId, string Cmode, string Operatorid, string StrWhere)
        {
            DataTable tables = new DataTable();
            Dictionary<string, Object> wps = new Dictionary<string, Object>();
            string todayTime = "";
            DateTime dtime = DateTime.Now;
            // @DateFrom and @DateTo both get today's local date as yyyy-MM-dd, so the query covers
            // just the current day.
            todayTime = dtime.ToString("yyyy-MM-dd");
            wps["@CheckModelType"] = Cmode;
            wps["@EmpiD_m"] = "0";
            wps["@DateFrom"] = todayTime;
            wps["@DateTo"] = todayTime;
            wps["@KPMan"] = "";
            wps["@CorVchCode"] = "";
            wps["@CVoen"] = "";
            wps["@CustName"] = "";
            wps["@SonCompanyID"] = "";
            wps["@CustType"] = "";
            wps["@PName"] = "";
            wps["@PCode"] = "";
            wps["@SmallType"] = "";
            wps["@TypeNameOfEx"] = "";
            wps["@Property10"] = "0";
            wps["@Param16"] = "PARAM16_VALUE";
            wps["@Operatorid"] = Operatorid;
            wps["@Property114"] = "0";     //权重
            wps["@Property156"] = "0";     //权重
            wps["@Property244"] = "0";     //权重
            wps["@Property434"] = "0";     //权重
            wps["@Property1456"] = "0";     //权重
            wps["@Property2456"] = "0";     //权重
            wps["@Param24"] = "PARAM24_VALUE";
            wps["@Property3"] = "0";
            wps["@Param26"] = "";
            wps["@Param27"] = "";
            wps["@Param28"] = "0";
            wps["@StypeId"] = StypeId;
            wps["@Property7"] = "";
            wps["@Brand"] = "";
            wps["@Property4"] = "0";
            wps["@choose"] = "0";        //用此字段控制是否含自定义类别产品
            wps["@LB"] = StrWhere;

            // The empty tables object is handed in and the returned table is copied, so callers
            // get a table separate from the one the helper produced.
            tables = SQLDBManger.getDbHelper(DbName).sql_table_erpv("SearchMonthYearDataMulityCorRequest", tables, wps).Copy();
            return tables;
        }

    }
}
