/*
 * Stores and reads promotion plan data in SQL Server by building T-SQL text with string.Format and
 * running it through the helper that SQLDBManger.getDbHelper returns for the given database name.
 * Text values pass through SqlText, numbers through SqlNumber and column names through SqlName
 * before they are spliced into SQL. When the list getters get a non-empty price list, they first
 * copy matching LadderPriceRule rows into PromoBtype or PromoEtype. They then page the results by
 * skipping the typeids of earlier pages. Saving or editing a plan ensures the promotion tables
 * exist, appends PromoStock marker rows by stocktype, then updates the plan's LadderPriceRule
 * rows. SavePromoRule_list later sets status 2 and copies the rules into PromoPtype_List.
 */
using System;
using System.Data;
using System.Globalization;
using System.Text;
using DBUtility.DBManager;
using Support;
namespace DBUtility.WEBEditionName
{
    public partial class WebEditionDataAccess : BaseWEBEditionName
    {
        #region 计划登记
        /// <summary>
        /// Copies the bill's LadderPriceRule rows whose price range matches any given price into
        /// PromoBtype, and resets the related produceteam and indentteam rows. Returns true when
        /// nothing matches or the batch affects rows. Returns false on any exception, including the
        /// FormatException that SqlNumber throws for a non-numeric price.
        /// </summary>
        public bool GetPeriodPromotion(string btypeid, string billNid, string DBName)
        {
            try
            {
                // btypeid is a ';'-separated list, and only the part before the first comma of
                // each entry is used: "12.5,x;0" gives the prices 12.5 and 0. An empty entry, such
                // as one after a trailing ';', fails SqlNumber, so the method returns false.
                string[] strArrDbll = btypeid.Split(';');
                string strPriceId = string.Empty;
                for (int dl = 0; dl < strArrDbll.Length; dl++)
                {
                    string btp = strArrDbll[dl].IndexOf(',') > 0 ? strArrDbll[dl].Substring(0, strArrDbll[dl].IndexOf(',')) : strArrDbll[dl];
                    if (btp.Equals("0"))
                    {
                        // A price of "0" selects rules with no price instead of a range test. The
                        // first entry opens the group with " and (" and later ones join with "
                        // or"; the closing parenthesis comes from the query below.
                        strPriceId += string.Format(@"{0} (price is null or price =0)", dl == 0 ? " and (" : " or");
                    }
                    else
                    {
                        if (dl == 0)
                        {
                            strPriceId += string.Format(@" and ({0}" + "  BETWEEN BeginPrice AND endprice", SqlNumber(btp));
                        }
                        else
                        {
                            strPriceId += string.Format(@" or {0}" + "  BETWEEN BeginPrice AND endprice", SqlNumber(btp));
                        }
                    }
                }
                // For "12.5,x;0" the filter becomes "and (12.5 BETWEEN BeginPrice AND endprice or
                // (price is null or price =0))", so a rule must match a price and belong to the
                // bill.
                string chSQL = string.Format(@"select * from  LadderPriceRule WITH (NOLOCK) where 1=1 {0} ) and  billnumberid='{1}'", strPriceId, SqlText(billNid));
                DataTable dtLdPRule = SQLDBManger.getDbHelper(DBName).Query(chSQL).Tables[0];
                // No matching rule is not an error, so the caller goes on to list whatever
                // PromoBtype already holds.
                if (dtLdPRule == null || dtLdPRule.Rows.Count < 1)
                {
                    return true;
                }
                string strInPStock = string.Empty;
                for (int j = 0; j < dtLdPRule.Rows.Count; j++)
                {
                    // All statements for all rules go into one batch. Each rule adds a PromoBtype
                    // row with numberid and billNumberId both set to billNid, its typeid or a new
                    // GUID when empty, procode as btypeid, proname as btypename and both prices
                    // zero. It then zeroes produceteam.leavemoney for the rule's numberid and
                    // resets indentteam for that numberid and procode, with sendquantity set to
                    // limitnum.
                    strInPStock += string.Format("insert into [PromoBtype] (numberid,typeid,btypeid,btypename," +
                     "[billNumberId],datecreated,specialprice,RegularPrice) values('{0}','{1}','{2}','{3}','{0}',getdate(),0,0);" +
                     "update produceteam set leavemoney={4}  where billnumberid='{5}';" +
                     "update indentteam set leavemoney=0,outquantity=0,sendquantity={6}, outbox={8} where billnumberid='{7}' and comcode='{9}';",
                     SqlText(billNid),
                     string.IsNullOrEmpty(dtLdPRule.Rows[j]["typeid"].ToString()) ? Guid.NewGuid().ToString() : SqlText(dtLdPRule.Rows[j]["typeid"].ToString()),
                     SqlText(dtLdPRule.Rows[j]["procode"].ToString()),
                     SqlText(dtLdPRule.Rows[j]["proname"].ToString()),
                     "0",
                     SqlText(dtLdPRule.Rows[j]["numberid"].ToString()),
                     dtLdPRule.Rows[j]["limitnum"],
                     SqlText(dtLdPRule.Rows[j]["numberid"].ToString()),
                     "0",
                     SqlText(dtLdPRule.Rows[j]["procode"].ToString()));
                }
                // Success depends only on the affected-row count that ExcueNoQuery reports for the
                // whole batch.
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strInPStock) > 0;
            }
            catch
            {
                return false;
            }
        }

