/*
 * Handles a phone client's requests against ERP databases: approving and auditing bills through
 * stored procedures, listing images, looking up members with their card and image data, and
 * creating a VIP member card. Every method resolves its database helper with
 * SQLDBManger.getDbHelper(DbName) and returns that helper's result directly. The approval and
 * audit methods first translate incoming bill type codes to the codes the procedures expect. The
 * list queries are assembled as SQL text, so values placed inside quotes pass through SqlText
 * first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using DBUtility;
using DBUtility.DBManager;
using Model;

namespace DBUtility.PhoneInterface
{
    public partial class ERPV3DravoZo90 : BasePhoneInterface
    {
        /// <summary>
        /// Remaps the bill type code, then passes seven named parameters to wp_bill_Approval and
        /// returns the table it fills. Each code is translated at most once, because no target code
        /// equals a later source code. For example, "2290" becomes "2171", and unlisted codes pass
        /// through unchanged.
        /// </summary>
        public override DataTable IsApproved(string DbName, string STypeID_, string OperatorId, string StartDate, string EndDate, string BillCode, string BillTypeID, string Comment, string IfAudit)
        {

            if (BillTypeID == "805")   //盘点单审核
            {
                BillTypeID = "2204";
            }
            if (BillTypeID == "2290")   //门店报损   
            {
                BillTypeID = "2171";
            }
            if (BillTypeID == "921")   //采购验收单
            {
                BillTypeID = "921";
            }
            if (BillTypeID == "665")   //门店报溢  
            {
                BillTypeID = "665";
            }
            if (BillTypeID == "2287")   //消耗单
            {
                BillTypeID = "2164";
            }
            if (BillTypeID == "2483")   //调拔单
            {
                BillTypeID = "2211";
            }
            if (BillTypeID == "1307898") //调价单审批
            {
                BillTypeID = "2218";
            }
            // The parameter names must match those declared by wp_bill_Approval.
            IDataParameter[] myParams = new IDataParameter[7];
            myParams[0] = new SqlParameter("@OperatorID", OperatorId);
            myParams[1] = new SqlParameter("@StartDate", StartDate);
            myParams[2] = new SqlParameter("@EndDate", EndDate);
            myParams[3] = new SqlParameter("@BillCode", BillCode);
            myParams[4] = new SqlParameter("@BillTypeID", BillTypeID);
            myParams[5] = new SqlParameter("@Comment", Comment);
            myParams[6] = new SqlParameter("@IfAudit", IfAudit);
            DataTable DT = new DataTable();
            // The helper receives DT and its return value replaces it, so the caller gets whatever
            // table RunProcedure hands back.
            DT = SQLDBManger.getDbHelper(DbName).RunProcedure("wp_bill_Approval", myParams, DT);

            return DT;
        }


        /// <summary>
        /// Applies a subset of the same code remapping, with no entries for "2483" or "1307898". It
        /// then reports whether wp_cg_Audit ran successfully for the given bill number and
        /// operator.
        /// </summary>
        public override bool IsAudit(string DbName, string STypeID_, string OperatorId, string BillNumberId, string BillType)
        {
            bool flag = true;
            if (BillType == "805")   //盘点单审核
            {
                BillType = "2204";
            }
            if (BillType == "2290")   //门店报损   
            {
                BillType = "2171";
            }
            if (BillType == "921")   //采购验收单
            {
                BillType = "921";
            }
            if (BillType == "665")   //门店报溢  
            {
                BillType = "665";
            }
            if (BillType == "2287")   //消耗单
            {
                BillType = "2164";
            }
            if (BillType == "2225")   //盘点单
            {
                BillType = "2225";
            }

            IDataParameter[] myParams = new IDataParameter[3];
            myParams[0] = new SqlParameter("@OperatorID", OperatorId);
            myParams[1] = new SqlParameter("@BillNumberID", BillNumberId);
            myParams[2] = new SqlParameter("@BillType", BillType);
            // The returned flag is exactly IsRunProcedure's result, so the initial true never
            // survives.
            if (SQLDBManger.getDbHelper(DbName).IsRunProcedure("wp_cg_Audit", myParams))
                flag = true;
            else
                flag = false;
            return flag;

        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a T-SQL string literal, and turns null
        /// into an empty string. For example, O'Neil becomes O''Neil.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        #region 获取图片列表
        /// <summary>
        /// Builds one T-SQL batch that declares a table variable, fills it from three image tables,
        /// then selects from it with optional filters and ordering. A null argument throws, because
        /// every argument is trimmed.
        /// </summary>
        public override DataTable GetPhotoList(string DbName, string bdate, string edate, string imagetype, string userid, string btypeid, string sortid)
        {
            DataTable dt = new DataTable();
            string sqlitle = "";
            string stype = "";
            string imagetypes = "";
            string syscode = "";


            //消费应用：   1：上传商品图片；  2：上传供应商图片；  3：上传会员图片；  4：上传出勤图片
            //排序：           0：门店最后排序在前；  1：门店最新排序在前；   2：最近更新最新排序在前
            //imagetype：      0：消费图片；1：一百图片

            #region 排序
            if (sortid.Trim() == "0")
            {
                stype = "a.modifydate desc";//门店最后排序在前
            }
            else if (sortid.Trim() == "1")
            {
                stype = "ShopName desc";//门店最新排序在前
            }
            else if (sortid.Trim() == "2")
            {
                stype = "newdate desc";//最近更新最新排序在前
            }
            #endregion
            #region 压框日期检索
            // Either bound may be given alone. For a begin date X with an empty end, syscode
            // becomes " AND createdate >= 'X'".
            if (bdate.Trim() != "" || edate.Trim() != "")
            {
                syscode = (bdate.Trim() != "" ? " AND createdate >= '" + SqlText(bdate) + "'" : "") + (edate.Trim() != "" ? " AND createdate <= '" + SqlText(edate) + "'" : "");
            }

            #endregion
            #region 图片应用类型
            if (btypeid.Trim() != "")
            {
                syscode += " and btypeid='" + SqlText(btypeid) + "'";
            }
            #endregion
            #region 用户是否一样的图片
            // The user filter is matched against dtypeid, the same column the union joins to the
            // company ID.
            if (userid.Trim() != "")
            {
                syscode += " and dtypeid='" + SqlText(userid) + "'";
            }
            #endregion
            #region 图片类型
            // A list such as "0, 1" becomes "and a.imagetype in ('0','1')". Each item is trimmed
            // and quoted, so the column is compared with string literals.
            if (imagetype.Trim() != "")
            {
                string[] imagetypeList = imagetype.Split(',');
                for (int k = 0; k < imagetypeList.Length; k++)
                {
                    imagetypeList[k] = "'" + SqlText(imagetypeList[k].Trim()) + "'";
                }
                imagetypes = string.Format("and a.imagetype in ({0})", string.Join(",", imagetypeList));
            }
            #endregion

            sqlitle = string.Format(@"DECLARE @tblDate TABLE([shopname] [nvarchar](30),[imagetitle] [nvarchar](60),[encode] [nvarchar](30),[username] [nvarchar](20),[dtypeid] [int],");
            // The insert that follows tags each source with isUpload 3, 2 or 1 and appends a
            // suffix to the shop name. It sets newdate to modifydate, or to createdate when
            // modifydate is null, which is what sort option "2" orders by.
            sqlitle += string.Format(@"[deleted] [int],[imagetype] [int],[createdate] [datetime],[modifydate] [datetime],[isUpload] [int],[newdate] [datetime],PATH nvarchar(200),FileName nvarchar(60),img image)");
            //把3个数据库里面的图片都先放在并放在表变量中然后再查询 ，数据量大的话，这样速度会提升很多
            sqlitle += string.Format(@"INSERT INTO @tblDate([shopname],[imagetitle],[encode],[username],[dtypeid],[deleted],[imagetype],[createdate],[modifydate],[isUpload],[newdate],PATH,FileName,img)
Select    b.shopname+'(消费应用)' shopname,imagetitle,encode,username,dtypeid,deleted,imagetype,createdate,a.modifydate,3 isUpload,
isnull(a.modifydate,a.createdate) as newdate,
        [PATH],FileName,img from CA..tblimages a inner join ca..tblcompany b on a.dtypeid=b.companyid  
union all
Select        b.ShopName+'(进销存)' ShopName,imagetitle,encode,username,dtypeid,deleted,imagetype,createdate,a.modifydate,2 isUpload,
isnull(a.modifydate,a.createdate) as newdate, 
        [PATH],FileName,img from DABaseZK..tblimages a inner join ca..tblcompany b on a.dtypeid=b.companyid  
union all
Select b.ShopName+'(百货应用)' ShopName,imagetitle,encode,username,dtypeid,deleted,imagetype,createdate,a.modifydate,1 isUpload,
isnull(a.modifydate,a.createdate) as newdate,
        [PATH],FileName,img from DABaseWH..tblimages a inner join ca..tblcompany b on a.dtypeid=b.companyid 
");
            // "where 1=1" lets every later filter begin with "and". imagetypes has no leading
            // space and relies on the trailing space here.
            sqlitle += "Select * from @tblDate a where 1=1 ";

            // The image type filter comes first, then the date, type and user filters, and ORDER
            // BY is added only when a sort was chosen.
            sqlitle = string.Concat(sqlitle, imagetypes, syscode, stype == "" ? "" : " order by " + stype);
            // The union names CA, DABaseZK and DABaseWH explicitly, so the helper chosen by DbName
            // only sets the connection the batch runs on.
            return SQLDBManger.getDbHelper(DbName).sql_table(sqlitle, dt);

        }
        #endregion

        #region 获得查询的会员信息
        /// <summary>
        /// Returns member companies with their card state, card type name and image row. SignType
        /// selects which database's tblimages is joined, and only "2997" and "805" are mapped to a
        /// name.
        /// </summary>
        public override DataSet GetListBySignType(string DbName, string strWhere, string SignType)
        {
            string tblComPhoto = "";
            if (SignType == "2997")
            {
                tblComPhoto = "ca";
            }
            else if (SignType == "805")
            {
                tblComPhoto = "DABaseWH";
            }

            StringBuilder strSql = new StringBuilder();
            // Left joins keep companies that have no image or member row. A company with several
            // images appears once per image.
            strSql.Append(@"
             Select    a.CompanyID,a.encode,a.onename,a.encode+a.onename encodeonename,a.bname,a.sname,a.pname,a.cname,a.aname,a.ename,a.sdtypeid,sdname,c.ExpireDate,c.State,c.Cardtypeid,t.CardTypeName,
b.imagetitle,b.PATH,b.ModifyDate,isnull(b.ModifyDate,b.createdate) as newdate
 from ca..tblCompany a left join ");
            strSql.AppendFormat(" {0}.[dbo].[tblimages]  ", tblComPhoto);
            strSql.Append(" b on a.companyid=b.dtypeid left join ca..tblMembers c on a.companyid=c.memberid  left join CA..tmpTypeCardtype t   on c.CardTypeid=t.CardTypeid  where IsMember=2997 ");
            // strWhere is appended verbatim after " and ", so the caller must supply a complete
            // SQL condition without a leading AND.
            if (strWhere.Trim() != "")
            {
                strSql.Append(" and " + strWhere);
            }

            // In SQL Server, descending order puts rows with a null ModifyDate, including those
            // with no image, last.
            strSql.Append(" order by b.ModifyDate desc  ");
            strSql.Append(@" ;");
            return SQLDBManger.getDbHelper(DbName).Query(strSql.ToString());
        }
        #endregion

        #region 创建VIP会员卡

        /// <summary>
        /// Fills the parameter dictionary for wp_sys_AddBasic_ex and runs it. It returns the new
        /// member ID, or, if no ID is found by either route, the string "处理失败". An exception that
        /// the outer catch receives returns "创建会员失败". Callers must tell an ID from these messages
        /// by the content of the string.
        /// </summary>
        public override string InsertVipCard(string DbName, InsertVip back)
        {
            try
            {
                Dictionary<string, object> VipParam = new Dictionary<string, object>();

                DataTable insert = new DataTable();
                // Only the exact value "女" maps to 1, and anything else, including null, maps to
                // 0.
                int SexType = back.SexType == "女" ? 1 : 0;
                VipParam["LoginID"] = back.LoginID;            // 操作者
                VipParam["Memberlevel"] = "0";                      // 会员级别

                VipParam["Sex"] = "1";                              // 性别

                VipParam["CardNO"] = back.CardNO;                   //会员卡编号

                VipParam["Person"] = back.Person;
                VipParam["PersonSpell"] = GetChineseSpell.Convert(back.Person);             //会员名称

                VipParam["BeginDate"] = back.BeginDate;             // 办卡日期

                VipParam["EndDate"] = back.EndDate;                 // 会员到期日期

                VipParam["ETypeID"] = back.ETypeID;                 // 经手人

                // A non-numeric or null CardTypeID throws here, and the outer catch turns that
                // into the "创建会员失败" result.
                VipParam["CardTypeID"] = int.Parse(back.CardTypeID); // 卡类型

                // This replaces the "1" stored under Sex above, so the saved value comes from
                // SexType.
                VipParam["Sex"] = SexType; // 性别


                VipParam["Birthday"] = back.Birthday;
                VipParam["Mobile"] = back.Mobile;
                VipParam["Address"] = back.Address;
                VipParam["CardpaperTypeId"] = "";
                VipParam["CardpaperTypeName"] = "";

                VipParam["Card"] = back.IDCard;
                VipParam["Handled"] = "2997";
                VipParam["Comment"] = back.Comment;
                VipParam["IsMember"] = "2997";
                VipParam["IntegralRate"] = "2997";
                VipParam["Deleted"] = "13187";
                VipParam["OptionFlag"] = "2997";
                VipParam["TownsInfo"] = "";
                VipParam["FPBTypeid"] = back.BTypeID;
                VipParam["FPToIntegral"] = 0;

                VipParam["IdentifyUid"] = "2997";
                VipParam["PostalCode"] = "2997";
                VipParam["COProvinceId"] = 0;
                
                VipParam["RoadDoorplate"] = 0;
                VipParam["OrganizationType"] = "2997";
               
               

                // Any error from the procedure is swallowed here. insert then stays the empty
                // table created above, and the lookup by card number and name runs instead.
                try
                {
                    // Copy gives this method its own table, separate from whatever the helper
                    // returned.
                    insert = SQLDBManger.getDbHelper(DbName).sql_table_erp("wp_sys_AddBasic_ex", insert, VipParam).Copy();
                }
                catch
                {


                }
                // 存储过程未返回会员ID时，按卡号和姓名查询数据库取得会员ID
                string MemberId = "";
                // The member ID is taken from the first column of the first row the procedure
                // returns.
                if (insert.Rows.Count > 0)
                {
                    MemberId = insert.Rows[0][0].ToString().Trim();
                }
                else
                {
                    // If several members share this card number and name, the first returned row
                    // supplies the ID.
                    string queryStr = $@"SELECT memberid FROM ca.dbo.tblmembers WHERE cardno='{SqlText(back.CardNO)}' AND person='{SqlText(back.Person)}'";
                    DataTable dt = SQLDBManger.getDbHelper(DbName).Query(queryStr).Tables[0];
                    if (dt.Rows.Count > 0)
                    {
                        MemberId = dt.Rows[0][0].ToString();
                    }
                    else
                    {
                        MemberId = "";
                    }
                    


                }
                // A blank ID from either route is reported as a processing failure rather than
                // returned.
                if (MemberId.Trim() == "")
                {
                    return "处理失败";
                }
                else
                {
                    insert.Dispose();
                    return MemberId;
                }
            }
            catch
            {
                return "创建会员失败";
            }
        }
        #endregion
    }
}
