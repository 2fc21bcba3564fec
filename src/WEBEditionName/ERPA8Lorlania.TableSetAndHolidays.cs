/*
 * Implements this edition's overrides for bill lists and previews, the TABLESET menu table,
 * holiday records and stock alarm rows. Each method builds SQL text and runs it through the helper
 * that SQLDBManger.getDbHelper returns for the given database name. Filter arguments such as
 * btypeid, loginid, typeName or StartTime are whole SQL conditions appended after " and ". Single
 * values go through EscapeSqlValue and are quoted. GetBillListData and GetPtypeStock first read
 * the server version and run schema statements before querying. GetPtypeById and
 * DelPtypeAlarmSetNull read and clear the AlarmService rows that GetPtypeStock inserts.
 */
using System;
using System.Linq;
using System.Text;
using DBUtility.DBManager;
using System.Data;

namespace DBUtility.WEBEditionName
{
    /// <summary>
    /// 鼎新ERP（商贸版）【旧版】(erp8.0-90)方法
    /// </summary>
    public partial class ERPA8Lorlania : BaseWEBEditionName
    {
        /// <summary>
        /// （有条件）获取单据列表(按收银/制单员id)
        /// </summary>
        public override DataTable GetBillListData(string btypeid, string loginid, int pageSize, int pIndex, ref int recordCount, string DBName)
        {
            // With both arguments set, strWhere becomes " and <btypeid>  and <loginid> ", so the
            // two conditions are ANDed; with neither set it stays empty and "where 1=1" alone
            // applies.
            string strWhere = "";
            //1（有条件 商贸专用）类型ID
            if (!string.IsNullOrEmpty(btypeid))
            {
                strWhere = " and " + btypeid + " ";
            }

            //1（有条件 商贸专用）收银员/制单员ID
            if (!string.IsNullOrEmpty(loginid))
            {
                strWhere += " and " + loginid + " ";
            }

            StringBuilder strSql = new StringBuilder();
            string DbType = "";

            #region 获取数据库类型
            string sqlDbType = "select @@version";
            // sqltoname takes column 0 of the "select @@version" result, and the Oracle branch
            // runs only when that text equals "Oracle" exactly.
            DbType = SQLDBManger.getDbHelper(DBName).sqltoname(sqlDbType, 0);
            #endregion
            if (DbType == "Oracle")
            {
                #region 创建主表视图(oracle)
                strSql = new StringBuilder();
                // This view has no joins, but because both statements use CREATE OR REPLACE, the
                // unconditional statement below replaces it whichever branch ran.
                strSql.Append("CREATE OR REPLACE VIEW view_BillDetailList AS select b.*,dbo.GetTradeName(b.KDTypeID) as typeName,dbo.getPTypeName(b.PTypeID) as PtypeName,dbo.getPTypeNumber(b.PTypeID) as PtypeNumber,dbo.getPType2Name(b.p2id) as PType2Name,dbo.getBrandName(b.BrandID) as BrandName,dbo.getUserName(b.EmpID) as EmpName from dbo.getFieldData('BillDetail') b ");
                SQLDBManger.getDbHelper(DBName).ExecuteSql(strSql.ToString());
                #endregion
            }

            #region 创建主表视图
            strSql = new StringBuilder();
            strSql.Append("CREATE OR REPLACE VIEW view_BillDetailList AS select b.*,dbo.GetTradeName(b.KDTypeID) as typeName,dbo.getPTypeName(b.PTypeID) as PtypeName,dbo.getPTypeNumber(b.PTypeID) as PtypeNumber,dbo.getPType2Name(b.p2id) as PType2Name,dbo.getBrandName(b.BrandID) as BrandName,dbo.getUserName(b.EmpID) as EmpName from dbo.getFieldData('BillDetail') b ");
            strSql.Append(" LEFT JOIN dbo.Ptype pt ON b.PTypeID = pt.TypeID ");
            strSql.Append(" LEFT JOIN dbo.Ptype2 p2 ON b.P2ID = p2.TypeID ");
            strSql.Append(" LEFT JOIN dbo.PosTran p ON b.PosID = p.POSID ");
            strSql.Append(" LEFT JOIN dbo.Brand br ON b.BrandID = br.TypeID ");
            SQLDBManger.getDbHelper(DBName).ExecuteSql(strSql.ToString());
            string sql = "select count(*) from (select distinct p.billname billname, p.billnumber billnumber ,p.currentbalance, p.Manager manager from dbo.getFieldData('BillDetail') b " +
                " left join ptype pt on b.ptypeid = pt.typeid left join ptype2 p2 on b.p2id = p2.typeid left join postran p on b.posid = p.posid left join brand br on b.brandid = br.typeid where 1=1 " + strWhere;
            SQLDBManger.getDbHelper(DBName).ExecuteSql(sql);
            #endregion
            #region 查询数据
            strSql = new StringBuilder();
            // The outer select numbers the page's rows with row_number in posid-descending order
            // and sorts the final result the same way.
            strSql.Append("select * from (select v.*,row_number() over(order by v.posid desc) as row from ");
            // Manager is 1 only when p.manager is '1' and 0 otherwise; detailCount counts the
            // bill's BillDetail lines and BuyCount sums their qty.
            strSql.Append(" (select top " + pageSize + " b.posid,p.billnumber,p.billname,CONVERT(DATETIME,p.sellerdate,120) as OpenTime,isnull(case p.manager when '1' then 1 else 0 end,0) as Manager,");
            strSql.Append(" isnull((select COUNT(1) as detailcount from dbo.getFieldData('BillDetail') bd where bd.posid = b.posid ),0) as detailCount,sum(b.qty) as BuyCount from dbo.getFieldData('BillDetail') b");
            strSql.Append(" left join PosTran p on b.posid = p.posid ");
            strSql.Append(" where 1=1 " + strWhere);
            // Bills that have any ZhuTran row with a non-null USERCODE for the same POSID are left
            // out.
            strSql.Append(" AND not EXISTS(SELECT 1 FROM dbo.getFieldData('ZhuTran') ZhuTran WHERE ZhuTran.POSID = P.POSID AND USERCODE IS NOT NULL) ");
            // pIndex is 1-based: pageSize 20 and pIndex 3 give Page1 = 40, so the 40 highest
            // posids are skipped and up to 20 bills follow; pIndex 1 gives "top 0", which skips
            // nothing.
            int Page1 = (pIndex - 1) * pageSize;
            strSql.Append(" and b.posid not in (select top " + Page1 + " posid from dbo.getFieldData('BillDetail') order by posid desc) ");
            // Only bills whose SellerBank appears in the sellerbank data are listed.
            strSql.Append(" and P.SellerBank in (Select Bank from dbo.getFieldData('sellerbank') )");
            strSql.Append(" GROUP BY b.posid,p.billname,p.billnumber,p.sellerdate,p.Manager");
            strSql.Append(" ) v ) t ");
            strSql.Append(" order by posid desc ");
            // recordCount counts rows of view_BillDetailList as built above, so strWhere and the
            // page filters do not affect it.
            string strSqlCount = String.Format("select count(*)" +
                 " from view_BillDetailList p");
            recordCount = Convert.ToInt32(SQLDBManger.getDbHelper(DBName).Query(strSqlCount).Tables[0].Rows[0][0]);
            DataSet ds = SQLDBManger.getDbHelper(DBName).Query(strSql.ToString());
            DataTable dt = ds.Tables[0];
            return dt;
            #endregion
        }


