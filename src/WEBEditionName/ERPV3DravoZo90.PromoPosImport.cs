/*
 * Imports promotion bills from the linked ForType_v3 database into the local ERP_KXRP tables, and
 * also offers approval updates, table clearing and TempUser account lookups and updates.
 * ImportWaysOfGivingData drives the import: for each unuploaded bill in a date range it writes an
 * ERP_KXRP_Mtype_Bill row, then calls InsertPtype, and only when that returns a positive count
 * does it call InsertGift, InsertBtype, InsertStock and InsertEtype for the same bill. Every
 * statement is built as escaped SQL text and run through the helper returned by
 * SQLDBManger.getDbHelper for the named database. ClearPromo truncates the five map and voucher
 * tables that those insert helpers fill.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Model;
using System.Data.SqlClient;
using DBUtility.DBManager;
namespace DBUtility.WEBEditionName
{
   public partial class ERPV3DravoZo90 : BaseWEBEditionName
   {
       /// <summary>
       /// 保存信息
       /// </summary>
       /// <param name="BillNumberID"></param>
       /// <returns></returns>
       public bool SavePromoEmploee(string billNumberID, string DBName)
       {
           // Marks the bill as checked by setting PCheckStatus to 1 and stamping PCheckDate with
           // the current local time in yyyy-MM-dd HH:mm:ss form.
           string sql = string.Format("update ERP_KXRP_PromotionBill set PCheckedEmployee='{0}',PCheckStatus=1,PCheckDate='{1:yyyy-MM-dd HH:mm:ss}' where BillNumberID='{0}' ", EscapeSqlLiteral(billNumberID), DateTime.Now);
           int returnRows = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
           // The affected-row count is ignored, so true comes back even when no bill matched.
           return true;
       }
       public bool SavePromoRule_list(string billNumberID, string DBName)
       {
           // Resets PCheckedStatus to 0 on every product-map row of the bill; the method returns
           // true on every path.
           string sql = string.Format("update ERP_KXRP_Ptype_Map set   PCheckedStatus=0 where BillNumberID='{0}'", EscapeSqlLiteral(billNumberID), DateTime.Now);
           int returnRows = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
           if (returnRows <= 0)
           {
               string promoids = string.Format("update ERP_KXRP_Ptype_Map set   PCheckedStatus=1,PCheckDate='{1:yyyy-MM-dd HH:mm:ss}' where BillNumberID='{0}'", EscapeSqlLiteral(billNumberID), DateTime.Now);

               int fRows = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
           }
           return true;
       }
       /// <summary>
       /// 清空促销表数据
       /// </summary>
       /// <returns></returns>
       public override bool ClearPromo(string DBName)
       {
           // Each truncate runs as its own statement in the order shown, and the returned counts
           // are never checked, so the method reports true whatever the helper returns;
           // ERP_KXRP_Mtype_Bill is not among the cleared tables.
           string SqlStr = string.Format("TRUNCATE TABLE ERP_KXRP_GiftVoucher");
           int RV = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(SqlStr);
           SqlStr = string.Format("TRUNCATE TABLE ERP_KXRP_Ptype_Map");
           int Rv = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(SqlStr);
           SqlStr = string.Format("TRUNCATE TABLE ERP_KXRP_Btype_Map");
           int Mv = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(SqlStr);
           SqlStr = string.Format("TRUNCATE TABLE ERP_KXRP_Stock_Map");
           int Nv = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(SqlStr);
           SqlStr = string.Format("TRUNCATE TABLE ERP_KXRP_Etype_Map");
           int Ev = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(SqlStr);
           return true;
       }

       /// <summary>
       /// 获取账户信息
       /// </summary>
       /// <param name="imie"></param>
       /// <returns></returns>
        public override DataTable GetLoginData(string imie, string name, string type,string tel, string virual,string DbName)
        {
            string sql = "";
            string sql1 = "";
            // Each non-empty argument adds one trimmed, escaped equality filter on the TempUser
            // row; with every argument empty the query returns the whole TempUser-to-company join.
            if (!string.IsNullOrEmpty(name))
            {
                sql = sql + " and aa.Name='" + EscapeSqlLiteral(name.Trim()) + "'";
            }
            if (!string.IsNullOrEmpty(type))
            {
                sql = sql + " and aa.UserType='" + EscapeSqlLiteral(type.Trim()) + "'";
            }
            if (!string.IsNullOrEmpty(tel))
            {
                sql = sql + " and aa.Tel='" + EscapeSqlLiteral(tel.Trim()) + "'";
            }
            if (!string.IsNullOrEmpty(imie))
            {
                sql = sql + " and aa.Guid='" + EscapeSqlLiteral(imie.Trim()) + "'";
            }
            sql1 = "TempUser";


             // The constant "where 1=1" lets every optional filter start with " and" without
             // tracking whether it is the first one.
             string str = "select * from " + sql1 + " aa inner join DICT_KA_COMPANY bb on aa.SupID=bb.SupID where 1=1" + sql + "";

          
            return SQLDBManger.getDbHelper(DbName).Query(str).Tables[0];
        }

        /// <summary>
        /// 修改账户UPID
        /// </summary>
        /// <param name="Guid"></param>
        /// <param name="upid"></param>
        /// <returns></returns>
        public override bool UpdateUserUpID(string Guid, string upid, string VirualName, string DbName)
        {
            // Sets ParentBasicID to upid on the TempUser row whose Guid matches.
            string sql = string.Format("update TempUser set ParentBasicID='{0}' where Guid='{1}'", EscapeSqlLiteral(upid), EscapeSqlLiteral(Guid));

            int i = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sql);
            // Any non-negative count yields true, so an update that matched zero rows still
            // reports success.
            return i >= 0 ? true : false;
        }
        /// <summary>
        /// 修改账户UPID
        /// </summary>
        /// <param name="imie"></param>
        /// <param name="VirualName"></param>
        /// <returns></returns>
        public override bool UpdateOne(string imie, string VirualName, string DbName)
        {
            // Sets ApproveState to 1; the where clause appended next limits it to the row whose
            // Guid equals imie.
            string sql = string.Format("update TempUser set ApproveState='{1}'", EscapeSqlLiteral(imie), 1);
            sql = sql + string.Format(" where Guid='{0}'", EscapeSqlLiteral(imie));
            int i = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sql);
            return i >= 0 ? true : false;
        }
       //------------------------用于ERPV3促销导入------------------------//
       /// <summary>
       /// 从ForType_v3插入数据到 ERP_KXRP_Mtype_Bill
       /// </summary>
       /// <param name="BillNumberID"></param>
       /// <returns></returns>

       public override bool ImportWaysOfGivingData(string LoginId, string staDate, string endDate1, string DBName)
       {
           // Selects source bills whose FillDate falls in the inclusive BETWEEN range and whose
           // UpLoadTime is null; the dates are passed as text, so their format must be one SQL
           // Server can convert.
           string sql = string.Format("Select *from [10.136.14.60].ForType_v3.dbo.Erp_PromotionBill where FillDate between '{0}' and '{1}' and UpLoadTime is null ", EscapeSqlLiteral(staDate), EscapeSqlLiteral(endDate1), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
           DataTable dtBill = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
           string sql1 = string.Empty;
           string beginteime = string.Empty;
           string endtime = string.Empty;
           string cycle = string.Empty;
           string billId = string.Empty;
           DateTime Billdate = DateTime.Now;
           // With no matching source bills nothing is written and the method returns false.
           if (dtBill.Rows.Count > 0)
           {
               for (int row = 0; row < dtBill.Rows.Count; row++)
               {
                   billId = dtBill.Rows[row]["BillNumberID"].ToString();
                   // FillDate becomes the begin time and FillTime the end time, both reformatted
                   // to yyyy-MM-dd HH:mm:ss; Convert.ToDateTime throws if either column cannot be
                   // parsed, which stops the remaining rows.
                   Billdate = Convert.ToDateTime(dtBill.Rows[row]["FillDate"].ToString());
                   beginteime = Billdate.ToString("yyyy-MM-dd HH:mm:ss");
                   Billdate = Convert.ToDateTime(dtBill.Rows[row]["FillTime"].ToString());
                   endtime = Billdate.ToString("yyyy-MM-dd HH:mm:ss");

                   // The cycle string becomes a comma-joined list of weekday names, and the number
                   // of its comma-separated parts is passed into the insert alongside it; for
                   // "135" that is three days.
                   cycle = GetPromoCycle(dtBill.Rows[row]["Cycle"].ToString());
                   // The statement is assembled as a format template with placeholders {0} to {13}
                   // and then filled in one string.Format call, with text values escaped and the
                   // literal 1 and current time supplied directly.
                   sql1 = string.Format("insert into ERP_KXRP_Mtype_Bill(BillNumberID,Remark,CredateUserID,PriceNegative,DepartID,");
                   sql1 += "BeginTime,EndTime,CycleType,CreateTime,ChildPromoType,BillType,ModifyDateTime,BillStatus)";
                   sql1 += "values('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}','{10}','{11}','{12}','{13}')";
                   sql1 = string.Format(sql1, EscapeSqlLiteral(billId), EscapeSqlLiteral(dtBill.Rows[row]["FillReason"].ToString()),
                       EscapeSqlLiteral(dtBill.Rows[row]["fillerID"].ToString()), EscapeSqlLiteral(LoginId),
                       DateTime.Now.ToShortDateString().Replace("/", "-"), beginteime, endtime, cycle.Split(',').Length, cycle,
                       EscapeSqlLiteral(dtBill.Rows[row]["willPrice"].ToString()), EscapeSqlLiteral(dtBill.Rows[row]["BillType"].ToString()),
                       1, EscapeSqlLiteral(dtBill.Rows[row]["fillerID"].ToString()), DateTime.Now);
                   int count = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql1);
                   // The child inserts run only when the bill row was written, and the gift,
                   // customer, stock and employee maps only when InsertPtype reports a positive
                   // count, so a bill with no promoted products gets only its bill row.
                   if (count > 0)
                   {
                       int pCount = InsertPtype(billId, DBName);
                       if (pCount > 0)
                       {


                           int gCount = InsertGift(billId, DBName);

                           int bCount = InsertBtype(billId, DBName);
                           int sckCount = InsertStock(billId, DBName);
                           int eCount = InsertEtype(billId, DBName);

                       }

                   }
               }
               // True is returned once any source bill was found, regardless of how many
               // individual inserts succeeded.
               return true;
           }

           return false;
       }
       /// <summary>
       /// 将执行周期拼成字符串存入表中
       /// </summary>
       /// <param name="cycle"></param>
       /// <returns></returns>
       private string GetPromoCycle(string cycle)
       {
           // Each digit 1 to 7 found anywhere in the input adds that weekday name, always in
           // Monday-to-Sunday order, so "531" and "135" both give Monday, Wednesday, Friday;
           // repeated digits add a day only once, and other characters are ignored.
           string strcyle = string.Empty;
           if (cycle.Contains("1"))
           {
               strcyle = "星期一,";
           }
           if (cycle.Contains("2"))
           {
               strcyle += "星期二,";
           }
           if (cycle.Contains("3"))
           {
               strcyle += "星期三,";
           }
           if (cycle.Contains("4"))
           {
               strcyle += "星期四,";
           }
           if (cycle.Contains("5"))
           {
               strcyle += "星期五,";
           }
           if (cycle.Contains("6"))
           {
               strcyle += "星期六,";
           }
           if (cycle.Contains("7"))
           {
               strcyle += "星期天,";
           }
           // Drops the trailing comma; input with no digits 1 to 7 returns an empty string.
           if (!string.IsNullOrEmpty(strcyle)) strcyle = strcyle.Remove(strcyle.Length - 1, 1);
           return strcyle;
       }
       /// <summary>
       /// 创建赠送商品
       /// </summary>
       /// <param name="BillNumberID"></param>
       /// <returns></returns>
       private int InsertGift(string BillNumberID, string DBName)
       {
           // The bill number is escaped once here and reused in both the source query and every
           // generated insert.
           BillNumberID = EscapeSqlLiteral(BillNumberID);
           string sql = string.Format("select GiftNumberID from [10.136.14.60].ForType_v3.dbo.Erp_KXRP_PromotionGiftItem where BillNumberID = '{0}'", BillNumberID);
           DataTable dtGift = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
           string ptypeId = string.Empty;
           string ptypeName = string.Empty;
           string ptypeGoods = string.Empty;
           if (dtGift.Rows.Count > 0)
           {
               sql = string.Empty;
               for (int i = 0; i < dtGift.Rows.Count; i++)
               {
                   // For each gift item, the product name and goods number come from Erp_Ptype,
                   // and the supplier fields come from the first ERP_KRPP_RecOfPlan_Detail row for
                   // the same product.
                   ptypeId = EscapeSqlLiteral(dtGift.Rows[i]["GiftNumberID"].ToString());
                   string strName = string.Format("select * from [10.136.14.60].ForType_v3.dbo.Erp_Ptype where PtypeID='{0}'", ptypeId);
                   DataTable dtName = SQLDBManger.getDbHelper(DBName).Query(strName).Tables[0];
                 
                   // As in InsertPtype, a missing product record leaves the name and goods values
                   // empty for that gift.
                   ptypeName = ptypeGoods = string.Empty;
                   if (dtName.Rows.Count > 0)
                   {
                       ptypeName = EscapeSqlLiteral(dtName.Rows[0]["Name"].ToString());
                       ptypeGoods = EscapeSqlLiteral(dtName.Rows[0]["MyGoodsNumberID"].ToString());
                   }
                   string strSupplier = string.Format("select * from [10.136.14.60].ForType_v3.dbo.ERP_KRPP_RecOfPlan_Detail where PtypeID='{0}'", ptypeId);
                   DataTable dtSupplier = SQLDBManger.getDbHelper(DBName).Query(strSupplier).Tables[0];
                   string ins = string.Empty;
                   ins = ins + string.Format("insert into ERP_KXRP_GiftVoucher(BillNumberID,ItemNumberID,ProType,GiftPtypeID,GiftPtypeName,");
                   ins = ins + "GiftGoodsId,UpItemNumberID,UpItemId,CreateDate)";
                   ins = ins + "values('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}') ";
                   sql = sql + string.Format(ins, BillNumberID, ptypeId, EscapeSqlLiteral(dtSupplier.Rows[0]["SupplyGoodsItemNumberID"].ToString()),
                       EscapeSqlLiteral(dtSupplier.Rows[0]["SupplierID"].ToString()), EscapeSqlLiteral(dtGift.Rows[i]["ProType"].ToString()),
                       ptypeName, ptypeGoods, DateTime.Now, "");
               }
           }
           // The statements built in the loop are executed as one batch; with no gift items the
           // empty string is sent.
           return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
       }

       /// <summary>
       /// Writes one ERP_KXRP_Ptype_Map row per promoted product of the bill, or, when the bill has
       /// none, deletes the bill's product and casing map rows and returns 0, which makes
       /// ImportWaysOfGivingData skip the remaining child inserts.
       /// </summary>
       public int InsertPtype(string BillNumberID, string DBName)
       {
           BillNumberID = EscapeSqlLiteral(BillNumberID);
           string sql = string.Empty;
           string Ptypeid = string.Empty;
           string UpitemId = string.Empty;
           string upPtypeId = string.Empty;
           // sql1 holds this select text and is reused below: each formatted insert is appended to
           // it, and the combined text is what gets executed.
           string sql1 = string.Format("select * from [10.136.14.60].ForType_v3.dbo.Erp_KXRP_PromoteProuductItem where BillNumberID='{0}'", BillNumberID);
           DataTable dtProudct = SQLDBManger.getDbHelper(DBName).Query(sql1).Tables[0];
           if (dtProudct.Rows.Count > 0)
           {
               for (int i = 0; i < dtProudct.Rows.Count; i++)
               {
                   Ptypeid = EscapeSqlLiteral(dtProudct.Rows[i]["GiftNumberID"].ToString());
                   string strName = string.Format("select * from [10.136.14.60].ForType_v3.dbo.Erp_Ptype where PtypeID='{0}'", Ptypeid);
                   DataTable dtName = SQLDBManger.getDbHelper(DBName).Query(strName).Tables[0];
                   // When no product record matches, UpitemId and upPtypeId are stored empty for
                   // that item.
                   UpitemId = upPtypeId = string.Empty;
                   if (dtName.Rows.Count > 0)
                   {
                       UpitemId = EscapeSqlLiteral(dtName.Rows[0]["Name"].ToString());
                       upPtypeId = EscapeSqlLiteral(dtName.Rows[0]["MyGoodsNumberID"].ToString());
                   }
                   // ItemNumberID and RROfPlanDetailItemNumberID are written as empty strings,
                   // PItemNumberID receives the product name and UPItemNumberID its goods number.
                   sql = string.Format("insert into ERP_KXRP_Ptype_Map(BillNumberID,ItemNumberID,PItemNumberID,UPItemNumberID,RROfPlanDetailItemNumberID,");
                   sql = sql + "PtypeID,UpitemId,CreateDate)";
                   sql = sql + "values('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}')";
                   sql1 = sql1 + string.Format(sql, BillNumberID, "", UpitemId,
                       upPtypeId, "", Ptypeid, EscapeSqlLiteral(dtProudct.Rows[i]["UpitemId"].ToString()),
                       DateTime.Now.ToString());
               }
               // The whole accumulated batch is executed in one call, and its returned count
               // decides whether the caller continues.
               return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql1);
           }
           else
           {
               // The two deletes are joined into one batch, separated only by a space.
               sql = string.Format("delete  from ERP_KXRP_Ptype_Map where BillNumberID='{0}'", BillNumberID);
               sql = sql + string.Format(" delete from ERP_KXRP_Casing_Map where BillNumberID='{0}'", BillNumberID);
              int rigtn= SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
              // The delete count is ignored; 0 is returned whether or not rows were removed.
              return 0;
           }
       }

       public int InsertBtype(string billNumberID, string DBName)
       {
           // Reads the customer value from the bill's utype column on the linked source bill,
           // taking the first row if several match.
           billNumberID = EscapeSqlLiteral(billNumberID);
           string hyFlag = string.Format("select * from [10.136.14.60].ForType_v3.dbo.Erp_KXRP_PromotionBill where BillNumberID='{0}'", billNumberID);
           DataTable dtBillType = SQLDBManger.getDbHelper(DBName).Query(hyFlag).Tables[0];
           hyFlag = string.Empty;
           string btypeid = string.Empty;
           if (dtBillType.Rows.Count > 0)
           {
               btypeid = EscapeSqlLiteral(dtBillType.Rows[0]["utype"].ToString());
           }

           // An empty value or a lone comma counts as no customer and produces a row with an empty
           // Btypeid; otherwise the raw value, commas included, is stored as one string, and IsAll
           // is written as 0 in both branches.
           if (string.IsNullOrEmpty(btypeid) || btypeid == ",")
           {
               hyFlag = string.Format("insert into ERP_KXRP_Btype_Map(BillNumberID,Btypeid,IsAll,CreateDate) ", billNumberID, '0', DateTime.Now.ToString());
               hyFlag = hyFlag + "values('{0}','','{1}','{2}')";
               hyFlag = string.Format(hyFlag, billNumberID, '0', DateTime.Now.ToString());
               return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(hyFlag);
           }
           else
           {
               hyFlag = string.Format("insert into ERP_KXRP_Btype_Map(BillNumberID,Btypeid,IsAll,CreateDate) ");
               hyFlag = hyFlag + "values('{0}','{1}','{2}','{3}')";
               hyFlag = string.Format(hyFlag, billNumberID, btypeid, '0', DateTime.Now.ToString());
               return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(hyFlag);
           }

       }
       public int InsertStock(string billNumberID, string DBName)
       {
           // Same pattern as InsertBtype, using the bill's DepartID column as the stock value.
           billNumberID = EscapeSqlLiteral(billNumberID);
           string hyFlag = string.Format("select * from [10.136.14.60].ForType_v3.dbo.Erp_KXRP_PromotionBill where BillNumberID='{0}'", billNumberID);
           DataTable dtBillType = SQLDBManger.getDbHelper(DBName).Query(hyFlag).Tables[0];
           hyFlag = string.Empty;
           string stockid = string.Empty;
           if (dtBillType.Rows.Count > 0)
           {
               stockid = EscapeSqlLiteral(dtBillType.Rows[0]["DepartID"].ToString());
           }

           // An empty DepartID or a lone comma stores an empty StockId; any other value is stored
           // as read.
           if (string.IsNullOrEmpty(stockid) || stockid == ",")
           {
               hyFlag = string.Format("insert into ERP_KXRP_Stock_Map(BillNumberID,StockId,IsAll,CreateDate) ", billNumberID, '0', DateTime.Now.ToString());
               hyFlag = hyFlag + "values('{0}','','{1}','{2}')";
               hyFlag = string.Format(hyFlag, billNumberID, '0', DateTime.Now.ToString());
               return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(hyFlag);
           }
           else
           {
               hyFlag = string.Format("insert into ERP_KXRP_Stock_Map(BillNumberID,StockId,IsAll,CreateDate) ");
               hyFlag = hyFlag + "values('{0}','{1}','{2}','{3}')";
               hyFlag = string.Format(hyFlag, billNumberID, stockid, '0', DateTime.Now.ToString());
               return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(hyFlag);
           }
       }
       public int InsertEtype(string billNumberID, string DBName)
       {
           // Same pattern as InsertBtype, using the bill's EMPLOYEEID column as the employee
           // value.
           billNumberID = EscapeSqlLiteral(billNumberID);
           string hyFlag = string.Format("select * from [10.136.14.60].ForType_v3.dbo.Erp_KXRP_PromotionBill where BillNumberID='{0}'", billNumberID);
           DataTable dtBillType = SQLDBManger.getDbHelper(DBName).Query(hyFlag).Tables[0];
           hyFlag = string.Empty;
           string btypehyto = string.Empty;
           if (dtBillType.Rows.Count > 0)
           {
               btypehyto = EscapeSqlLiteral(dtBillType.Rows[0]["EMPLOYEEID"].ToString());
           }

           // An empty EMPLOYEEID or a lone comma stores an empty Etypeid, otherwise the value as
           // read, and the helper's row count is returned to the caller.
           if (string.IsNullOrEmpty(btypehyto) || btypehyto == ",")
           {
               hyFlag = string.Format("insert into ERP_KXRP_Etype_Map(BillNumberID,Etypeid,IsAll,CreateDate) ", billNumberID, '0', DateTime.Now.ToString());
               hyFlag = hyFlag + "values('{0}','','{1}','{2}')";
               hyFlag = string.Format(hyFlag, billNumberID, '0', DateTime.Now.ToString());
               return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(hyFlag);
           }
           else
           {
               hyFlag = string.Format("insert into ERP_KXRP_Etype_Map(BillNumberID,Etypeid,IsAll,CreateDate) ");
               hyFlag = hyFlag + "values('{0}','{1}','{2}','{3}')";
               hyFlag = string.Format(hyFlag, billNumberID, btypehyto, '0', DateTime.Now.ToString());
               return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(hyFlag);
           }

       }

   }
}
