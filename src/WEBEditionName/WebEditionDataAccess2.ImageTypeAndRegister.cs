/*
 * Builds and runs SQL Server queries for image records, image categories and registration rows,
 * each through the helper that SQLDBManger.getDbHelper returns for the named database. Values from
 * callers go into quoted literals after passing through EscapeSqlLiteral, while sort clauses and
 * page numbers are joined into the text directly. The image search builds one filter string that
 * feeds several queries, refreshes a one-row ImgTemplate table, and then returns one row_number
 * page of imgdata. Category methods read and write ST_ImgType rows with ISVirtual=0, and
 * UpdataTypeName calls IsImgType first so it can refuse a name that is already present.
 * Registration methods read or update RALMEVEL_USER_REGSTER, mostly filtered by virtualname, where
 * an empty name matches rows whose virtualname is the empty string.
 */
using System;
using System.Data;
using System.Text;
using DBUtility.DBManager;
using Model;

namespace DBUtility.WEBEditionName
{
    /// <summary>
    /// Web版数据访问类
    /// </summary>
    public partial class WebEditionDataAccess2 : BaseWEBEditionName
    {
        /// <summary>
        /// 图像查询
        /// </summary>
        /// <param name="bdate"></param>
        /// <param name="edate"></param>
        /// <param name="etypeid"></param>
        /// <param name="btypeid"></param>
        /// <param name="imagetype"></param>
        /// <param name="chk1"></param>
        /// <param name="pagesize"></param>
        /// <param name="page"></param>
        /// <param name="count"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetPhotoQueryList(string bdate, string edate, string etypeid, string btypeid, string imagetype, string chk1, int pagesize, int page, ref int count, string DBName)
        {
            // emppower collects the optional filters as leading " and ..." clauses, so it can
            // follow "where 1=1" directly; a null or empty argument adds nothing.
            string emppower = "";
            if (!string.IsNullOrEmpty(bdate))
            {
                emppower = String.Format(" and declaredate >= '{0}'", EscapeSqlLiteral(bdate));
            }
            if (!string.IsNullOrEmpty(edate))
            {
                emppower += String.Format(" and declaredate <= '{0}'", EscapeSqlLiteral(edate));
            }
            // Each bound is inclusive, and either bound may be given without the other.
            if (!string.IsNullOrEmpty(btypeid))
            {
                emppower += String.Format(" and typeid >='{0}'", EscapeSqlLiteral(btypeid));
            }
            if (!string.IsNullOrEmpty(etypeid))
            {
                emppower += String.Format(" and typeid <='{0}'", EscapeSqlLiteral(etypeid));
            }
            if (!string.IsNullOrEmpty(imagetype))
            {
                emppower += String.Format(" and imgstyle='{0}'", EscapeSqlLiteral(imagetype));
            }
            string orderfiled = string.Empty;
            // Only the exact, case-sensitive value "asc" sorts ascending; any other value,
            // including null, sorts by date and goods name descending.
            if (string.Equals(chk1, "asc"))
            {
                orderfiled = "a.declaredate,a.goodname";
            }
            else
                orderfiled = "a.declaredate desc,a.goodname desc";

            // Lists distinct combinations of billid, declaredate and goodname, so one billid with
            // several dates or names appears more than once.
            string sqlstr1 = "select billid from ( select row_number() Over(Order BY " + orderfiled + " ) as rn,a.*";
            sqlstr1 += " from(select distinct billid,declaredate,goodname from imgdata where 1=1 " + emppower;
            sqlstr1 += ") as a  ) as a order by " + orderfiled + " ";
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sqlstr1).Tables[0];
            // count receives the number of those distinct rows, not the number of imgdata rows in
            // the page that is returned.
            count = dt.Rows.Count;

            // Same subquery, but its text ends in ")" to close the "in(" it is appended to below;
            // "top 100 percent" lets SQL Server accept the order by inside a subquery.
            string sqlstr = "select top 100 percent billid from ( select row_number() Over(Order BY " + orderfiled + " ) as rn,a.*";
            sqlstr += " from(select distinct billid,declaredate,goodname from imgdata where 1=1 " + emppower;
            sqlstr += ") as a  ) as a order by " + orderfiled + " )";