        /// <summary>
        /// 获取tableset中未隐藏的菜单(tableset专用)
        /// </summary>
        public override DataTable GetTableSet(string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Visible menu rows have EKTYPE other than 96, DYNAMIC null or 1, a non-blank
            // TABLENAME, and a Num other than DingDan or ZhuanHuo; UpdatSetIsHide with isHide "96"
            // therefore drops a row from this list.
            strSql.Append("	SELECT * FROM TABLESET WHERE EKTYPE!=96 ");
            strSql.Append(" AND (DYNAMIC IS NULL OR DYNAMIC=1) AND LEN(LTRIM(TABLENAME))>0 ");
            strSql.Append(" AND Num NOT IN ('DingDan','ZhuanHuo') ");
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// 获取所有tableset表（tableset专用）
        /// </summary>
        public override DataTable GetTableSetAll(string DbName)
        {
            StringBuilder strSql = new StringBuilder();
            // Unlike GetTableSet, this keeps dynamic and blank-name rows and excludes Collection
            // and Drawing instead of DingDan and ZhuanHuo.
            strSql.Append("	SELECT * FROM TABLESET WHERE EKTYPE!=96 ");
            strSql.Append(" AND Num NOT IN ('Collection','Drawing') ");
            return SQLDBManger.getDbHelper(DbName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// 移动单据菜单位置(tableset专用)
        /// </summary>
        public override bool TabSetMove(string Num, string Sort, string Numon, string Sorton, string DBName)
        {
            // All four arguments are required; if any is null or empty, false is returned without
            // touching the database.
            if (!string.IsNullOrEmpty(Num) && !string.IsNullOrEmpty(Sort) && !string.IsNullOrEmpty(Numon) && !string.IsNullOrEmpty(Sorton))
            {
                // Sort and Sorton must be integer text, or Convert.ToInt32 throws. With Sort "5"
                // and Sorton "3", Num gets SORT 4 and Numon also gets 4. The two UPDATE statements
                // are joined into one batch.
                string strSql = string.Format("UPDATE TABLESET SET SORT={0} WHERE NUM='{1}'", Convert.ToInt32(Sort) - 1, EscapeSqlValue(Num));
                strSql += string.Format("UPDATE TABLESET SET SORT={0} WHERE NUM='{1}'", Convert.ToInt32(Sorton) + 1, EscapeSqlValue(Numon));
                // True only when more than one row was affected in total, as when each UPDATE
                // matches one row.
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 1;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 更改单据菜单是否隐藏(tableset专用)
        /// </summary>
        /// <returns>bool</returns>
        public override bool UpdatSetIsHide(string isHide, string BillName, string DBName)
        {
            // isHide must parse as an integer, or int.Parse throws; the number is stored as EKType
            // as is. True when at least one row's Num equals BillName.
            string strSql = string.Format(" UPDATE dbo.TableSet SET EKType={0} WHERE Num = '{1}'", int.Parse(isHide), EscapeSqlValue(BillName));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 0;
        }

        /// <summary>
        /// 预览图片
        /// </summary>
        /// <returns>dt</returns>
        public override DataTable ImageViewShow(string Billid, string typeName, string DBName)
        {
            string btype = string.Empty;
            //1（有条件 商贸专用）类型"
            if (!string.IsNullOrEmpty(typeName))
            {
                btype = " and " + typeName + " ";
            }

            // One row per detail line of the bill whose posid equals Billid. billname fills
            // BillID, BilName and BillName, CollType is always 0, and Discount is 0 when Qty is 0.
            string strSql = "select billname as BillID,billNumber as Bill_Number,bptypename as BuyTypeID,billname as BilName,CONVERT(DateTime,selldate,111) as SellDate,"
                + " hopper as Hopper,manager as Manager,mag_total as Proceeds,diny as Diny,CollType as CollType,thiny,BillName,ptypename,stypename,"
                + "BuyCount,SalesPrice,Discount,Amount,spec,unitname,ptypecode,size,brandname,mass from (select d.BillName,p.RealTotal,p.BillNumber,b1.typeName as ptypename,b2.typeName as stypename,"
                + " d.Qty as BuyCount,d.RPrice as SalesPrice,case when d.Qty=0 then 0 else d.Discount end as Discount,d.RealTotal as Amount,d.spec,"
                + " d.Unit as unitName,d.PTypeNumber as ptypecode,d.Size,d.BrandName,d.Weight as Mass,bp.TypeName as BPTypeName,p.Hopper,p.Manager,p.MAG_Total,p.Diny,p.ThinY,0 as CollType,p.SellerDate from dbo.getFieldData('BillDetail') d "
                + " left join PosTran p on d.posid=p.posid"
                + " left join BuyType bp on p.BuyTypeID = bp.TypeID"
                + " left join PType b1 on d.ptypeid=b1.typeid "
                + " left join Ptype2 b2 on d.p2id=b2.typeid where 1=1 and d.posid='" + EscapeSqlValue(Billid) + "'" + btype + ") temp";
            return SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }

        /// <summary>
        /// 保存考勤假日
        /// </summary>
        public override int SaveHoliday(string KaoqinDate, string type, string DBName)
        {
            // The "if not exists" guard means a repeated KaoqinDate and type pair adds no row. A
            // new row gets CreateUserID 1 and the current local time formatted as yyyy-MM-dd
            // HH:mm:ss.
            string strSql2 = "if not exists (select 1 from HolidayRecord where KaoqinDate='" + EscapeSqlValue(KaoqinDate) + "' and AccountType='" + EscapeSqlValue(type) + "') ";
            strSql2 += " insert into HolidayRecord(CreateUserID,KaoqinDate,AccountType,CreateTime) values (1,'" + EscapeSqlValue(KaoqinDate) + "','" + EscapeSqlValue(type) + "','" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "')";
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql2);
        }

        /// <summary>
        /// 获取考勤假日列表
        /// </summary>
        public override DataTable GetHolidayList(string aType, string DBName)
        {
            // The left join keeps every holiday row, with HolidayRecord columns null where no
            // record matches; an empty aType returns all holidays.
            string strSql = "select * from holiday h left join holidayrecord hr on h.num=hr.accounttype and hr.kaoqindate=h.kaoqndate";
            if (!string.IsNullOrEmpty(aType))
            {
                strSql += " where h.num='" + EscapeSqlValue(aType) + "'";
            }
            return SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }

        /// <summary>
        /// 从考勤假期表中删除指定的假期记录
        /// </summary>
        public override int DelHolidayData(string num, string DBName)
        {
            // num must parse as a long, or long.Parse throws before any SQL runs.
            string strSql = "delete from HolidayRecord where recid=" + long.Parse(num) + " ";
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql);
        }

        /// <summary>
        /// 预警表
        /// </summary>
        public override DataTable GetPtypeStock(string StartTime, string EndTime, string cusid, string empid, int pageSize, int page, ref int count, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            string strWhere = "";
            if (!string.IsNullOrEmpty(StartTime))
            {
                strWhere += " and " + StartTime + " ";
            }
            if (!string.IsNullOrEmpty(EndTime))
            {
                strWhere += " and " + EndTime + " ";
            }
            if (!string.IsNullOrEmpty(cusid))
            {
                strWhere += " and " + cusid + " ";
            }
            if (!string.IsNullOrEmpty(empid))
            {
                strWhere += " and " + empid + " ";
            }
            strSql.Append("  select stock.TypeID,stock.TypeNumber,ptype.Typename,unit.typename as unitname,sum(storage.Qty) as StockNum,stock.AlarmDays,stock.AlarmCount,sum(storage.Amount) as AlarmAmount");
            strSql.Append("  from (select *,DATEDIFF(day,isnull(SellDate , getdate()),getdate()) as saleday from (select a.TypeID,a.TypeNumber,max(p.SellDate) as SellDate from storage s");
            strSql.Append("  left join PType a on s.PTypeID=a.TypeID");
            // strWhere lands inside the parentheses. Because AND binds tighter than OR, the
            // conditions apply only to the s.Qty>a.MinStockQty branch, not to s.Qty<a.MinStockQty.
            strSql.Append("  left join posTran p on s.POSID=p.POSID where (s.Qty<a.MinStockQty or s.Qty>a.MinStockQty " + strWhere);
            // Only posTran rows with type 50 count. Each group keeps its latest SellDate, and
            // saleday is the days since that date, or 0 when there is none, because isnull falls
            // back to getdate().
            strSql.Append(" ) and p.type=50 group by a.TypeID,a.TypeNumber,p.Recorder) as t) as stock  ");
            // Stock rows are joined back to every storage row of the product, so StockNum and
            // AlarmAmount total all its storage quantities and amounts.
            strSql.Append("  left join storage on storage.PTypeID=stock.TypeID left join PType ptype on ptype.TypeID=stock.TypeID left join PType2 unit on unit.TypeID=ptype.UnitID where ((getdate()-stock.saleday)>ptype.ExecDays) or ((getdate()-stock.saleday)<ptype.ExecDays) ");
            strSql.Append(" group by stock.TypeID,stock.TypeNumber,ptype.TypeName,stock.AlarmDays,stock.AlarmCount,unit.typename ");
            StringBuilder TSSql = new StringBuilder();
            string DbType = "";
            string sqlDbType = "select @@version";
            // Same version check as GetBillListData. The Oracle branch drops AlarmService's
            // DISReasons column before the statements below add it.
            DbType = SQLDBManger.getDbHelper(DBName).sqltoname(sqlDbType, 0);
            if (DbType == "Oracle")
            {
                TSSql = new StringBuilder();
                TSSql.Append("ALTER TABLE AlarmService DROP( DISReasons)");
                int fs = SQLDBManger.getDbHelper(DBName).ExecuteSql(TSSql.ToString());
            }
            TSSql = new StringBuilder();
            // These four statements are appended without separators and sent in one ExecuteSql
            // call.
            TSSql.Append("ALTER TABLE AlarmService ADD (DISReasons  varchar2(20))");
            TSSql.Append("ALTER TABLE STOCK DROP( DISReasons )");
            TSSql.Append("ALTER TABLE STOCK ADD (DISReasons  varchar2(20))");
            TSSql.Append(" Create Or Replace View StockInfo As select a.discode,a.typeid,a.typename,a.AlarmDays,a.instock,a.AlarmCount,a.TypeNumber,a.Typecode,f.typename as unitname,a.DISReasons from STOCK a LEFT OUTER JOIN PType2 f on a.UnitID = f.TypeID");
            SQLDBManger.getDbHelper(DBName).ExecuteSql(TSSql.ToString());
            // The alarm select built above becomes the source of an INSERT into AlarmService.
            string sql = "insert into AlarmService " + strSql.ToString();
            DataSet ds = SQLDBManger.getDbHelper(DBName).Query(sql);
            // count is every AlarmService row, including rows inserted by earlier calls, since
            // nothing here empties the table; DelPtypeAlarmSetNull does that.
            string sqlcount = "select count(*) from AlarmService";
            DataTable dtcount = SQLDBManger.getDbHelper(DBName).Query(sqlcount).Tables[0];
            count = int.Parse(dtcount.Rows[0][0].ToString());
            // Rows are numbered by TypeID; pageSize 10 and page 2 return rowNum 11 through 20.
            sql = "declare @size int = " + pageSize + "; declare @page int = " + page + "; select * from (select row_number() over(order by TypeID) as rowNum,* from AlarmService) Temp where rowNum > @size*(@page-1) and rowNum <= @size*@page";
            dtcount = SQLDBManger.getDbHelper(DBName).Query(sql.ToString()).Tables[0];
            return dtcount;
        }

        /// <summary>
        /// 获取预警表中的记录（预警后操作记录表）
        /// </summary>
        public override DataTable GetPtypeById(string typeId, string DBName)
        {
            // Returns the AlarmService rows whose TypeID equals typeId, which GetPtypeStock
            // inserted.
            string strSql = "select * from dbo.getFieldData('AlarmService') where TypeID='" + EscapeSqlValue(typeId) + "'";
            return SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }

        /// <summary>
        /// 删除预警表中的记录（预警后操作记录表）
        /// </summary>
        public override bool DelPtypeAlarmSetNull(string DBName)
        {
            // No WHERE clause: every row in the AlarmService data is deleted, and true means at
            // least one row was removed.
            string strSql = " delete from dbo.getFieldData('AlarmService') ";
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 0;
        }
    }
}
