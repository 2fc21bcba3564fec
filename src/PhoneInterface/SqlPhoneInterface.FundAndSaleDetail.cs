/*
 * Builds report queries against the database chosen by DbName and returns each result as a
 * DataTable. Three methods build SQL text by appending fragments fetched from StringTable by
 * numeric key, with caller values passed through EscapeSqlLiteral spliced in between. They run
 * that text with sql_table on the helper that SQLDBManger.getDbHelper returns for DbName. The
 * first two methods call getUserPower first, and the ref values it leaves behind decide which
 * alternative fragments go into the statement. The last method adjusts a bill type ID and sends
 * every input as a SqlParameter to a stored procedure through RunProcedure.
 */
using DBUtility.DBManager;
using Model;
using Support;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
namespace DBUtility.PhoneInterface
{
    public partial class SqlPhoneInterface : BasePhoneInterface
    {
        /// <summary>
        /// 销售明细通用报表(单据明细)
        /// </summary>
        /// <param name="DbName">数据库名称</param>
        /// <param name="SortID">分类ID</param>
        /// <param name="STypeID_">单据类型</param>
        /// <param name="BeginDate">起始日期</param>
        /// <param name="EndDate">终止日期</param>
        /// <param name="KTypeID_">仓库ID</param>
        /// <param name="PTypeID_">商品ID</param>
        /// <param name="ETypeID">业务员名称</param>
        /// <param name="BTypeID_">往来单位ID</param>
        /// <param name="UserId">操作员ID</param>
        /// <param name="PNum">商品权限</param>
        /// <param name="BNum">客户权限</param>
        /// <param name="ENum">职员权限</param>
        /// <returns></returns>
        public override DataTable GetSaleDetaillxReport(string DbName, string SortID, string STypeID_, string BeginDate,
            string EndDate, string KTypeID_, string PTypeID_, string ETypeID, string BTypeID_, string UserId,
            string PNum, string BNum, string ENum)
        {
            // PNum, BNum and ENum arrive as arguments but are passed by ref, together with the
            // class-level KNum, ANum and SNum. The tests below therefore see whatever getUserPower
            // leaves in them, not necessarily what the caller passed.
            getUserPower(DbName, UserId, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            DataTable tb = new DataTable();
            StringBuilder strSql = new StringBuilder();
            string sqlArea, sqlB, sqlOrder, sqlOrder2;
            string sqlType = string.Empty;
            // When PNum equals the marker string at key 13187, the area, order and type fragments
            // come as a fixed set. Otherwise the area fragment is built around the escaped UserId,
            // and different order and type fragments are used.
            if (PNum == StringTable.GetString2(13187))
            {
                sqlArea = StringTable.GetString2(1384011);
                sqlOrder = StringTable.GetString2(1384030);
                sqlType = StringTable.GetString2(1384069);
            }
            else
            {
                sqlArea = StringTable.GetString2(1349101) + EscapeSqlLiteral(UserId) + StringTable.GetString2(75);
                sqlOrder = StringTable.GetString2(1384106);
                sqlType = StringTable.GetString2(1384147);
            }
            // BNum is tested against the same marker, independently of PNum. On a match, sqlOrder2
            // stays empty, so the last append puts nothing between sqlType and the closing
            // fragment.
            if (BNum == StringTable.GetString2(13187))
            {
                sqlB = StringTable.GetString2(195639);
                sqlOrder2 = "";
            }
            else
            {
                // In the non-matching case, sqlB wraps the escaped UserId in fixed fragments, and
                // sqlOrder2 gets its own fragment.
                sqlB = StringTable.GetString2(1384184) + EscapeSqlLiteral(UserId) + StringTable.GetString2(3548);
                sqlOrder2 = StringTable.GetString2(2030845);
            }
            // The statement is the concatenation of these appends in exactly this order. The
            // computed pieces sit at fixed positions, so moving an append changes the SQL text.
            strSql.Append(StringTable.GetString2(2783477));
            strSql.Append(StringTable.GetString2(2783725));
            strSql.Append(StringTable.GetString2(2783879) + sqlArea);
            strSql.Append(StringTable.GetString2(2783996));
            strSql.Append(StringTable.GetString2(2784354));
            strSql.Append(StringTable.GetString2(1386536));
            strSql.Append(StringTable.GetString2(2784542));
            strSql.Append(StringTable.GetString2(2784896));
            strSql.Append(StringTable.GetString2(2785254));
            strSql.Append(StringTable.GetString2(2785410));
            strSql.Append(StringTable.GetString2(2785580));
            strSql.Append(StringTable.GetString2(2785701));
            // Dates and IDs are inserted as escaped text between fragments rather than as typed
            // parameters. Their format must therefore be what the surrounding SQL fragments
            // expect.
            strSql.Append(StringTable.GetString2(1388528) + EscapeSqlLiteral(BeginDate) + StringTable.GetString2(1388567) + EscapeSqlLiteral(EndDate) + StringTable.GetString2(3548));
            strSql.Append(StringTable.GetString2(1388606) + EscapeSqlLiteral(PTypeID_) + StringTable.GetString2(1388647) + EscapeSqlLiteral(BTypeID_) + StringTable.GetString2(1388700));
            strSql.Append(StringTable.GetString2(2785883) + EscapeSqlLiteral(KTypeID_) + StringTable.GetString2(2785926) + EscapeSqlLiteral(ETypeID) + StringTable.GetString2(1388700));
            strSql.Append(StringTable.GetString2(1388831) + sqlOrder + sqlB);
            strSql.Append(StringTable.GetString2(392340) + sqlType + sqlOrder2 + StringTable.GetString2(2785973));
            // sql_table receives the empty table, and its return value replaces tb, so the caller
            // gets whatever the helper returns.
            tb = SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), tb);
            return tb;
        }

