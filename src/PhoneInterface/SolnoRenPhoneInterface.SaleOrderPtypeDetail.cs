/*
 * Assembles one SQL statement from fixed text fragments in StringTable, runs it against the
 * database chosen by DbName, and returns the first result table. The user's permission values are
 * loaded first into instance fields shared across the partial class, and they decide which money,
 * amount, price and salesperson fragments go in. Optional date, product, warehouse and other
 * filters are then spliced into a fixed order of fragments. Each caller-supplied value passes
 * through EscapeSqlValue before it is concatenated into the statement.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using Model;
using Support;

namespace DBUtility.PhoneInterface
{
    /// <summary>
    /// 单位定制接口
    /// </summary>
    partial class SolnoRenPhoneInterface : BasePhoneInterface 
    {
        public override DataTable GetSaleOrderPTypeDetailReport(string DbName, string LoginID, string BeginDate, string EndDate, string JHBeginDate, string JHEndDate,
     string STypeID_, string KTypeID_, string BTypeID_, string ETypeID_, string PTypeID_, int CountNub,int NotZreo, int j)
        {
            // getUserPower fills PNum, BNum, KNum, ANum, SNum and ENum by reference for this
            // DbName and LoginID; every branch below reads these fields, so this call must come
            // first.
            getUserPower(DbName, LoginID, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);

            DataTable dt = new DataTable();
            StringBuilder strSql = new StringBuilder();
            string StrMoneyIF = "";
            string StrJinE = "";
            string StrPriceSum = "";
            string strJHWhere = "";
            string yywhere = ""; //营业员过滤
            // When BTypeID_ equals StringTable entry 28461, all permission checks for StrMoneyIF
            // and StrJinE are skipped, both take fixed fragments, and yywhere stays empty;
            // PTypeID_ is compared with the same entry further down.
            if (BTypeID_ == StringTable.GetString2(28461))
            {
                StrMoneyIF = StringTable.GetString2(2306343);
                StrJinE = StringTable.GetString2(392340);
            }
            else
            {
                // Every permission test in this method compares against StringTable entry 13187. A
                // mismatch on PNum selects a different money condition and also sets yywhere,
                // which embeds LoginID.
                if (PNum == StringTable.GetString2(13187))
                {
                    StrMoneyIF = StringTable.GetString2(2306343);
                }
                else
                {
                    StrMoneyIF = StringTable.GetString2(2306364);
                    yywhere = StringTable.GetString2(1395364) + EscapeSqlValue(LoginID) + StringTable.GetString2(75);
                }

                // StrJinE is chosen as a cascade: a BNum match gives a fixed fragment, else a PNum
                // match embeds LoginID once, else KNum decides between LoginID twice (o1) and
                // three times (o2). For example, with BNum and PNum not matching but KNum
                // matching, o1 is used.
                if (BNum == StringTable.GetString2(13187)) StrJinE = StringTable.GetString2(392340);
                else
                {
                    if (PNum == StringTable.GetString2(13187))
                    {
                        StrJinE = StringTable.GetString2(2301898) + EscapeSqlValue(LoginID) + StringTable.GetString2(150291);
                    }
                    else
                    {
                        if (KNum == StringTable.GetString2(13187))
                        {
                            string[] o1 = { StringTable.GetString2(2302021), EscapeSqlValue(LoginID), StringTable.GetString2(1395773), EscapeSqlValue(LoginID), StringTable.GetString2(150291) };
                            StrJinE = string.Concat(o1);
                        }
                        else
                        {
                            string[] o2 = { StringTable.GetString2(2306489), EscapeSqlValue(LoginID), StringTable.GetString2(2306797), EscapeSqlValue(LoginID), StringTable.GetString2(1395773), EscapeSqlValue(LoginID), StringTable.GetString2(150291) };
                            StrJinE = string.Concat(o2);
                        }
                    }
                }

            }

            //计算毛利
            string strPrice = "";
            // strPrice follows its own PNum-then-KNum cascade and is chosen whatever BTypeID_ is.
            if (PNum == StringTable.GetString2(13187))
            {
                strPrice = StringTable.GetString2(2217705);
            }
            else
            {
                if (KNum == StringTable.GetString2(13187))
                {
                    strPrice = StringTable.GetString2(2302574) + EscapeSqlValue(LoginID) + StringTable.GetString2(1389901);
                }
                else
                {
                    string[] d = { StringTable.GetString2(2302714), EscapeSqlValue(LoginID), StringTable.GetString2(2302934), EscapeSqlValue(LoginID), StringTable.GetString2(1389901) };
                    strPrice = string.Concat(d);
                }
            }

            // Each receiving date adds its own clause only when non-empty; with both empty,
            // strJHWhere stays empty and contributes nothing where it is appended with the sale
            // dates.
            if (!string.IsNullOrEmpty(JHBeginDate))
            {
                strJHWhere = strJHWhere + StringTable.GetString2(2302977) + EscapeSqlValue(JHBeginDate) + StringTable.GetString2(3548);
            }

            if (!string.IsNullOrEmpty(JHEndDate))
            {
                strJHWhere = strJHWhere + StringTable.GetString2(2303016) + EscapeSqlValue(JHEndDate) + StringTable.GetString2(3548);
            }


            // These fragments form the statement in exactly this order, so inserting or moving an
            // Append changes where later text lands in the SQL.
            strSql.Append(StringTable.GetString2(2306834));
            strSql.Append(StringTable.GetString2(2306897));
            strSql.Append(StringTable.GetString2(2306962));
            strSql.Append(StringTable.GetString2(2307031));
            strSql.Append(StringTable.GetString2(2307102));
            strSql.Append(StringTable.GetString2(2307177));
            strSql.Append(StringTable.GetString2(2307240));
            strSql.Append(StringTable.GetString2(2307374));
            strSql.Append(StringTable.GetString2(2307562));
            strSql.Append(StringTable.GetString2(2307742));
            strSql.Append(StringTable.GetString2(2307998) + StrMoneyIF);
            strSql.Append(StringTable.GetString2(2308017));
            strSql.Append(StringTable.GetString2(2308122));
            // yywhere is non-empty only when BTypeID_ differs from entry 28461 and PNum does not
            // match entry 13187.
            strSql.Append(StringTable.GetString2(2308227) + yywhere);
            // PTypeID_ is placed into this filter twice, between three fixed fragments.
            if (PTypeID_ != StringTable.GetString2(28461))
            {
                string[] pTypeParts = { StringTable.GetString2(2308359), EscapeSqlValue(PTypeID_), StringTable.GetString2(2308410), EscapeSqlValue(PTypeID_), StringTable.GetString2(2308455) };
                strSql.Append(string.Concat(pTypeParts));
            }
            strSql.Append(StringTable.GetString2(2308470));
            strSql.Append(StringTable.GetString2(2308485));
            strSql.Append(StringTable.GetString2(2308625));
            strSql.Append(StringTable.GetString2(2308708));
            strSql.Append(StringTable.GetString2(2308813));
            strSql.Append(StringTable.GetString2(2308900));
            strSql.Append(StringTable.GetString2(2308917));
            strSql.Append(StringTable.GetString2(2309022));
            strSql.Append(StringTable.GetString2(2309121));
            strSql.Append(StringTable.GetString2(2309196));
            strSql.Append(StringTable.GetString2(2309342));
            strSql.Append(StringTable.GetString2(2309413));
            strSql.Append(StringTable.GetString2(2309470));
            strSql.Append(StringTable.GetString2(2309573) + StrPriceSum + StrJinE);
            // BeginDate and EndDate are inserted unconditionally; a null date becomes null from
            // EscapeSqlValue, and string.Concat treats null elements as empty text.
            string[] dateParts = { StringTable.GetString2(2304918), EscapeSqlValue(BeginDate), StringTable.GetString2(325824), EscapeSqlValue(EndDate), StringTable.GetString2(4510), strJHWhere };
            strSql.Append(string.Concat(dateParts));
            strSql.Append(StringTable.GetString2(2309670));
            strSql.Append(StringTable.GetString2(2309783));
            strSql.Append(StringTable.GetString2(2309858));
            strSql.Append(StringTable.GetString2(2309921));
            strSql.Append(StringTable.GetString2(2310030));
            // The price expression chosen earlier from PNum and KNum goes in here.
            strSql.Append(StringTable.GetString2(2310222) + strPrice);
            strSql.Append(StringTable.GetString2(2310343));
            // The test is against "" only, so a null KTypeID_ still adds the clause, with empty
            // text where the value would be.
            if (KTypeID_ != "")
            {
                string[] kTypeParts = { StringTable.GetString2(2310452), EscapeSqlValue(KTypeID_), StringTable.GetString2(2305580), EscapeSqlValue(KTypeID_), StringTable.GetString2(2305625) };
                strSql.Append(string.Concat(kTypeParts));
            }
            // STypeID_ appears once, between two fixed fragments.
            if (STypeID_ != "")
            {
                strSql.Append(StringTable.GetString2(2305682) + EscapeSqlValue(STypeID_) + StringTable.GetString2(1388700));
            }
            strSql.Append(StringTable.GetString2(2310497));
            strSql.Append(StringTable.GetString2(2310576));
            strSql.Append(StringTable.GetString2(2310641));
            strSql.Append(StringTable.GetString2(2310732));
            strSql.Append(StringTable.GetString2(2310819));
            strSql.Append(StringTable.GetString2(2310914));

            // Only the value 1 adds this extra clause; 0 or any other number leaves it out.
            if (NotZreo == 1)
            {
                strSql.Append(StringTable.GetString2(2311112)); 
            }


            // This closing fragment must stay last, after the optional NotZreo clause.
            strSql.Append(StringTable.GetString2(2311147));

            // Only the first table of the returned DataSet is used; any further result sets are
            // ignored.
            dt = DBManager.SQLDBManger.getDbHelper(DbName).Query(strSql.ToString()).Tables[0];

            return dt;
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil; null is returned unchanged.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
