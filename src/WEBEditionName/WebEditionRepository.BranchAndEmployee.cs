/*
 * Builds SQL text over the hp table and runs it through the helper that SQLDBManger.getDbHelper
 * returns for the named database, returning counts as ints and row queries as the first DataTable
 * of the result. GetBranchCountBack gives the total that goes with the window GetBranchBack
 * returns for the same parent, while the other list methods return unpaged rows filtered by name
 * or code. Text values are put inside quotes after each single quote is doubled. No state is kept
 * between calls.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.SQLite;
using DBUtility;
using DBUtility.DBManager;
namespace DBUtility.WEBEditionName
{
    public partial class WebEditionRepository : BaseWEBEditionName
    {
        /// <summary>
        /// 获取分店总数
        /// </summary>
        /// <param name="selType">选择方式</param>
        /// <param name="nameORcode">名称或号码</param>
        /// <param name="parid">父级节点编号</param>
        /// <param name="DBName">数据库名称</param>
        public override int GetBranchCount(string selType, string nameORcode, string parid, string DBName)
        {
            string sqlSelect = "";
            string sqlWhere = "";
            // A null or empty parid drops the parent filter entirely, so the count covers every hp
            // row whatever its hpflag.
            if (string.IsNullOrEmpty(parid))
            {
                sqlWhere = "1=1";
            }
            else
            {
                sqlWhere = string.Format("a.hpgrp='{0}' and a.hpflag=0", parid.Replace("'", "''"));
            }
            if (!string.IsNullOrEmpty(nameORcode))
            {
                // Any selType other than "strName" or "strCode" adds no text filter; both
                // recognised modes match the value as a substring through LIKE with % on each
                // side.
                if (selType == "strName")
                {
                    sqlWhere += string.Format(" and a.hpname like '%{0}%'", nameORcode.Replace("'", "''"));
                }
                else if (selType == "strCode")
                {
                    sqlWhere += string.Format(" and a.hpbh like '%{0}%'", nameORcode.Replace("'", "''"));
                }
            }
            sqlSelect = string.Format("select count(*) from [hp] a where {0} ", sqlWhere);
            // The single cell of the count query is converted to int for the caller.
            return Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(sqlSelect));
        }
        /// <summary>
        /// 获取分店
        /// </summary>
        /// <param name="pagesize">每页记录数</param>
        /// <param name="page">页码</param>
        /// <param name="parid">父节点ID</param>
        /// <param name="DBName">数据库名称</param>
        public override DataTable GetBranchBack(int pagesize, int page, string parid, string DBName)
        {
            // Rows under the parent are numbered by hpbh ascending, and the outer query keeps only
            // a window of those numbers.
            string sqlSelect = "select * from (select row_number()over(order by a.hpbh) rownumber,a.ID aid,a.Hpbh,a.Hpname,a.Hpjb,a.Hpgrp,a.Hpflag,a.HpTel,a.HpFax,a.hpcc,a.hpsj,a.hplx,a.hpmmcd,a.hpchuname,a.hpconnman,a.hpdizhi,a.hpzjhm";
            sqlSelect += ",a.hptzxe,a.hptzze,a.hpdhzj,a.hphtbh,a.hpqyrq,a.hplxman,a.hpqybb,a.hpfwqk,a.hpqyje,a.hpqyfs,a.hpqyzh,a.hpstate,a.Id";
            sqlSelect += " from hp a";
            // A null parid becomes an empty string, so only rows whose hpgrp is empty match.
            sqlSelect += " where a.hpgrp='" + (parid ?? "").Replace("'", "''") + "' and a.hpflag=0";
            // page works as the number of rows skipped, not as a page index: page=20 and
            // pagesize=10 keep rownumber 21 through 30.
            sqlSelect += ") tt where rownumber>=" + (page + 1) + " and rownumber<=" + (page + pagesize);
            return SQLDBManger.getDbHelper(DBName).Query(sqlSelect).Tables[0];
        }
        /// <summary>
        /// 获取分店总数
        /// </summary>
        /// <param name="parid">父级节点编号</param>
        /// <param name="DBName">数据库名称</param>
        public override int GetBranchCountBack(string parid, string DBName)
        {
            string sqlSelect = "";
            // Uses the same hpgrp and hpflag=0 filter as GetBranchBack, so this total matches the
            // rows its paging walks through.
            sqlSelect = string.Format("select count(*) from [hp] where hpgrp='{0}' and hpflag=0 ", (parid ?? "").Replace("'", "''"));
            return Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(sqlSelect));
        }
        /// <summary>
        /// 获取分店员工列表
        /// </summary>
        /// <param name="aSel">查询方式   strName代表按姓名查  strCode代表按编号查</param>
        /// <param name="aCondition">查询条件</param>
        /// <param name="parid">分店编码</param>
        /// <param name="DBName">数据库名称</param>
        public override DataTable GetEmployeeList(string aSel, string aCondition, string parid, string DBName)
        {
            string strWhere = string.Empty;
            if (!string.IsNullOrEmpty(parid) && parid.Length > 0)
            {
                strWhere = string.Format("where  hpgrp={0} and hpflag=0", parid);
            }
            else
            {
                // Without a parid the always-false condition returns an empty table that still has
                // the hp columns, instead of every row.
                strWhere = "where(1=2)";
            }
            // Name and code must match exactly here; an empty aCondition adds no filter, while a
            // null one passes the != "" check and becomes a match on an empty string through ??
            // "".
            if (aSel == "strName" && aCondition != "")
            {
                strWhere += string.Format(" and hpname ='{0}'", (aCondition ?? "").Replace("'", "''"));
            }
            else if (aSel == "strCode" && aCondition != "")
            {
                strWhere += string.Format(" and hpbh='{0}'", (aCondition ?? "").Replace("'", "''"));
            }
            string strSql = string.Format("select *  from hp {0} order by hpbh", strWhere);
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }
        /// <summary>
        /// 获取经办人
        /// </summary>
        /// <param name="aSel">查询方式   strName代表按部门名称查  strCode代表按编号查</param>
        /// <param name="aCondition">查询条件</param>
        public override DataTable GetOriginatorSList(string aSel, string aCondition, string DBName)
        {
            string strWhere = string.Empty;

            // strWhere starts empty, so the clause opens with "and" and relies on the "1=1 "
            // already in the query below; name is a LIKE substring match, code an exact match.
            if (aSel == "strName")
            {
                strWhere = string.Format("{0}and hpname like'%{1}%'", strWhere, (aCondition ?? "").Replace("'", "''"));
            }
            else if (aSel == "strCode")
            {
                strWhere = string.Format("{0}and hpbh='{1}'", strWhere, (aCondition ?? "").Replace("'", "''"));
            }
            string strSql = string.Format("select * from hp where 1=1 {0}", strWhere);
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }
        /// <summary>
        /// 添加人员选择 复杂查询
        /// </summary>
        /// <param name="aSel">查询方式   strName代表按人员名称查  strCode代表按编号查</param>
        /// <param name="aCondition">查询条件</param>
        public override DataTable GetUserListMore(string aSel, string aCondition, string strWhere, string DBName)
        {
            string aSql = string.Empty;
            // Any other aSel leaves aSql empty, so the built query selects every hp row before
            // strWhere is added.
            if (aSel == "strName")
            {
                aSql = string.Format("{0} and a.hpname='{1}'", aSql, (aCondition ?? "").Replace("'", "''"));
            }
            else if (aSel == "strCode")
            {
                aSql = string.Format("{0} and a.hpbh='{1}'", aSql, (aCondition ?? "").Replace("'", "''"));
            }
            string strSql = string.Format("select *  from hp a where 1=1{0}", aSql);
            // strWhere is appended as given directly after the built text, so it must bring its
            // own leading space and connector; a null strWhere passes this check but formats as
            // nothing, leaving the query unchanged.
            if (strWhere != "")
            {
                strSql = string.Format("{0}{1}", strSql, strWhere);
            }
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }
    }
}
