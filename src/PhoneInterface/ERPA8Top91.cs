/*
 * Reads finance data for a phone interface by overriding query methods of ERPA8Lorlania, and each
 * method returns the DataTable produced by the helper that SQLDBManger.getDbHelper gives for the
 * named database. Two methods list distinct department names found on expense detail rows and on
 * vouchers. GetNoApproved turns a bill type label into the value that the stored procedure
 * sp_GetNoApproved expects, then passes eight string parameters to it. GetATypeTotalDetailList
 * first fills the inherited permission fields through getUserPower, then builds one SQL text from
 * the date range, the bill types, the summary filter and the user's customer permission.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;
using DBUtility.DBManager;
using System.Data.SqlClient;

namespace DBUtility.PhoneInterface
{
    /// <summary>
    /// ERPT91 功能描述:财务管理系统-其他自定义接口
    /// </summary>
    public class ERPA8Top91 : ERPA8Lorlania
    {
        /// <summary>
        /// Nothing to set up here; the inherited members such as EditionName and the permission
        /// fields come from the base class.
        /// </summary>
        public ERPA8Top91()
        { }

        /// <summary>
        /// 获取应收类单据费用承担部门等订单信息
        /// </summary>
        public override DataTable GetFeiYongCYList(string DbName, string strWhere)
        {

            string strSql = "";
            // The subquery resolves each detail row's cDepCode to a name, and DISTINCT collapses
            // repeats, so one row comes back per name; a code with no Department match gives a
            // null name. The IN filter keeps only detail rows whose mainid exists in
            // Arap_djfy_flow.
            strSql = "select distinct (SELECT t1.cDepName FROM Department t1 WHERE t1.cDepCode=a.cDepCode) AS cDepName  from Arap_djfy_detail_Init a LEFT JOIN Arap_djfy_flow b ON b.id = a.mainid WHERE a.mainid IN(SELECT id from Arap_djfy_flow)";
            DataTable dt = new DataTable();
            return SQLDBManger.getDbHelper(DbName).sql_table(strSql, dt);
        }

        public override DataTable GetATypeCYList(string DbName, string strWhere)
        {

            string strSql = "";
            // Same pattern on AA_voucher keyed by cOwnerDeptCode; because IN never matches null,
            // vouchers with a null IID are left out.
            strSql = "SELECT distinct (SELECT t1.cDepName FROM Department t1 WHERE t1.cDepCode=a.cOwnerDeptCode) AS cDepName FROM AA_voucher a WHERE a.IID IN(SELECT [IID] from AA_voucher)";
            DataTable dt = new DataTable();
            return SQLDBManger.getDbHelper(DbName).sql_table(strSql, dt);
        }

        /// <summary>
        /// 获取用户审核单据
        /// </summary>
        /// <param name="DbName">数据库名称</param>
        /// <param name="STypeID_">单据类型</param>
        /// <param name="OperatorId">用户ID</param>
        /// <param name="StartDate">开始日期</param>
        /// <param name="EndDate">结束日期</param>
        /// <param name="BillCode">单据编号</param>
        /// <param name="BillTypeID">单据类型</param>
        /// <param name="Comment">摘要</param>
        /// <param name="AudState">审核状态</param>
        /// <returns></returns>
        public override DataTable GetNoApproved(string DbName, string STypeID_, string OperatorId, string StartDate, string EndDate, string BillCode, string BillTypeID, string Comment, string AudState)
        {
            // A blank result means the label has no mapping for this edition, and in that case
            // BillTypeID keeps its incoming text.
            string billType = Billtype.GetBillTypeid(BillTypeID, EditionName);

            if (billType.Trim() == "")
            {
                // The all-types label is sent to the procedure as an empty string; any other
                // unmapped label falls through to the checks below unchanged.
                if (BillTypeID == "全部")
                {
                    BillTypeID = "";
                }
            }
            else
            {
                BillTypeID = billType;
            }
            // These checks run after the mapping, so each one sees either a mapped value or the
            // raw label. For example, an unmapped "提成申请单" leaves here as "AS_DepSalary_TCSQ_Flow".
            if (BillTypeID == "费用变动申请单")
            {
                BillTypeID = "Arap_djfy_ycbd_flow";
            }
            if (BillTypeID == "预算盘点单")
            {
                BillTypeID = "Arap_djfy_flow";
            }
            if (BillTypeID == "提成调整单")
            {
                BillTypeID = "Arap_djfy_tcdz_flow";
            }
            if (BillTypeID == "提成申请单")
            {
                BillTypeID = "AS_DepSalary_TCSQ_Flow";
            }
            if (BillTypeID == "调增盘点单")
            {
                BillTypeID = "ARAP_TZPDD_FLOW";
            }

            //用户名
            IDataParameter[] sp = new IDataParameter[8];
            // Names and values must match what sp_GetNoApproved declares; dates and state go in as
            // the caller's strings without conversion.
            sp[0] = new SqlParameter("@cPsn_Num", OperatorId);
            sp[1] = new SqlParameter("@BeginDate", StartDate);
            sp[2] = new SqlParameter("@EndDate", EndDate);
            sp[3] = new SqlParameter("@BillCode", BillCode);
            sp[4] = new SqlParameter("@iBillType", BillTypeID);
            sp[5] = new SqlParameter("@STypeID_", STypeID_);
            sp[6] = new SqlParameter("@Comment", Comment);
            sp[7] = new SqlParameter("@AudState", AudState);
            DataTable dt = new DataTable();
            return SQLDBManger.getDbHelper(DbName).RunProcedure("sp_GetNoApproved", sp, dt);
        }

        /// <summary>
        /// 获取费用汇总表数据
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="BeginDate">开始日期</param>
        /// <param name="EndDate">结束日期</param>
        /// <param name="STypeID_">单据类型(多选时逗号分割)</param>
        /// <param name="UserID">登录用户名</param>
        /// <param name="ATypeID_">摘要</param>
        /// <returns></returns>
        public override DataTable GetATypeTotalDetailList(string DbName, string BeginDate, string EndDate, string STypeID_, string ATypeID_, string UserID, ref DataTable dtTotal)
        {
            StringBuilder sbSql = new StringBuilder();
            // getUserPower fills the inherited fields by ref, and this method reads only ANum of
            // them, to decide the customer name column.
            getUserPower(DbName, UserID, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);//获取用户权限信息
            string STypeID = "";
            // A non-empty value without a comma becomes a single AND condition on t2.cBillType,
            // the alias of the inner Arap_djfy_flow table.
            if (!string.IsNullOrEmpty(STypeID_.ToString().Trim()) && !STypeID_.ToString().Trim().Contains(","))
            {
                STypeID = string.Format("{0}AND t2.cBillType='{1}'{0}", Environment.NewLine, EscapeSql(STypeID_), Environment.NewLine);
            }
            else
            {
                //如果用户传递过来的单据类型是多选项，则根据都要进行解析，并进行单据类型查询。
                string[] STypeList = STypeID_.Split(',');

                // Splitting on the comma gives one element when the value holds no comma. A
                // non-empty value adds the same single condition as above; an empty value adds none.
                if (STypeList.Length == 1)
                {
                    if (STypeID_.Trim() != "")
                    {
                        STypeID = string.Format("{0}AND t2.cBillType='{1}'{0}", Environment.NewLine, EscapeSql(STypeID_), Environment.NewLine);
                    }
                }
                else
                {
                    // Several types become one bracketed OR group. For example, "A,B,C" gives AND
                    // (t2.cBillType='A' or t2.cBillType='B' or t2.cBillType='C'), and with two
                    // items the first opens and the second closes the bracket. Items are not
                    // trimmed, so "A, B" compares against ' B', and a trailing comma adds a test
                    // for ''.
                    for (int h = 0; h < STypeList.Length; h++)
                    {
                        if (h == 0)
                        {
                            STypeID = STypeID + string.Format("{0}AND (t2.cBillType='{1}'{0}", Environment.NewLine, EscapeSql(STypeList[h]), Environment.NewLine);
                        }
                        else if (h == STypeList.Length - 1)
                        {
                            STypeID = STypeID + string.Format("{0}or t2.cBillType='{1}'){0}", Environment.NewLine, EscapeSql(STypeList[h]), Environment.NewLine);
                        }
                        else
                        {
                            STypeID = STypeID + string.Format("{0}or t2.cBillType='{1}'{0}", Environment.NewLine, EscapeSql(STypeList[h]), Environment.NewLine);
                        }
                    }

                }
            }
            // The CustomerName column is always present in the result, holding either
            // Customer_username for admin or for ANum "y", or an empty string for anyone else.
            string CustomerName = "";

            if (UserID == "admin")
            {
                CustomerName = "  Customer_username as CustomerName ";
            }
            else
            {
                if (ANum == "y")
                {
                    CustomerName = "  Customer_username as CustomerName ";
                }
                else
                {
                    CustomerName = "  '' as CustomerName ";
                }
            }

            // The outer SELECT reads from derived table a, which holds flow rows with
            // if_request=1, the bill type condition and the summary match, and then joins bill
            // type names, customers and closing totals onto it.
            sbSql.Append(string.Format(@"{0}SELECT isnull(mainid,'') as mainid,ISNULL(dbo.fgetvouchid(mainid),'') as cISsumID,{0} ", Environment.NewLine));
            sbSql.Append(string.Format(@"{0} cBillCode,isnull(b.cAllID,a.cairid) as cairid,cDepName cDepCode1,s_name as cPersonCode1, {0} ", Environment.NewLine));
            sbSql.Append(string.Format(@"{0} convert(varchar(100),cAllBilldate,23) as cAllBilldate,k as mValue,  if_request,if_request as invoiceNo, {0} ", Environment.NewLine));
            sbSql.Append(string.Format(@"{0} BillCode,convert(varchar(100),AllBilldate,23) as AllBilldate,SettleID,{0} ", Environment.NewLine));
            sbSql.Append(string.Format(@"{0} (SELECT cCusName FROM __AA_Customer WHERE cCusCode=a.cCusCode) as cCusName,CustomerName,{0} ", Environment.NewLine));
            // A bill type starting with 'FT' is looked up in Arap_djfyttype by the code after its
            // first two characters, for example 'FT01' by '01', and iStyle gives the label. Any
            // other type is looked up in Sys_typeType under 'SCM60'.
            sbSql.Append(string.Format(@"{0} CASE left(cBillType,2) WHEN 'FT' THEN  {0}  (SELECT   (CASE iStyle WHEN '1' THEN '收款单' when '2' then '其他单' ELSE '付款单' END) as STypeName {0} ", Environment.NewLine));
            sbSql.Append(string.Format(@"{0} FROM Arap_djfyttype WHERE cCsCode=SUBSTRING(a.cBillType,3,LEN(a.cBillType)-2)) {0} ELSE {0} (SELECT cType_name FROM Sys_typeType WHERE cType_code=cBillType AND STypeID_='SCM60') {0} END as STypeName, {0} ", Environment.NewLine));
            // The derived table sets iEarType to '', so this CASE ends in its ELSE branch for
            // every row.
            sbSql.Append(string.Format(@"(case iEarType when '5' THEN '长期待摊' when '6' THEN '预提费用' when '7' then '财务预提费用' when '8' THEN '后续分摊' ELSE '一般费用' END) as iEarType,{0} Summary as ATypeName, {0} ", Environment.NewLine));
            sbSql.Append(string.Format(@"{0} (SELECT cPsn_Name FROM Person WHERE cPsn_Num=OperatorID) as SPerson, {0} DebitMoney_old AS DebitMoney1, {0} CreditMoney_old as CreditMoney1,n,isnull(dxdf,0)as dxdf,j {0} ", Environment.NewLine));
            sbSql.Append(string.Format(@"{0} FROM {0} (SELECT id as mainid,cBillCode as cairid,cBillCode,cBillType,cHandler,DEP,cID,cCusCode,cBisID,ccode,ctext3, {0} ", Environment.NewLine));
            sbSql.Append(string.Format(@"{0}convert(varchar(100),dmaketime,23) as cAllBilldate,convert(varchar(100),ddate,23) as AllBilldate,iBalance as k, {0} 0 as invoiceYes ,if_request, {0} ", Environment.NewLine));
            // CreditMoney_old adds four amount columns; under SQL arithmetic a null in any of them
            // makes the sum null.
            sbSql.Append(string.Format(@"{0} '' as SettleID,v_ts as Summary,coperator as OperatorID,iloansum as DebitMoney_old,{0}  iloansum+iInviceAmt+iInviceTaxSum+idiscount AS CreditMoney_old, {0} '' as AllID,1 as n,dmaketime as j,'' as iEarType {0} ", Environment.NewLine));
            // With an empty ATypeID_ the LIKE pattern is '%%', which matches every non-null v_ts.
            sbSql.Append(string.Format(@"{0} from Arap_djfy_flow t2{0} WHERE if_request=1 {1}{0} AND v_ts like '%{2}%'{0} ", Environment.NewLine, STypeID, EscapeSql(ATypeID_)));
            sbSql.Append(string.Format(@"{0}) a {0} ", Environment.NewLine));
            sbSql.Append(string.Format(@"{0}LEFT JOIN (SELECT cname,cBisID FROM Arap_djfybilltype) c on c.cBisID=SUBSTRING(a.cBillType,3,LEN(a.cBillType)-2){0} ", Environment.NewLine));
            sbSql.Append(string.Format(@"{0}LEFT JOIN (SELECT cCusCode,{1} FROM __AA_Customer) cus on cus.cCusCode=a.cCusCode{0} ", Environment.NewLine, CustomerName));
            // d sums idsum per bill code over closing items with iClosesID > 0; a bill with no
            // such rows has no match, and ISNULL turns its dxdf into 0.
            sbSql.Append(string.Format(@"{0} left join (select c.cBillCode,sum(isnull(i.idsum,0)) as dxdf  from ap_closeitem i inner join ap_close c on i.iClosesID=c.iCloseID {0} ", Environment.NewLine));
            sbSql.Append(string.Format(@"{0}where i.iClosesID>0 group by c.cBillCode) d{0}", Environment.NewLine));
            sbSql.Append(string.Format(@"{0}on a.cBillCode=d.cBillCode{0} ", Environment.NewLine));
            // j is dmaketime, so the range covers whole days from BeginDate at 00:00:00 through
            // EndDate at 23:59:59. The dates are inserted as text in the form the caller sends.
            sbSql.Append(string.Format(@"{0} WHERE  j between '{1} 00:00:00' and '{2} 23:59:59'{0} ", Environment.NewLine, EscapeSql(BeginDate), EscapeSql(EndDate)));
            sbSql.Append(string.Format(@"{0} AND if_request=1 {0} ", Environment.NewLine));
            sbSql.Append(string.Format(@"{0}ORDER BY j", Environment.NewLine));
            sbSql.Append(string.Format(@",cBillCode{0} ", Environment.NewLine));

            DataTable dt = new DataTable();
            return SQLDBManger.getDbHelper(DbName).sql_table(sbSql.ToString(), dt);
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside a quoted SQL string, and turns null
        /// into an empty string; it is applied to every caller value placed into the query text.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }
    }
}
