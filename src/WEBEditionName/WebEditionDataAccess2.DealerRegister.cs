/*
 * Builds SQL text for the dealer register and statistics screens, and runs it through the helper
 * that SQLDBManger.getDbHelper returns for the given database name. Most methods first turn an
 * optional virtual name into a qualified company table name. They then filter that table, or join
 * it with Customer_User_Info, REGISTER_ or Report_Customer. Reads return the first DataTable of
 * the result, and writes judge success from the count the helper returns. None of these methods
 * reads or writes a field, so each call stands alone and they can be called in any order.
 */
using System.Linq;
using System.Web;
using System.Data;
using Model;
using DBUtility;
using DBUtility.DBManager;
using System;

namespace DBUtility.WEBEditionName
{
    //客户数据统计

    public partial class WebEditionDataAccess2 : BaseWEBEditionName
    {
        #region 客数据统计操作
        /// <summary>
        /// 获取客户统计信息
        /// </summary>
        public override DataTable GetDealersData(string VirualName, string DbName)
        {
            if (!(string.IsNullOrEmpty(VirualName)))
            {
                // With VirualName "abc" the table becomes abc.COMPANYTABLENAME, and with null or
                // empty it stays the bare COMPANYTABLENAME. Every method below that takes a
                // virtual name repeats this prefix rule.
                VirualName = string.Concat("", VirualName, ".COMPANYTABLENAME");
            }
            else
            {
                VirualName = "COMPANYTABLENAME";
            }
            //申明变量
            string strSql = string.Concat("select s.uniqueid,s.phyname,s.used,s.guid,c.Cusercode,c.pcid from ", VirualName, " s LEFT OUTER JOIN Customer_User_Info c ON ( s.uniqueid = c.uniqueid )");
            // The left outer join keeps every company row even when Customer_User_Info has no
            // match, and Cusercode and pcid then come back as DBNull.
            DataTable table = SQLDBManger.getDbHelper(DbName).Query(strSql).Tables[0];
            return table;
        }

        /// <summary>
        /// 修改授权信息
        /// </summary>
        public override bool UpdateDealersRegisterInfo(string Cusercode, string Company, string Sheng, string Shi, string RegisterType,
                        string Person, string Tel, string Usercount, string Payfor, string banben, string id,string virtualname, string DbName)
        {
            string Company2 = "";
            //判断虚拟表明是否为空
            if (!(string.IsNullOrEmpty(virtualname)))
            {
                Company2 = string.Concat("", virtualname, ".COMPANYTABLENAME");
            }
            else
            {
                Company2 = "COMPANYTABLENAME";
            }
            bool blresult = false;

            // Each caller value passes through EscapeSqlText before it is wrapped in quotes.
            // lasttime gets the server's current time, and Registerdate gets the current date
            // converted with style 111. Only a row whose uniqueid belongs to a company row with
            // customertype '2', used above zero and deleted 0 is touched.
            string[] data = { "update Customer_User_Info set Cusercode='", EscapeSqlText(Cusercode), "',Company='", EscapeSqlText(Company), "',Sheng='", EscapeSqlText(Sheng), "',Shi='",
                              EscapeSqlText(Shi), "',RegisterType='", EscapeSqlText(RegisterType), "',Person='", EscapeSqlText(Person), "',Tel='", EscapeSqlText(Tel), "',Usercount='", EscapeSqlText(Usercount),
                              "',Payfor='", EscapeSqlText(Payfor), "',banben='", EscapeSqlText(banben), "',lasttime=getdate(),Registerdate= convert(varchar(30),getdate(),111) " 
                            +" where id='", EscapeSqlText(id), "' and uniqueid in (select uniqueid from ", Company2, " where customertype='2' and used>0 and deleted=0)" };

            string strsql = string.Concat(data);
            // Any non-negative count from ExcueNoQuery counts as success, so an update that
            // matches no rows still returns true when the helper reports zero.
            if (SQLDBManger.getDbHelper(DbName).ExcueNoQuery(strsql) >= 0) { blresult = true; } else { blresult = false; }
            return blresult;
        }
        /// <summary>
        /// 获取单个客户授权信息
        /// </summary>
        public override DataTable GetDealerstRegisterIstop(string virtualname, string DbName)
        {

            string Company2 = "";
            //判断虚拟表明是否为空
            if (!(string.IsNullOrEmpty(virtualname)))
            {
                Company2 = string.Concat("", virtualname, ".COMPANYTABLENAME");
            }
            else
            {
                Company2 = "COMPANYTABLENAME";
            }

            // Grouping by every selected column collapses the Report_Customer join to one row per
            // company and customer pair. lastlogin is the earliest matching Report_Customer
            // lasttime, passed through isnull with '' when there is none.
            string strcounttotle = string.Concat("select c.guid,c.uniqueid,s.Cusercode,s.Status,s.Company,s.shi,s.sheng,s.RegisterType,s.Person,s.Tel,s.Payfor,s.Name,s.Registerdate,s.Usercount,s.lasttime,c.phyname,s.lasttimes,isnull(min(r.lasttime),'')lastlogin from ", Company2, " c left join Customer_User_Info s on c.uniqueid=s.uniqueid left join Report_Customer r on r.uniqueid=c.uniqueid where c.used>0 and c.Deleted=0 and s.id=@id group by c.guid,c.uniqueid,s.Cusercode,s.Status,s.Company,s.shi,s.sheng,s.RegisterType,s.Person,s.Tel,s.Payfor,s.Name,s.Registerdate,s.Usercount,s.lasttime,s.lasttimes,c.phyname");
            return SQLDBManger.getDbHelper(DbName).Query(strcounttotle).Tables[0];
        }


