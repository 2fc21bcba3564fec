/*
 * Reads and maintains bill listings, bill-type settings, holiday dates, a stock ledger and product
 * data in a database chosen by name on each call. Every method gets a helper from
 * SQLDBManger.getDbHelper for that name and runs SQL text built here. Caller text is passed
 * through EscapeSqlText before being quoted, and numbers go through ToSqlInteger before being
 * spliced in. The two listing methods first refill a staging table by deleting its rows and
 * inserting a select, then return one page and report a total through a ref argument.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Globalization;
using DBUtility.DBManager;
using System.Data.SQLite;
using Microsoft.CSharp;
using System.CodeDom.Compiler;

namespace DBUtility.WEBEditionName
{
    public partial class WebEditionRepository : BaseWEBEditionName
    {
        /// <summary>
        /// Refreshes staging data, then returns one page of bills ordered by UpCount and BillID,
        /// newest first, with recordCount set to the number of distinct matching BillIDs.
        /// </summary>
        public override DataTable GetBillListData(string btypeid, string loginid, int pageSize, int pIndex, ref int recordCount, string DBName)
        {
            string filterBill = "";
            if (!string.IsNullOrEmpty(btypeid))
            {
                // ToSqlInteger parses the type id as a long, so a non-numeric value throws before
                // any SQL runs; "12" becomes " And FType=12 ".
                filterBill = " And FType=" + ToSqlInteger(btypeid) + " ";
            }

            if (!string.IsNullOrEmpty(loginid))
            {
                filterBill = " And AtypeName='" + EscapeSqlText(loginid) + "' ";
            }

            StringBuilder sb = new StringBuilder();
            string isMysql = "";
            // Counts the rows in information_schema.tables that describe a BData table in the
            // current database; the result is read back as text.
            string sql = "select count(*) from information_schema.tables where table_schema=database() and table_name='BData'";
            isMysql = SQLDBManger.getDbHelper(DBName).sqltoname(sql, 0);
            // The user-name copy into BData.AtypeName runs only when that count comes back as the
            // text "0".
            if (isMysql == "0")
            {
                sb = new StringBuilder();
                sb.Append(@"update BData set BData.AtypeName=Users.UserName from BData inner join Users on Bdata.AtypeId=Users.UserID");
                int ss = SQLDBManger.getDbHelper(DBName).ExecuteSql(sb.ToString());
            }
            sb = new StringBuilder();
            // The delete and the insert go in one batch, so the staging table holds only the
            // snapshot taken by this call, with each bill's UpCount stored as ID.
            sb.Append(" delete from BIllListrecordCount;");
            sb.Append(" INSERT INTO BIllListrecordCount(ID ,DBName ,Fnumber ,FBilltype ,Fconut ,AtypeName ,Initems ,Combinat ,InTotal ,Fname ,FWebsite ,Fzeronum ,FisTrudg ,FTE ,FBillID ,FCell ,FCreateDate ,Remark ,IsLocking ,IsLock , DataState ,FShortName , tabettime , FInternal ) " +
                    " Select DISTINCT BData.UpCount as ID,BData.DBName,BData.Fnumber,BData.FBilltype,BData.Fconut,BData.AtypeName,BData.Initems,BData.Combinat,BData.InTotal,BData.Fname," +
                    " BData.Website as FWebsite,BData.Zeronum as Fzeronum,BData.Isdg as FisTrudg ," +
                    " BData.TEName as FTE ,BData.BillID as FBillID ,BData.FCell ,BData.CreateDate as FCreateDate ,BData.Remark ,BData.IsLocking ,BData.IsLock , BData.DataState ,BData.FShortName,BDatasp.eventime as tabettime ,BData.FInternal " +
                    " From BData Left Join BAssistant On BData.FBilltype = BAssistant.FItemID Left Join BDatasp on BData.BillID=BDatasp.Fid ");
            int affected = SQLDBManger.getDbHelper(DBName).ExecuteSql(sb.ToString());

            // Overwrites Initems, InTotal and Fnumber in the staging rows with the values from
            // BDataRemark whose BillListID matches FBillID; the type or account filter is appended
            // after the join.
            string updateSql = @" update BillListrecordCount set BillListrecordCount.Initems =BDataRemark.initems,
                 BillListrecordCount.InTotal =BDataRemark.intotal,
                 BillListrecordCount.Fnumber =BDataRemark.fnumber 
                 from BillListrecordCount  
                inner join BDataRemark on BillListrecordCount.FBillID=BDataRemark.BillListID" + filterBill;
            affected = SQLDBManger.getDbHelper(DBName).ExecuteSql(updateSql);

            sb = new StringBuilder();
            // Uses TOP with NOT IN paging: the outer query takes pageSize rows and excludes the
            // first pageSize*(pIndex-1) BillIDs. For example, pageSize 20 and pIndex 3 exclude the
            // top 40 and return rows 41–60, while pIndex 1 excludes TOP 0, which is nothing.
            sb.Append(@"
                Select top " + pageSize + @" BData.fnumber as fnumber,BData.FBilltype as FBilltype,BData.Fconut as Fconut,BData.AtypeName as AtypeName,BData.Initems as Initems,BData.Combinat as Combinat,BData.InTotal as InTotal,BData.Fname as Fname,BData.Website as FWebsite,
                BData.Zeronum as Fzeronum,BData.Isdg as FisTrudg,BData.TEName as FTE,BData.BillID as FBillID,BData.FCell as FCell,BData.CreateDate as FCreateDate,BData.Remark as Remark,
                BData.IsLocking as IsLocking ,BData.IsLock as IsLock ,BData.DataState as DataState ,BData.FShortName as FShortName,BDatasp.eventime as tabettime,BData.FInternal From BData
                Left Join BAssistant On BData.FBilltype = BAssistant.FItemID Left Join BDatasp on BData.BillID=BDatasp.Fid");
            sb.Append(" Where BData.BillID Not In (Select top " + pageSize * (pIndex - 1) + " BData.BillID From BData");
            // The filter and the ordering appear both inside the subquery and outside it, so the
            // skipped rows and the returned page come from the same filtered sequence.
            sb.Append(@" Left Join BAssistant On BData.FBilltype = BAssistant.FItemID Left Join BDatasp on BData.BillID=BDatasp.Fid Where 1=1" + filterBill + " Order By BData.UpCount Desc, BData.BillID Desc)" + filterBill);
            sb.Append(" Order By BData.UpCount Desc, BData.BillID Desc");
            // The total is found by fetching every distinct matching BillID and counting the rows
            // returned, not by using COUNT.
            string getCountName = string.Format(" select distinct BData.BillID From BData LEFT Join BAssistant On BData.FBilltype = BAssistant.FItemID Where 1=1{0}", filterBill);
            DataTable dt_py = SQLDBManger.getDbHelper(DBName).Query(getCountName).Tables[0];
            recordCount = dt_py.Rows.Count;
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
            return dt;
        }

        /// <summary>
        /// 获取所有属性
        /// </summary>
        public override DataTable GetTableSet(string DBName)
        {
            // Returns only visible bill types, ordered by Sort, then InheritID, then ID.
            string strSql = "select * from BillList where IsHide=0 order by Sort,InheritID,ID";
            return SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }
        public override DataTable GetTableSetAll(string DbName)
        {
            // Reads the same visible rows with an explicit column list, ordered by Sort alone.
            string _strSql = "SELECT Num, id, Name, Fupper, Grade, Sort, Auxiliary, Type, VoucherClassID, VoucherType, OperationType, OperationRights, VoucherID, SourceID, Pandun, IsHide, unique_identifiercode, InheritID, frombill, backcolor, foreColor, timeconsuming, petname, unitname, online_ordering, web_report, img_path FROM BillList where IsHide=0 ORDER BY Sort;";
            return SQLDBManger.getDbHelper(DbName).Query(_strSql).Tables[0];
        }
        /// <summary>
        /// 移动单据排序
        /// </summary>
        public override bool TabSetMove(string Num, string Sort, string Numon, string Sorton, string DBName)
        {
            // All four arguments must be non-empty; otherwise false is returned without touching
            // the database.
            if (!string.IsNullOrEmpty(Num) && !string.IsNullOrEmpty(Sort) && !string.IsNullOrEmpty(Numon) && !string.IsNullOrEmpty(Sorton))
            {
                // Num and Numon may be comma lists, and each item is parsed as an integer. The
                // first group gets Sort-1 and the second gets Sorton+1, so Sort "5" and Sorton "6"
                // give 4 and 7. Convert.ToInt32 throws on non-numeric input.
                string MoveSql = string.Format("update BillList set Sort='{0}' where Num in ({1}) ", Convert.ToInt32(Sort) - 1, ToSqlIntegerList(Num));
                MoveSql += string.Format("update BillList set Sort='{0}' where Num in ({1}) ", Convert.ToInt32(Sorton) + 1, ToSqlIntegerList(Numon));
                // Both updates are sent as one batch, and the method returns true only when the
                // affected count reported for it is greater than 1.
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(MoveSql) > 1;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 修改显示还是隐藏
        /// </summary>
        public override bool UpdatSetIsHide(string isHide, string BillName, string DBName)
        {
            // Rows are matched by Name, so every BillList row with that name changes; the result
            // is true if at least one row did.
            string isHideupdatesql = string.Format(@"Update BillList set IsHide={0} Where Name='{1}'", ToSqlInteger(isHide), EscapeSqlText(BillName));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(isHideupdatesql) > 0;
        }

        /// <summary>
        /// 获取单据的图片附件
        /// </summary>
        public override DataTable ImageViewShow(string Billid, string typeName, string DBName)
        {
            string filterBill = string.Empty;
            // Adds an account-name condition only when typeName is non-empty.
            if (!string.IsNullOrEmpty(typeName))
            {
                filterBill = " AND AtypeName ='" + EscapeSqlText(typeName) + "'";
            }
            // Returns the image rows in BGesl attached to the given bill through Masterrecid.
            string strSql = @"SELECT Geslnr, Gesl, NoteText, ImgWidth, ImgHeight, NoteTextURL From BGesl Where Masterrecid='" + EscapeSqlText(Billid) + "'" + filterBill + " ";
            return SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }

        /// <summary>
        /// 保存假期数据
        /// </summary>
        public override int SaveHoliday(string KaoqinDate, string type, string DBName)
        {
            // Builds a UNION of matching active rows in BHoliday and rows in BHolidaydel with
            // EndState 0 saved today. SaveTime is compared unquoted with today's date as an
            // eight-digit yyyyMMdd number. The method returns whatever ExcueNoQuery reports for
            // that text.
            string selSql = @"SELECT * from BHoliday WHERE DataState=0 AND hdate='" + EscapeSqlText(KaoqinDate) + "' AND htype='" + EscapeSqlText(type) + "' ";
            selSql += @"UNION SELECT * from BHolidaydel WHERE EndState=0 AND hdate='" + EscapeSqlText(KaoqinDate) + "' AND htype='" + EscapeSqlText(type) + "' AND SaveTime=" + DateTime.Now.ToString("yyyyMMdd") + " ";
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(selSql);
        }
        /// <summary>
        /// 获取节假日列表
        /// </summary>
        public override DataTable GetHolidayList(string aType, string DBName)
        {
            // Lists active holidays (DataState 0), newest date first.
            string strSql = @"SELECT htype, hdate from BHoliday where DataState=0 ORDER BY hdate DESC";
            return SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }

        /// <summary>
        /// 删除节假日列表
        /// </summary>
        public override int DelHolidayData(string num, string DBName)
        {
            // Removes every BHoliday row whose hdate equals num, whatever its type.
            string strSql = @"delete BHoliday where hdate='" + EscapeSqlText(num) + "';";
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql);
        }

        /// <summary>
        /// 进销存账 数据获取
        /// </summary>
        public override DataTable GetPtypeStock(string StartTime, string EndTime, string cusid, string empid, int pageSize, int page, ref int count, string DBName)
        {
            // Fills PtypeStockrecordCount with the stock-ledger lines of posted bills, then
            // returns one page numbered from 1, setting count to the total number of lines.
            StringBuilder SQLstr = new StringBuilder();
            string filter = "";
            // Each non-empty argument adds one AND condition; with all four empty, only the fixed
            // status conditions apply.
            if (!string.IsNullOrEmpty(StartTime))//统计开始时间
            {
                filter += @" and PAmountDrecord.saveTime>='" + EscapeSqlText(StartTime) + "'"; //开单开始时间
            }
            if (!string.IsNullOrEmpty(EndTime))//统计结束时间
            {
                filter += @" and PAmountDrecord.saveTime<='" + EscapeSqlText(EndTime) + "'"; //开单结束时间
            }
            if (!string.IsNullOrEmpty(cusid))//客户ID
            {
                filter += @" and BData.AtypeID='" + EscapeSqlText(cusid) + "'"; //客户ID
            }
            if (!string.IsNullOrEmpty(empid))//营业员ID
            {
                filter += @" and BData.TERID='" + EscapeSqlText(empid) + "'"; //营业员ID
            }

            SQLstr.Append(@"Select DISTINCT PAmountDrecord.bCustomerId as AtypeID,PAmountDrecord.date as FDate,PAmountDrecord.saveTime");
            SQLstr.Append(@",BData.Fnumber as Fnumber,BData.BillID as FBillID,BData.FBilltype as FBilltype,BData.Fname as Fname,BData.AtypeName as AtypeName,BData.FInternal,BAssistant.FName as FName,BData.TERID as TERID,BData.TEName as TEName,PAmountDrecord.Zf as Zf,PAmountDrecord.Fplace as Fplace,PAmountDrecord.Page as Page");
            SQLstr.Append(@",PAmountDrecord.fId as FGoodsID,PAmountDrecord.pName as FGoods,PAmountDrecord.rspec as FQty,PAmountDrecord.pUnitText as FUnit,PAmountDrecord.currency as FPrice,PAmountDrecord.amount as FAmount,PAmountDrecord.Reid as Reid,PAmountDrecord.Wbid as Wbid,PAmountDrecord.Wbname as Wbname,PAmountDrecord.Batch as Batch,PAmountDrecord.Period as Period,PAmountDrecord.ProductDate as ProductDate");
            SQLstr.Append(@" From BData ");
            SQLstr.Append(@" Left Join BAssistant On BData.FBilltype = BAssistant.FItemID ");
            SQLstr.Append(@" Left Join PAmountDrecord on PAmountDrecord.billId=BData.BillID ");
            // Keeps bills with TypeState 32 or 64 and FStatus 4. Because the WHERE clause tests
            // PAmountDrecord.bTableName, bills with no matching detail line drop out despite the
            // LEFT JOIN.
            SQLstr.Append(" Where (BData.TypeState=32 or BData.TypeState=64) AND BData.FStatus=4 and PAmountDrecord.bTableName='BData'" + filter);

            StringBuilder sb = new StringBuilder();
            string isMysql = "";
            // Repeats the information_schema check for the staging table; the drop runs only when
            // the count text is "0".
            string sql = "select count(*) from information_schema.tables where table_schema=database() and table_name='PtypeStockrecordCount'";
            isMysql = SQLDBManger.getDbHelper(DBName).sqltoname(sql, 0);
            if (isMysql == "0")
            {
                sb = new StringBuilder();
                sb.Append(" drop table if exists PtypeStockrecordCount;");
                int ss = SQLDBManger.getDbHelper(DBName).ExecuteSql(sb.ToString());
            }
            sb = new StringBuilder();
            // Every column is varchar, so dates, quantities and amounts are stored as text. The
            // column order must line up position by position with the select list built above.
            sb.Append(" create table if not exists PtypeStockrecordCount(");
            sb.Append("AtypeID varchar(50),FDate varchar(50),saveTime varchar(50),");
            sb.Append("Fnumber varchar(100),FBillID varchar(50),FBilltype varchar(50),");
            sb.Append("Fname varchar(200),AtypeName varchar(200),FInternal varchar(100),");
            sb.Append("FBillName varchar(200),TERID varchar(50),TEName varchar(100),");
            sb.Append("Zf varchar(50),Fplace varchar(200),Page varchar(50),");
            sb.Append("FGoodsID varchar(50),FGoods varchar(200),FQty varchar(100),");
            sb.Append("FUnit varchar(50),FPrice varchar(50),FAmount varchar(50),");
            sb.Append("Reid varchar(50),Wbid varchar(50),Wbname varchar(200),");
            sb.Append("Batch varchar(100),Period varchar(50),ProductDate varchar(50)");
            sb.Append(")");
            int affected = SQLDBManger.getDbHelper(DBName).ExecuteSql(sb.ToString());
            // The delete and the insert run as one batch through Query, so the staging table ends
            // up holding only this call's result.
            string insertSql = " delete from PtypeStockrecordCount; insert into PtypeStockrecordCount(AtypeID,FDate,saveTime,Fnumber,FBillID,FBilltype,Fname,AtypeName,FInternal,FBillName,TERID,TEName,Zf,Fplace,Page,FGoodsID,FGoods,FQty,FUnit,FPrice,FAmount,Reid,Wbid,Wbname,Batch,Period,ProductDate) " + SQLstr.ToString();
            SQLDBManger.getDbHelper(DBName).Query(insertSql);
            string DATA_SQL = "select count(*) from PtypeStockrecordCount";
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(DATA_SQL).Tables[0];
            // Reads the single COUNT(*) value and parses it with int.Parse.
            count = int.Parse(dt.Rows[0][0].ToString());
            // Numbers rows by FDate, then Fnumber, both descending, and keeps those where
            // (rn-1)/pageSize+1 equals page. With integer division, pageSize 10 puts rn 1–10 on
            // page 1 and rn 11–20 on page 2.
            DATA_SQL = "select * from (select *,row_number() over(order by FDate desc,Fnumber desc) as rn from PtypeStockrecordCount) A where (A.rn-1)/" + pageSize + "+1=" + page + " order by A.rn";
            dt = SQLDBManger.getDbHelper(DBName).Query(DATA_SQL).Tables[0];
            return dt;
        }

        /// <summary>
        /// 按分组获取商品资料
        /// </summary>
        public override DataTable GetPtypeById(string typeId, string DBName)
        {
            // Returns products whose id is not the MasterRecID of any PTypeGroup row whose Gname
            // is listed in PGroupList under the given Fnumber.
            string strSql = @"Select PType.id,PType.Name,PType.Unit,PType.Sort from PType Where id not in(select MasterRecID from PTypeGroup where Gname in(SELECT Gname From PGroupList Where Fnumber=" + ToSqlInteger(typeId) + "))";
            return SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }
        /// <summary>
        /// 下架所有商品
        /// </summary>
        public override bool DelPtypeAlarmSetNull(string DBName)
        {
            // Sets Online_is to 0 on every PType row and returns true if any row was updated.
            string strSql = @"update PType set Online_is=0 where 1=1";
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 0;
        }

        /// <summary>
        /// Parses with NumberStyles.Integer and the invariant culture, which allow surrounding
        /// whitespace and a leading sign, then writes the number back out, so " -7 " becomes "-7".
        /// Non-numeric text throws FormatException, values outside the long range throw
        /// OverflowException, and null throws ArgumentNullException.
        /// </summary>
        private static string ToSqlInteger(string value)
        {
            return long.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Splits on commas and converts each item, so "3, 4" becomes "3,4". An empty item, as in
        /// "3,,4", throws.
        /// </summary>
        private static string ToSqlIntegerList(string value)
        {
            return string.Join(",", value.Split(',').Select(v => ToSqlInteger(v)).ToArray());
        }
    }
}
