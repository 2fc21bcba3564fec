/*
 * Reads and updates dealer records by building SQL text and running it through the helper that
 * SQLDBManger.getDbHelper returns for the named database. Queries return the first result table,
 * and updates and deletes return a bool based on the affected-row count. Most methods take a
 * virtual name and turn it into a table prefix "[v<name>].", using "[v3754]." when it is null or
 * empty. Nearly every statement keeps only codes matching Cusercode like 'A%'. The methods share
 * no state, so each call stands alone and they can be called in any order.
 */
using System;
using System.Linq;

using System.Data;
using DBUtility.DBManager;
namespace DBUtility.WEBEditionName
{
    public partial class SyraNixV81 : BaseWEBEditionName
    {
        //获得经销商数据
        public override DataTable GetDealersData(string VirualName, string DbName)
        {

            // The prefix is put before a table name, so a virtual name of "12" yields
            // "[v12].userinfo", and a null or empty name yields "[v3754].userinfo".
            if (!string.IsNullOrEmpty(VirualName))
            {
                VirualName = string.Concat("[v", VirualName, "].");
            }
            else
            {
                VirualName = "[v3754].";
            }
            // Only codes beginning with A are returned, with the highest userid first.
            string Sql = string.Concat("Select Cusercode,Cfirm,Cregion,Ccity,Usercount,Ccheckcode,Person,Deleted,Payfor,Registertype from ", VirualName, "userinfo Where  Cusercode like 'A%' Order by userid  desc");

            // Only the first table of the returned DataSet is used, because the statement produces
            // a single result set.
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(Sql).Tables[0];
            return dt;
        }