        public override DataTable GetDealersUserLife(string VirualName, string DbName)
        {
            if (!(string.IsNullOrEmpty(VirualName)))
            {
                VirualName = string.Concat("", VirualName, ".COMPANYTABLENAME");
            }
            else
            {
                VirualName = "COMPANYTABLENAME";
            }

            // Max over the whole table always yields one row, which holds DBNull when the table is
            // empty.
            string strSql = string.Concat("select Max(lasttime) as lasttime from ", VirualName);
            return SQLDBManger.getDbHelper(DbName).Query(strSql).Tables[0];
        }

        public override int GetDealersRegisterUserCount(string VirualName, string DbName)
        {
            if (!(string.IsNullOrEmpty(VirualName)))
            {
                VirualName = string.Concat("", VirualName, ".COMPANYTABLENAME");
            }
            else
            {
                VirualName = "COMPANYTABLENAME";
            }
            int iCount = 0;
            // count always returns exactly one row, so Rows[0] exists and int.Parse gets a number,
            // which is zero when no active row with customertype '2' matches.
            string strCount = string.Concat("select count(guid) as count from ", VirualName, " where customertype='2' and used>0 and deleted=0");
            DataTable dttCount = SQLDBManger.getDbHelper(DbName).Query(strCount).Tables[0];
            iCount = int.Parse(dttCount.Rows[0][0].ToString());
            return iCount;
        }
        /// <summary>
        /// 删除机器码
        /// </summary>
        public override bool DelDealersImieInfo(string pcid, string uniqueid, string VirualName, string DbName)
        {
            if (!(string.IsNullOrEmpty(VirualName)))
            {
                VirualName = string.Concat("", VirualName, ".COMPANYTABLENAME");
            }
            else
            {
                VirualName = "COMPANYTABLENAME";
            }
            bool ret = false;
            // The exists test looks at the company table as a whole for any row with customertype
            // '2', while the delete itself is keyed only on uniqueid.
            string[] data = { "delete from REGISTER_ where uniqueid = '",EscapeSqlText(uniqueid),"' and exists(select uniqueid from ",VirualName," where customertype='2')" };
            string strSql = string.Concat(data);
            // Returns true only when at least one REGISTER_ row was removed.
            ret = (SQLDBManger.getDbHelper(DbName).ExcueNoQuery(strSql.ToString()) > 0 ? true : false);
            return ret;
        }

