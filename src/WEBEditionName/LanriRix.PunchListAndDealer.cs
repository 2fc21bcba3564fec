/*
 * Runs SQL for two areas, each call on the helper that SQLDBManger.getDbHelper returns for DBName:
 * a per-client punch-list count and the upkeep of dealer logins, their power rows and company
 * lookups. Each method builds its SQL text from caller strings, mostly passed through
 * EscapeSqlLiteral. It then runs the text in one Query or ExcueNoQuery call, so statements joined
 * by semicolons run as one batch in the order written. IsOrStopBranch is the only method that runs
 * no SQL. GetExcelPunchListByUser calls GetDayRecords for the "MT" type, and no method keeps
 * instance state between calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using DBUtility.DBManager;

namespace DBUtility.WEBEditionName
{
    /// <summary>
    ///  《OR授权编辑》
    /// </summary>
    public partial class LanriRix : BaseWEBEditionName
    {
        /// <summary>
        /// 获取暂时日期下的punchlist数据
        /// </summary>
        /// <param name="aLoginID">LoginID</param>
        /// <param name="aStrDate">日期</param>
        /// <param name="aEndDate">日期</param>
        public override DataTable GetExcelPunchListByUser(string aLoginID, string aStrDate, string aEndDate, string aType, String order, String DBName)
        {
            DateTime aMonthDateTime;
            string aMonth;
            StringBuilder aSql = new StringBuilder();
            // With no start date, today's date is formatted and parsed again, which drops the time
            // part; aMonth is the "yyyy-MM" text and is used only by the GetDayRecords call in the
            // "MT" branch.
            aMonthDateTime = !string.IsNullOrEmpty(aStrDate) ? DateTime.Parse(aStrDate) : DateTime.Parse(DateTime.Now.ToShortDateString());
            aMonth = aMonthDateTime.ToString("yyyy-MM");

            string appraiser = "";
            // Both branches add the same loginid filter, which fills placeholder {2}; an empty or
            // null login puts an empty quoted value in the list, so only power rows with an empty
            // loginid match.
            if (String.IsNullOrEmpty(aLoginID))
            {
                aSql.Append("AND appraiserinformation.appraiser in (select b.appraiserid from T_UserPowerOR b where b.loginid in ('" + aLoginID + "') )");
            }
            else
            {
                aSql.AppendFormat(@" AND appraiserinformation.appraiser in (select b.appraiserid from T_UserPowerOR b where b.loginid in ('{0}') )", EscapeSqlLiteral(aLoginID));
            }
            // temp fills placeholder {0} and temp1 fills {1}; for any aType other than "MT" or
            // "DT" both stay empty and only the login filter applies.
            StringBuilder temp = new StringBuilder();
            StringBuilder temp1 = new StringBuilder();

            if (aType == "MT")
            {
                if (!String.IsNullOrEmpty(aStrDate))
                {
                    // "MT" sets only a lower bound on appraisalTime, so every later appraisal is
                    // counted.
                    aSql.AppendFormat(@" AND (appraiserinformation.appraisalTime>='{0}')", EscapeSqlLiteral(aStrDate));
                    // The start date must read year first and month second, split on '-'; text
                    // with no dash or non-digit parts makes int.Parse or the index throw.
                    String[] list = aStrDate.ToString().Split(new char[] { '-' });
                    int year = int.Parse(list[0]);
                    int month = int.Parse(list[1]);
                    // Any row that meets the first part also meets year<{0}, so for year 2024 and
                    // month 3 the clause keeps clients whose power rows have a year before 2024.
                    temp.AppendFormat(" AND appraiserinformation.clientid in (select distinct(clientid) from T_UserPowerOR where ((year<{0} and month<={1}) or year<{0}))", year, month);
                    temp1.AppendFormat(" and (year={0} and month<={1})", year, month);
                }

                appraiser = "";
                // The query text is passed as a literal value, so the returned table holds the
                // single row built by GetDayRecords.
                DataTable dt = GetDayRecords("SELECT CLIENTID FROM T_UserPower", aMonth, DBName);
                if (dt.Rows.Count > 0)
                {
                    // The values are joined with no separator, and the result lands in placeholder
                    // {3}, directly after the tsum column of the inner select.
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        appraiser = appraiser + dt.Rows[i]["CLIENTID"].ToString();
                    }
                }
            }
            else if (aType == "DT")
            {
                // With both dates the range is inclusive at both ends, with only a start date the
                // match is exact, and with no start date no date filter is added. The same clause
                // goes into temp and temp1, so it appears twice in the WHERE.
                if (!String.IsNullOrEmpty(aStrDate) && !string.IsNullOrEmpty(aEndDate))
                {
                    temp.AppendFormat(" AND (appraiserinformation.appraisalTime>='{0}' And appraiserinformation.appraisalTime<='{1}')", EscapeSqlLiteral(aStrDate), EscapeSqlLiteral(aEndDate));
                    temp1.AppendFormat(" AND (appraiserinformation.appraisalTime>='{0}' And appraiserinformation.appraisalTime<='{1}')", EscapeSqlLiteral(aStrDate), EscapeSqlLiteral(aEndDate));
                }
                else if (!String.IsNullOrEmpty(aStrDate))
                {
                    temp.AppendFormat(" AND appraiserinformation.appraisalTime ='{0}'", EscapeSqlLiteral(aStrDate));
                    temp1.AppendFormat(" AND appraiserinformation.appraisalTime ='{0}'", EscapeSqlLiteral(aStrDate));
                }
            }

            // The inner query gives one row per batch, client and status, with tsum equal to that
            // status. The outer query subtracts the status sum from the row count, so for statuses
            // 0 and 1, three batches with statuses 0, 1 and 0 give TOTAL 3-1=2. The case_id !=''
            // test also drops rows whose case_id is NULL.
            string strSql = String.Format(@"select clientname,count(*)-sum(tsum) AS TOTAL    
from (
select clientinformation.clientname,appraiserinformation.batchnumber,sum(appraiserinformation.appraisalstatus) ssum,appraiserinformation.appraisalstatus tsum {3} 
from appraiserinformation 
left join caseinformation on caseinformation.case_id=appraiserinformation.case_id 
left join customerinformation on customerinformation.case_id=appraiserinformation.case_id 
left join clientinformation on clientinformation.clientid=appraiserinformation.clientid 
left join vehicleinformation on vehicleinformation.case_id=appraiserinformation.case_id
LEFT JOIN T_DistrictCode Y ON Y.DistrictCode = caseinformation.DistrictCode
LEFT JOIN T_City T ON T.FK_Province = Y.FatherCode
LEFT JOIN Provincesitem I ON I.ProvincesNowCode = Y.FatherCode
LEFT JOIN T_LoginInfo Lo ON Lo.ClientID = appraiserinformation.clientid
where appraiserinformation.case_id !=''  {0} {1} {2} 
group by batchnumber,clientname,appraiserinformation.appraisalstatus) as t                       
group by clientname", temp, temp1, aSql, appraiser);
            // Only the first result table is returned.
            return SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }


        /// <summary>
        /// 获取月初到当前日期的数据
        /// </summary>
        public DataTable GetDayRecords(String TYPE, String month, String DBName)
        {
            DbHelperSQL DB = SQLDBManger.getDbHelper(DBName);
            // Selects two literals and reads no table, so the result is one row with columns NAME
            // (the TYPE text) and APPRAISALTIME (the month text).
            String[] sqlt = { @" SELECT * FROM (SELECT '", EscapeSqlLiteral(TYPE), "' AS NAME, '", EscapeSqlLiteral(month), "' AS APPRAISALTIME)  APPRAISALTIME" };
            DataTable dt = DB.Query(string.Concat(sqlt)).Tables[0];
            return dt;
        }

        /// <summary>
        /// 是否停单分公司 
        /// </summary>
        /// <param name="EditionName"></param>
        /// <returns></returns>
        public override bool IsOrStopBranch(string EditionName)
        {
            bool IsStop = false;

            // Matching is exact and case-sensitive, and a null name falls to default. The first
            // six names match with or without a trailing "=", and the other three only without it.
            switch (EditionName)
            {
                case "百集莲":
                case "春秋业":
                case "速诚业":
                case "成功业":
                case "创百华顿":
                case "创百华天":
                case "力造林":
                case "立造林":
                case "华凯欧科":

                case "百集莲=":
                case "春秋业=":
                case "速诚业=":
                case "成功业=":
                case "创百华顿=":
                case "创百华天=":
                    IsStop = true;
                    break;

                default:
                    IsStop = false;
                    break;
            }
            return IsStop;
        }


        /// <summary>
        /// 经销商权限号
        /// </summary>
        /// <returns></returns>
        public override string IsDealerUserPower(string DBName)
        {
            // TOP 1 has no ORDER BY, so when several distinct btypeid values qualify, the one
            // returned is not fixed. Only dealer users with IsStop 0 whose login has an empty
            // password in T_DealerUser count.
            string strQuery = "SELECT DISTINCT TOP 1 [btypeid] FROM [T_DealerUsers] WHERE [LoginName] IN (SELECT [loginid] FROM dbo.T_DealerUser WHERE [LoginPwd]='') AND [IsStop] = 0";
            return SQLDBManger.getDbHelper(DBName).sqltoname(strQuery, 0);
        }

        /// <summary>
        /// 获取经销商权限菜单
        /// </summary>
        /// <returns></returns>
        public override DataTable GetDealerEditionTableList(String DBName)
        {
            StringBuilder strQuery = new StringBuilder();
            // No filter is applied, so every dealer-user row is returned, stopped ones included.
            strQuery.Append("SELECT [btypeid],[fullname] FROM dbo.T_DealerUsers");

            return SQLDBManger.getDbHelper(DBName).Query(strQuery.ToString()).Tables[0];
        }

        /// <summary>
        /// 设置履行登陆
        /// </summary>
        public override int DealerLoginSet(string loginid, string loginset, string DBName)
        {
            StringBuilder strQuery = new StringBuilder();
            // The flag is only ever set to 1, never cleared. A loginset other than "MT" or "DT"
            // leaves the text empty, and the empty text is still sent to ExcueNoQuery.
            if (loginset == "MT")
            {
                strQuery.Append(string.Format(@" UPDATE dbo.T_DealerUser SET [YXMT] = 1 WHERE [loginid]='{0}';", EscapeSqlLiteral(loginid)));
            }
            else if (loginset == "DT")
            {
                strQuery.Append(string.Format(@" UPDATE dbo.T_DealerUser SET [YXEH] = 1 WHERE [loginid]='{0}';", EscapeSqlLiteral(loginid)));
            }
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strQuery.ToString());
        }

        /// <summary>
        /// 设置履行登陆是否停单
        /// </summary>
        public override int DealerIsStop(string loginid, string isstop, string DBName)
        {
            StringBuilder strQuery = new StringBuilder();
            // "MT" marks the login stopped (1) and "DT" reopens it (0); any other value sends
            // empty text.
            if (isstop == "MT")
            {
                strQuery.Append(string.Format(@" UPDATE dbo.T_DealerUser SET [IsStop]=1 WHERE [loginid]='{0}';", EscapeSqlLiteral(loginid)));
            }
            else if (isstop == "DT")
            {
                strQuery.Append(string.Format(@" UPDATE dbo.T_DealerUser SET [IsStop]=0 WHERE [loginid]='{0}';", EscapeSqlLiteral(loginid)));
            }
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strQuery.ToString());
        }


        /// <summary>
        /// 删除经销商的某些版本
        /// </summary>
        public override int DelDealerEditions(string num, string loginid, string DBName)
        {
            StringBuilder strQuery = new StringBuilder();
            // num is written as quoted text into IsStop, and the same login's
            // T_DealerUserPowerClientID rows are deleted in the same batch.
            strQuery.Append(@" UPDATE dbo.T_DealerUsers SET [IsStop] = '" + EscapeSqlLiteral(num) + "' WHERE [LoginName]='" + EscapeSqlLiteral(loginid) + "';");
            strQuery.Append(@" DELETE dbo.T_DealerUserPowerClientID WHERE [LoginName]='" + EscapeSqlLiteral(loginid) + "';");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strQuery.ToString());
        }

        /// <summary>
        /// 通过公司ID查询公司
        /// </summary>
        public override DataTable GetCustomerById(string customerid, String DBName)
        {
            StringBuilder strQuery = new StringBuilder();
            string strwhere = string.Empty;
            string[] custom = new string[customerid.Length];
            // Each entry must be "id,type" with entries separated by ';'; an entry without a
            // comma, including the empty one after a trailing ';', makes the index throw. An empty
            // customerid leaves the list as -1.
            if (!string.IsNullOrEmpty(customerid))
            {
                custom = customerid.Split(';');
            }
            else
            {
                strwhere = " -1";
            }
            for (int i = 0; i < custom.Length; i++)
            {
                string[] strCustomerid = custom[i].Split(',');
                // Both branches append the same quoted id, so the type part does not change the
                // result.
                if (strCustomerid[1] == "MT")
                {
                    strwhere = strwhere + ",'" + EscapeSqlLiteral(strCustomerid[0]) + "'";
                }
                else
                {
                    strwhere = strwhere + ",'" + EscapeSqlLiteral(strCustomerid[0]) + "'";
                }
            }
            // "A,MT;B,DT" builds ",'A','B'", and trimming the leading comma gives "'A','B'" for
            // the IN list.
            strwhere = strwhere.TrimStart(',');
            strQuery.Append(string.Format(@"SELECT [CompanyID],[CompanyName] FROM T_CompanyCommission WHERE CompanyID IN ({0})", strwhere));
            return SQLDBManger.getDbHelper(DBName).Query(strQuery.ToString()).Tables[0];
        }

        /// <summary>
        /// 同步有用单人员
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public override int InsertDealerUsers(DataTable dt, String DBName)
        {
            StringBuilder strQuery = new StringBuilder();
            // Each row adds two inserts to one batch, and the rows must have CompanyID and
            // CompanyName columns. An empty table sends empty text.
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    strQuery.Append(@"insert into T_DealerUsers (btypeid,fullname,LoginName,empid,empname,passid,LoginPwd,comment,datetime,username,password,salid,salname)" +
                    " values('" + EscapeSqlLiteral(dt.Rows[i]["CompanyID"].ToString()) + "','" + EscapeSqlLiteral(dt.Rows[i]["CompanyName"].ToString()) + "','','','1','" + DateTime.Now.ToString("yyyy-MM-dd") + "','无'," +
                    "'" + EscapeSqlLiteral(dt.Rows[i]["CompanyID"].ToString()) + "','" + EscapeSqlLiteral(dt.Rows[i]["CompanyName"].ToString()) + "',1,0);");
                    // The power row uses the company id as both loginid and clientid, with
                    // potencytype '0', empid '1' and a fixed creation time.
                    strQuery.Append(@"insert into T_UserPowerOR (loginid,appraiserid,potencytype,creationtime,clientid,apo_username,empid,empname,sal_username) " +
                    "values('" + EscapeSqlLiteral(dt.Rows[i]["CompanyID"].ToString()) + "','','0','2010-01-01','" + EscapeSqlLiteral(dt.Rows[i]["CompanyID"].ToString()) + "','','1','','');");

                }
            }
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strQuery.ToString());
        }

        /// <summary>
        /// 设置下一亿航登陆
        /// </summary>
        /// <param name="id"></param>
        /// <param name="name"></param>
        public override int SetNextDealerUsers(string id, string name, String DBName)
        {
            StringBuilder strQuery = new StringBuilder();
            // The first statement finds the row by id and writes the same id back, so in effect
            // only fullname changes. The next two statements act only on rows whose loginid or
            // LoginName is empty: the first gives those power rows the new name, and the second
            // clears btypeid and fullname.
            strQuery.Append(@"UPDATE dbo.T_DealerUser SET [LoginName]='" + EscapeSqlLiteral(id) + "',[fullname]='" + EscapeSqlLiteral(name) + "' WHERE [LoginName]='" + EscapeSqlLiteral(id) + @"';
                      UPDATE dbo.T_UserPowerOR SET [loginid]='',[apo_username]='" + EscapeSqlLiteral(name) + @"' WHERE [loginid]='';
                      UPDATE dbo.T_DealerUsers SET [btypeid]='',[fullname]='' WHERE [LoginName]='';");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strQuery.ToString());
        }

        /// <summary>
        /// 修改生产厂商的结算
        /// </summary>
        /// <param name="btypeid"></param>
        /// <param name="fullname"></param>
        public override int SetDealerProducer(string btypeid, string fullname, String DBName)
        {
            StringBuilder strQuery = new StringBuilder();
            // Only T_DealerUser rows with an empty loginid are changed: they take btypeid as
            // loginid and fullname as LoginPwd.
            strQuery.Append(@"UPDATE dbo.T_DealerUser SET [loginid]='" + EscapeSqlLiteral(btypeid) + "',[LoginPwd]='" + EscapeSqlLiteral(fullname) +
            "' WHERE [loginid]='';");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strQuery.ToString());
        }


        /// <summary>
        /// 更新经销商用户的权限信息
        /// </summary>
        public override int UpdateDealerUserRights(string LoginName, string empid, string empname, string salid, string salname, string clientid, string clientname, string password, string comment, String DBName)
        {
            StringBuilder strQuery = new StringBuilder();
            // The format arguments are positional: {0} receives clientid and {1} receives
            // clientname, as passed below. The delete must come before the insert so the login ends
            // with at most one power row. The insert copies the top row of another entry for the
            // same client. If no such row exists, the login is left with no power rows.
            strQuery.Append(string.Format(
@"update T_DealerUsers set clientid='{0}',clientname='{1}', empid='{2}',empname='{3}' ,salid='{4}',salname='{5}',
 password ='{6}',comment ='{7}' where LoginName ='{8}' ;

delete from T_UserPowerOR where loginid='{8}';
insert into T_UserPowerOR (clientid,loginid,appraiserid,rightlevel,potencytype,datalevel,empid,empname,apo_username,
sal_username,management_username,rgh_username,FINANCE_ID,nancname) 
(select top 1 '{0}','{8}',appraiserid,rightlevel,potencytype,datalevel,'{2}','{3}','{8}',sal_username,management_username,
rgh_username,FINANCE_ID,nancname from T_UserPowerOR where clientid = '{0}') ", EscapeSqlLiteral(clientid), EscapeSqlLiteral(clientname), EscapeSqlLiteral(empid), EscapeSqlLiteral(empname), EscapeSqlLiteral(salid), EscapeSqlLiteral(salname), EscapeSqlLiteral(password), EscapeSqlLiteral(comment), EscapeSqlLiteral(LoginName)));
            // The update, delete and insert run as one batch in that order, and the helper's
            // ExcueNoQuery result is returned as is.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strQuery.ToString());
        }

    }
}
