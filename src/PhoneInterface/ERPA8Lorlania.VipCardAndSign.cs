/*
 * Implements the VIP-card and sign-in queries of this phone interface against an ERP database
 * selected by DbName. Member registration first calls a stored procedure; if that yields no rows,
 * it looks up an existing valid card with the same number and person. The two report methods build
 * T-SQL text by concatenating optional filters, each passed through SqlText, and return the
 * resulting table. An empty string for a filter argument means that filter is left out.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using DBUtility.DBManager;

namespace DBUtility.PhoneInterface
{
    public partial class ERPA8Lorlania: BasePhoneInterface
    {
        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted T-SQL literal, so O'Neil
        /// becomes O''Neil; null passes through as null and then concatenates as an empty string.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns the card number on success, "失败" when no card number is found, and "S" when any
        /// exception escapes, for example when CardTypeID is not an integer.
        /// </summary>
        public override string InsertVipCard(string DbName, Model.InsertVip back)
        {
            try
            {
                Dictionary<string, object> dic = new Dictionary<string, object>();
                Dictionary<string, object> removeDic = new Dictionary<string, object>();

                DataTable Dt = new DataTable();
                // Only "1" maps to 1; every other value, including "2" and "3", is stored as 0.
                int SexType = 1;
                //1＝男，2＝女，3=未知
                if (back.SexType == "1")
                {
                    SexType = 1;
                }
                else
                {
                    SexType = 0;
                }

                dic["LoginID"] = back.LoginID;
                dic["AccountCode"] = "";
                dic["VSType"] = "S";

                dic["CardNO"] = back.CardNO;
                dic["Person"] = back.Person;
                // Stores the pinyin initials of the person's name, computed by the converter.
                dic["Pym"] = GetChineseSpell.Convert(back.Person);
                dic["BeginDate"] = back.BeginDate;
                dic["EndDate"] = back.EndDate;
                dic["ETypeID"] = back.ETypeID;
                dic["CardTypeID"] = int.Parse(back.CardTypeID);
                dic["SexType"] = SexType;
                dic["Birthday"] = back.Birthday;
                dic["Mobile"] = back.Mobile;
                dic["Address"] = back.Address;
                dic["Tel"] = "";
                dic["BTypeID"] = "";
                dic["IDCard"] = back.IDCard;
                dic["Branch"] = "";
                dic["Comment"] = back.Comment;
                dic["EMail"] = "";
                dic["CheckoutNO"] = "";
                dic["BrandGUID"] = "";
                dic["RegisterBTypeID"] = back.BTypeID;
                dic["SchoolDate"] = 0;
                dic["ControlBaleQty"] = "";
                dic["ProcessID"] = "";
                dic["UploadDate"] = 0;
                dic["IsUpload"] = 0;
                // A failing procedure is swallowed here, so Dt stays empty and the card lookup
                // below runs instead.
                try
                {
                    Dt = SQLDBManger.getDbHelper(DbName).sql_table_erp("Usp_WX_InsertVip", Dt, dic).Copy();
                }
                catch
                {
                }
                string cardNO = "";
                if (Dt.Rows.Count > 0)
                {
                    // The procedure's first cell in its first row is taken as the new card number.
                    cardNO = Dt.Rows[0][0].ToString().Trim();
                }
                else
                {
                    //会员存在。然后去查询它的会员卡号
                    string sql = @"select ck.cardno from dbo.cak_card ck" +
                        " left join dbo.cak_vipcard vc on ck.cardguid=vc.cardguid" +
                        " left join dbo.fast_vip vip on vip.vipguid=vc.vipguid" +
                        " where ck.cardno='" + SqlText(back.CardNO) + "' and vip.isinvalid=0 and ck.isinvalid=0 and vip.person='" + SqlText(back.Person) + "'";
                    DataTable dt = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
                    if (dt.Rows.Count > 0)
                    {
                        cardNO = dt.Rows[0][0].ToString();
                    }
                    else
                    {
                        cardNO = "";
                    }
                }
                // A blank result from either path is reported as failure rather than returned.
                if (cardNO.Trim() == "")
                {
                    return "失败";
                }
                Dt.Dispose();

                return cardNO;
            }
            catch
            {
            }
            return "S";
        }

        /// <summary>
        /// Returns sign records inside the inclusive BeginTime..EndTime range, newest CreateTime
        /// first. When loginid is empty, neither the operator nor the salesperson filter is
        /// applied.
        /// </summary>
        public override System.Data.DataTable GetBtypeSignData(string DbName, string BeginTime, string EndTime, string EtypeId, string BtypeId, string loginid)
        {
            DataTable dt = new DataTable();
            StringBuilder strSql = new StringBuilder();
            string strwhere = "";
            string etypewhere = "";
            string btypename = "";
            if (loginid != "")
            {
                // When EtypeId equals loginid, the operator sees records whose name contains
                // loginid or that loginid registered, plus those whose display name equals
                // EtypeId; for another EtypeId, the name-contains test is dropped.
                if (EtypeId != "")//单个业务员时，后续操作员变为业务员
                {
                    if (EtypeId == loginid)
                    {
                        // The display name falls back to registerloginid when BTypeName is null or
                        // empty.
                        btypename = " or (case when isnull(Bt.BTypeName,'')='' THEN bt.registerloginid ELSE Bt.BTypeName end)='" + SqlText(EtypeId) + "'";
                        etypewhere = " and (ISNULL(Bt.BTypeName,'') like '%" + SqlText(loginid) + "%' or Bt.RegisterLoginID='" + SqlText(loginid) + "'" + btypename + ")";

                    }
                    else
                    {
                        btypename = " or (case when isnull(Bt.BTypeName,'')='' THEN bt.registerloginid ELSE Bt.BTypeName end)='" + SqlText(EtypeId) + "'";
                        etypewhere = " and (Bt.RegisterLoginID='" + SqlText(loginid) + "'" + btypename + ")";
                    }


                }
                else//未选择业务员时，后续操作员时权限内的业务员
                {
                    // btypename is still empty here, so only the name-contains and SpecialLoginID
                    // tests apply.
                    etypewhere = " and (ISNULL(Bt.BTypeName,'') like '%" + SqlText(loginid) + "%' or BT.SpecialLoginID='" + SqlText(loginid) + "'" + btypename + ")";

                }

            }
            if (loginid != "")
            {
                // Independently of etypewhere, signs are restricted to those recorded under this
                // login.
                strwhere = strwhere + " and BizSigns.LoginID='" + SqlText(loginid) + "'";
            }
            if (BtypeId != "")//查询客户条件
            {
                strwhere = strwhere + " and btypes.btypeid='" + SqlText(BtypeId) + "'";
            }
            // signDate joins the date in style 111 with the 12 characters of CreateTime starting
            // at position 12.
            strSql.Append("select BizSGuid,BitValue,Memo,ImgCount,dbo.Usp_GetFileID(btypeimgpath) as btypeimgpath,convert(char(10),signdate,111) + ' ' + SUBSTRING(a.CreateTime,12,12) as signDate,");
            strSql.Append("BStypeClassName,BTypeName,BTypeID from (select BizSigns.*,BTypeName,BTypeID,bt.BTypeNo,bt.Mobile from (select * from dbo.fast_bizsigns where isinvalid=0)BizSigns"
                + " left join bdm_btype BTypes on BTypes.btypeid=BizSigns.btypeid and BTypes.isinvalid=0"
                + " inner join bdm_bstype as BStypes on BStypes.BTypeGUID=BTypes.BTypeGUID and BStypes.IsInValid=0"
                + " left join fastgo.bdm_btype as Bt on Bt.btypeid=BTypes.EtypeID and Bt.isinvalid=0"
                + " left join dbo.fast_staff st on st.StaffGUID=btypes.StaffGUID");
            // Both bounds are inclusive, and the filters are placed inside the derived table a,
            // before the ordering.
            strSql.Append(" where BizSigns.signdate>='" + SqlText(BeginTime) + "' and BizSigns.signdate<='" + SqlText(EndTime) + "'" + strwhere + etypewhere + ")a order by isnull(a.createTime,'') desc");

            return SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }

        /// <summary>
        /// Each non-empty argument adds one AND filter; LoginID takes no part in the query, and a
        /// null argument throws at its ToString call.
        /// </summary>
        public override DataTable LookBTypeNote(string DbName, string LoginID, string BTypeID, string BeginDate, string EndDate, string State, string UserID)
        {
            DataTable dt = new DataTable();
            string strwhere = "";
            if (BTypeID.ToString() != "")//客户
            {
                strwhere = " and fastgo.BDM_Btype.BTypeID='" + SqlText(BTypeID) + "'";
            }
            if (UserID.ToString() != "")//所属业务员
            {
                strwhere = strwhere + " and fastgo.BDM_Btype.EtypeID='" + SqlText(UserID) + "'";
            }
            // The range is applied only when BeginDate is set, and EndDate is then used as the
            // upper bound even if it is empty.
            if (BeginDate.ToString() != "")//查询日期
            {
                strwhere += " and WYNotes.NoteDate >='" + SqlText(BeginDate) + "' and WYNotes.NoteDate<= '" + SqlText(EndDate) + "'";
            }
            if (State.ToString() != "")//状态
            {
                // CheckState is compared with null treated as 0, so State "0" also matches notes
                // with no check state.
                strwhere = strwhere + " and isnull(WYNotes.CheckState,0)='" + SqlText(State) + "'";
            }

            // atime comes from the '指派客服' state row; notes of class '公司VIP会员单' are always
            // excluded.
            string strSql = " select WYNoteGuid,Convert(nvarchar(10),WYNoteDate,120) as WYNDate,Convert(nvarchar(10),AddTime,120) as atime,"
                        + "WYNoteClassName,WYBTypeClassName,isnull(CheckState,0) as CheckState,BTypeName from dbo.fast_wynotes as WYNotes"
                        + "	left join bdm_btype on WYNotes.btypeid=bdm_btype.btypeid and fastgo.BDM_Btype.IsInValid=0"
                        + " left join (select WYNoteGuid,Convert(nvarchar(10),AddTime,120) as AddTime from fastgo.FAST_NOTESSTATE where NoteState='指派客服')"
                        + " as N on N.WYNoteGuid=WYNotes.WYNoteGuid"
                        + " left join (select WYNoteGuid from fastgo.FAST_NOTESSTATE where NoteState='门店完成')"
                        + " as M on WYNotes.WYNoteGuid=M.WYNoteGuid where WYNotes.IsInValid =0" + strwhere + " and WYBTypeClassName!='公司VIP会员单' order by wyntan desc";
            return SQLDBManger.getDbHelper(DbName).sql_table(strSql, dt);
        }
    }
}
