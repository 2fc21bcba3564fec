/*
 * Builds SQL text for several areas and runs it through the helper that SQLDBManger.getDbHelper
 * returns for the database name passed to each method: user accounts and their permission rows,
 * self-check-in services and staff scheduling, global parameters, seal images and price-code
 * ordering. Each method builds one statement, or several joined into one batch, by concatenation
 * or string.Format, passing text values through SafeSql first. It returns a DataTable, the
 * affected-row count, or a bool based on that count. No instance state is shared between methods.
 * The paged list methods fill a ref count from a separate count query before fetching the page.
 */
#region 引用命名空间
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using DBUtility;
using System.Text;
using System.Data.SqlClient;
#endregion
using Model;
using DBUtility.DBManager;

namespace DBUtility.WEBEditionName
{
    /// <summary>
    /// ERPV3DravoZo90 的摘要说明
    /// </summary>
    public partial class ERPV3DravoZo90 : BaseWEBEditionName
    {
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SafeSql(string value)
        {
            // Doubles every single quote so the value can sit inside a '...' literal, so O'Neil
            // becomes O''Neil; null stays null, and concatenating null into the SQL text produces
            // an empty string.
            return value == null ? null : value.Replace("'", "''");
        }
        /// <summary>
        /// 添加或修改时判断登录名
        /// </summary>
        /// <param name="OperationType"></param>
        /// <param name="SysType"></param>
        /// <param name="LoginID"></param>
        /// <param name="LoginName"></param>
        /// <param name="PassWord"></param>
        /// <param name="empore"></param>
        /// <param name="loginset"></param>
        /// <param name="Comment"></param>
        /// <returns></returns>
        public override int NewOrUpdateUser(string OperationType, int SysType, string LoginID, string LoginName, string PassWord, string empore, string loginset, string Comment,string DBName)
        {
            // Every statement is appended into one batch and sent in a single ExcueNoQuery call at
            // the end, so the return value is the count the helper reports for the whole batch.
            StringBuilder str = new StringBuilder();
            // empore must contain at least one comma, because both branches read sp[1]; sp[0] and
            // sp[1] fill Company/Branch and also Comment/LoginSet.
            string[] sp = empore.Split(',');
            // Only the exact lowercase values "new" and "update" pick a branch; any other value,
            // including null or empty, leaves the builder empty and an empty batch is sent.
            if (!string.IsNullOrEmpty(OperationType) && OperationType.Equals("new"))
            {
                str.Append("insert into bridavik_VIP_User ([SysType],[LoginID],[LoginName],[Company],[Branch],[PassWord],[Comment],[LoginSet],[Createtime],[Lastupdatetime])" +
                               "values('" + SysType + "','" + SafeSql(LoginID) + "','" + SafeSql(LoginName) + "','" + SafeSql(sp[0]) + "','" + SafeSql(sp[1]) + "','" + SafeSql(PassWord) + "','" + SafeSql(sp[0]) + "','" + SafeSql(sp[1]) + "'," +
                               "'" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "','" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "')");
                // Clears any existing permission rows for this login, matched by LoginID or by
                // ComputerName, so the copy below does not stack on leftover rows.
                str.Append("delete from  [ERPV3].dbo.bridavik_VIP_PowerRight where LoginID='" + SafeSql(LoginID) + "' or [ComputerName]='" + SafeSql(LoginID) + "'");

                //权限设定中反模块用最后的 [LastUpdateTime] 来排序, 经修改erpv3.dll得版本确认, 下方2张表内不需要的RCMD和RPTR的值1 清空, 保留 SET 的值
                //因此这里把[LastUpdateTime]设置为比[createtime]少1年, 这样就排到最下面了
                str.Append(string.Format("insert into [ERPV3].dbo.bridavik_VIP_PowerRight([LoginID],[CreateTime],[ComputerName],[SysType],ModuleOrBillType,PowerRight,[LastUpdateTime],[ModuleName])" +
                    "select '" + SafeSql(LoginID) + "','" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
                    + "','单据暨模块默认权限','0',ModuleOrBillType,PowerRight,dateadd(year,-1,getdate()),ModuleName from [ERPV3].dbo.bridavik_VIP_PowerBill  where [ComputerName]='单据暨模块默认权限'  "));
            }
            else if (!string.IsNullOrEmpty(OperationType) && OperationType.Equals("update"))
            {
                // Stamps this login's permission rows with the current time; the statement at the
                // end of this branch overwrites the same column with CreateTime minus one year, so
                // the shifted value is what remains.
                str.Append(" update [ERPV3].dbo.bridavik_VIP_PowerRight set [LastUpdateTime]=getdate() where [LoginID]='" + SafeSql(LoginID) + "' ");
                // The row is found by Userid, which is taken from the Comment parameter, together
                // with LoginID, so assigning LoginID here leaves it unchanged.
                str.Append("UPDATE [bridavik_VIP_User] SET [LoginID] ='"+SafeSql(LoginID)+"',[LoginName] = '"+SafeSql(LoginName)+"',[Company] = '"+SafeSql(sp[0])+"',[Branch]='"+SafeSql(sp[1])+"',"
                    +"[Comment] = '"+SafeSql(sp[0])+"',[LoginSet]='"+SafeSql(sp[1])+"',[PassWord] ='"+SafeSql(PassWord)
                    +"' WHERE [Userid]='"+SafeSql(Comment)+"' and [LoginID]='"+SafeSql(LoginID)+"' ");
                // Rows copied on creation carry the default-set ComputerName; rewriting
                // ComputerName to the login ID lets the next statements, which filter on LoginID
                // and ComputerName together, reach those rows too.
                str.Append(" update [ERPV3].dbo.bridavik_VIP_PowerRight set [ComputerName]='" + SafeSql(LoginID) + "' where [LoginID]='" + SafeSql(LoginID) + "' ");
                str.Append(" update [ERPV3].dbo.bridavik_VIP_PowerRight set [RCMD]=0 where [LoginID]='" + SafeSql(LoginID) + "' and [ComputerName]='" + SafeSql(LoginID) + "' ");
                str.Append(" update [ERPV3].dbo.bridavik_VIP_PowerRight set [RPTR]=0 where [LoginID]='" + SafeSql(LoginID) + "' and [ComputerName]='" + SafeSql(LoginID) + "' ");
                str.Append(" update [ERPV3].dbo.bridavik_VIP_PowerRight set [RCMD]=0,[RPTR]=0 where [LoginID]='" + SafeSql(LoginID) + "' and [ComputerName]='" + SafeSql(LoginID) + "' ");
                // On creation the one-year shift is taken from getdate(); here it is taken from
                // each row's own CreateTime, so a row created at time T ends at T minus one year.
                str.Append(" update [ERPV3].dbo.bridavik_VIP_PowerRight set [LastUpdateTime]=dateadd(year,-1,[CreateTime]) where [LoginID]='" + SafeSql(LoginID) + "' or [ComputerName]='" + SafeSql(LoginID) + "'");
            }
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(str.ToString());
        }
        /// <summary>
        /// 获得自助入住设置的列表
        /// </summary>
        /// <param name="page"></param>
        /// <param name="pagesize"></param>
        /// <param name="count"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetAutoCheckInList(int page, int pagesize, ref int count, string DBName)
        {
            string co = "select count(1) from bridavik_VIP_Autocheckin_Service";
            // count holds the total number of services, whatever the page size; the cast expects
            // GetFirstCell to return a boxed int, which is what count(1) gives.
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(co);
            StringBuilder sb = new StringBuilder();
            // Row numbers start at 1 in Sort order, and page acts as a zero-based row offset:
            // page=0 with pagesize=10 selects rows 1–10, and page=10 selects rows 11–20.
            sb= sb.Append(string.Format("select * from (select row_number() over (order by [Sort]) as 'Pagenum',* from bridavik_VIP_Autocheckin_Service) as bb where Pagenum between {0} and  {1} order by Sort", page + 1, page + pagesize));
            return SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }
        /// <summary>
        /// 获得前台服务列表
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetALLAutoCheckInList(string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // Adds a varchar(11) column that holds '0' on every row, so the caller has a ready
            // field to mark which services are enabled.
            sb = sb.Append("select *,convert(varchar(11),0)as '是否启用' from bridavik_VIP_Autocheckin_Service ");
            return SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }
        /// <summary>
        /// 获得自助入住设置的排除时间
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetTimeSpanSign(string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // Returns the whole globlepara row keyed by pcname kernelserver; UpdateTimeSpanSign
            // writes paravalue1 of this same row.
            sb = sb.Append("select * from globlepara where pcname='kernelserver' and paraid='TimeSpanSign'");
            return SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }
        /// <summary>
        /// 更新自助入住设置排除的时间
        /// </summary>
        /// <param name="tine"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int UpdateTimeSpanSign(string tine, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // Updates only; if the kernelserver/TimeSpanSign row does not exist, nothing is
            // inserted and 0 is returned.
            sb = sb.Append(string.Format("update globlepara set paravalue1 ='{0}' where pcname='kernelserver' and paraid='TimeSpanSign'", SafeSql(tine)));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
        }
        /// <summary>
        /// 获得自助入住设置的间隔时间
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetTimeset(string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // Same row layout as GetTimeSpanSign, but keyed by paraid timeset; UpdateTimeset
            // writes its paravalue1.
            sb = sb.Append("select * from globlepara where pcname='kernelserver' and paraid='timeset'");
            return SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }
        /// <summary>
        /// 更新自助入住设置的间隔时间
        /// </summary>
        /// <param name="tine"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int UpdateTimeset(string tine, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // Returns 0 if the kernelserver/timeset row is missing, because no row is created.
            sb = sb.Append(string.Format("update globlepara set paravalue1 ='{0}' where pcname='kernelserver' and paraid='timeset'", SafeSql(tine)));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
        }
        /// <summary>
        /// 在自助入住设置脱排班的名单
        /// </summary>
        /// <param name="LoginID"></param>
        /// <param name="Num"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int DeleteAutoCheckInPerson(string LoginID, string Num, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // Matches on LoginID and Number together, so if a person has several scheduling
            // entries, only the one with that Number is removed.
            sb = sb.Append("delete from bridavik_VIP_Autocheckin_ServicePerson WHERE [LoginID]='" + SafeSql(LoginID) + "' and [Number]='" + SafeSql(Num) + "'");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
        }
        /// <summary>
        /// 在自助入住设置添加人员至排班
        /// </summary>
        /// <param name="Operation"></param>
        /// <param name="LoginID"></param>
        /// <param name="LoginName"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int UpdateAutoCheckInPerson(string Operation, string[] LoginID, string[] LoginName, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // Only a null or empty Operation inserts anything; any other value sends an empty
            // batch. LoginName must have at least as many elements as LoginID.
            if (string.IsNullOrEmpty(Operation))
            {
                for (int i = 0; i < LoginID.Length; i++)
                {
                    // Number is computed as max+1 when each insert runs, and the inserts run in
                    // order within one batch, so each sees the row before it: two IDs on an empty
                    // table get 1 and then 2, because isnull turns the empty max into 1.
                    sb.Append("insert into [bridavik_VIP_Autocheckin_ServicePerson](Number,LoginID,LoginName) values((select isnull(max(Number)+1,1) from [bridavik_VIP_Autocheckin_ServicePerson]),'" +
                         SafeSql(LoginID[i]) + "','" + SafeSql(LoginName[i]) + "')");
                }
            }
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
        }
        /// <summary>
        /// 更新自主入住排班的开始时间、结束时间、更改日期
        /// </summary>
        /// <param name="begindate"></param>
        /// <param name="enddate"></param>
        /// <param name="weeks"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int updatedata(string begindate, string enddate, string weeks, string DBName) {
            StringBuilder sb = new StringBuilder();
            // With no WHERE clause, every service row gets the same begin date, end date and
            // weeks.
            sb = sb.Append("UPDATE [bridavik_VIP_Autocheckin_Service] SET [begindate] = '" + SafeSql(begindate) + "',[enddate]= '" + SafeSql(enddate) + "',[weeks]='" + SafeSql(weeks)+ "'");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
        }
        /// <summary>
        /// 判断用户是否已经配置了自助入住
        /// </summary>
        /// <param name="LoginID"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int isrecord(string LoginID,string DBName) {
            StringBuilder sb = new StringBuilder();
            sb = sb.Append("select*from bridavik_VIP_Autocheckin_ServicePerson where LoginID='" + SafeSql(LoginID) + "'");
            // The count of scheduling rows for the login: 0 means not configured, and a person
            // added more than once gives a value above 1.
            return SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0].Rows.Count;
        }
        /// <summary>
        /// 获得自助入住设置的自助入住排班
        /// </summary>
        /// <param name="page"></param>
        /// <param name="pagesize"></param>
        /// <param name="count"></param>
        /// <param name="where"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetNewAutoCheckInPersonList(int page, int pagesize, ref int count, string where, string DBName)
        {
            // where is appended as-is after an existing condition, so it must be empty or start
            // with "and"; the same text is also placed into the page query.
            string co = "select count(1) from (select * from bridavik_VIP_User as a left join bridavik_VIP_Autocheckin_ServicePerson as b on a.LoginID=b.LoginID)as bb where bb.number is not null " + where ;
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(co);
            StringBuilder sb = new StringBuilder();
            // The partition by LoginID, ordered by Number descending with rownumser=1, keeps each
            // login's highest-numbered scheduling entry; rows are numbered by the linked service's
            // number, and paging uses the same offset convention as GetAutoCheckInList.
            sb = sb.Append(string.Format("select * from (select b.Number,row_number() over (order by c.number) as 'Pagenum',bb.* from VIP_User as bb left join (select LoginID,ServerID,Number,row_number() over (partition by  LoginID ORDER BY Number DESC) rownumser from bridavik_VIP_Autocheckin_ServicePerson)as b on b.LoginID=bb.LoginID left join bridavik_VIP_Autocheckin_Service as c on c.ServerID=b.ServerID  where rownumser=1 and b.Number is NOT NULL   {0}) as bb where Pagenum between {1} and  {2} ", where, page + 1, page + pagesize));
            return SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }
        /// <summary>
        /// 获得自助入住设置的所有人员名单
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetUserList(string DBName)
        {
            StringBuilder sb = new StringBuilder();
            sb = sb.Append("select * from VIP_User");
            return SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }
        #region 获取预警用户配置
        public override DataTable GetAlertUserConfiguration(string DBName)
        {
            // Returns at most 10 rows with deleteflag 0, with no ORDER BY, so which 10 come back
            // is not fixed.
            StringBuilder sbSql = new StringBuilder($"select top 10 * from [ERPV3].dbo.bridavik_vip_sms_alertservice where [deleteflag]=0");
            return SQLDBManger.getDbHelper(DBName).Query(sbSql.ToString()).Tables[0];
        }
        #endregion
        #region 获取前台运作参数配置
        public override DataTable GetFrontDeskGlobalConfiguration(string DBName)
        {
            // Reads the extended properties attached to the Globlepara table and its columns from
            // the SQL Server catalog, capped at 10 rows.
            StringBuilder sbSql = new StringBuilder($"select top 10 * from sys.extended_properties where major_id=OBJECT_ID('Globlepara')");
            return SQLDBManger.getDbHelper(DBName).Query(sbSql.ToString()).Tables[0];
        }
        #endregion
        #region 结账方式
        /// <summary>
        /// 保存结账方式中账户信息设置
        /// </summary>
        /// <param name="DBName"></param>
        /// <param name="TypeName"></param>
        /// <param name="TypeValues"></param>
        /// <returns></returns>
        public override bool SaveSetting(string DBName, string TypeName, string TypeValues)
        {
            // Matches on paraid alone, with no pcname filter, so every Globlepara row with that
            // paraid gets the value; true when at least one row changed.
            StringBuilder stb = new StringBuilder(string.Format(@"update Globlepara set paravalue1='{0}' where paraid='{1}' ", SafeSql(TypeValues), SafeSql(TypeName)));
            if (SQLDBManger.getDbHelper(DBName).ExcueNoQuery(stb.ToString()) > 0)
            {
                return true;
            }
            return false;
        }
        #endregion
        #region 房价码管理
        /// <summary>
        /// 获取会员标识
        /// </summary>
        /// <returns></returns>
        public override DataTable GetDefPriceID(string DbName)
        {
            // Member price codes are those with membertype '2'; a null deletedflag counts as not
            // deleted.
            string strSql = @"select Price, PriceID from Price where membertype='2' and isnull(deletedflag,0)=0 ";
            DataTable dtNew = SQLDBManger.getDbHelper(DbName).Query(strSql).Tables[0];
            return dtNew;
        }
        /// <summary>
        /// 修改
        /// </summary>
        /// <returns></returns>
        public override bool UploadImageSeals(string imgsrc, byte[] imgimageBytes, string DBName)
        {
            // The format string has no placeholders, so string.Format just returns the
            // concatenated text; the SYSType member is inserted by name, because concatenating an
            // enum calls its ToString.
            string strSqlD = string.Format(@"delete from bridavik_VIP_reportdesign where reportname='alert200901' and reporttype= '" + SYSType.千里眼系统 + "'");
            // The delete text and the image bytes both go to the helper's Write; the host row is
            // updated only if Write returns a positive count, otherwise false is returned and
            // Reserved1 is left unchanged.
            if (SQLDBManger.getDbHelper(DBName).Write(strSqlD, imgimageBytes) > 0)
            {
                // Stores imgsrc, with quotes escaped, in Reserved1 of the LORLANIA host row for
                // this SYSType.
                strSqlD = string.Format(@"update bridavik_host set Reserved1='{0}' where sysType='" + SYSType.分店名称 + @"' and hostname='LORLANIA'", SafeSql(imgsrc));
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSqlD) > 0;
            }
            return false;
        }

        public override bool UploadImageSealsGy(string imgsrc, byte[] imgimageBytes, string DBName)
        {
            // Unlike UploadImageSeals, no report-design statement runs here; the result depends
            // only on whether the host row for the other SYSType exists.
            string strSqlD = string.Format(@"update bridavik_host set Reserved1='{0}' where sysType='" + SYSType.共享名称 + @"' and hostname='LORLANIA'", SafeSql(imgsrc));

            if (SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSqlD) > 0)
            {
                return true;
            }
            return false;
        }
        public override bool DelImageSeals(string DBName)
        {
            string strSqlD = string.Format(@"delete from bridavik_VIP_reportdesign where reportname='alert200901' and reporttype= '" + SYSType.千里眼系统 + "'");
            // If no matching report-design row existed, the delete affects 0 rows, so Reserved1
            // keeps its old value and false is returned.
            if (SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSqlD) > 0)
            {
                strSqlD = string.Format(@"update bridavik_host set Reserved1=NULL where sysType='" + SYSType.分店名称 + @"' and hostname='LORLANIA'");
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSqlD) > 0;
            }
            return false;
        }
        public override bool DelImageSealsGy(string DBName)
        {
            // Clears Reserved1 on the host row for the other SYSType; returns false when that row
            // is not found.
            string strSqlD = string.Format(@"update bridavik_host set Reserved1=NULL  where sysType='" + SYSType.共享名称 + @"' and hostname='LORLANIA'");

            if (SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSqlD) > 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 获取价格代码优先级
        /// </summary>
        /// <returns></returns>
        public override DataTable GetPricePriority(string DBName)
        {
            // Only active (Status '1') and undeleted price codes, in ascending Sort order;
            // PricePrioritySetMove receives Pricekey/Sort pairs taken from this list.
            string strSql = @"select Pricekey,Sort,PriceCode from price where ISNULL(deletedflag,0)=0 and Status='1' order by sort";
            DataTable dtNew = SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
            return dtNew;
        }
        /// <summary>
        /// 将要移动的行和上面的或者下面的行交换位置
        /// </summary>
        /// <param name="Pricekey"></param>
        /// <param name="Sort"></param>
        /// <param name="Pricekeyon"></param>
        /// <param name="Sorton"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool PricePrioritySetMove(string Pricekey, string Sort, string Pricekeyon, string Sorton, string DBName)
        {
            // If any of the four values is null or empty, false is returned without touching the
            // database; a non-numeric Sort or Sorton makes Convert.ToInt32 throw FormatException.
            if (!string.IsNullOrEmpty(Sort) && !string.IsNullOrEmpty(Pricekey) && !string.IsNullOrEmpty(Sorton) && !string.IsNullOrEmpty(Pricekeyon))
            {
                // Swaps two neighbours by shifting each one step: with Sort=5 for the row moving
                // up and Sorton=4 for the row above it, the rows get 4 and 5.
                string strSql = string.Format(@"Update Price Set Sort ={0} where pricekey ='{1}' ", Convert.ToInt32(Sort) - 1, SafeSql(Pricekey));//Up
                strSql += string.Format(@"Update Price Set Sort ={0} where pricekey ='{1}' ", Convert.ToInt32(Sorton) + 1, SafeSql(Pricekeyon));//Down
                // true only when the count reported for the two-statement batch is above 1.
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 1;
            }
            return false;
        }
        #endregion

    }
}
