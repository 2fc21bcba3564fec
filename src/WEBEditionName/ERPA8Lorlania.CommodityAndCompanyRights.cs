/*
 * Reads and changes per-user rights for price types, commodities and trading companies in the
 * database named by DBName. Query text is assembled from StringTable.GetString2 fragments joined
 * with caller values passed through EscapeSql. Every method fetches a fresh helper from
 * SQLDBManger.getDbHelper(DBName), so no state carries between calls. Read methods return the
 * first table of the result. Both rights updates call one stored procedure with five parameters,
 * differ only in the syspath value and the codes passed, and turn its boolean outcome into 1 or 0.
 */
using System;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using Support;

namespace DBUtility.WEBEditionName
{
    public partial class ERPA8Lorlania : BaseWEBEditionName
    {
        #region 物料查询权限
        /// <summary>
        /// 更新物料价格权限
        /// </summary>
        /// <param name="userid">用户id</param>
        /// <param name="pricetypeid">物料组code</param>
        /// <param name="pricetypename">物料组名称</param>
        /// <param name="operation">添加/取消</param>
        /// <returns>执行结果</returns>
        public override int UpdateRALMEVELPriceRights(string userid, string pricetypeid, string pricetypename, string operation,string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // The test is exact, case-sensitive string equality. Any other value, including null,
            // takes the else branch and builds the second statement.
            if (operation == StringTable.GetString2(38489))
            {
                // Each value goes through EscapeSql, so a name such as a'b is written as a''b and
                // stays inside its quoted literal.
                strSql.Append(StringTable.GetString2(38500) + EscapeSql(userid) + StringTable.GetString2(13943) + EscapeSql(pricetypeid) + StringTable.GetString2(13943) + EscapeSql(pricetypename) + StringTable.GetString2(16180));
            }
            else {
                // This statement uses only userid and pricetypeid; pricetypename is ignored on
                // this path.
                strSql.Append(StringTable.GetString2(38656) + EscapeSql(userid) + StringTable.GetString2(38761) + EscapeSql(pricetypeid) + StringTable.GetString2(16329));
            }
            // Whatever integer ExcueNoQuery returns for the statement is passed back to the caller
            // unchanged.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        /// <summary>
        /// 获取授权物料
        /// </summary>
        /// <returns>DataTable</returns>
        public override DataTable GetFastSetCommoditiesRights(string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // The query is fixed and takes no caller input, so every call with the same DBName
            // runs the same text.
            strSql.Append(StringTable.GetString2(38796));
            // Indexing Tables[0] assumes the query yields at least one result set.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
        /// <summary>
        /// 查询物料权限
        /// </summary>
        /// <param name="UserId">用户id</param>
        /// <returns>DataTable</returns>
        public override DataTable GetRALMEVELCommoditiesRightsList(string sqlWhere, string order, string ParId, string UserId,string DBName)
        {
            #region 获得业务组权限
            // Builds a filter from ParId, then picks one of four query shapes based on UserId and
            // a lookup result.
            string strSql01 = "";

            string where = "";
            // A null ParId also passes this test. EscapeSql then returns null, which concatenation
            // treats as empty, so the filter is built with nothing between its two fragments.
            if (ParId != "")
            {
                where = StringTable.GetString2(38897) + EscapeSql(ParId) + StringTable.GetString2(75);
            }

            // Only an exact empty string reaches this branch and gets the alternative filter with
            // no caller value.
            if (ParId == "")
            {
                where = StringTable.GetString2(38926);

            }

            // These four fragments are spliced into the query several times. hash_yhname and
            // hash_id use the same table entries as in GetWTCompaniesRights, while hash_name and
            // hash_name2 differ.
            string hash_name = StringTable.GetString2(38963);
            string hash_name2 = StringTable.GetString2(38984);
            string hash_yhname = StringTable.GetString2(39003);
            string hash_id = StringTable.GetString2(39022);

            //是系统分组的用户明细表
            if (UserId == StringTable.GetString2(39039))
            {
                // The joined text is used as a format string with no arguments, so it must hold no
                // brace placeholders, and any doubled braces collapse to single ones.
                strSql01 = string.Format(StringTable.GetString2(39050) + hash_name2 + StringTable.GetString2(39101) + hash_id + StringTable.GetString2(39120) + hash_name + StringTable.GetString2(39143) + hash_name + StringTable.GetString2(39158) + hash_yhname + StringTable.GetString2(39179) + hash_name + StringTable.GetString2(39329) + EscapeSql(UserId) + StringTable.GetString2(39364) + where + StringTable.GetString2(39411) + hash_id + "", new object[0]);
            }
            else
            {
                // For any other UserId, a lookup keyed on the escaped id is built. Its result is
                // read through sqltoname with argument 0.
                string strid = StringTable.GetString2(39432) + EscapeSql(UserId) + StringTable.GetString2(39533);
                string isSys = (DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).sqltoname(strid, 0));
                //返回是系统的分组
                if (isSys == StringTable.GetString2(14213))
                {
                    // This branch, like the next one, does not embed UserId in the main query.
                    // Only the filter and the fixed fragments differ.
                    strSql01 = string.Format(StringTable.GetString2(39576) + hash_name + StringTable.GetString2(39158) + hash_name2 + StringTable.GetString2(39101) + hash_id + StringTable.GetString2(39120) + hash_name + StringTable.GetString2(39143) + hash_yhname + StringTable.GetString2(39627) + where + StringTable.GetString2(39411) + hash_id + "", new object[0]);
                }
                else if (isSys == StringTable.GetString2(2997))
                {
                    // This branch shares its leading fragment with the fallback branch but ends
                    // with a different fixed fragment before the filter.
                    strSql01 = string.Format(StringTable.GetString2(39734) + hash_name + StringTable.GetString2(39158) + hash_name2 + StringTable.GetString2(39101) + hash_id + StringTable.GetString2(39120) + hash_name + StringTable.GetString2(39143) + hash_yhname + StringTable.GetString2(39787) + where + StringTable.GetString2(39411) + hash_id + "", new object[0]);
                }
                else//不是系统定义的分组
                {
                    // Any other lookup result, including empty or null, lands here. Unlike the two
                    // branches above, this query embeds the escaped UserId again.
                    strSql01 = string.Format(StringTable.GetString2(39734) + hash_name + StringTable.GetString2(39158) + hash_name2 + StringTable.GetString2(39101) + hash_id + StringTable.GetString2(39120) + hash_name + StringTable.GetString2(39143) + hash_yhname + StringTable.GetString2(39892) + hash_name + StringTable.GetString2(39329) + EscapeSql(UserId) + StringTable.GetString2(39364) + where + StringTable.GetString2(39411) + hash_id + "", new object[0]);
                }
            }
            #endregion

            // A fresh helper for DBName runs whichever query was chosen and returns its first
            // table.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql01).Tables[0];
        }
        /// <summary>
        /// 获得组中的物料信息
        /// </summary>
        /// <param name="PtypeCode">分组编号</param>
        /// <returns>DataTable</returns>
        public override DataTable GetCommoditiesByGroup(string PtypeCode, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // The fragment works as a format string. The escaped PtypeCode fills its placeholder,
            // so the fragment must hold no other brace items.
            strSql.Append(string.Format(StringTable.GetString2(40050), EscapeSql(PtypeCode)));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
        /// <summary>
        /// 更新权限
        /// </summary>
        /// <param name="PCode">用户代码</param>
        /// <param name="PZT">增加=new;删除=old</param>
        /// <param name="UserId">用户ID</param>
        /// <param name="DBName">数据库名称</param>
        /// <returns>1=成功,0=失败</returns>
        public override int UpdateRALMEVELCommoditiesRights(string EditionName, string PCode, string PZT, string UserId,string DBName)
        {
            // The syspath value is what separates a commodity update from a company update, which
            // passes a different value to the same procedure.
            string syspath = StringTable.GetString2(40200);
            // The values go in as SqlParameter objects rather than as spliced text, so they skip
            // EscapeSql.
            IDataParameter[] parameters = 
                {
				new SqlParameter(StringTable.GetString2(40203),syspath),
				new SqlParameter(StringTable.GetString2(40224),UserId),
                new SqlParameter(StringTable.GetString2(40241),PCode),
                new SqlParameter(StringTable.GetString2(40260),PZT),
                new SqlParameter(StringTable.GetString2(40275),EditionName)
                };
            // IsRunProcedure reports success as a boolean. True maps to 1 and false to 0, and
            // there is no other return value.
            if (DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).IsRunProcedure(StringTable.GetString2(40300), parameters))
                return 1;
            else
                return 0;

        }
        #endregion

        #region 往来单位权限
        /// <summary>
        /// 查询往来单位权限
        /// </summary>
        /// <param name="sqlWhere">查询条件</param>
        /// <param name="order">排序</param>
        /// <param name="ParId">ID</param>
        /// <param name="UserId">用户ID</param>
        /// <returns>DataTable</returns>
        public override DataTable GetWTCompaniesRights(string sqlWhere, string order, string ParId, string UserId,string DBName)
        {
            #region 获得业务组权限
            // Follows the same flow as GetRALMEVELCommoditiesRightsList, but with company-specific
            // fragments for the filter and for hash_name and hash_name2.
            string strSql01 = "";
            string where = "";
            if (ParId != "")
            {
                where = StringTable.GetString2(40343) + EscapeSql(ParId) + StringTable.GetString2(75);
            }

            // As in the commodity version, a null ParId takes the first branch instead of this
            // one.
            if (ParId == "")
            {
                where = StringTable.GetString2(40372);

            }


            string hash_name = StringTable.GetString2(40409);
            string hash_name2 = StringTable.GetString2(40430);
            string hash_yhname = StringTable.GetString2(39003);
            string hash_id = StringTable.GetString2(39022);

            //是系统分组的用户明细表
            if (UserId == StringTable.GetString2(39039))
            {
                // Here hash_name comes before hash_name2 and is joined by a different fragment
                // than in the commodity query. The trailing fragment after UserId also differs.
                strSql01 = string.Format(StringTable.GetString2(40449) + hash_name + StringTable.GetString2(40498) + hash_name2 + StringTable.GetString2(39101) + hash_id + StringTable.GetString2(39120) + hash_name + StringTable.GetString2(39143) + hash_yhname + StringTable.GetString2(40517) + hash_name + StringTable.GetString2(40665) + EscapeSql(UserId) + StringTable.GetString2(40702) + where + StringTable.GetString2(39411) + hash_id + "", new object[0]);
            }
            else
            {
                // The lookup differs from the commodity one only in its leading fragment; its
                // trailing fragment is the same.
                string strid = StringTable.GetString2(40749) + EscapeSql(UserId) + StringTable.GetString2(39533);
                string isSys = (DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).sqltoname(strid, 0));
                //返回是系统的分组
                if (isSys == StringTable.GetString2(14213))
                {
                    // This branch and the next start from the same fragment and differ only in the
                    // fixed fragment before the filter.
                    strSql01 = string.Format(StringTable.GetString2(40850) + hash_name + StringTable.GetString2(40498) + hash_name2 + StringTable.GetString2(39101) + hash_id + StringTable.GetString2(39120) + hash_name + StringTable.GetString2(39143) + hash_yhname + StringTable.GetString2(40901) + where + StringTable.GetString2(39411) + hash_id + "", new object[0]);
                }
                else if (isSys == StringTable.GetString2(2997))
                {
                    strSql01 = string.Format(StringTable.GetString2(40850) + hash_name + StringTable.GetString2(40498) + hash_name2 + StringTable.GetString2(39101) + hash_id + StringTable.GetString2(39120) + hash_name + StringTable.GetString2(39143) + hash_yhname + StringTable.GetString2(41008) + where + StringTable.GetString2(39411) + hash_id + "", new object[0]);
                }
                else//不是系统定义的分组
                {
                    // The fallback again embeds the escaped UserId. It reuses the same closing
                    // fragment after UserId as the first branch.
                    strSql01 = string.Format(StringTable.GetString2(41113) + hash_name + StringTable.GetString2(40498) + hash_name2 + StringTable.GetString2(39101) + hash_id + StringTable.GetString2(39120) + hash_name + StringTable.GetString2(39143) + hash_yhname + StringTable.GetString2(41164) + hash_name + StringTable.GetString2(39329) + EscapeSql(UserId) + StringTable.GetString2(40702) + where + StringTable.GetString2(39411) + hash_id + "", new object[0]);
                }
            }
            #endregion
            // Runs the chosen query on a fresh helper and returns its first table.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql01).Tables[0];
        }
        /// <summary>
        /// 更新权限
        /// </summary>
        /// <param name="BCode">用户代码</param>
        /// <param name="BZT">增加=new;删除=old</param>
        /// <returns>1=成功,0=失败</returns>
        public override int UpdateRALMEVELCompaniesRights(string EditionName, string BCode, string BZT, string UserId,string DBName)
        {
            // This update differs from UpdateRALMEVELCommoditiesRights only in this syspath value
            // and in passing BCode and BZT in the code and state slots.
            string syspath = StringTable.GetString2(41322);
            IDataParameter[] parameters = 
                {
				new SqlParameter(StringTable.GetString2(40203),syspath),
				new SqlParameter(StringTable.GetString2(40224),UserId),
                new SqlParameter(StringTable.GetString2(40241),BCode),
                new SqlParameter(StringTable.GetString2(40260),BZT),
                new SqlParameter(StringTable.GetString2(40275),EditionName)
                };
            // Calls the same procedure name as the commodity update. A true result maps to 1,
            // otherwise 0.
            if (DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).IsRunProcedure(StringTable.GetString2(40300), parameters))
                return 1;
            else
                return 0;

        }
        #endregion

        /// <summary>
        /// 转义SQL文本中的单引号
        /// </summary>
        private static string EscapeSql(string value)
        {
            // A null value comes back as null. Otherwise each single quote is doubled, so x'y
            // becomes x''y, and all other characters are left unchanged.
            return value == null ? null : value.Replace("'", "''");
        }

    }
}
