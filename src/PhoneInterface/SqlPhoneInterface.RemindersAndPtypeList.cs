/*
 * Builds SQL Server queries for the phone interface and runs each one through the helper that
 * getDbHelper returns for the named database, returning the first table of the result. Three
 * report methods look at SaleOrderMain rows for one user value and a date range; they compare
 * dates as 'yyyy-mm-dd' text from convert style 120, so bdate and edate must use that form.
 * GetPtypeList and GetStockList first read the users table to set three '是'/'否' flags, and those
 * flags decide whether products are limited to ones with Purch rows for the login. Every value
 * placed into the SQL text goes through SqlValue, and no state is kept between calls.
 */
using System;
using System.Linq;
using System.Data;
namespace DBUtility.PhoneInterface
{
    public partial class SqlPhoneInterface : BasePhoneInterface
    {
        /// <summary>
        /// Doubles each single quote so the value stays inside a single-quoted SQL literal. Null is
        /// returned unchanged, and C# string concatenation turns null into empty text, so a null
        /// argument ends up as ''.
        /// </summary>
        private static string SqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns one row per order detail line of orders with state '已审核' and Isbustype 'A' for
        /// UserID ename whose TroubleTime day falls in the range, newest first. Each line is
        /// matched to that order's ScareMain rows in the '草拟单' state.
        /// </summary>
        public override DataTable JsonGetXuBaifang(string DbName, string ename, string bdate, string edate)
        {
            DataTable ta = new DataTable();
            // xxfbl is 1 when CSqm is non-empty. clrq is the draft's InBDate, or a fixed fallback
            // date when isdate rejects it. With no matching draft, InBDate is null, so isdate
            // gives 0 and the fallback is used, while the null crdate makes the comparison unknown
            // and clfbl 0.
            string sql = "Select a.BillNo,ptypename=c.fullname,amount=xsl," +
              "xxfbl=(CASE WHEN CSqm='' or isnull(CSqm,'')='' THEN 0 ELSE 1 END), " +
              "clfbl=(CASE WHEN case when isdate(f.InBDate) =0 then '2010-01-01' else f.InBDate end>=f.crdate THEN 1 ELSE 0 end), " +
              "clrq=case when isdate(f.InBDate) =0 then '2010-01-01' else f.InBDate end " +
              "from SaleOrderMain a " +
              "left join SaleOrderdetail b on a.BillNo=b.BillNo" +
              " left join ptype c on b.PTypeid=c.ptypeid" +
              " left join Staff d on d.StaffCode=a.opuid" +
              " left join (select fbillno,inbdate,crdate from ScareMain ma where billstate='草拟单') f on a.BillNo=f.fbillno where a.state='已审核' and a.Isbustype='A' and a.UserID='" + SqlValue(ename) + "' and convert(char(10),a.TroubleTime,120) between '" + SqlValue(bdate) + "' and '" + SqlValue(edate) + "' order by a.TroubleTime desc";
            ta = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            return ta;
        }

