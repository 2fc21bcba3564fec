/*
 * Carries out dealer-user database work: each method builds one SQL text from fixed Aliases
 * fragments and passes caller-supplied values through EscapeSqlLiteral before splicing them in. It
 * then runs the text on the helper that SQLDBManger.getDbHelper returns for DBName. Read methods
 * return the first DataTable of the result, and write methods return ExcueNoQuery's integer.
 * Several writes batch more than one statement into a single call. IsOrStopBranch is the
 * exception: it only compares names and touches no database.
 */
using System;
using System.Text;
using System.Data;
using Support;

namespace DBUtility.WEBEditionName
{
    public partial class CustomerDataProvider : BaseWEBEditionName
    {
        public override bool IsOrStopBranch(string EditionName)
        {
            // Stays false unless a match is found, so a name that is in neither list returns
            // false.
            bool isCount = false;
            switch (EditionName)
            {
                case Aliases.DefaultBranch_2:
                case Aliases.DefaultBranch_5:
                case "ErpV40教育(分合并版)":
                case "ErpV40经理人":
                case "ErpV40超市":
                case "ErpV40超市(分合并版)":
                case "ErpV40零售快版":
                case "ErpV40零售快版(会员)":
                case "ErpV40餐饮":
                case "ErpV40烟草":
                case "ErpV40母婴":
                case "ErpV40洗涤":
                case "ErpV40：超市":
                    isCount = true;
                    break;
                default:
                    // The keys resolve to more accepted names through StringTable. The loop does
                    // not stop at a match, but the outcome is the same because later keys can only
                    // set the flag to true again.
                    foreach (int key in new int[] { 1664, 1689, 1714, 1739, 1764, 1789, 1814, 1839, 1864, 1889, 1914, 1933, 2596, 2633, 488139 })
                    {
                        if (EditionName == StringTable.GetString2(key))
                            isCount = true;
                    }
                    break;
            }
            return isCount;

        }
        public override string IsDealerUserPower(string DBName)
        {
            string sql = Aliases.ColumnName_2;
            // The fixed query runs as-is with 0 passed to sqltoname, and whatever string sqltoname
            // produces is returned unchanged.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).sqltoname(sql, 0);
        }
        public override DataTable GetDealerEditionTableList(string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(Aliases.TableName);
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
        public override int DealerLoginSet(string loginid, string loginset, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Only "2" and "1" select a statement. Any other value leaves the builder empty, so an
            // empty string is sent to ExcueNoQuery.
            if (loginset == "2")
            {
                strSql.Append(string.Format(Aliases.SqlString, EscapeSqlLiteral(loginid)));
            }
            else if (loginset == "1")
            {
                strSql.Append(string.Format(Aliases.SqlString_1, EscapeSqlLiteral(loginid)));
            }
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }
        public override int DealerIsStop(string loginid, string isstop, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Same selection rule as DealerLoginSet: values other than "2" or "1" execute an empty
            // string.
            if (isstop == "2")
            {
                strSql.Append(string.Format(Aliases.SqlString_2, EscapeSqlLiteral(loginid)));
            }
            else if (isstop == "1")
            {
                strSql.Append(string.Format(Aliases.SqlString_3, EscapeSqlLiteral(loginid)));
            }
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }
        public override int DelDealerEditions(string num, string loginid, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Both statements go into one batch, so one ExcueNoQuery call runs them in order. The
            // second is keyed by loginid alone, while the first also uses num.
            strSql.Append(string.Concat(Aliases.SqlString_4, EscapeSqlLiteral(loginid), Aliases.TableLengthCon, EscapeSqlLiteral(num), Aliases.TableName_1));
            strSql.Append(string.Format(Aliases.SqlString_5, EscapeSqlLiteral(loginid)));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());

        }
        public override DataTable GetCustomerById(string customerid, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            string sqlwhere = string.Empty;
            // For an empty customerid the array has length 0, the loop is skipped, and the result
            // is SqlString_6 with its last two characters cut off.
            string[] loginstrlist = new string[customerid.Length];
            if (!string.IsNullOrEmpty(customerid))
            {
                loginstrlist = customerid.Split(new char[] { ';' });
            }
            else
            {
                sqlwhere = Aliases.SqlString_6;
            }
            for (int i = 0; i < loginstrlist.Length; i++)
            {
                // Each ';'-separated entry is expected to look like "value,flag". Flag "2" uses
                // SqlFormat, and any other flag uses SqlFormat_1. Both formats receive the clause
                // built so far as {0}, so the clauses pile up in input order. For "A,2;B,1",
                // SqlFormat wraps A, and SqlFormat_1 then wraps that result together with B.
                string[] lists = loginstrlist[i].Split(new char[] { ',' });
                string value = EscapeSqlLiteral(lists[0]);
                if (lists[1] == "2")
                    sqlwhere = string.Format(Aliases.SqlFormat, sqlwhere, value);
                else
                {
                    // A bare "%" is compared before escaping. The last character of its escaped
                    // form is then dropped before it goes into the clause.
                    if (lists[0] == "%")
                        sqlwhere = string.Format(Aliases.SqlFormat_1, sqlwhere, value.Remove(value.Length - 1, 1));
                    else
                        sqlwhere = string.Format(Aliases.SqlFormat_1, sqlwhere, value);
                }
            }
            // Cuts two characters from the end of the combined clause before it is placed into
            // SqlString_7.
            sqlwhere = sqlwhere.Remove(sqlwhere.Length - 2, 2);
            strSql.Append(string.Format(Aliases.SqlString_7, sqlwhere));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
        public override int InsertDealerUsers(DataTable dt, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // An empty table appends nothing, so an empty string is executed.
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Each row adds two statements. The first takes ColumnName_3 to ColumnName_6
                    // plus the current time in SqlStringFormat, and DateTime.Now is read per row,
                    // so rows in one batch can carry different times. The second uses ColumnName_3
                    // twice.
                    strSql.Append(string.Concat(Aliases.SqlString_8, EscapeSqlLiteral(dt.Rows[i][Aliases.ColumnName_3].ToString()), Aliases.SqlString_9, EscapeSqlLiteral(dt.Rows[i][Aliases.ColumnName_4].ToString()), Aliases.SqlString_10, DateTime.Now.ToString(Aliases.SqlStringFormat), Aliases.SqlString_11, EscapeSqlLiteral(dt.Rows[i][Aliases.ColumnName_5].ToString()), Aliases.SqlString_12, EscapeSqlLiteral(dt.Rows[i][Aliases.ColumnName_6].ToString()), Aliases.SqlString_13));
                    strSql.Append(string.Concat(Aliases.SqlString_14, EscapeSqlLiteral(dt.Rows[i][Aliases.ColumnName_3].ToString()), Aliases.SqlString_15, EscapeSqlLiteral(dt.Rows[i][Aliases.ColumnName_3].ToString()), Aliases.SqlString_16));
                }
            }
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }
        public override int SetNextDealerUsers(string id, string name, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // id and name each appear twice in the single statement, interleaved with SqlString_17
            // to SqlString_21.
            strSql.Append(string.Concat(Aliases.SqlString_17, EscapeSqlLiteral(id), Aliases.SqlString_18, EscapeSqlLiteral(name), Aliases.SqlString_19, EscapeSqlLiteral(id), Aliases.SqlString_20, EscapeSqlLiteral(name), Aliases.SqlString_21));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        public override int SetDealerProducer(string btypeid, string fullname, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(string.Concat(Aliases.SqlString_22, EscapeSqlLiteral(btypeid), Aliases.SqlString_23, EscapeSqlLiteral(fullname), Aliases.SqlString_24));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }
        public override int UpdateDealerUserRights(string LoginName, string empid, string empname, string salid, string salname, string clientid, string clientname, string password, string comment, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Placeholder order differs from parameter order. {0} and {1} are the client pair, {2}
            // and {3} the emp pair, {4} and {5} the sal pair, then password, comment, and
            // LoginName as {8}.
            strSql.Append(string.Format(Aliases.SqlFormatString, EscapeSqlLiteral(clientname), EscapeSqlLiteral(clientid), EscapeSqlLiteral(empname), EscapeSqlLiteral(empid), EscapeSqlLiteral(salname), EscapeSqlLiteral(salid), EscapeSqlLiteral(password), EscapeSqlLiteral(comment), EscapeSqlLiteral(LoginName)));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }
        public override DataTable GetRightsTableLists(string SetUserTypeID, string parid, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            StringBuilder strWhere = new StringBuilder();
            StringBuilder strSql1 = new StringBuilder();
            strSql1.Append(Aliases.SqlWhere);
            // Blank or whitespace-only filters add no clause. When both are set, the parid clause
            // comes before the SetUserTypeID clause.
            if (parid.Trim() != "")
            {
                strWhere.Append(string.Format(Aliases.SqlFormat_2, EscapeSqlLiteral(parid), Aliases.FieldName));
            }
            if (SetUserTypeID.Trim() != "")
            {
                strWhere.Append(string.Format(Aliases.SqlFormat_3, EscapeSqlLiteral(SetUserTypeID), StringTable.GetString2(4510)));
                strSql.Append(Aliases.SqlString_25 + strWhere + strSql1 + Aliases.TableNameCon);
            }
            else
            {
                strSql.Append(Aliases.SqlString_26 + strWhere + strSql1 + StringTable.GetString2(317801));
            }
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
    }
}
