/*
 * Builds and runs list queries for stock bills, customers, employees, departments and sales types
 * against the database named by DBName, and returns the first table of each result. Four of the
 * five methods follow one sequence: read on/off switches from ETL_Parameter and the caller's
 * rights from ETL_EmpRight, build a where clause around parid, then pick one of several nearly
 * identical SELECT texts. Only one of those texts adds a filter that limits rows to loginid. Each
 * method stands alone: it shares no state with the others, needs no call order and fetches a
 * database helper for each query.
 */
using System;
using System.Linq;
using System.Data;
using DBUtility.DBManager;
using System.Data.OleDb;
using Model;

namespace DBUtility.PhoneInterface
{
    internal partial class SolnoRenPhoneInterface : BasePhoneInterface
    {
        /// <summary>
        /// Lists yz_ck_finishmandeBill rows joined to their store type, creator, member and
        /// interfaceBill link. Visibility depends on one parameter and two rights of loginid, and
        /// the brand filter depends on parid.
        /// </summary>
        public override DataTable GetStockList(string DBName, string loginid, string parid)
        {
            string sIsManage = "";
            string sIsAll = "";
            string sIsAllBill = "";

            // The three flags are set only when this parameter row exists. Without it they all
            // stay empty, the branch test below fails, and the query that is not limited to the
            // creator runs.
            string sql = " select * from ETL_Parameter where canshu='WXSWGD' ";
            DataTable dt = DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            if (dt != null && dt.Rows.Count > 0)
            {
                // Only the first row's value is read. Any value other than "1", including an empty
                // one, counts as off.
                if (dt.Rows[0]["value"].ToString().Equals("1"))
                {
                    sIsManage = "1";
                }
                else
                    sIsManage = "0";

                // Any matching row grants the right; the number of rows does not matter. Both
                // rights checks run only inside the parameter branch.
                sql = string.Format("select 1 from ETL_EmpRight where empid='{0}' and rights='GO-ck-allck'", EscapeSqlValue(loginid));
                dt = DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
                if (dt != null && dt.Rows.Count > 0)
                {
                    sIsAll = "1";
                }
                else
                    sIsAll = "0";

                // This second right is checked the same way. When granted, it overrides the others
                // and lets the caller see all bills.
                sql = string.Format("select 1 from ETL_EmpRight where empid='{0}' and rights='GO-ck-allmemo'", EscapeSqlValue(loginid));
                dt = DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
                if (dt != null && dt.Rows.Count > 0)
                {
                    sIsAllBill = "1";
                }
                else
                    sIsAllBill = "0";
            }

            // The creator's Employee row (alias c) must list parid inside double quotes within
            // BrandMng, have an empty BrandMng, or have EmpID equal to parid. An empty BrandMng
            // matches every parid.
            string where = " 1=1 ";
            where += " and ( c.BrandMng like '%\"" + EscapeSqlValue(parid) + "\"%' or c.BrandMng=''   or c.EmpID='" + EscapeSqlValue(parid) + "' ) ";
            // For parid "j0001" the brand filter is dropped and the clause becomes 1=1.
            if (parid == "j0001")
                where = " 1=1 ";

            // The outcome reduces to this: bills are limited to the creator only when sIsAll is
            // "0" and sIsAllBill is not "1". For example, parameter 0 with neither right gives
            // "0","0","0": the condition holds, sIsAll is not "1", and the creator filter applies.
            // With parameter 1 and the allck right, the condition holds but sIsAll is "1", so
            // every bill that passes the brand filter is returned.
            if ((sIsManage == "1" || sIsAll == "0") && sIsAllBill != "1")
            {
                if (sIsAll == "1")
                {
                    // pfbillno becomes an empty string when no interfaceBill row links to the bill
                    // or its FBillID is empty. Otherwise it holds that FBillID.
                    sql = string.Format(@"select 
 A.ID as BillID,A.AuditBillNo as BillNo,A.BillDate,StatusID,1 as CheckedID,KTypeID,isnull(S.TypeName,'') as OrgName,isnull(S.TypeName,'') as KTypeName,
isnull(A.MemID,'') as MemID,isnull(m.FullName,'') as MemName,'' as materialID,'' as TypeID,A.MaketTypeID,Num as qty,TypeName as resTypeName,0 as amount,
emp.Account,c.FullName as inputfull,memo,case when isnull(itf.FBillID,'')='' then '' else itf.FBillID end pfbillno,itf.Version,A.creator,A.created
from yz_ck_finishmandeBill A 
left join Types S on A.KTypeID=S.id
left join employee emp on A.creator=emp.id
left join Employee c on c.id=emp.id
left join Members m on m.ID=A.MemID
left join interfaceBill itf on A.id=itf.FBillID    
where {0}", where);
                }
                else
                {
                    // The where clause is wrapped in parentheses because it contains OR terms.
                    // Without them, the creator test would bind only to the last OR term, and
                    // other creators' bills would leak through.
                    sql = string.Format(@"select 
 A.ID as BillID,A.AuditBillNo as BillNo,A.BillDate,StatusID,1 as CheckedID,KTypeID,isnull(S.TypeName,'') as OrgName,isnull(S.TypeName,'') as KTypeName,
isnull(A.MemID,'') as MemID,isnull(m.FullName,'') as MemName,'' as materialID,'' as TypeID,A.MaketTypeID,Num as qty,TypeName as resTypeName,0 as amount,
emp.Account,c.FullName as inputfull,memo,case when isnull(itf.FBillID,'')='' then '' else itf.FBillID end pfbillno,itf.Version,A.creator,A.created
from yz_ck_finishmandeBill A 
left join Types S on A.KTypeID=S.id
left join employee emp on A.creator=emp.id
left join Employee c on c.id=emp.id
left join Members m on m.ID=A.MemID
left join interfaceBill itf on A.id=itf.FBillID    
where ({0}) and A.creator='{1}' ", where, EscapeSqlValue(loginid));
                }
            }
            else
            {
                sql = string.Format(@"select 
 A.ID as BillID,A.AuditBillNo as BillNo,A.BillDate,StatusID,1 as CheckedID,KTypeID,isnull(S.TypeName,'') as OrgName,isnull(S.TypeName,'') as KTypeName,
isnull(A.MemID,'') as MemID,isnull(m.FullName,'') as MemName,'' as materialID,'' as TypeID,A.MaketTypeID,Num as qty,TypeName as resTypeName,0 as amount,
emp.Account,c.FullName as inputfull,memo,case when isnull(itf.FBillID,'')='' then '' else itf.FBillID end pfbillno,itf.Version,A.creator,A.created
from yz_ck_finishmandeBill A 
left join Types S on A.KTypeID=S.id
left join employee emp on A.creator=emp.id
left join Employee c on c.id=emp.id
left join Members m on m.ID=A.MemID
left join interfaceBill itf on A.id=itf.FBillID    
where {0}", where);
            }

            // Only the first table of the DataSet returned by Query is passed back.
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// Lists members with their owning employee and parent district name. Results are narrowed
        /// by parid or by a code, name or py search, and limited to loginid's own customers when
        /// the switches require it.
        /// </summary>
        public override DataTable GetCustomerList(string DBName, string loginid, string parid, string usercode, string fullname, string tel, string py)
        {
            string sIsRight = "";
            string sIsAll = "";
            string sIsManage = "";

            // Unlike GetStockList, the rights check below runs whether or not this parameter row
            // exists. A missing row leaves sIsRight empty, which selects the unrestricted query.
            string sql = "select * from ETL_Parameter where canshu='BSMYNY' ";
            DataTable dt = DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            if (dt != null && dt.Rows.Count > 0)
            {
                if (dt.Rows[0]["value"].ToString().Equals("1"))
                {
                    sIsRight = "1";
                }
                else
                    sIsRight = "0";
            }

            sql = string.Format("select 1 from ETL_EmpRight where empid='{0}' and rights='GO-mem-allmem'", EscapeSqlValue(loginid));
            dt = DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            if (dt != null && dt.Rows.Count > 0)
            {
                sIsAll = "1";
            }
            else
                sIsAll = "0";


            sql = "select * from ETL_Parameter where canshu='WXSWKH' ";
            dt = DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            if (dt != null && dt.Rows.Count > 0)
            {
                if (dt.Rows[0]["value"].ToString().Equals("1"))
                {
                    sIsManage = "1";
                }
                else
                    sIsManage = "0";
            }

            string where = " 1=1 ";
            // An empty or null parid leaves the clause as 1=1.
            if (!string.IsNullOrEmpty(parid))
            {
                where += string.Format(" and (BelongEmpID='{0}' or Members.ParID='{1}') ", EscapeSqlValue(parid), EscapeSqlValue(parid));
                if (parid == "j0001")
                    where = " 1=1 ";
            }
            // usercode must not be null because it is trimmed here. When it is not blank, fullname
            // and py are trimmed too and must also be non-null. The search replaces the whole
            // clause, dropping the parid filter: it matches UserCode exactly and FullName or py by
            // substring.
            if (!string.IsNullOrEmpty(usercode.Trim()))
            {
                where = " 1=1 ";
                where += string.Format(@" and (Members.UserCode='{0}' or Members.FullName like '%{1}%' or py like '%{2}%')
                ", EscapeSqlValue(usercode.Trim()), EscapeSqlValue(fullname.Trim()), EscapeSqlValue(py.Trim()));
            }
            // Rows are limited to loginid only when BSMYNY is "1", WXSWKH is not "1" and the
            // caller lacks the all-members right. For example, "1","0" with no right gives the
            // BelongEmpID filter; with the right, all matching members come back.
            if (sIsRight == "1" && sIsManage != "1")
            {
                if (sIsAll == "1")
                {
                    sql = string.Format(@"select * from(
                        select Members.ID,Members.UserCode,Members.FullName,Address,Contact,Tel,Fax,MobileTel,BelongEmpID,isnull(Employee.FullName,'') as EmpName,isnull(d1.TypeName,'') as DistrictName from Members 
                        left join Employee on Members.BelongEmpID = Employee.ID 
                        left join Types d on d.ID = Members.DistrictID 
                        left join Types d1 on d1.ID = d.ParID
                        left join SupplierCustomer M1 on members.id=m1.id where {0} 
                        ) k
                 ", where);


                }
                else
                {
                    // The where clause is parenthesised so its OR terms cannot bypass the
                    // BelongEmpID test.
                    sql = string.Format(@"select * from(
                        select Members.ID,Members.UserCode,Members.FullName,Address,Contact,Tel,Fax,MobileTel,BelongEmpID,isnull(Employee.FullName,'') as EmpName,isnull(d1.TypeName,'') as DistrictName from Members 
                        left join Employee on Members.BelongEmpID = Employee.ID 
                        left join Types d on d.ID = Members.DistrictID 
                        left join Types d1 on d1.ID = d.ParID
                        left join SupplierCustomer M1 on members.id=m1.id where ({0}) and BelongEmpID='{1}' 
                        ) k
                    ", where, EscapeSqlValue(loginid));
                }
            }
            else
            {
                sql = string.Format(@"select * from(
                        select Members.ID,Members.UserCode,Members.FullName,Address,Contact,Tel,Fax,MobileTel,BelongEmpID,isnull(Employee.FullName,'') as EmpName,isnull(d1.TypeName,'') as DistrictName from Members 
                        left join Employee on Members.BelongEmpID = Employee.ID 
                        left join Types d on d.ID = Members.DistrictID 
                        left join Types d1 on d1.ID = d.ParID
                        left join SupplierCustomer M1 on members.id=m1.id where {0} 
                        ) k
                 ", where);
            }

            // The outer select * from(...) k adds nothing to the inner query's columns or rows.
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// Lists Employee rows under parid, plus the parid row itself. Fund is returned as 0 when
        /// it is null, and results are limited to loginid's own row when the switches require it.
        /// </summary>
        public override DataTable GetEmployeeList(string DBName, string loginid, string parid)
        {
            string sIsRight = "";
            string sIsAll = "";
            string sIsManage = "";

            string sql = "select * from ETL_Parameter where canshu='BSMYNY' ";
            DataTable dt = DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            if (dt != null && dt.Rows.Count > 0)
            {
                if (dt.Rows[0]["value"].ToString().Equals("1"))
                {
                    sIsRight = "1";
                }
                else
                    sIsRight = "0";
            }

            // Only the existence of a row matters; its content is ignored.
            sql = string.Format("select 1 from ETL_EmpRight where empid='{0}' and rights='GO-emp-allemp'", EscapeSqlValue(loginid));
            dt = DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            if (dt != null && dt.Rows.Count > 0)
            {
                sIsAll = "1";
            }
            else
                sIsAll = "0";

            sql = "select * from ETL_Parameter where canshu='WXSWYG' ";
            dt = DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            if (dt != null && dt.Rows.Count > 0)
            {
                if (dt.Rows[0]["value"].ToString().Equals("1"))
                {
                    sIsManage = "1";
                }
                else
                    sIsManage = "0";
            }

            // Matches employees whose ParID is parid, plus the employee whose ID is parid. "j0001"
            // removes this filter.
            string where = " 1=1 ";
            where += string.Format(" and (Employee.ParID = '{0}' or Employee.ID='{1}') ", EscapeSqlValue(parid), EscapeSqlValue(parid));
            if (parid == "j0001")
                where = " 1=1 ";
            DataTable retDt;
            // Restricted mode needs BSMYNY "1", WXSWYG not "1" and no all-employees right. It then
            // returns at most the caller's own Employee row, and only if that row also passes the
            // parid filter.
            if (sIsRight == "1" && sIsManage != "1")
            {
                if (sIsAll == "1")
                {
                    sql = string.Format(@"select 
                    ID,UserCode,FullName,GoodsCode,TaskCode,ParID,TAccount,TEnter,TLeave,WXType,
                    isnull(Fund,0) as Fund,BaseCode,GroupName,Certificate,DlyRadio
                     from Employee where {0} ", where);
                    retDt = DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
                }
                else
                {
                    // The parentheses keep the ParID or ID alternatives from escaping the
                    // Employee.ID test.
                    sql = string.Format(@"select  
                    ID,UserCode,FullName,GoodsCode,TaskCode,ParID,TAccount,TEnter,TLeave,WXType
                    ,isnull(Fund,0) as Fund,BaseCode,GroupName,Certificate,DlyRadio
                    from Employee where ({0}) and Employee.ID='{1}' ", where, EscapeSqlValue(loginid));
                    retDt = DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
                }
            }
            else
            {
                sql = string.Format(@"select 
                    ID,UserCode,FullName,GoodsCode,TaskCode,ParID,TAccount,TEnter,TLeave,WXType,
                    isnull(Fund,0) as Fund,BaseCode,GroupName,Certificate,DlyRadio
                     from Employee where {0} ", where);
                retDt = DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            }
            // Each branch assigns retDt before this return.
            return retDt;
        }

        /// <summary>
        /// Returns Types rows tied to Parid, either as their ParID or as their ID. No parameter or
        /// rights lookups are made, and loginid is unused.
        /// </summary>
        public override DataTable GetDepartmentList(string DBName, string loginid, string Parid)
        {


            // The same escaped Parid fills both {0} placeholders.
            string sql = string.Format(@"select * from Types where TypeName!='' and ParID='{0}' or ID='{0}' ", EscapeSqlValue(Parid));


            return DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// Lists SType rows with the name of their parent type from Types and the name of the
        /// owning employee. The same parameter-and-right pattern as the other list methods limits
        /// them to loginid when required.
        /// </summary>
        public override DataTable GetSTypeList(string DBName, string loginid, string parid)
        {
            string sIsRight = "";
            string sIsAll = "";
            string sIsManage = "";

            string sql = "select * from ETL_Parameter where canshu='BSMYNY' ";
            DataTable dt = DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            if (dt != null && dt.Rows.Count > 0)
            {
                if (dt.Rows[0]["value"].ToString().Equals("1"))
                {
                    sIsRight = "1";
                }
                else
                    sIsRight = "0";
            }

            // The all-sales-types right is read with the same existence test as the other rights.
            sql = string.Format("select 1 from ETL_EmpRight where empid='{0}' and rights='GO-xszt-all'", EscapeSqlValue(loginid));
            dt = DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            if (dt != null && dt.Rows.Count > 0)
            {
                sIsAll = "1";
            }
            else
                sIsAll = "0";

            sql = "select * from ETL_Parameter where canshu='WXSWSJG' ";
            dt = DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            if (dt != null && dt.Rows.Count > 0)
            {
                if (dt.Rows[0]["value"].ToString().Equals("1"))
                {
                    sIsManage = "1";
                }
                else
                    sIsManage = "0";
            }

            // EmpID and ParID are columns of the derived table k built below, so this clause
            // filters after the join rather than on raw SType columns.
            string where = " 1=1 ";
            where += string.Format(" and (EmpID = '{0}' or ParID='{1}') ", EscapeSqlValue(parid), EscapeSqlValue(parid));
            if (parid == "j0001")
                where = " 1=1 ";

            // Restricted mode needs BSMYNY "1", WXSWSJG not "1" and no GO-xszt-all right. In that
            // mode only types whose EmpID equals loginid are returned.
            if (sIsRight == "1" && sIsManage != "1")
            {
                if (sIsAll == "1")
                {
                    // ParName comes from a scalar subquery that returns the TypeName of the Types
                    // row matching SType.ParID, or null when there is none. BelongEmpName falls
                    // back to an empty string when no employee matches.
                    sql = string.Format(@"select * from(select SType.ID, SType.UserCode, SType.TypeName, SType.ParID,
                            (select TypeName from Types where id = SType.ParID) as ParName,SType.EmpID,
                            isnull(Employee.FullName,'') as BelongEmpName from SType 
		                    left join Employee on SType.EmpID = Employee.ID 
                             ) k where {0} ", where);
                }
                else
                {
                    // Parenthesising the where clause keeps the EmpID = loginid condition applied
                    // to every OR alternative.
                    sql = string.Format(@"select * from(select SType.ID, SType.UserCode, SType.TypeName, SType.ParID,
                            (select TypeName from Types where id = SType.ParID) as ParName,SType.EmpID,
                            isnull(Employee.FullName,'') as BelongEmpName from SType 
		                    left join Employee on SType.EmpID = Employee.ID 
                             ) k where ({0}) and EmpID='{1}' ", where, EscapeSqlValue(loginid));
                }
            }
            else
            {
                sql = string.Format(@"select * from(select SType.ID, SType.UserCode, SType.TypeName, SType.ParID,
                            (select TypeName from Types where id = SType.ParID) as ParName,SType.EmpID,
                            isnull(Employee.FullName,'') as BelongEmpName from SType 
		                    left join Employee on SType.EmpID = Employee.ID 
                             ) k where {0} ", where);
            }

            return DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }
    }
}
