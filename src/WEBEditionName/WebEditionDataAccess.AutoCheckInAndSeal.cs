/*
 * Partial data-access class that builds SQL text by string concatenation and runs it through the
 * helper returned by DBManager.SQLDBManger.getDbHelper(DBName), fetched anew in each method. It
 * handles login rows in sys_login, auto check-in rows in SYS_FORM (listing, paging, insert, delete
 * and batch marking as READ), named settings in SYS_MENU, the seal image, and price priority rows
 * in SYS_CUSTOMER and SYS_SETCOMBO. Most string arguments pass through SqlValue before being
 * placed inside quoted literals. The where argument of GetNewAutoCheckInPersonList is appended as
 * given, so callers pass SQL text there. No state is kept between calls.
 */
using System.Text;
using System.Data;
using System;
using System.Data.SqlClient;
using DBUtility.DBManager;

namespace DBUtility.WEBEditionName
{
    /// <summary>
    /// 数据库操作
    /// </summary>
    public partial class WebEditionDataAccess : BaseWEBEditionName
    {
        /// <summary>
        /// 删除、新增、修改用户信??
        /// </summary>
        /// <see cref="OperationType">操作类???增：Add；修改：Update】</see>
        /// <see cref="SysType">系统权限???默认0</see>
        /// <see cref="LoginID">用户??</see>
        /// <see cref="LoginName">用户姓名</see>
        /// <see cref="PassWord">密码</see>
        /// <see cref="empore">是否启用??0.禁用；1.启用???</see>
        /// <see cref="loginset">用户级别???实习、专科、本科、研究生?????</see>
        /// <see cref="Comment">备注</see>
        /// <returns></returns>
        public override int NewOrUpdateUser(string OperationType, int SysType, string LoginID, string LoginName, string PassWord, string empore, string loginset, string Comment, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            string pe = empore;
            // empore is split on commas and aa[0] and aa[1] are both read below, so it must hold
            // at least one comma: "1,2" gives aa[0]="1" and aa[1]="2", while "1" throws
            // IndexOutOfRangeException and null throws NullReferenceException.
            string[] aa = pe.Split(',');
            // Only the exact, case-sensitive values "Add" and "Update" pick a branch; any other
            // value leaves sb empty, and the empty text is still passed to ExcueNoQuery.
            if (!string.IsNullOrEmpty(OperationType) && OperationType.Equals("Add"))
            {
                sb.Append("insert into   sys_login" + "(sysType,LoginID,LoginName,passWord,empore,loginset,comment  /**/,LoginID) values(" + "" + SysType + ",'" + SqlValue(LoginID) + "','" + SqlValue(LoginName) + "','" + SqlValue(aa[0]) + "','" + SqlValue(aa[1]) + "','" + SqlValue(PassWord) + "','" + SqlValue(loginset) + "','" + SqlValue(Comment) + "' /**/,");
                // The inline subquery takes MAX(SEQ)+1 over sys_login, with isnull giving 1 on an
                // empty table; for example, a current maximum of 41 yields 42.
                sb.Append("'" + SqlValue(LoginID) + "'" +
                    ",(select NAME from (select isnull(MAX(SEQ),0)+1 as NAME from sys_login)sto),'" + SqlValue(LoginID) + "'");
                // The current local time uses the "G" format of the current culture. The outer
                // string.Format takes the built text as its format string, so a LoginID containing
                // a brace makes it throw FormatException.
                sb.Append(string.Format(",'" + SqlValue(LoginID) + "','" + string.Format("{0:G}", DateTime.Now) + "')"));
            }
            else if (!string.IsNullOrEmpty(OperationType) && OperationType.Equals("Update"))
            {
                // Each statement ends with a space and no separator, so all seven go to the server
                // as one batch, and alterdate is stamped before the other columns change.
                sb.Append("update sys_login set alterdate = getdate() where LoginID = '" + SqlValue(LoginID) + "' ");
                // Here aa[0] is written to empore and aa[1] to loginset, and the row is matched on
                // the same LoginID that is written, so the key keeps its value.
                sb.Append("update sys_login set LoginID='" + SqlValue(LoginID) + "',LoginName='" + SqlValue(LoginName) + "',empore='" + SqlValue(aa[0]) + "',loginset='" + SqlValue(aa[1]) + "',passWord='" + SqlValue(PassWord) + "',comment='" + SqlValue(Comment) + "' where LoginID = '" + SqlValue(LoginID) + "' ");
                sb.Append("update SYS_FORM set LOGINID='" + SqlValue(LoginID) + "' where LOGINID = '" + SqlValue(LoginID) + "' ");
                // Unlike the lines around it, this statement matches SYS_AUTOUSERS rows on ALTERER
                // and writes their LOGINID column.
                sb.Append("update SYS_AUTOUSERS set LOGINID='" + SqlValue(LoginID) + "' where ALTERER = '" + SqlValue(LoginID) + "' ");
                sb.Append("update SYS_AUTOUSERS set ALTERER='" + SqlValue(LoginID) + "' where ALTERER = '" + SqlValue(LoginID) + "' ");
                sb.Append("update SYS_FORM set ALTERER='" + SqlValue(LoginID) + "' where ALTERER = '" + SqlValue(LoginID) + "' ");
                sb.Append("update sys_login set alterer='" + SqlValue(LoginID) + "' where LoginID = '" + SqlValue(LoginID) + "'");
            }
            // Returns whatever ExcueNoQuery reports for the whole batch.
            return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
        }

