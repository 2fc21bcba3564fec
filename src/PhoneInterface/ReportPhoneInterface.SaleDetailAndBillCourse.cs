/*
 * Builds and runs SQL Server queries for three phone report endpoints, each filling a new
 * DataTable through the helper that SQLDBManger.getDbHelper returns for the named database. The
 * bill-course detail query unions a catalog of enabled products with sizes and colors, one totals
 * row over PromotionList, and per-promotion rows left-joined to one voucher's quantity and amount
 * aggregates. The bill-course list sends a fixed set of named parameters to the FZ_getBillCourse
 * stored procedure. The sale detail report unions sale-outbound and retail lines, then narrows
 * them with permission, branch, date, prefix and store filters built as SQL text. Caller strings
 * go through SqlText or SqlLiteral before being concatenated.
 */
using System;
using System.Data;
using System.Text;
using DBUtility.DBManager;
using System.Collections.Generic;
using System.Linq;


namespace DBUtility.PhoneInterface
{
    partial class ReportPhoneInterface : BasePhoneInterface
    {
        /// <summary>
        /// Quotes a value as a SQL string literal: null becomes an empty literal and whitespace is
        /// trimmed before SqlText, so " 12 " yields '12'.
        /// </summary>
        private static string SqlLiteral(string value)
        {
            return "'" + SqlText(value == null ? "" : value.Trim()) + "'";
        }

