/*
 * Copies the results of SQL Server queries into SQLite tables. Each SQLiteDataFill call runs one
 * query into a DataSet and rewrites binary image columns as Base64 text in place. It then marks
 * the rows as added, maps the source table name to a SQLite target string, and passes both to
 * DbHelperSQLite.ExecuteSqlUpte. SQLitePicDataFill repeats that path for a single image table, and
 * SQLServerReadToSQLite_Public chains fourteen SQLiteDataFill calls in a fixed order, stopping at
 * the first false. Exceptions caught inside the try blocks come back as false rather than being
 * rethrown.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.SQLite;
using System.IO;
using Support;

namespace DBUtility.PhoneInterface
{
    /// <summary>
    /// SQLite数据库批量插入提高速度
    /// </summary>
    public class SQLiteFill
    {
        #region 数据批量录入
        /// <summary>
        /// 将数据从SQLServer取出，批量写入SQLite数据库表
        /// </summary>
        /// <param name="stock">数据库帮助类</param>
        /// <param name="sqlstr">数据查询语句</param>
        /// <param name="TablesName">表名</param>
        /// <param name="connectstr">数据库连接字符串</param>
        /// <returns>写入是否成功</returns>
        public static bool SQLiteDataFill(DbHelperSQL stock,string sqlstr, string TablesName, string connectstr,string EditionName)
        {
            ///获取的数据集
            DataSet sourceData = new DataSet();
            // Set later by the table-name mapping. If TablesName matches none of its cases, this
            // stays empty and the empty string is what ExecuteSqlUpte receives as its target.
            string SQLWriteTables = "";             ///sqlite写入语句
            SQLiteTransaction sqlitetrance = SQLiteTransactionHolder.SQLiteTransaction;
            try
            {
                #region 获取数据
                // Only these two exact, case-sensitive names use the one-argument Query; every
                // other name is also passed to the two-argument overload. Every later step reads
                // Tables[0], so whichever overload runs must return a DataSet with at least one
                // table.
                if (TablesName == "T_NHSK_CASES" || TablesName == "T_NHSK_note")
                {
                    sourceData = stock.Query(sqlstr);
                }
                else
                {
                    sourceData = stock.Query(sqlstr,TablesName );
                }
                #endregion
                #region 图片处理
                #region 案例
                // The image branches are picked by searching the query text, not TablesName. A
                // query only gets its images converted if its SQL literally contains the table
                // name, with the same letter case, because string.Contains here is an ordinal,
                // case-sensitive match.
                if (sqlstr.Contains("T_NHSK_CASES_BLOB"))
                {
                    // This branch converts only the first row. Any further rows keep their raw
                    // values, and SmallImg is left as the query returned it.
                    if (sourceData.Tables[0].Rows.Count > 0)
                    {
                        // The image column is named by the string StringTable.GetString2 returns.
                        // A DBNull value prints as an empty string, so rows without an image are
                        // skipped. A non-empty value that is not a byte[] makes the cast below
                        // throw, which the catch turns into false.
                        if ((sourceData.Tables[0].Rows[0][StringTable.GetString2(3049082)].ToString()) != "")
                        {
                            ///将图片二进制数据转换到byte[]中
                            object iImg = sourceData.Tables[0].Rows[0][StringTable.GetString2(3049082)];
                            byte[] jbyteImg = (byte[])iImg;
                            // Base64 writes 4 characters for every 3 bytes, rounded up. A 300-byte
                            // image becomes a 400-character string, and a 10-byte image becomes 16
                            // characters (four groups, with padding).
                            string kh64Img = Convert.ToBase64String(jbyteImg);
                            // The DataSet must contain a SmallImg column that accepts a string. If
                            // it does not, the indexer or the value conversion throws, and the
                            // method returns false before anything is written.
                            sourceData.Tables[0].Rows[0]["SmallImg"] = kh64Img;
                            // Commits the edit so the row returns to the Unchanged state. The
                            // SetAdded loop below only works on Unchanged rows (DataRow.SetAdded
                            // throws otherwise), and that loop sits outside the try, so skipping
                            // this call would let the exception escape to the caller.
                            sourceData.AcceptChanges();
                        }
                    }
                }
                #endregion
                #region 证据

                // The three evidence checks form one if/else-if chain, so a query that matches
                // here is never tested against the other two. Because matching is case-sensitive,
                // a query naming only T_NHSK_ZJFILE_NEW does not match this test: "File" and
                // "FILE" differ.
                if (sqlstr.Contains("T_NHSK_ZJFile"))
                {
                    if (sourceData.Tables[0].Rows.Count > 0)
                    {
                        // For this table, images are converted only when EditionName contains
                        // "110"; otherwise the rows pass through unchanged. A null EditionName
                        // throws here and, being inside the try, gives false.
                        if (EditionName.Contains("110"))
                        {
                            // Unlike the first-row-only branch above, this loop visits every row.
                            // Each non-empty ATTMTCONTENT value is encoded into the same row's
                            // SmallImg column.
                            for (int ll = 0; ll < sourceData.Tables[0].Rows.Count; ll++)
                            {
                                if ((sourceData.Tables[0].Rows[ll]["ATTMTCONTENT"].ToString()) != "")
                                {
                                    ///将图片二进制数据转换到byte[]中
                                    object iImg = sourceData.Tables[0].Rows[ll]["ATTMTCONTENT"];
                                    byte[] jbyteImg = (byte[])iImg;
                                    string kh64Img = Convert.ToBase64String(jbyteImg);
                                    sourceData.Tables[0].Rows[ll]["SmallImg"] = kh64Img;
                                    // Accepting after each row keeps every edited row Unchanged,
                                    // which the later SetAdded loop requires.
                                    sourceData.AcceptChanges();
                                }
                            }
                        }


                    }
                }
                else if (sqlstr.Contains("T_NHSK_ZJFILE_NEW"))
                {
                    if (sourceData.Tables[0].Rows.Count > 0)
                    {
                        for (int ll = 0; ll < sourceData.Tables[0].Rows.Count; ll++)
                        {
                            // IsNullOrEmpty gives the same result as the != "" tests in the other
                            // branches, because ToString on a DBNull value yields an empty string.
                            // A non-byte[] value still fails at the cast and ends in false.
                            if (!string.IsNullOrEmpty(sourceData.Tables[0].Rows[ll]["ATTMTCONTENT"].ToString()))
                            {

                                ///将图片二进制数据转换到byte[]中
                                object iImg = sourceData.Tables[0].Rows[ll]["ATTMTCONTENT"];
                                byte[] jbyteImg = (byte[])iImg;
                                string kh64Img = Convert.ToBase64String(jbyteImg);
                                sourceData.Tables[0].Rows[ll]["SmallImg"] = kh64Img;
                                sourceData.AcceptChanges();
                            }
                        }
                    }
                }
                else if (sqlstr.Contains("T_NHSK_ZJBLOB_LOAD"))
                {
                    // The T_NHSK_ZJBLOB_LOAD branch converts every row regardless of EditionName.
                    // It reads the looked-up image column rather than ATTMTCONTENT.
                    if (sourceData.Tables[0].Rows.Count > 0)
                    {
                        for (int ll = 0; ll < sourceData.Tables[0].Rows.Count; ll++)
                        {
                            if ((sourceData.Tables[0].Rows[ll][StringTable.GetString2(3049082)].ToString()) != "".ToString() )
                            {
                                ///将图片二进制数据转换到byte[]中
                                object iImg = sourceData.Tables[0].Rows[ll][StringTable.GetString2(3049082)];
                                byte[] jbyteImg = (byte[])iImg;
                                string kh64Img = Convert.ToBase64String(jbyteImg);
                                // This table receives its Base64 text in TPXXURL instead of
                                // SmallImg, so the DataSet needs a TPXXURL column that accepts a
                                // string.
                                sourceData.Tables[0].Rows[ll]["TPXXURL"] = kh64Img;
                                sourceData.AcceptChanges();
                            }
                        }
                    }
                }
                #endregion
                #endregion
            }
            catch (Exception ex)
            {
                // Any failure while querying or converting returns false before the SQLite write
                // is attempted, so nothing from this call reaches ExecuteSqlUpte.
                return false;
            }
            #region 插入
            // This runs outside the try. If the query produced no table, the
            // IndexOutOfRangeException goes to the caller instead of becoming false. With zero
            // rows, the loops do nothing and the write below still runs with an empty table.
            int i = sourceData.Tables[0].Rows.Count;
           
            if (i < 0)
            {
                return false;
            }
            else
            {
               
                #region for流程
                // Every row of the first table is switched from Unchanged to Added. A writer that
                // acts on row state then treats the whole result set as new rows to insert. Only
                // Tables[0] is marked; any other tables in the DataSet keep their state.
                for (int iy = 0; iy < i; iy++)
                {
                    sourceData.Tables[0].Rows[iy].SetAdded(); ///将source数据集中的数据批量插入SQLite表中
                }
                #endregion                
                ///SQLserver到SQLite数据类型转换

                string SQLserver = TablesName;           ///源数据
                // A C# switch on a string compares exactly and case-sensitively, so "T_NHSK_CASES"
                // matches but "t_nhsk_cases" falls through to default. Some targets are fixed
                // strings and others are a looked-up prefix followed by TablesName.
                switch(SQLserver)
                {
                    #region switch流程
                    // Example: TablesName "T_NHSK_CASES" yields the target "NHSK_CASES". The query
                    // itself went through the one-argument Query above.
                    case "T_NHSK_CASES":
                        {
                            SQLWriteTables = "NHSK_CASES";
                            break;
                        }
                    // The target for "T_NHSK_CASES_BLOB" is the fixed "CASES_BLOB". Its images
                    // were converted only if the query text contained that name.
                    case "T_NHSK_CASES_BLOB":
                        {
                            SQLWriteTables = "CASES_BLOB";
                            break;
                        }
                    case "T_NHSK_note":
                        {
                            SQLWriteTables = StringTable.GetString2(3050634);
                            break;
                        }
                    case "T_NHSK_ZJFile":
                        {
                            // This is the same EditionName test the image step applied to this
                            // table, so the edition that controls conversion also controls the
                            // target. Example: EditionName "X110" gives GetString2(3062218) +
                            // "T_NHSK_ZJFile"; EditionName "X100" gives GetString2(3062420) +
                            // "T_NHSK_ZJFile".
                            if (EditionName.Contains("110"))
                            {
                                SQLWriteTables = StringTable.GetString2(3062218) + TablesName;
                            }
                            else
                            {
                                SQLWriteTables = StringTable.GetString2(3062420) + TablesName;
                            }
                            break;
                        }
                    case "T_NHSK_ZJFILE_NEW":
                        {
                            // T_NHSK_ZJFILE_NEW maps to one fixed looked-up string, with no
                            // edition test and nothing appended.
                            SQLWriteTables = StringTable.GetString2(3050996);
                            break;
                        }
                    case "T_NHSK_ZJBLOB_LOAD":
                        {
                            SQLWriteTables = StringTable.GetString2(3053023);
                            break;
                        }
                    #endregion
                    // Names not listed as literal cases are compared one by one against strings
                    // from StringTable.GetString2, and the first equal string decides the target.
                    // Each comparison makes a fresh lookup, so a name near the end of the chain
                    // costs dozens of calls. A name matching none of them leaves the target empty.
                    default:
                        {
                            // Order matters only if two lookups return the same text; then the
                            // earlier branch wins and the later one is never reached.
                            if (SQLserver == StringTable.GetString2(1860581))
                                SQLWriteTables = StringTable.GetString2(3049296);
                            else if (SQLserver == StringTable.GetString2(2779461))
                                SQLWriteTables = StringTable.GetString2(3049558);
                            else if (SQLserver == StringTable.GetString2(1943509))
                                SQLWriteTables = StringTable.GetString2(3049812);
                            else if (SQLserver == StringTable.GetString2(2716836))
                                SQLWriteTables = StringTable.GetString2(3049962);
                            else if (SQLserver == StringTable.GetString2(1947674))
                                SQLWriteTables = StringTable.GetString2(3050188);
                            else if (SQLserver == StringTable.GetString2(1348695))
                                SQLWriteTables = StringTable.GetString2(3050348);
                            else if (SQLserver == StringTable.GetString2(1943742))
                                SQLWriteTables = StringTable.GetString2(1943554);
                            else if (SQLserver == StringTable.GetString2(1944047))
                                SQLWriteTables = StringTable.GetString2(1943801);
                            else if (SQLserver == StringTable.GetString2(1959605))
                                SQLWriteTables = StringTable.GetString2(1959445);
                            else if (SQLserver == StringTable.GetString2(1959810))
                                SQLWriteTables = StringTable.GetString2(1959650);
                            else if (SQLserver == StringTable.GetString2(1960015))
                                SQLWriteTables = StringTable.GetString2(1959855);
                            else if (SQLserver == StringTable.GetString2(1960611))
                                SQLWriteTables = StringTable.GetString2(1960377);
                            else if (SQLserver == StringTable.GetString2(1944425))
                                SQLWriteTables = StringTable.GetString2(3051240);
                            else if (SQLserver == StringTable.GetString2(1944630))
                                SQLWriteTables = StringTable.GetString2(3051386);
                            else if (SQLserver == StringTable.GetString2(1945107))
                                SQLWriteTables = StringTable.GetString2(3051548);
                            else if (SQLserver == StringTable.GetString2(1944248))
                                SQLWriteTables = StringTable.GetString2(1944116);
                            else if (SQLserver == StringTable.GetString2(3049139))
                                SQLWriteTables = StringTable.GetString2(3051980);
                            else if (SQLserver == StringTable.GetString2(1947471))
                                SQLWriteTables = StringTable.GetString2(3052132);
                            else if (SQLserver == StringTable.GetString2(3049172))
                                SQLWriteTables = StringTable.GetString2(3052304);
                            else if (SQLserver == StringTable.GetString2(1957213))
                                SQLWriteTables = StringTable.GetString2(1956987);
                            else if (SQLserver == StringTable.GetString2(1948136))
                                SQLWriteTables = StringTable.GetString2(3052818);
                            else if (SQLserver == StringTable.GetString2(1948501))
                                SQLWriteTables = StringTable.GetString2(1948315);
                            else if (SQLserver == StringTable.GetString2(1948938))
                                SQLWriteTables = StringTable.GetString2(3053146);
                            else if (SQLserver == StringTable.GetString2(1949407))
                                SQLWriteTables = StringTable.GetString2(1948991);
                            else if (SQLserver == StringTable.GetString2(1949762))
                                SQLWriteTables = StringTable.GetString2(1949444);
                            else if (SQLserver == StringTable.GetString2(1950009))
                                SQLWriteTables = StringTable.GetString2(3053460);
                            else if (SQLserver == StringTable.GetString2(1950236))
                                SQLWriteTables = StringTable.GetString2(3053662);
                            else if (SQLserver == StringTable.GetString2(1950477))
                                SQLWriteTables = StringTable.GetString2(3053818);
                            else if (SQLserver == StringTable.GetString2(1950706))
                                SQLWriteTables = StringTable.GetString2(3053976);
                            else if (SQLserver == StringTable.GetString2(1343769))
                                SQLWriteTables = StringTable.GetString2(3054132);
                            else if (SQLserver == StringTable.GetString2(1333152))
                                SQLWriteTables = StringTable.GetString2(3054231) + TablesName;
                            else if (SQLserver == StringTable.GetString2(1328826))
                                SQLWriteTables = StringTable.GetString2(3054511) + TablesName;
                            else if (SQLserver == StringTable.GetString2(1329835))
                                SQLWriteTables = StringTable.GetString2(3054511) + TablesName;
                            else if (SQLserver == StringTable.GetString2(1327765))
                                SQLWriteTables = StringTable.GetString2(3054735) + TablesName;
                            else if (SQLserver == StringTable.GetString2(1950957))
                                SQLWriteTables = StringTable.GetString2(3054949);
                            else if (SQLserver == StringTable.GetString2(1951286))
                                SQLWriteTables = StringTable.GetString2(3055161);
                            else if (SQLserver == StringTable.GetString2(1955208))
                                SQLWriteTables = StringTable.GetString2(3055457);
                            else if (SQLserver == StringTable.GetString2(1951870))
                                SQLWriteTables = StringTable.GetString2(3055589);
                            else if (SQLserver == StringTable.GetString2(1952247))
                                SQLWriteTables = StringTable.GetString2(3055833);
                            else if (SQLserver == StringTable.GetString2(1952596))
                                SQLWriteTables = StringTable.GetString2(3056171);
                            else if (SQLserver == StringTable.GetString2(1953112))
                                SQLWriteTables = StringTable.GetString2(3056473);
                            else if (SQLserver == StringTable.GetString2(1953403))
                                SQLWriteTables = StringTable.GetString2(3056709);
                            else if (SQLserver == StringTable.GetString2(1956419))
                            {
                                // For this source table the target also depends on EditionName
                                // containing "110". A null EditionName would throw here, outside
                                // any try block, so the exception reaches the caller.
                                if (EditionName.Contains("110"))
                                {
                                    SQLWriteTables = StringTable.GetString2(3056955);
                                }
                                else
                                {
                                    SQLWriteTables = StringTable.GetString2(3057203);
                                }
                            }
                            else if (SQLserver == StringTable.GetString2(1334353))
                                SQLWriteTables = StringTable.GetString2(3057429) + TablesName;
                            else if (SQLserver == StringTable.GetString2(2118559))
                                SQLWriteTables = StringTable.GetString2(3057953) + TablesName;
                            else if (SQLserver == StringTable.GetString2(2119115))
                                SQLWriteTables = StringTable.GetString2(3058099) + TablesName;
                            else if (SQLserver == StringTable.GetString2(1335857))
                                SQLWriteTables = StringTable.GetString2(3058247);
                            else if (SQLserver == StringTable.GetString2(1336646))
                                SQLWriteTables = StringTable.GetString2(3058455);
                            else if (SQLserver == StringTable.GetString2(2120098))
                                SQLWriteTables = StringTable.GetString2(3058691);
                            else if (SQLserver == StringTable.GetString2(1338582))
                                SQLWriteTables = StringTable.GetString2(3058821);
                            else if (SQLserver == StringTable.GetString2(1343663))
                            {
                                // Same edition split as above. Both results still end with
                                // TablesName appended to the chosen prefix.
                                if (EditionName.Contains("110"))
                                {
                                    SQLWriteTables = StringTable.GetString2(3059027) + TablesName;
                                }
                                else
                                {
                                    SQLWriteTables = StringTable.GetString2(3059577) + TablesName;
                                }
                            }
                            else if (SQLserver == StringTable.GetString2(1344982))
                                SQLWriteTables = StringTable.GetString2(3060085) + TablesName;
                            else if (SQLserver == StringTable.GetString2(1345775))
                            {
                                // This branch tests EditionName against a looked-up string rather
                                // than the "110" literal used elsewhere. It then appends
                                // TablesName to whichever prefix it picks.
                                if (EditionName.Contains(StringTable.GetString2(3060375)))
                                {
                                    SQLWriteTables = StringTable.GetString2(3060386) + TablesName;
                                }
                                else
                                {
                                    SQLWriteTables = StringTable.GetString2(3060640) + TablesName;
                                }
                            }
                            else if (SQLserver == StringTable.GetString2(1346586))
                                SQLWriteTables = StringTable.GetString2(3060872) + TablesName;
                            else if (SQLserver == StringTable.GetString2(1666041))
                                SQLWriteTables = StringTable.GetString2(3061106);
                            else if (SQLserver == StringTable.GetString2(1954316))
                                SQLWriteTables = StringTable.GetString2(3061328) + TablesName;
                            else if (SQLserver == StringTable.GetString2(1954523))
                                SQLWriteTables = StringTable.GetString2(3061574);
                            else if (SQLserver == StringTable.GetString2(1954780))
                                SQLWriteTables = StringTable.GetString2(3061746) + TablesName;
                            else if (SQLserver == StringTable.GetString2(1348266))
                                SQLWriteTables = StringTable.GetString2(3061928) + TablesName;
                            else if (SQLserver == StringTable.GetString2(1951543))
                                SQLWriteTables = StringTable.GetString2(3062608) + TablesName;
                            else if (SQLserver == StringTable.GetString2(1952839))
                                SQLWriteTables = StringTable.GetString2(3062748) + TablesName;
                            else if (SQLserver == StringTable.GetString2(1953672))
                                SQLWriteTables = StringTable.GetString2(3062900) + TablesName;
                            else if (SQLserver == StringTable.GetString2(1953881))
                                SQLWriteTables = StringTable.GetString2(3063074) + TablesName;
                            else if (SQLserver == StringTable.GetString2(1955023))
                                SQLWriteTables = StringTable.GetString2(3063206) + TablesName;
                            else if (SQLserver == StringTable.GetString2(3049207))
                                SQLWriteTables = StringTable.GetString2(3063376) + TablesName;
                            else if (SQLserver == StringTable.GetString2(3049250))
                                SQLWriteTables = StringTable.GetString2(3063602);
                            else if (SQLserver == StringTable.GetString2(3049271))
                                SQLWriteTables = StringTable.GetString2(3063713);
                            else if (SQLserver == StringTable.GetString2(1956956))
                                SQLWriteTables = StringTable.GetString2(3063814);
                            else if (SQLserver == StringTable.GetString2(1957400))
                                SQLWriteTables = StringTable.GetString2(3063941);
                            else if (SQLserver == StringTable.GetString2(1956602))
                                SQLWriteTables = StringTable.GetString2(3064068);
                            else if (SQLserver == StringTable.GetString2(1957577))
                                SQLWriteTables = StringTable.GetString2(3064195);
                            else if (SQLserver == StringTable.GetString2(1956779))
                                SQLWriteTables = StringTable.GetString2(3064322);
                            else if (SQLserver == StringTable.GetString2(1957754))
                                SQLWriteTables = StringTable.GetString2(3064449);
                            else if (SQLserver == StringTable.GetString2(1957943))
                                SQLWriteTables = StringTable.GetString2(3064576);
                            else if (SQLserver == StringTable.GetString2(1348289))
                                SQLWriteTables = StringTable.GetString2(3064712);
                            else if (SQLserver == StringTable.GetString2(1348330))
                                SQLWriteTables = StringTable.GetString2(3064936);
                            else if (SQLserver == StringTable.GetString2(1958178))
                                SQLWriteTables = StringTable.GetString2(3065362);
                            else if (SQLserver == StringTable.GetString2(1958415))
                                SQLWriteTables = StringTable.GetString2(3065544);
                            else if (SQLserver == StringTable.GetString2(1946441))
                                SQLWriteTables = StringTable.GetString2(1946235);
                            else if (SQLserver == StringTable.GetString2(1947226))
                                SQLWriteTables = StringTable.GetString2(3065734);
                            else if (SQLserver == StringTable.GetString2(1947889))
                                SQLWriteTables = StringTable.GetString2(1947719);
                            else if (SQLserver == StringTable.GetString2(1958638))
                                SQLWriteTables = StringTable.GetString2(3066028);
                            else if (SQLserver == StringTable.GetString2(1958831))
                                SQLWriteTables = StringTable.GetString2(3066192);
                            else if (SQLserver == StringTable.GetString2(2118732))
                                SQLWriteTables = StringTable.GetString2(3066332);
                            else if (SQLserver == StringTable.GetString2(2118860))
                                SQLWriteTables = StringTable.GetString2(2118751);
                            // Every branch of the default case ends here, whether or not any
                            // comparison matched.
                            break;
                        }
                }
            }
            #region 批量写入
            // The write has its own try, separate from the reading one. Any exception thrown by
            // ExecuteSqlUpte, such as a missing table or a type mismatch in SQLite, becomes false.
            try
            {
                // The DataSet goes to the writer carrying its Base64 columns and with every row
                // marked Added. SQLWriteTables is whatever string the mapping above produced,
                // possibly empty.
                bool iResult = DbHelperSQLite.ExecuteSqlUpte(SQLWriteTables, sourceData, connectstr);
            }
            catch (System.Exception)
            {
                return false;
            }
            // True means the query, the image conversion and the ExecuteSqlUpte call all completed
            // without throwing.
            return true;
            #endregion

            #endregion
        }
        #endregion
        #region 批量写入大量图片信息

        /// <summary>
        /// 批量写入大量图片信息
        /// </summary>
        /// <param name="stock"></param>
        /// <param name="sqlstr"></param>
        /// <param name="TablesName"></param>
        /// <param name="connectstr"></param>
        /// <returns></returns>
        public static bool SQLitePicDataFill(DbHelperSQL stock, string sqlstr, string TablesName, string connectstr)
        {
            // This method takes the same path as SQLiteDataFill but handles only one image table.
            // It has no EditionName parameter, so no branch here depends on an edition.
            DataSet sourceData = new DataSet();
            string SQLWriteTables = "";             ///sqlite写入语句
            SQLiteTransaction sqlitetrance = SQLiteTransactionHolder.SQLiteTransaction;
            try
            {
                #region 获取数据
                // Only "T_NHSK_CASES" uses the one-argument Query here. "T_NHSK_note", which
                // SQLiteDataFill also routes that way, goes to the two-argument overload in this
                // method.
                if (TablesName == "T_NHSK_CASES")
                {
                    sourceData = stock.Query(sqlstr);
                }
                else
                {
                    sourceData = stock.Query(sqlstr, TablesName);
                }
                #endregion
                #region 图片处理

                #region 证据

                // As in SQLiteDataFill, conversion is triggered by the query text, not TablesName.
                // A query that lacks "T_NHSK_ZJBLOB_LOAD" is written out with its images
                // untouched.
                if (sqlstr.Contains("T_NHSK_ZJBLOB_LOAD") )
                {
                    if (sourceData.Tables[0].Rows.Count > 0)
                    {
                        for (int ll = 0; ll < sourceData.Tables[0].Rows.Count; ll++)
                        {
                            // Rows whose looked-up image column is DBNull or otherwise prints
                            // empty are skipped. Any other value must be a byte[], or the cast
                            // throws and the method returns false.
                            if ((sourceData.Tables[0].Rows[ll][StringTable.GetString2(3049082)].ToString()) != "".ToString())
                            {
                                using (MemoryStream ms = new MemoryStream())
                                {

                                    ///将图片二进制数据转换到byte[]中
                                    object iImg = sourceData.Tables[0].Rows[ll][StringTable.GetString2(3049082)];
                                    byte[] jbyteImg = (byte[])iImg;
                                    string kh64Img = Convert.ToBase64String(jbyteImg);
                                    // The encoded image replaces the TPXXURL value in the same
                                    // row. A 3,000-byte image becomes 4,000 characters.
                                    sourceData.Tables[0].Rows[ll]["TPXXURL"] = kh64Img;
                                    // Puts the row back to Unchanged so SetAdded below can be
                                    // called on it without throwing.
                                    sourceData.AcceptChanges();
                                }
                            }
                        }
                    }
                }

                #endregion
                #endregion
            }
            catch (Exception ex)
            {
                // A query or conversion failure returns false before any SQLite write.
                return false;
            }
            #region 插入
            // This runs outside the try. A DataSet with no tables throws here and reaches the
            // caller instead of returning false.
            int i = sourceData.Tables[0].Rows.Count;
            if (i < 0)
            {
                return false;
            }
            else
            {
                #region for流程
                // Marks every row as Added so it is handed to the writer as new, the same step as
                // in SQLiteDataFill.
                for (int iy = 0; iy < i; iy++)
                {
                    sourceData.Tables[0].Rows[iy].SetAdded(); ///将source数据集中的数据批量插入SQLite表中
                }
                #endregion

                ///SQLserver到SQLite数据类型转换

                string SQLserver = TablesName;           ///源数据
                // This is the only name with a target here, an exact, case-sensitive match giving
                // the fixed "NHSK_ZJBLOB_LOAD". Any other TablesName leaves the target empty, and
                // the write below still runs with that empty string.
                if (SQLserver == "T_NHSK_ZJBLOB_LOAD")
                {
                    SQLWriteTables = "NHSK_ZJBLOB_LOAD";
                } 
            }
            #region 批量写入
            // As in SQLiteDataFill, an exception from the writer becomes false; otherwise the
            // method returns true.
            try
            {
                bool iResult = DbHelperSQLite.ExecuteSqlUpte(SQLWriteTables, sourceData, connectstr);
            }
            catch (System.Exception)
            {
                return false;
            }
            return true;
            #endregion

            #endregion
        }
        #endregion

        /// <summary>
        /// 将数据库中的数据读取出并重新写入到SQlite数据中
        /// </summary>
        /// <param name="stock">数据库</param>
        /// <param name="Type">体系格式11为执行系统，9为财产保全系统</param>
        /// <returns>是否成功</returns>
        public static bool SQLServerReadToSQLite_Public(DbHelperSQL stock,string Type,string connectstr,string EditionName)
        {
            // Each step below takes its SQL text from StringTable.GetString2, pairs it with a
            // source table name, and copies one result set through SQLiteDataFill.
            string sqlstr = "";     ///查询数据的sql语句
            bool blResult = false;
            #region 读取数据写入SQLite

            // The SQL text for the first step comes from a string lookup; whether its images get
            // converted depends on that text containing a table name checked in SQLiteDataFill.
            sqlstr = StringTable.GetString2(3066628);
            // The literal "T_NHSK_ZJFile" selects the edition-dependent ZJFile target. EditionName
            // is passed straight through to that choice.
            blResult = SQLiteDataFill(stock, sqlstr, "T_NHSK_ZJFile", connectstr, EditionName);
            // Each step must succeed before the next one runs. A false return stops the sequence,
            // and the steps already completed are not undone in this method.
            if (!blResult)
            {
                return false;
            }

            sqlstr = StringTable.GetString2(3066822);
            // From here on, the table names come from the same lookup keys that SQLiteDataFill's
            // default chain compares against. Each name must equal one of its strings, or the
            // write target would be empty.
            blResult = SQLiteDataFill(stock, sqlstr, StringTable.GetString2(1951543), connectstr, EditionName);
            if (!blResult)
            {
                return false;
            }

            sqlstr = StringTable.GetString2(1952651);
            // Same pattern: query text and table name both come from the string table, and a false
            // result ends the sequence.
            blResult = SQLiteDataFill(stock, sqlstr, StringTable.GetString2(1952839), connectstr, EditionName);
            if (!blResult)
            {
                return false;
            }

            sqlstr = StringTable.GetString2(1953456);
            blResult = SQLiteDataFill(stock, sqlstr, StringTable.GetString2(1953672), connectstr, EditionName);
            if (!blResult)
            {
                return false;
            }

            sqlstr = StringTable.GetString2(1953717);
            // The order of calls is fixed; a failure at this step means the remaining steps never
            // run.
            blResult = SQLiteDataFill(stock, sqlstr, StringTable.GetString2(1953881), connectstr, EditionName);
            if (!blResult)
            {
                return false;
            }

            sqlstr = StringTable.GetString2(3067040);
            // This table's target is a looked-up prefix with the table name appended, as set in
            // SQLiteDataFill's chain.
            blResult = SQLiteDataFill(stock, sqlstr, StringTable.GetString2(1954316), connectstr, EditionName);
            if (!blResult)
            {
                return false;
            }

            sqlstr = StringTable.GetString2(1954343);
            blResult = SQLiteDataFill(stock, sqlstr, StringTable.GetString2(1954523), connectstr, EditionName);
            if (!blResult)
            {
                return false;
            }

            sqlstr = StringTable.GetString2(3067364);
            blResult = SQLiteDataFill(stock, sqlstr, StringTable.GetString2(1954780), connectstr, EditionName);
            if (!blResult)
            {
                return false;
            }

            sqlstr = StringTable.GetString2(1954817);
            // The call order follows the list below; no step depends on the data returned by an
            // earlier one within this method.
            blResult = SQLiteDataFill(stock, sqlstr, StringTable.GetString2(1955023), connectstr, EditionName);
            if (!blResult)
            {
                return false;
            }

            sqlstr = StringTable.GetString2(3067560);
            // This source name maps to a fixed target in SQLiteDataFill, with nothing appended.
            blResult = SQLiteDataFill(stock, sqlstr, StringTable.GetString2(1955208), connectstr, EditionName);
            if (!blResult)
            {
                return false;
            }

            sqlstr = StringTable.GetString2(1962227);
            // For this table, SQLiteDataFill chooses between two targets depending on whether
            // EditionName contains "110".
            blResult = SQLiteDataFill(stock, sqlstr, StringTable.GetString2(1956419), connectstr, EditionName);
            if (!blResult)
            {
                return false;
            }

            sqlstr = StringTable.GetString2(3067685);
            // The last three steps use table names whose lookup keys do not appear among
            // SQLiteDataFill's comparisons. They still reach a target only if the looked-up
            // strings equal a name that the map handles.
            blResult = SQLiteDataFill(stock, sqlstr, StringTable.GetString2(3067788), connectstr, EditionName);
            if (!blResult)
            {
                return false;
            }

            sqlstr = StringTable.GetString2(3067809);
            blResult = SQLiteDataFill(stock, sqlstr, StringTable.GetString2(3067912), connectstr, EditionName);
            if (!blResult)
            {
                return false;
            }

            sqlstr = StringTable.GetString2(3067933);
            // This is the last of the fourteen copy steps.
            blResult = SQLiteDataFill(stock, sqlstr, StringTable.GetString2(3068036), connectstr, EditionName);
            if (!blResult)
            {
                return false;
            }

            #endregion
            // Reached only when all fourteen SQLiteDataFill calls have returned true.
            return true;
        }


    }
}