        /// <summary>
        /// 6、往来对账单--客户对账单--按业务往来类型分类查询
        /// </summary>
        /// <param name="DbName">账套名</param>
        /// <param name="BeginDate">起始时间</param>
        /// <param name="EndDate">终止时间</param>
        /// <param name="STypeID">单据类型ID号</param>
        /// <param name="ATypeID_">帐类Id集合</param>
        /// <param name="UserID">操作员</param>
        /// <param name="dtTotal">合计数据集</param>
        /// <returns>返回的账目信息集</returns>
        public override System.Data.DataTable GetATypeTotalDetailList(string DbName, string BeginDate, string EndDate, string STypeID_,
            string ATypeID_, string UserID, ref System.Data.DataTable dtTotal)
        {
            //根据操作员工号查出其数据权限
            getUserPower(DbName, UserID, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            // ANum here is the class-level value written by the getUserPower call just above, not
            // a parameter of this method.
            StringBuilder strSql = new StringBuilder();
            string sqlItem = "";
            string sqlBalanceDate = "";

            //判断核算项目编号权限是否具有权限
            if (UserID == StringTable.GetString2(28461))
            {
                sqlItem = StringTable.GetString2(2786030);
                sqlBalanceDate = "";
            }
            else
            {
                // The outer test compares UserID with one specific value at key 28461. A match
                // there gives the same result as ANum matching the marker: the fragment at key
                // 2786030 and no balance-date clause.
                if (ANum == StringTable.GetString2(13187))
                {
                    sqlItem = StringTable.GetString2(2786030);
                    sqlBalanceDate = "";
                }
                else
                {
                    //如果不是系统管理员操作，判断核算项目编号权限
                    sqlItem = StringTable.GetString2(2786053);
                    sqlBalanceDate = StringTable.GetString2(1668037) + EscapeSqlLiteral(UserID) + StringTable.GetString2(4510);
                }

            }

            strSql.Append(StringTable.GetString2(2786327));
            strSql.Append(StringTable.GetString2(2786925));
            strSql.Append(StringTable.GetString2(2787367));
            strSql.Append(StringTable.GetString2(2787521));
            strSql.Append(StringTable.GetString2(2787741) + sqlItem + StringTable.GetString2(2787915));
            // The date range is spliced in through EscapeSqlLiteral between fixed fragments, in
            // the same statement line as the ATypeID_ set.
            strSql.Append(StringTable.GetString2(2788020) + ATypeID_ + StringTable.GetString2(2788043) + EscapeSqlLiteral(BeginDate) + StringTable.GetString2(2057797) + EscapeSqlLiteral(EndDate) + StringTable.GetString2(1796287));
            // sqlBalanceDate is empty on both unrestricted paths, so this append then adds only
            // its fixed fragment.
            strSql.Append(StringTable.GetString2(2788118) + sqlBalanceDate);
            strSql.Append(StringTable.GetString2(2788264));
            strSql.Append(StringTable.GetString2(2788580));
            DataTable dt = new DataTable();
            dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
            return dt;
        }

        /// <summary>
        /// 批号库存查询
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="KTypeid"></param>
        /// <param name="PTypeid"></param>
        /// <returns></returns>
        public override System.Data.DataTable GetGoodsNumber(string DbName, string KTypeid, string PTypeid)
        {
            DataTable dt = new DataTable();
            string sqlWhere = "";
            // The checks below call ToString on each ID, so a null PTypeid or KTypeid throws. An
            // empty or whitespace-only ID simply leaves its filter out.
            StringBuilder strSql = new StringBuilder();

            //商品
            if (!PTypeid.ToString().Trim().Equals(""))
            {
                // The product clause is added before the warehouse clause. With both IDs given,
                // sqlWhere holds the product clause followed by the warehouse clause; with both
                // blank, it stays empty.
                sqlWhere = sqlWhere + StringTable.GetString2(1300956) + EscapeSqlLiteral(PTypeid) + StringTable.GetString2(1300991);
            }
            //仓库
            if (!KTypeid.ToString().Trim().Equals(""))
            {
                sqlWhere = sqlWhere + StringTable.GetString2(1301004) + EscapeSqlLiteral(KTypeid) + StringTable.GetString2(4510);
            }

            strSql.Append(StringTable.GetString2(2759063));
            strSql.Append(StringTable.GetString2(2759251));
            strSql.Append(StringTable.GetString2(2759443));
            strSql.Append(StringTable.GetString2(2759627));
            strSql.Append(StringTable.GetString2(2759763));
            strSql.Append(StringTable.GetString2(2759860));
            // sqlWhere ends the statement after the fragment at key 3522. When it is empty, only
            // that fragment is appended.
            strSql.Append(StringTable.GetString2(3522) + sqlWhere);

            dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);

            return dt;
        }

