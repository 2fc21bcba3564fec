/*
 * Data-access helpers for a mobile client cover a visit-rate chart, a visit plan lookup, adding
 * visit plans, the database server's time, and notice, promotion and recommendation lists. Every
 * method builds SQL text by concatenation and runs it through SQLDBManger.getDbHelper(DbName),
 * with EscapeSqlText doubling single quotes in values placed inside literals. GetBaiFangLv follows
 * a fixed order: ensure two scratch tables exist, refill them from sales, update them one row at a
 * time from a visit query, then read back the first table. The three list methods return the same
 * Promote* column aliases, so callers can handle notices, promotions and recommendations alike.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using DBUtility.DBManager;
using Model.JsonClass;

namespace DBUtility.PhoneInterface
{
    public abstract partial class BasePhoneInterface
    {
        /// <summary>
        /// 说明：查询指定客户的拜访率
        /// </summary>
        /// <param name="DbName"></param>
        /// <returns></returns>
        public DataTable GetBaiFangLv(string DbName, string eid, string bdate, string edate)
        {
            DataTable dt = new DataTable();
            StringBuilder strsql = new StringBuilder();
            #region 本月总销量
            // Looks up a user table with this name in sysobjects; an empty result from sqltoname
            // is taken to mean the table does not exist yet, and it is created once.
            string b_sql = @"select  OBJECT_NAME(id) from   sysobjects  where  xtype='U' and OBJECT_NAME(id)='Chart_Tmp_MonthSalesAmt'";
            string b_Tablename = SQLDBManger.getDbHelper(DbName).sqltoname(b_sql, 0);
            if (b_Tablename == "")
            {
                strsql = new StringBuilder();
                strsql.Append(@"CREATE TABLE [dbo].[Chart_Tmp_MonthSalesAmt](
	                                [KSName] [nvarchar](50) NULL,
	                                [FatherKSName] [nvarchar](50) NULL,
	                                [BName] [nvarchar](50) NULL,
	                                [SumSalAmt] [decimal](18, 2) NULL
                                ) ON [PRIMARY] ");
                int Chart_Tmp_MonthSalesAmt_Index = SQLDBManger.getDbHelper(DbName).ExecuteSql(strsql.ToString()) > 0 ? 1 : 0;
            }
            strsql = new StringBuilder();
            // The delete and the insert go out as one batch, so the scratch table holds only the
            // rows written by the latest call for this database and every call replaces its whole
            // contents.
            strsql.Append(@"delete from Chart_Tmp_MonthSalesAmt ");
            strsql.Append(@"insert into Chart_Tmp_MonthSalesAmt(KSName,FatherKSName,BName,SumSalAmt) ");
            // Sums FactAmt per KSName, FatherKSName and supplier full name over Belrator_Sale rows
            // with status 1, 2, 3, 5, 6 or 8, joined to organisation rows by Eid; the left join
            // leaves BName null for sales whose Btypeid has no SupplierBTypeInfor row.
            strsql.Append(@"select Done.KSName,Done.FatherKSName,COMM.FullName,sum(Done.FactAmt) as SumSalAmt from ");
            strsql.Append(@"(select SYS.KSName,SYS.FatherKSName,Sale.Btypeid,FactAmt from Belrator_SystemOrganizational ");
            strsql.Append(@"SYS inner join Belrator_Sale Sale on Sale.Eid=SYS.Eid where Sale.Status in('1','2','3','5','6','8') and Sale.Billdate='");
            strsql.Append(@" left join SupplierBTypeInfor COMM on COMM.BTypeID=Done.Btypeid");
            strsql.Append(@" GROUP BY KSName,FatherKSName,COMM.FullName");
            int Chart_Tmp_MonthSalesAmt = SQLDBManger.getDbHelper(DbName).ExecuteSql(strsql.ToString());
            #endregion

            #region 主力客户
            // Same create-if-missing check as above, for the second scratch table.
            string m_sql = @"select  OBJECT_NAME(id) from   sysobjects  where  xtype='U' and OBJECT_NAME(id)='Chart_Tmp_MainCustomer'";
            string m_Tablename = SQLDBManger.getDbHelper(DbName).sqltoname(m_sql, 0);
            if (m_Tablename == "")
            {
                strsql = new StringBuilder();
                strsql.Append(@"CREATE TABLE [dbo].[Chart_Tmp_MainCustomer](
	                                [KSName] [nvarchar](50) NULL,
	                                [FatherKSName] [nvarchar](50) NULL,
	                                [BName] [nvarchar](50) NULL,
	                                [SumSalAmt] [decimal](18, 2) NULL
                                ) ON [PRIMARY] ");
                int Chart_Tmp_MainCustomer_Index = SQLDBManger.getDbHelper(DbName).ExecuteSql(strsql.ToString()) > 0 ? 1 : 0;
            }
            strsql = new StringBuilder();
            // Built from the same statement text as the monthly sales block, so both scratch
            // tables are refilled from one query shape.
            strsql.Append(@"delete from Chart_Tmp_MainCustomer ");
            strsql.Append(@"insert into Chart_Tmp_MainCustomer(KSName,FatherKSName,BName,SumSalAmt) ");
            strsql.Append(@"select Done.KSName,Done.FatherKSName,COMM.FullName,sum(Done.FactAmt) as SumSalAmt from ");
            strsql.Append(@"(select SYS.KSName,SYS.FatherKSName,Sale.Btypeid,FactAmt from Belrator_SystemOrganizational ");
            strsql.Append(@"SYS inner join Belrator_Sale Sale on Sale.Eid=SYS.Eid where Sale.Status in('1','2','3','5','6','8') and Sale.Billdate='");
            strsql.Append(@" left join SupplierBTypeInfor COMM on COMM.BTypeID=Done.Btypeid");
            strsql.Append(@" GROUP BY KSName,FatherKSName,COMM.FullName");
            int Chart_Tmp_MainCustomer = SQLDBManger.getDbHelper(DbName).ExecuteSql(strsql.ToString());
            #endregion

            // Builds optional extra conditions; a parameter that is blank after trimming adds
            // nothing. For example eid "7" with empty dates gives " and SYS.Eid='7'". eid, bdate
            // and edate must not be null, because Trim on null throws NullReferenceException.
            string editionNum = "";
            if (!eid.Trim().Equals(""))
            {
                editionNum = editionNum + " and SYS.Eid='" + EscapeSqlText(eid) + "'";
            }
            if (!bdate.ToString().Trim().Equals(""))
            {
                editionNum = editionNum + " and CusPlan.VisitResultTime>='" + EscapeSqlText(bdate.ToString()) + "'";
            }
            if (!edate.ToString().Trim().Equals(""))
            {
                editionNum = editionNum + " and CusPlan.VisitResultTime<'" + EscapeSqlText(edate.ToString()) + "'";
            }
            strsql = new StringBuilder();
            // The subquery keeps plans with VisitState 1 or 2 and BillType 1 or 2 whose
            // VisitResultTime lies between one month before now and now. The left join keeps
            // organisation rows that have no plan, with null plan columns. The inner join to
            // Mobile_User drops organisation rows whose KSNumber has no user.
            strsql.Append(@"   select SYS.KSName,SYS.FatherKSName,S.FullName as BNameNew,User1.UserName,CusPlan.VisitResultTime,CusPlan.Billid,CusPlan.VisitResult,CusPlan.VisitState from Belrator_SystemOrganizational SYS
  left join (select CusPlan.Visitid,CusPlan.VisitResult,CusPlan.VisitResultTime,CusPlan.Btypeid,CusPlan.Billid,CusPlan.VisitState from Belrator_EmBaiCusPlan CusPlan where CusPlan.VisitState in('1','2') and ");
            strsql.Append(@"   CusPlan.VisitResultTime>=(select CONVERT(varchar,dateadd(month,-1,getdate()),104)) and CusPlan.VisitResultTime<getdate() and BillType in('2','1')");
            // editionNum goes in before the closing parenthesis, so its conditions become part of
            // the subquery's WHERE clause.
            strsql.Append(editionNum + ") as CusPlan ");
            strsql.Append(@"   on SYS.KSNumber=CusPlan.Visitid inner join Mobile_User User1 on SYS.KSNumber=User1.PKID left join SupplierBTypeInfor S on S.BTypeID=CusPlan.Btypeid ");
            DataTable dt1 = SQLDBManger.getDbHelper(DbName).Query(strsql.ToString()).Tables[0];
            if (dt1.Rows.Count > 0)
            {
                // Sends one UPDATE per result row, each as a separate call. A null BNameNew turns
                // into an empty string through DBNull.ToString(), and the row matches on KSName,
                // FatherKSName and BName equal to that customer name.
                for (int i = 0; i < dt1.Rows.Count; i++)
                {
                    strsql = new StringBuilder();
                    strsql.Append(@"  update Chart_Tmp_MonthSalesAmt ");
                    strsql.Append(@"set BNameNew='" + EscapeSqlText(dt1.Rows[i]["BNameNew"].ToString()) + @"' ");
                    strsql.Append(@"where KSName='" + EscapeSqlText(dt1.Rows[i]["KSName"].ToString()) + @"' and FatherKSName='" + EscapeSqlText(dt1.Rows[i]["FatherKSName"].ToString()) + @"' and BName='" + EscapeSqlText(dt1.Rows[i]["BNameNew"].ToString()) + @"' ");
                    int t = SQLDBManger.getDbHelper(DbName).ExecuteSql(strsql.ToString());
                }
            }
            // The filter is rebuilt from the same parameters for the second pass, so both passes
            // see identical conditions.
            editionNum = "";
            if (!eid.Trim().Equals(""))
            {
                editionNum = editionNum + " and SYS.Eid='" + EscapeSqlText(eid) + "'";
            }
            if (!bdate.ToString().Trim().Equals(""))
            {
                editionNum = editionNum + " and CusPlan.VisitResultTime>='" + EscapeSqlText(bdate.ToString()) + "'";
            }
            if (!edate.ToString().Trim().Equals(""))
            {
                editionNum = editionNum + " and CusPlan.VisitResultTime<'" + EscapeSqlText(edate.ToString()) + "'";
            }
            strsql = new StringBuilder();
            // Same visit query as the first pass, but it aliases the customer name as BNameNew1
            // for the Chart_Tmp_MainCustomer updates.
            strsql.Append(@"   select SYS.KSName,SYS.FatherKSName,S.FullName as BNameNew1,User1.UserName,CusPlan.VisitResultTime,CusPlan.Billid,CusPlan.VisitResult,CusPlan.VisitState from Belrator_SystemOrganizational SYS
  left join (select CusPlan.Visitid,CusPlan.VisitResult,CusPlan.VisitResultTime,CusPlan.Btypeid,CusPlan.Billid,CusPlan.VisitState from Belrator_EmBaiCusPlan CusPlan where CusPlan.VisitState in('1','2') and ");
            strsql.Append(@"   CusPlan.VisitResultTime>=(select CONVERT(varchar,dateadd(month,-1,getdate()),104)) and CusPlan.VisitResultTime<getdate() and BillType in('2','1')");
            strsql.Append(editionNum + ") as CusPlan ");
            strsql.Append(@"   on SYS.KSNumber=CusPlan.Visitid inner join Mobile_User User1 on SYS.KSNumber=User1.PKID left join SupplierBTypeInfor S on S.BTypeID=CusPlan.Btypeid ");
            DataTable dt2 = SQLDBManger.getDbHelper(DbName).Query(strsql.ToString()).Tables[0];
            if (dt2.Rows.Count > 0)
            {
                for (int i = 0; i < dt2.Rows.Count; i++)
                {
                    strsql = new StringBuilder();
                    strsql.Append(@"  update Chart_Tmp_MainCustomer ");
                    strsql.Append(@"set BNameNew1='" + EscapeSqlText(dt2.Rows[i]["BNameNew1"].ToString()) + @"' ");
                    strsql.Append(@"where KSName='" + EscapeSqlText(dt2.Rows[i]["KSName"].ToString()) + @"' and FatherKSName='" + EscapeSqlText(dt2.Rows[i]["FatherKSName"].ToString()) + @"' and BName='" + EscapeSqlText(dt2.Rows[i]["BNameNew1"].ToString()) + @"' ");
                    int t = SQLDBManger.getDbHelper(DbName).ExecuteSql(strsql.ToString());
                }
            }
            // Only Chart_Tmp_MonthSalesAmt is returned; Chart_Tmp_MainCustomer stays filled in the
            // database until the next call clears it.
            strsql = new StringBuilder();
            strsql.Append(@"select * from Chart_Tmp_MonthSalesAmt");
            return SQLDBManger.getDbHelper(DbName).Query(strsql.ToString()).Tables[0];
        }


        /// <summary>
        /// 获取拜访主表 
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="EditionType"></param>
        /// <param name="Btypeid"></param>
        /// <returns></returns>
        public DataTable GetBaiFangData(string DbName, string EditionType, string Btypeid)
        {
            // Returns one row per Customerid and billdate among billtype 1 plan rows whose
            // Customerid is a capabilityid of the given CapabilityType. MAX(CustomerName) picks a
            // single name when one customer's rows carry different names.
            StringBuilder strsql = new StringBuilder();
            strsql.Append(@"select Customerid,MAX(CustomerName) as CustomerName,billdate ");
            strsql.Append(@" from Belrator_EmBaiCusPlan ");
            strsql.Append(@"where Customerid in(select capabilityid from Belrator_Capability where CapabilityType='" + EscapeSqlText(Btypeid) + @"')");
            strsql.Append(@"and billtype='1' ");
            strsql.Append(@"GROUP BY Customerid,billdate ");
            return SQLDBManger.getDbHelper(DbName).Query(strsql.ToString()).Tables[0];
        }

        /// <summary>
        /// 手机端新增拜访计划 <Model.JsonClass.AddBTypeVisitLisit>
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="begindate"></param>
        /// <param name="enddate"></param>
        /// <param name="BillDate">单据当前日期</param>
        /// <param name="BillNumberID"></param>
        /// <param name="UserID"></param>
        /// <param name="UserName"></param>
        /// <param name="Visitplan">RoleList</param>
        /// <returns></returns>
        public string AddBTypeVisit(string DbName, string begindate, string enddate, string BillDate, string BillNumberID, string UserID, string UserName, List<AddBTypeVisitLisit> Visitplan)
        {
            // The method returns "Repeat" when a clashing plan exists, "Right" when both inserts
            // report affected rows, and "NotRight" otherwise.
            string ret = "NotRight";

            int head = 0, total = 0;

            //排序
            string p_sql = @"select ISNULL(MAX(Sort),0) from Belrator_EmBaiCusPlan";
            DataTable dp = SQLDBManger.getDbHelper(DbName).Query(p_sql).Tables[0];
            // The base for the new Sort values is the table's current maximum, or 0 when the table
            // is empty thanks to ISNULL. For example, with a maximum of 40 and three items, the
            // new rows get 41, 42 and 43.
            int sosrt_num = int.Parse(dp.Rows[0][0].ToString());

            // SQL evaluates AND before OR, so this matches any of three cases: type 1 plans of
            // this user with BillDate in the range, type 2 plans of any user whose allowed window
            // covers the whole range, or type 3 plans of any user with BillDate in the range.
            string sql = @"select * from Belrator_EmBaiPlan where VisitType='1' and KSNumber='" + EscapeSqlText(UserID) + "' and BillDate>='" + EscapeSqlText(begindate) + "' and BillDate<='" + EscapeSqlText(enddate) + "' or  VisitType='2' and AllowDateStart<='" + EscapeSqlText(begindate) + "' and AllowDateEnd>='" + EscapeSqlText(enddate) + "' or VisitType='3' and BillDate>='" + EscapeSqlText(begindate) + "' and BillDate<='" + EscapeSqlText(enddate) + "'";

            //判断是否已经计划表 不可重复添加 
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            string msg = "";
            if (dt.Rows.Count > 0)
            {
                ret = "Repeat";
            }
            else
            {
                msg = "";
                string DefaultSpace = "0";

                // DefaultSpace is the number of whole days from BillDate to enddate; for example,
                // the 1st to the 8th gives "7". It stays "0" when either value is empty, and
                // Convert.ToDateTime throws on text it cannot parse.
                if (BillDate != "" && enddate != "")
                {
                    DateTime dt1 = Convert.ToDateTime(BillDate);
                    DateTime dt2 = Convert.ToDateTime(enddate);
                    DefaultSpace = dt2.Subtract(dt1).Days.ToString();
                }

                // msg is empty at this point, so its prefix adds nothing. The header row gets
                // VisitType 2, Billtype 1, Issubmit and Status 2, an allowed window from BillDate
                // to enddate, and the current local time as AddDate.
                msg = @"INSERT INTO Belrator_EmBaiPlan (VisitPlanID,VisitType,VisitAllowSpace,Billtype,DefaultSpace,BillNumberID
           ,Visitid,VisitPositionID,KSNumber,FileType,"
                    + "BillDate,AllowDateStart,AllowDateEnd,Issubmit,Status,Operator,AddDate,Productionline,StandardPosition)"
                   + " VALUES(" + msg + @"'','2','','1','" + DefaultSpace + @"','" + EscapeSqlText(BillNumberID) + @"',"
                          + "'','','" + EscapeSqlText(UserID) + @"','','" + EscapeSqlText(BillDate) + @"','" + EscapeSqlText(BillDate) + @"',"
                          + "'" + EscapeSqlText(enddate) + "','2','2','" + EscapeSqlText(UserName) + "','" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + @"','','')";
                // head holds the count that ExecuteSql reports for the header insert.
                head = SQLDBManger.getDbHelper(DbName).ExecuteSql(msg);

                // One model instance is reused for every item; its fields are overwritten on each
                // pass before they are read.
                Model.Belrator_EmBaiCusPlan_list modelItem = new Model.Belrator_EmBaiCusPlan_list();
                DataTable dreceiveunit = new DataTable();

                msg = "";
                int i = 0;

                // All detail INSERTs are joined into one batch string and sent by a single
                // ExecuteSql call after the loop.
                foreach (AddBTypeVisitLisit model_c in Visitplan)
                {

                    modelItem.Billid = BillNumberID;
                    // ToString().Trim() is called on each item field, so a null field throws
                    // NullReferenceException before anything is inserted.
                    modelItem.Customerid = model_c.BTypeID.ToString().Trim();
                    modelItem.CustomerName = model_c.BTypeName.ToString().Trim();
                    modelItem.Sort = model_c.Sort.ToString().Trim();
                    modelItem.Comment = model_c.Comment.ToString().Trim();

                    msg = msg + @"INSERT INTO Belrator_EmBaiCusPlan (Sort
           ,Billid,Customerid,CustomerName,Addperson"
                       + ",AddDate)"
                 + " VALUES(" + (sosrt_num + (i + 1)) + @",'" + EscapeSqlText(modelItem.Billid) + @"','" + EscapeSqlText(modelItem.Customerid) + @"','" + EscapeSqlText(modelItem.CustomerName) + @"','','" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + @"'"
                        + ")";
                    i++;
                }
                // total is the single count that ExecuteSql returns for the whole detail batch.
                total = SQLDBManger.getDbHelper(DbName).ExecuteSql(msg);

                // The header and the detail batch are written by separate calls, so the header row
                // stays written even when the result is NotRight.
                if (total > 0 && head > 0)
                {
                    ret = "Right";
                }
                else
                {
                    ret = "NotRight";
                }
            }

            return ret;
        }
        /// <summary>
        /// 移动客户端获取北京时间
        /// </summary>
        /// <param name="DbName"></param>
        /// <returns></returns>
        public string ZtUnique(string DbName)
        {
            // The time comes from the database server's getdate(), passed through the scalar
            // function dbo.FW_GetDate_Chinese. The value is returned as text from column 0 of the
            // result.
            string sql = @"select dbo.FW_GetDate_Chinese(getdate()) as [DateTime] ";
            return SQLDBManger.getDbHelper(DbName).sqltoname(sql.ToString(), 0);
        }
        #region CRM ManageNotice
        /// <summary>
        /// DataSet GetList 获取公告的信息
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public DataTable ManageNoticeGetList(string DbName, string strWhere)
        {
            StringBuilder strSql = new StringBuilder();

            // Maps the notice columns onto the Promote* aliases shared with the promotion and
            // recommendation lists. PromoteDate is "start ~ end", with both dates in CONVERT style
            // 23 (yyyy-mm-dd). The left join keeps notices that have no matching user, with BName
            // null.
            strSql.Append("SELECT    Noticeid AS PromoteID, NoticeTitle AS PromoteTitle, NoticeContent AS PromoteContent,")
                  .Append(" (CONVERT(varchar(100), NoticeContentStarTime, 23) + ' ~ ' + CONVERT(varchar(100), NoticeContentEndTime, 23)) AS PromoteDate,  ")
                  .Append(" Productline AS PromotePosition,NoticeStarTime AS PromoteStarTime,NoticeEndTime AS PromoteEndTime,isFixedTime AS IsFixedTime, ")
                  .Append(" PromoteFixedTime, PromoteSchedulingTime,PromoteTimeStart,PromoteTimeEnd,S.UserName AS BName ")
                  .Append(" FROM      Belrator_Notice AS N LEFT OUTER JOIN")
                  .Append(" Mobile_User AS S ON N.KSNumber = S.PKID");

            // strWhere is appended as given after WHERE, so the caller supplies a complete
            // condition that may use the aliases N and S. A null strWhere throws on Trim.
            if (!strWhere.Trim().Equals(""))
            {
                strSql.Append(" Where " + strWhere);
            }
            return SQLDBManger.getDbHelper(DbName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// DataSet GetList 促销的信息
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public DataTable ManagePromotionGetList(string DbName, string strWhere)
        {
            StringBuilder strSql = new StringBuilder();

            // Gives the action board rows the same alias shape as the notice list, so callers can
            // merge or display the three sources the same way.
            strSql.Append("SELECT Boardid AS PromoteID,BoardTitle AS PromoteTitle, BoardContent AS PromoteContent,(CONVERT(varchar(100), [BoardStarDate], 23) + ' ~ ' + CONVERT(varchar(100), [BoardEndDate], 23)) AS PromoteDate,")
                  .Append(" TypeID AS PromotePosition,BoardSchedulingStart AS PromoteStarTime,BoardSchedulingEnd AS PromoteEndTime,isFixedTime AS IsFixedTime, ")
                  .Append(" BoardRepeatDate AS PromoteFixedTime, BoardSchedulingTime AS PromoteSchedulingTime,TimeStart AS PromoteTimeStart,TimeEnd AS PromoteTimeEnd,S.UserName AS BName")
                  .Append(" FROM Belrator_ActionBoard AS A")
                  .Append(" LEFT OUTER JOIN  Mobile_User AS S ON A.KSNumber = S.PKID");

            // As in the notice list, the caller's condition is appended unchanged and may refer to
            // the aliases A and S.
            if (!strWhere.Trim().Equals(""))
            {
                strSql.Append(" Where " + strWhere);
            }
            return SQLDBManger.getDbHelper(DbName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// DataSet GetList 推荐的信息
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public DataTable ManageRecommendedGetList(string DbName, string strWhere)
        {
            StringBuilder strSql = new StringBuilder();

            // Same alias shape again, this time built from Belrator_Recommended.
            strSql.Append("SELECT     Recommendedid AS PromoteID,RecommendedTitle AS PromoteTitle, RecommendedContent AS PromoteContent,")
                  .Append(" (CONVERT(varchar(100), BoardStarDate, 23) + ' ~ ' + CONVERT(varchar(100), BoardEndDate, 23)) AS PromoteDate, ")
                  .Append(" TypeID AS PromotePosition,BoardSchedulingStart AS PromoteStarTime,BoardSchedulingEnd AS PromoteEndTime,isFixedTime AS IsFixedTime, ")
                  .Append(" BoardRepeatDate AS PromoteFixedTime, BoardSchedulingTime AS PromoteSchedulingTime,TimeStart AS PromoteTimeStart,TimeEnd AS PromoteTimeEnd,S.UserName AS BName")
                  .Append(" FROM         Belrator_Recommended AS R LEFT OUTER JOIN")
                  .Append(" Mobile_User AS S ON R.KSNumber = S.PKID");

            // The caller's condition is appended unchanged and may refer to the aliases R and S.
            if (!strWhere.Trim().Equals(""))
            {
                strSql.Append(" Where " + strWhere);
            }
            return SQLDBManger.getDbHelper(DbName).Query(strSql.ToString()).Tables[0];
        }
        #endregion

        /// <summary>
        /// Doubles each single quote so a value stays inside the '...' literal it is placed in; for
        /// example, O'Neil becomes O''Neil. Null returns null, and string concatenation in C# turns
        /// that into an empty string.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
