/*
 * Builds T-SQL text for region dictionaries in t_btype_lode, the customers bound to them in
 * t_btype_customers, and staff call plans, and runs each statement on the helper that
 * SQLDBManger.getDbHelper returns for the database named by DBName. Text arguments pass through
 * SqlText and id arguments through SqlNumber before they are spliced into the SQL. The paged
 * readers first store a COUNT in the ref count argument, then number the rows with ROW_NUMBER and
 * take the top pagesize rows after the offset page. Customer bindings keep a per-region Sort
 * position that the insert, move and delete methods extend or renumber.
 */
using System.Text;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using System.Globalization;
using DBUtility.DBManager;
using System;

namespace DBUtility.WEBEditionName
{
    public partial class SyraNixV81 : BaseWEBEditionName
    {

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil; null stays null, and string concatenation then adds nothing.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        private static string SqlNumber(string value)
        {
            // Parses as a 64-bit integer with the invariant culture and formats it back, so " -7 "
            // becomes "-7"; any text that is not a whole number, or null, throws before any query
            // runs.
            return long.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }

        //客户提货时间安排
        public override int UpdateSeniorCallPlanning(string billid, string etypeid, string date, string name, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // When the day-of-month of date equals today's, alarm_time becomes today's yyyy-mm-dd
            // (style 23) plus 00:00:00; otherwise it becomes the date text followed by 23:59:59.
            strSql.Append("Update t_senior_staff_call_plan set ETypeID=" + SqlNumber(etypeid) + ", alarm_title='" + SqlText(name) + "', alarm_time=(select case when day('" + SqlText(date) + "')=day(getdate()) then CONVERT(nvarchar(100),getdate(),23)+' 00:00:00' else CONVERT(nvarchar(100),'" + SqlText(date) + "',23)+' 23:59:59' end) where BillID=" + SqlNumber(billid) + "");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }


        //根据单据id查出提前提醒的那个员工
        public override DataTable SelectCustomersByCusId(string billid, string customerid, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Both the bill id and the customer id must match.
            strSql.Append("SELECT * FROM t_senior_staff_call_plan where BillID=" + SqlNumber(billid) + " and CustomerID=" + SqlNumber(customerid) + " ");
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];

        }

