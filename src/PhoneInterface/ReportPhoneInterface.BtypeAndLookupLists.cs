/*
 * Saves a customer sent from the phone client and serves the lookup lists that the client syncs.
 * AddBtype builds a field dictionary and saves it with Parid through the helper's sql_table_fz
 * routine. It then reads back the new BTypeID by number and name and passes it to the
 * edition-specific interface for audit or update, then stores coordinates and the route link. The
 * other methods each build one SELECT, most of them by appending a where fragment from the caller,
 * and return the rows from the helper chosen by DbName. The methods share no state, and each call
 * gets its own helper through SQLDBManger.getDbHelper(DbName).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using DBUtility.DBManager;
using Model;

namespace DBUtility.PhoneInterface
{
    internal partial class ReportPhoneInterface : BasePhoneInterface
    {
        /// <summary>
        /// Returns the new customer's BTypeID as text. It returns "0" when the save hands back
        /// Parid, and "" when the save returns no rows.
        /// </summary>
        public override string AddBtype(string DbName, string editionname, string Parid, string UserCode, string FullName, string TelAndAddress,
            string LinkMan1, string LinkMobile1, string LinkTel1, string LinkComment1, string pricetype, string ETypeID, string UpdateReason,
            string Image1, string Image2, string Image3, string Longitude, string Latitude, string Distance, string LineID, string loginid,
            string GatherBTypeID)
        {
            //调用更新修改客户接口 
            Dictionary<string, object> dic = new Dictionary<string, object>();
            DataTable dt = new DataTable();
            // Each key names a column for the save routine; the placeholders ("无", empty strings,
            // zeros) fill columns the phone client does not send.
            dic["FullName"] = FullName;                   //客户的全称   
            dic["Number"] = UserCode;                     //客户编号
            dic["FullName"] = FullName;                   //客户全称
            // The spelling column is derived from FullName, so it always matches the stored name.
            dic["SimpleSpell"] = GetChineseSpell.Convert(FullName);             //客户简拼
            dic["LinkTel"] = TelAndAddress;
            // The unit phone and unit mobile come from the first contact's fields, while LinkTel
            // takes the combined phone-and-address text.
            dic["UnitTel"] = LinkTel1;                    //联系人电话也是手机号
            dic["UnitMobile"] = LinkMobile1;              //联系人电话也是手机号
            dic["UnitFax"] = string.Empty;
            dic["UnitEmail"] = string.Empty;
            dic["UnitAccount"] = string.Empty;
            dic["UnitBank"] = string.Empty;
            dic["LinkMan"] = LinkMan1;
            dic["UnitQQ"] = string.Empty;
            dic["TaxNum"] = string.Empty;
            dic["Address"] = "无";                       //地址用无代替
            dic["PostalCode"] = "无";                     //邮政编码用无代替
            dic["ShowOrder"] = "无";                      //显示顺序都是无
            dic["AreaTypeID"] = "00000";
            dic["Mobile"] = string.Empty;
            dic["Remark"] = "";
            dic["LinkComment"] = LinkComment1;
            dic["Area"] = "无";
            dic["AllowStock"] = 0;
            dic["AllowSell"] = 0;
            dic["AllowTopMinus"] = 0;
            dic["AllowLowMinus"] = 0;
            dic["AllowTopOrder"] = 0;
            dic["AllowLowOrder"] = 0;
            dic["AllowOtherDays"] = 0;
            dic["AllowPutMort"] = 0;
            // A price type of "0" is stored as "1", so "0" becomes "1" and "3" stays "3". The
            // remapped value is also what UpdateCustomerupdate receives later.
            if (pricetype == "0")
            {
                pricetype = "1";
            }
            dic["PriceType"] = pricetype;
            dic["Comment"] = string.Empty;                  //太长了，不想保存进去地址了
            dic["UploadNumber"] = string.Empty;
            dic["ImageFileName"] = string.Empty;
            dic["UnitContactName"] = "无";
            dic["FTypeID"] = 17d;
            dic["InfoTypeID"] = "0";
            dic["IsStop"] = 0;
            dic["IsDeleted"] = 0;
            dic["LimitIDSet"] = 100;
            dic["ContactIDSet"] = 100;
            dic["UnitName"] = string.Empty;
            dic["StandbySpell"] = string.Empty;
            dic["NameSpell"] = string.Empty;
            dic["ClientNo"] = string.Empty;
            dic["ClientName"] = "";
            dic["BIID"] = 0;
            dic["DayCreditMoney"] = 0;
            dic["IsNotBlack"] = 0;
            dic["RefCustomerID"] = 0;
            dic["RefCustomerName"] = "";
            dic["Source"] = "Phone";
            string newbid = "";
            //调用[s_table]保存，传入参数：dic数据集,"",指定接口为new_客户资料卡片
            dt = SQLDBManger.getDbHelper(DbName).sql_table_fz("new_客户资料卡片", dt, dic, Parid).Copy();                //数据返回

            if (dt.Rows.Count > 0)
            {
                // If the save returns Parid itself, the add is treated as failed and newbid
                // becomes "0". Otherwise the ID is looked up by Number and FullName, with single
                // quotes doubled so that O'Neil becomes O''Neil in the literal.
                if (dt.Rows[0][0].ToString() == Parid)
                {
                    //说明添加失败，调用获取ID接口
                    newbid = "0";
                }
                else
                {
                    newbid = SQLDBManger.getDbHelper(DbName).sqltoname("select BTypeID from new_经销商 where Number='" + (UserCode ?? "").Replace("'", "''")
                        + "' and FullName='" + (FullName ?? "").Replace("'", "''") + "'", 0);
                }
            }
            // Every step after the save runs inside a catch-all, so a failure in the audit,
            // coordinate or route steps still returns newbid. An empty newbid (no rows returned)
            // is not "0", so it also takes the second branch.
            try
            {
                if (newbid == "0")
                {//如果客户重命名
                }
                else
                {//添加成功后，调用更新审核接口
                    // The interface is chosen by editionname. Its existence check decides between
                    // updating an existing audit record and inserting a new one. The insert is
                    // called on this instance, not on bp, and TelAndAddress fills both
                    // address-style parameters.
                    BasePhoneInterface bp = PhoneInterfaceManger.getPhoneInterfaceVersion(editionname);
                    if (bp.UpdateCustomerifexists(DbName, newbid))
                    {
                        //如果存在，则更新
                        if (bp.UpdateCustomerupdate(DbName, newbid, loginid, TelAndAddress, TelAndAddress, UpdateReason, LinkMan1, LinkMobile1,
                            Image1, Image2, Image3, Longitude, Latitude, Distance, LineID, FullName, LinkMobile1, pricetype))
                        {//发布更新
                        }
                    }
                    else
                    {
                        //如果不存在，则直接插入审核数据
                        if (UpdateCustomerinsertdatashenhe(DbName, "", newbid, loginid, TelAndAddress, TelAndAddress, UpdateReason, LinkMan1, LinkMobile1,
                            Image1, Image2, Image3, Longitude, Latitude, Distance, LineID, loginid, FullName, LinkMobile1))
                        {//发布更新
                        }
                    }

                    // Coordinates are saved only when Longitude is non-empty, and Latitude is not
                    // checked on its own. The returned flag is not acted on.
                    if (Longitude.ToString() != "")
                    {
                        bool flag = savedata(DbName, newbid, Longitude, Latitude);
                    }

                    // A route link is written only when LineID has a value; the result flag is not
                    // used afterwards.
                    if (!String.IsNullOrEmpty(LineID))
                    {
                        bool flag = insertnewbtypeid(DbName, newbid, LineID, loginid);
                    }
                }
            }
            catch
            {
            }
            return newbid;
        }

        public override DataTable GetPriceTrackOnLine(string DbName, string PTypeID, string BTypeID, String STYPEID)
        {
            DataTable dt = new DataTable();
            // PTypeID arrives as a pipe-separated list and becomes a quoted IN list: "A|B" becomes
            // "'A','B'". Quotes are doubled before the pipes are replaced, so the quotes added
            // here stay intact.
            PTypeID = PTypeID.Replace("'", "''").Replace("|", "','");
            PTypeID = "'" + PTypeID + "'";
            // At most 20 bill-type rows are returned for the given customer and products.
            string sql = "select top 20 object_id as billtypeid,object_name  as BillName,tableName as TableName,ppricetypeid as pricetypeid,PriceName " +
               " from fz_s_GetPriceTrackOnLineBillType " +
                              " where BTypeID='" + (BTypeID ?? "").Replace("'", "''") + "' and PtypeId in (" + PTypeID + ")";
            return SQLDBManger.getDbHelper(DbName).sql_table(sql.ToString(), dt);
        }

        public override bool GetIfAudit(string DbName, string ETypeID_)
        {
            // Audit is reported as required for every employee, whatever ETypeID_ holds.
            return true;
        }

        /// <summary>
        /// 单位审核图片查询
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="ptypeid"></param>
        /// <returns></returns>
        public override string images(string DbName, string ptypeid)
        {
            string sql = "";
            // Returns the first matching product's PictureStorage bytes as Base64, or "0" when
            // there is no row or the picture is null.
            sql = " select PictureStorage,filename from FZ_D_Product where ptypeid ='" + (ptypeid ?? "").Replace("'", "''") + "'"; 
            DataTable dt = new DataTable();
            string image = "";//获得商品图片的集合
            try
            {
                 // A failed query is swallowed, which leaves dt empty so that the method returns
                 // "0".
                 DataTable dtpath = SQLDBManger.getDbHelper(DbName).sql_table(sql, dt);
            }
            catch (Exception)
            {
            }

            // Rows are read from dt, the table passed into sql_table, not from the returned
            // dtpath.
            if (dt.Rows.Count > 0 && dt.Rows[0]["PictureStorage"] != DBNull.Value)
            {
                byte[] data = (byte[])dt.Rows[0]["PictureStorage"];
                image = Convert.ToBase64String(data);
                return image;
            }
            return "0";
        }
        #region 同步基础资料
       /// <summary>
       /// 获取商品
       /// </summary>
       /// <param name="DbName"></param>
       /// <param name="strWhere"></param>
       /// <returns></returns>
        public override DataTable GetPTypeCYList(string DbName, string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select PTypeId,");
            strSql.Append("PFullName");
            strSql.Append(" from v_fZPTypeSpell");
            // strWhere follows a single space, so it must be a whole clause such as "where ...".
            strSql.Append(" " + strWhere);
            return SQLDBManger.getDbHelper(DbName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// 获取纬度位置
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public override DataTable GetBelratorLatitudeCYList(string DbName, string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            // strWhere is joined with no separator, so the caller supplies the leading space and
            // the keyword.
            strSql.Append("select SerialNo,Latitude as Value from fz_D_Latitude " + strWhere + "");
            DataTable dt = new DataTable();
            return SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }

        /// <summary>
        /// 获取往来单位
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public override DataTable GetBTypeCYList(string DbName, string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            // A null UnitName comes back as an empty string.
            strSql.Append("select BTypeId,isnull(UnitName,'') as UnitName,FullName,");
            strSql.Append("Number,SimpleSpell,Image1,LineName,Address,");
            strSql.Append("LinkMan,LinkMan1,LinkMobile1");
            // strWhere sits before the fixed ORDER BY on simplespell, so it must not carry its own
            // ordering.
            strSql.Append(" from v_fzbtypedealers2 " + strWhere + " order by ");
            strSql.Append("simplespell");
            return SQLDBManger.getDbHelper(DbName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// 获取经销商
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public override DataTable GetCYListDealers(string DbName, string strWhere)
        {
            DataTable dt = new DataTable();
            string sql = "";
            // Returns every dealer joined to its BType row by ID, sorted by FullName, whatever
            // strWhere holds.
            sql = "select BTypeID,FullName,Number,d.LineName from fz_D_Dealers d join FZ_S_BType b on b.BTypeID=d.ID order by FullName";
            return SQLDBManger.getDbHelper(DbName).sql_table(sql.ToString(), dt);
        }

        /// <summary>
        /// 尺码组关系
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public override DataTable GetSizeGroupRelationCYList(string DbName, string strWhere)
        {
            DataTable dt = new DataTable();
            StringBuilder strSql = new StringBuilder();
            // The whole relation table is returned, whatever strWhere holds.
            strSql.Append("select SizeGroupRelationId,SIZEID,SizeGroupID from piSizeGroupRelation");
            return SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }

        /// <summary>
        /// 尺码组
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public override DataTable GetSizeGroupCYList(string DbName, string strWhere)
        {
            DataTable dt = new DataTable();
            StringBuilder strSql = new StringBuilder();
            // strWhere is joined straight onto the table name, so it has to begin with a space.
            strSql.Append("select SizeGroupId,fullname,number from piSizeGroup" + strWhere + "");
            return SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }

        /// <summary>
        /// 颜色
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public override DataTable GetColorCYList(string DbName, string strWhere)
        {
            DataTable dt = new DataTable();
            StringBuilder strSql = new StringBuilder();
            // Like the size-group query, strWhere is joined with no separator.
            strSql.Append("select ColorId,FullName from pipcolor" + strWhere + "");
            return SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }

        /// <summary>
        /// 尺码
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public override DataTable GetSIZECYList(string DbName, string strWhere)
        {
            DataTable dt = new DataTable();
            StringBuilder strSql = new StringBuilder();
            // strWhere follows the table name directly and needs its own leading space.
            strSql.Append("select SIZEID,NAME from piPSIZES" + strWhere + "");
            return SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }

        /// <summary>
        /// 条码
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public override DataTable GetPTypeBarCodeCYList(string DbName, string strWhere)
        {
            DataTable dt = new DataTable();
            StringBuilder strSql = new StringBuilder();
            // BarCode is returned under three aliases, along with the name, colour and size
            // columns.
            strSql.Append("select v.BarCode BarCode1 , v.FullName FullName1 ,");
            strSql.Append(" v.Color Color1 , v.Size Size1 ,");
            strSql.Append(" v.BarCode BarCodeFZ , v.Barcode Barcode ,d.PTypeId PTypeId");
            strSql.Append(" from FZ_D_Product d left join FZ_S_UniqueCode v on d.PTypeId=v.PTypeId");
            // The WHERE repeats the join condition, so only products with a matching code row
            // remain despite the left join. strWhere follows that condition and so must start with
            // " and".
            strSql.Append(" where d.PTypeId=v.PTypeId " + strWhere + "");
            return SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }

        /// <summary>
        /// 单位
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public override DataTable GetPTypeUnitCYList(string DbName, string strWhere)
        {
            DataTable dt = new DataTable();
            StringBuilder strSql = new StringBuilder();
            // basiccount is 1 when number is null or 0 and 0 otherwise, so number 5 gives 0 and
            // null gives 1. The ascending sort puts products with a nonzero number first.
            strSql.Append("select ptypeid,case isnull(number,0) when 0 then 1 else 0 end as basiccount from FZ_D_Product" + strWhere + " order by basiccount");
            return SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }
        #endregion
    }
}
