/*
 * Reads and writes promotion bill data for the database named by DBName. Each method builds SQL
 * text, passes caller values through EscapeSql, and runs it with the helper from
 * SQLDBManger.getDbHelper. The import reads promotion periods that overlap a date range. For each
 * one it gets a new bill code through GetNewBillCode and GetMaxBIllcode, writes the PromotionBill
 * and PromotionDate rows, then adds product, customer, stock and staff child rows through the four
 * Insert helpers. GetPromoBtype first makes sure the RelationBtypeIDInfo table exists, can fill it
 * through GetNoClient, and then pages the joined customer rows.
 */
using DBUtility.DBManager;
using System;
using System.Data;
using System.Linq;
using System.Text;

namespace DBUtility.WEBEditionName
{
    public partial class ERPV3DravoZo90 : BaseWEBEditionName
    {
        #region 考勤设置查询
        /// <summary>
        /// Returns only the settings with Status 1, taken from the first table of the query result.
        /// </summary>
        public override System.Data.DataTable GetAttendanceSetting(string DBName)
        {
            string sql = @"select * from t_attendanceSetting where Status=1";
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }
        #endregion


        /// <summary>
        /// 促销单新增时导入
        /// staDate 开始时间
        /// endDate 结束时间
        /// btypeids 选中商品Id  1,客户|₪2,客户
        /// LoginId 用户Id
        /// </summary>
        /// <param name="staDate"></param>
        /// <param name="endDate1"></param>
        /// <param name="btypeids"></param>
        /// <param name="LoginId"></param>
        /// <returns></returns>
        public override bool ImportPeriodPromotionData(string billCode, string staDate, string endDate1, string btypeids, string LoginId, string DBName)
        {
            // Both unioned selects keep periods that overlap the requested range: a period
            // qualifies when it starts on or before endDate1 and ends on or after staDate, which
            // is why endDate1 fills the first placeholder and staDate the second. For example, a
            // request from the 1st to the 10th matches a period from the 8th to the 20th. Only
            // rows with no btypeid and a matching product are taken.
            string sql = string.Format(@"select eroder,staDate, endDate ,'品牌' as type ,fullCode, ptype.ptypeid as btypeid  from PeriodPromotion a inner join PType on a.ptypeid = PType.ptypeid
where staDate <= '{0}' and endDate >= '{1}' and btypeid is null and ptype.ptypeid is not null  
union all
select eroder,staDate, endDate ,'商品' as type ,fullCode, ptype.ptypeid as btypeid from PeriodPromotion a inner join PType on a.ptypeid = PType.ptypeid
where staDate <= '{0}' and endDate >= '{1}' and btypeid is null and ptype.ptypeid is not null ", EscapeSql(endDate1), EscapeSql(staDate));
            System.Data.DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            string insBill = string.Empty;
            string staDateS = string.Empty;
            string endDateS = string.Empty;
            string ontId = string.Empty;
            string treeFullDsc = string.Empty;
            string PromotionBillNumberID = string.Empty;
            if (dt.Rows.Count > 0)
            {
                // Each matched row becomes its own bill. The billCode argument is overwritten with
                // a newly generated code on every pass, so the value the caller passed is never
                // read.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    //获取编号
                    billCode = GetNewBillCode(DBName);
                    // This id links the bill to every child row written below and by the four
                    // Insert helpers.
                    PromotionBillNumberID = GenerateId();

                    // Start and end dates are normalised to yyyy-MM-dd before they are placed in
                    // the insert.
                    staDateS = Convert.ToDateTime(dt.Rows[i]["staDate"].ToString()).ToString("yyyy-MM-dd");
                    endDateS = Convert.ToDateTime(dt.Rows[i]["endDate"].ToString()).ToString("yyyy-MM-dd");
                    ontId = "OUT_PROMOTIONS";
                    string fullCode = dt.Rows[i]["fullCode"].ToString();
                    DateTime textDate = Convert.ToDateTime(dt.Rows[i]["SptDate"].ToString());
                    //生成备注内容
                    treeFullDsc = "由价格设置定义导入 " + fullCode + textDate.ToString("yyyyMMdd");
                    // Only the part of billCode before the first comma is stored. textDate is
                    // today's short date with slashes turned into dashes, billStyle is fixed at 7,
                    // AuditStatus and promoState both start at 1, num is 1 and beginDate is the
                    // current time.
                    insBill = string.Format(@"insert into PromotionBill(PromotionBillNumberID,BillCode,textTypeFullName,Operator,textDate,staDate,endDate,billStyle,ontID,AuditStatus,promoState,num,inUserID,beginDate)
values('{0}','{1}',N'{2}','{3}','{4}','{5}','{6}',{7},'{8}','{9}','{10}',{11},'{12}','{13}')", PromotionBillNumberID, billCode.Split(',')[0], EscapeSql(treeFullDsc), EscapeSql(LoginId), DateTime.Now.ToShortDateString().Replace("/", "-"), staDateS, endDateS, 7, ontId, "1", "1", 1, "0", DateTime.Now);
                    // The PromotionDate insert is appended to the same batch, so both statements
                    // run in one ExcueNoQuery call and iBill holds the count the helper reports
                    // for the whole batch.
                    insBill = insBill + @"; insert into PromotionDate(PromotionBillNumberID,inUserID) values('" + PromotionBillNumberID + "','" + DateTime.Now.ToString() + "'); ";
                    int iBill = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(insBill);
                    //促销定义
                    string ptypeid = dt.Rows[i]["ptypeid"].ToString();
                    string price = dt.Rows[i]["price"].ToString();
                    string btypeid = dt.Rows[i]["btypeid"].ToString();
                    string ktypeids = dt.Rows[i]["ktypeid"].ToString();
                    string etypeid = dt.Rows[i]["etypeid"].ToString();
                    // Child rows are written only when the bill insert reports affected rows.
                    // Their own counts are not checked, and the method returns true after the loop
                    // whenever the query found at least one row.
                    if (iBill > 0)
                    {
                        //促销单
                        int inPromotion = InsertPromotionPtype(PromotionBillNumberID, ptypeid, price, DBName);
                        //客户
                        int inPromotionBtype = InsertPromotionBtype(PromotionBillNumberID, btypeid, DBName);
                        //仓库
                        int inPromotionStock = InsertPromotionStock(PromotionBillNumberID, ktypeids, DBName);
                        //职员
                        int inPromotionEtype = InsertPromotionEtype(PromotionBillNumberID, etypeid, DBName);
                    }
                }
                return true;
            }
            else
                return false;
        }
        #region 获取单号
        /// <summary>
        /// Builds the next code from the latest code with the 其他促销结算单 prefix. It drops the first
        /// four characters, reads the next eight as a yyyyMMdd date and the rest as a serial. If
        /// that date is today, the serial is incremented and padded to five digits, so 00041
        /// becomes 00042. Otherwise the code restarts at today's date plus 00001. If GetMaxBIllcode
        /// returns no row, the result is an empty string.
        /// </summary>
        private string GetNewBillCode(string DBName)
        {
            string code = string.Empty;
            DataTable dtNew = GetMaxBIllcode(ModuleBillType.其他促销结算单, DBName);
            string maxCode = dtNew.Rows.Count > 0 && dtNew.Rows[0][0].ToString() != "" ? dtNew.Rows[0][0].ToString().Substring(4) : DateTime.Now.ToString("yyyy-MM-dd");
            string newc = string.Empty;
            if (maxCode != ModuleBillType.其他促销结算单)
            {
                string strDate = maxCode.Substring(0, 8);
                int strCode = int.Parse(maxCode.Substring(8));
                if (strDate.ToString() == DateTime.Now.ToString("yyyyMMdd"))
                {
                    strCode = strCode + 1;
                    newc = strDate + strCode.ToString("00000");
                }
                else
                {
                    newc = DateTime.Now.ToString("yyyyMMdd") + "00001";
                }
            }
            if (dtNew.Rows.Count > 0)
            {
                code = ModuleBillType.其他促销结算单 + newc;
            }
            return code;
        }
        #endregion
        /// <summary>
        /// Copies otpeType and tradeType from the product record; when no product matches, both
        /// stay empty. The row is stored with an empty unit, num 1 and the current time as
        /// inUserID, and the affected-row count is returned.
        /// </summary>
        public int InsertPromotionPtype(string billNumberID, string ptypeid, string price, string DBName)
        {

            string str = string.Format(@"select ptypeID, otpeType, tradeType from pType where ptypeID='{0}'", EscapeSql(ptypeid));
            System.Data.DataTable dt = SQLDBManger.getDbHelper(DBName).Query(str).Tables[0];
            string otpeType = string.Empty;
            string tradeType = string.Empty;
            if (dt.Rows.Count > 0)
            {
                otpeType = dt.Rows[0]["otpeType"].ToString();
                tradeType = dt.Rows[0]["tradeType"].ToString();
            }
            string strSql = string.Format(@"insert into PromotionPtype(PromotionBillNumberID,price,otpeType,tradeType,unit,ptypeid,num,inUserID)
values('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}')", EscapeSql(billNumberID), EscapeSql(price), EscapeSql(otpeType), EscapeSql(tradeType), "", EscapeSql(ptypeid), 1, DateTime.Now.ToString());
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql);
        }
        /// <summary>
        /// Empty input or the literal text null leaves the btypeid column out of the insert, so the
        /// row names no customer; otherwise the given id is stored. Both branches set num to 0 and
        /// inUserID to the current time, and both return the helper's count.
        /// </summary>
        public int InsertPromotionBtype(string billNumberID, string btypeid, string DBName)
        {
            string strSql = string.Empty;
            if (string.IsNullOrEmpty(btypeid) || btypeid.Equals("null"))
            {
                strSql = string.Format(@"insert into PromotionBtype(PromotionBillNumberID,num,inUserID) values('{0}','{1}','{2}')", EscapeSql(billNumberID), "0", DateTime.Now.ToString());
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql);
            }
            else
            {
                strSql = string.Format(@"insert into PromotionBtype(PromotionBillNumberID,btypeid,num,inUserID) values('{0}','{1}','{2}','{3}')", EscapeSql(billNumberID), EscapeSql(btypeid), "0", DateTime.Now.ToString());
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql);
            }
        }
        /// <summary>
        /// Same pattern as the customer insert: an empty or null-text ktypeid stores a row without
        /// a stock id.
        /// </summary>
        public int InsertPromotionStock(string billNumberID, string ktypeid, string DBName)
        {
            string strSql = string.Empty;
            if (string.IsNullOrEmpty(ktypeid) || ktypeid.Equals("null"))
            {
                strSql = string.Format(@"insert into PromotionStock(PromotionBillNumberID,num,inUserID) values('{0}','{1}','{2}')", EscapeSql(billNumberID), "0", DateTime.Now.ToString());
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql);
            }
            else
            {
                strSql = string.Format(@"insert into PromotionStock(PromotionBillNumberID,ktypeid,num,inUserID) values('{0}','{1}','{2}','{3}')", EscapeSql(billNumberID), EscapeSql(ktypeid), "0", DateTime.Now.ToString());
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql);
            }
        }
        /// <summary>
        /// Same pattern again for staff: an empty or null-text etypeid stores a row without an
        /// etypeid.
        /// </summary>
        public int InsertPromotionEtype(string billNumberID, string etypeid, string DBName)
        {
            string strSql = string.Empty;
            if (string.IsNullOrEmpty(etypeid) || etypeid.Equals("null"))
            {
                strSql = string.Format(@"insert into PromotionEtype(PromotionBillNumberID,num,inUserID) values('{0}','{1}','{2}')", EscapeSql(billNumberID), "0", DateTime.Now.ToString());
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql);
            }
            else
            {
                strSql = string.Format(@"insert into PromotionEtype(PromotionBillNumberID,etypeid,num,inUserID) values('{0}','{1}','{2}','{3}')", EscapeSql(billNumberID), EscapeSql(etypeid), "0", DateTime.Now.ToString());
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql);
            }
        }

        /// <summary>
        /// 判断是否存在表 如果存在就返回true 反之则创建
        /// </summary>
        /// <returns></returns>
        public bool CreatePromoBtype(string DBName)
        {
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            string returnResult = "0";
            // sysobjects rows of type U are user tables, so this count is 1 only when
            // RelationBtypeIDInfo already exists.
            string selectTable = @"select count(*) from sysobjects where type='U' and name ='RelationBtypeIDInfo'";
            returnResult = SQLDBManger.getDbHelper(DBName).GetFirstCell(selectTable).ToString();
            // Any other count creates the table with four nullable varchar(50) columns. The create
            // result is ignored, and the method returns true in both branches.
            if (!returnResult.Equals("1"))
            {
                strSql = new System.Text.StringBuilder();
                strSql.Append(@"create table RelationBtypeIDInfo(");
                strSql.Append(@"id varchar(50) NULL,");
                strSql.Append(@"BillID varchar(50) NULL,");
                strSql.Append(@"RelaBtypeID varchar(50) NULL,");
                strSql.Append(@"InUserID varchar(50) NULL");
                strSql.Append(@")");
                int result = SQLDBManger.getDbHelper(DBName).ExecuteSql(strSql.ToString());
                return true;
            }
            return true;
        }

        /// <summary>
        /// 获取促销规则
        /// </summary>
        /// <returns></returns>
        public override System.Data.DataTable GetPromoRule(string ptypeId, string strDateLD, string endDateLD, string strDateCX, string endDateCX, int pageSize, int page, ref int counts, string DBName)
        {
            // Each non-empty argument adds one AND clause. ptypeId and the LD dates filter the
            // promotion product rows (alias b), and the CX dates filter the bill's own period
            // (alias c).
            string whereB = string.Empty;
            if (!string.IsNullOrEmpty(ptypeId))
            {
                whereB += string.Format(" and b.ptypeid='{0}'", EscapeSql(ptypeId));
            }
            if (!string.IsNullOrEmpty(strDateLD))
            {
                whereB += string.Format(" and b.staDate>='{0}'", EscapeSql(strDateLD));
            }
            if (!string.IsNullOrEmpty(endDateLD))
            {
                whereB += string.Format(" and b.endDate<='{0}'", EscapeSql(endDateLD));
            }
            if (!string.IsNullOrEmpty(strDateCX))
            {
                whereB += string.Format(" and c.staDate>='{0}'", EscapeSql(strDateCX));
            }
            if (!string.IsNullOrEmpty(endDateCX))
            {
                whereB += string.Format(" and c.endDate<='{0}'", EscapeSql(endDateCX));
            }
            // page is a row offset: paging skips page rows and then fetches pageSize rows. For
            // example, page 0 with pageSize 20 skips no rows and returns 20.
            string sql = string.Format(@"select c.billstyle ,c.PromotionBillNumberID ,d.BillCode,c.promoState,b.promotionPtypeID,b.num1 , b.num2 ,b.num3,b.num4 , b.teStartDate,b.teEndDate,
b.staDate,b.endDate,b.HySelect,b.NHySelect ,b.MemberDay ,p.fullName ,p.fullID ,sum(bu.rqty) as salesQuantity --已促销数量
 from  PromotionPtype b 
 inner join PType p on b.ptypeid = p.ptypeid
 inner join PromotionBill c on c.PromotionBillNumberID =b.PromotionBillNumberID
 inner join PromotionBtype bt on bt.PromotionBillNumberID = c.PromotionBillNumberID 
 left  join BUYOUTDetail bu on bu.btypeid = bt.btypeid and bu.ptypeid =b.ptypeid and bu.sdate = c.staDate and bu.edate =c.endDate
 inner join billcoderec d on d.id = c.promotionbillnumberid
where 1=1 {0} group by c.billstyle ,c.PromotionBillNumberID ,d.BillCode,c.promoState,b.promotionPtypeID,b.num1 , b.num2 ,b.num3,b.num4 , b.teStartDate,b.teEndDate,
b.staDate,b.endDate,b.HySelect,b.NHySelect ,b.MemberDay ,p.fullName ,p.fullID  order by c.billstyle desc , d.BillCode
offset ({1}) row fetch next ({2}) row only ", whereB, page, pageSize);
            // The total joins only PromotionPtype and PromotionBill with the same filters and no
            // grouping, so it counts promotion product rows rather than the grouped rows of the
            // page query.
            string strCount = string.Format(@"select count(*) from PromotionPtype b join PromotionBill c on c.PromotionBillNumberID =b.PromotionBillNumberID where 1=1 {0}", whereB);
            counts = Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(strCount));
            // In the returned page, salesQuantity sums rqty from BUYOUTDetail rows whose customer,
            // product, start date and end date exactly match the bill. The left join keeps
            // promotions with no sales, and for those the sum is null.
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// 删除促销数据
        /// id 促销ID
        /// </summary>
        /// <returns></returns>
        public override bool DelPrmnotionData(string Id, string DBName)
        {

            // The bill row itself is kept and stamped with today's date as deleteDate, while its
            // product, customer, staff, stock and date rows are deleted. All six statements go to
            // the helper as one batch, and true means it reported a positive count.
            string strSql = string.Format(@"update PromotionBill set deleteDate='{0}'  where PromotionBillNumberID='{1}' ", DateTime.Now.ToString("yyyy-MM-dd"), EscapeSql(Id));
            strSql = strSql + string.Format(@" delete from PromotionPtype where PromotionBillNumberID='{0}' ", EscapeSql(Id));
            strSql = strSql + string.Format(@" delete from PromotionBtype where PromotionBillNumberID='{0}' ", EscapeSql(Id));
            strSql = strSql + string.Format(@" delete from PromotionEtype where PromotionBillNumberID='{0}' ", EscapeSql(Id));
            strSql = strSql + string.Format(@" delete from PromotionStock where PromotionBillNumberID='{0}' ", EscapeSql(Id));
            strSql = strSql + string.Format(@" delete from PromotionDate where PromotionBillNumberID='{0}' ", EscapeSql(Id));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 0;
        }

        /// <summary>
        /// 获取新单号
        /// type:组别
        /// </summary>
        /// <returns></returns>
        public override System.Data.DataTable GetMaxBIllcode(string type, string DBName)
        {
            // Takes the row with the highest id whose code starts with type, so it returns the
            // most recently inserted code rather than the largest code. The result has zero rows
            // or one.
            string str = string.Format(@"select top 1 BillCode from BillCodeRec where BillCode like '{0}%' order by id desc", EscapeSql(type));
            return SQLDBManger.getDbHelper(DBName).Query(str).Tables[0];
        }

        /// <summary>
        /// btypeid is a list of entries separated by ';', each starting with a customer id followed
        /// by a comma, and only the text before the first comma is used. Matching BType rows are
        /// copied into RelationBtypeIDInfo under billNid. Any exception, such as an entry without a
        /// comma, makes the method return false.
        /// </summary>
        public bool GetNoClient(string btypeid, string billNid, string DBName)
        {
            try
            {
                string[] entries = btypeid.Split(';');
                // Starting from where 1=0 matches nothing, so each entry's OR clause adds exactly
                // the customers it names.
                string strSql = @" select btypeid,[fullname],UID from  btype  where 1=0 "; ;
                for (int i = 0; i < entries.Length; i++)
                {
                    string le = entries[i].Substring(0, entries[i].IndexOf(','));
                    // An entry whose id is the text null adds a match on btypeid 0 instead of a
                    // quoted id.
                    if (le.Equals("null"))
                    {
                        strSql += string.Format(@" or  btypeid={0} ", 0);//通知所有客户
                        continue;
                    }
                    if (i == 0)
                    {
                        strSql += string.Format(@" or btypeid=" + "'{0}'", EscapeSql(le));
                    }
                    else
                    {
                        strSql += string.Format(@" or btypeid=" + "'{0}'", EscapeSql(le));
                    }
                }
                System.Data.DataTable dtIDorName = SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
                string strBatch = string.Empty;
                for (int i = 0; i < dtIDorName.Rows.Count; i++)
                {
                    // Columns are filled in a different order from the format arguments: id gets
                    // UID, BillID gets billNid, RelaBtypeID gets btypeid and InUserID gets
                    // fullname.
                    strBatch = strBatch + string.Format(@" INSERT INTO [RelationBtypeIDInfo]([id],[BillID],[RelaBtypeID] ,[InUserID])
     values('{3}','{0}','{1}','{2}') ", EscapeSql(billNid), EscapeSql(dtIDorName.Rows[i]["btypeid"].ToString()), EscapeSql(dtIDorName.Rows[i]["fullname"].ToString()), EscapeSql(dtIDorName.Rows[i]["UID"].ToString()));
                }
                // All inserts are sent as one batch. When no customer matched, the batch text is
                // empty, and the method returns true only for a positive reported count.
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strBatch) > 0;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// 获取促通知客户
        /// strWhere查询条件（关联业务通知客户表的单号id）
        /// pagesize 每页显示行数
        /// page 当前页
        /// </summary>
        /// <returns></returns>
        public override System.Data.DataTable GetPromoBtype(string btypeid, string billNid, int pagesize, int page, ref int count, string DBName)
        {
            // The relation table must exist before GetNoClient inserts into it and before the page
            // query reads it; the returned flag is not used.
            bool result = CreatePromoBtype(DBName);
            if (!string.IsNullOrEmpty(btypeid))
            {
                // A non-empty btypeid first records those customers for billNid. If that fails,
                // the caller gets an empty table and count is left unchanged.
                if (!GetNoClient(btypeid, billNid, DBName))
                {
                    return new DataTable();
                }
            }
            // Pages by row number: rows numbered above page and up to page+pagesize. For
            // example, page 0 with pagesize 10 gives rows 1 to 10.
            string strSql = string.Format(@"select  billNumberID,UID,btypeid,num,sortNum,rangepri, subType,assess,huosun,assessMust,toandgive,inUserID,BillIDOld ,Fullname,fullID,fullNumber,AreaPs  from ( 
                select row_number() over (order by a.SortID desc termtodate)
                as rowID,a.BillID as BillNumberID,a.rangepri,a.SortID as SortNum, subType,assess,huosun,assessMust,toandgive,inUserID,BillIDOld , b.BTypeID,b.Num,c.UID as UID, c.FullName,c.fullID,c.fullNumber ,c.AreaPs 
        		from  RelationBtypeIDInfo a
                inner join PromotionBtype b on a.BillID=b.PromotionBillNumberID  and a.RelaBtypeID=b.BTypeID
                inner join BType c on b.BTypeID=c.BTypeID where a.BillID='{2}'
            ) as t where rowID>{0} and rowID<={1} order by SortNum ", page, (page + pagesize), EscapeSql(billNid));
            // The total counts the relation rows for the bill without the PromotionBtype and BType
            // joins the page query uses.
            string strCount = string.Format(@"select count(*) from RelationBtypeIDInfo where BillID='{0}'", EscapeSql(billNid));
            count = Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(strCount));
            return SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }


        /// <summary>
        /// 删除促销客户数据
        /// btypeid 促销客户BtypeID
        /// billnumberId 促销单号ID
        /// </summary>
        /// <returns></returns>
        public override bool DelPromoBtypeByID(string btypeid, string billnumberId, string DBName)
        {
            // Only PromotionBtype rows are removed; RelationBtypeIDInfo rows for the same customer
            // and bill stay in place.
            string strSql = string.Format(@"delete from  PromotionBtype  where BTypeID='{0}' and PromotionBillNumberID='{1}'", EscapeSql(btypeid), EscapeSql(billnumberId));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 0;
        }

        /// <summary>
        /// 判断是否存在表 如果存在就返回true 反之则创建
        /// </summary>
        /// <returns></returns>
        public bool CreatPromoStock(string DBName)
        {
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            string returnResult = "0";
            // Uses the same existence check as CreatePromoBtype, here for RelationStockIDInfo. The
            // created table adds a nullable bit column StockType after its four varchar(50)
            // columns, the create runs through ExcueNoQuery, and the method returns true either
            // way.
            string selectTable = @"select count(*) from sysobjects where type='U' and name ='RelationStockIDInfo'";
            returnResult = SQLDBManger.getDbHelper(DBName).GetFirstCell(selectTable).ToString();
            if (!returnResult.Equals("1"))
            {
                strSql = new System.Text.StringBuilder();
                strSql.Append(@"create table RelationStockIDInfo(");
                strSql.Append(@"id varchar(50) NULL,");
                strSql.Append(@"BillID varchar(50) NULL,");
                strSql.Append(@"RelaStockID varchar(50) NULL,");
                strSql.Append(@"InUserID varchar(50) NULL");
                strSql.Append(@",StockType bit NULL)");
                int result = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
                return true;
            }
            return true;
        }
    }
}
