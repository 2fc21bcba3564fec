/*
 * Builds SQL text from fragments fetched by numeric key through StringTable.GetString2, joins them
 * with caller arguments and permission-dependent filter pieces, and runs the result on the
 * database helper chosen by DbName, returning a DataTable. The three report methods are
 * independent, except for shared permission members: GetSaleDetailReport passes KNum, ANum and
 * SNum by ref to getUserPower, and GetCostReport reads ANum without setting it. ANum in the cost
 * report therefore holds whatever value it had when the method is called.
 */
using DBUtility.DBManager;
using Support;
using System;
using System.Data;
using System.Linq;
using System.Text;

namespace DBUtility.PhoneInterface
{
    public partial class DraviDexPhoneInterface:BasePhoneInterface
    {
        /// <summary>
        /// 获取费用统计表
        /// </summary>
        public override DataTable GetCostReport(string DbName, string STypeid, string StartTime, string EndTime, string Etypeid_, string ATypeID_, string loginid)
        {
            // Fragments are appended in a fixed order, and the SQL text depends on that order.
            StringBuilder builder = new StringBuilder();
            string DKTypeid = "";
            string ANumString = "";
            string AETypeID = "";
            // The loginid test runs first. A match gives the "全部" label with no account filter, an
            // ANum match gives "全部帐户", and any other case restricts by loginid.
            if (loginid == StringTable.GetString2(28461))
            {
                DKTypeid = "全部";
                ANumString = "";
            }
            //账户权限_ANum账户编号
            else if (ANum == StringTable.GetString2(13187))
            {
                DKTypeid = "全部帐户";
                ANumString = "";
            }
            else
            {
                DKTypeid = "仪表板";
                ANumString = StringTable.GetString2(1292875) + loginid + StringTable.GetString2(4510);
            }
            if (ATypeID_ == "")
            {
                ATypeID_ = "全部";
                ANumString = ANumString + StringTable.GetString2(2907964);
            }
            else if (ATypeID_.Length >= 10)
            {
                ANumString = string.Concat(ANumString, StringTable.GetString2(2908116), ATypeID_, StringTable.GetString2(3548));
            }
            builder.Append(StringTable.GetString2(2908155));
            builder.Append(StringTable.GetString2(2908331));
            builder.Append(StringTable.GetString2(2908521) + DKTypeid);
            builder.Append(StringTable.GetString2(2908550) + ATypeID_ + StringTable.GetString2(1294605));
            builder.Append(StringTable.GetString2(2908643));
            // StartTime and EndTime are inserted as given, without parsing, so their format must
            // already suit the query.
            builder.Append(string.Concat(StringTable.GetString2(2908813), StartTime, StringTable.GetString2(2908868), EndTime, StringTable.GetString2(2908901)));
            builder.Append(StringTable.GetString2(2908978));
            builder.Append(StringTable.GetString2(2909059));
            builder.Append(StringTable.GetString2(2909168));
            builder.Append(StringTable.GetString2(2909302));
            builder.Append(StringTable.GetString2(2909526));
            builder.Append(string.Concat(StringTable.GetString2(2909674), StartTime, StringTable.GetString2(2908868), EndTime, StringTable.GetString2(2909743), ATypeID_, StringTable.GetString2(2909816), AETypeID, StringTable.GetString2(2466669)));
            builder.Append(StringTable.GetString2(2909829) + ANumString + StringTable.GetString2(2909900));
            // Only the first table of the returned result set is handed back.
            return SQLDBManger.getDbHelper(DbName).Query(builder.ToString()).Tables[0];
        }

