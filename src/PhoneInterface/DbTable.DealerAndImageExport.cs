/*
 * Copies data from a SQL Server database, looked up by name through SQLDBManger, into a local
 * SQLite database used by phone and tablet clients. The dealer sync may first prune the SQLite
 * file, depending on the edition. It then runs an ordered chain of query-and-fill steps through
 * SQLiteFill.SQLiteDataFill and stops at the first step that reports failure. Some of those steps
 * pick their source query from the edition name or from the server's TerminalEdition property. The
 * picture sync copies matching attachment rows in pages of 50 through
 * SQLiteFill.SQLitePicDataFill, and QueryLocal reads the SQLite side into a DataTable for the
 * pruning checks.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using Model;
using DBUtility.DBManager;
using System.Data.SQLite;
using System.Xml.Serialization;
using System.Web;
using Support;

namespace DBUtility.PhoneInterface
{
    public static partial class DbTable
    {
        /// <summary>
        /// 从服务器读取经销商数据至手机平板端
        /// </summary>
        /// <param name="connectstr">SQLite数据库链接串</param>
        public static bool SQLServerReadToSQLite_PublicDealers(string EditionName, string DbName, string Type, string connectstr)
        {
            // The result starts as false and is overwritten by each fill step; the method returns
            // it as soon as it is false, so the caller gets false from whichever step failed
            // first.
            string sqlstr = "";
            bool isSave = false;

            // Only the four editions matched here get local pruning before the sync; for every
            // other edition this method removes no rows from the SQLite file before filling.
            if (EditionName == StringTable.GetString2(1528) || EditionName == StringTable.GetString2(1553) || EditionName == StringTable.GetString2(1578) || EditionName == StringTable.GetString2(1605))
            {
                string sqlstr_1 = @"select * from [sqlite_master]";
                // sqlite_master lists the schema objects stored in the SQLite file; only the first
                // row it returns is used below.
                DataTable dtResult_1 = QueryLocal(connectstr, sqlstr_1);
                if (dtResult_1.Rows.Count > 0)
                {
                    // Empties the first object listed in sqlite_master. The name is formatted into
                    // the SQL text because a table name cannot be passed as a parameter.
                    sqlstr_1 = string.Format(@"delete from {0}", dtResult_1.Rows[0]["name"].ToString());
                    int result_2 = DbHelperSQLite.ExecuteLSql(sqlstr_1, connectstr);
                }
                sqlstr_1 = @"select name from [sqlite_master] where name='exclusiveAttachSetting'  ";
                // Checking sqlite_master first means the delete below only runs when the
                // exclusiveAttachSetting table exists, so files without it do not make the
                // statement fail.
                DataTable dtResult_2 = QueryLocal(connectstr, sqlstr_1);
                if (dtResult_2.Rows.Count > 0)
                {
                    // datetime('now','0 day') gives the current UTC time as 'YYYY-MM-DD HH:MM:SS',
                    // so only rows whose EndDate is earlier than that are removed.
                    sqlstr_1 = string.Format(@"delete from {0} where EndDate < datetime('now','0 day')", dtResult_2.Rows[0][0].ToString());//删除过期的数据
                    int result_3 = DbHelperSQLite.ExecuteLSql(sqlstr_1, connectstr);
                }
            }

            #region 同步公用的内容

            // Each step pairs a server query with a target SQLite table, both taken from
            // StringTable. Steps run strictly in this order. A false result returns at once, so
            // tables filled by earlier steps keep their data and all later steps are skipped.
            sqlstr = StringTable.GetString2(1944116);
            isSave = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sqlstr, StringTable.GetString2(1944248), connectstr, EditionName);
            if (!isSave)
            {
                return isSave;
            }

            sqlstr = StringTable.GetString2(1944285);
            isSave = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sqlstr, StringTable.GetString2(1944425), connectstr, EditionName);
            if (!isSave)
            {
                return isSave;
            }

            sqlstr = StringTable.GetString2(1944472);
            isSave = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sqlstr, StringTable.GetString2(1944630), connectstr, EditionName);
            if (!isSave)
            {
                return isSave;
            }

            sqlstr = StringTable.GetString2(1944677);
            isSave = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sqlstr, StringTable.GetString2(1945107), connectstr, EditionName);
            if (!isSave)
            {
                return isSave;
            }

            sqlstr = StringTable.GetString2(1947514);
            isSave = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sqlstr, StringTable.GetString2(1947674), connectstr, EditionName);
            if (!isSave)
            {
                return isSave;
            }

            sqlstr = StringTable.GetString2(1948179);
            isSave = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sqlstr, StringTable.GetString2(1948288), connectstr, EditionName);
            if (!isSave)
            {
                return isSave;
            }

            sqlstr = StringTable.GetString2(1948315);
            isSave = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sqlstr, StringTable.GetString2(1948501), connectstr, EditionName);
            if (!isSave)
            {
                return isSave;
            }

            sqlstr = StringTable.GetString2(1948562);
            isSave = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sqlstr, StringTable.GetString2(1948938), connectstr, EditionName);
            if (!isSave)
            {
                return isSave;
            }

            sqlstr = StringTable.GetString2(1950745);
            isSave = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sqlstr, StringTable.GetString2(1950957), connectstr, EditionName);
            if (!isSave)
            {
                return isSave;
            }

            sqlstr = StringTable.GetString2(1950992);
            isSave = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sqlstr, StringTable.GetString2(1951286), connectstr, EditionName);
            if (!isSave)
            {
                return isSave;
            }

            sqlstr = StringTable.GetString2(1951325);
            isSave = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sqlstr, StringTable.GetString2(1951543), connectstr, EditionName);
            if (!isSave)
            {
                return isSave;
            }

            sqlstr = StringTable.GetString2(1960955);
            isSave = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sqlstr, StringTable.GetString2(1951870), connectstr, EditionName);
            if (!isSave)
            {
                return isSave;
            }

            sqlstr = StringTable.GetString2(1952651);
            isSave = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sqlstr, StringTable.GetString2(1952839), connectstr, EditionName);
            if (!isSave)
            {
                return isSave;
            }

            sqlstr = StringTable.GetString2(1953456);
            isSave = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sqlstr, StringTable.GetString2(1953672), connectstr, EditionName);
            if (!isSave)
            {
                return isSave;
            }

            sqlstr = StringTable.GetString2(1961205);
            isSave = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sqlstr, StringTable.GetString2(1954316), connectstr, EditionName);
            if (!isSave)
            {
                return isSave;
            }

            sqlstr = StringTable.GetString2(1954343);
            isSave = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sqlstr, StringTable.GetString2(1954523), connectstr, EditionName);
            if (!isSave)
            {
                return isSave;
            }

            sqlstr = StringTable.GetString2(1954560);
            isSave = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sqlstr, StringTable.GetString2(1954780), connectstr, EditionName);
            if (!isSave)
            {
                return isSave;
            }

            sqlstr = StringTable.GetString2(1954817);
            isSave = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sqlstr, StringTable.GetString2(1955023), connectstr, EditionName);
            if (!isSave)
            {
                return isSave;
            }

            sqlstr = StringTable.GetString2(1955058);
            isSave = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sqlstr, StringTable.GetString2(1955208), connectstr, EditionName);
            if (!isSave)
            {
                return isSave;
            }

            #endregion

            // Reads the server's TerminalEdition setting. top 1 limits the query to one row, and
            // sqltoname is given column index 0, the PropertyValue column.
            string totablename = SQLDBManger.getDbHelper(DbName).sqltoname("SELECT top 1 PropertyValue FROM  [dbo].[SYSProperty] WHERE PropertyName='TerminalEdition'", 0);
            // Chooses one of three source queries for WorkTempParameter. This first branch copies
            // every column of the server table as it stands.
            if (totablename == StringTable.GetString2(1049) || totablename == StringTable.GetString2(1428) || totablename == StringTable.GetString2(1453) || totablename == StringTable.GetString2(1478) || totablename == StringTable.GetString2(1503) || totablename == StringTable.GetString2(1528) || totablename == StringTable.GetString2(1622) || totablename == StringTable.GetString2(2746) || totablename == StringTable.GetString2(2773))
            {
                sqlstr = @"select * from [main].[WorkTempParameter]";
            }
            else if (totablename == StringTable.GetString2(1173) || EditionName == StringTable.GetString2(1190) || EditionName == StringTable.GetString2(1207) || EditionName == StringTable.GetString2(1224) || EditionName == StringTable.GetString2(1241) || totablename == StringTable.GetString2(1074) || totablename == StringTable.GetString2(1158) || totablename == StringTable.GetString2(1095) || totablename == StringTable.GetString2(1116) || EditionName == StringTable.GetString2(1137) || totablename == StringTable.GetString2(1955892))
            {
                // This branch matches when either the server's terminal edition or EditionName
                // equals one of the listed strings. A match on EditionName alone is therefore
                // enough to pick this StringTable query, even when the terminal edition is listed
                // in no branch.
                sqlstr = StringTable.GetString2(1961765);
            }
            else
            {
                // Fallback for every other edition: it copies only these eight columns, so any
                // further columns on the server table are not sent to the device.
                sqlstr = @"select WorkTempParaID,WorkTemplateID,ParameterCode,ParameterName,SortNum,[value],[text],Remark from [main].[WorkTempParameter] ";
            }
            // All three branches fill the same WorkTempParameter table; only the source query
            // differs.
            isSave = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sqlstr, "WorkTempParameter", connectstr, EditionName);
            if (!isSave)
            {
                return isSave;
            }

            sqlstr = StringTable.GetString2(1956987);
            isSave = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sqlstr, StringTable.GetString2(1957213), connectstr, EditionName);
            if (!isSave)
            {
                return isSave;
            }

            sqlstr = StringTable.GetString2(1957785);
            isSave = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sqlstr, StringTable.GetString2(1957943), connectstr, EditionName);
            if (!isSave)
            {
                return isSave;
            }

            sqlstr = StringTable.GetString2(1957990);
            isSave = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sqlstr, StringTable.GetString2(1958178), connectstr, EditionName);
            if (!isSave)
            {
                return isSave;
            }

            sqlstr = StringTable.GetString2(1958217);
            isSave = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sqlstr, StringTable.GetString2(1958415), connectstr, EditionName);
            if (!isSave)
            {
                return isSave;
            }

            sqlstr = StringTable.GetString2(1958470);
            isSave = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sqlstr, StringTable.GetString2(1958638), connectstr, EditionName);
            if (!isSave)
            {
                return isSave;
            }

            // For edition names containing this marker, the whole block is skipped, including the
            // edition-specific query and the four fills after it.
            if (!EditionName.Contains(StringTable.GetString2(1955237)))
            {
                // The substring checks run in order and the first match wins. For example, an
                // edition name that contains both this marker and the next one takes this branch.
                if (EditionName.Contains(StringTable.GetString2(1962421)))
                {
                    sqlstr = StringTable.GetString2(1962426);
                    // Each of the four branches writes into the same target table; they differ
                    // only in the server query chosen for that edition.
                    isSave = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sqlstr, StringTable.GetString2(1959404), connectstr, EditionName);
                    if (!isSave)
                    {
                        return isSave;
                    }
                }
                else if (EditionName.Contains(StringTable.GetString2(1963234)))
                {
                    sqlstr = StringTable.GetString2(1963241);
                    isSave = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sqlstr, StringTable.GetString2(1959404), connectstr, EditionName);
                    if (!isSave)
                    {
                        return isSave;
                    }
                }
                else if (EditionName.Contains(StringTable.GetString2(1964649)))
                {
                    sqlstr = StringTable.GetString2(1964656);
                    isSave = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sqlstr, StringTable.GetString2(1959404), connectstr, EditionName);
                    if (!isSave)
                    {
                        return isSave;
                    }
                }
                else
                {
                    // Used when the edition name contains none of the three markers.
                    sqlstr = StringTable.GetString2(1966388);
                    isSave = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sqlstr, StringTable.GetString2(1959404), connectstr, EditionName);
                    if (!isSave)
                    {
                        return isSave;
                    }
                }

                // These four fills run for every edition that entered the block, whichever source
                // query was chosen above.
                sqlstr = StringTable.GetString2(1959445);
                isSave = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sqlstr, StringTable.GetString2(1959605), connectstr, EditionName);
                if (!isSave)
                {
                    return isSave;
                }

                sqlstr = StringTable.GetString2(1959650);
                isSave = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sqlstr, StringTable.GetString2(1959810), connectstr, EditionName);
                if (!isSave)
                {
                    return isSave;
                }

                sqlstr = StringTable.GetString2(1959855);
                isSave = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sqlstr, StringTable.GetString2(1960015), connectstr, EditionName);
                if (!isSave)
                {
                    return isSave;
                }

                sqlstr = StringTable.GetString2(1960060);
                isSave = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sqlstr, StringTable.GetString2(1960330), connectstr, EditionName);
                if (!isSave)
                {
                    return isSave;
                }

                sqlstr = StringTable.GetString2(1960377);
                isSave = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sqlstr, StringTable.GetString2(1960611), connectstr, EditionName);
                if (!isSave)
                {
                    return isSave;
                }
            }

            // Reached only when every step that ran returned true.
            return true;

        }


        /// <summary>
        /// 从服务器读取图片编辑框至手机平板端
        /// </summary>
        /// <param name="connectstr">SQLite数据库链接串</param>
        public static bool SQLServerReadToSQLitePic_Public(string DbName, string Type, string connectstr)
        {
            // Copies tb_Attach rows whose ProcId starts with '2015v2.1.' and whose SpecCode is
            // null, using the same filter for the count and for every page. The connectstr
            // parameter is the SQLite target.
            string sqlstr = "";
            bool isSave = false;

            //插入附件表的数据
            sqlstr = @"SELECT count(attachname) FROM tb_Attach WHERE (ProcId LIKE '2015v2.1.%') AND (SPECCODE IS NULL)";
            // sqltoname returns the count as text, which is then converted to an integer.
            string totablename3 = SQLDBManger.getDbHelper(DbName).sqltoname(sqlstr, 0);
            // Convert.ToInt32 turns a null string into 0, so an empty result takes the
            // single-query branch; non-numeric text throws a FormatException.
            int attachcount = Convert.ToInt32(totablename3);

            // With fewer than 50 matching rows, one unpaged query copies them all. A count of
            // exactly 50 goes to the paged branch and is copied as one page.
            if (attachcount < 50)
            {
                sqlstr = string.Format(@"SELECT  AttachUID, Attachname, ProcID, ProcNode, SpecCode, ReserveValue, AttachType, Flag, Remark, AttachFrom, AttachRange, IsEncrypt, IsPack, OriFileName, newFileName, FileRelativePath, Text1, Text2, Text3, OrgCode, FileCreateDate, DateCreated, CreateUserID, FileSize, AttachData, ImageCode FROM  [dbo].tb_Attach WHERE (ProcId LIKE '2015v2.1.%') AND (SPECCODE IS NULL) ");
                isSave = SQLiteFill.SQLitePicDataFill(SQLDBManger.getDbHelper(DbName), sqlstr, "tb_Attach", connectstr);
                if (!isSave)
                {
                    return false;
                }
            }
            else
            {
                // Page count is the ceiling of count / 50. For example, 120 rows give 2.4, which
                // does not equal the integer quotient 2, so 1 is added to get 3.4, and the loop
                // runs (int)3.4 = 3 times. For 100 rows, 2.0 equals 2 and the loop runs twice.
                float num = (float)attachcount / 50;
                if (num != (attachcount / 50))
                {
                    num = num + 1;
                }
                for (int i = 0; i < (int)num; i++)
                {
                    // Each page skips the first `start` rows by excluding the AttachUID values
                    // returned by a `top {start}` subquery over the same filter, both ordered by
                    // AttachUID. For example, page 2 has start = 50 and takes up to 50 rows
                    // outside the first 50.
                    int start = i * 50;
                    sqlstr = string.Format(@"SELECT top 50 AttachUID, Attachname, ProcID, ProcNode, SpecCode, ReserveValue, AttachType, Flag, Remark, AttachFrom, AttachRange, IsEncrypt, IsPack, OriFileName, newFileName, FileRelativePath, Text1, Text2, Text3, OrgCode, FileCreateDate, DateCreated, CreateUserID, FileSize, AttachData, ImageCode FROM  [dbo].tb_Attach WHERE (ProcId LIKE '2015v2.1.%') AND (SPECCODE IS NULL) AND (AttachUID not in(select top {0} AttachUID FROM  [dbo].tb_Attach WHERE (ProcId LIKE '2015v2.1.%') AND (SPECCODE IS NULL) order by AttachUID)) order by AttachUID ", start);
                    // Every page goes to the same tb_Attach table. If a page fails, the method
                    // returns false and pages copied before it stay in the SQLite file.
                    isSave = SQLiteFill.SQLitePicDataFill(SQLDBManger.getDbHelper(DbName), sqlstr, "tb_Attach", connectstr);
                    if (!isSave)
                    {
                        return false;
                    }
                }
            }

            // True once every page, or the single unpaged query, has been copied.
            return true;

        }

        /// <summary>
        /// Runs a query against the local SQLite file and returns the rows; the pruning checks in
        /// the dealer sync use it to inspect sqlite_master.
        /// </summary>
        private static DataTable QueryLocal(string connectstr, string sql)
        {
            // Both the connection and the adapter are disposed when the method returns, so no
            // connection to the SQLite file stays open after the call.
            using (SQLiteConnection conn = new SQLiteConnection(connectstr))
            using (SQLiteDataAdapter da = new SQLiteDataAdapter(sql, conn))
            {
                DataTable dt = new DataTable();
                // DataAdapter.Fill opens the closed connection itself and closes it again once the
                // rows are read, so no explicit Open call is needed.
                da.Fill(dt);
                return dt;
            }
        }

    }
}
