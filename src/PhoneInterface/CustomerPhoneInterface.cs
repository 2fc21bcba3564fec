/*
 * Adds a customer record to a SQL database and then syncs it through an edition-specific phone
 * interface; rebuilds working tables and copies a series of query results into a SQLite store; and
 * builds a per-customer totals report filtered by the caller's permissions. Every database call
 * goes through SQLDBManger.getDbHelper(DbName), so each method works on whichever database DbName
 * selects. SQL text is assembled from StringTable fragments joined with caller values, and the
 * text values pass through EscapeSqlText first. The methods do not depend on one another; only the
 * report method reads the permission fields that getUserPower fills.
 */
using DBUtility;
using DBUtility.DBManager;
using Support;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace DBUtility.PhoneInterface
{
    internal partial class CustomerPhoneInterface : PriceTypeSyncer
    {
        public CustomerPhoneInterface()
        {
        }

        /// <summary>
        /// Doubles every single quote so a value can sit inside a quoted SQL string literal, for
        /// example O'Neil becomes O''Neil; null passes through as null, which string.Concat then
        /// treats as empty.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns the value that the lookup after the insert yields, or an empty string when the
        /// insert produces no rows. Many arguments are written into the new record, and others are
        /// only forwarded to the follow-up update or insert calls.
        /// </summary>
        public override string AddBtype(string DbName, string editionname, string Parid, string UserCode, string FullName, string TelAndAddress, string LinkMan1, string LinkMobile1, string LinkTel1, string LinkComment1, string pricetype, string ETypeID, string UpdateReason, string Image1, string Image2, string Image3, string Longitude, string Latitude, string Distance, string LineID, string loginid, string GatherBTypeID)
        {
            // Looks up the parent record by Parid. The code expects at least one row, because
            // Rows[0] below throws on an empty result before anything is written.
            string sql = string.Concat(StringTable.GetString2(1763813), EscapeSqlText(Parid), StringTable.GetString2(16329));
            DataTable customClassified = SQLDBManger.getDbHelper(DbName).Query(sql.ToString()).Tables[0];
            // The parent's class value is copied into the new record under the same key, so the
            // child inherits the parent's classification.
            string classValue = customClassified.Rows[0][StringTable.GetString2(1622538)].ToString();
            // Maps field names to values for the insert. FullName fills two fields, and the fields
            // this method has no input for are set to empty strings or to one fixed constant.
            Dictionary<string, object> addNum = new Dictionary<string, object>();
            DataTable dt_update = new DataTable();
            addNum[StringTable.GetString2(1299615)] = Parid;
            addNum[StringTable.GetString2(1290810)] = StringTable.GetString2(1233571);
            addNum[StringTable.GetString2(29313)] = FullName;
            addNum[StringTable.GetString2(1290847)] = FullName;
            addNum[StringTable.GetString2(249565)] = UserCode;
            addNum[StringTable.GetString2(1290882)] = LinkTel1;
            addNum[StringTable.GetString2(1299639)] = TelAndAddress;
            addNum[StringTable.GetString2(1299666)] = string.Empty;
            addNum[StringTable.GetString2(96459)] = LinkMan1;
            addNum[StringTable.GetString2(1291736)] = string.Empty;
            addNum[StringTable.GetString2(1622523)] = string.Empty;
            addNum[StringTable.GetString2(1299710)] = StringTable.GetString2(2997);
            addNum[StringTable.GetString2(1299729)] = StringTable.GetString2(2997);
            addNum[StringTable.GetString2(29576)] = LinkComment1;
            addNum[StringTable.GetString2(1617829)] = string.Empty;
            addNum[StringTable.GetString2(1622538)] = classValue;
            addNum[StringTable.GetString2(1763880)] = GatherBTypeID;
            addNum[StringTable.GetString2(1622555)] = string.Empty;
            addNum[StringTable.GetString2(1622576)] = string.Empty;
            // Turns the incoming price type into the stored code through seven exact,
            // case-sensitive string matches. Any other value, including null, leaves the code as
            // an empty string rather than failing.
            string priceTypeValue = "";
            if (pricetype == StringTable.GetString2(39039))
            {
                priceTypeValue = StringTable.GetString2(14213);
            }
            else if (pricetype == StringTable.GetString2(657345))
            {
                priceTypeValue = StringTable.GetString2(14402);
            }
            else if (pricetype == StringTable.GetString2(1622583))
            {
                priceTypeValue = StringTable.GetString2(889);
            }
            else if (pricetype == StringTable.GetString2(657469))
            {
                priceTypeValue = StringTable.GetString2(1281524);
            }
            else if (pricetype == StringTable.GetString2(1622594))
            {
                priceTypeValue = StringTable.GetString2(677);
            }
            else if (pricetype == StringTable.GetString2(1622605))
            {
                priceTypeValue = StringTable.GetString2(2327);
            }
            else if (pricetype == StringTable.GetString2(1622616))
            {
                priceTypeValue = StringTable.GetString2(2287);
            }
            addNum[StringTable.GetString2(1622627)] = priceTypeValue;
            addNum[StringTable.GetString2(1622644)] = StringTable.GetString2(2997);
            addNum[StringTable.GetString2(1622665)] = StringTable.GetString2(2997);
            addNum[StringTable.GetString2(1622680)] = StringTable.GetString2(2997);
            addNum[StringTable.GetString2(201410)] = StringTable.GetString2(2997);
            addNum[StringTable.GetString2(1622691)] = string.Empty;
            addNum[StringTable.GetString2(1299867)] = string.Empty;
            addNum[StringTable.GetString2(1622712)] = string.Empty;
            addNum[StringTable.GetString2(1622727)] = StringTable.GetString2(2997);
            addNum[StringTable.GetString2(1622744)] = string.Empty;
            addNum[StringTable.GetString2(1622757)] = string.Empty;
            addNum[StringTable.GetString2(96489)] = LinkMobile1;
            addNum[StringTable.GetString2(1822603)] = StringTable.GetString2(2997);
            addNum[StringTable.GetString2(1763897)] = string.Empty;
            addNum[StringTable.GetString2(1763914)] = string.Empty;
            addNum[StringTable.GetString2(1763931)] = string.Empty;
            addNum[StringTable.GetString2(1763948)] = string.Empty;
            addNum[StringTable.GetString2(1763965)] = string.Empty;
            addNum[StringTable.GetString2(1763982)] = string.Empty;
            addNum[StringTable.GetString2(1763999)] = string.Empty;
            addNum[StringTable.GetString2(1764016)] = string.Empty;
            addNum[StringTable.GetString2(1622776)] = "";
            // Hands the table name and the field map to sql_table_cm. The returned table is
            // copied, and its row count decides whether the follow-up steps run.
            dt_update = SQLDBManger.getDbHelper(DbName).sql_table_cm(StringTable.GetString2(1622795), dt_update, addNum).Copy();
            string re = "";
            if (dt_update.Rows.Count > 0)
            {
                if (dt_update.Rows.Count > 0)
                {
                    // Reads column 0 of a lookup keyed on the escaped UserCode and FullName. The
                    // result, re, identifies the record to the follow-up calls and is also the
                    // method's return value.
                    re = SQLDBManger.getDbHelper(DbName).sqltoname(string.Concat(new string[]
                    {
                        StringTable.GetString2(1300736),
                        EscapeSqlText(UserCode),
                        StringTable.GetString2(1292167),
                        EscapeSqlText(FullName),
                        StringTable.GetString2(3548)
                    }), 0);
                }
                // Any exception in the follow-up steps is caught and discarded, so the method
                // still returns re even if the phone-side update, the coordinate save or the line
                // assignment fails partway through.
                try
                {
                    // When re equals this particular constant, every follow-up step is skipped.
                    if (re == StringTable.GetString2(3441))
                    {
                    }
                    else
                    {
                        // The phone interface is picked by edition name. If a record for re
                        // already exists there, it is updated; otherwise this class's own insert
                        // is used instead, so each record goes down exactly one of the two paths.
                        BasePhoneInterface phoneInterface = PhoneInterfaceManger.getPhoneInterfaceVersion(editionname);
                        if (phoneInterface.UpdateCustomerifexists(DbName, re))
                        {
                            if (phoneInterface.UpdateCustomerupdate(DbName, re, loginid, TelAndAddress, TelAndAddress, UpdateReason, LinkMan1, LinkMobile1, Image1, Image2, Image3, Longitude, Latitude, Distance, LineID, FullName, LinkMobile1, pricetype))
                            {
                            }
                        }
                        else if (UpdateCustomerinsertdatashenhe(DbName, "", re, loginid, TelAndAddress, TelAndAddress, UpdateReason, LinkMan1, LinkMobile1, Image1, Image2, Image3, Longitude, Latitude, Distance, LineID, loginid, FullName, LinkMobile1))
                        {
                        }
                        // Coordinates are saved only when Longitude is non-empty. Latitude is not
                        // checked separately.
                        if (Longitude.ToString() != "")
                        {
                            bool saveLongLat = savedata(DbName, re, Longitude, Latitude);
                        }
                        // A line is assigned only when LineID is non-empty. A null LineID is
                        // skipped as well.
                        if (!string.IsNullOrEmpty(LineID))
                        {
                            insertnewbtypeid(DbName, re, LineID, loginid);
                        }
                    }
                }
                catch
                {
                }
                return re;
            }
            return re;
        }

        /// <summary>
        /// Returns true only if every step succeeds. The steps run in a fixed order and the method
        /// stops at the first failure, so later tables are never filled after an earlier step
        /// fails. An ExecuteSql result below zero counts as failure, while zero affected rows still
        /// passes.
        /// </summary>
        public override bool Belrator_PriceType_BasicInfoData_FillSqlite(string DbName, string connectstr, string typeid, string EditionName)
        {
            int i = -1;
            bool result = false;
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append(StringTable.GetString2(1324147));
            // Four edition names share one setup script. Every other edition gets a script that
            // alternates one repeated fragment with six distinct ones, plus a final fragment.
            if (EditionName == StringTable.GetString2(460) || EditionName == StringTable.GetString2(475) || EditionName == StringTable.GetString2(490) || EditionName == StringTable.GetString2(505))
            {
                sbSql.Append(StringTable.GetString2(1764323));
                sbSql.Append(StringTable.GetString2(1764471));
                sbSql.Append(StringTable.GetString2(1764685));
                sbSql.Append(StringTable.GetString2(1765003));
            }
            else
            {
                sbSql.Append(StringTable.GetString2(1324219));
                sbSql.Append(StringTable.GetString2(1765201));
                sbSql.Append(StringTable.GetString2(1324219));
                sbSql.Append(StringTable.GetString2(1765290));
                sbSql.Append(StringTable.GetString2(1324219));
                sbSql.Append(StringTable.GetString2(1765379));
                sbSql.Append(StringTable.GetString2(1324219));
                sbSql.Append(StringTable.GetString2(1765468));
                sbSql.Append(StringTable.GetString2(1324219));
                sbSql.Append(StringTable.GetString2(1765557));
                sbSql.Append(StringTable.GetString2(1324219));
                sbSql.Append(StringTable.GetString2(1765646));
                sbSql.Append(StringTable.GetString2(1324219));
                sbSql.Append(StringTable.GetString2(1648128));
            }
            i = SQLDBManger.getDbHelper(DbName).ExecuteSql(sbSql.ToString());
            if (i < 0)
            {
                return result;
            }
            // Setting Length to 0 empties the builder so it can be reused for the next statement
            // without allocating a new one.
            sbSql.Length = 0;
            sbSql.Append(StringTable.GetString2(1325110));
            i = SQLDBManger.getDbHelper(DbName).ExecuteSql(sbSql.ToString());
            if (i < 0)
            {
                return result;
            }
            // Only the same four editions get this extra statement, and it runs after the shared
            // second step.
            if (EditionName == StringTable.GetString2(460) || EditionName == StringTable.GetString2(475) || EditionName == StringTable.GetString2(490) || EditionName == StringTable.GetString2(505))
            {
                sbSql.Length = 0;
                sbSql.Append(StringTable.GetString2(1765737));
                i = SQLDBManger.getDbHelper(DbName).ExecuteSql(sbSql.ToString());
                if (i < 0)
                {
                    return result;
                }
            }
            sbSql = new StringBuilder();
            sbSql.Append(StringTable.GetString2(1648302));
            sbSql.Append(StringTable.GetString2(1325588));
            sbSql.Append(StringTable.GetString2(1325726));
            // Whatever this cleanup statement returns is never checked, so it cannot stop the
            // sync.
            int cleanupResult = SQLDBManger.getDbHelper(DbName).ExecuteSql(sbSql.ToString());
            sbSql = new StringBuilder();
            sbSql.Append(StringTable.GetString2(1325906));
            // Puts the current local time, in the StringTable format, into the statement text.
            // Each run therefore stamps the time at which it executed.
            string timeSql = StringTable.GetString2(1766131);
            sbSql.Append(string.Concat(timeSql, DateTime.Now.ToString(StringTable.GetString2(21939)), StringTable.GetString2(1766291)));
            sbSql.Append(StringTable.GetString2(1766340));
            sbSql.Append(StringTable.GetString2(1326531));
            sbSql.Append(StringTable.GetString2(1766465));
            i = SQLDBManger.getDbHelper(DbName).ExecuteSql(sbSql.ToString());
            if (i < 0)
            {
                return result;
            }
            // sql_table_run returns a bool rather than a count. A false result ends the method
            // with false.
            result = SQLDBManger.getDbHelper(DbName).sql_table_run(StringTable.GetString2(1326936));
            if (!result)
            {
                return result;
            }
            string sql1 = "";
            string sql2 = "";
            string sql3 = StringTable.GetString2(401592);
            // The first cell of this query picks the pair of queries used for the first two SQLite
            // fills: an empty value selects one pair, three named values or groups of values each
            // select their own pair, any other value selects a default pair, and no rows at all
            // selects yet another pair.
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(sql3).Tables[0];
            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0][0].ToString() == "")
                {
                    sql1 = StringTable.GetString2(1649341);
                    sql2 = StringTable.GetString2(1650333);
                }
                else if (dt.Rows[0][0].ToString() == StringTable.GetString2(401732) || dt.Rows[0][0].ToString() == StringTable.GetString2(1651091))
                {
                    sql1 = StringTable.GetString2(1651100);
                    sql2 = StringTable.GetString2(1652080);
                }
                else if (dt.Rows[0][0].ToString() == StringTable.GetString2(1652762))
                {
                    sql1 = StringTable.GetString2(1652779);
                    sql2 = StringTable.GetString2(1654023);
                }
                else if (dt.Rows[0][0].ToString() == StringTable.GetString2(490082) || dt.Rows[0][0].ToString() == StringTable.GetString2(402204))
                {
                    sql1 = StringTable.GetString2(1655957);
                    sql2 = StringTable.GetString2(1657007);
                }
                else
                {
                    sql1 = StringTable.GetString2(1657755);
                    sql2 = StringTable.GetString2(1658751);
                }
            }
            else
            {
                sql1 = StringTable.GetString2(1659447);
                sql2 = StringTable.GetString2(1660373);
            }
            // Each SQLiteDataFill call runs a query through the same helper and writes the result
            // into the named target in the store given by connectstr. There are thirteen calls in
            // all: the two chosen above, then eleven fixed ones.
            result = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sql1, StringTable.GetString2(1328826), connectstr, EditionName);
            if (!result)
            {
                return false;
            }
            result = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sql2, StringTable.GetString2(1327765), connectstr, EditionName);
            if (!result)
            {
                return false;
            }
            // From here on, sql1 is reused for each fixed query. Only the target names and the
            // query text change from fill to fill.
            sql1 = StringTable.GetString2(1766532);
            result = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sql1, StringTable.GetString2(1329835), connectstr, EditionName);
            if (!result)
            {
                return false;
            }
            sql1 = StringTable.GetString2(1767660);
            result = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sql1, StringTable.GetString2(1334353), connectstr, EditionName);
            if (!result)
            {
                return false;
            }
            sql1 = StringTable.GetString2(1662313);
            result = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sql1, StringTable.GetString2(1335857), connectstr, EditionName);
            if (!result)
            {
                return false;
            }
            sql1 = StringTable.GetString2(1768796);
            result = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sql1, StringTable.GetString2(1338582), connectstr, EditionName);
            if (!result)
            {
                return false;
            }
            sql1 = StringTable.GetString2(1820613);
            result = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sql1, StringTable.GetString2(1343663), connectstr, EditionName);
            if (!result)
            {
                return false;
            }
            sql1 = StringTable.GetString2(1664491);
            result = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sql1, StringTable.GetString2(1344982), connectstr, EditionName);
            if (!result)
            {
                return false;
            }
            sql1 = StringTable.GetString2(1664983);
            result = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sql1, StringTable.GetString2(1345775), connectstr, EditionName);
            if (!result)
            {
                return false;
            }
            sql1 = StringTable.GetString2(1665335);
            result = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sql1, StringTable.GetString2(1346586), connectstr, EditionName);
            if (!result)
            {
                return false;
            }
            sql1 = StringTable.GetString2(1665697);
            result = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sql1, StringTable.GetString2(1666041), connectstr, EditionName);
            if (!result)
            {
                return false;
            }
            sql1 = StringTable.GetString2(1771382);
            result = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sql1, StringTable.GetString2(1348266), connectstr, EditionName);
            if (!result)
            {
                return false;
            }
            sql1 = StringTable.GetString2(1666910);
            result = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sql1, StringTable.GetString2(1348695), connectstr, EditionName);
            if (!result)
            {
                return false;
            }
            // This point is reached only after all thirteen fills return true.
            return true;
        }

        /// <summary>
        /// Builds one SQL batch for the customer BTypeID_ and returns the rows that sql_table loads
        /// into a new DataTable.
        /// </summary>
        public override DataTable GetBTypeAPTotalReport(string DbName, string STypeID_, string BTypeID_, int j, string CountNub, string UserId, string BNum)
        {
            // BNum is passed by ref, so the value tested below is the one left after getUserPower
            // returns, not necessarily the caller's argument. The other permission fields are
            // filled by the same call.
            getUserPower(DbName, UserId, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            DataTable dt = new DataTable();
            StringBuilder sbsql = new StringBuilder();
            string strBFilter = "";
            string strSFilter = "";
            // One specific UserId, or a BNum equal to one specific value, gets the unrestricted
            // filters. Both branches set the same pair, and every other user gets filters built
            // around the escaped UserId.
            if (UserId == StringTable.GetString2(28461))
            {
                strBFilter = StringTable.GetString2(1389580);
                strSFilter = StringTable.GetString2(392340);
            }
            else if (BNum == StringTable.GetString2(13187))
            {
                strBFilter = StringTable.GetString2(1389580);
                strSFilter = StringTable.GetString2(392340);
            }
            else
            {
                strBFilter = string.Concat(StringTable.GetString2(1389599), EscapeSqlText(UserId), StringTable.GetString2(3548));
                strSFilter = string.Concat(StringTable.GetString2(1567993), EscapeSqlText(UserId), StringTable.GetString2(1389901));
            }
            sbsql.Append(StringTable.GetString2(1568125));
            sbsql.Append(StringTable.GetString2(1568311));
            sbsql.Append(StringTable.GetString2(1568695));
            sbsql.Append(StringTable.GetString2(1569033));
            sbsql.Append(StringTable.GetString2(1569417));
            // The customer filter goes into one fixed spot in the query; strSFilter goes into a
            // later fragment that also carries the customer id and j.
            sbsql.Append(string.Concat(StringTable.GetString2(1394530), strBFilter, StringTable.GetString2(1569753)));
            // j is an int and is concatenated as its decimal text, so a value of 3 goes into the
            // SQL as 3. BTypeID_ appears four times in the batch, each time escaped.
            string s = string.Concat(new object[]
            {
                StringTable.GetString2(1569782),
                EscapeSqlText(BTypeID_),
                StringTable.GetString2(1352015),
                j,
                StringTable.GetString2(1569849),
                strSFilter,
                StringTable.GetString2(1570109)
            });
            sbsql.Append(s);
            string str = string.Concat(new object[]
            {
                StringTable.GetString2(1570178),
                EscapeSqlText(BTypeID_),
                StringTable.GetString2(1352015),
                j,
                StringTable.GetString2(1570249)
            });
            sbsql.Append(str);
            string[] strArray = new string[]
            {
                StringTable.GetString2(1392386),
                EscapeSqlText(BTypeID_),
                StringTable.GetString2(1570316),
                EscapeSqlText(BTypeID_),
                StringTable.GetString2(1570349)
            };
            sbsql.Append(string.Concat(strArray));
            return SQLDBManger.getDbHelper(DbName).sql_table(sbsql.ToString(), dt);
        }
    }
}