        /// <summary>
        /// Produces one row per day of received ('已收款') orders for StafferCode ename in the range
        /// by joining five derived tables on the day text. fkby sums AReceiveAmount over all
        /// business types and fkbf over Isbustype 'A' only; rfkbf and yfkbf are the matching order
        /// counts; ptypename is the largest product fullname seen that day.
        /// </summary>
        public override DataTable JsonGetXuyifang(string DbName, string ename, string bdate, string edate)
        {
            DataTable ta = new DataTable();
            // The derived tables are joined through the where clause, so they act as inner joins,
            // and a day appears only if every part has a row for it. That means a day with no
            // Isbustype 'A' orders is dropped. The distinct SaleOrderDetail bill list and the
            // per-bill max ScareMain crdate return at most one row per bill.
            string sql = @"select opdate,pt.ptypename,fkby,fkbf, kc.fbl as rfkbf, yf.fbl as yfkbf from (select convert(char(10),a.BillDate,120) as opdate,
 isnull(sum(a.AReceiveAmount),0) as fkby
  from SaleOrderMain a left  join STypehr b on a.STypeID=b.STypeID left   join (select distinct BillNo from SaleOrderDetail) c on a.BillNo=c.BillNo " +
  " left  join  (select max(crdate) crdate,fbillno from ScareMain group by fbillno) dw on a.BillNo=dw.fbillno  where a.IsOp='已收款' and convert(char(10),a.BillDate,120) between '" + SqlValue(bdate) + "' and '" + SqlValue(edate) + "' and a.StafferCode='" + SqlValue(ename) + "' group by a.BillDate) dm,(select convert(char(10),a.BillDate,120) as opdate1,isnull(sum(a.AReceiveAmount),0) as fkbf from SaleOrderMain a left  " +
  "join STypehr b on a.STypeID=b.STypeID left   join (select distinct BillNo from SaleOrderDetail) c on a.BillNo=c.BillNo left  join  (select max(crdate) crdate,fbillno from ScareMain group by fbillno) dw on a.BillNo=dw.fbillno where a.IsOp='已收款' and convert(char(10),a.BillDate,120)<='" + SqlValue(edate) +
  "' and convert(char(10),a.BillDate,120)>='" + SqlValue(bdate) + "' and a.StafferCode='" + SqlValue(ename) + "' and a.isbustype='A' group by a.BillDate) bf,(select count(*) as fbl,opdate2 from (select convert(char(10),a.BillDate,120) as opdate2,a.AReceiveAmount " +
  " from SaleOrderMain a left  join STypehr b on a.STypeID=b.STypeID left   join (select distinct BillNo from SaleOrderDetail) c on a.BillNo=c.BillNo left  join  (select max(crdate) crdate,fbillno from ScareMain group by fbillno) dw on a.BillNo=dw.fbillno " +
  "where a.IsOp='已收款' and convert(char(10),a.BillDate,120) between '" + SqlValue(bdate) + "' and '" + SqlValue(edate) + "' and a.StafferCode='" + SqlValue(ename) + "') bf group by opdate2) kc," +
  "(select count(*) as fbl,opdate3 from (select convert(char(10),a.BillDate,120) as opdate3 from SaleOrderMain a where a.IsOp='已收款' and a.isbustype='A' and convert(char(10),a.BillDate,120) between '" + SqlValue(bdate) + "' and '" + SqlValue(edate) + "' and a.StafferCode='" + SqlValue(ename) + "') yb group by opdate3) yf," +
  "(select convert(char(10),a.BillDate,120) as opdate4,max(p.fullname) as ptypename from SaleOrderMain a left join SaleOrderDetail c on a.BillNo=c.BillNo left join ptype p on c.PTypeID=p.ptypeid where a.IsOp='已收款' and convert(char(10),a.BillDate,120)<='" + SqlValue(edate) +
  "' and convert(char(10),a.BillDate,120)>='" + SqlValue(bdate) + "' and a.StafferCode='" + SqlValue(ename) + "' group by convert(char(10),a.BillDate,120)) pt where dm.opdate=bf.opdate1 and dm.opdate=kc.opdate2 and dm.opdate=yf.opdate3 and dm.opdate=pt.opdate4 group by opdate,pt.ptypename,fkby,fkbf,kc.fbl,yf.fbl";
            ta = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            return ta;
        }

