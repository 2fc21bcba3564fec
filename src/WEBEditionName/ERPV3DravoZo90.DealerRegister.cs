/*
 * Builds SQL text for dealer registration records in Dealers_RegisterInfo, per-device user
 * lifecycle rows in Dealers_UserLife and a few report tables. Each statement runs through the
 * helper that DBManager.SQLDBManger.getDbHelper returns for the given database name. Most methods
 * share one pattern: an optional virtual-name value becomes either a quoted VirtualName filter or
 * a neutral fragment such as "1=1" or an empty string, and is spliced into the WHERE clause.
 * Queries return the first result table, while updates and deletes turn the helper's integer
 * result into a bool. None of these methods keeps state between calls or needs a call order.
 */
using System;
using System.Data;
using System.Linq;

namespace DBUtility.WEBEditionName
{
    /// <summary>
    /// ERPIITop90数据库操作类
    /// </summary>
    public partial class ERPV3DravoZo90 : BaseWEBEditionName
    {
        /// <summary>
        /// 查询本月客户信息表的查询语句
        /// </summary>
        /// <returns></returns>
        public override DataTable GetDealersData(string VirualName, string DbName)
        {
            // A non-empty virtual name becomes the whole leading predicate; when empty, "1=1"
            // keeps the following "and" clauses valid while matching rows of every virtual name.
            if (!string.IsNullOrEmpty(VirualName))
            {
                VirualName = @"VirtualName='" + EscapeSqlLiteral(VirualName) + @"'";
            }
            else
            {
                VirualName = "1=1";
            }
            // datediff(month, ...)=0 keeps rows created in the current calendar month: a row
            // created on the 31st of one month drops out once getdate() reaches the 1st of the
            // next, because one month boundary lies between them. Ascending CreatTime with top 100
            // returns the 100 earliest such rows.
            string sql = string.Format(@"select top 100 * from Dealers_RegisterInfo where {0} and datediff(month,CreatTime,getdate())=0 and Deleted=0 order by CreatTime", VirualName);

            // Only the first table of the result set is returned; the single select yields just
            // one.
            DataTable dt = DBManager.SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            return dt;
        }


        /// <summary>
        /// 修改客户信息联系人和联系方式
        /// </summary>
        /// <returns></returns>

        public override bool UpdateDealersRegisterInfo(string Cusercode, string Company, string Sheng, string Shi, string RegisterType, string Person, string Tel, string Usercount, string Payfor, string banben, string id, string virtualname, string DbName)
        {

            string VirualName = "";
            // Here the filter starts with "and" because it follows the GUID condition; when empty,
            // the update is matched by GUID alone.
            if (!string.IsNullOrEmpty(virtualname))
            {
                VirualName = @"and VirtualName='" + EscapeSqlLiteral(virtualname) + @"'";
            }
            else
            {
                VirualName = "";
            }

            bool b = false;
            // Every value passes through EscapeSqlLiteral and is quoted as a string literal,
            // Usercount included; the Shi argument fills the City column and banben fills
            // AccountTime.
            string sql = "update Dealers_RegisterInfo set Cusercode='" + EscapeSqlLiteral(Cusercode) + "',Company='" + EscapeSqlLiteral(Company) + "',Sheng='" + EscapeSqlLiteral(Sheng) + "',City='" + EscapeSqlLiteral(Shi) + "',RegisterType='" + EscapeSqlLiteral(RegisterType) + "',Person='" + EscapeSqlLiteral(Person) + "'";
            sql += ",Tel='" + EscapeSqlLiteral(Tel) + "',Usercount='" + EscapeSqlLiteral(Usercount) + "',Payfor='" + EscapeSqlLiteral(Payfor) + "',AccountTime='" + EscapeSqlLiteral(banben) + "'  where GUID='" + EscapeSqlLiteral(id) + "' " + VirualName + "";
            // Any result of zero or more counts as success, so an update that matches no GUID
            // still returns true; only a negative result gives false.
            if (DBManager.SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sql) >= 0)
            {
                b = true;
            }
            else
            {
                b = false;
            }
            return b;
        }

        /// <summary>
        /// 查询提交客户的信息
        /// </summary>
        /// <returns></returns>

