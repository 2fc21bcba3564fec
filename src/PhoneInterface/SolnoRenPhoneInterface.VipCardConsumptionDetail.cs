/*
 * Builds a grouped SQL query over bills joined to their bill types, optionally narrowed by bill
 * type and bill ID, and returns the first table of the result from the named database.
 */
namespace DBUtility.PhoneInterface
{
    using System;
    using System.Data;

    internal partial class SolnoRenPhoneInterface : BasePhoneInterface
    {
        public override DataTable GetFZVipCardConsumptionDetail(string DBName, string LoginID, string BillType, string BillID)
        {
            string strWhere = "";
            if (!string.IsNullOrEmpty(BillType))
            {
                // Each filter starts with " And" so it can follow "Where 1=1". Single quotes are
                // doubled to keep the value inside the SQL literal.
                strWhere = strWhere +" And dbo.A_BillType.BillType = '" + BillType.Replace("'", "''") + "'";
            }
            if (!string.IsNullOrEmpty(BillID))
            {
                strWhere = strWhere +" And dbo.A_Bill.BillID = '" + BillID.Replace("'", "''") + "'";
            }

            // Gives one row per bill type name. Xf_Time is the latest voucher date in that group,
            // and rows are sorted newest first.
            string strSQL = string.Format(@"
select Max(dbo.A_Bill.VchDate) as Xf_Time,dbo.A_BillType.BillType_Name, Sum(dbo.A_Bill.BillTotalMoney) as BillTotalMoney,SUM(dbo.A_Bill.DelkQty) AS DelkQty 
from dbo.A_Bill
join dbo.A_BillType on dbo.A_Bill.BillType = dbo.A_BillType.BillType
Where 1=1 {0}
Group by dbo.A_BillType.BillType_Name order by Xf_Time DESC", strWhere);

            return DBManager.SQLDBManger.getDbHelper(DBName).Query(strSQL).Tables[0];
        }
    }
}