        /// <summary>
        /// Counts approved Isbustype 'A' orders per LoginID and TroubleTime day for UserID ename.
        /// Logins listed in Users with allowlogins=1 and a workdate in the range may be excluded
        /// first.
        /// </summary>
        public override DataTable JsonGetWeifang(string DbName, string ename, string bdate, string edate)
        {
            DataTable ta = new DataTable();
            string sql1 = "";
            string sql = "select LoginID from Users where allowlogins=1 and convert(char(10),workdate,120)<='" + SqlValue(edate) + "' and convert(char(10),workdate,120)>='" + SqlValue(bdate) + "' and UserID ='" + SqlValue(ename) + "' group by LoginID";
            DataTable da = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            // The exclusion is used only when the lookup returned rows and its first LoginID is
            // non-empty. If there are no rows or that value is empty, the plain count in the other
            // branches runs.
            if (da.Rows.Count > 0)
            {
                if (da.Rows[0][0].ToString() != "")
                {
                    // Here the inner query already groups down to one row per LoginID and day, so
                    // the outer count(LoginID) gives shu = 1 for each such pair. The other two
                    // branches count the orders themselves.
                    sql1 = " select LoginID,tm,count(LoginID) as shu from (select LoginID, convert(char(10),a.TroubleTime,120) as tm from SaleOrderMain a where a.ISBusType='A' and a.State='已审核' and a.UserID='" + SqlValue(ename) + "' and convert(char(10),a.TroubleTime,120)<='" + SqlValue(edate) + "' and convert(char(10),a.TroubleTime,120)>='" + SqlValue(bdate) +
                           "' and a.LoginID not in (select LoginID from Users where allowlogins=1 and convert(char(10),workdate,120)<='" + SqlValue(edate) + "' and convert(char(10),workdate,120)>='" + SqlValue(bdate) + "' and UserID='" + SqlValue(ename) + "' group by LoginID) and convert(char(10),a.TroubleTime,120)<='" + SqlValue(edate) +
                           "' and convert(char(10),a.TroubleTime,120)>='" + SqlValue(bdate) + "' group by a.LoginID,convert(char(10),a.TroubleTime,120)) kc group by LoginID,tm";

                }
                else
                {
                    // Same query as the no-rows branch below: a direct count of orders per LoginID
                    // and day.
                    sql1 = "select LoginID, convert(char(10),a.TroubleTime,120) as tm, count(LoginID) as shu from SaleOrderMain a where a.ISBusType='A' and a.State='已审核' and a.UserID='" + SqlValue(ename) + "' and convert(char(10),a.TroubleTime,120)<='" + SqlValue(edate) + "' and convert(char(10),a.TroubleTime,120)>='" + SqlValue(bdate) + "' group by LoginID,convert(char(10),a.TroubleTime,120)";
                }
            }
            else
            {
                sql1 = "select LoginID, convert(char(10),a.TroubleTime,120) as tm, count(LoginID) as shu from SaleOrderMain a where a.ISBusType='A' and a.State='已审核' and a.UserID='" + SqlValue(ename) + "' and convert(char(10),a.TroubleTime,120)<='" + SqlValue(edate) + "' and convert(char(10),a.TroubleTime,120)>='" + SqlValue(bdate) + "' group by LoginID,convert(char(10),a.TroubleTime,120)";
            }
            ta = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sql1).Tables[0];
            return ta;
        }