            StringBuilder strSql = new StringBuilder();


            // The code treats a reply of "ifnot" from sqltoname as a missing table and then
            // creates ImgTemplate with one char(1) column.
            string ism = "SELECT top 1 [RelateTable] FROM [ImgTemplate] ";
            string tableismissing = "ifnot";
            tableismissing = SQLDBManger.getDbHelper(DBName).sqltoname(ism, 0);
            if (tableismissing.Equals("ifnot"))
            {
                strSql = new StringBuilder();
                strSql.Append("create table ImgTemplate(");
                strSql.Append(" [RelateTable]  [char](1)) ");
                int count1 = SQLDBManger.getDbHelper(DBName).ExecuteSql(strSql.ToString());
            }

            // Every call replaces the single row. Its value is the number of base tables whose names
            // appear in ST_ImgType.typetablename.
            strSql = new StringBuilder();
            strSql.Append("delete from ImgTemplate; insert into ImgTemplate select ");
            strSql.Append(" count(TABLE_NAME)AS [RelateTable] ");
            strSql.Append(" from INFORMATION_SCHEMA.TABLES ");
            strSql.Append(" where table_name IN (select distinct typetablename from[ST_ImgType] ) ");
            strSql.Append(" and TABLE_type = 'base table' ");
            int count2 = SQLDBManger.getDbHelper(DBName).ExecuteSql(strSql.ToString());

            strSql = new StringBuilder();
            // Each imgdata row is cross joined with ImgTemplate, so every result row carries that
            // table's RelateTable value.
            strSql.Append(" SELECT billid AS ImgBillID,typeid AS ImgTypeID,Path,ImgPath,ImgPreview,imgstyle,posterid,[StringFieldValue],[StringFieldName],[NumberFieldValue],[NumberFieldName],[TypeTableName],");
            strSql.Append(" ImgTemplate.RelateTable AS [RelateTable],");
            strSql.Append(" declaredate AS CreateDate,modifydate AS ModifyDate,posterid AS Poster,posterid AS Modifier,goodname,imgname from imgdata ");
            strSql.Append(" cross join ImgTemplate ");
            // sqlstr supplies the billid list and its closing parenthesis.
            strSql.Append(" where billid in(" + sqlstr);
            DataSet ds = SQLDBManger.getDbHelper(DBName).Query(strSql.ToString());

            // This keeps rows with pagesize*(page-1) < rn <= pagesize*page; for example, pagesize
            // 20 and page 3 keep rn 41 to 60. It reads imgdata with the filters and sort order
            // above.
            string sqlpage = "select * from (select row_number() Over(Order BY " + orderfiled + ") as rn,a.* from imgdata a where 1=1 " + emppower + ") as b where rn > " + pagesize + "*(" + page + "-1) and rn <= " + pagesize + "*" + page;
            // For pagesize 20 and page 0, the bounds become rn > -20 and rn <= 0, so the table is
            // empty; only the first result set is returned.
            return SQLDBManger.getDbHelper(DBName).Query(sqlpage.ToString()).Tables[0];
        }

