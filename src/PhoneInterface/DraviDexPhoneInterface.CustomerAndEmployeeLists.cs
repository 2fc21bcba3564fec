/*
 * Builds lists of warehouses, customers, employees, departments and STypes for the phone
 * interface, each returned as the first table of a query against the database named by DBName.
 * Every list except departments first reads up to three flags for the login: an admin flag from
 * HR_Employee, whether the login has rows in that list's assignment table, and a condition flag
 * from HR_EmpStockCondition. Those flags choose between a full query and one narrowed by a
 * subquery on the assignment table. The flags are local to each call, so nothing is shared between
 * calls.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;

namespace DBUtility.PhoneInterface
{
    public partial class DraviDexPhoneInterface : DBUtility.PhoneInterface.BasePhoneInterface
    {

        //获取仓库数据
        public override DataTable GetStockList(string DBName, string loginid, string parid)
        {
            // isgly, isqx and isstNull end up "1" or "0", or stay empty; an empty value matches
            // neither in the later tests. If the login has no enabled HR_Employee row, the two
            // lookups inside the if never run, all three flags stay empty, and the full list is
            // returned.
            string isgly = "";
            string isqx = "";
            string isstNull = "";
            string whereSql = " where PD_Enable='1'";

            // Only the caller's enabled row's EmpIDType decides the admin flag ("9" means admin).
            string sql = "select * from HR_Employee where ForbidStat='1' and EmployeeID='" + EscapeSqlLiteral(loginid) + "'";
            DataTable tb = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            if (tb != null && tb.Rows.Count > 0)
            {
                if (tb.Rows[0]["EmpIDType"].ToString().Equals("9"))
                {
                    isgly = "1";
                }
                else
                {
                    isgly = "0";
                }

                // isqx becomes "1" when the login has any HR_EmpStock row, whatever that row's
                // state.
                sql = "select * from HR_EmpStock where EmployeeID='" + EscapeSqlLiteral(loginid) + "'";

                tb = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
                if (tb != null && tb.Rows.Count > 0)
                {
                    isqx = "1";
                }
                else
                {
                    isqx = "0";
                }

                // Only the first matching condition row is read. A ForbidStat of "1" sets isstNull
                // to "1", which later turns narrowing off; with no matching row isstNull stays
                // empty, which the later test treats like "0".
                sql = "select * from  HR_EmpStockCondition where ConditionName in('使用条件','使用限制，满足任意其中1条即可') and EmployeeID='" + EscapeSqlLiteral(loginid) + "'";
                tb = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
                if (tb != null && tb.Rows.Count > 0)
                {
                    if (tb.Rows[0]["ForbidStat"].ToString().Equals("1"))
                    {
                        isstNull = "1";
                    }
                    else
                    {
                        isstNull = "0";
                    }
                }
            }

            string cmdText = "";
            // Keeps the selected warehouse and its direct children. For example, parid "12" gives
            // " where PD_Enable='1' and (KTypeID='12' or Parid='12')". The filter is built before
            // the "0" check so that check can simply overwrite it.
            whereSql = whereSql + " and (KTypeID='" + EscapeSqlLiteral(parid) + "' or Parid='" + EscapeSqlLiteral(parid) + "')";
            if (parid == "0")
            {
                // parid "0" drops the node filter, so every enabled warehouse is returned.
                whereSql = " where PD_Enable='1'";
            }

            // Example: a non-admin (isgly "0") with no HR_EmpStock rows (isqx "0") and no
            // condition row is restricted. An admin who has rows takes the first inner branch and
            // still gets the unfiltered list.
            bool restricted = (isgly.Equals("1") || isqx.Equals("0")) && !isstNull.Equals("1");
            if (restricted)
            {
                if (isqx.Equals("1"))
                {
                    cmdText = "select KTypeID,KTypeCode,KTypeName,Parid,(select KTypeName from Base_StockType Stock_Parent where Stock_Parent.KTypeID=Base_StockType.Parid) as ParOrgName from Base_StockType " + whereSql;
                }
                else
                {
                    // This subquery matches HR_EmpStock by EmployeeID only, with no ForbidStat
                    // test, unlike the subqueries in the other lists.
                    cmdText = "select KTypeID,KTypeCode,KTypeName,Parid,(select KTypeName from Base_StockType Stock_Parent where Stock_Parent.KTypeID=Base_StockType.Parid) as ParOrgName from Base_StockType " + whereSql + " and KTypeID in(select KTypeID from HR_EmpStock where EmployeeID='" + EscapeSqlLiteral(loginid) + "')";
                }
            }
            else
            {
                cmdText = "select KTypeID,KTypeCode,KTypeName,Parid,(select KTypeName from Base_StockType Stock_Parent where Stock_Parent.KTypeID=Base_StockType.Parid) as ParOrgName from Base_StockType " + whereSql;
            }
            // ParOrgName is a scalar subquery, so it is NULL for rows whose Parid matches no
            // warehouse.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(cmdText).Tables[0];
        }

        public override DataTable GetCustomerList(string DBName, string loginid, string parid, string usercode, string fullname, string tel, string py)
        {
            // Unlike the warehouse list, the HR_EmpContact and condition lookups run even when no
            // enabled employee row exists. In that case isgly stays empty and the full query is
            // used.
            string isgly = "";
            string isqx = "";
            string isstNull = "";
            string whereSql = " where ForbidStat='1'";

            string cmd = "select * from HR_Employee where ForbidStat='1' and EmployeeID='" + EscapeSqlLiteral(loginid) + "'";
            DataTable tb = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(cmd).Tables[0];
            if (tb != null && tb.Rows.Count > 0)
            {
                if (tb.Rows[0]["EmpIDType"].ToString().Equals("9"))
                {
                    isgly = "1";
                }
                else
                {
                    isgly = "0";
                }
            }
            cmd = "select * from HR_EmpContact where EmployeeID='" + EscapeSqlLiteral(loginid) + "'";
            tb = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(cmd).Tables[0];
            if (tb != null && tb.Rows.Count > 0)
            {
                isqx = "1";
            }
            else
            {
                isqx = "0";
            }
            cmd = "select * from  HR_EmpStockCondition where ConditionName in('使用条件','使用限制，满足任意其中1条即可') and EmployeeID='" + EscapeSqlLiteral(loginid) + "'";
            tb = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(cmd).Tables[0];
            if (tb != null && tb.Rows.Count > 0)
            {
                if (tb.Rows[0]["ForbidStat"].ToString().Equals("1"))
                {
                    isstNull = "1";
                }
                else
                {
                    isstNull = "0";
                }
            }
            string cmdText = "";
            // A null or empty parid means no node filter; any other value keeps that customer and
            // its direct children.
            if (!string.IsNullOrEmpty(parid))
            {
                whereSql = whereSql + " and (ContactID='" + EscapeSqlLiteral(parid) + "' or Parid='" + EscapeSqlLiteral(parid) + "')";
            }
            // usercode must not be null, because Trim is called on it. A non-blank code replaces
            // the whole filter, dropping the parid condition, and requires exact matches on code,
            // name and PY. In that case fullname and py are trimmed too, so they must also be
            // non-null.
            if (!string.IsNullOrEmpty(usercode.Trim()))
            {
                whereSql = " where ForbidStat='1'";
                whereSql = whereSql + " and ContactCode='" + EscapeSqlLiteral(usercode.Trim()) + "' and ContactName='" + EscapeSqlLiteral(fullname.Trim()) + "' and PY='" + EscapeSqlLiteral(py.Trim()) + "'";
            }
            // The narrowed list needs all of these: the login's employee row is admin, the condition
            // flag is not "1", and the employee has no HR_EmpContact rows. The subquery then finds
            // nothing in HR_EmpContact for this employee.
            if (isgly.Equals("1") && !isstNull.Equals("1"))
            {
                if (isqx.Equals("1"))
                {
                    // MainTel is selected twice, the second copy as Tel2, and rows are sorted by
                    // ContactCode and then ContactName.
                    cmdText = "select ContactID,ContactCode,ContactName,MainTel,MainTel as Tel2,Address,PY,Parid ,(select ContactName from Base_Contact Contact_Parent where Contact_Parent.ContactID =Base_Contact.Parid) as ParOrgName from Base_Contact " + whereSql + " order by ContactCode,ContactName";
                }
                else
                {
                    cmdText = "select ContactID,ContactCode,ContactName, MainTel,MainTel as Tel2,Address,PY,Parid ,(select ContactName from Base_Contact Contact_Parent where Contact_Parent.ContactID =Base_Contact.Parid) as ParOrgName from Base_Contact " + whereSql + " and ContactID in (select ContactID From HR_EmpContact where ForbidStat=1 and EmployeeID='" + EscapeSqlLiteral(loginid) + "') order by ContactCode,ContactName";
                }
            }
            else
            {
                cmdText = "select ContactID,ContactCode,ContactName,MainTel,MainTel as Tel2,Address,PY,Parid ,(select ContactName from Base_Contact Contact_Parent where Contact_Parent.ContactID =Base_Contact.Parid) as ParOrgName from Base_Contact " + whereSql + " order by ContactCode,ContactName";
            }
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(cmdText).Tables[0];
        }
        
        public override DataTable GetEmployeeList(string DBName, string loginid, string parid)
        {
            // The flags follow the customer-list pattern, with HR_Empemployee as the assignment
            // table. These lookups run whether or not the login's employee row is found.
            string isgly = "";
            string isqx = "";
            string isstNull = "";
            string whereSql = " where ForbidStat='1'";

            string cmd = "select * from HR_Employee where ForbidStat='1' and EmployeeID='" + EscapeSqlLiteral(loginid) + "'";
            DataTable tb = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(cmd).Tables[0];
            if (tb != null && tb.Rows.Count > 0)
            {
                if (tb.Rows[0]["EmpIDType"].ToString().Equals("9"))
                {
                    isgly = "1";
                }
                else
                {
                    isgly = "0";
                }
            }
            cmd = "select * from HR_Empemployee where EmployeeID='" + EscapeSqlLiteral(loginid) + "'";
            tb = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(cmd).Tables[0];
            if (tb != null && tb.Rows.Count > 0)
            {
                isqx = "1";
            }
            else
            {
                isqx = "0";
            }
            cmd = "select * from  HR_EmpStockCondition where ConditionName in('使用条件','使用限制，满足任意其中1条即可') and EmployeeID='" + EscapeSqlLiteral(loginid) + "'";
            tb = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(cmd).Tables[0];
            if (tb != null && tb.Rows.Count > 0)
            {
                if (tb.Rows[0]["ForbidStat"].ToString().Equals("1"))
                {
                    isstNull = "1";
                }
                else
                {
                    isstNull = "0";
                }
            }
            string cmdText = "";
            // Keeps the employee whose EmployeeID equals parid plus rows whose ParID equals it.
            // parid "0" then replaces this with the plain enabled filter, which lists all enabled
            // employees.
            whereSql = whereSql + " and (EmployeeID='" + EscapeSqlLiteral(parid) + "' or ParID='" + EscapeSqlLiteral(parid) + "')";
            if (parid == "0")
            {
                whereSql = " where ForbidStat='1'";
            }

            // Narrowing happens only for an admin whose condition flag is not "1" and who has no
            // HR_Empemployee rows; every other login gets the plain query.
            if (isgly.Equals("1") && !isstNull.Equals("1"))
            {
                if (isqx.Equals("1"))
                {
                    // ParOrgName comes from HR_Employee itself, through the Emp_Dept alias: it is
                    // the row whose EmployeeID equals this row's Parid.
                    cmdText = "select EmployeeID,EmployeeCode,EmployeeName,MainAddress,PY,Parid,(select EmployeeName from HR_Employee Emp_Dept where Emp_Dept.EmployeeID = HR_Employee.Parid) as ParOrgName from HR_Employee " + whereSql;
                }
                else
                {
                    // The subquery keeps only EmployeeIDs listed in HR_Empemployee with
                    // ForbidStat=1 for this login.
                    cmdText = "select EmployeeID,EmployeeCode,EmployeeName,MainAddress,PY,Parid,(select EmployeeName from HR_Employee Emp_Dept where Emp_Dept.EmployeeID = HR_Employee.Parid) as ParOrgName from HR_Employee " + whereSql + " and EmployeeID in (select EmployeeID From HR_Empemployee where ForbidStat=1 and EmployeeID='" + EscapeSqlLiteral(loginid) + "')";
                }
            }
            else
            {
                cmdText = "select EmployeeID,EmployeeCode,EmployeeName,MainAddress,PY,Parid,(select EmployeeName from HR_Employee Emp_Dept where Emp_Dept.EmployeeID = HR_Employee.Parid) as ParOrgName from HR_Employee " + whereSql;
            }
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(cmdText).Tables[0];

        }
        
        public override DataTable GetDepartmentList(string DBName, string loginid, string Parid)
        {
            // No permission flags are read here, and loginid does not appear in the query. Only
            // code and name are returned, for enabled departments whose DepartmentID or ParID
            // equals Parid, and "0" gets no special case.
            string cmd = "select DepartmentCode,DepartmentName from Base_Department where ForbidStat=1 and (DepartmentID='" + EscapeSqlLiteral(Parid) + "' or ParID='" + EscapeSqlLiteral(Parid) + "')";
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(cmd).Tables[0];
        }

        public override DataTable GetSTypeList(string DBName, string loginid, string parid)
        {
            string isgly = "";
            string isqx = "";
            string isstNull = "";
            // The base filter keeps STypeProperty 1 or 2 rather than testing an enabled flag. The
            // "0" case below restores exactly this string.
            string whereSql = @" where STypeProperty in (1,2)  ";

            string cmd = "select * from HR_Employee where ForbidStat='1' and EmployeeID='" + EscapeSqlLiteral(loginid) + "'";
            DataTable tb = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(cmd).Tables[0];
            if (tb != null && tb.Rows.Count > 0)
            {
                if (tb.Rows[0]["EmpIDType"].ToString().Equals("9"))
                {
                    isgly = "1";
                }
                else
                {
                    isgly = "0";
                }
            }
            // isqx is "1" when HR_EmpSType has any row for the login regardless of ForbidStat,
            // while the narrowing subquery later counts only ForbidStat=1 rows.
            cmd = "select * from HR_EmpSType where  EmployeeID='" + EscapeSqlLiteral(loginid) + "'";
            tb = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(cmd).Tables[0];
            if (tb != null && tb.Rows.Count > 0)
            {
                isqx = "1";
            }
            else
            {
                isqx = "0";
            }
            cmd = "select * from  HR_EmpStockCondition where ConditionName in('使用条件','使用限制，满足任意其中1条即可') and EmployeeID='" + EscapeSqlLiteral(loginid) + "'";
            tb = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(cmd).Tables[0];
            if (tb != null && tb.Rows.Count > 0)
            {
                if (tb.Rows[0]["ForbidStat"].ToString().Equals("1"))
                {
                    isstNull = "1";
                }
                else
                {
                    isstNull = "0";
                }
            }
            string cmdText = "";
            // Example: parid "5" appends " and (STypeID='5' or Parid='5')" to the STypeProperty
            // filter, giving that SType and its direct children.
            whereSql = whereSql + " and (STypeID='" + EscapeSqlLiteral(parid) + "' or Parid='" + EscapeSqlLiteral(parid) + "')";
            if (parid == "0")
            {
                whereSql = @" where STypeProperty in (1,2)  ";
            }

            if (isgly.Equals("1") && !isstNull.Equals("1"))
            {
                if (isqx.Equals("1"))
                {
                    cmdText = @"select STypeID,STypeCode,STypeName,Parid,(select STypeName from Base_SType SType_Parent where SType_Parent.STypeID = Base_SType.Parid) as ParOrgName from Base_SType " + whereSql;
                }
                else
                {
                    // Keeps only STypeIDs assigned to this login in HR_EmpSType with ForbidStat=1.
                    cmdText = @"select STypeID,STypeCode,STypeName,Parid,(select STypeName from Base_SType SType_Parent where SType_Parent.STypeID = Base_SType.Parid) as ParOrgName from Base_SType " + whereSql + " and STypeID in (select STypeID From HR_EmpSType where ForbidStat=1 and EmployeeID='" + EscapeSqlLiteral(loginid) + "')";
                }
            }
            else
            {
                cmdText = @"select STypeID,STypeCode,STypeName,Parid,(select STypeName from Base_SType SType_Parent where SType_Parent.STypeID = Base_SType.Parid) as ParOrgName from Base_SType " + whereSql;
            }
            // Each branch differs only in the filter, so the returned columns are always STypeID,
            // code, name, Parid and ParOrgName.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(cmdText).Tables[0];
        }
    }
}
