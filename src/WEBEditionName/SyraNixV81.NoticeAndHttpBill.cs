/*
 * Reads and writes notices, clock-in photos and promotion bills in a SQL Server database chosen by
 * DBName. Most methods build one SQL text, run it through the helper returned by
 * SQLDBManger.getDbHelper, and return a DataTable, an int row count or a bool. Caller-supplied
 * strings pass through SqlValue, and the one caller-chosen column name through SqlName, before
 * being spliced into the SQL. Promotion product lines are staged in t_httpPromoPtype:
 * CreateHttpPromoPtype creates that table when it is absent, SaveHttpPtype fills it from t_pType,
 * GetHttpPtype pages it, SavePromoHttpPtpype copies it into t_httpBillPType, and
 * ClearHttpPromoPtype removes staged rows whose bill_id is empty after a bill header is written.
 * The paged readers treat page as a zero-based row offset and report the total through a ref
 * count.
 */
using System;
using System.Linq;
using System.Data;
using DBUtility.DBManager;
using System.Text;

namespace DBUtility.WEBEditionName
{
    public partial class SyraNixV81 : BaseWEBEditionName
    {
        #region SyraNix 凤爪V1.81

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlValue(string value)
        {
            // Doubles each single quote so the value stays inside one quoted SQL literal, for
            // example O'Neil becomes O''Neil. A null input returns null, and once concatenated
            // into the SQL it adds nothing, which gives an empty literal ''.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 以方括号限定SQL列名
        /// </summary>
        private static string SqlName(string name)
        {
            // Doubles any closing bracket so the name cannot end the bracket early, for example
            // a]b becomes [a]]b]. A null name gives the empty [].
            return "[" + (name ?? string.Empty).Replace("]", "]]") + "]";
        }

        /// <summary>
        ///根据公告ID修改公告信息
        /// </summary>
        /// <param name="noticeid"></param>
        /// <returns></returns>
        public override int UpdateNotice(string delimage,string noticeid, string title, string begindate, string enddate, string content, string loginid, string imageBytes, string DBName)
        {
            // The three branches below differ only in the Image column. With new image data and
            // delimage set, Image is cleared to ''. With new image data and no delimage, Image
            // takes the new data. With no image data, Image is written from the null or empty
            // imageBytes, which also gives ''.
            StringBuilder strSql = new StringBuilder();
            if (!string.IsNullOrEmpty(imageBytes))
            {
                if (!string.IsNullOrEmpty(delimage))
                {
                    // ModifyDate is stamped from the web server's local clock in yyyy-MM-dd
                    // HH:mm:ss form. It is not taken from the database clock.
                    strSql.Append("update t_Notice set UserNID='" + SqlValue(loginid) + "',BeginDate='" + SqlValue(begindate) + "',EndDate='" + SqlValue(enddate) + "',Title='" + SqlValue(title) + "',Content='" + SqlValue(content) + "',Image='',ModifyDate='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' where NoticeID='" + SqlValue(noticeid) + "'");
                    // Returns the count from ExcueNoQuery unchanged, so 0 means no notice had that
                    // NoticeID.
                    return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
                }
                 strSql.Append("update t_Notice set UserNID='" + SqlValue(loginid) + "',BeginDate='" + SqlValue(begindate) + "',EndDate='" + SqlValue(enddate) + "',Title='" + SqlValue(title) + "',Content='" + SqlValue(content) + "',ModifyDate='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "',Image='" + SqlValue(imageBytes) + "' where NoticeID='" + SqlValue(noticeid) + "'");

                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
            }
            else
            {
                 strSql.Append("update t_Notice set UserNID='" + SqlValue(loginid) + "',BeginDate='" + SqlValue(begindate) + "',EndDate='" + SqlValue(enddate) + "',Title='" + SqlValue(title) + "',Content='" + SqlValue(content) + "',Image='" + SqlValue(imageBytes) + "',ModifyDate='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' where NoticeID='" + SqlValue(noticeid) + "'");
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
            }
        }

        /// <summary>
        ///不保存图片
        /// </summary>
        /// <param name="noticeid"></param>
        /// <returns></returns>
        public override int UpdateNoticeWithNoImage(string noticeid, string title, string begindate, string enddate, string content, string loginid, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Writes the same columns as UpdateNotice but never touches Image, so the stored
            // picture is kept.
            strSql.Append("update t_Notice set UserNID='" + SqlValue(loginid) + "',BeginDate='" + SqlValue(begindate) + "',EndDate='" + SqlValue(enddate) + "',Title='" + SqlValue(title) + "',Content='" + SqlValue(content) + "',ModifyDate='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' where NoticeID='" + SqlValue(noticeid) + "'");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }
        /// <summary>
        ///根据公告ID获取公告信息
        /// </summary>
        /// <param name="noticeid"></param>
        /// <returns></returns>
        public override DataTable GetNoticeById(string noticeid, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // The left join keeps a notice even when its UserNID matches no user account; US_NAME
            // and CompanyName are then null. CompanyName is only an alias of lc_username.
            strSql.Append("SELECT NoticeID,n.UserNID,BeginDate,EndDate,Title,Content,ModifyDate,Image,US_NAME,CompanyName=lc_username FROM t_Notice n left join t_userAccount_c u on n.UserNID=u.US_ID WHERE NoticeID='" + SqlValue(noticeid) + "'");
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
        /// <summary>
        ///删除公告
        /// </summary>
        /// <param name="noticeid"></param>
        /// <returns></returns>
        public override int DelNotice(string noticeid, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("delete from t_Notice where NoticeID='" + SqlValue(noticeid) + "'");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }
        /// <summary>
        ///销售经理上班照片
        /// </summary>
        /// <returns></returns>
        public override DataTable GetInOutImg(string loginID, string aQDate, string aFlag, string DBName)
        {
            // CONVERT with style 120 into varchar(10) keeps just the yyyy-mm-dd part of
            // CreateDate, so aQDate must be given in that form to match. TOP 1 with CreateDate
            // DESC returns only the latest photo of that day, and the table is empty when no photo
            // exists.
            string sql = string.Format("SELECT TOP 1 [Image] FROM t_InOutImage (NOLOCK) WHERE UserNID='{0}' AND Flag='{1}' AND CONVERT(varchar(10),CreateDate,120)='{2}' ORDER BY CreateDate DESC", SqlValue(loginID), SqlValue(aFlag), SqlValue(aQDate));
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }
        /// <summary>
        ///生成唯一的18位GUID
        /// </summary>
        /// <returns></returns>
        public string CreateNewID()
        {
            // Multiplies (byte + 1) over the 16 GUID bytes into a long, subtracts the current tick
            // count, and prints the result as unpadded lowercase hex. If the difference is
            // negative, it prints as 16 digits of its two's-complement form.
            long i = 1;
            foreach (byte b in Guid.NewGuid().ToByteArray())
                i *= (b + 1);
            return string.Format("{0:x}", i - DateTime.Now.Ticks);
        }
        /// <summary>
        ///删除政策单据表头
        /// </summary>
        /// <param name="billid">单据id</param>
        /// <returns></returns>
        public override bool delHttpBill(string billid, string DBName)
        {
            string sql = string.Format("delete from t_httpBill  where bill_id='{0}'", SqlValue(billid));
            // True only when at least one t_httpBill row had this bill_id.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }
        /// <summary>
        ///获取政策单据表头列表
        /// </summary>
        /// <param name="btypeid">单据类型id</param>
        /// <param name="date">开始日期</param>
        /// <param name="endate">结束时间</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="page">当前页</param>
        /// <returns></returns>
        public override DataTable GetHttpBillindex(string btypeid, string date, string endate, int pageSize, int page, ref int count, string DBName)
        {
            // Each non-empty filter adds one " and ..." clause. The clauses attach to the fixed
            // "where 1=1" in both queries below, so the page and the count always use the same
            // filter.
            string where = string.Empty;
            if (!string.IsNullOrEmpty(btypeid))
            {
                where += string.Format(" and s.bill_type='{0}'", SqlValue(btypeid));
            }
            if (!string.IsNullOrEmpty(date))
            {
                where += string.Format(" and z.bill_stdate>='{0}'", SqlValue(date));
            }
            if (!string.IsNullOrEmpty(endate))
            {
                where += string.Format(" and z.bill_endate<='{0}'", SqlValue(endate));
            }

            // Rows are numbered by each bill's latest start date, newest first. rowid between
            // page+1 and page+pageSize then picks the window, so page is a row offset: page=20
            // with pageSize=10 returns rows 21 to 30. The chosen rows are then shown sorted by
            // bill_number.
            string sql = string.Format("select * from ((select  ROW_NUMBER()over(order by max(z.bill_stdate) desc) as rowID,z.bill_number,s.promo_typeitem bill_type,max(z.bill_stdate)bill_stdate,max(z.bill_endate)bill_endate,bill_davd_limit,bill_util,max(z.creater_date)creater_date,min(z.editer_id)editer_id,min(z.editer_date)editer_date from  t_httpBill z with(nolock) left join t_promoPtype s with(nolock) on s.promo_bill=z.bill_number where 1=1  {2}  group by z.bill_number,s.promo_typeitem,bill_davd_limit,bill_util)) as jjj where rowid between {0} and {1}   order by bill_number asc ", (page + 1), (page + pageSize), where);
            string sql1 = string.Format("select count(distinct z.bill_number)  from  t_httpBill z with(nolock) left join t_promoPtype s with(nolock) on s.promo_bill=z.bill_number where 1=1  {0} ", where);
            // The count is of distinct bill numbers and is read before the page query runs. The
            // (int) cast unboxes the first cell returned by the count query.
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(sql1);
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }
        /// <summary>
        ///复制政策单据
        /// </summary>
        /// <param name="btypeid">单据类型id</param>
        /// <returns></returns>
        public override bool CopyHttpbill(string btypeid, string billNid, string DBName)
        {
            // btypeid is a ';'-separated list of items, and the text before each item's first
            // comma is the id. "A1,x;XS,y;B2,z" becomes 'A1','0','B2'. An item without a comma
            // makes Substring throw, because IndexOf returns -1.
            string[] d = btypeid.Split(';');
            string typeid = string.Empty;
            for (int i = 0; i < d.Length; i++)
            {
                string a = d[i].Substring(0, d[i].IndexOf(','));
                if (a == "XS")
                {
                    // An "XS" item adds '0', with a leading comma unless it is the first item.
                    typeid += string.Format(i == 0 ? "'{0}'" : ",'{0}'", 0);
                }
                else
                {
                    // Only the first item goes without a leading comma.
                    if (i == 0)
                    {
                        typeid += string.Format("'{0}'", SqlValue(a));
                    }
                    else
                    {
                        typeid += string.Format(",'{0}'", SqlValue(a));

                    }

                }

            }
            // Only ids that exist in t_httpPType produce detail rows. An id in the list with no
            // match is skipped without notice.
            string sql = string.Format("select * from t_httpPType where bill_ptypeid in ({0})", typeid);
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // Each matching type gets its own t_httpBillPtype row under billNid, with a
                    // fresh CreateNewID value as sys_row_id. creater_date is DateTime.Now
                    // formatted by the current culture.
                    var sql1 = string.Format("insert into t_httpBillPtype(bill_id,bill_ptypeId,creater_date,sys_row_id) values('{0}','{1}','{2}','{3}')", SqlValue(billNid), SqlValue(Convert.ToString(dr["bill_ptypeid"])), DateTime.Now, CreateNewID());
                    int count = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql1);
                }
            }
            // Returns true whenever the loop finishes, even if no row matched; only an exception
            // signals a failure.
            return true;
        }
        /// <summary>
        ///创建政策明细台
        /// </summary>
        /// <returns></returns>
        public override bool CreateHttpPromoPtype(string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            string flag = "0";
            // object_id returns null for a missing table, so the probe selects no row.
            string sql1 = "select 1 from dbo.sysobjects where id= object_id(N't_httpPromoPtype');";
            // The probe returns no row when the table does not exist; Convert.ToString turns the
            // null cell into an empty string.
            flag = Convert.ToString(SQLDBManger.getDbHelper(DBName).GetFirstCell(sql1));
            // Only an empty probe result leads to CREATE TABLE, so calling this method again
            // leaves an existing table and its rows untouched. Both paths return true.
            if (flag.Equals(""))
            {
                strSql = new StringBuilder();
                strSql.Append("create table t_httpPromoPtype ");
                strSql.Append("( ");
                strSql.Append("sys_row_id  nvarchar(18) NOT NULL, ");
                strSql.Append("bill_id  nvarchar(12) NOT NULL, ");
                strSql.Append("bill_ptypeid   nvarchar(200) NOT NULL, ");
                strSql.Append("bill_price numeric(10, 2), ");
                strSql.Append("bill_qty numeric(10, 2), ");
                strSql.Append("creater_date datetime, ");
                strSql.Append("PType_Name nvarchar(36), ");
                strSql.Append("PType_Code nvarchar(20), ");
                strSql.Append("PType_RetailPrice numeric(14, 4), ");
                strSql.Append("PType_UnitRate int ");
                strSql.Append(") ");
                int n = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
                return true;
            }
            return true;
        }
        /// <summary>
        ///保存政策明细台
        /// </summary>
        /// <param name="ptypeId">产品id字符串</param>
        /// <param name="billNid">单据ID</param>
        /// <returns></returns>
        public override bool SaveHttpPtype(string ptypeId, string billNid, string DBName)
        {
            try
            {
                // The list is parsed the same way as in CopyHttpbill, and an "XS" item again
                // stands for '0'.
                string[] d = ptypeId.Split(';');
                string typeid = string.Empty;
                for (int i = 0; i < d.Length; i++)
                {
                    string a = d[i].Substring(0, d[i].IndexOf(','));
                    if (a == "XS")
                    {
                        typeid += string.Format(i == 0 ? "'{0}'" : ",'{0}'", 0);
                    }
                    else
                    {
                        if (i == 0)
                        {
                            typeid += string.Format("'{0}'", SqlValue(a));
                        }
                        else
                        {
                            typeid += string.Format(",'{0}'", SqlValue(a));

                        }

                    }

                }
                // Adds one staged row per listed product that exists in t_pType, is not flagged as
                // deleted, and is not already staged for this bill, so re-saving the same list
                // adds nothing. sys_row_id is the first 18 of the 32 hex digits of a dash-free
                // NEWID.
                string sql = string.Format("insert into t_httpPromoPtype(sys_row_id,bill_id,bill_ptypeid,creater_date)select left(replace(convert(varchar(36),newid()),'-',''),18),'{1}',PType_ID,getdate() from ( select ptype_id from t_pType where ptype_id in ({0}) and ptype_delflag<>'1')ss where ptype_id not in (select bill_ptypeid from t_httpPromoPtype where bill_id='{1}')", typeid, SqlValue(billNid));
                // Both statements run as one batch, so the name, code, retail price and unit rate
                // are copied from t_pType right after the insert. The code comes from
                // PType_SExt01.
                string sql1 = string.Format("{0};update t_httpPromoPtype set t_httpPromoPtype.PType_Name=t_pType.PType_Name,t_httpPromoPtype.PType_Code=t_pType.PType_SExt01,t_httpPromoPtype.PType_RetailPrice=t_pType.PType_RetailPrice,t_httpPromoPtype.PType_UnitRate=t_pType.PType_UnitRate from t_pType where t_httpPromoPtype.bill_ptypeid=t_pType.ptype_id	and t_httpPromoPtype.bill_ptypeid in ({1}) and t_httpPromoPtype.bill_id='{2}'", sql, typeid, SqlValue(billNid));
                int m = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql1);
                return true;
            }
            catch
            {
                // Any exception, including a parse failure on the list, is reported as false.
                return false;
            }
        }
        /// <summary>
        ///获取政策单据详情
        /// </summary>
        /// <param name="btypeid">单据类型id</param>
        /// <returns></returns>
        public override DataTable GetHttpPtype(string btypeid, string billNid, int pagesize, int page, ref int count, string DBName)
        {
            // The staging table must exist before SaveHttpPtype inserts into it and before the
            // page query reads it.
            bool f = CreateHttpPromoPtype(DBName);

            if (!string.IsNullOrEmpty(btypeid))
            {
                if (!SaveHttpPtype(btypeid, billNid, DBName))
                {
                    // A failed save returns null instead of a table and leaves count unchanged.
                    return null;
                }
            }

            bool j = CreateHttpPromoPtype(DBName);
            // Uses the same row-offset paging as GetHttpBillindex, ordered by PType_Code. A null
            // price or quantity is shown as 0.
            string sql = string.Format(" select * from (select ROW_NUMBER()over(order by PType_Code) as P_rownum,bill_id,isnull(bill_price,0)bill_price,isnull(bill_qty,0)bill_qty,PType_Name,PType_Code,PType_RetailPrice,PType_UnitRate from t_httpPromoPtype where bill_id='{2}') as jjj where P_rownum between {0} and {1}   order by P_rownum asc", (page + 1), (page + pagesize), SqlValue(billNid));
            string sql1 = string.Format(" select COUNT(distinct bill_ptypeid) from t_httpPromoPtype where bill_id='{0}'", SqlValue(billNid));
            // The total counts the distinct staged products for this bill.
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(sql1);
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }
        /// <summary>
        ///设置政策额度和最高优惠额
        /// </summary>
        /// <param name="price"></param>
        /// <param name="qty"></param>
        /// <param name="billNid"></param>
        /// <returns></returns>
        public override bool SethttpPricQty(string price, string qty, string billNid, string DBName)
        {
            // The mapping is crossed: qty is written to bill_davd_limit and price to bill_util.
            // Rows are matched by bill_number, not bill_id.
            string sql = string.Format("update t_httpBill set bill_davd_limit='{0}',bill_util='{1}' where bill_number='{2}'", SqlValue(qty), SqlValue(price), SqlValue(billNid));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }
        /// <summary>
        ///设置备注
        /// </summary>
        /// <param name="value"></param>
        /// <param name="tyepid"></param>
        /// <returns></returns>
        public override bool SetPriceOrQtyOrComment(string value, string field, string tyepid, string DBName)
        {
            // field picks the column. SqlName brackets it, so "bill_util" becomes [bill_util].
            // tyepid is matched against bill_number.
            string sql = string.Format("update t_httpBill set {0}='{1}' where bill_number='{2}'", SqlName(field), SqlValue(value), SqlValue(tyepid));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }
        /// <summary>
        ///判断商家活动单据是否存在
        /// </summary>
        /// <param name="billnumberId"></param>
        /// <returns></returns>
        public override bool BoolHttpBillBtype(string billnumberId, string DBName)
        {
            string sql = string.Format("select count(1) from t_httpBill where bill_number='{0}'", SqlValue(billnumberId));
            // True when at least one t_httpBill row has this bill_number.
            return Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(sql)) > 0;
        }
        /// <summary>
        ///新增商家活动单据
        /// </summary>
        /// <param name="billnumberId"></param>
        /// <param name="httpBillName"></param>
        /// <param name="btypeid"></param>
        /// <param name="staDate"></param>
        /// <param name="endDate"></param>
        /// <param name="LoginID"></param>
        /// <returns></returns>
        public override bool SaveAddHttpBill(string billnumberId, string httpBillName, string btypeid, string staDate, string endDate, string LoginID, string DBName)
        {
            // creater_date comes from DateTime.Now formatted by the current culture. The database
            // must be able to parse that text as a date.
            string sql = string.Format("insert into t_httpBill(bill_number,bill_Name,bill_type,bill_stdate,bill_endate,creater_id,creater_date) values('{0}','{1}','{2}','{3}','{4}','{5}','{6}')", SqlValue(billnumberId), SqlValue(httpBillName), SqlValue(btypeid), SqlValue(staDate), SqlValue(endDate), SqlValue(LoginID), DateTime.Now);
            if (SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0)
            {
                // Marks the bill number as last used now. If no t_billNumber row has this id, the
                // method returns false even though the header row was already inserted.
                string sql2 = string.Format("update t_billNumber set BillNumber_preDate='{0}' where BillNumber_id='{1}'", DateTime.Now, SqlValue(billnumberId));
                bool f = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql2) > 0;
                if (f)
                {
                    // The result is always true once this line is reached, because
                    // ClearHttpPromoPtype always returns true.
                    return ClearHttpPromoPtype(DBName);
                }
            }
            return false;
        }
        /// <summary>
        ///修改单据
        /// </summary>
        /// <param name="btypeid"></param>
        /// <param name="staDate"></param>
        /// <param name="endDate"></param>
        /// <param name="LoginID"></param>
        /// <returns></returns>
        public override bool SaveUpdateHttpBill(string billnumberId, string httpBillName, string btypeid, string staDate, string endDate, string LoginID, string DBName)
        {
            // Inserts a new header row rather than updating one, and leaves creater_date unset.
            string sql = string.Format("insert into t_httpBill(bill_number,bill_Name,bill_type,bill_stdate,bill_endate,creater_id) values('{0}','{1}','{2}','{3}','{4}','{5}')", SqlValue(billnumberId), SqlValue(httpBillName), SqlValue(btypeid), SqlValue(staDate), SqlValue(endDate), SqlValue(LoginID));
            if (SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0)
            {
                // Removes all existing detail lines of the bill. The row count is ignored, so a
                // bill with no lines still goes on to the t_billNumber update.
                string sqlhttpBillPType = string.Format("delete from t_httpBillPType where bill_id='{0}'", SqlValue(billnumberId));
                int x = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlhttpBillPType);
                string sql2 = string.Format("update t_billNumber set BillNumber_preDate='{0}' where BillNumber_id='{1}'", DateTime.Now, SqlValue(billnumberId));
                bool f = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql2) > 0;
                if (f)
                {
                    return ClearHttpPromoPtype(DBName);
                }
            }
            return false;
        }
        /// <summary>
        ///把政策单据明细数据按选择的类型保存为政策单据
        /// </summary>
        /// <param name="billNid">单据ID</param>
        /// <returns></returns>
        public override bool SavePromoHttpPtpype(string billNid, string DBName)
        {
            bool f = CreateHttpPromoPtype(DBName);
            // Copies the staged lines of the bill and skips any product the bill already has.
            // Returns false when nothing new was copied, including on a repeat save.
            string sql = string.Format("INSERT INTO t_httpBillPType(bill_id,bill_ptypeid,bill_price,bill_qty,creater_date,sys_row_id) select bill_id,bill_ptypeid,bill_price,bill_qty,getdate(),sys_row_id from t_httpPromoPtype where bill_id='{0}' and bill_ptypeid not in(select bill_ptypeid from t_httpBillPType where bill_id='{0}')", SqlValue(billNid));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }
        /// <summary>
        ///删除一个单据
        /// </summary>
        /// <param name="typeid"></param>
        /// <param name="billnid"></param>
        /// <returns></returns>
        public override bool DelHttpPtype(string typeid, string billnid, string DBName)
        {
            // Deletes one product line of a bill. The header in t_httpBill is not touched.
            string sql = string.Format("delete from t_httpBillPType where bill_id='{0}' and bill_ptypeid='{1}'", SqlValue(billnid), SqlValue(typeid));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }
        /// <summary>
        ///清除政策临时台
        /// </summary>
        /// <returns></returns>
        public override bool ClearHttpPromoPtype(string DBName)
        {
            // Removes only staged rows whose bill_id is the empty string; rows saved under a real
            // bill id stay. The deleted count is ignored, so the method returns true.
            string sql = string.Format("delete from t_httpPromoPtype where bill_id='{0}'", "");
            int d = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
            return true;
        }
        /// <summary>
        ///进入商家活动
        /// </summary>
        /// <param name="staDate"></param>
        /// <param name="endDate"></param>
        /// <param name="btypeid"></param>
        /// <param name="billNid"></param>
        /// <returns></returns>
        public override bool IntoHttpBill(string staDate, string endDate, string btypeid, string billNid, string DBName)
        {
            string sqlcd = string.Empty;
            if (!string.IsNullOrEmpty(staDate))
            {
                // When both dates are given, edate must fall between them.
                sqlcd = string.Concat(sqlcd, "  and edate>='", SqlValue(staDate), "' ");
            }
            // An end date is required. Without it the method returns false before any query runs.
            if (!string.IsNullOrEmpty(endDate))
            {
                sqlcd = string.Concat(sqlcd, "  and edate<='", SqlValue(endDate), "' ");
            }

            else
            {
                return false;
            }
            // Returns 1 only when both checks pass. The bill must have a live row in
            // T_CalendarBillArrive (IsDelete null or 0) with edate inside the given range. Its
            // t_httpBill row must also end after staDate.
            string sql = string.Format("if exists(select 1 from T_CalendarBillArrive where isnull(T_CalendarBillArrive.IsDelete,0)=0 and T_CalendarBillArrive.Bill_NID='{0}' {1})  and exists(select 1 from t_httpBill where bill_number='{0}' and bill_endate>'{2}') select 1 else select 0", SqlValue(billNid), sqlcd, SqlValue(staDate));

            // The result comes from the value selected by the 1/0 SELECT.
            return Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(sql)) > 0 ? true : false;
        }

        /// <summary>
        /// 判断是否上传了商品档
        /// </summary>
        /// <param name="DbName"></param>
        /// <returns></returns>
        public override bool IsHaveDealersData(string DbName)
        {
            // Reads every product id only to see whether any exist. The result is true as soon as
            // the table has one row.
            string strSql = "SELECT ptype_id FROM dbo.t_pType";

            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(strSql).Tables[0];

            return dt.Rows.Count > 0 ? true : false;
        }
        #endregion
    }
}
