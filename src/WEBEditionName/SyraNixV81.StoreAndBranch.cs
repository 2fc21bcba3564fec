/*
 * Builds SQL text for paged lists and matching row counts of shops and dispatcher time segments,
 * along with lookup lists of operators and approvers, and runs it against the database named by
 * DBName through SQLDBManger.getDbHelper. Each list method has a count twin that builds the same
 * WHERE clause, so a caller can pair one page of rows with the total. Paging uses row_number over
 * a fixed code column, and `page` is treated as a zero-based row offset, not a page index.
 * User-entered text passes through EscapeSql before it is placed inside quoted LIKE or equality
 * literals.
 */
using System;
using System.Data;
using DBUtility.DBManager;

namespace DBUtility.WEBEditionName
{
    public partial class SyraNixV81 : BaseWEBEditionName
    {
        /// <summary>
        /// Returns one page of active shops filtered by parent and, optionally, by a name or code
        /// fragment; GetStoreCount must build the same filter for totals to match.
        /// </summary>
        public override DataTable GetStore(string selType, string nameORcode, int pagesize, int page, string parid,
            string DBName)
        {
            var sqlWhere = "";
            // With no parent the query keeps top-level shops (ParentShopID = 0). Otherwise the
            // subquery picks the active shops whose parent is parid, and the outer filter keeps
            // the shops under those, which is two levels below parid.
            if (string.IsNullOrEmpty(parid))
            {
                sqlWhere = "and ParentShopID = 0";
            }
            else
            {
                sqlWhere = $"{"and ParentShopID"} in (select ShopCode from Sys_Shop where ParentShopID = '{EscapeSql(parid)}' and Flag = 1)";
            }
            if (!string.IsNullOrEmpty(nameORcode))
            {
                // Any selType other than "1", including null, filters on ShopCode.
                if (selType == "1")
                {
                    sqlWhere += string.Format(" and ShopName like '%{0}%' ", EscapeSql(nameORcode));
                }
                else
                {
                    sqlWhere += string.Format(" and ShopCode like '%{0}%' ", EscapeSql(nameORcode));
                }
            }
            // The window is rows page+1 through page+pagesize, for example page=20 and pagesize=10
            // give rows 21 to 30, ordered by ShopCode; a pagesize of 0 or less yields an empty
            // range.
            string sql = string.Format(@"select * from (
	                                        select *, row_number() over(order by ShopCode) as RowNo 
	                                        from Sys_Shop where  Flag = 1 {0} ) t
                                        where t.RowNo between {1} and {2}", sqlWhere, page+1, page + pagesize);
            // The result is the first table of the returned DataSet and includes the added RowNo
            // column.
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// Counts the rows GetStore would page over, returning the first cell converted to int.
        /// </summary>
        public override int GetStoreCount(string selType, string nameORcode, string parid, string DBName)
        {
            string strSql = "";
            string sqlWhere = "";
            if (string.IsNullOrEmpty(parid))
            {
                sqlWhere = "and ParentShopID = 0";
            }
            else
            {
                sqlWhere = $"and ParentShopID in (select ShopCode from Sys_Shop where ParentShopID = '{EscapeSql(parid)}' and Flag = 1)";
            }
            if (!string.IsNullOrEmpty(nameORcode))
            {
                if (selType == "1")
                {
                    sqlWhere += string.Format(" and ShopName like '%{0}%'", EscapeSql(nameORcode));
                }
                else if (selType == "2")
                {
                    sqlWhere += string.Format(" and ShopCode like '%{0}%'", EscapeSql(nameORcode));
                }
            }
            strSql = string.Concat("SELECT count(1) FROM [Sys_Shop] where Flag = 1 ", sqlWhere);
            return Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(strSql));
        }

        /// <summary>
        /// Lists the direct active children of parid, one level down, rather than the two-level
        /// lookup GetStore uses for a non-empty parent.
        /// </summary>
        public override DataTable GetStoreBack(int pagesize, int page, string parid, string DBName)
        {
            string sql = "select * from (select *,row_number() over(order by ShopCode) as RowNo from Sys_Shop " + string.Format("where Flag = 1 and ParentShopID = '{0}')t ", EscapeSql(parid)) + string.Format("where t.RowNo between {0} and {1} ", page + 1, page + pagesize);
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        public override int GetStoreCountBack(string parid, string DBName)
        {
            string strSql = "";
            // Uses the same filter as GetStoreBack so its count matches those pages.
            strSql = string.Concat("SELECT count(1) FROM [Sys_Shop] where Flag = 1 ", string.Format("and ParentShopID = '{0}' ", EscapeSql(parid)));
            return Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(strSql));
        }

