/*
 * Builds SQL text for a database chosen by name on each call, using
 * SQLDBManger.getDbHelper(DBName), and runs it. It serves loading-bill customers, customer
 * lookups, user settings, login and logo images, and a tree of product types. Each method escapes
 * the values it inserts by doubling single quotes. It then either returns the first table of the
 * query result or runs a non-query and turns the affected-row count into a result. Calls share no
 * state. GetSelectCustomersToSimple and GetSimpleCustomeres build the same filter from a semicolon
 * list of "customer,place" pairs, and SaveUserConfiguration takes its column names from
 * GetVarName.
 */
using DBUtility.DBManager;
using Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq.Expressions;
using System.Text;
using System.Web;

namespace DBUtility.WEBEditionName
{
    /// <summary>
    /// QPTpp网页版2.0用到的方法
    /// </summary>
    public partial class CustomerDataProvider : BaseWEBEditionName
    {

        /// <summary>
        /// 根据装车单号查询装车客户
        /// </summary>
        /// <param name="where"></param>
        /// <returns></returns>
        public override DataTable GetLodeCusListByLodeid(string where, string billid, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // The where argument becomes a derived table, so it must be a complete SELECT that
            // yields BILLID and RN; it is inserted as given. Only billid is escaped, so O'Neil
            // becomes O''Neil, and a null billid becomes '' and matches only empty BILLID values.
            strSql.Append("select * from (" + where + ") t where BILLID='" + (billid ?? string.Empty).Replace("'", "''") + "' order by RN");

            // Only the first result table is returned.
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// 选择客户到简易装车单
        /// </summary>
        /// <param name="customerid">客户编号和地点编号集合</param>
        /// <param name="billid">装车单id</param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetSelectCustomersToSimple(string customerid, string billid, string DBName)
        {
            // This array is sized only as a placeholder: a non-empty customerid replaces it with
            // the split result, and an empty string gives length zero, so the loop below never
            // runs.
            string[] CustomerAddress = new string[customerid.Length];
            string strwhere = string.Empty;
            if (!string.IsNullOrEmpty(customerid))
            {
                CustomerAddress = customerid.Split(';');
            }
            else
            {
                // With no customers, the filter is just the bus-type test; its trailing "and " is
                // cut off after the loop.
                strwhere = " isnull(PIssueBusType,0)=102 and ";
            }
            StringBuilder strSql = new StringBuilder();
            // 接受客户地址；

            for (int i = 0; i < CustomerAddress.Length; i++)
            {
                // Each entry must be "customerId,placeId". An entry with no comma, including the
                // empty entry left by a trailing semicolon, makes a[1] throw
                // IndexOutOfRangeException.
                string[] a = CustomerAddress[i].Split(',');

                // Place "0" matches header rows whose phelpid is null or 0.
                if (a[1] == "0")
                {
                    strwhere = strwhere + "(CustomerID='" + a[0].Replace("'", "''") + "' and isnull(hd.phelpid,0)=0)or ";

                }
                else
                {
                    // Customer "-1" with a non-zero place matches rows with PCompanyNo 0, whatever
                    // the customer.
                    if (a[0] == "-1")
                    {
                        strwhere = strwhere + "PCompanyNo=0 or ";

                    }
                    else
                    {
                        strwhere = strwhere + "(CustomerID='" + a[0].Replace("'", "''") + "' and hd.phelpid='" + a[1].Replace("'", "''") + "')or ";
                    }


                }
            }

            // Removes the trailing connector: 4 characters for "and " when no customers were
            // given, otherwise 3 for "or ". For example, "1001,0;1002,5" builds
            // "(CustomerID='1001' and isnull(hd.phelpid,0)=0)or (CustomerID='1002' and
            // hd.phelpid='5')or ", and the final "or " is cut.
            strwhere = strwhere.Remove(strwhere.Length - (strwhere.EndsWith("and ") ? 4 : 3));

            // One batch puts the bill's header rows whose outbound record is not done (PIfDoneBill
            // 0 or null) into #temp. RN is the row number padded to three digits, so 7 gives
            // RIGHT('0007',3) = "007". Three further selects read the detail rows, inventory ids
            // and MHDID for those headers, then #temp is dropped. All of this must stay in one
            // batch so every statement can see #temp.
            strSql.Append("select WEBOrderMainID,hd.phelpid, BILLID,hd.PHelpName,hd.PInBillID,RIGHT('000' + convert(varchar(100),ROW_NUMBER() OVER (ORDER BY BILLID DESC)),3) as RN,PDeAddress, InvName,mb.PCompanyName,InvSpec,CreateDate, CustomerID,CashDiscount, PImportType,InvType,InvTimes ,pCustomerName,PTransType,PIssueBusType into #temp From dbo.T_WEBOrderMainHD hd left join dbo.T_OutBusinessHD ohd on ohd.PInBillID=hd.BILLID   left join t_inventory i on i.invid=ohd.invid left join T_MRelationSHD MB on MB.PCompanyNO=hd.PCompanyNO where (" + strwhere + ") and BILLID='" + (billid ?? string.Empty).Replace("'", "''") + "' and isnull(ohd.PIfDoneBill,0)=0;" +
                           "select WEBOrderMainDetailID, WEBOrderMainID, BILLID,hd.InvID, hd.InvTimes,InvPrice,PayKindNum, FiToTal,Fimony,FMemo,RN from dbo.T_WEBOrderMainBD hd left join (select * from #temp) ht on hd.WEBOrderMainID=ht.WEBOrderMainID;" +
                           "select InVID from dbo.T_WEBOrderMainBD where WEBOrderMainID in(select WEBOrderMainID from #temp);" +
                          "select MHDID from dbo.T_WEBOrderMainBD where WEBOrderMainID in(select WEBOrderMainID from #temp);drop table #temp;");
            // Only the first result set, the header rows, is returned; the detail, inventory and
            // MHDID tables produced by the batch are not passed back here.
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }


        /// <summary>
        /// 删除未保存的简易装车单
        /// </summary>
        /// <param name="count"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int DelNoSaveSimpleCallPlanning(string count, string issave, string DBName)
        {

            StringBuilder strSql = new StringBuilder();
            // Either value of issave runs the same delete of the row whose id equals count; the
            // method returns the number of rows the helper reports as affected.
            if (issave == "0")
            {
                strSql.Append(string.Format("delete  from T_WEBOrderLoadDHD where WEBOrderLoadDHDID='{0}'", (count ?? string.Empty).Replace("'", "''")));
            }
            else
            {
                strSql.Append(string.Format("delete  from T_WEBOrderLoadDHD where WEBOrderLoadDHDID='{0}'", (count ?? string.Empty).Replace("'", "''")));
            }
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        /// <summary>
        /// 获取客户信息
        /// </summary>
        /// <param name="customerid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetSimpleCustomeres(string customerid, string DBName)
        {
            // Builds the same customer/place filter as GetSelectCustomersToSimple, with the same
            // empty-input path and the same rule that each entry needs a comma.
            string[] CustomerAddress = new string[customerid.Length];
            string strwhere = string.Empty;
            if (!string.IsNullOrEmpty(customerid))
            {
                CustomerAddress = customerid.Split(';');
            }
            else
            {
                strwhere = " isnull(PIssueBusType,0)=102 and ";
            }

            StringBuilder strSql = new StringBuilder();
            // 接受客户地址；
            for (int i = 0; i < CustomerAddress.Length; i++)
            {
                string[] a = CustomerAddress[i].Split(',');

                if (a[1] == "0")
                {
                    strwhere = strwhere + "(CustomerID='" + a[0].Replace("'", "''") + "' and isnull(hd.phelpid,0)=0) or ";

                }

                else
                {
                    if (a[0] == "-1")
                    {
                        strwhere = strwhere + "PCompanyNo=0 or ";

                    }
                    else
                    {
                        strwhere = strwhere + "(CustomerID='" + a[0].Replace("'", "''") + "' and hd.phelpid='" + a[1].Replace("'", "''") + "')or ";
                    }

                }
            }
            // Drops the trailing "and " (4 characters) or "or " (3 characters), as in
            // GetSelectCustomersToSimple.
            strwhere = strwhere.Remove(strwhere.Length - (strwhere.EndsWith("and ") ? 4 : 3));
            // The built filter is wrapped in parentheses and applied to dbo.Customers.
            strSql.Append("select CustomerID,KeyWord,ShortName,CustomerName,CreateBy,DiscountBalance  from dbo.Customers where (" + strwhere + ")");
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }


        /// <summary>
        /// 获取客户的俩头数据
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetDealersSysdata(string DBName)
        {
            // Reads the whole Dealer_SysData table with no filter.
            StringBuilder strSql = new StringBuilder("select * from dbo.Dealer_SysData");
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }


        /// <summary>
        /// 更新用户配置
        /// </summary>
        /// <param name="DefaultStock"></param>
        /// <param name="UsePriceTrack"></param>
        /// <param name="IfNewDataUpdate"></param>
        /// <param name="DefaultPriceWay"></param>
        /// <param name="Defaultpriceset"></param>
        /// <param name="UserPower"></param>
        /// <param name="StockStandards"></param>
        /// <param name="IsDefaultPrice"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool SaveUserConfiguration(string DefaultStock, string UsePriceTrack, string IfNewDataUpdate, string DefaultPriceWay, string Defaultpriceset, string UserPower, string StockStandards, string IsDefaultPrice, string DBName)
        {
            // An anonymous object holds the settings so that GetVarName can read a property name
            // from each lambda; the property names equal the parameter names and are used as
            // column names.
            var us = new // 更新的字段名
            {
                DefaultStock,
                UsePriceTrack,
                IfNewDataUpdate,
                DefaultPriceWay,
                Defaultpriceset,
                UserPower,
                StockStandards,
                IsDefaultPrice
            };

            // Each non-empty setting adds " set Column='value'" in parameter order. For example,
            // DefaultStock "A1" and UserPower "3" give " set DefaultStock='A1' set UserPower='3'".
            // Null or empty settings are skipped.
            string update = ""; // 更新的数据
            if (!string.IsNullOrEmpty(us.DefaultStock))
            {
                update += string.Format(" set {0}='{1}'", GetVarName(s => us.DefaultStock), us.DefaultStock.Replace("'", "''"));
            }
            if (!string.IsNullOrEmpty(us.UsePriceTrack))
            {
                update += string.Format(" set {0}='{1}'", GetVarName(s => us.UsePriceTrack), us.UsePriceTrack.Replace("'", "''"));
            }
            if (!string.IsNullOrEmpty(us.IfNewDataUpdate))
            {
                update += string.Format(" set {0}='{1}'", GetVarName(s => us.IfNewDataUpdate), us.IfNewDataUpdate.Replace("'", "''"));
            }
            if (!string.IsNullOrEmpty(us.DefaultPriceWay))
            {
                update += string.Format(" set {0}='{1}'", GetVarName(s => us.DefaultPriceWay), us.DefaultPriceWay.Replace("'", "''"));
            }
            if (!string.IsNullOrEmpty(us.Defaultpriceset))
            {
                update += string.Format(" set {0}='{1}'", GetVarName(s => us.Defaultpriceset), us.Defaultpriceset.Replace("'", "''"));
            }
            if (!string.IsNullOrEmpty(us.UserPower))
            {
                update += string.Format(" set {0}='{1}'", GetVarName(s => us.UserPower), us.UserPower.Replace("'", "''"));
            }
            if (!string.IsNullOrEmpty(us.StockStandards))
            {
                update += string.Format(" set {0}='{1}'", GetVarName(s => us.StockStandards), us.StockStandards.Replace("'", "''"));
            }
            if (!string.IsNullOrEmpty(us.IsDefaultPrice))
            {
                update += string.Format(" set {0}='{1}'", GetVarName(s => us.IsDefaultPrice), us.IsDefaultPrice.Replace("'", "''"));
            }


            // Returns true only when the helper reports more than zero affected rows.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(update) > 0 ? true : false;
        }

        /// <summary>
        /// 获取表达式变量名
        /// </summary>
        /// <param name="exp"></param>
        /// <returns></returns>
        public override string GetVarName(Expression<Func<string, string>> exp)
        {
            // The cast needs a lambda whose body is a member access such as s => us.DefaultStock,
            // which returns "DefaultStock"; any other body throws InvalidCastException. The lambda
            // parameter s is never read.
            MemberExpression body = (MemberExpression)exp.Body;
            return body.Member.Name;


        }
        /// <summary>
        /// 更新登陆LOGO
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool UpdateMainImage(string DBName, string path)
        {


            // Stores path in IMG_BASE for the row keyed frmWebQP_Login; a null path is stored as
            // an empty string, and the result is true when at least one row changed.
            var sql = string.Format(@"update TWEBB_UI_IMAGES set IMG_BASE='{0}' where IMG_TABLENAME='frmWebQP_Login'", (path ?? string.Empty).Replace("'", "''"));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0 ? true : false;

        }

        /// <summary>
        /// 更新登陆LOGO
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool UpdateMainLog(string DBName, string path)
        {

            // Same as UpdateMainImage, but for the row keyed LOGO_ico.
            var sql = string.Format(@"update TWEBB_UI_IMAGES set IMG_BASE='{0}' where IMG_TABLENAME='LOGO_ico'", (path ?? string.Empty).Replace("'", "''"));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0 ? true : false;
        }


        /// <summary>
        /// 查询登录图片
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable seleceMainImage(string DBName)
        {
            // Lists rows whose WEBB_UPDATEINFO is neither null nor empty after conversion to
            // nchar, newest AutoID first, which is the same row set the updates in LoadMainImage
            // draw from.
            var sql = @"SELECT * FROM  TWEBB_Sys_ServerUpdateInfo WHERE WEBB_UPDATEINFO is not null  AND convert(nchar,WEBB_UPDATEINFO)!=''  order by AutoID desc";
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];

        }
        /// <summary>
        /// 加载主界面图片
        /// </summary>
        /// <param name="DBName"></param>
        /// <param name="intfile"></param>
        /// <returns></returns>
        public override bool LoadMainImage(string DBName, int intfile)
        {

            // DBName, with quotes escaped, also serves as the prefix of WEBB_RegisterMachineCode
            // in the WHERE clauses below; a digit suffix picks each target row.
            string machineName = (DBName ?? string.Empty).Replace("'", "''");

            // For intfile n from 1 to 3, the latest non-empty WEBB_UPDATEINFO (highest AutoID) is
            // copied into rows whose machine code is the prefix plus "1 " up to the prefix plus "n
            // ". For example, 2 runs two updates in one batch. The result reflects the count the
            // helper returns for the whole batch.
            if (intfile == 1)
            {
                string sql1 = @"UPDATE TWEBB_Sys_ServerUpdateInfo SET  WEBB_UPDATEINFO=(SELECT TOP 1 WEBB_UPDATEINFO FROM TWEBB_Sys_ServerUpdateInfo WHERE WEBB_UPDATEINFO is not null  AND convert(nchar,WEBB_UPDATEINFO)!='' ORDER BY AutoID DESC ) WHERE WEBB_RegisterMachineCode='" + machineName + "1 '";
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql1) > 0 ? true : false;
            }
            else if (intfile == 2)
            {
                string sql1 = @"UPDATE TWEBB_Sys_ServerUpdateInfo SET  WEBB_UPDATEINFO=(SELECT TOP 1 WEBB_UPDATEINFO FROM TWEBB_Sys_ServerUpdateInfo WHERE WEBB_UPDATEINFO is not null  AND convert(nchar,WEBB_UPDATEINFO)!='' ORDER BY AutoID DESC ) WHERE WEBB_RegisterMachineCode='" + machineName + "1 ';UPDATE TWEBB_Sys_ServerUpdateInfo SET  WEBB_UPDATEINFO=(SELECT TOP 1 WEBB_UPDATEINFO FROM TWEBB_Sys_ServerUpdateInfo WHERE WEBB_UPDATEINFO is not null  AND convert(nchar,WEBB_UPDATEINFO)!='' ORDER BY AutoID DESC ) WHERE WEBB_RegisterMachineCode='" + machineName + "2 '";
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql1) > 0 ? true : false;
            }
            else if (intfile == 3)
            {
                string sql1 = @"UPDATE TWEBB_Sys_ServerUpdateInfo SET  WEBB_UPDATEINFO=(SELECT TOP 1 WEBB_UPDATEINFO FROM TWEBB_Sys_ServerUpdateInfo WHERE WEBB_UPDATEINFO is not null  AND convert(nchar,WEBB_UPDATEINFO)!='' ORDER BY AutoID DESC ) WHERE WEBB_RegisterMachineCode='" + machineName + "1 ';UPDATE TWEBB_Sys_ServerUpdateInfo SET  WEBB_UPDATEINFO=(SELECT TOP 1 WEBB_UPDATEINFO FROM TWEBB_Sys_ServerUpdateInfo WHERE WEBB_UPDATEINFO is not null  AND convert(nchar,WEBB_UPDATEINFO)!='' ORDER BY AutoID DESC ) WHERE WEBB_RegisterMachineCode='" + machineName + "2 ';UPDATE TWEBB_Sys_ServerUpdateInfo SET  WEBB_UPDATEINFO=(SELECT TOP 1 WEBB_UPDATEINFO FROM TWEBB_Sys_ServerUpdateInfo WHERE WEBB_UPDATEINFO is not null  AND convert(nchar,WEBB_UPDATEINFO)!='' ORDER BY AutoID DESC ) WHERE WEBB_RegisterMachineCode='" + machineName + "3 '";
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql1) > 0 ? true : false;
            }
            else if (intfile == 0)
            {
                // Value 0 sets WEBB_UPDATEINFO to null on every row; any value other than 0 to 3
                // returns false without touching the database.
                string sql1 = @"UPDATE TWEBB_Sys_ServerUpdateInfo SET  WEBB_UPDATEINFO=null";
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql1) > 0 ? true : false;
            }
            else
                return false;
        }
        /// <summary>
        /// 清除Logo图片
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool DelUplodaLogoImg(string DBName)
        {
            // Clears IMG_BASE only on the row with AutoID 1.
            string sql1 = @"UPDATE  TWEBB_UI_IMAGES  SET IMG_BASE=null  WHERE AutoID=1";
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql1) > 0 ? true : false;
        }

        /// <summary>
        /// 获取类型列表
        /// </summary>
        /// <param name="parid"></param>
        /// <returns></returns>
        public override DataTable GetPtypeList(string aSel, string aCondition, string parid, string DBName)
        {
            // A non-empty parid restricts the list to children of that parent, and a null or empty
            // parid gives the top level, SuperiorNo 0.
            string where = string.Empty;

            if (!string.IsNullOrEmpty(parid))
            {
                if (parid.Length != 0)
                {
                    where = string.Format(" where SuperiorNo='{0}'", parid.Replace("'", "''"));
                }
            }
            else
                where = " where SuperiorNo=0 ";
            // When both aSel and aCondition are non-empty, the search replaces the parent filter:
            // "0" searches TypeName, "1" searches TypeNo (both as trimmed substrings), and "2"
            // matches the exact parent. Any other aSel keeps the parent filter.
            if (!string.IsNullOrEmpty(aSel) && !string.IsNullOrEmpty(aCondition))
            {
                if (aSel.Equals("0"))
                {
                    where = string.Format(" where TypeName like '%{0}%' ", aCondition.Trim().Replace("'", "''"));
                }
                else if (aSel.Equals("1"))
                {
                    where = string.Format(" where TypeNo like '%{0}%' ", aCondition.Trim().Replace("'", "''"));
                }
                else if (aSel.Equals("2"))
                {
                    where = string.Format(" where SuperiorNo = '{0}' ", aCondition.Trim().Replace("'", "''"));
                }

            }
            // caozuo is 0 when some t_inventory row uses the type and 1 otherwise; rows are
            // ordered by SuperiorNo descending.
            var sql = string.Format(@"SELECT Typeno,SuperiorNo,TypeName,Stockroom,case when Typeno in  (select Typeno from t_inventory where Typeno=t.TypeNo) then 0 else 1 end as caozuo  From T_SuperiorType t {0} ORDER BY SuperiorNo desc", where);
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }  


    }
}
