/*
 * Answers phone-interface queries against a database chosen by name. Three checks build SQL text
 * based on the bill type and turn the first cell of the result into a bool. Two sales reports pass
 * a parameter dictionary to a named ERP routine and return a copy of its table. Each check puts
 * the voucher code inside a quoted SQL literal through QuoteSqlValue, so that helper must run on
 * every value before it is concatenated. No state is shared between calls, and each call gets its
 * own helper from getDbHelper(DbName).
 */
using System;
using System.Data;
using System.Text;

namespace DBUtility.PhoneInterface
{
    public partial class LanriRix : BasePhoneInterface
    {
        public override bool ifoverExists(string DbName, string billtypeid, string vchcode)
        {
            StringBuilder strSql = new StringBuilder();
            if (billtypeid == "HX01-31" || billtypeid == "HX01-32")//HX01-31客户退货，HX01-32配货退库
            {
                strSql.Append("select COUNT(1) from [service_order] where outvchcode='" + QuoteSqlValue(vchcode) + "'");
            }
            bool Isexists = false;
            // Bill types other than the two listed leave the builder empty, so no query runs and
            // the answer is false.
            if (strSql.Length == 0) return Isexists;
            DataTable dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(strSql.ToString()).Tables[0];
            // COUNT(1) returns one row, and any count above zero means a service order already
            // holds this voucher as its outvchcode.
            if (dt.Rows.Count > 0)
            {
                if (int.Parse(dt.Rows[0][0].ToString()) > 0)
                {
                    Isexists = true;
                }
            }

            return Isexists;
        }


        public override bool ifusedExists(string DbName, string billtypeid, string vchcode)//检查服务单是否已经存在,是则返回true
        {
            StringBuilder strSql = new StringBuilder();
            if (billtypeid == "HX01-31" || billtypeid == "HX01-32")//HX01-31客户退货，HX01-32配货退库
            {
                strSql.Append("select COUNT(1) from [service_order] where vchcode='" + QuoteSqlValue(vchcode) + "'");
            }

            bool used = false;
            // Works like ifoverExists but matches the service order's own vchcode, and unlisted
            // bill types give false without a query.
            if (strSql.Length == 0) return used;
            DataTable dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(strSql.ToString()).Tables[0];
            if (dt.Rows.Count > 0)
            {
                if (int.Parse(dt.Rows[0][0].ToString()) > 0)
                {
                    used = true;
                }
            }

            return used;
        }

        public override bool ifztExists(string DbName, string billtypeid, string vchcode)
        {
            StringBuilder strSql = new StringBuilder();
            if (billtypeid == "HX01-31" || billtypeid == "HX01-32")//HX01-31客户退货，HX01-32配货退库
            {
                strSql.Append("select top 1 u.ndhvid FROM icinvnd T JOIN hhstockevent U ON T.vchcode = U.icinvchcode WHERE T.discflag =1 AND U.STATUS=0 and t.vchcode='" + QuoteSqlValue(vchcode) + "'");
            }
            else
            {
                // For other bill types, the LEFT JOIN with isnull keeps vouchers that have no
                // stock event at all, and such a row yields a NULL ndhvid.
                strSql.Append("select top 1 u.ndhvid FROM icinvnd T LEFT JOIN hhstockevent U ON T.vchcode = U.icinvchcode WHERE T.discflag =1 AND isnull(U.STATUS,0)=0 and t.vchcode='" + QuoteSqlValue(vchcode) + "'");
            }

            bool mtck = false;
            DataTable dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(strSql.ToString()).Tables[0];
            if (dt.Rows.Count > 0)
            {
                // True when a row exists and ndhvid is NULL or positive. For example, a voucher
                // with discflag 1 and no event gives NULL, so true, while ndhvid 0 gives false; no
                // row at all gives false.
                if (dt.Rows[0][0] == DBNull.Value || int.Parse(dt.Rows[0][0].ToString()) > 0)
                {
                    mtck = true;
                }
            }

            return mtck;
        }


        public override DataTable GetMonthSaleInfo(string DbName, string StypeId, string Cmode, string Operatorid)
        {
            DataTable ddll = new DataTable();
            var dic = new System.Collections.Generic.Dictionary<string, object>();

            string ed = "";
            ed = DateTime.Now.ToString("yyyy-MM-dd");
            dic["陈列名称"] = Cmode;
            dic["陈列DB名"] = "CLid";
            dic["开始日期"] = "startday";
            dic["结束日期"] = "endday";
            dic["开始时间"] = "starttime";
            dic["结束时间"] = "endtime";
            dic["开始时间"] = "";
            dic["结束时间"] = "";
            dic["开始日期"] = ed;
            dic["结束日期"] = ed;
            dic["开始时间"] = "";
            dic["结束时间"] = "";
            dic["开始时间"] = "";
            dic["结束时间"] = "";
            dic["操作员"] = Operatorid;
            // Later writes to a key replace earlier ones, so the routine receives both dates set
            // to today, both times empty, Cmode and the operator; StypeId is not used. Copy
            // returns a separate table built from the helper's result.
            ddll = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table_erp("Phone_MonthSaleInfo", ddll, dic).Copy();

            return ddll;
        }

        public override  DataTable GetTodaySaleInfo(string DbName, string StypeId, string Cmode, string Operatorid)
        {
            DataTable ddll = new DataTable();
            var dic = new System.Collections.Generic.Dictionary<string, object>();

            string ed = "";
            ed = DateTime.Now.ToString("yyyy-MM-dd");
            dic["陈列名称"] = Cmode;
            dic["陈列DB名"] = "CLid";
            dic["开始日期"] = "startday";
            dic["结束日期"] = "endday";
            dic["开始时间"] = "starttime";
            dic["结束时间"] = "endtime";
            dic["开始时间"] = "";
            dic["结束时间"] = "";
            dic["开始日期"] = ed;
            dic["结束日期"] = ed;
            dic["开始时间"] = "";
            dic["结束时间"] = "";
            dic["开始时间"] = "";
            dic["结束时间"] = "";
            dic["操作员"] = Operatorid;
            // Uses the same final parameters as GetMonthSaleInfo; only the routine name differs.
            ddll = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table_erp("Phone_TodaySaleInfo", ddll, dic).Copy();
            return ddll;
        }

        private static string QuoteSqlValue(string value)
        {
            // Doubles each single quote so the value stays inside the surrounding quoted literal,
            // so a'b becomes a''b. Null stays null, which string concatenation turns into an empty
            // literal.
            return value == null ? null : value.Replace("'", "''");
        }

    }
}
