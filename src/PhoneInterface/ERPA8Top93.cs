/*
 * Implements a variant of a phone-facing data interface over a SQL Server database chosen per call
 * by DbName, overriding selected methods of ERPA8Top92. Each method builds SQL text or parameters
 * and hands them to the helper returned by SQLDBManger.getDbHelper(DbName). Adding a trading unit
 * runs an insert, reads the new unit's code back by owner and full name, then chains into customer
 * update or audit insert, coordinate saving and line assignment. The query methods return
 * DataTables for price tracking, common summaries, account labels and unapproved bills. Text
 * values are spliced into SQL through SqlText, which doubles single quotes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;


using System.Data.SqlClient;
using DBUtility.DBManager;
//A8对接接口93版本
namespace DBUtility.PhoneInterface
{
    /// <summary>
    /// Overrides five inherited interface methods and adds one private quoting helper; savedata,
    /// insertnewbtypeid, UpdateCustomerinsertdatashenhe and EditionName are used here but not
    /// declared in this class.
    /// </summary>
    public class ERPA8Top93 : ERPA8Top92
    {
        #region 方法

        /// <summary>
        /// 增加往来单位
        /// </summary>
        /// <returns>单位编号</returns>
        public override string AddBtype(string DbName, string editionname, string Parid, string UserCode, string FullName, string TelAndAddress, string LinkMan1, string LinkMobile1, string LinkTel1, string LinkComment1,
                                         string pricetype, string ETypeID, string UpdateReason, string Image1, string Image2, string Image3, string Longitude, string Latitude, string Distance, string LineID,
                                         string loginid, string GatherBTypeID)
        {
            // Keys are column or parameter names for the insert; when a key is assigned more than
            // once, the last assignment wins.
            Dictionary<string, object> object_cm = new Dictionary<string, object>();
            DataTable table = new DataTable();

            object_cm["ParID"] = Parid;
            object_cm["BTypeID"] = "00001";
            object_cm["UserCode"] = UserCode;
            object_cm["FullName"] = FullName;
            // FullName must be non-null. A name of 8 characters keeps its first 6; a name of 6 or
            // fewer is used whole.
            object_cm["ShortName"] = FullName.Length > 6 ? FullName.Substring(0, 6) : FullName;
            object_cm["EName"] = string.Empty;
            object_cm["TelAndAddress"] = TelAndAddress;
            object_cm["TelAndFax"] = string.Empty;
            object_cm["TaxNo"] = string.Empty;
            object_cm["CTypeID"] = string.Empty;
            object_cm["ETypeID"] = string.Empty;
            object_cm["USex"] = "99999";
            object_cm["UBirthday"] = "1900-1-1";
            object_cm["CtrlID"] = LinkComment1;
            object_cm["LinkMan1"] = " ";
            object_cm["LinkTel1"] = " ";
            object_cm["HSex"] = "99999";
            object_cm["duty"] = "99999";
            // LinkTel1 is set three times; its final value is LinkMobile1 from the later
            // assignment, so LinkTel1 is not what gets stored.
            object_cm["LinkTel1"] = LinkTel1;
            object_cm["LinkTel2"] = string.Empty;
            object_cm["LinkTel3"] = string.Empty;
            object_cm["LinkAdr1"] = string.Empty;
            object_cm["LinkAdr2"] = string.Empty;
            object_cm["LinkAdr3"] = string.Empty;
            object_cm["LinkAdr4"] = string.Empty;
            object_cm["LinkAdr5"] = string.Empty;
            object_cm["LinkMan1"] = LinkMan1;
            object_cm["HSex1"] = " ";
            object_cm["LinkMan2"] = string.Empty;
            object_cm["LinkMan3"] = string.Empty;
            object_cm["LinkMan4"] = string.Empty;
            object_cm["LinkMan5"] = string.Empty;
            object_cm["LinkTel1"] = LinkMobile1;
            object_cm["LinkTel2"] = string.Empty;
            object_cm["LinkTel3"] = string.Empty;
            object_cm["LinkTel4"] = string.Empty;
            object_cm["LinkTel5"] = string.Empty;
            object_cm["CreditCode"] = string.Empty;
            object_cm["BankID"] = " ";
            object_cm["AccName"] = " ";
            object_cm["AccCode"] = string.Empty;
            object_cm["IsResetPwd"] = string.Empty;
            object_cm["IsAdmin"] = string.Empty;
            object_cm["IsStop"] = string.Empty;
            object_cm["CardNo"] = string.Empty;
            object_cm["Bank"] = string.Empty;
            object_cm["PostAddress"] = string.Empty;
            object_cm["Email"] = string.Empty;
            object_cm["UpdateDate"] = DateTime.Now.ToString();
            object_cm["DtlPrtCount"] = " ";
            object_cm["IsLocked"] = " ";
            // Stores the spelling code produced from FullName, so the unit can be searched by it.
            object_cm["InPymCode"] = GetChineseSpell.Convert(FullName);
            object_cm["USex2"] = " ";
            object_cm["IsUse"] = "";
            object_cm["IsOutBlc"] = " ";
            object_cm["OutBlcMode"] = "";
            object_cm["OutBlcTime"] = " ";
            object_cm["OutBlcDay"] = "";
            object_cm["OutBlcSum"] = "";
            object_cm["CreditSum"] = "";
            object_cm["OutBlcOvSum"] = " ";

            // GatherBTypeID travels in the WxOfficialAcc slot and also decides below whether the
            // child list is reordered.
            object_cm["WxOfficialAcc"] = GatherBTypeID;
            object_cm["ExtField1"] = " ";
            object_cm["ExtField2"] = " ";
            object_cm["UPDateTime"] = "";

            // Copy() detaches the result from the helper's table. An empty result skips every
            // follow-up step and returns an empty string.
            table = SQLDBManger.getDbHelper(DbName).sql_table_cm("BTypeInsert", table, object_cm).Copy();
            string FullcodeNew = "";
            if (table.Rows.Count > 0)
            {
                // The new code is read back by matching an active Btype row on ownerid = UserCode
                // and the exact FullName, taking column 0.
                FullcodeNew = SQLDBManger.getDbHelper(DbName).sqltoname("select UserCode from Btype where IsUse = 1 and ownerid = '" + SqlText(UserCode) + "' and FullName = '" + SqlText(FullName) + "'", 0);

                if (GatherBTypeID == "")
                {
                  // Runs only when no gather unit was given. For the allbtype row whose trimmed id
                  // equals the new code, it moves that id to the front of childbtypeid: with
                  // childbtypeid "ABXC" and id "X", CHARINDEX gives 3, left(…,2) is "AB",
                  // right(…,4-3-1+1=1) is "C", giving "XABC".
                  int rowsea =   SQLDBManger.getDbHelper(DbName).ExecuteSql("update allbtype set childbtypeid = '" + SqlText(FullcodeNew) + "' +  left(childbtypeid,CHARINDEX(ltrim(rtrim(id)),childbtypeid)-1) + right(childbtypeid,len(childbtypeid) - CHARINDEX(ltrim(rtrim(id)),childbtypeid)-LEN(ltrim(rtrim(id)))+1)   where CHARINDEX(ltrim(rtrim(id)),childbtypeid) >0  and rtrim(ltrim(id)) = '" + SqlText(FullcodeNew) + "'");
                }


                // Failures in the steps below are caught and ignored, so the method still returns
                // the code found above.
                try
                {
                    // A lookup result of "0" returns at once, before any customer, coordinate or
                    // line step.
                    if (FullcodeNew == "0")
                    {
                        return FullcodeNew;
                    }

                    // Existence check and update go through the interface object for editionname,
                    // while the audit insert uses this instance's inherited method.
                    BasePhoneInterface pv = PhoneInterfaceManger.getPhoneInterfaceVersion(editionname);


                    if (pv.UpdateCustomerifexists(DbName, FullcodeNew))
                    {

                        // TelAndAddress fills both address arguments and LinkMobile1 two phone
                        // arguments; the boolean result is not acted on.
                        if (pv.UpdateCustomerupdate(DbName, FullcodeNew, loginid, TelAndAddress, TelAndAddress, UpdateReason, LinkMan1, LinkMobile1, Image1, Image2, Image3, Longitude, Latitude, Distance, LineID, FullName, LinkMobile1, pricetype))
                        {

                        }
                    }
                    else
                    {


                        if (UpdateCustomerinsertdatashenhe(DbName, "", FullcodeNew,loginid, TelAndAddress, TelAndAddress, UpdateReason, LinkMan1, LinkMobile1, Image1, Image2, Image3, Longitude, Latitude, Distance, LineID,loginid,FullName,LinkMobile1))
                        {

                        }
                    }

                    // Coordinates are saved only when Longitude is non-empty; a null Longitude
                    // throws here and is swallowed by the catch.
                    if (Longitude.ToString() != "")
                    {
                        if (savedata(DbName, FullcodeNew, Longitude, Latitude))
                        {

                        }
                    }

                    // Line assignment runs only for a non-empty LineID and is recorded against
                    // loginid.
                    if (!string.IsNullOrEmpty(LineID))
                    {
                        if (insertnewbtypeid(DbName, FullcodeNew, LineID, loginid))
                        {

                        }
                    }



                }
                catch
                {

                }
                return FullcodeNew;
            }
            else
            {
                return FullcodeNew;
            }

        }

 

        ///// <summary>
        ///// 在线价格跟踪
        ///// </summary>
        public override DataTable GetPriceTrackOnLine(string DbName, string PTypeID, string BTypeID, string STYPEID)
        {
            // PTypeID and BTypeID must be non-null, since both are trimmed before any check.
            StringBuilder strSql = new StringBuilder();
            DataTable dt = new DataTable();
            string ptypeidapend = "";
            if (PTypeID.Trim().ToString() != "")
            {
                try
                {
                    // With no comma the product filter is an exact match; with commas the whole
                    // string, commas included, becomes one LIKE pattern, so "a,b" yields like
                    // '%a,b%'.
                    string[] strss = PTypeID.Split(new Char[] { ',' });
                    if (strss.Length == 1)
                    {
                        ptypeidapend = " and b.FullName = '" + SqlText(PTypeID) + "'";
                    }
                    else
                    {
                        ptypeidapend = " and b.FullName like '%" + SqlText(PTypeID) + "%'";
                    }

                }
                catch
                {
                    ptypeidapend = " and b.FullName = '" + SqlText(PTypeID) + "'";
                }


            }
            // A non-empty BTypeID adds an exact unit-name match to the same fragment.
            if (BTypeID.Trim().ToString() != "")
            {
                ptypeidapend += " and a.FullName = '" + SqlText(BTypeID) + "'";

            }
            // Builds the same pair of filters against PersonName and BType names for the operator
            // subquery.
            string zxptypeida = "";

            if (PTypeID.Trim().ToString() != "")
            {
                try
                {
                    string[] strss = PTypeID.Split(new Char[] { ',' });
                    if (strss.Length == 1)
                    {
                        zxptypeida = " and PersonName.FullName = '" + SqlText(PTypeID) + "'";
                    }
                    else
                    {
                        zxptypeida = " and PersonName.FullName like '%" + SqlText(PTypeID) + "%'";
                    }

                }
                catch
                {
                    zxptypeida = " and PersonName.FullName = '" + SqlText(PTypeID) + "'";
                }

            }
            if (BTypeID.Trim().ToString() != "")
            {
                zxptypeida += " and BType.FullName = '" + SqlText(BTypeID) + "'";

            }



            strSql.Append("SELECT Convert(varchar(10), @StartDate, 23) AS StartDate, Convert(varchar(10), @EndDate, 23) AS EndDate, x.* FROM");
            strSql.Append("(SELECT ordersls.Operator, Convert(varchar(100),Convert(numeric(38,2), SUM(ordersls.detailnumber)))+kunkuan.danwei as DetailNumber ,");
            strSql.Append("Convert(varchar(100),Convert(Numeric(38,2), SUM(ordersls.detailsum))) +kunkuan.danwei as DetailSum, kunkuan.kucun as HStockQty FROM ordersls INNER JOIN");
            strSql.Append(" (select BillCode, FullName, Sort,BtypeUser from Maininfo inner join Btype on Maininfo.BTypeID = Btype.BTypeID " + ptypeidapend);
            // Unpivots USER1 to USER5 of saleOnLineX rows for STYPEID into one row per value, then
            // joins each value to Person123 by UserCode.
            strSql.Append(" left join (select ExtField from  (select ExtField1,TB,F from (select ExtField1, F from saleOnLineX left join BType on BType.BTypeID = saleOnLineX.BTypeID  where BType.IsUse = 1 and saleOnLineX.stypeid = '" + SqlText(STYPEID) + "' ) a unpivot(TB for F in(USER1,USER2,USER3,USER4,USER5 )) b) a ");
            strSql.Append(" left join Person123  on Person123.UserCode =a.TB) lc on lc.ExtField = Person123.PersonID ");
            strSql.Append(" ) btypess on ordersls.STypeID = btypess.BillCode ");
            strSql.Append(" WHERE ordersls.StockDate - (ordersls.BillDate - CONVERT(Char(10), ordersls.BillDate, 108)) BETWEEN @StartDate AND  @EndDate ");
            // Keeps only the three listed bill type ids and excludes rows whose StkState is -1.
            strSql.Append(" AND (ordersls.BillTypeID = '2458' OR  ordersls.BillTypeID = '2461' OR ordersls.BillTypeID = '2464') AND ordersls.StkState <> -1 ");
            strSql.Append("  and Btypess.IsUse = 1 ");
            // The extra LIKE on the whole PTypeID matches any non-null name when PTypeID is empty,
            // since the pattern becomes '%%'.
            strSql.Append(" and ordersls.Operator in (select PersonName.FullName from PersonName where 1 = 1 " + zxptypeida + " and PersonName.FullName like '%" + SqlText(PTypeID) + "%')");
            // Quantities and sums are rounded to two decimals and suffixed with the unit text
            // before grouping by operator, unit and stock.
            strSql.Append(" GROUP BY ordersls.Operator, kunkuan.danwei,kunkuan.kucun");
            strSql.Append(") AS x");

            return SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }


        /// <summary>
        /// 获取费用常用摘要
        /// </summary>
        public override DataTable GetFeiYongCYList(string DbName, string strWhere)
        {
            string strSql = "";

            // Returns Col1 of every System row under the alias Comment.
            strSql = "select Col1 as Comment  from System where  1 = 1";

            DataTable dt = new DataTable();

            return SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }

        public override DataTable GetATypeCYList(string DbName, string strWhere)
        {
            string strSql = "";

            // Builds one label per Atype row as Parid, a dot, Typeid, two spaces and FullName;
            // Parid "00001", Typeid "00002", FullName "Cash" gives "00001.00002  Cash".
            strSql = @"select  Parid + '.' +   Typeid + '  '  + FullName as 'Comment' from Atype  ";
            DataTable dt = new DataTable();

            return SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }

        ///// <summary>
        ///// 单据未审核
        ///// </summary>         
        public override DataTable GetNoApproved(string DbName, string STypeID_, string OperatorId, string StartDate, string EndDate, string BillCode, string BillTypeID, string Comment, string AudState)
        {
            // The bill type is first resolved through the edition lookup; a non-blank result
            // replaces BillTypeID.
            string billtypeidoo = Billtype.GetBillTypeid(BillTypeID, EditionName);

            if (billtypeidoo.Trim() == "")
            {
                // When the lookup gives nothing and the caller passed the placeholder text
                // "单据类型ID", the filter is cleared to empty.
                if (BillTypeID == "单据类型ID")
                {

                    BillTypeID = "";
                }
            }
            else
            {
                BillTypeID = billtypeidoo;
            }
            // These name checks run after the lookup, so they convert only names it left
            // unresolved; "订单" with a blank lookup becomes "2485".
            if (BillTypeID == "进货单")
            {
                BillTypeID = "2490";
            }

            if (BillTypeID == "采购退货")
            {
                BillTypeID = "2524";
            }

            if (BillTypeID == "其他入库")
            {
                BillTypeID = "2472";
            }

            if (BillTypeID == "其他出库")
            {
                BillTypeID = "2474";
            }

            if (BillTypeID == "订单")
            {
                BillTypeID = "2485";
            }

            // All eight values are passed as named parameters to the GetNoApproved procedure,
            // including empty strings.
            SqlParameter[] sqlParam = new SqlParameter[8];

            sqlParam[0] = new SqlParameter("@OperatorId", OperatorId);
            sqlParam[1] = new SqlParameter("@StartDate", StartDate);
            sqlParam[2] = new SqlParameter("@EndDate", EndDate);
            sqlParam[3] = new SqlParameter("@BillCode", BillCode);
            sqlParam[4] = new SqlParameter("@BillTypeID", BillTypeID);
            sqlParam[5] = new SqlParameter("@STypeID", STypeID_);
            sqlParam[6] = new SqlParameter("@Comment", Comment);



            sqlParam[7] = new SqlParameter("@AudState", AudState);


            DataTable dt = new DataTable();
            return SQLDBManger.getDbHelper(DbName).RunProcedure("GetNoApproved", sqlParam, dt);
        }

        private static string SqlText(string value)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal: O'Neil
            // becomes O''Neil. Null is returned unchanged, and concatenating it adds nothing.
            return value == null ? null : value.Replace("'", "''");
        }



        #endregion
    }


}
