/*
 * Data-access overrides for one database edition that build SQL text by concatenation and run it
 * through the helper returned by SQLDBManger.getDbHelper(DBName), so each call works on the
 * database named by its last argument. Text values placed inside quoted literals go through
 * EscapeSqlLiteral, while integer paging values are appended directly. The methods cover a paged
 * bill list, Customfield column settings, image rows for a bill, the Holiday table, a paged stock
 * report and ptype lookups. Some read methods run UPDATE statements on the same tables before
 * querying, and both paged methods run a separate count query to fill their ref argument.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;

namespace DBUtility.WEBEditionName
{
    public partial class ERPV3DravoZo90 : BaseWEBEditionName
    {

        public override DataTable GetBillListData(string btypeid, string loginid, int pageSize, int pIndex, ref int recordCount,string DBName)
        {
            // strWhere starts empty and each non-empty argument appends an " and ..." clause, so
            // it can follow an existing WHERE condition; with both arguments null or empty no
            // filter is added.
            string strWhere = "";
            if (!string.IsNullOrEmpty(btypeid))
            {
                strWhere = (" and " + "BillTopDef1" + "='" + EscapeSqlLiteral(btypeid) + "'");
            }

            if (!string.IsNullOrEmpty(loginid))
            {
                strWhere = (strWhere + " and " + "BillTopDef2" + "='" + EscapeSqlLiteral(loginid) + "'");
            }
            StringBuilder strSql = new StringBuilder();
            string type = "BillTopSort";
            // Looks up a column named BillTopSort on table billtop in the system catalogs; the
            // comparison below runs the renumbering only when that lookup returns the column name.
            string sql = "select name=c.name from sysobjects o left join syscolumns c on o.id = c.id where o.name = 'billtop' and c.name = 'BillTopSort'";
           
            type = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).sqltoname(sql, 0);
            if (type == "BillTopSort")
            {
                strSql = new StringBuilder();
                // Each sort value is parsed, incremented and left-padded back to four characters,
                // e.g. '0041' becomes 42, then '00042', and RIGHT(...,4) gives '0042'; rows
                // holding '9900' keep their value.
                strSql.Append("update BillTop set BillTopSort = RIGHT('000'+ CAST(cast(cast(BillTopSort as nvarchar(4)) as int)+1 as varchar(4)),4) where BillTopSort <> N'9900'");
                bool result = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExecuteSql(strSql.ToString()) > 0;
            }
            int count = -1;
            strSql = new StringBuilder();
            // Resets BillTopDef6 to '0.0' for ST30 rows in state 0 before the adjustment below;
            // this reset ignores strWhere.
            strSql.Append("UPDATE	BillTop	SET ");
            strSql.Append("	BillTopDef6 = '0.0' ");
            strSql.Append("WHERE	");
            strSql.Append("	billTypeId = 'ST30' ");
            strSql.Append("	AND BillTopState = 0 ");
            count = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExecuteSql(strSql.ToString()); ;

            // Adds 1 for rows in state 1 and subtracts 1 otherwise, restricted by strWhere; a
            // state-0 row just reset to 0.0 ends at -1, and a state-1 row holding 2 becomes 3.
            string sql2 = "UPDATE	BillTop	SET BillTopDef6 = convert(decimal, IsNull( BillTopDef6, '0.0')) + (CASE WHEN BillTopState = '1' THEN '1.0' ELSE '-1.0' END ) WHERE	billTypeId = 'ST30' " + strWhere;
            count = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExecuteSql(sql2);
            strSql = new StringBuilder();
            strSql.Append(";WITH CTE ");
            // The inner TOP skips earlier pages by sort value: with pageSize 10 and pIndex 3 the
            // first 20 BillTopSort values are excluded and the next 10 rows are taken; with pIndex
            // 1 the subquery is TOP 0, so nothing is excluded.
            strSql.Append("AS (SELECT TOP " + pageSize + " ");
            // NEWID() yields a fresh UUID36 on every execution, and rowNumber is computed only
            // over the rows of this page, so it restarts at 1 on each page.
            strSql.Append("*,NEWID() as UUID36");
            strSql.Append(",ROW_NUMBER() OVER(ORDER BY [BillTopSort] asc) AS rowNumber");
            strSql.Append(" FROM [dbo].[BillTop] a");
            strSql.Append(" left join ptype b");
            strSql.Append(" on billnumber=number where status<>1" + strWhere + " and BillTopSort not in (SELECT TOP " + (pageSize * (pIndex - 1)) + " BillTopSort");
            strSql.Append(" FROM [dbo].[BillTop] a left join ptype b on billnumber=number where status<>1" + strWhere);
            strSql.Append(" ORDER BY [BillTopSort] asc)");
            strSql.Append(" ORDER BY [BillTopSort] asc");
            strSql.Append(") SELECT * FROM CTE ");
            // Uses the same join, status condition and filter as the page query but without
            // paging, so recordCount is the total across all pages.
            string search = "select count(1) from [dbo].[BillTop] a left join ptype b on billnumber=number where status<>1" + strWhere;
            var res = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(search).Tables[0];
            recordCount = Convert.ToInt32(res.Rows[0][0]);
            var dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];


            return dt;
        }
        public override DataTable GetTableSet(string DBName)
        {
            // Returns every Customfield row in FDataSort order; GetTableSetAll below returns only
            // the rows with IsHide = 1 in the same order.
            string sql = @"SELECT * FROM Customfield ORDER BY FDataSort";
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }
        public override DataTable GetTableSetAll(string DbName)
        {
            string sql = @"SELECT * FROM Customfield where IsHide=1 ORDER BY FDataSort";
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
        }

        /// <summary>
        /// Swaps two adjacent Customfield rows: Num's sort becomes Sort - 1 and Numon's becomes
        /// Sorton + 1, e.g. Sort "5" and Sorton "4" give 4 and 5. Convert.ToInt32 throws on
        /// non-numeric Sort or Sorton; any empty argument returns false with no query.
        /// </summary>
        public override bool TabSetMove(string Num, string Sort, string Numon, string Sorton, string DBName)
        {
            if (!string.IsNullOrEmpty(Num) && !string.IsNullOrEmpty(Sort) && !string.IsNullOrEmpty(Numon) && !string.IsNullOrEmpty(Sorton))
            {
                string sql = string.Format(" UPDATE Customfield SET FDataSort = '{0}' WHERE FDataName = '{1}' ", Convert.ToInt32(Sort) - 1, EscapeSqlLiteral(Num));
                sql += string.Format(" UPDATE Customfield SET FDataSort = '{0}' WHERE FDataName = '{1}' ", Convert.ToInt32(Sorton) + 1, EscapeSqlLiteral(Numon));
                // Both UPDATE statements run as one batch, and the result is true only when the
                // returned count exceeds 1.
                return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 1;
            }
            else
            {
                return false;
            }

        }

        public override bool UpdatSetIsHide(string isHide, string BillName, string DBName)
        {
            // The isHide value is written to the InputtingNo column of the row whose FDataName
            // equals BillName.
            string sql = string.Format(" UPDATE	Customfield SET	InputtingNo = '{0}' WHERE FDataName ='{1}'", EscapeSqlLiteral(isHide), EscapeSqlLiteral(BillName));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }

        public override DataTable ImageViewShow(string Billid, string typeName, string DBName)
        {
            string typestr = string.Empty;
            if (!string.IsNullOrEmpty(typeName))
            {
                typestr = " and typeName='" + EscapeSqlLiteral(typeName) + "'";
            }
            // Rows for the bill with ImageViewState 0 (and the given typeName, if any) are
            // numbered by ImageViewId, and only those whose NextUnit differs from their row number
            // are returned.
            string sql = "SELECT * FROM (SELECT *, ROW_NUMBER() over(order by ImageViewId) AS RowNo FROM ImageViewPhoto WHERE ImageViewState=0 and Billid='" + EscapeSqlLiteral(Billid) + "'" + typestr + ") v WHERE NextUnit!=RowNo "; ;
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }



        public override int SaveHoliday(string KaoqinDate, string type, string DBName)
        {
            // Deleting any existing row with the same date and type before inserting means the
            // batch leaves exactly one such row; the returned value is the helper's count for the
            // whole batch.
            string sql = "delete from Holiday where KaoqinDate='" + EscapeSqlLiteral(KaoqinDate) + "' and Type='" + EscapeSqlLiteral(type) + "'";
            sql += " insert into Holiday(KaoqinDate,Type";
            sql += ",CreateDate) values('" + EscapeSqlLiteral(KaoqinDate) + "','" + EscapeSqlLiteral(type) + "'";
            // CreateDate is the application server's local date formatted as yyyy-MM-dd, not a
            // database time.
            sql += ",'" + DateTime.Now.ToString("yyyy-MM-dd") + "')";
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
        }

        public override DataTable GetHolidayList(string aType, string DBName)
        {
            string sql = "select * from Holiday";
            // With a null or empty aType the whole Holiday table is returned unfiltered.
            if (!string.IsNullOrEmpty(aType))
            {
                sql += " where Type='" + EscapeSqlLiteral(aType) + "'";
            }
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        public override int DelHolidayData(string num, string DBName)
        {
            // Removes every Holiday row whose num equals the argument.
            string sql = "delete from Holiday where num='" + EscapeSqlLiteral(num) + "'";
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
        }

        #region 零售库存统计报表
        public override DataTable GetPtypeStock(string StartTime, string EndTime, string cusid, string empid, int pageSize, int page, ref int count, string DBName)
        {
            System.Text.StringBuilder strSql2 = new System.Text.StringBuilder();
            string strWhere = "";
            if (!string.IsNullOrEmpty(StartTime))
            {
                strWhere = (strWhere + " and " + "billdate"+ " >='" + EscapeSqlLiteral(StartTime) + "'");
            }
            if (!string.IsNullOrEmpty(EndTime))
            {
                strWhere = (strWhere + " and " + "billdate" + " <='" + EscapeSqlLiteral(EndTime) + "'");
            }
            if (!string.IsNullOrEmpty(cusid))
            {
                strWhere = (strWhere + " and " + "BillTopDef2" + "='" + EscapeSqlLiteral(cusid) + "'");
            }
            if (!string.IsNullOrEmpty(empid))
            {
                strWhere = (strWhere + " and " + "BillTopDef1" + "='" + EscapeSqlLiteral(empid) + "'");
            }
            strSql2.Append(@"SELECT 
                            (SELECT  StoreQua   FROM  StoreAll  WHERE   TypeId ='1'  and PTypeId=sa.PTypeId)as StoreQua ,--商品总库存
                            PTypeId,ptname,price,spfsname,c.rightqua,yq.invoicetysoq,sp.slspf,oneprice  FROM StoreAll sa    
                            LEFT join (SELECT sum(Qua) as rightqua,Ptypeid as ptypeids FROM   StoreTop  where StoreTypeId='marrieradd' GROUP BY ptypeid )c on sa.PTypeId =c.ptypeids
                             left join (select   sum(shiqu) as invoicetysoq,materialid from busoppoon where source_billid !='0'   GROUP BY materialid)yq on sa.PTypeId=yq.materialid
                                  left join (select   sum(stk.voucherqty) as slspf,materialid FROM Salesticket stk where status!='-1'  GROUP BY materialid)sp  on  sa.PTypeId = sp.materialid
                            left join (select   max(price) as oneprice,materialid FROM busoppoon where shiqu!='0'" + strWhere + " GROUP BY materialid)onep  on  sa.PTypeId = onep.materialid  where StoreQua>0 ");
            System.Text.StringBuilder strTotal = new System.Text.StringBuilder();
            // Checks the catalogs for a ptname column on table ptype; the replacement below runs
            // only when that column is present.
            string strSql1 = "select name=c.name from sysobjects o left join syscolumns c on o.id = c.id where o.name = 'ptype' and c.name = 'ptname'";

            string type = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).sqltoname(strSql1, 0);
            if (type == "ptname")
            {
                strTotal = new System.Text.StringBuilder();
                strTotal.Append("update ptype set ptname=replace(ptname,N'（整）','-' )");
                bool result = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExecuteSql(strTotal.ToString()) > 0;
            }
            strTotal = new System.Text.StringBuilder();
            // Builds the report rows: mi supplies paymentQua per product, t supplies stock, sales
            // and price figures for products with StoreQua > 0, YQ supplies the name and PD
            // supplies CHANNELInPrice; the WHERE on mi.PTypeId keeps only products present in mi.
            strTotal.Append(@"SELECT t.StoreQua,t.PTypeId,YQ.ptname as ptname,t.price,t.spfsname,rightqua,t.invoicetysoq, t.slspf,oneprice,mi.Factoryoutqua,mi.CheckBox2,paymentQua ");
            strTotal.Append(@" ,stockQua=(StoreQua*CHANNELInPrice) ");
            // Since StoreQua is positive here, the expression reduces to price / CHANNELInPrice,
            // e.g. price 30 and CHANNELInPrice 20 give 1.50; a zero channel price yields '0'.
            strTotal.Append(@" ,stockPrice=(CASE WHEN CHANNELInPrice=0 THEN '0' ELSE convert(decimal(18,2),StoreQua*price/(CHANNELInPrice*StoreQua)) END ) ");
            strTotal.Append(@" FROM(");
            // Sums StoreQua / pkgs per product for rows with ph 'A070403', counting rows with null
            // or zero pkgs as 0, e.g. 120 units with pkgs 12 contribute 10.
            strTotal.Append(@" 	SELECT PTypeId,sum(case WHEN pkgs IS NULL or pkgs =0 THEN 0 ELSE (StoreQua/CONVERT(decimal(18,2),pkgs)) END) as paymentQua FROM 	PType_vt where ph='A070403' GROUP BY PTypeId");
            strTotal.Append(@" 	)mi LEFT JOIN (");
            strTotal.Append(@"select t1.StoreQua,t1.PTypeId,t3.ptname,t1.price,t1.spfsname,rightqua,t1.invoicetysoq,t1.slspf,oneprice from (SELECT (SELECT  StoreQua   FROM  StoreAll  WHERE   TypeId ='1'  and PTypeId=sa.PTypeId) as StoreQua,");
            strTotal.Append(@"
            PTypeId,price,spfsname,c.rightqua,yq.invoicetysoq,sp.slspf,oneprice FROM StoreAll sa LEFT join (SELECT sum(Qua) as rightqua,Ptypeid as ptypeids FROM   StoreTop  where StoreTypeId='marrieradd' GROUP BY ptypeid )c on sa.PTypeId =c.ptypeids
            left join (select   sum(shiqu) as invoicetysoq,materialid from busoppoon where source_billid !='0'  GROUP BY materialid)yq on sa.PTypeId =yq.materialid
            LEFT JOIN (select   sum(stk.voucherqty) as slspf,materialid FROM Salesticket stk where status!='-1' GROUP BY materialid)sp  on  sa.PTypeId = sp.materialid
            left join (select max(price) as oneprice,materialid FROM busoppoon where shiqu!='0' GROUP BY materialid)onep  on  sa.PTypeId = onep.materialid where StoreQua>0)t1
            left join ptype t3 on t3.number=t1.PTypeId)t
            ");
            // MIN picks one name per PTypeId when ptype_vt holds several rows for the same
            // product.
            strTotal.Append(@"left join (select PTypeId,
                min(ptname) ptname from ptype_vt    group by  PTypeId)YQ on T.PTypeId=YQ.PTypeId");
            // isnull applies only inside the subquery; a product with no PROTOCOLDIS row for this
            // channel gets NULL from the left join, so stockQua and stockPrice come out NULL.
            strTotal.Append(@" left join ( SELECT PTypeId,isnull(CHANNELInPrice,'0')as CHANNELInPrice  FROM    PROTOCOLDIS  WHERE CHANNELId = 'ISALECUST' ) PD on T.PTypeId = PD.PTypeId");
            strTotal.Append(@" WHERE   mi.PTypeId=T.PTypeId");
            int rows = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExecuteSql(strTotal.ToString());
            string strSql = "select count(1)from (" + strSql2.ToString() + ") as yy";
            DataSet ds = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql);
            // count is the number of StoreAll rows with StoreQua > 0, taken independently of the
            // paged report query.
            string strPage = "select count(1) from StoreAll where StoreQua>0";
            DataTable stbo = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strPage).Tables[0];
            count = int.Parse(stbo.Rows[0][0].ToString());
            // OFFSET skips earlier pages in price-descending order: pageSize 20 and page 2 give
            // OFFSET 20 ROWS FETCH NEXT 20 ROWS ONLY.
            strPage = "SELECT * FROM (" + strTotal.ToString() + ") r order by price DESC OFFSET " + (pageSize * (page - 1)) + " ROWS FETCH NEXT " + pageSize + " ROWS ONLY";
            stbo = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strPage.ToString()).Tables[0];
            return stbo;
        }
        #endregion

        public override DataTable GetPtypeById(string typeId, string DBName)
        {
            // Returns the ptype rows whose number equals typeId, an empty table when none match.
            string sql = string.Format("SELECT * FROM ptype WHERE number ='{0}'", EscapeSqlLiteral(typeId));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        public override bool DelPtypeAlarmSetNull(string DBName)
        {
            // Under SQL Server's trailing-space comparison '' equals ' ', so rows already empty or
            // NULL are skipped; the result is true only when at least one row was cleared.
            string sql = "UPDATE ptype SET ptypeDef3 ='' WHERE ptypeDef3 <> ' '";
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }
    }


}