        #region 未审批单据统计查询用到
        /// <summary>
        /// 未审批单据统计查询
        /// </summary>
        /// <param name="DbName">账套名</param>
        /// <param name="STypeID_">单据类型集合，检测单没有单据类型，提交时如果查询检测单时则传空字符串。</param>
        /// <param name="OperatorId">操作员报表权限ID</param>
        /// <param name="StartDate">单据起始时间</param>
        /// <param name="EndDate">单据结束时间</param>
        /// <param name="BillCode">单号</param>
        /// <param name="BillTypeID">单据类型ID</param>
        /// <param name="Comment">摘要</param>
        /// <param name="AudState">审核状态：未审批，审批中，审批通过。</param>
        /// <returns></returns>
        public override System.Data.DataTable GetNoApproved(string DbName, string STypeID_, string OperatorId, string StartDate, string EndDate, string BillCode, string BillTypeID, string Comment, string AudState)
        {
            #region 判断查询单据类型


            //修正数据库单据查询
            string sql = Billtype.GetBillTypeid(BillTypeID, EditionName);
            // Billtype.GetBillTypeid translates the caller's BillTypeID for the current
            // EditionName. A blank or whitespace-only result counts as no translation, so the
            // caller's value is kept.
            if (sql.Trim() == "")
            {
                // ReferenceEquals matches only the exact StringHolder.EmptyMarker instance, not an
                // equal string, and turns it into an empty string.
                if (ReferenceEquals(BillTypeID, StringHolder.EmptyMarker))
                {
                    BillTypeID = "";
                }
                sql = BillTypeID;
            }
            else
            {
                // A non-blank translation replaces BillTypeID for every step below.
                BillTypeID = sql;
            }

            // These are separate if statements, not an else chain, so each one tests the value
            // left by the ones above. A value rewritten by one check is still compared against
            // every later key.
            if (BillTypeID == StringTable.GetString2(805))
            {
                BillTypeID = StringTable.GetString2(2204);
            }
            if (BillTypeID == StringTable.GetString2(2290))
            {
                BillTypeID = StringTable.GetString2(2171);
            }
            if (BillTypeID == StringTable.GetString2(921))
            {
                BillTypeID = StringTable.GetString2(921);
            }
            if (BillTypeID == StringTable.GetString2(665))
            {
                BillTypeID = StringTable.GetString2(665);
            }
            if (BillTypeID == StringTable.GetString2(2287))
            {
                BillTypeID = StringTable.GetString2(2164);
            }
            if (BillTypeID == StringTable.GetString2(2483))
            {
                BillTypeID = StringTable.GetString2(2211);
            }
            if (BillTypeID == StringTable.GetString2(1307898))
            {
                BillTypeID = StringTable.GetString2(2218);
            }
            #endregion

            // Every input is bound as a SqlParameter value rather than concatenated into SQL text,
            // which is why none of them goes through EscapeSqlLiteral. The parameter names come
            // from StringTable keys.
            IDataParameter[] parameters = new IDataParameter[]{    
            #region
                    new SqlParameter(StringTable.GetString2(1307706), OperatorId),//操作员ID
                    new SqlParameter(StringTable.GetString2(1307905), StartDate),  //单据起始时间
                    new SqlParameter(StringTable.GetString2(1307926), EndDate),     //单据结束时间
                    new SqlParameter(StringTable.GetString2(1307943), BillCode),     //单据号
                    new SqlParameter(StringTable.GetString2(1307962), BillTypeID),//单据类型ID
                    new SqlParameter(StringTable.GetString2(1307985), STypeID_),     //单据类型选择判断
                    new SqlParameter(StringTable.GetString2(1308002), Comment),    //摘要
                    new SqlParameter(StringTable.GetString2(1308019), AudState)   //单据状态
            #endregion
                };

            DataTable dt = new DataTable();
            // The stored procedure named by key 1567942 runs with these eight parameters, and the
            // table that RunProcedure returns is passed straight back to the caller.
            return SQLDBManger.getDbHelper(DbName).RunProcedure(StringTable.GetString2(1567942), parameters, dt);
        }
        #endregion
    }
}