        /// <summary>
        /// 得到自动签到用户列表（计费使用）
        /// </summary>
        /// <see cref="page">当前页</see>
        /// <see cref="pagesize">每页显示记录数</see>
        /// <see cref="count">总记录数</see>
        /// <returns></returns>
        public override DataTable GetAutoCheckInList(int page, int pagesize, ref int count, string DBName)
        {
            // Counts the distinct (ALTERER, ALTERDATE) groups among SYS_FORM rows that are READ,
            // have an ALTERDATE and were altered by their own LOGINID. The inner query yields one
            // row per group, and the outer count(*) counts those rows.
            string sb = string.Format("select count(*) from (SELECT count(*) as 数量 FROM [SYS_FORM] AUTOUSERS WHERE ALTERDATE IS NOT NULL AND STATE ='READ' AND AUTOUSERS.ALTERER = AUTOUSERS.LOGINID GROUP BY ALTERER,ALTERDATE) SS ");
            // count receives the total number of groups, so callers can work out the number of
            // pages; the cast unboxes the int that COUNT(*) returns.
            count = (int)DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(sb);
            StringBuilder sb1 = new StringBuilder();
            // The same groups are numbered by date, newest first, and the rows with rowNumber
            // above (page-1)*pagesize are kept, top pagesize of them. For example, page=3 and
            // pagesize=20 give rows 41 to 60, while page 0 or 1 gives the first page.
            sb1.Append(string.Format("SELECT top  {0} * FROM (select *,ROW_NUMBER() OVER(order by 日期 DESC) as rowNumber FROM (SELECT ALTERDATE as 日期,COUNT(*) as 条数 ,ALTERER as 修改??FROM [SYS_FORM] AUTOUSERS WHERE ALTERDATE IS NOT NULL AND STATE ='READ' AND AUTOUSERS.ALTERER = AUTOUSERS.LOGINID GROUP BY ALTERER,ALTERDATE) SS )XM where rowNumber > ({1}-1)* {0}", pagesize, page));
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(sb1.ToString()).Tables[0];
        }

        /// <summary>
        /// 得到自动签到用户列表（不在分页）
        /// </summary>
        /// <returns></returns>
        public override DataTable GetALLAutoCheckInList(string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // The comma join keeps only SYS_AUTOUSERS rows whose ALTERER matches a LOGINID in
            // SYS_login, and returns every column of both tables.
            sb.Append("select * from SYS_AUTOUSERS AUTOUSERS,SYS_login SYS_login where AUTOUSERS.ALTERER=SYS_login.LOGINID");
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }

