/*
 * Exposes three phone-interface operations, each run through the database helper that
 * DBManager.SQLDBManger.getDbHelper returns for DbName. AddBtype fills a column-to-value
 * dictionary for a new trading-unit record and saves it with sql_table_cm. It then looks up the
 * new row's BTypeid by user code and full name and, when an ID is found, records follow-up data
 * through the edition-specific interface and helper methods. GetStockGoodsNumber builds one
 * grouped stock query from fragments, adding optional product and warehouse filters. GetSerialBill
 * picks one of four detail queries by bill type. Caller values pass through EscapeSqlText before
 * being joined into SQL text.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;

namespace DBUtility.PhoneInterface
{
   public partial class ERPV3DravoZo90:BasePhoneInterface
   {
        /// <summary>
        /// 添加客户
        /// </summary>
        /// <returns></returns>
        public override string AddBtype(string DbName, string editionname, string Parid, string UserCode, string FullName, string TelAndAddress, string LinkMan1, string LinkMobile1, string LinkTel1, string LinkComment1, string pricetype, string ETypeID, string UpdateReason, string Image1, string Image2, string Image3, string Longitude, string Latitude, string Distance, string LineID, string loginid, string GatherBTypeID)
        {
            // Keys are column names handed to sql_table_cm. Most keys get fixed empty or "0"
            // values; only the name, code, address, contacts, salesman and gather ID come from the
            // parameters.
            Dictionary<string, Object> DictionarySave = new Dictionary<string, object>();
            DataTable tbBtype = new DataTable();

            DictionarySave["ParID"] = Parid;//父id
            DictionarySave["BSort"] = "往来单位类型";//类别
            DictionarySave["UserCode"] = UserCode;//编号
            DictionarySave["FullName"] = FullName;//单位名称
            // The short name is the first six characters of FullName, so a ten-character name
            // keeps characters 0 to 5, while a name of six or fewer characters is used whole. A
            // null FullName throws here.
            DictionarySave["ShortName"] = FullName.Length <= 6 ? FullName : FullName.Substring(0, 6);//简称
            DictionarySave["Area"] = "";//区域
            DictionarySave["City"] = TelAndAddress;//单位地址
            DictionarySave["FAddress"] = "";//地址2
            DictionarySave["CNumber"] = "";//客户编码
            DictionarySave["EMail"] = "";//邮箱
            DictionarySave["WebAddress"] = "";//网址
            DictionarySave["ExLinkMan1"] = "0";//联系人1
            DictionarySave["ExLinkMan2"] = "0";//联系人2

            // LinkComment1 is stored under the ExPhone key, not under LinkComment1, which stays
            // empty below.
            DictionarySave["ExPhone"] = LinkComment1;//备注
            DictionarySave["ExWeChat"] = "";//微信
            DictionarySave["ExQQAcct"] = "";//QQ
            DictionarySave["ExBuildArea"] = "";//建筑面积
            DictionarySave["ExOtherBrand"] = "";//其它品牌
            DictionarySave["LinkTel1"] = LinkTel1;//联系人手机1
            DictionarySave["LinkTel2"] = "";//联系人手机2
            DictionarySave["ExRank"] = "";//级别
            DictionarySave["ExCardNumber"] = "";//营业执照号
            DictionarySave["ExBillName"] = "";//发票注册名称
            DictionarySave["ExBillAccount"] = "";//增值账号
            DictionarySave["ExOpenAccount"] = "";//开户银行
            DictionarySave["ExAccountName"] = "";//银行账号

            DictionarySave["LinkMan1"] = LinkMan1;//联系人1
            DictionarySave["LinkSex1"] = "男";//男
            DictionarySave["LinkPost1"] = "";//职称
            DictionarySave["LinkPhone1"] = "";//电话
            DictionarySave["LinkMobile1"] = "";//联系人手机1
            DictionarySave["LinkComment1"] = "";//备注
            DictionarySave["LinkMan2"] = "";//联系人2
            DictionarySave["LinkSex2"] = "";//性别
            DictionarySave["LinkPost2"] = "";//职称
            DictionarySave["LinkPhone2"] = "";//电话
            // The caller's LinkMobile1 goes into the LinkMobile2 key; the LinkMobile1 key itself
            // is set to an empty string.
            DictionarySave["LinkMobile2"] = LinkMobile1;//手机号
            DictionarySave["LinkComment2"] = "";//备注
            DictionarySave["Stop"] = "";//禁用
            DictionarySave["Prompt"] = "系统添加";
            DictionarySave["EditedUserName"] = "";
            DictionarySave["LinkMobile1Time"] = "";
            DictionarySave["LinkMobile2Time"] = "";
            DictionarySave["ExpertNum"] = "";
            DictionarySave["ExLinkMan5"] = "";   //大区
            DictionarySave["ExLinkMan6"] = "";   //办事处
            DictionarySave["ExBuyType"] = "";//购买产品
            DictionarySave["ExBigCustomer"] = "";//一类网点
            // Server local time, formatted by the current culture's default DateTime string.
            DictionarySave["EditedTime"] = System.DateTime.Now.ToString();

            DictionarySave["RegDateTime"] = "";
            // Saved as "0"; the real ID is read back from the table after the save.
            DictionarySave["BTypeID"] = "0";        //往来单位ID
            DictionarySave["PW"] = GetChineseSpell.Convert(FullName);
            // A null or empty salesman ID is stored as "0".
            DictionarySave["ETypeID"] = string.IsNullOrEmpty(ETypeID) ? "0" : ETypeID;        //业务员ID
            DictionarySave["BeginRec"] = "";
            DictionarySave["CompanyID"] = "0";
            DictionarySave["LocalID"] = "";
            DictionarySave["Level"] = "0";       //级别
            DictionarySave["CountryID"] = "";       //国家
            DictionarySave["AreaID"] = "";        //地区、城市
            DictionarySave["Extra"] = "";     //额度审批管理 系线产品
            DictionarySave["TradeTaxRate"] = "0";
            // GatherBTypeID also decides, after the save, whether a BaseConfig row is inserted.
            DictionarySave["ExDistribution"] = GatherBTypeID; //客户代码，唯一键约束
            DictionarySave["ExPTaxRate"] = "0";   //自提模式
            DictionarySave["ExPMode"] = "0";   //工厂流水号

            // Copy detaches the returned table from the helper. A result with at least one row
            // counts as a saved record; with zero rows the method returns an empty BTypeid.
            tbBtype = DBManager.SQLDBManger.getDbHelper(DbName).sql_table_cm("往来单位类别", tbBtype, DictionarySave).Copy();
            string BTypeid = "";
            if (tbBtype.Rows.Count > 0)
            {
                //二级安装地址，添加关注终端客户
                BTypeid = DBManager.SQLDBManger.getDbHelper(DbName).sqltoname("Select BTypeid From 往来单位类别 where userCode='" + EscapeSqlText(UserCode) + "' and status=0 and FullName='" + EscapeSqlText(FullName) + "'", 0);
                // Only when no gather ID was given is a BaseConfig row inserted for each
                // BaseEmpLoyeeType row the select returns, using the new BTypeid as both UserCode
                // and FullName. This runs before the "0" check below.
                if (GatherBTypeID == "")
                {
                    int ret1 = DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql("insert into BaseConfig(EsTypeID,UserCode,FullName, Prompt, SortNumber, DeterminationTime,Status) select ETypeId,'" + EscapeSqlText(BTypeid) + "','" + EscapeSqlText(BTypeid) + "','安装商','0',getdate(),0 from BaseEmpLoyeeType where TypeUserCode=''");
                }

                #region 添加客户
                // Any exception in the follow-up steps is caught and dropped, so the BTypeid found
                // above is still returned.
                try
                {

                    // A BTypeid of "0" skips every follow-up step.
                    if (BTypeid == "0")
                    {

                    }
                    else
                    {
                        // The interface for editionname checks whether a customer record already
                        // exists for this BTypeid. If so, it is updated; if not, a new one is
                        // inserted through UpdateCustomerinsertdatashenhe. TelAndAddress fills
                        // both address arguments, and the boolean results lead to no further
                        // action.
                        BasePhoneInterface BasePhone_ = PhoneInterfaceManger.getPhoneInterfaceVersion(editionname);
                        //新增修改
                        if (BasePhone_.UpdateCustomerifexists(DbName, BTypeid))
                        {
                            if (BasePhone_.UpdateCustomerupdate(DbName, BTypeid, loginid, TelAndAddress, TelAndAddress, UpdateReason, LinkMan1,
                               LinkMobile1, Image1, Image2, Image3, Longitude, Latitude, Distance, LineID, FullName, LinkMobile1, pricetype))
                            {
                            }
                        }
                        else
                        {
                            if (UpdateCustomerinsertdatashenhe(DbName, "", BTypeid, loginid, TelAndAddress, TelAndAddress,
                                UpdateReason, LinkMan1, LinkMobile1, Image1, Image2, Image3, Longitude, Latitude, Distance,
                                LineID, loginid, FullName, LinkMobile1))
                            {
                            }
                        }
                        // Coordinates are saved only when Longitude is non-empty; a null Longitude
                        // would throw here.
                        if (Longitude.ToString() != "")
                        {
                            savedata(DbName, BTypeid, Longitude, Latitude);
                        }
                        // The route link is added only when LineID has a value.
                        if (!string.IsNullOrEmpty(LineID))
                        {
                            insertnewbtypeid(DbName, BTypeid, LineID, loginid);
                        }

                    }

                }
                catch
                {
                }
                #endregion

                // The same BTypeid is returned on both paths; it is empty when the save returned
                // no rows.
                return BTypeid;
            }
            else
            {
                return BTypeid;
            }
        }
        /// <summary>
        /// 获取库存商品数量，需要手机端已登录账套ID
        /// </summary>
        /// <param name="KTypeid">仓库</param>
        /// <param name="PTypeid">商品</param>
        /// <returns></returns>
        public override System.Data.DataTable GetStockGoodsNumber(string DbName, string KTypeid, string PTypeid)
        {
            DataTable dt = new DataTable();
            string strnumber = "";
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            // Each non-blank filter appends an escaped AND condition on t1. A blank or
            // whitespace-only value adds no filter; a null value throws on ToString.
            if (PTypeid.ToString().Trim() != "")//商品编码
            {
                strnumber = strnumber + " and t1.PTypeid='" + EscapeSqlText(PTypeid) + "' ";
            }
            if (KTypeid.ToString().Trim() != "") //仓库Id
            {
                strnumber = strnumber + " and t1.Ktypeid = '" + EscapeSqlText(KTypeid) + "' ";
            }
            // Each quantity is summed two ways: multiplied by Goodsunit.UnitGram and divided by
            // UnitRate. For example, a TotalQty of 24 with UnitRate 12 gives a TotalNumber of 2.
            strSql.Append("select distinct t1.PTypeid,t4.UserCode as PtypeUserCode,t4.FullName PTypeName,");
            strSql.Append(" sum(t1.TotalQty * t3.UnitGram) as TotalQty,");  //--库存数量,单位实数
            strSql.Append(" sum(t1.TotalQty / t3.UnitRate) as TotalNumber,");  //--库存数量,单位数量中的大单位
            strSql.Append(" sum(t1.CQty * t3.UnitGram) as CQty,");  //--在途数量，含义是锁库，预定表未审核算在途
            strSql.Append(" sum(t1.CQty / t3.UnitRate) as CNumber,");  //--在途数量，单位数量
            strSql.Append(" sum(t1.UsableQty * t3.UnitGram) UsableQty,");//--可用数量,单位实数
            strSql.Append(" sum(t1.UsableQty / t3.UnitRate) as UsableNumber,");  //--可用数量,单位数量
            strSql.Append(" t2.name,t2.isbusiness ");
            strSql.Append(",t5.ETypeID,t5.FullName as EmployeeName,t5.Tel as EmployeeTel,t5.Mobile as EmployeeMobile "); //--库管仓库人员
            strSql.Append(" from pservepbq0 t1");
            strSql.Append(" join ptypetochild t7 on t1.ptypeid=t7.childid");
            strSql.Append(" left join KtypeChild t6 on t6.ChildID=t1.KTypeId and t1.kindid=10"); //--本人对应的仓库
            // The extra ETypeID condition on t6 is appended only when fun_CheckDepartId returns
            // something other than "0".
            if (DBManager.SQLDBManger.getDbHelper(DbName).sqltoname("select DBUtility.dbo.[fun_CheckDepartId](1012,BasePositionId) from UserGroup where BaseUserID=(select top 1 BaseUserID from BaseUser where UserCode='" + "" + "')", 0) != "0")
            {
                strSql.Append(" and t6.ETypeID = (select ETypeID from BaseUser where UserCode='" + "" + "')  ");
            }
            strSql.Append(" t2.BaseKtypeid=t1.KTypeId");
            strSql.Append(" join ptype t4 on t4.ptypeid=t7.parentid ");
            strSql.Append(" join Goodsunit t3 on t4.ptypeid=t3.ptypeid "); //采用什么换算模式
            // The derived table links product children through ptypetounit and ptypeuintext to the
            // Goodsunit conversion row, giving each warehouse child's ComputeMode. Only rows with
            // active status in the first three tables are kept.
            strSql.Append(" left join (select distinct t6.KTypeId as KTypeIdChild,t5.ComputeMode as ComputeModeChild from ptypetochild t1 "); //采用什么换算模式
            strSql.Append(" join ptypetounit t2 on t1.parentid=t2.ptypeid"); //--商品->商品核算单位
            strSql.Append(" join ptypeuintext t3 on t2.ptypeunitid=t3.id"); //--商品核算单位->实际计量单位
            strSql.Append(" join KtypeChild t6 on t1.childid=t6.ptypeid"); //--商品子分类ID->仓库核算
            strSql.Append(" join Goodsunit t5 on t3.unitconvert=t5.name and t1.parentid=t5.ptypeid"); //--仓库核算单位->计量换算
            strSql.Append(" where t1.status=0 and t2.Status=0 and t3.Status=0)"); //--存在的状态
            strSql.Append(" t5 on t1.ktypeid=t5.KTypeIdChild");
            strSql.Append(@"left join  (select distinct ETypeID ,basedepartid from BaseUser  where UserCode='"+"" + "') t6 on t6.basedepartid =t2.BaseDepartid ");
            strSql.Append(" left join BaseEmpLoyeeType t5 on t6.ETypeID=t5.ETypeID where 0=0 and t1.status=0");
            // Only kindid 11 rows whose fullname appears as a BaseConfig usercode with EsTypeID
            // 9998, productline 5 and status 0 are counted.
            strSql.Append(" and t1.kindid=11 and t1.fullname in");
            strSql.Append(" (select usercode from BaseConfig where EsTypeID=9998 and productline=5 and  status=0)"); //--经销商特殊仓限制
            // The optional product and warehouse conditions join the WHERE clause here, before
            // grouping.
            strSql.Append(strnumber);
            strSql.Append(" group by  t1.PTypeid,t7.FullName,t2.ktypeid,t2.name,t2.isbusiness");
            strSql.Append(",t5.ETypeID,t5.FullName,t5.Tel,t5.Mobile,t4.UserCode"); //--库管仓库人员
            // HAVING drops groups with no positive usable, in-transit or total quantity in large
            // units. The rows are sorted by PTypeid, highest first.
            strSql.Append(" having (sum(t1.UsableQty / t3.UnitRate)>0 or sum(t1.CQty / t3.UnitRate)>0 or sum(t1.TotalQty / t3.UnitRate)>0) order by t1.PTypeid desc");
            // Only the first table of the returned DataSet is passed back.
            return DBManager.SQLDBManger.getDbHelper(DbName).Query(strSql.ToString()).Tables[0];

        }
       /// <summary>
        /// 查询单据明细信息
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="BillNumberId"></param>
        /// <param name="BillType"></param>
        /// <returns></returns>
        public override  System.Data.DataTable GetSerialBill(string DbName, string STypeID_, string BillNumberId, string BillType, string IsBusiness, string PtypeId)
        {
            // Starts empty and is returned unchanged when BillType matches none of the four cases.
            System.Data.DataTable tbBtype = new System.Data.DataTable();
            switch (BillType)
            {
                case Sing:
                    // Detail lines of the given sales bill for one product, limited to
                    // TotalStock=0, with the product name and picture fetched by subqueries. All
                    // four queries return the same column aliases, though PtypeName and RelatPic
                    // swap order in the stock cases.
                    string Sql = @"
                   select (Select FullName from PType where PTypeid = SellOutDetail.PTypeID ) PtypeName,
                          (Select RelatPic from PType where PTypeid = SellOutDetail.PTypeID ) RelatPic,
                           Comment Remark, Qty, Price, Amount, Discount, DisAmount,ActualAmount, TaxRate, Tax, TaxAmount, PlotCode,
                           ExpiredDate, ProductDate,'' SpecNo,SellOutDetailID BillDetailId ,SellOutDetail.Ktypeid  from SellOutDetail 
                   where  SellOutDetail.TotalStock=0 and SellOutID='" + EscapeSqlText(BillNumberId) + "'  and PtypeId='" + EscapeSqlText(PtypeId) + "'";
                    DBManager.SQLDBManger.getDbHelper(DbName).sql_table(Sql.ToString(), tbBtype);
                    break;
                case Mod:
                    // This case has no product lookup: it returns 0 as the name, '000.jpg' as the
                    // picture, and Srprice as both price and amount. It reads rows with
                    // TotalStock=1.
                    string SqlMod = @" 
                  select  0  PtypeName,
                          '000.jpg' RelatPic,
                           Comment Remark, Qty,Srprice Price , Srprice Amount,0 Discount, 0 DisAmount,0 ActualAmount, TaxRate,0 Tax, 0 TaxAmount,'' PlotCode, '' ExpiredDate, '' ProductDate,'' SpecNo,
                           ModularDetailId BillDetailId ,Ktypeid from  ModularDetail  where  TotalStock=1 and ModularId='" + EscapeSqlText(BillNumberId) + "'  and PtypeId='" + EscapeSqlText(PtypeId) + "'";
                    DBManager.SQLDBManger.getDbHelper(DbName).sql_table(SqlMod.ToString(), tbBtype);
                    break;
                case Stock:
                    // Stock detail rows with STypeID 1. Prices, amounts and taxes are returned as
                    // 0, while Discount and SpecNo come from the table.
                    string SqlS = @" 
                   select (Select RelatPic from PType where PTypeid = StockDetail.PTypeID ) RelatPic,
                          (Select FullName from PType where PTypeid = StockDetail.PTypeID ) PtypeName,
                           Comment Remark, Qty,0 Price, 0 Amount, Discount, 0 DisAmount, 0 ActualAmount, 0 TaxRate, 0 Tax, 0 TaxAmount, PlotCode,
                           ExpiredDate, ProductDate,SpecNo,StockDetailId BillDetailId ,StockDetail.ktypeid from StockDetail where STypeID =1 and StockID='" + EscapeSqlText(BillNumberId) + "'  and PtypeId='" + EscapeSqlText(PtypeId) + "'";
                    DBManager.SQLDBManger.getDbHelper(DbName).sql_table(SqlS.ToString(), tbBtype);
                    break;
                case Err:
                    // Stock detail rows with STypeID 2 and TotalStock 0. All money columns and
                    // SpecNo are returned as 0.
                    string SqlE = @" 
                  select (Select RelatPic from PType where PTypeid = StockDetail.PTypeID ) RelatPic,
                         (Select FullName from PType where PTypeid = StockDetail.PTypeID ) PtypeName,
                          Comment Remark, Qty, 0 Price, 0 Amount, 0 Discount, 0 DisAmount,0 ActualAmount, 0 TaxRate,0 Tax, 0 TaxAmount, PlotCode,
                        ExpiredDate, ProductDate, 0 SpecNo,StockDetail.StockDetailId BillDetailId ,StockDetail.ktypeid  from  StockDetail where StockDetail.TotalStock=0 and STypeID =2 and StockID='" + EscapeSqlText(BillNumberId) + "'  and PtypeId='" + EscapeSqlText(PtypeId) + "'";
                    DBManager.SQLDBManger.getDbHelper(DbName).sql_table(SqlE.ToString(), tbBtype);
                    break;
            }
            return tbBtype;
        }
   }
}
