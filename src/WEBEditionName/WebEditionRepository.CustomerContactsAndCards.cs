/*
 * Customer records in DocumentClientMateriel are created and listed here, along with contact
 * records in F_ContactWay, Department rows, and sales details in A_Sale/A_SaleDetail. Every method
 * builds a SQL string and runs it through the helper returned by SQLDBManger.getDbHelper for the
 * given database name. Text values pass through EscapeCustomerSqlValue, and comma-separated ID
 * lists pass through ToCustomerSqlInList, before they are put into the SQL. Paged methods return a
 * count through a ref parameter and run the count query separately from the page query.
 * GetCustomerCardStat needs a fixed order of calls: it drops the scratch table test_abc, recreates
 * it, fills it, and then reads it back.
 */
using DBUtility.DBManager;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace DBUtility.WEBEditionName
{
    public partial class WebEditionRepository : BaseWEBEditionName
    {
        #region 客户资料处理

        /// <summary>
        /// 客户资料更新
        /// </summary>
        /// <param name="type"></param>
        /// <param name="uniqueid"></param>
        /// <param name="pcid"></param>
        /// <param name="Cusercode"></param>
        /// <param name="Company"></param>
        /// <param name="Sheng"></param>
        /// <param name="Shi"></param>
        /// <param name="Person"></param>
        /// <param name="Tel"></param>
        /// <param name="Usercount"></param>
        /// <param name="PayFor"></param>
        /// <param name="banben"></param>
        /// <returns></returns>
        public override bool Updatep(string type, string uniqueid, string pcid, string Cusercode, string Company, string Sheng, string Shi, string Person, string Tel, string Usercount, string PayFor, string banben, string virualname, string DbName)
        {
            // The extra match condition for the existence check depends on whether a virtual name
            // was given.
            string virtualwhere = "";
            if (!string.IsNullOrEmpty(virualname))
            {
                // With a virtual name, the existing record must carry that name in
                // ClientMaterielID.
                virtualwhere = "ClientMaterielID='" + EscapeCustomerSqlValue(virualname) + "'";
            }
            else
            {
                // Without a virtual name, any record for the same Type that has Per_Care set to 1
                // counts as existing.
                virtualwhere = "Per_Care=1";
            }
            StringBuilder strCrossSql = new StringBuilder();
            // Stays false unless a record already exists or the insert reports affected rows.
            bool flag = false;
            //查询有无原始资料
            string strSql = "select count(*) from DocumentClientMateriel where Type='" + EscapeCustomerSqlValue(uniqueid) + "' and " + virtualwhere;
            // The record's uniqueid is compared against the Type column here. The insert below
            // then stores type in Type and uniqueid in UniqueID.
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(strSql).Tables[0];
            // A count(*) query returns one row, so this branch is the normal path. If no table
            // rows come back at all, the method returns false.
            if (dt.Rows.Count > 0)
            {
                // A positive count means a record already exists. Nothing is updated in that case,
                // and the method reports true.
                if (int.Parse(dt.Rows[0][0].ToString()) > 0)
                {
                    //存在原始资料
                    flag = true;
                }
                else
                {
                    // Three columns are stamped with getdate(), value and IsSave are set to 0, and
                    // MakeName is set to an empty string. The virtual name is written as a Unicode
                    // literal (N'...').
                    strCrossSql.Append("insert into DocumentClientMateriel(ID,IsEffect,EntrustGather,IsInclude,value,Type,UniqueID,PCID,IDCode,Company,Province,City,Person,Tel,UserCount,PayFor,Banben,IsSave,MakeName,ClientMaterielID) values({0},getdate(),getdate(),getdate(),0,'" + EscapeCustomerSqlValue(type) + "','" + EscapeCustomerSqlValue(uniqueid) + "','" + EscapeCustomerSqlValue(pcid) + "','" + EscapeCustomerSqlValue(Cusercode) + "','" + EscapeCustomerSqlValue(Company) + "','" + EscapeCustomerSqlValue(Sheng) + "','" + EscapeCustomerSqlValue(Shi) + "','" + EscapeCustomerSqlValue(Person) + "','" + EscapeCustomerSqlValue(Tel) + "','" + EscapeCustomerSqlValue(Usercount) + "','" + EscapeCustomerSqlValue(PayFor) + "','" + EscapeCustomerSqlValue(banben) + "',0,'',N'" + EscapeCustomerSqlValue(virualname) + "')");
                    // Success means the helper reported at least one affected row.
                    flag = SQLDBManger.getDbHelper(DbName).ExecuteSql(strCrossSql.ToString()) > 0;
                }
            }
            // True means the record existed before the call or was inserted by it.
            return flag;
        }

        /// <summary>
        /// 根据客服ID获取客户资料
        /// </summary>
        /// <param name="parid"></param>
        /// <returns></returns>
        public override DataTable GetCustomer(string name, int pagesize, int page, string parid, string DBName)
        {
            // Exactly one filter ends up in strWhere. A later branch replaces the earlier one
            // rather than adding to it.
            string strWhere = "";
            if (!string.IsNullOrEmpty(parid))
            {
                // For example, parid "5,'a'" becomes IDCode in(5,N'a').
                strWhere = string.Format(" IDCode in({0}) ", ToCustomerSqlInList(parid));
            }
            else
            {
                // When no parid is given, the fixed IDCode value 2997 is used.
                strWhere = string.Format(" IDCode in({0}) ", "2997");
            }

            // A non-empty company name replaces the IDCode filter completely. The search then
            // covers all owners.
            if (!string.IsNullOrEmpty(name))
            {

                strWhere = string.Format(" Company like '%{0}%' ", EscapeCustomerSqlValue(name));
            }
            
                // Paging treats page as a row offset: with page=20 and pagesize=10, rows 21 to 30
                // are returned, numbered by ActualDate descending. The IDCode column is replaced
                // by the owner's name from Administrators, with the department appended in 【】
                // brackets when it is not empty.
                string strSql = string.Format(@"SELECT * FROM(SELECT ID as columnID,ID,(select name + CASE WHEN isnull(DepartMent, '') != '' THEN '【' + DepartMent + '】' ELSE ''END from [Administrators] with(nolock) where ID = DocumentClientMateriel.IDCode ) as IDCode,UniqueID,Company,Province,City,PayFor,Person,Tel,UserCount,Banben,Per_Money,Per_FirstPayMoney,Per_Care,ClientMaterielID,ROW_NUMBER() OVER(ORDER BY ActualDate DESC) as rowNumber FROM DocumentClientMateriel Where {0}  and Isnull(IsDelete,0)=0 )t1 WHERE rowNumber between {1} and {2} ORDER BY ID DESC ", strWhere, page + 1, page + pagesize);


            // Only the first table of the result set is returned.
            return SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }

       
        /// <summary>
        /// 根据客服ID获取客户资料
        /// </summary>
        /// <param name="parid"></param>
        /// <returns></returns>
        public override DataTable GetCustomerAdds(string parid ,string DBName)
        {
            // strWhere is either empty or begins with " and ". This lets it be appended after the
            // fixed "1=1" condition.
            string strWhere = "";
            if (!string.IsNullOrEmpty(parid))
            {
                // A lone comma is a special value: it selects records with no owner, meaning
                // IDCode is 0 or NULL.
                if (parid == ",")
                {
                    strWhere = strWhere + string.Format(" and (IDCode=0 or IDCode is  null) ");
                }
                else
                {
                    // Without this branch, an empty parid adds no owner filter, and every record
                    // not marked deleted is returned.
                    strWhere = strWhere + string.Format(" and IDCode in({0}) ", ToCustomerSqlInList(parid));
                }
            }
            // Unlike GetCustomer, there is no row-number range here. All matching rows come back,
            // ordered by ID descending.
            string strSql = string.Format(@"SELECT * FROM(SELECT ID as columnID,ID,(select name + CASE WHEN isnull(DepartMent, '') != '' THEN '【' + DepartMent + '】' ELSE ''END from [Administrators] with(nolock) where ID = DocumentClientMateriel.IDCode ) as IDCode,UniqueID,Company,Province,City,PayFor,Person,Tel,UserCount,Banben,Per_Money,Per_FirstPayMoney,Per_Care,ClientMaterielID,ROW_NUMBER() OVER(ORDER BY ActualDate DESC) as rowNumber FROM DocumentClientMateriel Where 1=1 and Isnull(IsDelete,0)=0 {0} )t1  ORDER BY ID DESC ", strWhere);
            return SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }
        /// <summary>
        /// 根据客服ID获取客户资料总数
        /// </summary>
        /// <param name="parid"></param>
        /// <returns></returns>
        public override int GetCustomerCount(string name, string parid, string DBName)
        {
            // The filter is built the same way as in GetCustomer, so the count matches the paged
            // list for the same arguments.
            string strWhere = "";
            if (!string.IsNullOrEmpty(parid))
            {
                // Numeric items stay bare, and other items become N'...' literals.
                strWhere = string.Format(" IDCode in({0}) ", ToCustomerSqlInList(parid));
            }
            else
            {
                // The same fixed IDCode 2997 that GetCustomer uses when parid is empty.
                strWhere = string.Format(" IDCode in({0}) ", "2997");
            }

            // A name search replaces the owner filter here too, as in GetCustomer.
            if (!string.IsNullOrEmpty(name))
            {

                // Single quotes in the name are doubled, so a name such as O'Neil stays inside the
                // LIKE pattern.
                strWhere =  string.Format(" Company like '%{0}%' ", EscapeCustomerSqlValue(name));
            }

            // Records with IsDelete NULL or 0 are counted as not deleted.
            string strSql =  string.Format("SELECT COUNT(ID) FROM DocumentClientMateriel Where {0}   and Isnull(IsDelete,0)=0  ", strWhere);

            // GetFirstCell returns the single COUNT value, and Convert.ToInt32 turns it into the
            // int result.
            return System.Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(strSql));
        }

        /// <summary>
        /// 根据客服ID获取客户资料(退货)
        /// </summary>
        /// <param name="pagesize">每页显示多少</param>
        /// <param name="page">显示第几页</param>
        /// <param name="parid">客服ID</param>
        /// <returns></returns>
        public override DataTable GetCustomerBack(int pagesize, int page, string parid, string DBName)
        {
            // Records are selected when Banben differs from '7.0' or the owner is in the parid
            // list. The same offset paging applies: page=0 with pagesize=15 gives rows 1 to 15.
            // This query does not include the ClientMaterielID column.
            string strSql = string.Format(@"SELECT * FROM(SELECT ID as columnID,ID,(select name + CASE WHEN isnull(DepartMent, '') != '' THEN '【' + DepartMent + '】' ELSE ''END from [Administrators] with(nolock) where ID = DocumentClientMateriel.IDCode ) as IDCode,UniqueID,Company,Province,City,PayFor,Person,Tel,UserCount,Banben,Per_Money,Per_FirstPayMoney,Per_Care,ROW_NUMBER() OVER(ORDER BY ActualDate DESC) as rowNumber FROM DocumentClientMateriel Where Banben <>'7.0'  or IDCode in({0}) )t1 WHERE rowNumber between {1} and {2}  and Isnull(IsDelete,0)=0 ORDER BY ID DESC ", ToCustomerSqlInList(parid), page + 1, page + pagesize);
            return SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }

        /// <summary>
        /// 根据客服ID获取客户资料总数(退货)
        /// </summary>
        /// <param name="parid"></param>
        /// <returns></returns>
        public override int GetCustomerCountBack(string parid, string DBName)
        {
            // Pairs with GetCustomerBack and uses the same Banben and IDCode conditions.
            string strSql = string.Format("SELECT COUNT(ID) FROM DocumentClientMateriel Where Banben <>'7.0' or IDCode in({0})  and Isnull(IsDelete,0)=0  ", ToCustomerSqlInList(parid));
            return System.Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(strSql));
        }
        #endregion

        #region 统计管理模块
        /// <summary>
        /// 获取行业类型
        /// </summary>
        /// <returns></returns>
        public override DataTable GetIndustryType(string DBName)
        {
            // Lists every Department row, as ID and DepartName.
            string strSql = "select ID,DepartName from Department  ";
            return SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }

        /// <summary>
        /// Nub is an int, so it goes into the SQL as a number. The method returns true only when at
        /// least one row was deleted.
        /// </summary>
        public override bool DelTrade(int Nub, string DBName)
        {
            // A DELETE statement written without FROM, which T-SQL accepts.
            string strSql = string.Format("delete Department where ID={0}  ", Nub);
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 0;
        }

        /// <summary>
        /// Looks up the name first and then decides between deleting, refusing and inserting.
        /// </summary>
        public override bool AddTrade(string tradeName, string DBName)
        {
            // Only the first matching row is examined below.
            string strSql = string.Format("select * from Department where DepartName='{0}'", EscapeCustomerSqlValue(tradeName));
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
            // Both a null table and an empty table lead to the insert branch.
            if (dt != null && dt.Rows.Count > 0)
            {
                // IsUsed is compared as text. Only the exact value "0" leads to the delete branch.
                if (dt.Rows[0]["IsUsed"].ToString() == "0")
                {
                    //之前已经添加过
                    string exitSql = string.Format("delete Department where ID={0}", dt.Rows[0]["ID"]);
                    // In this branch the existing row is deleted and the method returns the
                    // delete's result. No new row is inserted.
                    return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(exitSql) > 0;
                }
                else
                {
                    // A row with the same name and an IsUsed value other than "0" makes the method
                    // return false without changing anything.
                    return false;
                }
            }
            else
            {
                //不存在
                string st = string.Format("insert into Department(DepartName) values('{0}') select @@ident", EscapeCustomerSqlValue(tradeName));
                // Success depends on the affected-row count that ExcueNoQuery reports for the
                // batch.
                if (SQLDBManger.getDbHelper(DBName).ExcueNoQuery(st) > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        #endregion


        #region 联系记录
        /// <summary>
        /// 获取数据
        /// </summary>
        /// <returns></returns>
        public override DataTable GetData(string loginId, string cusname, string nub, int pageSize,
            int page, ref int count, string DBName)
        {
            // Each filter adds an " and ..." clause to where, so the clauses combine. where is
            // used in both the count query and the page query.
            string where = "";
            // The creator is matched as a quoted string against CreatorID.
            if (!string.IsNullOrEmpty(loginId))
            {
                where = string.Format("{0} and CreatorID='{1}'", where, EscapeCustomerSqlValue(loginId));
            }
            // Company name is a substring match.
            if (!string.IsNullOrEmpty(cusname))
            {
                where = string.Format("{0} and Company like '%{1}%'", where, EscapeCustomerSqlValue(cusname));
            }
            // nub is matched as a substring of Title.
            if (!string.IsNullOrEmpty(nub))
            {
                where = string.Format("{0} and Title like '%{1}%'", where, EscapeCustomerSqlValue(nub));
            }

            // The page window is an offset: page=0 with pageSize=20 gives rows 1 to 20. CreatorID
            // is shown as the owner's display name, and the raw ID is kept as CusId. Person and
            // Tel come from the first DocumentClientMateriel row whose ID equals CustomerID.
            string strSql = string.Format(@"SELECT * FROM(SELECT 
ID as columnID,ID,(select name + CASE WHEN isnull(DepartMent, '') != '' THEN '【' + DepartMent + '】' ELSE ''END from [Administrators] with(nolock) where ID = [F_ContactWay].CreatorID
) as CreatorID,
CreatorID as CusId,
(select top 1 Person from DocumentClientMateriel where ID=F_ContactWay.CustomerID) as Person,
(select top 1 Tel from DocumentClientMateriel where ID=F_ContactWay.CustomerID) as Tel,
 CreatedTime,Type,Company,Title,Content,NextPlan,NextPlanTime,FromType,ROW_NUMBER() OVER(ORDER BY CreatedTime DESC) as rowNumber 
FROM [F_ContactWay] Where 1=1 {2} 
)t1 
WHERE rowNumber between {0} and {1} 
ORDER BY ID DESC ", (page + 1), (page + pageSize), where);


            // Counts all contact rows that match the same where clause, ignoring paging.
            string strC = string.Format(@"SELECT Count(*)
FROM [F_ContactWay] Where 1=1 {0} ", where);
            // The count query runs before the page query.
            DataTable dtCount = SQLDBManger.getDbHelper(DBName).Query(strC).Tables[0];
            // A COUNT query always returns one row, so Rows[0][0] is the total.
            count = int.Parse(dtCount.Rows[0][0].ToString());

            // A second round trip fetches the requested page.
            return SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }

        /// <summary>
        /// 获取导出excel的数据
        /// </summary>
        /// <param name="loginId"></param>
        /// <param name="cusname"></param>
        /// <param name="nub"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetExcelData(string loginId, string cusname, string nub, string DBName)
        {
            // The filters match GetData, except for how the company name is checked.
            string where = "";
            if (!string.IsNullOrEmpty(loginId))
            {
                where = string.Format("{0} and CreatorID='{1}'", where, EscapeCustomerSqlValue(loginId));
            }
            if (!string.IsNullOrEmpty(cusname))
            {
                // Rejects names that contain any of these words as whole words,
                // case-insensitively.
                var zrg = "\\b(Operation|Order|into|Sleep)\\b";
                // A second pattern built from individual characters and short alternatives. A
                // match on either pattern ends the method early.
                var zrgz = @"(\*|;|\+|'|\/|%|@|'|""|>|<|%|(|)|and|or| )";
                // When either pattern matches, an empty DataTable with no columns is returned and
                // no query runs.
                if (Regex.IsMatch(cusname, zrg, RegexOptions.IgnoreCase) || Regex.IsMatch(cusname, zrgz))
                    return new DataTable();

                where = string.Format("{0} and Company like '%{1}%'", where, cusname);
            }
            // Title filter, the same as in GetData.
            if (!string.IsNullOrEmpty(nub))
            {
                where = string.Format("{0} and Title like '%{1}%'", where, EscapeCustomerSqlValue(nub));
            }

            // Not paged, so every matching contact row is returned. CONVERT style 120 cut to
            // varchar(16) gives "yyyy-mm-dd hh:mi", which drops the seconds. There is no ORDER BY,
            // so row order is up to the server.
            string strSql = string.Format(@"SELECT 
ID as columnID,ID,(select name + CASE WHEN isnull(DepartMent, '') != '' THEN '【' + DepartMent + '】' ELSE ''END from [Administrators] with(nolock) where ID = F_ContactWay.CreatorID
) as CreatorID,
(select top 1 Person from DocumentClientMateriel where ID=F_ContactWay.CustomerID) as Person,
(select top 1 Tel from DocumentClientMateriel where ID=F_ContactWay.CustomerID) as Tel,
 CONVERT(varchar(16),CreatedTime,120) as CreatedTime,Type,Company,Title,Content,NextPlan,NextPlanTime,FromType
FROM [F_ContactWay] Where 1=1 {0} ", where);

            // Returns the full result for export.
            return SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }


        /// <summary>
        ///  获取客户名称
        /// </summary>
        /// <returns></returns>
        public override DataTable GetCusName( string DBName)
        {
            // Only non-deleted records with a non-empty Company are included. Orname is the
            // owner's name with the department in 【】 brackets when one is set. Rows are newest ID
            // first.
            string strSql = @"select CM.ID,CM.Company,  (select name + CASE WHEN isnull(DepartMent, '') != '' THEN '【' + DepartMent + '】'ELSE '' END from [Administrators] with(nolock) where ID = [CM].IDCode ) as Orname,CM.Person,CM.Tel from DocumentClientMateriel  CM where (CM.Company!='') and Isnull(CM.IsDelete,0)=0
 order by ID desc";
            // No parameters are used besides the database name. Every call returns the same list
            // for the same data.
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
          return dt;
        }

        /// <summary>
        /// 获取内容
        /// </summary>
        /// <param name="loginId">账号</param>
        /// <param name="cusname">客户名称</param>
        /// <param name="nub">主题</param>
        /// <param name="pageSize">每页条数</param>
        /// <param name="page">页码</param>
        /// <param name="count">总条数</param>
        /// <returns></returns>
        public override DataTable GetContent(string loginId, string cusname, string nub, int pageSize,
            int page, ref int count, string DBName)
        {
            // The filters match GetData.
            string where = "";
            if (!string.IsNullOrEmpty(loginId))
            {
                where = string.Format("{0} and CreatorID='{1}'", where, EscapeCustomerSqlValue(loginId));
            }
            if (!string.IsNullOrEmpty(cusname))
            {
                where = string.Format("{0} and Company like '%{1}%'", where, EscapeCustomerSqlValue(cusname));
            }
            if (!string.IsNullOrEmpty(nub))
            {
                where = string.Format("{0} and Title like '%{1}%'", where, EscapeCustomerSqlValue(nub));
            }
            // The total is taken before paging, from the same where clause.
            string strC = string.Format(@"SELECT Count(*)
FROM [F_ContactWay] Where 1=1 {0} ", where);
            DataTable dtCount = SQLDBManger.getDbHelper(DBName).Query(strC).Tables[0];
            // The value is parsed from the first cell of the count result.
            count = int.Parse(dtCount.Rows[0][0].ToString());

            // Here page is a 1-based page number, not an offset: page=3 with pageSize=10 gives
            // rows (3-1)*10+1=21 to 3*10=30. ISNULL supplies page 1 and size 10 if either variable
            // is NULL. The paging SQL uses a CTE named tb1.
            string strSql = string.Format(@"declare @pageSize int
set @pageSize={0}
declare @page int
set @page={1}
WITH tb1  AS(
SELECT 
ID as columnID,ID,CreatorID,CreatedTime,Type,Company,Title,Content,NextPlan,NextPlanTime,FromType,ROW_NUMBER() OVER(ORDER BY CreatedTime DESC) as rowNumber FROM [F_ContactWay] Where 1=1 {2} 
)t1  

select * from tb1 where rowNumber between (ISNULL(@page,'1') -1) * @pageSize + 1 and ISNULL(@page,'1') * ISNULL(@pageSize,'10') ORDER BY CreatedTime DESC", pageSize, page, where);
            // Rows are ordered by CreatedTime descending, the same order used to number them.
            return SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }
        #endregion

        #region 统计管理模块

        /// <summary>
        /// 获取进销存开单数据
        /// </summary>
        /// <param name="begindate"></param>
        /// <param name="enddate"></param>
        /// <param name="btypeid"></param>
        /// <param name="loginid"></param>
        /// <param name="pageSize"></param>
        /// <param name="page"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public override DataTable GetCustomerCard(string begindate, string enddate, string btypeid, string loginid, int pageSize, int page
            , ref int count, string DBName)
        {
            // Each non-empty argument adds one " and ..." clause. The clauses are shared by the
            // page query and the count query.
            string where = "";
            if (!string.IsNullOrEmpty(btypeid))
            {
                where = string.Format("{0} and BTypeId='{1}'", where, EscapeCustomerSqlValue(btypeid));
            }
            if (!string.IsNullOrEmpty(loginid))
            {
                where = string.Format("{0} and OperationManid='{1}'", where, EscapeCustomerSqlValue(loginid));
            }
            // The dates are compared as quoted strings against DocumentDate, so their format is
            // left to the caller and the server.
            if (!string.IsNullOrEmpty(begindate))
            {
                where = string.Format("{0} and DocumentDate>='{1}'", where, EscapeCustomerSqlValue(begindate));
            }
            if (!string.IsNullOrEmpty(enddate))
            {
                where = string.Format("{0} and DocumentDate<='{1}'", where, EscapeCustomerSqlValue(enddate));
            }

            // pageSize is placed in the lower row-number bound and page in the upper one. For
            // example, pageSize=1 and page=10 return rows 1 to 10. The DocumentDate column in the
            // result holds billnumberid.
            string strSql = string.Format(@"SELECT * FROM(SELECT ID as columnID,ID,billnumberid as DocumentDate,FWorkType,FProductID,FchkErrID,FsaleProductAmont,FSaleOrder,FSaleOrderID,ROW_NUMBER() OVER(ORDER BY ID DESC) as rowNumber FROM [A_SaleDetail] Where 1=1 {2})t1 WHERE rowNumber between {0} and {1} ORDER BY Id DESC", pageSize, page, where);


            // where is appended directly here, while the page query inserts it with string.Format.
            string strCount = @"Select Count(ID) from [A_SaleDetail] Where 1=1 " + where;
            DataTable dtCount = SQLDBManger.getDbHelper(DBName).Query(strCount).Tables[0];
            // The total is parsed from the first cell of the count result.
            count = int.Parse(dtCount.Rows[0][0].ToString());

            // The page query runs after the count, as a separate call.
            return SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }

        /// <summary>
        /// 获取进销存开单数据
        /// </summary>
        /// <param name="contion">汇总数据的条件</param>
        /// <param name="dtTitle">返回的表名称</param>
        /// <returns></returns>
        public override DataTable GetCustomerCardStat(string contion, ref DataTable dtTitle, string DBName)
        {
            // The builder is replaced before each statement, so every execution sends only its own
            // SQL.
            StringBuilder strCrossSql = new StringBuilder();
            // The result of sqltoname for "test_abc" decides whether the drop step runs.
            string ne = SQLDBManger.getDbHelper(DBName).sqltoname("test_abc", 0);
            // Only the result "0" triggers the drop. Any other result skips straight to the
            // create.
            if (ne == "0")
            {

                strCrossSql = new StringBuilder();
                // The drop is guarded by IF EXISTS and runs only when test_abc exists as a user
                // table. This clears the table before it is recreated.
                strCrossSql.Append("IF EXISTS   (select * from dbo.sysobjects where id = object_id(N'[dbo].[test_abc]') and OBJECTPROPERTY(id, N'IsUserTable') = 1) drop table [dbo].[test_abc]" + "\r\n");

                // The drop's result is stored but not checked.
                bool dd = SQLDBManger.getDbHelper(DBName).ExecuteSql(strCrossSql.ToString()) > 0;
            }


            strCrossSql = new StringBuilder();
            // The scratch table has an identity ID, so the final read can order by insert
            // sequence.
            strCrossSql.Append("create table test_abc(ID int IDENTITY(1,1),Name nvarchar(200),");
            strCrossSql.Append("BaoYangNum int,DealBaoYangNum int,FirstPay float,FirstPayDealRate int,");
            strCrossSql.Append("GoodsNum float,PerformanceGoodsNum float,MaterialRate float,");
            strCrossSql.Append("PerformanceMaterialRate float,PerformanceMaterialRateNo float,");
            strCrossSql.Append("PerformaceRate float,PerformaceRatio float,PerformanceExtra float)");
            // The create's result is stored in i and then overwritten by the insert.
            int i = SQLDBManger.getDbHelper(DBName).ExecuteSql(strCrossSql.ToString());

            // contion is appended verbatim after WHERE, so the caller's condition decides which
            // records are summed. Columns not listed stay NULL. PerformanceMaterialRate is
            // receivable minus first payment, floored at 0: 500 and 200 give 300, and 100 and 200
            // give 0. PerformanceGoodsNum is F_DeductrProportion percent of FPerformance: 20 and
            // 1000 give 200.
            string insertSql = "insert into test_abc (Name,FirstPay,GoodsNum,PerformanceGoodsNum,MaterialRate,PerformanceMaterialRate,PerformanceMaterialRateNo,PerformanceExtra) select (select name from [Administrators] with(nolock) where ID = DocumentClientMateriel.CreatorID),FirstPayMoney,SoftNum-isnull(CountOut,0),F_DeductrProportion*0.01*FPerformance,ReceivableMoney,case when isnull(ReceivableMoney,0)-isnull(FirstPayMoney,0) >0 then isnull(ReceivableMoney,0)-isnull(FirstPayMoney,0) else 0 end,ReceivableMoney,FPerformance from DocumentClientMateriel where " + contion;
            i = SQLDBManger.getDbHelper(DBName).ExecuteSql(insertSql);

            // The title table is built from constants, so its content does not depend on the data.
            // It holds one row of a type label, field keys and matching captions.
            string titleSql = "select '客户' as Type,'Beck,Form,Type0_Grade,Highest,Lowest' as UniqueIDTitle,'客户名称,客户编号,类型,高级,最低' as UniqueID";
            // dtTitle is assigned through the ref parameter, so the caller receives it along with
            // the returned table.
            dtTitle = SQLDBManger.getDbHelper(DBName).Query(titleSql).Tables[0];

            strCrossSql = new StringBuilder();
            strCrossSql.Append("select ID,Name,BaoYangNum,");
            // A zero or NULL BaoYangNum gives 0. Otherwise the ratio is taken as a percentage to
            // two decimals, so 3 of 8 gives 37.5, and a '%' sign is appended. BaoYangNum is not
            // set by the insert above, so its NULL value leads to 0 here.
            strCrossSql.Append("CONVERT(varchar(20),(case  when BaoYangNum =0 or BaoYangNum is null then 0 else round(CONVERT(FLOAT, DealBaoYangNum)/CONVERT(FLOAT, BaoYangNum)*100,2) end)) +'%'as DealBaoYangRate,");
            strCrossSql.Append("DealBaoYangNum,FirstPay,FirstPayDealRate, round(GoodsNum,2) as GoodsNum,round(PerformanceGoodsNum,2) as PerformanceGoodsNum,MaterialRate ,");
            // PerformanceMaterialRate appears twice: once as text with '%' and once as a rounded
            // number.
            strCrossSql.Append("CONVERT(varchar(20),round(PerformanceMaterialRate,2))+'%' PerformanceMaterialRate,round(PerformanceMaterialRateNo,2) PerformanceMaterialRateNo,round(PerformanceMaterialRate,2)  PerformanceMaterialRate,");
            strCrossSql.Append("round(PerformaceRate,2)  as PerformaceRate,round(PerformaceRatio,2) as PerformaceRatio, round(PerformanceExtra,2) as PerformanceExtra");
            // Rows with an empty or NULL Name are dropped, for example when the creator ID has no
            // Administrators match.
            strCrossSql.Append("   from test_abc where(Name !='' and Name is not null) order by ID desc");
            return SQLDBManger.getDbHelper(DBName).Query(strCrossSql.ToString()).Tables[0];
        }

        public override DataTable GetExcelCustomerCard(string begindate, string enddate, string btypeid, string loginid
            ,string DBName)
        {
            // The filters are identical to GetCustomerCard, so an export matches the on-screen
            // list.
            string where = "";
            if (!string.IsNullOrEmpty(btypeid))
            {
                where = string.Format("{0} and BTypeId='{1}'", where, EscapeCustomerSqlValue(btypeid));
            }
            if (!string.IsNullOrEmpty(loginid))
            {
                where = string.Format("{0} and OperationManid='{1}'", where, EscapeCustomerSqlValue(loginid));
            }
            if (!string.IsNullOrEmpty(begindate))
            {
                where = string.Format("{0} and DocumentDate>='{1}'", where, EscapeCustomerSqlValue(begindate));
            }
            if (!string.IsNullOrEmpty(enddate))
            {
                where = string.Format("{0} and DocumentDate<='{1}'", where, EscapeCustomerSqlValue(enddate));
            }

            // Returns all matching rows with no paging or ordering. Unlike GetCustomerCard, the
            // real DocumentDate column is included here.
            string strSql = string.Format(@"SELECT  FWorkType,FProductID,FchkErrID,FsaleProductAmont,FSaleOrder,FSaleOrderID,DocumentDate FROM [A_SaleDetail] Where 1=1 {0}", where);


            return SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }

        /// <summary>
        /// 获取单据
        /// </summary>
        /// <param name="billnumberid">开单批号</param>
        /// <param name="pageSize">每页条数</param>
        /// <param name="page">页码</param>
        /// <param name="count">总条数</param>
        /// <returns></returns>
        public override DataTable GetDetails(string billnumberid, int pageSize, int page, ref int count, string DBName)
        {
            // Paging is by 1-based page number: page=2 with pageSize=50 gives rows 51 to 100. The
            // left join returns one row per detail line, and still one row, with null detail
            // columns, for a bill that has no details. The bill number is escaped and checked both
            // inside and outside the subquery.
            string strSql = @"declare @pageSize int
set @pageSize=" + pageSize + @"
declare @page int
set @page=" + page + @"
SELECT * FROM(
SELECT A_Sale.ID as columnID,A_Sale.ID,A_Sale.billnumberid,A_Sale.DocumentDate,A_SaleDetail.FSize,
A_SaleDetail.FColor,A_SaleDetail.FTypeID,A_SaleDetail.FimageType,A_SaleDetail.FWorkType,
A_SaleDetail.FProductID,A_SaleDetail.FchkErrID,
A_SaleDetail.FsaleProductAmont,A_SaleDetail.NodeID,A_SaleDetail.FinterID,
A_SaleDetail.FSaleOrder,A_SaleDetail.FSaleOrderID,
ROW_NUMBER() OVER(ORDER BY A_Sale.ID DESC) as rowNumber FROM [A_Sale] 
left join [A_SaleDetail] on A_Sale.billnumberid=A_SaleDetail.billnumberid
Where 1=1 " + "and A_Sale.billnumberid='" + EscapeCustomerSqlValue(billnumberid) + @"'  )t1 WHERE rowNumber between (ISNULL(@page,'1') -1) * @pageSize + 1 and ISNULL(@page,'1') * ISNULL(@pageSize,'10') and billnumberid='" + EscapeCustomerSqlValue(billnumberid) + "'";



            // The page query runs first in this method, and the count query follows.
            DataTable ds = SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
            // The count uses the same join and bill filter, so it counts joined rows, not bills.
            string strCount = @"Select Count(A_Sale.ID) from [A_Sale] left join [A_SaleDetail] on A_Sale.billnumberid=A_SaleDetail.billnumberid Where 1=1 " + "and A_Sale.billnumberid='" + EscapeCustomerSqlValue(billnumberid) + "'";
            DataTable dtCount =SQLDBManger.getDbHelper(DBName).Query(strCount).Tables[0];
            // The total reaches the caller through the ref count parameter.
            count = int.Parse(dtCount.Rows[0][0].ToString());
            return ds;
        }
        #endregion

        /// <summary>
        /// Doubles each single quote so the value stays inside a '...' literal. For example,
        /// O'Brien becomes O''Brien. A null input is returned as null.
        /// </summary>
        private static string EscapeCustomerSqlValue(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// Turns "12, 'ab' ,-3,," into "12,N'ab',-3". Pieces are trimmed and empty ones are
        /// dropped. Whole numbers, with an optional sign, are kept bare. Anything else has outer
        /// quotes removed, inner quotes doubled, and is wrapped as a Unicode literal. A null input
        /// returns null.
        /// </summary>
        private static string ToCustomerSqlInList(string values)
        {
            if (values == null) return values;
            List<string> items = new List<string>();
            foreach (string raw in values.Split(','))
            {
                string item = raw.Trim();
                // Skips empty pieces left by doubled or trailing commas.
                if (item.Length == 0) continue;
                long number;
                // The parse uses the invariant culture and allows only a leading sign. Trimming
                // already happened, so surrounding spaces do not stop a number from matching. A
                // value too large for long is quoted as text.
                items.Add(long.TryParse(item, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out number)
                    ? item
                    : "N'" + EscapeCustomerSqlValue(item.Trim('\'')) + "'");
            }
            // Items keep their input order. Duplicates are not removed.
            return string.Join(",", items);
        }
    }
}