        #region 促销产品
        /// <summary>
        /// 返回产品列表
        /// </summary>
        public override DataTable GetPromoPtype(string btypeid, string billNid, int pagesize, int page, ref int count, string DBName)
        {
            // The table-creation result is not consulted.
            bool check = CreatePromoPtype(DBName);
            if (!string.IsNullOrEmpty(btypeid))
            {
                // Every call with a non-empty btypeid seeds PromoBtype again before listing. If
                // seeding fails, DataTableHolder.Empty is returned and count keeps the caller's
                // value.
                bool chEp = GetPeriodPromotion(btypeid, billNid, DBName);
                if (!chEp)
                {
                    return DataTableHolder.Empty;
                }
            }
            // Paging skips the typeids of the first pagesize*(page-1) rows, so pages start at 1:
            // pagesize 10 and page 3 skip 20 typeids and return up to 10 rows. frmoney is
            // specialprice minus RegularPrice, and frZhe is that difference as a percent of
            // RegularPrice: 40 against 50 gives -10.00 and -20.00. NULLIF makes frZhe null instead
            // of dividing by a zero RegularPrice. bQuantity sums the positive
            // outquantity-sendquantity per comcode matched on btypeid.
            string strSql = string.Format(@"select top {0} p.*,b.bQuantity from (
select numberid,typeid,BTypeid,BTypeName,convert(decimal(15,2),(RegularPrice)) as RegularPrice,convert(decimal(15,2),specialprice)as specialprice,convert(decimal(15,2),(specialprice-RegularPrice)) as frmoney,
convert(decimal(15,2),(specialprice-RegularPrice)*100.00/NULLIF(RegularPrice,0)) as frZhe,0 as quantity,
'' as remark,'' as brand,BTypeName,'' as unite
from PromoBtype with(nolock) where billnumberid='{2}' and typeid not in(select top ({0}*({1}-1))typeid  from PromoBtype with(nolock) where billnumberid='{2}')) p 
 LEFT OUTER JOIN  (select  sum(outquantity-sendquantity) as bQuantity, comcode FROM indentteam  where billnumberid='{2}' and outquantity-sendquantity>0  group by comcode) b on p.btypeid = b.comcode", pagesize, page, SqlText(billNid));
            string strChs = string.Format(@"select count(1) from PromoBtype with(nolock) where billnumberid='{0}'", SqlText(billNid));
            // count(1) yields a SQL int, so the unboxing cast matches. count is the bill's total,
            // not the page size.
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(strChs);
            return SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }
        /// <summary>
        /// 删除促销產品
        /// </summary>
        public override bool DelPromoPtypeByID(string typeid, string billNumberID, string DBName)
        {
            // Product rows live in PromoBtype, the table GetPromoPtype reads. The method returns
            // true only when a row was removed, so an unknown typeid gives false.
            string strDel = string.Format(@"delete from PromoBtype where typeid='{0}' and billnumberid='{1}'", SqlText(typeid), SqlText(billNumberID));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strDel) > 0;
        }
        /// <summary>
        /// 促销价格全部设置相同价格
        /// </summary>
        public override bool SetPrices(string price, string billNumberID, string DBName)
        {
            // Every product row of the bill gets the same specialprice. A non-numeric price throws
            // FormatException from SqlNumber, which is not caught here.
            string strDel = string.Format(@"update PromoBtype set specialprice ={0} where billnumberid='{1}'", SqlNumber(price), SqlText(billNumberID));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strDel) > 0;
        }
        public override bool SetPromoptype(string typeid, string fieldValue, string fieldName, string fieldValue2, string fieldName2, string billNumberID, string DBName)
        {
            // SqlName brackets the column and throws on an empty name. The value is always written
            // as a quoted string, so SQL Server converts it to the column type.
            string strDel = string.Format(@"update PromoBtype set {1} ='{2}' where typeid='{0}' and billnumberid='{3}'", SqlText(typeid), SqlName(fieldName), SqlText(fieldValue), SqlText(billNumberID));
            if (!string.IsNullOrEmpty(fieldValue2))
            {
                // The second update joins the same batch without a separator, which T-SQL accepts.
                // fieldName2 is checked only when fieldValue2 is non-empty.
                strDel += string.Format(@"update PromoBtype set {1} ='{2}' where typeid='{0}' and billnumberid='{3}'", SqlText(typeid), SqlName(fieldName2), SqlText(fieldValue2), SqlText(billNumberID));
            }
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strDel) > 0;
        }
        #endregion
        //人员方面
        #region 促销人员
        public bool CreatePromoEtype(string DBName)
        {
            StringBuilder strCreate = new StringBuilder();
            string TableCount = "0";
            // A non-zero count of user tables named PromoEtype means the table exists, so nothing
            // is created.
            string strE = "select count(1) from sysobjects where id = object_id('PromoEtype') and OBJECTPROPERTY(id,  'IsUserTable') = 1";
            TableCount = SQLDBManger.getDbHelper(DBName).GetFirstCell(strE).ToString();
            if (!TableCount.Equals("0"))
            {
                return true;
            }
            else
            {
                strCreate = new StringBuilder();
                // typeid is char(36), the length of a GUID string, and billNumberId, which the
                // list queries filter on, is the other NOT NULL column.
                strCreate.Append("CREATE TABLE [PromoEtype] (");
                strCreate.Append(@"
                        [typeid] char (36) COLLATE Chinese_PRC_CI_AS NOT NULL ,
                        [commend] [varchar] (255) COLLATE Chinese_PRC_CI_AS NULL ,");
                strCreate.Append(@"
                        [fname] [varchar] (100) COLLATE Chinese_PRC_CI_AS NULL ,
                        [groupid] [varchar] (50) COLLATE Chinese_PRC_CI_AS NULL ,");
                strCreate.Append(@"
                        [groupname] [varchar] (100) COLLATE Chinese_PRC_CI_AS NULL ,
                        [fid] [varchar] (50) COLLATE Chinese_PRC_CI_AS NULL ,");
                strCreate.Append(@"
                        [depttypeid] [varchar] (50) COLLATE Chinese_PRC_CI_AS NULL ,
                        [depttypename] [varchar] (100) COLLATE Chinese_PRC_CI_AS NULL ,");
                strCreate.Append(@"
                        [purcode] [varchar] (50) COLLATE Chinese_PRC_CI_AS NULL ,
						[billNumberId] [varchar] (50) COLLATE Chinese_PRC_CI_AS NOT NULL ");
                strCreate.Append(@"
                        ) ON [PRIMARY]");

                // The table is created on the first call per database, and true is returned
                // without checking the execution count.
                int Count = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strCreate.ToString());
                return true;
            }
        }

        /// <summary>
        /// Applies the same price filter on LadderPriceRule as GetPeriodPromotion but copies each
        /// match's typeid, fname, purcode and fid into PromoEtype under the bill. It has the same
        /// results: true when no rule matches and false on any exception.
        /// </summary>
        public bool GetNoEmployee(string btypeid, string billNid, string DBName)
        {
            try
            {
                string[] strArrDbll = btypeid.Split(';');
                string strPriceId = string.Empty;
                for (int dl = 0; dl < strArrDbll.Length; dl++)
                {
                    string btp = strArrDbll[dl].IndexOf(',') > 0 ? strArrDbll[dl].Substring(0, strArrDbll[dl].IndexOf(',')) : strArrDbll[dl];
                    if (btp.Equals("0"))
                    {
                        strPriceId += string.Format(@"{0} (price is null or price =0)", dl == 0 ? " and (" : " or");
                    }
                    else
                    {
                        if (dl == 0)
                        {
                            strPriceId += string.Format(@" and ({0}" + "  BETWEEN BeginPrice AND endprice", SqlNumber(btp));
                        }
                        else
                        {
                            strPriceId += string.Format(@" or {0}" + "  BETWEEN BeginPrice AND endprice", SqlNumber(btp));
                        }
                    }
                }
                string chSQL = string.Format(@"select * from  LadderPriceRule WITH (NOLOCK) where 1=1 {0} ) and  billnumberid='{1}'", strPriceId, SqlText(billNid));
                DataTable dtLdPRule = SQLDBManger.getDbHelper(DBName).Query(chSQL).Tables[0];
                if (dtLdPRule == null || dtLdPRule.Rows.Count < 1)
                {
                    return true;
                }
                string strInPStock = string.Empty;
                for (int j = 0; j < dtLdPRule.Rows.Count; j++)
                {
                    // Unlike the product copy, an empty typeid is not replaced by a GUID and is
                    // stored as an empty string.
                    strInPStock += string.Format(@"insert into [PromoEtype] (typeid,fname,purcode,fid,billNumberId) values('{1}','{2}','{3}','{4}','{0}');",
                     SqlText(billNid),
                     SqlText(dtLdPRule.Rows[j]["typeid"].ToString()),
                     SqlText(dtLdPRule.Rows[j]["fname"].ToString()),
                     SqlText(dtLdPRule.Rows[j]["purcode"].ToString()),
                     SqlText(dtLdPRule.Rows[j]["fid"].ToString()));
                }
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strInPStock) > 0;
            }
            catch
            {
                return false;
            }
        }
        public override DataTable GetPromoEtype(string btypeid, string billNid, int pagesize, int page, ref int count, string DBName)
        {
            // Follows the same flow as GetPromoPtype: ensure the table, seed from rules when
            // btypeid is given, then count and page.
            bool check = CreatePromoEtype(DBName);
            if (!string.IsNullOrEmpty(btypeid))
            {
                bool chEp = GetNoEmployee(btypeid, billNid, DBName);
                if (!chEp)
                {
                    return DataTableHolder.Empty;
                }
            }
            // Uses the same typeid-skipping paging from page 1, returning the raw PromoEtype
            // columns.
            string strSql = string.Format(@"select top {0} *  from PromoEtype with(nolock) where billnumberid='{2}' and typeid not in(select top ({0}*({1}-1))typeid  from PromoEtype with(nolock) where billnumberid='{2}')", pagesize, page, SqlText(billNid));
            string strChs = string.Format(@"select count(1)  from PromoEtype with(nolock) where billnumberid='{0}'", SqlText(billNid));
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(strChs);
            return SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }
        /// <summary>
        /// 删除促销审核人员
        /// </summary>
        public override bool DelPromoEtype(string typeid, string billNumberID, string DBName)
        {
            // Returns true only when a row of this bill with that typeid was removed.
            string strDel = string.Format(@"delete from PromoEtype where typeid='{0}' and billnumberid='{1}'", SqlText(typeid), SqlText(billNumberID));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strDel) > 0;
        }


        #endregion

        /// <summary>
        /// Ensures all five promotion tables exist, then adds one PromoStock row per stocktype 0 to
        /// 4 for the bill in a single multi-row insert.
        /// </summary>
        public override bool InsertIntoPromo(string billNumberID, string DBName)
        {
            bool check = CreatPromoStock(DBName);
            bool chbtype = CreatePromoBtype(DBName);
            bool chptype = CreatePromoPtype(DBName);
            bool chetype = CreatePromoEtype(DBName);
            bool PromoPtype_List = CreatePromoPtype_List(DBName);
            // Only the bill number goes through a placeholder. Each GUID is concatenated straight
            // into the text, and every row but the last ends with a comma so the VALUES list
            // continues.
            string strJj = string.Format(@"insert into [PromoStock] (numberid,typeid,stocktype,datecreated) values('{0}','" + Guid.NewGuid().ToString() + "',0,GetDate()),", SqlText(billNumberID));
            strJj = strJj + string.Format(@"('{0}','" + Guid.NewGuid().ToString() + "',1,GetDate()),", SqlText(billNumberID));
            strJj = strJj + string.Format(@"('{0}','" + Guid.NewGuid().ToString() + "',3,GetDate()),", SqlText(billNumberID));
            strJj = strJj + string.Format(@"('{0}','" + Guid.NewGuid().ToString() + "',2,GetDate()),", SqlText(billNumberID));
            strJj = strJj + string.Format(@"('{0}','" + Guid.NewGuid().ToString() + "',4,GetDate())", SqlText(billNumberID));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strJj) > 0;
        }
        public override bool BoolPtomoPtype(string billNumberId, string DBName)
        {
            string strChs = string.Format(@"select count(1) from PromoBtype with(nolock) where billnumberid='{0}'", SqlText(billNumberId));
            // Convert.ToInt32 accepts the boxed count, so any product row for the bill makes this
            // true.
            return Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(strChs)) > 0;
        }
        /// <summary>
        /// 保存计划
        /// </summary>
        public override bool AddSavePeriod(string check, string pmStartDate, string pmEndDate, string strdatename, string enddatename, string txtbfullname, string rsRemark, string billNid, string billnumberId, string loginid, string DBName)
        {
            bool chaStock = CreatPromoStock(DBName);
            bool chBtype = CreatePromoBtype(DBName);
            bool chPType = CreatePromoPtype(DBName);
            bool chEType = CreatePromoEtype(DBName);
            bool bool_Any = CreatePromoPtype_List(DBName);
            // These add PromoStock rows with stocktype 1, 2 and 4 for the bill; they always return
            // true.
            bool SavePromoStocke = SavePromoStock(billnumberId, DBName);
            bool SavePromoBtypee = SavePromoBtype(billnumberId, DBName);
            bool SavePromoEmploeese = SavePromoEmploee(billnumberId, DBName);
            // VPersonID is the number of comma-separated entries in check: "a,b,c" gives 3, and an
            // empty string still gives 1 because Split returns one empty entry.
            string[] ry = check.Split(',');
            // {4} is today's short date with dashes removed, so its form follows the current
            // culture. {5} and {6} must pass SqlNumber, and {8} stores the raw check list in
            // PerEmployee. SavePromoPtype runs while the arguments are built, so the stocktype 3
            // row is inserted first and its isotherinwh becomes PrType. datemodify gets
            // DateTime.Now as current-culture text.
            string strCount = string.Format(@"update ladderpricerule set DateCreated=getdate(),
StockEventI=0,
StockEventII=0,
StockEventIII=0,
StockEventIV=0,
numberid1='{1}',
modifyid='{3}',
modifyname='{2}',
Extension='{4}',
Strdate={5},
Enddate={6},
PerDepartment='',
PerEmployee='{8}',
VPersonID={7},
PerName='{9}',
enddatename='{10}',
PrType={11},
PromoStatus=1,
remark='{12}',
datemodify='{13}'
where billnumberid='{0}'", SqlText(billnumberId), SqlText(billNid), SqlText(txtbfullname), SqlText(loginid), DateTime.Now.ToShortDateString().Replace("-", ""), SqlNumber(pmStartDate), SqlNumber(pmEndDate), ry.Length, SqlText(check), SqlText(strdatename), SqlText(enddatename), SavePromoPtype(billnumberId, DBName).ToString(), SqlText(rsRemark), DateTime.Now);
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strCount) > 0;
        }
        /// <summary>
        /// 修改促销计划
        /// </summary>
        public override bool EditSavePeriod(string check, string pmStartDate, string pmEndDate, string strdatename, string enddatename, string txtbfullname, string rsRemark, string billNid, string billnumberId, string LoginId, string DBName)
        {
            bool chaStock = CreatPromoStock(DBName);
            bool chBtype = CreatePromoBtype(DBName);
            bool chPType = CreatePromoPtype(DBName);
            bool chEType = CreatePromoEtype(DBName);
            bool bool_Any = CreatePromoPtype_List(DBName);
            string strDelEmplo = string.Format(@"delete ladderpricerule where billnumberid='{0}'", SqlText(billnumberId));
            int rDel = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strDelEmplo);
            bool SavePromoStocke = SavePromoStock(billnumberId, DBName);
            bool SavePromoBtypee = SavePromoBtype(billnumberId, DBName);
            bool SavePromoEmploeese = SavePromoEmploee(billnumberId, DBName);
            string[] ry = check.Split(',');
            // Unlike AddSavePeriod, this update leaves numberid1, modifyid and Extension alone,
            // resets VersionNum and stamps datemodify and datereceive with the server's getdate().
            // PrType again comes from SavePromoPtype while the arguments are built.
            string strCount = string.Format(@"update ladderpricerule set DateCreated=getdate(),VersionNum=0,
StockEventI=0,
StockEventII=0,
StockEventIII=0,
StockEventIV=0, 
modifyname='{0}',
PerEmployee='{1}',
VPersonID={2},
Strdate={3},
Enddate={4},
PerDepartment='',
PerName='{5}',
enddatename='{6}',
remark='{7}',
PrType={8},
PromoStatus=1,
datemodify=getdate(),
datereceive=getdate()
where billnumberid='{9}'", SqlText(txtbfullname), SqlText(check), ry.Length, SqlNumber(pmStartDate), SqlNumber(pmEndDate), SqlText(strdatename), SqlText(enddatename), SqlText(rsRemark), SavePromoPtype(billnumberId, DBName).ToString(), SqlText(billnumberId), DBName);
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strCount) > 0;
        }
        /// <summary>
        /// 促销产品
        /// </summary>
        public int SavePromoPtype(string billNumberId, string DBName)
        {
            // Adds the stocktype 3 marker row. datecreated is DateTime.Now as current-culture
            // text, which SQL Server must be able to parse.
            string StrInsert = string.Format(@"insert into promostock(numberid,typeid,stocktype,datecreated) values('{0}','" + Guid.NewGuid().ToString() + "',3,'{1}')", SqlText(billNumberId), DateTime.Now);
            int rInsert = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(StrInsert);
            string chs = string.Format(@"select isotherinwh from PromoStock where billnumberid='{0}' and stocktype=3", SqlText(billNumberId));
            // The unboxing cast needs the first cell to hold a boxed int, so a DBNull isotherinwh
            // throws InvalidCastException. The callers build their update text through this call,
            // so their update is then never sent.
            return (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(chs);
        }
        /// <summary>
        /// Adds the stocktype 1 marker row and returns true whatever the affected-row count.
        /// </summary>
        public bool SavePromoStock(string billNumberId, string DBName)
        {
            string StrInsert = string.Format(@"insert into promostock(numberid,typeid,stocktype,datecreated) values('{0}','" + Guid.NewGuid().ToString() + "',1,'{1}')", SqlText(billNumberId), DateTime.Now);
            int rInsert = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(StrInsert);
            return true;
        }
        /// <summary>
        /// Adds the stocktype 2 marker row and returns true whatever the affected-row count.
        /// </summary>
        public bool SavePromoBtype(string billNumberID, string DBName)
        {
            string StrInsert = string.Format(@"insert into promostock(numberid,typeid,stocktype,datecreated) values('{0}','" + Guid.NewGuid().ToString() + "',2,'{1}')", SqlText(billNumberID), DateTime.Now);
            int rInsert = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(StrInsert);
            return true;
        }
        /// <summary>
        /// Adds the stocktype 4 marker row and returns true whatever the affected-row count.
        /// </summary>
        public bool SavePromoEmploee(string billNumberID, string DBName)
        {
            string StrInsert = string.Format(@"insert into promostock(numberid,typeid,stocktype,datecreated) values('{0}','" + Guid.NewGuid().ToString() + "',4,'{1}')", SqlText(billNumberID), DateTime.Now);
            int rInsert = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(StrInsert);
            return true;
        }

        /// <summary>
        /// Moves a plan to PromoStatus 2 and stamps datereceive, then copies its rules into
        /// PromoPtype_List. The copy runs only when the status update touched a row, and true is
        /// returned either way.
        /// </summary>
        public bool SavePromoRule_list(string billNumberID, string DBName)
        {
            string strrule = string.Format(@"update LadderPriceRule set datereceive ='{0}',PromoStatus=2 where billnumberid='{1}' ;", DateTime.Now, SqlText(billNumberID));
            int rrule = 0;
            if (SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strrule) > 0)
            {
                // procode, proname, fixpriceRate and price become Ptypeid, Ptypename, Restrate and
                // Mprice. isnull(typeid,newid()) gives each rule lacking a typeid a fresh id, so
                // DISTINCT never merges those rows.
                string strrule_list = string.Format(@"insert into [PromoPtype_List] (typeid,numberid,Ptypeid,Ptypename,LimitNum,Restrate,Mprice,DateModify)
SELECT DISTINCT  isnull(typeid,newid()),numberid,procode,proname,limitnum,fixpriceRate,price,'{1}' FROM LadderPriceRule (NOLOCK) where billnumberid='{0}'", SqlText(billNumberID), DateTime.Now);
                rrule = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strrule_list);
            }
            return true;
        }
        #endregion
        /// <summary>
        /// 清空一些数据
        /// </summary>
        public override bool ClearPromo(string DBName)
        {
            // Deletes every row of the six promotion tables, not just one bill's, so the database
            // name is the only scope. The format call has no placeholders, so its extra argument
            // changes nothing.
            string strDel = string.Format(@"delete ladderpricerule where 1=1
delete PromoBtype where 1=1
delete PromoPtype where 1=1
delete PromoEtype where 1=1
delete PromoStock where 1=1
delete PromoPtype_List where 1=1", "");
            int rcount = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strDel);
            // Four of the deletes run again as separate commands. Their counts are not read, and
            // the method returns true regardless.
            strDel = string.Format(@"delete ladderpricerule where 1=1", "");
            int rcount2 = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strDel);
            strDel = string.Format(@"delete PromoBtype where 1=1", "");
            int rcount3 = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strDel);
            strDel = string.Format(@"delete PromoPtype where 1=1", "");
            int rcount4 = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strDel);
            strDel = string.Format(@"delete PromoEtype where 1=1", "");
            int rcount5 = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strDel);
            return true;
        }


        /// <summary>
        /// Returns view_elogin rows matching every non-empty filter. Each value is trimmed and
        /// quote-escaped, and with no filters all rows come back.
        /// </summary>
        public override DataTable GetLoginData(string imie, string name, string type, string tel, string virual, string DbName)
        {
            string subData = string.Empty;
            string where = "";
            if (!string.IsNullOrEmpty(name))
            {
                where += string.Format(@" and username='{0}'", SqlText(name.Trim()));
            }
            if (!string.IsNullOrEmpty(type))
            {
                where += string.Format(@" and Utype='{0}'", SqlText(type.Trim()));
            }
            if (!string.IsNullOrEmpty(tel))
            {
                where += string.Format(@" and tel='{0}'", SqlText(tel.Trim()));
            }
            if (!string.IsNullOrEmpty(imie))
            {
                where += string.Format(@" and imie='{0}'", SqlText(imie.Trim()));
            }
            subData = @"SELECT * from view_elogin";

            // Each condition starts with " and ", so the "where 1=1" anchor accepts any subset of
            // filters.
            string strSql = "select * from (" + subData + ") p where 1=1" + where + " ";
            return SQLDBManger.getDbHelper(DbName).Query(strSql).Tables[0];
        }
        /// <summary>
        /// 设置账户的UPID
        /// </summary>
        public override bool UpdateUserUpID(string Guid, string upid, string VirualName, string DbName)
        {


            // Inside this method, Guid names the string parameter, not the System.Guid type.
            string strSql = string.Format(@"update elogin set upid='{0}' where guid='{1}'", SqlText(upid), SqlText(Guid));

            // Only a negative count from ExcueNoQuery gives false, so an update that matches no
            // account still returns true.
            return SQLDBManger.getDbHelper(DbName).ExcueNoQuery(strSql) < 0 ? false : true;
        }

        /// <summary>
        /// Doubles single quotes so the value fits inside a '...' literal: O'Neil becomes O''Neil.
        /// null stays null, which string.Format renders as empty.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// After trimming, accepts only an optional leading sign, digits and a decimal point in
        /// invariant culture. "-12.50" passes, while "1,000", "1e3" or an empty value throw
        /// FormatException. The trimmed text is returned rather than the parsed decimal, so SQL
        /// receives the caller's digits.
        /// </summary>
        private static string SqlNumber(string value)
        {
            decimal number;
            string text = value == null ? null : value.Trim();
            if (string.IsNullOrEmpty(text) || !decimal.TryParse(text, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out number))
            {
                throw new FormatException();
            }
            return text;
        }

        /// <summary>
        /// Makes a bracketed identifier and doubles any ']' so the name cannot end the brackets
        /// early: "unit price" becomes "[unit price]" and "a]b" becomes "[a]]b]". A null or empty
        /// name throws FormatException.
        /// </summary>
        private static string SqlName(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                throw new FormatException();
            }
            return "[" + value.Trim().Replace("]", "]]") + "]";
        }
    }
}
