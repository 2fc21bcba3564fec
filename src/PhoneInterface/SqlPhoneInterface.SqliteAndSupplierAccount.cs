/*
 * Two overrides of the phone-interface base class run SQL built by joining fragments fetched from
 * StringTable.GetString2 by numeric id, each time against the helper that SQLDBManger.getDbHelper
 * returns for DbName. Belrator_PriceType_BasicInfoData_FillSqlite runs a fixed series of SQL
 * batches in order and stops with false at the first failure. When typeid matches one table value,
 * it then makes a chain of SQLiteFill.SQLiteDataFill calls that use connectstr and EditionName.
 * GetBTypeAPTotalReport first calls getUserPower, which also writes the instance fields PNum,
 * KNum, ANum, SNum and ENum. It then chooses filter fragments by user and returns the DataTable
 * from one query.
 */
using System;
using System.Data;
using System.Text;
using DBUtility.DBManager;
using Support;

namespace DBUtility.PhoneInterface
{
    public partial class SqlPhoneInterface : BasePhoneInterface
    {

        #region .根据参数填充数据
        /// <summary>
        /// 根据参数填充数据
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="connectstr"></param>
        /// <param name="typeid"></param>
        /// <returns></returns>
        public override bool Belrator_PriceType_BasicInfoData_FillSqlite(string DbName, string connectstr, string typeid, string EditionName)
        {
            // n holds the count from each ExecuteSql call, and any negative value is treated as
            // failure. b is never set to true, so every early exit through it returns false.
            int n = -1;
            bool b = false;
            StringBuilder stbSql = new StringBuilder();
            stbSql.Append(StringTable.GetString2(1324147));
            n = SQLDBManger.getDbHelper(DbName).ExecuteSql(stbSql.ToString());
            if (n < 0)
            {
                return b;
            }
            // Setting Length to 0 empties the shared builder so the next batch does not also run
            // the earlier text.
            stbSql.Length = 0;

            string pricename = "";
            // i runs from 1 to 10. For i 1 to 9 the name takes one prefix; only i equal to 10
            // takes the other prefix. For example, i = 3 gives fragment 189652 plus "3", and i =
            // 10 gives fragment 1324212 plus "10". The number i is also spliced twice into the
            // statement text.
            for (int i = 1; i < 11; i++)
            {
                if (i < 10)
                    pricename = StringTable.GetString2(189652) + i;
                else
                    pricename = StringTable.GetString2(1324212) + i;
                stbSql.Append(StringTable.GetString2(1324219));
                stbSql.Append(StringTable.GetString2(1324363) + pricename + StringTable.GetString2(2705472) + i + StringTable.GetString2(2771513) + i + StringTable.GetString2(16329));
            }
            // All ten statements built by the loop run as one batch, so a single negative count
            // rejects the whole group.
            n = SQLDBManger.getDbHelper(DbName).ExecuteSql(stbSql.ToString());
            if (n < 0)
            {
                return b;
            }

            stbSql.Length = 0;
            // Five statements, numbered 1 to 5, are built, and i is placed three times into each
            // one before the batch runs once.
            for (int i = 1; i < 6; i++)
            {
                stbSql.Append(StringTable.GetString2(1324442));
                stbSql.Append(StringTable.GetString2(1324588) + i + StringTable.GetString2(1324615) + i + StringTable.GetString2(2705495) + i + StringTable.GetString2(16329));
            }

            n = SQLDBManger.getDbHelper(DbName).ExecuteSql(stbSql.ToString());
            if (n < 0)
            {
                return b;
            }

            // From here on, each block resets the builder, joins its fixed fragments, and runs
            // them. A negative count ends the method at that step, so later steps never run.
            stbSql.Length = 0;
            stbSql.Append(StringTable.GetString2(1324219));
            stbSql.Append(StringTable.GetString2(1324671));

            n = SQLDBManger.getDbHelper(DbName).ExecuteSql(stbSql.ToString());
            if (n < 0)
            {
                return b;
            }

            stbSql.Length = 0;
            stbSql.Append(StringTable.GetString2(1324219));
            stbSql.Append(StringTable.GetString2(1648128));
            stbSql.Append(StringTable.GetString2(1324219));
            stbSql.Append(StringTable.GetString2(1324932));
            stbSql.Append(StringTable.GetString2(1324219));
            stbSql.Append(StringTable.GetString2(1325019));

            n = SQLDBManger.getDbHelper(DbName).ExecuteSql(stbSql.ToString());
            if (n < 0)
            {
                return b;
            }

            stbSql.Length = 0;
            stbSql.Append(StringTable.GetString2(1325110));
            n = SQLDBManger.getDbHelper(DbName).ExecuteSql(stbSql.ToString());
            if (n < 0)
            {
                return b;
            }

            stbSql.Length = 0;
            stbSql.Append(StringTable.GetString2(2705522));

            n = SQLDBManger.getDbHelper(DbName).ExecuteSql(stbSql.ToString());
            if (n < 0)
            {
                return b;
            }

            // A new StringBuilder is created here instead of resetting Length; either way the
            // builder starts empty.
            stbSql = new StringBuilder();
            stbSql.Append(StringTable.GetString2(2111338));
            stbSql.Append(StringTable.GetString2(1325588));
            stbSql.Append(StringTable.GetString2(2111461));

            int billLookAddNum = SQLDBManger.getDbHelper(DbName).ExecuteSql(stbSql.ToString());

            stbSql = new StringBuilder();
            // Three groups of statements are built, one for each a from 1 to 3. Each group
            // includes the current local time, formatted with the pattern from fragment 21939.
            // DateTime.Now is read again in every pass, so the three values can differ.
            for (int a = 1; a < 4; a++)
            {
                stbSql.Append(StringTable.GetString2(2771542));
                stbSql.Append(StringTable.GetString2(2705816) + a + StringTable.GetString2(2771678) + DateTime.Now.ToString(StringTable.GetString2(21939)) + StringTable.GetString2(3548));
                stbSql.Append(StringTable.GetString2(2705972));
                stbSql.Append(StringTable.GetString2(2706001) + a + StringTable.GetString2(2706060) + a + StringTable.GetString2(2706131));
                stbSql.Append(StringTable.GetString2(1326531));
                stbSql.Append(StringTable.GetString2(2706152) + a + StringTable.GetString2(2706209));
            }

            n = SQLDBManger.getDbHelper(DbName).ExecuteSql(stbSql.ToString());
            if (n < 0)
            {
                return b;
            }

            // sql_table_run reports success as a bool, not a count, so this step fails on false
            // rather than on a negative number.
            bool tableRunOk = SQLDBManger.getDbHelper(DbName).sql_table_run(StringTable.GetString2(1326936));
            if (!tableRunOk)
            {
                return b;
            }

            // The fill steps below run only when typeid equals this table value. For any other
            // typeid the method returns true once the schema steps above have succeeded.
            if (typeid == StringTable.GetString2(14213))
            {
                string fillSql = "";
                bool filled = false;

                // Each fill passes the same helper, connectstr and EditionName, together with a
                // query fragment and a second fragment id. The first failed fill returns false at
                // once, and the fills after it are skipped.
                fillSql = StringTable.GetString2(2771711);
                filled = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), fillSql, StringTable.GetString2(1328826), connectstr, EditionName);
                if (!filled)
                {
                    return false;
                }

