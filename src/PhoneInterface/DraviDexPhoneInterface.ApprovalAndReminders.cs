/*
 * Serves phone-side queries for bill approval and for several visit and plan listings, all run
 * against the database helper that SQLDBManger.getDbHelper picks by DbName on each call. The
 * approval methods replace some bill type names with numeric type codes, bind the remaining
 * arguments as SqlParameters and run a stored procedure, returning its table or a true/false
 * outcome. The listing methods pass each text argument through EscapeSqlText, splice it between
 * fragments fetched with StringTable.GetString2, and return the first table of the query result.
 * JsonGetWeifang runs a check query first and picks its final statement from that result, and
 * LookBTypeNote assembles its filter only from the arguments that are non-empty.
 */
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using DBUtility.DBManager;
using System.Security.Cryptography;
using Support;


namespace DBUtility.PhoneInterface
{
    /// <summary>
    /// 11 单据审批类 是否需要审批
    /// </summary>
    public partial class DraviDexPhoneInterface : BasePhoneInterface
    {
        /// <summary>
        /// 待审核
        /// </summary>
        /// <param name="DbName">数据库名</param>
        /// <param name="STypeID_">帐套</param>
        /// <param name="editionname">版本号</param>
        /// <param name="OperatorId">操作员ID</param>
        /// <param name="StartDate">单据日期起</param>
        /// <param name="EndDate">单据日期止</param>
        /// <param name="BillCode">单据编号</param>
        /// <param name="BillTypeID">单据类型</param>
        /// <param name="Comment">单据备注</param>
        /// <param name="AudState">Y:已审核、N：待审核</param>
        /// <returns></returns>
        public override DataTable IsNoApproved(string DbName, string STypeID_,string editionname, string OperatorId, string StartDate, string EndDate, string BillCode, string BillTypeID, string Comment, string AudState)
        {
            // The empty table is handed to RunProcedure, and whatever that call returns is passed
            // straight back to the caller.
            DataTable dt = new DataTable();
            // Each test compares against the current value, and every replacement is a numeric
            // string that matches no later name, so at most one substitution takes effect.
            // Unlisted values, including codes such as "921" and "665" or a raw "2211", reach the
            // procedure exactly as given. Example: "CijxCheck" becomes "2211".
            if (BillTypeID == "CijxConsume")
            {
                BillTypeID = "2204";
            }
            if (BillTypeID == "CijxCycleMeas")
            {
                BillTypeID = "2171";
            }
            if (BillTypeID == "921")
            {
                BillTypeID = "921";
            }
            if (BillTypeID == "665")
            {
                BillTypeID = "665";
            }
            if (BillTypeID == "CijxDoctorExam")
            {
                BillTypeID = "2164";
            }
            if (BillTypeID == "CijxCheck")
            {
                BillTypeID = "2211";
            }
            if (BillTypeID == "CijxPack")
            {
                BillTypeID = "2218";
            }

            // BillCode is bound twice, as @BillCode and as @BillCode1, so the procedure receives
            // the same value under both names. Each parameter name has to match the one declared
            // by app_ft_IsNoApproved.
            IDataParameter[] parameters = new IDataParameter[]{
                     new SqlParameter("@OperatorId",OperatorId),//操作员ID
                     new SqlParameter("@StartDate",StartDate),//单据日期起
                     new SqlParameter("@EndDate",EndDate),//单据日期止
                     new SqlParameter("@BillCode",BillCode),//单据编号
                     new SqlParameter("@BillTypeID",BillTypeID),//单据类型
                     new SqlParameter("@Comment",Comment),//单据备注
                     new SqlParameter("@BillCode1",BillCode),//单据编号


                 };
            // The connection target is resolved from DbName on this call, so the same instance can
            // query different databases.
            return SQLDBManger.getDbHelper(DbName).RunProcedure("app_ft_IsNoApproved", parameters, dt);
        }
        /// <summary>
        /// 已审核
        /// </summary>
        /// <param name="DbName">数据库名</param>
        /// <param name="STypeID_">帐套</param>
        /// <param name="OperatorId">操作员ID</param>
        /// <param name="StartDate">单据日期起</param>
        /// <param name="EndDate">单据日期止</param>
        /// <param name="BillCode">单据编号</param>
        /// <param name="BillTypeID">单据类型</param>
        /// <param name="Comment">单据备注</param>
        /// <param name="IfAudit">是否审核 N是未审核单据列表，Y是已审核单据列表</param>
        /// <returns></returns>
        public override DataTable IsApproved(string DbName, string STypeID_, string OperatorId, string StartDate, string EndDate, string BillCode, string BillTypeID, string Comment, string IfAudit)
        {
            DataTable dt = new DataTable();
            // This is the same name-to-code table as in IsNoApproved. When a bill type is added,
            // both chains must be updated together or the two lists will filter on different codes
            // for the same name.
            if (BillTypeID == "CijxConsume")
            {
                BillTypeID = "2204";
            }
            if (BillTypeID == "CijxCycleMeas")
            {
                BillTypeID = "2171";
            }
            if (BillTypeID == "921")
            {
                BillTypeID = "921";
            }
            if (BillTypeID == "665")
            {
                BillTypeID = "665";
            }
            if (BillTypeID == "CijxDoctorExam")
            {
                BillTypeID = "2164";
            }
            if (BillTypeID == "CijxCheck")
            {
                BillTypeID = "2211";
            }
            if (BillTypeID == "CijxPack")
            {
                BillTypeID = "2218";
            }
            // Unlike IsNoApproved, this list passes @IfAudit, which chooses between unaudited (N)
            // and audited (Y) bills. It does not send a second copy of BillCode.
            IDataParameter[] parameters = new IDataParameter[]{
                         new SqlParameter("@OperatorId",OperatorId),//操作员ID
                         new SqlParameter("@StartDate",StartDate),//单据日期起
                         new SqlParameter("@EndDate",EndDate),//单据日期止
                         new SqlParameter("@BillCode",BillCode),//单据编号
                         new SqlParameter("@BillTypeID",BillTypeID),//单据类型
                         new SqlParameter("@Comment",Comment),//单据备注
                         new SqlParameter("@IfAudit",IfAudit)//是否审核 N是未审核单据列表，Y是已审核单据列表
                     };
            dt = SQLDBManger.getDbHelper(DbName).RunProcedure("app_ft_IsApproved", parameters, dt);
            return dt;
        }
        /// <summary>
        /// 单据是否判断审核权限
        /// </summary>
        /// <param name="DbName">数据库名</param>
        /// <param name="STypeID_">帐套</param>
        /// <param name="OperatorId">操作人</param>
        /// <param name="BillNumberId">单据编号</param>
        /// <param name="BillType">单据类型</param>
        /// <returns></returns>
        public override bool IsAudit(string DbName, string STypeID_, string OperatorId, string BillNumberId, string BillType)
        {
            // The starting value is replaced on both branches, so the result is exactly the
            // boolean returned by IsRunProcedure for app_ft_IsAudit.
            bool bl = true;
            IDataParameter[] parameters = new IDataParameter[]{
                         new SqlParameter("@OperatorId",OperatorId),//操作员ID
                         new SqlParameter("@BillNumberId",BillNumberId),//单据编号Id
                         new SqlParameter("@BillType",BillType)
                     };

            if (SQLDBManger.getDbHelper(DbName).IsRunProcedure("app_ft_IsAudit", parameters))
            {
                bl = true;
            }
            else
            {
                bl = false;
            }

            return bl;

        }

