/*
 * Implements per-database operations for SyraNixV81: permission and login checks against the
 * sal_authority, sal_authority2 and sal_loginpsd tables, and reads and writes of commodity and
 * seal images in tables of the xin_boss_log database. Each method builds one SQL string and runs
 * it through the helper returned by SQLDBManger.getDbHelper for the database name passed in, so
 * calls share no state and need no set order. String inputs are quoted through EscapeSql, and
 * image bytes are handed to the helper's Write or WriteImage calls, which bind them to the @image
 * parameters in the SQL text. UpdateSeal picks a branch from a row count, imagenum and indexnum,
 * then calls UpdateImage2, UpdateImage3 or a direct image3 update.
 */
using System;
using System.Linq;
using System.Text;
using DBUtility.DBManager;
using System.Data;

namespace DBUtility.WEBEditionName
{
    /// <summary>
    /// SyraNixV81 证书系统
    /// </summary>
    public partial class SyraNixV81 : BaseWEBEditionName
    {
        public SyraNixV81()
        {

        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a T-SQL '...' literal, e.g.
        /// O'Neil becomes O''Neil; null is returned as null, and string concatenation then adds
        /// nothing.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns 1 only when the first sal_authority row matching both limit and loginid has
        /// position equal to the text "3"; no matching row, or any other value, gives 0.
        /// </summary>
        public override int Permissions(string limit, string loginid, string DBname)
        {
            int pr = 0;
            string sql = "SELECT position from sal_authority where limit='"+ EscapeSql(limit) + "' and loginid='"+ EscapeSql(loginid) + "'";
            DataTable dtpr = SQLDBManger.getDbHelper(DBname).Query(sql).Tables[0];
            if (dtpr.Rows.Count > 0)
            {
                // The cell is compared as text, so a numeric 3 matches and DBNull (which becomes
                // an empty string) does not.
                if (dtpr.Rows[0][0].ToString()=="3")
                {
                    pr = 1;
                }
                else
                {
                    pr = 0;
                }
            }
            else
            {
                pr = 0;
            }
            return pr;
        }

        /// <summary>
        /// 开发者登录
        /// </summary>
        /// <param name="username">账号</param>
        /// <param name="password">密码</param>
        /// <param name="DBName">限定数据库名称</param>
        /// <returns></returns>
        public override bool DeveloperLogin(string username, string password, string DBName)
        {
            // Returns true only when the user exists in sal_loginpsd, the configured developer
            // password is non-empty, and the supplied password equals it exactly.
            string pass = PubConstant.DeveloperPassword;
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT LoginId,Password,SaooId,DisplayName FROM sal_loginpsd WHERE LoginId='" + EscapeSql(username) + "'");
            // The row-count check is the left operand of &&, so the database query runs on every
            // call, even when the password check would fail.
            if (SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0].Rows.Count > 0 && !string.IsNullOrEmpty(pass) && password == pass)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns 1 when the sal_authority2 lookup yields "3" and either DBName is in the listed
        /// set or the user's authority_JunShi value is "3"; every other outcome returns 0.
        /// </summary>
        public override int OpenMessageRights(string loginid, string DBName)
        {
            int a = 0;
            string sql = "SELECT JuRiName from sal_authority2 WHERE loginid =''";
            string temporary = SQLDBManger.getDbHelper(DBName).sqltoname(sql, 0);
            if (temporary == "3")
            {
                // Listed database names grant the right with no per-user check. Any other name
                // falls through to the sal_loginpsd lookup, and a user with no row leaves a at 0.
                switch (DBName)
                {
                    case "CustomerDB02":
                    case "CustomerDB08":
                    case "CustomerDB01":
                    case "CustomerDB03":
                    case "CustomerDB04":
                    case "CustomerDB13":
                    case "CustomerDB05":
                    case "CustomerDB06":
                    case "CustomerDB07":
                    case "CustomerDB09":
                    case "CustomerDB10":
                    case "CustomerDB11":
                    case "CustomerDB12":
                        a = 1;
                        break;
                    default:
                        string sq = "SELECT LoginId,authority_JunShi from sal_loginpsd WHERE LoginId ='" + EscapeSql(loginid) + "'";
                        DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sq).Tables[0];
                        if (dt.Rows.Count > 0)
                        {
                            // Column 1 is authority_JunShi because of the column order in the
                            // SELECT above.
                            if (dt.Rows[0][1].ToString() == "3")
                            {
                                a = 1;
                            }
                            else
                            {
                                a = 0;
                            }
                        }
                        break;
                }
            }
            else
            {
                a = 0;
            }
            return a;
        }

