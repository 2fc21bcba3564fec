/*
 * Builds and runs the list queries behind a phone client's customer, employee and department
 * pickers against the database named by DBName. The customer and employee lists first read three
 * settings in a fixed order: a supplier-management flag, whether the login has any enabled
 * user-function row, and whether system option 1389 or 210064 is enabled for that login. Together
 * these flags decide whether the final query is narrowed to types whose supplyid equals the login
 * id. Numeric ids are passed through ToSqlInteger before they are spliced into SQL, and each
 * method returns the first table of its result.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;

namespace DBUtility.PhoneInterface
{
    partial class BillAuditPhoneInterface : BasePhoneInterface
    {
        /// <summary>
        /// Returns up to 100 rows with the columns id, typeid, typename, itemcode, itemname, py and
        /// datalength. An employee search by usercode takes precedence over browsing the children
        /// of parid.
        /// </summary>
        public override System.Data.DataTable GetCustomerList(string DBName, string loginid, string parid, string usercode, string fullname, string tel, string py)
        {
            // Each flag stays empty when its settings query returns no rows, and the
            // Equals("true") checks below treat an empty flag the same as "false".
            string SupplierManage = "";
            string HasSuperHigh = "";
            string CustomerManage = "";
            //判断是否专营供应商
            string sql = "";
            sql = "select * from gysxx_zysz ";
            var sottab = DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            if (sottab != null && sottab.Rows.Count > 0)
            {
                // Only the first row of gysxx_zysz is read, and a zysz value of "1" turns supplier
                // management on.
                if (sottab.Rows[0]["zysz"].ToString().Equals("1"))
                {
                    SupplierManage = "true";
                }
                else
                {
                    SupplierManage = "false";
                }
            }
            //判断是否含有超高级权限
            sql = string.Format("select  * from tb_para_user_function where loginid={0} and useable=1", ToSqlInteger(loginid));
            sottab = DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            // Any single enabled function row for the login counts as super-high permission; the
            // columns of that row are not inspected.
            if (sottab != null && sottab.Rows.Count > 0)
            {
                HasSuperHigh = "true";
            }
            else
            {
                HasSuperHigh = "false";
            }
            // 判断系统是否启用往来客户
            sql = string.Format("select  * from  tb_para_system where (id=1389 or id=210064) and useable=1 and loginid={0} order by id", ToSqlInteger(loginid));
            sottab = DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            if (sottab != null && sottab.Rows.Count > 0)
            {
                // The rows are ordered by id, so when both options exist the value comes from
                // option 1389.
                string useable = sottab.Rows[0]["useable"].ToString();
                if (useable == "1" || useable.Equals("true", StringComparison.OrdinalIgnoreCase))
                {
                    CustomerManage = "true";
                }
                else
                {
                    CustomerManage = "false";
                }
            }
            //获取数据  根据专营供应商与超高级权限来获取数据
            string ResultSql = "";
            string CustomerInfo = "";
            if (!string.IsNullOrEmpty(parid))
            {
                // The sentinel is tested before ToSqlInteger, which would throw a FormatException
                // on this underscored text, and it leaves the subquery empty.
                if (parid.Equals("0_0_0_0_0_1"))
                {
                    CustomerInfo = "";
                }
                else
                {
                    // For example, " 0045 " becomes "45". The same value filters the child spreads
                    // and also looks up the parent's code and name, which are shown in grey after
                    // each row's own.
                    string parId = ToSqlInteger(parid);
                    // The fragment is a complete select, so used alone it is the whole subquery
                    // text.
                    CustomerInfo = CustomerInfo + "select top 100 '' as 'id',SpreadID as 'typeid',(SpreadCode+' '+SpreadName+' <font color=\"#BEBEBE\">'+(select (SpreadCode+' '+SpreadName) from Dictionary_Search_SpreadTree where SpreadID=" + parId + " and SpreadType=5)+'</font>') as 'typename',SpreadCode as 'itemcode',SpreadName as 'itemname',SpreadPy as 'py',(select length(SpreadName) ) as 'datalength' from Dictionary_Search_SpreadTree where SpreadType=5 and parid=" + parId + " ";
                }
            }
            // A non-empty usercode replaces any parid fragment. Trim throws on a null usercode,
            // and once this branch runs, fullname and py must be non-null too. Single quotes are
            // doubled so the search text stays inside the LIKE literals, and the three conditions
            // are ORed, so a match in any one column returns the row.
            if (!string.IsNullOrEmpty(usercode.Trim()))
            {
                CustomerInfo = "";
                CustomerInfo = @"select top 100 '' as 'id',0 as typeid,(ISNULL(spreadcode,'')+' '+ISNULL(spreadname,''))as 'typename',
SpreadID as 'itemcode',SpreadName as 'itemname',SpreadPY as 'py',0 as datalength from 
dictionary_search_employee where (SpreadCode like '%" + usercode.Trim().Replace("'", "''") + "%' or SpreadName like '%" + fullname.Trim().Replace("'", "''") + "%' or SpreadPy like '%" + py.Trim().Replace("'", "''") + "%')";
            }
            if (SupplierManage.Equals("true") && !CustomerManage.Equals("true"))
            {
                if (HasSuperHigh.Equals("true"))
                {
                    ResultSql = "select * from (" + CustomerInfo + ") w order by typename,itemcode,id";
                }
                else
                {
                    ResultSql = "select w.* from (" + CustomerInfo + ") w where w.typeid in (select SpreadID from Dictionary_Search_EmployeeType where supplyid=" + ToSqlInteger(loginid) + ") order by typename,itemcode,id";
                }
            }
            else
            {
                ResultSql = "select * from (" + CustomerInfo + ") w order by typename,itemcode,id";
            }
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(ResultSql).Tables[0];
        }

        /// <summary>
        /// Lists the children of parid from the employee dictionary and from the employee types
        /// with deptid 0, which are keyed by supplyid. It uses the same three flags as
        /// GetCustomerList.
        /// </summary>
        public override System.Data.DataTable GetEmployeeList(string DBName, string loginid, string parid)
        {
            string SupplierManage = "";
            string HasSuperHigh = "";
            string CustomerManage = "";
            //判断是否专营供应商
            string sql = "";
            sql = "select * from gysxx_zysz ";
            var sottab = DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            if (sottab != null && sottab.Rows.Count > 0)
            {
                if (sottab.Rows[0]["zysz"].ToString().Equals("1"))
                {
                    SupplierManage = "true";
                }
                else
                {
                    SupplierManage = "false";
                }
            }
            //判断是否含有超高级权限
            sql = string.Format("select  * from tb_para_user_function where loginid={0} and useable=1",ToSqlInteger(loginid));
            sottab = DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            if (sottab != null && sottab.Rows.Count > 0)
            {
                HasSuperHigh = "true";
            }
            else
            {
                HasSuperHigh = "false";
            }
            // 判断系统是否启用往来客户
            sql = string.Format("select  * from  tb_para_system where (id=1389 or id=210064) and useable=1 and loginid={0} order by id", ToSqlInteger(loginid));
            sottab = DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            if (sottab != null && sottab.Rows.Count > 0)
            {
                string useable = sottab.Rows[0]["useable"].ToString();
                if (useable == "1" || useable.Equals("true", StringComparison.OrdinalIgnoreCase))
                {
                    CustomerManage = "true";
                }
                else
                {
                    CustomerManage = "false";
                }
            }
            //获取数据  根据专营供应商与超高级权限来获取数据
            string EmployeeInfo = "";
            string ResultSql = "";
            // The comparison uses ==, so a null parid skips the sentinel and then throws inside
            // ToSqlInteger's Trim.
            if (parid == "0_0_0_0_0_1")
            {
                EmployeeInfo = "";
            }
            else
            {
                string parId = ToSqlInteger(parid);
                // The fragment ends with the closing parenthesis and the alias w, so the code
                // below only prepends "select * from (" and may append a where clause on w.
                EmployeeInfo = EmployeeInfo + "select '' as 'parid',SpreadID as 'typeid',(SpreadCode+' '+SpreadName) as 'typename',SpreadCode as 'itemcode',SpreadName as 'itemname',SpreadPy as 'py',length(SpreadName) as 'datalength' from dictionary_search_employee where parid=" + parId + " union all select '' as 'parid',supplyid as 'typeid',(itemcode+' '+itemname) as 'typename',itemcode,itemname,'' as 'py',length(itemname) as 'datalength' from dictionary_search_employeetype where parid=" + parId + " and deptid=0) w";
            }
            if (SupplierManage.Equals("true") && !CustomerManage.Equals("true"))
            {
                if (HasSuperHigh.Equals("true"))
                {
                    ResultSql = "select * from (" + EmployeeInfo;
                }
                else
                {
                    // Without super-high permission, a row is kept only when its typeid matches
                    // the SpreadID of an employee type whose supplyid is the login id. Unlike the
                    // customer list, no order by is added.
                    ResultSql = "select w.* from (" + EmployeeInfo + " where w.typeid in (select SpreadID from Dictionary_Search_EmployeeType where supplyid=" + ToSqlInteger(loginid) + ")";
                }
            }
            else
            {
                ResultSql = "select * from (" + EmployeeInfo;
            }
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(ResultSql).Tables[0];
        }

        /// <summary>
        /// Returns the child employee types of Parid. The first half has no deptid filter, so a
        /// type with deptid 0 appears twice: once with spreadid as typeid and once with supplyid.
        /// loginid is not read.
        /// </summary>
        public override System.Data.DataTable GetDepartmentList(string DBName, string loginid, string Parid)
        {
            string parId = ToSqlInteger(Parid);
            string sql = "select '' as 'parid',spreadid as 'typeid',(itemcode+' '+itemname) as 'typename',itemcode,itemname,'' as 'py',length(itemname) as 'datalength' from dictionary_search_employeetype where parid=" + parId + " union all select '' as 'parid',supplyid as 'typeid',(itemcode+' '+itemname) as 'typename',itemcode,itemname,'' as 'py',length(itemname) as 'datalength' from dictionary_search_employeetype where parid=" + parId + " and deptid=0";
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// Returns a new table with no columns and no rows, and none of the arguments are read.
        /// </summary>
        public override System.Data.DataTable GetSTypeList(string DBName, string loginid, string parid)
        {
            return new DataTable();
        }

        /// <summary>
        /// Turns an id into canonical integer text before it is spliced into SQL. Surrounding
        /// whitespace and a leading sign are accepted, so " +0012 " yields "12". Non-numeric text
        /// throws FormatException, a value outside the long range throws OverflowException, and
        /// null throws on Trim.
        /// </summary>
        private static string ToSqlInteger(string value)
        {
            return long.Parse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }
    }
}
