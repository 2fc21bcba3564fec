/*
 * Carries out a mobile-side audit request for one bill against the database named by DbName. Any
 * audit status other than "0" returns true at once; status "0" normalizes the bill type code,
 * picks a class code for it, and then queries pli_invoice_25 and pli_pacstockbill_24 to choose
 * between calling CMUnAuditing and running the stored procedure
 * #SO_PAC_PendingAudit_CreatedisBill. Every query goes through SQLDBManger.getDbHelper(DbName) and
 * reads only the first returned table. The original type code filters the queries, while the
 * normalized code goes to CMUnAuditing and the procedure. When a lookup finds no rows and no other
 * branch applies, the result stays false.
 */
using DBUtility.DBManager;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace DBUtility.PhoneInterface
{
    partial class BillAuditPhoneInterface : BasePhoneInterface
    {
        /// <summary>
        /// 手机端 内对账对反冲发货单审核
        /// 下推采购入库 红冲入库
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="STypeID_"></param>
        /// <param name="OperatorId"></param>
        /// <param name="nBillID"></param>
        /// <param name="AudStat"></param>
        /// <param name="AudExplain"></param>
        /// <param name="BillIndexType"></param>
        /// <param name="strReturnBillCode"></param>
        /// <returns></returns>
        public override bool GetReview(string DbName, string STypeID_, string OperatorId, string nBillID, string AudStat, string AudExplain, string BillIndexType, string strReturnBillCode)
        {
            #region 判断单据类型
            // Looks the type up by edition name and falls back to the raw BillIndexType when the
            // lookup yields only whitespace.
            string strBillType = Billtype.GetBillTypeid(BillIndexType, EditionName);
            //根据版本名称判断出单据类型 如果没找到单据类型就按 单据类型及名称查询单据
            if (strBillType.Trim() == "")
                strBillType = BillIndexType;
            #endregion
            // Starts false, so every branch that assigns nothing (an empty lookup, an empty
            // candidate list) ends up returning false.
            bool IsSuccess = false;
            #region 审核
            // Only the exact string "0" reaches the database work below; any other value,
            // including an empty string, reports success without any query or update.
            if (AudStat != "0")
            {
                IsSuccess = true;
                return IsSuccess;
            }
            #endregion
            #region 销售发货单
            else
            {
                // Keeps the code as received, because BillIndexType is overwritten just below and
                // the queries must still match the stored code.
                string BillIndexTypeS = BillIndexType;
                string StrClassType = "";


                // For example, "SL3206" becomes "s3001" here and then picks up the s3001 class
                // code further down, while BillIndexTypeS stays "SL3206".
                if (BillIndexType == "SL3206" || BillIndexType == "s3001")
                {
                    BillIndexType = "s3001";
                }
                if (BillIndexType == "SL3210" || BillIndexType == "sj3001")
                {
                    BillIndexType = "sj3001";
                }
                // Codes matched by none of these checks leave StrClassType as an empty string, and
                // that empty value is what CMUnAuditing receives.
                if (BillIndexType == "SL3217")
                {
                    StrClassType = "CMN1706100656f0d120";
                }
                if (BillIndexType == "SL3210PR")
                {
                    StrClassType = "CMN170650c66360b680";
                }
                if (BillIndexType == "SL3406")
                {
                    StrClassType = "CMN1705035013409050";
                }


                if (BillIndexType == "SL3407")
                {
                    StrClassType = "CMN17030216a4c1d8c1";
                }


                if (BillIndexType == "sj3001")
                {
                    StrClassType = "CMN1706100602adfd87";
                }
                if (BillIndexType == "s3001")
                {
                    StrClassType = "CMN170603498cc93858";
                }

                if (BillIndexType == "SL3216PR")
                {
                    StrClassType = "CMN170415190c98905e";
                }
                if (BillIndexType == "SL3216TH")
                {
                    StrClassType = "CMN1704152212d49634";
                }
                if (BillIndexType == "SL3207")
                {
                    StrClassType = "CMN1706100600dce01a";
                }
                if (BillIndexType == "SL4204")
                {
                    StrClassType = "CMN170305004649c111";
                }

                #region 是否存在 生成的反冲单
                // Each value is passed through SqlText before being formatted into the statement;
                // the same pattern is used for every query in this method.
                string ssqlyz = string.Format("select BillStatus from pli_invoice_25 where cuser='{0}' and cbilltype='{1}' and ReferenceBillID='{2}'", SqlText(OperatorId), SqlText(BillIndexTypeS), SqlText(nBillID));
                DataTable dt = SQLDBManger.getDbHelper(DbName).Query(ssqlyz).Tables[0];
                #endregion
                #region 如果存在 撤销审核
                // Any matching row, whatever its BillStatus, sends the request to CMUnAuditing,
                // and the source-bill checks below are skipped.
                if (dt.Rows.Count > 0)
                {
                    IsSuccess = CMUnAuditing(DbName, nBillID, BillIndexType, OperatorId, AudExplain, StrClassType, AudStat);
                }
                #endregion
                #region 如果不存在 根据单据编号查询源头单据
                else
                {
                    // 根据单据编号找 反冲入库单的源头单据
                    string sql = string.Format(@"select pk.SourceBillID from pli_pacstockbill_24 where pk.dnote='{0}' and dr=0", SqlText(BillIndexTypeS));
                    // The rows of this result decide between the several-source branch and the
                    // single-source branch.
                    DataTable dt1 = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
                    // No source rows means nothing is done and false is returned.
                    if (dt1.Rows.Count > 0)
                    {
                        #region 如果存在多个源头单据 (例如 多笔退料下推采购入库 会存在多个源头单据)
                        // Several source rows can exist, for example when several material returns
                        // were pushed down into one purchase receipt.
                        if (dt1.Rows.Count > 1)
                        {
                            // These detail rows form the candidate list that the loop below
                            // narrows down.
                            string sqlmx = string.Format("select SourceBillID, dnote, vsourcecode from pli_invoice_line_25 where cuser='{0}' and pk.dnote='{1}' and ReferenceBillID='{2}' and dr=0", SqlText(OperatorId), SqlText(BillIndexTypeS), SqlText(nBillID));
                            DataTable tocomfire = SQLDBManger.getDbHelper(DbName).Query(sqlmx).Tables[0];
                            #region 如果生产退料扫描两笔以上 就要判断单号是否一致
                            if (tocomfire.Rows.Count > 0)
                            {
                                // Walks the candidates and drops each one whose source bill exists
                                // in pli_pacstockbill_24 and already has at least one matching
                                // pli_invoice_25 row.
                                for (int i = 0; i < tocomfire.Rows.Count; i++)
                                {
                                    string sqlss = string.Format(@"select pk.dnote from pli_pacstockbill_24 where pk.SourceBillID='{0}' and pk.dnote='{1}'", SqlText(tocomfire.Rows[i]["SourceBillID"].ToString()), SqlText(tocomfire.Rows[i]["dnote"].ToString()));
                                    DataTable dtss = SQLDBManger.getDbHelper(DbName).Query(sqlss).Tables[0];
                                    if (dtss.Rows.Count > 0)
                                    {
                                        string sql1 = string.Format("select count(1) from {0} where pk.SourceBillID='{1}' and pk.vsourcecode='{2}' and pk.dnote='{3}' and dr=0", "pli_invoice_25", SqlText(tocomfire.Rows[i]["SourceBillID"].ToString()), SqlText(tocomfire.Rows[i]["vsourcecode"].ToString()), SqlText(tocomfire.Rows[i]["dnote"].ToString()));
                                        DataTable dtsse = SQLDBManger.getDbHelper(DbName).Query(sql1).Tables[0];
                                        // count(1) always yields a single row, so the first cell
                                        // is read without a row check.
                                        int ccc = int.Parse(dtsse.Rows[0][0].ToString());
                                        if (ccc >= 1)
                                        {
                                            // After RemoveAt the next row shifts into index i, so
                                            // i is stepped back; with rows A, B, C and A removed
                                            // at i=0, i becomes -1 and the loop increment checks B
                                            // at index 0.
                                            tocomfire.Rows.RemoveAt(i);
                                            i--;
                                        }
                                    }
                                }
                            }
                            #endregion
                            // If every candidate was dropped there is nothing left to audit, and
                            // false is returned.
                            if (tocomfire.Rows.Count == 0)
                                return IsSuccess;
                            // Only the first remaining candidate is used; column 0 is its
                            // SourceBillID.
                            string sql2 = string.Format("select pk.SourceBillID from pli_invoice_line_25 where pk.dnote='{0}' and ReferenceBillID='{1}' and pk.SourceBillID='{2}'", SqlText(BillIndexTypeS), SqlText(nBillID), SqlText(tocomfire.Rows[0][0].ToString()));
                            DataTable dt2 = SQLDBManger.getDbHelper(DbName).Query(sql2).Tables[0];
                            if (dt2.Rows.Count > 0)
                            {
                                // The timestamp is sent as DateTime.ToString(), so its text
                                // follows the current culture's format.
                                DateTime aa = DateTime.Now;
                                // Fixed type "so3401" plus the normalized type, operator, audit
                                // status and remark are what the procedure receives; the two later
                                // calls build the same set.
                                SqlParameter[] sp =
                                    {
                                        new SqlParameter("ls_cbilltype","so3401"),   //反冲 _Ls_BillTypeCode
                                        new SqlParameter("xu_cbillcode",nBillID),      //反冲 _XU_BillVID
                                        new SqlParameter("cbilltype",BillIndexType),   //正常 _BillTypeCode
                                        new SqlParameter("cuser",OperatorId),        //正常 _UserID_
                                        new SqlParameter("ts",aa.ToString()),
                                        new SqlParameter("audstatus",AudStat),       //正常 _AuditStatus_
                                        new SqlParameter("audopinion",AudExplain)    //正常 _AuditExplain_
                                    };
                                // The procedure's boolean result becomes the method's result
                                // directly.
                                IsSuccess = SQLDBManger.getDbHelper(DbName).IsRunProcedure("#SO_PAC_PendingAudit_CreatedisBill", sp);

                            }
                            else
                            {
                                // 查找 源头单据状态
                                string sqlzt = string.Format("select BillStatus from pli_pacstockbill_24 where pk.dnote='{0}' and pk.SourceBillID='{1}' and dr=0", SqlText(BillIndexTypeS), SqlText(tocomfire.Rows[0][0].ToString()));
                                // Reads the source bill's status to decide whether the audit
                                // should be undone or the procedure run.
                                DataTable dtzt = SQLDBManger.getDbHelper(DbName).Query(sqlzt).Tables[0];
                                if (dtzt.Rows.Count > 0)
                                {
                                    // A source status of exactly "1" hands off to CMUnAuditing;
                                    // any other status goes on to look for an existing
                                    // pli_invoice_25 record for this candidate.
                                    if (dtzt.Rows[0][0].ToString() == "1")
                                        IsSuccess = CMUnAuditing(DbName, nBillID, BillIndexType, OperatorId, AudExplain, StrClassType, AudStat);
                                    else
                                    {
                                        string sqlfc = string.Format("select BillStatus from pli_invoice_25 where cuser='{0}' and pk.dnote='{1}' and ReferenceBillID='{2}' and pk.SourceBillID='{3}'", SqlText(OperatorId), SqlText(BillIndexTypeS), SqlText(nBillID), SqlText(tocomfire.Rows[0][0].ToString()));
                                        // If no record exists for this candidate, nothing is done
                                        // and the result stays false.
                                        DataTable dtfc = SQLDBManger.getDbHelper(DbName).Query(sqlfc).Tables[0];
                                        if (dtfc.Rows.Count > 0)
                                        {
                                            // A record whose status is "1" is handed to
                                            // CMUnAuditing; any other status runs the procedure.
                                            if (dtfc.Rows[0][0].ToString() == "1")
                                                IsSuccess = CMUnAuditing(DbName, nBillID, BillIndexType, OperatorId, AudExplain, StrClassType, AudStat);
                                            else
                                            {
                                                // 平台执行反冲入库审核操作
                                                DateTime userStoreTime = DateTime.Now;
                                                // Same parameters as the set built above, with a
                                                // freshly taken timestamp.
                                                SqlParameter[] sp2 =
                                                    {
                                                        new SqlParameter("ls_cbilltype","so3401"),
                                                        new SqlParameter("xu_cbillcode",nBillID),  //反冲单
                                                        new SqlParameter("cbilltype",BillIndexType),
                                                        new SqlParameter("cuser",OperatorId),
                                                        new SqlParameter("ts",userStoreTime.ToString()),
                                                        new SqlParameter("audstatus",AudStat), //审核状态
                                                        new SqlParameter("audopinion",AudExplain) //审核备注
                                                    };
                                                // Copies the procedure outcome into IsSuccess, true
                                                // on success and false otherwise.
                                                if (DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).IsRunProcedure("#SO_PAC_PendingAudit_CreatedisBill", sp2)) //审核反冲出库
                                                    IsSuccess = true;
                                                else
                                                    IsSuccess = false;
                                            }
                                        }
                                    }
                                }
                            }

                        }
                        #endregion
                        #region 如果只有一笔 源头单据号  直接审核更新 反冲单
                        else
                        {
                            // 反冲入库 
                            string sql1 = string.Format("select BillStatus from pli_pacstockbill_24 where pk.dnote='{0}' and rownum=1", SqlText(BillIndexTypeS));
                            DataTable dt2 = SQLDBManger.getDbHelper(DbName).Query(sql1).Tables[0];
                            // An empty result leaves IsSuccess false.
                            if (dt2.Rows.Count > 0)
                            {
                                // Status "1" hands off to CMUnAuditing, as in the several-source
                                // branch.
                                if (dt2.Rows[0][0].ToString() == "1")
                                    IsSuccess = CMUnAuditing(DbName, nBillID, BillIndexType, OperatorId, AudExplain, StrClassType, AudStat);
                                else
                                {
                                    // 查找 反冲单
                                    string sqlyz1 = string.Format("select BillStatus from pli_invoice_25 where cuser='{0}' and pk.dnote='{1}' and ReferenceBillID='{2}' and rownum=1", SqlText(OperatorId), SqlText(BillIndexTypeS), SqlText(nBillID));
                                    // Looks for one existing pli_invoice_25 record for this
                                    // operator, type code and bill; none found leaves the result
                                    // false.
                                    DataTable dts = SQLDBManger.getDbHelper(DbName).Query(sqlyz1).Tables[0];
                                    if (dts.Rows.Count > 0)
                                    {
                                        // A record with status "1" is handed to CMUnAuditing; any
                                        // other status runs the procedure.
                                        if (dts.Rows[0][0].ToString() == "1")
                                            IsSuccess = CMUnAuditing(DbName, nBillID, BillIndexType, OperatorId, AudExplain, StrClassType, AudStat);
                                        else
                                        {
                                            // 平台执行反冲入库审核操作
                                            DateTime userStoreTime = DateTime.Now;
                                            // Same parameter set as in the several-source branch,
                                            // so both paths call the procedure with identical
                                            // inputs.
                                            SqlParameter[] sp2 =
                                                {
                                                    new SqlParameter("ls_cbilltype","so3401"),
                                                    new SqlParameter("xu_cbillcode",nBillID),  //反冲单
                                                    new SqlParameter("cbilltype",BillIndexType),
                                                    new SqlParameter("cuser",OperatorId),
                                                    new SqlParameter("ts",userStoreTime.ToString()),
                                                    new SqlParameter("audstatus",AudStat), //审核状态
                                                    new SqlParameter("audopinion",AudExplain) //审核备注
                                                };
                                            // Copies the procedure outcome into IsSuccess.
                                            if (DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).IsRunProcedure("#SO_PAC_PendingAudit_CreatedisBill", sp2)) //审核反冲出库
                                                IsSuccess = true;
                                            else
                                                IsSuccess = false;
                                        }
                                    }
                                }
                            }
                        }
                        #endregion
                    }
                }
                #endregion
                // Returns whatever the chosen branch set, or false if no branch assigned a value.
                return IsSuccess;
            }
            #endregion
        }

    }
}
