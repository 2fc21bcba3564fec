/*
 * Serves the phone report interface with receivable and payable balance lists, a sales detail
 * listing and a per-day expense bill label query, each returning a DataTable from the database
 * named by DbName. The two balance methods fill fixed filter dictionaries. They first fetch a
 * totals table into the caller's ref parameter, then fetch the list rows, and swap a list whose
 * first cell reads "errer" for an empty table. The other two methods build SQL text by
 * concatenation and pass caller values through SqlValue so embedded single quotes are doubled. The
 * sales query first lets getUserPower adjust the permission flags that decide which filters are
 * added.
 */
using DBUtility.DBManager;
using Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Data;
using Aspose.Cells;
using System.Runtime;
using System.Runtime.Serialization.Json;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using DBUtility;

namespace DBUtility.PhoneInterface
{
    partial class PhoneBTypeApTotalReport : ReportPhoneInterface
    {
        /// <summary>
        /// 往来账单搜索
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="STypeID_"></param>
        /// <param name="starttime"></param>
        /// <param name="endtime"></param>
        /// <param name="BTypeID_"></param>
        /// <param name="dtTotal">数量总计</param>
        /// <returns></returns>
        public override DataTable GetReceivableListfz(string DbName, string STypeID_, string starttime, string endtime, string BTypeID_, ref DataTable dtTotal)
        {
           
            //往来账单合计行计算值
            Dictionary<string, object> dicFzHJ = new Dictionary<string, object>();
            // Both fragments pick rows of operation type 1 with a positive balance that are
            // neither checked out nor done; the payable method below fills the same keys with type
            // -1, and that sign is the only difference between the two methods.
            dicFzHJ["strWhereFZ"] = " AND FBalanceTotal>0 AND FCheckOut=0 AND FCheckDone=0 FOperationType=1 ";
            dicFzHJ["strWhereCXTJ"] = " AND FOperationType=1 AND FBalanceTotal>0 AND FCheckOut=0 AND FCheckDone=0 ";
            dicFzHJ["strWhereSOWB"] = "";
            dicFzHJ["strWhereMOBtypeid"] = BTypeID_;
            dicFzHJ["strWhereKOPid"] = "";
            dicFzHJ["strWhereSOKtypeid"] = "";
            // The totals query receives only the start time; unlike the list query below, it gets
            // no end time under strWhereSOInterID.
            dicFzHJ["strWhereSOStatus"] = starttime;
            dicFzHJ["strWhereSOInterID"] = "";
            dicFzHJ["strWhereSOCheckDone"] = "";
            dicFzHJ["strWhereMOstypeid"] = STypeID_;
            dicFzHJ["strWhereMOStatus"] = "100"; 
            dicFzHJ["strWhereMOCheckDone"] = 0;
            dicFzHJ["strWhereMOFEtypeID"] = 0;
            dicFzHJ["strWhereMOManagerType"] = 0;
            dicFzHJ["strWhereMOBillNo"] = 0;
            // The helper's result is copied before assignment, so the caller's dtTotal ends up
            // pointing at a separate table from the one the helper returned.
            dtTotal = SQLDBManger.getDbHelper(DbName).sql_table_fzye("Fz_getListtdelarTotal", dtTotal, dicFzHJ).Copy();
            //按时间查询出往来账款列表
            DataTable dtERP = new DataTable();
            Dictionary<string, object> dicERP = new Dictionary<string, object>();
            // The list query repeats the totals filters and adds more keys; "#" and "-10" are
            // passed as literal text, and "''" is a quoted empty SQL string rather than an empty
            // C# string.
            dicERP["strWhereFZ"] = " AND FBalanceTotal>0 AND FCheckOut=0 AND FCheckDone=0 FOperationType=1 ";
            dicERP["strWhereCXTJ"] = " AND FOperationType=1 AND FBalanceTotal>0 AND FCheckOut=0 AND FCheckDone=0 ";
            dicERP["strWhereSOWB"] = "";
            dicERP["strWhereMOBtypeid"] = BTypeID_;
            dicERP["strWhereKOPid"] = "";
            dicERP["strWhereKTypeId"] = "";
            dicERP["strWhereSOKtypeid"] = "";
            dicERP["strWhereSOStatus"] = starttime;
            // The end time is stored under strWhereSOInterID and the start time under
            // strWhereSOStatus; values are passed by key, so the helper decides how each is used.
            dicERP["strWhereSOInterID"] = endtime;
            dicERP["strWhereSOCheckDone"] = "0";
            dicERP["strWhereSOBillNo"] = "";
            dicERP["strWhereSOFEtypeid"] = "";
            dicERP["strWhereSOManagerType"] = "";
            dicERP["strWhereSODept"] = "";
            dicERP["strWhereSOPtypeid"] = "";
            dicERP["strWhereSOBillType"] = "";
            dicERP["strWhereMOstypeid"] = STypeID_;
            dicERP["strWhereMOStatus"] = "100";
            dicERP["strWhereMOFBEtypeid"] = "-10";
            dicERP["strWhereMOFEtypeid"] = "#";
            dicERP["strWhereMOManagerType"] = "#";
            dicERP["strWhereMOCheckDone"] = "0";
            dicERP["strWhereMODept"] = "";
            dicERP["strWhereMOPtypeid"] = "";
            dicERP["strWhereMOBillNo"] = "''";
            dtERP = SQLDBManger.getDbHelper(DbName).sql_table_erpfz("fzerp", dtERP, dicERP);

            if (dtERP.Rows.Count > 0)
            {
                // A first cell equal to "errer" is treated as an error marker, and the caller gets
                // an empty table with no columns instead of that row; the row-count check above
                // keeps Rows[0] from throwing on an empty result.
                if (dtERP.Rows[0][0].ToString().Equals("errer"))
                { dtERP = new DataTable(); }
            }
            return dtERP;
        }
        /// <summary>
        /// 销售明细报表
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="SortID"></param>
        /// <param name="STypeID_">单据来源</param>
        /// <param name="BeginDate"></param>
        /// <param name="EndDate"></param>
        /// <param name="KTypeID_">产品仓库</param>
        /// <param name="PTypeID_">产品</param>
        /// <param name="ETypeID">经办人</param>
        /// <param name="BTypeID_">客户</param>
        /// <param name="UserId"></param>
        /// <param name="PNum">产品</param>
        /// <param name="BNum">客户</param>
        /// <param name="ENum">人员</param>
        /// <returns></returns>
        public override DataTable GetSaleDetaillxReport(string DbName, string SortID, string STypeID_, string BeginDate, string EndDate, string KTypeID_, string PTypeID_, string ETypeID, string BTypeID_, string UserId, string PNum, string BNum, string ENum)
        {

            // getUserPower can rewrite PNum, BNum and ENum through ref, along with the KNum, ANum
            // and SNum members; only PNum and BNum are read afterwards, and "-10" in either
            // selects the prefix-pattern filter.
            getUserPower(DbName, UserId, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
          
            DataTable dt = new DataTable();

            StringBuilder strSql = new StringBuilder();
            string pdbmpow, pdbmpow1, payableResult, paybmpow;


            // When PNum is "-10", products are limited by a FFullNumber prefix pattern or an empty
            // full number; otherwise only products whose type appears in the user's
            // T_Base_UserProductPower rows pass, and pdbmpow1 gets a fixed literal fragment.
            if (string.Equals(PNum, "-10"))
            {
                pdbmpow = " and (T_SM_ProductType.FFullNumber like 'FFulID%' or  T_SM_ProductType.FFullNumber='') ";
                pdbmpow1 = " AND FFullNumber like 'FFulID%' ";

            }
            else
            {
                pdbmpow = " and (T_SM_ProductType.FFullNumber in (select FFullNumber from T_Base_UserProductPower where FUserID='" + SqlValue(UserId) + "')) ";
                pdbmpow1 = " £ ";
            }
            // The same choice is made for customers: "-10" uses the FFullID prefix pattern, and
            // any other value keeps only subjects listed for the user in T_Base_UserCustomerPower.
            if (string.Equals(BNum, "-10"))
            {
                paybmpow = " AND (T_GL_BDSubject.FFullID like 'FFulID%' or T_GL_BDSubject.FFullID='') ";
                payableResult = "";
            }
            else
            {
                paybmpow = " and T_GL_BDSubject.FFullID in (select FFullID from T_Base_UserCustomerPower where FUserID='" + SqlValue(UserId) + "') ";
                payableResult = " £ ";
            }
            strSql.Append(" select S.FDate,S.FBillNo,T_GL_BDSubject.FName as BName,P.FNumber as PNumber,P.FName as PName,P.FModel,D.FUnit, ");
            strSql.Append(" D.FQty,D.FPrice,D.FAmount,D.FCostAmount,D.FAmount-D.FCostAmount as FProfit, ");
            strSql.Append(" K.FName as KName,E.FName as EName,S.FNote ");
            strSql.Append(" from T_SM_SaleBill S ");
            strSql.Append(" inner join T_SM_SaleBillEntry D on S.FInterID=D.FInterID ");
            strSql.Append(" left join T_SM_Product P on D.FPTypeID=P.FItemID left join T_SM_ProductType on P.FParentID=T_SM_ProductType.FItemID ");
            strSql.Append(" left join T_GL_BDSubject on S.FBTypeID=T_GL_BDSubject.FItemID left join T_SM_Stock K on D.FKTypeID=K.FItemID ");
            strSql.Append(" left join T_Base_Emp E on S.FETypeID=E.FItemID ");
            // Both fragments begin with "and", so the leading "1=1" keeps the grouped condition
            // valid SQL.
            strSql.Append(" where (1=1 " + pdbmpow + paybmpow + ") ");
            strSql.Append(" and S.FCheckDone=1 and S.FCancellation=0 ");
            // A product with no product type gets a null FFullNumber through the left join and
            // passes this group whatever pdbmpow1 holds.
            strSql.Append(" and (1=1 " + pdbmpow1 + " or T_SM_ProductType.FFullNumber is null) ");
            // payableResult is empty in the "-10" case, and the "1=1" keeps the parentheses valid
            // then.
            strSql.Append(" and (1=1 " + payableResult + ") ");
            // Both bounds reach SQL as quoted text, and the comparison includes rows whose FDate
            // equals EndDate.
            strSql.Append(" and (S.FDate>='" + SqlValue(BeginDate) + "' and S.FDate<='" + SqlValue(EndDate) + "') ");
            // Each number filter is a prefix LIKE. For example, PTypeID_ "01" gives P.FNumber like
            // '01%', and an empty or null argument gives like '%'. Because P, T_GL_BDSubject, K
            // and E are left joined, a row lacking any of them has a null number, fails the LIKE
            // and is dropped.
            strSql.Append(" and P.FNumber like '" + SqlValue(PTypeID_) + "%' and T_GL_BDSubject.FNumber like '" + SqlValue(BTypeID_) + "%' ");
            strSql.Append(" and K.FNumber like '" + SqlValue(KTypeID_) + "%' and E.FNumber like '" + SqlValue(ETypeID) + "%' ");
            strSql.Append(" order by S.FDate ");
            strSql.Append(",S.FBillNo ");

            // Only checked, non-cancelled sale bills are returned, ordered by date and then by
            // bill number.
            dt = SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
            return dt;
        }
        /// <summary>
        /// 往来账单明细
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="STypeID_"></param>
        /// <param name="starttime"></param>
        /// <param name="endtime"></param>
        /// <param name="BTypeID_"></param>
        /// <param name="dtTotal">数量总计</param>
        /// <returns></returns>
        public override DataTable GetPayableListfz(string DbName, string STypeID_, string starttime, string endtime, string BTypeID_, ref DataTable dtTotal)
        {
            //往来账单合计行计算值
            Dictionary<string, object> dicFzHJ = new Dictionary<string, object>();
            // Mirrors the receivable method with FOperationType=-1; a key changed in one method
            // should be changed in the other, since the values are passed by key.
            dicFzHJ["strWhereFZ"] = " AND FBalanceTotal>0 AND FCheckOut=0 AND FCheckDone=0 FOperationType=-1 ";
            dicFzHJ["strWhereCXTJ"] = " AND FOperationType=-1 AND FBalanceTotal>0 AND FCheckOut=0 AND FCheckDone=0  ";
            dicFzHJ["strWhereSOWB"] = "";
            dicFzHJ["strWhereMOBtypeid"] = BTypeID_;
            dicFzHJ["strWhereKOPid"] = "";
            dicFzHJ["strWhereSOKtypeid"] = "";
            dicFzHJ["strWhereSOStatus"] = starttime;
            dicFzHJ["strWhereSOInterID"] = "";
            dicFzHJ["strWhereSOCheckDone"] = "";
            dicFzHJ["strWhereMOstypeid"] = STypeID_;
            dicFzHJ["strWhereMOStatus"] = "100";
            dicFzHJ["strWhereMOCheckDone"] = 0;
            dicFzHJ["strWhereMOFEtypeID"] = 0;
            dicFzHJ["strWhereMOManagerType"] = 0;
            dicFzHJ["strWhereMOBillNo"] = 0;
            dtTotal = SQLDBManger.getDbHelper(DbName).sql_table_fzye("Fz_getListtdelarTotal", dtTotal, dicFzHJ).Copy();
            //按时间查询出往来账款列表
            DataTable dtERP = new DataTable();
            Dictionary<string, object> dicERP = new Dictionary<string, object>();
            dicERP["strWhereFZ"] = " AND FBalanceTotal>0 AND FCheckOut=0 AND FCheckDone=0 FOperationType=-1 ";
            dicERP["strWhereCXTJ"] = " AND FOperationType=-1 AND FBalanceTotal>0 AND FCheckOut=0 AND FCheckDone=0 ";
            dicERP["strWhereSOWB"] = "";
            dicERP["strWhereMOBtypeid"] = BTypeID_;
            dicERP["strWhereKOPid"] = "";
            dicERP["strWhereKTypeId"] = "";
            dicERP["strWhereSOKtypeid"] = "";
            dicERP["strWhereSOStatus"] = starttime;
            dicERP["strWhereSOInterID"] = endtime;
            dicERP["strWhereSOCheckDone"] = "0";
            dicERP["strWhereSOBillNo"] = "";
            dicERP["strWhereSOFEtypeid"] = "";
            dicERP["strWhereSOManagerType"] = "";
            dicERP["strWhereSODept"] = "";
            dicERP["strWhereSOPtypeid"] = "";
            dicERP["strWhereSOBillType"] = "";
            dicERP["strWhereMOstypeid"] = STypeID_;
            dicERP["strWhereMOStatus"] = "100";
            dicERP["strWhereMOFBEtypeid"] = "-10";
            dicERP["strWhereMOFEtypeid"] = "#";
            dicERP["strWhereMOManagerType"] = "#";
            dicERP["strWhereMOCheckDone"] = "0";
            dicERP["strWhereMODept"] = "";
            dicERP["strWhereMOPtypeid"] = "";
            dicERP["strWhereMOBillNo"] = "''";
            dtERP = SQLDBManger.getDbHelper(DbName).sql_table_erpfz("fzerp", dtERP, dicERP);

            if (dtERP.Rows.Count > 0)
            {
                // The same "errer" marker check as in the receivable list.
                if (dtERP.Rows[0][0].ToString().Equals("errer"))
                { dtERP = new DataTable(); }
            }
            return dtERP;
        }
        /// <summary>
        /// Returns one row labelled '我的费用单' for each expense bill on edate that passes the biller
        /// filter, plus one row labelled '部门费用单' for each bill that passes the department filter,
        /// sorted by label; only the label column is selected, so each group's size shows only as a
        /// number of repeated rows.
        /// </summary>
        public override DataTable GetXuyifang(string ename, string edate, string DbName)
        {
            DataTable dt = new DataTable();
            string sql = "";
            string epathsql = "";
            string epathsqlbmpow = "";
            // With a blank or all-whitespace ename both filters stay empty, so both halves return
            // every bill of that day; a null ename throws at Trim.
            if (!string.Equals(ename.Trim(), ""))
            {
                epathsql = " and F.FBillerID in (select FItemID from T_Base_User where FLinkID='" + SqlValue(ename) + "')";//员工权限
                epathsqlbmpow = " and F.FDept in (select FDeptID from T_Base_Emp where FNumber='" + SqlValue(ename) + "') ";//组别权限

            }
            // Convert style 120 gives yyyy-mm-dd text, so edate must be in that ten-character form
            // to match exactly.
            sql = @" select '我的费用单' as shuoming 
                                from T_BB_AwaitPayFee F
                                where (convert(char(10),F.FDate,120)='" + SqlValue(edate) + "') " + epathsql + @"
                        union all
                        select '部门费用单' as shuoming 
                                from T_BB_AwaitPayFee F
                                where (convert(char(10),F.FDate,120)='" + SqlValue(edate) + "') " + epathsqlbmpow + @"
                        order by shuoming";
            return SQLDBManger.getDbHelper(DbName).sql_table(sql.ToString(), dt);
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside its quoted SQL literal, for example
        /// "a'b" becomes "a''b"; a null value returns null, which string concatenation turns into
        /// empty text, so a null prefix filter matches any non-null number.
        /// </summary>
        private static string SqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
        
    }
}
