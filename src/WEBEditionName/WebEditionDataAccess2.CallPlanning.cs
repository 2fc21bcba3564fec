/*
 * Reads and changes call-planning data: plan headers in CallPlanning, per-customer stops in
 * ECallPlanning, stop order in CallPlanningDetail, and customer and contact rows from customers
 * and dbContact. Most methods build a SQL batch, pass string values through EscapeSqlLiteral, run
 * it on the helper that getDbHelper returns for DBName, and return either the first result table
 * or the affected-row count. Deletes mostly set isdel to 1; DelCallPlanning removes rows outright.
 * Removing a stop closes up the numbering behind it and retires the header once no active stop is
 * left. Two readers number rows whose sort is empty before returning them in sort order.
 */
using System;
using System.Data;
using System.Text;

namespace DBUtility.WEBEditionName
{
    public partial class WebEditionDataAccess2 : BaseWEBEditionName
    {
        public override int DelCallPlanning(string billid, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Header and detail rows are removed in a single batch, so the returned count is
            // whatever ExcueNoQuery reports for both statements together.
            strSql.Append("delete from CallPlanning where billid='" + EscapeSqlLiteral(billid) + "';");
            strSql.Append("delete from CallPlanningDetail where billid='" + EscapeSqlLiteral(billid) + "';");
            return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }
        public override DataTable GetCallPlanningDetailList(int page, int pagesize, ref int count, string loginid, string date, string DBName)
        {
            // The count joins plan rows to customers and keeps only customers linked to loginid in
            // UserCustomer. The dbcontact rows added by the union below are not counted.
            string sql = string.Format("select count(1) from  ECallPlanning a,customers b left join ld_list2 c on b.ld_id=c.id where a.isdel=0 and  a.customerid=b.customerid and a.etypeid='{0}' and a.date='{1}' and a.customerid in(select CustomerId from UserCustomer where LoginId='{0}')", EscapeSqlLiteral(loginid), EscapeSqlLiteral(date));
            count = (int)DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(sql);
            StringBuilder strSql = new StringBuilder();
            // The page number is (ROW_NUMBER - 1) / pagesize + 1, so with pagesize 10, rows 1 to
            // 10 are page 1 and rows 11 to 20 are page 2. pagesize must be positive. The union
            // appends every dbcontact row for loginid with pageNumber 0 and isExist 0, on any page
            // requested. Its columns are matched by position to a.* plus the joined columns, so
            // they must stay in step with the ECallPlanning column order.
            strSql.Append(string.Format(" select * from( SELECT (ROW_NUMBER( ) OVER(ORDER BY a.sort  ) - 1) / " + pagesize + " + 1 AS pageNumber, a.*,b.Contact,b.Tel,b.Address,c.id as lodeid,c.label as lodename,(1) as isExist,convert(varchar(5),a.IsWD) as IsWDstr,b.jd,b.wd,b.mobile,b.moudleType from ECallPlanning a left join customers b on a.customerid=b.customerid left join ld_list2 c on b.ld_id=c.id where a.isdel=0 and a.date='" + EscapeSqlLiteral(date) + "' and a.etypeid='" + EscapeSqlLiteral(loginid) + "' and a.customerid in(select CustomerId from UserCustomer where LoginId=a.etypeid) )m WHERE m.pageNumber=" + page + " union select 0 as pageNumber,x.Id,x.ylabel as customername,1 as sort ,x.Tel,x.LoginId as etypeid,x.LoginName as EtypenName,'" + EscapeSqlLiteral(date) + "' as date,'' as customerid,'false' as IsWD,'' as memo,x.Contact,x.Tel,x.Adress1 as Address,x.ld_id as lodeid,x.lodename,(0) as isExist,'0'as IsWDstr,'' as jd,'' as wd,0 as mobile,'' as moudleType from dbcontact x where LoginId='" + EscapeSqlLiteral(loginid) + "' "));
            DataTable ds = DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
            return ds;
        }

