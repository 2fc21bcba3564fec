/*
 * Builds paged lists and matching row counts over Branch and Department rows, plus employee
 * lookups joined through Position, against the database that SQLDBManger.getDbHelper picks for
 * DBName. A caller pairs each list method with its count method, which applies the same parent and
 * search filters, to read one window of rows and the total needed to page through them. Filters
 * are built as SQL text, with each caller value passed through EscapeSql. Paging windows are
 * numbered with ROW_NUMBER ordered by DepartmentId. The Back variants list the children of a
 * ParentId instead of matching the department itself.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.Sql;
using System.Data.SqlClient;
using DBUtility.DBManager;

namespace DBUtility.WEBEditionName
{
    /// <summary>
    /// 针对区分版本
    /// 个性化类
    /// </summary>
   public partial class WebEditionDataAccess2: BaseWEBEditionName
   {
       /// <summary>
       /// Returns one window of Branch rows as the first table of the query result, with a computed
       /// rowid column placed before the id, name, head and parent columns.
       /// </summary>
       public override DataTable GetStore(string selType, string nameORcode, int pagesize, int page, string parid, string DBName)
       {
           string str = "";
           // An empty parid keeps every branch except id '0'; a non-empty one narrows the list to
           // exactly that DepartmentId.
           if (string.IsNullOrEmpty(parid))
           {
               str = " and Branch.DepartmentId <>'0'";
           }
           else
           {
               str = string.Format(" and {0}='{1}'", "Branch.DepartmentId", EscapeSql(parid));
           }
           if (!string.IsNullOrEmpty(nameORcode))
           {
               // selType "0" matches the id exactly; any other value matches nameORcode anywhere
               // in the short name.
               if (selType == "0")
               {
                   str += string.Format(" and Branch.DepartmentId='{0}'", EscapeSql(nameORcode));
               }
               else
               {
                   str += string.Format(" and Branch.DepartmentShortName like '%{0}%'", EscapeSql(nameORcode));
               }

           }
           // page is a row offset, not a page number: the window is rowid page+1 through
           // page+pagesize, so page=20 and pagesize=10 return rows 21 to 30, and page=0 returns
           // the first pagesize rows.
           string sql = "select * from (select ROW_NUMBER() OVER(ORDER BY Branch.DepartmentId) AS rowid, Branch.DepartmentId,Branch.DepartmentShortName,Branch.HeadId,Branch.ParentId from Branch where 1=1 " + str + ") as t where t.rowid>=" + (page + 1) + " and t.rowid<=" + (page + pagesize) + "";
           return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];

       }
       /// <summary>
       /// Counts the rows GetStore filters on; unlike GetStore, only selType "0" or "3" adds a
       /// search filter, and any other value counts without one.
       /// </summary>
       public override int GetStoreCount(string selType, string nameORcode, string parid, string DBName)
       {
           string tj = "";
           string where = "";
           if (string.IsNullOrEmpty(parid))
           {
               where = "Branch.DepartmentId <>'0' ";
           }
           else
           {
               where = string.Format("{0}='{1}'", "Branch.DepartmentId", EscapeSql(parid)) + " ";
           }
           if (!string.IsNullOrEmpty(nameORcode))
           {
               if (selType == "0")
               {
                   where += string.Format(" and Branch.DepartmentId='{0}'", EscapeSql(nameORcode)) + " ";
               }
               else if (selType == "3")
               {
                   where += string.Format(" and Branch.DepartmentShortName like '%{0}%'", EscapeSql(nameORcode)) + " ";
               }
           }
           tj = string.Format(@"{0} {1} order by 1", tj, where);
           // The first cell of the count query is converted with Convert.ToInt32 to give the
           // total.
           return Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell("select count(*) from Branch where " + tj));

       }

       /// <summary>
       /// Lists the direct children of parid, excluding id '0', using the same offset window as
       /// GetStore.
       /// </summary>
       public override DataTable GetStoreBack(int pagesize, int page, string parid, string DBName)
       {

           string sql = "select * from (select ROW_NUMBER() OVER(ORDER BY Branch.DepartmentId) AS rowid, Branch.DepartmentId,Branch.DepartmentShortName,Branch.HeadId,Branch.ParentId from Branch where Branch.DepartmentId <>'0' and Branch.ParentId ='" + EscapeSql(parid) + "' ) as t where t.rowid>=" + (page + 1) + " and t.rowid<=" + (page + pagesize) + "";
           return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];

       }
       /// <summary>
       /// Gives the total for GetStoreBack using the same parent condition.
       /// </summary>
       public override int GetStoreCountBack(string parid, string DBName)
       {
           string tj = "";
           tj = string.Format(@"{0} Branch.DepartmentId<>'0' and Branch.ParentId ='{1}' order by 1", tj, EscapeSql(parid));
           return Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell("select count(*) from Branch where " + tj));

       }
       


       /// <summary>
       /// Same filtering and offset paging as GetStore, but over Department, with DepartPrincipal
       /// returned in place of HeadId.
       /// </summary>
       public override DataTable GetBranch(string selType, string nameORcode, int pagesize, int page, string parid, string DBName)
       {
           string str = "";
           if (string.IsNullOrEmpty(parid))
           {
               str = " and Department.DepartmentId <>'0'";
           }
           else
           {
               str = string.Format(" and {0}='{1}'", "Department.DepartmentId", EscapeSql(parid));
           }
           if (!string.IsNullOrEmpty(nameORcode))
           {
               if (selType == "0")
               {
                   str += string.Format(" and Department.DepartmentId='{0}'", EscapeSql(nameORcode));
               }
               else
               {
                   str += string.Format(" and Department.DepartmentShortName like '%{0}%'", EscapeSql(nameORcode));
               }

           }

          string sql = "select * from (select ROW_NUMBER() OVER(ORDER BY Department.DepartmentId) AS rowid, Department.DepartmentId,Department.DepartmentShortName,Department.DepartPrincipal,Department.ParentId from Department where 1=1 " + str + ") as t where t.rowid>=" + (page + 1) + " and t.rowid<=" + (page + pagesize) + "";
          return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
       }
       /// <summary>
       /// Counts the rows GetBranch filters on; only selType "0" or "3" adds a search filter here.
       /// </summary>
       public override int GetBranchCount(string selType, string nameORcode, string parid, string DBName)
       {
           string tj = "";
           string where = "";
           if (string.IsNullOrEmpty(parid))
           {
               where = "Department.DepartmentId <>'0' ";
           }
           else
           {
               where = string.Format("{0}='{1}'", "Department.DepartmentId", EscapeSql(parid)) + " ";
           }
           if (!string.IsNullOrEmpty(nameORcode))
           {
               if (selType == "0")
               {
                   where += string.Format(" and Department.DepartmentId='{0}'", EscapeSql(nameORcode)) + " ";
               }
               else if (selType == "3")
               {
                   where += string.Format(" and Department.DepartmentShortName like '%{0}%'", EscapeSql(nameORcode)) + " ";
               }
           }
           tj = string.Format(@"{0} {1} order by 1", tj, where);
           return Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell("select count(*) from Department where " + tj));

       }

       /// <summary>
       /// Lists the Department children of parid, excluding id '0', in the same offset window.
       /// </summary>
       public override DataTable GetBranchBack(int pagesize, int page, string parid, string DBName)
       {

           string sql = "select * from (select ROW_NUMBER() OVER(ORDER BY Department.DepartmentId) AS rowid, Department.DepartmentId,Department.DepartmentShortName,Department.DepartPrincipal,Department.ParentId from Department where Department.DepartmentId <>'0' and Department.ParentId ='" + EscapeSql(parid) + "' ) as t where t.rowid>=" + (page + 1) + " and t.rowid<=" + (page + pagesize) + "";
           return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];

       }
       /// <summary>
       /// Gives the total for GetBranchBack using the same parent condition.
       /// </summary>
       public override int GetBranchCountBack(string parid, string DBName)
       {
           string tj = "";
           tj = string.Format(@"{0} Department.DepartmentId<>'0' and Department.ParentId ='{1}' order by 1", tj, EscapeSql(parid));
           return Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell("select count(*) from Department where " + tj));

       }
       /// <summary>
       /// Returns every matching employee without paging, joining Employee to Position and Position
       /// to Branch, so only employees whose position belongs to a branch appear.
       /// </summary>
       public override DataTable GetEmployeeList(string aSel, string aCondition, string parid, string DBName)
       {
           string strWhere = string.Empty;
           if (!string.IsNullOrEmpty(parid))
           {
               if (parid.Length > 0)
               {
                   strWhere = string.Format("{0}='{1}'", "Branch.DepartmentId", EscapeSql(parid)) + "";
               }
           }
           else
               strWhere = "Branch.DepartmentId<>'0'";
           // aSel "4" matches EmplId exactly and "2" matches EmplName exactly; an empty aCondition
           // or any other aSel leaves only the branch filter.
           if (aSel == "4")
           {
               if (aCondition != "")
               {
                   strWhere += string.Format(" and Employee.EmplId='{0}'", EscapeSql(aCondition));
               } 
           }
           else if (aSel == "2")
           {
               if (aCondition != "")
               {
                   strWhere += string.Format(" and Employee.EmplName='{0}'", EscapeSql(aCondition));
               }
               
           }
           string sql = "select * from Employee inner join [Position] on Employee.PositionId=[Position].PositionId inner join Branch on [Position].DepartmentId=Branch.DepartmentId  where " + strWhere;
           return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
       }
       /// <summary>
       /// Searches employees across every department, with no parent filter, joining through
       /// Position to Department rather than Branch.
       /// </summary>
       public override DataTable GetOriginatorSList(string aSel, string aCondition, string DBName)
       {
           string strWhere = string.Empty;
           
           if (aSel == "4")
           {
               // strWhere is still empty here, so the condition starts with "and" and follows the
               // "1=1 " in the query; an empty aCondition gives like '%%', which matches every
               // non-null EmplId.
               strWhere = string.Format("{0}and Employee.EmplId like '%{1}%'", strWhere, EscapeSql(aCondition)); } 
           
           else if (aSel == "2")
           {
               strWhere = string.Format("{0}and Employee.EmplName like '%{1}%'", strWhere, EscapeSql(aCondition)); }
               
           
           string sql = "select * from (Employee inner join [Position] on Employee.PositionId=[Position].PositionId)  inner join Department on [Position].DepartmentId=Department.DepartmentId  where 1=1 " + strWhere;
           return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
       }
       /// <summary>
       /// Works like GetOriginatorSList but joins Branch, and lets the caller add further
       /// conditions through strWhere.
       /// </summary>
       public override DataTable GetUserListMore(string aSel, string aCondition, string strWhere, string DBName)
       {
           string tj = string.Empty;
           if (aSel == "4")
           {
               tj = string.Format("{0}and Employee.EmplId like '%{1}%'", tj, EscapeSql(aCondition));
           }
           else if (aSel == "2")
           {
               tj = string.Format("{0}and Employee.EmplName like '%{1}%'", tj, EscapeSql(aCondition));
           }
           string sql = "select * from (Employee inner join [Position] on Employee.PositionId=[Position].PositionId)  inner join Branch on [Position].DepartmentId=Branch.DepartmentId  where 1=1 " + tj;
           if (!string.IsNullOrEmpty(strWhere))
           {
               // strWhere is appended as raw text after the built filter, so it must supply its
               // own leading space and connective, for example " and Branch.DepartmentId='5'".
               sql = sql + (strWhere ?? "");
           }
           return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
       }
   }
}
