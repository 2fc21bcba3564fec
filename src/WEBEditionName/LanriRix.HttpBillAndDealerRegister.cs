/*
 * Builds T-SQL text for promotion bills and dealer registrations and runs it through the helper
 * that SQLDBManger.getDbHelper returns for the given connection name. The bill methods page
 * TGInterBill rows and fill HttpPtype for a bill from icprice or stock-bill rows. They stage a
 * bill's lines into HttpPromoPtype, which CreateHttpPromoPtype creates on demand, and write
 * HttpBill headers. The dealer methods read, update and delete rows in ibdealer, ISREG, ISLIVE and
 * istop, optionally narrowed by an ismanager value. No fields are kept, so calls share state only
 * through these tables, and caller strings are spliced in after SafeSql doubles their single
 * quotes.
 */
using System;
using System.Text;
using System.Data;
using DBUtility.DBManager;
namespace DBUtility.WEBEditionName
{
    /// <summary>
    /// 金蝶标准版定制,根据编号挂接
    /// <para>方法名,详细请参考父类</para>
    /// </summary>
    public partial class LanriRix : BaseWEBEditionName
    {
        #region 根据传入条件,获取KIS对应账套,指定的单据类型内前request.querystring("PageSize")条的单据
        /// <summary>
        /// 根据传入条件,获取KIS对应账套,返回一个表格控件
        /// <para></para>
        /// <para>btypeid:传入单据类型数据(如：2001-3;)</para>
        /// <para>date:单据时间</para>
        /// <para>endDate:单据时间_结束</para>
        /// <para>pageSize:结果集数量</para>
        /// <para>page:当前页</para>
        /// <para>count:结果集总数</para>
        /// </summary>
        /// <returns>表格控件</returns>
        public override DataTable GetHttpBillindex(string btypeid, string date,string endate,int pageSize, int page, ref int count,string DBName)
        {
            // Each non-empty argument appends one " and ..." clause after the fixed "WHERE 1=1",
            // so null or empty arguments simply drop that filter; for example only
            // date="2020-01-01" yields " and TGInterBill.FEndDate>='2020-01-01' ".
            string WhereStrTmp = string.Empty;
            if (!string.IsNullOrEmpty(btypeid))
            {
                WhereStrTmp = WhereStrTmp + string.Format(" and TGInterType.FTypesetId='{0}'", SafeSql(btypeid));
            }
            if (!string.IsNullOrEmpty(date))
            {
                // The start date is inclusive (>=) and the end date on the next branch is
                // exclusive (<), so consecutive ranges do not overlap.
                WhereStrTmp = WhereStrTmp + string.Format(" and TGInterBill.FEndDate>='{0}' ", SafeSql(date));
            }
            if (!string.IsNullOrEmpty(endate))
            {
                WhereStrTmp = WhereStrTmp + string.Format(" and TGInterBill.FEndDate<'{0}' ", SafeSql(endate));
            }

            // Paging keeps the first pageSize rows whose FNumber+FBillName is not among the first
            // (page-1)*pageSize keys of the same filtered set; with pageSize 10 and page 3 that
            // skips 20 keys and returns up to 10, and page 1 gives "top 0" in the NOT IN, so
            // nothing is skipped.
            string strSql = string.Format(@"select top {0} * from (SELECT TGInterBill.*, TGInterType.FTypesetName FROM TGInterBill LEFT JOIN TGInterType ON TGInterBill.FTypesetId = TGInterType.FTypesetId WHERE 1=1 {2}) as TEMP WHERE FNumber+FBillName NOT IN (select top (({1} - 1) * {0}) (FNumber+FBillName) from "
                + "(SELECT TGInterBill.*, TGInterType.FTypesetName FROM TGInterBill LEFT JOIN TGInterType ON TGInterBill.FTypesetId = TGInterType.FTypesetId WHERE 1=1 {2}) as TIM)", pageSize, page, WhereStrTmp);

            // Counts with the same join and filter as the page query, so count is the total number
            // of matching rows, not the size of the returned page.
            string CountSql = string.Format("SELECT Count(*) FROM TGInterBill LEFT JOIN TGInterType ON TGInterBill.FTypesetId = TGInterType.FTypesetId WHERE 1=1 {0}", WhereStrTmp);
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(CountSql);

            return SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }
        #endregion

