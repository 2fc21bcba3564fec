/*
 * Reads and writes user permission flags, a developer login check and stamp or product images in
 * per-account SQL Server databases, choosing the database by the name each method receives. Each
 * method gets a helper from SQLDBManger.getDbHelper and builds its SQL by joining strings. Quoted
 * values pass through EscapeSqlLiteral, and the digit suffixes of http_list column names pass
 * through ImageColumnIndex. Image bytes travel with the statement to Write or WriteImage, and the
 * SQL refers to them as @PicStream. UpdateSeal counts the rows in UfImageHides and, from that
 * count and its two index arguments, sends the image to UpdateImage2, to UpdateImage3 or to a
 * direct update of http_list1.
 */
using System;
using System.Text;
using System.Data;

using DBUtility.DBManager;

namespace DBUtility.WEBEditionName
{
    /// <summary>
    /// 数据库版本信息条件
    /// </summary>
    public partial class WebEditionRepository : BaseWEBEditionName
    {
        public WebEditionRepository()
        { 
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a '...' SQL literal; for example
        /// O'Neil becomes O''Neil. Null stays null, and string concatenation or string.Format then
        /// turns it into an empty literal ''.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Checks text that is joined onto a column name such as http_list. It must be non-empty
        /// and made only of ASCII digits, so "2" gives http_list2, while "", "2a" or "-1" throw
        /// ArgumentException. Only the characters are checked, not the range, so "9" or "02" pass
        /// unchanged.
        /// </summary>
        private static string ImageColumnIndex(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentException("Image column index must be a number.", "value");
            }
            foreach (char c in value)
            {
                if (c < '0' || c > '9')
                {
                    throw new ArgumentException("Image column index must be a number.", "value");
                }
            }
            return value;
        }

        /// <summary> 
        /// 用户权限查询
        /// </summary>
        /// <param name="limit">节点值信息</param>
        /// <param name="loginid">用户名</param>
        /// <param name="DBname">账套名</param>
        /// <returns></returns>
        public override int Permissions(string limit, string loginid, string DBname)
        {
            //权限开关
            int count = 0;
            // The limit node and the login id are matched as escaped literals, and only the first
            // row's root column is read below.
            StringBuilder sqlperm = new StringBuilder(string.Format
                ("select root from UfUltimateLimits where noderoot2='{0}' and lgid='{1}'", EscapeSqlLiteral(limit), EscapeSqlLiteral(loginid)));
            DataTable dtgl = SQLDBManger.getDbHelper(DBname).Query(sqlperm.ToString()).Tables[0];
            // The result is 1 only when a row exists and its first column reads "1". No row, or
            // any other value in that column, gives 0.
            if (dtgl.Rows.Count > 0)
            {
                if (dtgl.Rows[0][0].ToString() == "1")
                {
                    count = 1;
                }
                else
                {
                    count = 0;
                }
            }
            else
            {
                count = 0;
            }
            return count;
        }

