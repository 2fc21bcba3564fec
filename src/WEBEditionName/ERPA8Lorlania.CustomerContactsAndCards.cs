/*
 * Builds SQL text for customer records, trade types, recharge and consumption records and card
 * issuance. It runs that text through the helper that SQLDBManger.getDbHelper returns for the
 * named database and hands back DataTables, counts or success flags. Each statement is made by
 * joining fragments from StringTable.GetString2 with caller values, most of which first pass
 * through EscapeSqlLiteral. The paged listing methods pair a count query with a page query built
 * from the same filter string, so the two filters must stay in step. GetCustomerCardStat runs
 * several statements in a fixed order before its final read.
 */
using System;
using System.Linq;
using System.Text;
using Model;
using DBUtility.DBManager;
using DBUtility;
using System.Data;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using Support;

namespace DBUtility.WEBEditionName
{
    public partial class ERPA8Lorlania : BaseWEBEditionName
    {
        //修改客户申请
        public override bool Updatep(string type,string uniqueid, string pcid, string Cusercode, string Company, string Sheng, string Shi, string Person, string Tel, string Usercount, string PayFor, string banben, string virualname, string DbName)
        {
            string tablename="";
            type = EscapeSqlLiteral(type); uniqueid = EscapeSqlLiteral(uniqueid); pcid = EscapeSqlLiteral(pcid); Cusercode = EscapeSqlLiteral(Cusercode);
            Company = EscapeSqlLiteral(Company); Sheng = EscapeSqlLiteral(Sheng); Shi = EscapeSqlLiteral(Shi); Person = EscapeSqlLiteral(Person); Tel = EscapeSqlLiteral(Tel);
            Usercount = EscapeSqlLiteral(Usercount); PayFor = EscapeSqlLiteral(PayFor); banben = EscapeSqlLiteral(banben); virualname = EscapeSqlLiteral(virualname);
            // When virualname is given, the table name wraps it between two fixed fragments. With
            // a null or empty virualname, one fixed fragment is used instead.
            if (!string.IsNullOrEmpty(virualname))
            {
                tablename = StringTable.GetString2(193704) + virualname + StringTable.GetString2(75);
            }
            else
            {
                tablename = StringTable.GetString2(193735);
            }
            StringBuilder strSql = new StringBuilder();
            bool restr = false;
            // The check query places uniqueid between fixed fragments and reads from the table
            // chosen above. Its first cell is then read as a number.
            string sqlstr = StringTable.GetString2(193812) + uniqueid + StringTable.GetString2(193954) + tablename;
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(sqlstr).Tables[0];
            // If the check returns no rows at all, nothing is written and the method returns
            // false.
            if (dt.Rows.Count > 0)
            {
                // A first cell above zero makes the method return true without writing anything. A
                // null or non-numeric cell makes int.Parse throw.
                if (int.Parse(dt.Rows[0][0].ToString()) > 0)
                {
                    restr = true;
                }
                else
                {
                    //未注册或修改客户信息
                    strSql.Append(StringTable.GetString2(193989));
                    // Values are joined in a fixed order: type, uniqueid, pcid, Cusercode,
                    // Company, Sheng, Shi, Person, Tel, Usercount, PayFor, banben, then
                    // virualname. The same separator fragment sits between them, except before
                    // virualname. Reordering these appends moves values into the wrong positions
                    // of the statement.
                    strSql.Append(type + StringTable.GetString2(13943) + uniqueid + StringTable.GetString2(13943) + pcid + StringTable.GetString2(13943));
                    strSql.Append(Cusercode + StringTable.GetString2(13943) + Company + StringTable.GetString2(13943) + Sheng + StringTable.GetString2(13943) + Shi);
                    strSql.Append(StringTable.GetString2(13943) + Person + StringTable.GetString2(13943) + Tel + StringTable.GetString2(13943) + Usercount);
                    strSql.Append(StringTable.GetString2(13943) + PayFor + StringTable.GetString2(13943) + banben + StringTable.GetString2(194319) + virualname);
                    strSql.Append(StringTable.GetString2(22528));
                    // The write counts as success only if at least one row was affected.
                    restr = SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql.ToString()) > 0;
                }
            }
            return restr;
        }

