/*
 * Builds and runs database queries for a sales detail report and for bill approval and deletion
 * actions. GetSaleDetailReport assembles one SQL text from string-table fragments, caller filter
 * values and per-user fragments, then runs it on the helper for DbName. GetSplit, IsAndits and
 * IsApproved look up a bill type through Billtype.GetBillTypeid with EditionName, use the raw
 * value when the lookup comes back blank, and call stored procedures with SqlParameters.
 * GetSaleInfo runs ExecProcedure twice, tags each result with a marker column and joins the first
 * row of each into one table.
 */
using DBUtility.DBManager;
using Model;
using Support;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;


namespace DBUtility.PhoneInterface
{
    public partial class ERPA8Lorlania : BasePhoneInterface
    {
        public override DataTable GetSaleDetailReport(string DbName, string SortID, string STypeID_, string BeginDate, string EndDate, string KTypeID_, string PTypeID_, string ETypeID, string BTypeID_, string UserId, string PNum, string BNum, string ENum, int NotZreo)
        {
            // PNum, BNum and ENum go in by ref, so the branches below test the values getUserPower
            // leaves in them, not necessarily what the caller passed.
            getUserPower(DbName, UserId, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            DataTable data = new DataTable();
            StringBuilder sb = new StringBuilder();
            string EType_in = "";
            string ENum_des = "";
            string EnEtype = "";
            string ktype = "";
            string stype = "";
            string pnum, bnum, knum, anum, enum_;

            // An empty STypeID_ still yields the single-value fragment, with nothing between its
            // prefix and suffix. A null STypeID_ throws here on ToString.
            if (STypeID_.ToString() == "")
            {
                stype = StringTable.GetString2(1383778) + STypeID_ + StringTable.GetString2(470777);
            }
            else
            {
                // The list is split on commas. For "a,b,c", "a" gets the first-element prefix, "b"
                // gets the shared prefix with the ordinary suffix, and "c" gets the shared prefix
                // with a different closing suffix. Two items give only a first and a last piece.
                string[] SType = STypeID_.Split(',');
                for (int i = 0; i < SType.Length; i++)
                {
                    // This test sits inside the loop, but it can only hold when the loop runs
                    // once, so a single item still ends up in the same form as the empty case.
                    if (SType.Length == 1)
                    {
                        stype = StringTable.GetString2(1383778) + STypeID_ + StringTable.GetString2(470777);
                    }
                    else
                    {
                        if (i == 0)
                        {
                            stype = stype + StringTable.GetString2(1383919) + SType[i] + StringTable.GetString2(470777);
                        }
                        else if (i == SType.Length - 1)
                        {
                            stype = stype + StringTable.GetString2(1383968) + SType[i] + StringTable.GetString2(1293065);
                        }
                        else
                        {
                            stype = stype + StringTable.GetString2(1383968) + SType[i] + StringTable.GetString2(470777);
                        }
                    }
                }
            }

            // Unlike the STypeID_ test, this one trims first, so a value of only spaces takes the
            // empty branch. The fragment still embeds the untrimmed KTypeID_.
            if (KTypeID_.ToString().Trim() == "")
            {
                ktype = StringTable.GetString2(1383731) + KTypeID_ + StringTable.GetString2(470777);
            }
            else
            {
                // Built like stype, but the single-item test is made before the loop. The first
                // element's suffix key differs from the ordinary suffix used by middle elements.
                string[] KType = KTypeID_.Split(',');
                if (KType.Length == 1)
                {
                    ktype = StringTable.GetString2(1383731) + KTypeID_ + StringTable.GetString2(470777);
                }
                else
                {
                    for (int i = 0; i < KType.Length; i++)
                    {
                        if (i == 0)
                        {
                            ktype = ktype + StringTable.GetString2(1383827) + KType[i] + StringTable.GetString2(103335);
                        }
                        else if (i == KType.Length - 1)
                        {
                            ktype = ktype + StringTable.GetString2(1383876) + KType[i] + StringTable.GetString2(1293065);
                        }
                        else
                        {
                            ktype = ktype + StringTable.GetString2(1383876) + KType[i] + StringTable.GetString2(470777);
                        }
                    }
                }
            }

            // Every path below assigns pnum, knum, bnum, anum and enum_. ENum_des and EnEtype
            // change only in the ENum branch, so they stay empty for the special user.
            enum_ = string.Empty;
            // This UserId skips the PNum, BNum and ENum tests and takes the same fragments as the
            // matched-PNum and matched-BNum paths.
            if (UserId == StringTable.GetString2(39039))
            {
                pnum = StringTable.GetString2(1384011);
                knum = StringTable.GetString2(1384030);
                enum_ = StringTable.GetString2(1384069);
                bnum = StringTable.GetString2(195639);
                anum = "";
            }
            else
            {
                if (PNum == StringTable.GetString2(13187))
                {
                    pnum = StringTable.GetString2(1384011);
                    knum = StringTable.GetString2(1384030);
                    enum_ = StringTable.GetString2(1384069);
                }
                else
                {
                    // When PNum does not match, UserId is written straight into the fragment, and
                    // knum and enum_ switch to their alternate fragments as a set.
                    pnum = StringTable.GetString2(1349101) + UserId + StringTable.GetString2(75);
                    knum = StringTable.GetString2(1384106);
                    enum_ = StringTable.GetString2(1384147);
                }
                if (BNum == StringTable.GetString2(13187))
                {
                    bnum = StringTable.GetString2(195639);
                    anum = "";
                }
                else
                {
                    // bnum embeds UserId here, and anum gets a non-empty fragment that is appended
                    // beside enum_ at the end of the query.
                    bnum = StringTable.GetString2(1384184) + UserId + StringTable.GetString2(3548);
                    anum = StringTable.GetString2(1384350);
                }
                if (ENum == StringTable.GetString2(13187))
                {
                    ENum_des = "";
                }
                else
                {
                    // Only this branch fills ENum_des and EnEtype, and EnEtype embeds UserId.
                    // Otherwise both add nothing to the query.
                    ENum_des = StringTable.GetString2(1477631);
                    EnEtype = StringTable.GetString2(1477748) + UserId + StringTable.GetString2(4510);
                }
            }
            // The fragments are appended in a fixed order, and each later piece continues the text
            // of the one before it. Moving or dropping an append changes the SQL that runs.
            sb.Append(StringTable.GetString2(1477783));
            sb.Append(StringTable.GetString2(1384923));
            sb.Append(StringTable.GetString2(1385285) + pnum + StringTable.GetString2(45463));
            sb.Append(StringTable.GetString2(1385408));
            sb.Append(StringTable.GetString2(1484728));
            sb.Append(StringTable.GetString2(1386536));
            sb.Append(StringTable.GetString2(1386876));
            sb.Append(StringTable.GetString2(1387220));
            sb.Append(StringTable.GetString2(1479051) + ENum_des + StringTable.GetString2(1484956));
            sb.Append(StringTable.GetString2(1485404));
            sb.Append(StringTable.GetString2(1388030) + EnEtype);
            sb.Append(StringTable.GetString2(1485618));
            // The dates, PTypeID_, BTypeID_, ETypeID and the built ktype and stype fragments are
            // joined into the text as-is, not passed as parameters. Each must already be in the
            // form its surrounding fragments expect.
            sb.Append(StringTable.GetString2(1388528) + BeginDate + StringTable.GetString2(1388567) + EndDate + StringTable.GetString2(3548));
            sb.Append(StringTable.GetString2(1388606) + PTypeID_ + StringTable.GetString2(1388647) + BTypeID_ + StringTable.GetString2(1388700) + ktype + stype);
            sb.Append(StringTable.GetString2(1388711) + ETypeID + StringTable.GetString2(1388762));
            sb.Append(StringTable.GetString2(1388831) + knum + StringTable.GetString2(45463) + bnum + StringTable.GetString2(45463));
            sb.Append(StringTable.GetString2(392340) + enum_ + StringTable.GetString2(45463) + anum + StringTable.GetString2(3522) + EType_in + StringTable.GetString2(1485928));

            // sql_table runs the finished text on the helper picked by DbName and returns its rows
            // in data.
            return SQLDBManger.getDbHelper(DbName).sql_table(sb.ToString(), data);
        }

        /// <summary> 选择删除类型调用存储过程 </summary>
        public override DataTable GetSplit(string DbName, string STYPEID_, string OperatorId, string BillNumberId, string BillIndexType, string Extra)
        {
            DataTable data = new DataTable();
            // A blank result from GetBillTypeid, including a whitespace-only one, falls back to
            // the caller's BillIndexType.
            string FTypeid = Billtype.GetBillTypeid(BillIndexType, EditionName);
            if (FTypeid.Trim() == "")
            {
                FTypeid = BillIndexType;
            }

            // Operator, bill number and the resolved type are passed in this order under the
            // parameter names shared with IsAndits and IsApproved.
            IDataParameter[] parameters = new SqlParameter[]
            {
                new SqlParameter(StringTable.GetString2(1307706), OperatorId),
                new SqlParameter(StringTable.GetString2(1307729), BillNumberId),
                new SqlParameter(StringTable.GetString2(1307756), FTypeid)
            };
            return SQLDBManger.getDbHelper(DbName).RunProcedure(StringTable.GetString2(1485987), parameters, data);
        }

        /// <summary> 获取ERP8的具体版多少是小数点后多少位 </summary>
        /// <returns>数值的位数</returns>
        public override string GetTimes(string DbName)
        {
            // sqltoname reads one value from the query with argument 0. An empty string means
            // nothing usable came back, so a fixed string-table value is returned in its place.
            string str = SQLDBManger.getDbHelper(DbName).sqltoname(StringTable.GetString2(1486048), 0);
            if (str.Length == 0)
                return StringTable.GetString2(3441);
            else
                return str;
        }

        /// <summary> 根据单据类型判断单据是否波审核 </summary>
        /// <param name="OperatorId">用户fuserid</param>
        /// <param name="BillNumberId">单号</param>
        /// <param name="BillIndexType">单据类型id</param>
        /// <returns></returns>
        public override DataTable IsAndits(string DbName, string STypeID_, string OperatorId, string BillNumberId, string BillIndexType)
        {
            DataTable dt = new DataTable();
            string FTypeid = Billtype.GetBillTypeid(BillIndexType, EditionName);
            if (FTypeid.Trim() == "")
            {
                FTypeid = BillIndexType;
            }

            // Uses the same three parameter names as GetSplit but calls a different stored
            // procedure.
            IDataParameter[] parameters = new SqlParameter[]
            {
                new SqlParameter(StringTable.GetString2(1307706), OperatorId),
                new SqlParameter(StringTable.GetString2(1307729), BillNumberId),
                new SqlParameter(StringTable.GetString2(1307756), BillIndexType)
            };
            return SQLDBManger.getDbHelper(DbName).RunProcedure(StringTable.GetString2(1486188), parameters, dt);
        }

        /// <summary> 点击审核单据 </summary>
        /// <param name="DbName">数据库名称</param>
        /// <param name="STypeID_">类型编码(ERP1：线下  ERP2：线上)</param>
        /// <param name="OperatorId">用户fuserid</param>
        /// <param name="StartDate">开始日期</param>
        /// <param name="EndDate">结束日期</param>
        /// <param name="BillCode">单据号</param>
        /// <param name="BillTypeID">单据类型</param>
        /// <param name="Comment">摘要</param>
        /// <param name="IfAudit">是否审核通过</param>
        /// <returns></returns>
        public override DataTable IsApproved(string DbName, string STypeID_, string OperatorId, string StartDate, string EndDate, string BillCode, string BillTypeID, string Comment, string IfAudit)
        {
            string FTypeid = Billtype.GetBillTypeid(BillTypeID, EditionName);

            if (FTypeid.Trim() == "")
            {
                // ReferenceEquals tests object identity, so only the EmptyMarker instance itself
                // becomes "". An equal string that is a different object passes through unchanged.
                if (object.ReferenceEquals(BillTypeID, StringHolder.EmptyMarker))
                {
                    BillTypeID = "";
                }
                FTypeid = BillTypeID;
            }
            DataTable data = new DataTable();

            // These checks are separate ifs, not else-ifs, so each one sees BillTypeID as
            // rewritten by the ones before it. Two of them map a value to the same key and leave
            // it unchanged.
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


            // Eight parameters are sent. BillTypeID goes in after the remapping above, and
            // STypeID_ is passed only in this method.
            IDataParameter[] parameters = new SqlParameter[]
            {
                new SqlParameter(StringTable.GetString2(1307706), OperatorId),
                new SqlParameter(StringTable.GetString2(1307905), StartDate),
                new SqlParameter(StringTable.GetString2(1307926), EndDate),
                new SqlParameter(StringTable.GetString2(1307943), BillCode),
                new SqlParameter(StringTable.GetString2(1307962), BillTypeID),
                new SqlParameter(StringTable.GetString2(1308002), Comment),
                new SqlParameter(StringTable.GetString2(1307785), IfAudit),
                new SqlParameter(StringTable.GetString2(1486247), STypeID_)
            };
            return SQLDBManger.getDbHelper(DbName).RunProcedure(StringTable.GetString2(1486264), parameters, data);
        }

        public override DataTable GetSaleInfo(string DbName, string StypeId, string Cmode, string Operatorid)
        {
            StringBuilder cond = new StringBuilder();
            DataTable A8_data = new DataTable();
            Dictionary<string, object> param = new Dictionary<string, object>();

            DataTable A8data = new DataTable();
            // Copy gives a separate table, so adding a column and editing rows does not touch the
            // table ExecProcedure returned.
            A8data = ExecProcedure(DbName, StypeId, Cmode, Operatorid, StringTable.GetString2(280557)).Copy();
            // Each row of the first result gets the same marker in the added column, which marks
            // rows from this call.
            DataColumn AddressYM = A8data.Columns.Add(StringTable.GetString2(1290085), typeof(string));
            foreach (DataRow row in A8data.Rows)
                row[StringTable.GetString2(1290085)] = StringTable.GetString2(13187);
            // Copy followed by Clear keeps the schema, including the new column, but no rows.
            A8_data = A8data.Copy();
            A8_data.Clear();
            // Only the first row of the first result is kept. If that result is empty, nothing is
            // added and the table stays row-less.
            if (A8data.Rows.Count > 0)
                A8_data.Rows.Add(A8data.Rows[0].ItemArray);

            // The second procedure call gets the same column added, filled with a different
            // marker, so the two rows can be told apart.
            DataTable data = ExecProcedure(DbName, StypeId, Cmode, Operatorid, StringTable.GetString2(1290102)).Copy();
            DataColumn Address = data.Columns.Add(StringTable.GetString2(1290085), typeof(string));
            foreach (DataRow row in data.Rows)
                row[StringTable.GetString2(1290085)] = StringTable.GetString2(2997);

            // ItemArray values are placed by position, so the second result's columns must line up
            // with the first's. More columns than A8_data has makes Rows.Add throw. For example, 3
            // rows and then 0 rows returns one row; both non-empty returns two.
            if (data.Rows.Count > 0)
                A8_data.Rows.Add(data.Rows[0].ItemArray);

            return A8_data;
        }
    }
}
