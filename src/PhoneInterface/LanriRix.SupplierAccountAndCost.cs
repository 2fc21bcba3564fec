/*
 * Assembles SQL queries for several reports from numbered StringTable text fragments and caller
 * values, then runs each on the database named by DbName and returns the resulting DataTable.
 * Caller values are passed through EscapeSqlValue before being joined in; the int j and the
 * fragments themselves are joined in as they are. Most methods first pick user-scoping fragments
 * by comparing the user id and a permission value with fixed StringTable entries, then splice
 * those fragments into the query text. getUserPower fills the class's permission fields, so any
 * method that tests one of them calls it first.
 */
using DBUtility.DBManager;
using Support;
using System;
using System.Data;
using System.Linq;
using System.Text;
namespace DBUtility.PhoneInterface
{
    public partial class LanriRix : BasePhoneInterface
    {
        /// <summary>
        /// Builds one query over the BeginDate to EndDate range for ATypeID_, with user scoping
        /// chosen from UserID and the ANum permission value.
        /// </summary>
        public override DataTable GetATypeTotalDetailList(string DbName, string BeginDate, string EndDate, string STypeID_, string ATypeID_,
            string UserID, ref DataTable dtTotal)
        {
            // This fills ANum, which the branch below tests, so it has to run before the user
            // fragment is chosen.
            getUserPower(DbName, UserID, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            StringBuilder strSql = new StringBuilder();
            string UserIDWhere = "";//用户区分where
            // The special user entry and an ANum equal to entry 13187 give the same fragment,
            // 2525231. Any other user gets 2525252 + escaped UserID + 4510; for example, "U1" with
            // a non-matching ANum becomes 2525252 + "U1" + 4510.
            if (UserID == StringTable.GetString2(28461))
            {
                UserIDWhere = StringTable.GetString2(2525231);
            }
            else if (ANum == StringTable.GetString2(13187))
            {
                UserIDWhere = StringTable.GetString2(2525231);
            }
            else
            {
                UserIDWhere = StringTable.GetString2(2525252) + EscapeSqlValue(UserID) + StringTable.GetString2(4510);
            }

            strSql.Append(StringTable.GetString2(2525558));
            strSql.Append(StringTable.GetString2(2525808));
            strSql.Append(StringTable.GetString2(2526002));
            strSql.Append(StringTable.GetString2(2526025));
            strSql.Append(StringTable.GetString2(2526181));
            strSql.Append(StringTable.GetString2(2526315));
            strSql.Append(StringTable.GetString2(2526511));
            strSql.Append(StringTable.GetString2(2526703));
            strSql.Append(StringTable.GetString2(2526782));
            strSql.Append(StringTable.GetString2(2526863));
            strSql.Append(StringTable.GetString2(2527015));
            strSql.Append(StringTable.GetString2(2527201));
            // The chosen user fragment is placed directly after this piece, so where it sits in
            // the text decides where the scoping applies.
            strSql.Append(StringTable.GetString2(2527230) + UserIDWhere);
            strSql.Append(StringTable.GetString2(2527251));
            // Both dates are joined by fragment 325824 and followed by ATypeID_. All three values
            // are escaped here, and the dates are escaped again where they are reused below.
            strSql.Append(StringTable.GetString2(2527272) + EscapeSqlValue(BeginDate) + StringTable.GetString2(325824) + EscapeSqlValue(EndDate)
                + StringTable.GetString2(2527313) + EscapeSqlValue(ATypeID_) + StringTable.GetString2(103335));
            strSql.Append(StringTable.GetString2(2527364));
            strSql.Append(StringTable.GetString2(2527457));
            strSql.Append(StringTable.GetString2(2527474));
            strSql.Append(StringTable.GetString2(2527589));
            strSql.Append(StringTable.GetString2(2527723));
            strSql.Append(StringTable.GetString2(2527893) + EscapeSqlValue(BeginDate) + StringTable.GetString2(325824) + EscapeSqlValue(EndDate)
                + StringTable.GetString2(3548));
            strSql.Append(StringTable.GetString2(2528071));
            strSql.Append(StringTable.GetString2(2528261));

            DataTable dtIn = new DataTable();
            // The finished text runs through the helper for DbName with an empty DataTable as the
            // second argument, and the helper's result is returned unchanged.
            return SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dtIn);
        }

