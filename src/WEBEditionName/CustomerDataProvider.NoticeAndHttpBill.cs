/*
 * Data access for notices, in/out pictures and a bill-drafting workflow. Each method builds a SQL
 * string and runs it through SQLDBManger.getDbHelper(DBName) against the named database. Bills are
 * kept in QPHttpBill (header) and QPHttpBillList (lines), while products being picked for a bill
 * are staged in QPHToBillListTemp, which CreateHttpPromoPtype creates on demand. GetHttpPtype
 * makes sure that table exists, adds picked products through SaveHttpPtype and pages the staged
 * rows, and SetPriceOrQtyOrComment edits one staged row per call. Saving a header through
 * SaveAddHttpBill or SaveUpdateHttpBill first stamps the bill's staged rows with the current time,
 * then ClearHttpPromoPtype purges staged rows older than today.
 */
namespace DBUtility.WEBEditionName
{
    using DBUtility.DBManager;
    using System;
    using System.Data;
    using System.Text;

    public partial class CustomerDataProvider : BaseWEBEditionName
    {
        /// <summary>
        /// Picks one of three UPDATE shapes. With an image and delimage set, the image column is
        /// left alone; with an image and no delimage, noticeimage is replaced by imageBytes; with
        /// no image, noticeimage is still written from whatever imageBytes holds. Every branch also
        /// rewrites loginid, both dates, title, content and updatetime for the given noticeid, and
        /// returns the affected-row count from ExcueNoQuery.
        /// </summary>
        public override int UpdateNotice(string delimage, string noticeid, string title, string begindate, string enddate, string content, string loginid, string imageBytes, string DBName)
        {
            StringBuilder builder = new StringBuilder();
            if (!string.IsNullOrEmpty(imageBytes))
            {
                if (!string.IsNullOrEmpty(delimage))
                {
                    builder.Append("update notice set loginid = '" + EscapeSqlValue(loginid) + "' ,begindate = '" + EscapeSqlValue(begindate) + "' , enddate = '" + EscapeSqlValue(enddate) + "' , title = '" + EscapeSqlValue(title) + "' , content = '" + EscapeSqlValue(content) + "' ,updatetime = " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " where noticeid = '" + EscapeSqlValue(noticeid) + "'");
                    return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(builder.ToString());
                }
                builder.Append("update notice set loginid = '" + EscapeSqlValue(loginid) + "' ,begindate = '" + EscapeSqlValue(begindate) + "' , enddate = '" + EscapeSqlValue(enddate) + "' , title = '" + EscapeSqlValue(title) + "' , content = '" + EscapeSqlValue(content) + "' ,updatetime = " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " ,noticeimage = '" + EscapeSqlValue(imageBytes) + "' where noticeid = '" + EscapeSqlValue(noticeid) + "'");
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(builder.ToString());
            }
            builder.Append("update notice set loginid = '" + EscapeSqlValue(loginid) + "' ,begindate = '" + EscapeSqlValue(begindate) + "' , enddate = '" + EscapeSqlValue(enddate) + "' , title = '" + EscapeSqlValue(title) + "' , content = '" + EscapeSqlValue(content) + "' ,noticeimage = '" + EscapeSqlValue(imageBytes) + "' ,updatetime = " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " where noticeid = '" + EscapeSqlValue(noticeid) + "'");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(builder.ToString());
        }