        /// <summary>
        /// The UPDATE sets position to itself, so no data changes. The int reported by ExcueNoQuery
        /// for rows matching ptypeid and position is returned unchanged.
        /// </summary>
        public override int IfCommoditiesImagesExists(string ptypeid, string nubcount, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("update [xin_boss_log].[dbo].[in_CommoditiesImages] set position=position  where ptypeid='" + EscapeSql(ptypeid) + "' and position='" + EscapeSql(nubcount) + "'");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
        }

        public override int NewSeal(string ptypeid, string nub, byte[] imageBytes, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(string.Format("insert into [xin_boss_log].[dbo].[in_Seal_Photoes] (ptypeid,position,image,remark) values('" + EscapeSql(ptypeid) + "','" + EscapeSql(nub) + "',@image,null)"));
            return SQLDBManger.getDbHelper(DBName).Write(sb.ToString(), imageBytes);
        }
        
        /// <summary>
        /// 修改印模图片[新增]
        /// </summary>
        public override int UpdateSeal(byte[] imageBytes, string indexnum, int imagenum, string DBName)
        {
            // Stays 0 when the query returns a row count other than 1, 2 or 3, or when no
            // imagenum/indexnum branch matches. For example, 2 rows with imagenum 2 and indexnum
            // "2" routes to UpdateImage3.
            int i = 0;
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT TOP 1 position FROM in_Seal_Photoes WHERE posid=");
            DataTable dtpd = SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
            if (dtpd.Rows.Count == 1)
            {
                if (imagenum == 1)
                {
                    i = UpdateImage2(imageBytes,DBName);
                }
                else if (imagenum == 2)
                {
                    if (indexnum == "3")
                    {
                        i = UpdateImage2(imageBytes,DBName);
                    }
                    else if (indexnum == "2")
                    {
                        i = UpdateImage3(imageBytes,DBName);
                    }
                }
                else if (imagenum == 3)
                {
                    if (indexnum == "3")
                    {
                        StringBuilder sb3 = new StringBuilder();
                        // imagenum is 3 in this branch, so the text becomes "Update
                        // [in_Seal_Photoes] set image3=@image3 where posid=1" after Format fills
                        // {0} with 1.
                        sb3.Append(string.Format("Update [in_Seal_Photoes] set image" + imagenum + "=@image" + imagenum + " where posid={0}", 1));
                        i = SQLDBManger.getDbHelper(DBName).WriteImage(sb3.ToString(), imageBytes);
                    }
                    else if (indexnum == "2")
                    {
                        i = UpdateImage2(imageBytes,DBName);
                    }
                    else if (indexnum == "1")
                    {
                        i = UpdateImage3(imageBytes,DBName);
                    }
                }
            }
            else if (dtpd.Rows.Count == 2)
            {
                if (imagenum == 1)
                {
                    i = UpdateImage3(imageBytes,DBName);
                }
                else if (imagenum == 2)
                {
                    if (indexnum == "3")
                    {
                        StringBuilder sb3 = new StringBuilder();
                        // The literal 3 is concatenated, giving the same image3 update at posid 1
                        // as in the one-row branch.
                        sb3.Append(string.Format("Update [in_Seal_Photoes] set image" + 3 + "=@image" + 3 + " where posid={0}", 1));
                        i = SQLDBManger.getDbHelper(DBName).WriteImage(sb3.ToString(), imageBytes);
                    }
                    else if (indexnum == "2")
                    {
                        i = UpdateImage3(imageBytes,DBName);
                    }
                }
                else if (imagenum == 3)
                {
                    if (indexnum == "3")
                    {
                        StringBuilder sb3 = new StringBuilder();
                        sb3.Append(string.Format("Update [in_Seal_Photoes] set image" + 3 + "=@image" + 3 + " where posid={0}", 1));
                        i = SQLDBManger.getDbHelper(DBName).WriteImage(sb3.ToString(), imageBytes);
                    }
                    else if (indexnum == "2")
                    {
                        i = UpdateImage2(imageBytes,DBName);
                    }
                    else if (indexnum == "1")
                    {
                        i = UpdateImage3(imageBytes,DBName);
                    }
                }
            }
            else if (dtpd.Rows.Count == 3)
            {
                // With three rows, imagenum 1 writes image3 directly regardless of indexnum.
                if (imagenum == 1)
                {
                    StringBuilder sb1 = new StringBuilder();
                    sb1.Append(string.Format("Update [in_Seal_Photoes] set image" + 3 + "=@image" + 3 + " where posid={0}", 1));
                    i = SQLDBManger.getDbHelper(DBName).WriteImage(sb1.ToString(), imageBytes);
                }
                else if (imagenum == 2)
                {
                    if (indexnum == "3")
                    {
                        StringBuilder sb2 = new StringBuilder();
                        sb2.Append(string.Format("Update [in_Seal_Photoes] set image" + 3 + "=@image" + 3 + " where posid={0}", 1));
                        i = SQLDBManger.getDbHelper(DBName).WriteImage(sb2.ToString(), imageBytes);
                    }
                    else if (indexnum == "2")
                    {
                        i = UpdateImage2(imageBytes,DBName);
                    }
                }
                else if (imagenum == 3)
                {
                    if (indexnum == "3")
                    {
                        StringBuilder sb3 = new StringBuilder();
                        sb3.Append(string.Format("Update [in_Seal_Photoes] set image" + 3 + "=@image" + 3 + " where posid={0}", 1));
                        i = SQLDBManger.getDbHelper(DBName).WriteImage(sb3.ToString(), imageBytes);
                    }
                    else if (indexnum == "2")
                    {
                        i = UpdateImage2(imageBytes,DBName);
                    }
                    else if (indexnum == "1")
                    {
                        i = UpdateImage3(imageBytes, DBName);
                    }
                }
            }
            return i;
        }

