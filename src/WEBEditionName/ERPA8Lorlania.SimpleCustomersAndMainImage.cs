/*
 * Builds SQL Server query text and runs it through a database helper chosen by DBName via
 * SQLDBManger.getDbHelper. The DBName choice applies to every method except GetVarName. The
 * schedule methods read detail rows of DM_CarScheduleC_B, joined to their DM_CarScheduleC_M header
 * and to DM_CustList, and filter them by a bill id, by a semicolon-separated customer list, or
 * both. One method deletes a header that has too few detail rows. The other methods read and write
 * named rows of SysParameterSetting: the dealer name, configuration values whose names come from
 * GetVarName, and the image paths stored under MainImg and FavoritesImg. Quoted caller values pass
 * through EscapeSqlLiteral, and no state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using DBUtility.DBManager;
using Model.DB;

namespace DBUtility.WEBEditionName
{
    /// <summary>
    /// 软件通用
    /// </summary>
    public partial class ERPA8Lorlania : BaseWEBEditionName
    {

        #region ===【提取外勤调度】
        /// <summary>
        /// The where argument is appended as raw SQL right after the fixed conditions, so a
        /// non-empty value needs its own leading connector such as AND. billid selects one schedule
        /// header.
        /// </summary>
        public override DataTable GetLodeCusListByLodeid(string where, string billid, string DBName)
        {
             StringBuilder sos = new StringBuilder();
             sos.Append("  SELECT A.Cus_Code as LodeBillid,CUST.CL_HSName as HSName,CUST.CL_PymCode +'-'+CUST.CL_CusName as Customername,Barcodes");
                sos.Append("  ,Remarks,B.ldVDate,Quantity from  DM_CarScheduleC_B A with(nolock) ");
                sos.Append("     INNER JOIN DM_CarScheduleC_M B with(nolock)	ON A.LodeId=B.LodeId	 LEFT JOIN  DM_CustList CUST with(nolock) ON A.CustCode=CUST.CL_CusCode ");
                // Detail rows with LoseStock equal to 2 are dropped. Although DM_CustList is LEFT
                // JOINed, ISNULL(CL_CusClass,0)=1 fails when no customer row matches, so unmatched
                // rows are filtered out too. Stopped customers are also excluded.
                sos.Append("     WHERE LodeCoID=CustomID AND ISNULL(A.LoseStock,0)<>2  " + where +" and B.LodeId='"+ EscapeSqlLiteral(billid) +"' AND isnull(CUST.CL_StopFlag,0)=0 AND ISNULL(CUST.CL_CusClass,0)=1 ");
                sos.Append("     order by Barcodes desc");
			// Rows come back with the highest Barcodes first, as the first table of the result.
			return SQLDBManger.getDbHelper(DBName).Query(sos.ToString()).Tables[0];
        }
        #endregion

        #region==================客户管理(提取间客户)
        /// <summary>
        /// 客户管理(提取简客户)
        /// </summary>
        /// <param name="customerid"></param>
        /// <returns></returns>
        public override DataTable GetSelectCustomersToSimple(string customerid, string billid, string DBName)
        {
            // customerid must not be null, because its Length is read before the empty check. For
            // a non-empty value this array is replaced by the Split result; for an empty one it
            // has length 0, so the loop never runs.
            string[] customeridarr = new string[customerid.Length];
            string where = string.Empty;
            // An empty list yields " 1=2 OR ". After the last three characters are trimmed this
            // becomes " 1=2 ", which matches no row instead of leaving the WHERE clause empty.
            if (!string.IsNullOrEmpty(customerid))
                customeridarr = customerid.Split(';');
            else
                where = " 1=2 OR ";
            StringBuilder strmain = new StringBuilder();
            for (int i = 0; i < customeridarr.Length; i++)
            {
                string str = customeridarr[i];
                // Each entry must contain a comma, otherwise arr[1] throws
                // IndexOutOfRangeException. Only the first two comma fields are read.
                string[] arr = str.Split(',');
                // When the second field is the literal text "null", the first field is always
                // matched as a customer code, even if it equals the marker tested below. Otherwise
                // that marker becomes IsMain=1. Example: "A01,null;주,x;B02,y" gives "
                // CustCode='A01' OR  IsMain=1 OR  CustCode='B02' OR ", and the trim then leaves
                // "CustCode='B02' " with a trailing space.
                if (arr[1] == "null")
                {
                    where = where + " CustCode='" + EscapeSqlLiteral(arr[0]) + "' " + "OR ";
                }
                else
                {
                    if (arr[0] == "주")
                    {
                        where += " IsMain=1 OR ";
                    }
                    else
                    {
                        where = where + " CustCode='" + EscapeSqlLiteral(arr[0]) + "' " + "OR ";
                    }
                }
            }
            where = where.Remove(where.Length - 3, 3);
            // strmain is still empty here, so strCustomer is the same builder and holds only this
            // query.
            StringBuilder strCustomer = strmain.Append("SELECT dbo.DM_CustList.CL_HSName as HSName,");
            // Lat and Lon first take the latest gather-plan value for the row's customer, by
            // ChangeTime. The outer ISNULL falls back to Customerdata only when no gather-plan row
            // exists; an existing row with a NULL Lat yields 0 from the inner ISNULL instead.
            strCustomer.Append("ISNULL((SELECT TOP(1) ISNULL(Lat,0) FROM DM_GatherPlanCust LEFT JOIN  DM_GatherPlan ON DM_GatherPlan.GPId=DM_GatherPlanCust.GPId WHERE CustomerId=dbo.DM_CarScheduleC_B.CustCode ORDER BY ChangeTime DESC),Customerdata.Lat) AS Lat,");
            strCustomer.Append("ISNULL((SELECT TOP(1) ISNULL(Lon,0)FROM DM_GatherPlanCust LEFT JOIN  DM_GatherPlan ON DM_GatherPlan.GPId=DM_GatherPlanCust.GPId WHERE CustomerId=dbo.DM_CarScheduleC_B.CustCode  ORDER BY ChangeTime DESC),Customerdata.Lon) AS Lon,");
            strCustomer.Append("dbo.DM_CarScheduleC_B.CustCode AS CL_CusCode,dbo.DM_CarScheduleC_B.Quantity AS Quantity,dbo.DM_CarScheduleC_B.Barcodes AS Barcodes,");
            strCustomer.Append("dbo.DM_CarScheduleC_B.Remarks AS Remarks,dbo.DM_CarScheduleC_B.CustName AS Customername,dbo.DM_CustList.CL_Address AS CL_Address,");
            strCustomer.Append("dbo.DM_CustList.CL_Contector AS CL_Contector,dbo.DM_CustList.CL_Tel AS CL_Tel,dbo.DM_CustList.D16 AS field2244 ");
            strCustomer.Append("FROM dbo.DM_CarScheduleC_B with(nolock)");
            strCustomer.Append("INNER JOIN dbo.DM_CarScheduleC_M with(nolock)	ON dbo.DM_CarScheduleC_B.LodeId=dbo.DM_CarScheduleC_M.LodeId	  LEFT JOIN  DM_CustList ON DM_CarScheduleC_B.CustCode=DM_CustList.CL_CusCode ");
            // Customerdata keeps, for each CustomerId, the gather-plan rows whose plan ChangeTime
            // equals that customer's maximum ChangeTime, found by the grouped subquery. If several
            // rows share that time, each one joins and repeats the schedule row.
            strCustomer.Append("LEFT JOIN ( SELECT DM_CustUpdate.CustomerId,DM_CustUpdate.AddUser,DM_CustUpdate.ChangeTime,Lat,DM_GatherPlanCust.OperationType,Lon from DM_GatherPlanCust with(nolock) join DM_GatherPlan with(nolock) on DM_GatherPlanCust.GPId=DM_GatherPlan.GPId ");
            strCustomer.Append(" inner join(select max(ChangeTime) ctime,CustomerId from DM_GatherPlanCust with(nolock) join DM_GatherPlan with(nolock) on DM_GatherPlanCust.GPId=DM_GatherPlan.GPId group by CustomerId) DM_CustUpdate on DM_GatherPlanCust.CustomerId=DM_CustUpdate.CustomerId AND DM_GatherPlan.ChangeTime=DM_CustUpdate.ctime) Customerdata ON CL_CusCode=Customerdata.CustomerId where ");
            // The parentheses keep the OR chain from binding with the AND conditions that follow,
            // so the LodeId, stop flag and class filters apply to every alternative.
            strCustomer.Append("(" + where + ") ");
            // billid restricts the rows to one schedule header. The ordering is ascending
            // Barcodes, the reverse of GetLodeCusListByLodeid.
            strCustomer.Append("and dbo.DM_CarScheduleC_M.LodeId='" + EscapeSqlLiteral(billid) + "' AND isnull(DM_CustList.CL_StopFlag,0)=0 AND ISNULL(DM_CustList.CL_CusClass,0)=1  order by dbo.DM_CarScheduleC_B.Barcodes");
          return  SQLDBManger.getDbHelper(DBName).Query(strCustomer.ToString()).Tables[0];
        }
       
        #endregion

        #region ====清除空未使用的空简易计划
        /// <summary>
        /// 清除空未使用的空简易计划
        /// </summary>
        /// <param name="count"></param>
        /// <param name="issave"></param>
        /// <returns></returns>
        public override int DelNoSaveSimpleCallPlanning(string count, string issave, string DBName)
        {
			// count carries the LodeId of the header to remove. Only the DM_CarScheduleC_M row is
			// deleted, and only when its detail count passes the threshold; detail rows are not
			// deleted here.
			StringBuilder strDelNoSaveSimpleCallPlanning = new StringBuilder();
		        // Only the exact string "true" selects the stricter test of zero detail rows. Any
		        // other value, including "True" or null, allows deletion when at most one detail
		        // row remains. Example: with one detail row, "true" keeps the header and "false"
		        // deletes it.
		        if(issave=="true")
		        {
                    strDelNoSaveSimpleCallPlanning.Append(string.Format("delete from DM_CarScheduleC_M where LodeId='{0}' and (select count(*) from DM_CarScheduleC_B where LodeId='{0}')<1", EscapeSqlLiteral(count)));
		        }
		        else
		        {
                    strDelNoSaveSimpleCallPlanning.Append(string.Format("delete from DM_CarScheduleC_M where LodeId='{0}' and (select count(*) from DM_CarScheduleC_B where LodeId='{0}')<=1", EscapeSqlLiteral(count)));
		        }
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strDelNoSaveSimpleCallPlanning.ToString());
        }
        #endregion
        
        #region ====提取经销商资料

        /// <summary>
        /// 提取经销商资料
        /// </summary>
        /// <param name="customerid"></param>
        /// <returns></returns>
        public override DataTable GetSimpleCustomeres(string customerid, string DBName)
        {
            // Parsing follows the same rules as GetSelectCustomersToSimple: customerid must not be
            // null, every entry needs a comma, and an empty list becomes the never-true 1=2.
            string[] customeridarr = new string[customerid.Length];
            string where = string.Empty;
            if (!string.IsNullOrEmpty(customerid))
                customeridarr = customerid.Split(';');
            else
                where = " 1=2 OR ";
            StringBuilder strSimpleCustomeres = new StringBuilder();
            for (int i = 0; i < customeridarr.Length; i++)
            {
                string str = customeridarr[i];
                string[] arr = str.Split(',');
                if (arr[1] == "null")
                {
                    where = where+" CustCode='" + EscapeSqlLiteral(arr[0]) + "' " + "OR ";
                }
                else
                {
                    if (arr[0] == "주")
                    {
						where += " IsMain=1 OR ";
                    }
                    else
                    {
						where = where+" CustCode='" + EscapeSqlLiteral(arr[0]) + "' " + "OR ";
                    }
                }

            }
            where = where.Remove(where.Length - 3, 3);
            // No bill id filter applies, so matching detail rows from every schedule are returned.
            // The INNER JOIN drops rows with no DM_CustList match, and DM_CustList.* adds all of
            // its columns. The trimmed clause keeps a trailing space, which separates it from
            // "order by" in the format string.
            strSimpleCustomeres.Append(string.Format("SELECT dbo.DM_CarScheduleC_B.Quantity AS Quantity,dbo.DM_CarScheduleC_B.Barcodes AS Barcodes,dbo.DM_CarScheduleC_B.Remarks AS Remarks,dbo.DM_CarScheduleC_B.CustName AS Customername,dbo.DM_CarScheduleC_B.CustCode,DM_CustList.*,dbo.DM_CustList.D18 AS field54,dbo.DM_CustList.D16 AS field162 FROM dbo.DM_CarScheduleC_B with(nolock) INNER JOIN  DM_CustList ON DM_CarScheduleC_B.CustCode=DM_CustList.CL_CusCode where {0}order by dbo.DM_CarScheduleC_B.Barcodes",where));
			return SQLDBManger.getDbHelper(DBName).Query(strSimpleCustomeres.ToString()).Tables[0];
        }
        #endregion
        
        #region ===【行专属】获取软件分销商名称

        //分销商名称
        /// <summary>
        /// 获取分销商名称
        /// </summary>
        /// <returns></returns>
        public override DataTable GetDealersSysdata(string DBName)
        {
			// Reads the row named DealersName; the table is empty when that parameter is absent.
			StringBuilder Q3 = new StringBuilder("SELECT SysParaValue FROM SysParameterSetting where SysParaName='DealersName'");
		    return SQLDBManger.getDbHelper(DBName).Query(Q3.ToString()).Tables[0];
        }
        #endregion
        
        #region ============================配置自动刷新
        //客户---配置自动刷新的分销商
        /// <summary>
        /// 保存分销商个性化配置---客户服务器调用
        /// </summary>
        /// <param name="DefaultStock"></param>
        /// <param name="UsePriceTrack"></param>
        /// <param name="IfNewDataUpdate"></param>
        /// <param name="DefaultPriceWay"></param>
        /// <param name="Defaultpriceset"></param>
        /// <param name="UserPower"></param>
        /// <param name="StockStandards"></param>
        /// <returns></returns>
        public override bool SaveUserConfiguration(string DefaultStock, string UsePriceTrack, string IfNewDataUpdate, string DefaultPriceWay, string Defaultpriceset,
            string UserPower, string StockStandards, string IsDefaultPrice, string DBName)
        {
            // The model lets GetVarName read each property's name from a lambda. Those names are
            // used as SysParaName keys, so they must match the rows in SysParameterSetting.
            SysFirmSetting sysFirmSettingModel = new SysFirmSetting();
            //总部库存
            sysFirmSettingModel.DefaultStock = DefaultStock;
            //价格变动是否拆单
            sysFirmSettingModel.UsePriceTrack = UsePriceTrack;
            //是否更新最新数据
            sysFirmSettingModel.IfNewDataUpdate = IfNewDataUpdate;
            //默认价格模式
            sysFirmSettingModel.DefaultPriceWay = DefaultPriceWay;
            //是否为新版本
            sysFirmSettingModel.Defaultpriceset = Defaultpriceset;
            //是否开启组权限
            sysFirmSettingModel.UserPower = UserPower;
            sysFirmSettingModel.StockStandards = StockStandards;
            sysFirmSettingModel.IsDefaultPrice = IsDefaultPrice;

            StringBuilder strSaveUserConfiguration = new StringBuilder();
            // Each non-empty value adds one UPDATE, ending in a space, to a single batch; null or
            // empty arguments leave that stored setting unchanged. Example: with only
            // DefaultStock="1", the batch is update SysParameterSetting set SysParaValue='1' where
            // SysParaName='DefaultStock'.
            if (!string.IsNullOrEmpty(sysFirmSettingModel.DefaultStock))
                strSaveUserConfiguration.Append(string.Format("update SysParameterSetting set SysParaValue='{0}' where SysParaName='{1}' ", EscapeSqlLiteral(sysFirmSettingModel.DefaultStock), GetVarName(exp => sysFirmSettingModel.DefaultStock)));
            if (!string.IsNullOrEmpty(sysFirmSettingModel.UsePriceTrack))
                strSaveUserConfiguration.Append(string.Format("update SysParameterSetting set SysParaValue='{0}' where SysParaName='{1}' ", EscapeSqlLiteral(sysFirmSettingModel.UsePriceTrack), GetVarName(exp => sysFirmSettingModel.UsePriceTrack)));
            if (!string.IsNullOrEmpty(sysFirmSettingModel.IfNewDataUpdate))
                strSaveUserConfiguration.Append(string.Format("update SysParameterSetting set SysParaValue='{0}' where SysParaName='{1}' ", EscapeSqlLiteral(sysFirmSettingModel.IfNewDataUpdate), GetVarName(exp => sysFirmSettingModel.IfNewDataUpdate)));
            if (!string.IsNullOrEmpty(sysFirmSettingModel.DefaultPriceWay))
                strSaveUserConfiguration.Append(string.Format("update SysParameterSetting set SysParaValue='{0}' where SysParaName='{1}' ", EscapeSqlLiteral(sysFirmSettingModel.DefaultPriceWay), GetVarName(exp => sysFirmSettingModel.DefaultPriceWay)));
            if (!string.IsNullOrEmpty(sysFirmSettingModel.Defaultpriceset))
                strSaveUserConfiguration.Append(string.Format("update SysParameterSetting set SysParaValue='{0}' where SysParaName='{1}' ", EscapeSqlLiteral(sysFirmSettingModel.Defaultpriceset), GetVarName(exp => sysFirmSettingModel.Defaultpriceset)));
            if (!string.IsNullOrEmpty(sysFirmSettingModel.UserPower))
                strSaveUserConfiguration.Append(string.Format("update SysParameterSetting set SysParaValue='{0}' where SysParaName='{1}' ", EscapeSqlLiteral(sysFirmSettingModel.UserPower), GetVarName(exp => sysFirmSettingModel.UserPower)));
            if (!string.IsNullOrEmpty(sysFirmSettingModel.StockStandards))
                strSaveUserConfiguration.Append(string.Format("update SysParameterSetting set SysParaValue='{0}' where SysParaName='{1}' ", EscapeSqlLiteral(sysFirmSettingModel.StockStandards), GetVarName(exp => sysFirmSettingModel.StockStandards)));
            if (!string.IsNullOrEmpty(sysFirmSettingModel.IsDefaultPrice))
                strSaveUserConfiguration.Append(string.Format("update SysParameterSetting set SysParaValue='{0}' where SysParaName='{1}' ", EscapeSqlLiteral(sysFirmSettingModel.IsDefaultPrice), GetVarName(exp => sysFirmSettingModel.IsDefaultPrice)));
            // Returns true only when ExcueNoQuery returns a count above zero for the whole batch.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSaveUserConfiguration.ToString()) > 0;
           
        }

        /// <summary>
        /// 获取变量名字
        /// </summary>
        /// <param name="exp"></param>
        /// <returns></returns>
        public override string GetVarName(System.Linq.Expressions.Expression<Func<string, string>> exp)
        {
            // The lambda body must be a member access such as model.Property, or this cast throws
            // InvalidCastException. The lambda's string parameter is never used; only the name of
            // the accessed member is read.
            var body=(System.Linq.Expressions.MemberExpression)exp.Body;
           // For exp => sysFirmSettingModel.UsePriceTrack this returns "UsePriceTrack". Renaming a
           // SysFirmSetting property therefore changes the key written to the database.
           return body.Member.Name;
        }
        #endregion

        #region ============================图片处理部分（包括主页大图片滚动，logo 图片，浏览器logo）
        //客户---==图片处理部分（包括主页大图片滚动，logo 图片，浏览器logo）
        /// <summary>
        /// 保存主界面logo图片上传
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public override bool UpdateMainImage(string DBName, string path)
        {
             // Replaces the whole MainImg value with path. LoadMainImage and DelUplodaLogoImg
             // write the same row.
             string StrMainImage = string.Format("update SysParameterSetting set SysParaValue='{0}'  where SysParaName = 'MainImg' ", EscapeSqlLiteral(path));
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(StrMainImage) > 0;
        }
        /// <summary>
        /// 客户---提取主界面logo图片
        /// </summary>
        /// <returns></returns>
        public override DataTable seleceMainImage(string DBName)
        {
            // Reads MainImg back, which may hold one path or several joined by "|" as
            // LoadMainImage writes them.
            string StrMainImage = "select SysParaValue from SysParameterSetting where SysParaName = 'MainImg'";
            return SQLDBManger.getDbHelper(DBName).Query(StrMainImage).Tables[0];

        }
        /// <summary>
        /// 保存浏览器图标
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public override bool UpdateMainLog(string DBName, string path)
        {
            // Stores path under FavoritesImg, a row that DelUplodaLogoImg also clears.
            string StrMainLog = string.Format("update SysParameterSetting set SysParaValue='{0}'  where SysParaName = 'FavoritesImg' ", EscapeSqlLiteral(path));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(StrMainLog) > 0;
        }

        /// <summary>
        /// 加载主页图片(同步轮播图)
        /// </summary>
        /// <returns></returns>
        public override bool LoadMainImage(string DBName, int intfile)
        {
            //客户自主添加图片，同步轮播图
            if (intfile == 1)
            {
                // DBName serves both as the connection key and as the prefix of each path,
                // followed by the image number. For DBName "shop" and intfile 1 the stored value
                // is "shop1/HomeImg/Login/bg1.png".
                string StrLoadMainImage = "update SysParameterSetting set SysParaValue='" + EscapeSqlLiteral(DBName) + "1/HomeImg/Login/bg1.png" + "'  where SysParaName = 'MainImg'";
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(StrLoadMainImage) > 0;
            }
            else if (intfile == 2)
            {
                // Two images are joined with "|", giving
                // "shop1/HomeImg/Login/bg1.png|shop2/HomeImg/Login/bg1.png" for DBName "shop".
                string StrLoadMainImage = "update SysParameterSetting set SysParaValue='" + EscapeSqlLiteral(DBName) + "1/HomeImg/Login/bg1.png" + "|" + EscapeSqlLiteral(DBName) + "2/HomeImg/Login/bg1.png" + "'  where SysParaName = 'MainImg'";
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(StrLoadMainImage) > 0;
            }
            else if (intfile == 3)
            {
                // Three images follow the same pattern, with the third path using the prefix plus
                // 3.
                string StrLoadMainImage = "update SysParameterSetting set SysParaValue='" + EscapeSqlLiteral(DBName) + "1/HomeImg/Login/bg1.png" + "|" + EscapeSqlLiteral(DBName) + "2/HomeImg/Login/bg1.png" + "|" + EscapeSqlLiteral(DBName) + "3/HomeImg/Login/bg1.png" + "'  where SysParaName = 'MainImg'";
                return  SQLDBManger.getDbHelper(DBName).ExcueNoQuery(StrLoadMainImage) > 0;
            }        
            else if (intfile == 0)
            {
                // Zero resets MainImg to the single unprefixed path "1/HomeImg/Login/bg1.png".
                string StrLoadMainImage = "update SysParameterSetting set SysParaValue='1/HomeImg/Login/bg1.png'  where SysParaName = 'MainImg'";
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(StrLoadMainImage) > 0;
            }
            else
            {
                // Any intfile outside 0 to 3 returns false without running a query.
                return false;
            }
        }
          


            /// <summary>
            /// 清空收藏夹
            /// </summary>
            /// <returns></returns>
            public override bool DelUplodaLogoImg(string DBName)
            {
            // One UPDATE sets both MainImg and FavoritesImg to an empty string, and any count
            // above zero from ExcueNoQuery gives true.
            string StrLoadMainImage = "update SysParameterSetting set SysParaValue=''  where SysParaName in ('MainImg','FavoritesImg')";
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(StrLoadMainImage) > 0;
            }
            #endregion
        
            
    }
}