        /// <summary>
        /// The three union blocks are tagged by SortID and lineno: catalog rows use SortID 1 and
        /// lineno 0, the totals row SortID 200 and lineno 1, and promotion rows SortID 2 numbered
        /// from 1. Only the promotion aggregates are filtered by Vchcode.
        /// </summary>
        public override DataTable GetFZFZGetBillCourseDetail(String DbName, String Vchcode)
        {
            DataTable dt = new DataTable();
            StringBuilder sb = new StringBuilder();
            // Catalog rows leave Pieces, Qty and Amount null and take Price from the size's
            // SalePrice; the inner joins keep only sizes whose color name is in PColor and whose
            // size name is in PSize1.
            sb.Append("SELECT 0 as lineno,1 as SortID,PType.PFullName,psize.Size1,psize.Color1,psize.Colorname,PType.UnitName,Pieces=null,Qty=null,Price=psize.SalePrice,Amount=null ");
            sb.Append("FROM PType INNER join(select PSize.PtypeID,Size1,Color1,Colorname,SalePrice,PSize.PSizeID FROM PSize inner join PColor on PSize.Color1 = PColor.ColorName inner join PSize1 on PSize1.SizeName = PSize.Size1)psize ");
            sb.Append("on PType.PtypeID = psize.Ptypeid where PType.Enabled = 1 ");
            sb.Append("UNION ALL ");
            // A single totals row over the whole PromotionList table: distinct Listnumber count as
            // pieces and summed Qty, with price and amount fixed at 0.
            sb.Append("SELECT 1 as lineno, 200 as SortID, promotion.TypeName PFullName, '' Size1, '' Color1,'合计' Colorname,'' UnitName, promotion.CountPieces1, promotion.CountQty, 0 Price,0 Amount ");
            sb.Append("from (select count(distinct Listnumber)CountPieces1, sum(Qty)CountQty from PromotionList)promotion ");
            sb.Append("UNION ALL ");
            // ROW_NUMBER numbers promotion rows 1..n in TypeID2 order; isnull turns missing
            // aggregates into 0 so a promotion with no lines on this voucher still appears with
            // zeros, while price can stay null.
            sb.Append("select ROW_NUMBER()OVER(ORDER BY kkk.typeid2) lineno, kkk.SortID,kkk.TypeName PFullName,kkk.Size Size1, kkk.Color Color1,kkk.Colorname,'' UnitName, kkk.CountPieces1 Pieces, kkk.CountQty Qty, kkk.Price Price, kkk.CountAmt Amount ");
            sb.Append("from (select pm.*,isnull(pl.CountPieces1,0)CountPieces1,isnull (pl.CountQty,0)CountQty, isnull (pl.CountAmt,0)CountAmt ,pl.price price from ");
            // The four branches of pm split promotion conditions by whether PColorName and PSize
            // are blank: both blank, color set, size set, both set. In each, the join with ti
            // keeps per promotion type only the condition row with the smallest PSizeID, and only
            // promotions with StopFlag 0 and Enableflag 1 pass. This first branch emits one row
            // per mapping with size 'S' and IntField bounds.
            sb.Append("(select TypeID2, 2 SortID, a.TypeName TypeName, b.IntField min1, b.IntField2 max1, 'S' Size, '' Color, '' Colorname from Promotion a,promotionMapping b ");
            sb.Append("Where a.BillCode=b.BillCode AND b.TypeID2 in (select si.PromotionTypeID from (select P.PromotionTypeID,PC.PSizeid,P.Vchcode from PromotionList P inner join PromotionCondition PC on P.RowsID=PC.PRowsID where PC.PColorName = '' and PC.PSize ='')si ");
            sb.Append("inner join (Select PromotionType,PromotionTypeID,Min(PSizeID)MSizeID from(Select P.PromotionType,P.PromotionTypeID,PC.PSizeid from PromotionList P inner join PromotionCondition PC on P.RowsID=PC.PRowsID where PC.PColorName = '' and PC.PSize ='')a Group BY PromotionType,PromotionTypeID)ti on ti.MSizeID=si.PSizeID and ti.PromotionTypeID = si.PromotionTypeID) ");
            sb.Append("And a.StopFlag = 0 and a.Enableflag = 1 UNION ALL ");
            // The other branches emit '0' bounds and one row per size and color from PSize; the
            // comma joins with PColor and PSize multiply rows, and GROUP BY collapses them to one
            // row per type, name, size and color.
            sb.Append("select TypeID2, 2 SortID, a.TypeName TypeName, '0' min1, '0' max1, PS.Size1 Size, PS.COlor1 Color, '' Colorname from Promotion a,promotionMapping b,PColor C,PSize PS ");
            sb.Append("Where a.BillCode=b.BillCode AND b.TypeID2 in (select si.PromotionTypeID from (select P.PromotionTypeID,PC.PSizeid,P.Vchcode from PromotionList P inner join PromotionCondition PC on P.RowsID=PC.PRowsID where PC.PColorName <> '' and PC.PSize ='')si ");
            sb.Append("inner join (Select PromotionType,PromotionTypeID,Min(PSizeID)MSizeID from(Select P.PromotionType,P.PromotionTypeID,PC.PSizeid from PromotionList P inner join PromotionCondition PC on P.RowsID=PC.PRowsID where PC.PColorName <> '' and PC.PSize ='')a Group BY PromotionType,PromotionTypeID)ti on ti.MSizeID=si.PSizeID and ti.PromotionTypeID = si.PromotionTypeID) ");
            sb.Append("AND PS.Size1=C.Size2 And a.StopFlag = 0 and a.Enableflag = 1 GROUP BY TypeID2,a.TypeName,PS.Size1,PS.COlor1 UNION ALL ");
            sb.Append("select TypeID2, 2 SortID, a.TypeName TypeName, '0' min1, '0' max1, PS.Size1 Size, PS.COlor1 Color, '' Colorname from Promotion a,promotionMapping b,PColor C,PSize PS ");
            sb.Append("Where a.BillCode=b.BillCode AND b.TypeID2 in (select si.PromotionTypeID from (select P.PromotionTypeID,PC.PSizeid,P.Vchcode from PromotionList P inner join PromotionCondition PC on P.RowsID=PC.PRowsID where PC.PColorName = '' and PC.PSize <>'')si ");
            sb.Append("inner join (Select PromotionType,PromotionTypeID,Min(PSizeID)MSizeID from(Select P.PromotionType,P.PromotionTypeID,PC.PSizeid from PromotionList P inner join PromotionCondition PC on P.RowsID=PC.PRowsID where PC.PColorName = '' and PC.PSize <>'')a Group BY PromotionType,PromotionTypeID)ti on ti.MSizeID=si.PSizeID and ti.PromotionTypeID = si.PromotionTypeID) ");
            sb.Append("And a.StopFlag = 0 and a.Enableflag = 1 GROUP BY TypeID2,a.TypeName,PS.Size1,PS.COlor1 UNION ALL ");
            sb.Append("select TypeID2, 2 SortID, a.TypeName TypeName, '0' min1, '0' max1, PS.Size1 Size, PS.COlor1 Color, '' Colorname from Promotion a,promotionMapping b,PColor C,PSize PS ");
            sb.Append("Where a.BillCode=b.BillCode AND b.TypeID2 in (select si.PromotionTypeID from (select P.PromotionTypeID,PC.PSizeid,P.Vchcode from PromotionList P inner join PromotionCondition PC on P.RowsID=PC.PRowsID where PC.PColorName <> '' and PC.PSize <>'')si ");
            sb.Append("inner join (Select PromotionType,PromotionTypeID,Min(PSizeID)MSizeID from(Select P.PromotionType,P.PromotionTypeID,PC.PSizeid from PromotionList P inner join PromotionCondition PC on P.RowsID=PC.PRowsID where PC.PColorName <> '' and PC.PSize <>'')a Group BY PromotionType,PromotionTypeID)ti on ti.MSizeID=si.PSizeID and ti.PromotionTypeID = si.PromotionTypeID) ");
            sb.Append("And a.StopFlag = 0 and a.Enableflag = 1 GROUP BY TypeID2,a.TypeName,PS.Size1,PS.COlor1)pm LEFT JOIN ");
            // pl totals this voucher's PromotionList lines per promotion type, color, size and
            // price; PromotionPrice is left-joined on type and size so lines without a price row
            // keep a null price.
            sb.Append("(select PL.PromotionType, PL.PromotionTypeID, PL.PromotionCOlor,PP.Price,PL.PromotionSize, count (distinct Listnumber)CountPieces1, sum (Qty) CountQty, sum(Amount) CountAmt from PromotionList PL left join PromotionPrice PP on PL.PromotionTypeID = PP.PromotionTypeID and PP.PSizeID = PL.SizeID ");
            sb.Append("where vchcode = '" + SqlText(Vchcode) + "' group by PL.PromotionTypeID,PL.PromotionType,PL.PromotionCOlor,PP.Price,PL.PromotionSize)pl on pl.PromotionTypeID = pm.TypeID2 and pm.Colorname =pl.PromotionColor And (pl.PromotionSize = pm.Size or pl.PromotionSize = '' ) or pm.color = '全部')kkk ");
            return SQLDBManger.getDbHelper(DbName).sql_table(sb.ToString(), dt);

        }
        /// <summary>
        /// Passes the report filters to FZ_getBillCourse by parameter name; several keys are sent
        /// as blank or fixed values, and how each is applied is decided by the stored procedure.
        /// </summary>
        public override DataTable GetFZFZGetBillCourse(String DbName, String BeginDate, String EndDate, String State, String EtypeID_, String BillCode, String KtypeID_, String KtypeID2_, String PtypeID_, String SaveBeginDate, String SaveEnddate, String LoginID, String StypeID_)
        {
            DataTable dt = new DataTable();
            StringBuilder sb = new StringBuilder();

            // Each key is added once; Dictionary.Add throws ArgumentException on a repeated key,
            // so a duplicate would fail before the call.
            Dictionary<String, object> ParaValue = new Dictionary<String, object>();
            ParaValue.Add("dDate", "");
            ParaValue.Add("Key", "1");
            ParaValue.Add("dBeginDate", BeginDate);
            ParaValue.Add("dEndDate", EndDate);
            ParaValue.Add("sTypeID", StypeID_);
            ParaValue.Add("sKTypeID", KtypeID_);
            ParaValue.Add("sKTypeID2", "");
            ParaValue.Add("sState", State);
            ParaValue.Add("pTypeID", PtypeID_);
            ParaValue.Add("eTypeID", EtypeID_);
            ParaValue.Add("eTypeID2", "");
            ParaValue.Add("bSizeID", "");
            ParaValue.Add("billCode", BillCode);
            ParaValue.Add("managerID", "");
            ParaValue.Add("deptID", "");
            ParaValue.Add("userID", "");
            ParaValue.Add("bColorID", "");
            ParaValue.Add("PSizeID", "");
            ParaValue.Add("PColorID", "");
            ParaValue.Add("sBTypeID", "");
            ParaValue.Add("FlagStock", "1");
            ParaValue.Add("BarCodeFlag", "1");
            ParaValue.Add("reportName", "FZ_BillCourse");
            ParaValue.Add("ShowType", "0");
            ParaValue.Add("whereStr", "");
            ParaValue.Add("dSaveBeginDate", SaveBeginDate);
            ParaValue.Add("orderStr", "Main.Vchdate");
            ParaValue.Add("sLoginID", "");
            return SQLDBManger.getDbHelper(DbName).sql_table_erpfzyaohuo("FZ_getBillCourse", dt, ParaValue);

        }