        /// <summary>
        /// These values are concatenated into the SQL text rather than bound as parameters, so each
        /// one goes through EscapeSqlText first.
        /// </summary>
        public override DataTable JsonGetGuihua(string DbName, string ename, string bdate, string edate)
        {
            ename = EscapeSqlText(ename);
            bdate = EscapeSqlText(bdate);
            edate = EscapeSqlText(edate);
            // The fragments join in the order ename, bdate, edate and end with a closing fragment.
            // Swapping the two dates changes which bound each value fills.
            string sql = StringTable.GetString2(2299945) + ename
                + StringTable.GetString2(1539754) + bdate
                + StringTable.GetString2(1539817) + edate
                + StringTable.GetString2(75);
            return SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
        }

        public override DataTable JsonGetWeifang(string DbName, string ename, string bdate, string edate)
        {
            string sql = "";
            ename = EscapeSqlText(ename);
            bdate = EscapeSqlText(bdate);
            edate = EscapeSqlText(edate);
            // The check query takes its arguments in the order edate, bdate, ename, which differs
            // from the order used in the statements below.
            string checkSql = StringTable.GetString2(1524561) + edate
                + StringTable.GetString2(1524701) + bdate
                + StringTable.GetString2(1524764) + ename
                + StringTable.GetString2(1524805);
            DataTable dtCheck = SQLDBManger.getDbHelper(DbName).Query(checkSql).Tables[0];
            // Three outcomes are possible. No rows leads to the short form with closing fragment
            // 3033184. A first cell whose text is non-empty leads to the long form. A first cell
            // that reads as empty, including a DBNull, leads to the short form with closing
            // fragment 3032170.
            if (dtCheck.Rows.Count > 0)
            {
                if (dtCheck.Rows[0][0].ToString() != "")
                {
                    // The long form uses ename twice, edate three times and bdate three times, in
                    // the sequence ename, edate, bdate, edate, bdate, ename, edate, bdate.
                    sql = StringTable.GetString2(3029678) + ename
                        + StringTable.GetString2(1546399) + edate
                        + StringTable.GetString2(1546438) + bdate
                        + StringTable.GetString2(1546479) + edate
                        + StringTable.GetString2(1524701) + bdate
                        + StringTable.GetString2(1546675) + ename
                        + StringTable.GetString2(3030418) + edate
                        + StringTable.GetString2(1527486) + bdate
                        + StringTable.GetString2(1759278);
                }
                else
                {
                    // This branch and the no-rows branch share their opening fragments and
                    // argument order, and differ only in the closing fragment.
                    sql = StringTable.GetString2(3031432) + ename
                        + StringTable.GetString2(1546399) + edate
                        + StringTable.GetString2(1546438) + bdate
                        + StringTable.GetString2(3032170);
                }
            }
            else
            {
                sql = StringTable.GetString2(3031432) + ename
                    + StringTable.GetString2(1546399) + edate
                    + StringTable.GetString2(1546438) + bdate
                    + StringTable.GetString2(3033184);
            }
            return SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
        }

