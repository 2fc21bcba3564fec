/*
 * Runs SQL Server queries and updates for daily signature-image counts, customer call-plan fields,
 * saved customer-list filters (BTypeLode) and the ordered customers inside each filter. Each
 * method doubles single quotes in its string inputs with QuoteSafe, concatenates them into T-SQL
 * text and hands the text to the helper returned by SQLDBManger.getDbHelper(DBName), so DBName
 * selects the database on every call. The paged readers first run a separate COUNT query into the
 * ref count and then fetch one window of rows, treating page as a number of rows to skip, not a
 * page index. The methods keep no state of their own between calls.
 */
using System;
using System.Linq;
using System.Text;
using Model;
using System.Data;
using DBUtility.DBManager;

namespace DBUtility.WEBEditionName
{
    public partial class ERPV3DravoZo90 : BaseWEBEditionName
    {
        /// <summary>
        /// 根据条件查询签收图片列表信息
        /// </summary>
        /// <param name="starttime">开始时间</param>
        /// <param name="endtime">结束时间</param>
        /// <param name="btypeid">客户ID</param>
        /// <param name="ifs">是否屠场端</param>
        /// <param name="chk1">已分摊</param>
        /// <param name="chk2">没分摊</param>
        /// <returns>列表</returns>
        public override System.Data.DataTable GetCusSignimageCountList(string starttime, string endtime, string btypeid, string ifs, string chk1, string chk2, string DBName)
        {
            // Only the three values that end up inside quoted literals are quoted; ifs, chk1 and
            // chk2 are only compared in C# and never reach the SQL text.
            btypeid = QuoteSafe(btypeid);
            starttime = QuoteSafe(starttime);
            endtime = QuoteSafe(endtime);
            DataTable dt = new DataTable();
            StringBuilder strSql = new StringBuilder();
            string str1 = "";
            string str2 = "";
            string str3 = "";
            // With ifs "1" the customer is matched by SCustomer.OwnerGroup instead of by BTypeID,
            // and str2/str3 get no customer condition, only the date bounds added below.
            if (ifs == "1")
            {
                if (string.IsNullOrEmpty(btypeid))
                {
                    btypeid = "ZZZZZZ";
                }
                str1 = " and S.BTypeID in (select BTypeID from SCustomer where OwnerGroup='" + btypeid + "') ";
            }
            else
            {
                if (!string.IsNullOrEmpty(btypeid))
                {
                    str1 = " and S.BTypeID='" + btypeid + "' ";
                    str2 = " and BTypeID='" + btypeid + "'";
                    str3 = " and zzd.CustomerID = '" + btypeid + "'";
                }
            }
            // bid is used as a LIKE prefix in the second and third branches; an empty bid gives
            // LIKE '%', which matches every BTypeID or CustomerID.
            string bid = "";
            if (btypeid == "ZZZZZZ")
            {
                bid = "";
            }
            else
            {
                bid = btypeid;
            }
            // Dates are compared as text in style 23 (yyyy-mm-dd), so starttime and endtime must
            // use that format for the string comparison to order correctly; both bounds are
            // inclusive.
            if (!string.IsNullOrEmpty(starttime))
            {
                str2 = str2 + " and CONVERT(varchar(100),start,23)>= '" + starttime + "'";
                str3 = str3 + " and CONVERT(varchar(100),zzd.CreateDate,23)>= '" + starttime + "'";
            }
            if (!string.IsNullOrEmpty(endtime))
            {
                str2 = str2 + " and CONVERT(varchar(100),start,23)<= '" + endtime + "'";
                str3 = str3 + " and CONVERT(varchar(100),zzd.CreateDate,23)<= '" + endtime + "' ";
            }
            // aa keeps summary rows by two switches. chk1 "1" keeps rows with zdsl>0, chk2 "2"
            // keeps rows with weizdd>0, and an unticked switch adds the always-false 1=0. Example:
            // chk1 "1", chk2 "0" gives " and (AA.zdsl>0 or 1=0)", and both unticked give "(1=0 or
            // 1=0)", which returns no rows.
            string aa = string.Empty;
            if (chk1 == "1")
            {
                aa += " and (AA.zdsl>0";
            }
            else
            {
                aa += " and (1=0";
            }

            if (chk2 == "2")
            {
                aa += " or AA.weizdd>0)";
            }
            else
            {
                aa += " or 1=0)";
            }

            // The row number is assigned over the combined union, newest day first, so nid runs
            // across all three source labels.
            strSql.Append(@"select ROW_NUMBER() OVER(ORDER BY AA.zddtime desc) AS nid,* from (");
            // First branch: per-day totals of the si and sa columns from xsThd2, grouped by the
            // sign date.
            strSql.Append(@" SELECT CONVERT(varchar(100), S.SignTime, 23) as zddtime,'前端' as KHzdd,");
            strSql.Append(@" Isnull(sum(S.si),0) AS zdsl,Isnull(sum(S.sa),0) AS weizdd");
            strSql.Append(@" FROM xsThd2 AS S");
            strSql.Append(" WHERE S.DeleteFlag IS NULL" + str1 + " and S.SignTime IS not null");
            strSql.Append(" group by CONVERT(varchar(100), S.SignTime, 23)");
            strSql.Append(" union all ");
            // Second branch: per day of start in XsThd, counts rows with a signature image as zdsl
            // and rows without one as weizdd, limited to rows whose settleTypeID is an empty
            // string.
            strSql.Append(@" select CONVERT(varchar(100),start,23) as zddtime,'后端' as KHzdd,
Isnull(sum(CASE WHEN  Signimage IS not null THEN 1 ELSE 0 END),0) AS zdsl, 
Isnull(sum(CASE WHEN  Signimage IS null THEN 1 else 0 END ),0) AS weizdd from XsThd where BTypeID like '" + bid + "%'");
            strSql.Append(" and start IS not null and settleTypeID=''");
            strSql.Append(" " + str2);
            strSql.Append(" and BTypeID in (select BTypeID from SCustomer where BTypeID like '" + bid + "%')");
            strSql.Append(" group by CONVERT(varchar(100),start,23)");
            // Third branch: one row per creation day in zctCustomerYard, with both counts fixed at
            // 0.
            strSql.Append(" union all select CONVERT(varchar(100),zzd.CreateDate,23) as zddtime,'堆场' as KHzdd,0 AS zdsl,0 AS weizdd FROM dbo.zctCustomerYard AS zzd where zzd.CustomerID like '" + bid + "%'");
            strSql.Append(" and zzd.CreateDate IS not null");
            strSql.Append(" and zzd.CustomerID in (select BTypeID from SCustomer where BTypeID like '" + bid + "%')");
            strSql.Append(" " + str3);
            // The outer filter keeps only days that also occur as a start date in XsThd or a sign
            // date in xsThd2 for the same BTypeID prefix, then applies the aa switches.
            strSql.Append(" group by CONVERT(varchar(100),zzd.CreateDate,23)) AA where (AA.zddtime in (select CONVERT(varchar(100),start,23) from XsThd where BTypeID like '" + bid + "%') or AA.zddtime in (select CONVERT(varchar(100),SignTime,23) from xsThd2 where BTypeID like '" + bid + "%'))" + aa);
            dt = SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
            return dt;
        }
        /// <summary>
        /// 基础档案-详情-呼车计划-新建呼车计划
        /// </summary>
        /// <returns></returns>
        public override int NewSeniorCallPlanning(string billid,string etypeid,string date,string name, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // The VALUES list builds a single one-row table P keyed by SID and joined to
            // SCustomer, so only the customer whose SID equals billid is updated. date fills both
            // CallingPlanTime and CallingPlanTime2, and the remark is a fixed label followed by
            // the server clock time in yyyy/MM/dd HH:mm:ss.
            strSql.Append("update C set C.CallingPlanClerkID=P.ClerkID, C.CallingPlanLastWeek=P.PlanWeek, C.CallingPlanTime=P.PlanTime, C.CallingPlanTime2=P.PlanTime2, C.CallingPlanRemark=P.Remark"
                + " from SCustomer AS C inner join (values('" + QuoteSafe(billid) + "','" + QuoteSafe(etypeid) + "','" + QuoteSafe(name) + "','" + QuoteSafe(date) + "','" + QuoteSafe(date) + "','高级呼车计划备注："
                + System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") + "')) AS P(SID,ClerkID,PlanWeek,PlanTime,PlanTime2,Remark) ON C.SID=P.SID");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }
        /// <summary>
        /// 基础档案-详情-呼车计划-修改呼车计划
        /// </summary>
        /// <returns></returns>
        public override int UpdateSeniorCallPlanning(string billid, string etypeid, string date, string name,string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Sets the same four call-plan columns as NewSeniorCallPlanning, with date written to
            // both time columns, but leaves CallingPlanRemark as it was.
            strSql.Append("update SCustomer set  CallingPlanClerkID='" + QuoteSafe(etypeid) + "',  CallingPlanLastWeek='" + QuoteSafe(name) + "',  CallingPlanTime='" + QuoteSafe(date) + "',  CallingPlanTime2='" + QuoteSafe(date) + "' "
                + " where SID='" + QuoteSafe(billid) + "'");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }
        /// <summary>
        /// 根据标识为查询客户档案(详细信息)
        /// </summary>
        /// <param name="billid">唯一标识</param>
        /// <param name="customerid">客户ID</param>
        /// <returns></returns>
        public override DataTable SelectCustomersByCusId(string billid, string customerid,string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // The OR matches a row by either key, so the result can hold two different customers
            // when billid and customerid point to separate rows.
            strSql.Append("select * from SCustomer where SID='"+ QuoteSafe(billid) + "' or BTypeID='"+ QuoteSafe(customerid) + "'");
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
        /// <summary>
        /// 客户管理列表加载专用-增加载分页
        /// </summary>
        public override DataTable GetTableBtypeLode(int page, int pagesize, ref int count, string DBName)
        {
            // The count covers every BTypeLode row, without the user joins the page query adds.
            string str = " SELECT COUNT(1) FROM BTypeLode as B ";
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(str);
            StringBuilder strSql = new StringBuilder();
            //行号
            strSql.Append(@"select * from (select ROW_NUMBER()OVER(order BY B.LodeType,B.KeySort,B.CreateDate,B.Number DESC)AS Nid,B.num,B.LodeType,B.CreateDate,
                        B.KeySort,B.SelectCond,B.LodeName,B.TypeName,E.Description as CreateUser from BTypeLode AS B inner join Users AS U ON
                        B.CreateUser=U.XUserID inner join EUser AS E ON U.AuxPropOID=E.SID) K where nid between " + (page + 1) + " and " + (page + pagesize) + "");
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
        /// <summary>
        /// 检索是否存在相同条件的筛选
        /// </summary>
        public override int ifExistLodeName(string lodeName, string type, string etypeid, string DBName)
        {
            //此处跟mysql不一样，是TypeName可以有多种
            var sql = "select * from BTypeLode where LodeName='" + QuoteSafe(lodeName) + "' and LodeType='' and CreateUser='" + QuoteSafe(etypeid) + "'";
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            return dt.Rows.Count;
        }
        /// <summary>
        /// 根据单号删除客户列表筛选
        /// </summary>
        public override int DeleteBtypeLode(string num, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Both statements run in one batch: the filter row is deleted only when its TypeName
            // is ERP_KHLB, while the TypeLodeSales rows with the same Num are deleted regardless
            // of TypeName.
            strSql.Append("delete from BTypeLode where TypeName='ERP_KHLB' and Num='"+ QuoteSafe(num) + "' ");
            strSql.Append(";DELETE FROM TypeLodeSales where  Num='"+ QuoteSafe(num) + "'");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }
        /// <summary>
        /// 系统管理-功能页面-批量设置功能权限-2020/10/16
        /// </summary>
        /// <returns></returns>
        public override DataTable GetBelratorUserRight(int page, int pagesize, ref int count, string loginid,string DBName)
        {
            loginid = QuoteSafe(loginid);
            // The count is taken from bqx for this login only, separately from the union that
            // builds the page.
            string str = string.Format(@" SELECT COUNT(1) FROM bqx AS B where B.XuserID='{0}' ", loginid);
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(str);
            // rightSql unions two result sets for the same login: rights joined from CashClass
            // with unit and user descriptions from local tables, and the raw bQx rows labelled
            // with a fixed description, whose names are read from the StdCoreMDB user tables.
            string rightSql = "SELECT B.SID,B.Description,c.XuserID,X.UnitName,c.BillDate,c.CancelFlag,S.Description AS CreateUserDescription,S1.UserName AS XiuGaiUserDescription,"
                + "S2.Description as AuditUserDescription FROM CashClass AS B left join bqx as c on B.SID = c.BTypeID left join UserUnit as X ON c.XUnitID=X.SID"
                + " left join EUser as S1 ON c.XuserID=S1.XuserID"
                + " left join EUser as S2 ON c.auditor=S2.SID left join EUser as S ON c.CreateUser = S.SID"
                + " where c.XuserID='" + loginid + "' UNION ALL SELECT BTypeID, '现金-帐号' as description, XuserID, a1.U_Name as UnitName, BillDate, CancelFlag, "
                + " a5.USERNAME AS CreateUserDescription, a3.USERNAME AS XiuGaiUserDescription, a4.USERNAME AS AuditUserDescription "
                + " FROM bQx AS a left join StdCoreMDB.dbo.SYSU_USEROG AS a1 ON a.XUnitID=a1.SY_U_UID left join"
                + " StdCoreMDB.DBO.SYS_USERS AS a2 ON a.XuserID = a2.USERID left join StdCoreMDB.DBO.SYS_USERS AS a3 ON a.XuserID = a3.USERID left join"
                + " StdCoreMDB.DBO.SYS_USERS AS a4 ON a.auditor = a4.USERID left join StdCoreMDB.DBO.SYS_USERS AS a5 ON a.CreateUser = a5.USERID "
                + " where XuserID='" + loginid + "'";
            // Paging by exclusion: take the first pagesize rows by SID that are not among the
            // first page SIDs. Example: page 20 and pagesize 10 skip the 20 lowest SIDs and return
            // the next 10; rightSql is embedded twice for this.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select top " + pagesize + " * from (");
            strSql.Append("select K.SID,K.Description,K.XuserID,K.UnitName,K.BillDate,K.CancelFlag,");
            strSql.Append("K.CreateUserDescription,K.XiuGaiUserDescription,K.AuditUserDescription from (");
            strSql.Append(rightSql);
            strSql.Append(") K");
            strSql.Append(" where K.SID not in (select top " + page + " SID from (");
            strSql.Append(rightSql);
            strSql.Append(") K");
            strSql.Append(" order by SID)");
            strSql.Append(") T order by T.SID");
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
        /// <summary>
        /// 客户列表加载专用-根据表名检索其中的筛选语句,增加载分页
        /// </summary>
        public override DataTable GetTableBtypeLodeBysale(int page, int pagesize, ref int count, string strWhere, string DBName)
        {
            // strWhere here is a TypeName value that is placed inside a quoted literal, not a
            // WHERE clause.
            strWhere = QuoteSafe(strWhere);
            string str = string.Format(@"select COUNT(1) from BTypeLode as B where B.TypeName ='{0}' ", strWhere);
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(str);
            StringBuilder strSql = new StringBuilder();
            // Same ordering and offset paging as GetTableBtypeLode, but creator names come from
            // StdCoreMDB.dbo.SYS_USERS and the rows are limited to one TypeName.
            strSql.Append(string.Format(@"SELECT * FROM (SELECT ROW_NUMBER()OVER(order BY B.LodeType,B.KeySort,B.CreateDate ,B.Number DESC)AS Nid,
                        B.num,B.LodeType,B.KeySort,B.SelectCond,B.LodeName,B.TypeName,U.USERNAME AS opid,B.CreateDate FROM BTypeLode AS B  INNER JOIN StdCoreMDB.dbo.SYS_USERS AS U ON B.CreateUser=U.USERID  where B.TypeName='{0}'
                        )K where nid between " + (page + 1) + " and " + (page + pagesize) + "", strWhere));
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
        /// <summary>
        /// 客户详细信息页面-循环显示客户筛选
        /// </summary>
        public override DataTable GetCustomeresByLode(string strWhere, string DBName)
        {
            strWhere = QuoteSafe(strWhere);
            StringBuilder strSql = new StringBuilder();
            // Returns every filter of one TypeName with its stored selection text, unpaged and in
            // no fixed order.
            strSql.Append(string.Format(@"Select BLodeSID,LodeName,SelectCond from BTypeLode where TypeName='{0}'", strWhere));
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
        /// <summary>
        /// 资源管理-客户信息管理-客户详细信息页面-第二个区块列表-加载专用-自动更新--分页
        /// （筛选分页）
        /// </summary>
        public override DataTable Getlodecus(int page, int pagesize, ref int count, string strWhere, string DBName)
        {
            // strWhere holds the BTypeLodeSID of one filter; the count and the page both use it.
            strWhere = QuoteSafe(strWhere);
            string str = string.Format(@"SELECT COUNT(1) FROM BTypeLodeCus AS B WHERE B.BTypeLodeSID='{0}' ", strWhere);
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(str);
            StringBuilder strSql = new StringBuilder();
            // The LEFT JOIN encloses the inner join of Users and EUser and is matched on USERNAME,
            // so a row is kept with a null opid when no Users/EUser pair exists. Numbering is by
            // KeySort ascending, then CreateDate descending.
            strSql.Append(string.Format(@"select * from (select ROW_NUMBER()OVER(order BY B.KeySort,B.CreateDate DESC)AS Nid,B.CreateDate,C.FullName  as opid,
                        B.BTypeLodeSID,B.SID,B.CustomerID,B.KeySort from BTypeLodeCus AS B inner JOIN StdCoreMDB.DBO.SYS_USERS as U on B.CreateUser=U.USERID LEFT JOIN Users AS usser
                        INNER JOIN EUser AS C ON usser.AuxPropOID=C.SID ON U.USERNAME=usser.XUserID WHERE B.BTypeLodeSID='{0}'
                        ) K where nid between " + (page + 1) + " and " + (page + pagesize) + "", strWhere));
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
        /// <summary>
        /// 客户详细信息页面--修改列表项目中客户的排序的值
        /// </summary>
        public override int UpOrDownCustomersByLode(string lodeid, string sort, string num, string operation, string DBName)
        {
            lodeid = QuoteSafe(lodeid);
            sort = QuoteSafe(sort);
            num = QuoteSafe(num);
            StringBuilder strSql = new StringBuilder();
            // Swaps positions by rewriting KeySort relative to sort. With operation "1" and sort
            // 5, the neighbour with the highest KeySort below the customer's becomes 4 and the
            // customer itself becomes 6. Otherwise the neighbour with the lowest KeySort above
            // becomes 6 and the customer becomes 4.
            if (operation == "1")
            {
                // '5'-1 is evaluated by SQL Server converting the quoted text to a number because
                // int has higher type precedence, so sort must hold digits only. The neighbour is
                // updated first, while the customer still has its old KeySort to compare against.
                strSql.Append(@"update BTypeLodeCus set KeySort='"+ sort + "'-1 where SID in (select SID from (select top 1 SID from BTypeLodeCus where BtypeLodeSID='"+ lodeid + "' and KeySort<(select top 1 KeySort from BTypeLodeCus where BTypeLodeSID='"+ lodeid + "' and CustomerID='"+ num + "') "
                   + " order by KeySort desc,CustomerID desc ) A) "
                   + " update BTypeLodeCus set KeySort='"+ sort + "'+1 where SID IN (select SID from (SELECT TOP 1 SID FROM BTypeLodeCus  where KeySort<='"+ sort + "' and CustomerID='"+ num + "' and BTypeLodeSID='"+ lodeid + "'  "
                   + " order by KeySort desc,CustomerID desc ) S)");
            }
            else
            {
                // Mirror of the branch above: neighbours are searched upward in ascending order,
                // with CustomerID breaking ties between equal KeySort values.
                strSql.Append(@"update BTypeLodeCus set KeySort='"+ sort + "'+1 where SID in (select SID from (select top 1 SID from BTypeLodeCus where BtypeLodeSID='"+ lodeid + "' and KeySort>(select top 1 KeySort from BTypeLodeCus where BTypeLodeSID='"+ lodeid + "' and CustomerID='"+ num + "') "
                     + " order by KeySort asc,CustomerID asc ) A) "
                     + " update BTypeLodeCus set KeySort='"+ sort + "'-1 where SID IN (select SID from (SELECT TOP 1 SID FROM BTypeLodeCus  where KeySort>='"+ sort + "' and CustomerID='"+ num + "' and BTypeLodeSID='"+ lodeid + "'  "
                     + " order by KeySort asc,CustomerID asc ) S)");
            }
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a T-SQL string literal, for
        /// example O'Neil becomes O''Neil; null is returned as null, and its concatenation then
        /// adds nothing to the SQL text.
        /// </summary>
        private static string QuoteSafe(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