        /// <summary>
        /// 款式竞争监控列表
        /// </summary>
        /// <param name="DBName"></param>
        /// <param name="loginid">账套ID</param>
        /// <param name="Parid">商品编号</param>
        /// <param name="UserCode">厂商编号</param>
        /// <param name="FullName">厂商</param>
        /// <param name="PY">商品拼音</param>
        /// <param name="Stand">商品规格</param>
        /// <param name="Type">商品类型</param>
        /// <returns></returns>
        public override DataTable GetPtypeList(string DBName, string loginid, string Parid, string UserCode, string FullName, string PY, string Stand, string Type)
        {
            // Each flag ends as '是' or '否', or stays empty when its lookup finds no row. gu comes
            // from the QXLB of the first users row. yi is set when some user has UserID equal to
            // loginid. wei is set when the user with LoginID equal to loginid has CostPriceCheck
            // '是'.
            string gu = "";
            string yi = "";
            string wei = "";
            // top 1 with no order by reads whichever users row the server returns first, not the
            // caller's row.
            string sql = "select top 1 * from users";
            DataTable dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            if (dt != null && dt.Rows.Count > 0)
            {
                if (dt.Rows[0]["QXLB"].ToString() == "0000000000")//表示是属于所有
                {
                    gu = "是";
                }
                else
                {
                    gu = "否";
                }
            }
            // The same loginid is matched against UserID here and against LoginID in the next
            // lookup.
            sql = "select top 1 * from users a where a.UserID='" + SqlValue(loginid) + "'";
            dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            if (dt != null && dt.Rows.Count > 0)
            {
                yi = "是";
            }
            else
            {
                yi = "否";
            }
            sql = "select top 1 * from users where LoginID='" + SqlValue(loginid) + "'";
            dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            if (dt != null && dt.Rows.Count > 0)
            {
                if (dt.Rows[0]["CostPriceCheck"].ToString() == "是")
                {
                    wei = "是";
                }
                else
                {
                    wei = "否";
                }
            }
            string mysql = "";
            string wheresql = " where 1=1";
            // Matches the product itself or any product whose ParID is Parid. The value "00000"
            // resets the clause, so all products are returned.
            if (!string.IsNullOrEmpty(Parid))
            {
                wheresql = wheresql + " and (a.PTypeID='" + SqlValue(Parid) + "' or a.ParID='" + SqlValue(Parid) + "')";
                if (Parid == "00000")
                {
                    wheresql = " where 1=1";
                }
            }
            // UserCode must not be null, because Trim is called on it. A non-blank code replaces
            // any Parid filter. It keeps products bought from providers with that code whose name
            // contains FullName, and also requires Stand and Type to contain the given text. A
            // null or empty value there becomes '%%', which matches any non-null column.
            if (!string.IsNullOrEmpty(UserCode.Trim()))
            {
                wheresql = " where 1=1";
                wheresql = wheresql + " and a.PTypeID in (select distinct(b.PTypeID) from Purch b where b.ProviderID in (select distinct(c.ProviderID) from PTypeBTypehr c where c.ProviderCode='" + SqlValue(UserCode) + "' and c.ProviderName like '%" + SqlValue(FullName) +
                           "%')) and a.Stand like '%" + SqlValue(Stand) + "%' and a.TypeName like '%" + SqlValue(Type) + "%'";
            }
            // Joins each product to its highest default-price ('默认价') BuyPrice and TaxRate, its
            // bcostdetail row count (mtype), and its unit name, which falls back to '套'. ClassID1
            // is '未开票' when TaxRate is 0 or missing. The PbarCode join e can repeat a product once
            // for each distinct OldPTypeID and Col2 pair, even though none of its columns are
            // selected.
            string basesql = @"select a.PTypeID,isnull(a.ProtoCode,'') as dwcode,isnull(a.FullName,'') as dwname,CreditQuota,isnull(b.BuyPrice,0) as buyprice,GuWenCheck,'被授权的固定顾问','被授权的固定客户'," +
                 "ChangeHei,ChangeWei,isnull(d.PType,0) as mtype,PMemo,AddLossRate,ISNULL(f.PEnumName,'套') PEnumName,UserCode as sptbm," +
                 "Status as spzt,HotType as spre,Top1,TypeName as lbname," +
                 "GroupName as fzname,FullPath as xlname,ClassID1=case when isnull(b.TaxRate,0)=0 then '未开票' else '已开票' end,a.Stand,(case    when isnull(SALETYPE,0) <> 0 and isnull(SALETYPE,0) = '1' then '可配送' else '没设置' end) as dps,WStatus,BomCheck from PType a left join (select PTypeID,max(BuyPrice) BuyPrice,max(TaxRate) TaxRate from  " +
                 "PBuyPrice where DefaultBargain='默认价' group by PTypeID) b" +
                 " on b.PTypeID=a.PTypeID left join (select count(ptypeid) PType,ptypeid from bcostdetail group by ptypeid ) d on d.PTypeID=a.PTypeID " +
                 "left JOIN PEnum f ON a.ConvertiveUnit=f.PEnum left join(" +
                 "select PTypeID,OldPTypeID,Col2 from PbarCode group by PTypeID,OldPTypeID,Col2) e on a.Ptypeid=e.PTypeID";
            // The Purch filter on LoginID is added only when gu is '是', wei is not '是' and yi is
            // not '是'. Every other case returns the full filtered list ordered by PTypeID.
            if (gu == "是" && wei != "是")
            {
                if (yi == "是")
                {
                    mysql = basesql + wheresql + " order by a.PTypeID";
                }
                else
                {
                    // This branch adds no order by, so row order is left to the server.
                    mysql = basesql + wheresql + " and a.PTypeID in (select distinct(PTypeID) from Purch where LoginID='" + SqlValue(loginid) + "')";
                }
            }
            else
            {
                mysql = basesql + wheresql + " order by a.PTypeID";
            }

            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(mysql).Tables[0];
        }

