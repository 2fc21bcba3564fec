/*
 * Builds T-SQL text by concatenating escaped or raw caller values, then runs it through the helper
 * that `SQLDBManger.getDbHelper(DBName)` returns. Each public override opens its own helper call,
 * and the methods share no state. The first method assembles a one-row summary report from several
 * subqueries chosen by `ifs` and `btypeid`. Other methods insert or update `SeniorCallPlanning`
 * rows and look up or delete `t_BTypeLoder` rows. The paged methods first set `count` from a
 * separate COUNT query and then fetch up to `pagesize` rows whose `row_number` exceeds `page`, so
 * `page` acts as a row offset.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using DBUtility;

namespace DBUtility.WEBEditionName
{
    public partial class LanriRix : BaseWEBEditionName
    {
        /// <summary>
        /// 转义SQL字符串值中的单引号
        /// </summary>
        /// <returns></returns>
        private static string EscapeSqlValue(string value)
        {
            // Doubles single quotes so the value can sit inside a '...' literal, for example
            // O'Brien becomes O''Brien. Null stays null, and both concatenation and
            // `string.Format` render null as empty text.
            return value == null ? null : value.Replace("'", "''");
        }
        /// <summary>
        /// 获取客户签收图片数据
        /// </summary>
        /// <returns></returns>
        public override DataTable GetCusSignimageCountList(string starttime, string endtime, string btypeid, string ifs, string chk1, string chk2, string DBName)
        {
            DataTable dt = new DataTable();

            StringBuilder strSql = new StringBuilder();

            // These three subqueries feed the report. `sqlbtypelode` feeds the area count,
            // `sqlcus` limits the mileage customers, and `sqlcountcus` gates the subscription
            // join. Every combination of `ifs` and `btypeid` below fills all three.
            string sqlbtypelode = "";
            string sqlcus = "";
            string sqlcountcus = "";
            // When `ifs` is "1", an empty id falls back to "00010002", and the area query uses
            // `BusinessScope` without DISTINCT.
            if (ifs == "1")
            {
                if (btypeid == null || btypeid == "")
                {
                    btypeid = "00010002";
                }

                sqlbtypelode = string.Format("select (select FATYPEID FROM dbo.t_btype where FBILLER=LODEID) from dbo.BusinessScope where FTYPEID='{0}' and FETYPEID='00010002'", EscapeSqlValue(btypeid));
                sqlcus = string.Format("select CUSID from dbo.CustomerInformationMode where  LOADID='{0}' and FETYPEID='00010002'", EscapeSqlValue(btypeid));
                sqlcountcus = string.Format("select COUNT(*) from dbo.CustomerInformationMode where  LOADID='{0}' and FETYPEID='00010002'", EscapeSqlValue(btypeid));
            }
            else
            {
                if (btypeid == null || btypeid == "")
                {
                    // The id here is null or empty, so the escaped value is empty and each filter
                    // compares against ''. The area subquery reads `SchedulingExpertsSituation`
                    // rather than `BusinessScope`.
                    sqlbtypelode = string.Format("select distinct LODEID from dbo.SchedulingExpertsSituation  where FTYPEID='{0}' and FETYPEID='00010002'", EscapeSqlValue(btypeid));
                    sqlcus = string.Format("select CUSID from dbo.CustomerInformationMode where  LOADID='{0}' and FETYPEID='00010002'", EscapeSqlValue(btypeid));
                    sqlcountcus = string.Format("select COUNT(*) from dbo.CustomerInformationMode where  LOADID='{0}' and FETYPEID='00010002'", EscapeSqlValue(btypeid));
                }
            }

            // Coalescing lets the `Trim` calls below run when `ifs` is not "1" and `btypeid` came
            // in null.
            btypeid = btypeid ?? "";
            string btype = "";//拼接Btype

            // The default id leaves the prefix empty, so the report reads unprefixed tables.
            if (btypeid.ToString().Trim() == "00010002")
            {
                btype = "";
            }
            else
            {
                // For any other non-empty id, the `ToSqlTableName` result is prepended to
                // `customerregimen`, `GasCallFlow`, `cyclicalSubscription`, `CustomerVisit` and
                // `ComplaintContact`. The tables named with `dbo.`, as well as
                // `customersigninmode`, are never prefixed.
                btype = btypeid.Trim() == "" ? "" : ToSqlTableName(btypeid);
            }

            // This covers the one case the branches above left open: `ifs` is not "1" and the id
            // is non-empty. It uses the DISTINCT form of the area query.
            if (btypeid.ToString().Trim() != "" && ifs != "1")
            {
                sqlbtypelode = string.Format("select distinct (select FATYPEID FROM dbo.t_btype where FBILLER=LODEID) from dbo.BusinessScope where FTYPEID='{0}' and FETYPEID='00010002'", EscapeSqlValue(btypeid));
                sqlcus = string.Format("select CUSID from dbo.CustomerInformationMode where  LOADID='{0}' and FETYPEID='00010002'", EscapeSqlValue(btypeid));
                sqlcountcus = string.Format("select COUNT(*) from dbo.CustomerInformationMode where  LOADID='{0}' and FETYPEID='00010002'", EscapeSqlValue(btypeid));

            }
            string strsign = string.Empty;
            // When `chk1` is "1", only rows with a signer are kept. Otherwise the rows kept have
            // no signer and no matching visit, complaint or action row. `strsign` always starts
            // with a condition, so the `chk2` branch can safely prefix AND or add a space.
            if (chk1 == "1")
            {
                strsign += " B.FSIGNUSER IS NOT NULL ";
            }
            else
            {
                strsign += " B.FSIGNUSER IS  NULL AND D.FCUSTOMERID IS  NULL AND E.FCOMPLAINTCONTACTID IS NULL AND F.FACTIONID IS  NULL ";
            }
            if (chk2 == "1")
            {
                strsign += " AND B.FSIGNIMG!=''";
            }
            else
            {
                strsign += " ";
            }
            // The aggregates have no GROUP BY, so the query returns a single row. The base set `a`
            // holds the distinct cids from `customerregimen` with `FHHII` = 1 whose group has
            // `FState` 98 and a group type whose parent is '0001215'.
            strSql.Append(" select ");
            strSql.Append(" COUNT( DISTINCT a.cid ) 设点数,");
            // In subquery `c` only `closingnumber` is real, because the other two columns are
            // literal 0. `COALESCE` turns the result into 0 when no subscription rows join.
            strSql.Append(" COALESCE(  SUM ( CONVERT(INT,  c.closingnumber+c.payclosingnumber+c.lcdsnumber ) ), 0 ) 实际产生,");
            strSql.Append("SUM(CASE WHEN  b.FSigntime IS NULL THEN 0 ELSE 1 END )签收数,");
            strSql.Append("(SELECT COUNT(*) FROM dbo.t_btype WHERE FATYPEID IN (" + sqlbtypelode + ")) 负责区域数,");
            strSql.Append("COUNT ( d.FCUSTOMERID ) 拜访数,");
            strSql.Append("COUNT ( e.FCOMPLAINTCONTACTID ) 投诉数,");
            strSql.Append("COUNT ( f.FACTIONID ) 活动数,");
            strSql.Append("(SELECT COUNT ( cid ) FROM " + btype + "customerregimen WHERE FHHII = 1 ) 开通数,");
            // Sums mileage over sign-ins dated on or after `starttime`, for customers in `sqlcus`
            // that have some sign-in on or before `endtime`. Style 23 renders dates as yyyy-mm-dd
            // text, so both bounds must use that format for the string comparison to order
            // correctly.
            strSql.Append("(SELECT SUM ( CAST(mileage AS FLOAT)) FROM customersigninmode WHERE CONVERT (VARCHAR, signtime, 23 ) >= '" + EscapeSqlValue(starttime) + "' AND CUSID IN (");
            strSql.Append("SELECT CUSID FROM customersigninmode WHERE CONVERT (VARCHAR, signtime, 23 ) <= '" + EscapeSqlValue(endtime) + "' AND CUSID IN (" + sqlcus);
            strSql.Append("))) 里程 FROM (SELECT cid FROM " + btype + "customerregimen WHERE FHHII = 1 ");
            strSql.Append("AND FFGROUPID IN (SELECT FGROUPID  FROM dbo.t_pgroup WHERE FState = 98  AND FGROUPTYPEID IN (SELECT FGROUPTYPEID  FROM dbo.t_pgrouptype WHERE FPARENTID = '0001215')) GROUP BY cid ) a ");
            strSql.Append("LEFT JOIN " + btype + "GasCallFlow b ON a.cid = b.customerId AND b.state = 1 ");
            strSql.Append("LEFT JOIN (SELECT COUNT(rownum) closingnumber, 0 payclosingnumber, 0 lcdsnumber, fsiteId ");
            strSql.Append("FROM " + btype + "cyclicalSubscription ");
            // `sqlcountcus` acts as a switch. If no `CustomerInformationMode` row has that
            // `LOADID`, the subscription subquery returns nothing and the 实际产生 column becomes 0.
            strSql.Append("WHERE CONVERT(VARCHAR, fproductionDate, 23) >= '" + EscapeSqlValue(starttime) + "' AND CONVERT(VARCHAR, fproductionDate, 23) <= '" + EscapeSqlValue(endtime) + "' AND 0 < (" + sqlcountcus);
            strSql.Append(") GROUP BY fsiteId) c ON c.fsiteId = a.cid LEFT JOIN " + btype + "CustomerVisit d ON a.cid = d.FCUSTOMERID LEFT JOIN " + btype + "ComplaintContact e ON a.cid = e.FCUSTOMERID LEFT JOIN dbo.CustomerAction f ON a.cid = f.FCUSTOMERID WHERE " + strsign);

            // Returns the first table of the result set, which holds the single summary row.
            dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
            return dt;
        }
        /// <summary>
        /// 新增主校区策划
        /// </summary>
        /// <returns></returns>
        public override int NewSeniorCallPlanning(string billid, string etypeid, string date, string name, string DBName)
        {
            // `STARTTIME` and `ENDIME` both receive `date`. `CREATIONTIME` takes the local clock
            // of the application server, with trailing zero fractions dropped by the FFF format.
            // The method returns the value from `ExcueNoQuery`.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("insert into dbo.SeniorCallPlanning(");
            strSql.Append("BILLID,ETYPEID,NAME,STARTTIME,ENDIME,CREATIONTIME)");
            strSql.Append(" values (");
            strSql.Append("'" + EscapeSqlValue(billid) + "'," + "'" + EscapeSqlValue(etypeid) + "'," + "'" + EscapeSqlValue(name) + "'," + "'" + EscapeSqlValue(date) + "'," + "'" + EscapeSqlValue(date) + "'," + "'" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.FFF") + "'");
            strSql.Append(")");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }
        /// <summary>
        /// 修改主校区策划
        /// </summary>
        /// <returns></returns>
        public override int UpdateSeniorCallPlanning(string billid, string etypeid, string date, string name, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Matches by `BILLID` and again writes the same `date` into both `STARTTIME` and
            // `ENDIME`. An unknown billid changes no rows.
            strSql.Append("update dbo.SeniorCallPlanning set ETYPEID='" + EscapeSqlValue(etypeid) + "',NAME='" + EscapeSqlValue(name) + "',STARTTIME='" + EscapeSqlValue(date) + "',ENDIME='" + EscapeSqlValue(date) + "' where BILLID='" + EscapeSqlValue(billid) + "'");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }
        /// <summary>
        /// 根据客户查询客户点位
        /// </summary>
        /// <returns></returns>
        public override DataTable SelectCustomersByCusId(string billid, string customerid, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // A row must match both `billid` and `customerid`.
            strSql.Append("select * from dbo.PlanningCustomerLookingFor where BILLID='" + EscapeSqlValue(billid) + "' and CUSTOMERID='" + EscapeSqlValue(customerid) + "'");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];

        }
        /// <summary>
        /// 查询客户负责人
        /// </summary>
        /// <returns></returns>
        public override DataTable GetTableBtypeLode(int page, int pagesize, ref int count, string DBName)
        {
            // Both queries name a fully qualified database and table, so they read that table
            // through the `DBName` helper's connection.
            string coutSql = @"SELECT COUNT(*) FROM [Medicine].[dbo].[t_BTypeLoder]";

            // `COUNT(*)` yields an int, so the cast of the first cell holds for this query.
            count = (int)DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(coutSql);

            StringBuilder strSql = new StringBuilder();
            // `rank` numbers every row by `BTYPEID`. With `page`=20 and `pagesize`=10, the query
            // returns ranks 21 to 30.
            strSql.Append(string.Format(@"SELECT TOP {0} *
FROM
(
	SELECT [ENTRYID]
      ,[BILLID]
      ,[ETYPEID]
      ,[BTYPEID]
      ,[FSEQ]
      ,[CREATIONTIME]
      ,[MODIFICATIONTIME]
      ,[LODEID],row_number() over(order by BTYPEID) as rank
  FROM [Medicine].[dbo].[t_BTypeLoder]
)A
WHERE rank>{1}
ORDER BY BTYPEID;",pagesize,page,""));



            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
        /// <summary>
        /// 是否存在负责人
        /// </summary>
        /// <returns></returns>
        public override int ifExistLodeName(string lodeName, string type, string etypeid, string DBName)
        {
            // Counts the rows for this `LODEID` and `ETYPEID` that have a non-empty `BTYPEID`. A
            // result of 0 means no such responsible person exists.
            string sql = " select * from t_BTypeLoder where LODEID='" + EscapeSqlValue(lodeName) + "' and ETYPEID='" + EscapeSqlValue(etypeid) + "' and ISNULL(BTYPEID,'') <>'' ";

            System.Data.DataTable dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            return dt.Rows.Count;
        }
        /// <summary>
        /// 删除t_BTypeLoder
        /// </summary>
        /// <returns></returns>
        public override int DeleteBtypeLode(string num, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // The FSEQ subquery draws only from rows with the same `BTYPEID`, so every matching
            // row whose `FSEQ` is non-null is deleted. Rows with a null `FSEQ` fail the IN test
            // and remain.
            strSql.Append(@"delete dbo.t_BTypeLoder
where FSEQ IN (select  FSEQ from t_BTypeLoder where BTYPEID='" + EscapeSqlValue(num) + "') and BTYPEID='" + EscapeSqlValue(num) + "'");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }
        /// <summary>
        /// 获取加盟商登录信息
        /// </summary>
        /// <returns></returns>
        public override DataTable GetBelratorUserRight(int page, int pagesize, ref int count, string loginid, string DBName)
        {
            #region
            // The count reads the login table alone. The page query also requires a matching
            // `t_puser` row with the same `ID`.
            string coutSql = String.Format("SELECT COUNT(*)  FROM  DRABEVO_Or_Sollavex_User_Login WHERE   HID='{0}'", EscapeSqlValue(loginid));

            count = (int)DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(coutSql);
            StringBuilder strSql = new StringBuilder();
            // The inner query joins login and user rows for one `HID`. Column A is the group name,
            // B is the operator name, and C is the creation date cut to yyyy-mm-dd by style 121
            // and VARCHAR(10). Rows are ranked newest first, filtered to `rank` greater than
            // `page` and to IDs that appear in the same inner query, then limited to the top
            // `pagesize`.
            strSql.Append("SELECT top " + pagesize + " * FROM ( ");
            strSql.Append("SELECT *, row_number() over(order by CREATIONTIME desc) as rank ");
            strSql.Append("FROM ( ");
            strSql.Append("select  distinct a.ID,(select FNAME from t_pgroup where FGROUPID=b.FFGROUPID) as A,(select FNAME from t_user where FUSERID=b.FOPERATOR) as B,CONVERT(VARCHAR(10),a.CREATIONTIME,121) as C,a.Account,a.Pwd,b.FFGROUPID,a.CREATIONTIME from DRABEVO_Or_Sollavex_User_Login as a,t_puser as b where a.HID=b.FUSERID and a.ID=b.ID and a.HID='" + EscapeSqlValue(loginid) + "' and b.FUSERID='" + EscapeSqlValue(loginid) + "'");
            strSql.Append(" )temp ");
            strSql.Append(" ) A WHERE rank>" + page + " AND ID IN ( SELECT ID FROM ( ");
            strSql.Append("select  distinct a.ID,(select FNAME from t_pgroup where FGROUPID=b.FFGROUPID) as A,(select FNAME from t_user where FUSERID=b.FOPERATOR) as B,CONVERT(VARCHAR(10),a.CREATIONTIME,121) as C,a.Account,a.Pwd,b.FFGROUPID,a.CREATIONTIME from DRABEVO_Or_Sollavex_User_Login as a,t_puser as b where a.HID=b.FUSERID and a.ID=b.ID and a.HID='" + EscapeSqlValue(loginid) + "' and b.FUSERID='" + EscapeSqlValue(loginid) + "'");
            strSql.Append(" )temp ");
            strSql.Append(" ) ");
            strSql.Append(" ORDER BY CREATIONTIME desc");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
            #endregion

        }
         /// <summary>
        /// 获取人员权限
        /// </summary>
        /// <returns></returns>
        public override DataTable GetTableBtypeLodeBysale(int page, int pagesize, ref int count, string strWhere, string DBName)
        {
            // `strWhere` is inserted verbatim after "1=", so it must start with a value that
            // completes the equality. For example, "1 AND LODEID='x'" yields "1=1 AND LODEID='x'".
            string coutSql = String.Format(@"SELECT COUNT(*) FROM [Medicine].[dbo].[t_BTypeLoder] WHERE 1={0}", strWhere);

            count = (int)DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(coutSql);

            StringBuilder strSql = new StringBuilder();
            // `strWhere` is applied both inside the ranking and again on the outer set. Any
            // columns it names must therefore exist in the projected list as well.
            strSql.Append(string.Format(@"SELECT TOP {0} *
FROM
(
	SELECT [ENTRYID]
      ,[BILLID]
      ,[ETYPEID]
      ,[BTYPEID]
      ,[FSEQ]
      ,[CREATIONTIME]
      ,[MODIFICATIONTIME]
      ,[LODEID],row_number() over(order by BTYPEID) as rank
  FROM [Medicine].[dbo].[t_BTypeLoder] WHERE 1={1}
)A
WHERE rank>{2} AND 1={3}
ORDER BY BTYPEID;", pagesize, strWhere, page, strWhere));


            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
        /// <summary>
        ///根据职能负责人信息查询相应的客户信息
        /// </summary>
        /// <returns></returns>
        public override DataTable GetCustomeresByLode(string strWhere, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // `strWhere` is inserted verbatim as a full predicate and is combined with a fixed
            // lower bound on creation time. Rows are ordered by `FBILLNO`.
            strSql.Append(string.Format("select t.cid,FNumber,FName from customerinformationmode t where {0} and  CreationTime>='2016-01-01 00:00:00' order by FBILLNO", strWhere));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];

        }
        /// <summary>
        /// 查询客户信息
        /// </summary>
        /// <returns></returns>
        public override DataTable Getlodecus(int page, int pagesize, ref int count, string strWhere, string DBName)
        {
            // The count comes from `t_customer`, while the page reads `customerinformationmode`
            // with an added creation-time bound. The two can therefore differ.
            string coutSql = String.Format(@"SELECT COUNT(*) FROM t_customer WHERE 1={0} ", strWhere);

            count = (int)DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(coutSql);

            StringBuilder strSql = new StringBuilder();
            // Uses the same offset paging, ranked by `FBILLNO`, with `strWhere` and the
            // creation-time bound applied on both levels.
            strSql.Append(string.Format(@"SELECT TOP {0} *
FROM
(
	SELECT *,  row_number() over(order by FBILLNO) as rank                                          
 from customerinformationmode where 1={1}   and  CreationTime>='2016-01-01 00:00:00'
)A
WHERE rank>{2} AND CreationTime>='2016-01-01 00:00:00' AND 1={3}
ORDER BY FBILLNO ", pagesize, strWhere, page, strWhere));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
    }
}
