/*
 * Runs SQL through the helper that SQLDBManger.getDbHelper returns for the database name the
 * caller gives. GetPhotoDetailDataUrl picks one of four picture tables by comparing the page type
 * with the base class page-type fields, picks a date column by the date type, and reads the rows
 * for one KeyID. IsCheckReport looks for a matching bill row. The other overrides here return
 * fixed values and touch no database.
 */
using DBUtility.DBManager;
using System;
using System.Data;

namespace DBUtility.WEBEditionName
{
   public partial class WebEditionDataAccess: BaseWEBEditionName
    {

        /// <summary>
        /// 获取订单图片详情
        /// </summary>
        public override System.Data.DataTable GetPhotoDetailDataUrl(string id, string dateType, string pagetype, string DbName)
        {
            string sqlStr = string.Empty;
            // Null becomes an empty string so that Replace cannot throw. Each single quote is
            // doubled so the value stays inside the quoted SQL literal, e.g. a'b becomes a''b.
            string keyId = (id ?? string.Empty).Replace("'", "''");
            // The branches are tried in order. If none of the four page types match, sqlStr is
            // still the empty string when it reaches Query.
            if (pagetype == this.pagetype)
            {
                string times = "";
                // Only the exact text "订货未交" selects the currenttime column. Any other value,
                // including null, selects bkdate. The chosen name is appended to the select list
                // as it stands.
                if (dateType == "订货未交")
                {
                    times = "currenttime";
                }
                else
                {
                    times = "bkdate";
                }
                // Under SQL Server CHARINDEX, dir is the 1-based position of 'temp' in
                // FzFileRPath, or 0 when it is absent. This branch keeps the original product
                // column names.
                sqlStr = "select [FzFileName],picPath,tips,dir=(CHARINDEX('temp',[FzFileRPath])),[ProductName],ProductColor,ProductStyle," + times + " from picturesrc where KeyID = '" + keyId + "'";
            }
            //采购
            else if (pagetype == this.Purchasepagetype)
            {
                string times = "";
                if (dateType == "订货未交")
                {
                    times = "currenttime";
                }
                else
                {
                    times = "bkdate";
                }
                // This branch and the production and quality-check branches rename the product
                // name, color and style columns to jobdesc, mmodel1str and mmodel2str. Their
                // callers then read the same column names from buypicture, produpicture and
                // QualityTestingpicture.
                sqlStr = "select [FzFileName],picPath,tips,dir=(CHARINDEX('temp',[FzFileRPath])),ProductName as jobdesc,ProductColor as mmodel1str,ProductStyle as mmodel2str," + times + " from buypicture where KeyID = '" + keyId + "'";

            }
            //生产
            else if (pagetype == this.Productpagetype)
            {
                string times = "";
                if (dateType == "订货未交")
                {
                    times = "currenttime";
                }
                else
                {
                    times = "bkdate";
                }
                sqlStr = "select [FzFileName],picPath,tips,dir=(CHARINDEX('temp',[FzFileRPath])),ProductName as jobdesc,ProductColor as mmodel1str,ProductStyle as mmodel2str," + times + " from produpicture where KeyID = '" + keyId + "'";

            }
            else if (pagetype == this.CheckTaskpagetype)
            {
                string times = "";
                if (dateType == "订货未交")
                {
                    times = "currenttime";
                }
                else
                {
                    times = "bkdate";
                }
                sqlStr = "select [FzFileName],picPath,tips,dir=(CHARINDEX('temp',[FzFileRPath])),ProductName as jobdesc,ProductColor as mmodel1str,ProductStyle as mmodel2str," + times + " from QualityTestingpicture where KeyID = '" + keyId + "'";

            }
            // Only the first table of the returned DataSet is used.
            return SQLDBManger.getDbHelper(DbName).Query(sqlStr).Tables[0];
        }


        public override DataTable RefreshImage(string DbName)
        {
            DataTable dt = new DataTable();
            return dt;

        }

        public override int DeleteImage(string typeid, string num, string DbName)
        {
            return 0;
        }

        public override bool isHighModle(string DbName)
        {
            return true;
        }

        public override DataTable GetSaleReportPriceList(string stardate, string enddate, string userid, string btypeId, int pagesize, int page, ref int count, string DbName)
        {
            DataTable dt = new DataTable();
            return dt;
        }


        public override DataTable GetSaleReportPriceDetail(string billid, string DbName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public override bool IsCheckReport(string billid, string DbName)
        {
            // Only bills of type 1401, 1402, 1403 or 1404 that have ischeckbill=1 match. The
            // billid is quote-escaped the same way as the key in GetPhotoDetailDataUrl.
            string sqlStr = string.Format(@"select 1 from bill where billtype in (1401,1403,1402,1404) and billid='{0}' and ischeckbill=1", (billid ?? string.Empty).Replace("'", "''"));
            // One or more returned rows gives true. No rows gives false.
            return SQLDBManger.getDbHelper(DbName).Query(sqlStr).Tables[0].Rows.Count > 0 ? true : false;
        }
    }
}
