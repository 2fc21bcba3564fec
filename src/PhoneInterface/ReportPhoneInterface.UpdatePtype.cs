/*
 * Applies a phone client's product edit to the Ptype product tables of the database named by
 * DbName and returns "SUCCESS" or a message string. The JSON in BelratorValue is turned into an
 * UpdatePFZ, then checked against approval and duplicate-code queries before any write. Single
 * columns are updated one by one, and the remaining fields go through sql_table_fzBanUpdate.
 * Color, size, per-company price and image rows are written only when exactly one Page_User row
 * matches the request's UserCode and FullName. Most write steps sit in their own empty catch
 * blocks, so a failed step is skipped and the next one still runs. SqlValue doubles single quotes
 * in every value placed inside a quoted SQL literal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Model;
using System.IO;
using System.Web;
using System.Drawing;
using Model.JsonClass;
using Newtonsoft.Json;
using System.Data.SqlClient;
using System.Data.OleDb;
using DBUtility.DBManager;

namespace DBUtility.PhoneInterface
{
    partial class ReportPhoneInterface : BasePhoneInterface
    {
        /// <summary>
        /// Every database call resolves its helper through SQLDBManger.getDbHelper(DbName), so all
        /// reads and writes in one request go to the same named database.
        /// </summary>
        public override string UpdatePtypeFZ(string DbName, string BelratorValue)
        {
            // Stays empty on the normal path; it only changes when a matching salesperson check
            // fails further down, and the final step turns an empty value into "SUCCESS".
            string result = "";
            Dictionary<string, object> Updatecondition = new Dictionary<string, object>();
            // Receives a copy of the table that sql_table_fzBanUpdate returns; nothing in this
            // method reads it afterwards.
            DataTable changepriceTable = new DataTable();
            // Deserialization runs before the try block, so malformed JSON throws out to the
            // caller instead of returning the failure message the outer catch produces.
            UpdatePFZ entityfz = (UpdatePFZ)JsonConvert.DeserializeObject(BelratorValue, typeof(UpdatePFZ));
            Dictionary<string, object> condition = new Dictionary<string, object>();
            try
            {
                //管理员与操作员更新的货品资料必须经门店批准，才能做单交易！
                string strcheckcount = "select count(ifapprove) as IfApprove from ptype left join Page_User on Área=Page_User.UserCode WHERE Page_User.UserCode='" + SqlValue(entityfz.UserCode) + "' and PTypeId='" + SqlValue(entityfz.PTypeID_) + "'";
                // count(ifapprove) counts only non-null ifapprove values among the product rows
                // joined to the request's user, so any such row ends the request at this point.
                DataTable dtcount = SQLDBManger.getDbHelper(DbName).Query(strcheckcount).Tables[0];
                // The count query always returns exactly one row, so Rows[0] exists even when
                // nothing matched, in which case the count is 0.
                if (int.Parse(dtcount.Rows[0][0].ToString()) > 0)
                {
                    return "管理员与操作员更新的货品资料必须经门店批准，才能做单交易！";
                }
                // The two values default to empty when no Ptype row has this PTypeID; iapprove is
                // passed on later in the "Iapprove" entry of the fzBanUpdate conditions.
                string iapprove = "";
                string BTypeID1 = "";
                //查询是否审批过
                string strselectapporve = @"select Iapprove,PsTypeID from ptype where PTypeID='" + SqlValue(entityfz.PTypeID_) + "'";
                DataTable dtselectapprove = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(strselectapporve).Tables[0];
                if(dtselectapprove.Rows.Count>0)
                {
                    iapprove = dtselectapprove.Rows[0]["Iapprove"].ToString();
                    BTypeID1 = dtselectapprove.Rows[0]["PsTypeID"].ToString();
                }
              
                //判断货号是否已存在
                string checkptypecount = "select count(*) as PtypeCount from Ptype where NumId<>'"+ SqlValue(entityfz.PTypeID_) + "' and PTypeId='" + SqlValue(entityfz.PTypeID_) + "' ";
                // Counts Ptype rows that already use this PTypeId under a different NumId; any
                // such row returns the duplicate message before anything is written.
                DataTable dtptypecount = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(checkptypecount).Tables[0];
                if (int.Parse(dtptypecount.Rows[0][0].ToString()) > 0)
                {
                    return "条码重复！";
                }

                #region 添加业务员
                // A null UserCode, FullName or Barcode makes ToString throw in these tests, and
                // the outer catch then returns the failure message before any later step runs.
                if (!string.IsNullOrEmpty(entityfz.UserCode.ToString()))
                {
                    // Each of the three single-column updates matches the row by NumId equal to
                    // PTypeID_, so they only change a row whose NumId carries the same value as
                    // the requested product code.
                    string strexsiturid = @"update ptype set IDbianma='" + SqlValue(entityfz.UserCode.ToString()) + "'where NumId='" + SqlValue(entityfz.PTypeID_) + "' ";
                    int iexcute = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(strexsiturid);

                }
                #endregion

                #region 添加品名
                if (!string.IsNullOrEmpty(entityfz.FullName.ToString()))
                {
                    string strexsitname = @"update ptype set PTypecaption='" + SqlValue(entityfz.FullName) + "'where NumId='" + SqlValue(entityfz.PTypeID_) + "' ";
                    int iexcute = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(strexsitname);
                }
                #endregion

                #region 添加条码
                if (!string.IsNullOrEmpty(entityfz.Barcode.ToString()))
                {
                    string strexsitbar = @"update ptype set PTidscode='" + SqlValue(entityfz.Barcode) + "'where NumId='" + SqlValue(entityfz.PTypeID_) + "' ";
                    int iexcute = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(strexsitbar);
                }
                #endregion

                #region 货品资料变更记录
                try
                {
                    // Builds the parameters for sql_table_updatebtype and writes the first cell of
                    // its result into oldbjname; an empty result makes Rows[0] throw, and the
                    // inner catch then skips the oldbjname update.
                    Updatecondition = new Dictionary<string, object>();
                    Updatecondition.Add("@_colname", "'变更资料'");
                    Updatecondition.Add("@_oldname", "");
                    DataTable dttablename = new DataTable();
                    dttablename = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table_updatebtype("@_value", dttablename, Updatecondition).Copy();
                    string sqltableasd = @"update ptype set oldbjname='" + SqlValue(dttablename.Rows[0][0].ToString()) + "' where NumId='" + SqlValue(entityfz.PTypeID_) + "' ";
                    int isqltableasd = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(sqltableasd);
                }
                catch
                { }
                #endregion


                string bartype = "";
                string applyptypeid = "";
                // Maps the requested bar plan to a code length: "EAN-13" gives 13, "EAN-14" gives
                // 14 and "EAN-8" gives 8; any other value leaves applyptypeid empty.
                if (entityfz.BarPlan == "EAN-13")
                {
                    applyptypeid = "13";
                }
                else if (entityfz.BarPlan == "EAN-14")
                {
                    applyptypeid = "14";
                }
                else if (entityfz.BarPlan == "EAN-8")
                {
                    applyptypeid = "8";
                }
                // With an empty length no query is run and an empty table stands in, so bartype
                // falls back to "EAN-13". For BarPlan "EAN-8" the query returns one existing
                // non-empty Ptypestr that is eight characters long, if there is one.
                DataTable dtptypestr = applyptypeid == "" ? new DataTable() : DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(@"select distinct  top 1 Ptypestr from ptype where Ptypestr!='' and len(ptypestr)=" + applyptypeid + "").Tables[0];
                // bartype is sent twice: as @_PTyepstr to fzBanUpdate and as @_column to the
                // change-record insert.
                if (dtptypestr.Rows.Count > 0)
                {
                    if (!string.IsNullOrEmpty(dtptypestr.Rows[0][0].ToString()))
                    {
                        bartype = dtptypestr.Rows[0][0].ToString();
                    }
                    else
                    {
                        bartype = "EAN-13";
                    }
                }
                else
                {
                    bartype = "EAN-13";
                }
                string shh = "EAN-13";
                // Each branch assigns "EAN-13", so shh, sent as @_PTypestr, is "EAN-13" whatever
                // the lists hold. A null ColorIdList or SizeIdList throws on Length and ends the
                // request through the outer catch.
                if (entityfz.ColorIdList.Length == 0 && entityfz.SizeIdList.Length == 0)
                {
                    shh = "EAN-13";
                }
                else if (entityfz.ColorIdList.Length != 0 && entityfz.SizeIdList.Length == 0)
                {
                    shh = "EAN-13";
                }
                else if (entityfz.ColorIdList.Length == 0 && entityfz.SizeIdList.Length != 0)
                {
                    shh = "EAN-13";
                }
                else
                {
                    shh = "EAN-13";
                }
                string Ptime = "EAN-13";
                // Blank or whitespace-only lists are replaced by the marker "EAN-13". The Ptime
                // choice below tests for that marker, and the later color and size steps receive
                // it as the list value.
                if (entityfz.ColorIdList.ToString().Trim() == "")
                {
                    entityfz.ColorIdList = "EAN-13";
                }
                if (entityfz.SizeIdList.ToString().Trim() == "")
                {
                    entityfz.SizeIdList = "EAN-13";
                }


                // Ptime comes from which lists were blank: both blank gives "EAN-8", a blank color
                // list with sizes gives "EAN-14", colors with a blank size list gives "EAN-13",
                // and with both lists present it keeps its initial "EAN-13". For example,
                // ColorIdList "" and SizeIdList "S,M" give "EAN-14".
                if (entityfz.ColorIdList == "EAN-13")
                {
                    if (entityfz.SizeIdList == "EAN-13")
                    {
                        Ptime = "EAN-8";
                    }
                    else
                    {
                        Ptime = "EAN-14";
                    }
                }
                else
                {
                    if (entityfz.SizeIdList == "EAN-13")
                    {

                        Ptime = "EAN-13";
                    }

                }
                try
                {
                    // The product code is sent under @_CLLengthandBarType, and the fixed numbers
                    // below (unit rate 1, sale prices 5 and 6 set to 1, weight 3, the member
                    // flags) are always sent as shown, whatever the request holds.
                    condition["@_CLLengthandBarType"] = entityfz.PTypeID_;
                    condition["@_column"] = "'变更资料'";
                    condition["@_FullName"] = entityfz.FullName;
                    condition["@_NamePY"] = entityfz.NamePy;
                    condition["@_UserCode"] = entityfz.UserCode;
                    condition["@_PTStandard"] = entityfz.Standard;
                    condition["@_PTType"] = entityfz.Type;
                    condition["@_Area"] = entityfz.Area;
                    condition["@_Unit1"] = entityfz.Unit1;
                    condition["@_Unit2"] = entityfz.Unit2;
                    condition["@_UnitRate"] = "1";
                    condition["@_UnitRate2"] = entityfz.UnitRate2;
                    condition["@_SalePrice1"] = entityfz.SalePrice1;
                    condition["@_SalePrice2"] = entityfz.SalePrice2;
                    condition["@_SalePrice3"] = entityfz.SalePrice3;
                    condition["@_SalePrice4"] = entityfz.SalePrice4;
                    // Both entries test RetailPrice: when it is empty, @_LowPrice is also empty
                    // even if LowSalePrice was supplied.
                    condition["@_SalePrice"] = entityfz.RetailPrice == "" ? "" : entityfz.RetailPrice;
                    condition["@_LowPrice"] = entityfz.RetailPrice == "" ? "" : entityfz.LowSalePrice;
                    condition["@_SalePrice5"] = 1;
                    condition["@_SalePrice6"] = 1;
                    condition["@_Kg"] = 0;
                    condition["@_Memo"] = entityfz.Comment;
                    condition["@_SpellingCodes"] = entityfz.NamePy;
                    condition["@_Barcode"] = entityfz.Barcode;
                    condition["@_Sizegroupid"] = entityfz.Sizegroupid;
                    condition["@_PTypestr"] = shh;
                    condition["@_AutoIndex"] = 0;
                    condition["@_BarPlan"] = Ptime;
                    condition["@_PubilicBarCode"] = 0;
                    condition["@_SystemPromptPrice"] = 0;
                    condition["@_CostPrice"] = 0;
                    condition["@_BuyPrice"] = 0;
                    condition["@_PTyepstr"] = bartype;
                    condition["@_NoteForPurchase"] = 1;
                    condition["@_PurchaseDays"] = 0;
                    condition["@_SaleDays"] = 0;
                    condition["@_MaxStock"] = 0;
                    condition["@_MinStock"] = 0;
                    condition["@_SafeStock"] = 0;
                    condition["@_PTypeSort"] = 0;
                    // These two keys carry no "@_" prefix, unlike the other entries in the
                    // dictionary.
                    condition["PsTypeID"] = "";
                    condition["@_ColorIdList"] = entityfz.ColorIdList;
                    condition["@_SizeIdList"] = entityfz.SizeIdList;
                    condition["@_fenshunum"] = 0;
                    condition["@_marketnum"] = 0;
                    condition["@_storenum"] = 0;
                    condition["@_min"] = 0;
                    condition["Iapprove"] = iapprove;
                    condition["@_reservedfield1"] = "";
                    condition["@_reservedfield2"] = "";
                    condition["@_reservedfield3"] = "";
                    condition["@_reservedfield4"] = "";
                    condition["@_reservedfield5"] = "";
                    condition["@_BTypeID"] = entityfz.BTypeID_;
                    condition["@_PTypeWeight"] = 3;
                    condition["@_member1"] = 0;
                    condition["@_member2"] = 1;
                    condition["@_member3"] = 1;
                    condition["@_member4"] = 1;
                    condition["@_member5"] = 1;
                    condition["@_SalePrice1MBScore"] = 0;//返点率
                    condition["@_SalePrice2MBScore"] = 0;//积分额
                    condition["@_SalePrice3MBScore"] = 0;
                    condition["@_SalePrice4MBScore"] = 0;
                    condition["@_SalePrice5MBScore"] = 0;
                    condition["@_SalePrice6MBScore"] = 0;
                    condition["@_SalePrice7MBScore"] = 0;
                    condition["@_SalePrice8MBScore"] = 0;
                    condition["@_BarWeigh"] = 0;
                    condition["@_BarWeigh1"] = "";
                    condition["@_preferential"] = "";
                    condition["@_LowKCslTime"] = "";
                    
                    // fzBanUpdate and the BTypeID update share one empty catch, so if fzBanUpdate
                    // throws, BTypeID is not updated and the request still continues to the
                    // salesperson lookup.
                    changepriceTable = SQLDBManger.getDbHelper(DbName).sql_table_fzBanUpdate("@_ptc", changepriceTable, condition).Copy();
                    string sqlupdatePtype = "update Ptype set BTypeID='" + SqlValue(entityfz.BTypeID_) + "' where NumId='" + SqlValue(entityfz.PTypeID_) + "'";
                    int ipdateptype = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sqlupdatePtype);
                }
                catch { }
               
                #region 更新部门与审核状态ptype和referenceptype
                // Everything from here down to the image steps runs only when exactly one
                // Page_User row has this UserCode with a UserFullname equal to the product's
                // FullName. With zero or several matches the method returns "SUCCESS" after the
                // earlier updates.
                string strselectptype = @"select UserID,UserFullname from Page_User where UserCode='" + SqlValue(entityfz.UserCode) + "' and UserFullname='" + SqlValue(entityfz.FullName) + "'";
                DataTable dtselectptype = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(strselectptype).Tables[0];
                if (dtselectptype.Rows.Count == 1)
                {

                    // Counts Ptype rows with the requested PTypeId whose NumId differs from the
                    // matched user's UserID; any such row sets the message, and only the
                    // change-record insert is skipped.
                    string struserid = "select count(*) as PtypeCount from Ptype where NumId<>'" + SqlValue(dtselectptype.Rows[0][0].ToString()) + "' and PTypeId='" + SqlValue(entityfz.PTypeID_) + "' ";
                    DataTable dtuserid = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(struserid).Tables[0];
                    if (int.Parse(dtuserid.Rows[0][0].ToString()) > 0)
                    {
                        // This does not stop the method: the color, size, price and image steps
                        // below still run, and the message is returned at the end in place of
                        // "SUCCESS".
                        result = "此业务员存在系统中，不能添加！";
                    }
                    else
                    {
                        //货品资料变更记录
                        try
                        {
                            // A new dictionary replaces the fzBanUpdate conditions, so only the
                            // entries set here reach sql_table_runfz; its bool result is not
                            // checked.
                            condition = new Dictionary<string, object>();
                            condition["@_column"] = bartype;
                            condition["@_UserID"] = dtselectptype.Rows[0][0].ToString();
                            condition["@_BarPlan"] = Ptime;
                            condition["@_Barcode"] = entityfz.Barcode;
                            condition["@_ColorIdList"] = entityfz.ColorIdList.ToString() == "" ? "" : entityfz.ColorIdList.ToString();
                            condition["@_SizeIdList"] = string.IsNullOrEmpty(entityfz.SizeIdList) ? "" : entityfz.SizeIdList.ToString();
                            condition["@_SalePrice1MBScore"] = "";
                            condition["@_SalePrice2MBScore"] = "";
                            condition["@_SalePrice3MBScore"] = "";
                            condition["@_SalePrice4MBScore"] = "";
                            condition["@_SalePrice5MBScore"] = "";
                            condition["@_SalePrice6MBScore"] = "";
                            condition["@_SalePrice7MBScore"] = "";
                            condition["@_SalePrice8MBScore"] = "";
                            condition["@_Memo"] = "";
                            condition["@_Operator"] = "";
                            condition["@_PTStandard"] = "";
                            condition["@_BTypeID1"] = "";
                            bool isfzz = SQLDBManger.getDbHelper(DbName).sql_table_runfz("insert into (@_tablename) values(@_column,@_UserID,@_BarPlan,@_Barcode,@_ColorIdList,@_SizeIdList,@_Memo,@_Operator,@_BTypeID1,getdate())", condition);
                        }
                        catch
                        { }
                    }


                    #region 依条码更新颜色资料
                    try
                    {
                        // Because blank lists became "EAN-13" earlier, this test is true at this
                        // point, and an originally blank list updates ColorList rows whose BarCode
                        // is "EAN-13".
                        if (entityfz.ColorIdList.Trim().Length > 0)
                        {
                            if (entityfz.ColorIdList.Contains(","))
                            {
                                // Each comma-separated item moves matching ColorList rows from the
                                // user's UserID to the product's PTypeID. For example, "R01,B02"
                                // runs two updates, one for BarCode R01 and one for B02. Items are
                                // not trimmed, so "R01, B02" looks for " B02".
                                string[] str = entityfz.ColorIdList.Split(',');
                                for (int i = 0; i < str.Length; i++)
                                {
                                    int ikk = SQLDBManger.getDbHelper(DbName).ExecuteSql("update ColorList set PTypeID='" + SqlValue(entityfz.PTypeID_) + "',BarCode='" + SqlValue(str[i].ToString()) + "' where PTypeID='" + SqlValue(dtselectptype.Rows[0][0].ToString()) + "'  and  BarCode='" + SqlValue(str[i].ToString()) + "'");
                                }
                            }
                            else
                            {
                                // With no comma the whole list is one code and one update runs.
                                int ikk = SQLDBManger.getDbHelper(DbName).ExecuteSql("update ColorList set PTypeID='" + SqlValue(entityfz.PTypeID_) + "',BarCode='" + SqlValue(entityfz.ColorIdList) + "' where PTypeID='" + SqlValue(dtselectptype.Rows[0][0].ToString()) + "'  and  BarCode='" + SqlValue(entityfz.ColorIdList) + "'");
                            }
                        }

                    }
                    catch
                    { }
                    #endregion

                    #region 依条码更更新尺码资料
                    try
                    {
                        // Same steps as the color block, applied to SizeList; this block has its
                        // own catch, so a failed color update does not stop the size updates.
                        if (entityfz.SizeIdList.Trim().Length > 0)
                        {
                            if (entityfz.SizeIdList.Contains(","))
                            {
                                string[] str = entityfz.SizeIdList.Split(',');
                                for (int i = 0; i < str.Length; i++)
                                {
                                    int ikk = SQLDBManger.getDbHelper(DbName).ExecuteSql("update SizeList set PTypeID='" + SqlValue(entityfz.PTypeID_) + "',BarCode='" + SqlValue(str[i].ToString()) + "' where PTypeID='" + SqlValue(dtselectptype.Rows[0][0].ToString()) + "'  and  BarCode='" + SqlValue(str[i].ToString()) + "'");
                                }
                            }
                            else
                            {
                                int ikk = SQLDBManger.getDbHelper(DbName).ExecuteSql("update SizeList set PTypeID='" + SqlValue(entityfz.PTypeID_) + "',BarCode='" + SqlValue(entityfz.SizeIdList) + "' where PTypeID='" + SqlValue(dtselectptype.Rows[0][0].ToString()) + "'  and  BarCode='" + SqlValue(entityfz.SizeIdList) + "'");
                            }
                        }

                    }
                    catch
                    { }
                    #endregion

                    #region 货品资料在各公司变更记录
                    try
                    {
                        condition = new Dictionary<string, object>();
                        // The product code goes in under @_tablename and is used as the PTypeID
                        // value of the new ptypecomp row with CompID1 set to 1.
                        condition["@_tablename"] = entityfz.PTypeID_;
                        bool isfzz = SQLDBManger.getDbHelper(DbName).sql_table_runfz("insert into ptypecomp(PTypeID,CompID1)values(@_tablename,1) ", condition);
                        #region 价格
                        // Each non-empty price writes one Ptypecomp column, whose name is passed
                        // in @_column padded with spaces, and the value is passed in @_memo. Empty
                        // prices leave their column as it was.
                        if (entityfz.RetailPrice != "")
                        {
                            condition = new Dictionary<string, object>();
                            condition["@_column"] = " FranchiserSalePrice ";
                            condition["@_tablename"] = entityfz.PTypeID_;
                            condition["@_memo"] = entityfz.RetailPrice;
                            bool isfzzz = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("update Ptypecomp SET  @_column=@_memo   where PTypeID=@_tablename", condition);
                        }
                        if (entityfz.SalePrice1 != "")
                        {
                            condition = new Dictionary<string, object>();
                            condition["@_column"] = " SalePrice1 ";
                            condition["@_tablename"] = entityfz.PTypeID_;
                            condition["@_memo"] = entityfz.SalePrice1;
                            bool isfzzz = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("update Ptypecomp SET  @_column=@_memo   where PTypeID=@_tablename", condition);
                        }
                        if (entityfz.SalePrice2 != "")
                        {
                            condition = new Dictionary<string, object>();
                            condition["@_column"] = " SalePrice2 ";
                            condition["@_tablename"] = entityfz.PTypeID_;
                            condition["@_memo"] = entityfz.SalePrice2;
                            bool isfzzz = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("update Ptypecomp SET  @_column=@_memo   where PTypeID=@_tablename", condition);
                        }
                        if (entityfz.SalePrice3 != "")
                        {
                            condition = new Dictionary<string, object>();
                            condition["@_column"] = " SalePrice3 ";
                            condition["@_tablename"] = entityfz.PTypeID_;
                            condition["@_memo"] = entityfz.SalePrice3;
                            bool isfzzz = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("update Ptypecomp SET  @_column=@_memo   where PTypeID=@_tablename", condition);
                        }
                        if (entityfz.SalePrice4 != "")
                        {
                            condition = new Dictionary<string, object>();
                            condition["@_column"] = " SalePrice4 ";
                            condition["@_tablename"] = entityfz.PTypeID_;
                            condition["@_memo"] = entityfz.SalePrice4;
                            bool isfzzz = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("update Ptypecomp SET  @_column=@_memo   where PTypeID=@_tablename", condition);
                        }
                        if (entityfz.SalePrice5 != "")
                        {
                            condition = new Dictionary<string, object>();
                            condition["@_column"] = " SalePrice5 ";
                            condition["@_tablename"] = entityfz.PTypeID_;
                            condition["@_memo"] = entityfz.SalePrice5;
                            bool isfzzz = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("update Ptypecomp SET  @_column=@_memo   where PTypeID=@_tablename", condition);
                        }
                        if (entityfz.SalePrice6 != "")
                        {
                            condition = new Dictionary<string, object>();
                            condition["@_column"] = " SalePrice6 ";
                            condition["@_tablename"] = entityfz.PTypeID_;
                            condition["@_memo"] = entityfz.SalePrice6;
                            bool isfzzz = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("update Ptypecomp SET  @_column=@_memo   where PTypeID=@_tablename", condition);
                        }
                        // Every call here shares the catch below, so if any call throws, the
                        // remaining price updates are skipped.
                        if (entityfz.BuyPrice1 != "")
                        {
                            condition = new Dictionary<string, object>();
                            condition["@_column"] = " BuyPrice1 ";
                            condition["@_tablename"] = entityfz.PTypeID_;
                            condition["@_memo"] = entityfz.BuyPrice1;
                            bool isfzzz = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("update Ptypecomp SET  @_column=@_memo   where PTypeID=@_tablename", condition);
                        }
                        #endregion
                    }
                    catch { }
                    #endregion


                    // An empty Img skips both image blocks. A null Img is not equal to "" and
                    // enters them, where decoding throws and each block's catch swallows it.
                    if (entityfz.Img != "")
                    {
                        #region 更新经营部颜色资料的图片
                        try
                        {
                            // Decoding the Base64 text and loading it as a Bitmap throws for
                            // invalid data, which ends this block through the outer catch at its
                            // end.
                            byte[] bt = Convert.FromBase64String(entityfz.Img);   //所以这里的参数是你存储图片的Base64编码字符  
                            MemoryStream stream = new MemoryStream(bt);
                            System.Drawing.Bitmap mp = (System.Drawing.Bitmap)System.Drawing.Image.FromStream(stream);
                            string path = HttpRuntime.AppDomainAppPath + "ImgUpload";
                            if (!Directory.Exists(path))
                            {
                                DirectoryInfo directoryinfo = Directory.CreateDirectory(path);
                            }
                            // The file name is FullName followed by UserCode plus ".jpg". strPath
                            // is built from the application root and savePath from MapPath, and
                            // both must resolve inside the ImgUpload folder.
                            string strPath = HttpRuntime.AppDomainAppPath + "\\ImgUpload\\" + entityfz.FullName + entityfz.UserCode + ".jpg";
                            string strpath1 = @"\ImgUpload\" + entityfz.FullName + entityfz.UserCode + ".jpg";
                            string imgFolder = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                            string savePath = HttpContext.Current.Server.MapPath(strpath1);
                            // If either resolved path falls outside the ImgUpload folder, the
                            // bitmap is released and the thrown ArgumentException is swallowed by
                            // this block's catch, so no file is written and the album row is not
                            // changed.
                            if (!Path.GetFullPath(strPath).StartsWith(imgFolder, StringComparison.OrdinalIgnoreCase)
                                || !Path.GetFullPath(savePath).StartsWith(imgFolder, StringComparison.OrdinalIgnoreCase))
                            {
                                mp.Dispose();
                                throw new ArgumentException("Invalid image file name.");
                            }
                            // The bitmap is written at savePath and the bytes are then read back
                            // from strPath, which only works when both paths name the same file;
                            // if it is missing, the FileStream open throws and the block ends.
                            mp.Save(savePath);
                           
                            mp.Dispose();
                            FileStream fsimg = new FileStream(strPath, FileMode.Open);
                            byte[] byimg = new byte[fsimg.Length];
                            BinaryReader rdimg = new BinaryReader(fsimg);
                            // The whole file is read into byimg, and byimg is what the album row
                            // below stores.
                            byimg = rdimg.ReadBytes(Convert.ToInt32(fsimg.Length));
                            rdimg.Close();
                            fsimg.Close();
                         
                            try
                            {
                                // Looks for the album row with Id 1 for this product: an existing
                                // row has its bytes and DetailTime replaced, otherwise a new row
                                // with Id 1 is inserted.
                                string strselectDtypeImage = "select Top 1 *  from " + "Rs_ImageAblumPtype" + " where PTypeID='" + SqlValue(entityfz.PTypeID_) + "' and Id=" + "1" + "";
                                DataTable dtselect = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(strselectDtypeImage).Tables[0];
                                if (dtselect.Rows.Count > 0)
                                {
                                    strselectDtypeImage = "update " + "Rs_ImageAblumPtype" + " set Grapbytes=@_C9B14F93C8A0CBD4FC24D82619C081E4,DetailTime=getdate()  where PTypeID='" + SqlValue(entityfz.PTypeID_) + "' and Id=" + "1" + "";
                                }

                                else
                                    strselectDtypeImage = string.Format("Insert into Rs_ImageAblumPtype(PTypeID,Grapbytes,DetailTime,Id) values('{0}',@_C9B14F93C8A0CBD4FC24D82619C081E4,getdate(),{1})", SqlValue(entityfz.PTypeID_), 1, DateTime.Now.ToString());
                                // Writre receives the SQL text together with the file bytes read
                                // above; its own catch keeps a failure here from reaching the
                                // outer image catch.
                                int ikk = SQLDBManger.getDbHelper(DbName).Writre(strselectDtypeImage, byimg);
                            }
                            catch { }
                        }
                        catch (Exception)
                        {

                        }
                        #endregion

                        #region 更新经营部颜色资料的图片
                        try
                        {
                            // The Base64 text is decoded again because the earlier array belongs
                            // to the first block; this copy is stored exactly as received, not the
                            // file written by Save.
                            byte[] bt = Convert.FromBase64String(entityfz.Img);   //所以这里的参数是你存储图片的Base64编码字符  
                            System.Data.SqlClient.SqlParameter[] parameters = {
                                                  new System.Data.SqlClient.SqlParameter("@_Img", bt)};
                            // PicDate is set first in its own statement, so if the image update
                            // below fails, PicDate has still changed.
                            string strupdatesql2 = @"update Ptypecomp set PicDate=getdate() where PTypeId='" + SqlValue(entityfz.PTypeID_) + "'";
                            int iexcute2 = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(strupdatesql2);

                            string strselectDtypeImage = @"update Ptypecomp set PTypeimage= @_Img where PTypeID='" + SqlValue(entityfz.PTypeID_) + "' or PTypeID='" + SqlValue(entityfz.PTypeID_) + "'";
                            // The decoded bytes are bound through the @_Img SqlParameter rather
                            // than being placed in the SQL text.
                            int ikk = SQLDBManger.getDbHelper(DbName).ExecuteSql(strselectDtypeImage.ToString(), parameters);


                        }
                        catch { }
                        #endregion
                    }
                }


                #endregion

            }
            catch
            { return "更新失败！"; }
            #region 成功

            // An empty result means no check set a message, so the caller gets "SUCCESS";
            // otherwise the stored message is returned.
            result = result == "" ? "SUCCESS" : result;
            return result;
            #endregion
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal: a'b becomes
        /// a''b. A null passes through unchanged, and string concatenation then inserts it as an
        /// empty string.
        /// </summary>
        private static string SqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
