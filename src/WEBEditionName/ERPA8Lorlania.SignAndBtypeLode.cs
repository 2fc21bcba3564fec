/*
 * Builds T-SQL text by concatenation and runs it on the database chosen by DBName through
 * getDbHelper, serving a signed-bill count report, a call-planning table, named customer lists
 * (btypeLoed headers with blodelist members), per-login list rights and member reordering. Quoted
 * caller values go through EscapeSqlLiteral first, while strWhere arguments are spliced in
 * unchanged as ready-made SQL predicates that callers must build. Paged readers first run a
 * separate count query through GetFirstCell to fill the ref count, then fetch one page. The
 * methods keep no state of their own between calls.
 */
using System;
using System.Text;
using System.Data;
using Model;
using DBUtility;
using System.Data.SqlClient;

namespace DBUtility.WEBEditionName
{
    public partial class ERPA8Lorlania : BaseWEBEditionName
    {
        /// <summary>
        /// 获取签单件数
        /// </summary>
        /// <param name="starttime"></param>
        /// <param name="endtime"></param>
        /// <param name="btypeid"></param>
        /// <param name="ifs"></param>
        /// <param name="chk1"></param>
        /// <param name="chk2"></param>
        /// <returns></returns>
        public override DataTable GetCusSignimageCountList(string starttime, string endtime, string btypeid, string ifs, string chk1, string chk2, string DBName)
        {
            DataTable dt = new DataTable();
            StringBuilder sb = new StringBuilder();
            // All three values end up inside single-quoted literals below, so they are escaped
            // before any fragment is built from them.
            starttime = EscapeSqlLiteral(starttime);
            endtime = EscapeSqlLiteral(endtime);
            btypeid = EscapeSqlLiteral(btypeid);


            // strSelKey narrows one customer sale-type branch of the main WHERE,
            // strSC_bTypeLinkGuid is appended to the main query (aliases d and l), and
            // JhxScWhereBTypeLinkType goes inside the subtotal's exclusion subquery (aliases c and
            // s).
            string strSelKey = "";
            string strSC_bTypeLinkGuid = "";
            string JhxScWhereBTypeLinkType = "";
            // With ifs "true", an empty btypeid is replaced by a fixed id and only strSelKey is
            // built. A non-empty btypeid in this branch adds no fragment at all, but it still
            // reaches t_edWhere below.
            if (ifs == "true")
            {
                if (string.IsNullOrEmpty(btypeid))
                {
                    btypeid = "38fb7f1f80a04554910eda5f9fb824c4";
                    strSelKey = " and exists (select distinct c.guid from stkscem a inner join stkScItem b on a.guid = b.billguid";
                    strSelKey += "  where a.bilType ='1' and b.batnumber !='0' and a.Mtypeid=c.Guid and a.specialsaletypeid='" + btypeid + "')";
                }
            }
            else
            {
                // With ifs not "true", all three fragments get the id only when one was supplied;
                // an empty btypeid leaves every fragment blank.
                if (!string.IsNullOrEmpty(btypeid))
                {
                    strSelKey = " and exists (select distinct c.guid from stkscem a inner join stkScItem b on a.guid = b.billguid";
                    strSelKey += "  where a.bilType ='1' and b.batnumber !='0' and a.Mtypeid=c.Guid and a.specialsaletypeid='" + btypeid + "')";

                    strSC_bTypeLinkGuid = " and d.Bguid='" + btypeid + "'";

                    JhxScWhereBTypeLinkType = " and c.bguid='" + btypeid + "'";
                }
            }

            // t_edWhere feeds every bTypeTypeLink.bguid comparison. When it is empty those
            // comparisons test against '', except in the last union, where the added '' = '' test
            // lets any typeid through.
            string t_edWhere = "";
            if (string.IsNullOrEmpty(btypeid))
            {
                t_edWhere = "";
            }
            else
            {
                t_edWhere = btypeid;
            }

            // Both bounds are inclusive string comparisons on bilDate, added to both fragments so
            // the main query and the subtotal exclusion use the same window; a blank bound adds no
            // condition.
            if (!string.IsNullOrEmpty(starttime))
            {
                strSC_bTypeLinkGuid = strSC_bTypeLinkGuid + " and l.bilDate>= '" + starttime + "'";
                JhxScWhereBTypeLinkType = JhxScWhereBTypeLinkType + " and s.bilDate>= '" + starttime + "'";
            }
            if (!string.IsNullOrEmpty(endtime))
            {
                strSC_bTypeLinkGuid = strSC_bTypeLinkGuid + " and l.bilDate<='" + endtime + "'";
                JhxScWhereBTypeLinkType = JhxScWhereBTypeLinkType + " and s.bilDate<='" + endtime + "' ";
            }
            // strNoCntType is applied only to the final subtotal union, on its bTypeLink alias d.
            string strNoCntType = string.Empty;

            // chk1 "true" keeps only 'normal' links; otherwise 'normal' is excluded and NULL
            // status is kept.
            if (chk1 == "true")
            {
                strNoCntType += " and (d.mAuditStatus='normal' )";
            }
            else
            {
                strNoCntType += " and( d.mAuditStatus!='normal' or d.mAuditStatus is null)";
            }
            // chk2 "true" excludes 'checked' links; otherwise only 'checked' ones remain. Both
            // flags true therefore leaves 'normal' only, and both false leaves 'checked' only.
            if (chk2 == "true")
            {
                strNoCntType += " and( d.mAuditStatus !='checked')";

            }
            else
            {
                strNoCntType += " and( d.mAuditStatus ='checked' )";
            }

            // First union part: one detail row per item and customer, flagged 't' in the 非物料
            // column so callers can tell detail rows from the 't1' summary rows added later.
            sb.Append(@"
        select   c.guid as 物料内码,'t' as 非物料, ");
            sb.Append(@" c.smallid as 编码,c.name as 物料名称,c.mspec as 规格,");
            sb.Append(@" a.smallid as 客户编码,a.name+'--'+g.name as 客户名称,");
            // Subtracts the quantity of type-'2' lines whose linked specialstkoutlink billid is
            // greater than '0'. For example, a type-1 line of 5 plus such a type-2 line of 2 gives
            // 7 - 2 = 5.
            sb.Append(@" (sum(bilqty)-sum(case when  bilType = '2' and (select billid from specialstkoutlink where specialstkoutlink.
               [guid] =  l.refguid )>  '0' then  bilqty else '0' end ) ) as 总数量,");
            // These are written as LEFT joins, but the WHERE conditions on a, d, k and l reject
            // their NULL rows, so in practice they behave as inner joins.
            sb.Append(@"max(d.ffzg) as 负责人,c.位置码 from hr_hlcenter c
                         left outer join hr_hl b on c.typeid=b.[guid] 
                        left outer join bTypeLink d on c.typeid=d.typeid left outer join 
                        bType a on a.[guid] = d.CustomerGuid 
                        left outer join stkscitem k on k.mtypeid=c.[guid] 
                        left outer join stkscem l on l.guid = k.billguid 
                         left outer join bt_sort g on a.sortid=g.sort
                        where ((a.saletypeid='2e92147fcb094fa8b2aff01fda3c18cb' 
                                  and c.位置码 like '%新%'" + strSelKey + @") 
                                  or a.saletypeid!='2e92147fcb094fa8b2aff01fda3c18cb')");
            // Keeps undeleted item, link and customer rows, valid bills, and non-zero lines whose
            // explain text contains 电子签单.
            sb.Append(@"
                        and c.mTypegroup=0  and b.groupid!=8 and c.dr='0' and d.dr=0 and c.tb='0' and a.dr=0 and d.ischanged='normal' and l.ifvalid ='t' and k.qty!=0 and k.explain like '%电子签单%'");
            sb.Append(@" and exists ");
            // The item qualifies only if some customer is linked to it exactly once through a
            // bTypeTypeLink row whose bguid equals t_edWhere (HAVING COUNT(1) = 1).
            sb.Append(@"(select CustomerGuid,Count(1) as customnum from bTypeLink
                          inner join bType on bTypeLink.CustomerGuid = bType.guid 
                          inner join bTypeTypeLink on bTypeLink.TypeID = bTypeTypeLink.typeid
                         where bTypeLink.TypeID = c.guid and bTypeTypeLink.bguid='" + t_edWhere + @"'
                         GROUP BY CustomerGuid
                         HAVING COUNT(1) = 1)");
            // Restricts the bill to two sale types and excludes two customer sale types. For two
            // other customer sale types, the bill's cussimage must also contain 电子签单.
            sb.Append(@"
                             and (l.saletypeid='2f688eddd3894948bdcdb7ada253b773' or l.saletypeid='a64629c5d7b34fea9c210f0a14d364c8')
                             and a.saletypeid<>'a07f5c02b91c47869b0d55b207fab0c7' and a.saletypeid<>'107534e644c14d458a34e46406ce3ef8' 
                             and ((a.saletypeid<>'b42eeacedee94c058eba5fbbb2b094f9' and a.saletypeid<>'831724bcd4204a2b8db745d0a9ace98f') 
                                 or (a.saletypeid='b42eeacedee94c058eba5fbbb2b094f9' and l.cussimage like '%电子签单%')
                                 or (a.saletypeid='831724bcd4204a2b8db745d0a9ace98f' and l.cussimage like '%电子签单%'))");
            // Adds the optional btypeid and date-window conditions built above.
            sb.Append(" " + strSC_bTypeLinkGuid);
            // Pins d to the single top-ranked link for the item: 'checked' before 'normal', then
            // higher SortIndex, then later BTypeTime, with guid as the final tie-break. This stops
            // one item from being counted through several links.
            sb.Append(@"
                             and d.[guid] =(select b.[guid] from [dbo].[bTypeLink] b where b.typeid = c.[guid] and b.typeid in (select typeid from bTypeTypeLink where bguid='" + t_edWhere + @"') and  d.mAuditStatus is not null order by CASE b.mAuditStatus 
                             WHEN 'checked' THEN 3 WHEN 'normal' THEN 2 END desc, b.SortIndex desc ,b.BTypeTime desc,b.[guid] asc OFFSET 0 rows fetch next 1 rows only)");
            // Drops lines whose item and batch already appear on a valid 电子签单(QG) line for one
            // specific bill date. The GROUP BY includes bilType, refguid and status, so one
            // customer and item pair can still produce several rows.
            sb.Append(@"
                             and not exists(select b.batNumber,b.MtypeID,b.[EXPLAIN] 
                                    from STKSCEM a inner join STKSCITEM b on a.[guid]=b.billguid where bilDate = '2023-02-15' and a.ifvalid='t'
                                    and [EXPLAIN] = '电子签单(QG)' and b.mtypeid=l.mtypeid and b.batNumber=l.batNumber and a.dr=0
                                    and b.name not like '%进货折扣%' and b.batnumber>'0' and b.mtypeid is not null) 
                             group by a.[guid],a.smallid,c.位置码,a.name,typename,g.name,b.groupid,c.[guid],c.smallid,c.name,c.mspec,[bilType],l.refguid,d.mAuditStatus,g.SortSmallID,d.btypeid,d.ffzg,l.cussimage");
            // Second part: one 't1' row per sale type. It counts distinct customers with bills in
            // execution status 3, 4 or 5 since the Setup date that have no qualifying link under
            // t_edWhere. The 负责人 column carries the bill count, e.g. 7 bills gives "(7单)".
            sb.Append(@" union all select '' as 物料内码, 't1' as 非物料, '' as 编码,'' as 物料名称,'' as 规格, '' as 客户编码,
                         '' as 客户名称,count(distinct a.[guid])  as 总数量, '(' + convert(nvarchar,count(distinct s.[guid])) + '单)' as 负责人,'' as 位置码 
                         from bType a inner join stkscem s on a.[guid] = s.btypeid
                         where s.bilDate >=(select ltrim(rtrim(date)) from dbo.Setup) and s.excutedStatus in('3','4','5') 
                         and a.[guid] not in
                         (
	                        select distinct a.[guid] from bType a inner join stkscem s on a.[guid] = s.btypeid
	                        inner join bTypeLink b on b.CustomerGuid = a.[guid]
	                        inner join bTypeTypeLink c on b.TypeID = c.typeid
	                        where
	                        s.bilDate >=(select ltrim(rtrim(date)) from dbo.Setup)
	                        and c.bguid ='" + t_edWhere + @"'
	                        and s.excutedStatus in('3','4','5')
	                        and b.dr = 0 and b.ischanged ='normal' and b.mAuditStatus in ('checked','normal')
                         )");
            // Groups by sale type, although that column is not selected, so each summary row is
            // unlabelled.
            sb.Append(@" group by s.saletypeid");
            // Third part: one subtotal row with a fixed 物料内码, counting distinct customers of one
            // sale type. A UNION takes its column names from the first SELECT, so the alias 单位位置
            // here still lands in 位置码.
            sb.Append(@" 
union all select '902013dce6df484881c8c0b56bca1bbb' as 物料内码, 
't1' 非物料,
'' 编码,
'小计' as 物料名称,
'' as 规格,
'' 客户编码,
'' as 客户名称,
count(distinct a.[guid]) as 总数量,
'' 负责人,'' 单位位置
                         from bType a inner join stkscem s on a.[guid] = s.btypeid
                         inner join bTypeLink d on d.CustomerGuid = a.[guid]
                         where s.bilDate >=(select ltrim(rtrim(date)) from dbo.Setup) and s.excutedStatus in('3','4','5') 
						and s.saletypeid = '2f688eddd3894948bdcdb7ada253b773' 
                        and a.guid not in (select distinct a.[guid] from bType a 
                        inner join stkscem s on a.[guid] = s.btypeid 
                        inner join bTypeLink b on b.CustomerGuid = a.[guid]
                        inner join bTypeTypeLink c on b.TypeID = c.typeid
                        where c.bguid ='" + t_edWhere + @"'
                        and b.dr = 0
                        and a.dr = '0'
                        and (b.mAuditStatus != 'checked' and b.mAuditStatus  != 'normal')");
            // Applies the same date floor plus the btypeid and date fragment inside the exclusion
            // subquery.
            sb.Append(@" and s.bilDate >=(select ltrim(rtrim(date)) from dbo.Setup)" + JhxScWhereBTypeLinkType);
            // Closes the exclusion subquery, then limits links to types under t_edWhere (or all
            // types when it is empty) and appends the chk1/chk2 status filter.
            sb.Append(@")
                        and d.dr = 0 and d.TypeID in (select typeid from bTypeTypeLink where bguid ='" + t_edWhere + @"' or '" + t_edWhere + @"' = '')" + strNoCntType);

            // Tables[0] is the single result set of the whole UNION ALL statement.
            dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];

            return dt;
        }

        /// <summary>
        /// 新设置-新专员拜访计划-行添加
        /// </summary>
        /// <param name="billid"></param>
        /// <param name="etypeid"></param>
        /// <param name="date"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public override int NewSeniorCallPlanning(string billid, string etypeid, string date, string name, string DBName)
        {
            // Every value is placed inside quotes in the INSERT, so all of them are escaped first.
            billid = EscapeSqlLiteral(billid);
            etypeid = EscapeSqlLiteral(etypeid);
            date = EscapeSqlLiteral(date);
            name = EscapeSqlLiteral(name);

            StringBuilder sb = new StringBuilder();
            // The same date is written to both date and bseldate. insertDate comes from this
            // process's clock as yyyy-MM-dd, not from the database server.
            sb.Append(@"insert into  dbo.[SeniorCallPlanning](billid,etypeid,bselname,date,bseldate,insertDate) 
            values('"+billid+ "','"+etypeid+"','" +
                name+"','"+date+"','" +
                date+"','"+ DateTime.Now.ToString("yyyy-MM-dd") + "')");
            // Returns whatever ExcueNoQuery reports for the statement.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
        }

        /// <summary>
        /// 编辑-新专员拜访计划-行修改
        /// </summary>
        /// <param name="billid"></param>
        /// <param name="etypeid"></param>
        /// <param name="date"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public override int UpdateSeniorCallPlanning(string billid, string etypeid, string date, string name, string DBName)
        {
            billid = EscapeSqlLiteral(billid);
            etypeid = EscapeSqlLiteral(etypeid);
            date = EscapeSqlLiteral(date);
            name = EscapeSqlLiteral(name);

            StringBuilder sb = new StringBuilder();
            // Updates every undeleted (dr=0) row with this billid, not just one, and again copies
            // date into both date and bseldate.
            sb.Append(@"update  dbo.[SeniorCallPlanning] set 
                        etypeid='"+etypeid+ "',bselname='"+name+"',date='"+date+"',bseldate='" 
                        +date+ "' where  billid='" + billid + "' and dr=0");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
        }

        /// <summary>
        /// 新设置-新专员拜访计划-行增删查
        /// </summary>
        /// <returns></returns>
        public override DataTable SelectCustomersByCusId(string billid, string customerid, string DBName)
        {
            billid = EscapeSqlLiteral(billid);
            customerid = EscapeSqlLiteral(customerid);

            StringBuilder sb = new StringBuilder();
            // The LEFT JOIN keeps plan rows whose mtypeid has no bTypeType match; for those rows
            // typename comes back NULL.
            sb.Append(@"select sort,typename,customerid from SeniorCallPlanning 
                         left join bTypeType on SeniorCallPlanning.mtypeid=bTypeType.typeid
                            where billid = '" + billid+ "' and customerid='" + customerid + "'");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }

        /// <summary>
        /// /获取列名
        /// </summary>
        /// <param name="page"></param>
        /// <param name="pagesize"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public override DataTable GetTableBtypeLode(int page, int pagesize, ref int count, string DBName)
        {
            // Neither the count nor the page query filters on dr, so soft-deleted lists are
            // counted and listed alike, and the total matches the pages.
            string sql1 = "select count(1) from btypeLoed ";
            count = (int)DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(sql1);
            StringBuilder sb = new StringBuilder();
            // page is a row offset, not a page number. With page=20 and pagesize=10, this becomes
            // TOP (30-21+1)=10 rows that are not among the first TOP (20) by sort, i.e. rows 21 to
            // 30.
            sb.Append(string.Format(@"select top ({1} - {0} + 1) [guid],loedname from btypeLoed where [guid] not in ( 
                                               select top ({0} - 1) [guid] from btypeLoed order by sort asc )  order by sort asc", page + 1, page + pagesize));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];

        }

        /// <summary>
        /// 判断列名是否存在(已启用同类型同名称)
        /// </summary>
        /// <param name="lodeName"></param>
        /// <param name="type"></param>
        /// <param name="etypeid"></param>
        /// <returns></returns>
        public override int ifExistLodeName(string lodeName, string type, string etypeid, string DBName)
        {
            // Counts undeleted lists with this name whose loedtype equals etypeid; a result of 0
            // means the name is free for that type.
            string sql = "select * from btypeLoed where loedname ='" + EscapeSqlLiteral(lodeName) + "' and dr =0  and loedtype='" + EscapeSqlLiteral(etypeid) + "'";
            DataTable dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            return dt.Rows.Count;
        }


        /// <summary>
        /// 删除列表名称
        /// </summary>
        /// <param name="num"></param>
        /// <returns></returns>
        public override int DeleteBtypeLode(string num, string DBName)
        {
            num = EscapeSqlLiteral(num);

            StringBuilder sb = new StringBuilder();
            // Soft-deletes the list header and all of its member rows. The two UPDATEs are sent
            // together in one batch.
            sb.Append("update btypeLoed set Dr=1 where [guid]='" + num + "'");
            sb.Append("update blodelist set Dr=1 where [loedid]='" + num + "'");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());

        }

        /// <summary>
        /// 获取人员权限（列）
        /// </summary>
        /// <param name="page"></param>
        /// <param name="pagesize"></param>
        /// <param name="count"></param>
        /// <param name="loginid"></param>
        /// <returns></returns>
        public override DataTable GetBelratorUserRight(int page, int pagesize, ref int count, string loginid, string DBName)
        {
            loginid = EscapeSqlLiteral(loginid);
            // Counts distinct undeleted lists that the login reaches through an undeleted
            // bTypeLoedLine employee row, so lists with several lines are counted once.
            string sql1 = string.Format(@"select count(distinct btypeLoed.[guid]) from btypeLoed
                            left join bTypeLoedLine ON btypeLoed.[guid] = bTypeLoedLine.billid and bTypeLoedLine.dr = 0
                            left join employee on  bTypeLoedLine.empid = employee.[guid] and employee.dr = 0
                            where btypeLoed.dr = 0 and (employee.loginid = '{0}' or bTypeLoedLine.empid in (select [guid] from employee where loginid = '{0}'))", loginid);
            count = (int)DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(sql1);
            StringBuilder sb = new StringBuilder();
            // Pages the same way as GetTableBtypeLode: TOP pagesize of the groups not among the
            // first page groups by sort. With page=10 and pagesize=10, this returns groups 11 to
            // 20.
            sb.Append("select top " + pagesize + " bTypeSortids,stuffqueryID,loedname,btypeLoed.[guid] from btypeLoed");
            sb.Append(@"
                            left join bTypeLoedLine ON btypeLoed.[guid] = bTypeLoedLine.billid and bTypeLoedLine.dr = 0");
            sb.Append(@"
                            left join employee on  bTypeLoedLine.empid = employee.[guid] and employee.dr = 0");
            sb.Append(@"
                            where btypeLoed.dr = 0 and (employee.loginid = '" + loginid + "' or bTypeLoedLine.empid in (select [guid] from employee where loginid = '" + loginid + "'))");
            // GROUP BY collapses the duplicate rows that appear when a list has several matching
            // lines. The HAVING clause then removes the groups that belong to earlier pages.
            sb.Append(@"
                            group by btypeLoed.[guid],loedname,bTypeSortids,stuffqueryID,btypeLoed.sort");
            sb.Append(@"
                            having btypeLoed.[guid] not in (select top " + page + @" btypeLoed.[guid] from btypeLoed
                            left join bTypeLoedLine ON btypeLoed.[guid] = bTypeLoedLine.billid and bTypeLoedLine.dr = 0
                            left join employee on  bTypeLoedLine.empid = employee.[guid] and employee.dr = 0");
            sb.Append(@"
                            where btypeLoed.dr = 0 and (employee.loginid = '" + loginid + "' or bTypeLoedLine.empid in (select [guid] from employee where loginid = '" + loginid + "'))");
            sb.Append(@"
                            group by btypeLoed.[guid],loedname,bTypeSortids,stuffqueryID,btypeLoed.sort");
            sb.Append(@" order by btypeLoed.sort asc)");
            sb.Append(@" order by btypeLoed.sort asc");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];

        }


        /// <summary>
        /// 获取列名主要客户(列）
        /// </summary>
        /// <param name="page"></param>
        /// <param name="pagesize"></param>
        /// <param name="count"></param>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public override DataTable GetTableBtypeLodeBysale(int page, int pagesize, ref int count, string strWhere, string DBName)
        {
            // The count uses a RIGHT JOIN to bType plus the caller's predicate, which must name
            // only columns visible in these three tables.
            string sql1 = string.Format(@"select count(1) from blodelist
				inner join btypeLoed on blodelist.loedid = btypeLoed.guid
				right join bType on blodelist.customerid = bType.[guid] where {0}", strWhere);
            count = (int)DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(sql1);
            StringBuilder sb = new StringBuilder();
            // Lists customers whose code starts with 1231 and whose status is not 3 or 4, grouped
            // by code and list name, longest codes first. OFFSET (page+1-1) skips page rows; for
            // example page=0 and pagesize=20 gives OFFSET 0 and FETCH 20.
            sb.Append(string.Format(@"select len(code) as len,loedname from BType 
                        left join blodelist on blodelist.customerid = bType.[guid] 
                        left join blod on blodelist.loedid= blod.[guid] 
                        where (excutedStatus != '3' and  excutedStatus != '4') 
                        and code like '1231%' and {0}
                         group by code,loedname order by len(code) desc,code asc 
                         offset ({1} - 1) rows fetch next ({2} - {1} + 1) rows only
                          ", strWhere, page + 1, page + pagesize));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];

        }

        /// <summary>
        /// 获取该列客户(列）
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public override DataTable GetCustomeresByLode(string strWhere, string DBName)
        {

            StringBuilder sb = new StringBuilder();
            // Inner joins keep only members whose list, customer and customer sort all exist. Rows
            // come back in member sort order, and loedid is returned so callers can pass it to
            // UpOrDownCustomersByLode.
            sb.Append(string.Format(@"select blodelist.[guid],Name,SortSmallID,CustomerID,blodelist.sort,btypeLoed.[guid] as loedid from blodelist
				inner join btypeLoed on blodelist.loedid = btypeLoed.[guid]
				inner join bType on blodelist.customerid = bType.[guid]
				inner join bt_sort on bType.sortid = bt_sort.sort  where {0} order by blodelist.sort asc", strWhere));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];

        }

        /// <summary>
        /// 获取列对应客户列表
        /// </summary>
        /// <param name="page"></param>
        /// <param name="pagesize"></param>
        /// <param name="count"></param>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public override DataTable Getlodecus(int page, int pagesize, ref int count, string strWhere, string DBName)
        {
            // The total uses its own joins and does not apply the CustomerTypes or dr filters that
            // the page query adds.
            string sql1 = string.Format(@"select count(1) from blodelist
				inner join btypeLoed on blodelist.loedid = btypeLoed.[guid]
				right join bType on blodelist.customerid = bType.[guid] where  {0}", strWhere);
            count = (int)DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(sql1);
            StringBuilder sb = new StringBuilder();
            // btypeLoed.dr = 0 in the WHERE makes the LEFT joins act as inner joins. With page=0
            // and pagesize=15, this is TOP (15) of the rows not among TOP (0), i.e. the first 15.
            sb.Append(string.Format(@"select top ({2} - {1} + 1)  excutedStatus,[smallid] as CustomerID,blodelist.sort as sort, bType.first as first,blodelist.[guid] as[guid],name from  BType
            left  join blodelist on blodelist.customerid = bType.[guid]
            left join btypeLoed on blodelist.loedid = btypeLoed.[guid]
            where  CustomerTypes = '1' and btypeLoed.dr = 0 and  {0}
						 and bType.[guid] not in ( 
                            select top ({1} - 1) bType.[guid]  from bType
                            left  join blodelist on blodelist.customerid = bType.[guid]
                            left join btypeLoed on blodelist.loedid = btypeLoed.[guid]
                             where  CustomerTypes = '1' and btypeLoed.dr = 0 and  {0})
                             order by blodelist.sort desc
						",  strWhere, page + 1, page + pagesize));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }

        /// <summary>
        /// 调整列中客户的排序（上移/下移）
        /// </summary>
        /// <param name="lodeid"></param>
        /// <param name="sort"></param>
        /// <param name="num"></param>
        /// <param name="operation"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int UpOrDownCustomersByLode(string lodeid, string sort, string num, string operation, string DBName)
        {
            int sortValue;
            int numValue;
            // Non-numeric sort or num returns 0 without touching the database; the integers are
            // then written into the SQL unquoted.
            if (!int.TryParse(sort, out sortValue) || !int.TryParse(num, out numValue))
            {
                return 0;
            }
            lodeid = EscapeSqlLiteral(lodeid);
            StringBuilder sb = new StringBuilder();

            // Only the exact, case-sensitive string "Down" moves a member down; any other
            // operation value moves it up.
            if (string.Equals(operation, "Down"))
            {
                // @Max counts undeleted members of this list with a larger sort, and only while
                // the list itself is undeleted. If it is 0, the member is already last and nothing
                // changes. Otherwise, with sort=3 and num=3, the row at 3 becomes 4 and the row at
                // 4 becomes 3.
                sb.Append(@"declare @Max int
select @Max=count(1) from blodelist inner join  BType 
on blodelist.customerid = bType.[guid] where blodelist.sort>" + sortValue + @" and blodelist.dr = 0 and loedid ='" + lodeid + @"' and exists (select 1 from btypeLoed where [guid]='" + lodeid + @"' and dr=0)
if(@Max>0)
update blodelist set sort=case when sort=" + numValue + @" then " + sortValue + @"+1 when sort-1=" + sortValue + @" then " + numValue + @" else sort end where loedid='" + lodeid + @"'");
            }
            else
            {
                // Mirror of the down case. With sort=5 and num=5, the row at 5 becomes 4 and the
                // row at 4 becomes 5, provided some undeleted member has a smaller sort.
                sb.Append(@"declare @Max int
                        select @Max=count(1) from blodelist inner join  BType 
                        on blodelist.customerid = bType.[guid] where blodelist.sort<" + sortValue + @" and blodelist.dr = 0 and loedid ='" + lodeid + @"' and exists (select 1 from btypeLoed where [guid]='" + lodeid + @"' and dr=0)
                        if(@Max>0)
                        update blodelist set sort=case when sort=" + numValue + @" then " + sortValue + @"-1
                         when sort+1=" + sortValue + @" then " + numValue + @"
                         else sort end where loedid='" + lodeid + @"'");
            }

            // The DECLARE, IF and UPDATE run as one batch, so the @Max check and the swap are sent
            // together in a single call.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());

        }

    }
}