        /// <summary>
        /// 图像分类
        /// </summary>
        /// <returns></returns>
        public override DataTable ImageType(string DBName)
        {
            // Lists only non-virtual categories, renaming UserCode to id and Number to usercode,
            // and adds an empty lastdate column.
            string sql = string.Format("select UserCode as id,Number as usercode,TypeName as typename,'' as lastdate,isstop from ST_ImgType where ISVirtual=0 ");
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// 更改是否停用
        /// </summary>
        /// <param name="isstop"></param>
        /// <param name="typeusercode"></param>
        /// <returns></returns>
        public override bool UpdateImgType(string isstop, string typeusercode, string DBName)
        {
            // Matches on usercode, the column that ImageType returns as id, not on Number.
            string sql = string.Format("update ST_ImgType set isstop='{0}' where usercode='{1}' and IsVirtual=0;", EscapeSqlLiteral(isstop), EscapeSqlLiteral(typeusercode));
            // True when at least one non-virtual row changed; an unknown usercode gives false.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0 ? true : false;
        }

        /// <summary>
        /// 增加图像分类名称
        /// </summary>
        /// <param name="typename"></param>
        /// <returns></returns>
        public override bool AddImgType(string typename, string DBName)
        {
            // Number is expected to be "IMG" followed by an integer. The longest, then highest,
            // string is taken, which for that pattern is the highest number.
            string sql = "select top 1 Number from ST_ImgType where ISVirtual=0 order by len(Number) desc,Number desc";
            // Convert.ToString turns a null first cell into an empty string, which leads to "IMG1"
            // below.
            string number = Convert.ToString(SQLDBManger.getDbHelper(DBName).GetFirstCell(sql));
            #region 图像表
            string num = string.Empty;
            // For example, "IMG12" becomes "IMG13", and an empty table gives "IMG1". Substring
            // throws when the value is shorter than three characters, and int.Parse throws when
            // the rest is not numeric.
            int numid = string.IsNullOrEmpty(number) ? 1 : int.Parse(number.Substring(3)) + 1;
            num = "IMG" + numid;
            #endregion
            // New categories start as not stopped and non-virtual, with TypeTableName set to the
            // fixed text "WudiTable". Nothing here checks for an existing name; IsImgType does
            // that separately.
            string sqlstr = string.Format("insert into ST_ImgType(ISTATE,Number,TypeName,TypeTableName,ISVirtual,isstop) values(0,'{0}','{1}','WudiTable',0,0)", num, EscapeSqlLiteral(typename));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlstr) > 0 ? true : false;
        }

        /// <summary>
        /// 是否存在当前图像分类
        /// </summary>
        /// <param name="typename"></param>
        /// <returns></returns>
        public override bool IsImgType(string typename, string DBName)
        {
            string sql = string.Format("select count(*) from ST_ImgType where TypeName='{0}' and ISVirtual=0;", EscapeSqlLiteral(typename));
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            // count(*) always yields one row, so Rows[0] exists; any value other than "0" means
            // the name is taken.
            return dt.Rows[0][0].ToString() == "0" ? false : true;
        }

        /// <summary>
        /// 更改图像分类名称
        /// </summary>
        /// <param name="typename"></param>
        /// <param name="num"></param>
        /// <returns></returns>
        public override bool UpdataTypeName(string typename, string num, string DBName)
        {
            // A name held by any non-virtual category, including the one being renamed, returns
            // false without an update, so renaming a category to its current name also gives
            // false.
            if (IsImgType(typename, DBName))
            {
                return false;
            }
            // The row is found by Number, for example "IMG3", not by usercode.
            string sql = string.Format("update ST_ImgType set TypeName='{0}' where Number='{1}' and IsVirtual=0", EscapeSqlLiteral(typename), EscapeSqlLiteral(num));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0 ? true : false;
        }

        /// <summary>
        /// 图像数据移除
        /// </summary>
        /// <param name="BillId"></param>
        /// <param name="typeid"></param>
        /// <returns></returns>
        public override bool deleteImgData(string BillId, string typeid, string DBName)
        {
            // Both billid and typeid must match; the result is true when one or more rows were
            // deleted.
            string sql = string.Format("delete from imgdata where billid='{0}' and typeid='{1}'", EscapeSqlLiteral(BillId), EscapeSqlLiteral(typeid));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0 ? true : false;
        }

        /// <summary>
        /// 图像查询
        /// </summary>
        /// <param name="BillId"></param>
        /// <returns></returns>
        public override DataTable GetPhotosById(string BillId, string typename, string DBName)
        {
            // The typename argument is compared with the typeid column. Columns carry the same
            // aliases as the search query, without RelateTable.
            string sqlstr = string.Format("select billid as ImgBillID,typeid as ImgTypeID,Path,ImgPath,ImgPreview,imgstyle,posterid,StringFieldValue,StringFieldName,NumberFieldValue,NumberFieldName,TypeTableName,declaredate as CreateDate,modifydate as ModifyDate,posterid as Poster,posterid as Modifier,goodname,imgname from ImgData where billid='{0}' and typeid='{1}'", EscapeSqlLiteral(BillId), EscapeSqlLiteral(typename));
            return SQLDBManger.getDbHelper(DBName).Query(sqlstr).Tables[0];

        }