        /// <summary>
        /// image2
        /// </summary>
        public override int UpdateImage2(byte[] imageBytes, string DBName)
        {
            // If no row has position 2, the newest position-1 row is copied as a new row. Then
            // image2 and remark are cleared on every position-1 row, and that update's count is
            // returned.
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT TOP 1 posid  FROM  [in_Seal_Photoes]  WHERE position=2  ORDER BY posid DESC ");
            DataTable dtpd = SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
            if (!(dtpd.Rows.Count > 0))
            {
                StringBuilder sb1 = new StringBuilder();
                // The INSERT has no column list, so the selected columns must match the table's
                // column order. The insert's own result is discarded.
                sb1.Append("INSERT INTO [in_Seal_Photoes] SELECT TOP 1 ptypeid,image0,image2,image3,null remark,GETDATE() twoposid FROM [in_Seal_Photoes] WHERE position=1 ORDER BY posid DESC ");
                int i = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb1.ToString());
            }
            StringBuilder sb2 = new StringBuilder();
            sb2.Append("UPDATE [xin_boss_log].[dbo].[in_Seal_Photoes] SET image2 = null,remark = null WHERE position = 1 ");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb2.ToString());
        }

        /// <summary>
        /// image3
        /// </summary>
        public override int UpdateImage3(byte[] imageBytes, string DBName)
        {
            // Mirrors UpdateImage2 for position 3, but the final update clears both image2 and
            // image3 on position-1 rows.
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT TOP 1 posid  FROM  [xin_boss_log].[dbo].[in_Seal_Photoes]  WHERE position=3  ORDER BY posid DESC ");
            DataTable dtpd = SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
            if (!(dtpd.Rows.Count > 0))
            {
                StringBuilder sb1 = new StringBuilder();
                sb1.Append("INSERT INTO [xin_boss_log].[dbo].[in_Seal_Photoes] SELECT TOP 1 ptypeid,image0,image2,image3,null remark,GETDATE() twoposid   FROM   [xin_boss_log].[dbo].[in_Seal_Photoes]   WHERE   position=1   ORDER BY   posid   DESC   ");
                int i = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb1.ToString());
            }
            StringBuilder sb2 = new StringBuilder();
            sb2.Append("UPDATE [xin_boss_log].[dbo].[in_Seal_Photoes] SET image2 = null,image3 = null,remark = null WHERE position = 1 ");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb2.ToString());
        }

        /// <summary>
        /// 修改商品图片
        /// </summary>
        public override int UpdateCommoditiesImages(string ptypeid, string nub, byte[] imageBytes, string DBName)
        {
            // Writes the bytes into photo1 through @image1 for the row matching both ptypeid and
            // photoname, and returns Write's result.
            StringBuilder sb = new StringBuilder();
            int i = 0;
            sb.Append("update [xin_boss_log].[dbo].[in_CommoditiesImages] set photo1=@image1  where ptypeid='" + EscapeSql(ptypeid) + "' and photoname='" + EscapeSql(nub) + "'");
            i = SQLDBManger.getDbHelper(DBName).Write(sb.ToString(), imageBytes);
            return i;
        }

        /// <summary>
        /// 新增商品图片
        /// </summary>
        public override int NewCommoditiesPhotoes(string ptypeid, byte[] imageBytes, string DBName)
        {
            // Sends one batch. It inserts a row with photo1 only when ptypeid is absent, then sets
            // photo2 and photo3 to null for that ptypeid, whether the row was just inserted or
            // already existed.
            StringBuilder sb = new StringBuilder();
            sb.Append("if not exists (select ptypeid from [xin_boss_log].[dbo].[in_CommoditiesImages] where ptypeid='" + EscapeSql(ptypeid) + "') insert into [xin_boss_log].[dbo].[in_CommoditiesImages] (ptypeid,photo1) values ('" + EscapeSql(ptypeid) + "',@image1)");
            sb.Append("update [xin_boss_log].[dbo].[in_CommoditiesImages] set photo2=null where ptypeid='" + EscapeSql(ptypeid) + "'");
            sb.Append("update [xin_boss_log].[dbo].[in_CommoditiesImages] set photo3=null where ptypeid='" + EscapeSql(ptypeid) + "'");
            return SQLDBManger.getDbHelper(DBName).Write(sb.ToString(), imageBytes);
        }

        /// <summary>
        /// 获取图片列表
        /// </summary>
        public override DataTable GetPhotosList(string numcount, string ptypeid, string DBName)
        {
            DataTable dt = new DataTable();
            StringBuilder sb = new StringBuilder();
            // An empty or whitespace ptypeid drops both filters, so every posid is returned,
            // newest first; numcount filters only when ptypeid is given.
            if (ptypeid.ToString().Trim() != "")
            {
                sb.Append(" and a.ptypeid='" + EscapeSql(ptypeid) + "' and position='" + EscapeSql(numcount) + "'");
            }
            StringBuilder sb2 = new StringBuilder();
            // "where 1=1" lets the optional clause start with "and" whether or not it was added.
            sb2.Append("SELECT a.posid from [xin_boss_log].[dbo].[in_Seal_Photoes] as a where 1=1" + sb + " order by a.posid desc ");
            return SQLDBManger.getDbHelper(DBName).Query(sb2.ToString()).Tables[0];
        }

        /// <summary>
        /// 获取显示在印模墙的图片列表
        /// </summary>
        public override DataTable GetPhotosWallList(string ptypeid, string DBName)
        {
            // Same filtering rule as GetPhotosList, except position is fixed at 1 and no ordering
            // is applied.
            StringBuilder sb = new StringBuilder();
            if (ptypeid.ToString().Trim() != "")
            {
                sb.Append(" and a.ptypeid='" + EscapeSql(ptypeid) + "' and position=1 ");
            }
            StringBuilder sb2 = new StringBuilder();
            sb2.Append("SELECT a.posid from [xin_boss_log].[dbo].[in_Seal_Photoes] as a where 1=1" + sb);
            return SQLDBManger.getDbHelper(DBName).Query(sb2.ToString()).Tables[0];
        }
    }
}
