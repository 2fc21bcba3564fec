/*
 * Database access for registrations, customer accounts and industry entries, over SQL Server
 * tables picked per call through SQLDBManger.getDbHelper with the given database name. Each method
 * builds one SQL string, wraps string inputs in EscapeSqlValue, runs it, and returns a DataTable,
 * count or success flag. p_RegisterUser rows are scoped by RegionUserID: a non-empty region name
 * matches that region, and an empty one matches rows whose RegionUserID is null. user_Regester
 * rows form a tree through ParentID. RegionUser holds industry entries. Removal mostly sets the
 * DeleteStylle or delstylle flag instead of deleting rows, and the methods shown keep no state of
 * their own.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using DBUtility.DBManager;
using System.Text.RegularExpressions;

namespace DBUtility.WEBEditionName
{
    public partial class LanriRix : BaseWEBEditionName
    {
        /// <summary>
        /// Ensures a registration row exists for uniqueid in the region and does not change an
        /// existing one. If the count finds a match it returns true at once. Otherwise it inserts a
        /// row stamped with getdate() and returns true unless ExcueNoQuery returns a negative
        /// number.
        /// </summary>
        public override bool UpdateRegisterData(string type, string uniqueid, string pcid, string Cusercode, string Company, string Sheng, string Shi, string Person,
            string Tel, string Usercount, string PayFor, string banben,string virualname,string DbName)
        {
            string rigionUseIdwhere = "";
            if (!string.IsNullOrEmpty(virualname))
            {
                // isnull maps a null RegionUserID to 0 before the comparison, so null-region rows
                // never match a named region.
                rigionUseIdwhere = " and isnull([RegionUserID],0)='" + EscapeSqlValue(virualname) + "'";
            }
            else
            {
                rigionUseIdwhere = " and [RegionUserID] is null";
            }

            StringBuilder sql = new StringBuilder();
            bool havaData = false;
            //插入数据
            string strCount = string.Format("select count(*) from p_RegisterUser where [uniqueId]='{0}' {1}", EscapeSqlValue(uniqueid), rigionUseIdwhere);
            DataTable da = SQLDBManger.getDbHelper(DbName).Query(strCount).Tables[0];
            // count(*) returns one row, so this guard only falls through, leaving the result
            // false, if the helper returns an empty table.
            if (da.Rows.Count > 0)
            {
                if (int.Parse(da.Rows[0][0].ToString()) > 0)
                {
                    havaData = true;
                }
                else
                {
                    sql.Append("insert into [p_RegisterUser]([RegisterStyle],[uniqueId],[pCIdCode],[UserCode],[CompanyName],[Province],[City],[Person],[Tel],[UserCount],[payfor],[banben],[RegionUserID],[CreateDate])values('" + EscapeSqlValue(type) + "','" + EscapeSqlValue(uniqueid) +
                        "','" + EscapeSqlValue(pcid) + "','" + EscapeSqlValue(Cusercode) + "','" + EscapeSqlValue(Company) + "','" + EscapeSqlValue(Sheng) + "','" + EscapeSqlValue(Shi) + "','" + EscapeSqlValue(Person) + "','" + EscapeSqlValue(Tel) + "','" + EscapeSqlValue(Usercount) + "','" + EscapeSqlValue(PayFor)
                        + "','" + EscapeSqlValue(banben) + "','" + EscapeSqlValue(virualname) + "',getdate())");

                    havaData = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sql.ToString()) < 0 ? false : true;
                }
            }
            return havaData;
        }

        /// <summary>
        /// TOP 1 has no ORDER BY, so when several rows in the region have a UserCode, SQL Server
        /// may return any one of their UserLife values.
        /// </summary>
        public override DataTable GetUserLife(string VirualName,string DbName)
        {
            string isNULLvirtual = "";
            if (!string.IsNullOrEmpty(VirualName))
            {
                isNULLvirtual = string.Format(" and isnull([RegionUserID],0)='{0}'", EscapeSqlValue(VirualName));
            }
            else
            {
                isNULLvirtual = " and [RegionUserID] is null";
            }
            string UserLife = string.Format("SELECT TOP 1 [UserLife] FROM [p_RegisterUser]  WHERE UserCode IS NOT NULL {0}", isNULLvirtual);
            return SQLDBManger.getDbHelper(DbName).Query(UserLife).Tables[0];
        }

        /// <summary>
        /// With no region name this adds no region filter, so every non-deleted row comes back,
        /// unlike the other methods where an empty name means RegionUserID is null. Rows come
        /// newest Id first.
        /// </summary>
        public override DataTable GetDataBy(string virualname,string DbName)
        {
            string virtualnamewhere = "";
            if (!string.IsNullOrEmpty(virualname))
            {
                virtualnamewhere = "and [RegionUserID]='" + EscapeSqlValue(virualname) + "'";
            }
            else
            {
                virtualnamewhere = "";
            }
            // RegisterStyle is also returned under the alias RegisteStyle, so callers can read the
            // value under either name.
            string strData = string.Format("select *,[RegisterStyle] as RegisteStyle from p_RegisterUser where [DeleteStylle]=0 {0}  Order by Id desc", virtualnamewhere);
            return SQLDBManger.getDbHelper(DbName).Query(strData).Tables[0];
        }

        /// <summary>
        /// Counts non-deleted registrations in the region, leaving out rows whose RegisterStyle is
        /// either of the two literal values in the query. int.Parse reads the single count cell.
        /// </summary>
        public override int GetUserRegisterCount(string VirualName,string DbName)
        {
            string rigionUseIdwhere = "";
            if (!string.IsNullOrEmpty(VirualName))
            {
                rigionUseIdwhere = " and isnull([RegionUserID],0)='" + EscapeSqlValue(VirualName) + "'";
            }
            else
            {
                rigionUseIdwhere = " and [RegionUserID] is null";
            }

            int count = 0;
            string strCount = string.Format("select count(*) from p_RegisterUser where [RegisterStyle]<>'退款' and [RegisterStyle]<>'交易' {0} and [DeleteStylle]=0", rigionUseIdwhere);
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(strCount).Tables[0];
            count = int.Parse(dt.Rows[0][0].ToString());
            return count;
        }

        /// <summary>
        /// Hides every row with this uniqueId in the region by setting DeleteStylle to 1. GetDataBy
        /// and GetUserRegisterCount then skip them. Returns true only if at least one row changed.
        /// </summary>
        public override bool DelImieInfo(string pcid,string uniqueid,string VirualName,string DbName)
        {
            string rigionUseIdwhere = "";
            if (!string.IsNullOrEmpty(VirualName))
            {
                rigionUseIdwhere = " and isnull([RegionUserID],0)='" + EscapeSqlValue(VirualName) + "'";
            }
            else
            {
                rigionUseIdwhere = " and [RegionUserID] is null";
            }

            bool sucess = false;
            string strSql = string.Format("update [p_RegisterUser] set [DeleteStylle]=1 where [uniqueId]='{0}' {1}", EscapeSqlValue(uniqueid), rigionUseIdwhere);
            sucess = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(strSql) > 0 ? true : false;
            return sucess;
        }
        /// <summary>
        /// Physically deletes every p_RegisterUser row of the region, and with no region name every
        /// row whose RegionUserID is null. Returns false when no rows were removed.
        /// </summary>
        public override bool DelAllRegisterUser(string VirualName,string DbName)
        {
            string rigionUseIdwhere = "";

            if (!string.IsNullOrEmpty(VirualName))
            {
                rigionUseIdwhere =" where isnull([RegionUserID],0)='" + EscapeSqlValue(VirualName) + "'";
            }
            else
            {
                rigionUseIdwhere = " where [RegionUserID] is null";
            }

            bool sucess = false;
            string SQL = string.Format("delete from p_RegisterUser {0}", rigionUseIdwhere);

            sucess = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(SQL) > 0 ? true : false;
            return sucess;
        }

        /// <summary>
        /// Writes the deleted argument straight into DeleteStylle for the uniqueId in the region.
        /// Passing "0" restores rows hidden by DelImieInfo, and "1" hides them. The region test is
        /// a plain equality, not the isnull form used in the other methods.
        /// </summary>
        public override bool LeavingorRestong(string Guid, string deleted,string VirualName, string DbName)
        {
            string wherevirualname = "";
            if (!string.IsNullOrEmpty(VirualName))
            {
                wherevirualname = " and [RegionUserID]='" + EscapeSqlValue(VirualName) + "'";
            }
            else
            {
                wherevirualname = " and [RegionUserID] is null";
            }
            string strSql = string.Format("update [p_RegisterUser] set [DeleteStylle]='{0}' where [uniqueId]='{1}' {2}",EscapeSqlValue(deleted),EscapeSqlValue(Guid),wherevirualname);
            int count = SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql);
            return count > 0 ? true : false;
        }

        /// <summary>
        /// Works like UpdateRegisterData: an existing uniqueId in the region returns true without a
        /// write. A new row is inserted through ExecuteSql, and success here needs a positive
        /// affected-row count.
        /// </summary>
        public override bool Updatep(string type, string uniqueid, string pcid, string Cusercode, string Company, string Sheng, string Shi, string Person,
            string Tel, string Usercount, string PayFor, string banben, string virualname, string DbName)
        {
            string rigionUseIdwhere = "";
            if (!string.IsNullOrEmpty(virualname))
            {
                rigionUseIdwhere = " and isnull([RegionUserID],0)='" + EscapeSqlValue(virualname) + "'";
            }
            else
            {
                rigionUseIdwhere = " and [RegionUserID] is null";
            }


            StringBuilder sql = new StringBuilder();
            bool havaData = false;
            //插入数据
            string strCount = string.Format("select count(*) from p_RegisterUser where [uniqueId]='{0}' {1}", EscapeSqlValue(uniqueid), rigionUseIdwhere);
            DataTable da = SQLDBManger.getDbHelper(DbName).Query(strCount).Tables[0];
            if (da.Rows.Count > 0)
            {
                if (int.Parse(da.Rows[0][0].ToString()) > 0)
                {
                    havaData = true;
                }
                else
                {
                    sql.Append("insert into [p_RegisterUser]([RegisterStyle],[uniqueId],[pCIdCode],[UserCode],[CompanyName],[Province],[City],[Person],[Tel],[UserCount],[payfor],[banben],[RegionUserID],[CreateDate])values('" + EscapeSqlValue(type) + "','" + EscapeSqlValue(uniqueid) +
                        "','" + EscapeSqlValue(pcid) + "','" + EscapeSqlValue(Cusercode) + "','" + EscapeSqlValue(Company) + "','" + EscapeSqlValue(Sheng) + "','" + EscapeSqlValue(Shi) + "','" + EscapeSqlValue(Person) + "','" + EscapeSqlValue(Tel) + "','" + EscapeSqlValue(Usercount) + "','" + EscapeSqlValue(PayFor)
                        + "','" + EscapeSqlValue(banben) + "','" + EscapeSqlValue(virualname) + "',getdate())");
                    havaData = SQLDBManger.getDbHelper(DbName).ExecuteSql(sql.ToString()) > 0 ? true : false;
                }
            }
            return havaData;
        }

        /// <summary>
        /// Returns one page of user_Regester rows, newest CreatDate first. Without a name filter,
        /// rows are limited by RegionUserId to children of parid. A non-empty name replaces that
        /// filter, so it searches Uid and remark across all rows. GetCustomerCount builds the same
        /// filter, so its count matches these pages.
        /// </summary>
        public override DataTable GetCustomer(string name, int pagesize, int page, string parid,string DBName)
        {
            string wheresql = "";
            if (!string.IsNullOrEmpty(parid))
            {
                wheresql = string.Format(" and RegionUserId in(select Uid from user_Regester where ParentID='{0}')", EscapeSqlValue(parid));
            }
            else
            {
                // The literal '' makes the subquery select children whose ParentID is the empty
                // string.
                wheresql = string.Format(" and RegionUserId in(select Uid from user_Regester where ParentID={0})", "''");
            }
            if (!string.IsNullOrEmpty(name))
            {
                wheresql = string.Format(" and  (Uid like '%{0}%' or remark like '%{0}%')",EscapeSqlValue(name));
            }
            // page is 1-based. With pagesize 20 and page 3, the bounds are 20*(3-1)+1 = 41 and
            // 20*3 = 60, giving rows 41 to 60.
            string strSql = string.Format(@"select * from(select *,ROW_NUMBER() OVER (Order by CreatDate DESC) AS  rowNum from user_Regester where 1=1 {0}) as tb where tb.rowNum between {1} * ({2}-1) + 1 and {1} * {2}", wheresql, pagesize, page);
            return SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }

        /// <summary>
        /// With parid "1001" it returns every user_Regester row except the one whose UID is "1001".
        /// With any other parid it returns that parent's direct children, and with no parid it
        /// returns every row.
        /// </summary>
        public override DataTable GetCustomerAdds(string parid, string DBName)
        {
            string wherend = "";
            if (!string.IsNullOrEmpty(parid))
            {
                if (parid.Equals("1001"))
                {
                    wherend = wherend + string.Format(" and UID not in ('{0}')", EscapeSqlValue(parid));
                }
                else
                {
                    wherend = wherend + string.Format(" and ParentId='{0}'", EscapeSqlValue(parid));
                }
            }
            string strSql = string.Format("select * from user_Regester where  1=1 {0}", wherend);
            return SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }

        /// <summary>
        /// Counts the rows GetCustomer pages through. A non-empty name again replaces the parent
        /// filter instead of adding to it.
        /// </summary>
        public override int GetCustomerCount(string name, string parid, string DBName)
        {
            string wheresql = "";
            if (!string.IsNullOrEmpty(parid))
            {
                wheresql = string.Format(" and RegionUserId in(select Uid from user_Regester where ParentID='{0}')", EscapeSqlValue(parid));
            }
            else
            {
                // With no parid, the count is limited to regions whose ParentID is an empty string.
                wheresql = string.Format(" and RegionUserId in(select Uid from user_Regester where ParentID={0})", "''");
            }
            if (!string.IsNullOrEmpty(name))
            {
                wheresql = string.Format(" and  (Uid like '%{0}%' or remark like '%{0}%')", EscapeSqlValue(name));
            }
            string strSql = string.Format("select count(1) from user_Regester where 1=1 {0}", wheresql);
            // GetFirstCell returns the single count value, and Convert.ToInt32 turns it into the
            // result.
            return Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(strSql));
        }

        /// <summary>
        /// Returns one page of the direct children of parid, using the same 1-based ROW_NUMBER
        /// bounds as GetCustomer. GetCustomerCountBack gives the matching total.
        /// </summary>
        public override DataTable GetCustomerBack(int pagesize,int page,string parid,string DBName)
        {
            string strSql = string.Format(@"select * from(select *,ROW_NUMBER() OVER (Order by CreatDate DESC) AS  rowNum from user_Regester where ParentId='{0}') as tb
                                            where tb.rowNum between {1} * ({2}-1) + 1 and {1} * {2}", EscapeSqlValue(parid), pagesize, page);
            return SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }
        public override int GetCustomerCountBack(string parid,string DBName)
        {
            string strSql = string.Format(@"select count(Id) from user_Regester where ParentId='{0}'", EscapeSqlValue(parid));
            return Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(strSql));
        }

        public override DataTable GetIndustryType(string DBName)
        {
            // Industry entries are the active RegionUser rows with Parent_ID 4 and Clevel 4.
            // AddTrade inserts new entries with these same two values, so they appear here.
            string strSql = "select [RegID],[Reg_Name] from RegionUser where delstylle=0 and Parent_ID=4 and Clevel=4";
            return SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }

        /// <summary>
        /// Hides an industry entry by setting delstylle to 1 for the RegID. AddTrade can reactivate
        /// it under the same name.
        /// </summary>
        public override bool DelTrade(int Nub,string DBName)
        {
            string strSql = string.Format("update RegionUser set delstylle=1 where RegID={0}", Nub);
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 0 ? true : false;
        }

        /// <summary>
        /// Looks up RegionUser by Reg_name only, not limited to industry rows, and reads just the
        /// first match. A flagged-deleted match is reactivated. An active match returns false, so a
        /// name cannot be added twice. With no match, a new row is inserted with an empty Reg_Code,
        /// Parent_Id 4, Cregion 0 and CLevel 4.
        /// </summary>
        public override bool AddTrade(string tradeName,string DBName)
        {
            string str = string.Format("select * from RegionUser where Reg_name='{0}'", EscapeSqlValue(tradeName));
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(str).Tables[0];
            if (dt != null && dt.Rows.Count > 0)
            {
                // delstylle is read as "True", the text a bit column gives once its boolean value
                // is converted to a string.
                if (dt.Rows[0]["delstylle"].ToString().Equals("True"))
                {
                    string sql = string.Format("update RegionUser set delstylle=0 where RegID={0}", dt.Rows[0]["RegID"]);
                    return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0 ? true : false;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                string sql = string.Format("insert into RegionUser(Reg_Name,Reg_Code,Parent_Id,Cregion,CLevel)values('{0}','',4,0,4)", EscapeSqlValue(tradeName));
                if (SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0)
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
        /// Returns one page of customers, newest CreatDate first, and puts the unpaged total in
        /// count. The filters on UID, company name and UserCount are combined with AND.
        /// </summary>
        public override DataTable GetData(string loginId,string cusname, string nub, int pageSize, int page,ref int count,string DBName)
        {
            string whereSql = "";
            if (!string.IsNullOrEmpty(loginId))
            {
                whereSql = string.Concat(whereSql, string.Format(" and UID='{0}'", EscapeSqlValue(loginId)));
            }
            if (!string.IsNullOrEmpty(cusname))
            {
                whereSql = string.Concat(whereSql, string.Format(" and (COMPANYNAME like '%{0}%')", EscapeSqlValue(cusname)));
            }
            if (!string.IsNullOrEmpty(nub))
            {
                whereSql = string.Concat(whereSql, string.Format(" and UserCount = '{0}'", EscapeSqlValue(nub)));
            }
            // Each user_Regester row is left-joined to the sum of UserCount for its CusCode in
            // p_RegisterUser, so customers without registrations get a null UserCountT. Grouping
            // by every listed column plus UserCountT keeps one row per customer. dusercode holds
            // the last 8 characters of DecryptCusCode, and deadlinetime holds DeadTime's time of
            // day to the second.
            string display = string.Format(@"select * from (SELECT *,ROW_NUMBER() OVER (Order by CreatDate DESC) AS  rowNum From ( select *,RIGHT(DecryptCusCode,8) as dusercode
                                    ,CONVERT(VARCHAR(20),CAST(user_Sql.DeadTime AS TIME(0))) as deadlinetime			
                                    ,SUM(usercount) AS 购买用户数
                                        from user_Regester user_Sql 
                                        left join
                                        (
                                         select UserCode,sum(UserCount) as UserCountT from p_RegisterUser group by UserCode
                                        ) p_RustSql
                                        on user_Sql.CusCode=p_RustSql.UserCode where 1=1 {2} Group By user_Sql.ID,user_Sql.UID,user_Sql.ParentId,user_Sql.QQ,user_Sql.CusCode,user_Sql.CreatDate,user_Sql.CompanyName,user_Sql.Remark,
                                        user_Sql.LoginState,user_Sql.Mac,user_Sql.LoginDate,user_Sql.CrackedTime,user_Sql.DeadTime,user_Sql.Versions,
                                        user_Sql.UserCount,user_Sql.LockedNum,user_Sql.CompanyAdress,user_Sql.MixNum,user_Sql.SetupTime,user_Sql.Sheng,user_Sql.Shi,user_Sql.PhonePersonal,
                                        user_Sql.UpdateCount,user_Sql.EndDate,user_Sql.TelPersonal,user_Sql.EditionType,user_Sql.GoodsVersion,user_Sql.NetVersionType,user_Sql.FPrice,user_Sql.CrackCount,
                                        user_Sql.LastLoginDate,user_Sql.RegisterType,user_Sql.ZaiXian,user_Sql.EnableBuyGoodsCate,user_Sql.ShowCGB,user_Sql.wdLastLoginTime,user_Sql.GltBDdwms,user_Sql.GltBDdwyy,p_RustSql.UserCountT
                                        ) as tables) as tb where tb.rowNum between {1} + 1 and {1} + {0} Order by tb.rowNum
                                        ", pageSize, page, whereSql);
            // Repeats the inner query of display without paging, with whereSql spliced between
            // "where 1=1 " and the GROUP BY. Changes to either query must be copied to the other,
            // or count and pages drift apart.
            string countnum = string.Concat(@"select count(1) from ( select *,RIGHT(DecryptCusCode,8) as dusercode
                                    ,CONVERT(VARCHAR(20),CAST(user_Sql.DeadTime AS TIME(0))) as deadlinetime			
                                    ,SUM(usercount) AS 购买用户数
                                        from user_Regester user_Sql 
                                        left join
                                        (
                                         select UserCode,sum(UserCount) as UserCountT from p_RegisterUser group by UserCode
                                        ) p_RustSql
                                        on user_Sql.CusCode=p_RustSql.UserCode where 1=1 ", whereSql, @"Group By user_Sql.ID,user_Sql.UID,user_Sql.ParentId,user_Sql.QQ,user_Sql.CusCode,user_Sql.CreatDate,user_Sql.CompanyName,user_Sql.Remark,
                                        user_Sql.LoginState,user_Sql.Mac,user_Sql.LoginDate,user_Sql.CrackedTime,user_Sql.DeadTime,user_Sql.Versions,
                                        user_Sql.UserCount,user_Sql.LockedNum,user_Sql.CompanyAdress,user_Sql.MixNum,user_Sql.SetupTime,user_Sql.Sheng,user_Sql.Shi,user_Sql.PhonePersonal,
                                        user_Sql.UpdateCount,user_Sql.EndDate,user_Sql.TelPersonal,user_Sql.EditionType,user_Sql.GoodsVersion,user_Sql.NetVersionType,user_Sql.FPrice,user_Sql.CrackCount,
                                        user_Sql.LastLoginDate,user_Sql.RegisterType,user_Sql.ZaiXian,user_Sql.EnableBuyGoodsCate,user_Sql.ShowCGB,user_Sql.wdLastLoginTime,user_Sql.GltBDdwms,user_Sql.GltBDdwyy,p_RustSql.UserCountT ) as tables"
                                        );

            // The count query runs first, and count is set before the page query runs.
            DataTable countDT = SQLDBManger.getDbHelper(DBName).Query(countnum).Tables[0];
            count = int.Parse(countDT.Rows[0][0].ToString());
            return SQLDBManger.getDbHelper(DBName).Query(display).Tables[0];
        }

        /// <summary>
        /// Runs the same grouped customer query as GetData without paging, for export.
        /// </summary>
        public override DataTable GetExcelData(string loginId, string cusname, string nub,string DBName)
        {
            string whereSql = "";
            if (!string.IsNullOrEmpty(loginId))
            {
                whereSql = string.Concat(whereSql, string.Format(" and UID='{0}'", EscapeSqlValue(loginId)));
            }
            if (!string.IsNullOrEmpty(cusname))
            {
                // The script-tag pattern matches without regard to case. The keyword pattern has
                // no IgnoreCase, so only lowercase keywords match.
                string regexstr = @"<script[^>]*?>.*?</script>";         
                string sqlstr = "@[\\s]+and|and[\\s]+@|exec|insert|select|delete|update|count|master|truncate|char|declare|'";

                // Any match returns an empty table instead of running the query. For example,
                // "Discount Trading" contains "count", and a name with an apostrophe also matches.
                if (Regex.IsMatch(cusname, regexstr, RegexOptions.IgnoreCase) || Regex.IsMatch(cusname, sqlstr))
                    return new DataTable();
                whereSql = string.Concat(whereSql, string.Format(" and (COMPANYNAME like '%{0}%')", EscapeSqlValue(cusname)));
            }
            if (!string.IsNullOrEmpty(nub))
            {
                whereSql = string.Concat(whereSql, string.Format(" and UserCount = '{0}'", EscapeSqlValue(nub)));
            }
            string strData = string.Format(@" select *,RIGHT(DecryptCusCode,8) as dusercode
                                            ,CONVERT(VARCHAR(20),CAST(user_Sql.DeadTime AS TIME(0))) as deadlinetime			
                                            ,SUM(usercount) AS 购买用户数
                                            from user_Regester user_Sql 
                                            left join
                                            (
                                             select UserCode,sum(UserCount) as UserCountT from p_RegisterUser group by UserCode
                                            ) p_RustSql
                                            on user_Sql.CusCode=p_RustSql.UserCode where 1=1 {0} Group By user_Sql.ID,user_Sql.UID,user_Sql.ParentId,user_Sql.QQ,user_Sql.CusCode,user_Sql.CreatDate,user_Sql.CompanyName,user_Sql.Remark,
                                            user_Sql.LoginState,user_Sql.Mac,user_Sql.LoginDate,user_Sql.CrackedTime,user_Sql.DeadTime,user_Sql.Versions,
                                            user_Sql.UserCount,user_Sql.LockedNum,user_Sql.CompanyAdress,user_Sql.MixNum,user_Sql.SetupTime,user_Sql.Sheng,user_Sql.Shi,user_Sql.PhonePersonal,
                                            user_Sql.UpdateCount,user_Sql.EndDate,user_Sql.TelPersonal,user_Sql.EditionType,user_Sql.GoodsVersion,user_Sql.NetVersionType,user_Sql.FPrice,user_Sql.CrackCount,
                                            user_Sql.LastLoginDate,user_Sql.RegisterType,user_Sql.ZaiXian,user_Sql.EnableBuyGoodsCate,user_Sql.ShowCGB,user_Sql.wdLastLoginTime,user_Sql.GltBDdwms,user_Sql.GltBDdwyy,p_RustSql.UserCountT"
                                        , whereSql);
            return SQLDBManger.getDbHelper(DBName).Query(strData).Tables[0];
        }

        public override DataTable GetCusName(string DBName)
        {
            // Returns up to 10 company names that appear on more than one user_Regester row, in
            // descending name order.
            string strData = "SELECT top 10 CompanyName FROM [user_Regester]  GROUP BY CompanyName HAVING count(*)>1 ORDER BY CompanyName DESC";
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(strData).Tables[0];
            return dt;
        }
    }
}