        #region 一键拷贝一个数据库的数据到促销数据库中
        /// <summary>
        /// 一键拷贝一个数据库的数据到促销数据库中
        /// <para></para>
        /// <para>btypeid:传入单据类型数据(如：2001-3;)</para>
        /// <para>billNid:对应账套的KIS账套内码(Fitemid)</para>
        /// </summary>
        /// <param name="btypeid">单据类型</param>
        /// <param name="billNid">对应账套的KIS账套内码(Fitemid)</param>
        /// <returns></returns>
        public override bool CopyHttpbill(string btypeid, string billNid, string DBName)
        {
            // Entries are separated by ';' and empty entries are dropped, so a trailing ';' is
            // harmless; only the text before the first ',' of each entry is used as the type code,
            // and an entry with no comma is used whole.
            string[] typeid = btypeid.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            string typeStr = string.Empty;
            string checkStr = string.Empty;
            for (int i = 0; i < typeid.Length; i++)
            {
                int commaIdx = typeid[i].IndexOf(',');
                string tmTtype = commaIdx < 0 ? typeid[i] : typeid[i].Substring(0, commaIdx);
                // The code "2005" does not go into the Fclass list; it turns on a single Fcheck<>0
                // condition instead, and repeating it changes nothing.
                if (string.Equals(tmTtype,"2005"))
	            {
                    checkStr = string.Format(" Fcheck<>{0}", 0);
                }
                else
                {
                    // The first code opens the IN list and later ones append to it; for
                    // "2001,1;2002;2005;" the finished clause is " Fcheck<>0 and Fclass in ('2001'
                    // ,'2002' )".
                    if (typeStr.Length == 0)
                    {
                        typeStr = typeStr + string.Format(" Fclass in ('{0}'", SafeSql(tmTtype));
                    }
                    else
                    {
                        typeStr = typeStr + string.Format(" ,'{0}'", SafeSql(tmTtype));
                    }
                }
            }
            if (typeStr.Length > 0)
            {
                // The IN list is only closed when at least one non-2005 code was seen.
                typeStr = typeStr + " )";
            }
            if (checkStr.Length > 0)
            {
                // With both parts present the check condition is placed first and joined with
                // "and"; with only one, that one is the whole condition.
                typeStr = typeStr.Length > 0 ? checkStr + " and" + typeStr : checkStr;
            }
            string strSql = string.Format("select * from icprice Where {0} ", typeStr);
            DataTable Memptable = SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
            if (Memptable != null&&Memptable.Rows.Count>0)
            {
                // Inserts one HttpPtype row per matching icprice row, using its Fid as PtypeID,
                // the client's current time as LastDt and a value from CreateNewID as WebNID.
                foreach (DataRow r in Memptable.Rows)
                {
                    string strInsert = @"Insert  [RENNOTRO_ShopPromo].[dbo].[HttpPtype](BillNID ,PtypeID,LastDt ,WebNID) 
                    values('{0}',{1},'{2}','{3}')";
                    strInsert = string.Format(strInsert, SafeSql(billNid), r["Fid"], System.DateTime.Now, CreateNewID());
                    int nn=SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strInsert);
                }
            }
            // The result is true whether or not any rows were found or inserted, because the
            // insert counts are not checked.
            return true;
        }
        #endregion

        #region 判断促销明细表是否存在,不存在则创建
        /// <summary>
        /// 判断促销明细表HttpPromoPtype是否存在
        /// <para></para>
        /// <para>如果不存在则创建该表格</para>
        /// </summary>
        /// <param name="DBName">数据库连接名称</param>
        public override bool CreateHttpPromoPtype(string DBName)
        {
            StringBuilder strSql = new StringBuilder();

            // Counts user tables named HttpPromoPtype in sysobjects; a result of "1" means the
            // table already exists and nothing is created.
            String IsExist = "select count(*) from dbo.sysobjects where  OBJECTPROPERTY(id, N'IsTable') = 1 and name = N'HttpPromoPtype' ";
            string IsExistTM = SQLDBManger.getDbHelper(DBName).GetFirstCell(IsExist).ToString();
            if (string.Equals(IsExistTM, "1"))
            {
                return true;
            }
            else
            {
                strSql = new StringBuilder();
                // UID is an identity column and the clustered primary key; SavePromoHttpPtpype
                // writes explicit UID values into it under IDENTITY_INSERT, so a UID can appear
                // only once.
                strSql.Append(@" CREATE TABLE [dbo].[HttpPromoPtype](");
                strSql.Append(@"[UID] [int] IDENTITY(1,1) NOT NULL,");
                strSql.Append(@"[BillID] [int] NULL,");
                strSql.Append(@"[Qty] [decimal](18, 4) NULL,");
                strSql.Append(@"[Price] [decimal](18, 4) NULL,");
                strSql.Append(@"[FCurCyID] [int] NULL,");
                strSql.Append(@"CONSTRAINT [PK_HttpPromoPtype] PRIMARY KEY CLUSTERED");
                strSql.Append(@"([UID] ASC)WITH (PAD_INDEX  = OFF,STATISTICS_NORECOMPUTE  = OFF,IGNORE_DUP_KEY = OFF,ALLOW_ROW_LOCKS  = ON,ALLOW_PAGE_LOCKS  = ON)");
                strSql.Append(@") ON [PRIMARY]");
                // The method reports true after the CREATE TABLE runs, without checking the
                // returned count.
                int nn = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
                return true;
            }
        }
        #endregion