        /// <summary>
        /// 价格跟踪
        /// </summary>
        /// <param name="BTypeID">TypeID</param>
        public override DataTable GetPriceTrackOnLine(string DbName, string PTypeID, string BTypeID, string STYPEID)
        {
            StringBuilder builder = new StringBuilder();
            // The empty table is passed to sql_table, and whatever that helper returns becomes the
            // result.
            DataTable ls_datatable = new DataTable();
            string whereString = "";
            // Trimming means a whitespace-only argument counts as empty and adds no clause. Each
            // non-empty argument adds its own "and" clause. For example, PTypeID "A01" with an
            // empty BTypeID gives "and p.number= A01", with the value unquoted.
            if (!PTypeID.Trim().ToString().Equals(""))
            {
                whereString = string.Concat(whereString, "and p.number= ", PTypeID, "");
            }
            if (!BTypeID.Trim().ToString().Equals(""))
            {
                whereString = string.Concat(whereString, "and com.UnitNumber= ", BTypeID, StringTable.GetString2(3548));
            }
            builder.Append(StringTable.GetString2(2973119));
            builder.Append(StringTable.GetString2(2973249));
            builder.Append(StringTable.GetString2(2973489));
            builder.Append(StringTable.GetString2(2973669));
            builder.Append(StringTable.GetString2(2973748));
            builder.Append(StringTable.GetString2(2973990));
            builder.Append(StringTable.GetString2(2974176));
            // whereString sits between two fixed fragments and is empty when both IDs are blank.
            builder.Append(StringTable.GetString2(1258542) + whereString + StringTable.GetString2(2974352));
            builder.Append(StringTable.GetString2(2974407));
            builder.Append(StringTable.GetString2(2974569));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(builder.ToString(), ls_datatable);
        }
        /// <summary>
        /// 销售价格比价
        /// </summary>
        public override DataTable GetSaleDetailReport(string DbName, string SortID, string STypeID_, string BeginDate, string EndDate, string KTypeID_, string PTypeID_, string ETypeID, string BTypeID_, string UserId, string PNum, string BNum, string ENum, int NotZreo)
        {
            // PNum, BNum and ENum come from the caller but are passed by ref, so getUserPower can
            // replace them before the checks below. The same call can also change the KNum, ANum
            // and SNum members.
            getUserPower(DbName, UserId, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            DataTable dt = new DataTable();
            StringBuilder builder = new StringBuilder();
            string _PTypeID, _KTypeID, _BTypeID;
            string _REVIEWED = string.Empty;
            string _ETypeID = "";
            string _EUserID = "";
            string _FAuxPropID_tj = "";
            string e_num = "";
            // A UserId matching this entry gets the same open product, warehouse, review and unit
            // values as a user whose PNum and BNum match the unrestricted entry. _ETypeID and
            // _EUserID stay empty.
            if (UserId == StringTable.GetString2(39039))
            {

                _PTypeID = StringTable.GetString2(1384011);
                _KTypeID = StringTable.GetString2(1384030);
                _REVIEWED = StringTable.GetString2(1384069);
                _BTypeID = StringTable.GetString2(195639);
                e_num = "";
            }
            else
            {
                // PNum, BNum and ENum are each compared with the same entry 13187 that
                // GetCostReport checks against ANum. A match leaves that dimension unfiltered, and
                // otherwise a fragment embedding UserId is used.
                if (PNum == StringTable.GetString2(13187))
                {
                    _PTypeID = StringTable.GetString2(1384011);
                    _KTypeID = StringTable.GetString2(1384030);
                    _REVIEWED = StringTable.GetString2(1384069);
                }
                else
                {
                    _PTypeID = StringTable.GetString2(1349101) + UserId + "";
                    _KTypeID = StringTable.GetString2(1384106);
                    _REVIEWED = StringTable.GetString2(1384147);
                }
                if (BNum == StringTable.GetString2(13187))
                {
                    _BTypeID = StringTable.GetString2(195639);
                    e_num = "";
                }
                else
                {
                    _BTypeID = StringTable.GetString2(1384184) + UserId + StringTable.GetString2(3548);
                    e_num = StringTable.GetString2(2030845);
                }
                if (ENum == StringTable.GetString2(13187))
                {
                    _ETypeID = "";
                }
                else
                {
                    _ETypeID = StringTable.GetString2(2069564);
                    _EUserID = StringTable.GetString2(2069685) + UserId + StringTable.GetString2(151433);
                }
            }

            // This fragment is the same for every user and is appended last.
            _FAuxPropID_tj = StringTable.GetString2(2974751);

            builder.Append(StringTable.GetString2(2974796));
            builder.Append(StringTable.GetString2(2975098));
            // The permission pieces go into fixed slots. An empty value simply removes that filter
            // from the text.
            builder.Append(StringTable.GetString2(2975416) + _PTypeID + StringTable.GetString2(2975435));
            builder.Append(StringTable.GetString2(2975717));
            builder.Append(StringTable.GetString2(2975999));
            builder.Append(StringTable.GetString2(2976056));
            builder.Append(StringTable.GetString2(2976157));
            builder.Append(StringTable.GetString2(2976437) + _ETypeID + StringTable.GetString2(2976482));
            builder.Append(StringTable.GetString2(2976579));
            builder.Append(StringTable.GetString2(2976747) + _EUserID);
            builder.Append(string.Concat(StringTable.GetString2(2976987), BeginDate, StringTable.GetString2(1388567), EndDate, StringTable.GetString2(151433)));
            // The product, unit, warehouse and ETypeID arguments are spliced in verbatim, each
            // between its own pair of fragments.
            builder.Append(string.Concat(StringTable.GetString2(1388606), PTypeID_, StringTable.GetString2(1388647), BTypeID_, StringTable.GetString2(1388700)));
            builder.Append(string.Concat(StringTable.GetString2(2033516), KTypeID_, StringTable.GetString2(2033561), ETypeID, StringTable.GetString2(1388700)));
            builder.Append(string.Concat(StringTable.GetString2(1388831), _KTypeID, StringTable.GetString2(45463), _BTypeID, StringTable.GetString2(45463)));
            builder.Append(string.Concat(StringTable.GetString2(392340), _REVIEWED, StringTable.GetString2(45463), e_num, StringTable.GetString2(195639), _FAuxPropID_tj));
            // The assembled text is run through sql_table with a fresh table, and whatever that
            // helper returns is passed back.
            return SQLDBManger.getDbHelper(DbName).sql_table(builder.ToString(), dt);
        }
    }
}