        /// <summary>
        /// 删除注册人员信息
        /// </summary>
        public override bool DelDealersRegisterUser(string VirualName, string DbName)
        {
            if (!(string.IsNullOrEmpty(VirualName)))
            {
                VirualName = string.Concat("", VirualName, ".COMPANYTABLENAME");
            }
            else
            {
                VirualName = "COMPANYTABLENAME";
            }
            bool ret = false;
            // This is a soft delete: rows are flagged deleted=1 rather than removed. Every active
            // row with customertype '2' is flagged in one statement, not a single dealer.
            string strSql = string.Concat("update ", VirualName, " set deleted=1 where customertype='2' and used>0 and deleted=0");
            ret = (SQLDBManger.getDbHelper(DbName).ExcueNoQuery(strSql) > 0 ? true : false);
            return ret;
        }
        #endregion
        #region 客户授权操作

        /// <summary>
        /// 获取客户注册信息
        /// </summary>
        public override DataTable GetUserRegisterInfo(string imie, string name, string type, string tel, string order, string virualname, string DbName)
        {
            // Collects optional filters as fragments that each end in "and", so the fixed
            // conditions appended later close the expression. For example, name "Li" and tel "
            // 138" give " s.Name like '%Li%' and s.Tel like '%138%' and". With no filters, the
            // where clause starts straight at c.Deleted=0.
            string strSql = "";
            //姓名不为空
            if (!string.IsNullOrEmpty(name))
            {
                strSql = string.Concat(strSql, " s.Name like '%", EscapeSqlText(name.Trim()), "%' and");
            }
            //使用类型不为空
            if (!string.IsNullOrEmpty(type))
            {
                strSql = string.Concat(strSql, " s.RegisterType like '%", EscapeSqlText(type.Trim()), "%' and");
            }
            //联系电话不为空
            if (!string.IsNullOrEmpty(tel))
            {
                strSql = string.Concat(strSql," s.Tel like '%", EscapeSqlText(tel.Trim()), "%' and");
            }
            //机器码不为空
            if (!string.IsNullOrEmpty(imie))
            {
                strSql = string.Concat(strSql, " s.PCID like '%", EscapeSqlText(imie.Trim()), "%' and");
            }
            //判断虚拟表明是否为空
            if (!string.IsNullOrEmpty(virualname))
            {
                // Here the table text also carries the Customer_User_Info join and the opening
                // where, so the filter fragments can follow it directly.
                virualname = string.Concat("", virualname, ".COMPANYTABLENAME c left join Customer_User_Info s on s.uniqueid=c.uniqueid where ");
            }
            else
            {
                virualname = "COMPANYTABLENAME c left join Customer_User_Info s on s.uniqueid=c.uniqueid where ";
            }

            // Lists only undeleted top-level companies (parentguid=0) whose customertype is '2',
            // empty or null.
            string temp = string.Concat("select c.deleted,c.guid,c.used,c.phyname,c.uniqueid,s.Cusercode,s.Status,s.Company,s.shi,s.sheng,s.RegisterType,s.Person,s.Tel,s.Payfor,s.Name,s.Registerdate,s.Usercount,s.banben,s.Quyuhuizong,s.pcid,s.lasttime,s.id from ", virualname, strSql, " c.Deleted=0 and parentguid=0 and ( c.customertype = '2' or c.customertype = '' or c.customertype is null ) ");
            return SQLDBManger.getDbHelper(DbName).Query(temp).Tables[0];
        }

