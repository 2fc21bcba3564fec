/*
 * Builds SQL text for sales reports and bill splitting by joining fragments fetched from
 * StringTable by numeric key with caller values passed through SqlText, then runs it through the
 * DBManager helper for the named database. GetSaleDetailReport first lets getUserPower rewrite the
 * permission values and then picks filter fragments from them. GetSaleInfo instead passes a
 * parameter dictionary to sql_table_erp. GetSaleTotalReport repeats date-bounded fragments.
 * GetSplit normalises the bill index type, queries, and may blank the result based on a flag in
 * the first row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;

using Aspose.Cells;
using DBUtility;
using DBUtility.DBManager;
using Support;


namespace DBUtility.PhoneInterface
{
    internal partial class BillAuditPhoneInterface : BasePhoneInterface
    {
        public override System.Data.DataTable GetSaleDetailReport(string DbName, string SortID, string STypeID_, string BeginDate, string EndDate, string KTypeID_, string PTypeID_, string ETypeID, string BTypeID_, string UserId, string PNum, string BNum, string ENum, int NotZreo)
        {

            // getUserPower can overwrite PNum, BNum and ENum by ref, as well as KNum, ANum and
            // SNum, which are not parameters here. The branches below therefore test the updated
            // values. It runs before UserId is passed through SqlText, so it receives the raw
            // UserId.
            getUserPower(DbName, UserId, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            UserId = SqlText(UserId);
            DataTable dt = new DataTable();
            StringBuilder strSql = new StringBuilder();
            string btypesql = "";
            string filterBtype = "";
            string filterKtype = "";

            string filterbatch = string.Empty;

            // For this particular UserId, both batch fragments are used and every permission check
            // is skipped. btypesql and filterKtype then stay empty.
            if (UserId == StringTable.GetString2(39039))
            {
                filterbatch = StringTable.GetString2(1670778) + StringTable.GetString2(1670951);
            }
            else
            {

                // Each permission value is compared with the same lookup string and picks either a
                // fixed fragment or one that embeds UserId. For example, if PNum matches and BNum
                // does not, filterbatch becomes the fixed first fragment followed by the
                // UserId-bearing second fragment, in that order.
                if (PNum == StringTable.GetString2(13187))
                {
                    filterbatch = filterbatch + StringTable.GetString2(1670778);
                }
                else
                {
                    filterbatch = filterbatch + StringTable.GetString2(1670799) + UserId + StringTable.GetString2(75);
                }


                if (BNum == StringTable.GetString2(13187))
                {
                    filterbatch = filterbatch + StringTable.GetString2(1670951);

                }
                else
                {
                    filterbatch = filterbatch + StringTable.GetString2(1670972) + UserId + StringTable.GetString2(3548);
                }

                // When ENum matches, no extra join text or filter is added. Otherwise btypesql
                // gets a fragment and filterKtype gets a fragment wrapping UserId, and the two are
                // spliced into different places in the query.
                if (ENum == StringTable.GetString2(13187))
                {
                    btypesql = "";

                }
                else
                {
                    btypesql = StringTable.GetString2(1698356);
                    filterKtype = StringTable.GetString2(1477748) + UserId + StringTable.GetString2(4510);
                }
            }

            // The appends below must keep their order, because each dynamic piece sits between
            // specific lookup strings. Moving one would change the resulting SQL text.
            strSql.Append(StringTable.GetString2(1698475));
            strSql.Append(StringTable.GetString2(1671326));
            strSql.Append(StringTable.GetString2(1698731));
            strSql.Append(StringTable.GetString2(1386536));
            strSql.Append(StringTable.GetString2(1698889));
            strSql.Append(StringTable.GetString2(1707516));
            strSql.Append(StringTable.GetString2(1699723) + btypesql + StringTable.GetString2(1707944) + filterbatch + StringTable.GetString2(1672011) + filterKtype);
            strSql.Append(StringTable.GetString2(1672203) + SqlText(BeginDate) + StringTable.GetString2(1573744) + SqlText(EndDate) + StringTable.GetString2(151433));
            // The type filters go in this order: product, B-type, K-type, then ETypeID. Each one
            // is passed through SqlText and placed between its own lookup strings.
            strSql.Append(StringTable.GetString2(1388606) + SqlText(PTypeID_) + StringTable.GetString2(1672423) + SqlText(BTypeID_) + StringTable.GetString2(1672472) + SqlText(KTypeID_) + StringTable.GetString2(1477096) + SqlText(ETypeID) + StringTable.GetString2(1388700) + filterBtype + StringTable.GetString2(1707969));
            return DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }

        public override DataTable GetSaleInfo(string DbName, string StypeId, string Cmode, string Operatorid)
        {
            DataTable dt = new DataTable();

            Dictionary<string, object> ht = new Dictionary<string, object>();

            string datetime = string.Empty;
            // The timestamp is formatted once and stored under two keys, so both parameters always
            // carry the same value.
            datetime = DateTime.Now.ToString(StringTable.GetString2(95115));

            ht[StringTable.GetString2(1617543)] = Cmode;
            ht[StringTable.GetString2(1617554)] = datetime;
            ht[StringTable.GetString2(1489967)] = datetime;

            // The named command runs with the dictionary as parameters. DataTable.Copy then
            // returns a separate table holding the same schema and rows.
            return DBManager.SQLDBManger.getDbHelper(DbName).sql_table_erp(StringTable.GetString2(1617573), dt, ht).Copy();
        }

        public override DataTable GetSaleTotalReport(string DbName, string stypeid, string BeginDate, string EndDate)
        {
            DataTable dt = new DataTable();
            StringBuilder strSql = new StringBuilder();

            // Both dates are passed through SqlText once here and then reused in every
            // date-bounded fragment below.
            BeginDate = SqlText(BeginDate);
            EndDate = SqlText(EndDate);
            strSql.Append(StringTable.GetString2(1490075));
            strSql.Append(StringTable.GetString2(1708018));

            strSql.Append(StringTable.GetString2(1708158));
            strSql.Append(StringTable.GetString2(1708324));

            strSql.Append(StringTable.GetString2(1708464));
            strSql.Append(StringTable.GetString2(1708634));

            strSql.Append(StringTable.GetString2(1708822));
            strSql.Append(StringTable.GetString2(1709108));
            // Each date-bounded block has the same shape: an opening string, BeginDate, a shared
            // separator string, EndDate, and a shared closing string. The blocks differ only in
            // their opening strings.
            strSql.Append(StringTable.GetString2(1709340) + BeginDate + StringTable.GetString2(1709429) + EndDate + StringTable.GetString2(4510));

            strSql.Append(StringTable.GetString2(1709456));
            strSql.Append(StringTable.GetString2(1709519));
            strSql.Append(StringTable.GetString2(1709618) + BeginDate + StringTable.GetString2(1709429) + EndDate + StringTable.GetString2(4510));

            // The same lookup string is appended before several of the repeated date blocks,
            // joining each one to the one before it.
            strSql.Append(StringTable.GetString2(1709818));
            strSql.Append(StringTable.GetString2(1709843) + BeginDate + StringTable.GetString2(1709429) + EndDate + StringTable.GetString2(4510));

            strSql.Append(StringTable.GetString2(1709818));
            strSql.Append(StringTable.GetString2(1710049) + BeginDate + StringTable.GetString2(1709429) + EndDate + StringTable.GetString2(4510));

            strSql.Append(StringTable.GetString2(1709818));
            strSql.Append(StringTable.GetString2(1710257) + BeginDate + StringTable.GetString2(1709429) + EndDate + StringTable.GetString2(4510));

            strSql.Append(StringTable.GetString2(1709818));
            strSql.Append(StringTable.GetString2(1710459) + BeginDate + StringTable.GetString2(1709429) + EndDate + StringTable.GetString2(4510));

            strSql.Append(StringTable.GetString2(1710663));
            strSql.Append(StringTable.GetString2(1710692));
            strSql.Append(StringTable.GetString2(1710769) + BeginDate + StringTable.GetString2(1709429) + EndDate + StringTable.GetString2(4510));

            strSql.Append(StringTable.GetString2(1709818));
            strSql.Append(StringTable.GetString2(1710973) + BeginDate + StringTable.GetString2(1709429) + EndDate + StringTable.GetString2(4510));

            strSql.Append(StringTable.GetString2(1709818));
            strSql.Append(StringTable.GetString2(1711177) + BeginDate + StringTable.GetString2(1709429) + EndDate + StringTable.GetString2(4510));

            // The closing fragment completes the statement after all the blocks. The finished text
            // is then run as a single query.
            strSql.Append(StringTable.GetString2(1711381));


            return DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }

        public override DataTable GetSplit(string DbName, string STYPEID_, string OperatorId, string BillNumberId, string BillIndexType, string jj)
        {

            DataTable dt = new DataTable();

            // These two checks replace specific BillIndexType values with other lookup values. Any
            // other value passes through unchanged into both queries below.
            if (BillIndexType == StringTable.GetString2(2164)) BillIndexType = StringTable.GetString2(615);

            if (BillIndexType == StringTable.GetString2(2171)) BillIndexType = StringTable.GetString2(639);



            // This query is keyed on the bill index type and the bill number.
            string sql1 = StringTable.GetString2(1711450) + SqlText(BillIndexType) + StringTable.GetString2(1706311) + SqlText(BillNumberId) + StringTable.GetString2(3548);

            DataTable preData = DBManager.SQLDBManger.getDbHelper(DbName).Query(sql1).Tables[0];

            // This query combines the bill number, the operator and the bill index type. Its first
            // result table becomes the candidate return value.
            string sql = StringTable.GetString2(1711577) + SqlText(BillNumberId) + StringTable.GetString2(1711817) + SqlText(OperatorId) + StringTable.GetString2(1706730) + SqlText(BillIndexType) + StringTable.GetString2(3548); ;


            dt = DBManager.SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            // Only the first row is inspected. If its flag column equals the lookup value, a new
            // DataTable with no columns or rows is returned instead. An empty result is returned
            // as it is.
            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0][StringTable.GetString2(1711848)].ToString() == StringTable.GetString2(2997))
                {
                    dt = new DataTable();
                }

            }
            return dt;
        }
    }
}
