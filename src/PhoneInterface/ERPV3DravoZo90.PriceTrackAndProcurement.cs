/*
 * Builds and runs three SQL reports: the price history of one product across supplier documents,
 * and purchase statistics grouped by product and by supplier. Each method assembles one SQL text
 * in a StringBuilder, collects bound values in a dictionary, and passes both to
 * SQLDBManger.getDbHelper(DbName).sql_table_cm, returning the resulting DataTable. The two
 * statistics methods first call getUserPower, which writes PNum, BNum, KNum, ANum, SNum and ENum
 * on this instance through ref. Only after that call do they read those fields to pick the filter
 * fragments. Caller ID lists go through BuildInList with the same dictionary, and the date values
 * are added once the text is complete.
 */
namespace DBUtility.PhoneInterface
{
    using DBUtility.DBManager;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Text;

    public partial class ERPV3DravoZo90 : BasePhoneInterface
    {
        /// <summary>
        ///浏览价格轨迹-财务版
        /// </summary>
        public override DataTable GetPriceTrack(string DbName, string BTypeID_, string PTypeID_, string UCode, string UintRate)
        {
            StringBuilder WhereQuery = new StringBuilder();
            DataTable Dt = new DataTable();
            // parameters is handed to BuildInList for the supplier list and then to the helper, so
            // whatever BuildInList registers there travels with the query; the product filter is
            // instead written into the text as a literal.
            Dictionary<string, object> parameters = new Dictionary<string, object>();

            //商品检索条件
            PTypeID_ = PTypeID_.Replace("%", "");
            // Stripping % and doubling quotes turns the product code into one quoted SQL literal:
            // for example A'B%C becomes 'A''BC', so the filter on ubb03 matches that single code.
            // A null PTypeID_ throws at the first Replace.
            PTypeID_ = "'" + PTypeID_.Replace("'", "''") + "'";

            // The CASE expressions below read Result.IvType, which the inner level always sets to
            // 'Sp', not the constant 'Voucher' selected here as the IvType output column.
            WhereQuery.Append(" SELECT 'Voucher' as [IvType],Left([CreationDate],10) as [日期],VoucherType as [单据类型],BillNo as [单据编号],[UName] as [单位],");
            WhereQuery.Append(" PType_ as [商品编号],PRemark as [商品备注],PSpecification_ as [规格型号],PBarCode as [商品条码],'Cost' as [单价类型],");
            // With IvType 'Sp', 单价 takes HPrice, which is ubb35 (HOrgPrice), not HPrice1, the
            // ubb36 cost price carried alongside it.
            WhereQuery.Append(" CASE WHEN IvType in('Ai','Ao') THEN [HPrice] WHEN Ivtype in('Pp','Pr') THEN [HPrice] when IvType='Sp' THEN HPrice  ELSE [HPrice] END as 单价,'Money' as [金额类型],");
            // 金额 is HSumCost, the absolute value of ubb07 * ubb35: a line with ubb07 = -3 and
            // ubb35 = 10 shows 30, while AMountH shows 3.
            WhereQuery.Append(" CASE WHEN IvType in('Ai','Ao') THEN [AMountH] WHEN Ivtype in('Pp','Pr') THEN [HSumCost] when IvType='Sp' THEN [HSumCost] ELSE [HSumCost] END as 金额,");
            // 往来项目 reads 供应商 when BType (maa05) is one of the listed codes and 客户 otherwise,
            // including when BType is NULL.
            WhereQuery.Append(" VoucherRemark as [单据备注],(case when BType in('0','1','11','3','13') then '供应商' else '客户'   end) as [往来项目],VTypeName as [往来类别],BTypeName as [往来单位],[STypeName] as [部门],[ETypeName] as [员工],");
            WhereQuery.Append(" [KTypeName] as [仓库] ,");
            // PQty and InitPeiQty both come from ubb16, so their absolute values are equal
            // whenever ubb16 is not NULL: ubb16 = -5 gives 已入库 and ubb16 = 5 gives 已出库. A NULL
            // ubb16 makes every comparison unknown and falls to the empty ELSE.
            WhereQuery.Append("(case when ABS(PQty)=ABS(InitPeiQty) Then (case when PQty<0 Then '已入库' else '已出库' end) when ABS(PQty)>ABS(InitPeiQty) AND ABS(InitPeiQty)<>0 AND VoucherType='采购入库' Then '部分入库' WHEN ABS(PQty)>ABS(InitPeiQty) AND ABS(InitPeiQty)<>0 AND VoucherType='销售出库' Then '部分出库' ELSE '' END) as 入库状态 ");
            WhereQuery.Append(" FROM ");
            // Result renames the Sp columns, making quantities and the summed cost non-negative
            // with ABS, while PQty keeps the sign of ubb16 that the status column depends on.
            WhereQuery.Append("(SELECT TActionType,IvType,CreationDate,VoucherType,BillNo,UName,HBUnit,PBarcode as PBarCode,HOrgPrice as HPrice,ABS(HQty) as AMountH,AFormUCodeR_ as PQty,ABS(InitPeiQty) as InitPeiQty,");
            WhereQuery.Append("PType_,PRemark,PSpecification_,VoucherRemark,VType,VTypeName,BType,BTypeName,STypeID,STypeName,ETypeID,ETypeName,KTypeID,KTypeName,HCostPrice as HPrice1,ABS(HSumCost) as HSumCost from ");
            WhereQuery.Append("(select TActionType,'Sp' as IvType, maa100 as CreationDate,maa01 as VoucherType,maa02 as BillNo,ubb04 as UName,ubb05 as HBUnit,ubb15 as PBarcode,ubb35 as HOrgPrice,ubb07  as HQty,ubb16 as AFormUCodeR_,ubb16 as InitPeiQty,");
            // The name columns are scalar TOP 1 lookups, so a missing smy_file, pmc_file or
            // gen_file row yields NULL instead of dropping the line. VTypeName also matches on the
            // first three characters of maa01.
            WhereQuery.Append("ubb03 as PType_,ubb09 as PRemark,ubb10 as PSpecification_,maa03 as VoucherRemark,maa23 as VType,(SELECT TOP 1 smydesc from smy_file WHERE maa23 = smy01 and smysys = 'ART' and smyslip=substring(maa01, 1, 3)) as VTypeName,maa05 as BType,(SELECT TOP 1 pmc03 FROM pmc_file WHERE pmc01 = maa05) AS BTypeName,'' as STypeID,'' as STypeName,maa14 as ETypeID,(SELECT TOP 1 gen02 FROM gen_file WHERE gen01 = maa14) AS ETypeName,'' as KTypeID,'' as KTypeName,ubb36 as HCostPrice,ubb07 *  ubb35 as HSumCost from ");
            WhereQuery.Append("(SELECT [TActionType], maa100, maa01, maa02, maa05, maa14, maa23, maa03 from  ");
            // Query A finds artt400_file headers with an ubb_file line for the product and a
            // supplier from the bound list. It sets maa918 to '1' only if an imaa_file row for
            // that line's item has maa918 or maa919 equal to '1'.
            WhereQuery.Append("(select [TActionType],maa100, maa01, maa02, maa05, maa14, maa23, maa03 ,ISNULL((SELECT top 1 '1' from imaa_file where maa01=ubb03 and (maa918='1' OR maa919='1')),'0') AS maa918 FROM artt400_file INNER JOIN ubb_file ON maa01 = ubb01 WHERE maa05 in (" + BuildInList(BTypeID_, "BTypeID", parameters) + ") ");
            WhereQuery.Append("AND ubb03 in (" + PTypeID_ + ")) A ");
            WhereQuery.Append("WHERE A.maa918='1') artt400_file ");
            // After only flagged vouchers are kept, ubb_file is joined again on the voucher number
            // without the product filter, so every line of a matching voucher is returned.
            WhereQuery.Append("INNER JOIN ubb_file ON maa01 = ubb01 ");
            WhereQuery.Append(") Sp ");

            WhereQuery.Append("  ) Result ");
            // Rows come back with the highest ubb35 price first.
            WhereQuery.Append(" ORDER BY HPrice Desc ");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table_cm(WhereQuery.ToString(), Dt, parameters);
        }
        /// <summary>
        ///浏览采购商品统计-财务版
        /// </summary>
        public override DataTable GetProcurementGoodsStat(string DbName, string BeginDate, string EndDate, string PTypeID_, string BTypeID_, string ETypeID, string KTypeID_, string STypeID_, string DTypeID_, int j, string UserId)
        {
            // 获取用户权限设置10000领导看全部
            getUserPower(DbName, UserId, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);

            DataTable Dt = new DataTable();
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            // PTypeIDList is built once and the same text is reused in every product IN clause
            // below, so each occurrence refers to the same entries in parameters.
            string PTypeIDList = BuildInList(PTypeID_, "PTypeID", parameters);

            System.Text.StringBuilder WhereQuery = new System.Text.StringBuilder();
            // BTypeID is not the supplier argument BTypeID_: it holds the document-type list
            // tested against maa_file.maa23. ETypeID_ holds the labels tested against the pmm09
            // column that the CASE below produces. ETypeID2 and KTypeID2 stay empty unless a
            // restricted branch fills them.
            string BTypeID = "";
            string STypeID = "";
            string ETypeID_ = "";

            string ETypeID2 = "";
            string KTypeID2 = "";
            // The branches below read the fields written by getUserPower, so that call must stay
            // first; user 10000 gets fixed lists without consulting them.
            if (UserId == "10000")
            {
                BTypeID = "'采购订单','采购进货','采购入库','采购退货'";
                ETypeID_ = "'请选择','询价采购','采购订单','采购进货','采购入库','委外入库','采购退货','报价比价','询价单','请购单'";
            }
            else
            {
                if (PNum == "1")
                {
                    BTypeID = "'采购订单','采购进货','采购入库','采购退货'";
                }
                else
                {
                    // A restricted user gets a constant with UserId and "37" appended; this text
                    // is placed as is inside the maa23 IN list.
                    BTypeID = Contant.ContantStr.PublicTypePower_Purchase_Type + UserId + "37";

                    ETypeID2 = Contant.ContantStr.PublicTypePower_Purchase_Type + UserId + "39";
                }
                //判断操作权限
                if (BNum == "1")
                {
                    ETypeID_ = "'请选择','询价采购','采购订单','采购进货','采购入库','委外入库','采购退货','报价比价','询价单','请购单'";
                }
                else
                {
                    // Example: with BNum "0", PNum "1" and UserId "U7", ETypeID_ becomes
                    // '请选择','U7', so only rows whose pmm09 label equals one of those two values
                    // survive.
                    if (PNum == "1")
                    {
                        ETypeID_ = "'请选择','" + UserId + "'";
                    }
                    else
                    {
                        ETypeID_ = "'请选择','" + UserId + "','" + UserId + "'";
                    }
                }
                // When ENum is not "1", STypeID is appended right after the quantity test and
                // KTypeID2 after the pmm09 test, both as raw SQL text, so their contents must fit
                // at those places in the WHERE clause.
                if (ENum == "1")
                {
                    STypeID = "";
                }
                else
                {
                    STypeID = Contant.ContantStr.PublicTypePower_Purchase_SType;
                    KTypeID2 = Contant.ContantStr.PublicTypePower_Purchase_Video_Operation_EType + UserId + "37";
                }
            }

            WhereQuery.Append(" SELECT pmm09,a1.pmn04,ISNULL(a2.UnitCost,0) as UnitCost,a1.maa02 AS pmn01,a1.maa01 AS pmm02,a1.maa01 as pmm01,RQty,TQty,(RQty + TQty) as Qty,SUM(RQty)+SUM(TQty) as SumMoneyQty,pmm04,pmc03,a1.maa97,pmm13,pmc081, a1.maa02 AS pmn011");
            // pmn011 codes 1 to 9 map to document labels; any other code gives NULL, which never
            // satisfies the later pmm09 IN test, so such rows are dropped. TQty is always 0,
            // making Qty equal to RQty.
            WhereQuery.Append("  from (select case pmn011 WHEN 1 THEN '采购进货' WHEN 2 THEN '采购退货' WHEN 3 THEN '采购订单' WHEN 4 THEN '采购入库' WHEN 5 THEN '委外入库' WHEN 6 THEN '询价采购' WHEN 7 THEN '报价比价' WHEN 8 THEN '询价单' WHEN 9 THEN '请购单' END AS pmm09,pmn04,pmm04,ubb05 as pmn20,sum(ISNULL(ubb07, 0)) as RQty,0 as TQty");
            WhereQuery.Append(" ,SUM(ubb07*ubb35) as SumCost,maa02,maa01,maa97,pmm13,ubb07 as ")
                .Append(Contant.ContantStr.pmn31)
                .Append(@" from ")
                .Append("ubb_file ").Append(Contant.ContantStr.NoLock).Append(@" left outer join ").Append("maa_file").Append(@" ON ")
                .Append("ubb_file.ubb01=maa_file.maa01 left outer join ").Append("pmn_file").Append(@" ON ").Append("maa_file.maa03=pmn_file.pmn01  left outer join ").Append("pmm_file").Append(@" ON ").Append("maa_file.maa03=pmm_file.pmm01");
            // a1 groups ubb_file lines with their maa_file header and the pmn and pmm rows
            // referenced by maa03. Because ubb07 is in the grouping, lines with different
            // quantities stay separate.
            WhereQuery.Append(" where maa_file.maa23 in (" + BTypeID + ")");
            WhereQuery.Append(" GROUP BY pmn04,pmm04,maa02,maa01,maa97,pmm13,pmn011,ubb05,ubb07 ) a1");
            WhereQuery.Append(" LEFT OUTER JOIN ");
            // a2 gives pmn33 * pmn09 per purchase line for the chosen products; joined by product
            // alone, each a1 row repeats once per matching a2 row. j goes into TOP(j): j = 20
            // keeps lines whose pmn33 equals one of the 20 largest pmn33 values in pmn_file, and j
            // = 0 matches nothing.
            WhereQuery.Append("(SELECT pmn04,(pmn33*pmn09) AS UnitCost from pmm_file LEFT OUTER JOIN pmn_file ON pmm_file.pmm01=pmn_file.pmn01 WHERE pmm22>0 AND pmn33>0 AND pmn04 in (" + PTypeIDList + ") AND pmn33 in (SELECT TOP(" + j + ") pmn33 FROM pmn_file ORDER BY pmn33 Desc)) a2 ON ISNULL(a1.pmn04,0)=ISNULL(a2.pmn04,0)");
            WhereQuery.Append(" LEFT OUTER JOIN imaa_file ON ISNULL(a1.pmn04, 0) = ISNULL(imaa_file.maa01, 0) LEFT OUTER JOIN pmc_file ON a1.pmm04 = pmc_file.pmc01 WHERE (a1.RQty + a1.TQty > 0)" + STypeID + " AND a1.pmm09 in (" + ETypeID_ + ") AND a1.pmn04 in (" + PTypeIDList + ")");
            WhereQuery.Append(" " + KTypeID2);
            // The date range is bound through @BeginDate and @EndDate, which are added only at the
            // end; the IN lists test maa05, maa10, maa14 and maa15 against the BType, KType, EType
            // and DType arguments.
            WhereQuery.Append(" AND a1.maa01 in (SELECT maa01 FROM maa_file WHERE maa100>=@BeginDate and maa100<=@EndDate and maa05 in (" + BuildInList(BTypeID_, "BTypeID", parameters) + ")");
            WhereQuery.Append(" and maa10 in (" + BuildInList(KTypeID_, "KTypeID", parameters) + ") and maa14 in (" + BuildInList(ETypeID, "ETypeID", parameters) + ") and maa15 in (" + BuildInList(DTypeID_, "DTypeID", parameters) + "))");
            WhereQuery.Append(" AND a1.pmn04 in (SELECT pmn04 FROM pmn_file WHERE pmn04 in (" + PTypeIDList + ") AND pmn33 in (SELECT TOP(" + j + ") pmn33 FROM pmn_file ORDER BY pmn33 Desc))");
            // Only items with maa919 or maa918 equal to '1' in imaa_file pass; without an
            // imaa_file row both become 0 and the row is excluded. GetPriceTrack checks the same
            // flags.
            WhereQuery.Append(" AND (ISNULL(imaa_file.maa919,0) = '1' OR ISNULL(imaa_file.maa918,0) = '1')");
            // A second TOP(j) limit applies to ubb35 across ubb_file, so an item must also appear
            // among the highest ubb35 values.
            WhereQuery.Append(" AND a1.pmn04 in (SELECT ubb03 FROM ubb_file WHERE ubb03 in (" + PTypeIDList + ") AND ubb35 in (SELECT TOP(" + j + ") ubb35 FROM ubb_file ORDER BY ubb35 Desc))");
            WhereQuery.Append(" GROUP BY a1.pmm09,a1.pmn04,RQty,TQty,a1.pmm04,pmc03,a1.maa97,pmm13,pmc081,a1.maa02,a1.maa01,a2.UnitCost");
            // ETypeID2 is appended as raw text at the end of the HAVING clause; it is empty for
            // user 10000 and whenever PNum is "1".
            WhereQuery.Append(" HAVING a1.pmn04 in (" + PTypeIDList + ") OR a1.pmn04 in (" + PTypeIDList + ")" + ETypeID2);
            // Dictionary.Add throws if a key already exists, so these two names must not also be
            // produced by the BuildInList calls above.
            parameters.Add("BeginDate", BeginDate);
            parameters.Add("EndDate", EndDate);
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table_cm(WhereQuery.ToString(), Dt, parameters);
        }
        /// <summary>
        ///  Description 浏览采购供应商统计(财务版)
        /// </summary>
        public override DataTable GetProcurementSupplierStat(string DbName, string STypeID_, string BeginDate, string EndDate, string KTypeID_, string PTypeID_, string ETypeID, string BTypeID_, string DTypeID_, int j, string UserId)
        {
            // 获取用户权限设置10000领导看全部
            getUserPower(DbName, UserId, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);

            DataTable Dt = new DataTable();
            Dictionary<string, object> parameters = new Dictionary<string, object>();

            System.Text.StringBuilder WhereQuery = new System.Text.StringBuilder();
            string BTypeID = "";
            string STypeID = "";
            string ETypeID_ = "";

            string ETypeID2 = "";
            string KTypeID2 = "";

            //如果是客户 取消前20条的限制
            if (BTypeID_ == Contant.ContantStr.LoginMsg_HasCustomerQu20)
            {
                // With j = int.MaxValue each TOP(j) below becomes TOP(2147483647), which lifts the
                // row limit in practice.
                j = int.MaxValue;
            }
            // Here BNum chooses the maa23 type list and PNum the pmm09 label list, the reverse of
            // GetProcurementGoodsStat; both lists also accept '请选择'.
            if (UserId == "10000")
            {
                BTypeID = "'请选择','采购订单','采购进货'";
                ETypeID_ = "'请选择','询价采购','采购订单','采购进货','采购入库','委外入库','采购退货','报价比价','询价单','请购单'";
            }
            else
            {
                //判断主类型数据权限
                if (BNum == "1")
                {
                    BTypeID = "'请选择','采购订单','采购进货'";
                }
                else
                {
                    BTypeID = Contant.ContantStr.PublicTypePower_Purchase_Type + UserId + "37";
                    // ETypeID2 combines PublicTypePower_Purchase_SType with UserId and "37" and is
                    // appended after the HAVING condition.
                    ETypeID2 = Contant.ContantStr.PublicTypePower_Purchase_SType + UserId + "37";
                }
                //判断操作权限
                if (PNum == "1")
                {
                    ETypeID_ = "'请选择','询价采购','采购订单','采购进货','采购入库','委外入库','采购退货','报价比价','询价单','请购单'";
                }
                else
                {
                    if (BNum == "1")
                    {
                        ETypeID_ = "'请选择','" + UserId + "'";
                    }
                    else
                    {
                        ETypeID_ = "'请选择','" + UserId + "','" + UserId + "'";
                    }
                }
                if (ENum == "1")
                {
                    STypeID = "";
                }
                else
                {
                    STypeID = Contant.ContantStr.PublicTypePower_Purchase_SType;
                    KTypeID2 = Contant.ContantStr.PublicTypePower_Purchase_Video_Operation_EType + UserId + "37";
                }
            }

            // BTypeIDList is reused in several IN clauses, all referring to the same bound
            // entries.
            string BTypeIDList = BuildInList(BTypeID_, "BTypeID", parameters);
            WhereQuery.Append(" SELECT pmm09,a1.BTypeID,ISNULL(a2.UnitCost,0) as UnitCost,maa01 AS pmm02,maa01 AS pmm01,RQty,TQty,(RQty + TQty) as Qty,SUM(RQty)+SUM(TQty) as SumMoneyQty,a1.BTypeID AS pmm04,pmc03,maa97,pmm13,pmc081, maa02 AS pmn011");
            WhereQuery.Append("  from (select case pmn011 WHEN 1 THEN '采购进货' WHEN 2 THEN '采购退货' WHEN 3 THEN '采购订单' WHEN 4 THEN '采购入库' WHEN 5 THEN '委外入库' WHEN 6 THEN '询价采购' WHEN 7 THEN '报价比价' WHEN 8 THEN '询价单' WHEN 9 THEN '请购单' END AS pmm09,maa05 AS BTypeID,pmn20,sum(ISNULL(ubb07, 0)) as RQty,0 as TQty");
            WhereQuery.Append(" ,SUM(ubb07*ubb35) as SumCost,maa02,maa01,maa97,pmm13,ubb07 as ")
                .Append(Contant.ContantStr.pmn31)
                .Append(@" from ")
                .Append("ubb_file ").Append(Contant.ContantStr.NoLock).Append(@" left outer join ").Append("maa_file").Append(@" ON ")
                .Append("ubb_file.ubb01=maa_file.maa01 left outer join ").Append("pmn_file").Append(@" ON ").Append("maa_file.maa03=pmn_file.pmn01  left outer join ").Append("pmm_file").Append(@" ON ").Append("maa_file.maa03=pmm_file.pmm01");
            // A supplier must be in the caller's list and be the pmm04 of one of the j pmm_file
            // rows with the largest pmm22; with j = 20 only suppliers on those 20 purchase rows
            // qualify.
            WhereQuery.Append(" where maa_file.maa23 in (" + BTypeID + ") and maa_file.maa05 in (" + BTypeIDList + ") and maa_file.maa05 in (SELECT TOP(" + j + ") pmm04 FROM pmm_file ORDER BY pmm22 Desc)");
            WhereQuery.Append(" GROUP BY maa05,maa02,maa01,maa97,pmm13,pmn011,pmn20,ubb07 ) a1");
            // a2 takes the largest pmn33 * pmn09 per supplier, so each a1 row gets at most one
            // UnitCost, or 0 when no row has positive pmm22 and pmn33. The SUBSTRING test keeps
            // only supplier codes starting with S: S001 passes and C001 does not.
            WhereQuery.Append(" LEFT OUTER JOIN (SELECT pmm04 AS maa05,MAX(pmn33*pmn09) AS UnitCost from pmm_file LEFT OUTER JOIN pmn_file ON pmm_file.pmm01=pmn_file.pmn01 WHERE pmm22>0 AND pmn33>0 GROUP BY pmm04) a2 ON ISNULL(a1.BTypeID,0)=ISNULL(a2.maa05,0)"
                + " LEFT OUTER JOIN pmc_file ON a1.BTypeID = pmc_file.pmc01 WHERE (SUBSTRING(a1.BTypeID, 1, 1) = N'S') AND (a1.RQty + a1.TQty > 0)" + STypeID + " AND a1.pmm09 in (" + ETypeID_ + ")");
            WhereQuery.Append(" " + KTypeID2);
            WhereQuery.Append(" AND a1.maa01 in ");
            // This subquery applies the date range and the product, KType, DType and EType lists
            // through voucher lines, so a voucher qualifies when any of its lines carries a listed
            // product.
            WhereQuery.Append("(SELECT maa01 FROM maa_file INNER JOIN ubb_file ON maa01 = ubb01 WHERE maa100>=@BeginDate and maa100<=@EndDate and ubb03 in (" + BuildInList(PTypeID_, "PTypeID", parameters) + ")");
            WhereQuery.Append(" and maa10 in (" + BuildInList(KTypeID_, "KTypeID", parameters) + ") and maa15 in (" + BuildInList(DTypeID_, "DTypeID", parameters) + ") and maa14 in (" + BuildInList(ETypeID, "ETypeID", parameters) + ") and maa05 in (" + BTypeIDList + ") and maa05 in (SELECT TOP(" + j + ") pmm04 FROM pmm_file ORDER BY pmm22 Desc))");
            // The HAVING keeps only groups with a positive summed quantity; since TQty is always
            // 0, this is the summed ubb07.
            WhereQuery.Append(" AND a1.BTypeID in (" + BTypeIDList + ") AND a1.BTypeID in (SELECT TOP(" + j + ") pmm04 FROM pmm_file WHERE pmm04 in (" + BTypeIDList + ") ORDER BY pmm22 Desc) AND a1.BTypeID in (" + BTypeIDList + ")"
                + " GROUP BY pmm09,a1.BTypeID,a2.UnitCost,maa01,RQty,TQty,pmc03,maa97,pmm13,pmc081,maa02 HAVING SUM(RQty)+SUM(TQty) > 0" + ETypeID2);

            // The date values are added after every BuildInList call; a duplicate key here would
            // make Add throw.
            parameters.Add("BeginDate", BeginDate);
            parameters.Add("EndDate", EndDate);
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table_cm(WhereQuery.ToString(), Dt, parameters);
        }
    }
}
