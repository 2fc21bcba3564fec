/*
 * Builds SQL text for image lookups, image deletion and a sale-price report by joining
 * string-table fragments with values passed through EscapeSqlValue. It then runs that text on the
 * helper that DBManager.SQLDBManger.getDbHelper returns for DbName, and each query method returns
 * Tables[0] of the result. The image detail methods share one pattern: a two-way choice of
 * fragment from a type argument, then prefix, fragment, a key-specific middle, the escaped key and
 * a suffix. The two sale-report methods first read one lookup row and take the first
 * comma-separated entry of one of its columns. That entry chooses between two query templates, and
 * in one case a second lookup supplies the table name formatted into the query.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;

namespace DBUtility.WEBEditionName
{
    public partial class SyraNixV81 : BaseWEBEditionName
    {
        public override DataTable GetImageByEmpDetail(string ETYPEID, string choosetype, string DbName)
        {
            string stype = "";
            // Any choosetype other than the 346124 string, null included, gets the 346210
            // fragment, since the static string.Equals is an ordinal, case-sensitive comparison
            // that returns false rather than throwing on null.
            if (string.Equals(choosetype, Support.StringTable.GetString2(346124)))
            {
                stype = Support.StringTable.GetString2(346135);
            }
            else
            {
                stype = Support.StringTable.GetString2(346210);
            }

            // Text is prefix, chosen fragment, the 353449 middle, escaped ETYPEID and the 354005
            // closing fragment; the two sibling methods differ only in the middle and closing
            // fragments.
            string sql = string.Concat(Support.StringTable.GetString2(353293),
                stype,
                Support.StringTable.GetString2(353449),
                EscapeSqlValue(ETYPEID),
                Support.StringTable.GetString2(354005)
                );
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
        }

        public override DataTable GetImageByTypeDetail(string TYPEID, string choosetype, string DbName)
        {
            string stype = "";
            if (string.Equals(choosetype, Support.StringTable.GetString2(346124)))
            {
                stype = Support.StringTable.GetString2(346135);
            }
            else
            {
                stype = Support.StringTable.GetString2(346210);
            }

            // Same shape as GetImageByEmpDetail, with the 354078 and 354646 fragments around the
            // escaped TYPEID.
            string sql = string.Concat(Support.StringTable.GetString2(353293),
                stype,
                Support.StringTable.GetString2(354078),
                EscapeSqlValue(TYPEID),
                Support.StringTable.GetString2(354646)
                );
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
        }

        public override DataTable GetImageByDateDetail(string Date, string choosetype, string DbName)
        {
            string stype = "";
            if (string.Equals(choosetype, Support.StringTable.GetString2(346124)))
            {
                stype = Support.StringTable.GetString2(346135);
            }
            else
            {
                stype = Support.StringTable.GetString2(346210);
            }

            // Date is inserted as the given string after escaping, with no parsing or format check
            // in this method.
            string sql = string.Concat(Support.StringTable.GetString2(353293),
                stype,
                Support.StringTable.GetString2(354717),
                EscapeSqlValue(Date),
                Support.StringTable.GetString2(355311)
                );
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
        }

        public override DataTable GetPhotoDetailDataUrl(string id, string dateType, string pagetype, string DbName)
        {
            string sql = string.Empty;
            // pagetype selects one of four templates, compared by exact string equality; inside
            // each branch dateType makes the same two-way fragment choice as choosetype in the
            // methods above.
            if (string.Equals(pagetype, Support.StringTable.GetString2(96625)))
            {
                string stype = "";
                if (string.Equals(dateType, Support.StringTable.GetString2(346124)))
                {
                    stype = Support.StringTable.GetString2(346135);
                }
                else
                {
                    stype = Support.StringTable.GetString2(346210);
                }
                sql = string.Concat(Support.StringTable.GetString2(346285),
                    stype,
                    Support.StringTable.GetString2(346419),
                    EscapeSqlValue(id),
                    Support.StringTable.GetString2(347119)
                    );
            }
            else if (string.Equals(pagetype, Support.StringTable.GetString2(355543)))
            {
                string stype = "";
                if (string.Equals(dateType, Support.StringTable.GetString2(346124)))
                {
                    stype = Support.StringTable.GetString2(346135);
                }
                else
                {
                    stype = Support.StringTable.GetString2(346210);
                }
                // This branch and the next share the 348661 prefix and differ only in the
                // fragments placed around id.
                sql = string.Concat(Support.StringTable.GetString2(348661),
                    stype,
                    Support.StringTable.GetString2(348817),
                    EscapeSqlValue(id),
                    Support.StringTable.GetString2(349397)
                    );
            }
            else if (string.Equals(pagetype, Support.StringTable.GetString2(355564)))
            {
                string stype = "";
                if (string.Equals(dateType, Support.StringTable.GetString2(346124)))
                {
                    stype = Support.StringTable.GetString2(346135);
                }
                else
                {
                    stype = Support.StringTable.GetString2(346210);
                }
                sql = string.Concat(Support.StringTable.GetString2(348661),
                    stype,
                    Support.StringTable.GetString2(349852),
                    EscapeSqlValue(id),
                    Support.StringTable.GetString2(350442)
                    );
            }
            else if (string.Equals(pagetype, Support.StringTable.GetString2(355583)))
            {
                string stype = "";
                if (string.Equals(dateType, Support.StringTable.GetString2(346124)))
                {
                    stype = Support.StringTable.GetString2(346135);
                }
                else
                {
                    stype = Support.StringTable.GetString2(346210);
                }
                sql = string.Concat(Support.StringTable.GetString2(351098),
                    stype,
                    Support.StringTable.GetString2(351252),
                    EscapeSqlValue(id),
                    Support.StringTable.GetString2(351936)
                    );
            }

            // When pagetype matches none of the four strings, sql is still empty here and is
            // passed to Query unchanged.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
        }

        public override DataTable RefreshImage(string DbName)
        {
            // Fixed query text with no parameters; DbName only selects the helper.
            string sql = Support.StringTable.GetString2(355602);
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
        }

        public override int DeleteImage(string typeid, string num, string DbName)
        {
            // num and typeid are both optional; each non-empty one appends its own condition,
            // num's first, and each escaped value is followed by the 75 fragment.
            string pagecond = string.Empty;
            if (!string.IsNullOrEmpty(num))
                pagecond = string.Concat(Support.StringTable.GetString2(355828), EscapeSqlValue(num), Support.StringTable.GetString2(75));
            if (!string.IsNullOrEmpty(typeid))
                pagecond = string.Concat(pagecond, Support.StringTable.GetString2(355849), EscapeSqlValue(typeid), Support.StringTable.GetString2(75));

            // With both arguments null or empty, the statement is the 355888 prefix alone with no
            // added condition; the result is whatever count ExcueNoQuery returns.
            string sql = string.Concat(Support.StringTable.GetString2(355888), pagecond);
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sql);
        }

        public override bool isHighModle(string DbName)
        {
            string sql = Support.StringTable.GetString2(356007);

            DataTable dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            // A null table or one with no rows gives false; otherwise only the first row's 356128
            // column is read and compared to the 356149 string by exact, case-sensitive equality.
            if (dt != null && dt.Rows.Count > 0)
            {

                if (dt.Rows[0][Support.StringTable.GetString2(356128)].ToString().Equals(Support.StringTable.GetString2(356149)))
                    return true;
                return false;
            }
            else
            {
                return false;
            }
        }

        public override DataTable GetSaleReportPriceList(string stardate, string enddate, string userid, string btypeId, int pagesize, int page, ref int count, string DbName)
        {
            StringBuilder viewQuery = new StringBuilder();
            viewQuery.Append(Support.StringTable.GetString2(356152));
            // sqltoname runs the 356152 probe with argument 0; unless its result equals the 13187
            // string, the four appended fragments are joined with nothing between them and run as
            // one ExecuteSql batch before the report query.
            string detectViewAuth = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sqltoname(viewQuery.ToString(), 0);
            if (!string.Equals(detectViewAuth, Support.StringTable.GetString2(13187)))
            {
                StringBuilder st = new StringBuilder();
                st.Append(Support.StringTable.GetString2(356288));
                st.Append(Support.StringTable.GetString2(356365));
                st.Append(Support.StringTable.GetString2(356442));
                st.Append(Support.StringTable.GetString2(356507));
                DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(st.ToString());
            }

            // Lookup row whose 28132 column holds a comma-separated list, of which only the first
            // entry is used. With no rows, both conditions stay empty, no report query runs and
            // this lookup table itself is returned.
            string sql = Support.StringTable.GetString2(356560);
            DataTable dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            string tbname = string.Empty;
            string dateCond = string.Empty;
            string listCond = string.Empty;
            if (dt.Rows.Count > 0)
            {
                string tables = dt.Rows[0][Support.StringTable.GetString2(28132)].ToString();
                char[] separators = new char[1];
                separators[0] = ',';
                // Split on ',' returns the whole string when there is no comma, so tbname is then
                // the full column value.
                tbname = tables.Split(separators)[0];
                // dateCond and listCond receive the same date and btypeId conditions; only
                // listCond gets the userid condition, so the user filter reaches just the template
                // slot and the count query that take listCond.
                if (!string.IsNullOrEmpty(stardate))
                {
                    dateCond = string.Concat(Support.StringTable.GetString2(773333), EscapeSqlValue(stardate), Support.StringTable.GetString2(75));
                    listCond = string.Concat(Support.StringTable.GetString2(773333), EscapeSqlValue(stardate), Support.StringTable.GetString2(75));
                }
                if (!string.IsNullOrEmpty(enddate))
                {
                    dateCond = string.Concat(dateCond, Support.StringTable.GetString2(773416), EscapeSqlValue(enddate), Support.StringTable.GetString2(75));
                    listCond = string.Concat(listCond, Support.StringTable.GetString2(773416), EscapeSqlValue(enddate), Support.StringTable.GetString2(75));
                }
                if (!string.IsNullOrEmpty(userid))
                {
                    listCond = string.Concat(listCond, Support.StringTable.GetString2(356900), EscapeSqlValue(userid), Support.StringTable.GetString2(75));
                }
                if (!string.IsNullOrEmpty(btypeId))
                {
                    dateCond = string.Concat(dateCond, Support.StringTable.GetString2(356937), EscapeSqlValue(btypeId), Support.StringTable.GetString2(75));
                    listCond = string.Concat(listCond, Support.StringTable.GetString2(356937), EscapeSqlValue(btypeId), Support.StringTable.GetString2(75));
                }
                if (tbname.Equals(Support.StringTable.GetString2(13187)) || dt.Rows[0][Support.StringTable.GetString2(28132)].ToString().Contains(Support.StringTable.GetString2(356974)))
                {
                    // page is used as a zero-based row offset, not a page index: page 20 with
                    // pagesize 10 gives bounds 21 and 30. This template takes dateCond as {0} and
                    // listCond as {1}.
                    sql = string.Format(Support.StringTable.GetString2(773499), dateCond, listCond, page + 1, page + pagesize);
                }
                else
                {
                    // The second lookup supplies the table name formatted into slot {0}, which
                    // moves the conditions and bounds to slots {1} through {4}. If it returns no
                    // rows, sql still holds the lookup text, so the final Query reruns that lookup
                    // and returns its rows.
                    sql = Support.StringTable.GetString2(365205);
                    dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
                    string otherTable = string.Empty;
                    if (dt.Rows.Count > 0)
                    {
                        string otherTables = dt.Rows[0][Support.StringTable.GetString2(28132)].ToString();
                        char[] otherSeparators = new char[1];
                        otherSeparators[0] = ',';
                        otherTable = otherTables.Split(otherSeparators)[0];
                        sql = string.Format(Support.StringTable.GetString2(791795), otherTable, dateCond, listCond, page + 1, page + pagesize);
                    }
                }
                dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            }

            // count is the number of rows the count query returns, not a value read from a column;
            // it always uses listCond, which is empty when the first lookup had no rows.
            string GetDataCount = string.Format(Support.StringTable.GetString2(807767), listCond);
            DataTable CountT = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(GetDataCount).Tables[0];
            count = CountT.Rows.Count;
            return dt;
        }

        public override DataTable GetSaleReportPriceDetail(string billid, string DbName)
        {
            // Same table choice as GetSaleReportPriceList, keyed by billid alone: template 808835
            // when the first entry equals the 13187 string or the column contains the 356974
            // string, otherwise template 825689 with the name taken from the second lookup.
            string sql = Support.StringTable.GetString2(356560);
            DataTable dt = new DataTable();
            dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            string str = string.Empty;
            if (dt.Rows.Count > 0)
            {
                string aa = dt.Rows[0][Support.StringTable.GetString2(28132)].ToString();
                char[] dd = new char[1];
                dd[0] = ',';
                str = aa.Split(dd)[0];
                if (str.Equals(Support.StringTable.GetString2(13187)) || dt.Rows[0][Support.StringTable.GetString2(28132)].ToString().Contains(Support.StringTable.GetString2(356974)))
                {
                    sql = string.Format(Support.StringTable.GetString2(808835), EscapeSqlValue(billid));
                }
                else
                {
                    sql = Support.StringTable.GetString2(365205);
                    dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
                    string tbname = string.Empty;
                    if (dt.Rows.Count > 0)
                    {
                        string bb = dt.Rows[0][Support.StringTable.GetString2(28132)].ToString();
                        char[] ee = new char[1];
                        ee[0] = ',';
                        tbname = bb.Split(ee)[0];
                        sql = string.Format(Support.StringTable.GetString2(825689), tbname, EscapeSqlValue(billid));
                    }
                }
                // When the first lookup is empty no detail query runs and that empty table is
                // returned; when the second lookup is empty its own text is run again here.
                dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            }
            return dt;
        }
        public override bool IsCheckReport(string billid, string DbName)
        {
            string sql = string.Concat(Support.StringTable.GetString2(387548), EscapeSqlValue(billid), Support.StringTable.GetString2(387637));
            // Any count above zero from ExcueNoQuery maps to true; zero or a negative count gives
            // false.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sql) > 0 ? true : false;
        }

        /// <summary>
        /// Field-only holder in which each of the eight values is a plain string, with no parsing,
        /// defaults or validation.
        /// </summary>
        private sealed class SettingsRecord
        {
            public string DefaultStock;
            public string UsePriceTrack;
            public string IfNewDataUpdate;
            public string DefaultPriceWay;
            public string Defaultpriceset;
            public string UserPower;
            public string StockStandards;
            public string IsDefaultPrice;
        }
    }
}
