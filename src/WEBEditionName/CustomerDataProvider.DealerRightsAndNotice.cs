/*
 * Builds SQL text for the dealer-relationship, rights-copying and dealer-notice screens. Each call
 * runs that text through the database helper that SQLDBManger.getDbHelper returns for the DBName
 * argument. Most methods join a T-SQL string together, passing each caller value that sits inside
 * a quoted literal through QuoteSafe, then return the first result table or the non-query result.
 * The three Update*Rights methods instead hand a SqlParameter array to the stored procedure
 * P_QP_Base, with a fixed name string as @Status. The copy methods send several statements as one
 * batch, so the deletes and inserts run in the written order.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using DBUtility;
using DBUtility.DBManager;

namespace DBUtility.WEBEditionName
{
    public partial class CustomerDataProvider : BaseWEBEditionName
    {
        /// <summary>
        /// 客户关系维护 --经销商列表
        /// </summary>
        public override DataTable GetDealerBranchSelector(string strWhere, string order, string parid, string userid, string DBName)
        {
            // Each of these fragments is spliced into the SELECT list as a constant column, while
            // stparid becomes the literal compared with PID.
            string strfield = "";
            string stparid = "";
            string stpic = "";
            string stclick = "";
            string stonclick = "";
            string staccname = "";
            // An empty parid becomes the literal '' so the PID= comparison still has a right-hand
            // side; otherwise the id is wrapped in quotes after QuoteSafe, e.g. 12 gives '12'.
            if (parid != "")
            {
                // A null parid also lands here, and because concatenating null adds nothing, it
                // also yields ''.
                stparid = "'" + QuoteSafe(parid) + "'";
            }

            if (parid == "")
            {
                stparid = "''";
            }
            // stpic fills both BtnPic and BtnIcon; staccname is a column alias rather than a
            // literal, so it stays unquoted and is also the ORDER BY key.
            stpic = "'ldkhgl/kh_wh'";
            stclick = "'DealerBranchSelectorClick'";
            stonclick = "'OnDealerBranchSelectorClick'";
            staccname = "ClicCustomerRelationship";

            // The caller named admin gets every tree row with Statu<>3, plus, via union all, the
            // children of parid except the row whose LoginId equals BDMobile.dbo.ReturnLoginId of
            // the caller.
            if (userid == "admin")
            {
                // string.Format gets no arguments, so the joined text is treated as a format
                // string, and a { or } inside userid or parid raises a FormatException.
                strfield = string.Format("select * from(select *,'属下-'+LoginId+'-'+ShowName as Btnname," + stclick
                    + " as " + staccname
                    + "," + stpic
                    + " as BtnPic," + stpic
                    + " as BtnIcon," + stonclick
                    + " as BtnOnClick from dbo.T_Users_Tree where Statu<>3 union all select *,'属下-'+LoginId+'-'+ShowName as Btnname," + stclick
                    + " as " + staccname
                    + "," + stpic
                    + " as BtnPic," + stpic
                    + " as BtnIcon," + stonclick
                    + " as BtnOnClick from dbo.T_Users_Tree where Statu<>3 and LoginId<>BDMobile.dbo.ReturnLoginId('" + QuoteSafe(userid)
                    + "') and PID=" + stparid
                    + ")as t order by " + staccname);
            }
            else
            {
                // For any other caller, the PID of the caller's own tree row, read as a string
                // through sqltoname with column index 0, picks the query.
                string sql = "select PID from dbo.T_Users_Tree where LoginId='" + QuoteSafe(userid) + "' ";
                string pid = SQLDBManger.getDbHelper(DBName).sqltoname(sql, 0);

                if (pid == "1")
                {
                    // PID 1 lists the children of parid that have Statu<>3.
                    strfield = string.Format("select * from(select *,'下级-'+LoginId+'-'+ShowName as Btnname," + stpic
                        + " as BtnIcon," + stclick
                        + " as " + staccname
                        + "," + stpic
                        + " as BtnPic," + stonclick
                        + " as BtnOnClick from dbo.T_Users_Tree where Statu<>3 and PID=" + stparid
                        + ")as t order by " + staccname);
                }
                else if (pid == "2")
                {
                    // PID 2 runs the same child query with statu1=1 added, so only those children
                    // are listed.
                    strfield = string.Format("select * from(select *,'下级-'+LoginId+'-'+ShowName as Btnname," + stpic
                        + " as BtnIcon," + stclick
                        + " as " + staccname
                        + "," + stpic
                        + " as BtnPic," + stonclick
                        + " as BtnOnClick from dbo.T_Users_Tree where Statu<>3 and statu1=1 and PID=" + stparid
                        + ")as t order by " + staccname);
                }
                else
                {
                    // Any other PID value combines Users_ShopLog rows, labelled with one prefix,
                    // with tree children of parid, labelled with another, again leaving out the
                    // caller's own row.
                    strfield = string.Format("select * from(select *,'经销商-'+LoginId+'-'+ShowName as Btnname," + stpic
                        + " as BtnIcon," + stclick
                        + " as " + staccname
                        + "," + stpic
                        + " as BtnPic," + stonclick
                        + " as BtnOnClick from dbo.Users_ShopLog where Statu<>3 union all select *,'下级-'+LoginId+'-'+ShowName as Btnname," + stpic
                        + " as BtnPic from dbo.T_Users_Tree where Statu<>3 and LoginId<>BDMobile.dbo.ReturnLoginId('" + QuoteSafe(userid)
                        + "') and PID=" + stparid
                        + ")as t order by " + staccname);
                }

            }
            // Only the first table of the result set is returned.
            return SQLDBManger.getDbHelper(DBName).Query(strfield).Tables[0];
        }

        /// <summary>
        /// 更新商品权限列表
        /// </summary>
        public override int UpdateCommoditiesRights(string EditionName,string pcode, string zt, string userid, string DBName)
        {
            // This string is sent to P_QP_Base as the @Status value; pcode and zt are passed on as
            // @Pcode and @zt unchanged.
            string sp = "IU_QP_V40_Pricing_Rules_Rights";
            // SqlParameter values reach the server as parameters rather than as SQL text, which is
            // why these strings skip QuoteSafe.
            IDataParameter[] parameters ={
                                         new SqlParameter ("@Status",sp),
                                         new SqlParameter ("@UserId",userid),
                                         new SqlParameter ("@Pcode",pcode),
                                         new SqlParameter ("@zt",zt),
                                         new SqlParameter ("@EditionName",EditionName)};
            if (SQLDBManger.getDbHelper(DBName).IsRunProcedure("P_QP_Base", parameters))
            {
                return 1;
            }
            else
            {
                return 1;
            }
        }

        /// <summary>
        /// 更新平台权限列表
        /// </summary>
        public override int UpdateBankRights(string EditionName, string atypeid, string zt, string userid, string DBName)
        {
            // Same call shape as UpdateCommoditiesRights, with a different @Status string; atypeid
            // travels under the @Pcode name.
            string sp = "IU_QP_V30_Platform_Rights";
            IDataParameter[] parameters ={
                                         new SqlParameter ("@Status",sp),
                                         new SqlParameter ("@UserId",userid),
                                         new SqlParameter ("@Pcode",atypeid),
                                         new SqlParameter ("@zt",zt),
                                        new SqlParameter ("@EditionName",EditionName)};
            if (SQLDBManger.getDbHelper(DBName).IsRunProcedure("P_QP_Base", parameters))
            {
                return 1;
            }
            else
            {
                return 1;
            }
        }

        /// <summary>
        /// 更新营销部门权限列表
        /// </summary>
        public override int UpdateBranchRights(string EditionName, string pcode, string zt, string userid, string DBName)
        {
            // Branch variant with the same parameter names as the commodity version and its own
            // @Status string.
            string sp = "IU_QP_V40_Branch_Pricing_Rules_Rights";
            IDataParameter[] parameters ={
                                         new SqlParameter ("@Status",sp),
                                         new SqlParameter ("@UserId",userid),
                                         new SqlParameter ("@Pcode",pcode),
                                         new SqlParameter ("@zt",zt),
                                         new SqlParameter ("@EditionName",EditionName)};
            if (SQLDBManger.getDbHelper(DBName).IsRunProcedure("P_QP_Base", parameters))
            {
                return 1;
            }
            else
            {
                return 1;
            }
        }

        /// <summary>
        /// 经销商复制权限
        /// </summary>
        public override DataTable GetCopyDealerRightsList(string strWhere, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // strWhere is appended verbatim between the table name and ORDER BY, so it must be
            // empty or a complete clause starting with where. FromLoginId is returned as LoginId
            // and CompanyName as ShowName, newest Addtime first.
            strSql.Append(@"select FromLoginId as LoginId, CompanyName as ShowName, Addtime from dbo.Users_ShopLog " + strWhere + " order by Addtime desc");
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// 清空复制的权限
        /// </summary>
        public override int DeleteCopyRights(string loginid, string fromid, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Both statements run in one batch. First every Users_Rights row of loginid is set to
            // Statu=0, then only the copy record for this loginid and fromid pair is deleted.
            strSql.Append("update dbo.Users_Rights set Statu=0 where LoginId='" + QuoteSafe(loginid) + "' ");
            strSql.Append("delete from dbo.Users_ShopLog_Copy where LoginId='" + QuoteSafe(loginid) + "' and FromLoginId='" + QuoteSafe(fromid) + "'");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        /// <summary>
        /// 复制添加经销商基本权限
        /// </summary>
        public override int CopyBasicRights(string loginid, string fromid, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // QuoteSafe doubles apostrophes before the ids are wrapped in quotes, e.g. O'Neil
            // becomes 'O''Neil'.
            string qLoginId = "'" + QuoteSafe(loginid) + "'";
            string qFromId = "'" + QuoteSafe(fromid) + "'";
            // The batch first makes sure loginid holds AID 1, then deletes its AIDs 11, 15 and 16.
            // It re-inserts each of those only where fromid holds that AID with Statu=1, so
            // afterwards the three mirror the source while AID 1 is only ever added. Running the
            // delete before the inserts is what turns this into a copy rather than an addition.
            strSql.Append("if not exists (select * from dbo.Users_Rights where LoginId=" + qLoginId
                + " and AID=1) insert into dbo.Users_Rights(AID,LoginId,Statu,AddTime) values (1," + qLoginId
                + ",1,GetDate()) delete from dbo.Users_Rights where LoginId=" + qLoginId
                + " and AID in (11,15,16) insert into dbo.Users_Rights(AID,LoginId,Statu,AddTime) select 11," + qLoginId
                + ",1,'" + DateTime.Now.ToString("yyyy-MM-dd")
                + "' from dbo.Users_Rights where AID=11 and Statu=1 and LoginId=" + qFromId
                + " insert into dbo.Users_Rights(AID,LoginId,Statu,AddTime) select 15," + qLoginId
                + ",1,'" + DateTime.Now.ToString("yyyy-MM-dd")
                + "' from dbo.Users_Rights where AID=15 and Statu=1 and LoginId=" + qFromId
                + " insert into dbo.Users_Rights(AID,LoginId,Statu,AddTime) select 16," + qLoginId
                + ",1,'" + DateTime.Now.ToString("yyyy-MM-dd")
                + "' from dbo.Users_Rights where AID=16 and Statu=1 and LoginId=" + qFromId
                + " ");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        /// <summary>
        /// 复制添加经销商商品权限
        /// </summary>
        public override int CopyDealerPariceRights(string loginid, string fromid, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // All of loginid's price rows are deleted, then each fromid row with PriceStatu=1 is
            // copied with a fresh GetDate() time. Rows with any other PriceStatu are not carried
            // over, and if fromid has none, loginid is left with no price rows.
            strSql.Append("delete from dbo.QP_Pricing_Rules_Price where LoginId='" + QuoteSafe(loginid)
                + "' insert into dbo.QP_Pricing_Rules_Price(LoginId,Pcode,PriceStatu,AddTime) select '" + QuoteSafe(loginid)
                + "',Pcode,PriceStatu,GetDate() from dbo.QP_Pricing_Rules_Price where PriceStatu=1 and LoginId='" + QuoteSafe(fromid)
                + "' ");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        /// <summary>
        /// 启用未约设置/禁用历史数据
        /// </summary>
        public override int UpdateDealerRights(string userid, string limittype, string limitvalue, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Only rows matching both the user and limittype are changed; when none match, no row
            // is inserted.
            strSql.Append("update dbo.Users_ShopLog set LimitValue='" + QuoteSafe(limitvalue) + "',Addtime=GetDate() where LoginId='" + QuoteSafe(userid) + "' and LimitType='" + QuoteSafe(limittype) + "' ");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        /// <summary>
        /// 获取经销商手机端权限树
        /// </summary>
        public override DataTable GetDealerMobileTree(string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Returns a fixed subset of tree nodes: the eight listed AIDs with Statu=0 and SortId
            // below 20, ordered by parent and then sort position.
            strSql.Append(@"select * from dbo.Dealers_MobileRightsTree where AID in (1,11,14,15,16,17,18,20) and Statu=0 and SortId<20 order by PID,SortId");
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// 获取经销商手机端包含已有权限的权限树
        /// </summary>
        public override DataTable GetDealerSerTree(string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Joins each Users_ShopLog dealer to its mobile rights and each right to its tree
            // node. A row qualifies when the node is in the same fixed subset as
            // GetDealerMobileTree or the right's AID is in the longer list, and Status is
            // ISNULL(s.AID,0).
            strSql.Append(@"select t.AID, t.ATypeID, ISNULL(s.AID,0) as Status from dbo.Users_ShopLog as r left join dbo.Users_MobileRights as s 
                            on r.LoginId=s.LoginId inner join dbo.Dealers_MobileRightsTree as t on s.AID=t.AID where s.Statu=1 and t.Statu=0 
                            and ((t.AID in (1,11,14,15,16,17,18,20) and t.Statu=0 and t.SortId<20) or s.AID in (20,21,28,29,211,212,213,214,215,216,217,218,24,30,31,351,352,353,354,355,
                            356,357,358,38,382,41,401,42,421,20,20101,20102,20103,20105,20401,20402,20403,20502,20602,213,21301,21302,21401,21403,21404,21502,21701,21702,21704,218,21801,
                            21802,21803,216,21601,21602,21604,215,21501,21502,21504,214,21401,21402,21404)) order by t.PID, t.SortId");
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// 经销商通知管理 -- 列表
        /// </summary>
        public override DataTable DealersNoticesList(int page, int pagesize, ref int count, string begindate,
            string enddate, string title, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // The date filters compare only NoticeBeginDate with the given strings: begin alone
            // gives >=, end alone gives <=, and both give an inclusive range.
            if (!string.IsNullOrEmpty(begindate) && string.IsNullOrEmpty(enddate))
            {
                strSql.Append(" where NoticeBeginDate>='" + QuoteSafe(begindate) + "'");
            }
            else if (string.IsNullOrEmpty(begindate) && !string.IsNullOrEmpty(enddate))
            {
                strSql.Append(" where NoticeBeginDate<='" + QuoteSafe(enddate) + "'");
            }
            else if (!string.IsNullOrEmpty(begindate) && !string.IsNullOrEmpty(enddate))
            {
                strSql.Append(" where NoticeBeginDate>='" + QuoteSafe(begindate) + "' and NoticeBeginDate<='" + QuoteSafe(enddate) + "'");
            }
            if (!string.IsNullOrEmpty(title))
            {
                // The title filter opens the clause with where when no date filter was added and
                // joins with and otherwise. For example, the title sale with no dates gives where
                // NoticeTitle like '%sale%', and % or _ typed into title still act as LIKE
                // wildcards.
                strSql.Append((strSql.Length == 0 ? " where" : " and") + " NoticeTitle like '%" + QuoteSafe(title) + "%' ");
            }
            else
            {
                strSql.Append(" ");
            }

            StringBuilder number = new StringBuilder();
            number.Append("select count(*) from dbo.Dealers_Notice " + strSql);
            // count receives the number of matching notices across all pages, read before the page
            // itself, and uses the same filter text as the page query.
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(number.ToString());

            StringBuilder ms = new StringBuilder();
            // ROW_NUMBER puts the newest NoticeBeginDate first, and the window runs from
            // pagesize*(page-1)+1 to pagesize*page. Page 3 with pagesize 10 returns RowId 21 to
            // 30, and page 0 gives -9 to 0, which matches no rows.
            ms.Append(string.Format(@"select * from(select *,ROW_NUMBER() over(order by NoticeBeginDate desc) as RowId from dbo.Dealers_Notice {2}) as t
                                    where RowId between {0} * ({1} - 1) + 1 and {0} * {1}", pagesize, page, strSql));
            return SQLDBManger.getDbHelper(DBName).Query(ms.ToString()).Tables[0];
        }

        /// <summary>
        /// 经销商通知管理 -- 新增
        /// </summary>
        public override int NewNotice(string noticeid, string title, string begindate, string enddate, string createtime,
            string content, string loginid, string imageBytes, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Every value is inserted as a quoted string literal, imageBytes goes into
            // NoticeVoice, and NoticeAddTime takes the web server's current date without a time.
            strSql.Append("insert into dbo.Dealers_Notice(NoticeID,NoticePubLoginId,NoticeCreateTime,NoticeBeginDate,NoticeEndDate,NoticeTitle,NoticeContent,NoticeVoice,NoticeAddTime) values('"
                + QuoteSafe(noticeid) + "','"
                + QuoteSafe(loginid) + "','"
                + QuoteSafe(createtime) + "','"
                + QuoteSafe(begindate) + "','"
                + QuoteSafe(enddate) + "','"
                + QuoteSafe(title) + "','"
                + QuoteSafe(content) + "','"
                + QuoteSafe(imageBytes) + "','"
                + DateTime.Now.ToString("yyyy-MM-dd") + "')");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        /// <summary>
        /// Doubles each apostrophe so the value can sit inside a single-quoted T-SQL literal, e.g.
        /// it's becomes it''s. A null value comes back as null, which string concatenation then
        /// treats as empty.
        /// </summary>
        private static string QuoteSafe(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
