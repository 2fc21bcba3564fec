/*
 * Data-access routines for notices, image check-in records, bills (PP_Bill) and the categories
 * attached to a bill (PP_PromoPtype). Each method builds a SQL string from its arguments, escaping
 * values with EscapeSql, EscapeSqlList or QuoteIdentifier. It then runs the string through the
 * helper that SQLDBManger.getDbHelper returns for the given database name. GetHttpPtype and
 * SavePromoHttpPtpype call CreateHttpPromoPtype first, so PP_PromoPtype exists before they read or
 * write it. SaveAddHttpBill and SaveUpdateHttpBill finish by calling ClearHttpPromoPtype once the
 * concode row for the bill id has been updated.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using DBUtility.DBManager;

namespace DBUtility.WEBEditionName
{
    public partial class WebEditionRepository : BaseWEBEditionName
    {
        /// <summary>
        /// Rewrites every editable column of one notice, matched on NoticeID, and stamps Date with
        /// the server's local time in yyyy-MM-dd HH:mm:ss. Returns the affected-row count from
        /// ExcueNoQuery, so 0 means no notice had that id.
        /// </summary>
        public override int UpdateNotice(string delimage,
            string noticeid, string title, string begindate, string enddate, string content,string loginid, string imageBytes,string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // With an image, Img is replaced, whether or not delimage is set. With no image, Img is
            // overwritten with the given value, which is '' when imageBytes is null.
            if (!string.IsNullOrEmpty(imageBytes))
            {
                if (!string.IsNullOrEmpty(delimage))
                {
                strSql.Append("update ppnotice set LoginID='" + EscapeSql(loginid)
                      + "',BeginDate='" + EscapeSql(begindate)
                      + "',EndDate='" + EscapeSql(enddate)
                      + "',Title='" + EscapeSql(title)
                      + "',Content='" + EscapeSql(content)
                      + "',Date='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
                      + "',Img='" + EscapeSql(imageBytes)
                      + "' where NoticeID='" + EscapeSql(noticeid)
                      + "'");
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
                }
                else {
                    strSql.Append("update ppnotice set LoginID='" + EscapeSql(loginid)
                      + "',BeginDate='" + EscapeSql(begindate)
                      + "',EndDate='" + EscapeSql(enddate)
                      + "',Title='" + EscapeSql(title)
                      + "',Content='" + EscapeSql(content)
                      + "',Date='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
                      + "',Img='" + EscapeSql(imageBytes)
                      + "' where NoticeID='" + EscapeSql(noticeid)
                      + "'");
                    return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
                }
            }
            else
            {
                strSql.Append("update ppnotice set LoginID='" + EscapeSql(loginid)
                      + "',BeginDate='" + EscapeSql(begindate)
                      + "',EndDate='" + EscapeSql(enddate)
                      + "',Title='" + EscapeSql(title)
                      + "',Content='" + EscapeSql(content)
                      + "',Img='" + EscapeSql(imageBytes)
                      + "',Date='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
                      + "' where NoticeID='" + EscapeSql(noticeid)
                      + "'");
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
            }
        }

        /// <summary>
        /// Same update as UpdateNotice but with no Img assignment, so the stored image stays as it
        /// was.
        /// </summary>
        public override int UpdateNoticeWithNoImage(
            string noticeid, string title, string begindate, string enddate, string content, string loginid, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("update ppnotice set LoginID='" + EscapeSql(loginid)
                      + "',BeginDate='" + EscapeSql(begindate)
                      + "',EndDate='" + EscapeSql(enddate)
                      + "',Title='" + EscapeSql(title)
                      + "',Content='" + EscapeSql(content)
                      + "',Date='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
                      + "' where NoticeID='" + EscapeSql(noticeid)
                      + "'");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        /// <summary>
        /// Returns the first result table of the query: zero rows when the id is unknown, otherwise
        /// every column of the matching notice.
        /// </summary>
        public override System.Data.DataTable GetNoticeById(string noticeid, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" select * from ppnotice where NoticeID = '" + EscapeSql(noticeid) + "'");
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// Deletes by NoticeID and returns the affected-row count, so 0 means nothing matched.
        /// </summary>
        public override int DelNotice(string noticeid, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" delete  from ppnotice where NoticeID = '" + EscapeSql(noticeid) + "'");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        /// <summary>
        /// Reads image records for one login, type flag and day. The first ten characters of QDate
        /// are compared with aQDate, so aQDate must match that leading text exactly. For example, a
        /// value such as yyyy-MM-dd matches only when QDate's text begins with that same form.
        /// </summary>
        public override System.Data.DataTable GetInOutImg(
            string loginID, string aQDate, string aFlag, string DBName)
        {
            string sql=string.Format(@"select ImgType,Img,SPID,QDate from QD_NEWIMG 
where LoginID='{0}' and QDType='{1}' and left(QDate,10) = '{2}'", EscapeSql(loginID), EscapeSql(aFlag), EscapeSql(aQDate));
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// Builds a hex id string: the product of (byte + 1) over the 16 bytes of a new Guid, minus
        /// the current tick count. The product can exceed the range of long, and in C#'s default
        /// unchecked context it then wraps around. The result can therefore be negative, and {0:x}
        /// shows the two's-complement digits.
        /// </summary>
        public string CreateNewID()
        {
            long i = 1;
            foreach (var b in Guid.NewGuid().ToByteArray())
                i *= ((int)b + 1);
            return string.Format("{0:x}", i - DateTime.Now.Ticks);
        }

        /// <summary>
        /// Removes every PP_Bill row with this STImageNumberID and reports whether at least one was
        /// removed.
        /// </summary>
        public override bool delHttpBill(string billid,string DBName)
        {
            string sql = string.Format(@"delete from PP_Bill where STImageNumberID = '{0}'", EscapeSql(billid));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }

        /// <summary>
        /// Returns one page of PP_Bill rows, newest ID first, and sets count to the total that
        /// match the same filters. page is a row offset, not a page number: page 20 with pageSize
        /// 10 selects ROWNUM 21 through 30.
        /// </summary>
        public override DataTable GetHttpBillindex(
            string btypeid, string date, string endate, int pageSize, int page, ref int count,string DBName)
        {
            string sqlwhere = string.Empty;
            // btypeid may hold several values joined by ',' so that it expands into a multi-item
            // in( list; EscapeSqlList escapes each piece.
            if (!string.IsNullOrEmpty(btypeid))
            {
                sqlwhere += string.Format(@" and  SType in('{0}')", EscapeSqlList(btypeid));
            }
            // Both date bounds are inclusive, and each is applied only when given, so empty values
            // leave that side open.
            if (!string.IsNullOrEmpty(date))
            {
                sqlwhere += string.Format(@" and SDate >= '{0}'", EscapeSql(date));
            }
            if (!string.IsNullOrEmpty(endate))
            {
                sqlwhere += string.Format(@" and SDate <= '{0}'", EscapeSql(endate));
            }
            string sql = string.Format(@"select * from (select ROW_NUMBER() Over (order by ID desc) as ROWNUM ,*
                                       from PP_Bill where 1=1 {2}) as t2 where t2.ROWNUM between {0} and {1}", page + 1, page + pageSize, sqlwhere);

            // The count uses the same where text as the page query, so count and the page always
            // agree on which rows qualify.
            string sqlCount = string.Format(@"select count(1) from PP_Bill where 1=1 {0}", sqlwhere);
            count = Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(sqlCount));
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];




        }

        /// <summary>
        /// Adds one PP_Bill row to bill billNid for each PP_Type category selected by btypeid,
        /// stamping SDate with the current time and LoginID with a fresh CreateNewID value. Always
        /// returns true; the per-row results are not checked.
        /// </summary>
        public override bool CopyHttpbill(string btypeid, string billNid,string DBName)
        {
            // btypeid is a ';'-separated list of "id,text" items. For example, "0,All;12,A;15,B"
            // yields the filter " and STID != '0' and STID in('12','15')".
            string[] sarry = btypeid.Split(';');
            string where = string.Empty;
            string inList = string.Empty;
            for (int i = 0; i < sarry.Length; i++)
            { 
                // Each item must contain a comma. An item without one, including the empty item
                // left by a trailing ';', makes IndexOf return -1, and Substring then throws
                // ArgumentOutOfRangeException.
                string id = sarry[i].Substring(0,sarry[i].IndexOf(','));
                // An id of "0" excludes category '0' instead of naming a category to include.
                if (id.Equals("0"))
                {
                    where += string.Format(@" and STID != '{0}'", 0);
                }
                else {
                    if (inList.Length == 0)
                    {
                        inList += string.Format(@" and STID in('{0}'", EscapeSql(id));
                    }
                    else {
                        inList += string.Format(@",'{0}'", EscapeSql(id));
                    }
                }
            }

            // The closing parenthesis here ends the in( list opened by the first non-zero item.
            if (inList.Length > 0) where += inList + ")";
            string sql = string.Format(@"select STID from PP_Type where 1=1 {0}", where);

            DataTable dtPtype = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            if (dtPtype != null && dtPtype.Rows.Count > 0)
            {
                foreach (DataRow dr in dtPtype.Rows)
                {

                    // DateTime.Now is formatted with the current culture here, so the SDate text
                    // depends on the server's regional settings.
                    string sqlInsert = string.Format(@"insert PP_Bill(STImageNumberID,STID,SDate,LoginID) values('{0}','{1}','{2}','{3}')", EscapeSql(billNid), dr["STID"], DateTime.Now, CreateNewID());
                    int a = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlInsert);
                }
            }

            return true;
        }

        /// <summary>
        /// Makes sure the user table PP_PromoPtype exists. It checks sysobjects for a user table
        /// (xtype 'U') with that name and creates the table only when the check returns a different
        /// name or none. Returns true on both paths, so the result does not report whether creation
        /// succeeded.
        /// </summary>
        public override bool CreateHttpPromoPtype(string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            string name = "PP_PromoPtype";
            string chkSql = @"select [name] from sysobjects where xtype ='U' and name = 'PP_PromoPtype'";
            // GetFirstCell yields nothing when the table is absent; Convert.ToString then produces
            // a value that differs from the table name, which leads to the create branch.
            name =  Convert.ToString(SQLDBManger.getDbHelper(DBName).GetFirstCell(chkSql));
            if (string.Equals(name, "PP_PromoPtype", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            else
            {
                strSql = new StringBuilder();
                strSql.Append("create table PP_PromoPtype( ");
                strSql.Append("ID int NOT NULL  IDENTITY(1,1)  PRIMARY Key  ,");
                strSql.Append("STID varchar(18) COLLATE database_default DEFAULT '' NULL,");
                strSql.Append("STImageNumberID varchar(15) COLLATE database_default DEFAULT '' NULL,");
                strSql.Append("Price decimal(15,4) DEFAULT NULL NULL,");
                strSql.Append("Qty decimal(15,4) DEFAULT NULL NULL,");
                strSql.Append("Tag1 varchar(255) COLLATE database_default DEFAULT '' NULL,");
                strSql.Append("Tag2 varchar(255) COLLATE database_default DEFAULT '' NULL,");
                strSql.Append("Tag10 varchar(255) COLLATE database_default DEFAULT '' NULL)");
                int i = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
                return true; ;    
            }

        }

        /// <summary>
        /// Attaches the categories chosen in ptypeId to bill billNid by inserting rows into
        /// PP_PromoPtype with a single insert-select. ptypeId uses the same "id,text;..." form that
        /// CopyHttpbill parses. Returns false instead of throwing when anything in the try block
        /// fails, including an item without a comma.
        /// </summary>
        public override bool SaveHttpPtype(string ptypeId, string billNid,string DBName)
        {
            try
            {

                string[] sarry = ptypeId.Split(';');
                string where = string.Empty;
                string inList = string.Empty;
                for (int i = 0; i < sarry.Length; i++)
                {
                    string id = sarry[i].Substring(0, sarry[i].IndexOf(','));
                    if (id.Equals("0"))
                    {
                        where += string.Format(@" and STID != '{0}'", 0);
                    }
                    else
                    {
                        if (inList.Length == 0)
                        {
                            inList += string.Format(@" and STID in('{0}'", EscapeSql(id));
                        }
                        else
                        {
                            inList += string.Format(@",'{0}'", EscapeSql(id));
                        }
                    }
                }

                // Categories already attached to this bill are excluded, so repeated calls add no
                // duplicates. Each inserted row takes its STID from PP_Type and the bill id from billNid.
                if (inList.Length > 0) where += inList + ")";
                string sqlInsert = string.Format(@"select STID,'{1}' from PP_Type where 1=1 {0} and STID not in(select STID from PP_PromoPtype where STImageNumberID = '{1}')", where, EscapeSql(billNid));

                string sql = string.Format(@"insert PP_PromoPtype(STID,STImageNumberID) {0}", sqlInsert);
                int a = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);

                
                // true only means nothing threw. An insert that adds zero rows, because every
                // category was already attached, still returns true.
                return true;

            }
            catch {
                return false;
            }

        }


        /// <summary>
        /// Returns one page of the categories attached to bill billNid, newest ID first, and sets
        /// count to the total attached. When btypeid is given, those categories are added first,
        /// and a failed add returns null with count left unchanged.
        /// </summary>
        public override DataTable GetHttpPtype(string btypeid, string billNid, int pagesize, int page, ref int count,string DBName)
        {
            bool brol =  CreateHttpPromoPtype(DBName);
            if (!string.IsNullOrEmpty(btypeid))
            {
                if (!SaveHttpPtype(btypeid, billNid, DBName))
                {
                    return null;
                }
            }
            bool brol1 = CreateHttpPromoPtype(DBName);

            // As in GetHttpBillindex, page is a row offset: page 0 with pagesize 15 returns ROWNUM
            // 1 through 15.
            string sql = string.Format(@"select * from (select ROW_NUMBER() Over (order by ID desc) as ROWNUM ,*
                                       from PP_PromoPtype where STImageNumberID = '{2}') as t2 where t2.ROWNUM between {0} and {1}", page + 1, page + pagesize, EscapeSql(billNid));




            string sqlCount = string.Format(@"select count(1) from PP_PromoPtype where STImageNumberID = '{0}'", EscapeSql(billNid));
            count = Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(sqlCount));


            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// Sets the same Qty and Price on every category row of the bill; returns true if at least
        /// one row changed.
        /// </summary>
        public override bool SethttpPricQty(string price, string qty, string billNid,string DBName)
        {
            string sql = string.Format(@"update PP_PromoPtype set Qty = '{0}',Price = '{1}' where STImageNumberID = '{2}'", EscapeSql(qty), EscapeSql(price), EscapeSql(billNid));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }

        /// <summary>
        /// Writes value into one column of a single PP_PromoPtype row chosen by ID. The column name
        /// goes through QuoteIdentifier and the value through EscapeSql.
        /// </summary>
        public override bool SetPriceOrQtyOrComment(string value, string field, string tyepid,string DBName)
        {
            string sql = string.Format(@" update PP_PromoPtype set {0} = '{1}' where ID = '{2}'", QuoteIdentifier(field), EscapeSql(value), EscapeSql(tyepid));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }

        /// <summary>
        /// Reports whether bill billnumberId has at least one category in PP_PromoPtype.
        /// </summary>
        public override bool BoolHttpBillBtype(string billnumberId, string DBName)
        {
            string sql = string.Format(@"select count(1) from PP_PromoPtype where STImageNumberID = '{0}'", EscapeSql(billnumberId));
            return Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(sql)) > 0;
        }

        /// <summary>
        /// Inserts a new PP_Bill row, with Od set to the current time. It then moves the concode
        /// BILLID row whose Coded equals billnumberId to the current time. Returns true only when
        /// both statements affect a row, which then leads to ClearHttpPromoPtype.
        /// </summary>
        public override bool SaveAddHttpBill(string billnumberId, string httpBillName, string btypeid, string staDate, string endDate,
            string LoginID,string DBName)
        {
            string sql = string.Format(@"insert PP_Bill(STImageNumberID,DocNumb,STID,SDate,EDate,LoginID,Od) 
values('{0}','{1}','{2}','{3}','{4}','{5}','{6}')", EscapeSql(billnumberId), EscapeSql(httpBillName), EscapeSql(btypeid), EscapeSql(staDate), EscapeSql(endDate), EscapeSql(LoginID),DateTime.Now);
            if (SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0)
            {
                // The concode update matches on the old Coded value. If no BILLID row holds
                // billnumberId, the method returns false even though the bill row was already
                // inserted.
                string sqlBillID = string.Format(@"update concode set Coded = '{0}' where CodeType = 'BILLID' and Coded = '{1}'", DateTime.Now, EscapeSql(billnumberId));
                 bool brol =  SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlBillID) > 0;
                 if (brol)
                 {
                     return ClearHttpPromoPtype(DBName);
                 }
            }
            return false;
        }


        /// <summary>
        /// Overwrites the bill's header fields and resets all the Stor, Closed, Char, Int, money
        /// and Date columns to null. It then prunes the bill's categories and updates concode as
        /// SaveAddHttpBill does. Returns false if either the bill update or the concode update
        /// affects no rows.
        /// </summary>
        public override bool SaveUpdateHttpBill(string billnumberId, string httpBillName, string btypeid, string staDate,
            string endDate, string LoginID,string DBName)
        {
            string sql = string.Format(@"update PP_Bill set DocNumb = '{1}',STID = '{2}',SDate = '{3}',EDate = '{4}',LoginID = '{5}',
                                       Stor1 = null
                                       ,Stor2 = null
                                       ,Stor3 = null
                                       ,Stor4 = null
                                       ,Stor5 = null
                                       ,Stor6 = null
                                       ,Stor7 = null
                                       ,Stor8 = null
                                       ,Stor9 = null
                                       ,Stor10 = null
                                       ,Closed = null
                                       ,Char1 = null
                                       ,Char2 = null
                                       ,Char3 = null
                                       ,Int1 = null
                                       ,Int2 = null
                                       ,Int3 = null
                                       ,money1 = null
                                       ,Money2 = null
                                       ,Money3 = null
                                       ,[Date1] = null
                                       ,[Date2] = null
                                       ,[Date3] = null where STImageNumberID = '{0}'", EscapeSql(billnumberId), EscapeSql(httpBillName), EscapeSql(btypeid), EscapeSql(staDate), EscapeSql(endDate), EscapeSql(LoginID));
            if (SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0)
            {

                // Drops attached categories whose STID no longer appears among the STID values of
                // this bill's PP_Bill rows, found by looking those values up in PP_Type.
                string sqldelPtype = string.Format(@"delete from PP_Promoptype where STImageNumberID = '{0}' 
                and STID not in(select STID from PP_Type where STID in(select STID from PP_Bill where STImageNumberID = '{0}'))", EscapeSql(billnumberId));
                int a = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqldelPtype);


                string sqlBillID = string.Format(@"update concode set Coded = '{0}' where CodeType = 'BILLID' and Coded = '{1}'", DateTime.Now, EscapeSql(billnumberId));
                bool brol = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlBillID) > 0;
                if (brol)
                {
                    return ClearHttpPromoPtype(DBName);
                }
            }
            return false;
        }

        /// <summary>
        /// Attaches every PP_Type category to the bill after making sure PP_PromoPtype exists.
        /// Returns false when nothing was inserted, which includes the case where the bill already
        /// had every category.
        /// </summary>
        public override bool SavePromoHttpPtpype(string billNid,string DBName)
        {
            bool brol = CreateHttpPromoPtype(DBName);
            // Each PP_Type category is added with the bill id. Categories the bill
            // already has are skipped.
            string sql = string.Format(@"insert PP_PromoPtype(STImageNumberID,STID) select '{0}',STID from PP_Type where STID not in(select STID from PP_PromoPtype where STImageNumberID ='{0}')",EscapeSql(billNid));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }

        /// <summary>
        /// Detaches one category from one bill; true if a row was removed.
        /// </summary>
        public override bool DelHttpPtype(string typeid, string billnid,string DBName)
        {
            string sql = string.Format(@"delete from PP_PromoPtype where STImageNumberID = '{0}' and STID = '{1}'", EscapeSql(billnid), EscapeSql(typeid));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }
        //设置促销活动类别与单据一致
        public override bool ClearHttpPromoPtype(string DBName)
        {
            // The format argument is empty, so the where clause reduces to the NOT IN test. Every
            // PP_PromoPtype row for any bill whose STId is absent from Type is deleted. Always
            // returns true.
            string sql = string.Format(@"delete from PP_PromoPtype where 1=1 {0} and STId NOT IN (SELECT STID FROM Type)", "");
            int a = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
            return true;
        }
    



        /// <summary>
        /// Inserts a single PP_Bill row for billNid by listing values positionally, so it depends
        /// on the table's column order and count. The fifth value is one month after staDate minus
        /// one second: a start at midnight on the first of a month gives the last second of that
        /// month.
        /// </summary>
        public override bool IntoHttpBill(string staDate, string endDate, string btypeid, string billNid,string DBName)
        {
            string sqlwhere = string.Empty;
            if (!string.IsNullOrEmpty(staDate))
            {
                // sqlwhere is built from the optional od range and SPID list. It is substituted
                // into the second value of the insert, not into a where clause.
                sqlwhere = sqlwhere + " and od >= '" + EscapeSql(staDate) + "' ";
            }
            if (!string.IsNullOrEmpty(endDate))
            {
                sqlwhere = sqlwhere + " and od <= '" + EscapeSql(endDate) + "' ";
            }
            if (!string.IsNullOrEmpty(btypeid))
            {
                sqlwhere = sqlwhere + " and SPID in('" + EscapeSqlList(btypeid) + "') ";
            }
            string strSql = string.Format(@"insert  PP_Bill select '{0}',NULL,'{1}','{2}',DateAdd(ss,-1,Dateadd(m,1,'{2}')),LoginID,'{2}',
                                            Null,Null,Null,Null,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL"
                                     , EscapeSql(billNid), sqlwhere, EscapeSql(staDate));

            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 0 ? true : false;
        }


        /// <summary>
        /// Returns true when concode has any row whose codetype is 'UploadOK'; the Coded value is
        /// read but not examined.
        /// </summary>
        public override bool IsHaveDealersData(string DbName)
        {
            string sql = "select Coded from concode where codetype = 'UploadOK'";
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            if (dt.Rows.Count > 0)
            {

                return true;
            }
            return false;
        }

        /// <summary>
        /// Splits on the "','" separator, escapes each piece with EscapeSql, and rejoins with the
        /// same separator. For example, "1','2" is escaped as the pieces "1" and "2" and becomes
        /// the interior of in('1','2').
        /// </summary>
        private static string EscapeSqlList(string value)
        {
            return string.Join("','", value.Split(new[] { "','" }, StringSplitOptions.None).Select(EscapeSql).ToArray());
        }

        /// <summary>
        /// Turns a column name into a bracketed identifier. It trims the name, removes one
        /// surrounding [ ] pair, doubles any ']' inside, and wraps the result. So "[Price]" becomes
        /// "[Price]" and "a]b" becomes "[a]]b]".
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            string trimmed = name.Trim();
            if (trimmed.StartsWith("[") && trimmed.EndsWith("]") && trimmed.Length > 1)
            {
                trimmed = trimmed.Substring(1, trimmed.Length - 2);
            }
            return "[" + trimmed.Replace("]", "]]") + "]";
        }
    }
}
