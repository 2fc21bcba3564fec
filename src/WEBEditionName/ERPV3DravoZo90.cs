/*
 * Answers permission and login questions and stores or lists image rows by building SQL text and
 * running it through the helper that SQLDBManger.getDbHelper returns for the named database. Each
 * caller string placed inside a quoted SQL literal first goes through EscapeSql, or through
 * QuoteSqlList for the comma list in Permissions, while image bytes go to the helper's Write or
 * WriteImage next to SQL naming @imgData. The permission methods reduce a count or a first cell to
 * 1 or 0. UpdateSeal chooses between inserting a new XSE_retail row and delegating to UpdateImage2
 * or UpdateImage3, each of which may insert a row before updating a screenshot column. The methods
 * shown keep no state of their own and look up the helper again on every call.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using DBUtility.DBManager;


namespace DBUtility.WEBEditionName
{
    public partial class ERPV3DravoZo90:BaseWEBEditionName
    {

        #region 教学版ERPV2底层DLL文件
        #region 

        /// <summary>
        /// 判断用户权限
        /// </summary>
        /// <param name="limit"></param>
        /// <param name="loginid"></param>
        /// <param name="DBname"></param>
        /// <returns></returns>
        public override int Permissions(string limit, string loginid, string DBname)
        {
            int i = 0;
            // limit arrives as a comma list of department group codes, and QuoteSqlList turns it
            // into quoted literals for IN (...), e.g. A01,B02 becomes 'A01','B02'; loginid is
            // matched against MW0_职位 after escaping.
            StringBuilder strs = new StringBuilder(string.Format("Select COUNT(*)AS 是否存在 From  [dbo].[MGW01_部门组] AS A RIGHT JOIN [dbo].[MGW01_除外_OA职位] AS B ON A.[MW0_部门组名] =B.[MW0_部门名称] WHERE A.[MW0_部门组编码] IN ({0}) AND A.[MW0_职位]='{1}'", QuoteSqlList(limit), EscapeSql(loginid)));
            DataTable dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DBname).Query(strs.ToString()).Tables[0];
            if (dt.Rows.Count > 0)//查询数据
            {


                // COUNT(*) without GROUP BY yields one row, and permission is granted only when
                // that count reads exactly 1, so a count of 0 and a count of 2 or more both give
                // 0.
                if (dt.Rows[0][0].ToString() == ("1"))
                {
                    i = 1;
                }
                else
                {
                    i = 0;
                }

            }
            else
            {
                // Reached only when the helper hands back a table with no rows.
                i = 0;
            }
            return i;
        }
        /// <summary>
        /// 开发人员登录验证
        /// </summary>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool DeveloperLogin(string username, string password, string DBName)
        {
            // The password is compared with this configured value, not with the selected pwd
            // column; the query only shows that the uid exists with 属性='*'. Because && evaluates
            // left to right, the query runs on every call, and a null or empty setting refuses
            // every login.
            string pwd = PubConstant.DeveloperPassword;
            StringBuilder a = new StringBuilder();
            StringBuilder strs = a.Append(string.Format("select pwd from SELA_User where uid='{0}' and 属性='*'", EscapeSql(username)));
            // Both conditions must hold. The user must exist with 属性='*' and the password must
            // match the value that the settings give (DeveloperPassword), exactly.
            if (DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(a.ToString()).Tables[0].Rows.Count > 0 && !string.IsNullOrEmpty(pwd) && password == pwd)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 判断是否具有查看分店信息权限(菜单设置--接口人相关设置)
        /// </summary>
        /// <param name="loginid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int OpenMessageRights(string loginid, string DBName)
        {
            int i = 0;
            // Counts active staff (MS016_员工状态=1) with the given number whose department group is
            // named 开发部 or whose post number is 2, 6 or 13; the {0} slot is filled on the next
            // line with the escaped loginid.
            StringBuilder strsql = new StringBuilder("SELECT COUNT(*) AS 是否开通权限  FROM [dbo].[MS016_人员档案] AS A LEFT JOIN [dbo].[MGW01_部门组] AS B ON A.[MS016_员工部门编码] =B. [MW0_部门组编码] LEFT JOIN [dbo].[MS018_岗位] AS C ON A.[MS016_岗位编号] =C.[MS018_岗位编号] WHERE  ([MW0_部门组名]='开发部' OR MS018_岗位编号 IN(2,6,13) ) and MS016_员工状态=1 and  MS016_员工编号='{0}'");

            string Tempsqlstr = string.Format(strsql.ToString(), EscapeSql(loginid));
            String dbname = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).sqltoname(Tempsqlstr, 0);

            // Only the text "1" passes, so a count of 2 fails the same way as 0.
            if (dbname == ("1"))
            {
                // For the listed database names, passing the first check is enough; any other
                // database also needs a SELA_User row with 属性='*' for this Uid.
                switch (DBName)
                {
                    case ("ACBASE"):
                    case ("TAOTAO"):
                    case ("VIP_LJJ"):
                    case ("TLBASE"):
                    case ("KL003"):
                    case ("VIP_SIP2"):
                    case ("PERFUME"):
                    case ("VIPLHD"):
                    case ("VIP_SHCITY"):
                    case ("BigRedAPPBase"):
                    case ("VIP_DIKANER"):
                    case ("VIP_LOFTER"):
                    case ("KL_XIUYOU"):
                    case ("VIP_SHOGUN"):
                        {
                            i = 1;
                            break;
                        }
                    default:
                        {
                            StringBuilder strsql2 = new StringBuilder("select * from SELA_User where 属性='*' and Uid='{0}'");
                            string Tempsqlstr2 = string.Format(strsql2.ToString(), EscapeSql(loginid));
                            DataTable dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(Tempsqlstr2).Tables[0];
                            if (dt.Rows.Count > 0)//查询数据
                            {

                                // The first column of that SELA_User row must read "1"; when no
                                // row comes back, i keeps its initial 0.
                                if (dt.Rows[0][0].ToString() == ("1"))
                                {
                                    i = 1;
                                }
                                else
                                {
                                    i = 0;
                                }

                            }
                            break;
                        }
                }
            }
            else
            {
                i = 0;
            }
            return i;
        }




        /// <summary>
        /// 判断商品是否存在编码图片
        /// </summary>
        /// <param name="ptypeid">商品编号</param>
        /// <param name="nubcount">图片编号</param>
        /// <param name="DBName">数据库名称</param>
        /// <returns></returns>
        public override int IfCommoditiesImagesExists(string ptypeid, string nubcount, string DBName)
        {
            StringBuilder strsql = new StringBuilder();
            strsql.Append(string.Format("Select count(*) from  MIS11010D_序列_图片存放 where N3='{0}' and N6='{1}'", EscapeSql(ptypeid), EscapeSql(nubcount)));
            // Returns how many rows hold this N3/N6 pair, so any value above 0 means an image row
            // exists, and duplicate rows give counts above 1.
            return Convert.ToInt32(DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(strsql.ToString()));
        }

        /// <summary>
        /// 新建图片
        /// </summary>
        /// <param name="ptypeid">商品编号</param>
        /// <param name="nub">图片编号</param>
        /// <param name="imageBytes"></param>
        /// <param name="DBName">数据库名称</param>
        /// <returns></returns>
        public override int NewSeal(string ptypeid, string nub, byte[] imageBytes, string DBName)
        {
            StringBuilder strsql = new StringBuilder();
            // N3 and N6 come from the arguments, IP6 and N4 are fixed to '111' and '1', and Image1
            // takes imageBytes through @imgData in Write. The values are concatenated before
            // string.Format runs, so a brace in ptypeid or nub reaches the format parser and makes
            // it throw FormatException.
            strsql.Append(string.Format("insert into MIS11010D_序列_图片存放(N3,IP6,N6,N4,Image1) values('" + EscapeSql(ptypeid) + "','111','" + EscapeSql(nub) + "','1',@imgData)"));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Write(strsql.ToString(), imageBytes);
        }

        /// <summary>
        /// 修改图片
        /// </summary>
        /// <param name="imageBytes">图片</param>
        /// <param name="indexnum">图片类型</param>
        /// <param name="imagenum">图片类型</param>
        /// <param name="DBName">数据库名称</param>
        /// <returns></returns>
        public override int UpdateSeal(byte[] imageBytes, string indexnum, int imagenum, string DBName)
        {
            int flag = 0;
            StringBuilder strsql1 = new StringBuilder();
            strsql1.Append("select * from XSE_retail where 序列={0} and ID号码_IP3='111'");
            DataTable data = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strsql1.ToString()).Tables[0];

            // The action depends on how many rows the lookup returned, on imagenum and on
            // indexnum: each branch either inserts a new XSE_retail row or defers to UpdateImage2
            // or UpdateImage3. For example, two rows with imagenum 3 and indexnum "2" lead to
            // UpdateImage2, and three rows with imagenum 1 lead to an insert.
            if (data.Rows.Count == 1)
            {
                if (imagenum == 1)
                {
                    flag = UpdateImage2(imageBytes, DBName);
                }
                else if (imagenum == 2)
                {
                    if (indexnum == ("1"))
                    {
                        flag = UpdateImage2(imageBytes, DBName);
                    }
                    else if (indexnum == ("2"))
                    {
                        flag = UpdateImage3(imageBytes, DBName);
                    }
                }
                else if (imagenum == 3)
                {
                    if (indexnum == ("1"))
                    {
                        StringBuilder strsql = new StringBuilder();
                        // Inserts a new row with the fixed '111' values and the current time from
                        // getdate(), sent through WriteImage together with the bytes.
                        strsql.Append(string.Format("insert into XSE_retail(代码,写入时间,账单表2序列IP2,ID号码_IP3) values('111',getdate(),'111','111')"));
                        flag = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).WriteImage(strsql.ToString(), imageBytes);
                    }
                    else if (indexnum == ("2"))
                    {
                        flag = UpdateImage2(imageBytes, DBName);
                    }
                    else if (indexnum == ("3"))
                    {
                        flag = UpdateImage3(imageBytes, DBName);
                    }
                }
            }
            else if (data.Rows.Count == 2)
            {
                if (imagenum == 1)
                {
                    flag = UpdateImage3(imageBytes, DBName);
                }
                else if (imagenum == 2)
                {
                    if (indexnum == ("1"))
                    {
                        StringBuilder strsql = new StringBuilder();
                        strsql.Append(string.Format("insert into XSE_retail(代码,写入时间,账单表2序列IP2,ID号码_IP3) values('111',getdate(),'111','111')"));
                        flag = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).WriteImage(strsql.ToString(), imageBytes);
                    }
                    else if (indexnum == ("2"))
                    {
                        flag = UpdateImage3(imageBytes, DBName);
                    }
                }
                else if (imagenum == 3)
                {
                    if (indexnum == ("1"))
                    {
                        StringBuilder strsql = new StringBuilder();
                        strsql.Append(string.Format("insert into XSE_retail(代码,写入时间,账单表2序列IP2,ID号码_IP3) values('111',getdate(),'111','111')"));
                        flag = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).WriteImage(strsql.ToString(), imageBytes);
                    }
                    else if (indexnum == ("2"))
                    {
                        flag = UpdateImage2(imageBytes, DBName);
                    }
                    else if (indexnum == ("3"))
                    {
                        flag = UpdateImage3(imageBytes, DBName);
                    }
                }
            }
            else if (data.Rows.Count == 3)
            {
                if (imagenum == 1)
                {
                    StringBuilder strsql = new StringBuilder();
                    strsql.Append(string.Format("insert into XSE_retail(代码,写入时间,账单表2序列IP2,ID号码_IP3) values('111',getdate(),'111','111')"));
                    flag = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).WriteImage(strsql.ToString(), imageBytes);
                }
                else if (imagenum == 2)
                {
                    if (indexnum == ("1"))
                    {
                        StringBuilder strsql = new StringBuilder();
                        strsql.Append(string.Format("insert into XSE_retail(代码,写入时间,账单表2序列IP2,ID号码_IP3) values('111',getdate(),'111','111')"));
                        flag = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).WriteImage(strsql.ToString(), imageBytes);
                    }
                    else if (indexnum == ("2"))
                    {
                        flag = UpdateImage2(imageBytes, DBName);
                    }
                }
                else if (imagenum == 3)
                {
                    if (indexnum == ("1"))
                    {
                        StringBuilder strsql = new StringBuilder();
                        strsql.Append(string.Format("insert into XSE_retail(代码,写入时间,账单表2序列IP2,ID号码_IP3) values('111',getdate(),'111','111')"));
                        flag = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).WriteImage(strsql.ToString(), imageBytes);
                    }
                    else if (indexnum == ("2"))
                    {
                        flag = UpdateImage2(imageBytes, DBName);
                    }
                    else if (indexnum == ("3"))
                    {
                        flag = UpdateImage3(imageBytes, DBName);
                    }
                }
            }

            // flag stays 0 when the lookup returns no rows or more than three rows, or when
            // imagenum and indexnum match no branch.
            return flag;
        }
        /// <summary>
        /// 修改补偿单图片2
        /// </summary>
        /// <param name="imageBytes"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int UpdateImage2(byte[] imageBytes, string DBName)
        {
            StringBuilder strsql = new StringBuilder();
            // Checks whether any '111' row has 序列 above 1; if none does, a row is inserted first,
            // and the count from ExcueNoQuery does not enter the result.
            strsql.Append(string.Format("select * from XSE_retail where 序列>1 and ID号码_IP3='111'"));
            DataTable data = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strsql.ToString()).Tables[0];

            if (data.Rows.Count <= 0)
            {
                StringBuilder strsql2 = new StringBuilder();
                strsql2.Append("insert into XSE_retail(代码=1,写入时间,账单表2序列IP2,ID号码_IP3) values('111',getdate(),'111','111')");
                int num = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strsql2.ToString());
            }

            StringBuilder strsql1 = new StringBuilder();
            // Writes the bytes into 截图2 of the newest row (largest ID_IDENTITY) with 序列=1; if no
            // row has 序列=1, the subquery yields NULL and the update matches nothing.
            strsql1.Append(string.Format("update  XSE_retail  set 截图2=@imgData where ID_IDENTITY=(SELECT MAX(ID_IDENTITY) from XSE_retail where 序列=1 and ID号码_IP3='111')"));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).WriteImage(strsql1.ToString(), imageBytes);
        }
        /// <summary>
        /// 修改补偿单图片3
        /// </summary>
        /// <param name="imageBytes"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int UpdateImage3(byte[] imageBytes, string DBName)
        {
            StringBuilder strsql = new StringBuilder();
            // Follows the same steps as UpdateImage2 one level higher: it looks for 序列 above 2,
            // may insert a row, and then fills 截图3 of the newest row with 序列=2.
            strsql.Append(string.Format("select * from XSE_retail where 序列>2 and ID号码_IP3='111'"));
            DataTable data = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strsql.ToString()).Tables[0];

            if (data.Rows.Count <= 0)
            {
                StringBuilder strsql2 = new StringBuilder();
                strsql2.Append("insert into XSE_retail(代码=1,写入时间,账单表2序列IP2,ID号码_IP3) values('111',getdate(),'111','111')");
                int num = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strsql2.ToString());
            }

            StringBuilder strsql1 = new StringBuilder();
            strsql1.Append(string.Format("update  XSE_retail  set 截图3=@imgData where ID_IDENTITY=(SELECT MAX(ID_IDENTITY) from XSE_retail where 序列=2 and ID号码_IP3='111')"));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).WriteImage(strsql1.ToString(), imageBytes);
        }
        /// <summary>
        /// 更改商品照片（1.代表商品图片 2.代表商品编码，）
        /// </summary>
        /// <param name="ptypeid">商品编号</param>
        /// <param name="nub">类型</param>
        /// <param name="imageBytes">图片实体类</param>
        /// <param name="DBName">数据库名称</param>
        /// <returns></returns>
        public override int UpdateCommoditiesImages(string ptypeid, string nub, byte[] imageBytes, string DBName)
        {
            StringBuilder strsql = new StringBuilder();
            int i = 0;
            // Every row with this N3/N6 pair receives the new Image1, and the method returns
            // whatever Write reports for that update.
            strsql.Append(string.Format("update MIS11010D_序列_图片存放 set Image1=@imgData where N3='{0}' and N6='{1}'", EscapeSql(ptypeid), EscapeSql(nub)));
            i = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Write(strsql.ToString(), imageBytes);
            return i;
        }


        /// <summary>
        /// 新建商品图片（1.代表商品图片 2.代表商品编码，）
        /// </summary>
        /// <param name="ptypeid">商品编号</param>
        /// <param name="imageBytes">图片实体类</param>
        /// <param name="DBName">数据库名称</param>
        /// <returns></returns>
        public override int NewCommoditiesPhotoes(string ptypeid, byte[] imageBytes, string DBName)
        {


            StringBuilder strsql = new StringBuilder();
            // The three statements are sent as one batch without separators, which SQL Server
            // accepts. The update runs first, so both inserts compute MAX(N6)+1 and MAX(N4)+1 over
            // the shifted values.
            strsql.Append(string.Format("update MIS11010D_序列_图片存放 set N6=N6+1 where N3='{0}' and N6>='{1}'", EscapeSql(ptypeid), EscapeSql(ptypeid)));
            // Each insert reads MAX over the rows present at that moment, so the Image2 row
            // inserted next lands one N6 above this Image1 row: a maximum of 4 gives N6 5 here and
            // 6 there. A product with no rows forms no group, and nothing is inserted.
            strsql.Append(string.Format("insert into MIS11010D_序列_图片存放(N3,N6,N4,IP6,Image1) select N3,MAX(N6)+1,MAX(N4)+1,'111',@imgData from MIS11010D_序列_图片存放 where N3 ='{0}' group by N3", EscapeSql(ptypeid)));
            strsql.Append(string.Format("insert into MIS11010D_序列_图片存放(N3,N6,N4,IP6,Image2) select N3,MAX(N6)+1,MAX(N4)+1,'111',@imgData2 from MIS11010D_序列_图片存放 where N3 ='{0}' group by N3", EscapeSql(ptypeid)));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Write(strsql.ToString(), imageBytes);
        }

        public override DataTable GetPhotosList(string numcount, string ptypeid, string DBName)
        {
            DataTable data = new DataTable();
            StringBuilder strsql = new StringBuilder();
            // ptypeid.ToString() throws NullReferenceException when ptypeid is null; the product
            // filter is added only for values that are not blank after trimming.
            if (ptypeid.ToString().Trim() != (""))
            {
                // Rows whose Image1 is NULL are excluded through isnull(...,'0x00'). Grouping by
                // N6, which the filter fixes, returns at most one row, with 是否完成 set to 1, 数量
                // empty and MAX(N4) as 创建时间.
                strsql.Append(string.Format("select 1 是否完成,'' 数量,N6 待命编码,MAX(N4)创建时间 from MIS11010D_序列_图片存放 where N3='{0}' and N6='{1}' and isnull(Image1,'0x00')!='0x00'  group by N6", EscapeSql(ptypeid), EscapeSql(numcount)));
            }
            StringBuilder orders = new StringBuilder();
            // Wraps the inner query and numbers its rows by 待命编码 in a leading 序号 column.
            orders.Append(string.Format("select row_number() over(order by(待命编码)) 序号,* from  (select 是否完成,数量,待命编码,创建时间  from ({0})A)B order by 待命编码", strsql));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(orders.ToString()).Tables[0];
        }
        public override DataTable GetPhotosWallList(string ptypeid, string DBName)
        {
            StringBuilder strsql = new StringBuilder();
            if (ptypeid.ToString().Trim() != (""))
            {
                // Lists the N6 of every image row stored for the product; the wrapper built next
                // adds a 序号 row number in front.
                strsql.Append(string.Format("select N6 待命编码 from MIS11010D_序列_图片存放 where N3='{0}'", EscapeSql(ptypeid)));
            }
            StringBuilder orders = new StringBuilder();
            orders.Append(string.Format("select ROW_NUMBER() over(order by(表休眠_业务待命码.商品编码)) 序号,* from  ({0}", strsql));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(orders.ToString()).Tables[0];
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSql(string value)
        {
            // Doubles each single quote so the value stays inside its '...' literal, e.g. A'B
            // becomes A''B; null stays null, and string.Format renders it as empty text.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 将逗号分隔的编码列表转换为带引号的SQL列表
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        private static string QuoteSqlList(string values)
        {
            if (values == null) return null;
            // Example: "A01, 'B''02',C" splits into A01, 'B''02' and C, and the result is
            // 'A01','B''02','C'.
            string[] items = values.Split(',');
            for (int k = 0; k < items.Length; k++)
            {
                string item = items[k].Trim();
                // An item already wrapped in quotes is unwrapped and its doubled quotes are undone
                // first, so pre-quoted input and bare input both end up escaped once.
                if (item.Length >= 2 && item.StartsWith("'") && item.EndsWith("'"))
                {
                    item = item.Substring(1, item.Length - 2).Replace("''", "'");
                }
                items[k] = "'" + EscapeSql(item) + "'";
            }
            // Empty items survive as '', so a trailing comma in "A01," adds an empty literal to
            // the list.
            return string.Join(",", items);
        }
        #endregion
        #endregion

    }
}