        /// <summary>
        /// 获取注册用户管理列表信息
        /// </summary>
        /// <returns></returns>
        public override DataTable GetRALMEVELUserRegisterInfo(string DbName)
        {

            // Returns every registration row, with no filter.
            string sqlstr = "select id,Cusercode,Company,Sheng,Shi,RegisterType,Person,Tel,Usercount,Payfor,banben,virtualname from RALMEVEL_USER_REGSTER";
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(sqlstr).Tables[0];
            return dt;
        }

        public override DataTable GetRegisteList(string VirualName, string DbName)
        {
            // A non-empty name filters to that virtualname; null or empty filters to rows whose
            // virtualname is the empty string, not to all rows. The trailing "and " is completed
            // by "1=1" in the query.
            if (!string.IsNullOrEmpty(VirualName))
            {
                VirualName = "virtualname='" + EscapeSqlLiteral(VirualName) + "' and ";
            }
            else
            {
                VirualName = "virtualname='' and ";
            }
            string sqlstr = "select id,Cusercode,Company,Sheng,Shi,RegisterType,Person,Tel,Usercount,Payfor,banben,virtualname from RALMEVEL_USER_REGSTER where " + VirualName + "1=1 order by id desc";
            return SQLDBManger.getDbHelper(DbName).Query(sqlstr).Tables[0];
        }

        /// <summary>
        /// 是否注册
        /// </summary>
        /// <returns>注册状态说明，未注册时为空</returns>
        public override string GetIfRegister(string DbName)
        {
            string isok = "";
            string flag = "";
            // Counts user tables named RALMEVEL_USER_REGSTER in sysobjects.
            string sql = "select count(*) from sysobjects where id=OBJECT_ID('[RALMEVEL_USER_REGSTER]') and type='u'";
            isok = SQLDBManger.getDbHelper(DbName).sqltoname(sql, 0);
            // Rows are read only when sqltoname returns "ifnot"; any other reply leaves flag
            // empty.
            if (isok.Equals("ifnot"))
            {
                string sqlstr = "select cusercode from [RALMEVEL_USER_REGSTER]";
                DataTable dt = SQLDBManger.getDbHelper(DbName).Query(sqlstr).Tables[0];
                // Only the first row decides: a blank cusercode gives 已注册而未发布 and a non-blank one
                // gives 已注册并且发布; no rows give an empty string.
                if (dt.Rows.Count>0)
                {
                    if (dt.Rows[0][0].ToString().Trim() == "")
                    {
                         flag = "已注册而未发布";
                    }
                    else {
                        flag = "已注册并且发布";
                    }
                }
               
            }
            return flag;
        }