        /// <summary>
        /// 专用开发者登陆
        /// </summary>
        /// <param name="username">用户名</param>
        /// <param name="password">密码</param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool DeveloperLogin(string username, string password, string DBName)
        {
            string DeveloperPW = PubConstant.DeveloperPassword;
            StringBuilder str_sql = new StringBuilder();
            // Login requires both an Administrator row for the account and the password that the
            // settings give (DeveloperPassword), matched exactly.
            StringBuilder strSql = str_sql.Append("select * from ufsystem.dbo.Administrator where Account='" + EscapeSqlLiteral(username) + "'");
            // The && chain stops at the account lookup, so the password is compared only when an
            // Administrator row matches. An empty or null configured password always fails, so an
            // empty password can never match it.
            if (SQLDBManger.getDbHelper(DBName).Query(str_sql.ToString()).Tables[0].Rows.Count > 0
                 && !string.IsNullOrEmpty(DeveloperPW) && password == DeveloperPW
                )
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 订单打开权限
        /// </summary>
        /// <param name="loginid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int OpenMessageRights(string loginid, string DBName)
        {
            int count = 0;
            // The first column of the UfSet row with id 192 is fetched as text through sqltoname.
            // Any value other than "1" gives 0 without looking at the login.
            string yab003Sql = @" SELECT behaviorOpen FROM UfSet WHERE id = 192 ";
            string yab003 = SQLDBManger.getDbHelper(DBName).sqltoname(yab003Sql, 0);
            if (yab003 == "1")
            {
                // The database names listed below give 1 for every login. Any other database needs
                // a UfUltimateLimits row with nodlevel3=509 for this login whose root reads "1".
                switch (DBName)
                {
                    case "DEMO":
                    case "SYDS":
                    case "SYSY":
                    case "_27782":
                    case "_29508":
                        count = 1;
                        break;
                    default:
                        string sqlStr2 = string.Format("select root from UfUltimateLimits where  nodlevel3=509 and lgid='{0}'", EscapeSqlLiteral(loginid));
                        DataTable dtbehaviorName = SQLDBManger.getDbHelper(DBName).Query(sqlStr2).Tables[0];
                        // With no matching row, count keeps its starting value of 0.
                        if (dtbehaviorName.Rows.Count > 0)
                        {
                            if (dtbehaviorName.Rows[0][0].ToString() == "1")
                            {
                                count = 1;
                            }
                            else
                            {
                                count = 0;
                            }
                        }
                        break;
                }
            }
            else
            {
                count = 0;
            }
            return count;
        }


        /// <summary>
        /// 查询商品编码配套的印章图片是否存在
        /// </summary>
        /// <param name="ptypeid"></param>
        /// <param name="nubcount"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int IfCommoditiesImagesExists(string ptypeid, string nubcount, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // nubcount picks the column, so "3" selects s7.http_list3. The result is the number of
            // joined rows for the product, and a row still counts when that image column is null.
            strSql.Append("Select s7.http_list" + ImageColumnIndex(nubcount) + " from UfPtype as s5 inner join UfCommoditiesPhotoes as s7 on s5.ptypeid=s7.ptypeid where s5.ptypeid='" + EscapeSqlLiteral(ptypeid) + "'");
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0].Rows.Count;
        }

        /// <summary> 
        /// 新增印章图片
        /// </summary>
        /// <param name="ptypeid">印章编码</param>
        /// <param name="nub">数量</param>
        /// <param name="imageBytes">印章图片</param>
        /// <param name="DBName">账套名</param>
        /// <returns></returns>
        public override int NewSeal(string ptypeid, string nub, byte[] imageBytes, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // sgid gets a new GUID from newid(), and nub is stored as a quoted text literal. The
            // image bytes go with the SQL to Write, and the statement names them @PicStream.
            strSql.Append(string.Format("insert into UfImageHides(sgid,ptypeid,nub,http_list1) values(newid(),'" + EscapeSqlLiteral(ptypeid) + "','" + EscapeSqlLiteral(nub) + "',@PicStream" + ")"));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Write(strSql.ToString(), imageBytes);
        }

