/*
 * Reads and saves an operator's rights over commodity categories (FZ_Dm_SpQxLB) and company
 * departments (FZ_Store_BLDept) in the database named by DBName, opening a helper through
 * SQLDBManger.getDbHelper in each call. The two list methods build the same kind of query: the
 * category or department table is right-joined to its rights link table and flagged Assigned '1'.
 * For any UserId other than "1", that set is unioned with a set flagged '0', taken from the
 * positions of the operator's OU_Id, and the LogAuth config value chooses which positions count.
 * The save methods write no SQL; they pass a procedure name as @Return to POEX_ExecEXTEND_pf_Param
 * and turn its boolean outcome into 1 or 0. The class keeps no fields of its own here, so calls
 * need no set order.
 */
using System;
using System.Linq;
using System.Text;
using DBUtility.DBManager;
using System.Data;
using System.Data.SqlClient;

namespace DBUtility.WEBEditionName
{
    public partial class WebEditionDataAccess : BaseWEBEditionName
    {
        #region 商品版本权限设置

        /// <summary>
        /// 取得闪存商品权限
        /// </summary>
        /// <returns></returns>
        public override System.Data.DataTable GetFastSetCommoditiesRights(string DBName)
        {
            // Returns each category whose name is non-empty and whose code is not 'FFFF', sorted
            // by code and then by name; only the first table of the returned DataSet is read.
            System.Text.StringBuilder strSQL = new System.Text.StringBuilder();
            strSQL.Append("Select * from FZ_Dm_SpQxLB Where ");
            // SQL Server's Len ignores trailing spaces, so a name of only blanks fails this test,
            // and so does a NULL name.
            strSQL.Append("	 Len(SpQxLB_Name)>0    and SPQxLB_Bm<>'FFFF' ");
            strSQL.Append(" Order by SPQxLB_Bm ASC , SpQxLB_Name ASC");
            return SQLDBManger.getDbHelper(DBName).Query(strSQL.ToString()).Tables[0];
        }


