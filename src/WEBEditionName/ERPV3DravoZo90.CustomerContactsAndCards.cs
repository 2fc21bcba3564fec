/*
 * Reads and writes customer, contact-card and industry-type records for one database, chosen per
 * call by the DbName/DBName argument through DBManager.SQLDBManger.getDbHelper. Each method builds
 * a SQL string from its arguments, passing text values through EscapeSqlText, and runs it through
 * that helper. Paged list methods fill a ref count with a separate COUNT query before or after
 * fetching the page. Most paged queries treat page as a row offset rather than a page number.
 * GetCustomerCardStat is the only method with several dependent steps: it builds temporary tables
 * in sequence and reads the last one.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using Model;
using System.Text.RegularExpressions;
namespace DBUtility.WEBEditionName
{
   public partial class ERPV3DravoZo90 : BaseWEBEditionName
    {
       /// <summary>
       /// Registers a login record unless one already matches, and returns true when a match exists
       /// or the insert affects at least one row.
       /// </summary>
       public override bool Updatep(string type, string uniqueid, string pcid, string Cusercode, string Company, string Sheng, string Shi, string Person, string Tel, string Usercount, string PayFor, string banben, string virualname, string DbName)
       {

            // The URL searched for depends on virualname: with a value it carries that name and
            // state=9, otherwise a fixed logcode is used.
            string redirecturl="";
            if (!string.IsNullOrEmpty(virualname))
            {
                redirecturl = "Lorlania.aspx?logcode=" + virualname + "&state=9";
            }
            else
            {
                redirecturl = "Lorlania.aspx?logcode=9001";
            }
            StringBuilder strSql = new StringBuilder();
            bool flag= false;

            string sqlchek = @"select count(*) from Y_OAlogin where OA_Item=2 and OA_Type='" + EscapeSqlText(uniqueid) + "' and  OA_url='" + EscapeSqlText(redirecturl);

            System.Data.DataTable ldt = DBManager.SQLDBManger.getDbHelper(DbName).Query(sqlchek).Tables[0];
            // If the count query yields no row, flag stays false and nothing is inserted.
            if (ldt.Rows.Count > 0)
            {
                int ledi = int.Parse(ldt.Rows[0][0].ToString());
                if (ledi > 0)
                {
                    flag = true;
                }
                else
                {

                    // Rows written here always get OA_Item=2, the same value the existence check
                    // filters on.
                    strSql.Append("insert into Y_OAlogin(OA_Item,OA_Type,OA_pcid,OA_erpCode,OA_erpComname,OA_ProvinceID,OA_CityID,OA_Lakename,OA_Telephone,OA_Usercount,OA_PayDate,OA_Edition,OA_url)values(2,'" + EscapeSqlText(type) + "','" + EscapeSqlText(uniqueid) + "','" + EscapeSqlText(pcid) + "','" + EscapeSqlText(Cusercode) + "','" + EscapeSqlText(Company) + "','" + EscapeSqlText(Sheng) + "','" + EscapeSqlText(Shi) + "','" + EscapeSqlText(Person) + "','" + EscapeSqlText(Tel) + "','" + EscapeSqlText(Usercount) + "','" + EscapeSqlText(PayFor) + "','" + EscapeSqlText(banben) + "','" + EscapeSqlText(virualname) + "')");
                    flag = (DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql.ToString()) > 0) ? true : false;
                }
            }
               
            return flag;
        }


        /// <summary>
        /// 获取所有客户信息
        /// </summary>
        /// <param name="name">客户名称</param>

        /// <param name="pagesize">每页数量</param>
        /// <param name="page">页数</param>
        public override DataTable GetCustomer(string name, int pagesize, int page, string parid, string DBName)
        {
            // With no parid the filter defaults to Y_ID '10'.
            string sqlq = "";
            if (!string.IsNullOrEmpty(parid))
            {
                sqlq = string.Format(" and  Y_BillKind.Y_ID='{0}'", EscapeSqlText(parid));
            }
            else
            {
                sqlq = string.Format(" and  Y_BillKind.Y_ID='{0}'", "10");
            }
            if (!string.IsNullOrEmpty(name))
            {
                // A non-empty name replaces the Y_ID filter rather than adding to it, so only the
                // name match applies then.
                sqlq = string.Format(" and (  Y_BillKind.Y_CusName like'%{0}%')", EscapeSqlText(name));
            }
            // page is a row offset: ROW_NUMBER is numbered by descending Y_ID and rows page+1
            // through page+pagesize are kept, e.g. page=20, pagesize=10 returns rows 21–30.
            string sql = string.Format(@"select * from (SELECT ROW_NUMBER() OVER(ORDER BY Y_BillKind.Y_ID DESC)AS  Row,Y_BillKind.*
                                            FROM Y_BillKind WITH (NOLOCK) where 1=1 {0}) as n  WHERE n.Row between {1} and {2}", sqlq, page + 1, page + pagesize);
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        public override DataTable GetCustomerAdds(string parid, string DBName)
        {
            string sqlq = "";
            if (!string.IsNullOrEmpty(parid))
            {
                // The value "10" is matched as a prefix with LIKE '10%', so ids such as 101 or
                // 1002 also match; any other parid must match exactly.
                if (parid == "10")
                {
                    sqlq = string.Concat(sqlq, string.Format(" and Y_BillKind.Y_ID like '10%'"));
                }
                else
                {
                    sqlq = string.Concat(sqlq, string.Format(" and Y_BillKind.Y_ID='{0}'", EscapeSqlText(parid)));
                }
            }
            string sql = string.Format(@"
  SELECT Y_BillKind.Y_ID,               --种类编号
                  Y_BillKind.Y_CusName,                 --客户名称
                  Y_BillKind.Y_ADD,                     --客户地址
                  Y_BillKind.Y_Office,                  --职务
                  Y_BillKind.Y_Industry,                --行业
                  Y_BillKind.Y_TaxNumber,               --税号
                  Y_BillKind.Y_Bank,                    --开户银行
                  Y_BillKind.Y_Account,                 --银行账户
                  Y_BillKind.Y_PAY,                     --付款方式
                  Y_BillKind.Y_Prec,                    --折扣
                  Y_BillKind.Y_Bankcode,                --银行账户
                  Y_BillKind.Y_Employee,                --员工数量
                  Y_BillKind.Y_Sex,                     --性别
                  Y_BillKind.Y_JobsTitle,               --头衔
                  Y_BillKind.Y_PersonCall,              --办公电话
                  Y_BillKind.Y_PhoneNumber,             --手机号
                  Y_BillKind.Y_OfficeEmail,             --企业邮箱
                  Y_BillKind.Y_YHEmail,                 --个人邮箱
                  Y_BillKind.Y_InvoiceAddress,          --发票邮寄地址
                  Y_BillKind.Y_InvoicePhone,            --发票收件人电话
                  Y_BillKind.Y_Status,                  --状态
                  Y_BillKind.Y_BType,                   --客户类型
                  Y_BillKind.Y_AddUser,
                  Y_BillKind.Y_Date,
                  Y_BillKind.Y_PQ,
                  Y_BillKind.Y_GoodsCode,
                  Y_BillKind.Y_FapiaoNukber,
                  Y_BillKind.Y_PersonCallEmail,
                  Y_BillKind.Y_SGName,
                  Y_BillKind.Y_HBID,
                  Y_BillKind.Y_CompanyPhone,
                  Y_BillKind.Y_CompanyFax
  FROM Y_BillKind WITH (NOLOCK) {0}", sqlq);
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }


        /// <summary>
        /// 获取所有客户信息条数
        /// </summary>
        /// <param name="name">客户名称</param>

        public override int GetCustomerCount(string name, string parid, string DBName)
        {
            // Builds the same filter as GetCustomer, including the '10' default and the name
            // filter replacing the id filter, so the count matches that method's rows.
            string sqlq = "";
            if (!string.IsNullOrEmpty(parid))
            {
                sqlq = string.Format(" and  Y_BillKind.Y_ID='{0}'", EscapeSqlText(parid));
            }
            else
            {
                sqlq = string.Format(" and  Y_BillKind.Y_ID='{0}'", "10");
            }
            if (!string.IsNullOrEmpty(name))
            {
                sqlq = string.Format(" and (  Y_BillKind.Y_CusName like'%{0}%')", EscapeSqlText(name));
            }
            string sql = string.Format(@"SELECT count(*)
                                FROM Y_BillKind WITH (NOLOCK) where 1=1 {0}", sqlq);
            // GetFirstCell returns the single COUNT(*) value, converted to int.
            return Convert.ToInt32(DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(sql));
        }


        /// <summary>
        /// 获取客户编码生成器(变种方法)
        /// </summary>
        /// <param name="pagesize">每页数量</param>
        /// <param name="page">页数</param>
        public override DataTable GetCustomerBack(int pagesize, int page, string parid, string DBName)
        {
            // Pages Y_WLUName rows whose WLUNameList equals parid, newest WLUNameIndex first,
            // using the same offset rule as GetCustomer (rows page+1 to page+pagesize).
            string sql = string.Format(@"select WLUNameIndex,WLUNameList,WLUName from (SELECT ROW_NUMBER() OVER(ORDER BY WLUNameIndex DESC)AS   Row,WLUNameIndex,WLUNameList,WLUName 
                                            from Y_WLUName WITH (NOLOCK) where  WLUNameList='{0}') as n  WHERE n.Row between {1} and {2} ", EscapeSqlText(parid), page + 1, page + pagesize);
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// 获取客户编码生成器(变种方法)
        /// </summary>
        public override int GetCustomerCountBack(string parid, string DBName)
        {
            // Turns a comma-separated list into a quoted IN list: each item is trimmed of spaces
            // and single quotes, escaped and re-quoted, e.g. "1, '2'" becomes '1','2'. A null
            // parid becomes one empty-string item.
            string inList = string.Join(",", (parid ?? string.Empty).Split(',')
                .Select(p => "'" + EscapeSqlText(p.Trim().Trim('\'')) + "'"));
            string sql = string.Format(@" select count(1) as num from Y_WLUName WITH (NOLOCK) where WLUNameList in({0})", inList);
            return Convert.ToInt32(DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(sql));
        }
        /// <summary>
        /// 获取客户编码行业类型
        /// </summary>
        public override DataTable GetIndustryType(string DBName)
        {
            // Returns every row, including rows whose Isdel flag is 1.
            string sql = "select  * from Y_WLUNameList";
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// 删除客户编码行业类型
        /// </summary>
        public override bool DelTrade(int Nub, string DBName)
        {
            // Removes the row outright rather than setting Isdel; Nub is an int, so it is
            // formatted into the SQL unquoted. Returns true only when at least one row was
            // deleted.
            string sql = string.Format("delete from Y_WLUNameList where WLUNameListIndex={0}", Nub);
            return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0 ? true : false;
        }
        /// <summary>
        /// 增加客户编码行业类型
        /// </summary>
        public override bool AddTrade(string tradeName, string DBName)
        {
            string sql = string.Format("select *  from Y_WLUNameList  where WLUNameListName='{0}'", EscapeSqlText(tradeName));
            DataTable dt = DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            // Only the first row with this name is inspected.
            if (dt != null && dt.Rows.Count > 0)
            {
                // A name whose row is flagged Isdel=1 is revived by clearing the flag instead of
                // inserting a second row.
                if (dt.Rows[0]["Isdel"].ToString() == "1")
                {
                    string sql3 = string.Format("update Y_WLUNameList set Isdel=0  where WLUNameListIndex={0}", dt.Rows[0]["WLUNameListIndex"]);
                    return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql3) > 0 ? true : false;
                }
                else
                {

                    // An existing row that is not flagged deleted counts as a duplicate, so
                    // nothing is written and false is returned.
                    return false;
                }

            }
            // A new name is stored with Isdel=0 and paixu=0.
            string sql2 = string.Format("insert into Y_WLUNameList(WLUNameListName,Isdel,paixu)values('{0}',0,0)", EscapeSqlText(tradeName));
            if (DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql2) > 0)
            {
                return true;
            }
            return false;

        }
        /// <summary>
        /// 获取已流失客户数据
        /// </summary>
        /// <param name="loginId">账户ID</param>
        /// <param name="cusname">客户名称</param>
        /// <param name="nub">客户编号</param>
        /// <param name="pageSize">每页信息数量</param>
        /// <param name="page">页码</param>
        public override DataTable GetData(string loginId, string cusname, string nub, int pageSize, int page, ref int count, string DBName)
        {
            // Each filter fragment begins with "and", so the fragments can be appended after the
            // fixed WHERE conditions in both queries below.
            string sqlq = "";
            if (!string.IsNullOrEmpty(loginId))
            {
                sqlq = string.Concat(sqlq, string.Format("and Y_WLUName.AddUser='{0}'", EscapeSqlText(loginId)));
            }
            if (!string.IsNullOrEmpty(cusname))
            {
                sqlq = string.Concat(sqlq, string.Format("and WLUName like '%{0}%' ", EscapeSqlText(cusname)));
            }
            if (!string.IsNullOrEmpty(nub))
            {
                sqlq = string.Concat(sqlq, string.Format("and WLUNumber='{0}' ", EscapeSqlText(nub)));
            }
            // The filters ({2}) are applied inside the paging subquery and again to the outer
            // select; the page selects rows page+1 to page+pageSize of WLUNameList=1, isdel=1 rows
            // ordered by descending WLUNameIndex.
            string sql = string.Format(@"select *
                                            from Y_WLUName where WLUNameIndex in
                                                        (select WLUNameIndex
                                                            from (SELECT ROW_NUMBER() OVER(ORDER BY WLUNameIndex DESC)AS  Row,WLUNameIndex
                                                                            from Y_WLUName where WLUNameList=1 and isdel=1 {2}) as n 
                                                                    where n.Row between {0} and {1}) {2}", page + 1, page + pageSize, sqlq);

            // The total is read first and written to count, using the same base conditions and
            // filters as the page query.
            string sqlB = string.Concat("select count(*) from Y_WLUName where WLUNameList=1 and isdel=1", sqlq);
            DataTable dtb = DBManager.SQLDBManger.getDbHelper(DBName).Query(sqlB).Tables[0];
            count = int.Parse(dtb.Rows[0][0].ToString());

            return DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];

        }


        /// <summary>
        /// 获取已流失客户数据(EXCEL)
        /// </summary>
        /// <param name="loginId">账户ID</param>
        /// <param name="cusname">客户名称</param>
        /// <param name="nub">客户编号</param>
        public override DataTable GetExcelData(string loginId, string cusname, string nub, string DBName)
        {
            string sqlq = "";
            if (!string.IsNullOrEmpty(loginId))
            {
                sqlq = string.Concat(sqlq, string.Format("and Y_WLUName.AddUser='{0}'", EscapeSqlText(loginId)));
            }
            if (!string.IsNullOrEmpty(cusname))
            {
                //增加如果是只出现 "SP"  返回求出拦截
                string sp = @"\SP";
                string sp1 = @"\sp";
                if (Regex.IsMatch(cusname, sp, RegexOptions.IgnoreCase) || Regex.IsMatch(cusname, sp1))
                    return new DataTable();
                sqlq = string.Concat(sqlq, string.Format("and Y_WLUName.WLUName like '%{0}%' ", EscapeSqlText(cusname)));
            }
            if (!string.IsNullOrEmpty(nub))
            {
                sqlq = string.Concat(sqlq, string.Format("and WLUNumber='{0}' ", EscapeSqlText(nub)));
            }
            // Same rows as GetData but unpaged, for export.
            string sql = string.Format(@"select * from Y_WLUName where WLUNameList=1 and isdel=1 {0}", sqlq);
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];

        }


        /// <summary>
        /// 获取客户名称
        /// </summary>
        public override DataTable GetCusName(string DBName)
        {
            // Returns the name column of every Y_BillKind row with no filter.
            string sql = "select Y_CusName from Y_BillKind";
            DataTable dt = DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            return dt;

        }
        /// <summary>
        /// 获取客户备注信息
        /// </summary>
        public override DataTable GetContent(string loginId, string cusname, string nub, int pageSize, int page, ref int count, string DBName)
        {
            // The filters use the same "and"-prefixed fragment pattern as GetData, here qualified
            // with Y_WLUName.
            string sqll = "";
            if (!string.IsNullOrEmpty(loginId))
            {
                sqll = string.Concat(sqll, string.Format("and Y_WLUName.AddUser='{0}'", EscapeSqlText(loginId)));
            }
            if (!string.IsNullOrEmpty(cusname))
            {
                sqll = string.Concat(sqll, string.Format("and Y_WLUName.WLUName like '%{0}%' ", EscapeSqlText(cusname)));
            }
            if (!string.IsNullOrEmpty(nub))
            {
                sqll = string.Concat(sqll, string.Format("and Y_WLUName.WLUNumber ='{0}' ", EscapeSqlText(nub)));
            }
            // Only customers with WLUNameList=1 and isdel=0 are counted, joined to their latest
            // Y_WLUBz note; the WHERE test on Y_WLUBz.WLUBZ_Time excludes customers with no note
            // at all.
            string sq = string.Concat(@"Select Count(*) from Y_WLUName left join Y_WLUBz
  on Y_WLUName.WLUNumber = Y_WLUBz.WLUNumber where Y_WLUBz.WLUBZ_Time=(select Max(WLUBZ_Time)
   from Y_WLUBz where Y_WLUBz.WLUNumber = Y_WLUName.WLUNumber) and Y_WLUName.WLUNameList=1 and Y_WLUName.isdel=0", sqll);
            DataTable dtB = DBManager.SQLDBManger.getDbHelper(DBName).Query(sq).Tables[0];
            count = int.Parse(dtB.Rows[0][0].ToString());
            // Pages by exclusion: takes pageSize rows whose WLUNameIndex is not among the first
            // page rows of the same filtered set, so page acts as the number of rows to skip, e.g.
            // page=20, pageSize=10 gives the next 10. Neither query has an ORDER BY.
            string sql = string.Format(@"select Top {0} * from Y_WLUName left join Y_WLUBz
    on Y_WLUName.WLUNumber = Y_WLUBz.WLUNumber where Y_WLUBz.WLUBZ_Time=(select Max(WLUBZ_Time)
    from Y_WLUBz where Y_WLUBz.WLUNumber = Y_WLUName.WLUNumber) and Y_WLUName.WLUNameList=1 and Y_WLUName.isdel=0 {2} 
    and Y_WLUName.WLUNameIndex not in(select   Top {1}   Y_WLUName.WLUNameIndex from Y_WLUName left join Y_WLUBz 
     on Y_WLUName.WLUNumber = Y_WLUBz.WLUNumber where Y_WLUBz.WLUBZ_Time=(select Max(WLUBZ_Time)
           from Y_WLUBz where Y_WLUBz.WLUNumber = Y_WLUName.WLUNumber) and Y_WLUName.WLUNameList=1 and Y_WLUName.isdel=0 {2})                  
", pageSize, page, sqll);
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];

        }

        /// <summary>
        /// 获取客户密保查询
        /// </summary>
        public override DataTable GetCustomerCard(string begindate, string enddate, string btypeid, string loginid, int pageSize, int page, ref int count, string DBName)
        {
            // Filters are optional and combine with AND; a null or empty argument adds no
            // condition.
            string sqlq = "";
            if (!string.IsNullOrEmpty(btypeid))
            {
                sqlq = string.Concat(sqlq, " and Y_BillKindBZ.BillNumberID='", EscapeSqlText(btypeid), "'");
            }
            if (!string.IsNullOrEmpty(loginid))
            {
                sqlq = string.Concat(sqlq, " and Y_BillKindBZ.AddUserID='", EscapeSqlText(loginid), "'");
            }
            if (!string.IsNullOrEmpty(begindate))
            {
                // Style 23 renders RQ as yyyy-mm-dd, so the dates are compared as strings and must
                // use that format; the end date includes the whole day.
                sqlq = string.Concat(sqlq, " and CONVERT(varchar(20),RQ,23)>='", EscapeSqlText(begindate), "'");
            }
            if (!string.IsNullOrEmpty(enddate))
            {
                sqlq = string.Concat(sqlq, " and CONVERT(varchar(20),RQ,23)<='", EscapeSqlText(enddate), "'");
            }
            // Argument {0} receives pageSize and {1} receives page as the rownum bounds, with rows
            // numbered by descending RQ. ContactPhone comes from one Y_BillKindChange row of the
            // same bill whose Cs_Data day is before RQ.
            string sql = string.Format(@"select * from (select row_number() over( Order by Y_BillKindBZ.RQ desc ) as rownum,Y_BillKindBZ.*,Y_BillKind.Y_CusName,(Select  Top 1 bkcsk.ContactPhone From  Y_BillKindChange as bkcsk Where Y_BillKindBZ.BillNumberID =bkcsk.BillNumberID  And Y_BillKindBZ.RQ > convert(varchar(10),bkcsk.Cs_Data,120) ) As ContactPhone from Y_BillKindBZ left join Y_BillKind on Y_BillKindBZ.BillNumberID=Y_BillKind.Y_ID where 1=1 {2})t where  rownum between {0} and {1}", pageSize, page, sqlq);
            // The count uses the same join and filters as the page query, without the bounds.
            string sqlB = string.Concat(@"SELECT COUNT(*) FROM Y_BillKindBZ left join Y_BillKind on Y_BillKindBZ.BillNumberID=Y_BillKind.Y_ID where 1=1", sqlq);
            DataTable dtB = DBManager.SQLDBManger.getDbHelper(DBName).Query(sqlB).Tables[0];
            count = int.Parse(dtB.Rows[0][0].ToString());
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// Builds a sequence of temporary tables and returns the latest change row for each bill;
        /// dtTitle is filled on the way. Each step depends on the tables created by the steps
        /// before it.
        /// </summary>
        public override DataTable GetCustomerCardStat(string contion, ref DataTable dtTitle, string DBName)
        {
            StringBuilder strSQL = new StringBuilder();
            string ColumnName = "";
            // Probes #sqlToName through OBJECTPROPERTY; when the helper returns "1" the table is
            // dropped so the following SELECT INTO can create it again.
            string strsql = @"select OBJECTPROPERTY( object_id(N'#sqlToName'), N'TableHasIdentity')";
            ColumnName = DBManager.SQLDBManger.getDbHelper(DBName).sqltoname(strsql, 0);
            if (ColumnName == "1")
            {
                strSQL = new StringBuilder();
                strSQL.Append("drop table #sqlToName");
                bool aa = DBManager.SQLDBManger.getDbHelper(DBName).ExecuteSql(strSQL.ToString()) > 0 ? true : false;
            }
            int i;
            strSQL = new StringBuilder();
            // #sqlToName2 is created as an empty copy of Y_BillKindChange's columns (WHERE 1=2
            // copies no rows); the helper uid column is dropped again, so its columns line up with
            // the SELECT * insert below.
            strSQL.Append(@"select Y_TipType.ID as TipTypeID,Y_TipType.TypeTitle,Y_Tip.ID,Y_Tip.ABTitle,Y_Tip.CreateDate,Y_Tip.Remark into #sqlToName from Y_TipType,Y_Tip where Y_TipType.ID=Y_Tip.TipTypeID order by Y_Tip.ID;
select *,1 as uid into #sqlToName2 from Y_BillKindChange where 1=2;Alter Table #sqlToName2 drop column uid");
            // #sqlToName3 stores one query string per tip ID, each testing a column named Ff
            // followed by that ID against 1.
            strSQL.Append(@"SELECT ID,CONVERT(nvarchar(50),'') AS IfolderSQL INTO #sqlToName3 FROM #sqlToName;Update #sqlToName3 set IfolderSQL='Select * from #sqlToName2 where '+
CONVERT(nvarchar(50),'Ff'+ CONVERT(nvarchar(20),ID)+'=1');");
            i = DBManager.SQLDBManger.getDbHelper(DBName).ExecuteSql(strSQL.ToString());
            // contion is appended verbatim after the table name, so it must be empty or a complete
            // clause such as a WHERE.
            String sql = string.Concat("insert into #sqlToName2 select * from Y_BillKindChange ", contion);
            i = DBManager.SQLDBManger.getDbHelper(DBName).ExecuteSql(sql);


            string colsqlB = "select @ff@ID as fid from #sqlToName";
            dtTitle = DBManager.SQLDBManger.getDbHelper(DBName).Query(colsqlB).Tables[0];

            strSQL = new StringBuilder();
            // For each bill, subquery A takes the latest Findate and, from the newest change row,
            // the contact phone, principal and remark; joining back on bill and Findate then adds
            // that row's columns and the customer's Y_Status.
            strSQL.Append(@"
select A.BillNumberID,A.BillNumberName,A.AddUser,A.YUser,A.Findate,Y_BillKindChange.*,A.ContactPhone,A.CusPrincipal,A.FuZeRRemark,A.Sort,Y_BillKind.Y_Status into
 #sqlToName4 from (select BillNumberID,BillNumberName,AddUser,YUser,max(Findate) as Findate,
(Select top 1 ContactPhone From  dbo.Y_BillKindChange where Y_BillKindBZ.BillNumberID =Y_BillKindChange.BillNumberID order by Findate desc 
) as ContactPhone,
(Select top 1 CusPrincipal From  dbo.Y_BillKindChange where Y_BillKindBZ.BillNumberID =Y_BillKindChange.BillNumberID order by Findate desc 
) as CusPrincipal,
(Select top 1 Y_BillKindChange.Remark From dbo.Y_BillKindChange where Y_BillKindBZ.BillNumberID =Y_BillKindChange.BillNumberID order by Findate desc 
) as FuZeRRemark,
(Select top 1 '共计 (' + CONVERT(varchar(20),Datepart(Yy,getdate())-Datepart(Yy,Cs_Date)+Datepart(mm,getdate())-Datepart(mm,Cs_Date)+Datepart(dd,getdate())-Datepart(dd,Cs_Date)) +') 天' as Sort From dbo.Y_BillKindChange where Y_BillKindBZ.BillNumberID =Y_BillKindChange.BillNumberID order by Findate Desc 
)  as Sort
from dbo.Y_BillKindBZ left join dbo.Y_BillKindChange 
on Y_BillKindBZ.BillNumberID=Y_BillKindChange.BillNumberID
 group by BillNumberID,BillNumberName,AddUser,YUser ) A 
left join Y_BillKindChange on(A.BillNumberID =Y_BillKindChange.BillNumberID and A.Findate=Y_BillKindChange.Findate) left join Y_BillKind on(convert(nvarchar(20),a.BillNumberID)=convert(nvarchar(20),y_id));
Select*from #sqlToName4");
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(strSQL.ToString()).Tables[0];
        }


        /// <summary>
        /// 获取客户密保查询(EXCEL)
        /// </summary>
        public override DataTable GetExcelCustomerCard(string begindate, string enddate, string btypeid, string loginid, string DBName)
        {
            // Uses the same optional filters and yyyy-mm-dd date comparison as GetCustomerCard,
            // but returns every matching row with a fixed column list for export.
            string sqlq = "";
            if (!string.IsNullOrEmpty(btypeid))
            {
                sqlq = string.Concat(sqlq, " and Y_BillKindBZ.BillNumberID='", EscapeSqlText(btypeid), "'");
            }
            if (!string.IsNullOrEmpty(loginid))
            {
                sqlq = string.Concat(sqlq, " and Y_BillKindBZ.AddUserID='", EscapeSqlText(loginid), "'");
            }
            if (!string.IsNullOrEmpty(begindate))
            {
                sqlq = string.Concat(sqlq, " and CONVERT(varchar(20),RQ,23)>='", EscapeSqlText(begindate), "'");
            }
            if (!string.IsNullOrEmpty(enddate))
            {
                sqlq = string.Concat(sqlq, " and CONVERT(varchar(20),RQ,23)<='", EscapeSqlText(enddate), "'");
            }
            string sql = string.Format(@"SELECT BillNumberID,BillNumberName,ShenPi,BZ,LZ,JSZH,QTZJ,LXR,QX,DH,DZ,DZQX,EMAIL,NSRSBH,KHYH,KHZH,RQ,AddUser,YUser FROM Y_BillKindBZ left join Y_BillKind on Y_BillKindBZ.BillNumberID=Y_BillKind.Y_ID where 1=1 {0}", sqlq);
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// 获取客户单位变更信息
        /// </summary>
        public override DataTable GetDetails(string billnumberid, int pageSize, int page, ref int count, string DBName)
        {
            // Takes pageSize change rows for the bill, skipping the first page rows by descending
            // Cs_Data, so page is a row offset. BKContent holds one Y_BillKindChange row with no
            // ORDER BY, so ContactPhone is filled only when the bill matches that row.
            string sql = string.Concat(@"select top ", pageSize, @" BKContent.ContactPhone,Y_BillKindChange.ID,Y_BillKindChange.BillNumberID,BillNumberName,ShenPi,BZ,LZ,JSZH,QTZJ,LXR,QX,DH,DZ,DZQX,EMAIL,NSRSBH,KHYH,KHZH,Y_BillKindChange.RQ,Y_BillKindChange.AddUser,Y_BillKindChange.YUser,Y_BillKind.Y_CusName,Y_BillKindChange.Remark,Y_BillKindChange.BillLable,m.level1 AS pValue1 from Y_BillKindChange left join Y_BillKind on Y_BillKindChange.BillNumberID=Y_BillKind.Y_ID 
             left join (Select  Top 1 bkcsk.ContactPhone,bkcsk.BillNumberID From  Y_BillKindChange as bkcsk ) as BKContent
             on Y_BillKindChange.BillNumberID =BKContent.BillNumberID
              LEFT JOIN Y_Maxone m (nolock) ON Y_BillKindChange.Level=m.level where Y_BillKindChange.ID not in (select top ", page, " ID from Y_BillKindChange where BillNumberID='", EscapeSqlText(billnumberid), "' order by Cs_Data desc) and Y_BillKindChange.BillNumberID='", EscapeSqlText(billnumberid), "'");
            DataTable dt = DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            // The count covers all change rows of the bill regardless of paging, and the page
            // table is returned after count is set.
            string sqlB = string.Concat(@"SELECT COUNT(*) FROM Y_BillKindChange left join Y_BillKind on Y_BillKindChange.BillNumberID=Y_BillKind.Y_ID where Y_BillKindChange.BillNumberID='", EscapeSqlText(billnumberid), "'");
            DataTable dtB = DBManager.SQLDBManger.getDbHelper(DBName).Query(sqlB).Tables[0];
            count = int.Parse(dtB.Rows[0][0].ToString());
            return dt;
        }

    }
}