        /// <summary>
        /// Same statement as the delimage branch of UpdateNotice, so the notice's image column is
        /// never touched here.
        /// </summary>
        public override int UpdateNoticeWithNoImage(string noticeid, string title, string begindate, string enddate, string content, string loginid, string DBName)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("update notice set loginid = '" + EscapeSqlValue(loginid) + "' ,begindate = '" + EscapeSqlValue(begindate) + "' , enddate = '" + EscapeSqlValue(enddate) + "' , title = '" + EscapeSqlValue(title) + "' , content = '" + EscapeSqlValue(content) + "' ,updatetime = " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " where noticeid = '" + EscapeSqlValue(noticeid) + "'");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(builder.ToString());
        }
        /// <summary>
        /// Returns only the PicPath values for one user, in/out sign and date, skipping rows whose
        /// path is an empty string.
        /// </summary>
        public override System.Data.DataTable GetInOutImg(string loginID, string aQDate, string aFlag, string DBName)
        {
           string sql1 = string.Format("SELECT PicPath FROM QPInOut WHERE UserID = '{0}' AND  InOutSign = '{1}'  AND QDate = '{2}' AND PicPath <>  '' ", EscapeSqlValue(loginID), EscapeSqlValue(aFlag), EscapeSqlValue(aQDate));
            return SQLDBManger.getDbHelper(DBName).Query(sql1).Tables[0];
        }
        /// <summary>
        /// Builds a numeric string id from a fresh Guid: each of its 16 bytes plus one is
        /// multiplied into a long, and the current tick count is then subtracted. The plus one
        /// keeps a zero byte from collapsing the whole product to zero. The product exceeds the
        /// range of long and wraps in an unchecked build, so the resulting string may begin with a
        /// minus sign. CopyHttpbill uses it as HtBillID, the primary key of QPHToBillListTemp.
        /// </summary>
        public string CreateNewID()
        {
            long i = 1L;
            foreach (byte b in Guid.NewGuid().ToByteArray())
            {
                i *= (long)(b + 1);
            }
            return string.Format("{0}", i - DateTime.Now.Ticks);
        }
        /// <summary>
        /// Returns every column of the matching notice rows, or an empty table when the id is
        /// unknown.
        /// </summary>
        public override System.Data.DataTable GetNoticeById(string noticeid, string DBName)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("select * from notice where noticeid = '" + EscapeSqlValue(noticeid) + "'");
            return SQLDBManger.getDbHelper(DBName).Query(builder.ToString()).Tables[0];
        }

        /// <summary>
        /// Returns the number of notice rows removed, zero when the id matches nothing.
        /// </summary>
        public override int DelNotice(string noticeid, string DBName)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("delete notice where noticeid = '" + EscapeSqlValue(noticeid) + "'");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(builder.ToString());
        }
        /// <summary>
        /// 辅助删除httpbill类
        /// </summary>
        /// <param name="billid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool delHttpBill(string billid, string DBName)
        {
            // True only when at least one QPHttpBill header with this number was deleted; the
            // bill's line rows in QPHttpBillList are not touched here.
            string strsql = string.Format(@" delete QPHttpBill where BillNumberId='{0}'", EscapeSqlValue(billid));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strsql) > 0;
        }


        /// <summary>
        /// 辅助查询httpbill类
        /// </summary>
        /// <param name="btypeid"></param>
        /// <param name="date"></param>
        /// <param name="endate"></param>
        /// <param name="pageSize"></param>
        /// <param name="page"></param>
        /// <param name="count"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetHttpBillindex(string btypeid, string date, string endate, int pageSize, int page, ref int count, string DBName)
        {
            // Each filter is appended with a leading "and" after the fixed "where 1=1", so any
            // subset of btypeid, start date and end date can be combined; empty arguments add
            // nothing.
            string condition = string.Empty;
            if (!string.IsNullOrEmpty(btypeid))
            {
                condition = condition + string.Format(@" and btypeid='{0}' ", EscapeSqlValue(btypeid));
            }
            if (!string.IsNullOrEmpty(date))
            {
                condition = condition + string.Format(@" and LastTime >='{0}' ", EscapeSqlValue(date));
            }
            if (!string.IsNullOrEmpty(endate))
            {
                condition = condition + string.Format(@" and LastTime <='{0}' ", EscapeSqlValue(endate));
            }

            // page is a zero-based row offset, not a page number. For example, page 20 with
            // pageSize 10 selects row numbers 21 to 30 in BillNumberId order.
            string strsql = string.Format("SELECT * from (select * ,row_number() over(order by BillNumberId) as rownumber from QPHttpBill where 1=1 {2} ) as aa where aa.rownumber between {0} and {1}", page + 1, page + pageSize, condition);
            // The count uses the same filter without paging, which gives the caller the total for
            // its pager; it is read before the page query runs.
            string strsql2 = string.Format(" select  Count(*) from QPHttpBill where 1=1 {0} ", condition);
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(strsql2);
            return SQLDBManger.getDbHelper(DBName).Query(strsql).Tables[0];
        }

        /// <summary>
        /// 复制单据
        /// </summary>
        /// <param name="btypeid"></param>
        /// <param name="billNid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool CopyHttpbill(string btypeid, string billNid, string DBName)
        {
            // btypeid is a semicolon-separated list whose items hold a Ptypeid before a comma. An
            // item without a comma makes IndexOf return -1 and Substring throw, and this method
            // does not catch that.
            string[] dellarry = btypeid.Split(';');
            string wherestr = string.Empty;
            for (int i = 0; i < dellarry.Length; i++)
            {
                string pid = dellarry[i].Substring(0, dellarry[i].IndexOf(','));
                if (pid.Equals(""))
                {
                    wherestr = wherestr + string.Format(@" and Ptypeid={0}", 0);
                }
                else
                {
                    // Only the first item opens a parenthesis and later ones are joined with or.
                    // For "5,x;7,y" the filter becomes " and (Ptypeid='5' or Ptypeid='7'", which
                    // is closed below. An item with an empty id adds a plain " and Ptypeid=0"
                    // instead.
                    if (i == 0)
                    {
                        //如果是第一个就是(=....)
                        wherestr = wherestr + string.Format(@" and (Ptypeid='{0}'", EscapeSqlValue(pid));
                    }
                    else
                    {
                        wherestr = wherestr + string.Format(@" or Ptypeid='{0}'", EscapeSqlValue(pid));
                    }
                }
            }
            // The closing parenthesis is added only when the filter starts with the opening group,
            // which happens when the first item had a non-empty id.
            string sqlstr = string.Format(@" select * from QPInvInfo where 1=1 {0}{1}  ", wherestr, wherestr.StartsWith(" and (") ? ")" : "");
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sqlstr).Tables[0];
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow item in dt.Rows)
                {
                    // Each matching product becomes one staged row for billNid, with zero price,
                    // quantity and flags, the current time as LastTime and a new HtBillID from
                    // CreateNewID. The inserts run one per row and their counts are ignored, so
                    // the method returns true whenever nothing throws, even when no product
                    // matched.
                    string sqlstr2 = string.Format(@"insert into QPHToBillListTemp (BillNumberId,Cinvcode,ptypeid,PriceStr,QuantityStr,CommentStr,bSelectStr,CountBack,LastTime,HtBillID) values 
                                                 ('{0}','{1}',0,0,0,'0','0','0','{2}','{3}')"
                        , EscapeSqlValue(billNid), item["cInvCode"], DateTime.Now, CreateNewID());
                    int o = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlstr2);
                }
            }
            return true;
        }

        /// <summary>
        /// 创建QPHToBillListTemp存储此次订货信息
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool CreateHttpPromoPtype(string DBName)
        {
            StringBuilder builder = new StringBuilder();
            string s = "0";
            // Only an existing table yields "1" here. Any other result, such as no row at all,
            // converts to a different string and leads to the CREATE below.
            string strsql = "select 1 from sys.tables where name='QPHToBillListTemp'";
            s = Convert.ToString(SQLDBManger.getDbHelper(DBName).GetFirstCell(strsql));
            if (s.Equals("1"))
            {
                return true;
            }
            builder = new StringBuilder();
            // HtBillID is the clustered primary key, so every staged row needs a distinct
            // HtBillID. The CREATE result is ignored, and the method returns true on both paths.
            builder.Append(@"CREATE TABLE [dbo].QPHToBillListTemp(");
            builder.Append(@"[BillNumberId] [nvarchar](20) NOT NULL,");
            builder.Append(@"[Cinvcode] [nvarchar](50) NOT NULL,");
            builder.Append(@"[Ptypeid] [int] NOT NULL,");
            builder.Append(@"[PriceStr] [nvarchar](50) NOT NULL,");
            builder.Append(@"[QuantityStr] [nvarchar](50) NOT NULL,");
            builder.Append(@"[CommentStr] [nvarchar](max) NOT NULL,");
            builder.Append(@"[bSelectStr] [nvarchar](50) NOT NULL,");
            builder.Append(@"[CountBack] [int] NOT NULL,");
            builder.Append(@"[LastTime] [datetime] NOT NULL,");
            builder.Append(@"[HtBillID] [nvarchar](20) NOT NULL,");
            builder.Append(@"CONSTRAINT [pk_HtBillID] PRIMARY KEY CLUSTERED");
            builder.Append(@"(");
            builder.Append(@"[HtBillID] ASC");
            builder.Append(@")WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON) ON [PRIMARY]");
            builder.Append(@") ON [PRIMARY]");
            int o = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(builder.ToString());
            return true;
        }

        /// <summary>
        /// 保存选择的商品信息
        /// </summary>
        /// <param name="ptypeId"></param>
        /// <param name="billNid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool SaveHttpPtype(string ptypeId, string billNid, string DBName)
        {
            // Any exception, including one from a selection item without a comma, is turned into a
            // false return.
            try
            {
                // The selection string is parsed the same way as in CopyHttpbill, with the same
                // one-parenthesis grouping.
                string[] dellarry = ptypeId.Split(';');
                string wherestr = string.Empty;
                for (int i = 0; i < dellarry.Length; i++)
                {
                    string pid = dellarry[i].Substring(0, dellarry[i].IndexOf(','));
                    if (pid.Equals(""))
                    {
                        wherestr = wherestr + string.Format(@" and Ptypeid={0}", 0);
                    }
                    else
                    {
                        if (i == 0)
                        {
                            //如果是第一个就是(=....)
                            wherestr = wherestr + string.Format(@" and (Ptypeid='{0}'", EscapeSqlValue(pid));
                        }
                        else
                        {
                            wherestr = wherestr + string.Format(@" or Ptypeid='{0}'", EscapeSqlValue(pid));
                        }
                    }
                }
                // The not in subquery skips products already staged for this bill, so picking the
                // same product again does not add a second row.
                string sqlstrselect = string.Format(@"select * from QPInvInfo where 1=1 {0} and cInvCode not in (
                                    select Cinvcode from QPHToBillListTemp where BillNumberId='{1}')", wherestr, EscapeSqlValue(billNid));
                // The selected QPInvInfo rows feed the insert directly as its values. True means
                // the statement ran without an exception, even if it inserted nothing.
                string sqlstrinsertinto = string.Format(@"insert into QPHToBillListTemp (BillNumberId,Cinvcode,ptypeid,PriceStr,QuantityStr,CommentStr,bSelectStr,CountBack,LastTime,HtBillID) {0}", sqlstrselect);
                int o = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlstrinsertinto);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 取商品
        /// </summary>
        /// <param name="btypeid"></param>
        /// <param name="billNid"></param>
        /// <param name="pagesize"></param>
        /// <param name="page"></param>
        /// <param name="count"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetHttpPtype(string btypeid, string billNid, int pagesize, int page, ref int count, string DBName)
        {
            // The staging table is created first so that SaveHttpPtype and the page query below
            // can rely on it.
            bool a = this.CreateHttpPromoPtype(DBName);
            if (!string.IsNullOrEmpty(btypeid))
            {
                // A failed save returns an empty table with no columns, and count keeps whatever
                // value the caller passed in.
                if (!this.SaveHttpPtype(btypeid, billNid, DBName))
                {
                    return new System.Data.DataTable();
                }
            }
            // This second call finds the table already present and returns at once.
            bool u = this.CreateHttpPromoPtype(DBName);
            // INVDEF4 takes the product of iExpiratDateSet and iExpiratDateRate, both cast to
            // decimal(15,6), and examines the text before and after its decimal point. If either
            // part is above zero, the value is shown as a float followed by '个' and
            // iExpiratDateUNIT; otherwise the literal '二期不参与' is shown. Paging treats page as a
            // row offset, as in GetHttpBillindex, ordered by q.id descending.
            string str = string.Format("SELECT * from (SELECT q.Cinvcode,QPInvInfo.cInvName,QPInvInfo.cInvStd,QPInvInfo.cinvdefine1,QPInvInfo.cinvdefine2,QPInvInfo.cinvdefine3,QPInvInfo.cinvdefine4,QPInvInfo.cinvdefine5,q.PriceStr,q.QuantityStr,"
                            + "q.CommentStr,q.bSelectStr,QPInvInfo.cComUnitName,ISNULL(QPInvQuantity.iQuantity,0) AS ikc,TPriceTable.Price AS JGJ,QPInvInfo.iExpirMonth,q.ptypeid,q.CountBack,"
                            + "(CASE WHEN((SUBSTRING(CONVERT(VARCHAR,cast(QPInvInfo.iExpiratDateSet as decimal(15,6))*cast(QPInvInfo.iExpiratDateRate as decimal(15,6))) , CHARINDEX('.',cast(cast(QPInvInfo.iExpiratDateSet as decimal(15,6))*cast(QPInvInfo.iExpiratDateRate as decimal(15,6)) as VARCHAR))+1,"
                            + "(LEN(cast(cast(QPInvInfo.iExpiratDateSet as decimal(15,6))*cast(QPInvInfo.iExpiratDateRate as decimal(15,6))  as VARCHAR))- CHARINDEX('.',"
                            + "cast(cast(QPInvInfo.iExpiratDateSet as decimal(15,6))*cast(QPInvInfo.iExpiratDateRate as decimal(15,6)) as VARCHAR))))  > 0 OR (CONVERT(int,"
                            + "(SUBSTRING(CONVERT(VARCHAR,cast(QPInvInfo.iExpiratDateSet as decimal(15,6))*cast(QPInvInfo.iExpiratDateRate as decimal(15,6))) ,1 , CHARINDEX('.',"
                            + "cast(cast(QPInvInfo.iExpiratDateSet as decimal(15,6))*cast(QPInvInfo.iExpiratDateRate as decimal(15,6))  as VARCHAR)))))>0)) "
                            + "THEN CONVERT(VARCHAR,CONVERT(float,cast(QPInvInfo.iExpiratDateSet as decimal(15,6))*cast(QPInvInfo.iExpiratDateRate as decimal(15,6)))) + '个'+"
                            + "QPInvInfo.iExpiratDateUNIT ELSE '二期不参与' END) AS INVDEF4 "
                            + ",row_number() over(order by q.id desc) as rownumber from QPHToBillListTemp q inner join QPInvInfo on QPInvInfo.cInvCode = q.Cinvcode "
                            + "Left JOIN QPInvQuantity on QPInvInfo.cInvCode = QPInvQuantity.cInvCode left join TPriceTable on QPInvInfo.cInvCode = TPriceTable.cInvCode  where BillNumberId='{2}' ) as aa where aa.rownumber between {0} and {1}", page + 1, page + pagesize, EscapeSqlValue(billNid));

            // The total is counted over the bill's QPHttpBillList lines, while the page rows come
            // from the staged QPHToBillListTemp rows of the same bill number.
            string strsql2 = string.Format("select count(cInvCode) from QPHttpBillList where BillNumberId='{0}'", EscapeSqlValue(billNid));
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(strsql2);



            return SQLDBManger.getDbHelper(DBName).Query(str).Tables[0];
        }

        /// <summary>
        /// 设置单价及数量
        /// </summary>
        /// <param name="price"></param>
        /// <param name="qty"></param>
        /// <param name="billNid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool SethttpPricQty(string price, string qty, string billNid, string DBName)
        {
            // The where clause matches the bill number only, so every line of that bill receives
            // the same two values.
            string strsql = string.Format("update QPHttpBillList set iPrice = '{0}',iQuantity = '{1}' where billNumberId = '{2}'", EscapeSqlValue(qty), EscapeSqlValue(price), EscapeSqlValue(billNid));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strsql) > 0;
        }


        /// <summary>
        /// 设置明细单据的备注  和数量  和价格
        /// </summary>
        /// <param name="value"></param>
        /// <param name="field"></param>
        /// <param name="tyepid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool SetPriceOrQtyOrComment(string value, string field, string tyepid, string DBName)
        {
            // field goes into the statement as a bare column name, where a quoted literal cannot
            // be used. It is therefore limited to letters, digits and underscores before any query
            // is built.
            if (!IsSqlIdentifier(field))
            {
                return false;
            }
            // tyepid is matched against HtBillID, so at most the row with that key changes per
            // call; the method returns false when no row has that id.
            string strsql = string.Format("update QPHTOBILLLIST set {0} = '{1}' where HtBillID = '{2}' ", field, EscapeSqlValue(value), EscapeSqlValue(tyepid));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strsql) > 0;
        }

        /// <summary>
        /// 判断单据表单是否存在单据为编辑做准备
        /// </summary>
        /// <param name="billnumberId"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool BoolHttpBillBtype(string billnumberId, string DBName)
        {
            // Reads cBTCode from the first matching header. A null result converts to 0 and so
            // gives false, while a code that is not numeric text throws from Convert.ToInt32.
            string strsql = string.Format("select cBTCode from QPHttpBill where BillNumberId = '{0}'", EscapeSqlValue(billnumberId));
            return Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(strsql)) > 0;
        }


        /// <summary>
        /// 保存新加单据表头信息
        /// </summary>
        /// <param name="billnumberId"></param>
        /// <param name="httpBillName"></param>
        /// <param name="btypeid"></param>
        /// <param name="staDate"></param>
        /// <param name="endDate"></param>
        /// <param name="LoginID"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool SaveAddHttpBill(string billnumberId, string httpBillName, string btypeid, string staDate, string endDate, string LoginID, string DBName)
        {
            string strsql = string.Format("INSERT INTO QPHttpBill (BillNumberId,BillName,cBTCode,BeginDate,"
                    + "EndDate,LoginID,LastTime) VALUES ('{0}','{1}','{2}','{3}','{4}','{5}','{6}')", EscapeSqlValue(billnumberId), EscapeSqlValue(httpBillName), EscapeSqlValue(btypeid), EscapeSqlValue(staDate), EscapeSqlValue(endDate), EscapeSqlValue(LoginID), DateTime.Now);
            // A true result needs three steps to report rows: the header insert, the LastTime
            // refresh of this bill's staged rows, and the purge in ClearHttpPromoPtype. Refreshing
            // LastTime first keeps this bill's staged rows out of the purge, which removes rows
            // stamped before today. The result is therefore false when no older staged rows
            // existed to delete.
            if (SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strsql) > 0)
            {
                string sqlStrToBillListTemp = string.Format(@"update QPHToBillListTemp set LastTime = '{0}' where BillNumberId = '{1}'"
                   , DateTime.Now, EscapeSqlValue(billnumberId));
                bool a = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlStrToBillListTemp) > 0;
                if (a)
                {
                    return this.ClearHttpPromoPtype(DBName);
                }
            }
            return false;
        }


        /// <summary>
        /// 保存更新单据表头信息
        /// </summary>
        /// <param name="billnumberId"></param>
        /// <param name="httpBillName"></param>
        /// <param name="btypeid"></param>
        /// <param name="staDate"></param>
        /// <param name="endDate"></param>
        /// <param name="LoginID"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool SaveUpdateHttpBill(string billnumberId, string httpBillName, string btypeid, string staDate, string endDate, string LoginID, string DBName)
        {
            string strsql = string.Format("update QPHttpBill set BillName = '{1}',cBTCode = '{2}',BeginDate= '{3}',"
                 + "EndDate='{4}',LoginID='{5}',LastTime=getdate() WHERE BillNumberId = '{0}'", EscapeSqlValue(billnumberId), EscapeSqlValue(httpBillName), EscapeSqlValue(btypeid), EscapeSqlValue(staDate), EscapeSqlValue(endDate), EscapeSqlValue(LoginID));
            if (SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strsql) > 0)
            {
                // After a successful header update, the bill's existing line rows are removed, and
                // the deleted count is not checked.
                string delstr = string.Format("delete QPHttpBillList where BillNumberId = '{0}'", EscapeSqlValue(billnumberId));
                int d = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(delstr);
                string sqlStrToBillListTemp = string.Format(@"update QPHToBillListTemp set LastTime = '{0}' where BillNumberId = '{1}'"
                   , DateTime.Now, EscapeSqlValue(billnumberId));
                // Same refresh-then-purge sequence as SaveAddHttpBill, with the same dependence on
                // ClearHttpPromoPtype actually deleting rows.
                bool a = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlStrToBillListTemp) > 0;
                if (a)
                {
                    return this.ClearHttpPromoPtype(DBName);
                }
            }
            return false;
        }

        /// <summary>
        /// 复制http到临时表
        /// </summary>
        /// <param name="billNid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool SavePromoHttpPtpype(string billNid, string DBName)
        {
            // Makes sure the staging table exists, then copies every line of the bill from
            // QPHttpBillList into it; the result is true when at least one row was copied.
            bool d = CreateHttpPromoPtype(DBName);
            string strsql = string.Format(@"insert into  QPHToBillListTemp
                           (BillNumberId,LoginID,Cinvcode,cttCode,iPrice,iQuantity,cComment,Ptypeid,bSelect,cComUnitCode,cComUnitName,iTaxRate,cInvPrecision,Countback,LastTime)
                            select BillNumberId,LoginID,Cinvcode,cttCode,iPrice,iQuantity,cComment,Ptypeid,bSelect,cComUnitCode,cComUnitName,iTaxRate,cInvPrecision,Countback,LastTime from QPHttpBillList where BillNumberId = '{0}'", EscapeSqlValue(billNid));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strsql) > 0;
        }

        /// <summary>
        /// 删除选择的商品
        /// </summary>
        /// <param name="typeid"></param>
        /// <param name="billnid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool DelHttpPtype(string typeid, string billnid, string DBName)
        {
            // Removes this bill's staged rows whose Cinvcode equals typeid, and returns true when
            // any were removed.
            string strsql = string.Format("delete QPHToBillListTemp where BillNumberId='{0}' and Cinvcode in ('{1}')", EscapeSqlValue(billnid), EscapeSqlValue(typeid));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strsql) > 0;
        }


        /// <summary>
        /// 清除复制和选择的商品
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool ClearHttpPromoPtype(string DBName)
        {
            // convert(varchar(10),getdate(),120) yields today's date as yyyy-mm-dd, which compares
            // as midnight. Every staged row with a LastTime before today is therefore deleted,
            // across all bills, and the method returns false when there was nothing to delete.
            string strsql = string.Format("delete QPHToBillListTemp where LastTime<convert(varchar(10),getdate(),120)");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strsql) > 0;
        }

        /// <summary>
        /// 导入单据表带出默认商品
        /// </summary>
        /// <param name="staDate"></param>
        /// <param name="endDate"></param>
        /// <param name="btypeid"></param>
        /// <param name="billNid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool IntoHttpBill(string staDate, string endDate, string btypeid, string billNid, string DBName)
        {
            // Each given date must lie between a product's BeginDate and EndDate; when both dates
            // are given, a product has to cover both of them.
            string wherestr = string.Empty;
            if (!string.IsNullOrEmpty(staDate))
            {
                wherestr = wherestr + string.Format(@" and ('{0}' between QPInvInfo.BeginDate and QPInvInfo.EndDate ", EscapeSqlValue(staDate)) + " )";
            }
            if (!string.IsNullOrEmpty(endDate))
            {
                wherestr = wherestr + string.Format(@" and ('{0}' between QPInvInfo.BeginDate and QPInvInfo.EndDate ", EscapeSqlValue(endDate)) + " )";
            }
            if (!string.IsNullOrEmpty(btypeid))
            {
                wherestr = wherestr + string.Format(@" and (QPInvInfo.cBTCode='{0}'", EscapeSqlValue(btypeid)) + " )";
            }
            else
            {
                // btypeid is required, and without it the method returns false before any insert
                // is built.
                return false;
            }
            // Only products with iExpirMonth equal to 0 are added, as unselected lines with zero
            // price and quantity. LastTime is set from the staDate text rather than the current
            // time.
            string sqlStrInto = string.Format(@" insert into QPHttpBillList (BillNumberId,Ptypeid,Cinvcode,LoginID,bSelect,iPrice,iQuantity,iExpirMonth,LastTime)
                select '{0}',Ptypeid,cInvCode,LoginID,0,0,0,iExpirMonth,'{2}' from QPInvInfo where iExpirMonth = 0 {1}", EscapeSqlValue(billNid), wherestr, EscapeSqlValue(staDate));

            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlStrInto) > 0;
        }

        public override bool IsHaveDealersData(string DbName)
        {
            // Looks in sys.objects for any database object named DealersData, whatever its type,
            // so a view or procedure with that name also counts.
            string sqlIsHave = string.Format(@"select * from sys.objects  where name='DealersData'");
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(sqlIsHave).Tables[0];
            return dt.Rows.Count > 0 ? true : false;
        }

        /// <summary>
        /// char.IsLetterOrDigit accepts Unicode letters and digits, not only ASCII. Null or empty
        /// names are rejected, as is any space, bracket, quote or punctuation character.
        /// </summary>
        private static bool IsSqlIdentifier(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }
            foreach (char c in name)
            {
                if (!char.IsLetterOrDigit(c) && c != '_')
                {
                    return false;
                }
            }
            return true;
        }

    }
}