        /// <summary>
        /// 取得当前操作员的商品版本权限
        /// </summary>
        /// <param name="sqlWhere"></param>
        /// <param name="order"></param> 
        /// <param name="ParId"></param>
        /// <returns></returns>
        public override System.Data.DataTable GetRALMEVELCommoditiesRightsList(string sqlWhere, string order, string ParId, string UserId, string DBName)
        {
            // Builds one SELECT string from the pieces below. Every returned row is a category
            // plus an Assigned column ('1' or '0') and a constant SPQxLB_ParId column.
            string strSQL = "";

            string sqlparId = "";//组合条件的判断是否选择指定组测试
            string sql_AllPid = "";//all parid
            string sql_from = "";

            //如果ParId<>"" 就选择指定组的结果集
            if (ParId != "")
            {
                // Single quotes in ParId are doubled so the value stays a string literal. sqlWhere
                // is appended directly after this clause, so it must begin with a connective such
                // as " and ...". A null ParId reaches this branch, because null != "", and Replace
                // then throws.
                sqlparId = " Where SPQxLB_Id = '" + ParId.Replace("'", "''") + "' ";
            }
            if (ParId == "")
            {
                // With no ParId, sqlWhere has to supply the whole condition. For example, sqlWhere
                // "SPQxLB_Bm like '01%'" gives " Where SPQxLB_Bm like '01%'". An empty sqlWhere
                // leaves a bare Where.
                sqlparId = " Where ";
            }
            // A constant 0 column aliased SPQxLB_ParId is placed in front of the table's own
            // columns in each SELECT branch.
            sql_AllPid = " ,0 as SPQxLB_ParId  ";
            // Rows whose SPQxLB_ParId is 1 come in twice, because UNION ALL adds the whole table
            // to them. Each branch selects only this derived table's columns with DISTINCT, which
            // folds those copies back into one.
            sql_from = "( select * from FZ_Dm_SpQxLB where  SPQxLB_ParId=1 union all select * from FZ_Dm_SpQxLB ) as wl_dm_spqxlb ";
            // UserId "1" takes the branch without any per-user join, so every category the right
            // join keeps comes back flagged '1'.
            if (UserId == "1")
            {
                strSQL = @" 
SELECT A.* FROM(
SELECT distinct '1' AS Assigned " + sql_AllPid + @",wl_dm_spqxlb.* FROM 
FZ_SYS_POS_DEPARTMENTS_SPQX 
right join " + sql_from + @"
 on wl_dm_spqxlb.SPQxLB_Id=FZ_SYS_POS_DEPARTMENTS_SPQX.SPQxLB_Id
" + sqlparId + sqlWhere + @"
)A
  order by A.SPQxLB_ParId," + StringMgr.ChkStrWhereNull(order, "SPQxLB_Order") + @"," + StringMgr.ChkStrWhereNull(order, "SPQxLB_Id");
            }
            else
            {
                // Looks up the OU_Id for the operator code; a null UserId is searched as an empty
                // string. The result is spliced into the queries below without quotes, so they
                // depend on it being numeric text.
                string StrGroupid = SQLDBManger.getDbHelper(DBName).sqltoname("SELECT FZ_SYS_ORG_USERS.OU_Id FROM FZ_SYS_ORG_USERS WHERE  FZ_SYS_ORG_USERS.OU_OpCode='" + (UserId ?? "").Replace("'", "''") + "'", 0);
                // LogAuth decides the position filter: "L2" keeps positions with OUType=0, "LY"
                // keeps OUType=3, and any other value applies no OUType filter.
                string strEventValue = SQLDBManger.getDbHelper(DBName).sqltoname("SELECT FZ_SYS_CONFIG.ConfigValue from FZ_SYS_CONFIG WHERE  FZ_SYS_CONFIG.ConfigVar='LogAuth'", 0);
                if (strEventValue == "L2")
                {
                    #region 

                    // The first half lists categories flagged '1'. The second half right-joins the
                    // operator's position rights to the same categories and flags them '0'. UNION
                    // removes only rows that are identical, so a category can appear once with
                    // each flag.
                    strSQL = @"
SELECT A.* FROM (
SELECT distinct '1' AS Assigned " + sql_AllPid + ",wl_dm_spqxlb.* FROM FZ_SYS_POS_DEPARTMENTS_SPQX right join " + sql_from + @" on wl_dm_spqxlb.SPQxLB_Id=FZ_SYS_POS_DEPARTMENTS_SPQX.SPQxLB_Id
" + sqlparId + sqlWhere + @"
UNION
SELECT distinct '0' AS Assigned " + sql_AllPid + @",wl_dm_spqxlb.* FROM (SELECT FZ_SYS_POS_DEPARTMENTS_SPQX.PO_Id,FZ_SYS_POS_DEPARTMENTS_SPQX.SPQxLB_Id FROM FZ_SYS_POS_DEPARTMENTS_SPQX WHERE  FZ_SYS_POS_DEPARTMENTS_SPQX.PO_Id IN 
(SELECT FZ_SYS_ORG_USERS.PO_Id FROM FZ_SYS_ORG_USERS	" + @"
LEFT JOIN FZ_SYS_POS_DEPARTMENTS ON FZ_SYS_POS_DEPARTMENTS.PO_Id=FZ_SYS_ORG_USERS.PO_Id
WHERE FZ_SYS_POS_DEPARTMENTS.OUType=0 AND FZ_SYS_ORG_USERS.OU_Id=" + StrGroupid + @") ) AS QXlist right join " + sql_from + @" on wl_dm_spqxlb.SPQxLB_Id=QXlist.SPQxLB_Id
" + sqlparId + sqlWhere + @"
  ) AS A order by A.SPQxLB_ParId," + StringMgr.ChkStrWhereNull(order, "SPQxLB_Order") + @"," + StringMgr.ChkStrWhereNull(order, "SPQxLB_Id");

                    #endregion
                }
                else if (strEventValue == "LY")
                {
                    #region 
                    // Same shape as the "L2" query; only the OUType test on the operator's
                    // positions changes, to 3.
                    strSQL = @"
SELECT A.* FROM (
SELECT distinct '1' AS Assigned " + sql_AllPid + ",wl_dm_spqxlb.* FROM FZ_SYS_POS_DEPARTMENTS_SPQX right join " + sql_from + @" on wl_dm_spqxlb.SPQxLB_Id=FZ_SYS_POS_DEPARTMENTS_SPQX.SPQxLB_Id
" + sqlparId + sqlWhere + @"
UNION
SELECT distinct '0' AS Assigned " + sql_AllPid + @",wl_dm_spqxlb.* FROM (SELECT FZ_SYS_POS_DEPARTMENTS_SPQX.PO_Id,FZ_SYS_POS_DEPARTMENTS_SPQX.SPQxLB_Id FROM FZ_SYS_POS_DEPARTMENTS_SPQX where  FZ_SYS_POS_DEPARTMENTS_SPQX.PO_Id IN 
(SELECT FZ_SYS_ORG_USERS.PO_Id FROM FZ_SYS_ORG_USERS " + @"
LEFT JOIN FZ_SYS_POS_DEPARTMENTS ON FZ_SYS_POS_DEPARTMENTS.PO_Id=FZ_SYS_ORG_USERS.PO_Id
WHERE FZ_SYS_POS_DEPARTMENTS.OUType=3 AND  FZ_SYS_ORG_USERS.OU_Id=" + StrGroupid + @") ) AS QXlist right join    " + sql_from + @"  on wl_dm_spqxlb.SPQxLB_Id=QXlist.SPQxLB_Id 
" + sqlparId + sqlWhere + @"
  ) AS A  order by A.SPQxLB_ParId," + StringMgr.ChkStrWhereNull(order, "SPQxLB_Order") + @"," + StringMgr.ChkStrWhereNull(order, "SPQxLB_Id");
                    #endregion
                }
                else
                {
                    #region
                    // Here the positions subquery has no OUType condition. The LEFT JOIN to
                    // FZ_SYS_POS_DEPARTMENTS therefore keeps the user's PO_Id even without a
                    // matching department row.
                    strSQL = @"
SELECT A.* FROM (
SELECT distinct '1' AS Assigned " + sql_AllPid + ",wl_dm_spqxlb.* FROM FZ_SYS_POS_DEPARTMENTS_SPQX right join " + sql_from + @" ON wl_dm_spqxlb.SPQxLB_Id=FZ_SYS_POS_DEPARTMENTS_SPQX.SPQxLB_Id
" + sqlparId + sqlWhere + @"
UNION
SELECT distinct '0' AS Assigned " + sql_AllPid + @",wl_dm_spqxlb.* FROM (SELECT FZ_SYS_POS_DEPARTMENTS_SPQX.PO_Id,FZ_SYS_POS_DEPARTMENTS_SPQX.SPQxLB_Id FROM FZ_SYS_POS_DEPARTMENTS_SPQX WHERE  FZ_SYS_POS_DEPARTMENTS_SPQX.PO_Id IN 
(SELECT FZ_SYS_ORG_USERS.PO_Id FROM FZ_SYS_ORG_USERS	" + @"
LEFT JOIN FZ_SYS_POS_DEPARTMENTS ON FZ_SYS_POS_DEPARTMENTS.PO_Id=FZ_SYS_ORG_USERS.PO_Id
WHERE FZ_SYS_ORG_USERS.OU_Id=" + StrGroupid + @") ) AS QXlist right join  
" + sql_from + @"
on wl_dm_spqxlb.SPQxLB_Id=QXlist.SPQxLB_Id
" + sqlparId + sqlWhere + @"
  ) AS A order by A.SPQxLB_ParId," + StringMgr.ChkStrWhereNull(order, "SPQxLB_Order") + @"," + StringMgr.ChkStrWhereNull(order, "SPQxLB_Id");

                    #endregion
                }

            }
            // Whichever branch built strSQL, the query runs against DBName, and its first result
            // table is returned.
            return SQLDBManger.getDbHelper(DBName).Query(strSQL).Tables[0];
        }


