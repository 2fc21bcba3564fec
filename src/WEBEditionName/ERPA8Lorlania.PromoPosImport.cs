/*
 * Builds SQL text by string formatting and runs it through the helper that
 * DBManager.SQLDBManger.getDbHelper returns for the named database. Promo notification rows are
 * seeded for every UserInfo user and every CustObj record, and ClearPromo deletes such rows by
 * group or item type across all bills. Login data is read from a union of UserInfo and
 * BMjoinVirtual and cut to the ten newest matches. ImportWaysOfGivingData inserts one
 * DMSPromoNumber header per BWaysGiving row. Only when that insert and InsertPtype both report
 * affected rows does it call InsertGift, InsertBtype, InsertStock and InsertEtype, all keyed by
 * the same bill ID.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;

namespace DBUtility.WEBEditionName
{
    /// <summary>
    /// ERP A8
    /// </summary>
    public partial class ERPA8Lorlania : BaseWEBEditionName
    {
        /// <summary>
        /// 促销活动通知接收员工
        /// </summary>
        /// <param name="billNumberID">促销活动单ID</param>
        /// <returns></returns>
        public bool SavePromoEmploee(string billNumberID, string DBName)
        {
            // Inserts one DMSPromoEmploee row per UserInfo row, pairing the fixed GUID literal and
            // the escaped bill ID with each user's UID and the current time as text in the current
            // culture's format.
            string sSql = string.Format(@"INSERT INTO DMSPromoEmploee SELECT '40C1C59F-AA01-4E6F-A688-908C83C11958','{0}',UID,'{1}' FROM UserInfo",
                         EscapeSqlText(billNumberID), DateTime.Now);
            // The affected-row count is stored but not checked, so the method returns true however
            // many users were inserted, including none.
            int j = DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sSql);

            return true;
        }
        /// <summary>
        /// 促销活动通知接收店名称
        /// </summary>
        /// <param name="billNumberID">促销活动单ID</param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public bool SavePromoRule_list(string billNumberID, string DBName)
        {
            // Tries the update first, stamping the current time into VirtualWarehouseID on this
            // bill's item type 101 rows.
            string sSql = string.Format(@"UPDATE DMSPromoRule_List SET VirtualWarehouseID='{0}' WHERE BillNumberID='{1}' AND ItemType='101'", DateTime.Now, EscapeSqlText(billNumberID));
            // Inserts only when the update touched no rows. A first call with N CustObj records
            // and no existing rows inserts N rows; a second call updates those N rows and skips
            // the insert, so repeated calls do not duplicate.
            if (DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sSql)<=0)
            {
                string sSqlinster = string.Format(@"INSERT INTO DMSPromoRule_List SELECT '40C1C59F-AA01-4E6F-A688-908C83C11958','{0}',ID,'101','{1}' FROM CustObj",
                EscapeSqlText(billNumberID), DateTime.Now);
                int k = DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sSqlinster);
            }
            return true;
        }

        /// <summary>
        /// 清除促销活动数据表
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool ClearPromo(string DBName)
        {
            // Each filter value is the first element of a CReturn_Dic_DMS collection, and no bill
            // ID is used. The five deletes clear matching rows for every bill, run one after
            // another with their counts ignored, and the method always ends by returning true.
            string sSql = string.Format(@"DELETE FROM DMSPromoEmploee WHERE CustGroupID='{0}'", CReturn_Dic_DMS.DMSCustGroupID_UserInfo[0]); 
            int c = DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sSql);

            // The item type is placed without quotes, so the collection value goes into the SQL
            // text exactly as it formats.
            sSql = string.Format(@"DELETE FROM DMSPromoRule_List WHERE ItemType={0} ", CReturn_Dic_DMS.DMSItemType_CustObj[0]);
            int d = DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sSql);

            sSql = string.Format(@"DELETE FROM DMSPromoRule_List WHERE ItemType={0} ", CReturn_Dic_DMS.DMSItemType_EmployeeType[0]);
            int e = DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sSql);

            sSql = string.Format(@"DELETE FROM DMSPromoRule_List WHERE ItemType={0} ", CReturn_Dic_DMS.DMSItemType_BasisPType[0]);
            int f = DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sSql);

            sSql = string.Format(@"DELETE FROM DMSPromoRule_List WHERE ItemType={0} ", CReturn_Dic_DMS.DMSItemType_Giftgroup[0]);
            int g = DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sSql);
            return true;
        }

        #region 用户注册 用户管理
        /// <summary>
        /// DMS获取登录用户信息
        /// </summary>
        /// <param name="imie"></param>
        /// <param name="DbName"></param>
        /// <returns></returns>
        public override DataTable GetLoginData(string imie, string name, string type, string tel, string virual, string DbName) 
        {
            // sWhere collects the optional filters; sWhere2 limits only the BMjoinVirtual half of
            // the union.
            string sWhere = "";
            string sWhere2 = "";
            // Each filter is trimmed, escaped and appended as an AND clause. A null or empty
            // argument adds nothing, so passing all four empty returns the ten newest rows
            // unfiltered.
            if (!string.IsNullOrEmpty(name))
            {
                sWhere = string.Concat(sWhere, " AND UserName='", EscapeSqlText(name.Trim()), "' ");
            }
            if (!string.IsNullOrEmpty(type))
            {
                sWhere = string.Concat(sWhere, " AND UserType='", EscapeSqlText(type.Trim()), "' ");
            }
            if (!string.IsNullOrEmpty(tel))
            {
                sWhere = string.Concat(sWhere, " AND UserTel='", EscapeSqlText(tel.Trim()), "' ");
            }
            if (!string.IsNullOrEmpty(imie))
            {
                sWhere = string.Concat(sWhere, " AND UserID='", EscapeSqlText(imie.Trim()), "' ");
            }
            // Attached directly after BMjoinVirtual's WHERE 1=1, so only those rows with Num 0, 1
            // or 2 survive; UserInfo rows always carry Num '0'.
            sWhere2 = " and Num<=2 ";
            // The union takes its column names from the UserInfo branch, so the outer filters on
            // UserName, UserType, UserTel and UserID also apply to BMjoinVirtual's Name, null,
            // null and Code. A type filter compares against the label text produced by the CASE,
            // which falls back to 客户端 for unmatched or missing types. BMjoinVirtual rows have null
            // UserType and UserTel, so they never pass a type or tel filter.
            string sSql = @"SELECT * FROM (
                                SELECT row_number()OVER(ORDER BY addtime desc)AS row,*  FROM (
                                SELECT a.BillNumberID AS GUID,''BillNumber, a.UID UserID,a.Upid UPID,a.Pwd Pass,a.Name UserName,a.SN UserTel,
                                CASE 
                                WHEN b.type='0' THEN '客户端' 
                                WHEN b.type='1' THEN '管理端' 
                                WHEN b.type='2' THEN '员工端' 
                                ELSE '客户端' END  UserType, '' Note,'0' Num,a.upload_date addtime
                                FROM UserInfo  a
                                LEFT JOIN DMSEmploeeType b ON a.EmploeeTypeID=b.BillNumberID

                                UNION ALL
                                SELECT BillNumberID, BillNumber,Code,UPID,Pass,Name,null,null,Note,Num ,addtime FROM [dbo].[BMjoinVirtual]
                                WHERE 1=1 ";
            // Order matters: sSql ends inside the BMjoinVirtual WHERE, then sWhere2 finishes it,
            // ")t WHERE 1=1" closes the union, sWhere filters it, and the last piece closes the
            // numbered query. Rows are numbered by addtime descending after filtering. If 15 rows
            // match, rows 1 to 10, the newest, are returned; row>=0 never excludes any row because
            // row_number starts at 1.
            string[] sDate =  {sSql,
            sWhere2,
            ")t WHERE 1=1 ",
            sWhere,
            ") T WHERE row>=0 and row <=10 "                            };
            string sSql2 = string.Concat(sDate);
            return DBManager.SQLDBManger.getDbHelper(DbName).Query(sSql2).Tables[0];
        }

        /// <summary>
        /// 员工DMS端scm
        /// </summary>
        /// <param name="Guid"></param>
        /// <param name="upid"></param>
        /// <param name="VirualName"></param>
        /// <param name="DbName"></param>
        /// <returns></returns>
        public override bool UpdateUserUpID(string Guid, string upid, string VirualName, string DbName) 
        {
            // Sets UPID on the UserInfo row whose BillNumberID matches Guid. Any non-negative
            // count, zero matches included, yields true.
            string[] sDate = { "UPDATE UserInfo SET UPID='", EscapeSqlText(upid), "' WHERE BillNumberID='", EscapeSqlText(Guid), "'" };
            string sSql = string.Concat(sDate);
            return DBManager.SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sSql) >= 0 ? true : false;
        }

        /// <summary>
        /// 修改客户端登录表数据
        /// </summary>
        /// <param name="imie"></param>
        /// <param name="VirualName"></param>
        /// <param name="DbName"></param>
        /// <returns></returns>
        public override bool UpdateOne(string imie, string VirualName, string DbName) 
        {
            // The first piece leaves the UID literal open; the next line closes it and adds a
            // second identical UID test. For imie x the result is UPDATE ... SET Num=1 WHERE
            // UID='x' AND Num<2 AND UID='x'.
            string sSql = string.Concat("UPDATE [dbo].[UserInfo] SET Num=1 WHERE UID='", EscapeSqlText(imie), "");
            // Num<2 means a row with Num 0 or 1 becomes 1, while a row already at 2 or more is
            // left unchanged.
            sSql = string.Concat(sSql, "' AND Num<2 AND UID='", EscapeSqlText(imie), "'");
            return DBManager.SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sSql) >= 0 ? true : false;
        }

        #endregion
        #region 业务定义-->满赠方式维护
        /// <summary>
        /// 导入满赠方式
        /// </summary>
        /// <param name="LoginId"></param>
        /// <param name="staDate"></param>
        /// <param name="endDate1"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool ImportWaysOfGivingData(string LoginId, string staDate, string endDate1, string DBName)
        {
            // dtTime first supplies the Sync filter value and is later reused for each row's begin
            // and end dates.
            DateTime dtTime = DateTime.Now;
            // Addtime is converted with style 111, a fixed-width yyyy/mm/dd text, and compared as
            // a string. staDate and endDate1 therefore need the same yyyy/mm/dd shape for BETWEEN
            // to order them correctly. Sync must equal the current time as formatted; .NET's "yyy"
            // prints at least three year digits, so a four-digit year appears in full.
            string sDate = string.Format(@"SELECT * FROM dbo.BWaysGiving WHERE  CONVERT(varchar(12),Addtime, 111 ) BETWEEN '{0}' AND '{1}' AND Sync='{2}'",
                                         EscapeSqlText(staDate), EscapeSqlText(endDate1), dtTime.ToString("yyy/MM/dd HH:mm:ss"));
            DataTable dt = DBManager.SQLDBManger.getDbHelper(DBName).Query(sDate).Tables[0];
            string Temp_Sql = string.Empty;
            string sDBBeginDate = string.Empty;
            string sDBEndDate = string.Empty;
            string sPromoCycle = string.Empty;
            string sNumberBillNumberID = string.Empty;

            #region 
            // No matching rows returns false. Any rows return true, whatever the individual
            // inserts report.
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // This row ID keys the header insert and every child insert below.
                    sNumberBillNumberID = dt.Rows[i][DMSBillValue.DMSPromoNumberBillNumberID].ToString();

                    // Begin and end values are parsed from their string form with the current
                    // culture and then re-rendered in one fixed text format.
                    dtTime = Convert.ToDateTime(dt.Rows[i][DMSBillValue.DMSPromoBeginDate].ToString());
                    sDBBeginDate = dtTime.ToString("yyy/MM/dd HH:mm:ss");

                    dtTime = Convert.ToDateTime(dt.Rows[i][DMSBillValue.DMSPromoEndDate].ToString());
                    sDBEndDate = dtTime.ToString("yyy/MM/dd HH:mm:ss");
                    sPromoCycle = GetPromoCycle(dt.Rows[i][DMSBillValue.DMSPromoCycle].ToString());

                    // BillState is written unquoted as 1, and BillDate is today's short date with
                    // DMSStringValueSlash replaced by DMSStringValueEX. NumberTypeID counts the
                    // comma-separated parts of the cycle, so three comma-separated day names give
                    // 3. An empty cycle still gives 1, because splitting an empty string returns
                    // one element.
                    Temp_Sql = string.Format(@"INSERT INTO dbo.DMSPromoNumber ([BillNumberID],[BillNumber],[Name],[BillMakerID],[BillDate],[BillState],
                                             [BeginDate],[EndDate],[NumberTypeID],[PromoCycle],[BelongBillTypeID],[BelongBillID],[BelongBillNumberID],[Addtime]) values
                                           ('{0}','{1}','{2}','{3}','{4}',{5},'{6}','{7}','{8}','{9}','{10}','{11}','{12}','{13}')",
                                              EscapeSqlText(sNumberBillNumberID),
                                              EscapeSqlText(dt.Rows[i][DMSBillValue.DMSPromoBillNumber].ToString()),
                                              EscapeSqlText(dt.Rows[i][DMSBillValue.DMSPromoName].ToString()),
                                              EscapeSqlText(LoginId),
                                              DateTime.Now.ToShortDateString().Replace(DMSBillValue.DMSStringValueSlash, DMSBillValue.DMSStringValueEX), /*订货单的日期*/
                                              1,
                                              sDBBeginDate,  /*活动开始日期*/
                                              sDBEndDate, /*活动结束日期*/
                                              sPromoCycle.Split(',').Length, /*循环次数*/
                                              sPromoCycle, /*促销周期*/
                                              EscapeSqlText(dt.Rows[i][DMSBillValue.DMSPromoMainTypeID].ToString()),
                                              EscapeSqlText(dt.Rows[i][DMSBillValue.DMSPromoID].ToString()),
                                              EscapeSqlText(dt.Rows[i][DMSBillValue.DMSPromoBelongBillNumberID].ToString()),
                                              System.DateTime.Now);
                     int iResult = DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(Temp_Sql);
                     // Child inserts run only when the header insert affected rows. Among them,
                     // only InsertPtype's result gates the rest; the counts from the other four
                     // are not checked.
                     if (iResult > 0)
                     {
                         int s1 = InsertPtype(sNumberBillNumberID, DBName); /*赠方式：1基础品种,2本品*/
                         if (s1 > 0)
                         {
                             int s2 = InsertGift(sNumberBillNumberID, DBName); /*品种*/
                             int s3 = InsertBtype(sNumberBillNumberID, DBName); /*客户*/
                             int s4 = InsertStock(sNumberBillNumberID, DBName); /*仓库*/
                             int s5 = InsertEtype(sNumberBillNumberID, DBName); /*员工*/
                         }
                     }
                }
                return true;
            }
            return false;
            #endregion
        }

        /// <summary>
        /// Looks only at whether each digit '1' to '7' appears anywhere in the input, and appends
        /// day constants in Monday-to-Sunday order. So "531", "135" and "1135" give the same
        /// result, and other characters are ignored.
        /// </summary>
        private string GetPromoCycle(string cycle) 
        {
            string cyc = string.Empty;
            
            if (cycle.Contains('1'))
            {
                cyc = DMSBillValue.DMS_Monday;
            }
            if (cycle.Contains('2'))
            {
                cyc = string.Concat(cyc, DMSBillValue.DMS_Tuesday);
            }
            if (cycle.Contains('3'))
            {
                cyc = string.Concat(cyc, DMSBillValue.DMS_Wednesday);
            }
            if (cycle.Contains('4'))
            {
                cyc = string.Concat(cyc, DMSBillValue.DMS_Thursday);
            }
            if (cycle.Contains('5'))
            {
                cyc = string.Concat(cyc, DMSBillValue.DMS_Friday);
            }
            if (cycle.Contains('6'))
            {
                cyc = string.Concat(cyc, DMSBillValue.DMS_Saturday);
            }
            if (cycle.Contains('7'))
            {
                cyc = string.Concat(cyc, DMSBillValue.DMS_Sunday);
            }
            //去掉最后一个
            if (!String.IsNullOrEmpty(cyc))
                cyc = cyc.Remove(cyc.Length - 1, 1);
            return cyc;
        }

        /// <summary>
        /// 赠品信息 品种的数量
        /// </summary>
        /// <param name="BillNumberID"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        private int InsertGift(string BillNumberID, string DBName)
        {
            // Looks up this bill's gift rows with the list prefix and the bill ID, with nothing
            // appended after the ID.
            string Temp_Sql = string.Concat(DMSBillValue.DMS_PromoGift_List, BillNumberID, ""); 
            DataTable dtPGift = DBManager.SQLDBManger.getDbHelper(DBName).Query(Temp_Sql).Tables[0];
            string sPItemID = string.Empty;
            string sPGiftBillID = string.Empty;
            string sPGiftPItemID = string.Empty;
            if (dtPGift.Rows.Count > 0)
            {
                // Statements for all gift rows are appended into one batch and executed once at
                // the end. When there are no gift rows, Temp_Sql is not cleared and still holds
                // the list query text.
                Temp_Sql = string.Empty;
                for (int i = 0; i < dtPGift.Rows.Count; i++)
                {
                    sPItemID = dtPGift.Rows[i][DMSBillValue.DMSPromoPItemID].ToString();
                    string sSql = string.Concat(DMSBillValue.DMS_PItem, sPItemID, StrControlCommon.strCompletionString);
                    DataTable dtPItem = DBManager.SQLDBManger.getDbHelper(DBName).Query(sSql).Tables[0];
                    // Reset on each pass so that a missing PItem row does not carry over the
                    // previous row's bill and item IDs.
                    sPGiftBillID = sPGiftPItemID = string.Empty;
                    if (dtPItem.Rows.Count > 0)
                    {
                        sPGiftBillID = dtPItem.Rows[0][DMSBillValue.DMSPromoObjGBillID].ToString();
                        sPGiftPItemID = dtPItem.Rows[0][DMSBillValue.DMSPromoObjGPItemID].ToString();
                    }

                    string sSql1 = string.Concat(DMSBillValue.DMS_PItemG, sPItemID, StrControlCommon.strCompletionString);
                    // Rows[0] is read without a count check, so a PItemG lookup that returns no
                    // rows throws instead of skipping the item.
                    DataTable dtPItemG = DBManager.SQLDBManger.getDbHelper(DBName).Query(sSql1).Tables[0];
                    Temp_Sql += string.Format(DMSBillValue.DMS_PromoNumber_TableName, BillNumberID, sPItemID,
                              dtPItemG.Rows[0][DMSBillValue.DMSPromoGMinUnitID].ToString(), dtPItemG.Rows[0][DMSBillValue.DMSPromoGUnitRate].ToString(),
                              dtPGift.Rows[i][DMSBillValue.DMSPromoTYJSTypeQty].ToString(),
                              sPGiftBillID, sPGiftPItemID, System.DateTime.Now,"");
                }
            }
            return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(Temp_Sql);
        }

        /// <summary>
        /// 登记基础品种 PIEMID
        /// </summary>
        /// <param name="BillNumberID"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public int InsertPtype(string BillNumberID, string DBName)
        {
            // The returned count gates the rest of ImportWaysOfGivingData, so a result of zero or
            // less stops the gift, customer, stock and employee inserts for that bill.
            string Temp_Sql = string.Empty;

            string sPItemID = string.Empty;
            string sPGiftBillID = string.Empty;
            string sPGiftPItemID = string.Empty;
            Temp_Sql = string.Concat(DMSBillValue.DMS_PromoGift_List, BillNumberID, StrControlCommon.strCompletionString);
            DataTable dtPGift = DBManager.SQLDBManger.getDbHelper(DBName).Query(Temp_Sql).Tables[0];
            if (dtPGift.Rows.Count > 0)
            {
                // One DMS_BasesPType_List_TableName statement is appended per gift row. The second
                // and fifth slots are empty, and the quantity comes from the gift row's
                // DMSPromoBasesPTypeQty column.
                for (int i = 0; i < dtPGift.Rows.Count; i++)
                {
                    sPItemID = dtPGift.Rows[i][DMSBillValue.DMSPromoPItemID].ToString();
                    string sSql = string.Concat(DMSBillValue.DMS_PItem, sPItemID, StrControlCommon.strCompletionString);
                    DataTable dtPItem = DBManager.SQLDBManger.getDbHelper(DBName).Query(sSql).Tables[0];
                    // Cleared per row so a gift without a PItem record writes empty IDs rather
                    // than the previous row's values.
                    sPGiftBillID = sPGiftPItemID = string.Empty;
                    if (dtPItem.Rows.Count > 0)
                    {
                        sPGiftBillID = dtPItem.Rows[0][DMSBillValue.DMSPromoObjGBillID].ToString();
                        sPGiftPItemID = dtPItem.Rows[0][DMSBillValue.DMSPromoObjGPItemID].ToString();
                    }

                    Temp_Sql += string.Format(DMSBillValue.DMS_BasesPType_List_TableName,
                              BillNumberID, "", sPGiftBillID, sPGiftPItemID, "",
                              sPItemID,
                              dtPGift.Rows[i][DMSBillValue.DMSPromoBasesPTypeQty].ToString(),
                                 System.DateTime.Now.ToString());


                }
                return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(Temp_Sql);
            }
            else
            {
                // With no gift rows, a fallback batch joins DMS_PromoBasesPType_List and
                // DMS_PromoBasesPType_Insert, each followed by the bill ID. The batch runs as a
                // single command.
                Temp_Sql = string.Concat(DMSBillValue.DMS_PromoBasesPType_List, BillNumberID, "");
                Temp_Sql = string.Concat(Temp_Sql, DMSBillValue.DMS_PromoBasesPType_Insert, BillNumberID, "");

                int iResult = DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(Temp_Sql);
                return iResult;
            }
        }

        /// <summary>
        /// 登记客户
        /// </summary>
        /// <param name="billNumberID"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public int InsertBtype(string billNumberID, string DBName)
        {
            string sBTypeID = string.Empty;
          
            // Only the first CustObj row for the bill is read. Its customer column chooses between
            // the general template and the per-customer template.
            string Temp_Sql = string.Concat(DMSBillValue.DMS_CustObj, billNumberID, ""); 
            DataTable dt = DBManager.SQLDBManger.getDbHelper(DBName).Query(Temp_Sql).Tables[0];
            Temp_Sql = string.Empty;
            if (dt.Rows.Count > 0)
            {
                sBTypeID = dt.Rows[0][DMSBillValue.GHTCustomerObjBCustomerObj].ToString();
            }

            // An absent row, an empty value or a value equal to DMSStringValueOX all take the
            // general template. The char '0' formats as the text 0.
            if (string.IsNullOrEmpty(sBTypeID) || sBTypeID.Equals(DMSBillValue.DMSStringValueOX))
            {
                Temp_Sql = string.Format(DMSBillValue.DMS_Btype_TableName, billNumberID, '0', DateTime.Now.ToString());
                return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(Temp_Sql);
            }
            else
            {
                // The object array becomes string.Format's argument list, so its four elements
                // fill {0} to {3} in order: bill ID, customer ID, '0' and the current time.
                object[] sDateBtype = { billNumberID, sBTypeID, '0', DateTime.Now.ToString() };
                Temp_Sql = string.Format(DMSBillValue.DMS_Btype_TableNameEx, sDateBtype);
                return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(Temp_Sql);
            }
        }

        /// <summary>
        /// 登记仓库
        /// </summary>
        /// <param name="billNumberID"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public int InsertStock(string billNumberID, string DBName)
        {
            string sBTypeID = string.Empty;
            
            // Uses the same CustObj lookup as InsertBtype but reads the stock column from the
            // first row.
            string Temp_Sql = string.Concat(DMSBillValue.DMS_CustObj, billNumberID, "");
            DataTable dt = DBManager.SQLDBManger.getDbHelper(DBName).Query(Temp_Sql).Tables[0];
            Temp_Sql = string.Empty;
            if (dt.Rows.Count > 0)
            {
                sBTypeID = dt.Rows[0][DMSBillValue.GHTCustomerObiStock].ToString();
            }

            // Empty, missing or DMSStringValueOX stock values use DMS_Stock_TableName; any other
            // value is written through DMS_Stock_TableNameEx.
            if (string.IsNullOrEmpty(sBTypeID) || sBTypeID.Equals(DMSBillValue.DMSStringValueOX))
            {
                Temp_Sql = string.Format(DMSBillValue.DMS_Stock_TableName, 
                                  billNumberID, '0', DateTime.Now.ToString());
                return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(Temp_Sql);
            }
            else
            {
                object[] sDateBtype = { billNumberID, sBTypeID, '0', DateTime.Now.ToString() };
                Temp_Sql = string.Format(DMSBillValue.DMS_Stock_TableNameEx, sDateBtype);
                return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(Temp_Sql);
            }
        }

        /// <summary>
        /// 登记员工
        /// </summary>
        /// <param name="billNumberID"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public int InsertEtype(string billNumberID, string DBName)
        {
            string sBTypeID = string.Empty;
            // Follows the InsertBtype pattern again, this time reading the DMSCustObjUserGUIDExec
            // column for the employee choice.
            string Temp_Sql = string.Concat(DMSBillValue.DMS_CustObj, billNumberID, "");
            DataTable dt = DBManager.SQLDBManger.getDbHelper(DBName).Query(Temp_Sql).Tables[0];
            Temp_Sql = string.Empty;
            if (dt.Rows.Count > 0)
            {
                sBTypeID = dt.Rows[0][DMSBillValue.DMSCustObjUserGUIDExec].ToString();
            }

            // Empty, missing or DMSStringValueOX values use DMS_Etype_TableName; any other value
            // fills DMS_Etype_TableNameEx with the bill ID, value, '0' and the current time.
            if (string.IsNullOrEmpty(sBTypeID) || sBTypeID.Equals(DMSBillValue.DMSStringValueOX))
            {
                Temp_Sql = string.Format(DMSBillValue.DMS_Etype_TableName, 
                                  billNumberID, '0', DateTime.Now.ToString());
                return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(Temp_Sql);
            }
            else
            {

                object[] sDateBtype = { billNumberID, sBTypeID, '0', DateTime.Now.ToString() };
                Temp_Sql = string.Format(DMSBillValue.DMS_Etype_TableNameEx, sDateBtype);
                return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(Temp_Sql);
            }
        }
        #endregion

    }
}
