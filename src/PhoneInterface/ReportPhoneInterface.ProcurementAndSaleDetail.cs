/*
 * Builds three report queries (procurement by supplier, sale detail and stock detail) and returns
 * their rows as a DataTable. Each query is made by joining fixed fragments from
 * StringTable.GetString2 with the caller's values, then run against the database chosen by DbName.
 * Each method that queries first calls getUserPower for the caller's user id. It then picks extra
 * fragments by checking whether PNum, BNum or KNum equal "0", and in two methods whether the user
 * id matches a particular string-table entry. Raw parameters are used only for these checks;
 * caller strings enter the text after EscapeSql.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using Support;

namespace DBUtility.PhoneInterface
{
    partial class ReportPhoneInterface: BasePhoneInterface
    {
        /// <summary>
        /// Builds one query whose supplier and product filters depend on the user's rights, with
        /// bTypeId and j embedded at several points, and returns the rows that sql_table fills in.
        /// </summary>
        public override DataTable GetProcurementSupplierStat(string DbName, string STypeID_, string BeginDate, string EndDate, string KTypeID_, string PTypeID_, string ETypeID, string BTypeID_, string DTypeID_, int j, string UserId)
        {
            // The branches below read PNum and BNum only after this call, so it has to run first.
            // PNum and BNum are not parameters here, so the by-ref values go to names declared
            // outside this method.
            getUserPower(DbName, UserId, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);

            System.Data.DataTable dt = new System.Data.DataTable();
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            // The escaped copies are what go into the query text. The equality checks below still
            // compare the raw parameters.
            string userId = EscapeSql(UserId);
            string beginDate = EscapeSql(BeginDate);
            string endDate = EscapeSql(EndDate);
            string kTypeId = EscapeSql(KTypeID_);
            string pTypeId = EscapeSql(PTypeID_);
            string eTypeId = EscapeSql(ETypeID);
            string bTypeId = EscapeSql(BTypeID_);

            #region 条件查询
            string where = "";
            string proWhere = "";

            // When BTypeID_ equals this entry, j is forced to 0 before it is embedded, so the
            // caller's j is ignored in that case.
            if (BTypeID_ == StringTable.GetString2(28461))
            { j = 0; }

            // For this user id, both filters get fixed fragments and the values of BNum and PNum
            // are not consulted.
            if (UserId == StringTable.GetString2(39039))
            {
                where = StringTable.GetString2(1395183);
                proWhere = StringTable.GetString2(2075560);
            }
            else
            {
                // where embeds userId only when BNum is not "0". Otherwise it gets the same
                // fragment as the special user above.
                if (BNum == "0")
                {
                    where = StringTable.GetString2(1395183);
                }
                else
                {
                    where = StringTable.GetString2(2075589) + userId + StringTable.GetString2(3548);
                }

                // PNum is checked first, so BNum affects proWhere only when PNum is not "0". For
                // example, PNum "2" with BNum "0" gives one fragment, userId and a closing
                // fragment. PNum "2" with BNum "2" embeds userId twice.
                if (PNum == "0")
                {
                    proWhere = StringTable.GetString2(1570394);
                }
                else if (BNum == "0")
                {
                    proWhere = StringTable.GetString2(2075782) + userId + StringTable.GetString2(1389901);
                }
                else
                {
                    proWhere = StringTable.GetString2(2075924) + userId + StringTable.GetString2(1395773) + userId + StringTable.GetString2(150291);
                }
            }
            #endregion

            #region 新增的
            sb.Append(StringTable.GetString2(2267892));
            sb.Append(StringTable.GetString2(2268036));
            sb.Append(StringTable.GetString2(2268168));
            sb.Append(StringTable.GetString2(2268570));
            sb.Append(StringTable.GetString2(2268990));
            // bTypeId and j appear together here and twice more below, so the reset of j above
            // changes every one of these occurrences.
            sb.Append(StringTable.GetString2(1394530) + where + StringTable.GetString2(1398372) + bTypeId + StringTable.GetString2(1352015) + j + StringTable.GetString2(1483203));
            sb.Append(StringTable.GetString2(2417854));
            sb.Append(StringTable.GetString2(2269636) + StringTable.GetString2(2418116) + proWhere + StringTable.GetString2(45463));
            sb.Append(StringTable.GetString2(2418143));
            sb.Append(StringTable.GetString2(2418323));
            // The dates are inserted as escaped text, with no parsing or range check in this
            // method.
            sb.Append(StringTable.GetString2(1573713) + beginDate + StringTable.GetString2(1573744) + endDate + StringTable.GetString2(2077404) + pTypeId + StringTable.GetString2(1388700));
            sb.Append(StringTable.GetString2(2077451) + kTypeId + StringTable.GetString2(2077498) + eTypeId + StringTable.GetString2(2270012) + bTypeId + StringTable.GetString2(1352015) + j + StringTable.GetString2(1399499));
            sb.Append(StringTable.GetString2(1399508) + bTypeId + StringTable.GetString2(1352015) + j + StringTable.GetString2(2077658) + bTypeId + StringTable.GetString2(1401273) + bTypeId + StringTable.GetString2(2418461));
            #endregion

            // sql_table receives the empty dt, and its return value replaces dt.
            dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(sb.ToString(), dt);

            return dt;
        }

        /// <summary>
        /// Builds the sale detail query from the user's product and customer rights plus the date,
        /// product, unit, store and employee filters, and returns the first result table.
        /// </summary>
        public override DataTable GetSaleDetailReport(string DbName, string SortID, string STypeID_, string BeginDate, string EndDate, string KTypeID_, string PTypeID_, string ETypeID, string BTypeID_, string UserId, string PNum, string BNum, string ENum, int NotZreo)
        {
            // PNum, BNum and ENum are parameters of this method and are passed by ref. The checks
            // below therefore read whatever getUserPower leaves in these parameters, not members
            // of the same names.
            getUserPower(DbName, UserId, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);

            System.Data.DataTable dt = new System.Data.DataTable();
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            string userId = EscapeSql(UserId);
            string beginDate = EscapeSql(BeginDate);
            string endDate = EscapeSql(EndDate);
            string kTypeId = EscapeSql(KTypeID_);
            string pTypeId = EscapeSql(PTypeID_);
            string eTypeId = EscapeSql(ETypeID);
            string bTypeId = EscapeSql(BTypeID_);

            string pro_user;
            string pro_gid;
            string where_cust;
            string cust_join;

            #region 条件查询

            // pro_user and pro_gid change together. When PNum is "0" both are fixed fragments;
            // otherwise pro_user embeds userId.
            if (PNum == "0")
            {
                pro_user = StringTable.GetString2(2141475);
                pro_gid = StringTable.GetString2(45463);
            }
            else {
                pro_user = StringTable.GetString2(1349101) + userId + StringTable.GetString2(75);
                pro_gid = StringTable.GetString2(2419644);
            }

            // When BNum is "0", cust_join is empty, so nothing is inserted at its slot below.
            // Otherwise where_cust embeds userId and cust_join adds a fragment.
            if (BNum == "0")
            {
                where_cust = StringTable.GetString2(2141539);
                cust_join = "";
            }
            else {
                where_cust = StringTable.GetString2(1670972) + userId + StringTable.GetString2(3548);
                cust_join = StringTable.GetString2(2141562);
            }
            string strNotZero = "";
            // Only the value 1 adds the extra fragment. A value of 0, or any other value, leaves
            // strNotZero empty.
            if (NotZreo == 1)
            {
                strNotZero = StringTable.GetString2(2273067);
            }
            #endregion

            #region 新增的
            sb.Append(StringTable.GetString2(2273106));
            sb.Append(StringTable.GetString2(2416588));
            sb.Append(StringTable.GetString2(2141949));
            sb.Append(StringTable.GetString2(2136798));
            sb.Append(StringTable.GetString2(2137032));
            sb.Append(StringTable.GetString2(2137198));
            sb.Append(StringTable.GetString2(2137802));
            sb.Append(StringTable.GetString2(2137929));
            sb.Append(StringTable.GetString2(2419691));
            // pro_user and where_cust are placed back to back inside one appended piece, so either
            // may change it independently.
            sb.Append(StringTable.GetString2(2142107) + pro_user + where_cust + StringTable.GetString2(195639));
            sb.Append(StringTable.GetString2(2138408));
            sb.Append(StringTable.GetString2(2142220) + pro_gid + StringTable.GetString2(2142271));
            sb.Append(StringTable.GetString2(2142386) + cust_join + StringTable.GetString2(195639));
            sb.Append(StringTable.GetString2(2139128) + beginDate + StringTable.GetString2(1573744) + endDate + StringTable.GetString2(3548));
            sb.Append(StringTable.GetString2(1388606) + pTypeId + StringTable.GetString2(1388647) + bTypeId + StringTable.GetString2(1388700));
            sb.Append(StringTable.GetString2(2033516) + kTypeId + StringTable.GetString2(2033561) + eTypeId + StringTable.GetString2(1469119));
            sb.Append(StringTable.GetString2(2142572));
            sb.Append(StringTable.GetString2(2417572));
            sb.Append(StringTable.GetString2(2274299) + strNotZero + StringTable.GetString2(2274310));
            #endregion

            // Only the first table of the Query result is returned; any further tables are
            // dropped.
            dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sb.ToString()).Tables[0];
            return dt;
        }

        public override DataTable GetStockARTotalReport(string DbName, string stypeid, string KTypeID_, string Loginid)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            return dt;
        }

        /// <summary>
        /// Builds the stock detail query from optional product, color, size and store filters plus
        /// the user's product and store rights, and returns the rows that sql_table fills in.
        /// </summary>
        public override DataTable GetStockMXReport(string DbName, string KTypeID_, string PTypeID_, string ColorID, string SizeID, int j, string LoginID, string PNum, string KNum, int NotZreo, string STypeID_)
        {
            // PNum and KNum are parameters here, so the by-ref results for those two go into them.
            // BNum, ANum, SNum and ENum refer to names declared outside this method.
            getUserPower(DbName, LoginID, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            string strWhere = "";
            #region 条件查询
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            string loginId = EscapeSql(LoginID);

            // Filters are appended one at a time, and a null or empty input adds nothing. PTypeID_
            // is also skipped when it equals this entry, which is the same entry checked against
            // LoginID below. When PTypeID_ is used, its escaped value is inserted twice.
            if (!string.IsNullOrEmpty(PTypeID_) && PTypeID_ != StringTable.GetString2(28461))
            {
                strWhere = strWhere + StringTable.GetString2(2274379) + EscapeSql(PTypeID_) + StringTable.GetString2(2274420) + EscapeSql(PTypeID_) + StringTable.GetString2(2274467);
            }

            if (!string.IsNullOrEmpty(ColorID))
            {
                strWhere = strWhere + StringTable.GetString2(2279021) + EscapeSql(ColorID) + StringTable.GetString2(3548);
            }
            if (!string.IsNullOrEmpty(SizeID))
            {
                strWhere = strWhere + StringTable.GetString2(2279054) + EscapeSql(SizeID) + StringTable.GetString2(3548);
            }
            if (!string.IsNullOrEmpty(KTypeID_))
            {
                strWhere = strWhere + StringTable.GetString2(2279085) + EscapeSql(KTypeID_) + StringTable.GetString2(470777);
            }
            string attribute = "";
            string Sizes = "";
            string Sizes1 = "";
            string attribute1 = "";
            // For this login, attribute and Sizes get fixed fragments while attribute1 and Sizes1
            // stay empty, so no loginId text is embedded.
            if (LoginID == StringTable.GetString2(28461))
            {
                attribute = StringTable.GetString2(195639);
                Sizes = StringTable.GetString2(3522);
            }
            else
            {
                // The rights work in pairs. A "0" value sets only attribute or Sizes and leaves
                // the matching attribute1 or Sizes1 empty. Any other value sets a different
                // fragment and also a second one that embeds loginId.
                if (PNum == "0")
                {
                    attribute = StringTable.GetString2(195639);
                }
                else
                {
                    attribute = StringTable.GetString2(2279134);
                    attribute1 = StringTable.GetString2(2274639) + loginId + StringTable.GetString2(4510);
                }
                if (KNum == "0")
                {
                    Sizes = StringTable.GetString2(5745);
                }
                else
                {
                    Sizes = StringTable.GetString2(2274674);
                    Sizes1 = StringTable.GetString2(2274799) + loginId + StringTable.GetString2(4510);
                }
            }

            string HLRate = "";
            // HLRate is appended as the very last piece, and only when NotZreo is 1.
            if (NotZreo == 1)
            {
                HLRate = StringTable.GetString2(2279257);
            }

            sb.Append(StringTable.GetString2(2279622));
            sb.Append(StringTable.GetString2(2422128));
            sb.Append(StringTable.GetString2(2280283));
            sb.Append(StringTable.GetString2(2276750));
            sb.Append(StringTable.GetString2(2277270));
            sb.Append(StringTable.GetString2(2280589) + attribute);
            sb.Append(StringTable.GetString2(2280622));
            sb.Append(StringTable.GetString2(2280830));
            sb.Append(StringTable.GetString2(2422750));
            sb.Append(StringTable.GetString2(2281224) + Sizes);
            // strWhere, Sizes1 and attribute1 are joined in this order into one piece, and each of
            // them may be empty.
            sb.Append(StringTable.GetString2(2281460) + strWhere + Sizes1 + attribute1);
            sb.Append(StringTable.GetString2(2281511));
            sb.Append(StringTable.GetString2(2281779) + HLRate);
            #endregion 
            System.Data.DataTable dt = new System.Data.DataTable();
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(sb.ToString(), dt);
        }
    }
}
