/*
 * Builds T-SQL text by string concatenation and runs it through the helper returned by
 * SQLDBManger.getDbHelper(DbName), returning the rows as DataTables. The queries cover customer
 * visits from the last 30 days, a sales and returns report per employee, per-customer visit
 * details, and a delivery-note log. Free-text arguments go through SqlText, and comma-separated id
 * lists go through SqlIdList, before they are spliced into the SQL. Several methods stage rows in
 * a session temp table (#VisitUser, #AA, #YH), which must be created, filled, read and dropped in
 * that order.
 */
using System;
using System.Linq;
using System.Text;
using DBUtility.DBManager;
using System.Data;
using Model;

namespace DBUtility.PhoneInterface
{
    /// <summary>
    /// 手机端接口
    /// </summary>
    public partial class SqlPhoneInterface : BasePhoneInterface
    {
        //外部类型查看
        public override DataTable GetWeiBTypeVisitList(string DbName, string LoginID, string ConditionType, string Condition)
        {
            // sql02 becomes a subquery returning matching customer ids, chosen by ConditionType;
            // it is later embedded in an "IN (...)" clause, so it must stay a single-column
            // SELECT.
            string sql02 = "";
            StringBuilder sbr = new StringBuilder();
            DataTable dt = new DataTable();
            Condition = SqlText(Condition);
            LoginID = SqlText(LoginID);
            if (ConditionType == "telephone")
            {
                // A telephone search matches the value against any of the four phone columns, so a
                // customer is found whichever column holds the number.
                string[] TT = { string.Concat("SELECT customerid FROM cus WHERE mobileno = '", Condition, "' OR mobileno2 = '", Condition, "' OR telephone = '", Condition, "' OR telephone2 = '", Condition, "'" ) };
                sql02 = string.Concat(TT);
            }
            else if (ConditionType == "code")
            {
                sql02 = string.Format(@"SELECT customerid FROM cus WHERE code = '{0}'", Condition);
            }
            else if (ConditionType == "take")
            {
                sql02 = string.Format(@"SELECT customerid FROM cus WHERE taker = '{0}'", Condition);
            }
            else if (ConditionType == "perrson")
            {
                sql02 = string.Format(@"SELECT customerid FROM cus WHERE perrson = '{0}'", Condition);
            }
            else if (ConditionType == "deleguser")
            {
                sql02 = string.Format(@"SELECT customerid FROM cus WHERE deleguser = '{0}'", Condition);
            }

            // Looks up a department id for the login user, but only if that user recorded a visit
            // in the 30 days up to now. TOP 1 without ORDER BY, so any qualifying row is taken.
            // The outcome picks which set of visitors the final query reads.
            string[] strArray = { @"SELECT TOP 1 c.deptid FROM CustomerVisit b
											LEFT JOIN employee c ON c.employeeid = b.visituser
											WHERE b.visittime >= DATEADD(day, -30, '", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), @"') AND b.visittime <= '", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), @"' AND b.visituser = '", LoginID, @"'" };
            string sql = string.Concat(strArray);
            DataTable dtUser = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];

            // No visit by the user in the window leads to the final else branch, which uses every
            // other employee who visited in the window.
            if (dtUser.Rows.Count > 0)
            {
                // The joined deptid is non-empty: the visitor set is every employee in the login
                // user's department who visited in the last 30 days.
                if (dtUser.Rows[0][0].ToString() != "")
                {
                    sbr.Append(@"IF OBJECT_ID('tempdb..#VisitUser') IS NOT NULL DROP TABLE #VisitUser
									");
                    sbr.Append(@"CREATE TABLE #VisitUser(employeeid INT)
									");
                    string[] userArray = { @"INSERT INTO #VisitUser(employeeid) SELECT a.employeeid FROM employee a
											WHERE a.deptid IN (SELECT deptid FROM employee WHERE employeeid = '", LoginID, @"')
											AND a.employeeid IN (SELECT visituser FROM CustomerVisit WHERE visittime >= DATEADD(day, -30, '", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), @"') AND visittime <= '", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), @"')
									" };
                    sbr.Append(string.Concat(userArray));
                    // tian is whole days elapsed, truncated from seconds / 86400. Example: a visit
                    // 36 hours ago gives 129600 / 86400 = 1.5, converted to int 1, so tian = 1 and
                    // ttain = 2.
                    string[] visitArray = { @"
											SELECT top 10
												visittime AS vtime,
												customerid,
												cname,
												visituser,
												ViewFileUrl AS imgpath,
												CONVERT(int, (CONVERT(decimal, (DATEDIFF(s, visittime, '", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), @"'))) / 86400)) AS tian,
												CONVERT(int, (CONVERT(decimal, (DATEDIFF(s, visittime, '", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), @"'))) / 86400)) + 1 AS ttain,
												remark
											FROM CustomerVisit
											WHERE visituser IN (SELECT employeeid FROM #VisitUser) AND customerid in (", sql02, @") ORDER BY visittime DESC
											DROP TABLE #VisitUser
									" };
                    sbr.Append(string.Concat(visitArray));
                }
                else
                {
                    // Department id is empty: the visitor set is only the login user, and only if
                    // they visited in the window.
                    sbr.Append(@"IF OBJECT_ID('tempdb..#VisitUser') IS NOT NULL DROP TABLE #VisitUser
									");
                    sbr.Append(@"CREATE TABLE #VisitUser(employeeid INT)
									");
                    string[] userArray = { @"INSERT INTO #VisitUser(employeeid) SELECT a.employeeid FROM employee a
											WHERE a.employeeid = '", LoginID, @"'
											AND a.employeeid IN (SELECT visituser FROM CustomerVisit WHERE visittime >= DATEADD(day, -30, '", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), @"') AND visittime <= '", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), @"')
									" };
                    sbr.Append(string.Concat(userArray));
                    sbr.Append(@"
											SELECT top 10
												visittime AS vtime,
												customerid,
												cname,
												visituser,
												ViewFileUrl AS imgpath,
									");
                    // Unlike the department branch, DATEDIFF(day) counts midnight boundaries
                    // crossed. A visit at 23:00 yesterday read at 01:00 today gives tian = 1 and
                    // ttain = 2, although only two hours passed.
                    sbr.Append(@"				DATEDIFF(day, visittime, GETDATE()) AS tian,
												DATEDIFF(day, visittime, GETDATE()) + 1 AS ttain,
												remark
									");
                    sbr.Append(@"			FROM CustomerVisit
											WHERE visituser IN (SELECT employeeid FROM #VisitUser)
									");
                    sbr.Append(string.Concat(@"			AND customerid in (", sql02));
                    sbr.Append(@") ORDER BY visittime DESC
											DROP TABLE #VisitUser
									");
                }
            }
            else
            {
                sbr.Append(@"IF OBJECT_ID('tempdb..#VisitUser') IS NOT NULL DROP TABLE #VisitUser
									");
                sbr.Append(@"CREATE TABLE #VisitUser(employeeid INT)
									");
                // Here the login user is excluded with "<>", and visitors of any department in the
                // window are collected.
                string[] userArray = { @"INSERT INTO #VisitUser(employeeid) SELECT DISTINCT visituser FROM CustomerVisit
											WHERE visituser <> '", LoginID, @"'
											AND visittime >= DATEADD(day, -30, '", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), @"') AND visittime <= '", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), @"'
									" };
                sbr.Append(string.Concat(userArray));
                sbr.Append(@"
											SELECT top 10
												visittime AS vtime,
												customerid,
												cname,
												visituser,
												ViewFileUrl AS imgpath,
									");
                sbr.Append(@"				DATEDIFF(day, visittime, GETDATE()) AS tian,
												DATEDIFF(day, visittime, GETDATE()) + 1 AS ttain,
												remark
									");
                sbr.Append(@"			FROM CustomerVisit
											WHERE visituser IN (SELECT employeeid FROM #VisitUser)
									");
                sbr.Append(string.Concat(@"			AND customerid in (", sql02));
                sbr.Append(@") ORDER BY visittime DESC
											DROP TABLE #VisitUser
									");
            }

            // The temp table's create, fill, select and drop all go in one batch, so #VisitUser
            // exists only for the duration of this call.
            return SQLDBManger.getDbHelper(DbName).sql_table(sbr.ToString(), dt);
        }

        //销售报表
        public override DataTable GetBaiFangSaleReport(string DbName, string Btypeid, string BeginDate, string EndDate)
        {
            StringBuilder sb = new StringBuilder();
            DataTable dt = new DataTable();
            BeginDate = SqlText(BeginDate);
            EndDate = SqlText(EndDate);
            // Btypeid is a comma-separated list of employee ids. SqlIdList leaves numeric entries
            // bare and quotes the others, so it can sit inside "IN (...)".
            Btypeid = SqlIdList(Btypeid);
            // IDENTITY(INT,1,1) numbers each combined sales and return line as it is inserted into
            // #AA. The final SELECT orders by that rowid.
            sb.Append(@"SELECT IDENTITY(INT,1,1) AS rowid,billdate,code,ename,name,qty,price,line,barcode INTO #AA FROM (
              " );
            sb.Append(@"
							SELECT a.billdate,a.code,c.ename,d.name,b.qty,b.price,b.line,d.bar_code1 barcode
							FROM soutstock a
							LEFT JOIN soutstockdetail b ON b.billid=a.billid
							LEFT JOIN employee c ON c.employeeid=a.employeeid
							LEFT JOIN item d ON d.itemid=b.itemid
							" );
            // Both date bounds are inclusive, and the same employee list and dates filter both
            // halves of the UNION ALL.
            string[] outArray = { @"WHERE a.employeeid IN(", Btypeid, @") AND a.billdate>='", BeginDate, @"' AND a.billdate<='", EndDate, @"'
							" };
            sb.Append(string.Concat(outArray));
            sb.Append( @"
							UNION ALL
							");
            sb.Append( @"
							SELECT a.billdate,a.code,c.ename,d.name,b.qty,b.price,b.line,d.bar_code1 barcode
							FROM sreturninstock a
							LEFT JOIN sreturninstockdetail b ON b.billid=a.billid 
							LEFT JOIN employee c ON c.employeeid=a.employeeid
							LEFT JOIN item d ON d.itemid=b.itemid
							" );
            // Return lines are appended unchanged, with no sign flip, so quantities from
            // sreturninstockdetail appear as stored.
            string[] returnArray = { @"WHERE a.employeeid IN(", Btypeid, @") AND a.billdate>='", BeginDate, @"' AND a.billdate<='", EndDate, @"'" };
            sb.Append(string.Concat(returnArray));
            sb.Append(@" ) aa
							");
            sb.Append(@"SELECT * FROM #AA ORDER BY rowid
							DROP TABLE #AA");

            return SQLDBManger.getDbHelper(DbName).sql_table(sb.ToString(), dt);
        }

        /// <summary>
        /// 拜访客户信息
        /// </summary>
        public override DataTable GetBaiFangCusinfo(string DbName,string Btypeid)
        {
            StringBuilder sb = new StringBuilder();
            DataTable dt = new DataTable();
            StringBuilder sdb = new StringBuilder();
            // Looks in tempdb for an object whose id matches '#YH' followed by the session id.
            // sqltoname returns a non-empty string when a row comes back.
            string ssyaa = @"SELECT * FROM tempdb.dbo.sysobjects WHERE id = OBJECT_ID(N'tempdb..#YH' + convert(varchar(10),@@spid))";
            string result = SQLDBManger.getDbHelper(DbName).sqltoname(ssyaa, 0);
            if (result != "")
            {
                sdb = new StringBuilder();
                // An existing #YH is emptied before the CREATE that follows. The return value of
                // ExecuteSql is reduced to 0/1 and not used.
                sdb=sdb.Append("TRUNCATE  TABLE  #YH");
                 int aa = SQLDBManger.getDbHelper(DbName).ExecuteSql(sdb.ToString()) > 0 ? 1 : 0;
            }

            // Every column other than CustomerID is VARCHAR, so dates, counts and names are stored
            // as text. Values longer than the declared lengths must fit, for example CName at 20
            // characters.
            sb.Append(@"CREATE TABLE #YH(CustomerID INT,CName VARCHAR(20),cqty VARCHAR(20),calldate VARCHAR(20),
                control_csh VARCHAR(30),tel VARCHAR(30),borrowcsh VARCHAR(40),taker_csh VARCHAR(10)
                ,tiao2 VARCHAR(10),cus_from VARCHAR(30),csh VARCHAR(30),ccm VARCHAR(30),code VARCHAR(30),
                address VARCHAR(30),taker VARCHAR(30))");
            // INSERT maps by position, not by the Chinese aliases. control_csh gets the visitor
            // name, csh the arname value, cqty the count of non-null remarks, tiao2 the latest
            // tempPriceCalChange date, borrowcsh the latest DispatchPriceAudit date with cstate
            // other than 3, taker_csh the department, and ccm the company. Rows are grouped per
            // customer, visitor and visit day, the first ten characters of visittime.
            sb.Append(@"INSERT INTO #YH(CustomerID, CName,calldate,control_csh,tel,csh,cqty,address,tiao2,borrowcsh
            ,cus_from,taker_csh,ccm,code,taker) SELECT a.customerid,a.cname,substring(b.visittime,1,10),c.ename,mobileno,arname 大区,COUNT(b.remark) 拜访次数,a.Address
            地址,d.billdate 调价日期,g.billdate 借出样品日期,e.name 客户来源,f.name 所属部门,h.name 核算单位,a.Code 编码,a.Taker 接管人 from cus a
						LEFT JOIN CustomerVisit b ON b.CustomerID = a.CustomerID
						LEFT JOIN Employee c ON c.EmployeeID=b.visituser
						LEFT JOIN area u ON u.areaid = a.areaid
						LEFT JOIN arsheet v ON v.arsheetid = a.arsheetid
						OUTER APPLY (SELECT * FROM tempPriceCalChange dd WHERE a.customerid=dd.shopid 
            AND billdate=(SELECT MAX(billdate) FROM tempPriceCalChange d2 WHERE  d2.shopid=a.customerid))d
						LEFT JOIN source e ON e.sourceid=a.sourceid
						LEFT JOIN department f ON f.deptid=a.deptid
						OUTER APPLY (SELECT * FROM DispatchPriceAudit gg  WHERE a.customerid=gg.customerid 
            AND billdate=(SELECT MAX(billdate) FROM DispatchPriceAudit g2 WHERE  cstate<>3 AND g2.customerid=a.customerid)) g 
						LEFT JOIN company h on h.CompanyID=a.AccCompanyID 
            GROUP BY a.customerid,a.cname, a.Address, a.ARSheetID, a.ccmileage, a.Code, b.visituser, c.ename, u.name, v.name, 
            a.taker, d.billdate, e.name, f.name, g.billdate, h.name, substring(b.visittime,1,10),mobileno" );
            int aacc = SQLDBManger.getDbHelper(DbName).ExecuteSql(sb.ToString()) > 0 ? 1 : 0;

            // Btypeid here is a list of customer ids, not employee ids. Only those customers are
            // returned from the full #YH build.
            DataTable dtcc = SQLDBManger.getDbHelper(DbName).Query(string.Format(@"SELECT * FROM #YH a WHERE a.Customerid IN ({0})", SqlIdList(Btypeid))).Tables[0];

                // #YH is created, read and dropped by three separate helper calls, so the drop
                // must come after the Query above has filled dtcc.
                string sdba = "DROP TABLE #YH";
                int aaccdd = SQLDBManger.getDbHelper(DbName).ExecuteSql(sdba);

            return dtcc;
        }
        /// <summary>
        /// 送货单日志查询
        /// </summary>
        public override DataTable JsonGetGuihua(string DbName, string ename, string bdate, string edate)
        {
            DataTable dt = new DataTable();
            // Combines sales-out lines, return lines and ctocheck lines into one set. ctocheck
            // detail is first summed per employee, customer, date, bill code and item, so each
            // check bill gives one row per item. Quantities are cast to INT, dropping any
            // fraction.
            string[] AA = { @"SELECT t.billdate,t.YHDJH,t.客户名称,t.物料名称,t.规格型号,t.合计金额,t.qty FROM (
						SELECT  a.employeeid,a.billdate,a.code YHDJH,c.name 客户名称,Upper(d.name) 物料名称,d.spec 规格型号,a.uppersumdesc 合计金额,CAST(b.qty AS INT) qty
						FROM soutstock a 
						LEFT JOIN soutstockdetail b ON b.billid=a.billid
						LEFT JOIN cus c ON c.customerid=a.customerid
						LEFT JOIN item d ON d.itemid=b.itemid
						UNION ALL
						SELECT  a.employeeid,a.billdate,a.code YHDJH,c.name 客户名称,Upper(d.name) 物料名称,d.spec 规格型号,a.uppersumdesc 合计金额,CAST(b.qty AS INT) qty
						FROM sreturninstock a 
						LEFT JOIN sreturninstockdetail b ON b.billid=a.billid
						LEFT JOIN cus c ON c.customerid=a.customerid
						LEFT JOIN item d ON d.itemid=b.itemid
						UNION ALL
						SELECT aa.employeeid,aa.billdate,aa.code YHDJH,c.name 客户名称,Upper(d.name) 物料名称,d.Spec 规格型号,aa.amount 合计金额,CAST(aa.qty AS INT) qty FROM (
						SELECT  a.employeeid,a.customerid,a.billdate,a.code,b.itemid,SUM(b.qty) qty,SUM(b.amount) amount
							FROM ctocheck a
							LEFT JOIN ctocheckdetail b ON b.billid=a.billid
							GROUP BY a.employeeid,a.customerid,a.billdate,a.code,b.itemid) aa
							LEFT JOIN cus c ON c.customerid=aa.customerid
							LEFT JOIN Item d ON d.itemid=aa.itemid
						) t
						WHERE t.employeeid='", SqlText(ename), "' AND t.billdate>='", SqlText(bdate), "' AND t.billdate<='", SqlText(edate), "'" };

            // The filter is applied outside the union: ename is compared with employeeid, and both
            // date bounds are inclusive.
            string sql = string.Concat(AA);
            return SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
        }

        /// <summary>
        /// Turns a comma-separated id string into an SQL list. Null or empty input is returned as
        /// given. Each entry is trimmed; entries that parse as long stay bare. Other entries get
        /// their surrounding single quotes removed with '' collapsed to ', then pass through
        /// SqlText and are re-wrapped in quotes. Example: " 7, 9 " becomes "7,9".
        /// </summary>
        private static string SqlIdList(string value)
        {
            if (string.IsNullOrEmpty(value)) return value;
            string[] parts = value.Split(',');
            for (int i = 0; i < parts.Length; i++)
            {
                string t = parts[i].Trim();
                long n;
                if (long.TryParse(t, out n))
                {
                    parts[i] = t;
                    continue;
                }
                // Unwrapping first means an entry already quoted, such as 'ab', is not wrapped a
                // second time around its original quotes.
                if (t.Length >= 2 && t[0] == '\'' && t[t.Length - 1] == '\'')
                {
                    t = t.Substring(1, t.Length - 2).Replace("''", "'");
                }
                parts[i] = "'" + SqlText(t) + "'";
            }
            return string.Join(",", parts);
        }
    }
}