        public override DataTable GetFZSaleDetailReport(String DbName, String SortID, String STypeID_, String BeginDate, String EndDate, String KTypeID_, String PTypeID_, String ETypeID, String BTypeID_, String UserId, String PNum, String BNum, String ENum)
        {
            // PNum, BNum and ENum are passed by ref alongside KNum, ANum and SNum, so the values
            // tested below are whatever getUserPower leaves in them.
            getUserPower(DbName, UserId, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);

            DataTable dt = new DataTable();
            StringBuilder sb = new StringBuilder();
            string VchOrderBy = "A.VchDate, A.VchType, A.VchCode, A.SizeName, PType.PFullName ASC";
            string TypeSql = "";
            string BranchSql = "";
            string PermitSql = "";
            string BranchPermitSql = "";

            // PNum "1" lifts the product restriction; otherwise TypeSql limits to products present
            // in ptypemap for anyone and PermitSql to products mapped to this UserId.
            if (PNum == "1")
            {
                TypeSql = "";
                PermitSql = " and 1 = 1";
            }
            else
            {
                TypeSql = " and A.PTypeID in (select PTypeID from ptypemap)";
                PermitSql = " and A.PTypeID in (select PTypeID from ptypemap where UserID = '" + SqlText(UserId) + "')";
            }
            // Branch restriction works the same way with btypemap: BNum "1" adds nothing, any
            // other value requires the BTypeID to be mapped, and mapped to this UserId.
            if (BNum == "1")
            {
                BranchSql = "";
                BranchPermitSql = "";
            }
            else
            {
                BranchSql = " and A.BTypeID in (select BTypeID from btypemap)";
                BranchPermitSql = " and A.BTypeID in (select BTypeID from btypemap where UserID = '" + SqlText(UserId) + "')";
            }
            string ELAllSql = "";
            // STypeID_ is a comma-separated store list; a null value throws on ToString, and a
            // blank one adds no store filter.
            if ((STypeID_.ToString().Trim() == ""))
            {
                ELAllSql = "";
            }
            else
            {
                string[] ElArray = STypeID_.Split(',');
                // With one element the whole trimmed string is quoted, giving " and A.STypeID in
                // ('a')".
                if (ElArray.Length == 1)
                {
                    ELAllSql = " and A.STypeID in (" + SqlLiteral(STypeID_) + ")";
                }
                else
                {
                    // Several elements become a parenthesised OR chain so it stays inside the AND
                    // filters: "a, b, c" yields " and (A.STypeID in ('a') or A.STypeID in ('b') or
                    // A.STypeID in ('c'))", each element trimmed by SqlLiteral.
                    for (int i = 0; i < ElArray.Length; i++)
                    {
                        if (i == 0)
                        {
                            ELAllSql = ELAllSql + " and (A.STypeID in (" + SqlLiteral(ElArray[i]) + ")";
                        }
                        else if (i == ElArray.Length - 1)
                        {
                            ELAllSql = ELAllSql + " or A.STypeID in (" + SqlLiteral(ElArray[i]) + "))";
                        }
                        else
                        {
                            ELAllSql = ELAllSql + " or A.STypeID in (" + SqlLiteral(ElArray[i]) + ")";
                        }
                    }
                }
            }

            sb.Append("select A.VchCode,A.VchType,A.VchDate,A.VchNum,A.Boxes,A.TypeName,PType.PFullName,A.Writer,A.Maker,A.SizeID,A.SizeName,A.ColorID,A.ColorName,A.Qty,A.Price,A.Amt,A.Remark ");
            sb.Append("from ( ");
            // Sale-outbound lines come from VchSale joined to the VchKC header for VchType 10 and
            // 20; a missing writer name becomes a single space, and left joins keep lines whose
            // employee, size or color row is absent.
            sb.Append("select V.VchCode,V.VchType,V.VchDate,V.VchNum,V.Boxes,'销售出库' as TypeName,S.PTypeID,Case when Emp.PFullname is null then ' ' else Emp.PFullname end as Writer,V.Maker,V.Remark,S.SizeID,sA.Size1 SizeName,S.ColorID,sC.ColorName,S.Qty,S.Price,S.Amt,V.STypeID,V.KTypeID,V.BTypeID,V.ETypeID ");
            sb.Append("from VchSale S inner join VchKC V on S.VchCode = V.VchCode left join employee Emp on Emp.EID = V.Writer left join PSize sA on sA.PSizeID = S.SizeID left join Color sC on sC.ColorID = S.ColorID where V.VchType in (10,20) ");
            sb.Append("union all ");
            // Retail lines come straight from VchRetail for VchType 8 and 15, with the same
            // columns so the UNION ALL aligns.
            sb.Append("select V.VchCode,V.VchType,V.VchDate,V.VchNum,V.Boxes,'销售单' as TypeName,V.PTypeID,Case when Emp.PFullname is null then ' ' else Emp.PFullname end as Writer,V.Maker,V.Remark,V.SizeID,sA.Size1 SizeName,V.ColorID,sC.ColorName,V.Qty,V.Price,V.Amt,V.STypeID,V.KTypeID,V.BTypeID,V.ETypeID ");
            sb.Append("from VchRetail V left join employee Emp on Emp.EID = V.Writer left join PSize sA on sA.PSizeID = V.SizeID left join Color sC on sC.ColorID = V.ColorID where V.VchType in (8,15) ");
            // The inner join to PType drops any line whose product has no PType row.
            sb.Append(")A inner join PType on A.PTypeID = PType.PTypeID ");
            // Keeps lines with a positive VchCode, a nonzero KTypeID, a non-null ETypeID and a
            // nonzero, non-null Qty.
            sb.Append("where A.VchCode > 0" + TypeSql + " and A.KTypeID <> 0" + BranchSql);
            sb.Append(" and PType.PTypeID is not null ");
            sb.Append(" and A.ETypeID is not null" + PermitSql + BranchPermitSql);
            sb.Append(" and A.Qty <> 0 ");
            // Both date bounds are inclusive and compared against the literal text given.
            sb.Append(" and (A.VchDate >= '" + SqlText(BeginDate) + "' and A.VchDate <= '" + SqlText(EndDate) + "')" + ELAllSql);
            // Each prefix filter with an empty argument becomes LIKE '%', which matches any
            // non-null value but drops rows where that column is NULL; PTypeID_ "0001" matches IDs
            // starting with 0001.
            sb.Append(" and A.PTypeID like '" + SqlText(PTypeID_) + "%' and A.BTypeID like '" + SqlText(BTypeID_) + "%'");
            sb.Append(" and A.KTypeID like '" + SqlText(KTypeID_) + "%' and A.ETypeID like '" + SqlText(ETypeID) + "%'");
            sb.Append(" and A.Qty is not null ");
            // Rows sort by date, voucher type, voucher code, size name, then product name.
            sb.Append(" order BY " + VchOrderBy);

            return SQLDBManger.getDbHelper(DbName).sql_table(sb.ToString(), dt);
        }
    }
}
