/*
 * Builds and runs SQL for a mobile stock report, reads one time value, and fetches stock in/out
 * rows for a bill number, each against the database chosen by DbName. GetStockReport first loads
 * the caller's permission values into the shared instance fields, then picks permission-dependent
 * SQL fragments from StringTable and concatenates them with the report parameters into one query.
 * IsAndits remaps two bill type codes and only puts numeric identifiers into its SQL, checking
 * them with RequireDigits first. Each query's result goes back to the caller as a DataTable or
 * string.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using DBUtility.DBManager;
using Model;
using Support;

namespace DBUtility.PhoneInterface
{
    partial class BillAuditPhoneInterface : BasePhoneInterface
    {
        public override DataTable GetStockReport(string DbName, string SortID, string KTypeID_, string PTypeID_, string STypeID_, int j, string UserId, int NotZreo)
        {
            // getUserPower fills the PNum, BNum, KNum, ANum, SNum and ENum instance fields by ref,
            // so it has to run before PNum and KNum are read in the permission branch below.
            getUserPower(DbName, UserId, ref this.PNum, ref this.BNum, ref this.KNum, ref this.ANum, ref this.SNum, ref this.ENum);

            // KTypeID_, PTypeID_ and UserId go through EscapeSqlText because each is later
            // concatenated directly into the query text.
            KTypeID_ = EscapeSqlText(KTypeID_);
            PTypeID_ = EscapeSqlText(PTypeID_);
            UserId = EscapeSqlText(UserId);

            DataTable dt = new DataTable();
            StringBuilder sb = new StringBuilder();
            string kucun = "";

            // SortID is trimmed and compared with six StringTable values, and the first match
            // decides kucun. Any other value gives " RemainderNumber ". kucun is appended last, so
            // it ends the query.
            if (SortID.ToString().Trim().Equals(StringTable.GetString2(13187)))
            {
                kucun = StringTable.GetString2(1320933);
            }
            else if (SortID.ToString().Trim().Equals(StringTable.GetString2(14213)))
            {
                kucun = StringTable.GetString2(1321018);
            }
            else if (SortID.ToString().Trim().Equals(StringTable.GetString2(14402)))
            {
                kucun = StringTable.GetString2(1321103);
            }
            else if (SortID.ToString().Trim().Equals(StringTable.GetString2(889)))
            {
                kucun = StringTable.GetString2(1321194);
            }
            else if (SortID.ToString().Trim().Equals(StringTable.GetString2(1281524)))
            {
                kucun = StringTable.GetString2(1321283);
            }
            else if (SortID.ToString().Trim().Equals(StringTable.GetString2(677)))
            {
                kucun = StringTable.GetString2(1321374);
            }
            else
            {
                kucun = " RemainderNumber ";
            }

            string Happen = PTypeID_;

            // DayTime wraps PTypeID_ and j in StringTable fragments and is inserted into the query
            // twice, at the 1719287 and 1720849 fragments.
            string DayTime = StringTable.GetString2(1716658) + PTypeID_ + StringTable.GetString2(1716669) + j;
            string KTypeid = "";
            string STypeid = "";
            string KKTypeid = "";
            string SSTypeid = "";
            string ZBTypeid = "";

            // When PTypeID_ is "0", Happen becomes empty in all four KTypeID_/Happen insertions
            // and DayTime becomes a fixed fragment. PTypeID_ itself is still inserted unchanged in
            // the final line of the query.
            if (PTypeID_.Equals("0"))
            {
                Happen = "";
                DayTime = StringTable.GetString2(1281524);
            }

            // UserId "0000" takes the same five fragments as the branch where both PNum and KNum
            // equal StringTable value 13187, without reading either field.
            if (UserId.Equals("0000"))
            {
                STypeid = StringTable.GetString2(1349019);
                KTypeid = StringTable.GetString2(1637607);
                KKTypeid = StringTable.GetString2(1637640);
                SSTypeid = StringTable.GetString2(1637675);
                ZBTypeid = StringTable.GetString2(1637708);
            }
            else
            {
                if (PNum.Equals(StringTable.GetString2(13187)))
                {
                    STypeid = StringTable.GetString2(1349019);
                }
                else
                {
                    // If PNum does not match, the STypeid fragment embeds UserId, so the query
                    // text differs for each user.
                    STypeid = StringTable.GetString2(1716680) + UserId + StringTable.GetString2(3548);
                }
                if (KNum.Equals(StringTable.GetString2(13187)))
                {
                    KTypeid = StringTable.GetString2(1637607);
                    KKTypeid = StringTable.GetString2(1637640);
                    SSTypeid = StringTable.GetString2(1637675);
                    ZBTypeid = StringTable.GetString2(1637708);
                }
                else
                {
                    // If KNum does not match, PNum decides the form of the four stock fragments. A
                    // match embeds UserId once in each, and a mismatch embeds it twice.
                    if (PNum.Equals(StringTable.GetString2(13187)))
                    {
                        KTypeid = StringTable.GetString2(1637745) + UserId + StringTable.GetString2(150291);
                        KKTypeid = StringTable.GetString2(1637891) + UserId + StringTable.GetString2(1638039);
                        SSTypeid = StringTable.GetString2(1638050) + UserId + StringTable.GetString2(1638039);
                        ZBTypeid = StringTable.GetString2(1638196) + UserId + StringTable.GetString2(1638039);
                    }
                    else
                    {
                        KTypeid = StringTable.GetString2(1712181) + UserId + StringTable.GetString2(1395773) + UserId + StringTable.GetString2(1638039);
                        KKTypeid = StringTable.GetString2(1712417) + UserId + StringTable.GetString2(1395773) + UserId + StringTable.GetString2(1638039);
                        SSTypeid = StringTable.GetString2(1712657) + UserId + StringTable.GetString2(1395773) + UserId + StringTable.GetString2(1638039);
                        ZBTypeid = StringTable.GetString2(1712893) + UserId + StringTable.GetString2(1395773) + UserId + StringTable.GetString2(1638039);
                    }
                }
            }

            // The query is assembled in a fixed order. The STypeid, KTypeid, KKTypeid, SSTypeid
            // and ZBTypeid fragments each fall in their own block, and each of the last four
            // blocks is followed by a KTypeID_/Happen insertion. Reordering these appends would
            // change the SQL text itself.
            sb.Append(StringTable.GetString2(1716836));
            sb.Append(StringTable.GetString2(1717066));
            sb.Append(StringTable.GetString2(1717296));
            sb.Append(StringTable.GetString2(1717391));
            sb.Append(StringTable.GetString2(1717476));
            sb.Append(StringTable.GetString2(1717658));
            sb.Append(StringTable.GetString2(1717834));
            sb.Append(StringTable.GetString2(1718004));
            sb.Append(StringTable.GetString2(1718200));
            sb.Append(StringTable.GetString2(1718231));
            sb.Append(StringTable.GetString2(1718841));
            sb.Append(StringTable.GetString2(1719009));
            sb.Append(StringTable.GetString2(1719237) + STypeid + StringTable.GetString2(45463));
            sb.Append(StringTable.GetString2(1719260));
            sb.Append(StringTable.GetString2(1719287) + DayTime + StringTable.GetString2(1719336));
            sb.Append(StringTable.GetString2(1704488));
            sb.Append(StringTable.GetString2(1719421));
            sb.Append(StringTable.GetString2(1719585) + KTypeid + StringTable.GetString2(45463));
            sb.Append(StringTable.GetString2(1719604) + KTypeID_ + StringTable.GetString2(1639874) + Happen + StringTable.GetString2(470777));
            sb.Append(StringTable.GetString2(1719639));
            sb.Append(StringTable.GetString2(1719664));
            sb.Append(StringTable.GetString2(1719844) + KKTypeid + StringTable.GetString2(45463));
            sb.Append(StringTable.GetString2(1719865));
            sb.Append(StringTable.GetString2(1720015) + KTypeID_ + StringTable.GetString2(1639874) + Happen + StringTable.GetString2(1388700));
            sb.Append(StringTable.GetString2(1720054));
            sb.Append(StringTable.GetString2(1720077));
            sb.Append(StringTable.GetString2(1370180) + SSTypeid + StringTable.GetString2(45463));
            sb.Append(StringTable.GetString2(1720257));
            sb.Append(StringTable.GetString2(1720015) + KTypeID_ + StringTable.GetString2(1639874) + Happen + StringTable.GetString2(103335));
            sb.Append(StringTable.GetString2(1720413));
            sb.Append(StringTable.GetString2(1720438));
            sb.Append(StringTable.GetString2(1713450) + ZBTypeid + StringTable.GetString2(45463));
            sb.Append(StringTable.GetString2(1720622));
            sb.Append(StringTable.GetString2(1720651));
            sb.Append(StringTable.GetString2(1720015) + KTypeID_ + StringTable.GetString2(1639874) + Happen + StringTable.GetString2(1469119));
            sb.Append(StringTable.GetString2(1720849) + DayTime + StringTable.GetString2(1720912));
            sb.Append(StringTable.GetString2(1720989) + PTypeID_ + StringTable.GetString2(1702760) + PTypeID_ + StringTable.GetString2(1721066) + kucun);

            // Runs the assembled text on the helper for DbName. The resulting table is also
            // assigned back to dt before it is returned.
            return dt = SQLDBManger.getDbHelper(DbName).sql_table(sb.ToString(), dt);
        }

        public override string GetTimes(string DbName)
        {
            // Reads the value at index 0 of the fixed StringTable query's result as a string. A
            // zero-length result is returned as "".
            string Times = SQLDBManger.getDbHelper(DbName).sqltoname(StringTable.GetString2(1486048), 0);
            if (Times.Length == 0)
            {
                return "";
            }
            else
                return Times;
        }

        public override DataTable IsAndits(string DbName, string STypeID_, string OperatorId, string BillNumberId, string BillIndexType)
        {
            // Billtype looks up the BillIndexType as passed in, together with EditionName, before
            // the code remapping below. A blank result falls back to the raw BillIndexType.
            string Bid = Billtype.GetBillTypeid(BillIndexType, EditionName);
            if (Bid.Trim().Equals(""))
            {
                Bid = BillIndexType;
            }

            // Two codes are remapped before they become the InOrOut filter. For example, "20464"
            // becomes "615", so the query filters on InOrOut=615.
            if (BillIndexType == "20464")
            {
                BillIndexType = "615";
            }

            if (BillIndexType == "20503")
            {
                BillIndexType = "639";
            }

            // BillNumberId is quoted with its single quotes doubled, and null is treated as empty.
            // OperatorId and BillIndexType are inserted unquoted, after RequireDigits has accepted
            // them, so a non-numeric value throws before any query runs. Only rows for which
            // F_Net_G_HasSTypePower returns 0 are kept.
            string sqlWhere = "Select * From NetXP_StockOutIn Join NetXP_Stype on NetXP_Stype.STypeID=NetXP_StockOutIn.STypeID Where NetXP_StockOutIn.BillID='" + (BillNumberId ?? "").Replace("'", "''") + "' and dbo.F_Net_G_HasSTypePower(NetXP_StockOutIn.STypeID," + RequireDigits(OperatorId, "OperatorId") + ")=0 and NetXP_StockOutIn.InOrOut=" + RequireDigits(BillIndexType, "BillIndexType") + "";
            // Only the first result set of the query is returned.
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(sqlWhere).Tables[0];

            return dt;
        }

        /// <summary>
        /// Accepts only non-empty strings made entirely of ASCII digits and returns them unchanged.
        /// "639" passes, while "", " 639" and "6-3" throw ArgumentException naming the parameter.
        /// Length is not checked, so a very long digit string still passes.
        /// </summary>
        private static string RequireDigits(string value, string name)
        {
            if (string.IsNullOrEmpty(value) || !value.All(c => c >= '0' && c <= '9'))
            {
                throw new ArgumentException("Value must be numeric.", name);
            }
            return value;
        }
    }
}