        /// <summary>
        /// 取得商品分类列表
        /// </summary>
        /// <param name="PtypeCode"></param>
        /// <returns></returns>
        public override System.Data.DataTable GetCommoditiesByGroup(string PtypeCode, string DBName)
        {
            // PtypeCode becomes the entire WHERE condition as written. The caller passes a full
            // predicate such as "SPQxLB_ParId=1"; an empty value leaves a bare Where.
            System.Text.StringBuilder strSQL = new System.Text.StringBuilder();
            strSQL.Append("Select * from FZ_Dm_SpQxLB Where " + PtypeCode + "");
            strSQL.Append(" Order by SPQxLB_Bm ASC , SpQxLB_Name ASC");
            return SQLDBManger.getDbHelper(DBName).Query(strSQL.ToString()).Tables[0];
        }


        /// <summary>
        /// 执行保存商品版本权限
        /// </summary>
        /// <param name="EditionName"></param>
        /// <param name="PCode"></param>
        /// <param name="PZT"></param>
        /// <returns></returns>
        public override int UpdateRALMEVELCommoditiesRights(string EditionName, string PCode, string PZT, string UserId, string DBName)
        {
            // strSQL holds a procedure name, not SQL. It is passed as the @Return parameter, and
            // the procedure actually executed is POEX_ExecEXTEND_pf_Param, which receives the
            // user, the code, the flag and the edition name.
            string strSQL = "PO_UptSpQxWT";
            SqlParameter[] paras ={
                                  new SqlParameter("@Return",strSQL),
                                  new SqlParameter("@UserId",UserId),
                                  new SqlParameter("@PCode",PCode),
                                  new SqlParameter("@PZT",PZT),
                                  new SqlParameter("@EditionName",EditionName)
                                  };
            // The helper's boolean result is the only feedback: true maps to 1 and false to 0. No
            // row count is returned.
            if (SQLDBManger.getDbHelper(DBName).IsRunProcedure("POEX_ExecEXTEND_pf_Param", paras))
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }
        #endregion


