/*
 * Adds customers and serves product, customer, size, colour, barcode and unit lists for one
 * phone-interface variant, always through the per-database helper returned by
 * DBManager.SQLDBManger.getDbHelper(DbName). The list methods build a SELECT statement, usually by
 * appending the caller's strWhere after "1=1", and return the resulting DataTable. AddBtype runs
 * in a fixed order: it calls the insert procedure, resolves the new customer's ID, writes the
 * update or review record, saves coordinates, and finally links the customer to a route line.
 * PhoneInterfaceManger.ReturnShare and ReturnEdition act as sentinel return values shared with
 * callers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
namespace DBUtility.PhoneInterface
{
    internal partial class SolnoRenPhoneInterface : BasePhoneInterface
    {
        /// <summary>
        /// 新增客户
        /// </summary>
        /// <param name="DbName">数据库名称</param>
        /// <param name="editionname">手机回传来的版本</param>
        public override String AddBtype(String DbName, String editionname, String Parid, String UserCode, String FullName, String TelAndAddress, String LinkMan1, String LinkMobile1, String LinkTel1, String LinkComment1, String pricetype, String ETypeID, String UpdateReason, String Image1, string Image2, string Image3, string Longitude, string Latitude, string Distance, string LineID, string loginid, string GatherBTypeID)
        {
            // Field values handed with Parid to the insert procedure; only name, code, address,
            // phones, contact and comment come from the caller, the rest are fixed empty or zero
            // defaults.
            Dictionary<String, object> Dic = new Dictionary<string, object>();
            DataTable dtBtypeId = new DataTable();
            Dic["FullName"] = FullName;//全称
            Dic["UserCode"] = UserCode;//编码（后台不能自己生成，客户端最大值）
            Dic["ShortName"] = FullName;//简称
            Dic["ShortNameEx"] = GetChineseSpell.Convert(FullName);//拼音
            Dic["TelAndAddress"] = TelAndAddress;//地址
            Dic["TelOnclick"] = LinkTel1;//电话号码
            Dic["Mobile"] = LinkMobile1;//移动电话
            Dic["Fax"] = String.Empty;//传真
            Dic["WXNumber"] = String.Empty;//微信
            Dic["Bank"] = String.Empty;//开户行
            Dic["Bank1"] = String.Empty;//开户行1
            Dic["LinkMan1"] = LinkMan1;//联系人
            // The caller's LinkMobile1 is stored under Mobile above; this key is always sent
            // empty.
            Dic["LinkMobile1"] = String.Empty;//联系人手机
            Dic["swich"] = String.Empty;//自定义1
            Dic["WebSite"] = "http://";//网址
            Dic["Email"] = "";//邮箱
            Dic["Bank2"] = "";//开户行2
            Dic["@OTypeName"] = "客户";//隶属类别
            Dic["ATypeID"] = String.Empty;//隶属类别ID
            Dic["@RtID"] = "";//开票类型
            Dic["@RtTypeName"] = "";
            Dic["Content"] = LinkComment1;//备注
            Dic["Honorary"] = "";//称号
            Dic["InTaxRate"] = 0;//销售税率
            Dic["FrequentPTypeRange"] = 0;//常用品名范围
            Dic["NotifyOverheadendDays"] = 0;//逾期几天提醒
            Dic["NotifyOverheadTimes"] = 0;//提醒次数
            Dic["NotifyOverheadNoPause"] = 0;//没有备注才停止
            Dic["idate"] = 0;//客户回访天数
            Dic["ldate"] = 0;//最近客户回访时间
            // Only the exact text "批发客户" is remapped, e.g. "批发客户" becomes "销售价" while "零售价" passes
            // through unchanged; the remapped value is also what UpdateCustomerupdate receives
            // below.
            if (pricetype == "批发客户") {//默认客户价格：
                pricetype = "销售价";//这里传回批发客户，插入客户表的价格是销售价
            }
            Dic["@SellTypeName"] = pricetype;//默认客户价格
            Dic["IsBizPartnerQC"] = String.Empty;
            Dic["TenderArea"] = String.Empty;//投标区域
            Dic["HelpCode"] = String.Empty;//助记码
            Dic["KDPayTypeAmt"] = 0d;//快递付款方式/金额
            Dic["IndexFieldsInfo"] = "不显示客户余额，订单，配送，联系记录";//显示选项
            Dic["ReturnPoint"] = 0;
            Dic["ATypeIsCalculate"] = 0;//隶属类别核算
            Dic["DefSetInfo"] = 100;
            Dic["BillNo"] = 100;
            Dic["Date1"] = 0;
            Dic["CarNumber"] = "";//车牌号
            Dic["CarBrand"] = "";//车型
            Dic["CustomerPropertyDesc"] = "";//客户属性
            Dic["AccountOpenYear"] = "";//开户年份
            Dic["ContactObj"] = "";//联系对象
            Dic["IsSto"] = 0;//自动生成客户编码：0 否，1 是
            string BtypeId = "";
            // Copy() gives a table that is independent of the helper's result; only the first cell
            // of its first row is read.
            dtBtypeId = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table_fz("InsBtypedataSC_LZJ", dtBtypeId, Dic, Parid).Copy();//调用存储过程插入客户
            if (dtBtypeId.Rows.Count > 0)
            {
                // A first cell equal to Parid makes the result the ReturnShare sentinel, which
                // skips all follow-up work below; if no row comes back, BtypeId stays "" and the
                // follow-up still runs with an empty ID.
                if (dtBtypeId.Rows[0][0].ToString() == Parid)
                {
                    BtypeId = PhoneInterfaceManger.ReturnShare;
                }
                else
                {
                    // Looks the new ID up by code and full name, doubling quotes so that O'Neil is
                    // matched as O''Neil; a null code or name is compared as an empty string.
                    BtypeId = DBManager.SQLDBManger.getDbHelper(DbName).sqltoname("select BTypeID from BTYPE where UserCode='" + (UserCode ?? "").Replace("'", "''") + "' and FullName='" + (FullName ?? "").Replace("'", "''") + "'", 0);
                }
            }
            // Any exception in the follow-up steps is swallowed, so BtypeId is returned whether or
            // not these records were written.
            try
            {
                if (BtypeId != PhoneInterfaceManger.ReturnShare)
                {
                    // The existence check and the update use the implementation chosen by
                    // editionname, while the insert in the else branch uses this class's own
                    // method.
                    BasePhoneInterface instance = PhoneInterfaceManger.getPhoneInterfaceVersion(editionname);
                    if (instance.UpdateCustomerifexists(DbName, BtypeId))
                    {//先判断客户是否存在，存在---修改；不存在--插入;客户表存在就修改
                        // The boolean results of both branches are ignored.
                        if (instance.UpdateCustomerupdate(DbName, BtypeId, loginid, TelAndAddress, TelAndAddress, UpdateReason, LinkMan1, LinkMobile1, Image1, Image2, Image3, Longitude, Latitude, Distance, LineID, FullName,LinkMobile1, pricetype))
                        {

                        }
                    }
                    else
                    {
                        //客户信息审核表操作同第一点
                        if (UpdateCustomerinsertdatashenhe(DbName, "", BtypeId, loginid, TelAndAddress, TelAndAddress, UpdateReason, LinkMan1, LinkMobile1, Image1, Image2, Image3, Longitude, Latitude, Distance, LineID, loginid, FullName, LinkMobile1))
                        {

                        }
                    }
                    // A null Longitude throws here, the catch swallows it, and the coordinate and
                    // line steps are skipped.
                    if (Longitude.ToString() != "")
                    {
                        bool Flag = savedata(DbName, BtypeId, Longitude, Latitude);//保存拜访开始信息
                    }
                    // Links the customer to the route line only when a line ID was sent.
                    if (!string.IsNullOrEmpty(LineID))
                    {
                        bool flag = insertnewbtypeid(DbName, BtypeId, LineID, loginid);
                    }
                }
            }
            catch { }
            // The result is the ReturnShare sentinel, the looked-up BTypeID, or "" when the
            // procedure returned no rows.
            return BtypeId;
        }

        /// <summary>
        /// 客商按商品自动取价格
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="PTypeID"></param>
        /// <param name="BTypeID"></param>
        /// <param name="STYPEID"></param>
        /// <returns></returns>
        public override DataTable GetPriceTrackOnLine(string DbName, string PTypeID, string BTypeID,string STYPEID)
        {
            DataTable dt = new DataTable();
            // Turns a comma list into quoted IN items, e.g. A,B becomes 'A','B' after the next
            // line, and O'K becomes 'O''K'.
            PTypeID = PTypeID.Replace("'", "''").Replace(",","','");//-- {PTypeID替换，成','（用于sp替换掉表达式，以数组形式达到sql的in语句）}
            PTypeID = "'" + PTypeID + "'";//-- {两侧用单号包裹}
            // Returns the ten sale price columns of PriceCommon for one customer and the requested
            // products, one row per matching PTypeID; STYPEID is not used.
            string sql = "select SaleSPrice1,SaleSPrice2,SaleSPrice3,SaleSPrice4,SaleSPrice5,SaleSPrice6,SaleSPrice7,SaleSPrice8" +
                         ",SaleSPrice9,SaleSPrice10 from PriceCommon where BTypeID = '"+(BTypeID ?? "").Replace("'", "''")+"' and PTypeID in ("+PTypeID+")";
            return (DBManager.SQLDBManger.getDbHelper(DbName)).sql_table(sql.ToString(),dt);
        }
        /// <summary>
        /// 是否进行单据审核
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="ETypeID_"></param>
        /// <returns></returns>
        public override Boolean GetIfAudit(string DbName, string ETypeID_)
        {
            // Always true for every employee ID.
            return true;
        }

        /// <summary>
        /// 商品图片
        /// </summary>
        /// <param name="DbName"></param>

        /// <returns></returns>
        public override string images(string DbName, string ptypeid)
        {
            // A null ptypeid is queried as an empty string, with quotes doubled.
            string sql = "select image from PTypeinage where ptypeid='" + (ptypeid ?? "").Replace("'", "''") + "'";
            DataTable dt = new DataTable();
            string result_str = "";
            try
            {
                // A query exception is swallowed, so the row check below decides the result.
                DataTable bq = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(sql, dt);
            }
            catch (Exception ex)
            {

            }
            // Only the first image row is used and its bytes are returned as Base64; with no row,
            // the ReturnEdition sentinel is returned instead.
            if (dt.Rows.Count > 0)
            {
                // A NULL image value fails this cast outside the try, so the exception reaches the
                // caller.
                byte[] b = (byte[])dt.Rows[0]["image"];
                result_str = Convert.ToBase64String(b);
                return result_str;
            }
            else
            {
                return PhoneInterfaceManger.ReturnEdition;
            }
        }

        /// <summary>
        /// 获取PType商品数据
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public override DataTable GetPTypeCYList(string DbName, string strWhere)
        {
            StringBuilder sql = new StringBuilder();
            string model = "";
            sql.Append("select PtypeBrand,");
            sql.Append(" (select SizeClassName from SizeClass where SizeClassID =");
            // Maps the product's SizegroupID to its size class name, giving PtypeModel; a missing
            // group or class yields NULL.
            sql.Append(" (select SizeGroup.SizeClassID from Sizegroup where SizeGroup.SizegroupID =PType.SizegroupID)");
            sql.Append(" ) as PtypeModel,"); 
            sql.Append(" IsSell as PtypeIsStop,PType.PTypeID as ParentID,Barcode as PbarCode");
            // strWhere must be empty or start with " and ..." because it is appended after "1=1".
            sql.Append(" from  PType Where 1=1 " + strWhere);

            DataTable dt = new DataTable();
            return (DBManager.SQLDBManger.getDbHelper(DbName)).sql_table(sql.ToString(), dt);
        }
        /// <summary>
        /// 获取BelratorLatitude经纬度
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="strWhere"></param> 
        /// <returns></returns>
        public override DataTable GetBelratorLatitudeCYList(string DbName, string strWhere)
        {
            StringBuilder sql = new StringBuilder();
            // Returns every column of BelratorLatitude; strWhere follows "1=1" as in the other
            // list queries.
            sql.Append(" select * from  BelratorLatitude Where 1=1 " + strWhere);

            DataTable dt = new DataTable();
            return (DBManager.SQLDBManger.getDbHelper(DbName)).sql_table(sql.ToString(), dt);

        }
        /// <summary>
        /// 获取Btype客商客户供应商
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public override DataTable GetBTypeCYList(string DbName, string strWhere)
        {
            StringBuilder sql = new StringBuilder();
            string TelAndAddress = "";
            sql.Append("select FullName,"
            +"swich,Honorary,HelpCode,CaddieIntegrals,WXNumber,Date1,InTaxRate,FrequentPTypeRange,"
            +"NotifyOverheadendDays,NotifyOverheadTimes,NotifyOverheadNoPause,ShortNameEx as paydept,"
            +"ATypeIsCalculate,idate,ldate,BType.SellTypeID AS SellTypeName,CheckData,"
            +"Content,Province,City ,Region,Street ,IsBizPartnerQC,TenderArea,KDPayTypeAmt"
            +",BType.BTypeID as ParentID,case IsSto when 0 then 'false' else 'true' end IsSto,IndexFieldsInfo"
            +",effectiveday,ReturnPoint,OldBalance,Bank1,Bank2,BillNo,DefSetInfo"
            +",CarNumber,TruckDeadline,TruckLoadForWard,TruckLoadMax,TruckLoadMin,TruckLoadPercent,"
            +"Bank3,CarBrand,TruckArea,TruckTypeMaster,TruckTypes,CustomerPropertyDesc,"
            +"AccountOpenYear,ContactObj,CarRoute ");

            // OTypeName codes 0, 1 and 2 are mapped to customer, supplier and both; any other code
            // yields NULL under the alias @OTypeName.
            sql.Append(", '@OTypeName'=(case OTypeName when 0 then '客户' when 1 then '供应商' when 2 then '供应商和客户' end)"
            + ",( '销售价' ) as sellDefaultSPrice,case DeductType when 0 then '不返利' when 1 then '有返利无返货价'"
            + "when 2 then '有返利有返货价'   end DeductType, ATypeID , RtID,"
            + "(select RtName from ReceiptType where RtID=BType.RtID) as RtTypeName");
            // strWhere follows "1=1" and so must begin with " and ..." or be empty.
            sql.Append(" from  BTYPE Where 1=1 " + strWhere);

            DataTable dt = new DataTable();
            return (DBManager.SQLDBManger.getDbHelper(DbName)).sql_table(sql.ToString(), dt);
        }
        /// <summary>
        /// 获取VIP余额表
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public override DataTable GetCYListDealers(string DbName, string strWhere)
        {
            DataTable dt = new DataTable();
            string strsql = "";
            // strWhere is ignored. Rows whose BigPTypeID is NULL are also excluded, because in SQL
            // a NULL compared with != '' is not true.
            strsql = "select a.BigPTypeID FROM dbo.BTYPE a where BigPTypeID != '' ";
            return (DBManager.SQLDBManger.getDbHelper(DbName)).sql_table(strsql.ToString(), dt);
        }

        /// <summary>
        /// 获取规格组关联
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public override DataTable GetSizeGroupRelationCYList(string DbName, string strWhere)
        {
            DataTable dt = new DataTable();
            StringBuilder sql = new StringBuilder();
            // strWhere is ignored, so every size group to size pair is returned.
            sql.Append("select SizeGroupID,SizeID from SizeGroupRelation");
            return (DBManager.SQLDBManger.getDbHelper(DbName)).sql_table(sql.ToString(), dt);
        }
        /// <summary>
        /// 获取规格组
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public override DataTable GetSizeGroupCYList(string DbName, string strWhere)
        {
            DataTable dt = new DataTable();
            StringBuilder sql = new StringBuilder();
            // strWhere is appended after "1=1" and must start with " and ..." or be empty.
            sql.Append(" select ReportID,BGColor,Remark,SizeClassID,CreateTime,Changetimes from SizeGroup where 1=1 " + strWhere);
            return (DBManager.SQLDBManger.getDbHelper(DbName)).sql_table(sql.ToString(), dt);
        }
        /// <summary>
        /// 获取颜色
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public override DataTable GetColorCYList(string DbName, string strWhere)
        {
            DataTable dt = new DataTable();
            StringBuilder sql = new StringBuilder();
            // strWhere follows "1=1", so it must be empty or start with " and ...".
            sql.Append(" select ReportID,BGColor,Remark from Color where 1=1 " + strWhere);
            return (DBManager.SQLDBManger.getDbHelper(DbName)).sql_table(sql.ToString(), dt);
        }
        /// <summary>
        /// 获取规格
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public override DataTable GetSIZECYList(string DbName, string strWhere)
        {
            DataTable dt = new DataTable();
            StringBuilder sql = new StringBuilder();
            // strWhere follows "1=1" here too; SortID is returned with each size row.
            sql.Append(" select ReportID,BGColor,Remark,SizeClassID,CreateTime,Changetimes,SortID from Size where 1=1 " + strWhere);
            return (DBManager.SQLDBManger.getDbHelper(DbName)).sql_table(sql.ToString(), dt);
        }
        /// <summary>
        /// 获取商品条码
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public override DataTable GetPTypeBarCodeCYList(string DbName, string strWhere)
        {
            DataTable dt = new DataTable();
            StringBuilder sql = new StringBuilder();
            sql.Append("select distinct  [Size].SizeName as ptypesizename,PType.PTypeId as parentid");
            sql.Append(",ptypebarcode.PtypeBarCode as pbarCode");
            sql.Append(",[Color].ColorName as ptypecolorname");
            // The comma join pairs every Color row with every product; DISTINCT collapses repeated
            // combinations.
            sql.Append(" from[Color],PType");
            sql.Append(" left join ptypebarcode on ptypebarcode.ptypeid=PType.ptypeid left join[Size] on[Size].SizeID=ptypebarcode.SizeID");
            // No WHERE keyword precedes strWhere, so the caller must supply " where ..." or leave
            // it empty.
            sql.Append(strWhere);
            return (DBManager.SQLDBManger.getDbHelper(DbName)).sql_table(sql.ToString(), dt);
        }
        /// <summary>
        /// 获取商品单位转换
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public override DataTable GetPTypeUnitCYList(string DbName, string strWhere)
        {
            DataTable dt = new DataTable();
            StringBuilder sql = new StringBuilder();
            // strWhere completes a column name rather than a filter, e.g. "id" gives
            // ptypeid+'&&'+unitname, such as P01&&box, as parentid.
            sql.Append(" select distinct ptype" + strWhere + "+'&&'+unitname as parentid,");
            // rate is the unit's conversion factor taken from ptypeunitrel.n.
            sql.Append("ptypeunitrel.n as rate from ptypeunitrel");
            return (DBManager.SQLDBManger.getDbHelper(DbName)).sql_table(sql.ToString(), dt);
        }
    }
}