        #region 挂接的ptypeID,返回表格
        /// <summary>
        /// 保存挂接的ptypeID
        /// <para></para>
        /// <para>ptypeId:挂接的商品列表(如： 2135,20;2105,15;2991,15;859,4;861,6;)</para>
        /// <para>billNid:对应账套的KIS账套内码(Fitemid)</para>
        /// </summary>
        /// <param name="ptypeId">挂接的商品列表(如： 2135,20;2105,15;2991,15;859,4;861,6;)</param>
        /// <param name="billNid">挂接对应账套的KIS账套内码(Fitemid)</param>
        /// <returns></returns>
        public override bool SaveHttpPtype(string ptypeId, string billNid, string DBName)
        {
            try
            {
                // Parses ptypeId the same way as CopyHttpbill, but here each entry must contain a
                // ','; without one, IndexOf gives -1, Substring throws and the catch returns
                // false.
                string[] typeid = ptypeId.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                string typeStr = string.Empty;
                string checkStr = string.Empty;
                for (int i = 0; i < typeid.Length; i++)
                {
                    string tmTtype = typeid[i].Substring(0, typeid[i].IndexOf(','));
                    if (string.Equals(tmTtype, "2005"))
                    {
                        checkStr = string.Format(" Fcheck<>{0}", 0);
                    }
                    else
                    {
                        if (typeStr.Length == 0)
                        {
                            typeStr = typeStr + string.Format(" Fclass in ('{0}'", SafeSql(tmTtype));
                        }
                        else
                        {
                            typeStr = typeStr + string.Format(" ,'{0}'", SafeSql(tmTtype));
                        }
                    }
                }
                if (typeStr.Length > 0)
                {
                    typeStr = typeStr + " )";
                }
                if (checkStr.Length > 0)
                {
                    typeStr = typeStr.Length > 0 ? checkStr + " and" + typeStr : checkStr;
                }
                // A single INSERT ... SELECT copies all matching icprice rows at once; getdate()
                // and newid() are evaluated on the server, and ptypetempid stores the negated Fid,
                // so Fid 2135 gives -2135.
                string strSql = string.Format("select '{1}',Fid,getdate(),newid(),-Fid from icprice Where {0} ", typeStr, SafeSql(billNid));
                string strInsert = string.Format(@"Insert  [RENNOTRO_ShopPromo].[dbo].[HttpPtype](BillNID ,PtypeID,LastDt ,WebNID,ptypetempid) {0}", strSql);
                SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strInsert);
                return true;
            }
            catch
            {
                // Any exception, from parsing or from the database, is reported as false rather
                // than thrown.
                return false;            
            }
        }
        #endregion

        /// <summary>
        /// 挂接的ptypeID,返回表格
        /// <para></para>
        /// </summary>
        /// <param name="btypeid">挂接的ptypeID</param>
        /// <param name="billNid"></param>
        /// <param name="pagesize">每页大小</param>
        /// <param name="page">当前页</param>
        /// <param name="count">记录总数</param>
        /// <returns></returns>
        public override DataTable GetHttpPtype(string btypeid, string billNid, int pagesize, int page, ref int count, string DBName)
        {
            // Makes sure HttpPromoPtype exists before anything else in this method runs.
            bool cr = this.CreateHttpPromoPtype(DBName);
            // When a list is supplied it is saved into HttpPtype first, so the page returned below
            // already includes those rows; if saving fails, an empty table is returned and count
            // is left unchanged.
            if (!string.IsNullOrEmpty(btypeid))
            {
                if (!SaveHttpPtype(btypeid, billNid, DBName))
                {
                    return new DataTable() { };
                }
            }

            bool br = this.CreateHttpPromoPtype(DBName);

            // Paging itself is done by the stored procedure XL_PtypePager, called with page size,
            // page number and the bill id as a Unicode string.
            string SqlString = string.Format(@" exec XL_PtypePager {0}, {1}, N'{2}'", pagesize, page, SafeSql(billNid));

            // The total counts every HttpPtype row of the bill, independent of the page requested.
            string CountSql = string.Format("SELECT Count(*) FROM HttpPtype WHERE BillNID='{0}'", SafeSql(billNid));
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(CountSql);

            return SQLDBManger.getDbHelper(DBName).Query(SqlString).Tables[0];
        }

        #region 设置价格或者数量
        /// <summary>
        /// 设置价格或者数量
        /// <para>price：价格</para>
        /// <para>qty：数量</para>
        /// <para>billNid:单据ID</para>
        /// </summary>
        /// <param name="price"></param>
        /// <param name="qty"></param>
        /// <param name="billNid"></param>
        /// <returns></returns>
        public override bool SethttpPricQty(string price, string qty, string billNid, string DBName)
        {
            // IIF keeps the current value when the argument is '0', '0.0' or empty, so qty "0"
            // with price "12.5" leaves Qty alone and sets Price to 12.5. The first statement
            // updates the bill's staged HttpPromoPtype rows by BillID. The second updates the
            // bill's HttpPtype rows whose ptypeID is above zero.
            string strUpdateSql = string.Format(@"Update HttpPromoPtype set Qty=IIF('0'='{0}' or '0.0'='{0}' or ''='{0}', Qty, '{0}') ,
                                                                Price=IIF('0'='{1}' or '0.0'='{1}' or  ''='{1}', Price, '{1}') 
                Where BillID='{2}'
                
                UPDATE    HttpPtype SET  Qty=IIF('0'='{0}' or '0.0'='{0}' or ''='{0}', Qty, '{0}') , Price=IIF('0'='{1}' or '0.0'='{1}' or  ''='{1}', Price, '{1}') 
                 FROM            HttpPtype LEFT OUTER JOIN
                                         HttpPromoPtype ON HttpPtype.BillNID = HttpPromoPtype.BillID AND CAST(HttpPtype.PtypeID AS NVARCHAR) = CAST(HttpPromoPtype.UID AS NVARCHAR)
                WHERE     (HttpPtype.ptypeID>0) and (HttpPtype.BillNID = '{2}')", SafeSql(qty), SafeSql(price), SafeSql(billNid));

            // True only when the batch reports more than zero affected rows.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strUpdateSql) > 0;
        }
        #endregion

        #region 根据类型单独设置数据
        /// <summary>
        /// 根据类型单独设置数据
        /// </summary>
        /// <param name="value">域对应的值</param>
        /// <param name="field">域名(如price:价格,qty:数量)</param>
        /// <param name="tyepid">促销单子表ID</param>
        /// <param name="DBName">数据库连接名称</param>
        /// <returns></returns>
        public override bool SetPriceOrQtyOrComment(string value, string field, string tyepid, string DBName)
        {

            // The column name is bracketed by SqlName, so "price" becomes [price]. The value is
            // always written as a quoted string, and the target is the single HttpPtype row with
            // that UID.
            string strUpdateSql = string.Format(@"   UPDATE  HttpPtype SET  {0}='{1}' Where UID='{2}'  ", SqlName(field), SafeSql(value), SafeSql(tyepid));

            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strUpdateSql) > 0;
        }
        #endregion

        #region 判断促销单子是否保存过
        /// <summary>
        /// 判断促销单子是否保存过
        /// </summary>
        /// <param name="billnumberId">挂接单对应的账套表内码Fitemid</param>
        /// <returns></returns>
        public override bool BoolHttpBillBtype(string billnumberId, string DBName)
        {
            string strBool = string.Format(@"select count(*) from HttpBill  Where FItemID='{0}'", SafeSql(billnumberId));
            // Any HttpBill row with that FItemID counts as already saved.
            return Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(strBool)) > 0;
        }
        #endregion

        #region 保存促销单子
        /// <summary>
        /// 保存促销单子
        /// </summary>
        public override bool SaveAddHttpBill(string billnumberId, string httpBillName, string btypeid, string staDate, string endDate, string LoginID, string DBName)
        {
            // ID and FItemID both receive billnumberId, and BIllName is the literal 'BIll'.
            // BilDate takes staDate, FRegDt takes the current client time, and FRevDt takes
            // endDate. The display and numeric columns get fixed starting values.
            string SaveOne = string.Format(@"INSERT  HttpBill ( ID ,FItemID ,HttpBillName ,TtypeId ,BIllName ,BilDate ,FRegDt ,FRevDt ,FShoViwe ,ShowStoc ,Price ,Qty ,Iqty ,Oqty ,Stock ,BrandId ,Promo ,PsFalg) VALUES ( '{0}' ,'{0}' ,'{1}' ,'{2}' ,'BIll' ,'{3}' , '{6}' ,'{4}' ,1 ,1 ,0 ,0 ,400 ,400 ,600 ,1 , 1 ,1 );",
                SafeSql(billnumberId), SafeSql(httpBillName), SafeSql(btypeid), SafeSql(staDate), SafeSql(endDate), SafeSql(LoginID), System.DateTime.Now);
            if (SQLDBManger.getDbHelper(DBName).ExcueNoQuery(SaveOne) > 0)
            {
                // After the header is inserted, kirs2 rows with fitemid -100 whose fdescription
                // equals the bill id are re-pointed to the bill id. If none match, the method
                // returns false even though the header row was written.
                string UpdateLasdDId = string.Format("UPDATE kirs2 SET fitemid = '{0}' Where fitemid = -100 and fdescription = '{1}'", SafeSql(billnumberId), SafeSql(billnumberId));
                bool er = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(UpdateLasdDId)>0;
                if (er)
                {
                    // The result of the HttpPromoPtype cleanup becomes the result of the save.
                    return this.ClearHttpPromoPtype(DBName);                
                }
            }
            return false;
        }
        #endregion

        #region 保存被修改的促销单子
        /// <summary>
        /// 保存被修改的促销单子
        /// </summary>
        public override bool SaveUpdateHttpBill(string billnumberId, string httpBillName, string btypeid, string staDate, string endDate, string LoginID, string DBName)
        {
            // Rewrites the type, name and BilDate of the existing header and resets Price, Qty,
            // Iqty, Oqty, Stock and Promo to '0'; the rest of the method runs only if a header
            // with that FItemID was found.
            string SaveOne = string.Format(@"Update  HttpBill Set TtypeId = '{2}' , Price = '0' , Qty = '0' , Iqty = '0' , Oqty = '0' , Stock = '0' , Promo = '0' , HttpBillName = '{1}' , BilDate = '{3}' Where FItemID = '{0}'",
                SafeSql(billnumberId), SafeSql(httpBillName), SafeSql(btypeid), SafeSql(staDate), SafeSql(endDate), SafeSql(LoginID));

            if (SQLDBManger.getDbHelper(DBName).ExcueNoQuery(SaveOne) > 0)
            {
                // Removing the bill's staged rows here means a later SavePromoHttpPtpype does not
                // insert UIDs already present in the HttpPromoPtype primary key.
                string Clear = string.Format(@"Delete from HttpPromoPtype Where BillID = '{0}'", SafeSql(billnumberId));
                int ex = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(Clear);
                // Same kirs2 re-pointing as in SaveAddHttpBill, and again a result of no matching
                // kirs2 rows makes the method return false.
                string UpdateLasdDId = string.Format("UPDATE kirs2 SET fitemid = '{0}' Where fitemid = -100 and fdescription = '{1}'", SafeSql(billnumberId), SafeSql(billnumberId));
                bool er = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(UpdateLasdDId)>0;
                if (er)
                {
                    return this.ClearHttpPromoPtype(DBName);                
                }
            }
            return false;
        }
        #endregion

        #region 保存促销单价
        /// <summary>
        /// 保存促销单价
        /// </summary>
        public override bool SavePromoHttpPtpype(string billNid, string DBName)
        {
            // Creates HttpPromoPtype if needed, because the insert below targets it.
            bool bt = this.CreateHttpPromoPtype(DBName);
            // Copies the bill's HttpPtype rows into HttpPromoPtype with PtypeID stored as UID and
            // FCurCyID fixed at 1. IDENTITY_INSERT is switched on to allow explicit UIDs and off
            // again in the same batch.
            string SavePromo = string.Format(@"SET IDENTITY_INSERT HttpPromoPtype ON; INSERT HttpPromoPtype(BillID,UID,Qty,Price,FCurCyID) SELECT BillNID,PtypeID,Qty,Price,1 FROM HttpPtype WHERE BillNID = '{0}'; SET IDENTITY_INSERT HttpPromoPtype OFF;", SafeSql(billNid));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(SavePromo) > 0;
        }
        #endregion

        #region 删除指定的促销单子商品
        /// <summary>
        /// 删除指定的促销单子商品
        /// </summary>
        /// <param name="typeid">促销单子商品数据</param>
        /// <param name="billnid">挂接单对应的账套表内码Fitemid</param>
        /// <returns></returns>
        public override bool DelHttpPtype(string typeid, string billnid, string DBName)
        {
            // Placeholders are swapped on purpose: {1} is the row UID from typeid and {0} is the
            // bill id, so only a row of that bill can be deleted.
            string strtype = string.Format(@"Delete from HttpPtype  Where UID='{1}' and BillNID='{0}'", SafeSql(billnid), SafeSql(typeid));

            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strtype) > 0;
        }
        #endregion

        #region 清空促销明细表
        /// <summary>
        /// 清空促销明细表
        /// </summary>
        public override bool ClearHttpPromoPtype(string DBName)
        {
            // Deletes only staged rows whose BillID is negative and not -100, is not a
            // kirs2.FItemID, and does not belong to an HttpBill row with non-zero isBill or a name
            // containing today's date in style 23 (yyyy-mm-dd). The method returns true regardless
            // of the count.
            string strIns = @"delete from HttpPromoPtype where BillID < 0 AND BillID <> -100 and BillID not in (select FItemID from kirs2) and BillID not in (select BillID from HttpBill WHERE Isnull(isBill,0) <> 0  or HttpBillName like '%' + CONVERT(VARCHAR(10),getdate(),23) + '%')";
            int XNUUU = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strIns);
            return true;
        }
        #endregion

        #region 挂接查询数据存入促销单子商品
        /// <summary>
        /// 挂接查询数据存入促销单子商品
        /// <para></para>
        /// <para>staDate:起始时间</para>
        /// <para>endDate:结束时间</para>
        /// <para>btypeid:单据类型</para>
        /// <para>billNid:促销单子对应的账套id</para>
        /// <para>DBName:链接数据库</para>
        /// </summary>
        /// <param name="staDate"></param>
        /// <param name="endDate"></param>
        /// <param name="btypeid"></param>
        /// <param name="billNid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool IntoHttpBill(string staDate, string endDate, string btypeid, string billNid, string DBName)
        {
            string WhereStrTmp = string.Empty;
            if (!string.IsNullOrEmpty(staDate))
            {
                // staDate is inclusive and endDate exclusive on kirs3.FDate; either may be empty
                // to leave that side open.
                WhereStrTmp = WhereStrTmp + " and kirs3.FDate>='" + SafeSql(staDate) + "'";
            }
            if (!string.IsNullOrEmpty(endDate))
            {
                WhereStrTmp = WhereStrTmp + " and kirs3.FDate<'" + SafeSql(endDate) + "'";
            }
            // A transaction type is required; without one the method returns false before touching
            // the database.
            if (!string.IsNullOrEmpty(btypeid))
            {
                WhereStrTmp = WhereStrTmp + " and kirs1.Ftranstype='" + SafeSql(btypeid) + "'";
            }
            else
            {
                return false;
            }

            // Price is the net unit price abs(FQty*FPrice-FDiscount)/FQty, with a zero FQty
            // replaced by 1. FQty 4, FPrice 10 and FDiscount 6 give 34/4 = 8.5. FBillTtl is read
            // as seconds after 1970-01-01 and stored as style-121 text in LastDt. Only entries
            // with FQty=FAmount, FAmount>0 and FUseSceneProTypeId=0 are taken. GROUP BY collapses
            // duplicate lines produced by the joins.
            string saveSql = string.Format(@"INSERT [RENNOTRO_ShopPromo].[dbo].[HttpPtype] (BillNID,PtypeID,Qty,Price,LastDt ,WebNID) 
                                             SELECT '{0}',FItemID,FQty,(Abs(FQty*FPrice-FDiscount)/IIF(FQty=0,1,FQty)),Convert(char,FBillTtl,121) LastDt,FInterID   FROM 
                                             (select FDepartmentId,FEmployeeId,FBillNo,FInterId AS fqtyid,FDate,FTransType,FSupplyId,FInterId,FCheck,FCheckerID,kirs3.FItemId,FQty,FAmount,FRemarkMain,FEntryId,FPrice,FPurUnitId,FPurPriceUnitId,FBrNo,FBrID,FLot,FExplanation,FTaxRate,FTaxAmount,FDiscountRate,FDiscount,FDeliveryDate,FProjectID,FMTONo,FPlanMode,FOrderEntryID,FOperationRuleID,FPORTYPE,FPOOrdBillNo,FPOOrdEntryID,FPOCordBillNo,FPOCordEntryID,FStdPrice,FAllHookQty,FDCStockID,FSCStockID,FItemSize,FAuxTaxPrice,FUseSceneProId,FAuxPrice,FStdAmount,FCalcAmount,FSOBillNo,FANL,FValuationType,FUseSceneProTypeId,FchangeCount FROM ICStockBillEntry
                                             left join ICItem on ICStockBillEntry.FItemID=ICItem.FItemID 
                                             Where FQty=FAmount and FUseSceneProTypeId=0 and FAmount>0) kirs3 
                                             inner join (select DATEADD(second, FBillTtl, '1970-01-01') FBillTtl,FImportBillNo,Ftranstype from ICStockBill) kirs1 on kirs1.FImportBillNo = kirs3.FInterId 
                                             inner join (select FBillNo kirs2_FBillNo from ICStockBill) kirs2 on kirs3.FBillNo = kirs2.kirs2_FBillNo where 1=1 {1}  Group By FItemID,FQty,FPrice,FDiscount,FBillTtl,FInterID,FDate order by FDate", SafeSql(billNid), WhereStrTmp, SafeSql(staDate));

            // True when at least one HttpPtype row was inserted.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(saveSql) > 0;
        }
        #endregion

        #region 判断促销单子数据库表ibdealer是否有数据
        /// <summary>
        /// 判断促销单子数据库表ibdealer是否有数据
        /// </summary>
        /// <param name="DbName"></param>
        /// <returns>true为有值，false没有值</returns>
        public override bool IsHaveDealersData(string DbName)
        {
            string sql = "select * from ibdealer ";
            // Loads every ibdealer row only to test whether there is at least one.
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            return dt.Rows.Count > 0 ? true : false;
        }
        #endregion

        #region 根据虚拟机条件查询记录
        /// <summary>
        /// 根据虚拟机条件查询记录
        /// </summary>
        /// <param name="VirualName">虚拟机名称</param>
        /// <param name="DbName">对应数据库</param>
        /// <returns></returns>
        public override DataTable GetDealersData(string VirualName, string DbName)
        {
            // The ismanager condition is appended inside the correlated subquery, so every
            // ibdealer row is still returned and only the cregister lookup is narrowed. SQL Server
            // raises an error if that scalar subquery matches more than one ISREG row.
            if (!string.IsNullOrEmpty(VirualName))
            {
                VirualName = "and ismanager='" + SafeSql(VirualName) + "'";
            }
            else
            {
                VirualName = "";
            }
            // ISREG is matched to a dealer by email (cemail1 = DealerAddress) and contact person;
            // no match leaves cregister null.
            string sql = " select ibdealer.*, (select cregister from ISREG where ibdealer.DealerAddress = ISREG.cemail1 and ibdealer.DealerPersonName = ISREG.cperson "
                + VirualName + ") as cregister from ibdealer ";
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            return dt;
        }
        #endregion


        #region 根据条件修改客户登记表信息
        /// <summary>
        /// 根据条件修改客户登记表信息
        /// </summary>
        /// <param name="Cusercode">用户名</param>
        /// <param name="Company">公司</param>
        /// <param name="Sheng">省份</param>
        /// <param name="Shi">市</param>
        /// <param name="RegisterType">注册类型:1为临时,0为永远</param>
        /// <param name="Person">联系人</param>
        /// <param name="Tel">电话</param>
        /// <param name="Usercount">客户数量</param>
        /// <param name="Payfor">是否交费</param>
        /// <param name="banben">版本号:N长期P临时</param>
        /// <param name="id">主键ID</param>
        /// <param name="virtualname">虚拟机名称</param>
        /// <param name="DbName">数据库名称</param>
        /// <returns></returns>
        public override bool UpdateDealersRegisterInfo(string Cusercode, string Company, string Sheng, string Shi, string RegisterType, string Person, string Tel, string Usercount, string Payfor, string banben, string id, string virtualname, string DbName)
        {
            String zrq = "";
            // zrq is either the ismanager condition or " 1=1 ", so the trailing " and " in the
            // update always has a right-hand side.
            if (!string.IsNullOrEmpty(virtualname))
            {
                zrq = "ismanager='" + SafeSql(virtualname) + "'";
            }
            else
            {
                zrq = " 1=1 ";
            }
            // Every column is written as a quoted string, including MaxUser, RegisterType and
            // IsPayRegister, and SQL Server converts them to the column types. The row is chosen
            // by id together with zrq.
            string sql = "update ibdealer  set " +
                            " userid='" + SafeSql(Cusercode) + "'" +
                            " ,DealerName='" + SafeSql(Company) + "'" +
                            " ,DealerProvince='" + SafeSql(Sheng) + "'" +
                            " ,DealerCity='" + SafeSql(Shi) + "'" +
                            " ,RegisterType='" + SafeSql(RegisterType) + "'" +
                            " ,DealerPersonName='" + SafeSql(Person) + "'" +
                            " ,DealerTelphone='" + SafeSql(Tel) + "'" +
                            " ,MaxUser='" + SafeSql(Usercount) + "'" +
                            " ,IsPayRegister='" + SafeSql(Payfor) + "'" +
                            " ,banben='" + SafeSql(banben) + "'" + " where id='" + SafeSql(id) + "' and " + zrq + "";

            // Only a negative result counts as failure, so an update that matched no row still
            // returns true.
            if (SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sql) < 0)
            {

                return false;
            }
            return true;
        }
        #endregion

        #region 根据虚拟机条件查询注册编号
        /// <summary>
        /// 根据虚拟机条件查询注册编号
        /// </summary>
        /// <param name="virtualname">虚拟机名称</param>
        /// <param name="DbName">数据库名称</param>
        /// <returns></returns>
        public override DataTable GetDealerstRegisterIstop(string virtualname, string DbName)
        {
            String zrq = "";
            if (!string.IsNullOrEmpty(virtualname))
            {
                zrq = "ismanager='" + SafeSql(virtualname) + "'";
            }
            else
            {
                zrq = " 1=1 ";
            }
            // Returns each distinct cnumber/cuid pair in the scope, sorted by cnumber.
            string sql = "select distinct cnumber,cuid from istop where " + zrq + " order by cnumber";
            return SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
        }
        #endregion


        #region 根据虚拟机条件查询机器信息用户数
        /// <summary>
        /// 根据虚拟机条件查询机器信息
        /// </summary>
        /// <param name="VirualName">虚拟机名称</param>
        /// <param name="DbName">对应数据库</param>
        /// <returns></returns>
        public override DataTable GetDealersUserLife(string VirualName, string DbName)
        {
            if (!string.IsNullOrEmpty(VirualName))
            {
                // The column is qualified with ISLIVE because the query joins ISREG, which also
                // has an ismanager column used elsewhere in this class.
                VirualName = "and ISLIVE.ismanager='" + SafeSql(VirualName) + "'";
            }
            else
            {
                VirualName = "";
            }
            // The left join keeps ISLIVE rows with no ISREG match, whose cuser is null, and
            // distinct removes repeats caused by several ISREG rows with the same cuser.
            string sql = "select distinct ISLIVE.*,ISREG.cuser from  ISLIVE left join ISREG on ISREG.cguid=ISLIVE.muid where 1=1  " + VirualName;
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            return dt;
        }
        #endregion


        #region 根据虚拟机获取分组后的用户数量
        /// <summary>
        /// 根据虚拟机获取分组后的用户数量
        /// </summary>
        /// <param name="VirualName">虚拟机名称</param>
        /// <param name="DbName">数据库连接</param>
        /// <returns></returns>
        public override int GetDealersRegisterUserCount(string VirualName, string DbName)
        {
            if (!string.IsNullOrEmpty(VirualName))
            {
                VirualName = "ismanager='" + SafeSql(VirualName) + "'";
            }
            else
            {
                VirualName = " 1=1 ";
            }
            int count = 0;//数量
            // count(distinct ...) always returns exactly one row, so reading Rows[0][0] does not
            // run past the end, and it is 0 for an empty scope.
            string sql = "select count(distinct cguid) as count from ISREG where " + VirualName;
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            count = int.Parse(dt.Rows[0][0].ToString());
            return count;
        }
        #endregion


        #region 根据机器Id删除设备信息
        /// <summary>
        /// 根据机器Id删除设备信息
        /// </summary>
        /// <param name="pcid">机器Id</param>
        /// <param name="uniqueid">设备唯一Id</param>
        /// <param name="VirualName">虚拟机名称</param>
        /// <param name="DbName">数据库名称</param>
        /// <returns></returns>
        public override bool DelDealersImieInfo(string pcid, string uniqueid, string VirualName, string DbName)
        {
            if (!string.IsNullOrEmpty(VirualName))
            {
                VirualName = "ismanager='" + SafeSql(VirualName) + "'";
            }
            else
            {
                VirualName = " 1=1 ";
            }
            bool isDel = false;
            StringBuilder sb = new StringBuilder();
            // The ISLIVE row is chosen by muid = uniqueid within the ismanager scope; true means
            // at least one row was deleted.
            sb.Append("delete  from  ISLIVE where  muid='");
            sb.Append(SafeSql(uniqueid));
            sb.Append("' and ");
            sb.Append(VirualName);
            sb.Append(" ");
            isDel = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sb.ToString()) > 0;
            return isDel;
        }
        #endregion

        #region 根据虚拟机名称删除客户用户信息
        /// <summary>
        /// 根据虚拟机名称删除客户用户信息
        /// </summary>
        /// <param name="VirualName">虚拟机名称</param>
        /// <param name="DbName">数据库名称</param>
        /// <returns></returns>
        public override bool DelDealersRegisterUser(string VirualName, string DbName)
        {
            if (!string.IsNullOrEmpty(VirualName))
            {
                // This filter uses the ismaster column, while the statement always adds
                // ismanager='ZS' and skips rows with an empty cnumber.
                VirualName = "and ismaster='" + SafeSql(VirualName) + "'";
            }
            else
            {
                VirualName = "";
            }
            bool isDel = false;
            string sql = "delete from ISREG where cnumber<> '' " + VirualName + " and ismanager='ZS'";
            isDel = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sql) > 0;
            return isDel;
        }
        #endregion

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value">原始值</param>
        /// <returns>转义后的值</returns>
        private static string SafeSql(string value)
        {
            // Doubling each quote keeps the value inside one T-SQL string literal, so O'Brien
            // becomes O''Brien. Null stays null, and string.Format turns it into empty text
            // between the quotes.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 将列名包装为带方括号的SQL标识符
        /// </summary>
        /// <param name="name">列名</param>
        /// <returns>带方括号的标识符</returns>
        private static string SqlName(string name)
        {
            // Wraps the name in brackets and doubles any ']' inside it, so "a]b" becomes "[a]]b]"
            // and is read as one identifier.
            return name == null ? null : "[" + name.Replace("]", "]]") + "]";
        }
    }
}
