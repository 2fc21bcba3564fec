/*
 * Looks up, for a phone client, bill rows whose body lines carry any of the given serial numbers
 * for one product type and one store type. It builds a quoted IN list from the serials and picks a
 * production-bill or corrosion-bill query by InOutType. It then runs that query against the
 * database named by DbName through SQLDBManger and returns the first result table.
 */
using System;
using System.Data;
using DBUtility.DBManager;
using System.Data.SqlClient;
using Model.JsonClass;

namespace DBUtility.PhoneInterface
{
    /// <summary>
    /// ERPA8数据库顶90手机接口
    /// </summary>
    public partial class ERPA8Lorlania : BasePhoneInterface
    {
        #region 物流追踪系统

        #region 采购单详细序列号数据
        /// <summary>
        /// 采购单详细序列号数据
        /// </summary>
        /// <param name="back"></param>
        /// <returns></returns>
        public override System.Data.DataTable BillBodyPTypeCheckSerial(Model.JsonClass.BillBodyPTypeCheckSerialObject back)
        {
            var sqlstr = string.Empty;
            var serialPara = string.Empty;
            foreach (var item in back.SerialList)
            {
                // Each serial is wrapped in single quotes with embedded quotes doubled, and a null
                // serial becomes an empty quoted string; for ["A1", "B'2"] the loop builds
                // 'A1','B''2', with a trailing comma.
                serialPara = serialPara + "'" + (item ?? string.Empty).Replace("'", "''") + "',";//生成SQL文本参数
            }
            // Trimming the last comma leaves 'A1','B''2', which is used in both IN clauses of
            // either query.
            serialPara = serialPara.TrimEnd(',');
            var cloumn = ""; //返回字段
            var join = "";//联表语句
            // The IDs are turned into text and quote-doubled the same way, since they go inside
            // quoted literals.
            var pTypeId = (Convert.ToString(back.PTypeID) ?? string.Empty).Replace("'", "''");
            var kTypeId = (Convert.ToString(back.KTypeID) ?? string.Empty).Replace("'", "''");
            // "1" selects production bills and "2" selects corrosion bills; both queries alias
            // their columns to BillID, BillBodyID, ProductionCode, Brand and Number.
            if ("1".Equals(back.InOutType))
            {
                sqlstr = string.Format("SELECT DISTINCT BillKeyID as BillID,BillBodyID,BillNumber AS ProductionCode,BrandName AS Brand,Number From GP_ProductionBill BillMain LEFT JOIN dbo.GP_GasifierBillBody_Product BillBody ON BillMain.BillKeyID=BillBody.ProductionBillID,(SELECT ProductionPiID,Number FROM dbo.GP_GasifierBillBody_Other WHERE ProductionPiID IN(SELECT BillBodyID FROM dbo.GP_GasifierBillBody_Product BillBody WHERE SerialNumber IN ({2}))) BillBody" + join + cloumn + " WHERE PTypeID='{0}' AND KTypeID ='{1}' AND SerialNumber IN({2}) AND PackageCode IS NOT NULL", pTypeId, kTypeId, serialPara);

            }
            else if ("2".Equals(back.InOutType))
            {
                sqlstr = string.Format("SELECT DISTINCT BillKeyId as BillID,BillBodyID,InvoiceCode AS ProductionCode,BackAndCorrosionName AS Brand,StockParam AS Number FROM dbo.GP_CorrosionBill BillMain Left join  dbo.GP_CorrosionBody_Product BillBody ON BillMain.BillKeyID=BillBody.InvoiceBillID,(SELECT InvoiceBody_ProductID FROM GP_CorrosionBody_Other WHERE InvoiceBody_ProductID IN(SELECT BillBodyID FROM dbo.GP_CorrosionBody_Product BillBody WHERE SerialNumber IN ({2}))) BillBody" + join + cloumn + " WHERE PTypeID ='{0}' AND KTypeID='{1}' AND SerialNumber IN({2}) AND PackageCode IS NOT NULL", pTypeId, kTypeId, serialPara);
            }
            // Only the first table of the returned DataSet is used.
            var dt = SQLDBManger.getDbHelper(back.DbName).Query(sqlstr.ToString()).Tables[0];
            return dt;
        }
        #endregion
        #endregion
    }
}
