/*
 * Builds query and command text from numbered StringTable fragments and caller-supplied values,
 * runs it through the helper that SQLDBManger.getDbHelper returns for DbName, and returns the
 * resulting DataTable or a success flag. The list methods join fixed fragments with a raw
 * strWhere. Belrator_PriceType_BasicInfoData_FillSqlite runs a fixed series of commands in order,
 * stops at the first failure, then checks a condition, and for one typeid value copies fourteen
 * sources into a SQLite target through SQLiteFill. GetSaleDetaillxReport first refreshes
 * permission values with getUserPower, then turns them into filter clauses and doubles quotes in
 * each value it embeds.
 */
using System;
using System.Text;
using System.Data;
using DBUtility.DBManager;
using Support;
namespace DBUtility.PhoneInterface
{
    public partial class LanriRix:BasePhoneInterface
    {
        /// <summary>
        /// Unlike the other list methods, strWhere is placed between two fixed fragments rather
        /// than at the end, so it must be text that is valid in the middle of the query.
        /// </summary>
        public override DataTable GetPTypeUnitCYList(string DbName, string strWhere)
        {
            // The empty table is handed to sql_table, and whatever sql_table returns goes straight
            // back to the caller.
            DataTable tb = new DataTable();
            StringBuilder sb = new StringBuilder();

            sb.Append(string.Concat(StringTable.GetString2(2484788), strWhere, StringTable.GetString2(2485352)));

            return SQLDBManger.getDbHelper(DbName).sql_table(sb.ToString(), tb);
        }

        public override DataTable GetDepartmentCYList(string DbName, string strWhere)
        {
            StringBuilder SB = new StringBuilder();
            DataTable tb = new DataTable();
            // strWhere is appended as given, with no quote doubling, so the caller must pass
            // complete clause text; an empty string leaves only the fixed fragment.
            SB.Append(string.Concat(StringTable.GetString2(2485610), strWhere));
            return SQLDBManger.getDbHelper(DbName).sql_table(SB.ToString(), tb);
        }

        public override DataTable GetPTypeCYList(string DbName, string strWhere)
        {

            StringBuilder SB = new StringBuilder();
            DataTable tb = new DataTable();
            SB.Append(string.Concat(StringTable.GetString2(2486146), strWhere));
            return SQLDBManger.getDbHelper(DbName).sql_table(SB.ToString(), tb);
        }

        public override DataTable GetBelratorLatitudeCYList(string DbName, string strWhere)
        {
            StringBuilder SB = new StringBuilder();

            SB.Append(string.Concat(StringTable.GetString2(2487556), strWhere));
            DataTable tb = new DataTable();
            return SQLDBManger.getDbHelper(DbName).sql_table(SB.ToString(), tb);
        }

        public override DataTable GetBTypeCYList(string DbName, string strWhere)
        {

            StringBuilder SB = new StringBuilder();
            DataTable tb = new DataTable();

            // The five fragments are joined with no separators added here, so their order and any
            // spacing inside them decide the final text; strWhere follows the last one.
            SB.Append(StringTable.GetString2(2487908));
            SB.Append(StringTable.GetString2(2488262));
            SB.Append(StringTable.GetString2(2488514));
            SB.Append(StringTable.GetString2(2488884));
            SB.Append(string.Concat(StringTable.GetString2(2489096), strWhere));
            return SQLDBManger.getDbHelper(DbName).sql_table(SB.ToString(), tb);
        }

        public override DataTable GetStockCYList(string DbName, string strWhere)
        {
            DataTable tb = new DataTable();
            StringBuilder SB = new StringBuilder();
            SB.Append(string.Concat(StringTable.GetString2(2489217), strWhere));
            return SQLDBManger.getDbHelper(DbName).sql_table(SB.ToString(), tb);
        }

