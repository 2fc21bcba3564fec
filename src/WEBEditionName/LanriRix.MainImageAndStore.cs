/*
 * Performs database work for the LanriRix edition: it saves user interface settings, stores and
 * loads the cash-register logo images, and lists and counts people and stores in BasicEmployee.
 * Methods that touch the database get a helper for the named database from
 * SQLDBManger.getDbHelper(DBName) and run one SQL text built from their arguments. Text filters
 * pass through EscapeSql before they are placed inside quoted literals; only SaveUserConfiguration
 * uses SqlParameter values. The logo methods share BasicCashMemoLogoImage: UpdateMainImage and
 * UpdateMainLog create its row when the table is empty, while LoadMainImage and DelUplodaLogoImg
 * only update rows, so they change nothing until a row exists.
 */
using DBUtility.DBManager;
using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Linq.Expressions;
namespace DBUtility.WEBEditionName
{
    public partial class LanriRix : BaseWEBEditionName
    {
        /// <summary> 
        ///  界面配置 
        /// </summary> 
        /// <param name="DefaultStock：显示资料">DefaultStock：显示资料</param>
        /// <param name="UsePriceTrack：追踪进出价">UsePriceTrack：追踪进出价</param>
        /// <param name="IfNewDataUpdate：新资料自动更">IfNewDataUpdate：新资料自动更</param>
        /// <param name="DefaultPriceWay：默认价方式">DefaultPriceWay：默认价方式</param>
        /// <param name="Defaultpriceset：默认价设置">Defaultpriceset：默认价设置</param>
        /// <param name="UserPower：权限设置">UserPower：权限设置</param>
        /// <param name="StockStandards：明细资料展">StockStandards：明细资料展</param>
        /// <param name="IsDefaultPrice：有手机时默认">IsDefaultPrice：有手机时默认</param>
        public override bool SaveUserConfiguration(string DefaultStock, string UsePriceTrack, string IfNewDataUpdate, string DefaultPriceWay, string Defaultpriceset, string UserPower, string StockStandards, string IsDefaultPrice, string DBName)
        {
            // Builds one separate UPDATE statement for each non-empty argument, and the statements
            // run as a single batch. For example, DefaultStock "1" with every other setting empty
            // gives "update BasicUserConfiguration  set DefaultStock=@DefaultStock ".
            string strUpdateSql = "";

            if (!string.IsNullOrEmpty(DefaultStock))
            {
                // GetVarName turns the captured parameter into its own name, so the column name
                // and the placeholder both come from the C# parameter name. Renaming a parameter
                // therefore changes the SQL column it writes.
                strUpdateSql += string.Format("update BasicUserConfiguration  set {0}=@{0} ", GetVarName(p => DefaultStock));
            }
            if (!string.IsNullOrEmpty(UsePriceTrack))
            {
                strUpdateSql += string.Format("update BasicUserConfiguration  set {0}=@{0} ", GetVarName(p => UsePriceTrack));
            }
            if (!string.IsNullOrEmpty(IfNewDataUpdate))
            {
                strUpdateSql += string.Format("update BasicUserConfiguration  set {0}=@{0} ", GetVarName(p => IfNewDataUpdate));
            }
            if (!string.IsNullOrEmpty(DefaultPriceWay))
            {
                strUpdateSql += string.Format("update BasicUserConfiguration  set {0}=@{0} ", GetVarName(p => DefaultPriceWay));
            }
            if (!string.IsNullOrEmpty(Defaultpriceset))
            {
                strUpdateSql += string.Format("update BasicUserConfiguration  set {0}=@{0} ", GetVarName(p => Defaultpriceset));
            }
            if (!string.IsNullOrEmpty(UserPower))
            {
                strUpdateSql += string.Format("update BasicUserConfiguration  set {0}=@{0} ", GetVarName(p => UserPower));
            }
            if (!string.IsNullOrEmpty(StockStandards))
            {
                strUpdateSql += string.Format("update BasicUserConfiguration  set {0}=@{0} ", GetVarName(p => StockStandards));
            }
            if (!string.IsNullOrEmpty(IsDefaultPrice))
            {
                strUpdateSql += string.Format("update BasicUserConfiguration  set {0}=@{0} ", GetVarName(p => IsDefaultPrice));
            }

            // All eight parameters are supplied whatever was appended, so each placeholder in the
            // batch has a value. The result is true only when the helper reports more than zero
            // affected rows.
            return SQLDBManger.getDbHelper(DBName).ExecuteSql(strUpdateSql, new SqlParameter("@DefaultStock", DefaultStock), new SqlParameter("@UsePriceTrack", UsePriceTrack), new SqlParameter("@IfNewDataUpdate", IfNewDataUpdate), new SqlParameter("@DefaultPriceWay", DefaultPriceWay), new SqlParameter("@Defaultpriceset", Defaultpriceset), new SqlParameter("@UserPower", UserPower), new SqlParameter("@StockStandards", StockStandards), new SqlParameter("@IsDefaultPrice", IsDefaultPrice)) > 0 ? true : false;
        }
        /// <summary>
        /// Reads the member name from a lambda body such as p =&gt; DefaultStock. A captured
        /// parameter appears in the expression tree as a member access named after that parameter.
        /// If the body is not a member access, me is null and reading Member throws
        /// NullReferenceException.
        /// </summary>
        public override string GetVarName(System.Linq.Expressions.Expression<Func<string, string>> exp)
        {
            var me = exp.Body as MemberExpression;
            return me.Member.Name;
        }
        /// <summary>
        /// 修改收银机 LOGO 标志配置【登陆界面上的图片】
        /// </summary>
        /// <param name="DBName"></param>
        /// <param name="path"></param>
        public override bool UpdateMainImage(string DBName, string path)
        {
            // In one batch, inserts the first row when the table is empty; otherwise it sets
            // WInfoPhoto on every existing row to the escaped path.
            string strSql = @"if not exists(select top 1 * from BasicCashMemoLogoImage)
INSERT INTO BasicCashMemoLogoImage(WInfoPhoto)" +
"values('" + EscapeSql(path) + "') else " +
"UPDATE BasicCashMemoLogoImage SET WInfoPhoto = '" + EscapeSql(path) + "'";
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 0;
        }
        /// <summary>
        /// LOGO图片文件查询
        /// </summary>
        public override DataTable seleceMainImage(string DBName)
        {
            string sqlstr = @"select WInfoPhoto from BasicCashMemoLogoImage";
            // Returns the first table of the query, with one WInfoPhoto value per row of
            // BasicCashMemoLogoImage.
            return SQLDBManger.getDbHelper(DBName).Query(sqlstr).Tables[0];
        }
        /// <summary>
        /// 图片赋值
        /// </summary>
        /// <param name="DBName"></param>
        /// <param name="intfile"></param>
        public override bool LoadMainImage(string DBName, int intfile)
        {
            // intfile chooses how many photos to copy from the table named DBName followed by
            // "logoimg". For example, DBName "shop" reads shoplogoimg. Each level adds to the one
            // before: 1 fills WInfoPhoto from photoid 1, 2 also fills WMainPhoto from photoid 2,
            // and 3 also fills WFootPhoto from photoid 3.
            if (intfile == 1)
            {
                string str = @"UPDATE BasicCashMemoLogoImage SET WInfoPhoto = (select LogoImage from " + DBName + @"logoimg where photoid=1)";
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(str) > 0;
            }
            else if (intfile == 2)
            {
                string str = @"UPDATE BasicCashMemoLogoImage SET WInfoPhoto = (select LogoImage from " + DBName + @"logoimg where photoid=1)";
                str += " UPDATE BasicCashMemoLogoImage SET WMainPhoto = (select LogoImage from " + DBName + @"logoimg where photoid=2)";
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(str) > 0;
            }
            else if (intfile == 3)
            {
                string str = @"UPDATE BasicCashMemoLogoImage SET WInfoPhoto = (select LogoImage from " + DBName + @"logoimg where photoid=1)";
                str += " UPDATE BasicCashMemoLogoImage SET WMainPhoto = (select LogoImage from " + DBName + @"logoimg where photoid=2)";
                str += " UPDATE BasicCashMemoLogoImage SET WFootPhoto = (select LogoImage from " + DBName + @"logoimg where photoid=3)";
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(str) > 0;
            }
            else if (intfile == 0)
            {
                // Level 0 copies nothing and sets WInfoPhoto to an empty string on every row.
                string str = @"UPDATE BasicCashMemoLogoImage SET WInfoPhoto =''";
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(str) > 0;
            }
            // Any intfile other than 0 to 3 returns false without running SQL.
            return false;
        }
        /// <summary>
        /// 修改收银机LOGO 行动网广告标志
        /// </summary>
        /// <param name="DBName"></param>
        /// <param name="path"></param>
        public override bool UpdateMainLog(string DBName, string path)
        {
            // Follows the same insert-or-update pattern as UpdateMainImage, but writes WMainPhoto
            // instead of WInfoPhoto.
            string strSql = @"if not exists(select top 1 * from BasicCashMemoLogoImage)
INSERT INTO BasicCashMemoLogoImage(WMainPhoto)" +
"values('" + EscapeSql(path) + "') else " +
"UPDATE BasicCashMemoLogoImage SET WMainPhoto = '" + EscapeSql(path) + "'";
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 0;
        }
        public override bool DelUplodaLogoImg(string DBName)
        {
            // Sets WMainPhoto to an empty string on every row and leaves the other photo columns
            // unchanged. It returns false when the table has no rows.
            string sqlstr = @"UPDATE BasicCashMemoLogoImage SET WMainPhoto=''";
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlstr) > 0;
        }
        public override DataTable GetPtypeList(string aSel, string aCondition, string parid, string DBName)
        {
            string strParam = string.Empty;
            // A non-empty parid becomes a single quoted PType value. A null or empty parid falls
            // back to PType '12'.
            if (!string.IsNullOrEmpty(parid))
            {
                if (parid.Length > 0)
                {
                    strParam = string.Format(@" where t.PType in ('{0}') ", EscapeSql(parid));
                }
            }
            else
            {
                strParam = " where t.PType in ('12') ";
            }

            // aSel picks the match mode for the trimmed aCondition: "condition" is a name prefix,
            // "query" is a name substring, and "querybycode" is a WNo prefix. Any other aSel, or
            // an empty aCondition, adds no filter. For example, parid "12", aSel "query" and
            // aCondition " abc " give where t.PType in ('12') and b.WName like '%abc%'.
            if (!string.IsNullOrEmpty(aSel) && !string.IsNullOrEmpty(aCondition))
            {
                if (aSel == "condition")
                {
                    strParam += string.Format(@" and b.WName like '{0}' ", EscapeSql(aCondition.Trim()) + "%");
                }
                else if (aSel == "query")
                {
                    strParam += string.Format(@" and b.WName like '{0}' ", "%" + EscapeSql(aCondition.Trim()) + "%");
                }
                else if (aSel == "querybycode")
                {
                    strParam += string.Format(@" and b.WNo like '{0}' ", EscapeSql(aCondition.Trim()) + "%");
                }
            }
            // The join matches employee EName against PeopleType, and the result returns WName,
            // PeopleType (aliased as PType) and ENo.
            string check_bill_sql = string.Format(@"select b.WName,t.PeopleType AS PType,t.ENo 
                                                    from BasicEmployee b inner join BasicPeopleType t on b.EName=t.PeopleType {0}", strParam);
            return SQLDBManger.getDbHelper(DBName).Query(check_bill_sql).Tables[0];
        }
        public override DataTable GetStore(string selType, string nameORcode, int pagesize, int page, string parid, string DBName)
        {
            string strparam = "";
            if (string.IsNullOrEmpty(parid))
            {
                // With no parid, both store types 22 and 23 are listed.
                strparam = "where (ptype='22' or ptype='23')";//总公司PP22，分公司PP23
            }
            else
            {
                strparam = string.Format(@" where ptype in ('{0}')", EscapeSql(parid));
            }
            if (!string.IsNullOrEmpty(nameORcode))
            {
                // "query" searches for a name substring. Any other selType searches for a WNo
                // prefix.
                if (selType == "query")
                {
                    strparam += string.Format(@" and a.WName like'%{0}%'", EscapeSql(nameORcode));
                }
                else
                {
                    strparam += string.Format(@" and a.WNo like'{0}%'", EscapeSql(nameORcode));
                }
            }
            // The subquery skips the first pagesize ENo values, leaving out the two named walk-in
            // entries. The outer query has no TOP, so it returns every remaining matching row. The
            // sort key is ENo when page, written into the SQL as text, equals '21'; otherwise the
            // subquery sorts by PlatNo, and the outer query sorts by PlatNo alone.
            string strsql = string.Format(@"SELECT a.* FROM BasicEmployee as a  {0} 
                                                                       and a.ENo not in (select top {1} e.ENo from BasicEmployee e where e.WName !='散客' and e.WName !='非会员' 
                                                                        order by case when '{2}'='21' then e.ENo else PlatNo end 
                                                                     ) order by case when '{2}'='21' then a.ENo end asc,PlatNo asc", strparam, pagesize, page);

            return SQLDBManger.getDbHelper(DBName).Query(strsql).Tables[0];
        }
        public override int GetStoreCount(string selType, string nameORcode, string parid, string DBName)
        {
            string strSql = "";
            string strparam = "";
            if (string.IsNullOrEmpty(parid))
            {
                strparam = "where (ptype='22' or ptype='23')";
            }
            else
            {
                strparam = string.Format(@" where ptype in ('{0}')", EscapeSql(parid));
            }
            // Unlike GetStore, "query" here matches a name prefix, and a WNo prefix is used only
            // for "querybycode". Any other selType counts without a name or code filter.
            if (!string.IsNullOrEmpty(nameORcode))
            {
                if (selType == "query")
                {
                    strparam += string.Format(@" and a.WName like '{0}%' ", EscapeSql(nameORcode));

                }
                else if (selType == "querybycode")
                {
                    strparam += string.Format(@" and a.WNo like '{0}%' ", EscapeSql(nameORcode));
                }
            }
            strSql = string.Format("select count(1) from BasicEmployee a {0}", strparam);
            return Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(strSql));
        }
        public override DataTable GetStoreBack(int pagesize, int page, string parid, string DBName)
        {
            // Here page is the start offset and pagesize is the end offset. For example, pagesize
            // 20 and page 10 skip the first 10 ENo values in parid-column order and return the
            // next 10 rows of type 22 or 23, sorted by plano. parid is used only as the sort
            // column, passed through QuoteSqlIdentifier, and never filters by type.
            string strcondition = string.Format(@"DECLARE @begin  as int
                                          set @begin = Convert(int,{1})
                                          DECLARE @pagesize as int
                                          set @pagesize = Convert(int,{0})
                                        SELECT top (@pagesize-@begin) * FROM BasicEmployee AS a where (a.ptype ='23' or a.ptype='22')
                                        and a.ENo not in 
                                        (select top (0+@begin) e.ENo from BasicEmployee e order by {2}) order by a.plano asc", pagesize, page, QuoteSqlIdentifier(parid));
            return SQLDBManger.getDbHelper(DBName).Query(strcondition).Tables[0];
        }
        public override int GetStoreCountBack(string parid, string DBName)
        {
            string strparam = "";
            string strSql = "";
            if (string.IsNullOrEmpty(parid))
            {
                strparam = "where (ptype='22' or ptype='23')";
            }
            else
            {
                strparam = string.Format(@" where ptype in ('{0}')", EscapeSql(parid));
            }
            // Uses the same type filter as the other store queries and counts every matching
            // BasicEmployee row, with no name or code filter.
            strSql = string.Format("select count(0) from BasicEmployee {0} ", strparam);
            return Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(strSql));
        }
        public override DataTable GetBranch(string selType, string nameORcode, int pagesize, int page, string parid, string DBName)
        {
            // Returns a new DataTable with no columns or rows whatever the arguments, and makes no
            // database call.
            DataTable dt = new DataTable();
            return dt;
        }
        public override int GetBranchCount(string selType, string nameORcode, string parid, string DBName)
        {
            // Always reports zero branches without querying.
            return 0;
        }
        public override DataTable GetBranchBack(int pagesize, int page, string parid, string DBName)
        {
            // Returns an empty DataTable with no columns, ignoring paging and parid.
            DataTable dt = new DataTable();
            return dt;
        }
        public override int GetBranchCountBack(string parid, string DBName)
        {
            // Always reports zero without querying.
            return 0;
        }
        public override DataTable GetEmployeeList(string aSel, string aCondition, string parid, string DBName)
        {
            string strParam = string.Empty;
            // The parid handling matches GetPtypeList: one quoted PType value, or '12' when parid
            // is empty.
            if (!string.IsNullOrEmpty(parid))
            {
                if (parid.Length > 0)
                {
                    strParam = string.Format(@" where t.PType in ('{0}') ", EscapeSql(parid));
                }
            }
            else
            {
                strParam = " where t.PType in ('12') ";
            }
            // aCondition is escaped but not trimmed here. "condition" gives an EName prefix match,
            // "query" gives a substring match, and any other aSel adds no filter.
            if (aSel == "condition" && aCondition != "")
            {
                strParam += string.Format(@" and e.EName like '{0}'", EscapeSql(aCondition) + "%");
            }
            else if (aSel == "query" && aCondition != "")
            {
                strParam += string.Format(@" and e.EName like '{0}'", "%" + EscapeSql(aCondition) + "%");
            }
            // Unlike GetPtypeList, this joins through BasicEmployeePeopleType on ENo and returns
            // EName rather than WName.
            string check_bill_sql = string.Format(@"select e.EName,t.PeopleType AS PType,t.ENo  from BasicEmployeePeopleType  t inner join
                                                  BasicEmployee e on t.ENo=e.ENo {0}", strParam);
            return SQLDBManger.getDbHelper(DBName).Query(check_bill_sql).Tables[0];
        }
    }
}
