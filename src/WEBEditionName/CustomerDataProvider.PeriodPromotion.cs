/*
 * Reads and writes promotion bills for the database picked by DBName, building every statement as
 * a string through string.Format or concatenation and running it with
 * SQLDBManger.getDbHelper(DBName). ImportPeriodPromotionData turns rows of ic_promotion_list_qp
 * into ic_promotion_bill rows. For each bill it writes one row in each of ic_promotion_detail_qp,
 * ic_promotion_ptype, ic_promotion_btype, ic_promotion_stock and ic_promotion_etype, each tied to
 * the bill by ParentID. GetPromoRule and GetPromoBtype page their results with ROW_NUMBER and run
 * a separate COUNT query for the total. The two Create methods issue CREATE TABLE batches only
 * when OBJECT_ID finds no table. The delete methods remove a bill's child rows by ParentID.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using DBUtility.DBManager;

namespace DBUtility.WEBEditionName
{
    public partial class CustomerDataProvider : BaseWEBEditionName
    {
        /// <summary>
        /// Returns every gate_weekruleversion row, highest ID first, as the first table of the
        /// query result.
        /// </summary>
        public override System.Data.DataTable GetAttendanceSetting(string DBName)
        {
            string sqlStr = @"SELECT * FROM gate_weekruleversion ORDER BY ID DESC";
            return SQLDBManger.getDbHelper(DBName).Query(sqlStr).Tables[0];
        }

        /// <summary>
        /// Creates one bill per source row, then its child rows. Returns true whenever the source
        /// query found at least one row, whatever the inserts report, and false when it found none.
        /// </summary>
        public override bool ImportPeriodPromotionData(string billCode, string staDate, string endDate1, string btypeids, string LoginId, string DBName)
        {
            // Keeps source rows whose enddate is on or after endDate1 and whose startdate is on or
            // after staDate.
            string strSql = string.Format(@"SELECT * FROM ic_promotion_list_qp WHERE enddate>='{0}' AND startdate>='{1}'", EscapeSqlValue(endDate1), EscapeSqlValue(staDate));
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
            String strBillInsert = "";
            string startDate = string.Empty;
            string endDate = string.Empty;
            string proType = string.Empty;
            string priceType = string.Empty;
            string necessary = string.Empty;
            string prompricemode = string.Empty;
            string billNumberID = string.Empty;
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Each source row gets its own bill code and id. billNumberID becomes the
                    // ParentID of every child row written in this pass.
                    billCode = GetNewBillCode(DBName);
                    billNumberID = GenerateId();
                    // Both dates are parsed with Convert.ToDateTime and rewritten as "yyyy-MM-dd
                    // HH:mm:ss". An empty or unparsable value throws, which stops the loop with
                    // bills already written for earlier rows.
                    startDate = Convert.ToDateTime(dt.Rows[i]["startdate"].ToString()).ToString("yyyy-MM-dd HH:mm:ss");
                    endDate = Convert.ToDateTime(dt.Rows[i]["enddate"].ToString()).ToString("yyyy-MM-dd HH:mm:ss");
                    proType = "period";
                    necessary = "sure";
                    priceType = dt.Rows[i]["id"].ToString();
                    // promotionmode is "sure", then the source id, then the EType column read as a
                    // date in yyMMdd. For example, id "12" gives "sure12" followed by six date
                    // digits. priceType feeds only this value; the PriceType column below gets
                    // "0".
                    prompricemode = necessary + priceType + Convert.ToDateTime(dt.Rows[i]["EType"].ToString()).ToString("yyMMdd");
                    strBillInsert = @"INSERT INTO ic_promotion_bill(id,Number,promotionmode,UserID,PromotionDate,StartDate,EndDate,isFilterEmp,promotiontype,PriceType,isFilterVIP,
isCreatedReceipt,creator,createtime)VALUES('{0}','{1}','{2}','{3}','{4}','{5}','{6}',{7},'{8}','{9}',{10},{11},'{12}','{13}')";
                    // Placeholders in order: {7}=7 isFilterEmp, {8}="period", {9}="0" PriceType,
                    // {10}="0" isFilterVIP, {11}=1 isCreatedReceipt, {12}="admin" creator,
                    // {13}=current time. PromotionDate is the culture's short date with "/" turned
                    // into "-". Only the text before the first comma of the bill code is stored,
                    // and an empty code is stored as empty.
                    strBillInsert = string.Format(strBillInsert, billNumberID, billCode.Split(',')[0], prompricemode, EscapeSqlValue(LoginId), DateTime.Now.ToShortDateString().Replace("/", "-"), startDate,
                        endDate, 7, proType, "0", "0", 1, "admin", DateTime.Now);
                    // The detail row goes in the same batch as the bill, so one call writes both.
                    // Its other columns take the table defaults, such as ExCondtion '=' and
                    // ExRuleFormula 5 in the layout CreatPromoStock creates.
                    strBillInsert = strBillInsert + " INSERT INTO ic_promotion_detail_qp(ParentID,createtime)VALUES ('" + billNumberID + "','" + DateTime.Now.ToString() + "')";
                    int mainIsUpdate = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strBillInsert);
                    // Source columns map to the child tables this way: pkntypeid to product,
                    // maintainbname to ic_promotion_btype, maintaintypeid to stock, sendto to
                    // ic_promotion_etype.
                    string ptype = dt.Rows[i]["pkntypeid"].ToString();
                    string price = dt.Rows[i]["price"].ToString();
                    string btype = dt.Rows[i]["maintainbname"].ToString();
                    string ktype = dt.Rows[i]["maintaintypeid"].ToString();
                    string etype = dt.Rows[i]["sendto"].ToString();
                    // The four child rows are written only when the bill batch reports a positive
                    // count. Their own counts are not checked.
                    if (mainIsUpdate > 0)
                    {
                        int int1 = InsertPromotionPtype(billNumberID, ptype, price, DBName);
                        int int2 = InsertPromotionBtype(billNumberID, btype, DBName);
                        int int3 = InsertPromotionStock(billNumberID, ktype, DBName);
                        int int4 = InsertPromotionEtype(billNumberID, etype, DBName);
                    }
                }
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Builds a code "CXD-" plus six yyMMdd digits plus a four-digit sequence, based on the
        /// highest Number that GetMaxBIllcode finds containing "新建".
        /// </summary>
        private string GetNewBillCode(string DBName)
        {
            string result = string.Empty;
            DataTable dc = GetMaxBIllcode("新建", DBName);
            // With a non-empty stored Number, its first four characters are dropped. With none,
            // today plus "0000" is used. Substring throws if the stored value has fewer than four
            // characters.
            string temp = dc.Rows.Count > 0 && dc.Rows[0][0].ToString() != "" ? dc.Rows[0][0].ToString().Substring(4) : DateTime.Now.ToString("yyMMdd") + "0000";
            string newBillCode = temp;
            string codeNumber = string.Empty;
            // The first six characters are read as the date part and the rest are parsed as an
            // int. A non-digit remainder makes int.Parse throw.
            if (newBillCode != "新建")
            {
                string prefix = newBillCode.Substring(0, 6);
                int subNumber = int.Parse(newBillCode.Substring(6));
                // Same day: the sequence goes up by one, so today + "0012" gives today + "0013". A
                // different day restarts at "0001". After 9999, "D4" still prints all five digits.
                if (prefix == DateTime.Now.ToString("yyMMdd"))
                {
                    subNumber = subNumber + 1;
                    codeNumber = prefix + subNumber.ToString("D4");
                }
                else
                {
                    codeNumber = DateTime.Now.ToString("yyMMdd") + "0001";
                }
            }
            // The "CXD-" code is returned only when the query returned a row. With an empty table
            // the method returns an empty string, even though codeNumber was computed.
            if (dc.Rows.Count > 0)
            {
                result = "CXD-" + codeNumber;
            }

            return result;
        }

        /// <summary>
        /// Copies pkntype and packunit from the ptype row whose typeid matches. An unknown typeid
        /// leaves both empty. The row is marked isFilter=1, which is the flag GetPromoRule's
        /// product filter looks for. Returns the helper's count for the insert.
        /// </summary>
        public int InsertPromotionPtype(String billNumberID, String ptypeid, string price, string DBName)
        {
            string strSql = "SELECT * FROM ptype WHERE typeid='" + EscapeSqlValue(ptypeid) + "'";
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
            string pkntype = string.Empty;
            string packunit = string.Empty;
            if (dt.Rows.Count > 0)
            {
                pkntype = dt.Rows[0]["pkntype"].ToString();
                packunit = dt.Rows[0]["packunit"].ToString();
            }
            string sqlstr = @"INSERT INTO ic_promotion_ptype
                                             (ParentID, price,pkntype,packunit,pkqty,pkntypeid,isFilter,createtime)
values
 ('{0}','{1}','{2}','{3}','{4}','{5}',{6},'{7}')";
            sqlstr = string.Format(sqlstr, billNumberID, EscapeSqlValue(price), pkntype, packunit, "", EscapeSqlValue(ptypeid), 1, DateTime.Now.ToString());
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlstr);
        }

        /// <summary>
        /// An empty value or "0" stores a row with no btypeid, so the column takes its default. Any
        /// other value is stored as btypeid. Both branches write isFilter 0 (the char '0' formats
        /// as 0) and a createtime in the current culture's format.
        /// </summary>
        public int InsertPromotionBtype(String billNumberID, String btypeid, string DBName)
        {
            string sqlstr = string.Empty;
            if (string.IsNullOrEmpty(btypeid) || btypeid.Equals("0"))
            {
                sqlstr = string.Format(@"INSERT INTO ic_promotion_btype (ParentID, isFilter, createtime) values('{0}',{1},'{2}')", billNumberID, '0', DateTime.Now.ToString());
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlstr);
            }
            else
            {
                sqlstr = @"INSERT INTO ic_promotion_btype (ParentID, btypeid, isFilter, createtime) values('{0}','{1}',{2},'{3}')";
                sqlstr = string.Format(sqlstr, billNumberID, EscapeSqlValue(btypeid), '0', DateTime.Now.ToString());
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlstr);
            }
        }

        /// <summary>
        /// An empty value or "全部" stores a stock row without ktypeid. Any other value is stored as
        /// ktypeid. isFilter is 0 in both branches.
        /// </summary>
        public int InsertPromotionStock(String billNumberID, String ktypeid, string DBName)
        {
            string sqlstr = string.Empty;
            if (string.IsNullOrEmpty(ktypeid) || ktypeid.Equals("全部"))
            {
                sqlstr = @"INSERT INTO ic_promotion_stock
                                             (ParentID,isFilter,createtime)
values ('{0}',{1},'{2}')";
                sqlstr = string.Format(sqlstr, billNumberID, '0', DateTime.Now.ToString());
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlstr);
            }
            else
            {
                sqlstr = @"INSERT INTO ic_promotion_stock
                                             (ParentID,ktypeid,isFilter,createtime)
values ('{0}','{1}',{2},'{3}')";
                sqlstr = string.Format(sqlstr, billNumberID, EscapeSqlValue(ktypeid), '0', DateTime.Now.ToString());
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlstr);
            }
        }

        /// <summary>
        /// Same pattern as the stock insert. An empty value or "全部" leaves etypeid out; anything
        /// else is stored as etypeid.
        /// </summary>
        public int InsertPromotionEtype(String billNumberID, String etypeid, string DBName)
        {
            string sqlstr = string.Empty;
            if (string.IsNullOrEmpty(etypeid) || etypeid.Equals("全部"))
            {
                sqlstr = @"INSERT INTO ic_promotion_etype
                                             (ParentID,isFilter,createtime)
values ('{0}',{1},'{2}')";
                sqlstr = string.Format(sqlstr, billNumberID, '0', DateTime.Now.ToString());
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlstr);
            }
            else
            {
                sqlstr = @"INSERT INTO ic_promotion_etype (ParentID ,etypeid,isFilter,createtime)
values ('{0}','{1}',{2},'{3}')";
                sqlstr = string.Format(sqlstr, billNumberID, EscapeSqlValue(etypeid), '0', DateTime.Now.ToString());
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlstr);
            }
        }

        /// <summary>
        /// Only the existence of ic_promotion_btype is checked. When the cell text is empty, all
        /// the tables below are created in one ExecuteSql batch. Returns true in both paths and
        /// ignores the batch result.
        /// </summary>
        public bool CreatePromoBtype(string DBName)
        {
            StringBuilder sb = new StringBuilder();

            string tname = "0";
            string strSql = "SELECT OBJECT_ID('ic_promotion_btype')";
            tname = SQLDBManger.getDbHelper(DBName).GetFirstCell(strSql).ToString();

            if (string.IsNullOrEmpty(tname))
            {
                sb = new StringBuilder();
                sb.Append(@"create table ic_promotion_btype(FID int identity,
                          id char(36) default newid()  null,--链接用的ID 
                          code varchar(50)  null ,--商户编码 
                          name varchar(50) null,--真实姓名
                          effectivedate datetime default 1900/1/1 
                          null ,--有效日期
                          interiorrating varchar(50)  null,--等级 
                          creditquota int default 0  null ,--信用额度
                          ParentID char(36)  null ,--主表ID
                          itemevaluate char(36)  null ,--分店评价 
                          Typeattribute varchar(50) default '0'  null,
                          isFilter int  default 1 null,
                          btypeid char(36) null,
                          createtime datetime default getdate()) ");
                sb.Append(@"create table ic_promotion_ptype
                          (FID int identity,
                          id char(36) default newid()  null,
                          ParentID char(36) null ,--主表ID
                          price decimal(15, 4) default 0 null ,--价格 
                          pkntype varchar(20) null ,--填写象素单位 
                          packunit varchar(20) null ,--填写大单位
                          pkqty decimal(12, 2) null ,--填写比例 
                          brand char(36) null ,--填写品牌
                          isFilter int default 1 null ,--是否过滤
                          pkntypeid varchar(20) null,
                          createtime datetime default getdate())  ");
                sb.Append(@"create table ic_promotion_etype (FID int identity,
                          id char(36) default newid()  null,
                          ParentID char(36) null ,--栏目ID 
                          etypeid char(36) null,
                          isFilter int default 1 null ,--是否过滤 
                          createtime datetime default getdate())");
                // Seeds ic_promotion_btype with one row per t_customer row. ParentID and btypeid
                // are '' and isFilter is 1, so no seeded row belongs to a bill until one is
                // linked.
                sb.Append(@"insert into ic_promotion_btype(id,code,name,effectivedate,interiorrating,
                         creditquota,ParentID,itemevaluate,Typeattribute,isFilter,btypeid)
select id,code,name,effectivedate,
          interiorrating,creditquota,'' as ParentID,itemevaluate,
          Typeattribute, 1 as isFilter,'' as btypeid
          from t_customer ");
                // This creates ic_promotion_detail_qw. ImportPeriodPromotionData and
                // DelPrmnotionData use ic_promotion_detail_qp, which is created by
                // CreatPromoStock.
                sb.Append(@"create table ic_promotion_stock (FID int identity, id char(36) default newid()  
                          null, ParentID char(36) null ,--栏目ID 
                          createtime datetime default getdate(),
                          ktypeid char(36) null,
                          isFilter int default 1 null )");
                sb.Append(@"create table ic_promotion_detail_qw (FID int identity, 
                          id  char(36) NULL DEFAULT(newid()),--
                           ParentID char(36) null,--栏目ID
ExCondtion char(36) default '=' null ,--整单对比 
ExRuleFormula int default 5 null,--比较计算公式
ExEProperty varchar(50) null,--对比条件属性
ExPriceLType varchar(20) null,--售价方式-算术
ExPriceLCoefficient decimal (10,2) default(1) null,--统计系数
TLGCondition char(36) default '=' null,--合计对比
TLGRuleFormula int default 5 null ,--比较计算公式
TLGEProperty varchar(50) null,--对比条件属性
TLGPriceLType varchar(20) null,--售价方式-算术
TLGPriceLCoefficient decimal (10,2) default(1) null ,--统计系数
ChkScope int default 0  null,
ChkPtype int default 0 null)");
                int result = SQLDBManger.getDbHelper(DBName).ExecuteSql(sb.ToString());
                return true;
            }
            return true;
        }

        /// <summary>
        /// Each non-empty filter appends an AND clause to one WHERE fragment, which is shared by
        /// the page query and the count query. The ptype filter keeps bills that have an isFilter=1
        /// product row with that pkntypeid. The date filters compare the first ten characters of
        /// the column, as text, against the given value. strDateLD and strDateCX both set a lower
        /// bound on StartDate.
        /// </summary>
        public override System.Data.DataTable GetPromoRule(string ptypeId, string strDateLD, string endDateLD, string strDateCX, string endDateCX, int pageSize, int page, ref int counts, string DBName)
        {
            string strDateLAndD = "";
            if (!string.IsNullOrEmpty(ptypeId))
            {
                strDateLAndD += string.Format(@" and Listcate.id IN (SELECT ParentID FROM ic_promotion_ptype WHERE isFilter=1 AND pkntypeid='{0}') ", EscapeSqlValue(ptypeId));
            }

            if (!string.IsNullOrEmpty(strDateLD))
            {
                strDateLAndD += string.Format(" and (LEFT(Listcate.startdate,10)>='{0}') ", EscapeSqlValue(strDateLD));
            }
            if (!string.IsNullOrEmpty(endDateLD))
            {
                strDateLAndD += string.Format("  and (LEFT(Listcate.startdate,10)<='{0}') ", EscapeSqlValue(endDateLD));
            }
            if (!string.IsNullOrEmpty(strDateCX))
            {
                strDateLAndD += string.Format(" and (LEFT(Listcate.StartDate,10)>='{0}') ", EscapeSqlValue(strDateCX));
            }
            if (!string.IsNullOrEmpty(endDateCX))
            {
                strDateLAndD += string.Format(" and (LEFT(Listcate.EndDate,10)<='{0}') ", EscapeSqlValue(endDateCX));
            }

            // page is a row offset, not a page number. page=20 with pageSize=10 returns RowNumber
            // 21 through 30. Rows are numbered by creator descending. TabRecord adds the full
            // Total to every returned row.
            string strSql = string.Format(@"WITH TabList AS 
(SELECT listcate.id,listcate.Number,listcate.PromotionDate,listcate.checker,listcate.isAudit,
listcate.AuditDate,listcate.UserID,listcate.StartDate,
listcate.EndDate,listcate.PriceType,listcate.promotionmode,listcate.info,listcate.creator,listcate.remark,
ROW_NUMBER() OVER (ORDER BY listcate.creator desc) AS RowNumber 	FROM ic_promotion_bill AS listcate WHERE 1>0 {0}),  TabRecord AS (SELECT COUNT(*) as Total FROM TabList) 
SELECT *
 FROM TabList p,TabRecord where RowNumber between {1} and {2} ", strDateLAndD, (page + 1), (page + pageSize));
            string sqlCount = string.Format(@"WITH TabList AS 
(SELECT listcate.id,listcate.Number,listcate.PromotionDate,listcate.checker,listcate.isAudit,
listcate.AuditDate,listcate.UserID,listcate.StartDate,
listcate.EndDate,listcate.PriceType,listcate.promotionmode,listcate.info,listcate.creator,listcate.remark,
ROW_NUMBER() OVER (ORDER BY listcate.creator Desc) AS RowNumber 	FROM ic_promotion_bill AS listcate WHERE 1>0 {0}) SELECT COUNT(*) as Total FROM TabList ", strDateLAndD);

            // The total is read separately. The (int) cast relies on the helper returning COUNT(*)
            // as a boxed int.
            counts = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(sqlCount);
            return SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }

        /// <summary>
        /// Marks the bill with today's DeleteDate and keeps the bill row. It removes all five kinds
        /// of child rows for that bill in one batch. Returns true when the helper reports a
        /// positive count for the batch.
        /// </summary>
        public override bool DelPrmnotionData(string Id, string DBName)
        {
            string strSql = "UPDATE ic_promotion_bill SET DeleteDate='" + DateTime.Now.ToString("yyyy-MM-dd") + "' WHERE id='" + EscapeSqlValue(Id) + "';";
            strSql = strSql + " DELETE FROM ic_promotion_btype WHERE ParentID='" + EscapeSqlValue(Id) + "';";
            strSql = strSql + " DELETE FROM ic_promotion_ptype WHERE ParentID='" + EscapeSqlValue(Id) + "';";
            strSql = strSql + " DELETE FROM ic_promotion_stock WHERE ParentID='" + EscapeSqlValue(Id) + "';";
            strSql = strSql + " DELETE FROM ic_promotion_etype WHERE ParentID='" + EscapeSqlValue(Id) + "';";
            strSql = strSql + " DELETE FROM ic_promotion_detail_qp WHERE ParentID='" + EscapeSqlValue(Id) + "';";
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 0;
        }

        /// <summary>
        /// Returns at most one Number containing type anywhere in it, skipping values that start
        /// with "SYTEMP", highest first by text order. Text order matches numeric order only while
        /// prefixes match and sequences stay four digits. NOLOCK lets this read rows that are not
        /// yet committed.
        /// </summary>
        public override System.Data.DataTable GetMaxBIllcode(string type, string DBName)
        {
            string strSql = @"SELECT top 1 Number FROM ic_promotion_bill (NOLOCK) WHERE Number LIKE '%" + EscapeSqlValue(type) + "%' AND LEFT(Number,6)<>'SYTEMP' ORDER BY Number DESC";
            return SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }

        /// <summary>
        /// Each ';'-separated entry of btypeid contributes the text before its first comma. An
        /// entry with no comma makes Substring throw; that, like any other exception here, is
        /// caught and returns false.
        /// </summary>
        public bool GetNoClient(string btypeid, string billNid, string DBName)
        {
            try
            {
                string[] id = btypeid.Split(';');
                string sqlstr1 = @"SELECT ";
                sqlstr1 = sqlstr1 + @"(-1) isfilter,-1 parentid,'' id,
                                    '3' as classid,'0' as isleaf,'无客户家数' as Name,
                                    '' number,'99' layer,'(-1)' parentcode,'-1' as tipsort,
                                    '无客户家数' py,'wukehujiashu' namepy,'' as code,
                                    '0' IsContainsSelf ";
                // Each entry adds one more tipsort column to the single SELECT. "全部" adds 0, and
                // other values are added quoted. For example, "全部,a;x1,b" appends ", 0 as tipsort"
                // and then ", 'x1' tipsort".
                for (var i = 0; i < id.Length; i++)
                {
                    string temp = id[i].Substring(0, id[i].IndexOf(","));
                    if (temp.Equals("全部"))
                    {
                        sqlstr1 = sqlstr1 + string.Format(@", 0 as tipsort", 0);
                    }
                    else
                    {
                        if (i == 0)
                        {
                            sqlstr1 = sqlstr1 + string.Format(@", '{0}' as tipsort", EscapeSqlValue(temp));
                        }
                        else
                        {
                            sqlstr1 = sqlstr1 + string.Format(@", '{0}' tipsort", EscapeSqlValue(temp));
                        }
                    }
                }
                // The SELECT has no FROM, so it yields exactly one row. That means exactly one
                // ic_promotion_btype row is inserted for billNid, with empty id and code, the
                // fixed name, and isFilter -1.
                DataTable asd = SQLDBManger.getDbHelper(DBName).Query(sqlstr1).Tables[0];

                string sqlstrNew = string.Empty;
                for (int i = 0; i < asd.Rows.Count; i++)
                {
                    sqlstrNew = sqlstrNew + string.Format(@"INSERT INTO ic_promotion_btype (ParentID ,btypeid,code,name,isFilter)
values ('{0}','{1}','{2}','{3}',(-1))", EscapeSqlValue(billNid), asd.Rows[i]["id"], asd.Rows[i]["code"], asd.Rows[i]["Name"]);
                }

                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlstrNew) > 0;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Makes sure the tables exist first. When btypeid is given, it first adds GetNoClient's
        /// row. If that fails, it returns an empty table and leaves count unchanged.
        /// </summary>
        public override System.Data.DataTable GetPromoBtype(string btypeid, string billNid, int pagesize, int page, ref int count, string DBName)
        {
            bool IstpNew = CreatePromoBtype(DBName);
            if (!string.IsNullOrEmpty(btypeid))
            {
                bool IfNocus = GetNoClient(btypeid, billNid, DBName);
                if (IfNocus == false)
                {
                    return new DataTable();
                }
            }

            string strSql = @"WITH TabList AS ";
            // Rows of one bill are numbered by createtime, which defaults to the insert time for
            // rows that do not set it. {0} and {1} are the same row-offset range as in
            // GetPromoRule, and {2} is the bill id.
            strSql += "(SELECT Listcate.*, row_number() OVER (ORDER BY Listcate.createtime) AS RowNumber FROM ic_promotion_btype AS Listcate ";
            strSql += "WHERE ParentID='{2}') ";
            strSql += @", TabRecord AS ";
            strSql += "(SELECT COUNT(*) as Total FROM TabList) ";
            strSql += @"SELECT * FROM TabList p,TabRecord where RowNumber between {0} and {1}";

            strSql = string.Format(strSql, (page + 1), (page + pagesize), EscapeSqlValue(billNid));

            string sqlCount = @"WITH TabList AS ";
            sqlCount += "(SELECT Listcate.*, row_number() OVER (ORDER BY Listcate.createtime) AS RowNumber FROM ic_promotion_btype AS Listcate  ";
            sqlCount += string.Format("WHERE ParentID='{0}') ", EscapeSqlValue(billNid));
            sqlCount += @"SELECT COUNT(*) as Total FROM TabList ";

            // The count query repeats the same CTE without the range, so count covers all of the
            // bill's rows.
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(sqlCount);
            return SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }

        /// <summary>
        /// Deletes only rows matching both the bill and the btypeid text. Rows stored with no
        /// btypeid by InsertPromotionBtype match no value. Returns true when the helper reports a
        /// positive count.
        /// </summary>
        public override bool DelPromoBtypeByID(string btypeid, string billnumberId, string DBName)
        {
            string sqlWhere = " WHERE ParentID='" + EscapeSqlValue(billnumberId) + "' and btypeid ='" + EscapeSqlValue(btypeid) + "'";
            string strDetele = "DELETE FROM ic_promotion_btype " + sqlWhere + ";";
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strDetele) > 0;
        }

        /// <summary>
        /// Checks only for ic_promotion_stock. When it is missing, creates the pnprice, ptype,
        /// etype, gift, stock and detail_qp tables in one batch. Returns true whether or not
        /// anything was created.
        /// </summary>
        public bool CreatPromoStock(string DBName)
        {
            StringBuilder sb = new StringBuilder();
            string tname = "0";
            string strSql = "SELECT OBJECT_ID('ic_promotion_stock')";
            tname = SQLDBManger.getDbHelper(DBName).GetFirstCell(strSql).ToString();

            if (string.IsNullOrEmpty(tname))
            {
                sb = new StringBuilder();
                sb.Append(@"create table ic_promotion_pnprice ( id char(36) default newid() null,--链接用的ID
                          ParentID char(36) null,--栏目ID 
                          FID int identity,
                          ProInput char(36) null,--填写时间框 
                          MarketPrice decimal(10, 2) default 0 null ,--市场价 
                          CalPrice decimal(10, 2) default 0 null ,--折前价 
                          CalRatePrice decimal(10, 2) default 0 null ,--最低售价 
                          BigPrice decimal(10, 2) default 0 null ,--大单位价 
                          InputQty decimal(10, 2) default 0 null ,--促销数量 
                          Minus int default 0 null ,--按规则递增
                          StepNum int default 0 null ,--递增标记 
                          STOCKID char(36) null,
                          PriceType char(36) null,
                          Disrate decimal(10, 2) default 0 null ,--直接折扣 
                          ReductionPrice decimal(10, 2) default 0 null,--直接减价 
                          createtime datetime default getdate(),
                          DIYPrice1 decimal (10, 2) default 0 null ,--自定义价1
                          DIYPrice2 decimal (10, 2) default 0 null ,--自定义价2    
                          DIYPrice3 decimal (10, 2) default 0 null, --自定义价3 
                          DIYPrice4 decimal (10, 2) default 0 null ,--自定义价4
                          DIYPrice5 decimal (10, 2) default 0 null ,--自定义价5
                          DIYPrice6 decimal (10, 2) default 0 null ,--自定义价6 
                          DIYPrice7 decimal (10, 2) default 0 null --自定义价7
                          )")
                        .Append(@"create table ic_promotion_ptype
                          (FID int identity,
                          id char(36) default newid()  null,
                          ParentID char(36) null ,--主表ID
                          price decimal(15, 4) default 0 null ,--价格 
                          pkntype varchar(20) null ,--填写象素单位 
                          packunit varchar(20) null ,--填写大单位
                          pkqty decimal(12, 2) null ,--填写比例 
                          brand char(36) null ,--填写品牌
                          isFilter int default 1 null ,--是否过滤
                          pkntypeid varchar(20) null,
                          createtime datetime default getdate())  ")
               .Append(@"create table ic_promotion_etype (FID int identity,
                          id char(36) default newid()  null,
                          ParentID char(36) null ,--栏目ID 
                          etypeid char(36) null,
                          isFilter int default 1 null ,--是否过滤 
                          createtime datetime default getdate())")
                .Append(@"create table ic_promotion_gift ( FID int identity,
                          id  char(36) NULL DEFAULT(newid()), 
                          ParentID char(36) null ,--栏目ID 
                          price decimal(15, 4) default 0 null ,--价格 
                          pkntype varchar(20) null ,--填写象素单位 
                          packunit varchar(20) null ,--填写大单位 
                          pkqty decimal(12, 2) null ,--填写比例 
                          pktypeid char(36) null,--填写品牌
                          isFilter int default 1 null ,--是否过滤 
                          createtime datetime default getdate())");
                sb.Append(@"create table ic_promotion_stock (FID int identity, id char(36) default newid()  
                          null, ParentID char(36) null ,--栏目ID 
                          createtime datetime default getdate(),
                          ktypeid char(36) null,
                          isFilter int default 1 null )");
                // This is the detail table that ImportPeriodPromotionData fills with only ParentID
                // and createtime. Every other column of those rows comes from the defaults
                // declared here, for example IsSpecific '1,0' and isAssign '0,0'.
                sb.Append(@"create table ic_promotion_detail_qp (FID int identity, 
                          id  char(36) NULL DEFAULT(newid()),--
                           ParentID char(36) null,--栏目ID
ExCondtion char(36) default '=' null ,--整单对比 
ExRuleFormula int default 5 null,--比较计算公式
ExEProperty varchar(50) null,--对比条件属性
ExPriceLType varchar(20) null,--售价方式-算术
ExPriceLCoefficient decimal (10,2) default(1) null,--统计系数
TLGCondition char(36) default '=' null,--合计对比
TLGRuleFormula int default 5 null ,--比较计算公式
TLGEProperty varchar(50) null,--对比条件属性
TLGPriceLType varchar(20) null,--售价方式-算术
TLGPriceLCoefficient decimal (10,2) default(1) null ,--统计系数
Integration numeric(10,2) default(0) null,--此金额之上积分
IntegType int default(0) null,--积分方式
IntegPrice numeric(10,2) default(0) null,--每次累计积分
GDis decimal (10,2) default 0 null ,--此金额以上优惠
VQty int default 0 null ,--限购数量
VEType Int default 0 null,--优惠方式
WQty int default 0 null,--再购数量
WDis decimal(15,2) default(0) null,--再购折扣
WMoney decimal(15,2) default(0) null,--再购金额
WCycle Int null,--再购周期
STOCKID varchar(500) null,
PriceType varchar(20) null,
ChkScope int default 0  null,
ChkPtype int default 0 null,
EType int default 0 null,
createtime datetime default getdate(),
IsSpecific varchar(50) default '1,0' null,--是否特价
isAssign varchar(50) default '0,0' null)");
                // Runs through ExcueNoQuery rather than the ExecuteSql used by CreatePromoBtype.
                // The result is not used.
                int result = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());

                return true;
            }
            return true;
        }
    }
}
