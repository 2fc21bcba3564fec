/*
 * Reads price lists from the ICPRICELIST table, and marks entries in it, through the helper that
 * SQLDBManger.getDbHelper(DbName) returns for each database. The list method first makes sure
 * ICPRICELIST has a KIS_CLASS2 column, altering the table when the catalog count comes back as
 * "0". It then builds date, creator and client filters and fetches one row_number page. The list
 * and detail methods both read KIS_CLASS from the first row whose num is not empty. If the first
 * comma part of that value is empty, or the value contains ddd_00, they query every row; otherwise
 * they restrict rows by the first KIS_CLASS part of the first user_table row.
 */
using DBUtility.DBManager;
using System;
using System.Data;
using System.Linq;
using System.Text;
namespace DBUtility.WEBEditionName
{
    public partial class LanriRix : BaseWEBEditionName
    {
        /// <summary>
        /// 获取销售价格表列表
        /// </summary> 
        /// <returns></returns>
        public override DataTable GetSaleReportPriceList(string stardate, string enddate, string userid, string btypeId, int pagesize, int page, ref int count, string DbName)
        {
            stardate = EscapeSqlValue(stardate);
            enddate = EscapeSqlValue(enddate);
            userid = EscapeSqlValue(userid);
            btypeId = EscapeSqlValue(btypeId);
            StringBuilder strSql = new StringBuilder();
            string hascolumns = "0";
            // Looks in the SQL Server catalog views for a column named KIS_CLASS2 on the user
            // table ICPRICELIST; the helper returns the count as a string.
            StringBuilder sb3 = new StringBuilder("SELECT  COUNT(*) AS total"
                     + " FROM    sys.columns c"
                         + " JOIN sys.objects o ON c.[object_id] = o.[object_id]"
                    + " WHERE   o.type = 'u'"
                            + " AND o.name = 'ICPRICELIST' and c.name='KIS_CLASS2'");
            // The ALTER statements below run only when the count is "0", i.e. the column is missing.
            hascolumns = DBManager.SQLDBManger.getDbHelper(DbName).sqltoname(sb3.ToString(), 0);


            //判断字段是否存在  
            if (hascolumns == "0")
            {
                StringBuilder sb = new StringBuilder();
                // The four statements are separated by semicolons and sent as one batch in a
                // single ExecuteSql call.
                sb.Append("ALTER TABLE ICPRICELIST DROP COLUMN KIS_CLASS; ");
                // KIS_CLASS is dropped and then added back, so after this batch it is an empty
                // nvarchar(50) column and any values it held before are gone.
                sb.Append("ALTER TABLE ICPRICELIST  ADD KIS_CLASS2 nvarchar(50) NULL; ");
                sb.Append("ALTER TABLE ICPRICELIST  ADD KIS_CLASS nvarchar(50) NULL; ");
                sb.Append("ALTER TABLE ICPRICELIST  ADD FBillerName nvarchar(50) NULL; ");
                int k = DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(sb.ToString());
            }

            // Only the first row of this result decides which branch runs below.
            string sql = "select * from ICPRICELIST where num<>'' ";
            DataTable tb2 = DBManager.SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            string rolecode = string.Empty;
            string stardate_table = string.Empty;
            string wherestr = string.Empty;

            if (tb2.Rows.Count > 0)
            {
                // A DBNull value turns into an empty string here; a value such as "A01,B02" gives
                // rolecode "A01".
                var sql_1 = tb2.Rows[0]["KIS_CLASS"].ToString();
                rolecode = sql_1.Split(',')[0];

                if (!string.IsNullOrEmpty(stardate))
                {
                    // Passing "" as the first argument makes both filter strings start as " and
                    // day >= '...'", and the later conditions are appended to them.
                    stardate_table = string.Format("{0} and day >= '{1}'", "", stardate);


                    wherestr = string.Format("{0} and day >= '{1}'", "", stardate);
                }
                if (!string.IsNullOrEmpty(enddate))
                {
                    stardate_table = string.Format("{0} and day <= '{1}'", stardate_table, enddate);

                    wherestr = string.Format("{0} and day <= '{1}'", wherestr, enddate);
                }
                if (!string.IsNullOrEmpty(userid))
                {

                    // The creator filter goes only into wherestr, and both strings are placed in
                    // the query.
                    wherestr = string.Format("{0} and creater = '{1}'", wherestr, userid);
                }
                if (!string.IsNullOrEmpty(btypeId))
                {
                    // The client column is compared against the given client id.
                    stardate_table = string.Format("{0} and client in('{1}')", stardate_table, btypeId);

                    wherestr = string.Format("{0} and client in('{1}')", wherestr, btypeId);
                }
                if (string.IsNullOrEmpty(rolecode) || tb2.Rows[0]["KIS_CLASS"].ToString().Contains("ddd_00"))
                {
                   // Example: pagesize 20 and page 3 give top 20 where rkey > 40, which is rows 41
                   // to 60 in day order; page 1 gives rkey > 0.
                   sql = @"	select top {0} a.* from 
		                       (select name,prcList,  remark,num, day, client,creater, 
				                      row_number() over(order by day)as rkey from 
		                       ICPRICELIST where 1=1 {2} {3}) a where rkey > ({0} * ({1} - 1))";
                   sql = string.Format(sql, pagesize, page, stardate_table, wherestr);
                   // The total is found by fetching every matching row and counting them on the
                   // client, with no COUNT in SQL.
                   string sqlcount = string.Format("select * from  ICPRICELIST where  1=1 " + "{0} {1}", stardate_table, wherestr);

                    DataTable tb_count = DBManager.SQLDBManger.getDbHelper(DbName).Query(sqlcount).Tables[0];

                      count = tb_count.Rows.Count;
                }
                else
                {
                    // If user_table has no rows, sql keeps this text, so the query at the end
                    // returns the user_table result and count keeps the value it was passed.
                    sql = "select * from user_table";
                    DataTable tb = DBManager.SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
                    string rolecode2 = string.Empty;

                    if (tb.Rows.Count > 0)
                    {

                        var sql_2 = tb.Rows[0]["KIS_CLASS"].ToString();
                        rolecode2 = sql_2.Split(',')[0];

                         sql = @"	select top {0} a.* from 
		                           (select distinct  name,prcList,  remark,num, day, client,creater, 
				                          row_number() over(order by day)as rkey from 
		                           ICPRICELIST where   kis_class in('{2}') {3} {4}) a where rkey > ({0} * ({1} - 1))";
                         // Here the first comma part taken from user_table's KIS_CLASS is escaped
                         // again before it goes into the IN list.
                         sql = string.Format(sql, pagesize, page, EscapeSqlValue(rolecode2), stardate_table, wherestr);

                       string  sqlcount = string.Format(@"select distinct * from  ICPRICELIST where
                                                    kis_class in('{0}') {1} {2}", EscapeSqlValue(rolecode2), stardate_table, wherestr);

                        DataTable tb_count = DBManager.SQLDBManger.getDbHelper(DbName).Query(sqlcount).Tables[0];
                        count = tb_count.Rows.Count;

                    }

                }

                // This runs whichever sql was assigned last: the unrestricted page, the
                // role-filtered page, or the user_table query.
                var tb3 = DBManager.SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];

                return tb3;
            }

            // This is reached only when no ICPRICELIST row has a non-empty num; the empty table
            // comes back and count is left unchanged.
            return tb2;

        }


