/*
 * Handles three phone-side requests against a SQL Server helper chosen by DbName: matching a
 * customer and updating its records, listing the newest photo for each customer and user pair, and
 * fetching unapproved bills through a stored procedure. AddBtype first checks ET_BType for a
 * matching code or name. It then hands the writes to the edition-specific interface from
 * PhoneInterfaceManger, and may also save coordinates and a route link. GetPhotoList builds its
 * WHERE clause from optional filters, and GetNoApproved maps a bill type name to the value the
 * procedure receives. EscapeSql doubles quotes for values pasted directly into SQL text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using System.Data;
using DBUtility.DBManager;
using Model;
using System.Data.SQLite;

namespace DBUtility.PhoneInterface
{
    public partial class DraviDexPhoneInterface : BasePhoneInterface
    {
        /// <summary>
        /// 新增客户
        /// </summary>
        /// <param name="DbName">数据库名</param>
        /// <param name="editionname">系统版本号</param>
        /// <param name="Parid">父ID</param>
        /// <param name="UserCode">客户代码</param>
        /// <param name="FullName">客户全称</param>
        /// <param name="TelAndAddress">地址</param>
        /// <param name="LinkMan1">联系人</param>
        /// <param name="LinkMobile1">移动电话</param>
        /// <param name="LinkTel1">固定电话</param>
        /// <param name="pricetype">价格类型</param>
        /// <param name="ETypeID">职员类型（5经销商,6推广人员）</param>
        /// <param name="UpdateReason">备注</param>
        /// <param name="Longitude">地址定位经度</param>
        /// <param name="Latitude">地址定位纬度</param>
        /// <param name="Distance">地址定位视野范围</param>
        /// <param name="LineID">线路id</param>
        /// <param name="loginid">登录人</param>
        public override string AddBtype(string DbName, string editionname, string Parid, string UserCode, string FullName, string TelAndAddress, string LinkMan1, string LinkMobile1, string LinkTel1, string LinkComment1, string pricetype, string ETypeID, string UpdateReason, string Image1, string Image2, string Image3, string Longitude, string Latitude, string Distance, string LineID, string loginid, string GatherBTypeID)
        {
            // Of these entries, the query below references only @UserCode and @FullName.
            Dictionary<string, object> pardir = new Dictionary<string, object>();
            DataTable dt = new DataTable();
            pardir.Add("parid", Parid);
            pardir.Add("LevelNum", "3");
            pardir.Add("UserCode", UserCode);
            pardir.Add("FullName", FullName);
            // FullName must not be null, since its Length is read; an 8-character name is cut to
            // its first 6 characters, while a 4-character name is kept whole.
            pardir.Add("NameForSearch", FullName.Length > 6 ? FullName.Substring(0, 6) : FullName);
            pardir.Add("NameForSearch1", "");
            pardir.Add("TelAndAddress", TelAndAddress);// 固定地址 
            pardir.Add("Comment", "");
            pardir.Add("pricetype", "");
            pardir.Add("ETypeID", "");
            pardir.Add("Reserved1", "");
            pardir.Add("TypeOfConsumption", "0");
            pardir.Add("Reserved2", "0");
            pardir.Add("LinkComment1", LinkComment1);
            pardir.Add("LinkERETypeID", "0");
            pardir.Add("LinkETypeID", "0");
            pardir.Add("Reserved3", "0");
            pardir.Add("Reserved4", "0");
            pardir.Add("LinkTel1", LinkTel1);
            pardir.Add("LinkComment2", "");
            pardir.Add("LinkComment3", "");
            pardir.Add("LinkComment4", "");
            pardir.Add("LinkComment5", "");
            pardir.Add("LinkComment6", "");
            pardir.Add("LinkComment7", "");
            pardir.Add("Reserved5", "");
            pardir.Add("LinkMan1", LinkMan1);
            pardir.Add("LinkComment8", "");
            pardir.Add("LinkComment9", "0");
            pardir.Add("LinkComment10", "");
            pardir.Add("LinkComment11", "");
            pardir.Add("LinkComment12", "");
            pardir.Add("Reserved6", "");
            pardir.Add("LinkMobile1", LinkMobile1);
            pardir.Add("LinkComment13", "");
            pardir.Add("LinkComment14", "");
            pardir.Add("LinkComment15", "");
            pardir.Add("LinkComment16", "");
            pardir.Add("LinkManPost1", "");
            pardir.Add("Reserved7", "");
            pardir.Add("LinkComment17", "0");
            pardir.Add("Reserved8", "0");
            pardir.Add("LinkComment18", "");
            pardir.Add("LinkComment19", "");
            pardir.Add("LinkComment20", "");
            pardir.Add("LinkComment21", "");
            pardir.Add("LinkComment22", "");
            pardir.Add("LinkComment23", "");
            pardir.Add("LinkComment24", "");
            pardir.Add("LinkComment25", "");
            pardir.Add("BillTime", DateTime.Now.ToString());
            pardir.Add("Hide", "0");
            pardir.Add("Reserved9", "0");
            pardir.Add("PinYin", GetChineseSpell.Convert(FullName));
            pardir.Add("FullPinYin", "0");
            pardir.Add("POST", "");
            pardir.Add("FAX", "0");
            pardir.Add("CellPhone", "");
            pardir.Add("HomePhone", "0");
            pardir.Add("E_mail", "");
            pardir.Add("HomePage", "");
            pardir.Add("ContractperiodBegin", "");
            pardir.Add("ContractperiodEnd", "");
            pardir.Add("BankName", "");
            string btypeid = string.Empty;
            // Copy() detaches the result from the table the helper filled. A row here means a
            // customer with the same code or the same name already exists under BillTypeID 5.
            dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table_cm("Select UserCode from ET_BType where BillTypeID='5' and ( UserCode=@UserCode or FullName=@FullName)", dt, pardir).Copy();
            if (dt.Rows.Count > 0)
            {
                // This lookup checks code or name against BillTypeID 5, like the check above,
                // and takes column 0 of the first row it gets; when several rows match, which
                // btypeid comes back depends on the database.
                btypeid = DBManager.SQLDBManger.getDbHelper(DbName).sqltoname("select btypeid from ET_BType where BillTypeID='5' and (UserCode='" + EscapeSql(UserCode) + "' or FullName='" + EscapeSql(FullName) + "');", 0);
                // Any exception in this block is swallowed, so steps after the failing one are
                // skipped while btypeid is still returned to the caller.
                try
                {
                    // "fullname" is the same marker this method returns when nothing matches, so a
                    // btypeid equal to it gets no follow-up writes.
                    if (btypeid == "fullname")
                    {
                    }
                    else
                    {
                        // The writes go through the interface for the given edition, which need
                        // not be this class.
                        BasePhoneInterface bpi = PhoneInterfaceManger.getPhoneInterfaceVersion(editionname);
                        // When UpdateCustomerifexists reports true for this btypeid, the existing
                        // entry is updated; otherwise UpdateCustomerinsertdatashenhe inserts one.
                        // In both calls TelAndAddress fills two address arguments and LinkMobile1
                        // is passed twice.
                        if (bpi.UpdateCustomerifexists(DbName, btypeid))
                        {
                            bool result = bpi.UpdateCustomerupdate(DbName, btypeid, loginid, TelAndAddress, TelAndAddress, UpdateReason, LinkMan1, LinkMobile1, Image1, Image2, Image3, Longitude, Latitude, Distance, LineID, FullName, LinkMobile1, pricetype);
                        }
                        else
                        {
                            bool result = bpi.UpdateCustomerinsertdatashenhe(DbName, "", btypeid, loginid, TelAndAddress, TelAndAddress, UpdateReason, LinkMan1, LinkMobile1, Image1, Image2, Image3, Longitude, Latitude, Distance, LineID, loginid, FullName, LinkMobile1);
                        }
                        // Coordinates are stored only when a longitude was sent; Latitude is not
                        // checked on its own.
                        if (Longitude.ToString() != "")
                        {
                            bool result = savedata(DbName, btypeid, Longitude, Latitude);// 写地址坐标
                        }
                        // A non-empty LineID links this customer to that route through
                        // insertnewbtypeid.
                        if (!string.IsNullOrEmpty(LineID))
                        {
                            bool result = insertnewbtypeid(DbName, btypeid, LineID, loginid);
                        }
                    }
                }
                catch
                {
                }
                // The caller receives the id of the existing customer that matched.
                return btypeid;
            }
            else
            {
                // With no match, nothing is written and the caller receives the marker string
                // "fullname" instead of an id.
                return "fullname";
            }
        }

        /// <summary>
        /// 获取图片列表
        /// </summary>
        public override DataTable GetPhotoList(string DbName, string bdate, string edate, string imagetype, string userid, string btypeid, string sortid)
        {
            DataTable dt = new DataTable();
            Dictionary<string, object> pardir = new Dictionary<string, object>();
            string sql = "";
            string term3 = "";
            string term4 = "";
            if (bdate.Trim() != "" || edate.Trim() != "")
            {
                // If only one date is given, only that bound is applied. When a start date is
                // given, a photo taken in the first second of the start day is left out.
                term4 = (bdate.Trim() != "" ? " and biao.date >= '" + EscapeSql(bdate) + " 00:00:01'" : "") + (edate.Trim() != "" ? " and biao.date <= '" + EscapeSql(edate) + " 23:59:59'" : "");
            }
            // btypeid and userid may hold several values. BuildInList is given pardir and a name
            // prefix, and the text it returns is placed inside IN(...); pardir is the parameter
            // set passed to the query at the end.
            if (btypeid.Trim() != "")
            {
                term4 = term4 + " and biao.BTypeID  in(" + BuildInList(btypeid, "btypeid", pardir) + ")";
            }
            if (userid.Trim() != "")
            {
                term4 = term4 + " and biao.user_id  in(" + BuildInList(userid, "userid", pardir) + ")";
            }
            if (imagetype.Trim() != "")
            {
                // The image type filter sits in term3, but like term4 it goes into the inner
                // WHERE, so it narrows the photos before ranking.
                term3 = " and biao.image_type  in(" + BuildInList(imagetype, "imagetype", pardir) + ")";
            }
            // row_number restarts for each BTypeID and user_id pair with the newest date numbered
            // 1, and RankNo = 1 keeps only that photo. For example, a customer photographed three
            // times by one user and once by another yields two rows. The second ET_BType join
            // reads the row named by all_businessclass to supply businessname. Because both joins
            // are left joins, a photo whose customer row is absent still appears, with null
            // details.
            sql = "Select t.*,e.UserCode,e.FullName,e.all_businessclass,e.LinkComment2,e.LinkComment3,s.FullName as businessname FROM ( SELECT biao.image_path,biao.image_type,biao.BTypeID,biao.user_id,RankNo = row_number() over(partition by biao.BTypeID,biao.user_id order by biao.date desc) FROM PH_Image as biao WHERE 1=1 " + term3 + term4 + ") t left JOIN ET_BType e ON e.BTypeID=t.BTypeID LEFT JOIN ET_BType s ON e.all_businessclass = s.BTypeID WHERE t.RankNo = 1 ";
            return DBManager.SQLDBManger.getDbHelper(DbName).sql_table_cm(sql, dt, pardir);
        }

        /// <summary>
        /// 获得未审批单据
        /// </summary>
        /// <param name="OperatorId">人员ID</param>
        /// <param name="StartDate">开始日期</param>
        /// <param name="EndDate">结束日期</param>
        /// <param name="BillCode">单据号</param>
        /// <param name="BillTypeID">单据类型</param>
        public override System.Data.DataTable GetNoApproved(string DbName, string STypeID_, string OperatorId, string StartDate, string EndDate, string BillCode, string BillTypeID, string Comment, string AudState)
        {
            // EditionName comes from the instance, not from a parameter. An empty result means the
            // name was not recognised for that edition.
            string intBillType = Billtype.GetBillTypeid(BillTypeID, EditionName);
            if (intBillType.Trim() == "") //单据没有找到
            {
                // The placeholder text "单据类型" counts as no filter and becomes an empty string.
                if (BillTypeID == "单据类型")
                {
                    BillTypeID = "";
                }
                intBillType = BillTypeID;

            }
            else
            {
                // A recognised name is replaced by the value the lookup returned.
                BillTypeID = intBillType;
            }
            // These names are turned into the codes sent to the procedure. They apply to whatever
            // BillTypeID holds at this point, whether it came from the lookup or from the caller.
            if (BillTypeID == "调拨单") { BillTypeID = "Transfers NO"; }
            if (BillTypeID == "仓库租赁单入库类型") { BillTypeID = "WarehouseLease"; }
            if (BillTypeID == "采购订货单") { BillTypeID = "SPP"; }
            if (BillTypeID == "报价单") { BillTypeID = "PQ"; }
            if (BillTypeID == "采购退货单") { BillTypeID = "TSP"; }
            // OperatorId is sent under the parameter name BTypeID_. All eight names must match the
            // parameters sp_GetNoApproved declares.
            IDataParameter[] Parameter = new IDataParameter[8];
            Parameter[0] = new SqlParameter("BTypeID_", OperatorId);
            Parameter[1] = new SqlParameter("StartDate", StartDate);
            Parameter[2] = new SqlParameter("EndDate", EndDate);
            Parameter[3] = new SqlParameter("BillCode", BillCode);
            Parameter[4] = new SqlParameter("BillTypeID", BillTypeID);
            Parameter[5] = new SqlParameter("STypeID_", STypeID_);
            Parameter[6] = new SqlParameter("Comment", Comment);
            Parameter[7] = new SqlParameter("AudState", AudState);
            DataTable dt = new DataTable();
            return DBManager.SQLDBManger.getDbHelper(DbName).RunProcedure("sp_GetNoApproved", Parameter, dt);
        }

        private static string EscapeSql(string value)
        {
            // Each single quote is doubled, so a'b becomes a''b inside a quoted SQL literal; null
            // is returned unchanged.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
