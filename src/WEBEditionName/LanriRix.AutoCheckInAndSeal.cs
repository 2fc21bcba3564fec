/*
 * Supplies the SQL Server data access for user accounts, auto check-in (sign) settings, system
 * setting rows, seal images and price priority, each against the site database chosen by DBName.
 * Each method builds T-SQL text, mostly by concatenating values that first pass through
 * EscapeSqlText, and runs it through SQLDBManger.getDbHelper(DBName) with Query, GetFirstCell,
 * ExcueNoQuery or Write. The methods keep no instance state of their own. They are tied together
 * only by shared tables, chiefly Sys_Setting, Sys_SetHardDetail, Sys_AutoSignSettings and
 * Sys_Login. The paged lists first run a count query into the ref count, then select one slice
 * through a row_number window.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using DBUtility.DBManager;
namespace DBUtility.WEBEditionName
{
    public partial class LanriRix : BaseWEBEditionName
    {
        /// <summary>
        /// 轉義SQL字串中的單引號
        /// </summary>
        /// <param name="value">原始字串</param>
        /// <returns>可安全放入SQL字串的內容</returns>
        private static string EscapeSqlText(string value)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal, e.g.
            // O'Neil becomes O''Neil. A null stays null, and when concatenated into the SQL below
            // it becomes an empty literal ''.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 新增，修改系統用戶
        /// </summary>
        /// <param name="OperationType">操作類型</param>
        /// <param name="SysType">用戶類型 1後台用戶，0前台用戶</param>
        /// <param name="LoginID">用戶ID</param>
        /// <param name="LoginName">用戶名</param>
        /// <param name="PassWord">密碼</param>
        /// <param name="empore">權限</param>
        /// <param name="loginset">狀態</param>
        /// <param name="Comment">備註</param>
        /// <param name="DBName">站點代碼</param>
        /// <returns></returns>
        public override int NewOrUpdateUser(string OperationType, int SysType, string LoginID, string LoginName, string PassWord, string empore, string loginset, string Comment, string DBName)
        {
            var psql = new StringBuilder();
            LoginID = EscapeSqlText(LoginID);
            LoginName = EscapeSqlText(LoginName);
            PassWord = EscapeSqlText(PassWord);
            loginset = EscapeSqlText(loginset);
            Comment = EscapeSqlText(Comment);
            string emp = EscapeSqlText(empore);
            // empore must hold at least two comma-separated parts. Part 0 goes to UserName and
            // right_2, part 1 to Password and right_1. With fewer parts, emparry[1] throws
            // IndexOutOfRangeException, and a null empore makes Split throw
            // NullReferenceException.
            string[] emparry = emp.Split(',');
            // OperationType "0" inserts a new user and "1" updates an existing one. Any other
            // value, or null, appends nothing, and an empty batch is still sent to ExcueNoQuery.
            if (!string.IsNullOrEmpty(OperationType) && OperationType.Equals("0"))
            {
                // LastOnlineTime is stamped from the local clock in yyyy/MM/dd HH:mm:ss format.
                // Each statement ends with a newline so the pieces form one batch.
                psql.Append("INSERT INTO Sys_Login(Sys_Type,LoginID, LoginName,UserName, Password,PW,right_2,right_1" +
                            ",loginset,LastOnlineTime,Comment)VALUES(" + SysType + ",'" + LoginID + "','" + LoginName + "','" + emparry[0] + "'" +
                            ",'" + emparry[1] + "','" + PassWord + "','" + emparry[0] + "','" + emparry[1] + "'" +
                            ",'" + loginset + "','" + DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") + "','" + Comment + "')" + System.Environment.NewLine);
                // Copies the Sys_Login row whose Login_ID equals LoginID into History_user, with
                // adminuser set to LoginID, but only when that row has Sys_Type=1.
                psql.Append("INSERT INTO History_user (usernum,adminuser,username,UserName,passwd,password,loginset,LastOnlineTime,Comment) " +
                    "SELECT id as usernum,'" + LoginID + "' as adminuser,LoginName as username,UserName as UserName ,right_1 as passwd,PW as password ,loginset,LastOnlineTime,Comment" +
                    " FROM Sys_Login WHERE Login_ID='" + LoginID + "' AND Sys_Type=1;" + System.Environment.NewLine);
                // Adds a History_user entry holding only adminuser and the current time.
                // string.Format gets no arguments here, so a brace in LoginID makes it throw
                // FormatException.
                psql.Append(string.Format("INSERT INTO History_user (adminuser,LastOnlineTime) VALUES('" + LoginID + "','" + DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") + "')"));
            }
            else if (!string.IsNullOrEmpty(OperationType) && OperationType.Equals("1"))
            {
                // Snapshots the current row into History_user before the UPDATE below changes it,
                // so the history keeps the old values; this statement must stay ahead of the
                // updates.
                psql.Append("INSERT INTO History_user (usernum,adminuser,username,UserName,passwd,password,loginset,LastOnlineTime,Comment) " +
                    "SELECT id as usernum,LoginID as adminuser,LoginName as username,UserName as UserName ,right_1 as passwd,PW as password ,loginset,LastOnlineTime,Comment" +
                    " FROM Sys_Login WHERE Login_ID='" + LoginID + "';" + System.Environment.NewLine);
                // Rewrites the account matched on Login_ID, using the same empore mapping as the
                // insert branch.
                psql.Append("UPDATE Sys_Login SET LoginID='" + LoginID + "',LoginName='" + LoginName + "',UserName='" + emparry[0] + "',Password='" + emparry[1] + "',right_2='" + emparry[0] + "',right_1='" + emparry[1] + "',PW='" + PassWord + "',Comment='" + Comment + "' WHERE Login_ID='" + LoginID + "';" + System.Environment.NewLine);
                psql.Append("UPDATE Sys_StaffLogin SET Login_ID='" + LoginID + "' WHERE Login_ID='" + LoginID + "';" + System.Environment.NewLine);
                psql.Append("UPDATE Sys_Login SET LoginID='" + LoginID + "' WHERE LoginID='" + LoginID + "';" + System.Environment.NewLine);
                psql.Append("UPDATE Sys_AutoSignSettings SET LoginID='" + LoginID + "' WHERE LoginID='" + LoginID + "';" + System.Environment.NewLine);
                psql.Append("UPDATE Sys_SetHardDetail SET LoginID='" + LoginID + "' WHERE LoginID='" + LoginID + "';" + System.Environment.NewLine);
                // A second snapshot, taken after the updates and limited to Sys_Type=1, records
                // the new values.
                psql.Append("INSERT INTO History_user (usernum,adminuser,username,UserName,passwd,password,loginset,LastOnlineTime,Comment) " +
                    "SELECT id as usernum,'" + LoginID + "' as adminuser,LoginName as username,UserName as UserName ,right_1 as passwd,PW as password ,loginset,LastOnlineTime,Comment" +
                    " FROM Sys_Login WHERE Login_ID='" + LoginID + "' AND Sys_Type=1;");
            }
            // All statements run as one batch, and the result of ExcueNoQuery is returned
            // unchanged.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(psql.ToString());
        }

        #region 自動簽收管理
        
         /// <summary>
        /// 分頁
        /// </summary>
        /// <param name="page">當前頁</param>
        /// <param name="PageSize">每頁目數</param>
        /// <param name="count">總條數</param>
        /// <returns>當前條件的數據</returns>
        public override DataTable GetAutoCheckInList(int page, int pagesize, ref int count, string DBName)
        {
            // Uses the same join as the page query but without row_number, so count is the full
            // total before slicing.
            string countSQL = "select count(*) from Sys_AutoSignSettings as S left join sys_login as N on S.LoginID=N.Login_ID ";
            count = (int)(SQLDBManger.getDbHelper(DBName).GetFirstCell(countSQL));
            var psql = new StringBuilder();
            // page is a row offset, not a page number: rows with RowId in (page, page+pagesize]
            // are returned, ordered by StaffNum. For example, page=20 and pagesize=10 give rows 21
            // to 30. Every row carries the same TimeSpanSign SetValue from the top 1 subquery.
            psql.Append(string.Format(@"with tmp as (select row_number() OVER (ORDER BY  StaffNum ) as RowId,S.LoginID,N.LoginName,S.StaffNum,(SELECT top 1 SetValue from Sys_Setting where SetType='TimeSpanSign') as SetValue from Sys_AutoSignSettings as S left join sys_login as N on S.LoginID=N.Login_ID  )
            select * from tmp where tmp.RowId>{0} and tmp.RowId <={1} ", page, page + pagesize));
            return SQLDBManger.getDbHelper(DBName).Query(psql.ToString()).Tables[0];
        }
        /// <summary>
        /// 查找自動簽收人員列表
        /// </summary>
        /// <returns>當前條件的數據</returns>
        public override DataTable GetALLAutoCheckInList(string DBName)
        {
            var psql = new StringBuilder();
            // The filter A.Status='' drops rows whose StaffNum has no Staff match, because the
            // left-joined Status is then NULL. SetValue falls back to 0 when no TimeSpanSign
            // setting exists.
            psql.Append(@"select S.*,N.LoginName,isnull((SELECT top 1 SetValue from Sys_Setting where SetType='TimeSpanSign'),0) as SetValue from Sys_AutoSignSettings as S left join sys_login as N on S.LoginID=N.Login_ID
                  left join staff as A on A.StaffNum=S.StaffNum where A.Status=''");
            return SQLDBManger.getDbHelper(DBName).Query(psql.ToString()).Tables[0];
        }
        /// <summary>
        /// 查找時間間隔
        /// </summary>
        /// <returns></returns>
        public override DataTable GetTimeSpanSign(string DBName)
        {
            var psql = new StringBuilder();
            // Returns zero rows when no TimeSpanSign setting exists.
            psql.Append(@" select SetValue from Sys_Setting where SetType='TimeSpanSign'");
            return SQLDBManger.getDbHelper(DBName).Query(psql.ToString()).Tables[0];
        }
        /// <summary>
        /// 修改自動同步時間間隔
        /// </summary>
        /// <returns></returns>
        public override int UpdateTimeSpanSign(string tine, string DBName)
        {
            var psql = new StringBuilder();
            // Only changes an existing TimeSpanSign row; no row is created when none matches.
            psql.Append(string.Format(@" update Sys_Setting set SetValue='{0}' where SetType='TimeSpanSign'", EscapeSqlText(tine)));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(psql.ToString());
        }
        /// <summary>
        /// 查找時間
        /// </summary>
        /// <returns></returns>
        public override DataTable GetTimeset(string DBName)
        {
            var psql = new StringBuilder();
            // cu is the server's current date in style 102 (yyyy.mm.dd), returned beside each
            // stored Timeset value so both come back in one round trip.
            psql.Append(@" select DetailValue,convert(varchar(17),getdate(),102) as cu from Sys_SetHardDetail where DetailName='Timeset'");
            return SQLDBManger.getDbHelper(DBName).Query(psql.ToString()).Tables[0];
        }
        /// <summary>
        /// 修改自動同步時間
        /// </summary>
        /// <returns></returns>
        public override int UpdateTimeset(string tine, string DBName)
        {
            var psql = new StringBuilder();
            // Writes the Timeset row of Sys_Setting; as with UpdateTimeSpanSign, no row is created
            // when none matches.
            psql.Append(string.Format(@" update Sys_Setting set SetValue='{0}' where SetType='Timeset'", EscapeSqlText(tine)));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(psql.ToString());
        }
        /// <summary>
        /// 刪除自動簽單
        /// </summary>
        /// <param name="LoginID">用戶ID</param>
        /// <param name="Num">員工號</param>
        /// <returns></returns>
        public override int DeleteAutoCheckInPerson(string LoginID,string Num, string DBName)
        {
            var psql = new StringBuilder();
            // Removes only the row matching both this LoginID and this StaffNum.
            psql.Append("delete from Sys_AutoSignSettings where loginID='"+ EscapeSqlText(LoginID) +"' and StaffNum='" + EscapeSqlText(Num) + "'");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(psql.ToString());
        }
        /// <summary>
        /// 修改自動簽收人員列表
        /// </summary>
        /// <param name="Operation">狀態</param>
        /// <param name="LoginID">用戶ID</param>
        /// <param name="LoginName">員工號</param>
        /// <param name="DBName">資料庫</param>
        /// <returns></returns>
        public override int UpdateAutoCheckInPerson(string Operation, string[] LoginID, string[] LoginName, string DBName)
        {
            var psql = new StringBuilder();
            if (string.IsNullOrEmpty(Operation))
            {
                // Inserts one Sys_AutoSignSettings row per index, pairing LoginID[i] with
                // LoginName[i] as StaffNum, all in one batch. LoginName must be at least as long
                // as LoginID.
                for (int i = 0; LoginID.Length > i; i++)
                {
                    psql.Append("insert into Sys_AutoSignSettings(LoginID,StaffNum) values('" + EscapeSqlText(LoginID[i]) + "','" + EscapeSqlText(LoginName[i]) + "');");
                }
            }
            if (!string.IsNullOrEmpty(Operation))
            {
                psql.Append(@"");
            }
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(psql.ToString());
        }
        /// <summary>
        /// 更新當前日期週數
        /// </summary>
        /// <param name="begindate">開始日期</param>
        /// <param name="enddate">格式, 週數</param>
        /// <param name="weeks">週數</param>
        /// <param name="DBName">資料庫</param>
        /// <returns></returns>
        public override int updatedata(string begindate, string enddate, string weeks, string DBName)
        {
            var psql = new StringBuilder();
            // There is no WHERE clause, so every Sys_StockWeek row gets the same beginday, endday
            // and Weeks.
            psql.Append("update Sys_StockWeek set beginday='" + EscapeSqlText(begindate) + "', endday='" + EscapeSqlText(enddate) + "',Weeks='" + EscapeSqlText(weeks) + "'");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(psql.ToString());
        }
        /// <summary>
        /// 查找自動簽收人員是否已經被選擇
        /// </summary>
        /// <param name="LoginID">用戶名</param>
        /// <param name="DBName">資料庫</param>
        /// <returns></returns>
        public override int isrecord(string LoginID, string DBName)
        {
            var psql = new StringBuilder();
            psql.Append("select * from Sys_AutoSignSettings where LoginID='" + EscapeSqlText(LoginID) + "'");
            // Returns the number of Sys_AutoSignSettings rows for this LoginID; 0 means the user
            // has not been chosen yet.
            return SQLDBManger.getDbHelper(DBName).Query(psql.ToString()).Tables[0].Rows.Count;
        }
        /// <summary>
        /// 查找未被選擇的人員
        /// </summary>
        /// <param name="page">當前頁</param>
        /// <param name="PageSize">目數</param>
        /// <param name="count">條數</param>
        /// <param name="where">查詢條件</param>
        /// <returns></returns>
        public override DataTable GetNewAutoCheckInPersonList(int page, int pagesize, ref int count, string where, string DBName)
        {
            // where is appended as SQL text after status='' in both queries, so it must be empty
            // or start with a connector such as and. Because the same text feeds the count and the
            // page query, the two agree. Candidates are Sys_Login rows with usertype=2 and
            // Sys_Type=0, each given one StaffNum taken from Sys_StaffLogin.
            string countSQL = string.Format(@"select count(*) from(select Login_ID,(SELECT top 1 Staffnum from Sys_StaffLogin where Login_ID=N.Login_ID ) as StaffNum from sys_login as N
                                             where usertype=2 and Sys_Type=0 ) as a left join Staff as T on a.staffnum=t.StaffNum where status=''  {0}",where);
            count = (int)(SQLDBManger.getDbHelper(DBName).GetFirstCell(countSQL));
            var psql = new StringBuilder();
            // Uses the same offset paging as GetAutoCheckInList: RowId in (page, page+pagesize],
            // ordered by StaffNum.
            psql.Append(string.Format(@"with tmp as (select row_number() OVER (ORDER BY StaffNum ) as RowId,S.UserName,StaffNum from(select Login_ID,(SELECT top 1 Staffnum from Sys_StaffLogin where Login_ID=N.Login_ID ) as StaffNum from sys_login as N
                                        where usertype=2 and Sys_Type=0 ) as S left join Staff as T on S.StaffNum=T.StaffNum
                                        where T.Status='' {0}
                                        )select * from tmp where tmp.RowId>{1} and tmp.RowId <={2}", where, page, page + pagesize));
            return SQLDBManger.getDbHelper(DBName).Query(psql.ToString()).Tables[0];
        }
        //查詢操作員(進銷存專用)
        public override DataTable GetUserList(string DBName)
        {
            var psql = new StringBuilder();
            // Lists back-office users (sys_type=1) whose right_1 is not empty. Rows with a NULL
            // right_1 are excluded too, since <> compared with NULL is not true.
            psql.Append(string.Format(@"select login_ID,LoginName from sys_Login where sys_type=1  and right_1<>''"));
            return SQLDBManger.getDbHelper(DBName).Query(psql.ToString()).Tables[0];
        }
        /// <summary>
        /// 查找提示用戶設置
        /// </summary>
        /// <returns></returns>
        public override DataTable GetAlertUserConfiguration(string DBName)
        {
            // Returns whole Sys_Setting rows for the eight listed keys; a key with no row is
            // simply absent from the result.
            StringBuilder psql = new StringBuilder(string.Format(@"select * from  Sys_Setting where SetType in ('AlertSettings','LogoType','WaterType','WaterValue','AlphaType','AlphaValue', 'PositionType','PositionValue')"));
            return SQLDBManger.getDbHelper(DBName).Query(psql.ToString()).Tables[0];
        }

        /// <summary>
        /// 查找前台全局設置
        /// </summary>
        /// <returns></returns>
        public override DataTable GetFrontDeskGlobalConfiguration(string DBName)
        {
            // Follows the same pattern for four front-desk keys.
            StringBuilder psql = new StringBuilder(string.Format(@"select * from Sys_Setting where SetType in ('CheckInTepTime', 'RestaurantHall','WinningPriority','InvoiceZero')"));
            return SQLDBManger.getDbHelper(DBName).Query(psql.ToString()).Tables[0];
        }
        /// <summary>
        /// 保存設置表
        /// </summary>
        /// <param name="DBName">資料庫</param>
        /// <param name="TypeName">字段名稱</param>
        /// <param name="TypeValues">類型名稱</param>
        /// <returns>是否成功</returns>
        public override bool SaveSetting(string DBName, string TypeName, string TypeValues)
        {
            StringBuilder psql = new StringBuilder(string.Format(@"UPDATE Sys_Setting SET  SetValue='{0}' where SetType='{1}'", EscapeSqlText(TypeValues), EscapeSqlText(TypeName)));
            // Returns true only when the UPDATE reports at least one affected row. An unknown
            // TypeName updates nothing and returns false, and no row is added.
            if (SQLDBManger.getDbHelper(DBName).ExcueNoQuery(psql.ToString()) > 0)
            { return true; }
            else { return false; }
        }
        /// <summary>
        /// 查看默認的價格表
        /// </summary>
        /// <param name="DbName">資料庫</param>
        /// <returns>是否成功</returns>
        public override DataTable GetDefPriceID(string DbName)
        {
            // The temp table is dropped first if it already exists, so a second call on the same
            // connection does not fail at SELECT INTO. The result lists three fixed rows, with IDs
            // 2, 1 and 0, ordered by Sort.
            string Psql = @"IF OBJECT_ID('Tempdb..#PricePriority') IS NOT NULL DROP TABLE #PricePriority
                    SELECT DetailValue INTO #PricePriority FROM Sys_SetHardDetail WHERE DetailName='PricePriority' AND LoginID='HHITop'
                    SELECT ID,Name,Sort FROM (
	                    SELECT 2 AS ID,'房價價格表' AS Name,(SELECT ISNULL(sort,0) FROM #PricePriority WHERE DetailValue='RoomPrice') AS Sort
	                    UNION ALL 
	                    SELECT 1 AS ID,'會員價格表' AS Name,(SELECT ISNULL(sort,0) FROM #PricePriority WHERE DetailValue='Group') AS Sort
	                    UNION ALL 
	                    SELECT 0 AS ID,'散客價格表'AS Name,(SELECT ISNULL(sort,0) FROM #PricePriority WHERE DetailValue='Guest') AS Sort
                    ) N ORDER BY Sort";
            return SQLDBManger.getDbHelper(DbName).Query(Psql).Tables[0];
        }
        /// <summary>
        /// 保存上傳印章
        /// </summary>
        /// <param name="imgsrc">二進制源文件</param>
        /// <param name="imgimageBytes">轉換Base64文字</param>
        /// <param name="DBName">資料庫</param>
        /// <returns></returns>
        public override bool UploadImageSeals(string imgsrc, byte[] imgimageBytes, string DBName)
        {
            // Inserts or updates the binary seal in the Sys_Type=1 'seal' row. The bytes travel
            // through Write as the @imgimageBytes parameter rather than as SQL text.
            string psql = string.Format(@"IF NOT EXISTS(SELECT DetailName FROM Sys_SetHardDetail WHERE sys_type=1 AND DetailName='seal')
                                        BEGIN INSERT INTO  dbo.Sys_SetHardDetail(Sys_Type,DetailName,[Description],DetailValue)
                                        VALUES(1,'seal','XXX印章',@imgimageBytes)
                                        END
                                        ELSE BEGIN UPDATE dbo.Sys_SetHardDetail SET DetailValue=@imgimageBytes WHERE sys_type=1 AND DetailName='seal'
                                        END");
            if (SQLDBManger.getDbHelper(DBName).Write(psql, imgimageBytes) > 0)
            {
                // Runs only after the image write affected a row. If no 'seal-imgsrc' row exists
                // to update, the method returns false even though the image was stored.
                psql = string.Format(@"UPDATE dbo.Sys_SetHardDetail SET  Sys_Type=1,DetailValue='{0}'  WHERE  DetailName='seal-imgsrc' ", EscapeSqlText(imgsrc));
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(psql) > 0;
            }
            return false;
        }
        /// <summary>
        /// 保存銷售單印章
        /// </summary>
        /// <param name="imgsrc">二進制源文件</param>
        /// <param name="imgimageBytes">轉換Base64文字</param>
        /// <param name="DBName">資料庫</param>
        /// <returns></returns>
        public override bool UploadImageSealsGy(string imgsrc, byte[] imgimageBytes, string DBName)
        {
            // Stores the source text in the 'seals-imgsrc' row and returns true when a row is
            // affected; no row is created when none matches.
            string psql = string.Format(@"UPDATE dbo.Sys_SetHardDetail SET  Sys_Type=1,DetailValue='{0}'  WHERE  DetailName='seals-imgsrc' ", EscapeSqlText(imgsrc));
            if (SQLDBManger.getDbHelper(DBName).ExcueNoQuery(psql) > 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 刪除印章
        /// </summary>
        /// <param name="DBName">資料庫</param>
        /// <returns></returns>
        public override bool DelImageSeals(string DBName)
        {
            // Sets the binary seal to NULL first. seal-imgsrc is emptied only when that step
            // affected a row, and true requires both updates to match.
            string psql = string.Format(@"Update  Sys_SetHardDetail SET DetailValue=CONVERT(VARBINARY(MAX),NULL) WHERE DetailName='seal' AND sys_type = 1");
            if (SQLDBManger.getDbHelper(DBName).ExcueNoQuery(psql) > 0)
            {
                psql = string.Format(@"Update  Sys_SetHardDetail SET DetailValue='' WHERE DetailName='seal-imgsrc' AND sys_type = 1");
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(psql) > 0;
            }
            return false;
        }
        /// <summary>
        /// 刪除銷售單印章
        /// </summary>
        /// <param name="DBName">資料庫</param>
        /// <returns></returns>
        public override bool DelImageSealsGy(string DBName)
        {
            // Empties the sales-order seal source text; returns false when no such Sys_Type=1 row
            // exists.
            string psql = string.Format(@"Update  Sys_SetHardDetail SET DetailValue='' WHERE DetailName='seals-imgsrc' AND sys_type = 1");
            if (SQLDBManger.getDbHelper(DBName).ExcueNoQuery(psql) > 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 查看價格優先設定
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetPricePriority(string DBName)
        {
            // Each priority key gets its own SELECT so that a NULL sort gets a default: 0 for
            // Guest, 1 for Group and RoomPrice. A key with no row is left out. For example, sorts
            // of NULL for Guest, 2 for Group and NULL for RoomPrice give Guest 0, RoomPrice 1,
            // Group 2.
            string Psql = @"
                    SELECT ID,Name,SortNo AS Sort FROM (
	                    SELECT ISNULL(sort,0) AS SortNo,* FROM Sys_SetHardDetail WHERE DetailName='PricePriority' AND LoginID='HHITop' AND DetailValue='Guest'
	                    UNION ALL 
	                    SELECT ISNULL(sort,1) AS SortNo,* FROM Sys_SetHardDetail WHERE DetailName='PricePriority' AND LoginID='HHITop' AND DetailValue='Group'
	                    UNION ALL 
	                    SELECT ISNULL(sort,1) AS SortNo,* FROM Sys_SetHardDetail WHERE DetailName='PricePriority' AND LoginID='HHITop' AND DetailValue='RoomPrice'
	                ) N ORDER BY SortNo
                    ";
            return SQLDBManger.getDbHelper(DBName).Query(Psql).Tables[0];
        }
        /// <summary>
        /// 價格優先設定
        /// </summary>
        /// <param name="Pricekey"></param>
        /// <param name="Sort"></param>
        /// <param name="Pricekeyon"></param>
        /// <param name="Sorton"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool PricePrioritySetMove(string Pricekey, string Sort, string Pricekeyon, string Sorton, string DBName)
        {
            // All four values are required, and any empty one returns false with no update. Sort
            // and Sorton must parse as integers, or Convert.ToInt32 throws FormatException.
            if (!string.IsNullOrEmpty(Sort) && !string.IsNullOrEmpty(Pricekey) && !string.IsNullOrEmpty(Sorton) && !string.IsNullOrEmpty(Pricekeyon))
            {

                // Swaps two neighbours: Pricekey moves up to Sort-1 and Pricekeyon moves down to
                // Sorton+1. For example, Sort 3 and Sorton 2 give Pricekey 2 and Pricekeyon 3.
                // Both statements run in one batch.
                string psql = string.Format(@"UPDATE Sys_SetHardDetail SET Sort={0} WHERE DetailValue='{1}'", (Convert.ToInt32(Sort) - 1), EscapeSqlText(Pricekey));
                psql += string.Format(@"UPDATE Sys_SetHardDetail SET Sort={0} WHERE DetailValue='{1}'", (Convert.ToInt32(Sorton) + 1), EscapeSqlText(Pricekeyon));
                // Returns true only when more than one row in total changed across the two
                // updates.
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(psql) > 1;
            }
            return false;
        }
        #endregion

    }
}