        public override DataTable GetNewCallPlanningList(string Billid, ref string etypeid, ref string date, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(string.Format(@"select * from ECallPlanning a where a.billid='{0}' and isdel=0 order by sort", EscapeSqlLiteral(Billid)));
            DataTable tabel = DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
            if (tabel.Rows.Count > 0)
            {
                // Numbering happens only when the first row's sort is empty; other rows are not
                // checked.
                if (string.IsNullOrEmpty(tabel.Rows[0]["sort"].ToString()))
                {
                    // i is raised before use, so the rows get sort 2, 3, 4 and so on in the order
                    // the select returned them.
                    int i = 1;
                    for (int j = 0; j < tabel.Rows.Count; j++)
                    {
                        i++;
                        strSql.Append(" update ECallPlanning set sort= " + i + " where billid='" + EscapeSqlLiteral(Billid) + "' and customerid='" + EscapeSqlLiteral(tabel.Rows[j]["customerid"].ToString()) + "';");

                    }
                }
            }
            int count = DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
            StringBuilder strSql1 = new StringBuilder();
            // Rows with an empty customerid are left out of the returned list, though they were
            // counted in the numbering above.
            strSql1.Append(string.Format("select * from ECallPlanning where billid='{0}' and customerid<>'' and isdel=0 order by sort", EscapeSqlLiteral(Billid)));
            StringBuilder strSql2 = new StringBuilder();
            strSql2.Append(string.Format("select etypeid,date from CallPlanning where billid='{0}'", EscapeSqlLiteral(Billid)));
            DataTable tabletail = DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql2.ToString()).Tables[0];
            // etypeid and date keep the caller's values when no header exists for Billid.
            if (tabletail.Rows.Count > 0)
            {
                etypeid = tabletail.Rows[0]["etypeid"].ToString();
                date = tabletail.Rows[0]["date"].ToString();
            }
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql1.ToString()).Tables[0];
        }
        public override int DelCallPlanningCustomer(string billid, string customerid, string num, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // The stop is matched on billid, customerid and its current sort, so a stale num
            // leaves nothing changed and count is 0.
            strSql.Append(string.Format("update ECallPlanning set isdel=1,Salesno=0 where billid='{0}'  and customerid='{1}' and sort='{2}' ", EscapeSqlLiteral(billid), EscapeSqlLiteral(customerid), EscapeSqlLiteral(num)));
            int count = DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
            if (count > 0)
            {
                //更改编号
                StringBuilder strnumber = new StringBuilder();
                // Stops after the removed one move up by one, so with num 3 the stops numbered 4
                // and 5 become 3 and 4. The update gives no result set, so the table read below
                // comes from the appended select.
                strnumber.Append("update CallPlanningDetail set sort=sort-1 where billid='" + EscapeSqlLiteral(billid) + "' and sort>'" + EscapeSqlLiteral(num) + "' ");
                strnumber.Append(string.Format("select * from ECallPlanning where billid='{0}' and customerid<>'' and isDel=0 ", EscapeSqlLiteral(billid)));
                // When no active stop with a customer is left, the header is also marked deleted,
                // and count then reports that update instead.
                if (DBManager.SQLDBManger.getDbHelper(DBName).Query(strnumber.ToString()).Tables[0].Rows.Count == 0)
                {
                    StringBuilder strnumber2 = new StringBuilder();
                    strnumber2.Append(string.Format("update CallPlanning set isDel=1 where billid='{0}'", EscapeSqlLiteral(billid)));
                    count = DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strnumber2.ToString());
                }
            }
            return count;
        }

        public override int UpOrDown(string billid, int sort, string customerid, string newcustomerid, string operation, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            if (operation == "up")
            {
                // Moving up with sort 3 puts customerid at 2 and newcustomerid, the stop above it,
                // at 3. The caller must pass the neighbour that currently holds sort - 1.
                strSql.Append(string.Format("update CallPlanningDetail set sort={1} where customerid='{0}' and billid='{2}'", EscapeSqlLiteral(customerid), sort - 1, EscapeSqlLiteral(billid)));
                strSql.Append(string.Format(" update CallPlanningDetail set sort={1} where customerid='{0}' and billid='{2}'", EscapeSqlLiteral(newcustomerid), sort, EscapeSqlLiteral(billid)));
            }
            else if (operation == "down")
            {
                // Moving down mirrors this: customerid goes to sort + 1 and newcustomerid takes
                // sort. Any other operation adds nothing, so an empty batch is sent.
                strSql.Append(string.Format(" update CallPlanningDetail set sort={1} where customerid='{0}' and billid='{2}'", EscapeSqlLiteral(customerid), sort + 1, EscapeSqlLiteral(billid)));
                strSql.Append(string.Format(" update CallPlanningDetail set sort={1} where customerid='{0}' and billid='{2}'", EscapeSqlLiteral(newcustomerid), sort, EscapeSqlLiteral(billid)));
            }
            return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        public override DataTable GetCusByLode(string strWhere, string DBName)
        {
            StringBuilder strSql1 = new StringBuilder();
            // strWhere is inserted verbatim as the contents of the IN list, so the caller must
            // pass values that are already quoted and comma-separated.
            strSql1.Append("select * from dbContact where logindId in( " + strWhere + " )");
            DataTable tabel = DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql1.ToString()).Tables[0];

            if (tabel.Rows.Count > 0)
            {
                StringBuilder strSql = new StringBuilder();
                // Numbering starts at 1 here and, as in GetNewCallPlanningList, runs only when the
                // first row's sort is empty.
                if (string.IsNullOrEmpty(tabel.Rows[0]["sort"].ToString()))
                {
                    int i = 0;
                    for (int j = 0; j < tabel.Rows.Count; j++)
                    {
                        i++;
                        // Each update repeats the same IN filter, so a customer appearing under
                        // several login ids gets the same number in all of them.
                        strSql.Append(" update dbContact set sort=" + i + " where customerid='" + EscapeSqlLiteral(tabel.Rows[j]["customerid"].ToString()) + "' and logindId in( " + strWhere + " )");
                    }
                    int count = DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());

                }
            }
            StringBuilder strSql2 = new StringBuilder();
            strSql2.Append("select * from dbContact where logindId in( " + strWhere + " ) order by sort");
            // The list is read again after any renumbering so the returned rows carry their new
            // sort values.
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql2.ToString()).Tables[0];
        }

        public override int SaveCustomerLine(string sql, string DBName)
        {

            int result;
            // The SQL is run exactly as given, with no escaping.
            result = DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
            return result;

        }

        public override DataTable IfExistDate(string etypeid, string date, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Rows with isdel set are not filtered out, so a deleted plan for the same person and
            // date is still returned.
            strSql.Append(string.Format("select * from CallPlanning where etypeid='{0}' and date='{1}' ", EscapeSqlLiteral(etypeid), EscapeSqlLiteral(date)));
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        public override DataTable GetEmBaiCusPlanById(string billid, ref int sort, string DBName)
        {
            StringBuilder strSql2 = new StringBuilder();
            strSql2.Append(string.Format("select * from ECallPlanning a where a.billid='{0}' and a.customerid<>'' and a.isDel=0 order by a.sort", EscapeSqlLiteral(billid)));
            DataTable tabel = DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql2.ToString()).Tables[0];
            // sort receives the number of active stops that have a customer.
            sort = tabel.Rows.Count;
            StringBuilder strSql = new StringBuilder();
            // The inner join to customers drops stops with no customer record, so the returned
            // table can have fewer rows than sort.
            strSql.Append(string.Format("select a.customerid,b.jd,b.wd,b.mobile from ECallPlanning a ,customers b where a.customerid=b.customerid and a.billid='{0}' and a.customerid<>'' and a.isDel=0 order by a.sort", EscapeSqlLiteral(billid)));
            tabel = DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];

            return tabel;
        }

        public override DataTable GetCustomersdByloginid(string lode, string billid, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // The one-row derived table b is cross joined to stamp billid onto every logistics
            // customer of the given ld_id.
            strSql.Append("select * from (select CustomerId,CustomerName,ld_id from customers where Isnull(IsLogistics,0)=1  and ld_id='" + EscapeSqlLiteral(lode) + "') a,(select '" + EscapeSqlLiteral(billid) + "' as billid) b");
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        public override string GenerateId()
        {
            // The product starts at 1, and each GUID byte is raised by one so a zero byte cannot
            // turn the whole product into zero.
            long varl = 1L;
            byte[] biyte = Guid.NewGuid().ToByteArray();
            for (int i = 0; i < biyte.Length; i++)
            {

                byte by = (byte)biyte[i];
                varl *= by + 1;
            }
            // The current tick count is subtracted and the difference is written as lowercase
            // hexadecimal.
            return string.Format("{0:x}", varl - DateTime.Now.Ticks);
        }

        public override DataTable GetLodeCusList(string lode, string DBName)
        {

            // IsLogistics is null-checked, so customers with no value are treated as 0 and left
            // out.
            string sql = string.Format("select CustomerId from customers where  Isnull(IsLogistics,0)=1 and ld_id='{0}' ", EscapeSqlLiteral(lode));
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        public override DataTable GetSimpleCallPlanningList(string begindate, string enddate, string etypeid, string customerid, string DBName)
        {
            string sqlwhere = string.Empty;
            // Each filter is added only when its argument is non-empty; the 1=1 in the base query
            // lets every filter start with and.
            if (!string.IsNullOrEmpty(customerid))
            {
                sqlwhere = string.Format(" and customerid='{0}' ", EscapeSqlLiteral(customerid));
            }
            if (!string.IsNullOrEmpty(etypeid))
            {
                sqlwhere += string.Format(" and etypeid='{0}' ", EscapeSqlLiteral(etypeid));

            }

            if (!string.IsNullOrEmpty(begindate))
            {
                sqlwhere += string.Format(" and date>='{0}' ", EscapeSqlLiteral(begindate));

            }

            if (!string.IsNullOrEmpty(enddate))
            {
                sqlwhere += string.Format(" and date<='{0}' ", EscapeSqlLiteral(enddate));
            }
            // Unlike the other readers, this list includes deleted plans, and it joins LoginUser
            // to show the creator's username.
            string sql = "select a.* ,b.username from CallPlanning a left join LoginUser b on a.CreateMan=b.loginid where 1=1 " + sqlwhere + " order by billid desc";
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        public override DataTable GetSimpleCallPlannings(string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Every header is returned, deleted ones included, with the highest billid first.
            strSql.Append("select * from CallPlanning order by billid desc");
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
        public override int DelSimpleCallPlanning(string billid, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Stops and header are both soft-deleted in one batch.
            strSql.Append("update ECallPlanning set isdel =1 where billid='" + EscapeSqlLiteral(billid) + "'");
            strSql.Append(";");
            strSql.Append("update CallPlanning set isdel=1 where billid='" + EscapeSqlLiteral(billid) + "'");
            return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }
        public override DataTable GetSimpleCallPlanningDetailList(string billid, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // ststus and num both hold the row's position in sort order minus one, so the first
            // stop gets 0.
            strSql.Append(string.Format("select a.*,b.Address,b.jd,b.wd,(cast(ROW_NUMBER() over(order by a.sort) as int)-1) as ststus,(cast(ROW_NUMBER() over(order by a.sort) as int)-1)  as num from ECallPlanning a left join  customers b on a.customerid=b.customerid where a.billid='{0}' and a.isDel=0  order by a.sort", EscapeSqlLiteral(billid)));
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        public override DataTable GetNewSimpleCallPlanningList(string billid, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(string.Format("select * from CallPlanning where billid='{0}'", EscapeSqlLiteral(billid)));
            DataTable tabletail = DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
            return tabletail;
        }

        public override int DelNewSimpleCallPlanning(string billid, string customerid, string num, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // This matches DelCallPlanningCustomer, except that the returned count always comes
            // from this stop update, even when the header is retired below.
            strSql.Append(string.Format("update ECallPlanning set isdel=1,Salesno=0 where billid='{0}'  and customerid='{1}' and sort='{2}' ", EscapeSqlLiteral(billid), EscapeSqlLiteral(customerid), EscapeSqlLiteral(num)));
            int count = DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
            if (count > 0)
            {
                StringBuilder strSql1 = new StringBuilder();
                // Stops numbered after num move up by one, and the appended select supplies the
                // table used in the check that follows.
                strSql1.Append("update CallPlanningDetail set sort=sort-1 where billid='" + EscapeSqlLiteral(billid) + "' and sort>'" + EscapeSqlLiteral(num) + "' ");
                strSql1.Append(string.Format("select * from ECallPlanning where billid='{0}' and customerid<>'' and isDel=0 ", EscapeSqlLiteral(billid)));
                DataTable tabledetail = DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql1.ToString()).Tables[0];
                if (tabledetail.Rows.Count == 0)
                {
                    StringBuilder strSql2 = new StringBuilder();
                    strSql2.Append(string.Format("update CallPlanning set isDel=1 where billid='{0}'", EscapeSqlLiteral(billid)));
                    int count1 = DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql2.ToString());
                }
            }
            return count;
        }

        public override DataTable GetLodeCusListByLodeid(string @where, string billid, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(" select CustomerName, Customerid, CustomerAddress, LockState,Contact,Tel  ");
            sb.Append("  ,left(jd,9) jd,left(wd,9) wd,1 as not_exist");
            sb.Append("  from  customers ");
            // where is placed right after ld_id, so it must hold the operator with its operand,
            // such as an equality or an IN list.
            sb.Append("   where  Isnull(IsLogistics,0)=1 and  ld_id " + @where + " ");
            // Customers already in plancustomers for this billid are left out, so only customers
            // not yet on the plan are offered.
            sb.Append("  and customerid not in(select customerid from plancustomers where billid='" + EscapeSqlLiteral(billid) + "' ) ");
            sb.Append("   order by CustomerName  ");
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }
    }
}