        /// <summary>
        /// 获取销售价格表详情
        /// </summary>
        /// <param name="billid"></param>
        /// <param name="DbName"></param>
        /// <returns></returns>
        public override DataTable GetSaleReportPriceDetail(string billid, string DbName)
        {
            billid = EscapeSqlValue(billid);
            string sql = "select * from ICPRICELIST where num<>'' ";


            DataTable exec = DBManager.SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            string rolecode = string.Empty;

            if (exec.Rows.Count > 0)
            {
                var sql_1 = exec.Rows[0]["KIS_CLASS"].ToString();

                rolecode = sql_1.Split(',')[0];
                // The same role rule as the list method applies: an empty first part, or a value
                // containing ddd_00, looks up the bill by num alone.
                if (string.IsNullOrEmpty(rolecode) || exec.Rows[0]["KIS_CLASS"].ToString().Contains("ddd_00"))
                {
                    sql = string.Format(@"select * from ICPRICELIST where  num='{0}'", billid);
                }

                else
                {

                    sql = "select * from user_table";
                    DataTable tb = DBManager.SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
                    string rolecode2 = string.Empty;

                    if (tb.Rows.Count > 0)
                    {

                        var sql_2 = tb.Rows[0]["KIS_CLASS"].ToString();
                        rolecode2 = sql_2.Split(',')[0];


                        // This match is on kis_class2, while the list query matches kis_class.
                        sql = string.Format(@"select distinct * from ICPRICELIST where   kis_class2 in('{0}') and  num = '{1}' ", EscapeSqlValue(rolecode2), billid);
                    }

                }

                var ss = DBManager.SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];

                return ss;
            }
            // This table is empty because no row has a non-empty num.
            return exec;
        }

        /// <summary> 
        ///检查是否审核过
        /// </summary>
        /// <param name="billid"></param>
        /// <param name="dbName"></param> 
        /// <returns></returns>
        public override bool IsCheckReport(string billid, string DbName)
        {
            //检查是否审核过
            string sql = string.Format("update ICPRICELIST set prcList = '文件已删除',remark='文件已删除' where num = '{0}'", EscapeSqlValue(billid));
            // Sets prcList and remark to a fixed text on the rows with this num, and returns true
            // when the helper reports a positive count.
            return DBManager.SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sql) > 0;
        }

        /// <summary>
        /// Holds eight string settings as public fields and has no logic of its own.
        /// </summary>
        private sealed class EditionSettings
        {
            public string DefaultStock;
            public string UsePriceTrack;
            public string IfNewDataUpdate;
            public string DefaultPriceWay;
            public string Defaultpriceset;
            public string UserPower;
            public string StockStandards;
            public string IsDefaultPrice;
        }

    }

}
