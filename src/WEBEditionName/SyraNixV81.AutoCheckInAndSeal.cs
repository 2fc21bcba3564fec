/*
 * Builds SQL text by concatenation and runs it through the helper that SQLDBManger.getDbHelper
 * returns for the DBName passed into each method. It covers several settings areas: operator
 * accounts with their database logins and users, the daily cash-count operator list, and the times
 * kept in hiddevice rows selected by icode. It also covers front-desk settings, default price
 * parameters, the seal image and the price-priority order. Values taken from callers go through
 * EscapeSqlText or EscapeSqlName before they are concatenated, except the raw where clause given
 * to GetNewAutoCheckInPersonList. The seal upload and delete methods run two statements in order,
 * and the second runs only when the first changed at least one row.
 */
using System;
using System.Web;
using System.Data;
using System.Text;
using DBUtility.DBManager;

namespace DBUtility.WEBEditionName
{
    /// <summary>
    /// 食在餐厅标准版8.1
    /// </summary>
    public partial class SyraNixV81 : BaseWEBEditionName
    {
        /// <summary>
        /// Doubles every single quote so the value can sit inside a '...' literal, for example
        /// O'Neil becomes O''Neil. A null input returns null, and C# concatenation turns that null
        /// into an empty string.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Doubles every closing bracket so the value can sit inside a [...] identifier, for
        /// example a]b becomes a]]b, which [a]]b] reads back as a]b.
        /// </summary>
        private static string EscapeSqlName(string value)
        {
            return value == null ? null : value.Replace("]", "]]");
        }

        #region 系统设置
        /// <summary>
        /// 修改系统操作用户
        /// </summary>
        /// <param name="OperationType">操作类型</param>
        /// <param name="SysType">操作类型</param>
        /// <param name="LoginID">登录用户</param>
        /// <param name="LoginName">登录姓名（拼音）</param>
        /// <param name="PassWord">密码</param>
        /// <param name="empore">用户名称（中文）</param>
        /// <param name="loginset">用户权限</param>
        /// <param name="Comment">备注</param>
        /// <param name="DBName">餐厅缓存</param>
        /// <returns></returns>
        public override int NewOrUpdateUser(string OperationType, int SysType, string LoginID, string LoginName, string PassWord, string empore, string loginset, string Comment,string DBName)
        {
            StringBuilder str_sql = new StringBuilder();
            // empore must contain a comma: part 0 goes to empre and part 1 to empore. For example,
            // "A,B" gives empre A and empore B. Without a comma, index 1 throws
            // IndexOutOfRangeException, and a null empore throws before any SQL is built.
            string[] sZHName = empore.Split(',');
            // Equals is case-sensitive, so "new" matches neither branch. Any value other than NEW
            // or UPDATE leaves the builder empty, and an empty batch is sent.
            if (!string.IsNullOrEmpty(OperationType) && OperationType.Equals("NEW"))
            {
                // New employees start with State '0', and sdttime is the server's local time
                // formatted as text.
                str_sql.Append("INSERT INTO [DataTransaction].dbo.sysEmployee(sysType,LoginID,LoginName,empre,empore,password,loginet,sdttime,comment,State)VALUES('"
                    + SysType + "','" + EscapeSqlText(LoginID) + "','" + EscapeSqlText(LoginName) + "','" + EscapeSqlText(sZHName[0]) + "','" + EscapeSqlText(sZHName[1]) + "','" + EscapeSqlText(PassWord) + "','" + EscapeSqlText(loginset) + "','" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "','" + EscapeSqlText(Comment) + "','0');");
                // Removes any old userlevel rows for this login, then drops the SyraNixV5 database
                // user only if a principal with that name exists. After USE, the batch runs in
                // SyraNixV5, which is why the next statement names [DataTransaction] explicitly.
                str_sql.Append("delete from [DataTransaction].dbo.userlevel where loginid='" + EscapeSqlText(LoginID) + "';" +
                    "USE SyraNixV5;IF DATABASE_PRINCIPAL_ID(N'" + EscapeSqlText(LoginID) + "') IS NOT NULL DROP USER [" + EscapeSqlName(LoginID) + "];");
                // Gives the new login a single userlevel row with billtype 'A'.
                str_sql.Append(string.Format("insert into [DataTransaction].dbo.userlevel(loginid ,inputtime,billtype) values('" + EscapeSqlText(LoginID) + "','" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "','A');"));
            }
            else if (!string.IsNullOrEmpty(OperationType) && OperationType.Equals("UPDATE"))
            {
                // Resets billtype to 'A' on update. The employee row is matched by the same
                // LoginID it writes, so this branch cannot change a login's ID.
                str_sql.Append("update [DataTransaction].dbo.userlevel set billtype='A' where loginid='" + EscapeSqlText(LoginID) + "';");
                str_sql.Append("update [DataTransaction].dbo.sysEmployee set LoginID='" + EscapeSqlText(LoginID) + "',LoginName='" + EscapeSqlText(LoginName) + "',empre='" + EscapeSqlText(sZHName[0]) + "',empore='" + EscapeSqlText(sZHName[1]) + "',loginet='" + EscapeSqlText(loginset) + "',password='" + EscapeSqlText(PassWord) + "',comment='" + EscapeSqlText(Comment) + "' where [LoginID]='" + EscapeSqlText(LoginID) + "';");
                // Sets the server login's default database to SyraNixV5 and turns off its password
                // policy check.
                str_sql.Append("ALTER LOGIN [" + EscapeSqlName(LoginID) + "] WITH DEFAULT_DATABASE = [SyraNixV5];ALTER LOGIN [" + EscapeSqlName(LoginID) + "] WITH CHECK_POLICY = OFF;");
                // Recreates the database user in SyraNixV5, then adds it to db_owner with default
                // schema dbo. The next two lines repeat this in DataTransaction.
                str_sql.Append("USE SyraNixV5;DROP USER [" + EscapeSqlName(LoginID) + "];CREATE USER [" + EscapeSqlName(LoginID) + "];");
                str_sql.Append("ALTER ROLE [db_owner] ADD MEMBER [" + EscapeSqlName(LoginID) + "];ALTER USER [" + EscapeSqlName(LoginID) + "] WITH DEFAULT_SCHEMA = [dbo];");
                str_sql.Append("USE DataTransaction;DROP USER [" + EscapeSqlName(LoginID) + "];CREATE USER [" + EscapeSqlName(LoginID) + "];");
                str_sql.Append("ALTER ROLE [db_owner] ADD MEMBER [" + EscapeSqlName(LoginID) + "];ALTER USER [" + EscapeSqlName(LoginID) + "] WITH DEFAULT_SCHEMA = [dbo];");
            }
            // Every statement of the chosen branch goes in one batch, and the method returns
            // whatever ExcueNoQuery reports for it.
            return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(str_sql.ToString());
        }
        #endregion