        public override DataTable GetEmployeeCYList(string DbName, string strWhere)
        {
            StringBuilder SB = new StringBuilder();
            DataTable tb = new DataTable();
            // Two fixed fragments come first, and strWhere is appended after the second.
            SB.Append(StringTable.GetString2(2489741));
            SB.Append(string.Concat(StringTable.GetString2(2489923), strWhere));
            return SQLDBManger.getDbHelper(DbName).sql_table(SB.ToString(), tb);
        }

       

        /// <summary>
        /// Returns false as soon as any step fails and true otherwise; when typeid matches the
        /// checked value, it also runs fourteen SQLite fills one after another.
        /// </summary>
        public override bool Belrator_PriceType_BasicInfoData_FillSqlite(string DbName, string connectstr, string typeid, string EditionName)
        {
            int ret = -1;
            // Starts as false, so every early return below reports failure.
            bool retbool = false;


            StringBuilder cmdtext = new StringBuilder();

            cmdtext.Append(StringTable.GetString2(1324147));
            cmdtext.Append(StringTable.GetString2(2395885));
            cmdtext.Append(StringTable.GetString2(2490457));
            cmdtext.Append(StringTable.GetString2(2490492));
            cmdtext.Append(StringTable.GetString2(2490634));
            cmdtext.Append(StringTable.GetString2(2490770));
            cmdtext.Append(StringTable.GetString2(2490857));
            cmdtext.Append(StringTable.GetString2(2490898));
            cmdtext.Append(StringTable.GetString2(2491088));




            // ExecuteSql reports failure as a negative number, and that ends the method before any
            // later command runs.
            ret = SQLDBManger.getDbHelper(DbName).ExecuteSql(cmdtext.ToString());
            if (ret < 0)
            {
                return retbool;
            }

            // Setting Length to zero empties the builder so the next command does not carry the
            // first command's text; later steps create a new builder, which has the same effect.
            cmdtext.Length = 0;
            cmdtext.Append(StringTable.GetString2(1325110));

            ret = SQLDBManger.getDbHelper(DbName).ExecuteSql(cmdtext.ToString());
            if (ret < 0)
            {
                return retbool;
            }

            cmdtext = new StringBuilder();
            cmdtext.Append(StringTable.GetString2(2111338));
            cmdtext.Append(StringTable.GetString2(1325588));
            cmdtext.Append(StringTable.GetString2(2111461));


            // This result is never compared with zero, so the method goes on to the next command
            // whatever this one returns.
            int intcount = SQLDBManger.getDbHelper(DbName).ExecuteSql(cmdtext.ToString());



            cmdtext = new StringBuilder();


            cmdtext.Append(StringTable.GetString2(2491252));
            // The current local time, formatted with a StringTable pattern, is embedded between
            // two fragments, so each run produces different command text.
            cmdtext.Append(string.Concat(StringTable.GetString2(2491402), System.DateTime.Now.ToString(StringTable.GetString2(21939)), StringTable.GetString2(75)));
            cmdtext.Append(StringTable.GetString2(2491584));
            cmdtext.Append(StringTable.GetString2(1648855));
            cmdtext.Append(StringTable.GetString2(1648950));


            ret = SQLDBManger.getDbHelper(DbName).ExecuteSql(cmdtext.ToString());
            if (ret < 0)
            {
                return retbool;
            }


            bool bExist = false;

            // sql_table_run returns a bool; false stops the method before any SQLite fill is
            // attempted.
            bExist = SQLDBManger.getDbHelper(DbName).sql_table_run(StringTable.GetString2(1326936));
            if (!bExist)
            {
                return retbool;
            }

            // For any other typeid the setup commands above still run, but the method skips every
            // fill and returns true.
            if (typeid == StringTable.GetString2(14213))
            {
                string path = "";

                
                path = StringTable.GetString2(2491687);
                // Each fill passes the same helper, connectstr and EditionName, with its own path
                // and a second fragment; a false result returns at once, and fills that already
                // finished stay in place.
                retbool = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), path, StringTable.GetString2(1328826), connectstr, EditionName);
                if (!retbool) { return retbool; }
                path = StringTable.GetString2(2492775);
                retbool = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), path, StringTable.GetString2(1327765), connectstr, EditionName);
                if (!retbool) { return retbool; }
                path = StringTable.GetString2(2493429);
                retbool = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), path, StringTable.GetString2(1329835), connectstr, EditionName);
                if (!retbool) { return retbool; }
                path = StringTable.GetString2(2494103);
                retbool = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), path, StringTable.GetString2(1334353), connectstr, EditionName);
                if (!retbool) { return retbool; }
                path = StringTable.GetString2(2495647);
                retbool = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), path, StringTable.GetString2(1335857), connectstr, EditionName);
                if (!retbool) { return retbool; }
                path = StringTable.GetString2(2496429);
                retbool = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), path, StringTable.GetString2(1338582), connectstr, EditionName);
                if (!retbool) { return retbool; }
                path = StringTable.GetString2(2497095);
                retbool = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), path, StringTable.GetString2(1343663), connectstr, EditionName);
                if (!retbool) { return retbool; }
                path = StringTable.GetString2(2498381);
                retbool = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), path, StringTable.GetString2(1344982), connectstr, EditionName);
                if (!retbool) { return retbool; }
                path = StringTable.GetString2(2499083);
                retbool = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), path, StringTable.GetString2(1345775), connectstr, EditionName);
                if (!retbool) { return retbool; }
                path = StringTable.GetString2(2499597);
                retbool = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), path, StringTable.GetString2(1346586), connectstr, EditionName);
                if (!retbool) { return retbool; }
                path = StringTable.GetString2(2500121);
                retbool = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), path, StringTable.GetString2(1348266), connectstr, EditionName);
                if (!retbool) { return retbool; }
                path = StringTable.GetString2(2480916);
                retbool = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), path, StringTable.GetString2(1348289), connectstr, EditionName);
                if (!retbool) { return retbool; }
                path = StringTable.GetString2(2500723);
                retbool = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), path, StringTable.GetString2(1348330), connectstr, EditionName);
                if (!retbool) { return retbool; }
                path = StringTable.GetString2(2501547);
                retbool = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), path, StringTable.GetString2(1348695), connectstr, EditionName);
                if (!retbool) { return retbool; }
            }

            // Reached only after every check passed, or when typeid did not match and no fill was
            // run.
            return true;
        } 

        /// <summary>
        /// SortID and STypeID_ are accepted, but no step below uses them to build the query.
        /// </summary>
        public override DataTable GetSaleDetaillxReport(string DbName, string SortID, string STypeID_, string BeginDate, string EndDate, string KTypeID_, string PTypeID_, string ETypeID, string BTypeID_, string UserId, string PNum, string BNum, string ENum)
        {
            // PNum, BNum and ENum are passed by ref, so getUserPower can replace the caller's
            // values before they are tested below; KNum, ANum and SNum are not parameters here, so
            // the call writes them on the instance.
            getUserPower(DbName, UserId, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            DataTable tb = new DataTable();
            StringBuilder SB = new StringBuilder();

            string PNumwhere;
            string ENumwhere;
            string BNumwhere;
            string BNumExtraWhere;
            string KNumwhere = string.Empty;
            // PNum decides all three clauses: a match with the StringTable value picks fixed
            // fragments, and any other value picks fragments tied to UserId; BNum is tested
            // against the same value just below.
            if (PNum == StringTable.GetString2(13187))
            {
                PNumwhere = StringTable.GetString2(1384011);
                ENumwhere = StringTable.GetString2(2501951);
                KNumwhere = StringTable.GetString2(2501994);
            }
            else
            {
                // Doubling single quotes keeps UserId inside its quoted literal, so "a'b" becomes
                // "a''b".
                PNumwhere = string.Concat(StringTable.GetString2(2502039), UserId.Replace("'", "''"), StringTable.GetString2(75));
                ENumwhere = StringTable.GetString2(2502191);
                KNumwhere = StringTable.GetString2(2502234);
            }

            if (BNum == StringTable.GetString2(13187))
            {
                BNumwhere = StringTable.GetString2(195639);
                // An empty extra clause means that, when BNum matches, nothing is inserted before
                // the closing fragments.
                BNumExtraWhere = "";
            }
            else
            {
                BNumwhere = string.Concat(StringTable.GetString2(2502281), UserId.Replace("'", "''"), StringTable.GetString2(3548));
                BNumExtraWhere = StringTable.GetString2(2502449);
            }

            SB.Append(StringTable.GetString2(2502504));
            SB.Append(StringTable.GetString2(2502752));
            SB.Append(StringTable.GetString2(2502912));
            SB.Append(StringTable.GetString2(2503264));
            SB.Append(string.Concat(StringTable.GetString2(2503428), PNumwhere, StringTable.GetString2(45463)));
            SB.Append(StringTable.GetString2(2503566));
            SB.Append(StringTable.GetString2(2503700));
            SB.Append(StringTable.GetString2(2503856));
            SB.Append(StringTable.GetString2(2503977));
            SB.Append(StringTable.GetString2(2504004));
            SB.Append(StringTable.GetString2(2504342));
            SB.Append(StringTable.GetString2(2504752));
            SB.Append(StringTable.GetString2(2505178));
            SB.Append(StringTable.GetString2(2505297));
            SB.Append(StringTable.GetString2(2505449));
            SB.Append(StringTable.GetString2(2505587));
            SB.Append(StringTable.GetString2(1573713));
            // Each filter value has its quotes doubled before it goes between two fixed fragments;
            // a null value here would throw NullReferenceException at Replace.
            SB.Append(BeginDate.Replace("'", "''"));
            SB.Append(StringTable.GetString2(1573744));
            SB.Append(EndDate.Replace("'", "''"));
            SB.Append(StringTable.GetString2(4510));
            SB.Append(StringTable.GetString2(2505729));
            SB.Append(PTypeID_.Replace("'", "''"));
            SB.Append(StringTable.GetString2(2505774));
            SB.Append(BTypeID_.Replace("'", "''"));
            SB.Append(StringTable.GetString2(470777));
            SB.Append(StringTable.GetString2(2033516));
            SB.Append(KTypeID_.Replace("'", "''"));
            SB.Append(StringTable.GetString2(1477096));
            SB.Append(ETypeID.Replace("'", "''"));
            SB.Append(StringTable.GetString2(1469119));
            SB.Append(StringTable.GetString2(1388831));
            // The permission clauses go in the order employee, business type and stock, and
            // fragment 45463 follows each of them, so changing this order changes the query.
            SB.Append(ENumwhere);
            SB.Append(StringTable.GetString2(45463));
            SB.Append(BNumwhere);
            SB.Append(StringTable.GetString2(45463));
            SB.Append(StringTable.GetString2(2505825));
            SB.Append(KNumwhere);
            SB.Append(StringTable.GetString2(45463));
            SB.Append(BNumExtraWhere);
            SB.Append(StringTable.GetString2(6004));
            SB.Append(StringTable.GetString2(2505844));
            // tb is passed in and then replaced by the table that sql_table returns.
            tb = SQLDBManger.getDbHelper(DbName).sql_table(SB.ToString(), tb);
            return tb;
        }

        /// <summary>
        /// Runs one query filtered by BTypeID_ and returns its result table; a null BTypeID_ throws
        /// at Replace.
        /// </summary>
        public DataTable GetQiChuDatA(string DbName, string BTypeID_)
        {
            DataTable tb = new DataTable();
            // The quote-doubled BTypeID_ sits between two fragments; calling ToString on the
            // string below returns the same text.
            string SQL = string.Concat(StringTable.GetString2(2508707), BTypeID_.Replace("'", "''"), StringTable.GetString2(3548));
            return  SQLDBManger.getDbHelper(DbName).sql_table(SQL.ToString(), tb);
        }
      

        
    }
}
