/*
 * Serves a phone client's data requests by building SQL text or stored-procedure calls and running
 * them on the helper that SQLDBManger.getDbHelper returns for the named database. Each override
 * works on its own: it takes the caller's strings, escapes or embeds them in a command, and
 * returns the resulting DataTable, a Base64 string, or a fixed answer. No state is kept between
 * calls, so they can be made in any order. Some methods splice a caller-built fragment in
 * verbatim, while others double the single quotes in a single value before quoting it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DBUtility.DBManager;
using System.Data;

namespace DBUtility.PhoneInterface
{
    internal partial class PhoneDataSyncer : ReportPhoneInterface
    {
        public PhoneDataSyncer()
        {
        }
        public override DataTable GetPriceTrackOnLine(string DbName, string PTypeID, string BTypeID, string STYPEID)
        {
            DataTable dt = new DataTable();
            // Single quotes in PTypeID become hyphens rather than doubled quotes, and the value is
            // then padded with one space on each side, so "A'1" is sent as " A-1 " inside the
            // quoted argument.
            PTypeID = PTypeID.Replace("'", "-");
            PTypeID = " " + PTypeID + " ";
            // Joined, the parts form one batch that declares @code, calls p_getPTypeBaseID with
            // the escaped BTypeID, the padded PTypeID and @code as an output, then selects @code,
            // so the table carries that single value.
            string[] temp = { "declare @code varchar(50);exec p_getPTypeBaseID '", BTypeID.Replace("'", "''"), "','", PTypeID, "',@code out;select  @code" };
            string sql = string.Concat(temp);
            return SQLDBManger.getDbHelper(DbName).sql_table(sql.ToString(), dt);
        }
        public override bool GetIfAudit(string DbName, string ETypeID_)
        {
            // Returns true for any database name and employee ID.
            return true;
        }
        public override String images(string DbName, string ptypeid)
        {
            string sql = "";
            sql = "select Images from t_PType where PTypeID='" + ptypeid.Replace("'", "''") + "' ";
            DataTable dt = new DataTable();
            String str = "";
            try
            {
                DataTable dt2 = SQLDBManger.getDbHelper(DbName).sql_table(sql, dt);
            }
            catch(Exception e)
            {
            }

            // Only the first row is read, and its Images value is cast to byte[], so the column
            // must hold binary data; bytes 1, 2, 3 come back as "AQID". With no rows the result is
            // an empty string.
            if (dt.Rows.Count > 0)
            {
                byte[] bt = (byte[])dt.Rows[0]["Images"];
                str = System.Convert.ToBase64String(bt);
                return str;
            }
            else
            {
                return "";
            }

        }
        public override DataTable GetCYListDealers(string DbName, string strWhere)
        {
            DataTable dt = new DataTable();
            string sql = "";
            // The stored procedure is called with no arguments.
            sql = "exec FZCOM_GetCYList_Dealers ";
            return SQLDBManger.getDbHelper(DbName).sql_table(sql.ToString(), dt);
        }

        public override DataTable GetSizeGroupRelationCYList(string DbName, string strWhere)
        {
            DataTable dt = new DataTable();
            StringBuilder strSql = new StringBuilder();
            strSql.Append("exec FZCOM_GetSizeGroupRelationCYList ");

            return SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);

        }

        public override DataTable GetSizeGroupCYList(string DbName, string strWhere)
        {
            DataTable dt = new DataTable();
            StringBuilder strSql = new StringBuilder();
            // strWhere is appended as-is after the procedure name, so the caller must pass an
            // already formed argument list; the color and size lists below work the same way.
            strSql.Append("exec FZCOM_GetSizeGroupCYList " + strWhere);
            return SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }

        public override DataTable GetColorCYList(string DbName, string strWhere)
        {
            DataTable dt = new DataTable();
            StringBuilder strSql = new StringBuilder();
            strSql.Append("exec FZCOM_GetColorCYList " + strWhere);
            return SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);

        }

        public override DataTable GetSIZECYList(string DbName, string strWhere)
        {
            DataTable dt = new DataTable();
            StringBuilder strSql = new StringBuilder();
            strSql.Append("exec FZCOM_GetSIZECYList " + strWhere);
            return SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);

        }

        public override DataTable GetPTypeBarCodeCYList(string DbName, string strWhere)
        {
            DataTable dt = new DataTable();
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select A.ID,");
            strSql.Append("A.BarCode,");
            strSql.Append("A.PTypeID,");
            strSql.Append("A.ColorID,");
            strSql.Append("A.SizeID");
            // The caller's strWhere follows the from clause directly, so it must begin with its
            // own where or order keyword if it filters; an empty string returns every barcode row.
            strSql.Append(" from t_PTypeBarCode A   with(nolock) " + strWhere);
            return SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);

        }

        public override DataTable GetPTypeUnitCYList(string DbName, string strWhere)
        {
            DataTable dt = new DataTable();
            StringBuilder strSql = new StringBuilder();
            // Here all of strWhere becomes one quoted argument with its quotes doubled, and the
            // first table of the Query result set is returned instead of going through sql_table.
            strSql.Append("exec FZCOM_GetUnitList_SWMGJ '" + strWhere.Replace("'", "''") + "'");
            return SQLDBManger.getDbHelper(DbName).Query(strSql.ToString()).Tables[0];
        }

        public override DataTable GetFZFZGetBillCourseDetail(string DbName, string Vchcode)
        {
            DataTable dt = new DataTable();
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select ");
            strSql.Append("DetailID=d.ID,");
            strSql.Append("BillID=d.Vchcode,");
            strSql.Append("PTypeID=t.ID,");
            strSql.Append("PTypeSysCode=t.EnumProperty,");
            strSql.Append("PTypeName=t.Spell,");
            strSql.Append("ColorSysCode=c.EnumProperty,");
            strSql.Append("ColorName=c.Spell,");
            strSql.Append("SizeSysCode=s.EnumProperty,");
            strSql.Append("SizeName=isnull(s.Spell,''),");
            strSql.Append("Qty=d.Qty,");
            strSql.Append("Amount=d.Amount ");
            strSql.Append("from t_billcourse as d with(nolock) ");
            // Left joins keep every detail line of the voucher even when its size, color or
            // product has no match; those columns then come back null, except SizeName, which
            // isnull turns into an empty string.
            strSql.Append("left join t_Size as s with(nolock) on s.id = d.Sizeid ");
            strSql.Append("left join t_color as c with(nolock) on c.id = d.Colorid ");
            strSql.Append("left join t_ptype as t with(nolock) on t.id = d.Ptypeid ");
            strSql.Append("where d.Vchcode= '" + Vchcode.Replace("'", "''") + "'");

            return SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);


        }

        public override DataTable GetFZFZGetBillCourse(string DbName, string BeginDate, string EndDate, string State, string EtypeID_, string BillCode, string KtypeID_, string KtypeID2_,
            string PtypeID_, string SaveBeginDate, string SaveEnddate, string LoginID, string StypeID_)
        {
            DataTable dt = new DataTable();

            // The keyed arguments go to the procedure along with the exec text. The 28 keys follow
            // the Param1 to Param28 numbering, with named keys in the slots that carry the
            // caller's dates, type IDs, state, bill code and save start date, and constants in
            // every other slot.
            Dictionary<string, object> d = new Dictionary<string, object>();
            d["Param1"] = "sta_Zql";
            d["Param2"] = "0";
            d["BeginDate"] = BeginDate;
            d["EndDate"] = EndDate;
            d["STypeID"] = StypeID_;
            d["KTypeID"] = KtypeID_;
            d["Param7"] = "";
            d["State"] = State;
            d["PTypeID"] = PtypeID_;
            d["ETypeID"] = EtypeID_;
            d["Param11"] = "";
            d["Param12"] = "";
            d["BillCode"] = BillCode;
            d["Param14"] = "";
            d["Param15"] = "";
            d["Param16"] = "";
            d["Param17"] = "";
            d["Param18"] = "";
            d["Param19"] = "";
            d["Param20"] = "";
            d["Param21"] = "0";
            d["Param22"] = "";
            d["Param23"] = "Value23";
            d["Param24"] = "Value24";
            d["Param25"] = "";
            d["SaveBeginDate"] = SaveBeginDate;
            d["Param27"] = "Value27";
            d["Param28"] = "";
            // The returned table comes from sql_table_erpfzyaohuo, which receives the exec text,
            // the empty table and the dictionary.
            return SQLDBManger.getDbHelper(DbName).sql_table_erpfzyaohuo("exec zdy_query_in_null_sta_shangtu_FZFZViewBills_Price ", dt, d);

        }
    }
}
