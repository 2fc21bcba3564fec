/*
 * Builds and runs SQL Server queries for product stock listings, a product lookup, clearing a
 * product key column, per-customer alarm settings and an unpaged stock export. Each method
 * concatenates its filters into SQL text, escaping inputs through SqlText, and sends it through
 * the helper returned by SQLDBManger.getDbHelper for the given DBName. GetPtypeStock fills a
 * temporary table and then counts and pages it in separate calls. GetCusPtypeAlarmSet first makes
 * sure the customer has a settings row, adds settings rows for products, and then reads the active
 * product list.
 */
using System;
using System.Text;
using System.Data;
using DBUtility.DBManager;

namespace DBUtility.WEBEditionName
{
    public partial class WebEditionDataAccess2 : BaseWEBEditionName
    {
        /// <summary>
        /// Returns one page of products that have at least one View_errcode row matching the
        /// optional time, cusid and empid filters, and sets count to the total number of matched
        /// rows before paging.
        /// </summary>
        public override DataTable GetPtypeStock(string StartTime, string EndTime, string cusid, string empid, int pageSize, int page, ref int count, string DBName)
        {
            StringBuilder sqlStr2 = new StringBuilder();

            #region 查询条件
            // Each non-empty filter adds an "and" clause on top of "WHERE 1=1", so when all four
            // filters are empty every ptypeid in View_errcode qualifies.
            string tsql = "";
            if (!string.IsNullOrEmpty(StartTime))
            {
                tsql = tsql + " and a.ctime>='" + SqlText(StartTime) + "'";
            }
            if (!string.IsNullOrEmpty(EndTime))
            {
                tsql = tsql + " and a.ctime<='" + SqlText(EndTime) + "'";
            }
            if (!string.IsNullOrEmpty(cusid))
            {
                tsql = tsql + " and a.cusid='" + SqlText(cusid) + "'";
            }
            if (!string.IsNullOrEmpty(empid))
            {
                tsql = tsql + " and a.empid='" + SqlText(empid) + "'";
            }
            #endregion

            sqlStr2.Append(" SELECT p.id AS ptypeid,");
            sqlStr2.Append(" p.TypeID AS xtypeid,");
            sqlStr2.Append(" ptypename AS ptypeName,");
            // A null stocknum becomes 0 and is converted to bigint to fit the stocknum column of
            // #t2.
            sqlStr2.Append(" convert(bigint, isnull(p.stocknum, 0)) AS stocknum,");
            sqlStr2.Append(" p.TypeSize AS typeSize,");
            sqlStr2.Append(" p.itemcode AS itemCode,");
            sqlStr2.Append(" p.matericode AS mateRiCode,");
            sqlStr2.Append(" p.ggxh AS ggxh,");
            sqlStr2.Append(" p.num AS jhzje,");
            sqlStr2.Append(" p.rnum AS lsjje,");
            sqlStr2.Append(" p.pihao AS pihao,");
            sqlStr2.Append(" p.picname AS picname,");
            sqlStr2.Append(" p.keyno AS RecyclingKey,");
            sqlStr2.Append(" p.ylkkey AS ylkkey,");
            sqlStr2.Append(" p.gudingzichan,");
            sqlStr2.Append(" b.btypename AS brandName");
            sqlStr2.Append(" FROM jxc_ptype p");
            sqlStr2.Append(" LEFT JOIN jxc_btype b ON p.UnitID = b.ID");
            // The IN subquery only chooses which products appear; View_errcode columns are not
            // returned, so a product with many matching rows still yields one row.
            sqlStr2.Append(" WHERE p.id in (select [ptypeid] from View_errcode WHERE 1=1" + tsql + ")");
            // The GROUP BY repeats every selected column, so it only merges rows that are equal in
            // all of them.
            sqlStr2.Append(" GROUP BY p.id,p.TypeID,");
            sqlStr2.Append(" ptypename,stocknum,");
            sqlStr2.Append(" p.TypeSize,p.itemcode,");
            sqlStr2.Append(" p.matericode,p.ggxh,");
            sqlStr2.Append(" p.num,p.rnum,");
            sqlStr2.Append(" p.pihao,p.picname,");
            sqlStr2.Append(" p.keyno,p.ylkkey,");
            sqlStr2.Append(" p.gudingzichan, b.btypename");

            // The probe query forces the idx_lsjje_num_stocknum index hint. When sqltoname returns
            // the text "SqlException", the code treats the index as missing and creates it on
            // lsjje, num and stocknum. The result of the create is stored in res and not checked.
            string sqlStr = "select top 1 lsjje from jxc_ptype with(index(idx_lsjje_num_stocknum))";
            if (DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).sqltoname(sqlStr, 0) == "SqlException")
            {
                StringBuilder strSql1 = new StringBuilder();
                strSql1.Append("CREATE NONCLUSTERED INDEX idx_lsjje_num_stocknum ON jxc_ptype(lsjje,num,stocknum) ");
                bool res = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExecuteSql(strSql1.ToString()) > 0;
            }

