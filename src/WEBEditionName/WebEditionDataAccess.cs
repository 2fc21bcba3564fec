/*
 * Implements the WEB edition data operations against per-organisation SQL Server databases:
 * permission checks, developer login, and reading and writing product and seal photos. Every
 * public method takes a DBName, asks SQLDBManger.getDbHelper for a helper bound to that database,
 * and sends it SQL text built by string concatenation or string.Format. User values pass through
 * EscapeSql before they are spliced in. The photo methods hand image bytes to the helper's Write
 * or WriteImage alongside the statement. UpdateSeal delegates to UpdateImage2 and UpdateImage3 for
 * its second-photo and third-photo cases.
 */
using System;
using System.Data;
using System.Text;
using DBUtility.DBManager;

namespace DBUtility.WEBEditionName
{
    public partial class WebEditionDataAccess : BaseWEBEditionName
    {
        /// <summary>
        /// Holds no state, so instances are interchangeable; each call resolves its own helper from
        /// DBName.
        /// </summary>
        public WebEditionDataAccess()
        { }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value">原始值</param>
        /// <returns>转义后的值</returns>
        private static string EscapeSql(string value)
        {
            // Doubles each single quote so a value can sit inside a quoted SQL literal, for
            // example a'b becomes a''b. A null stays null, and concatenation or string.Format then
            // inserts it as an empty string.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
		///根据传入菜单字符串和登录员ID判断是否有操作权限
		/// </summary>
		/// <param name="limit">菜单字符串（菜单索引）</param>
		/// <param name="loginid">登录ID</param>
		/// <returns>1 有，0 没有</returns>
        public override int Permissions(string limit, string loginid, string DBname)
        {
            // Starts at 0 (no permission), so any path that finds no matching row reports no
            // access.
            int ifresult = 0;//返回值
            // The limit argument fills the empid condition and loginid fills the first condition,
            // in that order. Only rows with every = 'true' are considered.
            StringBuilder sb = new StringBuilder(string.Format(@"select popedomstring from dbo.SYS_EmpUserLimits where empid = '{0}' and every = 'true' and first = '{1}'", EscapeSql(limit), EscapeSql(loginid)));
            // Tables[0] is the single result set of the select; an empty result gives zero rows,
            // not a missing table.
            DataTable dt = SQLDBManger.getDbHelper(DBname).Query(sb.ToString()).Tables[0];
            if (dt.Rows.Count > 0)
            {
                // Only the first row's first column is read. Access is granted only when its text
                // is exactly "1"; any other value, including DBNull (which ToString renders
                // empty), yields 0.
                if (dt.Rows[0][0].ToString() == "1")
                {
                    ifresult = 1;
                }
                else
                {
                    ifresult = 0;
                }
            }
            else
            {
                ifresult = 0;
            }
            return ifresult;
        }
        /// <summary>
        /// 开发商验证登录
        /// </summary>
        /// <param name="username">用户名</param>
        /// <param name="password">密码</param>
        /// <returns>成功返回true 失败返回false</returns>
        public override bool DeveloperLogin(string username, string password, string DBName)
        {
            // The configured developer password is the only password checked; the password column
            // fetched from S01_Emp is never compared.
            string pwded = PubConstant.DeveloperPassword;
            StringBuilder sql = new StringBuilder();
            // This only has to establish that a row with this username exists.
            sql.Append("SELECT empid, name as empname, username, password, 0tag, purviewid, bakdf2 from dbo.S01_Emp where username='" + EscapeSql(username) + "'");
            // The && chain runs the query first and checks the password only after a match. True
            // requires an existing username, a non-empty configured password, and an exact,
            // case-sensitive match with the supplied password.
            if (SQLDBManger.getDbHelper(DBName).Query(sql.ToString()).Tables[0].Rows.Count > 0
                 &&
                 !string.IsNullOrEmpty(pwded) && password == pwded)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 判断是否有打开通讯录的权限
        /// </summary>
        /// <param name="loginid">员工名称</param>
        /// <returns>1 ：有 0 :没有</returns>
        public override int OpenMessageRights(string loginid, string DBName)
        {
            // Defaults to 0, and the default branch below leaves it at 0 when the limits query
            // returns no rows.
            int ifresult = 0;//返回值
            string empname = "ComputerManage";
            // The helper's answer for this key must be exactly "1"; any other result denies access
            // without reaching the per-database checks.
            string yhkey = SQLDBManger.getDbHelper(DBName).sqltoname(empname, 0);
            if (yhkey == "1")
            {
                // The listed database names get access outright. Every other database falls
                // through to a per-user lookup in SYS_EmpUserLimits.
                switch (DBName)
                {
                    case "ZJE":
                    case "HTY":
                    case "BDD":
                    case "BD":
                    case "EVLANIX":
                    case "BAK":
                    case "SHSB819":
                    case "caigou":
                    case "HDD":
                    case "HZK":
                    case "KLW":
                    case "NBY":
                    case "HZD":
                        ifresult = 1;
                        break;
                    default:
                        // The empid is fixed in the query; only loginid varies, matched against
                        // the first column.
                        StringBuilder sql = new StringBuilder(string.Format(@"select popedomstring from dbo.SYS_EmpUserLimits where every = 'true' and first = '{0}' and empid =10296", EscapeSql(loginid)));
                        DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sql.ToString()).Tables[0];
                        // As in Permissions, only the first row's first column is read, and it
                        // must equal "1".
                        if (dt.Rows.Count > 0)
                        {
                            if (dt.Rows[0][0].ToString() == "1")
                            {
                                ifresult = 1;
                            }
                            else
                            {
                                ifresult = 0;
                            }
                        }
                        break;
                }
            }
            else
            {
                ifresult = 0;
            }
            return ifresult;
        }
        /// <summary>
        /// 判断是否有商品图片
        /// </summary>
        /// <param name="ptypeid">商品ID</param>
        /// <param name="nubcount">照片编号</param>
        /// <returns>返回影响的行数</returns>
        public override int IfCommoditiesImagesExists(string ptypeid, string nubcount, string DBName)
        {
            // Both ptypeid and the photo number must match for a row to count.
            StringBuilder sb = new StringBuilder()
                .Append("select ptypeid from dbo.p24photoes where ptypeid = '" + EscapeSql(ptypeid) + "' and nub = '" + EscapeSql(nubcount) + "'");
            // Returns the number of matching rows rather than a flag: 0 means none, and a value
            // above 1 means duplicates exist for that pair.
            return SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0].Rows.Count;
        }
        /// <summary>
        ///  新增印章照片
        /// </summary>
        /// <param name="ptypeid">commodityID代表的主键</param>
        /// <param name="nub">用户输入的照片编号</param>
        /// <param name="imageBytes">照片的二进制数据</param>
        public override int NewSeal(string ptypeid, string nub, byte[] imageBytes, string DBName)
        {
            // The values are concatenated before string.Format runs, so a ptypeid or nub
            // containing a brace makes Format throw FormatException.
            StringBuilder sb = new StringBuilder()
                .Append(string.Format(@"insert into dbo.p24photoesitems(ptypeid,sat,nub,imagename,photo,picformat)
values('" + EscapeSql(ptypeid) + "'" + "," + "'" + EscapeSql(nub) + "'" + ")"));
            // The image bytes travel separately from the SQL text; the helper's Write receives
            // both, and its return value is passed straight back.
            return SQLDBManger.getDbHelper(DBName).Write(sb.ToString(), imageBytes);
        }
        /// <summary>
        /// 更新图片信息
        /// </summary>
        /// <param name="imageBytes">图片的二进制数据</param>
        /// <param name="indexnum">照片本身的编号</param>
        /// <param name="imagenum">表示更新第几张图片（1.2.3）</param>
        public override int UpdateSeal(byte[] imageBytes, string indexnum, int imagenum, string DBName)
        {
            // Stays 0 when the row count is not 1, 2 or 3, or when indexnum matches none of the
            // expected strings.
            int ifresult = 0;
            StringBuilder Isql = new StringBuilder();
            Isql.Append(@"select photoid from dbo.productselfphoto where photoid = ' '");
            // How many productselfphoto rows this select returns (1, 2 or 3) decides which branch
            // handles the request.
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(Isql.ToString()).Tables[0];
            // With one existing row, imagenum 1 goes to UpdateImage2. For imagenum 2, indexnum "1"
            // or "2" picks UpdateImage2 or UpdateImage3. For imagenum 3, indexnum "1" inserts a
            // new row, while "2" and "3" update.
            if (dt.Rows.Count == 1)
            {
                if (imagenum == 1)
                {
                    ifresult = UpdateImage2(imageBytes, DBName);
                }
                else if (imagenum == 2)
                {
                    if (indexnum == "1")
                    {
                        ifresult = UpdateImage2(imageBytes, DBName);
                    }
                    else if (indexnum == "2")
                    {
                        ifresult = UpdateImage3(imageBytes, DBName);
                    }
                }
                else if (imagenum == 3)
                {
                    if (indexnum == "1")
                    {
                        StringBuilder Msql = new StringBuilder();
                        // This insert is the only path in UpdateSeal that stores imageBytes
                        // directly, through WriteImage; the other branches call UpdateImage2 or
                        // UpdateImage3.
                        Msql.Append(string.Format(@"insert into dbo.productselfphoto (photoid ,photo )values(' ')"));
                        ifresult = SQLDBManger.getDbHelper(DBName).WriteImage(Msql.ToString(), imageBytes);
                    }
                    else if (indexnum == "2")
                    {
                        ifresult = UpdateImage2(imageBytes, DBName);
                    }
                    else if (indexnum == "3")
                    {
                        ifresult = UpdateImage3(imageBytes, DBName);
                    }
                }
            }
            else if (dt.Rows.Count == 2)
            {
                // With two existing rows the mapping shifts. For example, imagenum 1 calls
                // UpdateImage3, and imagenum 2 with indexnum "1" inserts a row.
                if (imagenum == 1)
                {
                    ifresult = UpdateImage3(imageBytes, DBName);
                }
                else if (imagenum == 2)
                {
                    if (indexnum == "1")
                    {
                        StringBuilder Msql = new StringBuilder();
                        Msql.Append(string.Format(@"insert into dbo.productselfphoto (photoid ,photo )values(' ')"));
                        ifresult = SQLDBManger.getDbHelper(DBName).WriteImage(Msql.ToString(), imageBytes);
                    }
                    else if (indexnum == "2")
                    {
                        ifresult = UpdateImage3(imageBytes, DBName);
                    }
                }
                else if (imagenum == 3)
                {
                    if (indexnum == "1")
                    {
                        StringBuilder Msql = new StringBuilder();
                        Msql.Append(string.Format(@"insert into dbo.productselfphoto (photoid ,photo )values(' ')"));
                        ifresult = SQLDBManger.getDbHelper(DBName).WriteImage(Msql.ToString(), imageBytes);
                    }
                    else if (indexnum == "2")
                    {
                        ifresult = UpdateImage2(imageBytes, DBName);
                    }
                    else if (indexnum == "3")
                    {
                        ifresult = UpdateImage3(imageBytes, DBName);
                    }
                }
            }
            else if (dt.Rows.Count == 3)
            {
                // With three existing rows, imagenum 1 always inserts. Imagenum 2 inserts on
                // indexnum "1" and calls UpdateImage2 on "2"; imagenum 3 behaves as in the other
                // counts.
                if (imagenum == 1)
                {
                    StringBuilder Msql = new StringBuilder();
                    Msql.Append(string.Format(@"insert into dbo.productselfphoto (photoid ,photo )values(' ')"));
                    ifresult = SQLDBManger.getDbHelper(DBName).WriteImage(Msql.ToString(), imageBytes);
                }
                else if (imagenum == 2)
                {
                    if (indexnum == "1")
                    {
                        StringBuilder Msql = new StringBuilder();
                        Msql.Append(string.Format(@"insert into dbo.productselfphoto (photoid ,photo )values(' ')"));
                        ifresult = SQLDBManger.getDbHelper(DBName).WriteImage(Msql.ToString(), imageBytes);
                    }
                    else if (indexnum == "2")
                    {
                        ifresult = UpdateImage2(imageBytes, DBName);
                    }
                }
                else if (imagenum == 3)
                {
                    if (indexnum == "1")
                    {
                        StringBuilder Msql = new StringBuilder();
                        Msql.Append(string.Format(@"insert into dbo.productselfphoto (photoid ,photo )values(' ')"));
                        ifresult = SQLDBManger.getDbHelper(DBName).WriteImage(Msql.ToString(), imageBytes);
                    }
                    else if (indexnum == "2")
                    {
                        ifresult = UpdateImage2(imageBytes, DBName);
                    }
                    else if (indexnum == "3")
                    {
                        ifresult = UpdateImage3(imageBytes, DBName);
                    }
                }
            }
            // Returns whatever count the chosen helper call produced, or 0 when no branch matched.
            return ifresult;
        }
        /// <summary>
        /// 更新第二张图片
        /// </summary>
        /// <param name="imageBytes">图片的二进制数据</param>
        /// <param name="DBName">机构</param>
        /// <returns>更新的行数</returns>
        public override int UpdateImage2(byte[] imageBytes, string DBName)
        {
            StringBuilder punsql = new StringBuilder();
            punsql.Append(@"select photoid from dbo.productselfphotopun where photoid = ' '");
            // Checks whether a productselfphotopun row exists before updating, because the update
            // below changes nothing when no row is there.
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(punsql.ToString()).Tables[0];
            // On zero rows a bare row is inserted first, so the update that follows has a row to
            // hit. The insert's count is discarded.
            if (!(dt.Rows.Count > 0))
            {
                StringBuilder mpunsql = new StringBuilder();
                mpunsql.Append(@"insert into dbo.productselfphotopun (photoid ) values(' ')");
                int Wpunsql = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(mpunsql.ToString());
            }
            StringBuilder sql = new StringBuilder();
            sql.Append(@"update dbo.productselfphotopun set photopun = ' ' where photoid = ' '");
            // Only the update's count is returned, so a call that also inserted still reports just
            // the updated rows.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql.ToString());
        }

        /// <summary>
        /// 更新第三张图片
        /// </summary>
        /// <param name="imageBytes">图片的二进制数据</param>
        /// <param name="DBName">机构</param>
        /// <returns>更新的行数</returns>
        public override int UpdateImage3(byte[] imageBytes, string DBName)
        {
            StringBuilder punmsql = new StringBuilder();
            punmsql.Append(@"select photoqiban from dbo.productselfphotopun where photoid = ' '");
            // Same existence check as UpdateImage2, but it selects the photoqiban column; both
            // methods create the row the same way.
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(punmsql.ToString()).Tables[0];
            // Creates the row when missing so the photoqiban update that follows has a target.
            if (!(dt.Rows.Count > 0))
            {
                StringBuilder mpunmsql = new StringBuilder();
                mpunmsql.Append(@"insert into dbo.productselfphotopun (photoid ) values(' ')");
                int Wpunmsql = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(mpunmsql.ToString());
            }
            StringBuilder sql = new StringBuilder();
            sql.Append(@"update dbo.productselfphotopun set photoqiban = ' ' where photoid = ' '");
            // Returns the update's count; the earlier insert, if any, is not included.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql.ToString());
        }

        /// <summary>
        /// 修改图片
        /// </summary>
        /// <param name="ptypeid">商品ID</param>
        /// <param name="nub">照片编号</param>
        /// <param name="imageBytes">图片的二进制数据</param>
        /// <returns>返回影响的行数</returns>
        public override int UpdateCommoditiesImages(string ptypeid, string nub, byte[] imageBytes, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            int ptypeidupnum = 0;
            // Matches on both ptypeid and nub, so only that one photo slot for the product is
            // changed.
            sb.Append("update dbo.p24photoes set photo = ' '" + " where ptypeid = '" + EscapeSql(ptypeid) + "' and nub = '" + EscapeSql(nub) + "'");
            // Write receives the statement together with imageBytes; its return value becomes the
            // affected-row count.
            ptypeidupnum = SQLDBManger.getDbHelper(DBName).Write(sb.ToString(), imageBytes);

            return ptypeidupnum;
        }

        /// <summary>
        /// 新增商品图片
        /// </summary>
        /// <param name="ptypeid">商品ID</param>
        /// <param name="imageBytes">图片的二进制数据</param>
        /// <returns>影响的行数</returns>
        public override int NewCommoditiesPhotoes(string ptypeid, byte[] imageBytes, string DBName)
        {
            // Inserts the product's photo row with remark set to the same ptypeid value.
            StringBuilder sb = new StringBuilder()
                .Append(string.Format(@" insert into dbo.p24photoes(ptypeid,remark) values('{0}','{1}')", EscapeSql(ptypeid), EscapeSql(ptypeid)));
            // The three statements are joined only by spaces into one batch, and the whole batch
            // goes to the database in a single Write call.
            sb.Append(" update dbo.p2 set p2.remark" + "=" + "' '" +
                        " where p2typeid ='" + EscapeSql(ptypeid) + "'");
            sb.Append(" update dbo.p24 set p24.ptypeinfradios" + "=" + "' '" +
                        " where p24typeid ='" + EscapeSql(ptypeid) + "'");
            // The count returned is whatever Write reports for the whole batch, not for each
            // statement separately.
            return SQLDBManger.getDbHelper(DBName).Write(sb.ToString(), imageBytes);
        }

        /// <summary>
        /// 得到商品照片的集合
        /// </summary>
        /// <param name="numcount">照片编号</param>
        /// <param name="ptypeid">商品ID</param>
        /// <returns>照片的DataTable</returns>
        public override DataTable GetPhotosList(string numcount, string ptypeid, string DBName)
        {
            // This table is never used; the method returns the query's table instead.
            DataTable dt = new DataTable();
            StringBuilder whsql = new StringBuilder();
            //如果商品ID为空，则不加条件筛选
            if (!(string.Equals(ptypeid.ToString().Trim(), "")))
            {
                // The photo number is applied only together with a non-blank ptypeid. When ptypeid
                // is blank, numcount is ignored and every photo row comes back. A null ptypeid
                // throws NullReferenceException at the Trim check above.
                whsql.Append(" and ptypeid = " + "'" + EscapeSql(ptypeid) + "'" + " and nub = '" + EscapeSql(numcount) + "'");
            }
            StringBuilder sb = new StringBuilder();
            // The "1=1" base lets the optional filter always start with " and" whether or not it
            // was added.
            sb.Append("select * from dbo.p24photoes where 1=1 " + whsql);
            return SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }

        /// <summary>
        /// 得到商品照片的集合
        /// </summary>
        /// <param name="ptypeid">商品ID</param>
        /// <returns>照片的DataTable</returns>
        public override DataTable GetPhotosWallList(string ptypeid, string DBName)
        {
            // A blank or whitespace-only ptypeid leaves the filter empty and returns all rows; a
            // null ptypeid throws at ToString.
            StringBuilder whsql = new StringBuilder();
            //如果商品ID为空，则不加条件筛选
            if (!(string.Equals(ptypeid.ToString().Trim(), "")))
            {
                // Fixes the photo number to '1', so for a given product only its first photo row
                // is returned.
                whsql.Append(string.Format(@" and ptypeid = '{0}' and nub = '1'", EscapeSql(ptypeid)));
            }
            StringBuilder sb = new StringBuilder();
            // Formatting the StringBuilder inserts its text; an empty builder leaves just "where
            // 1=1", which matches every row.
            sb.Append(string.Format(@"select * from dbo.p24photoes where 1=1 {0}", whsql));
            return SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }
    }
}
