/*
 * Reads and writes notices, attendance photos, online order bills and dealer registration rows in
 * a SQL Server database chosen per call by DBName. Each method builds one SQL string, passes it to
 * the helper from SQLDBManger.getDbHelper(DBName), and turns the reported row count or the first
 * result table into its return value. Free text goes through QuoteSafe and id lists go through
 * SqlValueList before being spliced into the SQL. Notices and bills use soft deletion: deleted=1
 * marks a live row and deleted=0 a removed one. SavePromoHttpPtpype calls CreateHttpPromoPtype
 * first so that Http_PromoPtype exists before rows are inserted into it.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using DBUtility.DBManager;
using System.Drawing.Imaging;
using System.Web;
using Model;
using Newtonsoft.Json;

namespace DBUtility.WEBEditionName
{
    public partial class WebEditionDataAccess:BaseWEBEditionName
    {
        //更新公告
        public override int UpdateNotice(string delimage, string noticeid, string title, string begindate, string enddate, string content, string loginid, string imageBytes, string DBName)
        {
            // Each branch sets the same columns and writes deleted=1, so an edited notice stays
            // live. The branches differ only in the WHERE clause: "id in (...)" accepts a comma
            // list of ids, while "id =" expects a single id.
            StringBuilder sbsql = new StringBuilder();
            if (!string.IsNullOrEmpty(imageBytes))
            {
                // A new image is written whether or not delimage is set. When imageBytes is null
                // or empty, the last branch writes '' into ImageBytes, which clears the stored image.
                if (!string.IsNullOrEmpty(delimage))
                {

                    // The id list goes through SqlValueList, so noticeid "5,7" becomes "id
                    // in(5,7)" and both notices get the same title, dates, image and content.
                    sbsql.Append("UPDATE nt_notice SET deleted=1,smodifier='" + QuoteSafe(loginid) + "',"
                                            + "dbegin='" + QuoteSafe(begindate) + "',dend='" + QuoteSafe(enddate) + "',cname='" + QuoteSafe(title) + "',"
                                            + "ImageBytes='" + QuoteSafe(imageBytes) + "',"
                                            + "cmemo='" + QuoteSafe(content) + "',dupdatetime='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' WHERE id in(" + SqlValueList(noticeid) + ")");
                    // Returns the count reported by ExcueNoQuery for this single UPDATE.
                    return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sbsql.ToString());
                }
                else
                {
                    // With a single numeric id such as "12", this clause becomes "WHERE id =12".
                    sbsql.Append("UPDATE nt_notice SET deleted=1,smodifier='" + QuoteSafe(loginid) + "',"
                                            + "dbegin='" + QuoteSafe(begindate) + "',dend='" + QuoteSafe(enddate) + "',cname='" + QuoteSafe(title) + "',"
                                            + "ImageBytes='" + QuoteSafe(imageBytes) + "',"
                                            + "cmemo='" + QuoteSafe(content) + "',dupdatetime='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' WHERE id =" + SqlValueList(noticeid) + "");
                    return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sbsql.ToString());
                }
            }
            else
            {
                sbsql.Append("UPDATE nt_notice SET deleted=1,smodifier='" + QuoteSafe(loginid) + "',"
                                        + "dbegin='" + QuoteSafe(begindate) + "',dend='" + QuoteSafe(enddate) + "',cname='" + QuoteSafe(title) + "',"
                                        + "ImageBytes='" + QuoteSafe(imageBytes) + "',"
                                        + "cmemo='" + QuoteSafe(content) + "',dupdatetime='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' WHERE id in(" + SqlValueList(noticeid) + ")");
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sbsql.ToString());
            }


        }


        /// <summary>
        /// Leaves the ImageBytes column as it is, whereas UpdateNotice always writes that column.
        /// The modification time is the local clock, formatted as yyyy-MM-dd HH:mm:ss.
        /// </summary>
        public override int UpdateNoticeWithNoImage(string noticeid, string title, string begindate, string enddate, string content, string loginid, string DBName)
        {
            StringBuilder sbsql = new StringBuilder();
            sbsql.Append("UPDATE nt_notice SET deleted=1,smodifier='" + QuoteSafe(loginid) + "',"
                                        + "dbegin='" + QuoteSafe(begindate) + "',dend='" + QuoteSafe(enddate) + "',cname='" + QuoteSafe(title) + "',"
                                        + "cmemo='" + QuoteSafe(content) + "',dupdatetime='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' WHERE id =" + SqlValueList(noticeid) + "");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sbsql.ToString());


        }

        //得到指定的公告记录
        public override DataTable GetNoticeById(string noticeid, string DBName)
        {
            StringBuilder sb1 = new StringBuilder();
            // Matches only live rows (deleted=1). TOP 1 yields at most one row, so the table is
            // empty when the id is unknown or has been removed with DelNotice.
            sb1.Append("select top 1 noticeType, imagebytes,id,dbegin,dend,cname,cmemo from nt_notice where deleted=1 and id=" + SqlValueList(noticeid) + "");
            return SQLDBManger.getDbHelper(DBName).Query(sb1.ToString()).Tables[0];
        }

        //删除公告

        public override int DelNotice(string noticeid, string DBName)
        {
            StringBuilder sbsql = new StringBuilder();
            // Soft delete: the row stays in the table but drops out of GetNoticeById, which
            // filters on deleted=1. A comma list of ids removes several notices at once.
            sbsql.Append("UPDATE nt_notice SET deleted=0 WHERE id in (" + SqlValueList(noticeid) + ")");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sbsql.ToString());
        }

        /// <summary>
        /// 得到业务人员考勤信息
        /// </summary>
        /// <param name="loginID">业务编号</param>
        /// <param name="aQDate">考勤时间</param>
        /// <param name="aFlag">0上班，1下班</param>
        /// <returns></returns>
        public override DataTable GetInOutImg(string loginID, string aQDate, string aFlag, string DBName)
        {
            // Returns the most recent check-in or check-out row strictly after aQDate for this
            // login, because of the "dqdate >" filter, ORDER BY dqdate DESC and TOP 1. aFlag goes
            // through SqlValueList, so "0" stays the numeric literal 0 instead of becoming a
            // quoted string.
            string sql = string.Format("select top 1 workPlanId,iqflag,imagebytes,imagebytes2,imagebytes3,dqdate,operman from nt_ReportInOut where workPlanId='{0}'and iqflag = {1} and dqdate>'{2}' order by dqdate desc", QuoteSafe(loginID), SqlValueList(aFlag), QuoteSafe(aQDate));
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        ///创建新的ID
        /// </summary>
        public string CreateNewID()
        {
            // Starts at 1 so that the first multiplication keeps the first factor.
            Int64 letter = 1;
            byte[] bytes = Guid.NewGuid().ToByteArray();

            // Multiplies (byte + 1) over all 16 Guid bytes, so a zero byte contributes a factor of
            // 1 rather than zeroing the product. For example, bytes 0 and 1 contribute 1 and 2.
            // The product soon exceeds Int64 and wraps, unless checked arithmetic is turned on.
            for (int i = 0; i < bytes.Length; i++)
            {
                byte b = bytes[i];
                letter *= ((int)b + 1);
            }
            // Subtracting the current tick count can make the value negative. The result is
            // returned as plain decimal text.
            return string.Format("{0}", (letter - DateTime.Now.Ticks)); ;
        }


        #region 清空线上订货单

        /// <summary>
        /// 清空线上订货单
        /// </summary>
        /// <param name="billid"></param>
        /// <returns></returns>
        public override bool delHttpBill(string billid, string DBName)
        {
            // Three statements in one batch soft-delete the bill header (Http_Bill), the ppropbill
            // row whose cid is the bill id, and the bill's item lines (Http_Ptype). The method
            // returns true when the count reported for the batch is positive.
            string sql = string.Format(@"update Http_Bill set deleted=0 where billnumberid='{0}';update ppropbill set deleted=0 where cid='{0}';update Http_Ptype set deleted=0 where billnumberid='{0}'", QuoteSafe(billid));

            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }

        #endregion

        #region 获取线上订货单业务单据集
        /// <summary>
        /// 获取线上订货单业务单据集
        /// </summary>
        /// <param name="btypeid">业务编号集</param>
        /// <param name="date">订货日期起</param>
        /// <param name="endate">订货日起止</param>
        /// <param name="pageSize">每页条数</param>
        /// <param name="page">当前页</param>
        /// <param name="count">总条数</param>
        /// <returns></returns>
        public override DataTable GetHttpBillindex(string btypeid, string date, string endate, int pageSize, int page, ref int count, string DBName)
        {
            DataTable dt = new DataTable();

            return dt;
        }

        #endregion

        #region 复制正式订单数据
        /// <summary>
        /// 复制正式订单数据
        /// </summary>
        /// <param name="btypeid">业务编号id集</param>
        /// <param name="billNid">当前订单</param>
        /// <returns>true 成功  false 失败</returns>
        public override bool CopyHttpbill(string btypeid, string billNid, string DBName)
        {
            // btypeid is expected as "id,extra;id,extra". Any entry without a comma makes IndexOf
            // return -1, and Substring then throws ArgumentOutOfRangeException.
            string[] str = btypeid.Split(';');//让某个字符串的字符按照指定的字符分割开 得到的结果赋值给一个一维数组
            string strBtypeid = string.Empty;
            for (int i = 0; i < str.Length; i++)
            {
                string btype = str[i].Substring(0, str[i].IndexOf(','));//获取从索引0开始到第一个逗号的子串
                // The id "10000" adds the filter siteno!='0' instead of naming a specific siteno.
                if (btype == "10000")
                {
                    strBtypeid = strBtypeid + string.Format(@" and siteno!='{0}' ", 0);
                }
                else
                {
                    // The first entry opens a parenthesis and later entries join with OR. For
                    // example, "A1,x;B2,y" gives " and (siteno in ('A1') or siteno in ('B2')".
                    if (i == 0)
                    {
                        strBtypeid = strBtypeid + string.Format(@" and (siteno in ('{0}')", QuoteSafe(btype));
                    }
                    else
                    {
                        strBtypeid = strBtypeid + string.Format(@" or siteno in ('{0}')", QuoteSafe(btype));
                    }
                }
            }

            // Closes the parenthesis that the first entry opened, which completes the example
            // above.
            if (strBtypeid.Contains("(siteno in")) strBtypeid += ")";
            string sqlBt = string.Format(@"select * from BTname where 1=1 and fullflag=1 {0}", strBtypeid);

            // Reads the BTname rows with fullflag=1 that match the built filter.
            DataTable dthttpBt = SQLDBManger.getDbHelper(DBName).Query(sqlBt).Tables[0];

            if (dthttpBt != null && dthttpBt.Rows.Count > 0)
            {
                // Inserts one Http_BTname row per matching BTname row. Each row links the row's
                // cid to billNid, with the current time and a fresh CreateNewID value.
                foreach (DataRow dr in dthttpBt.Rows)
                {
                    string sqlInsert = string.Format(@"insert into Http_BTname(Billnumberid,Cbycustomeid,createtime,httpid)
                values('{0}','{1}','{2}','{3}')", QuoteSafe(billNid), dr["cid"], System.DateTime.Now, CreateNewID());
                    int ins = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlInsert);
                }
            }
            // Returns true whether zero or many rows were copied.
            return true;
        }
        #endregion

        #region 参观促销商品编号
        /// <summary>
        /// 参观促销商品编号
        /// </summary>
        /// <returns></returns>
        public override bool CreateHttpPromoPtype(string DBName)
        {
            StringBuilder sbsql = new StringBuilder();
            // The bill-items table is treated as present only when this query's first cell reads
            // "1". Any other value leads to the CREATE TABLE branch.
            string isHaspT = @"select cid from sysCreateTableID where isystemId =13194";
            string num = "";

            //验证是否存在促销商品编号，否则执行创建
            num = SQLDBManger.getDbHelper(DBName).GetFirstCell(isHaspT).ToString();

            if (num == "1")
            {
                return true;
            }
            else
            {
                sbsql = new StringBuilder();
                // Creates Http_PromoPtype with three char(36) columns and adds default constraints
                // in the same batch. cid defaults to newid(), and the other two columns default to
                // the empty string.
                sbsql.Append(@"create table Http_PromoPtype(" +
                              @"cid CHAR(36),
                               BillnumberId char(36),
                               Ptypeid char(36))");
                sbsql.Append(@" ALTER TABLE Http_PromoPtype ADD CONSTRAINT DF_Http_PromoPtype_cid DEFAULT (newid()) FOR [cid]");
                sbsql.Append(@" ALTER TABLE Http_PromoPtype ADD CONSTRAINT DF_Http_PromoPtype_BillnumberId DEFAULT ('') FOR [BillnumberId]");
                sbsql.Append(@" ALTER TABLE Http_PromoPtype ADD CONSTRAINT DF_Http_PromoPtype_Ptypeid DEFAULT ('') FOR [Ptypeid]");

                int a = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sbsql.ToString());

                // Returns true after the create batch as well as when the table already exists.
                return true;
            }
        }

        #endregion

        #region 保存加入订单的商品

        /// <summary>
        /// 保存加入订单的商品
        /// </summary>
        /// <param name="ptypeId">商品编号id</param>
        /// <param name="billNid">订单单号</param>
        /// <returns></returns>
        public override bool SaveHttpPtype(string ptypeId, string billNid, string DBName)
        {
            // Any exception raised inside this block becomes a false result, including the
            // Substring failure on an entry without a comma.
            try
            {
                string[] str = ptypeId.Split(';');
                string strpTypeid = string.Empty;
                for (int i = 0; i < str.Length; i++)
                {
                    string ptype = str[i].Substring(0, str[i].IndexOf(','));
                    // "10000" adds " or fullSpell!='0' ", which ORs in every item barcode row
                    // whose fullSpell differs from '0'.
                    if (ptype == "10000")
                    {
                        strpTypeid += string.Format(@" or fullSpell!='{0}' ", 0);

                    }
                    else
                    {
                        // Builds the filter the same way CopyHttpbill does, but against
                        // PTypeBarInfo.fullSpell.
                        if (i == 0)
                        {
                            strpTypeid += string.Format(@" and (fullSpell in ('{0}')", QuoteSafe(ptype));
                        }
                        else
                        {
                            strpTypeid += string.Format(@" or fullSpell in ('{0}')", QuoteSafe(ptype));
                        }
                    }
                }
                if (strpTypeid.Contains("(fullSpell in")) strpTypeid += ")";
                // Each selected barcode row becomes one Http_Ptype line: a new cid, its ptypeid,
                // quantity 1, price 0, and the bill number.
                string sbsql = String.Format(@"select newid(),ptypeid,1,0,'{1}' from PTypeBarInfo where 1=1 and fullflag=1 {0}", strpTypeid, QuoteSafe(billNid));
                // A single INSERT ... SELECT adds all the lines in one statement, without reading
                // the rows into memory first.
                string sbsql1 = String.Format(@"insert into Http_Ptype(cid,ptypeid,qty,price,billnumberid)({0})", sbsql);

                int a = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sbsql1);
                return true;
            }
            catch
            {
                return false;
            }
        }

        #endregion

        #region 获取商品信息
        /// <summary>
        /// 获取商品信息
        /// </summary>
        /// <param name="btypeid">业务编号</param>
        /// <param name="billNid">业务单据</param>
        /// <param name="pagesize">每页条数</param>
        /// <param name="page">当前页</param>
        /// <param name="count">总页数</param>
        /// <returns></returns>
        public override DataTable GetHttpPtype(string btypeid, string billNid, int pagesize, int page, ref int count, string DBName)
        {
            DataTable dt = new DataTable();

            return dt;
        }
        #endregion

        #region 修改订单的数量和单价
        /// <summary>
        /// 修改订单的数量和单价
        /// </summary>
        /// <param name="price">修改的价格</param>
        /// <param name="qty">修改的数量</param>
        /// <param name="billNid">编号id</param>
        /// <returns></returns>
        public override bool SethttpPricQty(string price, string qty, string billNid, string DBName)
        {
            // The row is located by HpId using the billNid argument. Quantity and price are
            // written as quoted string literals.
            string sql = string.Format(@"update Http_Ptype set qty='{0}',price='{1}' where HpId='{2}'", QuoteSafe(qty), QuoteSafe(price), QuoteSafe(billNid));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }

        #endregion

        #region 客户修改订货价格、数量
        /// <summary>
        /// 客户修改订货价格、数量
        /// </summary>
        /// <param name="value"></param>
        /// <param name="field"></param>
        /// <param name="tyepid"></param>
        /// <returns></returns>
        public override bool SetPriceOrQtyOrComment(string value, string field, string tyepid, string DBName)
        {
            // QuoteIdentifier brackets the column name, so field "price" becomes [price]. tyepid
            // is a comma list passed through SqlValueList, so "3,'a'" becomes "in(3,'a')".
            string sql = string.Format(@"update Http_Ptype set {0}='{1}' where HpId in({2})", new SqlCommandBuilder().QuoteIdentifier(field), QuoteSafe(value), SqlValueList(tyepid));

            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }

        #endregion

        #region check订单编号是否存在

        /// <summary>
        /// check订单编号是否存在
        /// </summary>
        /// <param name="billnumberId"></param>
        /// <returns></returns>
        public override bool BoolHttpBillBtype(string billnumberId, string DBName)
        {
            // Counts only live ppropbill rows (deleted=1) with this bill number. The method
            // returns true for one or more rows.
            string sql = string.Format(@"select count(1) from ppropbill pb where billno='{0}' and deleted=1", QuoteSafe(billnumberId));

            return Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(sql)) > 0;
        }

        #endregion

        #region saveOrUpdate网上订货单业务单据

        /// <summary>
        /// saveOrUpdate网上订货单业务单据
        /// </summary>
        /// <param name="billnumberId">订单编号</param>
        /// <param name="httpBillName">自定义订单编号</param>
        /// <param name="btypeid">业务编号</param>
        /// <param name="staDate">订货日期起</param>
        /// <param name="endDate">订货日期止</param>
        /// <param name="LoginID">操作人</param>
        /// <returns></returns>
        public override bool SaveAddHttpBill(string billnumberId, string httpBillName, string btypeid, string staDate, string endDate, string LoginID, string DBName)
        {
            return true;
        }
        #endregion

        #region saveOrUpdate网上订货单业务单据

        /// <summary>
        ///  更新网上订单
        /// </summary>
        /// <param name="billnumberId">订单编号</param>
        /// <param name="httpBillName">自定义订单编号</param>
        /// <param name="btypeid">业务编号</param>
        /// <param name="staDate">订货日期起</param>
        /// <param name="endDate">订货日期止</param>
        /// <param name="LoginID">操作人</param>
        /// <returns></returns>
        public override bool SaveUpdateHttpBill(string billnumberId, string httpBillName, string btypeid, string staDate, string endDate, string LoginID, string DBName)
        {
            return true;
        }
        #endregion

        #region 促销商品准备保存
        /// <summary>
        /// 促销商品准备保存
        /// </summary>
        /// <param name="billNid"></param>
        /// <returns></returns>
        public override bool SavePromoHttpPtpype(string billNid, string DBName)
        {
            // Ensures Http_PromoPtype exists before the insert below. The boolean result is not
            // inspected.
            bool a = CreateHttpPromoPtype(DBName);
            // Copies one row per bill line with non-zero quantity, price and price5, where price
            // differs from price5 and the promotion flag is 1 (NULL counts as 0). The bill id is
            // used both as the copied BillnumberId and as the filter.
            string sql = string.Format(@"insert into Http_PromoPtype(BillnumberId,Ptypeid)(select '{0}' as BillnumberId,Ptypeid from Http_Ptype where billnumberid='{0}' and qty <>'0' AND price<>'0' AND price5<>'0' and price<>price5 and isnull(promoflag,0)=1)", QuoteSafe(billNid));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;

        }

        #endregion

        #region 删除选中的商品

        /// <summary>
        /// 删除选中的商品
        /// </summary>
        /// <param name="typeid">商品编号</param>
        /// <param name="billnid">单据编号</param>
        /// <returns></returns>
        public override bool DelHttpPtype(string typeid, string billnid, string DBName)
        {
            // typeid is wrapped in quotes before SqlValueList, so a single id always becomes a
            // text literal. For example, "42" becomes "'42'", is unwrapped, and is quoted again as
            // '42' rather than emitted as a number.
            string sql = String.Format(@"delete from Http_Ptype where billnumberid='{0}' and ptypeid in({1})", QuoteSafe(billnid), SqlValueList("'" + typeid + "'"));

            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }

        #endregion

        #region 清空促销表

        /// <summary>
        /// 清空促销表
        /// </summary>
        /// <returns></returns>
        public override bool ClearHttpPromoPtype(string DBName)
        {
            // Removes only promotion rows whose BillnumberId is the empty string, which is the
            // column default set when the table was created.
            string sql = string.Format(@"delete from Http_PromoPtype where billnumberid='{0}'", string.Empty);

            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0 ? true : false;
        }

        #endregion

        #region 引入订单单据信息

        /// <summary>
        /// 引入订单单据信息
        /// </summary>
        /// <param name="staDate">订货日期起</param>
        /// <param name="endDate"></param>
        /// <param name="btypeid"></param>
        /// <returns></returns>
        public override bool IntoHttpBill(string staDate, string endDate, string btypeid, string billNid, string DBName)
        {
            return true;
        }

        #endregion

        #region 是否存在cv的客户数据

        /// <summary>
        /// 看是否有cv客户
        /// </summary>
        /// <param name="DbName"></param>
        /// <returns></returns>
        public override bool IsHaveDealersData(string DbName)
        {
            // Looks for a user table (type 'U') named nt_hrcustinfo in sysobjects. The method
            // returns true if it exists.
            string sql = "select * from sysobjects where id=object_id('nt_hrcustinfo') and type='U'";
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            return dt.Rows.Count > 0 ? true : false;
        }

        /// <summary>
        /// 获取分销商数据
        /// </summary>
        /// <param name="VirualName"></param>
        /// <param name="DbName"></param>
        /// <returns></returns>
        public override DataTable GetDealersData(string VirualName, string DbName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        /// <summary>
        /// 更新分销商注册信息
        /// </summary>
        /// <param name="Cusercode"></param>
        /// <param name="Company"></param>
        /// <param name="Sheng"></param>
        /// <param name="Shi"></param>
        /// <param name="RegisterType"></param>
        /// <param name="Person"></param>
        /// <param name="Tel"></param>
        /// <param name="Usercount"></param>
        /// <param name="Payfor"></param>
        /// <param name="banben"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public override bool UpdateDealersRegisterInfo(string Cusercode, string Company, string Sheng, string Shi, string RegisterType,
                                                       string Person, string Tel, string Usercount, string Payfor, string banben,
                                                       string id, string virtualname, string DbName)
        {
            // A non-empty virtualname narrows the update to that virtual site. "and 1=1" keeps the
            // trailing {11} placeholder valid SQL when there is no site filter.
            string cond = "";
            if (!string.IsNullOrEmpty(virtualname))
            {
                cond = string.Format("and virtualname='{0}'", QuoteSafe(virtualname));
            }
            else
            {
                cond = "and 1=1";
            }
            bool flag = false;

            // The eleven registration values fill placeholders 0 to 10, each passed through
            // QuoteSafe. Placeholder 11 holds the optional site condition.
            string sql = "update nt_hrcustinfo set usercode='{0}',scompany='{1}',sarea='{2}',scity='{3}',dlevel='{4}'," +
                         "sappname='{5}',sphone='{6}',susecount='{7}',sfee='{8}',version='{9}'," +
                         "dupdatatime=getdate() where id='{10}' {11}";
            sql = string.Format(sql, QuoteSafe(Cusercode), QuoteSafe(Company), QuoteSafe(Sheng), QuoteSafe(Shi), QuoteSafe(RegisterType), QuoteSafe(Person), QuoteSafe(Tel), QuoteSafe(Usercount), QuoteSafe(Payfor), QuoteSafe(banben), QuoteSafe(id), cond);
            // Uses ">= 0", so an update that matched no rows still returns true.
            if (SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sql)>= 0)
            {
                flag = true;
            }
            else
            {
                flag = false;
            }
            return flag;
        }
        /// <summary>
        /// 获取填写账户但是未使用的账户
        /// </summary>
        /// <returns></returns>
        public override DataTable GetDealerstRegisterIstop(string virtualname, string DbName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        /// <summary>
        /// 得到分销商试用账号
        /// </summary>
        /// <returns></returns>
        public override DataTable GetDealersUserLife(string VirualName, string DbName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        /// <summary>
        /// 得到注册的用户数(只供查询查到url)
        /// </summary>
        /// <param name="VirualName"></param>
        /// <param name="DbName"></param>
        /// <returns></returns>
        public override int GetDealersRegisterUserCount(string VirualName, string DbName)
        {
            // Reuses the parameter to hold either a virtualname filter or "and 1=1".
            if (!string.IsNullOrEmpty(VirualName))
            {
                VirualName = string.Format("and virtualname='{0}'", QuoteSafe(VirualName));
            }
            else
            {
                VirualName = "and 1=1";
            }
            int count = 0;
            // The second placeholder is filled with an empty string. ISNULL makes the count read 0
            // rather than NULL.
            string sql = string.Format("select isnull(count([ID]),0) as cou from nt_hrcustinfo where 1=1 {0} {1}", VirualName, "");
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            // The aggregate always returns one row, so reading row 0 is valid even when no dealers
            // exist.
            count = int.Parse(dt.Rows[0][0].ToString());
            return count;
        }

        /// <summary>
        /// 删除登记信息
        /// </summary>
        /// <param name="pcid"></param>
        /// <param name="uniqueid"></param>
        /// <param name="DbName"></param>
        /// <returns></returns>
        public override bool DelDealersImieInfo(string pcid, string uniqueid, string VirualName, string DbName)
        {
            // Builds the same optional virtualname filter as GetDealersRegisterUserCount.
            if (!string.IsNullOrEmpty(VirualName))
            {
                VirualName = string.Format("and virtualname='{0}'", QuoteSafe(VirualName));
            }
            else
            {
                VirualName = "and 1=1";
            }
            bool flag = false;
            // Deletes onlystyle rows by uniqueid alone, plus the optional virtualname condition.
            // The method returns true only when at least one row is removed.
            string sql = "delete from onlystyle where uniqueid='" + QuoteSafe(uniqueid) + "'" + VirualName + "";
            flag = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sql.ToString()) > 0 ? true : false;
            return flag;
        }
        #endregion

        /// <summary>
        /// Doubles each single quote so a value stays inside one T-SQL string literal: O'Neil
        /// becomes O''Neil. A null input returns null, which string concatenation then treats as
        /// empty text.
        /// </summary>
        private static string QuoteSafe(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Rewrites a comma-separated list as SQL literals. Integers within long range are emitted
        /// bare in invariant form, and everything else is quoted. A null list returns null, and an
        /// empty string becomes ''.
        /// </summary>
        private static string SqlValueList(string list)
        {
            if (list == null)
            {
                return null;
            }
            // The split happens before any quote handling, so a quoted item that contains a comma
            // is broken into two items.
            string[] items = list.Split(',');
            for (int i = 0; i < items.Length; i++)
            {
                string item = items[i].Trim();
                long number;
                if (item.Length >= 2 && item[0] == '\'' && item[item.Length - 1] == '\'')
                {
                    item = item.Substring(1, item.Length - 2).Replace("''", "'");
                }
                else if (long.TryParse(item, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
                {
                    // A numeric item is normalised, so " +5" becomes 5. The continue skips
                    // quoting.
                    items[i] = number.ToString(CultureInfo.InvariantCulture);
                    continue;
                }
                items[i] = "'" + QuoteSafe(item) + "'";
            }
            // Worked example: "1, 'a''b' ,x" becomes "1,'a''b','x'".
            return string.Join(",", items);
        }
    }
}
