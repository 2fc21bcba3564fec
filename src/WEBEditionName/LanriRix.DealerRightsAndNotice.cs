/*
 * Runs dealer-rights and notice database work against the database named by DBName. Each method
 * gets a helper from SQLDBManger.getDbHelper(DBName) and builds either a stored-procedure call
 * with SqlParameter values or a SQL string from inputs passed through SqlEscape. It then runs that
 * through IsRunProcedure, Query, GetFirstCell or ExcueNoQuery. Copy methods take a target loginid
 * and a source fromid, and clear or reset the target before copying the source's rows in one
 * batch. Notice methods page, read, insert, update and delete temp_notice_Info rows keyed by
 * noticeid.
 */
using System;
using System.Text;
using System.Data;
using System.Data.SqlClient;


namespace DBUtility.WEBEditionName
{
    public partial class LanriRix : BaseWEBEditionName
    {

       /// <summary>
       /// 更新银行权限
       /// </summary>
       /// <param name="EditionName">网络版名称</param>
       /// <param name="atypeid">权限类型（1：取数 2：经销商录入 3：审核 5：查询权限 6：客户下载权限 7：经销商查询自己的客户。。。）</param>
       /// <param name="userid">用户登录名</param>
       /// <returns>始终返回1</returns>
        public override int UpdateBankRights(string EditionName, string atypeid, string zt, string userid,string DBName)
        {
            string tablename = "BASEZDefaultPrice";
            // The procedure gets a fixed table name plus the login, rights type, state flag and
            // edition name; what is written is decided inside proc_BASEUpdateBankRightDQHH.
            IDataParameter[] parameters = {
                                    new SqlParameter("@TableName", tablename),
                                          new SqlParameter("@LoginID", userid),
                                          new SqlParameter("@aTypeID",  atypeid),
                                          new SqlParameter("@CrtridToolitem", zt),
                                          new SqlParameter("@EditionName", EditionName)
                                      };

            bool co = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).IsRunProcedure("proc_BASEUpdateBankRightDQHH", parameters);
            if (co)
                return 1;
            else
                return 1;

        }