        /// <summary>
        /// 款式竞争监控的库存列表
        /// </summary>
        /// <param name="DBName"></param>
        /// <param name="loginid">账套ID</param>
        /// <param name="parid">款式编号</param>
        /// <returns></returns>
        public override DataTable GetStockList(string DBName, string loginid, string parid)
        {
            // The flags work as in GetPtypeList, except that the yi and wei lookups run only when
            // users has a first row. With an empty users table all three stay empty and the
            // unrestricted query runs.
            string gu = "";
            string yi = "";
            string wei = "";
            string sql = "select top 1 * from users";
            DataTable dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            if (dt != null && dt.Rows.Count > 0)
            {
                if (dt.Rows[0]["QXLB"].ToString() == "0000000000")//表示是属于所有
                {
                    gu = "是";
                }
                else
                {
                    gu = "否";
                }
                sql = "select top 1 * from users a where a.UserID='" + SqlValue(loginid) + "'";
                dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
                if (dt != null && dt.Rows.Count > 0)
                {
                    yi = "是";
                }
                else
                {
                    yi = "否";
                }
                sql = "select top 1 * from users where LoginID='" + SqlValue(loginid) + "'";
                dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
                if (dt != null && dt.Rows.Count > 0)
                {
                    if (dt.Rows[0]["CostPriceCheck"].ToString() == "是")
                    {
                        wei = "是";
                    }
                    else
                    {
                        wei = "否";
                    }
                }
            }

            string wheresql = " where 1=1";
            string mysql = "";
            // Unlike GetPtypeList, this filter is added even when parid is empty. A null or empty
            // parid then matches only PTypeID or ParID equal to ''. "00000" removes the filter.
            wheresql = wheresql + " and (t.PTypeID='" + SqlValue(parid) + "' or t.ParID='" + SqlValue(parid) + "')";
            if (parid == "00000")
            {
                wheresql = " where 1=1";
            }
            // Groups vStock by store, warehouse, product and color. wwkc is '有货' when the summed
            // StockQty minus LockQty is positive, otherwise '无货'. sl1 and sl2 are constant '0'.
            // Wrapping the query as t lets the appended where clause filter on t.PTypeID and
            // t.ParID.
            string basesql = @"select * from (select STypeID,KTypeID,a.PTypeID,a.ParID,v.ColorID,wwkc=case when isnull(sum(StockQty-LockQty),0)>0 then '有货' else '无货' end,PColor,'0' as sl1,PColor as vColorID,'0' as sl2 from vStock v left join (select a.*,pc.PColor from ptype a left join pcolor pc on a.ColorTypeID=pc.PColorID) a on v.PTypeID=a.PTypeID
                  GROUP BY STypeID,KTypeID,a.PTypeID,a.ParID,v.ColorID,a.ColorTypeID,a.PColor) t";
            // Same access rule as GetPtypeList: only gu '是', wei not '是' and yi not '是' limits
            // stock to products in Purch rows for loginid.
            if (gu == "是" && wei != "是")
            {
                if (yi == "是")
                {
                    mysql = basesql + wheresql;
                }
                else
                {
                    mysql = basesql + wheresql + " and t.PTypeID in (select distinct(PTypeID) from Purch where LoginID='" + SqlValue(loginid) + "')";
                }
            }
            else
            {
                mysql = basesql + wheresql;
            }

            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(mysql).Tables[0];
        }
    }
}