                fillSql = StringTable.GetString2(2772755);
                filled = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), fillSql, StringTable.GetString2(1327765), connectstr, EditionName);
                if (!filled)
                {
                    return false;
                }

                fillSql = StringTable.GetString2(2773421);
                filled = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), fillSql, StringTable.GetString2(1334353), connectstr, EditionName);
                if (!filled)
                {
                    return false;
                }

                fillSql = StringTable.GetString2(1662313);
                filled = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), fillSql, StringTable.GetString2(1335857), connectstr, EditionName);
                if (!filled)
                {
                    return false;
                }

                fillSql = StringTable.GetString2(1662541);
                filled = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), fillSql, StringTable.GetString2(1338582), connectstr, EditionName);
                if (!filled)
                {
                    return false;
                }

                fillSql = StringTable.GetString2(2774811);
                filled = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), fillSql, StringTable.GetString2(1343663), connectstr, EditionName);
                if (!filled)
                {
                    return false;
                }

                fillSql = StringTable.GetString2(2776365);
                filled = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), fillSql, StringTable.GetString2(1344982), connectstr, EditionName);
                if (!filled)
                {
                    return false;
                }

                fillSql = StringTable.GetString2(2776951);
                filled = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), fillSql, StringTable.GetString2(1345775), connectstr, EditionName);
                if (!filled)
                {
                    return false;
                }

                fillSql = StringTable.GetString2(2777381);
                filled = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), fillSql, StringTable.GetString2(1346586), connectstr, EditionName);
                if (!filled)
                {
                    return false;
                }

                fillSql = StringTable.GetString2(2713110);
                filled = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), fillSql, StringTable.GetString2(1348266), connectstr, EditionName);
                if (!filled)
                {
                    return false;
                }

                fillSql = StringTable.GetString2(2713888);
                filled = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), fillSql, StringTable.GetString2(1348289), connectstr, EditionName);
                if (!filled)
                {
                    return false;
                }

                fillSql = StringTable.GetString2(2777817);
                filled = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), fillSql, StringTable.GetString2(1348330), connectstr, EditionName);
                if (!filled)
                {
                    return false;
                }

                fillSql = StringTable.GetString2(2778871);
                filled = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), fillSql, StringTable.GetString2(2779461), connectstr, EditionName);
                if (!filled)
                {
                    return false;
                }
            }
            // This point is reached only when every step that ran reported success.
            return true;

        }
        #endregion

        #region GetBTypeAPTotalReport往来单位应收付款统计表
        /// <summary>
        /// 往来单位应收付款统计表
        /// </summary>
        /// <param name="STypeID_"></param>
        /// <param name="BTypeID_"></param>
        /// <param name="j"></param>
        /// <param name="CountNub"></param>
        /// <param name="UserId"></param>
        /// <param name="BNum"></param>
        /// <returns></returns>
        public override DataTable GetBTypeAPTotalReport(string DbName, string STypeID_, string BTypeID_, int j, string CountNub, string UserId, string BNum)
        {
            // BNum is passed by ref, so the value tested below is whatever getUserPower leaves in
            // it, which may differ from the caller's argument. The PNum, KNum, ANum, SNum and ENum
            // fields are updated the same way.
            this.getUserPower(DbName, UserId, ref this.PNum, ref BNum, ref this.KNum, ref this.ANum, ref this.SNum, ref this.ENum);
            DataTable tableBTypeAPTotalReport = new DataTable();
            StringBuilder stbSql = new StringBuilder();
            string PowerWhere = "";
            string BGroupBy = "";
            // Two cases give the same unrestricted filter and grouping fragments: a UserId equal
            // to fragment 28461, or a BNum equal to fragment 13187. Every other user gets
            // fragments that contain that user's id.
            if (UserId == StringTable.GetString2(28461))
            {
                PowerWhere = StringTable.GetString2(1389580);
                BGroupBy = StringTable.GetString2(392340);
            }
            else
            {
                if (BNum == StringTable.GetString2(13187))
                {
                    PowerWhere = StringTable.GetString2(1389580);
                    BGroupBy = StringTable.GetString2(392340);
                }
                else
                {
                    // UserId is passed through EscapeSqlLiteral before it is joined into the text,
                    // because it becomes part of a literal in the query.
                    PowerWhere = StringTable.GetString2(1389599) + EscapeSqlLiteral(UserId) + StringTable.GetString2(3548);
                    BGroupBy = StringTable.GetString2(2769465) + EscapeSqlLiteral(UserId) + StringTable.GetString2(1389901);
                }
            }

            stbSql.Append(StringTable.GetString2(2781937));
            stbSql.Append(StringTable.GetString2(2770129));
            stbSql.Append(StringTable.GetString2(2782487));
            stbSql.Append(StringTable.GetString2(2782857));
            // PowerWhere is placed between fixed fragments here, so the filter chosen above limits
            // this part of the query.
            stbSql.Append(StringTable.GetString2(1391716) + PowerWhere + StringTable.GetString2(1569753));
            // BTypeID_ is escaped each time it is placed in the query. j is an int and is added as
            // its decimal digits. BGroupBy is added only in this part.
            stbSql.Append(StringTable.GetString2(1569782) + EscapeSqlLiteral(BTypeID_) + StringTable.GetString2(1352015) + j + StringTable.GetString2(2783225) + BGroupBy + StringTable.GetString2(1570109));
            stbSql.Append(StringTable.GetString2(1570178) + EscapeSqlLiteral(BTypeID_) + StringTable.GetString2(1352015) + j + StringTable.GetString2(1570249));
            stbSql.Append(StringTable.GetString2(2530137) + EscapeSqlLiteral(BTypeID_) + StringTable.GetString2(1392459) + EscapeSqlLiteral(BTypeID_) + StringTable.GetString2(1392494));

            // sql_table receives the empty table built above, and its return value is passed
            // straight back to the caller.
            return SQLDBManger.getDbHelper(DbName).sql_table(stbSql.ToString(), tableBTypeAPTotalReport);
        }
        #endregion

    }
}
