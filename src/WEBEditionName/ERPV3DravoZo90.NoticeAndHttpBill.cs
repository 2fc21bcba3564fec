/*
 * Each method builds SQL text from StringTable.GetString2 fragments, passing its string arguments
 * through EscapeSql. It runs that text on the helper SQLDBManger.getDbHelper returns for the given
 * database name. It returns an affected-row count, a bool derived from one, or Tables[0] of a
 * query. These methods read no fields, and each call fetches the helper again.
 * CreateHttpPromoPtype is a check-then-create step: GetHttpPtype and SavePromoHttpPtpype run it
 * first, and SaveAddHttpBill and SaveUpdateHttpBill end with ClearHttpPromoPtype. Paged readers
 * assign the total through ref count before the page query runs.
 */
using System;
using System.Data;
using System.Text;
using DBUtility.DBManager;
using Support;

namespace DBUtility.WEBEditionName
{
    public partial class ERPV3DravoZo90 : BaseWEBEditionName
    {
        /// <summary>
        /// Picks one of three layouts. When imageBytes and delimage are both non-empty, the image
        /// is left out and the timestamp follows fragment 327192. When imageBytes is set and
        /// delimage is empty, the timestamp (fragment 327282) comes before the image (fragment
        /// 327313). When imageBytes is empty, the image fragment comes before the timestamp. Every
        /// layout starts with the loginid, date, title and content slots, ends with noticeid and
        /// fragment 75, and returns the affected-row count.
        /// </summary>
        public override int UpdateNotice(string delimage, string noticeid, string title, string begindate, string enddate, string content, string loginid, string imageBytes, string DBName)
        {
            StringBuilder sql = new StringBuilder();
            if (!string.IsNullOrEmpty(imageBytes))
            {
                if (!string.IsNullOrEmpty(delimage))
                {
                    sql.Append(string.Concat(new string[]
                    {
                        StringTable.GetString2(326987), EscapeSql(loginid),
                        StringTable.GetString2(327076), EscapeSql(begindate),
                        StringTable.GetString2(327103), EscapeSql(enddate),
                        StringTable.GetString2(327126), EscapeSql(title),
                        StringTable.GetString2(327157), EscapeSql(content),
                        StringTable.GetString2(327192), DateTime.Now.ToString(StringTable.GetString2(21939)),
                        StringTable.GetString2(327245), EscapeSql(noticeid),
                        StringTable.GetString2(75)
                    }));
                    return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql.ToString());
                }
                else
                {
                    sql.Append(string.Concat(new string[]
                    {
                        StringTable.GetString2(326987), EscapeSql(loginid),
                        StringTable.GetString2(327076), EscapeSql(begindate),
                        StringTable.GetString2(327103), EscapeSql(enddate),
                        StringTable.GetString2(327126), EscapeSql(title),
                        StringTable.GetString2(327157), EscapeSql(content),
                        StringTable.GetString2(327282), DateTime.Now.ToString(StringTable.GetString2(21939)),
                        StringTable.GetString2(327313), EscapeSql(imageBytes),
                        StringTable.GetString2(327245), EscapeSql(noticeid),
                        StringTable.GetString2(75)
                    }));
                    return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql.ToString());
                }
            }
            else
            {
                sql.Append(string.Concat(new string[]
                {
                    StringTable.GetString2(326987), EscapeSql(loginid),
                    StringTable.GetString2(327076), EscapeSql(begindate),
                    StringTable.GetString2(327103), EscapeSql(enddate),
                    StringTable.GetString2(327126), EscapeSql(title),
                    StringTable.GetString2(327157), EscapeSql(content),
                    StringTable.GetString2(327313), EscapeSql(imageBytes),
                    StringTable.GetString2(327282), DateTime.Now.ToString(StringTable.GetString2(21939)),
                    StringTable.GetString2(327245), EscapeSql(noticeid),
                    StringTable.GetString2(75)
                }));
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql.ToString());
            }
        }

        /// <summary>
        /// Uses the same fragments as UpdateNotice's empty-image branch, minus the image slot, so
        /// every call refreshes the timestamp through fragment 327282.
        /// </summary>
        public override int UpdateNoticeWithNoImage(string noticeid, string title, string begindate, string enddate, string content, string loginid, string DBName)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append(string.Concat(new string[]
            {
                StringTable.GetString2(326987), EscapeSql(loginid),
                StringTable.GetString2(327076), EscapeSql(begindate),
                StringTable.GetString2(327103), EscapeSql(enddate),
                StringTable.GetString2(327126), EscapeSql(title),
                StringTable.GetString2(327157), EscapeSql(content),
                StringTable.GetString2(327282), DateTime.Now.ToString(StringTable.GetString2(21939)),
                StringTable.GetString2(327245), EscapeSql(noticeid),
                StringTable.GetString2(75)
            }));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql.ToString());
        }

        public override DataTable GetNoticeById(string noticeid, string DBName)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append(StringTable.GetString2(327332) + EscapeSql(noticeid) + StringTable.GetString2(75));
            return SQLDBManger.getDbHelper(DBName).Query(sql.ToString()).Tables[0];
        }

        public override int DelNotice(string noticeid, string DBName)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append(StringTable.GetString2(327439) + EscapeSql(noticeid) + StringTable.GetString2(75));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql.ToString());
        }

        public override DataTable GetInOutImg(string loginID, string aQDate, string aFlag, string DBName)
        {
            // Template 614891 gets loginID, aFlag, aQDate in slots 0, 1 and 2, which is not the
            // parameter order, so swapping them changes which value fills each placeholder.
            string sql = string.Format(StringTable.GetString2(614891), EscapeSql(loginID), EscapeSql(aFlag), EscapeSql(aQDate));
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// Multiplies (byte + 1) over all 16 GUID bytes, so no factor is zero. It then subtracts
        /// the current tick count and formats the result with template 152166. For example, bytes
        /// 0, 3 and 255 take the product 1 → 1 → 4 → 1024. In the default unchecked context the
        /// long wraps on overflow instead of throwing, and the result can be negative.
        /// </summary>
        public string CreateNewID()
        {
            long product = 1L;
            byte[] bytes = Guid.NewGuid().ToByteArray();
            for (int i = 0; i < bytes.Length; i++)
            {
                product *= bytes[i] + 1;
            }
            return string.Format(StringTable.GetString2(152166), product - DateTime.Now.Ticks);
        }

        /// <summary>
        /// True only when at least one row is affected; an id matching nothing gives false, not an
        /// exception.
        /// </summary>
        public override bool delHttpBill(string billid, string DBName)
        {
            string sql = string.Format(StringTable.GetString2(329288), EscapeSql(billid));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }

        /// <summary>
        /// Each non-empty filter appends its escaped fragment to where, in the order btypeid, date,
        /// endate. When all three are empty, where stays "".
        /// </summary>
        public override DataTable GetHttpBillindex(string btypeid, string date, string endate, int pageSize, int page, ref int count, string DBName)
        {
            string where = string.Empty;
            if (!string.IsNullOrEmpty(btypeid))
            {
                where += string.Format(StringTable.GetString2(329648), EscapeSql(btypeid));
            }
            if (!string.IsNullOrEmpty(date))
            {
                where += string.Format(StringTable.GetString2(329687), EscapeSql(date));
            }
            if (!string.IsNullOrEmpty(endate))
            {
                where += string.Format(StringTable.GetString2(329766), EscapeSql(endate));
            }
            // Slots 0 and 1 get page + 1 and page + pageSize: page 0 with pageSize 10 gives 1 and
            // 10, and page 20 gives 21 and 30.
            string sql = string.Format(StringTable.GetString2(329843), page + 1, page + pageSize, where);
            string countSql = string.Format(StringTable.GetString2(331269), where);
            // The count query uses the same where text and runs first, so count is already
            // assigned if the page query throws.
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(countSql);
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// btypeid is a ';'-separated list of entries shaped id,rest; "12,A;15,B" yields ids 12 and
        /// 15. An entry without a comma, including the empty one a trailing ';' produces, makes
        /// IndexOf return -1 and Substring throw ArgumentOutOfRangeException, uncaught here.
        /// </summary>
        public override bool CopyHttpbill(string btypeid, string billNid, string DBName)
        {
            string[] types = btypeid.Split(';');
            string filter = string.Empty;
            for (int o = 0; o < types.Length; o++)
            {
                string id = types[o].Substring(0, types[o].IndexOf(','));
                // An id equal to entry 28461 adds fragment 61683 formatted with 0 at any position.
                // Otherwise the first entry uses fragment 252350 and every later one uses 252427.
                if (id == StringTable.GetString2(28461))
                {
                    filter += string.Format(StringTable.GetString2(61683), 0);
                }
                else if (o == 0)
                {
                    filter += string.Format(StringTable.GetString2(252350), EscapeSql(id));
                }
                else
                {
                    filter += string.Format(StringTable.GetString2(252427), EscapeSql(id));
                }
            }
            string sql = string.Format(StringTable.GetString2(331415), filter);
            DataTable table = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            if (table != null && table.Rows.Count > 0)
            {
                // Each returned row gets its own insert built from billNid, the row's 29300
                // column, the current time and a fresh CreateNewID value. Each insert runs as a
                // separate ExcueNoQuery call whose count is ignored.
                foreach (DataRow row in table.Rows)
                {
                    string insert = string.Format(StringTable.GetString2(331484), EscapeSql(billNid), row[StringTable.GetString2(29300)], DateTime.Now, CreateNewID());
                    SQLDBManger.getDbHelper(DBName).ExcueNoQuery(insert);
                }
            }
            // Reached whenever nothing throws, even when the query returned no rows and nothing
            // was inserted.
            return true;
        }

        /// <summary>
        /// Returns early when the first cell of check query 332978 reads as entry 13187. Otherwise
        /// it appends nine fragments with no separator and executes them as one batch. Both paths
        /// return true, whatever the affected-row count; a null first cell throws
        /// NullReferenceException at ToString.
        /// </summary>
        public override bool CreateHttpPromoPtype(string DBName)
        {
            string checkSql = StringTable.GetString2(332978);
            string exists = SQLDBManger.getDbHelper(DBName).GetFirstCell(checkSql).ToString();
            if (exists == StringTable.GetString2(13187))
            {
                return true;
            }
            StringBuilder sql = new StringBuilder();
            sql.Append(StringTable.GetString2(333097));
            sql.Append(StringTable.GetString2(240024));
            sql.Append(StringTable.GetString2(240111));
            sql.Append(StringTable.GetString2(333162));
            sql.Append(StringTable.GetString2(333249));
            sql.Append(StringTable.GetString2(255122));
            sql.Append(StringTable.GetString2(333330));
            sql.Append(StringTable.GetString2(254954));
            sql.Append(StringTable.GetString2(255199));
            SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql.ToString());
            return true;
        }

        /// <summary>
        /// Parses ptypeId the same way CopyHttpbill parses its list. It puts the filter and billNid
        /// into template 333415, wraps that text in template 333669 and executes it once. Any
        /// exception, such as a comma-less entry or a null ptypeId, becomes false; the affected-row
        /// count is not checked.
        /// </summary>
        public override bool SaveHttpPtype(string ptypeId, string billNid, string DBName)
        {
            try
            {
                string[] types = ptypeId.Split(';');
                string filter = string.Empty;
                for (int o = 0; o < types.Length; o++)
                {
                    string id = types[o].Substring(0, types[o].IndexOf(','));
                    if (id == StringTable.GetString2(28461))
                    {
                        filter += string.Format(StringTable.GetString2(61683), 0);
                    }
                    else if (o == 0)
                    {
                        filter += string.Format(StringTable.GetString2(252350), EscapeSql(id));
                    }
                    else
                    {
                        filter += string.Format(StringTable.GetString2(252427), EscapeSql(id));
                    }
                }
                string select = string.Format(StringTable.GetString2(333415), filter, EscapeSql(billNid));
                string sql = string.Format(StringTable.GetString2(333669), select);
                SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// CreateHttpPromoPtype runs before and after the optional save, and an empty btypeid skips
        /// the save. If SaveHttpPtype fails, a new empty DataTable is returned and count keeps its
        /// incoming value. Paging uses the page + 1 and page + pagesize bounds, and count comes
        /// from query 334767 before the page query.
        /// </summary>
        public override DataTable GetHttpPtype(string btypeid, string billNid, int pagesize, int page, ref int count, string DBName)
        {
            CreateHttpPromoPtype(DBName);
            if (!string.IsNullOrEmpty(btypeid))
            {
                if (!SaveHttpPtype(btypeid, billNid, DBName))
                {
                    return new DataTable();
                }
            }
            CreateHttpPromoPtype(DBName);
            string sql = string.Format(StringTable.GetString2(333847), page + 1, page + pagesize, EscapeSql(billNid));
            string countSql = string.Format(StringTable.GetString2(334767), EscapeSql(billNid));
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(countSql);
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// qty fills slot 0 and price slot 1, the reverse of the parameter order.
        /// </summary>
        public override bool SethttpPricQty(string price, string qty, string billNid, string DBName)
        {
            string sql = string.Format(StringTable.GetString2(335343), EscapeSql(qty), EscapeSql(price), EscapeSql(billNid));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }

        public override bool SetPriceOrQtyOrComment(string value, string field, string tyepid, string DBName)
        {
            // field goes through SqlColumnName rather than EscapeSql, unlike value and tyepid.
            string sql = string.Format(StringTable.GetString2(335493), SqlColumnName(field), EscapeSql(value), EscapeSql(tyepid));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }

        public override bool BoolHttpBillBtype(string billnumberId, string DBName)
        {
            string sql = string.Format(StringTable.GetString2(335604), EscapeSql(billnumberId));
            // A null first cell converts to 0 and yields false; any value above zero yields true.
            return Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(sql)) > 0;
        }

        /// <summary>
        /// Runs three steps and stops at the first one that affects no rows. First is insert
        /// template 336246, with the six escaped arguments followed by DateTime.Now. Next is detail
        /// statement 336620, with the time first. Last is ClearHttpPromoPtype, whose result is
        /// returned, so a clear affecting no rows gives false after the first two steps have
        /// already written.
        /// </summary>
        public override bool SaveAddHttpBill(string billnumberId, string httpBillName, string btypeid, string staDate, string endDate, string LoginID, string DBName)
        {
            string sql = string.Format(StringTable.GetString2(336246), EscapeSql(billnumberId), EscapeSql(httpBillName), EscapeSql(btypeid), EscapeSql(staDate), EscapeSql(endDate), EscapeSql(LoginID), DateTime.Now);
            if (SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0)
            {
                string detailSql = string.Format(StringTable.GetString2(336620), DateTime.Now, EscapeSql(billnumberId));
                if (SQLDBManger.getDbHelper(DBName).ExcueNoQuery(detailSql) > 0)
                {
                    return ClearHttpPromoPtype(DBName);
                }
            }
            return false;
        }

        /// <summary>
        /// Same chain as SaveAddHttpBill, starting with template 337498, which takes no timestamp.
        /// Between that and detail statement 336620, delete 337888 runs and its count is ignored,
        /// so the chain continues even when it removes nothing.
        /// </summary>
        public override bool SaveUpdateHttpBill(string billnumberId, string httpBillName, string btypeid, string staDate, string endDate, string LoginID, string DBName)
        {
            string sql = string.Format(StringTable.GetString2(337498), EscapeSql(billnumberId), EscapeSql(httpBillName), EscapeSql(btypeid), EscapeSql(staDate), EscapeSql(endDate), EscapeSql(LoginID));
            if (SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0)
            {
                string deleteSql = string.Format(StringTable.GetString2(337888), EscapeSql(billnumberId));
                SQLDBManger.getDbHelper(DBName).ExcueNoQuery(deleteSql);
                string detailSql = string.Format(StringTable.GetString2(336620), DateTime.Now, EscapeSql(billnumberId));
                if (SQLDBManger.getDbHelper(DBName).ExcueNoQuery(detailSql) > 0)
                {
                    return ClearHttpPromoPtype(DBName);
                }
            }
            return false;
        }

        public override bool SavePromoHttpPtpype(string billNid, string DBName)
        {
            // Runs the same check-then-create step as GetHttpPtype before statement 616631.
            CreateHttpPromoPtype(DBName);
            string sql = string.Format(StringTable.GetString2(616631), EscapeSql(billNid));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }

        public override bool DelHttpPtype(string typeid, string billnid, string DBName)
        {
            string sql = string.Format(StringTable.GetString2(338947), EscapeSql(billnid), EscapeSql(typeid));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }

        public override bool ClearHttpPromoPtype(string DBName)
        {
            // Formatting with an empty argument array still parses the template: doubled braces
            // collapse to single ones, and any numbered placeholder would throw FormatException.
            string sql = string.Format(StringTable.GetString2(339077), new object[0]);
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }

        /// <summary>
        /// Conditions are appended in the order staDate, endDate, btypeid, each closed by fragment
        /// 3548, and empty dates are left out. An empty btypeid returns false before any SQL runs.
        /// </summary>
        public override bool IntoHttpBill(string staDate, string endDate, string btypeid, string billNid, string DBName)
        {
            string where = string.Empty;
            if (!string.IsNullOrEmpty(staDate))
            {
                where = where + StringTable.GetString2(617581) + EscapeSql(staDate) + StringTable.GetString2(3548);
            }
            if (!string.IsNullOrEmpty(endDate))
            {
                where = where + StringTable.GetString2(339518) + EscapeSql(endDate) + StringTable.GetString2(3548);
            }
            if (!string.IsNullOrEmpty(btypeid))
            {
                where = where + StringTable.GetString2(339607) + EscapeSql(btypeid) + StringTable.GetString2(3548);
            }
            else
            {
                return false;
            }
            // staDate also fills slot 2 on its own, escaped, even when it was empty and left out
            // of where.
            string sql = string.Format(StringTable.GetString2(617668), EscapeSql(billNid), where, EscapeSql(staDate));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }

        public override bool IsHaveDealersData(string DbName)
        {
            string sql = StringTable.GetString2(341964);
            DataTable table = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            // True when query 341964 returns at least one row in its first table.
            return table.Rows.Count > 0;
        }
    }
}
