/*
 * Builds and runs a SQL query that lists the commodities a dealer may sell, optionally under one
 * parent category, and returns the first result table. Every SQL fragment is fetched from Sys_Lang
 * by numeric key and spliced together with the escaped parid and userid. The query shape depends
 * on the user: one key match selects a fixed layout, and otherwise a lookup against the DBName
 * database yields a type code that picks one of three layouts.
 */
using System;

namespace DBUtility.WEBEditionName
{
    /// <summary>
    /// 供销平台经销商V3.0 ERPWebEdition配置基类 int
    /// </summary>
    public partial class ERPV3DravoZo90 : BaseWEBEditionName
    {
        #region  供销平台经销商V3.0
        /// <summary>
        ///  获取供销平台经销平台 经销商设置可销售的商品
        /// </summary>
        /// <param name="sqlWhere"> 筛选条件</param>
        /// <param name="order">排序</param>
        /// <param name="parid">父目录</param>
        /// <param name="userid">客户ID</param>
        /// <returns>结果集</returns>
        public override System.Data.DataTable GetDealerCommoditiesSelector(string sqlWhere, string order, string parid, string userid, string DBName)
        {
            string sqlCondition = "", SaleCondition = "", invnames = "", invnamesale = "", invnamepack = "", invnames1 = "";
            string safeParid = EscapeSqlText(parid);
            string safeUserid = EscapeSqlText(userid);
            // For "#" this block runs and the next one overwrites it, so only a non-empty value
            // other than "#" keeps the parent filter; null also lands here, because it is not
            // equal to "".
            if ("" != (parid) || "#" == parid)
            {
                SaleCondition = string.Format((Sys_Lang.GetLangText(38897)), safeParid, Sys_Lang.GetLangText(75));
            }

            if ("" == (parid) || "#" == parid)
            {
                SaleCondition = (Sys_Lang.GetLangText(38926));
            }
            // These four fragments are shared by every branch below, and some of them appear more
            // than once in a single query.
            invnames = (Sys_Lang.GetLangText(38963));
            invnames1 = (Sys_Lang.GetLangText(38984));
            invnamesale = (Sys_Lang.GetLangText(39003));
            invnamepack = (Sys_Lang.GetLangText(39022));
            if ((Sys_Lang.GetLangText(39039)).Equals(userid) == true)
            {
                // The concatenated text is passed to string.Format with no arguments, so any
                // single brace in a fragment or in the escaped user id makes it throw a
                // FormatException.
                sqlCondition = string.Format(string.Concat(new string[] {
                    Sys_Lang.GetLangText(317834), invnames1,
                    Sys_Lang.GetLangText(39101), invnamepack,
                    Sys_Lang.GetLangText(39120), invnames,
                    Sys_Lang.GetLangText(39143), invnames,
                    Sys_Lang.GetLangText(39158), invnamesale,
                    Sys_Lang.GetLangText(317883), invnames,
                    Sys_Lang.GetLangText(39329), safeUserid,
                    Sys_Lang.GetLangText(39364), SaleCondition,
                    Sys_Lang.GetLangText(39411), invnamepack }), new object[0]);
            }
            else
            {
                System.Text.StringBuilder Condition = new System.Text.StringBuilder();
                // The escaped user id goes into a lookup query whose scalar result chooses the
                // query layout below.
                Condition.Append(string.Concat((Sys_Lang.GetLangText(318047)), safeUserid, (Sys_Lang.GetLangText(39533))));
                string CheckType = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).sqltoname(Condition.ToString(), 0);
                // Types "2" and "1" build queries that do not contain the user id, so those users
                // get the same rows apart from the category filter.
                if (("2").Equals(CheckType))
                {
                    sqlCondition = string.Format(string.Concat(new string[] {
                        Sys_Lang.GetLangText(39576), invnames,
                        Sys_Lang.GetLangText(39158), invnames1,
                        Sys_Lang.GetLangText(39101), invnamepack,
                        Sys_Lang.GetLangText(39120), invnames,
                        Sys_Lang.GetLangText(39143), invnamesale,
                        Sys_Lang.GetLangText(39627), SaleCondition,
                        Sys_Lang.GetLangText(39411), invnamepack }), new object[0]);
                }
                else if (("1").Equals(CheckType))
                {
                    sqlCondition = string.Format(string.Concat(new string[] {
                        Sys_Lang.GetLangText(39734), invnames,
                        Sys_Lang.GetLangText(39158), invnames1,
                        Sys_Lang.GetLangText(39101), invnamepack,
                        Sys_Lang.GetLangText(39120), invnames,
                        Sys_Lang.GetLangText(39143), invnamesale,
                        Sys_Lang.GetLangText(39787), SaleCondition,
                        Sys_Lang.GetLangText(39411), invnamepack }), new object[0]);
                }
                else
                {
                    sqlCondition = string.Format(string.Concat(new string[] {
                        Sys_Lang.GetLangText(39734), invnames,
                        Sys_Lang.GetLangText(39158), invnames1,
                        Sys_Lang.GetLangText(39101), invnamepack,
                        Sys_Lang.GetLangText(39120), invnames,
                        Sys_Lang.GetLangText(39143), invnamesale,
                        Sys_Lang.GetLangText(318162), invnames,
                        Sys_Lang.GetLangText(39329), safeUserid,
                        Sys_Lang.GetLangText(39364), SaleCondition,
                        Sys_Lang.GetLangText(39411), invnamepack }), new object[0]);
                }
            }
            // Only the first table of the returned DataSet is used, taken from the same DBName
            // helper that ran the type lookup.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sqlCondition).Tables[0];
        }

        #endregion
    }
}