        /// <summary>
        /// 修改印章图片
        /// </summary>
        /// <param name="imageBytes"></param>
        /// <param name="indexnum"></param>
        /// <param name="imagenum"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int UpdateSeal(byte[] imageBytes, string indexnum, int imagenum, string DBName)
        {
            // resNub stays 0 when the table has a row count other than 1 to 3, or when imagenum or
            // indexnum falls outside the handled values.
            int resNub = 0;
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select sgid,http_list1,http_list2,http_list3 from UfImageHides ");
            // The whole table is read with no filter, and only its row count is used to choose the
            // branch.
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
            // With one row, imagenum 2 and indexnum "2" go to UpdateImage3. With two rows,
            // imagenum 1 also goes to UpdateImage3. With three rows, imagenum 1 rewrites
            // http_list1.
            if (dt.Rows.Count == 1)
            {
                if (imagenum == 1)
                {
                    resNub = UpdateImage2(imageBytes, DBName);
                }
                else if (imagenum == 2)
                {
                    if (indexnum == "1")
                    {
                        resNub = UpdateImage2(imageBytes, DBName);
                    }
                    else if (indexnum == "2")
                    {
                        resNub = UpdateImage3(imageBytes, DBName);
                    }
                }
                else if (imagenum == 3)
                {
                    if (indexnum == "1")
                    {
                        StringBuilder sb = new StringBuilder();
                        // This update has no WHERE clause, so http_list1 is replaced in every
                        // UfImageHides row. The same holds for each http_list1 update below.
                        sb.Append("update UfImageHides set http_list1=@PicStream ");
                        resNub = SQLDBManger.getDbHelper(DBName).WriteImage(sb.ToString(), imageBytes);
                    }
                    else if (indexnum == "2")
                    {
                        resNub = UpdateImage2(imageBytes, DBName);
                    }
                    else if (indexnum == "3")
                    {
                        resNub = UpdateImage3(imageBytes, DBName);
                    }
                }
            }
            else if (dt.Rows.Count == 2)
            {
                if (imagenum == 1)
                {
                    resNub = UpdateImage3(imageBytes, DBName);
                }
                else if (imagenum == 2)
                {
                    if (indexnum == "1")
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.Append("update UfImageHides set http_list1=@PicStream ");
                        resNub = SQLDBManger.getDbHelper(DBName).WriteImage(sb.ToString(), imageBytes);
                    }
                    else if (indexnum == "2")
                    {
                        resNub = UpdateImage3(imageBytes, DBName);
                    }
                }
                else if (imagenum == 3)
                {
                    if (indexnum == "1")
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.Append("update UfImageHides set http_list1=@PicStream ");
                        resNub = SQLDBManger.getDbHelper(DBName).WriteImage(sb.ToString(), imageBytes);
                    }
                    else if (indexnum == "2")
                    {
                        resNub = UpdateImage2(imageBytes, DBName);
                    }
                    else if (indexnum == "3")
                    {
                        resNub = UpdateImage3(imageBytes, DBName);
                    }
                }
            }
            else if (dt.Rows.Count == 3)
            {
                if (imagenum == 1)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append("update UfImageHides set http_list1=@PicStream ");
                    resNub = SQLDBManger.getDbHelper(DBName).WriteImage(sb.ToString(), imageBytes);
                }
                else if (imagenum == 2)
                {
                    if (indexnum == "1")
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.Append("update UfImageHides set http_list1=@PicStream ");
                        resNub = SQLDBManger.getDbHelper(DBName).WriteImage(sb.ToString(), imageBytes);
                    }
                    else if (indexnum == "2")
                    {
                        resNub = UpdateImage2(imageBytes, DBName);
                    }
                }
                else if (imagenum == 3)
                {
                    if (indexnum == "1")
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.Append("update UfImageHides set http_list1=@PicStream ");
                        resNub = SQLDBManger.getDbHelper(DBName).WriteImage(sb.ToString(), imageBytes);
                    }
                    else if (indexnum == "2")
                    {
                        resNub = UpdateImage2(imageBytes, DBName);
                    }
                    else if (indexnum == "3")
                    {
                        resNub = UpdateImage3(imageBytes, DBName);
                    }
                }
            }
            return resNub;
        }

        /// <summary>
        /// 修改UfImageHides表第二个值
        /// </summary>
        /// <param name="imageBytes"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int UpdateImage2(byte[] imageBytes, string DBName)
        {
            StringBuilder strSqlqus = new StringBuilder();
            strSqlqus.Append("select sgid,http_list1,http_list2,http_list3 from UfImageHides where http_list2 is NULL ");
            DataTable dtqus = SQLDBManger.getDbHelper(DBName).Query(strSqlqus.ToString()).Tables[0];
            // When no row has an empty http_list2, a new row holding only a fresh sgid is inserted
            // first, so the update below has at least one target. The insert's result count is not
            // used.
            if (dtqus.Rows.Count <= 0)
            {
                StringBuilder sqlqu = new StringBuilder();
                sqlqu.Append("insert into UfImageHides(sgid) values (newid())");
                int resqu = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlqu.ToString());
            }
            StringBuilder strSqlq = new StringBuilder();
            // The image goes to the rows whose http_list2 is empty.
            strSqlq.Append("update UfImageHides set http_list2=@PicStream where http_list2 is NULL");
            // Every row whose http_list2 is null gets the same image, so more than one row can
            // change. The count is whatever WriteImage returns.
            return SQLDBManger.getDbHelper(DBName).WriteImage(strSqlq.ToString(), imageBytes);
        }

        /// <summary>
        /// 修改UfImageHides表的第三个值
        /// </summary>
        /// <param name="imageBytes"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int UpdateImage3(byte[] imageBytes, string DBName)
        {
            StringBuilder strSqlqus = new StringBuilder();
            strSqlqus.Append("select sgid,http_list1,http_list2,http_list3 from UfImageHides where http_list3 is NULL ");
            DataTable dtqus = SQLDBManger.getDbHelper(DBName).Query(strSqlqus.ToString()).Tables[0];
            // Same steps as UpdateImage2, applied to http_list3: a blank row is inserted when no
            // row has an empty http_list3.
            if (dtqus.Rows.Count <= 0)
            {
                StringBuilder sqlqu = new StringBuilder();
                sqlqu.Append("insert into UfImageHides(sgid) values (newid())");
                int resqu = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlqu.ToString());
            }
            StringBuilder strSql = new StringBuilder();
            // The image goes to the rows whose http_list3 is empty.
            strSql.Append("update UfImageHides set http_list3=@PicStream where http_list3 is NULL");
            // Every row with a null http_list3 receives the same image.
            return SQLDBManger.getDbHelper(DBName).WriteImage(strSql.ToString(), imageBytes);
        }

        /// <summary> 
        /// 更新商品编码配套的印章图片
        /// </summary>
        /// <param name="ptypeid"></param>
        /// <param name="nub"></param>
        /// <param name="imageBytes"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int UpdateCommoditiesImages(string ptypeid, string nub, byte[] imageBytes, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            int resNub = 0;
            // nub picks the column, so "4" updates http_list4 on every UfCommoditiesPhotoes row
            // for that product. The result is whatever Write returns.
            strSql.Append("update UfCommoditiesPhotoes set http_list" + ImageColumnIndex(nub) + "=@PicStream where ptypeid='" + EscapeSqlLiteral(ptypeid) + "'");
            resNub = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Write(strSql.ToString(), imageBytes);
            return resNub;
        }

        /// <summary> 
        /// 新增商品编码配套的印章图片
        /// </summary>
        /// <param name="ptypeid"></param>
        /// <param name="imageBytes"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int NewCommoditiesPhotoes(string ptypeid, byte[] imageBytes, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Three statements are appended with no separator into one text passed to a single
            // Write call. The first inserts the image as http_list1, and the next two set
            // sealpricsign to 'T' for the same ptypeid in UfPtype and Ufptypearea.
            strSql.Append("insert into UfCommoditiesPhotoes (ptypeid,http_list1" + ") values('" + EscapeSqlLiteral(ptypeid) + "',@PicStream" + ")");
            strSql.Append(string.Format("Update UfPtype Set sealpricsign='T' where ptypeid = '{0}'", EscapeSqlLiteral(ptypeid)));
            strSql.Append(string.Format("Update Ufptypearea Set sealpricsign='T' where ptypeid = '{0}'", EscapeSqlLiteral(ptypeid)));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Write(strSql.ToString(), imageBytes);
        }

        /// <summary> 
        /// 获取指定数量的印章图片
        /// </summary>
        /// <param name="numcount"></param>
        /// <param name="ptypeid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override System.Data.DataTable GetPhotosList(string numcount, string ptypeid, string DBName)
        {
            DataTable dt = new DataTable();
            StringBuilder strSqls = new StringBuilder();
            // A null ptypeid throws NullReferenceException here. A blank one appends nothing, so
            // no column is selected.
            if (ptypeid.ToString().Trim() != "")
            {
                // numcount picks the column, so "1" selects s7.http_list1 for the product's joined
                // photo row.
                strSqls.Append("Select s7.http_list"+ImageColumnIndex(numcount)+" from UfPtype as s5 inner join UfCommoditiesPhotoes as s7 on s5.ptypeid=s7.ptypeid where s5.ptypeid='" + EscapeSqlLiteral(ptypeid) + "'");
            }
            StringBuilder strSql = new StringBuilder();
            strSql.Append("Select "+ strSqls + " left join UfPtypeArea On isnull(=s5.csgz,s5.arprid) = s10.PType_id where  ");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// 获取四个印章图片
        /// </summary>
        /// <param name="ptypeid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override System.Data.DataTable GetPhotosWallList(string ptypeid, string DBName)
        {
            StringBuilder strSqls = new StringBuilder();
            if (ptypeid.ToString().Trim() != "")
            {
                // Returns the four image columns http_list1 to http_list4 of the
                // UfCommoditiesPhotoes rows joined to this product in UfPtype.
                strSqls.Append("s7.http_list1 , s7.http_list2, s7.http_list3,s7.http_list4 from UfPtype as s5 inner join UfCommoditiesPhotoes as s7 on s5.ptypeid=s7.ptypeid where s5.ptypeid='" + EscapeSqlLiteral(ptypeid) + "'");
            }
            StringBuilder strSql = new StringBuilder();
            strSql.Append("Select " + strSqls);
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

    }
}
