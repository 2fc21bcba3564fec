/*
 * Builds SQL text for one named database, runs it through SQLDBManger.getDbHelper(DbName) and
 * returns DataTables. The three list methods paste a caller-supplied filter fragment directly
 * after 'where 1=1'. The two report methods build nested, grouped unions over balance-sheet detail
 * rows. In those unions, each amount is split by account name (预收 or 预付) and by the sign of the
 * balance or the item type into paid, sent and advance columns. Parameter values quoted into the
 * report SQL pass through EscapeSqlValue first. GetReceivableList runs two more queries for an
 * opening figure, then carries a running balance down its result rows in memory.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using DBUtility.DBManager;
namespace DBUtility.PhoneInterface
{
    public partial class ERPV3DravoZo90 : BasePhoneInterface
    {
        /// <summary>
        /// Returns customers from V_BelratorCustomer with the company name and id from Customer,
        /// plus fields from the employee-company relation. Because these are left joins, a customer
        /// with no matching company keeps null company columns. A customer with several relation
        /// rows appears once per relation row. strWhere is appended verbatim after 'where 1=1', so
        /// it must be empty or start with 'and' or 'or'. It can refer to the aliases W, C and
        /// t_company_realtion.
        /// </summary>
        public override System.Data.DataTable GetBelratorLatitudeCYList(string DbName, string strWhere)
        {
            StringBuilder strSql = new StringBuilder();

            strSql.Append(@"SELECT  W.VipType, W.FullName AS WoolName, W.FID AS WID, C.Name AS CompanyName, 
                                    C.FID AS CID,PassprotNo,Photo ,Mobile ,FaceSignatureMaxSimilarity,
                                    FamilyAddress,current_resident,dbid,db_caption
                                    FROM     V_BelratorCustomer W LEFT JOIN Customer C ON W.FCompanyID = C.FID 
                                    left join t_EmployeeCompanyRelation t_company_realtion on t_company_realtion.fwfid =W.FID
                                    where 1=1 " + strWhere);
            System.Data.DataTable dt = new System.Data.DataTable();
            // sql_table receives the empty table, and its return value is what the caller gets
            // back.
            return SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }

        /// <summary>
        /// 获取库存列表 
        /// </summary>
        /// <param name="DbName">需要请求的库ID</param>
        /// <param name="strWhere">筛选参数</param>
        /// <returns></returns>
        public override System.Data.DataTable GetStockCYList(string DbName, string strWhere)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            StringBuilder strSql = new StringBuilder();
            string field = "";

            // StockID, StockName and Relation come from personnel rows joined through
            // t_MatchingDock to the stock they point at. The left join to t_BelratorStock leaves
            // StockID and StockName null when the dock's stock row is absent.
            field = @"s.FID as StockID,S.FName as StockName,b.FRelation as Relation";

            // strWhere follows 'where 1=1' verbatim and can use the aliases b, c and s.
            strSql.Append("SELECT " + field + " FROM t_BelratorStockPersonnel b join t_MatchingDock c on b.FMatchingDocId=c.FID  left join t_BelratorStock s on s.fid=c.FStockID where 1=1  " + strWhere);
            return SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }

        /// <summary>
        /// 获取员工列表 
        /// </summary>
        /// <param name="DbName">需要请求的库ID</param>
        /// <param name="strWhere">筛选参数</param>
        /// <returns></returns>
        public override System.Data.DataTable GetEmployeeCYList(string DbName, string strWhere)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            StringBuilder strSql = new StringBuilder();
            string field = "";

            field = @"s.FID as StockID,S.FName as StockName,b.FRelation as Relation";
            // The statement is assembled from three fragments, in this order. First comes a
            // predicate on M.FStockID against the stock ids reachable from personnel through
            // t_MatchingDock. Next is a UNION branch selecting distinct e.FID plus the same three
            // stock columns as GetStockCYList, over employee-company relations joined to employees
            // and departments. Last is an 'or Q.FID in' subquery over that same stock join.
            strSql.Append(" and (M.FStockID in(select s.FID from t_BelratorStockPersonnel b join t_MatchingDock c on b.FMatchingDocId=c.FID  left join t_BelratorStock s on s.fid=c.FStockID where 1=1 )");
            strSql.Append(@" 
                Union
                Select Distinct(e.FID) ," + field + @"
                from t_employeecompanyrelation b 
                left join t_employee e on b.fwfid=e.fid 
                left join t_Department d on e.FDepartmentID=d.FID
                where 1=1");
            // strWhere is the last text in the statement and lands directly after the final
            // subquery's 'where 1=1'.
            strSql.Append(" or Q.FID in(select s.FID from t_BelratorStockPersonnel b join t_MatchingDock c on b.FMatchingDocId=c.FID  left join t_BelratorStock s on s.fid=c.FStockID where 1=1 " + strWhere);
            return SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }

        /// <summary>
        /// Returns a per-customer summary of opening balances and posted entries in
        /// tbICBalanceSheetDetail dated after 2020-07-01. Results are limited to the caller's
        /// companies unless UserId is "100" or the permission code is "013".
        /// </summary>
        public override DataTable GetBTypeAPTotalLinerReport(string DbName, string STypeID_, string BTypeID_, int j, string UserId, string BNum)
        {
            // getUserPower receives PNum, BNum, KNum, ANum, SNum and ENum by reference. BNum here
            // is this method's own parameter, so the "013" test below sees whatever value
            // getUserPower leaves in it.
            getUserPower(DbName, UserId, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            DataTable dt = new DataTable();
            StringBuilder strSql = new StringBuilder();
            string datestring = "";
            string strCompany1 = "";//第二个公司条件，UserId=6缩小公司筛选条件
            string UPLowerDate = "";//定义F1,F2汇总时间上下限
            string Type = "";
            // Type becomes part of the outermost GROUP BY list. For the one GUID tested here it is
            // the bare column name Type. Otherwise it is the escaped id as a quoted constant
            // aliased Type; for example, an id X gives 'X' as Type.
            if (BTypeID_ == "00000000-0000-0000-0000-000000000000")
            {
                Type = "Type";
            }
            else
            {
                Type = string.Format("'{0}' as Type", EscapeSqlValue(BTypeID_));
            }
            // There are three access cases. UserId "100" is tested first, and it and BNum "013"
            // both keep only the date floor with no company filter. Any other user gets
            // strCompany1 and UPLowerDate restricted to the CompanyId values mapped to that UserId
            // in t_company_user_map.
            if (UserId == "100")
            {
                datestring = "and CONVERT (datetime,starttime,120) > '2020-07-01' ";
                UPLowerDate = " where 1=1 and CONVERT (datetime,starttime,120) > '2020-07-01'";
            }
            else
            {
                //查询CID条件，来源于数据权限
                if (BNum == "013")
                {
                    //所有公司
                    datestring = "and CONVERT (datetime,starttime,120) > '2020-07-01' ";
                    UPLowerDate = " where 1=1 and CONVERT (datetime,starttime,120) > '2020-07-01'";
                }
                else
                {
                    // datestring holds only the date floor in every branch; it is appended to the
                    // second union branch's where clause.
                    datestring = " and CONVERT (datetime,starttime,120) > '2020-07-01' ";
                    strCompany1 = string.Format("and t_type_account.CID in (select CompanyId from t_company_user_map where UserId = '{0}')", EscapeSqlValue(UserId));
                    UPLowerDate = string.Format(" where 1=1 and CID in (select CompanyId from t_company_user_map where UserId = '{0}')", EscapeSqlValue(UserId));
                }

            }

            //预收预付字段
            strSql.Append(@"select * from (
                            select *, SUM(预收) 预收合计,SUM(预付) 预付合计
                             from(
                            select 
                            Distinct CustomerName,CID,AccountID,DBID,DB_caption,BalBegin,启用期初,AccountName,VipType,");
            // The middle level sums the split columns per customer, company, account, database,
            // opening balance, account name and period, across both union branches.
            strSql.Append(@"Period,
                                   SUM(TotalPay) TotalPay,SUM(PayTotal)PayTotal,SUM(FPayTotal) FPayTotal,
                                   SUM(TotalS) TotalS,SUM(SendTotal)SendTotal,SUM(FSendTotal) FSendTotal ,Sum(预收) 预收,Sum(预付) 预付,BTypeID,per.FullName");
            // The first union branch gives one row per opening balance, with Period set to the
            // constant 'Period'. Each CASE picks BalBegin by FName and sign. For example, FName 预收
            // with BalBegin 500 gives TotalS 500, FSendTotal 500 and 预收 500, PayTotal and
            // SendTotal -500, and 0 in TotalPay, FPayTotal and 预付. Rows whose FName is one of the
            // four 合计 totals are left out of the sums.
            strSql.Append(@" from (select   t_type_account.CID  CID , t_type_account.FAccountID AccountID
                                  ,t_type_account.DBID,t_type_account.DB_caption
                                  ,t_belrator_btype.FullName CustomerName
                                  ,t_belrator_btype.FID BTypeID, t_type_account.BalBegin,t_type_account.UsePeriod 启用期初
                                  ,t_coa.FullName 会计子目,t_type_account.FName AccountName,VipType
                                  ,t_coa.FID COA,t_type_account.FType,case when FName='预付' then 'Period' else 'Period' end 'Period'
                                  ,' ' ' 单据编号'
                                  ,t_type_account.FType FItemType
                                  ,case when FName='预收' and t_type_account.BalBegin<0 then -t_type_account.BalBegin when FName='预付' and t_type_account.BalBegin>0 then -t_type_account.BalBegin else 0  end 'TotalPay'
                                  ,case when(FName='预收' and t_type_account.BalBegin>0) or  (FName='预付' and t_type_account.BalBegin<0) then -t_type_account.BalBegin else 0 end  'PayTotal'
                                  ,case when (FName='预收' and t_type_account.BalBegin<0) then -t_type_account.BalBegin when (FName='预付' and t_type_account.BalBegin>0) then t_type_account.BalBegin else 0  end 'FPayTotal'

                                  ,case when (FName='预收' and t_type_account.BalBegin>0) then t_type_account.BalBegin when (FName='预付' and t_type_account.BalBegin<0) then -t_type_account.BalBegin else 0  end 'TotalS'
                                  ,case when(FName='预收' and t_type_account.BalBegin>0) or  (FName='预付' and t_type_account.BalBegin<0) then -t_type_account.BalBegin else 0  end 'SendTotal'
                                  ,case when FName='预收' and t_type_account.BalBegin>0 then t_type_account.BalBegin when FName='预付' and t_type_account.BalBegin<0 then -t_type_account.BalBegin else 0 end 'FSendTotal'                    
                           
                                 ,case when FName='预收' and t_type_account.BalBegin>0 then t_type_account.BalBegin
                                         when FName='预付' and t_type_account.BalBegin<0 then -t_type_account.BalBegin
                                   
                                       else 0 end '预收'
                                  ,case when FName='预付' and t_type_account.BalBegin>0 then t_type_account.BalBegin
                                         when FName='预收' and t_type_account.BalBegin<0 then -t_type_account.BalBegin 
                                       else 0 end '预付'                    
                                        from tbICBalanceSheetDetail t_type_account
                                        left join t_Belrator_BType on t_type_account.FBTypeID = t_Belrator_BType.FID 

                                        left join ICCOA t_coa on t_type_account.FCOAID=t_coa.FID
                                        where  CONVERT (datetime,starttime,120) > '2020-07-01'  and FName<>'应付合计' and FName<>'应收合计' and FName<>'预收合计' and FName<>'预付合计'
                                        ");
            // The second branch takes posted entries whose FTableName is not 'Period' and whose
            // Fperiod is above 0. Its Period column is FTableName, and its document column is the
            // entry FID as text, so UNION, which drops duplicate rows, still keeps separate
            // entries apart. Amounts come from BalFor, chosen by FName and FItemType. For example,
            // 预收 with FItemType 0 and BalFor 200 gives 200 in TotalPay, FPayTotal, TotalS and 预收,
            // and 0 elsewhere.
            strSql.Append(@"Union
                              select  t_type_account.CID CID,t_type_account.FAccountID AccountID
                              ,t_type_account.DBID,t_type_account.DB_caption

                              ,t_belrator_btype.FullName CustomerName
                              ,t_belrator_btype.FID BTypeID, t_type_account.BalBegin,t_type_account.UsePeriod 启用期初
                              ,t_coa.FullName 会计子目,FName AccountName,VipType
                              ,t_coa.FID COA,t_type_account.FType,FTableName Period
                              ,convert(varchar(36),t_type_account.FID)  '单据编号'
                              ,t_type_account.FType FItemType
                              ,case when FName='预收' and FItemType=0 then BalFor when FName='预付' and FItemType=1 then BalFor else 0  end 'TotalPay'
                              ,case when(FName='预收' and FItemType=1) or  (FName='预付' and FItemType=0) then BalFor else 0 end 'PayTotal'
                              ,case when(FName='预收' and FItemType=0) or  (FName='预付' and FItemType=1) then BalFor else 0 end 'FPayTotal'
                              ,case when(FName='预收' and FItemType=0) or  (FName='预付' and FItemType=1) then BalFor else 0 end 'TotalS'
                              ,case when(FName='预收' and FItemType=1) or  (FName='预付' and FItemType=0) then BalFor else 0 end 'SendTotal'
                              ,case when(FName='预收' and FItemType=1) or (FName='预付' and FItemType=0) then BalFor else 0 end 'FSendTotal'                    
                                         ,case when FName='预收' and FItemType=0  then BalFor
                                         when FName='预付' and FItemType=1  then BalFor
                                    
                                       else 0 
                                     
                                       end '预收'
                                            ,case when FName='预付' and FItemType=0 then BalFor
                                         when FName='预收' and FItemType=1  then BalFor
                                       else 0 end '预付'          
                        from tbICBalanceSheetDetail t_type_account
                        left join t_Belrator_BType on t_type_account.FBTypeID = t_Belrator_BType.FID 
                        left join ICCOA t_coa on t_type_account.FCOAID=t_coa.FID
                        where  FTableName!='Period' and FName<>'应付合计' and FName<>'应收合计' and FName<>'预收合计' and FName<>'预付合计' and  
                        CONVERT (datetime,starttime,120) > '2020-07-01' and t_type_account.Fperiod>0 " + datestring + @" ");
            // UPLowerDate is spliced right after the derived-table alias tb, so it acts as the
            // where clause over the unioned rows. It carries either the date floor or the company
            // restriction.
            strSql.Append(@"
                        )tb" + UPLowerDate + @"
                         group by CustomerName,CID,AccountID,DBID,DB_caption,BalBegin,启用期初,AccountName,VipType,Period,BTypeID,per.FullName");
            strSql.Append(" ) ab ");
            // Type and strCompany1 are concatenated into the GROUP BY list of the ab level, and
            // the aa alias then closes the statement.
            strSql.Append(" group by CustomerName,CID,AccountID,DBID,DB_caption," + Type + strCompany1 + " ) aa ");
            // Query returns a DataSet, and only its first table is returned.
            var dr = SQLDBManger.getDbHelper(DbName).Query(strSql.ToString()).Tables[0];
            return dr;
        }

        /// <summary>
        /// 应收应付报表查询方法
        /// </summary>
        public override DataTable GetReceivableList(string DbName, string STypeID_, string starttime, string endtime, string BTypeID_)
        {
            // The first statement covers one business partner, BTypeID_. It unions that partner's
            // opening rows in tBAPBalanceSheetDetail dated after 2020-07-01 with its
            // t_type_account entries from starttime to endtime, both bounds inclusive. The result
            // is grouped per account and period.
            DataTable dt = new DataTable();
            StringBuilder strSql = new StringBuilder();

            strSql.Append(@"select * from (
                            select Distinct CustomerName,CID,AccountID,DBID,DB_caption,BalBegin,启用期初,AccountName,VipType,
                            Period,
                                   SUM(TotalPay) TotalPay,SUM(PayTotal)PayTotal,SUM(FPayTotal) FPayTotal,
                                   SUM(TotalS) TotalS,SUM(SendTotal)SendTotal,SUM(FSendTotal) FSendTotal ,Sum(预收) 预收,Sum(预付) 预付,per.FullName");
            // The opening-row CASE expressions match GetBTypeAPTotalLinerReport, so the same sign
            // rules and worked numbers apply. This version does not output BTypeID, because the
            // where clause already fixes the partner.
            strSql.Append(@" from (select   t_type_account.CID  CID , t_type_account.FAccountID AccountID
                                  ,t_type_account.DBID,t_type_account.DB_caption
                                  ,t_belrator_btype.FullName CustomerName
                                  , t_type_account.BalBegin,t_type_account.UsePeriod 启用期初
                                  ,t_coa.FullName 会计子目,t_type_account.FName AccountName,VipType
                                  ,t_coa.FID COA,t_type_account.FType,case when FName='预付' then 'Period' else 'Period' end 'Period'
                                  ,' ' ' 单据编号'
                                  ,t_type_account.FType FItemType
                                  ,case when FName='预收' and t_type_account.BalBegin<0 then -t_type_account.BalBegin when FName='预付' and t_type_account.BalBegin>0 then -t_type_account.BalBegin else 0  end 'TotalPay'
                                  ,case when(FName='预收' and t_type_account.BalBegin>0) or  (FName='预付' and t_type_account.BalBegin<0) then -t_type_account.BalBegin else 0 end  'PayTotal'
                                  ,case when (FName='预收' and t_type_account.BalBegin<0) then -t_type_account.BalBegin when (FName='预付' and t_type_account.BalBegin>0) then t_type_account.BalBegin else 0  end 'FPayTotal'

                                  ,case when (FName='预收' and t_type_account.BalBegin>0) then t_type_account.BalBegin when (FName='预付' and t_type_account.BalBegin<0) then -t_type_account.BalBegin else 0  end 'TotalS'
                                  ,case when(FName='预收' and t_type_account.BalBegin>0) or  (FName='预付' and t_type_account.BalBegin<0) then -t_type_account.BalBegin else 0  end 'SendTotal'
                                  ,case when FName='预收' and t_type_account.BalBegin>0 then t_type_account.BalBegin when FName='预付' and t_type_account.BalBegin<0 then -t_type_account.BalBegin else 0 end 'FSendTotal'                    
                           
                                 ,case when FName='预收' and t_type_account.BalBegin>0 then t_type_account.BalBegin
                                         when FName='预付' and t_type_account.BalBegin<0 then -t_type_account.BalBegin
                                   
                                       else 0 end '预收'
                                  ,case when FName='预付' and t_type_account.BalBegin>0 then t_type_account.BalBegin
                                         when FName='预收' and t_type_account.BalBegin<0 then -t_type_account.BalBegin 
                                       else 0 end '预付'                    
                                        from tBAPBalanceSheetDetail t_type_account
                                        left join t_Belrator_BType on t_type_account.FBTypeID = t_Belrator_BType.FID 
                                        left join ICCOA t_coa on t_type_account.FCOAID=t_coa.FID
                                        where FBTypeID = '" + EscapeSqlValue(BTypeID_) + @"' and FName<>'应付合计' and FName<>'应收合计' and FName<>'预收合计' and FName<>'预付合计'
                                        and  CONVERT (datetime,starttime,120) > '2020-07-01'   ");
            // starttime and endtime are quoted strings compared against CONVERT(datetime,
            // starttime, 120). SQL Server converts them to datetime, so they must be in a form it
            // can parse.
            strSql.Append(@"Union
                              select  t_type_account.CID CID,t_type_account.FAccountID AccountID
                              ,t_type_account.DBID,t_type_account.DB_caption

                              ,t_belrator_btype.FullName CustomerName
                              , t_type_account.BalBegin,t_type_account.UsePeriod 启用期初
                              ,t_coa.FullName 会计子目,FName AccountName,VipType
                              ,t_coa.FID COA,t_type_account.FType,FTableName Period
                              ,convert(varchar(36),t_type_account.FID)  '单据编号'
                              ,t_type_account.FType FItemType
                              ,case when FName='预收' and FItemType=0 then BalFor when FName='预付' and FItemType=1 then BalFor else 0  end 'TotalPay'
                              ,case when(FName='预收' and FItemType=1) or  (FName='预付' and FItemType=0) then BalFor else 0 end 'PayTotal'
                              ,case when(FName='预收' and FItemType=0) or  (FName='预付' and FItemType=1) then BalFor else 0 end 'FPayTotal'
                              ,case when(FName='预收' and FItemType=0) or  (FName='预付' and FItemType=1) then BalFor else 0 end 'TotalS'
                              ,case when(FName='预收' and FItemType=1) or  (FName='预付' and FItemType=0) then BalFor else 0 end 'SendTotal'
                              ,case when(FName='预收' and FItemType=1) or (FName='预付' and FItemType=0) then BalFor else 0 end 'FSendTotal'                    
                                         ,case when FName='预收' and FItemType=0  then BalFor
                                         when FName='预付' and FItemType=1  then BalFor
                                    
                                       else 0 
                                     
                                       end '预收'
                                            ,case when FName='预付' and FItemType=0 then BalFor
                                         when FName='预收' and FItemType=1  then BalFor
                                       else 0 end '预付'          
                        from  t_type_account
                        left join t_Belrator_BType on t_type_account.FBTypeID = t_Belrator_BType.FID 
                        left join ICCOA t_coa on t_type_account.FCOAID=t_coa.FID
                        where FTableName!='Period' and FName<>'应付合计' and FName<>'应收合计' and FName<>'预收合计' and FName<>'预付合计' 
                        and t_type_account.FBTypeID = '" + EscapeSqlValue(BTypeID_) + @"'
                        and CONVERT (datetime,starttime,120) <= '" + EscapeSqlValue(endtime) + "' and CONVERT (datetime,starttime,120) >= '" + EscapeSqlValue(starttime) + @"' and t_type_account.Fperiod>0
                    
                       )tb
                         group by CustomerName,CID,AccountID,DBID,DB_caption,BalBegin,启用期初,AccountName,VipType,Period,per.FullName
                        ");
            strSql.Append(@" ) aa") ;
           
            // AccountMon holds the grouped report rows. The running balance below follows the
            // order in which the server returns them.
            var AccountMon = SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);

            // The opening figure is the BalBegin of a single tBAPBalanceSheetDetail row for this
            // partner; it seeds totalprice below.
            string strBegin = "select top(1) BalBegin from tBAPBalanceSheetDetail where FBTypeID='" + EscapeSqlValue(BTypeID_) + "'";
            DataTable dtbeginTime = new DataTable();
            dtbeginTime = SQLDBManger.getDbHelper(DbName).sql_table(strBegin, dtbeginTime);

            // Setting Length to 0 empties the builder so it can be reused for the third statement.
            strSql.Length = 0;
            // This covers everything before the report window: opening rows split into TotalS and
            // TotalPay, plus t_type_account entries strictly before starttime. UNION ALL keeps
            // repeated equal rows, which matters because each row is added to the balance. A plain
            // UNION would merge two identical amounts into one.
            strSql.Append(@"select TotalS,TotalPay from (
                              select case when (FName='预收' and t_type_account.BalBegin>0) then t_type_account.BalBegin when (FName='预付' and t_type_account.BalBegin<0) then -t_type_account.BalBegin else 0  end 'TotalS'
                                  ,case when FName='预收' and t_type_account.BalBegin<0 then -t_type_account.BalBegin when FName='预付' and t_type_account.BalBegin>0 then -t_type_account.BalBegin else 0  end 'TotalPay'
                                        from tBAPBalanceSheetDetail t_type_account
                                        where FBTypeID = '" + EscapeSqlValue(BTypeID_) + @"' and FName<>'应付合计' and FName<>'应收合计' and FName<>'预收合计' and FName<>'预付合计'
                                        and  CONVERT (datetime,starttime,120) > '2020-07-01'
                              Union all
                              select case when(FName='预收' and FItemType=0) or  (FName='预付' and FItemType=1) then BalFor else 0 end 'TotalS'
                                  ,case when FName='预收' and FItemType=0 then BalFor when FName='预付' and FItemType=1 then BalFor else 0  end 'TotalPay'
                        from  t_type_account
                        where FTableName!='Period' and FName<>'应付合计' and FName<>'应收合计' and FName<>'预收合计' and FName<>'预付合计' 
                        and t_type_account.Fperiod>0
                        and t_type_account.FBTypeID = '" + EscapeSqlValue(BTypeID_) + @"'
                        and CONVERT (datetime,starttime,120) < '" + EscapeSqlValue(starttime) + @"'
                       )tb");
            DataTable dtBefore = new DataTable();
            dtBefore = SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dtBefore);

            // totalprice starts at 0 and serves as the running balance for the rest of the method.
            decimal totalprice = new decimal();
            // Remain and Remain2 are added only if the query did not already return them. Only
            // Remain2 is written below.
            if (!AccountMon.Columns.Contains("Remain"))
            {
                AccountMon.Columns.Add("Remain", typeof(decimal));
            }
            if (!AccountMon.Columns.Contains("Remain2"))
            {
                AccountMon.Columns.Add("Remain2", typeof(decimal));
            }
            // If the table is empty or BalBegin is empty, the seed stays 0. A value decimal.Parse
            // rejects throws out of the method.
            if (dtbeginTime.Rows.Count > 0)
            {
                if (dtbeginTime.Rows[0][0].ToString() != "")
                {
                    totalprice = decimal.Parse(dtbeginTime.Rows[0][0].ToString());
                }
            }
            // Adds TotalS minus TotalPay for every earlier row. There is no try here, so an amount
            // decimal.Parse rejects ends the method with an exception.
            foreach (DataRow drMon2 in dtBefore.Rows)
            {
                totalprice = totalprice + decimal.Parse(drMon2["TotalS"].ToString()) - decimal.Parse(drMon2["TotalPay"].ToString());
            }
            // Carries the balance down the report rows and stores each step in Remain2. For
            // example, a seed of 1000 with an earlier row (300, 100) gives 1200. Report rows (500,
            // 200) then give 1500, and (0, 400) gives 1100.
            foreach (System.Data.DataRow dr in AccountMon.Rows)
            {

                // If either parse fails, for instance on a DBNull sum that ToString turns into an
                // empty string, the exception is swallowed. That row's Remain2 stays DBNull, and
                // the balance passes unchanged to the next row.
                try
                {
                    totalprice = totalprice + decimal.Parse(dr["TotalS"].ToString()) - decimal.Parse(dr["TotalPay"].ToString());
                    dr["Remain2"] = totalprice;

                }
                catch { }
            }
            // Remain is returned as added, with no values written to it.
            return AccountMon;
        }
    }
}
