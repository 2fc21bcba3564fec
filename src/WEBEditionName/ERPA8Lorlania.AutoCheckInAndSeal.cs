/*
 * Builds SQL text against the database named by DBName and runs it through the helper returned by
 * SQLDBManger.getDbHelper. It covers web account registration and updates, paged ITEM and worker
 * listings, the ccorporation_id=1 settings row, the cLoginUser check-in list, seal image storage
 * and price priority ordering. Text values are quoted through SqlText, and several methods join
 * multiple statements into one batch that runs as a single call. The paged lists first run a count
 * query to fill the ref count, then a ROW_NUMBER window, and the bool methods compare the
 * affected-row count against a threshold.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using DBUtility.DBManager;

namespace DBUtility.WEBEditionName
{
    public partial class ERPA8Lorlania : BaseWEBEditionName
    {
        /// <summary>
        /// 修改微解决帐号权限
        /// </summary>
        /// <param name="OperationType">操作类型</param>
        /// <param name="SysType">子系统类型</param>
        /// <param name="LoginID">登用户id</param>
        /// <param name="LoginName">用户名称</param>
        /// <param name="PassWord">密码</param>
        /// <param name="empore">权限组信息</param>
        /// <param name="loginset">账号组信息</param>
        /// <param name="Comment">备注</param>
        /// <returns></returns>
        public override int NewOrUpdateUser(string OperationType, int SysType, string LoginID, string LoginName, string PassWord, string empore, string loginset, string Comment,string DBName)
        {
            // Statements for the chosen branch collect here; if OperationType matches neither
            // value, an empty command text is passed to ExcueNoQuery.
            StringBuilder sb = new StringBuilder();


            // empore is read as "accounts,groups": for "A01,G02", list[0]="A01" fills Accounts and
            // WebSub and list[1]="G02" fills Groups and the LoginName column; a value with no
            // comma throws IndexOutOfRangeException when either branch reads list[1].
            string[] list = empore.Split(',');
            // The comparison is an exact ordinal match, so any other spelling of the operation
            // falls through both branches.
            if (!string.IsNullOrEmpty(OperationType) && OperationType.Equals("注册"))
            {
                // LoginID is written to both LoginID and UserID, the LoginName parameter goes to
                // UserName, loginset goes to GroupsEft, and RegTime is today's local date as
                // yyyy-MM-dd.
                sb.Append("insert into web_user(LoginID,UserID,UserName,Accounts,Groups,PassWord,WebSub,LoginName,GroupsEft,RegTime,Comment,PTState) ");
                sb.Append("values('" + SqlText(LoginID) + "','" + SqlText(LoginID) + "','" + SqlText(LoginName) + "','" + SqlText(list[0]) + "','" + SqlText(list[1]) + "','" + SqlText(PassWord) + "', ");
                sb.Append("'" + SqlText(list[0]) + "','" + SqlText(list[1]) + "','" + SqlText(loginset) + "','" + DateTime.Now.ToString("yyyy-MM-dd") + "','" + SqlText(Comment) + "','0')");

                // The sys_loginper row is added only when none exists for this login, while the
                // sys_isper insert that follows has no such guard and adds a row on every
                // registration.
                sb.Append("if not exists(select 1 from sys_loginper where LoginID=N'" + SqlText(LoginID) + "')insert into sys_loginper(LoginID,CType) values('" + SqlText(LoginID) + "','0')");
                sb.Append("insert into sys_isper(LoginID,CType,CTime) values(N'" + SqlText(LoginID) + "','0',N'" + DateTime.Now.ToString("yyyy-MM-dd") + "')");
            }
            else if (!string.IsNullOrEmpty(OperationType) && OperationType.Equals("更新"))
            {
                // Every update in this branch matches on LoginID with PTState=0 and sets LoginID
                // to the value it matched, so the key itself never changes; MType is set to 1
                // everywhere except sys_userset, which gets 0.
                sb.Append("update sys_loginper set MType=1 Where LoginID='" + SqlText(LoginID) + "' and PTState=0 ");
                sb.Append("Update web_user set UserID=N'" + SqlText(LoginID) + "',UserName=N'" + SqlText(LoginName) + "',Accounts=N'" + SqlText(list[0]) + "',Groups=N'" + SqlText(list[1]) + "',WebSub=N'" + SqlText(list[0]) + "',LoginName=N'" + SqlText(list[1]) + "',PassWord=N'" + SqlText(PassWord) + "',Comment=N'" + SqlText(Comment) + "',MType=1 Where LoginID='" + SqlText(LoginID) + "' and PTState=0 ");

                sb.Append("update sys_loginper set LoginID=N'" + SqlText(LoginID) + "',CType=0 Where LoginID='" + SqlText(LoginID) + "' and PTState=0 ");
                sb.Append("update sys_isper set LoginID=N'" + SqlText(LoginID) + "',MType=1 Where LoginID='" + SqlText(LoginID) + "' and PTState=0 ");
                sb.Append("update sys_loginset set LoginID=N'" + SqlText(LoginID) + "',MType=1 Where LoginID='" + SqlText(LoginID) + "' and PTState=0 ");
                sb.Append("update sys_empower set LoginID=N'" + SqlText(LoginID) + "',MType=1 Where LoginID='" + SqlText(LoginID) + "' and PTState=0 ");
                sb.Append("update sys_userset set LoginID=N'" + SqlText(LoginID) + "',MType=0 Where LoginID='" + SqlText(LoginID) + "' and PTState=0");
            }

            // The result is whatever ExcueNoQuery reports for the whole batch, not for a single
            // table.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
        }

        public override System.Data.DataTable GetAutoCheckInList(int page, int pagesize, ref int count,string DBName)
        {
            // Count and page both filter on ITEMTYPEID=400, so count matches the rows the window
            // can return.
            string sqlCount = @"SELECT count(*) FROM ITEM WHERE ITEMTYPEID=400";
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(sqlCount);

            StringBuilder strSql = new StringBuilder();
            // page is a zero-based row offset, not a page index: page=20, pagesize=10 selects row
            // numbers 21 through 30, numbered and then sorted by ITEMID.
            strSql.Append("SELECT * FROM(select *, ROW_NUMBER() over(order by ITEMID) as rownumber from ITEM WHERE ITEMTYPEID=400)tb where tb.rownumber>=" + (page + 1) + " and tb.rownumber<=" + (page + pagesize) + " ORDER BY ITEMID");

            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
        public override System.Data.DataTable GetALLAutoCheckInList(string DBName)
        {
            StringBuilder strSql = new StringBuilder();

            // cLoginUser is the same table that UpdateAutoCheckInPerson inserts into and
            // DeleteAutoCheckInPerson deletes from.
            strSql.Append(@"SELECT cusercode,cloginname FROM cLoginUser");

            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];

        }
        public override System.Data.DataTable GetTimeSpanSign(string DBName)
        {
            StringBuilder strSql = new StringBuilder();

            // These settings live in the single sys_data_setting row with ccorporation_id=1;
            // UpdateTimeSpanSign writes the same column, so if that row is absent the table is
            // empty and the update affects no rows.
            strSql.Append(@"SELECT ccorporation_num FROM sys_data_setting WHERE ccorporation_id=1");

            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];

        }
        public override int UpdateTimeSpanSign(string tine,string DBName)
        {
            StringBuilder strSql = new StringBuilder();

            // The value is stored as Unicode text in ccorporation_num, read back by
            // GetTimeSpanSign.
            strSql.Append("UPDATE sys_data_setting SET ccorporation_num=N'" + SqlText(tine) + "' WHERE ccorporation_id=1");

            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());

        }
        public override System.Data.DataTable GetTimeset(string DBName)
        {
            StringBuilder strSql = new StringBuilder();

            // ccorporation_special is the column UpdateTimeset writes, on the same
            // ccorporation_id=1 row.
            strSql.Append(@"SELECT ccorporation_special FROM sys_data_setting WHERE ccorporation_id=1");

            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];

        }
        public override int UpdateTimeset(string tine,string DBName)
        {

            StringBuilder strSql = new StringBuilder();

            strSql.Append("UPDATE sys_data_setting SET ccorporation_special=N'" + SqlText(tine) + "' WHERE ccorporation_id=1");

            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());

        }

        public override int DeleteAutoCheckInPerson(string LoginID, string Num,string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // A row is removed only when both the user code and cPower match; rows added by
            // UpdateAutoCheckInPerson carry the fixed cPower text written there.
            strSql.Append("DELETE FROM cLoginUser WHERE cUserCode='" + SqlText(LoginID) + "' and cPower=N'" + SqlText(Num) + "'");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }
        public override int UpdateAutoCheckInPerson(string Operation, string[] LoginID, string[] LoginName, string DBName)
        {
            StringBuilder strSql = new StringBuilder();

            // Inserts are built only when Operation is null or empty; any other value leaves the
            // builder empty.
            if (string.IsNullOrEmpty(Operation))
            {
                // num equals LoginID.Length; LoginName must have at least as many entries or
                // indexing it throws, and two IDs produce two INSERT statements in one batch.
                for (int i = 0, num = int.Parse(LoginID.Length.ToString()); i < num; i++)
                {
                    strSql.Append(@"INSERT INTO cLoginUser(cUserCode,cLoginName,cPower) VALUES(N'" + SqlText(LoginID[i]) + "',N'" + SqlText(LoginName[i]) + "',N'业务员')");
                }
            }

            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        public override int updatedata(string begindate,string enddate,string weeks,string DBName)
        {

            StringBuilder strSql = new StringBuilder();

            // Begin date, end date and weeks are all written as text to the same ccorporation_id=1
            // row that holds the time settings.
            strSql.Append("UPDATE sys_data_setting SET RecordBeginDate=N'" + SqlText(begindate) + "',RecordEndDate=N'" + SqlText(enddate) + "',RecordWeeks=N'" + SqlText(weeks) + "' WHERE ccorporation_id=1");

            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        public override int isrecord(string LoginID,string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("SELECT * FROM T_JCSjDt WHERE WorkerID='" + SqlText(LoginID) + "'");

            // Returns how many T_JCSjDt rows have this WorkerID, so 0 means the login has no
            // worker record; every column is fetched only to be counted.
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0].Rows.Count;
        }
      
        public override System.Data.DataTable GetNewAutoCheckInPersonList(int page, int pagesize, ref int count, string where, string DBName)
        {
            // where is appended as raw SQL after dtstopstatus=1 in both the count and the page
            // query, so the caller supplies a fragment starting with AND, such as " AND
            // T_JCSjDt.dept_id=5", or an empty string.
            string strsqlcount = @"SELECT count(*) FROM T_JCSjDt WITH(NOLOCK) 
LEFT JOIN ITEM ON T_JCSjDt.dept_id=ITEM.ITEMID WHERE T_JCSjDt.dtstopstatus=1 " + where;
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(strsqlcount);

            StringBuilder strSql = new StringBuilder();
            // ITEMNAME and StateName come from correlated subqueries that fall back to '' when no
            // match exists; rows are numbered by department then WorkerID, and no outer ORDER BY
            // is applied.
            strSql.Append(@"SELECT * FROM(SELECT ROW_NUMBER() OVER(ORDER BY T_JCSjDt.dept_id,T_JCSjDt.WorkerID) AS rownumber,T_JCSjDt.WorkerID,T_JCSjDt.WorkerName,T_JCSjDt.dept_id,ISNULL((SELECT ITEMNAME FROM dbo.ITEM WHERE ITEMID=T_JCSjDt.dept_id),'') AS ITEMNAME,WorkIDK,ISNULL((SELECT StateName FROM dbo.T_StateType WHERE workid=T_JCSjDt.WorkIDK),'') AS StateName FROM T_JCSjDt WITH(NOLOCK) 
LEFT JOIN ITEM ON T_JCSjDt.dept_id=ITEM.ITEMID WHERE T_JCSjDt.dtstopstatus=1 " + where + ")tb where tb.rownumber>=" + (page + 1) + " and tb.rownumber<=" + (page + pagesize) + "");
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];

        }
        public override System.Data.DataTable GetUserList(string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // The worker record is matched on web_user.UserName rather than LoginID; with no
            // matching worker, WorkIDK falls back to the literal '00000', and StateName is NULL
            // when T_StateType has no row for the code.
            strSql.Append(@"SELECT LoginID,UserName,(SELECT StateName FROM dbo.T_StateType WHERE workid=ISNULL((SELECT WorkIDK FROM dbo.T_JCSjDt WHERE WorkerID=web_user.UserName),'00000')) 
AS StateName FROM web_user WHERE PTState=0");
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
        /// <summary>
        /// 获取异常考勤提示用户信息
        /// </summary>
        /// <returns></returns>
        public override DataTable GetAlertUserConfiguration(string DBName)
        {
            // Only active users (PTState=0) with Type=999 are listed; the left join keeps users
            // without a receivers row, giving them Remark '', NotificationMethod 'InApp' and all
            // send flags '0'.
            StringBuilder strSql = new StringBuilder(@"SELECT wu.LoginID,wu.UserID,wu.UserName,ISNULL(fr.Remark,'') AS Remark,ISNULL(fr.NotificationMethod,'InApp') AS NotificationMethod,ISNULL(fr.IsSendDaily,'0') AS IsSendDaily,ISNULL(fr.IsSendMonthly,'0') AS IsSendMonthly,ISNULL(fr.IsSendYearly,'0') AS IsSendYearly 
FROM web_user wu LEFT JOIN sys_fta_receivers fr ON fr.WorkerId = wu.UserID WHERE wu.PTState=0 AND wu.Type = 999");
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        public override System.Data.DataTable GetFrontDeskGlobalConfiguration(string DBName)
        {
            // The pattern matches AlertType values that begin with the literal prefix
            // "FrontDesk.".
            StringBuilder strSql = new StringBuilder(@"SELECT AlertType,AlertTitle FROM sys_setting_table WHERE AlertType LIKE 'FrontDesk.%'");
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
        public override bool SaveSetting(string DBName, string TypeName, string TypeValues)
        {
            // TypeValues becomes the SET clause and TypeName the WHERE clause as given, so
            // TypeValues="Col=1" and TypeName="Id=2" yield UPDATE App_Handset_Type_Set SET Col=1
            // WHERE Id=2; true means at least one row changed.
            StringBuilder strSql = new StringBuilder(string.Format(@"UPDATE App_Handset_Type_Set SET {0} WHERE {1}", TypeValues, TypeName));

            if (DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString()) > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public override DataTable GetDefPriceID(string DbName)
        {
            string sql = @"SELECT Price_Id,Price_Name FROM dbo.sys_data_priceset";
            return SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
        }
        /// <summary>
        /// 上传印章图片
        /// </summary>
        /// <param name="imgsrc">文件原始路径</param>
        /// <param name="imgimageBytes">文件包含的二进制字节数组</param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool UploadImageSeals(string imgsrc, byte[] imgimageBytes, string DBName)
        {
            // The IF guard runs the update only when the table has at least one row, and it then
            // overwrites the image in every row; the bytes are handed to Write alongside the
            // @ImageData placeholder.
            string sql = @"IF (SELECT COUNT(*) FROM dbo.YX_Business_Client_Seal)>0 UPDATE dbo.YX_Business_Client_Seal SET Seal_Image_Content=@ImageData";

            if (SQLDBManger.getDbHelper(DBName).Write(sql, imgimageBytes) > 0)
            {
                // The path is written only after the image update reports rows; these are two
                // separate calls, so a failure here leaves the new image stored without its path.
                sql = string.Format(@"UPDATE dbo.YX_Business_Client_Seal SET Seal_Image_Path=N'{0}'", SqlText(imgsrc));
                return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
            }
            return false;
        }
        /// <summary>
        /// 上传印章图片
        /// </summary>
        /// <param name="imgsrc">文件原始路径</param>
        /// <param name="imgimageBytes">文件包含的二进制字节数组</param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool UploadImageSealsGy(string imgsrc, byte[] imgimageBytes, string DBName)
        {
            // Image_Path is set on every row of the profile table; true when at least one row was
            // updated.
            string sql = string.Format(@"UPDATE dbo.GSYX_Business_Enterprise_Profile SET Image_Path=N'{0}'", SqlText(imgsrc));

            if (DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 删除印章图片
        /// </summary>
        /// <returns></returns>
        public override bool DelImageSeals(string DBName)
        {
            // Content is cleared first and the path only if that reported rows, so an empty seal
            // table returns false with nothing run afterwards.
            string sql = @"IF (SELECT COUNT(*) FROM dbo.YX_Business_Client_Seal)>0 UPDATE dbo.YX_Business_Client_Seal SET Seal_Image_Content=NULL";
            if (DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0)
            {
                sql = @"IF (SELECT COUNT(*) FROM dbo.YX_Business_Client_Seal)>0 UPDATE dbo.YX_Business_Client_Seal SET Seal_Image_Path=NULL";
                return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
            }
            return false;
        }
        /// <summary>
        /// 删除印章图片
        /// </summary>
        /// <returns></returns>
        public override bool DelImageSealsGy(string DBName)
        {
            // The IF guard means an empty profile table runs no update and the method returns
            // false.
            string sql = @"IF (SELECT COUNT(*) FROM dbo.GSYX_Business_Enterprise_Profile)>0 UPDATE dbo.GSYX_Business_Enterprise_Profile SET Image_Path=NULL";
            if (DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 获取价格属性排列设置
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetPricePriority(string DBName)
        {
            string sql = @"SELECT * FROM dbo.VP_Priority_Price";
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// 修改价格属性排列设置
        /// </summary>
        /// <param name="DBName"></param>
        /// <param name="Pricekey"></param>
        /// <param name="Sort"></param>
        /// <returns></returns>
        public override bool PricePrioritySetMove(string Pricekey, string Sort,string Pricekeyon,string Sorton, string DBName)
        {
            // All four values must be non-empty or nothing runs and false is returned; Sort and
            // Sorton must parse as integers or int.Parse throws FormatException.
            if (!string.IsNullOrEmpty(Sort) && !string.IsNullOrEmpty(Pricekey) && !string.IsNullOrEmpty(Sorton) && !string.IsNullOrEmpty(Pricekeyon))
            {
                // Pricekey moves up one slot and Pricekeyon down one: with Pricekey at 3 and
                // Pricekeyon at 2, they become 2 and 3, swapping adjacent entries.
                string sql = string.Format(@"UPDATE dbo.VP_Priority_Price SET Sort={0} WHERE Price_Key=N'{1}'", int.Parse(Sort) - 1, SqlText(Pricekey));
                sql += string.Format(@"UPDATE dbo.VP_Priority_Price SET Sort={0} WHERE Price_Key=N'{1}'", int.Parse(Sorton) + 1, SqlText(Pricekeyon));
                // Both statements run as one batch, and success requires a reported total above 1,
                // so at least two rows must have been updated.
                return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql)>1;
            }
            return false;
        }

        private static string SqlText(string value)
        {
            // Doubles single quotes so a value ends inside its SQL string literal, e.g. O'Neil
            // becomes O''Neil; null stays null, and concatenating null in C# adds nothing, so the
            // SQL gets an empty literal.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
