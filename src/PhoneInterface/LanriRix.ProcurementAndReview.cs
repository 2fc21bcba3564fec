/*
 * Two overrides on the phone interface for purchasing. One builds and runs a supplier-level
 * procurement statistics query whose warehouse, supplier and employee filters depend on the
 * caller's permissions. The other routes a bill review to the SP_pur_ReviewbillM stored procedure
 * or returns false without running anything. The statistics method must call getUserPower first,
 * because PNum, BNum, ENum and the other permission values it fills by reference decide every
 * filter fragment.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using DBUtility.DBManager;
using System.Data.SQLite;
using Support;

namespace DBUtility.PhoneInterface
{
    public partial class LanriRix : BasePhoneInterface
    {
        public override DataTable GetProcurementSupplierStat(string DbName, string STypeID_, string BeginDate, string EndDate, string KTypeID_, string PTypeID_, string ETypeID, string BTypeID_, string DTypeID_, int j, string UserId)
        {
            // Loads this user's permission values from DbName before any of them are compared
            // below.
            getUserPower(DbName, UserId, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);

            DataTable dt = new DataTable();
            StringBuilder Sql = new StringBuilder();

            //判断用户的操作员表中对应的卡仓权限
            string orKTypeID_ = "";//仅限仓库编号查询
            string orPTypeID_ = "";//仅限供应商编号查询
            string orETypeID_ = "";//仅限员工编号查询
            string orBTypeID_ = "";
            string orDTypeID_ = "";
            string ordept = "";
            // For this one user id, only the warehouse and supplier filters are opened up. The
            // employee and department fragments stay empty.
            if (UserId == StringTable.GetString2(28461))
            {
                orKTypeID_ = " and 1=1 ";
                orPTypeID_ = " and 1=1 ";
            }
            else
            {     

                if (BNum == StringTable.GetString2(13187))//判断用户是否有 仓库 查看所有数据的权限
                {
                    orKTypeID_ = " and 1=1 ";
                }
                else
                {
                    // Limits rows to storage IDs held in t_Emp_type for @dept, taking FK_KTypeID
                    // from its fifth character on. The ordept text built next is appended at the
                    // very end of the query.
                    orKTypeID_ = " and spdata.[StorageID] in ( select substring(FK_KTypeID, 5, LEN(FK_KTypeID)) from t_Emp_type where id= @dept )";
                    ordept = StringTable.GetString2(1395364) + EscapeSqlText(UserId) + StringTable.GetString2(151433);
                }
                //判断是否有客商权限
                if (PNum == StringTable.GetString2(13187))
                {
                    orPTypeID_ = " and 1=1 ";
                }
                else
                {
                    if (BNum == StringTable.GetString2(13187))//判断用户是否有 仓库 查看所有数据的权限
                    {
                        // The supplier restriction takes a different form depending on whether the
                        // user already has unrestricted warehouse access.
                        orPTypeID_ = StringTable.GetString2(2530426) + EscapeSqlText(UserId) + ")";
                    }
                    else
                    {
                        orPTypeID_ = "and spdata.[SupplierID] in (" + EscapeSqlText(UserId) + StringTable.GetString2(1395773) + EscapeSqlText(UserId) + ")";
                    }
                }
                if (ENum == StringTable.GetString2(13187))
                {
                    orETypeID_ = " and 1=1 ";
                }
                else
                {
                    // Restricts rows to the employee bound to @uname. The matching orDTypeID_ text
                    // is spliced in later, after its own fragment.
                    orETypeID_ = "and spdata.[EmployeeID] = @uname";
                    orDTypeID_ = StringTable.GetString2(1395925) + EscapeSqlText(UserId) + StringTable.GetString2(3548);
                }
            }
            // The quoted Chinese aliases are the column headers the caller receives.
            Sql.Append(" select stod.spid as '序号',stod.FY_BarCode as '条码号',stod.STypeID as '合同编号',spdata.SuppliersID as '供应商编号',BillID as '商品编号', sod.*,sod.spmc as '商品名称', stod.[Amount] as 'spsl', stod.[spTaxPrice] as '进价',stod.yploss as '损耗金额',stod.spdj as '零售价',stod.tax as '税率', ");


            // Net quantity subtracts returns, and a null return count counts as 0. For example,
            // Amount 10 with FY_ReturnCount 3 gives 7.
            Sql.Append("stod.TaxPrice as '税后进价',stod.FY_Price as '税后合同价' , (stod.Amount- Isnull(stod.[FY_ReturnCount],0))  as 'spsl',[BeginTime] as 'KssjRq',[EndTime] as 'JssjRq',stod.yfmoney as 'XTqkMoney', case  spdata.[DispatchingMode] when '-1' then '统配' when '-2' then '直配'  when 'Z26' then '自采'  when 'C00002' then '自采' end as 'PsfsMC'");
            Sql.Append(", Isnull(FY_ReturnCount,0) as '退货数量'");
            Sql.Append(",case spdata.taxstatus When '0' then '未审核' else '已审核' end as 'ZtMC'");
            Sql.Append(",(stod.[Amount]* ly_TaxPrice) as 'sumMoney' ");
            // Strips tax from the line total. For example, Amount 10 × ly_TaxPrice 11.3 = 113,
            // then 113 / (1 + 13/100) = 100. A null tax gives a divisor of 1.
            Sql.Append(",(stod.[Amount]* ly_TaxPrice)/(1+(Isnull(stod.tax,0)*1.0/100)) as 'sumPKMoney'");
            // Remaining prepaid balance is yfmoney minus the line total, with nulls treated as 0.
            Sql.Append(",(Isnull(stod.yfmoney,0)-isnull((stod.[Amount]* ly_TaxPrice),0)) as 'yuliuxtqkMoney' ");
            // The rest of the statement comes from StringTable fragments joined with the filters
            // and caller values, in a fixed order that the SQL depends on.
            Sql.Append(StringTable.GetString2(1394530) + orKTypeID_ + StringTable.GetString2(2532386));
            Sql.Append(StringTable.GetString2(2532413) + EscapeSqlText(BTypeID_) + StringTable.GetString2(1352015) + j + StringTable.GetString2(2602084));
            Sql.Append(StringTable.GetString2(2532577));
            Sql.Append(StringTable.GetString2(2602173));
            Sql.Append(StringTable.GetString2(1573379) + orETypeID_ + StringTable.GetString2(2602343) + orPTypeID_ + StringTable.GetString2(2602366));
            Sql.Append(StringTable.GetString2(2505449) + orDTypeID_);
            Sql.Append(StringTable.GetString2(1573713) + EscapeSqlText(BeginDate) + StringTable.GetString2(1573744) + EscapeSqlText(EndDate) + StringTable.GetString2(2533148) + EscapeSqlText(PTypeID_) + StringTable.GetString2(103335));
            Sql.Append(StringTable.GetString2(2033516) + EscapeSqlText(KTypeID_) + StringTable.GetString2(2533193) + DTypeID_ + StringTable.GetString2(1477096) + EscapeSqlText(ETypeID) + StringTable.GetString2(103335));
            Sql.Append(StringTable.GetString2(2533238) + EscapeSqlText(BTypeID_) + StringTable.GetString2(1352015) + j + StringTable.GetString2(193504));
            Sql.Append(StringTable.GetString2(2533341) + EscapeSqlText(BTypeID_) + StringTable.GetString2(1352015) + j + StringTable.GetString2(1440778));
            Sql.Append(StringTable.GetString2(1401230) + EscapeSqlText(BTypeID_) + StringTable.GetString2(2533436) + EscapeSqlText(BTypeID_) + StringTable.GetString2(2533473) + ordept + orBTypeID_);
            // Runs the finished text on the helper for DbName, which fills dt and returns it.
            return SQLDBManger.getDbHelper(DbName).sql_table(Sql.ToString(), dt);
        }
        public override bool GetReview(string DbName, string STypeID_, string OperatorId, string nBillID, string AudStat, string AudExplain, string BillIndexType, string strReturnBillCode)
        {
            // Looks up the edition-specific bill type id and falls back to the raw BillIndexType
            // when the lookup returns blank text.
            string billType = Billtype.GetBillTypeid(BillIndexType, EditionName);
            if (billType.Trim().Equals(""))
            {
                billType = BillIndexType;
            }
            // A "Y" return code, or any of SP02, SP09 or SPK7, only remaps BillIndexType. That
            // path then returns false without calling the procedure.
            if (strReturnBillCode == "Y" || BillIndexType == "SP02" || BillIndexType == "SP09" || BillIndexType == "SPK7")
            {
                if (BillIndexType == "SP02" || BillIndexType == "SP09" || BillIndexType == "SPK7")
                {
                    BillIndexType = "SPK7";
                }
                else
                {
                    BillIndexType = "ZT23";
                }
            }
            else
            {
                if (BillIndexType == "SP02" || BillIndexType == "SP09")
                {
                    BillIndexType = "SPK7";
                }
                else
                {
                    BillIndexType = "ZT23";
                }

                // nBillID is sent as both BillTypeCode and sBillNumberID, and BillType is passed
                // as an empty string.
                SqlParameter[] para = new SqlParameter[]{
                    new SqlParameter("BillType",""),
                    new SqlParameter("BillTypeCode",nBillID),
                    new SqlParameter("OperatorId",OperatorId),
                    new SqlParameter("BillNumberID",StringTable.GetString2(13187)),
                    new SqlParameter("BillStatus",AudStat),
                    new SqlParameter("sBillNumberID",nBillID)};
                //执行存储过程    
                if (SQLDBManger.getDbHelper(DbName).IsRunProcedure("SP_pur_ReviewbillM", para))
                {

                    // True only when the helper reports that the stored procedure ran
                    // successfully.
                    return true;
                }
                else
                {
                    return false;
                }
            }

            return false;
        }
    }
}
