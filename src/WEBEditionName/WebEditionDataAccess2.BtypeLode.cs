/*
 * Builds SQL Server statements as text and runs them on the database named by DBName through
 * DBManager.SQLDBManger.getDbHelper. The statements cover call-plan updates, paging and soft
 * deletion of customer types in LodeType, commission-rule listings, and the ordered Customer_Lode
 * link rows. Each value placed into SQL goes through one of three private helpers first.
 * EscapeSqlLiteral doubles quotes for text inside quotes, SqlInteger rejects anything that is not
 * a whole number, and SqlLiteralList accepts only a comma-separated list of quoted literals or
 * integers. Paged readers store a count in the ref parameter, then take the top pagesize rows
 * whose row_number exceeds page, so page is a row offset.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using DBUtility;

namespace DBUtility.WEBEditionName
{
    public partial class WebEditionDataAccess2 : BaseWEBEditionName
    {
        /*------------------------------批量修改-------------------------------*/
        /// <summary>
        /// 批量修改
        /// </summary>
        /// <param name="billid">单据</param>
        /// <param name="etypeid">员工编号</param>
        /// <param name="date">日期</param>
        /// <param name="name">联系人</param>
        /// <param name="DBName">数据库</param>
        /// <returns></returns>
        public override int UpdateSeniorCallPlanning(string billid, string etypeid,string date, string name, string DBName)
        {
            string strSql;
            // Both date bounds use the same value, so only rows whose dateid equals date are
            // changed, and billtype is fixed to 'CFD'.
            strSql = "update seniorcallplanning set Etypeid='" + EscapeSqlLiteral(etypeid) + "',name='" + EscapeSqlLiteral(name) + "' where dateid>='" + EscapeSqlLiteral(date) + "' and dateid<='" + EscapeSqlLiteral(date) + "' and billtype='CFD' and billid='" + EscapeSqlLiteral(billid) + "'";
            int rows = DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql);
            return rows;
        }

        /*------------------------------查询客户-------------------------------*/

        /// <summary>
        /// 查询客户
        /// </summary>
        /// <param name="billid">单据</param>
        /// <param name="customerid">客户</param>
        /// <param name="DBName">数据库</param>
        /// <returns></returns>
        public override DataTable SelectCustomersByCusId(string billid, string customerid, string DBName)
        {
            string strSql;
            strSql = "select * from seniorcallplanning where billtype='CFD' and billid='" + EscapeSqlLiteral(billid) + "' and customerid='" + EscapeSqlLiteral(customerid) + "'";
            DataSet ds = DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql);
            // Query returns a DataSet, and only its first table is handed back.
            return ds.Tables[0];
        }

        /*---------------------客户分类管理BtypeLode--------------------------------------------------*/

        /// <summary>
        /// 客户类型
        /// </summary>
        /// <param name="page">行开始</param>
        /// <param name="pagesize">行结束</param>
        /// <param name="count">总数</param>
        /// <param name="DBName">数据库</param>
        /// <returns></returns>
        public override DataTable GetTableBtypeLode(int page, int pagesize, ref int count, string DBName)
        {
            string strSql = "select count(lodeid) from LodeType where billtype='CustomerType' and (stopflag!=1 or stopflag is null) ";
            // The count uses the same active CustomerType filter as the page query, so it is the
            // pager's total; a stopflag of null or anything but 1 counts as active.
            count = (int)DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(strSql);
            StringBuilder sb = new StringBuilder();
            // Example: page=20 and pagesize=10 return rows 21 to 30 in lodeid order; the left join
            // keeps types with no matching seniormanpower login, and their realname is then null.
            sb.Append(string.Format(@"  select top {0} a.lodeid,a.lodename,a.sort,a.stopflag,t.realname,a.madedate from   
(select *,row_number() over(order by lodeid ) as rownumber from LodeType where billtype='CustomerType' and (stopflag!=1 or stopflag is null)  ) as a 
left outer join seniormanpower as t on a.employee =t.loginid
where rownumber > {1} order by a.rownumber ", pagesize, page));

            DataTable dt = DBManager.SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
            return dt;
        }


        /// <summary>
        /// 判断客户类型名称是否存在
        /// </summary>
        public override int ifExistLodeName(string lodeName, string type, string etypeid, string DBName)
        {
            string strSql;
            // The billtype is compared with etypeid; a result above zero means an active row with
            // this name exists under that billtype.
            strSql = "select * from LodeType where lodename='" + EscapeSqlLiteral(lodeName) + "' and billtype='" + EscapeSqlLiteral(etypeid) + "' and (stopflag!=1 or stopflag is null)";
            DataSet ds = DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql);
            DataTable dt = ds.Tables[0];
            return dt.Rows.Count;
        }
        /// <summary>
        /// 删除客户类型
        /// </summary>
        public override int DeleteBtypeLode(string num, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // Customers pointing at the type are cleared before the type is flagged stopflag=1;
            // the LodeType row itself is kept, so it only drops out of the active filters.
            sb.Append("update customers set btypecode='' where btypecode in (select btypecode from  LodeType where lodeId='" + EscapeSqlLiteral(num) + "' )");
            sb.Append(" ;update LodeType set stopflag=1 where lodeid='" + EscapeSqlLiteral(num) + "' ");
            int rows = DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
            return rows;
        }

        /*------------------------------客户提成规则----------------------------------*/
        /// <summary>
        /// 获得列表数据
        /// </summary>
        public override DataTable GetBelratorUserRight(int page, int pagesize, ref int count,string loginid, string DBName)
        {
            // Placeholder {0} is used twice, so a rule matches when the user is either its loginid
            // or its employee.
            string strSql = string.Format("select count(ruleid) from BelratorUserRight where (stopflag!=1 or stopflag is null) and (loginid='{0}' or employee='{0}') ", EscapeSqlLiteral(loginid));
            count = (int)DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(strSql);
            StringBuilder sb = new StringBuilder();
            // The filter opens a parenthesis that it does not close; the ") " appended after each
            // use closes it.
            string userFilter = "and (s.loginid='" + EscapeSqlLiteral(loginid) + "' or s.employee='" + EscapeSqlLiteral(loginid) + "'";

            // Rows are numbered by ruleid descending, so the highest rule ids come first; pagesize
            // and page are ints and are concatenated directly.
            sb.Append("select top " + pagesize + " s.*,p.realname from (");
            sb.Append(@"
select *,row_number() over(order by ruleid desc ) as rownumber from BelratorUserRight as s ");
            sb.Append("where (stopflag!=1 or stopflag is null) ");
            sb.Append(userFilter);
            sb.Append(") ");

            sb.Append(") as s left outer join seniormanpower as p on s.loginid=p.loginid where rownumber > " + page + " ");
            sb.Append(userFilter);
            sb.Append(") ");
            sb.Append("order by ");
            sb.Append(@"s.ruleid desc");


            DataTable dt = DBManager.SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];

            return dt;
        }
        /// <summary>
        /// 获取客户分类数据
        /// </summary>
        public override DataTable GetTableBtypeLodeBysale(int page, int pagesize, ref int count, string strWhere, string DBName)
        {
            // strWhere must be a list that SqlLiteralList accepts; an empty string reaches
            // long.Parse as "" and throws FormatException.
            strWhere = SqlLiteralList(strWhere);
            string strSql = string.Format("select count(lodeid) from LodeType where (stopflag!=1 or stopflag is null)   and lodeid not in ({0})", strWhere);
            count = (int)DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(strSql);
            StringBuilder sb = new StringBuilder();
            // Example: page=0 gives the first pagesize active CustomerType rows whose lodeid is
            // not in the list.
            sb.Append(string.Format(@"
 select top {0} s.* from 
(select *,row_number() over(order by lodeid ) as rownumber from LodeType where (stopflag!=1 or stopflag is null)and billtype='CustomerType' and lodeid not in ({1}) ) as s 
where rownumber > {2} and lodeid not in ({3}) order by  s.lodeid", pagesize, strWhere, page, strWhere));

            DataTable dt = DBManager.SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
            return dt;
        }

        /// <summary>
        /// 获得客户提成规则下客户分类
        /// </summary>
        public override DataTable GetCustomeresByLode(string strWhere, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // Here strWhere holds a rule id; the left join keeps link rows that have no LodeType
            // match, with a null lodename.
            sb.Append(string.Format(@" select cl.*,l.lodename from Customer_Lode as cl
 left outer join LodeType as l on cl.lodeid =l.lodeid where ruleid ='{0}'
 order by sortid asc", EscapeSqlLiteral(strWhere)));

            DataTable dt = DBManager.SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
            return dt;
        }

        /// <summary>
        /// 获得客户提成规则编辑是右边数据
        /// </summary>
        public override DataTable Getlodecus(int page, int pagesize, ref int count, string strWhere, string DBName)
        {
            string strSql = string.Format("select count(cl.lodeid) from Customer_Lode as cl left outer join LodeType as ls on cl.lodeid=ls.lodeid where cl.ruleid='{0}'  and (stopflag!=1 or stopflag is null)  ", EscapeSqlLiteral(strWhere));
            count = (int)DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(strSql);
            StringBuilder sb = new StringBuilder();
            // Numbering follows cl.sortid, so pages come out in the rule's saved order.
            sb.Append(string.Format(@"
select top {0} s.*  from 
            (select ls.sort,ls.lodeName,cl.*,row_number() over(order by cl.sortid ) as rownumber from Customer_Lode as cl 
LEFT OUTER JOIN LodeType AS ls on cl.lodeid=ls.lodeid where RuleID='{1}'  and (stopflag!=1 or stopflag is null) ) as s 
where  rownumber > {2} and RuleID='{3}'
order by  s.SortID", pagesize, EscapeSqlLiteral(strWhere), page, EscapeSqlLiteral(strWhere)));

            DataTable dt = DBManager.SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
            return dt;
        }

        /// <summary>
        /// 上下移动更新sortid 
        /// </summary>
        public override int UpOrDownCustomersByLode(string lodeid, string sort, string num, string operation, string DBName)
        {
            // Both values are checked as integers before being spliced unquoted; the original
            // text, including any surrounding spaces, is what gets used.
            sort = SqlInteger(sort);
            num = SqlInteger(num);

            StringBuilder sb = new StringBuilder();
            string safeLodeid = EscapeSqlLiteral(lodeid);
            //判断移动的方向
            if (operation.Equals("down"))
            {
                // Moves down in two statements. First, the neighbour ranked num+1 is marked by
                // setting its SortID to -sort. Then the row at SortID=num gets sort+1 and every
                // negative row gets sort. Example: sort=3, num=3 makes the neighbour -3, then the
                // moved row 4 and the neighbour 3. Any other negative SortID in the rule would
                // also be set to sort, and sort=0 gives a mark of 0 that the SortID<0 test cannot
                // find.
                sb.Append(@" update Customer_Lode set SortID=0-" + sort + " where RuleID='" + safeLodeid + @"' and Customer_Lode.lodeid in (select cus.lodeid from (select *,row_number() over(order by sortid ) as row 
from Lode_Customer where RuleID='" + safeLodeid + @"') 
as cus 
where cus.row=1+" + num + @");
 update Customer_Lode set SortID=(case when SortID>=0 then " + sort + "+1 else " + sort + " end) where (SortID<0 or SortID=" + num + @")
and RuleID='" + safeLodeid + "'");

            }
            //向上移动
            else
            {
                // The upward move uses the same marking, with the neighbour ranked num-1 and the
                // moved row set to sort-1.
                sb.Append(@" update Customer_Lode set SortID=0-" + sort + " where RuleID='" + safeLodeid + @"' and Customer_Lode.lodeid in (select cus.lodeid from (select *,row_number() over(order by sortid ) as row 
from Lode_Customer where RuleID='" + safeLodeid + @"') 
as cus 
where cus.row=-1+" + num + @");
 update Customer_Lode set SortID=(case when SortID>=0 then " + sort + "-1 else " + sort + " end) where (SortID<0 or SortID=" + num + @")
and RuleID='" + safeLodeid + "'");

            }
            // Both statements go to the database in one batch.
            int rows = DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
            return rows;
        }


        /// <summary>一次选择单个客户类型
        /// 
        /// </summary>
        /// <param name="strWhere"></param>
        /// <param name="loginid"></param>
        /// <param name="BtypeLode"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int GetOneAreaSelectByLode(string strWhere, string loginid, string BtypeLode, string DBName)
        {
            // BtypeLode is checked as an integer because it is spliced unquoted into the where
            // clauses below.
            BtypeLode = SqlInteger(BtypeLode);
            int sumNumber = 0;
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select lodeid from Customer_Lode where Customer_Lode.lodeid=" + BtypeLode + "");
            DataTable dt2 = DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
            if (dt2.Rows.Count > 0)
            {
                // The new row's SortID is the number of existing rows plus one. Example: two
                // existing rows give SortID 3.
                sumNumber = dt2.Rows.Count;
            }
            StringBuilder sb = new StringBuilder();
            sb.Append("select Customer_Lode.lodeid from Customer_Lode where  Customer_Lode.lodeid in (" + SqlLiteralList(strWhere) + ") and Customer_Lode.lodeid=" + BtypeLode + "");
            DataTable dt = DBManager.SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
            int rows = 0;
            // The insert runs only when the check finds no row; otherwise the method returns 0.
            if (!(dt.Rows.Count > 0))
            {
                sumNumber = sumNumber + 1;
                StringBuilder str = new StringBuilder();
                // DateTime.Now.ToString() follows the current culture, so SQL Server has to be
                // able to read that date format.
                str.Append("INSERT INTO [Customer_Lode] ([LodeID],[CustomerID],[Employee],[MadeDate],[SortID]) VALUES('" + EscapeSqlLiteral(strWhere) + "','" + BtypeLode + "','" + EscapeSqlLiteral(loginid) + "','" + DateTime.Now.ToString() + "','" + sumNumber + "')");
                rows = DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(str.ToString());
            }
            return rows;
        }

        /// <summary>一次性全部选择客户类型
        /// 
        /// </summary>
        /// <param name="strWhere"></param>
        /// <param name="loginid"></param>
        /// <param name="BtypeLode"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int GetAreaSelectoneByLode(string strWhere, string loginid, string BtypeLode, string DBName)
        {
            BtypeLode = SqlInteger(BtypeLode);
            StringBuilder sb = new StringBuilder();
            string data = "";

            // The literal 全部 selects every active type; a null strWhere throws
            // NullReferenceException when Trim is called.
            if (strWhere.ToString().Trim().Equals("全部"))
            {
                data = "select lodeid from LodeType where stopflag !=1  or stopflag is null";
            }
            else if (!strWhere.ToString().Trim().Equals(""))
            {
                // Names must form a list that SqlLiteralList accepts, such as quoted literals
                // separated by commas.
                data = "select lodeid from LodeType where (stopflag !=1 or stopflag is null) and lodename in (" + SqlLiteralList(strWhere) + ")";
            }
            // The not in subquery keeps only rows whose lodeid equals BtypeLode, so it removes
            // just that one id from the candidates when link rows for it already exist.
            sb.Append("select a.lodeid from (" + data + ") as a where a.lodeid not in (select f.lodeid from Customer_Lode as f where f.lodeid=" + BtypeLode + ")");
            DataTable dt = DBManager.SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
            int rows = 0;
            if (dt.Rows.Count > 0)
            {
                int sumNumber = 0;
                StringBuilder strSql = new StringBuilder();
                strSql.Append("select lodeid from Customer_Lode where Customer_Lode.lodeid=" + BtypeLode + "");
                DataTable dt2 = DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
                if (dt2.Rows.Count > 0)
                {
                    sumNumber = dt2.Rows.Count;
                }

                // Each candidate is inserted by a separate call, with consecutive SortIDs that
                // follow the existing count. rows ends up holding only the last insert's result.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    sumNumber = sumNumber + 1;
                    string str = "INSERT INTO [Customer_Lode] ([LodeID],[CustomerID],[Employee],[MadeDate],[SortID]) VALUES('" + dt.Rows[i][0].ToString() + "','" + BtypeLode + "','" + EscapeSqlLiteral(loginid) + "','" + DateTime.Now.ToString() + "','" + sumNumber + "')";
                    rows = DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(str);
                }
            }
            return rows;
        }

        /// <summary>
        /// 删除客户下的客户分类
        /// </summary>
        public override int DelCusLode(string num, string lodeid, string DBName)
        {
            num = SqlInteger(num);
            StringBuilder sb = new StringBuilder();
            // Within the rule, the row at sortid=num becomes -1 and each higher row shifts down by
            // one, closing the gap; rows at -1 are then deleted. Example: 1,2,3,4 with num=2
            // become 1,-1,2,3, then 1,2,3.
            sb.Append("update Customer_Lode set SortID=(case when sortid=" + num + " then -1 else SortID-1 end) where ruleid='" + EscapeSqlLiteral(lodeid) + "' and sortid>=" + num + " ;delete from customer_lode where sortid=-1 ");
            int rows = DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
            return rows;
        }

        private static string EscapeSqlLiteral(string value)
        {
            // Doubles single quotes, so the result is meant for use inside '...'. Null stays null,
            // and string concatenation then inserts nothing between the quotes.
            return value == null ? null : value.Replace("'", "''");
        }

        private static string SqlInteger(string value)
        {
            // The parsed value is discarded, so this call only validates. Text with an optional
            // sign and surrounding spaces passes; anything else throws FormatException, or
            // OverflowException if the number exceeds the long range.
            long.Parse(value, NumberStyles.AllowLeadingSign | NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite, CultureInfo.InvariantCulture);
            return value;
        }

        private static string SqlLiteralList(string list)
        {
            // Walks the list one element at a time and rebuilds it without the whitespace around
            // elements. Example: " 'a''b' , N'x',12" becomes "'a''b',N'x',12".
            StringBuilder sb = new StringBuilder();
            int i = 0;
            while (true)
            {
                while (i < list.Length && char.IsWhiteSpace(list[i])) i++;
                int start = i;
                // N counts as a prefix only when a quote follows it at once.
                if (i + 1 < list.Length && (list[i] == 'N' || list[i] == 'n') && list[i + 1] == '\'') i++;
                if (i < list.Length && list[i] == '\'')
                {
                    i++;
                    while (true)
                    {
                        // A quoted literal that is never closed throws here.
                        if (i >= list.Length) throw new FormatException();
                        if (list[i] == '\'')
                        {
                            // A doubled quote is an escaped quote inside the literal, so scanning
                            // continues past both characters.
                            if (i + 1 < list.Length && list[i + 1] == '\'') { i += 2; continue; }
                            i++;
                            break;
                        }
                        i++;
                    }
                    sb.Append(list, start, i - start);
                }
                else
                {
                    // An unquoted element runs up to the next comma, and SqlInteger must accept
                    // it; spaces before that comma pass through unchanged.
                    int end = list.IndexOf(',', i);
                    if (end < 0) end = list.Length;
                    sb.Append(SqlInteger(list.Substring(i, end - i)));
                    i = end;
                }
                while (i < list.Length && char.IsWhiteSpace(list[i])) i++;
                if (i >= list.Length) return sb.ToString();
                // Anything other than a comma after an element, as in "'a' 'b'", throws
                // FormatException.
                if (list[i] != ',') throw new FormatException();
                sb.Append(',');
                i++;
            }
        }
    }
}
