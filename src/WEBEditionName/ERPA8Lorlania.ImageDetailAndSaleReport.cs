/*
 * Serves image records and sale-report rows from an ERP database to a web front end. Each method
 * builds a SQL Server statement as text, runs it through SQLDBManger.getDbHelper(DbName), and
 * returns the first result table, an affected-row count or a flag. The image methods read or
 * delete sh_edi_Image rows joined to employee, department and type tables. The sale-report methods
 * first read a template row's BD3 value to choose between two query shapes, then page and count
 * the matching bill rows. No state is kept between calls, and DbName picks the database on every
 * call.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using Model;
using DBUtility.DBManager;

namespace DBUtility.WEBEditionName
{
    public partial class ERPA8Lorlania : BaseWEBEditionName
    {
        /// <summary>
        /// Returns up to 100 images whose match column equals ETYPEID, keeping only rows with
        /// morder=1. Because of TOP 100 with an ascending SetDate order, the earliest 100 matches
        /// are kept.
        /// </summary>
        public override DataTable GetImageByEmpDetail(string ETYPEID, string choosetype, string DbName)
        {
            string wheres;
            // Only the exact text "now" matches against the department's type id; any other value,
            // null included, matches the employee id.
            if (choosetype == "now")
            {
                wheres = "bt.btypeid";
            }
            else
            {
                wheres = "ETYPEID";
            }
            // The edit and del columns hold the same constant text on every row, so each row
            // carries its own action labels.
            string strsql = "select " + "top 100 " + "'修改' as edit,'删除' as del,compressImgPath,CassetteNum,BigType,bt.Btypeid,ETNO,ImgPath,setemp.ETYPEID,setemp.FullName,setemp.ETName," +
            "IMGEDI.ImgID,IMGEDI.BzSm,IMGEDI.SetDate,IMGEDI.INTERID,IMGEDI.UserID from sh_edi_Image as IMGEDI inner join sh_edi_Emp as setemp on IMGEDI.Etypeid=setemp.ETYPEID Left join sh_edi_BuDept as bu on bu.SortCode=setemp.Sortcode Left join h_p_cBtype as bt on bt.SortCode=bu.SortCode where morder=1 and " +
            wheres + "='" + SqlLiteral(ETYPEID) +
            "' order by SetDate";
            return SQLDBManger.getDbHelper(DbName).Query(strsql).Tables[0];
        }
        /// <summary>
        /// Same projection as GetImageByEmpDetail but without the morder filter, and both branches
        /// match a type id: the one reached through the department's sort code, or the employee's
        /// own btypeid.
        /// </summary>
        public override DataTable GetImageByTypeDetail(string TYPEID, string choosetype, string DbName)
        {
            string wheres;
            if (choosetype == "now")
            {
                wheres = "bt.btypeid";
            }
            else
            {
                wheres = "setemp.btypeid";
            }

            string strsql = "select " + "top 100 " + "'修改' as edit,'删除' as del,compressImgPath,CassetteNum,BigType,bt.Btypeid,setemp.ETNO,ImgPath,setemp.ETYPEID,setemp.FullName,setemp.ETName," +
            "IMGEDI.ImgID,IMGEDI.BzSm,IMGEDI.SetDate,IMGEDI.INTERID,IMGEDI.UserID from sh_edi_Image as IMGEDI inner join sh_edi_Emp as setemp on IMGEDI.Etypeid=setemp.ETYPEID Left join sh_edi_BuDept as bu on bu.SortCode=setemp.Sortcode Left join h_p_cBtype as bt on bt.SortCode=bu.SortCode where " + wheres + "='" + SqlLiteral(TYPEID) +
            "' order by SetDate";
            return SQLDBManger.getDbHelper(DbName).Query(strsql).Tables[0];
        }
        /// <summary>
        /// Returns up to 100 images taken on one day whose chosen type column is not null.
        /// </summary>
        public override DataTable GetImageByDateDetail(string Date, string choosetype, string DbName)
        {
            string strsql = "";
            string wheres;
            if (choosetype == "now")
            {
                wheres = "bt.btypeid";
            }
            else
            {
                wheres = "setemp.btypeid";
            }
            // In T-SQL, substring(SetDate,0,11) starts before the first character, so it yields
            // only the first ten characters; Date must equal those ten characters exactly.
            strsql = "select " + "top 100 " + "'修改' as edit,'删除' as del,compressImgPath,CassetteNum,BigType,bt.Btypeid,setemp.ETNO,ImgPath,setemp.ETYPEID,setemp.FullName,setemp.ETName," +
            "IMGEDI.ImgID,IMGEDI.BzSm,IMGEDI.SetDate,IMGEDI.INTERID,IMGEDI.UserID from sh_edi_Image as IMGEDI inner join sh_edi_Emp as setemp on IMGEDI.Etypeid=setemp.ETYPEID Left join sh_edi_BuDept as bu on bu.SortCode=setemp.Sortcode Left join h_p_cBtype as bt on bt.SortCode=bu.SortCode where " + wheres + " is not null and substring(SetDate,0,11)='" + SqlLiteral(Date) + "' order by SetDate";
            return SQLDBManger.getDbHelper(DbName).Query(strsql).Tables[0];
        }
        /// <summary>
        /// pagetype selects one of four query shapes, and dateType picks the column that id is
        /// compared with inside that shape.
        /// </summary>
        public override DataTable GetPhotoDetailDataUrl(string id, string dateType, string pagetype, string DbName)
        {
            string strsql = string.Empty;
            // ETHisPhoto and btypeHistoryPhoto build the same statement text, so both page types
            // return identical results for the same arguments.
            if (pagetype == "ETHisPhoto")
            {
                string dateTypeEx = "";
                if (dateType == "now")
                {
                    dateTypeEx = "setemp.btypeid";
                }
                else
                {
                    dateTypeEx = "ETYPEID";
                }
                strsql =
                       "select  top 100 " + "'查看' as look,'修改' as edit,ETName,IMGEDI.Etypeid,'删除' as del,ImgPath,CassetteNum,Btypename,Btypeid,BigTypeName,FullName,IMGEDI.ImgID,IMGEDI.BzSm,SetDate,INTERID" +
            ",IMGEDI.UserID from sh_edi_Image as IMGEDI left join sh_edi_Emp as setemp on IMGEDI.Etypeid=setemp.ETYPEID Left join h_p_cBtype t on setemp.btypeid=t.btypeid where " + dateTypeEx + "='" + SqlLiteral(id) + "'order by SetDate";
            }
            else if (pagetype == "btypeHistoryPhoto")
            {
                string dateTypeEx = "";
                if (dateType == "now")
                {
                    dateTypeEx = "setemp.btypeid";
                }
                else
                {
                    dateTypeEx = "ETYPEID";
                }
                strsql =
                       "select  top 100 " + "'查看' as look,'修改' as edit,ETName,IMGEDI.Etypeid,'删除' as del,ImgPath,CassetteNum,Btypename,Btypeid,BigTypeName,FullName,IMGEDI.ImgID,IMGEDI.BzSm,SetDate,INTERID" +
               ",IMGEDI.UserID from sh_edi_Image as IMGEDI left join sh_edi_Emp as setemp on IMGEDI.Etypeid=setemp.ETYPEID Left join h_p_cBtype t on setemp.btypeid=t.btypeid where " + dateTypeEx + "='" + SqlLiteral(id) + "'order by SetDate";
            }
            else if (pagetype == "HistoryPhoto")
            {
                // This is the only branch that joins the department by BUID and compares the
                // immediate type column.
                string dateTypeEx = "";
                if (dateType == "now")
                {
                    dateTypeEx = "bu.IMMEDIATEBT";
                }
                else
                {
                    dateTypeEx = "ETYPEID";
                }
                // LIKE '%id%' matches id anywhere in the column; SqlLiteral doubles only quotes,
                // so % and _ inside id still act as wildcards.
                strsql =
                       "select  top 100 " + "'查看' as look,'修改' as edit,ETName,IMGEDI.Etypeid,'删除' as del,ImgPath,CassetteNum,Btypename,Btypeid,BigTypeName,FullName,IMGEDI.ImgID,IMGEDI.BzSm,SetDate,INTERID" +
               ",IMGEDI.UserID from sh_edi_Image as IMGEDI  left join sh_edi_Emp as setemp on IMGEDI.Etypeid=setemp.ETYPEID Left join sh_edi_BuDept as bu on setemp.BUID=bu.BUID Left join h_p_cBtype as bt on bt.SortCode=bu.SortCode where " + dateTypeEx + " like '%" + SqlLiteral(id) + "%' order by SetDate";
            }
            else if (pagetype == "superetypeid")
            {
                // Matches through a second join to h_p_cBtype on the employee's SBTYPEID, by
                // either that id or its superbtypeid.
                string dateTypeEx = "";
                if (dateType == "now")
                {
                    dateTypeEx = "spbt.SBTYPEID";
                }
                else
                {
                    dateTypeEx = "spbt.superbtypeid";
                }
                strsql =
                       "select  top 100 " + "'查看' as look,'修改' as edit,ETName,IMGEDI.Etypeid,'删除' as del,ImgPath,CassetteNum,Btypename,Btypeid,BigTypeName,FullName,IMGEDI.ImgID,IMGEDI.BzSm,SetDate,INTERID" +
               ",IMGEDI.UserID from sh_edi_Image as IMGEDI  left join sh_edi_Emp as setemp on IMGEDI.Etypeid=setemp.ETYPEID Left join sh_edi_BuDept as bu on setemp.BUID=bu.BUID Left join h_p_cBtype as bt on bt.SortCode=bu.SortCode Left join h_p_cBtype as spbt on setemp.SBTYPEID=spbt.SBTYPEID where " + dateTypeEx + "='" + SqlLiteral(id) + "' order by SetDate";
            }
            // If pagetype matches none of the four names, strsql is still empty when it reaches
            // Query.
            return SQLDBManger.getDbHelper(DbName).Query(strsql).Tables[0];
        }
        /// <summary>
        /// Returns the 100 most recent images with every column, newest first.
        /// </summary>
        public override DataTable RefreshImage(string DbName)
        {
            string strSql = "select TOP 100 * from sh_edi_Image order by SetDate Desc";
            return SQLDBManger.getDbHelper(DbName).Query(strSql).Tables[0];
        }
        /// <summary>
        /// Builds its filter from whichever of num and typeid are non-empty and ANDs them together.
        /// For example, num "7" and typeid "" delete only where imgid='7'. With both empty, only
        /// 1=1 remains and every row in sh_edi_Image is deleted.
        /// </summary>
        public override int DeleteImage(string typeid, string num, string DbName)
        {
            string or = string.Empty;
            if (!string.IsNullOrEmpty(num))
            {
                or = " and imgid='" + SqlLiteral(num) + "'";
            }
            if (!string.IsNullOrEmpty(typeid))
            {
                or = or + " and etypeid='" + SqlLiteral(typeid) + "'";
            }
            string strsql = "delete from sh_edi_Image where 1=1 " + or;
            // The returned value is what ExcueNoQuery reports for the delete.
            return SQLDBManger.getDbHelper(DbName).ExcueNoQuery(strsql);
        }
        /// <summary>
        /// Reads one settings row and reports true only when its supe_GN text equals the literal
        /// below exactly.
        /// </summary>
        public override bool isHighModle(string DbName)
        {
            string sql = "select supe_GN from h_p_Udp where udeid = 34927918";
            DataTable ModleGN = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            // No table or no rows returns false, and so does a null cell, since its text is empty.
            if (ModleGN != null && ModleGN.Rows.Count != 0)
            {
                if (ModleGN.Rows[0]["supe_GN"].ToString().Equals("是"))
                    return true;
                else
                    return false;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Returns one page of sale-price bill rows and, through count, the number of matching rows
        /// for the pager. It first makes sure the v_app_salerecord view exists, then reads a
        /// template BD3 value to pick a query shape, then runs a separate count query.
        /// </summary>
        public override DataTable GetSaleReportPriceList(string stardate, string enddate, string userid, string btypeId, int pagesize, int page, ref int count, string DbName)
        {
            //先判断如果视图不为空不创建
            StringBuilder StrBCreate = new StringBuilder();
            string returnview = "";

            StringBuilder strSql = new StringBuilder();
            strSql.Append(" select Name from sys.views where Name = 'v_app_salerecord'  ");
            // A non-empty result from sqltoname is taken to mean the view already exists, so
            // create view runs only when it is missing.
            returnview = SQLDBManger.getDbHelper(DbName).sqltoname(strSql.ToString(), 0);
            if (!string.IsNullOrEmpty(returnview))
            {
            }
            else
            {
                //创建视图
                StrBCreate = new StringBuilder();
                StrBCreate.Append("create view v_app_salerecord as ");
                StrBCreate.Append(" select  udem.* from h_p_Udem as udem left join h_p_Udp as udp on udp.UDEID = udem.UDEID ");
                StrBCreate.Append("left join h_p_Udt as udt on udt.UDFID = udp.UDFID ");
                StrBCreate.Append("where udp.UDFID = 332 or udp.UDFID = 333 or udp.UDFID = 334 ");
                int returnI = SQLDBManger.getDbHelper(DbName).ExecuteSql(StrBCreate.ToString());
            }
            #region 先获取考银模板,再获取列表
            // TOP 1 with date desc picks the newest of the three template rows, so its BD3 decides
            // the query shape.
            string sqlM = "select top 1 BD3 from h_p_Udem where (UDEID = 34953742 or udeid = 34942293 or UDEID = 34941777) order by date desc";
            DataTable ModleN3 = SQLDBManger.getDbHelper(DbName).Query(sqlM).Tables[0];
            string showbd = string.Empty;
            string sqlS = "";
            string sqlF = "";
            // When no template row exists, none of the filters are built and ModleN3, the empty
            // template table, is returned, while the count below runs with an empty sqlF and so
            // counts without date, user or type filters.
            if (ModleN3.Rows.Count > 0)
            {
                string bd3 = ModleN3.Rows[0]["BD3"].ToString();
                // Split always yields at least one element, so [0] is safe; a null BD3 gives empty
                // text, which chooses the first shape.
                showbd = bd3.Split(',')[0];
                // sqlS feeds the page query and sqlF feeds the count. Both filter by jbr when
                // userid is given.
                if (!string.IsNullOrEmpty(stardate))
                {
                    sqlS = " and udem.date>='" + SqlLiteral(stardate) + "'";
                    sqlF = " and udem.date>='" + SqlLiteral(stardate) + "'";
                }
                if (!string.IsNullOrEmpty(enddate))
                {
                    sqlS = sqlS + " and udem.date<='" + SqlLiteral(enddate) + "'";
                    sqlF = sqlF + " and udem.date<='" + SqlLiteral(enddate) + "'";
                }
                if (!string.IsNullOrEmpty(userid))
                {
                    sqlS = sqlS + " and udem.jbr='" + SqlLiteral(userid) + "'";
                    sqlF = sqlF + " and udem.jbr='" + SqlLiteral(userid) + "'";
                }
                if (!string.IsNullOrEmpty(btypeId))
                {
                    // Prefix match on the sort code: btypeId "01" keeps sort codes "01", "0102"
                    // and so on.
                    sqlS = sqlS + " and bt.SortCode like '" + SqlLiteral(btypeId) + "%'";
                    sqlF = sqlF + " and bt.SortCode like '" + SqlLiteral(btypeId) + "%'";
                }
                if (string.IsNullOrEmpty(showbd) || ModleN3.Rows[0]["BD3"].ToString().Contains("udeid=34953742"))//1.1
                {
                    // Row numbering plus TOP makes the page: with pagesize 20 and page 3, RN1 > 20
                    // * (3 - 1) = 40 and TOP 20 keep rows 41 to 60; page 1 keeps RN1 > 0. This
                    // shape also includes UDFID 336.
                    sqlM = string.Format("select top {0} * from (select row_number() over(order by udem.date desc) as RN1, " +
                   " udem.UDEID,case when udem.shr=' ' or udem.shr is null then 0 else 1 end as [shztid],udem.date,udem.BTID,udem.btId as [btypeid],bt.BTypeName,udt.UDFNAME as [ddatype],udem.jbr,(case when udem.jbr is not null then (select brname from h_u_BrDp where BRID =udem.jbr) else '' end) as [jbrname],udem2.cinvcode,c.cInvName,inv.cInvStd as [ggname],udem.FS7,cf.supe_FLMC as [xslx],untstandname.unitname as [untstandname],udp.currencySign as [bb],udp.explChang as [hl],udp.ExtItemA as [ybhs],udp.discount as [hs],udp.NPlusRTea as [sl],udem.mult as [zkl],udp.remark as [bz],udem.FS5 as [htbh],$UCOST1RateDiffer as [UCOST1RATEDIFFER] " +
                   " from h_p_Udem as udem left join h_p_Udp as udp on udp.UDEID = udem.UDEID " +
                   " left join h_p_cBtype as bt on bt.BTID = udem.btId " +
                   " left join h_p_Udt as udt on udt.UDFID = udp.UDFID " +
                   " left join h_u_cBrDpInfo as unitOb on unitOb.BRID=udem.jbr " +
                   " left join h_p_Udem as udem2 on udem2.UDEID=udem.BDID " +
                   " left join H_CBINVENTORY as c on c.cInvCode=udem2.cinvcode  " +
                   " left join h_p_Uds as inv on inv.UDSID=udem2.cinvcode" +
                   " left join h_p_sCum as cf on cf.CUMID=udem.BD1 " +
                   " left join h_p_cUnitStand as untstandname on untstandname.UnitID=udem2.FS6 " +
                   " where (udp.UDFID = 332 or udp.UDFID = 333 or udp.UDFID = 334 or udp.UDFID = 336) and udem.btId=bt.BTID and udt.UDFID=udp.UDFID {2}) t where RN1 > {0} * ({1} - 1) order by date desc ", pagesize, page, sqlS, sqlF);
                }
                else
                {
                    sqlM = "select top 1 BD3 from h_p_Udem where (UDEID=34902700) order by date desc";
                    ModleN3 = SQLDBManger.getDbHelper(DbName).Query(sqlM).Tables[0];
                    string salePriceBd = string.Empty;
                    if (ModleN3.Rows.Count > 0)
                    {
                        string priceBd3 = ModleN3.Rows[0]["BD3"].ToString();
                        salePriceBd = priceBd3.Split(',')[0];
                        // In this format string the filter text is placeholder {3}, so sqlS is
                        // passed fourth; this shape orders and numbers rows by BD1 instead of date
                        // and adds salepc and priUnit.
                        sqlM = string.Format("select top {0} * from (select row_number() over(order by udem.BD1 desc) as RN1, " +
                      " (udp.salepc/48) as salepc,udem.UDEID,case when udem.shr=' ' or udem.shr is null then 0 else 1 end as [shztid],udem.date,udem.BTID,udem.btId as [btypeid],bt.BTypeName,udt.UDFNAME as [ddatype],udem.jbr,(case when udem.jbr is not null then (select brname from h_u_BrDp where BRID =udem.jbr) else '' end) as [jbrname],udem2.cinvcode,c.cInvName,inv.cInvStd as [ggname],udem.FS7,cf.supe_FLMC as [xslx],untstandname.unitname as [untstandname],udp.currencySign as [bb],udp.explChang as [hl],udp.ExtItemA as [ybhs],udp.discount as [hs],udp.NPlusRTea as [sl],udem.mult as [zkl],udp.remark as [bz],udem.FS5 as [htbh],$UCOST1RateDiffer as [UCOST1RATEDIFFER] " +
                      ",udp.priUnit " +
                      " from h_p_Udem as udem left join h_p_Udp as udp on udp.UDEID = udem.UDEID " +
                      " left join h_p_cBtype as bt on bt.BTID = udem.btId " +
                      " left join h_p_Udt as udt on udt.UDFID = udp.UDFID " +
                      " left join h_u_cBrDpInfo as unitOb on unitOb.BRID=udem.jbr " +
                      " left join h_p_Udem as udem2 on udem2.UDEID=udem.BDID " +
                      " left join H_CBINVENTORY as c on c.cInvCode=udem2.cinvcode " +
                      " left join h_p_Uds as inv on inv.UDSID=udem2.cinvcode" +
                      " left join h_p_sCum as cf on cf.CUMID=udem.BD1 " +
                      " left join h_p_cUnitStand as untstandname on untstandname.UnitID=udem2.FS6 " +
                      " where (udp.UDFID = 332 or udp.UDFID = 333 or udp.UDFID = 334) and udem.btId=bt.BTID and udt.UDFID=udp.UDFID  {3}) t where RN1 > {0} * ({1} - 1) order by BD1 desc ", pagesize, page, salePriceBd, sqlS, sqlF);
                    }
                }
                // Runs whichever statement sqlM holds at this point and replaces ModleN3 with its
                // result.
                ModleN3 = SQLDBManger.getDbHelper(DbName).Query(sqlM).Tables[0];
            }

            #endregion

            #region  获取总记录
            // Counts rows, not a SQL COUNT.
            string CountSql = string.Format("select udp.ConnForBillNo as FS40 from h_p_Udem as udem left join h_p_Udp as udp on udp.UDEID = udem.UDEID left join h_p_cBtype as bt on bt.BTID = udem.btId left join h_p_Udt as udt on udt.UDFID = udp.UDFID left join h_u_cBrDpInfo as unitOb on unitOb.BRID = udem.jbr Left Join(Select sv.SNID From h_p_Sns1 sv Left Join h_p_Sns s On sv.SNID=s.SCID Left Join h_p_Snd snd On sv.SNID=snd.SNID Left Join h_p_Snp sp On sv.SNID=sp.SNID Left Join h_p_Snv snv On sv.SNID=snv.snid Left Join h_p_Snm snm On sp.SPID=snm.SPID Left Join h_p_Snm snms On sv.SNID=snms.SNID where sv.UDFID IN (27982619,27984013,33290541,27982797,27983848,33291169))as sv2 On udp.UDEID=sv2.SNID where(udp.UDFID = 332 or udp.UDFID = 333 or udp.UDFID = 334 or udp.UDFID = 336) and udem.btId = bt.BTID and udt.UDFID = udp.UDFID {0} and udp.ConnForBillNo is not null", sqlF);
            // The count joins the same base tables as the page query plus the sv2 subquery, and
            // keeps only rows with a non-null ConnForBillNo, so count can differ from the number
            // of rows the paging sees.
            DataTable Count = SQLDBManger.getDbHelper(DbName).Query(CountSql).Tables[0];
            count = Count.Rows.Count;
            #endregion
            return ModleN3;
        }
        /// <summary>
        /// Returns the lines of one bill using the same template choice as GetSaleReportPriceList,
        /// without paging or counting.
        /// </summary>
        public override DataTable GetSaleReportPriceDetail(string billid, string DbName)
        {
            string sqlM = "select top 1 BD3 from h_p_Udem where (UDEID = 34953742 or udeid = 34942293 or UDEID = 34941777) order by date desc";
            DataTable ModleN3 = SQLDBManger.getDbHelper(DbName).Query(sqlM).Tables[0];
            string showbd = string.Empty;
            // If no template row exists, the template lookup table itself, with no rows, is
            // returned.
            if (ModleN3.Rows.Count > 0)
            {
                string bd3 = ModleN3.Rows[0]["BD3"].ToString();
                showbd = bd3.Split(',')[0];
                if (string.IsNullOrEmpty(showbd) || ModleN3.Rows[0]["BD3"].ToString().Contains("udeid=34953742"))//1.1
                {
                    // In this shape the bill is matched by udp.ConnForBillNo.
                    sqlM = "select udem.UDEID,case when udem.shr=' ' or udem.shr is null then 0 else 1 end as [shztid],udem.date,udem.BTID,bt.BTypeName,udt.UDFNAME as [ddatype],udem.jbr,(case when udem.jbr is not null then (select brname from h_u_BrDp where BRID =udem.jbr) else '' end) as [jbrname],udem2.cinvcode,c.cInvName,inv.cInvStd as [ggname],udem.FS7,cf.supe_FLMC as [xslx],untstandname.unitname as [untstandname],udp.currencySign as [bb],udp.explChang as [hl],udp.ExtItemA as [ybhs],udp.discount as [hs],udp.NPlusRTea as [sl],udem.mult as [zkl],udp.remark as [bz],udem.FS5 as [htbh],$UCOST1RateDiffer as [UCOST1RATEDIFFER] " +
                     "from h_p_Udem as udem left join h_p_Udp as udp on udp.UDEID = udem.UDEID " +
                     "left join h_p_cBtype as bt on bt.BTID = udem.btId " +
                     "left join h_p_Udt as udt on udt.UDFID = udp.UDFID " +
                     "left join h_u_cBrDpInfo as unitOb on unitOb.BRID=udem.jbr " +
                     "left join h_p_Udem as udem2 on udem2.UDEID=udem.BDID " +
                     "left join H_CBINVENTORY as c on c.cInvCode=udem2.cinvcode  " +
                     "left join h_p_Uds as inv on inv.UDSID=udem2.cinvcode " +
                     "left join h_p_sCum as cf on cf.CUMID=udem.BD1 " +
                     "left join h_p_cUnitStand as untstandname on untstandname.UnitID=udem2.FS6 " +
                     "where (udp.UDFID = 332 or udp.UDFID = 333 or udp.UDFID = 334) and udem.btId=bt.BTID and udt.UDFID=udp.UDFID and udp.ConnForBillNo = '" + SqlLiteral(billid) + "'";
                }
                else//1.0
                {
                    sqlM = "select top 1 BD3 from h_p_Udem where (UDEID=34902700) order by date desc";
                    ModleN3 = SQLDBManger.getDbHelper(DbName).Query(sqlM).Tables[0];
                    string salePriceBd = string.Empty;
                    if (ModleN3.Rows.Count > 0)
                    {
                        string priceBd3 = ModleN3.Rows[0]["BD3"].ToString();
                        salePriceBd = priceBd3.Split(',')[0];
                        // In this shape the bill is matched by BD1 through placeholder {1};
                        // salePriceBd fills {0}.
                        sqlM = string.Format("select udp.salepc,udem.UDEID,case when udem.shr=' ' or udem.shr is null then 0 else 1 end as [shztid],udem.date,udem.BTID,bt.BTypeName,udt.UDFNAME as [ddatype],udem.jbr,(case when udem.jbr is not null then (select brname from h_u_BrDp where BRID =udem.jbr) else '' end) as [jbrname],udem2.cinvcode,c.cInvName,inv.cInvStd as [ggname],udem.FS7,cf.supe_FLMC as [xslx],untstandname.unitname as [untstandname],udp.currencySign as [bb],udp.explChang as [hl],udp.ExtItemA as [ybhs],udp.discount as [hs],udp.NPlusRTea as [sl],udem.mult as [zkl],udp.remark as [bz],udem.FS5 as [htbh],$UCOST1RateDiffer as [UCOST1RATEDIFFER],udp.priUnit " +
                    " from h_p_Udem as udem left join h_p_Udp as udp on udp.UDEID = udem.UDEID " +
                    " left join h_p_cBtype as bt on bt.BTID = udem.btId" +
                    " left join h_p_Udt as udt on udt.UDFID = udp.UDFID " +
                    " left join h_u_cBrDpInfo as unitOb on unitOb.BRID=udem.jbr " +
                    " left join h_p_Udem as udem2 on udem2.UDEID=udem.BDID " +
                    " left join H_CBINVENTORY as c on c.cInvCode=udem2.cinvcode " +
                    " left join h_p_Uds as inv on inv.UDSID=udem2.cinvcode " +
                    " left join h_p_sCum as cf on cf.CUMID=udem.BD1 " +
                    " left join h_p_cUnitStand as untstandname on untstandname.UnitID=udem2.FS6 " +
                    " where (udp.UDFID = 332 or udp.UDFID = 333 or udp.UDFID = 334) and udem.btId=bt.BTID and udt.UDFID=udp.UDFID and BD1='{1}'", salePriceBd, SqlLiteral(billid));
                    }
                }
                ModleN3 = SQLDBManger.getDbHelper(DbName).Query(sqlM).Tables[0];
            }

            return ModleN3;
        }
        /// <summary>
        /// Marks a bill as checked by setting shr on its h_p_Udem row; the report queries then show
        /// shztid 1 for it, since they give 0 only for a null or single-space shr. Returns true
        /// when at least one row was updated.
        /// </summary>
        public override bool IsCheckReport(string billid, string DbName)
        {
            string strsql = @"update h_p_Udem set shr='真' where UDEID='" + SqlLiteral(billid) + "'";
            return SQLDBManger.getDbHelper(DbName).ExcueNoQuery(strsql) > 0 ? true : false;
        }
        /// <summary>
        /// Doubles each single quote so a value stays inside its quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil. Null is returned as null, and concatenating null adds nothing, so the
        /// literal becomes ''.
        /// </summary>
        private static string SqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
        /// <summary>
        /// Holds eight public string settings fields and no behaviour.
        /// </summary>
        private sealed class StockPriceSettings
        {
            public string DefaultStock;
            public string UsePriceTrack;
            public string IfNewDataUpdate;
            public string DefaultPriceWay;
            public string Defaultpriceset;
            public string UserPower;
            public string StockStandards;
            public string IsDefaultPrice;
        }
    }
}
