/*
 * Builds SQL text for call planning: the T_SimpleCallPlanning detail rows and the ordered
 * T_LodeCusList customer list of a bill, plus customer lookups through V_EmployeeCustomer. Every
 * method concatenates its filters into a command string and runs it on the helper that
 * SQLDBManger.getDbHelper returns for DBName. Reads call Query and return its first table; writes
 * call ExcueNoQuery and return its count. The database is the only shared state, so order matters
 * across calls. GetCusByLode writes initial sort numbers before reading them back, and
 * DelNewSimpleCallPlanning clears T_LodeCusList rows only after a detail row was really deleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using DBUtility.DBManager;
using Model;

namespace DBUtility.WEBEditionName
{
    public partial class WebEditionRepository : BaseWEBEditionName
    {
        /// <summary>
        /// 调整客户计划拜访序号
        /// </summary> 
        /// <param name="billid"></param>
        /// <param name="sort"></param>
        /// <param name="customerid"></param>
        /// <returns></returns>
        public override int UpOrDown(string billid, int sort, string customerid, string newcustomerid, string operation, string DBName)
        {
            // Swaps two customers' positions in the bill's T_LodeCusList. Both UPDATE statements
            // go into one batch with no separator. An operation other than "up" or "down" leaves
            // the batch empty. Each UPDATE only touches rows of the given bill whose boid belongs
            // to the customer and whose type is one of the bill's types in V_EmployeeCustomer,
            // minus the excluded type ids.
            StringBuilder sbsql = new StringBuilder();
            if (operation == "up")
            {
                // Moves customerid one place earlier, and the next statement gives newcustomerid
                // the old place. With sort 3, customerid gets 2 and newcustomerid gets 3. The two
                // trade places only when newcustomerid is the one currently at sort - 1.
                sbsql.Append(string.Format("UPDATE  T_LodeCusList SET Sort={1} WHERE  boid in(select boid from CustomerSD where id ='{0}' and etypeid in (select CustomerTypeID from V_EmployeeCustomer where billid = '{2}' and etypeid not in ('123','456','789','010','011','012'))) and  billid='{2}'", EscapeSqlLiteral(customerid), sort - 1, EscapeSqlLiteral(billid)));
                sbsql.Append(string.Format("UPDATE  T_LodeCusList SET Sort={1} WHERE boid in(select boid from CustomerSD where id ='{0}' and etypeid in (select CustomerTypeID from V_EmployeeCustomer where billid = '{2}' and etypeid not in ('123','456','789','010','011','012'))) and billid='{2}'", EscapeSqlLiteral(newcustomerid), sort, EscapeSqlLiteral(billid)));
            }
            else if (operation == "down")
            {
                // Mirror of the "up" case. With sort 3, customerid gets 4 and newcustomerid takes
                // 3, which is a swap when newcustomerid currently holds sort + 1.
                sbsql.Append(string.Format("UPDATE  T_LodeCusList SET Sort={1} WHERE boid in(select boid from CustomerSD where id ='{0}' and etypeid in (select CustomerTypeID from V_EmployeeCustomer where billid = '{2}' and etypeid not in ('123','456','789','010','011','012'))) and billid='{2}'", EscapeSqlLiteral(customerid), sort + 1, EscapeSqlLiteral(billid)));
                sbsql.Append(string.Format("UPDATE  T_LodeCusList SET Sort={1} WHERE boid in(select boid from CustomerSD where id ='{0}' and etypeid in (select CustomerTypeID from V_EmployeeCustomer where billid = '{2}' and etypeid not in ('123','456','789','010','011','012'))) and billid='{2}'", EscapeSqlLiteral(newcustomerid), sort, EscapeSqlLiteral(billid)));
            }
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sbsql.ToString());
        }

        /// <summary>
        /// 查看负责人名下客户列表
        /// </summary>
        /// <param name="strWhere"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetCusByLode(string strWhere, string DBName)
        {
            // strWhere is appended raw after "where 1=1", so it has to start with a connective
            // such as " and ". The same fragment is reused in the UPDATE below.
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append(" SELECT DISTINCT B.id AS customerid,b.code AS customercode,B.name AS customername, B.defineString1 as Mobileno ,p.[Name] AS departname,U.name AS Executor,g.Name AS categoryname,Z.typeid AS CustomerTypeID ,Z.Sort AS cusSort,t.Name AS CustomerTypeName FROM  V_EmployeeCustomer   Z inner join Customerd B ON Z.customerid=B.ID inner join Department p on z.departmentid = p.[id] left outer join (SELECT *  FROM  dbo.tdRatingSorts  WHERE  ([sigKind] = '客户分级')) g ON B.categoryid = g.id LEFT outer join EmployeeSD E on Z.lodeid=E.id LEFT outer join(SELECT * FROM  DataDictionaryDetail WHERE ([TypeID] = '10004')) AS t  ON B.OnFlow=t.ID left outer join UserData U on E.userboid=U.boid where 1=1 " + strWhere + " ORDER BY Z.Sort asc");
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sbSql.ToString()).Tables[0];
            if (dt.Rows.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                // Only the first row's cusSort is checked. A NULL Sort reads back as DBNull, whose
                // ToString is empty, and that triggers numbering of the whole list in the current
                // query order.
                if (string.IsNullOrEmpty(dt.Rows[0]["cusSort"].ToString()))
                {
                    // Numbers rows from 1 in the order of the query. Three rows give Sort 1, 2 and
                    // 3, one UPDATE per customerid, all sent in a single batch.
                    int num = 0;
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        num++;
                        sb.Append(" UPDATE V_EmployeeCustomer SET Sort=" + num + " WHERE customerid='" + EscapeSqlLiteral(dt.Rows[i]["customerid"].ToString()) + "' " + strWhere + " ");
                    }
                    int val = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());

                }
            }
            // Same query as the first one, run again so the returned rows carry any sort numbers
            // just written.
            StringBuilder NewSbSql = new StringBuilder();
            NewSbSql.Append(" SELECT DISTINCT B.id AS customerid,b.code AS customercode,B.name AS customername, B.defineString1 as Mobileno ,p.[Name] AS departname,U.name AS Executor,g.Name AS categoryname,Z.typeid AS CustomerTypeID ,Z.Sort AS cusSort,t.Name AS CustomerTypeName FROM  V_EmployeeCustomer   Z inner join Customerd B ON Z.customerid=B.ID inner join Department p on z.departmentid = p.[id] left outer join (SELECT *  FROM  dbo.tdRatingSorts  WHERE  ([sigKind] = '客户分级')) g ON B.categoryid = g.id LEFT outer join EmployeeSD E on Z.lodeid=E.id LEFT outer join(SELECT * FROM  DataDictionaryDetail WHERE ([TypeID] = '10004')) AS t  ON B.OnFlow=t.ID left outer join UserData U on E.userboid=U.boid where 1=1 " + strWhere + " ORDER BY Z.Sort asc");
            return SQLDBManger.getDbHelper(DBName).Query(NewSbSql.ToString()).Tables[0];
        }

        /// <summary>
        /// 客户批量保存
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public override int SaveCustomerLine(string sql, string DBName)
        {
            // Runs the caller-built batch exactly as given and returns ExcueNoQuery's result.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
        }

        /// <summary>
        /// 判断录入类型在流程走的过程中哪个阶段存在
        /// </summary>
        /// <param name="etypeid"></param>
        /// <param name="date"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable IfExistDate(string etypeid, string date, string DBName)
        {
            StringBuilder sbSql = new StringBuilder();
            // Returns the enabled flow rules tied to etypeid whose EffectDateTime is on or before
            // date, limited to BillStates 1000 and IsEnable 2000. The date string is compared on
            // the server, so its format must be one SQL Server can convert. The table is empty
            // when nothing applies.
            sbSql.Append(" SELECT * FROM dbo.FlowControlRule WHERE AssociateBillID ='" + EscapeSqlLiteral(etypeid) + "' AND EffectDateTime<='" + EscapeSqlLiteral(date) + "' AND BillStates=1000 AND IsEnable=2000");
            return SQLDBManger.getDbHelper(DBName).Query(sbSql.ToString()).Tables[0];
        }

        /// <summary>
        /// 获取详情
        /// </summary>
        /// <returns></returns>
        public override DataTable GetEmBaiCusPlanById(string billid, ref int sort, string DBName)
        {
            // COUNT(*) without GROUP BY always yields exactly one row, so Rows[0] exists and sort
            // becomes 0 when the bill has no list rows. Only list rows whose boid joins to
            // CustomerSD are counted.
            StringBuilder count = new StringBuilder();
            count.Append(" SELECT COUNT(*) AS counts FROM "
                + " T_LodeCusList AS A JOIN CustomerSD AS E ON E.BOID=A.BOID "
                + " WHERE A.BillID='" + EscapeSqlLiteral(billid) + "'");
            DataTable dtcount = SQLDBManger.getDbHelper(DBName).Query(count.ToString()).Tables[0];
            sort = Convert.ToInt32(dtcount.Rows[0]["counts"]);

            // The ref count and this detail table come from different tables, so the caller gets
            // the list size and the plan rows in a single call.
            StringBuilder sb = new StringBuilder();
            sb.Append(" SELECT * FROM T_SimpleCallPlanning A"
                   + " WHERE A.BillID='" + EscapeSqlLiteral(billid) + "'");
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
            return dt;
        }

        /// <summary>
        /// 根据负责人查看客户
        /// </summary>
        /// <param name="lode"></param>
        /// <returns></returns>
        public override System.Data.DataTable GetCustomersdByloginid(string lode, string billid, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // The billid argument is matched against employeeid_forEnd, not against a bill column.
            // DISTINCT collapses the view's repeated rows to one per customer.
            sb.Append(" SELECT DISTINCT V.customerid as id, V.customercode AS code, V.customername AS name FROM  V_EmployeeCustomer V where lodeid='" + EscapeSqlLiteral(lode) + "' and  employeeid_forEnd='" + EscapeSqlLiteral(billid) + "'");
            return SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }

        /// <summary>
        /// 生成ID
        /// </summary>
        /// <returns></returns>
        public override string GenerateId()
        {
            // Multiplies (byte + 1) over the 16 bytes of a fresh GUID, so each factor lies between
            // 1 and 256. A byte of 0 contributes 1 and a byte of 1 contributes 2.
            Int64 res = 1;
            byte[] arr = Guid.NewGuid().ToByteArray();
            for (int i = 0; i < arr.Length; i++)
            {
                res = res * (arr[i] + 1);
            }
            // Subtracts the current tick count from the product. In the default unchecked context
            // the product wraps around Int64, so the resulting digits can be any value, including
            // negative.
            return string.Format("{0}", (res) - DateTime.Now.Ticks);
        }

        /// <summary>
        /// 获取负责人名下客户列表
        /// </summary>
        /// <param name="lode"></param>
        /// <returns></returns>
        public override DataTable GetLodeCusList(string lode, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // lode is appended raw after "WHERE 1=1" and followed by a single quote. The fragment
            // must therefore end inside an open string literal, as in " and V.lodeid='abc", which
            // the trailing quote closes. The CASE picks vMon through vSun by difWeek 1 to 7; any
            // other difWeek gives NULL.
            sb.Append(" SELECT DISTINCT V.customerid as id, V.customercode AS code, V.customername AS name,V.departmentid, V.departmentcode, V.departmentname,V.depEmpid,V.employeeid, V.employeecode, V.employeename,(CASE  difWeek WHEN 1 THEN V.vMon WHEN 2 THEN V.vTues WHEN 3 THEN V.vWed WHEN 4 THEN V.vThur WHEN 5 THEN V.vFri WHEN 6 THEN V.vSat WHEN 7 THEN V.vSun END) AS vDifWeek, V.id AS sdid, V.identi as identifier,V.id AS customersd FROM  V_EmployeeCustomer V WHERE 1=1 " + lode + "'");
            return SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }

         /// <summary>
        /// 获取简单拜访计划列表
        /// </summary>
        /// <param name="begindate"></param>
        /// <param name="enddate"></param>
        /// <param name="etypeid"></param>
        /// <param name="customerid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetSimpleCallPlanningList(string begindate, string enddate, string etypeid, string customerid, string DBName)
        {
            // Each filter is added only when its argument is non-empty, so all four empty returns
            // every plan row. Dates are compared as strings against b.date on the server.
            string ru = string.Empty;
            if (!string.IsNullOrEmpty(customerid))
            {
                ru = string.Format(" and b.customerid='{0}'", EscapeSqlLiteral(customerid));
            }
            if (!string.IsNullOrEmpty(etypeid))
            {
                ru += string.Format(" and b.etypeid='{0}'", EscapeSqlLiteral(etypeid));
            }
            if (!string.IsNullOrEmpty(begindate))
            {
                ru += string.Format(" and b.date>='{0}'", EscapeSqlLiteral(begindate));
            }
            if (!string.IsNullOrEmpty(enddate))
            {
                ru += string.Format(" and b.date<='{0}'", EscapeSqlLiteral(enddate));
            }
            // The inner joins drop list rows whose customer, employee (lodeid) or rating category
            // is missing. b.billid is returned three times, under billid, etypeid and
            // comeintypeid.
            string sql = string.Format(@"select e.code, b.vYear,b.vMonth,b.vdate,b.date,b.employeeid_forEnd,b.customerid, b.billid, b.remark,employeeid,c.name,b.billid as etypeid,b.billid as comeintypeid from T_LodeCusList b 
       inner join CustomerSD a on a.boid=b.boid 
       inner join Customerd c on c.id=a.id inner join EmployeeSD d on d.id=b.lodeid inner join tdRatingSorts e on c.categoryid=e.id where 1=1 {0}",ru);
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// 获取简单拜访计划列表
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetSimpleCallPlannings(string DBName)
        {
            StringBuilder sbSql = new StringBuilder();
            // Returns every T_SimpleCallPlanning row with no filter.
            sbSql.Append(@" SELECT * FROM dbo.T_SimpleCallPlanning");
            return SQLDBManger.getDbHelper(DBName).Query(sbSql.ToString()).Tables[0];
        }

        /// <summary>
        /// 删除该计划
        /// </summary>
        /// <param name="billid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int DelSimpleCallPlanning(string billid, string DBName)
        {
            StringBuilder sbSql = new StringBuilder();
            // Deletes the detail rows first and then the T_LodeCusList rows of the same bill, in
            // one batch. The return value is whatever ExcueNoQuery reports for the whole batch.
            sbSql.Append(@"DELETE dbo.T_SimpleCallPlanning WHERE BillID='" + EscapeSqlLiteral(billid) + @"';
DELETE dbo.T_LodeCusList WHERE BillID='" + EscapeSqlLiteral(billid) + "'");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sbSql.ToString());
        }

        /// <summary>
        /// 获取简单拜访计划详情
        /// </summary>
        /// <param name="billid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetSimpleCallPlanningDetailList(string billid, string DBName)
        {
            StringBuilder sbsql = new StringBuilder();
            // date is today's server date in CONVERT style 102, which is yyyy.mm.dd and fills the
            // ten characters exactly. Rows follow num, and a row appears only if its customer
            // exists in CustomerSD, in Customerd and in tdRatingSorts.
            sbsql.Append(string.Format(@"select CONVERT(NVARCHAR(10), GETDATE(), 102) AS date, a.customerid,a.remark,a.num,a.etypeid,a.comeintypeid,a.vdate,c.code,
       c.name, a.billid FROM 
       T_SimpleCallPlanning as a INNER JOIN CustomerSD as b ON a.customerid=b.id 
       INNER JOIN Customerd as c ON b.id=c.id INNER JOIN tdRatingSorts as d ON c.categoryid=d.id WHERE  a.BillID='{0}' ORDER BY a.num ", EscapeSqlLiteral(billid)));
            return SQLDBManger.getDbHelper(DBName).Query(sbsql.ToString()).Tables[0];
        }


        /// <summary>
        /// 获取新建的简单拜访计划列表
        /// </summary>
        /// <param name="billid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetNewSimpleCallPlanningList(string billid, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // Same rows as the detail list, with NULL placeholders for begindate and the _forEnd
            // employee and department columns. A new plan's table therefore has those columns
            // present but empty.
            sb.Append(string.Format(@"SELECT NULL AS begindate, a.customerid,a.remark,a.num,a.etypeid,a.comeintypeid,a.vdate,c.code,c.name,a.billid,
null as employeeid_forEnd,null as employeecode_forEnd,null as employeename_forEnd,null as deptid_forEnd,null as deptcode_forEnd,null as deptname_forEnd FROM T_SimpleCallPlanning as a
INNER JOIN CustomerSD as b ON a.customerid=b.id INNER JOIN Customerd as c ON b.id=c.id 
INNER JOIN tdRatingSorts as d ON c.categoryid=d.id WHERE  a.BillID='{0}' ORDER BY a.num ", EscapeSqlLiteral(billid)));
            return SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }

        /// <summary>
        /// 删除新建的简单拜访计划先删除详情，然后判断当前数据是否已经为空，为空则删除主表，否则只删除详情
        /// </summary>
        /// <param name="billid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int DelNewSimpleCallPlanning(string billid, string customerid, string num, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // Removes one detail row matched by bill, customer and num. The returned count comes
            // from this delete only, so 0 means nothing matched and no further step runs.
            sb.Append(@"DELETE dbo.T_SimpleCallPlanning WHERE BillID='" + EscapeSqlLiteral(billid) + @"' AND customerid='" + EscapeSqlLiteral(customerid) + @"' AND num='" + EscapeSqlLiteral(num) + "'");
            int val = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
            if (val > 0)
            {
                StringBuilder sbSql = new StringBuilder();
                // The list row is found by Sort equal to num, so a detail row's num must match its
                // position in T_LodeCusList. The SELECT rides in the same batch. DELETE produces
                // no result set, so Tables[0] is the SELECT's result.
                sbSql.Append(@"DELETE dbo.T_LodeCusList WHERE BillID='" + EscapeSqlLiteral(billid) + @"' AND Sort='" + EscapeSqlLiteral(num) + "'");
                sbSql.Append(@"SELECT * FROM T_SimpleCallPlanning WHERE BillID='" + EscapeSqlLiteral(billid) + @"'");
                DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sbSql.ToString()).Tables[0];
                // When no detail rows remain for the bill, every remaining T_LodeCusList row of
                // that bill is deleted too.
                if (!(dt.Rows.Count > 0))
                {
                    StringBuilder sb1 = new StringBuilder();
                    sb1.Append(@"DELETE dbo.T_LodeCusList WHERE BillID='" + EscapeSqlLiteral(billid) + "'");
                    int val1 = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb1.ToString());
                }
            }
            return val;
        }

        /// <summary>
        /// 根据负责人查看客户
        /// </summary>
        /// <param name="where"></param>
        /// <returns></returns>
        public override DataTable GetLodeCusListByLodeid(string where, string billid, string DBName)
        {
            StringBuilder sbSql = new StringBuilder();
            // where is appended raw, like strWhere in GetCusByLode. OUTER APPLY keeps customers
            // that have no T_LodeCusList row, and their cusSort comes back NULL. A customer
            // repeats once for each matching list row, with the list row's typeid compared to
            // billid.
            sbSql.Append(" SELECT T.id,T.code,T.name,T.Mobileno,T.departname,T.Executor,T.categoryname,T.CustomerTypeID,L.SORT AS cusSort,T.CustomerTypeName FROM (SELECT DISTINCT B.id AS id,b.code AS code,B.name AS name,B.boid AS boid, B.defineString1 as Mobileno ,p.[Name] AS departname,U.name AS Executor,g.Name AS categoryname,Z.typeid AS CustomerTypeID ,t.Name AS CustomerTypeName FROM  V_EmployeeCustomer    Z inner join Customerd B ON Z.customerid=B.ID inner join Department p on z.departmentid = p.[id] left outer join (SELECT *  FROM  dbo.tdRatingSorts  WHERE  ([sigKind] = '客户分级')) g ON B.categoryid = g.id LEFT outer join EmployeeSD E on Z.lodeid=E.id LEFT outer join(SELECT * FROM  DataDictionaryDetail WHERE ([TypeID] = '10004')) AS t  ON B.OnFlow=t.ID left outer join UserData U on E.userboid=U.boid where 1=1 " + where + " ) AS T OUTER APPLY (SELECT SORT FROM dbo.T_LodeCusList WHERE boid=T.boid AND typeid='" + EscapeSqlLiteral(billid) + "') AS L");
            return SQLDBManger.getDbHelper(DBName).Query(sbSql.ToString()).Tables[0];
        }

        /// <summary>
        /// 选中客户列表
        /// </summary>
        /// <param name="customerid"></param>
        /// <param name="billid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetSelectCustomersToSimple(string customerid, string billid, string DBName)
        {
            // A null customerid throws at customerid.Length before the emptiness check. An empty
            // one gives a zero-length array, so the loop is skipped and only " And 1=0  " remains,
            // which returns no rows.
            string[] str = new string[customerid.Length];
            string where = string.Empty;
            if (!string.IsNullOrEmpty(customerid))
                str = customerid.Split(';');
            else
                where = " And 1=0  ";
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < str.Length; i++)
            {
                string scc = str[i];
                // Each ';'-separated entry must contain a comma, because sb2[1] is read. "c1"
                // alone throws IndexOutOfRangeException.
                string[] sb2 = scc.Split(',');
                // An empty second part and a non-empty second part build the same test on B.id
                // with an empty Z.etypeid, so the second part never reaches the SQL. An empty
                // first part matches any customer whose Z.etypeid is empty.
                if (sb2[1] == "") { where = where + " (B.id='" + EscapeSqlLiteral(sb2[0]) + "' AND Z.etypeid='') OR"; }
                else if (sb2[0] == "") { where = where + " (Z.etypeid='') OR"; }
                else { where = where + " (B.id='" + EscapeSqlLiteral(sb2[0]) + "' AND Z.etypeid='') OR"; }
            }
            where = string.IsNullOrEmpty(customerid) ? where.Remove(where.Length - 2, 2) : " AND (" + where.Remove(where.Length - 2, 2) + ") ";
            // Adds the type exclusion, then OUTER APPLY attaches each customer's SORT from
            // T_LodeCusList for the bill. As in GetLodeCusListByLodeid, customers without a list
            // row get NULL.
            sb.Append(string.Format(@" 
      SELECT T.id,T.code,T.name,T.Mobileno,T.departname,T.Executor,T.categoryname,T.CustomerTypeID,T.CustomerTypeName,L.SORT AS cusSort FROM (
      SELECT distinct B.id AS id,b.code AS code,B.name as name,B.boid AS boid, B.defineString1 as Mobileno ,p.Name AS departname,U.name AS Executor,g.Name AS categoryname,Z.typeid AS CustomerTypeID,t.Name AS CustomerTypeName
      FROM V_EmployeeCustomer  Z inner join Customerd B ON Z.customerid=B.ID inner join Department p on z.departmentid = p.[id] left outer join (SELECT *  FROM  dbo.tdRatingSorts  WHERE  ([sigKind] = '客户分级')) g ON B.categoryid = g.id LEFT outer join EmployeeSD E on Z.lodeid=E.id LEFT outer join(SELECT * FROM  DataDictionaryDetail WHERE ([TypeID] = '10004')) AS t  ON B.OnFlow=t.ID left outer join UserData U on E.userboid=U.boid where 1=1 "
            + " {0}  and  z.typeid not in('123','456','789','010','011','012') ) AS T OUTER APPLY (SELECT SORT FROM dbo.T_LodeCusList WHERE boid=T.boid AND typeid='{1}') AS L", where, EscapeSqlLiteral(billid)));
            return SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }

        /// <summary>
        /// 意外退出时删除主表和明细表中没有保存数据——适用于未保存时直接删除
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        public override int DelNoSaveSimpleCallPlanning(string count, string issave, string DBName)
        {
            // Whatever the issave value, it deletes header rows whose BillID is empty or equals
            // count. Rows left with an empty BillID are removed on every call.
            StringBuilder sb = new StringBuilder();
            if (issave == "1")
                sb.Append(" delete T_SimpleCallPlanning where BillID=''  or BillID='" + EscapeSqlLiteral(count) + "'  ");
            else
                sb.Append(" delete T_SimpleCallPlanning where BillID=''  or BillID='" + EscapeSqlLiteral(count) + "'  ");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
        }

		/// <summary>
        /// 选中客户列表
        /// </summary>
        /// <param name="customerid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetSimpleCustomeres(string customerid, string DBName)
        {
            // Parses customerid exactly as GetSelectCustomersToSimple does, with the same null,
            // empty and missing-comma behaviour. Only id, code, name and DefineDate1 are returned,
            // with no sort or department.
            string[] str = new string[customerid.Length];
            string where = string.Empty;
            if (!string.IsNullOrEmpty(customerid))
                str = customerid.Split(';');
            else
                where = " And 1=0  ";
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < str.Length; i++)
            {
                string scc = str[i];
                string[] sb2 = scc.Split(',');
                if (sb2[1] == "") { where = where + " (B.id='" + EscapeSqlLiteral(sb2[0]) + "' AND Z.etypeid='') OR"; }
                else if (sb2[0] == "") { where = where + " (Z.etypeid='') OR"; }
                else { where = where + " (B.id='" + EscapeSqlLiteral(sb2[0]) + "' AND Z.etypeid='') OR"; }
            }
            where = string.IsNullOrEmpty(customerid) ? where.Remove(where.Length - 2, 2) : " AND (" + where.Remove(where.Length - 2, 2) + ") ";
            sb.Append(" SELECT  DISTINCT B.id AS id,b.code AS code,B.name AS name,B.DefineDate1 AS DefineDate1 FROM V_EmployeeCustomer  Z inner join Customerd B ON Z.customerid=B.ID where 1=1 " + where + "  and z.typeid  not in ('123','456','789','010','011','012')");
            return SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }

        /// <summary>
        /// 根据部门判断部门时是营销点还是小BU
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetDealersSysdata(string DBName)
        {
            StringBuilder sbSql = new StringBuilder("");
            return SQLDBManger.getDbHelper(DBName).Query(sbSql.ToString()).Tables[0];
        }
    }
}
