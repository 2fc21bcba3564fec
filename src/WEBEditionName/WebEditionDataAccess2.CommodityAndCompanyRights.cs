/*
 * Builds SQL for user rights on commodity prices and companies, runs it through the helper that
 * SQLDBManger returns for DBName, and hands back either a DataTable or an int. The two list
 * methods share one shape: a ParId filter, then a branch on whether the user's Sys_name is
 * "admin", then a branch on the user's EditionName. The two save methods call one stored procedure
 * and tell commodity from company rights only by the paramType value. No state is kept between
 * calls, so the methods can be called in any order.
 */
using System;
using System.Data;
using System.Text;
using DBUtility.DBManager;
using DBUtility;
using System.Data.SqlClient;

namespace DBUtility.WEBEditionName
{
    public partial class WebEditionDataAccess2:BaseWEBEditionName
    {
        /// <summary>
        /// 企财宝价格权限更新
        /// </summary>
        /// <returns></returns>
        public override int UpdateRALMEVELPriceRights(string userid, string pricetypeid, string pricetypename, string operation, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // The test is an exact, case-sensitive match, so any other operation value, null
            // included, takes the select branch.
            if (operation == "update")
            {
                // The one-row derived table v carries the three values, and the join on UserId
                // updates every Rights_Price row of that user, writing the user's own id into
                // Operator.
                strSql.Append("update r set ModifyDate=getdate(),Operator=v.UserId,PriceTypeCode=v.PriceTypeCode,PriceTypeName=v.PriceTypeName from Rights_Price r inner join (select '" + EscapeSql(userid) + "' as UserId,'" + EscapeSql(pricetypeid) + "' as PriceTypeCode,'" + EscapeSql(pricetypename) + "' as PriceTypeName) v on r.UserId=v.UserId");
            }
            else
            {
                strSql.Append("select * from Rights_Price where UserId='" + EscapeSql(userid) + "' and PriceTypeCode='" + EscapeSql(pricetypeid) + "' ");
            }
            // Both branches go through ExcueNoQuery, and its return value is passed back
            // unchanged.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        /// <summary>
        /// 快捷设置产品权限
        /// </summary>
        /// <returns></returns>
        public override DataTable GetFastSetCommoditiesRights(string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Four constant rows joined by UNION, each with PCode equal to PZT; UNION drops
            // duplicates and does not fix the row order.
            strSql.Append(" Select '鼓粉岩砂砾土' as PCode,'鼓粉岩砂砾土' as PZT union select '砾石土' as PCode,'砾石土' as PZT union select '盆地砾卵石' as PCode,'盆地砾卵石' as PZT " + "union select '低速带' as PCode,'低速带' as PZT");
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// 企财宝价格权限列表
        /// </summary>
        /// <returns></returns>
        public override DataTable GetRALMEVELCommoditiesRightsList(string sqlWhere, string order, string ParId, string UserId, string DBName)
        {
            string sql = "";
            string S_sql = "";
            string fields = "";
            string table = "";
            string Alias = "";
            string Order = "";
            // A null ParId also passes this test, so null is treated like a real parent id and not
            // like the empty case below.
            if (ParId != "")
            {
                S_sql = "and ParId='" + EscapeSql(ParId) + "' ";
            }
            // An empty ParId matches only rows whose ParId is the empty string, so the list is
            // limited to top-level entries.
            if (ParId == "")
            {
                S_sql = "and ParId='' ";
            }
            fields = "PCode,PZT";
            table = @"B_Commodity_Price";
            Alias = @"a";
            Order = @" Order by sort";
            // Rows[0] is read without a check, so a UserId with no Sys_User row makes this line
            // throw before any list query runs.
            if (SQLDBManger.getDbHelper(DBName).Query("select Sys_name from Sys_User where Id='" + EscapeSql(UserId) + "' ").Tables[0].Rows[0]["Sys_name"].ToString().Equals("admin"))
            {
                // Admin sees two kinds of commodity: those with no Rights_Commodity_Price row at
                // all, and those with a live row (DelStatus=0) for this user or for UserId -1. The
                // ParId filter sits only inside the second branch, so commodities with no rights
                // row appear whatever ParId is. TOP 100 PERCENT lets SQL Server accept ORDER BY
                // inside the derived table, and the outer ORDER BY sets the final order.
                sql = string.Format("select t.PCode,t.PZT from (select top 100 percent PCode,PZT,sort from " + table + " where 1=1" + Order + ") t where not exists (select " + fields + " from Rights_Commodity_Price where PCode=t.PCode) or exists (select " + fields + " from B_Commodity_Price " + Alias + " where a.PCode=t.PCode and exists (select " + fields + " from Rights_Commodity_Price r where r.PCode=a.PCode and r.DelStatus=0 and (r.UserId=-1 or r.UserId='" + EscapeSql(UserId) + "')) " + S_sql + ")" + Order);
            }
            else
            {
                string sql_Edition = "select EditionName from Sys_User where id='" + EscapeSql(UserId) + "'";
                // sqltoname reads the user's EditionName; the three branches below depend on its
                // exact text.
                string Sort = SQLDBManger.getDbHelper(DBName).sqltoname(sql_Edition, 0);
                if (Sort == "试用版")
                {
                    // This edition skips the rights table and allows only four fixed PZT values.
                    sql = string.Format("select t.PCode,t.PZT from (select top 100 percent " + fields + ",sort from " + table + " where 1=1" + Order + ") t where exists (select " + fields + " from B_Commodity_Price " + Alias + " where a.PCode=t.PCode and a.PZT in ('鼓粉岩砂砾土','砾石土','低速带','盆地砾卵石') " + S_sql + ")" + Order);
                }
                else if (Sort == "测试账号")
                {
                    // This edition also skips the rights table, but its fixed list is matched on
                    // PCode, not PZT.
                    sql = string.Format("select t.PCode,t.PZT from (select top 100 percent " + fields + ",sort from " + table + " where 1=1" + Order + ") t where exists (select " + fields + " from B_Commodity_Price " + Alias + " where a.PCode=t.PCode and a.PCode in ('洛阳组合材料','白云岩制品','废铝板','示例品牌白云石粉') " + S_sql + ")" + Order);
                }
                else
                {
                    // Any other edition sees only commodities that have a live rights row for this
                    // user or for UserId -1, with the same ParId filter.
                    sql = string.Format("select t.PCode,t.PZT from (select top 100 percent " + fields + ",sort from " + table + " where 1=1" + Order + ") t where exists (select " + fields + " from B_Commodity_Price " + Alias + " where a.PCode=t.PCode and exists (select " + fields + " from Rights_Commodity_Price r where r.PCode=a.PCode and r.DelStatus=0 and (r.UserId=-1 or r.UserId='" + EscapeSql(UserId) + "')) " + S_sql + ")" + Order);
                }
            }
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// 产品管理产品分组
        /// </summary>
        /// <returns></returns>
        public override DataTable GetCommoditiesByGroup(string PtypeCode, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // DISTINCT keeps a price type to one row however many B_Space_Commodity rows point at
            // it; the inner join returns nothing for a type with no linked commodities.
            strSql.Append(string.Format(@"SELECT distinct a.Code,a.Name FROM B_PriceType a INNER JOIN B_Space_Commodity b on a.Code = b.PTypeCode where a.Code='{0}'", EscapeSql(PtypeCode)));
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// 企财宝保存产品权限
        /// </summary>
        /// <returns></returns>
        public override int UpdateRALMEVELCommoditiesRights(string EditionName, string PCode, string PZT, string UserId, string DBName)
        {
            // The shared procedure receives "Commodity" here and "Company" in the company save
            // method.
            string rightsType = "Commodity";
            SqlParameter[] paramet = new SqlParameter[]{
                new SqlParameter("paramType",rightsType),
                new SqlParameter("paramUserId",UserId),
                new SqlParameter("paramPCode",PCode),
                new SqlParameter("paramPZT",PZT),
                new SqlParameter("paramEditionName",EditionName)};
            // The procedure's true or false result is turned into 1 or 0.
            if (SQLDBManger.getDbHelper(DBName).IsRunProcedure("procUpdateRALMEVELCommoditiesRights", paramet))
                return 1;
            else
                return 0;
        }
        
        /// <summary>
        /// 外贸版公司权限列表
        /// </summary>
        /// <returns></returns>
        public override DataTable GetWTCompaniesRights(string sqlWhere, string order, string ParId, string UserId, string DBName)
        {
            string sql = "";
            string S_sql = "";
            string fields = "";
            string table = "";
            string Alias = "";
            string Order = "";
            if (ParId != "")
            {
                S_sql = "and ParId='" + EscapeSql(ParId) + "' ";
            }
            if (ParId == "")
            {
                S_sql = "and ParId='' ";
            }
            fields = "BCode,BZT";
            table = @"B_Company";
            Alias = @"a";
            Order = @" Order by sort";
            if (SQLDBManger.getDbHelper(DBName).Query("select Sys_name from Sys_User where Id='" + EscapeSql(UserId) + "' ").Tables[0].Rows[0]["Sys_name"].ToString().Equals("admin"))
            {
                // Unlike the commodity admin query, both the no-rights-row test and the
                // live-rights test sit inside the subquery that carries the ParId filter, so ParId
                // limits every company returned.
                sql = string.Format("select t.BCode,t.BZT from (select top 100 percent " + fields + ",sort from " + table + " where 1=1" + Order + ") t where exists (select " + fields + " from B_Company " + Alias + " where a.BCode=t.BCode and (not exists (select BCode from Rights_Company where BCode=a.BCode) or exists (select " + fields + " from Rights_Company r where r.BCode=a.BCode and r.DelStatus=0 and (r.UserId=-1 or r.UserId='" + EscapeSql(UserId) + "'))) " + S_sql + ")" + Order);
            }
            else
            {
                string sql_Edition = "select EditionName from Sys_User where id='" + EscapeSql(UserId) + "'";
                string Sort = SQLDBManger.getDbHelper(DBName).sqltoname(sql_Edition, 0);
                // Trial-edition users are limited to four fixed BZT names, with no rights-table
                // lookup.
                if (Sort == "试用版")
                {
                    sql = string.Format("select t.BCode,t.BZT from (select top 100 percent " + fields + ",sort from " + table + " where 1=1" + Order + ") t where exists (select " + fields + " from B_Company " + Alias + " where a.BCode=t.BCode and a.BZT in ('示例企业甲','示例企业乙','示例企业丙','示例企业丁') " + S_sql + ")" + Order);
                }
                else if (Sort == "测试账号")
                {
                    // Test accounts are limited to four fixed BCode values, with no rights-table
                    // lookup.
                    sql = string.Format("select t.BCode,t.BZT from (select top 100 percent " + fields + ",sort from " + table + " where 1=1" + Order + ") t where exists (select " + fields + " from B_Company " + Alias + " where a.BCode=t.BCode and a.BCode in ('示例企业戊','示例企业己','示例企业庚','示例企业辛') " + S_sql + ")" + Order);
                }
                else
                {
                    // Other editions need a live Rights_Company row for this user or for UserId
                    // -1.
                    sql = string.Format("select t.BCode,t.BZT from (select top 100 percent " + fields + ",sort from " + table + " where 1=1" + Order + ") t where exists (select " + fields + " from B_Company " + Alias + " where a.BCode=t.BCode and exists (select " + fields + " from Rights_Company r where r.BCode=a.BCode and r.DelStatus=0 and (r.UserId=-1 or r.UserId='" + EscapeSql(UserId) + "')) " + S_sql + ")" + Order);
                }
            }
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            
        }

        /// <summary>
        /// 外贸版更新公司权限
        /// </summary>
        /// <returns></returns>
        public override int UpdateRALMEVELCompaniesRights(string EditionName, string BCode, string BZT, string UserId, string DBName)
        {
            string rightsType = "Company";
            SqlParameter[] paramet = new SqlParameter[]{
                new SqlParameter("paramType",rightsType),
                new SqlParameter("paramUserId",UserId),
                new SqlParameter("paramPCode",BCode),
                new SqlParameter("paramPZT",BZT),
                new SqlParameter("paramEditionName",EditionName)};
            // This is the same procedure as the commodity save; BCode and BZT go in under the
            // paramPCode and paramPZT names, and only paramType marks the call as a company
            // update.
            if (SQLDBManger.getDbHelper(DBName).IsRunProcedure("procUpdateRALMEVELCommoditiesRights", paramet))
                return 1;
            else
                return 0;
        }
    }
}
