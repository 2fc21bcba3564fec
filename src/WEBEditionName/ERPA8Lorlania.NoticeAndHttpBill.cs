/*
 * Maps notice-board, attendance and promotion-bill operations onto SQL text, which is run against
 * the database named by DBName through DBManager.SQLDBManger.getDbHelper. Caller-supplied strings
 * are put into literals through SqlValue, and the one caller-chosen column name goes through
 * SqlName. Notice methods read, update and delete noticebillable rows by cNoticeID. The HttpBill
 * methods keep httpbill header rows and the product-type rows linked to them in httpbillptype.
 * GetHttpPtype and SavePromoHttpPtpype first call CreateHttpPromoPtype so that the table exists
 * before they write. SaveAddHttpBill and SaveUpdateHttpBill end by calling ClearHttpPromoPtype,
 * which removes rows whose bill id is empty.
 */
using System;
using System.Data;
using System.Text;

namespace DBUtility.WEBEditionName
{
    public partial class ERPA8Lorlania : BaseWEBEditionName
    {
        /// <summary>
        /// Doubles every single quote so the value stays inside a '...' literal, for example O'Neil
        /// becomes O''Neil. A null input returns null, and both concatenation and string.Format
        /// render null as empty text, so a null argument becomes '' in the statement.
        /// </summary>
        private static string SqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Wraps the name in square brackets and doubles each closing bracket, so a]b becomes
        /// [a]]b]. This keeps the name a single identifier.
        /// </summary>
        private static string SqlName(string name)
        {
            return name == null ? null : "[" + name.Replace("]", "]]") + "]";
        }

