/*
 * Builds SQL Server query text by string concatenation for customer lookups, sign-in logs and
 * collection records, and runs it through the helper that SQLDBManger.getDbHelper returns for the
 * named data source. The results come back as a DataTable, a count or an affected-row count. Text
 * arguments pass through EscapeSqlLiteral before they are placed inside quoted literals, and the
 * accuracy bounds pass through ToSqlDecimal. Paged queries filter ROW_NUMBER between page+1 and
 * page+pagesize, so page works as a row offset: page=20 with pagesize=10 returns rows 21 to 30.
 */
using System;
using System.Linq;
using System.Text;
using DBUtility.DBManager;
using System.Data;
using System.Globalization;
namespace DBUtility.WEBEditionName
{
    public partial class CustomerDataProvider : DBUtility.WEBEditionName.BaseWEBEditionName
    {
        /// <summary>
        /// 根据关键字绑定客户的程序
        /// </summary>
        /// <param name="pagesize">每页显示条数</param>
        /// <param name="page">页码</param>
        /// <param name="parid">关键字</param>
        /// <param name="DBName">用户数据源</param>
        /// <returns></returns>
        public override DataTable GetBackcustomerSelect(int pagesize, int page, string parid, string DBName)
        {
            // A null or empty keyword is replaced by one space, so the pattern below becomes '% %'
            // and EscapeSqlLiteral never receives null here.
            if (string.IsNullOrEmpty(parid))
            {
                parid = " ";
            }
            // Column m joins eight fields with a quote-comma-quote separator. Under SQL Server's
            // default concatenation settings, a NULL in any of those fields makes the whole of m
            // NULL. Rows are numbered by InterID in QP_T_userinfoTemp before the page window is
            // applied.
            string sql = "select " +
                        "WW.InterID, " +

     "cast(interid as varchar)+'\",\"'+ " +

      " WW.FullName+'\",\"'+ " +

      "WW.Code+'\",\"'+ " +

      "WW.MobilePhone+'\",\"'+ " +

      "WW.contact+'\",\"'+ " +

      "WW.Address+'\",\"'+ " +

      "WW.Fax+'\",\"'+ " +

      "WW.Phone " +

       "         as m ,WW.Balance " +

      "  from( " +
                        "select " +
                            "InterID, " +
                            "FullName, " +
                            "code, " +
                            "MobilePhone, " +
                            "contact, " +
                            "Address, " +
                            "Fax, " +
                            "Phone, " +
                            "BusinessBalance as Balance, " +
                            "ROW_NUMBER() over(order by InterID) rownumber " +
                        "from QP_T_userinfoTemp " +
                        "where FullName like '%" + EscapeSqlLiteral(parid) + "%'" +
                        ")WW where WW.rownumber between " + (page + 1) + " and " + (page + pagesize) + "";
            // Query returns a DataSet, and only its first table is used.
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }
        /// <summary>
        /// 根据关键字绑定客户的程序
        /// </summary>
        /// <param name="parid">关键字</param>
        /// <param name="DBName">用户数据源</param>
        /// <returns></returns>
        public override int GetBackcustomerSelect(string parid, string DBName)
        {
            // Counts matching rows in QP_T_userinfo. If parid is null, EscapeSqlLiteral returns
            // null and the concatenation renders it as empty text, so the pattern becomes '%%'.
            string MSSQLString = "select COUNT(interid) as counttag from QP_T_userinfo where FullName like '%" + EscapeSqlLiteral(parid) + "%'";
            // GetFirstCell yields the single counttag value, and Convert.ToInt32 turns it into the
            // returned total.
            return Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(MSSQLString));
        }
        /// <summary>
        /// 根据关键字绑定客户的程序
        /// </summary>
        /// <param name="loginid">登录id</param>
        /// <param name="EtypeId">客户类型</param>
        /// <param name="page">页码</param>
        /// <param name="BtypeId">所在地区</param>
        /// <param name="BeginTime">开始时间</param>
        /// <param name="EndTime">结束时间</param>
        /// <param name="pagesize">第页记录数</param>
        /// <param name="count">总记录数</param>
        /// <param name="DBName">数据库</param>
        ///  <param name="maxAccuracy">坐标最大值</param>
        /// <param name="minAccuracy">坐标最小值</param>
        /// <returns></returns>
        public override DataTable GetBtypeSignList(string loginid, string EtypeId, string BtypeId, string BeginTime, string EndTime, int page, int pagesize,ref int count, string DBName, string maxAccuracy, string minAccuracy)
        {
            DataTable dt = new DataTable();
            StringBuilder sbr = new StringBuilder();

            // Btype gathers the WHERE text that follows the join in both queries below.
            // parentfunction holds the extra Btype filter that is used when EtypeId is given.
            string Btype = "";
            string parentfunction = "";
            if (!string.IsNullOrEmpty(loginid))
            {
                if (!string.IsNullOrEmpty(EtypeId))
                {
                    // When the customer type equals the login id, the row must also have a
                    // ParentFunction equal to that id, because {0} fills both places.
                    if (EtypeId == loginid)
                    {
                      parentfunction = string.Format(" and Btype='{0}'", EscapeSqlLiteral(EtypeId));
                      Btype = string.Format(" where qp_t_useraccesslog.LoginId = '{0}' and QP_T_UserInfo.ParentFunction='{0}'{1}", EscapeSqlLiteral(loginid), parentfunction);
                    }
                    else
                    {
                       parentfunction = string.Format(" and Btype='{0}'", EscapeSqlLiteral(EtypeId));
                       Btype = string.Format(" where qp_t_useraccesslog.LoginId = '{0}'{1}", EscapeSqlLiteral(loginid), parentfunction);
                    }
                }
                else
                {
                    // parentfunction is still empty on this path, so {1} adds nothing. The login
                    // id is matched against either the log's LoginId or the user's InterID.
                    Btype = string.Format(" where qp_t_useraccesslog.LoginId = '{0}' or QP_T_UserInfo.InterID='{0}'{1}", EscapeSqlLiteral(loginid), parentfunction);
                }
            }

            if (!string.IsNullOrEmpty(BtypeId))
            {
                Btype = string.Format("{0} and qp_t_useraccesslog.Btype='{1}' ", Btype, EscapeSqlLiteral(BtypeId));
            }

            // TimeNo is compared with quoted text. BeginTime is inclusive and EndTime is
            // exclusive, so the window from 2020-01-01 to 2020-01-02 covers one day.
            if (!string.IsNullOrEmpty(BeginTime))
            {
                Btype = string.Format("{0} and qp_t_useraccesslog.TimeNo >='{1}' ", Btype, EscapeSqlLiteral(BeginTime));
            }

            if (!string.IsNullOrEmpty(EndTime))
            {
                Btype = string.Format("{0} and qp_t_useraccesslog.TimeNo <'{1}' ", Btype, EscapeSqlLiteral(EndTime));
            }
            if (!string.IsNullOrEmpty(minAccuracy))
            {
                // minAccuracy becomes an upper bound (Accuracy < min) and maxAccuracy a lower
                // bound (Accuracy > max). ToSqlDecimal throws on input that is not numeric, so no
                // text reaches the SQL here.
                Btype = string.Format("{0} and qp_t_useraccesslog.Accuracy<{1}", Btype, ToSqlDecimal(minAccuracy));
            }
            if (!string.IsNullOrEmpty(maxAccuracy))
            {
                Btype = string.Format("{0} and qp_t_useraccesslog.Accuracy>{1}", Btype, ToSqlDecimal(maxAccuracy));
            }

            // The first query is unpaged and exists only to give the total number of matches
            // through the ref parameter count.
            sbr.Append("select");
            sbr.Append("    qp_t_useraccesslog.AccessNo,");
            sbr.Append("    qp_t_useraccesslog.longitude as longitude,");
            sbr.Append("   qp_t_useraccesslog.TimeNo as a,");
            sbr.Append("   qp_t_useraccesslog.latitude as latitude,");
            sbr.Append("   qp_t_useraccesslog.Accuracy+'km' as Accuracy,");
            sbr.Append("    QP_T_UserInfo.InterID as CTypeId,");
            sbr.Append("    QP_T_UserInfo.FullName as phone,");
            sbr.Append("    UserMobileSystemcode as FaxNumber,");

            sbr.Append("    MobilePhone as MobilePhone,");
            sbr.Append("    explain as explain");
            sbr.Append(" from qp_t_useraccesslog");
            sbr.Append(string.Format("    left join QP_T_UserInfo on qp_t_useraccesslog.Btype = QP_T_UserInfo.InterID {0}", Btype));
            sbr.Append(" order by AccessNo desc");
            dt = SQLDBManger.getDbHelper(DBName).Query(sbr.ToString()).Tables[0];
            // The total equals every row that the filter returns, not the size of the page fetched
            // next.
            count = dt.Rows.Count;
            sbr = new StringBuilder();

            // The second query wraps the same filtered select, numbers its rows by AccessNo
            // descending and keeps only the page window. IntervalTime starts as an empty column
            // that the loop below fills.
            sbr.Append("select ROW_NUMBER() over(order by AccessNo desc) as RowNumber,* from (");
            sbr.Append("    select");
            sbr.Append("    qp_t_useraccesslog.AccessNo,");
            sbr.Append("    qp_t_useraccesslog.longitude as longitude,");
            sbr.Append("    qp_t_useraccesslog.TimeNo as TimeNo,");
            sbr.Append("    qp_t_useraccesslog.SignTime as SignTime,");
            sbr.Append("    qp_t_useraccesslog.latitude as latitude,");
            sbr.Append("    qp_t_useraccesslog.Accuracy+'km' as Accuracy,");
            sbr.Append("    '' as IntervalTime,");
            sbr.Append("    QP_T_UserInfo.InterID as CTypeId,");
            sbr.Append("    QP_T_UserInfo.FullName as phone,");
            sbr.Append("    UserMobileSystemcode as FaxNumber,");

            sbr.Append("    MobilePhone as MobilePhone,");
            sbr.Append("    explain as explain");
            sbr.Append(" from qp_t_useraccesslog");
            sbr.Append(string.Format("    left join QP_T_UserInfo on qp_t_useraccesslog.Btype = QP_T_UserInfo.InterID{0}  )a where RowNumber between {1} and {2} ", Btype, page + 1, page + pagesize));
            dt = SQLDBManger.getDbHelper(DBName).Query(sbr.ToString()).Tables[0];
            // Post-processing runs only on the rows of the returned page, so two adjacent rows
            // that fall on different pages are never compared.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (!string.IsNullOrEmpty(dt.Rows[i]["TimeNo"].ToString()))
                {
                    // Accuracy is overwritten with the visit length from SignTime to TimeNo in
                    // minutes, rounded by the "0" format. For example, SignTime 09:00 and TimeNo
                    // 09:45 give "45分钟".
                    TimeSpan ts = Convert.ToDateTime(dt.Rows[i]["TimeNo"]) - Convert.ToDateTime(dt.Rows[i]["SignTime"]);
                    dt.Rows[i]["Accuracy"] = ts.TotalMinutes.ToString("0") + "分钟";
                    // The i guard keeps i+1 inside the table. The next row gets an interval when
                    // it has the same CTypeId, a different FaxNumber and a SignTime on the same
                    // calendar date.
                    if (i != dt.Rows.Count - 1 && dt.Rows[i]["CTypeId"].ToString() == dt.Rows[i + 1]["CTypeId"].ToString() && dt.Rows[i]["FaxNumber"].ToString() != dt.Rows[i + 1]["FaxNumber"].ToString() && Convert.ToDateTime(dt.Rows[i]["SignTime"].ToString()).ToString("yyyy-MM-dd") == Convert.ToDateTime(dt.Rows[i + 1]["SignTime"].ToString()).ToString("yyyy-MM-dd"))
                    {
                        // The interval is the next row's SignTime minus this row's TimeNo. For
                        // example, TimeNo 10:30 and a next SignTime of 11:10 give "40分钟".
                        ts = Convert.ToDateTime(dt.Rows[i + 1]["SignTime"]) - Convert.ToDateTime(dt.Rows[i]["TimeNo"]);
                        dt.Rows[i + 1]["IntervalTime"] = ts.TotalMinutes.ToString("0") + "分钟";
                    }
                }
            }
            return dt;
        }
        /// <summary>
        /// 入库人员
        /// </summary>
        /// <param name="fullname">人员名称</param>
        /// <param name="loginname">登录名</param>
        /// <param name="usercode">员工编码</param>
        /// <param name="DBName">数据库名称</param>
        /// <returns></returns>
        public override DataTable GetCollectionInfoList(string fullname, string loginname, string usercode, string DBName)
        {
            string Where = string.Empty;
            if (!string.IsNullOrEmpty(fullname))
            {
                Where = string.Format("{0} and ms.FullName='{1}'", Where, EscapeSqlLiteral(fullname));
            }
            if (!string.IsNullOrEmpty(loginname))
            {
                Where = string.Format("{0} and ms.LoginName='{1}'", Where, EscapeSqlLiteral(loginname));
            }
            if (!string.IsNullOrEmpty(usercode))
            {
                Where = string.Format("{0} and ms.UserCode='{1}'", Where, EscapeSqlLiteral(usercode));
            }
            StringBuilder sb = new StringBuilder();
            sb.Append("select ms.InterID,ms.FullName");
            sb.Append(" from Sh_T_InvCollectionSh cs");
            sb.Append(" left join QP_T_UserInfo ms on ms.InterID = cs.StaffID");
            // Only collection rows with RecStatus 1 and a Checker above zero are returned. The
            // left join gives NULL InterID and FullName where no user matches StaffID.
            sb.Append(" where cs.RecStatus=1 and cs.Checker>0" + Where);
            return SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }
        /// <summary>
        /// 删除采集任务单据
        /// </summary>
        /// <param name="nub">采集单据编码</param>
        /// <param name="DBName">数据库名称</param>
        /// <returns></returns>
        public override int DeleteCollectionInfo(string nub, string DBName)
        {

            // Deletes every row that carries this TaskNo. The return value is whatever
            // ExcueNoQuery reports for the statement.
            string sql = string.Format("delete from QP_T_TaskCardCommShSub  where TaskNo='{0}'", EscapeSqlLiteral(nub));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);

        }

        /// <summary>
        /// Doubles each single quote so the value stays inside a '...' literal; for example, a'b
        /// becomes a''b. Null passes through as null.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Parses with the invariant culture and float style, so "1.5" gives 1.5 and "1e3" gives
        /// 1000. "1,5" throws a FormatException instead of producing SQL text.
        /// </summary>
        private static string ToSqlDecimal(string value)
        {
            return decimal.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }
    }
}
