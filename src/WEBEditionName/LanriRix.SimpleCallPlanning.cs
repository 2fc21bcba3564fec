/*
 * Implements the call-planning and store-selection queries for one database-specific subclass:
 * each public override builds an SQL string, runs it through the helper that
 * SQLDBManger.getDbHelper returns for DBName, and returns either the first result table or the
 * helper's result for a non-query. Caller values are never passed as parameters; they are spliced
 * into the text after going through one of three private helpers: table-name check, quote
 * doubling, or integer parsing. The class keeps no state between calls. Deletes mostly set
 * DeletionMark=1 rather than removing rows, and the reads filter on DeletionMark=0 to match.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Data;

using DBUtility.DBManager;
using System.Data.SQLite;

namespace DBUtility.WEBEditionName
{
    public partial class LanriRix : BaseWEBEditionName
    {
        /// <summary>
        /// 获得门店列表(在送货车辆分配中)
        /// </summary>
        public override DataTable GetLodeCusList(string lode, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Returns enabled dealers whose customerpk is absent from loadedetails rows attached
            // to non-deleted rows of the table named by lode, subject to the ENTRY/TASK status
            // test; lode passes ToSqlTableName first, so an empty or odd-character name throws
            // ArgumentException before any query runs.
            strSql.Append(@"SELECT [customerid] as 分公司ID,customername as 门店名称,customerpk as 门店ID
                                            FROM dealers WHERE customerpk not in(
                                            SELECT customerpk FROM loadedetails WHERE CTParentID IN(
                                            SELECT CTID from " + ToSqlTableName(lode) + @" WHERE ((DocStatus='ENTRY') OR (DocStatus='TASK' AND EmployeeID IN(SELECT * FROM GetUserKeyStr(@userid)) 
                                            UNION SELECT a.customerpk FROM dealerslaers  as a INNER JOIN dealers as b on a.customerpk=b.customerpk WHERE employeeid in (SELECT * FROM GetUserKeyStr(@userid)))) 
                                            AND DeletionMark=0)) AND dealers.disabledmark=0");
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// 根据查询条件获得计划拜访的列表
        /// </summary>
        public override DataTable GetSimpleCallPlanningList(string begindate, string enddate, string etypeid, string customerid, string DBName)
        {
            // Each optional filter starts with " and " so it can follow the fixed "DeletionMark=0"
            // clause; a null or empty argument adds nothing, so all four empty lists every
            // undeleted plan.
            string where = string.Empty;
            if (!string.IsNullOrEmpty(customerid))
            {
                where = " and customerid='" + ToSqlLiteral(customerid) + "'";
            }
            if (!string.IsNullOrEmpty(etypeid))
            {
                where = where + " and Employeeid='" + ToSqlLiteral(etypeid) + "'";
            }
            // Dates are compared as quoted text, so begindate "2020-01-05" keeps rows whose
            // docdate sorts at or after that string.
            if (!string.IsNullOrEmpty(begindate))
            {
                where = where + " and docdate>='" + ToSqlLiteral(begindate) + "'";
            }
            if (!string.IsNullOrEmpty(enddate))
            {
                where = where + " and docdate<='" + ToSqlLiteral(enddate) + "'";
            }
            // Any docstatus other than ENTRY or COMMIT falls into the ELSE label; results are
            // newest first.
            string strSql = "select docnumber as 单据号,CustomerID as 分公司,Employeeid as 业务员,docdate as 计划日期,case docstatus WHEN 'ENTRY' THEN '录入' WHEN 'COMMIT' THEN '执行' ELSE '取消' end as 状态 from custcallplanning where DeletionMark=0 " + where + " order by docdate desc";
            return SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }
        /// <summary>
        /// 获得拜访计划的列表
        /// </summary>
        public override DataTable GetSimpleCallPlannings(string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select CustomerID as 分公司,Employeeid as 业务员,docdate as 计划日期 from custcallplanning where DeletionMark=0");
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// 删除对应的单据
        /// </summary>
        public override int DelSimpleCallPlanning(string billid, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Header and details are soft-deleted by two statements joined with ';' and sent in
            // one call; a non-numeric billid becomes "CTID=NULL", which matches no row.
            strSql.Append("update custcallplanning set DeletionMark=1 where CTID=" + ToSqlNumber(billid));
            strSql.Append(";update custcallplanningdetails set DeletionMark=1 where CustPlanningID=" + ToSqlNumber(billid));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }
        /// <summary>
        /// 获得拜访计划详情
        /// </summary>
        public override DataTable GetSimpleCallPlanningDetailList(string billid, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // The left join keeps detail rows whose customerpk has no dealer, with the dealer
            // columns null; billid is quoted here as text, unlike the numeric ids elsewhere.
            strSql.Append("select b.customerpk,b.customername as 门店,a.EntryPerson as 陈列人员,case a.EntryPersonStatus when 'Working' then '出勤' else '不在岗' end as 人员状态 from " +
                "custcallplanningdetails as a left join dealers as b on a.customerpk=b.customerpk where a.CustPlanningID='" + ToSqlLiteral(billid) + "'");
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// 获得字典中对应的门店拜访计划
        /// </summary>
        public override DataTable GetNewSimpleCallPlanningList(string billid, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Because of the inner join, a header with three undeleted or deleted detail rows
            // comes back three times, and a header with no details not at all.
            strSql.Append("select a.* from newcustcallplan as a inner join newcustcallplandetails as b on a.ctid=b.newcustplanid where newcustplanid=" + ToSqlNumber(billid) + "");
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// 删除新的拜访计划
        /// </summary>
        public override int DelNewSimpleCallPlanning(string billid, string customerid, string num, string DBName)
        {
            StringBuilder strSql = new StringBuilder();

            // Soft-deletes the one detail row identified by plan id, customer and sequence number;
            // the returned count is this statement's result only.
            strSql.Append("update newcustcallplandetails set DeletionMark=1 where ctid=" + ToSqlNumber(billid) + " and customerid='" + ToSqlLiteral(customerid) + "'" +
                 " and num='" + ToSqlLiteral(num) + "'");

            int count = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
            if (count > 0)
            {
                StringBuilder strSqlSelect = new StringBuilder();
                // Closes the gap in the sequence: deleting num 2 from rows 1,2,3,4 turns 3 and 4
                // into 2 and 3, which keeps later num-based deletes pointing at the intended row.
                strSqlSelect.Append("update newcustcallplandetails set num=num-1 where ctid=" + ToSqlNumber(billid) + " and num>" + ToSqlNumber(num) + ";");
                strSqlSelect.Append("select * from newcustcallplandetails where ctid=" + ToSqlNumber(billid) + " and DeletionMark=0");
                DataTable dt = SQLDBManger.getDbHelper(DBName).Query(strSqlSelect.ToString()).Tables[0];
                // When no undeleted detail is left for the plan, the matching account_old entry is
                // soft-deleted as well.
                if (dt.Rows.Count <= 0)//如果有值则跳过不执行，如果没有值则为单体计划更新
                {
                    StringBuilder strSqlUpdate = new StringBuilder();
                    strSqlUpdate.Append("update account_old set DeletionMark=1 where entryno=" + ToSqlNumber(billid) + "");
                    int resultcount = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSqlUpdate.ToString());
                }
            }
            return count;
        }

        /// <summary>
        /// 根据区域客户档案的服务来源
        /// </summary>
        public override DataTable GetLodeCusListByLodeid(string where, string billid, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // The "where" argument is parsed as a number and compared with sourceid; only load
            // lines of type 'VS' under header billid are considered.
            strSql.Append("select [customerid] as 分公司ID,customername as 门店名称,customerpk as 门店ID from dealers where customerpk  in(select customerpk from loadedetails as a inner join loadheaderdata as b on a.CTParentID=b.CTID where sourceid=" + ToSqlNumber(where) + " and type='VS' and b.CTID=" + ToSqlNumber(billid) + ")");
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// 获得用户选择的门店
        /// </summary>
        public override DataTable GetSelectCustomersToSimple(string customerid, string billid, string DBName)
        {
            // For empty customerid the array has length 0, so the loop is skipped and strWhere
            // stays " 1=2 or ", trimmed below to " 1=2", which selects nothing.
            string[] arrTemp = new string[customerid.Length];
            string strWhere = string.Empty;
            if (!string.IsNullOrEmpty(customerid))
            {
                // Input is a ';'-separated list of "id,flag" pairs; every entry must hold a comma,
                // since element [1] is read unconditionally.
                arrTemp = customerid.Split(';');
            }
            else
            {
                strWhere = " 1=2 or ";
            }

            #region 有客户组织结构
            StringBuilder strSql = new StringBuilder();
            for (int i = 0; i < arrTemp.Length; i++)
            {
                string[] arrTemendp = arrTemp[i].Split(',');
                // Flag "0" or any non-"-1" id adds an equality test on customerpk; id "-1" with a
                // non-zero flag adds "1=1", which lets every dealer through.
                if (arrTemendp[1].Equals("0"))//客户
                {
                    strWhere = strWhere + "customerpk='" + ToSqlLiteral(arrTemendp[0]) + "' or ";
                }
                else
                {
                    if (arrTemendp[0].Equals("-1"))//全局
                    {
                        strWhere = strWhere + " 1=1 or ";
                    }
                    else//客户组
                    {
                        strWhere = strWhere + "customerpk='" + ToSqlLiteral(arrTemendp[0]) + "' or ";
                    }
                }
            }

            // Drops the final " or " (four characters): "12,0;-1,1" yields "customerpk='12' or
            // 1=1 or ", trimmed to "customerpk='12' or  1=1".
            strWhere = strWhere.Remove(strWhere.Length - 4, 4);


            // Excludes dealers already on undeleted details of plan billid, so a store picked
            // twice is offered only once.
            strSql.Append("select [customerid] as 分公司ID,customername as 门店名称,customerpk as 门店ID from dealers where DeletionMark=0 and (" + strWhere + ") and disabledmark=0 and customerpk not in(SELECT customerpk FROM newcustcallplandetails WHERE ctid=" + ToSqlNumber(billid) + " and DeletionMark=0)");
            #endregion

            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// 删除无效的单子
        /// </summary>
        public override int DelNoSaveSimpleCallPlanning(string count, string issave, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // "0" hard-deletes the unsaved plan header; any other value, including null,
            // soft-deletes the account_old entry with that id instead.
            if (issave == "0")//表示未保存则删除新添加的杂单
            {
                strSql.Append("delete from newcustcallplan where ctid=" + ToSqlNumber(count) + "");
            }
            else
            {
                strSql.Append("update account_old set DeletionMark=1 where entryno=" + ToSqlNumber(count) + "");
            }

            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        /// <summary>
        /// 获取服务来源的数据
        /// </summary>
        public override DataTable GetSimpleCustomeres(string customerid, string DBName)
        {
            // Builds the same OR filter as GetSelectCustomersToSimple, with the same "id,flag"
            // rules and empty-input result, but without excluding stores already on a plan.
            string[] arrTemp = new string[customerid.Length];
            string strWhere = string.Empty;
            if (!string.IsNullOrEmpty(customerid))
            {
                arrTemp = customerid.Split(';');
            }
            else
            {
                strWhere = " 1=2 or ";
            }

            #region 有客户组织结构
            StringBuilder strSql = new StringBuilder();
            for (int i = 0; i < arrTemp.Length; i++)
            {
                string[] arrTemendp = arrTemp[i].Split(',');
                if (arrTemendp[1].Equals("0"))//客户
                {
                    strWhere = strWhere + "customerpk='" + ToSqlLiteral(arrTemendp[0]) + "' or ";
                }
                else
                {
                    if (arrTemendp[0].Equals("-1"))//全局
                    {
                        strWhere = strWhere + " 1=1 or ";
                    }
                    else//客户组
                    {
                        strWhere = strWhere + "customerpk='" + ToSqlLiteral(arrTemendp[0]) + "' or ";
                    }
                }
            }

            strWhere = strWhere.Remove(strWhere.Length - 4, 4);


            strSql.Append("select [customerid] as 分公司ID,customername as 门店名称,customerpk as 门店ID from dealers where DeletionMark=0 and (" + strWhere + ") and disabledmark=0");
            #endregion

            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }



        public override DataTable GetDealersSysdata(string DBName)
        {
            // Returns undeleted, enabled sysdata rows flagged SysDataMark=1 for one fixed
            // FullName, with a combined display column.
            StringBuilder sb = new StringBuilder(@"   SELECT sysdataid, sysdataid+'-'+SysDataName+' 类型编号 名称 类型'as sysdataname 
                                                                                                                    FROM sysdata WHERE FullName='业务员 门店营业状态' 
                                                                                                                    and deletionmark=0  
                                                                                                                    and SysDataMark=1
                                                                                                                    and disabledmark=0");
            return SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }

        /// <summary>
        /// Accepts only letters, digits and _ . [ ] # @ $, so a name containing spaces, quotes or
        /// semicolons is rejected rather than spliced into SQL.
        /// </summary>
        private static string ToSqlTableName(string value)
        {
            if (string.IsNullOrEmpty(value) || !value.All(c => char.IsLetterOrDigit(c) || c == '_' || c == '.' || c == '[' || c == ']' || c == '#' || c == '@' || c == '$'))
            {
                throw new ArgumentException("Invalid table name.", "value");
            }
            return value;
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside its quoted literal: "A'B" becomes
        /// "A''B"; null passes through as null.
        /// </summary>
        private static string ToSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// NumberStyles.Integer allows surrounding whitespace and a leading sign, so " -42 "
        /// becomes "-42"; anything unparsable or out of long range becomes the keyword NULL, and an
        /// equality test against NULL selects no rows.
        /// </summary>
        private static string ToSqlNumber(string value)
        {
            long number;
            if (long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
            {
                return number.ToString(CultureInfo.InvariantCulture);
            }
            return "NULL";
        }

    }
}
