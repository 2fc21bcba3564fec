/*
 * Builds two report queries by appending fixed StringTable fragments to a StringBuilder and
 * splicing in caller values, then runs the text through the database helper chosen by DbName and
 * returns the resulting DataTable. Both methods escape BTypeID_ before use. Both pick the same
 * salemanname and orderby fragments when UserId or the inherited BNum matches a set value. The
 * first method also turns STypeID_ into a filter fragment that it reuses at several points in its
 * query. The second instead wraps BTypeID_ in a type expression.
 */
using System;
using System.Data;
using System.Text;
using DBUtility.DBManager;
using System.Linq;
using Model;
using System.Web;
using Newtonsoft.Json;
using System.Web.UI;
using Support;
namespace DBUtility.PhoneInterface
{
	public partial class ERPA8Lorlania : BasePhoneInterface
	{


        public override DataTable GetDealersBTypeAPTotalReport(string DbName, string STypeID_, string BTypeID_, int j, string UserId)
        {
            DataTable dt2 = new DataTable();
            // Both ids are escaped before any concatenation because each is spliced straight into
            // the query text below, and only the escaped values are used from here on.
            STypeID_ = EscapeSqlLiteral(STypeID_);
            BTypeID_ = EscapeSqlLiteral(BTypeID_);


            StringBuilder sbldr = new StringBuilder();
            string salemanname = "";
            string orderby = "";
            string Wlike = "";
            // Builds Wlike, the STypeID_ filter fragment appended four times further down; an
            // empty or whitespace-only id gets its own prefix and suffix, with the untrimmed value
            // placed between them.
            if (StringEquality.AreEqual(STypeID_.ToString().Trim(), "") == true)
            {
                Wlike = string.Concat(StringTable.GetString2(1389408), STypeID_, StringTable.GetString2(470777));
            }
            else
            {
                // The split does not trim, so spaces around commas stay inside each piece.
                string[] rows = STypeID_.Split(',');
                if (rows.Length == 1)
                {
                    Wlike = string.Concat(StringTable.GetString2(1389453), STypeID_, StringTable.GetString2(470777));
                }
                else
                {
                    // Several ids are chained: the first piece uses one prefix, later pieces share
                    // another, and only the last gets a different closing string. For "A,B,C", A
                    // takes the opening prefix, B the shared prefix with the normal suffix, and C
                    // the shared prefix with the closing suffix; "A,B" has no middle piece.
                    for (int i = 0; i < rows.Length; i++)
                    {
                        if (i == 0)
                        {
                            Wlike = string.Concat(Wlike, StringTable.GetString2(1389496), rows[i], StringTable.GetString2(470777));
                        }
                        else if (i == rows.Length - 1)
                        {
                            Wlike = string.Concat(Wlike, StringTable.GetString2(1389541), rows[i], StringTable.GetString2(1293065));
                        }
                        else
                        {
                            Wlike = string.Concat(Wlike, StringTable.GetString2(1389541), rows[i], StringTable.GetString2(470777));
                        }
                    }
                }

            }


            // salemanname and orderby stay empty unless UserId or BNum matches; either match sets
            // the same pair, so the second check only changes anything when the first fails.
            if (StringEquality.AreEqual(UserId, StringTable.GetString2(39039)))
            {
                salemanname = StringTable.GetString2(1389580);
                orderby = StringTable.GetString2(392340);
            }
            if (StringEquality.AreEqual(BNum, StringTable.GetString2(13187)))
            {
                salemanname = StringTable.GetString2(1389580);
                orderby = StringTable.GetString2(392340);
            }


            // When BTypeID_ equals this table value, j is forced to 0 before it is spliced into
            // the query below, whatever the caller passed.
            if (StringEquality.AreEqual(BTypeID_, StringTable.GetString2(28461)))
            {
                j = 0;
            }
            sbldr.Append(StringTable.GetString2(1516837));
            sbldr.Append(StringTable.GetString2(1390318));
            sbldr.Append(StringTable.GetString2(1517221));
            sbldr.Append(StringTable.GetString2(1517441));
            sbldr.Append(StringTable.GetString2(1517623));
            sbldr.Append(StringTable.GetString2(1517843));
            sbldr.Append(StringTable.GetString2(1518025));
            sbldr.Append(StringTable.GetString2(1518245));
            // With no match above, salemanname and orderby are empty strings, so this segment and
            // the ones using orderby reduce to their surrounding fragments.
            sbldr.Append(string.Concat(StringTable.GetString2(1518427), salemanname, StringTable.GetString2(1391729)));
            // BTypeID_ and j are inserted here and in the next segment; Wlike ends this segment
            // and recurs in three later ones.
            sbldr.Append(string.Concat(StringTable.GetString2(1391762), BTypeID_, StringTable.GetString2(1352015), j, StringTable.GetString2(1518488), orderby, StringTable.GetString2(1392215), Wlike));
            sbldr.Append(string.Concat(StringTable.GetString2(1392250), BTypeID_, StringTable.GetString2(1352015), j, StringTable.GetString2(1392321)));
            sbldr.Append(StringTable.GetString2(1518870));
            sbldr.Append(string.Concat(StringTable.GetString2(1399853), salemanname, StringTable.GetString2(1519114)));
            sbldr.Append(StringTable.GetString2(1519298));
            sbldr.Append(StringTable.GetString2(1519662));
            sbldr.Append(StringTable.GetString2(1519864));
            sbldr.Append(StringTable.GetString2(1520018));
            sbldr.Append(StringTable.GetString2(1520238));
            sbldr.Append(StringTable.GetString2(1520486));
            sbldr.Append(string.Concat(StringTable.GetString2(1520714), Wlike));
            sbldr.Append(StringTable.GetString2(1520844));
            sbldr.Append(StringTable.GetString2(1521004));
            sbldr.Append(StringTable.GetString2(1521274));
            sbldr.Append(StringTable.GetString2(1521456));
            sbldr.Append(string.Concat(StringTable.GetString2(1521652), Wlike));
            sbldr.Append(StringTable.GetString2(1521862));
            sbldr.Append(StringTable.GetString2(1521937));
            sbldr.Append(StringTable.GetString2(1521962));
            sbldr.Append(StringTable.GetString2(1522089));
            sbldr.Append(string.Concat(StringTable.GetString2(1522198), Wlike));
            sbldr.Append(StringTable.GetString2(1522450));


            // The escaped BTypeID_ appears again in the closing segments, once here and twice in
            // the final one.
            sbldr.Append(string.Concat(StringTable.GetString2(1522620), BTypeID_, StringTable.GetString2(3548)));
            sbldr.Append(StringTable.GetString2(1522679));
            sbldr.Append(StringTable.GetString2(1522772));
            sbldr.Append(string.Concat(StringTable.GetString2(1392386), BTypeID_, StringTable.GetString2(1392459), BTypeID_, StringTable.GetString2(1392494)));

            // The finished text and the empty dt2 go to sql_table on the helper obtained for
            // DbName, and its return value is passed back unchanged.
            return SQLDBManger.getDbHelper(DbName).sql_table(sbldr.ToString(), dt2);
        }

