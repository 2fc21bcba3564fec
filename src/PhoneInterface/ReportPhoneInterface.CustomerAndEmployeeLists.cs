/*
 * Builds and runs the list queries for stock, customer, employee, department and supplier-type
 * data, and returns the first table of each result from the database named by DBName. Except for
 * departments, each method first reads the Sys_Setting row with key 321 and one or two
 * Sys_SelectType rows for the login. It then combines those flags to decide whether to append a
 * subquery that keeps only rows linked to the login in a matching RelationUser table. The parent
 * filter, the optional search and the user filter are all built as SQL text, with caller values
 * passed through EscapeSql first. No state is kept between calls, and a database helper is fetched
 * for every query.
 */
using Model;
using System;
using System.Data;
using System.Linq;
namespace DBUtility.PhoneInterface
{
    internal partial class ReportPhoneInterface : BasePhoneInterface
    {
        /// <summary>
        /// Returns active stock rows under parid, limited to the login's linked stocks when the
        /// flag combination below calls for it.
        /// </summary>
        public override DataTable GetStockList(string DBName, string loginid, string parid)
        {
            // These flags stay as empty strings when their lookup finds no row, and the final
            // branch test relies on that value.
            string settingValue = "";
            string selectTypeFound = "";
            string selectTypeValue = "";
            string sql = "select Select_Value as F_20 from Sys_Setting where Select_Key='321' and Select_Type='3' ";
            DataTable dataTable = DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            if (dataTable != null && dataTable.Rows.Count != 0)
            {
                // Only the exact text "1" counts as enabled; any other stored value gives "0".
                if (dataTable.Rows[0]["F_20"].ToString() == "1")
                {
                    settingValue = "1";
                }
                else
                {
                    settingValue = "0";
                }
                // Unlike the other methods, both Sys_SelectType lookups sit inside the setting
                // check, so with no setting row all three flags stay empty and the stock list is
                // returned unrestricted. Here only the existence of a row for key 30641 matters,
                // not its value.
                sql = string.Format("select Slt_Value from Sys_SelectType where Slt_Kind='{0}'\r\n                                         and Slt_VKey='{1}' and Slt_VType='30' and Slt_RemoteFlag=0 and Slt_IsUse=0", EscapeSql(loginid), 30641);
                dataTable = DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
                if (dataTable != null && dataTable.Rows.Count != 0)
                {
                    selectTypeFound = "1";
                }
                else
                {
                    selectTypeFound = "0";
                }
                // For key 20702 the stored value matters, and only "1" sets selectTypeValue to
                // "1". With no row, selectTypeValue stays empty, and empty counts as "not 1" in
                // the test below.
                sql = string.Format("select Slt_Value from Sys_SelectType where Slt_Kind='{0}'\r\n                                             and Slt_VKey='{1}' and Slt_VType='20' and Slt_RemoteFlag=0 and Slt_IsUse=0", EscapeSql(loginid), 20702);
                dataTable = DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
                if (dataTable != null && dataTable.Rows.Count != 0)
                {
                    if (dataTable.Rows[0]["Slt_Value"].ToString() == "1")
                    {
                        selectTypeValue = "1";
                    }
                    else
                    {
                        selectTypeValue = "0";
                    }
                }
            }
            string stockSql = "select * from Sys_Stock where Stock_Flag='True'";
            string listSql = "";
            // Matches rows whose Stock_ParID is parid, or whose StockID appears among the Stock_ID
            // values two parent levels below parid. The escaped parid is inserted in both places.
            string[] parentSqlParts = new string[6]
            {
                stockSql,
                " and (Stock_ParID='",
                EscapeSql(parid),
                "' or StockID in(select Stock_ID from Sys_Stock where Stock_ParID in(select Stock_ID from Sys_Stock where Stock_ParID='",
                EscapeSql(parid),
                "'))) "
            };
            stockSql = string.Concat(parentSqlParts);
            // A parid of "0" drops the parent filter, so every active stock row is considered.
            if (parid == "0")
            {
                stockSql = "select * from Sys_Stock where Stock_Flag='True'";
            }
            // The restriction is added only when selectTypeValue is not "1" and the 30641 row is
            // missing. For example, with a setting row of any value, no 30641 row and a 20702
            // value of "0", the StockRelationUser subquery is appended. If the 30641 row exists,
            // the list stays unrestricted.
            if ((settingValue == "1" || selectTypeFound == "0") && selectTypeValue != "1")
            {
                if (selectTypeFound == "1")
                {
                    listSql = stockSql;
                }
                else
                {
                    listSql = stockSql + " and StockID in(select Stock_ID from Sys_StockRelationUser where CompanyUser='" + EscapeSql(loginid) + "')   ";
                }
            }
            else
            {
                listSql = stockSql;
            }
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(listSql).Tables[0];
        }
        /// <summary>
        /// Returns active customers, optionally under parid or matched by search text. The tel
        /// argument plays no part in the query.
        /// </summary>
        public override DataTable GetCustomerList(string DBName, string loginid, string parid, string usercode, string fullname, string tel, string py)
        {
            string settingValue = "";
            string selectTypeFound = "";
            string selectTypeValue = "";
            string sql = "select Select_Value as F_20 from Sys_Setting where Select_Key='321' and Select_Type='3' ";
            DataTable dataTable = DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            if (dataTable != null && dataTable.Rows.Count != 0)
            {
                if (dataTable.Rows[0]["F_20"].ToString() == "1")
                {
                    settingValue = "1";
                }
                else
                {
                    settingValue = "0";
                }
            }
            // Here the lookups run even without a setting row. Key 20702 is only tested for
            // existence, while key 10514 below supplies the value.
            sql = string.Format("select Slt_Value from Sys_SelectType where Slt_Kind='{0}'\r\n                                     and Slt_VKey='{1}' and Slt_VType='20' and Slt_RemoteFlag=0 and Slt_IsUse=0", EscapeSql(loginid), 20702);
            dataTable = DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            if (dataTable != null && dataTable.Rows.Count != 0)
            {
                selectTypeFound = "1";
            }
            else
            {
                selectTypeFound = "0";
            }
            sql = string.Format("select Slt_Value from Sys_SelectType where Slt_Kind='{0}'\r\n                                          and Slt_VKey='{1}' and Slt_VType='10' and Slt_RemoteFlag=0 and Slt_IsUse=0", EscapeSql(loginid), 10514);
            dataTable = DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            if (dataTable != null && dataTable.Rows.Count != 0)
            {
                if (dataTable.Rows[0]["Slt_Value"].ToString() == "1")
                {
                    selectTypeValue = "1";
                }
                else
                {
                    selectTypeValue = "0";
                }
            }
            string listSql = "";
            string customerSql = "select * from Sys_Customer where Customer_Flag='True' ";
            // A null or empty parid skips the parent filter entirely, and "0" discards it after it
            // is built.
            if (!string.IsNullOrEmpty(parid))
            {
                string[] parentSqlParts = new string[6]
                {
                    customerSql,
                    " and (Customer_ParID='",
                    EscapeSql(parid),
                    "' or CustomerID in(select Customer_ID from Sys_Customer where Customer_ParID in(select Customer_ID from Sys_Customer where Customer_ParID='",
                    EscapeSql(parid),
                    "'))) "
                };
                customerSql = string.Concat(parentSqlParts);
                if (parid == "0")
                {
                    customerSql = "select * from Sys_Customer where Customer_Flag='True' ";
                }
            }
            // usercode is trimmed before the null check, so a null usercode throws. When usercode
            // is not blank, fullname and py are trimmed too and must also be non-null.
            if (!string.IsNullOrEmpty(usercode.Trim()))
            {
                // The search replaces the query text, so any parent filter built above is
                // discarded.
                customerSql = "select * from Sys_Customer where Customer_Flag='True' ";
                // All three LIKE conditions must hold. A blank fullname or py gives the pattern
                // '%%', which matches any non-null value, so in practice only the supplied terms
                // narrow the search.
                string[] searchSqlParts = new string[8]
                {
                    customerSql,
                    " and Customer_Code like '%",
                    EscapeSql(usercode.Trim()),
                    "%' and Customer_Name like '%",
                    EscapeSql(fullname.Trim()),
                    "%' and Customer_PYCode  like '%",
                    EscapeSql(py.Trim()),
                    "%' "
                };
                customerSql = string.Concat(searchSqlParts);
            }
            // The restriction applies only when the setting is exactly "1", the 10514 value is not
            // "1" and the 20702 row is missing. For example, setting "1", no 20702 row and no
            // 10514 row appends the CustomerRelationUser subquery.
            if (settingValue == "1" && selectTypeValue != "1")
            {
                if (selectTypeFound == "1")
                {
                    listSql = customerSql;
                }
                else
                {
                    // The user subquery is appended after any search clauses, and both combine
                    // with AND.
                    listSql = customerSql + " and CustomerID in (select Customer_ID from Sys_CustomerRelationUser where CompanyUser='" + EscapeSql(loginid) + "') ";
                }
            }
            else
            {
                listSql = customerSql;
            }
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(listSql).Tables[0];
        }
        /// <summary>
        /// Returns active employees under parid, gated by setting 321 plus Sys_SelectType keys
        /// 20514 (existence) and 10514 (value).
        /// </summary>
        public override DataTable GetEmployeeList(string DBName, string loginid, string parid)
        {
            string settingValue = "";
            string selectTypeFound = "";
            string selectTypeValue = "";
            string sql = "select Select_Value as F_20 from Sys_Setting where Select_Key='321' and Select_Type='3' ";
            DataTable dataTable = DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            if (dataTable != null && dataTable.Rows.Count != 0)
            {
                if (dataTable.Rows[0]["F_20"].ToString() == "1")
                {
                    settingValue = "1";
                }
                else
                {
                    settingValue = "0";
                }
            }
            // The existence of a row for key 20514 exempts the login from the relation filter
            // whenever the other two conditions hold.
            sql = string.Format("select Slt_Value from Sys_SelectType where Slt_Kind='{0}'\r\n                                     and Slt_VKey='{1}' and Slt_VType='20' and Slt_RemoteFlag=0 and Slt_IsUse=0", EscapeSql(loginid), 20514);
            dataTable = DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            if (dataTable != null && dataTable.Rows.Count != 0)
            {
                selectTypeFound = "1";
            }
            else
            {
                selectTypeFound = "0";
            }
            sql = string.Format("select Slt_Value from Sys_SelectType where Slt_Kind='{0}'\r\n                                          and Slt_VKey='{1}' and Slt_VType='10' and Slt_RemoteFlag=0 and Slt_IsUse=0", EscapeSql(loginid), 10514);
            dataTable = DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            if (dataTable != null && dataTable.Rows.Count != 0)
            {
                if (dataTable.Rows[0]["Slt_Value"].ToString() == "1")
                {
                    selectTypeValue = "1";
                }
                else
                {
                    selectTypeValue = "0";
                }
            }
            string employeeSql = "select * from Sys_Employee where Employee_Flag='True'";
            string listSql = "";
            // The parent filter is built unconditionally, so parid is escaped and embedded even
            // when it is "0" and the text is replaced below.
            string[] parentSqlParts = new string[6]
            {
                employeeSql,
                " and (Employee_ParID='",
                EscapeSql(parid),
                "' or EmployeeID in(select Employee_ID from Sys_Employee where Employee_ParID in(select Employee_ID from Sys_Employee where Employee_ParID='",
                EscapeSql(parid),
                "'))) "
            };
            employeeSql = string.Concat(parentSqlParts);
            if (parid == "0")
            {
                employeeSql = "select * from Sys_Employee where Employee_Flag='True'";
            }
            // The restriction is added only when the setting is "1", the 10514 value is not "1"
            // and no 20514 row exists. An empty setting value, when no setting row is found,
            // always leaves the list unrestricted.
            if (settingValue == "1" && selectTypeValue != "1")
            {
                if (selectTypeFound == "1")
                {
                    listSql = employeeSql;
                }
                else
                {
                    listSql = employeeSql + " and EmployeeID in(select Employee_ID from Sys_EmployeeRelationUser where CompanyUser='" + EscapeSql(loginid) + "')   ";
                }
            }
            else
            {
                listSql = employeeSql;
            }
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(listSql).Tables[0];
        }
        /// <summary>
        /// Applies the same two-level parent filter to Sys_Department but has no user restriction,
        /// and "0" is not treated specially. A parid of "0" matches only rows whose parent is
        /// literally "0".
        /// </summary>
        public override DataTable GetDepartmentList(string DBName, string loginid, string Parid)
        {
            // The single {0} placeholder fills both parent comparisons with the same escaped
            // value.
            string sql = string.Format("select * from Sys_Department where Department_Flag='True' and (Department_ParID='{0}' or DepartmentID in(select Department_ID from Sys_Department where Department_ParID in(select Department_ID from Sys_Department where Department_ParID='{0}')))", EscapeSql(Parid));
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }
        /// <summary>
        /// Returns active supplier types under parid. It follows the employee and customer pattern,
        /// with keys 20302 (existence) and 10302 (value).
        /// </summary>
        public override DataTable GetSTypeList(string DBName, string loginid, string parid)
        {
            string settingValue = "";
            string selectTypeFound = "";
            string selectTypeValue = "";
            string sql = "select Select_Value as F_20 from Sys_Setting where Select_Key='321' and Select_Type='3' ";
            DataTable dataTable = DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            if (dataTable != null && dataTable.Rows.Count != 0)
            {
                if (dataTable.Rows[0]["F_20"].ToString() == "1")
                {
                    settingValue = "1";
                }
                else
                {
                    settingValue = "0";
                }
            }
            sql = string.Format("select Slt_Value from Sys_SelectType where Slt_Kind='{0}'\r\n                                     and Slt_VKey='{1}' and Slt_VType='20' and Slt_RemoteFlag=0 and Slt_IsUse=0", EscapeSql(loginid), 20302);
            dataTable = DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            if (dataTable != null && dataTable.Rows.Count != 0)
            {
                selectTypeFound = "1";
            }
            else
            {
                selectTypeFound = "0";
            }
            sql = string.Format("select Slt_Value from Sys_SelectType where Slt_Kind='{0}'\r\n                                          and Slt_VKey='{1}' and Slt_VType='10' and Slt_RemoteFlag=0 and Slt_IsUse=0", EscapeSql(loginid), 10302);
            dataTable = DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            if (dataTable != null && dataTable.Rows.Count != 0)
            {
                if (dataTable.Rows[0]["Slt_Value"].ToString() == "1")
                {
                    selectTypeValue = "1";
                }
                else
                {
                    selectTypeValue = "0";
                }
            }
            string supplierTypeSql = "select * from Sys_SupplierType where SupplierType_Flag='True'";
            string listSql = "";
            // Matches rows whose SupplierType_ParID is parid, or whose SupplierTypeID is among the
            // SupplierType_ID values two levels below it.
            string[] parentSqlParts = new string[6]
            {
                supplierTypeSql,
                " and (SupplierType_ParID='",
                EscapeSql(parid),
                "' or SupplierTypeID in(select SupplierType_ID from Sys_SupplierType where SupplierType_ParID in(select SupplierType_ID from Sys_SupplierType where SupplierType_ParID='",
                EscapeSql(parid),
                "'))) "
            };
            supplierTypeSql = string.Concat(parentSqlParts);
            // A parid of "0" removes the parent filter so that every active supplier type is a
            // candidate.
            if (parid == "0")
            {
                supplierTypeSql = "select * from Sys_SupplierType where SupplierType_Flag='True'";
            }
            // Setting "1" with a 10302 value other than "1" restricts the list, unless the 20302
            // row exists. For example, setting "1", a 10302 value of "0" and no 20302 row adds the
            // SupplierTypeRelationUser subquery.
            if (settingValue == "1" && selectTypeValue != "1")
            {
                if (selectTypeFound == "1")
                {
                    listSql = supplierTypeSql;
                }
                else
                {
                    listSql = supplierTypeSql + " and SupplierTypeID in(select SupplierType_ID from Sys_SupplierTypeRelationUser where CompanyUser='" + EscapeSql(loginid) + "')   ";
                }
            }
            else
            {
                listSql = supplierTypeSql;
            }
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(listSql).Tables[0];
        }
    }
}
