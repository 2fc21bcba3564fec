/*
 * Builds and runs a product sales report as one SQL text, and submits a bill review through a
 * stored procedure. GetPTypeSaleReport first calls getUserPower with PNum, ANum and SNum, which
 * are class fields, and with its own BNum, KNum and ENum parameters, all by ref. It then escapes
 * the filter values and joins StringTable fragments into the query text. The sort clause comes
 * from SortID, and the warehouse and S filters come from comma lists. Rights clauses are chosen by
 * comparing PNum, BNum and ENum to StringTable(13187). GetReview maps the bill type and reports
 * whether the procedure call succeeded.
 */
using System;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using DBUtility.DBManager;
using Model;
using DBUtility;
using Support;
namespace DBUtility.PhoneInterface
{
    public partial class ERPA8Lorlania : BasePhoneInterface
    {
        /// <summary>
        /// 产品销售报表
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="SortID"></param>
        /// <param name="STypeID_"></param>
        /// <param name="BeginDate"></param>
        /// <param name="EndDate"></param>
        /// <param name="KTypeID_"></param>
        /// <param name="PTypeID_"></param>
        /// <param name="ETypeID"></param>
        /// <param name="BTypeID_"></param>
        /// <param name="j"></param>
        /// <param name="UserId"></param>
        /// <param name="Num"></param>
        /// <param name="BNum"></param>
        /// <param name="DTypeID_"></param>
        /// <param name="ENum"></param>
        /// <param name="KNum"></param>
        /// <param name="NotZreo"></param>
        /// <returns></returns>
        public override DataTable GetPTypeSaleReport(string DbName, string SortID, string STypeID_,
            string BeginDate, string EndDate, string KTypeID_, string PTypeID_, string ETypeID, string BTypeID_,
            int j, string UserId, string Num, string BNum, string DTypeID_, string ENum, string KNum, int NotZreo)
        {
            // Rights are looked up first because every power branch below reads PNum, BNum and
            // ENum as getUserPower leaves them, not as the caller passed them.
            getUserPower(DbName, UserId, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            // The values go into the report's hidden statement text, so their quotes are doubled
            // here, after the rights look-up and before any splitting.
            BeginDate = EscapeSqlLiteral(BeginDate);
            EndDate = EscapeSqlLiteral(EndDate);
            PTypeID_ = EscapeSqlLiteral(PTypeID_);
            BTypeID_ = EscapeSqlLiteral(BTypeID_);
            ETypeID = EscapeSqlLiteral(ETypeID);
            KTypeID_ = EscapeSqlLiteral(KTypeID_);
            STypeID_ = EscapeSqlLiteral(STypeID_);
            DTypeID_ = EscapeSqlLiteral(DTypeID_);
            UserId = EscapeSqlLiteral(UserId);

            DataTable dt = new DataTable();

            StringBuilder strSql = new StringBuilder();

            string PTypePower = "";
            string BTypePower = "";
            string strSort = "";
            // The trimmed SortID is checked against six StringTable values, and the first match
            // picks the ordering fragment that is appended last. Any other value falls to the
            // default at the final else. A null SortID throws NullReferenceException at ToString.
            if (SortID.ToString().Trim() == StringTable.GetString2(13187))
            {
                strSort = StringTable.GetString2(1320933);
            }
            else if (SortID.ToString().Trim() == StringTable.GetString2(14213))
            {
                strSort = StringTable.GetString2(1321018);
            }
            else if (SortID.ToString().Trim() == StringTable.GetString2(14402))
            {
                strSort = StringTable.GetString2(1321103);
            }
            else if (SortID.ToString().Trim() == StringTable.GetString2(889))
            {
                strSort = StringTable.GetString2(1321194);
            }
            else if (SortID.ToString().Trim() == StringTable.GetString2(1281524))
            {
                strSort = StringTable.GetString2(1321283);
            }
            else if (SortID.ToString().Trim() == StringTable.GetString2(677))
            {
                strSort = StringTable.GetString2(1321374);
            }
            else
            {
                strSort = StringTable.GetString2(1483786);
            }
            string ETypePower = "";
            string STypePower = "";
            string KTypePower = "";
            string strKTypeID = "";
            string strSTypeID = "";
            // An empty or all-blank KTypeID_ still yields a filter fragment, with the empty value
            // wrapped between its two pieces.
            if (KTypeID_.ToString().Trim() == "")
            {
                strKTypeID = StringTable.GetString2(1383731) + KTypeID_ + StringTable.GetString2(470777);

            }
            else
            {
                try
                {
                    // For a list such as "a,b,c", "a" gets the 1479522/470777 pair, "b" gets
                    // 1383876/470777 and "c" gets 1383876/1293065. The first and last items
                    // therefore get their own wrapping text. A trailing comma, as in "a,", gives
                    // two items, and the last one is empty.
                    string[] sArray = KTypeID_.Split(',');

                    if (sArray.Length == 1)
                    {
                        // A value with no comma splits into one item and uses a different opening
                        // fragment than the first item of a longer list.
                        strKTypeID = StringTable.GetString2(1483839) + KTypeID_ + StringTable.GetString2(470777);
                    }
                    else
                    {
                        for (int i = 0; i <= sArray.Length - 1; i++)
                        {
                            if (i == 0)
                            {
                                strKTypeID += StringTable.GetString2(1479522) + sArray[i] + StringTable.GetString2(470777);

                            }
                            else if (i == sArray.Length - 1)
                            {
                                strKTypeID += StringTable.GetString2(1383876) + sArray[i] + StringTable.GetString2(1293065);

                            }
                            else
                            {
                                strKTypeID += StringTable.GetString2(1383876) + sArray[i] + StringTable.GetString2(470777);
                            }
                        }
                    }
                }
                catch
                {
                    // If the split or loop throws, the whole value falls back to the single-item
                    // form.
                    strKTypeID = StringTable.GetString2(1483839) + KTypeID_ + StringTable.GetString2(470777);
                }

            }
            // STypeID_ is split on commas only when it contains the StringTable(64) text. Null,
            // empty or single values all go into one fragment with the 1383778 prefix.
            if (string.IsNullOrEmpty(STypeID_))
            {
                strSTypeID = StringTable.GetString2(1383778) + STypeID_ + StringTable.GetString2(470777);
            }
            else
            {
                if (STypeID_.Contains(StringTable.GetString2(64)) == false)
                {
                    strSTypeID = StringTable.GetString2(1383778) + STypeID_ + StringTable.GetString2(470777);
                }
                else
                {
                    string[] sArray = STypeID_.Split(',');
                    for (int i = 0; i <= sArray.Length - 1; i++)
                    {
                        if (i == 0)
                        {
                            strSTypeID += StringTable.GetString2(1383919) + sArray[i] + StringTable.GetString2(470777);
                        }
                        else if (i == sArray.Length - 1)
                        {
                            strSTypeID += StringTable.GetString2(1383968) + sArray[i] + StringTable.GetString2(1293065);

                        }
                        else
                        {
                            strSTypeID += StringTable.GetString2(1383968) + sArray[i] + StringTable.GetString2(470777);
                        }
                    }
                }
            }
            // When PNum equals StringTable(13187), PTypePower is a fixed fragment and KTypePower
            // stays empty. Otherwise both embed UserId, so the product and warehouse parts are
            // scoped to that user.
            if (PNum == StringTable.GetString2(13187))
            {
                PTypePower = StringTable.GetString2(1349019);
            }
            else
            {
                PTypePower = StringTable.GetString2(1349101) + UserId + StringTable.GetString2(75);
                KTypePower = StringTable.GetString2(1392709) + UserId + StringTable.GetString2(3548);

            }

            // BTypePower has three forms: fixed when BNum matches, UserId once when only PNum
            // matches, and UserId twice when neither matches.
            if (BNum == StringTable.GetString2(13187))
            {
                BTypePower = StringTable.GetString2(392340);
            }
            else
            {
                if (PNum == StringTable.GetString2(13187))
                {
                    BTypePower = StringTable.GetString2(1479569) + UserId + StringTable.GetString2(150291);
                }
                else
                {
                    BTypePower = StringTable.GetString2(1479692) + UserId + StringTable.GetString2(1395773) + UserId + StringTable.GetString2(1389901);
                }

            }
            // A matching ENum leaves STypePower empty. Otherwise ETypePower switches to another
            // fixed fragment and STypePower embeds UserId.
            if (ENum == StringTable.GetString2(13187))
            {
                ETypePower = StringTable.GetString2(195639);
            }
            else
            {
                ETypePower = StringTable.GetString2(1395810);
                STypePower = StringTable.GetString2(1395925) + UserId + StringTable.GetString2(3548);
            }

            // The fragments must stay in this order. The rights clauses precede the date range and
            // filters, and strSort ends the text, so moving an append changes the statement's
            // structure.
            strSql.Append(StringTable.GetString2(1483884));
            strSql.Append(StringTable.GetString2(1480246));
            strSql.Append(StringTable.GetString2(1480666));
            strSql.Append(StringTable.GetString2(1481104));
            strSql.Append(StringTable.GetString2(1397476));
            strSql.Append(StringTable.GetString2(1481542));
            strSql.Append(StringTable.GetString2(1391716) + PTypePower + StringTable.GetString2(1481716));
            // j is an int, so string concatenation writes it as its decimal text beside PTypeID_.
            // The same pairing recurs in the appends below.
            strSql.Append(StringTable.GetString2(1481749) + PTypeID_ + StringTable.GetString2(1352015) + j + StringTable.GetString2(1484158));
            strSql.Append(StringTable.GetString2(1481895));
            strSql.Append(StringTable.GetString2(1484235) + ETypePower + StringTable.GetString2(1482231) + BTypePower + StringTable.GetString2(1484389));
            strSql.Append(StringTable.GetString2(1482458) + STypePower);
            // The begin and end dates and BTypeID_ share one fragment chain. strKTypeID and
            // strSTypeID follow with no separator, so their own fragments must supply any spacing.
            strSql.Append(StringTable.GetString2(1482531) + BeginDate + StringTable.GetString2(1476948) + EndDate + StringTable.GetString2(1476989) + BTypeID_ + StringTable.GetString2(470777) + strKTypeID + strSTypeID);
            strSql.Append(StringTable.GetString2(1482568) + ETypeID + StringTable.GetString2(1482615) + DTypeID_ + StringTable.GetString2(103335));
            strSql.Append(StringTable.GetString2(1482664) + PTypeID_ + StringTable.GetString2(1352015) + j + StringTable.GetString2(1440778));
            strSql.Append(StringTable.GetString2(1482739) + PTypeID_ + StringTable.GetString2(1352015) + j + StringTable.GetString2(1482810));
            strSql.Append(StringTable.GetString2(1482859));
            // PTypeID_ appears twice here. The empty-or-user KTypePower sits before the ordering
            // clause.
            strSql.Append(StringTable.GetString2(1482930) + PTypeID_ + StringTable.GetString2(1353938) + PTypeID_ + StringTable.GetString2(1483146) + KTypePower + StringTable.GetString2(195639) + strSort);

            // The helper chosen by DbName runs the finished text, and the rows come back in the
            // new DataTable.
            return SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }
        /// <summary>
        /// 单据审核
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="STypeID_"></param>
        /// <param name="OperatorId"></param>
        /// <param name="nBillID"></param>
        /// <param name="AudStat"></param>
        /// <param name="AudExplain"></param>
        /// <param name="BillIndexType"></param>
        /// <param name="strReturnBillCode"></param>
        /// <returns></returns>
        public override bool GetReview(string DbName, string STypeID_, string OperatorId,
            string nBillID, string AudStat, string AudExplain, string BillIndexType, string strReturnBillCode)
        {
            // The bill type is looked up for the current EditionName. A blank result falls back to
            // the raw BillIndexType.
            string oldBillType = Billtype.GetBillTypeid(BillIndexType, EditionName).Trim();
            if (oldBillType.Trim() == "")
            {
                oldBillType = BillIndexType;
            }

            // BillIndexType is collapsed to one of two values. It becomes StringTable(2997) if it
            // equals the 2171, 2164 or 2997 text, and StringTable(14213) for anything else,
            // including null.
            BillIndexType = BillIndexType == StringTable.GetString2(2171) || BillIndexType == StringTable.GetString2(2164) || BillIndexType == StringTable.GetString2(2997) ? StringTable.GetString2(2997) : StringTable.GetString2(14213);
            // The six values travel as named SqlParameters rather than in the command text. Each
            // name is read from StringTable.
            IDataParameter[] parameters = new IDataParameter[]{
                       new SqlParameter(StringTable.GetString2(1307706), OperatorId),
                       new SqlParameter(StringTable.GetString2(1484579), nBillID),
                       new SqlParameter(StringTable.GetString2(1484596), AudStat),
                       new SqlParameter(StringTable.GetString2(1484613), AudExplain),
                       new SqlParameter(StringTable.GetString2(1307756), BillIndexType),
                       new SqlParameter(StringTable.GetString2(1484636), strReturnBillCode)
            };
            // The result is exactly the helper's IsRunProcedure outcome for the named procedure.
            if (SQLDBManger.getDbHelper(DbName).IsRunProcedure(StringTable.GetString2(1484673), parameters))
                return true;
            else
                return false;
        }
    }
}