        public override DataTable GetDealersBTypeAPTotalLinearReport(string DbName, string STypeID_, string BTypeID_, int j, string UserId)
        {
            DataTable dt2 = new DataTable();
            // BTypeID_ is escaped before it is wrapped into btypeexp.
            BTypeID_ = EscapeSqlLiteral(BTypeID_);


            StringBuilder sbldr = new StringBuilder();
            string saleman = "";
            string salemanname = "";
            string orderby = "";
            string btypeexp = "";
            // btypeexp is a fixed fragment when BTypeID_ equals the same value that resets j in
            // the method above; otherwise the escaped BTypeID_ is wrapped between two fragments.
            if (StringEquality.AreEqual(BTypeID_, StringTable.GetString2(28461)))
            {
                btypeexp = StringTable.GetString2(195639);
            }
            else
            {
                btypeexp = string.Concat(StringTable.GetString2(1522847), BTypeID_, StringTable.GetString2(103335));
            }
            // Same selection as in the method above: either a UserId match or a BNum match sets
            // the identical salemanname and orderby pair, and they stay empty otherwise.
            if (StringEquality.AreEqual(UserId, StringTable.GetString2(39039)))
            {
                salemanname = StringTable.GetString2(1389580);
                orderby = StringTable.GetString2(392340);
            }
            if (StringEquality.AreEqual(BNum, StringTable.GetString2(13187)))
            {
                salemanname = StringTable.GetString2(1389580);
                orderby = StringTable.GetString2(392340);
            }
            sbldr.Append(StringTable.GetString2(1516837));
            sbldr.Append(StringTable.GetString2(1390318));
            sbldr.Append(StringTable.GetString2(1390508));
            sbldr.Append(StringTable.GetString2(1522886));
            sbldr.Append(StringTable.GetString2(1523074));
            sbldr.Append(StringTable.GetString2(1523292));
            sbldr.Append(StringTable.GetString2(1390910));
            sbldr.Append(StringTable.GetString2(1523480));
            sbldr.Append(string.Concat(StringTable.GetString2(1391716), salemanname, StringTable.GetString2(1391729)));
            sbldr.Append(string.Concat(StringTable.GetString2(1523666), orderby, StringTable.GetString2(1392215)));
            sbldr.Append(StringTable.GetString2(1523948));
            // The type expression enters the query only in this last segment, after the salesman
            // and ordering parts.
            sbldr.Append(string.Concat(StringTable.GetString2(1524045), btypeexp, saleman, StringTable.GetString2(1524088)));


            // As above, the query text and empty dt2 go to the DbName helper's sql_table, whose
            // result is returned directly.
            return SQLDBManger.getDbHelper(DbName).sql_table(sbldr.ToString(), dt2);
        }

    }
}