        /// <summary>
        /// Pages active dispatcher time segments ordered by DisPatcherTimeSegCode, with the same
        /// parent logic as GetStore; a selType other than "1" matches TimeSegName.
        /// </summary>
        public override DataTable GetBranch(string selType, string nameORcode, int pagesize, int page, string parid,
            string DBName)
        {
            var sqlWhere = "";
            if (string.IsNullOrEmpty(parid))
            {
                sqlWhere = "and ParentShopID = 0";
            }
            else
            {
                sqlWhere = $"{"and ParentShopID"} in (select ShopCode from Sys_Shop where ParentShopID = '{EscapeSql(parid)}' and Flag = 1)";
            }
            if (!string.IsNullOrEmpty(nameORcode))
            {
                if (selType == "1")
                {
                    sqlWhere += string.Format(" and ShopName like '%{0}%' ", EscapeSql(nameORcode));
                }
                else
                {
                    sqlWhere += string.Format(" and TimeSegName like '%{0}%' ", EscapeSql(nameORcode));
                }
            }
            string sql = string.Format(@"select * from (
	                                        select *, row_number() over(order by DisPatcherTimeSegCode) as RowNo 
	                                        from Dis_DispatcherTimeSeg where  Flag = 1 {0} ) t
                                        where t.RowNo between {1} and {2}", sqlWhere, page + 1, page + pagesize);
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// Counts the rows GetBranch filters, but as in GetStoreCount only selType "1" or "2" adds
        /// a text filter.
        /// </summary>
        public override int GetBranchCount(string selType, string nameORcode, string parid, string DBName)
        {
            string strSql = "";
            string sqlWhere = "";
            if (string.IsNullOrEmpty(parid))
            {
                sqlWhere = "and ParentShopID = 0";
            }
            else
            {
                sqlWhere = $"and ParentShopID in (select ShopCode from Sys_Shop where ParentShopID = '{EscapeSql(parid)}' and Flag = 1)";
            }
            if (!string.IsNullOrEmpty(nameORcode))
            {
                if (selType == "1")
                {
                    sqlWhere += string.Format(" and ShopName like '%{0}%'", EscapeSql(nameORcode));
                }
                else if (selType == "2")
                {
                    sqlWhere += string.Format(" and TimeSegName like '%{0}%'", EscapeSql(nameORcode));
                }
            }
            strSql = string.Concat("SELECT count(1) FROM [Dis_DispatcherTimeSeg] where Flag = 1 ", sqlWhere);
            return Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(strSql));
        }

        /// <summary>
        /// Selects the time segments linked to shop parid through active rows of
        /// Dis_DisPatcherTimesegShop, paged with the same offset scheme.
        /// </summary>
        public override DataTable GetBranchBack(int pagesize, int page, string parid, string DBName)
        {
            string sql = "select * from (select *,row_number() over(order by DisPatcherTimeSegCode) as RowNo from Dis_DispatcherTimeSeg " + string.Format("where Flag = 1 and DisPatcherTimeSegCode in (select DisPatcherTimeSegCode from Dis_DisPatcherTimesegShop where Flag = 1 and ShopCode = '{0}'))t ", EscapeSql(parid)) + string.Format("where t.RowNo between {0} and {1} ", page + 1, page + pagesize);
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        public override int GetBranchCountBack(string parid, string DBName)
        {
            // Applies the same link-table filter as GetBranchBack so the total lines up with its
            // pages.
            string strSql = string.Concat("SELECT count(1) FROM [Dis_DispatcherTimeSeg] where Flag = 1 ","and DisPatcherTimeSegCode in (select DisPatcherTimeSegCode from Dis_DisPatcherTimesegShop where Flag = 1 and ShopCode = '", EscapeSql(parid), "')");
            return Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(strSql));
        }
        
        /// <summary>
        /// Returns code and name of active operators, optionally limited to one shop and to a
        /// UserCode ("0") or UserName ("1") fragment.
        /// </summary>
        public override DataTable GetEmployeeList(string aSel, string aCondition, string parid, string DBName)
        {
            string strWhere = string.Empty;
            // A non-empty parid restricts to that shop. With none, Shopcode = shopcode compares
            // the column with itself, which under SQL NULL rules keeps only rows whose Shopcode is
            // not null.
            if (!string.IsNullOrEmpty(parid))
            {
                if (parid.Length > 0)
                {
                    strWhere = string.Format(" and Shopcode = '{0}'", EscapeSql(parid));
                }
            }
            else
                strWhere = " and Shopcode = shopcode";

            if (aSel == "0" && aCondition != "")
            {
                strWhere += string.Format(" and a.{0} like '%{1}%'", "UserCode", EscapeSql(aCondition));
            }
            else if (aSel == "1" && aCondition != "")
            {
                strWhere += string.Format(" and a.{0} like '%{1}%'", "UserName", EscapeSql(aCondition));
            }
            // isnull turns null codes and names into empty strings, so callers get no DBNull in
            // these columns.
            string sql = string.Format("SELECT isnull(usercode,'') usercode,isnull([UserName],'') username from Sys_Op a where flag = 1 {0}", strWhere);
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// Lists active approvers; aSel "0" searches IdentityCode and "1" searches ApproverName,
        /// and an empty aCondition gives '%%', matching every non-null value in that column.
        /// </summary>
        public override DataTable GetOriginatorSList(string aSel, string aCondition, string DBName)
        {
            string strWhere = string.Empty;
            if (aSel == "0")
            {
                strWhere = string.Format(" and [IdentityCode] like '%{0}%' ", EscapeSql(aCondition));
            }
            else if (aSel == "1")
            {
                strWhere = string.Format(" and [ApproverName] like '%{0}%'", EscapeSql(aCondition));
            }
            string sql = string.Format(@"SELECT [ApproverCode],[ApproverName] from 
                                            Sys_Approver where flag = 1 {0} ", strWhere);
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// Builds the same code or name search as GetEmployeeList, then appends strWhere verbatim
        /// for extra conditions.
        /// </summary>
        public override DataTable GetUserListMore(string aSel, string aCondition, string strWhere, string DBName)
        {
            string strSearch = string.Empty;
            if (aSel == "0")
            {
                strSearch = string.Format(" and a.{0} like '%{1}%' ", "UserCode", EscapeSql(aCondition));
            }
            else if (aSel == "1")
            {
                strSearch = string.Format(" and a.{0} like '%{1}%'", "UserName", EscapeSql(aCondition));
            }
            string sql = string.Format(@"select usercode,username from Sys_op a where flag = 1 {0}", strSearch);
            // strWhere is joined with no separator and is not escaped, so a caller's fragment must
            // start with a space and a connector such as " and ...".
            if (!string.IsNullOrEmpty(strWhere))
            {
                sql = sql + strWhere;
            }
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }
    }
}