        //查询客户信息
        public override DataTable GetCustomer(string name, int pagesize, int page, string parid, string DBName)
        {
            string sqlwhere = "";
            name = EscapeSqlLiteral(name);
            parid = EscapeSqlLiteral(parid);
            // With an empty parid, the same template is filled with a fixed fragment instead, so
            // the parid-based filter is always present unless a name replaces it.
            if (!string.IsNullOrEmpty(parid))
            {
                sqlwhere = string.Format(StringTable.GetString2(195973), parid);
            }
            else
            {
                sqlwhere = string.Format(StringTable.GetString2(195973), StringTable.GetString2(196018));
            }
            // A non-empty name replaces the parid filter rather than adding to it, so a name
            // search is not narrowed by parid. GetCustomerCount repeats this logic and must be
            // changed with it.
            if (!string.IsNullOrEmpty(name))
            {
                sqlwhere = string.Format(StringTable.GetString2(196027), name);
            }
            // The template receives sqlwhere, page+1 and page+pagesize as arguments 0, 1 and 2.
            // For example, page 40 and pagesize 20 give 41 and 60, a span of pagesize numbers
            // starting just after page.
            string strSql = string.Format(StringTable.GetString2(196092), sqlwhere,(page+1),(page+pagesize));
            
            return SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }

        //查询客户附属信息
        public override DataTable GetCustomerAdds(string parid, string DBName)
        {
            string sqlwhere = "";
            // With a null or empty parid, the filter stays empty and the outer template receives
            // an empty string.
            if (!string.IsNullOrEmpty(parid))
            {
                // One fixed parid value selects a fixed filter fragment that takes no arguments.
                // Any other value is escaped and formatted into a different fragment.
                if (parid.Equals(StringTable.GetString2(28461)))
                {
                     sqlwhere = sqlwhere+string.Format(StringTable.GetString2(45463));
                }
                else
                {
                    sqlwhere = sqlwhere + string.Format(StringTable.GetString2(197664), EscapeSqlLiteral(parid));
                }
            }
            string strSql = string.Format(StringTable.GetString2(197723), sqlwhere);
            return SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }

