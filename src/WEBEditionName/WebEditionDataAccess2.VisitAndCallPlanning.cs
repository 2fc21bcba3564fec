/*
 * Builds SQL Server statements as strings for customer visits, visit detail, call plans, online
 * employees and user rights, and runs each one against the database picked by DBName through
 * SQLDBManger.getDbHelper. The paged methods share one pattern: a count query fills the ref count,
 * then a ROW_NUMBER subquery returns TOP pagesize rows whose N is greater than (page-1)*pagesize.
 * Text inputs go through EscapeSql, and comma lists through QuoteSqlList, before being put between
 * quotes. GetVisitDetailList drops and recreates the TotalVisit_In table on every call.
 * SaveCallPlanning writes datatype 1012 rows, which GetCallPlanningList and GetAllCallPlanningList
 * read back through V_userspectype.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using DBUtility.DBManager;

namespace DBUtility.WEBEditionName
{
    public partial class WebEditionDataAccess2 : BaseWEBEditionName
    {
        /// <summary>
        /// Returns one page of visit rows, with optional employee and date-range filters, and sets
        /// count to the size of the matching customer set.
        /// </summary>
        public override DataTable GetViewCusBaiFangList(int page, int pagesize, ref int count, string userid, string begindate, string enddate,string DBName)
        {
            userid = EscapeSql(userid);
            begindate = EscapeSql(begindate);
            enddate = EscapeSql(enddate);
            string strWhere = string.Empty;
            // Holds only the date filters, because it is applied to the CustomerInfo half of the
            // union, which is not filtered by employee.
            string strWhere_TotalCount = string.Empty;//统计的总数
            if (!string.IsNullOrEmpty(userid))
            {
                strWhere = strWhere + " AND EmIDNum='" + userid + "'";
            }

            if (!string.IsNullOrEmpty(begindate))
            {
                strWhere = strWhere + " AND CONVERT(date,BeginTime)>='" + begindate + "'";  //增加转换convert(date,字段)
                strWhere_TotalCount = strWhere_TotalCount + " AND CONVERT(date,BeginTime)>='" + begindate + "'";  //增加转换convert(date,字段)
            }
            if (!string.IsNullOrEmpty(enddate))
            {
                strWhere = strWhere + " AND CONVERT(date,BeginTime)<='" + enddate + "'";//增加转换convert(date,字段)
                strWhere_TotalCount = strWhere_TotalCount + " AND CONVERT(date,BeginTime)<='" + enddate + "'";  //增加转换convert(date,字段)
            }

            //-----查询总数
            string sql_count = string.Format(@"SELECT [ViewCusBaiFang].CusIDNum FROM [dbo].[ViewCusBaiFang]
LEFT  JOIN (select  CusIDNum,MAX(backid) MAXBACKID from [ViewCusBaiFang]
GROUP BY [CusIDNum]) a on [ViewCusBaiFang].[CusIDNum]=a.CusIDNum  and backid=a.MAXBACKID
where 1=1{0}
GROUP BY [ViewCusBaiFang].CusIDNum
UNION ALL
SELECT  cusidnum  FROM CustomerInfo WHERE 1=1{1}", strWhere, strWhere_TotalCount);
            // Count is the number of rows the union returns: one per grouped visit customer plus
            // one per matching CustomerInfo row. UNION ALL keeps duplicates, so a customer in both
            // halves is counted twice.
            count = SQLDBManger.getDbHelper(DBName).Query(sql_count).Tables[0].Rows.Count;

            //------查询
            string sql = String.Format(@"  SELECT TOP {0} * FROM
 (SELECT ROW_NUMBER() OVER (ORDER BY v.EmIDNum) N,v.CusIDNum as 客户ID,v.CusName as 客户姓名,
  v.EmIDNum as 员工ID,v.EmName 员工姓名,
  (CASE WHEN  v.BeginTime is null then total.date  
		WHEN total.date is null  then v.BeginTime  
		WHEN v.BeginTime<=total.date then v.BeginTime else total.date
		END) 拜访时间,
isnull(CONVERT(nvarchar(20),v.EndTime,8),'00:00') 结束时间,
		CONVERT(DECIMAL(18,2),(isnull(DATEDIFF(SECOND,v.BeginTime,v.EndTime),0))/60.0) 停留时间,v.LocaX as 拜访经度,
		v.LocaY as 拜访纬度,(CASE WHEN v.stopDown is null  THEN 0 ELSE v.stopDown END  )as IsExceptionDown  from  
		 
(SELECT MAXBack,neirong from ViewCusBaiFang 
LEFT JOIN (select max(backid) MaxBack,cusidnum MaxCusID from ViewCusBaiFang
GROUP BY CusIDNum) a
ON ViewCusBaiFang.CusIDNum=a.MaxCusID
WHERE neirong is null{4}
GROUP BY MAXBack,neirong) a
INNER JOIN
(select BackID,BeginTime,EndTime,LocaX,LocaY,CusIDNum,CusName,EmIDNum,EmName,stopDown from ViewCusBaiFang) v ON a.MAXBack=v.BackID RIGHT JOIN
(SELECT MAX(CONVERT(DATE,CRDateTime)) date,CusIDNum FROM CustomerInfo WHERE  CONVERT(DATE,CRDateTime)  BETWEEN '{2}' AND '{3}' GROUP BY CusIDNum) total
ON v.CusIDNum=total.CusIDNum

WHERE 1=1{4}) info WHERE info.N>({1}-1)*{0}
 
",
pagesize, page, begindate, enddate, strWhere);

            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// The "working" branch and the other branch differ only in the extra TotalVisit_In columns
        /// and in the final CusIDNum filter. When both date arguments are given, the union matches
        /// only rows whose date equals billdate and also equals enddate.
        /// </summary>
        public override DataTable GetVisitDetailList(int page, int pagesize, ref int count, string state, string billid, string billdate, string enddate,string DBName)
        {
            billid = EscapeSql(billid);
            billdate = EscapeSql(billdate);
            enddate = EscapeSql(enddate);
            // string.Compare is case-sensitive here, so only the exact text "working" takes this
            // branch; a null state takes the else branch.
            if (string.Compare(state, "working") == 0)
            {
                StringBuilder strsql1 = new StringBuilder();
                strsql1.Append(string.Format(@"SELECT [ViewCusBaiFang].CusIDNum FROM [dbo].[ViewCusBaiFang]
LEFT  JOIN (select  CusIDNum,MAX(backid) MAXBACKID from [ViewCusBaiFang]
GROUP BY [CusIDNum]) a on [ViewCusBaiFang].[CusIDNum]=a.CusIDNum  and backid=a.MAXBACKID
WHERE EmIDNum='{0}' AND CONVERT(date,BeginTime)='{1}' and CONVERT(date,BeginTime)='{2}'
GROUP BY [ViewCusBaiFang].CusIDNum
UNION ALL
SELECT CusIDNum FROM CustomerInfo WHERE EmIDNum='{0}' AND  CONVERT(DATE,CRDateTime)='{1}' AND CONVERT(DATE,CRDateTime)='{2}'", billid, billdate, enddate));

                //--------分页查询
                // 判断表名是否存在
                StringBuilder tableSql = new StringBuilder();
                tableSql.Append(@"select [name] from sysobjects where [name]='TotalVisit_In'");
                // The lookup returns the name only if the table already exists. The comparison
                // then decides whether to drop it first, because CREATE TABLE fails on an existing
                // name.
                string dbname = SQLDBManger.getDbHelper(DBName).sqltoname(tableSql.ToString(), 0);
                if (string.Compare(dbname, "TotalVisit_In") == 0)
                {
                    tableSql = new StringBuilder();
                    tableSql.Append(@"drop table TotalVisit_In");
                    int result = SQLDBManger.getDbHelper(DBName).ExecuteSql(tableSql.ToString());
                }
                tableSql = new StringBuilder();
                // The working variant adds DepName, TypeName and cusclass columns. IsExceptionDown
                // and orders default to 0 when the insert fills only CusIDNum.
                tableSql.Append(@" CREATE TABLE TotalVisit_In
        (
          CusIDNum nvARCHAR(50) NULL ,
          CusName nvARCHAR(50) NULL ,
          EmIDNum nvARCHAR(50) NULL ,
          EmName nvARCHAR(50) NULL ,
          cusAddress nvARCHAR(200) NULL ,
          DepName nvARCHAR(50) NULL ,
          TypeName nvARCHAR(50) NULL ,
	      cusclass nvARCHAR(100) NULL,
          LocaX FLOAT NULL ,
          LocaY FLOAT NULL ,
          BeginTime DATETIME NULL ,
          EndTime DATETIME NULL ,
          IsExceptionDown INT NULL DEFAULT '0' ,
          orders INT NULL DEFAULT '0'
        )
        ;
");

                SQLDBManger.getDbHelper(DBName).ExecuteSql(tableSql.ToString());
                // 插入数据
                StringBuilder tableSql2 = new StringBuilder();
                // Appends the union query built above, so each returned CusIDNum becomes a
                // TotalVisit_In row with its other columns left null or defaulted.
                tableSql2.Append(string.Format(@"INSERT INTO TotalVisit_In(CusIDNum) " + strsql1));

                int result2 = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(tableSql2.ToString());

                //统计的总数
                string sql_count = @"SELECT COUNT(*) FROM [TotalVisit_InCustomers] WHERE CusIDNum IS NOT NULL";
                // Count comes from TotalVisit_InCustomers, while the page below reads
                // TotalVisit_InCusInfor. Neither object is created in these methods.
                count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(sql_count);

                //------------页面显示
                StringBuilder strSql = new StringBuilder();
                // Numbers the rows by CusIDNum for paging and skips empty customer IDs. The page
                // is then sorted by BeginTime, and times are shown in style 8 (hh:mm:ss).
                strSql.Append(String.Format(@"
SELECT TOP {0} CusIDNum 客户ID,CusName 客户姓名,EmIDNum 员工ID,EmName 员工姓名,cusAddress 拜访地址,convert(nvarchar(20),CONVERT(TIMESTAMP,BeginTime),8) 拜访开始时间, convert(nvarchar(20),CONVERT(TIMESTAMP,EndTime),8) 拜访结束时间,ISNULL(TimeSecond,0) 停留时间,EXCEPTIONDOWN AS IsExceptionDown
FROM (SELECT ROW_NUMBER() OVER (ORDER BY CusIDNum) N,* FROM [TotalVisit_InCusInfor]
WHERE CusIDNum !='') info WHERE info.N>({1}-1)*{0}
ORDER BY BeginTime
", pagesize, page));

                return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
            }
            else
            {
                //---------查询统计数
                StringBuilder sb_count = new StringBuilder();
                sb_count.Append(string.Format(@"SELECT [ViewCusBaiFang].CusIDNum FROM [dbo].[ViewCusBaiFang]
LEFT  JOIN (select  CusIDNum,MAX(backid) MAXBACKID from [ViewCusBaiFang]
GROUP BY [CusIDNum]) a on [ViewCusBaiFang].[CusIDNum]=a.CusIDNum  and backid=a.MAXBACKID
WHERE EmIDNum='{0}' AND CONVERT(date,BeginTime)='{1}' and CONVERT(date,BeginTime)='{2}'
GROUP BY [ViewCusBaiFang].CusIDNum
UNION ALL
SELECT CusIDNum FROM CustomerInfo WHERE EmIDNum='{0}' AND  CONVERT(DATE,CRDateTime)='{1}' AND CONVERT(DATE,CRDateTime)='{2}'", billid, billdate, enddate));

                //---------分页查询
                // 判断表名是否存在
                StringBuilder tableSql = new StringBuilder();
                tableSql.Append(@"select [name] from sysobjects where [name]='TotalVisit_In'");
                string dbname = SQLDBManger.getDbHelper(DBName).sqltoname(tableSql.ToString(), 0);
                if (string.Compare(dbname, "TotalVisit_In") == 0)
                {
                    tableSql = new StringBuilder();
                    tableSql.Append(@"drop table TotalVisit_In");
                    int result = SQLDBManger.getDbHelper(DBName).ExecuteSql(tableSql.ToString());
                }
                tableSql = new StringBuilder();
                // Same rebuild as the working branch, but without the DepName, TypeName and
                // cusclass columns.
                tableSql.Append(@" CREATE TABLE TotalVisit_In
        (
          CusIDNum nvARCHAR(50) NULL ,
          CusName nvARCHAR(50) NULL ,
          EmIDNum nvARCHAR(50) NULL ,
          EmName nvARCHAR(50) NULL ,
          cusAddress nvARCHAR(200) NULL ,
          LocaX FLOAT NULL ,
          LocaY FLOAT NULL ,
          BeginTime DATETIME NULL ,
          EndTime DATETIME NULL ,
          IsExceptionDown INT NULL DEFAULT '0' ,
          orders INT NULL DEFAULT '0'
        )

        ;
");

                SQLDBManger.getDbHelper(DBName).ExecuteSql(tableSql.ToString());
                // 插入数据
                StringBuilder tableSql2 = new StringBuilder();
                tableSql2.Append(string.Format(@"INSERT INTO TotalVisit_In(CusIDNum) " + sb_count));

                int result2 = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(tableSql2.ToString());

                string sql_count = @"SELECT COUNT(*) FROM [TotalVisit_InCustomers] WHERE CusIDNum IS NOT NULL";
                count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(sql_count);

                StringBuilder strSql = new StringBuilder();
                // Same page query as the working branch, except that it excludes null CusIDNum
                // instead of empty strings.
                strSql.Append(String.Format(@"SELECT TOP {0} CusIDNum 客户ID,CusName 客户姓名,EmIDNum 员工ID,EmName 员工姓名,cusAddress 拜访地址,convert(nvarchar(20),CONVERT(TIMESTAMP,BeginTime),8) 拜访开始时间, convert(nvarchar(20),CONVERT(TIMESTAMP,EndTime),8) 拜访结束时间,ISNULL(TimeSecond,0) 停留时间,EXCEPTIONDOWN AS IsExceptionDown
FROM (SELECT ROW_NUMBER() OVER (ORDER BY CusIDNum) N,* FROM [TotalVisit_InCusInfor]
WHERE CusIDNum IS NOT NULL) info WHERE info.N>({1}-1)*{0}
ORDER BY BeginTime
", pagesize, page));

                return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
            }

        }


        /// <summary>
        /// 工作台的计划拜访天数
        /// </summary>
        public override int SaveCallPlanning(string billid, string strdate, string enddate, string etypeid, string LoginId, string DBName)
        {
            // Inserts one call-plan row with datatype 1012 and returns the affected-row count from
            // ExcueNoQuery.
            billid = EscapeSql(billid);
            strdate = EscapeSql(strdate);
            enddate = EscapeSql(enddate);
            etypeid = EscapeSql(etypeid);
            LoginId = EscapeSql(LoginId);
            string faDaimID = string.Empty;
            // Finds the UserSpecType ID of the datatype 1015 row whose datatypeid matches etypeid.
            // If none exists, faDaimID stays empty and an empty TypeName is stored.
            string selectStr = string.Format(@"SELECT ID FROM dbo.UserSpecType WHERE datatype={0} AND datatypeid= '{1}'", 1015, etypeid);
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(selectStr).Tables[0];
            if (dt.Rows.Count > 0)
            {
                faDaimID = dt.Rows[0]["ID"].ToString();
            }

            // Convert.ToDateTime throws FormatException when a date string cannot be parsed, and
            // then nothing is inserted.
            DateTime BTime = Convert.ToDateTime(strdate);
            DateTime ETime = Convert.ToDateTime(enddate);
            // The span is inclusive, so equal start and end dates give 1 and an end one day after
            // the start gives 2.
            int tianShu = (ETime - BTime).Days + 1;
            // Column order matters here: strdate goes into Code, enddate into datano, the day
            // count into datadate and billid into usertrade.
            string sql = "INSERT INTO  UserSpecType(datatype,datatypeid,TypeName,Code,datano,datadate,usercode,usertrade) values(" +
                         "1012,'" + etypeid + "','" + EscapeSql(faDaimID) + "','" + strdate + "','" + enddate + "','" + tianShu + "','" + LoginId + "','" + billid + "')";
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
        }


        //获取在线员工
        public override DataTable GetBelratorUser(int page, int pagesize, ref int count, string type,string DBName)
        {
            string strWhere = string.Empty;
            if (string.Compare(type, "working") == 0)
            {
                strWhere = string.Format(@" Where ISOver='0'");
            }
            string sql = string.Format(@"select count(*) from V_EMPLOINFORMATION {0}", strWhere);
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(sql);
            StringBuilder strSql = new StringBuilder();
            // strWhere starts with a space, so appending it straight after the view name still
            // yields valid SQL.
            strSql.Append(string.Format(@"SELECT TOP {0} * FROM (SELECT ROW_NUMBER() OVER (ORDER BY EmIDNum) N,* FROM V_EMPLOINFORMATION{2}) info WHERE info.N>({1}-1)*{0}", pagesize, page, strWhere));
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }



        public override DataTable GetNotInRights(string loginid,string DBName)
        {
            loginid = EscapeSql(loginid);
            // Returns the Interid of each Rights row whose Interid appears on no row with Remarks
            // equal to loginid.
            string sql = string.Format(@"SELECT interid FROM Rights WHERE Interid NOT IN(SELECT Interid FROM Rights WHERE Remarks='{0}')", loginid);

            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }


        /// <summary>
        /// Count is the user's usermatchright rows, while the page lists the matching Rights rows
        /// joined to UserSpecType for TypeName.
        /// </summary>
        public override DataTable GetData(int page, int pagesize, ref int count, string loginid, string DBName)
        {
            loginid = EscapeSql(loginid);
            string sql5 = string.Format(@"select COUNT(*) as count from  usermatchright where usercode='{0}'", loginid);
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(sql5);

            StringBuilder strSql = new StringBuilder();
            // N1 numbers rows within each jobcode and Remarks pair by ID, and N1=1 keeps one row
            // per pair. N orders rows by code, falling back to jobcode, then remarks, and drives
            // the paging.
            strSql.Append(string.Format(@"
SELECT TOP {0} * FROM (SELECT ROW_NUMBER() OVER (PARTITION BY R.jobcode,R.Remarks ORDER BY R.ID)N1,ROW_NUMBER() OVER (ORDER BY 
CASE WHEN R.code IS NOT NULL 
 THEN R.code 
 WHEN R.jobcode IS NOT NULL THEN R.jobcode 
WHEN R.jobcode IS NULL THEN R.remarks END
) N,R.Interid interid,R.Remarks Remarks,SpecType.TypeName Typename,R.jobcode jobcode
,R.RemarkNum RemarkNum,M.id mid,R.id 
FROM dbo.Rights R LEFT JOIN dbo.UserSpecType SpecType ON R.remarks=SpecType.ID AND SpecType.datatype=1
LEFT JOIN usermatchright M ON M.interid=R.Interid WHERE M.usercode='{1}')R WHERE N1=1 AND N>({2}-1)*{0} Order by jobcode
", pagesize, loginid, page));
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
        public override int UpdateJurisdiction(string loginid, string sqlstr, string DBName)
        {
            // Runs the statement the caller supplies exactly as given; loginid plays no part in
            // it.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlstr);
        }


        public override int DelJurisdiction(string num, string rightid, string DBName)
        {
            num = EscapeSql(num);
            StringBuilder strSql = new StringBuilder();
            // QuoteSqlList turns rightid into a quoted IN list, so "3,4" removes this user's rows
            // with Interid '3' or '4'.
            strSql.Append("DELETE  FROM dbo.UserMatchRight WHERE Interid IN (" + QuoteSqlList(rightid) + ")" + "AND usercode='" + num + "'");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        /// <summary>
        /// 关怀计划获取
        /// </summary>
        public override DataTable GetCallPlanningList(int page, int pagesize, ref int count, string loginid, string date, string endDate, string DBName)
        {
            loginid = EscapeSql(loginid);
            date = EscapeSql(date);
            endDate = EscapeSql(endDate);
            StringBuilder strWhere = new StringBuilder();

            if (!string.IsNullOrEmpty(loginid))
                strWhere.Append(" And V.userCode='" + loginid + "'");

            if (!string.IsNullOrEmpty(date))
                strWhere.Append(" And V.dataDate='" + date + "'");

            if (!string.IsNullOrEmpty(endDate))
                strWhere.Append(" And V.datano='" + endDate + "'");
            string sql_count = string.Format(@"select count(*) from  V_userspectype  V where datatype=1012{0}", strWhere);
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(sql_count);
            StringBuilder strSql = new StringBuilder();

            // The constant isopen column is 2 on every returned row.
            strSql.Append(string.Format(@"SELECT TOP {0} * FROM (SELECT ROW_NUMBER() OVER (ORDER BY V.datadate DESC) N, V.*,2 isopen FROM  V_userspectype V WHERE datatype=1012{1}    )info WHERE info.N>({2}-1)*{0}", pagesize, strWhere, page));
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }


        public override DataTable GetAllCallPlanningList(string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Returns every datatype 1012 row without paging or filtering.
            strSql.Append("SELECT * FROM V_userspectype WHERE datatype=1012");
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// Splits a comma list, trims each item and returns the items re-quoted and joined by
        /// commas. For example, "a, 'b'" becomes "'a','b'". A null list returns null.
        /// </summary>
        private static string QuoteSqlList(string list)
        {
            if (list == null)
            {
                return null;
            }
            return string.Join(",", list.Split(',').Select(item =>
            {
                string v = item.Trim();
                // An item that is already wrapped in single quotes is unwrapped and its doubled
                // quotes are collapsed, so EscapeSql does not escape its quotes a second time.
                if (v.Length >= 2 && v[0] == '\'' && v[v.Length - 1] == '\'')
                {
                    v = v.Substring(1, v.Length - 2).Replace("''", "'");
                }
                // An empty item, such as from an empty input or a trailing comma, still yields a
                // quoted entry.
                return "'" + EscapeSql(v) + "'";
            }).ToArray());
        }
    }
}
