/*
 * Builds and runs SQL queries that return contact lists as DataTables, one query per method,
 * against the database chosen by DBName through SQLDBManger.getDbHelper. Three of the methods
 * share one pattern. They read three settings for the login: the prjversion row for a fixed
 * project code, whether a v_domainperson row exists for a method-specific code, and the login's
 * t_usercfg value. They then assemble a select over v_domaincomperson left-joined to t_grright and
 * t_grgroup, filtered by stop flag and parent or department code. The settings decide whether rows
 * are narrowed to groups listed in t_desktoprights for the login, while GetDepartmentList skips
 * them and queries t_base_commcom directly.
 */
using System;
using System.Linq;
using System.Data;
using Model;
using DBUtility.DBManager;

namespace DBUtility.PhoneInterface
{
    public partial class ERPA8Lorlania : BasePhoneInterface
    {
        /// <summary>
        /// 获取工厂联系人信息列表
        /// </summary>
        /// <param name="DBName"></param>
        /// <param name="loginid"></param>
        /// <param name="parid">部门编号</param>
        /// <param name="usercode">用户编号</param>
        /// <param name="fullname">姓名</param>
        /// <param name="tel">电话</param>
        /// <param name="py">拼音</param>
        /// <returns></returns>
        public override DataTable GetCustomerList(string DBName, string loginid, string parid,
            string usercode, string fullname, string tel, string py)
        {
            // Both flags start empty. SESS_1008 stays empty if prjversion returns no rows, which
            // later acts like "0" because only "1" is ever tested.
            string SESS_1008 = "";
            string SESS_1012 = "";

            //判断工厂1008
            string sql = string.Format("select * from prjversion where cprjcode='{0}' ", "A022009");         
            // Only nprjver of the first returned row is compared, and any value other than "3001"
            // gives "0".
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            if (dt != null && dt.Rows.Count > 0)
            {
                //是否标准版
                if (dt.Rows[0]["nprjver"].ToString() == "3001")
                {
                    SESS_1008 = "1";
                }
                else
                {
                    //工厂版
                    SESS_1008 = "0";
                }
            }
            //工厂版只显示个人的
            sql = string.Format("select ncomid from v_domainperson  where cid='{0}' and ccode='{1}'", EscapeSqlLiteral(loginid), "V33102");
            // SESS_1012 becomes "1" when any v_domainperson row matches the login and code; only
            // the row count matters, not the row contents.
            dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            if (dt != null && dt.Rows.Count != 0)
            {
                SESS_1012 = "1";
            }
            else
            {
                SESS_1012 = "0";
            }
            //职员锁定查询权限控制
            sql = string.Format("select cparvalue from t_usercfg where cusercode='{0}' and cprjcode='{1}'", EscapeSqlLiteral(loginid), "A210087");
            dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            // Usr_40 stays empty when the login has no t_usercfg row. Since the later test is
            // Usr_40 != "1", a missing row behaves like "0".
            string Usr_40 = "";
            if (dt != null && dt.Rows.Count != 0)
            {
                // Only the first t_usercfg row is inspected.
                if (dt.Rows[0]["cparvalue"].ToString() == "1")
                {
                    Usr_40 = "1";
                }
                else
                {
                    Usr_40 = "0";
                }
            }
            // Base filter keeps rows whose iststopd is 0 or NULL; here it is unqualified, unlike
            // the a.-prefixed filters in the other methods.
            string where = " (iststopd=0 or iststopd is null)";
            string where1 = "";
            #region 按员工组权限下的部门查询数据
            // This column list is shared by all three branches below, and the aliases cAddress,
            // cConnection, cWebSite and cMemoInfo rename the a.f* columns in the result.
            string sqlSelect = "a.ncomid,a.ccode,a.ccodename,a.cshortname,";
            sqlSelect += " c.ccode as cgropcode,c.cname as cgropname,a.csalrank,d.cname as csalrankname,";
            sqlSelect += " a.cdept,e.cdepname,a.csort,f.cname as csortname, ";
            sqlSelect += " a.faddr as cAddress,a.ftel as cConnection,a.fmobile,a.femail,a.fsite as cWebSite,a.cmemo as cMemoInfo ";
            // Left joins keep persons with no t_grright or t_grgroup row, leaving the group
            // columns NULL. A person with several t_grright rows yields one row per match.
            string SqlTable = " v_domaincomperson a";
            SqlTable += " left join t_grright b on a.ncomid=b.ncomid";
            SqlTable += " left outer join t_grgroup c on b.cgrcode=c.ccode";
            // An empty, null or "0" parid adds no department filter. Otherwise, for example, parid
            // "D01" appends " and (a.cparcode = 'D01' or a.cdept = 'D01')".
            if (string.IsNullOrEmpty(parid) || parid == "0")
            {
            }
            else
            {
                where1 += " and (a.cparcode = '" + EscapeSqlLiteral(parid) + "' or a.cdept = '" + EscapeSqlLiteral(parid) + "')";
            }
            where += where1;
            // A non-empty usercode replaces the whole filter and drops any parid condition,
            // matching ccode, ccodename, cconnection and cpyr by substring. usercode must be
            // non-null because Trim is called on it, as must fullname, tel and py in this branch.
            // An empty fullname gives like '%%', which matches any non-NULL value.
            if (!string.IsNullOrEmpty(usercode.Trim()))
            {
                where = " (iststopd=0 or iststopd is null)";
                where += " and ccode like '%" + EscapeSqlLiteral(usercode.Trim()) + "%' and ccodename like '%" + EscapeSqlLiteral(fullname.Trim()) + "%'";
                where += " and cconnection like '%" + EscapeSqlLiteral(tel.Trim()) + "%' and cpyr like '%" + EscapeSqlLiteral(py.Trim()) + "%' ";
            }
            string sql1 = "";
            // Desktop-rights narrowing applies only when SESS_1008 is "1", Usr_40 is not "1" and
            // SESS_1012 is not "1". Every other combination, including empty flags, falls to the
            // unrestricted query.
            if (SESS_1008 == "1" && Usr_40 != "1")
            {
                //计算机权限控制
                if (SESS_1012 == "1")
                {
                    sql1 = "select " + sqlSelect + " from " + SqlTable + " where " + where + " and (iststopd=0 or iststopd is null) ";
                }
                else
                {
                    // The IN subquery keeps only rows whose group code is listed in
                    // t_desktoprights for the login, so rows with no t_grright match drop out;
                    // distinct collapses identical rows produced by the join.
                    sql1 = "select distinct " + sqlSelect + " from " + SqlTable + " where " + where + " and b.cgrcode in (select cright from t_desktoprights where cid='" + EscapeSqlLiteral(loginid) + "') ";
                }
            }
            else
            {
                sql1 = "select " + sqlSelect + " from " + SqlTable + " where " + where + " and (iststopd=0 or iststopd is null) ";
            }
            #endregion
            // Only the first table of the result set is returned.
            return SQLDBManger.getDbHelper(DBName).Query(sql1).Tables[0];
        }
        /// <summary>
        /// 获取员工联系人信息列表
        /// </summary>
        /// <param name="DBName"></param>
        /// <param name="loginid"></param>
        /// <param name="parid"></param>
        /// <returns></returns>
        public override DataTable GetEmployeeList(string DBName, string loginid, string parid)
        {
            // Same three-setting setup as GetCustomerList, but the v_domainperson check uses a
            // different code.
            string SESS_1008 = "";
            string SESS_1012 = "";

            //判断工厂1008
            string sql = string.Format("select * from prjversion where cprjcode='{0}'", "A022009");
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            if (dt != null && dt.Rows.Count != 0)
            {
                //是否标准版
                if (dt.Rows[0]["nprjver"].ToString() == "3001")
                {
                    SESS_1008 = "1";
                }
                else
                {
                    SESS_1008 = "0";
                }
            }
            //工厂版只显示个人的
            sql = string.Format(" select ncomid from v_domainperson where cid='{0}' and ccode='{1}'", EscapeSqlLiteral(loginid), "V33105");
            dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            if (dt != null && dt.Rows.Count != 0)
            {
                SESS_1012 = "1";
            }
            else
            {
                SESS_1012 = "0";
            }
            sql = string.Format("select cparvalue from t_usercfg where cusercode='{0}' and cprjcode='{1}'", EscapeSqlLiteral(loginid), "A210087");
            dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            string Usr_40 = "";
            if (dt != null && dt.Rows.Count != 0)
            {
                if (dt.Rows[0]["cparvalue"].ToString() == "1")
                {
                    Usr_40 = "1";
                }
                else
                {
                    Usr_40 = "0";
                }
            }

            #region 按员工组权限下的部门查询数据
            // sql is reused to hold only the column list, which is spliced between select and from
            // below.
            sql = " a.ncomid, a.ccode, a.ccodename, a.cshortname,";
            sql += "  c.ccode as cgropcode, c.cname as cgropname,";
            sql += " a.csalrank,d.cname as csalrankname, a.cdept,";
            sql += " e.cdepname, a.csort, f.cname as csortname, a.faddr as cAddress,";
            sql += " a.ftel as cConnection, a.fmobile, a.femail, a.fsite as cWebSite,a.cmemo as cMemoInfo  ";
            string SqlTable = " v_domaincomperson a";
            SqlTable += "    left join t_grright b on a.ncomid=b.ncomid";
            SqlTable += "  left outer join t_grgroup c on b.cgrcode=c.ccode";
            // The department filter is always built, then discarded only when parid is exactly
            // "0". Unlike GetCustomerList, an empty parid is not skipped, so it keeps only rows
            // whose cparcode or cdept equals the empty string.
            string where = " (a.iststopd=0 or a.iststopd is null)";
            where += " and (a.cparcode='" + EscapeSqlLiteral(parid) + "' or a.cdept='" + EscapeSqlLiteral(parid) + "')";
            if (parid == "0")
            {
                where = " (a.iststopd=0 or a.iststopd is null)";
            }
            string sql1 = "";
            if (SESS_1008 == "1" && Usr_40 != "1")
            {
                //计算机权限控制
                if (SESS_1012 == "1")
                {
                    // The fixed condition a.cCode > 'Emp' keeps only codes that sort after "Emp"
                    // under the database collation. "and" is joined directly to where, which
                    // begins with a space, so the SQL stays well-formed.
                    sql1 = "select " + sql + " from " + SqlTable + " where  a.cCode >'" + "Emp" + "' and" + where;
                }
                else
                {
                    // As in GetCustomerList, the row's group must appear in t_desktoprights for
                    // the login, and distinct removes duplicate join rows.
                    sql1 = "select distinct " + sql + " from " + SqlTable + " where  a.cCode >'" + "Emp" + "' and" + where + " and b.cgrcode in (select cright from t_desktoprights where cid='" + EscapeSqlLiteral(loginid) + "')";
                }
            }
            else
            {
                sql1 = "select " + sql + " from " + SqlTable + " where  a.cCode >'" + "Emp" + "' and" + where;
            }
            #endregion
            // Returns the first table of the query result.
            return SQLDBManger.getDbHelper(DBName).Query(sql1).Tables[0];
        }
        /// <summary>
        /// 获取部门联系人信息列表
        /// </summary>
        /// <param name="DBName"></param>
        /// <param name="loginid"></param>
        /// <param name="Parid"></param>
        /// <returns></returns>
        public override DataTable GetDepartmentList(string DBName, string loginid, string Parid)
        {
            string sql = "";
            // No settings are read here. t_base_commcom is inner-joined to t_grright by casting
            // ncomid to nvarchar to compare with ccomid, so records without a rights row are
            // excluded. Parid is matched against fyj or cdept with no "0" shortcut.
            sql = "select a.ncomid,a.ccode,a.ccodename,a.ccodename as csortname,b.ccode as cgropcode,b.cname as cgropname from t_base_commcom a inner join t_grright b on cast(a.ncomid as nvarchar)=b.ccomid  where (a.iststopd=0 or a.iststopd is null) and (a.fyj='" + EscapeSqlLiteral(Parid) + "' or a.cdept='" + EscapeSqlLiteral(Parid) + "')";
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }
        /// <summary>
        /// 获取主营业务大类信息列表
        /// </summary>
        /// <param name="DBName"></param>
        /// <param name="loginid"></param>
        /// <param name="parid"></param>
        /// <returns></returns>
        public override DataTable GetSTypeList(string DBName, string loginid, string parid)
        {
            // Same three settings as the other list methods, with its own v_domainperson code.
            string SESS_1008 = "";
            string SESS_1012 = "";

            //判断工厂1008
            string sql = string.Format("select * from prjversion where cprjcode='{0}' ", "A022009");
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            if (dt != null && dt.Rows.Count != 0)
            {
                //是否标准版
                if (dt.Rows[0]["nprjver"].ToString() == "3001")
                {
                    SESS_1008 = "1";
                }
                else
                {
                    SESS_1008 = "0";
                }
            }
            //工厂版只显示个人的
            sql = string.Format("select ncomid from v_domainperson where cid='{0}' and ccode='{1}'", EscapeSqlLiteral(loginid), "B20025");
            dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            if (dt != null && dt.Rows.Count != 0)
            {
                SESS_1012 = "1";
            }
            else
            {
                SESS_1012 = "0";
            }
            sql = string.Format("select cparvalue from t_usercfg where cusercode='{0}' and cprjcode='{1}'", EscapeSqlLiteral(loginid), "A210087");
            dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            string Usr_40 = "";
            if (dt != null && dt.Rows.Count != 0)
            {
                if (dt.Rows[0]["cparvalue"].ToString() == "1")
                {
                    Usr_40 = "1";
                }
                else
                {
                    Usr_40 = "0";
                }
            }
            #region 按员工组权限下的产品大类查询数据
            // sql is cleared and rebuilt as the column list for the select below.
            sql = "";
            sql += " a.ncomid, a.ccode, a.ccodename, a.cshortname,";
            sql += "  c.ccode as cgropcode, c.cname as cgropname,";
            sql += " a.csalrank, c.cname as csalrankname, a.cdept,";
            sql += " d.cdepname, a.csort, e.cname as csortname,";
            sql += " a.faddr as cAddress, a.ftel as cConnection,";
            sql += " a.fmobile, a.femail, a.fsite as cWebSite,";
            sql += " a.cmemo as cMemoInfo ";
            string SqlTable = " v_domaincomperson a";
            SqlTable += " LEFT join t_grright b on a.ncomid=b.ncomid";
            SqlTable += " left outer join t_grgroup c on b.cgrcode=c.ccode";
            // As in GetEmployeeList, only an exact "0" removes the parid filter.
            string where = " (a.iststopd=0 or a.iststopd is null)";
            where += " and (a.cparcode='" + EscapeSqlLiteral(parid) + "' or a.cdept='" + EscapeSqlLiteral(parid) + "')";
            if (parid == "0")
            {
                where = " (a.iststopd=0 or a.iststopd is null)";
            }
            #endregion
            string sql1 = "";
            if (SESS_1008 == "1" && Usr_40 != "1")
            {
                if (SESS_1012 == "1")
                {
                    // Rows qualify only when cCode sorts after "S0000000000" under the database
                    // collation, and this condition is present in every branch.
                    sql1 = "select " + sql + " from " + SqlTable + " where  a.cCode >'" + "S0000000000" + "' and" + where;
                }
                else
                {
                    sql1 = "select distinct " + sql + " from " + SqlTable + " where  a.cCode >'" + "S0000000000" + "' and" + where + " and b.cgrcode in (select cright from t_desktoprights where cid='" + EscapeSqlLiteral(loginid) + "')";
                }
            }
            else
            {
                sql1 = "select " + sql + " from " + SqlTable + " where  a.cCode >'" + "S0000000000" + "' and" + where;
            }
            // Returns the first table of the query result.
            return SQLDBManger.getDbHelper(DBName).Query(sql1).Tables[0];
        }
    }
}
