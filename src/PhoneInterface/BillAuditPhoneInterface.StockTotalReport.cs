/*
 * Builds a stock report table for one login by running three SQL queries against the database
 * named by DbName and merging their results. The first query supplies the report rows and is
 * filtered by the KTypeID_ value and by permission-dependent fragments. The second and third
 * queries each supply single values that are copied into every one of those rows, in columns added
 * when missing. The user's permission fields are loaded first because every filter choice below
 * reads them.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using DBUtility.DBManager;
using System.Data.SqlClient;
using Support;

namespace DBUtility.PhoneInterface
{
    partial class BillAuditPhoneInterface : BasePhoneInterface
    {
        /// <param name="DbName">数据源</param>
        /// <param name="Loginid">登录账号</param>
        /// <returns>DataTable</returns>
        public override DataTable GetStockARTotalReport(string DbName, string stypeid, string KTypeID_, string Loginid)
        {
            // Fills PNum, BNum, KNum, ANum, SNum and ENum by reference; the three permission
            // branches below compare KNum, PNum, ANum and BNum against the same string-table value
            // 13187.
            getUserPower(DbName, Loginid, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            StringBuilder strSql = new StringBuilder();
            // Doubling single quotes lets the login and stock type ids sit inside SQL string
            // literals when spliced into the query text; null inputs stay null.
            string loginSql = Loginid == null ? null : Loginid.Replace("'", "''");
            string kTypeSql = KTypeID_ == null ? null : KTypeID_.Replace("'", "''");


            string strL = "";
            string strLKucun = "";

            string n_Hkc = "";
            string n_Hksl = "";
            string n_Hjine = "";
            string n_Hkscb = "";
            // The first matching branch wins: a specific login id, then KNum, then PNum. For
            // example, if the login does not match but KNum equals string 13187, the second branch
            // is taken whatever PNum holds.
            if (Loginid == StringTable.GetString2(39039))
            {
                n_Hkc = StringTable.GetString2(1637607);
                n_Hksl = StringTable.GetString2(1637640);
                n_Hjine = StringTable.GetString2(1637675);
                n_Hkscb = StringTable.GetString2(1637708);
            }
            else if (KNum == StringTable.GetString2(13187))
            {
                n_Hkc = StringTable.GetString2(1637607);
                n_Hksl = StringTable.GetString2(1637640);
                n_Hjine = StringTable.GetString2(1637675);
                n_Hkscb = StringTable.GetString2(1637708);
            }
            else if (PNum == StringTable.GetString2(13187))
            {
                // This branch embeds the escaped login once in each of the four filter fragments.
                n_Hkc = StringTable.GetString2(1637745) + loginSql + StringTable.GetString2(150291);
                n_Hksl = StringTable.GetString2(1637891) + loginSql + StringTable.GetString2(1638039);
                n_Hjine = StringTable.GetString2(1638050) + loginSql + StringTable.GetString2(1638039);
                n_Hkscb = StringTable.GetString2(1638196) + loginSql + StringTable.GetString2(1638039);
            }
            else
            {
                // Here the escaped login is embedded twice in each fragment, between the same
                // surrounding pieces.
                n_Hkc = StringTable.GetString2(1712181) + loginSql + StringTable.GetString2(1395773) + loginSql + StringTable.GetString2(1638039);
                n_Hksl = StringTable.GetString2(1712417) + loginSql + StringTable.GetString2(1395773) + loginSql + StringTable.GetString2(1638039);
                n_Hjine = StringTable.GetString2(1712657) + loginSql + StringTable.GetString2(1395773) + loginSql + StringTable.GetString2(1638039);
                n_Hkscb = StringTable.GetString2(1712893) + loginSql + StringTable.GetString2(1395773) + loginSql + StringTable.GetString2(1638039);
            }

            strSql.Append(StringTable.GetString2(1713135));
            strSql.Append(StringTable.GetString2(1713240));
            // Each filter chosen above is wrapped with fixed fragments and the escaped kTypeSql,
            // in the order n_Hkc, n_Hksl, n_Hjine, n_Hkscb.
            strSql.Append(StringTable.GetString2(1713450) + n_Hkc + StringTable.GetString2(1713463) + kTypeSql + StringTable.GetString2(1713494));
            strSql.Append(StringTable.GetString2(1713632));
            strSql.Append(StringTable.GetString2(1713450) + n_Hksl + StringTable.GetString2(1713856) + kTypeSql + StringTable.GetString2(1713981));
            strSql.Append(StringTable.GetString2(1714088));
            strSql.Append(StringTable.GetString2(1714179));
            strSql.Append(StringTable.GetString2(1713450) + n_Hjine + StringTable.GetString2(1713856) + kTypeSql + StringTable.GetString2(1714403));
            strSql.Append(StringTable.GetString2(1714088));
            strSql.Append(StringTable.GetString2(1714545));
            strSql.Append(StringTable.GetString2(1713450) + n_Hkscb + StringTable.GetString2(1714769) + kTypeSql + StringTable.GetString2(1714890));
            strSql.Append(StringTable.GetString2(1715074));
            // Only the first result set is kept; its rows become the report rows returned at the
            // end.
            DataTable dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(strSql.ToString()).Tables[0];
            // The column is added only when the query did not already return it, so the per-row
            // writes further down find it.
            if (!dt.Columns.Contains(StringTable.GetString2(1495341)))
            {
                DataColumn dc = dt.Columns.Add(StringTable.GetString2(1495341), Type.GetType("System.String"));
            }




            strSql = new StringBuilder();

            string h_Hkc = "";
            string h_Hksl = "";

            // This permission choice uses ANum; when the login matches or ANum equals string
            // 13187, h_Hksl stays empty and only h_Hkc shapes the query, otherwise h_Hksl carries
            // the escaped login.
            if (Loginid == StringTable.GetString2(39039))
            {
                h_Hkc = StringTable.GetString2(1667738);
                h_Hksl = "";
            }
            else if (ANum == StringTable.GetString2(13187))
            {
                h_Hkc = StringTable.GetString2(1667738);
                h_Hksl = "";
            }
            else
            {
                h_Hkc = StringTable.GetString2(1715208);
                h_Hksl = StringTable.GetString2(1668037) + loginSql + StringTable.GetString2(4510);
            }

            string strType = StringTable.GetString2(401592);
            // The first cell of this lookup is compared against several string-table values below.
            DataTable dtType = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(strType).Tables[0];
            if (dtType.Rows.Count > 0)
            {
                // Every branch, including the case where the lookup returns no rows, appends the
                // same three fragments, so the second query text depends only on h_Hkc and h_Hksl.
                if (dtType.Rows[0][0].ToString() == "")
                {
                    strSql.Append(StringTable.GetString2(1668072));
                    strSql.Append(StringTable.GetString2(1670418));
                    strSql.Append(StringTable.GetString2(1391716) + h_Hkc + StringTable.GetString2(1715335) + h_Hksl + StringTable.GetString2(1668949));
                }
                else if (dtType.Rows[0][0].ToString() == StringTable.GetString2(401732))
                {
                    strSql.Append(StringTable.GetString2(1668072));
                    strSql.Append(StringTable.GetString2(1670418));
                    strSql.Append(StringTable.GetString2(1391716) + h_Hkc + StringTable.GetString2(1715335) + h_Hksl + StringTable.GetString2(1668949));
                }
                else if (dtType.Rows[0][0].ToString() == StringTable.GetString2(402204))
                {
                    strSql.Append(StringTable.GetString2(1668072));
                    strSql.Append(StringTable.GetString2(1670418));
                    strSql.Append(StringTable.GetString2(1391716) + h_Hkc + StringTable.GetString2(1715335) + h_Hksl + StringTable.GetString2(1668949));
                }
                else
                {
                    strSql.Append(StringTable.GetString2(1668072));
                    strSql.Append(StringTable.GetString2(1670418));
                    strSql.Append(StringTable.GetString2(1391716) + h_Hkc + StringTable.GetString2(1715335) + h_Hksl + StringTable.GetString2(1668949));
                }
            }
            else
            {
                strSql.Append(StringTable.GetString2(1668072));
                strSql.Append(StringTable.GetString2(1670418));
                strSql.Append(StringTable.GetString2(1391716) + h_Hkc + StringTable.GetString2(1715335) + h_Hksl + StringTable.GetString2(1668949));
            }
            DataTable dt2 = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(strSql.ToString()).Tables[0];

            // With no rows returned, the added column keeps no value in any report row.
            if (dt2.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // The same value from the second query's first row is written into every
                    // report row.
                    dr[StringTable.GetString2(1495341)] = dt2.Rows[0][StringTable.GetString2(1629693)].ToString();
                }
            }
            // Both columns filled from the third query are added beforehand when the first query
            // did not return them.
            if (!dt.Columns.Contains(StringTable.GetString2(1495917)))
            {
                DataColumn dc = dt.Columns.Add(StringTable.GetString2(1495917), Type.GetType("System.String"));
            }
            if (!dt.Columns.Contains(StringTable.GetString2(1495932)))
            {
                DataColumn dc = dt.Columns.Add(StringTable.GetString2(1495932), Type.GetType("System.String"));
            }

            // This choice uses a different string-table login id and BNum; a match on either keeps
            // the unfiltered fragments, otherwise the escaped login goes into both strL and
            // strLKucun.
            if (Loginid == StringTable.GetString2(28461))
            {
                strL = StringTable.GetString2(1389580);
                strLKucun = StringTable.GetString2(392340);
            }
            else if (BNum == StringTable.GetString2(13187))
            {
                strL = StringTable.GetString2(1389580);
                strLKucun = StringTable.GetString2(392340);
            }
            else
            {
                strL = StringTable.GetString2(1389599) + loginSql + StringTable.GetString2(3548);
                strLKucun = StringTable.GetString2(1567993) + loginSql + StringTable.GetString2(1389901);
            }

            strSql = new StringBuilder();
            strSql.Append(StringTable.GetString2(1642339));
            strSql.Append(StringTable.GetString2(1568311));
            strSql.Append(StringTable.GetString2(1715699));
            // strL and strLKucun are spliced into separate parts of the third query.
            strSql.Append(StringTable.GetString2(1394530) + strL + StringTable.GetString2(1569753));
            strSql.Append(StringTable.GetString2(1716035) + strLKucun + StringTable.GetString2(1570109));
            strSql.Append(StringTable.GetString2(1716267));
            strSql.Append(StringTable.GetString2(1716423));
            DataTable dt3 = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(strSql.ToString()).Tables[0];

            if (dt3.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // The first column's value comes from the third query's first row and the
                    // second column's from its second row, and both are copied into every report
                    // row.
                    dr[StringTable.GetString2(1495917)] = dt3.Rows[0][StringTable.GetString2(1495917)].ToString();
                    dr[StringTable.GetString2(1495932)] = dt3.Rows[1][StringTable.GetString2(1495932)].ToString();
                }
            }
            // The table holds the first query's rows plus the added columns, filled only where the
            // second and third queries returned rows.
            return dt;
        }
    }
}
