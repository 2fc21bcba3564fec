/*
 * Reads and changes photo, user, registration and authorization records in the database chosen by
 * each call's DbName. Each method builds either a SQL statement or an exec string for a stored
 * procedure, passing caller values through EscapeSqlValue. It runs that text through the helper
 * returned by SQLDBManger.getDbHelper. It then returns the first result table, a string or bool
 * flag derived from the rows, or a success flag derived from the affected-row count. Every method
 * that takes a virtual name first turns it into a filter fragment: an equality test on VirualName
 * when one is given, or a null-or-empty test on VirualName otherwise. The methods keep no state of
 * their own and need no call order.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using DBUtility.DBManager;
using System.Web;
using System.Web.Security;

namespace DBUtility.WEBEditionName
{
     public partial class ERPA8Lorlania : BaseWEBEditionName
    {

        #region PC照片清理

        /// <summary>
        /// PC照片清理工具
        /// </summary>
        public override DataTable GetPhotosById(string BillId, string typename, string DBName)
        {
            // selwhere stays empty when typename is null or empty, so the query then returns every
            // photo row of the bill whatever its type.
            string selwhere = string.Empty;
            if (!string.IsNullOrEmpty(typename))
            {
                // The leading " and " lets the fragment follow the BillId condition directly; for
                // example, typename "A" yields " and typename='A'" after escaping.
                selwhere = " and typename=" + "'" + EscapeSqlValue(typename) + "'";
            }
            // With BillId "B1" and no typename, this becomes "... where BillId='B1'"; the selected
            // columns include the stored PhotoDBase64String value.
            string sql = string.Format("select DocEntry,BillId,StockId,TypeName,PhotoName,PhotoType,PhotoPath,PhotoDBase64String   from  Galtebex_Photo  where  BillId='{0}'{1}", EscapeSqlValue(BillId), selwhere);
            // The first table is returned as is, so a bill with no photos gives an empty table
            // rather than null.
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            return dt;
        }
        #endregion

        #region 获取当前用户信息
        public override DataTable GetRALMEVELUserRegisterInfo(string DbName)
        {
            // isnull(flag,'N')='N' keeps users whose flag is null or 'N'; the columns are aliased
            // to timing* names, which are the names callers must read.
            string sqlcom = "select usercode As timingusercode,username As timingusername,mobil As timingphone FROM USERS where isnull(flag,'N')='N'";
            DataTable dtcbll = SQLDBManger.getDbHelper(DbName).Query(sqlcom).Tables[0];
            return dtcbll;
        }
        #endregion

        #region 安全设置管理员注册获取注册信息

        /// <summary>
        /// 安全设置管理员注册获取注册信息
        /// </summary>
        public override System.Data.DataTable GetRegisteList(string VirualName, string DbName)
        {
            // The parameter is reused to hold the filter fragment built from it.
            if (!string.IsNullOrEmpty(VirualName))
            {
                VirualName = " and VirualName = '" + EscapeSqlValue(VirualName) + "'";
            }
            else
            {
                VirualName = " AND ISNULL(VirualName,'')=''";
            }
           // The whole fragment, including its own quotes, goes through EscapeSqlValue and is sent
           // as the string value of @VirualVirualName, so the procedure receives filter text
           // rather than a bare name.
           string sqlcmd = string.Format("exec pwb_Get_Register_list @VirualVirualName='{0}'", EscapeSqlValue(VirualName));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sqlcmd).Tables[0];
        }

        #endregion

        #region 判断是否已经注册
        /// <summary>
        /// 判断是否已经注册
        /// </summary>
        public override string GetIfRegister(string DbName)
        {
            string num = "";
            string flag = "";
            string autonumbersql = "SELECT AddFunctionOnOff FROM GaltebexSet";
            // sqltoname reads column 0 of the setting; flag stays "" unless this value is exactly
            // "1".
            num = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sqltoname(autonumbersql, 0);
            if (num == "1")
            {
                string sql = "select SN from GaltebexSet";
                System.Data.DataTable tempdt = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
                // If GaltebexSet has no rows, flag stays "", so callers can see three results:
                // "1", "0" or "".
                if (tempdt.Rows.Count > 0)
                {
                    // Only the first row's SN is checked; a value made only of spaces counts as
                    // blank and gives "0".
                    if (tempdt.Rows[0][0].ToString().Trim() != "")
                    {
                        flag = "1";
                    }
                    else
                    {
                        flag = "0";
                    }
                }
            }
            return flag;
        }
        #endregion

        #region 判断授权码登录验证
        /// <summary>
        /// 判断授权码登录验证
        /// </summary>
        public override string GetTijiao(string DbName)
        {
            string flag = "";
            // Only the first License row matters; it maps "0" to "0" and "1" to "1", and any other
            // value or an empty table gives "".
            string sqlcmd1 = "select License from dbo.Timing_Register";
            if (DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sqlcmd1).Tables[0].Rows.Count > 0)
            {
                // Each comparison branch runs the query again, so one call can execute the select
                // up to three times.
                if (DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sqlcmd1).Tables[0].Rows[0][0].ToString().Equals("0"))
                {
                    flag = "0";
                }
                else if (DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sqlcmd1).Tables[0].Rows[0][0].ToString().Equals("1"))
                {
                    flag = "1";
                }
                else
                {
                    flag = "";
                }
            }
            return flag;
        }
        #endregion

        #region 判断是否注册
        /// <summary>
        /// 判断授权信息
        /// </summary>
        public override bool GetRegister(string DbName)
        {
            bool flag = false;
            string sqlcmd = "select * from Authorize";
            System.Data.DataTable dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sqlcmd).Tables[0];
            // True when Authorize holds any row at all; no virtual name or column is checked.
            flag = dt.Rows.Count > 0 ? true : false;
            return flag;
        }
        #endregion

        #region 安全设置管理员注册授权获取已授权信息
        /// <summary>
        /// 安全设置管理员注册授权获取已授权信息
        /// </summary>
        public override DataTable GetAllRegisterInfo(string virtualname, string DbName)
        {
            string virtualnameStr = "";
            if (!string.IsNullOrEmpty(virtualname))
            {
                // Same fragment rule as the other virtual-name methods; with no name, the
                // procedure gets the null-or-empty test instead.
                virtualnameStr = " and VirualName = '" + EscapeSqlValue(virtualname) + "'";
            }
            else
            {
                virtualnameStr = " AND ISNULL(VirualName,'')=''";
            }
            // The escaped fragment is sent as the string value of @Virualvirualname.
            string getsql = string.Format("exec pwb_Get_AllRegisterInfo @Virualvirualname='{0}'", EscapeSqlValue(virtualnameStr));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(getsql).Tables[0];
        }
        #endregion

        #region 安全设置管理员注册 修改机器注册授权数据
        /// <summary>
        /// 安全设置管理员注册 修改机器注册授权数据
        /// </summary>
        public override bool UpdateGetRegisterID(
            string Cusercode, string Company, string Sheng, string Shi, string RegisterType, string Person, string Tel,
            string Usercount, string Payfor, string banben, string id, string virtualname, string DbName)
        {
            string virtualnameStr = "";
            if (!string.IsNullOrEmpty(virtualname))
            {
                virtualnameStr = " and VirualName = '" + EscapeSqlValue(virtualname) + "'";
            }
            else
            {
                virtualnameStr = " AND ISNULL(VirualName,'')='' ";
            }
            bool flag = false;
            // Values map to @param1–@param11 by position, so their order must match the procedure;
            // @param12 is always an empty string and @param13 carries the escaped fragment.
            string updatecmd = "exec pwb_Update_RegisterID"
                                                   + " @param1 = '" + EscapeSqlValue(Cusercode) + "',"
                                                   + " @param2 = '" + EscapeSqlValue(Company) + "',"
                                                   + " @param3 = '" + EscapeSqlValue(Sheng) + "',"
                                                   + " @param4 = '" + EscapeSqlValue(Shi) + "',"
                                                   + " @param5 = '" + EscapeSqlValue(RegisterType) + "',"
                                                   + " @param6 = '" + EscapeSqlValue(Person) + "',"
                                                   + " @param7 = '" + EscapeSqlValue(Tel) + "',"
                                                   + " @param8 = '" + EscapeSqlValue(Usercount) + "',"
                                                   + " @param9 = '" + EscapeSqlValue(Payfor) + "',"
                                                   + " @param10 = '" + EscapeSqlValue(banben) + "',"
                                                   + " @param11 = '" + EscapeSqlValue(id) + "',"
                                                   + " @param12 = '',"
                                                   + " @param13 = '" + EscapeSqlValue(virtualnameStr) + "'";
            int TimingResult = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExcueNoQuery(updatecmd);
            // Only a negative count gives false, so a run that affects zero rows still returns
            // true.
            flag = TimingResult < 0 ? false : true;
            return flag;
        }
        #endregion

        #region 安全设置管理员注册注册授权保存注册信息
        /// <summary>
        /// 安全设置管理员注册 保存注册授权数据
        /// </summary>
        public override bool SaveRegSoftware(string Cusercode,
            string Company, string Sheng, string Shi, string RegisterType, string Person, string Tel,
            string Usercount, string Payfor, string banben, string id, string virtualname, string DbName)
        {
            string virtualnameStr = "";
            if (!string.IsNullOrEmpty(virtualname))
            {
                virtualnameStr = " and VirualName = '" + EscapeSqlValue(virtualname) + "'";
            }
            else
            {
                virtualnameStr = " AND ISNULL(VirualName,'')=''";
            }
            // Unlike the update procedure, @param12 and @param13 are both sent empty, and the
            // fragment goes in the named @virtualname argument.
            string insertcmd = "exec pwb_Save_Register"
                                                      + " @param1 = '" + EscapeSqlValue(Cusercode) + "',"
                                                      + " @param2 = '" + EscapeSqlValue(Company) + "',"
                                                      + " @param3 = '" + EscapeSqlValue(Sheng) + "',"
                                                      + " @param4 = '" + EscapeSqlValue(Shi) + "',"
                                                      + " @param5 = '" + EscapeSqlValue(RegisterType) + "',"
                                                      + " @param6 ='" + EscapeSqlValue(Person) + "',"
                                                      + " @param7 = '" + EscapeSqlValue(Tel) + "',"
                                                      + " @param8 = '" + EscapeSqlValue(Usercount) + "',"
                                                      + " @param9 = '" + EscapeSqlValue(Payfor) + "',"
                                                      + " @param10 = '" + EscapeSqlValue(banben) + "',"
                                                      + " @param11 = '" + EscapeSqlValue(id) + "',"
                                                      + " @param12 = '',"
                                                      + " @param13 = '',"
                                                      + " @virtualname= '" + EscapeSqlValue(virtualnameStr) + "'";
            bool flag = false;
            int TimingResult = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExcueNoQuery(insertcmd);
            // A negative result gives false; zero or more gives true.
            flag = TimingResult < 0 ? false : true;
            return flag;
        }
        #endregion

        #region 安全设置管理员设置 获取机器码-已经注册的机器列表
        /// <summary>
        /// 安全设置管理员设置 获取机器码 获取机器码-已经注册的机器列表 
        /// </summary>
        public override DataTable GetRegisterIDIstop(string virtualname, string DbName)
        {
            string virtualnameStr = "";
            if (!string.IsNullOrEmpty(virtualname))
            {
                virtualnameStr = " and VirualName = '" + EscapeSqlValue(virtualname) + "'";
            }
            else
            {
                virtualnameStr = " AND ISNULL(VirualName,'')=''";
            }
            // The virtual-name fragment is passed as text to pwb_Get_Register_data, and the
            // procedure's first result table is returned.
            string getsql = string.Format("exec pwb_Get_Register_data @Virualvirualname='{0}'", EscapeSqlValue(virtualnameStr));
            System.Data.DataTable dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(getsql).Tables[0];
            return dt;
        }
        #endregion

        #region 安全设置--将已经注册的机器停用(flag='停用')

        /// <summary>
        /// 安全设置--将已经注册的机器停用(flag='停用')
        /// </summary>
        public override bool UpdateRegisterData(string type, string uniqueid, string pcid,
           string Cusercode, string Company, string Sheng, string Shi, string Person, string Tel,
            string Usercount, string PayFor, string banben, string virualname, string DbName)
        {
            string virualnameStr = "";
            if (!string.IsNullOrEmpty(virualname))
            {
                virualnameStr = " and VirualName = '" + EscapeSqlValue(virualname) + "'";
            }
            else
            {
                virualnameStr = " and isnull(VirualName,'') = ''";
            }
            StringBuilder sb = new StringBuilder();
            bool flag = false;
            // Counts Authorize rows for this uniqueid whose pcid is non-zero within the
            // virtual-name scope; isnull(pcid,0) makes a null pcid count as 0, which leaves such
            // rows out.
            string cmd = " select count(1) from [Authorize] where uniqueid='" + EscapeSqlValue(uniqueid) + "'" + " and isnull(pcid,0)<>0" + virualnameStr;
            System.Data.DataTable dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(cmd).Tables[0];
            // count(1) returns one row, so this branch runs whenever the query returns its result.
            if (dt.Rows.Count > 0)
            {
                // A count above zero returns true at once and runs no update; for example, one
                // matching row with pcid 5 returns true and changes nothing.
                if (int.Parse(dt.Rows[0][0].ToString()) > 0)
                {
                    flag = true;
                }
                else
                {
                    // With no such row, the method sets flag to type and rewrites the registration
                    // columns in TimingAuthorize; the WHERE matches on VirualName only, so every
                    // row with that name gets the same values.
                    sb.Append("update [TimingAuthorize] set flag='" + EscapeSqlValue(type) + "'" + ",uniqueid='"
                                                                                           + EscapeSqlValue(uniqueid) + "'" + ",pcid='"
                                                                                           + EscapeSqlValue(pcid) + "'" + ",usercode='" + EscapeSqlValue(Cusercode) + "'" + ",company='"
                                                                                           + EscapeSqlValue(Company) + "'" + ",sheng='"
                                                                                           + EscapeSqlValue(Sheng) + "'" + ",shi='" + EscapeSqlValue(Shi) + "'" + ",person='"
                                                                                           + EscapeSqlValue(Person) + "'" + ",tel='"
                                                                                           + EscapeSqlValue(Tel) + "'" + ",usercount='" + EscapeSqlValue(Usercount) + "'" + ",payfor='"
                                                                                           + EscapeSqlValue(PayFor) + "'" + ",banben='"
                                                                                           + EscapeSqlValue(banben) + "'" + " where VirualName='" + EscapeSqlValue(virualname) + "'");
                    // As with the other update methods, only a negative affected count returns
                    // false.
                    flag = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sb.ToString()) < 0 ? false : true;

                }
            }
            return flag;
        }
        #endregion

        #region 安全设置--获取用户使用状态

        /// <summary>
        /// 获取用户使用状态
        /// </summary>
        public override DataTable GetUserLife(string VirualName, string DbName)
        {
            if (!string.IsNullOrEmpty(VirualName))
            {
                // The fragment is built the same way here, and it is again escaped and passed to
                // the procedure as a string value.
                VirualName = " and VirualName = '" + EscapeSqlValue(VirualName) + "'";
            }
            else
            {
                VirualName = " and isnull(VirualName,'') = ''";
            }
            // The verbatim string does not change the text here; the procedure's first result
            // table is returned as is.
            string sql = string.Format(@"exec pwb_Get_REGISTERID  @VirualVirualName='{0}'", EscapeSqlValue(VirualName));
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            return dt;
        }
        #endregion

        #region 安全设置--获取授权数据

        /// <summary>
        /// 获取该账套下的授权数据
        /// </summary>
        public override DataTable GetDataBy(string virualname, string DbName)
        {
            if (!string.IsNullOrEmpty(virualname))
            {
                virualname = " and VirualName = '" + EscapeSqlValue(virualname) + "'";
            }
            else
            {
                virualname = " and isnull(VirualName,'') = ''";
            }
            // "where 1=1" lets the fragment, which starts with " and", attach without a special
            // case; the rows are sorted by uniqueid.
            string sql = "select * from [Authorize] where 1=1" + virualname + " order by uniqueid";
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            return dt;
        }
        #endregion

        #region 安全设置--获取已注册用户数

        /// <summary>
        /// 获取该账套下已注册的用户数
        /// </summary>
        public override int GetUserRegisterCount(string VirualName, string DbName)
        {
            if (!string.IsNullOrEmpty(VirualName))
            {
                VirualName = " and VirualName = '" + EscapeSqlValue(VirualName) + "'";
            }
            else
            {
                VirualName = " and isnull(VirualName,'') = ''";
            }
            int count = 0;
            // Only rows with a non-zero pcid in this scope are counted, so entries with a null or
            // zero pcid do not count as registered users.
            string sql = "select count(1) from [Authorize] where isnull(pcid,0)<>0" + VirualName;
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            // count(1) returns one row, so Rows[0] is present; int.Parse turns that cell's text
            // into the result.
            count = int.Parse(dt.Rows[0][0].ToString());
            return count;
        }
        #endregion

        #region 安全设置--手动释放授权(删除该机器在TIMINGAUTHORIZE中的数据)

        /// <summary>
        /// 安全设置--手动释放授权(删除该机器在TIMINGAUTHORIZE中的数据)
        /// </summary>
        public override bool DelImieInfo(string pcid, string uniqueid, string VirualName, string DbName)
        {
            if (!string.IsNullOrEmpty(VirualName))
            {
                VirualName = " and VirualName = '" + EscapeSqlValue(VirualName) + "'";
            }
            else
            {
                VirualName = " and isnull(VirualName,'') = ''";
            }
            bool a = false;
            string cmd = "";
            // Deletes the Authorize rows that match uniqueid within the virtual-name scope; with
            // no name, the scope is rows whose VirualName is null or empty.
            cmd = "delete from [Authorize] where uniqueid='" + EscapeSqlValue(uniqueid) + "'" + VirualName;
            // Unlike the update methods, this returns true only when at least one row was deleted,
            // so an unknown uniqueid returns false.
            a = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExcueNoQuery(cmd.ToString()) > 0 ? true : false;
            return a;
        }
        #endregion

        #region 安全设置--删除该账套下所有授权

        /// <summary>
        /// 安全设置--删除该账套下所有授权
        /// </summary>
        public override bool DelAllRegisterUser(string VirualName, string DbName)
        {
            if (!string.IsNullOrEmpty(VirualName))
            {
                VirualName = " and VirualName = '" + EscapeSqlValue(VirualName) + "'";
            }
            else
            {
                VirualName = " and isnull(VirualName,'') = ''";
            }
            bool flag = false;
            // Removes every Authorize row in the scope; with an empty name, only rows whose
            // VirualName is null or empty are deleted.
            string sqlcmd = "delete from [Authorize] where 1=1" + VirualName;
            // Returns true only if at least one row was removed, so an empty scope returns false.
            return flag = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sqlcmd) > 0 ? true : false;
        }
        #endregion

        #region 安全设置--禁用或者启用操作员
        /// <summary>
        /// 禁用或者启用操作员
        /// </summary>
        public override bool LeavingorRestong(string Guid, string deleted, string VirualName, string DbName)
        {
            if (!string.IsNullOrEmpty(VirualName))
            {
                VirualName = " and VirualName = '" + EscapeSqlValue(VirualName) + "'";
            }
            else
            {
                VirualName = " and isnull(VirualName,'') = ''";
            }
            // ISTOP takes the deleted value as given, and the row is found by uniqueid, passed in
            // the Guid parameter, within the virtual-name scope.
            string cmdStr = "update [Authorize] set ISTOP = '" + EscapeSqlValue(deleted) + "' where uniqueid='" + EscapeSqlValue(Guid) + "'" + VirualName;
            // This runs through ExecuteSql, not ExcueNoQuery, and the result counts as success
            // only when at least one row was updated.
            int num = SQLDBManger.getDbHelper(DbName).ExecuteSql(cmdStr);
            return num > 0 ? true : false;
        }
        #endregion
    }
}
