/*
 * Builds T-SQL report batches against the database chosen by DbName and returns the DataTable
 * produced by SQLDBManger's helper for that batch. The sale detail report stages rows in two temp
 * tables, adjusts amounts using matched in/out row pairs, then reads and drops them in one batch.
 * The bill course methods read a union of out and in voucher rows that faoutin links together.
 * Each caller value placed inside a quoted SQL literal passes through SqlText first.
 */
using DBUtility.DBManager;
using System;
using System.Linq;
using System.Text;
using System.Data;

namespace DBUtility.PhoneInterface
{
    internal partial class SolnoRenPhoneInterface : BasePhoneInterface
    {
        /// <summary>
        /// Returns sale rows (VchType 21) in the date range for one stock, product type, brand and
        /// employee, with amounts signed by direction and reduced by matched quantities. PNum and
        /// BNum decide whether the query is narrowed to the user's own items and records, and the
        /// literal 所有 means no narrowing.
        /// </summary>
        public override DataTable GetFZSaleDetaillxReport(string DbName, string SortID, string STypeID_, string BeginDate, string EndDate, string KTypeID_, string PTypeID_, string ETypeID, string BTypeID_, string UserId, string PNum, string BNum, string ENum)
        {
            // getUserPower receives PNum, BNum and ENum (and the KNum, ANum and SNum members) by
            // ref, so the checks below see whatever it leaves in them rather than the caller's
            // values.
            getUserPower(DbName, UserId, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            DataTable dt = new DataTable();
            string Otype = "";
            StringBuilder strsql = new StringBuilder();
            string ptype;
            string flag;
            string flagB;
            string wherecopy;
            string discountsql = "";
            ENum = "所有";
            // With restricted product power, the #PurTemp pairing also requires the in-row's
            // KtypeID_ to equal the out-row's KtypeID2_, and sale rows are limited to items whose
            // FUserID is the user.
            if (PNum == "所有")
            {
                flag = "1=1";
                ptype = " ";
            }
            else
            {
                flag = "PL.KtypeID_=SL.KtypeID2_";
                ptype = " and im.FUserID='" + SqlText(UserId) + "' ";
            }

            // With restricted bill power, out-rows of VchType 2, 51, 52, 54 and 100 are kept out
            // of #PurTemp, and sale rows are limited to those whose SFUserID is the user.
            if (BNum == "所有")
            {
                flagB = "1=1";
                wherecopy = "";
            }
            else
            {
                flagB = "SL.VchType not in(2,51,52,54,100)";
                wherecopy = " and t.SFUserID='" + SqlText(UserId) + "' ";
            }

            string EtypeRelations = "";
            // A blank STypeID_ still becomes a prefix LIKE built from the value itself, the same
            // as a single id.
            if (STypeID_.ToString().Trim() == "")
            {
                EtypeRelations = " and t.STypeid like '" + SqlText(STypeID_) + "%'";
            }
            else
            {
                string[] types = STypeID_.Split(',');
                if (types.Length == 1)
                {
                    EtypeRelations = " and t.STypeid like '" + SqlText(STypeID_) + "%'";
                }
                else
                {
                    // Comma-separated ids become OR'ed prefix matches inside one parenthesised
                    // group; "01,02,03" yields " and (t.STypeid like '01%' or t.STypeid like '02%'
                    // or t.STypeid like '03%')". Two ids hit only the first and last branches, so
                    // the parentheses still balance.
                    for (int i = 0; i < types.Length; i++)
                    {
                        if (i == 0)
                        {
                            EtypeRelations += " and (t.STypeid like '" + SqlText(types[i]) + "%'";
                        }
                        else if (i == types.Length - 1)
                        {
                            EtypeRelations += " or t.STypeid like '" + SqlText(types[i]) + "%')";
                        }
                        else
                        {
                            EtypeRelations += " or t.STypeid like '" + SqlText(types[i]) + "%'";
                        }
                    }
                }
            }

            // Temp tables belong to this connection, and this batch creates and drops both, so
            // repeated calls on one connection do not clash on the names.
            strsql.Append(@"create table #tem(VchType int, VchCode int,
             DirFlag int, PurOrSale int, Num int, Price money,GiftNum int, nHsPrice money, ItemNum int,
             SdNum int,PdNum int,CbNum int,DiscNum int,TaxNum int,Disc money,BDisc money,
             Amount money,TaxRate decimal(9,2),TaxAmount money,Discount decimal(5,2),DiscountType decimal(5,2),
             ETypeID_ int,PlanOutNum int,Date datetime,BrandType_F char(1),Bustype_F char(1),
             ItemNif_F int,GiftNif_F int,ItemSupid_F int,FillItemSid_F int) ");
            strsql.Append(" create table #PurTemp(CbDirFlag int,PricePdNum money,XsDirFlag int,PriceXsNum money,strMaxDate datetime)");
            // #PurTemp pairs each incoming row (DirFlag 1) with outgoing rows (DirFlag 0 or below)
            // filled from it (FillItemSid equals ItemSid) for the same employee, collapsing
            // duplicates and keeping the latest AddTime.
            strsql.Append(" insert into #PurTemp select PL.CbDirFlag,PL.Num as PricePdNum,SL.DirFlag as XsDirFlag,SL.Num as PriceXsNum,  max(SL.AddTime) as strMaxDate");
            strsql.Append(" from  InGoods PL");
            strsql.Append(" inner join InGoods SL on PL.ItemSid=SL.FillItemSid and PL.EtypeID_=SL.EtypeID_ and " + flag + " and SL.DirFlag<=0 where PL.DirFlag=1 and " + flagB);
            strsql.Append(" group by PL.CbDirFlag,PL.Num,SL.DirFlag,SL.Num");
            // The insert lists no columns, so this select must keep #tem's declared order; '0'
            // lands in PlanOutNum and 0 in GiftNif_F. Amount keeps amount minus BDisc for DirFlag
            // 1, negates it for -1, and is NULL for any other flag because the CASE has no ELSE:
            // amount 100 with BDisc 10 gives 90 or -90. Every row gets PurOrSale 1.
            strsql.Append(@" insert into #tem select t.VchType, t.VchCode, t.DirFlag, 1 as PurOrSale, t.Num, t.Price, t.GiftNum, t.nHsPrice,t.ItemNum,
                        t.SdNum,t.PdNum,t.CbNum,t.DiscNum,t.TaxNum,t.Disc,t.BDisc,
                    (case DirFlag when 1 then (t.amount-isnull(t.BDisc,0)) when -1 then -(t.amount-isnull(t.BDisc,0)) end) as Amount, t.TaxRate,t.TaxAmount,t.Discount,t.DiscountType,
                    t.ETypeID_,'0',t.Date as Date,im.BrandType_F BrandType_F,im.Bustype_F,im.Nif_F ItemNif_F,0 GiftNif_F,im.FUserID ItemSupid_F,
                    t.FillItemSid_f FillItemSid_F");
            strsql.Append(" from InGoods t,Item im ,TypeRelations tp");
            // wherecopy and ptype carry the user limits chosen above; every filter here is ANDed.
            strsql.Append(" where VchType=21 and t.Date>='" + SqlText(BeginDate) + "' and t.Date<='" + SqlText(EndDate) + "'" + discountsql + wherecopy + ptype);
            strsql.Append(" and im.Typeid=tp.Typeid and tp.PtypeID='" + SqlText(PTypeID_) + "' and im.BrandType_F='" + SqlText(BTypeID_) + "'");
            strsql.Append(" and t.KtypeID_='" + SqlText(KTypeID_) + "' and tp.ETypeid='" + SqlText(ETypeID) + "' and tp.ETypeid=t.ETypeid_" + EtypeRelations);
            // Each update subtracts the summed PriceXsNum of #PurTemp rows for one out direction
            // from #tem rows whose DirFlag equals that group's CbDirFlag and whose Num is
            // positive. A group with PriceXsNum 3 and 5 turns an Amount of 90 into 82; rows with
            // no matching group keep their Amount.
            strsql.Append(@" update #tem set Amount=#tem.Amount-isnull(P.PriceMoney ,0)
                        from      (select sum(isnull(PriceXsNum,0)) as PriceMoney ,CbDirFlag from #PurTemp where XsDirFlag=1 group by CbDirFlag) P where #tem.PurOrSale=0 and #tem.DirFlag=P.CbDirFlag and #tem.Num>0
                 update #tem set Amount=#tem.Amount-isnull(P.PriceMoney ,0)  from      (select sum(isnull(PriceXsNum,0)) as PriceMoney ,CbDirFlag from #PurTemp where XsDirFlag=-1 group by CbDirFlag) P where #tem.PurOrSale=1 and #tem.DirFlag=P.CbDirFlag and #tem.Num>0
                 drop table #PurTemp
                 select * from #tem order by Date");
            // The SELECT above is the returned result set; dropping #tem afterwards in the same
            // batch leaves it intact.
            strsql.Append(" drop table #tem" + Otype);

            // The whole batch runs through the helper for DbName, and its table is returned as is.
            return SQLDBManger.getDbHelper(DbName).sql_table(strsql.ToString(), dt);
        }

        /// <summary>
        /// Returns out and in voucher rows of types 81, 82, 83, 85 and 93 with their faoutin link
        /// and the inout row named by InVchCode, filtered by the non-blank arguments. State picks
        /// the union: 所有 adds unlinked out rows, 已取消 leaves them out, and any other value leaves
        /// the builder empty, so an empty command goes to sql_table.
        /// </summary>
        public override DataTable GetFZFZGetBillCourse(string DbName, string BeginDate, string EndDate, string State, string EtypeID_, string BillCode, string KtypeID_, string KtypeID2_, string PtypeID_, string SaveBeginDate, string SaveEnddate, string LoginID, string StypeID_)
        {
            DataTable dt = new DataTable();
            StringBuilder strsql = new StringBuilder();
            string keysql = "";

            // Each non-blank argument appends one ANDed test on the outer alias a, and blank ones
            // add nothing. Both date pairs test a.date, so the tighter bound of each pair applies.
            // A null argument throws at its Trim call.
            if (BeginDate.Trim().Length != 0)
            {
                keysql = keysql + " and a.date >='" + SqlText(BeginDate) + "'";
            }
            if (EndDate.Trim().Length != 0)
            {
                keysql = keysql + " and a.date <='" + SqlText(EndDate) + "'";
            }
            if (SaveBeginDate.Trim().Length != 0)
            {
                keysql = keysql + " and a.date >= '" + SqlText(SaveBeginDate) + "'";
            }
            if (SaveEnddate.Trim().Length != 0)
            {
                keysql = keysql + " and a.date<= '" + SqlText(SaveEnddate) + "'";
            }
            if (EtypeID_.Trim().Length != 0)
            {
                keysql = keysql + " and a.EtypeID_ ='" + SqlText(EtypeID_) + "'";
            }
            if (BillCode.Trim().Length != 0)
            {
                keysql = keysql + " and a.BillCode ='" + SqlText(BillCode) + "'";
            }
            if (KtypeID_.Trim().Length != 0)
            {
                keysql = keysql + " and a.KtypeID_ ='" + SqlText(KtypeID_) + "'";
            }
            if (KtypeID2_.Trim().Length != 0)
            {
                keysql = keysql + " and a.KtypeID2_ ='" + SqlText(KtypeID2_) + "'";
            }
            if (PtypeID_.Trim().Length != 0)
            {
                keysql = keysql + " and a.PtypeID_ ='" + SqlText(PtypeID_) + "'";
            }


            if (State == "所有")
            {
                // grdate and grzdate keep the first seven characters of style 111 text
                // (yyyy/mm/dd), giving yyyy/mm for the row and for its in-voucher z. The isnull
                // columns give 0 where no faoutin link matched.
                strsql.Append("select *, substring(convert(nvarchar(10), a.date, 111),1,7) as grdate,substring(convert(nvarchar(10), z.date, 111),1,7) as grzdate,");
                strsql.Append("isnull(a.InVchCode,0) as InVchCode2,isnull(a.outVchCode,0) as  OutVchCode2,");
                strsql.Append("isnull(a.UnitCost,0) as UnitCost2,isnull(a.averageCost,0) as AverageCost2 from (");
                // Type 81 with direction 1 matches faoutin on OutVchCode, quantity and inprice_f,
                // while type 82 with direction -1 matches on outprice_f; the left joins keep a
                // voucher that has no link.
                strsql.Append("select t.*, fillitemsid_f, outtypeid_f, inttypeid_f, defaultremark_f, InVchCode, OutVchCode, UnitCost,AverageCost, outqty_f, inqty_f ,'out' billstate from inout t  left outer join faoutin t1 on t.vchcode = t1.outvchcode and num = outqty_f and price=inprice_f where t.vchtype = 81 and t.dirflag = 1");
                strsql.Append(" union all select t.*, fillitemsid_f, outtypeid_f, inttypeid_f, defaultremark_f, InVchCode, OutVchCode, UnitCost,AverageCost, outqty_f, inqty_f ,'out' BillState from inout t  left outer join faoutin t1 on t.vchcode = t1.outvchcode and num = outqty_f and price=outprice_f where t.vchtype = 82 and t.dirflag = -1");
                // In branches start from faoutin and reach the voucher through InVchCode with
                // equal quantity and in price; the WHERE on t drops faoutin rows that found no
                // voucher.
                strsql.Append(" union all select t.*, fillitemsid_f, outtypeid_f, inttypeid_f, defaultremark_f, InVchCode, OutVchCode, unitcost,AverageCost, outqty_f, inqty_f,'in' BillState from inout t right outer join faoutin t1 on t.vchcode = t1.invchcode and num = inqty_f and price=inprice_f where t.vchtype = 83 and t.dirflag = 1");
                strsql.Append(" union all select t.*, fillitemsid_f, outtypeid_f, inttypeid_f, defaultremark_f, InVchCode, OutVchCode, unitcost,AverageCost, outqty_f, inqty_f,'in' BillState from inout t right outer join faoutin t1 on t.vchcode = t1.invchcode and num = inqty_f and price=inprice_f where t.vchtype = 85 and t.dirflag = 1");
                strsql.Append(" union all select t.*, fillitemsid_f, outtypeid_f, inttypeid_f, defaultremark_f, InVchCode, OutVchCode, unitcost, AverageCost, outqty_f, inqty_f,'in' BillState from inout t right outer join faoutin t1 on t.vchcode = t1.invchcode and num = inqty_f and price=inprice_f where t.vchtype = 93 and t.dirflag = 1");
                // Only under 所有: out-type rows (81, 82, 93) with neither a fafixex out link nor a
                // fafixrc receipt, found by keeping left-join rows where both keys are NULL.
                strsql.Append(" Union all SELECT InOut.*, fillitemsid_F, OutTypeID_F, IntTypeID_F, defaultremark_F, InVchCode, OutVchCode, UnitCost, AverageCost, OutQty_F, InQty_F ,'out' BillState from InOut ");
                strsql.Append("left outer join fafixex A on InOut.VchCode = A.OutVchCode left outer join fafixrc b on InOut.VchCode = b.RcVchCode ");
                strsql.Append("where A.OutVchCode is null and b.RcVchCode is null and VchType in(81,82,93)");
                // In-type rows linked by InVchCode alone, without the quantity and price match,
                // and with no fafixrc receipt. UNION ALL keeps duplicates, so rows from the
                // earlier in branches can appear again.
                strsql.Append(" Union all select t.*, fillitemsid_f, OutTypeID_F, IntTypeID_F, defaultremark_F, InVchCode, OutVchCode, UnitCost, AverageCost, OutQty_F, InQty_F,'in' BillState  from InOut t right outer join faoutin on t.Vchcode = faoutin.invchcode left outer join fafixrc b on t.VchCode = b.RcVchCode where  t.VchType in(83,85,93) and b.RcVchCode is null ");
                // z attaches the in-voucher to each row, and "where 1=1" lets every keysql piece
                // start with " and ".
                strsql.Append(" ) as a left outer join inout z on a.InVchCode=z.VchCode where 1=1" + keysql + " ");

            }
            else if (State == "已取消")
            {
                // Same projection and branches as 所有, minus the branch for unlinked out rows.
                strsql.Append("select *, substring(convert(nvarchar(10), a.date, 111),1,7) as grdate,substring(convert(nvarchar(10), z.date, 111),1,7) as grzdate,");
                strsql.Append("isnull(a.InVchCode,0) as InVchCode2,isnull(a.outVchCode,0) as  OutVchCode2,");
                strsql.Append("isnull(a.UnitCost,0) as UnitCost2,isnull(a.averageCost,0) as AverageCost2");
                strsql.Append(" from (");
                strsql.Append("select t.*, fillitemsid_f, outtypeid_f, inttypeid_f, defaultremark_f, InVchCode, OutVchCode, UnitCost,AverageCost, outqty_f, inqty_f ,'out' billstate from inout t  ");
                strsql.Append(" left outer join faoutin t1 on t.vchcode = t1.outvchcode and num = outqty_f and price=inprice_f where t.vchtype = 81 and t.dirflag = 1");
                strsql.Append(" union all select t.*, fillitemsid_f, outtypeid_f, inttypeid_f, defaultremark_f, InVchCode, OutVchCode, UnitCost,AverageCost, outqty_f, inqty_f ,'out' BillState from inout t ");
                strsql.Append(" left outer join faoutin t1 on t.vchcode = t1.outvchcode and num = outqty_f and price=outprice_f where t.vchtype = 82 and t.dirflag = -1");
                strsql.Append(" union all select t.*, fillitemsid_f, outtypeid_f, inttypeid_f, defaultremark_f, InVchCode, OutVchCode, unitcost,AverageCost, outqty_f, inqty_f,'in' BillState from inout t right outer join faoutin t1 on t.vchcode = t1.invchcode");
                strsql.Append(" and num = inqty_f and price=inprice_f where t.vchtype = 83 and t.dirflag = 1");
                strsql.Append(" union all select t.*, fillitemsid_f, outtypeid_f, inttypeid_f, defaultremark_f, InVchCode, OutVchCode, unitcost,AverageCost, outqty_f, inqty_f,'in' BillState from inout t right outer join faoutin t1 on t.vchcode = t1.invchcode");
                strsql.Append(" and num = inqty_f and price=inprice_f where t.vchtype = 85 and t.dirflag = 1");
                strsql.Append(" union all select t.*, fillitemsid_f, outtypeid_f, inttypeid_f, defaultremark_f, InVchCode, OutVchCode, unitcost, AverageCost, outqty_f, inqty_f,'in' BillState from inout t right outer join faoutin t1 on t.vchcode = t1.invchcode");
                strsql.Append(" and num = inqty_f and price=inprice_f where t.vchtype = 93 and t.dirflag = 1");
                strsql.Append(" Union all select t.*, fillitemsid_f, OutTypeID_F, IntTypeID_F, defaultremark_F, InVchCode, OutVchCode, UnitCost, AverageCost, OutQty_F, InQty_F,'in' BillState  from InOut t right outer join faoutin ");
                strsql.Append("on t.Vchcode = faoutin.invchcode left outer join fafixrc b on t.VchCode = b.RcVchCode");
                strsql.Append(" where  t.VchType in(83,85,93) and b.RcVchCode is null ) as a");
                strsql.Append(" left outer join inout z on a.InVchCode=z.VchCode where 1=1" + keysql + " ");
            }

            return SQLDBManger.getDbHelper(DbName).sql_table(strsql.ToString(), dt);
        }

        /// <summary>
        /// Returns voucher rows tied to one voucher code: out rows of types 81 and 82 and in rows
        /// of types 83, 85 and 93, each inner-joined to faoutin and to instype for both type ids,
        /// with LoginName from login where present. Rows are ordered by date, voucher code and
        /// type.
        /// </summary>
        public override DataTable GetFZFZGetBillCourseDetail(string DbName, string Vchcode)
        {
            DataTable dt = new DataTable();
            StringBuilder strsql = new StringBuilder();

            strsql.Append("select d.*,");
            strsql.Append(" substring(convert(nvarchar(10), d.date, 111),1,7) as grdate ,w.mc LoginName,y.mc UserName ,d.Remark");
            strsql.Append(" from (");
            strsql.Append("select t.*, t1.InVchCode, t1.OutVchCode, 'out' BillState");
            strsql.Append(" from inout t");
            strsql.Append(" inner join faoutin t1 on t.vchcode = t1.outvchcode");
            strsql.Append(" where t.dirflag = 1 and t.vchtype = 81");
            strsql.Append(" union all select t.*, t1.InVchCode, t1.OutVchCode, 'out' BillState");
            strsql.Append(" from inout t");
            strsql.Append(" inner join faoutin t1 on t.vchcode = t1.outvchcode");
            strsql.Append(" where t.dirflag = -1 and t.vchtype = 82");
            strsql.Append(" union all select t.*, t1.InVchCode, t1.OutVchCode, 'in' BillState");
            strsql.Append(" from inout t");
            strsql.Append(" inner join faoutin t1 on t.vchcode = t1.invchcode");
            strsql.Append(" where t.dirflag = 1 and t.vchtype in(83,85,93)");
            strsql.Append(" ) as d");
            // The inner joins to instype y (itype 1) and q (itype 0) drop rows whose in or out
            // type id has no entry of that kind; y.mc is returned as UserName.
            strsql.Append(" inner join instype y on d.inttypeid_f=y.typeid and y.itype=1");
            strsql.Append("  inner join instype q on d.outtypeid_f=q.typeid and q.itype=0");
            strsql.Append(" left join login w on d.loginid=w.id");
            // AND binds tighter than OR, so this reads as: (VchCode not null and Vchcode is the
            // row's out or in link) or VchCode is Vchcode itself or an in-voucher linked from it.
            // The not-null test guards only the first part.
            strsql.Append(" where d.VchCode is not null");
            strsql.Append(" and (d.OutVchCode='" + SqlText(Vchcode) + "' or d.InVchCode='" + SqlText(Vchcode) + "')");
            strsql.Append(" or d.VchCode in (select VchCode from inout");
            strsql.Append(" where VchCode='" + SqlText(Vchcode) + "' or VchCode in (select InVchCode from faoutin where OutVchCode='" + SqlText(Vchcode) + "'");
            strsql.Append("))");
            strsql.Append(" order by d.date,d.vchCode,d.vchType ");

            return SQLDBManger.getDbHelper(DbName).sql_table(strsql.ToString(), dt);

        }

        /// <summary>
        /// Doubles each single quote so a value cannot end the SQL literal that holds it: a'b
        /// becomes a''b. Null stays null, which string concatenation turns into empty text between
        /// the quotes.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