            StringBuilder strSql = new StringBuilder();
            // Drops any #t2 left in the session, then recreates it. The IDENTITY id records insert
            // order, and the paging query below sorts on it.
            strSql.Append(" if object_id('tempdb..#t2') is not null drop table #t2");
            strSql.Append(" create table #t2(");
            strSql.Append(" id int IDENTITY(1,1),");
            strSql.Append(" ptypeid varchar(50),");
            strSql.Append(" xtypeid varchar(50),");
            strSql.Append(" ptypeName nvarchar(200),");
            strSql.Append(" stocknum bigint,");
            strSql.Append(" typeSize nvarchar(200),");
            strSql.Append(" itemCode nvarchar(200),");
            strSql.Append(" mateRiCode nvarchar(200),");
            strSql.Append(" ggxh nvarchar(200),");
            strSql.Append(" jhzje decimal(18,4),");
            strSql.Append(" lsjje decimal(18,4),");
            strSql.Append(" pihao nvarchar(200),");
            strSql.Append(" picname nvarchar(500),");
            strSql.Append(" RecyclingKey nvarchar(200),");
            strSql.Append(" ylkkey nvarchar(200),");
            strSql.Append(" gudingzichan nvarchar(50),");
            strSql.Append(" brandName nvarchar(200)");
            strSql.Append(" )");
            // #t2 is a session-local temporary table, so the insert, count and page queries that
            // follow only see it if they run in the same session as this create.
            int created = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExecuteSql(strSql.ToString());

            // Prefixing the SELECT with an INSERT column list turns it into an INSERT ... SELECT.
            // The column order must match the SELECT aliases one for one.
            string insertStr = " insert into #t2(ptypeid,xtypeid,ptypeName,stocknum,typeSize,itemCode,mateRiCode,ggxh,jhzje,lsjje,pihao,picname,RecyclingKey,ylkkey,gudingzichan,brandName)" + sqlStr2.ToString();
            DataSet ds = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(insertStr);

            //设置总记录数
            string ps = "select count(0) as qwe from #t2";
            DataTable pas = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(ps).Tables[0];
            // Reads the single count(0) value as the total row count returned to the caller
            // through ref count.
            count = int.Parse(pas.Rows[0][0].ToString());

