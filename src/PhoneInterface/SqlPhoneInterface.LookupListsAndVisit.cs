/*
 * Builds SQL text for lookup lists and a few reports, and runs each query against the database
 * that getDbHelper(DbName) returns, giving back a DataTable. Most of the query text comes from
 * StringTable.GetString2 pieces and a few inline literals, joined in a fixed order. Caller filters
 * are appended verbatim, while names and dates are passed through EscapeSqlLiteral before they go
 * inside quoted literals. GetBTypeAPTotalLinerReport first loads permission counters through
 * getUserPower. GetWeifang runs a probe query first and uses its result to choose one of three
 * final queries.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using Support;
namespace DBUtility.PhoneInterface
{
    public partial class SqlPhoneInterface : BasePhoneInterface
    {
        public override DataTable GetFeiYongCYList(string DbName, string strWhere)
        {
            DataTable dt = new DataTable() ;
            string CommandText;
            // strWhere is not appended here, so this list is returned the same whatever filter the
            // caller passes.
            CommandText = StringTable.GetString2(2764023);

            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(CommandText.ToString(), dt);
        }
        public override DataTable GetATypeCYList(string DbName, string strWhere)
        {
            DataTable dt = new DataTable();
            string CommandText;
            CommandText = StringTable.GetString2(2764677);

            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(CommandText.ToString(), dt);
        }
        public override DataTable GetPTypeBarCodeCYList(string DbName, string strWhere)
        {
            DataTable dt = new DataTable();

            StringBuilder CommandText = new StringBuilder();
            CommandText.Append(StringTable.GetString2(2765427));
            CommandText.Append(StringTable.GetString2(2765629));
            // strWhere is joined straight onto the last piece, so the caller must supply a
            // complete SQL fragment with its own leading keyword and spacing.
            CommandText.Append(StringTable.GetString2(2765859) + strWhere);
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(CommandText.ToString(), dt);
        }

        public override DataTable GetPTypeUnitCYList(string DbName, string strWhere)
        {
            DataTable dt = new DataTable();
            StringBuilder CommandText = new StringBuilder();
            // Groups the non-blocked units by name and keeps each unit's largest rowid as proUnit.
            // pinyin holds the same constant on every row, so the first sort key never separates
            // rows, and units are in effect ordered by proUnit, highest first. strWhere lands
            // before the group by, so it must be a predicate such as " and ...".
            CommandText.Append("select a.unit,a.pinyin,a.proUnit from ( select unit,'序号' pinyin, max(rowid)proUnit from ProductUnit where Blocked = 0 " + strWhere + " group by unit ) a order by a.pinyin desc,a.proUnit desc");

            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(CommandText.ToString(), dt);
            
        }

        public override DataTable GetDepartmentCYList(string DbName, string strWhere)
        {
            DataTable dt = new DataTable();
            StringBuilder CommandText = new StringBuilder();
            CommandText.Append(StringTable.GetString2(2766545) + strWhere);

            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(CommandText.ToString(), dt);
        }

        public override DataTable GetPTypeCYList(string DbName, string strWhere)
        {
            DataTable dt = new DataTable();
            StringBuilder CommandText = new StringBuilder();
            CommandText.Append("select Procode, Pinyin WBmnemonic, fSPID from product where Blocked=0 {1} and eName <>'9999' and TypeID = 0{0} ");
            // The count condition switches the result between two cases. If the distinct fSPID
            // count in the inner query is below 3000, every matching product row is returned.
            // Otherwise only rows with a non-empty wbmnemonic are kept. For example, 2999 distinct
            // ids returns every row, while 3000 returns only the rows that have a mnemonic.
            CommandText.Append("and ((select count(fSPID) from (select distinct fSPID from product where Blocked=0 {1} and eName <>'9999' and TypeID = 0 {0}) as num ) <3000 or wbmnemonic <>'' )");
            CommandText.Append(StringTable.GetString2(2766993) + strWhere);

            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(CommandText.ToString(), dt);
        }
        public override DataTable GetBelratorLatitudeCYList(string DbName, string strWhere)
        {
            StringBuilder CommandText = new StringBuilder();
            CommandText.Append(StringTable.GetString2(1319562) + strWhere);
            DataTable dt = new DataTable();
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(CommandText.ToString(), dt);
        }
        public override DataTable GetBTypeCYList(string DbName, string strWhere)
        {
            DataTable dt = new DataTable();
            StringBuilder CommandText = new StringBuilder();
            CommandText.Append(StringTable.GetString2(2767389));
            CommandText.Append(StringTable.GetString2(2767643));
            CommandText.Append(StringTable.GetString2(2767801));
            CommandText.Append(StringTable.GetString2(2768247) + strWhere);

            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(CommandText.ToString(), dt);
        }

        public override DataTable GetStockCYList(string DbName, string strWhere)
        {
            DataTable dt = new DataTable();
            StringBuilder CommandText = new StringBuilder();
            // Because strWhere follows "Blocked=0" with no space, a filter such as " and
            // eName='01'" must begin with its own space.
            CommandText.Append("select eFullName,WBmnemonic,eName from StockSetting where Blocked=0" + strWhere);
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(CommandText.ToString(), dt);
        }

        public override DataTable GetEmployeeCYList(string DbName, string strWhere)
        {
            DataTable dt = new DataTable();
            StringBuilder CommandText = new StringBuilder();
            CommandText.Append("select eFullname,WBmnemonic,eName from Employee where Blocked =0 ");
            // The where 0=1 branch adds no rows. Because union removes duplicates, identical
            // employee rows appear only once.
            CommandText.Append("union select '客户','KH@','' where 0=1");
            CommandText.Append(StringTable.GetString2(2769317) + strWhere);
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(CommandText.ToString(), dt);
        }
        public override DataTable GetBTypeAPTotalLinerReport(string DbName, string STypeID_, string BTypeID_, int j, string UserId, string BNum)
        {
            // BNum is passed by ref, so the BNum tested below is whatever getUserPower leaves in
            // it. PNum, KNum, ANum, SNum and ENum are shared members that the same call fills in.
            getUserPower(DbName, UserId, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            DataTable dt = new DataTable();
            StringBuilder CommandText = new StringBuilder();
            string BTypeCode = "";
            string ainputerName = "";
            string a0inputerName = "";
            string CTypeCode = "";
            if (BTypeID_ == "-1")
            {
                // The "-1" case produces a bare predicate with no leading "and". The other branch
                // starts with "and", so the two fragments go into different positions in the
                // surrounding text.
                BTypeCode = "BaseType.eName in('','A1510')";
            }
            else
            {
                // BTypeID_ is placed unquoted into the call to F_GetBaseESub, so it has to be a
                // numeric id string.
                BTypeCode = "and BaseType.eName in(select eName from dbo.F_GetBaseESub(" + BTypeID_ + ",0))";
            }
            // User "1", and any user whose BNum is "0", get the same two inputer fragments. All
            // other users are limited by employeeTypes equal to their UserId, both on BaseType and
            // through the input employees of Stockbill.
            if (UserId == "1")
            {
                ainputerName = StringTable.GetString2(1389580);
                a0inputerName = StringTable.GetString2(392340);
            }
            else
            {
                if (BNum == "0")
                {
                    ainputerName = StringTable.GetString2(1389580);
                    a0inputerName = StringTable.GetString2(392340);
                }
                else
                {
                    ainputerName = StringTable.GetString2(1642220);
                    CTypeCode = " and BaseType.employeeTypes='" + EscapeSqlLiteral(UserId) + "'";
                    a0inputerName = "Stockbill.inputEName in(select eName from employee where employeeTypes='" + EscapeSqlLiteral(UserId) + "')";
                }
            }
            CommandText.Append(StringTable.GetString2(2769597));
            CommandText.Append(StringTable.GetString2(2770129));
            CommandText.Append(StringTable.GetString2(2770499));
            CommandText.Append(StringTable.GetString2(2770869));
            CommandText.Append(StringTable.GetString2(1391716) + ainputerName + StringTable.GetString2(1569753));
            CommandText.Append(StringTable.GetString2(2771237) + a0inputerName + StringTable.GetString2(1570109));
            CommandText.Append(StringTable.GetString2(1643943));
            // CTypeCode is empty unless the restricted branch ran, so only that branch adds the
            // employeeTypes condition after BTypeCode.
            CommandText.Append(StringTable.GetString2(1395021) + BTypeCode + CTypeCode + StringTable.GetString2(1524088));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(CommandText.ToString(), dt);
        }
        public override DataTable GetXuyifang(string ename, string edate, string DbName)
        {
            DataTable dt0 = new DataTable();
            string CommandText;

            string s1 = "";
            string ss1 = "";
            // A blank or whitespace-only ename leaves s1 and ss1 empty, and the concatenation then
            // simply drops those fragments. A null ename throws on Trim.
            if (ename.Trim() != "")
            {
                s1 = StringTable.GetString2(1373063) + EscapeSqlLiteral(ename) + StringTable.GetString2(4510);
                ss1 = StringTable.GetString2(1373096) + EscapeSqlLiteral(ename) + StringTable.GetString2(3548);
            }
            // The nine parts are joined in order. The escaped edate appears twice, each time
            // followed by the same closing piece, and each name fragment sits after its own date
            // part.
            string[] a1 = new string[9];
            a1[0] = StringTable.GetString2(1373135);
            a1[1] = EscapeSqlLiteral(edate);
            a1[2] = StringTable.GetString2(3548);
            a1[3] = s1;
            a1[4] = StringTable.GetString2(1373767);
            a1[5] = EscapeSqlLiteral(edate);
            a1[6] = StringTable.GetString2(3548);
            a1[7] = ss1;
            a1[8] = StringTable.GetString2(1374061);
            CommandText = string.Concat(a1);
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(CommandText.ToString(), dt0);
        }

        public override DataTable GetWeifang(string ename, string edate, string DbName)
        {
            DataTable dt0 = new DataTable();
            string CommandText;

            string s1 = "";
            string s2 = "";
            string s3 = "";
            // All three name fragments wrap the escaped ename. Each one is used by a different
            // query below: s2 by the probe, s1 by every final query, and s3 only by the a2 query.
            if (ename.Trim() != "")
            {
                s1 = StringTable.GetString2(1374527) + EscapeSqlLiteral(ename) + StringTable.GetString2(3548);
                s2 = StringTable.GetString2(1374564) + EscapeSqlLiteral(ename) + StringTable.GetString2(3548);
                s3 = StringTable.GetString2(1373096) + EscapeSqlLiteral(ename) + StringTable.GetString2(3548);
            }
            string[] a1 = new string[5];
            a1[0] = StringTable.GetString2(1374601);
            a1[1] = EscapeSqlLiteral(edate);
            a1[2] = StringTable.GetString2(4510);
            a1[3] = s2;
            a1[4] = StringTable.GetString2(1374739);
            CommandText = string.Concat(a1);

            // The probe query runs through Query on its own. Only its first table and its first
            // row's first cell decide which final query is built.
            var dt1 = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(CommandText).Tables[0];
            if (dt1.Rows.Count > 0)
            { 
                // DBNull.Value.ToString() returns an empty string, so a null first cell takes the
                // a4 branch, just like an empty string does.
                if (dt1.Rows[0][0].ToString() != "")
                {
                    // This query uses edate three times and adds s3. The a4 query uses edate once
                    // and leaves s3 out.
                    string[] a2 = new string[11];
                    a2[0] = StringTable.GetString2(1374776);
                    a2[1] = s1;
                    a2[2] = StringTable.GetString2(1375232);
                    a2[3] = EscapeSqlLiteral(edate);
                    a2[4] = StringTable.GetString2(1375271);
                    a2[5] = EscapeSqlLiteral(edate);
                    a2[6] = StringTable.GetString2(4510);
                    a2[7] = s3;
                    a2[8] = StringTable.GetString2(1375465);
                    a2[9] = EscapeSqlLiteral(edate);
                    a2[10] = StringTable.GetString2(1375841);
                    CommandText = string.Concat(a2);
                }
                else
                {
                    string[] a4 = new string[5];
                    a4[0] = StringTable.GetString2(1374776);
                    a4[1] = s1;
                    a4[2] = StringTable.GetString2(1376003);
                    a4[3] = EscapeSqlLiteral(edate);
                    a4[4] = StringTable.GetString2(1376040);
                    CommandText = string.Concat(a4);
                }
            }
            else
            {
                // With no probe rows the opening piece changes, but s1, the date piece and edate
                // fill the same positions as in a4.
                string[] a3 = new string[5];
                a3[0] = StringTable.GetString2(1376368);
                a3[1] = s1;
                a3[2] = StringTable.GetString2(1376003);
                a3[3] = EscapeSqlLiteral(edate);
                a3[4] = StringTable.GetString2(1376826);
                CommandText = string.Concat(a3);
            }

            // Whichever of the three queries was built runs on a second database call, through
            // sql_table this time.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(CommandText.ToString(), dt0);
        }
    }
}