        /// <summary>
        /// Builds a query for BTypeID_ and the int j, using two user fragments that are placed in
        /// different parts of the text.
        /// </summary>
        public override DataTable GetBTypeAPTotalReport(string DbName, string STypeID_, string BTypeID_, int j, string CountNub, string UserId, string BNum)
        {
            // BNum is a parameter here, so ref BNum writes to that parameter and not to the field.
            // The value tested below therefore comes from getUserPower and not from the caller.
            getUserPower(DbName, UserId, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            DataTable dtIn = new DataTable();
            StringBuilder strSql = new StringBuilder();
            string UserIDWhere = "";
            string UserIDWhere2 = "";
            // Unscoped cases use the pair 1389580 and 392340. A scoped user gets two fragments
            // that each embed the escaped UserId, wrapped by 2528491/4510 and by 2528795/1389901.
            if (UserId == StringTable.GetString2(28461))
            {
                UserIDWhere = StringTable.GetString2(1389580);
                UserIDWhere2 = StringTable.GetString2(392340);
            }
            else
            {
                if (BNum == StringTable.GetString2(13187))
                {
                    UserIDWhere = StringTable.GetString2(1389580);
                    UserIDWhere2 = StringTable.GetString2(392340);
                }
                else
                {
                    UserIDWhere = StringTable.GetString2(2528491) + EscapeSqlValue(UserId) + StringTable.GetString2(4510);
                    UserIDWhere2 = StringTable.GetString2(2528795) + EscapeSqlValue(UserId) + StringTable.GetString2(1389901);
                }
            }

            strSql.Append(StringTable.GetString2(2529105));
            strSql.Append(StringTable.GetString2(1393050));
            strSql.Append(StringTable.GetString2(1393422));
            strSql.Append(StringTable.GetString2(2529295));
            strSql.Append(StringTable.GetString2(1394162));
            strSql.Append(StringTable.GetString2(1394530) + UserIDWhere + StringTable.GetString2(2529667));
            // j is appended through its default string form with no escaping. BTypeID_ is escaped
            // separately at each of its four insertion points in this and the following lines.
            strSql.Append(StringTable.GetString2(2529696) + EscapeSqlValue(BTypeID_) + StringTable.GetString2(1352015) + j + StringTable.GetString2(2529765));
            strSql.Append(StringTable.GetString2(1394828) + UserIDWhere2 + StringTable.GetString2(1394855));
            strSql.Append(StringTable.GetString2(2530001) + EscapeSqlValue(BTypeID_) + StringTable.GetString2(1352015) + j + StringTable.GetString2(2530074));
            strSql.Append(StringTable.GetString2(2530137) + EscapeSqlValue(BTypeID_) + StringTable.GetString2(2530212) + EscapeSqlValue(BTypeID_) + StringTable.GetString2(2530247));
            return SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dtIn);
        }

        /// <summary>
        /// Variant that filters by BTypeID_ unless it equals the special entry, and that carries a
        /// separate bill-user fragment for scoped users.
        /// </summary>
        public override DataTable GetBTypeAPTotalLinerReport(string DbName, string STypeID_, string BTypeID_, int j, string UserId, string BNum)
        {
            getUserPower(DbName, UserId, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            DataTable dtIn = new DataTable();
            StringBuilder strSql = new StringBuilder();
            string UserIDWhere = "";
            string UserIDWhere2 = "";
            string BillUserWhere = "";
            string BTypeIDWhere = "";
            // When BTypeID_ matches entry 28461, fragment 195639 replaces the id filter, so no
            // escaped id is placed in the text.
            if (BTypeID_ == StringTable.GetString2(28461))
            {
                BTypeIDWhere = StringTable.GetString2(195639);
            }
            else
            {
                BTypeIDWhere = StringTable.GetString2(1392543) + EscapeSqlValue(BTypeID_) + StringTable.GetString2(470777);
            }
            // In both unscoped branches BillUserWhere stays empty, and the final line then adds
            // only the type fragment.
            if (UserId == StringTable.GetString2(28461))
            {
                UserIDWhere = StringTable.GetString2(1389580);
                UserIDWhere2 = StringTable.GetString2(392340);
            }
            else if (BNum == StringTable.GetString2(13187))
            {
                UserIDWhere = StringTable.GetString2(1389580);
                UserIDWhere2 = StringTable.GetString2(392340);
            }
            else
            {
                // Here UserIDWhere is a fixed fragment with no id in it. The escaped UserId goes
                // into BillUserWhere and UserIDWhere2 instead.
                UserIDWhere = StringTable.GetString2(1392586);
                BillUserWhere = StringTable.GetString2(1392709) + EscapeSqlValue(UserId) + StringTable.GetString2(4510);
                UserIDWhere2 = StringTable.GetString2(1392744) + EscapeSqlValue(UserId) + StringTable.GetString2(1389901);
            }

            strSql.Append(StringTable.GetString2(1392878));
            strSql.Append(StringTable.GetString2(1393050));
            strSql.Append(StringTable.GetString2(1393422));
            strSql.Append(StringTable.GetString2(1393792));
            strSql.Append(StringTable.GetString2(1394162));
            strSql.Append(StringTable.GetString2(1394530) + UserIDWhere + StringTable.GetString2(1394545));
            strSql.Append(StringTable.GetString2(1394570));
            strSql.Append(StringTable.GetString2(1394828) + UserIDWhere2 + StringTable.GetString2(1394855));
            strSql.Append(StringTable.GetString2(1394924));
            // BillUserWhere is joined directly after BTypeIDWhere, so its text has to follow on
            // from either form of the type fragment.
            strSql.Append(StringTable.GetString2(1395021) + BTypeIDWhere + BillUserWhere + StringTable.GetString2(1395066));
            return SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dtIn);
        }