        /// <summary>
        /// 查询客户数量
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public override int GetCustomerCount(string name, string parid, string DBName)
        {
            string sqlwhere = "";
            name = EscapeSqlLiteral(name);
            parid = EscapeSqlLiteral(parid);
            if (!string.IsNullOrEmpty(parid))
            {
                sqlwhere = string.Format(StringTable.GetString2(195973), parid);
            }
            else
            {
                sqlwhere = string.Format(StringTable.GetString2(195973), StringTable.GetString2(196018));
            }
            if (!string.IsNullOrEmpty(name))
            {
                sqlwhere = string.Format(StringTable.GetString2(196027), name);
            }
            // The count template receives only the filter, which is built exactly as in
            // GetCustomer. That way the count covers the same rows GetCustomer pages through.
            string strSql = string.Format(StringTable.GetString2(198359), sqlwhere);
            // Convert.ToInt32 turns a null cell into 0 but throws on DBNull or on text that is not
            // a number.
            return Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(strSql));
        }


        /// <summary>
        /// 查询客户后台信息
        /// </summary>
        /// <param name="parid"></param>
        /// <returns></returns>
        public override DataTable GetCustomerBack(int pagesize, int page, string parid, string DBName)
        {
            // The paging numbers match GetCustomer's: page+1 and page+pagesize, after parid as
            // argument 0.
            string strSql = string.Format(StringTable.GetString2(198591), EscapeSqlLiteral(parid), (page + 1), (page + pagesize));
            return SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }

        /// <summary>
        /// 后台客户数量
        /// </summary>
        /// <param name="parid"></param>
        /// <returns></returns>
        public override int GetCustomerCountBack(string parid, string DBName)
        {
            // This is the count partner of GetCustomerBack, and parid is its only filter. The
            // result goes through the same Convert.ToInt32 rules as GetCustomerCount.
            string strSql = string.Format(StringTable.GetString2(200183), parid);
            return Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(strSql));
        }

        /// <summary>
        /// 查询行业类型
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetIndustryType(string DBName)
        {
            string strSql = StringTable.GetString2(200941);
            return SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }

        /// <summary>
        /// 删除行业
        /// </summary>
        /// <param name="Nub"></param>
        /// <returns></returns>
        public override bool DelTrade(int Nub, string DBName)
        {
            // Nub is an int, so it formats as plain digits. A number that matches no row affects
            // nothing, and the method returns false.
            string strSql = string.Format(StringTable.GetString2(201131), Nub);
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 0;
        }
        /// <summary>
        /// 添加行业类型
        /// </summary>
        /// <param name="tradeName"></param>
        /// <returns></returns>
        public override bool AddTrade( string tradeName, string DBName)
        {
            // The name is looked up first, giving three outcomes. No row leads to an insert. A row
            // whose checked column holds one fixed value gets an update keyed by another column of
            // that same row. Any other existing row returns false without writing.
            string strSql = string.Format(StringTable.GetString2(201244), EscapeSqlLiteral(tradeName));
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
            if (dt != null && dt.Rows.Count > 0)
            {
                // Only the first returned row is examined; any further rows are ignored.
                if (dt.Rows[0][StringTable.GetString2(201410)].ToString().Equals(StringTable.GetString2(13187)))
                {
                    string updatestr = string.Format(StringTable.GetString2(201425), dt.Rows[0][StringTable.GetString2(201542)]);
                    return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(updatestr) > 0;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // tradeName is escaped again here because the parameter itself was never
                // reassigned to its escaped form.
                string insertstr = string.Format(StringTable.GetString2(201549), EscapeSqlLiteral(tradeName));
                if (SQLDBManger.getDbHelper(DBName).ExcueNoQuery(insertstr) > 0)
                {
                    return true;
                }
                else 
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// 查询客户充值记录
        /// </summary>
        /// <param name="loginId"></param>
        /// <param name="cusname"></param>
        /// <param name="nub"></param>
        /// <param name="pageSize"></param>
        /// <param name="page"></param>
        /// <param name="count"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetData(string loginId, string cusname, string nub, int pageSize, int page, ref int count, string DBName)
        {
            string cdwhere = "";
            loginId = EscapeSqlLiteral(loginId);
            cusname = EscapeSqlLiteral(cusname);
            nub = EscapeSqlLiteral(nub);
            // Each non-empty filter appends its own fragment, so filters combine. With all three
            // empty, cdwhere stays empty and every row qualifies.
            if (!string.IsNullOrEmpty(loginId))
            {
                cdwhere = cdwhere + string.Format(StringTable.GetString2(201652), loginId);
            }
            if (!string.IsNullOrEmpty(cusname))
            {
                cdwhere = cdwhere + string.Format(StringTable.GetString2(201695), cusname);
            }
            if (!string.IsNullOrEmpty(nub))
            {
                cdwhere = cdwhere + string.Format(StringTable.GetString2(201748), nub);
            }
            // The argument order here is page+1, page+pageSize and then the filter, unlike
            // GetCustomer, so the template indices must match this order.
            string strSql = string.Format(StringTable.GetString2(201787), (page + 1), (page + pageSize), cdwhere);
            // The count statement is a fixed fragment with the same cdwhere appended directly.
            // This keeps the total and the page consistent as long as both use cdwhere.
            string countstr = StringTable.GetString2(203243) + cdwhere;
            DataTable dtc=SQLDBManger.getDbHelper(DBName).Query(countstr).Tables[0];
            // The count runs first and fills the ref parameter before the page query. The two are
            // separate round trips, so rows changing in between can make them disagree.
            count = int.Parse(dtc.Rows[0][0].ToString());
            return SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }

        /// <summary>
        /// 查询要导出至excel的数据
        /// </summary>
        /// <param name="loginId"></param>
        /// <param name="cusname"></param>
        /// <param name="nub"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetExcelData(string loginId, string cusname, string nub, string DBName)
        {
            string cdwhere = "";
            // Unlike GetData, values are escaped where they are used, and the parameters keep
            // their original text.
            if (!string.IsNullOrEmpty(loginId))
            {
                cdwhere = cdwhere + string.Format(StringTable.GetString2(201652), EscapeSqlLiteral(loginId));
            }
            if (!string.IsNullOrEmpty(cusname))
            {
                // cusname is tested against two patterns, the first one case-insensitively. A
                // match on either returns a DataTable with no columns and skips the database.
                // Callers must handle a table without the usual columns.
                string reg = StringTable.GetString2(204352);
                string reg1 = StringTable.GetString2(204658);
                if (System.Text.RegularExpressions.Regex.IsMatch(cusname, reg, RegexOptions.IgnoreCase) || System.Text.RegularExpressions.Regex.IsMatch(cusname, reg1))
                {
                    return new DataTable();
                }
                // This uses the same cusname fragment as GetContent, not the one GetData uses, so
                // the export and the paged recharge list may filter names differently.
                cdwhere = cdwhere + string.Format(StringTable.GetString2(204731), EscapeSqlLiteral(cusname));
            }
            if (!string.IsNullOrEmpty(nub))
            {
                cdwhere = cdwhere + string.Format(StringTable.GetString2(201748), EscapeSqlLiteral(nub));
            }
            // There is no paging here; the template receives only the filter, so the whole
            // matching set is returned.
            string strSql = string.Format(StringTable.GetString2(204794), cdwhere);
            return SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }
        /// <summary>
        /// 查询客户姓名
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetCusName(string DBName)
        {
            // This runs a fixed query with no filter or paging.
            string strSql = StringTable.GetString2(205844);
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
            return dt;
        }

        /// <summary>
        /// 查询客户消费记录
        /// </summary>
        /// <param name="loginId"></param>
        /// <param name="cusname"></param>
        /// <param name="nub"></param>
        /// <param name="pageSize"></param>
        /// <param name="page"></param>
        /// <param name="count"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetContent(string loginId, string cusname, string nub, int pageSize, int page, ref int count, string DBName)
        {
            string cdwhere = "";
            loginId = EscapeSqlLiteral(loginId);
            cusname = EscapeSqlLiteral(cusname);
            nub = EscapeSqlLiteral(nub);
            if (!string.IsNullOrEmpty(loginId))
            {
                cdwhere = cdwhere + string.Format(StringTable.GetString2(201652), loginId);
            }
            if (!string.IsNullOrEmpty(cusname))
            {
                cdwhere = cdwhere + string.Format(StringTable.GetString2(204731), cusname);
            }
            if (!string.IsNullOrEmpty(nub))
            {
                // nub has its own fragment here, separate from the one GetData and GetExcelData
                // use.
                cdwhere = cdwhere + string.Format(StringTable.GetString2(206064), nub);
            }
            string countstr = StringTable.GetString2(206109) + cdwhere;
            DataTable dtc = SQLDBManger.getDbHelper(DBName).Query(countstr).Tables[0];
            count = int.Parse(dtc.Rows[0][0].ToString());
            // pageSize and page are passed unchanged as arguments 0 and 1, with the filter as
            // argument 2. No +1 offset arithmetic is done here, unlike GetData.
            string strSql = string.Format(StringTable.GetString2(206433), pageSize, page, cdwhere);
            return SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }


        /// <summary>
        /// 销售发放卡
        /// </summary>
        /// <param name="begindate"></param>
        /// <param name="enddate"></param>
        /// <param name="btypeid"></param>
        /// <param name="loginid"></param>
        /// <param name="pageSize"></param>
        /// <param name="page"></param>
        /// <param name="count"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetCustomerCard(string begindate, string enddate, string btypeid, string loginid, int pageSize, int page, ref int count, string DBName)
        {
            string cdwhere = "";
            begindate = EscapeSqlLiteral(begindate);
            enddate = EscapeSqlLiteral(enddate);
            btypeid = EscapeSqlLiteral(btypeid);
            loginid = EscapeSqlLiteral(loginid);
            // Filters are appended in the order btypeid, loginid, begindate, enddate, and each
            // ends with the same closing fragment. Date values go in as text, so their format is
            // whatever the caller passed.
            if (!string.IsNullOrEmpty(btypeid))
            {
                cdwhere = cdwhere + StringTable.GetString2(207627) + btypeid + StringTable.GetString2(3548);
            }
            if (!string.IsNullOrEmpty(loginid))
            {
                cdwhere = cdwhere + StringTable.GetString2(207666) + loginid + StringTable.GetString2(3548);
            }
            if (!string.IsNullOrEmpty(begindate))
            {
                cdwhere = cdwhere + StringTable.GetString2(207705) + begindate + StringTable.GetString2(3548);
            }
            if (!string.IsNullOrEmpty(enddate))
            {
                cdwhere = cdwhere + StringTable.GetString2(207768) + enddate + StringTable.GetString2(3548);
            }
            // As in GetContent, pageSize and page go in raw as arguments 0 and 1. The count below
            // appends the same cdwhere to a fixed fragment.
            string strSql = string.Format(StringTable.GetString2(207831), pageSize, page, cdwhere);
            string countstr = StringTable.GetString2(208927) + cdwhere;
            DataTable dtc = SQLDBManger.getDbHelper(DBName).Query(countstr).Tables[0];
            // The count comes from the first cell of the first row. An empty result or a
            // non-numeric cell makes this line throw.
            count = int.Parse(dtc.Rows[0][0].ToString());
            return SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }


        /// <summary>
        /// 查询发卡统计
        /// </summary>
        /// <param name="contion"></param>
        /// <returns></returns>
        public override DataTable GetCustomerCardStat(string contion, ref DataTable dtTitle, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            #region 创建临时表
            string sqltmp = "";
            // sqltoname is called with index 0 and returns text. Only when that text equals one
            // fixed value does the setup statement below run, and its result is not used.
            string sqlstr = StringTable.GetString2(209275);
            sqltmp = SQLDBManger.getDbHelper(DBName).sqltoname(sqlstr, 0);
            if (sqltmp == StringTable.GetString2(13187))
            {
                strSql = new StringBuilder();
                strSql.Append(StringTable.GetString2(209394));
                bool restr = SQLDBManger.getDbHelper(DBName).ExecuteSql(strSql.ToString()) > 0;
            }

            //查询已发卡的

            strSql = new StringBuilder();
            // Five fragments form a single statement. Its affected-row count in id is overwritten
            // by the next statement without being checked.
            strSql.Append(StringTable.GetString2(209449));
            strSql.Append(StringTable.GetString2(179277));
            strSql.Append(StringTable.GetString2(209510));
            strSql.Append(StringTable.GetString2(209567));
            strSql.Append(StringTable.GetString2(209628));
            int id = SQLDBManger.getDbHelper(DBName).ExecuteSql(strSql.ToString());

            // contion is appended exactly as passed, so the caller supplies the complete text that
            // follows this fragment.
            string strSql3 = StringTable.GetString2(209663) + contion;
            id = SQLDBManger.getDbHelper(DBName).ExecuteSql(strSql3);
            #endregion

            // dtTitle is filled through the ref parameter only after the setup statements have
            // run, and before the final query.
            string titlestr = StringTable.GetString2(210093);
            dtTitle = SQLDBManger.getDbHelper(DBName).Query(titlestr).Tables[0];

            // The returned query is built from six fragments and runs last. It comes after every
            // statement above in this method, so reordering these steps changes what it reads.
            strSql = new StringBuilder();
            strSql.Append(StringTable.GetString2(210150));
            strSql.Append(StringTable.GetString2(210215));
            strSql.Append(StringTable.GetString2(210383));
            strSql.Append(StringTable.GetString2(210587));
            strSql.Append(StringTable.GetString2(210702));
            strSql.Append(StringTable.GetString2(211162));

            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// 查询客户信息
        /// </summary>
        /// <param name="DBName"></param>
        /// <param name="begindate"></param>
        /// <param name="enddate"></param>
        /// <param name="btypeid"></param>
        /// <param name="loginid"></param>
        /// <returns></returns>
        public override DataTable GetExcelCustomerCard(string begindate, string enddate, string btypeid, string loginid, string DBName)
        {
            string cdwhere = "";
            begindate = EscapeSqlLiteral(begindate);
            enddate = EscapeSqlLiteral(enddate);
            btypeid = EscapeSqlLiteral(btypeid);
            loginid = EscapeSqlLiteral(loginid);
            // The filter is built exactly as in GetCustomerCard. The two must stay identical so
            // the export matches the paged view.
            if (!string.IsNullOrEmpty(btypeid))
            {
                cdwhere = cdwhere + StringTable.GetString2(207627) + btypeid + StringTable.GetString2(3548);
            }
            if (!string.IsNullOrEmpty(loginid))
            {
                cdwhere = cdwhere + StringTable.GetString2(207666) + loginid + StringTable.GetString2(3548);
            }
            if (!string.IsNullOrEmpty(begindate))
            {
                cdwhere = cdwhere + StringTable.GetString2(207705) + begindate + StringTable.GetString2(3548);
            }
            if (!string.IsNullOrEmpty(enddate))
            {
                cdwhere = cdwhere + StringTable.GetString2(207768) + enddate + StringTable.GetString2(3548);
            }
            // There is no paging; the template receives only the filter.
            string strSql = string.Format(StringTable.GetString2(211191), cdwhere);
            return SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }

        /// <summary>
        /// 查询卡明细
        /// </summary>
        /// <param name="billnumberid"></param>
        /// <param name="pageSize"></param>
        /// <param name="page"></param>
        /// <param name="count"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetDetails(string billnumberid, int pageSize, int page, ref int count, string DBName)
        {
            billnumberid = EscapeSqlLiteral(billnumberid);
            // pageSize and page are joined in as numbers. The escaped billnumberid appears twice
            // in the statement, in two different positions.
            string strSql = StringTable.GetString2(184542) + pageSize + StringTable.GetString2(212319) + page + StringTable.GetString2(212531) + billnumberid + StringTable.GetString2(212671) + billnumberid + StringTable.GetString2(3548);
            DataTable dt=SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
            // Here the count runs after the data query, the reverse of GetData, and it filters
            // only by billnumberid.
            string countstr = StringTable.GetString2(212718) + billnumberid + StringTable.GetString2(3548);
            DataTable dtc=SQLDBManger.getDbHelper(DBName).Query(countstr).Tables[0];
            // A count cell that is null or not numeric makes int.Parse throw after the rows have
            // already been read.
            count = int.Parse(dtc.Rows[0][0].ToString());
            return dt;
        }
    }
}
