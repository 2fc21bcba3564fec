/*
 * Builds SQL Server query text for a phone client and runs it against the database chosen by
 * DbName, returning the first result table. GetListTrack combines visit/check-in task rows with
 * employee, KType and PType data, and narrows them by the caller's power flags.
 * GetDealersBTypeAPTotalReport and GetDealersBTypeAPTotalLinearReport report bills per BType. The
 * remaining methods return one-row counts or constant placeholder rows. Filter values are passed
 * through EscapeSql and inserted into the SQL text as quoted literals. The dealer reports read the
 * instance field BNum without setting it, so their result depends on whatever value earlier calls
 * on this instance left there, such as getUserPower in GetListTrack.
 */
using System;
using System.Data;


using System.Linq;

using System.Text;

using DBUtility.DBManager;
using Model;
namespace DBUtility.PhoneInterface
{
    public partial class DraviDexPhoneInterface : BasePhoneInterface
    {
        /// <summary>
        /// Returns task check-in rows joined to the employee named on each task, filtered by
        /// warehouse, product, job number and an inclusive date range, and ordered by task title
        /// descending.
        /// </summary>
        public override DataTable GetListTrack(string DbName, string KTypeid, string PTypeid, string JobNumber, string BeginDate, string EndDate, string LoginId)
        {
            // Fills the instance's power fields by reference; PNum and KNum below decide how wide
            // the task and KType scopes are for non-admin logins.
            getUserPower(DbName, LoginId, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);

            System.Text.StringBuilder StrSql = new System.Text.StringBuilder();

            // sqltypelogin holds the inner task query, Ktype an optional Employee.ID_KT prefix
            // filter, and djwhere the extra conditions appended to the outer WHERE.
            string sqltypelogin = "";
            string Ktype = "";
            string djwhere = "";

            // Blank or whitespace-only arguments add no condition; a KTypeid also limits rows to
            // VchType 37.
            if (KTypeid.ToString().Trim() != "")
            {
                djwhere = djwhere + " and VchType = 37 and KTypeid = '" + EscapeSql(KTypeid) + "'";
            }

            if (PTypeid.ToString().Trim() != "")
            {
                djwhere = djwhere + " and temp.ptypeid = '" + EscapeSql(PTypeid) + "'";
            }

            if (JobNumber.ToString().Trim() != "")
            {
                // Substring match, so "12" matches job numbers "120" and "512".
                djwhere = djwhere + " and temp.JobNumber like '%" + EscapeSql(JobNumber) + "%'";
            }
            //管理员显示
            if (LoginId == "001")
            {
                // Both UNION ALL branches produce the same 13 columns. Tasks at positions with
                // UseZxType 1 get empty Remarks, Credential and Findings, while UseZxType 0 rows
                // carry the audit remarks, the second attachment and Info.
                sqltypelogin = @" 
                            select X_POS_Task.JobNumber,X_POS_Task.Name as UserName,X_POS_TaskToDo.CheckinTime as CheckinTimeReal,X_POS_TaskToDo.CheckinTime_GPS as CheckinTimeGPS,X_POS_TaskToDo.ToDoDateTime as Existencetime,X_POS_TaskToDo.DATA0 as Longitude,X_POS_TaskToDo.DATA1 as Latitude,X_POS_TaskToDo.BigData as AlbumFileName,X_POS_Task.Title,X_POS_Task.Context,'' as Remarks,'' as Credential,'' as Findings from X_POS_Task INNER JOIN X_POS_TaskToDo ON X_POS_Task.JobNumber=X_POS_TaskToDo.JobNumber INNER JOIN PositionInfo ON X_POS_TaskToDo.PositionID=PositionInfo.Number where PositionInfo.UseZxType=1 
                        union all 
                        select X_POS_Task.JobNumber,X_POS_Task.Name as UserName,X_POS_TaskToDo.CheckinTime as CheckinTimeReal,X_POS_TaskToDo.CheckinTime_GPS as CheckinTimeGPS,X_POS_TaskToDo.ToDoDateTime as Existencetime,X_POS_TaskToDo.DATA0 as Longitude,X_POS_TaskToDo.DATA1 as Latitude,X_POS_TaskToDo.BigData as AlbumFileName,X_POS_Task.Title,X_POS_Task.Context,X_POS_TaskToDo.AuditType1Remarks as Remarks,X_POS_TaskToDo.BigData1 as Credential,X_POS_TaskToDo.Info as Findings from X_POS_Task INNER JOIN X_POS_TaskToDo ON X_POS_Task.JobNumber=X_POS_TaskToDo.JobNumber INNER JOIN PositionInfo ON X_POS_TaskToDo.PositionID=PositionInfo.Number where PositionInfo.UseZxType=0";
                Ktype = "";
            }
            else
            {
                // A PNum of "1" gives a non-admin the same unrestricted task list as the admin
                // branch.
                if (PNum == "1")
                {
                    sqltypelogin = @"
                            select X_POS_Task.JobNumber,X_POS_Task.Name as UserName,X_POS_TaskToDo.CheckinTime as CheckinTimeReal,X_POS_TaskToDo.CheckinTime_GPS as CheckinTimeGPS,X_POS_TaskToDo.ToDoDateTime as Existencetime,X_POS_TaskToDo.DATA0 as Longitude,X_POS_TaskToDo.DATA1 as Latitude,X_POS_TaskToDo.BigData as AlbumFileName,X_POS_Task.Title,X_POS_Task.Context,'' as Remarks,'' as Credential,'' as Findings from X_POS_Task INNER JOIN X_POS_TaskToDo ON X_POS_Task.JobNumber=X_POS_TaskToDo.JobNumber INNER JOIN PositionInfo ON X_POS_TaskToDo.PositionID=PositionInfo.Number where PositionInfo.UseZxType=1 
                        union all 
                        select X_POS_Task.JobNumber,X_POS_Task.Name as UserName,X_POS_TaskToDo.CheckinTime as CheckinTimeReal,X_POS_TaskToDo.CheckinTime_GPS as CheckinTimeGPS,X_POS_TaskToDo.ToDoDateTime as Existencetime,X_POS_TaskToDo.DATA0 as Longitude,X_POS_TaskToDo.DATA1 as Latitude,X_POS_TaskToDo.BigData as AlbumFileName,X_POS_Task.Title,X_POS_Task.Context,X_POS_TaskToDo.AuditType1Remarks as Remarks,X_POS_TaskToDo.BigData1 as Credential,X_POS_TaskToDo.Info as Findings from X_POS_Task INNER JOIN X_POS_TaskToDo ON X_POS_Task.JobNumber=X_POS_TaskToDo.JobNumber INNER JOIN PositionInfo ON X_POS_TaskToDo.PositionID=PositionInfo.Number where PositionInfo.UseZxType=0";
                }
                else
                {
                    // Wraps the same union as det and keeps only tasks whose UserName matches an
                    // employee whose ID_KT_PerUser starts with LoginId. For example, login "0203"
                    // keeps employees with prefix "0203".
                    sqltypelogin = @"
                            select det.* from (select X_POS_Task.JobNumber,X_POS_Task.Name as UserName,X_POS_TaskToDo.CheckinTime as CheckinTimeReal,X_POS_TaskToDo.CheckinTime_GPS as CheckinTimeGPS,X_POS_TaskToDo.ToDoDateTime as Existencetime,X_POS_TaskToDo.DATA0 as Longitude,X_POS_TaskToDo.DATA1 as Latitude,X_POS_TaskToDo.BigData as AlbumFileName,X_POS_Task.Title,X_POS_Task.Context,'' as Remarks,'' as Credential,'' as Findings from X_POS_Task INNER JOIN X_POS_TaskToDo ON X_POS_Task.JobNumber=X_POS_TaskToDo.JobNumber INNER JOIN PositionInfo ON X_POS_TaskToDo.PositionID=PositionInfo.Number where PositionInfo.UseZxType=1 
                        union all 
                        select X_POS_Task.JobNumber,X_POS_Task.Name as UserName,X_POS_TaskToDo.CheckinTime as CheckinTimeReal,X_POS_TaskToDo.CheckinTime_GPS as CheckinTimeGPS,X_POS_TaskToDo.ToDoDateTime as Existencetime,X_POS_TaskToDo.DATA0 as Longitude,X_POS_TaskToDo.DATA1 as Latitude,X_POS_TaskToDo.BigData as AlbumFileName,X_POS_Task.Title,X_POS_Task.Context,X_POS_TaskToDo.AuditType1Remarks as Remarks,X_POS_TaskToDo.BigData1 as Credential,X_POS_TaskToDo.Info as Findings from X_POS_Task INNER JOIN X_POS_TaskToDo ON X_POS_Task.JobNumber=X_POS_TaskToDo.JobNumber INNER JOIN PositionInfo ON X_POS_TaskToDo.PositionID=PositionInfo.Number where PositionInfo.UseZxType=0) as det INNER JOIN Employee ON det.UserName=Employee.Name where Employee.ID_KT_PerUser LIKE '" + EscapeSql(LoginId) + @"%'";
                }

                // A KNum of "1" leaves the KType list unrestricted; otherwise only employees whose
                // ID_KT starts with LoginId feed the KT subquery.
                if (KNum == "1")
                {
                    Ktype = "";
                }
                else
                {
                    Ktype = @" and Employee.ID_KT like '" + EscapeSql(LoginId) + @"%' ";
                }

            }

            // det is the KT-matched employee names unioned with every employee name. It is joined
            // back to Employee, with optional KType and PType joins, and then to the task rows by
            // UserName. Dates are compared as style-23 text (yyyy-mm-dd), so BeginDate and EndDate
            // must use that format and both ends are inclusive. row_id numbers rows by
            // Existencetime newest first, which differs from the final Title order.
            StrSql.Append(@" 
                            select temp.*, ROW_NUMBER() OVER(order by Existencetime Desc) as row_id  From (
                            select KT.Name from Employee, 
                              (Select distinct KTypeID as Number,Name  From KType INNER JOIN Employee ON KType.KTypeID = Employee.KT_ID 
		                          WHERE 1 = 1 " + Ktype + @" )as KT
                              where Employee.Name = KT.Name 
		                      union all
                              select Employee.Name from Employee where 1=1 ) as det INNER JOIN 
		                      Employee ON det.Name = Employee.Name LEFT JOIN KType ON
		                      Employee.KT_ID=KType.KTypeID
		                      LEFT JOIN PType ON Employee.PT_ID=PType.PTypeID
                            INNER JOIN (" + sqltypelogin + @" ) temp ON temp.UserName=det.Name
                            where 1=1 " + djwhere + @"
                            and CONVERT(varchar(100),Existencetime,23) >= '" + EscapeSql(BeginDate) + "' " +
                              @"and CONVERT(varchar(100),Existencetime,23) <= '" + EscapeSql(EndDate) + @"' 
                            order by temp.Title Desc
                            ");

            // Only the first table of the returned DataSet is used.
            return SQLDBManger.getDbHelper(DbName).Query(StrSql.ToString()).Tables[0];
        }

        /// <summary>
        /// Always returns one row with GoodsstocksCount 0, whatever strWhere holds.
        /// </summary>
        public override DataTable GetGoodsstocksCYList(string DbName, string strWhere)
        {

            DataTable Dt = new DataTable();
            System.Text.StringBuilder sqlString = new System.Text.StringBuilder();

            sqlString.Append(@"Select GoodsstocksCount = 0 ");

            return SQLDBManger.getDbHelper(DbName).sql_table(sqlString.ToString(), Dt);
        }

        /// <summary>
        /// Builds a six-row label/value table with Id 1 to 6. Result column names come from the
        /// first branch: Num, Id and Number.
        /// </summary>
        public override DataTable GetGoodsNumber(string DbName, string KTypeid, string PTypeid)
        {
            System.Data.DataTable Dt = new System.Data.DataTable();

            string Ktype = "";

            if (PTypeid.ToString().Trim() != "")
            {
                // The product and warehouse conditions end up only on the last UNION ALL branch,
                // the only one with a FROM clause.
                Ktype = Ktype + " and GoodsNumber.PTypeID = '" + EscapeSql(PTypeid) + "'";
            }
            if (KTypeid.ToString().Trim() != "")
            {
                Ktype = Ktype + " and GoodsNumber.KTypeID = '" + EscapeSql(KTypeid) + "'";
            }

            System.Text.StringBuilder StrSql = new System.Text.StringBuilder();
            StrSql.Append(@"Select 'Num' as Num,1 as Id,cast(SUM(Num) as varchar(50)) as Number union all
                             Select 'MeasureName' as MeasureName,2 as Id,'' as Name union all
                             Select '' as Num,3 as Id,'' as Number union all
                             Select '' as MeasureName,4 as Id,'' as Name union all 
                             Select 'RetailCount' as Num,5 as Id,cast(SUM(Num) as varchar(50)) as Number union all 
                             Select 'MeasureName' as MeasureName,6 as Id,'' as Name From GoodsNumber Where 1 = 1 " + Ktype);

            return SQLDBManger.getDbHelper(DbName).sql_table(StrSql.ToString(), Dt);
        }

        /// <summary>
        /// Returns a single row with FeiYongCount 0.
        /// </summary>
        public override DataTable GetFeiYongCYList(string DbName, string strWhere)
        {
            DataTable Dt = new DataTable();

            string sqlString = "";

            sqlString = @"Select 0 FeiYongCount ";

            return SQLDBManger.getDbHelper(DbName).sql_table(sqlString.ToString(), Dt);
        }

        /// <summary>
        /// Counts Employee rows. strWhere is appended directly after "where 1=1", so it must be
        /// empty or start with a connector such as " and ".
        /// </summary>
        public override DataTable GetEmployeeCYList(string DbName, string strWhere)
        {
            DataTable Dt = new DataTable();
            System.Text.StringBuilder sqlString = new System.Text.StringBuilder();

            sqlString.Append(@"Select Count(1) as EmployeeCount ");

            sqlString.Append(@"from Employee where 1=1 ");

            sqlString.Append(strWhere);

            return SQLDBManger.getDbHelper(DbName).sql_table(sqlString.ToString(), Dt);
        }

        /// <summary>
        /// Same pattern as GetEmployeeCYList, counting Department rows with strWhere appended after
        /// "where 1=1".
        /// </summary>
        public override DataTable GetDepartmentCYList(string DbName, string strWhere)
        {
            DataTable Dt = new DataTable();
            System.Text.StringBuilder sqlString = new System.Text.StringBuilder();

            sqlString.Append(@"Select Count(1) as DepartmentCount ");

            sqlString.Append(@"from Department where 1=1 ");

            sqlString.Append(strWhere);

            return SQLDBManger.getDbHelper(DbName).sql_table(sqlString.ToString(), Dt);
        }

        /// <summary>
        /// Bill ledger for one BType at State j. Per-bill rows are grouped by BillCode and BDate. A
        /// period-total row carries the label 本期发生 in BDate, and an opening-balance row with zero
        /// amounts is labelled 期初余额. Rows are sorted by BTypeID.
        /// </summary>
        public override DataTable GetDealersBTypeAPTotalReport(string DbName, string STypeID_, string BTypeID_, int j, string UserId)
        {
            DataTable dTable = new DataTable();

            System.Text.StringBuilder StrSql = new System.Text.StringBuilder();
            // These locals hide the instance fields of the same name; only this.BNum below reads
            // the shared field.
            string PNum = "";
            string BNum = "";

            if (UserId == "001")
            {
                // For login "001", or when the shared BNum flag is "1", only leaf BTypes are used,
                // and ID_T must start with "06".
                PNum = "Leaf=1";
                BNum = "06";
            }

            else
            {
                if (this.BNum == "1")
                {
                    PNum = "Leaf=1";
                    BNum = "06";
                }
            }

            // Only the per-bill branch applies the leaf and ID_T filters. When BTypeID_ is empty,
            // the opening-balance branch's isnull test is true and emits a row for every BType.
            StrSql.Append(@"
            Select QCInfo.BillCode,QCInfo.BDate,Max(QCInfo.Remark) as Remark,Max(QCInfo.MenderName) as MenderName,Max(QCInfo.AdderName) as AdderName,Sum(QCInfo.Payment) as Payment,Sum(QCInfo.Rebate) as Rebate,Sum(QCInfo.BenBiYuE) as BenBiYuE,
                            Sum(QCInfo.BF) as BF,Sum(QCInfo.ZF) as ZF,Sum(QCInfo.XJ)-Sum(QCInfo.ZF) as XJ,BTypeName,Max(QCInfo.State) as State 
                            ,BTypeID From (
                            Select  Select_Bill.BillCode,Select_Bill.BDate,Select_Bill.Remark,Employee.Name as MenderName,Employee2.Name as AdderName,Select_Bill.Payment,Select_Bill.Rebate,BenBiYuE=Select_Bill.Payment-Select_Bill.Rebate,
                            0 as BF,0 as ZF,0 as XJ,BType.BTypeName,Select_Bill.State,BType.BTypeID 
                            from ((BType INNER JOIN Select_Bill ON BType.BTypeID = Select_Bill.BTypeID) 
                            LEFT JOIN Employee ON Select_Bill.MenderID = Employee.EmployeeID) LEFT JOIN Employee AS Employee2 ON Select_Bill.AdderID  = Employee2.EmployeeID 
                            Where " + PNum + @" 
                            and Select_Bill.BTypeID = '" + EscapeSql(BTypeID_) + @"' and Select_Bill.State = " + j + @" 
                            and BType.ID_T like '" + BNum + @"%') as QCInfo 
                        Group By BillCode,BDate,BTypeName,BTypeID 
                        UNION ALL 
                        select '' as BillCode,'本期发生' as BDate,'' as Remark,'' as MenderName,'' as AdderName,Sum(Select_Bill.Payment) as Payment,Sum(Select_Bill.Rebate) as Rebate,Sum(Select_Bill.Payment-Select_Bill.Rebate) as BenBiYuE,
                        0 as BF,0 as ZF,0 as XJ,Max(BType.BTypeName) as BTypeName,Max(Select_Bill.State) as State,BType.BTypeID From BType,Select_Bill 
                        where BType.BTypeID = Select_Bill.BTypeID and BType.BTypeID = '" + EscapeSql(BTypeID_) + @"' and Select_Bill.State = " + j + @" 
                        Group By BType.BTypeID 
                        UNION ALL 
                        select  '' as BillCode,'期初余额' as BDate,'' as Remark,'' as MenderName,'' as AdderName,0 as Payment,0 as Rebate,0 as BenBiYuE,
                        0 as BF,0 as ZF,0 as XJ,BType.BTypeName,0 as State,BType.BTypeID From BType 
                        where ((isnull( '" + EscapeSql(BTypeID_) + @"','')='') or (BType.BTypeID = '" + EscapeSql(BTypeID_) + @"')) 
            ORDER BY BTypeID ");
            return SQLDBManger.getDbHelper(DbName).sql_table(StrSql.ToString(), dTable);
        }

        /// <summary>
        /// Returns per-date net amounts (Payment minus Rebate, grouped by BDate and Remark) for the
        /// bills of one BType, or of non-leaf BTypes when BTypeID_ is "001".
        /// </summary>
        public override DataTable GetDealersBTypeAPTotalLinearReport(string DbName, string STypeID_, string BTypeID_, int j, string UserId)
        {
            DataTable dTable = new DataTable();

            System.Text.StringBuilder StrSql = new System.Text.StringBuilder();
            string PNum = "";
            string BNum = "";
            string b = "";
            string bn = "";

            // "001" replaces the single-BType condition with Leaf = 0.
            if (BTypeID_ == "001")
            {
                bn = "Leaf = 0";
            }

            else
            {
                bn = " BTypeID = '" + EscapeSql(BTypeID_) + "' ";
            }

            // UserId is parsed as an integer, so "1", "01" and "001" all take the admin branch,
            // and non-numeric text throws FormatException.
            if (Convert.ToInt32(UserId) == 1)
            {
                PNum = "Leaf=1";
                BNum = "06";
            }

            else
            {
                if (this.BNum == "1")
                {
                    PNum = "Leaf=1";
                    BNum = "06";
                }
            }
            // Num0 is BDate converted to varchar, which is also the order key. BF is the text '0',
            // so Payment - Rebate - BF relies on SQL Server's implicit conversion to a number.
            StrSql.Append(@"
                            Select BDate as Num0,
                            (Payment - Rebate - BF) as Num,XJ,Remark,ZF from ( 
                            Select Convert(varchar(100),BDate) as BDate,'0' as BF,0 as ZF,Remark,0 as XJ,isnull(sum(Payment),0) as Payment,isnull(sum(Rebate),0)as Rebate FROM ( 
                            Select Select_Bill.BillCode,Select_Bill.BDate,Select_Bill.Payment,Select_Bill.Rebate,Select_Bill.Remark 
                            from BType,Select_Bill 
                            where BType.BTypeID = Select_Bill.BTypeID 
                            and " + PNum + @" 
                            and BType.ID_T like '" + BNum + @"%' 
                            and " + bn + b + @" 
                            ) Select_BillSum Group By BDate,Remark 
            ) T 
            order by BDate ");
            return SQLDBManger.getDbHelper(DbName).sql_table(StrSql.ToString(), dTable);
        }

        /// <summary>
        /// Returns a single row with PTypeID 0, whatever strWhere holds.
        /// </summary>
        public override DataTable GetCYListDealers(string DbName, string strWhere)
        {
            DataTable Dt = new DataTable();

            string sqlString = "";

            sqlString = @"Select 0 PTypeID ";

            return SQLDBManger.getDbHelper(DbName).sql_table(sqlString.ToString(), Dt);
        }
    }
}
