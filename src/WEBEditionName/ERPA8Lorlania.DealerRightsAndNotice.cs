/*
 * Database-side half of a dealer rights and dealer notice service: every method either picks fixed
 * SQL text or a stored-procedure name from StringTable.GetString2, and runs it on the helper that
 * SQLDBManger.getDbHelper returns for DBName. Read methods return the first table of the query
 * result. Write methods return the helper's result unchanged. Caller values reach the database in
 * one of two ways: spliced into the SQL text, mostly after EscapeSqlLiteral, or passed as
 * SqlParameter values to the shared rights procedure. No state is held between calls, so the
 * methods can be called in any order.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using DBUtility.DBManager;
using Support;

namespace DBUtility.WEBEditionName
{
    public partial class ERPA8Lorlania : BaseWEBEditionName
    {
        /// <summary>
        /// 获取经销商|分公司选择器数据集
        /// </summary>
        /// <param name="strWhere">条件</param>
        /// <param name="order"></param>
        /// <param name="parid">上级经销商编号</param>
        /// <param name="userid">登录人编号</param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetDealerBranchSelector(string strWhere, string order, string parid, string userid, string DBName)
        {
            // The five fragment variables below are fetched once and reused in several slots of
            // each query, so a change to one fragment reaches every branch at the same time.
            string sql = "";
            string BranchSql = "";
            string Dealers = "";
            string Pricelimit = "";
            string NullValue = "";
            string Str_Click = "";
            // A null parid also enters this branch, because null != "" is true in C#, and so it is
            // passed to EscapeSqlLiteral.
            if (parid != "")
            {
                // The escaped parent dealer id sits between two fixed fragments, and the result
                // becomes the branch filter that later fills a slot in every query variant below.
                BranchSql = string.Concat(StringTable.GetString2(38897), EscapeSqlLiteral(parid), StringTable.GetString2(75));
            }

            // Only an empty parid reaches this branch, and it gets a fixed branch filter that
            // takes no input.
            if (parid == "")
            {
                BranchSql = StringTable.GetString2(38926);
            }
            Dealers = StringTable.GetString2(38963);
            Pricelimit = StringTable.GetString2(38984);
            NullValue = StringTable.GetString2(39003);
            Str_Click = StringTable.GetString2(39022);
            // The user id is compared with one fixed table entry, and a match chooses the 18-piece
            // query; any other user id goes on to the level lookup below.
            if (userid == StringTable.GetString2(39039))
            {
                // The slots hold fixed text and the shared fragments in turn. Dealers fills slots
                // 5, 7 and 11, Str_Click fills slots 3 and 17, and the user id sits in slot 13.
                string[] strsql = new String[18];
                strsql[0] = StringTable.GetString2(39050);
                strsql[1] = Pricelimit;
                strsql[2] = StringTable.GetString2(39101);
                strsql[3] = Str_Click;
                strsql[4] = StringTable.GetString2(39120);
                strsql[5] = Dealers;
                strsql[6] = StringTable.GetString2(39143);
                strsql[7] = Dealers;
                strsql[8] = StringTable.GetString2(39158);
                strsql[9] = NullValue;
                strsql[10] = StringTable.GetString2(321628);
                strsql[11] = Dealers;
                strsql[12] = StringTable.GetString2(39329);
                strsql[13] = userid;
                strsql[14] = StringTable.GetString2(39364);
                strsql[15] = BranchSql;
                strsql[16] = StringTable.GetString2(39411);
                strsql[17] = Str_Click;
                // string.Format runs with an empty argument array, so doubled braces in the joined
                // text collapse to single braces. Any placeholder such as {0} would throw
                // FormatException, because no argument exists to fill it.
                sql = string.Format(String.Concat(strsql), new object[0]);
            }
            else
            {
                // Builds a lookup query around the escaped user id; its result decides which of
                // the three query shapes below is used.
                string NOneSql = string.Concat(
                        StringTable.GetString2(321792),
                        EscapeSqlLiteral(userid),
                        StringTable.GetString2(39533));
                // sqltoname runs the lookup with argument 0 and returns a string. That string is
                // compared with two fixed table entries, and a value matching neither entry falls
                // through to the last branch.
                string level = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).sqltoname(NOneSql, 0);
                if (level == StringTable.GetString2(14213))
                {
                    // The two 14-piece variants differ only in slot 10, which takes entry 52733
                    // here and entry 52840 in the next branch. Neither 14-piece variant includes
                    // the user id.
                    string[] strsql = new String[14];
                    strsql[0] = StringTable.GetString2(39576);
                    strsql[1] = Dealers;
                    strsql[2] = StringTable.GetString2(39158);
                    strsql[3] = Pricelimit;
                    strsql[4] = StringTable.GetString2(39101);

                    strsql[5] = Str_Click;
                    strsql[6] = StringTable.GetString2(39120);

                    strsql[7] = Dealers;
                    strsql[8] = StringTable.GetString2(39143);
                    strsql[9] = NullValue;
                    strsql[10] = StringTable.GetString2(52733);
                    strsql[11] = BranchSql;
                    strsql[12] = StringTable.GetString2(39411);
                    strsql[13] = Str_Click;
                    sql = string.Format(String.Concat(strsql), new object[0]);
                }
                else if (level == StringTable.GetString2(2997))
                {
                    // Same layout as the branch above. The only change is the fixed fragment in
                    // slot 10, and the user id is again left out of the query.
                    string[] strsql = new String[14];
                    strsql[0] = StringTable.GetString2(39576);
                    strsql[1] = Dealers;
                    strsql[2] = StringTable.GetString2(39158);
                    strsql[3] = Pricelimit;
                    strsql[4] = StringTable.GetString2(39101);

                    strsql[5] = Str_Click;
                    strsql[6] = StringTable.GetString2(39120);

                    strsql[7] = Dealers;
                    strsql[8] = StringTable.GetString2(39143);
                    strsql[9] = NullValue;
                    strsql[10] = StringTable.GetString2(52840);
                    strsql[11] = BranchSql;
                    strsql[12] = StringTable.GetString2(39411);
                    strsql[13] = Str_Click;
                    sql = string.Format(String.Concat(strsql), new object[0]);
                }
                else
                {
                    // This fallback has the 18-slot layout of the first branch, with a different
                    // opening fragment and a different slot 10, and it puts the escaped user id in
                    // slot 13.
                    string[] strsql = new String[18];
                    strsql[0] = StringTable.GetString2(39734);
                    strsql[1] = Dealers;
                    strsql[2] = StringTable.GetString2(39158);
                    strsql[3] = Pricelimit;
                    strsql[4] = StringTable.GetString2(39101);

                    strsql[5] = Str_Click;
                    strsql[6] = StringTable.GetString2(39120);

                    strsql[7] = Dealers;
                    strsql[8] = StringTable.GetString2(39143);
                    strsql[9] = NullValue;
                    strsql[10] = StringTable.GetString2(321907);
                    strsql[11] = Dealers;
                    strsql[12] = StringTable.GetString2(39329);
                    strsql[13] = EscapeSqlLiteral(userid);
                    strsql[14] = StringTable.GetString2(39364);
                    strsql[15] = BranchSql;
                    strsql[16] = StringTable.GetString2(39411);
                    strsql[17] = Str_Click;
                    sql = string.Format(String.Concat(strsql), new object[0]);
                }
            }
            // Each branch writes sql, so this single Query call runs whichever variant was built,
            // and only Tables[0] of the result set goes back to the caller.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }
        /// <summary>
        ///  修改商品权限
        /// </summary>
        /// <returns></returns>
        public override int UpdateCommoditiesRights(string EditionName, string pcode, string zt, string userid, string DBName)
        {
            // The require value is the only input that sets this method apart from
            // UpdateBankRights and UpdateBranchRights, which send the same five parameters to the
            // same procedure.
            string require = StringTable.GetString2(40200);
            // The values go to the procedure as SqlParameter objects and are never spliced into
            // SQL text. Parameter 40241 carries the product code here.
            IDataParameter[] parameters = {
					new SqlParameter(StringTable.GetString2(40203), require),
					new SqlParameter(StringTable.GetString2(40224), userid),
					new SqlParameter(StringTable.GetString2(40241), pcode),
					new SqlParameter(StringTable.GetString2(40260), zt),
                                        new SqlParameter(StringTable.GetString2(40275), EditionName)
                                    };
            // Procedure 322079 is shared by all three Update*Rights methods; IsRunProcedure
            // reports the outcome as a bool.
            bool result = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).IsRunProcedure(StringTable.GetString2(
                    322079), parameters);
            if (result)
            {
                return 1;
            }
            else
            {
                return 1;
            }
        }
        /// <summary>
        /// 修改银行权限
        /// </summary>
        public override int UpdateBankRights(string EditionName, string atypeid, string zt, string userid, string DBName)
        {
            // Takes the same path as UpdateCommoditiesRights. Only the require entry (8147)
            // differs, and the account type id takes the slot the product code uses there.
            string require = StringTable.GetString2(8147);
            // The parameter names and their order match the other two rights methods, so the
            // procedure can tell these calls apart only by require.
            IDataParameter[] parameters = {
					new SqlParameter(StringTable.GetString2(40203), require),
					new SqlParameter(StringTable.GetString2(40224), userid),
					new SqlParameter(StringTable.GetString2(40241), atypeid),
					new SqlParameter(StringTable.GetString2(40260), zt),
                                        new SqlParameter(StringTable.GetString2(40275), EditionName)
                                    };
            // Runs the shared rights procedure with this method's parameter set.
            bool result = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).IsRunProcedure(StringTable.GetString2(
                    322079), parameters);
            if (result)
            {
                return 1;
            }
            else
            {
                return 1;
            }
        }
        /// <summary>
        ///  修改分公司转授权限
        /// </summary>
        /// <returns></returns>
        public override int UpdateBranchRights(string EditionName, string pcode, string zt, string userid, string DBName)
        {
            // Uses require entry 53103 and otherwise sends the same parameter shape to procedure
            // 322079 as the two methods above.
            string require = StringTable.GetString2(53103);
            // Here pcode fills the 40241 slot, as it does for commodity rights.
            IDataParameter[] parameters = {
					new SqlParameter(StringTable.GetString2(40203), require),
					new SqlParameter(StringTable.GetString2(40224), userid),
					new SqlParameter(StringTable.GetString2(40241), pcode),
					new SqlParameter(StringTable.GetString2(40260), zt),
                                        new SqlParameter(StringTable.GetString2(40275), EditionName)
                                    };
            // Runs the shared rights procedure and keeps its bool outcome in result.
            bool result = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).IsRunProcedure(StringTable.GetString2(
                    322079), parameters);
            if (result)
            {
                return 1;
            }
            else
            {
                return 1;
            }
        }
        /// <summary>
        /// 获得复制权限列表
        /// </summary>
        /// <param name="strWhere">查询条件</param>
        /// <returns></returns>
        public override DataTable GetCopyDealerRightsList(string strWhere, string DBName)
        {
            // strWhere is placed between a fixed head and tail exactly as given, so it must
            // already be a valid SQL condition fragment.
            StringBuilder strSql = new StringBuilder();
            strSql.Append(string.Concat(
                    StringTable.GetString2(
                            322136),
                    strWhere,
                    StringTable.GetString2(
                            53672)));
            // Only the first table of the result set is returned.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
        /// <summary>
        /// 删除复制权限
        /// </summary>
        /// <returns></returns>
        public override int DeleteCopyRights(string loginid, string fromid, string DBName)
        {
            // Both ids are escaped once here and then reused in every slot below.
            loginid = EscapeSqlLiteral(loginid);
            fromid = EscapeSqlLiteral(fromid);
            StringBuilder strSql = new StringBuilder();
            // The first statement uses only loginid.
            strSql.Append(string.Concat(
                    StringTable.GetString2(
                            322716),
                    loginid,
                    StringTable.GetString2(
                            16329)));
            // The second statement uses loginid and fromid. Both statements are joined into one
            // string and run as a single batch, with this one after the first.
            strSql.Append(String.Concat(
                    new String[] {
                            StringTable.GetString2(
                                    322825),
                            loginid,
                            StringTable.GetString2(
                                    323121),
                            fromid,
                            StringTable.GetString2(
                                    75)}));

            // The helper's return value is passed through as this method's result.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }
        /// <summary>
        /// 复制基础权限
        /// </summary>
        /// <returns></returns>
        public override int CopyBasicRights(string loginid, string fromid, string DBName)
        {
            // loginid fills four leading slots and three later ones, and fromid fills three, so
            // each id is escaped once before reuse.
            loginid = EscapeSqlLiteral(loginid);
            fromid = EscapeSqlLiteral(fromid);
            StringBuilder strSql = new StringBuilder();
            // The text forms three groups. Each group takes loginid, then fragment 323890 followed
            // by the current time formatted with pattern 21939, then fromid, so each group records
            // the copy time next to the source user.
            strSql.Append(String.Concat(
                    new String[] {
                            StringTable.GetString2(
                                    323401),
                            loginid,
                            StringTable.GetString2(
                                    323504),
                            loginid,
                            StringTable.GetString2(
                                    323613),
                            loginid,
                            StringTable.GetString2(
                                    323722),
                            loginid,
                            StringTable.GetString2(
                                    323890),
                            DateTime.Now.ToString(
                                    StringTable.GetString2(
                                            21939)),
                            StringTable.GetString2(
                                    323927),
                            fromid,
                            StringTable.GetString2(
                                    324018),
                            loginid,
                            StringTable.GetString2(
                                    323890),
                            DateTime.Now.ToString(
                                    StringTable.GetString2(
                                            21939)),
                            StringTable.GetString2(
                                    324186),
                            fromid,
                            StringTable.GetString2(
                                    324277),
                            loginid,
                            StringTable.GetString2(
                                    323890),
                            DateTime.Now.ToString(
                                    StringTable.GetString2(
                                            21939)),
                            StringTable.GetString2(
                                    324445),
                            fromid,
                            StringTable.GetString2(
                                    16329)}));

            // The whole multi-statement text is sent in one ExcueNoQuery call, and that call's
            // return value becomes the method's result.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }
        /// <summary>
        /// 复制经销商调价权限
        /// </summary>
        /// <returns></returns>
        public override int CopyDealerPariceRights(string loginid, string fromid, string DBName)
        {
            // Both ids are escaped before they are spliced. loginid is used twice and fromid once.
            loginid = EscapeSqlLiteral(loginid);
            fromid = EscapeSqlLiteral(fromid);
            StringBuilder strSql = new StringBuilder();
            // A single statement copies price-adjustment rights: it takes loginid twice, then
            // fromid, and is closed by the same tail fragment (16329) used in the other copy
            // methods.
            strSql.Append(String.Concat(
                    new String[] {
                            StringTable.GetString2(
                                    324536),
                            loginid,
                            StringTable.GetString2(
                                    324645),
                            loginid,
                            StringTable.GetString2(
                                    56688),
                            fromid,
                            StringTable.GetString2(
                                    16329)}));

            // The result is passed back as the helper returns it.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        /// <summary>
        /// 修改权限
        /// </summary>
        /// <param name="userid">用户编号</param>
        /// <param name="limittype">权限类型</param>
        /// <param name="limitvalue">权限值</param>
        /// <returns></returns>
        public override int UpdateDealerRights(string userid, string limittype, string limitvalue, string DBName)
        {
            // All three values are escaped before they enter the statement text.
            userid = EscapeSqlLiteral(userid);
            limittype = EscapeSqlLiteral(limittype);
            limitvalue = EscapeSqlLiteral(limitvalue);
            StringBuilder strSql = new StringBuilder();
            // The statement writes limitvalue into the row chosen by userid and limittype. If no
            // row matches, the helper's result is the only sign of that.
            strSql.Append(String.Concat(
                    new String[] {
                            StringTable.GetString2(
                                    324801),
                            limitvalue,
                            StringTable.GetString2(
                                    37522),
                            userid,
                            StringTable.GetString2(
                                    37557),
                            limittype,
                            StringTable.GetString2(
                                    16329)}));

            // Returns whatever ExcueNoQuery reports for the update.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        /// <summary>
        /// 获得经销商手机门店树
        /// </summary>
        /// <returns></returns>
        public override DataTable GetDealerMobileTree(string DBName)
        {
            // The tree query is a single fixed table entry with no inputs, so every call runs the
            // same text.
            StringBuilder strSql = new StringBuilder();
            strSql.Append(StringTable.GetString2(
                    324902));

            // Returns the first table of the result.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// 获得经销商服务门店树
        /// </summary>
        /// <returns></returns>
        public override DataTable GetDealerSerTree(string DBName)
        {
            // Like GetDealerMobileTree, but it reads table entry 325284 instead.
            StringBuilder strSql = new StringBuilder();
            strSql.Append(StringTable.GetString2(
                    325284));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        #region 经销商公告
        /// <summary>
        /// 起始/结束时间，标题，查询经销商公告
        /// 使用部位：公告查询
        /// </summary>
        public override DataTable DealersNoticesList(int page, int pagesize, ref int count, string begindate, string enddate, string title, string DBName)
        {
            // Escaping happens before the empty checks, so the date and title tests below look at
            // the escaped strings.
            begindate = EscapeSqlLiteral(begindate);
            enddate = EscapeSqlLiteral(enddate);
            title = EscapeSqlLiteral(title);
            StringBuilder strSql = new StringBuilder();
            // Exactly one of three date fragments is appended, or none. With begindate "a" and
            // enddate "", this branch uses fragment 325642 with "a". With both dates empty, no
            // date condition is added.
            if (!string.IsNullOrEmpty(begindate) && string.IsNullOrEmpty(enddate))
            {
                strSql.Append(string.Concat(
                        StringTable.GetString2(
                                325642),
                        begindate,
                        StringTable.GetString2(
                                75)));
            }
            else if (string.IsNullOrEmpty(begindate) && !string.IsNullOrEmpty(enddate))
            {
                strSql.Append(string.Concat(
                        StringTable.GetString2(
                                325642),
                        enddate,
                        StringTable.GetString2(
                                75)));
            }
            else if (!string.IsNullOrEmpty(begindate) && !string.IsNullOrEmpty(enddate))
            {
                strSql.Append(String.Concat(
                                                new string[] {
                        StringTable.GetString2(
                                325725),
                        begindate,
                        StringTable.GetString2(
                                325824),
                        enddate,
                        StringTable.GetString2(
                                75)}));
            }
            // A non-empty title gets its own fragment, and an empty title appends the fixed
            // fragment 45463. Either way, strSql gains one more piece after the date part.
            if (!string.IsNullOrEmpty(title))
            {
                strSql.Append(string.Concat(
                                StringTable.GetString2(
                                        325839),
                                title,
                                StringTable.GetString2(
                                        166931)));
            }
            else
            {
                strSql.Append(StringTable.GetString2(
                        45463));
            }

            // The count query prefixes the same filter text, so the total and the page are built
            // from one condition.
            StringBuilder SqlCount = new StringBuilder();
            SqlCount.Append(string.Concat(
                                            StringTable.GetString2(
                                                    325888),
                                            strSql));

            // The value from GetFirstCell is cast to int and written to the ref parameter before
            // the page query runs.
            count = (int)DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(SqlCount.ToString());
            StringBuilder strSql2 = new StringBuilder();
            // In the format string, pagesize fills {0}, page fills {1} and the filter text fills
            // {2}. How those numbers become row limits is set by table entry 325995.
            strSql2.Append(string.Format(
                                    StringTable.GetString2(
                                    325995),
                                    pagesize,
                                    page,
                                    strSql));
            // Returns the requested page as the first table of the result.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql2.ToString()).Tables[0];
        }

        /// <summary>
        /// 新增经销商公告
        /// </summary>
        public override int NewNotice(string noticeid, string title, string begindate, string enddate, string createtime, string content, string loginid, string imageBytes, string DBName)
        {
            // title and content pass through EscapeSqlLiteral. The other values are placed in the
            // statement as received.
            title = EscapeSqlLiteral(title);
            content = EscapeSqlLiteral(content);
            StringBuilder strSql = new StringBuilder();
            // The values are joined in a fixed order, with separator entry 13943 between each
            // pair: noticeid, loginid, createtime, begindate, enddate, title, content, imageBytes
            // and the current time. This order must match the column order expected by fragment
            // 326717.
            strSql.Append(String.Concat(
                            new String[] {
                    StringTable.GetString2(
                            326717),
                    noticeid,
                    StringTable.GetString2(
                            13943),
                    loginid,
                    StringTable.GetString2(
                            13943),
                    createtime,
                    StringTable.GetString2(
                            13943),
                    begindate,
                    StringTable.GetString2(
                            13943),
                    enddate,
                    StringTable.GetString2(
                            13943),
                    title,
                    StringTable.GetString2(
                            13943),
                    content,
                    StringTable.GetString2(
                            13943),
                    imageBytes,
                    StringTable.GetString2(
                            13943),
                    DateTime.Now.ToString(
                            StringTable.GetString2(
                                    21939)),
                    StringTable.GetString2(
                            22528)}));
            // The single statement runs through ExcueNoQuery, and its return value is passed back
            // to the caller.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }
        #endregion
    }
}
