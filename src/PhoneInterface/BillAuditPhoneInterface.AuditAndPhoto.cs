/*
 * Approves bills sent from the phone interface and lists photos attached to container bills.
 * IsAudit picks the audit procedure for the bill type and, when needed, checks t_SaleByPhone
 * joined with t_BillApproveIDList and the bill table's Status=1 rows to decide whether to run
 * CMAuditing or only log an ApproveStatus change. CMAuditing runs the chosen procedure and then
 * calls p_I_LogChange. Every path that changes state reaches p_I_LogChange with the same six
 * parameters. GetPhotoList turns optional filter strings into SQL clauses and returns one grouped
 * row per attachment.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace DBUtility.PhoneInterface
{
    /// <summary>
    /// 来着拍照pos_cntainer
    /// </summary>
    partial class BillAuditPhoneInterface:BasePhoneInterface
    {
        /// <summary>
        /// Runs the audit procedure named by cc, then writes an ApproveStatus log entry. The return
        /// value comes only from the p_I_LogChange call; the audit procedure's result table is not
        /// inspected.
        /// </summary>
        public bool CMAuditing(string DbName, string BillNumberId, string BillType, string OperatorId, string cc)
        {
            SqlParameter[] sqlparames = new SqlParameter[5];
            sqlparames[0] = new SqlParameter("@BillNumber", BillNumberId);
            sqlparames[1] = new SqlParameter("@BillType", BillType);
            // Option is passed as the char 'D', and the same operator is sent as both maker and
            // checker.
            sqlparames[2] = new SqlParameter("@Option", 'D');
            sqlparames[3] = new SqlParameter("@MakeEmpID", OperatorId);
            sqlparames[4] = new SqlParameter("@CheckEmpID", OperatorId);
            DataTable tabledb = new DataTable();
            tabledb = DBManager.SQLDBManger.getDbHelper(DbName).RunProcedure(cc, sqlparames, tabledb);
            // The log date is DateTime.Now formatted with the current culture's default pattern,
            // not a fixed format.
            string DateTimeID = System.DateTime.Now.ToString();
            SqlParameter[] sqlparame = new SqlParameter[6];
            sqlparame[0] = new SqlParameter("@PropName", "ApproveStatus");
            sqlparame[1] = new SqlParameter("@FID", BillNumberId);
            sqlparame[2] = new SqlParameter("@TableName", BillType);
            sqlparame[3] = new SqlParameter("@Operator", OperatorId);
            sqlparame[4] = new SqlParameter("@Date", DateTimeID);
            sqlparame[5] = new SqlParameter("@DefVal", "");
           
            bool isn = DBManager.SQLDBManger.getDbHelper(DbName).IsRunProcedure("p_I_LogChange", sqlparame);
            if (isn)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// isn starts true, so any path that neither audits nor reads a log result returns true.
        /// This includes the log-only branches further down.
        /// </summary>
        public override bool IsAudit(string DbName, string STypeID_, string OperatorId, string BillNumberId, string BillType)
        {
            string Billtype = DBUtility.Billtype.GetBillTypeid(BillType, this.EditionName);
            if (Billtype.Trim() == "")
            {
                Billtype = BillType;
            }
            bool isn = true;
            // Both phone pack variants map to "Pack" before the procedure lookup. The mapped name
            // is also the one used for the queries and the table name below.
            if (BillType == "BMSSCPack")
            {
                BillType = "Pack";
            }
            if (BillType == "HCSSCPack")
            {
                BillType = "Pack";
            }
            // Each listed bill type selects p_II_CMAuditing. Any other bill type leaves type
            // empty, and that empty name is what CMAuditing receives as the procedure to run.
            string type = "";
            if (BillType == "CMDH")
            {
                type = "p_II_CMAuditing";
            }
            if (BillType == "ProvidePack")
            {
                type = "p_II_CMAuditing";
            }
            if (BillType == "Provide")
            {
                type = "p_II_CMAuditing";
            }
            if (BillType == "Pack")
            {
                type = "p_II_CMAuditing";
            }
            if (BillType == "MyJCBaoZhuangOut")
            {
                type = "p_II_CMAuditing";
            }
            if (BillType == "OtherPullOut")
            {
                type = "p_II_CMAuditing";
            }
            if (BillType == "ProductdPut")
            {
                type = "p_II_CMAuditing";
            }
            if (BillType == "Sale")
            {
                type = "p_II_CMAuditing";
            }
            if (BillType == "SaleOrder")
            {
                type = "p_II_CMAuditing";
            }
            if (BillType == "Scan")
            {
                type = "p_II_CMAuditing";
            }
            string strs9 = "";
            // A row here means the operator is on the approver list for this exact bill, so the
            // bill is audited straight away. In that case the bill table is not examined.
            strs9 = "Select sb.FOptionModel From t_SaleByPhone as sb left join t_BillApproveIDList as hr on sb.OperatorID=hr.ID where sb.OperatorID=@OperatorId and hr.BillType=@BillType and hr.BillNumber=@BillNumberId";
            Dictionary<string, object> parameters = new Dictionary<string, object> { { "@OperatorId", OperatorId }, { "@BillType", BillType }, { "@BillNumberId", BillNumberId } };
            // The bill type becomes a bracket-quoted table name, with any ] doubled so the value
            // stays one identifier. For example, "BMSSCPack" has already become "Pack" and yields
            // "[Pack]".
            string table = "[" + BillType.Replace("]", "]]") + "]";
            DataTable datatable = null;
            datatable = DBManager.SQLDBManger.getDbHelper(DbName).sql_table_cm(strs9, new DataTable(), parameters);
            if (datatable.Rows.Count > 0)
            {
                isn = this.CMAuditing(DbName, BillNumberId, BillType, OperatorId, type);
            }
            else
            {
                // Counts every Status=1 row in the bill table, not just this bill's rows. That
                // count chooses which of the two blocks below run.
                string stsr = "select ParentID from " + table + " where Status=1";
                DataTable datatab = DBManager.SQLDBManger.getDbHelper(DbName).Query(stsr).Tables[0];
                if (datatab.Rows.Count > 0)
                {
                    if (datatab.Rows.Count >= 1)
                    {
                        // Assumes the bill itself has a Status=1 row; Rows[0] is read without a
                        // count check. The parent ID found here is placed directly into the next
                        // query's text.
                        string sttr = "Select parentID from " + table + "  where Status=1 and FID=@BillNumberId";
                        DataTable dataTable = DBManager.SQLDBManger.getDbHelper(DbName).sql_table_cm(sttr, new DataTable(), parameters);
                        string stsrs = "Select FOptionModel from " + table + " where Status=1 and fid=@BillNumberId and parentid=" + dataTable.Rows[0][0].ToString() + "";
                        DataTable datataber = DBManager.SQLDBManger.getDbHelper(DbName).sql_table_cm(stsrs, new DataTable(), parameters);
                        // When the bill has a FOptionModel row under its parent, only the
                        // ApproveStatus change is logged. The log result in isnn does not change
                        // isn.
                        if (datataber.Rows.Count > 0)
                        {
                            string ss = System.DateTime.Now.ToString();
                            SqlParameter[] sqlparame = new SqlParameter[6];
                            sqlparame[0] = new SqlParameter("@PropName", "ApproveStatus");
                            sqlparame[1] = new SqlParameter("@FID", BillNumberId);
                            sqlparame[2] = new SqlParameter("@TableName", BillType);
                            sqlparame[3] = new SqlParameter("@Operator", OperatorId);
                            sqlparame[4] = new SqlParameter("@Date", ss);
                            sqlparame[5] = new SqlParameter("@DefVal", "");
                            bool isnn = DBManager.SQLDBManger.getDbHelper(DbName).IsRunProcedure("p_I_LogChange", sqlparame);
                        }
                        else
                        {
                            // Otherwise the parent's own FOptionModel decides. "A" means audit
                            // now; any other value falls through to the approver check.
                            string stktr = "Select FOptionModel from " + table + " where status=1 and fid=" + dataTable.Rows[0][0].ToString() + "";
                            DataTable dataTablr = DBManager.SQLDBManger.getDbHelper(DbName).Query(stktr).Tables[0];
                            if (dataTablr.Rows.Count > 0)
                            {
                                if (dataTablr.Rows[0][0].ToString() == "A")
                                {
                                    isn = this.CMAuditing(DbName, BillNumberId, BillType, OperatorId, type);
                                }
                                else
                                {
                                    string operator1 = "select hr.Name,hr.ID,sb.OperatorID,sb.OperatorIDB from t_SaleByPhone as" +
                                        " sb left join t_BillApproveIDList as hr on sb.OperatorID=hr.ID " +
                                        "where sb.OperatorID=@OperatorId and hr.BillType=@BillType and hr.BillNumber= @BillNumberId";
                                    DataTable dataTables = DBManager.SQLDBManger.getDbHelper(DbName).sql_table_cm(operator1, new DataTable(), parameters);
                                    if (dataTables.Rows.Count > 0)
                                    {
                                        // Column 0 of this query is hr.Name, so the approver's
                                        // name is what gets compared with "A".
                                        if (dataTables.Rows[0][0].ToString() == "A")
                                        {
                                            isn = this.CMAuditing(DbName, BillNumberId, BillType, OperatorId, type);

                                        }
                                        else
                                        {
                                            string Signdate = System.DateTime.Now.ToString();
                                            SqlParameter[] sqlparame = new SqlParameter[6];
                                            sqlparame[0] = new SqlParameter("@PropName", "ApproveStatus");
                                            sqlparame[1] = new SqlParameter("@FID", BillNumberId);
                                            sqlparame[2] = new SqlParameter("@TableName", BillType);
                                            sqlparame[3] = new SqlParameter("@Operator", OperatorId);
                                            sqlparame[4] = new SqlParameter("@Date", Signdate);
                                            sqlparame[5] = new SqlParameter("@DefVal", "");
                                            // The log result is dropped here, so this path returns
                                            // the initial true.
                                            bool dolea = DBManager.SQLDBManger.getDbHelper(DbName).IsRunProcedure("p_I_LogChange", sqlparame);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // With exactly one Status=1 row in the table, this block runs after the one
                    // above. The first row's FOptionModel can therefore be checked, and CMAuditing
                    // or the log can be called, a second time.
                    if (datatab.Rows.Count == 1)
                    {
                        // No FID filter is used, so the first Status=1 row in the table is read,
                        // whichever bill it belongs to.
                        string sstt = "Select FOptionModel from " + table + " where Status=1";
                        DataTable datataber = DBManager.SQLDBManger.getDbHelper(DbName).Query(sstt).Tables[0];
                        if (datataber.Rows.Count > 0)
                        {
                            if (datataber.Rows[0][0].ToString() == "A")
                            {
                                isn = this.CMAuditing(DbName, BillNumberId, BillType, OperatorId, type);

                            }
                            else
                            {
                                string operator1 = "select hr.Name,hr.ID,sb.OperatorID,sb.OperatorIDB from t_SaleByPhone as" +
                                    " sb left join t_BillApproveIDList as hr on sb.OperatorID=hr.ID " +
                                    "where sb.OperatorID=@OperatorId and hr.BillType=@BillType and hr.BillNumber= @BillNumberId";
                                DataTable dataTables = DBManager.SQLDBManger.getDbHelper(DbName).sql_table_cm(operator1, new DataTable(), parameters);
                                if (dataTables.Rows.Count > 0)
                                {
                                    if (dataTables.Rows[0][0].ToString() == "A")
                                    {
                                        isn = this.CMAuditing(DbName, BillNumberId, BillType, OperatorId, type);

                                    }
                                    else
                                    {
                                        string Signdate = System.DateTime.Now.ToString();
                                        SqlParameter[] sqlparame = new SqlParameter[6];
                                        sqlparame[0] = new SqlParameter("@PropName", "ApproveStatus");
                                        sqlparame[1] = new SqlParameter("@FID", BillNumberId);
                                        sqlparame[2] = new SqlParameter("@TableName", BillType);
                                        sqlparame[3] = new SqlParameter("@Operator", OperatorId);
                                        sqlparame[4] = new SqlParameter("@Date", Signdate);
                                        sqlparame[5] = new SqlParameter("@DefVal", "");
                                        // Unlike the similar branch above, this log result becomes
                                        // the method's return value.
                                        bool iiooss = DBManager.SQLDBManger.getDbHelper(DbName).IsRunProcedure("p_I_LogChange", sqlparame);
                                        if (iiooss)
                                        {
                                            isn = true;
                                        }
                                        else
                                        {
                                            isn = false;
                                        }
                                    }
                                }

                            }
                        }
                    }
                }
            }
            return isn;
        }
        /// <summary>
        /// Each filter argument is skipped when blank, and a null argument throws on Trim. Date
        /// bounds are inclusive on t5.UpDateTime. For example, bdate "x" adds "and
        /// (t5.UpDateTime&gt;='x')".
        /// </summary>
        public override DataTable GetPhotoList(string DbName, string bdate, string edate, string imagetype, string userid, string btypeid, string sortid)
        {
            DataTable dt = new DataTable();
            string sql = "";
            string strFilter = "";
            string str = "";
            if (bdate.Trim() != "")
            {
                // Single quotes are doubled so the date text stays inside its SQL string literal.
                str = "  and (t5.UpDateTime>='" + bdate.Replace("'", "''") + "')";
            }
            if (edate.Trim() != "")
            {
                str = str + " and (t5.UpDateTime <='" + edate.Replace("'", "''") + "')";
            }
            if (btypeid.Trim() != "")
            {
                // The type, user and image lists are each passed through SqlInList and placed
                // inside an IN clause.
                str = str + " and t4.btypeid in (" + SqlInList(btypeid) + ")";
            }
            if (userid.Trim() != "")
            {
                str = str + " and t3.userid in (" + SqlInList(userid) + ")";
            }
            if (imagetype.Trim() != "")
            {
                // imagetype goes into strFilter and the other filters into str. Both are appended
                // to the same inner WHERE, so the order of the clauses does not change the rows
                // returned.
                strFilter = " and (t5.imagetype in (" + SqlInList(imagetype) + ")) ";
            }
            // Only attachments whose SourceName is pos_container and whose source bill has status
            // 1 are kept. t6 joins only sign attachments with an empty beiZhu. The outer GROUP BY
            // over every selected column merges duplicate rows produced by the joins.
            sql = " select * from (select t1.*,t2.Name as BName from humanresource t2 , (select " +
            "t5.sourceid,t5.sourceurl,t5.commonname,t5.uploaddate,t5.uploadtime,t5.datetimeid,t5.url," +
            "t5.uploadname,t5.uploadnamef,t5.note,t5.uploadurl ,(t6.beiZhu+'(签名)') as beiZhu,(t6.beiZhu+'(照片)') as beizhu,t4.btypeid,t3.userid " +
            "from t_attach t5 LEFT OUTER JOIN (select a.beiZhu,a.id from  t_signAttach a left join t_signAttachSign b" +
            " on a.iD=b.signid  where isnull(a.beiZhu,'')='') as t6 on t5.sourceid=t6.id ,pos_container t3 ,t_TranAccepted t4 " +
            "where (t5.SourceID=t3.BillNumber) and (t3.TFID=t4.FID) and (t5.SourceID in (select billnumber from pos_container where status=1)" +
            ") and (t5.SourceName in ('pos_container')) and tagname in ('hinttypeid')" + strFilter + str + ") t1 " +
            "where t2.id=t1.userid )as b   group by sourceid,sourceurl,commonname,uploaddate,uploadtime,datetimeid,url,uploadname,uploadnamef,note,uploadurl,beizhu,beiZhu,Name,ID,btypeid,userid ";
            return DBManager.SQLDBManger.getDbHelper(DbName).sql_table(sql, dt);
        }

    }
}
