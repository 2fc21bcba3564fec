/*
 * Builds T-SQL text and runs it through the helper that SQLDBManger.getDbHelper(DBName) returns
 * for the named database. The statements cover authorised accounts in ooutsysuserp, the two timing
 * rows in ooutsystimespanp, reminder and front-desk configuration, global settings, seal image
 * records and price priority. String inputs pass through SqlText before being spliced into the
 * statement, and each method returns either the first DataTable of Query or the ExcueNoQuery row
 * count, sometimes reduced to a bool. Methods keep no state between calls, and several batch
 * multiple statements into one string so a single call runs them together.
 */
using System;
using System.Linq;
using System.Text;
using DBUtility.DBManager;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;

namespace DBUtility.WEBEditionName
{
    /// <summary>
    /// 生成数据底层逻辑(20160527)
    /// </summary>
    public partial class WebEditionRepository : BaseWEBEditionName
    {
        #region 自动签到

        /// <summary>
        /// 添加或修改授权人账号
        /// </summary>
        /// <returns></returns>
        public override int NewOrUpdateUser(string OperationType, int SysType,string LoginID,string LoginName, string PassWord, string empore, string loginset, string Comment, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // empore must hold at least two comma-separated parts, or pmp[1] throws
            // IndexOutOfRangeException before any SQL runs. With "a,b", "a" goes into oldPassword
            // and aXX0107, and "b" goes into Equipment and epassword. The split runs for every
            // OperationType, so a null empore throws even when neither branch applies.
            string[] pmp = empore.Split(',');
            // OperationType "1" creates the account, and "2" rewrites it. Any other value leaves
            // strSql empty.
            if (!string.IsNullOrEmpty(OperationType) && OperationType == "1")
            {
                // Identification takes SysType and Type is the literal '1', which matches the
                // Type=1 filter the list queries use. CreateTime is stored as a date-only string
                // from the application clock.
                strSql.Append("insert into ooutsysuserp(Identification, Type, Account, accessory2,oldPassword,Equipment,Password,aXX0107,epassword,CreateTime,Comment)values(" + SysType + ",'1','" + SqlText(LoginID) + "','" + SqlText(LoginName) + "','" + SqlText(pmp[0]) + "','" + SqlText(pmp[1]) + "','" + SqlText(PassWord) + "','" + SqlText(pmp[0]) + "','" + SqlText(pmp[1]) + "','" + DateTime.Now.ToString("yyyy-MM-dd") + "','" + SqlText(Comment) + "'); ");
                // Removes this account's rows in InterfacePermissionInfoP whose Identification
                // also exists in InterfacePermissionInfoM. The next statement then copies those M
                // rows in again, so running the insert twice does not leave the same permission
                // rows twice.
                strSql.Append(@"DELETE FROM InterfacePermissionInfoP WHERE Account='" + SqlText(LoginID) + "' AND Identification IN (SELECT Identification FROM InterfacePermissionInfoM WHERE Account='" + SqlText(LoginID) + "'); ");
                // The INSERT has no column list, so the selected expressions must line up with
                // InterfacePermissionInfoP's column order. LoginID, today's date and an empty
                // string take the three positions between EndTime and ModeFlag for each copied M
                // row.
                strSql.Append(string.Format(@"INSERT INTO InterfacePermissionInfoP SELECT sysid,Identification,RDept,WDept,Account,StartTime,EndTime,'" + SqlText(LoginID) + "','" + DateTime.Now.ToString("yyyy-MM-dd") + "' ,ModeFlag,FuncID,DispSeq,'',Type,VIID,AppList,PLProdLst,Pricing,Enable,SecLevel FROM InterfacePermissionInfoM WHERE Account='" + SqlText(LoginID) + "'; "));
            }
            else if (!string.IsNullOrEmpty(OperationType) && OperationType == "2")
            {
                // Stamps UpdateTime with the database server clock before the field rewrite.
                // Statements in this branch are separated only by spaces, which T-SQL accepts
                // within one batch.
                strSql.Append(@"UPDATE ooutsysuserp SET UpdateTime=GETDATE() WHERE Account='" + SqlText(LoginID) + "' ");
                // The WHERE value and the new Account are both LoginID, so the account key stays
                // the same. Only name, password, pmp-derived and Comment fields change, and pmp[0]
                // and pmp[1] each fill two columns as in the insert branch.
                strSql.Append(String.Format(@"UPDATE ooutsysuserp SET Account='{0}' ,accessory2='{1}' ,aXX0107='{2}' ,Equipment='{3}' ,oldPassword='{4}' ,epassword='{5}' ,Password='{6}',Comment='{7}' WHERE Account='{8}' ", SqlText(LoginID), SqlText(LoginName), SqlText(pmp[0]), SqlText(pmp[1]), SqlText(pmp[0]), SqlText(pmp[1]), SqlText(PassWord), SqlText(Comment), SqlText(LoginID)));
                strSql.Append(@"UPDATE InterfacePermissionInfoP SET Account='" + SqlText(LoginID) + "' WHERE Account='" + SqlText(LoginID) + "' ");
                strSql.Append(@"UPDATE InterfacePermissionInfoM SET Account='" + SqlText(LoginID) + "' WHERE Account='" + SqlText(LoginID) + "' ");
                strSql.Append(@"UPDATE ooutsystimespanp SET Account='" + SqlText(LoginID) + "' WHERE Account='" + SqlText(LoginID) + "' ");
                strSql.Append(@"UPDATE WarningConfigInfoP SET OPSID='" + SqlText(LoginID) + "' WHERE OPSID='" + SqlText(LoginID) + "' ");
                strSql.Append(@"UPDATE FrontDeskGlobalConfigurationInfoP SET OPSno='" + SqlText(LoginID) + "' WHERE OPSno='" + SqlText(LoginID) + "'; ");
            }
            // One ExcueNoQuery call runs the whole batch, and its return value is passed straight
            // back to the caller.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        /// <summary>
        /// 获取自动签到人员列表
        /// </summary>
        /// <param name="page">开始页</param>
        /// <param name="pagesize">条数</param>
        /// <param name="count">记录总条数</param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetAutoCheckInList(int page, int pagesize, ref int count,string DBName)
        {
            // The total counts every Type=1 row, including rows whose accessory2 is NULL. The page
            // query below excludes those rows, so count can exceed the number of rows actually
            // listable.
            string strCountSql = @"SELECT count(Account) FROM ooutsysuserp where Type=1";
            // The cast needs the first cell to be a boxed int, which is what COUNT returns in SQL
            // Server.
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(strCountSql);
            StringBuilder strSql = new StringBuilder();
            // page fills {0} and is the number of rows to skip, not a page index. For example,
            // page=20 and pagesize=10 skips the first 20 AutoIDs and returns the next 10, rows
            // 21–30. Expr1 takes tTime from the ooutsystimespanp row whose Identification equals
            // the user's, and more than one matching row makes SQL Server reject the scalar
            // subquery.
            strSql.Append(string.Format(@"SELECT TOP {1}  Identification,AutoID,Account,accessory2,aXX0107,
                oldPassword,Equipment,epassword,Comment,UpdateTime,Expr1=(SELECT tTime FROM ooutsystimespanp WHERE ooutsystimespanp.Identification =ooutsysuserp.Identification AND ooutsysuserp.Type=1) FROM ooutsysuserp WHERE accessory2 IS NOT NULL 
                and AutoID NOT IN(SELECT TOP {0} AutoID from ooutsysuserp WHERE accessory2 IS NOT NULL AND Type=1 ORDER BY AutoID)  AND Type=1 ORDER BY AutoID", page, pagesize));
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// 获取全部自动签到人员列表
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetALLAutoCheckInList(string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Same columns and filter as the paged list but without TOP or ORDER BY, so row order
            // is whatever the server returns.
            strSql.Append(@"SELECT AutoID,Identification,Account,accessory2,aXX0107,
                oldPassword,Equipment,epassword,Comment,UpdateTime,Expr1=(SELECT tTime FROM ooutsystimespanp WHERE ooutsystimespanp.Identification 
                =ooutsysuserp.Identification AND ooutsysuserp.Type=1) FROM ooutsysuserp  WHERE accessory2 IS NOT NULL AND Type=1");
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// 获取签到时间
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetTimeSpanSign(string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // The row with Identification 0 holds the sign-in time. UpdateTimeSpanSign writes that
            // same row.
            strSql.Append(@"SELECT tTime FROM ooutsystimespanp WHERE Identification=0");
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// 设置签到时间
        /// </summary>
        /// <param name="tine"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int UpdateTimeSpanSign(string tine, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Updates only existing rows with Identification 0. If none exists, nothing is
            // inserted and the method returns 0.
            strSql.Append(string.Format(@"UPDATE ooutsystimespanp SET tTime='{0}'", SqlText(tine)) + " WHERE Identification=0");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        /// <summary>
        /// 获取执行时间
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetTimeset(string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // The row with Identification 1 holds the execution time, kept in the same table as
            // the sign-in time and told apart only by Identification.
            strSql.Append(@"SELECT tTime FROM ooutsystimespanp WHERE Identification=1");
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// 设置执行时间
        /// </summary>
        /// <param name="tine"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int UpdateTimeset(string tine, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(string.Format(@"UPDATE ooutsystimespanp SET tTime='{0}'", SqlText(tine)) + " WHERE Identification=1");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        /// <summary>
        /// 删除自动签到人员账号
        /// </summary>
        /// <returns></returns>
        public override int DeleteAutoCheckInPerson(string LoginID, string Num, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Sets accessory2 to NULL instead of deleting the row, so the account drops out of the
            // accessory2 IS NOT NULL lists but stays in ooutsysuserp. Both Account and the quoted
            // AutoID value must match.
            strSql.Append(@"UPDATE ooutsysuserp SET accessory2=NULL WHERE Account='" + SqlText(LoginID) + "' AND AutoID='" + SqlText(Num) + "'");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        /// <summary>
        /// 设置自动签到人员账号
        /// </summary>
        /// <param name="Operation"></param>
        /// <param name="LoginID"></param>
        /// <param name="LoginName"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int UpdateAutoCheckInPerson(string Operation,string[] LoginID,string[] LoginName, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // An empty Operation assigns accessory2 and aXX0107 per account. LoginName must be at
            // least as long as LoginID, or the loop throws IndexOutOfRangeException.
            if (string.IsNullOrEmpty(Operation))
            {
                for (int i = 0; i < LoginID.Length; i++)
                {
                    strSql.Append(@"UPDATE ooutsysuserp SET accessory2='" + SqlText(LoginID[i]) + "',aXX0107='" + SqlText(LoginName[i]) + "' WHERE Account='" + SqlText(LoginID[i]) + "'; ");
                }
            }
            if (!string.IsNullOrEmpty(Operation))
            {
                // A non-empty Operation blanks accessory2 on every row. It stores '' rather than
                // NULL, so those rows still pass the accessory2 IS NOT NULL filter in
                // GetAutoCheckInList and GetALLAutoCheckInList.
                strSql.Append(@"UPDATE ooutsysuserp SET accessory2=''");
            }
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        /// <summary>
        /// Has no WHERE clause, so every row of FrontDeskGlobalConfigurationInfoP gets the same
        /// dates. The weeks value goes into RemindUserCheckIn.
        /// </summary>
        public override int updatedata(string begindate, string enddate, string weeks, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(string.Format(@"UPDATE FrontDeskGlobalConfigurationInfoP SET BeginDate='{0}',EndDate='{1}',
                RemindUserCheckIn='{2}'", SqlText(begindate), SqlText(enddate), SqlText(weeks)));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        /// <summary>
        /// Returns the number of rows with this Account rather than a flag. Zero means the account
        /// is absent, and duplicate accounts give counts above 1.
        /// </summary>
        public override int isrecord(string LoginID, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(@"SELECT Account FROM ooutsysuserp WHERE Account='" + SqlText(LoginID) + "'");
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0].Rows.Count;
        }

        /// <summary>
        /// 获取签到人员列表
        /// </summary>
        /// <param name="page">开始页</param>
        /// <param name="pagesize">条数</param>
        /// <param name="count">记录总条数</param>
        /// <param name="where">条件</param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetNewAutoCheckInPersonList(int page, int pagesize, ref int count, string where, string DBName)
        {
            // where is inserted verbatim after "Type=1 " and after "1=1 ", so it must be empty or
            // start with AND, e.g. " AND Account LIKE 'a%'". Unlike GetAutoCheckInList there is no
            // accessory2 filter, so the count and the paged rows use the same condition.
            string strCountSql = string.Format(@"SELECT count(1) FROM ooutsysuserp where Type=1 {0}", where);
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(strCountSql);
            StringBuilder strSql = new StringBuilder();
            // Here {2} is page, the number of rows skipped, and {1} is pagesize. where fills {0}
            // in both the outer query and the NOT IN subquery, so the skipped rows come from the
            // same filtered set.
            strSql.Append(string.Format(@"SELECT TOP {1}  Identification,AutoID,Account,accessory2,aXX0107,
                oldPassword,Equipment,epassword,Comment,UpdateTime,Expr1=(SELECT tTime FROM ooutsystimespanp WHERE ooutsystimespanp.Identification =ooutsysuserp.Identification AND ooutsysuserp.Type=1) FROM ooutsysuserp WHERE 1=1
               {0} AND AutoID NOT IN(SELECT TOP {2} AutoID from ooutsysuserp WHERE 1=1 {0} AND Type=1 ORDER BY AutoID)  AND Type=1 ORDER BY AutoID", where, pagesize, page));
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
        #endregion

        /// <summary>
        /// 授权管理
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetUserList(string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Reads the V_jmTELTable view, and the result has four columns.
            strSql.Append(@"SELECT Account,AccountName,FuncName,epassword FROM  V_jmTELTable");
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
        #region 提醒设置

        /// <summary>
        /// 获取提醒人设置数据表
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetAlertUserConfiguration(string DBName)
        {
            // Returns every row of WarningConfigInfoP unfiltered. NewOrUpdateUser's update branch
            // matches this table's OPSID against account IDs.
            StringBuilder strSql = new StringBuilder(@"SELECT OPSno,AutoID,OPSID,OPSName,SendToWhere,RemindTime,RemindUserNoSign,RemindMailboxNoSign,Remarks FROM  WarningConfigInfoP");
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// 获取前台界面全局配置数据表
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetFrontDeskGlobalConfiguration(string DBName)
        {
            StringBuilder strSql = new StringBuilder(@"SELECT OPSno,AutoID,BeginDate,EndDate,NoSignEndTime,RemindUserCheckIn,RemindTime,
                RemindMailboxSign,RemindMailboxSignEndTime,NoInterface,RemindUserScoreBoard,PriceRang,RemindMailboxScoreBoard,LashDays,
                NowMonthRealProfitTargetTopRemind,NextMonthRealProfitTargetTopRemind ,
                FunctionalDepartmentOpen,OtherOpenTime,OtherEndTime,HolidayOpenTime,HolidayEndTime,HolidayName FROM  FrontDeskGlobalConfigurationInfoP");
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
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
            // Returns true only when at least one GlobalSettingInfo row already has this TypeName.
            // An unknown TypeName adds no row and yields false.
            StringBuilder strSql = new StringBuilder(string.Format(@"UPDATE GlobalSettingInfo SET TypeValues='{0}' WHERE TypeName='{1}'", SqlText(TypeValues), SqlText(TypeName)));
            if (SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString()) > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 获取默认报价类型
        /// </summary>
        /// <param name="DbName"></param>
        /// <returns></returns>
        public override DataTable GetDefPriceID(string DbName)
        {
            // Reads DefPriceID from the GlobalSettingInfo row whose tid is 151. The DataTable is
            // empty if that row is missing.
            string strSql = "SELECT DefPriceID FROM GlobalSettingInfo WHERE tid=151";
            return SQLDBManger.getDbHelper(DbName).Query(strSql).Tables[0];
        }

        #endregion

        #region Logo图片
        /// <summary>
        /// 上传图章图片
        /// </summary>
        /// <param name="imgsrc">图片名称</param>
        /// <param name="imgimageBytes">图片二进位码</param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool UploadImageSeals(string imgsrc, byte[] imgimageBytes, string DBName)
        {
            // The bytes reach the database through the @FileImg placeholder, which is handed to
            // Write together with the statement. Each upload inserts another FileReport row.
            string seleSql = string.Format(@"INSERT INTO FileReport(FileImg) VALUES(@FileImg)");

            // ImgSrc is updated only when the insert reports at least one row, and the update
            // touches every InterfaceSystemInfo row.
            if (SQLDBManger.getDbHelper(DBName).Write(seleSql, imgimageBytes) > 0)
            {
                seleSql = string.Format(@"UPDATE InterfaceSystemInfo SET ImgSrc='{0}'", SqlText(imgsrc));
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(seleSql) > 0;
            }
            return false;
        }

        /// <summary>
        /// 上传图章图片
        /// </summary>
        /// <param name="imgsrc">图片名称</param>
        /// <param name="imgimageBytes">图片二进位码</param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool UploadImageSealsGy(string imgsrc, byte[] imgimageBytes, string DBName)
        {
            // Records only the image name in every InterfaceSystemInfo row and writes no
            // FileReport row. It returns false when that table has no rows.
            StringBuilder seleSql = new StringBuilder(string.Format(@"UPDATE InterfaceSystemInfo SET ImgSrc='{0}'", SqlText(imgsrc)));

            if (SQLDBManger.getDbHelper(DBName).ExcueNoQuery(seleSql.ToString()) > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 删除图章图片
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool DelImageSeals(string DBName)
        {
            // Blanks FileImg in every FileReport row instead of deleting rows. If FileReport is
            // empty the update affects 0 rows, so ImgSrc is left as it was and the method returns
            // false.
            string seleSql = string.Format(@"UPDATE FileReport SET FileImg=''");
            if (SQLDBManger.getDbHelper(DBName).ExcueNoQuery(seleSql) > 0)
            {
                seleSql = string.Format(@"UPDATE InterfaceSystemInfo SET ImgSrc=''");
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(seleSql) > 0;
            }
            return false;
        }

        /// <summary>
        /// 删除图章图片
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool DelImageSealsGy(string DBName)
        {
            // Clears ImgSrc on every InterfaceSystemInfo row and leaves FileReport untouched.
            string seleSql = string.Format(@"UPDATE InterfaceSystemInfo SET ImgSrc=''");
            if (SQLDBManger.getDbHelper(DBName).ExcueNoQuery(seleSql) > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion

        #region 优先级

        /// <summary>
        /// 获取报价优先级
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetPricePriority(string DBName)
        {
            // Has no ORDER BY, so callers must sort by PricePriority themselves if they need
            // order.
            string strSql = "SELECT DefPriceID,PricePriority,Pricing FROM  PricePriorityInfo";
            return SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }

        /// <summary>
        /// 报价优先级变更
        /// </summary>
        /// <param name="Pricekey"></param>
        /// <param name="Sort"></param>
        /// <param name="Pricekeyon"></param>
        /// <param name="Sorton"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool PricePrioritySetMove(string Pricekey, string Sort, string Pricekeyon, string Sorton, string DBName)
        {
            // All four values are required. Sort and Sorton must parse as integers, or
            // Convert.ToInt32 throws FormatException.
            if (!string.IsNullOrEmpty(Sort) && !string.IsNullOrEmpty(Pricekey) && !string.IsNullOrEmpty(Sorton) && !string.IsNullOrEmpty(Pricekeyon))
            {
                // Moves Pricekey one position up and Pricekeyon one position down. For example,
                // with Sort "3" and Sorton "2", Pricekey gets 2 and Pricekeyon gets 3, swapping
                // the two adjacent entries.
                string strSql = string.Format(@"UPDATE PricePriorityInfo SET PricePriority='{0}' WHERE DefPriceID ='{1}'", Convert.ToInt32(Sort) - 1, SqlText(Pricekey));
                strSql += string.Format(@"UPDATE PricePriorityInfo SET PricePriority='{0}' WHERE DefPriceID ='{1}'", Convert.ToInt32(Sorton) + 1, SqlText(Pricekeyon));

                // Both updates run in one batch. The result is true only when their combined count
                // exceeds 1, which with one row per DefPriceID means both keys matched.
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 1;
            }
            else
            {
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Doubles each single quote so the value stays inside its SQL string literal, e.g. O'Neil
        /// becomes O''Neil. A null input returns null, and concatenating null in C# adds nothing,
        /// so it ends up as an empty literal ''.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