        public override DataTable GetDealerstRegisterIstop(string virtualname, string DbName)
        {

            string VirualName = "";
            if (!string.IsNullOrEmpty(virtualname))
            {
                VirualName = @"and VirtualName='" + EscapeSqlLiteral(virtualname) + @"'";
            }
            else
            {
                VirualName = "";
            }
            // Selects rows whose ispass is 0 with no Deleted filter, so deleted rows are included,
            // unlike the count query below.
            string sql = string.Format(@"select * from dbo.Dealers_RegisterInfo where  ispass=0 {0}", VirualName);
            return DBManager.SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
        }

        /// <summary>
        /// 客户注册并启用的用户
        /// </summary>
        /// <returns></returns>
        public override DataTable GetDealersUserLife(string VirualName, string DbName)
        {

            // When empty, "1=1" makes the query return the whole Dealers_UserLife table.
            if (!string.IsNullOrEmpty(VirualName))
            {
                VirualName = @"VirtualName='" + EscapeSqlLiteral(VirualName) + @"'";
            }
            else
            {
                VirualName = "1=1";
            }
            string sql = string.Format(@"select * from  dbo.Dealers_UserLife where {0}", VirualName);
            return DBManager.SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
        }
        /// <summary>
        ///新增客户的总户数
        /// </summary>
        /// <param name="DbName"></param>
        /// <returns></returns>

        public override int GetDealersRegisterUserCount(string VirualName, string DbName)
        {

            // Both branches add Deleted=0, so the count always excludes deleted rows; a virtual
            // name only narrows it further.
            if (!string.IsNullOrEmpty(VirualName))
            {
                VirualName = @" and Deleted=0 and VirtualName='" + EscapeSqlLiteral(VirualName) + @"'";
            }
            else
            {
                VirualName = " and Deleted=0 ";
            }
            int total = 0;
            // Counts approved rows (ispass=1) whose RegisterType is not 11. Example: three
            // approved, undeleted rows with RegisterType 3, 11 and 5 give 2.
            string sql = string.Format("select count(*) from dbo.Dealers_RegisterInfo where RegisterType <>11 {0} and ispass=1", VirualName);
            DataTable dt = DBManager.SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            // count(*) without GROUP BY always returns one row, so Rows[0][0] exists; its value is
            // parsed from its string form.
            total = int.Parse(dt.Rows[0][0].ToString());
            return total;
        }
        /// <summary>
        /// 删除imie码
        /// </summary>
        /// <returns></returns>