        /// <summary>
        /// 获取是否为当前版本用户
        /// </summary>
        /// <returns></returns>
        public override string GetTijiao(string DbName)
        {
            string istrue = "";
            string sql = "select top 1 cusercode from RALMEVEL_USER_REGSTER ";
            // The same query runs again for each check, so one call can make up to three round
            // trips.
            if (SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0].Rows.Count>0)
            {
                // A first value of "ifnot" or "0" is returned as it is; any other value, or no
                // rows, gives an empty string.
                if (SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0].Rows[0][0].ToString() == "ifnot")
                    istrue = "ifnot";
                 else if (SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0].Rows[0][0].ToString() == "0")
                    istrue = "0";
                else {
                    istrue = "";
                } 
            }
             
            return istrue;
        }

        /// <summary>
        /// 是否已经注册
        /// </summary>
        /// <param name="DbName"></param>
        /// <returns></returns>
        public override bool GetRegister(string DbName)
        {
            // True when any row has a Cusercode other than the empty string; rows with a null
            // Cusercode do not count, because != '' is not true for null in SQL.
            string sqlstr = "select * from ralmevel_user_regster where Cusercode!=''";
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(sqlstr).Tables[0];
            if (dt.Rows.Count > 0)
                return true;
            else return false;
        }

        public override DataTable GetAllRegisterInfo(string virtualname, string DbName)
        {
            string Name = "";
            // Same virtualname rule as GetRegisteList, written without the "1=1" tail.
            if (!string.IsNullOrEmpty(virtualname))
            {
                Name = "virtualname='" + EscapeSqlLiteral(virtualname) + "'";
            }
            else
            {
                Name = "virtualname=''";
            }
            string sql = "select id,Cusercode,Company,Sheng,Shi,RegisterType,Person,Tel,Usercount,Payfor,banben,virtualname from RALMEVEL_USER_REGSTER where " + Name + " order by id desc";
            return SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
        }

        public override bool UpdateGetRegisterID(string Cusercode, string Company, string Sheng, string Shi, string RegisterType, string Person, string Tel, string Usercount, string Payfor, string banben, string id, string virtualname, string DbName)
        {
            string vname = "";
            if (!string.IsNullOrEmpty(virtualname))
            {
                vname = "virtualname='" + EscapeSqlLiteral(virtualname) + "'";
            }
            else
            {
                vname = "virtualname=''";
            }

            bool flag = false;
            // Every listed field is overwritten, so callers pass the current values for fields
            // they leave unchanged. The row must match both id and virtualname.
            string sql = "update RALMEVEL_USER_REGSTER set Cusercode='" + EscapeSqlLiteral(Cusercode) + "',Company='" + EscapeSqlLiteral(Company) + "',Sheng='" + EscapeSqlLiteral(Sheng) + "',"
                + "Shi='" + EscapeSqlLiteral(Shi) + "',RegisterType='" + EscapeSqlLiteral(RegisterType) + "',Person='" + EscapeSqlLiteral(Person) + "',Tel='" + EscapeSqlLiteral(Tel) + "',Usercount='" + EscapeSqlLiteral(Usercount) + "',Payfor='" + EscapeSqlLiteral(Payfor) + "',banben='" + EscapeSqlLiteral(banben) + "'"
                + " where id='" + EscapeSqlLiteral(id) + "' and " + vname;
            // The check ">= 0" counts zero affected rows as success, so an id that matches nothing
            // still returns true.
            if (SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sql) >= 0)
                flag = true;
            else
                flag = false;
            return flag;
        }


        public override bool SaveRegSoftware(string Cusercode, string Company, string Sheng, string Shi, string RegisterType, string Person, string Tel, string Usercount, string Payfor, string banben, string id, string virtualname, string DbName)
        {
            string vname = "";
            if (!string.IsNullOrEmpty(virtualname))
            {
                vname = "virtualname='" + EscapeSqlLiteral(virtualname) + "'";
            }
            else
            {
                vname = "virtualname=''";
            }
            // Same update as UpdateGetRegisterID; here the virtualname condition sits in
            // parentheses, which gives the same result for this single condition.
            string sql = "update RALMEVEL_USER_REGSTER set Cusercode='" + EscapeSqlLiteral(Cusercode) + "',Company='" + EscapeSqlLiteral(Company) + "',Sheng='" + EscapeSqlLiteral(Sheng) + "',"
                + "Shi='" + EscapeSqlLiteral(Shi) + "',RegisterType='" + EscapeSqlLiteral(RegisterType) + "',Person='" + EscapeSqlLiteral(Person) + "',Tel='" + EscapeSqlLiteral(Tel) + "',Usercount='" + EscapeSqlLiteral(Usercount) + "',Payfor='" + EscapeSqlLiteral(Payfor) + "',banben='" + EscapeSqlLiteral(banben) + "'"
                + " where id='" + EscapeSqlLiteral(id) + "' and (" + vname + ")";
            // As in UpdateGetRegisterID, zero affected rows still returns true.
            if (SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sql) >= 0)
                return true;
            else return false;
        }

        public override DataTable GetRegisterIDIstop(string virtualname, string DbName)
        {
            string vname = "";
            if (!string.IsNullOrEmpty(virtualname))
            {
                vname = "virtualname='" + EscapeSqlLiteral(virtualname) + "'";
            }
            else
            {
                vname = "virtualname=''";
            }
            // Returns all columns of the rows for that virtualname, or of the rows with an empty
            // virtualname when none is given.
            string strsql = "select * from RALMEVEL_USER_REGSTER where " + vname + " ";
            return SQLDBManger.getDbHelper(DbName).Query(strsql).Tables[0];
        }
    }
}