            // Rows are numbered by id descending, so the most recently inserted rows come first.
            // The page holds rowNum values greater than pageSize*(page-1) and at most
            // pageSize*page. For example, pageSize=20 and page=3 return rows 41 to 60, and page=0
            // returns nothing.
            string sql = string.Concat(new object[] {
                "declare @pageSize int,@page int set @pageSize=", pageSize,
                " set @page=", page,
                " SELECT * FROM  (select row_number() over (order by id desc) as rowNum, * from (select * from #t2) t) T where T.rowNum >@pageSize*(@page-1) and T.rowNum<=@pageSize*@page" });
            pas = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql.ToString()).Tables[0];
            return pas;
        }

        /// <summary>
        /// 根据产品表id查询产品信息
        /// </summary>
        /// <param name="typeId"></param>
        /// <returns></returns>
        public override DataTable GetPtypeById(string typeId, string DBName)
        {
            // Matches on the typeId column, not on id, and can return several rows or an empty
            // table.
            string sql = "select * from jxc_ptype where typeId='" + SqlText(typeId) + "'";
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// 移除y灯key
        /// </summary>
        /// <returns></returns>
        public override bool DelPtypeAlarmSetNull(string DBName)
        {
            // Sets YLKKey to an empty string on every jxc_ptype row, with no WHERE clause.
            string strSql = "update jxc_ptype set YLKKey=''";
            // Returns true when at least one row was updated, and false when the table is empty.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 0;
        }

        /// <summary>
        /// 根据客户id和产品id查询预被灯key
        /// </summary>
        /// <param name="btypeid"></param>
        /// <param name="ptypeid"></param>
        /// <returns></returns>
        public override DataTable GetCusPtypeAlarmSet(string btypeid, string ptypeid, string DBName)
        {
            #region 该客户下的所有产品配置
            // Looks for the customer-level row, which has this btypeid and the fixed all-zero
            // ptypeid. This runs even when btypeid is empty.
            string sql_ptypeAlarmSet = "select * from PtypeAlarmSetCus where btypeid='" + SqlText(btypeid) + "' and ptypeid='000000000000000000'";
            DataTable dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql_ptypeAlarmSet).Tables[0];
            string guid = string.Empty;
            if (dt.Rows.Count > 0)
            {
                // When the customer row exists, its Id is reused as the id for every product row
                // inserted below.
                guid = dt.Rows[0]["Id"].ToString();
            }
            else
            {
                // Otherwise a new id from GenerateId is inserted as the customer row, with
                // maxValue and minvalue set to 0.
                guid = GenerateId();
                sql_ptypeAlarmSet = "insert into PtypeAlarmSetCus(id,btypeid,ptypeid,maxValue,minvalue) values('" + guid + "','" + SqlText(btypeid) + "','000000000000000000',0,0)";
                int ir = (DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql_ptypeAlarmSet));
            }
            #endregion

            #region 产品信息
            string btypename = "";
            if (!string.IsNullOrEmpty(btypeid))
            {
                // When btypeid is given, the final product list is limited to products that
                // already have a PtypeAlarmSetCus row for this customer. When btypeid is empty,
                // the list covers all active products.
                btypename = " and id in (select ptypeid from PtypeAlarmSetCus where btypeid='" + SqlText(btypeid) + "')";
            }
            #endregion

            #region 查询条件
            string str_in = string.Empty;
            string strTJsql = string.Empty;
            DataTable dtMAIN = new DataTable();
            if (string.IsNullOrEmpty(ptypeid))
            {
                // With no ptypeid list, no settings rows are added, and the method returns active
                // products (is_stop = 0) ordered by lsjje descending.
                strTJsql = string.Format("select * from jxc_ptype WHERE ( is_stop = 0 ) {0} order by lsjje desc", btypename);
                dtMAIN = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strTJsql).Tables[0];
                return dtMAIN;
            }
            else
            {
                // ptypeid is a ';'-separated list whose segments each begin with an id followed by
                // a comma. A segment without a comma makes IndexOf return -1, and Substring then
                // throws.
                string[] strArrAll = ptypeid.Split(';');
                for (int i = 0; i < strArrAll.Length; i++)
                {
                    string pid = strArrAll[i].Substring(0, strArrAll[i].IndexOf(','));
                    if (string.IsNullOrEmpty(pid))
                    {
                        // An empty id before the comma is written as '0', so the IN list keeps one
                        // entry per segment. For example, "A,x;,y;B,z" produces 'A','0','B'.
                        str_in = str_in + string.Format(i == 0 ? "'{0}'" : ",'{0}'", 0);
                    }
                    else
                    {
                        if (i == 0)
                        {
                            str_in = str_in + string.Format("'{0}'", SqlText(pid));
                        }
                        else
                        {
                            str_in = str_in + string.Format(",'{0}'", SqlText(pid));
                        }
                    }
                }
                // Selects products that are neither in the given list nor already configured for
                // this customer. These are the products that still need a settings row.
                strTJsql = string.Format("select * from jxc_ptype where id not in ({0}) and id not in (select ptypeid from PtypeAlarmSetCus where btypeid='{1}') order by lsjje desc", str_in, SqlText(btypeid));
                DataTable dtproduct = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strTJsql).Tables[0];
                if (dtproduct.Rows.Count > 0)
                {
                    string insert_sql = string.Empty;
                    for (int i = 0; i < dtproduct.Rows.Count; i++)
                    {
                        // Builds one insert statement per product, each with maxValue and minvalue
                        // set to 0 and all using the same guid as id. All the statements are sent
                        // together in a single ExcueNoQuery call.
                        insert_sql = insert_sql + "insert into PtypeAlarmSetCus(id,btypeid,ptypeid,maxValue,minvalue) values('" + guid + "','" + SqlText(btypeid) + "','" + SqlText(dtproduct.Rows[i]["id"].ToString()) + "',0,0);";
                    }
                    int idr = (DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(insert_sql));
                }
                // After the inserts, the list is re-read with the same active-product query as the
                // branch without a list. Products added above therefore pass the btypeid filter.
                strTJsql = string.Format("select * from jxc_ptype WHERE ( is_stop = 0 ) {0} order by lsjje desc", btypename);
                dtMAIN = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strTJsql).Tables[0];
                return dtMAIN;
            }
            #endregion
        }



        #region 报表导出库存明细查询
        /// <summary>
        /// 获取导出Excel报表的数据
        /// </summary>
        /// <param name="StartTime">氧气订单开始时间</param>
        /// <param name="EndTime">氧气订单截至时间</param>
        /// <param name="cusid">服务站id</param>
        /// <param name="empid">医生Id</param>
        /// <returns></returns>
        public override DataTable GetExcelPtypeStock(string StartTime, string EndTime, string cusid, string empid, string DBName)
        {
            // Builds the export data without paging or a temporary table, using the same four
            // optional filters as GetPtypeStock.
            StringBuilder sqlStr2 = new StringBuilder("");
            #region 查询条件
            string tsql = "";
            if (!string.IsNullOrEmpty(StartTime))
            {
                tsql = tsql + " and a.ctime>='" + SqlText(StartTime) + "'";
            }
            if (!string.IsNullOrEmpty(EndTime))
            {
                tsql = tsql + " and a.ctime<='" + SqlText(EndTime) + "'";
            }
            if (!string.IsNullOrEmpty(cusid))
            {
                tsql = tsql + " and a.cusid='" + SqlText(cusid) + "'";
            }
            if (!string.IsNullOrEmpty(empid))
            {
                tsql = tsql + " and a.empid='" + SqlText(empid) + "'";
            }
            #endregion
            sqlStr2.Append(" SELECT p.TypeID AS xtypeid,");
            sqlStr2.Append(" ptypename as ptypeName,");
            sqlStr2.Append(" sum(stocknum) as stocknum,");
            sqlStr2.Append(" p.TypeSize AS typeSize,");
            sqlStr2.Append(" p.itemcode AS itemCode,");
            sqlStr2.Append(" p.matericode AS mateRiCode,");
            sqlStr2.Append(" p.ggxh AS ggxh,");
            sqlStr2.Append(" p.num as jhzje,");
            sqlStr2.Append(" p.rnum as lsjje,");
            sqlStr2.Append(" p.pihao as pihao,");
            sqlStr2.Append(" p.picname as picname,");
            sqlStr2.Append(" p.keyno as RecyclingKey,");
            sqlStr2.Append(" p.ylkkey as ylkkey,");
            sqlStr2.Append(" p.gudingzichan,");
            sqlStr2.Append(" b.btypename as brandName");
            sqlStr2.Append(" FROM jxc_ptype AS p");
            sqlStr2.Append(" LEFT JOIN  jxc_btype AS b ON p.UnitID = b.ID ");
            // Unlike the paged query, products are matched by TypeID against View_errcode.xtypeid.
            // stocknum is summed over all jxc_ptype rows that share the grouped columns.
            sqlStr2.Append(" WHERE p.typeid in (select [xtypeid] from View_errcode WHERE 1=1" + tsql + ")");
            sqlStr2.Append("   group by p.TypeID,");
            sqlStr2.Append("   ptypename,");
            sqlStr2.Append("   p.TypeSize,p.itemcode,p.matericode,p.ggxh , p.num,p.rnum,");
            sqlStr2.Append("   p.pihao,p.picname,p.keyno,p.ylkkey,p.gudingzichan,");
            sqlStr2.Append("   b.btypename");

            // UNION ALL appends a second set that always reads the one fixed TypeID, sums
            // stocknum2 instead of stocknum, and ignores the time, cusid and empid filters. That
            // TypeID can therefore appear in both parts of the result.
            sqlStr2.Append("   union all");
            sqlStr2.Append("   select p.TypeID AS xtypeid,ptypename as ptypeName,sum(stocknum2) as stocknum,p.TypeSize AS typeSize,");
            sqlStr2.Append("   p.itemcode AS itemCode,p.matericode AS mateRiCode,p.ggxh AS ggxh,p.num as jhzje,p.rnum as lsjje,");
            sqlStr2.Append("   p.pihao as pihao,p.picname as picname,p.keyno as RecyclingKey,p.ylkkey as ylkkey,");
            sqlStr2.Append("   p.gudingzichan,");
            sqlStr2.Append("   b.btypename as brandName");
            sqlStr2.Append("   FROM jxc_ptype AS p");
            sqlStr2.Append("   LEFT JOIN  jxc_btype AS b ON p.UnitID = b.ID ");
            sqlStr2.Append("   WHERE p.typeid='XTZyp20190815095947002' ");
            sqlStr2.Append("   group by p.TypeID,");
            sqlStr2.Append("   ptypename,");
            sqlStr2.Append("   p.TypeSize,p.itemcode,p.matericode,p.ggxh , p.num,p.rnum,");
            sqlStr2.Append("   p.pihao,p.picname,p.keyno,p.ylkkey,p.gudingzichan,");
            sqlStr2.Append("   b.btypename");
            // Returns the first table of the result, whose column names come from the aliases in
            // the first SELECT of the union.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sqlStr2.ToString()).Tables[0];
        }
        #endregion
    }
}