        public override bool DelDealersImieInfo(string pcid, string uniqueid, string VirualName, string DbName)
        {
            if (!string.IsNullOrEmpty(VirualName))
            {
                VirualName = @" and VirtualName='" + EscapeSqlLiteral(VirualName) + @"'";
            }
            else
            {
                // Without a virtual name the fragment repeats Deleted=0, already present in the
                // statement, so the delete is scoped only by UniqueId and Cid.
                VirualName = " and Deleted=0 ";
            }
            bool b = false;
            // UniqueId and Cid must both match, and only rows with Deleted=0 are removed.
            string sql = "delete from dbo.GetuiCidToHjInfo where UniqueId='" + EscapeSqlLiteral(uniqueid) + "' and Cid='" + EscapeSqlLiteral(pcid) + "' and Deleted = 0"+ VirualName + "";
            // True only when at least one row is reported; a result of zero gives false.
            b = DBManager.SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sql.ToString()) > 0 ? true : false;
            return b;
        }
        /// <summary>
        /// 商户设备列表即用户注册列表，根据域名删除
        /// </summary>
        /// <param name="DbName"></param>
        /// <returns></returns>
        public override bool DelDealersRegisterUser(string VirualName, string DbName)
        {
            if (!string.IsNullOrEmpty(VirualName))
            {
                VirualName = @" and VirtualName='" + EscapeSqlLiteral(VirualName) + @"'";
            }
            else
            {
                // With no virtual name the fragment is a single space, so the delete removes every
                // Dealers_UserLife row with Deleted=0 across all virtual names.
                VirualName = " ";
            }
            bool b = false;
            string sql = string.Format("delete from dbo.Dealers_UserLife where 1=1 {0} and Deleted=0", VirualName);

            b = DBManager.SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sql) > 0 ? true : false;
            return b;
        }

		/// <summary>
		/// 用户注册管理，条件查询
		/// </summary>
		///<param name="imie">设备码</param>  
		///	<param name="name">用户名</param> 
		///<param name="type">用户类型</param> 
		/// <param name="tel">电话</param> 
		/// <param name="virualname">域名</param>
		/// <param name="DbName">数据库名</param>
		/// <returns></returns>
		public override DataTable GetUserRegisterInfo(string imie, string name, string type, string tel,string order, string virualname, string DbName)
        {

            // Each non-empty search field is trimmed and appended as its own "and" clause, so
            // filters combine. name is a substring match through LIKE with % on both sides; type,
            // tel and imie must match exactly.
            string VirualName = "";
            if (!string.IsNullOrEmpty(name))
            {
                VirualName = VirualName + @"and CompanyName like '%" + EscapeSqlLiteral(name.Trim()) + @"%' ";

            }
            if (!string.IsNullOrEmpty(type))
            {
                VirualName = VirualName + @"and Type='" + EscapeSqlLiteral(type.Trim()) + "' ";
            }

            if (!string.IsNullOrEmpty(tel))
            {
                VirualName = VirualName + @"and Tel='" + EscapeSqlLiteral(tel.Trim()) + "' ";
            }
			if (!string.IsNullOrEmpty(imie))
			{
				VirualName = VirualName + @"and UniqueId='" + EscapeSqlLiteral(imie.Trim()) + "' ";
			}
			// The virtual-name clause is placed before the other filters ({0} then {1}); "and 1=1"
			// adds no restriction when it is absent.
			if (!string.IsNullOrEmpty(virualname))
            {
                virualname = @" and VirtualName='" + EscapeSqlLiteral(virualname) + @"'";
            }
            else
            {
                virualname = " and 1=1 ";
            }

            // distinct drops duplicate rows across the listed columns, and style 120 renders
            // ValidationTime as "yyyy-mm-dd hh:mi:ss" text. TypeName comes from the CASE: Type 1
            // or a UniqueId starting "ug" gives the first label, and Types 2, 8, 10 and 14 each
            // map to one label. Any other Type gives NULL. The first matching WHEN wins, so a Type
            // 2 row whose UniqueId starts "ug" gets the Type 1 label. Newest rows come first.
            string sql = string.Format(@"select distinct Order000,CreatTime,UniqueId,CompanyName,SystemMode,SystemType,Type,CONVERT(VARCHAR(200),ValidationTime,120)as ValidationTime,MachineName,case when Type=1 or substring(UniqueId,1,2)='ug' then 'MyStore1.2'
											 when Type=2 then 'MyStore2.0'
											 when Type=8 then 'MyStore2.0Plus'  
											 when Type=10 then 'MyStore2.5'
											 when Type=14 then 'MyStore3.0' end as TypeName from Dealers_UserLife where 1=1 {0}{1} and Deleted=0 order by CreatTime desc", virualname, VirualName);

            return DBManager.SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];

        }
        /// <summary>
        /// 修改uid上层进销存内码
        /// </summary>
        /// <returns></returns>
        public override bool UpdateDealersUserUpID(string Guid, string upid, string VirualName, string DbName)
        {
            if (!string.IsNullOrEmpty(VirualName))
            {
                VirualName = @" and  VirtualName='" + EscapeSqlLiteral(VirualName) + @"'";
            }
            else
            {
                VirualName = "";
            }
            // Sets UpId to the given value and copies the row's keyId column into UpTime in the
            // same statement. The row is chosen by Guid, optionally narrowed by virtual name.
            string sql = "update Dealers_UserLife set UpId = '" + EscapeSqlLiteral(upid) + "',UpTime=keyId where Guid = '" + EscapeSqlLiteral(Guid) + "' "+ VirualName + "";
            // Runs through ExecuteSql rather than ExcueNoQuery; true only when the result is above
            // zero.
            int intresult = DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(sql);
            return intresult > 0 ? true : false;
        }

        /// <summary>
        /// Copies UpTime into UpId on every row with the given UniqueId and Deleted=0, optionally
        /// narrowed by virtual name; returns true when the result is above zero.
        /// </summary>
        public override bool UpdateDealersOne(string imie,string VirualName, string DbName)
        {
            if (!string.IsNullOrEmpty(VirualName))
            {
                VirualName = @" and  VirtualName='" + EscapeSqlLiteral(VirualName) + @"'";
            }
            else
            {
                VirualName = "";
            }
            string sql = string.Format("update Dealers_UserLife set UpId = UpTime where UniqueId='{0}' and Deleted=0 {1}", EscapeSqlLiteral(imie),VirualName);
            int intresult = DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(sql);
            return intresult > 0 ? true : false;
        }
        /// <summary>
        /// 用户分离或恢复
        /// </summary>
        /// <param name="Guid"></param>
        /// <param name="deleted"></param>
        /// <param name="VirualName"></param>
        /// <param name="DbName"></param>
        /// <returns></returns>
        public override bool DealersLeavingorRestore(string Guid, string deleted, string VirualName, string DbName)
        {
            if (!string.IsNullOrEmpty(VirualName))
            {
                VirualName = @" and  VirtualName='" + EscapeSqlLiteral(VirualName) + @"'";
            }
			else
			{
				VirualName = "";
			}
			// SQL Server evaluates every SET expression against the pre-update row, so UpId
			// receives the old Deleted value before Deleted is overwritten. Example: a row with
			// Deleted 0 updated with deleted "1" ends with UpId 0 and Deleted 1.
			string sql = "update Dealers_UserLife set UpId = Deleted,Deleted='" + EscapeSqlLiteral(deleted) + "' where Guid = '" + EscapeSqlLiteral(Guid) + "' " + VirualName + "";
            int intresult = DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(sql);
            return intresult > 0 ? true : false;
        }


		/// <summary>
		/// 获取数据周报数据 获取客户数据
		/// </summary>
		/// <param name="contion"></param>
		/// <param name="DbName"></param>
		/// <returns></returns>
		public override DataTable GetDataByCus(string contion, string DbName)
        {
			// contion is inserted verbatim after "1=1", so callers pass a fragment beginning with
			// "and", or an empty string to get every row.
			string sql = string.Format("select * from Dealers_RegisterInfo where 1=1 {0}", contion);
            return DBManager.SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
        }
        /// <summary>
        /// 获取数据周报数据 获取员工数据
        /// </summary>
        /// <param name="contion"></param>
        /// <param name="DbName"></param>
        /// <returns></returns>
        public override DataTable GetDataByEmp(string contion, string DbName)
        {
			// Same contract as GetDataByCus, but it reads Users_RegisterInfo.
			string sql = string.Format("select * from Users_RegisterInfo where 1=1 {0}", contion);
            return DBManager.SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
        }
        /// <summary>
        /// 获取数据周报数据 获取使用情况数据
        /// </summary>
        /// <param name="contion"></param>
        /// <param name="DbName"></param>
        /// <returns></returns>
        public override DataTable GetDataByImgType(string contion, string DbName)
        {
            // Only approved rows (IsPass=1) are read; the caller's fragment follows that
            // condition, and results are sorted by Sheng descending.
            string sql = string.Format(@"select * from Dealers_RegisterInfo where IsPass=1 {0} ORDER BY Sheng  DESC", contion);
            return DBManager.SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
        }
        /// <summary>
        /// 获取数据周报数据 获取使用信息
        /// </summary>
        /// <param name="contion"></param>
        /// <param name="DbName"></param>
        /// <returns></returns>
        public override DataTable GetDataByDate(string contion, string DbName)
        {
            // Reads a log table through a three-part name in a fixed database, so that database
            // must be reachable from the connection chosen by DbName.
            string sql = string.Format("select * from DBI90_LOBOX0001.dbo.Web_LogInfo where 1=1 {0}", contion);
            return DBManager.SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
        }
        /// <summary>
        /// 获取数据周报数据 获取图片信息
        /// </summary>
        /// <param name="DbName"></param>
        /// <returns></returns>
        public override DataTable GetImgType(string DbName)
        {
            // Takes no filter and returns every IsPass=0 row, oldest first; string.Format with no
            // arguments returns the text unchanged.
            string sql = string.Format("select * from Dealers_RegisterInfo where IsPass=0 order by CreatTime");
            return DBManager.SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
        }
    }
}