        /// <summary>
        /// Does not call getUserPower, so ANum is used exactly as the caller passes it. Each user
        /// case picks a field fragment together with a filter: the special id gives 3522 and no
        /// filter, a matching ANum gives 6004 and no filter, and anyone else gets 2464908 plus a
        /// filter on the escaped loginid.
        /// </summary>
        public override DataTable GetCostReport(string DbName, string STypeid, string StartTime, string EndTime, string Etypeid_, string ATypeID_, string loginid, string ANum)
        {
            StringBuilder strSql = new StringBuilder();
            string FieldSql = "";
            string UserIDWhere = "";
            if (loginid == StringTable.GetString2(28461))
            {
                FieldSql = StringTable.GetString2(3522);
                UserIDWhere = "";
            }
            else if (ANum == StringTable.GetString2(13187))
            {
                FieldSql = StringTable.GetString2(6004);
                UserIDWhere = "";
            }
            else
            {
                FieldSql = StringTable.GetString2(2464908);
                UserIDWhere = StringTable.GetString2(1292875) + EscapeSqlValue(loginid) + StringTable.GetString2(4510);
            }
            // Escaping runs before the empty test. An empty value is therefore replaced by
            // fragment 657469, which is inserted without escaping.
            ATypeID_ = EscapeSqlValue(ATypeID_);
            if (ATypeID_ == "")
            {
                ATypeID_ = StringTable.GetString2(657469);
            }

            strSql.Append(StringTable.GetString2(2465005));
            strSql.Append(StringTable.GetString2(2465213));
            strSql.Append(StringTable.GetString2(2465340));
            strSql.Append(StringTable.GetString2(2465463));
            strSql.Append(StringTable.GetString2(2465582));
            strSql.Append(StringTable.GetString2(2465601));
            strSql.Append(StringTable.GetString2(2466011));
            strSql.Append(StringTable.GetString2(2466211));
            strSql.Append(StringTable.GetString2(2466232));
            strSql.Append(StringTable.GetString2(2466277));
            strSql.Append(StringTable.GetString2(2466346));
            strSql.Append(StringTable.GetString2(2466413));
            strSql.Append(StringTable.GetString2(2466486));
            // An empty UserIDWhere leaves the piece it is appended to unchanged in the text.
            strSql.Append(StringTable.GetString2(2466555) + FieldSql);
            strSql.Append(StringTable.GetString2(2466586) + UserIDWhere);
            strSql.Append(StringTable.GetString2(2466669));
            // ATypeID_, whether escaped or the default fragment, is inserted twice into this
            // piece.
            strSql.Append(StringTable.GetString2(2466680) + ATypeID_ + StringTable.GetString2(2466826) + ATypeID_ + StringTable.GetString2(2466861));
            strSql.Append(StringTable.GetString2(2466902));
            strSql.Append(StringTable.GetString2(2467052));
            DataTable dtIn = new DataTable();
            return SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dtIn);
        }

        /// <summary>
        /// Builds a query whose optional filters on PTypeid and KTypeid are added only when those
        /// values are non-blank.
        /// </summary>
        public override DataTable GetGoodsNumber(string DbName, string KTypeid, string PTypeid)
        {
            DataTable dtIn = new DataTable();
            string strWhere = "";
            StringBuilder strSql = new StringBuilder();
            // The test uses the trimmed value, while the escaped value keeps its spaces, and a
            // whitespace-only id counts as absent. A null argument throws NullReferenceException
            // at ToString.
            if (PTypeid.ToString().Trim() != "")
            {
                strWhere = strWhere + StringTable.GetString2(2472166) + EscapeSqlValue(PTypeid) + StringTable.GetString2(151433);
            }
            // Filters build up in the order PTypeid then KTypeid. For example, "P01" with an empty
            // KTypeid gives 2472166 + "P01" + 151433, and two blank ids leave strWhere empty.
            if (KTypeid.ToString().Trim() != "")
            {
                strWhere = strWhere + StringTable.GetString2(2472203) + EscapeSqlValue(KTypeid) + StringTable.GetString2(22013);
            }
            strSql.Append(StringTable.GetString2(2472242));
            strSql.Append(StringTable.GetString2(2472341));
            strSql.Append(StringTable.GetString2(2472424));
            strSql.Append(StringTable.GetString2(2472549));
            strSql.Append(StringTable.GetString2(2472717));
            strSql.Append(StringTable.GetString2(2472887));
            strSql.Append(StringTable.GetString2(2473227));
            strSql.Append(StringTable.GetString2(2473525));
            strSql.Append(StringTable.GetString2(2473584));
            strSql.Append(StringTable.GetString2(2473699));
            // The filters are joined after fragment 195639, the same fragment the linear report
            // uses when no type filter applies.
            strSql.Append(StringTable.GetString2(195639) + strWhere);
            return SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dtIn);
        }
    }
}