        //根据字典表名查询出所有数据
        public override DataTable GetTableBtypeLode(int page, int pagesize, ref int count, string DBName)
        {
            string StrCountNum = "select count(1) from t_btype_lode";
            // COUNT(1) comes back as an SQL int, so the unboxing cast matches; count holds the
            // table total, not the size of the page returned.
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(StrCountNum);


            StringBuilder sb = new StringBuilder();
            // page is a row offset, not a page number: with pagesize 10 and page 20, the rows
            // numbered 21 to 30 by descending btype_lodeID come back. The string has no format
            // placeholders, so string.Format returns it unchanged.
            sb.Append(string.Format("select top " + pagesize + " * from "
      + "(select *,ROW_NUMBER() over(order by btype_lodeID desc) row_num "
      + " from t_btype_lode) temp "
      + " where row_num > " + page + " order by row_num"));


            return SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];

        }



        //判断字经表名是否已经存在
        public override int ifExistLodeName(string lodeName, string type, string etypeid, string DBName)
        {
            // lode_type is compared with etypeid; the returned row count is 0 when no lode with
            // that name and type exists.
            string sql = "select * from t_btype_lode where lode_name='" + SqlText(lodeName) + "' and lode_type='" + SqlText(etypeid) + "'";
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];

            return dt.Rows.Count;
        }


        //根据字典表id删除这张表
        public override int DeleteBtypeLode(string num, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            num = SqlNumber(num);
            // One batch removes the lode row and the t_btype_lode_type row whose lode_type_id
            // equals the same id.
            strSql.Append("BEGIN   DELETE FROM	t_btype_lode where btype_lodeID=" + num + " DELETE FROM t_btype_lode_type where lode_type_id=" + num + " END");

            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        //查询用户序列表
        public override DataTable GetBelratorUserRight(int page, int pagesize, ref int count, string loginid, string DBName)
        {
            // Counts only active rows (State=0) for the given account.
            string StrCountNum = string.Format("select COUNT(1) from BelratorUserRight where State=0 and Account = '{0}' ", SqlText(loginid));
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(StrCountNum);

            StringBuilder sb = new StringBuilder();
            // Inner rows are numbered by descending PrintMemo and limited to TypeIDs the account
            // holds with State=0; the outer query keeps rows after the offset page.
            sb.Append("select top " + pagesize + " * from (select TypeID,TYPENAME,CustomerID,BCompanyName,ROW_NUMBER() OVER(order BY PrintMemo DESC) AS RowID ");
            sb.Append(" from dbo.BelratorUserRight where State=0 ");
            sb.Append(" and TypeID in (");
            sb.Append(" select TypeID from dbo.BelratorUserRight where State=0 and Account='" + SqlText(loginid) + "'"
                      + " union select TypeID from dbo.BelratorUserRight where State=0 and Account='" + SqlText(loginid) + "'");
            sb.Append(")");
            sb.Append(") temp where RowID > " + page + " and TypeID in (");
            sb.Append(" select TypeID from dbo.BelratorUserRight where State=0 and Account='" + SqlText(loginid) + "'"
                      + " union select TypeID from dbo.BelratorUserRight where State=0 and Account='" + SqlText(loginid) + "'");
            sb.Append(")");
            sb.Append(" SELECT @@identity  ");
            sb.Append(" SELECT @@ROWCOUNT  ");
           
            // Tables[0] is the first result of the batch, the paged rows.
            return SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];

        }
        //根据字典表名查询出所有数据【销售区域专用】
        public override DataTable GetTableBtypeLodeBysale(int page, int pagesize, ref int count, string strWhere, string DBName)
        {
            // The total counts lode rows of this lode_type only, without the customer join used by
            // the page query.
            string StrCountNum = string.Format("select count(1) from t_btype_lode where lode_type='{0}'", SqlText(strWhere));
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(StrCountNum);



            StringBuilder sb = new StringBuilder();
            // Each lode row joins the t_btype_customers row whose CustomerID equals lode_Id and
            // whose BillID is the lowest for that customer; row_Id numbers the joined rows by
            // descending btype_lodeID and page is the row offset.
            sb.Append(string.Format("select top " + pagesize + " * from "
                      + "(select b.*,a.BillID,ROW_NUMBER() over(order by b.btype_lodeID desc) row_Id from t_btype_lode b join dbo.t_btype_customers a on a.CustomerID=b.lode_Id where lode_type='" + SqlText(strWhere) + "' "
                      + "and a.BillID= "
                      + "(SELECT MIN(BillID) FROM dbo.t_btype_customers "
                      + "where CustomerID=b.lode_Id)) temp "
                      + "where row_Id > " + page + " and lode_type='" + SqlText(strWhere) + "' order by row_Id"));


            return SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];

        }

        //查询客户表根据字典Lodeid
        public override DataTable GetCustomeresByLode(string strWhere, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Returns the customers bound to one region in display order.
            strSql.Append(string.Format("select * from t_btype_customers where localId={0} order by Sort", SqlNumber(strWhere)));
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }


        //查询未绑定的客户【区域设置】
        public override DataTable Getlodecus(int page, int pagesize, ref int count, string strWhere, string DBName)
        {
            // Normalised once so the same id serves both the count and the page query.
            strWhere = SqlNumber(strWhere);
            // Counts base customers not yet bound to this region; customers bound to other regions
            // are still counted.
            string StrCountNum = string.Format("SELECT count(1) FROM T_BASE_CUSTOMER WHERE CustomerID not in(select CustomerID from t_btype_customers where localId={0})", strWhere);
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(StrCountNum);

            StringBuilder sb = new StringBuilder();
            sb.Append(string.Format("select top " + pagesize + " * from "
                      + "(select ROW_NUMBER() over(order by CustomerID desc) row_num,* from T_BASE_CUSTOMER WHERE CustomerID not in(select CustomerID from t_btype_customers where localId=" + strWhere + ")) temp "
                      + " where row_num > " + page + " and CustomerID not in(select CustomerID from t_btype_customers where localId=" + strWhere + ") order by row_num"));


            return SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }

        //区域设置拖动时的方向(上下,让其换位置)
        public override int UpOrDownCustomersByLode(string lodeid, string sort, string num, string operation, string DBName)
        {
            // sort is the current position of the moved customer and num is the position it moves
            // to.
            lodeid = SqlNumber(lodeid);
            sort = SqlNumber(sort);
            num = SqlNumber(num);
            StringBuilder strSql = new StringBuilder();

            // Any other operation value, null included, takes the upward branch.
            if (operation == "DownLode")
            {
                // The moved row is parked at -sort so the range shift skips it, the rows in (sort,
                // num] move up by one, and the only negative row then gets -sort+sort+num = num.
                // Example: sort 2, num 5 turns 2 into -2, 3,4,5 into 2,3,4, and -2 into 5.
                strSql.Append("BEGIN UPDATE t_btype_customers SET Sort=-Sort WHERE Sort=" + sort + " and localId=" + lodeid + "; UPDATE t_btype_customers SET Sort=Sort-1 where localId=" + lodeid + " AND Sort<=" + num + " AND Sort>" + sort + ";"
                              + " UPDATE t_btype_customers SET Sort=Sort+" + sort + "+" + num + " WHERE Sort<0 and localId=" + lodeid + " END");
            }
            else
            {
                // Mirror of the downward case: with sort 5 and num 2, row 5 is parked at -5, rows
                // 2,3,4 become 3,4,5, and -5+5+2 puts the moved row at 2.
                strSql.Append("BEGIN UPDATE t_btype_customers SET Sort=-Sort WHERE Sort=" + sort + " and localId=" + lodeid + "; UPDATE t_btype_customers SET Sort=Sort+1 where localId=" + lodeid + " AND Sort>=" + num + " AND Sort<" + sort + ";"
                           + " UPDATE t_btype_customers SET Sort=Sort+" + sort + "+" + num + " WHERE Sort<0 and localId=" + lodeid + " END");
            }

            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        //根据字典表id查出该字典对应客户不绑定的每一个区域客户数（本市本区）【区域设置】
        public override int GetOneAreaSelectByLode(string strWhere, string loginid, string BtypeLode, string DBName)
        {
            // strWhere is the customer id and BtypeLode the region id.
            strWhere = SqlNumber(strWhere);
            BtypeLode = SqlNumber(BtypeLode);
            int num = 0;//去重后用来定义Sort


            StringBuilder strSql1 = new StringBuilder();//判断该客户区域是否已有记录
            strSql1.Append("select BillID from t_btype_customers where localId=" + BtypeLode + "");

            DataTable dt2 = SQLDBManger.getDbHelper(DBName).Query(strSql1.ToString()).Tables[0];
            // The existing binding count becomes the base for the new Sort, so with 3 bindings
            // already present the new one gets Sort 4 and lands last.
            if (dt2.Rows.Count > 0)
            {
                //如果存在同样的客户区域，那么重新定义一个Sort，
                num = dt2.Rows.Count;
            }




            StringBuilder strSql = new StringBuilder();//根据选中的客户从 客户表中查出 街道和联系人
            // The insert below runs only when this finds no row, that is when the customer is not
            // in T_BASE_CUSTOMER or its localId equals BtypeLode or is NULL.
            strSql.Append("select STREET2,LINKMAN from T_BASE_CUSTOMER where CustomerID=" + strWhere + " and localId<>" + BtypeLode + "");
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
            int flag = 0;
            if (!(dt.Rows.Count > 0))//判断是否已有相应区域客户
            {
                num = num + 1;
                // CreateDate is written as DateTime.Now formatted with the current culture.
                flag = SQLDBManger.getDbHelper(DBName).ExcueNoQuery("insert into t_btype_customers(CustomerID,localId,CreateBy,CreateDate,Sort) VALUES('" + strWhere + "','"
         + BtypeLode + "','" + SqlText(loginid) + "','" + DateTime.Now.ToString() + "','" + num + "')");
            }

            // 0 means nothing was inserted; otherwise it is the insert's ExcueNoQuery result.
            return flag;

        }

        //遍历一个区域绑定多客户   【区域设置】
        public override int GetAreaSelectoneByLode(string strWhere, string loginid, string BtypeLode, string DBName)
        {
            BtypeLode = SqlNumber(BtypeLode);
            StringBuilder strSql = new StringBuilder();

            string sql = "";

            // "+" excludes customers bound to any region, any other non-blank value must be a
            // region id and excludes customers bound to that region, and blank text adds no
            // exclusion.
            if (strWhere.ToString().Trim() == "+")
            {
                sql = "and CustomerID not in(select CustomerID from t_btype_customers)";
            }
            else if (strWhere.ToString().Trim() != "")
            {
                sql = "and CustomerID not in(select CustomerID from t_btype_customers where localid=" + SqlNumber(strWhere) + ")";   //判断该客户有没有绑定区域
            }
            // Customers whose own localId already equals BtypeLode are also skipped.
            strSql.Append("select CustomerID from T_BASE_CUSTOMER where 1=1 " + sql + " and localId<>" + BtypeLode + "");  //where localId<>BtypeLode用来判断所要添加的客户区域是否再次设置
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];

            int flag = 0;
            if (dt.Rows.Count > 0)
            {
                int num = 0;
                StringBuilder strSql1 = new StringBuilder();//判断该客户区域是否已有记录
                strSql1.Append("select BillID from t_btype_customers where localId=" + BtypeLode + "");

                DataTable dt2 = SQLDBManger.getDbHelper(DBName).Query(strSql1.ToString()).Tables[0];
                if (dt2.Rows.Count > 0)
                {
                    num = dt2.Rows.Count;
                }

                // Each selected customer is inserted on its own with consecutive Sort values after
                // the existing ones, e.g. 2 bindings and 3 customers give Sorts 3, 4 and 5; flag
                // ends as the last insert's result, or 0 when no customer was selected.
                for (int i = 0; i < dt.Rows.Count; i++)//insert into一个个绑定进t_btype_customers里面
                {
                    num = num + 1;
                    sql = "insert into t_btype_customers(CustomerID,localId,CreateBy,CreateDate,Sort) VALUES('" + dt.Rows[i][0].ToString() + "','"
              + BtypeLode + "','" + SqlText(loginid) + "','" + DateTime.Now.ToString() + "','" + num + "')";
                    flag = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
                }
            }
            return flag;
        }


        //删除客户区域
        public override int DelCusLode(string num, string lodeid, string DBName)
        {
            // num is used as the region id and lodeid as the Sort position to remove.
            num = SqlNumber(num);
            lodeid = SqlNumber(lodeid);
            StringBuilder strSql = new StringBuilder();
            // After the delete, the remaining rows of the region are renumbered 1..n in Sort order
            // through the updatable derived table, so Sorts 1,2,3,4 with 2 deleted become 1,2,3.
            strSql.Append("BEGIN DELETE FROM t_btype_customers WHERE localId=" + num + " and Sort=" + lodeid + ";"
                              + " UPDATE t SET Sort=t.rn FROM (select Sort,ROW_NUMBER() over(order by Sort) rn from t_btype_customers where localId=" + num + ") t END");

            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

    }
}
