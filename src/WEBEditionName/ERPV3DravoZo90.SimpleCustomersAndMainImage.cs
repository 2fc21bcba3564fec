/*
 * Builds SQL Server text for a top-90 ERP edition and runs it through the helper that SQLDBManger
 * returns for the named database. It covers call-planning customers on a map, dealer and
 * user-configuration data, and the logo/main-image settings in Sys_Logo_Url. Two methods share one
 * parsing step that turns a "id,flag;id,flag" list into an OR chain on CustomerID. Most values are
 * quoted inline, with embedded quotes doubled, either directly or through ToSqlLiteral.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Data;
using DBUtility.DBManager;

namespace DBUtility.WEBEditionName
{
    /// <summary>
    /// 三期top90
    /// </summary>
    public partial class ERPV3DravoZo90:BaseWEBEditionName
    {
        /// <summary>
        /// 获取地图上的客户数据
        /// </summary>
        /// <param name="where"></param>
        /// <param name="billid"></param>
        /// <returns></returns>
        public override DataTable GetLodeCusListByLodeid(string where,string billid,string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // The caller's where text is spliced verbatim after the join condition and before
            // WHERE, so it must be empty or SQL that fits there. Only customers whose longitude
            // and latitude are both set are returned, so every row can be placed on a map.
            sb.Append("SELECT T.Gx_Lng,T.Gx_Lat,CusName FROM JIN_CRM_Customer T INNER JOIN CRM_CallPlanning T1 ON T.ID=T1.Customerid " + where + " WHERE T1.Lodeid=" + ToSqlLiteral(billid) + " AND t.Gx_lng IS NOT NULL AND t.Gx_lat IS NOT NULL");
            return SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }
        /// <summary>
        /// 拜访计划新增，获取到选择的客户信息
        /// </summary>
        /// <param name="customerid"></param>
        /// <returns></returns>
        public override DataTable GetSelectCustomersToSimple(string customerid,string billid, string DBName)
        {
            // customerid must not be null, because .Length is read first. When it is empty, the
            // array has length 0 and the loop never runs, so only the default clause is used.
            string[] customerIds = new string[customerid.Length];
            string where = string.Empty;        //确定查询的条件是主CustomerID或者是使用者
            if (!string.IsNullOrEmpty(customerid))
            {
                customerIds = customerid.Split(';');
            }
            else
            {
                where = string.Format(" CustomerID='{0}' or", customerid);        //默认为客户编号
            }
            StringBuilder sb=new StringBuilder();
            for (int i = 0; i < customerIds.Length; i++)
            {
                string customerId = customerIds[i];
                // Each entry must hold a comma, or strs[1] throws. For a flag of "1" the id is
                // matched directly; for any other flag, the id "无" becomes an IS NULL test.
                string[] strs = customerId.Split(',');
                if (strs[1] == "1")
                {
                    where = string.Concat(where, " CustomerID='", strs[0].Replace("'", "''"), "' or");
                }
                else
                {
                    if (strs[0] == "无")
                    {
                        where = string.Concat(where, " CustomerID is null or");    //如果当前客户为总部，则进行调整
                    }
                    else
                    {
                        where = string.Concat(where, " CustomerID='", strs[0].Replace("'", "''"), "' or");
                    }
                }
            }
            where = where.Remove(where.Length - 2, 2);
            // For example, "A,1;B,0" builds " CustomerID='A' or CustomerID='B' or". The final
            // Remove drops the trailing "or" and keeps the space, so the clause wraps cleanly in
            // parentheses before the LodeID filter is ANDed on.
            sb.Append("SELECT u.EID,s.sysdata_name EIDName,u.Gx_lng,u.Gx_lat,u.CusAddress,dd.DealersName Dealersid,dd.ID Customerid,dd.CusName CustomerName,CONVERT (NVARCHAR(MAX),visitcontent) visitcontent FROM(SELECT a.*,b.CusName,b.Gx_lat,b.Gx_lng FROM (SELECT t.Customerid Customerid,CONVERT(NVARCHAR(MAX),t.Dealersid)  Dealersid,t.visitcontent,CONVERT(NVARCHAR(MAX),t.EID) EID FROM CRM_CallPlanning t WHERE (" + where + ") AND LodeID=" + ToSqlLiteral(billid));
            sb.Append(" ) a LEFT JOIN (SELECT * FROM (SELECT z.ID cusid,z.CusName from JIN_CRM_Customer z ) p LEFT JOIN (SELECT t.ID Dealersid,t.ID Customerid FROM qn_Dealers t) dd ON p.cusid=dd.Customerid ) b");
            // The f subquery re-reads CRM_CallPlanning with Account as EID, and s looks that value
            // up in QN_SysData. This lookup is what fills EIDName.
            sb.Append(" ON a.Customerid=b.Cusid) u LEFT JOIN (SELECT * FROM (SELECT Customerid Customerid1,Account EID,visitcontent FROM CRM_CallPlanning ) a LEFT JOIN (SELECT t.ID Dealersid,t.ID Customerid FROM qn_Dealers t) d ON a.EID=d.Customerid) f ON u.Customerid=f.Customerid1");
            // sysdata_code is converted to INT so it can match f.EID, and only rows of Typeid
            // 18965 are looked up. Dealer IDs on both sides are cast to NVARCHAR(MAX) before dd
            // supplies DealersName.
            sb.Append(" LEFT JOIN (SELECT CONVERT(INT,sysdata_code) types,sysdata_code,sysdata_name FROM QN_SysData WHERE Typeid=18965) s ON  f.EID=s.types LEFT JOIN (SELECT t.ID Dealersid,t.ID Customerid,CusName,t.ID cusid FROM qn_Dealers t ) dd ON CONVERT(NVARCHAR(MAX),u.Dealersid)=CONVERT(NVARCHAR(MAX),dd.Dealersid)");
            return SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }
        /// <summary>
        /// 删除未拜访的地图客户
        /// </summary>
        /// <param name="count"></param>
        /// <param name="issave"></param>
        /// <returns></returns>
        public override int DelNoSaveSimpleCallPlanning(string count,string issave, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            if (issave == "1")
            {
                // count is quoted and then converted to BIGINT inside SQL Server, so a non-numeric
                // value fails there rather than in C#. The subquery selects the newest N unvisited
                // rows by VisitDateTime.
                sb.Append(string.Concat("DELETE FROM CRM_CallPlanning WHERE ID in (SELECT top(CONVERT(BIGINT,", ToSqlLiteral(count), ")) ID FROM CRM_CallPlanning WHERE isVisit=0 ORDER BY VisitDateTime DESC)"));
            }
            else
            {
                // Any issave other than "1" targets the newest N visited rows whose CheckStatus is
                // not 1.
                sb.Append(string.Concat("DELETE FROM CRM_CallPlanning WHERE ID in (SELECT top(CONVERT(BIGINT,", ToSqlLiteral(count), ")) ID FROM CRM_CallPlanning WHERE isVisit = 1 AND CheckStatus<>1  ORDER BY VisitDateTime DESC)"));
            }
            // The result is the affected-row count that the helper reports.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
        }
        /// <summary>
        /// 查询要进行简化点的数据
        /// </summary>
        /// <param name="customerid"></param>
        /// <returns></returns>
        public override DataTable GetSimpleCustomeres(string customerid, string DBName)
        {
            // Same parsing as GetSelectCustomersToSimple: null throws, and empty input skips the
            // loop.
            string[] customerIds = new string[customerid.Length];
            string where = string.Empty;        //确定查询的条件是主CustomerID或者是使用者
            if (!string.IsNullOrEmpty(customerid))
            {
                customerIds = customerid.Split(';');
            }
            else
            {
                where = string.Format(" CustomerID='{0}' or", customerid);        //默认为客户编号
            }
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < customerIds.Length; i++)
            {
                string customerId = customerIds[i];
                string[] strs = customerId.Split(',');
                if (strs[1] == "1")
                {
                    where = string.Concat(where, " CustomerID='", strs[0].Replace("'", "''"), "' or");
                }
                else
                {
                    if (strs[0] == "无")
                    {
                        where = string.Concat(where, " CustomerID is null or");    //如果当前客户为总部，则进行调整
                    }
                    else
                    {
                        where = string.Concat(where, " CustomerID='", strs[0].Replace("'", "''"), "' or");
                    }
                }
            }
            where = where.Remove(where.Length - 2, 2);
            // VisitAddr is a constant empty column, so the returned table carries that column
            // without reading it from the database.
            sb.Append("SELECT CustomerID,VisitDateTime,'' as VisitAddr from CRM_CallPlanning WHERE (" + where + ")");
            return SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }
        /// <summary>
        /// 获取经销商信息
        /// </summary>
        /// <returns></returns>
        public override DataTable GetDealersSysdata(string DBName)
        {
            StringBuilder sb = new StringBuilder("SELECT ID,DealersName FROM qn_Dealers");
            return SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }
        /// <summary>
        /// 保存用户的配置信息
        /// </summary>
        public override bool SaveUserConfiguration(string DefaultStock, string UsePriceTrack, string IfNewDataUpdate, string DefaultPriceWay, string Defaultpriceset, string UserPower, string StockStandards, string IsDefaultPrice, string DBName)
        {
            // Wrapping the parameters in an anonymous object makes each one a property. That lets
            // GetVarName turn hander.X into the column name "X", so each parameter name must equal
            // its EIS_UserConfig column.
            var hander = new { DefaultStock = DefaultStock, UsePriceTrack = UsePriceTrack, IfNewDataUpdate = IfNewDataUpdate, DefaultPriceWay = DefaultPriceWay, Defaultpriceset = Defaultpriceset, UserPower = UserPower, StockStandards = StockStandards, IsDefaultPrice = IsDefaultPrice };
            string sql = "";
           
            // Each non-empty setting appends its own UPDATE with no WHERE, so every row of
            // EIS_UserConfig gets the value. Empty or null settings are left unchanged.
            if (!string.IsNullOrEmpty(hander.DefaultStock)) { sql += string.Format("UPDATE EIS_UserConfig set {0}='{1}'", GetVarName(m => hander.DefaultStock), hander.DefaultStock.Replace("'", "''")); }
            if (!string.IsNullOrEmpty(hander.UsePriceTrack)) { sql += string.Format("UPDATE EIS_UserConfig set {0}='{1}'", GetVarName(m => hander.UsePriceTrack), hander.UsePriceTrack.Replace("'", "''")); }
            if (!string.IsNullOrEmpty(hander.IfNewDataUpdate)) { sql += string.Format("UPDATE EIS_UserConfig set {0}='{1}'", GetVarName(m => hander.IfNewDataUpdate), hander.IfNewDataUpdate.Replace("'", "''")); }
            if (!string.IsNullOrEmpty(hander.DefaultPriceWay)) { sql += string.Format("UPDATE EIS_UserConfig set {0}='{1}'", GetVarName(m => hander.DefaultPriceWay), hander.DefaultPriceWay.Replace("'", "''")); }
            if (!string.IsNullOrEmpty(hander.Defaultpriceset)) { sql += string.Format("UPDATE EIS_UserConfig set {0}='{1}'", GetVarName(m => hander.Defaultpriceset), hander.Defaultpriceset.Replace("'", "''")); }
            if (!string.IsNullOrEmpty(hander.UserPower)) { sql += string.Format("UPDATE EIS_UserConfig set {0}='{1}'", GetVarName(m => hander.UserPower), hander.UserPower.Replace("'", "''")); }
            if (!string.IsNullOrEmpty(hander.StockStandards)) { sql += string.Format("UPDATE EIS_UserConfig set {0}='{1}'", GetVarName(m => hander.StockStandards), hander.StockStandards.Replace("'", "''")); }
            if (!string.IsNullOrEmpty(hander.IsDefaultPrice)) { sql += string.Format("UPDATE EIS_UserConfig set {0}='{1}'", GetVarName(m => hander.IsDefaultPrice), hander.IsDefaultPrice.Replace("'", "''")); }
            // This returns true when the batch reports at least one affected row.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0 ? true : false;
        }
        public override string GetVarName(Expression<Func<string, string>> exp)
        {
            // The cast works only when the lambda body is a plain member access such as
            // hander.DefaultStock; any other body throws InvalidCastException. The lambda
            // parameter is ignored.
            MemberExpression me = (MemberExpression)exp.Body;
            return me.Member.Name;
        }
        private static string ToSqlLiteral(string value)
        {
            // null is treated as empty, and single quotes are doubled; for example, O'Brien
            // becomes 'O''Brien'.
            return "'" + (value ?? string.Empty).Replace("'", "''") + "'";
        }
        public override bool UpdateMainImage(string DBName, string path)
        {
            // With no WHERE clause, every row of Sys_Logo_Url receives the new imageUrl1.
            string sql = "UPDATE Sys_Logo_Url set imageUrl1='" + (path ?? string.Empty).Replace("'", "''") + "'";
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;

        }

        public override bool UpdateMainLog(string DBName, string path)
        {
            // As in UpdateMainImage, LogoImg is set on every row, and a null path is stored as an
            // empty string.
            string sql = "UPDATE Sys_Logo_Url set LogoImg='" + (path ?? string.Empty).Replace("'", "''") + "'";
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }

        public override DataTable seleceMainImage(string DBName)
        {
            // All columns of every row are returned, so callers read the logo, image and slot
            // fields that the other methods write.
            string sql = "select * from Sys_Logo_Url";
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        public override bool LoadMainImage(string DBName, int intfile)
        {
            // DBName + 1 is string concatenation, so "erp" becomes "erp1". Each intfile value N
            // fills slots 1 through N with DBName plus the slot number and with the slot number
            // itself.
            if (intfile == 1)
            {
                string sql = "update Sys_Logo_Url set TypeSta='" + DBName + 1 + "'," + " intfile=1";
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;

            }
            else if (intfile == 2)
            {

                string sql = "update Sys_Logo_Url set TypeSta='" + DBName + 1 + "'," + " intfile=1," + "TypeSta1='" + DBName + 2 + "'," + "intfile1=2";
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;

            }
            else if (intfile == 3)
            {

                // For example, intfile 3 with DBName "erp" sets TypeSta, TypeSta1 and TypeSta2 to
                // "erp1", "erp2" and "erp3", and intfile, intfile1 and intfile2 to 1, 2 and 3.
                string sql = "update Sys_Logo_Url set TypeSta='" + DBName + 1 + "'," + " intfile=1," + "TypeSta1='" + DBName + 2 + "'," + "intfile1=2," + "TypeSta2='" + DBName + 3 + "'," + "intfile2=3";
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;

            }
            else if (intfile == 0)
            {
                // Zero resets all six slot columns to 0.
                string sql = "update Sys_Logo_Url set TypeSta=0,intfile=0,TypeSta1=0,intfile1=0,TypeSta2=0,intfile2=0";
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;

            }
            // Any intfile outside 0–3 runs no SQL and reports false.
            return false;
        }

        public override bool DelUplodaLogoImg(string DBName)
        {
            // LogoImg is set to a fixed value, and the stored image data, file name and path are
            // cleared on every row.
            string sql = "UPDATE Sys_Logo_Url SET LogoImg='111',IMGDATA=null,FILENAME=null,FILEPATH=null";
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }
    }
}