        #region 日点钞操作
        /// <summary>
        /// 查询每天日点钞的人
        /// </summary>
        /// <param name="page"></param>
        /// <param name="pagesize"></param>
        /// <param name="count"></param>
        /// <param name="DBName">餐厅数据库缓存</param>
        /// <returns></returns>
        public override DataTable GetAutoCheckInList(int page, int pagesize, ref int count, string DBName)
        {
            // count receives the total rows of the view, independent of the page requested.
            string str_sql = @"select count(0) from [DataTransaction].dbo.vwcountpeople";
            count = int.Parse(SQLDBManger.getDbHelper(DBName).GetFirstCell(str_sql).ToString());
            StringBuilder strSql = new StringBuilder();
            // page is a row offset, not a page number: with page 20 and pagesize 10, the inner
            // query takes icodes numbered 21 to 30 in descending order. The outer query then
            // returns view rows whose Num, as varchar, matches one of them.
            strSql.Append("SELECT Num,Flag from [DataTransaction].dbo.vwcountpeople WHERE CONVERT(varchar,Num) in (select top " + pagesize + @" icode from (select ROW_NUMBER() OVER( ORDER BY icode desc) rn,icode from [DataTransaction].dbo.vwcountpeople ) as A where rn>" + page + " ORDER BY icode desc )");
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
        /// <summary>
        /// 获取所有自动日点钞操作人
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetALLAutoCheckInList(string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select Num,Flag from [DataTransaction].dbo.vwcountpeople");
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
        /// <summary>
        /// 获取自动日点钞是在什么时间
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetTimeSpanSign(string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // The icode 5 row of hiddevice holds the auto cash-count time in its num column.
            strSql.Append("select num from [DataTransaction].dbo.hiddevice where icode=5  ");
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
        /// <summary>
        /// 修改自动日点钞的时间
        /// </summary>
        /// <param name="tine"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int UpdateTimeSpanSign(string tine, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Stores tine as text in the icode 5 row and returns the affected row count, which is
            // 0 if that row is absent.
            strSql.Append("update [DataTransaction].dbo.hiddevice set   num='" + EscapeSqlText(tine) + "'    where icode=5 ");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }
        /// <summary>
        /// 获取说有打印的配置表
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetTimeset(string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Returns every timeset row with all columns.
            strSql.Append("select * from [DataTransaction].dbo.timeset  ");
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
        /// <summary>
        /// 修改打印时间
        /// </summary>
        /// <param name="tine"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int UpdateTimeset(string tine, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // This writes hiddevice row icode 14, not the timeset table that GetTimeset reads.
            strSql.Append("update [DataTransaction].dbo.hiddevice set   num='" + EscapeSqlText(tine) + "'    where icode=14 ");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }
        /// <summary>
        /// 从自动点钞用户删除
        /// </summary>
        /// <param name="LoginID"></param>
        /// <param name="Num"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int DeleteAutoCheckInPerson(string LoginID, string Num, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Deletes only rows matching both icode and num, so a mismatched pair deletes nothing
            // and returns 0.
            strSql.Append("delete from [DataTransaction].dbo.hiddevice where icode='" + EscapeSqlText(LoginID) + "' and num='" + EscapeSqlText(Num) + "'");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }
        /// <summary>
        /// 添加自动日点钞用户
        /// </summary>
        /// <param name="Operation"></param>
        /// <param name="LoginID"></param>
        /// <param name="LoginName"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int UpdateAutoCheckInPerson(string Operation, string[] LoginID, string[] LoginName, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Inserts happen only when Operation is null or empty; any other value sends an empty
            // batch. LoginName needs at least as many elements as LoginID, or indexing throws.
            if (string.IsNullOrEmpty(Operation))
            {
                for (int i = 0; i < LoginID.Length; i++)
                {
                    // Each LoginID and LoginName pair becomes one hiddevice row, with icode as the
                    // ID and num as the name, all in a single batch.
                    strSql.Append("insert into [DataTransaction].dbo.hiddevice(icode,num) values('" + EscapeSqlText(LoginID[i]) + "','" + EscapeSqlText(LoginName[i]) + "');");

                }
            }
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        /// <summary>
        /// 修改日点钞打印时间
        /// </summary>
        /// <param name="begindate"></param>
        /// <param name="enddate"></param>
        /// <param name="weeks"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int updatedata(string begindate, string enddate, string weeks, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // There is no WHERE, so every datecheck row takes the same begindate, enddate and
            // weeks.
            strSql.Append("update [DataTransaction]..datecheck set begindate= '" + EscapeSqlText(begindate) + "',enddate='" + EscapeSqlText(enddate) + "' ,weeks='" + EscapeSqlText(weeks) + "'");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }
        /// <summary>
        /// 是否已经添加
        /// </summary>
        /// <param name="LoginID"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int isrecord(string LoginID, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // The row count is the answer: 0 means the ID is not in the view, and duplicates give
            // more than 1.
            strSql.Append("select Num from [DataTransaction].dbo.vwcountpeople WHERE Num ='" + EscapeSqlText(LoginID) + "'");
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0].Rows.Count;
        }
        /// <summary>
        /// 获取特定日期内所有员工日点签名
        /// </summary>
        /// <param name="where"></param>
        /// <param name="DBName"></param>
        /// <param name="page"></param>
        /// <param name="pagesize"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public override DataTable GetNewAutoCheckInPersonList(int page, int pagesize, ref int count, string @where, string DBName)
        {
            // @where is inserted unescaped, so the caller must pass a complete SQL condition.
            // sysemployee and syssendnumber are unqualified and resolve in the helper's current
            // database. count counts joined rows, not dates.
            string str_sql = "SELECT COUNT(0) FROM [SyraNixV5]..hiddevice h left join sysemployee s on h.icode=s.LoginID left join [dbo].syssendnumber y on h.Num=y.num where " + @where;
            count = int.Parse(SQLDBManger.getDbHelper(DBName).GetFirstCell(str_sql).ToString());
            StringBuilder strSql = new StringBuilder();
            // {0} is the condition, {1} the page size and {2} the row offset. The inner query
            // numbers rows by Num descending, turns Recdate into a yyyy/mm/dd string (style 111)
            // and keeps pagesize of those date strings after the offset. The outer query returns
            // every row on those dates, so one page can hold more rows than pagesize, and the
            // outer filter applies the date only.
            strSql.Append(string.Format("select s.empore,y.vipnum,h.Num,h.recdate from  [SyraNixV5]..hiddevice h left join sysemployee s on h.icode=s.LoginID left join [dbo].syssendnumber y on h.Num=y.num WHERE convert(NVARCHAR(10),Recdate,111) in (select top {1} icode from (select ROW_NUMBER() OVER( ORDER BY h.Num desc) rn,convert(NVARCHAR(10),h.Recdate,111) as icode from  [SyraNixV5]..hiddevice h left join sysemployee s on h.icode=s.LoginID  left join [dbo].syssendnumber y on h.Num=y.num where {0}) as A where rn>{2} ORDER BY icode desc ) ", @where, pagesize, page));
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// 获取用户
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetUserList(string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Lists only rows with State 0 whose loginet differs from 超级管理员.
            strSql.Append("select LoginID,LoginName,empore from [SyraNixV5]..sysEmployee where [State] = 0  and  loginet <> '超级管理员' ");
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
        #endregion

        #region 前台风格设置

        #region 前台风格设置-警告参数设置
        /// <summary>
        /// 查询前台警告连接用户设置
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetAlertUserConfiguration(string DBName)
        {
            // Returns every row of the alert user configuration table.
            StringBuilder query_Sql =
                new StringBuilder(@"select * from [DataTransaction].[dbo].[sysalertuserconfiguration]");
            return SQLDBManger.getDbHelper(DBName).Query(query_Sql.ToString()).Tables[0];
        }
        #endregion

        #region 前台风格设置-前台全局设置
        /// <summary>
        /// 查询 前台风格全局设置集合
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetFrontDeskGlobalConfiguration(string DBName)
        {
            // The table is named without a database, so it is read from the helper's default
            // database.
            StringBuilder query_Sql =
                new StringBuilder(@"SELECT * FROM [dbo].[sysfrontdesk]");
            return SQLDBManger.getDbHelper(DBName).Query(query_Sql.ToString()).Tables[0];
        }
        /// <summary>
        /// 保存设置
        /// </summary>
        /// <param name="DBName"></param>
        /// <param name="TypeName"></param>
        /// <param name="TypeValues"></param>
        /// <returns></returns>
        public override bool SaveSetting(string DBName, string TypeName, string TypeValues)
        {
            // Matches on the column spelled Tpye. It returns true when at least one row changed,
            // so an unknown TypeName gives false.
            StringBuilder query_Sql =
                new StringBuilder(string.Format(@"update [dbo].sysfrontdesk set [Values] = '{0}' where Tpye = '{1}'", EscapeSqlText(TypeValues), EscapeSqlText(TypeName)));
            if (SQLDBManger.getDbHelper(DBName).ExcueNoQuery(query_Sql.ToString()) > 0)
            {
                return true;
            }
            return false;
        }
        #endregion

        #endregion
        #region 价格方案

        #region 价格方案-价格方案
        /// <summary>
        /// 获取默认价格方案名称
        /// </summary>
        /// <param name="DbName">缓存</param>
        /// <returns></returns>
        public override DataTable GetDefPriceID(string DbName)
        {
            // Returns up to three name and value rows, one for each listed parameter present in
            // Sys_Parameter.
            string strSql = @"SELECT ParameterName,Parameters FROM Sys_Parameter WHERE ParameterName IN ('DefPriceID','DefCutOfPayID','DefPriceName')";
            return SQLDBManger.getDbHelper(DbName).Query(strSql).Tables[0];
        }
        #endregion
        #endregion

        #region 印章
        #region 新印章上传
        /// <summary>
        /// 上传印章
        /// </summary>
        /// <param name="imgsrc"></param>
        /// <param name="imgimageBytes"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool UploadImageSeals(string imgsrc, byte[] imgimageBytes, string DBName)
        {
            // The image bytes are passed to Write beside the @img placeholder rather than
            // concatenated. Without a WHERE, every syscompany row receives the image.
            string str_sql = string.Format("update [DataTransaction].[dbo].[syscompany] SET CompanyImg=@img");
            if (SQLDBManger.getDbHelper(DBName).Write(str_sql, imgimageBytes) > 0)
            {
                // The stored path in ChnDapCom row 1001 is updated only after the image write
                // changed a row. There are two separate calls, so the image can stay stored while
                // the method returns false.
                str_sql = string.Format("update [SyraNixV5].dbo.chndapcom set img='{0}' where id=1001", EscapeSqlText(imgsrc));
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(str_sql) > 0;
            }
            return false;
        }
        /// <summary>
        /// 更新印章地址
        /// </summary>
        /// <param name="imgsrc"></param>
        /// <param name="imgimageBytes"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool UploadImageSealsGy(string imgsrc, byte[] imgimageBytes, string DBName)
        {
            // Updates only the path in row 1001 and returns true when that row changed.
            string str_sql = string.Format("update [SyraNixV5].dbo.chndapcom set img='{0}' where id=1001", EscapeSqlText(imgsrc));
            if (SQLDBManger.getDbHelper(DBName).ExcueNoQuery(str_sql) > 0)
            {
                return true;
            }
            return false;
        }
        #endregion

        #region 删除印章
        /// <summary>
        /// 删除印章
        /// </summary>
        /// <returns></returns>
        public override bool DelImageSeals(string DBName)
        {
            // Clears the image in every syscompany row first. If no row changes, the path in
            // ChnDapCom is left as it is and false is returned.
            string str_sql = string.Format("update [DataTransaction].[dbo].[syscompany] SET CompanyImg=NULL");
            if (SQLDBManger.getDbHelper(DBName).ExcueNoQuery(str_sql) > 0)
            {
                str_sql = string.Format("UPDATE [SyraNixV5].[dbo].[ChnDapCom] SET img = NULL WHERE Id = '1001'");
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(str_sql) > 0;
            }
            return false;
        }
        /// <summary>
        /// 删除印章
        /// </summary>
        /// <returns></returns>
        public override bool DelImageSealsGy(string DBName)
        {
            // Clears only the path in row 1001, leaving syscompany untouched.
            string str_sql = string.Format("UPDATE [SyraNixV5].[dbo].[ChnDapCom] SET img = NULL WHERE Id = '1001'");
            if (SQLDBManger.getDbHelper(DBName).ExcueNoQuery(str_sql) > 0)
            {
                return true;
            }
            return false;
        }
        #endregion
        #endregion

        #region 取价优先级设置
        /// <summary>
        /// 获取取价优先级设置信息
        /// </summary>
        /// <returns></returns>
        public override DataTable GetPricePriority(string DBName)
        {
            // Returns the whole CountPriority table with all columns.
            string str_sql = "SELECT * FROM [DataTransaction]..CountPriority";
            return SQLDBManger.getDbHelper(DBName).Query(str_sql).Tables[0];
        }
        /// <summary>
        /// 取价优先级设置迁移
        /// </summary>
        /// <param name="Pricekey">passkey</param>
        /// <param name="Sort">Serialnumber</param>
        /// <param name="Pricekeyon">需要交换的passkey</param>
        /// <param name="Sorton">需要交换的 Serialnumber</param>
        /// <param name="DBName">餐厅标识</param>
        /// <returns></returns>
        public override bool PricePrioritySetMove(string Pricekey, string Sort, string Pricekeyon, string Sorton, string DBName)
        {
            // All four values must be non-empty, or false is returned without touching the
            // database. Sort and Sorton must parse as integers, or Convert.ToInt32 throws
            // FormatException.
            if (!string.IsNullOrEmpty(Sort) && !string.IsNullOrEmpty(Pricekey) && !string.IsNullOrEmpty(Sorton) && !string.IsNullOrEmpty(Pricekeyon))
            {
                // Moves Pricekey one place earlier and Pricekeyon one place later. For example, if
                // Pricekey is at 3 and Pricekeyon at 2, the result is 2 and 3, a swap when the
                // caller passes adjacent neighbours.
                string sql = string.Format("UPDATE [DataTransaction].[dbo].[CountPriority] SET Serialnumber = '{0}'  WHERE PassKey='{1}';",
                            (Convert.ToInt32(Sort) - 1), EscapeSqlText(Pricekey));
                sql += string.Format("UPDATE [DataTransaction].[dbo].[CountPriority] SET Serialnumber = '{0}'  WHERE PassKey='{1}';",
                            (Convert.ToInt32(Sorton) + 1), EscapeSqlText(Pricekeyon));
                // True only when ExcueNoQuery reports more than one affected row for the
                // two-statement batch.
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 1;
            }
            return false;
        }
        #endregion

    }
}
