/*
 * Three reporting methods build T-SQL text, run it through
 * SQLDBManger.getDbHelper(DbName).sql_table_cm with a parameter dictionary, and return the
 * resulting DataTable. The first two read the supplier payable settlement functions, adding
 * negated reverse rows to normal rows so reversals cancel. They yield outstanding balances per
 * supplier and salesperson, or totals grouped by the supplier's Tel column. The third gathers
 * sales out-stock and price-change vouchers in a date range with gross margin percentages. Each
 * calls getUserPower first and treats "admin" or a role number of "324" as unrestricted, otherwise
 * narrowing rows to the user's department or own records; ids and dates go in as @ parameters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using DBUtility.DBManager;
using System.Text.RegularExpressions;
using System.Data.SqlClient;
using Aspose.Cells;
using System.Security.Cryptography;

namespace DBUtility.PhoneInterface
{
    public partial class ERPA8Lorlania : BasePhoneInterface
    {

        #region 报表
        /// <summary>
        /// 供应商对账汇总表 
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="STypeID_"></param>
        /// <param name="BTypeID_"></param>
        /// <param name="j"></param>
        /// <param name="CountNub"></param>
        /// <param name="UserId"></param>
        /// <param name="BNum"></param>
        /// <returns></returns>
        public override DataTable GetBTypeAPTotalReport(string DbName, string STypeID_, string BTypeID_, int j, string CountNub, string UserId, string BNum)
        {
            // getUserPower must run before the BNum check further down, because BNum is passed by
            // ref and may be overwritten here; the check then reads the refreshed value, not the
            // caller's argument.
            getUserPower(DbName, UserId, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            DataTable dt = new DataTable();
            StringBuilder SB = new StringBuilder();
            string sDepId = "";
            string sDepNo = "";
            string DepartmentNo = "";
            // Holds every value bound into the final query; the STypeID branches below add their
            // own keys before the SQL is assembled.
            Dictionary<string, object> parameters = new Dictionary<string, object> { { "@BTypeID", BTypeID_ }, { "@UserId", UserId } };

            // With no STypeID given, the inner IN list becomes the department of every user, so no
            // department restriction is applied.
            if (STypeID_.ToString().Trim() == "")
            {
                DepartmentNo = "SELECT DepartmentNo FROM sys_users";
            }
            else
            {
                string[] arrStypeNumber = STypeID_.Split(',');

                // A single id is looked up as a user, and that user's DepartmentNo is used as the
                // filter.
                if (arrStypeNumber.Length == 1)
                {
                    DepartmentNo = "SELECT DepartmentNo FROM sys_users WHERE Id=@STypeID";
                    parameters.Add("@STypeID", STypeID_);
                }
                else
                {
                    // With several ids, the values themselves form the IN list compared against
                    // DepartmentNo. For "5,7,9" the text becomes "( (@STypeID0) ,(@STypeID1)
                    // ,(@STypeID2) )", with one parameter per element.
                    for (int i = 0; i < arrStypeNumber.Length; i++)
                    {
                        parameters.Add("@STypeID" + i, arrStypeNumber[i]);
                        if (i == 0)
                        {
                            DepartmentNo = DepartmentNo + "(" + " (@STypeID" + i + ") ";
                        }
                        else if (i == arrStypeNumber.Length - 1)
                        {
                            DepartmentNo = DepartmentNo + ",(@STypeID" + i + ") " + ")";
                        }
                        else
                        {
                            DepartmentNo = DepartmentNo + ",(@STypeID" + i + ") ";
                        }
                    }
                }
            }


            if (UserId == "admin")
            {
                sDepId = "";
                sDepNo = "";
            }
            else if (BNum == "324")
            {
                sDepId = "";
                sDepNo = "";
            }
            else
            {
                // A restricted user gets an extra DepId column and sees only rows whose Remark
                // (salesperson) belongs to a user in their own department.
                sDepId = ",(select DepartmentId from Sys_Users where id=@UserId) as DepId";
                sDepNo = " and A.Remark in(select Id from sys_users where DepartmentNo in(select DepartmentNo from Sys_Users where id=@UserId))";
            }

            // When BTypeID is "0", j is forced to 0 so "(A.BType=@BTypeID or 0=0)" admits every
            // supplier. When j is 0 with a specific supplier, the outer WHERE on BType.Id still
            // narrows the rows.
            if (BTypeID_ == "0")
            {
                j = 0;
            }

            SB.Append("\r\n select BType.FullName, ");
            SB.Append("\r\n (select FullName from Sys_Department where Sys_Department.Id=sys_users.DepartmentId ) FullName1, ");
            SB.Append("\r\n BType.Id, ");
            SB.Append("\r\n BType.Tel, ");
            SB.Append("\r\n BType.Status, ");
            SB.Append("\r\n sys_users.Name as FSupplier, ");
            SB.Append("\r\n Orderlist.Remark, ");
            // Sums are turned into text with ".00" removed, so 1200.00 shows as "1200" but 1200.50
            // keeps its decimals; GetBTypeAPTotalLinerReport strips commas before casting such
            // values back to decimal.
            SB.Append("\r\n replace(CONVERT(VARCHAR(100),sum(Orderlist.AMountPayable),1),'.00','') as totle, ");
            SB.Append("\r\n replace(convert(varchar(100), sum(Orderlist.FavourPrice), 1),'.00','') as FavourPrice, ");
            SB.Append("\r\n replace(convert(varchar(100), sum(Orderlist.OrderMoney), 1),'.00','') as OrderMoney, ");
            SB.Append("\r\n replace(convert(varchar(100), sum(Orderlist.PayMent), 1),'.00','') as PayMent, ");
            SB.Append("\r\n replace(convert(varchar(100), sum(Orderlist.Balance), 1),'.00','') as Balance ");
            SB.Append("\r\n " + sDepId + " ");
            // Balance is payable minus discount minus paid, rounded to 2 places: payable 1000,
            // FavourPrice 50, paid 600 gives 350. The sDepNo and DepartmentNo filters apply only
            // to this first branch of the UNION.
            SB.Append("\r\n from( Select a.Id,a.BType,a.AMountPayable,a.FavourPrice,a.OrderMoney,a.AMountPaid as PayMent,a.Remark , round((a.AMountPayable-a.FavourPrice)-a.AMountPaid,2) As Balance from fun_QueryListPayableSuppliSettlemen(0, '1900-01-01', GetDate() )  A where (A.BType=  @BTypeID or " + j + "=0) " + sDepNo + " and A.Remark in(select Id from sys_users where DepartmentNo in(" + DepartmentNo);
            // Reverse-settlement rows are negated so they offset the matching normal rows when
            // summed, and they carry Remark 0 instead of a salesperson id.
            SB.Append(")) UNION ALL Select a.Id,a.BType,0-a.AMountPayable as AMountPayable,0-a.FavourPrice as FavourPrice,0-a.OrderMoney as OrderMoney,0-a.AMountPaid as PayMent,0 as Remark, 0-round(a.AMountPayable-a.FavourPrice-a.AMountPaid,2) As Balance from fun_QueryListPayableSuppliSettlemen_Reverse(0, '1900-01-01', GetDate() )  A where (A.BType=@BTypeID or " + j + "=0) )Orderlist ");
            SB.Append("\r\n INNER JOIN sys_users ON Orderlist.Remark = sys_users.Id ");
            SB.Append("\r\n INNER JOIN ETser_Type BType ON Orderlist.BType = BType.Id ");
            SB.Append("\r\n where 1=1 and (BType.Id=@BTypeID or @BTypeID='0') ");
            // The HAVING drops fully settled groups: payable 1000, paid 950, discount 50 rounds to
            // 0 and the row disappears.
            SB.Append("\r\n Group By BType.Id, BType.FullName, BType.Tel,BType.Data4,  BType.Status,BType.Code, Orderlist.Remark,sys_users.Name,sys_users.DepartmentId,  sys_users.departmentNo, sys_users.DepartmentName having round(SUM(Orderlist.AMountPayable),2)- round(SUM(Orderlist.PayMent),2) - round(SUM(Orderlist.FavourPrice),2)!=0 ");
            // Multiplying departmentNo by 1 makes the ordering numeric rather than textual.
            SB.Append("\r\n order by sys_users.departmentNo * 1 asc , BType.Code asc, FullName1 asc ");
            dt = SQLDBManger.getDbHelper(DbName).sql_table_cm(SB.ToString(), dt, parameters);
            return dt;

        }
        #endregion

        #region 供应商对账汇总表(一行/供应商)
        /// <summary>
        /// 供应商对账汇总表  一行一个供应商
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="STypeID_"></param>
        /// <param name="BTypeID_"></param>
        /// <param name="j"></param>
        /// <param name="UserId"></param>
        /// <param name="BNum"></param>
        /// <returns></returns>
        public override DataTable GetBTypeAPTotalLinerReport(string DbName, string STypeID_, string BTypeID_, int j, string UserId, string BNum)
        {


            getUserPower(DbName, UserId, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            DataTable dt = new DataTable();
            StringBuilder SB = new StringBuilder();
            string sEtypeNo = "";
            string sDepId = "";
            string sDepNo = "";
            string DepartmentNo = "";
            // In the outer query, DepartmentNo is the alias given to BType.Tel, so this filter
            // compares the supplier's Tel column. A non-zero BTypeID is looked up as a sys_users
            // id to supply the comparison value.
            if (BTypeID_ == "0")
            {
                DepartmentNo = "DepartmentNo = 'A06.01'";

            }
            else
            {
                DepartmentNo = "DepartmentNo in(select DepartmentNo from sys_users where id=@BTypeID)";
            }


            // Restricted users get DepartmentId as an extra inner column and are limited to their
            // own Remark rows, both inside the grouped subquery and again in the outer WHERE.
            if (UserId == "admin" || BNum == "324")
            {
                sEtypeNo = "";
                sDepNo = "";
            }
            else
            {
                sEtypeNo = ",sys_users.DepartmentId";
                sDepId = " and Remark=@UserId ";
                sDepNo = "and a.Remark=@UserId";
            }
            SB.Append("\r\n SELECT ");
            // totle, PayMent and Balance are turned back into decimals by stripping commas and
            // then summed. FavourPrice and OrderMoney stay text and are grouped on, so one output
            // row appears per distinct Tel, FavourPrice and OrderMoney combination.
            SB.Append("\r\n   DepartmentNo as EName,sum(cast(replace(totle,',','') as decimal(22,6))) as totle,FavourPrice,OrderMoney,sum(cast(replace(PayMent,',','') as decimal(22,6)))as PayMent,sum(cast(replace(Balance,',','') as decimal(22,6)))as Balance ");
            SB.Append("\r\n FROM( ");
            SB.Append("\r\n  SELECT  ");
            SB.Append("\r\n    BType.FullName,  ");
            SB.Append("\r\n   sys_users.Name as FSupplier, ");
            SB.Append("\r\n   Orderlist.Remark,  ");
            SB.Append("\r\n   replace(CONVERT(VARCHAR(100),sum(Orderlist.AMountPayable),1),'.00','') totle, ");
            SB.Append("\r\n   replace(convert(varchar(100), sum(Orderlist.FavourPrice), 1),'.00','') FavourPrice, ");
            SB.Append("\r\n   replace(convert(varchar(100), sum(Orderlist.OrderMoney), 1),'.00','') OrderMoney,  ");
            SB.Append("\r\n   replace(convert(varchar(100), sum(Orderlist.PayMent), 1),'.00','') as PayMent,  ");
            SB.Append("\r\n   replace(convert(varchar(100), sum(Orderlist.Balance), 1),'.00','') as Balance ,BType.Tel as DepartmentNo ");
            SB.Append("\r\n   " + sEtypeNo + " ");
            SB.Append("\r\n from (Select BType,AMountPayable,FavourPrice,a.OrderMoney,a.AMountPaid as PayMent,Remark, round((a.AMountPayable-a.FavourPrice)-a.AMountPaid,2) As Balance from fun_QueryListPayableSuppliSettlemen(0,'1900-01-01',GetDate())  A ");
            // Unlike GetBTypeAPTotalReport, reverse rows here keep their Remark, so they join to
            // the same salesperson as the rows they offset.
            SB.Append("\r\n  UNION ALL  Select BType,0-AMountPayable as AMountPayable,0-FavourPrice as FavourPrice,0-OrderMoney as OrderMoney,0-AMountPaid as PayMent,Remark, 0-round((AMountPayable-FavourPrice)-AMountPaid,2) As Balance from fun_QueryListPayableSuppliSettlemen_Reverse(0,'1900-01-01',GetDate())  A ) Orderlist ");
            SB.Append("\r\n   INNER JOIN sys_users ON Orderlist.Remark = sys_users.Id ");
            SB.Append("\r\n   INNER JOIN ETser_Type BType ON Orderlist.BType = BType.Id  ");
            SB.Append("\r\n   WHERE 1=1 " + sDepNo + " ");
            SB.Append("\r\n   Group By BType.Id, BType.FullName, BType.Tel,BType.Data4, ");
            SB.Append("\r\n   BType.Status,BType.Code, Orderlist.Remark,sys_users.Name,sys_users.DepartmentId, ");
            SB.Append("\r\n   sys_users.departmentNo, sys_users.DepartmentName ");
            SB.Append("\r\n )A ");
            SB.Append("\r\n WHERE " + DepartmentNo + sDepId + " ");
            SB.Append("\r\n GROUP BY DepartmentNo,FavourPrice,OrderMoney ");

            dt = SQLDBManger.getDbHelper(DbName).sql_table_cm(SB.ToString(), dt, new Dictionary<string, object> { { "@BTypeID", BTypeID_ }, { "@UserId", UserId } });
            return dt;

        }
        #endregion

        /// <summary>
        /// 账期账=(月毛利)总表财务成本分析表
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="STypeid"></param>
        /// <param name="StartTime"></param>
        /// <param name="EndTime"></param>
        /// <param name="Etypeid_"></param>
        /// <param name="ATypeID_"></param> 
        /// <param name="loginid"></param> 
        /// <param name="ANum"></param> 
        /// <returns></returns>
        public override DataTable GetCostReport(string DbName, string STypeid, string StartTime, string EndTime, string Etypeid_, string ATypeID_, string loginid, string ANum)
        {
            getUserPower(DbName, loginid, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            StringBuilder SB = new StringBuilder();
            DataTable dt;

            string u9ATypeID = "";

            // FSecond is emitted as a constant column so the client knows whether margins may be
            // edited.
            string FSecond = "";//毛利率能否修改的判断 1显示 0隐藏
            string userid = "";

            if (loginid == "admin")
            {

                FSecond = "1";
                userid = "";
            }
            else if (ANum == "324")
            {
                FSecond = "1";
                userid = "";
            }
            else
            {
                FSecond = "0";
                // userid does two jobs: its emptiness decides whether the #Table5 branch filters
                // on UserID, and its text is appended directly to the voucher branch's WHERE.
                userid = "and ETemp5 = @loginid ";
            }



            if (ATypeID_ == "")
            {
                // When no account type is given, a default two-value list is used.
                ATypeID_ = "8.4" + "," + "17.4";
            }
            Dictionary<string, object> parameters = new Dictionary<string, object> { { "@loginid", loginid }, { "@StartTime", StartTime }, { "@EndTime", EndTime } };
            // The shared parameters dictionary is passed in, the same one later given to
            // sql_table_cm, and the returned text is placed inside each IN (...) below.
            string ATypeIDList = BuildInList(ATypeID_, "ATypeID", parameters);

            dt = new DataTable();
            if (SB.Length > 0)
                dt = SQLDBManger.getDbHelper(DbName).sql_table(SB.ToString(), dt);
            if (dt.Rows.Count > 0)
            {
                u9ATypeID = dt.Rows[0][0].ToString();
            }

            string ETempsql = "";
            if (Etypeid_ == "")
            {
                ETempsql = "";
            }
            else
            {
                // The staff filter keeps rows whose ETemp4 matches the ETemp4 of any listed Staff
                // ETypeid; it is applied to both the temp table and the voucher table through the
                // alias A.
                ETempsql = "and A.ETemp4 in (select ETemp4 from Staff where ETypeid in (" + BuildInList(Etypeid_, "Etypeid", parameters) + "))";
            }

            // The temp table stages out-stock rows so the margin can be computed in a separate
            // UPDATE before they are selected.
            SB.Append("\r\n CREATE TABLE #Table5 (UserID nvarchar(20) null,StaffName nvarchar(20) null,ATypeID nvarchar(50) null,ETemp4 nvarchar(50) null,FBillNo nvarchar(50) null,");
            SB.Append("\r\n SumTaxPrice decimal(22,6) null,CostPriceBillSum decimal(22,6) null,MaoLiLv decimal(7,2) null,FSecond nvarchar(50) null);");
            SB.Append("\r\n insert into #Table5 ");
            SB.Append("\r\n Select Sys_users.Id,Staff.Code,A.ATypeID,A.ETemp4,A.FBillNo,case when A.ATypeID in(" + ATypeIDList + ") then A.SumTaxPrice else 0 end,case when A.ATypeID in(" + ATypeIDList + ") then A.CostPriceBillSum else 0 end,");
            SB.Append("\r\n 0,'' ");
            SB.Append("\r\n from Sal_Outstock A LEFT JOIN sys_users On A.Fsalerid=Sys_users.ID left join Staff ON Staff.Id=Sys_users.StaffId where A.ATypeID in(" + ATypeIDList + ") ");
            SB.Append("\r\n and ");
            SB.Append("A.ATypeID<>'" + u9ATypeID + "' ");
            // The range is half-open: FDateTime equal to @EndTime is excluded, so passing the day
            // after the last wanted day includes that whole day.
            SB.Append("\r\n and A.FDateTime >= @StartTime AND A.FDateTime < @EndTime;");
            // Margin percentage is (sales - cost) / sales * 100, stored as decimal(7,2): sales 200
            // and cost 150 give 25.00. Zero sales yields 0 instead of a division error.
            SB.Append("\r\n update #Table5 set MaoLiLv=case when SumTaxPrice<>0 then (SumTaxPrice-CostPriceBillSum)/SumTaxPrice*100 else 0 end;");
            SB.Append("\r\n Select UserID,StaffName,ATypeID,FBillNo,SumTaxPrice,CostPriceBillSum,MaoLiLv,");
            SB.Append("\r\n " + FSecond);
            SB.Append(" as FSecond from #Table5 A where 1=1 " + ETempsql + " " + (userid == "" ? "" : "and A.UserID = @loginid "));
            SB.Append("\r\n union all ");
            // Price-change vouchers are appended with margin 0 and FSecond '0' whatever the user's
            // role, and deleted vouchers are skipped.
            SB.Append("\r\n Select Sys_users.Id,Staff.Code,A.ATypeID,A.FBillNo,A.SumTaxPrice,A.CostPriceBillSum,0,'0' from Sal_ChangePiceVoucher_Out A LEFT JOIN sys_users On A.FSaler=Sys_users.ID left join Staff ON Staff.Id=Sys_users.StaffId where A.ATypeID in(" + ATypeIDList + ") ");
            SB.Append("\r\n and Isnull(A.Deleted,0) <> '1' ");
            SB.Append("\r\n and 1=1 " + ETempsql + " ");
            SB.Append("\r\n " + userid + " and A.FDateTime >= @StartTime AND A.FDateTime < @EndTime and A.ATypeID in(" + ATypeIDList + ") ");
            // The temp table is dropped at the end of the same batch, since it exists only within
            // the session that runs it.
            SB.Append("\r\n drop table #Table5;");

            dt = new DataTable();
            // The create, insert, update, select and drop statements run as one batch in a single
            // call, which keeps #Table5 visible to every statement.
            return SQLDBManger.getDbHelper(DbName).sql_table_cm(SB.ToString(), dt, parameters);
        }

    }
}
