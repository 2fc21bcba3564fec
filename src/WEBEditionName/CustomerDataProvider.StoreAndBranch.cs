/*
 * Builds SQL text for paged warehouse and branch lists, their row counts, and staff and user
 * lookups, and runs each query through the helper that SQLDBManger.getDbHelper returns for the
 * named database. GetStore and GetBranch filter by parent, using a NULL parent when parid is
 * empty, unless a search term is given; the search condition then replaces the parent filter. Rows
 * are numbered in a CTE and a window of them is returned. The count methods rebuild a similar
 * condition so callers can work out page totals. The Back variants always filter on an exact
 * parent value.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace DBUtility.WEBEditionName
{
    public partial class CustomerDataProvider : BaseWEBEditionName
    {
        #region 仓库
        /// <summary>
        /// 查询指定仓库的仓库信息列表
        /// </summary>
        /// <param name="selType">查询选项（1仓库编码2仓库名称）</param>
        /// <param name="nameORcode">仓库编码或名称</param>
        /// <param name="pagesize">每一页的记录数</param>
        /// <param name="page">第几页</param>
        /// <param name="parid">上级仓库编码</param>
        /// <param name="DBName">数据库名</param>
        public override System.Data.DataTable GetStore(String selType, String nameORcode, int pagesize, int page, string parid, string DBName)
        {
            // An empty parid selects top-level warehouses, those whose storpguid is NULL;
            // otherwise only the direct children of parid are listed.
            string strSqlParid = "";
            if (string.IsNullOrEmpty(parid))
            {
                strSqlParid = "stor.storpguid Is Null";
            }
            else
            {
                // parid goes through EscapeSqlText before it is placed inside the quoted literal.
                strSqlParid = "stor.storpguid='" + EscapeSqlText(parid) + "'";
            }

            // A search term replaces the parent condition rather than adding to it, so searches
            // cover warehouses at every level. selType "1" matches the order number exactly; any
            // other value, including null, falls to a substring match on the name.
            if (!string.IsNullOrEmpty(nameORcode))
            {
                if (selType == "1")
                {
                    strSqlParid = string.Format("stor.storordernumber='{0}' ", EscapeSqlText(nameORcode));
                }
                else
                {
                    strSqlParid = string.Format("stor.storname Like '%{0}%' ", EscapeSqlText(nameORcode));
                }
            }

            // page is used as a row offset, not a page index: rows page+1 through page+pagesize
            // are kept, so page=20 and pagesize=10 return RowNumber 21 to 30. Ordering by
            // storordernumber and then storguid keeps the numbering stable when order numbers tie.
            // traycount counts the 当前库存表 rows stored at each warehouse. Rows whose level is NULL
            // or not above 0 are dropped, as are rows with ifconfirm = -1, with a NULL ifconfirm
            // counting as 1.
            string sql = string.Format("With stor AS "
                + " (SELECT Row_Number()Over(Order By  stor.storordernumber, stor.storguid) as RowNumber"
                + ",stor.storguid,stor.storname,stor.storpguid,stor.storLevel, "
                + " (select count(*) from dbo.当前库存表  where 当前库存表.存放位置编码=stor.storguid) as traycount,"
                + " stor.storpguid as parcode,stor.storordernumber  from 仓库表 as stor where " + strSqlParid
                + " and stor.storlevel>0 And isnull(stor.ifconfirm,1)<>-1 )"
                + " Select RowNumber,storguid,storname,storpguid,storLevel,traycount,parcode,storordernumber From stor"
                + " WHERE RowNumber>=" + (page + 1).ToString()
                + " and RowNumber<=" + (page + pagesize).ToString()
                + " Order By RowNumber");
            // Returns the first table of the DataSet the query produces.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql.ToString()).Tables[0];
        }

        /// <summary>
        /// 查询出仓库列表的记录数
        /// </summary>
        public override int GetStoreCount(String selType, String nameORcode, string parid, string DBName)
        {
            string sql = "";
            string condition1 = "";
            if (string.IsNullOrEmpty(parid))
            {
                condition1 = "storpguid Is Null";
            }
            else
            {
                condition1 = "storpguid='" + EscapeSqlText(parid) + "'";
            }
            // Only selType "1" and "2" replace the parent condition here. With any other selType
            // the count keeps the parent filter even when nameORcode is set, while GetStore would
            // search by name.
            if (!string.IsNullOrEmpty(nameORcode))
            {
                if (selType == "1")
                {
                    condition1 = string.Format("仓库表.storordernumber='{0}' ", EscapeSqlText(nameORcode));
                }
                else if (selType == "2")
                {
                    condition1 = string.Format("仓库表.storname Like '%{0}%' ", EscapeSqlText(nameORcode));
                }
            }
            // isnull(storlevel,0)>0 drops NULL levels, just as storlevel>0 does in GetStore.
            // Count(1) yields a single cell, which is converted to int.
            sql = String.Format("SELECT Count(1) FROM 仓库表 where {0} And isnull(storlevel,0)>0 And isnull(仓库表.ifconfirm,1)<>-1", condition1);
            return Convert.ToInt32(DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(sql));
        }

        /// <summary>
        /// 查询指定仓库的仓库信息列表
        /// 退镜专用
        /// </summary>
        /// <param name="pagesize">每一页的记录数</param>
        /// <param name="page">第几页</param>
        /// <param name="parid">上级仓库编码</param>
        /// <param name="DBName">数据库名</param>
        public override System.Data.DataTable GetStoreBack(int pagesize, int page, string parid, string DBName)
        {
            // parid is always quoted into an equality test, so there is no NULL-parent branch and
            // no search. The row-offset window and the columns are the same as in GetStore.
            string sql = "With stor AS "
                + " (SELECT Row_Number()Over(Order By stor.storordernumber, stor.storguid) as RowNumber"
                + ",stor.storguid,stor.storname,stor.storpguid,stor.storLevel, "
                + " (select count(*) from dbo.当前库存表  where 当前库存表.存放位置编码=stor.storguid) as traycount,"
                + " stor.storpguid as parcode,stor.storordernumber  from 仓库表 as stor where stor.storpguid='" + EscapeSqlText(parid)
                + "' and stor.storlevel>0 And isnull(stor.ifconfirm,1)<>-1 )"
                + " Select RowNumber,storguid,storname,storpguid,storLevel,traycount,parcode,storordernumber From stor"
                + " WHERE RowNumber>=" + (page + 1).ToString()
                + " and RowNumber<=" + (page + pagesize).ToString()
                + " Order By RowNumber";

            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql.ToString()).Tables[0];
        }

        /// <summary>
        /// 查询出仓库列表的记录数
        /// 退镜专用
        /// </summary>
        public override int GetStoreCountBack(string parid, string DBName)
        {
            string sql = "";
            // Counts the rows GetStoreBack pages through, using the same parent, level and
            // ifconfirm tests.
            sql = String.Format("SELECT Count(1) FROM 仓库表 where storpguid='{0}' And isnull(storlevel,0)>0 And isnull(仓库表.ifconfirm,1)<>-1", EscapeSqlText(parid));
            return Convert.ToInt32(DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(sql));
        }
        #endregion

        #region 分店
        /// <summary>
        /// 查询批发商表(分店)列表的数据
        /// </summary>
        /// <param name="selType">选择类型</param>
        /// <param name="nameORcode">名称或者编码搜索</param>
        /// <param name="pagesize">页大小</param>
        /// <param name="page">当前页</param>
        /// <param name="parid">父ID</param>
        /// <param name="DBName">数据库名</param>
        public override System.Data.DataTable GetBranch(string selType, string nameORcode, int pagesize, int page, string parid, string DBName)
        {
            string strSqlParid = "";

            // Applies the same parent rule as GetStore, this time to PDpid: an empty parid lists
            // branches that have no parent.
            if (string.IsNullOrEmpty(parid)) strSqlParid = "stor.PDpid Is Null"; else strSqlParid = "stor.PDpid='" + EscapeSqlText(parid) + "'";
            // A search term replaces the parent filter. selType "1" matches PDid exactly, and any
            // other value matches PDname by substring.
            if (!string.IsNullOrEmpty(nameORcode))
            {
                if (selType == "1")
                {
                    strSqlParid = string.Format("stor.PDid='{0}' ", EscapeSqlText(nameORcode));
                }
                else
                {
                    strSqlParid = string.Format("stor.PDname Like '%{0}%' ", EscapeSqlText(nameORcode));
                }
            }


            // Rows are numbered by PDid descending and windowed by offset, as in GetStore.
            // PDidCount counts the 区域表 rows for the branch whose infostatus is not 3, with NULL
            // counting as 0. A branch is kept only when PDdeleted is 0 or NULL, PDlevel is above
            // 0, infoflag is non-NULL and not 3, and infostatus is not 3.
            string sql = string.Format("With stor AS (SELECT Row_Number()Over(Order By stor.PDid desc) as RowNumber"
                + ",stor.PDid, stor.PDname,stor.PDlinkman,stor.PDlevel "
                + " ,(SELECT COUNT(1) FROM 区域表 WHERE isnull(区域表.infostatus,0) <> 3 and 区域表.PDid=stor.PDid) as PDidCount "
                + " ,stor.PDpid from 批发商表 as stor where  isnull(stor.PDdeleted,0) = 0 and " + strSqlParid
                + " and stor.PDlevel>0 And stor.infoflag<>3 And isnull(stor.infostatus,0)<>3 And isnull(stor.infostatus,0)<>3 )"
                + " Select RowNumber,PDid,PDname,PDlinkman,PDlevel,PDidCount,PDpid From stor"
                + " WHERE RowNumber>=" + (page + 1).ToString()
                + " and RowNumber<=" + (page + pagesize).ToString()
                + " Order By RowNumber");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql.ToString()).Tables[0];
        }

        /// <summary>
        /// 查询出分店列表的记录数
        /// </summary>
        /// <param name="selType">选择类型</param>
        /// <param name="nameORcode">名称或者编码搜索</param>
        /// <param name="parid">父ID</param>
        /// <param name="DBName">数据库名</param>
        public override int GetBranchCount(string selType, string nameORcode, string parid, string DBName)
        {
            string sql = "";
            string condition1 = "";
            if (string.IsNullOrEmpty(parid))
            {
                condition1 = "PDpid Is Null";
            }
            else
            {
                condition1 = "PDpid='" + EscapeSqlText(parid) + "'";
            }
            // As in GetStoreCount, only selType "1" and "2" replace the parent condition.
            if (!string.IsNullOrEmpty(nameORcode))
            {
                if (selType == "1")
                {
                    condition1 = string.Format("stor.PDid='{0}' ", EscapeSqlText(nameORcode));
                }
                else if (selType == "2")
                {
                    condition1 = string.Format("stor.PDname Like '%{0}%' ", EscapeSqlText(nameORcode));
                }
            }
            // A counted row needs PDlevel above 0, infoflag and infostatus other than 3 (NULL
            // treated as 0), and PDdeleted equal to 0. A NULL PDdeleted fails that last test.
            sql = String.Format("SELECT Count(1) FROM 批发商表 as stor where {0} And isnull(PDlevel,0)>0 And isnull(infoflag,0)<>3 And isnull(infostatus,0)<>3 And PDdeleted = 0", condition1);
            return Convert.ToInt32(DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(sql));
        }

        /// <summary>
        /// (退镜专用)
        /// </summary>
        /// <param name="pagesize">页大小</param>
        /// <param name="page">当前页</param>
        /// <param name="parid">父ID</param>
        /// <param name="DBName">数据库名</param>
        public override System.Data.DataTable GetBranchBack(int pagesize, int page, string parid, string DBName)
        {
            // Requires an exact PDpid match. PDidCount here counts every 区域表 row for the branch,
            // with no status filter. The deletion test uses deleteflag, with NULL treated as 0.
            string sql = "With stor AS (SELECT Row_Number()Over(Order By stor.PDid desc) as RowNumber"
                + ",stor.PDid, stor.PDname,stor.PDlinkman,stor.PDlevel "
                + " ,(SELECT COUNT(1) FROM 区域表 WHERE 区域表.PDid=stor.PDid) as PDidCount "
                + " ,stor.PDpid from 批发商表 as stor where stor.PDpid ='" + EscapeSqlText(parid)
                + "' and stor.PDlevel>0 And stor.infoflag<>3 And isnull(stor.infostatus,0)<>3 And isnull(stor.deleteflag,0)=0 )"
                + " Select RowNumber,PDid,PDname,PDlinkman,PDlevel,PDidCount,PDpid From stor"
                + " WHERE RowNumber>=" + (page + 1).ToString()
                + " and RowNumber<=" + (page + pagesize).ToString()
                + " Order By RowNumber";

            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql.ToString()).Tables[0];
        }

        /// <summary>
        /// (退镜专用)
        /// </summary>
        /// <param name="parid">父ID</param>
        /// <param name="DBName">数据库名</param>
        public override int GetBranchCountBack(string parid, string DBName)
        {
            string sql = "";
            // Applies the parent, level, infoflag and infostatus tests of GetBranchBack, but has
            // no deleteflag test.
            sql = String.Format("SELECT Count(1) FROM 批发商表 as stor where PDpid='{0}' And isnull(PDlevel,0)>0 And isnull(infoflag,0)<>3  And isnull(infostatus,0)<>3", EscapeSqlText(parid));
            return Convert.ToInt32(DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(sql));
        }
        #endregion

        #region GetEmployeeList（获取职员的方法）

        /// <summary>
        /// GetEmployeeList
        /// </summary>
        public override DataTable GetEmployeeList(string aSel, string aCondition, string parid, string DBName)
        {
            string str_parid_Sql = String.Empty;
            // A non-empty parid removes employees already linked to that warehouse in 部门人员表, so
            // only staff not yet assigned to it are returned. An empty parid instead excludes one
            // fixed GUID.
            if (!string.IsNullOrEmpty(parid))
            {
                if (parid.Length != 0)
                    str_parid_Sql = String.Format("And (Select COUNT(1) FROM dbo.部门人员表 dgtable WHERE dgtable.仓库GUID='{0}' and dgtable.操作员GUID=A.GUID)<=0 ", EscapeSqlText(parid));
            }
            else
                str_parid_Sql = "And A.GUID <> '76F40C66-8AD2-46BB-8C39-6810EE459653'";

            // A non-empty condition with mode "请选择" (matched on NameID) or "条码" (matched on
            // YGCodeNO) replaces the parid filter entirely. Any other mode keeps the parid filter
            // and ignores aCondition.
            if (aSel == "请选择" && aCondition != "")
            {
                str_parid_Sql = String.Format("And A.NameID='{0}' ", EscapeSqlText(aCondition));
            }
            else if (aSel == "条码" && aCondition != "")
            {
                str_parid_Sql = String.Format("And A.YGCodeNO='{0}' ", EscapeSqlText(aCondition));
            }

            // Returns only employees whose LeaveOffice, YGdeleted and YGFlag are all 0 or NULL,
            // sorted by NameID.
            string sql = string.Format("Select A.* from 员工表 as A Where isnull(A.LeaveOffice,0)=0 And isnull(A.YGdeleted,0)=0 And isnull(A.YGFlag,0)=0 {0} Order By A.NameID", str_parid_Sql);
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        #endregion

        #region 获取员工的方法
        /// <summary>
        /// 得到职员资料
        /// </summary>
        /// <param name="aSel">查询模式</param>
        /// <param name="aCondition">查询条件</param>
        public override System.Data.DataTable GetOriginatorSList(string aSel, string aCondition, string DBName)
        {
            string strSql = string.Empty;
            // Only "姓名" (YGName) and "请选择" (NameID) add a condition, and they add it even when
            // aCondition is empty. Any other mode returns 职员GUID for every employee whose YGFlag
            // is not 3 and whose YGdeleted is 0 or NULL.
            if (aSel == "姓名")
            {
                strSql = string.Format("And YGName='{0}' ", EscapeSqlText(aCondition));
            }
            else if (aSel == "请选择")
            {
                strSql = string.Format("And NameID='{0}' ", EscapeSqlText(aCondition));
            }

            string sql = String.Format(@"Select 职员GUID From 员工表
                    Where isnull(YGFlag,0)<>3 and isnull(YGdeleted,0)=0
                    {0}", strSql);
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }
        #endregion
        #region 获取用户的方法
        public override DataTable GetUserListMore(string aSel, string aCondition, string strWhere, string DBName)
        {
            string strSql = string.Empty;
            // Mode "姓名" matches ZYName and "请选择" matches ZYz_ywy; other modes add no condition.
            if (aSel == "姓名")
            {
                strSql = string.Format("And A.ZYName='{0}' ", EscapeSqlText(aCondition));
            }
            else if (aSel == "请选择")
            {
                strSql = string.Format("And A.ZYz_ywy='{0}' ", EscapeSqlText(aCondition));
            }
            // Returns only staff who can log in (ZYCanLogin = 1), whose ZYFlag is not 3, who are
            // neither deleted nor marked as left, and whose XYonOffice is 0.
            string sql = String.Format(@"Select A.ZYGUID,ZYz_ywy,A.ZYname
                from 职员表 as A
                Where isnull(A.ZYFlag,0)<>3 and isnull(A.ZYdeleted,0)=0 And A.ZYCanLogin=1
                And isnull(A.LeaveOffice,0)=0
                and A.XYonOffice=0
                {0}", strSql);
            // strWhere is appended verbatim after the last condition, so it must be a complete SQL
            // continuation such as an And clause. The trailing whitespace of the formatted text
            // keeps it separated from what comes before.
            if (!string.IsNullOrEmpty(strWhere))
            {
                sql += strWhere;
            }
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }
        #endregion
    }

}
