/*
 * Reads customers and customer sign-in (location) records from a SQL Server database chosen on
 * each call by DBName, and deletes sign-in records. Every method builds its SQL text by
 * concatenation, passing caller strings through EscapeSqlValue to double single quotes before
 * placing them inside quoted literals; only the sign-in list also binds a parameter, @EtypeId.
 * Paging is done in SQL with ROW_NUMBER, where page is used as the number of rows to skip and
 * pagesize as how many to take. The sign-in list runs a count query and a page query over the same
 * filter string, then fills a computed minutes column in memory.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using DBUtility.DBManager;
using System.Data.SqlTypes;
namespace DBUtility.WEBEditionName
{
    public partial class ERPA8Lorlania : BaseWEBEditionName
    {
        /// <summary>
        /// 客户分级
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetBackcustomerSelect(int pagesize, int page, string parid, string DBName)
        {
            // An empty or null parent id becomes '-1', so the query still filters on ClassId
            // rather than dropping the filter; the count overload below treats an empty id
            // differently, matching a ClassId that is null or 0.
            if (string.IsNullOrEmpty(parid))
                parid = "-1";
            // Rows are numbered from 1 in id order, so the outer filter can cut out one window.
            string sql = @"select id,CustomerNo,customer_name from (
                 select ROW_NUMBER() OVER (ORDER  BY   id) AS Rid,
                *";

            sql += @" from [dbo].[Sys_Customer] where ClassId= '" + EscapeSqlValue(parid) + @"'
             )supcategory";
            // page is a row offset, not a page index: page=20 and pagesize=10 keep Rid 21 through
            // 30, and page=0 keeps rows 1 through pagesize.
            sql += @" where Rid>=" + (page + 1) + " and Rid<=" + (page + pagesize);
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        public override int GetBackcustomerSelect(string parid, string DBName)
        {
            string strWhere = "";
            if (string.IsNullOrEmpty(parid))
            {
                // With no parent id, customers whose ClassId is null or 0 are counted.
                strWhere += " and isnull(ClassId,0)=0  ";
            }
            else
            {
                strWhere += " and ClassId='" + EscapeSqlValue(parid) + "'";
            }

            // The result is the row count minus one: 5 matching customers return 4, and none
            // return -1.
            var sql = string.Format(@"select count(1)-1 from [dbo].[Sys_Customer] where 1=1  {0}", strWhere);

            return Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(sql));
        }

        /// <summary>        
        /// 获取客户签到记录        
        /// <param name="loginid"></param>         
        /// <param name="EtypeId"></param>       
        /// <param name="BtypeId"></param>
        /// <param name="BeginTime"></param>
        /// <param name="EndTime" ></param>
        /// <param name="page"></param>  
        /// <param name="pagesize" ></param>   
        /// <param name="count"></param>    
        /// <returns></returns>        
        public override DataTable GetBtypeSignList(string loginid, string EtypeId, string BtypeId, string BeginTime, string EndTime, int page, int pagesize, ref int count, string DBName, string maxAccuracy, string minAccuracy)
        {
            DataTable dt = new DataTable();
            StringBuilder strSql = new StringBuilder();
            string strWhere = "";
            // str_EtypeID stays empty unless both loginid and EtypeId are given; strWhere collects
            // the " and ..." clauses that both queries share.
            string str_EtypeID = "";

            // Without loginid no employee filter is added at all, and EtypeId has no effect even
            // though it is still bound as a parameter.
            if (!string.IsNullOrEmpty(loginid))
            {
                if (!string.IsNullOrEmpty(EtypeId))//不为空，加上角色权限
                {
                    if (EtypeId.Equals(loginid))
                    {
                        // The @EtypeId clause is appended inside the same parentheses, so a record
                        // must also belong to EtypeId; its value comes from the parameter
                        // dictionary passed to sql_table_cm.
                        str_EtypeID = " and t.EmployeeID = @EtypeId";
                        string str = @"('" + EscapeSqlValue(loginid) + "',t.Creator,(SELECT ot.succ from Sys_ObjectAll ot where ot.ObjectName = 'OrganizationInfo' and ot.ObjectId = '" + EscapeSqlValue(loginid) + "'))" + str_EtypeID;
                        strWhere += @" and ( t.EmployeeID in " + str + ")";
                    }
                    else
                    {
                        str_EtypeID = " and t.EmployeeID = @EtypeId";
                        // Because t.EmployeeID is itself in this IN list, the IN test holds for
                        // any non-null EmployeeID, which leaves the @EtypeId condition as the
                        // effective filter.
                        string str = @"(t.EmployeeID,t.Creator,(SELECT ot.succ from Sys_ObjectAll ot where ot.ObjectName = 'OrganizationInfo' and ot.ObjectId = '" + EscapeSqlValue(loginid) + "'))" + str_EtypeID;
                        strWhere += @" and ( t.EmployeeID in " + str + ")";
                    }

                }
                else
                {
                    // Without EtypeId the records are the login user's own plus those of employees
                    // listed as ChargeID for that user in V_DepChiefInfo; str_EtypeID is empty
                    // here, so nothing more is appended.
                    strWhere += @" and ( t.EmployeeID = '" + EscapeSqlValue(loginid) + @"'  
                              or t.EmployeeID in (select vd.ChargeID from V_DepChiefInfo vd where vd.EmployeeID='" + EscapeSqlValue(loginid) + "'))" + str_EtypeID;
                }
            }


            if (!string.IsNullOrEmpty(BtypeId))
            {
                strWhere += " and t.BusinessUnitID='" + EscapeSqlValue(BtypeId) + "'";
            }
            if (!string.IsNullOrEmpty(BeginTime))
            {
                // CreationTime is cut to its first 10 characters in style 120 (yyyy-mm-dd) and
                // compared as text, so BeginTime and EndTime must use that form; both bounds are
                // inclusive, so an EndTime day includes all of that day.
                strWhere += " and Convert(varchar(10),t.CreationTime,120)>='" + EscapeSqlValue(BeginTime) + "'";
            }
            if (!string.IsNullOrEmpty(EndTime))
            {
                strWhere += " and Convert(varchar(10),t.CreationTime,120)<='" + EscapeSqlValue(EndTime) + "'";
            }

            // Accuracy bounds are placed in quoted literals, and the column name is not qualified
            // by a table alias.
            if (!string.IsNullOrEmpty(minAccuracy))
            {
                strWhere += " and Accuracy >= '" + EscapeSqlValue(minAccuracy) + "'";
            }
            if (!string.IsNullOrEmpty(maxAccuracy))
            {
                strWhere += " and Accuracy <= '" + EscapeSqlValue(maxAccuracy) + "'";
            }

            // The first query gives the total matching rows for the ref count; it uses the same
            // filter but not the Plugin_Location_Records01 join that the page query adds.
            strSql.Append(@"select count(1)");
            strSql.Append(@" from [dbo].[Plugin_Location_Records] t left join [dbo].[Sys_Customer] c on t.[BusinessUnitID]=c.[id]
                left join [dbo].[Sys_Employee] s on s.[EmployeeID] = t.[Creator] ");

            strSql.Append(string.Format(@" where 1=1 {0} ", strWhere));
            strSql.Append(@" ");

            dt = SQLDBManger.getDbHelper(DBName).sql_table_cm(strSql.ToString(), new DataTable(), new Dictionary<string, object> { { "@EtypeId", EtypeId } });

            // The count is read from the single cell of the one-row result.
            count = Convert.ToInt32(dt.Rows[0][0]);

            strSql = new StringBuilder();
            strSql.Append(@"select t.creator,t.LocatiTime,t.Address,t.Remark,t.cname,t.ename,
                                                t.BusinessUnitID,t.Abstract,BusinessUnitName,t.Remark,t.Id,t.[Accuracy],t.CreationTime,'' as ENename  ");
            // The inner query numbers rows newest first; cname and ShortCode come from alias c,
            // which here is Plugin_Location_Records01, not Sys_Customer as in the count query.
            strSql.Append(@"     from (select ROW_NUMBER() OVER (ORDER BY t.CreationTime desc) AS Row_number, 
                                                t.creator,t.LocatiTime,t.Address,t.Remark,c.customer_name as cname,s.EmployeeName as ename,
                                                t.Id,t.CreationTime,t.BusinessUnitID,t.Abstract,s.EmployeeID ,BusinessUnitName,c.ShortCode,t.[Accuracy] ");
            // A Plugin_Location_Records01 row is joined when it has the same BusinessUnitID and
            // its InBusinessTime to OutBusinessTime span covers the record's CreationTime, with a
            // null OutBusinessTime treated as still open.
            strSql.Append(@"
                from [dbo].[Plugin_Location_Records] t left join [dbo].[Sys_Customer] tl on t.[BusinessUnitID]=tl.[id]
                left join [dbo].[Sys_Employee] s on s.[EmployeeID] = t.[Creator]  
                left join [dbo].[Plugin_Location_Records01] c on t.[BusinessUnitID]=c.[BusinessUnitID] 
                and t.CreationTime>=c.InBusinessTime and (t.CreationTime<=c.OutBusinessTime or c.OutBusinessTime is null)");
            strSql.Append(string.Format(@" where 1=1 {0} ", strWhere));
            // Same offset rule as the customer list: page=0 and pagesize=20 keep rows 1 to 20,
            // newest first.
            strSql.Append(@"  ) t 
               where Row_number>=" + (page + 1) + " and Row_number<=" + (page + pagesize) + " order by t.CreationTime desc  ");

            dt = SQLDBManger.getDbHelper(DBName).sql_table_cm(strSql.ToString(), new DataTable(), new Dictionary<string, object> { { "@EtypeId", EtypeId } });

            // ENename starts as the empty string from the query and is filled here with a number
            // of minutes.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // Rows without LocatiTime keep an empty ENename unless the previous row's
                // neighbour step below writes one.
                if (dt.Rows[i]["LocatiTime"].ToString() != "")
                {
                    DateTime dt1;
                    DateTime dt2;

                    dt1 = Convert.ToDateTime(dt.Rows[i]["LocatiTime"]);

                    TimeSpan t1 = dt1.Subtract(Convert.ToDateTime(dt.Rows[i]["CreationTime"]));
                    // Minutes from CreationTime to LocatiTime, with group separators and at most
                    // two decimals: a LocatiTime 90 seconds after CreationTime gives "1.5", and
                    // one 15 minutes before gives "-15". CreationTime must not be null here,
                    // because Convert.ToDateTime cannot convert DBNull.
                    dt.Rows[i]["ENename"] = double.Parse((t1.TotalMinutes).ToString()).ToString("#,################0.##");

                    if (i != (dt.Rows.Count - 1))
                    {
                        // The neighbour step applies only when the next, older row has the same
                        // BusinessUnitName but a different creator, and its CreationTime falls on
                        // the same day.
                        if (dt.Rows[i]["BusinessUnitName"].ToString() == dt.Rows[i + 1]["BusinessUnitName"].ToString()
                            && dt.Rows[i]["creator"].ToString() != dt.Rows[i + 1]["creator"].ToString())
                        {
                            dt1 = Convert.ToDateTime(dt.Rows[i]["CreationTime"].ToString());
                            string str1 = dt1.ToString("yyyy-MM-dd");
                            dt1 = Convert.ToDateTime(dt.Rows[i + 1]["CreationTime"].ToString());
                            // Both dates are reduced to yyyy-MM-dd text, so only the calendar day
                            // is compared.
                            if (str1 == dt1.ToString("yyyy-MM-dd"))
                            {
                                dt2 = Convert.ToDateTime(dt.Rows[i + 1]["CreationTime"]);
                                TimeSpan t2 = dt2.Subtract(Convert.ToDateTime(dt.Rows[i]["LocatiTime"]));
                                // The next row gets the minutes from this row's LocatiTime to its
                                // own CreationTime; the loop reaches that row next, and if its
                                // LocatiTime is set, its own value overwrites this one, so this
                                // value survives only when that row has no LocatiTime.
                                dt.Rows[i + 1]["ENename"] = double.Parse((t2.TotalMinutes).ToString()).ToString("#,################0.##");
                            }
                        }
                    }
                }

            }
            return dt;
        }
        /// <summary>        
        /// 根据客户姓名、 登录帐号及客户编号获取客户信息       
        /// <param name="fullname"></param>   
        /// <param name="loginname" ></param>       
        /// <param name="usercode"></param>     
        /// <returns></returns>        
        public override DataTable GetCollectionInfoList(string fullname, string loginname, string usercode, string DBName)
        {
            string strWhere = string.Empty;
            // Each filter is a contains match; only quotes are escaped, so % and _ typed by the
            // caller still act as LIKE wildcards. With no filters every customer row is returned.
            if (!string.IsNullOrEmpty(fullname))
            {
                strWhere += " and customer_name like '%" + EscapeSqlValue(fullname) + "%'";
            }
            if (!string.IsNullOrEmpty(loginname))
            {
                strWhere += " and LoginName like '%" + EscapeSqlValue(loginname) + "%'";
            }
            if (!string.IsNullOrEmpty(usercode))
            {
                strWhere += " and CustomerNo like '%" + EscapeSqlValue(usercode) + "%'";
            }

            StringBuilder strSql = new StringBuilder();
            // CreationTime in the result is ModifiedOn cut to yyyy-mm-dd, and CreatorName is
            // produced by dbo.fn_GetDictionary from Creator.
            strSql.Append(@"select  [id],[customer_no],[CustomerNo],[customer_name],[Address1]
                                                  ,[Email] ,dbo.[fn_GetDictionary](Creator) as CreatorName
                                                  ,Convert(varchar(10),[ModifiedOn],120) as CreationTime,[img_src],[phone_office] from [dbo].[Sys_Customer]");
            strSql.Append(@" where 1=1 " + strWhere);

            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
        /// <summary>
        /// 根据编号ID删除签到记录
        /// </summary>
        /// <param name="nub"></param>
        /// <returns></returns>
        public override int DeleteCollectionInfo(string nub, string DBName)
        {
            // A null nub comes back from EscapeSqlValue as null, and string.Format writes null as
            // empty, so the statement then targets id ''.
            string sql = string.Format(@"delete from Plugin_Location_Records where id = '{0}'", EscapeSqlValue(nub));
            // Returns the value ExcueNoQuery reports for the delete.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside the '...' literal it is placed in;
        /// no other character is changed, and null is returned as null.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
