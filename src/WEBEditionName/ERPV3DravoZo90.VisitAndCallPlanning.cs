/*
 * Builds and runs the SQL behind a mobile visit-planning screen and a rights screen, passing each
 * statement to the database helper that SQLDBManger.getDbHelper returns for DBName. Area and
 * customer picks add rows to t_ViewCusBaiFangList, each with a running sequence number. The visit
 * list, the visit detail list and the multi-day call plan then read or extend that data, and the
 * detail list also rebuilds the afterplan1View view. The permission methods page over departments
 * and t_SysRights rows. Every caller string spliced into a quoted SQL literal goes through SqlText
 * first.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using DBUtility.DBManager;
using DBUtility;

namespace DBUtility.WEBEditionName
{
    public partial class ERPV3DravoZo90 : BaseWEBEditionName
    {

        #region ====================移动端-JS-再订功能-20200227====================

        /// <summary>
        /// 1.1 按区域添加拜访记录
        /// </summary>
        /// <param name="strWhere"></param>
        /// <param name="loginid"></param>
        /// <param name="BtypeLode"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int GetOneAreaSelectByLode(string strWhere, string loginid, string BtypeLode, string DBName)
        {
            int total = 0;
            StringBuilder totalsql = new StringBuilder();
            // The sequence base is the count of active t_Areas rows (orders 1 to 3, not flagged
            // invalid) whose pathflag contains BtypeLode; it stays 0 when none match.
            totalsql.Append(string.Format(@"select proviceid from t_Areas where patindex('%{0}%', pathflag) >0    and orders in ('1','2','3')   and isnull(IsInvalid,'')<>'1'", SqlText(BtypeLode)));
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(totalsql.ToString()).Tables[0];
            if (dt.Rows.Count > 0)
            {
                total = dt.Rows.Count;
            }
            StringBuilder sbSQL = new StringBuilder();
            // This checks whether any active customer under the same BtypeLode path already has an
            // Area containing strWhere; the insert below happens only when none does.
            sbSQL.Append(@"select CusCode from t_Customer where Area like '%" + SqlText(strWhere) + @"%' and patindex('%" + SqlText(BtypeLode) + @"%', pathflag) >0  and orders in ('1','2','3')   and isnull(IsInvalid,'')<>'1' ");
            DataTable dt1 = SQLDBManger.getDbHelper(DBName).Query(sbSQL.ToString()).Tables[0];
            int r = 0;
            // For example, with 4 matching areas and no matching customer, one row is inserted
            // with strWhere as its first value and sequence 5. If a customer matches, nothing is
            // written and 0 is returned.
            if (dt1.Rows.Count == 0)
            {
                total = total + 1;
                StringBuilder sql = new StringBuilder();
                // The values are positional against the table's column order: the area text,
                // BtypeLode, the login id, the current time in the server's culture format, the
                // sequence and a trailing '0'.
                sql.Append(@"insert into t_ViewCusBaiFangList values('" + SqlText(strWhere) + "','" + SqlText(BtypeLode) + "','" + SqlText(loginid) + @"','" + DateTime.Now.ToString() + @"','" + total + @"','0')");
                r = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql.ToString());
            }
            return r;
        }

        /// <summary>
        /// 1.2 选中单个区域，查询该区域下的所有客户
        /// </summary>
        /// <param name="strWhere"></param>
        /// <param name="loginid"></param>
        /// <param name="BtypeLode"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int GetAreaSelectoneByLode(string strWhere, string loginid, string BtypeLode, string DBName)
        {
            StringBuilder sbSQL = new StringBuilder();
            string wheresql = "";
            // If strWhere trims to the literal shown, the customer filter is LOWER(CusCode).
            // Otherwise any non-empty strWhere becomes a pathflag-contains test.
            if (strWhere.ToString().Trim() == "市")
            {
                wheresql = "LOWER(CusCode)";
            }
            else if (strWhere.ToString().Trim() != "")
            {
                wheresql = @"patindex('%" + SqlText(strWhere) + @"%', pathflag) ";
            }
            sbSQL.Append(@"select CusCode from t_Customer  where " + wheresql + "  and patindex('%" + SqlText(BtypeLode) + @"%', pathflag) >0   and orders in ('1','2','3')   and isnull(IsInvalid,'')<>'1'");
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sbSQL.ToString()).Tables[0];
            int r = 0;
            if (dt.Rows.Count > 0)
            {
                // The sequence base counts every t_Areas row under BtypeLode. Unlike 1.1, this
                // count does not filter on orders or IsInvalid.
                int total = 0;
                StringBuilder totalsql = new StringBuilder();
                totalsql.Append(@"select proviceid from t_Areas where patindex('%" + SqlText(BtypeLode) + @"%', pathflag) >0 ");
                DataTable dt1 = SQLDBManger.getDbHelper(DBName).Query(totalsql.ToString()).Tables[0];
                if (dt1.Rows.Count > 0)
                {
                    total = dt1.Rows.Count;
                }


                string sql = "";
                // Each matched customer gets its own row and the next sequence number. For
                // example, with 3 area rows and customers A and B, A gets 4 and B gets 5. Only the
                // result of the last insert is returned, and 0 is returned when no customer
                // matched.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    total = total + 1;
                    sql = @"insert into t_ViewCusBaiFangList values('" + SqlText(dt.Rows[i][0].ToString()) + @"','" + SqlText(BtypeLode) + @"','" + SqlText(loginid) + @"','" + DateTime.Now.ToString() + @"','" + total + @"','0')";
                    r = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql.ToString());
                }
            }
            return r;
        }

        /// <summary>
        /// 1.3 删除拜访列表中的客户
        /// </summary>
        /// <param name="num"></param>
        /// <param name="lodeid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int DelCusLode(string num, string lodeid, string DBName)
        {
            StringBuilder sbSQL = new StringBuilder();
            // The delete and the pagenum renumbering for the same num go to the database as one
            // batch string, and the method returns whatever ExcueNoQuery reports for that batch.
            sbSQL.Append(@"delete from t_ViewCusBaiFangList where num = '" + SqlText(num) + @"' and cuscode = '" + SqlText(lodeid) + @"' update t_ViewCusBaiFangList set pagenum = ROW_NUMBER() OVER(ORDER BY pagenum ) where num = '" + SqlText(num) + "';");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sbSQL.ToString());
        }

        /// <summary>
        /// 1.4 加载当前准备拜访的客户列表
        /// </summary>
        /// <param name="page"></param>
        /// <param name="pagesize"></param>
        /// <param name="count"></param>
        /// <param name="userid"></param>
        /// <param name="begindate"></param>
        /// <param name="enddate"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetViewCusBaiFangList(int page, int pagesize, ref int count, string userid, string begindate, string enddate, string DBName)
        {
            string strWhere = string.Empty;
            string strWhere1 = string.Empty;
            // Empty or null filters add nothing, so with no arguments the count covers the whole
            // table. When both dates are given, both are added as equality tests on date1.
            if (!string.IsNullOrEmpty(userid))
            {
                strWhere = strWhere + " and num = '" + SqlText(userid) + "'  ";
            }
            if (!string.IsNullOrEmpty(begindate))
            {
                strWhere = strWhere + " and date1 = '" + SqlText(begindate) + @"'  ";
                strWhere1 = strWhere1 + " and v.date1 = '" + SqlText(begindate) + @"'  ";
            }
            if (!string.IsNullOrEmpty(enddate))
            {
                strWhere = strWhere + " and date1 = '" + SqlText(enddate) + @"'  ";
                strWhere1 = strWhere1 + " and v.date1 = '" + SqlText(enddate) + @"'  ";
            }
            string sql = string.Format(@"select * from t_ViewCusBaiFangList where 1=1 {0} {1}", strWhere, strWhere1);
            // count is the size of the full filtered result, taken before paging.
            count = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0].Rows.Count;
            // A row is kept if its rownum falls in the window, if its num is null, or if page is
            // -2, which makes '{2}' render as '-1' and returns every row. For example, page 0 with
            // pagesize 10 keeps rownum values 2 through 10.
            string sql1 = string.Format(@"select * from (select ROW_NUMBER() OVER(ORDER BY num Desc) AS rownum, * from t_ViewCusBaiFangList WHERE 1=1  {0}  {1}) as a WHERE 1=1 and  a.rownum> {2} and a.rownum<={3}  or a.num is null   or '{2}'='-1' order by date1,COALESCE(pagenum,'999’)", strWhere, strWhere1, page + 1, (page + pagesize));
            return SQLDBManger.getDbHelper(DBName).Query(sql1).Tables[0];
        }

        /// <summary>
        /// 1.5 查询拜访明细列表
        /// </summary>
        /// <param name="page"></param>
        /// <param name="pagesize"></param>
        /// <param name="count"></param>
        /// <param name="state"></param>
        /// <param name="billid"></param>
        /// <param name="billdate"></param>
        /// <param name="enddate"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetVisitDetailList(int page, int pagesize, ref int count, string state, string billid, string billdate, string enddate, string DBName)
        {
            // The two branches differ only in the first filter they build: state "1" matches num
            // alone, and any other state also requires date1 to fall between billdate and enddate.
            // Every later step is the same.
            if (state == "1")
            {
                //state 等于1 ：计划中的拜访记录
                StringBuilder strSql = new StringBuilder();
                strSql.Append(string.Format(@" select * from t_ViewCusBaiFangList where 1=1 and num='{0}' ", SqlText(billid)));
                StringBuilder xx = new StringBuilder();
                string sss = "";
                StringBuilder sttt = new StringBuilder();
                sttt.Append(@"select * from dbo.afterplan1View where 1=1");
                // sqltoname runs a probe select against afterplan1View. When it returns "}", a
                // simple date view is created from numView before the full view definition below
                // is executed.
                sss = SQLDBManger.getDbHelper(DBName).sqltoname(sttt.ToString(), 0);
                if (sss == "}")
                {
                    xx = new StringBuilder();
                    xx.Append(@"create view afterplan1View as select DATEADD(day,num,begindate) as date1  from dbo.numView");
                    int r1 = SQLDBManger.getDbHelper(DBName).ExecuteSql(xx.ToString());
                }
                xx = new StringBuilder();
                // This view numbers the afterplan rows by date1 as pagenum and left-joins numView
                // on the date, exposing numView's date as curdate. The page query at the end reads
                // from this view.
                xx.Append(@"create view afterplan1View as   (select ROW_NUMBER() OVER (ORDER BY date1 ) AS pagenum,afterplan1.* from (select date1,id,begindate,workid,worker,enddate,visitingtarget,callcontent,visitingeffect,visitstate,visitdate,view1.date as curdate from (select id,proviceid,date1,begindate,workid,worker,enddate,visitingtarget,callcontent,visitingeffect,visitstate,visitdate,udate,outorg,inorg,fun1,fun2,fun1Name,fun2Name,fun3,fun3Name,fun4,fun4Name from afterplan as afterplan1 left join (select  * from numView) as view1 on view1.date = afterplan1.date1) as afterplan1 ) as afterplan1) ");
                int r = SQLDBManger.getDbHelper(DBName).ExecuteSql(xx.ToString());

                StringBuilder updateSql = new StringBuilder();
                // The num-filtered select built above is appended to this batch, so it runs after
                // the two updates: rows with num '0' get visitstate 0, and empty num values become
                // NULL.
                updateSql.Append(string.Format(@"update t_ViewCusBaiFangList set visitstate=0 where num = '0'; update t_ViewCusBaiFangList set num=null where num ='' " + strSql, new object[0]));
                int r2 = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(updateSql.ToString());
                // count comes from the number of import_CF ids, not from the rows this method
                // returns.
                count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell("select count(id) as mid from import_CF");
                strSql = new StringBuilder();
                // Rows are picked by pagenum from the view, and t_ViewCusBaiFangList rows are
                // attached where their date1 falls on the same calendar day. Several list rows on
                // one day therefore repeat the plan row.
                strSql.Append(string.Format(@"select * from (select * from dbo.afterplan1View where (pagenum>{0} and pagenum<={1}) ) as afterplan1 left join t_ViewCusBaiFangList as v on cast( v.date1 as date) = cast( afterplan1.date1 as date) ", page + 1, (page + pagesize)));
                return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
            }
            else
            {
                StringBuilder strSql = new StringBuilder();
                strSql.Append(string.Format(@" select * from t_ViewCusBaiFangList where 1=1 and num='{0}' and date1 between '{1}' and '{2}' ", SqlText(billid), SqlText(billdate), SqlText(enddate)));
                StringBuilder xx = new StringBuilder();
                string sss = "";
                StringBuilder sttt = new StringBuilder();
                sttt.Append(@"select * from dbo.afterplan1View where 1=1");
                sss = SQLDBManger.getDbHelper(DBName).sqltoname(sttt.ToString(), 0);
                if (sss == "}")
                {
                    xx = new StringBuilder();
                    xx.Append(@"create view afterplan1View as select DATEADD(day,num,begindate) as date1  from dbo.numView");
                    int r1 = SQLDBManger.getDbHelper(DBName).ExecuteSql(xx.ToString());
                }
                xx = new StringBuilder();
                xx.Append(@"create view afterplan1View as   (select ROW_NUMBER() OVER (ORDER BY date1 ) AS pagenum,afterplan1.* from (select date1,id,begindate,workid,worker,enddate,visitingtarget,callcontent,visitingeffect,visitstate,visitdate,view1.date as curdate from (select id,proviceid,date1,begindate,workid,worker,enddate,visitingtarget,callcontent,visitingeffect,visitstate,visitdate,udate,outorg,inorg,fun1,fun2,fun1Name,fun2Name,fun3,fun3Name,fun4,fun4Name from afterplan as afterplan1 left join (select  * from numView) as view1 on view1.date = afterplan1.date1) as afterplan1 ) as afterplan1) ");
                int r = SQLDBManger.getDbHelper(DBName).ExecuteSql(xx.ToString());

                StringBuilder updateSql = new StringBuilder();
                updateSql.Append(string.Format(@"update t_ViewCusBaiFangList set visitstate=0 where num = '0'; update t_ViewCusBaiFangList set num=null where num ='' " + strSql, new object[0]));
                int r2 = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(updateSql.ToString());
                count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell("select count(id) as mid from import_CF");
                strSql = new StringBuilder();
                strSql.Append(string.Format(@"select * from (select * from dbo.afterplan1View where (pagenum>{0} and pagenum<={1}) ) as afterplan1 left join t_ViewCusBaiFangList as v on cast( v.date1 as date) = cast( afterplan1.date1 as date) ", page + 1, (page + pagesize)));
                return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
            }
        }

        /// <summary>
        /// 1.6 天内再次拜访计划
        /// </summary>
        /// <param name="billid"></param>
        /// <param name="strdate"></param>
        /// <param name="enddate"></param>
        /// <param name="etypeid"></param>
        /// <param name="LoginId"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int SaveCallPlanning(string billid, string strdate, string enddate, string etypeid, string LoginId, string DBName)
        {
            string id = string.Empty;
            // The first cuscode that descView gives for this etypecode becomes the second inserted
            // value. If there is no match, an empty string is used.
            string sql = @"select CF.cuscode from descView CF where CF.etypecode = '" + SqlText(etypeid) + @"' ";
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            if (dt.Rows.Count > 0)
            {
                id = dt.Rows[0]["cuscode"].ToString();
            }

            // Convert.ToDateTime parses with the current culture and throws on unparseable text,
            // in which case nothing is inserted.
            DateTime startTime = Convert.ToDateTime(strdate);
            DateTime endTime = Convert.ToDateTime(enddate);
            // The day count includes both ends, so a start and an end six days apart give 7.
            int totals = (endTime - startTime).Days + 1;

            // Values are matched by position to the listed columns. They carry the etype id, the
            // looked-up code, both date strings, the day count, the login id, getdate(), the fixed
            // tag shown and billid.
            sql = "insert into import_CF(cuscode, eid,linkman,begindate, enddate,  pathflag, workid, worker, orders, classid,  chk, chkMan, chkDate, udate, bakflo,importcode) values('" + SqlText(etypeid) + @"','" + SqlText(id) + @"','','" + SqlText(strdate) + @"','" + SqlText(enddate) + @"'," + totals + @",'','','" + SqlText(LoginId) + @"','','','0','','',getdate(),'ERPV+','" + SqlText(billid) + @"') ";
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
        }
        #endregion

        #region ====================小程序--软件权限和用户权限====================

        /// <summary>
        /// 1，获取机构列表
        /// </summary>
        /// <param name="page"></param>
        /// <param name="pagesize"></param>
        /// <param name="count"></param>
        /// <param name="type">type：0为权限机构列表，1为机构列表</param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetBelratorUser(int page, int pagesize, ref int count, string type, string DBName)
        {
            string sql1 = string.Empty;
            // When type is "0", the filter text is added to the department count. For any other
            // type, every department is counted.
            if (type == "0")
            {
                sql1 = "where pathflag = '103'";
            }
            string totalSql = string.Format(@"select count(*) from dbo.Department {0}", sql1);
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(totalSql);
            StringBuilder strSql = new StringBuilder();
            // RowNumber is assigned by deptcode over all departments, and then the same filter
            // text and the page window are applied to that result.
            strSql.Append(string.Format(@"select * from (select department.pid,department.deptcode,department.deptname,ROW_NUMBER() OVER( ORDER BY deptcode) AS RowNumber from dbo.Department) as department WHERE 1=1 {0} and  RowNumber> {1} and RowNumber<={2}", sql1, page + 1, (page + pagesize)));
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// 2,软件权限－未设置的用户
        /// </summary>
        /// <param name="loginid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetNotInRights(string loginid, string DBName)
        {
            // This lists UserView rows whose typename is not among the class codes that loginid
            // already holds as rightclass 1 rights. By SQL NOT IN rules, a NULL in that subquery's
            // results makes the list empty.
            string sql = string.Format(@"select * from dbo.UserView where typename not in (select b.eclasscode from t_SysRights as A,t_BasEClass as b where loginid = '{0}' and A.rightclass = 1 and a.rights= b.EClassCode) ", SqlText(loginid));
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// 3,软件权限－已设置权限的用户
        /// </summary>
        /// <param name="page"></param>
        /// <param name="pagesize"></param>
        /// <param name="count"></param>
        /// <param name="loginid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetData(int page, int pagesize, ref int count, string loginid, string DBName)
        {
            // The count joins department codes to the login's rightclass 1 rights. The WHERE on
            // rightclass and loginid drops every unmatched department.
            string totalSql = string.Format(@"select count(*) from  Department left join  t_SysRights  on t_SysRights.rights = Department.deptcode  where rightclass = 1 and loginid = '{0}'", SqlText(loginid));
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(totalSql);
            StringBuilder strSql = new StringBuilder();
            // This pages the login's rightclass 1 rights, numbered by right id, keeping rows after
            // page + 1 and up to page + pagesize.
            strSql.Append(string.Format(@"select * from (select *,ROW_NUMBER() OVER(ORDER BY  id) AS rownum  from (select t_SysRights.id,t_SysRights.rights,Department.deptname,t_SysRights.loginid from dbo.departement left join  t_SysRights  on t_SysRights.rights = Department.code where t_SysRights.rightclass = 1 and t_SysRights.loginid = '{0}' ) as t_SysRights) as t_SysRights WHERE 1=1 and  rownum> {1} and rownum<={2}", SqlText(loginid), page + 1, (page + pagesize)));
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// 4,用户权限 新增及修改
        /// </summary>
        /// <param name="loginid"></param>
        /// <param name="sqlstr"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int UpdateJurisdiction(string loginid, string sqlstr, string DBName)
        {
            // sqlstr is executed exactly as the caller built it, so the caller decides what gets
            // inserted or changed and must escape its own values. The return value is
            // ExcueNoQuery's result.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlstr);
        }

        /// <summary>
        /// 5,用户权限 删除
        /// </summary>
        /// <param name="num"></param>
        /// <param name="rightid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int DelJurisdiction(string num, string rightid, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // The delete by right id and the id renumbering for login num are sent as one batch.
            strSql.Append(@"delete from  t_SysRights where id = '" + SqlText(rightid) + @"' update t_SysRights set id = ROW_NUMBER() OVER(ORDER BY id ) where loginid = '" + SqlText(num) + "'");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }
        #endregion

        /// <summary>
        /// Doubles every single quote so the value can sit inside a '...' SQL literal; for example,
        /// O'Neil becomes O''Neil. Null comes back as null, which string concatenation above turns
        /// into empty text.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
