/*
 * Reads stock quantities per item, warehouse and lot, runs a general mobile stored procedure with
 * a fixed parameter set, and fetches bills for approval from a bill-check procedure. Each method
 * gets its own database helper through SQLDBManger.getDbHelper(DbName) and shares no state with
 * the others. GetGoodsNumber assembles one SQL query, adding filters only for the arguments that
 * are not blank. GetNoApproved first turns a bill type name into a code and then calls the
 * procedure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using DBUtility.DBManager;
using System.Data.OleDb;
using System.Text.RegularExpressions;
using Support;
namespace DBUtility.PhoneInterface
{
    public partial class ERPA8Lorlania : DBUtility.PhoneInterface.BasePhoneInterface
    {
        public override DataTable GetGoodsNumber(string DbName, string KTypeid, string PTypeid)
        {
            DataTable GoodsNumber_ = new DataTable();
            string isHave = "";
            Dictionary<string, object> parameters = new Dictionary<string, object>();

            StringBuilder strSql = new StringBuilder();

      // A blank or whitespace PTypeid adds no material filter at all, so PTypeid "" with KTypeid
      // "A" filters only on t_Stock.FNumber. When both are blank, every inventory row is returned.
      if (PTypeid.ToString().Trim()!="")
      {
          // BuildInList is given the parameters dictionary, and that same dictionary goes to
          // sql_table_cm at the end, so any entries it adds travel with the query text.
          isHave = isHave + " AND t_Material.FNumber in (" + BuildInList(PTypeid, "PTypeid", parameters) + ") ";
      }
            if (KTypeid.ToString().Trim()!="")
              {
                  isHave = isHave + " AND t_Stock.FNumber in (" + BuildInList(KTypeid, "KTypeid", parameters) + ") ";
              }
            // Callers read the returned table by these aliases (kcid, kcbm, pihao, fzins and so
            // on). t_Mat is a second alias of t_Stock joined on the item's FDefaultLoc, so ckbm
            // and ckh_name describe that default location rather than the stock the inventory row
            // belongs to.
            strSql.Append("  select  t_Stock.FID kcid,t_Stock.FNumber kcbm,t_Stock.FName kcmc,t_Item.FName,t_Mat.FName as ckh_name,t_Item.FItemID typeid,t_Mat.FNumber typebm,t_Mat.FName types,t_Item.FModel num,cast(t_Item_3004.F_IDPP as int) as goodsid,t_Item.FName as name,t_Unit.FName uni ,  ");
            strSql.Append("   FLot.FNumber pihao, FLot.FName kctype, t_Stock.FName stype, t_Mat.FNumber ckbm,FLot.FNumber pch,FLot.FName pchname, ");
            // Each IsNull(subquery,0) is matched on the item, lot and stock of the current
            // inventory row, so a row with no matching records reports 0 instead of NULL.
            strSql.Append("  IsNull((Select SUM(FBaseQty) As fzins From IC_Inventory i2 where i2.FItemID=t_Item.FItemID And i2.FLot=FLot.FItemID ");
            strSql.Append(" And i2.FStockID=t_Stock.FItemID Group By FItemID),0)As fzins,  ");
            strSql.Append(" IsNull((Select SUM(FSaleQty) As fsale From IC_SAL_OutStorageSum ss where ss.FItemID=t_Item.FItemID and ss.FLot=FLot.FItemID and ");
            strSql.Append(" ss.FStockID=t_Stock.FItemID and ss.FAuxUnitID=t_Item.FUnitID group by ss.FItemID),0)as fsalenum,  ");
            strSql.Append(" IsNull((Select SUM(FSaleQty) As fssalenum From IC_SAL_SaleFreeStock ss1 join IC_SAL_SaleOrderSum ss2 on ss2.FInterID=ss1.FInterID and  ");
            strSql.Append(" ss2.FEntryID=ss1.FEntryID where FUnLockQty >0 and ss1.FItemID=t_Item.FItemID and ss1.FLot=FLot.FItemID and ss1.FStockID=t_Stock.FItemID),0)as fssalenum,  ");
            // The three dismantlement sums split the rows by FDSAuxQty and FDAuxQty: the first
            // counts rows where both are zero or null, fzdisnum counts rows with FDSAuxQty>0, and
            // the last counts rows with FDAuxQty>0.
            strSql.Append(" IsNull((Select SUM(FAuxQty) As fzcnums From IC_STK_DismantlementSum ss where  ");
            strSql.Append(" ss.FItemID=t_Item.FItemID and ss.FLot=FLot.FItemID and ss.FStockID=t_Stock.FItemID  and  ISNULL(FDSAuxQty,0)=0 and ISNULL(FDAuxQty,0)=0),0) as fzcnums,  ");
            strSql.Append(" IsNull((Select SUM(FAuxQty) As fzcnums From IC_STK_DismantlementSum ss where ss.FItemID=t_Item.FItemID and ss.FLot=FLot.FItemID and  ");
            strSql.Append(" ss.FStockID=t_Stock.FItemID and FDSAuxQty>0),0) as fzdisnum,  ");
            strSql.Append(" IsNull((Select SUM(FAuxQty) As fzcnums From IC_STK_DismantlementSum ss where ss.FItemID=t_Item.FItemID and ss.FLot=FLot.FItemID and  ");
            strSql.Append(" ss.FStockID=t_Stock.FItemID and FDAuxQty>0),0) as fzcnums ");
            strSql.Append("  From IC_Inventory Inventory ");
            strSql.Append(" Join t_Item On(Inventory.FItemID=t_Item.FItemID) ");
            // Only lots with a non-empty FNote and FName survive this derived table. Because the
            // join is a left join, an inventory row whose lot is filtered out still appears, with
            // NULL lot columns, and its lot-matched subqueries then compare against NULL and yield
            // 0.
            strSql.Append(" left join ( Select FItemID,  FNumber ,FName,FNote from t_Lot Where FNote <> '' and FName <> '') as FLot on FLot.FItemID=Inventory.FLot   ");
            strSql.Append(" Left Join t_ItemClass On(t_ItemClass.FItemClassID=t_Item.FItemClassID) ");
            // These are inner joins, so inventory rows without a matching t_Item or t_ICItem
            // record are dropped.
            strSql.Append(" Join t_ICItem t_Item_3004 On(t_Item_3004.FItemID=t_Item.FItemID) ");
            strSql.Append(" Left Join t_Unit ON(t_Item.FUnitGroupID=t_Unit.FItemID) ");
            strSql.Append(" Left join t_Stock on(Inventory.FStockID=t_Stock.FItemID) ");
            strSql.Append(" Left join t_Stock t_Mat on(t_Mat.FItemID=t_Item.FDefaultLoc) ");
            // The extra join text is appended only when the sqltoname probe returns something
            // other than "-99".
            if (SQLDBManger.getDbHelper(DbName).sqltoname(StringTable.GetString2(1302121), 0) != "-99")
            {
                strSql.Append(StringTable.GetString2(1302234));
            }
            strSql.Append(" Left Join T_BD_MATERIALBASE ON T_BD_MATERIALBASE.FMATERIALID = t_Item_3004.FITEMID ");
            // "where 1=1" lets every fragment in isHave begin with AND, whichever filters are
            // present.
            strSql.Append("  where 1=1 "+isHave);
            strSql.Append(StringTable.GetString2(1302671));

      strSql.Append("ORDER BY t_Item.FName desc ");

      return SQLDBManger.getDbHelper(DbName).sql_table_cm(strSql.ToString(), GoodsNumber_, parameters);
        }


        /// <summary>
        /// 执行存储过程
        /// </summary>
        public DataTable ExecProcedure(string DbName, string stypeid, string Cmode, string Operatorid, string StrWhere)
        {
            // The current local date, formatted yyyy-MM-dd, is sent as both ufdatetime and vdate.
            DataTable dt = new DataTable();
            Dictionary<string, object> Parameters = new Dictionary<string, object>();
            string d = "";
            DateTime dd = DateTime.Now;
            d = dd.ToString("yyyy-MM-dd");
            Parameters["Cmode"] = Cmode;
            // Only Cmode, Operatorid, stypeid and StrWhere come from the caller. Every other
            // procedure parameter is given a fixed value, "-99", an empty string or a looked-up
            // string.
            Parameters["cuserid"] = "-99";
            Parameters["ufdatetime"] = d;
            Parameters["vdate"] = d;
            Parameters["FItemcode"] = "";
            Parameters["FSNum"] = "";
            Parameters["FSEndNum"] = "";
            Parameters["KFTypeID"] = "";
            Parameters["FSEntryID"] = "";
            Parameters["InterID"] = "";
            Parameters["Thid"] = "";
            Parameters["Model"] = "";
            Parameters["EngineerType"] = "";
            Parameters[StringTable.GetString2(1290292)] = "";
            Parameters[StringTable.GetString2(1290309)] = StringTable.GetString2(13187);
            Parameters[StringTable.GetString2(1290328)] = StringTable.GetString2(827);
            Parameters[StringTable.GetString2(1290351)] = Operatorid;
            Parameters[StringTable.GetString2(1290378)] = "-99";
            Parameters[StringTable.GetString2(1290393)] = "-99";
            Parameters[StringTable.GetString2(1290404)] = "-99";
            Parameters[StringTable.GetString2(1290415)] = "-99";
            Parameters[StringTable.GetString2(1290426)] = "-99";
            Parameters[StringTable.GetString2(1290437)] = "-99";
            Parameters[StringTable.GetString2(1290450)] = StringTable.GetString2(1290467);
            Parameters[StringTable.GetString2(1290510)] = "-99";
            Parameters[StringTable.GetString2(1290529)] = "";
            Parameters[StringTable.GetString2(1290544)] = "";
            Parameters[StringTable.GetString2(1290559)] = StringTable.GetString2(13187);
            Parameters[StringTable.GetString2(1290574)] = stypeid;
            Parameters[StringTable.GetString2(1290589)] = "";
            Parameters[StringTable.GetString2(29576)] = "";
            Parameters[StringTable.GetString2(1290604)] = "-99";
            Parameters[StringTable.GetString2(1290627)] = "-99";
            Parameters["strwhere"] = StrWhere;

            // Copy returns a separate DataTable holding the same schema and rows as the one
            // sql_table_erpv returned.
            dt = SQLDBManger.getDbHelper(DbName).sql_table_erpv("Usp_erpMobileAll", dt, Parameters).Copy();

            return dt;
        }

        /// <summary>
        /// 审核
        /// </summary>
        public override DataTable GetNoApproved(string DbName, string STypeID_, string OperatorId, string StartDate, string EndDate, string BillCode, string BillTypeID, string Comment, string AudState)
        {
            // If the lookup returns blank, the caller's BillTypeID is kept, except that
            // "specifyInt" becomes an empty string. Otherwise BillTypeID is replaced by the
            // looked-up id.
            string billtypeID = Billtype.GetBillTypeid(BillTypeID, EditionName);
            //销售
            if (billtypeID.Trim() == "")
            {
                if ((BillTypeID == "specifyInt"))
                {
                    BillTypeID = "";
                }
                billtypeID = BillTypeID;
            }
            else
            {
                BillTypeID = billtypeID;
            }
            // These name checks run after the lookup, so they change the value only when it still
            // holds one of these names. For example, "PurchaseOrder" with a blank lookup becomes
            // "POORDER", and "SaleOrder" becomes "7960".
            if (BillTypeID == "SaleOrder")
            {
                BillTypeID = "7960";
            }
            if (BillTypeID == "ReturnedGoods")
            {
                BillTypeID = "7399";
            }
            //采购
            if (BillTypeID == "PurchaseOrder")
            {
                BillTypeID = "POORDER";
            }
            if (BillTypeID == "ReceivingGoods")
            {
                BillTypeID = "244";
            }
            if (BillTypeID == "ReturnGoods")
            {
                BillTypeID = "POM";
            }
            IDataParameter[] paras = new IDataParameter[8];
            // StartDate and EndDate are passed as the caller's strings without parsing, so the
            // procedure receives them in whatever format they arrive.
            paras[0] = new SqlParameter("@Operatorid", OperatorId);
            paras[1] = new SqlParameter("@SGD", StartDate);
            paras[2] = new SqlParameter("@EGD", EndDate);
            paras[3] = new SqlParameter("@FBillNO", BillCode);
            paras[4] = new SqlParameter("@FSTYPENO", BillTypeID);
            paras[5] = new SqlParameter("@FMessage", Comment);
            paras[6] = new SqlParameter("@FItemClassName", BillCode);

            DataTable Top3Approved = new DataTable();
            // The procedure's result is returned in the new Top3Approved table.
            return SQLDBManger.getDbHelper(DbName).RunProcedure("SAA_USP_BillCheck", paras, Top3Approved);
        }
    }
}
