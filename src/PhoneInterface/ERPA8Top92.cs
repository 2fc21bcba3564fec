/*
 * Adds customers, lists expense and customer-type categories, and finds bills awaiting approval,
 * each against the database that SQLDBManger.getDbHelper returns for DbName. AddBtype fills a
 * parameter dictionary and passes it to sql_table_cm. It then looks up the terminal ID by customer
 * code and name, and passes that ID on to save the customer's detail, coordinates and area. The
 * edition-specific BasePhoneInterface and the inherited helpers do that saving. The two category
 * lists share one query and differ only in type flag and check code. GetNoApproved turns bill-type
 * names into IDs before it calls a stored procedure.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using DBUtility.DBManager;
using Newtonsoft.Json;

namespace DBUtility.PhoneInterface
{
    #region Src
     /// <summary>
    /// 标签:添加客户,修改add,update
    /// </summary>
    #endregion
    public class ERPA8Top92:ERPA8Top91
    {
        public ERPA8Top92()
		{}
		#region 添加客户

        #region Maxs
          /// <summary>
        /// ERPA8_add_Btype 添加客户
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="Parid">添加人</param>
        /// <param name="UserCode">客户编码</param>
        /// <param name="FullName">名称</param>
        /// <param name="TelAndAddress">地址</param>
        /// <param name="LinkMan1">联系人</param>
        /// <param name="LinkMobile1">手机</param>
        /// <param name="LinkTel1">座机</param>
        /// <param name="LinkComment1">备注</param>
        /// <param name="Image1">客户图片1</param>
        /// <param name="Image2">客户图片2</param>
        /// <param name="Image3">客户图片3</param>
        /// <param name="Longitude">客户详情界面的经度</param>
        /// <param name="Latitude">客户详情界面的纬度</param>
        /// <param name="Distance">定位-事件-Distance</param>
        /// <param name="pricetype">提交的客户默认单据价格类型</param>
        /// <param name="UpdateReason">修改客户理由</param>
        /// <param name="ETypeID">业务员ETypeID</param>
        /// <param name="LineID">区域选择保存后是否直接覆盖对应的区域</param>
        /// <param name="loginid">登录人ID</param>
        /// <param name="GatherBTypeID">收款客户ID</param>
        #endregion
        public override string AddBtype(string DbName, string editionname, string Parid, string UserCode, string FullName, string TelAndAddress, string LinkMan1, string LinkMobile1, string LinkTel1, string LinkComment1, string pricetype, string ETypeID, string UpdateReason, string Image1, string Image2, string Image3, string Longitude, string Latitude, string Distance, string LineID, string loginid, string GatherBTypeID)
        {
            // Keys are SQL parameter names for sql_table_cm. Most carry fixed defaults or empty
            // strings, and only a few take caller arguments.
            Dictionary<string, object> d = new Dictionary<string, object>();

            // DTPam starts empty and is replaced by a copy of the table that sql_table_cm returns.
            DataTable DTPam = new DataTable();
            //修改理由
            d["@UpdateReason"] = Parid;
            //1
            d["@EditionType"] = "1";
            //4A名称
            d["@BTypeName"] = UserCode;
            //执行名称
            d["@FullName"] = FullName;
            //名称
            d["@ShortName"] = FullName.Length > 6 ? FullName.Substring(0, 6) : FullName;

            //RetailPrior 零售价 PriceType_2
            d["@RetailPrior"] = String.Empty;
            //TelAndAddress
            d["@TelAndAddress"] = TelAndAddress;

            //公司国家
            d["@QCCountry"] = string.Empty;
            //Email1
            d["@Email1"] = string.Empty;
            //首批批发价 PriceType_0 [批发2]
            d["@WholeSalePrior"] = String.Empty;
            //制单人名称
            d["@Parid"] = String.Empty;
            //1
            d["@BlockKind"] = "1";

            // SearchKind1, RetailPriorVIP and LinkIDOne get the same fixed values for every
            // customer added here.
            d["@SearchKind1"] = "1";
            //备注
            d["@RefLinkComment1"] = LinkComment1;

            d["@RetailPriorVIP"] = "1";

            d["@LinkIDOne"] = "0";

            //链接类型 1电话, 2传真
            d["@LinkKind1"] = "1";
            //默认链接
            d["@IsDefLink1"] = "1";
            //链接电话 座机
            d["@LinkTel1"] = LinkTel1;
            //备用联系方式 =""
            d["@LinkMobileTwo"] = string.Empty;
            //默认订货人姓名 =""
            d["@DefaultLinkMan"] = string.Empty;
            //备用联系电话 =""
            d["@LinkTelTwo"] = string.Empty;
            // These placeholder keys get no caller input and are always sent as empty strings.
            d["@SortField4"] = string.Empty;
            d["@RefVarField"] = string.Empty;
            d["@ShortName2"] = string.Empty;
            d["@RefLinkComment2"] = string.Empty;
            //联系人
            d["@LinkMan1"] = LinkMan1;

            //默认机构编码
            d["@DefSobID"] = "1";

            //更新时间 请传空
            d["@LastUpdate"] = String.Empty;

            //备用联系人姓名 ="" //备用
            d["@SortField7"] = string.Empty;
            //站点留言 ="" //备用
            d["@SortField9"] = string.Empty;
            //默认商铺名称 ="" //备用
            d["@ChequeSettleKind"] = string.Empty;
            //手机
            d["@LinkMobile1"] = LinkMobile1;
            //默认地址 地址功能使用
            d["@AdressID"] = string.Empty;
            //网络地址 备用
            d["@Website"] = string.Empty;
            //单次联系时间（分钟） 备用
            d["@TaxKind1"] = string.Empty;
            //最大联系时间（分钟） 备用
            d["@TaxKind2"] = string.Empty;
            d["@ShortName8"] = string.Empty;
            // Across the ExtField keys, ExtField1 and ExtField7 to ExtField14 are '1', ExtField2
            // is '0', and ExtField3 to ExtField6 and ExtField15 are empty.
            d["@ExtField1"] = "1";
            d["@ExtField2"] = "0";
            d["@ShortName6"] = string.Empty;
            d["@ShortName5"] = string.Empty;
            d["@ShortName4"] = string.Empty;
            d["@ShortName3"] = string.Empty;
            d["@ExtField3"] = string.Empty;
            d["@ExtField4"] = string.Empty;
            d["@ExtField5"] = string.Empty;
            d["@ExtField6"] = string.Empty;
            //创建时间
            d["@BillDate"] = DateTime.Now.ToString();
            d["@ExtField7"] = "1";
            d["@ExtField8"] = "1";
            //拼音
            d["@PinYin"] = GetChineseSpell.Convert(FullName);
            d["@ExtField9"] = "1";
            //审批人ID  审批时会更新 
            d["@RefVarField2"] = "";
            d["@ExtField10"] = "1";
            //经办人ID 
            d["@RefVarField1"] = "";
            d["@ExtField11"] = "1";
            //终端定位表ID
            d["@LinkMan2"] = "";
            //简称缩写9 发货格式
            d["@ShortName9"] = "";
            //IDKeyName
            d["@RefVarField3"] = "";
            d["@ExtField12"] = "1";
            //收款客户ID
            d["@GatherBTypeID"] = GatherBTypeID;
            d["@ExtField13"] = "1";
            d["@ExtField14"] = "1";
            d["@ExtField15"] = "";

            // The select, the empty table and the dictionary go to sql_table_cm, and its result is
            // copied. Everything after runs only when that copy has at least one row. Otherwise i
            // stays empty and an empty string is returned.
            DTPam = DBManager.SQLDBManger.getDbHelper(DbName).sql_table_cm(@"select top 0 * from t_btype", DTPam, d).Copy();
            // i holds the terminal ID for the new customer and is the method's return value.
            string i = "";
            if (DTPam.Rows.Count > 0)
            {
                // Takes the lowest AC8E700 whose XF_AM83390 row matches the given code and full
                // name with AM83410 equal to 2. SqlText doubles any quote in both values, so a
                // name like O'Neil stays inside its literal.
                i = DBManager.SQLDBManger.getDbHelper(DbName).sqltoname("select  top 1 AC8E700 from XF_AC8E700 where AM83390 in ( select AM83390 from XF_AM83390 where AM83390='" + SqlText(UserCode) + "' and AM83850='" + SqlText(FullName) + "' and AM83410=2 ) order by AC8E700 ", 0);

                //更新终端收款客户ID
                if (GatherBTypeID == "")
                    {
                        // With no collection customer given, the terminal's AC47500 is set to the
                        // terminal's own ID. This runs before the i == "0" check below. passIn
                        // holds the affected row count and is not read.
                        int passIn = DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql("update XF_AC8E700 set AC47500='" + i + "' where AC8E700='" + i + "'");
                    }

                // Any exception from the follow-up steps is caught and dropped. The caller still
                // gets i even if saving the detail, coordinates or area fails part way.
                try
                {

                    // A result of "0" skips every follow-up step and is returned as it is.
                    if (i == "0")
                    {
                        //add错误；
                    }
                    else
                    {
                        // The edition name picks the BasePhoneInterface used for the existence
                        // check and the update. The insert path below calls this class's inherited
                        // method instead.
                        BasePhoneInterface ph = PhoneInterfaceManger.getPhoneInterfaceVersion(editionname);
                        //2在修改之前  UpdateCustomerifexists存在客户更新终端         
                        if (ph.UpdateCustomerifexists(DbName, i))
                        {
                            // Updates the existing detail record. TelAndAddress and LinkMobile1
                            // are each passed twice, and the boolean result is not used.
                            if (ph.UpdateCustomerupdate(DbName, i, loginid, TelAndAddress, TelAndAddress, UpdateReason, LinkMan1, LinkMobile1, Image1, Image2, Image3, Longitude, Latitude, Distance, LineID, FullName, LinkMobile1, pricetype))
                            {
                            }
                        }
                        else
                        {
                            // With no existing detail, inserts one with an empty string as the
                            // second argument and loginid passed twice. The result is ignored.
                            if (UpdateCustomerinsertdatashenhe(DbName, "", i, loginid, TelAndAddress, TelAndAddress, UpdateReason, LinkMan1, LinkMobile1, Image1, Image2, Image3, Longitude, Latitude, Distance, LineID, loginid, FullName, LinkMobile1))
                            {
                            }
                        }
                        // Coordinates are saved only when Longitude is non-empty, and Latitude is
                        // not checked on its own. A null Longitude throws on ToString and lands in
                        // the catch.
                        if (Longitude.ToString() != "")
                        {
                            bool sdlat = savedata(DbName, i, Longitude, Latitude);
                        }
                        // Links the new terminal to the area only for a non-empty LineID. sdlat is
                        // not read in either block.
                        if (!string.IsNullOrEmpty(LineID))
                        {
                            bool sdlat = insertnewbtypeid(DbName, i, LineID, loginid);
                        }
                    }
                }
                catch
                {//add错误；  
                }
                }

                // Returns the found ID, "0", or an empty string when sql_table_cm gave no rows.
                return i;
        }

        #region Max
        /// <summary>
        /// 费用类型_获取
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="strWhere"></param>
        #endregion
        public override DataTable GetFeiYongCYList(string DbName, string strWhere)
        {
            string strsql = "";
            // The parent name column is found by taking the part of TCCode before the first '-'.
            // In SQL Server, SUBSTRING starting at 0 returns CHARINDEX-1 characters, so 'A01-05'
            // (dash at 4) gives 'A01'. A code with no '-' gives an empty prefix, so
            // CYListCodeAndName comes back NULL. Only TCodeFlag '6' rows with a '#36#' check
            // instance are listed, one row per type, and strWhere is not applied.
            strsql = @"select 
TCCode as CYListID,
TCName as CYListName,
d.TCCodeANDName as CYListCodeAndName 
from t_CYClass  a
left join ( select EVarField3 as EVarField3_lst,max(InstancedByID) as InstancedByID from AA_EVarCheckInst where EVarField1 ='#36#' group by EVarField3)f
 on f.EVarField3_lst=a.TCCode
 left join (select  c.TCName as TCCodeANDName,c.TCCode as TCCodeANDCode from t_CYClass c )d
 on d.TCCodeANDCode = (substring(a.tcCode,0,CHARINDEX('-',a.tCCode)))
 where a.TCodeFlag='6'
 and  isnull(InstancedByID,0) > 0  
 ";
                           //只能选择费用类型#36#



            DataTable DT = new DataTable();
            // The SQL is fixed text with no parameters, so the table that sql_table returns is the
            // same for any caller.
            DT = DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strsql.ToString(), DT);
            return DT;
        }

        #region Max
        /// <summary>
        /// 客户类型_获取
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="strWhere"></param>
        #endregion
        public override DataTable GetATypeCYList(string DbName, string strWhere)
        {
            string strsql = "";
            // Same parent lookup as the expense list, but for TCodeFlag '5'. Rows are kept only if
            // a '#18#' check instance with InstancedByID above 0 exists, one row per type.
            strsql = @"select 
TCCode as CYListID,
TCName as CYListName,
d.TCCodeANDName as CYListCodeAndName 
from t_CYClass  a
left join ( select EVarField3 as EVarField3_lst,max(InstancedByID) as InstancedByID from AA_EVarCheckInst where EVarField1 ='#18#' group by EVarField3)f
 on f.EVarField3_lst=a.TCCode
 left join (select  c.TCName as TCCodeANDName,c.TCCode as TCCodeANDCode from t_CYClass c )d
 on d.TCCodeANDCode = (substring(a.tcCode,0,CHARINDEX('-',a.tCCode)))
 where a.TCodeFlag='5'
 and  isnull(InstancedByID,0) > 0  
 ";
            //只能选择客商类型#18#
            

            

            DataTable DT = new DataTable();
            // As with the expense list, a code without '-' yields a NULL CYListCodeAndName, and
            // strWhere never reaches the SQL.
            DT = DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strsql.ToString(), DT);
            return DT;
        }

        #region Max
        /// <summary>
        /// 查询未审批单据
        /// </summary>
        #endregion
        public override DataTable GetNoApproved(string DbName, string STypeID_, string OperatorId, string StartDate, string EndDate, string BillCode, string BillTypeID, string Comment, string AudState)
        {
            // GetBillTypeid looks up the incoming name for this edition. On a blank result the raw
            // BillTypeID is kept, and "全部" becomes an empty filter. Otherwise the looked-up value
            // replaces BillTypeID.
            string BillType = Billtype.GetBillTypeid(BillTypeID, EditionName);
            if (string.IsNullOrEmpty(BillType.Trim()))
            {
                if (BillTypeID == "全部")
                {
                    BillTypeID = "";
                }
                BillType = BillTypeID;
            }
            else
            {
                BillTypeID = BillType;
            }

            // The checks below compare against BillTypeID after the lookup above. For example,
            // when the lookup returns blank for "比例下单", the raw name is kept and becomes "15235".
            if (!string.IsNullOrEmpty(BillTypeID) && BillTypeID == "请购收货")
            {
                BillTypeID = "15884";
                //BB80 请购收货
            }
            if (!string.IsNullOrEmpty(BillTypeID) && BillTypeID == "详情下单")
            {
                BillTypeID = "16010";
                //AE01 。应该使用15903 西服详情下单
            }

            // 西服品类单据 and 请购下单 are assigned their own value, so the procedure receives them as text
            // names rather than numeric IDs.
            if (!string.IsNullOrEmpty(BillTypeID) && BillTypeID == "西服品类单据")
            {
                BillTypeID = "西服品类单据";
            }

            if (!string.IsNullOrEmpty(BillTypeID) && BillTypeID == "请购下单")
            {
                BillTypeID = "请购下单";
            }

            if (!string.IsNullOrEmpty(BillTypeID) && BillTypeID == "专型下单")
            {
                BillTypeID = "16045";
                //3 专项下单dz80
            }

            if (!string.IsNullOrEmpty(BillTypeID) && BillTypeID == "比例下单")
            {
                BillTypeID = "15235";
                //54 AG75今日下单
            }

            if (!string.IsNullOrEmpty(BillTypeID) && BillTypeID == "进销存比例下单")
            {
                BillTypeID = "15238";
                //55 AG70 进销存比例下单
            }
            // Eight parameters go to app_BillForAuditToPhone by name. An empty BillTypeID is sent
            // as an empty string, which is how "全部" reaches the procedure.
            SqlParameter[] param = new SqlParameter[8];
            param[0] = new SqlParameter("@AM83390", OperatorId);
            param[1] = new SqlParameter("@OrderDateStart", StartDate);
            param[2] = new SqlParameter("@OrderDateFinish", EndDate);
            param[3] = new SqlParameter("@OrderBillNo", BillCode);
            param[4] = new SqlParameter("@BillTypeID", BillTypeID);
            param[5] = new SqlParameter("@Terminal", STypeID_);
            param[6] = new SqlParameter("@Comment", Comment);
            param[7] = new SqlParameter("@AudState", AudState);
            DataTable DT = new DataTable();
            return DBManager.SQLDBManger.getDbHelper(DbName).RunProcedure(@"dbo.app_BillForAuditToPhone", param, DT);
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted SQL literal, as Li's becomes
        /// Li''s. A null value is returned unchanged.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
	#endregion
}
