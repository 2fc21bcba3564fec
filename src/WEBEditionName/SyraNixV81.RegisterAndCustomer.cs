/*
 * Reads and writes registration rows in SoftUserInfo, customer rows in CustomerList, industry rows
 * in IndustryType and customer records in V6Customer, building each statement as SQL text. Each
 * call takes a DbName or DBName and fetches a fresh helper from SQLDBManger.getDbHelper, so the
 * methods share no state and need no call order. Most SoftUserInfo methods narrow their statement
 * to one VirualName value; when that argument is null or empty they add " and 1=1 " (or "where
 * 1=1"), which matches every row. Text arguments pass through EscapeSqlText before being placed
 * inside quoted literals, while int arguments are formatted directly.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Text.RegularExpressions;
using DBUtility.DBManager;

namespace DBUtility.WEBEditionName
{
    public partial class SyraNixV81 : BaseWEBEditionName
    {

        /// <summary>
        /// 更新公司信息
        /// </summary>
        /// <param name="type">扣点类型</param>
        /// <param name="uniqueid">imieCode</param>
        /// <param name="pcid">pcid</param>
        /// <param name="Cusercode">公司编号</param>
        /// <param name="Company">公司名称</param>
        /// <param name="Sheng">省份</param>
        /// <param name="Shi">城市</param>
        /// <param name="Person">联系人</param>
        /// <param name="Tel">联系电话</param>
        /// <param name="Usercount">人数</param>
        /// <param name="PayFor">支付方式</param>
        /// <param name="DbName">数据库名称</param>
        public override bool UpdateRegisterData(string type, string uniqueid, string pcid, string Cusercode, string Company, string Sheng, string Shi, string Person, string Tel, string Usercount, string PayFor, string banben,string virualname, string DbName)
        {
            // Holds the VirualName condition that both the existence check and nothing else use;
            // the insert always writes virualname as given, even when empty.
            string where = "";
            if (!string.IsNullOrEmpty(virualname))
            {
                where = string.Format(" and {0} = '{1}' ", "VirualName", EscapeSqlText(virualname));
            }
            else
            {
                where = " and 1=1 ";
            }
            StringBuilder sb = new StringBuilder();
            bool result = false;
            // Counts rows whose IMIE equals uniqueid within the VirualName scope. For example,
            // uniqueid "A1" and virualname "v" give ... where IMIE = 'A1' and VirualName = 'v'.
            string sql1 = string.Format("select count(0) from {0} where {1} = '{2}' {3}", "SoftUserInfo", "IMIE", EscapeSqlText(uniqueid), where);
            DataTable dt1 = SQLDBManger.getDbHelper(DbName).Query(sql1).Tables[0];
            // If the count query returned no row, result stays false and nothing is inserted.
            if (dt1.Rows.Count > 0)
            {
                // An existing registration counts as success and no column of it is changed, so
                // calling this again with new company details has no effect.
                if (int.Parse(dt1.Rows[0][0].ToString()) > 0)
                {
                    result = true;
                }
                else
                {
                    // Placeholders 1 to 11 are column names and 12 to 24 the escaped values in the
                    // same order, so kandian gets type, IMIE gets uniqueid and number gets
                    // Usercount; a column and its value must be added or removed together.
                    sb.Append(string.Format("insert into {0} ({1},{2},{3},{4},{5},{6},{7},{8},{9},{10},{11},[banben],[VirualName]) values('{12}','{13}','{14}','{15}','{16}','{17}','{18}','{19}','{20}','{21}','{22}','{23}','{24}')"
                            , "SoftUserInfo", "kandian", "IMIE", "PCID", "UserCode", "UserName", "Sheng", "Shi", "Person", "Tel", "number"
                            , "PayFor", EscapeSqlText(type), EscapeSqlText(uniqueid), EscapeSqlText(pcid), EscapeSqlText(Cusercode), EscapeSqlText(Company), EscapeSqlText(Sheng), EscapeSqlText(Shi), EscapeSqlText(Person), EscapeSqlText(Tel), EscapeSqlText(Usercount), EscapeSqlText(PayFor), EscapeSqlText(banben), EscapeSqlText(virualname)));
                    // Only a negative return from ExcueNoQuery gives false, so a return of 0 still
                    // reports success.
                    result = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sb.ToString()) < 0 ? false : true;
                }
            }
            return result;
        }

       
        /// <summary>
        /// 获取公司会员注册信息
        /// </summary>
        public override DataTable GetUserLife(string VirualName, string DbName)
        {
            // The parameter is overwritten with the whole WHERE clause, so the original name is
            // not available after this block.
            if (!string.IsNullOrEmpty(VirualName))
            {
                VirualName = string.Format("where {0} = '{1}' ", "VirualName", EscapeSqlText(VirualName));
            }
            else
            {
                VirualName = "where 1=1 ";
            }
            // Returns every column; with no VirualName this is the whole SoftUserInfo table in no
            // set order.
            string sql = string.Format("select * from {0} {1}", "SoftUserInfo", VirualName);
            return SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
        }

        /// <summary>
        /// 获注册信息
        /// </summary>
        public override DataTable GetDataBy(string virualname, string DbName)
        {
            // Same filter as GetUserLife, but written with a leading "where" instead of " and ".
            if (!string.IsNullOrEmpty(virualname))
            {
                virualname = string.Format("where {0} = '{1}' ", "VirualName", EscapeSqlText(virualname));
            }
            else
            {
                virualname = "where 1 = 1 ";
            }
            // Newest rows first by Id descending, unlike GetUserLife, which sets no order.
            string sql = string.Format("select * from {0} {1} order by Id desc", "SoftUserInfo", virualname);
            return SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
        }


        /// <summary>
        /// Counts SoftUserInfo rows within the VirualName scope, or all of them when it is empty.
        /// </summary>
        public override int GetUserRegisterCount(string VirualName, string DbName)
        {
            if (!string.IsNullOrEmpty(VirualName))
            {
                VirualName = string.Format(" and {0} = '{1}' ", "VirualName", EscapeSqlText(VirualName));
            }
            else
            {
                VirualName = " and 1=1 ";
            }
            int count = 0;
            string sql = string.Format("select COUNT(0) from {0} where 1=1 {1} ", "SoftUserInfo", VirualName);
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            // int.Parse throws if the first cell is not a plain integer; a COUNT query returns one
            // row, so Rows[0] is present.
            count = int.Parse(dt.Rows[0][0].ToString());
            return count;
        }

        /// <summary>
        /// Deletes by IMIE alone; pcid plays no part in the statement.
        /// </summary>
        public override bool DelImieInfo(string pcid, string uniqueid, string VirualName, string DbName)
        {
            if (!string.IsNullOrEmpty(VirualName))
            {
                VirualName = string.Format(" and {0} = '{1}' ", "VirualName", EscapeSqlText(VirualName));
            }
            else
            {
                VirualName = " and 1=1 ";
            }
            bool result = false;
            string sql = string.Format("delete from {0} where {1} = '{2}' {3} ", "SoftUserInfo", "IMIE", EscapeSqlText(uniqueid), VirualName);
            // False when no row matched, so a second call for the same uniqueid returns false.
            result = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sql.ToString()) > 0 ? true : false;
            return result;
        }

        /// <summary>
        /// With an empty VirualName the condition is 1=1 twice and every row of SoftUserInfo is
        /// deleted.
        /// </summary>
        public override bool DelAllRegisterUser(string VirualName, string DbName)
        {
            if (!string.IsNullOrEmpty(VirualName))
            {
                VirualName = string.Format(" and {0} = '{1}' ", "VirualName", EscapeSqlText(VirualName));
            }
            else
            {
                VirualName = " and 1=1 ";
            }
            bool result = false;
            string sql = string.Format("delete from {0} where 1=1 {1} ", "SoftUserInfo", VirualName);
            // True only when at least one row was deleted; an already empty scope returns false.
            result = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sql) > 0 ? true : false;
            return result;
        }

        /// <summary>
        /// 离职或者在职修改deleted的值
        /// </summary>
        public override bool LeavingorRestong(string Guid, string deleted, string VirualName, string DbName)
        {
            // Sets the deleted column of the row whose guid matches to the given text, so one call
            // can mark either state.
            if (!string.IsNullOrEmpty(VirualName))
            {
                VirualName = string.Format(" and {0} = '{1}' ", "VirualName", EscapeSqlText(VirualName));
            }
            else
            {
                VirualName = " and 1=1 ";
            }
            string sql = string.Format("update {0} set {1}='{2}' where {3} = '{4}' {5} ", "SoftUserInfo", "deleted", EscapeSqlText(deleted), "guid", EscapeSqlText(Guid), VirualName);
            int result = SQLDBManger.getDbHelper(DbName).ExecuteSql(sql);
            // False when no row has that guid within the scope.
            return result > 0 ? true : false;
        }

        /// <summary>
        /// Same check-then-insert as UpdateRegisterData, but the insert runs through ExecuteSql and
        /// needs a positive row count, so a return of 0 reports false here.
        /// </summary>
        public override bool Updatep(string type, string uniqueid, string pcid, string Cusercode, string Company, string Sheng, string Shi, string Person, string Tel, string Usercount, string PayFor, string banben, string virualname, string DbName)
        {
            string where = "";
            if (!string.IsNullOrEmpty(virualname))
            {
                where = string.Format(" and {0} = '{1}' ", "VirualName", EscapeSqlText(virualname));
            }
            else
            {
                where = " and 1=1 ";
            }
            StringBuilder sb = new StringBuilder();
            bool result = false;
            string sql1 = string.Format("select count(0) from {0} where {1} = '{2}' {3}", "SoftUserInfo", "IMIE", EscapeSqlText(uniqueid), where);
            DataTable dt1 = SQLDBManger.getDbHelper(DbName).Query(sql1).Tables[0];
            if (dt1.Rows.Count > 0)
            {
                if (int.Parse(dt1.Rows[0][0].ToString()) > 0)
                {
                    // As in UpdateRegisterData, an existing row is reported as success without
                    // being changed.
                    result = true;
                }
                else
                {
                    sb.Append(string.Format("insert into {0} ({1},{2},{3},{4},{5},{6},{7},{8},{9},{10},{11},[banben],[VirualName]) values('{12}','{13}','{14}','{15}','{16}','{17}','{18}','{19}','{20}','{21}','{22}','{23}','{24}')"
                            , "SoftUserInfo", "kandian", "IMIE", "PCID", "UserCode", "UserName", "Sheng", "Shi", "Person", "Tel", "number"
                            , "PayFor", EscapeSqlText(type), EscapeSqlText(uniqueid), EscapeSqlText(pcid), EscapeSqlText(Cusercode), EscapeSqlText(Company), EscapeSqlText(Sheng), EscapeSqlText(Shi), EscapeSqlText(Person), EscapeSqlText(Tel), EscapeSqlText(Usercount), EscapeSqlText(PayFor), EscapeSqlText(banben), EscapeSqlText(virualname)));
                    result = SQLDBManger.getDbHelper(DbName).ExecuteSql(sb.ToString()) > 0 ? true : false;
                }
            }
            return result;
        }

        /// <summary>
        /// Pages CustomerList rows numbered by UserCode; pagesize and page are used directly as the
        /// first and last row numbers, both inclusive, so pagesize 1 and page 10 return rows 1 to
        /// 10.
        /// </summary>
        public override DataTable GetCustomer(string name, int pagesize, int page, string parid, string DBName)
        {
            string where = "";
            // An empty parid falls back to UserType '0', so the filter always has a UserType
            // condition.
            if (!string.IsNullOrEmpty(parid))
            {
                where = string.Format(" where UserType = '{0}' ", EscapeSqlText(parid));
            }
            else
            {
                where = string.Format(" where UserType = '{0}' ", "0");
            }
            // Name matching is a substring LIKE, so "li" matches any UserName containing it.
            if (!string.IsNullOrEmpty(name))
            {
                where += string.Format(" and UserName like '%{0}%' ", EscapeSqlText(name));
            }
            string sql = string.Format(@"select *
                                        from ( select row_number() over(order by UserCode)as row,*
                                        from [CustomerList] {0} ) 
                                        as temp
                                    where row between {1} and {2}", where, pagesize, page);
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// 获取客户列表
        /// </summary>
        public override DataTable GetCustomerAdds(string parid, string DBName)
        {
            // With an empty parid no WHERE is added and all customers are returned.
            string where = "";
            if (!string.IsNullOrEmpty(parid))
            {
                // For parid "0" rows with UserMaster = 1 are included whatever their UserType.
                if (parid == "0")
                {
                    where = where + " where ( UserType = '0' or UserMaster =1 ) ";
                }
                else
                {
                     where = where + string.Format(" where UserType = '{0}' ", EscapeSqlText(parid));
                }
            }
            string sql = string.Format(@"select * from [CustomerList] {0} order by UserCode", where);
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// Builds the same filter as GetCustomer so the total agrees with the rows that method
        /// pages through.
        /// </summary>
        public override int GetCustomerCount(string name, string parid, string DBName)
        {
            string where = "";
            if (!string.IsNullOrEmpty(parid))
            {
                where = string.Format(" where UserType = '{0}' ", EscapeSqlText(parid));
            }
            else
            {
                where = string.Format(" where UserType = '{0}' ", "0");
            }
            if (!string.IsNullOrEmpty(name))
            {
                where += string.Format(" and UserName like '%{0}%' ", EscapeSqlText(name));
            }
            string sql = string.Format(@"select count(0) from [CustomerList] {0} ", where);
            // GetFirstCell returns the single count cell, which Convert.ToInt32 turns into the
            // total.
            return Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(sql));
        }

        /// <summary>
        /// Here parid has no default: an empty value filters on UserType = ''. Rows are numbered by
        /// deletid, highest first, and pagesize and page are again the inclusive first and last row
        /// numbers.
        /// </summary>
        public override DataTable GetCustomerBack(int pagesize, int page, string parid, string DBName)
        {
            string sql = string.Format(@"select *
                                        from ( select row_number() over(order by deletid desc)as row,*
                                        from [CustomerList] where UserType = '{0}' ) 
                                        as temp
                                    where row between {1} and {2}", EscapeSqlText(parid), pagesize, page);
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// Count that matches GetCustomerBack's filter, with the same empty-parid behaviour.
        /// </summary>
        public override int GetCustomerCountBack(string parid, string DBName)
        {
            string sql = string.Format(@"select count(0) from [CustomerList] where UserType = '{0}'  ", EscapeSqlText(parid));
            return Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(sql));
        }

        public override DataTable GetIndustryType(string DBName)
        {
            // Lists all industry rows, including those whose UserState is 1.
            string sql = "select * from [IndustryType] order by Guid";
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        public override bool DelTrade(int Nub, string DBName)
        {
            // Nub is an int, so it is placed in the SQL without quotes; false when no row has that
            // Guid.
            string sql = string.Format("delete from [IndustryType] where Guid={0}", Nub);
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0 ? true : false;
        }

        public override bool AddTrade(string tradeName, string DBName)
        {
            // Looks up an existing industry with exactly this name; only the first match is
            // examined below.
            string sql = string.Format(@"select * from [IndustryType] where TradeName='{0}'", EscapeSqlText(tradeName));
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            if (dt != null && dt.Rows.Count > 0)
            {
                // An existing row with UserState "1" has that flag reset to 0 and is reported as
                // success instead of adding a second row.
                if (dt.Rows[0]["UserState"].ToString().Equals("1"))
                {
                    string s = string.Format(@"update [IndustryType] set [UserState]=0 where [Guid]={0}", dt.Rows[0]["Guid"]);
                    return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(s) > 0 ? true : false;
                }
                else
                {
                    // Any other existing row is a duplicate name and nothing is written.
                    return false;
                }
            }
            // New rows get only TradeName and the database time; every other column takes its
            // database default.
            string strSql = string.Format(@"INSERT INTO [IndustryType]
                                            ([TradeName], [CreateTime])
                                            VALUES
                                            ('{0}', GETDATE())", EscapeSqlText(tradeName));
            if (SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// page is a zero-based row offset and pageSize the row count: page 20 and pageSize 10
        /// return rows 21 to 30 ordered by Createtime, newest first.
        /// </summary>
        public override DataTable GetData(string loginId, string cusname, string nub, int pageSize, int page, ref int count, string DBName)
        {
            // Each filter is added only when its argument is non-empty; LoginId must match
            // exactly, while CusName and Nub match substrings.
            string where = "";
            if (!string.IsNullOrEmpty(loginId))
            {
                where = where + string.Format(" and LoginId = '{0}' ", EscapeSqlText(loginId));
            }
            if (!string.IsNullOrEmpty(cusname))
            {
                where = where + string.Format(" and CusName like '%{0}%' ", EscapeSqlText(cusname));
            }
            if (!string.IsNullOrEmpty(nub))
            {
                where = where + string.Format(" and Nub like '%{0}%' ", EscapeSqlText(nub));
            }
            string sql = string.Format(@"select * from (select row_number() over(order by Createtime desc)as row,* from V6Customer where 1=1 {2}) as temp  where row between {0} and {1}", page + 1, page + pageSize, where);
            // The count uses the same filter but no paging, so count holds the full number of
            // matching rows for working out pages.
            string sql1 = "select COUNT(0) from V6Customer where 1=1 " + where;
            DataTable dt1 = SQLDBManger.getDbHelper(DBName).Query(sql1).Tables[0];
            // count is set before the page query runs, so a failure in that second query leaves
            // count already updated.
            count = int.Parse(dt1.Rows[0][0].ToString());
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// Same filters as GetData, but returns all matching rows without paging or ordering.
        /// </summary>
        public override DataTable GetExcelData(string loginId, string cusname, string nub, string DBName)
        {
            string where = "";
            if (!string.IsNullOrEmpty(loginId))
            {
                where = where + string.Format(" and LoginId = '{0}' ", EscapeSqlText(loginId));
            }
            if (!string.IsNullOrEmpty(cusname))
            {
                // A cusname that begins with whitespace or contains a single quote returns an
                // empty table with no columns and no query is run.
                if (Regex.IsMatch(cusname, @"^[\s]"
                   , RegexOptions.IgnoreCase) || Regex.IsMatch(cusname, @"'"))
                {
                    return new DataTable();
                }
                where = where + string.Format(" and CusName like '%{0}%' ", EscapeSqlText(cusname));
            }
            if (!string.IsNullOrEmpty(nub))
            {
                where = where + string.Format(" and Nub like '%{0}%' ", EscapeSqlText(nub));
            }
            string sql = string.Format(@"select * from V6Customer where 1=1 {0}", where);
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        public override DataTable GetCusName(string DBName)
        {
            // The left join keeps users who have no V6Customer rows; COUNT(C.Nub) skips the nulls
            // this produces, so such users get coun 0. Users with the most customers come first.
            string sql = "select T.LoginId,T.Name,count(C.Nub) as coun from SoftUserInfo T left join V6Customer C on T.LoginId=C.LoginId group by T.LoginId,T.Name order by coun desc";
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            return dt;
        }
    }
}
