/*
 * Builds SQL text from StringTable fragments and escaped caller values, runs it on the database
 * helper chosen by DbName and returns the rows as a DataTable. GetDealersBTypeAPTotalLinearReport
 * picks two bill-type fragments from UserId and BNum, turns a comma-separated STypeID_ list into
 * one combined fragment, clears BTypeID_ when it matches a table string, and appends all pieces in
 * a fixed order. JsonGetGuihua fills one statement with ename and a bdate to edate range.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Text;
using DBUtility;
using DBUtility.DBManager;
using Model;
using Support;
namespace DBUtility.PhoneInterface
{
    partial class SolnoRenPhoneInterface : BasePhoneInterface
    {
        public override DataTable GetDealersBTypeAPTotalLinearReport(string DbName, string STypeID_, string BTypeID_, int j, string UserId)
        {
            DataTable dt = new DataTable();

            StringBuilder sbSql = new StringBuilder();

            // Each branch below sets both fragments; only the last branch places UserId, escaped,
            // inside them, while a UserId or BNum match gives fixed values.
            string BillTypeYS = "";
            string BillTypeXS = "";
            if (UserId == StringTable.GetString2(28461))
            {
                BillTypeYS = StringTable.GetString2(1389580);
                BillTypeXS = StringTable.GetString2(392340);
            }
            else if (BNum == StringTable.GetString2(13187))
            {
                BillTypeYS = StringTable.GetString2(1389580);
                BillTypeXS = StringTable.GetString2(392340);
            }
            else
            {
                BillTypeYS = StringTable.GetString2(2299639) + EscapeSqlLiteral(UserId) + StringTable.GetString2(3548);
                BillTypeXS = StringTable.GetString2(2299803) + EscapeSqlLiteral(UserId) + StringTable.GetString2(1389901);
            }

            string STypeID = "";

            // A blank STypeID_ still takes the single-value form, with its untrimmed text escaped
            // in place.
            if (STypeID_.ToString().Trim() == "")
            {
                STypeID = StringTable.GetString2(2202908) + EscapeSqlLiteral(STypeID_) + StringTable.GetString2(470777);
            }
            else
            {
                // Items are not trimmed, so spaces after commas stay in the values. For "a,b,c"
                // the first item gets one opening prefix, b and c share a second prefix, and only
                // c takes the different closing suffix; a two-item list has just the first and
                // last forms.
                string[] arr = STypeID_.Split(',');
                if (arr.Length == 1)
                {
                    STypeID = StringTable.GetString2(2202908) + EscapeSqlLiteral(STypeID_) + StringTable.GetString2(470777);
                }
                else
                {
                    for (int i = 0; i < arr.Length; i++)
                    {
                        if (i == 0)
                        {
                            //首
                            STypeID = STypeID + StringTable.GetString2(2202957) + EscapeSqlLiteral(arr[i]) + StringTable.GetString2(470777);
                        }
                        else if (i == arr.Length - 1)
                        {
                            //尾
                            STypeID = STypeID + StringTable.GetString2(2203008) + EscapeSqlLiteral(arr[i]) + StringTable.GetString2(1293065);
                        }
                        else
                        {
                            //中间
                            STypeID = STypeID + StringTable.GetString2(2203008) + EscapeSqlLiteral(arr[i]) + StringTable.GetString2(470777);
                        }

                    }
                }
            }

            // When BTypeID_ matches the same table string checked against UserId, it is cleared to
            // empty before being placed in the statement.
            if (BTypeID_ == StringTable.GetString2(28461))
            {
                BTypeID_ = "";
            }

            // Each fragment continues the text of the one before, so the appends must stay in this
            // order; the bill-type fragments, the STypeID condition and BTypeID_, used twice, are
            // spliced between fixed pieces.
            sbSql.Append(StringTable.GetString2(2203055));
            sbSql.Append(StringTable.GetString2(2203223));
            sbSql.Append(StringTable.GetString2(2203497));
            sbSql.Append(StringTable.GetString2(2203903));
            sbSql.Append(StringTable.GetString2(2204097));
            sbSql.Append(StringTable.GetString2(2204377));
            sbSql.Append(StringTable.GetString2(2204595));
            sbSql.Append(StringTable.GetString2(1391716) + BillTypeYS + StringTable.GetString2(2204783));
            sbSql.Append(StringTable.GetString2(2204790));
            sbSql.Append(StringTable.GetString2(2204976) + BillTypeXS + StringTable.GetString2(2205019) + STypeID);
            sbSql.Append(StringTable.GetString2(2205072));
            sbSql.Append(StringTable.GetString2(2212826) + EscapeSqlLiteral(BTypeID_) + StringTable.GetString2(1392459) + EscapeSqlLiteral(BTypeID_) + StringTable.GetString2(1392494));

            // The finished text runs through sql_table, which is also handed the empty table made
            // at the start.
            return SQLDBManger.getDbHelper(DbName).sql_table(sbSql.ToString(), dt);
        }

        // 拜访计划
        public override DataTable JsonGetGuihua(string DbName, string ename, string bdate, string edate)
        {
            DataTable dt = new DataTable();
            // ename, bdate and edate are escaped and placed between fixed pieces in that order;
            // the dates are neither parsed nor checked here.
            string Sql = StringTable.GetString2(2299945) + EscapeSqlLiteral(ename) + StringTable.GetString2(1539754) + EscapeSqlLiteral(bdate) + StringTable.GetString2(1539817) + EscapeSqlLiteral(edate) + StringTable.GetString2(75);
            // Only the first table of the returned set is used.
            return SQLDBManger.getDbHelper(DbName).Query(Sql).Tables[0];
        }
    }
}
