/*
 * Reads and writes per-user rights over commodity price types and company types in a database
 * chosen by DBName. Each method gets its helper from SQLDBManger.getDbHelper(DBName) on every
 * call, and no state is kept between calls. The read methods build SQL text, passing quoted user
 * text through EscapeSql. The two update methods instead hand their arguments as parameters to the
 * USP_EditionPermitSetting_Save stored procedure. Both list methods follow one pattern: pick a
 * filter from ParId, then pick one of four join layouts by whether the user is "system" and where
 * the letter R falls in the user id.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using DBUtility.DBManager;

namespace DBUtility.WEBEditionName
{
    /// <summary>
    /// 食品安全中心—食通版
    /// </summary>
    public partial class SyraNixV81 : BaseWEBEditionName
    {
        /// <summary>
        /// 更新商品价格类型权限
        /// </summary>
        /// <returns>更新的行数</returns>
        public override int UpdateRALMEVELPriceRights(string userid, string pricetypeid, string pricetypename, string operation, string DBName)
        {
            //构建sql
            StringBuilder strSql = new StringBuilder();
            // Only the exact, case-sensitive string "insert" adds a row. Any other value,
            // including null, falls through to the delete.
            if (operation == "insert")
            {
                // The new row gets 0 for companiesid and comtypeservicesid, empty strings for the
                // three comtype/comservices columns, and 1 for both goodsfavorableprice and
                // goodspearlprice.
                strSql.Append("insert into tbsysrights (userid,pricetypeid,pricetypename,companiesid,comtypeservicesid,comtypeservices,comtype,comservices,goodsfavorableprice,goodspearlprice)"
          + "values ('" + EscapeSql(userid) + "','" + EscapeSql(pricetypeid) + "','" + EscapeSql(pricetypename) + "',0,0,'','','',1,1)");
            }
            else
            {
                // Deletes every row matching the user and price type pair, so duplicate rows for
                // that pair are removed together.
                strSql.Append("delete from tbsysrights where userid='" + EscapeSql(userid) + "' and pricetypeid='" + EscapeSql(pricetypeid) + "'");
            }

            // The returned count is whatever ExcueNoQuery reports for the single statement.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        /// <summary>
        /// 获取快速设置品规
        /// </summary>
        /// <param name="DBName">数据库名称</param>
        /// <returns></returns>
        public override DataTable GetFastSetCommoditiesRights(string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Restricted to PriceType 'PZT', Status 0 and exactly the five listed PriceID values.
            strSql.Append("select  PriceID, PriceName, GoodsPriceRightsTypeId , RightsTypeName from tbpriceattr where PriceType='PZT' and Status=0 and PriceID in (1824,1280,1241,1212,1126) ");
            // Only the first table of the returned DataSet is used.
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// 获取WEB商品权限列表
        /// </summary>
        /// <returns>数据集</returns>
        public override DataTable GetRALMEVELCommoditiesRightsList(string sqlWhere, string order, string ParId, string UserId, string DBName)
        {
            string strsql = "";
            string where = "";
            string leftKeyword = "";
            string leftJoin = "";
            string userFilter = "";
            string rightsTypeColumn = "";

            // A non-empty ParId is inserted verbatim after the column name, so it must carry its
            // own operator. For example, "in ('A','B')" yields " and a.PriceTypeCode in ('A','B')
            // ".
            if (ParId != "")
            {
                where = string.Format(" and a.{0} {1} ", "PriceTypeCode", ParId);
            }
            // With no ParId the list falls back to the single rights type 1126.
            if (ParId == "")
            {
                where = " and a.GoodsPriceRightsTypeId=1126";
            }
            // These fragments are fixed, so every branch below uses left joins and sorts by
            // c.RightsTypeId.
            leftKeyword = "left ";
            leftJoin = "left join ";
            userFilter = "and c.userid=";
            rightsTypeColumn = "c.RightsTypeId";
            if (UserId == "system")
            {
                // The system layout adds a constant Selected column of 0 and fixed Favourable and
                // pearl values of 1. userFilter + "c.userid" appends "and c.userid=c.userid" to
                // the ON clause of the b join.
                strsql = string.Format("select 0 Selected,PriceTypeName, a.PriceTypeCode PZT, a.GoodsPriceRightsTypeId TypeId, RightsTypeName Name,1 as Favourable,1 as pearl from tbgoodspricetype a "
                    + leftJoin + "tbsysrights c on a.GoodsPriceRightsTypeId=" + rightsTypeColumn + " "
                    + leftKeyword + "join tbsysrights u on u.RightsTypeId=c.RightsTypeId "
                    + leftKeyword + "join tbpriceattr b on b.GoodsPriceRightsTypeId=a.GoodsPriceRightsTypeId "
                    + userFilter + "c.userid "
                    + leftKeyword + "join tbsysrights s on s.userid='" + EscapeSql(UserId) + "' where CommonCode='0'"
                    + where + " and a.Status=0 Order by " + rightsTypeColumn);
            }
            else
            {
                // T-SQL charindex returns the 1-based position of the first R, or 0 when there is
                // none. "R01" gives 1, "U7" gives 0 and "A1R" gives 3, which selects the last
                // branch.
                string roleSql = " select charindex('R','" + EscapeSql(UserId) + "')";
                string roleFlag = SQLDBManger.getDbHelper(DBName).sqltoname(roleSql, 0);
                // Ids starting with R get constant Favourable and pearl values of 1 and no join to
                // s.
                if (roleFlag == "1")
                {
                    strsql = string.Format("select PriceTypeName, a.PriceTypeCode PZT, a.GoodsPriceRightsTypeId TypeId, RightsTypeName Name,1 as Favourable,1 as pearl from tbgoodspricetype a "
                        + leftKeyword + "join tbpriceattr b on b.GoodsPriceRightsTypeId=a.GoodsPriceRightsTypeId "
                        + leftJoin + "tbsysrights c on a.GoodsPriceRightsTypeId=" + rightsTypeColumn + " "
                        + leftKeyword + "join tbsysrights u on u.RightsTypeId=c.RightsTypeId "
                        + userFilter + "u.userid where CommonCode='0'"
                        + where + " and a.Status=0 Order by " + rightsTypeColumn);
                }
                else if (roleFlag == "0")
                {
                    // Ids without an R read Favourable and pearl from the left-joined c row, so
                    // these columns are null where no c row matches.
                    strsql = string.Format("select PriceTypeName, a.PriceTypeCode PZT, a.GoodsPriceRightsTypeId TypeId, RightsTypeName Name,c.goodsfavorableprice as Favourable,c.goodspearlprice as pearl from tbgoodspricetype a "
                        + leftKeyword + "join tbpriceattr b on b.GoodsPriceRightsTypeId=a.GoodsPriceRightsTypeId "
                        + leftJoin + "tbsysrights c on a.GoodsPriceRightsTypeId=" + rightsTypeColumn + " "
                        + leftKeyword + "join tbsysrights u on u.RightsTypeId=c.RightsTypeId "
                        + userFilter + "u.userid where 1=1 and CommonCode='0'"
                        + where + " and a.Status=0 Order by " + rightsTypeColumn);
                }
                else
                {
                    // Ids with an R after the first character also join s, limited to rows whose
                    // RightsTypeId matches the price type and whose userid is this user.
                    strsql = string.Format("select PriceTypeName, a.PriceTypeCode PZT, a.GoodsPriceRightsTypeId TypeId, RightsTypeName Name,c.goodsfavorableprice as Favourable,c.goodspearlprice as pearl from tbgoodspricetype a "
                        + leftKeyword + "join tbpriceattr b on b.GoodsPriceRightsTypeId=a.GoodsPriceRightsTypeId "
                        + leftJoin + "tbsysrights c on a.GoodsPriceRightsTypeId=" + rightsTypeColumn + " "
                        + leftKeyword + "join tbsysrights u on u.RightsTypeId=c.RightsTypeId "
                        + userFilter + "u.userid "
                        + leftKeyword + "join tbsysrights s on s.RightsTypeId=a.GoodsPriceRightsTypeId and s.userid='" + EscapeSql(UserId) + "' where CommonCode='0'"
                        + where + " and a.Status=0 Order by " + rightsTypeColumn);
                }
            }
            // Every branch assigns strsql, so exactly one built query runs here.
            return SQLDBManger.getDbHelper(DBName).Query(strsql).Tables[0];
        }

        /// <summary>
        /// 获取商品权限
        /// </summary>
        /// <param name="PtypeCode"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetCommoditiesByGroup(string PtypeCode, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // PtypeCode goes inside in (...) without quoting, so the caller supplies the whole
            // list, e.g. "'A','B'". RightsTypeId is the constant '1'. Because the WHERE clause
            // tests b.PriceTypeCode, rows with no matching b row are dropped despite the left
            // join.
            strSql.Append(string.Format("select a.PriceID,a.PriceName,'1' as RightsTypeId,b.GoodsPriceRightsTypeId,b.RightsTypeName from tbpriceattr a left join tbgoodspricetype b	on a.GoodsPriceRightsTypeId=b.GoodsPriceRightsTypeId  where CommonCode='0' and PriceType in('PZT','JGLX','PSBZ','YLPSBZ','ZZJG') and b.PriceTypeCode in ({0}) and a.Status=0", PtypeCode));
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// 更新WEB商品权限
        /// </summary>
        /// <returns>更新的行数</returns>
        public override int UpdateRALMEVELCommoditiesRights(string EditionName, string PCode, string PZT, string UserId, string DBName)
        {
            // The edition name is always this fixed string. The EditionName argument is sent as
            // @_PriceType instead.
            string _EditionName = "食品安全中心—食通版";
            SqlParameter[] ioParams = new SqlParameter[]{
          new SqlParameter("@_EditionName",_EditionName),
          new SqlParameter("@_operateUserId",UserId),
          new SqlParameter("@_PriceID",PCode),
          new SqlParameter("@_PriceSettingIDs",PZT),
          new SqlParameter("@_PriceType",EditionName),
        };
            // Returns 1 when IsRunProcedure reports true and 0 otherwise. This is a flag, not a
            // row count.
            if (SQLDBManger.getDbHelper(DBName).IsRunProcedure("USP_EditionPermitSetting_Save", ioParams)) return 1;
            else return 0;
        }

        #region 公司权限

        /// <summary>
        /// 获取WEB公司权限列表
        /// </summary>
        /// <returns>数据集</returns>
        public override DataTable GetWTCompaniesRights(string sqlWhere, string order, string ParId, string UserId, string DBName)
        {
            string strsql = "";
            string where = "";
            string leftKeyword = "";
            string leftJoin = "";
            string userFilter = "";
            string rightsTypeColumn = "";

            // Same ParId rule as the commodity list, applied to ComTypeCode.
            if (ParId != "")
            {
                where = string.Format(" and a.{0} {1} ", "ComTypeCode", ParId);
            }
            // With no ParId the list falls back to the single rights type 1127.
            if (ParId == "")
            {
                where = " and a.GoodsPriceRightsTypeId=1127";
            }
            leftKeyword = "left ";
            leftJoin = "left join ";
            userFilter = "and c.userid=";
            rightsTypeColumn = "c.RightsTypeId";
            if (UserId == "system")
            {
                // b is a self-join of tbgoodspricetype on ComTypeCode. ComTypeName is
                // left-trimmed, rows with an empty ComTypeCode are excluded, and s is matched on
                // both ComTypeCode and this user.
                strsql = string.Format("select 0 Selected,ltrim(a.ComTypeName) ComTypeName, a.ComTypeCode BZT, a.GoodsPriceRightsTypeId TypeId, a.RightsTypeName Name,1 as Favourable,1 as pearl from tbgoodspricetype a "
                    + leftKeyword + "join tbgoodspricetype b on b.ComTypeCode=a.ComTypeCode "
                    + leftJoin + "tbsysrights c on a.GoodsPriceRightsTypeId=" + rightsTypeColumn + " "
                    + leftKeyword + "join tbsysrights u on u.RightsTypeId=c.RightsTypeId "
                    + userFilter + "c.userid "
                    + leftKeyword + "join tbsysrights s on s.ComTypeCode=a.ComTypeCode and s.userid='" + EscapeSql(UserId) + "' where a.CommonCode='0' and a.ComTypeCode<>''"
                    + where + " and a.Status=0 Order by " + rightsTypeColumn);
            }
            else
            {
                // Same charindex test as the commodity list: 1 means the id starts with R, 0 means
                // it has no R.
                string roleSql = " select charindex('R','" + EscapeSql(UserId) + "')";
                string roleFlag = SQLDBManger.getDbHelper(DBName).sqltoname(roleSql, 0);
                if (roleFlag == "1")
                {
                    strsql = string.Format("select ltrim(a.ComTypeName) ComTypeName, a.ComTypeCode BZT, a.GoodsPriceRightsTypeId TypeId, a.RightsTypeName Name,1 as Favourable,1 as pearl from tbgoodspricetype a "
                        + leftKeyword + "join tbgoodspricetype b on b.ComTypeCode=a.ComTypeCode "
                        + leftJoin + "tbsysrights c on a.GoodsPriceRightsTypeId=" + rightsTypeColumn + " "
                        + leftKeyword + "join tbsysrights u on u.RightsTypeId=c.RightsTypeId "
                        + userFilter + "u.userid where a.CommonCode='0' and a.ComTypeCode<>''"
                        + where + " and a.Status=0 Order by " + rightsTypeColumn);
                }
                else if (roleFlag == "0")
                {
                    // Unlike the commodity list, ids without an R still get constant Favourable
                    // and pearl values of 1.
                    strsql = string.Format("select ltrim(a.ComTypeName) ComTypeName, a.ComTypeCode BZT, a.GoodsPriceRightsTypeId TypeId, a.RightsTypeName Name,1 as Favourable,1 as pearl from tbgoodspricetype a "
                        + leftKeyword + "join tbgoodspricetype b on b.ComTypeCode=a.ComTypeCode "
                        + leftJoin + "tbsysrights c on a.GoodsPriceRightsTypeId=" + rightsTypeColumn + " "
                        + leftKeyword + "join tbsysrights u on u.RightsTypeId=c.RightsTypeId "
                        + userFilter + "u.userid where 1=1 and a.CommonCode='0' and a.ComTypeCode<>''"
                        + where + " and a.Status=0 Order by " + rightsTypeColumn);
                }
                else
                {
                    // Only this layout reads Favourable and pearl from the c row, and it also
                    // joins s on ComTypeCode for this user.
                    strsql = string.Format("select ltrim(a.ComTypeName) ComTypeName, a.ComTypeCode BZT, a.GoodsPriceRightsTypeId TypeId, a.RightsTypeName Name,c.goodsfavorableprice as Favourable,c.goodspearlprice as pearl from tbgoodspricetype a "
                        + leftKeyword + "join tbgoodspricetype b on b.ComTypeCode=a.ComTypeCode "
                        + leftJoin + "tbsysrights c on a.GoodsPriceRightsTypeId=" + rightsTypeColumn + " "
                        + leftKeyword + "join tbsysrights u on u.RightsTypeId=c.RightsTypeId "
                        + userFilter + "u.userid "
                        + leftKeyword + "join tbsysrights s on s.ComTypeCode=a.ComTypeCode and s.userid='" + EscapeSql(UserId) + "' where a.CommonCode='0' and a.ComTypeCode<>''"
                        + where + " and a.Status=0 Order by " + rightsTypeColumn);
                }
            }
            // Returns the first table of whichever query was built.
            return SQLDBManger.getDbHelper(DBName).Query(strsql).Tables[0];
        }

        /// <summary>
        /// 更新WEB公司权限
        /// </summary>
        /// <returns>更新的行数</returns>
        public override int UpdateRALMEVELCompaniesRights(string EditionName, string BCode, string BZT, string UserId, string DBName)
        {
            // Calls the same procedure as the commodity update, with BCode as @_PriceID and BZT as
            // @_PriceSettingIDs.
            string _EditionName = "食品安全中心—食通版";
            SqlParameter[] ioParams = new SqlParameter[]{
          new SqlParameter("@_EditionName",_EditionName),
          new SqlParameter("@_operateUserId",UserId),
          new SqlParameter("@_PriceID",BCode),
          new SqlParameter("@_PriceSettingIDs",BZT),
          new SqlParameter("@_PriceType",EditionName),
        };
            // Returns 1 or 0 from the procedure's success flag, not a count of updated rows.
            if (SQLDBManger.getDbHelper(DBName).IsRunProcedure("USP_EditionPermitSetting_Save", ioParams)) return 1;
            else return 0;
        }

        #endregion
    }
}
