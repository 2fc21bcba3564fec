/*
 * Runs read queries and stored procedures against the ERP database chosen by DbName for the phone
 * interface: serial stock, serial history, barcode checks, price tiers, bill lookup and approval,
 * a login check, product images and lookup lists. Each method gets a helper from
 * SQLDBManger.getDbHelper(DbName) and returns a DataTable from either a composed SELECT passed to
 * sql_table or a stored procedure passed to RunProcedure. Single caller values are passed through
 * EscapeSqlValue and quoted before being placed in the text, while strWhere fragments are appended
 * as they stand. The methods share no state, since each one builds its own DataTable and SQL, so
 * they can be called in any order.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Data.SQLite;
using DBUtility.DBManager;

namespace DBUtility.PhoneInterface
{
    /// <summary>
    /// ERPV3DravoZo90 公共类
    /// </summary>
    public partial class ERPV3DravoZo90 : BasePhoneInterface
    {
        /// <summary>
        /// 库存查询
        /// </summary>
        public override DataTable GetSerialStock(string DbName, string STypeID_, string KtypeId, string PtypeId)
        {
            DataTable dt = new DataTable();

            string KType_ = "";

            // Each optional filter is appended only when its value is non-empty, so passing "" for
            // both returns stock for every warehouse; no wildcard is added to these LIKE values.
            if (KtypeId != "")
            {
                KType_ += " and KType.Fnumber like " + "'" + EscapeSqlValue(KtypeId) + "'";
            }
            if (STypeID_ != "")
            {
                KType_ += " and STypeItem.STypeID like " + "'" + EscapeSqlValue(STypeID_) + "'";
            }

            // PtypeId is matched as a serial prefix, so "AB" finds "AB001" and "ABX"; only batches
            // starting with five zeros count, and quantities are summed per warehouse, STypeID and
            // serial, so one serial held in two warehouses yields two rows.
            string strSql = @"SELECT PType.SerialNo, KType.Fname as Fname1, KType.FNumber as FNumber1 , SUM(kStock.qty)  AS StockQty1,STypeItem.STypeID " +
                              @"FROM  PItem kStock LEFT OUTER JOIN PType ON PType.PTypeID = kStock.PTypeID LEFT OUTER JOIN " +
                              @"KType ON KType.KTypeID = kStock.KTypeID LEFT OUTER JOIN " +
                              @"STypeItem ON STypeItem.KTypeID = kStock.KTypeID WHERE PType.SerialNo like '" + EscapeSqlValue(PtypeId) + "%' and (kStock.Batch LIKE '00000%')" + KType_ + " GROUP BY KType.Fname, KType.FNumber, STypeItem.STypeID,PType.SerialNo";
            return DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }

        /// <summary>
        /// 订单接口
        /// </summary>
        public override DataTable GetSerialTrackOnLine(string DbName, string STypeID_, string PTypeSerial)
        {
            DataTable dt = new DataTable();

            // Returns at most 10000 rows, newest OperDate first, limited to BillPropertyID 2 and
            // to rows with a non-empty serial that starts with PTypeSerial.
            string strSql = @"SELECT TOP 10000 huobi.PTypeID as PTypeID,BillCode,OperCode,KType.FName as FName,KType.FNumber FNumber,OperDate,SerialNo FROM Type " +
                                @"INNER JOIN huobi ON Type.BTypeID = huobi.BTypeID " +
                                @"INNER JOIN KType ON huobi.KTypeID = KType.KTypeID " +
                                @"WHERE Type.BillPropertyID = 2 and (SerialNo <> '' )" + " and SerialNo like '" + EscapeSqlValue(PTypeSerial) + "%' ORDER BY OperDate DESC";
            return DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }

        /// <summary>
        /// 条码检测接口
        /// </summary>
        public override DataTable GetSerial(string DbName, string STypeID_, string KtypeId, string Serial)
        {
            string strSql = "";
            // The Serial argument is compared with PItem.PTypeID, not with a serial column, and
            // only rows with the fixed batch marker in the given warehouse match; the empty
            // SpellCode, builder and orderby columns are added to every row.
            strSql = "select *,'' as SpellCode,'' as builder,'' as orderby  from PItem where PTypeID = '" + EscapeSqlValue(Serial) + "' and Batch = '0000000000000TAG' and KTypeID = '" + EscapeSqlValue(KtypeId) + "'";
            DataTable dt = new DataTable();

            return DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }

        /// <summary>
        /// 查询价格变更
        /// </summary>
        public override DataTable GetPriceTrackOnLine(string DbName, string PTypeID, string BTypeID, string STYPEID)
        {
            string STypeItemID = "";
            // When PTypeID is empty no product filter is added, so every product with a non-empty
            // ShortCode is returned.
            if (PTypeID.Trim().ToString() != "")
            {
                try
                {
                    string[] arr = PTypeID.Split(',');
                    // A single value is used whole and untrimmed; a comma list becomes an IN list
                    // with each item trimmed, so "A, B" gives in('A','B').
                    if (arr.Length == 1)
                    {
                        STypeItemID = STypeItemID + " and PType.PTypeID ='" + EscapeSqlValue(PTypeID) + "' ";
                    }
                    else
                    {
                        STypeItemID = STypeItemID + " and (PType.PTypeID in(" + String.Join(",", arr.Select(v => "'" + EscapeSqlValue(v.Trim()) + "'")) + ")) ";
                    }
                }
                catch
                {
                    STypeItemID = STypeItemID + " and PType.PTypeID ='" + EscapeSqlValue(PTypeID) + "' ";
                }
            }


            if (BTypeID.Trim().ToString() != "")
            {
                // The BTypeID filter is added to the same fragment, so it applies to every branch
                // of the union below.
                STypeItemID = STypeItemID + " and BTypeID ='" + EscapeSqlValue(BTypeID) + "' ";
            }

            StringBuilder strSql = new StringBuilder();

            DataTable dt = new DataTable();

            //销售价格 CostPrice
            //批发价格 BatchPrice
            //加盟价格 Agio1Price
            //特约价格 Agio2Price
            //会员一 Agio3Price
            //频道价格 Agio4Price
            //预付价格 Agio5Price

            strSql.Append("SELECT '销售价格' as BtypePrice,PType.PTypeID,Ptype.[FName] as FName,Ptype.[FNumber] as FNumber,[BatchPrice] as PreferentialPrice,[CostPrice] as StandardPrice FROM [PType] WHERE [PType].ShortCode <> ''" + STypeItemID);
            // Each union branch yields one row per product for a price tier, labelled in
            // BtypePrice; the first branch pairs BatchPrice with CostPrice, and every later branch
            // pairs StandardPrice with that tier's price, so one product gives seven rows.
            strSql.Append("union all SELECT '批发价格' as BtypePrice,PType.PTypeID,Ptype.[FName] as FName,Ptype.[FNumber] as FNumber,[StandardPrice] as PreferentialPrice,[BatchPrice]  as StandardPrice FROM [PType] WHERE [PType].ShortCode <> ''" + STypeItemID);
            strSql.Append("union all SELECT '加盟价格' as BtypePrice,PType.PTypeID, PType.[FName] as FName, PType.[FNumber] as FNumber, [StandardPrice] as PreferentialPrice,[Agio1Price] as StandardPrice FROM [PType] WHERE [PType].ShortCode <> ''" + STypeItemID);
            strSql.Append("union all SELECT '特约价格' as BtypePrice,PType.PTypeID,PType.[FName] as FName,PType.[FNumber] as FNumber,[StandardPrice] as PreferentialPrice,[Agio2Price] as StandardPrice FROM [PType] WHERE [PType].ShortCode <> ''" + STypeItemID);
            strSql.Append("union all SELECT '会员一' as BtypePrice,PType.PTypeID,PType.[FName] as FName,PType.[FNumber] as FNumber,[StandardPrice] as PreferentialPrice,[Agio3Price] as StandardPrice FROM [PType] WHERE [PType].ShortCode <> ''" + STypeItemID);
            strSql.Append("union all SELECT '频道价格' as BtypePrice,PType.PTypeID,PType.[FName] as FName,PType.[FNumber] as FNumber,[StandardPrice] as PreferentialPrice,[Agio4Price] as StandardPrice  FROM [PType] WHERE [PType].ShortCode <> ''" + STypeItemID);
            strSql.Append("union all SELECT '预付价格' as BtypePrice,PType.PTypeID,PType.[FName] as FName,PType.[FNumber] as FNumber,[StandardPrice] as PreferentialPrice,[Agio5Price] as StandardPrice FROM [PType] WHERE [PType].ShortCode <> ''" + STypeItemID);

            return DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }

        /// <summary>
        /// 行业单据显示
        /// </summary>
        public override DataTable GetBillDateorPerson(string DbName, string STypeID_, string billtypeid, string Etypeid, string Billid)
        {
            DataTable dt = new DataTable();
            // The incoming bill type is replaced before the call: 9999 or 5499 become 5010, and
            // any other value, including an empty one, becomes 1178.
            if (billtypeid.Equals("9999") || billtypeid.Equals("5499"))
            {
                billtypeid = "5010";
            }
            else
            {
                billtypeid = "1178";
            }
            // Values go to usp_GetBillDateorPerson as SqlParameters rather than in SQL text;
            // IsPriceOrQty and IsMobileFa are always sent as "1".
            SqlParameter[] sp = new SqlParameter[]{
                new SqlParameter("@ETypeIds",Etypeid),
                new SqlParameter("@Billid",Billid),
                new SqlParameter("@billtypeid",billtypeid),
                new SqlParameter("@IsPriceOrQty","1"),
                new SqlParameter("@IsMobileFa","1")
            };
            dt = DBManager.SQLDBManger.getDbHelper(DbName).RunProcedure("usp_GetBillDateorPerson", sp, dt);
            return dt;
        }

        /// <summary>
         /// 检查单据是否需要审核并审核通过或驳回
         /// </summary>
        public override DataTable IsNoApproved(string DbName, string STypeID_, string editionname, string OperatorId, string StartDate, string EndDate, string BillCode, string BillTypeID, string Comment, string AudState)
        {
            DataTable dt = new DataTable();

            // Client bill type codes are translated before the procedure call; none of the target
            // codes equals a later source code, so at most one mapping applies and any unlisted
            // code is sent unchanged.
            if (BillTypeID.Equals("82"))
            {
                BillTypeID = "1155";
            }
            // 2103 and 2100 become 9999 and 5499, the same two codes that GetBillDateorPerson
            // turns into 5010.
            if (BillTypeID.Equals("2103"))
            {
                BillTypeID = "9999";
            }
            if (BillTypeID.Equals("2100"))
            {
                BillTypeID = "5499";
            }
            if (BillTypeID.Equals("85"))
            {
                BillTypeID = "5785";
            }
            if (BillTypeID.Equals("2111"))
            {
                BillTypeID = "2140";
            }

            // All seven values, including the date strings, are passed as text parameters to
            // usp_AutomaticExamine, whose result table is returned as is.
            SqlParameter[] sp = new SqlParameter[]{
                new SqlParameter("@OperatorId",OperatorId),
                new SqlParameter("@StartDate",StartDate),
                new SqlParameter("@EndDate",EndDate),
                new SqlParameter("@BillCode",BillCode),
                new SqlParameter("@BillTypeID",BillTypeID),
                new SqlParameter("@Comment",Comment),
                new SqlParameter("@AudState",AudState)
            };
            return DBManager.SQLDBManger.getDbHelper(DbName).RunProcedure("usp_AutomaticExamine", sp, dt);
        }

        /// <summary>
        /// 检查是否有审核
        /// </summary>
        public override bool GetIfAudit(string DbName, string ETypeID_)
        {
            string sql = "";
            // True when at least one Person row has an EMail equal to the given ETypeID_; the
            // selected IsLogin column itself is not read.
            sql = @" select PersonID as IsLogin from Person where  EMail = '" + EscapeSqlValue(ETypeID_) + "'";
            return DBManager.SQLDBManger.getDbHelper(DbName).Exists(sql.ToString());
        }

        /// <summary>
        /// 商品图片
        /// </summary>
        public override string images(string DbName, string ptypeid)
        {
            string strSql = "";
            // Rows with a null or empty BigFile are excluded, so a product without an image yields
            // no rows.
            strSql = @"select BigFile from PType p where BigFile is not null and BigFile <> '' and p.PTypeID = '" + EscapeSqlValue(ptypeid) + "'";
            DataTable dt = new DataTable();
            string result = "";
            try
            {
                // Any exception from the query is swallowed and the method goes on to check dt;
                // rows are read from dt, the table handed to sql_table, not from the returned
                // table.
                DataTable dr = DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql, dt);
            }
            catch (Exception)
            {
            }
            if (dt.Rows.Count > 0)
            {
                // Only the first row is used; its BigFile value is cast to a byte array and
                // returned as a Base64 string, and an empty string is returned when dt has no
                // rows.
                byte[] arr = (byte[])(dt.Rows[0]["BigFile"]);
                result = Convert.ToBase64String(arr);
                return result;
            }
            else
            {
                return "";
            }

        }

        /// <summary>
        /// 往来单位
        /// </summary>
        public override DataTable GetCYListDealers(string DbName, string strWhere)
        {
            DataTable dt = new DataTable();
            string strSql = "";
            // Returns every BType row with no filter, plus the empty builder and orderby columns.
            strSql = @"select BTypeID,FfNumber,FfName,ShortCode,state,'' as builder,'' as orderby from BType";

            return DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);

        }

        /// <summary>
        /// 库存参照
        /// </summary>
        public override DataTable GetGoodsstocksCYList(string DbName, string strWhere)
        {
            DataTable dt = new DataTable();

            StringBuilder strSql = new StringBuilder();

            #region 库存数量
            // Qty is always the literal '0' and a null BlindSheet becomes 0.
            strSql.Append("select IPO.PTypeID as PTypeID,KT.KTypeID as KTypeID,PTy.FName as FName1,KT.FName as FName,KT.FNumber as FNumber,PTy.FNumber as FNumber1,'0' as Qty ,isnull(PTy.BlindSheet, 0) as BlindSheet,'' as builder,'' as orderby from BType BT ");
            // Warehouses are linked to business units by equal FNumber, not by an id, and only
            // IPOpen rows with K_Key 1 are kept; the inner joins drop rows lacking a matching
            // unit, warehouse or product.
            strSql.Append("inner join IPOpen IPO on IPO.BTypeID = BT.BTypeID inner join KType KT on  BT.FNumber = KT.FNumber inner join PType PTy on PTy.PTypeID = IPO.PTypeID ");
            strSql.Append("where IPO.K_Key = 1 ");
            #endregion

            return DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }

        /// <summary>
        /// 会员类型参照
        /// </summary>
        public override DataTable GetBelratorVipCardTypeCYList(string DbName, string strWhere)
        {
            DataTable dt = new DataTable();

            string strSql = "";
            // Card types with an empty id are left out, and VipCardTypeFNumber is always an empty
            // string.
            strSql = @"select VipCardTypeID,'' VipCardTypeFNumber,FName,'' as builder,'' as orderby from VipCardType where VipCardTypeID <> '' ";

            return DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }

        /// <summary>
        /// 会员参照
        /// </summary>
        public override DataTable GetBelratorVipCardInfoCYList(string DbName, string strWhere)
        {
            DataTable dt = new DataTable();

            string strSql = "";
            strSql = @"select Vipcard,Name,VipM,VipPhone,VipR,VipStates,'' as builder,'' as orderby from VipCardInfo";

            return DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }

        /// <summary>
        /// 费用参照
        /// </summary>
        public override DataTable GetFeiYongCYList(string DbName, string strWhere)
        {
            DataTable dt = new DataTable();

            string strSql = "";
            // Mark & 2 = 2 tests bit value 2, so Mark 3 or 6 passes while 4 or 1 does not; rows
            // with an empty FFname are left out.
            strSql = @"select Fname,Fnumber,Remark,'' as builder,'' as orderby from ATypeFee where (Mark&2 = 2) and ATypeFee.FFname <> '' ";

            return DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }

        /// <summary>
        /// 账目科目参照
        /// </summary>
        public override DataTable GetATypeCYList(string DbName, string strWhere)
        {
            DataTable dt = new DataTable();

            string strSql = "";
            // strWhere follows the table name after a space, so a non-empty value must start with
            // a where clause, for example "where SubjectCode like '1%'".
            strSql = @"select  SubjectCode,SubjectName, '' as builder,'' as orderby from Subject " + strWhere;

            return DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }

        /// <summary>
        ///  商品条码表
        /// </summary>
        public override DataTable GetPTypeBarCodeCYList(string DbName, string strWhere)
        {
            DataTable dt = new DataTable();

            StringBuilder strSql = new StringBuilder();
            // Worktime is multiplied by 60, so 1.5 becomes 90; quantity, spec and several other
            // columns are empty or constant literals.
            strSql.Append("select  PType.PTypeID, PType.FName as FName1, PType.FNumber as FNumber1, '' as SpecName1, '' as SpecNumber, PType.Worktime *60 as Worktime, PType.WorkTimeSpec, '0' as QTY, KType.KTypeID, KType.FName, KType.FNumber, PType.ShortCode, '' as MTypeID, '' as MFNumber,'' as MTypeFName ");
            strSql.Append(", '' as BatchManage, PType.Color1, '' as Color2, '' as Color3, '' as Color4, '' as Color5, '' as Color6, PType.Size1 as Size, '-1' as Index1, '' as ParentID, '' as BarCodeGroup, '' as Modle ,'' as builder,'' as orderby ");
            // Inner joins keep only open entries whose business unit has a warehouse with the same
            // FNumber and whose product exists.
            strSql.Append("from IPOpen inner join BType on BType.BTypeID = IPOpen.BTypeID inner join KType on KType.FNumber = BType.FNumber ");
            strSql.Append("inner join PType on PType.PTypeID = IPOpen.PTypeID ");
            strSql.Append("left join MType on MType.MTypeID = PType.MTypeID ");
            // strWhere is appended with no space after the K_Key test, so it must start with "
            // and" to form valid SQL.
            strSql.Append("where IPOpen.K_Key = 1" + strWhere);

            return DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }

        /// <summary>
        /// 计量单位参照
        /// </summary>
        public override DataTable GetPTypeUnitCYList(string DbName, string strWhere)
        {
            DataTable dt = new DataTable();

            StringBuilder strSql = new StringBuilder();
            // strWhere is appended directly after the table name with no space, so a non-empty
            // value must begin with a space and a where clause.
            strSql.Append("select PTypeID, UnitID, FFName as FName1, FFNumber as FNumber1, ParentID as RelationID, 1 as ColorControlPrice,1 as ColorControlPrice," +
                "1 as InNoControlPrice, MinNum, '' as builder,'' as orderby from PTypeUnit" + strWhere);

            return DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }

        /// <summary>
        /// 记账仓库参照表
        /// </summary>
        public override DataTable GetDepartmentCYList(string DbName, string strWhere)
        {
            StringBuilder sb = new StringBuilder();

            string STypeItemID = "";

            // Only warehouses with State 0 are returned, with Parent exposed as ParentID; a
            // non-empty strWhere must begin with " and" since it extends the State test.
            sb.Append("select '' as STypeID, KTypeID, FName, FNumber, Parent as ParentID, '' as RelationID, '1' as State, '' as builder,'' as orderby from KType  where State = 0" + STypeItemID + "" + strWhere + "");

            DataTable dt = new DataTable();
            return DBManager.SQLDBManger.getDbHelper(DbName).sql_table(sb.ToString(), dt);
        }

        /// <summary>
        /// 商品参照
        /// </summary>
        public override DataTable GetPTypeCYList(string DbName, string strWhere)
        {
            DataTable dt = new DataTable();

            string STypeItemID = "";

            StringBuilder strSql = new StringBuilder();
            strSql.Append("select PType.PTypeID, PType.FName as FName1, PType.FNumber as FNumber1,PType.SpecName as SpecName1, PType.SpecNumber, PType.Worktime, PType.WorkTimeSpec, '0' as QTY");
            // Size takes Size1 only when SizeGroupID is null or empty, otherwise it is an empty
            // string.
            strSql.Append(",KType.KTypeID ,KType.FName, KType.FNumber, PType.ShortCode,MType.MTypeID, MType.FNumber as MFNumber,MType.FName as MTypeFName,'' as BatchManage ,PType.Color1 ,PType.Color2 ,PType.Color3,PType.Color4,PType.Color5,PType.Color6 ,case when isnull(PType.SizeGroupID,'') = '' then  PType.Size1 else '' end as Size ,'-1' as Index1 ,'' as ParentID, PType.BarCodeGroup, PType.Modle ");
            // Left joins keep every open entry with K_Key 1 even when its unit, warehouse, product
            // or material has no match, leaving those columns null.
            strSql.Append("from IPOpen left join BType on BType.BTypeID = IPOpen.BTypeID left join KType on KType.FNumber = BType.FNumber ");
            strSql.Append("left join PType on PType.PTypeID = IPOpen.PTypeID ");
            strSql.Append("left join BarCodeColorSize on BarCodeColorSize.BarCodeCSID = PType.BarCodeGroup ");
            strSql.Append("left join MType on MType.MTypeID = PType.MTypeID ");
            // strWhere is appended after the K_Key test and must therefore begin with " and" when
            // non-empty.
            strSql.Append("where IPOpen.K_Key = 1 " + STypeItemID + "" + strWhere + "");

            return DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }

        /// <summary>
        /// 往来单位类型参照
        /// </summary>
        public override DataTable GetBTypeCYList(string DbName, string strWhere)
        {
            DataTable dt = new DataTable();

            string STypeItemID = "";

            StringBuilder strSql = new StringBuilder();
            // ParentBTypeID repeats each row's own BTypeID, and State is always '1' whatever the
            // stored state.
            strSql.Append("select BTypeID, FName, FNumber, ShortCode, ParentID,'1' as State,BTypeType,'0' as PubConTactIdType,BTypeID as ParentBTypeID,'' as PriceRule,'-1' as Index1 ");
            // Only units with state 0 or 2 and a BTypeType from 1 to 6 are returned; strWhere
            // extends this condition and must begin with " and".
            strSql.Append(",'' as SupplierLevel,'' as laxtime,'' as builder,'' as orderby from BType  where (BType.state = 0 or BType.state = 2) ");
            strSql.Append("and  BTypeType in ('1','2','6','3','4','5')" + STypeItemID + strWhere);

            return DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);

        }
    }
}
