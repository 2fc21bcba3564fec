/*
 * Runs SQL against the database helper returned by SQLDBManger.getDbHelper(DbName) and returns
 * DataTables for three lookups: unapproved bills, price history per product and partner, and
 * purchase totals for one product. GetNoApproved calls two stored procedures and appends the
 * second result's rows to the first. The other two methods build SQL text by joining filter
 * fragments into one string. GetProcurementGoodsStat first calls getUserPower, which fills the
 * class's PNum, BNum, KNum, ANum, SNum and ENum fields by reference; PNum, BNum and ENum then
 * decide which permission fragments go into the query.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using DBUtility.DBManager;

namespace DBUtility.PhoneInterface
{
    public partial class LanriRix : BasePhoneInterface
    {
        /// <summary>
        /// 获取未审核的单据
        /// </summary>
        public override DataTable GetNoApproved(string DbName, string STypeID_, string OperatorId, string StartDate, string EndDate, string BillCode, string BillTypeID, string Comment, string AudState)
        {

            string btypeid = Billtype.GetBillTypeid(BillTypeID, EditionName);
            if (btypeid.Trim() == "")
            {
                if (BillTypeID == "-1")
                {
                    BillTypeID = "";
                }
                btypeid = BillTypeID;
            }
            

            DataTable tmpNoApproved = new DataTable();
            DataTable NoApproveds = new DataTable();
            // The literal 全部 choice is sent to the procedure as an empty @AudState, not as the
            // label text.
            if (AudState == "全部")
            {
                AudState = "";
            }

            //本人新增的未审核单据
            SqlParameter[] param = new SqlParameter[6];
            param[0] = new SqlParameter("@STypeID", "00000");//部门
            param[1] = new SqlParameter("@ETypeID", "0");
            param[2] = new SqlParameter("@OperatorID", OperatorId);
            param[3] = new SqlParameter("@OrderState", "1");
            param[4] = new SqlParameter("@AudState", AudState);//审核状态
            param[5] = new SqlParameter("@BillCode", BillCode);
            // RunProcedure takes the empty table and returns the table that is used; the result is
            // assigned back instead of relying on the passed instance.
            tmpNoApproved = SQLDBManger.getDbHelper(DbName).RunProcedure("p_OA_GetNoApproved", param, tmpNoApproved);

            //下属新增的未审核的单据
            SqlParameter[] param1 = new SqlParameter[6];
            // Same fixed @STypeID, @ETypeID and @OrderState values as the first call; only the
            // procedure name differs.
            param1[0] = new SqlParameter("@STypeID", "00000");//部门
            param1[1] = new SqlParameter("@ETypeID", "0");
            param1[2] = new SqlParameter("@OperatorID", OperatorId);
            param1[3] = new SqlParameter("@OrderState", "1");
            param1[4] = new SqlParameter("@AudState", AudState);
            param1[5] = new SqlParameter("@BillCode", BillCode);
            NoApproveds = SQLDBManger.getDbHelper(DbName).RunProcedure("p_OA_GetNoApproved_Subordinate", param1, NoApproveds);
            // ImportRow copies each subordinate row into tmpNoApproved, matching columns by name;
            // the Count check only skips a loop that would not run anyway.
            if (NoApproveds.Rows.Count > 0)
            {
                for (int i = 0; i < NoApproveds.Rows.Count; i++)
                {
                    tmpNoApproved.ImportRow(NoApproveds.Rows[i]);
                }
            }
            // Own bills come first, then subordinates' bills; a bill returned by both procedures
            // appears twice, since nothing removes duplicates.
            return tmpNoApproved;
        }

        /// <summary>
        /// 获取价格跟踪
        /// </summary>
        public override DataTable GetPriceTrack(string DbName, string BTypeID_, string PTypeID_, string UCode, string UintRate)
        {
            StringBuilder strSql = new StringBuilder();
            DataTable tbl = new DataTable();
            string tmpstr = "";
            #region 拼供应商编码条件
            //拼供应商编码条件
            if (PTypeID_.Trim().ToString() != "")
            {
                try
                {
                    // Despite the parameter name, both filters match btype.TypeCode. One value
                    // gives a prefix LIKE; several comma-separated values give a numeric range
                    // from the first to the last part, so "1001,1005,1009" means 1001 to 1009 and
                    // the middle part is ignored.
                    string[] tmpbtypeid = PTypeID_.Split(',');
                    if (tmpbtypeid.Length == 1)
                    {
                        tmpstr = tmpstr + " and btype.TypeCode like '" + EscapeSql(PTypeID_) + "%'";
                    }
                    else
                    {
                        tmpstr = tmpstr + " and Convert(bigint,btype.TypeCode)>=" + long.Parse(tmpbtypeid[0].Trim()) + " and Convert(bigint,btype.TypeCode)<=" + long.Parse(tmpbtypeid[tmpbtypeid.Length - 1].Trim());
                    }
                }
                catch
                {
                    // If long.Parse throws, for example on "A1,B2", the whole input becomes a
                    // prefix match, like 'A1,B2%'.
                    tmpstr = tmpstr + " and btype.TypeCode like '" + EscapeSql(PTypeID_) + "%'";
                }
            }
            if (BTypeID_.Trim().ToString() != "")
            {
                // BTypeID_ adds a contains match on the same column, combined with AND with any
                // PTypeID_ condition.
                tmpstr = tmpstr + " and btype.TypeCode like '%" + EscapeSql(BTypeID_) + "%'";
            }
            #endregion


            strSql.Append("select low.Price,btype.TypeFullName,convert(nvarchar(20),low.Date_,23)Date_,  ");
            strSql.Append("ptype.TypeCode as TypeCode,ptype.TypeFullName as Name,ptype.Spec,goods.UnitRate,goods.UnitCode1,low.Quantity as Quantity,barCode ");
            strSql.Append("from ");
            // Each grouped movement is paired with every unit row of its product. If MUnitID is 1
            // or the movement's unit equals the row's unit code, the movement's rate, date, price
            // and quantity are kept. If the movement's rate is lower than the row's rate, the
            // row's values are taken. For example, with MUnitID 2, a movement rate of 1 against a
            // row rate of 12 yields rate 12 and that row's price and date.
            strSql.Append("(select iop.OperatorName,iop.BTypeID,iop.PTypeID,(case when base.MUnitID =1 then iop.UnitRate when iop.UnitCode=base.UnitCode1 then iop.UnitRate when iop.UnitRate<base.UnitRate1 then base.UnitRate1 else iop.UnitRate  end )UnitRate,");
            strSql.Append("(case when base.MUnitID =1 then iop.Date_ when iop.UnitCode=base.UnitCode1 then iop.Date_ when iop.UnitRate<base.UnitRate1 then base.Date1 else iop.Date_  end )Date_,");
            strSql.Append("(case when base.MUnitID =1 then iop.Price when iop.UnitCode=base.UnitCode1 then iop.Price when iop.UnitRate<base.UnitRate1 then base.Price1 else iop.Price  end )Price, ");
            strSql.Append("(case when base.MUnitID =1 then isnull(iop.Quantity,0) when iop.UnitCode=base.UnitCode1 then iop.Quantity when iop.UnitRate<base.UnitRate1 then isnull(base.Quantitys,0) else isnull(iop.Quantity,0) end )Quantity from  ");
            strSql.Append("(SELECT  warehMove.BTypeID, warehMove.PTypeID, warehMove.Date_, warehMove.UnitCode, warehMove.UnitRate, warehMove.Price,warehMove.Quantity as Quantity, WorkerType.TypeName AS OperatorName  ");
            // Only movements with BTypeSTypeID '0' are used; identical product, partner, date,
            // price and unit rows are merged, with Quantity summed.
            strSql.Append("FROM  (SELECT PTypeID, BTypeID, Date_, Price, UnitCode, UnitRate, SUM(Quantity) AS Quantity FROM warehouse_move where (BTypeSTypeID = '0') GROUP BY PTypeID,BTypeID,Date_,Price,UnitCode,UnitRate) warehMove ");
            // Inner joins drop any movement whose partner ID, after trimming, has no WorkerType
            // row, BaseType row or PType row.
            strSql.Append("INNER JOIN WorkerType ON LTRIM(RTRIM(warehMove.BTypeID)) = LTRIM(RTRIM(WorkerType.TypeID)) ");
            strSql.Append("INNER JOIN BaseType btype ON warehMove.BTypeID=btype.TypeID ");
            strSql.Append("INNER JOIN PType ptype ON warehMove.PTypeID=ptype.PTypeID ");
            // tmpstr goes inside the inner subquery, where btype is the inner-joined BaseType, so
            // the code filters apply before the unit pairing.
            strSql.Append("where ptype.Deleted=0 " + tmpstr);
            strSql.Append(") iop left join ");
            // UNION takes column names from its first SELECT, so base.UnitCode1, UnitRate1, Price1
            // and Date1 also carry slots 2 to 4. UNION also removes duplicate rows.
            strSql.Append("(SELECT * from(SELECT     PTypeID, UnitCode1, UnitRate1, MUnitID, Price, Price1, Date1, Quantitys  ");
            strSql.Append("FROM         PType where Deleted=0 UNION  ");
            strSql.Append("SELECT     PTypeID, UnitCode2, UnitRate2, MUnitID, Price, Price2, Date2, Quantitys  ");
            strSql.Append("FROM         PType where Deleted=0 UNION  ");
            strSql.Append("SELECT     PTypeID, UnitCode3, UnitRate3, MUnitID, Price, Price3, Date3, Quantitys  ");
            strSql.Append("FROM         PType where Deleted=0 UNION  ");
            strSql.Append("SELECT     PTypeID, UnitCode4, UnitRate4, MUnitID, Price, Price4, Date4, Quantitys  ");
            strSql.Append("FROM         PType where Deleted=0) base  ");
            // Unit rows are kept if the product is single-unit (MUnitID 1) with no UnitCode1, or
            // if the slot has a rate.
            strSql.Append("WHERE     ((MUnitID = 1 AND (UnitCode1 IS NULL)) OR (UnitRate1 IS NOT NULL))) base on iop.PTypeID=base.PTypeID)low ");
            strSql.Append("left join  BaseType btype on low.BTypeID=btype.TypeID left join  PType ptype on low.PTypeID=ptype.PTypeID ");
            // Filtering goods in WHERE drops rows with no active PGoodsUnitRate of rate 1 or more,
            // and repeats a row for each matching one. Newest dates come first, then lower prices.
            strSql.Append("left join  PGoodsUnitRate goods on goods.PTypeID=ptype.PTypeID where goods.UnitRate>=1 and goods.Deleted=0  order by low.Date_ desc,low.Price ");
            return SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), tbl);
        }

        /// <summary>
        /// 获取采购统计
        /// </summary>
        public override DataTable GetProcurementGoodsStat(string DbName, string BeginDate, string EndDate, string PTypeID_, string BTypeID_, string ETypeID, string KTypeID_, string STypeID_, string DTypeID_, int j, string UserId)
        {
            //职员权限
            getUserPower(DbName, UserId, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            // getUserPower has already received the raw UserId. Null becomes empty and single
            // quotes are doubled, because these four values are put inside quoted SQL literals.
            UserId = (UserId ?? "").Replace("'", "''");
            PTypeID_ = (PTypeID_ ?? "").Replace("'", "''");
            BeginDate = (BeginDate ?? "").Replace("'", "''");
            EndDate = (EndDate ?? "").Replace("'", "''");
            DataTable tabl = new DataTable();
            StringBuilder strSql = new StringBuilder();
            string U_PGoodsType = "";   //商品类别
            string U_BTypeID = "";   //供应商
            string U_PTypeID = "";   //商品资料
            string B_BaseCategoryType = "";   //竞争对手
            string E_TypeID = "";   //采购人员
            string K_TypeID = "";   //所属仓库
            // For this one fixed identifier, only the status and numeric supplier-code filters
            // apply; the warehouse, competitor and buyer fragments stay empty.
            if (UserId == "CE2356H2-89S6-4F24-A96D-5D6ED90D2968")
            {
                U_PGoodsType = " and ISNULL(PGoodsType.status,0)=0";
                U_BTypeID = " and convert(float,BTypeID.TypeCode)>=0";
            }
            else
            {
                // When PNum is not "1", category and warehouse are limited by basepower rows of
                // TableTypeID 75 and 3548. isnull falls back to the column itself, so a user
                // without such a row is not restricted. Each subquery must return at most one row.
                if (PNum == "1")
                    //商品类别
                    U_PGoodsType = " and ISNULL(PGoodsType.status,0)=0";
                else
                {
                    U_PGoodsType = @" and ''+PGoodsType.TypeID+''=isnull((select ObjectID from basepower where Deleted=0 and basepower.TypeID='" + UserId + "' and TableTypeID='75'),(PGoodsType.TypeID))";

                    //所属仓库
                    K_TypeID = @" and ''+PType.KTypeID+''=isnull((select ObjectID from basepower where Deleted=0 and basepower.TypeID='" + UserId + "' and TableTypeID='3548'),(PType.KTypeID))";
                }

                // Suppliers: BNum "1" needs a numeric code of zero or more. Otherwise, with PNum
                // "1", the user's TableTypeID 150291 row applies. Failing both, the user's own
                // 150291 row is tried first, then the 150291 row of the ID in the user's
                // TableTypeID 5 row, then no restriction.
                if (BNum == "1")
                    //供应商
                    U_BTypeID = " and convert(float,BTypeID.TypeCode)>=0";
                else if (PNum == "1")
                    U_BTypeID = @" and ''+BTypeID.TypeID+''=isnull((select ObjectID from basepower where Deleted=0 and basepower.TypeID='" + UserId + "' and TableTypeID='150291'),(BTypeID.TypeID))";
                else
                    U_BTypeID = @" and ''+BTypeID.TypeID+''=isnull((select ObjectID from basepower where Deleted=0 and basepower.TypeID='" + UserId + @"' and TableTypeID='150291'),isnull((select ObjectID from basepower where Deleted=0 and basepower.TypeID=(select convert(nvarchar(50),ObjectID) from basepower where Deleted=0 and basepower.TypeID='" + UserId + @"' and TableTypeID='5')
and TableTypeID='150291'),(BTypeID.TypeID)))";

                //竞争对手
                if (ENum == "1")
                    B_BaseCategoryType = @" and  BaseCategoryType.TypeID='2' and BaseCategoryType.TypeSortCode like ltrim(rtrim(BaseCategoryType.TypeSortCode))+'.' and substring(BaseCategoryType.TypeSortCode,len(BaseCategoryType.TypeSortCode),1)<>'.'";
                else
                {
                    // When ENum is not "1", BaseCategoryType is matched on TypeID '2' only, and
                    // buyers are limited through the user's TableTypeID 1395925 row with the same
                    // isnull fallback.
                    B_BaseCategoryType = " and BaseCategoryType.TypeID='2'";

                    //采购人员
                    E_TypeID = @" and ''+ITem.ETypeid+''=isnull((select ObjectID from basepower where Deleted=0 and basepower.TypeID='" + UserId + "' and TableTypeID='1395925'),(ITem.ETypeid))";
                }
            }





            // Each row's net is if_Amount minus ir_Amount, with nulls as 0. Rows (100, 30) and
            // (50, null) sum to 120. The outer isnull gives 0 when no rows match, while
            // SUM(Quantity) stays null.
            strSql.Append("select  isnull(SUM(isnull(if_Amount,0)-isnull(ir_Amount,0)),0) as Amount,SUM(Quantity) as Quantity,SUM(isnull(CheckCount,0)) as CheckCount  ");
            strSql.Append("from Interface_Flow iif left join InterfaceAuxiliary_Flow iia on iif.InterfaceTableID=iia.InterfaceTableID and iia.Deleted=0  ");
            strSql.Append("left join PType on PType.PTypeID=iif.ObjectID left join PGoodsType on PGoodsType.TypeID=PType.PGoodsTypeID left join BaseType BTypeID on BTypeID.TypeID=PType.BTypeID left join WorkerType ETypeID on ETypeID.TypeID=PType.ETypeID   ");
            strSql.Append("left join(Select sum(if_Amount)if_Amount,InterfaceTableID,ObjectID,KTypeID,ClassItemTypeID,ClassItemID from Interface_Flow where  Deleted=0 Group by InterfaceTableID,ObjectID,KTypeID,ClassItemTypeID,ClassItemID) v on v.ObjectID=PType.PTypeID   ");
            strSql.Append("left join(Select sum(ir_Amount)ir_Amount,InterfaceTableID,ObjectID,KTypeID,ClassItemTypeID,ClassItemID from Interface_Flow where   Deleted=0  Group by InterfaceTableID,ObjectID,KTypeID,ClassItemTypeID,ClassItemID) t on t.ObjectID=PType.PTypeID ");
            strSql.Append("left join ( Select sum(CheckCount)as CheckCount,InterfaceTableID,StorageID,UnitCode From InterfaceDetails_Flow where Deleted=0 group by InterfaceTableID,StorageID,UnitCode)inter on inter.InterfaceTableID=iif.InterfaceTableID ");
            // The category fragment goes into this join's ON condition, not into WHERE.
            strSql.Append("left join PType.UnitCode on PType.UnitCode=inter.UnitCode" + U_PGoodsType + " ");
            // j is compared with UnitRate1, and unr keeps only the requested product's unit rows
            // that fit one of the two single-unit patterns.
            strSql.Append("left join (  Select * from(Select PTypeID,UnitCode1,UnitRate1,MUnitID,Price1 From PType where  Deleted=0 and  PTypeID='" + PTypeID_ + "' and UnitRate1>" + j + ")base Where((MUnitID=1 and(UnitCode1 is null) and( Price1 is null or Price1=0)  ");
            strSql.Append("and (UnitRate1=0 or UnitRate1 is null)) or (MUnitID=1 and ( UnitRate1=1)and(UnitCode1='27FF99D9-0AED-46C6-9097-BE9C332A11A3')))) unr on unr.PTypeID=PType.PTypeID  ");
            // The supplier, category and buyer fragments are added to left-join ON conditions, so
            // they limit which rows join rather than which rows are counted.
            strSql.Append("left join BaseCategoryType on BaseCategoryType.TypeID=BTypeID.TypeID" + B_BaseCategoryType + " and ISNULL(BTypeID.Deleted,0)=0" + U_BTypeID + " left join Interface_Flow ITem on ITem.InterfaceTableID=iif.InterfaceTableID and ITem.Deleted=0" + E_TypeID);
            strSql.Append(" Left join(select COUNT(InterfaceTableID)Num,InterfaceTableID from Interface_Flow Where Deleted=0 group by InterfaceTableID)f on f.InterfaceTableID=iif.InterfaceTableID ");
            strSql.Append(@"left join(select sum(iif.if_Amount)if_Amount,iif.ObjectID from Interface_Flow iif left join PType
on PType.PTypeID=iif.ObjectID where ''+PType.PTypeID+''='" + PTypeID_ + "' and PType.Deleted=0 and iif.Deleted=0 and InterfaceTableTypeID=0 Group by iif.ObjectID)aa on PType.PTypeID=aa.ObjectID left join (select sum(iif.ir_Amount)ir_Amount,iif.ObjectID from Interface_Flow iif left join PType  on PType.PTypeID=iif.ObjectID where ''+PType.PTypeID+''='" + PTypeID_ + "' and PType.Deleted=0 and iif.Deleted=0 and InterfaceTableTypeID=1 Group by iif.ObjectID)bb on PType.PTypeID=bb.ObjectID" + K_TypeID + U_PTypeID);
            // BETWEEN includes both dates. BTypeID_, KTypeID_, ETypeID and DTypeID_ are appended
            // as given, so each must be empty or a complete " and ..." clause.
            strSql.Append(" where ((iif.Date_ BETWEEN '" + BeginDate + "' AND '" + EndDate + "'))" + BTypeID_ + "");
            strSql.Append("" + KTypeID_ + "" + ETypeID + "" + DTypeID_ + "");
            // Requiring unr.PTypeID in WHERE removes every flow row whose product has no matching
            // unit row from unr.
            strSql.Append(" and iif.ObjectID='" + PTypeID_ + "' and UnitRate1>" + j + "");
            strSql.Append(" and unr.PTypeID='" + PTypeID_ + "' and UnitRate1>" + j + " ");


            // The aggregate query returns a single row of totals.
            return SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), tabl);
        }

    }
}