        #region 往来单位版本权限设置

        /// <summary>
        /// 取得当前操作员的往来单位版本权限
        /// </summary>
        /// <param name="sqlWhere"></param>
        /// <param name="order"></param>
        /// <param name="ParId"></param>
        /// <returns></returns>
        public override System.Data.DataTable GetWTCompaniesRights(string sqlWhere, string order, string ParId, string UserId, string DBName)
        {
            // Mirrors the commodity list for departments: FZ_Store_BLDept is joined to
            // FZ_SYS_POS_DEPARTMENTS_BLDEPT on Dept_Id, with the same Assigned flag and the same
            // LogAuth branches.
            string strSQL = "";

            string sqlparId = "";//组合条件的判断是否选择指定组测试
            string sql_AllPid = "";//all parid
            string sql_from = "";
            //如果ParId<>"" 就选择指定组的结果集
            if (ParId != "")
            {
                // As for commodities, quotes are doubled, sqlWhere must continue the clause, and a
                // null ParId makes Replace throw.
                sqlparId = " Where BLDept_Id = '" + ParId.Replace("'", "''") + "' ";
            }
            if (ParId == "")
            {
                sqlparId = " Where ";
            }
            sql_AllPid = " , 0  AS BLDept_ParId  ";
            // Departments whose BLDept_ParId is 1 appear twice in this derived table; the DISTINCT
            // in each SELECT branch merges them again.
            sql_from = "( select * from  FZ_Store_BLDept where BLDept_ParId=1 union all select * from  FZ_Store_BLDept ) as fz_store_bldept ";
            if (UserId == "1")
            {
                // UserId "1" again skips the per-user half, so each department the right join
                // keeps is flagged '1'.
                strSQL = @"
SELECT  A.* from (
SELECT DISTINCT '1' AS Assigned " + sql_AllPid + ",fz_store_bldept.* FROM FZ_SYS_POS_DEPARTMENTS_BLDEPT RIGHT JOIN " + sql_from + @"
ON fz_store_bldept.BLDept_Id=FZ_SYS_POS_DEPARTMENTS_BLDEPT.Dept_Id
" + sqlparId + sqlWhere + @"
   )A
order by A.BLDept_ParId," + StringMgr.ChkStrWhereNull(order, "BLDept_Order") + @"," + StringMgr.ChkStrWhereNull(order, "BLDept_Id");
            }
            else
            {
                // OU_Id is fetched by operator code and later inserted without quotes, exactly as
                // in the commodity method.
                string StrGroupid = SQLDBManger.getDbHelper(DBName).sqltoname("SELECT FZ_SYS_ORG_USERS.OU_Id FROM FZ_SYS_ORG_USERS WHERE  FZ_SYS_ORG_USERS.OU_OpCode='" + (UserId ?? "").Replace("'", "''") + "'",0);
                string strEventValue = SQLDBManger.getDbHelper(DBName).sqltoname("SELECT FZ_SYS_CONFIG.ConfigValue from FZ_SYS_CONFIG WHERE  FZ_SYS_CONFIG.ConfigVar='LogAuth'", 0); 
                if (strEventValue == "L2")
                {
                    #region 

                    // The positions subquery JoinPO is left-joined to the link table. A position
                    // with no department rights therefore still yields a row, with a null Dept_Id
                    // that matches no department in the right join.
                    strSQL = @"
SELECT  A.* from (
SELECT DISTINCT '1' AS Assigned " + sql_AllPid + ",fz_store_bldept.* FROM FZ_SYS_POS_DEPARTMENTS_BLDEPT RIGHT JOIN " + sql_from + @"
ON fz_store_bldept.BLDept_Id=FZ_SYS_POS_DEPARTMENTS_BLDEPT.Dept_Id
" + sqlparId + sqlWhere + @"
Union
SELECT  DISTINCT '0' AS Assigned " + sql_AllPid + @",fz_store_bldept.* FROM (SELECT FZ_SYS_POS_DEPARTMENTS_BLDEPT.PO_Id,FZ_SYS_POS_DEPARTMENTS_BLDEPT.Dept_Id from (SELECT FZ_SYS_ORG_USERS.PO_Id FROM FZ_SYS_ORG_USERS
LEFT JOIN FZ_SYS_POS_DEPARTMENTS ON FZ_SYS_POS_DEPARTMENTS.PO_Id=FZ_SYS_ORG_USERS.PO_Id
WHERE FZ_SYS_POS_DEPARTMENTS.OUType=0 AND FZ_SYS_ORG_USERS.OU_Id=" + StrGroupid + @" ) as JoinPO left join FZ_SYS_POS_DEPARTMENTS_BLDEPT on JoinPO.PO_Id=FZ_SYS_POS_DEPARTMENTS_BLDEPT.PO_Id 
) AS QXlist right join  " + sql_from + @"    on  fz_store_bldept.BLDept_Id=QXlist.Dept_Id
" + sqlparId + sqlWhere + @"
) AS A order by A.BLDept_ParId," + StringMgr.ChkStrWhereNull(order, "BLDept_Order") + @"," + StringMgr.ChkStrWhereNull(order, "BLDept_Id");

                    #endregion
                }
                else if (strEventValue == "LY")
                {
                    #region 
                    // Identical to the "L2" query except that positions are limited to OUType=3.
                    strSQL = @"
SELECT  A.* from (
SELECT DISTINCT '1' AS Assigned " + sql_AllPid + ",fz_store_bldept.* FROM FZ_SYS_POS_DEPARTMENTS_BLDEPT RIGHT JOIN " + sql_from + @"
ON fz_store_bldept.BLDept_Id=FZ_SYS_POS_DEPARTMENTS_BLDEPT.Dept_Id
" + sqlparId + sqlWhere + @"
Union
SELECT  DISTINCT '0' AS Assigned " + sql_AllPid + @",fz_store_bldept.* FROM (SELECT FZ_SYS_POS_DEPARTMENTS_BLDEPT.PO_Id,FZ_SYS_POS_DEPARTMENTS_BLDEPT.Dept_Id FROM (SELECT FZ_SYS_ORG_USERS.PO_Id FROM FZ_SYS_ORG_USERS
LEFT JOIN FZ_SYS_POS_DEPARTMENTS ON FZ_SYS_POS_DEPARTMENTS.PO_Id=FZ_SYS_ORG_USERS.PO_Id
WHERE FZ_SYS_POS_DEPARTMENTS.OUType=3 AND FZ_SYS_ORG_USERS.OU_Id=" + StrGroupid + @")as JoinPO left join FZ_SYS_POS_DEPARTMENTS_BLDEPT on JoinPO.PO_Id=FZ_SYS_POS_DEPARTMENTS_BLDEPT.PO_Id ) 
AS QXlist RIGHT JOIN " + sql_from + @" ON fz_store_bldept.BLDept_Id=QXlist.Dept_Id
" + sqlparId + sqlWhere + @"  
  ) AS A order by A.BLDept_ParId," + StringMgr.ChkStrWhereNull(order, "BLDept_Order") + @"," + StringMgr.ChkStrWhereNull(order, "BLDept_Id");

                    #endregion
                }
                else
                {
                    #region 
                    // This branch compares PO_Id with '=' against a scalar subquery rather than
                    // IN. If OU_Id matches more than one user row, SQL Server raises an error
                    // because the subquery returns several values.
                    strSQL = @"
SELECT  A.* from (
SELECT DISTINCT '1' AS Assigned " + sql_AllPid + ",fz_store_bldept.* FROM FZ_SYS_POS_DEPARTMENTS_BLDEPT RIGHT JOIN " + sql_from + @"
ON fz_store_bldept.BLDept_Id=FZ_SYS_POS_DEPARTMENTS_BLDEPT.Dept_Id
" + sqlparId + sqlWhere + @"
Union
SELECT  DISTINCT '0' AS Assigned " + sql_AllPid + @",fz_store_bldept.* FROM (SELECT FZ_SYS_POS_DEPARTMENTS_BLDEPT.PO_Id,FZ_SYS_POS_DEPARTMENTS_BLDEPT.Dept_Id FROM FZ_SYS_POS_DEPARTMENTS_BLDEPT WHERE FZ_SYS_POS_DEPARTMENTS_BLDEPT.PO_Id  
=(SELECT FZ_SYS_ORG_USERS.PO_Id FROM FZ_SYS_ORG_USERS WHERE FZ_SYS_ORG_USERS.OU_Id=" + StrGroupid + @") ) AS QXlist RIGHT JOIN " + sql_from + @" ON fz_store_bldept.BLDept_Id=QXlist.Dept_Id
" + sqlparId + sqlWhere + @"  
  ) AS A order by A.BLDept_ParId," + StringMgr.ChkStrWhereNull(order, "BLDept_Order") + @"," + StringMgr.ChkStrWhereNull(order, "BLDept_Id");

                    #endregion
                }
                
            }
            // Runs the query built by whichever branch was taken and returns its first result
            // table.
            return SQLDBManger.getDbHelper(DBName).Query(strSQL).Tables[0];
        }



        /// <summary>
        /// 执行往来单位版本权限保存
        /// </summary>
        /// <returns></returns>
        public override int UpdateRALMEVELCompaniesRights(string EditionName, string BCode, string BZT, string UserId, string DBName)
        {
            // Uses the same generic procedure as the commodity save. BCode and BZT are sent under
            // the parameter names @PCode and @PZT, and a different procedure name goes in @Return.
            string strSQL = "PO_UptBlDeptQxWT";
            SqlParameter[] paras ={
                                  new SqlParameter("@Return",strSQL),
                                  new SqlParameter("@UserId",UserId),
                                  new SqlParameter("@PCode",BCode),
                                  new SqlParameter("@PZT",BZT),
                                  new SqlParameter("@EditionName",EditionName)
                                  };
            // As with the commodity save, success is reported only as 1 for true and 0 for false.
            if (SQLDBManger.getDbHelper(DBName).IsRunProcedure("POEX_ExecEXTEND_pf_Param", paras))
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }

        #endregion


    }
}