        //修改经销商备案信息
        public override bool UpdateDealersRegisterInfo(string Cusercode, string Company, string Sheng, string Shi, string RegisterType, string Person, string Tel, string Usercount, string Payfor, string banben, string id, string virtualname, string DbName)
        {
            string strWhere = "";
            if (!string.IsNullOrEmpty(virtualname))
            {
                strWhere = string.Concat("[v", virtualname, "].");
            }
            else
            {
                strWhere = "[v3754].";
            }
            bool flag = false;

            string[] strarray = new string[25];
            strarray[0] = "Update ";
            strarray[1] = Cusercode;
            strarray[2] = " ";
            strarray[3] = Company;
            strarray[4] = " ";

            strarray[5] = Sheng;
            strarray[6] = " ";
            strarray[7] = Shi;
            strarray[8] = " ";
            strarray[9] = RegisterType;
            strarray[10] = " ";
            strarray[11] = Person;
            strarray[12] = " ";
            strarray[13] = Tel;
            strarray[14] = " ";
            strarray[15] = Usercount;
            strarray[16] = " ";
            strarray[17] = Payfor;
            strarray[18] = " ";
            strarray[19] = banben;
            strarray[20] = " ";
            strarray[21] = id;
            strarray[22] = " Where Userid=";
            strarray[23] = strWhere;
            strarray[24] = "userinfo.[userid]";
            string sql = string.Concat(strarray);

            // Only a negative result gives false, so a statement that matches no row (result 0)
            // still reports success.
            if (SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sql) < 0)
                flag = false;
            else
                flag = true;
            return flag;
        }
        //获得经销商备案信息
        public override DataTable GetDealerstRegisterIstop(string virtualname, string DbName)
        {
            string strWhere = "";
            if (!string.IsNullOrEmpty(virtualname))
            {
                strWhere = string.Concat("[v", virtualname, "].");
            }
            else
            {
                strWhere = "[v3754].";
            }
            // Only userinfo carries the prefix; user_Register, Dic and userregions are named bare.
            // The join "on 1=1" pairs every row with every userregions row, so Count(*) counts the
            // joined rows in each group. The Dic join is limited to DicNo=1170, and rows whose
            // Cstation is '待停售' are left out.
            string Sql = string.Concat("Select Userid,CompanyName,Cfirm,Cregion,Ccity,RegisterType,Person,Ctel,Usercount,Payfor,Count(*) from ", strWhere, "userinfo,(user_Register left join Dic on user_Register.UserType=Dic.DicPrimary and DicNo=1170 left join userregions on 1=1 )Where DeleteD=0 and Istop=1 and Cstation<>'待停售' and  cusercode like 'A%' group by Userid,CompanyName,Cfirm,Cregion,Ccity,RegisterType,Person,Ctel,Usercount,Payfor");
            return SQLDBManger.getDbHelper(DbName).Query(Sql).Tables[0];
        }
        //更具经销商获取用户信息
        public override DataTable GetDealersUserLife(string VirualName, string DbName)
        {
            if (!string.IsNullOrEmpty(VirualName))
            {
                VirualName = string.Concat("[v", VirualName, "].");
            }
            else
            {
                VirualName = "[v3754].";
            }
            // All three tables carry the prefix here. The column returned as Cusercode is not the
            // raw code but the firm joined to the department name with a hyphen.
            string Sql = string.Concat("Select Userid,Cusername,Ctel,Cstation,Imie,lastdate,(userinfo.cfirm+'-'+department.cname) as Cusercode from ", VirualName, "user_register,", VirualName, "userinfo,", VirualName, "department Where user_register.cusercode=userinfo.cusercode and user_register.department=department.id and user_register.cusercode like 'A%' and user_register.Deleted=0  Order by lastdate  desc");
            return SQLDBManger.getDbHelper(DbName).Query(Sql).Tables[0];
        }
        //返回经销商用户数
        public override int GetDealersRegisterUserCount(string VirualName, string DbName)
        {
            if (!string.IsNullOrEmpty(VirualName))
            {
                VirualName = string.Concat("[v", VirualName, "].");
            }
            else
            {
                VirualName = "[v3754].";
            }

            int UserCount = 0;
            // Rows whose Cstation is '离职' are not counted, and neither are deleted rows.
            string Sql = string.Concat("Select Count(*) as Count from ", VirualName, "user_register where user_register.cusercode like 'A%' and user_register.Deleted=0 and user_register.Cstation<>'离职'");
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(Sql).Tables[0];
            // Count(*) with no grouping always returns exactly one row, so row 0, column 0 holds
            // the total, which is parsed from its text.
            UserCount = int.Parse(dt.Rows[0][0].ToString());
            return UserCount;
        }
        //删除经销商绑定的串号
        public override bool DelDealersImieInfo(string pcid, string uniqueid, string VirualName, string DbName)
        {
            if (!string.IsNullOrEmpty(VirualName))
            {
                VirualName = string.Concat("[v", VirualName, "].");
            }
            else
            {
                VirualName = "[v3754].";
            }
            bool flag = false;
            // uniqueid goes through EscapeSql and is matched against PcId. The prefix is used only
            // in the ImeiCode.Deleted=0 column reference.
            string[] strarray = new string[] { "Delete from ImeiCode  Where PcId='", EscapeSql(uniqueid), "' and ", VirualName, "ImeiCode.Deleted=0" };
            string strSql = string.Concat(strarray);
            // True only when at least one row was deleted.
            flag = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(strSql.ToString()) > 0 ? true : false;
            return flag;
        }
        //删除经销商用户
        public override bool DelDealersRegisterUser(string VirualName, string DbName)
        {
            if (!string.IsNullOrEmpty(VirualName))
            {
                VirualName = string.Concat("[v", VirualName, "].");
            }
            else
            {
                VirualName = "[v3754].";
            }
            bool flag = false;
            string strSql = string.Concat("Delete user_register from user_register,userinfo where userinfo.cusercode=user_register.cusercode and ", VirualName, "userinfo.[userid]=");
            // As with the other deletes, true only when the helper reports more than zero affected
            // rows.
            flag = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(strSql) > 0 ? true : false;
            return flag;
        }
        //获取经销商用户信息
        public override DataTable GetUserRegisterInfo(string imie, string name, string type, string tel, string order, string virualname, string DbName)
        {
            // Each non-empty filter adds " and <column> like '%value%'" after trimming and
            // doubling single quotes. For example, name "O'Neil " becomes "%O''Neil%". The filter
            // columns always use the fixed [v3754] prefix, whatever virualname is.
            string appendSql = "";
            if (!string.IsNullOrEmpty(name))
                appendSql = string.Concat(appendSql, " and [v3754].user_register.Cusername like '%", name.Trim().Replace("'", "''"), "%'");

            if (!string.IsNullOrEmpty(type))
                appendSql = string.Concat(appendSql, " and [v3754].user_register.Isstation like '%", type.Trim().Replace("'", "''"), "%'");

            if (!string.IsNullOrEmpty(tel))
                appendSql = string.Concat(appendSql, " and [v3754].user_register.Ctel like '%", tel.Trim().Replace("'", "''"), "%'");

            if (!string.IsNullOrEmpty(imie))
                appendSql = string.Concat(appendSql, " and [v3754].user_register.imie like '%", imie.Trim().Replace("'", "''"), "%'");

            if (!string.IsNullOrEmpty(virualname))
            {
                virualname = string.Concat("[v", virualname, "].");
            }
            else
            {
                virualname = "[v3754].";
            }
            // Ctel is selected twice, once under the alias ULXdz. District joins region and city
            // with a space. The left join keeps registrations that have no matching userinfo row,
            // and the built filters are appended last.
            string Sql = string.Concat("select Userid,Cusername,user_Register.Ctel ULXdz,user_Register.Ctel,Isstation,lastdate,(Cfirm+'-'+user_Register.Cusercode) Cusercode ,(Cregion+' '+Ccity) District   from ", virualname, "user_Register left join userinfo on userinfo.Cusercode= user_Register.Cusercode Where user_Register.Deleted=0 and  user_register.cusercode like 'A%' ", appendSql);
            return SQLDBManger.getDbHelper(DbName).Query(Sql).Tables[0];
        }
        //更改用户信息 是否入库
        public override bool UpdateDealersUserUpID(string Guid, string upid, string VirualName, string DbName)
        {
            if (!string.IsNullOrEmpty(VirualName))
            {
                VirualName = string.Concat("[v", VirualName, "].");
            }
            else
            {
                VirualName = "[v3754].";
            }
            string[] strarray = new string[6];
            // upid is written as quoted text into IsPC. Only rows that are not deleted, have this
            // Guid and have an A code are changed.
            strarray[0] = string.Concat("Update ", VirualName, "user_register set IsPC='");
            strarray[1] = EscapeSql(upid);
            strarray[2] = "' where Deleted=0 and Guid='";
            strarray[3] = EscapeSql(Guid);
            strarray[4] = "' and Cusercode like 'A%'";
            strarray[5] = "";
            string cmdText = string.Concat(strarray);
            // The result is true when the helper reports more than zero rows changed.
            int Count = SQLDBManger.getDbHelper(DbName).ExecuteSql(cmdText);
            return Count > 0 ? true : false;

        }
        //修改单一用户串号绑定信息
        public override bool UpdateDealersOne(string imie, string VirualName, string DbName)
        {
            if (!string.IsNullOrEmpty(VirualName))
            {
                VirualName = string.Concat("[v", VirualName, "].");
            }
            else
            {
                VirualName = "[v3754].";
            }
            // Sets IsPC=1 on every undeleted A-code registration with this Imie, so several rows
            // can change in one call.
            string cmdText = string.Concat("update ", VirualName, "user_register set IsPC=1 where Imie='", EscapeSql(imie), "' and user_register.Deleted=0 and Cusercode like 'A%' ");
            int Count = SQLDBManger.getDbHelper(DbName).ExecuteSql(cmdText);
            return Count > 0 ? true : false;

        }
        //用户设置离职/恢复
        public override bool DealersLeavingorRestore(string Guid, string deleted, string VirualName, string DbName)
        {
            if (!string.IsNullOrEmpty(VirualName))
            {
                VirualName = string.Concat("[v", VirualName, "].");
            }
            else
            {
                VirualName = "[v3754].";
            }
            string[] strarray = new string[6];
            // The value passed as deleted is written to Cstation, not to the Deleted column. A
            // value of '离职' makes that user drop out of GetDealersRegisterUserCount.
            strarray[0] = string.Concat("Update ", VirualName, "user_register set Cstation='");
            strarray[1] = EscapeSql(deleted);
            strarray[2] = "' where Deleted=0 and Guid='";
            strarray[3] = EscapeSql(Guid);
            strarray[4] = "' and Cusercode like 'A%'";
            strarray[5] = "";
            string cmdText = string.Concat(strarray);
            int Count = SQLDBManger.getDbHelper(DbName).ExecuteSql(cmdText);
            return Count > 0 ? true : false;

        }
        //条件查询经销商备案信息
        public override DataTable GetDataByCus(string contion, string DbName)
        {
            // Every table uses the fixed [v3754] prefix, and there is no virtual name parameter.
            // contion is added straight after the fixed conditions, so it must begin with a
            // connective such as " and " or a clause such as group by. Unlike
            // GetDealerstRegisterIstop, this method adds no group by of its own.
            string strSql = string.Concat("Select Userid,CompanyName,Cfirm,Cregion,Ccity,RegisterType,Person,Ctel,Usercount,Payfor,Count(*) from [v3754].[userinfo],([v3754].user_Register left join [v3754].Dic on user_Register.UserType=[v3754].Dic.DicPrimary and DicNo=1170 left join [v3754].userregions on 1=1 )Where DeleteD=0 and Istop=1 and Cstation<>'待停售' and  cusercode like 'A%' ", contion);
            return SQLDBManger.getDbHelper(DbName).Query(strSql).Tables[0];
        }
        //条件查询用户信息
        public override DataTable GetDataByEmp(string contion, string DbName)
        {
            // Uses the same filters as GetDealersUserLife, but with the fixed prefix and no
            // ordering. Any extra filter or order by comes from contion.
            string Sql = string.Concat("Select Userid,Cusername,Ctel,Cstation,Imie,lastdate,(userinfo.cfirm+'-'+department.cname) as Cusercode from [v3754].[user_register],[v3754].[userinfo],[v3754].[department] Where user_register.cusercode=userinfo.cusercode and user_register.department=department.id and user_register.cusercode like 'A%' and user_register.Deleted=0 ", contion);
            return SQLDBManger.getDbHelper(DbName).Query(Sql).Tables[0];
        }
        /// <summary>
        /// Counts the user_imei_pic rows whose DlUserId matches subquery v1, which holds undeleted,
        /// Istop=0 A-code registrations that have an undeleted userinfo row and whose Cstation is
        /// not '待停售'. The one-row result calls that count ImageType.
        /// </summary>
        public override DataTable GetDataByImgType(string contion, string DbName)
        {
            string strSql = string.Concat("Select Count(*) as ImageType from [v3754].user_imei_pic,(select user_Register.UserID as UserId,user_register.Cusername,user_Register.Istop,userinfo.Cusercode,userinfo.Cfirm,userinfo.Cregion,userinfo.Ccity,userinfo.CompanyName from [v3754].userinfo,[v3754].user_Register where user_Register.Cusercode=userinfo.Cusercode and user_Register.Cusercode like 'A%' and user_Register.Deleted=0 and userinfo.Deleted=0 and Istop=0 and Cstation<>'待停售')  as v1  where user_imei_pic.DlUserId=v1.UserId ", contion);
            return SQLDBManger.getDbHelper(DbName).Query(strSql).Tables[0];
        }
        /// <summary>
        /// Uses the same v1 subquery, but selects ImageType next to Count(*) as Num. Any grouping,
        /// for example group by ImageType to get a count per type, must come from contion.
        /// </summary>
        public override DataTable GetDataByDate(string contion, string DbName)
        {
            string strSql = string.Concat("Select ImageType,Count(*) as Num from [v3754].user_imei_pic,(select user_Register.UserID as UserId,user_register.Cusername,user_Register.Istop,userinfo.Cusercode,userinfo.Cfirm,userinfo.Cregion,userinfo.Ccity,userinfo.CompanyName from [v3754].userinfo,[v3754].user_Register where user_Register.Cusercode=userinfo.Cusercode and user_Register.Cusercode like 'A%' and user_Register.Deleted=0 and userinfo.Deleted=0 and Istop=0 and Cstation<>'待停售') as v1 where user_imei_pic.DlUserId=v1.UserId ", contion);
            return SQLDBManger.getDbHelper(DbName).Query(strSql).Tables[0];
        }
        /// <summary>
        /// Returns every row of the [v3754].ImageType table, without filtering.
        /// </summary>
        public override DataTable GetImgType(string DbName)
        {
            string Sql = "SELECT * from [v3754].ImageType";
            return SQLDBManger.getDbHelper(DbName).Query(Sql).Tables[0];
        }
    }
}