        /// <summary>
        /// 修改客户的上级客户
        /// </summary>
        public override bool UpdateDealersUserUpID(string Guid, string upid, string VirualName, string DbName)
        {

            //判断虚拟表明是否为空
            if (!(string.IsNullOrEmpty(VirualName)))
            {
                VirualName = string.Concat("", VirualName, ".COMPANYTABLENAME");
            }
            else
            {
                VirualName = "COMPANYTABLENAME";
            }
            //连接数据源
            string[] data = { "update ", VirualName, " set parentguid = '", EscapeSqlText(upid), "' where deleted=0 and guid='", EscapeSqlText(Guid) ,"' and  customertype='2' and used<2" };
            string strSql = string.Concat(data);
            // Only an undeleted row with customertype '2' and used below 2 gets the new parent.
            // The method returns true when at least one row changed.
            int iResult = SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql);
            return (iResult > 0 ? true : false);
        }
        /// <summary>
        /// 修改设备的数量变为1台
        /// </summary>
        public override bool UpdateDealersOne(string imie, string VirualName, string DbName)
        {

            //判断虚拟表明是否为空
            if (!(string.IsNullOrEmpty(VirualName)))
            {
                VirualName = string.Concat("", VirualName, ".COMPANYTABLENAME");
            }
            else
            {
                VirualName = "COMPANYTABLENAME";
            }
            // Sets used to 1 for the given uniqueid and skips deleted rows and rows whose used is
            // already 2 or more.
            string strSql = string.Concat("update ", VirualName, " set used=1 where uniqueid='", EscapeSqlText(imie),"' and deleted=0 and  customertype='2' and used<2");
            int result = SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql);
            return (result > 0 ? true : false);
        }
        /// <summary>
        /// 删除或恢复客户信息
        /// </summary>
        public override bool DealersLeavingorRestore(string Guid, string deleted, string VirualName, string DbName)
        {
            //判断虚拟表明是否为空
            if (!(string.IsNullOrEmpty(VirualName)))
            {
                VirualName = string.Concat("", VirualName, ".COMPANYTABLENAME");
            }
            else
            {
                VirualName = "COMPANYTABLENAME";
            }
            //连接数据源
            string[] data = { "update ", VirualName, " set deleted='", EscapeSqlText(deleted), "' where guid='", EscapeSqlText(Guid), "' and customertype='2' and used<2" };
            string strSql = string.Concat(data);
            // The deleted value comes from the caller, so the same statement either flags or
            // restores the row. Unlike the other updates here, the row's current deleted state is
            // not part of the filter.
            int iResult = SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql);
            return (iResult > 0 ? true : false);
        }

        public override DataTable GetDataByCus(string contion, string DbName)
        {
            // contion is appended as given after the fixed filter, so it must continue the where
            // clause, for example "and Name='x'" or "order by id". An empty contion returns every
            // row with uesflag 0.
            string strSql = string.Concat("select * from Customer_User_Info where uesflag = 0 ", contion); //条件语句
            return SQLDBManger.getDbHelper(DbName).Query(strSql).Tables[0];
        }
        public override DataTable GetDataByEmp(string contion, string DbName)
        {
            // Same pattern as GetDataByCus, with deleted = 0 on Employe_Info as the fixed filter.
            string strSql = string.Concat("select * from Employe_Info where deleted = 0 ", contion); //条件语句
            return SQLDBManger.getDbHelper(DbName).Query(strSql).Tables[0];
        }
        public override DataTable GetDataByImgType(string contion, string DbName)
        {
            string strSql = string.Concat("select * from Photo_Type where deleted = 0 ", contion); //条件语句
            return SQLDBManger.getDbHelper(DbName).Query(strSql).Tables[0];
        }
        public override DataTable GetDataByDate(string contion, string DbName)
        {
            // Same pattern again, with deleted = 0 on Photo_Info as the fixed filter, so the date
            // condition has to arrive through contion.
            string strSql = string.Concat("select * from Photo_Info where deleted = 0 ", contion); //条件语句
            return SQLDBManger.getDbHelper(DbName).Query(strSql).Tables[0];
        }
        public override DataTable GetImgType(string DbName)
        {
            // Returns every Photo_Type row, deleted ones included, ordered by Sort.
            // GetDataByImgType is the variant that filters on deleted = 0.
            string strSql = "select * from  Photo_Type order by Sort";
            return SQLDBManger.getDbHelper(DbName).Query(strSql).Tables[0];
        }
        #endregion
    }
}