        public override DataTable JsonGetXuyifang(string DbName, string ename, string bdate, string edate)
        {
            ename = EscapeSqlText(ename);
            bdate = EscapeSqlText(bdate);
            edate = EscapeSqlText(edate);
            // Ten fragments hold three groups of arguments: bdate, edate, ename; then edate,
            // bdate, ename; then bdate, edate, ename. Each value is spliced in three times.
            string sql = StringTable.GetString2(3034206) + bdate
                + StringTable.GetString2(1544106) + edate
                + StringTable.GetString2(1544143) + ename
                + StringTable.GetString2(1544182) + edate
                + StringTable.GetString2(1539754) + bdate
                + StringTable.GetString2(1544324) + ename
                + StringTable.GetString2(1544401) + bdate
                + StringTable.GetString2(1544106) + edate
                + StringTable.GetString2(1544143) + ename
                + StringTable.GetString2(3035690);
            return SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
        }

        public override DataTable JsonGetXuBaifang(string DbName, string ename, string bdate, string edate)
        {
            ename = EscapeSqlText(ename);
            bdate = EscapeSqlText(bdate);
            edate = EscapeSqlText(edate);
            // The fragments join in the order ename, bdate, edate and end with a closing fragment.
            string sql = StringTable.GetString2(3036032) + ename
                + StringTable.GetString2(1542010) + bdate
                + StringTable.GetString2(3038038) + edate
                + StringTable.GetString2(3038077);
            return SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
        }

        /// <summary>
        /// The where text grows by one fragment for each non-empty filter. If every filter is
        /// empty, it stays empty and the statement is just the two fixed fragments around it.
        /// </summary>
        public override DataTable LookBTypeNote(string DbName, string LoginID, string BTypeID, string BeginDate, string EndDate, string State, string UserID)
        {
            DataTable dt = new DataTable();
            string where = "";
            BTypeID = EscapeSqlText(BTypeID);
            UserID = EscapeSqlText(UserID);
            BeginDate = EscapeSqlText(BeginDate);
            EndDate = EscapeSqlText(EndDate);
            State = EscapeSqlText(State);
            // Each condition is added only when its escaped value is non-empty, and the order of
            // appending is fixed as type, user, date range, state. Example: only UserID and State
            // set gives the user fragment followed by the state fragment.
            if (BTypeID.ToString() != "")
            {
                where = StringTable.GetString2(1508976) + BTypeID + StringTable.GetString2(3548);
            }
            if (UserID.ToString() != "")
            {
                where = where + StringTable.GetString2(1509045) + UserID + StringTable.GetString2(3548);
            }
            // BeginDate alone controls whether the date range is added. EndDate is then spliced in
            // as given, even if it is empty.
            if (BeginDate.ToString() != "")
            {
                where = where + StringTable.GetString2(1509072) + BeginDate
                    + StringTable.GetString2(1509107) + EndDate
                    + StringTable.GetString2(4510);
            }
            if (State.ToString() != "")
            {
                where = where + StringTable.GetString2(1509144) + State + StringTable.GetString2(3548);
            }
            // The where text sits between a fixed leading fragment and a fixed trailing fragment,
            // so each appended condition must fit that surrounding text.
            string sql = StringTable.GetString2(1509175) + where + StringTable.GetString2(1510121);
            // sql_table receives the empty dt together with the statement, and its return value is
            // what the caller gets.
            return SQLDBManger.getDbHelper(DbName).sql_table(sql, dt);
        }

    }
}
