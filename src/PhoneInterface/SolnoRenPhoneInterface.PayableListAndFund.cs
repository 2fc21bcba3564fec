/*
 * Runs report queries for a partial phone-interface class against the database that DbName selects
 * through SQLDBManger.getDbHelper. GetPayableListfz fills two named-parameter dictionaries and
 * calls two helper routines. It hands the first result back through the ref dtTotal and returns
 * the second. The other three methods build SQL text by joining StringTable.GetString2 fragments
 * with caller values passed through EscapeSqlLiteral, then run it with sql_table. GetWeifang runs
 * a check query first and picks the main statement from its result, and GetATypeTotalDetailList
 * calls getUserPower before building, since ANum decides its filters.
 */
namespace DBUtility.PhoneInterface
{
    using DBUtility.DBManager;
    using Support;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Text;

    internal partial class SolnoRenPhoneInterface : BasePhoneInterface
    {
        public override DataTable GetPayableListfz(string DbName, string STypeID_, string starttime,
                                                   string endtime, string BTypeID_, ref DataTable dtTotal)
        {
            // Named arguments for sql_table_fzye; keys are passed as written, and several are
            // deliberately empty strings or zero.
            Dictionary<string, object> keyValues = new Dictionary<string, object>();
            keyValues["action"] = "GetPayable";
            keyValues["userid"] = "LOGINID";
            keyValues["username"] = "";
            keyValues["btypeids"] = BTypeID_;
            keyValues["companyname"] = "";
            keyValues["ean"] = "";
            keyValues["sdate"] = starttime;
            keyValues["edate"] = "";
            keyValues["yuefen"] = "";
            keyValues["yearmonth"] = STypeID_;
            keyValues["moneytype"] = "RMB";
            keyValues["showRedIcon"] = 0;
            keyValues["viewcheck"] = 0;
            keyValues["viewDiscountmoney"] = 0;
            keyValues[StringTable.GetString2(2205228)] = 0;
            // DataTable.Copy gives the caller, through the ref dtTotal, a separate table holding
            // the helper's rows rather than the helper's own instance.
            dtTotal = SQLDBManger.getDbHelper(DbName).sql_table_fzye("fzye", dtTotal, keyValues).Copy();
            // A second, independent argument set for sql_table_erpfzNET; starttime and endtime
            // both reach the helper here, and STypeID_ goes under a looked-up key.
            Dictionary<string, object> execPara = new Dictionary<string, object>();
            execPara["parenttypeid"] = "0";
            execPara["parentid"] = StringTable.GetString2(2142937);
            execPara["filters"] = "";
            execPara[StringTable.GetString2(2143221)] = BTypeID_;
            execPara["departmentid"] = "";
            execPara["mkid"] = "";
            execPara[StringTable.GetString2(2143259)] = "";
            execPara[StringTable.GetString2(2143276)] = starttime;
            execPara[StringTable.GetString2(2143299)] = endtime;
            execPara["queryKeyID"] = StringTable.GetString2(2997);
            execPara["report"] = "";
            execPara[StringTable.GetString2(2143340)] = "";
            execPara[StringTable.GetString2(2143355)] = "";
            execPara["itypeids"] = "";
            execPara[StringTable.GetString2(2143395)] = "";
            execPara[StringTable.GetString2(2143408)] = "";
            execPara[StringTable.GetString2(2143425)] = STypeID_;
            execPara["moneytype"] = "RMB";
            execPara["printer"] = StringTable.GetString2(13187);
            execPara["AppType"] = StringTable.GetString2(3441);
            execPara["txtmode"] = StringTable.GetString2(3441);
            DataTable dt = new DataTable();
            dt = SQLDBManger.getDbHelper(DbName).sql_table_erpfzNET(StringTable.GetString2(2143589), dt, execPara);
            // A result whose first cell is exactly "-ERROR-" is swapped for an empty DataTable, so
            // callers see failure as zero rows; an empty result is returned unchanged.
            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0][0].ToString() == "-ERROR-")
                {
                    dt = new DataTable();
                }
            }
            return dt;
        }

        public override DataTable GetXuyifang(string ename, string edate, string DbName)
        {
            DataTable dt = new DataTable();
            string strSql = "";
            string strberpid = "";
            string strerpid = "";
            // ename must not be null, because Trim is called on it; a blank or whitespace-only
            // ename adds no filters, so both clause strings stay empty.
            if (ename.Trim() != "")
            {
                strberpid = string.Concat(@" and pybillbook.billberpid='", EscapeSqlLiteral(ename), StringTable.GetString2(4510));
                strerpid = string.Concat(@" and ""下单人ERPID""='", EscapeSqlLiteral(ename), StringTable.GetString2(3548));
            }

            // Fragment order matters: edate with strberpid closes the first part, edate with
            // strerpid the second; caller values are escaped here, and the filter strings arrive
            // already escaped.
            string[] sList = new string[] { StringTable.GetString2(1373135), EscapeSqlLiteral(edate), StringTable.GetString2(3548), strberpid,
                                            StringTable.GetString2(1373767), EscapeSqlLiteral(edate), StringTable.GetString2(3548), strerpid,
                                            StringTable.GetString2(1374061) };
            strSql = string.Concat(sList);
            return SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);

        }

        public override DataTable GetWeifang(string ename, string edate, string DbName)
        {
            DataTable dt = new DataTable();
            string strSql = "";
            string strberpid = "";
            string strerpid = "";
            string strBefore = "";
            // Same rule as GetXuyifang, but three clauses are built: strBefore feeds only the
            // check query, strberpid every main statement, strerpid only the first branch below.
            if (ename.Trim() != "")
            {
                strberpid = string.Concat(StringTable.GetString2(1374527), EscapeSqlLiteral(ename), StringTable.GetString2(3548));
                strBefore = string.Concat(@" and skps.MOBILEFROM='", EscapeSqlLiteral(ename), StringTable.GetString2(3548));
                strerpid = string.Concat(@" and ""下单人ERPID""='", EscapeSqlLiteral(ename), StringTable.GetString2(3548));
            }
            // The check query uses edate and strBefore; its first cell chooses which main
            // statement runs.
            string[] checkList = new string[] { StringTable.GetString2(1374601), EscapeSqlLiteral(edate), StringTable.GetString2(4510), strBefore,
                                                StringTable.GetString2(1374739) };
            string strCheck = string.Concat(checkList);
            DataTable tbs = new DataTable();
            tbs = SQLDBManger.getDbHelper(DbName).sql_table(strCheck.ToString(), tbs);
            // Three shapes: a non-empty first cell gives the longest statement, using edate three
            // times and both filters; an empty first cell gives a shorter one; no rows at all
            // gives a variant with a different leading fragment.
            if (tbs.Rows.Count > 0)
            {
                if (tbs.Rows[0][0].ToString() != "")
                {
                    string[] sList = new string[] { StringTable.GetString2(1374776), strberpid, StringTable.GetString2(1375232), EscapeSqlLiteral(edate),
                                                    StringTable.GetString2(1375271), EscapeSqlLiteral(edate), StringTable.GetString2(4510), strerpid,
                                                    StringTable.GetString2(1375465), EscapeSqlLiteral(edate), StringTable.GetString2(1375841) };
                    strSql = string.Concat(sList);

                }
                else
                {
                    string[] sList = new string[] { StringTable.GetString2(1374776), strberpid, StringTable.GetString2(1376003), EscapeSqlLiteral(edate),
                                                    StringTable.GetString2(1376040) };
                    strSql = string.Concat(sList);
                }
            }
            else
            {
                string[] sList = new string[] { StringTable.GetString2(1376368), strberpid, StringTable.GetString2(1376003), EscapeSqlLiteral(edate),
                                                StringTable.GetString2(1376826) };
                strSql = string.Concat(sList);
            }
            // dt is still the empty table created at the top, handed to sql_table for the chosen
            // statement.
            return SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }

        public override DataTable GetATypeTotalDetailList(string DbName, string BeginDate, string EndDate, string STypeID_, string ATypeID_, string UserID, ref DataTable dtTotal)
        {

            // getUserPower fills the six permission fields by ref; ANum is the only one this
            // method reads.
            getUserPower(DbName, UserID, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            StringBuilder strSQL = new StringBuilder();
            string customerid = "";
            string ean = "";
            // The if/else that follows assigns customerid in both arms, so after it the value
            // depends on ANum alone.
            if (UserID == StringTable.GetString2(28461))
            {
                customerid = StringTable.GetString2(2149973);
            }
            if (ANum == StringTable.GetString2(13187))
            {
                customerid = StringTable.GetString2(2149973);
            }
            else
            {
                // When ANum does not match, ean carries an extra escaped UserID clause, appended
                // after the BeginDate filter in both statements.
                customerid = StringTable.GetString2(2208900);
                ean = string.Concat(StringTable.GetString2(2150272), EscapeSqlLiteral(UserID), StringTable.GetString2(4510));
            }
            // customerid is inserted without escaping; it only ever holds a StringTable fragment,
            // never caller input.
            strSQL.Append(StringTable.GetString2(2150309));
            strSQL.Append(StringTable.GetString2(1370180) + customerid);
            strSQL.Append(StringTable.GetString2(2150384));
            strSQL.Append(string.Concat(StringTable.GetString2(2150439), EscapeSqlLiteral(UserID), StringTable.GetString2(2150506)));
            strSQL.Append(StringTable.GetString2(2150531));
            strSQL.Append(string.Concat(StringTable.GetString2(2150604), EscapeSqlLiteral(BeginDate), StringTable.GetString2(3548), ean));
            // ATypeID_ is escaped and inserted twice, between separate fragments, in this closing
            // condition.
            strSQL.Append(string.Concat(new string[] { StringTable.GetString2(2150637), EscapeSqlLiteral(ATypeID_), StringTable.GetString2(2150690),
                                                       EscapeSqlLiteral(ATypeID_), StringTable.GetString2(3548) }));

            // First statement: dtTotal is given to sql_table as the table for its result.
            System.Data.DataTable dtss = SQLDBManger.getDbHelper(DbName).sql_table(strSQL.ToString(), dtTotal);
            // A new builder keeps the second statement from carrying text over from the first.
            strSQL = new StringBuilder();

            strSQL.Append(StringTable.GetString2(2209182));
            strSQL.Append(StringTable.GetString2(2209670));
            strSQL.Append(StringTable.GetString2(2210000));
            strSQL.Append(StringTable.GetString2(2210288));
            strSQL.Append(StringTable.GetString2(2210506));
            // EndDate is placed before BeginDate in this date pair, and ean follows only here, not
            // in the second date pair below.
            strSQL.Append(string.Concat(new string[] { StringTable.GetString2(2210644), customerid, StringTable.GetString2(2210707), EscapeSqlLiteral(EndDate),
                                                       StringTable.GetString2(2210750), EscapeSqlLiteral(BeginDate), StringTable.GetString2(3548), ean }));
            strSQL.Append(StringTable.GetString2(2210781));
            // The same EndDate and BeginDate pair appears again with a different closing fragment
            // and no ean.
            strSQL.Append(string.Concat(new string[] { StringTable.GetString2(2211049), EscapeSqlLiteral(EndDate), StringTable.GetString2(2210750),
                                                       EscapeSqlLiteral(BeginDate), StringTable.GetString2(2211170) }));
            strSQL.Append(StringTable.GetString2(2211239));
            // ATypeID_ is used twice again, with a different middle fragment from the first
            // statement.
            strSQL.Append(string.Concat(new string[] { StringTable.GetString2(2211415), EscapeSqlLiteral(ATypeID_), StringTable.GetString2(2152555),
                                                       EscapeSqlLiteral(ATypeID_), StringTable.GetString2(3548) }));
            strSQL.Append(StringTable.GetString2(2211484));
            strSQL.Append(StringTable.GetString2(2211569));
            strSQL.Append(StringTable.GetString2(2211648));
            // STypeID_ enters only the second statement, never the first.
            strSQL.Append(string.Concat(StringTable.GetString2(2211767), EscapeSqlLiteral(STypeID_), StringTable.GetString2(103335)));
            strSQL.Append(StringTable.GetString2(2211933));


            System.Data.DataTable dt = new DataTable();
            // The second statement's table is the return value; the first statement's result
            // reaches the caller only through dtTotal.
            return SQLDBManger.getDbHelper(DbName).sql_table(strSQL.ToString(), dt);
        }
    }
}
