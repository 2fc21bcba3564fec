/*
 * Builds and runs three report queries. Each query is SQL text made from fragments looked up by
 * numeric key in StringTable, joined with caller values that first pass through EscapeSqlLiteral.
 * Each method first calls getUserPower, which may rewrite the permission codes passed by ref, and
 * then picks fragments depending on whether a code equals "0000". PNum, KNum, ANum and SNum come
 * from the enclosing class rather than the parameters in at least one call, so these methods share
 * and may update that class state. The finished text goes to the helper from
 * SQLDBManger.getDbHelper for DbName, whose sql_table fills and returns a new DataTable.
 */
using System;
using System.Text;
using System.Data;
using System.Data.OleDb;

using Model;
using DBUtility;

using DBUtility.DBManager;
using Support;

namespace DBUtility.PhoneInterface
{
    internal partial class PhoneBTypeApTotalReport : ReportPhoneInterface
    {
        #region 前置成交明细表
        public override DataTable GetFZSaleDetailReport(string DbName, string SortID, string STypeID_, string BeginDate,
            string EndDate, string KTypeID_, string PTypeID_, string ETypeID, string BTypeID_, string UserId, string PNum,
            string BNum, string ENum)
        {
            // getUserPower has to run before any branch below, because it may replace PNum, BNum
            // and ENum by ref, and the checks that follow read the values it leaves.
            getUserPower(DbName, UserId, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            DataTable dt = new DataTable();
            StringBuilder Sb = new StringBuilder();
            string strcompanytype = StringTable.GetString2(2135917);
            string tlevel = "";
            string tbtypejoin = "";
            string tldefine = "";
            string ptype = "";
            string bpower = "";

            // A PNum of "0000" splices level 0 and an ISNULL expression that maps a null or empty
            // p.ptype to '0'. Any other code splices level 1 and a fragment built around the
            // escaped user ID.
            if (PNum == "0000")
            {
                tlevel = "0";
                ptype = "case when ISNULL(p.ptype,'')='' then '0' else ISNULL(p.ptype,'0') end";
            }
            else
            {
                tlevel = "1";
                ptype = StringTable.GetString2(1395364) + EscapeSqlLiteral(UserId) + StringTable.GetString2(4510);
            }
            // BNum works the same way for the join flag and the extra definition text: "0000"
            // yields the literal "0" and nothing extra, and any other code yields table fragments
            // carrying the user ID.
            if (BNum == "0000")
            {
                tbtypejoin = "0";
                tldefine = "";
            }
            else
            {
                tbtypejoin = StringTable.GetString2(2136063);
                tldefine = StringTable.GetString2(1459242) + EscapeSqlLiteral(UserId) + StringTable.GetString2(75);
            }

            string cyWhere = "";
            // Because of Trim, a whitespace-only STypeID_ takes the same single-ID fragment as one
            // ID. A null STypeID_ throws here, since ToString is called on it.
            if (STypeID_.ToString().Trim() == "")
            {
                cyWhere = StringTable.GetString2(2136178) + EscapeSqlLiteral(STypeID_) + StringTable.GetString2(470777);

            }
            else
            {
                string[] tmparr = STypeID_.Split(',');
                if (tmparr.Length == 1)
                {
                    cyWhere = StringTable.GetString2(2136178) + EscapeSqlLiteral(STypeID_) + StringTable.GetString2(470777);
                }
                else
                {
                    // For "A,B,C" this builds " and (s.stypeid='A' or s.stypeid = 'B' or s.stypeid
                    // = 'C')": the first item opens the parenthesis and the last closes it. The
                    // group balances only because this branch always has at least two items. A
                    // trailing comma gives an empty last item, producing or s.stypeid = ''.
                    for (int i = 0; i < tmparr.Length; i++)
                    {
                        if (i == 0)
                        {
                            cyWhere = cyWhere + " and (s.stypeid='" + EscapeSqlLiteral(tmparr[i]) + "'";
                        }
                        else if (i == tmparr.Length - 1)
                        {
                            cyWhere = cyWhere + " or s.stypeid = '" + EscapeSqlLiteral(tmparr[i]) + "')";
                        }
                        else
                        {
                            cyWhere = cyWhere + " or s.stypeid = '" + EscapeSqlLiteral(tmparr[i]) + "'";
                        }
                    }
                }
            }
            // These appends must keep their order, since together they form one SQL statement and
            // each spliced value lands between the fragments on either side of it. The date range
            // and the PTypeID_, BTypeID_, KTypeID_ and ETypeID values are escaped but otherwise
            // inserted as given.
            Sb.Append(StringTable.GetString2(2136319));
            Sb.Append(StringTable.GetString2(2136767));
            Sb.Append(StringTable.GetString2(2136798));
            Sb.Append(StringTable.GetString2(2137032));
            Sb.Append(StringTable.GetString2(2137198));
            Sb.Append(StringTable.GetString2(2137802));
            Sb.Append(StringTable.GetString2(2137929));
            Sb.Append(StringTable.GetString2(2138077));
            Sb.Append(StringTable.GetString2(2138253) + tlevel + StringTable.GetString2(2138383) + tbtypejoin);
            Sb.Append(StringTable.GetString2(2138408));
            Sb.Append(StringTable.GetString2(2138768) + ptype + tldefine + bpower);
            Sb.Append(StringTable.GetString2(2138938));
            Sb.Append(StringTable.GetString2(2139128) + EscapeSqlLiteral(BeginDate) + StringTable.GetString2(1573744) + EscapeSqlLiteral(EndDate) + StringTable.GetString2(3548) + cyWhere);
            Sb.Append(StringTable.GetString2(1388606) + EscapeSqlLiteral(PTypeID_) + StringTable.GetString2(1388647) + EscapeSqlLiteral(BTypeID_) + StringTable.GetString2(1388700));
            Sb.Append(StringTable.GetString2(2033516) + EscapeSqlLiteral(KTypeID_) + StringTable.GetString2(2033561) + EscapeSqlLiteral(ETypeID) + StringTable.GetString2(1469119));
            Sb.Append(StringTable.GetString2(2139159));
            // strcompanytype, read from the string table at the start, is appended last after its
            // fragment.
            Sb.Append(StringTable.GetString2(195639) + strcompanytype);

            // The helper chosen by DbName runs the text and fills dt, and the result is returned
            // directly.
            return SQLDBManger.getDbHelper(DbName).sql_table(Sb.ToString(), dt);
        }

        #endregion


        #region 前置成交明细表效率表  F008
        /// <summary>
        /// Uses the same permission handling as GetFZSaleDetailReport but different leading and
        /// trailing fragments, no STypeID_ filter, and an empty company-type suffix.
        /// </summary>
        public override DataTable GetFZSaleDetaillxReport(string DbName, string SortID, string STypeID_, string BeginDate,
          string EndDate, string KTypeID_, string PTypeID_, string ETypeID, string BTypeID_, string UserId, string PNum,
          string BNum, string ENum)
        {
            getUserPower(DbName, UserId, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            DataTable dt = new DataTable();
            StringBuilder Sb = new StringBuilder();
            string strcompanytype = "";
            string tlevel = "";
            string tbtypejoin = "";
            string tldefine = "";
            string ptype = "";
            string bpower = "";
            // ENum is set to "0000" after getUserPower returns, so whatever code that call wrote
            // into it is replaced for this report.
            ENum = "0000";
            if (PNum == "0000")
            {
                tlevel = "0";
                ptype = "case when ISNULL(p.ptype,'')='' then '0' else ISNULL(p.ptype,'0') end";
            }
            else
            {
                tlevel = "1";
                ptype = StringTable.GetString2(1395364) + EscapeSqlLiteral(UserId) + StringTable.GetString2(4510);
            }
            if (BNum == "0000")
            {
                tbtypejoin = "0";
                tldefine = "";
            }
            else
            {
                tbtypejoin = StringTable.GetString2(2136063);
                tldefine = StringTable.GetString2(1459242) + EscapeSqlLiteral(UserId) + StringTable.GetString2(75);
            }

            Sb.Append(StringTable.GetString2(2139409));
            Sb.Append(StringTable.GetString2(2136767));
            Sb.Append(StringTable.GetString2(2136798));
            Sb.Append(StringTable.GetString2(2139769));
            // These middle fragments use the same keys as in GetFZSaleDetailReport, so tlevel,
            // tbtypejoin, ptype and tldefine land in the same positions in both statements.
            Sb.Append(StringTable.GetString2(2138253) + tlevel + StringTable.GetString2(2138383) + tbtypejoin);
            Sb.Append(StringTable.GetString2(2138408));
            Sb.Append(StringTable.GetString2(2138768) + ptype + tldefine + bpower);
            Sb.Append(StringTable.GetString2(2138938));
            // Unlike the detail report, nothing is spliced after the end date here, so STypeID_
            // does not narrow the result.
            Sb.Append(StringTable.GetString2(2139128) + EscapeSqlLiteral(BeginDate) + StringTable.GetString2(1573744) + EscapeSqlLiteral(EndDate) + StringTable.GetString2(3548));
            Sb.Append(StringTable.GetString2(1388606) + EscapeSqlLiteral(PTypeID_) + StringTable.GetString2(1388647) + EscapeSqlLiteral(BTypeID_) + StringTable.GetString2(1388700));
            Sb.Append(StringTable.GetString2(2033516) + EscapeSqlLiteral(KTypeID_) + StringTable.GetString2(2033561) + EscapeSqlLiteral(ETypeID) + StringTable.GetString2(1469119));
            Sb.Append(StringTable.GetString2(2139973));
            Sb.Append(StringTable.GetString2(195639) + strcompanytype);

            return SQLDBManger.getDbHelper(DbName).sql_table(Sb.ToString(), dt);
        }
        #endregion
        #region 往来对象统计表（连层）
        /// <summary>
        /// [FO10]往来对象统计表（连层）
        /// </summary>
        public override DataTable GetBTypeAPTotalLinerReport(string DbName, string STypeID_, string BTypeID_, int j, string UserId, string BNum)
        {
            getUserPower(DbName, UserId, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            DataTable dt = new DataTable();
            StringBuilder Sb = new StringBuilder();
            string tempuserlevel = "";
            string tempusertldefine = "";
            string strupdatepower = "";
            // When BTypeID_ equals this table string, j is reset to 0 before the query is built.
            if (BTypeID_ == StringTable.GetString2(28461))
            {
                j = 0;
            }
            if (UserId == StringTable.GetString2(39039))
            {
                tempuserlevel = StringTable.GetString2(1389580);
                tempusertldefine = StringTable.GetString2(392340);
            }
            // This check runs after the UserId check, so its values are the ones used. "0000"
            // selects fixed fragments with no user ID, and any other code embeds the escaped user
            // ID in both the level and the definition fragments.
            if (BNum == "0000")
            {
                tempuserlevel = StringTable.GetString2(1389580);
                tempusertldefine = StringTable.GetString2(392340);
            }
            else
            {
                tempuserlevel = StringTable.GetString2(1389599) + EscapeSqlLiteral(UserId) + StringTable.GetString2(3548);
                tempusertldefine = StringTable.GetString2(2202781) + EscapeSqlLiteral(UserId) + StringTable.GetString2(1389901);
            }

            // The filter on the ID itself is added only when BTypeID_ is longer than five
            // characters; otherwise strupdatepower stays empty and its fragment is appended alone.
            // A null BTypeID_ throws here.
            if (BTypeID_.Length > 5)
            {
                strupdatepower = StringTable.GetString2(2140186) + EscapeSqlLiteral(BTypeID_) + StringTable.GetString2(3548);
            }

            // The statement is built in a fixed order. tempuserlevel, tempusertldefine, BTypeID_
            // and strupdatepower are each spliced after a specific fragment, so moving an append
            // changes where they fall in the SQL.
            Sb.Append(StringTable.GetString2(2140217));
            Sb.Append(StringTable.GetString2(2140607));
            Sb.Append(StringTable.GetString2(1390508));
            Sb.Append(StringTable.GetString2(2140791));
            Sb.Append(StringTable.GetString2(1351892) + tempuserlevel + StringTable.GetString2(1719260));
            Sb.Append(StringTable.GetString2(2392744));
            Sb.Append(StringTable.GetString2(2392817));
            Sb.Append(StringTable.GetString2(2445023));
            Sb.Append(StringTable.GetString2(2445096));
            Sb.Append(StringTable.GetString2(2445167));
            Sb.Append(StringTable.GetString2(2393209));
            Sb.Append(StringTable.GetString2(2393270));
            Sb.Append(StringTable.GetString2(2393426));
            Sb.Append(StringTable.GetString2(2393580) + tempusertldefine);
            Sb.Append(StringTable.GetString2(2393768) + EscapeSqlLiteral(BTypeID_) + StringTable.GetString2(2393928));
            Sb.Append(StringTable.GetString2(2394033));
            Sb.Append(StringTable.GetString2(2394102));
            Sb.Append(StringTable.GetString2(2394139));
            Sb.Append(StringTable.GetString2(2394218));
            Sb.Append(StringTable.GetString2(2394309));
            Sb.Append(StringTable.GetString2(2394350));
            Sb.Append(StringTable.GetString2(2394383));
            Sb.Append(StringTable.GetString2(2445204) + strupdatepower);
            Sb.Append(StringTable.GetString2(2141434));
            return SQLDBManger.getDbHelper(DbName).sql_table(Sb.ToString(), dt);
        }
        #endregion
    }
}