        /// <summary>
        /// 更新经销商权限
        /// </summary>
        /// <param name="EditionName">网络版名称</param>
        /// <param name="pcode">Product_Code</param>
        /// <param name="zt">True False</param>
        /// <param name="userid">用户登录名</param>
        /// <returns>始终返回1</returns>
        public override int UpdateBranchRights(string EditionName, string pcode, string zt, string userid,string DBName)
        {
            string tablename = "BASEZDefaultPrice";
            // Same parameter set and same procedure as UpdateBankRights, except that the product
            // code pcode is sent in the @aTypeID slot where the bank variant sends a rights type.
            IDataParameter[] parameters = {
                                    new SqlParameter("@TableName", tablename),
                                          new SqlParameter("@LoginID", userid),
                                          new SqlParameter("@aTypeID",  pcode),
                                          new SqlParameter("@CrtridToolitem", zt),
                                          new SqlParameter("@EditionName", EditionName)
                                      };
            bool co = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).IsRunProcedure("proc_BASEUpdateBankRightDQHH", parameters);
            if (co)
                return 1;
            else
                return 1;
        }

        /// <summary>
        /// 获取复制经销商权限
        /// </summary>
        public override DataTable GetCopyDealerRightsList(string strWhere,string DBName)
        {
            StringBuilder Sql = new StringBuilder();
            // Lists only active dealers whose ah_Type is not '终端'. The self left join adds the
            // parent's CompanyName as FatherName, which is null when FatherID matches no LoginID.
            Sql.Append("select a.LoginID,a.CompanyName,b.CompanyName as FatherName " +
                "from DLR_Customer_info a left join DLR_Customer_info b on a.FatherID=b.LoginID where a.ah_Type<>'终端' and a.Yn_Used='TRUE'");
            // strWhere is appended as-is right after the built-in where clause, so it must be
            // empty or begin with " and ..." for the SQL to stay valid. It does not go through
            // SqlEscape here.
            Sql.Append(strWhere);
            Sql.Append(" order by a.LoginID");
            // Tables[0] is the single result set the select produces.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(Sql.ToString()).Tables[0];
        }

        /// <summary>
        /// 删除复制权限数据
        /// </summary>
        public override int DeleteCopyRights(string loginid, string fromid,string DBName)
        {
            loginid = SqlEscape(loginid);
            fromid = SqlEscape(fromid);
            // The delete and insert run as one batch in a single ExcueNoQuery call. Deleting first
            // means the target ends with exactly the source's product rows, not duplicates. If
            // loginid equals fromid, the delete empties the rows the insert would read, leaving
            // that dealer with no price rows.
            StringBuilder strSql = new StringBuilder("delete DLR_PriceList_Info where LoginID ='" + loginid + "';");
            strSql.Append("insert into DLR_PriceList_Info(LoginID,Product_Code,Difference_Percent) select '" + loginid + "',Product_Code,Difference_Percent from DLR_PriceList_Info where LoginID='" + fromid + "'");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        /// <summary>
        /// 复制基础权限数据
        /// </summary>
        public override int CopyBasicRights(string loginid, string fromid,string DBName)
        {
            loginid = SqlEscape(loginid);
            fromid = SqlEscape(fromid);
            StringBuilder strSql = new StringBuilder();
            // All three target tables are cleared before the inserts, so the copy replaces the
            // target's menu, image and collection-account rows rather than adding to them. The
            // third table keys the dealer by DLRCode instead of LoginID.
            strSql.Append("delete DLR_IndexPage_Info where LoginID='" + loginid + "';");
            strSql.Append("delete BASEZImageInfo where LoginID='" + loginid + "';");
            strSql.Append("delete KH_CollectionAccountReSet where DLRCode='" + loginid + "';");
            // Copied rows get CreateTime from the local clock when the string is built, not the
            // source row's time. Each insert formats the time separately, so stamps can differ by
            // a second across tables.
            strSql.Append("insert into DLR_IndexPage_Info(Menu_Code,Menu_Text,Display_Index,LoginID,CreateTime) select Menu_Code,Menu_Text,Display_Index,'" + loginid + "','" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' from DLR_IndexPage_Info where LoginID='" + fromid + "';");
            strSql.Append("insert into BASEZImageInfo(XHP_Name,IP_Name,LoginID,CreateTime) select XHP_Name,IP_Name,'" + loginid + "','" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' from BASEZImageInfo where LoginID='" + fromid + "';");
            strSql.Append("insert into KH_CollectionAccountReSet(Order_code,AccountID,Corporation,Type,Amount,Date,DLRCode,CreateTime) select Order_code,AccountID,Corporation,Type,Amount,Date,'" + loginid + "','" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' from KH_CollectionAccountReSet where DLRCode='" + fromid + "'");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        /// <summary>
        /// 拷贝经销商定价
        /// </summary>
        public override int CopyDealerPariceRights(string loginid, string fromid,string DBName)
        {
            loginid = SqlEscape(loginid);
            fromid = SqlEscape(fromid);
            StringBuilder strSql = new StringBuilder();
            // Zeroing first means any product the source dealer lacks ends at 0. Example: target
            // has A=3 and B=7, source has only A=5; after both statements A=5 and B=0.
            strSql.Append("update DLR_PriceList_Info set Difference_Percent='0' where LoginID='" + loginid + "';");
            // The join only updates rows the target already has. Products present only under
            // fromid are not added, unlike DeleteCopyRights, which inserts them.
            strSql.Append("update a set a.Difference_Percent=b.Difference_Percent from DLR_PriceList_Info a inner join DLR_PriceList_Info b on a.Product_Code=b.Product_Code where a.LoginID='" + loginid + "' and b.LoginID='" + fromid + "'");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        public override int UpdateDealerRights(string userid, string limittype, string limitvalue,string DBName) {
            StringBuilder strSql = new StringBuilder();
            // Only a row whose S_QRY_LIST equals limittype changes. If userid's row holds a
            // different S_QRY_LIST, nothing matches and TONE_LIST stays as it was.
            strSql.Append("update DLR_Customer_info set TONE_LIST='" + SqlEscape(limitvalue) + "' where LOGINID ='" + SqlEscape(userid) + "' and S_QRY_LIST='" + SqlEscape(limittype) + "'");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }
        #region 经销商生产系列
        public override DataTable GetDealerMobileTree(string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Rows flagged py='1' feed this tree; GetDealerSerTree reads the same four columns
            // with py='2'.
            strSql.Append("select Code,Name,Pcode,Visible from BaseProduceTeam where py='1' ");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        public override DataTable GetDealerSerTree(string DBName) {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select Code,Name,Pcode,Visible from BaseProduceTeam where py='2' ");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
        #endregion

        #region 通知

        public override DataTable DealersNoticesList(int page, int pagesize, ref int count, string begindate, string enddate, string title, string DBName)
        {
            begindate = SqlEscape(begindate);
            enddate = SqlEscape(enddate);
            title = SqlEscape(title);
            StringBuilder begintitle = new StringBuilder();
            // Dates are compared with each notice's own begindate and enddate. A begin-only search
            // keeps notices starting on or after it, an end-only search keeps those ending on or
            // before it, and both together keep notices lying wholly inside the range.
            if (!string.IsNullOrEmpty(begindate) && string.IsNullOrEmpty(enddate))
            {
                begintitle.Append("where begindate>='" + begindate + "'");
            }
            else if (string.IsNullOrEmpty(begindate) && !string.IsNullOrEmpty(enddate))
            {
                begintitle.Append("where enddate<='" + enddate + "'");
            }
            else if (!string.IsNullOrEmpty(begindate) && !string.IsNullOrEmpty(enddate))
            {
                begintitle.Append("where begindate>='" + begindate + "' and enddate<='" + enddate + "'");
            }
            if (!string.IsNullOrEmpty(title))
            {
                // The title filter opens its own where clause when no date filter was added, and
                // is joined with "and" otherwise. Example: title "sale" alone gives "where title
                // like '%sale%'".
                begintitle.Append((begintitle.Length > 0 ? " and" : "where") + " title like '%" + title + "%'");
            }
            else
            {
                // With no title only a space is added, so when no filter is given at all the
                // fragment is just that space and both queries read every notice.
                begintitle.Append(" ");
            }

            StringBuilder countsql = new StringBuilder();
            countsql.Append("select count(1) from temp_notice_Info "+begintitle);
            // The count uses the same filter fragment as the page query, so count is the total
            // matching notices across all pages.
            count = (int)DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(countsql.ToString());
            StringBuilder strSql = new StringBuilder();
            // {0} is pagesize, {1} is page and {2} the filter; page is 1-based. Example: page=3,
            // pagesize=10 keeps row numbers 21 to 30 in newest-first CreateTime order. page=0
            // returns nothing, since no row number is ≤ 0.
            strSql.AppendFormat(@"select * from (select *,ROW_NUMBER()OVER(order by CreateTime DESC) as rows from temp_notice_Info {2}) t where t.rows>({1}-1)*{0} and t.rows<={1}*{0} order by t.rows", pagesize, page, begintitle);
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        public override int NewNotice(string noticeid, string title, string begindate, string enddate, string createtime, string content, string loginid, string imageBytes,string DBName)
        {
            noticeid = SqlEscape(noticeid);
            title = SqlEscape(title);
            begindate = SqlEscape(begindate);
            enddate = SqlEscape(enddate);
            createtime = SqlEscape(createtime);
            content = SqlEscape(content);
            loginid = SqlEscape(loginid);
            imageBytes = SqlEscape(imageBytes);
            StringBuilder strSql = new StringBuilder();
            // createtime is taken from the caller. sign is filled with the current local time
            // followed by the literal 0000.
            strSql.Append("insert into temp_notice_Info(noticeid,createuser,createtime,begindate,enddate,title,content,images,sign) values('"
                + noticeid+"','"+loginid+"','"+createtime+"','"+begindate+"','"+enddate+"','"+title+"','"+content+"','"+imageBytes+"','"+DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")+"0000')");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        public override int UpdateNotice(string delimage, string noticeid, string title, string begindate, string enddate, string content, string loginid,  string imageBytes ,string DBName)
        {
            noticeid = SqlEscape(noticeid);
            title = SqlEscape(title);
            begindate = SqlEscape(begindate);
            enddate = SqlEscape(enddate);
            content = SqlEscape(content);
            loginid = SqlEscape(loginid);
            imageBytes = SqlEscape(imageBytes);
            StringBuilder strSql = new StringBuilder();
            if (!string.IsNullOrEmpty(imageBytes))
            {
                if (!string.IsNullOrEmpty(delimage))
                {
                    // This statement rewrites createuser, both dates, title and content, refreshes
                    // sign with the current time, and replaces images with imageBytes.
                    strSql.Append("update temp_notice_Info set createuser='" + loginid + "',begindate='" + begindate + "',enddate='" + enddate + "',title='" + title + "',content='" + content + "'" +
                        ",sign='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "',images='" + imageBytes + "' where noticeid='" + noticeid+"'");
                    return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
                }
                else
                {
                    strSql.Append("update temp_notice_Info set createuser='"+loginid+"',begindate='"+begindate+"',enddate='"+enddate+"',title='"+title+"',content='"+content+"'" +
                        ",sign='"+DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")+"',images='"+imageBytes+"' where noticeid='"+noticeid+"'");
                    return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
                }
            }
            else
            {
                // Without imageBytes this branch still assigns images from imageBytes, so the
                // stored image is replaced. UpdateNoticeWithNoImage is the variant that leaves
                // images untouched.
                strSql.Append("update temp_notice_Info set createuser='" + loginid + "',begindate='" + begindate + "',enddate='" + enddate + "',title='" + title + "',content='" + content + "'" +
                ",images='"+imageBytes+"',sign='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' where noticeid='" + noticeid+"'");
                return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
            }
        }
        /// <summary>
        /// 更新通知内容-不更新图片
        /// </summary>
        public override int UpdateNoticeWithNoImage(string noticeid, string title, string begindate, string enddate, string content, string loginid, string DBName)
        {
            noticeid = SqlEscape(noticeid);
            title = SqlEscape(title);
            begindate = SqlEscape(begindate);
            enddate = SqlEscape(enddate);
            content = SqlEscape(content);
            loginid = SqlEscape(loginid);
            StringBuilder strSql = new StringBuilder();
            // images is left out of the set list so the stored image survives; createuser is still
            // overwritten with loginid and sign is refreshed.
            strSql.Append("update temp_notice_Info set createuser='" + loginid + "',begindate='" + begindate + "',enddate='" + enddate + "',title='" + title + "',content='" + content + "'" +
                        ",sign='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' where noticeid='" + noticeid + "'");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        public override DataTable GetNoticeById(string noticeid, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Returns every column of the notice; an unknown noticeid gives an empty table.
            strSql.Append("select * from temp_notice_Info where noticeid='"+SqlEscape(noticeid)+"'");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        public override int DelNotice(string noticeid, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("delete from temp_notice_Info where noticeid='"+SqlEscape(noticeid)+"'");
            // Removes every row carrying that noticeid.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }
        #endregion

        /// <summary>
        /// Builds a hex string from a GUID and the clock. The 16 GUID bytes, each plus one (1 to
        /// 256, so no factor is zero), are multiplied into a long, which overflows and wraps
        /// silently in the default unchecked context. DateTime.Now.Ticks is then subtracted. The
        /// {0:x} format prints a negative result as its 16-digit two's-complement hex, so the
        /// string length varies; for example, 255 prints as ff.
        /// </summary>
        public string CreateNewID() {

            long i = 1;
            byte[] bytes = Guid.NewGuid().ToByteArray();
            for (int j = 0; j < bytes.Length; j++)
            {
                byte b = bytes[j];
                i *= ((int)b + 1);
            }
            return String.Format("{0:x}", i - System.DateTime.Now.Ticks);
        }

        /// <summary>
        /// 移动端获取注册送图
        /// </summary>
        public override DataTable GetInOutImg(string loginID, string aQDate,string aFlag ,string DBName)
        {
            // The procedure gets its arguments in the order loginID, aFlag, aQDate, which differs
            // from the method's own parameter order.
            string sql = string.Format(@"exec proc_checkImages '{0}','{1}','{2}'", SqlEscape(loginID), SqlEscape(aFlag), SqlEscape(aQDate));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// 删除单据头
        /// </summary>
        public override bool delHttpBill(string billid, string DBName)
        {
            string sql = string.Format(@"delete from  HTTP_Bill_Head where Head_ID='{0}'", SqlEscape(billid));
            int num = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
            // Returns true only when ExcueNoQuery reports a positive count; zero or below gives
            // false.
            return num > 0;
        }
    }
}