        /// <summary>
        /// 得到自动签到时间段
        /// </summary>
        /// <returns></returns>
        public override DataTable GetTimeSpanSign(string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // Reads the setting stored under the name 'TimeSpanSign'; the returned table is empty
            // if no such row exists.
            sb.Append("SELECT [value] From SYS_MENU Where  Name='TimeSpanSign'");
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];

        }

        /// <summary>
        /// 修改自动签到时间段
        /// </summary>
        /// <returns></returns>
        public override int UpdateTimeSpanSign(string tine, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // This only updates an existing row; if no 'TimeSpanSign' row exists, nothing is
            // inserted.
            sb.Append(string.Format("update sys_menu set [value]='{0}' where name='TimeSpanSign'", SqlValue(tine)));
            return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
        }

        /// <summary>
        /// 得到自动签到时间段
        /// </summary>
        /// <returns></returns>
        public override DataTable GetTimeset(string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // Same pattern as GetTimeSpanSign, but for the row named 'TimeSet'.
            sb.Append("SELECT [value] From SYS_MENU Where  Name='TimeSet'");
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];

        }

        /// <summary>
        /// 修改自动签到时间段
        /// </summary>
        /// <returns></returns>
        public override int UpdateTimeset(string tine, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // Same pattern as UpdateTimeSpanSign: it updates only an existing 'TimeSet' row.
            sb.Append(string.Format("update sys_menu set [value]='{0}' where name='TimeSet'", SqlValue(tine)));
            return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
        }

        /// <summary>
        /// 删除自动签到??
        /// </summary>
        /// <returns></returns>
        public override int DeleteAutoCheckInPerson(string LoginID, string Num, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // Deletes the check-in rows for one login on one date; Num is compared as a quoted
            // literal against ALTERDATE.
            sb.Append("DELETE FROM SYS_FORM" + " WHERE LoginID='" + SqlValue(LoginID) + "' and ALTERDATE='" + SqlValue(Num) + "'" + "");
            return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
        }

        /// <summary>
        /// 根据主键更新自动签到??
        /// </summary>
        /// <see cref="Operation">操作类???增：Add；修改：Update】</see>
        /// <see cref="LoginID">用户??</see>
        /// <see cref="LoginName">用户姓名</see>
        /// <see cref="DBName">数据库名称</see>
        /// <returns></returns>
        public override int UpdateAutoCheckInPerson(string Operation, string[] LoginID, string[] LoginName, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // Inserts run only when Operation is null or empty, with one statement per index.
            // LoginName must be at least as long as LoginID, or an IndexOutOfRangeException is
            // thrown.
            if (string.IsNullOrEmpty(Operation))
            {
                for (int i = 0; i < LoginID.Length; i++)
                {
                    // id is computed from MAX(SEQ)+1 over SYS_FORM when each insert runs; the
                    // statements are joined into one batch with leading spaces.
                    sb.Append(" insert into SYS_FORM" + "(id,loginid,loginname) values((select NAME from (select isnull(MAX(SEQ),0)+1 as NAME from SYS_FORM)sto),'" + SqlValue(LoginID[i]) + "','" + SqlValue(LoginName[i]) + "')");
                }
            }
            if (!string.IsNullOrEmpty(Operation))
            {
                sb.Append("");
            }
            return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
        }

        /// <summary>
        /// 修改单日批量自动签到
        /// </summary>
        /// <returns></returns>
        public override int updatedata(string begindate, string enddate, string weeks, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // Marks every not-yet-READ row whose ENDDATE starts with enddate and whose weeks
            // contains weeks: it sets ALTERDATE to begindate (with a leading space in the
            // literal), STATE to READ and ALTERER to LOGINID. This makes those rows meet the
            // filter of GetAutoCheckInList. % and _ in the arguments act as LIKE wildcards, since
            // SqlValue only doubles quotes, and an empty weeks matches any non-null weeks.
            sb.Append(" update  SYS_FORM   set ALTERDATE='" + " " + "" + SqlValue(begindate) + "',STATE='READ',ALTERER=LOGINID WHERE  STATE!='READ' and ENDDATE like '" + SqlValue(enddate) + "%' and [weeks] like '%" + SqlValue(weeks) + "%'");
            return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
        }

        /// <summary>
        /// 判断用户是否存在??
        /// </summary>
        /// <see cref="LoginID">??</see>
        /// <returns></returns>
        public override int isrecord(string LoginID, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // Loads every matching SYS_FORM row just to count them; the result is 0 when the login
            // has no check-in row.
            sb.Append("select * from SYS_FORM" + " where LoginID='" + SqlValue(LoginID) + "'" + "");
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0].Rows.Count;
        }

        /// <summary>
        /// 得到自动签到用户列表(分页)
        /// </summary>
        /// <see cref="page">当前页</see>
        /// <see cref="pagesize">每页显示记录数</see>
        /// <see cref="count">总记录数</see>
        /// <returns></returns>
        public override DataTable GetNewAutoCheckInPersonList(int page, int pagesize, ref int count, string where, string DBName)
        {
            // The where text is appended after "1=1", so it must begin with AND. This count covers
            // SYS_FORM rows only, without the SYS_LOGIN join and the SYSTYPE/LOGINNAME filters
            // that the page query applies.
            string sb = "select COUNT(*) from SYS_FORM Where 1=1 " + where + "";
            count = (int)DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(sb);
            StringBuilder sb1 = new StringBuilder();
            // Placeholders: {0} is where, {1} is pagesize and {2} is page. The page is found by
            // excluding the first pagesize*(page-1) SEQ values in SEQ order and taking the next
            // pagesize; for example, page 2 with size 10 skips 10 and returns the following 10.
            sb1.Append(string.Format("SELECT top {1} AUTOUSERS.*,login.SEQ FROM SYS_FORM AUTOUSERS ,(SELECT * FROM SYS_LOGIN" + " WHERE SYSTYPE !='1' " + "and LOGINNAME<>'USAU') LOGIN  where   AUTOUSERS.LOGINID=login.LOGINID {0} and AUTOUSERS.SEQ not in (SELECT top ({1}*({2}-1))   AUTOUSERS.SEQ FROM SYS_FORM AUTOUSERS ,(SELECT * FROM SYS_LOGIN where SYSTYPE !='1' and LOGINNAME<>'USAU') LOGIN  where   AUTOUSERS.LOGINID=login.LOGINID {0} ORDER BY AUTOUSERS.SEQ) ORDER BY AUTOUSERS.SEQ  ", where, pagesize, page));
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(sb1.ToString()).Tables[0];
        }

        /// <summary>
        /// 得到用户列表全??
        /// </summary>
        /// <returns></returns>
        public override DataTable GetUserList(string DBName)
        {
            StringBuilder sb1 = new StringBuilder();
            // Returns every login, unfiltered, with only its ID and name.
            sb1.Append("select LOGINID,LOGINNAME from SYS_LOGIN ");
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(sb1.ToString()).Tables[0];
        }

        #region ALERT专用

        /// <summary>
        /// 取得系统配置值
        /// </summary>        
        public override DataTable GetAlertUserConfiguration(string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // isnull replaces a null description with a single space, so callers never see DBNull
            // in that column.
            sb.Append(" select name, isnull(description,' ')  description, value ");
            sb.Append(" FROM SYS_MENU                    ");
            sb.Append(" WHERE SYS_SYSTEM='1'             ");
            sb.Append(" AND GLOBALMENU='1'               ");
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }

        /// <summary>
        /// 取得前台全局设置信息
        /// </summary>
        /// <returns></returns>
        public override DataTable GetFrontDeskGlobalConfiguration(string DBName)
        {
            // Verbatim string, so the line breaks become part of the SQL, where they act as
            // whitespace.
            StringBuilder sb = new StringBuilder(@" SELECT * FROM SYS_MENU  
            Where SYS_SYSTEM='1'
            and LABSTYLE='Base6'
            And GLOBALMENU=1");
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }

        /// <summary>
        /// 保存系统配置信息
        /// </summary>
        /// <param name="DBName">数据库名称</param>
        /// <param name="TypeName">名称</param>
        /// <param name="TypeValues">值</param>
        /// <returns></returns>
        public override bool SaveSetting(string DBName, string TypeName, string TypeValues)
        {
            // Swaps the two values 允许 and 是 before saving, so "允许" is stored as "是" and "是" as
            // "允许"; any other value is saved unchanged.
            if (TypeValues == "允许")
            {
                TypeValues = "是";
            }
            else if (TypeValues == "是")
            {
                TypeValues = "允许";
            }

            // The N prefix sends the value as Unicode so Chinese text survives, and alterdate is
            // set to the server time.
            StringBuilder sb = new StringBuilder(string.Format(@"UPDATE SYS_MENU
               SET value=N'{0}',alterdate=getdate()
             WHERE NAME='{1}'", SqlValue(TypeValues), SqlValue(TypeName)));
            // Returns true only when at least one row named TypeName was updated; an unknown name
            // gives false.
            if (DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString()) > 0)
            {
            }
            else return false;
            return true;
        }

        #endregion ALERT专用

        #region  序类图片处理、打印机分配28喔??

        /// <summary>
        /// 得到默认价格包ID
        /// </summary>
        public override DataTable GetDefPriceID(string DbName)
        {
            // Looks up the customer whose ID equals the NAME stored in the SYS_SETCOMBO row with
            // TYPENAME 'org.Sysprint'. The table is empty when there is no match, and SQL Server
            // raises an error if the subquery returns more than one row.
            string sb = "SELECT ID FROM SYS_CUSTOMER where ID=(SELECT NAME FROM SYS_SETCOMBO WHERE TYPENAME='org.Sysprint')";
            return DBManager.SQLDBManger.getDbHelper(DbName).Query(sb).Tables[0];
        }

        /// <summary>
        /// 单位印章水印上传
        /// </summary>
        /// <param name="imgsrc">水印存储盘符</param>
        /// <param name="imgimageBytes"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool UploadImageSeals(string imgsrc, byte[] imgimageBytes, string DBName)
        {
            // The statement has a ? where the image goes, and both the statement and imgimageBytes
            // are handed to Write.
            string sb = string.Format("update SYS_CUSTOMER set SIGN=? where ID=(SELECT NAME FROM SYS_SETCOMBO WHERE TYPENAME='org.Sysprint')");
            if (DBManager.SQLDBManger.getDbHelper(DBName).Write(sb, imgimageBytes) > 0)
            {
                // The path is stored only after the image update changed a row. The two updates
                // are separate calls, so the image stays written even if this update changes no
                // rows, in which case the method returns false.
                sb = string.Format("update SYS_SETCOMBO set NAME='{0}' where TYPENAME='org.Signname'", SqlValue(imgsrc));
                return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb) > 0;
            }
            else return false;
        }

        /// <summary>
        /// 独立单位印章水印上传
        /// </summary>
        /// <param name="imgsrc">水印存储盘符</param>
        /// <param name="imgimageBytes"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool UploadImageSealsGy(string imgsrc, byte[] imgimageBytes, string DBName)
        {
            string sb = string.Format("update SYS_CUSTOMER set SIGN=? where ID=(SELECT NAME FROM SYS_SETCOMBO WHERE TYPENAME='org.Sysprint')");
            // Builds the path statement before writing, but the outcome is the same as
            // UploadImageSeals.
            string da = string.Format("update SYS_SETCOMBO set NAME='{0}' where TYPENAME='org.Signname'", SqlValue(imgsrc));
            if (DBManager.SQLDBManger.getDbHelper(DBName).Write(sb, imgimageBytes) > 0)
            {
                return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(da) > 0;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 删除单位印章水印图片
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool DelImageSeals(string DBName)
        {
            string sb = string.Format("update SYS_CUSTOMER set SIGN=null where ID=(SELECT NAME FROM SYS_SETCOMBO WHERE TYPENAME='org.Sysprint')");
            if (DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb) > 0)
            {
                // Empties the stored path only after SIGN has been cleared on a matching customer
                // row; otherwise the method returns false without touching it.
                sb = string.Format("update SYS_SETCOMBO set NAME='' where TYPENAME='org.Signname'");
                return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb) > 0;
            }
            else return false;
        }

        /// <summary>
        /// 独立单位删除单位印章水印图片
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool DelImageSealsGy(string DBName)
        {
            // Unlike DelImageSeals, this clears only SIGN and leaves the 'org.Signname' path row
            // as it is.
            string sb = string.Format("update SYS_CUSTOMER set SIGN=null where ID=(SELECT NAME FROM SYS_SETCOMBO WHERE TYPENAME='org.Sysprint')");
            if (DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb) > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 价格包优先级查询
        /// </summary>
        /// <returns></returns>
        public override DataTable GetPricePriority(string DBName)
        {
            // The window functions attach the minimum and maximum SORT and the row count to every
            // row, so a caller can tell the first and last positions without another query. For
            // example, sorts 1, 2, 3 give MINSORT 1, MAXSORT 3 and PRICECOUNT 3.
            string sb = "SELECT ID, NAME,MAINSET,SORT,MIN(SORT) OVER() AS MINSORT,MAX(SORT)OVER() AS MAXSORT,COUNT(NAME)OVER()AS PRICECOUNT FROM SYS_SETCOMBO where TYPENAME='org.SysPricePriority' ORDER BY SORT   ";
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(sb).Tables[0];
        }

        /// <summary>
        /// 价格包优先级设置
        /// </summary>
        /// <param name="Pricekey">移动价格包主键（移动主键）</param>
        /// <param name="Sort">移动价格包位置</param>
        /// <param name="Pricekeyon">反向移动价格包主键（反向移动主键）</param>
        /// <param name="Sorton">反向移动价格包位置</param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool PricePrioritySetMove(string Pricekey, string Sort, string Pricekeyon, string Sorton, string DBName)
        {
            // All four arguments must be non-empty, or the method returns false without touching
            // the database.
            if (!string.IsNullOrEmpty(Sort) && !string.IsNullOrEmpty(Pricekey) && !string.IsNullOrEmpty(Sorton) && !string.IsNullOrEmpty(Pricekeyon))
            {
                // The moved package goes down one SORT and the other package goes up one. For
                // example, Sort "3" and Sorton "2" give 2 and 3, swapping their positions; a
                // non-numeric value throws FormatException.
                string sb = string.Format("UPDATE SYS_SETCOMBO SET SORT='{0}' WHERE ID='{1}'", Convert.ToInt32(Sort) - 1, SqlValue(Pricekey));
                sb += string.Format("UPDATE SYS_SETCOMBO SET SORT='{0}' WHERE ID='{1}'", Convert.ToInt32(Sorton) + 1, SqlValue(Pricekeyon));
                // The two statements are joined with no separator and run as one batch; the result
                // is true only when ExcueNoQuery reports more than one affected row.
                return (DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb) > 1 ? true : false);
            }
            else
            {
                return false;
            }
        }
        #endregion 序类图片处理、打印机分配28喔??

        /// <summary>
        /// 转义SQL字符串值中的单引号
        /// </summary>
        private static string SqlValue(string value)
        {
            // Doubles each single quote so the value stays inside a quoted SQL literal, for
            // example a'b becomes a''b. Null is returned as null, which string concatenation turns
            // into empty text.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
