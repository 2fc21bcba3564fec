/*
 * Builds SQL for dealer bank selectors, rights updates and copying, mobile and service trees, and
 * dealer notices, then runs it against a database helper fetched by DBName on every call. Most
 * queries are put together from StringTable.GetString2 fragments, with caller values spliced in
 * after QuoteSqlValue doubles their single quotes. The three rights updates instead pass
 * SqlParameter arrays to one stored procedure. No state is shared between methods. In
 * DealersNoticesList the count query and the page query reuse the same filter text, so the total
 * stays consistent with the rows returned.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Security.Cryptography;
using System.Xml.Serialization;
using System.Data.SQLite;
using DBUtility.DBManager;
using Support;

namespace DBUtility.WEBEditionName
{
    public partial class WebEditionDataAccess2 : BaseWEBEditionName
    {
        /// <summary>
        /// Works in two stages. First it turns typeId into a filter fragment, sqlqx. Then it picks
        /// one of four query shapes, using UserId and, for most users, a value looked up from the
        /// database. The result is filled into a new DataTable and returned.
        /// </summary>
        public override DataTable GetDealerBankSelector(string typeId, string UserId, string aparidd, string DBName)
        {
            string sql_selectbanklist = "";
            string sqlqx = "";
            string mobileTable = "";
            string mobileT_id = "";
            string mobileT_parent = "";
            string mobileT_name = "";

            DataTable dt = new DataTable();
            if (typeId != "")
            {
                sqlqx = StringTable.GetString2(42375) + QuoteSqlValue(typeId) + StringTable.GetString2(75);
            }

            if (typeId == "" || typeId == StringTable.GetString2(28461))
            {
                sqlqx = StringTable.GetString2(656952);
            }

            // For an empty typeId, or the one typeId matching fragment 28461, the filter is
            // fragment 656952 followed by 401745. Any other id of up to five characters gets fixed
            // fragment 768177, and its value is not used. Longer ids are quoted into the filter.
            // For example, "12345" takes the fixed filter, while "123456" is embedded. A null
            // typeId reaches typeId.Length and throws NullReferenceException.
            if (typeId == "" || typeId == StringTable.GetString2(28461))
            {
                sqlqx = sqlqx + StringTable.GetString2(401745);
            }
            else if (typeId.Length <= 5)
            {
                sqlqx = StringTable.GetString2(768177);
            }
            else
            {
                sqlqx = StringTable.GetString2(42375) + QuoteSqlValue(typeId) + StringTable.GetString2(3548);
            }

            // These table and column names are spliced into all four query shapes below, so every
            // shape reads the same table and columns.
            mobileTable = StringTable.GetString2(403379);
            mobileT_id = StringTable.GetString2(42495);
            mobileT_parent = StringTable.GetString2(39003);
            mobileT_name = StringTable.GetString2(39022);
            // Only the one UserId matching fragment 39039 skips the database lookup. Its query
            // also embeds the quoted UserId.
            if (UserId == StringTable.GetString2(39039))
            {
                sql_selectbanklist = StringTable.GetString2(403400) + mobileT_id + StringTable.GetString2(403435) + mobileT_name +
                                     StringTable.GetString2(45219) + mobileTable + StringTable.GetString2(45181) + mobileT_parent +
                                     StringTable.GetString2(768567) + mobileTable + StringTable.GetString2(41672) + QuoteSqlValue(UserId) +
                                     StringTable.GetString2(403658) + sqlqx;
            }
            else
            {
                // sqltoname runs a lookup keyed on the quoted UserId and returns the value from
                // column index 0. That value is compared with two fixed strings. The two matching
                // shapes ignore UserId, and every other value falls through to a shape that embeds
                // it.
                string dealerid = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).sqltoname(StringTable.GetString2(318553) + QuoteSqlValue(UserId) + StringTable.GetString2(39533), 0);
                if (dealerid == StringTable.GetString2(14213))
                {
                    sql_selectbanklist = StringTable.GetString2(51580) + mobileT_id + StringTable.GetString2(403435) + mobileT_name +
                                     StringTable.GetString2(403705) + mobileTable + StringTable.GetString2(45181) + mobileT_parent +
                                     StringTable.GetString2(657751) + sqlqx;
                }
                else if (dealerid == StringTable.GetString2(2997))
                {
                    sql_selectbanklist = StringTable.GetString2(51580) + mobileT_id + StringTable.GetString2(403435) + mobileT_name +
                                     StringTable.GetString2(403705) + mobileTable + StringTable.GetString2(45181) + mobileT_parent +
                                     StringTable.GetString2(657860) + sqlqx;
                }
                else
                {
                    sql_selectbanklist = StringTable.GetString2(51580) + mobileT_id + StringTable.GetString2(403435) + mobileT_name +
                                     StringTable.GetString2(403956) + mobileTable + StringTable.GetString2(45181) + mobileT_parent +
                                     StringTable.GetString2(768735) + mobileTable + StringTable.GetString2(41672) + QuoteSqlValue(UserId) +
                                     StringTable.GetString2(403658) + sqlqx;
                }

            }
            // sql_table fills dt with the rows of whichever query was chosen above.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).sql_table(sql_selectbanklist,dt);
        }
        /// <summary>
        /// Returns an empty table without touching the database, whatever arguments are passed.
        /// </summary>
        public override DataTable GetDealerBranchSelector(string strWhere,string order,string parid,string userid,string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
            
        }

        #region 权限设置

        /// <summary>
        /// Calls stored procedure 322079 with five parameters: the fixed string 40200 in the first
        /// slot, then userid, pcode, zt and EditionName. Both branches return 1, so the result says
        /// nothing about what IsRunProcedure reported.
        /// </summary>
        public override int UpdateCommoditiesRights(string EditionName, string pcode, string zt, string userid, string DBName)
        {
            string sqlstr = StringTable.GetString2(40200);
            IDataParameter[] parameterb = new IDataParameter[]
                {
                    new SqlParameter(StringTable.GetString2(40203),sqlstr),
                    new SqlParameter(StringTable.GetString2(40224),userid), 
                    new SqlParameter(StringTable.GetString2(40241),pcode),
                    new SqlParameter(StringTable.GetString2(40260),zt),
                    new SqlParameter(StringTable.GetString2(40275),EditionName)
                };
            bool b = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).IsRunProcedure(StringTable.GetString2(322079), parameterb);
            if (b)
                return 1;
            else
                return 1;
        }

        /// <summary>
        /// Same procedure and parameter names as UpdateCommoditiesRights. The only differences are
        /// fixed string 8147 in the first slot and atypeid in the slot where that method passes
        /// pcode. It also returns 1 either way.
        /// </summary>
        public override int UpdateBankRights(string EditionName, string atypeid, string zt, string userid, string DBName)
        {
            string sqlstr = StringTable.GetString2(8147);
            IDataParameter[] parameterb = new IDataParameter[]
                {
                    new SqlParameter(StringTable.GetString2(40203),sqlstr),
                    new SqlParameter(StringTable.GetString2(40224),userid), 
                    new SqlParameter(StringTable.GetString2(40241),atypeid),
                    new SqlParameter(StringTable.GetString2(40260),zt),
                    new SqlParameter(StringTable.GetString2(40275),EditionName)
                };
            bool b = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).IsRunProcedure(StringTable.GetString2(322079), parameterb);
            if (b)
                return 1;
            else
                return 1;
        }

        /// <summary>
        /// Third variant of the same procedure call, with fixed string 53103 in the first slot. It
        /// also returns 1 regardless of the procedure's outcome.
        /// </summary>
        public override int UpdateBranchRights(string EditionName, string pcode, string zt, string userid, string DBName)
        {
            string sqlstr = StringTable.GetString2(53103);
            IDataParameter[] parameterb = new IDataParameter[]
                {
                    new SqlParameter(StringTable.GetString2(40203),sqlstr),
                    new SqlParameter(StringTable.GetString2(40224),userid), 
                    new SqlParameter(StringTable.GetString2(40241),pcode),
                    new SqlParameter(StringTable.GetString2(40260),zt),
                    new SqlParameter(StringTable.GetString2(40275),EditionName)
                };
            bool b = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).IsRunProcedure(StringTable.GetString2(322079), parameterb);
            if (b)
                return 1;
            else
                return 1;
        }

        /// <summary>
        /// strWhere is inserted without quoting, so the caller must pass complete SQL condition
        /// text. Query returns a DataSet, and only its first table is returned.
        /// </summary>
        public override DataTable GetCopyDealerRightsList(string strWhere, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(StringTable.GetString2(322136) + strWhere + StringTable.GetString2(53672));
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// Sends two statements in one batch. The first is keyed on loginid alone, the second on
        /// both loginid and fromid. The integer from ExcueNoQuery for the whole batch is returned.
        /// </summary>
        public override int DeleteCopyRights(string loginid, string fromid, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(StringTable.GetString2(322716) + QuoteSqlValue(loginid) + StringTable.GetString2(16329));
            strSql.Append(StringTable.GetString2(322825) + QuoteSqlValue(loginid) + StringTable.GetString2(323121) + QuoteSqlValue(fromid) + StringTable.GetString2(75));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        /// <summary>
        /// Builds one batch in three parts. Each part embeds loginid, the current time formatted
        /// with pattern 21939, and fromid. DateTime.Now is read separately for each part.
        /// </summary>
        public override int CopyBasicRights(string loginid, string fromid, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append( StringTable.GetString2(323401) + QuoteSqlValue(loginid) + StringTable.GetString2(323504)+ QuoteSqlValue(loginid) + StringTable.GetString2(323613)+ QuoteSqlValue(loginid) + StringTable.GetString2(323722) + QuoteSqlValue(loginid) + StringTable.GetString2(323890) + DateTime.Now.ToString(StringTable.GetString2(21939))  + StringTable.GetString2(323927) + QuoteSqlValue(fromid) + StringTable.GetString2(324018)+ QuoteSqlValue(loginid) + StringTable.GetString2(323890) + DateTime.Now.ToString(StringTable.GetString2(21939))  + StringTable.GetString2(324186) + QuoteSqlValue(fromid) + StringTable.GetString2(324277)+ QuoteSqlValue(loginid) + StringTable.GetString2(323890) + DateTime.Now.ToString(StringTable.GetString2(21939))  + StringTable.GetString2(324445) + QuoteSqlValue(fromid) + StringTable.GetString2(16329));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        /// <summary>
        /// Embeds loginid twice and fromid once in a single statement, and returns ExcueNoQuery's
        /// integer.
        /// </summary>
        public override int CopyDealerPariceRights(string loginid, string fromid, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append( StringTable.GetString2(324536) + QuoteSqlValue(loginid) + StringTable.GetString2(324645)+ QuoteSqlValue(loginid) + StringTable.GetString2(56688) + QuoteSqlValue(fromid) + StringTable.GetString2(16329));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }
        #endregion

        /// <summary>
        /// All three values are quoted before being placed into one statement. limitvalue comes
        /// first, then userid, then limittype.
        /// </summary>
        public override int  UpdateDealerRights(string userid, string limittype, string limitvalue,string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(StringTable.GetString2(324801) + QuoteSqlValue(limitvalue) + StringTable.GetString2(37522)+ QuoteSqlValue(userid) + StringTable.GetString2(37557) + QuoteSqlValue(limittype) + StringTable.GetString2(16329));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());   
        }

        /// <summary>
        /// Runs a fixed query with no inputs and returns the first table of the result.
        /// </summary>
        public override DataTable GetDealerMobileTree(string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(StringTable.GetString2(324902));
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
        /// <summary>
        /// Fixed query like GetDealerMobileTree but with its own text, again returning the first
        /// table.
        /// </summary>
        public override DataTable GetDealerSerTree(string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(StringTable.GetString2(325284));
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// Fills count with the total number of matching rows and returns one page of them. Both
        /// queries are built from the same filter, commWhere.
        /// </summary>
        public override DataTable DealersNoticesList(int page,int pagesize,ref int count,string begindate,string enddate,string title,string DBName)
        {
            StringBuilder commWhere = new StringBuilder();
            // If only one date is given, the same single-date fragment 325642 is used with
            // whichever date is present. For example, begindate "a" with an empty enddate gives
            // the same shape as enddate "a" with an empty begindate. Both dates use the range
            // fragment, and neither adds no date filter.
            if (!String.IsNullOrEmpty(begindate) && String.IsNullOrEmpty(enddate))
            {
                commWhere.Append(StringTable.GetString2(325642) + QuoteSqlValue(begindate) + StringTable.GetString2(75));
            }
            else if (String.IsNullOrEmpty(begindate) && !String.IsNullOrEmpty(enddate))
            {
                commWhere.Append(StringTable.GetString2(325642) + QuoteSqlValue(enddate) + StringTable.GetString2(75));
            }
            else if (!String.IsNullOrEmpty(begindate) && !String.IsNullOrEmpty(enddate))
            {
                commWhere.Append(StringTable.GetString2(325725) + QuoteSqlValue(begindate) + StringTable.GetString2(325824) + QuoteSqlValue(enddate) + StringTable.GetString2(75));
            }
            // A non-empty title is quoted between fragments 325839 and 166931. Otherwise fixed
            // fragment 45463 is appended, so commWhere always ends with one of the two.
            if (!String.IsNullOrEmpty(title))
            {
                commWhere.Append(StringTable.GetString2(325839) + QuoteSqlValue(title) + StringTable.GetString2(166931));
            }else
            {
                commWhere.Append(StringTable.GetString2(45463)); 
            }
            StringBuilder sb = new StringBuilder();
            sb.Append(StringTable.GetString2(325888) + commWhere);
            // GetFirstCell's value is cast directly to int. count is set before the page query
            // runs.
            count = (int)(SQLDBManger.getDbHelper(DBName).GetFirstCell(sb.ToString()));
            StringBuilder strSql = new StringBuilder();
            // The format string receives pagesize as {0}, page as {1} and commWhere as {2}. page
            // and pagesize are ints, so they go in unquoted.
            strSql.Append(string.Format(StringTable.GetString2(325995), pagesize, page, commWhere));
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        public override  int NewNotice(string noticeid, string title, string begindate, string enddate, string createtime, string content,string loginid, string imageBytes, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Nine values are joined by separator 13943. The first eight are quoted. The last is
            // the current time formatted with pattern 21939 and is not quoted. imageBytes is a
            // string and is quoted like the others.
            strSql.Append(StringTable.GetString2(326717) + QuoteSqlValue(noticeid) + StringTable.GetString2(13943) + QuoteSqlValue(loginid) + StringTable.GetString2(13943) + QuoteSqlValue(createtime) + StringTable.GetString2(13943) + QuoteSqlValue(begindate) + StringTable.GetString2(13943) + QuoteSqlValue(enddate) + StringTable.GetString2(13943) + QuoteSqlValue(title) + StringTable.GetString2(13943) + QuoteSqlValue(content) + StringTable.GetString2(13943) + QuoteSqlValue(imageBytes) + StringTable.GetString2(13943) + DateTime.Now.ToString(StringTable.GetString2(21939)) + StringTable.GetString2(22528));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a single-quoted SQL literal,
        /// turning O'Neil into O''Neil. Null stays null, and C# string concatenation treats null as
        /// empty.
        /// </summary>
        private static string QuoteSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
       
    }
}
