/*
 * Sends rights updates to stored procedures and builds rights queries from text fragments. Each
 * update method passes the user id, a code, a state value and an edition name to a fixed
 * procedure, and returns 1 or 0 depending on whether the run reports success. Each query method
 * builds an isPar/last_id column expression from its id argument and picks a set of StringTable
 * fragments. The choice depends first on whether UserId is "1", then on the Employee value read
 * from tb_BaseData for that user, then on whether the id is "1". It splices in the ids and column
 * text and returns the first table of the result. Every call gets its database helper from DBName.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using DBUtility;
using DBUtility.DBManager;
using Support;


namespace DBUtility.WEBEditionName
{
    /// <summary>
    /// Drabevo:客户定制
    /// </summary>
    public partial class LanriRix : BaseWEBEditionName
    {
        /// <summary>
        ///  Drabevo:公司-修改（按钮-权限设置）
        /// </summary>
        public override int UpdateRALMEVELCompaniesRights(string EditionName, string BCode, string BZT, string UserId, string DBName)
        {
            // The same bracketed text serves as the procedure to run and as the @name parameter,
            // so the two must be renamed together.
            string name = "[Drabevo_UpdateCompaniesRights]";
            IDataParameter[] parameters = {
                    new SqlParameter("@name",name),
                    new SqlParameter("@userid",UserId),
                    new SqlParameter("@bcode",BCode),
                    new SqlParameter("@bzt",BZT),    
                    new SqlParameter("@editionname",EditionName)              
                                         };
            // Only the boolean from IsRunProcedure reaches the caller, as 1 for true and 0
            // otherwise; nothing else about the run is passed back.
            if (SQLDBManger.getDbHelper(DBName).IsRunProcedure("[Drabevo_UpdateCompaniesRights]", parameters)) return 1; return 0;
        }
        /// <summary>
        /// Builds the query by concatenating fragments in a fixed order: the fragment, then
        /// str_data, fragment, str_right, fragment, key, fragment, key, fragment, str_login, and a
        /// branch-specific tail. The CL column names and the write_time ordering are spliced into
        /// the same slots in every branch.
        /// </summary>
        public override DataTable GetRALMEVELWarehousesRights(string sqlWhere, string order, string ParId, string UserId, string DBName)
        {
            string sql = "";
            string select_column = "";
            string key = "";
            string str_data = "";
            string str_login = "";
            string str_right = "";
            // Quotes are doubled because these ids go inside single-quoted SQL literals; for
            // example, a ParId of A'1 becomes A''1, which gives case when ba.bid='A''1' then '0'
            // else ''end as isPar.
            string safeUserId = UserId == null ? null : UserId.Replace("'", "''");
            string safeParId = ParId == null ? null : ParId.Replace("'", "''");
            // A null ParId passes this test, and string.Format writes the null safeParId as empty
            // text, so the literal becomes ba.bid=''. An empty ParId takes the next branch
            // instead.
            if (ParId != "")
            {
                select_column = string.Format("case when ba.bid='{0}' then '0' else ''end as isPar,", safeParId);
            }
            if (ParId == "")
            {
                select_column = "'' as isPar,";
            }
            key = " write_time desc";
            str_data = "   CL.Id";
            str_login = " CL.BigTypeId";
            str_right = " CL.Id";
            // A UserId of exactly "1" skips the tb_BaseData lookup. It gets the one query whose
            // tail carries both safeUserId and select_column.
            if (UserId == "1")
            {
                string[] sqlArray = { StringTable.GetString2(899727), str_data, StringTable.GetString2(41501), str_right,
                    StringTable.GetString2(39120), key, StringTable.GetString2(41482), key,
                    StringTable.GetString2(39143), str_login, StringTable.GetString2(41520), key,
                    StringTable.GetString2(41672), safeUserId, StringTable.GetString2(41709), select_column,
                    StringTable.GetString2(899776) };
                sql = string.Concat(sqlArray);
            }
            else
            {
                // This single lookup decides the branch for every other user, because the value it
                // returns is compared with the two literal role strings below.
                string str_ry_sql = string.Format("select Employee  from  tb_BaseData where Id='{0}'", safeUserId);
                string str_ry = SQLDBManger.getDbHelper(DBName).sqltoname(str_ry_sql, 0);
                if (str_ry == "管理员")
                {
                    // When ParId is "1", the tail has no select_column, so the isPar expression
                    // built above does not appear in this query.
                    if (ParId == "1")
                    {
                        string[] sqlArray = { StringTable.GetString2(899811), str_data, StringTable.GetString2(41501), str_right,
                            StringTable.GetString2(39120), key, StringTable.GetString2(41482), key,
                            StringTable.GetString2(39143), str_login, StringTable.GetString2(899864) };
                        sql = string.Concat(sqlArray);
                    }
                    else
                    {
                        // The "管理员" and "销售员" branches for other ParId values build the same array
                        // except for one middle fragment.
                        string[] sqlArray = { StringTable.GetString2(900040), str_data, StringTable.GetString2(41501), str_right,
                            StringTable.GetString2(39120), key, StringTable.GetString2(41482), key,
                            StringTable.GetString2(39143), str_login, StringTable.GetString2(41904), select_column,
                            StringTable.GetString2(900091) };
                        sql = string.Concat(sqlArray);
                    }
                }
                else
                {
                    if (str_ry == "销售员")
                    {
                        if (ParId == "1")
                        {
                            string[] sqlArray = { StringTable.GetString2(900128), str_data, StringTable.GetString2(41501), str_right,
                                StringTable.GetString2(39120), key, StringTable.GetString2(41482), key,
                                StringTable.GetString2(39143), str_login, StringTable.GetString2(900177) };
                            sql = string.Concat(sqlArray);
                        }
                        else
                        {
                            string[] sqlArray = { StringTable.GetString2(900040), str_data, StringTable.GetString2(41501), str_right,
                                StringTable.GetString2(39120), key, StringTable.GetString2(41482), key,
                                StringTable.GetString2(39143), str_login, StringTable.GetString2(42058), select_column,
                                StringTable.GetString2(900091) };
                            sql = string.Concat(sqlArray);
                        }
                    }
                    else
                    {
                        // Any Employee value other than the two literals lands here, whatever
                        // ParId is. This tail repeats key and includes safeUserId and
                        // select_column.
                        string[] sqlArray = { StringTable.GetString2(899811), str_data, StringTable.GetString2(41501), str_right,
                            StringTable.GetString2(39120), key, StringTable.GetString2(41482), key,
                            StringTable.GetString2(39143), str_login, StringTable.GetString2(42212), key,
                            StringTable.GetString2(41672), safeUserId, StringTable.GetString2(41709), select_column,
                            StringTable.GetString2(900091) };
                        sql = string.Concat(sqlArray);
                    }
                }
            }
            // Only the first table of the query result is returned; any other tables are dropped.
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }
        public override int UpdateRALMEVELWarehousesRights(string EditionName, string SCode, string SZT, string UserId, string DBName)
        {
            string name = "[Drabevo_UpdateRALMEVELWarehousesRights]";
            IDataParameter[] parameters = {
                    new SqlParameter("@name",name),
                    new SqlParameter("@userid",UserId),
                    new SqlParameter("@bcode",SCode),
                    new SqlParameter("@bzt",SZT),    
                    new SqlParameter("@editionname",EditionName)              
                                         };
            if (SQLDBManger.getDbHelper(DBName).IsRunProcedure("[Drabevo_UpdateRALMEVELWarehousesRights]", parameters)) return 1; return 0;
        }
        /// <summary>
        /// Uses the same user and role branching as the warehouse query, but with ba column names
        /// and different fragments. Here typeId and type decide the isPar and last_id columns.
        /// </summary>
        public override DataTable GetRALMEVELBankRights(string typeId, string UserId, string aparidd, string type, string DBName)
        {
            string sql = "";
            string select_column = "";
            string key = "";
            string str_data = "";
            string str_login = "";
            string str_right = "";
            string safeUserId = UserId == null ? null : UserId.Replace("'", "''");
            string safeTypeId = typeId == null ? null : typeId.Replace("'", "''");
            if (typeId != "")
            {
                select_column = string.Format("case when ba.bid='{0}' then '0' else ''end as isPar,", safeTypeId);
            }
            if (typeId == "")
            {
                select_column = "'' as isPar,";
            }
            // Whatever the earlier assignments set is replaced here. For an empty or "1" typeId,
            // the result is '1' as isPar,'' as last_id,.
            if (typeId == "" || typeId == "1")
            {
                select_column = "'1' as isPar,";
                select_column = select_column + "'' as last_id,";
            }
            else if (typeId.Length <= 5)
            {
                // Ids of up to five characters use type to choose. A type of "1" marks every row
                // as a parent.
                if (type == "1")
                {
                    select_column = "'1' as isPar,";
                    select_column = select_column + "'' as last_id,";
                }
                else
                {
                    // For example, typeId 12345 with type 2 gives case when ba.bid='12345' then
                    // '0' else ''end as last_id,'' as isPar,, so only the matching row gets
                    // last_id '0'.
                    select_column = string.Format("case when ba.bid='{0}' then '0' else ''end as last_id,", safeTypeId);
                    select_column = select_column + "'' as isPar,";
                }
            }
            else
            {
                // Ids longer than five characters wrap safeTypeId in two StringTable fragments
                // instead of the inline case expressions.
                select_column = string.Concat(StringTable.GetString2(900730), safeTypeId, StringTable.GetString2(397051));
            }
            key = "  ba.write_time desc";
            str_data = "   ba.Id";
            str_login = " ba.LoginName";
            str_right = " ba.Id";
            // As in the warehouse query, UserId "1" skips the role lookup. Here str_login follows
            // the fourth fragment instead of the second key.
            if (UserId == "1")
            {
                string[] sqlArray = { StringTable.GetString2(901165), str_data, StringTable.GetString2(45200), str_right,
                    StringTable.GetString2(45219), key, StringTable.GetString2(45181), str_login,
                    StringTable.GetString2(901196), key, StringTable.GetString2(45796), safeUserId,
                    StringTable.GetString2(45414), select_column };
                sql = string.Concat(sqlArray);
            }
            else
            {
                string str_ry_sql = string.Format("select Employee  from  tb_BaseData where Id='{0}'", safeUserId);
                string str_ry = SQLDBManger.getDbHelper(DBName).sqltoname(str_ry_sql, 0);
                if (str_ry == "管理员")
                {
                    // When typeId is "1", select_column is left out. When typeId is empty, it
                    // still goes into the else branch, with '1' as isPar.
                    if (typeId == "1")
                    {
                        string[] sqlArray = { StringTable.GetString2(901352), str_data, StringTable.GetString2(45200), str_right,
                            StringTable.GetString2(45219), key, StringTable.GetString2(45181), str_login,
                            StringTable.GetString2(901379) };
                        sql = string.Concat(sqlArray);
                    }
                    else
                    {
                        string[] sqlArray = { StringTable.GetString2(901577), str_data, StringTable.GetString2(45200), str_right,
                            StringTable.GetString2(45219), key, StringTable.GetString2(45181), str_login,
                            StringTable.GetString2(901606), select_column };
                        sql = string.Concat(sqlArray);
                    }
                }
                else
                {
                    if (str_ry == "销售员")
                    {
                        if (typeId == "1")
                        {
                            string[] sqlArray = { StringTable.GetString2(901352), str_data, StringTable.GetString2(45200), str_right,
                                StringTable.GetString2(45219), key, StringTable.GetString2(45181), str_login,
                                StringTable.GetString2(901715) };
                            sql = string.Concat(sqlArray);
                        }
                        else
                        {
                            string[] sqlArray = { StringTable.GetString2(901577), str_data, StringTable.GetString2(45200), str_right,
                                StringTable.GetString2(45219), key, StringTable.GetString2(45181), str_login,
                                StringTable.GetString2(901911), select_column };
                            sql = string.Concat(sqlArray);
                        }
                    }
                    else
                    {
                        // The fallback for other Employee values is the only branch here that adds
                        // a closing fragment after select_column.
                        string[] sqlArray = { StringTable.GetString2(901352), str_data, StringTable.GetString2(45200), str_right,
                            StringTable.GetString2(45219), key, StringTable.GetString2(45181), str_login,
                            StringTable.GetString2(902016), key, StringTable.GetString2(41672), safeUserId,
                            StringTable.GetString2(902176), select_column, StringTable.GetString2(45463) };
                        sql = string.Concat(sqlArray);
                    }
                }
            }
            // As in the warehouse query, only the first table of the result is returned.
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }
    }
}