        /// <summary>
        /// 修改公告栏
        /// </summary>
        /// <param name="noticeid"></param>
        /// <param name="title"></param>
        /// <param name="begindate"></param>
        /// <param name="enddate"></param>
        /// <param name="content"></param>
        /// <param name="loginid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int UpdateNotice(string delimage, string noticeid, string title, string begindate, string enddate, string content, string loginid, string imageBytes, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // There are three statement shapes. With an image and a non-empty delimage, imgBytes
            // is set to NULL. With an image and no delimage, imgBytes takes the image text. With
            // no image, imgBytes is set to '', because null and "" both render as empty. delimage
            // is only consulted when imageBytes is non-empty.
            if (!string.IsNullOrEmpty(imageBytes))
            {
                if (!string.IsNullOrEmpty(delimage))
                {
                    // dBffDate is stamped from the application clock as yyyy-MM-dd HH:mm:ss text,
                    // not from the database server.
                    strSql.Append("update noticebillable set cLoginID='" + SqlValue(loginid) + "',dBeginDate='" + SqlValue(begindate) + "',dEndDate='" + SqlValue(enddate) + "',cTitle='" + SqlValue(title) + "',cContent='" + SqlValue(content) + "',dBffDate='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "',imgBytes=NULL where cNoticeID='" + SqlValue(noticeid) + "'");
                }
                else
                {
                    strSql.Append("update noticebillable set cLoginID='" + SqlValue(loginid) + "',dBeginDate='" + SqlValue(begindate) + "',dEndDate='" + SqlValue(enddate) + "',cTitle='" + SqlValue(title) + "',cContent='" + SqlValue(content) + "',dBffDate='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "',imgBytes='" + SqlValue(imageBytes) + "' where cNoticeID='" + SqlValue(noticeid) + "'");
                }
            }
            else
            {
                strSql.Append("update noticebillable set cLoginID='" + SqlValue(loginid) + "',dBeginDate='" + SqlValue(begindate) + "',dEndDate='" + SqlValue(enddate) + "',cTitle='" + SqlValue(title) + "',cContent='" + SqlValue(content) + "',dBffDate='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' ,imgBytes='" + SqlValue(imageBytes) + "' where cNoticeID='" + SqlValue(noticeid) + "'");
            }
            // Returns the value from ExcueNoQuery unchanged.
            return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        /// <summary>
        /// 修改公告栏，不包含图片
        /// </summary>
        /// <param name="noticeid"></param>
        /// <param name="title"></param>
        /// <param name="begindate"></param>
        /// <param name="enddate"></param>
        /// <param name="content"></param>
        /// <param name="loginid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int UpdateNoticeWithNoImage(string noticeid, string title, string begindate, string enddate, string content, string loginid, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // This is the same update as UpdateNotice but without the imgBytes column, so a stored
            // image keeps its value.
            strSql.Append("update noticebillable set cLoginID='" + SqlValue(loginid) + "',dBeginDate='" + SqlValue(begindate) + "',dEndDate='" + SqlValue(enddate) + "',cTitle='" + SqlValue(title) + "',cContent='" + SqlValue(content) + "',dBffDate='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' where cNoticeID='" + SqlValue(noticeid) + "'");
            return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        /// <summary>
        /// 根据noticeid获取相应公告栏数据
        /// </summary>
        /// <param name="noticeid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetNoticeById(string noticeid, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select " +
                " cNoticeID,dBeginDate,dEndDate,cLoginID,cTitle,cContent,dBffDate,imgBytes from  noticebillable where cNoticeID='" + SqlValue(noticeid) + "'");
            // The single select fills Tables[0], which holds one row for each notice whose
            // cNoticeID matches.
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// 根据noticeid删除公告栏
        /// </summary>
        /// <param name="noticeid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int DelNotice(string noticeid, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("delete from  noticebillable where cNoticeID='" + SqlValue(noticeid) + "'");
            return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        /// <summary>
        /// 判断员工是否已经签到/签退
        /// </summary>
        /// <param name="loginID"></param>
        /// <param name="aQDate">签到日期</param>
        /// <param name="aFlag">签到标示</param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetInOutImg(string loginID, string aQDate, string aFlag, string DBName)
        {
            // The placeholders are out of order: {0} is loginID, {1} is aFlag and {2} is aQDate.
            // Style 111 renders the stored date as yyyy/mm/dd, so aQDate must be passed in that
            // shape to match. A table with no rows means the employee has not signed in or out for
            // that flag on that day.
            string strSql = string.Format("select flag from AttenceImgDetail where aLoginID ='{0}' and '{2}'= Convert(nvarchar(80),aQDate,111) and flag='{1}' ", SqlValue(loginID), SqlValue(aFlag), SqlValue(aQDate));
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }

        /// <summary>
        /// 生成唯一ID
        /// </summary>
        /// <returns></returns>
        public string CreateNewID()
        {
            // The sixteen GUID bytes are multiplied into a long as (byte+1). Each factor is
            // between 1 and 256, so the product wraps around in the default unchecked context. The
            // current Ticks are then subtracted and the result is formatted as lowercase hex. A
            // negative result prints as 16 two's-complement hex digits.
            long i = 1;
            foreach (byte b in Guid.NewGuid().ToByteArray())
            {
                i *= ((int)b + 1);
            }
            return string.Format("{0:x}", i - DateTime.Now.Ticks);
        }

        public override bool delHttpBill(string billid, string DBName)
        {
            // Removes the header row only; httpbillptype rows for the bill are left in place.
            // Returns true when at least one row was deleted.
            string strsql = string.Format("delete from HttpBill where cbillnidsyid='{0}'", SqlValue(billid));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strsql) > 0;
        }
        public override System.Data.DataTable GetHttpBillindex(string btypeid, string date, string endate, int pageSize, int page, ref int count, string DBName)
        {
            // Each filter is appended as " and ..." after "where 1=1", so any combination of empty
            // filters still yields valid SQL. date and endate must equal dstart and dend exactly;
            // they do not act as a range.
            string strwhere = string.Empty;
            if (!string.IsNullOrEmpty(btypeid))
            {
                strwhere += string.Format(" and cbtypeid='{0}'", SqlValue(btypeid));
            }
            if (!string.IsNullOrEmpty(date))
            {
                strwhere += string.Format(" and dstart='{0}'", SqlValue(date));
            }
            if (!string.IsNullOrEmpty(endate))
            {
                strwhere += string.Format(" and dend='{0}'", SqlValue(endate));
            }
            // page is a row offset, not a page number. With page=20 and pageSize=10 the window is
            // nid 21 to 30, newest dcreatetime first. A null nhasptype is reported as 1.
            string strsql = string.Format("select * from (select row_number() over(order by dcreatetime desc) as nid,cbillnidsyid,cbillnumberid,cbtypeid,cbtypename,dstart,dend,isnull(nhasptype,1) as nhasptype from httpbill where 1=1 {2}) t where t.nid between {0} and {1}", page + 1, page + pageSize, strwhere);
            string strSqlCount = string.Format("select count(1) from httpbill where 1=1 {0}", strwhere);
            // count runs a separate query with the same filter. The (int) unboxing relies on
            // count(1) coming back as an int.
            count = (int)DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(strSqlCount);
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strsql).Tables[0];
        }

        public override bool CopyHttpbill(string btypeid, string billNid, string DBName)
        {
            // btypeid is a ';'-separated list of "id,text" entries, and the id is the text before
            // the first comma. An entry without a comma makes IndexOf return -1, and Substring
            // then throws ArgumentOutOfRangeException.
            string[] btypeidlist = btypeid.Split(';');
            string typeids = string.Empty;
            for (int i = 0; i < btypeidlist.Length; i++)
            {
                string id = btypeidlist[i].Substring(0, btypeidlist[i].IndexOf(','));
                // An empty id adds " and 1!='0'", which is always true, so that entry filters
                // nothing.
                if (string.IsNullOrWhiteSpace(id))
                {
                    typeids += string.Format(" and 1!='{0}'", 0);
                    continue;
                }
                // The first entry opens the parenthesis and later entries add "or" terms. For
                // example, "A,x;B,y" builds " and (cptypeId='A' or cptypeId='B'", and the
                // statement below closes it.
                if (i == 0)
                {
                    typeids += string.Format(" and (cptypeId='{0}'", SqlValue(id));
                }
                else
                {
                    typeids += string.Format(" or cptypeId='{0}'", SqlValue(id));
                }
            }
            string strsql = string.Format("select * from ptype where 1=1 {0})", typeids);
            System.Data.DataTable dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strsql).Tables[0];
            if (dt != null && dt.Rows.Count > 0)
            {
                // Inserts one row per matching ptype row, each with a fresh CreateNewID.
                // DateTime.Now is formatted with the current culture's default format.
                foreach (System.Data.DataRow dr in dt.Rows)
                {
                    string insertsql = "insert into httpbillptype(cbillnidsyid,cptypeid,dcreatetime,cnid)values('{0}','{1}','{2}','{3}')";
                    object[] obs = new object[] { SqlValue(billNid), dr["cptypeid"], DateTime.Now, CreateNewID() };
                    string newsql = string.Format(insertsql, obs);

                    int m = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(newsql);
                }
            }
            // Returns true whatever the insert counts were; exceptions thrown by the helper
            // propagate to the caller.
            return true;
        }

        /// <summary>
        /// 判断临时表 httpbillptype是否存在
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool CreateHttpPromoPtype(string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            string tablestr = "0";
            // object_id returns NULL when the table is absent. The create branch below runs when
            // that result's text is empty.
            string strsql = "select object_id('httpbillptype')";
            tablestr = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(strsql).ToString();
            if (string.IsNullOrEmpty(tablestr))
            {
                strSql = new StringBuilder();
                strSql.Append("CREATE TABLE httpbillptype ");
                strSql.Append("(");
                strSql.Append("cNID varchar(36) NOT NULL,");
                strSql.Append("cbillnidsyid varchar(36) NOT NULL,");
                strSql.Append("cptypeId varchar(50) NOT NULL,");
                strSql.Append("dcreatetime datetime NOT NULL,");
                strSql.Append("nprice decimal(28, 10) NULL,");
                strSql.Append("nqty decimal(28, 10) NULL");
                strSql.Append(")");

                // The row count k is not checked, and the method returns true on both paths.
                int k = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
                return true;
            }
            return true;
        }

        /// <summary>
        /// 保存货品类型
        /// </summary>
        /// <param name="ptypeId">货品类型</param>
        /// <param name="billNid">id</param>
        /// <param name="DBName">DBName</param>
        /// <returns></returns>
        public override bool SaveHttpPtype(string ptypeId, string billNid, string DBName)
        {
            try
            {
                string[] btypeidlist = ptypeId.Split(';');
                string typeids = string.Empty;
                for (int i = 0; i < btypeidlist.Length; i++)
                {
                    // Ids are parsed exactly as in CopyHttpbill, but here a parse exception is
                    // caught by the catch below and reported as false.
                    string id = btypeidlist[i].Substring(0, btypeidlist[i].IndexOf(','));
                    if (string.IsNullOrWhiteSpace(id))
                    {
                        typeids += string.Format(" and 1!='{0}'", 0);
                        continue;
                    }
                    if (i == 0)
                    {
                        typeids += string.Format(" and (cptypeId='{0}'", SqlValue(id));
                    }
                    else
                    {
                        typeids += string.Format(" or cptypeId='{0}'", SqlValue(id));
                    }
                }
                // The insert...select gives each row a newid() and skips types already linked to
                // billNid, so saving the same list twice adds no duplicates.
                string strsql = string.Format("select newid(),cptypeid,'{1}',getdate() from ptype where 1=1 {0}) and cptypeid not in(select cptypeid from httpbillptype where cbillnidsyid='{1}')", typeids, SqlValue(billNid));
                string insertsql = string.Format(@"insert into httpbillptype(cnid,cptypeId,cbillnidsyid,dcreatetime)
{0}", strsql);


                int m = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(insertsql);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public override DataTable GetHttpPtype(string btypeid, string billNid, int pagesize, int page, ref int count, string DBName)
        {
            // The first call makes sure httpbillptype exists before SaveHttpPtype writes to it.
            // The second call finds the table present and only repeats the object_id check.
            bool table = CreateHttpPromoPtype(DBName);

            if (!string.IsNullOrEmpty(btypeid))
            {
                if (!SaveHttpPtype(btypeid, billNid, DBName))
                {
                    // A failed save returns an empty DataTable with no columns, and count is left
                    // unchanged.
                    return new DataTable();
                }
            }

            bool ck = CreateHttpPromoPtype(DBName);
            // The paging uses the same offset rule as GetHttpBillindex, but rows are ordered
            // oldest first by dcreatetime.
            string strsql = string.Format("select * from (select cptypeid,cptypename,nprice,nqty, ROW_NUMBER() over(order by dcreatetime)as nid from httpbillptype where cbillnidsyid='{2}') t where t.nid between {0} and {1}", page + 1, page + pagesize, SqlValue(billNid));
            string strSqlCount = string.Format("select count(1) from httpbillptype where cbillnidsyid='{0}'", SqlValue(billNid));
            count = (int)DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(strSqlCount);
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strsql).Tables[0];
        }

        public override bool SethttpPricQty(string price, string qty, string billNid, string DBName)
        {
            // Sets the same price and quantity on every product row of the bill. The values are
            // sent as quoted text for the server to convert.
            string sql = string.Format("update httpbillptype set nqty='{0}',nprice='{1}' where cbillnidsyid='{2}'", SqlValue(qty), SqlValue(price), SqlValue(billNid));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }

        public override bool SetPriceOrQtyOrComment(string value, string field, string tyepid, string DBName)
        {
            // field picks the column and is bracketed by SqlName. tyepid is matched against cnid,
            // so it updates a single row rather than every row of a type.
            string sql = string.Format("update httpbillptype set {0}='{1}' where cnid='{2}'", SqlName(field), SqlValue(value), SqlValue(tyepid));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }


        public override bool BoolHttpBillBtype(string billnumberId, string DBName)
        {
            string strsql = string.Format(@"select cbtypeid from httpbill where cbillnumberid='{0}'", SqlValue(billnumberId));
            // Returns true when the first cbtypeid converts to a positive integer. A null result
            // converts to 0 and gives false, while non-numeric text makes Convert.ToInt32 throw
            // FormatException.
            return Convert.ToInt32(DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(strsql)) > 0;
        }

        public override bool SaveAddHttpBill(string billnumberId, string httpBillName, string btypeid, string staDate, string endDate, string LoginID, string DBName)
        {
            // The header gets a new GUID as cbillnidsyid, and dcreatetime is DateTime.Now rendered
            // in the current culture.
            string strsql = string.Format("insert into httpbill(cbillnidsyid,cbillnumberid,cbillname,cbtypeid,dstart,dend,cpersonel,dcreatetime)values(newid(),'{0}','{1}','{2}','{3}','{4}','{5}','{6}')", SqlValue(billnumberId), SqlValue(httpBillName), SqlValue(btypeid), SqlValue(staDate), SqlValue(endDate), SqlValue(LoginID), DateTime.Now);
            if (DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strsql) > 0)
            {
                // The update targets httpbbill, keyed by httpbbillid equal to billnumberId. It
                // stamps cbillnumber with the current time and sets hbstate to Excution.
                string billstrsql = string.Format("update httpbbill set cbillnumber='{0}',hbstate='Excution' where httpbbillid='{1}'", DateTime.Now, SqlValue(billnumberId));
                bool falyg = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(billstrsql) > 0;
                if (falyg)
                {
                    // The result comes from ClearHttpPromoPtype. That is false when there are no
                    // rows with an empty bill id, even after the insert and update both succeeded.
                    return ClearHttpPromoPtype(DBName);
                }
            }

            return false;
        }
        public override bool SaveUpdateHttpBill(string billnumberId, string httpBillName, string btypeid, string staDate, string endDate, string LoginID, string DBName)
        {
            // dcreatetime is reset with getdate(), so an updated bill moves to the top of
            // GetHttpBillindex, which orders newest first.
            string strsql = string.Format("update httpbill set cbillname='{1}',cbtypeid='{2}',dstart='{3}',dend='{4}',cpersonel='{5}',dcreatetime=getdate() where cbillnumberid='{0}'", SqlValue(billnumberId), SqlValue(httpBillName), SqlValue(btypeid), SqlValue(staDate), SqlValue(endDate), SqlValue(LoginID));
            if (DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strsql) > 0)
            {
                string deletestrsql = string.Format("delete from httpbillptype where cbillnidsyid='{0}'", SqlValue(billnumberId));
                // Removes the rows whose cbillnidsyid equals billnumberId before the status
                // update; the deleted count m is not checked.
                int m = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(deletestrsql);

                string billstrsql = string.Format("update httpbbill set cbillnumber='{0}',hbstate='Excution' where httpbbillid='{1}'", DateTime.Now, SqlValue(billnumberId));
                bool falyg = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(billstrsql) > 0;
                if (falyg)
                {
                    return ClearHttpPromoPtype(DBName);
                }
            }

            return false;
        }

        public override bool SavePromoHttpPtpype(string billNid, string DBName)
        {
            bool table = CreateHttpPromoPtype(DBName);

            // Copies the type rows for billNid from httpbillptypes into httpbillptype with new
            // cnid values. Returns true when at least one row was copied.
            string strsql = string.Format("insert into httpbillptype(cnid,cptypeid,cbillnidsyid)select newid(),cPTypeID,cbillnidsyid from httpbillptypes where cbillnidsyid='{0}'", SqlValue(billNid));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strsql) > 0;
        }

        public override bool DelHttpPtype(string typeid, string billnid, string DBName)
        {
            string strsql = string.Format("delete from httpbillptype where cbillnidsyid='{0}' and cptypeid='{1}'", SqlValue(billnid), SqlValue(typeid));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strsql) > 0;
        }

        public override bool ClearHttpPromoPtype(string DBName)
        {
            // Targets rows with an empty bill id. These include rows written with a null billNid,
            // since SqlValue(null) renders as ''. Returns true only when something was deleted.
            string strsql = "delete from httpbillptype where cbillnidsyid=''";
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strsql) > 0 ? true : false;
        }

        public override bool IntoHttpBill(string staDate, string endDate, string btypeid, string billNid, string DBName)
        {
            string typestr = string.Empty;
            // Each date filter is added only when given, but btypeid is required: without it the
            // method returns false and no statement is run.
            if (!string.IsNullOrEmpty(staDate))
            {
                typestr = typestr + "and dbilldate>= '" + SqlValue(staDate) + "'";
            }
            if (!string.IsNullOrEmpty(endDate))
            {
                typestr = typestr + "and dbilldate<= '" + SqlValue(endDate) + "'";
            }
            if (!string.IsNullOrEmpty(btypeid))
            {
                typestr = typestr + "and cbtypeid= '" + SqlValue(btypeid) + "'";
            }
            else
            {
                return false;
            }
            // Product rows from bill that match the filters are copied into httpbillptype under
            // billNid. dbilldate becomes dcreatetime, and null quantities and prices become 0. The
            // outer query drops rows whose cptypeid was null or empty and repeats the start-date
            // bound.
            string strSql = string.Format(@"insert into httpbillptype(cnid,cptypeid,cbillnidsyid,dcreatetime,nprice,nqty)
select distinct newid(),p.cptypeid,'{0}',dbilldate,nNetPrice,nqty from (
select isnull(cptypeid,'') as cptypeid,dbilldate,isnull(nqty,0) as nqty ,isnull(nNetPrice,0) as nNetPrice  from bill where 1=1 {1}
)p where 1=1 and cptypeid is not null and cptypeid!='' and dbilldate>='{2}'", SqlValue(billNid), typestr, SqlValue(staDate));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 0 ? true : false;
        }
        /// <summary>
        /// 判断本年度正式数据库是否存在交易数据
        /// </summary>
        /// <returns></returns>
        public override bool IsHaveDealersData(string DbName)
        {
            // The method loads every cvouchertypeid value from bill and returns true when the bill
            // table holds at least one row.
            string sql = "select cvouchertypeid from bill";
            DataTable kh = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            return kh.Rows.Count > 0 ? true : false;
        }
    }
}
