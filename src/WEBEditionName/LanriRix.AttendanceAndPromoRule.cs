/*
 * Stores and reads the attendance settings in KaoqinSetting, and copies period promotions from
 * ptype into the promotion order tables. Every method builds SQL text and runs it through the
 * helper that SQLDBManger.getDbHelper returns for the database named by DBName. Saving attendance
 * settings and updating the coordinates both count KaoqinSetting rows first, inserting when there
 * are none and updating every row otherwise. ImportPeriodPromotionData walks the matching ptype
 * rows and writes a billPeriodPromotion and promotionorder pair for each. It then either flags the
 * bill or fills its product, btype, stock and etype rule tables through InsertPtype, InsertBtype,
 * InsertStock and InsertEtype. CreatePromoBtype adds columns to PromotionOrderBtype when they are
 * absent, and GetPromoRule pages through filtered promotionorder rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Web;
using System.Security.Cryptography;
using DBUtility.WEBEditionName;
using Model;

namespace DBUtility.WEBEditionName
{
    public partial class LanriRix : BaseWEBEditionName
    {
        /// <summary>
        /// Inserts one row when the table is empty and otherwise rewrites all rows with the given
        /// values. KaoqinCreateTime is set to the current local time in both cases. Returns true
        /// when the executed statement reports at least one affected row.
        /// </summary>
        public override bool SaveAttendanceData(string KaoqinWeeks, string KaoqinBeginTime, string KaoqinEndTime,
            string KaoqinLAteTime, string KaoqinLAteTime2, string KaoqinoverTime, string KaoqinoverTime2, string Kaoqincompanyaddress, string kaoqincompanylat, string Kaoqinrange, string ifPhoto, string DBName)
        {
            bool result = false;
            string sql = "Select Count(1) from KaoqinSetting";
            DataTable dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];

            // The count is compared as text, so the insert branch runs only when the first cell
            // renders exactly as "0".
            if (dt.Rows[0][0].ToString() == "0")
            {
                sql = string.Concat("Insert into KaoqinSetting(KaoqinWeeks,KaoqinEndTime,KaoqinLAteTime,KaoqinLAteTime2,KaoqinoverTime,KaoqinoverTime2,Kaoqincompanyaddress,Kaoqincompanylat,KaoqinBeginTime,KaoqinCreateTime,Kaoqinrange,ifPhoto)Values('",
                 SqlText(KaoqinWeeks), "','", SqlText(KaoqinEndTime), "','", SqlText(KaoqinLAteTime),
                 "','", SqlText(KaoqinLAteTime2), "','", SqlText(KaoqinoverTime), "','", SqlText(KaoqinoverTime2),
                "','", SqlText(Kaoqincompanyaddress), "','", SqlText(kaoqincompanylat), "','", SqlText(KaoqinBeginTime),
                "','", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), "','", SqlText(Kaoqinrange),
                "','", SqlText(ifPhoto), "')");
                result = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
            }
            else
            {
                sql = string.Concat("update KaoqinSetting set KaoqinWeeks='", SqlText(KaoqinWeeks),
                 "',KaoqinEndTime='", SqlText(KaoqinEndTime), "',KaoqinLAteTime='", SqlText(KaoqinLAteTime),
                "',KaoqinLAteTime2='", SqlText(KaoqinLAteTime2), "',KaoqinoverTime='", SqlText(KaoqinoverTime),
                "',KaoqinoverTime2='", SqlText(KaoqinoverTime2), "',Kaoqincompanyaddress='", SqlText(Kaoqincompanyaddress),
                "',Kaoqincompanylat='", SqlText(kaoqincompanylat), "',KaoqinBeginTime='", SqlText(KaoqinBeginTime),
                "',KaoqinCreateTime='", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                "',Kaoqinrange='", SqlText(Kaoqinrange), "',ifPhoto='", SqlText(ifPhoto), "' where id>=0");
                result = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
            }
            return result;
        }
        /// <summary>
        /// 修改默认经纬度
        /// </summary>
        /// <param name="DBName">DBName</param>
        /// <param name="lonLat">经纬度</param>
        /// <returns></returns>
        public override bool UpdateLatitudeLongitude(string DBName, string lonLat)
        {
            string strSql = "Select Count(1) from KaoqinSetting";
            string sql = string.Empty;
            // The first cell is unboxed straight to int, matching the int that Count(1) yields. A
            // count above zero updates the existing rows; zero creates a new row.
            if ((int)DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(strSql) > 0)
            {
                // With no where clause this overwrites Kaoqincompanylat on every KaoqinSetting row
                // and leaves the other columns untouched.
                sql = string.Format("update KaoqinSetting set Kaoqincompanylat='{0}'", SqlText(lonLat));
            }
            else
            {
                // The new row gets only the coordinates and a creation time, so every other
                // settings column takes its database default.
                sql = string.Format("Insert into dbo.KaoqinSetting(Kaoqincompanylat,KaoqinCreateTime) select '{0}','{1}'", SqlText(lonLat), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            }
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }
        /// <summary>
        /// 获取考勤设置
        /// </summary>
        /// <param name="DBName">DBName</param>
        /// <returns>返回获取考勤的设置</returns>
        public override DataTable GetAttendanceSetting(string DBName)
        {
            string sql = "select * from KaoqinSetting";
            // Returns every KaoqinSetting row as stored, unfiltered and unordered. The save
            // methods above insert only when the table is empty.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }
        /// <summary>
        /// 导入周期促销商品 
        /// </summary>
        /// <param name="billCode"></param>
        public override bool ImportPeriodPromotionData(string billCode, string staDate, string endDate1, string btypeids, string LoginId, string DBName)
        {
            // Selects ptype rows whose period covers the whole span from staDate to endDate1 and
            // whose endDate is not before today, with today written as yyyy-MM-dd.
            string sql = string.Format(@"select pr.* from ptype pr  where  (pr.staDate<='{0}' and pr.endDate>='{1}') and pr.endDate>='{2}'", SqlText(staDate), SqlText(endDate1), DateTime.Now.ToString("yyyy-MM-dd"));
            DataTable dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            string insertsql = string.Empty;
            string typeids = string.Empty;
            string Remarks = string.Empty;
            string ptypeids = string.Empty;
            string billNumId = string.Empty;
            // Returns true whenever at least one ptype row matched, whatever the outcome of the
            // inserts and follow-up statements. With no matching rows it returns false and writes
            // nothing.
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    billNumId = dt.Rows[i]["BillNumberID"].ToString();
                    typeids = dt.Rows[i]["typeids"].ToString();
                    Remarks = dt.Rows[i]["Remarks"].ToString();
                    // A ptypeAll of "0" uses the fixed list "1,2,3,4". Otherwise the stored
                    // ptypeids text loses its first two characters and its 、 separators become
                    // commas, so "ab1、2" becomes "1,2". Remove throws ArgumentOutOfRangeException
                    // if the text is shorter than two characters.
                    if (dt.Rows[i]["ptypeAll"].ToString() == "0")
                    {
                        ptypeids = "1,2,3,4";
                        ptypeids = ptypeids.Replace('、', ',');
                    }
                    else
                    {
                        ptypeids = dt.Rows[i]["ptypeids"].ToString().Remove(0, 2).Replace('、', ',');
                    }
                    insertsql = string.Format(@"Insert into billPeriodPromotion(BillNumberID,staDate,endDate,UserID,cDate,typeid,Remarks,ptypeCount,ptypeids,staTime,endTime,staWeek,endWeek,[Time])
Values('{0}','{1}','{2}','{3}','{4}','{5}','{6}',{7},'{8}','{9}','{10}','{11}','{12}','{13}');",
                    SqlText(billNumId), SqlText(dt.Rows[i]["staDate"].ToString()), SqlText(dt.Rows[i]["endDate"].ToString()), SqlText(LoginId), DateTime.Now.ToShortDateString().Replace("/", "-"),
                    SqlText(typeids), SqlText(Remarks), ptypeids.Split(',').Length, SqlText(ptypeids), SqlText(dt.Rows[i]["staTime"].ToString()), SqlText(dt.Rows[i]["endTime"].ToString()),
                    SqlText(dt.Rows[i]["staWeek"].ToString()), SqlText(dt.Rows[i]["endWeek"].ToString()), System.DateTime.Now);

                    // The promotionorder insert is appended to the same batch, so c is the
                    // combined affected-row count of both inserts.
                    insertsql = string.Concat(insertsql, "Insert into promotionorder(BillNumberID,[Time]) values('", SqlText(billNumId), "','", DateTime.Now.ToString(), "');");
                    int c = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(insertsql);
                    string btypeStr = dt.Rows[i]["btypeids"].ToString();
                    string ktypeStr = dt.Rows[i]["ktypeid"].ToString();
                    string etypeStr = dt.Rows[i]["etypeid"].ToString();
                    // The bill's item=5 rows in promotionorderType decide the next step. This
                    // query runs even when the batch affected no rows.
                    string sql2 = string.Format("Select * from promotionorderType WHERE Billnumberid='{0}' and item=5", SqlText(billNumId));
                    DataTable dt2 = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql2).Tables[0];
                    // Follow-up work happens only when the batch affected rows; otherwise the bill
                    // gets neither the IfBill flag nor rule rows.
                    if (c > 0)
                    {
                        int count = dt2.Rows.Count;
                        // With no item 5 rows, the bill is marked IfBill='1' in both
                        // billPeriodPromotion and promotionorder, and no rule tables are filled
                        // for it.
                        if (count == 0)
                        {
                            sql = string.Format(@"Update billPeriodPromotion SET IfBill='1' Where BillNumberID='{0}'", SqlText(billNumId)) +
                                string.Format(@"Update promotionorder SET IfBill='1' Where BillNumberID='{0}'", SqlText(billNumId));
                            int t1 = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
                        }
                        else
                        {
                            // totalcount records how many item 5 rows were found, for example
                            // totalcount=3 for three rows. Those same rows go to InsertPtype, and
                            // the btype, stock and etype rules come from the ptype row's btypeids,
                            // ktypeid and etypeid. The helpers' return values do not affect the
                            // loop or the result.
                            sql = string.Concat("Update promotionorder SET totalcount=", count, " Where BillNumberID='", SqlText(billNumId), "'");
                            int t2 = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
                            int th1 = InsertPtype(dt2, DBName);
                            int th2 = InsertBtype(billNumId, btypeStr, DBName);
                            int th3 = InsertStock(billNumId, ktypeStr, DBName);
                            int th4 = InsertEtype(billNumId, etypeStr, DBName);
                        }
                    }
                }
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// 插入周期商品类型记录
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public int InsertPtype(DataTable dt, string DBName)
        {
            // Builds one batch of promotionordertype inserts, one per row of dt. It runs the batch
            // with a single call and returns the affected-row count that call reports.
            string insertPromoType = string.Empty;
            string BillNumberID = string.Empty;
            string typeid = string.Empty;
            string TypeName = string.Empty;
            string Util = string.Empty;
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    BillNumberID = dt.Rows[i]["Billnumberid"].ToString();
                    TypeName = dt.Rows[i]["TypeName"].ToString();
                    // Finds the product's TypeNumber and Util by matching ptype.fullname to the
                    // row's TypeName within the same BillNumberID.
                    string typeSql = "select TypeNumber,Util from ptype where fullname='" + SqlText(TypeName) + "' and BillNumberID='" + SqlText(BillNumberID) + "'";
                    DataTable ptypeDt = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(typeSql).Tables[0];
                    // If no ptype row matches, typeid and Util are stored empty for that row.
                    typeid = string.Empty;
                    Util = string.Empty;
                    if (ptypeDt.Rows.Count > 0)
                    {
                        // Only the first matching ptype row is used when several match.
                        typeid = ptypeDt.Rows[0]["TypeNumber"].ToString();
                        Util = ptypeDt.Rows[0]["Util"].ToString();
                    }
                    // The "TYPENAME" lookup resolves case-insensitively to the TypeName column
                    // unless a column with that exact casing exists, so ProductName and TypeName
                    // normally carry the same value.
                    insertPromoType += string.Format(@"Insert into promotionordertype(BillNumberID,item,typeid,Util,Quantity,ProductName,TypeName,Time) Values
                        ('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}'); ",
                    SqlText(dt.Rows[i]["BillNumberID"].ToString()), SqlText(dt.Rows[i]["item"].ToString()), SqlText(typeid), SqlText(Util),
                    SqlText(dt.Rows[i]["Quantity"].ToString()), SqlText(TypeName), SqlText(dt.Rows[i]["TYPENAME"].ToString()), System.DateTime.Now.ToString());
                }
            }
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(insertPromoType);
        }
        /// <summary>
        /// Writes one promotionorderhty row for the bill and returns the affected-row count. With
        /// no btypeid, HTItem and HTRule1 are '0' and HTRule is omitted. Otherwise HTRule holds the
        /// given ids, and HTItem and HTRule1 are '0'.
        /// </summary>
        public int InsertBtype(string billNumberID, string btypeid, string DBName)
        {
            if (string.IsNullOrEmpty(btypeid))
            {
                // The char '0' formats as the text 0 and fills both {1} placeholders.
                string insertBtype = string.Format(@"Insert into promotionorderhty(BillNumberID,HTItem,HTRule1,Time) Values
                        ('{0}','{1}','{1}','{2}');", SqlText(billNumberID), '0', System.DateTime.Now.ToString());
                return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(insertBtype);
            }
            else
            {
                string insertBtype = string.Format(@"Insert into promotionorderhty(BillNumberID,HTRule,HTRule1,HTItem,Time) Values
                        ('{0}','{1}','{2}','{2}','{3}');", SqlText(billNumberID), SqlText(btypeid), '0', System.DateTime.Now.ToString());
                return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(insertBtype);
            }
        }
        /// <summary>
        /// Follows the same pattern for promotionorderksj. An empty ktypeid sets KSItem and KSRule1
        /// to '0' with no KSRule, while a non-empty one is stored in KSRule.
        /// </summary>
        public int InsertStock(string billNumberID, string ktypeid, string DBName)
        {
            if (string.IsNullOrEmpty(ktypeid))
            {
                string insertStock = string.Format(@"Insert into promotionorderksj(BillNumberID,KSItem,KSRule1,Time) Values
                        ('{0}','{1}','{1}','{2}');", SqlText(billNumberID), '0', System.DateTime.Now.ToString());
                return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(insertStock);
            }
            else
            {
                string insertStock = string.Format(@"Insert into promotionorderksj(BillNumberID,KSRule,KSRule1,KSItem,Time) Values
                        ('{0}','{1}','{2}','{2}','{3}');", SqlText(billNumberID), SqlText(ktypeid), '0', System.DateTime.Now.ToString());
                return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(insertStock);
            }
        }
        /// <summary>
        /// Follows the same pattern for promotionorderate. A non-empty etypeid goes into
        /// CusSupRule, with CusSupItem and CusSupRule1 set to '0'.
        /// </summary>
        public int InsertEtype(string billNumberID, string etypeid, string DBName)
        {
            if (string.IsNullOrEmpty(etypeid))
            {
                string insertPate = string.Format(@"Insert into promotionorderate(BillNumberID,CusSupItem,CusSupRule1,Time) Values
                        ('{0}','{1}','{1}','{2}');", SqlText(billNumberID), '0', System.DateTime.Now.ToString());
                return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(insertPate);
            }
            else
            {
                string insertPate = string.Format(@"Insert into promotionorderate(BillNumberID,CusSupRule,CusSupRule1,CusSupItem,Time) Values
                        ('{0}','{1}','{2}','{2}','{3}');", SqlText(billNumberID), SqlText(etypeid), '0', System.DateTime.Now.ToString());
                return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(insertPate);
            }
        }

        public bool CreatePromoBtype(string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            string columsnCount = "0";
            // Only BTPromoTypes is checked, and its presence is taken to mean all six columns
            // exist.
            string sql = "select COUNT(*) from syscolumns where id = object_id('PromotionOrderBtype') and name = 'BTPromoTypes'";
            columsnCount = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(sql).ToString();
            if (columsnCount == "1")
                return true;
            else
            {
                strSql = new StringBuilder();
                // The six alter statements run as one batch, each new column with a default so
                // existing rows get a value.
                strSql.Append(@"alter table PromotionOrderBtype add BTPromoTypes varchar(50) default '0:所有' ");
                strSql.Append(@"Alter  table PromotionOrderBtype add BTMaxFull int default 0 ");
                strSql.Append(@"alter table PromotionOrderBtype add BTMinFull int default 0 ");
                strSql.Append(@"alter table PromotionOrderBtype add BTMaxDis int default 0 ");
                strSql.Append(@"alter table PromotionOrderBtype add BTMinDis int default 0 ");
                strSql.Append(@"alter table PromotionOrderBtype add BTRemarks varchar(200) default '' ");
                // The method returns true on both branches, whatever count ExecuteSql reports.
                int result = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExecuteSql(strSql.ToString());
                return true;
            }
        }
        /// <summary>
		/// 获取促销规则（分页）
		/// </summary>
		/// <param name="ptypeId">ptypeId</param>
		/// <param name="strDateLD">录单开始时间</param>
		/// <param name="endDateLD">录单结束时间</param>
		/// <param name="strDateCX">促销开始时间</param>
		/// <param name="endDateCX">促销结束时间</param>
		/// <param name="pageSize">pageSize</param>
		/// <param name="page">pageIndex</param>
		/// <param name="counts">总记录数</param>
		/// <param name="DBName">DBName</param>
		/// <returns>返回查询结果</returns>
        public override DataTable GetPromoRule(string ptypeId, string strDateLD, string endDateLD, string strDateCX,
            string endDateCX, int pageSize, int page, ref int counts, string DBName)
        {
            // Each non-empty filter appends an "and" condition. The conditions follow "where 1=1",
            // so any combination, including none, yields valid SQL.
            string where = string.Empty;
            if (!string.IsNullOrEmpty(ptypeId))
            {
                where = string.Concat(where, string.Format(@" and POrder.[typeid]='{0}'", SqlText(ptypeId)));
            }
            if (!string.IsNullOrEmpty(strDateLD))
            {
                where = string.Concat(where, string.Format(@" and POrder.[Time]>=N'{0}'", SqlText(strDateLD)));
            }
            if (!string.IsNullOrEmpty(endDateLD))
            {
                where = string.Concat(where, string.Format(@" and POrder.[Time]<=N'{0} 23:59:59'", SqlText(endDateLD)));
            }
            if (!string.IsNullOrEmpty(strDateCX))
            {
                where = string.Concat(where, string.Format(@" and POrder.[staDate]>=N'{0}'", SqlText(strDateCX)));
            }
            if (!string.IsNullOrEmpty(endDateCX))
            {
                where = string.Concat(where, string.Format(@" and POrder.[endDate]<=N'{0} 23:59:59'", SqlText(endDateCX)));
            }
            // ROW_NUMBER ranks rows newest [Time] first, and the between clause keeps one page:
            // page 3 with pageSize 20 gives rows 41 to 60. Page 0 gives -19 to 0, which matches no
            // rows.
            string strSql = string.Format(@"select * from (select ROW_NUMBER() over(order by POrder.[Time] desc) as RowNum, POrder.* from promotionorder POrder where 1=1 {0}) t where t.RowNum between ({2}-1)*{1}+1 and {2}*{1}", where, pageSize, page);
            string countSql = string.Format(@"select count(1) from promotionorder POrder where 1=1 {0}", where);
            // counts receives the total number of matching rows across all pages, using the same
            // filter as the page query.
            counts = (int)DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(countSql);
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }
    }

}
