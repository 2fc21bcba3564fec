using Model;
using System;
using System.Data;
using System.Linq;
namespace DBUtility.PhoneInterface
{
    internal partial class ReportPhoneInterface : BasePhoneInterface
    {
        public override DataTable GetStockList(string DBName, string loginid, string parid)
        {
            string text = "";
            string text2 = "";
            string text3 = "";
            string sQLString = "select Select_Value as F_20 from Sys_Setting where Select_Key='321' and Select_Type='3' ";
            DataTable dataTable = DBManager.SQLDBManger.getDbHelper(DBName).Query(sQLString).Tables[0];
            if (dataTable != null && dataTable.Rows.Count != 0)
            {
                if (dataTable.Rows[0]["F_20"].ToString() == "1")
                {
                    text = "1";
                }
                else
                {
                    text = "0";
                }
                sQLString = string.Format("select Slt_Value from Sys_SelectType where Slt_Kind='{0}'\r\n                                         and Slt_VKey='{1}' and Slt_VType='30' and Slt_RemoteFlag=0 and Slt_IsUse=0", EscapeSql(loginid), 30641);
                dataTable = DBManager.SQLDBManger.getDbHelper(DBName).Query(sQLString).Tables[0];
                if (dataTable != null && dataTable.Rows.Count != 0)
                {
                    text2 = "1";
                }
                else
                {
                    text2 = "0";
                }
                sQLString = string.Format("select Slt_Value from Sys_SelectType where Slt_Kind='{0}'\r\n                                             and Slt_VKey='{1}' and Slt_VType='20' and Slt_RemoteFlag=0 and Slt_IsUse=0", EscapeSql(loginid), 20702);
                dataTable = DBManager.SQLDBManger.getDbHelper(DBName).Query(sQLString).Tables[0];
                if (dataTable != null && dataTable.Rows.Count != 0)
                {
                    if (dataTable.Rows[0]["Slt_Value"].ToString() == "1")
                    {
                        text3 = "1";
                    }
                    else
                    {
                        text3 = "0";
                    }
                }
            }
            string text4 = "select * from Sys_Stock where Stock_Flag='True'";
            string text5 = "";
            string[] obj = new string[6]
            {
                text4,
                " and (Stock_ParID='",
                EscapeSql(parid),
                "' or StockID in(select Stock_ID from Sys_Stock where Stock_ParID in(select Stock_ID from Sys_Stock where Stock_ParID='",
                EscapeSql(parid),
                "'))) "
            };
            text4 = string.Concat(obj);
            if (parid == "0")
            {
                text4 = "select * from Sys_Stock where Stock_Flag='True'";
            }
            if ((text == "1" || text2 == "0") && text3 != "1")
            {
                if (text2 == "1")
                {
                    text5 = text4;
                }
                else
                {
                    text5 = text4 + " and StockID in(select Stock_ID from Sys_StockRelationUser where CompanyUser='" + EscapeSql(loginid) + "')   ";
                }
            }
            else
            {
                text5 = text4;
            }
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(text5).Tables[0];
        }
        public override DataTable GetCustomerList(string DBName, string loginid, string parid, string usercode, string fullname, string tel, string py)
        {
            string text = "";
            string text2 = "";
            string text3 = "";
            string sQLString = "select Select_Value as F_20 from Sys_Setting where Select_Key='321' and Select_Type='3' ";
            DataTable dataTable = DBManager.SQLDBManger.getDbHelper(DBName).Query(sQLString).Tables[0];
            if (dataTable != null && dataTable.Rows.Count != 0)
            {
                if (dataTable.Rows[0]["F_20"].ToString() == "1")
                {
                    text = "1";
                }
                else
                {
                    text = "0";
                }
            }
            sQLString = string.Format("select Slt_Value from Sys_SelectType where Slt_Kind='{0}'\r\n                                     and Slt_VKey='{1}' and Slt_VType='20' and Slt_RemoteFlag=0 and Slt_IsUse=0", EscapeSql(loginid), 20702);
            dataTable = DBManager.SQLDBManger.getDbHelper(DBName).Query(sQLString).Tables[0];
            if (dataTable != null && dataTable.Rows.Count != 0)
            {
                text2 = "1";
            }
            else
            {
                text2 = "0";
            }
            sQLString = string.Format("select Slt_Value from Sys_SelectType where Slt_Kind='{0}'\r\n                                          and Slt_VKey='{1}' and Slt_VType='10' and Slt_RemoteFlag=0 and Slt_IsUse=0", EscapeSql(loginid), 10514);
            dataTable = DBManager.SQLDBManger.getDbHelper(DBName).Query(sQLString).Tables[0];
            if (dataTable != null && dataTable.Rows.Count != 0)
            {
                if (dataTable.Rows[0]["Slt_Value"].ToString() == "1")
                {
                    text3 = "1";
                }
                else
                {
                    text3 = "0";
                }
            }
            string text4 = "";
            string text5 = "select * from Sys_Customer where Customer_Flag='True' ";
            if (!string.IsNullOrEmpty(parid))
            {
                string[] obj = new string[6]
                {
                    text5,
                    " and (Customer_ParID='",
                    EscapeSql(parid),
                    "' or CustomerID in(select Customer_ID from Sys_Customer where Customer_ParID in(select Customer_ID from Sys_Customer where Customer_ParID='",
                    EscapeSql(parid),
                    "'))) "
                };
                text5 = string.Concat(obj);
                if (parid == "0")
                {
                    text5 = "select * from Sys_Customer where Customer_Flag='True' ";
                }
            }
            if (!string.IsNullOrEmpty(usercode.Trim()))
            {
                text5 = "select * from Sys_Customer where Customer_Flag='True' ";
                string[] obj2 = new string[8]
                {
                    text5,
                    " and Customer_Code like '%",
                    EscapeSql(usercode.Trim()),
                    "%' and Customer_Name like '%",
                    EscapeSql(fullname.Trim()),
                    "%' and Customer_PYCode  like '%",
                    EscapeSql(py.Trim()),
                    "%' "
                };
                text5 = string.Concat(obj2);
            }
            if (text == "1" && text3 != "1")
            {
                if (text2 == "1")
                {
                    text4 = text5;
                }
                else
                {
                    text4 = text5 + " and CustomerID in (select Customer_ID from Sys_CustomerRelationUser where CompanyUser='" + EscapeSql(loginid) + "') ";
                }
            }
            else
            {
                text4 = text5;
            }
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(text4).Tables[0];
        }
        public override DataTable GetEmployeeList(string DBName, string loginid, string parid)
        {
            string text = "";
            string text2 = "";
            string text3 = "";
            string sQLString = "select Select_Value as F_20 from Sys_Setting where Select_Key='321' and Select_Type='3' ";
            DataTable dataTable = DBManager.SQLDBManger.getDbHelper(DBName).Query(sQLString).Tables[0];
            if (dataTable != null && dataTable.Rows.Count != 0)
            {
                if (dataTable.Rows[0]["F_20"].ToString() == "1")
                {
                    text = "1";
                }
                else
                {
                    text = "0";
                }
            }
            sQLString = string.Format("select Slt_Value from Sys_SelectType where Slt_Kind='{0}'\r\n                                     and Slt_VKey='{1}' and Slt_VType='20' and Slt_RemoteFlag=0 and Slt_IsUse=0", EscapeSql(loginid), 20514);
            dataTable = DBManager.SQLDBManger.getDbHelper(DBName).Query(sQLString).Tables[0];
            if (dataTable != null && dataTable.Rows.Count != 0)
            {
                text2 = "1";
            }
            else
            {
                text2 = "0";
            }
            sQLString = string.Format("select Slt_Value from Sys_SelectType where Slt_Kind='{0}'\r\n                                          and Slt_VKey='{1}' and Slt_VType='10' and Slt_RemoteFlag=0 and Slt_IsUse=0", EscapeSql(loginid), 10514);
            dataTable = DBManager.SQLDBManger.getDbHelper(DBName).Query(sQLString).Tables[0];
            if (dataTable != null && dataTable.Rows.Count != 0)
            {
                if (dataTable.Rows[0]["Slt_Value"].ToString() == "1")
                {
                    text3 = "1";
                }
                else
                {
                    text3 = "0";
                }
            }
            string text4 = "select * from Sys_Employee where Employee_Flag='True'";
            string text5 = "";
            string[] obj = new string[6]
            {
                text4,
                " and (Employee_ParID='",
                EscapeSql(parid),
                "' or EmployeeID in(select Employee_ID from Sys_Employee where Employee_ParID in(select Employee_ID from Sys_Employee where Employee_ParID='",
                EscapeSql(parid),
                "'))) "
            };
            text4 = string.Concat(obj);
            if (parid == "0")
            {
                text4 = "select * from Sys_Employee where Employee_Flag='True'";
            }
            if (text == "1" && text3 != "1")
            {
                if (text2 == "1")
                {
                    text5 = text4;
                }
                else
                {
                    text5 = text4 + " and EmployeeID in(select Employee_ID from Sys_EmployeeRelationUser where CompanyUser='" + EscapeSql(loginid) + "')   ";
                }
            }
            else
            {
                text5 = text4;
            }
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(text5).Tables[0];
        }
        public override DataTable GetDepartmentList(string DBName, string loginid, string Parid)
        {
            string sQLString = string.Format("select * from Sys_Department where Department_Flag='True' and (Department_ParID='{0}' or DepartmentID in(select Department_ID from Sys_Department where Department_ParID in(select Department_ID from Sys_Department where Department_ParID='{0}')))", EscapeSql(Parid));
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(sQLString).Tables[0];
        }
        public override DataTable GetSTypeList(string DBName, string loginid, string parid)
        {
            string text = "";
            string text2 = "";
            string text3 = "";
            string sQLString = "select Select_Value as F_20 from Sys_Setting where Select_Key='321' and Select_Type='3' ";
            DataTable dataTable = DBManager.SQLDBManger.getDbHelper(DBName).Query(sQLString).Tables[0];
            if (dataTable != null && dataTable.Rows.Count != 0)
            {
                if (dataTable.Rows[0]["F_20"].ToString() == "1")
                {
                    text = "1";
                }
                else
                {
                    text = "0";
                }
            }
            sQLString = string.Format("select Slt_Value from Sys_SelectType where Slt_Kind='{0}'\r\n                                     and Slt_VKey='{1}' and Slt_VType='20' and Slt_RemoteFlag=0 and Slt_IsUse=0", EscapeSql(loginid), 20302);
            dataTable = DBManager.SQLDBManger.getDbHelper(DBName).Query(sQLString).Tables[0];
            if (dataTable != null && dataTable.Rows.Count != 0)
            {
                text2 = "1";
            }
            else
            {
                text2 = "0";
            }
            sQLString = string.Format("select Slt_Value from Sys_SelectType where Slt_Kind='{0}'\r\n                                          and Slt_VKey='{1}' and Slt_VType='10' and Slt_RemoteFlag=0 and Slt_IsUse=0", EscapeSql(loginid), 10302);
            dataTable = DBManager.SQLDBManger.getDbHelper(DBName).Query(sQLString).Tables[0];
            if (dataTable != null && dataTable.Rows.Count != 0)
            {
                if (dataTable.Rows[0]["Slt_Value"].ToString() == "1")
                {
                    text3 = "1";
                }
                else
                {
                    text3 = "0";
                }
            }
            string text4 = "select * from Sys_SupplierType where SupplierType_Flag='True'";
            string text5 = "";
            string[] obj = new string[6]
            {
                text4,
                " and (SupplierType_ParID='",
                EscapeSql(parid),
                "' or SupplierTypeID in(select SupplierType_ID from Sys_SupplierType where SupplierType_ParID in(select SupplierType_ID from Sys_SupplierType where SupplierType_ParID='",
                EscapeSql(parid),
                "'))) "
            };
            text4 = string.Concat(obj);
            if (parid == "0")
            {
                text4 = "select * from Sys_SupplierType where SupplierType_Flag='True'";
            }
            if (text == "1" && text3 != "1")
            {
                if (text2 == "1")
                {
                    text5 = text4;
                }
                else
                {
                    text5 = text4 + " and SupplierTypeID in(select SupplierType_ID from Sys_SupplierTypeRelationUser where CompanyUser='" + EscapeSql(loginid) + "')   ";
                }
            }
            else
            {
                text5 = text4;
            }
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(text5).Tables[0];
        }
    }
}
