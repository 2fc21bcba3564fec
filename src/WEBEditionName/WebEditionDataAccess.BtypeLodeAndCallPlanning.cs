/*
 * Data-access overrides for a SQL Server database that each call picks by name: every method that
 * touches the database builds a T-SQL string, passes string inputs through EscapeSql, and runs it
 * through the helper from SQLDBManger.getDbHelper. That helper's Query is used for result sets and
 * its ExcueNoQuery for writes. The methods cover user lookups, call-planning headers and their
 * customer rows, the order of customers on a route, paged right records, ID generation and picture
 * paths. They share no instance state; paged methods take page and pagesize and return the total
 * through a ref count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using DBUtility.DBManager;
using Model;
using System.Linq.Expressions;
namespace DBUtility.WEBEditionName
{
    public partial class WebEditionDataAccess : BaseWEBEditionName
    {
        #region 采集箱

        /// <summary>
        /// Each filter that is null or empty is left out, so passing all three empty returns every
        /// row of the user table.
        /// </summary>
        public override DataTable GetCollectionInfoList(string fullname, string loginname, string usercode, string DBName)
        {
            string strWhere = string.Empty;

            if (!string.IsNullOrEmpty(fullname))
            {
                strWhere = strWhere + " AND fullname = '" + EscapeSql(fullname) + "'";
            }

            if (!string.IsNullOrEmpty(loginname))
            {
                strWhere = strWhere + " AND loginname = '" + EscapeSql(loginname) + "'";
            }

            if (!string.IsNullOrEmpty(usercode))
            {
                strWhere = strWhere + " AND usercode = '" + EscapeSql(usercode) + "'";
            }

            StringBuilder sb = new StringBuilder();
            sb.Append(@" SELECT*
                          FROM [dbo].[Zendemex_User]");
            // The constant 1=1 lets every optional filter begin with AND, whether or not any
            // filter came before it.
            sb.Append(" WHERE 1=1" + strWhere);

            return SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }

        public override int DeleteCollectionInfo(string nub, string DBName)
        {
            // Deletes by nub and returns the helper's result for the statement.
            string sqlStr = string.Format(@"DELETE [dbo].[Zendemex_User] WHERE nub = '{0}'", EscapeSql(nub));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlStr);
        }

        public override DataTable GetCusSignimageCountList(string starttime, string endtime, string btypeid, string ifs, string chk1, string chk2, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        #endregion 采集箱

        #region 高级计划拜访

        /// <summary>
        /// The one date is written to both billdate and enddate, so a new plan covers a single day;
        /// datasysdate comes from the application server's clock.
        /// </summary>
        public override int NewSeniorCallPlanning(string billid, string etypeid, string date, string name, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(@"INSERT INTO [dbo].[Zendemex_CallPlanning]
           ([billid]
           ,[etypeid]
           ,[name]
           ,[billdate]
           ,[enddate]
           ,[datasysdate])
     VALUES
           ('" + EscapeSql(billid) + @"'
           ,'" + EscapeSql(etypeid) + @"'
           ,'" + EscapeSql(name) + @"'
           ,'" + EscapeSql(date) + @"'
           ,'" + EscapeSql(date) + @"'
           ,'" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + @"')");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
        }

        /// <summary>
        /// Rows are matched by billid, and billid itself is never changed; unlike the insert,
        /// datasysdate is taken from the database clock through GETDATE().
        /// </summary>
        public override int UpdateSeniorCallPlanning(string billid, string etypeid, string date, string name, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(@"UPDATE [dbo].[Zendemex_CallPlanning]
   SET  [etypeid] = '" + EscapeSql(etypeid) + @"'
      ,[name] = '" + EscapeSql(name) + @"'
      ,[billdate] = '" + EscapeSql(date) + @"'
      ,[enddate] = '" + EscapeSql(date) + @"'
      ,[datasysdate] = GETDATE()
 WHERE billid = '" + EscapeSql(billid) + "'");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
        }

        /// <summary>
        /// Returns the customer rows of one plan that match one customer id, which lets a caller
        /// check whether that customer is already on the plan.
        /// </summary>
        public override DataTable SelectCustomersByCusId(string billid, string customerid, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(@"SELECT  *
FROM  [dbo].[Zendemex_CallPlanningCustomers]
WHERE billid = '" + EscapeSql(billid) + "' AND customerid = '" + EscapeSql(customerid) + "'");
            return SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }

        #endregion 高级计划拜访

        #region 客户线路方案设计

        public override DataTable GetTableBtypeLode(int page, int pagesize, ref int count, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public override int ifExistLodeName(string lodeName, string type, string etypeid, string DBName)
        {
            return 0;
        }

        public override int NewBtypeLode(string lodeusercode, string lodename, string etypeid, string lodecomment, string DBName)
        {
            return 0;
        }

        public override int DeleteBtypeLode(string num, string DBName)
        {
            return 0;
        }

        public override int UpdateBtypeLode(string lodeusercode, string lodename, string etypeid, string lodecomment, string num, string DBName)
        {
            return 0;
        }

        /// <summary>
        /// Sends one batch that gathers right rows from two sources into #temp, keeps one row per
        /// menucode, and returns two result sets: the requested page and the total count.
        /// </summary>
        public override DataTable GetBelratorUserRight(int page, int pagesize, ref int count, string loginid, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(@"
declare @pagesize int
SET @pagesize = " + pagesize + @"
");
            sb.Append(@"
create table #temp(
	id_ INT IDENTITY (1, 1),	
    [nub] [int],
	[menucode] [varchar](20) NULL,
	[menuname] [varchar](50) NULL,
	[loginid] [varchar](20) NULL,
	[fullname] [varchar](50) NULL,
    [operateusercode] [char](20) NULL,
	[operatefullname] [varchar](50) NULL,
	[datasysdate] [datetime] NULL,
    [rightstate] [varchar](30) NULL
)
");
            sb.Append(@"
INSERT #temp 
");
            // UNION ALL joins the adjusted rights, which get a fixed rightstate label, with the
            // recorded rights of the same user, so both sources share one column layout in #temp.
            sb.Append(@"SELECT  userizemenu.nub,
        userizemenu.menucode,
        menu.menuname,
        loginid,
        loginname AS fullname,
        chkid AS operateusercode,
        chkname AS operatefullname,
        lastchk AS datasysdate,
        N'授权调整' AS rightstate
        from [dbo].[Zendemex_UserRights] as userizemenu,
        [dbo].[Zendemex_Menu] as menu
        where loginid = '" + EscapeSql(loginid) + @"'
        and userizemenu.menucode = menu.menucode
UNION ALL
SELECT [nub],
        [menucode],
        [menuname],
        [usercode] AS [loginid],
        [fullname] ,
        [operateusercode] ,
        [operatefullname] ,
        [datasysdate] ,
        [rightstate]  FROM [dbo].[userpartrightrecord]
WHERE usercode = '" + EscapeSql(loginid) + "'");
            sb.Append(@"
");
            sb.Append(@"
declare @page int
SET @page = " + page + @"
INSERT #temp 
");
            sb.Append(@"SELECT  userizemenu.nub,
        userizemenu.menucode,
        menu.menuname,
        loginid,
        loginname AS fullname,
        chkid AS operateusercode,
        chkname AS operatefullname,
        lastchk AS datasysdate,
        N'授权调整' AS rightstate
        from [dbo].[Zendemex_UserRights] as userizemenu,
        [dbo].[Zendemex_Menu] as menu
        where loginid = '" + EscapeSql(loginid) + @"'
        and userizemenu.menucode = menu.menucode
UNION ALL
SELECT [nub],
        [menucode],
        [menuname],
        [usercode] AS [loginid],
        [fullname] ,
        [operateusercode] ,
        [operatefullname] ,
        [datasysdate] ,
        [rightstate]  FROM [dbo].[userpartrightrecord]
WHERE usercode = '" + EscapeSql(loginid) + "'");
            sb.Append(@"
");
            // ROW_NUMBER partitioned by menucode and ordered by datasysdate desc marks the newest
            // row of each menu as 1, and only those id_ values are copied into #temp1.
            sb.Append(@"
select id_,
    nub,
    menucode,
	menuname,
	loginid,
	fullname,
    operateusercode,
	operatefullname,
	datasysdate,
    rightstate  into #temp1 from #temp
where id_ IN(
select idd from(
select  ROW_NUMBER() over (partition by menucode order by datasysdate desc) as row_num,
id_ as idd from #temp) as a
where row_num=1)
SELECT * FROM (SELECT ROW_NUMBER() OVER(ORDER BY id_) AS RowNumber,* from #temp1) AS x WHERE RowNumber BETWEEN (@page - 1) * @pagesize + 1 AND @page * @pagesize
SELECT COUNT(*) FROM #temp1
");
            sb.Append(@"
drop table #temp
drop table #temp1");
            DataSet ds = SQLDBManger.getDbHelper(DBName).Query(sb.ToString());
            // The second result set holds the count of deduplicated rows in #temp1, not the size
            // of the page.
            count = Convert.ToInt32(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        public override DataTable GetTableBtypeLodeBysale(int page, int pagesize, ref int count, string strWhere, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        /// <summary>
        /// strWhere is put in as raw SQL after 1=1, so it must be empty or begin with AND; rows
        /// come back ordered by orderpoint.
        /// </summary>
        public override DataTable GetCustomeresByLode(string strWhere, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(string.Format(@"select * from [dbo].[Zendemex_ViewsCloudCustomer] where  1=1 {0} order by [orderpoint] ", strWhere));
            return SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }

        /// <summary>
        /// Swaps customer num with its neighbour on route lodeid: upadd moves it one place up, and
        /// any other operation moves it one place down.
        /// </summary>
        public override int UpOrDownCustomersByLode(string lodeid, string sort, string num, string operation, string DBName)
        {
            // int.Parse throws FormatException on text that is not a whole number, so only a plain
            // integer reaches the SQL text.
            sort = int.Parse(sort, System.Globalization.CultureInfo.InvariantCulture).ToString(System.Globalization.CultureInfo.InvariantCulture);
            StringBuilder sb = new StringBuilder();
            if (operation.Equals("upadd"))
            {
                // For sort 5, the first statement moves the other customer at position 4 up to 5,
                // then the second moves num from 5 to 4; num is excluded from the first update and
                // named in the second, so the two rows never swap back.
                sb.Append(@"update [dbo].Zendemex_CusLode set sort = sort+1 where sort+1 = " + sort + @" and lodeid = '" + EscapeSql(lodeid) + @"' and cusid in (select cusid from Zendemex_CusLode where lodeid = '" + EscapeSql(lodeid) + @"') and cusid != '" + EscapeSql(num) + @"';
                                            update [dbo].Zendemex_CusLode set sort = " + sort + @"-1 where sort = " + sort + @" and cusid = '" + EscapeSql(num) + @"' and lodeid = '" + EscapeSql(lodeid) + "'");
            }
            else
            {
                // For sort 5, the neighbour at 6 becomes 5 and num goes from 5 to 6.
                sb.Append(@"update [dbo].Zendemex_CusLode set sort = sort-1 where sort-1 = " + sort + @" and lodeid = '" + EscapeSql(lodeid) + @"' and cusid in (select cusid from Zendemex_CusLode where lodeid = '" + EscapeSql(lodeid) + @"') and cusid != '" + EscapeSql(num) + @"';
                                            update [dbo].Zendemex_CusLode set sort = " + sort + @"+1 where sort = " + sort + @" and cusid = '" + EscapeSql(num) + @"' and lodeid = '" + EscapeSql(lodeid) + "'");
            }

            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
        }

        public override int GetOneAreaSelectByLode(string strWhere, string loginid, string BtypeLode, string DBName)
        {
            return 0;
        }

        public override int GetAreaSelectoneByLode(string strWhere, string loginid, string BtypeLode, string DBName)
        {
            return 0;
        }

        public override int DelCusLode(string num, string lodeid, string DBName)
        {
            return 0;
        }

        public override DataTable GetVisitDetailList(int page, int pagesize, ref int count, string state, string billid, string billdate, string enddate, string DBName)
        {
            DataTable dt = new DataTable();

            return dt;
        }

        public override int SaveCallPlanning(string billid, string strdate, string enddate, string etypeid, string LoginId, string DBName)
        {
            return 0;
        }

        public override int UpdateJurisdiction(string loginid, string sqlstr, string DBName)
        {
            return 0;
        }

        public override int DelJurisdiction(string num, string rightid, string DBName)
        {
            return 0;
        }

        /// <summary>
        /// Returns every plan header with no filter or ordering.
        /// </summary>
        public override DataTable GetAllCallPlanningList(string DBName)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(@"SELECT * FROM Zendemex_CallPlanning AS a");
            return SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }

        /// <summary>
        /// Both deletes go in one batch keyed by billid, so the plan header and its customer rows
        /// are removed together.
        /// </summary>
        public override int DelCallPlanning(string billid, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(string.Format(@"DELETE FROM Zendemex_CallPlanning WHERE billid = '{0}'", EscapeSql(billid)));
            sb.Append(string.Format(@"DELETE FROM Zendemex_CallPlanningCustomers WHERE billid = '{0}'", EscapeSql(billid)));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
        }

        public override DataTable GetCallPlanningDetailList(int page, int pagesize, ref int count, string loginid, string date, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public override int DelCallPlanningCustomer(string billid, string customerid, string num, string DBName)
        {
            return 0;
        }

        public override int UpOrDown(string billid, int sort, string customerid, string newcustomerid, string operation, string DBName)
        {
            return 0;
        }

        public override int SaveCustomerLine(string sql, string DBName)
        {
            return 0;
        }

        /// <summary>
        /// Multiplies (byte + 1) over the 16 GUID bytes so a zero byte gives a factor of 1, not 0,
        /// then subtracts the current tick count and formats the result as hexadecimal.
        /// </summary>
        public override string GenerateId()
        {
            long time = 1;
            byte[] buffer = Guid.NewGuid().ToByteArray();
            for (int j = 0; j < buffer.Length; j++)
            {
                byte b = (byte)buffer[j];
                // In the default unchecked context the long product wraps on overflow and does not
                // throw; for example, sixteen bytes of 1 would give 2^16 = 65536.
                time *= ((int)b + 1);
            }
            // A negative difference is written in its 64-bit two's-complement hex form, so the
            // result is at most 16 hex digits.
            return string.Format("{0:x}", time - DateTime.Now.Ticks);
        }

        public override int DelSimpleCallPlanning(string billid, string DBName)
        {
            return 0;
        }

        public override int DelNewSimpleCallPlanning(string billid, string customerid, string num, string DBName)
        {
            return 0;
        }

        /// <summary>
        /// count is used as a cut-off datetime compared with datasysdate, not as a number of rows.
        /// </summary>
        public override int DelNoSaveSimpleCallPlanning(string count, string issave, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // Only the exact lower-case text true keeps plans that have a customer row whose
            // issave starts with True; any other value deletes every plan header older than the
            // cut-off.
            if (issave.Equals("true"))
            {
                sb.AppendFormat(@"DELETE FROM Zendemex_CallPlanning WHERE Zendemex_CallPlanning.datasysdate <'{0}' and Zendemex_CallPlanning.billid NOT IN (SELECT Zendemex_CallPlanningCustomers.billid FROM Zendemex_CallPlanning,Zendemex_CallPlanningCustomers WHERE Zendemex_CallPlanning.billid = Zendemex_CallPlanningCustomers.billid AND Zendemex_CallPlanningCustomers.issave LIKE 'True%')", EscapeSql(count));
            }
            else
            {
                sb.AppendFormat(@"DELETE FROM Zendemex_CallPlanning WHERE Zendemex_CallPlanning.datasysdate <'{0}'", EscapeSql(count));
            }
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
        }

        /// <summary>
        /// customerid is a list of name,flag pairs split on semicolons, and each pair must contain
        /// a comma or c[1] throws; for example A,1;B,0 yields orgname like 'A' or orgname like
        /// 'B%'.
        /// </summary>
        public override DataTable GetSimpleCustomeres(string customerid, string DBName)
        {
            string[] custs = new string[customerid.Length];
            string wheres = string.Empty;
            // On an empty string the array has length 0 and the clause starts as 1=2, so the query
            // returns no rows.
            if (!string.IsNullOrEmpty(customerid))
            {
                custs = customerid.Split(';');
            }
            else
            {
                wheres = " 1=2 or";
            }

            for (int i = 0; i < custs.Length; i++)
            {
                string[] c = custs[i].Split(',');

                // Flag 1 matches the name as written with no added wildcard, the special name gets
                // a fixed exclusion predicate, and any other name is matched as a prefix.
                if (c[1].Equals("1"))
                {
                    wheres = wheres + " Zendemex_ViewsCloudCustomer.orgname like '" + EscapeSql(c[0]) + "' or";
                }
                else
                {
                    if (c[0].Equals("大众国产"))
                    {
                        wheres = wheres + @" not (Zendemex_ViewsCloudCustomer.orgname like '%奥迪%' OR
            (Zendemex_ViewsCloudCustomer.orgname like '%大众%' and Zendemex_ViewsCloudCustomer.orgname not like '%国产%')
         ) or";
                    }
                    else
                    {
                        wheres = wheres + " Zendemex_ViewsCloudCustomer.orgname like '" + EscapeSql(c[0]) + "%' or";
                    }
                }
            }
            // Every term ends in " or", so removing the last two characters leaves a valid OR
            // chain inside the parentheses.
            wheres = wheres.Remove(wheres.Length - 2, 2);

            StringBuilder sb = new StringBuilder();
            sb.Append(@"SELECT  *
FROM    Zendemex_ViewsCloudCustomer
WHERE   1 = 1 and (" + wheres.ToString() + ")");
            return SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }

        public override DataTable GetDealersSysdata(string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public override bool SaveUserConfiguration(string DefaultStock, string UsePriceTrack, string IfNewDataUpdate, string DefaultPriceWay, string Defaultpriceset, string UserPower, string StockStandards, string IsDefaultPrice, string DBName)
        {
            return false;
        }

        /// <summary>
        /// The lambda body must be a member access, such as s =&gt; obj.Field, which returns Field;
        /// any other body throws InvalidCastException at the cast.
        /// </summary>
        public override string GetVarName(System.Linq.Expressions.Expression<Func<string, string>> exp)
        {
            return ((MemberExpression)exp.Body).Member.Name;
        }

        /// <summary>
        /// Both this method and UpdateMainLog write the MainPic column and differ only in the Nub
        /// row they target; each returns true when at least one row changed.
        /// </summary>
        public override bool UpdateMainImage(string DBName, string path)
        {
            string sql = string.Format(@"UPDATE dbo.CoreData SET MainPic = '{0}' WHERE Nub = 'MainPic'", EscapeSql(path));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }
        public override bool UpdateMainLog(string DBName, string path)
        {
            string sql = string.Format(@"UPDATE dbo.CoreData SET MainPic = '{0}' WHERE Nub = 'MainLog'", EscapeSql(path));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }


        /// <summary>
        /// Returns the NAME, VALUE and REMARK rows of the default-settings view whose remark is one
        /// of the two path labels.
        /// </summary>
        public override DataTable seleceMainImage(string DBName)
        {
            string sql = string.Format(@"SELECT NAME,VALUE,REMARK FROM dbo.ViewSysDefault WHERE remark IN('图片路径','LOGO路径')");

            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }
        #endregion 客户线路方案设计
    }
}
