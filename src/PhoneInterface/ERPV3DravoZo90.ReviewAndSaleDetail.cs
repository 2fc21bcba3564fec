/*
 * Serves three phone-interface requests against the database named by DbName, each reached through
 * SQLDBManger.getDbHelper. Bill audit passes its arguments to the stored procedure P_BillAudStat.
 * The sale detail report builds one SQL string over v3_SaleDetail and adds permission filters.
 * Those filters depend on values that getUserPower writes into PNum, BNum and ENum and into the
 * instance fields KNum, ANum and SNum. The sales summary runs ExecProcedure twice and merges the
 * trimmed results into one table.
 */
using DBUtility.DBManager;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO.Compression;
using System.Runtime.CompilerServices; 
using System.Text;

namespace DBUtility.PhoneInterface
{
    public partial class ERPV3DravoZo90 : BasePhoneInterface
    {
        #region 审核/反审核
        /// <summary>
        /// 审核/反审核
        /// </summary>
        public override bool GetReview(string DbName, string STypeID_, string OperatorId, string nBillID, string AudStat, string AudExplain, string BillIndexType, string strReturnBillCode)
        {
            string strBillTypeid = Billtype.GetBillTypeid(BillIndexType, EditionName);
            // A lookup result that is blank or only whitespace falls back to the raw index type.
            if (string.Equals(strBillTypeid.Trim(), ""))
            {
                strBillTypeid = BillIndexType;
            }
            // Whatever index type comes in, the procedure receives "104" here.
            if ((BillIndexType != "83") && (BillIndexType != "86") && (BillIndexType != "104"))
            {
                BillIndexType = "104";
            }
            else
            {
                BillIndexType = "104";
            }

            // The six values are bound by parameter name to P_BillAudStat.
            IDataParameter[] param = new IDataParameter[6];
            param[0] = new SqlParameter("OperatorId", OperatorId);
            param[1] = new SqlParameter("nBillID", nBillID);
            param[2] = new SqlParameter("AudStat", AudStat);
            param[3] = new SqlParameter("AudExplain", AudExplain);
            param[4] = new SqlParameter("BillIndexType", BillIndexType);
            param[5] = new SqlParameter("strReturnBillCode", strReturnBillCode);
            // The method returns exactly what IsRunProcedure reports.
            if (SQLDBManger.getDbHelper(DbName).IsRunProcedure("P_BillAudStat", param))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion

        #region 售卖明细表
        /// <summary>
        /// 售卖明细表
        /// </summary>
        /// <param name="DbName">数据库</param>
        /// <param name="SortID">排序方式</param>
        /// <param name="STypeID_">单据1,是2,不是3,全部</param>
        /// <param name="BeginDate">开始时间</param>
        /// <param name="EndDate">结束时间</param>
        /// <param name="KTypeID_">仓库1,是2,不是3,全部</param>
        /// <param name="PTypeID_">单品1,是2,不是3,全部</param>
        /// <param name="ETypeID">工号1,是2,不是3,全部</param>
        /// <param name="BTypeID_">客户1,是2,不是3,全部</param>
        /// <param name="UserId">用户ID</param>
        public override DataTable GetSaleDetailReport(string DbName, string SortID, string STypeID_, string BeginDate, string EndDate, string KTypeID_, string PTypeID_, string ETypeID, string BTypeID_, string UserId, string PNum, string BNum, string ENum, int NotZreo)
        {
            // getUserPower can overwrite the PNum, BNum and ENum passed by the caller. A value of
            // "0" for any of them means that no restriction of that kind is applied below.
            getUserPower(DbName, UserId, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            DataTable dt = new DataTable();

            StringBuilder strSql = new StringBuilder();
            // STypeID_ is appended as written after m.BillTag, so it must carry its own operator
            // and value. For example, "= 1" yields " and m.BillTag = 1".
            string STypeID = string.IsNullOrEmpty(STypeID_) ? "" : " and m.BillTag " + STypeID_;
            string ETypeID1 = "";
            string ETypeWhere = "";
            string PTypeID, BTypeID, PTypeWhere, BTypeWhere;
            string KTypeID = string.Empty;
            // Single quotes are doubled so the value fits inside a SQL string literal. For
            // example, O'Neil becomes O''Neil.
            string safeUserId = (UserId ?? "").Replace("'", "''");
            string safeBeginDate = (BeginDate ?? "").Replace("'", "''");
            string safeEndDate = (EndDate ?? "").Replace("'", "''");
            // User "1" gets no permission filtering: every filter becomes the plain Flag test and
            // no join is added.
            if (string.Equals(UserId, "1"))
            {
                PTypeID = "(m.Flag=1 or m.Flag=0)";
                PTypeWhere = "(m.Flag=1 or m.Flag=0)";
                KTypeID = "(m.Flag=1 or m.Flag=0)";
                BTypeID = "(m.Flag=1 or m.Flag=0)";
                BTypeWhere = "";
            }
            else
            {
                if (string.Equals(PNum, "0"))
                {
                    PTypeID = "(m.Flag=1 or m.Flag=0)";
                    PTypeWhere = "(m.Flag=1 or m.Flag=0)";
                    KTypeID = "(m.Flag=1 or m.Flag=0)";
                }
                else
                {
                    // Keeps a row only if some v3_InitialValue row for this item holds a
                    // comma-wrapped list that contains ",ptypeid,". For example, ptypeid 25
                    // matches ",3,25,7,". Rows whose nvalue equals the user id are excluded.
                    PTypeID = "exists(select a.nvalue from v3_InitialValue a where a.Item='1384857' and a.nValue like '%,'+convert(varchar,m.ptypeid)+',%' and a.nvalue<>'" + safeUserId + "')";
                    PTypeWhere = "(m.Flag=1 or m.Flag=0)";
                    KTypeID = "(m.Flag=1 or m.Flag=0)";
                }

                if (string.Equals(BNum, "0"))
                {
                    BTypeID = "(m.Flag=1 or m.Flag=0)";
                    BTypeWhere = "";
                }
                else
                {
                    BTypeID = "exists(select a.nvalue from v3_InitialValue a where a.item='1384898' and a.nvalue like '%,'+convert(varchar,m.btypeid)+',%' and a.nvalue<>'" + safeUserId + "')";
                    // The trailing "and " is needed because BTypeWhere is placed directly before
                    // "(m.Flag=1 or m.Flag=0)" further down; an empty value leaves only that
                    // clause.
                    BTypeWhere = "(m.Flag=1 or m.Flag=0) and ";
                }
                if (string.Equals(ENum, "0"))
                {
                    ETypeID1 = "";
                }
                else
                {
                    // t_Sell is joined on feeid so that ETypeWhere can test t.etypeid. When ENum
                    // is "0", both strings stay empty.
                    ETypeID1 = "left join t_Sell t on m.feeid=t.feeid ";
                    ETypeWhere = " and exists(select a.nvalue from v3_InitialValue a where a.item='1485572' and a.nvalue like '%,'+convert(varchar,t.etypeid)+',%' and a.nvalue<>'" + safeUserId + "')";
                }
            }

            strSql.Append("select m.BILLID,m.FeeID,m.BillCode,m.BillDate,m.BillTag,m.BillTagName,m.BTypeID,m.BTypeName,");
            strSql.Append(" m.CorrespondID,m.CorrespondName,m.TotalQty,m.TotalAmount,m.PTypeID,m.PTypeName,m.Material,m.Sid,");
            // PFlag is 1 when the product permission condition holds and Flag is at least 0. For
            // user "1", any row with Flag 0 or 1 gets PFlag 1.
            strSql.Append(" m.ETypeID,m.ETypeName,m.MTypeNameTree,(case when " + PTypeID + " and ");
            strSql.Append("m.Flag>=0 then 1 else 0 end) as PFlag,");
            strSql.Append(" m.KTypeID,m.KTypeName,m.ServiceStaff, m.Qty,m.Amount,m.Price,m.Remark, m.Supplier,m.SReturnQty,m.SAmount, ");
            strSql.Append("m.Source from (");
            strSql.Append("select * from v3_SaleDetail");
            strSql.Append(") m ");
            // "where 1=1" lets every later condition begin with " and" whether or not the join or
            // ETypeWhere is present.
            strSql.Append(" " + ETypeID1 + " where 1=1 ");
            strSql.Append(" and 1=1");
            strSql.Append(" " + ETypeWhere);
            strSql.Append(" ");

            //////////// 查询条件设置 start
            strSql.Append(" and m.BillDate>='" + safeBeginDate + "' and m.BillDate<='" + safeEndDate + "'");

            //商品
            strSql.Append(" and m.PTypeID " + PTypeID_ + " and m.BTypeID " + BTypeID_ + " ");

            //仓库
            strSql.Append(" and m.KTypeID " + KTypeID_ + " and m.ETypeID " + ETypeID + " ");

            // The permission pieces join here. PTypeWhere and KTypeID are always the Flag test,
            // while BTypeID may be an exists clause.
            strSql.Append(" and " + PTypeWhere + " and " + BTypeID + " and ");

            // STypeID is empty when STypeID_ is null or empty, which leaves bill tags unfiltered.
            strSql.Append(" " + KTypeID + " and " + BTypeWhere + "(m.Flag=1 or m.Flag=0)" + STypeID + " ");
            //////////// 查询条件设置 end

            return SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }
        #endregion

        #region 销售单货号店别导购员 业绩统计报表
        /// <summary>
        /// 销售单货号店别导购员 业绩统计报表
        /// </summary>
        public override DataTable GetSaleInfo(string DbName, string StypeId, string Cmode, string Operatorid)
        {
            StringBuilder build = new StringBuilder();
            DataTable dt = new DataTable();
            Dictionary<string, object> dic = new Dictionary<string, object>();
            string myDateTime = "";
            DateTime currentTime = System.DateTime.Now;
            myDateTime = currentTime.ToString("yyyy.MM.dd HH:mm:ss");

            /** v1,v2  合并**/
            dt = this.ExecProcedure(DbName, StypeId, Cmode, Operatorid, "Material").Copy();
            // myOrder marks where a row came from: "0" for Material rows and "1" for ServiceStaff
            // rows.
            DataColumn dc = dt.Columns.Add("myOrder", Type.GetType("System.String"));
            foreach (DataRow d in dt.Rows)
            {
                d["myOrder"] = "0";
            }
            if (dt.Rows.Count > 0)
            {
                // The loop walks backward so that RemoveAt does not shift rows not yet checked.
                // Only rows whose Material matches row 0 survive. For example, A, B, A keeps rows
                // 0 and 2.
                for (int n = dt.Rows.Count - 1; n >= 0; n--)
                {

                    if (dt.Rows[n]["Material"].ToString() != dt.Rows[0]["Material"].ToString())
                    {
                        dt.Rows.RemoveAt(n);
                    }
                }
            }

            // The ServiceStaff result is trimmed the same way, keeping only rows whose
            // ServiceStaff matches its first row.
            DataTable dt2 = this.ExecProcedure(DbName, StypeId, Cmode, Operatorid, "ServiceStaff").Copy();
            DataColumn dc2 = dt2.Columns.Add("myOrder", Type.GetType("System.String"));
            foreach (DataRow d in dt2.Rows)
            {
                d["myOrder"] = "1";
            }
            if (dt2.Rows.Count > 0)
            {
                for (int n = dt2.Rows.Count - 1; n >= 0; n--)
                {

                    if (dt2.Rows[n]["ServiceStaff"].ToString() != dt2.Rows[0]["ServiceStaff"].ToString())
                    {
                        dt2.Rows.RemoveAt(n);

                    }
                }

            }

            // At most one ServiceStaff row is appended, after all the kept Material rows. If the
            // second query is empty, the Material rows are returned alone.
            if (dt2.Rows.Count > 0)
            {
                dt.ImportRow(dt2.Rows[0]);
            }

        return dt;
        }
        #endregion
    }
}
